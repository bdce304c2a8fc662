using System.Diagnostics;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Microsoft.Data.Sqlite;
using Xunit;

namespace SelraDex.Tests;

[CollectionDefinition("site")]
public class SiteCollection : ICollectionFixture<Site> { }

/// <summary>
/// Starts ./run.sh once, with a fresh run folder, and offers the site over HTTP (as a patient in WeChat or a
/// signed-in administrator) and its databases (the SQL Server stand-in's SQLite files).
/// </summary>
public sealed class Site : IDisposable
{
    public const string Url = "http://127.0.0.1:8080";
    public const string WeChatAgent = "Mozilla/5.0 (Linux; Android 14) AppleWebKit/537.36 MicroMessenger/8.0.50";
    /// <summary>The checkout: the folder of run.sh.</summary>
    public static readonly string Root = FindRoot();
    /// <summary>The site's appSettings (src/web.config).</summary>
    public static readonly Dictionary<string, string> Settings = XDocument.Load(Path.Combine(Root, "src", "web.config"))
        .Descendants("appSettings").Elements("add").ToDictionary(e => (string)e.Attribute("key"), e => (string)e.Attribute("value"));
    public readonly string RunFolder = Path.Combine(Path.GetTempPath(), "selradex-tests-" + Guid.NewGuid().ToString("N"));
    private readonly Process process;

    private static string FindRoot()
    {
        string root = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "run.sh")))
        {
            root = Path.GetDirectoryName(root)!;
        }
        return root;
    }

    public Site()
    {
        var start = new ProcessStartInfo("bash", "run.sh") { WorkingDirectory = Root, RedirectStandardOutput = true, RedirectStandardError = true };
        start.Environment["SELRADEX_RUN"] = RunFolder;
        process = Process.Start(start)!;
        var ready = new TaskCompletionSource();
        process.OutputDataReceived += (_, e) => { if (e.Data?.StartsWith("SelraDex runs on") == true) ready.TrySetResult(); };
        process.ErrorDataReceived += (_, e) => { if (e.Data != null) Console.Error.WriteLine(e.Data); };
        process.Exited += (_, _) => ready.TrySetException(new Exception("run.sh ended; see " + RunFolder + "/logs"));
        process.EnableRaisingEvents = true;
        process.BeginOutputReadLine();
        process.BeginErrorReadLine();
        if (!ready.Task.Wait(TimeSpan.FromMinutes(15)))
        {
            throw new TimeoutException("the site did not start");
        }
        ready.Task.GetAwaiter().GetResult();
    }

    /// <summary>A browser with its own cookies; in WeChat unless another user agent is given; following redirects unless told not to.</summary>
    public HttpClient Browser(string userAgent = WeChatAgent, bool redirects = true)
    {
        var client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = redirects })
        {
            BaseAddress = new Uri(Url),
            Timeout = TimeSpan.FromMinutes(3)
        };
        client.DefaultRequestHeaders.UserAgent.ParseAdd(userAgent);
        return client;
    }

    /// <summary>A browser signed in to the back office as the shipped administrator.</summary>
    public async Task<HttpClient> Admin(string user = "admin", string password = "admin123")
    {
        var client = Browser("Mozilla/5.0 (X11; Linux x86_64)");
        string login = await client.GetStringAsync("/admin/login.aspx");
        await Post(client, "/admin/login.aspx", login, new() { ["txtUserName"] = user, ["txtPassword"] = password, ["btnSubmit"] = "登录" });
        return client;
    }

    /// <summary>
    /// Posts a WebForms page back: every input of the page's form as it stands (view state included), then the fields given
    /// (a button's name to click it). Returns the page that ends the round trip, after redirects.
    /// </summary>
    public static async Task<string> Post(HttpClient client, string url, string html, Dictionary<string, string> fields)
    {
        var form = new Dictionary<string, string>();
        foreach (Match input in Regex.Matches(html, "<input[^>]*>", RegexOptions.IgnoreCase))
        {
            string name = Attribute(input.Value, "name"), type = Attribute(input.Value, "type").ToLowerInvariant();
            bool unchecked_ = (type is "checkbox" or "radio") && !input.Value.Contains("checked");
            if (name != "" && type is not "submit" and not "button" and not "image" && !unchecked_)
            {
                form[name] = WebUtility.HtmlDecode(Attribute(input.Value, "value"));
            }
        }
        foreach (var field in fields)
        {
            form[field.Key] = field.Value;
        }
        var response = await client.PostAsync(url, new FormUrlEncodedContent(form));
        return await response.Content.ReadAsStringAsync();
    }

    /// <summary>Opens a page and posts its form back with the fields given (a button's name clicks it).</summary>
    public static async Task<string> Submit(HttpClient browser, string url, Dictionary<string, string> fields) =>
        await Post(browser, url, await browser.GetStringAsync(url), fields);

    /// <summary>The first link (data-href or href) of the page that starts with the given text.</summary>
    public static string Link(string html, string start)
    {
        var m = Regex.Match(html, "(?:data-href|href)=\"(" + Regex.Escape(start) + "[^\"]*)\"");
        Assert.True(m.Success, "no link " + start);
        return WebUtility.HtmlDecode(m.Groups[1].Value);
    }

    /// <summary>WeChat Pay's MD5 signature with the merchant key of web.config.</summary>
    public static string Sign(IDictionary<string, string> fields)
    {
        string text = string.Join("&", fields.Where(p => p.Key != "sign" && p.Value != "").OrderBy(p => p.Key, StringComparer.Ordinal).Select(p => p.Key + "=" + p.Value));
        return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text + "&key=" + Settings["WxPayKey"])));
    }

    private static string Attribute(string tag, string name)
    {
        var m = Regex.Match(tag, "\\s" + name + "\\s*=\\s*(\"([^\"]*)\"|'([^']*)')", RegexOptions.IgnoreCase);
        return m.Success ? m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Value : "";
    }

    /// <summary>
    /// A database of the SQL Server stand-in: "SelraDex" (the site), "THIS4_HIS", "LIS", "TJGL", …; text compares as SQL Server's
    /// (collation TSQL), datetime values are text 'yyyy-MM-dd HH:mm:ss.fff'.
    /// </summary>
    public SqliteConnection Db(string catalog)
    {
        var connection = new SqliteConnection("Data Source=" + Path.Combine(RunFolder, "sql", catalog + ".db"));
        connection.Open();
        connection.CreateCollation("TSQL", (a, b) => string.Compare(a.TrimEnd(' '), b.TrimEnd(' '), StringComparison.OrdinalIgnoreCase));
        return connection;
    }

    /// <summary>Binds the cards (type, number, name) to a new WeChat user, as the card binding of the personal centre leaves them.</summary>
    public HttpClient Patient(string openid, params (string Type, string No, string Name)[] cards)
    {
        Execute("SelraDex", "insert into YY_UserMain(wid,openid,nicheng,xingming,yytel,createtime,isguanzhu) values(3,$o,'n','n','',$t,'1')",
            ("$o", openid), ("$t", DateTime.Now.ToString()));
        long mainid = (long)Scalar("SelraDex", "select id from YY_UserMain where openid=$o", ("$o", openid));
        foreach (var (type, no, name) in cards)
        {
            Execute("SelraDex", "insert into YY_UserDetail(mainid,relation,cardtype,cardno,cardname,sfzno,lxdh,lxdz,isdel) values($m,'本人',$t,$c,$n,'','','','0')",
                ("$m", mainid), ("$t", type), ("$c", no), ("$n", name));
        }
        return Browser();
    }

    public object Scalar(string catalog, string sql, params (string Name, object Value)[] parameters)
    {
        using var connection = Db(catalog);
        using var command = connection.CreateCommand();
        command.CommandText = sql;
        foreach (var (name, value) in parameters)
        {
            command.Parameters.AddWithValue(name, value);
        }
        return command.ExecuteScalar();
    }

    public int Execute(string catalog, string sql, params (string Name, object Value)[] parameters)
    {
        using var connection = Db(catalog);
        using var command = connection.CreateCommand();
        command.CommandText = sql;
        foreach (var (name, value) in parameters)
        {
            command.Parameters.AddWithValue(name, value);
        }
        return command.ExecuteNonQuery();
    }

    public void Dispose()
    {
        if (!process.HasExited)
        {
            process.Kill(entireProcessTree: true);
            process.WaitForExit();
        }
    }
}
