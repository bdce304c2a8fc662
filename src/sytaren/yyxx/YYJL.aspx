<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="YYJL.aspx.cs" Inherits="SelraDex.Web.sytaren.yyxx.YYJL" %>
<!DOCTYPE html>
<html lang="zh-cn">
<head>
    <meta charset="utf-8">
    <title>预约规则</title>
    <meta name="viewport" content="width=device-width,initial-scale=1.0,maximum-scale=1.0,user-scalable=no">
</head>
<body>
    <form id="form1" runat="server">
        <h3>预约规则</h3>
        <p>预约成功后请按时就诊；不能就诊的，请在“我的预约”中取消，号源随即退回。</p>
        <asp:Button ID="btnReset" runat="server" Text="不同意" OnClientClick="history.back();return false;" />
        <asp:Button ID="btnPost" runat="server" Text="同意并预约" OnClientClick="location.href='YYKSSEAR.aspx'+location.search;return false;" />
    </form>
</body>
</html>
