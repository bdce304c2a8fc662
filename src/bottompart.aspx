<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="bottompart.aspx.cs" Inherits="SelraDex.Web.bottompart" %>
<form id="form1" runat="server">
</form>
