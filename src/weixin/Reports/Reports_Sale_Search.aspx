<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Reports_Sale_Search.aspx.cs" Inherits="SelraDex.Web.weixin.Reports.Reports_Sale_Search" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8">
    <meta name="viewport" content="width=device-width,initial-scale=1.0">
    <title>销售报表</title>
</head>
<body>
    <form id="form1" runat="server">
        <p>开始日期 <input type="text" id="startDate" runat="server" placeholder="yyyy-MM-dd" /></p>
        <p>结束日期 <input type="text" id="endDate" runat="server" placeholder="yyyy-MM-dd" /></p>
        <p>项目 <asp:DropDownList ID="DropDownListItems" runat="server" /></p>
        <asp:Button ID="btnDone" runat="server" Text="查询" OnClick="btnDone_Click" />
    </form>
</body>
</html>
