<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="yslist.aspx.cs" Inherits="SelraDex.Web.chengshifuwu.yslist" %>
<!DOCTYPE html>
<html lang="zh-cn">
<head>
    <meta charset="utf-8">
    <title>选择医生</title>
    <meta name="viewport" content="width=device-width,initial-scale=1.0,maximum-scale=1.0,user-scalable=no">
</head>
<body>
    <form id="form1" runat="server">
        <h3><%= ksmc %></h3>
        <%= stryslist %>
    </form>
    <script src="/scripts/data-href.js"></script>
</body>
</html>
