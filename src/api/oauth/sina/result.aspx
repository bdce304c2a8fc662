<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="result.aspx.cs" Inherits="SelraDex.Web.api.oauth.sina.result" %>
