<%@ Page Language="C#" %>
<%-- 通知公告（tongzhigonggaolist 的链接）：与图文正文同一页 --%>
<% Server.Transfer("content.aspx"); %>
