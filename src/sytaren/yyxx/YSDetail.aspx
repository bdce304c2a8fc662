<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="YSDetail.aspx.cs" Inherits="SelraDex.Web.sytaren.yyxx.YSDetail" %>
<!DOCTYPE html>
<html lang="zh-cn">
<head>
    <meta charset="utf-8">
    <title>医生号源</title>
    <meta name="viewport" content="width=device-width,initial-scale=1.0,maximum-scale=1.0,user-scalable=no">
</head>
<body>
    <form id="form1" runat="server">
        <img src="<%= touxiang %>" alt="<%= zjmc %>" />
        <h3><%= zjmc %> <%= zjzc %> <%= zjsex %></h3>
        <p>科室：<%= keshimc %></p>
        <p>介绍：<%= jieshao %></p>
        <p>擅长：<%= shanchang %></p>
        <p><%= syhy %></p>
        <%= hxinfo %>
        <ul><%= BottomMenu %></ul>
    </form>
    <script src="/scripts/data-href.js"></script>
</body>
</html>
