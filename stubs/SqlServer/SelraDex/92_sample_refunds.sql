-- 退费页面的样例流水：张三 就诊卡微信充值 100 元、李四 住院预交金微信交 300 元（HIS 里有对应的 微信收金额 行，memo2 为本行 id）、
-- 王五 微信缴费 20 元、驾驶人体检交费 80 元（今天）。微信支付替身里没有这些订单，所以用它们退费会失败（并回滚 HIS）。
SET IDENTITY_INSERT YY_JZKCZ ON;
INSERT INTO YY_JZKCZ (id, tradeno, cardno, cardname, totalje, flag, remark, createdate, issender, czyh, czxm, sfxmlx) VALUES
 (9201, 'SAMPLE9201', '10000001', '张三', 100.00, '1', '就诊卡充值，财付通订单号：4200000000009201', convert(varchar(19), dateadd(day, -1, getdate()), 120), 100.00, 'o-sample-zhangsan', '', NULL),
 (9202, 'SAMPLE9202', 'ZY0001', '李四', 300.00, '2', '住院预交金，财付通订单号：4200000000009202', convert(varchar(19), dateadd(day, -1, getdate()), 120), 300.00, 'o-sample-lisi', '', NULL),
 (9203, 'SAMPLE9203', '10000003', '王五', 20.00, '10', '微信刷卡支付：4200000000009203', convert(varchar(19), getdate(), 120), 20.00, 'o-sample-wangwu', '管理员', NULL),
 (9204, 'SAMPLE9204', 'o-sample-driver', '赵六', 80.00, '5', '驾驶人体检交费，财付通订单号：4200000000009204', convert(varchar(19), getdate(), 120), 80.00, NULL, NULL, NULL);
SET IDENTITY_INSERT YY_JZKCZ OFF;
