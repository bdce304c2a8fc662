<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="zhuangjiapbbdetail.aspx.cs" Inherits="SelraDex.Web.admin.yymanage.zhuangjiapbbdetail" %>
<%@ Import Namespace="System.Linq" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8">
    <title>医生号源</title>
</head>
<body>
    <%= strHeadHtml %>
    <asp:Repeater ID="rptList1" runat="server"><ItemTemplate>
        <tr><td></td><td><%# Eval("ysmc") %></td><td><%# string.Join("</td><td>", ((System.Data.DataRowView)Container.DataItem).Row.ItemArray.Skip(4)) %></td><td></td></tr>
    </ItemTemplate></asp:Repeater>
    <%= strHeadHtml == "" ? "" : "</table>" %>
</body>
</html>
