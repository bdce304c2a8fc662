<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="SelCFLIST.aspx.cs" Inherits="SelraDex.Web.IHospital.OnlinePay.MZCFLIST" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><meta name="viewport" content="width=device-width, initial-scale=1" /><title>待缴费处方</title></head>
<body>
    <form id="form1" runat="server">
        <input type="hidden" id="hidcardno" runat="server" />
        <input type="hidden" id="hidopenid" runat="server" />
        <input type="hidden" id="hidwid" runat="server" />
        <%= InfoList %>
        <ul><%= BottomMenu %></ul>
    </form>
</body>
</html>
