-- Stand-in for the hospital's medical-record database (catalog BAGL) on this machine: the record of 李四's stay (住院号 ZY0001, see THIS4_HIS/50_sample.sql), filed (jlzt 2) and so ready to be copied.
insert into BA_SYJBK (zyhm, jlzt, hzxm, cyrq) values ('ZY0001', 2, '李四', '2025061510:00:00')
