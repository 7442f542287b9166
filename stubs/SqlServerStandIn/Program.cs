// SQL Server stand-in: a small stand-in for Microsoft SQL Server, for running the project here.
// It listens on 127.0.0.1 (port from standin.json), speaks enough of the TDS protocol for Mono's
// System.Data.SqlClient (prelogin without encryption, login, SQL batches, RPC calls with
// sp_executesql and named procedures, transactions, result sets, return values, row counts,
// errors) and hands every statement on to SQLite through Microsoft.Data.Sqlite, rewriting only the
// few T-SQL forms the project's SQL uses. Procedures and functions are named SQL bodies read from
// the schema file; a new database is created from that file.
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

// Loads the schema file, builds the SQLite database from its setup blocks only when the database
// file is missing, then serves each TCP connection on a background thread with its own SQLite
// connection. Unlike SQL Server it listens only on loopback, offers no encryption and never checks
// the login's user name or password.
Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
var settingsFile = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "standin.json");
var settings = JsonDocument.Parse(File.ReadAllText(settingsFile)).RootElement;
int port = settings.GetProperty("port").GetInt32();
string dbPath = Path.GetFullPath(settings.GetProperty("database").GetString());
string schemaPath = Path.GetFullPath(settings.GetProperty("schema").GetString());

var catalog = Catalog.Load(schemaPath);
bool isNew = !File.Exists(dbPath);
Directory.CreateDirectory(Path.GetDirectoryName(dbPath));
string connString = new SqliteConnectionStringBuilder { DataSource = dbPath, DefaultTimeout = 30, Pooling = false }.ToString();
using (var db = new SqliteConnection(connString))
{
    db.Open();
    using var wal = db.CreateCommand();
    wal.CommandText = "PRAGMA journal_mode=WAL";
    wal.ExecuteNonQuery();
    if (isNew)
    {
        foreach (var ddl in catalog.Setup)
        {
            using var cmd = db.CreateCommand();
            cmd.CommandText = ddl;
            cmd.ExecuteNonQuery();
        }
        Console.WriteLine($"created database {dbPath} from {schemaPath}");
    }
}

var listener = new TcpListener(IPAddress.Loopback, port);
listener.Start();
Console.WriteLine($"SQL Server stand-in listening on 127.0.0.1:{port}");
while (true)
{
    var client = listener.AcceptTcpClient();
    var session = new Session(client, connString, catalog);
    new Thread(session.Run) { IsBackground = true }.Start();
}

/// <summary>Procedures, functions and setup statements read from the schema file (blocks split by GO lines).</summary>
class Catalog
{
    public List<string> Setup = new();
    public Dictionary<string, string> Procedures = new(StringComparer.OrdinalIgnoreCase);
    public Dictionary<string, (string[] Params, string Body)> Functions = new(StringComparer.OrdinalIgnoreCase);

    public static Catalog Load(string path)
    {
        var c = new Catalog();
        foreach (var block in Regex.Split(File.ReadAllText(path), @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
        {
            var text = block.Trim();
            if (text.Length == 0) continue;
            var proc = Regex.Match(text, @"^CREATE\s+PROCEDURE\s+(?:dbo\.)?(\w+)\s+AS\s+(.*)$", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            var fn = Regex.Match(text, @"^CREATE\s+FUNCTION\s+(?:dbo\.)?(\w+)\s*\(([^)]*)\)\s+AS\s+(.*)$", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            if (proc.Success) c.Procedures[proc.Groups[1].Value] = proc.Groups[2].Value;
            else if (fn.Success) c.Functions[fn.Groups[1].Value] = (fn.Groups[2].Value.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries), fn.Groups[3].Value.Trim());
            else c.Setup.Add(text);
        }
        return c;
    }
}

class Param
{
    public string Name;
    public object Value;
    public bool Output;
    public byte Type;
    public int Size;
}

class ResultSet
{
    public string[] Names;
    public string[] DeclTypes;
    public List<object[]> Rows = new();
}

/// <summary>One client connection: reads TDS messages, runs them on its own SQLite connection.</summary>
class Session
{
    const byte SqlBatch = 1, Rpc = 3, Reply = 4, Attention = 6, TransMgr = 14, Login7 = 16, PreLogin = 18;
    readonly TcpClient client;
    readonly NetworkStream stream;
    readonly SqliteConnection db;
    readonly Catalog catalog;
    bool inTransaction;
    int packetSize = 4096;
    static readonly Encoding Unicode = Encoding.Unicode;
    static readonly Encoding Ansi = Encoding.GetEncoding(936);
    static readonly byte[] Collation = { 0x04, 0x08, 0xD0, 0x00, 0x00 };

    public Session(TcpClient client, string connString, Catalog catalog)
    {
        this.client = client;
        stream = client.GetStream();
        db = new SqliteConnection(connString);
        db.Open();
        this.catalog = catalog;
        // User functions (one argument) run their SELECT body on this connection.
        foreach (var (name, fn) in catalog.Functions)
        {
            db.CreateFunction(name, (object arg) =>
            {
                using var cmd = db.CreateCommand();
                cmd.CommandText = fn.Body;
                cmd.Parameters.AddWithValue(fn.Params[0], arg ?? DBNull.Value);
                return cmd.ExecuteScalar();
            }, isDeterministic: false);
        }
    }

    public void Run()
    {
        try
        {
            while (true)
            {
                var (type, status, message) = ReadMessage();
                if (message == null) break;
                // The reset-connection status bit only rolls back an open transaction here, while
                // SQL Server also resets the rest of the session state, such as SET options and
                // temporary tables.
                if ((status & 0x08) != 0 && inTransaction) Exec("ROLLBACK", null);
                if ((status & 0x08) != 0) inTransaction = false;
                var w = new TdsWriter();
                switch (type)
                {
                    case PreLogin: WritePreLogin(w); break;
                    case Login7: WriteLoginAck(w); break;
                    case SqlBatch: RunBatch(w, message); break;
                    case Rpc: RunRpc(w, message); break;
                    case TransMgr: RunTransaction(w, message); break;
                    case Attention: w.Done(0xFD, 0x20, 0, 0); break;
                    default: throw new InvalidDataException("packet type " + type);
                }
                Send(w.ToArray());
            }
        }
        catch (Exception ex) when (ex is IOException || ex is SocketException || ex is ObjectDisposedException) { }
        catch (Exception ex) { Console.Error.WriteLine(ex); }
        finally
        {
            db.Dispose();
            client.Close();
        }
    }

    (byte, byte, byte[]) ReadMessage()
    {
        var body = new MemoryStream();
        byte type = 0, status = 0, first = 0;
        var header = new byte[8];
        do
        {
            if (!ReadExact(header)) return (0, 0, null);
            type = header[0];
            status = header[1];
            if (body.Length == 0) first = status;
            var data = new byte[(header[2] << 8 | header[3]) - 8];
            if (!ReadExact(data)) return (0, 0, null);
            body.Write(data);
        } while ((status & 0x01) == 0);
        return (type, first, body.ToArray());
    }

    bool ReadExact(byte[] buf)
    {
        int read = 0;
        while (read < buf.Length)
        {
            int n = stream.Read(buf, read, buf.Length - read);
            if (n == 0) return false;
            read += n;
        }
        return true;
    }

    void Send(byte[] data)
    {
        int max = packetSize - 8, offset = 0;
        byte id = 1;
        do
        {
            int len = Math.Min(max, data.Length - offset);
            bool last = offset + len >= data.Length;
            var packet = new byte[len + 8];
            packet[0] = Reply;
            packet[1] = (byte)(last ? 1 : 0);
            packet[2] = (byte)((len + 8) >> 8);
            packet[3] = (byte)(len + 8);
            packet[6] = id++;
            Array.Copy(data, offset, packet, 8, len);
            stream.Write(packet);
            offset += len;
        } while (offset < data.Length);
    }

    static void WritePreLogin(TdsWriter w)
    {
        // options: version, encryption (not supported), instance, thread id, mars
        byte[][] values = { new byte[] { 15, 0, 0, 0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, Array.Empty<byte>(), new byte[] { 0 } };
        int offset = values.Length * 5 + 1;
        for (int i = 0; i < values.Length; i++)
        {
            w.Byte((byte)i);
            w.UShortBE(offset);
            w.UShortBE(values[i].Length);
            offset += values[i].Length;
        }
        w.Byte(0xFF);
        foreach (var v in values) w.Bytes(v);
    }

    void WriteLoginAck(TdsWriter w)
    {
        // The database is always reported as master and the packet size as 4096, whatever the
        // login asked for, where SQL Server switches to the requested database and settles the
        // packet size with the client.
        w.EnvChange(1, Unicode.GetBytes("Security"), Unicode.GetBytes("master"), true);
        w.EnvChange(7, Collation, Array.Empty<byte>(), false);
        w.EnvChange(4, Unicode.GetBytes(packetSize.ToString()), Unicode.GetBytes(packetSize.ToString()), true);
        var ack = new TdsWriter();
        ack.Byte(1);
        ack.Bytes(new byte[] { 0x74, 0x00, 0x00, 0x04 });
        ack.BVarChar("SQL Server stand-in");
        ack.Bytes(new byte[] { 15, 0, 0, 0 });
        w.Byte(0xAD);
        w.UShort(ack.Length);
        w.Bytes(ack.ToArray());
        w.Done(0xFD, 0, 0, 0);
    }

    static int SkipHeaders(byte[] m) => m.Length >= 4 ? BitConverter.ToInt32(m, 0) : 0;

    void RunBatch(TdsWriter w, byte[] m)
    {
        int start = SkipHeaders(m);
        string sql = Unicode.GetString(m, start, m.Length - start);
        var results = new List<(ResultSet, int, byte)>();
        try
        {
            ExecBatch(sql, new Dictionary<string, Param>(StringComparer.OrdinalIgnoreCase), results);
            WriteResults(w, results, 0xFD, last: true);
        }
        catch (Exception ex)
        {
            WriteResults(w, results, 0xFD, last: false);
            w.Error(ex.Message);
            w.Done(0xFD, 0x02, 0, 0);
        }
    }

    void RunTransaction(TdsWriter w, byte[] m)
    {
        int p = SkipHeaders(m);
        int request = BitConverter.ToUInt16(m, p);
        var descriptor = new byte[] { 1, 0, 0, 0, 0, 0, 0, 0 };
        try
        {
            switch (request)
            {
                // The isolation level in the begin request is ignored, and a begin inside an open
                // transaction fails in SQLite instead of nesting as it does in SQL Server.
                case 5: Exec("BEGIN IMMEDIATE", null); inTransaction = true; w.EnvChange(8, descriptor, Array.Empty<byte>(), false); break;
                case 7: Exec("COMMIT", null); inTransaction = false; w.EnvChange(9, Array.Empty<byte>(), descriptor, false); break;
                case 8: if (inTransaction) Exec("ROLLBACK", null); inTransaction = false; w.EnvChange(10, Array.Empty<byte>(), descriptor, false); break;
                // Any other transaction-manager request, such as a save point, gets a plain DONE
                // and changes nothing, while SQL Server carries it out.
                default: break;
            }
            w.Done(0xFD, 0, 0, 0);
        }
        catch (Exception ex)
        {
            w.Error(ex.Message);
            w.Done(0xFD, 0x02, 0, 0);
        }
    }

    void RunRpc(TdsWriter w, byte[] m)
    {
        var r = new TdsReader(m, SkipHeaders(m));
        while (r.More)
        {
            string proc;
            int nameLen = r.UShort();
            // Only the well-known procedure number of sp_executesql is understood; any other
            // number becomes "unknown" and fails below as a missing procedure, whereas SQL Server
            // also runs sp_prepare, sp_execute and the others.
            if (nameLen == 0xFFFF) proc = r.UShort() == 10 ? "sp_executesql" : "unknown";
            else proc = r.Chars(nameLen);
            r.UShort(); // option flags
            var list = new List<Param>();
            while (r.More && r.Peek != 0x80 && r.Peek != 0xFF && r.Peek != 0xFE)
                list.Add(ReadParam(r));
            if (r.More) r.Byte(); // batch separator
            var results = new List<(ResultSet, int, byte)>();
            var named = new Dictionary<string, Param>(StringComparer.OrdinalIgnoreCase);
            int returnStatus = 0;
            try
            {
                if (proc.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
                {
                    // The second argument, the parameter declaration list, is skipped, so values
                    // keep the types the client sent and are never converted to the declared types
                    // as SQL Server does.
                    foreach (var p in list.Skip(2)) named[p.Name] = p;
                    ExecBatch(Convert.ToString(list[0].Value), named, results);
                }
                else
                {
                    string key = Regex.Replace(proc, @"^(\[?dbo\]?\.)", "", RegexOptions.IgnoreCase).Trim('[', ']');
                    if (!catalog.Procedures.TryGetValue(key, out var body))
                        throw new Exception($"Could not find stored procedure '{proc}'.");
                    foreach (var p in list) named[p.Name] = p;
                    returnStatus = ExecBatch(body, named, results, procedure: true);
                }
                WriteResults(w, results, 0xFF, last: false);
                w.Byte(0x79);
                w.Int(returnStatus);
                ushort ordinal = 0;
                foreach (var p in list)
                {
                    if (p.Output) w.ReturnValue(ordinal, p);
                    ordinal++;
                }
                w.Done(0xFE, (ushort)(r.More ? 1 : 0), 0, 0);
            }
            catch (Exception ex)
            {
                WriteResults(w, results, 0xFF, last: false);
                w.Error(ex.Message);
                w.Done(0xFE, (ushort)(0x02 | (r.More ? 1 : 0)), 0, 0);
            }
        }
    }

    static Param ReadParam(TdsReader r)
    {
        var p = new Param { Name = r.Chars(r.Byte()) };
        p.Output = (r.Byte() & 0x01) != 0;
        byte type = r.Byte();
        p.Type = type;
        switch (type)
        {
            case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F:
                { p.Size = r.Byte(); int len = r.Byte(); p.Value = len == 0 ? null : FixedValue(type, r.Take(len)); break; }
            case 0x30: p.Value = (long)r.Byte(); break;
            case 0x34: p.Value = (long)BitConverter.ToInt16(r.Take(2)); break;
            case 0x38: p.Value = (long)BitConverter.ToInt32(r.Take(4)); break;
            case 0x7F: p.Value = BitConverter.ToInt64(r.Take(8)); break;
            case 0x32: p.Value = (long)r.Byte(); break;
            case 0x3E: p.Value = BitConverter.ToDouble(r.Take(8)); break;
            case 0x3D: p.Value = FixedValue(0x6F, r.Take(8)); break;
            case 0x6A: case 0x6C:
                {
                    r.Byte(); r.Byte(); int scale = r.Byte(); int len = r.Byte();
                    if (len == 0) { p.Value = null; break; }
                    var b = r.Take(len);
                    var n = new System.Numerics.BigInteger(b.AsSpan(1), isUnsigned: true);
                    decimal d = (decimal)n / (decimal)Math.Pow(10, scale);
                    p.Value = b[0] == 1 ? d : -d;
                    break;
                }
            case 0x28: { int len = r.Byte(); p.Value = len == 0 ? null : DateTime.MinValue.AddDays(r.Int3()).ToString("yyyy-MM-dd"); break; }
            case 0xA7: case 0xAF: case 0xE7: case 0xEF: case 0xA5: case 0xAD:
                {
                    int max = r.UShort();
                    bool text = type != 0xA5 && type != 0xAD;
                    if (text) r.Take(5);
                    byte[] data;
                    if (max == 0xFFFF) data = r.Plp();
                    else { int len = r.UShort(); data = len == 0xFFFF ? null : r.Take(len); }
                    if (data == null) p.Value = null;
                    else if (!text) p.Value = data;
                    else p.Value = (type == 0xE7 || type == 0xEF ? Unicode : Ansi).GetString(data);
                    break;
                }
            // Other parameter types, such as uniqueidentifier or datetime2, are refused, though
            // SQL Server accepts them.
            default: throw new NotSupportedException($"parameter type 0x{type:X2}");
        }
        return p;
    }

    static object FixedValue(byte type, byte[] b)
    {
        switch (type)
        {
            case 0x26: return b.Length == 1 ? b[0] : b.Length == 2 ? BitConverter.ToInt16(b) : b.Length == 4 ? BitConverter.ToInt32(b) : BitConverter.ToInt64(b);
            case 0x68: return (long)b[0];
            case 0x6D: return b.Length == 4 ? BitConverter.ToSingle(b) : BitConverter.ToDouble(b);
            case 0x6E: return b.Length == 4 ? BitConverter.ToInt32(b) / 10000m : ((long)BitConverter.ToInt32(b) << 32 | BitConverter.ToUInt32(b, 4)) / 10000m;
            default:
                DateTime day = new DateTime(1900, 1, 1);
                if (b.Length == 4) return day.AddDays(BitConverter.ToUInt16(b)).AddMinutes(BitConverter.ToUInt16(b, 2)).ToString("yyyy-MM-dd HH:mm:ss.fff");
                return day.AddDays(BitConverter.ToInt32(b)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(b, 4) * 10 / 3.0)).ToString("yyyy-MM-dd HH:mm:ss.fff");
        }
    }

    /// <summary>Runs T-SQL statements one by one; SET @x = expr and RETURN expr work inside procedures.</summary>
    int ExecBatch(string sql, Dictionary<string, Param> named, List<(ResultSet, int, byte)> results, bool procedure = false)
    {
        foreach (var raw in Translator.Split(Translator.Substitute(sql, named)))
        {
            // Statements other than these two forms, DECLARE, IF and WHILE among them, go to
            // SQLite as rewritten, with no T-SQL control flow of their own.
            var set = Regex.Match(raw, @"^SET\s+(@\w+)\s*=\s*(.*)$", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            var ret = Regex.Match(raw, @"^RETURN\b\s*(.*)$", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            if (set.Success)
            {
                var rs = Exec("SELECT " + Translator.Rewrite(set.Groups[2].Value), named).Item1;
                if (!named.TryGetValue(set.Groups[1].Value, out var p)) named[set.Groups[1].Value] = p = new Param { Name = set.Groups[1].Value };
                p.Value = rs.Rows.Count > 0 ? rs.Rows[0][0] : null;
                continue;
            }
            if (ret.Success)
            {
                if (ret.Groups[1].Value.Trim().Length == 0) return 0;
                var rs = Exec("SELECT " + Translator.Rewrite(ret.Groups[1].Value), named).Item1;
                return rs.Rows.Count > 0 && rs.Rows[0][0] != null ? Convert.ToInt32(rs.Rows[0][0]) : 0;
            }
            string statement = Translator.Rewrite(raw);
            var (set1, count) = Exec(statement, named);
            byte cmd = Regex.IsMatch(statement, @"^\s*(SELECT|WITH)\b", RegexOptions.IgnoreCase) ? (byte)0xC1
                : Regex.IsMatch(statement, @"^\s*INSERT\b", RegexOptions.IgnoreCase) ? (byte)0xC3
                : Regex.IsMatch(statement, @"^\s*DELETE\b", RegexOptions.IgnoreCase) ? (byte)0xC4 : (byte)0xC5;
            results.Add((set1, count, cmd));
        }
        return 0;
    }

    (ResultSet, int) Exec(string sql, Dictionary<string, Param> named)
    {
        using var cmd = db.CreateCommand();
        cmd.CommandText = sql;
        if (named != null)
        {
            foreach (Match m in Regex.Matches(sql, @"@\w+"))
            {
                if (cmd.Parameters.Contains(m.Value) || !named.TryGetValue(m.Value, out var p)) continue;
                // Decimals are bound as doubles, so digits beyond a double's precision are lost,
                // unlike SQL Server's exact decimal values.
                object v = p.Value switch
                {
                    null => DBNull.Value,
                    decimal d => (double)d,
                    bool b => b ? 1 : 0,
                    _ => p.Value
                };
                cmd.Parameters.AddWithValue(m.Value, v);
            }
        }
        using var reader = cmd.ExecuteReader();
        if (reader.FieldCount == 0)
        {
            while (reader.NextResult()) { }
            return (null, reader.RecordsAffected);
        }
        var rs = new ResultSet { Names = new string[reader.FieldCount], DeclTypes = new string[reader.FieldCount] };
        for (int i = 0; i < reader.FieldCount; i++)
        {
            rs.Names[i] = reader.GetName(i);
            try { rs.DeclTypes[i] = reader.GetDataTypeName(i); } catch { rs.DeclTypes[i] = ""; }
        }
        while (reader.Read())
        {
            var row = new object[reader.FieldCount];
            for (int i = 0; i < row.Length; i++) row[i] = reader.IsDBNull(i) ? null : reader.GetValue(i);
            rs.Rows.Add(row);
        }
        return (rs, rs.Rows.Count);
    }

    static void WriteResults(TdsWriter w, List<(ResultSet Set, int Count, byte Cmd)> results, byte doneToken, bool last)
    {
        for (int i = 0; i < results.Count; i++)
        {
            var (set, count, cmd) = results[i];
            if (set != null) w.Rows(set);
            bool more = !last || i < results.Count - 1;
            w.Done(doneToken, (ushort)(0x10 | (more ? 1 : 0)), cmd, count);
        }
        if (last && results.Count == 0) w.Done(doneToken, 0, 0, 0);
    }
}

/// <summary>The few T-SQL forms the project's SQL uses, turned into SQLite.</summary>
static class Translator
{
    /// <summary>{@Name} and {@Name:default} in a procedure body are replaced by the parameter's text (dynamic SQL).</summary>
    public static string Substitute(string sql, Dictionary<string, Param> named)
    {
        var re = new Regex(@"\{(@\w+)(?::([^{}]*))?\}");
        while (re.IsMatch(sql))
        {
            sql = re.Replace(sql, m =>
            {
                string v = named.TryGetValue(m.Groups[1].Value, out var p) ? Convert.ToString(p.Value, CultureInfo.InvariantCulture) : null;
                return string.IsNullOrWhiteSpace(v) ? m.Groups[2].Value : v;
            });
        }
        return sql;
    }

    static string Mask(string sql, List<string> literals) =>
        Regex.Replace(sql, @"N?'(?:[^']|'')*'", m => { literals.Add(m.Value.TrimStart('N')); return "\u0001" + (literals.Count - 1) + "\u0001"; });

    static string Unmask(string sql, List<string> literals) =>
        Regex.Replace(sql, "\u0001(\\d+)\u0001", m => literals[int.Parse(m.Groups[1].Value)]);

    public static IEnumerable<string> Split(string sql)
    {
        var literals = new List<string>();
        // Statements are split only at semicolons outside string literals, so two statements on
        // separate lines without a semicolon run as one command, which SQL Server would take as
        // two.
        foreach (var part in Mask(sql, literals).Split(';'))
        {
            var s = Regex.Replace(part, @"--[^\n]*", "").Trim();
            if (s.Length > 0) yield return Unmask(s, literals);
        }
    }

    public static string Rewrite(string sql)
    {
        var literals = new List<string>();
        string s = Mask(sql, literals);
        s = Regex.Replace(s, @"\bdbo\.", "", RegexOptions.IgnoreCase);
        s = Regex.Replace(s, @"\bgetdate\s*\(\s*\)", "strftime('%Y-%m-%d %H:%M:%f','now','localtime')", RegexOptions.IgnoreCase);
        s = Regex.Replace(s, @"\bSCOPE_IDENTITY\s*\(\s*\)|@@IDENTITY\b", "last_insert_rowid()", RegexOptions.IgnoreCase);
        s = Regex.Replace(s, @"\bISNULL\s*\(", "IFNULL(", RegexOptions.IgnoreCase);
        s = Regex.Replace(s, @"\bLEN\s*\(", "LENGTH(", RegexOptions.IgnoreCase);
        var top = Regex.Match(s, @"^(\s*SELECT\s+(?:DISTINCT\s+)?)TOP\s*\(?\s*(\d+|@\w+)\s*\)?\s+", RegexOptions.IgnoreCase);
        if (top.Success) s = top.Groups[1].Value + s.Substring(top.Length) + " LIMIT " + top.Groups[2].Value;
        return Unmask(s, literals);
    }
}

class TdsReader
{
    readonly byte[] b;
    int p;
    public TdsReader(byte[] b, int p) { this.b = b; this.p = p; }
    public bool More => p < b.Length;
    public byte Peek => b[p];
    public byte Byte() => b[p++];
    public int UShort() { int v = BitConverter.ToUInt16(b, p); p += 2; return v; }
    public int Int3() { int v = b[p] | b[p + 1] << 8 | b[p + 2] << 16; p += 3; return v; }
    public string Chars(int n) { var s = Encoding.Unicode.GetString(b, p, n * 2); p += n * 2; return s; }
    public byte[] Take(int n) { var r = b.AsSpan(p, n).ToArray(); p += n; return r; }
    public byte[] Plp()
    {
        ulong total = BitConverter.ToUInt64(b, p);
        p += 8;
        if (total == ulong.MaxValue) return null;
        var ms = new MemoryStream();
        while (true)
        {
            int len = BitConverter.ToInt32(b, p);
            p += 4;
            if (len == 0) break;
            ms.Write(b, p, len);
            p += len;
        }
        return ms.ToArray();
    }
}

class TdsWriter
{
    readonly MemoryStream ms = new();
    public int Length => (int)ms.Length;
    public byte[] ToArray() => ms.ToArray();
    public void Byte(byte v) => ms.WriteByte(v);
    public void Bytes(byte[] v) => ms.Write(v);
    public void UShort(int v) => Bytes(BitConverter.GetBytes((ushort)v));
    public void UShortBE(int v) { Byte((byte)(v >> 8)); Byte((byte)v); }
    public void Int(int v) => Bytes(BitConverter.GetBytes(v));
    public void BVarChar(string s) { Byte((byte)s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }
    public void USVarChar(string s) { UShort(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }

    public void EnvChange(byte type, byte[] newValue, byte[] oldValue, bool chars)
    {
        int div = chars ? 2 : 1;
        Byte(0xE3);
        UShort(3 + newValue.Length + oldValue.Length);
        Byte(type);
        Byte((byte)(newValue.Length / div)); Bytes(newValue);
        Byte((byte)(oldValue.Length / div)); Bytes(oldValue);
    }

    public void Done(byte token, ushort status, ushort cmd, long count)
    {
        Byte(token);
        UShort(status);
        UShort(cmd);
        Bytes(BitConverter.GetBytes(count));
    }

    public void Error(string message)
    {
        var e = new TdsWriter();
        // Every error goes out as number 50000, state 1, severity 16 with the SQLite message,
        // where SQL Server sends the engine's own error number.
        e.Int(50000); e.Byte(1); e.Byte(16);
        e.USVarChar(message); e.BVarChar("standin"); e.BVarChar(""); e.Int(1);
        Byte(0xAA);
        UShort(e.Length);
        Bytes(e.ToArray());
    }

    // Column kinds: I = integer (size 1/2/4/8), F = float, D = decimal, T = datetime, B = bit, S = nvarchar(max), X = varbinary(max)
    static (char Kind, int Size, int Scale) Kind(string decl, IEnumerable<object> values)
    {
        decl = (decl ?? "").ToUpperInvariant();
        var vs = values.Where(v => v != null).ToList();
        (char, int, int) kind;
        if (decl.Contains("TINYINT")) kind = ('I', 1, 0);
        else if (decl.Contains("SMALLINT")) kind = ('I', 2, 0);
        else if (decl.Contains("BIGINT")) kind = ('I', 8, 0);
        else if (decl.Contains("INT")) kind = ('I', 4, 0);
        else if (decl.Contains("BIT")) kind = ('B', 1, 0);
        else if (decl.Contains("DATE") || decl.Contains("TIME")) kind = ('T', 8, 0);
        else if (decl.Contains("DEC") || decl.Contains("NUMERIC") || decl.Contains("MONEY"))
        {
            var sc = Regex.Match(decl, @",\s*(\d+)");
            kind = ('D', 17, sc.Success ? int.Parse(sc.Groups[1].Value) : decl.Contains("MONEY") ? 4 : 0);
        }
        else if (decl.Contains("FLOAT") || decl.Contains("REAL") || decl.Contains("DOUBLE")) kind = ('F', 8, 0);
        else if (decl.Contains("CHAR") || decl.Contains("TEXT") || decl.Contains("CLOB")) kind = ('S', 0, 0);
        else if (decl.Contains("BLOB") || decl.Contains("BINARY")) kind = ('X', 0, 0);
        else if (vs.Count > 0 && vs.All(v => v is long)) kind = ('I', vs.All(v => (long)v >= int.MinValue && (long)v <= int.MaxValue) ? 4 : 8, 0);
        else if (vs.Count > 0 && vs.All(v => v is long || v is double)) kind = ('F', 8, 0);
        else if (vs.Any(v => v is byte[])) kind = ('X', 0, 0);
        else kind = ('S', 0, 0);
        // A value that does not fit the declared type (text in an INT column, say) sends the column as text.
        if (kind.Item1 is 'I' or 'B' or 'F' or 'D' && vs.Any(v => v is not long && v is not double && !double.TryParse(v as string, NumberStyles.Float, CultureInfo.InvariantCulture, out _)))
            kind = ('S', 0, 0);
        if (kind.Item1 == 'T' && vs.Any(v => !DateTime.TryParse(Convert.ToString(v, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture, DateTimeStyles.None, out _)))
            kind = ('S', 0, 0);
        return kind;
    }

    void TypeInfo((char Kind, int Size, int Scale) k)
    {
        switch (k.Kind)
        {
            case 'I': Byte(0x26); Byte((byte)k.Size); break;
            case 'B': Byte(0x68); Byte(1); break;
            case 'F': Byte(0x6D); Byte(8); break;
            case 'T': Byte(0x6F); Byte(8); break;
            case 'D': Byte(0x6A); Byte(17); Byte(38); Byte((byte)k.Scale); break;
            case 'X': Byte(0xA5); UShort(0xFFFF); break;
            // Every text column goes out as nvarchar(max), whatever length it declares, where SQL
            // Server reports the declared type and length.
            default: Byte(0xE7); UShort(0xFFFF); Bytes(new byte[] { 0x04, 0x08, 0xD0, 0x00, 0x00 }); break;
        }
    }

    void Value((char Kind, int Size, int Scale) k, object v)
    {
        if (v == null)
        {
            if (k.Kind is 'S' or 'X') Bytes(BitConverter.GetBytes(ulong.MaxValue));
            else Byte(0);
            return;
        }
        var inv = CultureInfo.InvariantCulture;
        switch (k.Kind)
        {
            case 'I':
                long l = Convert.ToInt64(Convert.ToDouble(v, inv));
                Byte((byte)k.Size);
                Bytes(BitConverter.GetBytes(l).AsSpan(0, k.Size).ToArray());
                break;
            case 'B': Byte(1); Byte((byte)(Convert.ToDouble(v, inv) != 0 ? 1 : 0)); break;
            case 'F': Byte(8); Bytes(BitConverter.GetBytes(Convert.ToDouble(v, inv))); break;
            case 'T':
                var t = DateTime.Parse(Convert.ToString(v, inv), inv);
                var day = new DateTime(1900, 1, 1);
                Byte(8);
                Int((t.Date - day).Days);
                Int((int)Math.Round((t - t.Date).TotalMilliseconds * 0.3));
                break;
            case 'D':
                decimal d = Math.Round(Convert.ToDecimal(v, inv), k.Scale);
                var n = new System.Numerics.BigInteger(Math.Abs(d) * (decimal)Math.Pow(10, k.Scale));
                var bytes = new byte[16];
                n.ToByteArray(isUnsigned: true).CopyTo(bytes, 0);
                Byte(17); Byte((byte)(d < 0 ? 0 : 1)); Bytes(bytes);
                break;
            default:
                byte[] data = v as byte[] ?? Encoding.Unicode.GetBytes(Convert.ToString(v, inv));
                Bytes(BitConverter.GetBytes((ulong)data.Length));
                if (data.Length > 0) { Int(data.Length); Bytes(data); }
                Int(0);
                break;
        }
    }

    public void Rows(ResultSet rs)
    {
        var kinds = new (char, int, int)[rs.Names.Length];
        for (int i = 0; i < kinds.Length; i++) kinds[i] = Kind(rs.DeclTypes[i], rs.Rows.Select(r => r[i]));
        Byte(0x81);
        UShort(kinds.Length);
        for (int i = 0; i < kinds.Length; i++)
        {
            Int(0);
            UShort(0x09); // nullable, updateable unknown
            TypeInfo(kinds[i]);
            BVarChar(rs.Names[i]);
        }
        foreach (var row in rs.Rows)
        {
            Byte(0xD1);
            for (int i = 0; i < kinds.Length; i++) Value(kinds[i], row[i]);
        }
    }

    public void ReturnValue(ushort ordinal, Param p)
    {
        // An output parameter's returned type is guessed from its value unless the client sent it
        // as an intn, whereas SQL Server returns the declared parameter type.
        var k = p.Type == 0x26 ? ('I', p.Size, 0) : Kind(p.Value switch { long or int or short or byte => "BIGINT", decimal => "DECIMAL(38,4)", double or float => "FLOAT", _ => "NVARCHAR" }, new[] { p.Value });
        Byte(0xAC);
        UShort(ordinal);
        BVarChar(p.Name);
        Byte(0x01);
        Int(0);
        UShort(0x09);
        TypeInfo(k);
        Value(k, p.Value);
    }
}
