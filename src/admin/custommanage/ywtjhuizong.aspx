<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ywtjhuizong.aspx.cs" Inherits="SelraDex.Web.admin.custommanage.ywtjhuizong" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>驾驶人体检交费汇总</title></head>
<body>
<form id="form1" runat="server">
<h3>驾驶人体检交费汇总</h3>
<p>从 <asp:TextBox ID="txtStart" runat="server" /> 到 <asp:TextBox ID="txtEnd" runat="server" /> <asp:LinkButton ID="btnSave" runat="server" Text="查询" OnClick="btnSearch_Click" /></p>
<table border="1">
<tr><th>日期</th><th>笔数</th><th>金额</th></tr>
<asp:Repeater ID="rptList" runat="server" OnItemCommand="rptList_ItemCommand"><ItemTemplate>
<tr><td><a href="ywtjhuizong_detail.aspx?time=<%# Eval("createdate") %>"><%# Eval("createdate") %></a></td><td><%# Eval("bishu") %></td><td><%# Eval("zje") %></td></tr>
</ItemTemplate></asp:Repeater>
</table>
<p>每页 <asp:TextBox ID="txtPageNum" runat="server" AutoPostBack="true" OnTextChanged="txtPageNum_TextChanged" /> 条</p>
<div id="PageContent" runat="server"></div>
</form>
</body>
</html>
