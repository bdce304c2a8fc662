using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace SelraDex.Tests;

/// <summary>
/// Card top-up and its booking on the pay notify, inpatient deposit, self-refund, balance and history,
/// the disabled flows, insurance payment and the insurance platform's fee-list pull. WeChat Pay answers unpaid;
/// the tests pay an order in the WeChat stand-in's orders.json (format: stubs/WeiXin/Program.cs) and post the pay server's notify.
/// </summary>
[Collection("site")]
public class PaymentTests(Site site)
{
    /// <summary>
    /// Seed for patient ids, a random multiple of 100 between 100000 and 899900, so runs against a
    /// kept database are unlikely to reuse ids; for example Next returning 1234 gives 123400, and
    /// the first patient gets 123401.
    /// </summary>
    private static int next = Random.Shared.Next(1000, 9000) * 100;

    /// <summary>
    /// A new openid per test lets each test find its own orders in orders.json by sub_openid.
    /// </summary>
    private static string NewOpenid() => "oPay" + Guid.NewGuid().ToString("N")[..8];

    /// <summary>A new HIS patient with an outpatient card account holding the balance given; returns the card number.</summary>
    private string NewCard(string name, decimal balance)
    {
        // Interlocked keeps the ids distinct even if tests call this concurrently.
        int patid = Interlocked.Increment(ref next);
        // D7 pads to seven digits, so patid 123401 becomes card number "80123401".
        string cardno = "8" + patid.ToString("D7");
        site.Execute("THIS4_HIS", "insert into SF_BRXXK(patid,blh,hzxm,cardno,cardtype,sfzh,sex,lxdh) values($p,$b,$n,$c,'1','','男','')",
            ("$p", patid), ("$b", "MZ" + patid), ("$n", name), ("$c", cardno));
        // The account starts with both yjlj and yjye at the given balance and jlzt 0; the refund
        // test sets jlzt to 1 to get an account the site no longer treats as open.
        site.Execute("THIS4_HIS", "insert into YY_JZBRK(patid,hzxm,cardno,cardtype,czyh,yjlj,yjye,jlzt) values($p,$n,$c,'1','00',$m,$m,0)",
            ("$p", patid), ("$n", name), ("$c", cardno), ("$m", (double)balance));
        return cardno;
    }

    /// <summary>
    /// Registers a WeChat user and binds a card or inpatient number to it as the user's own (本人);
    /// calling it again for the same openid adds a further binding to the same user.
    /// </summary>
    private void Bind(string openid, string cardtype, string cardno, string cardname)
    {
        // Scalar gives null when no row matches, so the user row is created only once per openid.
        if (site.Scalar("SelraDex", "select id from YY_UserMain where openid=$o", ("$o", openid)) == null)
        {
            site.Execute("SelraDex", "insert into YY_UserMain(wid,openid,nicheng,sex,xingming,yytel,createtime,isguanzhu) values(3,$o,'n','',$n,'','','1')",
                ("$o", openid), ("$n", cardname));
        }
        // The insert-select takes the user id from the row found or just created above.
        site.Execute("SelraDex", "insert into YY_UserDetail(mainid,relation,cardtype,cardno,cardname,sfzno,lxdh,lxdz,isdel) select id,'本人',$t,$c,$n,'','','','0' from YY_UserMain where openid=$o",
            ("$o", openid), ("$t", cardtype), ("$c", cardno), ("$n", cardname));
    }

    /// <summary>
    /// Convert.ToDecimal turns a null scalar, such as a sum over no rows, into 0.
    /// </summary>
    private decimal Money(string catalog, string sql, params (string, object)[] p) => Convert.ToDecimal(site.Scalar(catalog, sql, p));

    /// <summary>
    /// Only the card name is escaped; openid and card number are generated ASCII and go in as they
    /// are.
    /// </summary>
    private static string Query(string cardno, string cardname, string openid) =>
        "openid=" + openid + "&cardno=" + cardno + "&wid=3&cardname=" + Uri.EscapeDataString(cardname);

    /// <summary>Tops the card up through JZKCZ → JsApiPayPage; returns the (unpaid) order.</summary>
    private async Task<JsonObject> OrderTopUp(string openid, string cardno, string cardname, int yuan)
    {
        // txtSFZ carries the amount in whole yuan, and the confirmation page must echo it followed
        // by 元.
        string page = await Site.Submit(site.Browser(), "/sytaren/jiaofeiguanli/JZKCZ.aspx?" + Query(cardno, cardname, openid) + "&cardtype=1",
            new() { ["txtSFZ"] = yuan.ToString(), ["btnPost"] = "充值" });
        Assert.Contains(yuan + "元", page);
        // One openid may place several top-ups, so the last one in file order is taken.
        return Orders().Last(o => (string)o["sub_openid"] == openid);
    }

    /// <summary>Pays the order, as only a test may, and posts the pay server's signed notify; returns its answer's return_code.</summary>
    private async Task<string> PayAndNotify(JsonObject order, bool pay = true)
    {
        string path = Path.Combine(site.RunFolder, "weixin", "orders.json");
        JsonObject orders = JsonNode.Parse(File.ReadAllText(path)).AsObject();
        JsonObject stored = orders[(string)order["out_trade_no"]].AsObject();
        if (pay && (string)stored["trade_state"] != "SUCCESS")
        {
            stored["trade_state"] = "SUCCESS";
            stored["time_end"] = DateTime.Now.ToString("yyyyMMddHHmmss");
        }
        // The transaction id is set only once, so repeated notifies for one order carry the same
        // id.
        if ((string)stored["transaction_id"] == "")
        {
            stored["transaction_id"] = "4200" + DateTime.Now.ToString("yyyyMMddHHmmss") + Random.Shared.Next(100000, 999999);
        }
        File.WriteAllText(path, orders.ToJsonString());
        var notify = new Dictionary<string, string> { ["return_code"] = "SUCCESS", ["result_code"] = "SUCCESS", ["nonce_str"] = Guid.NewGuid().ToString("N") };
        // Each notify field is copied from the stored order, so amount, attach and trade number
        // match what the site created.
        foreach (string key in new[] { "appid", "mch_id", "sub_appid", "sub_mch_id", "sub_openid", "trade_type", "total_fee", "transaction_id", "out_trade_no", "attach", "time_end" })
        {
            notify[key] = stored[key].ToString();
        }
        // The signature is computed before the sign key is added, so it covers every other field.
        notify["sign"] = Site.Sign(notify);
        string xml = new XElement("xml", notify.Select(p => new XElement(p.Key, p.Value))).ToString();
        // Only the path and query of notify_url are used, so the notify reaches the site under
        // test whatever host the order names.
        var response = await site.Browser("pay server").PostAsync(new Uri((string)stored["notify_url"]).PathAndQuery, new StringContent(xml, Encoding.UTF8, "text/xml"));
        return XElement.Parse(await response.Content.ReadAsStringAsync()).Element("return_code").Value;
    }

    private IEnumerable<JsonObject> Orders()
    {
        string path = Path.Combine(site.RunFolder, "weixin", "orders.json");
        // A missing file yields no orders, so the DoesNotContain checks hold before anything has
        // been ordered.
        return File.Exists(path) ? JsonNode.Parse(File.ReadAllText(path)).AsObject().Select(p => p.Value.AsObject()) : [];
    }

    [Fact]
    public async Task TopUpFromTheCardListIsBookedOnceWhenThePayServerNotifiesPayment()
    {
        // Balance 100 plus a 30 top-up should end at 130.
        string openid = NewOpenid(), card = NewCard("周一", 100m);
        Bind(openid, "就诊卡", card, "周一");

        string cards = await site.Browser().GetStringAsync("/sytaren/jiaofeiguanli/SelJZK.aspx?wid=3&openid=" + openid);
        Assert.Contains("<h3>选择就诊卡</h3>", cards);
        Assert.Contains("JZKCZ.aspx?openid=" + openid + "&cardno=" + card + "&wid=3", cards);
        Assert.Contains("当 前 余 额：100.00", await site.Browser().GetStringAsync("/sytaren/jiaofeiguanli/JZKCZ.aspx?" + Query(card, "周一", openid)));
        JsonObject order = await OrderTopUp(openid, card, "周一", 30);
        // total_fee is in fen (30 yuan → 3000) and attach is card|name|wid|type, with type 1 for a
        // card top-up and 2 for an inpatient deposit.
        Assert.Equal((3000, card + "|周一|3|1", "NOTPAY"), ((int)order["total_fee"], (string)order["attach"], (string)order["trade_state"]));

        // The same notify is posted twice; both must answer SUCCESS, yet the checks below expect
        // 130 and not 160.
        Assert.Equal("SUCCESS", await PayAndNotify(order));
        Assert.Equal("SUCCESS", await PayAndNotify(order));

        // a card whose patient is gone from the HIS by the notify: the payment is recorded, nothing credited
        string gone = NewCard("周零", 0m);
        JsonObject lost = await OrderTopUp(openid, gone, "周零", 10);
        // The patient row is deleted after ordering and before the notify arrives.
        site.Execute("THIS4_HIS", "delete from SF_BRXXK where cardno=$c", ("$c", gone));
        Assert.Equal("SUCCESS", await PayAndNotify(lost));
        Assert.Equal(1L, site.Scalar("SelraDex", "select count(*) from YY_JZKCZ where tradeno=$t", ("$t", (string)lost["out_trade_no"])));

        var tradeno = ("$t", (object)(string)order["out_trade_no"]);
        // issender starts at the full amount and later holds what is still refundable; the refund
        // test sees it fall to 0 and 20.
        Assert.Equal(1L, site.Scalar("SelraDex", "select count(*) from YY_JZKCZ where tradeno=$t and flag='1' and issender='30'", tradeno));
        Assert.Equal(130m, Money("THIS4_HIS", "select yjye from YY_JZBRK where cardno=$c", ("$c", card)));
        Assert.Equal(130m, Money("THIS4_HIS", "select yjlj from YY_JZBRK where cardno=$c", ("$c", card)));
        // A single deposit row of 30 is expected, and its yje is the running balance after the
        // top-up, 100 + 30 = 130.
        Assert.Equal(130m, Money("THIS4_HIS", "select sum(y.yje) from YY_JZBRYJK y join YY_JZBRK k on k.xh=y.jzxh where k.cardno=$c and y.memo='微信支付充入' and y.jje=30", ("$c", card)));
        Assert.Equal(30m, Money("THIS4_HIS", "select sum(paymoney) from YY_PAYDETAILK d join SF_BRXXK b on b.patid=d.patid where b.cardno=$c", ("$c", card)));
    }

    [Fact]
    public async Task TopUpRefusesTooLargeOrBrokenAmountsAndUnknownCardsAndBooksNoUnpaidOrder()
    {
        string openid = NewOpenid(), card = NewCard("周二", 10m);
        var patient = site.Browser();
        string url = "/sytaren/jiaofeiguanli/JZKCZ.aspx?" + Query(card, "周二", openid);
        // The cap is 1000 yuan per payment; 1001 is refused here, while exactly 1000 is ordered
        // further down.
        Assert.Contains("单次缴费金额不能大于1000元!", await Site.Submit(patient, url, new() { ["txtSFZ"] = "1001", ["btnPost"] = "充值" }));
        Assert.Contains("缴费金额必须大于0!", await Site.Submit(patient, url, new() { ["txtSFZ"] = "0", ["btnPost"] = "充值" }));
        Assert.Contains("缴费金额必须为整数!", await Site.Submit(patient, url, new() { ["txtSFZ"] = "12.5", ["btnPost"] = "充值" }));
        Assert.Contains("卡已不存在，请确认卡信息!", await Site.Submit(patient, "/sytaren/jiaofeiguanli/JZKCZ.aspx?" + Query("89999999", "无名", openid),
            new() { ["txtSFZ"] = "10", ["btnPost"] = "充值" }));
        Assert.DoesNotContain(Orders(), o => (string)o["sub_openid"] == openid);

        JsonObject order = await OrderTopUp(openid, card, "周二", 1000);
        // The order is left unpaid, so the notify is answered FAIL and neither booking nor balance
        // changes.
        Assert.Equal("FAIL", await PayAndNotify(order, pay: false));
        Assert.Equal(0L, site.Scalar("SelraDex", "select count(*) from YY_JZKCZ where tradeno=$t", ("$t", (string)order["out_trade_no"])));
        Assert.Equal(10m, Money("THIS4_HIS", "select yjye from YY_JZBRK where cardno=$c", ("$c", card)));
    }

    [Fact]
    public async Task InpatientDepositIsOrderedForThePatientInHospitalAndBookedOnNotify()
    {
        string openid = NewOpenid();
        Bind(openid, "住院号", "ZY0001", "李四");
        string list = await site.Browser().GetStringAsync("/sytaren/jiaofeiguanli/SelZYH.aspx?wid=3&openid=" + openid);
        Assert.Contains("../../chengshifuwu/zyhcz.aspx?openid=" + openid + "&cardno=ZY0001&wid=3", list);
        Assert.Contains("病区分床", list);
        // yje is the running deposit total of stay 1; the new deposit row must carry this plus
        // 200.5.
        decimal last = Money("THIS4_HIS", "select yje from ZYB_BRYJK where syxh=1 order by xh desc limit 1");
        // admitted today, nothing settled yet: the total is 0.00
        site.Execute("THIS4_HIS", "insert into ZY_BRSYK(syxh,patid,blh,hzxm,brzt,ryrq,bqdm) values(9301,1002,'ZY9301','李四',1,$r,'01')", ("$r", DateTime.Now.ToString("yyyyMMdd") + "08:30:00"));
        Bind(openid, "住院号", "ZY9301", "李四");
        // A fresh openid with no binding must not see the ward of the stay.
        Assert.DoesNotContain("内科一病区", await site.Browser().GetStringAsync("/chengshifuwu/zyhcz.aspx?" + Query("ZY0001", "李四", NewOpenid())));
        Assert.Contains("费用总金额：0.00", await site.Browser().GetStringAsync("/chengshifuwu/zyhcz.aspx?" + Query("ZY9301", "李四", openid)));

        // Deposits accept decimals, unlike top-ups, which must be whole yuan.
        string pay = await Site.Submit(site.Browser(), "/chengshifuwu/zyhcz.aspx?" + Query("ZY0001", "李四", openid) + "&cardtype=4",
            new() { ["txtSFZ"] = "200.5", ["btnPost"] = "交费" });
        Assert.Contains("内科一病区", pay);
        Assert.Contains("200.5元", pay);
        JsonObject order = Orders().Single(o => (string)o["sub_openid"] == openid);
        // 200.5 yuan is 20050 fen, and attach ends in 2 for a deposit.
        Assert.Equal((20050, "ZY0001|李四|3|2"), ((int)order["total_fee"], (string)order["attach"]));

        Assert.Equal("SUCCESS", await PayAndNotify(order));
        Assert.Equal("SUCCESS", await PayAndNotify(order));
        // The HIS deposit row points back to this booking through memo2, and only one such row may
        // exist after two notifies.
        long id = (long)site.Scalar("SelraDex", "select id from YY_JZKCZ where tradeno=$t and flag='2'", ("$t", (string)order["out_trade_no"]));
        Assert.Equal(1L, site.Scalar("THIS4_HIS", "select count(*) from ZYB_BRYJK where syxh=1 and memo='微信收金额' and czyh='55555' and memo2=$i", ("$i", id.ToString())));
        Assert.Equal(last + 200.5m, Money("THIS4_HIS", "select yje from ZYB_BRYJK where memo2=$i", ("$i", id.ToString())));
    }

    [Fact]
    public async Task DepositIsRefusedForAPatientNoLongerInHospitalOrANonNumericAmount()
    {
        string openid = NewOpenid();
        Bind(openid, "住院号", "ZY0002", "王五");
        // ZY0002 is bound but not in hospital, so it is left out of the list.
        Assert.DoesNotContain("ZY0002", await site.Browser().GetStringAsync("/sytaren/jiaofeiguanli/SelZYH.aspx?wid=3&openid=" + openid));

        var patient = site.Browser();
        Assert.Contains("没有查询到此病人的当前在院信息!", await Site.Submit(patient, "/chengshifuwu/zyhcz.aspx?" + Query("ZY0002", "王五", openid),
            new() { ["txtSFZ"] = "100", ["btnPost"] = "交费" }));
        Assert.Contains("缴费金额必须为数字!", await Site.Submit(patient, "/chengshifuwu/zyhcz.aspx?" + Query("ZY0001", "李四", openid),
            new() { ["txtSFZ"] = "abc", ["btnPost"] = "交费" }));
        // Neither refusal may create an order.
        Assert.DoesNotContain(Orders(), o => (string)o["sub_openid"] == openid);
    }

    [Fact]
    public async Task SelfRefundIsSplitAcrossThePaidTopUpsNewestFirst()
    {
        string openid = NewOpenid(), card = NewCard("周三", 0m);
        // Two paid top-ups of 30 then 40 leave a balance of 70, all of it paid through WeChat.
        JsonObject older = await OrderTopUp(openid, card, "周三", 30);
        await PayAndNotify(older);
        JsonObject newer = await OrderTopUp(openid, card, "周三", 40);
        await PayAndNotify(newer);
        var patient = site.Browser();

        string refund = await Site.Submit(patient, "/chengshifuwu/jzktfinput.aspx?wid=3&openid=" + openid, new() { ["txtCardno"] = card, ["btnPost"] = "退费" });
        Assert.Contains("当 前 余 额：70.00", refund);
        Assert.Contains("微信充值累计余额：70.00", refund);
        // The amount is posted back with the refund page just fetched.
        string confirm = await Site.Post(patient, "/chengshifuwu/jzktf.aspx?cardno=" + card + "&cardname=" + Uri.EscapeDataString("周三") + "&openid=" + openid + "&wid=3",
            refund, new() { ["txtSFZ"] = "50", ["btnPost"] = "退费" });
        Assert.Contains("50.00元", confirm);
        // The confirmation page carries the handler's form in hidden hid<field> inputs; they are
        // scraped and HTML-decoded so the Chinese name goes through unchanged.
        var fields = new[] { "total_fee", "jzkye", "cardname", "openid", "cardno" }.ToDictionary(f => f,
            f => WebUtility.HtmlDecode(Regex.Match(confirm, "id=\"hid" + f + "\"[^>]*value=\"([^\"]*)\"").Groups[1].Value));
        var answer = await patient.PostAsync("/chengshifuwu/jzktfddcl.ashx", new FormUrlEncodedContent(fields));

        // "0" is the handler's success answer.
        Assert.Equal("0", await answer.Content.ReadAsStringAsync());
        // Refunding 50 newest first takes all 40 of the newer top-up (issender 0) and 10 of the
        // older (issender 20 of 30), leaving 70 − 50 = 20 on the card.
        Assert.Equal(20m, Money("THIS4_HIS", "select yjye from YY_JZBRK where cardno=$c", ("$c", card)));
        Assert.Equal(0m, Money("SelraDex", "select issender from YY_JZKCZ where tradeno=$t", ("$t", (string)newer["out_trade_no"])));
        Assert.Equal(20m, Money("SelraDex", "select issender from YY_JZKCZ where tradeno=$t", ("$t", (string)older["out_trade_no"])));
        // One flag 3 row per top-up touched by the split.
        Assert.Equal(2L, site.Scalar("SelraDex", "select count(*) from YY_JZKCZ where cardno=$c and flag='3'", ("$c", card)));
        var refunds = Orders().Where(o => (string)o["sub_openid"] == openid).ToDictionary(o => (string)o["out_trade_no"], o => (int)o["refunds"][0]["refund_fee"]);
        Assert.Equal((4000, 1000), (refunds[(string)newer["out_trade_no"]], refunds[(string)older["out_trade_no"]]));
    }

    [Fact]
    public async Task RefundIsRefusedBeyondTopUpsOrBalanceOrForUnknownCardsAndRolledBackWhenWeChatPayRefuses()
    {
        string openid = NewOpenid(), card = NewCard("周四", 100m);
        await PayAndNotify(await OrderTopUp(openid, card, "周四", 30));
        var patient = site.Browser();
        string url = "/chengshifuwu/jzktf.aspx?cardno=" + card + "&cardname=" + Uri.EscapeDataString("周四") + "&openid=" + openid + "&wid=3";
        // The card holds 130 but only 30 came through WeChat, so 40 fails the top-up limit and 200
        // fails the balance limit.
        Assert.Contains("微信退费金额不能大于微信累计充值金额!", await Site.Submit(patient, url, new() { ["txtSFZ"] = "40", ["btnPost"] = "退费" }));
        Assert.Contains("退费金额不能大于就诊卡余额!", await Site.Submit(patient, url, new() { ["txtSFZ"] = "200", ["btnPost"] = "退费" }));
        Assert.Contains("退费金额必须大于0!", await Site.Submit(patient, url, new() { ["txtSFZ"] = "-10", ["btnPost"] = "退费" }));
        Assert.Contains("输入卡号有误,请重新输入!", await Site.Submit(patient, "/chengshifuwu/jzktfinput.aspx?wid=3&openid=" + openid,
            new() { ["txtCardno"] = "89999999", ["btnPost"] = "退费" }));

        // a top-up that WeChat Pay does not know: its refund fails and the hospital's rows are rolled back
        string unknown = NewCard("周五", 20m);
        // A paid-looking top-up row is inserted straight into SelraDex, with trade number 'X' plus
        // the card number, which never reaches orders.json.
        site.Execute("SelraDex", "insert into YY_JZKCZ(tradeno,cardno,cardname,totalje,flag,remark,createdate,issender,czyh,czxm) values('X'||$c,$c,'周五','20','1','就诊卡充值，财付通订单号：4200',$d,'20',$o,'')",
            ("$c", unknown), ("$d", DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss")), ("$o", openid));
        var answer = await patient.PostAsync("/chengshifuwu/jzktfddcl.ashx", new FormUrlEncodedContent(new Dictionary<string, string>
            { ["total_fee"] = "20", ["jzkye"] = "20.00", ["cardname"] = "周五", ["openid"] = openid, ["cardno"] = unknown }));

        // "13" means WeChat Pay refused the refund; the balance stays 20 because both a refund row
        // and a rollback row are written, counted below.
        Assert.Equal("13", await answer.Content.ReadAsStringAsync());
        Assert.Equal(20m, Money("THIS4_HIS", "select yjye from YY_JZBRK where cardno=$c", ("$c", unknown)));
        Assert.Equal(2L, site.Scalar("THIS4_HIS", "select count(*) from YY_JZBRYJK y join YY_JZBRK k on k.xh=y.jzxh where k.cardno=$c and y.memo in ('微信支付退费','微信退费回滚')", ("$c", unknown)));
        // The refundable remainder is untouched after the rollback.
        Assert.Equal(20m, Money("SelraDex", "select issender from YY_JZKCZ where cardno=$c", ("$c", unknown)));

        // a patient without an open card account: nothing is refunded, whole or in part
        site.Execute("THIS4_HIS", "update YY_JZBRK set jlzt=1 where cardno=$c", ("$c", unknown));
        // With jlzt 1 both the full 20 and a partial 10 answer "3", and the remainder stays 20
        // after both attempts.
        foreach (string fee in new[] { "20", "10" })
        {
            answer = await patient.PostAsync("/chengshifuwu/jzktfddcl.ashx", new FormUrlEncodedContent(new Dictionary<string, string>
                { ["total_fee"] = fee, ["jzkye"] = "20.00", ["cardname"] = "周五", ["openid"] = openid, ["cardno"] = unknown }));
            Assert.Equal("3", await answer.Content.ReadAsStringAsync());
        }
        Assert.Equal(20m, Money("SelraDex", "select issender from YY_JZKCZ where cardno=$c", ("$c", unknown)));
    }

    [Fact]
    public async Task BalanceAndHistoryNameWhoPaidEachDeposit()
    {
        string openid = NewOpenid(), card = NewCard("周六", 88.5m);
        // A window deposit of 50 by operator 00, then a WeChat deposit of 38.5 by operator 888888;
        // yje carries the running balance, 50 + 38.5 = 88.5.
        site.Execute("THIS4_HIS", "insert into YY_JZBRYJK(jzxh,czyh,czym,lrrq,jje,dje,yje,czlb,jlzt,memo) select xh,'00','收费员','2025010108:00:00',50,0,50,0,0,'' from YY_JZBRK where cardno=$c", ("$c", card));
        site.Execute("THIS4_HIS", "insert into YY_JZBRYJK(jzxh,czyh,czym,lrrq,jje,dje,yje,czlb,jlzt,memo) select xh,'888888','微信支付','2025020108:00:00',38.5,0,88.5,0,0,'' from YY_JZBRK where cardno=$c", ("$c", card));

        // The history comes from the btnReset button of the same form used to start a refund.
        string page = await Site.Submit(site.Browser(), "/chengshifuwu/jzktfinput.aspx?wid=3&openid=" + openid, new() { ["txtCardno"] = card, ["btnReset"] = "缴费记录" });

        Assert.Contains("[当前卡余额]88.50", page);
        // The payer label follows the operator, and the stored yyyyMMddHH:mm:ss time is shown to
        // the minute.
        Assert.Contains("[微信支付]</font>2025020108:00 金额:38.50", page);
        Assert.Contains("[窗口支付]</font>2025010108:00 金额:50.00", page);
    }

    [Fact]
    public async Task DisabledTopUpDepositAndRefundEntriesSayTheSystemIsBeingUpgraded()
    {
        // Each disabled entry page must show the upgrade notice to any user.
        foreach (string page in new[] { "/chengshifuwu/jzkinput.aspx", "/chengshifuwu/zyhinput.aspx", "/sytaren/jiaofeiguanli/SelMZTF.aspx" })
        {
            Assert.Contains("系统升级中,暂停使用!", await site.Browser().GetStringAsync(page + "?wid=3&openid=" + NewOpenid()));
        }
    }

    [Fact]
    public async Task InsurancePaymentRegistersTheVisitAndShowsTheSettleLinkOfTheUnpaidPrescription()
    {
        string openid = NewOpenid();
        Bind(openid, "就诊卡", "10000001", "张三");
        string cards = await site.Browser().GetStringAsync("/IHospital/OnlinePay/SelPayCard.aspx?wid=3&openid=" + openid);
        // Only the card seeded as 张三's is expected here.
        Assert.Contains("MZCFLIST.aspx?openid=" + openid + "&cardno=10000001&wid=3", cards);

        string bills = await site.Browser().GetStringAsync("/IHospital/OnlinePay/MZCFLIST.aspx?openid=" + openid + "&cardno=10000001&wid=3");

        Assert.Contains("王医生", bills);
        Assert.Contains("37.50元", bills);
        // The page links to the insurance platform's auth page with a pay-loading return address,
        // URL-encoded, naming the order medOrgOrd 11 that the platform pulls in the last test.
        Assert.Contains("https://mitest.wecity.qq.com/openAuth/info?", bills);
        Assert.Contains("pay-loading%3fopenid%3d" + openid + "%26medOrgOrd%3d11", bills);
        // Opening the bill registers the visit: registration 1 gets a visit id starting with MDT.
        Assert.StartsWith("MDT", (string)site.Scalar("SelraDex", "select mdtrt_id from YY_GH2201 where ghxh='1'"));
        // The same card under an unbound openid is not found.
        Assert.Contains("未查询到就诊卡信息。", await site.Browser().GetStringAsync("/IHospital/OnlinePay/MZCFLIST.aspx?openid=" + NewOpenid() + "&cardno=10000001&wid=3"));
        Bind(openid, "就诊卡", "10000004", "赵六");
        // Card 10000004 exists but is refused for insurance as not real-name.
        Assert.Contains("医保支付必须使用实名就诊卡。", await site.Browser().GetStringAsync("/IHospital/OnlinePay/MZCFLIST.aspx?openid=" + openid + "&cardno=10000004&wid=3"));
        Assert.Contains("未查询到就诊卡信息。", await site.Browser().GetStringAsync("/IHospital/OnlinePay/MZCFLIST.aspx?openid=" + openid + "&cardno=89999999&wid=3"));
    }

    [Fact]
    public async Task InsurancePlatformPullsTheFeeListOfThePrescriptionItWasHanded()
    {
        var platform = site.Browser("insurance platform");
        // Posts a raw JSON body to the fee-list handler and parses the JSON answer.
        async Task<JsonNode> Pull(string body) => JsonNode.Parse(await (await platform.PostAsync("/IHospital/OnlineService/getfeeList.ashx", new StringContent(body))).Content.ReadAsStringAsync());

        JsonNode fees = await Pull("{\"medOrgOrd\":\"11\",\"orgCodg\":\"H0001\",\"appId\":\"APP1\"}");

        Assert.Equal(0, (int)fees["status"]);
        // The total of 37.50 matches the bill shown to the patient in the test above.
        Assert.Equal(("P1001", "张三", "37.50", "H0001"), ((string)fees["data"]["psnNo"], (string)fees["data"]["userName"], (string)fees["data"]["medfeeSumamt"], (string)fees["data"]["orgCodg"]));
        Assert.Equal("J06.900", (string)fees["data"]["diseinfoList"][0]["diagCode"]);
        // The prescription carries one diagnosis and two fee lines.
        Assert.Equal(2, fees["data"]["feedetailList"].AsArray().Count);
        // medOrgOrd 1 is answered with status -2.
        Assert.Equal(-2, (int)(await Pull("{\"medOrgOrd\":\"1\",\"orgCodg\":\"H0001\",\"appId\":\"APP1\"}"))["status"]);
        Assert.Equal("定点机构编码不能为空", (string)(await Pull("{\"medOrgOrd\":\"11\",\"orgCodg\":\"\",\"appId\":\"APP1\"}"))["msg"]);
        // A GET with no body is answered under the key code rather than status, with -1.
        Assert.Equal(-1, (int)JsonNode.Parse(await platform.GetStringAsync("/IHospital/OnlineService/getfeeList.ashx"))["code"]);
    }
}
