<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="jzktfdd.aspx.cs" Inherits="SelraDex.Web.chengshifuwu.jzktfdd" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><meta name="viewport" content="width=device-width, initial-scale=1" /><title>退费订单</title></head>
<body>
    <form id="form1" runat="server">
        <asp:HiddenField ID="hidcardno" runat="server" />
        <asp:HiddenField ID="hidopenid" runat="server" />
        <asp:HiddenField ID="hidcardname" runat="server" />
        <asp:HiddenField ID="hidjzkye" runat="server" />
        <asp:HiddenField ID="hidtotal_fee" runat="server" />
        <table>
            <tr><td>订 单 编 号</td><td><%= strOrderno %></td></tr>
            <tr><td>就 诊 卡 号</td><td><%= HttpUtility.HtmlEncode(strcardno) %></td></tr>
            <tr><td>持卡人姓名</td><td><%= HttpUtility.HtmlEncode(strcardname) %></td></tr>
            <tr><td>就诊卡余额</td><td><%= HttpUtility.HtmlEncode(strJzkye) %>元</td></tr>
            <tr><td>退 费 金 额</td><td><%= HttpUtility.HtmlEncode(strtotal_fee) %>元</td></tr>
        </table>
        <asp:Button ID="submit" runat="server" Text="确认退费" OnClick="submit_OnClick" OnClientClick="return tuifei(this);" />
    </form>
    <script>
        // 退费处理（jzktfddcl.ashx）的结果：0 成功，1 退款失败已回滚，2 卡不存在，3 未全部退回，4 没有可退的充值
        function tuifei(button) {
            var v = function (id) { return document.getElementById(id).value; };
            var body = new URLSearchParams({ total_fee: v('hidtotal_fee'), jzkye: v('hidjzkye'), cardname: v('hidcardname'), openid: v('hidopenid'), cardno: v('hidcardno') });
            button.disabled = true;
            fetch('jzktfddcl.ashx', { method: 'POST', body: body }).then(function (r) { return r.text(); }).then(function (code) {
                alert(code === '0' ? '退费成功，款项将退回您的微信支付账户' : code.indexOf('2') >= 0 ? '卡已不存在，请确认卡信息' : code === '4' ? '没有可退的微信充值' : '退费未能全部完成，请到窗口办理');
            });
            return false;
        }
    </script>
</body>
</html>
