<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="yyjlsellist.aspx.cs" Inherits="SelraDex.Web.chengshifuwu.yyjlsellist" %>
<!DOCTYPE html>
<html lang="zh-cn">
<head>
    <meta charset="utf-8">
    <title>我的预约</title>
    <meta name="viewport" content="width=device-width,initial-scale=1.0,maximum-scale=1.0,user-scalable=no">
</head>
<body>
    <form id="form1" runat="server">
        <ul><%= InfoList %></ul>
    </form>
    <script src="/scripts/data-href.js"></script>
</body>
</html>
