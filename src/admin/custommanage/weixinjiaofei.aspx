<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="weixinjiaofei.aspx.cs" Inherits="SelraDex.Web.admin.custommanage.weixinjiaofei" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>微信缴费</title></head>
<body>
<form id="form1" runat="server">
<h3>微信缴费</h3>
<p>收费类别 <asp:DropDownList ID="ddlSsks" runat="server" /></p>
<p>卡号/住院号 <asp:TextBox ID="txtZYH" runat="server" /></p>
<p>姓名 <asp:TextBox ID="txtHZXM" runat="server" /></p>
<p>金额（元） <asp:TextBox ID="txtCZJE" runat="server" /></p>
<asp:Button ID="btnSubmit" runat="server" Text="下一步" OnClick="btnSubmit_Click" />
</form>
</body>
</html>
