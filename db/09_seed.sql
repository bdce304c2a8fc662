-- 新装站点要用的最少数据：一个可做一切的角色、一个管理员、他管理的公众号。

-- 角色 1：role_type 1 为全部权限（后台有几处以 role_id 1 为超级管理员）
INSERT INTO dt_manager_role (role_name, role_type) VALUES ('超级管理员', 1);

-- 管理员 1：admin / admin123；password 为 DESEncrypt.Encrypt('admin123', salt)
INSERT INTO dt_manager (role_id, user_name, password, salt, real_name, zfpwd)
VALUES (1, 'admin', '889C5A7957908B17A09063E7C4B7D628', 'H3K7Q2', '管理员', '');

-- 公众号：代码处处写死 wid 3，健康档案与城市服务写死 68；都归管理员 1。AppId/AppSecret 换成医院自己的。
INSERT INTO wx_userweixin (id, uId, wxName, wxId, AppId, AppSecret) VALUES (3, 1, '医院服务号', 'gh_000000000003', 'wx00000000000003', 'secret0000000000000000000000003');
INSERT INTO wx_userweixin (id, uId, wxName, wxId, AppId, AppSecret) VALUES (68, 1, '城市服务号', 'gh_000000000068', 'wx00000000000068', 'secret0000000000000000000000068');

-- 老板报表的席位（付费，20元/年/用户）：新装没有可用席位
INSERT INTO wx_Reports_Num (wid, UsedNum, UnusedNum) VALUES (3, 0, 0);

-- 微商城模版：公众号 3 用 src/shop/templates/default
INSERT INTO wx_module_templates (wid, moduleName, templateFileName) VALUES (3, 'shop', 'default');

-- 关键词图文（admin/wxRule/xinpinjieshao1?type=xpjs|dncx|czgh|lxwm）所列的规则：页面按关键词取公众号的第一条规则，没有则打不开
INSERT INTO wx_requestRule (wid, uId, reqKeywords) VALUES (3, 1, '@新品介绍'), (3, 1, '@店内促销'), (3, 1, '@车主关怀'), (3, 1, '@联系我们');

-- 公众号的位置（admin/lbs/mapshow?wid=3）：xPoint 经度、yPoint 纬度，换成医院自己的
INSERT INTO wx_lbs_shopInfo (wid, xPoint, yPoint) VALUES (3, '116.397428', '39.909230');
