<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ZYBLFY.aspx.cs" Inherits="SelraDex.Web.sytaren.chaxun.ZYBLFY" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8">
    <meta name="viewport" content="width=device-width,initial-scale=1.0">
    <title>病历复印</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:HiddenField ID="hidwid" runat="server" />
        <asp:HiddenField ID="hidopenid" runat="server" />
        <asp:HiddenField ID="hidCardNo" runat="server" />
        <asp:HiddenField ID="hidcardtype" runat="server" />
        <p><%= InfoList %></p>
    </form>
    <ul><%= BottomMenu %></ul>
    <script src="/scripts/data-href.js"></script>
</body>
</html>
