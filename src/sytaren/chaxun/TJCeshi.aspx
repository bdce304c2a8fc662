<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="TJCeshi.aspx.cs" Inherits="SelraDex.Web.sytaren.chaxun.TJCeshi" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8">
    <meta name="viewport" content="width=device-width,initial-scale=1.0">
    <title>体检测试</title>
</head>
<body>
    <form id="form1" runat="server">
        <ul><%= InfoList %></ul>
    </form>
    <ul><%= BottomMenu %></ul>
    <script src="/scripts/data-href.js"></script>
</body>
</html>
