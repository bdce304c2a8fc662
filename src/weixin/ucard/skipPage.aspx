<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="skipPage.aspx.cs" Inherits="SelraDex.Web.weixin.ucard.skipPage" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8">
    <meta name="viewport" content="width=device-width,initial-scale=1.0">
    <title>会员问答</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="Label1" runat="server" />
    </form>
</body>
</html>
