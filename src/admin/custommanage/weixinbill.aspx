<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="weixinbill.aspx.cs" Inherits="SelraDex.Web.admin.custommanage.weixinbill" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>微信对账</title></head>
<body>
<form id="form1" runat="server">
<h3>微信对账</h3>
<p>从 <asp:TextBox ID="txtStart" runat="server" /> 至 <asp:TextBox ID="txtEnd" runat="server" />
<asp:LinkButton ID="btnSave" runat="server" Text="查询" OnClick="btnSearch_Click" /></p>
<table border="1">
<tr><th>日期</th><th>本站微信收款</th><th>微信对账单</th><th>HIS</th><th>对账结果</th></tr>
<asp:Repeater ID="rptList" runat="server" OnItemCommand="rptList_ItemCommand"><ItemTemplate>
<tr><td><a href="weixinbilldetail.aspx?time=<%# Eval("riqi") %>"><%# Eval("riqi") %></a></td><td><%# Eval("wxtotal") %></td><td><%# Eval("billtotal") %></td><td><%# Eval("histotal") %></td><td <%# Eval("coloryanse") %>><%# Eval("status") %></td></tr>
</ItemTemplate></asp:Repeater>
</table>
</form>
</body>
</html>
