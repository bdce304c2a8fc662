<%@ Page Language="C#" CodeBehind="news_item_edit.aspx.cs" %>
<%-- news_item_edit.aspx.cs 只有枚举 ParamType，没有页面类：本页为空 --%>
