<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Reports_Purchase.aspx.cs" Inherits="SelraDex.Web.weixin.Reports.Reports_Purchase" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8">
    <meta name="viewport" content="width=device-width,initial-scale=1.0">
    <title>采购报表</title>
</head>
<body>
    <form id="Form1" runat="server">
        <p><%: stratDate %> 至 <%: endDate %>　<%: item %></p>
        <table>
            <tr><th>项目</th><th>数量</th><th>金额</th></tr>
            <asp:Label ID="lblInfo" runat="server" />
        </table>
        <table>
            <tr><th>合计数量</th><th>合计金额</th></tr>
            <asp:Label ID="lblHJ" runat="server" />
        </table>
        <a href="Reports_Purchase_Search.aspx?wid=<%= wid %>">重新查询</a>
    </form>
</body>
</html>
