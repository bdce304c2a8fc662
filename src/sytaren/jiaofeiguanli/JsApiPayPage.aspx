<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="JsApiPayPage.aspx.cs" Inherits="SelraDex.Web.sytaren.jiaofeiguanli.JsApiPayPage" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <meta name="viewport" content="width=device-width, initial-scale=1" />
    <title>就诊卡充值</title>
    <script type="text/javascript">
        function jsApiCall() {
            WeixinJSBridge.invoke('getBrandWCPayRequest', <%= wxJsApiParam ?? "{}" %>, function (res) {
                alert(res.err_msg == "get_brand_wcpay_request:ok" ? "支付成功" : res.err_msg);
            });
        }
        function callpay() {
            if (typeof WeixinJSBridge == "undefined") {
                document.addEventListener("WeixinJSBridgeReady", jsApiCall, false);
            } else {
                jsApiCall();
            }
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <input type="hidden" id="strHtml" runat="server" />
        <asp:Button ID="submit" runat="server" Text="立即支付" OnClientClick="callpay();return false;" />
    </form>
</body>
</html>
