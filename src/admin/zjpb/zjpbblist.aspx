<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="zjpbblist.aspx.cs" Inherits="SelraDex.Web.admin.zjpb.zjpbblist" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8">
    <title>专家排班</title>
</head>
<body>
    <p><a href="zjpbbedit.aspx">添加专家排班</a></p>
    <form id="form1" runat="server">
        <p><asp:DropDownList ID="ddlKSId" AutoPostBack="true" OnSelectedIndexChanged="ddlKSId_SelectedIndexChanged" runat="server" />
            <asp:TextBox ID="txtKeywords" runat="server" /> <asp:LinkButton ID="lbtnSearch" Text="查询" OnClick="btnSearch_Click" runat="server" /></p>
        <table border="1">
            <tr><th>选择</th><th>科室</th><th>专家</th><th>星期</th><th>添加时间</th><th>操作</th></tr>
            <asp:Repeater ID="rptList1" runat="server"><ItemTemplate>
            <tr><td><asp:CheckBox ID="chkId" runat="server" /><asp:HiddenField ID="hidId" Value='<%# Eval("id") %>' runat="server" /></td>
                <td><%# Eval("ksmc") %></td><td><%# Eval("zjname") %></td><td>星期<%# "一二三四五六日".Substring(Convert.ToInt32(Eval("riqi")) - 1, 1) %></td><td><%# Eval("add_time") %></td>
                <td><a href="zjpbbedit.aspx?action=Edit&id=<%# Eval("id") %>">修改</a></td></tr>
            </ItemTemplate></asp:Repeater>
        </table>
        <asp:LinkButton ID="btnDelete" Text="删除所选" OnClick="btnDelete_Click" runat="server" />
        每页 <asp:TextBox ID="txtPageNum" AutoPostBack="true" OnTextChanged="txtPageNum_TextChanged" runat="server" /> 条
        <div id="PageContent" runat="server"></div>
    </form>
</body>
</html>
