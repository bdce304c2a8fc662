<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="yuyueqiandao.aspx.cs" Inherits="SelraDex.Web.admin.yymanage.yuyueqiandao" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8">
    <title>预约签到</title>
</head>
<body>
    <form id="form1" runat="server">
        <p><asp:DropDownList ID="ddlKSId" AutoPostBack="true" OnSelectedIndexChanged="ddlKSId_SelectedIndexChanged" runat="server" />
            卡号 <asp:TextBox ID="txtKeywords" runat="server" /> <asp:LinkButton ID="lbtnSearch" Text="签到查询" OnClick="btnSearch_Click" runat="server" /></p>
        <table border="1">
            <tr><th>日期</th><th>科室</th><th>医生</th><th>班次</th><th>号源数</th><th>已约</th><th>预约记录</th></tr>
            <asp:Repeater ID="rptList1" runat="server"><ItemTemplate>
            <tr><td><%# Eval("shijian") %></td><td><%# Eval("ksmc") %></td><td><%# Eval("zjname") %></td><td><%# Eval("banciname") %></td><td><%# Eval("hys") %></td><td><%# Eval("remark") %></td>
                <td><a href="yuyueqiandaolist.aspx?id=<%# Eval("id") %>">查看</a></td></tr>
            </ItemTemplate></asp:Repeater>
        </table>
        每页 <asp:TextBox ID="txtPageNum" AutoPostBack="true" OnTextChanged="txtPageNum_TextChanged" runat="server" /> 条
        <div id="PageContent" runat="server"></div>
    </form>
</body>
</html>
