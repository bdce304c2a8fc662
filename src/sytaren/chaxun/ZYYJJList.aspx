<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ZYYJJList.aspx.cs" Inherits="SelraDex.Web.sytaren.chaxun.ZYYJJList" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8">
    <meta name="viewport" content="width=device-width,initial-scale=1.0">
    <title>住院预交金</title>
</head>
<body>
    <ul><%= InfoList %></ul>
    <script src="/scripts/data-href.js"></script>
</body>
</html>
