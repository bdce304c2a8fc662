<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="zyhcz.aspx.cs" Inherits="SelraDex.Web.chengshifuwu.zyhcz" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><meta name="viewport" content="width=device-width, initial-scale=1" /><title>住院预交金</title></head>
<body>
    <form id="form1" runat="server">
        <asp:HiddenField ID="hidid" runat="server" />
        <asp:HiddenField ID="hidopenid" runat="server" />
        <asp:HiddenField ID="hidwid" runat="server" />
        <p><asp:TextBox ID="txtZyh" runat="server" /></p>
        <p><asp:TextBox ID="txthzxm" runat="server" /></p>
        <p><asp:TextBox ID="txtszbq" runat="server" /></p>
        <p><asp:TextBox ID="txtYjjleiji" runat="server" /></p>
        <p><asp:TextBox ID="txtYjjyue" runat="server" /></p>
        <p><asp:TextBox ID="txtFYZJE" runat="server" /></p>
        <p>交费金额（元）：<input type="text" name="txtSFZ" /></p>
        <asp:Button ID="btnPost" runat="server" Text="交费" OnClick="btnPost_OnClick" />
        <asp:Button ID="btnDel" runat="server" Text="退费说明" OnClick="btnDel_OnClick" />
    </form>
</body>
</html>
