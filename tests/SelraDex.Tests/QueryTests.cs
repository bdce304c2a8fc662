/*
 * Drives the patient query pages over HTTP against the sample data in the shared site. Each test
 * binds cards to its own openid with Site.Patient and opens a card selector, menu or form. It then
 * follows the first matching link with Site.Link, or posts the form back with Site.Post, and
 * checks the HTML of the lists and details. Most steps are repeated with the openid q-nobody,
 * which has no user row, to check that a card bound elsewhere shows nothing. A few tests first
 * insert rows into the databases with Site.Execute.
 */
using Xunit;

namespace SelraDex.Tests;

/// <summary>
/// The patient's lookups of prescriptions, payments, stays, fees, reports and the queue, from the card
/// selectors of sytaren/chaxun (and chengshifuwu's card + phone forms) through the lists to the details, on the sample patients.
/// </summary>
[Collection("site")]
public class QueryTests
{
    /// <summary>
    /// The pages link to each other relatively, so every link taken from a page by Site.Link is
    /// appended to this folder before it is requested.
    /// </summary>
    private const string Chaxun = "/sytaren/chaxun/";
    /// <summary>
    /// One fixture serves the whole "site" collection, so all tests here share one running site and
    /// its databases, and each test keeps to its own openid.
    /// </summary>
    private readonly Site site;

    /// <summary>
    /// xUnit injects the collection's Site fixture here.
    /// </summary>
    public QueryTests(Site site) => this.site = site;

    /// <summary>
    /// Formats a local date as yyyyMMdd, the form that StartDate and endData take in the query
    /// strings; Today(-7) is the day a week back in the same eight digits.
    /// </summary>
    private static string Today(int days = 0) => DateTime.Now.AddDays(days).ToString("yyyyMMdd");

    [Fact]
    public async Task SelectorsRouteTheBoundCardsByQueryType()
    {
        // The patient gets one card of each type so that each selector can be checked to list only
        // the type its cardtype asks for.
        var patient = site.Patient("q-sel", ("就诊卡", "10000001", "张三"), ("住院号", "ZY0001", "李四"));
        // With cardtype 1 the selector links the 就诊卡 to SearchData.aspx, and the 住院号 must not
        // appear at all.
        string outpatient = await patient.GetStringAsync(Chaxun + "CardSel.aspx?wid=3&openid=q-sel&cardtype=1");
        Assert.Contains("SearchData.aspx?openid=q-sel&cardno=10000001", outpatient);
        Assert.DoesNotContain("ZY0001", outpatient);

        // With cardtype 5 the selector turns to the 住院号 and links it to ZYYJJList.aspx instead.
        string inpatient = await patient.GetStringAsync(Chaxun + "CardSel.aspx?wid=3&openid=q-sel&cardtype=5");
        Assert.Contains("ZYYJJList.aspx?openid=q-sel&cardno=ZY0001", inpatient);
        Assert.DoesNotContain("10000001", inpatient);

        // the menu page of the examinations leads to the selector of cardtype 7, which lists every card to the RIS reports
        string menu = await patient.GetStringAsync(Chaxun + "YJJCList.aspx?wid=3&openid=q-sel");
        // The selector link is taken from the menu page itself rather than built here, so the test
        // follows the cardtype the menu chooses.
        string exams = await patient.GetStringAsync(Chaxun + Site.Link(menu, "CardSel.aspx"));
        Assert.Contains("JJList.aspx?openid=q-sel&cardno=10000001", exams);
        Assert.Contains("JJList.aspx?openid=q-sel&cardno=ZY0001", exams);

        // A fresh browser whose openid has no user row gets the binding prompt and no
        // payment-record link.
        string unbound = await site.Browser().GetStringAsync(Chaxun + "SelMZKF.aspx?wid=3&openid=q-nobody");
        Assert.Contains("请于个人中心绑定卡片信息", unbound);
        Assert.DoesNotContain("MZJFJL.aspx", unbound);
    }

    [Fact]
    public async Task PendingPrescriptionsThroughTheDateForm()
    {
        var patient = site.Patient("q-pending", ("就诊卡", "10000001", "张三"));
        // The GET fills the form with the bound card's name before anything is posted.
        string form = await patient.GetStringAsync(Chaxun + "SearchData.aspx?openid=q-pending&cardno=10000001&wid=3&cardtype=1");
        Assert.Contains("value=\"张三\"", form);
        // Post sends back every input of the form, view state included, plus btnPost to click the
        // search button, and returns the list page reached after redirects.
        string list = await Site.Post(patient, Chaxun + "SearchData.aspx?openid=q-pending&cardno=10000001&wid=3&cardtype=1", form, new() { ["btnPost"] = "查询" });
        Assert.Contains("西药处方", list);
        Assert.Contains("<td>处方金额</td><td>37.50</td>", list);
        // a card bound to another account shows nothing
        Assert.DoesNotContain("西药处方", await patient.GetStringAsync(Chaxun + $"MZCFNewList.aspx?openid=q-nobody&wid=3&cardno=10000001&StartDate={Today(-7)}&endData={Today()}"));

        // the detail page asks WeChat for the openid (OAuth code)
        string detail = await patient.GetStringAsync(Chaxun + Site.Link(list, "MZCFNewDetail.aspx") + "&code=q-pending");
        // The detail page is reached through the link in the list, with the patient's openid given
        // as the code parameter.
        Assert.Contains("布洛芬缓释胶囊", detail);
        Assert.Contains("血常规", detail);
        // The 25.00 is checked between tag brackets so that it matches a cell value exactly rather
        // than part of a larger number.
        Assert.Contains(">25.00<", detail);
    }

    [Fact]
    public async Task PaymentRecordsAndTheirDateRange()
    {
        var patient = site.Patient("q-payments", ("就诊卡", "10000001", "张三"));
        // The payment selector SelMZKF.aspx supplies the MZJFJL.aspx link with the openid and card
        // already in its query.
        string cards = await patient.GetStringAsync(Chaxun + "SelMZKF.aspx?wid=3&openid=q-payments");
        string list = await patient.GetStringAsync(Chaxun + Site.Link(cards, "MZJFJL.aspx"));
        Assert.Contains("<td>挂号</td><td>13.50</td><td>正常</td>", list);
        Assert.Contains("<td>收费</td><td>25.02</td><td>正常</td>", list);
        // The same link with only the openid swapped must hide the 25.02 charge, because the card
        // is not bound to q-nobody.
        Assert.DoesNotContain("25.02", await patient.GetStringAsync(Chaxun + Site.Link(cards, "MZJFJL.aspx").Replace("openid=q-payments", "openid=q-nobody")));

        // The detail link comes from the first record of the list.
        string detail = await patient.GetStringAsync(Chaxun + Site.Link(list, "MZJFJLDetail.aspx"));
        Assert.Contains("S0002", detail);
        Assert.Contains("微信支付", detail);
        Assert.DoesNotContain("微信支付", await patient.GetStringAsync(Chaxun + Site.Link(list, "MZJFJLDetail.aspx").Replace("openid=q-payments", "openid=q-nobody")));

        // yesterday's payments lie outside a range of today only
        string today = await patient.GetStringAsync(Chaxun + $"MZJFJL.aspx?openid=q-payments&cardno=10000001&wid=3&StartDate={Today()}&endData={Today()}");
        // The page shows its empty message, and the S0001 record must be gone from the page.
        Assert.Contains("没有查询到此病人的扣费记录！", today);
        Assert.DoesNotContain("S0001", today);
    }

    [Fact]
    public async Task PaidPrescriptionsAndTheirLines()
    {
        var patient = site.Patient("q-paid", ("就诊卡", "10000001", "张三"));
        // The range runs from seven days back to today and is given in the query string, with no
        // form step.
        string list = await patient.GetStringAsync(Chaxun + $"CFLSJLList.aspx?openid=q-paid&wid=3&cardno=10000001&StartDate={Today(-7)}&endData={Today()}");
        Assert.Contains("处方科室:<font color=\"#63B8FF\">内科</font>", list);
        // The same range for q-nobody must not show the 内科 department of the bound card.
        Assert.DoesNotContain("内科", await patient.GetStringAsync(Chaxun + $"CFLSJLList.aspx?openid=q-nobody&wid=3&cardno=10000001&StartDate={Today(-7)}&endData={Today()}"));
        string detail = await patient.GetStringAsync(Chaxun + Site.Link(list, "CFLSJLDetail.aspx"));
        Assert.Contains("阿莫西林胶囊", detail);
        // A line of the detail reads kind, quantity and amount in that order.
        Assert.Contains("<td>药品</td><td>2.00</td><td>25.00</td>", detail);
    }

    [Fact]
    public async Task InpatientStaysFeesAndDeposits()
    {
        var patient = site.Patient("q-zy", ("住院号", "ZY0001", "李四"));
        // cardtype 4 gives the stay-history form for a 住院号, and posting it with btnPost leads to
        // the stay list.
        string form = await patient.GetStringAsync(Chaxun + "SearchData.aspx?openid=q-zy&cardno=ZY0001&wid=3&cardtype=4");
        string stays = await Site.Post(patient, Chaxun + "SearchData.aspx?openid=q-zy&cardno=ZY0001&wid=3&cardtype=4", form, new() { ["btnPost"] = "查询" });
        // The ward name carries the stay's total fee, and the admission date is the one the sample
        // data set three days back.
        Assert.Contains("内科一病区(<font color=\"#339ee2\">300.00</font>)", stays);
        Assert.Contains("入院日期:" + Today(-3), stays);
        // Ninety days back to tomorrow covers the stay, so its absence for q-nobody comes from the
        // binding check and not from the dates.
        Assert.DoesNotContain("内科一病区", await patient.GetStringAsync(Chaxun + $"ZYLSJL.aspx?openid=q-nobody&wid=3&cardno=ZY0001&StartDate={Today(-90)}&endData={Today(1)}"));

        // fees: the stay's days, one day's charges by kind with the total
        string cards = await patient.GetStringAsync(Chaxun + "SelFYQD.aspx?wid=3&openid=q-zy");
        // The fee-list selector lists the 住院号 under 病区分床.
        Assert.Contains("病区分床", cards);
        string days = await patient.GetStringAsync(Chaxun + Site.Link(cards, "ZYFYList.aspx"));
        Assert.Contains("汇总：300.00", days);
        // The day link carries cardno=1 and the date two days back, and it is taken from the days
        // page rather than built.
        string day = await patient.GetStringAsync(Chaxun + Site.Link(days, "ZYFYDetail.aspx?openid=q-zy&cardno=1&wid=3&StartDate=" + Today(-2)));
        // On that day the bed fee is 50.00 of a 100.00 day total.
        Assert.Contains("<h4>[床位费]</h4></div><div class=\"ui-list-action\">50.00", day);
        Assert.Contains("<h4>[合计：]</h4></div><div class=\"ui-list-action\">100.00", day);
        // another account sees neither the stay's days nor a day's charges
        Assert.DoesNotContain("汇总", await patient.GetStringAsync(Chaxun + "ZYFYList.aspx?openid=q-nobody&cardno=ZY0001&wid=3"));
        Assert.DoesNotContain("床位费", await patient.GetStringAsync(Chaxun + "ZYFYDetail.aspx?openid=q-nobody&cardno=1&wid=3&StartDate=" + Today(-2)));

        // the one-day form of cardtype 6 reaches the same page for the stay of the 住院号; a day without charges shows the batch's message
        string dateForm = await patient.GetStringAsync(Chaxun + "SearchDataS.aspx?openid=q-zy&cardno=ZY0001&wid=3&cardtype=6");
        // This form takes startDate as yyyy-MM-dd, unlike the yyyyMMdd of query strings, and it
        // must land on the same 100.00 day as the days page.
        string sameDay = await Site.Post(patient, Chaxun + "SearchDataS.aspx?openid=q-zy&cardno=ZY0001&wid=3&cardtype=6", dateForm,
            new() { ["startDate"] = DateTime.Now.AddDays(-2).ToString("yyyy-MM-dd"), ["btnPost"] = "查询" });
        Assert.Contains("<h4>[合计：]</h4></div><div class=\"ui-list-action\">100.00", sameDay);
        // Thirty days back lies before the stay's charges, so the detail shows its empty message.
        string noCharges = await patient.GetStringAsync(Chaxun + $"ZYFYDetail.aspx?openid=q-zy&cardno=1&wid=3&StartDate={Today(-30)}");
        Assert.Contains("没有找到此次住院的费用明细！", noCharges);

        // a readmission under one 住院号: each stay sums its own days
        site.Execute("THIS4_HIS", "insert into ZY_BRSYK(syxh,patid,blh,hzxm,brzt,ryrq) values(901,1002,'ZYT1','李四',3,$r),(902,1002,'ZYT1','李四',1,$r)", ("$r", Today(-9) + "08:30:00"));
        // Each stay gets one bed-fee line on the same day, 100.0 for 901 and 40.0 for 902.
        site.Execute("THIS4_HIS", "insert into ZY_BRFYMXK(syxh,zxrq,ypmc,zje) values(901,$r,'床位费',100.0),(902,$r,'床位费',40.0)", ("$r", Today(-9) + "10:00:00"));
        // Patient binds cards only when it creates the user, so this later 住院号 is added straight
        // to YY_UserDetail under q-copy's existing main row, found by openid.
        site.Execute("SelraDex", "insert into YY_UserDetail(mainid,relation,cardtype,cardno,cardname,isdel) select id,'本人','住院号','ZYT1','李四','0' from YY_UserMain where openid='q-zy'");
        string readmitted = await patient.GetStringAsync(Chaxun + "ZYFYList.aspx?openid=q-zy&cardno=ZYT1&wid=3");
        // The two stays must show separate totals of 40.00 and 100.00; one 汇总：140.00 would mean
        // their days were added together.
        Assert.Contains("汇总：40.00", readmitted);
        Assert.Contains("汇总：100.00", readmitted);

        // deposits: the 住院号's stays, then the deposits of the one in hospital
        string list = await patient.GetStringAsync(Chaxun + "ZYYJJList.aspx?openid=q-zy&cardno=ZY0001&wid=3&cardtype=5");
        // The deposit link for the stay comes from the 住院号's stay list.
        string deposits = await patient.GetStringAsync(Chaxun + Site.Link(list, "ZYYJJCX.aspx"));
        // Deposit amounts keep four decimals, and each row reads amount, kind, state and note.
        Assert.Contains("<td>1000.0000</td><td>预交金收</td><td>正常</td><td>入院预交</td>", deposits);
        Assert.Contains("<td>500.0000</td><td>预交金收</td><td>正常</td><td>续交</td>", deposits);
        Assert.DoesNotContain("ZYYJJCX.aspx", await patient.GetStringAsync(Chaxun + "ZYYJJList.aspx?openid=q-nobody&cardno=ZY0001&wid=3&cardtype=5"));
        Assert.DoesNotContain("入院预交", await patient.GetStringAsync(Chaxun + Site.Link(list, "ZYYJJCX.aspx").Replace("openid=q-zy", "openid=q-nobody")));
        // syxh 99 matches no stay in hospital, so the page shows its not-in-hospital message.
        string notIn = await patient.GetStringAsync(Chaxun + "ZYYJJCX.aspx?openid=q-zy&syxh=99&wid=3");
        Assert.Contains("此病人没有在院！", notIn);
    }

    [Fact]
    public async Task ExaminationReportsOnlyWhenPublished()
    {
        // Exam reports follow the same pattern: the SelJCBG selector, the JJList list, and the
        // JJDetail report.
        var patient = site.Patient("q-exams", ("就诊卡", "10000001", "张三"));
        string cards = await patient.GetStringAsync(Chaxun + "SelJCBG.aspx?wid=3&openid=q-exams");
        string list = await patient.GetStringAsync(Chaxun + Site.Link(cards, "JJList.aspx"));
        Assert.Contains("彩超检查", list);
        // Report 5002 must stay out of the list, while the 彩超检查 report appears.
        Assert.DoesNotContain("5002", list);
        Assert.DoesNotContain("彩超检查", await patient.GetStringAsync(Chaxun + Site.Link(cards, "JJList.aspx").Replace("openid=q-exams", "openid=q-nobody")));
        string report = await patient.GetStringAsync(Chaxun + Site.Link(list, "JJDetail.aspx"));
        Assert.Contains("肝胆脾胰未见明显异常。", report);
        Assert.Contains("超声报告", report);
        Assert.DoesNotContain("肝胆脾胰", await patient.GetStringAsync(Chaxun + Site.Link(list, "JJDetail.aspx").Replace("openid=q-exams", "openid=q-nobody")));
    }

    [Fact]
    public async Task LabReportsWithFlagsPendingResultsAndUnknownReport()
    {
        var patient = site.Patient("q-labs", ("就诊卡", "10000001", "张三"));
        string cards = await patient.GetStringAsync(Chaxun + "SelJYBG.aspx?wid=3&openid=q-labs");
        string list = await patient.GetStringAsync(Chaxun + Site.Link(cards, "JYList.aspx"));
        Assert.Contains("血常规报告", list);
        Assert.DoesNotContain("血常规报告", await patient.GetStringAsync(Chaxun + Site.Link(cards, "JYList.aspx").Replace("openid=q-labs", "openid=q-nobody")));
        Assert.DoesNotContain("6003", list);
        // The link is chosen by report id, so the detail checked is report 6001.
        string report = await patient.GetStringAsync(Chaxun + Site.Link(list, "JYDetail.aspx?jcid=6001"));
        // A result cell joins value and unit and ends with ↑ or ↓ when out of range, inside a
        // coloured font tag.
        Assert.Contains("<td>白细胞计数</td><td><font color=\"#339ee2\">11.210^9/L↑</font></td>", report);
        Assert.Contains("9010^9/L↓", report);
        Assert.DoesNotContain("白细胞计数", await patient.GetStringAsync(Chaxun + Site.Link(list, "JYDetail.aspx?jcid=6001").Replace("openid=q-labs", "openid=q-nobody")));

        // Report 6002 shows the not-yet-published message, and the unknown id 9999 shows the
        // no-result message.
        Assert.Contains("暂未发布结果", await patient.GetStringAsync(Chaxun + "JYDetail.aspx?jcid=6002&openid=q-labs&wid=3"));
        Assert.Contains("没有查询到检查结果信息！", await patient.GetStringAsync(Chaxun + "JYDetail.aspx?jcid=9999&openid=q-labs&wid=3"));
    }

    [Fact]
    public async Task RecordCopyAndQueuePosition()
    {
        // The patient holds a 住院号 and two 就诊卡 so that one selector can serve both the record-copy
        // and queue checks.
        var patient = site.Patient("q-copy", ("住院号", "ZY0001", "李四"), ("就诊卡", "10000003", "王五"), ("就诊卡", "10000001", "张三"));
        // cardtype 9 asks whether the 住院号's record may be copied; a bound, filed record shows 可复印.
        Assert.Contains("<p>可复印</p>", await patient.GetStringAsync(Chaxun + "ZYBLFY.aspx?openid=q-copy&cardno=ZY0001&wid=3&cardtype=9"));
        Assert.DoesNotContain("<p>可复印</p>", await patient.GetStringAsync(Chaxun + "ZYBLFY.aspx?openid=q-nobody&cardno=ZY0001&wid=3&cardtype=9"));
        // ZY9999 is not among q-copy's cards, and the page answers 不可复印.
        Assert.Contains("<p>不可复印</p>", await patient.GetStringAsync(Chaxun + "ZYBLFY.aspx?openid=q-copy&cardno=ZY9999&wid=3&cardtype=9"));
        // a record not yet filed (status other than 2) is not copyable either
        site.Execute("BAGL", "insert into BA_SYJBK (zyhm, jlzt, hzxm, cyrq) values ('ZY0005', 1, '李四', '2025061510:00:00')");
        var filing = site.Patient("q-copy-filing", ("住院号", "ZY0005", "李四"));
        Assert.Contains("<p>不可复印</p>", await filing.GetStringAsync(Chaxun + "ZYBLFY.aspx?openid=q-copy-filing&cardno=ZY0005&wid=3&cardtype=9"));

        // cardtype 10 is the queue selector, and each 就诊卡 gets its own MZHZXX.aspx link.
        string cards = await patient.GetStringAsync(Chaxun + "CardSel.aspx?wid=3&openid=q-copy&cardtype=10");
        string queue = await patient.GetStringAsync(Chaxun + Site.Link(cards, "MZHZXX.aspx?openid=q-copy&cardno=10000003"));
        // 王五's registration is second in order with one person ahead, and the expected-time cell
        // reads 10.
        Assert.Contains("<td>就诊顺序号</td><td><font color=\"#339ee2\">2</font>", queue);
        Assert.Contains("<td>当前时刻排在前面的人数</td><td><font color=\"#339ee2\">1</font>", queue);
        Assert.Contains("<td>预计就诊时间</td><td><font color=\"#339ee2\">10</font>", queue);
        Assert.DoesNotContain("就诊顺序号", await patient.GetStringAsync(Chaxun + "MZHZXX.aspx?openid=q-nobody&cardno=10000003&wid=3&cardtype=10"));
        // 张三 has no registration today
        Assert.Contains("没有查询到未就诊的记录！", await patient.GetStringAsync(Chaxun + Site.Link(cards, "MZHZXX.aspx?openid=q-copy&cardno=10000001")));
    }

    [Fact]
    public async Task ReportsByCardAndPhoneOrIdNumber()
    {
        var patient = site.Browser();
        // The chengshifuwu pages take no openid; the card is checked against a phone or ID number
        // typed into the form.
        string input = await patient.GetStringAsync("/chengshifuwu/JCInput.aspx");
        string exams = await Site.Post(patient, "/chengshifuwu/JCInput.aspx", input,
            new() { ["keshiid"] = "就诊卡", ["txtCardno"] = "10000001", ["txtTEL"] = "13800000001", ["btnPost"] = "查询" });
        Assert.Contains("彩超检查", exams);
        string report = await patient.GetStringAsync("/chengshifuwu/" + Site.Link(exams, "JCDetail.aspx"));
        Assert.Contains("肝胆脾胰未见明显异常。", report);
        // The same card with another phone number gets the mismatch message and no exam names.
        string wrongPhone = await Site.Post(patient, "/chengshifuwu/JCInput.aspx", input,
            new() { ["keshiid"] = "就诊卡", ["txtCardno"] = "10000001", ["txtTEL"] = "13800000009", ["btnPost"] = "查询" });
        Assert.Contains("绑定的手机号码不匹配!", wrongPhone);
        Assert.DoesNotContain("彩超", wrongPhone);

        // lab reports by 住院号 and ID number
        string labInput = await patient.GetStringAsync("/chengshifuwu/JYInput.aspx");
        // For a 住院号 the txtTEL field carries an ID number instead of a phone number.
        string labs = await Site.Post(patient, "/chengshifuwu/JYInput.aspx", labInput,
            new() { ["keshiid"] = "住院号", ["txtCardno"] = "ZY0001", ["txtTEL"] = "110101198505052345", ["btnPost"] = "查询" });
        Assert.Contains("生化报告", labs);
        // Only the 住院号's 生化 report may appear, not the 血常规 report of the 就诊卡.
        Assert.DoesNotContain("血常规", labs);
        string lab = await patient.GetStringAsync("/chengshifuwu/" + Site.Link(labs, "JYDetail.aspx"));
        Assert.Contains("<td>谷丙转氨酶</td><td><font color=\"#339ee2\">62U/L↑</font></td>", lab);

        // lists and reports only for the card checked in this browser
        var stranger = site.Browser();
        Assert.DoesNotContain("彩超检查", await stranger.GetStringAsync("/chengshifuwu/JCList.aspx?cardno=10000001&cardtype=" + Uri.EscapeDataString("就诊卡")));
        // The detail links are the ones found on the first browser's result pages; opening them
        // elsewhere must not reveal the report text.
        Assert.DoesNotContain("肝胆脾胰", await stranger.GetStringAsync("/chengshifuwu/" + Site.Link(exams, "JCDetail.aspx")));
        Assert.DoesNotContain("生化报告", await stranger.GetStringAsync("/chengshifuwu/JYList.aspx?cardno=ZY0001&cardtype=" + Uri.EscapeDataString("住院号")));
        Assert.DoesNotContain("谷丙转氨酶", await stranger.GetStringAsync("/chengshifuwu/" + Site.Link(labs, "JYDetail.aspx")));
    }
}
