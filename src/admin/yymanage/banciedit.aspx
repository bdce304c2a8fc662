<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="banciedit.aspx.cs" Inherits="SelraDex.Web.admin.yymanage.banciedit" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8">
    <title>编辑班次</title>
</head>
<body>
    <p><a href="bancilist.aspx">班次列表</a></p>
    <form id="form1" runat="server">
        <p>班次名称 <asp:TextBox ID="txtBanciName" runat="server" /></p>
        <p>班次类型 <asp:DropDownList ID="ddlLeixing" runat="server" /></p>
        <asp:Button ID="btnSubmit" Text="提交保存" OnClick="btnSubmit_Click" runat="server" />
    </form>
</body>
</html>
