<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="SelMZTF.aspx.cs" Inherits="SelraDex.Web.sytaren.jiaofeiguanli.SelMZTF" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><meta name="viewport" content="width=device-width, initial-scale=1" /><title>就诊卡退费</title></head>
<body>
    <form id="form1" runat="server">
        <ul><%= InfoList %></ul>
        <ul><%= BottomMenu %></ul>
    </form>
    <script src="/scripts/data-href.js"></script>
</body>
</html>
