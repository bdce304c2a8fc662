<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="yuyuepaiban.aspx.cs" Inherits="SelraDex.Web.admin.yymanage.yuyuepaiban" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8">
    <title>预约号源</title>
</head>
<body>
    <form id="form1" runat="server">
        <p><asp:DropDownList ID="ddlKSId" AutoPostBack="true" OnSelectedIndexChanged="ddlKSId_SelectedIndexChanged" runat="server" />
            医生 <asp:TextBox ID="txtKeywords" runat="server" /> <asp:LinkButton ID="lbtnSearch" Text="查询" OnClick="btnSearch_Click" runat="server" /></p>
        <table border="1">
            <tr><th>选择</th><th>日期</th><th>科室</th><th>医生</th><th>班次</th><th>号源数</th><th>已约</th></tr>
            <asp:Repeater ID="rptList1" runat="server"><ItemTemplate>
            <tr><td><asp:CheckBox ID="chkId" runat="server" /><asp:HiddenField ID="hidId" Value='<%# Eval("id") %>' runat="server" /></td>
                <td><%# Eval("shijian") %></td><td><%# Eval("ksmc") %></td><td><%# Eval("zjname") %></td><td><%# Eval("banciname") %></td><td><%# Eval("hys") %></td><td><%# Eval("remark") %></td></tr>
            </ItemTemplate></asp:Repeater>
        </table>
        <asp:LinkButton ID="btnDelete" Text="删除所选" OnClick="btnDelete_Click" runat="server" />
        每页 <asp:TextBox ID="txtPageNum" AutoPostBack="true" OnTextChanged="txtPageNum_TextChanged" runat="server" /> 条
        <div id="PageContent" runat="server"></div>
    </form>
</body>
</html>
