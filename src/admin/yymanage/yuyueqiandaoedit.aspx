<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="yuyueqiandaoedit.aspx.cs" Inherits="SelraDex.Web.admin.yymanage.yuyueqiandaoedit" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8">
    <title>预约签到</title>
</head>
<body>
    <p><a href="yuyueqiandao.aspx">今日号源</a></p>
    <form id="form1" runat="server">
        <asp:HiddenField ID="hidid" runat="server" />
        <p>日期 <asp:TextBox ID="txtriqi" ReadOnly="true" runat="server" /></p>
        <p>科室 <asp:TextBox ID="txtksid" ReadOnly="true" runat="server" /></p>
        <p>医生 <asp:TextBox ID="txtysid" ReadOnly="true" runat="server" /></p>
        <p>预约时间 <asp:TextBox ID="txtshijian" ReadOnly="true" runat="server" /></p>
        <p>卡号 <asp:TextBox ID="txtcardno" ReadOnly="true" runat="server" /></p>
        <p>姓名 <asp:TextBox ID="txthzxm" ReadOnly="true" runat="server" /></p>
        <p>电话 <asp:TextBox ID="txtlxdh" ReadOnly="true" runat="server" /></p>
        <p>状态 <asp:DropDownList ID="ddlYyzt" runat="server">
            <asp:ListItem Value="0">预约</asp:ListItem><asp:ListItem Value="1">确认</asp:ListItem>
            <asp:ListItem Value="2">付费</asp:ListItem><asp:ListItem Value="3">取消</asp:ListItem></asp:DropDownList></p>
        <asp:Button ID="btnSubmit" Text="提交保存" OnClick="btnSubmit_Click" runat="server" />
    </form>
</body>
</html>
