<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="BindingTemp.aspx.cs" Inherits="SelraDex.Web.weixin.ucard.BindingTemp" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8">
    <meta name="viewport" content="width=device-width,initial-scale=1.0">
    <title>绑定管理员</title>
</head>
<body>
    <form id="form1" runat="server">

    </form>
</body>
</html>
