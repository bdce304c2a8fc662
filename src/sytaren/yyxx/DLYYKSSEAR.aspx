<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="DLYYKSSEAR.aspx.cs" Inherits="SelraDex.Web.sytaren.yyxx.DLYYKSSEAR" %>
<!DOCTYPE html>
<html lang="zh-cn">
<head id="Head1" runat="server">
    <meta charset="utf-8">
    <title>预约日期</title>
    <meta name="viewport" content="width=device-width,initial-scale=1.0,maximum-scale=1.0,user-scalable=no">
</head>
<body>
    <form id="form1" runat="server">
        <asp:HiddenField ID="hidwid" runat="server" />
        <asp:HiddenField ID="hidopenid" runat="server" />
        预约日期（yyyy-MM-dd）：<input type="text" id="startDate" runat="server" />
        <asp:Button ID="btnPost" runat="server" Text="查询科室" OnClick="btnPost_OnClick" />
        <asp:Button ID="btnReset" runat="server" Text="我的预约" OnClick="reset_OnClick" />
        <ul><%= BottomMenu %></ul>
    </form>
</body>
</html>
