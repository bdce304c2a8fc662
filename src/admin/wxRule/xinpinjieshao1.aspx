<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="xinpinjieshao1.aspx.cs" Inherits="SelraDex.Web.admin.wxRule.xinpinjieshao1" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8">
    <title>关键词图文</title>
</head>
<body>
    <form id="form1" runat="server">
        <p>关键词 <asp:Label ID="lblKeyWords" runat="server" /> <asp:HyperLink ID="hlAddTuWen" runat="server" Text="添加图文" /></p>
        <table>
            <tr><th></th><th>标题</th><th>摘要</th><th>排序</th><th>状态</th><th></th></tr>
            <asp:Repeater ID="rptList" runat="server" OnItemCommand="rptList_ItemCommand" OnItemDataBound="rptList_ItemDataBound">
                <ItemTemplate>
                    <tr><td><asp:CheckBox ID="chkId" runat="server" /><asp:HiddenField ID="hidId" runat="server" Value='<%# Eval("id") %>' /></td>
                        <td><a href='<%# Eval("detailUrl") %>'><%# HttpUtility.HtmlEncode(Eval("rContent")) %></a></td><td><%# HttpUtility.HtmlEncode(Eval("rContent2")) %></td>
                        <td><%# Eval("seq") %></td><td><%# Eval("remark") %></td><td><asp:HyperLink ID="hlEdit" runat="server" Text="编辑" /></td></tr>
                </ItemTemplate>
            </asp:Repeater>
        </table>
        <asp:LinkButton ID="btnSend" runat="server" OnClick="btnSend_Click">发送所选给全部关注者</asp:LinkButton>
        <asp:LinkButton ID="btnDelete" runat="server" OnClick="btnDelete_Click" OnClientClick="return confirm('删除所选图文？');">删除</asp:LinkButton>
    </form>
</body>
</html>
