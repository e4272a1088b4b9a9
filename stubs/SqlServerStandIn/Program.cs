// Stand-in for Microsoft SQL Server (no SQL Server runs here): a small TDS server that takes the
// connections of Mono's System.Data.SqlClient and hands every call to PostgreSQL.
//
// README. Start it with the TCP port to listen on (127.0.0.1 only) and the PostgreSQL connection string:
//     dotnet run -- 14330 "Host=localhost;Port=5432;Database=contable;Username=app"
// and point the program's connection string at it: "Data Source=127.0.0.1,14330;Initial Catalog=X;User ID=sa;Password=x".
// Any login is accepted and the catalog name is ignored: every catalog is the one PostgreSQL database.
// Encryption is answered as not supported, so the session stays in the clear. Each client connection
// gets its own PostgreSQL connection.
//  - A stored procedure call `sp_X` (or `dbo.sp_X`) runs the PostgreSQL function sp_x (looked up in
//    pg_proc, case-insensitively), with named arguments (`@IdRol` -> `idrol => value`), every value sent as
//    text and cast to the argument's type. A parameter sent without a value (AddWithValue("@x", null))
//    is left out, so the function's default applies; a missing required one gives SQL Server's
//    "expects parameter" error. A set-returning function answers with its rows; a function with OUT
//    parameters answers with output parameters (a column `return_value` is the return status); a
//    function returning an integer gives the return status (what a ReturnValue parameter reads).
//  - `sp_executesql` (a text command with parameters) runs its statement with `@name` replaced by `$n`;
//    a text command without parameters runs as given. The SQL itself is PostgreSQL's.
//  - SqlTransaction begin/commit/rollback are PostgreSQL BEGIN/COMMIT/ROLLBACK.
//  - A PostgreSQL error comes back as a SQL error (number 50000, class 16) with PostgreSQL's message.

using System.Buffers.Binary;
using System.Data;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Numerics;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Channels;
using Npgsql;
using NpgsqlTypes;

static class Program
{
    static async Task Main(string[] args)
    {
        if (args.Length < 2)
        {
            Console.Error.WriteLine("usage: SqlServerStandIn PORT \"POSTGRESQL CONNECTION STRING\"");
            Environment.Exit(2);
        }
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        var listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
        listener.Start();
        Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + args[0]);
        while (true)
        {
            var client = await listener.AcceptTcpClientAsync();
            _ = Task.Run(() => new Session(client, args[1]).RunAsync());
        }
    }
}

/// <summary>An error answered with a SQL Server number (procedure not found, missing parameter...).</summary>
sealed class SqlError(int number, string message) : Exception(message)
{
    public int Number { get; } = number;
}

/// <summary>One parameter of an RPC request.</summary>
sealed class Param
{
    public string Name = "";
    public bool ByRef, Default;
    public object Value;        // null, long, decimal, double, bool, string, DateTime, DateTimeOffset, TimeSpan, Guid, byte[]
    public int Ordinal;
}

/// <summary>A PostgreSQL function as pg_proc describes it.</summary>
sealed class FunctionInfo
{
    public string Schema, Name, RetTypeName;
    public char RetTypType;
    public bool RetSet;
    public List<FunctionArg> Args = new();
    public bool HasOut => Args.Any(a => a.Mode is 'o' or 'b' or 't');
}

sealed class FunctionArg
{
    public string Name, Cast, TypeName;
    public char Mode, TypType;
    public bool HasDefault;
}

/// <summary>A result column: its PostgreSQL type and the TDS type it is sent as.</summary>
sealed class Col
{
    public string Name, PgType;
    public uint Oid;
    public byte Type;       // TDS type
    public int Len;         // for fixed-length nullable types
    public byte Prec, Scale;
    public bool Max;        // NVARCHAR(MAX)/VARBINARY(MAX), sent as PLP
}

sealed class Session
{
    static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };  // SQL_Latin1_General_CP1_CI_AS
    static int lastSpid = 50;
    static long lastTxId;

    readonly TcpClient client;
    readonly NetworkStream net;
    readonly string pgConnString;
    readonly Channel<(byte Type, byte Status, byte[] Data)> inbox = Channel.CreateUnbounded<(byte, byte, byte[])>();
    readonly Dictionary<string, FunctionInfo> functions = new(StringComparer.OrdinalIgnoreCase);
    readonly int spid = Interlocked.Increment(ref lastSpid);
    NpgsqlConnection pg;
    NpgsqlTransaction tx;
    bool txFailed;
    long txId;
    int packetSize = 4096;
    byte packetNo;
    volatile NpgsqlCommand running;

    public Session(TcpClient client, string pgConnString)
    {
        this.client = client;
        this.pgConnString = pgConnString;
        client.NoDelay = true;
        net = client.GetStream();
    }

    public async Task RunAsync()
    {
        try
        {
            _ = ReadLoopAsync();
            await foreach (var m in inbox.Reader.ReadAllAsync())
            {
                var w = new TdsWriter();
                bool close = false;
                if (m.Type == 0x06)                       // attention: the cancel was sent on arrival; acknowledge
                    w.Done(0xFD, 0x20, 0, 0);
                else
                {
                    if ((m.Status & 0x08) != 0 && tx != null)   // connection reset by the client's pool
                        await EndTransactionAsync(false);
                    switch (m.Type)
                    {
                        case 0x12: PreLogin(w); break;
                        case 0x10: close = !await LoginAsync(w, m.Data); break;
                        case 0x01: await BatchAsync(w, m.Data); break;
                        case 0x03: await RpcAsync(w, m.Data); break;
                        case 0x0E: await TransactionManagerAsync(w, m.Data); break;
                        default:
                            w.Error(50000, 16, "Unsupported TDS message type " + m.Type);
                            w.Done(0xFD, 0x02, 0, 0);
                            break;
                    }
                }
                running = null;
                await SendAsync(w);
                if (close) break;
            }
        }
        catch (Exception e) when (e is IOException or SocketException or ObjectDisposedException) { }
        catch (Exception e) { Console.Error.WriteLine(e); }
        finally
        {
            client.Dispose();
            if (pg != null) await pg.DisposeAsync();
        }
    }

    // ---- packets ----

    async Task ReadLoopAsync()
    {
        try
        {
            var header = new byte[8];
            MemoryStream message = null;
            byte type = 0, status = 0;
            while (true)
            {
                await net.ReadExactlyAsync(header);
                int length = (header[2] << 8) | header[3];
                var body = new byte[length - 8];
                await net.ReadExactlyAsync(body);
                if (header[0] == 0x06)
                {
                    Cancel();
                    inbox.Writer.TryWrite((0x06, header[1], body));
                    message = null;
                    continue;
                }
                if (message == null) { message = new MemoryStream(); type = header[0]; status = header[1]; }
                message.Write(body);
                if ((header[1] & 0x01) != 0)
                {
                    inbox.Writer.TryWrite((type, status, message.ToArray()));
                    message = null;
                }
            }
        }
        catch { Cancel(); }     // the client went away: stop what it asked for
        finally { inbox.Writer.TryComplete(); }
    }

    void Cancel()
    {
        try { running?.Cancel(); } catch { }
    }

    async Task SendAsync(TdsWriter w)
    {
        var data = w.Ms.GetBuffer();
        int total = (int)w.Ms.Length, pos = 0, room = packetSize - 8;
        var packet = new byte[packetSize];
        do
        {
            int n = Math.Min(room, total - pos);
            bool last = pos + n >= total;
            packet[0] = 0x04;
            packet[1] = (byte)(last ? 0x01 : 0x00);
            packet[2] = (byte)((n + 8) >> 8);
            packet[3] = (byte)(n + 8);
            packet[4] = (byte)(spid >> 8);
            packet[5] = (byte)spid;
            packet[6] = ++packetNo;
            packet[7] = 0;
            Array.Copy(data, pos, packet, 8, n);
            await net.WriteAsync(packet.AsMemory(0, n + 8));
            pos += n;
        } while (pos < total);
    }

    // ---- login ----

    static void PreLogin(TdsWriter w)
    {
        // VERSION, ENCRYPTION = ENCRYPT_NOT_SUP, INSTOPT = 0, MARS = off
        var options = new (byte Id, byte[] Data)[]
        {
            (0, new byte[] { 16, 0, 0x07, 0xD0, 0, 0 }), (1, new byte[] { 2 }), (2, new byte[] { 0 }), (4, new byte[] { 0 }),
        };
        int offset = options.Length * 5 + 1;
        foreach (var o in options)
        {
            w.B(o.Id); w.B((byte)(offset >> 8)); w.B((byte)offset); w.B(0); w.B((byte)o.Data.Length);
            offset += o.Data.Length;
        }
        w.B(0xFF);
        foreach (var o in options) w.Bytes(o.Data);
    }

    async Task<bool> LoginAsync(TdsWriter w, byte[] d)
    {
        uint tdsVersion = BinaryPrimitives.ReadUInt32LittleEndian(d.AsSpan(4));
        uint requested = BinaryPrimitives.ReadUInt32LittleEndian(d.AsSpan(8));
        int dbOffset = BinaryPrimitives.ReadUInt16LittleEndian(d.AsSpan(68));
        int dbLength = BinaryPrimitives.ReadUInt16LittleEndian(d.AsSpan(70));
        string database = Encoding.Unicode.GetString(d, dbOffset, dbLength * 2);
        if (tdsVersion is not (0x72090002 or 0x730B0003 or 0x74000004)) tdsVersion = 0x74000004;
        try
        {
            pg = new NpgsqlConnection(pgConnString);
            await pg.OpenAsync();
        }
        catch (Exception e)
        {
            w.Error(18456, 14, "Login failed: the PostgreSQL database could not be reached: " + e.Message);
            w.Done(0xFD, 0x02, 0, 0);
            return false;
        }
        packetSize = requested is >= 512 and <= 32767 ? (int)requested : 4096;
        w.EnvChange(1, database == "" ? "master" : database, "master");
        w.EnvChangeBytes(7, Collation, Array.Empty<byte>());
        w.EnvChange(2, "us_english", "");
        w.LoginAck(tdsVersion);
        w.EnvChange(4, packetSize.ToString(CultureInfo.InvariantCulture), "4096");
        w.Done(0xFD, 0, 0, 0);
        return true;
    }

    // ---- requests ----

    NpgsqlCommand NewCommand(string sql) => new(sql, pg, tx) { CommandTimeout = 0 };

    async Task<NpgsqlDataReader> ExecuteAsync(NpgsqlCommand cmd)
    {
        running = cmd;      // cancelled by an attention until the request is answered
        return await cmd.ExecuteReaderAsync();
    }

    void Fail(TdsWriter w, Exception e, byte doneToken, bool more)
    {
        if (tx != null && e is NpgsqlException) txFailed = true;     // PostgreSQL aborted the transaction
        int number = e is SqlError se ? se.Number : 50000;
        string message = e is PostgresException pe ? pe.MessageText : e.Message;
        w.Error(number, 16, message);
        w.Done(doneToken, (more ? 0x01 : 0) | 0x02, 0, 0);
    }

    async Task BatchAsync(TdsWriter w, byte[] data)
    {
        var r = new TdsReader(data);
        r.SkipAllHeaders();
        string sql = r.Utf16((data.Length - r.Pos) / 2);
        try
        {
            await using var cmd = NewCommand(sql);
            await using var reader = await ExecuteAsync(cmd);
            bool rows = false;
            do
            {
                if (reader.FieldCount > 0) { await WriteResultSetAsync(w, reader, 0xFD); rows = true; }
            } while (await reader.NextResultAsync());
            await reader.CloseAsync();
            if (rows || reader.RecordsAffected < 0) w.Done(0xFD, 0, 0, 0);
            else w.Done(0xFD, 0x10, 0xC3, reader.RecordsAffected);
        }
        catch (Exception e) { Fail(w, e, 0xFD, false); }
    }

    async Task RpcAsync(TdsWriter w, byte[] data)
    {
        var r = new TdsReader(data);
        r.SkipAllHeaders();
        while (!r.End)
        {
            bool more = false;
            try
            {
                string name;
                int nameLength = r.U16();
                if (nameLength == 0xFFFF)
                {
                    int procId = r.U16();
                    name = procId == 10 ? "sp_executesql" : throw new SqlError(2812, "Stored procedure number " + procId + " is not supported.");
                }
                else name = r.Utf16(nameLength);
                r.U16();    // option flags
                var ps = new List<Param>();
                while (!r.End && r.Peek() is not (0xFF or 0x80 or 0xFE)) ps.Add(ReadParam(r, ps.Count));
                if (!r.End) { r.B(); more = !r.End; }
                string bare = BareName(name);
                if (bare.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase)) await ExecuteSqlAsync(w, ps);
                else await CallFunctionAsync(w, bare, ps);
                w.Done(0xFE, more ? 0x01 : 0, 0, 0);
            }
            catch (Exception e)
            {
                Fail(w, e, 0xFE, false);
                return;
            }
        }
    }

    static string BareName(string name)
    {
        name = name.Replace("[", "").Replace("]", "").Replace("\"", "");
        return name.Substring(name.LastIndexOf('.') + 1);
    }

    // sp_executesql: statement, declarations, then the values.
    async Task ExecuteSqlAsync(TdsWriter w, List<Param> ps)
    {
        string statement = ps.Count > 0 ? Convert.ToString(ps[0].Value, CultureInfo.InvariantCulture) : "";
        string declarations = ps.Count > 1 ? Convert.ToString(ps[1].Value, CultureInfo.InvariantCulture) : "";
        var values = ps.Skip(2).ToList();
        var missing = values.FirstOrDefault(p => p.Default);
        if (missing != null)
            throw new SqlError(8178, $"The parameterized query '({declarations}){statement}' expects the parameter '{missing.Name}', which was not supplied.");
        var byName = new Dictionary<string, Param>(StringComparer.OrdinalIgnoreCase);
        foreach (var p in values) byName[p.Name.TrimStart('@')] = p;
        var numbers = new Dictionary<Param, int>();
        var args = new List<object>();
        string sql = ReplacePlaceholders(statement, name =>
        {
            if (!byName.TryGetValue(name, out var p)) return null;
            if (!numbers.TryGetValue(p, out int n))
            {
                args.Add(ToPgText(p.Value, null));
                numbers[p] = n = args.Count;
            }
            return "$" + n;
        });
        await using var cmd = NewCommand(sql);
        foreach (var a in args) cmd.Parameters.Add(new NpgsqlParameter { Value = a, NpgsqlDbType = NpgsqlDbType.Unknown });
        await using var reader = await ExecuteAsync(cmd);
        bool rows = false;
        do
        {
            if (reader.FieldCount > 0) { await WriteResultSetAsync(w, reader, 0xFF); rows = true; }
        } while (await reader.NextResultAsync());
        await reader.CloseAsync();
        if (!rows && reader.RecordsAffected >= 0) w.Done(0xFF, 0x11, 0xC3, reader.RecordsAffected);
    }

    /// <summary>Replaces each @name outside literals, quoted names and comments by what <paramref name="replace"/> gives (null: kept).</summary>
    static string ReplacePlaceholders(string s, Func<string, string> replace)
    {
        var sb = new StringBuilder();
        int i = 0;
        while (i < s.Length)
        {
            char c = s[i], next = i + 1 < s.Length ? s[i + 1] : '\0';
            int j;
            if (c is '\'' or '"')
            {
                j = i + 1;
                while (j < s.Length && !(s[j] == c && !(j + 1 < s.Length && s[j + 1] == c))) j += s[j] == c ? 2 : 1;
                j = Math.Min(j + 1, s.Length);
            }
            else if (c == '-' && next == '-')
            {
                j = s.IndexOf('\n', i);
                if (j < 0) j = s.Length;
            }
            else if (c == '/' && next == '*')
            {
                j = s.IndexOf("*/", i + 2, StringComparison.Ordinal);
                j = j < 0 ? s.Length : j + 2;
            }
            else if (c == '@' && (next == '@' || IsNameChar(next)))
            {
                j = i + (next == '@' ? 2 : 1);
                while (j < s.Length && IsNameChar(s[j])) j++;
                if (next != '@')
                {
                    string replacement = replace(s.Substring(i + 1, j - i - 1));
                    if (replacement != null) { sb.Append(replacement); i = j; continue; }
                }
            }
            else j = i + 1;
            sb.Append(s, i, j - i);
            i = j;
        }
        return sb.ToString();
    }

    static bool IsNameChar(char c) => char.IsLetterOrDigit(c) || c is '_' or '#';

    async Task<FunctionInfo> GetFunctionAsync(string name)
    {
        if (functions.TryGetValue(name, out var cached)) return cached;
        const string sql = @"
SELECT n.nspname, p.proname, p.proretset, rt.typname, rt.typtype::text, p.pronargdefaults,
       p.proargmodes::text[], p.proargnames,
       ARRAY(SELECT format('%I.%I', tn.nspname, t.typname) || '|' || t.typtype::text || '|' || t.typname
             FROM unnest(coalesce(p.proallargtypes, p.proargtypes::oid[])) WITH ORDINALITY a(oid, ord)
             JOIN pg_type t ON t.oid = a.oid JOIN pg_namespace tn ON tn.oid = t.typnamespace
             ORDER BY a.ord)
FROM pg_proc p JOIN pg_namespace n ON n.oid = p.pronamespace JOIN pg_type rt ON rt.oid = p.prorettype
WHERE lower(p.proname) = lower(@name) AND p.prokind = 'f' AND pg_function_is_visible(p.oid)
ORDER BY p.proname = lower(@name) DESC, p.oid LIMIT 1";
        await using var cmd = NewCommand(sql);
        cmd.Parameters.AddWithValue("name", name);
        await using var r = await ExecuteAsync(cmd);
        if (!await r.ReadAsync()) return null;
        var f = new FunctionInfo
        {
            Schema = r.GetString(0), Name = r.GetString(1), RetSet = r.GetBoolean(2),
            RetTypeName = r.GetString(3), RetTypType = r.GetString(4)[0],
        };
        int defaults = r.GetInt16(5);
        var modes = r.IsDBNull(6) ? null : r.GetFieldValue<string[]>(6);
        var names = r.IsDBNull(7) ? null : r.GetFieldValue<string[]>(7);
        var types = r.GetFieldValue<string[]>(8);
        for (int i = 0; i < types.Length; i++)
        {
            var t = types[i].Split('|');
            f.Args.Add(new FunctionArg
            {
                Name = names != null && i < names.Length ? names[i] : "",
                Mode = modes == null ? 'i' : modes[i][0],
                Cast = t[0], TypType = t[1][0], TypeName = t[2],
            });
        }
        var inputs = f.Args.Where(a => a.Mode is 'i' or 'b' or 'v').ToList();
        for (int i = inputs.Count - defaults; i < inputs.Count; i++) inputs[i].HasDefault = true;
        functions[name] = f;
        return f;
    }

    async Task CallFunctionAsync(TdsWriter w, string name, List<Param> ps)
    {
        var f = await GetFunctionAsync(name) ?? throw new SqlError(2812, $"Could not find stored procedure '{name}'.");
        var args = new List<string>();
        var values = new List<object>();
        var passed = new HashSet<FunctionArg>();
        foreach (var p in ps)
        {
            var a = f.Args.FirstOrDefault(x => x.Name.Equals(p.Name.TrimStart('@'), StringComparison.OrdinalIgnoreCase))
                ?? throw new SqlError(8145, $"{p.Name} is not a parameter for procedure {name}.");
            if (a.Mode is 'o' or 't' || p.Default) continue;
            values.Add(ToPgText(p.Value, a.TypeName));
            args.Add($"{Quote(a.Name)} => ${values.Count}" + (a.TypType == 'p' ? "" : "::" + a.Cast));
            passed.Add(a);
        }
        var absent = f.Args.FirstOrDefault(a => a.Mode is 'i' or 'b' or 'v' && !a.HasDefault && !passed.Contains(a));
        if (absent != null)
        {
            string pn = ps.FirstOrDefault(p => p.Name.TrimStart('@').Equals(absent.Name, StringComparison.OrdinalIgnoreCase))?.Name ?? "@" + absent.Name;
            throw new SqlError(201, $"Procedure or function '{name}' expects parameter '{pn}', which was not supplied.");
        }

        string call = $"{Quote(f.Schema)}.{Quote(f.Name)}({string.Join(", ", args)})";
        bool integer = f.RetTypeName is "int2" or "int4" or "int8";
        bool asRows = f.RetSet || f.HasOut || f.RetTypType == 'c' || f.RetTypeName == "record";
        await using var cmd = NewCommand((asRows ? "SELECT * FROM " : "SELECT ") + call);
        foreach (var v in values) cmd.Parameters.Add(new NpgsqlParameter { Value = v, NpgsqlDbType = NpgsqlDbType.Unknown });
        await using var reader = await ExecuteAsync(cmd);

        int status = 0;
        var returnValues = new TdsWriter();
        if (f.HasOut && !f.RetSet)
        {
            var (cols, rows) = await ReadAllAsync(reader);
            for (int i = 0; rows.Count > 0 && i < cols.Length; i++)
            {
                if (cols[i].Name.Equals("return_value", StringComparison.OrdinalIgnoreCase))
                {
                    status = rows[0][i] == null ? 0 : unchecked((int)Convert.ToInt64(rows[0][i]));
                    continue;
                }
                var p = ps.FirstOrDefault(x => x.ByRef && x.Name.TrimStart('@').Equals(cols[i].Name, StringComparison.OrdinalIgnoreCase));
                if (p != null) returnValues.ReturnValue(p.Ordinal, p.Name, cols[i], rows[0][i]);
            }
        }
        else if (asRows || !(integer || f.RetTypeName == "void"))
            await WriteResultSetAsync(w, reader, 0xFF);
        else if (integer && await reader.ReadAsync() && !reader.IsDBNull(0))
            status = unchecked((int)Convert.ToInt64(reader.GetValue(0)));
        await reader.CloseAsync();
        w.ReturnStatus(status);
        w.Bytes(returnValues.Ms.ToArray());
    }

    static string Quote(string identifier) => "\"" + identifier.Replace("\"", "\"\"") + "\"";

    /// <summary>A client value as the text PostgreSQL reads for the target type (null target: any).</summary>
    static object ToPgText(object v, string target)
    {
        var inv = CultureInfo.InvariantCulture;
        if (v is long or decimal or double)
        {
            if (target is "int2" or "int4" or "int8" && v is not long) v = Math.Truncate(Convert.ToDecimal(v));
            if (target == "bool") v = Convert.ToDecimal(v) != 0;
        }
        return v switch
        {
            null => DBNull.Value,
            bool b => b ? "1" : "0",
            double d => d.ToString("R", inv),
            DateTime dt => dt.ToString("yyyy-MM-dd HH:mm:ss.FFFFFFF", inv),
            DateTimeOffset o => o.ToString("yyyy-MM-dd HH:mm:ss.FFFFFFFzzz", inv),
            TimeSpan t => t.ToString("c", inv),
            byte[] bytes => "\\x" + Convert.ToHexString(bytes),
            _ => Convert.ToString(v, inv),
        };
    }

    // ---- transactions ----

    async Task TransactionManagerAsync(TdsWriter w, byte[] data)
    {
        var r = new TdsReader(data);
        r.SkipAllHeaders();
        int request = r.U16();
        try
        {
            switch (request)
            {
                case 5:     // TM_BEGIN_XACT
                    if (tx != null) throw new SqlError(50000, "A transaction is already open on this connection.");
                    var level = r.B() switch
                    {
                        1 => IsolationLevel.ReadUncommitted, 3 => IsolationLevel.RepeatableRead,
                        4 => IsolationLevel.Serializable, 5 => IsolationLevel.Snapshot, _ => IsolationLevel.ReadCommitted,
                    };
                    tx = await pg.BeginTransactionAsync(level);
                    txFailed = false;
                    txId = Interlocked.Increment(ref lastTxId);
                    w.EnvChangeBytes(8, BitConverter.GetBytes(txId), Array.Empty<byte>());
                    break;
                case 7:     // TM_COMMIT_XACT
                    if (tx == null) throw new SqlError(3902, "The COMMIT TRANSACTION request has no corresponding BEGIN TRANSACTION.");
                    if (txFailed)
                    {
                        await EndTransactionAsync(false);
                        w.EnvChangeBytes(10, Array.Empty<byte>(), BitConverter.GetBytes(txId));
                        throw new SqlError(3902, "The transaction was rolled back because of an earlier error; nothing was committed.");
                    }
                    try { await EndTransactionAsync(true); }
                    catch { w.EnvChangeBytes(10, Array.Empty<byte>(), BitConverter.GetBytes(txId)); throw; }
                    w.EnvChangeBytes(9, Array.Empty<byte>(), BitConverter.GetBytes(txId));
                    break;
                case 8:     // TM_ROLLBACK_XACT
                    await EndTransactionAsync(false);
                    w.EnvChangeBytes(10, Array.Empty<byte>(), BitConverter.GetBytes(txId));
                    break;
                default:
                    throw new SqlError(50000, "Transaction manager request " + request + " is not supported.");
            }
            w.Done(0xFD, 0, 0, 0);
        }
        catch (Exception e)
        {
            w.Error(e is SqlError se ? se.Number : 50000, 16, e is PostgresException pe ? pe.MessageText : e.Message);
            w.Done(0xFD, 0x02, 0, 0);
        }
    }

    async Task EndTransactionAsync(bool commit)
    {
        if (tx == null) return;
        var t = tx;
        tx = null;
        txFailed = false;
        try
        {
            if (commit) await t.CommitAsync();
            else await t.RollbackAsync();
        }
        finally { await t.DisposeAsync(); }
    }

    // ---- rows ----

    async Task WriteResultSetAsync(TdsWriter w, NpgsqlDataReader reader, byte doneToken)
    {
        var (cols, rows) = await ReadAllAsync(reader);
        w.ColMetadata(cols);
        foreach (var row in rows)
        {
            w.B(0xD1);
            for (int i = 0; i < cols.Length; i++) w.Value(cols[i], row[i]);
        }
        w.Done(doneToken, 0x11, 0xC1, rows.Count);
    }

    static async Task<(Col[], List<object[]>)> ReadAllAsync(NpgsqlDataReader r)
    {
        var cols = new Col[r.FieldCount];
        for (int i = 0; i < cols.Length; i++)
            cols[i] = new Col { Name = r.GetName(i), Oid = r.GetDataTypeOID(i), PgType = r.GetDataTypeName(i) };
        var rows = new List<object[]>();
        while (await r.ReadAsync())
        {
            var row = new object[cols.Length];
            for (int i = 0; i < cols.Length; i++) row[i] = r.IsDBNull(i) ? null : ReadValue(r, i, cols[i].Oid);
            rows.Add(row);
        }
        for (int i = 0; i < cols.Length; i++) ChooseType(cols[i], rows, i);
        return (cols, rows);
    }

    static object ReadValue(NpgsqlDataReader r, int i, uint oid)
    {
        switch (oid)
        {
            case 16: return r.GetBoolean(i);
            case 20: return r.GetInt64(i);
            case 21: return r.GetInt16(i);
            case 23: return r.GetInt32(i);
            case 26: return Convert.ToInt64(r.GetValue(i));
            case 700: return r.GetFloat(i);
            case 701: return r.GetDouble(i);
            case 790: case 1700: return r.GetDecimal(i);
            case 1082: case 1114: return r.GetFieldValue<DateTime>(i);
            case 1184: return r.GetFieldValue<DateTime>(i).ToLocalTime();
            case 2950: return r.GetGuid(i);
            case 17: return r.GetFieldValue<byte[]>(i);
        }
        object v = r.GetValue(i);
        if (v is TimeOnly t) return t.ToString("HH:mm:ss.FFFFFFF", CultureInfo.InvariantCulture);
        if (v is Array a) return "{" + string.Join(",", a.Cast<object>().Select(x => Convert.ToString(x, CultureInfo.InvariantCulture))) + "}";
        return Convert.ToString(v, CultureInfo.InvariantCulture);
    }

    static void ChooseType(Col c, List<object[]> rows, int i)
    {
        switch (c.Oid)
        {
            case 16: c.Type = 0x68; c.Len = 1; break;                         // BITN
            case 21: c.Type = 0x26; c.Len = 2; break;                         // INTN
            case 23: c.Type = 0x26; c.Len = 4; break;
            case 20: case 26: c.Type = 0x26; c.Len = 8; break;
            case 700: c.Type = 0x6D; c.Len = 4; break;                        // FLTN
            case 701: c.Type = 0x6D; c.Len = 8; break;
            case 790: c.Type = 0x6E; c.Len = 8; break;                        // MONEYN
            case 1082: case 1114: case 1184: c.Type = 0x6F; c.Len = 8; break; // DATETIMEN
            case 2950: c.Type = 0x24; c.Len = 16; break;                      // GUID
            case 1700:                                                        // DECIMALN
                c.Type = 0x6A;
                var m = Regex.Match(c.PgType, @"\((\d+),\s*(\d+)\)");
                if (m.Success) { c.Prec = byte.Parse(m.Groups[1].Value); c.Scale = byte.Parse(m.Groups[2].Value); }
                else
                {
                    c.Prec = 38;
                    c.Scale = (byte)rows.Where(row => row[i] != null).Select(row => decimal.GetBits((decimal)row[i])[3] >> 16 & 0xFF).DefaultIfEmpty(0).Max();
                }
                if (c.Prec > 38) c.Prec = 38;
                if (c.Scale > 28) c.Scale = 28;
                break;
            case 17:                                                          // VARBINARY
                c.Type = 0xA5;
                c.Max = rows.Any(row => row[i] is byte[] b && b.Length > 8000);
                break;
            default:                                                          // NVARCHAR
                c.Type = 0xE7;
                c.Max = rows.Any(row => row[i] is string s && s.Length > 4000);
                break;
        }
    }

    // ---- RPC parameters ----

    static Param ReadParam(TdsReader r, int ordinal)
    {
        var p = new Param { Ordinal = ordinal, Name = r.Utf16(r.B()) };
        byte status = r.B();
        p.ByRef = (status & 0x01) != 0;
        p.Default = (status & 0x02) != 0;
        p.Value = ReadTypedValue(r);
        return p;
    }

    static readonly DateTime Base1900 = new(1900, 1, 1);

    static object ReadTypedValue(TdsReader r)
    {
        byte t = r.B();
        switch (t)
        {
            case 0x1F: return null;
            case 0x30: return (long)r.B();
            case 0x32: return r.B() != 0;
            case 0x34: return (long)r.I16();
            case 0x38: return (long)r.I32();
            case 0x7F: return r.I64();
            case 0x3B: return (double)BitConverter.Int32BitsToSingle(r.I32());
            case 0x3E: return BitConverter.Int64BitsToDouble(r.I64());
            case 0x3C: return Money(r);
            case 0x7A: return r.I32() / 10000m;
            case 0x3D: return DateTime8(r);
            case 0x3A: return DateTime4(r);
            case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: case 0x24:
            {
                r.B();
                int len = r.B();
                if (len == 0) return null;
                return t switch
                {
                    0x26 => len switch { 1 => (long)r.B(), 2 => (long)r.I16(), 4 => (long)r.I32(), _ => r.I64() },
                    0x68 => r.B() != 0,
                    0x6D => len == 4 ? (double)BitConverter.Int32BitsToSingle(r.I32()) : BitConverter.Int64BitsToDouble(r.I64()),
                    0x6E => len == 4 ? r.I32() / 10000m : Money(r),
                    0x6F => len == 4 ? DateTime4(r) : DateTime8(r),
                    _ => new Guid(r.Bytes(16)),
                };
            }
            case 0x6A: case 0x6C: case 0x37: case 0x3F:
            {
                r.B(); r.B();
                int scale = r.B(), len = r.B();
                if (len == 0) return null;
                bool positive = r.B() == 1;
                var magnitude = new BigInteger(r.Bytes(len - 1), isUnsigned: true);
                string s = magnitude.ToString(CultureInfo.InvariantCulture).PadLeft(scale + 1, '0');
                if (scale > 0) s = s[..^scale] + "." + s[^scale..];
                if (!positive) s = "-" + s;
                return decimal.TryParse(s, NumberStyles.Number, CultureInfo.InvariantCulture, out var d) ? d : s;
            }
            case 0x28:
            {
                int len = r.B();
                return len == 0 ? null : new DateTime(1, 1, 1).AddDays(r.U24());
            }
            case 0x29: case 0x2A: case 0x2B:
            {
                int scale = r.B(), len = r.B();
                if (len == 0) return null;
                int timeLen = scale <= 2 ? 3 : scale <= 4 ? 4 : 5;
                long units = 0;
                for (int i = 0; i < timeLen; i++) units |= (long)r.B() << (8 * i);
                long ticks = units * (long)Math.Pow(10, 7 - scale);
                if (t == 0x29) return TimeSpan.FromTicks(ticks);
                var dt = new DateTime(1, 1, 1).AddDays(r.U24()).AddTicks(ticks);
                if (t == 0x2A) return dt;
                short offset = r.I16();
                return new DateTimeOffset(dt.AddMinutes(offset), TimeSpan.FromMinutes(offset));
            }
            case 0xA7: case 0xAF: case 0xE7: case 0xEF: case 0xA5: case 0xAD:
            {
                int max = r.U16();
                if (t is not (0xA5 or 0xAD)) r.Bytes(5);   // collation
                byte[] data;
                if (max == 0xFFFF) data = r.Plp();
                else { int len = r.U16(); data = len == 0xFFFF ? null : r.Bytes(len); }
                if (data == null) return null;
                return t switch
                {
                    0xE7 or 0xEF => Encoding.Unicode.GetString(data),
                    0xA7 or 0xAF => Encoding.GetEncoding(1252).GetString(data),
                    _ => data,
                };
            }
            case 0x23: case 0x63: case 0x22:
            {
                r.I32();
                if (t != 0x22) r.Bytes(5);
                int len = r.I32();
                if (len == -1) return null;
                var data = r.Bytes(len);
                return t switch { 0x63 => Encoding.Unicode.GetString(data), 0x23 => Encoding.GetEncoding(1252).GetString(data), _ => data };
            }
            case 0xF1:
            {
                if (r.B() != 0) { r.Utf16(r.B()); r.Utf16(r.B()); r.Utf16(r.U16()); }
                var data = r.Plp();
                return data == null ? null : Encoding.Unicode.GetString(data);
            }
            default:
                throw new SqlError(50000, $"Parameters of TDS type 0x{t:X2} are not supported.");
        }
    }

    static decimal Money(TdsReader r)
    {
        long high = r.I32();
        long low = (uint)r.I32();
        return ((high << 32) | low) / 10000m;
    }

    static DateTime DateTime8(TdsReader r)
    {
        int days = r.I32();
        uint ticks300 = (uint)r.I32();
        return Base1900.AddDays(days).AddMilliseconds(Math.Round(ticks300 * 10 / 3.0));
    }

    static DateTime DateTime4(TdsReader r) => Base1900.AddDays(r.U16()).AddMinutes(r.U16());
}

/// <summary>Reads the little-endian fields of a client message.</summary>
sealed class TdsReader(byte[] d)
{
    public int Pos;
    public bool End => Pos >= d.Length;
    public byte Peek() => d[Pos];
    public byte B() => d[Pos++];
    public int U16() { int v = d[Pos] | d[Pos + 1] << 8; Pos += 2; return v; }
    public short I16() => (short)U16();
    public int U24() { int v = d[Pos] | d[Pos + 1] << 8 | d[Pos + 2] << 16; Pos += 3; return v; }
    public int I32() { int v = BinaryPrimitives.ReadInt32LittleEndian(d.AsSpan(Pos)); Pos += 4; return v; }
    public long I64() { long v = BinaryPrimitives.ReadInt64LittleEndian(d.AsSpan(Pos)); Pos += 8; return v; }
    public byte[] Bytes(int n) { var v = d.AsSpan(Pos, n).ToArray(); Pos += n; return v; }
    public string Utf16(int chars) { var v = Encoding.Unicode.GetString(d, Pos, chars * 2); Pos += chars * 2; return v; }

    public void SkipAllHeaders()
    {
        if (d.Length >= 4) { int total = BinaryPrimitives.ReadInt32LittleEndian(d); if (total >= 4 && total <= d.Length) Pos += total; }
    }

    public byte[] Plp()
    {
        long total = I64();
        if (total == -1) return null;
        var ms = new MemoryStream();
        for (int n = I32(); n != 0; n = I32()) ms.Write(Bytes(n));
        return ms.ToArray();
    }
}

/// <summary>Writes the tokens of a server reply.</summary>
sealed class TdsWriter
{
    static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
    static readonly DateTime Base1900 = new(1900, 1, 1);
    public readonly MemoryStream Ms = new();

    public void B(byte v) => Ms.WriteByte(v);
    public void Bytes(byte[] b) => Ms.Write(b);
    public void U16(int v) { B((byte)v); B((byte)(v >> 8)); }
    public void I32(int v) { Span<byte> s = stackalloc byte[4]; BinaryPrimitives.WriteInt32LittleEndian(s, v); Ms.Write(s); }
    public void I64(long v) { Span<byte> s = stackalloc byte[8]; BinaryPrimitives.WriteInt64LittleEndian(s, v); Ms.Write(s); }
    public void Utf16(string s) => Bytes(Encoding.Unicode.GetBytes(s));
    public void BVarChar(string s) { B((byte)s.Length); Utf16(s); }

    public void Done(byte token, int status, int curCmd, long rows) { B(token); U16(status); U16(curCmd); I64(rows); }

    public void ReturnStatus(int v) { B(0x79); I32(v); }

    public void Error(int number, byte severity, string message)
    {
        const string server = "SqlServerStandIn";
        if (message.Length > 4000) message = message[..4000];
        B(0xAA);
        U16(4 + 1 + 1 + 2 + message.Length * 2 + 1 + server.Length * 2 + 1 + 4);
        I32(number); B(1); B(severity);
        U16(message.Length); Utf16(message);
        BVarChar(server);
        BVarChar("");
        I32(1);
    }

    public void EnvChange(byte type, string newValue, string oldValue)
    {
        B(0xE3); U16(1 + 1 + newValue.Length * 2 + 1 + oldValue.Length * 2); B(type);
        BVarChar(newValue); BVarChar(oldValue);
    }

    public void EnvChangeBytes(byte type, byte[] newValue, byte[] oldValue)
    {
        B(0xE3); U16(1 + 1 + newValue.Length + 1 + oldValue.Length); B(type);
        B((byte)newValue.Length); Bytes(newValue); B((byte)oldValue.Length); Bytes(oldValue);
    }

    public void LoginAck(uint tdsVersion)
    {
        const string program = "Microsoft SQL Server";
        B(0xAD); U16(1 + 4 + 1 + program.Length * 2 + 4);
        B(1);
        B((byte)(tdsVersion >> 24)); B((byte)(tdsVersion >> 16)); B((byte)(tdsVersion >> 8)); B((byte)tdsVersion);
        BVarChar(program);
        B(16); B(0); B(0x07); B(0xD0);
    }

    public void ColMetadata(Col[] cols)
    {
        B(0x81); U16(cols.Length);
        foreach (var c in cols)
        {
            I32(0); U16(0x0001);      // user type; flags: nullable
            TypeInfo(c);
            BVarChar(c.Name.Length > 128 ? c.Name[..128] : c.Name);
        }
    }

    public void ReturnValue(int ordinal, string name, Col c, object v)
    {
        B(0xAC); U16(ordinal); BVarChar(name); B(0x01); I32(0); U16(0x0001);
        TypeInfo(c);
        Value(c, v);
    }

    void TypeInfo(Col c)
    {
        B(c.Type);
        switch (c.Type)
        {
            case 0x6A: B(17); B(c.Prec); B(c.Scale); break;
            case 0xE7: U16(c.Max ? 0xFFFF : 8000); Bytes(Collation); break;
            case 0xA5: U16(c.Max ? 0xFFFF : 8000); break;
            default: B((byte)c.Len); break;
        }
    }

    public void Value(Col c, object v)
    {
        if (v == null)
        {
            if (c.Type is 0xE7 or 0xA5) { if (c.Max) I64(-1); else U16(0xFFFF); }
            else B(0);
            return;
        }
        switch (c.Type)
        {
            case 0x26:
                B((byte)c.Len);
                long n = Convert.ToInt64(v);
                for (int i = 0; i < c.Len; i++) B((byte)(n >> (8 * i)));
                break;
            case 0x68: B(1); B((byte)((bool)v ? 1 : 0)); break;
            case 0x6D:
                B((byte)c.Len);
                if (c.Len == 4) I32(BitConverter.SingleToInt32Bits((float)v)); else I64(BitConverter.DoubleToInt64Bits((double)v));
                break;
            case 0x6A:
            {
                decimal d = Math.Round((decimal)v, c.Scale);
                string s = Math.Abs(d).ToString(CultureInfo.InvariantCulture);
                int dot = s.IndexOf('.');
                string whole = dot < 0 ? s : s[..dot], fraction = dot < 0 ? "" : s[(dot + 1)..];
                fraction = fraction.Length >= c.Scale ? fraction[..c.Scale] : fraction.PadRight(c.Scale, '0');
                var magnitude = BigInteger.Parse(whole + fraction, CultureInfo.InvariantCulture).ToByteArray(isUnsigned: true);
                B(17); B((byte)(d < 0 ? 0 : 1));
                var bytes = new byte[16];
                magnitude.CopyTo(bytes, 0);
                Bytes(bytes);
                break;
            }
            case 0x6E:
            {
                long units = (long)Math.Round((decimal)v * 10000m);
                B(8); I32((int)(units >> 32)); I32((int)units);
                break;
            }
            case 0x6F:
            {
                var dt = (DateTime)v;
                if (dt < new DateTime(1753, 1, 1)) dt = new DateTime(1753, 1, 1);
                int days = (dt.Date - Base1900).Days;
                long ticks300 = (long)Math.Round((dt - dt.Date).Ticks * 300.0 / TimeSpan.TicksPerSecond);
                if (ticks300 >= 300L * 86400) { if (days < 2958463) { days++; ticks300 = 0; } else ticks300 = 300L * 86400 - 1; }
                B(8); I32(days); I32((int)ticks300);
                break;
            }
            case 0x24: B(16); Bytes(((Guid)v).ToByteArray()); break;
            case 0xE7: case 0xA5:
            {
                var data = v as byte[] ?? Encoding.Unicode.GetBytes((string)v);
                if (c.Max)
                {
                    I64(data.Length);
                    if (data.Length > 0) { I32(data.Length); Bytes(data); }
                    I32(0);
                }
                else { U16(data.Length); Bytes(data); }
                break;
            }
        }
    }
}
