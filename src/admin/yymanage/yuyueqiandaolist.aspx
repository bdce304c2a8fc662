<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="yuyueqiandaolist.aspx.cs" Inherits="SelraDex.Web.admin.yymanage.yuyueqiandaolist" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8">
    <title>预约记录</title>
</head>
<body>
    <p><a href="yuyueqiandao.aspx">今日号源</a></p>
    <form id="form1" runat="server">
        <table border="1">
            <tr><th>选择</th><th>序号</th><th>日期</th><th>科室</th><th>医生</th><th>卡号</th><th>姓名</th><th>电话</th><th>状态</th><th>操作</th></tr>
            <asp:Repeater ID="rptList" OnItemDataBound="rptList_ItemDataBound" runat="server"><ItemTemplate>
            <tr><td><asp:CheckBox ID="chkId" runat="server" /><asp:HiddenField ID="hidId" Value='<%# Eval("id") %>' runat="server" /></td><td><asp:Literal ID="LitFirst" runat="server" /><%# Eval("yyxh") %></td><td><%# Eval("shijian") %></td><td><%# Eval("ksmc") %></td><td><%# Eval("zjname") %></td>
                <td><%# Eval("cardno") %></td><td><%# Eval("cardname") %></td><td><%# Eval("lxdh") %></td><td><%# Eval("yystatus") %></td>
                <td><a href="yuyueqiandaoedit.aspx?action=Edit&id=<%# Eval("id") %>">签到</a></td></tr>
            </ItemTemplate></asp:Repeater>
        </table>
        <asp:Button ID="btnDelete" Text="删除" OnClick="btnDelete_Click" runat="server" />
    </form>
</body>
</html>
