<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="jiuzhenkatuifei.aspx.cs" Inherits="SelraDex.Web.admin.custommanage.jiuzhenkatuifei" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>就诊卡退费</title></head>
<body>
<form id="form1" runat="server">
<h3>就诊卡退费</h3>
<p>就诊卡号 <asp:TextBox ID="txtZYH" runat="server" AutoPostBack="true" OnTextChanged="txtZYH_OnTextChanged" /></p>
<p>姓名 <asp:TextBox ID="txtHZXM" runat="server" /></p>
<p>联系电话 <asp:TextBox ID="txtLXDH" runat="server" /></p>
<p>当前余额 <asp:TextBox ID="txtCURYUE" runat="server" /></p>
<p>微信可退 <asp:TextBox ID="txtWXKT" runat="server" /></p>
<p>退费金额（元） <asp:TextBox ID="txtTFJE" runat="server" /></p>
<p>授权密码 <asp:TextBox ID="txtSQMM" runat="server" TextMode="Password" /></p>
<asp:Button ID="btnSubmit" runat="server" Text="下一步" OnClick="btnSubmit_Click" />
<p><a href="jiuzhenkatuifeilist.aspx">退费记录</a></p>
</form>
</body>
</html>
