<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ZFSUCCESS.aspx.cs" Inherits="SelraDex.Web.admin.custommanage.ZFSUCCESS" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>支付成功</title></head>
<body>
<form id="formkeyword" runat="server">
<h3><%= HtmZflx %></h3>
<p>支付成功</p>
<p>卡号：<%= HtmCardno %></p>
<p>姓名：<%= HtmCardname %></p>
<p><%= Htmlxdh %></p>
<p>金额：<%= Htmczje %> 元</p>
<%= HtmBtn %>
</form>
</body>
</html>
