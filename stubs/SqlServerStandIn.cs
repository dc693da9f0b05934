// SQL Server stand-in (stubs/, not SQL Server): a TDS listener on 127.0.0.1:1433 that serves Mono's SqlClient
// and hands each statement, with its parameters bound by name, to SQLite in memory, loaded from the given SQL files.
using System.Net;
using System.Net.Sockets;
using System.Text;
using Microsoft.Data.Sqlite;

class SqlServerStandIn
{
  static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
  static readonly byte[] Version = { 15, 0, 0x07, 0xD0 };

  readonly private SqliteConnection _Db = new SqliteConnection("Data Source=:memory:");
  readonly private string _User;
  readonly private string _Password;

  public SqlServerStandIn(IEnumerable<string> sqlFiles, string user, string password)
  {
    _User = user;
    _Password = password;
    _Db.Open();
    foreach (var file in sqlFiles)
    {
      using var cmd = _Db.CreateCommand();
      cmd.CommandText = File.ReadAllText(file);
      cmd.ExecuteNonQuery();
    }
  }

  public async Task Run()
  {
    var listener = new TcpListener(IPAddress.Loopback, 1433);
    listener.Start();
    while (true)
    {
      var client = await listener.AcceptTcpClientAsync();
      _ = Task.Run(() => Serve(client));
    }
  }

  private void Serve(TcpClient client)
  {
    using (client)
    using (var s = client.GetStream())
    {
      try
      {
        while (true)
        {
          // Only the four packet types below are answered; any other type, though SQL Server
          // handles more, ends the connection through the catch below.
          var (type, m) = ReadMessage(s);
          var reply = type switch
          {
            0x12 => PreloginReply()
            , 0x10 => LoginReply(m)
            , 0x03 => Execute(ReadRpc(m, out var ps), ps, true)
            , 0x01 => Execute(Encoding.Unicode.GetString(m, BitConverter.ToInt32(m), m.Length - BitConverter.ToInt32(m)), [], false)
            , _ => throw new NotSupportedException($"packet type 0x{type:X2}")
          };
          Send(s, reply);
        }
      }
      catch (EndOfStreamException) { }
      catch (Exception e)
      {
        Console.WriteLine($"sql: closing the connection: {e.Message}");
      }
    }
  }

  private static (byte, byte[]) ReadMessage(Stream s)
  {
    var message = new MemoryStream();
    var header = new byte[8];
    do
    {
      s.ReadExactly(header);
      var body = new byte[(header[2] << 8 | header[3]) - 8];
      s.ReadExactly(body);
      message.Write(body);
    } while ((header[1] & 0x01) == 0);
    return (header[0], message.ToArray());
  }

  private static void Send(Stream s, byte[] data)
  {
    int at = 0;
    byte id = 0;
    do
    {
      int n = Math.Min(4096 - 8, data.Length - at);
      bool last = at + n == data.Length;
      s.Write([0x04, (byte)(last ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), 0, 0, ++id, 0]);
      s.Write(data, at, n);
      at += n;
    } while (at < data.Length);
  }

  private static byte[] PreloginReply()
  {
    // VERSION, ENCRYPTION (0x02: not supported, so no TLS), INSTOPT, THREADID, MARS
    (byte, byte[])[] options = [(0, [.. Version, 0, 0]), (1, [2]), (2, [0]), (3, []), (4, [0])];
    var m = new MemoryStream();
    int offset = options.Length * 5 + 1;
    foreach (var (option, data) in options)
    {
      m.Write([option, (byte)(offset >> 8), (byte)offset, 0, (byte)data.Length]);
      offset += data.Length;
    }
    m.WriteByte(0xFF);
    foreach (var (_, data) in options)
      m.Write(data);
    return m.ToArray();
  }

  private byte[] LoginReply(byte[] m)
  {
    string user = Login7Field(m, 40, false), password = Login7Field(m, 44, true), database = Login7Field(m, 68, false);
    // A wrong user or password ends the connection with no reply, whereas SQL Server first answers
    // with a login-failed error.
    if (user != _User || password != _Password)
      throw new UnauthorizedAccessException($"login failed for '{user}'");
    Console.WriteLine($"sql: login '{user}' to '{database}'");

    var reply = new MemoryStream();
    var w = new BinaryWriter(reply);
    // Any database name is accepted, and every one of them reaches the same SQLite database,
    // whereas SQL Server refuses a database that does not exist.
    EnvChange(w, 1, BVarchar(database), BVarchar("master"));
    EnvChange(w, 7, [5, .. Collation], [0]);
    EnvChange(w, 4, BVarchar("4096"), BVarchar("4096"));
    var program = BVarchar("SelvaTor SQL Server stand-in");
    w.Write((byte)0xAD);
    w.Write((ushort)(1 + 4 + program.Length + 4));
    w.Write((byte)1);
    w.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
    w.Write(program);
    w.Write(Version);
    Done(w, 0xFD, 0, 0);
    return reply.ToArray();
  }

  // A LOGIN7 field: offset and length in characters; a password's bytes are XORed with 0xA5 and nibble-swapped.
  private static string Login7Field(byte[] m, int at, bool password)
  {
    int offset = BitConverter.ToUInt16(m, at), chars = BitConverter.ToUInt16(m, at + 2);
    var bytes = m.Skip(offset).Take(chars * 2)
      .Select(b => password ? (byte)((b ^ 0xA5) << 4 | (b ^ 0xA5) >> 4) : b)
      .ToArray();
    return Encoding.Unicode.GetString(bytes);
  }

  // sp_executesql: the statement, its declarations, then the @named values.
  private static string ReadRpc(byte[] m, out List<(string, object?)> ps)
  {
    var r = new BinaryReader(new MemoryStream(m));
    r.ReadBytes(r.ReadInt32() - 4);
    var nameLength = r.ReadUInt16();
    r.ReadBytes(nameLength == 0xFFFF ? 2 : nameLength * 2);
    r.ReadUInt16();
    var all = new List<(string, object?)>();
    while (r.BaseStream.Position < m.Length)
    {
      var name = Encoding.Unicode.GetString(r.ReadBytes(r.ReadByte() * 2));
      r.ReadByte();
      all.Add((name, ReadValue(r)));
    }
    ps = all.Skip(2).ToList();
    return (string)all[0].Item2!;
  }

  private static object? ReadValue(BinaryReader r)
  {
    var type = r.ReadByte();
    if (type == 0x26)
    {
      r.ReadByte();
      return r.ReadByte() switch { 0 => null, 1 => r.ReadByte(), 2 => r.ReadInt16(), 4 => r.ReadInt32(), _ => r.ReadInt64() };
    }
    // Only integer and Unicode string parameters are read; any other type ends the connection,
    // though SQL Server accepts many more.
    if (type != 0xE7)
      throw new NotSupportedException($"parameter type 0x{type:X2}");
    var max = r.ReadUInt16();
    r.ReadBytes(5);
    if (max != 0xFFFF)
    {
      var length = r.ReadUInt16();
      return length == 0xFFFF ? null : Encoding.Unicode.GetString(r.ReadBytes(length));
    }
    if (r.ReadUInt64() == ulong.MaxValue)
      return null;
    var text = new MemoryStream();
    for (int chunk; (chunk = r.ReadInt32()) > 0; )
      text.Write(r.ReadBytes(chunk));
    return Encoding.Unicode.GetString(text.ToArray());
  }

  // For the dealer gateway stand-in: whether the dealer's database holds a ticket of this number.
  public bool HasTicket(string number)
  {
    lock (_Db)
    {
      using var cmd = _Db.CreateCommand();
      cmd.CommandText = "select count(*) from SCCalls where CallNumber = $number";
      cmd.Parameters.AddWithValue("$number", number);
      return (long)cmd.ExecuteScalar()! > 0;
    }
  }

  private byte[] Execute(string sql, List<(string, object?)> ps, bool rpc)
  {
    Console.WriteLine($"sql: {sql.Trim()} [{string.Join(", ", ps.Select(p => $"{p.Item1}={p.Item2}"))}]");
    var reply = new MemoryStream();
    var w = new BinaryWriter(reply);
    long rows = 0;
    lock (_Db)
    {
      using var cmd = _Db.CreateCommand();
      cmd.CommandText = sql;
      foreach (var (name, value) in ps)
        cmd.Parameters.AddWithValue(name, value ?? DBNull.Value);
      using var r = cmd.ExecuteReader();
      if (r.FieldCount > 0)
      {
        // Each column is described to the client only as a 4-byte integer or as Unicode text,
        // whatever its SQLite type, whereas SQL Server reports each column's own type.
        var ints = Enumerable.Range(0, r.FieldCount)
          .Select(i => r.GetDataTypeName(i).StartsWith("int", StringComparison.OrdinalIgnoreCase))
          .ToArray();
        w.Write((byte)0x81);
        w.Write((ushort)r.FieldCount);
        for (int i = 0; i < r.FieldCount; i++)
        {
          w.Write(0u);
          w.Write((ushort)0x0001);
          if (ints[i])
            w.Write(new byte[] { 0x26, 4 });
          else
          {
            w.Write((byte)0xE7);
            w.Write((ushort)8000);
            w.Write(Collation);
          }
          w.Write(BVarchar(r.GetName(i)));
        }
        for (; r.Read(); rows++)
        {
          w.Write((byte)0xD1);
          for (int i = 0; i < r.FieldCount; i++)
          {
            if (ints[i])
            {
              w.Write((byte)(r.IsDBNull(i) ? 0 : 4));
              if (!r.IsDBNull(i))
                w.Write(r.GetInt32(i));
            }
            else if (r.IsDBNull(i))
              w.Write((ushort)0xFFFF);
            else
            {
              var text = Encoding.Unicode.GetBytes(r.GetString(i));
              w.Write((ushort)text.Length);
              w.Write(text);
            }
          }
        }
      }
      else
        rows = r.RecordsAffected;
    }
    if (rpc)
    {
      Done(w, 0xFF, 0x10, rows);
      w.Write((byte)0x79);
      w.Write(0);
      Done(w, 0xFE, 0, 0);
    }
    else
      Done(w, 0xFD, 0x10, rows);
    return reply.ToArray();
  }

  private static byte[] BVarchar(string v) => [(byte)v.Length, .. Encoding.Unicode.GetBytes(v)];

  private static void EnvChange(BinaryWriter w, byte type, byte[] newValue, byte[] oldValue)
  {
    w.Write((byte)0xE3);
    w.Write((ushort)(1 + newValue.Length + oldValue.Length));
    w.Write(type);
    w.Write(newValue);
    w.Write(oldValue);
  }

  private static void Done(BinaryWriter w, byte token, ushort status, long rows)
  {
    w.Write(token);
    w.Write(status);
    w.Write((ushort)0);
    w.Write((ulong)rows);
  }
}
