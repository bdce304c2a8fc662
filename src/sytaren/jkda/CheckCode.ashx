<%@ WebHandler Language="C#" CodeBehind="CheckCode.cs" Class="SelraDex.Web.sytaren.jkda.CheckCode" %>
