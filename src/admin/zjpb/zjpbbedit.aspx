<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="zjpbbedit.aspx.cs" Inherits="SelraDex.Web.admin.zjpb.zjpbbedit" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8">
    <title>编辑专家排班</title>
</head>
<body>
    <p><a href="zjpbblist.aspx">专家排班列表</a></p>
    <form id="form1" runat="server">
        <p>科室 <asp:DropDownList ID="ddlSsks" AutoPostBack="true" OnSelectedIndexChanged="ddlSsks_OnSelectedIndexChanged" runat="server" /></p>
        <p>专家 <asp:DropDownList ID="ddlZhuanjia" runat="server" /></p>
        <p>星期 <asp:DropDownList ID="ddlRiqi" runat="server">
            <asp:ListItem Value="1">星期一</asp:ListItem><asp:ListItem Value="2">星期二</asp:ListItem><asp:ListItem Value="3">星期三</asp:ListItem>
            <asp:ListItem Value="4">星期四</asp:ListItem><asp:ListItem Value="5">星期五</asp:ListItem><asp:ListItem Value="6">星期六</asp:ListItem>
            <asp:ListItem Value="7">星期日</asp:ListItem></asp:DropDownList></p>
        <asp:Button ID="btnSubmit" Text="提交保存" OnClick="btnSubmit_Click" runat="server" />
    </form>
</body>
</html>
