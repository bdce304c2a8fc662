-- Stand-in for the hospital's HIS database (catalog THIS4_HIS) on this machine: a small coherent sample, dated relative to the day the database is created.
-- Sample patients (outpatient card = cardno; reuse them in other sample files):
--   patid 1001 张三 card 10000001 tel 13800000001 ID 110101199001011234  card account 200.00; visit yesterday (paid) with an unpaid prescription; insured (psn_no P1001)
--   patid 1002 李四 card 10000002 tel 13800000002 ID 110101198505052345  inpatient since 3 days: syxh 1, 住院号 ZY0001, deposits 1000.00 + 500.00, charges
--   patid 1003 王五 card 10000003 tel 13800000003 ID 110101197803033456  card account 50.00; registered today in 内科, queue number 2
--   patid 1004 赵六 card 10000004 tel 13800000004 (no ID number)         registered today in 内科, queue number 1, being seen
declare @d0 char(8), @d1 char(8), @d2 char(8), @d3 char(8), @i int, @p int
select @d0 = convert(char(8), getdate(), 112), @d1 = convert(char(8), dateadd(day, -1, getdate()), 112),
       @d2 = convert(char(8), dateadd(day, -2, getdate()), 112), @d3 = convert(char(8), dateadd(day, -3, getdate()), 112)

insert into SF_BRXXK (patid, blh, hzxm, py, wb, cardno, cardtype, sfzh, sex, birth, lxdh, lxdz, ybdm, czyh, lrrq, zhje, ljje, dzqbye) values
 (1001, 'MZ1001', '张三', 'ZS', 'XD', '10000001', '1', '110101199001011234', '男', '19900101', '13800000001', '北京市东城区和平里1号', '1', '00', '2024010109:00:00', 0, 0, 0),
 (1002, 'MZ1002', '李四', 'LS', 'SL', '10000002', '1', '110101198505052345', '女', '19850505', '13800000002', '北京市东城区安定门2号', '1', '00', '2024020109:00:00', 0, 0, 0),
 (1003, 'MZ1003', '王五', 'WW', 'GG', '10000003', '1', '110101197803033456', '男', '19780303', '13800000003', '北京市西城区西单3号', '1', '00', '2024030109:00:00', 0, 0, 0),
 (1004, 'MZ1004', '赵六', 'ZL', 'FL', '10000004', '1', '', '女', '20150606', '13800000004', '北京市朝阳区望京4号', '1', '00', '2024040109:00:00', 0, 0, 0)

insert into YY_KSBMK (id, name, py, wb, yydm, xhs, ghf_pt, zlf_pt, jlzt) values
 ('0101', '内科', 'NK', 'MT', '01', '1', 'GH01', 'ZL01', 0), ('0102', '外科', 'WK', 'QT', '01', '1', 'GH01', 'ZL01', 0),
 ('0103', '儿科', 'EK', 'QT', '01', '1', 'GH01', 'ZL01', 0), ('0104', '中医科', 'ZYK', 'KAT', '01', '1', 'GH02', 'ZL02', 0),
 ('0201', '西药房', 'XYF', 'SAY', '01', '0', '', '', 0), ('0301', '检验科', 'JYK', 'SCT', '01', '0', '', '', 0)
insert into YY_ZGBMK (id, name, sex, zc_mc, ks_id, ks_mc, zglb, py, wb) values
 ('D001', '王医生', '男', '主任医师', '0101', '内科', '1', 'WYS', 'GAT'), ('D002', '刘医生', '女', '副主任医师', '0101', '内科', '1', 'LYS', 'YAT'),
 ('D003', '陈医生', '男', '主治医师', '0102', '外科', '1', 'CYS', 'BAT'), ('D004', '周医生', '女', '主治医师', '0103', '儿科', '1', 'ZYS', 'MAT')
insert into YY_SFXXMK (id, name, xmdj, xmgg, xmdw, dxmdm) values
 ('GH01', '普通挂号费', 1.00, '', '次', '03'), ('GH02', '专家挂号费', 5.00, '', '次', '03'), ('ZL01', '诊查费', 12.50, '', '次', '03'),
 ('ZL02', '专家诊查费', 20.00, '', '次', '03'), ('X001', '血常规', 25.00, '', '次', '02'), ('X002', '胸部X线摄影', 80.00, '', '次', '02'),
 ('C001', '床位费', 50.00, '', '日', '04'), ('H001', '护理费', 20.00, '', '日', '05')
insert into YY_SFDXMK (id, name) values ('01', '西药费'), ('02', '检查费'), ('03', '治疗费'), ('04', '床位费'), ('05', '护理费')
insert into ZY_BQDMK (id, name) values ('01', '内科一病区'), ('02', '外科病区')
insert into YK_YPCDMLK (idm, ypdm, ypmc, ypgg, ypdw) values
 (101, 'Y001', '阿莫西林胶囊', '0.25g*24粒', '盒'), (102, 'Y002', '维生素C片', '0.1g*1片', '片'), (103, 'Y003', '布洛芬缓释胶囊', '0.3g*20粒', '盒')
insert into YY_LCSFXMDYK (lcxmdm, xmdm, xmsl, name) values ('LC01', 'X001', 1, '血常规检查')
insert into YY_PAYTYPEK (id, name) values (1, '现金'), (2, '微信支付'), (3, '支付宝'), (4, '银行卡')
insert into YY_ZFFSK (id, name) values ('1', '现金'), ('2', '微信支付'), ('3', '银行卡')
insert into YY_CONFIG (id, config, memo) values ('1319', '否', '按挂号科目预约'), ('2081', '3', '药品处方有效天数'), ('2128', '3', '项目处方有效天数'),
 ('2115', '否', '按挂号序号取处方'), ('2516', '否', '按医保代码取处方')

-- card accounts
insert into YY_JZBRK (patid, hzxm, cardno, cardtype, djrq, czyh, passwd, yjlj, yjye, wb, py, jlzt, djje, yxq, yhxq, bjje, fpbz, gsbz, zcbz, yybdm, dbkye, xkrq) values
 (1001, '张三', '10000001', '1', '20240101090000', '00', '', 200.00, 200.00, 'XD', 'ZS', 0, 0, '20240101', '20240101', 0, 0, 0, 0, '1', 0, '20240101'),
 (1003, '王五', '10000003', '1', '20240301090000', '00', '', 50.00, 50.00, 'GG', 'WW', 0, 0, '20240301', '20240301', 0, 0, 0, 0, '1', 0, '20240301')
insert into YY_JZBRYJK (fpjxh, fph, jzxh, czyh, czym, lrrq, jje, dje, yje, zffs, czlb, jlzt, memo, sjh, lybz) values
 ('', '', 1, '00', '收费员', '2024010109:05:00', 200.00, 0, 200.00, '1', 0, 0, '窗口充值', '', 0),
 ('', '', 2, '00', '收费员', '2024030109:05:00', 50.00, 0, 50.00, '1', 0, 0, '窗口充值', '', 0)

-- 张三: yesterday's visit in 内科 (registration 1, paid), a paid prescription, a diagnosis, and an unpaid prescription (number 11)
set identity_insert GH_GHZDK on
insert into GH_GHZDK (xh, patid, hzxm, cardno, jssjh, ghhx, ghrq, ghlb, ksdm, ksmc, ysdm, ysmc, jlzt, jsbz, fzbz, zje, czyh) values
 (1, 1001, '张三', '10000001', 'S0001', 1, @d1 + '09:00:00', 0, '0101', '内科', 'D001', '王医生', 0, 1, 2, 13.50, '00'),
 (2, 1004, '赵六', '10000004', 'S0003', 1, @d0 + '08:10:00', 0, '0101', '内科', '', '', 0, 1, 2, 13.50, '00'),
 (3, 1003, '王五', '10000003', 'S0004', 2, @d0 + '08:20:00', 0, '0101', '内科', '', '', 0, 1, 0, 13.50, '00')
set identity_insert GH_GHZDK off
insert into GH_GHMXK (ghxh, xmdm, xmmc, xmsl, xmdj) values (1, 'GH01', '普通挂号费', 1, 1.00), (1, 'ZL01', '诊查费', 1, 12.50),
 (2, 'GH01', '普通挂号费', 1, 1.00), (2, 'ZL01', '诊查费', 1, 12.50), (3, 'GH01', '普通挂号费', 1, 1.00), (3, 'ZL01', '诊查费', 1, 12.50)
insert into SF_BRJSK (sjh, patid, hzxm, ghsfbz, ghxh, ghsjh, sfrq, ybjszt, jlzt, zje, xjje, qkbz, qkje, zph, zpje, yhje) values
 ('S0001', 1001, '张三', 0, 1, 'S0001', @d1 + '09:00:00', 2, 0, 13.50, 13.50, 0, 0, 'S', 0, 0),
 ('S0002', 1001, '张三', 1, 1, 'S0001', @d1 + '10:00:00', 2, 0, 25.02, 25.02, 0, 0, 'S', 0, 0),
 ('S0003', 1004, '赵六', 0, 2, 'S0003', @d0 + '08:10:00', 2, 0, 13.50, 13.50, 0, 0, '', 0, 0),
 ('S0004', 1003, '王五', 0, 3, 'S0004', @d0 + '08:20:00', 2, 0, 13.50, 13.50, 0, 0, 'S', 0, 0)
insert into YY_PAYDETAILK (patid, jslsh, zflsh, zflb, jssjh, paytype, paymoney, begintime, endtime, czyh, zfzt, jlzt) values
 (1001, 'S0001', 'WX0001', 0, 'S0001', 2, 13.50, @d1 + '09:00:00', @d1 + '09:00:00', '888888', 1, 0),
 (1001, 'S0002', 'WX0002', 0, 'S0002', 2, 25.02, @d1 + '10:00:00', @d1 + '10:00:00', '888888', 1, 0),
 (1003, 'S0004', 'WX0004', 0, 'S0004', 2, 13.50, @d0 + '08:20:00', @d0 + '08:20:00', '888888', 1, 0)
insert into SF_MZCFK (patid, jssjh, ghxh, ksdm, yfdm, ysdm, cflx, lrrq, zje) values (1001, 'S0002', 1, '0101', '0201', 'D001', 1, @d1 + '09:40:00', 25.02)
insert into SF_CFMXK (cfxh, cd_idm, ypdm, ypmc, lcxmdm, lcxmmc, ypsl, cfts, ts, dwxs, ylsj, ykxs, ypgg, ypdw) values
 (1, 101, 'Y001', '阿莫西林胶囊', '', '', 2, 1, 1, 1, 12.50, 1, '0.25g*24粒', '盒'),
 (1, 102, 'Y002', '维生素C片', '', '', 2, 1, 1, 1, 0.01, 1, '0.1g*1片', '片')
insert into SF_YS_MZBLZDK (ghxh, zdlx, zddm, zdmc, lrrq) values (1, '0', 'J06.900', '急性上呼吸道感染', @d1 + '09:30:00')
set identity_insert SF_HJCFK on
insert into SF_HJCFK (xh, patid, ghxh, ksdm, ysdm, yfdm, cflx, lrrq, jlzt, shbz1, shbz2, shbz3, shbz5, wsftsbz) values
 (11, 1001, 1, '0101', 'D001', '0201', 1, @d1 + '10:30:00', 0, 0, 0, 0, 0, 0)
set identity_insert SF_HJCFK off
insert into SF_HJCFMXK (cfxh, cd_idm, ypdm, ypmc, lcxmdm, ypsl, ylsj, cfts, ykxs, ypdw) values
 (11, 0, 'X001', '血常规', '0', 1, 25.00, 1, 1, '次'), (11, 103, 'Y003', '布洛芬缓释胶囊', '', 1, 12.50, 1, 1, '盒')

-- 张三 is insured
insert into YY_GZXYB_PERSONINFO (psn_no, certno, mdtrt_cert_type, ectoken, mdtrt_cert_no) values ('P1001', '110101199001011234', '02', '', '')
insert into YY_GZXYB_INSUREINFO (psn_no, insutype, insuplc_admdvs) values ('P1001', '310', '371399')

-- 李四 in hospital since 3 days: deposits and daily charges
insert into ZY_BRXXK (patid, blh, hzxm, sex, lxdh, lxdz, sfzh) values (1002, 'ZY0001', '李四', '女', '13800000002', '北京市东城区安定门2号', '110101198505052345')
insert into ZY_BRSYK (syxh, patid, blh, hzxm, brzt, ryrq, rqrq, cqrq, bqdm, ysdm, ksdm) values (1, 1002, 'ZY0001', '李四', 1, @d3 + '08:30:00', @d3 + '09:00:00', '', '01', 'D002', '0101')
insert into ZYB_BRYJK (fpjxh, fph, syxh, czyh, czym, lrrq, jje, dje, yje, zffs, czlb, jlzt, jszt, memo) values
 ('', 1, 1, '00', '收费员', @d3 + '08:40:00', 1000.00, 0, 1000.00, '1', 0, 0, 0, '入院预交'),
 ('', 2, 1, '00', '收费员', @d1 + '15:00:00', 500.00, 0, 1500.00, '2', 0, 0, 0, '续交')
insert into ZY_BRFYMXK (syxh, zxrq, ypdm, ypmc, ypsl, ypdj, zje, dxmdm, zxks) values
 (1, @d3 + '10:00:00', 'C001', '床位费', 1, 50.00, 50.00, '04', '0101'), (1, @d3 + '10:00:00', 'H001', '护理费', 1, 20.00, 20.00, '05', '0101'),
 (1, @d2 + '09:00:00', 'X001', '血常规', 1, 25.00, 25.00, '02', '0301'), (1, @d2 + '11:00:00', 'Y001', '阿莫西林胶囊', 2, 12.50, 25.00, '01', '0201'),
 (1, @d2 + '10:00:00', 'C001', '床位费', 1, 50.00, 50.00, '04', '0101'), (1, @d1 + '10:00:00', 'X002', '胸部X线摄影', 1, 80.00, 80.00, '02', '0101'),
 (1, @d1 + '10:00:00', 'C001', '床位费', 1, 50.00, 50.00, '04', '0101')
insert into ZY_BRJSK (syxh, jszt, ybjszt, jlzt, zje, yhje, zfje, jsrq, memo) values (1, 0, 0, 0, 300.00, 0, 300.00, @d0 + '00:00:00', '在院中途')

-- appointment schedules for the next 7 days: doctors 王医生 and 陈医生 (pbkmlx 0) and the 儿科 (pbkmlx 1), 5 morning slots each
insert into GH_YY_ZZLX (id, name) values ('1', '普通门诊'), ('2', '专家门诊')
insert into GH_YY_PBZB (pbzbid, pbkm, pbkmlx) values (1, 'D001', 0), (2, 'D003', 0), (3, '0103', 1)
select @i = 0
while @i < 7
begin
  insert into GH_YY_PBZBMX (pbmxid, pbzbid, pbkm, zxrq, zzlx, ghhxzs, ghfdm, zlfdm, jlzt)
  select pbzbid * 100 + @i, pbzbid, pbkm, convert(char(8), dateadd(day, @i, getdate()), 112), case when pbzbid = 1 then '2' else '1' end, 5,
    case when pbzbid = 1 then 'GH02' else 'GH01' end, case when pbzbid = 1 then 'ZL02' else 'ZL01' end, 0
  from GH_YY_PBZB
  select @p = 1
  while @p <= 5
  begin
    insert into GH_YY_PBZBMX_HX (pbmxid, ghhx, jlzt, kssj, jssj, sjd, hxlx)
    select pbzbid * 100 + @i, @p, 0, right('0' + convert(varchar(2), 7 + @p), 2) + ':00', right('0' + convert(varchar(2), 7 + @p), 2) + ':30', '上午', '0' from GH_YY_PBZB
    select @p = @p + 1
  end
  select @i = @i + 1
end
