<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="questionreply.aspx.cs" Inherits="SelraDex.Web.admin.questionreply.questionreply" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8">
    <title>问题回复</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:DropDownList ID="ddlSSKeshi" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlSSKeshi_SelectedIndexChanged" />
        <asp:DropDownList ID="ddlCategoryId" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlCategoryId_SelectedIndexChanged" />
        <asp:LinkButton ID="btnDelete" runat="server" OnClick="btnDelete_Click" OnClientClick="return confirm('删除所选问题？');">删除</asp:LinkButton>
        <table>
            <tr><th></th><th>科室</th><th>提问人</th><th>问题</th><th>提问时间</th><th>状态</th><th></th></tr>
            <asp:Repeater ID="rptList" runat="server" OnItemCommand="rptList_ItemCommand" OnItemDataBound="rptList_ItemDataBound1">
                <ItemTemplate>
                    <tr>
                        <td><asp:CheckBox ID="chkId" runat="server" /><asp:HiddenField ID="hidId" runat="server" Value='<%# Eval("id") %>' /></td>
                        <td><%# Eval("ksmc") %></td>
                        <td><%# Eval("nickname") %></td>
                        <td><%# HttpUtility.HtmlEncode(Eval("question")) %></td>
                        <td><%# Eval("createdate") %></td>
                        <td><%# Eval("isreply") %></td>
                        <td><asp:HyperLink ID="hlEdit" runat="server" Text="回复" /></td>
                    </tr>
                </ItemTemplate>
            </asp:Repeater>
        </table>
        每页 <asp:TextBox ID="txtPageNum" runat="server" AutoPostBack="true" OnTextChanged="txtPageNum_TextChanged" /> 条
        <div id="PageContent" runat="server"></div>
    </form>
</body>
</html>
