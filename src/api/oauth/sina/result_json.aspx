<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="result_json.aspx.cs" Inherits="SelraDex.Web.api.oauth.sina.result_json" %>
