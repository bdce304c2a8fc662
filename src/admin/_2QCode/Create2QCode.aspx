<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Create2QCode.aspx.cs" Inherits="SelraDex.Web.admin._2QCode.Create2QCode" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8">
    <title>关注二维码</title>
</head>
<body>
    <form id="form1" runat="server">
        <iframe id="iframe1" runat="server" width="460" height="460" frameborder="0"></iframe>
    </form>
</body>
</html>
