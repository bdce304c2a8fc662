<%@ Page Language="C#" %>
<%-- 图文消息的正文（newedit、neweditkf、xinpinjieshao 的 detailUrl）与通知公告（detail.aspx）：公众号 wid 的文章 aid --%>
<% System.Data.DataTable dt = SelraDex.DBUtility.DbHelperSQL.Query("select title,content,add_time from dt_article where id=@aid and wid=@wid",
       new System.Data.SqlClient.SqlParameter("@aid", SelraDex.Common.MyCommFun.RequestInt("aid")),
       new System.Data.SqlClient.SqlParameter("@wid", SelraDex.Common.MyCommFun.RequestInt("wid"))).Tables[0]; %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8">
    <meta name="viewport" content="width=device-width,initial-scale=1.0">
    <title><%= dt.Rows.Count > 0 ? HttpUtility.HtmlEncode(dt.Rows[0]["title"]) : "" %></title>
</head>
<body>
<% if (dt.Rows.Count > 0) { %>
    <h3><%= HttpUtility.HtmlEncode(dt.Rows[0]["title"]) %></h3>
    <p><%= dt.Rows[0]["add_time"] %></p>
    <div><%= dt.Rows[0]["content"] %></div>
<% } else { %>
    <p>文章不存在或已被删除。</p>
<% } %>
</body>
</html>
