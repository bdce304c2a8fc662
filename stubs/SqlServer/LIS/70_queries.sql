-- Stand-in for the hospital's laboratory database (catalog LIS) on this machine: reports of the sample patients (see THIS4_HIS/50_sample.sql).
-- 张三 (card 10000001): a blood count with results (status 4), a chemistry panel received but without results yet, one not yet verified (status 2, not listed);
-- 李四 (住院号 ZY0001): a chemistry panel
insert into Lis_item (ItemCode, ItemName) values ('WBC', '白细胞计数'), ('HGB', '血红蛋白'), ('PLT', '血小板计数'), ('GLU', '葡萄糖'), ('ALT', '谷丙转氨酶')
insert into Lis_List (ApplyNo, ReceiveTime, PatName, BedNo, RegisterName, ToDocName, VerifierName, WardOrReg, CureNo, HospNo, CardNo, InstID, Status) values
 (6001, '2025-06-10 08:10:00', '张三', '', '孙检验', '王医生', '钱审核', 0, 'MZ1001', '', '10000001', 'I01', 4),
 (6002, '2025-06-11 08:20:00', '张三', '', '孙检验', '王医生', '', 0, 'MZ1001', '', '10000001', 'I02', 4),
 (6003, '2025-06-12 08:30:00', '张三', '', '', '王医生', '', 0, 'MZ1001', '', '10000001', 'I01', 2),
 (6004, '2025-06-15 07:50:00', '李四', '12', '孙检验', '刘医生', '钱审核', 1, '1', 'ZY0001', '', 'I02', 4)
insert into Lis_Result (ApplyNo, ItemCode, RESULT, UNIT, HIGHLOWFLAG, REFERENCERANGE) values
 (6001, 'WBC', '11.2', '10^9/L', 'H', '3.5-9.5'), (6001, 'HGB', '135', 'g/L', '', '130-175'), (6001, 'PLT', '90', '10^9/L', 'L', '125-350'),
 (6004, 'GLU', '5.1', 'mmol/L', '', '3.9-6.1'), (6004, 'ALT', '62', 'U/L', 'H', '9-50')
