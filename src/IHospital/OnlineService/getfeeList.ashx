<%@ WebHandler Language="C#" CodeBehind="getfeeList.ashx.cs" Class="SelraDex.Web.IHospital.OnlineService.getfeeList" %>
