<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="YYKS.aspx.cs" Inherits="SelraDex.Web.sytaren.yyxx.YYKS" %>
<!DOCTYPE html>
<html lang="zh-cn">
<head id="Head1" runat="server">
    <meta charset="utf-8">
    <title>选择科室</title>
    <meta name="viewport" content="width=device-width,initial-scale=1.0,maximum-scale=1.0,user-scalable=no">
</head>
<body>
    <form id="form1" runat="server">
        <ul><%= InfoList %></ul>
        <ul><%= BottomMenu %></ul>
    </form>
    <script src="/scripts/data-href.js"></script>
</body>
</html>
