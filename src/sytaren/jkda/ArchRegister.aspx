<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ArchRegister.aspx.cs" Inherits="SelraDex.Web.sytaren.jkda.ArchRegister" %>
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
        <p>姓名 <input type="text" id="strName" runat="server" /></p>
        <p>身份证号码 <input type="text" id="strSfzh" runat="server" /></p>
        <p>手机号码 <input type="text" id="phonum" runat="server" /></p>
        <p>验证码 <input type="text" id="strYzm" runat="server" /> <button type="button" onclick="sendCode()">获取验证码</button></p>
        <asp:Button ID="btnPost" runat="server" Text="下一步" OnClientClick="return checkCode();" OnClick="btnPost_OnClick" />
    </form>
    <ul><%= BottomMenu %></ul>
    <script>
        function get(url) { var x = new XMLHttpRequest(); x.open('GET', url, false); x.send(); return x.responseText; }
        function phone() { return encodeURIComponent(document.getElementById('phonum').value.trim()); }
        // 验证码由 ArchRegisterYZ.ashx 生成，放进短信库待发
        function sendCode() {
            if (!phone()) { alert('请先填写手机号码'); return; }
            alert(get('ArchRegisterYZ.ashx?phoNum=' + phone()) ? '验证码已发送，一分钟内有效' : '验证码发送失败');
        }
        // CheckCode.ashx：1 相符，2 不符，0 一分钟内没有发出的验证码
        function checkCode() {
            var r = get('CheckCode.ashx?CheckCode=' + encodeURIComponent(document.getElementById('strYzm').value.trim()) + '&phoNum=' + phone());
            if (r == '1') return true;
            alert(r == '2' ? '验证码有误' : '验证码已失效，请重新获取');
            return false;
        }
    </script>
</body>
</html>
