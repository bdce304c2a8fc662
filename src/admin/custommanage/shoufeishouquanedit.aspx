<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="shoufeishouquanedit.aspx.cs" Inherits="SelraDex.Web.admin.custommanage.shoufeishouquanedit" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>收费授权</title></head>
<body>
<form id="form1" runat="server">
<h3>收费授权</h3>
<p>收费类型 <asp:DropDownList ID="ddlSsks" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlSsks_OnSelectedIndexChanged" /></p>
<p>收费员 <asp:DropDownList ID="ddlZhuanjia" runat="server" /></p>
<p>停用 <asp:CheckBox ID="cbIsLock" runat="server" /></p>
<asp:Button ID="btnSubmit" runat="server" Text="提交" OnClick="btnSubmit_Click" />
<a href="shoufeishouquan.aspx">返回</a>
</form>
</body>
</html>
