// Stand-in for the hospital's SMS gateway: once a second it takes the messages waiting in the outbox of the SMS database
// (catalog DX, table T_DX_SSCONTENT, fsbz '0'), "sends" each by appending "<time> <phone> <text>" to <data>/sms.log,
// and marks it sent (fsbz '1', fssj the time sent), as the hospital's gateway does.
using System.Globalization;
using Microsoft.Data.Sqlite;

static class SmsGateway
{
    public static void Start() => new Thread(() =>
    {
        while (true)
        {
            try { Send(); } catch (SqliteException) { }   // the database is being created, or busy: next round
            Thread.Sleep(1000);
        }
    }) { IsBackground = true }.Start();

    static void Send()
    {
        string path = Path.Combine(Program.DataDir, "DX.db");
        if (!File.Exists(path)) return;
        using var db = new SqliteConnection($"Data Source={path};Pooling=False;Default Timeout=30");
        db.Open();
        Val.Register(db);
        var waiting = new List<(long Id, string To, string Text)>();
        using (var read = db.CreateCommand())
        {
            read.CommandText = "SELECT id, lxdh, dxcontent FROM T_DX_SSCONTENT WHERE fsbz = '0' ORDER BY id";
            using var r = read.ExecuteReader();
            while (r.Read()) waiting.Add((r.GetInt64(0), r.IsDBNull(1) ? "" : r.GetString(1), r.IsDBNull(2) ? "" : r.GetString(2)));
        }
        foreach (var m in waiting)
        {
            string now = DateTime.Now.ToString(Val.DateFmt, CultureInfo.InvariantCulture);
            File.AppendAllText(Path.Combine(Program.DataDir, "sms.log"), $"{now} {m.To} {m.Text}\n");
            using var sent = db.CreateCommand();
            sent.CommandText = "UPDATE T_DX_SSCONTENT SET fsbz = '1', fssj = @t WHERE id = @id";
            sent.Parameters.AddWithValue("@t", now); sent.Parameters.AddWithValue("@id", m.Id);
            sent.ExecuteNonQuery();
        }
    }
}
