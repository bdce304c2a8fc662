<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ZYXXList.aspx.cs" Inherits="SelraDex.Web.sytaren.chaxun.ZYXXList" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8">
    <meta name="viewport" content="width=device-width,initial-scale=1.0">
    <title>住院信息</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:HiddenField ID="hidwid" runat="server" />
        <asp:HiddenField ID="hidopenid" runat="server" />
        <ul>
            <li><a href="CardSel.aspx?openid=<%= HttpUtility.UrlEncode(openid) %>&wid=<%= wid %>&cardtype=4">住院历史记录</a></li>
            <li><a href="CardSel.aspx?openid=<%= HttpUtility.UrlEncode(openid) %>&wid=<%= wid %>&cardtype=5">住院预交金</a></li>
            <li><a href="CardSel.aspx?openid=<%= HttpUtility.UrlEncode(openid) %>&wid=<%= wid %>&cardtype=6">住院费用清单</a></li>
            <li><a href="CardSel.aspx?openid=<%= HttpUtility.UrlEncode(openid) %>&wid=<%= wid %>&cardtype=9">病历复印</a></li>
        </ul>
    </form>
    <ul><%= BottomMenu %></ul>
</body>
</html>
