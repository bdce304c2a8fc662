<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="newshistorykf.aspx.cs" Inherits="SelraDex.Web.admin.news.newshistorykf" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8">
    <title>已发送的图文</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:TextBox ID="txtKeywords" runat="server" /> <asp:LinkButton ID="lbtnSearch" runat="server" OnClick="lbtnSearch_Click">搜索</asp:LinkButton>
        <table>
            <tr><th>标题</th><th>摘要</th><th>发送时间</th></tr>
            <asp:Repeater ID="rptList" runat="server">
                <ItemTemplate>
                    <tr><td><a href='<%# Eval("detailUrl") %>'><%# HttpUtility.HtmlEncode(Eval("rContent")) %></a></td><td><%# HttpUtility.HtmlEncode(Eval("rContent2")) %></td><td><%# Eval("createDate") %></td></tr>
                </ItemTemplate>
            </asp:Repeater>
        </table>
        每页 <asp:TextBox ID="txtPageNum" runat="server" AutoPostBack="true" OnTextChanged="txtPageNum_TextChanged" /> 条
        <div id="PageContent" runat="server"></div>
    </form>
</body>
</html>
