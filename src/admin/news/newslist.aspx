<%@ Page Language="C#" Inherits="SelraDex.Web.UI.ManagePage" %>
<%-- 一条规则（rid）下的图文：newedit（newslistkf 时 neweditkf）保存后、dingzhinews 发送后回到这里；可添加、编辑，或选会员发送 --%>
<% int rid = SelraDex.Common.MyCommFun.RequestInt("rid");
   string edit = Context.Items["kf"] != null ? "neweditkf.aspx" : "newedit.aspx";
   System.Collections.Generic.List<string> openids = new System.Collections.Generic.List<string>();
   foreach (System.Data.DataRow u in new SelraDex.BLL.wx_ucard_users().GetList("wid=" + GetWeiXinCode().id).Tables[0].Rows) { openids.Add(u["openid"].ToString()); }
   string to = HttpUtility.UrlEncode(string.Join(",", openids)); %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8">
    <title>图文列表</title>
</head>
<body>
    <a href="<%= edit %>?rid=<%= rid %>&action=Add">添加图文</a>
    <table>
        <tr><th>标题</th><th>摘要</th><th>状态</th><th></th></tr>
<% foreach (System.Data.DataRow r in new SelraDex.BLL.wx_requestRuleContent().GetList("rId=" + rid + " order by seq asc").Tables[0].Rows) { %>
        <tr><td><a href="<%= r["detailUrl"] %>"><%= HttpUtility.HtmlEncode(r["rContent"]) %></a></td><td><%= HttpUtility.HtmlEncode(r["rContent2"]) %></td><td><%= r["remark"] %></td>
            <td><a href="<%= edit %>?rid=<%= rid %>&action=Edit&id=<%= r["id"] %>">编辑</a>
                <a href="dingzhinews.aspx?rid=<%= rid %>&newsid=<%= r["id"] %>&openid=<%= to %>">发送</a></td></tr>
<% } %>
    </table>
</body>
</html>
