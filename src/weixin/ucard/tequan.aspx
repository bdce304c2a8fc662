<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="tequan.aspx.cs" Inherits="SelraDex.Web.weixin.ucard.tequan" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8">
    <meta name="viewport" content="width=device-width,initial-scale=1.0">
    <title>会员特权</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:HiddenField ID="hidStatus" runat="server" />
        <asp:HiddenField ID="hidErrInfo" runat="server" />
        <asp:Image ID="imgTopPic" runat="server" Visible="false" />
        <p><%: hidErrInfo.Value %></p>
        <table>
            <tr><th>特权项目</th><th>总次数</th><th>剩余次数</th></tr>
            <asp:Literal ID="litXFStr" runat="server" />
        </table>
    </form>
</body>
</html>
