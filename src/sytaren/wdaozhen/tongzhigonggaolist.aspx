<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="tongzhigonggaolist.aspx.cs" Inherits="SelraDex.Web.sytaren.wdaozhen.tongzhigonggaolist" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8">
    <title>通知公告</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3><%= channel_name %></h3>
        <asp:DropDownList ID="ddlProperty" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlProperty_SelectedIndexChanged">
            <asp:ListItem Value="">所有属性</asp:ListItem>
            <asp:ListItem Value="isLock">锁定</asp:ListItem>
            <asp:ListItem Value="unIsLock">未锁定</asp:ListItem>
            <asp:ListItem Value="isMsg">可留言</asp:ListItem>
            <asp:ListItem Value="isTop">置顶</asp:ListItem>
            <asp:ListItem Value="isRed">推荐</asp:ListItem>
            <asp:ListItem Value="isHot">热门</asp:ListItem>
            <asp:ListItem Value="isSlide">幻灯片</asp:ListItem>
        </asp:DropDownList>
        <asp:TextBox ID="txtKeywords" runat="server" /> <asp:LinkButton ID="lbtnSearch" runat="server" OnClick="btnSearch_Click">搜索</asp:LinkButton>
        <asp:LinkButton ID="lbtnViewTxt" runat="server" OnClick="lbtnViewTxt_Click">列表</asp:LinkButton>
        <asp:LinkButton ID="lbtnViewImg" runat="server" OnClick="lbtnViewImg_Click">图片</asp:LinkButton>
        <table>
            <tr><th></th><th>标题</th><th>链接</th><th>排序</th><th>属性</th></tr>
            <asp:Repeater ID="rptList1" runat="server" OnItemCommand="rptList_ItemCommand">
                <ItemTemplate>
                    <tr><td><asp:CheckBox ID="chkId" runat="server" /><asp:HiddenField ID="hidId" runat="server" Value='<%# Eval("id") %>' /></td>
                        <td><%# HttpUtility.HtmlEncode(Eval("title")) %></td><td><%# Eval("link_url") %></td>
                        <td><asp:TextBox ID="txtSortId" runat="server" Text='<%# Eval("sort_id") %>' /></td>
                        <td><asp:LinkButton ID="lbtnIsMsg" runat="server" CommandName="lbtnIsMsg" Text='<%# "留言" + Eval("is_msg") %>' />
                            <asp:LinkButton ID="lbtnIsTop" runat="server" CommandName="lbtnIsTop" Text='<%# "置顶" + Eval("is_top") %>' />
                            <asp:LinkButton ID="lbtnIsRed" runat="server" CommandName="lbtnIsRed" Text='<%# "推荐" + Eval("is_red") %>' />
                            <asp:LinkButton ID="lbtnIsHot" runat="server" CommandName="lbtnIsHot" Text='<%# "热门" + Eval("is_hot") %>' />
                            <asp:LinkButton ID="lbtnIsSlide" runat="server" CommandName="lbtnIsSlide" Text='<%# "幻灯片" + Eval("is_slide") %>' /></td></tr>
                </ItemTemplate>
            </asp:Repeater>
        </table>
        <asp:Repeater ID="rptList2" runat="server" OnItemCommand="rptList_ItemCommand">
            <ItemTemplate>
                <div><asp:CheckBox ID="chkId" runat="server" /><asp:HiddenField ID="hidId" runat="server" Value='<%# Eval("id") %>' />
                    <img src='<%# Eval("img_url") %>' alt="" width="120" /> <%# HttpUtility.HtmlEncode(Eval("title")) %>
                    <asp:TextBox ID="txtSortId" runat="server" Text='<%# Eval("sort_id") %>' /></div>
            </ItemTemplate>
        </asp:Repeater>
        <asp:LinkButton ID="btnSave" runat="server" OnClick="btnSave_Click">保存排序</asp:LinkButton>
        <asp:LinkButton ID="btnDelete" runat="server" OnClick="btnDelete_Click" OnClientClick="return confirm('删除所选公告？');">删除</asp:LinkButton>
        每页 <asp:TextBox ID="txtPageNum" runat="server" AutoPostBack="true" OnTextChanged="txtPageNum_TextChanged" /> 条
        <div id="PageContent" runat="server"></div>
    </form>
</body>
</html>
