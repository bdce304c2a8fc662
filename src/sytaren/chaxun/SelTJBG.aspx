<%@ Page language="c#" CodeBehind="SelTJBG.aspx.cs" AutoEventWireup="true" Inherits="SelraDex.Web.sytaren.chaxun.SelTJBG" %>
<%@ Register Assembly="SelraDex.Web.UI" Namespace="SelraDex.Web.UI.LabelControls" TagPrefix="skynet" %>
<!DOCTYPE html>
<html lang="zh-cn">
<head>
    <meta charset="utf-8">
    <title></title>
    <meta name="viewport" content="width=device-width,initial-scale=1.0,maximum-scale=1.0,user-scalable=no">
    <meta name="format-detection" content="telephone=no" />
    <link href="images/style.css" rel="stylesheet" />
</head>
<body>
    <form id="form1" runat="server">
        <div class="logo">
            <img src="images/tjlogo.png" />
            <span>体检服务助手</span>
        </div>
        <ul class="uc-listBox">
            <skynet:Label ID="Label1" Text="<%=InfoList%>" runat="server" />
        </ul>
        <div class="footBox" style="margin-bottom: 5px;">
            <ul>
                <skynet:Label ID="Label2" Text="<%=BottomMenu%>" runat="server" />
            </ul>
        </div>
    </form>
    <script src="/scripts/data-href.js"></script>
</body>
</html>
