-- 试用会员卡、老板报表与微商城页面的样例数据（公众号 3；会员 openid o-sample-member 等三位，可在后台给会员发图文）。没有老板报表席位。

INSERT INTO wx_BossReports_Purchase (wid, Date, Material_Name, Num, Money) VALUES (3, '2025-06-02', '阿莫西林胶囊', 100, 350.00);
INSERT INTO wx_BossReports_Purchase (wid, Date, Material_Name, Num, Money) VALUES (3, '2025-06-15', '阿莫西林胶囊', 50, 175.00);
INSERT INTO wx_BossReports_Purchase (wid, Date, Material_Name, Num, Money) VALUES (3, '2025-06-30', '葡萄糖注射液', 200, 600.00);
INSERT INTO wx_BossReports_Purchase (wid, Date, Material_Name, Num, Money) VALUES (3, '2025-07-01', '葡萄糖注射液', 10, 30.00);
INSERT INTO wx_BossReports_Sale (wid, Date, Material_Name, Num, Money) VALUES (3, '2025-06-05', '阿莫西林胶囊', 30, 150.00);
INSERT INTO wx_BossReports_Sale (wid, Date, Material_Name, Num, Money) VALUES (3, '2025-06-30', '布洛芬片', 20, 96.00);
INSERT INTO wx_BossReports_Summary (wid, Date, ItemName, Money_In, Money_Out) VALUES (3, '2025-06-10', '门诊收入', 12000.00, 0);
INSERT INTO wx_BossReports_Summary (wid, Date, ItemName, Money_In, Money_Out) VALUES (3, '2025-06-30', '门诊收入', 3000.00, 0);
INSERT INTO wx_BossReports_Summary (wid, Date, ItemName, Money_In, Money_Out) VALUES (3, '2025-06-30', '药品采购', 0, 950.00);

INSERT INTO wx_ucard_users (wid, openid, realName) VALUES (3, 'o-sample-member', '孙会员'), (3, 'o-sample-member-2', '周会员'), (3, 'o-sample-member-3', '吴会员');

INSERT INTO wx_ucard_consumptionRecord (wid, wxid, Date, Money, OperType, CreateDate) VALUES (3, 'o-sample-member', '2025-06-02', 100.00, '充值', '2025-06-02 09:00:00');
INSERT INTO wx_ucard_consumptionRecord (wid, wxid, Date, Money, OperType, CreateDate) VALUES (3, 'o-sample-member', '2025-06-03', 35.50, '消费', '2025-06-03 10:30:00');
INSERT INTO wx_ucard_vippackageuse (wid, wxid, itemName, allTimes, leftTimes) VALUES (3, 'o-sample-member', '免费体检', 2, 1);
INSERT INTO wx_shop_integralShop (wid, itemName, NeedIntegral, IsUsed) VALUES (3, '电子体温计', 200, 0);
INSERT INTO wx_shop_integralShop (wid, itemName, NeedIntegral, IsUsed) VALUES (3, '血压计', 1500, 0);
INSERT INTO wx_shop_integralShop (wid, itemName, NeedIntegral, IsUsed) VALUES (3, '已停兑的口罩', 100, 1);

INSERT INTO wx_shop_product (wid, productName, price, description) VALUES (3, '家用血压计', 199.00, '上臂式电子血压计');
INSERT INTO wx_shop_product (wid, productName, price, description) VALUES (3, '医用口罩（50只）', 25.00, '一次性医用外科口罩');
