<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="JCInput.aspx.cs" Inherits="SelraDex.Web.chengshifuwu.JCInput" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8">
    <meta name="viewport" content="width=device-width,initial-scale=1.0">
    <title>检查报告查询</title>
</head>
<body>
    <form id="form1" runat="server">
        <p>查询类型 <select name="keshiid"><option>就诊卡</option><option>住院号</option></select></p>
        <p>卡号/住院号 <input type="text" name="txtCardno" /></p>
        <p>手机号码或身份证号码 <input type="text" name="txtTEL" /></p>
        <asp:Button ID="btnPost" runat="server" Text="查询" OnClick="btnPost_OnClick" />
    </form>
</body>
</html>
