<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Reports_Summary.aspx.cs" Inherits="SelraDex.Web.weixin.Reports.Reports_Summary" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8">
    <meta name="viewport" content="width=device-width,initial-scale=1.0">
    <title>收支汇总</title>
</head>
<body>
    <form id="Form1" runat="server">
        <p><%: stratDate %> 至 <%: endDate %>　<%: item %></p>
        <table>
            <tr><th>项目</th><th>收入</th><th>支出</th></tr>
            <asp:Label ID="lblInfo" runat="server" />
        </table>
        <table>
            <tr><th>合计收入</th><th>合计支出</th></tr>
            <asp:Label ID="lblHJ" runat="server" />
        </table>
        <a href="Reports_Summary_Search.aspx?wid=<%= wid %>">重新查询</a>
    </form>
</body>
</html>
