<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="YJJCList.aspx.cs" Inherits="SelraDex.Web.sytaren.chaxun.YJJCList" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8">
    <meta name="viewport" content="width=device-width,initial-scale=1.0">
    <title>医技检查</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:HiddenField ID="hidwid" runat="server" />
        <asp:HiddenField ID="hidopenid" runat="server" />
        <ul>
            <li><a href="CardSel.aspx?openid=<%= HttpUtility.UrlEncode(openid) %>&wid=<%= wid %>&cardtype=7">检查报告</a></li>
            <li><a href="CardSel.aspx?openid=<%= HttpUtility.UrlEncode(openid) %>&wid=<%= wid %>&cardtype=8">检验报告</a></li>
        </ul>
    </form>
    <ul><%= BottomMenu %></ul>
</body>
</html>
