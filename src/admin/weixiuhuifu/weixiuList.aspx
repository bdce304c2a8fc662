<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="weixiuList.aspx.cs" Inherits="SelraDex.Web.admin.weixiuhuifu.weixiuList" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8">
    <title>维修记录</title>
</head>
<body>
    <form id="form1" runat="server">
        <table>
            <tr><th>openid</th><th>报修内容</th><th>回复</th><th>时间</th><th>状态</th></tr>
            <asp:Repeater ID="rptList" runat="server" OnItemCommand="rptList_ItemCommand" OnItemDataBound="rptList_ItemDataBound">
                <ItemTemplate>
                    <tr><td><%# Eval("wx_openid") %><asp:HiddenField ID="hidId" runat="server" Value='<%# Eval("id") %>' /></td>
                        <td><%# HttpUtility.HtmlEncode(Eval("requestContent")) %></td><td><%# HttpUtility.HtmlEncode(Eval("reponseContent")) %></td>
                        <td><%# Eval("createdate") %></td><td><%# Eval("isreply") %></td></tr>
                </ItemTemplate>
            </asp:Repeater>
        </table>
        显示 <asp:TextBox ID="txtPageNum" runat="server" AutoPostBack="true" OnTextChanged="txtPageNum_TextChanged" /> 条
        <div id="PageContent" runat="server"></div>
    </form>
</body>
</html>
