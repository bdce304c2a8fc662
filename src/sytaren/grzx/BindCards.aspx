<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="BindCards.aspx.cs" Inherits="SelraDex.Web.sytaren.grzx.BindCards" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8">
    <meta name="viewport" content="width=device-width,initial-scale=1.0">
    <title>我的卡片</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:HiddenField ID="hidopenid" runat="server" />
        <asp:HiddenField ID="hidwid" runat="server" />
        <ul><%= InfoList %></ul>
        <asp:Button ID="btnReset" runat="server" Text="返回" OnClick="btnReset_OnClick" />
        <asp:Button ID="btnPost" runat="server" Text="添加卡片" OnClick="btnPost_OnClick" />
    </form>
    <ul><%= BottomMenu %></ul>
    <script src="/scripts/data-href.js"></script>
</body>
</html>
