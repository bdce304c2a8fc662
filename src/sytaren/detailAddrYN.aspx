<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="detailAddrYN.aspx.cs" Inherits="SelraDex.Web.sytaren.detailAddrYN" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8">
    <meta name="viewport" content="width=device-width,initial-scale=1.0">
    <title>医院地址</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ImageMap ID="ImageMap1" runat="server" />
        <%= aInfo %>
    </form>
</body>
</html>
