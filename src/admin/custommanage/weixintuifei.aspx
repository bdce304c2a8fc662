<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="weixintuifei.aspx.cs" Inherits="SelraDex.Web.admin.custommanage.weixintuifei" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>微信缴费退费</title></head>
<body>
<form id="form1" runat="server">
<h3>微信缴费退费</h3>
<p>交易单号 <asp:TextBox ID="txtJYDH" runat="server" /> <asp:Button ID="lbtnSearch" runat="server" Text="查询" OnClick="btnSearch_Click" /></p>
<p>姓名 <asp:TextBox ID="txtHZXM" runat="server" /></p>
<p>卡号 <asp:TextBox ID="txtZYH" runat="server" /></p>
<p>微信可退 <asp:TextBox ID="txtWXKT" runat="server" /></p>
<p>收费员 <asp:TextBox ID="txtCZRY" runat="server" /></p>
<p>退费金额（元） <asp:TextBox ID="txtTFJE" runat="server" /></p>
<p>授权密码 <asp:TextBox ID="txtSQMM" runat="server" TextMode="Password" /></p>
<asp:Button ID="btnSubmit" runat="server" Text="下一步" OnClick="btnSubmit_Click" />
<p><a href="weixintuifeilist.aspx">退费记录</a></p>
</form>
</body>
</html>
