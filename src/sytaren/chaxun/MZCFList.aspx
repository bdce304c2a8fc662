<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MZCFList.aspx.cs" Inherits="SelraDex.Web.sytaren.chaxun.MZCFList" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8">
    <meta name="viewport" content="width=device-width,initial-scale=1.0">
    <title>门诊信息</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:HiddenField ID="hidwid" runat="server" />
        <asp:HiddenField ID="hidopenid" runat="server" />
        <ul>
            <li><a href="CardSel.aspx?openid=<%= HttpUtility.UrlEncode(openid) %>&wid=<%= wid %>&cardtype=1">待缴费处方</a></li>
            <li><a href="CardSel.aspx?openid=<%= HttpUtility.UrlEncode(openid) %>&wid=<%= wid %>&cardtype=2">门诊缴费记录</a></li>
            <li><a href="CardSel.aspx?openid=<%= HttpUtility.UrlEncode(openid) %>&wid=<%= wid %>&cardtype=3">处方历史记录</a></li>
            <li><a href="CardSel.aspx?openid=<%= HttpUtility.UrlEncode(openid) %>&wid=<%= wid %>&cardtype=10">候诊排队</a></li>
        </ul>
    </form>
    <ul><%= BottomMenu %></ul>
</body>
</html>
