<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="SelJZK.aspx.cs" Inherits="SelraDex.Web.sytaren.jiaofeiguanli.SelJZK" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><meta name="viewport" content="width=device-width, initial-scale=1" /><title><%= InfoTilte %></title></head>
<body>
    <form id="form1" runat="server">
        <h3><%= InfoTilte %></h3>
        <ul><%= InfoList %></ul>
        <ul><%= BottomMenu %></ul>
    </form>
    <script src="/scripts/data-href.js"></script>
</body>
</html>
