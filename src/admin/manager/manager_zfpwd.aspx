<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="manager_zfpwd.aspx.cs" Inherits="SelraDex.Web.admin.manager.manager_zfpwd" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8">
    <title>设置支付密码</title>
</head>
<body>
    <form id="form1" runat="server">
        <p>用户名 <asp:Label ID="lblUserName" runat="server" /></p>
        <p>登录密码 <asp:TextBox ID="txtPassword" TextMode="Password" runat="server" /></p>
        <p>支付密码 <asp:TextBox ID="txtzfPassword" TextMode="Password" runat="server" /></p>
        <p>确认支付密码 <asp:TextBox ID="txtzfPassword1" TextMode="Password" runat="server" /></p>
        <asp:Button ID="btnSubmit" Text="保存" OnClick="btnSubmit_Click" runat="server" />
    </form>
</body>
</html>
