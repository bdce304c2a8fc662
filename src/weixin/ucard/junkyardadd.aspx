<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="junkyardadd.aspx.cs" Inherits="SelraDex.Web.weixin.ucard.jifenduihuan1" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8">
    <meta name="viewport" content="width=device-width,initial-scale=1.0">
    <title>积分兑换</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:HiddenField ID="hidStatus" runat="server" />
        <asp:HiddenField ID="hidErrInfo" runat="server" />
        <asp:Image ID="imgTopPic" runat="server" Visible="false" />
        <p><%: hidErrInfo.Value %></p>
        <table>
            <tr><th>兑换项目</th><th>所需积分</th><th>状态</th></tr>
            <asp:Literal ID="litXFStr" runat="server" />
        </table>
    </form>
</body>
</html>
