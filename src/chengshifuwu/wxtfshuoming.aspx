<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="wxtfshuoming.aspx.cs" Inherits="SelraDex.Web.chengshifuwu.wxtfshuoming" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><meta name="viewport" content="width=device-width, initial-scale=1" /><title>退费说明</title></head>
<body>
    <form id="form1" runat="server">
        <p>住院预交金不能在微信中退费：出院时请到住院处窗口办理出院费用结算，余额当场退还。</p>
    </form>
</body>
</html>
