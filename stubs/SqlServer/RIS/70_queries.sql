-- Stand-in for the hospital's imaging database (catalog RIS) on this machine: reports of the sample patients (see THIS4_HIS/50_sample.sql).
-- 张三 (card 10000001): an ultrasound report (status 60, published) and a DR still being written (status 20, not listed); 李四 (住院号 ZY0001): a DR report
insert into ris_list (ApplyNo, ApplyTime, PatName, BedNo, ApplyDoctorName, ReportDoctorName, VerifyDoctorName, ReportID, Status, HospNo, CardNo) values
 (5001, '2025-06-10 09:30:00', '张三', '', '王医生', '李影像', '赵主任', 'R01', 60, '', '10000001'),
 (5002, '2025-06-12 10:00:00', '张三', '', '王医生', '', '', 'R02', 20, '', '10000001'),
 (5003, '2025-06-15 08:00:00', '李四', '12', '刘医生', '李影像', '赵主任', 'R02', 60, 'ZY0001', '')
insert into RIS_Result (ApplyNo, ItemCode, ItemResult) values
 (5001, 'BW', '肝胆脾胰'), (5001, 'JCSJ', '肝脏大小形态正常，实质回声均匀。'), (5001, 'JCJL', '肝胆脾胰未见明显异常。'),
 (5003, 'BW', '胸部正位'), (5003, 'JCSJ', '两肺纹理清晰。'), (5003, 'JCJL', '心肺未见异常。')
