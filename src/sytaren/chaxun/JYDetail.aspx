<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="JYDetail.aspx.cs" Inherits="SelraDex.Web.sytaren.chaxun.JYDetail" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8">
    <meta name="viewport" content="width=device-width,initial-scale=1.0">
    <title>检验报告</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:HiddenField ID="hidwid" runat="server" />
        <asp:HiddenField ID="hidopenid" runat="server" />
        <asp:HiddenField ID="hidjcid" runat="server" />
        <table><tr><th>项目</th><th>结果</th><th>参考值</th></tr><%= InfoList %></table>
    </form>
    <ul><%= BottomMenu %></ul>
    <script src="/scripts/data-href.js"></script>
</body>
</html>
