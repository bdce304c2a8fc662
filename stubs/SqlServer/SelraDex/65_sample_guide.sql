-- 医院导诊页面的样例数据（公众号 3）：一个科室大类与其下的科室、一位专家及其出诊日、科室电话（公众号 3 与 68）；
-- 一位待关联 HIS 医生的专家（remark 为空，HIS 的 YY_ZGBMK 有同名的 刘医生，admin/zjpb/Update.aspx 关联）；HIS 的科室编码（YY_HISKSBM）。

INSERT INTO YY_KSGL (wid, ksmc, parentid, isdel, sort_id, class_layer) VALUES (3, '内科门诊', 0, '0', 1, 1);
INSERT INTO YY_KSGL (wid, ksmc, parentid, isdel, sort_id, class_layer) SELECT 3, '心血管内科', id, '0', 1, 2 FROM YY_KSGL WHERE ksmc = '内科门诊';
INSERT INTO YY_Person (wid, zjname, zhicheng, sskeshi, touxiang, jieshao, isdel) SELECT 3, '孙医生', '1', id, '', '擅长冠心病、高血压的诊治。', '0' FROM YY_KSGL WHERE ksmc = '心血管内科';
INSERT INTO YY_ZJPBB (wid, keshiid, zhuanjiaid, riqi, add_time) SELECT 3, sskeshi, id, 2, '' FROM YY_Person WHERE zjname = '孙医生';
INSERT INTO YY_KSLXFS (wid, ksname, kstel, istel) VALUES (3, '门诊服务台', '010-66660000', '1'), (68, '门诊服务台', '010-66660000', '1');
INSERT INTO YY_Person (wid, zjname, zhicheng, sskeshi, touxiang, jieshao, isdel, remark) SELECT 3, '刘医生', '1', id, '', '擅长心律失常的诊治。', '0', '' FROM YY_KSGL WHERE ksmc = '心血管内科';
INSERT INTO YY_HISKSBM (wid, KSBM, KSMC) VALUES (3, '0101', '内科'), (3, '0102', '外科'), (3, '0103', '儿科'), (3, '0104', '中医科');
