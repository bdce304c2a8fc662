<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="haoyuanshezhiedit.aspx.cs" Inherits="SelraDex.Web.admin.yymanage.haoyuanshezhiedit" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8">
    <title>设置号源</title>
</head>
<body>
    <p><a href="haoyuanshezhi.aspx">号源设置</a></p>
    <form id="form1" runat="server">
        <p>医生 <asp:DropDownList ID="ddlYs" runat="server" /></p>
        <p>班次 <asp:DropDownList ID="ddlBanci" runat="server" /></p>
        <p>号源数 <asp:TextBox ID="txtHys" runat="server" /></p>
        <asp:Button ID="btnSubmit" Text="提交保存" OnClick="btnSubmit_Click" runat="server" />
    </form>
</body>
</html>
