<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ywtjmanagetuifei.aspx.cs" Inherits="SelraDex.Web.admin.custommanage.ywtjmanagetuifei" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>驾驶人体检费退费</title></head>
<body>
<form id="form1" runat="server">
<h3>驾驶人体检费退费</h3>
<asp:HiddenField ID="txtRYRQ" runat="server" /><asp:HiddenField ID="txtOpenid" runat="server" />
<p>订单编号 <asp:TextBox ID="txtDDBH" runat="server" /> <asp:Button ID="lbtnSearch" runat="server" Text="查询" OnClick="btnSearch_Click" /></p>
<p>交易对象 <asp:TextBox ID="txtJYDX" runat="server" /></p>
<p>交易金额 <asp:TextBox ID="txtJYJE" runat="server" /></p>
<p>交易时间 <asp:TextBox ID="txtJYSJ" runat="server" /></p>
<p>可退费金额 <asp:TextBox ID="txtKTFJE" runat="server" /></p>
<p>退费金额（元） <asp:TextBox ID="txtTFJE" runat="server" /></p>
<p>授权密码 <asp:TextBox ID="txtSQMM" runat="server" TextMode="Password" /></p>
<asp:Button ID="btnSubmit" runat="server" Text="下一步" OnClick="btnSubmit_Click" />
<p><a href="ywtjmanagelist.aspx">今日交费</a></p>
</form>
</body>
</html>
