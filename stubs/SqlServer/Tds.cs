// Stand-in for SQL Server on this machine: the TDS 7.4 protocol that System.Data.SqlClient speaks (login, batches, RPC, transactions).
using System.Buffers.Binary;
using System.Globalization;
using System.Net.Sockets;
using System.Numerics;
using System.Text;

/// <summary>Little-endian writer for the token stream.</summary>
sealed class TdsWriter
{
    public readonly MemoryStream S = new();
    public int LastDone = -1;   // position of the last DONE* status word
    public void U8(int v) => S.WriteByte((byte)v);
    public void U16(int v) { U8(v); U8(v >> 8); }
    public void U32(long v) { U16((int)v); U16((int)(v >> 16)); }
    public void U64(long v) { U32(v); U32(v >> 32); }
    public void Bytes(byte[] b) => S.Write(b);
    public void BVar(string s) { U8(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }
    public void USVar(string s) { U16(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }
    public int Pos => (int)S.Position;
}

sealed class TdsReader(byte[] b)
{
    public readonly byte[] B = b; public int P;
    public bool End => P >= B.Length;
    public int U8() => B[P++];
    public int U16() { int v = B[P] | B[P + 1] << 8; P += 2; return v; }
    public uint U32() { var v = BinaryPrimitives.ReadUInt32LittleEndian(B.AsSpan(P)); P += 4; return v; }
    public ulong U64() { var v = BinaryPrimitives.ReadUInt64LittleEndian(B.AsSpan(P)); P += 8; return v; }
    public byte[] Take(int n) { var r = B.AsSpan(P, n).ToArray(); P += n; return r; }
    public string Str(int chars) => Encoding.Unicode.GetString(Take(chars * 2));
}

/// <summary>One client connection (one thread): reads TDS messages, runs them on its Engine and writes the token stream back.</summary>
sealed class Session(TcpClient client) : ISink
{
    // SQL_Latin1_General_CP1_CI_AS: LCID 0x0409 + flags 0x00D0 (ignore case/kana/width), version 0, SortId 52
    public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
    const int DONE_MORE = 0x01, DONE_ERROR = 0x02, DONE_COUNT = 0x10, DONE_ATTN = 0x20;
    NetworkStream ns; Engine db; TdsWriter w;
    int packetSize = 4096, doneToken = 0xFD;
    long txDescriptor, nextTx = 1;

    public void Run()
    {
        try
        {
            ns = client.GetStream();
            for (var m = ReadMessage(); m.Data != null; m = ReadMessage()) Handle(m.Type, m.Status, m.Data);
        }
        catch (Exception e) when (e is IOException or SocketException or ObjectDisposedException) { }
        catch (Exception e) { Console.Error.WriteLine("SqlServer stand-in: connection failed: " + e); }
        db?.Dispose(); client.Dispose();
    }

    bool ReadExact(byte[] b) { int o = 0; while (o < b.Length) { int n = ns.Read(b, o, b.Length - o); if (n == 0) return false; o += n; } return true; }

    // Packet header: type, status (0x01 EOM, 0x08 RESETCONNECTION, 0x10 RESETCONNECTIONSKIPTRAN), length BE, spid BE, packetId, window
    (int Type, int Status, byte[] Data) ReadMessage()
    {
        var ms = new MemoryStream(); int type = 0, first = -1;
        while (true)
        {
            var h = new byte[8]; if (!ReadExact(h)) return (0, 0, null);
            type = h[0]; if (first < 0) first = h[1];
            var body = new byte[(h[2] << 8 | h[3]) - 8]; if (!ReadExact(body)) return (0, 0, null);
            ms.Write(body);
            if ((h[1] & 1) != 0) return (type, first, ms.ToArray());
        }
    }

    void Send(TdsWriter w)
    {
        var d = w.S.ToArray(); int max = packetSize - 8, off = 0; byte pid = 1;
        do
        {
            int n = Math.Min(max, d.Length - off); bool last = off + n >= d.Length;
            var p = new byte[n + 8];
            // Every reply packet carries SPID 51 in its header, for every connection; SQL Server
            // puts each session's own SPID there.
            p[0] = 0x04; p[1] = (byte)(last ? 1 : 0); p[2] = (byte)((n + 8) >> 8); p[3] = (byte)(n + 8); p[5] = 51; p[6] = pid++;
            Buffer.BlockCopy(d, off, p, 8, n); ns.Write(p); off += n;
        } while (off < d.Length);
    }

    void Handle(int type, int status, byte[] d)
    {
        if (type == 0x12) { PreLogin(); return; }
        if (type == 0x10) { Login(d); return; }
        w = new TdsWriter(); doneToken = 0xFD; db.NewRequest();
        try
        {
            if ((status & 0x18) != 0) db.Reset((status & 0x08) == 0);   // a pooled connection is being reused
            switch (type)
            {
                case 0x01: Batch(d); break;
                case 0x03: Rpc(d); break;
                case 0x06: Done(0xFD, DONE_ATTN, 0, 0); break;
                case 0x0E: TransactionManager(d); break;
                // Bulk load and any other packet type besides batch, RPC, attention and
                // transaction manager fails here with error 50000, while SQL Server accepts bulk
                // load.
                default: throw new SqlError(50000, $"TDS packet type 0x{type:X2} is not supported.");
            }
        }
        catch (SqlError e)
        {
            if (Program.Verbose) Console.WriteLine($"  error {e.Number}: {e.Message}");
            Error(e.Number, e.Message); Done(doneToken, DONE_ERROR | DONE_MORE, 0, 0);
            if (doneToken == 0xFF) { w.U8(0x79); w.U32(-6); Done(0xFE, DONE_ERROR, 0, 0); }   // RETURNSTATUS, DONEPROC
        }
        if (w.LastDone < 0) Done(0xFD, 0, 0, 0);
        w.S.GetBuffer()[w.LastDone] &= unchecked((byte)~DONE_MORE);   // the final DONE has no DONE_MORE
        Send(w);
    }

    void PreLogin()
    {   // VERSION (UL_VERSION BE + US_SUBBUILD), ENCRYPTION=2 (NOT_SUP), INSTOPT=0, MARS=0
        var opts = new (int tok, byte[] v)[] { (0, new byte[] { 16, 0, 0x10, 0, 0, 0 }), (1, new byte[] { 2 }), (2, new byte[] { 0 }), (4, new byte[] { 0 }) };
        var r = new TdsWriter(); int o = opts.Length * 5 + 1;
        foreach (var (tok, v) in opts) { r.U8(tok); r.U8(o >> 8); r.U8(o); r.U8(0); r.U8(v.Length); o += v.Length; }
        r.U8(0xFF); foreach (var (_, v) in opts) r.Bytes(v);
        Send(r);
    }

    void Login(byte[] d)
    {
        var r = new TdsReader(d);
        r.P = 8; uint psize = r.U32();
        r.P = 36;
        string S() { int o = r.U16(), n = r.U16(); return Encoding.Unicode.GetString(d, o, n * 2); }
        // User name and password are skipped and never checked, so any login succeeds once the
        // database opens; SQL Server rejects bad credentials with error 18456.
        S(); S(); r.P += 4; S(); S(); r.P += 4; S(); S();   // host, user, password, app, server, extension, library, language
        string dbName = S();
        // An empty name opens master here; SQL Server would open the login's default database.
        if (dbName == "") dbName = "master";
        w = new TdsWriter();
        try
        {
            // Ensure creates a missing catalog with a valid name, even when no scripts exist for
            // it, so an unknown database opens; SQL Server refuses it with error 4060.
            var (path, catalog) = Program.Ensure(dbName);
            db = new Engine(path, catalog) { Sink = this };
            dbName = catalog;
        }
        catch (Exception e)
        {
            Error(4060, $"Cannot open database \"{dbName}\" requested by the login. The login failed. {e.Message}");
            Done(0xFD, DONE_ERROR, 0, 0); Send(w);
            return;
        }
        EnvChange(1, BV(dbName), BV("master"));
        EnvChange(7, [5, .. Collation], [0]);   // without the collation the client fails on its first NVARCHAR parameter
        EnvChange(2, BV("us_english"), BV(""));
        var ack = new TdsWriter();
        ack.U8(1); ack.Bytes([0x74, 0x00, 0x00, 0x04]); ack.BVar("Microsoft SQL Server"); ack.Bytes([16, 0, 0x10, 0x00]);
        w.U8(0xAD); w.U16(ack.Pos); w.Bytes(ack.S.ToArray());
        EnvChange(4, BV(psize.ToString()), BV("4096"));
        Done(0xFD, 0, 0, 0);
        Send(w);
        packetSize = (int)Math.Clamp(psize, 512, 32767);
    }

    static byte[] BV(string s) => [(byte)s.Length, .. Encoding.Unicode.GetBytes(s)];
    void EnvChange(int type, byte[] nv, byte[] ov) { w.U8(0xE3); w.U16(1 + nv.Length + ov.Length); w.U8(type); w.Bytes(nv); w.Bytes(ov); }
    void Done(int tok, int status, int curCmd, long count) { w.U8(tok); w.LastDone = w.Pos; w.U16(status); w.U16(curCmd); w.U64(count); }
    void Error(int number, string msg)
    {
        var b = new TdsWriter(); b.U32(number); b.U8(1); b.U8(16); b.USVar(msg); b.BVar("localhost"); b.BVar(""); b.U32(1);
        w.U8(0xAA); w.U16(b.Pos); w.Bytes(b.S.ToArray());
    }

    // ISink: what the engine produces goes straight into the reply
    public void Result(List<OutCol> cols, List<object[]> rows)
    {
        var r = new TdsWriter();
        var cs = cols.Select((c, i) => Col.From(c, rows, i)).ToArray();
        r.U8(0x81); r.U16(cs.Length);                                         // COLMETADATA
        // Every column is flagged nullable, whatever the table declares; SQL Server sets this flag
        // from the column definition.
        foreach (var c in cs) { r.U32(0); r.U16(0x0009); c.WriteTypeInfo(r); r.BVar(c.Name); }   // UserType, Flags: nullable, updateable unknown
        foreach (var row in rows) { r.U8(0xD1); for (int i = 0; i < cs.Length; i++) cs[i].WriteValue(r, row[i]); }   // ROW
        w.Bytes(r.S.ToArray());
        Done(doneToken, DONE_MORE | (db.NoCount ? 0 : DONE_COUNT), Engine.Select, rows.Count);
    }

    public void Count(int curCmd, long rows) => Done(doneToken, DONE_MORE | (db.NoCount ? 0 : DONE_COUNT), curCmd, rows);

    // SQLBatch and RPC payloads start with ALL_HEADERS (total length incl. itself)
    static void SkipAllHeaders(TdsReader r) => r.P += (int)BinaryPrimitives.ReadUInt32LittleEndian(r.B.AsSpan(r.P));

    void Batch(byte[] d)
    {
        var r = new TdsReader(d); SkipAllHeaders(r);
        string sql = Encoding.Unicode.GetString(d, r.P, d.Length - r.P);
        if (Program.Verbose) Console.WriteLine("batch: " + sql);
        db.Run(sql);
    }

    void Rpc(byte[] d)
    {
        var r = new TdsReader(d); SkipAllHeaders(r);
        while (!r.End)
        {
            int nl = r.U16();
            string proc = nl == 0xFFFF ? "#" + r.U16() : r.Str(nl);   // ProcID 10 = sp_executesql
            r.U16();                                                   // option flags
            var ps = new List<(string Name, object Value, string OutVar)>();
            while (!r.End && r.B[r.P] is not (0xFF or 0x80 or 0xFE))
            {
                string n = r.Str(r.U8()); r.U8();
                ps.Add((n, ReadValue(r), null));
            }
            if (!r.End) r.P++;   // batch separator between RPCs
            proc = proc.Split('.')[^1].Trim('[', ']');
            if (Program.Verbose) Console.WriteLine($"rpc {proc}: " + string.Join(", ", ps.Select(p => $"{p.Name}={p.Value}")));
            doneToken = 0xFF;
            long status = 0;
            if (proc is "#10" || proc.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
                db.RunSql((string)ps[0].Value, ps.Count > 1 ? ps[1].Value as string : null, ps.Skip(2).Select(p => (p.Name, p.Value)).ToList());
            else status = db.CallProc(proc, ps);
            w.U8(0x79); w.U32(status);                 // RETURNSTATUS
            Done(0xFE, DONE_MORE, 0, 0);               // DONEPROC
        }
    }

    // Transaction manager request: begin 5, commit 7, rollback 8; answered with ENVCHANGE 8/9/10 carrying an 8-byte descriptor.
    void TransactionManager(byte[] d)
    {
        var r = new TdsReader(d); SkipAllHeaders(r);
        int req = r.U16();
        var desc = new byte[9]; desc[0] = 8;
        switch (req)
        {
            case 5:
                db.Tran("BEGIN"); txDescriptor = nextTx++; BitConverter.GetBytes(txDescriptor).CopyTo(desc, 1); EnvChange(8, desc, [0]); break;
            case 7: case 8:
                db.Tran(req == 7 ? "COMMIT" : "ROLLBACK"); BitConverter.GetBytes(txDescriptor).CopyTo(desc, 1); EnvChange(req == 7 ? 9 : 10, [0], desc); txDescriptor = 0; break;
            default: throw new SqlError(50000, $"Transaction manager request {req} is not supported.");
        }
        Done(0xFD, 0, 0, 0);
    }

    // ---- RPC parameter values: TYPE_INFO followed by the value ----
    static object ReadValue(TdsReader r)
    {
        int t = r.U8();
        switch (t)
        {
            case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: case 0x24:   // INTN BITN FLTN MONEYN DATETIMEN GUID: max len, then len + data
                {
                    r.U8(); int n = r.U8(); if (n == 0) return null;
                    var b = r.Take(n);
                    return t switch
                    {
                        0x26 => n switch { 1 => b[0], 2 => BitConverter.ToInt16(b), 4 => BitConverter.ToInt32(b), _ => (object)BitConverter.ToInt64(b) },
                        0x68 => b[0] != 0,
                        0x6D => n == 4 ? BitConverter.ToSingle(b) : BitConverter.ToDouble(b),
                        0x6E => n == 4 ? BitConverter.ToInt32(b) / 10000m : ((long)BitConverter.ToInt32(b) << 32 | BitConverter.ToUInt32(b, 4)) / 10000m,
                        0x6F => n == 4 ? Val.Epoch1900.AddDays(BitConverter.ToUInt16(b)).AddMinutes(BitConverter.ToUInt16(b, 2))
                                       : Val.Epoch1900.AddDays(BitConverter.ToInt32(b)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(b, 4) * 10 / 3.0)),
                        _ => new Guid(b),
                    };
                }
            case 0x6A: case 0x6C:   // DECIMALN/NUMERICN: len, precision, scale; value: len, sign (1 = +), magnitude LE
                {
                    r.U8(); r.U8(); int scale = r.U8(); int n = r.U8(); if (n == 0) return null;
                    int sign = r.U8(); var m = (decimal)new BigInteger(r.Take(n - 1), isUnsigned: true) / Pow10(scale);
                    return sign == 1 ? m : -m;
                }
            case 0x28: case 0x29: case 0x2A: case 0x2B:   // DATE, TIME(s), DATETIME2(s), DATETIMEOFFSET(s)
                {
                    int scale = t == 0x28 ? 0 : r.U8(); int n = r.U8(); if (n == 0) return null;
                    var b = r.Take(n); int tl = t switch { 0x28 => 0, 0x29 => n, 0x2A => n - 3, _ => n - 5 };
                    long tv = 0; for (int k = 0; k < tl; k++) tv |= (long)b[k] << (8 * k);
                    var time = TimeSpan.FromTicks(tv * (long)Math.Pow(10, 7 - scale));
                    if (t == 0x29) return time;
                    return DateTime.MinValue.AddDays(b[tl] | b[tl + 1] << 8 | b[tl + 2] << 16) + time;
                }
            case 0xA5: case 0xA7: case 0xAD: case 0xAF: case 0xE7: case 0xEF:   // (N)(VAR)CHAR/BINARY: USHORT max len [+ collation]
                {
                    int max = r.U16(); if (t is 0xA7 or 0xAF or 0xE7 or 0xEF) r.Take(5);
                    byte[] b;
                    if (max == 0xFFFF) b = ReadPlp(r);
                    else { int n = r.U16(); b = n == 0xFFFF ? null : r.Take(n); }
                    if (b == null) return null;
                    return t is 0xE7 or 0xEF ? Encoding.Unicode.GetString(b) : t is 0xA7 or 0xAF ? Encoding.Latin1.GetString(b) : b;
                }
            case 0x23: case 0x63: case 0x22:   // TEXT/NTEXT/IMAGE (SqlClient sends @stmt > 4000 chars as NTEXT)
                {
                    r.U32(); if (t != 0x22) r.Take(5);
                    int n = (int)r.U32(); if (n == -1) return null;
                    var b = r.Take(n);
                    return t == 0x63 ? Encoding.Unicode.GetString(b) : t == 0x23 ? Encoding.Latin1.GetString(b) : b;
                }
            case 0x30: return (byte)r.U8();
            case 0x32: return r.U8() != 0;
            case 0x34: return (short)r.U16();
            case 0x38: return (int)r.U32();
            case 0x7F: return (long)r.U64();
            case 0x3E: return BitConverter.UInt64BitsToDouble(r.U64());
            default: throw new SqlError(50000, $"RPC parameter type 0x{t:X2} is not supported.");
        }
    }

    static byte[] ReadPlp(TdsReader r)
    {
        ulong total = r.U64(); if (total == ulong.MaxValue) return null;
        var ms = new MemoryStream();
        for (uint n; (n = r.U32()) != 0;) ms.Write(r.Take((int)n));
        return ms.ToArray();
    }

    public static decimal Pow10(int n) { decimal p = 1; while (n-- > 0) p *= 10; return p; }
}

/// <summary>A result column on the wire: TDS type from the SQL Server type, or from the values when it is unknown.</summary>
sealed class Col
{
    public string Name; int type, len, prec, scale; TType src;
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    public static Col From(OutCol oc, List<object[]> rows, int i)
    {
        var c = new Col { Name = oc.Name, src = oc.T };
        var t = oc.T;
        if (t == null)
        {
            var vals = rows.Select(r => r[i]).Where(v => v != null).ToList();
            t = vals.Count == 0 || vals.All(v => v is long) ? (vals.All(v => v is long l && l is >= int.MinValue and <= int.MaxValue) ? TType.Int : TType.BigInt)
                : vals.All(v => v is long or double) ? TType.Float : vals.All(v => v is byte[]) ? new TType("binary", -1)
                : vals.All(Val.LooksDate) ? TType.DateTime : TType.VarChar;
            c.src = t;
        }
        switch (t.B)
        {
            case "int": c.Set(0x26, 4); break;
            case "bigint": c.Set(0x26, 8); break;
            case "smallint": c.Set(0x26, 2); break;
            case "tinyint": c.Set(0x26, 1); break;
            case "bit": c.Set(0x68, 1); break;
            case "float": c.Set(0x6D, 8); break;
            case "datetime": c.Set(0x6F, 8); break;
            // Money columns go out as DECIMAL(19,4), not as the MONEY type SQL Server sends, so
            // clients see decimal metadata.
            case "money": c.Set(0x6A, 9, 19, 4); break;
            case "decimal": { int p = Math.Clamp(t.P, 1, 38); c.Set(0x6A, p <= 9 ? 5 : p <= 19 ? 9 : p <= 28 ? 13 : 17, p, Math.Min(t.S, p)); break; }
            // Binary columns always go out as VARBINARY(MAX), whatever their declared length.
            case "binary": c.Set(0xA5, 0xFFFF); break;
            default:
                {
                    int max = rows.Select(r => Val.Str(r[i], oc.T)?.Length ?? 0).DefaultIfEmpty(0).Max();
                    int n = t.Len > 0 ? Math.Max(t.Len, max) : Math.Max(max, 1);
                    // Every character column goes out as NVARCHAR, or NVARCHAR(MAX) when its
                    // length is unknown or over 4000; SQL Server sends varchar and char columns as
                    // single-byte types with their own collation.
                    c.Set(0xE7, t.Len < 0 || n > 4000 ? 0xFFFF : n * 2);
                    break;
                }
        }
        return c;
    }

    void Set(int t, int l, int p = 0, int s = 0) { type = t; len = l; prec = p; scale = s; }

    public void WriteTypeInfo(TdsWriter w)
    {
        w.U8(type);
        switch (type)
        {
            case 0x6A: w.U8(len); w.U8(prec); w.U8(scale); break;
            case 0xE7: w.U16(len); w.Bytes(Session.Collation); break;
            case 0xA5: w.U16(len); break;
            default: w.U8(len); break;   // INTN, BITN, FLTN, DATETIMEN
        }
    }

    public void WriteValue(TdsWriter w, object v)
    {
        if (v == null && type is 0x26 or 0x68 or 0x6D or 0x6A or 0x6F) { w.U8(0); return; }
        switch (type)
        {
            case 0x26: { w.U8(len); long x = Convert.ToInt64(Val.Conv(v, TType.BigInt), Inv); for (int k = 0; k < len; k++) w.U8((int)(x >> (8 * k))); break; }
            case 0x68: w.U8(1); w.U8((long)Val.Conv(v, new TType("bit")) != 0 ? 1 : 0); break;
            case 0x6D: w.U8(8); w.U64(BitConverter.DoubleToInt64Bits(Convert.ToDouble(Val.ToNum(v, "float"), Inv))); break;
            case 0x6A:
                {
                    decimal m = Math.Round(Val.ToDec(v), scale, MidpointRounding.AwayFromZero);
                    var mag = new BigInteger(Math.Abs(m) * Session.Pow10(scale)).ToByteArray(isUnsigned: true);
                    if (mag.Length > len - 1) throw new SqlError(8115, "Arithmetic overflow error converting to data type numeric.");
                    w.U8(len); w.U8(m >= 0 ? 1 : 0); var buf = new byte[len - 1]; mag.CopyTo(buf, 0); w.Bytes(buf); break;
                }
            case 0x6F:
                {
                    var t = Val.ToDate(v);
                    long ticks300 = (long)Math.Round(t.TimeOfDay.TotalMilliseconds * 0.3); int days = (t.Date - Val.Epoch1900).Days;
                    if (ticks300 >= 300L * 86400) { ticks300 = 0; days++; }
                    w.U8(8); w.U32(days); w.U32(ticks300); break;
                }
            default:
                {
                    byte[] b = v == null ? null : type == 0xE7 ? Encoding.Unicode.GetBytes(Val.Str(v, src)) : v as byte[] ?? Encoding.UTF8.GetBytes(Val.Str(v));
                    if (len != 0xFFFF) { if (b == null) w.U16(0xFFFF); else { w.U16(b.Length); w.Bytes(b); } }
                    else if (b == null) w.U64(-1);                                                   // PLP NULL
                    else { w.U64(b.Length); if (b.Length > 0) { w.U32(b.Length); w.Bytes(b); } w.U32(0); }   // PLP: total, chunk, terminator
                    break;
                }
        }
    }
}
