<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CreateArch.aspx.cs" Inherits="SelraDex.Web.sytaren.jkda.CreateArch" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8">
    <meta name="viewport" content="width=device-width,initial-scale=1.0">
    <title>建立健康档案</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:HiddenField ID="hidopenid" runat="server" />
        <asp:HiddenField ID="hidwid" runat="server" />
        <asp:HiddenField ID="hidname" runat="server" />
        <asp:HiddenField ID="hidsfzh" runat="server" />
        <asp:HiddenField ID="hidsjh" runat="server" />
        <p><%: hidname.Value %> <%: hidsfzh.Value %> <%: hidsjh.Value %></p>
        <p>您在我院登记过的其他手机号码（可不填）：</p>
        <p><input type="text" id="strTel1" runat="server" /></p>
        <p><input type="text" id="strTel2" runat="server" /></p>
        <p><input type="text" id="strTel3" runat="server" /></p>
        <p><input type="text" id="strTel4" runat="server" /></p>
        <p><input type="text" id="strTel5" runat="server" /></p>
        <asp:Button ID="btnPost" runat="server" Text="创建档案" OnClick="btnPost_OnClick" />
    </form>
    <ul><%= BottomMenu %></ul>
</body>
</html>
