<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ksgl.aspx.cs" Inherits="SelraDex.Web.admin.ksgl.ksgl" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8">
    <title>科室管理</title>
</head>
<body>
    <p><a href="ksgledit.aspx">添加科室</a></p>
    <table border="1">
        <tr><th>科室名称</th><th>班次类型</th><th>排序</th><th>不可用</th><th>操作</th></tr>
        <asp:Repeater ID="rptList" runat="server"><ItemTemplate>
        <tr><td><%# new string('　', (Convert.ToInt32(Eval("class_layer")) - 1) * 2) + Eval("ksmc") %></td><td><%# Eval("bclx") %></td><td><%# Eval("sort_id") %></td><td><%# Eval("isdel") %></td>
            <td><a href="ksgledit.aspx?action=Edit&id=<%# Eval("id") %>">修改</a> <a href="ksgledit.aspx?id=<%# Eval("id") %>">添加下级</a></td></tr>
        </ItemTemplate></asp:Repeater>
    </table>
</body>
</html>
