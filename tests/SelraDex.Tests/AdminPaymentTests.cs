/*
 * Drives the back office's payment, fee-category, follower and reconciliation pages over HTTP as
 * the signed-in administrator, then checks their effects directly in the SelraDex and THIS4_HIS
 * databases. Each step fetches a page and posts its form back through Site.Post, naming either a
 * postback event target or a submit button. The results are read back with Scalar, Money or Row.
 * Counter payments go through Pay, which posts the pay code and, while that request is still
 * running, settles the matching order in orders.json under the run folder. Category, Ledger and
 * Statement seed fee categories, ledger rows and bill rows. Because the tests share one site
 * through the "site" collection, queries pick the newest row or filter on a freshly drawn id.
 */
using System.Net;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

namespace SelraDex.Tests;

/// <summary>
/// Back office, as a signed-in administrator: followers, counter payments by the customer's pay code,
/// reconciliation, fee categories and their grants. WeChat Pay answers unpaid (micropay USERPAYING);
/// a test pays or declines the order in the WeChat stand-in's orders.json while the counter page polls it.
/// </summary>
[Collection("site")]
public class AdminPaymentTests(Site site)
{
    /// <summary>
    /// Prefix for every back-office page used here. Form actions read from a page are relative to
    /// it, which is why Pay and the unpaid case join it to the decoded action.
    /// </summary>
    private const string Cm = "/admin/custommanage/";

    /// <summary>
    /// A two-step card top-up. Posting the card number with __EVENTTARGET txtZYH runs the page's
    /// card lookup, which fills the name. The amount is then submitted with the button, and the
    /// confirmation is paid through Pay. The counter flow writes a flag '6' ledger row and credits
    /// the HIS card balance.
    /// </summary>
    [Fact]
    public async Task CounterTopsUpACardByThePatientsPayCode()
    {
        var admin = await site.Admin();
        // The balance is read before paying, so the credit can be checked as a difference rather
        // than an absolute value.
        decimal before = Money("THIS4_HIS", "select yjye from YY_JZBRK where cardno='10000001'");
        string page = await admin.GetStringAsync(Cm + "jiuzhenkachongzhi.aspx");
        page = await Site.Post(admin, Cm + "jiuzhenkachongzhi.aspx", page, new() { ["__EVENTTARGET"] = "txtZYH", ["txtZYH"] = "10000001" });
        Assert.Contains("value=\"张三\"", page);

        string confirm = await Site.Post(admin, Cm + "jiuzhenkachongzhi.aspx", page, new() { ["txtCZJE"] = "123", ["btnSubmit"] = "下一步" });
        Assert.Contains("金额 123.00 元", confirm);
        // The amount passes through three units here. The form takes 123 in yuan, while Pay
        // matches the order by total_fee in fen, so it gets 12300 (123 × 100).
        string done = await Pay(admin, confirm, 12300, "SUCCESS");

        Assert.Contains("就诊卡充值付款信息", done);
        Assert.Contains("金额：123.00 元", done);
        // Columns come back in select order. Index 0 is totalje, index 2 is the remark that should
        // carry the transaction id, and index 3 is the trade number the list page must show.
        var row = Row("select totalje, flag, remark, tradeno from YY_JZKCZ where cardno='10000001' and flag='6' order by id desc");
        Assert.Equal(123m, Convert.ToDecimal(row[0]));
        // Pay builds every successful transaction id as PaidTransaction plus six random digits. A
        // remark that contains the prefix therefore shows that the paid transaction id was written
        // back.
        Assert.Contains(PaidTransaction, (string)row[2]);
        Assert.Equal(before + 123m, Money("THIS4_HIS", "select yjye from YY_JZBRK where cardno='10000001'"));
        // Rows are ordered by xh descending, so the query takes the newest HIS deposit line with
        // this memo. Lines left by earlier tests are skipped that way.
        Assert.Equal(123m, Money("THIS4_HIS", "select jje from YY_JZBRYJK where memo='微信支付充入' order by xh desc"));
        Assert.Contains((string)row[3], await admin.GetStringAsync(Cm + "jiuzhenkachongzhilist.aspx"));

        // a patient without an open card account: the payment is recorded, nothing is credited
        int patid = Random.Shared.Next(500000, 900000);
        // The patid is drawn at random from 500000 to 899999, which keeps card 'C'+patid apart
        // from other rows. The SQL builds the blh and card number with ||. No YY_JZBRK row is
        // inserted, so this patient has no card account.
        site.Execute("THIS4_HIS", "insert into SF_BRXXK(patid,blh,hzxm,cardno,cardtype,sfzh,sex,lxdh) values($p,'MZ'||$p,'陈七','C'||$p,'1','','男','')", ("$p", patid));
        // The name step is skipped by opening the confirmation page with its query directly. Here
        // czje is in fen: 1200 becomes 12 yuan in the ledger assertion below.
        string bare = Cm + "jzkczconfirm.aspx?cardno=C" + patid + "&cardname=" + Uri.EscapeDataString("陈七") + "&lxdh=x&czje=1200&entertype=7";
        Assert.Contains("就诊卡充值付款信息", await Pay(admin, await admin.GetStringAsync(bare), 1200, "SUCCESS"));
        Assert.Equal(12m, Money("SelraDex", "select totalje from YY_JZKCZ where cardno=$c and flag='6'", ("$c", "C" + patid)));
        // No YY_SKZFGZINFO row exists for the new card, which shows the payment was only recorded
        // and nothing was credited.
        Assert.Equal(0L, site.Scalar("SelraDex", "select count(*) from YY_SKZFGZINFO where cardno=$c", ("$c", "C" + patid)));
    }

    /// <summary>
    /// The inpatient deposit is taken in fen: 45600 fen arrives as 456 yuan, both in the flag '7'
    /// ledger row and in the HIS ZYB_BRYJK line.
    /// </summary>
    [Fact]
    public async Task CounterTakesAnInpatientDepositAndADeclinedPayCodeEndsOnTheFailurePage()
    {
        var admin = await site.Admin();
        string url = Cm + "jzkczconfirm.aspx?cardno=ZY0001&cardname=" + Uri.EscapeDataString("李四") + "&lxdh=x&czje=45600&entertype=8";
        string done = await Pay(admin, await admin.GetStringAsync(url), 45600, "SUCCESS");

        Assert.Contains("住院费用付款信息", done);
        Assert.Equal(456m, Money("SelraDex", "select totalje from YY_JZKCZ where cardno='ZY0001' and flag='7' order by id desc"));
        Assert.Equal(456m, Money("THIS4_HIS", "select jje from ZYB_BRYJK where czyh='55555' and memo='微信收金额' order by xh desc"));
        Assert.Contains("ZY0001", await admin.GetStringAsync(Cm + "zhuyuanchongzhilist.aspx"));

        // The ledger is counted before the declined payment. An equal count afterwards shows that
        // a PAYERROR order adds no YY_JZKCZ row.
        long rows = (long)site.Scalar("SelraDex", "select count(*) from YY_JZKCZ");
        // Each case uses its own amount (45700, then 45800). Pay picks an order only by USERPAYING
        // state and total_fee, so distinct amounts keep it from settling another case's order.
        string failed = await Pay(admin, await admin.GetStringAsync(url.Replace("45600", "45700")), 45700, "PAYERROR");
        Assert.Contains("支付失败", failed);
        Assert.Contains("zhuyuanchongzhilist.aspx", failed);
        Assert.Equal(rows, (long)site.Scalar("SelraDex", "select count(*) from YY_JZKCZ"));

        // a pay code the customer never confirms: after the page's ten queries it ends on the failure page too
        string unpaid = await admin.GetStringAsync(url.Replace("45600", "45800"));
        // The action is HTML-decoded because the form's query string comes back entity-encoded.
        // This case posts without Pay, so nothing in orders.json ever leaves USERPAYING.
        string action = WebUtility.HtmlDecode(Regex.Match(unpaid, "<form[^>]*action=\"([^\"]*)\"").Groups[1].Value);
        Assert.Contains("支付失败", await Site.Post(admin, Cm + action, unpaid, new() { ["auth_code"] = "134567890123456789", ["submit"] = "收款" }));
    }

    [Fact]
    public async Task CardTopUpRefusesBadAmountsAndUnknownCards()
    {
        var admin = await site.Admin();
        string page = await admin.GetStringAsync(Cm + "jiuzhenkachongzhi.aspx");
        // A card number with no patient behind it is refused at the lookup postback itself.
        Assert.Contains("该卡信息查询不到，是无效卡！", await Site.Post(admin, Cm + "jiuzhenkachongzhi.aspx", page, new() { ["__EVENTTARGET"] = "txtZYH", ["txtZYH"] = "99999999" }));
        // The base fields are copied for each post by new(card) before txtCZJE is added. The 1001,
        // 10.5 and 1000 cases show the amount must be a whole number no greater than 1000 yuan,
        // with 1000 itself accepted.
        var card = new Dictionary<string, string> { ["txtZYH"] = "10000001", ["txtHZXM"] = "张三", ["btnSubmit"] = "下一步" };
        Assert.Contains("单次缴费金额不能大于1000元！", await Site.Post(admin, Cm + "jiuzhenkachongzhi.aspx", page, new(card) { ["txtCZJE"] = "1001" }));
        Assert.Contains("交费金额必须为整数！", await Site.Post(admin, Cm + "jiuzhenkachongzhi.aspx", page, new(card) { ["txtCZJE"] = "10.5" }));
        Assert.Contains("金额 1000.00 元", await Site.Post(admin, Cm + "jiuzhenkachongzhi.aspx", page, new(card) { ["txtCZJE"] = "1000" }));

        // a card without a balance record gets one, whatever the patient's name holds
        site.Execute("THIS4_HIS", "insert into SF_BRXXK(patid,hzxm,cardno,lxdh) values(77001,'O''Neil','77001001','13900000000')");
        // The lookup on a card that has a patient but no balance row creates a YY_JZBRK row. The
        // name is inserted with a doubled quote in the SQL literal, and it must be stored with the
        // single apostrophe intact.
        Assert.Contains("77001001", await Site.Post(admin, Cm + "jiuzhenkachongzhi.aspx", page, new() { ["__EVENTTARGET"] = "txtZYH", ["txtZYH"] = "77001001" }));
        Assert.Equal("O'Neil", site.Scalar("THIS4_HIS", "select hzxm from YY_JZBRK where cardno='77001001'"));
    }

    /// <summary>
    /// Only categories granted to the signed-in user are offered. Category seeds one category with
    /// a YY_SFLXSQ grant for user 1 and one without, and the page is checked for both.
    /// </summary>
    [Fact]
    public async Task CashierCollectsAFeeCategoryGrantedToHim()
    {
        var admin = await site.Admin();
        long granted = Category("病历复印", true), other = Category("体检加项", false);
        string page = await admin.GetStringAsync(Cm + "weixinjiaofei.aspx");
        Assert.Contains(">病历复印</option>", page);
        Assert.DoesNotContain("体检加项", page);

        // ddlSsks carries the category id. It ends up in the ledger row's sfxmlx, which the later
        // query filters on.
        string confirm = await Site.Post(admin, Cm + "weixinjiaofei.aspx", page,
            new() { ["ddlSsks"] = granted.ToString(), ["txtZYH"] = "10000003", ["txtHZXM"] = "王五", ["txtCZJE"] = "7", ["btnSubmit"] = "下一步" });
        // 700 fen is the 7 yuan entered in txtCZJE.
        string done = await Pay(admin, confirm, 700, "SUCCESS");

        Assert.Contains("微信付款信息", done);
        Assert.Equal(7m, Money("SelraDex", "select totalje from YY_JZKCZ where flag='10' and sfxmlx=$s order by id desc", ("$s", granted.ToString())));
        // A flag '10' row is seeded under the ungranted category. The list must leave it out, so
        // the listing is filtered by the user's grants and not just by flag.
        site.Execute("SelraDex", "insert into YY_JZKCZ(tradeno,cardno,cardname,totalje,flag,remark,createdate,issender,sfxmlx) values('T','10000004','赵六',9,'10','',$t,9,$s)",
            ("$t", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")), ("$s", other.ToString()));
        string list = await admin.GetStringAsync(Cm + "weixinjiaofeilist.aspx");
        Assert.Contains("微信刷卡支付：" + PaidTransaction, list);
        Assert.DoesNotContain("赵六", list);
        // This page's single-payment limit is 1000000 yuan, not the 1000 of the card top-up page.
        Assert.Contains("单次缴费金额不能大于1000000元！", await Site.Post(admin, Cm + "weixinjiaofei.aspx", page,
            new() { ["ddlSsks"] = granted.ToString(), ["txtZYH"] = "10000003", ["txtCZJE"] = "1000001", ["btnSubmit"] = "下一步" }));
    }

    /// <summary>
    /// Builds a two-level category tree through the edit page, fetching a fresh form before each
    /// post. A child added under a top-level parent lands on CLASS_LAYER 2.
    /// </summary>
    [Fact]
    public async Task AdministratorKeepsATreeOfFeeCategories()
    {
        var admin = await site.Admin();
        string edit = await admin.GetStringAsync(Cm + "shoufeileixingedit.aspx?action=Add");
        Assert.Contains("添加收费类型成功！", await Site.Post(admin, Cm + "shoufeileixingedit.aspx?action=Add", edit,
            new() { ["ddlParentId"] = "0", ["txtksmc"] = "检验类", ["txtSortId"] = "5", ["btnSubmit"] = "提交" }));
        long parent = (long)site.Scalar("SelraDex", "select SFLXID from YY_SFLX where SFLXNAME='检验类'");
        edit = await admin.GetStringAsync(Cm + "shoufeileixingedit.aspx?action=Add");
        Assert.Contains("添加收费类型成功！", await Site.Post(admin, Cm + "shoufeileixingedit.aspx?action=Add", edit,
            new() { ["ddlParentId"] = parent.ToString(), ["txtksmc"] = "血液检验", ["txtSortId"] = "1", ["cbIsLock"] = "on", ["btnSubmit"] = "提交" }));
        // The layer is not posted; the page derives it from the chosen parent.
        Assert.Equal(2L, site.Scalar("SelraDex", "select CLASS_LAYER from YY_SFLX where SFLXNAME='血液检验'"));

        string list = await admin.GetStringAsync(Cm + "shoufeileixinglist.aspx");
        // The list must render the parent, then a folder-line marker, then the child, then the
        // locked label that cbIsLock produced.
        Assert.Matches("检验类[\\s\\S]*folder-line[\\s\\S]*血液检验[\\s\\S]*停用", list);
        long child = (long)site.Scalar("SelraDex", "select SFLXID from YY_SFLX where SFLXNAME='血液检验'");
        string url = Cm + "shoufeileixingedit.aspx?action=Edit&SFLXID=" + child;
        // The edit posts without cbIsLock. The ISDEL of '0' checked next shows that an unchecked
        // box clears the lock the child was created with.
        Assert.Contains("修改收费类型成功！", await Site.Post(admin, url, await admin.GetStringAsync(url),
            new() { ["ddlParentId"] = parent.ToString(), ["txtksmc"] = "血常规", ["txtSortId"] = "1", ["btnSubmit"] = "提交" }));
        Assert.Equal("0", site.Scalar("SelraDex", "select ISDEL from YY_SFLX where SFLXNAME='血常规'"));
    }

    /// <summary>
    /// Granting takes a postback on ddlSsks to pick the category first, then a submit naming the
    /// cashier. Option value 1 is the same user id that Category grants to.
    /// </summary>
    [Fact]
    public async Task AdministratorGrantsAFeeCategoryToACashier()
    {
        var admin = await site.Admin();
        long category = Category("挂号补费", false);
        string edit = await admin.GetStringAsync(Cm + "shoufeishouquanedit.aspx?action=Add");
        Assert.Contains(">管理员</option>", edit);
        edit = await Site.Post(admin, Cm + "shoufeishouquanedit.aspx?action=Add", edit, new() { ["__EVENTTARGET"] = "ddlSsks", ["ddlSsks"] = category.ToString() });
        Assert.Contains("添加收费授权信息成功！", await Site.Post(admin, Cm + "shoufeishouquanedit.aspx?action=Add", edit, new() { ["ddlZhuanjia"] = "1", ["btnSubmit"] = "提交" }));

        string list = await admin.GetStringAsync(Cm + "shoufeishouquan.aspx?keshiid=" + category);
        // The grant list for the category shows the category name followed, in its row, by the
        // granted user's name.
        Assert.Matches("挂号补费</td><td>[^<]*管理员", list);
        // Once granted, the category appears as an option on the fee collection page.
        Assert.Contains(">挂号补费</option>", await admin.GetStringAsync(Cm + "weixinjiaofei.aspx"));
    }

    [Fact]
    public async Task FollowersAreSyncedAndTaggedWithTheDepartmentsOfTheirCards()
    {
        // The openid gets eight hex characters from a new Guid, so it is unique per run. Its last
        // four characters are later used as the search keyword.
        string openid = "oFollow" + Guid.NewGuid().ToString("N")[..8];
        string path = Path.Combine(site.RunFolder, "weixin", "followers.json");
        // The openid is appended to any followers.json already there rather than replacing it, so
        // entries from other tests survive.
        var followers = File.Exists(path) ? JsonNode.Parse(File.ReadAllText(path)).AsArray() : new JsonArray();
        followers.Add(openid);
        File.WriteAllText(path, followers.ToJsonString());
        site.Execute("SelraDex", "insert into YY_UserMain(wid,openid,nicheng,xingming,yytel,createtime,isguanzhu) values(3,$o,'n','张三','13800000001','','1')", ("$o", openid));
        // The follower is bound to card 10000001 through YY_UserDetail. The tagging step later
        // derives the follower's department from that card.
        site.Execute("SelraDex", "insert into YY_UserDetail(mainid,relation,cardtype,cardno,cardname,sfzno,lxdh,lxdz,isdel) select id,'本人','就诊卡','10000001','张三','','','','0' from YY_UserMain where openid=$o", ("$o", openid));
        var admin = await site.Admin();

        string sync = await admin.GetStringAsync(Cm + "synCusInfo.aspx");
        // Both sync postbacks are posted from the same fetched page, btnGZZ before btnNC. The
        // customer list's btnUpdatePerson postback then does the tagging.
        await Site.Post(admin, Cm + "synCusInfo.aspx", sync, new() { ["__EVENTTARGET"] = "btnGZZ" });
        await Site.Post(admin, Cm + "synCusInfo.aspx", sync, new() { ["__EVENTTARGET"] = "btnNC" });
        string list = await admin.GetStringAsync(Cm + "CustomList.aspx");
        await Site.Post(admin, Cm + "CustomList.aspx", list, new() { ["__EVENTTARGET"] = "btnUpdatePerson" });

        string tagged = await admin.GetStringAsync(Cm + "CustomList.aspx?keshiid=0101&keywords=" + openid[^4..]);
        // The listed nickname is the fixed prefix plus the openid's last four characters. The
        // department column ends with a comma after 0101, and the row ends with the subscription
        // flag 1.
        Assert.Matches(openid + "</td><td>微信用户" + openid[^4..] + "</td><td>张三</td><td>13800000001</td><td>0101,</td><td>1", tagged);
        // Filtering on a department the card does not map to must drop the follower.
        Assert.DoesNotContain(openid, await admin.GetStringAsync(Cm + "CustomList.aspx?keshiid=0999"));
    }

    [Fact]
    public async Task ReconciliationSetsTheLedgerTheStatementAndTheHisSideBySideByDay()
    {
        // two past days: the 3rd matches on all sides, the 4th misses the HIS posting; a refund of 20, taken 15 from T1 and 5 from T0,
        // is netted off by the part each row refunded (each row holds the whole 20, as the refund pages write it)
        Ledger("2025-03-03 10:00:00", "1", "就诊卡充值，财付通订单号：T1", 50m);
        // Refund rows keep the whole refund in totalje and the part each row refunded in issender.
        // For the 3rd this gives 50 − (15 + 5) = 30, which both daily views must show.
        Ledger("2025-03-03 11:00:00", "9", "就诊卡退费，财付通订单号：T1", 20m, 15m);
        Ledger("2025-03-03 11:00:00", "9", "就诊卡退费，财付通订单号：T0", 20m, 5m);
        Ledger("2025-03-04 09:00:00", "7", "刷卡支付住院预交金，财付通订单号：T2", 80m);
        Statement("2025-03-03 10:00:01", "SUCCESS", 50m, 0m, "就诊卡充值");
        Statement("2025-03-03 11:00:01", "REFUND", 0m, 20m, "就诊卡充值");
        Statement("2025-03-04 09:00:01", "SUCCESS", 80m, 0m, "住院预交金");
        // The HIS side gets 50 in and 20 out on the 3rd, so it also nets to 30. The lrrq values
        // use the yyyyMMddHH:mm:ss form. The 4th gets no HIS line, which is what makes that day
        // abnormal.
        site.Execute("THIS4_HIS", "insert into YY_JZBRYJK(jzxh,czyh,czym,lrrq,jje,dje,memo) values(2,'888888','微信支付','2025030310:00:02',50,0,'微信支付充入'),(2,'888888','微信支付','2025030311:00:02',0,20,'微信支付退费')");
        var admin = await site.Admin();

        string days = await admin.GetStringAsync(Cm + "weixinbill.aspx?starttime=2025-03-03&endtime=2025-03-04");
        // Day row columns: ledger net 30.00, statement net 30.00 (50 paid − 20 refunded), and HIS
        // 30.0000, so the day is marked normal. On the 4th, 80/80 against HIS 0 is marked
        // abnormal.
        Assert.Matches("20250303</a></td><td>30.00</td><td>30.00</td><td>30.0000</td><td style='color: #0000FF'>正常", days);
        Assert.Matches("20250304</a></td><td>80.00</td><td>80.00</td><td>0</td><td style='color: #FF0000'>异常", days);
        string detail = await admin.GetStringAsync(Cm + "weixinbilldetail.aspx?time=20250303");
        Assert.Contains("<td>就诊卡充值</td><td>50.00</td>", detail);
        Assert.Contains("<td>退费</td><td>-20.00</td>", detail);
        Assert.Contains("<td>就诊卡充值</td><td>30.00</td><td>门诊预交金</td><td>30.0000</td>", detail);

        string finance = await admin.GetStringAsync(Cm + "wxbill.aspx?starttime=2025-03-03&endtime=2025-03-04");
        // The finance view splits each side into in, out and net: ledger 50/20/30, then HIS
        // 50/20/30. The last figure is 30 again, and the day is normal.
        Assert.Matches("20250303</a></td><td>50.00</td><td>20.00</td><td>30.00</td><td>50.0000</td><td>20.0000</td><td>30.0000</td><td>0.0000</td><td>0.0000</td><td>0.0000</td><td>30.0000</td><td style='color: #0000FF'>正常", finance);
        Assert.Contains("20250304</a></td><td>80.00</td><td>0.00</td><td>80.00</td><td>0</td>", finance);
        Assert.Matches("<td>2025030311:00:02</td><td>10000003</td><td>王五</td><td>0.0000</td><td>20.0000</td><td>微信支付退费</td><td>[^<]*</td><td>退款单</td><td>REFUND</td>",
            await admin.GetStringAsync(Cm + "wxbilldetail.aspx?time=20250303"));

        // The export bypasses Site.Post. Fields resends every input name/value pair scraped from
        // the page with __EVENTTARGET set to export, and the raw response is kept for its headers.
        var export = await admin.PostAsync(Cm + "wxbill.aspx?starttime=2025-03-03&endtime=2025-03-04",
            new FormUrlEncodedContent(Fields(finance, "export")));
        Assert.Equal("application/ms-excel", export.Content.Headers.ContentType.MediaType);
        Assert.Contains("attachment", export.Content.Headers.ContentDisposition.ToString());
        string sheet = System.Text.Encoding.UTF8.GetString(await export.Content.ReadAsByteArrayAsync());
        Assert.Contains("20250304", sheet);
        // The sheet must not contain the page's view state, which shows the response is the export
        // itself and not the re-rendered page.
        Assert.DoesNotContain("__VIEWSTATE", sheet);
    }

    /// <summary>
    /// Prefix of every transaction id Pay writes for a successful order.
    /// </summary>
    private const string PaidTransaction = "4200999";

    /// <summary>
    /// Scans the pay code on the counter page, and while the page polls WeChat Pay, settles the order of that amount as the
    /// customer would: trade_state SUCCESS with a transaction id, or PAYERROR.
    /// </summary>
    private async Task<string> Pay(HttpClient admin, string confirm, int fen, string state)
    {
        // The pay-code post is started without awaiting it, so the loop below can settle the order
        // while the page is still waiting on WeChat Pay. The loop runs at most 150 rounds of 200
        // ms, about 30 seconds, and stops as soon as the page returns.
        string action = WebUtility.HtmlDecode(Regex.Match(confirm, "<form[^>]*action=\"([^\"]*)\"").Groups[1].Value);
        Task<string> page = Site.Post(admin, Cm + action, confirm, new() { ["auth_code"] = "134567890123456789", ["submit"] = "收款" });
        string path = Path.Combine(site.RunFolder, "weixin", "orders.json");
        string transaction = PaidTransaction + Random.Shared.Next(100000, 999999);
        for (int i = 0; i < 150 && !page.IsCompleted; i++)
        {
            await Task.Delay(200);
            var orders = File.Exists(path) ? JsonNode.Parse(File.ReadAllText(path)).AsObject() : new JsonObject();
            // The order is picked as the first USERPAYING order whose total_fee in fen equals the
            // amount. Once settled, its state changes, so later rounds do not touch it again.
            var order = orders.Select(p => p.Value.AsObject()).FirstOrDefault(o => (string)o["trade_state"] == "USERPAYING" && (int)o["total_fee"] == fen);
            if (order != null)
            {
                order["trade_state"] = state;
                // Only SUCCESS gets a transaction id, the PaidTransaction prefix plus six random
                // digits. PAYERROR leaves it empty.
                order["transaction_id"] = state == "SUCCESS" ? transaction : "";
                order["time_end"] = DateTime.Now.ToString("yyyyMMddHHmmss");
                // The whole JSON goes to a side file that is then moved over orders.json. The file
                // is replaced in one step rather than rewritten in place while the page may be
                // reading it.
                File.WriteAllText(path + ".new", orders.ToJsonString());
                File.Move(path + ".new", path, true);
            }
        }
        // If the rounds run out, this still waits for the page's own answer.
        return await page;
    }

    private static Dictionary<string, string> Fields(string html, string target)
    {
        var form = new Dictionary<string, string>();
        // The pattern needs name before value inside one tag. Inputs written the other way round,
        // or without a value, are skipped, and a repeated name keeps its last value.
        foreach (Match input in Regex.Matches(html, "<input[^>]*name=\"([^\"]*)\"[^>]*value=\"([^\"]*)\"[^>]*>"))
        {
            form[input.Groups[1].Value] = WebUtility.HtmlDecode(input.Groups[2].Value);
        }
        form["__EVENTTARGET"] = target;
        return form;
    }

    /// <summary>
    /// Seeds a top-level category (PARENTID 0, layer 1) and reads its id back by name. With
    /// grantToAdmin, it also grants the category to user 1 under the administrator's name.
    /// </summary>
    private long Category(string name, bool grantToAdmin)
    {
        site.Execute("SelraDex", "insert into YY_SFLX(SFLXNAME,PARENTID,CLASS_LAYER,SORT_ID,ISDEL,REMARK) values($n,0,1,9,'0','')", ("$n", name));
        long id = (long)site.Scalar("SelraDex", "select SFLXID from YY_SFLX where SFLXNAME=$n", ("$n", name));
        if (grantToAdmin)
        {
            site.Execute("SelraDex", "insert into YY_SFLXSQ(SFLEID,USERID,USERNAME,ISDEL) values($c,1,'管理员','0')", ("$c", id));
        }
        return id;
    }

    /// <summary>
    /// Every ledger row uses trade number 'T' and card 10000003. The refunded argument lands in
    /// issender, and its default of 0 stands for rows with nothing refunded.
    /// </summary>
    private void Ledger(string time, string flag, string remark, decimal je, decimal refunded = 0) =>
        site.Execute("SelraDex", "insert into YY_JZKCZ(tradeno,cardno,cardname,totalje,flag,remark,createdate,issender) values('T',$c,'王五',$j,$f,$r,$t,$i)",
            ("$c", "10000003"), ("$j", je), ("$f", flag), ("$r", remark), ("$t", time), ("$i", refunded));

    /// <summary>
    /// The time gets ".000" appended as milliseconds. bzdatapacket is labelled as a refund slip for
    /// REFUND rows and as a receipt otherwise.
    /// </summary>
    private void Statement(string time, string status, decimal total, decimal refund, string product) =>
        site.Execute("SelraDex", "insert into YY_WXBILL(tradetime,tradestatus,totalmoney,refundmoney,productname,bzdatapacket) values($t,$s,$m,$r,$p,$b)",
            ("$t", time + ".000"), ("$s", status), ("$m", total), ("$r", refund), ("$p", product), ("$b", status == "REFUND" ? "退款单" : "收款单"));

    /// <summary>
    /// Returns the first row's columns in select order and fails the test if the query yields no
    /// row. Connection, command and reader are disposed on return.
    /// </summary>
    private object[] Row(string sql)
    {
        using var connection = site.Db("SelraDex");
        using var command = connection.CreateCommand();
        command.CommandText = sql;
        using var reader = command.ExecuteReader();
        Assert.True(reader.Read());
        var values = new object[reader.FieldCount];
        reader.GetValues(values);
        return values;
    }

    private decimal Money(string catalog, string sql, params (string, object)[] parameters) => Convert.ToDecimal(site.Scalar(catalog, sql, parameters));
}
