<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="detail1.aspx.cs" Inherits="SelraDex.Web.shop.detail1" %>
