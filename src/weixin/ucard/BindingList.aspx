<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="BindingList.aspx.cs" Inherits="SelraDex.Web.weixin.ucard.BindingList" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8">
    <meta name="viewport" content="width=device-width,initial-scale=1.0">
    <title>报表管理员</title>
</head>
<body>
    <form id="form1" runat="server">
        <table>
            <tr><th>微信昵称</th><th>状态</th><th>绑定时间</th></tr>
            <asp:Label ID="lblInfo" runat="server" />
        </table>
    </form>
</body>
</html>
