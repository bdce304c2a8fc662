<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="newurl.aspx.cs" Inherits="SelraDex.Web.admin.news.newurl" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8">
    <meta name="viewport" content="width=device-width,initial-scale=1.0">
    <title>图文消息</title>
</head>
<body>
    <asp:Label ID="lblreply" runat="server" />
</body>
</html>
