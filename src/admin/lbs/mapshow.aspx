<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="mapshow.aspx.cs" Inherits="SelraDex.Web.admin.lbs.mapshow" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8">
    <meta name="viewport" content="width=device-width,initial-scale=1.0">
    <title>我们的位置</title>
</head>
<body>
    <input type="hidden" id="HidX" runat="server" />
    <input type="hidden" id="HidY" runat="server" />
    <a id="map">在地图上查看</a>
    <script>
        // 门店坐标：HidX 经度，HidY 纬度
        var x = document.getElementById('HidX').value, y = document.getElementById('HidY').value;
        document.getElementById('map').href = 'https://www.openstreetmap.org/?mlat=' + y + '&mlon=' + x + '#map=17/' + y + '/' + x;
    </script>
</body>
</html>
