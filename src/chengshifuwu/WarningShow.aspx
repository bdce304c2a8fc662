<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="WarningShow.aspx.cs" Inherits="SelraDex.Web.chengshifuwu.WarningShow" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8">
    <meta name="viewport" content="width=device-width,initial-scale=1.0">
    <title>提示</title>
</head>
<body>
    <p><%: Msg %></p>
    <p><a href="javascript:history.go(-1)">返回</a></p>
</body>
</html>
