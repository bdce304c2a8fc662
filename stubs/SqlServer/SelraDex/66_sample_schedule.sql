-- 本站预约（DL* 页面）的样例数据：上午/下午两个班次，65 号样例的心血管内科按此排班，孙医生自建库之日起七天每天上午、下午各 10 个号。

INSERT INTO YY_BANCILEIXING (LeixingName, Remark, Isdel) VALUES ('上午下午', '', '0');
INSERT INTO YY_BANCI (BANCINAME, BANCILEIXINGID) SELECT '上午', max(LeixingId) FROM YY_BANCILEIXING;
INSERT INTO YY_BANCI (BANCINAME, BANCILEIXINGID) SELECT '下午', max(LeixingId) FROM YY_BANCILEIXING;
UPDATE YY_KSGL SET bclx = (SELECT convert(varchar(10), max(LeixingId)) FROM YY_BANCILEIXING) WHERE ksmc = '心血管内科';

DECLARE @i int
SELECT @i = 0
WHILE @i < 7
BEGIN
  INSERT INTO YY_YYXXB (ksid, riqi, ysid, shijian, bcmc, hys, remark, add_time, add_id)
  SELECT p.sskeshi, (datepart(weekday, dateadd(day, @i, getdate())) + 5) % 7 + 1, p.id, convert(char(10), dateadd(day, @i, getdate()), 20),
    convert(varchar(10), b.BANCIID), 10, '0', '', '1'
  FROM YY_Person p, YY_BANCI b WHERE p.zjname = '孙医生' AND b.BANCINAME IN ('上午', '下午')
  SELECT @i = @i + 1
END
