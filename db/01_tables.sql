-- 站点数据库 SelraDex 的表：只有代码用到的列。
-- 日期：代码以 DateTime 传入或按日期函数取用的列为 datetime；以 DateTime.Now.ToString() 文本写入的列为 nvarchar。

-- 公众号（wid）与后台管理员 ------------------------------------------------

CREATE TABLE wx_userweixin (
    id int NOT NULL PRIMARY KEY,
    uId int NOT NULL,
    wxName nvarchar(100),
    wxId nvarchar(100),
    AppId nvarchar(100),
    AppSecret nvarchar(100)
);

CREATE TABLE dt_manager_role (
    id int IDENTITY(1,1) PRIMARY KEY,
    role_name nvarchar(100),
    role_type int
);

CREATE TABLE dt_manager_role_value (
    id int IDENTITY(1,1) PRIMARY KEY,
    role_id int,
    nav_name nvarchar(100),
    action_type nvarchar(50)
);

CREATE TABLE dt_manager (
    id int IDENTITY(1,1) PRIMARY KEY,
    role_id int,
    user_name nvarchar(100),
    password nvarchar(100),
    salt nvarchar(20),
    real_name nvarchar(50),
    zfpwd nvarchar(100)
);

CREATE TABLE dt_manager_log (
    id int IDENTITY(1,1) PRIMARY KEY,
    user_id int,
    user_name nvarchar(100),
    action_type nvarchar(50),
    remark nvarchar(500),
    add_time datetime
);

-- 微信用户、就诊人 -----------------------------------------------------------

CREATE TABLE YY_UserMain (
    id int IDENTITY(1,1) PRIMARY KEY,
    wid int,
    openid nvarchar(100),
    nicheng nvarchar(100),
    sex nvarchar(10),
    xingming nvarchar(50),
    yytel nvarchar(50),
    createtime nvarchar(50),
    isguanzhu nvarchar(10)
);

CREATE TABLE YY_UserDetail (
    id int IDENTITY(1,1) PRIMARY KEY,
    mainid int,
    relation nvarchar(20),
    cardtype nvarchar(20),
    cardno nvarchar(50),
    cardname nvarchar(50),
    sfzno nvarchar(50),
    lxdh nvarchar(50),
    lxdz nvarchar(200),
    isdel nvarchar(10)
);

CREATE TABLE YY_JKDA (
    id int IDENTITY(1,1) PRIMARY KEY,
    openid nvarchar(100),
    strname nvarchar(50),
    strsfzh nvarchar(50),
    strtel0 nvarchar(50),
    strtel1 nvarchar(50),
    strtel2 nvarchar(50),
    strtel3 nvarchar(50),
    strtel4 nvarchar(50),
    strtel5 nvarchar(50),
    createdata nvarchar(50),
    flag nvarchar(10)
);

CREATE TABLE YY_FSRYLIST (
    id int IDENTITY(1,1) PRIMARY KEY,
    wid int,
    openid nvarchar(100),
    nickname nvarchar(100),
    realname nvarchar(50),
    lxdh nvarchar(50),
    ssks nvarchar(500),
    isguanzhu nvarchar(10)
);

CREATE TABLE wx_response_BaseData (
    id int IDENTITY(1,1) PRIMARY KEY,
    wid int,
    wx_openid nvarchar(100),
    requestType nvarchar(50),
    requestContent nvarchar(2000),
    responseType nvarchar(50),
    reponseContent ntext,
    createDate datetime,
    createTime nvarchar(50),
    rType nvarchar(50),
    remark nvarchar(500),
    flag int,
    extInt int,
    extStr nvarchar(200),
    extStr2 nvarchar(200),
    extStr3 nvarchar(200),
    wx_xmlContent ntext
);

CREATE TABLE wx_ucard_users (
    id int IDENTITY(1,1) PRIMARY KEY,
    wid int,
    openid nvarchar(100),
    realName nvarchar(50)
);

CREATE TABLE wx_sys_manager (
    id int IDENTITY(1,1) PRIMARY KEY,
    wid int,
    openid nvarchar(100),
    nickname nvarchar(100),
    bindingdate nvarchar(50),
    flag nvarchar(20),
    remark nvarchar(200)
);

-- 老板报表的席位：已用、可用的名额；没有可用名额便不能绑定
CREATE TABLE wx_Reports_Num (
    wid int NOT NULL PRIMARY KEY,
    UsedNum int,
    UnusedNum int
);

-- 充值、退费流水 ---------------------------------------------------------------

CREATE TABLE YY_JZKCZ (
    id int IDENTITY(1,1) PRIMARY KEY,
    tradeno nvarchar(64),
    cardno nvarchar(50),
    cardname nvarchar(50),
    totalje decimal(18,2),
    flag nvarchar(10),
    remark nvarchar(500),
    createdate nvarchar(50),
    issender decimal(18,2),
    czyh nvarchar(100),
    czxm nvarchar(50),
    sfxmlx nvarchar(20)
);

CREATE TABLE YY_SKZFGZINFO (
    id int IDENTITY(1,1) PRIMARY KEY,
    jflx nvarchar(50),
    gzlx nvarchar(50),
    cardno nvarchar(50),
    cardname nvarchar(50),
    lxdh nvarchar(50),
    czje decimal(18,2),
    czry nvarchar(50),
    czsj nvarchar(50),
    gzms nvarchar(500),
    remark nvarchar(500)
);

CREATE TABLE YY_ZYYJTF (
    id int IDENTITY(1,1) PRIMARY KEY,
    tuikaundahao nvarchar(64),
    czry nvarchar(50),
    czxm nvarchar(50),
    zyh nvarchar(50),
    hzxm nvarchar(50),
    tfje decimal(18,2),
    shijituifei decimal(18,2),
    tfsj nvarchar(50),
    hcxh nvarchar(50),
    tkdh nvarchar(64)
);

CREATE TABLE YY_TFDDH (
    id int IDENTITY(1,1) PRIMARY KEY,
    tuifeidingdan nvarchar(64)
);

CREATE TABLE HD_YWTJTFJL (
    id int IDENTITY(1,1) PRIMARY KEY,
    tuikaundahao nvarchar(64),
    czry nvarchar(50),
    czxm nvarchar(50),
    ddbh nvarchar(64),
    jydx nvarchar(50),
    tfje decimal(18,2)
);

CREATE TABLE YY_GH2201 (
    id int IDENTITY(1,1) PRIMARY KEY,
    ghxh nvarchar(50),
    mdtrt_id nvarchar(100)
);

-- 微信支付对账单：自商户平台下载的交易明细，每笔收款（SUCCESS，totalmoney）或退款（REFUND，refundmoney）一行
CREATE TABLE YY_WXBILL (
    id int IDENTITY(1,1) PRIMARY KEY,
    tradetime datetime,
    transactionid nvarchar(64),
    outtradeno nvarchar(64),
    openid nvarchar(100),
    tradestatus nvarchar(20),
    totalmoney decimal(18,2) DEFAULT 0,
    refundid nvarchar(64),
    outrefundno nvarchar(64),
    refundmoney decimal(18,2) DEFAULT 0,
    productname nvarchar(100),
    bzdatapacket nvarchar(200)
);

CREATE TABLE YY_WXLOG (
    id int IDENTITY(1,1) PRIMARY KEY,
    logtype nvarchar(50),
    logclassName nvarchar(200),
    logcontent ntext,
    createtime nvarchar(50),
    createtype nvarchar(10)
);

-- 会员卡、老板报表 -------------------------------------------------------------

CREATE TABLE wx_ucard_consumptionRecord (
    id int IDENTITY(1,1) PRIMARY KEY,
    wid int,
    wxid nvarchar(100),
    Date datetime,
    Money money,
    OperType nvarchar(50),
    CreateDate datetime
);

CREATE TABLE wx_ucard_vippackageuse (
    id int IDENTITY(1,1) PRIMARY KEY,
    wid int,
    wxid nvarchar(100),
    itemName nvarchar(100),
    allTimes int,
    leftTimes int
);

CREATE TABLE wx_shop_integralShop (
    id int IDENTITY(1,1) PRIMARY KEY,
    wid int,
    itemName nvarchar(100),
    NeedIntegral int,
    IsUsed int
);

CREATE TABLE wx_BossReports_Purchase (
    id int IDENTITY(1,1) PRIMARY KEY,
    wid int,
    Date datetime,
    Material_Name nvarchar(100),
    Num int,
    Money money
);

CREATE TABLE wx_BossReports_Sale (
    id int IDENTITY(1,1) PRIMARY KEY,
    wid int,
    Date datetime,
    Material_Name nvarchar(100),
    Num int,
    Money money
);

CREATE TABLE wx_BossReports_Summary (
    id int IDENTITY(1,1) PRIMARY KEY,
    wid int,
    Date datetime,
    ItemName nvarchar(100),
    Money_In money,
    Money_Out money
);

-- 科室、医生、排班与预约 -------------------------------------------------------

CREATE TABLE YY_KSGL (
    id int IDENTITY(1,1) PRIMARY KEY,
    wid int,
    kscode nvarchar(50),
    ksmc nvarchar(100),
    kslogo nvarchar(200),
    kslogo1 nvarchar(200),
    kslogo2 nvarchar(200),
    kscontent ntext,
    parentid int,
    isdel nvarchar(10),
    sort_id int,
    class_layer int,
    kswz nvarchar(200),
    kslxdh nvarchar(50),
    bclx nvarchar(20)
);

CREATE TABLE YY_Person (
    id int IDENTITY(1,1) PRIMARY KEY,
    wid int,
    zjname nvarchar(50),
    sex nvarchar(10),
    zhicheng nvarchar(10),
    sskeshi int,
    touxiang nvarchar(200),
    iszhuanjia nvarchar(10),
    jianjie ntext,
    jieshao ntext,
    shanchanglingyu ntext,
    isdel nvarchar(10),
    remark nvarchar(50),
    add_time nvarchar(50),
    createid nvarchar(50),
    sort_id int
);

CREATE TABLE YY_KSLXFS (
    id int IDENTITY(1,1) PRIMARY KEY,
    wid int,
    ksname nvarchar(100),
    kstel nvarchar(50),
    istel nvarchar(10)
);

CREATE TABLE YY_BANCILEIXING (
    LeixingId int IDENTITY(1,1) PRIMARY KEY,
    LeixingName nvarchar(100),
    Remark nvarchar(200),
    Isdel nvarchar(10)
);

CREATE TABLE YY_BANCI (
    BANCIID int IDENTITY(1,1) PRIMARY KEY,
    BANCINAME nvarchar(50),
    BANCILEIXINGID int
);

-- 医生每周号源：riqi 1-7 为周一至周日，bcmc 为 YY_BANCI.BANCIID
CREATE TABLE YY_YSPBB (
    id int IDENTITY(1,1) PRIMARY KEY,
    ksid int,
    riqi int,
    ysid int,
    bcmc nvarchar(20),
    hys int,
    remark nvarchar(50),
    add_time nvarchar(50),
    add_id nvarchar(50)
);

-- 某日的号源：remark 为已约数（文本）
CREATE TABLE YY_YYXXB (
    id int IDENTITY(1,1) PRIMARY KEY,
    ksid int,
    riqi int,
    ysid int,
    shijian nvarchar(20),
    bcmc nvarchar(20),
    hys int,
    remark nvarchar(50),
    add_time nvarchar(50),
    add_id nvarchar(50)
);

-- 预约记录：yystatus 0 预约、1 确认、2 付费、3 取消
CREATE TABLE YY_YYJLB (
    id int IDENTITY(1,1) PRIMARY KEY,
    yyxxid int,
    cardno nvarchar(50),
    cardname nvarchar(50),
    lxdh nvarchar(50),
    yyshijian nvarchar(50),
    openid nvarchar(100),
    yystatus nvarchar(10),
    yyxh nvarchar(50),
    remark nvarchar(200),
    confirmshijian nvarchar(50),
    confirmperson nvarchar(100)
);

CREATE TABLE YY_KSPBB (
    id int IDENTITY(1,1) PRIMARY KEY,
    wid int,
    keshiid int,
    riqi int,
    add_time nvarchar(50)
);

CREATE TABLE YY_ZJPBB (
    id int IDENTITY(1,1) PRIMARY KEY,
    wid int,
    keshiid int,
    zhuanjiaid int,
    riqi int,
    add_time nvarchar(50)
);

-- 收费类型与其授权
CREATE TABLE YY_SFLX (
    SFLXID int IDENTITY(1,1) PRIMARY KEY,
    SFLXNAME nvarchar(100),
    PARENTID int,
    CLASS_LAYER int,
    SORT_ID int,
    ISDEL nvarchar(10),
    REMARK nvarchar(200)
);

CREATE TABLE YY_SFLXSQ (
    id int IDENTITY(1,1) PRIMARY KEY,
    SFLEID int,
    USERID int,
    USERNAME nvarchar(100),
    ISDEL nvarchar(10)
);

-- 医院 HIS 的科室编码
CREATE TABLE YY_HISKSBM (
    id int IDENTITY(1,1) PRIMARY KEY,
    wid int,
    KSBM nvarchar(20),
    KSMC nvarchar(100)
);

-- 文章、图文消息、咨询 ---------------------------------------------------------

CREATE TABLE dt_channel (
    id int IDENTITY(1,1) PRIMARY KEY,
    title nvarchar(100)
);

CREATE TABLE dt_article (
    id int IDENTITY(1,1) PRIMARY KEY,
    wid int,
    channel_id int,
    category_id int,
    call_index nvarchar(50),
    title nvarchar(200),
    link_url nvarchar(500),
    img_url nvarchar(500),
    zhaiyao nvarchar(500),
    content ntext,
    sort_id int,
    status int,
    is_msg int,
    is_top int,
    is_red int,
    is_hot int,
    is_slide int,
    is_sys int,
    is_lock int,
    user_name nvarchar(100),
    add_time datetime
);

-- 频道的扩展字段（control_type: single-text, multi-text, editor, images, number, checkbox, multi-radio, multi-checkbox）
CREATE TABLE dt_article_attribute_field (
    id int IDENTITY(1,1) PRIMARY KEY,
    channel_id int,
    name nvarchar(100),
    control_type nvarchar(50),
    sort_id int
);

CREATE TABLE wx_requestRule (
    id int IDENTITY(1,1) PRIMARY KEY,
    wid int,
    uId int,
    reqKeywords nvarchar(200)
);

CREATE TABLE wx_requestRuleContent (
    id int IDENTITY(1,1) PRIMARY KEY,
    rId int,
    uId int,
    rContent nvarchar(500),
    rContent2 nvarchar(2000),
    picUrl nvarchar(500),
    detailUrl nvarchar(500),
    seq int,
    remark nvarchar(50),
    createDate datetime,
    extInt int,
    extStr nvarchar(200),
    extstr3 ntext
);

CREATE TABLE wx_news (
    id int IDENTITY(1,1) PRIMARY KEY,
    userNames ntext,
    title nvarchar(200),
    info ntext,
    contents ntext,
    picurl nvarchar(500),
    URL nvarchar(500),
    createdate nvarchar(50)
);

-- 咨询：questiontype 为 YY_KSGL.id，isreply 为 未回复 / 已回复
CREATE TABLE wx_Question (
    id int IDENTITY(1,1) PRIMARY KEY,
    wid int,
    openid nvarchar(100),
    nickname nvarchar(100),
    questiontype nvarchar(20),
    question ntext,
    createdate nvarchar(50),
    isreply nvarchar(20),
    replycontent ntext,
    replydate nvarchar(50)
);

CREATE TABLE wx_weixiu_log (
    id int IDENTITY(1,1) PRIMARY KEY,
    wid int,
    wx_openid nvarchar(100),
    requestContent ntext,
    reponseContent ntext,
    createdate nvarchar(50),
    isreply nvarchar(20)
);

CREATE TABLE wx_lbs_shopInfo (
    id int IDENTITY(1,1) PRIMARY KEY,
    wid int,
    xPoint nvarchar(50),
    yPoint nvarchar(50)
);

-- 各公众号各模块所用的模版目录
CREATE TABLE wx_module_templates (
    id int IDENTITY(1,1) PRIMARY KEY,
    wid int,
    moduleName nvarchar(50),
    templateFileName nvarchar(100)
);

-- 微商城的商品（模版 {列名} 输出本表的列）
CREATE TABLE wx_shop_product (
    id int IDENTITY(1,1) PRIMARY KEY,
    wid int,
    productName nvarchar(100),
    price money,
    description nvarchar(500)
);
