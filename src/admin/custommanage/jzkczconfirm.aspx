<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="jzkczconfirm.aspx.cs" Inherits="SelraDex.Web.admin.custommanage.jzkczconfirm" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>刷卡收款</title></head>
<body>
<form id="formkeyword" runat="server">
<h3>请扫描顾客的微信付款码</h3>
<p>卡号 <%= HtmCardno %>　姓名 <%= HtmCardname %>　<%= Htmlxdh %></p>
<p>金额 <%= Htmczje %> 元</p>
<asp:HiddenField ID="hidCardno" runat="server" /><asp:HiddenField ID="hidCardname" runat="server" /><asp:HiddenField ID="hidLxdh" runat="server" />
<asp:HiddenField ID="hidCzje" runat="server" /><asp:HiddenField ID="hidpaytype" runat="server" /><asp:HiddenField ID="hidsfxmlx" runat="server" />
<p>付款码 <asp:TextBox ID="auth_code" runat="server" /></p>
<asp:Button ID="submit" runat="server" Text="收款" OnClick="submit_Click" />
</form>
</body>
</html>
