<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CardsSel.aspx.cs" Inherits="SelraDex.Web.sytaren.yyxx.CardsSel" %>
<!DOCTYPE html>
<html lang="zh-cn">
<head>
    <meta charset="utf-8">
    <title>选择就诊卡</title>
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
