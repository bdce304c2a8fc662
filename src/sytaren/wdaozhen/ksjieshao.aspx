<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ksjieshao.aspx.cs" Inherits="SelraDex.Web.sytaren.wdaozhen.ksjieshao" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8">
    <meta name="viewport" content="width=device-width,initial-scale=1.0">
    <title>科室介绍</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>科室介绍</h3>
        <p>我院设内科、外科、儿科、中医科等临床科室。各科室的专家与出诊时间请见“科室查询”与“专家门诊排班”。</p>
    </form>
</body>
</html>
