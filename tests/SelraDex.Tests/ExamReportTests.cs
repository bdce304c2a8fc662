/*
 * Checks the patient's exam-report pages against the shared site fixture. A patient is seeded with
 * one bound card, and the test follows the card list to that card's exam list. It then checks that
 * an openid with no binding, a patient without any card and a non-WeChat browser each see none of
 * the exam data.
 */
using Xunit;

namespace SelraDex.Tests;

/// <summary>Physical-exam reports of the patient's bound cards (SelTJBG → TJBGJL).</summary>
[Collection("site")]
public class ExamReportTests
{
    /// <summary>
    /// Fixture of the "site" collection, shared with the other test classes in that collection, so
    /// rows seeded here stay in place for them.
    /// </summary>
    private readonly Site site;

    public ExamReportTests(Site site) => this.site = site;

    [Fact]
    public async Task BoundCardListsItsExamsAndReports()
    {
        // Binds one card to openid tj-open-1 before any page is requested; both pages below read
        // this binding.
        site.Patient("tj-open-1", ("就诊卡", "10000001", "张三"));
        var patient = site.Browser();

        string cards = await patient.GetStringAsync("/sytaren/chaxun/SelTJBG.aspx?wid=3&openid=tj-open-1");
        Assert.Contains("[2次体检记录]", cards);
        Assert.Contains("TJBGJL.aspx?openid=tj-open-1&wid=3&patid=TJ0001", cards);

        string exams = await patient.GetStringAsync("/sytaren/chaxun/TJBGJL.aspx?openid=tj-open-1&wid=3&patid=TJ0001");
        Assert.Contains("TJ0001_20250610.pdf", exams);
        Assert.Contains("报告未发布", exams);
        // Same patid under an openid without a binding: the report file must not appear, so the
        // exam list checks that the openid owns the card and does not go by patid alone.
        Assert.DoesNotContain("TJ0001_20250610.pdf", await patient.GetStringAsync("/sytaren/chaxun/TJBGJL.aspx?openid=tj-nobody&wid=3&patid=TJ0001"));
    }

    [Fact]
    public async Task WithoutBoundCardOrOutsideWeChat()
    {
        string page = await site.Browser().GetStringAsync("/sytaren/chaxun/SelTJBG.aspx?wid=3&openid=tj-nobody");
        Assert.Contains("请于个人中心绑定体检卡", page);
        Assert.DoesNotContain("次体检记录", page);

        // A desktop Linux user agent replaces the default one and is refused before any exam text
        // is rendered.
        string refused = await site.Browser("Mozilla/5.0 (X11; Linux x86_64)").GetStringAsync("/sytaren/chaxun/SelTJBG.aspx?wid=3&openid=tj-open-1");
        Assert.Contains("请在微信客户端打开链接", refused);
        Assert.DoesNotContain("体检", refused);
    }
}
