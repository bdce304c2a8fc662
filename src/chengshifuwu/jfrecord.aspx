<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="jfrecord.aspx.cs" Inherits="SelraDex.Web.chengshifuwu.jfrecord" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><meta name="viewport" content="width=device-width, initial-scale=1" /><title>缴费记录</title></head>
<body>
    <form id="form1" runat="server">
        <ul><%= InfoList %></ul>
    </form>
</body>
</html>
