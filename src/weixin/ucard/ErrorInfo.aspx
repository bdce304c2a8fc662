<%@ Page Language="C#" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8">
    <meta name="viewport" content="width=device-width,initial-scale=1.0">
    <title>提示</title>
</head>
<body>
    <p>没有可用名额，请联系示例诊疗所开通，20元/年/用户</p>
</body>
</html>
