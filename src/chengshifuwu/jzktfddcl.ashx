<%@ WebHandler Language="C#" CodeBehind="jzktfddcl.ashx.cs" Class="SelraDex.Web.chengshifuwu.jzktfddcl" %>
