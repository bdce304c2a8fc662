<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="JJDetail.aspx.cs" Inherits="SelraDex.Web.sytaren.chaxun.JJDetail" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8">
    <meta name="viewport" content="width=device-width,initial-scale=1.0">
    <title>检查报告</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:HiddenField ID="hidwid" runat="server" />
        <asp:HiddenField ID="hidopenid" runat="server" />
        <asp:HiddenField ID="hidjcid" runat="server" />
        <asp:HiddenField ID="hidjctype" runat="server" />
        <table><%= InfoList %></table>
    </form>
    <ul><%= BottomMenu %></ul>
    <script src="/scripts/data-href.js"></script>
</body>
</html>
