<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Update.aspx.cs" Inherits="SelraDex.Web.admin.zjpb.Update" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8">
    <title>关联 HIS 医生</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Button ID="Button1" Text="按姓名关联 HIS 医生" OnClick="Button1_OnClick" runat="server" />
    </form>
</body>
</html>
