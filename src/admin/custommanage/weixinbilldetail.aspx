<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="weixinbilldetail.aspx.cs" Inherits="SelraDex.Web.admin.custommanage.weixinbilldetail" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>对账明细</title></head>
<body>
<form id="form1" runat="server">
<h3><%= strHtml %></h3>
<table border="1">
<tr><th>本站费用类别</th><th>金额</th><th>对账单商品</th><th>金额</th><th>HIS类别</th><th>金额</th></tr>
<asp:Repeater ID="rptList" runat="server" OnItemCommand="rptList_ItemCommand"><ItemTemplate>
<tr><td><%# Eval("weixinlx") %></td><td><%# Eval("weixinjine") %></td><td><%# Eval("zhangdanlx") %></td><td><%# Eval("zhangdanjine") %></td><td><%# Eval("hislx") %></td><td><%# Eval("hisjine") %></td></tr>
</ItemTemplate></asp:Repeater>
</table>
<a href="weixinbill.aspx">返回</a>
</form>
</body>
</html>
