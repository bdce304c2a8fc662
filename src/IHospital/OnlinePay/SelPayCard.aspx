<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="SelPayCard.aspx.cs" Inherits="SelraDex.Web.IHospital.OnlinePay.SelPayCard" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><meta name="viewport" content="width=device-width, initial-scale=1" /><title>医保缴费</title></head>
<body>
    <form id="form1" runat="server">
        <h3>选择就诊卡</h3>
        <ul><%= InfoList %></ul>
        <ul><%= BottomMenu %></ul>
    </form>
    <script src="/scripts/data-href.js"></script>
</body>
</html>
