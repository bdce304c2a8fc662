<%@ Page Language="C#" %>
<%-- 有问必答：回复后推送给患者的图文所链接的页面（replyedit），显示问题与回复 --%>
<% System.Data.DataTable dt = SelraDex.DBUtility.DbHelperSQL.Query("select question,replycontent,replydate from wx_Question where id=@id",
       new System.Data.SqlClient.SqlParameter("@id", SelraDex.Common.MyCommFun.RequestInt("id"))).Tables[0]; %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8">
    <meta name="viewport" content="width=device-width,initial-scale=1.0">
    <title>有问必答</title>
</head>
<body>
<% if (dt.Rows.Count > 0) { %>
    <h3>问题</h3><p><%= HttpUtility.HtmlEncode(dt.Rows[0]["question"]) %></p>
    <h3>回复</h3><p><%= HttpUtility.HtmlEncode(dt.Rows[0]["replycontent"]) %></p><p><%= dt.Rows[0]["replydate"] %></p>
<% } %>
</body>
</html>
