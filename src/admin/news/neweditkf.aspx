<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="neweditkf.aspx.cs" Inherits="SelraDex.Web.admin.news.neweditkf" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8">
    <title>编辑图文</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:HiddenField ID="hidartid" runat="server" />
        <p>标题 <input type="text" id="txtTitle" runat="server" /></p>
        <p>图片地址 <asp:TextBox ID="txtImgUrl" runat="server" /></p>
        <p>摘要<br /><textarea id="txtContent" runat="server" rows="3" cols="60"></textarea></p>
        <p>正文<br /><textarea id="txtMainContent" runat="server" rows="10" cols="60"></textarea></p>
        <p>排序 <asp:TextBox ID="txtSortId" runat="server" Text="99" /></p>
        <asp:Button ID="btnSubmit" runat="server" Text="保存" OnClick="btnSubmit_Click" />
    </form>
</body>
</html>
