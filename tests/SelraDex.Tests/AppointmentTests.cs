/*
 * Walks the patient-side WeChat pages as a patient would, and checks the rows written to the HIS
 * database (THIS4_HIS), to the site's own SelraDex tables and to the MZHSZ queue tables. Each test
 * makes a unique openid and binds a card to it with Bound. It then moves from page to page with
 * Tap, which follows the first link whose text starts with a given prefix, or it posts straight to
 * a confirm URL it builds itself. Sent WeChat messages are read back from messages.json in the run
 * folder by LastMessage. Local-schedule tests seed their own department, doctor, shift and slot
 * with LocalSlot; HIS tests rely on the schedule ids and numbers already present in THIS4_HIS.
 */
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

namespace SelraDex.Tests;

/// <summary>
/// A patient in WeChat books with a doctor on the HIS schedule or on the site's own schedule, sees and cancels
/// the bookings, registers for today, and books or cancels by card number and phone; on the sample patients and schedules of
/// THIS4_HIS (doctors D001 王医生 and D003 陈医生, WeChat numbers 6-8 each day from today on).
/// </summary>
[Collection("site")]
public class AppointmentTests(Site site)
{
    /// <summary>
    /// Page folders for the booking pages, the same-day registration pages and the card-and-phone
    /// city service pages.
    /// </summary>
    private const string Yyxx = "/sytaren/yyxx/", Ghxx = "/sytaren/ghxx/", City = "/chengshifuwu/";

    /// <summary>A new WeChat user with one outpatient card bound, as the personal centre leaves it; returns the card's id.</summary>
    private long Bound(string openid, string cardno, string name)
    {
        // The user row comes first, so the card row below can find its mainid by openid.
        site.Execute("SelraDex", "insert into YY_UserMain(wid,openid,nicheng,xingming,yytel,createtime,isguanzhu) values(3,$o,'n',$n,'','','1')",
            ("$o", openid), ("$n", name));
        site.Execute("SelraDex", "insert into YY_UserDetail(mainid,relation,cardtype,cardno,cardname,sfzno,lxdh,lxdz,isdel) "
            + "select id,'本人','就诊卡',$c,$n,'','','','0' from YY_UserMain where openid=$o", ("$o", openid), ("$c", cardno), ("$n", name));
        // Returns the card row's id, which the booking URLs carry as id. It is read back as the
        // largest id, so it must be the newest card row.
        return (long)site.Scalar("SelraDex", "select max(id) from YY_UserDetail");
    }

    /// <summary>Opens the page's first link that starts with the given text, as a tap on it does.</summary>
    private static async Task<(string Url, string Html)> Tap(HttpClient patient, string folder, string html, string start)
    {
        // The link found in the page is resolved against the folder it came from. Only the path
        // and query are kept, so the returned URL also works as the address to post the form back
        // to.
        string url = new Uri(new Uri(Site.Url + folder), Site.Link(html, start)).PathAndQuery;
        return (url, await patient.GetStringAsync(url));
    }

    /// <summary>
    /// An offset in days from today. For example, Day(1) on 2 March gives the next day as yyyyMMdd,
    /// the form used in HIS links, while form fields pass "yyyy-MM-dd".
    /// </summary>
    private static string Day(int days, string format = "yyyyMMdd") => DateTime.Now.AddDays(days).ToString(format);

    /// <summary>
    /// Takes the last message addressed to openid and returns its body. Last throws if nothing has
    /// been sent to that openid.
    /// </summary>
    private JsonNode LastMessage(string openid) => JsonNode.Parse(File.ReadAllText(Path.Combine(site.RunFolder, "weixin", "messages.json")))
        .AsArray().Last(m => (string)m["touser"] == openid)["body"];

    private object His(string sql) => site.Scalar("THIS4_HIS", sql);

    /// <summary>A department, doctor, afternoon shift and one slot of the given places in the site's own schedule; returns the ids.</summary>
    private (long Dept, long Doctor, long Slot) LocalSlot(string dept, int places, string day)
    {
        // bclx '1' ties the department to shift type 1, the same type the afternoon shift below is
        // given.
        site.Execute("SelraDex", "insert into YY_KSGL(wid,kscode,ksmc,parentid,isdel,sort_id,class_layer,bclx) values(3,'',$n,0,'0',1,1,'1')", ("$n", dept));
        site.Execute("SelraDex", "insert into YY_Person(wid,zjname,sex,zhicheng,sskeshi,touxiang,jianjie,jieshao,shanchanglingyu,isdel,remark,sort_id) "
            + "select 3,$n,'1','1',max(id),'','简介','介绍','擅长','0','',1 from YY_KSGL", ("$n", dept + "医生"));
        site.Execute("SelraDex", "insert into YY_BANCI(BANCINAME,BANCILEIXINGID) values('下午',1)");
        // The slot joins the newest department, doctor and shift. hys is its number of places, and
        // remark starts at '0'; the tests read remark as the number of places taken.
        site.Execute("SelraDex", "insert into YY_YYXXB(ksid,riqi,ysid,shijian,bcmc,hys,remark,add_time,add_id) "
            + "select (select max(id) from YY_KSGL),1,(select max(id) from YY_Person),$d,(select max(BANCIID) from YY_BANCI),$h,'0','','1'", ("$d", day), ("$h", places));
        return ((long)site.Scalar("SelraDex", "select max(id) from YY_KSGL"), (long)site.Scalar("SelraDex", "select max(id) from YY_Person"),
            (long)site.Scalar("SelraDex", "select max(id) from YY_YYXXB"));
    }

    [Fact]
    public async Task NoticeAndRulesLeadToTheBooking()
    {
        var patient = site.Browser();
        // The notice page must carry the rule against booking past days, and must link on to the
        // department search with the same wid and openid.
        string notice = await patient.GetStringAsync(Yyxx + "YYXZ.aspx?wid=3&openid=notice");
        Assert.Contains("不能预约往日", notice);
        Assert.Contains("YYKSSEAR.aspx?wid=3&openid=notice", notice);
        Assert.Contains("同意并预约", await patient.GetStringAsync(Yyxx + "YYJL.aspx?wid=3&openid=notice"));
    }

    [Fact]
    public async Task HisBookingTakesTheNumberAndSendsTheMessage()
    {
        // A random suffix keeps each run's openid apart from rows left by earlier runs.
        string openid = "his-book" + Guid.NewGuid().ToString("N")[..8];
        long card = Bound(openid, "10000001", "张三");
        var patient = site.Browser();
        string url = Yyxx + "YYKSSEAR.aspx?wid=3&openid=" + openid;
        // The department search for tomorrow is a form post. The page it returns holds the
        // department links dated with Day(1).
        string depts = await Site.Post(patient, url, await patient.GetStringAsync(url), new() { ["startDate"] = Day(1, "yyyy-MM-dd"), ["btnPost"] = "查询科室" });
        var doctors = await Tap(patient, Yyxx, depts, "YSList.aspx?kscode=0101&zxrq=" + Day(1));
        Assert.Contains("王医生", doctors.Html);
        var numbers = await Tap(patient, Yyxx, doctors.Html, "YSDetail.aspx?ysid=D001");
        Assert.Contains("14:00-14:30", numbers.Html);
        // Picks schedule row 101 and number 6 of doctor D001.
        var cards = await Tap(patient, Yyxx, numbers.Html, "CardsSel.aspx?wid=3&openid=" + openid + "&pbmxid=101&yscode=D001&ghhx=6");
        var confirm = await Tap(patient, Yyxx, cards.Html, "YYQR.aspx?id=" + card);
        Assert.Contains("王医生 主任医师", confirm.Html);
        Assert.Contains("25.00元", confirm.Html);

        Assert.Contains("预约成功!请您按时就诊", await Site.Post(patient, confirm.Url, confirm.Html, new() { ["btnPost"] = "确认预约" }));
        // The HIS appointment record holds patid|ysdm|ksdm|yyxh|jlzt. 1001 is the HIS patient
        // behind card 10000001, yyxh is the number booked, and jlzt is 0.
        Assert.Equal("1001|D001|0101|6|0", His("select patid||'|'||ysdm||'|'||ksdm||'|'||yyxh||'|'||jlzt from GH_SH_GHYYK where zjxh='101'"));
        // The number row for hxlx '6' is marked taken with jlzt 1.
        Assert.Equal(1L, His("select jlzt from GH_YY_PBZBMX_HX where pbmxid=101 and ghhx=6 and hxlx='6'"));
        var message = LastMessage(openid);
        Assert.Equal("王医生", (string)message["data"]["keyword4"]["value"]);
        // Reopening the doctor's numbers shows number 6 as booked.
        Assert.Contains("已约", await patient.GetStringAsync(numbers.Url));
    }

    [Fact]
    public async Task HisBookingRefusesPastDaysSecondBookingsAndTakenNumbers()
    {
        string openid = "his-refused" + Guid.NewGuid().ToString("N")[..8], other = "his-other" + Guid.NewGuid().ToString("N")[..8];
        long card = Bound(openid, "10000001", "张三"), otherCard = Bound(other, "10000003", "王五");
        var patient = site.Browser();
        string url = Yyxx + "YYKSSEAR.aspx?wid=3&openid=" + openid;
        // A past start date is refused before any department link is offered.
        string past = await Site.Post(patient, url, await patient.GetStringAsync(url), new() { ["startDate"] = Day(-1, "yyyy-MM-dd"), ["btnPost"] = "查询科室" });
        Assert.Contains("不能预约往日信息", past);
        Assert.DoesNotContain("YSList.aspx", past);

        // Builds the confirm URL for schedule row 202 and pairs each card with the openid it is
        // bound to, so only the foreign-card case further down mixes them.
        string Confirm(long id, int number) => Yyxx + "YYQR.aspx?wid=3&openid=" + (id == card ? openid : other) + "&pbmxid=202&yscode=D003&ksdm=0102&id=" + id + "&ghhx=" + number;
        async Task<string> Book(long id, int number) => await Site.Post(patient, Confirm(id, number), await patient.GetStringAsync(Confirm(id, number)), new() { ["btnPost"] = "确认预约" });
        Assert.Contains("预约成功", await Book(card, 6));
        // The same card on the same schedule row is refused even for another number, and number 7
        // stays free.
        Assert.Contains("不能重复预约", await Book(card, 7));
        Assert.Equal(0L, His("select jlzt from GH_YY_PBZBMX_HX where pbmxid=202 and ghhx=7 and hxlx='6'"));

        // the number that is taken books nothing and says so
        Assert.Contains("该号源已被预约", await Book(otherCard, 6));
        Assert.Equal(1L, His("select count(*) from GH_SH_GHYYK where zjxh='202'"));

        // another account's card neither shows nor books
        string foreign = Confirm(otherCard, 8).Replace("openid=" + other, "openid=" + openid);
        string page = await patient.GetStringAsync(foreign);
        Assert.DoesNotContain("王五", page);
        await Site.Post(patient, foreign, page, new() { ["btnPost"] = "确认预约" });
        Assert.Equal(1L, His("select count(*) from GH_SH_GHYYK where zjxh='202'"));
    }

    [Fact]
    public async Task HisBookingIsListedAndCancellingFreesTheNumber()
    {
        string openid = "his-list" + Guid.NewGuid().ToString("N")[..8];
        long card = Bound(openid, "10000004", "赵六");
        var patient = site.Browser();
        string book = Yyxx + "YYQR.aspx?wid=3&openid=" + openid + "&pbmxid=103&yscode=D001&ksdm=0101&ghhx=6&id=" + card;
        Assert.Contains("预约成功", await Site.Post(patient, book, await patient.GetStringAsync(book), new() { ["btnPost"] = "确认预约" }));

        string cards = await patient.GetStringAsync(Yyxx + "YYJLSEL.aspx?wid=3&openid=" + openid);
        var list = await Tap(patient, Yyxx, cards, "YYJLSELLIST.aspx?id=" + card);
        Assert.Contains("[内科|王医生]", list.Html);
        string other = "his-stranger" + Guid.NewGuid().ToString("N")[..8];
        Bound(other, "10000003", "王五");
        // The same card id asked for under another account's openid must not list the booking.
        Assert.DoesNotContain("[内科|王医生]", await patient.GetStringAsync(Yyxx + "YYJLSELLIST.aspx?id=" + card + "&openid=" + other + "&wid=3"));
        var detail = await Tap(patient, Yyxx, list.Html, "YYJLSELDetail.aspx?id=" + card + "&openid=" + openid + "&wid=3&pbmxid=103");
        Assert.Contains("14:00-14:30", detail.Html);

        string stranger = detail.Url.Replace("openid=" + openid, "openid=" + other);
        // A cancel posted under the other account's openid is answered as if the booking no longer
        // existed, and the booking stays in place.
        Assert.Contains("预约信息已经不存在!", await Site.Post(patient, stranger, await patient.GetStringAsync(stranger), new() { ["btnPost"] = "取消预约" }));
        // The real cancel deletes the HIS record and sets the number's jlzt back to 0. The cancel
        // message then starts with "成功取消".
        Assert.Contains("预约取消成功!", await Site.Post(patient, detail.Url, detail.Html, new() { ["btnPost"] = "取消预约" }));
        Assert.Equal(0L, His("select count(*) from GH_SH_GHYYK where zjxh='103'"));
        Assert.Equal(0L, His("select jlzt from GH_YY_PBZBMX_HX where pbmxid=103 and ghhx=6 and hxlx='6'"));
        Assert.Contains("成功取消", (string)LastMessage(openid)["data"]["first"]["value"]);
        // Cancelling again finds nothing to cancel.
        Assert.Contains("预约信息已经不存在!", await Site.Post(patient, detail.Url, detail.Html, new() { ["btnPost"] = "取消预约" }));
    }

    [Fact]
    public async Task SiteScheduleBookingCountsThePlace()
    {
        string openid = "site-book" + Guid.NewGuid().ToString("N")[..8];
        long card = Bound(openid, "10000001", "张三");
        var (dept, doctor, slot) = LocalSlot("本站内科", 2, Day(2, "yyyy-MM-dd"));
        var patient = site.Browser();
        string url = Yyxx + "DLYYKSSEAR.aspx?wid=3&openid=" + openid;
        string depts = await Site.Post(patient, url, await patient.GetStringAsync(url), new() { ["startDate"] = Day(2, "yyyy-MM-dd"), ["btnPost"] = "查询科室" });
        // The trailing & keeps the department id exact. Department 12 must not match a link for
        // 123.
        var doctors = await Tap(patient, Yyxx, depts, "DLYSList.aspx?kscode=" + dept + "&");
        var places = await Tap(patient, Yyxx, doctors.Html, "DLYSDetail.aspx?ksdm=" + dept);
        Assert.Contains("本站内科医生", places.Html);
        // "余.2" shows the two places the slot was seeded with.
        Assert.Contains("余.2", places.Html);
        var cards = await Tap(patient, Yyxx, places.Html, "DLCardsSel.aspx");
        var confirm = await Tap(patient, Yyxx, cards.Html, "DLYYQR.aspx?id=" + card);
        Assert.Contains("下午", confirm.Html);

        Assert.Contains("预约成功", await Site.Post(patient, confirm.Url, confirm.Html, new() { ["btnPost"] = "确认预约" }));
        // One booking raises remark from "0" to "1".
        Assert.Equal("1", site.Scalar("SelraDex", "select remark from YY_YYXXB where id=" + slot));
        // The booking row holds cardno|yyshijian|yystatus|yyxh. The shift name goes into
        // yyshijian, the status is "0" and the queue number is "1".
        Assert.Equal("10000001|下午|0|1", site.Scalar("SelraDex", "select cardno||'|'||yyshijian||'|'||yystatus||'|'||yyxh from YY_YYJLB where yyxxid=" + slot));
        Assert.Equal("本站内科医生", (string)LastMessage(openid)["data"]["keyword4"]["value"]);
        // The doctor page now shows one place left.
        Assert.Contains("余.1", await patient.GetStringAsync(places.Url));
    }

    [Fact]
    public async Task SiteScheduleRefusesSecondBookingsAndFullShifts()
    {
        string openid = "site-refused" + Guid.NewGuid().ToString("N")[..8], other = "site-rival" + Guid.NewGuid().ToString("N")[..8];
        long card = Bound(openid, "10000001", "张三"), otherCard = Bound(other, "10000003", "王五");
        var (dept, doctor, slot) = LocalSlot("本站外科", 1, Day(3, "yyyy-MM-dd"));
        var patient = site.Browser();
        async Task<string> Book(string who, long id)
        {
            // ghhx is always 1 here, and the slot has one place, so the second booking by another
            // patient finds it full.
            string url = Yyxx + "DLYYQR.aspx?wid=3&openid=" + who + "&pbmxid=" + slot + "&yscode=" + doctor + "&ghhx=1&ksdm=" + dept + "&id=" + id;
            return await Site.Post(patient, url, await patient.GetStringAsync(url), new() { ["btnPost"] = "确认预约" });
        }
        Assert.Contains("预约成功", await Book(openid, card));
        // A second booking by the same card is refused before the full check is reached.
        Assert.Contains("不能重复预约", await Book(openid, card));
        Assert.Contains("约满", await Book(other, otherCard));
        // Neither refused attempt changes the taken count or adds a booking row.
        Assert.Equal("1", site.Scalar("SelraDex", "select remark from YY_YYXXB where id=" + slot));
        Assert.Equal(1L, site.Scalar("SelraDex", "select count(*) from YY_YYJLB where yyxxid=" + slot));
        // With every place taken, the doctor page offers none for that day.
        string places = await patient.GetStringAsync(Yyxx + "DLYSDetail.aspx?ksdm=" + dept + "&ksmc=x&zxsj=" + Day(3, "yyyy-MM-dd") + "&ysid=" + doctor + "&wid=3&openid=" + other);
        Assert.Contains("当日无手机可预约号源", places);
    }

    [Fact]
    public async Task SiteScheduleBookingIsListedAndCancellingGivesThePlaceBack()
    {
        string openid = "site-list" + Guid.NewGuid().ToString("N")[..8];
        long card = Bound(openid, "10000004", "赵六");
        // The slot is dated today and has three places, enough for both bookings below.
        var (dept, doctor, slot) = LocalSlot("本站儿科", 3, Day(0, "yyyy-MM-dd"));
        var patient = site.Browser();
        long otherCard = Bound("site-other" + openid, "10000003", "王五");
        // This account's openid paired with a card bound to another account. The page must not
        // show the card holder, and the post reports the card as not found.
        string foreign = Yyxx + "DLYYQR.aspx?wid=3&openid=" + openid + "&pbmxid=" + slot + "&yscode=" + doctor + "&ghhx=1&ksdm=" + dept + "&id=" + otherCard;
        Assert.DoesNotContain("王五", await patient.GetStringAsync(foreign));
        Assert.Contains("未找到登记卡号", await Site.Post(patient, foreign, await patient.GetStringAsync(foreign), new() { ["btnPost"] = "确认预约" }));
        // The other account books first, so two places are taken before this card's booking is
        // cancelled.
        foreach (var (who, id) in new[] { ("site-other" + openid, otherCard), (openid, card) })
        {
            string book = Yyxx + "DLYYQR.aspx?wid=3&openid=" + who + "&pbmxid=" + slot + "&yscode=" + doctor + "&ghhx=1&ksdm=" + dept + "&id=" + id;
            Assert.Contains("预约成功", await Site.Post(patient, book, await patient.GetStringAsync(book), new() { ["btnPost"] = "确认预约" }));
        }

        // today's afternoon booking is valid, and the list links the booked slot (YY_YYXXB.id), not the booking's own id
        string cards = await patient.GetStringAsync(Yyxx + "DLYYJLSEL.aspx?wid=3&openid=" + openid);
        var list = await Tap(patient, Yyxx, cards, "DLYYJLSELLIST.aspx?id=" + card);
        var detail = await Tap(patient, Yyxx, list.Html, "DLYYJLSELDetail.aspx?id=" + card + "&openid=" + openid + "&wid=3&pbmxid=" + slot + "&");
        Assert.Contains("本站儿科医生", detail.Html);

        // another account cannot cancel the booking of this card
        string stranger = detail.Url.Replace("openid=" + openid, "openid=site-other" + openid);
        await Site.Post(patient, stranger, await patient.GetStringAsync(stranger), new() { ["btnPost"] = "取消预约" });
        Assert.NotEqual("3", site.Scalar("SelraDex", "select yystatus from YY_YYJLB where yyxxid=" + slot + " and cardno='10000004'"));
        Assert.Contains("预约取消成功!", await Site.Post(patient, detail.Url, detail.Html, new() { ["btnPost"] = "取消预约" }));
        // Status "3" marks the booking cancelled, and remark drops from "2" to "1".
        Assert.Equal("3", site.Scalar("SelraDex", "select yystatus from YY_YYJLB where yyxxid=" + slot + " and cardno='10000004'"));
        Assert.Equal("1", site.Scalar("SelraDex", "select remark from YY_YYXXB where id=" + slot));
        // A repeated cancel must not give the place back a second time, so remark stays "1".
        await Site.Post(patient, detail.Url, detail.Html, new() { ["btnPost"] = "取消预约" });
        Assert.Equal("1", site.Scalar("SelraDex", "select remark from YY_YYXXB where id=" + slot));
        Assert.Contains("成功取消", (string)LastMessage(openid)["data"]["first"]["value"]);
        // The bookings list now marks this booking 失效.
        Assert.Contains("失效", await patient.GetStringAsync(list.Url));
    }

    [Fact]
    public async Task SameDayRegistrationConfirmsTheQuoteAndQueuesThePatient()
    {
        string openid = "same-day" + Guid.NewGuid().ToString("N")[..8];
        long card = Bound(openid, "10000002", "李四");
        var patient = site.Browser();
        string depts = await patient.GetStringAsync(Ghxx + "GHKS.aspx?wid=3&openid=" + openid);
        // The same-day department page links straight to card selection for department 0102.
        var cards = await Tap(patient, Ghxx, depts, "CardsSel.aspx?kscode=0102");
        var confirm = await Tap(patient, Ghxx, cards.Html, "GHQR.aspx?id=" + card);
        Assert.Contains("李四", confirm.Html);
        // The confirm page shows the patient and the fee quote of 13.5.
        Assert.Contains("13.5", confirm.Html);

        string done = await Site.Post(patient, confirm.Url, confirm.Html, new() { ["btnPost"] = "确认挂号" });
        // Reads the queue number from the success text. It is empty when the text is missing,
        // which the next assertion catches.
        string number = Regex.Match(done, "挂号成功！挂号序号为(\\d+)").Groups[1].Value;
        Assert.NotEqual("", number);
        // The HIS registration row for patient 1002 in department 0102 carries jsbz 1 and the same
        // number.
        Assert.Equal(1L, His("select count(*) from GH_GHZDK where patid=1002 and ksdm='0102' and jsbz=1 and ghhx=" + number));
        // Registration also writes the patient into the MZHSZ queue tables, with the department
        // name and phone.
        Assert.Equal("1002|外科|13800000002", site.Scalar("MZHSZ", "select PATID||'|'||KSMC||'|'||LXDH from OUTP_FZ_ZQJHJL where PATID='1002' and KSDM='0102'"));
        Assert.Equal(1L, site.Scalar("MZHSZ", "select count(*) from OUTP_FZ_ZJJHJL where PATID='1002' and KSDM='0102'"));
        Assert.Equal(number + "号", (string)LastMessage(openid)["data"]["keyword5"]["value"]);
    }

    [Fact]
    public async Task CardsTheHisDoesNotHoldOrWhosePhoneDiffersAreRefused()
    {
        var patient = site.Browser();
        // A card number the HIS does not hold is refused as soon as the page opens.
        Assert.Contains("未找到病人信息", await patient.GetStringAsync(Ghxx + "GHQR.aspx?id=1&openid=x&wid=3&kscode=0101&ksname=内科&cardno=99999999"));
        // Both city forms check the card first and then the phone: an unknown card gives one
        // message, and a known card with a different phone gives the other.
        foreach (string page in new[] { "inputcards.aspx?wid=3&openid=x&pbmxid=104&yscode=D001&ghhx=6&ksdm=0101", "inputcard.aspx?wid=3&openid=x" })
        {
            string form = await patient.GetStringAsync(City + page);
            Assert.Contains("输入卡号不存在", await Site.Post(patient, City + page, form, new() { ["txtCardno"] = "99999999", ["txtLXDH"] = "13800000003", ["Button1"] = "x" }));
            Assert.Contains("手机号码不符", await Site.Post(patient, City + page, form, new() { ["txtCardno"] = "10000003", ["txtLXDH"] = "13900000000", ["Button1"] = "x" }));
        }
    }

    [Fact]
    public async Task CityServiceBooksByCardNumberAndPhone()
    {
        string openid = "city-book" + Guid.NewGuid().ToString("N")[..8];
        var patient = site.Browser();
        string doctors = await patient.GetStringAsync(City + "yslist.aspx?wid=3&openid=" + openid + "&kscode=0101&zxrq=" + Day(4));
        // Slicing between the first <h4> and its closing tag keeps Tap to the doctor link inside
        // that heading.
        var numbers = await Tap(patient, City, doctors[doctors.IndexOf("<h4>")..doctors.IndexOf("</h4>")], "ysdetail.aspx?ysid=D001"); // the doctor's name
        var form = await Tap(patient, City, numbers.Html, "inputcards.aspx?wid=3&openid=" + openid + "&pbmxid=104&yscode=D001&ghhx=7");
        // A matching card and phone lead on to the confirm page, which shows the patient and the
        // 14:30-15:00 time of number 7.
        string confirm = await Site.Post(patient, form.Url, form.Html, new() { ["txtCardno"] = "10000003", ["txtLXDH"] = "13800000003", ["Button1"] = "下一步" });
        Assert.Contains("就诊人：王五", confirm);
        Assert.Contains("14:30-15:00", confirm);

        // On the city pages id carries the card number itself, not a card row id.
        string url = City + "yyqr.aspx?id=10000003&openid=" + openid + "&wid=3&pbmxid=104&yscode=D001&ghhx=7&ksdm=0101";
        Assert.Contains("预约成功", await Site.Post(patient, url, confirm, new() { ["btnPost"] = "确认预约" }));
        // HIS patient 1003 holds number 7 on schedule row 104.
        Assert.Equal("1003|7", His("select patid||'|'||yyxh from GH_SH_GHYYK where zjxh='104'"));
        Assert.Equal(1L, His("select jlzt from GH_YY_PBZBMX_HX where pbmxid=104 and ghhx=7 and hxlx='6'"));
        Assert.Equal("王五", (string)LastMessage(openid)["data"]["keyword1"]["value"]);
        // The same number booked with another card is refused, because it is already taken.
        Assert.Contains("该号已被预约", await Site.Post(patient, url.Replace("10000003", "10000004"), confirm, new() { ["btnPost"] = "确认预约" }));
    }

    [Fact]
    public async Task CityServiceBookingIsListedAndCancelled()
    {
        string openid = "city-list" + Guid.NewGuid().ToString("N")[..8];
        var patient = site.Browser();
        string book = City + "yyqr.aspx?id=10000004&openid=" + openid + "&wid=3&pbmxid=205&yscode=D003&ghhx=8&ksdm=0102";
        Assert.Contains("预约成功", await Site.Post(patient, book, await patient.GetStringAsync(book), new() { ["btnPost"] = "确认预约" }));

        string url = City + "inputcard.aspx?wid=3&openid=" + openid;
        // The bookings are listed only after the card number and its phone match.
        string list = await Site.Post(patient, url, await patient.GetStringAsync(url), new() { ["txtCardno"] = "10000004", ["txtLXDH"] = "13800000004", ["Button1"] = "查询预约" });
        Assert.Contains("陈医生 有效", list);
        var detail = await Tap(patient, City, list, "yyjlseldetail.aspx?id=10000004&openid=" + openid + "&wid=3&pbmxid=205");
        Assert.Contains("就诊人：赵六", detail.Html);

        // a browser that has not checked the card's phone neither lists nor cancels its bookings
        var stranger = site.Browser();
        // The stranger is a new browser that has not checked the phone. Even with the card number
        // in the URL it lists none of the bookings.
        Assert.DoesNotContain("陈医生", await stranger.GetStringAsync(City + "yyjlsellist.aspx?id=10000004&openid=x" + openid + "&wid=3"));
        // A cancel from that browser must leave the HIS record in place.
        await Site.Post(stranger, detail.Url, await stranger.GetStringAsync(detail.Url), new() { ["btnPost"] = "取消预约" });
        Assert.Equal(1L, His("select count(*) from GH_SH_GHYYK where zjxh='205'"));

        // Cancelling from the browser that checked the phone deletes the HIS record and sets the
        // number's jlzt back to 0.
        await Site.Post(patient, detail.Url, detail.Html, new() { ["btnPost"] = "取消预约" });
        Assert.Equal(0L, His("select count(*) from GH_SH_GHYYK where zjxh='205'"));
        Assert.Equal(0L, His("select jlzt from GH_YY_PBZBMX_HX where pbmxid=205 and ghhx=8 and hxlx='6'"));
        Assert.Contains("成功取消", (string)LastMessage(openid)["data"]["first"]["value"]);
    }
}
