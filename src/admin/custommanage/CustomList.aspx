<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CustomList.aspx.cs" Inherits="SelraDex.Web.admin.custommanage.CustomList" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>关注者</title></head>
<body>
<form id="form1" runat="server">
<h3>关注者</h3>
<p><asp:LinkButton ID="btnUpdatePerson" runat="server" Text="同步关注者" OnClick="btnUpdatePerson_Click" /></p>
<p>科室 <asp:DropDownList ID="ddlKSId" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlKSId_SelectedIndexChanged" />
昵称 <asp:TextBox ID="txtKeywords" runat="server" /> <asp:LinkButton ID="lbtnSearch" runat="server" Text="查询" OnClick="btnSearch_Click" /></p>
<table border="1">
<tr><th>openid</th><th>昵称</th><th>姓名</th><th>电话</th><th>就诊科室</th><th>关注</th></tr>
<asp:Repeater ID="rptList1" runat="server"><ItemTemplate>
<tr><td><%# Eval("openid") %></td><td><%# Eval("nickname") %></td><td><%# Eval("realname") %></td><td><%# Eval("lxdh") %></td><td><%# Eval("ssks") %></td><td><%# Eval("isguanzhu") %></td></tr>
</ItemTemplate></asp:Repeater>
</table>
<p>每页 <asp:TextBox ID="txtPageNum" runat="server" AutoPostBack="true" OnTextChanged="txtPageNum_TextChanged" /> 条</p>
<div id="PageContent" runat="server"></div>
</form>
</body>
</html>
