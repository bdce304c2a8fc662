<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="replyedit.cs" Inherits="SelraDex.Web.admin.questionreply.replyedit" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8">
    <title>回复问题</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:HiddenField ID="hidartid" runat="server" />
        <p>问题<br /><textarea id="txtquestion" runat="server" readonly="readonly" rows="4" cols="60"></textarea></p>
        <p>回复<br /><textarea id="txtContent" runat="server" rows="8" cols="60"></textarea></p>
        <asp:Button ID="btnSubmit" runat="server" Text="回复并发送" OnClick="btnSubmit_Click" />
    </form>
</body>
</html>
