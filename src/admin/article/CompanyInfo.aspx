<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CompanyInfo.aspx.cs" Inherits="SelraDex.Web.admin.article.CompanyInfo" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8">
    <title>医院介绍</title>
</head>
<body>
    <form id="form1" runat="server">
        <p>标题 <asp:TextBox ID="txtTitle" runat="server" /></p>
        <p>图片地址 <asp:TextBox ID="txtImgUrl" runat="server" /></p>
        <p>内容<br /><textarea id="txtContent" runat="server" rows="12" cols="60"></textarea></p>
        <asp:Button ID="btnSubmit" runat="server" Text="保存" OnClick="btnSubmit_Click" />
    </form>
</body>
</html>
