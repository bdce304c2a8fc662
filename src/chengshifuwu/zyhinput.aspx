<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="zyhinput.aspx.cs" Inherits="SelraDex.Web.chengshifuwu.zyhinput" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><meta name="viewport" content="width=device-width, initial-scale=1" /><title>住院预交金</title></head>
<body>
    <form id="form1" runat="server">
        <asp:HiddenField ID="hidwid" runat="server" />
        <asp:HiddenField ID="hidopenid" runat="server" />
        <p>住院号：<input type="text" name="txtCardno" /></p>
        <asp:Button ID="btnPost" runat="server" Text="交费" OnClick="btnPost_OnClick" />
        <asp:Button ID="btnReset" runat="server" Text="缴费记录" OnClick="reset_OnClick" />
    </form>
</body>
</html>
