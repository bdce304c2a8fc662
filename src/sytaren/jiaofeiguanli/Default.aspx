<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Default.aspx.cs" Inherits="SelraDex.Web.sytaren.jiaofeiguanli.Default" %>
<%@ Import Namespace="SelraDex.Web.sytaren.jiaofeiguanli.business" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>微信扫码支付</title></head>
<body>
    <p>请用微信扫描二维码支付</p>
    <img alt="扫码支付" src="MakeQRCode.aspx?data=<%= HttpUtility.UrlEncode(new NativePay().GetPrePayUrl("1")) %>" />
</body>
</html>
