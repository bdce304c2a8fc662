-- 公众号接口调用凭证 access_token 的缓存（SelraDex.WeiXinComm.WeiXinCRMComm）：每个公众号（wid）一行，到期前一直用它。

CREATE TABLE wx_property_info (
    id int IDENTITY(1,1) PRIMARY KEY,
    wid int NOT NULL,
    iContent nvarchar(512) NOT NULL,
    expires_in int NOT NULL,
    createDate datetime NOT NULL
);
