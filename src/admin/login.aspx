<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="login.aspx.cs" Inherits="SelraDex.Web.admin.login" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8">
    <title>后台登录</title>
</head>
<body>
    <form id="form1" runat="server">
        用户名 <asp:TextBox ID="txtUserName" runat="server" />
        密码 <asp:TextBox ID="txtPassword" TextMode="Password" runat="server" />
        <asp:Button ID="btnSubmit" Text="登录" OnClick="btnSubmit_Click" runat="server" />
        <asp:Label ID="lblTip" runat="server" />
    </form>
</body>
</html>
