<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="bancilist.aspx.cs" Inherits="SelraDex.Web.admin.yymanage.bancilist" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8">
    <title>班次</title>
</head>
<body>
    <p><a href="banciedit.aspx">添加班次</a> <a href="leixinglist.aspx">班次类型</a></p>
    <form id="form1" runat="server">
        <table border="1">
            <tr><th>选择</th><th>班次名称</th><th>班次类型</th><th>操作</th></tr>
            <asp:Repeater ID="rptList" OnItemDataBound="rptList_ItemDataBound" runat="server"><ItemTemplate>
            <tr><td><asp:CheckBox ID="chkId" runat="server" /><asp:HiddenField ID="hidId" Value='<%# Eval("BANCIID") %>' runat="server" /></td>
                <td><asp:Literal ID="LitFirst" runat="server" /><%# Eval("BANCINAME") %></td><td><%# Eval("LeixingName") %></td>
                <td><a href="banciedit.aspx?action=Edit&BANCIID=<%# Eval("BANCIID") %>">修改</a></td></tr>
            </ItemTemplate></asp:Repeater>
        </table>
        <asp:LinkButton ID="btnDelete" Text="删除所选" OnClick="btnDelete_Click" runat="server" />
    </form>
</body>
</html>
