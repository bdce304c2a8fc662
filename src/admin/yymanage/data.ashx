<%@ WebHandler Language="C#" Class="SelraDex.Web.admin.yymanage.Data" %>
