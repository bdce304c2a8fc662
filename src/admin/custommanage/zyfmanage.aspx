<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="zyfmanage.aspx.cs" Inherits="SelraDex.Web.admin.custommanage.zyfmanage" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>住院预交金退费</title></head>
<body>
<form id="form1" runat="server">
<h3>住院预交金退费</h3>
<asp:HiddenField ID="txtRYRQ" runat="server" />
<p>住院号 <asp:TextBox ID="txtZYH" runat="server" /> <asp:Button ID="lbtnSearch" runat="server" Text="查询" OnClick="btnSearch_Click" /></p>
<p>姓名 <asp:TextBox ID="txtHZXM" runat="server" /></p>
<p>所在病区 <asp:TextBox ID="txtSZBQ" runat="server" /></p>
<p>预交金累计 <asp:TextBox ID="txtYJJLJ" runat="server" /></p>
<p>费用总额 <asp:TextBox ID="txtFYZJE" runat="server" /></p>
<p>预交金余额 <asp:TextBox ID="txtYJJYE" runat="server" /></p>
<p>微信充值累计 <asp:TextBox ID="txtWXGZLJ" runat="server" /></p>
<p>退费金额（元） <asp:TextBox ID="txtTFJE" runat="server" /></p>
<p>授权密码 <asp:TextBox ID="txtSQMM" runat="server" TextMode="Password" /></p>
<asp:Button ID="btnSubmit" runat="server" Text="下一步" OnClick="btnSubmit_Click" />
<p><a href="zyfmanagelist.aspx">退费记录</a></p>
</form>
</body>
</html>
