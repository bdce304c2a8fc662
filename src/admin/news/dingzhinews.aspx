<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="dingzhinews.aspx.cs" Inherits="SelraDex.Web.admin.news.dingzhinews" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8">
    <title>发送图文</title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="hidden" id="hidNewsid" runat="server" />
        <table>
            <tr><th></th><th>会员</th><th>openid</th></tr>
            <asp:Repeater ID="rptList" runat="server" OnItemCommand="rptList_ItemCommand" OnItemDataBound="rptList_ItemDataBound">
                <ItemTemplate>
                    <tr><td><asp:CheckBox ID="chkId" runat="server" /><asp:HiddenField ID="hidOpenId" runat="server" Value='<%# Eval("openid") %>' /></td>
                        <td><%# HttpUtility.HtmlEncode(Eval("realName")) %></td><td><%# Eval("openid") %></td></tr>
                </ItemTemplate>
            </asp:Repeater>
        </table>
        <asp:LinkButton ID="btnSend" runat="server" OnClick="btnSend_Click">发送给所选会员</asp:LinkButton>
    </form>
</body>
</html>
