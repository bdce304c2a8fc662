<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="jiuzhenkatuifeidd.aspx.cs" Inherits="SelraDex.Web.admin.custommanage.jiuzhenkatuifeidd" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>确认就诊卡退费</title></head>
<body>
<form id="form1" runat="server">
<h3>确认就诊卡退费</h3>
<asp:HiddenField ID="hidTFDH" runat="server" />
<p>就诊卡号 <asp:Label ID="txtZYH" runat="server" /></p>
<p>姓名 <asp:Label ID="txtHZXM" runat="server" /></p>
<p>联系电话 <asp:Label ID="txtLXDH" runat="server" /></p>
<p>当前余额 <asp:Label ID="txtCURYUE" runat="server" /></p>
<p>微信可退 <asp:Label ID="txtWXKT" runat="server" /></p>
<p>退费金额（元） <asp:Label ID="txtTFJE" runat="server" /></p>
<div id="div_gongju" runat="server"><asp:Button ID="btnSubmit" runat="server" Text="确认退费" OnClick="btnSubmit_Click" /></div>
</form>
</body>
</html>
