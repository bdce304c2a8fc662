/*
 * Plays the patient, WeChat's pay server and the portal against the site's WeChat Pay pages and
 * WeChat handlers. After each call it reads the JSON files that the WeChat service keeps under the
 * run folder's weixin folder (orders.json, messages.json, tokens.json) to see what the site asked
 * for. XML fields are signed and checked with Site.Sign, and portal requests carry an HMAC-SHA256
 * signature built by PortalSignature. The paid-order test needs a fixed order of calls: the pay
 * page creates the order, MarkPaid rewrites it in orders.json, and only then is the notify posted.
 */
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace SelraDex.Tests;

/// <summary>
/// WeChat Pay and the WeChat handlers, as a patient in WeChat, the pay server or the portal calls them. WeChat Pay answers
/// unpaid; a test marks an order paid in the WeChat stand-in's orders.json (its format: stubs/WeiXin/Program.cs).
/// </summary>
[Collection("site")]
public class WeiXinPayTests(Site site)
{
    /// <summary>
    /// The first page takes total_fee in yuan, so 50 becomes 5000 fen; the second takes it in fen,
    /// so 12345 stays 12345. attach joins card number, card name, wid and entertype with '|'.
    /// </summary>
    [Theory]
    [InlineData("/sytaren/jiaofeiguanli/JsApiPayPage.aspx?total_fee=50&cardno=10000001&wid=3&entertype=1", 5000, "10000001|张三|3|1")]
    [InlineData("/chengshifuwu/jsapipaypage.aspx?total_fee=12345&cardno=ZY1001&wid=3&szbq=A&entertype=2", 12345, "ZY1001|张三|3|2")]
    public async Task PatientGetsSignedJsApiParametersOfAnUnpaidOrder(string page, int fen, string attach)
    {
        // A random eight-character suffix keeps this order apart from those of other tests in the
        // shared orders.json.
        string openid = "oPayer" + Guid.NewGuid().ToString("N")[..8];
        string html = await site.Browser().GetStringAsync(page + "&cardname=" + Uri.EscapeDataString("张三") + "&openid=" + openid);

        // Single fails the test when no order or more than one carries this sub_openid.
        JsonObject order = Orders().Single(o => (string)o["sub_openid"] == openid);
        Assert.Equal(fen, (int)order["total_fee"]);
        Assert.Equal(attach, (string)order["attach"]);
        Assert.Equal("NOTPAY", (string)order["trade_state"]);
        // The lazy match stops at the first closing brace, which takes the whole parameter object
        // only while it holds no nested object.
        var param = JsonNode.Parse(Regex.Match(html, @"getBrandWCPayRequest', (\{.*?\})").Groups[1].Value).AsObject();
        Assert.Equal("prepay_id=" + order["prepay_id"], (string)param["package"]);
        // paySign is recomputed over every other parameter of the object and must equal the page's
        // value.
        Assert.Equal(Site.Sign(param.Where(p => p.Key != "paySign").ToDictionary(p => p.Key, p => (string)p.Value)), (string)param["paySign"]);
    }

    [Fact]
    public async Task DefaultPageShowsTheSignedNativePayLinkAsAPngQrCode()
    {
        var browser = site.Browser();
        string html = await browser.GetStringAsync("/sytaren/jiaofeiguanli/Default.aspx");

        string src = WebUtility.HtmlDecode(Regex.Match(html, "src=\"(MakeQRCode\\.aspx\\?data=[^\"]+)\"").Groups[1].Value);
        string link = Uri.UnescapeDataString(src["MakeQRCode.aspx?data=".Length..]);
        Assert.StartsWith("weixin://wxpay/bizpayurl?", link);
        // Each pair is split on '=', so a value is taken only up to its first '='.
        var fields = link.Split('?')[1].Split('&').ToDictionary(p => p.Split('=')[0], p => p.Split('=')[1]);
        Assert.Equal(Site.Sign(fields), fields["sign"]);
        byte[] png = await browser.GetByteArrayAsync("/sytaren/jiaofeiguanli/" + src);
        // The first four bytes are the PNG file signature.
        Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47 }, png[..4]);
    }

    [Fact]
    public async Task NativeCallbackIsAnsweredWithASignedPrepayIdOfANewOrder()
    {
        string openid = "oScan" + Guid.NewGuid().ToString("N")[..8];
        // The callback is signed with the merchant key like one from the pay server, and the
        // answer must itself carry a valid sign.
        var answer = await PostXml("/sytaren/jiaofeiguanli/NativeNotifyPage.aspx", Signed(NativeCallback(openid)));

        Assert.Equal("SUCCESS", answer["return_code"]);
        Assert.Equal("SUCCESS", answer["result_code"]);
        Assert.Equal(Site.Sign(answer), answer["sign"]);
        JsonObject order = Orders().Single(o => (string)o["openid"] == openid);
        Assert.Equal(answer["prepay_id"], (string)order["prepay_id"]);
        // The new order is found by openid, not sub_openid, and must be a NATIVE order for product
        // 1 that is still unpaid.
        Assert.Equal(("NATIVE", "1", "NOTPAY"), ((string)order["trade_type"], (string)order["product_id"], (string)order["trade_state"]));
    }

    [Fact]
    public async Task NativeCallbackWithABadSignatureIsRefused()
    {
        string openid = "oForged" + Guid.NewGuid().ToString("N")[..8];
        var callback = Signed(NativeCallback(openid));
        // product_id changes after signing, so the sign no longer matches the fields.
        callback["product_id"] = "2";

        var answer = await PostXml("/sytaren/jiaofeiguanli/NativeNotifyPage.aspx", callback);

        Assert.Equal("FAIL", answer["return_code"]);
        Assert.False(answer.ContainsKey("prepay_id"));
        // A refused callback must leave no order behind for this openid.
        Assert.DoesNotContain(Orders(), o => (string)o["openid"] == openid);
    }

    [Fact]
    public async Task PaidOrderNotifyIsAcceptedAndThePayerGetsATemplateMessage()
    {
        string openid = "oPaid" + Guid.NewGuid().ToString("N")[..8];
        // The pay page creates the unpaid order first; a total_fee of 20 becomes 2000 fen, which
        // the cash_fee below repeats.
        await site.Browser().GetStringAsync("/sytaren/jiaofeiguanli/JsApiPayPage.aspx?total_fee=20&cardno=10000004&cardname=" + Uri.EscapeDataString("赵六") + "&wid=3&entertype=1&openid=" + openid);
        JsonObject order = MarkPaid(openid);
        var notify = new Dictionary<string, string> { ["return_code"] = "SUCCESS", ["result_code"] = "SUCCESS", ["nonce_str"] = Guid.NewGuid().ToString("N"), ["is_subscribe"] = "Y", ["bank_type"] = "CFT", ["fee_type"] = "CNY", ["cash_fee"] = "2000" };
        // These fields are copied from the stored order so that the notify describes exactly the
        // order the site created.
        foreach (string key in new[] { "appid", "mch_id", "sub_appid", "sub_mch_id", "openid", "sub_openid", "trade_type", "total_fee", "transaction_id", "out_trade_no", "attach", "time_end" })
        {
            notify[key] = order[key].ToString();
        }

        // notify_url is absolute, and only its path and query are posted, to the site's own base
        // address.
        var answer = await PostXml(new Uri((string)order["notify_url"]).PathAndQuery, Signed(notify));

        Assert.Equal("SUCCESS", answer["return_code"]);
        // The payer must receive exactly one message, a template whose keyword3 holds the card
        // number.
        JsonNode message = Stand("messages.json").AsArray().Single(m => (string)m["touser"] == openid);
        Assert.Equal("template", (string)message["kind"]);
        Assert.Equal("10000004", (string)message["body"]["data"]["keyword3"]["value"]);
    }

    [Fact]
    public async Task AccessTokenHandlerAnswersTheAccountsTokenKeptUntilItExpires()
    {
        var portal = site.Browser("portal");
        var first = JsonNode.Parse(await (await portal.PostAsync("/IHospital/OnlineService/GetaccessToken.ashx", new StringContent(""))).Content.ReadAsStringAsync());
        // The number of tokens issued after the first call; a second call that fetched a new token
        // would raise it.
        int issued = Stand("tokens.json").AsObject().Count;
        var second = JsonNode.Parse(await (await portal.PostAsync("/IHospital/OnlineService/GetaccessToken.ashx", new StringContent(""))).Content.ReadAsStringAsync());

        Assert.Equal(0, (int)first["errcode"]);
        Assert.NotNull(Stand("tokens.json")[(string)first["data"]]);
        // The expiry must lie more than an hour ahead, so the token is not about to lapse.
        Assert.True(DateTime.Parse((string)first["expires"]) > DateTime.Now.AddHours(1));
        Assert.Equal((string)first["data"], (string)second["data"]);
        Assert.Equal(issued, Stand("tokens.json").AsObject().Count);
    }

    [Fact]
    public async Task ComParameterHandlerGivesASignedRequestTheJsApiTicket()
    {
        // The timestamp is in Unix seconds, and the same text goes into the header and the
        // signature.
        string timestamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
        var answer = JsonNode.Parse(await PortalPost(timestamp, PortalSignature(timestamp), "{\"BusType\":\"2\"}"));

        Assert.Equal("0", (string)answer["errcode"]);
        Assert.False(string.IsNullOrEmpty((string)answer["data"]));
        Assert.True(DateTime.Parse((string)answer["expires"]) > DateTime.Now.AddHours(1));
    }

    [Fact]
    public async Task ComParameterHandlerRefusesABadSignature()
    {
        string timestamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
        // The signature covers the timestamp with "1" appended, so it cannot match the timestamp
        // sent in the header.
        var answer = JsonNode.Parse(await PortalPost(timestamp, PortalSignature(timestamp + "1"), "{\"BusType\":\"1\"}"));

        Assert.Equal(-1, (int)answer["errcode"]);
        Assert.Null(answer["data"]);
    }

    /// <summary>
    /// Fields of a native scan callback for product 1, left unsigned so a test can alter them
    /// before or after Signed.
    /// </summary>
    private Dictionary<string, string> NativeCallback(string openid) => new()
    {
        ["appid"] = Site.Settings["WxPayAppId"], ["mch_id"] = Site.Settings["WxPayMchId"], ["openid"] = openid, ["product_id"] = "1",
        ["is_subscribe"] = "Y", ["nonce_str"] = Guid.NewGuid().ToString("N")
    };

    /// <summary>
    /// The signature and timestamp go in the god-portal headers, and the JSON body names the
    /// BusType.
    /// </summary>
    private async Task<string> PortalPost(string timestamp, string signature, string body)
    {
        var request = new HttpRequestMessage(HttpMethod.Post, "/IHospital/OnlineService/GetComParameter.ashx") { Content = new StringContent(body) };
        request.Headers.Add("god-portal-signature", signature);
        request.Headers.Add("god-portal-timestamp", timestamp);
        return await (await site.Browser("portal").SendAsync(request)).Content.ReadAsStringAsync();
    }

    /// <summary>
    /// HMAC-SHA256 keyed with the first string over the second string plus the timestamp, given as
    /// lowercase hex.
    /// </summary>
    private static string PortalSignature(string timestamp) =>
        Convert.ToHexString(HMACSHA256.HashData(Encoding.UTF8.GetBytes("YOUR_PORTAL_SIGN_KEY"), Encoding.UTF8.GetBytes("YOUR_PORTAL_APP_ID" + timestamp))).ToLowerInvariant();

    /// <summary>
    /// The sign is added in place and the same dictionary is returned; Site.Sign skips any existing
    /// sign key, so signing again gives a fresh sign.
    /// </summary>
    private static Dictionary<string, string> Signed(Dictionary<string, string> fields)
    {
        fields["sign"] = Site.Sign(fields);
        return fields;
    }

    private async Task<Dictionary<string, string>> PostXml(string path, Dictionary<string, string> fields)
    {
        // The fields become child elements of one xml root, and the answer is read back as one
        // flat name-to-text dictionary.
        string xml = new XElement("xml", fields.Select(p => new XElement(p.Key, p.Value))).ToString();
        var response = await site.Browser("pay server").PostAsync(path, new StringContent(xml, Encoding.UTF8, "text/xml"));
        // A status that is not a success throws here, before any parsing.
        response.EnsureSuccessStatusCode();
        return XElement.Parse(await response.Content.ReadAsStringAsync()).Elements().ToDictionary(e => e.Name.LocalName, e => e.Value);
    }

    private JsonNode Stand(string file)
    {
        string path = Path.Combine(site.RunFolder, "weixin", file);
        // Before the WeChat service has written a file, an empty array stands in for messages.json
        // and an empty object for the keyed files.
        return JsonNode.Parse(File.Exists(path) ? File.ReadAllText(path) : file == "messages.json" ? "[]" : "{}");
    }

    /// <summary>
    /// orders.json is an object of orders keyed by some id, and only its values are returned.
    /// </summary>
    private IEnumerable<JsonObject> Orders() => Stand("orders.json").AsObject().Select(p => p.Value.AsObject());

    /// <summary>Pays the payer's order, as only a test may: trade_state SUCCESS with a transaction id.</summary>
    private JsonObject MarkPaid(string subOpenid)
    {
        string path = Path.Combine(site.RunFolder, "weixin", "orders.json");
        JsonObject orders = JsonNode.Parse(File.ReadAllText(path)).AsObject();
        // Single requires that exactly one order carries this sub_openid.
        JsonObject order = orders.Select(p => p.Value.AsObject()).Single(o => (string)o["sub_openid"] == subOpenid);
        order["trade_state"] = "SUCCESS";
        // The transaction id is "4200", the current time to the second and six random digits.
        order["transaction_id"] = "4200" + DateTime.Now.ToString("yyyyMMddHHmmss") + Random.Shared.Next(100000, 999999);
        order["time_end"] = DateTime.Now.ToString("yyyyMMddHHmmss");
        // The whole file is written back so that the site sees the order as paid when it answers
        // the notify.
        File.WriteAllText(path, orders.ToJsonString());
        return order;
    }
}
