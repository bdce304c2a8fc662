<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="weixintuifeidd.aspx.cs" Inherits="SelraDex.Web.admin.custommanage.weixintuifeidd" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>确认缴费退费</title></head>
<body>
<form id="form1" runat="server">
<h3>确认缴费退费</h3>
<asp:HiddenField ID="hidTFDH" runat="server" />
<p>交易单号 <asp:Label ID="txtJYDH" runat="server" /></p>
<p>姓名 <asp:Label ID="txtHZXM" runat="server" /></p>
<p>卡号 <asp:Label ID="txtLXDH" runat="server" /></p>
<p>微信可退 <asp:Label ID="txtWXKT" runat="server" /></p>
<p>退费金额（元） <asp:Label ID="txtTFJE" runat="server" /></p>
<div id="div_gongju" runat="server"><asp:Button ID="btnSubmit" runat="server" Text="确认退费" OnClick="btnSubmit_Click" /></div>
</form>
</body>
</html>
