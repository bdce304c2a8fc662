<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="leixingedit.aspx.cs" Inherits="SelraDex.Web.admin.yymanage.leixingedit" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8">
    <title>编辑班次类型</title>
</head>
<body>
    <p><a href="leixinglist.aspx">班次类型列表</a></p>
    <form id="form1" runat="server">
        <p>类型名称 <asp:TextBox ID="txtksmc" runat="server" /></p>
        <p>备注 <asp:TextBox ID="txtkswz" runat="server" /></p>
        <p><asp:CheckBox ID="cbIsLock" Text="不可用" runat="server" /></p>
        <asp:Button ID="btnSubmit" Text="提交保存" OnClick="btnSubmit_Click" runat="server" />
    </form>
</body>
</html>
