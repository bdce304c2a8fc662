-- Sample rows of the patient account pages (registration, card binding, health archive):
--   patid 1005 钱七 card 10000005, ID 110101196007074567, no phone: a card bound by its ID number alone
--   张三 (1001): a visit of 2024-11-05 in 外科, moved to the archive tables (GH_NGHZDK ...), with its diagnosis and prescription
insert into SF_BRXXK (patid, blh, hzxm, py, wb, cardno, cardtype, sfzh, sex, birth, lxdh, lxdz, ybdm, czyh, lrrq, zhje, ljje, dzqbye) values
 (1005, 'MZ1005', '钱七', 'QQ', 'QQ', '10000005', '1', '110101196007074567', '男', '19600707', '', '北京市海淀区中关村5号', '1', '00', '2024050109:00:00', 0, 0, 0)
insert into GH_NGHZDK (xh, patid, jssjh, ghrq, ksmc, ysmc, jlzt) values (9001, 1001, 'S9001', '2024110509:00:00', '外科', '陈医生', 0)
insert into SF_BRJSK (sjh, patid, hzxm, ghsfbz, ghxh, ghsjh, sfrq, ybjszt, jlzt, zje, xjje, qkbz, qkje, zph, zpje, yhje) values
 ('S9002', 1001, '张三', 1, 9001, 'S9001', '2024110510:00:00', 2, 0, 12.50, 12.50, 0, 0, 'S', 0, 0)
insert into SF_NMZCFK (xh, patid, jssjh, lrrq) values (9001, 1001, 'S9002', '2024110509:40:00')
insert into SF_NCFMXK (xh, cfxh, ypmc, ypsl, ypdw) values (9001, 9001, '布洛芬缓释胶囊', 1, '盒')
insert into SF_YS_NMZBLZDK (xh, ghxh, zdmc) values (9001, 9001, '腰肌劳损')
