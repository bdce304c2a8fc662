-- Stand-in for the hospital's HIS database (catalog THIS4_HIS) on this machine: the HIS views the site reads, over the base tables.
create view VW_GHZDK as select xh, patid, hzxm, cardno, jssjh, ghhx, ghrq, ghlb, ksdm, ksmc, ysdm, ysmc, jlzt, jsbz, fzbz, zje from GH_GHZDK
GO
create view VW_GHMXK as select ghxh, xmdm, xmmc, xmsl, xmdj from GH_GHMXK
GO
create view VW_MZBRJSK as select sjh, patid, hzxm, ghsfbz, ghxh, ghsjh, sfrq, ybjszt, jlzt, zje, xjje, qkbz, qkje, zph, zpje, yhje from SF_BRJSK
GO
create view VW_MZCFK as select xh, patid, jssjh, ghxh, ksdm, yfdm, ysdm, cflx, lrrq, zje from SF_MZCFK
GO
create view VW_MZCFMXK as select cfxh, cd_idm, ypdm, ypmc, lcxmdm, lcxmmc, ypsl, cfts, ts, dwxs, ylsj, ykxs, ypgg, ypdw from SF_CFMXK
GO
create view VW_MZBLZDK as select ghxh, zdlx, zddm, zdmc, lrrq from SF_YS_MZBLZDK
GO
create view VW_BRFYMXK as select xh, syxh, zxrq, ypdm, ypmc, ypsl, ypdj, zje, dxmdm, zxks from ZY_BRFYMXK
GO
