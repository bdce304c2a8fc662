/*
 * Drives the back office end to end through the shared site fixture: each test seeds rows straight
 * into the SelraDex SQLite database, signs in over HTTP, posts WebForms pages back with Site.Post,
 * and then checks the database, the messages recorded in messages.json, and what a patient's
 * browser is shown. All tests in the collection share one running site and one database, so each
 * marks its rows with Unique values and filters by them rather than expecting empty tables. Sends
 * are checked per openid through NewsTo, which rereads every message recorded so far. Links and
 * checkbox names are scraped with regular expressions from the rendered HTML before they are
 * requested or posted.
 */
using System.Net;
using System.Text.Json;
using System.Text.RegularExpressions;
using Xunit;

namespace SelraDex.Tests;

/// <summary>
/// The back office answers questions, composes and sends news, keeps the keyword news, the hospital introduction and
/// the notices, and shows the follow QR code, the map and the repair log; the patient reads what is sent.
/// </summary>
[Collection("site")]
public class AdminContentTests(Site site)
{
    /// <summary>
    /// Appends the first eight hex digits of a new GUID to the prefix, so rows and openids from
    /// tests sharing the database do not collide.
    /// </summary>
    private static string Unique(string prefix) => prefix + Guid.NewGuid().ToString("N")[..8];

    /// <summary>The news articles the WeChat stand-in received for openid, one array per message (JsonDocument: the pages repeat "picurl").</summary>
    private List<JsonElement[]> NewsTo(string openid)
    {
        // Nothing has been sent before the first send, so the file may not exist yet; parsing "[]"
        // in that case makes NewsTo return an empty list instead of throwing.
        string path = Path.Combine(site.RunFolder, "weixin", "messages.json");
        // Every recorded message is reread on each call and filtered by touser, so counts are per
        // openid; a message without body.news.articles makes GetProperty throw.
        return JsonDocument.Parse(File.Exists(path) ? File.ReadAllText(path) : "[]").RootElement.EnumerateArray()
            .Where(m => m.GetProperty("touser").GetString() == openid)
            .Select(m => m.GetProperty("body").GetProperty("news").GetProperty("articles").EnumerateArray().ToArray()).ToList();
    }

    /// <summary>
    /// GetProperty throws when the field is absent, so a missing field fails the test instead of
    /// comparing as null.
    /// </summary>
    private static string Field(JsonElement article, string name) => article.GetProperty(name).GetString();

    /// <summary>The page JscriptMsg sends the browser on to.</summary>
    private static string Next(string html) => Regex.Match(html, "location.href=\"([^\"]*)\"").Groups[1].Value;

    [Fact]
    public async Task AnswerIsSavedAndSentToThePatientWhoReadsIt()
    {
        string openid = Unique("oAsk"), question = Unique("头痛怎么办");
        // The question is seeded with isreply '未回复' so that the list filtered by that same state
        // shows it.
        site.Execute("SelraDex", "insert into wx_Question(wid,openid,nickname,questiontype,question,createdate,isreply) values(3,$o,'张三','',$q,'2026-01-05 09:00','未回复')",
            ("$o", openid), ("$q", question));
        // SQLite hands back integer columns as Int64, hence the cast to long; the unique openid
        // matches one row.
        long id = (long)site.Scalar("SelraDex", "select id from wx_Question where openid=$o", ("$o", openid));
        var admin = await site.Admin();

        string list = await admin.GetStringAsync("/admin/questionreply/questionreply.aspx?sslb=" + Uri.EscapeDataString("未回复"));
        Assert.Contains(question, list);
        // The list HTML-encodes the ampersand in the edit link, so the expected href has &amp;
        // while the request below uses a plain &.
        Assert.Contains("replyedit.aspx?wid=3&amp;id=" + id, list);
        string edit = "/admin/questionreply/replyedit.aspx?wid=3&id=" + id;
        // The page is fetched first so Site.Post can resend its view state; the btnSubmit field
        // clicks the reply button.
        await Site.Post(admin, edit, await admin.GetStringAsync(edit), new() { ["txtContent"] = "多喝水，注意休息", ["btnSubmit"] = "回复并发送" });

        Assert.Equal("已回复", site.Scalar("SelraDex", "select isreply from wx_Question where id=$i", ("$i", id)));
        // The two Single calls require exactly one message to this openid, and exactly one article
        // in it.
        JsonElement article = Assert.Single(NewsTo(openid)).Single();
        Assert.Equal(question, Field(article, "description"));
        string url = Field(article, "url");
        Assert.EndsWith("/admin/questionreply/url.aspx?id=" + id, url);
        // A fresh browser with no sign-in opens the link, so the patient must be able to read the
        // reply without a back office session.
        Assert.Contains("多喝水，注意休息", await site.Browser().GetStringAsync(url));
        Assert.Contains("多喝水，注意休息", await admin.GetStringAsync(edit));
    }

    [Fact]
    public async Task QuestionListFiltersByStateDeletesCheckedAndNeedsThePermission()
    {
        string open = Unique("未答"), done = Unique("已答");
        site.Execute("SelraDex", "insert into wx_Question(wid,openid,questiontype,question,createdate,isreply) values(3,'oQ1','',$a,'2026-01-05','未回复'),(3,'oQ2','',$b,'2026-01-06','已回复')",
            ("$a", open), ("$b", done));
        var admin = await site.Admin();
        // Of the two seeded rows, only the one marked '已回复' may appear under this filter.
        string page = "/admin/questionreply/questionreply.aspx?sslb=" + Uri.EscapeDataString("已回复");
        string answered = await admin.GetStringAsync(page);
        Assert.Contains(done, answered);
        Assert.DoesNotContain(open, answered);

        // Picks the repeater checkbox whose directly following input carries the answered row's
        // id; if the markup differs the name comes back empty and the count assertions below fail.
        string box = Regex.Match(answered, "name=\"(rptList\\$ctl\\d+\\$chkId)\"[^>]*/><input[^>]*value=\"" +
            site.Scalar("SelraDex", "select id from wx_Question where question=$b", ("$b", done)) + "\"").Groups[1].Value;
        // __EVENTTARGET names the control that raises the postback, in place of the __doPostBack
        // call the delete link would make.
        await Site.Post(admin, page, answered, new() { [box] = "on", ["__EVENTTARGET"] = "btnDelete" });
        Assert.Equal(0L, site.Scalar("SelraDex", "select count(*) from wx_Question where question=$b", ("$b", done)));
        // The unchecked, unanswered row must survive the delete.
        Assert.Equal(1L, site.Scalar("SelraDex", "select count(*) from wx_Question where question=$a", ("$a", open)));

        // A new role is added with no permission rows for this page, and a manager is created
        // under it; max(id) picks the role just inserted.
        site.Execute("SelraDex", "insert into dt_manager_role(role_name,role_type) values('客服',2)");
        // Copying the admin's password hash and salt lets the new account sign in with admin123,
        // the default password Admin uses.
        site.Execute("SelraDex", "insert into dt_manager(role_id,user_name,password,salt,real_name,zfpwd) select (select max(id) from dt_manager_role),'kefu',password,salt,'客服','' from dt_manager where user_name='admin'");
        var clerk = await site.Admin("kefu");
        string refused = await clerk.GetStringAsync(page);
        Assert.Contains("您没有管理该页面的权限", refused);
        Assert.DoesNotContain(open, refused);
    }

    [Fact]
    public async Task CustomerServiceNewsIsComposedSentToCheckedMembersAndListedAsSent()
    {
        string title = Unique("春季流感提示"), member = Unique("oMember"), other = Unique("oOther");
        // Two members are seeded, but only one is checked below, so the other must receive
        // nothing.
        site.Execute("SelraDex", "insert into wx_ucard_users(wid,openid,realName) values(3,$m,'张三'),(3,$o,'李四')", ("$m", member), ("$o", other));
        var admin = await site.Admin();

        string add = "/admin/news/neweditkf.aspx?rid=445&action=Add";
        string saved = await Site.Post(admin, add, await admin.GetStringAsync(add),
            new() { ["txtTitle"] = title, ["txtContent"] = "接种疫苗", ["txtMainContent"] = "<p>秋冬季请接种流感疫苗。</p>", ["txtSortId"] = "1", ["btnSubmit"] = "保存" });
        // Next reads the JscriptMsg redirect; saving returns to the list for the same rid.
        Assert.Equal("newslistkf.aspx?rid=445", Next(saved));
        string list = await admin.GetStringAsync("/admin/news/newslistkf.aspx?rid=445");
        long id = (long)site.Scalar("SelraDex", "select id from wx_requestRuleContent where rContent=$t", ("$t", title));
        Assert.Contains("neweditkf.aspx?rid=445&action=Edit&id=" + id, list);
        // The send link carries candidate openids in its query; HtmlDecode turns &amp; back into &
        // before the link is requested, and unescaping lets the member's openid be found.
        string send = WebUtility.HtmlDecode(Regex.Match(list, "href=\"(dingzhinews.aspx\\?rid=445&newsid=" + id + "&[^\"]*)\"").Groups[1].Value);
        Assert.Contains(member, Uri.UnescapeDataString(send));

        string members = await admin.GetStringAsync("/admin/news/" + send);
        // The checkbox is located by the openid in the input that follows it, not by row position.
        string box = Regex.Match(members, "name=\"(rptList\\$ctl\\d+\\$chkId)\"[^>]*/><input[^>]*value=\"" + member + "\"").Groups[1].Value;
        await Site.Post(admin, "/admin/news/" + send, members, new() { [box] = "on", ["__EVENTTARGET"] = "btnSend" });

        JsonElement article = Assert.Single(NewsTo(member)).Single();
        Assert.Equal(title, Field(article, "title"));
        Assert.Empty(NewsTo(other));
        Assert.Contains("秋冬季请接种流感疫苗。", await site.Browser().GetStringAsync(Field(article, "url")));
        // The remark column is changed to '已发送' once the item has gone out.
        Assert.Equal("已发送", site.Scalar("SelraDex", "select remark from wx_requestRuleContent where id=$i", ("$i", id)));
        Assert.Contains(title, await admin.GetStringAsync("/admin/news/newshistorykf.aspx"));
    }

    [Fact]
    public async Task DepartmentNewsEditKeepsItsArticleAndNeedsARule()
    {
        var admin = await site.Admin();
        string title = Unique("门诊调整");
        string add = "/admin/news/newedit.aspx?rid=12&action=Add";
        string form = await admin.GetStringAsync(add);
        Assert.Contains("内科", form);
        // The department code chosen in ddlKSId is saved into extStr, as checked just below.
        Assert.Equal("newslist.aspx?rid=12", Next(await Site.Post(admin, add, form,
            new() { ["txtTitle"] = title, ["txtContent"] = "摘要", ["txtMainContent"] = "旧正文", ["ddlKSId"] = "0101", ["btnSubmit"] = "保存" })));
        // The id and detailUrl are kept together so the edit can be checked against the same row
        // and URL.
        var row = (Id: (long)site.Scalar("SelraDex", "select id from wx_requestRuleContent where rContent=$t", ("$t", title)),
            Url: (string)site.Scalar("SelraDex", "select detailUrl from wx_requestRuleContent where rContent=$t", ("$t", title)));
        Assert.Equal("0101", site.Scalar("SelraDex", "select extStr from wx_requestRuleContent where id=$i", ("$i", row.Id)));

        string edit = "/admin/news/newedit.aspx?rid=12&action=Edit&id=" + row.Id;
        string shown = await admin.GetStringAsync(edit);
        Assert.Contains("旧正文", shown);
        // Site.Post gathers only <input> tags, so the department select is not posted here; only
        // the body text changes.
        await Site.Post(admin, edit, shown, new() { ["txtTitle"] = title, ["txtContent"] = "摘要", ["txtMainContent"] = "新正文", ["btnSubmit"] = "保存" });
        // The edit must update the row in place and leave the published URL unchanged.
        Assert.Equal(row.Url, site.Scalar("SelraDex", "select detailUrl from wx_requestRuleContent where id=$i", ("$i", row.Id)));
        string article = await site.Browser().GetStringAsync(row.Url);
        Assert.Contains("新正文", article);
        Assert.Contains(row.Url, await admin.GetStringAsync("/admin/news/newslist.aspx?rid=12"));

        // A missing rid is refused with an error message rather than opening an empty form.
        Assert.Contains("传输参数不正确", await admin.GetStringAsync("/admin/news/newedit.aspx?action=Add"));
        Assert.Contains("记录不存在或已被删除", await admin.GetStringAsync("/admin/news/newedit.aspx?rid=12&action=Edit&id=999999"));
        // Changing only the account in the URL must not reveal the article; the URL must contain
        // "wid=3" for Replace to have any effect.
        Assert.Contains("文章不存在", await site.Browser().GetStringAsync(row.Url.Replace("wid=3", "wid=68")));
    }

    [Fact]
    public async Task NewsSendLinkSignsTheAdministratorInAndSendsTheItemToEachOpenid()
    {
        string a = Unique("oLinkA"), b = Unique("oLinkB"), title = Unique("体检通知");
        site.Execute("SelraDex", "insert into wx_ucard_users(wid,openid,realName) values(3,$a,'王五'),(3,$b,'赵六')", ("$a", a), ("$b", b));
        // A desktop browser with no cookies: the sign-in comes only from the name and pwd in the
        // link.
        var browser = site.Browser("Mozilla/5.0 (X11; Linux x86_64)");
        // Several openids are passed joined by commas.
        string link = "/admin/news/NewsSend.aspx?name=admin&pwd=admin123&wid=3&openid=" + a + "," + b;

        string form = await browser.GetStringAsync(link);
        // Each recipient's name is listed followed by a comma.
        Assert.Contains("王五,赵六,", form);
        // Without openids the same link still shows the compose form.
        Assert.Contains("txtTitle", await browser.GetStringAsync("/admin/news/NewsSend.aspx?name=admin&pwd=admin123&wid=3"));
        await Site.Post(browser, link, form, new() { ["txtTitle"] = title, ["txtContent"] = "请空腹", ["txtMainContent"] = "体检前一天晚上八点后禁食。", ["btnSend"] = "发送" });

        long id = (long)site.Scalar("SelraDex", "select id from wx_news where title=$t", ("$t", title));
        // The news URL is stored as a site-relative path built from the new row's id.
        Assert.Equal("/admin/news/newurl.aspx?id=" + id, site.Scalar("SelraDex", "select URL from wx_news where id=$i", ("$i", id)));
        foreach (string openid in new[] { a, b })
        {
            // Each openid in the link receives exactly one message pointing at that URL.
            Assert.EndsWith("/admin/news/newurl.aspx?id=" + id, Field(Assert.Single(NewsTo(openid)).Single(), "url"));
        }
        Assert.Contains("体检前一天晚上八点后禁食。", await site.Browser().GetStringAsync("/admin/news/newurl.aspx?id=" + id));
        // The link also leaves a sign-in cookie: a back office page no longer asks for the user
        // name.
        Assert.DoesNotContain("txtUserName", await browser.GetStringAsync("/admin/wxRule/xinpinjieshao1.aspx?type=lxwm"));

        // without the administrator's sign-in nothing is saved or sent
        await Site.Post(site.Browser("Mozilla/5.0 (X11; Linux x86_64)"), "/admin/news/NewsSend.aspx?wid=3&openid=" + a, form,
            new() { ["txtTitle"] = title + "2", ["txtContent"] = "请空腹", ["txtMainContent"] = "禁食。", ["btnSend"] = "发送" });
        // A fresh browser without name and pwd posts the same form, and no row with the new title
        // may appear.
        Assert.Equal(0L, site.Scalar("SelraDex", "select count(*) from wx_news where title=$t", ("$t", title + "2")));
    }

    [Fact]
    public async Task KeywordNewsIsAddedEditedSentToSubscribersAndDeleted()
    {
        string follower = Unique("oFan"), title = Unique("新设夜间门诊");
        // Two identical subscribe events for one openid; the single message asserted below means
        // subscribers are sent to once each.
        site.Execute("SelraDex", "insert into wx_response_BaseData(wid,wx_openid,requestType,requestContent) values(3,$o,'event','subscribe'),(3,$o,'event','subscribe')",
            ("$o", follower));
        var admin = await site.Admin();
        string listUrl = "/admin/wxRule/xinpinjieshao1.aspx?type=dncx";
        string list = await admin.GetStringAsync(listUrl);
        Assert.Contains("@店内促销", list);

        // The add link is read from the list and decoded; its rid must match the list type.
        string add = WebUtility.HtmlDecode(Regex.Match(list, "id=\"hlAddTuWen\" href=\"([^\"]*)\"").Groups[1].Value);
        Assert.StartsWith("xinpinjieshao.aspx?rid=2&action=Add", add);
        string saved = await Site.Post(admin, "/admin/wxRule/" + add, await admin.GetStringAsync("/admin/wxRule/" + add),
            new() { ["txtTitle"] = title, ["txtContent"] = "每晚开诊", ["txtMainContent"] = "夜间门诊 18:00-22:00", ["btnSubmit"] = "保存" });
        Assert.Equal("xinpinjieshao1.aspx?type=dncx", Next(saved));

        list = await admin.GetStringAsync(listUrl);
        // Takes the first edit link on the list whose rid is 2.
        string edit = WebUtility.HtmlDecode(Regex.Match(list, "href=\"(xinpinjieshao.aspx\\?rid=2&amp;id=\\d+&amp;action=Edit[^\"]*)\"").Groups[1].Value);
        await Site.Post(admin, "/admin/wxRule/" + edit, await admin.GetStringAsync("/admin/wxRule/" + edit),
            new() { ["txtTitle"] = title, ["txtContent"] = "每晚开诊", ["txtMainContent"] = "夜间门诊 18:00-23:00", ["btnSubmit"] = "保存" });
        list = await admin.GetStringAsync(listUrl);
        // The first checkbox of the list is checked; the same name is reused for the delete below.
        string box = Regex.Match(list, "name=\"(rptList\\$ctl\\d+\\$chkId)\"").Groups[1].Value;
        await Site.Post(admin, listUrl, list, new() { [box] = "on", ["__EVENTTARGET"] = "btnSend" });

        JsonElement article = Assert.Single(NewsTo(follower)).Single();
        Assert.Equal(title, Field(article, "title"));
        // The message links to the edited body, not the first one.
        Assert.Contains("18:00-23:00", await site.Browser().GetStringAsync(Field(article, "url")));

        list = await admin.GetStringAsync(listUrl);
        await Site.Post(admin, listUrl, list, new() { [box] = "on", ["__EVENTTARGET"] = "btnDelete" });
        Assert.Equal(0L, site.Scalar("SelraDex", "select count(*) from wx_requestRuleContent where rContent=$t", ("$t", title)));
        // Deleting also removes the dt_article row that holds the article body.
        Assert.Equal(0L, site.Scalar("SelraDex", "select count(*) from dt_article where title=$t", ("$t", title)));
    }

    [Fact]
    public async Task HospitalIntroductionIsCreatedOnceThenEdited()
    {
        var admin = await site.Admin();
        string page = "/admin/article/CompanyInfo.aspx";
        // Saving with no action creates the introduction and redirects to the action=Edit form.
        string saved = await Site.Post(admin, page, await admin.GetStringAsync(page), new() { ["txtTitle"] = "医院简介", ["txtContent"] = "<p>始建于1950年。</p>", ["btnSubmit"] = "保存" });
        Assert.Equal("CompanyInfo.aspx?action=Edit", Next(saved));

        string edit = await admin.GetStringAsync(page + "?action=Edit");
        Assert.Contains("value=\"医院简介\"", edit);
        await Site.Post(admin, page + "?action=Edit", edit, new() { ["txtTitle"] = "本院概况", ["txtContent"] = "<p>三级甲等综合医院。</p>", ["btnSubmit"] = "保存" });
        // group_concat over every 'qyjj' row of the account yields one value only if a single row
        // exists; title and content follow the edit, while zhaiyao keeps the first content with
        // its tags stripped, "始建于1950年。".
        Assert.Equal("本院概况|<p>三级甲等综合医院。</p>|始建于1950年。",
            site.Scalar("SelraDex", "select group_concat(title||'|'||content||'|'||zhaiyao) from dt_article where wid=3 and call_index='qyjj'"));
    }

    [Fact]
    public async Task NoticesAreListedWithTheirPageFlaggedSortedAndDeleted()
    {
        string title = Unique("元旦停诊");
        // The notice is seeded with sort_id 99 and is_top 0 so that both changes below are
        // visible.
        site.Execute("SelraDex", "insert into dt_article(wid,channel_id,category_id,call_index,title,link_url,img_url,zhaiyao,content,sort_id,status,is_msg,is_top,is_red,is_hot,is_slide,is_sys,is_lock,user_name,add_time)"
            + " values(3,1,402,'',$t,'','','','<p>1月1日门诊停诊。</p>',99,0,0,0,0,0,0,0,0,'admin','2026-12-01 08:00:00.000')", ("$t", title));
        long id = (long)site.Scalar("SelraDex", "select id from dt_article where title=$t", ("$t", title));
        var admin = await site.Admin();
        // The keyword filter leaves this notice as the only row, so the repeater controls ctl00
        // refer to it.
        string page = "/sytaren/wdaozhen/tongzhigonggaolist.aspx?keywords=" + Uri.EscapeDataString(title);

        string list = await admin.GetStringAsync(page);
        // The list shows an absolute link to the public detail page for this article id.
        string link = Regex.Match(list, "http://[^<\"]*/detail.aspx\\?wid=3&aid=" + id).Value;
        Assert.Contains("1月1日门诊停诊。", await site.Browser().GetStringAsync(link));
        // lbtnViewTxt switches to the text view, where the title appears in a plain cell.
        Assert.Contains("<td>" + title + "</td>", await Site.Post(admin, page, list, new() { ["__EVENTTARGET"] = "lbtnViewTxt" }));

        // Clicking the row's lbtnIsTop flags the notice as top.
        await Site.Post(admin, page, list, new() { ["__EVENTTARGET"] = "rptList1$ctl00$lbtnIsTop" });
        // The page is reloaded so the posted view state matches the flagged list; then sort 7 is
        // saved with btnSave.
        await Site.Post(admin, page, list = await admin.GetStringAsync(page), new() { ["rptList1$ctl00$txtSortId"] = "7", ["__EVENTTARGET"] = "btnSave" });
        // Both changes landed: is_top 1 and sort_id 7.
        Assert.Equal("1|7", site.Scalar("SelraDex", "select is_top||'|'||sort_id from dt_article where id=$i", ("$i", id)));
        // The isTop property filter now includes the notice.
        Assert.Contains(title, await admin.GetStringAsync("/sytaren/wdaozhen/tongzhigonggaolist.aspx?property=isTop"));

        await Site.Post(admin, page, await admin.GetStringAsync(page), new() { ["rptList1$ctl00$chkId"] = "on", ["__EVENTTARGET"] = "btnDelete" });
        Assert.Equal(0L, site.Scalar("SelraDex", "select count(*) from dt_article where id=$i", ("$i", id)));
    }

    [Fact]
    public async Task FollowQrCodeShowsTheTicketOfAPermanentSceneCode()
    {
        string html = await (await site.Admin()).GetStringAsync("/admin/_2QCode/Create2QCode.aspx");
        // The iframe must show WeChat's showqrcode page with a ticket of at least 20 word, % or -
        // characters.
        Assert.Matches("<iframe id=\"iframe1\"[^>]* src=\"https://mp.weixin.qq.com/cgi-bin/showqrcode\\?ticket=[\\w%-]{20,}\"", html);
    }

    [Fact]
    public async Task MapShowsTheAccountsLocation()
    {
        string html = await site.Browser().GetStringAsync("/admin/lbs/mapshow.aspx?wid=3");
        // The page is opened without sign-in and must carry these coordinates in its hidden
        // fields.
        Assert.Matches("id=\"HidX\"[^>]*value=\"116.397428\"", html);
        Assert.Matches("id=\"HidY\"[^>]*value=\"39.909230\"", html);
    }

    [Fact]
    public async Task RepairLogListsTheAccountsRequestsOnly()
    {
        string done = Unique("已修好"), open = Unique("灯坏了"), elsewhere = Unique("别的号");
        // One request belongs to account 68 and must not appear in account 3's log.
        site.Execute("SelraDex", "insert into wx_weixiu_log(wid,wx_openid,requestContent,reponseContent,createdate,isreply) values(3,'oR1',$d,'已派人','2026-01-01','已回复'),"
            + "(3,'oR2',$o,'','2026-01-02','未回复'),(68,'oR3',$e,'','2026-01-03','未回复')", ("$d", done), ("$o", open), ("$e", elsewhere));
        // Opened by an unsigned browser for account 3 only; both answered and unanswered requests
        // are listed.
        string html = await site.Browser().GetStringAsync("/admin/weixiuhuifu/weixiuList.aspx?wid=3");
        Assert.Contains(open, html);
        Assert.Contains(done, html);
        Assert.DoesNotContain(elsewhere, html);
    }
}
