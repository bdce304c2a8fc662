<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="shoufeishouquan.aspx.cs" Inherits="SelraDex.Web.admin.custommanage.shoufeishouquan" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" /><title>收费授权</title></head>
<body>
<form id="form1" runat="server">
<h3>收费授权</h3>
<p><a href="shoufeishouquanedit.aspx?action=Add">授权</a> <asp:LinkButton ID="btnDelete" runat="server" Text="删除" OnClick="btnDelete_Click" /></p>
<p><asp:DropDownList ID="ddlKSId" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlKSId_SelectedIndexChanged" />
收费员 <asp:TextBox ID="txtKeywords" runat="server" /> <asp:LinkButton ID="lbtnSearch" runat="server" Text="查询" OnClick="btnSearch_Click" /></p>
<table border="1">
<tr><th>选择</th><th>收费类型</th><th>收费员</th><th>状态</th><th>操作</th></tr>
<asp:Repeater ID="rptList1" runat="server"><ItemTemplate>
<tr><td><asp:CheckBox ID="chkId" runat="server" /><asp:HiddenField ID="hidId" runat="server" Value='<%# Eval("id") %>' /></td>
<td><%# Eval("SFLXNAME") %></td><td><%# Eval("USERNAME") %></td><td><%# Eval("ISDEL").ToString() == "1" ? "停用" : "启用" %></td>
<td><a href="shoufeishouquanedit.aspx?action=Edit&id=<%# Eval("id") %>">修改</a></td></tr>
</ItemTemplate></asp:Repeater>
</table>
<p>每页 <asp:TextBox ID="txtPageNum" runat="server" AutoPostBack="true" OnTextChanged="txtPageNum_TextChanged" /> 条</p>
<div id="PageContent" runat="server"></div>
</form>
</body>
</html>
