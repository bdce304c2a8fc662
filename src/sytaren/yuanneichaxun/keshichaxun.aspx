<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="keshichaxun.aspx.cs" Inherits="SelraDex.Web.sytaren.yuanneichaxun.keshichaxun" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8">
    <meta name="viewport" content="width=device-width,initial-scale=1.0">
    <title>科室查询</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:HiddenField ID="hidwid" runat="server" />
        <asp:HiddenField ID="hidopenid" runat="server" />
        <%= KSList %>
    </form>
    <ul><%= BottomMenu %></ul>
</body>
</html>
