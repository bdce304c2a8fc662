<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="jiuzhenkachongzhilist.aspx.cs" Inherits="SelraDex.Web.admin.custommanage.jiuzhenkachongzhilist" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>就诊卡充值记录</title></head>
<body>
<form id="form1" runat="server">
<h3>就诊卡充值记录</h3>
<p><a href="jiuzhenkachongzhi.aspx">柜台充值</a></p>
<table border="1">
<tr><th>订单号</th><th>卡号/住院号</th><th>姓名</th><th>金额</th><th>可退金额</th><th>说明</th><th>时间</th><th>收款员</th></tr>
<asp:Repeater ID="rptList" runat="server" OnItemCommand="rptList_ItemCommand"><ItemTemplate>
<tr><td><%# Eval("tradeno") %></td><td><%# Eval("cardno") %></td><td><%# Eval("cardname") %></td><td><%# Eval("totalje") %></td><td><%# Eval("issender") %></td><td><%# Eval("remark") %></td><td><%# Eval("createdate") %></td><td><%# Eval("czxm") %></td></tr>
</ItemTemplate></asp:Repeater>
</table>
<p>每页 <asp:TextBox ID="txtPageNum" runat="server" AutoPostBack="true" OnTextChanged="txtPageNum_TextChanged" /> 条</p>
<div id="PageContent" runat="server"></div>
</form>
</body>
</html>
