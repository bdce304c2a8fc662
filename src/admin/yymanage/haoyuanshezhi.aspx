<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="haoyuanshezhi.aspx.cs" Inherits="SelraDex.Web.admin.yymanage.haoyuanshezhi" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8">
    <title>号源设置</title>
</head>
<body>
    <form id="form1" runat="server">
        <p><asp:LinkButton ID="btnSave" Text="生成下周预约号源" OnClick="btnSave_Click" runat="server" />
            <asp:LinkButton ID="btnAll" Text="生成近期预约号源" OnClick="btnAll_Click" runat="server" /></p>
        <table border="1">
            <tr><th>科室</th><th>星期</th><th>医生号源</th></tr>
            <asp:Repeater ID="rptList1" runat="server"><ItemTemplate>
            <tr><td><%# Eval("ksmc") %></td><td>星期<%# "一二三四五六日".Substring(Convert.ToInt32(Eval("riqi")) - 1, 1) %></td>
                <td><a href="javascript:GetClickValue('<%# Eval("riqi") %>','<%# Eval("keshiid") %>','','')">查看</a>
                    <a href="haoyuanshezhiedit.aspx?ksid=<%# Eval("keshiid") %>&riqi=<%# Eval("riqi") %>">添加</a></td></tr>
            </ItemTemplate></asp:Repeater>
        </table>
    </form>
    <div id="detail"></div>
    <script>
        // 医生号源表（data.ashx）载入 detail；type 为 Delete 时先删该医生当日号源
        function GetClickValue(key, ksid, ysid, type) {
            fetch('data.ashx?key=' + encodeURIComponent(key) + '&ksid=' + encodeURIComponent(ksid) + '&ysid=' + encodeURIComponent(ysid) + '&type=' + type)
                .then(function (r) { return r.text(); }).then(function (html) { document.getElementById('detail').innerHTML = html + '</table>'; });
        }
    </script>
</body>
</html>
