<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="zyfmanagedd.aspx.cs" Inherits="SelraDex.Web.admin.custommanage.zyfmanagedd" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>确认住院预交金退费</title></head>
<body>
<form id="form1" runat="server">
<h3>确认住院预交金退费</h3>
<asp:HiddenField ID="txtRYRQ" runat="server" /><asp:HiddenField ID="hidTFDH" runat="server" />
<p>住院号 <asp:Label ID="txtZYH" runat="server" /></p>
<p>姓名 <asp:Label ID="txtHZXM" runat="server" /></p>
<p>所在病区 <asp:Label ID="txtSZBQ" runat="server" /></p>
<p>预交金累计 <asp:Label ID="txtYJJLJ" runat="server" /></p>
<p>费用总额 <asp:Label ID="txtFYZJE" runat="server" /></p>
<p>预交金余额 <asp:Label ID="txtYJJYE" runat="server" /></p>
<p>微信充值累计 <asp:Label ID="txtWXGZLJ" runat="server" /></p>
<p>退费金额（元） <asp:Label ID="txtTFJE" runat="server" /></p>
<div id="div_gongju" runat="server"><asp:Button ID="btnSubmit" runat="server" Text="确认退费" OnClick="btnSubmit_Click" /></div>
</form>
</body>
</html>
