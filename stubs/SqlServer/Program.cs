// Stand-in for SQL Server on this machine: a TDS 7.4 server on 127.0.0.1 that keeps each database (Initial Catalog) in a SQLite file.
// Usage: dotnet run --project stubs/SqlServer -- [--port 1433] [--data DIR] [--root REPO] [--verbose]
// A database that has no file yet is created from T-SQL scripts: SelraDex from <repo>/db/*.sql, then its sample rows from
// stubs/SqlServer/SelraDex/*.sql; any other catalog X from stubs/SqlServer/X/*.sql.
using System.Net;
using System.Net.Sockets;
using Microsoft.Data.Sqlite;

static class Program
{
    public static string DataDir = "data", Root;
    public static bool Verbose;
    static readonly object creating = new();

    static int Main(string[] args)
    {
        int port = 1433;
        for (int i = 0; i < args.Length; i++)
        {
            string Value() => i + 1 < args.Length ? args[++i] : "";
            switch (args[i])
            {
                case "--port" when int.TryParse(Value(), out port): break;
                case "--data": DataDir = Value(); break;
                case "--root": Root = Value(); break;
                case "--verbose": Verbose = true; break;
                default: Console.Error.WriteLine("options: --port N (default 1433) --data DIR (default ./data) --root REPO (default: the folder above holding db/) --verbose"); return 2;
            }
        }
        Root = Path.GetFullPath(Root ?? FindRoot() ?? ".");
        DataDir = Path.GetFullPath(DataDir);
        Directory.CreateDirectory(DataDir);
        foreach (var c in Catalogs())
            try { Ensure(c); } catch (Exception) { }   // Ensure has printed what failed; a login retries
        SmsGateway.Start();
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine($"SQL Server stand-in listening on 127.0.0.1:{port} (data {DataDir}, scripts from {Root})");
        while (true)
        {
            var client = listener.AcceptTcpClient(); client.NoDelay = true;
            new Thread(() => new Session(client).Run()) { IsBackground = true }.Start();
        }
    }

    static string FindRoot()
    {
        for (var d = new DirectoryInfo(Directory.GetCurrentDirectory()); d != null; d = d.Parent)
            if (Directory.Exists(Path.Combine(d.FullName, "db"))) return d.FullName;
        return null;
    }

    static string StubDir => Path.Combine(Root, "stubs", "SqlServer");

    /// <summary>The site database and every catalog that has a script folder here.</summary>
    static IEnumerable<string> Catalogs() => new[] { "SelraDex" }.Concat(Directory.Exists(StubDir)
        ? Directory.GetDirectories(StubDir).Where(d => Directory.GetFiles(d, "*.sql").Length > 0).Select(Path.GetFileName).Order(StringComparer.Ordinal) : []).Distinct(StringComparer.OrdinalIgnoreCase);

    static IEnumerable<string> Scripts(string catalog) => (string.Equals(catalog, "SelraDex", StringComparison.OrdinalIgnoreCase)
        ? new[] { Path.Combine(Root, "db"), Path.Combine(StubDir, catalog) } : new[] { Path.Combine(StubDir, catalog) })
        .Where(Directory.Exists).SelectMany(d => Directory.GetFiles(d, "*.sql").Order(StringComparer.Ordinal));

    /// <summary>The SQLite file of a catalog, created from the catalog's scripts (in file-name order) when it does not exist.</summary>
    public static (string Path, string Catalog) Ensure(string catalog)
    {
        catalog = Catalogs().FirstOrDefault(c => string.Equals(c, catalog, StringComparison.OrdinalIgnoreCase)) ?? catalog;
        if (catalog.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || catalog.StartsWith('.')) throw new SqlError(4060, "Invalid database name.");
        var path = Path.Combine(DataDir, catalog + ".db");
        lock (creating)
        {
            if (File.Exists(path)) return (path, catalog);
            var tmp = path + ".tmp"; File.Delete(tmp);
            string file = null; Engine e = null;
            try
            {
                using (e = new Engine(tmp, catalog))
                {
                    foreach (var f in Scripts(catalog)) { file = f; e.Run(File.ReadAllText(f)); }
                    file = null;
                    using var cmd = e.Db.CreateCommand(); cmd.CommandText = "PRAGMA journal_mode=WAL"; cmd.ExecuteNonQuery();
                }
                File.Move(tmp, path);
                if (Verbose) Console.WriteLine($"created database {catalog} ({path})");
                return (path, catalog);
            }
            catch (Exception x)
            {
                Console.Error.WriteLine($"SQL Server stand-in: creating database {catalog} failed{(file == null ? "" : " in " + file)}: {x.Message}{(e?.FailedAt == null ? "" : "\n  at: " + e.FailedAt)}");
                SqliteConnection.ClearAllPools();
                File.Delete(tmp);
                throw;
            }
        }
    }
}
