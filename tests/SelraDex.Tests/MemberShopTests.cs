/*
 * Exercises boss reports, member-card pages, the micro-mall and the Weibo sign-in against rows
 * seeded in the shared site. Reports are fetched either by posting the search form or by building
 * the report URL directly with Report. Redirecting pages are read through a client built with
 * redirects: false and the Location helper, and an openid taken from a redirect target is reused
 * for later requests and direct inserts. The manager row one test inserts is deleted in finally,
 * so the empty-table checks of the no-seat test still hold whichever order the tests run in.
 */
using System.Net;
using Xunit;

namespace SelraDex.Tests;

/// <summary>
/// Boss-report seats and reports, member-card pages, the micro-mall and the Weibo user info
/// (sample rows of stubs/SqlServer/SelraDex/59_sample_member_shop.sql; member o-sample-member, account 3).
/// </summary>
[Collection("site")]
public class MemberShopTests
{
    /// <summary>
    /// Item choice for every item; used both as the form's dropdown value and as the item filter in
    /// report URLs.
    /// </summary>
    private const string All = "全部项目";
    private readonly Site site;

    public MemberShopTests(Site site) => this.site = site;

    /// <summary>
    /// Requires a 302 and returns the URL-decoded Location header as plain text, so callers can
    /// compare or split it. The client must not follow redirects, otherwise the status would be the
    /// target's and the assertion would fail.
    /// </summary>
    private static async Task<string> Location(HttpClient client, string url)
    {
        var response = await client.GetAsync(url);
        Assert.Equal(HttpStatusCode.Found, response.StatusCode);
        return WebUtility.UrlDecode(response.Headers.Location!.OriginalString);
    }

    /// <summary>
    /// Builds a report URL for account 3; only the item is escaped, since it carries Chinese text,
    /// while the dates go in exactly as given.
    /// </summary>
    private static string Report(string page, string from, string to, string item) =>
        $"/weixin/Reports/Reports_{page}.aspx?wid=3&t1={from}&t2={to}&item={Uri.EscapeDataString(item)}";

    [Fact]
    public async Task BossSearchesPurchasesAndSeesLinesAndTotals()
    {
        var boss = site.Browser();
        string search = await boss.GetStringAsync("/weixin/Reports/Reports_Purchase_Search.aspx?wid=3");
        Assert.Contains("<option value=\"阿莫西林胶囊\">", search);

        // startDate is posted without zero padding and endDate with it; the heading asserted below
        // shows both padded, so the page normalises the dates before it queries and prints them.
        string report = await Site.Post(boss, "/weixin/Reports/Reports_Purchase_Search.aspx?wid=3", search,
            new() { ["startDate"] = "2025-6-1", ["endDate"] = "2025-06-30", ["DropDownListItems"] = All, ["btnDone"] = "查询" });
        Assert.Contains("2025-06-01 至 2025-06-30", report);
        Assert.Contains("<tr><td>阿莫西林胶囊</td><td>150</td><td>525.0000</td></tr>", report);
        Assert.Contains("<tr><td>葡萄糖注射液</td><td>200</td><td>600.0000</td></tr>", report); // 06-30 is inside, 07-01 is not
        // Totals row: 150 + 200 = 350 units and 525 + 600 = 1125, printed without the four
        // decimals the line amounts carry.
        Assert.Contains("<tr><td>350</td><td>1125</td></tr>", report);
    }

    [Fact]
    public async Task ReportsFilterByItemPrefixAndDateRange()
    {
        var boss = site.Browser();
        // The item acts as a prefix filter: the one item whose name starts with it is listed, and
        // an item with another name is left out.
        string sale = await boss.GetStringAsync(Report("Sale", "2025-06-01", "2025-06-30", "阿莫"));
        Assert.Contains("<tr><td>阿莫西林胶囊</td><td>30</td><td>150.0000</td></tr>", sale);
        Assert.DoesNotContain("布洛芬片", sale);

        string summary = await boss.GetStringAsync(Report("Summary", "2025-06-30", "2025-06-30", All));
        Assert.Contains("<tr><td>门诊收入</td><td>3000.0000</td><td>0.0000</td></tr>", summary);
        // The totals cover every row of that day, so the second total, 950, comes from rows other
        // than the one line asserted, whose second column is 0.
        Assert.Contains("<tr><td>3000</td><td>950</td></tr>", summary);

        // A range with no rows still renders a totals row of zeros next to the no-data message.
        string none = await boss.GetStringAsync(Report("Purchase", "2024-01-01", "2024-12-31", All));
        Assert.Contains("无数据记录", none);
        Assert.Contains("<tr><td>0</td><td>0</td></tr>", none);
    }

    [Fact]
    public async Task BindingAndApplyingWithoutSeatsEndInNoSeatAnswers()
    {
        var phone = site.Browser(redirects: false);
        // Without a code, the binding entry sends the phone to WeChat OAuth, with BindingList as
        // redirect_uri, so that page later receives the code.
        string oauth = await Location(phone, "/weixin/ucard/BindingTemp.aspx?wid=3");
        Assert.Contains("redirect_uri=" + Site.Url + "/weixin/ucard/BindingList.aspx?wid=3", oauth);

        // With a code but no free seat for account 3, BindingList redirects to the error page and
        // writes neither a manager row nor a change to UnusedNum.
        Assert.Equal("/weixin/ucard/ErrorInfo.aspx", await Location(phone, "/weixin/ucard/BindingList.aspx?wid=3&code=boss1"));
        Assert.Contains("没有可用名额", await phone.GetStringAsync("/weixin/ucard/ErrorInfo.aspx"));
        Assert.Equal(0L, site.Scalar("SelraDex", "select count(*) from wx_sys_manager"));
        Assert.Equal(0L, site.Scalar("SelraDex", "select UnusedNum from wx_Reports_Num where wid=3"));

        string apply = await phone.GetStringAsync("/weixin/ucard/apply.aspx?wid=3");
        string answer = await Site.Post(phone, "/weixin/ucard/apply.aspx?wid=3", apply, new() { ["Button1"] = "申请" });
        // When no seat is free, the apply button answers with a script alert and not a redirect.
        Assert.Contains("alert('没有可用名额，请联系示例诊疗所开通，20元/年/用户')", answer);
    }

    [Fact]
    public async Task BoundManagerIsShownWithoutUsingSeatsAndNoQuotaRowShowsNothing()
    {
        var phone = site.Browser(redirects: false);
        // consume.aspx redirects with the openid it resolved from code boss2; BindingList resolves
        // the same openid from the same code, which is how it finds the row inserted below.
        string openid = (await Location(phone, "/weixin/ucard/consume.aspx?wid=3&code=boss2")).Split("openid=")[1].Split('&')[0];
        // Inserted directly, so the test sees an existing binding without needing a free seat.
        site.Execute("SelraDex", "insert into wx_sys_manager(wid,openid,nickname,bindingdate,flag,remark) values(3,$o,'老板','2025-06-01','使用中','')", ("$o", openid));
        try
        {
            string bound = await phone.GetStringAsync("/weixin/ucard/BindingList.aspx?wid=3&code=boss2");
            Assert.Contains("<tr><td>老板</td><td>使用中</td><td>2025-06-01</td></tr>", bound);
            // Showing an existing binding does not count against the quota.
            Assert.Equal(0L, site.Scalar("SelraDex", "select UsedNum from wx_Reports_Num where wid=3"));
        }
        finally
        {
            // Runs even when an assertion fails, because the no-seat test expects wx_sys_manager
            // to be empty.
            site.Execute("SelraDex", "delete from wx_sys_manager");
        }

        // Account 68 has no quota row, so the list renders no table cells at all.
        string noRow = await phone.GetStringAsync("/weixin/ucard/BindingList.aspx?wid=68&code=boss3");
        Assert.DoesNotContain("<td>", noRow);
    }

    [Fact]
    public async Task MemberSeesConsumptionHistory()
    {
        var phone = site.Browser(redirects: false);
        string list = await Location(phone, "/weixin/ucard/consume.aspx?wid=3&code=member1");
        Assert.StartsWith("/weixin/ucard/consumeList.aspx?wid=3&openid=o", list);
        string openid = list.Split("openid=")[1].Split('&')[0];
        var now = DateTime.Now;
        // Dated today at midnight, so the default list and the current-month filter both include
        // the record.
        site.Execute("SelraDex", "insert into wx_ucard_consumptionRecord(wid,wxid,Date,Money,OperType,CreateDate) values(3,$o,$d,12.5,'消费',$d)",
            ("$o", openid), ("$d", now.ToString("yyyy-MM-dd 00:00:00.000")));

        string recent = await phone.GetStringAsync(list);
        Assert.Contains("<td>消费</td> <td>12.5000</td>", recent);
        Assert.Contains("<td>消费</td> <td>12.5000</td>", await phone.GetStringAsync($"/weixin/ucard/consumeList.aspx?wid=3&openid={openid}&m={now.Month}"));
        // m carries only a month number, for example 12 when the current month is January; the
        // previous month must not show today's record.
        Assert.Contains("暂无记录", await phone.GetStringAsync($"/weixin/ucard/consumeList.aspx?wid=3&openid={openid}&m={now.AddMonths(-1).Month}"));

        // With m=0, the amount 35.5 printed before 100 proves newest-first order, and the absence
        // of 12.5 proves records are limited to the requested openid.
        string sample = await phone.GetStringAsync("/weixin/ucard/consumeList.aspx?wid=3&openid=o-sample-member&m=0");
        Assert.True(sample.IndexOf("35.5000") < sample.IndexOf("100.0000"), "newest first");
        Assert.DoesNotContain("12.5000", sample);

        // Without an openid the list reports a parameter error, and a non-WeChat browser is
        // refused even with a valid list URL.
        Assert.Contains("参数错误", await phone.GetStringAsync("/weixin/ucard/consumeList.aspx?wid=3&m=0"));
        Assert.Contains("请在微信客户端打开链接", await site.Browser("Mozilla/5.0 (X11; Linux x86_64)").GetStringAsync(list));
    }

    [Fact]
    public async Task PointsItemsAndVipPrivileges()
    {
        var phone = site.Browser();
        string items = await phone.GetStringAsync("/weixin/ucard/junkyardadd.aspx?wid=3&openid=o-sample-member");
        // The 200-point item must come before the 1500-point one, and the withdrawn item is not
        // offered at all.
        Assert.True(items.IndexOf("<td>电子体温计</td>  <td>200</td>") < items.IndexOf("<td>血压计</td>  <td>1500</td>"));
        Assert.DoesNotContain("已停兑的口罩", items);

        Assert.Contains("<td>免费体检</td>  <td>2</td> <td>1</td>", await phone.GetStringAsync("/weixin/ucard/tequan.aspx?wid=3&openid=o-sample-member"));
        // A known account with an openid that has no member data gets the no-user message, while a
        // missing openid is a parameter error.
        Assert.Contains("无用户数据", await phone.GetStringAsync("/weixin/ucard/tequan.aspx?wid=3&openid=o-other"));
        Assert.Contains("参数错误", await phone.GetStringAsync("/weixin/ucard/tequan.aspx?wid=3"));
    }

    [Fact]
    public async Task QuestionEntryOpensTheAskPageWithNickname()
    {
        string asks = await Location(site.Browser(redirects: false), "/weixin/ucard/skipPage.aspx?wid=3&code=ask1");
        // skipPage resolves the code to an openid and forwards to the ask page with a nickname;
        // the regex anchors the path and requires an openid beginning with o.
        Assert.Matches("^/sytaren/Question/Asks.aspx\\?wid=3&openid=o[^&]+&nickname=微信用户", asks);
        Assert.Contains("咨询科室", await site.Browser().GetStringAsync(asks));
    }

    [Fact]
    public async Task MallListsProductsAndShowsOne()
    {
        var phone = site.Browser();
        string list = await phone.GetStringAsync("/shop/list1.aspx?wid=3&openid=o-sample-member");
        Assert.Contains("<title>医院服务号微商城</title>", list);
        // Query separators in the link are HTML-encoded as &amp;, and the price keeps four
        // decimals.
        Assert.Contains("<a href=\"detail1.aspx?wid=3&amp;openid=o-sample-member&amp;id=2\">医用口罩（50只）</a> ￥25.0000", list);

        string detail = await phone.GetStringAsync("/shop/detail1.aspx?wid=3&openid=o-sample-member&id=2");
        Assert.Contains("<p>一次性医用外科口罩</p>", detail);
        Assert.Contains("list1.aspx?wid=3&amp;openid=o-sample-member", detail);

        // An unknown product id gets the not-exists message even without an openid, account 68 has
        // no mall template, and no parameters at all is a parameter error.
        Assert.Contains("该商品不存在！", await phone.GetStringAsync("/shop/detail1.aspx?wid=3&id=99"));
        Assert.Contains("不存在该帐号或者该帐号尚未设置模版！", await phone.GetStringAsync("/shop/list1.aspx?wid=68"));
        Assert.Contains("参数错误！", await phone.GetStringAsync("/shop/list1.aspx"));
    }

    [Fact]
    public async Task WeiboSignInGivesUserInfo()
    {
        var browser = site.Browser();
        string info = await browser.GetStringAsync("/api/oauth/sina/result.aspx?code=wb1");
        // Fixes only the shape of the JSON: a numeric openid, a nick with a four-digit suffix and
        // one of three sex values, so any generated user passes.
        Assert.Matches("\"ret\": \"0\", .*\"oauth_name\": \"sina\", .*\"oauth_openid\": \"(\\d+)\", \"nick\": \"微博用户\\d{4}\", .*\"sex\": \"(男|女|保密)\"", info);

        // A fresh browser has no token for result_json, and result without a code fails
        // authorization.
        Assert.Contains("Access Token已过期或不存在", await site.Browser().GetStringAsync("/api/oauth/sina/result_json.aspx"));
        Assert.Contains("微博授权失败", await site.Browser().GetStringAsync("/api/oauth/sina/result.aspx"));
    }
}
