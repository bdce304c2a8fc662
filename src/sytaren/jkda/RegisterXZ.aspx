<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="RegisterXZ.aspx.cs" Inherits="SelraDex.Web.sytaren.jkda.RegisterXZ" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8">
    <meta name="viewport" content="width=device-width,initial-scale=1.0">
    <title>健康档案建档须知</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:HiddenField ID="hidopenid" runat="server" />
        <asp:HiddenField ID="hidwid" runat="server" />
        <p>建立健康档案须填写本人姓名、身份证号码和在我院登记的手机号码，并以短信验证码确认手机号码。建档后可在健康档案中查看您在我院的就诊、检查与检验记录。</p>
        <asp:Button ID="btnPost" runat="server" Text="同意并继续" OnClick="btnPost_OnClick" />
    </form>
    <ul><%= BottomMenu %></ul>
</body>
</html>
