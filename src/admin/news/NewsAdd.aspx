<%@ Page Language="C#" CodeBehind="NewsAdd.aspx.cs" %>
<%-- NewsAdd.aspx.cs 只有表单参数类 FormItem，没有页面类：本页为空 --%>
