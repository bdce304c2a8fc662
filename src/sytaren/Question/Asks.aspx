<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Asks.aspx.cs" Inherits="SelraDex.Web.sytaren.Question.Asks" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8">
    <meta name="viewport" content="width=device-width,initial-scale=1.0">
    <title>免费咨询</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:HiddenField ID="hidStatus" runat="server" />
        <asp:HiddenField ID="hidErrInfo" runat="server" />
        <p><%: hidErrInfo.Value %></p>
        <p>咨询科室 <asp:DropDownList ID="cmbWTLX" runat="server" /></p>
        <p><asp:TextBox ID="txtWTNR" runat="server" TextMode="MultiLine" Rows="6" placeholder="请输入您要咨询的问题" /></p>
        <asp:Button ID="btnReset" runat="server" Text="清空" OnClick="btnReset_OnClick" />
        <asp:Button ID="btnPost" runat="server" Text="提交" OnClick="btnPost_OnClick" />
    </form>
    <ul><%= BottomMenu %></ul>
</body>
</html>
