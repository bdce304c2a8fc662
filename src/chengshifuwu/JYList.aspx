<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="JYList.aspx.cs" Inherits="SelraDex.Web.chengshifuwu.JYList" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8">
    <meta name="viewport" content="width=device-width,initial-scale=1.0">
    <title>检验报告</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:HiddenField ID="hidCardNo" runat="server" />
        <asp:HiddenField ID="hidcardtype" runat="server" />
        <ul><%= InfoList %></ul>
    </form>
    <script src="/scripts/data-href.js"></script>
</body>
</html>
