-- 医院导诊页面的样例数据（公众号 3）：一个科室大类与其下的科室、一位专家及其出诊日、科室电话（公众号 3 与 68）。

INSERT INTO YY_KSGL (wid, ksmc, parentid, isdel, sort_id, class_layer) VALUES (3, '内科门诊', 0, '0', 1, 1);
INSERT INTO YY_KSGL (wid, ksmc, parentid, isdel, sort_id, class_layer) SELECT 3, '心血管内科', id, '0', 1, 2 FROM YY_KSGL WHERE ksmc = '内科门诊';
INSERT INTO YY_Person (wid, zjname, zhicheng, sskeshi, touxiang, jieshao, isdel) SELECT 3, '孙医生', '1', id, '', '擅长冠心病、高血压的诊治。', '0' FROM YY_KSGL WHERE ksmc = '心血管内科';
INSERT INTO YY_ZJPBB (wid, keshiid, zhuanjiaid, riqi, add_time) SELECT 3, sskeshi, id, 2, '' FROM YY_Person WHERE zjname = '孙医生';
INSERT INTO YY_KSLXFS (wid, ksname, kstel, istel) VALUES (3, '门诊服务台', '010-66660000', '1'), (68, '门诊服务台', '010-66660000', '1');
