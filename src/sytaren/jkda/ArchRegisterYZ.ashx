<%@ WebHandler Language="C#" CodeBehind="ArchRegisterYZ.ashx.cs" Class="SelraDex.Web.sytaren.jkda.ArchRegisterYZ" %>
