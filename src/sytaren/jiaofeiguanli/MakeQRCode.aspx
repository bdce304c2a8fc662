<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MakeQRCode.aspx.cs" Inherits="SelraDex.Web.sytaren.jiaofeiguanli.MakeQRCode" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>二维码</title></head>
<body><form id="form1" runat="server"></form></body>
</html>
