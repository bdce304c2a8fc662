<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ywtjhuizong_detail.aspx.cs" Inherits="SelraDex.Web.admin.custommanage.ywtjhuizong_detail" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>体检费用明细</title></head>
<body>
<form id="form1" runat="server">
<h3>体检费用明细</h3>
<p><%= strHtml %></p>
<table border="1">
<tr><th>订单号</th><th>姓名</th><th>金额</th><th>可退金额</th><th>时间</th></tr>
<asp:Repeater ID="rptList" runat="server" OnItemCommand="rptList_ItemCommand"><ItemTemplate>
<tr><td><%# Eval("tradeno") %></td><td><%# Eval("cardname") %></td><td><%# Eval("totalje") %></td><td><%# Eval("issender") %></td><td><%# Eval("createdate") %></td></tr>
</ItemTemplate></asp:Repeater>
</table>
<p>每页 <asp:TextBox ID="txtPageNum" runat="server" AutoPostBack="true" OnTextChanged="txtPageNum_TextChanged" /> 条</p>
<div id="PageContent" runat="server"></div>
</form>
</body>
</html>
