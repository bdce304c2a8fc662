-- 微信支付对账单的样例行：昨天 张三 就诊卡充值 100 元、李四 住院预交金 300 元，对应 SelraDex/92_sample_refunds.sql 的流水 9201、9202
INSERT INTO YY_WXBILL (tradetime, transactionid, outtradeno, openid, tradestatus, totalmoney, refundid, outrefundno, refundmoney, productname, bzdatapacket) VALUES
 (dateadd(day, -1, getdate()), '4200000000009201', 'SAMPLE9201', 'o-sample-zhangsan', 'SUCCESS', 100.00, '', '', 0, '就诊卡充值', '10000001|张三|3|1'),
 (dateadd(day, -1, getdate()), '4200000000009202', 'SAMPLE9202', 'o-sample-lisi', 'SUCCESS', 300.00, '', '', 0, '住院预交金', 'ZY0001|李四|3|2');
