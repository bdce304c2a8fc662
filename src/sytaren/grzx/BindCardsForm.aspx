<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="BindCardsForm.aspx.cs" Inherits="SelraDex.Web.sytaren.grzx.BindCardsForm" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8">
    <meta name="viewport" content="width=device-width,initial-scale=1.0">
    <title>卡片信息</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:HiddenField ID="hidwid" runat="server" />
        <asp:HiddenField ID="hidopenid" runat="server" />
        <asp:HiddenField ID="hidid" runat="server" />
        <p>卡片类型 <select name="keshiid"><option>就诊卡</option><option>社保卡</option><option>住院号</option></select></p>
        <p>关系 <select name="guanxiid"><option>本人</option><option>父母</option><option>子女</option><option>配偶</option><option>其他</option></select></p>
        <p>卡片编号 <input type="text" name="txtCardno" /></p>
        <p>姓名 <input type="text" name="txtName" /></p>
        <p>身份证号码 <input type="text" name="txtSFZ" /></p>
        <p>手机号码 <input type="tel" name="txtTel" /></p>
        <p>联系地址 <input type="text" name="txtTelAddr" /></p>
        <asp:Button ID="Button1" runat="server" Text="保存" OnClick="btnPost_OnClick" />
        <asp:Button ID="btnDel" runat="server" Text="解除绑定" OnClick="btnDel_OnClick" />
    </form>
    <ul><%= BottomMenu %></ul>
    <script>
        // 修改卡片时，BindCards 的链接带来卡片的各项
        var q = new URLSearchParams(location.search), f = document.forms[0];
        [['cardtype', 'keshiid'], ['relation', 'guanxiid'], ['cardno', 'txtCardno'], ['cardname', 'txtName'], ['sfzno', 'txtSFZ'], ['lxdh', 'txtTel'], ['lxdz', 'txtTelAddr']]
            .forEach(function (p) { if (q.get(p[0])) f[p[1]].value = q.get(p[0]); });
    </script>
</body>
</html>
