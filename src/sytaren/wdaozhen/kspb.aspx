<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="kspb.aspx.cs" Inherits="SelraDex.Web.sytaren.wdaozhen.kspb" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8">
    <meta name="viewport" content="width=device-width,initial-scale=1.0">
    <title><%: ksmc %>专家排班</title>
</head>
<body>
    <h3><%: ksmc %></h3>
    <ul><%= InfoList %></ul>
    <script src="/scripts/data-href.js"></script>
</body>
</html>
