<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="consumeList.aspx.cs" Inherits="SelraDex.Web.weixin.ucard.consumeList" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8">
    <meta name="viewport" content="width=device-width,initial-scale=1.0">
    <title>消费记录</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:HiddenField ID="hidStatus" runat="server" />
        <asp:HiddenField ID="hidErrInfo" runat="server" />
        <asp:Image ID="imgTopPic" runat="server" Visible="false" />
        <p><%: hidErrInfo.Value %></p>
        <input type="hidden" id="HidAppId" runat="server" />
        <input type="hidden" id="HidWebSite" runat="server" />
        <input type="hidden" id="HidWid" runat="server" />
        <p><a href="consumeList.aspx?wid=<%= wid %>&amp;openid=<%: Server.UrlEncode(openid) %>&amp;m=0">最近消费</a>
            <a href="consumeList.aspx?wid=<%= wid %>&amp;openid=<%: Server.UrlEncode(openid) %>&amp;m=<%= DateTime.Now.Month %>">本月消费</a></p>
        <table>
            <tr><th>日期</th><th>类型</th><th>金额</th></tr>
            <asp:Literal ID="litXFStr" runat="server" />
        </table>
    </form>
</body>
</html>
