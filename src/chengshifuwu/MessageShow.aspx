<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MessageShow.aspx.cs" Inherits="SelraDex.Web.chengshifuwu.MessageShow" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8">
    <meta name="viewport" content="width=device-width,initial-scale=1.0">
    <title>提示</title>
</head>
<body>
    <p><%: Msg %></p>
</body>
</html>
