<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MZCFEWMZS.aspx.cs" Inherits="SelraDex.Web.IHospital.OnlinePay.MZCFDEAL" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title></title></head>
<body><form id="form1" runat="server"></form></body>
</html>
