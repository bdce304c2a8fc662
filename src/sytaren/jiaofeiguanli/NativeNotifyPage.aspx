<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="NativeNotifyPage.aspx.cs" Inherits="SelraDex.Web.sytaren.jiaofeiguanli.NativeNotifyPage" %>
<form id="form1" runat="server"></form>
