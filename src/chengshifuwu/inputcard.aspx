<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="inputcard.aspx.cs" Inherits="SelraDex.Web.chengshifuwu.inputcard" %>
<!DOCTYPE html>
<html lang="zh-cn">
<head>
    <meta charset="utf-8">
    <title>查询预约</title>
    <meta name="viewport" content="width=device-width,initial-scale=1.0,maximum-scale=1.0,user-scalable=no">
</head>
<body>
    <form id="form1" runat="server">
        <input type="hidden" id="hidpbmxid" runat="server" />
        <input type="hidden" id="hidyscode" runat="server" />
        <input type="hidden" id="hidghhx" runat="server" />
        <input type="hidden" id="hidksdm" runat="server" />
        <input type="hidden" id="hidtype" runat="server" />
        <input type="hidden" id="hidwid" runat="server" />
        <input type="hidden" id="hidopenid" runat="server" />
        <p>就诊卡号：<input type="text" name="txtCardno" /></p>
        <p>联系电话：<input type="text" name="txtLXDH" /></p>
        <asp:Button ID="Button1" runat="server" Text="查询预约" OnClick="btnPost_OnClick" />
    </form>
    <script src="/scripts/data-href.js"></script>
</body>
</html>
