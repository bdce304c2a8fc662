// Stand-in for SQL Server on this machine: SQL Server data types, conversions and the T-SQL functions registered in SQLite.
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

/// <summary>A SQL Server error that reaches the client as an ERROR token (SqlException).</summary>
sealed class SqlError : Exception
{
    [ThreadStatic] public static SqlError Last;   // SQLite only passes on the message of an error raised in a function
    public readonly int Number;
    public SqlError(int number, string message) : base(message) { Number = number; Last = this; }
}

/// <summary>A SQL Server type: B is one of int bigint smallint tinyint bit float money decimal datetime char varchar text binary.</summary>
sealed record TType(string B, int Len = 0, int P = 0, int S = 0)
{
    public bool IsInt => B is "int" or "bigint" or "smallint" or "tinyint" or "bit";
    public bool IsNum => IsInt || B is "float" or "money" or "decimal";
    public bool IsStr => B is "char" or "varchar" or "text";
    public bool IsDate => B == "datetime";
    public int Scale => B == "money" ? 4 : B == "decimal" ? S : 0;
    public override string ToString() => B switch
    {
        "decimal" => $"decimal({P},{S})",
        "char" or "varchar" => Len < 0 ? B + "(max)" : $"{B}({Len})",
        _ => B,
    };

    public static readonly TType Int = new("int"), BigInt = new("bigint"), Float = new("float"), Money = new("money"),
        DateTime = new("datetime"), VarChar = new("varchar", 8000), Text = new("text", -1);

    // The HIS user types (ut_*) and their base types; other ut_<name><n> follow the pattern of their family.
    static readonly Dictionary<string, string> Udt = new(StringComparer.OrdinalIgnoreCase)
    {
        ["ut_money"] = "money", ["ut_mc32"] = "varchar(32)", ["ut_mc64"] = "varchar(64)", ["ut_rq8"] = "char(8)", ["ut_rq16"] = "char(16)",
        ["ut_bz"] = "smallint", ["ut_xh12"] = "numeric(12,0)", ["ut_xmdm"] = "varchar(12)", ["ut_sl10"] = "numeric(10,2)", ["ut_unit"] = "varchar(8)",
        ["ut_sjh"] = "varchar(20)", ["ut_ksdm"] = "varchar(12)", ["ut_czyh"] = "varchar(10)", ["ut_ybdm"] = "varchar(10)", ["ut_memo"] = "varchar(255)",
    };

    /// <summary>Parses a declared type ("decimal(18,2)", "nvarchar(max)", "ut_money", SQLite's "INTEGER"); defLen is the length of a bare char/varchar.</summary>
    public static TType Parse(string decl, int defLen = 1)
    {
        if (string.IsNullOrWhiteSpace(decl)) return null;
        decl = decl.Trim().ToLowerInvariant();
        if (Udt.TryGetValue(decl, out var u)) decl = u;
        else if (decl.StartsWith("ut_"))
        {
            var m = Regex.Match(decl, @"^ut_([a-z]+?)(\d+)$");
            decl = !m.Success ? "varchar(64)" : m.Groups[1].Value switch
            {
                "xh" => $"numeric({m.Groups[2].Value},0)", "rq" => $"char({m.Groups[2].Value})", "sl" => $"numeric({m.Groups[2].Value},2)",
                _ => $"varchar({m.Groups[2].Value})",
            };
        }
        var p = Regex.Match(decl, @"^([a-z_0-9 ]+?)\s*(?:\(\s*(max|\d+)\s*(?:,\s*(\d+)\s*)?\))?$");
        if (!p.Success) return VarChar;
        string b = p.Groups[1].Value.Trim();
        int a = p.Groups[2].Value == "max" ? -1 : p.Groups[2].Success ? int.Parse(p.Groups[2].Value) : 0, s = p.Groups[3].Success ? int.Parse(p.Groups[3].Value) : 0;
        switch (b)
        {
            case "int": case "integer": return Int;
            case "bigint": return BigInt;
            case "smallint": case "tinyint": case "bit": return new TType(b);
            case "float": case "real": case "double": case "double precision": return Float;
            case "money": case "smallmoney": return Money;
            case "decimal": case "numeric": case "dec": return new TType("decimal", 0, p.Groups[2].Success ? Math.Max(a, 1) : 18, s);
            // Unlike SQL Server, which keeps date, time, datetime2 and datetimeoffset as separate
            // types with their own ranges and precision, this stub treats all of them as datetime.
            case "datetime": case "smalldatetime": case "date": case "datetime2": case "time": case "datetimeoffset": return DateTime;
            case "char": case "nchar": case "character": return new TType("char", p.Groups[2].Success ? a : defLen);
            case "varchar": case "nvarchar": return new TType("varchar", p.Groups[2].Success ? a : defLen);
            case "text": case "ntext": case "xml": return Text;
            case "uniqueidentifier": return new TType("varchar", 36);
            case "sysname": return new TType("varchar", 128);
            case "binary": case "varbinary": case "image": case "timestamp": case "rowversion": case "blob": return new TType("binary", a == 0 ? -1 : a);
            default: return VarChar;
        }
    }

    /// <summary>Result type of an arithmetic operator, following SQL Server's type precedence.</summary>
    public static TType Arith(TType a, TType b, char op)
    {
        if (a == null || b == null) return a ?? b;
        if (a.IsStr && b.IsStr) return op == '+' ? new TType("varchar", a.Len < 0 || b.Len < 0 ? -1 : Math.Min(a.Len + b.Len, 8000)) : null;
        if (a.IsDate || b.IsDate) return op is '+' or '-' ? DateTime : null;
        if (a.IsStr) return b; if (b.IsStr) return a;
        if (a.B == "float" || b.B == "float") return Float;
        if (a.B == "decimal" || b.B == "decimal")
        {
            // The result always gets precision 38, and division keeps at most scale 12. SQL Server
            // derives both precision and scale from the operands' precision and scale, so results
            // can differ.
            int s = op switch { '*' => Math.Min(a.Scale + b.Scale, 12), '/' => Math.Min(Math.Max(6, a.Scale), 12), _ => Math.Max(a.Scale, b.Scale) };
            return new TType("decimal", 0, 38, s);
        }
        if (a.B == "money" || b.B == "money") return Money;
        return a.B == "bigint" || b.B == "bigint" ? BigInt : Int;
    }
}

/// <summary>Conversions between SQLite values (long, double, string, byte[], null) and SQL Server types.</summary>
static class Val
{
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    public static readonly DateTime Epoch1900 = new(1900, 1, 1);
    public const string DateFmt = "yyyy-MM-dd HH:mm:ss.fff";   // how datetime values are stored in SQLite
    static readonly string[] DateFormats = { DateFmt, "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm", "yyyy-MM-dd", "yyyyMMdd", "yyyyMMdd HH:mm:ss", "yyyyMMddHH:mm:ss",
        "yyyy-MM-ddTHH:mm:ss", "yyyy-MM-ddTHH:mm:ss.fff", "yyyy/M/d H:mm:ss", "yyyy/M/d H:mm", "yyyy/M/d", "M/d/yyyy h:mm:ss tt", "M/d/yyyy H:mm:ss", "M/d/yyyy", "yyyy-M-d H:mm:ss", "yyyy-M-d", "yyyy.M.d" };

    public static bool IsNull(object v) => v == null || v is DBNull;
    public static bool LooksDate(object v) => v is string s && s.Length == 23 && s[4] == '-' && s[10] == ' ' && s[19] == '.';

    public static bool TryDate(object v, out DateTime d)
    {
        d = default;
        if (v is long or double) { d = Epoch1900.AddDays(Convert.ToDouble(v, Inv)); return true; }
        if (v is not string s) return false;
        s = s.Trim();
        if (s == "") { d = Epoch1900; return true; }
        return DateTime.TryParseExact(s, DateFormats, Inv, DateTimeStyles.AllowWhiteSpaces, out d) || DateTime.TryParse(s, Inv, DateTimeStyles.AllowWhiteSpaces, out d);
    }

    public static DateTime ToDate(object v) => TryDate(v, out var d) ? d
        : throw new SqlError(241, "Conversion failed when converting date and/or time from character string.");

    public static bool TryNum(object v, out object n)
    {
        n = v;
        if (v is long or double) return true;
        if (v is bool b) { n = b ? 1L : 0L; return true; }
        if (v is not string s) return false;
        s = s.Trim();
        if (s == "") { n = 0L; return true; }
        if (long.TryParse(s, NumberStyles.AllowLeadingSign, Inv, out var l)) { n = l; return true; }
        if (double.TryParse(s, NumberStyles.Float, Inv, out var d)) { n = d; return true; }
        return false;
    }

    public static object ToNum(object v, string type = "int") => TryNum(v, out var n) ? n
        : throw new SqlError(245, $"Conversion failed when converting the varchar value '{v}' to data type {type}.");

    public static decimal ToDec(object v) => ToNum(v, "numeric") switch { long l => l, double d => (decimal)d, var o => Convert.ToDecimal(o, Inv) };

    public static string Str(object v, TType src = null, int style = -1)
    {
        switch (v)
        {
            case null or DBNull: return null;
            case string s when (src?.IsDate == true || (src == null && LooksDate(s))) && TryDate(s, out var d): return DateStr(d, style);
            case string s: return s;
            case byte[] b: return Encoding.UTF8.GetString(b);
            case long l when src?.Scale > 0: return ((decimal)l).ToString("F" + (src.B == "money" ? 2 : src.Scale), Inv);
            case long l: return l.ToString(Inv);
            case double x when src?.Scale > 0 || src?.B == "decimal": return Math.Round((decimal)x, src.B == "money" ? 2 : src.Scale, MidpointRounding.AwayFromZero).ToString("F" + (src.B == "money" ? 2 : src.Scale), Inv);
            case double x: return x == Math.Floor(x) && Math.Abs(x) < 1e15 ? x.ToString("F0", Inv) : x.ToString("R", Inv);
            default: return Convert.ToString(v, Inv);
        }
    }

    /// <summary>
    /// Only the styles listed here are handled. Any other number, such as 104 (dd.mm.yyyy in SQL
    /// Server), gives the default "mon dd yyyy hh:miAM" text, where SQL Server would format it or
    /// raise an error.
    /// </summary>
    static string DateStr(DateTime d, int style) => style switch
    {
        1 => d.ToString("MM/dd/yy", Inv), 101 => d.ToString("MM/dd/yyyy", Inv), 2 => d.ToString("yy.MM.dd", Inv), 102 => d.ToString("yyyy.MM.dd", Inv),
        3 => d.ToString("dd/MM/yy", Inv), 103 => d.ToString("dd/MM/yyyy", Inv), 8 or 108 or 24 => d.ToString("HH:mm:ss", Inv),
        10 => d.ToString("MM-dd-yy", Inv), 110 => d.ToString("MM-dd-yyyy", Inv), 11 => d.ToString("yy/MM/dd", Inv), 111 => d.ToString("yyyy/MM/dd", Inv),
        12 => d.ToString("yyMMdd", Inv), 112 => d.ToString("yyyyMMdd", Inv), 14 or 114 => d.ToString("HH:mm:ss:fff", Inv),
        20 or 120 => d.ToString("yyyy-MM-dd HH:mm:ss", Inv), 21 or 25 or 121 => d.ToString(DateFmt, Inv), 23 => d.ToString("yyyy-MM-dd", Inv),
        126 or 127 => d.ToString("yyyy-MM-ddTHH:mm:ss.fff", Inv),
        _ => d.ToString("MMM", Inv) + " " + d.Day.ToString(Inv).PadLeft(2) + " " + d.ToString("yyyy", Inv) + " " + d.ToString("h:mmtt", Inv).PadLeft(7),
    };

    /// <summary>CAST/CONVERT (store=false: CAST semantics, truncating strings) or the implicit conversion of a value stored into a column (store=true).</summary>
    public static object Conv(object v, TType t, int style = -1, TType src = null, bool store = false, bool tryOnly = false)
    {
        if (IsNull(v) || t == null) return IsNull(v) ? null : v;
        try
        {
            switch (t.B)
            {
                case "int": case "bigint": case "smallint": case "tinyint":
                    {
                        if (v is string s && LooksDate(s)) v = (ToDate(s) - Epoch1900).TotalDays;
                        var n = ToNum(v, t.B);
                        // A string such as '2.7' parses to a double and is truncated to 2. SQL
                        // Server fails with error 245 when it converts a varchar holding a
                        // fraction to an integer type.
                        return n is double d ? (long)Math.Truncate(d) : n;
                    }
                case "bit":
                    if (v is string bs && bs.Trim().ToLowerInvariant() is "true" or "false") return bs.Trim().ToLowerInvariant() == "true" ? 1L : 0L;
                    return Convert.ToDouble(ToNum(v, "bit"), Inv) != 0 ? 1L : 0L;
                case "float": return Convert.ToDouble(ToNum(v, "float"), Inv);
                case "money": case "decimal":
                    {
                        // An empty or blank string becomes 0 here through TryNum. SQL Server
                        // converts '' to 0 for int and money, but raises an error when converting
                        // it to decimal or numeric.
                        var n = ToNum(v, t.B == "money" ? "money" : "numeric");
                        if (n is long) return n;
                        var m = Math.Round((decimal)(double)n, t.Scale, MidpointRounding.AwayFromZero);
                        return m == Math.Truncate(m) && Math.Abs(m) < long.MaxValue ? (object)(long)m : (double)m;
                    }
                case "datetime": return ToDate(v).ToString(DateFmt, Inv);
                case "binary": return v is byte[] ? v : Encoding.UTF8.GetBytes(Str(v, src));
                default:
                    {
                        var s = Str(v, src, style);
                        int len = t.Len == 0 ? 30 : t.Len;
                        // With store=true, an over-long string is kept whole. SQL Server fails an
                        // insert or update of a too-long value with error 8152 (string or binary
                        // data would be truncated).
                        if (!store && len > 0 && s.Length > len) s = s[..len];
                        if (t.B == "char" && len > 0 && s.Length < len) s = s.PadRight(len);
                        return s;
                    }
            }
        }
        catch (SqlError) when (tryOnly) { return null; }
    }

    /// <summary>SQL Server comparison: numbers numerically (text converted), text case- and trailing-space-insensitively, dates as dates.</summary>
    public static int? Cmp(object a, object b, bool dates = false)
    {
        if (IsNull(a) || IsNull(b)) return null;
        if (dates) return ToDate(a).CompareTo(ToDate(b));
        if ((LooksDate(a) || LooksDate(b)) && TryDate(a, out var da) && TryDate(b, out var db)) return da.CompareTo(db);   // text holding a datetime
        if (a is string sa && b is string sb) return CmpText(sa, sb);
        if (a is byte[] || b is byte[]) return string.CompareOrdinal(Str(a), Str(b));
        var x = ToNum(a); var y = ToNum(b);
        if (x is long l1 && y is long l2) return l1.CompareTo(l2);
        return Convert.ToDouble(x, Inv).CompareTo(Convert.ToDouble(y, Inv));
    }

    public static int CmpText(string a, string b) => string.Compare(a.TrimEnd(' '), b.TrimEnd(' '), StringComparison.OrdinalIgnoreCase);

    static object Add(object a, object b, bool date)
    {
        if (IsNull(a) || IsNull(b)) return null;
        if (date || LooksDate(a)) return ToDate(a).AddDays(Convert.ToDouble(ToNum(b), Inv)).ToString(DateFmt, Inv);
        if (a is string sa && b is string sb) return sa + sb;
        var x = ToNum(a); var y = ToNum(b);
        // Sums are only checked against the 64-bit range, so int results beyond 32 bits pass
        // silently. A 64-bit overflow surfaces as OverflowException, not as SQL Server's
        // arithmetic overflow error 8115.
        if (x is long l1 && y is long l2) return checked(l1 + l2);
        return Convert.ToDouble(x, Inv) + Convert.ToDouble(y, Inv);
    }

    static object Div(object a, object b, string mode)
    {
        if (IsNull(a) || IsNull(b)) return null;
        var x = ToNum(a); var y = ToNum(b);
        if (Convert.ToDouble(y, Inv) == 0) throw new SqlError(8134, "Divide by zero error encountered.");
        if (mode == "i" || (mode == "" && x is long && y is long)) return Convert.ToInt64(x, Inv) / Convert.ToInt64(y, Inv);
        return (double)(ToDec(x) / ToDec(y));
    }

    static readonly Dictionary<string, Regex> LikeCache = new();
    public static bool Like(string s, string pattern)
    {
        Regex re;
        lock (LikeCache)
            if (!LikeCache.TryGetValue(pattern, out re))
            {
                var sb = new StringBuilder("^");
                for (int i = 0; i < pattern.Length; i++)
                {
                    char c = pattern[i];
                    if (c == '%') sb.Append(".*");
                    else if (c == '_') sb.Append('.');
                    else if (c == '[' && pattern.IndexOf(']', i + 1) is var j and > 0)
                    {
                        var set = pattern[(i + 1)..j]; i = j;
                        sb.Append('[').Append(set.StartsWith('^') ? "^" + Regex.Escape(set[1..]).Replace("\\-", "-") : Regex.Escape(set).Replace("\\-", "-")).Append(']');
                    }
                    else sb.Append(Regex.Escape(c.ToString()));
                }
                LikeCache[pattern] = re = new Regex(sb.Append('$').ToString(), RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.CultureInvariant);
            }
        return re.IsMatch(s.TrimEnd(' ')) || re.IsMatch(s);
    }

    public static string DatePart(string p) => p.ToLowerInvariant() switch
    {
        "yy" or "yyyy" or "year" => "year", "qq" or "q" or "quarter" => "quarter", "mm" or "m" or "month" => "month", "dy" or "y" or "dayofyear" => "dayofyear",
        "dd" or "d" or "day" => "day", "wk" or "ww" or "week" => "week", "dw" or "w" or "weekday" => "weekday", "hh" or "hour" => "hour",
        "mi" or "n" or "minute" => "minute", "ss" or "s" or "second" => "second", "ms" or "millisecond" => "millisecond", var o => o,
    };

    static long DateDiff(string part, DateTime a, DateTime b) => part switch
    {
        "year" => b.Year - a.Year,
        "quarter" => (b.Year - a.Year) * 4 + (b.Month - 1) / 3 - (a.Month - 1) / 3,
        "month" => (b.Year - a.Year) * 12 + b.Month - a.Month,
        "day" or "dayofyear" or "weekday" => (long)(b.Date - a.Date).TotalDays,
        "week" => (long)((b.Date.AddDays(-(int)b.DayOfWeek) - a.Date.AddDays(-(int)a.DayOfWeek)).TotalDays / 7),
        "hour" => (b.Ticks / TimeSpan.TicksPerHour) - (a.Ticks / TimeSpan.TicksPerHour),
        "minute" => (b.Ticks / TimeSpan.TicksPerMinute) - (a.Ticks / TimeSpan.TicksPerMinute),
        "second" => (b.Ticks / TimeSpan.TicksPerSecond) - (a.Ticks / TimeSpan.TicksPerSecond),
        _ => (b.Ticks / TimeSpan.TicksPerMillisecond) - (a.Ticks / TimeSpan.TicksPerMillisecond),
    };

    static DateTime DateAdd(string part, double n, DateTime d) => part switch
    {
        "year" => d.AddYears((int)n), "quarter" => d.AddMonths(3 * (int)n), "month" => d.AddMonths((int)n), "week" => d.AddDays(7 * (int)n),
        "hour" => d.AddHours((int)n), "minute" => d.AddMinutes((int)n), "second" => d.AddSeconds((int)n), "millisecond" => d.AddMilliseconds((int)n),
        _ => d.AddDays((int)n),
    };

    /// <summary>
    /// Weekday always counts Sunday as 1, and weeks start on Sunday. SQL Server follows the
    /// session's SET DATEFIRST, which changes both values.
    /// </summary>
    static long DatePartOf(string part, DateTime d) => part switch
    {
        "year" => d.Year, "quarter" => (d.Month - 1) / 3 + 1, "month" => d.Month, "dayofyear" => d.DayOfYear, "day" => d.Day,
        "week" => (d.DayOfYear + (int)new DateTime(d.Year, 1, 1).DayOfWeek - 1) / 7 + 1, "weekday" => (int)d.DayOfWeek + 1,
        "hour" => d.Hour, "minute" => d.Minute, "second" => d.Second, _ => d.Millisecond,
    };

    static object Substring(object v, long start, long len)
    {
        var s = Str(v); if (s == null) return null;
        if (len < 0) throw new SqlError(537, "Invalid length parameter passed to the LEFT or SUBSTRING function.");
        long end = start + len;                      // SQL Server: characters start..start+len-1, positions < 1 count but are empty
        long from = Math.Max(start, 1), to = Math.Min(end, s.Length + 1);
        return to <= from ? "" : s.Substring((int)from - 1, (int)(to - from));
    }

    static object Round(object v, long n, bool truncate)
    {
        if (IsNull(v)) return null;
        var x = ToNum(v);
        if (x is long l && n >= 0) return l;
        decimal m = ToDec(x), f = Session.Pow10((int)Math.Abs(n));
        decimal r = n >= 0 ? (truncate ? Math.Truncate(m * f) / f : Math.Round(m, (int)n, MidpointRounding.AwayFromZero))
                           : (truncate ? Math.Truncate(m / f) * f : Math.Round(m / f, MidpointRounding.AwayFromZero) * f);
        return x is long ? (long)r : (double)r;
    }

    static object Nz(object v) => v is DBNull ? null : v;
    static long L(object v) => Convert.ToInt64(ToNum(v), Inv);

    /// <summary>Registers the T-SQL functions, the TSQL collation (case- and trailing-space-insensitive) on a SQLite connection.</summary>
    public static void Register(SqliteConnection c)
    {
        c.CreateCollation("TSQL", CmpText);
        c.CreateFunction("tsql_cmp", (object a, object b, string h) => Cmp(Nz(a), Nz(b), h == "d") is int i ? (object)(long)i : null, true);
        c.CreateFunction("tsql_add", (object a, object b, string h) => Add(Nz(a), Nz(b), h == "d"), true);
        c.CreateFunction("tsql_div", (object a, object b, string h) => Div(Nz(a), Nz(b), h), true);
        c.CreateFunction("tsql_like", (object a, object p) => IsNull(a) || IsNull(p) ? null : (object)(Like(Str(a), Str(p)) ? 1L : 0L), true);
        c.CreateFunction("tsql_convert", (string t, object v, object style, string src) =>
            Conv(Nz(v), TType.Parse(t, 30), IsNull(style) ? -1 : (int)L(style), TType.Parse(src)), true);
        c.CreateFunction("tsql_tryconvert", (string t, object v, object style, string src) =>
            Conv(Nz(v), TType.Parse(t, 30), IsNull(style) ? -1 : (int)L(style), TType.Parse(src), false, true), true);
        c.CreateFunction("tsql_store", (string t, object v, string src) => Conv(Nz(v), TType.Parse(t), -1, TType.Parse(src), true), true);
        c.CreateFunction("tsql_getdate", () => System.DateTime.Now.ToString(DateFmt, Inv), false);
        c.CreateFunction("tsql_dateadd", (string p, object n, object d) => IsNull(n) || IsNull(d) ? null : DateAdd(p, Convert.ToDouble(ToNum(n), Inv), ToDate(d)).ToString(DateFmt, Inv), true);
        c.CreateFunction("tsql_datediff", (string p, object a, object b) => IsNull(a) || IsNull(b) ? null : (object)DateDiff(p, ToDate(a), ToDate(b)), true);
        c.CreateFunction("tsql_datepart", (string p, object d) => IsNull(d) ? null : (object)DatePartOf(p, ToDate(d)), true);
        c.CreateFunction("tsql_substring", (object s, object a, object n) => IsNull(s) || IsNull(a) || IsNull(n) ? null : Substring(s, L(a), L(n)), true);
        c.CreateFunction("tsql_left", (object s, object n) => IsNull(s) || IsNull(n) ? null : Substring(s, 1, L(n)), true);
        c.CreateFunction("tsql_right", (object s, object n) =>
        {
            var x = Str(Nz(s)); if (x == null || IsNull(n)) return null;
            // A negative length gives an empty string here, where SQL Server's RIGHT raises an
            // invalid length error.
            long k = Math.Min(L(n), x.Length); return k <= 0 ? "" : x[^(int)k..];
        }, true);
        c.CreateFunction("tsql_len", (object s) => Str(Nz(s)) is string x ? (object)(long)x.TrimEnd(' ').Length : null, true);
        c.CreateFunction("tsql_replace", (object s, object a, object b) =>
            IsNull(s) || IsNull(a) || IsNull(b) ? null : Str(a) == "" ? Str(s) : Regex.Replace(Str(s), Regex.Escape(Str(a)), Str(b).Replace("$", "$$"), RegexOptions.IgnoreCase), true);
        c.CreateFunction("tsql_charindex", (object a, object s, object start) =>
        {
            if (IsNull(a) || IsNull(s)) return null;
            int from = IsNull(start) ? 0 : (int)Math.Max(L(start) - 1, 0); var x = Str(s);
            return from > x.Length ? 0L : (object)(long)(x.IndexOf(Str(a), from, StringComparison.OrdinalIgnoreCase) + 1);
        }, true);
        c.CreateFunction("tsql_round", (object v, object n, object f) => IsNull(n) ? null : Round(Nz(v), L(n), !IsNull(f) && L(f) != 0), true);
        c.CreateFunction("tsql_ceiling", (object v) => IsNull(v) ? null : ToNum(v) is long l ? l : (object)Math.Ceiling(Convert.ToDouble(ToNum(v), Inv)), true);
        c.CreateFunction("tsql_floor", (object v) => IsNull(v) ? null : ToNum(v) is long l ? l : (object)Math.Floor(Convert.ToDouble(ToNum(v), Inv)), true);
        // Only what long or double parsing accepts counts as numeric. SQL Server's ISNUMERIC also
        // returns 1 for strings like '$' or '1,000'.
        c.CreateFunction("tsql_isnumeric", (object v) => !IsNull(v) && (v is not string s || s.Trim() != "") && TryNum(v, out _) ? 1L : 0L, true);
        c.CreateFunction("tsql_newid", () => Guid.NewGuid().ToString().ToUpperInvariant(), false);
        c.CreateFunction("tsql_space", (object n) => IsNull(n) ? null : new string(' ', (int)Math.Max(0, L(n))), true);
        // A negative count gives an empty string here, where SQL Server's REPLICATE returns NULL.
        c.CreateFunction("tsql_replicate", (object s, object n) => IsNull(s) || IsNull(n) ? null : string.Concat(Enumerable.Repeat(Str(s), (int)Math.Max(0, L(n)))), true);
        c.CreateFunction("tsql_str", (object v, object len, object dec) =>
        {
            if (IsNull(v)) return null;
            int w = IsNull(len) ? 10 : (int)L(len), d = IsNull(dec) ? 0 : (int)L(dec);
            var s = Math.Round(ToDec(v), d, MidpointRounding.AwayFromZero).ToString("F" + d, Inv);
            return s.Length > w ? new string('*', w) : s.PadLeft(w);
        }, true);
        c.CreateFunction("tsql_format", (object v, object fmt) =>
            IsNull(v) || IsNull(fmt) ? null : LooksDate(v) ? ToDate(v).ToString(Str(fmt), Inv) : ToDec(v).ToString(Str(fmt), Inv), true);
    }
}
