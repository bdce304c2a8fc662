<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ysdetail.aspx.cs" Inherits="SelraDex.Web.sytaren.wdaozhen.ysdetail" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8">
    <meta name="viewport" content="width=device-width,initial-scale=1.0">
    <title>专家介绍</title>
</head>
<body>
    <form id="form1" runat="server">
        <p><img src="<%: touxiang %>" alt="" /></p>
        <h3><%: ysmc %></h3>
        <p><%: ksmc %> <%: yszc %></p>
        <div><%= ysjj %></div>
    </form>
</body>
</html>
