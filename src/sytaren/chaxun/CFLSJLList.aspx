<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CFLSJLList.aspx.cs" Inherits="SelraDex.Web.sytaren.chaxun.CFLSJLList" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8">
    <meta name="viewport" content="width=device-width,initial-scale=1.0">
    <title>处方历史记录</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:HiddenField ID="hidwid" runat="server" />
        <asp:HiddenField ID="hidopenid" runat="server" />
        <asp:HiddenField ID="hidCardNo" runat="server" />
        <asp:HiddenField ID="hidStartDate" runat="server" />
        <asp:HiddenField ID="hidendData" runat="server" />
        <ul><%= InfoList %></ul>
    </form>
    <ul><%= BottomMenu %></ul>
    <script src="/scripts/data-href.js"></script>
</body>
</html>
