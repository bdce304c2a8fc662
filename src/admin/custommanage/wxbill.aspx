<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="wxbill.aspx.cs" Inherits="SelraDex.Web.admin.custommanage.wxbill" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>微信支付与HIS对账</title></head>
<body>
<form id="form1" runat="server">
<h3>微信支付与HIS对账</h3>
<p>从 <asp:TextBox ID="txtStart" runat="server" /> 至 <asp:TextBox ID="txtEnd" runat="server" />
<asp:LinkButton ID="btnSave" runat="server" Text="查询" OnClick="btnSearch_Click" />
<asp:LinkButton ID="export" runat="server" Text="导出Excel" OnClick="export_Click" /></p>
<asp:Repeater ID="rptList" runat="server" OnItemCommand="rptList_ItemCommand">
<HeaderTemplate><table border="1">
<tr><th>日期</th><th>微信收款</th><th>微信退款</th><th>微信净额</th><th>门诊充值</th><th>门诊退费</th><th>门诊净额</th><th>住院充值</th><th>住院退费</th><th>住院净额</th><th>HIS净额</th><th>对账结果</th></tr></HeaderTemplate>
<ItemTemplate>
<tr><td><a href="wxbilldetail.aspx?time=<%# Eval("riqi") %>"><%# Eval("riqi") %></a></td><td><%# Eval("wxcz") %></td><td><%# Eval("wxtf") %></td><td><%# Eval("wxjine") %></td><td><%# Eval("mzcz") %></td><td><%# Eval("mztf") %></td><td><%# Eval("mzje") %></td><td><%# Eval("zycz") %></td><td><%# Eval("zytf") %></td><td><%# Eval("zyje") %></td><td><%# Eval("hisjine") %></td><td <%# Eval("coloryanse") %>><%# Eval("status") %></td></tr>
</ItemTemplate>
<FooterTemplate></table></FooterTemplate>
</asp:Repeater>
</form>
</body>
</html>
