<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="apply.aspx.cs" Inherits="SelraDex.Web.weixin.ucard.apply" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8">
    <meta name="viewport" content="width=device-width,initial-scale=1.0">
    <title>申请报表权限</title>
</head>
<body>
    <form id="form1" runat="server">
        <p>向管理员申请查看老板报表的权限，验证码将发给管理员。</p>
        <asp:Button ID="Button1" runat="server" Text="申请" OnClick="Button1_Click" />
    </form>
</body>
</html>
