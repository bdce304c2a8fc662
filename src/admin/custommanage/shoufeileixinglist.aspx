<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="shoufeileixinglist.aspx.cs" Inherits="SelraDex.Web.admin.custommanage.shoufeileixinglist" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>收费类型</title></head>
<body>
<form id="form1" runat="server">
<h3>收费类型</h3>
<p><a href="shoufeileixingedit.aspx?action=Add">添加</a>
<asp:LinkButton ID="btnSave" runat="server" Text="保存排序" OnClick="btnSave_Click" />
<asp:LinkButton ID="btnDelete" runat="server" Text="删除" OnClick="btnDelete_Click" /></p>
<table border="1">
<tr><th>选择</th><th>名称</th><th>备注</th><th>状态</th><th>排序</th><th>操作</th></tr>
<asp:Repeater ID="rptList" runat="server" OnItemDataBound="rptList_ItemDataBound"><ItemTemplate>
<tr><td><asp:CheckBox ID="chkId" runat="server" /><asp:HiddenField ID="hidId" runat="server" Value='<%# Eval("SFLXID") %>' /><asp:HiddenField ID="hidLayer" runat="server" Value='<%# Eval("CLASS_LAYER") %>' /></td>
<td><asp:Literal ID="LitFirst" runat="server" /><%# Eval("SFLXNAME") %></td><td><%# Eval("REMARK") %></td><td><%# Eval("ISDEL").ToString() == "1" ? "停用" : "启用" %></td>
<td><asp:TextBox ID="txtSortId" runat="server" Text='<%# Eval("SORT_ID") %>' /></td>
<td><a href="shoufeileixingedit.aspx?action=Edit&SFLXID=<%# Eval("SFLXID") %>">修改</a></td></tr>
</ItemTemplate></asp:Repeater>
</table>
</form>
</body>
</html>
