<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="synCusInfo.aspx.cs" Inherits="SelraDex.Web.admin.custommanage.synCusInfo" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>同步关注者</title></head>
<body>
<form id="form1" runat="server">
<h3>同步关注者</h3>
<p><asp:LinkButton ID="btnGZZ" runat="server" Text="同步关注者" OnClick="btnGZZ_Click" />
<asp:LinkButton ID="btnNC" runat="server" Text="同步昵称" OnClick="btnNC_Click" />
<asp:LinkButton ID="btnDelete" runat="server" Text="删除" OnClick="btnDelete_Click" /></p>
<p><asp:DropDownList ID="ddlCategoryId" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlCategoryId_SelectedIndexChanged" />
<asp:DropDownList ID="ddlProperty" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlProperty_SelectedIndexChanged" />
<asp:TextBox ID="txtKeywords" runat="server" /> <asp:LinkButton ID="lbtnSearch" runat="server" Text="查询" OnClick="btnSearch_Click" />
<asp:LinkButton ID="lbtnViewImg" runat="server" Text="图片" OnClick="lbtnViewImg_Click" /> <asp:LinkButton ID="lbtnViewTxt" runat="server" Text="列表" OnClick="lbtnViewTxt_Click" /></p>
</form>
</body>
</html>
