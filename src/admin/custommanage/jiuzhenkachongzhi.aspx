<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="jiuzhenkachongzhi.aspx.cs" Inherits="SelraDex.Web.admin.custommanage.jiuzhenkachongzhi" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>就诊卡柜台充值</title></head>
<body>
<form id="form1" runat="server">
<h3>就诊卡柜台充值</h3>
<p>就诊卡号 <asp:TextBox ID="txtZYH" runat="server" AutoPostBack="true" OnTextChanged="txtZYH_OnTextChanged" /></p>
<p>姓名 <asp:TextBox ID="txtHZXM" runat="server" /></p>
<p>联系电话 <asp:TextBox ID="txtLXDH" runat="server" /></p>
<p>当前余额 <asp:TextBox ID="txtCURYUE" runat="server" /></p>
<p>充值金额（元） <asp:TextBox ID="txtCZJE" runat="server" /></p>
<asp:Button ID="btnSubmit" runat="server" Text="下一步" OnClick="btnSubmit_Click" />
</form>
</body>
</html>
