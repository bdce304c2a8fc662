using Xunit;

namespace SelraDex.Tests;

/// <summary>P24: physical-exam reports of the patient's bound cards (SelTJBG → TJBGJL).</summary>
[Collection("site")]
public class ExamReportTests
{
    private readonly Site site;

    public ExamReportTests(Site site) => this.site = site;

    private void BindCard(string openid, string cardno, string cardname)
    {
        site.Execute("SelraDex", "insert into YY_UserMain(wid,openid,nicheng,xingming,yytel,createtime,isguanzhu) values(3,$o,'n','n','',$t,'1')",
            ("$o", openid), ("$t", DateTime.Now.ToString()));
        long mainid = (long)site.Scalar("SelraDex", "select id from YY_UserMain where openid=$o", ("$o", openid));
        site.Execute("SelraDex", "insert into YY_UserDetail(mainid,relation,cardtype,cardno,cardname,sfzno,lxdh,lxdz,isdel) values($m,'本人','就诊卡',$c,$n,'','','','0')",
            ("$m", mainid), ("$c", cardno), ("$n", cardname));
    }

    [Fact]
    public async Task BoundCardListsItsExamsAndReports()
    {
        BindCard("tj-open-1", "10000001", "张三");
        var patient = site.Browser();

        string cards = await patient.GetStringAsync("/sytaren/chaxun/SelTJBG.aspx?wid=3&openid=tj-open-1");
        Assert.Contains("[2次体检记录]", cards);
        Assert.Contains("TJBGJL.aspx?openid=tj-open-1&wid=3&patid=TJ0001", cards);

        string exams = await patient.GetStringAsync("/sytaren/chaxun/TJBGJL.aspx?openid=tj-open-1&wid=3&patid=TJ0001");
        Assert.Contains("TJ0001_20250610.pdf", exams);
        Assert.Contains("报告未发布", exams);
    }

    [Fact]
    public async Task WithoutBoundCardOrOutsideWeChat()
    {
        string page = await site.Browser().GetStringAsync("/sytaren/chaxun/SelTJBG.aspx?wid=3&openid=tj-nobody");
        Assert.Contains("请于个人中心绑定体检卡", page);
        Assert.DoesNotContain("次体检记录", page);

        string refused = await site.Browser("Mozilla/5.0 (X11; Linux x86_64)").GetStringAsync("/sytaren/chaxun/SelTJBG.aspx?wid=3&openid=tj-open-1");
        Assert.Contains("请在微信客户端打开链接", refused);
        Assert.DoesNotContain("体检", refused);
    }
}
