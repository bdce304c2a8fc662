-- Stand-in for the hospital's HIS database (catalog THIS4_HIS, key "HIS") on this machine: the tables and columns the site reads and writes.
-- ut_* are the HIS user types (the stand-in maps them to base types); dates are text: ut_rq8 'yyyyMMdd', ut_rq16 'yyyyMMddHH:mm:ss'.

-- patients, card accounts, payments
create table SF_BRXXK (patid ut_xh12 not null primary key, blh varchar(20), hzxm ut_mc32, wb varchar(32), py varchar(32), cardno varchar(20), zypatid varchar(20),
  sbh varchar(30), qtkh varchar(30), sfzh varchar(20), sex varchar(4), birth ut_rq8, lxdz varchar(100), lxdh varchar(20), yzbm varchar(10), lxr ut_mc32, ybdm ut_ybdm,
  pzh varchar(30), dwbm varchar(20), dwmc ut_mc64, qxdm varchar(10), zhje ut_money, ljje ut_money, zhszrq ut_rq16, zjrq ut_rq16, czyh ut_czyh, lrrq ut_rq16, tybz ut_bz,
  cardtype varchar(10), zhbz ut_bz, memo varchar(100), csd_s varchar(50), csd_x varchar(50), ghbz ut_bz, ylxm varchar(50), dyid varchar(20), centerid varchar(20),
  hyzk varchar(10), ekfmxm varchar(50), czrq ut_rq16, gms varchar(100), xgh varchar(30), cth varchar(30), mrh varchar(30), qth varchar(30), xlmc varchar(30), brjob varchar(30),
  brnldw varchar(10), brnldw1 varchar(10), email varchar(50), gjbm varchar(10), gxybz ut_bz, gxycbcs int, gxyszbz ut_bz, gzdm varchar(20), jgsrq ut_rq8, jkdabz ut_bz,
  lxr_s varchar(50), lxsj varchar(20), mzzyk varchar(30), qysj ut_rq16, qytt varchar(50), qyys varchar(20), spzlx varchar(10), ssdw varchar(50), tsbz ut_bz, tyczyh ut_czyh,
  tyrq ut_rq16, xl varchar(20), zcbm varchar(20), ztqk varchar(50), zwbm varchar(20), zydm varchar(20), rylb varchar(10), fzid varchar(20), grxp varchar(100), tjlb_id varchar(20),
  mzdm varchar(10), bmmc varchar(50), shhjh varchar(30), zggh varchar(30), lxdz_s varchar(50), lxdz_x varchar(50), zl varchar(20), xyclcs int, chssid varchar(20), bkh varchar(30),
  mzdblh varchar(30), zrysdm ut_czyh, ssks ut_ksdm, nsccy varchar(20), gxrq ut_rq16, dahid varchar(30), empi varchar(30), fzname varchar(50), gwydm varchar(20), jhrsfzh varchar(20),
  jhrxm ut_mc32, jhrzjlx varchar(10), qybrsyid varchar(20), sfzly varchar(20), tsbzdmjh varchar(50), zcbz ut_bz, zcsq ut_rq16, zjghxh varchar(20), zjlx varchar(10), zzid varchar(20),
  bjh varchar(30), ybzxlsh varchar(30), grbh varchar(30), dzqbye ut_money, ay varchar(20), birthtime varchar(20), bmbz ut_bz, bmdm varchar(20), bmhm varchar(30), hfbz ut_bz,
  qebzkh varchar(30), tsts varchar(50), txfwbz ut_bz, xxmc varchar(50), yhdm varchar(20), yynr varchar(100))
create table YY_JZBRK (xh ut_xh12 identity(1,1) primary key, patid ut_xh12, hzxm ut_mc32, cardno varchar(20), cardtype varchar(10), djrq varchar(14), czyh ut_czyh, passwd varchar(20),
  yjlj ut_money, yjye ut_money, wb varchar(32), py varchar(32), jlzt ut_bz, djje ut_money, kdm varchar(10), yxq ut_rq8, yhxq ut_rq8, bjje ut_money, bjrq ut_rq16, fpbz ut_bz,
  tjcs int, gsbz ut_bz, gsrq ut_rq16, zcbz ut_bz, zkxh varchar(20), sctjrq ut_rq16, yybdm varchar(10), dwmc ut_mc64, dbkye ut_money, xkrq ut_rq8)
create table YY_JZBRYJK (xh ut_xh12 identity(1,1) primary key, fpjxh varchar(20), fph varchar(20), jzxh ut_xh12, czyh ut_czyh, czym ut_mc32, lrrq ut_rq16, jje ut_money, dje ut_money,
  yje ut_money, zffs varchar(10), khyh varchar(50), zph varchar(32), czlb ut_bz, hcxh varchar(20), jlzt ut_bz, memo varchar(100), sjh varchar(20), lybz ut_bz, yytxh varchar(30))
create table YY_PAYDETAILK (xh ut_xh12 identity(1,1) primary key, patid ut_xh12, jslsh varchar(32), zflsh varchar(64), zflb ut_bz, mzyjxh varchar(20), jssjh ut_sjh, zyyjxh varchar(20),
  zyjsxh varchar(20), paytype ut_bz, paymoney ut_money, begintime ut_rq16, endtime ut_rq16, czyh ut_czyh, zfzt ut_bz, jlzt ut_bz, yxh varchar(20), ipdz varchar(50), wkdz varchar(50), yyxh varchar(20))
create table YY_PAYTYPEK (id ut_bz primary key, name ut_mc32)
create table YY_ZFFSK (id varchar(10) primary key, name ut_mc32)
create table YY_CONFIG (id varchar(10) primary key, config varchar(100), memo varchar(100))

-- dictionaries
create table YY_KSBMK (id ut_ksdm primary key, name ut_mc32, py varchar(32), wb varchar(32), yydm varchar(4), xhs varchar(10), ghf_pt ut_xmdm, zlf_pt ut_xmdm, jlzt ut_bz)
create table YY_ZGBMK (id ut_czyh primary key, name ut_mc32, sex varchar(4), zc_mc ut_mc32, ks_id ut_ksdm, ks_mc ut_mc32, zglb varchar(10), py varchar(32), wb varchar(32))
create table YY_SFXXMK (id ut_xmdm primary key, name ut_mc64, xmdj ut_money, xmgg ut_mc32, xmdw ut_unit, dxmdm varchar(10))
create table YY_SFDXMK (id varchar(10) primary key, name ut_mc32)
create table ZY_BQDMK (id varchar(10) primary key, name ut_mc32)
create table YK_YPCDMLK (idm int primary key, ypdm ut_xmdm, ypmc ut_mc64, ypgg ut_mc32, ypdw ut_unit)
create table YY_LCSFXMDYK (lcxmdm ut_xmdm, xmdm ut_xmdm, xmsl ut_sl10, name ut_mc64)

-- registration and outpatient settlement (the VW_* views in 10_views.sql read these; the N* tables are the archive)
create table GH_GHZDK (xh ut_xh12 identity(1,1) primary key, patid ut_xh12, hzxm ut_mc32, cardno varchar(20), jssjh ut_sjh, ghhx int, ghrq ut_rq16, ghlb ut_bz, ksdm ut_ksdm,
  ksmc ut_mc32, ysdm ut_czyh, ysmc ut_mc32, jlzt ut_bz, jsbz ut_bz, fzbz ut_bz, zje ut_money, czyh ut_czyh)
create table GH_GHMXK (xh ut_xh12 identity(1,1) primary key, ghxh ut_xh12, xmdm ut_xmdm, xmmc ut_mc64, xmsl ut_sl10, xmdj ut_money)
create table GH_NGHZDK (xh ut_xh12 primary key, patid ut_xh12, jssjh ut_sjh, ghrq ut_rq16, ksmc ut_mc32, ysmc ut_mc32, jlzt ut_bz)
create table SF_BRJSK (sjh ut_sjh primary key, patid ut_xh12, hzxm ut_mc32, ghsfbz ut_bz, ghxh ut_xh12, ghsjh ut_sjh, sfrq ut_rq16, ybjszt ut_bz, jlzt ut_bz, zje ut_money,
  xjje ut_money, qkbz ut_bz, qkje ut_money, zph varchar(32), zpje ut_money, yhje ut_money)
create table SF_MZCFK (xh ut_xh12 identity(1,1) primary key, patid ut_xh12, jssjh ut_sjh, ghxh ut_xh12, ksdm ut_ksdm, yfdm ut_ksdm, ysdm ut_czyh, cflx ut_bz, lrrq ut_rq16, zje ut_money)
create table SF_CFMXK (xh ut_xh12 identity(1,1) primary key, cfxh ut_xh12, cd_idm int, ypdm ut_xmdm, ypmc ut_mc64, lcxmdm ut_xmdm, lcxmmc ut_mc64, ypsl ut_sl10, cfts int, ts int,
  dwxs int, ylsj ut_money, ykxs int, ypgg ut_mc32, ypdw ut_unit)
create table SF_NMZCFK (xh ut_xh12 primary key, patid ut_xh12, jssjh ut_sjh, lrrq ut_rq16)
create table SF_NCFMXK (xh ut_xh12 primary key, cfxh ut_xh12, ypmc ut_mc64, ypsl ut_sl10, ypdw ut_unit)
create table SF_YS_MZBLZDK (xh ut_xh12 identity(1,1) primary key, ghxh ut_xh12, zdlx varchar(4), zddm varchar(20), zdmc ut_mc64, lrrq ut_rq16)
create table SF_YS_NMZBLZDK (xh ut_xh12 primary key, ghxh ut_xh12, zdmc ut_mc64)
-- unpaid prescriptions
create table SF_HJCFK (xh ut_xh12 identity(1,1) primary key, patid ut_xh12, ghxh ut_xh12, ksdm ut_ksdm, ysdm ut_czyh, yfdm ut_ksdm, cflx ut_bz, lrrq ut_rq16, jlzt ut_bz,
  shbz1 ut_bz, shbz2 ut_bz, shbz3 ut_bz, shbz5 ut_bz, wsftsbz ut_bz)
create table SF_HJCFMXK (xh ut_xh12 identity(1,1) primary key, cfxh ut_xh12, cd_idm int, ypdm ut_xmdm, ypmc ut_mc64, lcxmdm ut_xmdm, ypsl ut_sl10, ylsj ut_money, cfts int, ykxs int,
  ypdw ut_unit)

-- appointments: schedules (pbkmlx 0 doctor, 1 department), their numbered slots, and the booked appointments
create table GH_YY_ZZLX (id varchar(10) primary key, name ut_mc32)
create table GH_YY_PBZB (pbzbid int primary key, pbkm varchar(12), pbkmlx ut_bz)
create table GH_YY_PBZBMX (pbmxid int primary key, pbzbid int, pbkm varchar(12), zxrq ut_rq8, zzlx varchar(10), ghhxzs int, ghfdm ut_xmdm, zlfdm ut_xmdm, jlzt ut_bz)
create table GH_YY_PBZBMX_HX (pbmxid int, ghhx int, jlzt ut_bz, kssj varchar(8), jssj varchar(8), sjd varchar(20), hxlx varchar(2))
create table GH_SH_GHYYK (xh ut_xh12 identity(1,1) primary key, patid ut_xh12, blh varchar(20), hzxm ut_mc32, ysdm ut_czyh, ksdm ut_ksdm, lrrq ut_rq16, czyh ut_czyh, jlzt ut_bz,
  memo varchar(100), zjxh varchar(20), yyrq ut_rq16, xhlb varchar(4), yyxh varchar(20), sjd varchar(20), yybz varchar(4), yyghlb varchar(4), Child_sjd varchar(20))
create table GH_KM_PBZBMX (pbmxid int, pbkm varchar(12))
create table GH_GHKMK (kmdm varchar(12) primary key, ksmc ut_mc32, ysmc ut_mc32, fbdm varchar(10))
create table GH_GHFBFLK (fbdm varchar(10) primary key, ghfdm ut_xmdm, zlfdm ut_xmdm)

-- inpatients
create table ZY_BRXXK (patid ut_xh12 primary key, blh varchar(20), hzxm ut_mc32, sex varchar(4), lxdh varchar(20), lxdz varchar(100), sfzh varchar(20))
create table ZY_BRSYK (syxh ut_xh12 primary key, patid ut_xh12, blh varchar(20), hzxm ut_mc32, brzt ut_bz, ryrq ut_rq16, rqrq ut_rq16, cqrq ut_rq16, bqdm varchar(10), ysdm ut_czyh, ksdm ut_ksdm)
create table ZY_BRJSK (xh ut_xh12 identity(1,1) primary key, syxh ut_xh12, jszt ut_bz, ybjszt ut_bz, jlzt ut_bz, zje ut_money, yhje ut_money, zfje ut_money, jsrq ut_rq16, memo varchar(100))
create table ZYB_BRYJK (xh ut_xh12 identity(1,1) primary key, fpjxh varchar(20), fph int, syxh ut_xh12, czyh ut_czyh, czym ut_mc32, lrrq ut_rq16, jje ut_money, dje ut_money, yje ut_money,
  zffs varchar(10), khyh varchar(50), zph varchar(32), czlb ut_bz, jsxh ut_xh12, hcxh varchar(20), jlzt ut_bz, jszt ut_bz, memo varchar(100), zpdw varchar(50), ncs int,
  ylksqxh varchar(30), ylkzxlsh varchar(30), ylcardno varchar(30), jzbrkxh varchar(20), memo2 varchar(100), bdyhklsh varchar(64), zpzh varchar(30), yjjclb ut_bz)
create table ZY_BRFYMXK (xh ut_xh12 identity(1,1) primary key, syxh ut_xh12, zxrq ut_rq16, ypdm ut_xmdm, ypmc ut_mc64, ypsl ut_sl10, ypdj ut_money, zje ut_money, dxmdm varchar(10), zxks ut_ksdm)
create table ZY_NBRFYMXK (xh ut_xh12 primary key, syxh ut_xh12, zxrq ut_rq16, ypdm ut_xmdm, ypmc ut_mc64, ypsl ut_sl10, ypdj ut_money, zje ut_money, dxmdm varchar(10), zxks ut_ksdm)

-- medical insurance
create table YY_GZXYB_PERSONINFO (psn_no varchar(30) primary key, certno varchar(20), mdtrt_cert_type varchar(4), ectoken varchar(64), mdtrt_cert_no varchar(30))
create table YY_GZXYB_INSUREINFO (psn_no varchar(30), insutype varchar(10), insuplc_admdvs varchar(10))
create table YB_GZXYB_CXRYMTBBAXX (psn_no varchar(30), opsp_dise_code varchar(20), opsp_dise_name ut_mc64)
