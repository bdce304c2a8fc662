<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="zhuanjiapblist.aspx.cs" Inherits="SelraDex.Web.admin.yymanage.zhuanjiapblist" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8">
    <title>科室排班一览</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:GridView ID="GridView1" AutoGenerateColumns="false" runat="server">
            <Columns>
                <asp:BoundField DataField="ksmc" HeaderText="科室" />
                <asp:TemplateField HeaderText="星期"><ItemTemplate>星期<%# "一二三四五六日".Substring(Convert.ToInt32(Eval("riqi")) - 1, 1) %></ItemTemplate></asp:TemplateField>
                <asp:HyperLinkField HeaderText="医生号源" Text="查看" DataNavigateUrlFields="riqi,keshiid" DataNavigateUrlFormatString="zhuangjiapbbdetail.aspx?key={0}&ksid={1}" />
            </Columns>
        </asp:GridView>
        <asp:LinkButton ID="btnDelete" Visible="false" OnClick="btnDelete_Click" runat="server" />
    </form>
</body>
</html>
