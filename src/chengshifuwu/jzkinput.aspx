<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="jzkinput.aspx.cs" Inherits="SelraDex.Web.chengshifuwu.jzkinput" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><meta name="viewport" content="width=device-width, initial-scale=1" /><title>就诊卡充值</title></head>
<body>
    <form id="form1" runat="server">
        <input type="hidden" id="hidwid" runat="server" />
        <input type="hidden" id="hidopenid" runat="server" />
        <p>就诊卡号：<input type="text" name="txtCardno" /></p>
        <asp:Button ID="btnPost" runat="server" Text="充值" OnClick="btnPost_OnClick" />
        <asp:Button ID="btnReset" runat="server" Text="缴费记录" OnClick="reset_OnClick" />
    </form>
</body>
</html>
