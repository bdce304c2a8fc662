<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ZYYJJCX.aspx.cs" Inherits="SelraDex.Web.sytaren.chaxun.ZYYJJDetail" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8">
    <meta name="viewport" content="width=device-width,initial-scale=1.0">
    <title>住院预交金</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:HiddenField ID="hidwid" runat="server" />
        <asp:HiddenField ID="hidsyxh" runat="server" />
        <%= InfoList %>
    </form>
    <ul><%= BottomMenu %></ul>
    <script src="/scripts/data-href.js"></script>
</body>
</html>
