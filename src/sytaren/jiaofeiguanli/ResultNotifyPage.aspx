<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ResultNotifyPage.aspx.cs" Inherits="SelraDex.Web.sytaren.jiaofeiguanli.ResultNotifyPage" %>
