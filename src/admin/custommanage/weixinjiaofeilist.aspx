<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="weixinjiaofeilist.aspx.cs" Inherits="SelraDex.Web.admin.custommanage.weixinjiaofeilist" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>微信缴费记录</title></head>
<body>
<form id="form1" runat="server">
<h3>微信缴费记录</h3>
<p><a href="weixinjiaofei.aspx">柜台收费</a></p>
<p><asp:DropDownList ID="ddlKSId" runat="server" /> 从 <asp:TextBox ID="txtStart" runat="server" /> 至 <asp:TextBox ID="txtEnd" runat="server" />
<asp:LinkButton ID="btnSave" runat="server" Text="查询" OnClick="btnSearch_Click" /></p>
<table border="1">
<tr><th>订单号</th><th>卡号</th><th>姓名</th><th>金额</th><th>说明</th><th>时间</th><th>收款员</th></tr>
<asp:Repeater ID="rptList" runat="server" OnItemCommand="rptList_ItemCommand"><ItemTemplate>
<tr><td><%# Eval("tradeno") %></td><td><%# Eval("cardno") %></td><td><%# Eval("cardname") %></td><td><%# Eval("totalje") %></td><td><%# Eval("remark") %></td><td><%# Eval("createdate") %></td><td><%# Eval("czxm") %></td></tr>
</ItemTemplate></asp:Repeater>
<%= htmheji %>
</table>
<p>每页 <asp:TextBox ID="txtPageNum" runat="server" AutoPostBack="true" OnTextChanged="txtPageNum_TextChanged" /> 条</p>
<div id="PageContent" runat="server"></div>
</form>
</body>
</html>
