<%@ Page Language="C#" %>
<%-- 图文消息的正文（newedit、neweditkf、xinpinjieshao 的 detailUrl）与通知公告（detail.aspx）：公众号 wid 的文章 aid --%>
<% SelraDex.Model.article a = new SelraDex.BLL.article().GetModel(SelraDex.Common.MyCommFun.RequestInt("aid"));
   if (a != null && a.wid != SelraDex.Common.MyCommFun.RequestInt("wid")) { a = null; } %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8">
    <meta name="viewport" content="width=device-width,initial-scale=1.0">
    <title><%= a != null ? HttpUtility.HtmlEncode(a.title) : "" %></title>
</head>
<body>
<% if (a != null) { %>
    <h3><%= HttpUtility.HtmlEncode(a.title) %></h3>
    <p><%= a.add_time %></p>
    <div><%= a.content %></div>
<% } else { %>
    <p>文章不存在或已被删除。</p>
<% } %>
</body>
</html>
