<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="YYJLSELDetail.aspx.cs" Inherits="SelraDex.Web.sytaren.yyxx.YYJLSELDetail" %>
<!DOCTYPE html>
<html lang="zh-cn">
<head>
    <meta charset="utf-8">
    <title>预约详情</title>
    <meta name="viewport" content="width=device-width,initial-scale=1.0,maximum-scale=1.0,user-scalable=no">
</head>
<body>
    <form id="form1" runat="server">
        <p>科室：<%= keshimc %></p>
        <p>医生：<%= ysname %> <%= yszhicheng %></p>
        <p>费用：<%= feiyong %></p>
        <p>日期：<%= zxrq %> <%= guahaoshiduan %></p>
        <p>就诊人：<%= guahaoname %> 卡号：<%= shenfenzheng %></p>
        <asp:Button ID="btnReset" runat="server" Text="返回" OnClick="btnReset_OnClick" />
        <asp:Button ID="btnPost" runat="server" Text="取消预约" OnClick="btnPost_OnClick" />
        <ul><%= BottomMenu %></ul>
    </form>
</body>
</html>
