<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MZJFJLDetail.aspx.cs" Inherits="SelraDex.Web.sytaren.chaxun.MZJFJLDetail" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8">
    <meta name="viewport" content="width=device-width,initial-scale=1.0">
    <title>缴费明细</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:HiddenField ID="hidwid" runat="server" />
        <asp:HiddenField ID="hidsjh" runat="server" />
        <asp:HiddenField ID="hidCardNo" runat="server" />
        <asp:HiddenField ID="hidStartDate" runat="server" />
        <asp:HiddenField ID="hidendData" runat="server" />
        <%= InfoList %>
    </form>
    <ul><%= BottomMenu %></ul>
    <script src="/scripts/data-href.js"></script>
</body>
</html>
