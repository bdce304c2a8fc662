-- Stand-in for the hospital's outpatient triage/queue database (catalog MZHSZ) on this machine: the tables the site reads and writes.
create table OUTP_FZ_ZJK (ID varchar(12) primary key, NAME varchar(32), ZQDM varchar(12), PY varchar(20), WB varchar(20), DPDZ varchar(50), IPDZ varchar(50), DISEX varchar(10),
  JLZT varchar(4), MEMO varchar(100), FZZT varchar(4), FZSX varchar(4), YJHWJZSX varchar(4), SERVERIP varchar(50), JZFJPX varchar(10), IPDZ_EX varchar(50))
create table OUTP_FZ_YSDLXX (KSDM varchar(12), KSMC varchar(32), CZYH varchar(10), ZJYSDM varchar(12), ZJYSMC varchar(32), IPDZ varchar(50), WKDZ varchar(50), DLSJ varchar(20),
  ZJDM varchar(12), ZJMC varchar(32), DLZT varchar(4), ZJBZ varchar(4), SEX varchar(4), YYPBBZ varchar(4), KMDM varchar(12), KMMC varchar(32))
create table OUTP_FZ_ZQJHJL (GHXH varchar(20), JSSJH varchar(20), PATID varchar(20), BLH varchar(20), YBDM varchar(10), CARDNO varchar(20), YYXH varchar(20), HZXM varchar(32),
  PY varchar(20), WB varchar(20), GHRQ varchar(16), KSDM varchar(12), KSMC varchar(32), YSDM varchar(12), YSMC varchar(32), GHHX varchar(10), LYBZ varchar(4), GHLB varchar(4),
  JZYSDM varchar(12), FZRQ varchar(16), FZCZYH varchar(10), ZQDM varchar(12), ZJDM varchar(12), ZJMC varchar(32), CDBZ varchar(4), FZBZ varchar(4), ZYDM varchar(10), ZYMC varchar(32),
  SJD varchar(20), SEX varchar(4), LXDH varchar(20), LXDZ varchar(100), FZHX varchar(10), DZSJ varchar(16), YCFZSJ varchar(16), YYGHLB varchar(4), JLZT varchar(4), MEMO varchar(100),
  DXTXBZ varchar(4), DXTXRS varchar(10), DXTXSJ varchar(16), BIRTH varchar(10), DZBZ varchar(4), DZXH varchar(10), DYID varchar(10), DYMC varchar(32), CAREERID varchar(10),
  CAREERNAME varchar(32), LXDZ_S varchar(50), LXDZ_X varchar(50), CSD_S varchar(50), CSD_X varchar(50), VIP varchar(4), ZDJHBZ varchar(4), KMDM varchar(12), KMMC varchar(32),
  SJDBZ varchar(4), SJDMC varchar(20), CFZBZ varchar(4), HXQZMC varchar(20), JZFJPX varchar(10), JZFJMC varchar(32), TW varchar(10), YJDJ varchar(10), QYYSDM varchar(12),
  QYYSMC varchar(32), JHBZ varchar(4), CARDTYPE varchar(10))
create table OUTP_FZ_ZJJHJL (XH int, PATID varchar(20), HZXM varchar(32), ZJDLXH varchar(10), GHXH varchar(20), GHHX varchar(10), KSDM varchar(12), KSMC varchar(32), YSDM varchar(12),
  YSXM varchar(32), ZQDM varchar(12), ZJDM varchar(12), ZJMC varchar(32), GHLB varchar(4), BRZT varchar(4), SJSJ varchar(16), ZHJHSJ varchar(16), JHCS varchar(4), GHCS varchar(4),
  ZQDPSXBZ varchar(4), ZJBZ varchar(4), ZYDM varchar(10), ZYMC varchar(32), JLRQ varchar(16), CZYH varchar(10), MEMO varchar(100), GHDXTXBZ varchar(4), GHDXTXCS varchar(4),
  SDYSDM varchar(12), KMDM varchar(12), KMMC varchar(32), CFZBZ varchar(4), CDBZ varchar(4))
