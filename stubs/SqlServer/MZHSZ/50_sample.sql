-- Stand-in for the hospital's outpatient triage/queue database (catalog MZHSZ) on this machine: dictionary rows and queue seed (sample patients: see THIS4_HIS/50_sample.sql).
-- the consulting rooms of the sample departments (THIS4_HIS YY_KSBMK), and one old queue entry so that MAX(XH) has a value
insert into OUTP_FZ_ZJK (ID, NAME, ZQDM, JLZT) values ('0101', '内科', 'Z01', '0'), ('0102', '外科', 'Z01', '0'), ('0103', '儿科', 'Z02', '0'), ('0104', '中医科', 'Z02', '0')
insert into OUTP_FZ_YSDLXX (KSDM, KSMC, CZYH, ZJYSDM, ZJYSMC, ZJDM, ZJMC, DLZT) values ('0101', '内科', 'D001', 'D001', '王医生', '0101', '内科1诊室', '1')
insert into OUTP_FZ_ZJJHJL (XH, PATID, HZXM, GHXH, GHHX, KSDM, KSMC, ZJDM, BRZT, JLRQ, CZYH) values (1, '1001', '张三', '1', '1', '0101', '内科', '0101', '1', '2024010109:00:00', '888888')
