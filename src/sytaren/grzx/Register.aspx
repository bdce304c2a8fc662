<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Register.aspx.cs" Inherits="SelraDex.Web.sytaren.grzx.Register" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8">
    <meta name="viewport" content="width=device-width,initial-scale=1.0">
    <title>用户注册</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:HiddenField ID="hidwid" runat="server" />
        <asp:HiddenField ID="hidopenid" runat="server" />
        <p>姓名 <input type="text" name="txtName" /></p>
        <p>手机号码 <input type="tel" name="txtTel" /></p>
        <asp:Button ID="btnReset" runat="server" Text="重置" OnClientClick="this.form.reset();return false;" />
        <asp:Button ID="btnPost" runat="server" Text="注册" OnClick="btnPost_OnClick" />
    </form>
    <ul><%= BottomMenu %></ul>
</body>
</html>
