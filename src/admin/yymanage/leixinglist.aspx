<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="weixin_banci_leixinglist.aspx.cs" Inherits="SelraDex.Web.admin.yymanage.leixinglist" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8">
    <title>班次类型</title>
</head>
<body>
    <p><a href="leixingedit.aspx">添加班次类型</a> <a href="bancilist.aspx">班次列表</a></p>
    <form id="form1" runat="server">
        <table border="1">
            <tr><th>选择</th><th>类型名称</th><th>备注</th><th>不可用</th><th>操作</th></tr>
            <asp:Repeater ID="rptList" OnItemDataBound="rptList_ItemDataBound" runat="server"><ItemTemplate>
            <tr><td><asp:CheckBox ID="chkId" runat="server" /><asp:HiddenField ID="hidId" Value='<%# Eval("LeixingId") %>' runat="server" /></td>
                <td><asp:Literal ID="LitFirst" runat="server" /><%# Eval("LeixingName") %></td><td><%# Eval("Remark") %></td><td><%# Eval("Isdel") %></td>
                <td><a href="leixingedit.aspx?action=Edit&LeixingId=<%# Eval("LeixingId") %>">修改</a> <a href="banciedit.aspx?LeixingId=<%# Eval("LeixingId") %>">添加班次</a></td></tr>
            </ItemTemplate></asp:Repeater>
        </table>
        <asp:LinkButton ID="btnDelete" Text="删除所选" OnClick="btnDelete_Click" runat="server" />
    </form>
</body>
</html>
