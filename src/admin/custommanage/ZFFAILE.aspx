<%@ Page Language="C#" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>支付失败</title></head>
<body>
<h3>支付失败</h3>
<p><%= HttpUtility.HtmlEncode(Request.QueryString["exception"]) %></p>
<a href="<%= Request.QueryString["entertype"] == "8" ? "zhuyuanchongzhilist.aspx" : Request.QueryString["entertype"] == "10" ? "weixinjiaofeilist.aspx" : "jiuzhenkachongzhilist.aspx" %>">返回...</a>
</body>
</html>
