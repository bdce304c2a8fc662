<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ksgledit.aspx.cs" Inherits="SelraDex.Web.admin.ksgl.ksgledit" ValidateRequest="false" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8">
    <title>编辑科室</title>
</head>
<body>
    <p><a href="ksgl.aspx">科室列表</a></p>
    <form id="form1" runat="server">
        <p>上级科室 <asp:DropDownList ID="ddlParentId" runat="server" /></p>
        <p>排序 <asp:TextBox ID="txtSortId" Text="99" runat="server" /></p>
        <p><asp:CheckBox ID="cbIsLock" Text="不可用" runat="server" /></p>
        <p>科室名称 <asp:TextBox ID="txtksmc" runat="server" /></p>
        <p>班次类型 <asp:DropDownList ID="ddlBancileixing" runat="server" /></p>
        <p>科室位置 <asp:TextBox ID="txtkswz" runat="server" /></p>
        <p>科室图标 <asp:TextBox ID="txtkslogo" runat="server" /> <asp:TextBox ID="txtkslogo1" runat="server" /> <asp:TextBox ID="txtkslogo2" runat="server" /></p>
        <p>科室介绍 <textarea id="txtkscontent" rows="5" cols="60" runat="server"></textarea></p>
        <asp:Button ID="btnSubmit" Text="提交保存" OnClick="btnSubmit_Click" runat="server" />
    </form>
</body>
</html>
