<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="shoufeileixingedit.aspx.cs" Inherits="SelraDex.Web.admin.custommanage.shoufeileixingedit" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>编辑收费类型</title></head>
<body>
<form id="form1" runat="server">
<h3>编辑收费类型</h3>
<p>上级 <asp:DropDownList ID="ddlParentId" runat="server" /></p>
<p>排序 <asp:TextBox ID="txtSortId" runat="server" /></p>
<p>停用 <asp:CheckBox ID="cbIsLock" runat="server" /></p>
<p>名称 <asp:TextBox ID="txtksmc" runat="server" /></p>
<p>备注 <asp:TextBox ID="txtkswz" runat="server" /></p>
<asp:Button ID="btnSubmit" runat="server" Text="提交" OnClick="btnSubmit_Click" />
<a href="shoufeileixinglist.aspx">返回</a>
</form>
</body>
</html>
