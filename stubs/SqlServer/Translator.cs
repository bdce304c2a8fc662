// Stand-in for SQL Server on this machine: turns T-SQL queries and expressions (ScriptDom AST) into SQLite SQL, with SQL Server's result types.
using System.Text;
using Microsoft.SqlServer.TransactSql.ScriptDom;

/// <summary>A result column: its name ("" when unnamed), SQL Server type (null when unknown) and SQLite expression.</summary>
sealed record OutCol(string Name, TType T, string Sql);

sealed class Src
{
    public string Alias; public List<(string Name, TType T)> Cols;
}

sealed class Scope
{
    public List<Src> Srcs = new(); public Scope Up;
}

sealed class Translator(Engine e)
{
    /// <summary>T-SQL variables (and @@globals) used by the translated SQL, with their SQLite parameter names.</summary>
    public readonly Dictionary<string, string> Params = new(StringComparer.OrdinalIgnoreCase);
    readonly Dictionary<string, List<(string Name, TType T)>> ctes = new(StringComparer.OrdinalIgnoreCase);
    Scope sc = new();

    public static string Q(string id) => "\"" + id.Replace("\"", "\"\"") + "\"";
    public static string Lit(string s) => s == null ? "NULL" : "'" + s.Replace("'", "''") + "'";
    /// <summary>Value x (of type from) as stored in a column of type to.</summary>
    public static string Store(TType to, string x, TType from) => $"tsql_store({Lit(to?.ToString() ?? "")}, {x}, {Lit(from?.ToString() ?? "")})";
    static bool Eq(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
    static Exception NotSupported(TSqlFragment f) => new SqlError(50000, $"The SQL Server stand-in does not support {f?.GetType().Name}: {Text(f)}");
    public static string Text(TSqlFragment f) => f == null ? "" : string.Concat(Enumerable.Range(f.FirstTokenIndex, Math.Max(0, f.LastTokenIndex - f.FirstTokenIndex + 1)).Select(i => f.ScriptTokenStream[i].Text));

    /// <summary>Another FROM item of UPDATE ... FROM.</summary>
    public string FromItem(TableReference r) => Table(r);

    /// <summary>A source for the columns of a table being updated or deleted from.</summary>
    public void AddSource(string alias, List<(string, TType)> cols) => sc.Srcs.Add(new Src { Alias = alias, Cols = cols });

    string Param(string name)
    {
        if (!Params.TryGetValue(name, out var p)) Params[name] = p = "@p" + Params.Count;
        return p;
    }

    // ---------------- queries ----------------

    /// <summary>Translates a query; positional names its output columns c0, c1, ... (for INSERT ... SELECT and IN subqueries).</summary>
    public (string Sql, List<OutCol> Cols) Query(QueryExpression q, bool positional = false, WithCtesAndXmlNamespaces with = null)
    {
        string prefix = "";
        if (with != null)
        {
            var parts = new List<string>();
            foreach (var cte in with.CommonTableExpressions)
            {
                var (s, cols) = Query(cte.QueryExpression);
                var names = cte.Columns.Count > 0 ? cte.Columns.Select(c => c.Value).ToList() : cols.Select(c => c.Name).ToList();
                ctes[cte.ExpressionName.Value] = names.Select((n, i) => (n, cols[i].T)).ToList();
                parts.Add(Q(cte.ExpressionName.Value) + "(" + string.Join(", ", names.Select(Q)) + ") AS (" + s + ")");
            }
            prefix = "WITH " + string.Join(", ", parts) + " ";
        }
        var r = Expr(q, positional);
        return (prefix + r.Sql, r.Cols);
    }

    (string Sql, List<OutCol> Cols) Expr(QueryExpression q, bool positional)
    {
        switch (q)
        {
            case QuerySpecification s: return Spec(s, positional);
            case QueryParenthesisExpression p:
                var (ps, pc) = Expr(p.QueryExpression, positional);
                return p.OrderByClause == null && p.OffsetClause == null ? (ps, pc) : Ordered("SELECT * FROM (" + ps + ")", pc, p.OrderByClause, p.OffsetClause);
            case BinaryQueryExpression b:
                var (l, lc) = Member(b.FirstQueryExpression, positional);
                var (r, rc) = Member(b.SecondQueryExpression, false);
                if (lc.Count != rc.Count) throw new SqlError(205, "All queries combined using a UNION, INTERSECT or EXCEPT operator must have an equal number of expressions in their target lists.");
                string op = b.BinaryQueryExpressionType switch { BinaryQueryExpressionType.Union => b.All ? "UNION ALL" : "UNION", BinaryQueryExpressionType.Except => "EXCEPT", _ => "INTERSECT" };
                var cols = lc.Select((c, i) => c with { T = Merge(c.T, rc[i].T) }).ToList();
                return Ordered(l + " " + op + " " + r, cols, b.OrderByClause, b.OffsetClause);
            default: throw NotSupported(q);
        }
    }

    static TType Merge(TType a, TType b) =>
        a == null ? b : b == null ? a : a.IsStr && b.IsStr ? new TType("varchar", a.Len < 0 || b.Len < 0 ? -1 : Math.Max(a.Len, b.Len))
        : a.IsNum && b.IsNum && a != b ? TType.Arith(a, b, '+') : a;

    // A member of UNION: SQLite allows no parentheses, ORDER BY or LIMIT there, so such members become subqueries.
    (string, List<OutCol>) Member(QueryExpression q, bool positional)
    {
        bool plain = q is QuerySpecification s ? s.TopRowFilter == null && s.OrderByClause == null && s.OffsetClause == null
            : q is BinaryQueryExpression b && b.OrderByClause == null && b.OffsetClause == null;
        var (sql, cols) = Expr(q, positional);
        return plain ? (sql, cols) : ("SELECT * FROM (" + sql + ")", cols);
    }

    // ORDER BY of a compound query names result columns: SQLite wants them by position.
    (string, List<OutCol>) Ordered(string sql, List<OutCol> cols, OrderByClause ob, OffsetClause off)
    {
        if (ob != null)
            sql += " ORDER BY " + string.Join(", ", ob.OrderByElements.Select(o =>
            {
                string pos = o.Expression switch
                {
                    IntegerLiteral i => i.Value,
                    ColumnReferenceExpression c when cols.FindIndex(k => Eq(k.Name, c.MultiPartIdentifier.Identifiers[^1].Value)) is var k and >= 0 => (k + 1).ToString(),
                    _ => throw NotSupported(o.Expression),
                };
                return pos + (o.SortOrder == SortOrder.Descending ? " DESC" : "");
            }));
        if (off != null) sql += " LIMIT " + (off.FetchExpression == null ? "-1" : X(off.FetchExpression).S) + " OFFSET " + X(off.OffsetExpression).S;
        return (sql, cols);
    }

    (string, List<OutCol>) Spec(QuerySpecification q, bool positional)
    {
        var outer = sc; sc = new Scope { Up = outer };
        try
        {
            var sb = new StringBuilder("SELECT ");
            if (q.UniqueRowFilter == UniqueRowFilter.Distinct) sb.Append("DISTINCT ");
            string from = null, where = q.WhereClause == null ? null : "";
            if (q.FromClause != null) (from, where) = From(q.FromClause.TableReferences, q.WhereClause?.SearchCondition);
            else if (where != null) where = B(q.WhereClause.SearchCondition);
            var cols = new List<OutCol>(); var items = new List<string>();
            void Add(string name, TType t, string x)
            {
                string alias = positional ? "c" + cols.Count : name;
                cols.Add(new OutCol(name, t, x));
                items.Add(alias == "" ? x : x + " AS " + Q(alias));
            }
            foreach (var el in q.SelectElements)
                switch (el)
                {
                    case SelectStarExpression st:
                        var srcs = st.Qualifier == null ? sc.Srcs
                            : sc.Srcs.Where(s => Eq(s.Alias, st.Qualifier.Identifiers[^1].Value)).Take(1).ToList();
                        if (srcs.Count == 0) throw new SqlError(107, $"The column prefix '{st.Qualifier?.Identifiers[^1].Value}' does not match with a table name or alias name used in the query.");
                        foreach (var s in srcs) foreach (var c in s.Cols) Add(c.Name, c.T, Q(s.Alias) + "." + Q(c.Name));
                        break;
                    case SelectScalarExpression se:
                        var (x, t) = X(se.Expression);
                        Add(se.ColumnName?.Value ?? (se.Expression is ColumnReferenceExpression cr && cr.MultiPartIdentifier != null ? cr.MultiPartIdentifier.Identifiers[^1].Value : ""), t, x);
                        break;
                    case SelectSetVariable sv:
                        var (vx, vt) = X(sv.Expression);
                        if (sv.AssignmentKind == AssignmentKind.AddEquals) vx = $"tsql_add({X(sv.Variable).S}, {vx}, '')";
                        else if (sv.AssignmentKind != AssignmentKind.Equals) throw NotSupported(sv);
                        cols.Add(new OutCol(sv.Variable.Name, vt, vx)); items.Add(vx + " AS " + Q("c" + (cols.Count - 1)));
                        break;
                    default: throw NotSupported(el);
                }
            sb.Append(string.Join(", ", items));
            if (from != null) sb.Append(" FROM ").Append(from);
            if (!string.IsNullOrEmpty(where)) sb.Append(" WHERE ").Append(where);
            if (q.GroupByClause != null)
                sb.Append(" GROUP BY ").Append(string.Join(", ", q.GroupByClause.GroupingSpecifications.Select(g =>
                    g is ExpressionGroupingSpecification eg ? X(eg.Expression).S : throw NotSupported(g))));
            if (q.HavingClause != null) sb.Append(" HAVING ").Append(B(q.HavingClause.SearchCondition));
            if (q.OrderByClause != null)
                sb.Append(" ORDER BY ").Append(string.Join(", ", q.OrderByClause.OrderByElements.Select(o =>
                {   // ORDER BY a name of the select list means that column (SQL Server binds aliases first)
                    var x = o.Expression is ColumnReferenceExpression c && c.MultiPartIdentifier?.Count == 1
                        && cols.FirstOrDefault(k => Eq(k.Name, c.MultiPartIdentifier.Identifiers[0].Value)) is OutCol oc ? oc.Sql : X(o.Expression).S;
                    return x + (o.SortOrder == SortOrder.Descending ? " DESC" : "");
                })));
            if (q.TopRowFilter != null)
            {
                if (q.TopRowFilter.Percent) throw NotSupported(q.TopRowFilter);
                sb.Append(" LIMIT ").Append(X(q.TopRowFilter.Expression).S);
            }
            else if (q.OffsetClause != null)
                sb.Append(" LIMIT ").Append(q.OffsetClause.FetchExpression == null ? "-1" : X(q.OffsetClause.FetchExpression).S).Append(" OFFSET ").Append(X(q.OffsetClause.OffsetExpression).S);
            return (sb.ToString(), cols);
        }
        finally { sc = outer; }
    }

    static List<BooleanExpression> Conjuncts(BooleanExpression b) => b switch
    {
        null => new(),
        BooleanBinaryExpression { BinaryExpressionType: BooleanBinaryExpressionType.And } a => Conjuncts(a.FirstExpression).Concat(Conjuncts(a.SecondExpression)).ToList(),
        BooleanParenthesisExpression p when p.Expression is BooleanBinaryExpression { BinaryExpressionType: BooleanBinaryExpressionType.And } => Conjuncts(p.Expression),
        _ => new() { b },
    };

    // `a.x *= b.y` (the old outer join, parsed as `=` at a recorded offset)
    bool OuterMark(BooleanExpression b) => b is BooleanComparisonExpression c && e.OuterJoinMarks.Any(m =>
        m >= c.FirstExpression.StartOffset + c.FirstExpression.FragmentLength && m < c.SecondExpression.StartOffset);

    /// <summary>FROM list and WHERE condition; conditions `x *= y` make y's table a LEFT JOIN.</summary>
    (string From, string Where) From(IList<TableReference> refs, BooleanExpression where)
    {
        var parts = new List<(string Alias, string Sql)>();
        foreach (var r in refs) { var s = Table(r); parts.Add((sc.Srcs[^1].Alias, s)); }
        var conj = Conjuncts(where);
        var marked = conj.Where(OuterMark).Cast<BooleanComparisonExpression>().ToList();
        if (marked.Count == 0) return (string.Join(", ", parts.Select(p => p.Sql)), where == null ? null : B(where));
        var optional = marked.GroupBy(c => c.SecondExpression is ColumnReferenceExpression cr
            ? (cr.MultiPartIdentifier.Count > 1 ? cr.MultiPartIdentifier.Identifiers[^2].Value : sc.Srcs.First(s => s.Cols.Any(k => Eq(k.Name, cr.MultiPartIdentifier.Identifiers[^1].Value))).Alias)
            : throw NotSupported(c), StringComparer.OrdinalIgnoreCase).ToDictionary(g => g.Key, g => g.ToList(), StringComparer.OrdinalIgnoreCase);
        var sb = new StringBuilder(string.Join(", ", parts.Where(p => !optional.ContainsKey(p.Alias)).Select(p => p.Sql)));
        foreach (var p in parts.Where(p => optional.ContainsKey(p.Alias)))
            sb.Append(" LEFT JOIN ").Append(p.Sql).Append(" ON ").Append(string.Join(" AND ", optional[p.Alias].Select(B)));
        var rest = conj.Where(c => !marked.Contains(c)).Select(B).ToList();
        return (sb.ToString(), rest.Count == 0 ? null : string.Join(" AND ", rest));
    }

    string Table(TableReference r)
    {
        switch (r)
        {
            case NamedTableReference n:
                {
                    string name = n.SchemaObject.BaseIdentifier.Value, alias = n.Alias?.Value ?? name;
                    var cols = ctes.TryGetValue(name, out var cc) ? cc : e.Columns(name)?.Select(c => (c.Name, c.T)).ToList()
                        ?? throw new SqlError(208, $"Invalid object name '{name}'.");
                    sc.Srcs.Add(new Src { Alias = alias, Cols = cols });
                    return (!ctes.ContainsKey(name) && e.IsSysView(name) ? Engine.SysView(name) : Q(name)) + " AS " + Q(alias);
                }
            case QualifiedJoin j:
                {
                    var l = Table(j.FirstTableReference); var rr = Table(j.SecondTableReference);
                    string kind = j.QualifiedJoinType switch
                    {
                        QualifiedJoinType.LeftOuter => "LEFT JOIN", QualifiedJoinType.RightOuter => "RIGHT JOIN", QualifiedJoinType.FullOuter => "FULL JOIN", _ => "JOIN",
                    };
                    return l + " " + kind + " " + rr + " ON " + B(j.SearchCondition);
                }
            case UnqualifiedJoin u when u.UnqualifiedJoinType == UnqualifiedJoinType.CrossJoin:
                return Table(u.FirstTableReference) + " CROSS JOIN " + Table(u.SecondTableReference);
            case JoinParenthesisTableReference p: return "(" + Table(p.Join) + ")";
            case QueryDerivedTable d:
                {
                    var (sql, cols) = Query(d.QueryExpression, d.Columns.Count > 0);
                    var names = d.Columns.Count > 0 ? d.Columns.Select(c => c.Value).ToList() : cols.Select(c => c.Name).ToList();
                    if (d.Columns.Count > 0) sql = "SELECT " + string.Join(", ", names.Select((nm, i) => "c" + i + " AS " + Q(nm))) + " FROM (" + sql + ")";
                    sc.Srcs.Add(new Src { Alias = d.Alias.Value, Cols = names.Select((nm, i) => (nm, cols[i].T)).ToList() });
                    return "(" + sql + ") AS " + Q(d.Alias.Value);
                }
            case PivotedTableReference p: return Pivot(p);
            default: throw NotSupported(r);
        }
    }

    // PIVOT(AGG(v) FOR c IN ([a],[b])) = the other columns grouped, with AGG(CASE WHEN c='a' THEN v END) AS a, ...
    string Pivot(PivotedTableReference p)
    {
        int before = sc.Srcs.Count;
        var src = Table(p.TableReference); var s = sc.Srcs[before]; sc.Srcs.RemoveRange(before, sc.Srcs.Count - before);
        string val = p.ValueColumns[0].MultiPartIdentifier.Identifiers[^1].Value, piv = p.PivotColumn.MultiPartIdentifier.Identifiers[^1].Value;
        string agg = p.AggregateFunctionIdentifier.Identifiers[^1].Value;
        var group = s.Cols.Where(c => !Eq(c.Name, val) && !Eq(c.Name, piv)).ToList();
        var vt = s.Cols.FirstOrDefault(c => Eq(c.Name, val)).T;
        string A(string c) => Q(s.Alias) + "." + Q(c);
        var items = group.Select(c => A(c.Name) + " AS " + Q(c.Name))
            .Concat(p.InColumns.Select(ic => $"{agg}(CASE WHEN tsql_cmp({A(piv)}, {Lit(ic.Value)}, '') = 0 THEN {A(val)} END) AS {Q(ic.Value)}"));
        var sql = "(SELECT " + string.Join(", ", items) + " FROM " + src + (group.Count > 0 ? " GROUP BY " + string.Join(", ", group.Select(c => A(c.Name))) : "") + ") AS " + Q(p.Alias.Value);
        sc.Srcs.Add(new Src { Alias = p.Alias.Value, Cols = group.Concat(p.InColumns.Select(ic => (ic.Value, Eq(agg, "count") ? TType.Int : vt))).ToList() });
        return sql;
    }

    // ---------------- expressions ----------------

    public static TType TypeOf(DataTypeReference r, int defLen = 1)
    {
        string name = r switch { SqlDataTypeReference s => s.SqlDataTypeOption.ToString(), UserDataTypeReference u => u.Name.BaseIdentifier.Value, XmlDataTypeReference => "xml", _ => "varchar" };
        var ps = (r as ParameterizedDataTypeReference)?.Parameters;
        if (ps?.Count > 0) name += "(" + string.Join(",", ps.Select(l => l is MaxLiteral ? "max" : l.Value)) + ")";
        return TType.Parse(name, defLen);
    }

    static string Part(ScalarExpression x) => Val.DatePart(x switch
    {
        ColumnReferenceExpression c => c.MultiPartIdentifier.Identifiers[^1].Value, IdentifierLiteral i => i.Value, StringLiteral s => s.Value, _ => throw NotSupported(x),
    });

    public (string S, TType T) X(ScalarExpression x)
    {
        switch (x)
        {
            case IntegerLiteral i: return (i.Value, long.TryParse(i.Value, out var n) && n is >= int.MinValue and <= int.MaxValue ? TType.Int : new TType("decimal", 0, 38, 0));
            case NumericLiteral d: return (d.Value, new TType("decimal", 0, 38, d.Value.Contains('.') ? d.Value.Length - d.Value.IndexOf('.') - 1 : 0));
            case RealLiteral f: return (f.Value, TType.Float);
            case MoneyLiteral m: return (m.Value.TrimStart('$'), TType.Money);
            case StringLiteral s: return (Lit(s.Value), new TType("varchar", Math.Max(1, s.Value.Length)));
            case NullLiteral: return ("NULL", null);
            case BinaryLiteral b: return ("X'" + b.Value[2..] + "'", new TType("binary", -1));
            case DefaultLiteral: return ("NULL", null);
            case VariableReference v: return (Param(v.Name), e.VarType(v.Name));
            case GlobalVariableExpression g:
                return g.Name.ToUpperInvariant() switch
                {
                    "@@ROWCOUNT" or "@@TRANCOUNT" or "@@ERROR" or "@@SPID" => (Param(g.Name), TType.Int),
                    "@@IDENTITY" => (Param(g.Name), new TType("decimal", 0, 38, 0)),
                    "@@VERSION" or "@@SERVERNAME" => (Param(g.Name), TType.VarChar),
                    _ => throw NotSupported(g),
                };
            case ColumnReferenceExpression c: return Col(c);
            case ParenthesisExpression p: { var (s, t) = X(p.Expression); return ("(" + s + ")", t); }
            case UnaryExpression u:
                {
                    var (s, t) = X(u.Expression);
                    return u.UnaryExpressionType switch { UnaryExpressionType.Negative => ("(-" + s + ")", t), UnaryExpressionType.Positive => (s, t), _ => ("(~" + s + ")", t) };
                }
            case BinaryExpression b: return Bin(b);
            case FunctionCall f: return Func(f);
            case LeftFunctionCall l: return ($"tsql_left({X(l.Parameters[0]).S}, {X(l.Parameters[1]).S})", StrType(l.Parameters[0]));
            case RightFunctionCall r: return ($"tsql_right({X(r.Parameters[0]).S}, {X(r.Parameters[1]).S})", StrType(r.Parameters[0]));
            case CastCall c: return Convert(c.DataType, c.Parameter, null, "tsql_convert");
            case ConvertCall c: return Convert(c.DataType, c.Parameter, c.Style, "tsql_convert");
            case TryCastCall c: return Convert(c.DataType, c.Parameter, null, "tsql_tryconvert");
            case TryConvertCall c: return Convert(c.DataType, c.Parameter, c.Style, "tsql_tryconvert");
            case SearchedCaseExpression sc2:
                {
                    var whens = sc2.WhenClauses.Select(w => (c: B(w.WhenExpression), v: X(w.ThenExpression))).ToList();
                    var el = sc2.ElseExpression == null ? ("NULL", (TType)null) : X(sc2.ElseExpression);
                    return ("CASE" + string.Concat(whens.Select(w => " WHEN " + w.c + " THEN " + w.v.S)) + " ELSE " + el.Item1 + " END",
                        whens.Select(w => w.v.T).Append(el.Item2).FirstOrDefault(t => t != null));
                }
            case SimpleCaseExpression sc3:
                {
                    var (input, it) = X(sc3.InputExpression);
                    var whens = sc3.WhenClauses.Select(w => { var (ws, wt) = X(w.WhenExpression); return (c: $"tsql_cmp({input}, {ws}, '{H(it, wt)}') = 0", v: X(w.ThenExpression)); }).ToList();
                    var el = sc3.ElseExpression == null ? ("NULL", (TType)null) : X(sc3.ElseExpression);
                    return ("CASE" + string.Concat(whens.Select(w => " WHEN " + w.c + " THEN " + w.v.S)) + " ELSE " + el.Item1 + " END",
                        whens.Select(w => w.v.T).Append(el.Item2).FirstOrDefault(t => t != null));
                }
            case CoalesceExpression co:
                {
                    var xs = co.Expressions.Select(X).ToList();
                    return ("coalesce(" + string.Join(", ", xs.Select(a => a.S)) + (xs.Count == 1 ? ", NULL" : "") + ")", xs.Select(a => a.T).FirstOrDefault(t => t != null));
                }
            case NullIfExpression ni:
                {
                    var (a, at) = X(ni.FirstExpression); var (b2, _) = X(ni.SecondExpression);
                    return ($"CASE WHEN tsql_cmp({a}, {b2}, '') = 0 THEN NULL ELSE {a} END", at);
                }
            case IIfCall ii:
                {
                    var (a, at) = X(ii.ThenExpression); var (b2, bt) = X(ii.ElseExpression);
                    return ($"CASE WHEN {B(ii.Predicate)} THEN {a} ELSE {b2} END", at ?? bt);
                }
            case ScalarSubquery sq:
                {
                    var (s, cols) = Query(sq.QueryExpression);
                    return ("(" + s + ")", cols.Count > 0 ? cols[0].T : null);
                }
            case ParameterlessCall pc:
                return pc.ParameterlessCallType == ParameterlessCallType.CurrentTimestamp ? ("tsql_getdate()", TType.DateTime) : ("'dbo'", new TType("varchar", 128));
            default: throw NotSupported(x);
        }
    }

    TType StrType(ScalarExpression a) => X(a).T is { IsStr: true } t ? t : TType.VarChar;

    (string, TType) Convert(DataTypeReference dt, ScalarExpression v, ScalarExpression style, string fn)
    {
        var t = TypeOf(dt, 30); var (s, st) = X(v);
        return ($"{fn}({Lit(t.ToString())}, {s}, {(style == null ? "NULL" : X(style).S)}, {Lit(st?.ToString() ?? "")})", t);
    }

    (string, TType) Col(ColumnReferenceExpression c)
    {
        if (c.MultiPartIdentifier == null) throw NotSupported(c);
        var ids = c.MultiPartIdentifier.Identifiers;
        string name = ids[^1].Value, qual = ids.Count >= 2 ? ids[^2].Value : null;
        for (var s = sc; s != null; s = s.Up)
        {
            if (qual != null)
            {
                var src = s.Srcs.LastOrDefault(x => Eq(x.Alias, qual));
                if (src == null) continue;
                var col = src.Cols.FirstOrDefault(k => Eq(k.Name, name));
                if (col.Name == null) throw new SqlError(207, $"Invalid column name '{name}'.");
                return (Q(src.Alias) + "." + Q(col.Name), col.T);
            }
            var hits = s.Srcs.Where(x => x.Cols.Any(k => Eq(k.Name, name))).ToList();
            if (hits.Count > 1 && hits.Select(h => h.Alias).Distinct(StringComparer.OrdinalIgnoreCase).Count() > 1) throw new SqlError(209, $"Ambiguous column name '{name}'.");
            if (hits.Count > 0)
            {
                var col = hits[0].Cols.First(k => Eq(k.Name, name));
                return (Q(hits[0].Alias) + "." + Q(col.Name), col.T);
            }
        }
        if (qual != null) throw new SqlError(4104, $"The multi-part identifier \"{string.Join(".", ids.Select(i => i.Value))}\" could not be bound.");
        throw new SqlError(207, $"Invalid column name '{name}'.");
    }

    (string, TType) Bin(BinaryExpression b)
    {
        var (l, lt) = X(b.FirstExpression); var (r, rt) = X(b.SecondExpression);
        switch (b.BinaryExpressionType)
        {
            case BinaryExpressionType.Add: return ($"tsql_add({l}, {r}, '{(lt?.IsDate == true ? "d" : "")}')", TType.Arith(lt, rt, '+'));
            case BinaryExpressionType.Subtract:
                return lt?.IsDate == true && rt?.IsDate != true ? ($"tsql_add({l}, -({r}), 'd')", TType.DateTime) : ($"({l} - {r})", TType.Arith(lt, rt, '-'));
            case BinaryExpressionType.Multiply: return ($"({l} * {r})", TType.Arith(lt, rt, '*'));
            case BinaryExpressionType.Divide:
                {
                    var t = TType.Arith(lt, rt, '/');
                    return ($"tsql_div({l}, {r}, '{(t == null ? "" : t.IsInt ? "i" : "r")}')", t);
                }
            case BinaryExpressionType.Modulo: return ($"({l} % {r})", TType.Arith(lt, rt, '%'));
            case BinaryExpressionType.BitwiseAnd: return ($"({l} & {r})", lt ?? rt);
            case BinaryExpressionType.BitwiseOr: return ($"({l} | {r})", lt ?? rt);
            default: throw NotSupported(b);
        }
    }

    (string, TType) Func(FunctionCall f)
    {
        if (f.CallTarget != null) throw NotSupported(f);
        string name = f.FunctionName.Value.ToUpperInvariant();
        var a = f.Parameters;
        string A(int i) => X(a[i]).S;
        TType T(int i) => X(a[i]).T;
        string distinct = f.UniqueRowFilter == UniqueRowFilter.Distinct ? "DISTINCT " : "";
        string over = f.OverClause == null ? "" : " OVER (" + string.Join(" ", new[]
        {
            f.OverClause.Partitions.Count > 0 ? "PARTITION BY " + string.Join(", ", f.OverClause.Partitions.Select(p => X(p).S)) : null,
            f.OverClause.OrderByClause != null ? "ORDER BY " + string.Join(", ", f.OverClause.OrderByClause.OrderByElements.Select(o => X(o.Expression).S + (o.SortOrder == SortOrder.Descending ? " DESC" : ""))) : null,
        }.Where(s => s != null)) + ")";
        switch (name)
        {
            case "COUNT": case "COUNT_BIG":
                return ("count(" + distinct + (a[0] is ColumnReferenceExpression { ColumnType: ColumnType.Wildcard } ? "*" : A(0)) + ")" + over, name == "COUNT" ? TType.Int : TType.BigInt);
            case "SUM": case "AVG":
                {
                    var t = T(0);
                    t = t == null ? null : t.IsInt ? (t.B == "bigint" ? TType.BigInt : TType.Int) : t.B == "decimal" ? new TType("decimal", 0, 38, name == "AVG" ? Math.Max(6, t.S) : t.S) : t.IsNum ? t : TType.Float;
                    return (name.ToLowerInvariant() + "(" + distinct + A(0) + ")" + over, t);
                }
            case "MIN": case "MAX": return (name.ToLowerInvariant() + "(" + distinct + A(0) + ")" + over, T(0));
            case "ROW_NUMBER": case "RANK": case "DENSE_RANK": return (name.ToLowerInvariant() + "()" + over, TType.BigInt);
            case "ISNULL":
                {
                    var (x, t) = X(a[0]); var (y, yt) = X(a[1]);
                    if (t != null && yt != null && t != yt) y = $"tsql_convert({Lit(t.ToString())}, {y}, NULL, {Lit(yt.ToString())})";
                    return ($"ifnull({x}, {y})", t ?? yt);
                }
            case "GETDATE": case "SYSDATETIME": case "GETUTCDATE": case "SYSUTCDATETIME": return ("tsql_getdate()", TType.DateTime);
            case "DATEADD": return ($"tsql_dateadd('{Part(a[0])}', {A(1)}, {A(2)})", TType.DateTime);
            case "DATEDIFF": return ($"tsql_datediff('{Part(a[0])}', {A(1)}, {A(2)})", TType.Int);
            case "DATEPART": return ($"tsql_datepart('{Part(a[0])}', {A(1)})", TType.Int);
            case "DATENAME": return ($"tsql_convert('varchar(30)', tsql_datepart('{Part(a[0])}', {A(1)}), NULL, 'int')", TType.VarChar);
            case "YEAR": case "MONTH": case "DAY": return ($"tsql_datepart('{name.ToLowerInvariant()}', {A(0)})", TType.Int);
            case "SUBSTRING": return ($"tsql_substring({A(0)}, {A(1)}, {A(2)})", StrType(a[0]));
            case "LEN": return ($"tsql_len({A(0)})", TType.Int);
            case "DATALENGTH": return ($"length(CAST({A(0)} AS BLOB))", TType.Int);
            case "REPLACE": return ($"tsql_replace({A(0)}, {A(1)}, {A(2)})", TType.VarChar);
            case "LTRIM": case "RTRIM": case "TRIM": case "UPPER": case "LOWER":
                return ($"{name.ToLowerInvariant()}(tsql_convert('varchar(max)', {A(0)}, NULL, {Lit(T(0)?.ToString() ?? "")}))", StrType(a[0]));
            case "ROUND": return ($"tsql_round({A(0)}, {A(1)}, {(a.Count > 2 ? A(2) : "NULL")})", T(0));
            case "ABS": return ($"abs({A(0)})", T(0));
            case "CEILING": case "FLOOR": return ($"tsql_{name.ToLowerInvariant()}({A(0)})", T(0) is { B: "decimal" } t0 ? t0 with { S = 0 } : T(0));
            case "CHARINDEX": return ($"tsql_charindex({A(0)}, {A(1)}, {(a.Count > 2 ? A(2) : "NULL")})", TType.Int);
            case "STR": return ($"tsql_str({A(0)}, {(a.Count > 1 ? A(1) : "NULL")}, {(a.Count > 2 ? A(2) : "NULL")})", TType.VarChar);
            case "SPACE": return ($"tsql_space({A(0)})", TType.VarChar);
            case "REPLICATE": return ($"tsql_replicate({A(0)}, {A(1)})", TType.VarChar);
            case "ISNUMERIC": return ($"tsql_isnumeric({A(0)})", TType.Int);
            case "NEWID": return ("tsql_newid()", new TType("varchar", 36));
            case "FORMAT": return ($"tsql_format({A(0)}, {A(1)})", TType.VarChar);
            case "CONCAT":
                return ("(" + string.Join(" || ", a.Select(p => { var (s, t) = X(p); return $"coalesce(tsql_convert('varchar(max)', {s}, NULL, {Lit(t?.ToString() ?? "")}), '')"; })) + ")", TType.VarChar);
            case "SCOPE_IDENTITY": case "IDENT_CURRENT": return (Param("@@IDENTITY"), new TType("decimal", 0, 38, 0));
            case "OBJECT_ID":
                {
                    var n = (a[0] as StringLiteral)?.Value ?? throw NotSupported(f);
                    return (e.ObjectExists(n.Split('.')[^1].Trim('[', ']')) ? "1" : "NULL", TType.Int);
                }
            case "DB_NAME": return (Lit(e.Catalog), new TType("varchar", 128));
            case "ASCII": case "UNICODE": return ($"unicode({A(0)})", TType.Int);
            case "CHAR": case "NCHAR": return ($"char({A(0)})", new TType("varchar", 1));
            case "POWER": case "SQRT": case "SIGN": return ($"{name.ToLowerInvariant()}({string.Join(", ", a.Select(p => X(p).S))})", TType.Float);
            default: throw new SqlError(195, $"'{f.FunctionName.Value}' is not a recognized built-in function name.");
        }
    }

    // ---------------- conditions ----------------

    public string B(BooleanExpression b)
    {
        switch (b)
        {
            case BooleanComparisonExpression c:
                {
                    var (l, lt) = X(c.FirstExpression); var (r, rt) = X(c.SecondExpression);
                    string op = c.ComparisonType switch
                    {
                        BooleanComparisonType.Equals or BooleanComparisonType.LeftOuterJoin or BooleanComparisonType.RightOuterJoin => "=",
                        BooleanComparisonType.GreaterThan => ">", BooleanComparisonType.LessThan => "<",
                        BooleanComparisonType.GreaterThanOrEqualTo or BooleanComparisonType.NotLessThan => ">=",
                        BooleanComparisonType.LessThanOrEqualTo or BooleanComparisonType.NotGreaterThan => "<=",
                        _ => "<>",
                    };
                    return $"tsql_cmp({l}, {r}, '{H(lt, rt)}') {op} 0";
                }
            case BooleanBinaryExpression bb:
                return "(" + B(bb.FirstExpression) + (bb.BinaryExpressionType == BooleanBinaryExpressionType.And ? " AND " : " OR ") + B(bb.SecondExpression) + ")";
            case BooleanNotExpression n: return "(NOT " + B(n.Expression) + ")";
            case BooleanParenthesisExpression p: return "(" + B(p.Expression) + ")";
            case BooleanIsNullExpression n: return "(" + X(n.Expression).S + (n.IsNot ? " IS NOT NULL)" : " IS NULL)");
            case InPredicate i:
                {
                    var (x, xt) = X(i.Expression);
                    string s;
                    // "x IN ((SELECT ...))": the one value in parentheses is still the subquery's set, not its first row
                    ScalarExpression only = i.Values.Count == 1 ? i.Values[0] : null;
                    while (only is ParenthesisExpression pe) only = pe.Expression;
                    var sub = i.Subquery ?? only as ScalarSubquery;
                    if (sub != null)
                    {
                        var (q, qc) = Query(sub.QueryExpression, true);
                        s = $"EXISTS (SELECT 1 FROM ({q}) AS \"in\" WHERE tsql_cmp({x}, \"in\".c0, '{H(xt, qc[0].T)}') = 0)";
                    }
                    else s = "(" + string.Join(" OR ", i.Values.Select(v => { var (y, yt) = X(v); return $"tsql_cmp({x}, {y}, '{H(xt, yt)}') = 0"; })) + ")";
                    return i.NotDefined ? "(NOT " + s + ")" : s;
                }
            case LikePredicate lp:
                {
                    var s = $"tsql_like({X(lp.FirstExpression).S}, {X(lp.SecondExpression).S})";
                    return lp.NotDefined ? "(NOT " + s + ")" : s;
                }
            case BooleanTernaryExpression t:
                {
                    var (a, at) = X(t.FirstExpression); var (lo, lot) = X(t.SecondExpression); var (hi, hit) = X(t.ThirdExpression);
                    var s = $"(tsql_cmp({a}, {lo}, '{H(at, lot)}') >= 0 AND tsql_cmp({a}, {hi}, '{H(at, hit)}') <= 0)";
                    return t.TernaryExpressionType == BooleanTernaryExpressionType.NotBetween ? "(NOT " + s + ")" : s;
                }
            case ExistsPredicate ex: return "EXISTS (" + Query(ex.Subquery.QueryExpression).Sql + ")";
            default: throw NotSupported(b);
        }
    }

    static string H(TType a, TType b) => a?.IsDate == true || b?.IsDate == true ? "d" : "";
}
