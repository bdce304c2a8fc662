-- Stand-in for the physical-examination database (catalog TJGL) on this machine: sample patient 张三 (card 10000001, see THIS4_HIS/50_sample.sql)
-- has two examinations, XH 1 (its report is published in TJWEB's TJ_BGFB) and XH 2 (no report yet).
insert into EXAM_BRXXK (TJPATID, CARDNO, NAME, SEX, SFZH, LXDH) values ('TJ0001', '10000001', '张三', '男', '110101199001011234', '13800000001')
insert into EXAM_TJRYK (XH, TJPATID, TJRQ, TJLB, TJTC, ZT) values
 (1, 'TJ0001', '2025-06-10 08:30:00', '个人体检', '常规体检套餐', '已完成'),
 (2, 'TJ0001', dateadd(day, -7, convert(char(10), getdate(), 120)), '单位体检', '入职体检套餐', '检查中')
