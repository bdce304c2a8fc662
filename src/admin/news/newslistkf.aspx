<%@ Page Language="C#" Inherits="SelraDex.Web.UI.ManagePage" %>
<%-- neweditkf 保存后回到这里：与 newslist 同，编辑链接指向 neweditkf --%>
<% Context.Items["kf"] = 1; Server.Execute("newslist.aspx"); %>
