<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="GHQR.aspx.cs" Inherits="SelraDex.Web.sytaren.ghxx.GHQR" %>
<!DOCTYPE html>
<html lang="zh-cn">
<head>
    <meta charset="utf-8">
    <title>挂号确认</title>
    <meta name="viewport" content="width=device-width,initial-scale=1.0,maximum-scale=1.0,user-scalable=no">
</head>
<body>
    <form id="form1" runat="server">
        <asp:HiddenField ID="hidwid" runat="server" />
        <asp:HiddenField ID="hidopenid" runat="server" />
        <asp:HiddenField ID="hidcardno" runat="server" />
        <asp:HiddenField ID="hidkscode" runat="server" />
        <asp:HiddenField ID="hidksname" runat="server" />
        <p>科室：<%= ksname %></p>
        <p>就诊人：<%= hzxm %> <%= sex %> 卡号：<%= cardno %></p>
        <p>挂号费用：<%= zje %>元 应付：<%= ysje %>元</p>
        <asp:Button ID="btnReset" runat="server" Text="返回" OnClientClick="history.back();return false;" />
        <asp:Button ID="btnPost" runat="server" Text="确认挂号" OnClick="btnPost_OnClick" />
        <ul><%= BottomMenu %></ul>
    </form>
</body>
</html>
