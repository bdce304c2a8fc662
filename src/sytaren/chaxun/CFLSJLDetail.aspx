<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CFLSJLDetail.aspx.cs" Inherits="SelraDex.Web.sytaren.chaxun.CFLSJLDetail" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8">
    <meta name="viewport" content="width=device-width,initial-scale=1.0">
    <title>处方明细</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:HiddenField ID="hidwid" runat="server" />
        <asp:HiddenField ID="hidsjh" runat="server" />
        <asp:HiddenField ID="hidcfxh" runat="server" />
        <asp:HiddenField ID="hidghxh" runat="server" />
        <%= InfoList %>
    </form>
    <ul><%= BottomMenu %></ul>
    <script src="/scripts/data-href.js"></script>
</body>
</html>
