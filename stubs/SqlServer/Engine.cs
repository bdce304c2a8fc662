// Stand-in for SQL Server on this machine: runs T-SQL batches and stored procedures of one connection on its SQLite database.
using Microsoft.Data.Sqlite;
using Microsoft.SqlServer.TransactSql.ScriptDom;

/// <summary>Receives what a batch returns: result sets and the row counts of INSERT/UPDATE/DELETE.</summary>
interface ISink
{
    void Result(List<OutCol> cols, List<object[]> rows);
    void Count(int curCmd, long rows);
}

sealed class Var(TType t, object v)
{
    public TType T = t; public object V = v;
}

/// <summary>Variables of a batch or a procedure call, and the temporary tables a procedure created.</summary>
sealed class Frame
{
    public readonly Dictionary<string, Var> Vars = new(StringComparer.OrdinalIgnoreCase);
    public readonly List<string> Temps = new();
    public bool InProc; public object ReturnValue;
}

enum Flow { Next, Return, Break, Continue }

sealed class Engine : IDisposable
{
    public const int Select = 0xC1, Insert = 0xC3, Delete = 0xC4, Update = 0xC5;
    public readonly SqliteConnection Db;
    public readonly string Catalog;
    public bool NoCount, FmtOnly;
    public HashSet<int> OuterJoinMarks = new();
    public string FailedAt;   // the statement that raised the last error
    string curSql = "";       // the text being run (procedures are kept as their original text)
    public ISink Sink;
    long rowCount, tranCount; object identity;
    Frame cur = new();
    readonly Dictionary<string, List<(string Name, TType T, bool Identity)>> colCache = new(StringComparer.OrdinalIgnoreCase);
    static readonly Dictionary<string, (TSqlScript, HashSet<int>)> parsed = new();

    public Engine(string path, string catalog)
    {
        Catalog = catalog;
        Db = new SqliteConnection($"Data Source={path};Pooling=False;Default Timeout=30");
        Db.Open();
        Val.Register(Db);
        Sql("PRAGMA busy_timeout=20000");
        Sql("CREATE TABLE IF NOT EXISTS __procs(name TEXT PRIMARY KEY COLLATE NOCASE, body TEXT)");
        Sql("CREATE TABLE IF NOT EXISTS __viewcols(view TEXT COLLATE NOCASE, ord INTEGER, col TEXT, type TEXT)");
    }

    public void Dispose() => Db.Dispose();

    // ---------------- plumbing ----------------

    int Sql(string sql, params object[] args)
    {
        using var cmd = Db.CreateCommand(); cmd.CommandText = sql;
        for (int i = 0; i < args.Length; i++) cmd.Parameters.AddWithValue("@a" + i, args[i] ?? DBNull.Value);
        try { return cmd.ExecuteNonQuery(); } catch (SqliteException x) { throw Map(x); }
    }

    List<object[]> Rows(string sql, Translator tr = null, params object[] args)
    {
        using var cmd = Db.CreateCommand(); cmd.CommandText = sql;
        for (int i = 0; i < args.Length; i++) cmd.Parameters.AddWithValue("@a" + i, args[i] ?? DBNull.Value);
        if (tr != null) foreach (var (name, p) in tr.Params) cmd.Parameters.AddWithValue(p, ToSqlite(ParamValue(name)) ?? DBNull.Value);
        if (Program.Verbose) Console.WriteLine("  sqlite: " + sql);
        try
        {
            using var r = cmd.ExecuteReader();
            var rows = new List<object[]>();
            while (r.Read()) { var a = new object[r.FieldCount]; r.GetValues(a); for (int i = 0; i < a.Length; i++) if (a[i] is DBNull) a[i] = null; rows.Add(a); }
            return rows;
        }
        catch (SqliteException x) { throw Map(x); }
    }

    int Exec(string sql, Translator tr)
    {
        using var cmd = Db.CreateCommand(); cmd.CommandText = sql;
        foreach (var (name, p) in tr.Params) cmd.Parameters.AddWithValue(p, ToSqlite(ParamValue(name)) ?? DBNull.Value);
        if (Program.Verbose) Console.WriteLine("  sqlite: " + sql);
        try { return cmd.ExecuteNonQuery(); } catch (SqliteException x) { throw Map(x); }
    }

    static SqlError Map(SqliteException x)
    {
        var m = x.SqliteErrorCode == 1 || x.SqliteErrorCode == 19 ? x.Message.Replace("SQLite Error 1: ", "").Replace("SQLite Error 19: ", "") : x.Message;
        if (SqlError.Last is { } last && m.Contains(last.Message)) return last;   // raised inside a T-SQL function
        if (m.StartsWith("'no such table: ")) return new SqlError(208, $"Invalid object name '{m[16..].TrimEnd('\'', '.')}'.");
        if (m.StartsWith("'no such column: ")) return new SqlError(207, $"Invalid column name '{m[17..].TrimEnd('\'', '.')}'.");
        if (m.Contains("UNIQUE constraint failed")) return new SqlError(2627, "Violation of PRIMARY KEY constraint. Cannot insert duplicate key. " + m);
        if (m.Contains("NOT NULL constraint failed")) return new SqlError(515, "Cannot insert the value NULL into a column that does not allow nulls. " + m);
        return new SqlError(50000, m);
    }

    object ParamValue(string name) => name.ToUpperInvariant() switch
    {
        "@@ROWCOUNT" => rowCount, "@@IDENTITY" => identity, "@@TRANCOUNT" => tranCount, "@@ERROR" => 0L, "@@SPID" => 51L,
        "@@VERSION" => "Microsoft SQL Server (stand-in on SQLite)", "@@SERVERNAME" => "localhost",
        _ => Var(name).V,
    };

    Var Var(string name) => cur.Vars.TryGetValue(name, out var v) ? v : throw new SqlError(137, $"Must declare the scalar variable \"{name}\".");
    public TType VarType(string name) => Var(name).T;

    public static object ToSqlite(object v) => v switch
    {
        null or DBNull => null,
        decimal d => d == Math.Truncate(d) && Math.Abs(d) < long.MaxValue ? (long)d : (double)d,
        DateTime t => t.ToString(Val.DateFmt, System.Globalization.CultureInfo.InvariantCulture),
        bool b => b ? 1L : 0L,
        byte or short or int or long => Convert.ToInt64(v), float or double => Convert.ToDouble(v),
        Guid g => g.ToString().ToUpperInvariant(), TimeSpan ts => ts.ToString(),
        _ => v,
    };

    /// <summary>Columns of a table, view or #temp table (null when there is none).</summary>
    public List<(string Name, TType T, bool Identity)> Columns(string table)
    {
        if (colCache.TryGetValue(table, out var c)) return c;
        var rows = Rows("SELECT name, type, pk FROM pragma_table_info(@a0)", null, table);
        if (rows.Count == 0) return SysViews.ContainsKey(table) ? colCache[table] = sysCols : null;
        var vt = Rows("SELECT col, type FROM __viewcols WHERE view = @a0 ORDER BY ord", null, table).ToDictionary(r => (string)r[0], r => (string)r[1], StringComparer.OrdinalIgnoreCase);
        c = rows.Select(r => ((string)r[0], TType.Parse(vt.GetValueOrDefault((string)r[0]) ?? (string)r[1]), (long)r[2] > 0 && (string)r[1] == "INTEGER")).ToList();
        return colCache[table] = c;
    }

    /// <summary>The catalog views that scripts test before creating or dropping objects, over SQLite's schema.</summary>
    public static readonly Dictionary<string, string> SysViews = new(StringComparer.OrdinalIgnoreCase)
    {
        ["sysobjects"] = "", ["objects"] = "", ["tables"] = " WHERE type = 'U'", ["views"] = " WHERE type = 'V'", ["procedures"] = " WHERE type = 'P'",
    };
    static readonly List<(string, TType, bool)> sysCols = new() { ("name", TType.VarChar, false), ("type", TType.VarChar, false), ("xtype", TType.VarChar, false) };
    public bool IsSysView(string name) => SysViews.ContainsKey(name) && ReferenceEquals(Columns(name), sysCols);
    public static string SysView(string name) => "(SELECT * FROM (SELECT name, CASE type WHEN 'view' THEN 'V' ELSE 'U' END AS type, CASE type WHEN 'view' THEN 'V' ELSE 'U' END AS xtype " +
        "FROM sqlite_master WHERE type IN ('table', 'view') AND name NOT LIKE 'sqlite%' AND name NOT LIKE '\\_\\_%' ESCAPE '\\' UNION ALL SELECT name, 'P', 'P' FROM __procs)" + SysViews[name] + ")";

    /// <summary>Start of a request: other connections may have changed the schema.</summary>
    public void NewRequest() { colCache.Clear(); FailedAt = null; }

    public bool ObjectExists(string name) => Rows("SELECT 1 FROM sqlite_master WHERE name = @a0 COLLATE NOCASE UNION ALL SELECT 1 FROM temp.sqlite_master WHERE name = @a0 COLLATE NOCASE " +
        "UNION ALL SELECT 1 FROM __procs WHERE name = @a0", null, name).Count > 0;

    /// <summary>Parses T-SQL; the old outer join `*=` is kept as `=` and its offset recorded.</summary>
    public static (TSqlScript Script, HashSet<int> Marks) Parse(string sql)
    {
        lock (parsed) if (parsed.TryGetValue(sql, out var hit)) return hit;
        var parser = new TSql170Parser(true);
        var marks = new HashSet<int>(); var chars = sql.ToCharArray(); TSqlParserToken prev = null;
        foreach (var t in parser.GetTokenStream(new StringReader(sql), out _))
        {
            if (t.TokenType == TSqlTokenType.MultiplyEquals && prev?.TokenType != TSqlTokenType.Variable) { chars[t.Offset] = ' '; marks.Add(t.Offset); }
            if (t.TokenType is not (TSqlTokenType.WhiteSpace or TSqlTokenType.SingleLineComment or TSqlTokenType.MultilineComment)) prev = t;
        }
        var script = parser.Parse(new StringReader(new string(chars)), out var errs) as TSqlScript;
        if (errs.Count > 0) throw new SqlError(102, $"{errs[0].Message} (line {errs[0].Line})");
        var res = (script, marks);
        lock (parsed) { if (parsed.Count > 2000) parsed.Clear(); parsed[sql] = res; }
        return res;
    }

    // ---------------- entry points ----------------

    /// <summary>Runs a batch (GO-separated parts each with their own variables); vars are sp_executesql's parameters.</summary>
    public void Run(string sql, Dictionary<string, Var> vars = null)
    {
        var (script, marks) = Parse(sql);
        var saved = (cur, OuterJoinMarks, curSql);
        try
        {
            (OuterJoinMarks, curSql) = (marks, sql);
            foreach (var batch in script.Batches)
            {
                cur = new Frame();
                if (vars != null) foreach (var kv in vars) cur.Vars[kv.Key] = kv.Value;
                if (ExecList(batch.Statements, cur) == Flow.Return) break;
            }
        }
        finally { (cur, OuterJoinMarks, curSql) = saved; }
    }

    /// <summary>sp_executesql: the statement with its declared parameters ("@a int, @b nvarchar(50)") and their values.</summary>
    public void RunSql(string stmt, string decl, List<(string Name, object Value)> args)
    {
        var vars = new Dictionary<string, Var>(StringComparer.OrdinalIgnoreCase);
        if (!string.IsNullOrWhiteSpace(decl))
            foreach (var s in Parse("DECLARE " + decl).Script.Batches[0].Statements.OfType<DeclareVariableStatement>())
                foreach (var d in s.Declarations) vars[d.VariableName.Value] = new Var(Translator.TypeOf(d.DataType), null);
        foreach (var (name, value) in args)
        {
            var t = vars.TryGetValue(name, out var v) ? v.T : null;
            vars[name] = new Var(t, Val.Conv(ToSqlite(value), t));
        }
        Run(stmt, vars);
    }

    /// <summary>Calls a stored procedure with (name or null, value, output variable) arguments; returns its return status.</summary>
    public long CallProc(string name, List<(string Name, object Value, string OutVar)> args)
    {
        var body = Rows("SELECT body FROM __procs WHERE name = @a0", null, name).FirstOrDefault()?[0] as string;
        // When no body is stored, sp_addextendedproperty records nothing and returns 0. SQL Server
        // stores the property.
        if (body == null && name.Equals("sp_addextendedproperty", StringComparison.OrdinalIgnoreCase)) return 0;   // descriptions in generated scripts
        if (body == null) throw new SqlError(2812, $"Could not find stored procedure '{name}'.");
        var (script, marks) = Parse(body);
        var proc = script.Batches.SelectMany(b => b.Statements).OfType<ProcedureStatementBody>().First();
        var f = new Frame { InProc = true };
        for (int i = 0; i < proc.Parameters.Count; i++)
        {
            var p = proc.Parameters[i]; var t = Translator.TypeOf(p.DataType);
            var arg = args.FirstOrDefault(a => string.Equals(a.Name, p.VariableName.Value, StringComparison.OrdinalIgnoreCase));
            if (arg.Name == null && i < args.Count && string.IsNullOrEmpty(args[i].Name)) arg = args[i];
            object v = arg.Name != null || (i < args.Count && string.IsNullOrEmpty(args[i].Name)) ? ToSqlite(arg.Value)
                : p.Value != null ? Eval(p.Value).V : throw new SqlError(201, $"Procedure or function '{name}' expects parameter '{p.VariableName.Value}', which was not supplied.");
            f.Vars[p.VariableName.Value] = new Var(t, Val.Conv(v, t));
        }
        var saved = (cur, OuterJoinMarks, curSql);
        try
        {
            (cur, OuterJoinMarks, curSql) = (f, marks, body);
            ExecList(proc.StatementList?.Statements ?? new List<TSqlStatement>(), f);
        }
        finally
        {
            (cur, OuterJoinMarks, curSql) = saved;
            foreach (var t in f.Temps) Sql($"DROP TABLE IF EXISTS temp.{Translator.Q(t)}");
            if (f.Temps.Count > 0) colCache.Clear();
        }
        foreach (var a in args.Where(a => a.OutVar != null))
            if (f.Vars.TryGetValue(a.Name, out var ov)) Var(a.OutVar).V = Val.Conv(ov.V, Var(a.OutVar).T);
        return f.ReturnValue == null ? 0 : Convert.ToInt64(Val.ToNum(f.ReturnValue));
    }

    /// <summary>What a pooled connection's reset does: roll back, drop #temp tables, default options.</summary>
    public void Reset(bool keepTran)
    {
        if (!keepTran && tranCount > 0) Tran("ROLLBACK");
        foreach (var r in Rows("SELECT name FROM temp.sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite%'")) Sql($"DROP TABLE temp.{Translator.Q((string)r[0])}");
        colCache.Clear(); NoCount = FmtOnly = false; rowCount = 0; identity = null;
    }

    public void Tran(string what)
    {
        if (what == "BEGIN") { if (tranCount++ == 0) Sql("BEGIN IMMEDIATE"); }
        else if (what == "COMMIT") { if (tranCount > 0 && --tranCount == 0) Sql("COMMIT"); }
        else if (tranCount > 0) { tranCount = 0; Sql("ROLLBACK"); }
    }

    // ---------------- statements ----------------

    Flow ExecList(IEnumerable<TSqlStatement> list, Frame f)
    {
        foreach (var s in list)
        {
            var fl = Exec(s, f);
            if (fl != Flow.Next) return fl;
        }
        return Flow.Next;
    }

    (object V, TType T) Eval(ScalarExpression x)
    {
        var tr = new Translator(this); var (s, t) = tr.X(x);
        return (Rows("SELECT " + s, tr)[0][0], t);
    }

    bool Cond(BooleanExpression b)
    {
        var tr = new Translator(this); var s = tr.B(b);
        return Rows("SELECT CASE WHEN " + s + " THEN 1 ELSE 0 END", tr)[0][0] is long l && l == 1;
    }

    Flow Exec(TSqlStatement s, Frame f)
    {
        try { return Exec1(s, f); }
        catch (SqlError x) when (s is not (BeginEndBlockStatement or IfStatement or WhileStatement or TryCatchStatement))
        {
            FailedAt ??= Translator.Text(s).Trim();
            if (Program.Verbose) Console.WriteLine($"  error {x.Number}: {x.Message} in: {FailedAt}");
            throw;
        }
    }

    Flow Exec1(TSqlStatement s, Frame f)
    {
        switch (s)
        {
            case SelectStatement sel: SelectStmt(sel); break;
            case InsertStatement ins: InsertStmt(ins.InsertSpecification, ins.WithCtesAndXmlNamespaces); break;
            case UpdateStatement up: UpdateStmt(up.UpdateSpecification); break;
            case DeleteStatement del: DeleteStmt(del.DeleteSpecification); break;
            case DeclareVariableStatement d:
                foreach (var el in d.Declarations)
                {
                    var t = Translator.TypeOf(el.DataType);
                    f.Vars[el.VariableName.Value] = new Var(t, null);
                    if (el.Value != null) { var (v, vt) = Eval(el.Value); f.Vars[el.VariableName.Value].V = Val.Conv(v, t, -1, vt); }
                }
                break;
            case SetVariableStatement sv:
                {
                    var target = Var(sv.Variable.Name);
                    // SQL Server also accepts compound forms such as SET @v += 1. In this stub
                    // they raise error 50000.
                    if (sv.AssignmentKind != AssignmentKind.Equals) throw new SqlError(50000, "The SQL Server stand-in supports SET @v = expression only.");
                    var (v, vt) = Eval(sv.Expression);
                    target.V = Val.Conv(v, target.T, -1, vt); rowCount = 1;
                    break;
                }
            case IfStatement i:
                return Cond(i.Predicate) ? Exec(i.ThenStatement, f) : i.ElseStatement != null ? Exec(i.ElseStatement, f) : Flow.Next;
            case WhileStatement w:
                for (int n = 0; Cond(w.Predicate); n++)
                {
                    // The loop stops with an error after a million iterations. SQL Server puts no
                    // such limit on WHILE.
                    if (n > 1_000_000) throw new SqlError(50000, "WHILE loop ran more than 1000000 times.");
                    var fl = Exec(w.Statement, f);
                    if (fl == Flow.Break) break;
                    if (fl == Flow.Return) return fl;
                }
                break;
            case BeginEndBlockStatement b: return ExecList(b.StatementList.Statements, f);
            case BreakStatement: return Flow.Break;
            case ContinueStatement: return Flow.Continue;
            case ReturnStatement r:
                if (r.Expression != null) f.ReturnValue = Eval(r.Expression).V;
                return Flow.Return;
            case TryCatchStatement tc:
                try { return ExecList(tc.TryStatements.Statements, f); }
                catch (SqlError) { return ExecList(tc.CatchStatements.Statements, f); }
            case RaiseErrorStatement re:
                // Here RAISERROR always raises number 50000 with only the first argument's text.
                // In SQL Server, severity 10 or below is only informational and format arguments
                // are substituted into the message.
                throw new SqlError(50000, Val.Str(Eval(re.FirstParameter).V));
            case ThrowStatement th when th.Message != null:
                throw new SqlError((int)Convert.ToInt64(Val.ToNum(Eval(th.ErrorNumber).V)), Val.Str(Eval(th.Message).V));
            case CreateTableStatement ct: CreateTable(ct, f); break;
            case CreateViewStatement cv: CreateView(cv.SchemaObjectName.BaseIdentifier.Value, cv.Columns, cv.SelectStatement); break;
            case ProcedureStatementBody p:   // CREATE / ALTER / CREATE OR ALTER PROCEDURE: kept as T-SQL text
                // CREATE PROCEDURE on an existing name replaces the stored body here. SQL Server
                // raises error 2714 for a plain CREATE.
                Sql("INSERT OR REPLACE INTO __procs(name, body) VALUES(@a0, @a1)", p.ProcedureReference.Name.BaseIdentifier.Value, curSql.Substring(p.StartOffset, p.FragmentLength));
                break;
            case DropObjectsStatement d:
                foreach (var o in d.Objects)
                {
                    string n = o.BaseIdentifier.Value, kind = d is DropViewStatement ? "VIEW" : "TABLE";
                    // Dropping a procedure that does not exist does nothing here. SQL Server
                    // raises 3701 unless IF EXISTS is given.
                    if (d is DropProcedureStatement) Sql("DELETE FROM __procs WHERE name = @a0", n);
                    else if (d.IsIfExists || ObjectExists(n)) Sql($"DROP {kind} IF EXISTS {Translator.Q(n)}");
                    else throw new SqlError(3701, $"Cannot drop the {kind.ToLowerInvariant()} '{n}', because it does not exist or you do not have permission.");
                    if (d is DropViewStatement) Sql("DELETE FROM __viewcols WHERE view = @a0", n);
                }
                colCache.Clear();
                break;
            case ExecuteStatement ex: ExecStmt(ex.ExecuteSpecification); break;
            case PredicateSetStatement ps:
                if (ps.Options.HasFlag(SetOptions.NoCount)) NoCount = ps.IsOn;
                if (ps.Options.HasFlag(SetOptions.FmtOnly)) FmtOnly = ps.IsOn;
                break;
            // SET ROWCOUNT and CREATE INDEX are accepted without effect in this stub. In SQL
            // Server, SET ROWCOUNT n caps the rows a statement affects or returns.
            case SetOnOffStatement or SetTransactionIsolationLevelStatement or SetRowCountStatement or PrintStatement
                or UseStatement or CreateIndexStatement or CreateTypeStatement or DropIndexStatement or SetCommandStatement or CreateDatabaseStatement:
                break;   // session options, indexes, types and the database itself change nothing here
            case BeginTransactionStatement: Tran("BEGIN"); break;
            case CommitTransactionStatement: Tran("COMMIT"); break;
            case RollbackTransactionStatement: Tran("ROLLBACK"); break;
            // TRUNCATE runs as DELETE, which does not reset SQLite's AUTOINCREMENT sequence, so
            // new identities continue from the old values. SQL Server's TRUNCATE resets the
            // identity to its seed.
            case TruncateTableStatement tt: Sql($"DELETE FROM {Translator.Q(tt.TableName.BaseIdentifier.Value)}"); break;
            case AlterTableAddTableElementStatement at:
                foreach (var cd in at.Definition.ColumnDefinitions)
                    Sql($"ALTER TABLE {Translator.Q(at.SchemaObjectName.BaseIdentifier.Value)} ADD COLUMN {ColumnDdl(cd, out _)}");
                colCache.Clear();
                break;
            // ALTER TABLE forms other than ADD, such as ALTER COLUMN or DROP COLUMN, leave the
            // SQLite table unchanged in this stub. SQL Server applies them.
            case AlterTableStatement: break;   // constraints
            default: throw new SqlError(50000, $"The SQL Server stand-in does not support {s.GetType().Name}: {Translator.Text(s)}");
        }
        return Flow.Next;
    }

    void SelectStmt(SelectStatement sel)
    {
        var tr = new Translator(this);
        if (sel.Into != null)
        {
            var (sql, cols) = tr.Query(sel.QueryExpression, true, sel.WithCtesAndXmlNamespaces);
            string name = sel.Into.BaseIdentifier.Value;
            var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            var defs = cols.Select((c, i) =>
            {
                var n = c.Name == "" || !seen.Add(c.Name) ? "c" + i : c.Name;
                return Translator.Q(n) + " " + (c.T?.ToString() ?? "") + (c.T?.IsStr == true ? " COLLATE TSQL" : "");
            });
            Sql($"CREATE {(name.StartsWith('#') ? "TEMP " : "")}TABLE {Translator.Q(name)} ({string.Join(", ", defs)})");
            if (name.StartsWith('#') && cur.InProc) cur.Temps.Add(name);
            colCache.Clear();
            rowCount = Exec($"INSERT INTO {Translator.Q(name)} SELECT * FROM ({sql})", tr);
            Sink?.Count(Insert, rowCount);
            return;
        }
        var (q, oc) = tr.Query(sel.QueryExpression, false, sel.WithCtesAndXmlNamespaces);
        if (sel.QueryExpression is QuerySpecification qs && qs.SelectElements.Any(el => el is SelectSetVariable))
        {   // SELECT @a = ..., @b = ...: every row assigns, so the last row's values stay; no row leaves them unchanged
            var rows = Rows(q, tr);
            foreach (var row in rows)
                for (int i = 0; i < oc.Count; i++) { var v = Var(oc[i].Name); v.V = Val.Conv(row[i], v.T, -1, oc[i].T); }
            rowCount = rows.Count;
            return;
        }
        var res = FmtOnly ? new List<object[]>() : Rows(q, tr);
        rowCount = res.Count;
        Sink?.Result(oc, res);
    }

    void InsertStmt(InsertSpecification spec, WithCtesAndXmlNamespaces with)
    {
        if (FmtOnly) return;
        string name = (spec.Target as NamedTableReference)?.SchemaObject.BaseIdentifier.Value ?? throw new SqlError(50000, "INSERT target must be a table.");
        var cols = Columns(name) ?? throw new SqlError(208, $"Invalid object name '{name}'.");
        var target = spec.Columns.Count == 0 ? cols.Where(c => !c.Identity).ToList() : spec.Columns.Select(c =>
        {
            var n = c.MultiPartIdentifier.Identifiers[^1].Value;
            var k = cols.FindIndex(x => string.Equals(x.Name, n, StringComparison.OrdinalIgnoreCase));
            return k >= 0 ? cols[k] : throw new SqlError(207, $"Invalid column name '{n}'.");
        }).ToList();
        var tr = new Translator(this);
        string head = $"INSERT INTO {Translator.Q(name)} ({string.Join(", ", target.Select(c => Translator.Q(c.Name)))}) ", body;
        string Store(int i, string x, TType xt) => Translator.Store(target[i].T, x, xt);
        switch (spec.InsertSource)
        {
            case ValuesInsertSource v when v.IsDefaultValues: head = $"INSERT INTO {Translator.Q(name)} "; body = "DEFAULT VALUES"; break;
            case ValuesInsertSource v:
                body = "VALUES " + string.Join(", ", v.RowValues.Select(r =>
                {
                    if (r.ColumnValues.Count != target.Count) throw new SqlError(110, "There are fewer or more columns in the INSERT statement than values specified in the VALUES clause.");
                    return "(" + string.Join(", ", r.ColumnValues.Select((x, i) => { var (s, t) = tr.X(x); return Store(i, s, t); })) + ")";
                }));
                break;
            case SelectInsertSource si:
                {
                    var (q, qc) = tr.Query(si.Select, true, with);
                    if (qc.Count != target.Count) throw new SqlError(120, "The select list for the INSERT statement contains fewer or more items than the insert list.");
                    body = "SELECT " + string.Join(", ", qc.Select((c, i) => Store(i, "c" + i, c.T))) + " FROM (" + q + ")";
                    break;
                }
            default: throw new SqlError(50000, "The SQL Server stand-in does not support INSERT ... EXEC.");
        }
        rowCount = Exec(head + body, tr);
        if (cols.Any(c => c.Identity)) identity = Rows("SELECT last_insert_rowid()")[0][0];
        Sink?.Count(Insert, rowCount);
    }

    // UPDATE/DELETE target: the table, its alias, and (UPDATE a ... FROM T a, U b) the other FROM tables
    (string Table, string Alias, List<TableReference> Others) Target(TableReference target, FromClause from)
    {
        var t = target as NamedTableReference ?? throw new SqlError(50000, "UPDATE/DELETE target must be a table.");
        string name = t.SchemaObject.BaseIdentifier.Value;
        if (from == null) return (name, t.Alias?.Value ?? name, new());
        var refs = from.TableReferences.ToList();
        var own = refs.OfType<NamedTableReference>().FirstOrDefault(r => string.Equals(r.Alias?.Value ?? r.SchemaObject.BaseIdentifier.Value, name, StringComparison.OrdinalIgnoreCase))
            ?? throw new SqlError(50000, "The SQL Server stand-in supports UPDATE/DELETE ... FROM only with the target in the FROM list.");
        refs.Remove(own);
        var table = own.SchemaObject.BaseIdentifier.Value;
        return (table, own.Alias?.Value ?? table, refs);
    }

    void UpdateStmt(UpdateSpecification spec)
    {
        if (FmtOnly) return;
        var (table, alias, others) = Target(spec.Target, spec.FromClause);
        var cols = Columns(table) ?? throw new SqlError(208, $"Invalid object name '{table}'.");
        var tr = new Translator(this);
        tr.AddSource(alias, cols.Select(c => (c.Name, c.T)).ToList());
        string from = others.Count == 0 ? "" : " FROM " + string.Join(", ", others.Select(r => tr.FromItem(r)));
        var sets = spec.SetClauses.Select(sc =>
        {
            if (sc is not AssignmentSetClause a || a.Column == null) throw new SqlError(50000, "The SQL Server stand-in supports SET column = value only in UPDATE.");
            var n = a.Column.MultiPartIdentifier.Identifiers[^1].Value;
            var col = cols.FirstOrDefault(c => string.Equals(c.Name, n, StringComparison.OrdinalIgnoreCase));
            if (col.Name == null) throw new SqlError(207, $"Invalid column name '{n}'.");
            var (x, xt) = tr.X(a.NewValue);
            // Only += combines with the old value. Other compound operators such as -= store the
            // right side as plain =, whereas SQL Server combines them with the column.
            if (a.AssignmentKind == AssignmentKind.AddEquals) x = $"tsql_add({Translator.Q(col.Name)}, {x}, '')";
            return $"{Translator.Q(col.Name)} = {Translator.Store(col.T, x, xt)}";
        }).ToList();
        string where = spec.WhereClause == null ? "" : " WHERE " + tr.B(spec.WhereClause.SearchCondition);
        rowCount = Exec($"UPDATE {Translator.Q(table)} AS {Translator.Q(alias)} SET {string.Join(", ", sets)}{from}{where}", tr);
        Sink?.Count(Update, rowCount);
    }

    void DeleteStmt(DeleteSpecification spec)
    {
        if (FmtOnly) return;
        var (table, alias, others) = Target(spec.Target, spec.FromClause);
        var cols = Columns(table) ?? throw new SqlError(208, $"Invalid object name '{table}'.");
        var tr = new Translator(this);
        tr.AddSource(alias, cols.Select(c => (c.Name, c.T)).ToList());
        if (others.Count > 0) throw new SqlError(50000, "The SQL Server stand-in supports DELETE ... FROM with the target table only.");
        string where = spec.WhereClause == null ? "" : " WHERE " + tr.B(spec.WhereClause.SearchCondition);
        rowCount = Exec($"DELETE FROM {Translator.Q(table)} AS {Translator.Q(alias)}{where}", tr);
        Sink?.Count(Delete, rowCount);
    }

    void ExecStmt(ExecuteSpecification spec)
    {
        if (spec.ExecutableEntity is ExecutableStringList sl)
        {
            Run(string.Concat(sl.Strings.Select(x => Val.Str(Eval(x).V))));
            return;
        }
        var pr = spec.ExecutableEntity as ExecutableProcedureReference;
        var name = pr?.ProcedureReference?.ProcedureReference?.Name?.BaseIdentifier.Value ?? throw new SqlError(50000, "The SQL Server stand-in supports EXEC of a procedure by name only.");
        var args = pr.Parameters.Select(p => (Name: p.Variable?.Name, Value: p.ParameterValue is DefaultLiteral ? null : Eval(p.ParameterValue).V,
            OutVar: p.IsOutput && p.ParameterValue is VariableReference v ? v.Name : null)).ToList();
        if (string.Equals(name, "sp_executesql", StringComparison.OrdinalIgnoreCase))
        {
            RunSql(Val.Str(args[0].Value), args.Count > 1 ? Val.Str(args[1].Value) : null, args.Skip(2).Select(a => (a.Name, a.Value)).ToList());
            return;
        }
        var status = CallProc(name, args);
        if (spec.Variable != null) Var(spec.Variable.Name).V = status;
    }

    // ---------------- DDL ----------------

    string ColumnDdl(ColumnDefinition d, out bool pk)
    {
        pk = d.Constraints.OfType<UniqueConstraintDefinition>().Any(u => u.IsPrimaryKey);
        // Every IDENTITY column becomes an INTEGER AUTOINCREMENT key, whatever its declared type,
        // seed and increment. SQL Server honours IDENTITY(seed, increment).
        if (d.IdentityOptions != null) return Translator.Q(d.ColumnIdentifier.Value) + " INTEGER PRIMARY KEY AUTOINCREMENT";
        if (d.DataType == null) throw new SqlError(50000, $"The SQL Server stand-in does not support computed column '{d.ColumnIdentifier.Value}'.");
        var t = Translator.TypeOf(d.DataType);
        var sb = new System.Text.StringBuilder(Translator.Q(d.ColumnIdentifier.Value) + " " + t);
        if (t.IsStr) sb.Append(" COLLATE TSQL");
        if (d.Constraints.OfType<NullableConstraintDefinition>().Any(n => !n.Nullable)) sb.Append(" NOT NULL");
        if (d.DefaultConstraint != null) sb.Append(" DEFAULT (").Append(new Translator(this).X(d.DefaultConstraint.Expression).S).Append(')');
        return sb.ToString();
    }

    void CreateTable(CreateTableStatement ct, Frame f)
    {
        string name = ct.SchemaObjectName.BaseIdentifier.Value;
        var items = new List<string>(); var pk = new List<string>();
        bool identity = ct.Definition.ColumnDefinitions.Any(d => d.IdentityOptions != null);
        foreach (var d in ct.Definition.ColumnDefinitions)
        {
            items.Add(ColumnDdl(d, out var isPk));
            if (isPk) pk.Add(d.ColumnIdentifier.Value);
        }
        foreach (var u in ct.Definition.TableConstraints.OfType<UniqueConstraintDefinition>().Where(u => u.IsPrimaryKey))
            pk.AddRange(u.Columns.Select(c => c.Column.MultiPartIdentifier.Identifiers[^1].Value));
        if (!identity && pk.Count > 0) items.Add("PRIMARY KEY (" + string.Join(", ", pk.Select(Translator.Q)) + ")");
        bool temp = name.StartsWith('#');
        if (temp && ObjectExists(name)) throw new SqlError(2714, $"There is already an object named '{name}' in the database.");
        Sql($"CREATE {(temp ? "TEMP " : "")}TABLE {Translator.Q(name)} ({string.Join(", ", items)})");
        if (temp && f.InProc) f.Temps.Add(name);
        colCache.Clear();
    }

    void CreateView(string name, IList<Identifier> names, SelectStatement sel)
    {
        var tr = new Translator(this);
        var (sql, cols) = tr.Query(sel.QueryExpression, false, sel.WithCtesAndXmlNamespaces);
        var cn = names.Count > 0 ? names.Select(n => n.Value).ToList() : cols.Select(c => c.Name).ToList();
        if (tr.Params.Count > 0) throw new SqlError(50000, "A view cannot use variables.");
        // An existing view of the same name is silently replaced. SQL Server's CREATE VIEW raises
        // error 2714 for a name already in use.
        Sql($"DROP VIEW IF EXISTS {Translator.Q(name)}");
        Sql($"CREATE VIEW {Translator.Q(name)} ({string.Join(", ", cn.Select(Translator.Q))}) AS {sql}");
        Sql("DELETE FROM __viewcols WHERE view = @a0", name);
        for (int i = 0; i < cols.Count; i++) Sql("INSERT INTO __viewcols VALUES(@a0, @a1, @a2, @a3)", name, i, cn[i], cols[i].T?.ToString() ?? "");
        colCache.Clear();
    }
}
