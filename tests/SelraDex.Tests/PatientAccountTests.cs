/*
 * Drives the patient pages of accounts 3 and 68 against the HIS sample patients. Each test makes
 * fresh openids with NewOpenid, so its rows do not collide with other tests sharing the site
 * fixture. Registered seeds a user row directly wherever the registration page itself is not under
 * test. Card and Applicant build the posted field sets, and Site.Post is passed an already fetched
 * page as its third argument. SendCode has to run in the same HttpClient that later submits the
 * archive form, because the archive pages accept a code only in the browser that checked it.
 */
using System.Text.Json.Nodes;
using Xunit;

namespace SelraDex.Tests;

/// <summary>
/// Registration, card binding, health archive, questions and department phones, departments and
/// experts, hospital address, message pages: a patient in WeChat on the sample patients of THIS4_HIS.
/// </summary>
[Collection("site")]
public class PatientAccountTests(Site site)
{
    /// <summary>
    /// Appends eight hex characters of a new GUID, e.g. "reg" + "1a2b3c4d"; the last four are what
    /// the nickname checks compare.
    /// </summary>
    private static string NewOpenid(string prefix) => prefix + Guid.NewGuid().ToString("N")[..8];

    /// <summary>
    /// Inserts a main user row and returns its id, which YY_UserDetail rows reference as mainid;
    /// wid defaults to 3, and the archive test passes 68.
    /// </summary>
    private long Registered(string openid, string name, int wid = 3)
    {
        site.Execute("SelraDex", "insert into YY_UserMain(wid,openid,nicheng,sex,xingming,yytel,createtime,isguanzhu) values($w,$o,'n','',$n,'','','1')",
            ("$w", wid), ("$o", openid), ("$n", name));
        return (long)site.Scalar("SelraDex", "select id from YY_UserMain where openid=$o", ("$o", openid));
    }

    /// <summary>
    /// Fields for BindCardsForm: keshiid carries the card type and guanxiid the relation, fixed to
    /// 本人 here, so callers change the relation by editing the returned dictionary.
    /// </summary>
    private static Dictionary<string, string> Card(string type, string cardno, string name, string sfz, string tel) => new()
    {
        ["keshiid"] = type, ["guanxiid"] = "本人", ["txtCardno"] = cardno, ["txtName"] = name, ["txtSFZ"] = sfz, ["txtTel"] = tel,
        ["txtTelAddr"] = "", ["Button1"] = "保存"
    };

    [Fact]
    public async Task RegisterBindsTheCardsTheHisHoldsForNameAndPhoneAndWarnsTheSecondTime()
    {
        string openid = NewOpenid("reg"), url = "/sytaren/grzx/Register.aspx?openid=" + openid + "&wid=3";
        var patient = site.Browser();
        var fields = new Dictionary<string, string> { ["txtName"] = "李四", ["txtTel"] = "13800000002", ["btnPost"] = "注册" };

        // The HIS holds a visit card and an inpatient number for this name and phone, and
        // registration binds both to the new user.
        string cards = await Site.Submit(patient, url, fields);
        Assert.Contains("[就诊卡]</font>10000002", cards);
        Assert.Contains("[住院号]</font>ZY0001", cards);
        // the nickname is what WeChat answers (its stand-in: 微信用户 and the openid's last four)
        Assert.Equal("微信用户" + openid[^4..], site.Scalar("SelraDex", "select nicheng from YY_UserMain where openid=$o", ("$o", openid)));

        // A second registration for the same openid is refused, and the count proves no second
        // main row was written.
        Assert.Contains("您的微信已经注册！", await Site.Submit(patient, url, fields));
        Assert.Equal(1L, site.Scalar("SelraDex", "select count(*) from YY_UserMain where openid=$o", ("$o", openid)));
    }

    [Fact]
    public async Task CardIsBoundWithATemplateMessageEditedUnboundAndBoundAgain()
    {
        string openid = NewOpenid("bind");
        long mainid = Registered(openid, "张三");
        var patient = site.Browser();
        string list = "/sytaren/grzx/BindCards.aspx?wid=3&openid=" + openid;

        Assert.Contains("没有任何记录", await patient.GetStringAsync(list));
        // Pressing the add button on the empty list opens the form that the card is then posted
        // over.
        string form = await Site.Submit(patient, list, new() { ["btnPost"] = "添加卡片" });
        Assert.Contains("name=\"txtCardno\"", form);
        // The binding sends a template message, recorded in messages.json under the run folder;
        // Single fails unless exactly one message went to this openid, and keyword1 holds the card
        // number.
        string done = await Site.Post(patient, "/sytaren/grzx/BindCardsForm.aspx?openid=" + openid + "&wid=3", form,
            Card("就诊卡", "10000003", "王五", "", "13800000003"));
        Assert.Contains("绑定信息成功!", done);
        var message = JsonNode.Parse(File.ReadAllText(Path.Combine(site.RunFolder, "weixin", "messages.json"))).AsArray()
            .Single(m => (string)m["touser"] == openid)["body"];
        Assert.Equal("10000003", (string)message["data"]["keyword1"]["value"]);
        Assert.Contains("[就诊卡]</font>10000003", await patient.GetStringAsync(list));

        // The detail id is read back to build the edit URL, which is the form URL plus id.
        long id = (long)site.Scalar("SelraDex", "select id from YY_UserDetail where mainid=$m", ("$m", mainid));
        string edit = "/sytaren/grzx/BindCardsForm.aspx?openid=" + openid + "&id=" + id + "&wid=3";
        var changed = Card("就诊卡", "10000003", "王五", "", "13800000003");
        changed["guanxiid"] = "子女";
        // Saving with only the relation changed keeps the card listed and updates the relation
        // column.
        Assert.Contains("[就诊卡]</font>10000003", await Site.Submit(patient, edit, changed));
        Assert.Equal("子女", site.Scalar("SelraDex", "select relation from YY_UserDetail where id=$i", ("$i", id)));
        // another user neither takes the card over nor unbinds it
        string stranger = NewOpenid("bind");
        Registered(stranger, "李四");
        // The stranger reuses the same detail id under their own openid for a save and then an
        // unbind.
        string foreign = "/sytaren/grzx/BindCardsForm.aspx?openid=" + stranger + "&id=" + id + "&wid=3";
        await Site.Submit(patient, foreign, changed);
        await Site.Submit(patient, foreign, new() { ["btnDel"] = "解除绑定" });
        // The row must still belong to the first user and still be active after both foreign
        // requests.
        Assert.Equal(mainid, site.Scalar("SelraDex", "select mainid from YY_UserDetail where id=$i and isdel='0'", ("$i", id)));
        Assert.Contains("解除绑定信息成功!", await Site.Submit(patient, edit, new() { ["btnDel"] = "解除绑定" }));
        Assert.DoesNotContain("10000003", await patient.GetStringAsync(list));

        Assert.Contains("绑定信息成功!", await Site.Submit(patient, "/sytaren/grzx/BindCardsForm.aspx?openid=" + openid + "&wid=3",
            Card("就诊卡", "10000003", "王五", "", "13800000003")));
        // Unbinding and binding the same card again leaves exactly one row for this user, and it
        // is active.
        Assert.Equal("0", site.Scalar("SelraDex", "select group_concat(isdel) from YY_UserDetail where mainid=$m", ("$m", mainid)));
    }

    [Fact]
    public async Task CardIsCheckedAgainstTheHisRecord()
    {
        string openid = NewOpenid("chk");
        Registered(openid, "赵六");
        var patient = site.Browser();
        string url = "/sytaren/grzx/BindCardsForm.aspx?openid=" + openid + "&wid=3";
        // Cases run in order against one user. The mismatch cases check name, phone and ID number
        // against the HIS record and refuse an unknown card or inpatient number. The two successes
        // write the only rows, so the final count is 2, and the last case repeats the first
        // success to hit the duplicate-card check.
        var cases = new (Dictionary<string, string> Fields, string Message)[]
        {
            (Card("就诊卡", "10000004", "赵七", "", "13800000004"), "卡片绑定姓名与填写姓名不符！"),
            (Card("就诊卡", "10000004", "赵六", "", "13900000000"), "卡片绑定手机号码与填写手机号码不符！"),
            (Card("社保卡", "99999999", "赵六", "", "13800000004"), "不存在卡片信息,请先到门诊大厅建卡!"),
            (Card("就诊卡", "10000005", "钱七", "110101196007070000", ""), "卡片绑定身份证号码与填写身份证号码不符！"),
            (Card("住院号", "ZY0001", "李四", "110101198505050000", "13800000002"), "住院号绑定身份证号与填写身份证号不符!"),
            (Card("住院号", "ZY9999", "李四", "", ""), "不存在住院号信息,请核实!"),
            (Card("就诊卡", "10000005", "钱七", "110101196007074567", ""), "绑定信息成功!"),
            (Card("住院号", "ZY0001", "李四", "110101198505052345", ""), "绑定信息成功!"),
            (Card("就诊卡", "10000005", "钱七", "110101196007074567", ""), "卡片编号已经存在!"),
        };
        foreach (var (fields, message) in cases)
        {
            Assert.Contains(message, await Site.Submit(patient, url, fields));
        }
        Assert.Equal(2L, site.Scalar("SelraDex", "select count(*) from YY_UserDetail d join YY_UserMain m on m.id=d.mainid where m.openid=$o", ("$o", openid)));
    }

    /// <summary>Asks ArchRegisterYZ.ashx to send a code, reads it from the SMS outbox as the phone gets it, then waits until the SMS gateway has sent it (CheckCode.ashx says 1).</summary>
    private async Task<string> SendCode(HttpClient patient, string phone)
    {
        // The handler answers the same text whatever Code is passed; the code actually sent is
        // read from the newest outbox row for the phone.
        Assert.Equal("123123", await patient.GetStringAsync("/sytaren/jkda/ArchRegisterYZ.ashx?Code=000000&phoNum=" + phone));
        string code = (string)site.Scalar("DX", "select dxcontent from T_DX_SSCONTENT where lxdh=$p order by id desc limit 1", ("$p", phone));
        Assert.NotEqual("000000", code); // the site makes the code, not the caller
        // Polls at most 20 times, 500 ms apart, so about ten seconds; the code is returned even if
        // CheckCode never says 1, and the caller's later assertions then fail.
        for (int i = 0; i < 20 && await patient.GetStringAsync("/sytaren/jkda/CheckCode.ashx?CheckCode=" + code + "&phoNum=" + phone) != "1"; i++)
        {
            await Task.Delay(500);
        }
        return code;
    }

    /// <summary>
    /// Fields for ArchRegister, with a fixed ID number; strYzm carries the SMS code.
    /// </summary>
    private static Dictionary<string, string> Applicant(string name, string phone, string code) => new()
    {
        ["strName"] = name, ["strSfzh"] = "110101199001011234", ["phonum"] = phone, ["strYzm"] = code, ["btnPost"] = "下一步"
    };

    [Fact]
    public async Task HealthArchiveIsCreatedAfterTheSmsCodeAndFindsThePatientsCards()
    {
        string openid = NewOpenid("arch");
        var patient = site.Browser();
        // The consent page's answer links the CheckCode handler, and its HTML is then used as the
        // page the applicant form is posted over.
        string register = await Site.Submit(patient, "/sytaren/jkda/RegisterXZ.aspx?wid=68&openid=" + openid, new() { ["btnPost"] = "同意并继续" });
        Assert.Contains("CheckCode.ashx", register);

        string code = await SendCode(patient, "13800000001");
        string create = await Site.Post(patient, "/sytaren/jkda/ArchRegister.aspx?openid=" + openid + "&wid=68", register, Applicant("张三", "13800000001", code));
        Assert.Contains("name=\"strTel1\"", create);

        string url = "/sytaren/jkda/CreateArch.aspx?openid=" + openid + "&wid=68&strName=" + Uri.EscapeDataString("张三") + "&strsfzh=110101199001011234&phonum=13800000001";
        Assert.Contains("参数错误", await site.Browser().GetStringAsync(url)); // not without the code checked in this browser
        // For this phone the HIS holds one visit card and no inpatient number.
        Assert.Contains("档案创建成功[本次共为您查找到1个就诊卡和0个住院号]!", await Site.Post(patient, url, create, new() { ["btnPost"] = "创建档案" }));
        Assert.Contains("档案已经存在，不需要重复创建！", await Site.Submit(patient, url, new() { ["btnPost"] = "创建档案" }));
        Assert.Contains("[张三]的健康档案", await patient.GetStringAsync("/sytaren/jkda/SELJKDA.aspx?wid=68&openid=" + openid));
    }

    [Fact]
    public async Task WrongStaleOrStrangersCodeIsRefused()
    {
        string openid = NewOpenid("code"), url = "/sytaren/jkda/ArchRegister.aspx?openid=" + openid + "&wid=68";
        var patient = site.Browser();
        // The wrong code is the real one plus one, e.g. 482913 becomes 482914; int.Parse needs the
        // code to be all digits.
        string code = await SendCode(patient, "13800000003"), wrong = (int.Parse(code) + 1).ToString();
        // CheckCode answers 2 for a wrong code and 0 for an expired one, while SendCode waits for
        // 1 on a valid one.
        Assert.Equal("2", await patient.GetStringAsync("/sytaren/jkda/CheckCode.ashx?CheckCode=" + wrong + "&phoNum=13800000003"));
        Assert.Contains("输入验证码有误(一分钟内有效)!", await Site.Submit(patient, url, Applicant("王五", "13800000003", wrong)));

        // Backdating the send time by 61 seconds puts the code past its one-minute validity.
        site.Execute("DX", "update T_DX_SSCONTENT set fssj=$t where lxdh='13800000003'", ("$t", DateTime.Now.AddSeconds(-61).ToString("yyyy-MM-dd HH:mm:ss.fff")));
        Assert.Equal("0", await patient.GetStringAsync("/sytaren/jkda/CheckCode.ashx?CheckCode=" + code + "&phoNum=13800000003"));
        Assert.Contains("输入验证码有误(一分钟内有效)!", await Site.Submit(patient, url, Applicant("王五", "13800000003", code)));

        // A valid code for a phone the hospital has no record of passes the code check and fails
        // on the phone lookup.
        Assert.Contains("该手机号码未在我院查找到登记记录", await Site.Submit(patient, url, Applicant("王五", "13700000000", await SendCode(patient, "13700000000"))));
        Assert.Contains("验证码不能为空!", await Site.Submit(patient, url, Applicant("王五", "13800000003", "")));
        // None of the refused submissions created an archive row.
        Assert.Equal(0L, site.Scalar("SelraDex", "select count(*) from YY_JKDA where openid=$o", ("$o", openid)));
    }

    [Fact]
    public async Task ArchiveTimelineShowsVisitsArchivedVisitsAndInpatientStay()
    {
        string openid = NewOpenid("jkda");
        long mainid = Registered(openid, "张三", 68);
        foreach (var (type, no, name) in new[] { ("就诊卡", "10000001", "张三"), ("住院号", "ZY0001", "李四") })
        {
            site.Execute("SelraDex", "insert into YY_UserDetail(mainid,relation,cardtype,cardno,cardname,sfzno,lxdh,lxdz,isdel) values($m,'其他',$t,$c,$n,'','','','1')",
                ("$m", mainid), ("$t", type), ("$c", no), ("$n", name));
        }
        // The archive row is seeded directly, so the timeline pages are reached without the SMS
        // flow.
        site.Execute("SelraDex", "insert into YY_JKDA(openid,strname,strsfzh,strtel0,createdata,flag) values($o,'张三','','','','1')", ("$o", openid));
        var patient = site.Browser();

        Assert.Contains("JKDALIST.aspx?openid=" + openid + "&cardname=" + System.Web.HttpUtility.UrlEncode("张三") + "&wid=68", await patient.GetStringAsync("/sytaren/jkda/SELJKDA.aspx?wid=68&openid=" + openid));
        string list = await patient.GetStringAsync("/sytaren/jkda/JKDALIST.aspx?openid=" + openid + "&cardname=" + Uri.EscapeDataString("张三") + "&wid=68");
        // Current visits link to MZCFDetail and archived visits to MZCFLSDetail, each carrying
        // patid, settlement number and xh.
        Assert.Contains("MZCFDetail.aspx?patid=1001&openid=" + openid + "&wid=68&jssjh=S0001&xh=1", list);
        Assert.Contains("MZCFLSDetail.aspx?patid=1001&openid=" + openid + "&wid=68&jssjh=S9001&xh=9001", list);
        // For the inpatient number's holder, the list links to the inpatient cost list of that
        // number.
        Assert.Contains("../chaxun/ZYFYList.aspx?cardno=ZY0001", await patient.GetStringAsync("/sytaren/jkda/JKDALIST.aspx?openid=" + openid + "&cardname=" + Uri.EscapeDataString("李四") + "&wid=68"));

        string visit = await patient.GetStringAsync("/sytaren/jkda/MZCFDetail.aspx?patid=1001&openid=" + openid + "&wid=68&jssjh=S0001&xh=1");
        Assert.Contains("急性上呼吸道感染", visit);
        Assert.Contains("阿莫西林胶囊</b></td><td> 2.00盒", visit);
        string archived = await patient.GetStringAsync("/sytaren/jkda/MZCFLSDetail.aspx?patid=1001&openid=" + openid + "&wid=68&jssjh=S9001&xh=9001");
        Assert.Contains("腰肌劳损", archived);
        Assert.Contains("布洛芬缓释胶囊", archived);
        // another account sees neither visit
        Assert.DoesNotContain("急性上呼吸道感染", await patient.GetStringAsync("/sytaren/jkda/MZCFDetail.aspx?patid=1001&openid=x" + openid + "&wid=68&jssjh=S0001&xh=1"));
        Assert.DoesNotContain("腰肌劳损", await patient.GetStringAsync("/sytaren/jkda/MZCFLSDetail.aspx?patid=1001&openid=x" + openid + "&wid=68&jssjh=S9001&xh=9001"));
    }

    [Fact]
    public async Task QuestionIsSavedUnansweredAndEmptyOneRefused()
    {
        string openid = NewOpenid("ask");
        // Adds a department under account 3, so its id can be read from the ask page's dropdown.
        site.Execute("SelraDex", "insert into YY_KSGL(wid,ksmc,parentid,isdel,sort_id,class_layer) values(3,'咨询测试科',0,'0',1,1)");
        var patient = site.Browser();
        var asks = await patient.GetAsync("/sytaren/Question/skipPage.aspx?wid=3&openid=" + openid);
        // The client follows skipPage's redirect, so the request URI is the final ask-page URL,
        // nickname included, and the form is posted back to it.
        string url = asks.RequestMessage.RequestUri.PathAndQuery, page = await asks.Content.ReadAsStringAsync();
        Assert.Contains("nickname=", url);
        string dept = System.Text.RegularExpressions.Regex.Match(page, "<option value=\"(\\d+)\">咨询测试科").Groups[1].Value;

        Assert.Contains("提交成功！", await Site.Post(patient, url, page, new() { ["cmbWTLX"] = dept, ["txtWTNR"] = "复诊要带什么？", ["btnPost"] = "提交" }));
        // Content of only whitespace is refused, even with no department chosen.
        Assert.Contains("提交内容不能为空！", await Site.Post(patient, url, page, new() { ["txtWTNR"] = " ", ["btnPost"] = "提交" }));
        // Only the first question is stored: the nickname is built from the openid's last four
        // characters, and the reply state is unanswered.
        Assert.Equal("微信用户" + openid[^4..] + "|" + dept + "|复诊要带什么？|未回复",
            site.Scalar("SelraDex", "select group_concat(nickname||'|'||questiontype||'|'||question||'|'||isreply) from wx_Question where openid=$o", ("$o", openid)));
    }

    [Fact]
    public async Task DepartmentPhonesAndHospitalAddressAreShown()
    {
        site.Execute("SelraDex", "insert into YY_KSLXFS(wid,ksname,kstel,istel) values(68,'急诊科','010-66668888','1')");
        // Inserts the account 3 location only if id 1 is missing, so running the tests again on
        // the same site adds no duplicate.
        site.Execute("SelraDex", "insert into wx_lbs_shopInfo(id,wid,xPoint,yPoint) select 1,3,'116.40','39.90' where not exists (select 1 from wx_lbs_shopInfo where id=1)");
        var patient = site.Browser();

        Assert.Contains("data-href=\"tel:010-66668888\"><font color=\"#63B8FF\">急诊科", await patient.GetStringAsync("/sytaren/Question/TXL.aspx?wid=68"));
        // An account without any phone rows gets the empty message.
        Assert.Contains("尚未添加任何联系方式", await patient.GetStringAsync("/sytaren/Question/TXL.aspx?wid=999"));
        Assert.Contains("href=\"tel:000-0000000\">拨打电话", await patient.GetStringAsync("/sytaren/detailAddrYN.aspx?wid=3"));
    }

    [Fact]
    public async Task DepartmentLeadsToItsExpertScheduleAndTheExpertsProfile()
    {
        // A random tag makes the names unique, so the contains checks match only this test's rows.
        string tag = Guid.NewGuid().ToString("N")[..6];
        site.Execute("SelraDex", "insert into YY_KSGL(wid,ksmc,parentid,isdel,sort_id,class_layer) values(3,$n,0,'0',1,1)", ("$n", "门诊" + tag));
        long parent = (long)site.Scalar("SelraDex", "select max(id) from YY_KSGL");
        site.Execute("SelraDex", "insert into YY_KSGL(wid,ksmc,parentid,isdel,sort_id,class_layer) values(3,$n,$p,'0',1,2)", ("$n", "心内" + tag), ("$p", parent));
        long ks = (long)site.Scalar("SelraDex", "select max(id) from YY_KSGL");
        site.Execute("SelraDex", "insert into YY_Person(wid,zjname,zhicheng,sskeshi,touxiang,jieshao,isdel) values(3,$n,'1',$k,'','擅长冠心病','0')", ("$n", "孙" + tag), ("$k", ks));
        long ys = (long)site.Scalar("SelraDex", "select max(id) from YY_Person");
        // riqi 2 is what the schedule later shows as 星期二.
        site.Execute("SelraDex", "insert into YY_ZJPBB(wid,keshiid,zhuanjiaid,riqi,add_time) values(3,$k,$y,2,'')", ("$k", ks), ("$y", ys));
        var patient = site.Browser();

        // keshichaxun prefixes this link with ../wdaozhen/ and appends the openid, while zjmzpb
        // appends OPENID_PLACEHOLDER.
        string schedule = "kspb.aspx?ksid=" + ks + "&ksmc=心内" + tag + "&wid=3";
        Assert.Contains("../wdaozhen/" + schedule + "&openid=o1", await patient.GetStringAsync("/sytaren/yuanneichaxun/keshichaxun.aspx?wid=3&openid=o1"));
        Assert.Contains(schedule + "&openid=OPENID_PLACEHOLDER", await patient.GetStringAsync("/sytaren/wdaozhen/zjmzpb.aspx"));
        Assert.Contains("<li data-href=\"ysdetail.aspx?ysid=" + ys + "\">星期二 孙" + tag + "</li>",
            await patient.GetStringAsync("/sytaren/wdaozhen/" + schedule.Replace("心内" + tag, Uri.EscapeDataString("心内" + tag))));
        string doctor = await patient.GetStringAsync("/sytaren/wdaozhen/ysdetail.aspx?ysid=" + ys);
        // zhicheng '1' is rendered as the title 主任医师 after the department name.
        Assert.Contains("心内" + tag + " 主任医师", doctor);
        Assert.Contains("擅长冠心病", doctor);
    }

    [Fact]
    public async Task MessagePagesShowTheMessageOnlyInWeChat()
    {
        foreach (string page in new[] { "MessageShow", "WarningShow", "ErrorShow" })
        {
            // Each of the three pages HTML-encodes the Msg text, so the angle brackets come back
            // as entities.
            Assert.Contains("<p>卡号&lt;1&gt;有误</p>", await site.Browser().GetStringAsync("/chengshifuwu/" + page + ".aspx?Msg=" + Uri.EscapeDataString("卡号<1>有误")));
        }
        Assert.Contains("请在微信客户端打开链接", await site.Browser("Mozilla/5.0 (X11; Linux x86_64)").GetStringAsync("/chengshifuwu/MessageShow.aspx?Msg=x"));
        // The shared footer page is checked only for a success status.
        Assert.True((await site.Browser().GetAsync("/bottompart.aspx")).IsSuccessStatusCode);
    }
}
