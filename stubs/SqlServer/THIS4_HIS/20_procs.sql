-- Stand-in for the hospital's HIS database (catalog THIS4_HIS) on this machine: the four procedures the site calls.
-- Errors come back as the row ('F', message), as the callers test Rows[0][0] == "F".

-- Registration fee quote: creates the unsettled registration (GH_GHZDK jsbz=0) with its fee lines and settlement; returns zje, ysje, sjh, ghxh.
create procedure usp_web_webtrans_B201
  @patid varchar(20), @ksdm varchar(12), @ksmc varchar(32) = '', @ghlb varchar(4) = '0', @pbmxxh varchar(20) = '-1', @czyh varchar(10) = '888888'
as
declare @hzxm ut_mc32, @cardno varchar(20), @ghf ut_xmdm, @zlf ut_xmdm, @zje ut_money, @ghxh ut_xh12, @sjh ut_sjh, @now ut_rq16
select @hzxm = hzxm, @cardno = cardno from SF_BRXXK where patid = @patid
if @@rowcount = 0
begin
  select 'F', '未找到病人信息！'
  return
end
select @ghf = ghf_pt, @zlf = zlf_pt, @ksmc = case when @ksmc = '' then name else @ksmc end from YY_KSBMK where id = @ksdm and jlzt = 0
if @@rowcount = 0
begin
  select 'F', '该科室不能挂号！'
  return
end
select @zje = isnull((select xmdj from YY_SFXXMK where id = @ghf), 0) + isnull((select xmdj from YY_SFXXMK where id = @zlf), 0)
select @now = convert(char(8), getdate(), 112) + convert(char(8), getdate(), 8)
insert into GH_GHZDK (patid, hzxm, cardno, jssjh, ghhx, ghrq, ghlb, ksdm, ksmc, ysdm, ysmc, jlzt, jsbz, fzbz, zje, czyh)
values (@patid, @hzxm, @cardno, '', 0, @now, @ghlb, @ksdm, @ksmc, '', '', 0, 0, 0, @zje, @czyh)
select @ghxh = scope_identity()
select @sjh = 'GH' + convert(varchar(20), @ghxh)
update GH_GHZDK set jssjh = @sjh where xh = @ghxh
insert into GH_GHMXK (ghxh, xmdm, xmmc, xmsl, xmdj) select @ghxh, id, name, 1, xmdj from YY_SFXXMK where id in (@ghf, @zlf)
insert into SF_BRJSK (sjh, patid, hzxm, ghsfbz, ghxh, ghsjh, sfrq, ybjszt, jlzt, zje, xjje, qkbz, qkje, zph, zpje, yhje)
values (@sjh, @patid, @hzxm, 0, @ghxh, @sjh, @now, 0, 0, @zje, 0, 0, 0, '', 0, 0)
select @zje zje, @zje ysje, @sjh sjh, @ghxh ghxh
GO

-- Registration confirm: settles the registration quoted by B201 and gives it the department's next queue number of the day (hzxh).
create procedure usp_web_webtrans_B202
  @ghxh varchar(20), @zje varchar(20), @zffs varchar(10) = '2', @sfje varchar(20), @ghlb varchar(4) = '0', @czyh varchar(10) = '888888', @zflsh varchar(64) = ''
as
declare @patid ut_xh12, @ksdm ut_ksdm, @jsbz ut_bz, @yje ut_money, @hzxh int, @now ut_rq16, @sjh ut_sjh
select @patid = patid, @ksdm = ksdm, @jsbz = jsbz, @yje = zje, @sjh = jssjh from GH_GHZDK where xh = @ghxh and jlzt = 0
if @@rowcount = 0
begin
  select 'F', '挂号记录不存在！'
  return
end
if @jsbz = 1
begin
  select 'F', '该挂号已经确认！'
  return
end
if @yje <> convert(money, @zje)
begin
  select 'F', '挂号金额不符！'
  return
end
select @now = convert(char(8), getdate(), 112) + convert(char(8), getdate(), 8)
select @hzxh = isnull(max(ghhx), 0) + 1 from GH_GHZDK where ksdm = @ksdm and jsbz = 1 and substring(ghrq, 1, 8) = substring(@now, 1, 8)
update GH_GHZDK set ghhx = @hzxh, jsbz = 1, ghrq = @now where xh = @ghxh
update SF_BRJSK set ybjszt = 2, sfrq = @now, xjje = convert(money, @sfje), zph = 'S' where sjh = @sjh
insert into YY_PAYDETAILK (patid, jslsh, zflsh, zflb, jssjh, paytype, paymoney, begintime, endtime, czyh, zfzt, jlzt)
values (@patid, @sjh, @zflsh, 0, @sjh, @zffs, convert(money, @sfje), @now, @now, @czyh, 1, 0)
select @hzxh hzxh, @sjh sjh
GO

-- Unpaid outpatient prescriptions of a patient entered between @ksrq and @jsrq (yyyyMMdd), one row each; @ghxh '0' means every registration.
create procedure usp_web_webtrans_CMZJF001
  @patid varchar(20), @ghxh varchar(20) = '0', @hzxm varchar(32) = '', @ksrq varchar(8), @jsrq varchar(8), @czyh varchar(10) = ''
as
select a.ghxh, a.xh cfxh, a.lrrq, b.cardno, a.ysdm, isnull(d.name, '') kfys, a.ksdm, isnull(c.name, '') kfks,
  convert(numeric(20,2), sum(round(m.ypsl * m.ylsj * m.cfts / m.ykxs, 2))) cfje
from SF_HJCFK a inner join SF_BRXXK b on a.patid = b.patid
  inner join SF_HJCFMXK m on m.cfxh = a.xh
  left join YY_KSBMK c on a.ksdm = c.id
  left join YY_ZGBMK d on a.ysdm = d.id
where a.patid = @patid and a.jlzt = 0 and a.lrrq between @ksrq and @jsrq + '24' and (@ghxh = '0' or a.ghxh = @ghxh)
group by a.ghxh, a.xh, a.lrrq, b.cardno, a.ysdm, d.name, a.ksdm, c.name
order by a.lrrq
GO

-- Insurance fee upload data of one unpaid prescription (@medOrgOrd = SF_HJCFK.xh, the number MZCFLIST hands the insurer): its visit,
-- the visit's diagnoses, and the prescription's lines. Three result sets, empty when there is no such unpaid prescription.
create procedure usp_web_webtrans_CMZJF002_999
  @medOrgOrd varchar(20), @orgCodg varchar(50) = '', @appId varchar(50) = ''
as
declare @zje numeric(20,2), @zddm varchar(20), @zdmc ut_mc64, @ghxh ut_xh12
select @ghxh = ghxh from SF_HJCFK where xh = @medOrgOrd and jlzt = 0
select @zje = sum(round(m.ypsl * m.ylsj * m.cfts / m.ykxs, 2)) from SF_HJCFMXK m where m.cfxh = @medOrgOrd and @ghxh is not null
select top 1 @zddm = zddm, @zdmc = zdmc from SF_YS_MZBLZDK where ghxh = @ghxh order by xh

select @orgCodg orgCodg, @orgCodg orgId, @medOrgOrd medOrgOrd, '' initRxOrd,
  left(g.ghrq, 4) + '-' + substring(g.ghrq, 5, 2) + '-' + substring(g.ghrq, 7, 2) + ' ' + substring(g.ghrq, 9, 8) begntime,
  b.sfzh idNo, b.hzxm userName, convert(varchar(20), g.xh) mdtrtId, convert(varchar(20), g.xh) iptOtpNo, g.ysdm atddrNo, g.ysmc drName,
  g.ksdm deptCode, g.ksmc deptName, '1' feeType, @zje medfeeSumamt, '1' acctUsedFlag, convert(varchar(20), g.xh) chrgBchno, '' expContent, '' invono,
  isnull(@zddm, '') diseCodg, isnull(@zdmc, '') diseName, '' admBed, g.ksdm admDeptCodg, g.ksmc admDeptName, isnull(@zdmc, '') admDiagDscr,
  '' dscgDeptCodg, '' dscgDeptName, '' dscgDed, '' dscgWay, '' dieDate, '' matnType, '' birctrlType, '' birctrlMatnDate, '0' copFlag, '' fetts, '' fetusCnt,
  '' fpscNo, convert(numeric(20,2), 0) fulamtOwnpayAmt, '' gesoVal, @zje inscpScpAmt, '' latechbFlag, isnull(@zdmc, '') mainCondDscr, '0' midSetlFlag,
  '' oprnOprtCode, '' oprnOprtName, convert(numeric(20,2), 0) overlmtSelfpay, convert(numeric(20,2), 0) preselfpayAmt, '' pretFlag, '0' pubHospRfomFlag,
  convert(varchar(19), getdate(), 120) endtime
from GH_GHZDK g inner join SF_BRXXK b on g.patid = b.patid
where g.xh = @ghxh and @zje is not null

select case when z.zdlx = '0' then '1' else '2' end diagType, convert(varchar(10), z.xh) diagSrtNo, z.zddm diagCode, z.zdmc diagName, g.ksdm diagDept,
  g.ysdm diseDorNo, g.ysmc diseDorName,
  left(z.lrrq, 4) + '-' + substring(z.lrrq, 5, 2) + '-' + substring(z.lrrq, 7, 2) + ' ' + substring(z.lrrq, 9, 8) diagTime, '1' valiFlag
from SF_YS_MZBLZDK z inner join GH_GHZDK g on z.ghxh = g.xh
where z.ghxh = @ghxh and @zje is not null
order by z.xh

select convert(varchar(20), m.xh) feedetlSn, '' initFeedetlSn, convert(varchar(20), a.xh) rxno, '0' rxCircFlag,
  left(a.lrrq, 4) + '-' + substring(a.lrrq, 5, 2) + '-' + substring(a.lrrq, 7, 2) + ' ' + substring(a.lrrq, 9, 8) feeOcurTime,
  m.ypdm medListCodg, m.ypdm medinsListCodg, m.ypmc medListName, isnull(y.ypgg, '') medListSpc, m.ypsl cnt, convert(numeric(20,4), m.ylsj / m.ykxs) pric,
  convert(numeric(20,2), round(m.ypsl * m.ylsj * m.cfts / m.ykxs, 2)) detItemFeeSumamt, '' sinDosDscr, '' usedFrquDscr, m.cfts prdDays, '' medcWayDscr,
  a.ksdm bilgDeptCodg, isnull(c.name, '') bilgDeptName, a.ysdm bilgDrCodg, isnull(d.name, '') bilgDrName, a.ksdm acordDeptCodg, isnull(c.name, '') acordDeptName,
  a.ysdm ordersDrCode, isnull(d.name, '') ordersDrName, '1' hospApprFlag, '' tcmdrugUsedWay, '0' etipFlag, '' etipHospCode, '0' dscgTkdrugFlag, '0' matnFeeFlag,
  '' combNo, '' drordNo, convert(varchar(20), a.ghxh) chrgBchno, '' expContent, '' memo
from SF_HJCFK a inner join SF_HJCFMXK m on m.cfxh = a.xh
  left join YK_YPCDMLK y on m.cd_idm = y.idm
  left join YY_KSBMK c on a.ksdm = c.id
  left join YY_ZGBMK d on a.ysdm = d.id
where a.xh = @medOrgOrd and a.jlzt = 0
order by m.xh
GO
