<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="JZKCZ.aspx.cs" Inherits="SelraDex.Web.sytaren.jiaofeiguanli.JZKCZ" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><meta name="viewport" content="width=device-width, initial-scale=1" /><title>就诊卡充值</title></head>
<body>
    <form id="form1" runat="server">
        <asp:HiddenField ID="hidwid" runat="server" />
        <asp:HiddenField ID="hidopenid" runat="server" />
        <asp:HiddenField ID="hidid" runat="server" />
        <p><asp:TextBox ID="txtCardno" runat="server" /></p>
        <p><asp:TextBox ID="txtCardname" runat="server" /></p>
        <p><asp:TextBox ID="txtCurYE" runat="server" /></p>
        <p>充值金额（元）：<input type="text" name="txtSFZ" /></p>
        <asp:Button ID="btnPost" runat="server" Text="充值" OnClick="btnPost_OnClick" />
        <asp:Button ID="btnDel" runat="server" Text="退费" OnClick="btnDel_OnClick" />
        <ul><%= BottomMenu %></ul>
    </form>
</body>
</html>
