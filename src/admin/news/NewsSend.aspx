<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="NewsSend.aspx.cs" Inherits="SelraDex.Web.admin.news.NewsSend" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8">
    <title>发送图文</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:HiddenField ID="hidartid" runat="server" />
        <p>接收人<br /><textarea id="txtUser" runat="server" readonly="readonly" rows="2" cols="60"></textarea></p>
        <p>标题 <textarea id="txtTitle" runat="server" rows="1" cols="60"></textarea></p>
        <p>图片地址 <asp:TextBox ID="txtImgUrl" runat="server" /></p>
        <p>摘要<br /><textarea id="txtContent" runat="server" rows="3" cols="60"></textarea></p>
        <p>正文<br /><textarea id="txtMainContent" runat="server" rows="10" cols="60"></textarea></p>
        <asp:Button ID="btnSend" runat="server" Text="发送" OnClick="btnSend_Click" />
        <asp:Button ID="btnClear" runat="server" Text="清空" OnClick="btnClear_Click" />
    </form>
</body>
</html>
