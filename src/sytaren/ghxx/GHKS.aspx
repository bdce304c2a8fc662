<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="GHKS.aspx.cs" Inherits="SelraDex.Web.sytaren.ghxx.GHKS" %>
<!DOCTYPE html>
<html lang="zh-cn">
<head>
    <meta charset="utf-8">
    <title>当日挂号</title>
    <meta name="viewport" content="width=device-width,initial-scale=1.0,maximum-scale=1.0,user-scalable=no">
</head>
<body>
    <form id="form1" runat="server">
        <asp:HiddenField ID="hidwid" runat="server" />
        <asp:HiddenField ID="hidopenid" runat="server" />
        <ul><%= InfoList %></ul>
        <ul><%= BottomMenu %></ul>
    </form>
    <script src="/scripts/data-href.js"></script>
</body>
</html>
