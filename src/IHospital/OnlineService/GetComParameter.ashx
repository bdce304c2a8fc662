<%@ WebHandler Language="C#" CodeBehind="GetComParameter.ashx.cs" Class="SelraDex.Web.IHospital.OnlineService.GetComParameter" %>
