<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ywtjtuifeidd.aspx.cs" Inherits="SelraDex.Web.admin.custommanage.ywtjtuifeidd" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>确认体检费退费</title></head>
<body>
<form id="form1" runat="server">
<h3>确认体检费退费</h3>
<asp:HiddenField ID="hidTFDH" runat="server" /><asp:HiddenField ID="txtOpenid" runat="server" />
<p>订单编号 <asp:Label ID="txtDDBH" runat="server" /></p>
<p>交易对象 <asp:Label ID="txtJYDX" runat="server" /></p>
<p>交易金额 <asp:Label ID="txtJYJE" runat="server" /></p>
<p>交易时间 <asp:Label ID="txtJYSJ" runat="server" /></p>
<p>可退费金额 <asp:Label ID="txtKTFJE" runat="server" /></p>
<p>退费金额（元） <asp:Label ID="txtTFJE" runat="server" /></p>
<div id="div_gongju" runat="server"><asp:Button ID="btnSubmit" runat="server" Text="确认退费" OnClick="btnSubmit_Click" /></div>
</form>
</body>
</html>
