<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="wxbilldetail.aspx.cs" Inherits="SelraDex.Web.admin.custommanage.wxbilldetail" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>对账明细</title></head>
<body>
<form id="form1" runat="server">
<h3><%= strHtml %></h3>
<table border="1">
<tr><th>HIS录入时间</th><th>卡号</th><th>姓名</th><th>交入</th><th>退出</th><th>摘要</th><th>微信交易时间</th><th>商户数据包</th><th>交易状态</th><th>收款</th><th>退款</th></tr>
<asp:Repeater ID="rptList" runat="server" OnItemCommand="rptList_ItemCommand"><ItemTemplate>
<tr><td><%# Eval("lrrq") %></td><td><%# Eval("cardno") %></td><td><%# Eval("hzxm") %></td><td><%# Eval("jje") %></td><td><%# Eval("dje") %></td><td><%# Eval("memo") %></td><td><%# Eval("tradetime") %></td><td><%# Eval("bzdatapacket") %></td><td><%# Eval("tradestatus") %></td><td><%# Eval("totalmoney") %></td><td><%# Eval("refundmoney") %></td></tr>
</ItemTemplate></asp:Repeater>
</table>
<a href="wxbill.aspx">返回</a>
</form>
</body>
</html>
