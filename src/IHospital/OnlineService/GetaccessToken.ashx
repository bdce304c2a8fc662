<%@ WebHandler Language="C#" CodeBehind="GetaccessToken.ashx.cs" Class="SelraDex.Web.IHospital.OnlineService.GetaccessToken" %>
