/*
 * Drives the hospital back office through HTTP requests and checks both the pages it returns and
 * the rows it writes to the SelraDex database. Each test seeds the rows it needs with direct SQL
 * through the shared site fixture, signs in with site.Admin, and then posts forms the way a
 * browser would. Helpers seed a department with its shift type, or a doctor, and read back the
 * newest id with max(). The Alert helper pulls the message out of the page's alert script, and
 * most assertions compare that text. Tests that post a second form reuse the page returned by the
 * first post.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace SelraDex.Tests;

/// <summary>
/// Back office: sign-in and permissions, payment password, departments, shift types and shifts, department and
/// expert weekly schedules, doctors' slot templates and the bookable slots made from them, front-desk check-in, HIS doctor link.
/// </summary>
[Collection("site")]
public class AdminScheduleTests(Site site)
{
    /// <summary>
    /// Prefix shared by most back-office pages; pages in other folders are written as full paths
    /// instead.
    /// </summary>
    private const string Admin = "/admin/yymanage/";

    /// <summary>A department with its own shift type and the shifts 上午/下午, as earlier back-office steps leave them.</summary>
    private long Department(string name)
    {
        // A shift type named after the department plus "班". Its new id is read back as the largest
        // LeixingId, so this must stay the newest row until the next line runs.
        site.Execute("SelraDex", "insert into YY_BANCILEIXING(LeixingName,Remark,Isdel) values($n,'','0')", ("$n", name + "班"));
        long type = (long)site.Scalar("SelraDex", "select max(LeixingId) from YY_BANCILEIXING");
        // Both shifts hang off the new type; the slot tests later look up the morning one by name
        // and type.
        site.Execute("SelraDex", "insert into YY_BANCI(BANCINAME,BANCILEIXINGID) values('上午',$t),('下午',$t)", ("$t", type));
        // bclx is given the type id as text, and the edit test later reads it back as a string.
        // parentid 0 and class_layer 1 make this a top-level department.
        site.Execute("SelraDex", "insert into YY_KSGL(wid,ksmc,parentid,isdel,sort_id,class_layer,bclx) values(3,$n,0,'0',1,1,$t)", ("$n", name), ("$t", type.ToString()));
        return (long)site.Scalar("SelraDex", "select max(id) from YY_KSGL");
    }

    /// <summary>
    /// Seeds a doctor belonging to department ksid and returns the new YY_Person id, read back as
    /// the largest id.
    /// </summary>
    private long Doctor(string name, long ksid)
    {
        site.Execute("SelraDex", "insert into YY_Person(wid,zjname,sskeshi,isdel,remark,sort_id) values(3,$n,$k,'0','',1)", ("$n", name), ("$k", ksid));
        return (long)site.Scalar("SelraDex", "select max(id) from YY_Person");
    }

    /// <summary>
    /// Returns the text inside the first alert("...") call on the page. When no alert is present
    /// the failed match gives an empty string, so a missing message shows up as a mismatch with ""
    /// rather than as an exception.
    /// </summary>
    private static string Alert(string html) => Regex.Match(html, @"alert\(""([^""]*)""\)").Groups[1].Value;

    private async Task<string> Submit(HttpClient admin, string url, Dictionary<string, string> fields)
    {
        // TryAdd keeps a button the caller named and otherwise posts btnSubmit, so a plain field
        // dictionary still reads as a press of the form's submit button.
        fields.TryAdd("btnSubmit", "x");
        return await Site.Submit(admin, url, fields);
    }

    [Fact]
    public async Task SignInIsRequiredAndARoleWithoutThePermissionIsRefused()
    {
        // This is a fresh browser with no session, so the protected list page answers with the
        // sign-in page instead.
        var browser = site.Browser("Mozilla/5.0 (X11; Linux x86_64)");
        string page = await browser.GetStringAsync(Admin + "kspbblist.aspx");
        Assert.Contains("<title>后台登录</title>", page);
        // A wrong password must leave the browser on the sign-in page with an error, not redirect
        // to returnurl.
        page = await Site.Post(browser, "/admin/login.aspx?returnurl=%2fadmin%2fyymanage%2fkspbblist.aspx", page,
            new() { ["txtUserName"] = "admin", ["txtPassword"] = "wrong", ["btnSubmit"] = "登录" });
        Assert.Contains("用户名或密码有误", page);

        // This role is granted only the View action on the check-in nav entry. The loop below then
        // expects every other scheduling page to refuse it.
        site.Execute("SelraDex", "insert into dt_manager_role(role_name,role_type) values('导诊',2)");
        long role = (long)site.Scalar("SelraDex", "select max(id) from dt_manager_role");
        site.Execute("SelraDex", "insert into dt_manager_role_value(role_id,nav_name,action_type) values($r,'weixin_yuyueqiandao','View')", ("$r", role));
        // The new account copies the admin's password hash and salt, so it signs in with the
        // admin's password.
        site.Execute("SelraDex", "insert into dt_manager(role_id,user_name,password,salt,real_name,zfpwd) select $r,'guide',password,salt,'导诊',''"
            + " from dt_manager where user_name='admin'", ("$r", role));
        long guideId = (long)site.Scalar("SelraDex", "select id from dt_manager where user_name='guide'");
        // Gives the account a linked wx_userweixin row. Its id is the manager id plus 1000 so that
        // it does not clash with existing rows.
        site.Execute("SelraDex", "insert into wx_userweixin(id,uId,wxName) values($w,$u,'导诊台')", ("$w", 1000 + guideId), ("$u", guideId));
        var guide = await site.Admin("guide");
        Assert.Contains("<title>预约签到</title>", await guide.GetStringAsync(Admin + "yuyueqiandao.aspx"));
        // Absolute paths are requested as they are. Bare page names get the Admin prefix, so the
        // expert-schedule page in its own folder is checked too.
        foreach (string refused in new[] { "kspbblist.aspx", "leixinglist.aspx", "haoyuanshezhi.aspx", "/admin/zjpb/zjpbblist.aspx" })
        {
            Assert.Contains("您没有管理该页面的权限", await guide.GetStringAsync(refused.StartsWith('/') ? refused : Admin + refused));
        }
    }

    [Fact]
    public async Task PaymentPasswordNeedsTheLoginPasswordAndTwoEqualEntries()
    {
        // The cashier starts with an empty zfpwd and signs in with the admin's password, because
        // the hash and salt are copied.
        site.Execute("SelraDex", "insert into dt_manager(role_id,user_name,password,salt,real_name,zfpwd) select 1,'cashier',password,salt,'收费员',''"
            + " from dt_manager where user_name='admin'");
        var cashier = await site.Admin("cashier");
        const string url = "/admin/manager/manager_zfpwd.aspx";
        Assert.Contains("cashier", await cashier.GetStringAsync(url));

        // The login password is one character short, so the page refuses before it compares the
        // two payment entries.
        Assert.Equal("登录密码不正确！", Alert(await Submit(cashier, url, new() { ["txtPassword"] = "admin12", ["txtzfPassword"] = "9", ["txtzfPassword1"] = "9" })));
        // The login password is right but the entries differ ("9" and "8"), so the second check
        // refuses.
        Assert.Equal("两次密码不一致！", Alert(await Submit(cashier, url, new() { ["txtPassword"] = "admin123", ["txtzfPassword"] = "9", ["txtzfPassword1"] = "8" })));
        // Neither refused attempt may have written a payment password.
        Assert.Equal("", site.Scalar("SelraDex", "select zfpwd from dt_manager where user_name='cashier'"));

        Assert.Equal("支付密码设置成功！", Alert(await Submit(cashier, url, new() { ["txtPassword"] = "admin123", ["txtzfPassword"] = "9", ["txtzfPassword1"] = "9" })));
        Assert.NotEqual("", site.Scalar("SelraDex", "select zfpwd from dt_manager where user_name='cashier'"));
        // After a successful change, the same page answers with the sign-in page, so the session
        // no longer counts as signed in.
        Assert.Contains("<title>后台登录</title>", await cashier.GetStringAsync(url));
    }

    [Fact]
    public async Task DepartmentsAreAddedUnderTheirParentAndEdited()
    {
        var admin = await site.Admin();
        site.Execute("SelraDex", "insert into YY_BANCILEIXING(LeixingName,Remark,Isdel) values('骨科班','','0')");
        string type = site.Scalar("SelraDex", "select max(LeixingId) from YY_BANCILEIXING").ToString();
        // No id in the query string means a new top-level department, with the shift type chosen
        // and location "三楼".
        string page = await Submit(admin, "/admin/ksgl/ksgledit.aspx", new() { ["txtksmc"] = "骨科", ["txtSortId"] = "5", ["ddlBancileixing"] = type, ["txtkswz"] = "三楼" });
        Assert.Equal("添加导航菜单成功！", Alert(page));
        string id = site.Scalar("SelraDex", "select id from YY_KSGL where ksmc='骨科'").ToString();

        // With an id but no action=Edit, the page adds a child under ddlParentId. Layer 2 is
        // expected because the parent is at layer 1.
        page = await Submit(admin, "/admin/ksgl/ksgledit.aspx?id=" + id, new() { ["txtksmc"] = "脊柱外科", ["txtSortId"] = "1", ["ddlParentId"] = id });
        Assert.Equal("添加导航菜单成功！", Alert(page));
        Assert.Equal(2L, site.Scalar("SelraDex", "select class_layer from YY_KSGL where ksmc='脊柱外科' and parentid=" + id));
        // An empty sort order cannot be saved and only yields the generic error alert.
        Assert.Equal("保存过程中发生错误！", Alert(await Submit(admin, "/admin/ksgl/ksgledit.aspx", new() { ["txtksmc"] = "无排序科", ["txtSortId"] = "" })));

        // The edit post leaves out txtksmc, yet the name stays as it was. Ticking cbIsLock stores
        // isdel as "1".
        page = await Submit(admin, "/admin/ksgl/ksgledit.aspx?action=Edit&id=" + id, new() { ["txtkswz"] = "四楼", ["cbIsLock"] = "on", ["ddlBancileixing"] = type });
        Assert.Equal("修改导航菜单成功！", Alert(page));
        Assert.Equal(("骨科", "四楼", "1", type), ((string)site.Scalar("SelraDex", "select ksmc from YY_KSGL where id=" + id),
            (string)site.Scalar("SelraDex", "select kswz from YY_KSGL where id=" + id), (string)site.Scalar("SelraDex", "select isdel from YY_KSGL where id=" + id),
            (string)site.Scalar("SelraDex", "select bclx from YY_KSGL where id=" + id)));
        string list = await admin.GetStringAsync("/admin/ksgl/ksgl.aspx");
        // The trailing quote pins the whole id, so a longer id that starts with the same digits
        // cannot satisfy the match.
        Assert.Matches("ksgledit.aspx\\?action=Edit&id=" + id + "\"", list);
        // The child is listed after its parent and indented with full-width spaces.
        Assert.True(list.IndexOf("骨科") < list.IndexOf("　　脊柱外科"));
    }

    [Fact]
    public async Task ShiftTypesAndShiftsAreAddedEditedAndDeleted()
    {
        var admin = await site.Admin();
        // On this form, txtksmc carries the shift type's name and txtkswz its remark.
        Assert.Equal("添加班次类型成功！", Alert(await Submit(admin, Admin + "leixingedit.aspx", new() { ["txtksmc"] = "急诊班", ["txtkswz"] = "全天" })));
        string type = site.Scalar("SelraDex", "select LeixingId from YY_BANCILEIXING where LeixingName='急诊班'").ToString();
        Assert.Equal("修改班次类型成功！", Alert(await Submit(admin, Admin + "leixingedit.aspx?action=Edit&LeixingId=" + type, new() { ["txtkswz"] = "24小时" })));
        Assert.Contains("24小时", await admin.GetStringAsync(Admin + "leixinglist.aspx"));

        Assert.Equal("保存班次成功！", Alert(await Submit(admin, Admin + "banciedit.aspx?LeixingId=" + type, new() { ["txtBanciName"] = "白班" })));
        // Without LeixingId in the query string the shift has no type, so the save is refused even
        // though a name is given.
        Assert.Equal("请填写班次名称并选择班次类型！", Alert(await Submit(admin, Admin + "banciedit.aspx", new() { ["txtBanciName"] = "夜班" })));
        string id = site.Scalar("SelraDex", "select BANCIID from YY_BANCI where BANCINAME='白班' and BANCILEIXINGID=" + type).ToString();
        Assert.Equal("保存班次成功！", Alert(await Submit(admin, Admin + "banciedit.aspx?action=Edit&BANCIID=" + id, new() { ["txtBanciName"] = "日班" })));

        string list = await admin.GetStringAsync(Admin + "bancilist.aspx");
        Assert.Contains("日班</td><td>急诊班", list);
        // The hidden input holding the shift id shares its row prefix with the row's checkbox.
        // Swapping hidId for chkId gives the checkbox's posted name.
        string chk = Regex.Match(list, "name=\"([^\"]+)\" value=\"" + id + "\"").Groups[1].Value.Replace("hidId", "chkId");
        // The delete is a WebForms postback raised through __EVENTTARGET rather than a button
        // field.
        await Site.Post(admin, Admin + "bancilist.aspx", list, new() { [chk] = "on", ["__EVENTTARGET"] = "btnDelete" });
        Assert.Equal(0L, site.Scalar("SelraDex", "select count(*) from YY_BANCI where BANCIID=" + id));
    }

    [Fact]
    public async Task DepartmentIsScheduledOncePerWeekdayAndFoundByName()
    {
        var admin = await site.Admin();
        long ksid = Department("眼科");
        // ddlRiqi is the weekday number, and 2 is scheduled first.
        Assert.Equal("添加专家信息成功！", Alert(await Submit(admin, Admin + "kspbbedit.aspx", new() { ["ddlSsks"] = ksid.ToString(), ["ddlRiqi"] = "2" })));
        // The same department on the same weekday a second time is refused. The lookup by keshiid
        // right after relies on there being exactly one row.
        Assert.Equal("排班信息已经存在或者发生其他错误！", Alert(await Submit(admin, Admin + "kspbbedit.aspx", new() { ["ddlSsks"] = ksid.ToString(), ["ddlRiqi"] = "2" })));
        long id = (long)site.Scalar("SelraDex", "select id from YY_KSPBB where keshiid=$k", ("$k", ksid));
        // Moving the entry to weekday 6 shows up in the list as 星期六, and as key=6 on the expert
        // overview link.
        Assert.Equal("修改专家信息成功！", Alert(await Submit(admin, Admin + "kspbbedit.aspx?action=Edit&id=" + id, new() { ["ddlSsks"] = ksid.ToString(), ["ddlRiqi"] = "6" })));

        string list = await admin.GetStringAsync(Admin + "kspbblist.aspx?keywords=" + Uri.EscapeDataString("眼"));
        Assert.Contains("<td>眼科</td><td>星期六</td>", list);
        Assert.Contains("zhuangjiapbbdetail.aspx?key=6&amp;ksid=" + ksid, await admin.GetStringAsync(Admin + "zhuanjiapblist.aspx"));
    }

    [Fact]
    public async Task ExpertIsScheduledFromHisDepartmentsDoctors()
    {
        var admin = await site.Admin();
        long ksid = Department("皮肤科");
        long doctor = Doctor("孙医生", ksid);
        const string url = "/admin/zjpb/zjpbbedit.aspx";
        // The first postback only selects the department (__EVENTTARGET ddlSsks), so the page
        // refills the doctor dropdown with that department's doctors.
        string page = await Site.Post(admin, url, await admin.GetStringAsync(url), new() { ["ddlSsks"] = ksid.ToString(), ["__EVENTTARGET"] = "ddlSsks" });
        Assert.Contains(">孙医生</option>", page);
        // The second post starts from the refilled page, so the doctor chosen is one the server
        // offered.
        page = await Site.Post(admin, url, page, new() { ["ddlSsks"] = ksid.ToString(), ["ddlZhuanjia"] = doctor.ToString(), ["ddlRiqi"] = "3", ["btnSubmit"] = "x" });
        Assert.Equal("添加专家信息成功！", Alert(page));

        long id = (long)site.Scalar("SelraDex", "select id from YY_ZJPBB where zhuanjiaid=$d and riqi=3", ("$d", doctor));
        Assert.Contains("<td>皮肤科</td><td>孙医生</td><td>星期三</td>", await admin.GetStringAsync("/admin/zjpb/zjpbblist.aspx?keywords=" + Uri.EscapeDataString("孙")));
        // Opening the saved entry for editing must preselect its doctor.
        Assert.Contains("<option selected=\"selected\" value=\"" + doctor + "\">孙医生</option>", await admin.GetStringAsync(url + "?action=Edit&id=" + id));
    }

    [Fact]
    public async Task SlotTemplatesGenerateNextWeeksBookableSlotsOnce()
    {
        var admin = await site.Admin();
        long ksid = Department("口腔科");
        long doctor = Doctor("吴医生", ksid);
        // riqi=1 is the weekday of the template being edited, and the Monday slots generated below
        // come from it.
        string edit = Admin + "haoyuanshezhiedit.aspx?ksid=" + ksid + "&riqi=1";
        // Takes the morning shift of the department's own shift type. It is matched through the
        // bclx that Department stored.
        string am = site.Scalar("SelraDex", "select BANCIID from YY_BANCI where BANCINAME='上午' and BANCILEIXINGID=(select bclx from YY_KSGL where id=$k)", ("$k", ksid)).ToString();
        Assert.Equal("号源设置成功！", Alert(await Submit(admin, edit, new() { ["ddlYs"] = doctor.ToString(), ["ddlBanci"] = am, ["txtHys"] = "20" })));
        // An empty place count is refused, and the 20 already saved stays.
        Assert.Equal("请选择医生、班次并填写号源数！", Alert(await Submit(admin, edit, new() { ["ddlYs"] = doctor.ToString(), ["ddlBanci"] = am, ["txtHys"] = "" })));
        string table = await admin.GetStringAsync(Admin + "data.ashx?key=1&ksid=" + ksid);
        Assert.Contains("<th align=\"center\" width=\"10%\" >上午</th> <th align=\"center\" width=\"10%\" >下午</th>", table);
        // The weekly table links each template cell to its edit page. Following the morning cell
        // that shows 20 edits the same template, which then reads 15.
        var cell = Regex.Match(table, "href=\"(haoyuanshezhiedit.aspx\\?[^\"]*sjd=上午)\">20</a>");
        Assert.True(cell.Success);
        Assert.Equal("号源设置成功！", Alert(await Submit(admin, Admin + cell.Groups[1].Value, new() { ["ddlYs"] = doctor.ToString(), ["ddlBanci"] = am, ["txtHys"] = "15" })));
        Assert.Contains("<td>吴医生</td><td>15</td><td></td>", await admin.GetStringAsync(Admin + "zhuangjiapbbdetail.aspx?key=1&ksid=" + ksid));

        // DayOfWeek counts from Sunday = 0, so this is always the Monday of the coming week. On a
        // Wednesday 8 − 3 adds 5 days, on a Sunday it adds 8, and on a Monday it adds 7.
        string monday = DateTime.Now.AddDays(8 - (int)DateTime.Now.DayOfWeek).ToString("yyyy-MM-dd");
        // btnSave generates the coming week's bookable slots from the templates.
        string page = await Site.Post(admin, Admin + "haoyuanshezhi.aspx", await admin.GetStringAsync(Admin + "haoyuanshezhi.aspx"), new() { ["__EVENTTARGET"] = "btnSave" });
        Assert.StartsWith("生成下预约信息表完成", Alert(page));
        Assert.Equal(15L, site.Scalar("SelraDex", "select hys from YY_YYXXB where ysid=$d and shijian=$s and riqi=1", ("$d", doctor), ("$s", monday)));
        // Generating a second time must not add a row, so the doctor still has one slot.
        page = await Site.Post(admin, Admin + "haoyuanshezhi.aspx", await admin.GetStringAsync(Admin + "haoyuanshezhi.aspx"), new() { ["__EVENTTARGET"] = "btnSave" });
        Assert.Equal(1L, site.Scalar("SelraDex", "select count(*) from YY_YYXXB where ysid=$d", ("$d", doctor)));
        Assert.Contains("<td>" + monday + "</td><td>口腔科</td><td>吴医生</td><td>上午</td><td>15</td>",
            await admin.GetStringAsync(Admin + "yuyuepaiban.aspx?ksid=" + ksid));
        // 生成近期: the week after, Monday's template on that Monday
        await Site.Post(admin, Admin + "haoyuanshezhi.aspx", await admin.GetStringAsync(Admin + "haoyuanshezhi.aspx"), new() { ["__EVENTTARGET"] = "btnAll" });
        // btnAll fills the week after that too, so the Monday template also lands seven days
        // later.
        Assert.Equal(15L, site.Scalar("SelraDex", "select hys from YY_YYXXB where ysid=$d and shijian=$s and riqi=1", ("$d", doctor), ("$s", DateTime.Parse(monday).AddDays(7).ToString("yyyy-MM-dd"))));

        // A browser that has not signed in gets a response without the doctor, but the template
        // rows stay, as the count after shows.
        Assert.DoesNotContain("吴医生", await site.Browser().GetStringAsync(Admin + "data.ashx?key=1&type=Delete&ksid=" + ksid + "&ysid=" + doctor));
        Assert.NotEqual(0L, site.Scalar("SelraDex", "select count(*) from YY_YSPBB where ysid=$d", ("$d", doctor)));
        // The same delete from the signed-in admin removes every template row of the doctor.
        Assert.DoesNotContain("吴医生", await admin.GetStringAsync(Admin + "data.ashx?key=1&type=Delete&ksid=" + ksid + "&ysid=" + doctor));
        Assert.Equal(0L, site.Scalar("SelraDex", "select count(*) from YY_YSPBB where ysid=$d", ("$d", doctor)));
    }

    [Fact]
    public async Task FrontDeskChecksInTodaysBookingOnce()
    {
        var admin = await site.Admin();
        long ksid = Department("耳鼻喉科");
        long doctor = Doctor("郑医生", ksid);
        // A slot dated today is inserted directly, so the check-in page lists it without any
        // generation step.
        site.Execute("SelraDex", "insert into YY_YYXXB(ksid,riqi,ysid,shijian,bcmc,hys,remark) values($k,1,$d,$s,'1',10,'1')",
            ("$k", ksid), ("$d", doctor), ("$s", DateTime.Now.ToString("yyyy-MM-dd")));
        // The booking attaches to the newest slot through max(id). Status '0' is the
        // not-yet-checked-in state that the edit below changes.
        site.Execute("SelraDex", "insert into YY_YYJLB(yyxxid,cardno,cardname,lxdh,yyshijian,yystatus,yyxh) select max(id),'19000004','赵六','13800000004','08:30','0','1' from YY_YYXXB");
        long booking = (long)site.Scalar("SelraDex", "select max(id) from YY_YYJLB");

        string today = await admin.GetStringAsync(Admin + "yuyueqiandao.aspx?ksid=" + ksid);
        Assert.Contains("<td>耳鼻喉科</td><td>郑医生</td>", today);
        // Follows the slot's link from today's list to the bookings list, which must show the
        // patient.
        Assert.Contains("赵六", await admin.GetStringAsync(Admin + Regex.Match(today, "yuyueqiandaolist.aspx\\?id=\\d+").Value));
        // Searching by card number is a postback raised through lbtnSearch.
        string page = await Site.Post(admin, Admin + "yuyueqiandao.aspx", today, new() { ["txtKeywords"] = "19000004", ["__EVENTTARGET"] = "lbtnSearch" });
        Assert.Contains("value=\"赵六\"", page);
        // Status 1 is stored together with the signed-in user as confirmperson.
        page = await Site.Post(admin, Admin + "yuyueqiandaoedit.aspx?action=Edit&id=" + booking, page, new() { ["ddlYyzt"] = "1", ["btnSubmit"] = "x" });
        Assert.Equal("预约签到状态更改成功！", Alert(page));
        Assert.Equal(("1", "admin"), ((string)site.Scalar("SelraDex", "select yystatus from YY_YYJLB where id=" + booking),
            (string)site.Scalar("SelraDex", "select confirmperson from YY_YYJLB where id=" + booking)));

        // Once the status is 1 the page refuses any further change, so status 3 is not written.
        Assert.Equal("预约签到状态不允许修改！", Alert(await Submit(admin, Admin + "yuyueqiandaoedit.aspx?action=Edit&id=" + booking, new() { ["ddlYyzt"] = "3" })));
        Assert.Equal("1", site.Scalar("SelraDex", "select yystatus from YY_YYJLB where id=" + booking));
        page = await Site.Post(admin, Admin + "yuyueqiandao.aspx", today, new() { ["txtKeywords"] = "10000099", ["__EVENTTARGET"] = "lbtnSearch" });
        // An unknown card number yields an alert naming that card.
        Assert.Equal("没有找到卡号【10000099】的当天预约记录！", Alert(page));

        // the list deletes the booking ticked
        string list = Admin + Regex.Match(today, "yuyueqiandaolist.aspx\\?id=\\d+").Value;
        // rptList$ctl00$chkId is the checkbox of the repeater's first row, which is the only
        // booking of this slot.
        Assert.Equal("删除数据成功！", Alert(await Site.Post(admin, list, await admin.GetStringAsync(list), new() { ["rptList$ctl00$chkId"] = "on", ["btnDelete"] = "删除" })));
        Assert.Equal(0L, site.Scalar("SelraDex", "select count(*) from YY_YYJLB where id=" + booking));
    }

    [Fact]
    public async Task DoctorProfilesAreLinkedToTheHisDoctorOfTheSameName()
    {
        // A doctor whose name has no match in the HIS must keep its empty remark.
        long unknown = Doctor("冯医生", Department("全科"));
        var browser = site.Browser("Mozilla/5.0 (X11; Linux x86_64)");
        string page = await browser.GetStringAsync("/admin/zjpb/Update.aspx");
        // The sync runs from a browser that has not signed in, by pressing Button1 on the update
        // page.
        await Site.Post(browser, "/admin/zjpb/Update.aspx", page, new() { ["Button1"] = "x" });
        // The profile queried by name receives the HIS doctor code D002 in remark.
        Assert.Equal("D002", site.Scalar("SelraDex", "select remark from YY_Person where zjname='刘医生'"));
        Assert.Equal("", site.Scalar("SelraDex", "select remark from YY_Person where id=" + unknown));
    }
}
