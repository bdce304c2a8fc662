<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="consume.aspx.cs" Inherits="SelraDex.Web.weixin.ucard.consume" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8">
    <meta name="viewport" content="width=device-width,initial-scale=1.0">
    <title>消费记录</title>
</head>
<body>
    <form id="form1" runat="server">

    </form>
</body>
</html>
