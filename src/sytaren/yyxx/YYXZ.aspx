<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="YYXZ.aspx.cs" Inherits="SelraDex.Web.sytaren.yyxx.YYXZ" %>
<!DOCTYPE html>
<html lang="zh-cn">
<head>
    <meta charset="utf-8">
    <title>预约须知</title>
    <meta name="viewport" content="width=device-width,initial-scale=1.0,maximum-scale=1.0,user-scalable=no">
</head>
<body>
    <form id="form1" runat="server">
        <h3>预约须知</h3>
        <ol>
            <li>可预约今日起医院已排班的号源，不能预约往日。</li>
            <li>每位患者同一医生同一日的号只能预约一个。</li>
            <li>请于就诊前半小时持就诊卡到科室护士分诊台办理挂号手续。</li>
            <li>不能按时就诊的，请在“我的预约”中取消预约。</li>
        </ol>
        <a href="YYKSSEAR.aspx?wid=<%= HttpUtility.UrlEncode(Request.QueryString["wid"] ?? "") %>&openid=<%= HttpUtility.UrlEncode(Request.QueryString["openid"] ?? "") %>">开始预约</a>
    </form>
</body>
</html>
