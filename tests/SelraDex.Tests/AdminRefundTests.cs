/*
 * Drives the back office's refund pages as an administrator who holds the payment password 246810,
 * then checks each refund in three places: the refunds in orders.json, the SelraDex ledger
 * YY_JZKCZ, and the HIS tables. Paid seeds a ledger row together with its order in orders.json,
 * CardHolder seeds a HIS patient with a card balance, and Refunded sums the fen that refunds left
 * on an order. A typical flow searches the record, posts an amount with the password to reach a
 * confirmation, then posts that confirmation to the dd page named by the card or trade number and
 * the amount. The shared counter next, started at random and advanced with Interlocked, keeps
 * trade numbers, patient ids and cards distinct within a run.
 */
using System.Text.Json.Nodes;
using Xunit;

namespace SelraDex.Tests;

/// <summary>
/// An administrator with a payment password refunds card top-ups, fee payments, driver physical-exam fees and
/// inpatient deposits through WeChat Pay. WeChat Pay answers unpaid; a test marks an order paid in the stand-in's orders.json.
/// </summary>
[Collection("site")]
public class AdminRefundTests(Site site)
{
    private const string Cm = "/admin/custommanage/";
    /// <summary>
    /// Shared by Paid, CardHolder and the tests. Interlocked.Increment hands out each value once
    /// even if calls overlap.
    /// </summary>
    private static int next = Random.Shared.Next(20000, 80000);

    /// <summary>The administrator, signed in again after setting the payment password 246810 on manager_zfpwd.</summary>
    private async Task<HttpClient> Cashier()
    {
        // The password step also needs the login password admin123, and the payment password must
        // be entered twice. A new signed-in client is returned after it is saved.
        var admin = await site.Admin();
        string url = "/admin/manager/manager_zfpwd.aspx";
        Assert.Contains("支付密码设置成功", await Site.Post(admin, url, await admin.GetStringAsync(url),
            new() { ["txtPassword"] = "admin123", ["txtzfPassword"] = "246810", ["txtzfPassword1"] = "246810", ["btnSubmit"] = "保存" }));
        return await site.Admin();
    }

    /// <summary>A site ledger row of a WeChat Pay order (marked paid in the stand-in unless <paramref name="paid"/> is false); returns its id and trade no.</summary>
    private (long Id, string TradeNo) Paid(string flag, string cardno, string name, decimal yuan, string remarkPrefix, string payer = "", bool paid = true)
    {
        // The trade number is "T" plus the next counter value, and the transaction id is "4200"
        // plus that trade number, for example T20001 and 4200T20001. The remark gets the
        // transaction id appended.
        string no = "T" + Interlocked.Increment(ref next), tid = "4200" + no;
        // issender starts equal to the amount ($j is bound twice) and is the remaining refundable
        // sum the refunds count down. createdate is set five minutes back.
        site.Execute("SelraDex", "insert into YY_JZKCZ(tradeno,cardno,cardname,totalje,flag,remark,createdate,issender,czyh,czxm) values($t,$c,$n,$j,$f,$r,$d,$j,$p,'收费员')",
            ("$t", no), ("$c", cardno), ("$n", name), ("$j", yuan), ("$f", flag), ("$r", remarkPrefix + tid), ("$d", DateTime.Now.AddMinutes(-5).ToString("yyyy-MM-dd HH:mm:ss")), ("$p", payer));
        string path = Path.Combine(site.RunFolder, "weixin", "orders.json");
        var orders = File.Exists(path) ? JsonNode.Parse(File.ReadAllText(path)).AsObject() : new JsonObject();
        // total_fee is in fen, so 60 yuan becomes 6000. An unpaid order gets NOTPAY with no
        // transaction id. refunds starts empty for Refunded to sum.
        orders[no] = new JsonObject { ["out_trade_no"] = no, ["total_fee"] = (int)(yuan * 100), ["trade_type"] = "JSAPI", ["trade_state"] = paid ? "SUCCESS" : "NOTPAY",
            ["transaction_id"] = paid ? tid : "", ["time_end"] = paid ? DateTime.Now.ToString("yyyyMMddHHmmss") : "", ["refunds"] = new JsonArray() };
        File.WriteAllText(path, orders.ToJsonString());
        return ((long)site.Scalar("SelraDex", "select id from YY_JZKCZ where tradeno=$t", ("$t", no)), no);
    }

    /// <summary>A new outpatient in the HIS with a card account holding <paramref name="balance"/>; returns the card number.</summary>
    private string CardHolder(decimal balance)
    {
        int patid = Interlocked.Increment(ref next);
        string card = "9" + patid;
        site.Execute("THIS4_HIS", "insert into SF_BRXXK(patid,hzxm,cardno,lxdh) values($p,'钱七',$c,'13900000000')", ("$p", patid), ("$c", card));
        // The cumulative deposit yjlj and the current balance yjye both start at the given
        // balance.
        site.Execute("THIS4_HIS", "insert into YY_JZBRK(patid,hzxm,cardno,cardtype,czyh,yjlj,yjye,jlzt) values($p,'钱七',$c,'1','00',$m,$m,0)", ("$p", patid), ("$c", card), ("$m", balance));
        return card;
    }

    private decimal Money(string catalog, string sql, params (string, object)[] args) => Convert.ToDecimal(site.Scalar(catalog, sql, args));

    /// <summary>
    /// Sums refund_fee in fen over the order's refunds, so a 50 yuan refund reads 5000.
    /// </summary>
    private int Refunded(string tradeno) => JsonNode.Parse(File.ReadAllText(Path.Combine(site.RunFolder, "weixin", "orders.json")))[tradeno]["refunds"]
        .AsArray().Sum(r => (int)r["refund_fee"]);

    /// <summary>Reads the card on the refund page, then asks for <paramref name="yuan"/> with the password.</summary>
    private static async Task<string> AskCardRefund(HttpClient admin, string card, string yuan, string password)
    {
        // First posts the card with the txtZYH postback so the page loads the account, then posts
        // the amount and password from that loaded page.
        string url = Cm + "jiuzhenkatuifei.aspx";
        string read = await Site.Post(admin, url, await admin.GetStringAsync(url), new() { ["txtZYH"] = card, ["__EVENTTARGET"] = "txtZYH" });
        return await Site.Post(admin, url, read, new() { ["txtTFJE"] = yuan, ["txtSQMM"] = password, ["btnSubmit"] = "下一步" });
    }

    [Fact]
    public async Task CardTopUpsAreRefundedOrderByOrderAndTheCardAccountIsDebited()
    {
        // The card holds 150 with top-ups of 60 (older) and 50 (newer), so the WeChat refundable
        // total is 110. A refund of 80 takes all 50 from the newer order and 30 from the older,
        // leaving issender at 0 and 30 and the HIS balance at 150 − 80 = 70.
        var admin = await Cashier();
        string card = CardHolder(150m);
        var older = Paid("1", card, "钱七", 60m, "就诊卡充值，财付通订单号：");
        var newer = Paid("1", card, "钱七", 50m, "就诊卡充值，财付通订单号：");
        // The card is bound to a follower, so a refund notice can be sent; messages.json is later
        // checked for the holder's name in it.
        string openid = "o-refund-" + card;
        site.Execute("SelraDex", "insert into YY_UserMain(wid,openid,isguanzhu) values(3,$o,'1')", ("$o", openid));
        site.Execute("SelraDex", "insert into YY_UserDetail(mainid,cardtype,cardno,cardname,isdel) values((select id from YY_UserMain where openid=$o),'就诊卡',$c,'钱七','0')", ("$o", openid), ("$c", card));

        string confirm = await AskCardRefund(admin, card, "80", "246810");
        Assert.Contains("当前余额 <span id=\"txtCURYUE\">150", confirm);
        Assert.Contains("微信可退 <span id=\"txtWXKT\">110", confirm);
        string done = await Site.Post(admin, Cm + "jiuzhenkatuifeidd.aspx?cardno=" + card + "&tuifejine=80", confirm, new() { ["btnSubmit"] = "确认退费" });

        Assert.Contains("退费成功!本次退费金额80元。", done);
        Assert.Equal((5000, 3000), (Refunded(newer.TradeNo), Refunded(older.TradeNo)));
        Assert.Equal((0m, 30m), (Money("SelraDex", "select issender from YY_JZKCZ where id=$i", ("$i", newer.Id)), Money("SelraDex", "select issender from YY_JZKCZ where id=$i", ("$i", older.Id))));
        Assert.Equal(70m, Money("THIS4_HIS", "select yjye from YY_JZBRK where cardno=$c", ("$c", card)));
        Assert.Equal(80m, Money("THIS4_HIS", "select sum(dje) from YY_JZBRYJK where jzxh=(select xh from YY_JZBRK where cardno=$c) and memo='微信支付退费'", ("$c", card)));
        Assert.Contains("钱七您已退费成功", File.ReadAllText(Path.Combine(site.RunFolder, "weixin", "messages.json")));
        string list = await admin.GetStringAsync(Cm + "jiuzhenkatuifeilist.aspx");
        Assert.Contains("就诊卡退费，财付通订单号：" + older.TradeNo, list);
    }

    [Fact]
    public async Task CardRefundNeedsThePaymentPasswordAndStaysWithinTheBalanceAndTheWeChatTopUps()
    {
        var admin = await Cashier();
        string card = CardHolder(100m);
        Paid("1", card, "钱七", 60m, "就诊卡充值，财付通订单号：");

        // The balance is 100 and WeChat top-ups total 60. The 80 request fits the balance but
        // exceeds 60, so it gets the WeChat limit message. The 120 request exceeds both but gets
        // the balance message, so the balance is checked first.
        Assert.Contains("微信在线退费金额不能大于该用户累计微信充值金额", await AskCardRefund(admin, card, "80", "246810"));
        Assert.Contains("退费金额不能大于当前卡片余额", await AskCardRefund(admin, card, "120", "246810"));
        string wrong = await AskCardRefund(admin, card, "50", "135790");
        Assert.Contains("授权支付密码不正确，不能进行退费", wrong);
        Assert.DoesNotContain("确认就诊卡退费", wrong);
        Assert.Contains("确认就诊卡退费", await AskCardRefund(admin, card, "50", "246810"));
        // Reaching the confirmation only asks; the HIS balance is still 100 afterwards.
        Assert.Equal(100m, Money("THIS4_HIS", "select yjye from YY_JZBRK where cardno=$c", ("$c", card)));
    }

    [Fact]
    public async Task FailedCardRefundRollsTheHisCardAccountBack()
    {
        var admin = await Cashier();
        string card = CardHolder(100m);
        // The top-up stays NOTPAY in orders.json, so the WeChat refund cannot succeed. The dd page
        // is opened directly, without the confirmation step.
        var topUp = Paid("1", card, "钱七", 60m, "就诊卡充值，财付通订单号：", paid: false);

        string url = Cm + "jiuzhenkatuifeidd.aspx?cardno=" + card + "&tuifejine=40";
        Assert.Contains("退款失败，请返回重试!", await Site.Post(admin, url, await admin.GetStringAsync(url), new() { ["btnSubmit"] = "确认退费" }));

        // The balance is back at 100 because a 40 rollback line offsets the debit. issender stays
        // 60, and no flag '9' refund row is written.
        Assert.Equal(100m, Money("THIS4_HIS", "select yjye from YY_JZBRK where cardno=$c", ("$c", card)));
        Assert.Equal(40m, Money("THIS4_HIS", "select sum(jje) from YY_JZBRYJK where jzxh=(select xh from YY_JZBRK where cardno=$c) and memo='微信退费回滚'", ("$c", card)));
        Assert.Equal(60m, Money("SelraDex", "select issender from YY_JZKCZ where id=$i", ("$i", topUp.Id)));
        Assert.Equal(0L, site.Scalar("SelraDex", "select count(*) from YY_JZKCZ where cardno=$c and flag='9'", ("$c", card)));

        // an administrator whose role lacks the refund right is turned away from both steps
        site.Execute("SelraDex", "insert into dt_manager_role(role_name,role_type) values('收费员',2)");
        site.Execute("SelraDex", "insert into dt_manager(role_id,user_name,password,salt,real_name,zfpwd) select (select max(id) from dt_manager_role),'shoufei',password,salt,'收费员',zfpwd from dt_manager where user_name='admin'");
        var clerk = await site.Admin("shoufei");
        Assert.Contains("您没有管理该页面的权限", await clerk.GetStringAsync(Cm + "jiuzhenkatuifei.aspx"));
        Assert.Contains("您没有管理该页面的权限", await clerk.GetStringAsync(url));
    }

    [Fact]
    public async Task FeePaymentIsRefundedByItsTradeNumberUpToWhatWasPaid()
    {
        var admin = await Cashier();
        string payer = "o-fee-" + Interlocked.Increment(ref next);
        // The fee row uses flag '10' and its payer openid as czyh, which is the openid the refund
        // notice is later looked up by.
        var fee = Paid("10", "10000003", "王五", 20m, "微信刷卡支付：", payer);
        string url = Cm + "weixintuifei.aspx";
        string found = await Site.Post(admin, url, await admin.GetStringAsync(url), new() { ["txtJYDH"] = fee.TradeNo, ["lbtnSearch"] = "查询" });
        Assert.Contains("value=\"20.00\" name=\"txtWXKT\"", found);

        // The paid amount is 20, so 25 is refused. The refund of 5 leaves issender at 15 and adds
        // a flag '11' row whose issender holds the 5 and whose remark contains the trade number.
        Assert.Contains("微信在线退费金额不能大于该用户微信充值金额", await Site.Post(admin, url, found, new() { ["txtTFJE"] = "25", ["txtSQMM"] = "246810", ["btnSubmit"] = "下一步" }));
        string confirm = await Site.Post(admin, url, found, new() { ["txtTFJE"] = "5", ["txtSQMM"] = "246810", ["btnSubmit"] = "下一步" });
        Assert.Contains("王五", confirm);
        string done = await Site.Post(admin, Cm + "weixintuifeidd.aspx?cardno=" + fee.TradeNo + "&tuifejine=5", confirm, new() { ["btnSubmit"] = "确认退费" });

        Assert.Contains("退费成功!本次退费金额5元。", done);
        Assert.Equal(500, Refunded(fee.TradeNo));
        Assert.Equal(15m, Money("SelraDex", "select issender from YY_JZKCZ where id=$i", ("$i", fee.Id)));
        Assert.Equal(5m, Money("SelraDex", "select issender from YY_JZKCZ where flag='11' and remark like $r", ("$r", "%" + fee.TradeNo + "%")));
        Assert.Contains(payer, File.ReadAllText(Path.Combine(site.RunFolder, "weixin", "messages.json")));
        Assert.Contains(fee.TradeNo, await admin.GetStringAsync(Cm + "weixintuifeilist.aspx"));
    }

    [Fact]
    public async Task DriverExamFeesAreListedSummedByDayAndRefunded()
    {
        var admin = await Cashier();
        // The card number field holds an openid-like value. today uses the same five-minute offset
        // as Paid's createdate, so the day summary link matches even around midnight.
        var exam = Paid("5", "o-driver-" + next, "孙八", 60m, "驾驶人体检交费，财付通订单号：");
        string today = DateTime.Now.AddMinutes(-5).ToString("yyyy-MM-dd");
        Assert.Contains(exam.TradeNo, await admin.GetStringAsync(Cm + "ywtjmanagelist.aspx"));
        Assert.Contains("ywtjhuizong_detail.aspx?time=" + today, await admin.GetStringAsync(Cm + "ywtjhuizong.aspx"));
        Assert.Contains(exam.TradeNo, await admin.GetStringAsync(Cm + "ywtjhuizong_detail.aspx?time=" + today));
        Paid("5", "o-driver-" + next, "孙八", 10m, "驾驶人体检交费，财付通订单号：");
        string list = Cm + "ywtjmanagelist.aspx";
        // A second payment exists by now, so a page size of 1 posted through the txtPageNum
        // postback must render exactly one data row.
        string onePerPage = await Site.Post(admin, list, await admin.GetStringAsync(list), new() { ["txtPageNum"] = "1", ["__EVENTTARGET"] = "txtPageNum" });
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(onePerPage, "<tr><td>"));

        string url = Cm + "ywtjmanagetuifei.aspx";
        string found = await Site.Post(admin, url, await admin.GetStringAsync(url), new() { ["txtDDBH"] = exam.TradeNo, ["lbtnSearch"] = "查询" });
        // The paid amount is 60, so 61 is refused. A refund of 25 gives 2500 fen refunded, leaves
        // issender at 60 − 25 = 35, and writes tfje 25 to HD_YWTJTFJL.
        Assert.Contains("退费金额不能大于微信可退费金额", await Site.Post(admin, url, found, new() { ["txtTFJE"] = "61", ["txtSQMM"] = "246810", ["btnSubmit"] = "下一步" }));
        string confirm = await Site.Post(admin, url, found, new() { ["txtTFJE"] = "25", ["txtSQMM"] = "246810", ["btnSubmit"] = "下一步" });
        Assert.Contains("孙八", confirm);
        string done = await Site.Post(admin, Cm + "ywtjtuifeidd.aspx?ddbh=" + exam.TradeNo + "&tuifejine=25", confirm, new() { ["btnSubmit"] = "确认退费" });

        Assert.Contains("退费成功，本次退费按照您的微信支付订单原路退回！", done);
        Assert.Equal(2500, Refunded(exam.TradeNo));
        Assert.Equal(35m, Money("SelraDex", "select issender from YY_JZKCZ where id=$i", ("$i", exam.Id)));
        Assert.Equal(25m, Money("SelraDex", "select tfje from HD_YWTJTFJL where ddbh=$t", ("$t", exam.TradeNo)));
    }

    [Fact]
    public async Task InpatientDepositIsRefundedWithAHisStornoOnceAndWithinTheWeChatDeposits()
    {
        var admin = await Cashier();
        int syxh = Interlocked.Increment(ref next);
        string zyh = "ZY" + syxh, ryrq = DateTime.Now.AddDays(-1).ToString("yyyyMMdd") + "08:00:00";
        // Admission is yesterday at 08:00, stored as yyyyMMddHH:mm:ss. The ZY_BRJSK row gives the
        // stay a fee total of 100.
        site.Execute("THIS4_HIS", "insert into ZY_BRSYK(syxh,patid,blh,hzxm,brzt,ryrq,bqdm) values($s,$s,$z,'周九',1,$r,'01')", ("$s", syxh), ("$z", zyh), ("$r", ryrq));
        site.Execute("THIS4_HIS", "insert into ZY_BRJSK(syxh,jszt,ybjszt,jlzt,zje,yhje,zfje) values($s,0,0,0,100.0,0,100.0)", ("$s", syxh));
        var deposit = Paid("2", zyh, "周九", 400m, "住院预交金，财付通订单号：");
        // The HIS deposit line carries the ledger row's id in memo2, linking the HIS deposit to
        // the WeChat order.
        site.Execute("THIS4_HIS", "insert into ZYB_BRYJK(syxh,czyh,czym,lrrq,jje,dje,yje,jlzt,memo,memo2) values($s,'55555','微信住院',$r,400.0,0,400.0,0,'微信收金额',$i)",
            ("$s", syxh), ("$r", ryrq), ("$i", deposit.Id.ToString()));

        string url = Cm + "zyfmanage.aspx";
        string found = await Site.Post(admin, url, await admin.GetStringAsync(url), new() { ["txtZYH"] = zyh, ["lbtnSearch"] = "查询" });
        Assert.Contains("value=\"400.00\" name=\"txtWXGZLJ\"", found);
        // The WeChat deposit total is 400, so 450 is refused and 150 goes through.
        Assert.Contains("退费金额不能大于微信充值金额累计", await Site.Post(admin, url, found, new() { ["txtTFJE"] = "450", ["txtSQMM"] = "246810", ["btnSubmit"] = "下一步" }));
        string confirm = await Site.Post(admin, url, found, new() { ["txtTFJE"] = "150", ["txtSQMM"] = "246810", ["btnSubmit"] = "下一步" });
        Assert.Contains("周九", confirm);
        // ryrq is passed as yyyy-MM-dd HH:mm:ss, unlike the stored form, and is escaped for the
        // query.
        string dd = Cm + "zyfmanagedd.aspx?cardno=" + zyh + "&tuifejine=150&ryrq=" + Uri.EscapeDataString(DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd") + " 08:00:00");
        Assert.Contains("退费成功", await Site.Post(admin, dd, confirm, new() { ["btnSubmit"] = "确认退费" }));
        // Posting the same confirmation twice gives one refund, and the repeat is refused as a
        // duplicate.
        Assert.Contains("退费订单已经存在无法重复提交", await Site.Post(admin, dd, confirm, new() { ["btnSubmit"] = "确认退费" }));

        Assert.Equal(15000, Refunded(deposit.TradeNo));
        // The storno line carries dje 150, and the newest line's yje is 400 − 150 = 250, which
        // matches the remaining issender of 250.
        Assert.Equal((150m, 250m), (Money("THIS4_HIS", "select sum(dje) from ZYB_BRYJK where syxh=$s and memo='微信红冲'", ("$s", syxh)),
            Money("THIS4_HIS", "select yje from ZYB_BRYJK where syxh=$s order by xh desc limit 1", ("$s", syxh))));
        Assert.Equal(250m, Money("SelraDex", "select issender from YY_JZKCZ where id=$i", ("$i", deposit.Id)));
        Assert.Equal(150m, Money("SelraDex", "select shijituifei from YY_ZYYJTF where zyh=$z", ("$z", zyh)));
        Assert.Contains(zyh, await admin.GetStringAsync(Cm + "zyfmanagelist.aspx"));

        // nothing settled yet: the fee total reads 0
        int unsettled = Interlocked.Increment(ref next);
        // This second stay has no ZY_BRJSK row, so merely opening its dd page must show a fee
        // total of 0.
        site.Execute("THIS4_HIS", "insert into ZY_BRSYK(syxh,patid,blh,hzxm,brzt,ryrq,bqdm) values($s,$s,$z,'周十',1,$r,'01')", ("$s", unsettled), ("$z", "ZY" + unsettled), ("$r", ryrq));
        Assert.Contains("费用总额 <span id=\"txtFYZJE\">0</span>", await admin.GetStringAsync(dd.Replace(zyh, "ZY" + unsettled)));
    }
}
