<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="SearchDataS.aspx.cs" Inherits="SelraDex.Web.sytaren.chaxun.SearchDataS" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8">
    <meta name="viewport" content="width=device-width,initial-scale=1.0">
    <title>选择日期</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:HiddenField ID="hidwid" runat="server" />
        <asp:HiddenField ID="hidopenid" runat="server" />
        <asp:HiddenField ID="hidCardType" runat="server" />
        <p>卡号 <asp:TextBox ID="txtCardNo" runat="server" ReadOnly="true" /></p>
        <p>姓名 <asp:TextBox ID="txtCardName" runat="server" ReadOnly="true" /></p>
        <p>开始日期 <input type="text" id="startDate" runat="server" /></p>
        <asp:Button ID="btnReset" runat="server" Text="返回" OnClientClick="history.back(); return false;" />
        <asp:Button ID="btnPost" runat="server" Text="查询" OnClick="btnPost_OnClick" />
    </form>
    <ul><%= BottomMenu %></ul>
</body>
</html>
