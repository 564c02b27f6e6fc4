// A stand-in for SQL Server, not SQL Server itself: these machines have none. It speaks just enough
// TDS for System.Data.SqlClient to log in (no encryption, any login) and run the two catalog queries
// of GenerateTool.DB.MSSqlDBSchema, and computes its answers from one JSON file a database, named
// after the file. Usage: SqlServer.exe [port] Database.json...  (port 1433 unless given)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web.Script.Serialization;

namespace SqlServer
{
    public class Database
    {
        public List<AliasType> Types { get; set; } = new List<AliasType>();
        public List<DbObject> Objects { get; set; } = new List<DbObject>();
    }

    public class AliasType
    {
        public string Name { get; set; }
        public string BaseType { get; set; }
    }

    /// <summary>A row of sys.objects; Type is "U" for a user table, "V" for a view.</summary>
    public class DbObject
    {
        public string Name { get; set; }
        public string Type { get; set; }
        public string Description { get; set; }
        public List<DbColumn> Columns { get; set; } = new List<DbColumn>();
    }

    /// <summary>A row of sys.columns. MaxLength is in bytes as there; KeyOrdinal is the position in the primary key, 0 outside it.</summary>
    public class DbColumn
    {
        public string Name { get; set; }
        public string Type { get; set; }
        public int MaxLength { get; set; }
        public bool IsNullable { get; set; }
        public bool IsIdentity { get; set; }
        public int KeyOrdinal { get; set; }
        public string Description { get; set; }
    }

    public static class Server
    {
        const byte NVarChar = 0xE7, IntN = 0x26, BitN = 0x68;

        static void Main(string[] args)
        {
            int port = args.Length > 0 && int.TryParse(args[0], out int p) ? p : 1433;
            Start(port, args.Where(a => a.EndsWith(".json")));
            Console.WriteLine("listening on 127.0.0.1:" + port);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>Listens on 127.0.0.1 (port 0: any free one) and serves each connection on its own thread.</summary>
        public static TcpListener Start(int port, IEnumerable<string> databaseFiles)
        {
            var databases = databaseFiles.ToDictionary(f => Path.GetFileNameWithoutExtension(f),
                f => new JavaScriptSerializer().Deserialize<Database>(File.ReadAllText(f)), StringComparer.OrdinalIgnoreCase);
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() => Serve(client, databases)) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        static void Serve(TcpClient client, Dictionary<string, Database> databases)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                Database database = null;
                try
                {
                    while (true)
                    {
                        byte type;
                        byte[] message = ReadMessage(stream, out type);
                        if (type == 0x12)
                            Send(stream, PreLoginResponse());
                        else if (type == 0x10)
                        {
                            // LOGIN7: the database is at offset 68, its length in characters at 70; none means the default.
                            int offset = BitConverter.ToUInt16(message, 68), length = BitConverter.ToUInt16(message, 70);
                            string name = length == 0 ? databases.Keys.First() : Encoding.Unicode.GetString(message, offset, length * 2);
                            if (!databases.TryGetValue(name, out database))
                            {
                                Send(stream, Error(4060, 11, $"Cannot open database \"{name}\" requested by the login. The login failed."));
                                return;
                            }
                            Send(stream, LoginResponse(name));
                        }
                        else if (type == 0x01)
                        {
                            // SQL batch: ALL_HEADERS, led by its own length, then the text.
                            int headers = BitConverter.ToInt32(message, 0);
                            Send(stream, Answer(database, Encoding.Unicode.GetString(message, headers, message.Length - headers)));
                        }
                    }
                }
                catch (IOException)
                {
                }
            }
        }

        static byte[] ReadMessage(Stream stream, out byte type)
        {
            var message = new MemoryStream();
            byte[] header;
            do
            {
                header = ReadExactly(stream, 8);
                byte[] body = ReadExactly(stream, (header[2] << 8 | header[3]) - 8);
                message.Write(body, 0, body.Length);
            } while ((header[1] & 0x01) == 0);
            type = header[0];
            return message.ToArray();
        }

        static byte[] ReadExactly(Stream stream, int count)
        {
            byte[] buffer = new byte[count];
            for (int read = 0, n; read < count; read += n)
                if ((n = stream.Read(buffer, read, count - read)) == 0)
                    throw new EndOfStreamException();
            return buffer;
        }

        /// <summary>Sends a tabular result in packets of at most 4096 bytes, the size the client reads before any other is agreed.</summary>
        static void Send(Stream stream, byte[] data)
        {
            int offset = 0;
            byte packetId = 1;
            do
            {
                int length = Math.Min(4096 - 8, data.Length - offset);
                bool last = offset + length == data.Length;
                stream.Write(new byte[] { 0x04, (byte)(last ? 0x01 : 0x00), (byte)((length + 8) >> 8), (byte)(length + 8), 0, 0, packetId++, 0 }, 0, 8);
                stream.Write(data, offset, length);
                offset += length;
            } while (offset < data.Length);
        }

        static byte[] PreLoginResponse()
        {
            // VERSION, ENCRYPTION (2: not supported), INSTOPT and MARS, each as token, offset and length, then their data.
            return new byte[] { 0, 0, 21, 0, 6, 1, 0, 27, 0, 1, 2, 0, 28, 0, 1, 4, 0, 29, 0, 1, 0xFF, 15, 0, 0x07, 0xD0, 0, 0, 2, 0, 0 };
        }

        static byte[] LoginResponse(string database)
        {
            var tokens = new Tokens();
            // ENVCHANGE: the database of the login.
            tokens.Token(0xE3, t => { t.Write((byte)1); t.BVarChar(database); t.BVarChar("master"); });
            // LOGINACK: T-SQL, TDS 7.4, the program's name and version.
            tokens.Token(0xAD, t => { t.Write((byte)1); t.Write(new byte[] { 0x74, 0, 0, 4 }); t.BVarChar("SqlServer stand-in"); t.Write(new byte[] { 15, 0, 0x07, 0xD0 }); });
            tokens.Done(0, 0, 0);
            return tokens.ToArray();
        }

        static byte[] Error(int number, byte severity, string message)
        {
            var tokens = new Tokens();
            tokens.Token(0xAA, t =>
            {
                t.Write(number);
                t.Write((byte)1);
                t.Write(severity);
                t.Write((ushort)message.Length);
                t.Write(Encoding.Unicode.GetBytes(message));
                t.BVarChar("localhost");
                t.BVarChar("");
                t.Write(1);
            });
            tokens.Done(0x02, 0, 0);
            return tokens.ToArray();
        }

        static byte[] Answer(Database database, string sql)
        {
            // A query is known by the catalog view it reads first.
            Match from = Regex.Match(sql, @"\bFROM\s+sys\.(\w+)", RegexOptions.IgnoreCase);
            var objects = database.Objects.OrderBy(o => o.Name, StringComparer.OrdinalIgnoreCase);
            if (from.Groups[1].Value == "objects")
            {
                // name, type (char(2)) and MS_Description of each user table and view.
                return Result(new[] { NVarChar, NVarChar, NVarChar },
                    objects.Select(o => new object[] { o.Name, o.Type.PadRight(2), o.Description }));
            }
            if (from.Groups[1].Value == "columns")
            {
                // object, column, type and base type names, is_user_defined, max_length, is_nullable, is_identity,
                // key_ordinal (null outside the key) and MS_Description, in object and column order.
                return Result(new[] { NVarChar, NVarChar, NVarChar, NVarChar, BitN, IntN, BitN, BitN, IntN, NVarChar },
                    objects.SelectMany(o => o.Columns.Select(c =>
                    {
                        AliasType alias = database.Types.FirstOrDefault(t => t.Name == c.Type);
                        return new object[] { o.Name, c.Name, c.Type, alias?.BaseType ?? c.Type, alias != null, c.MaxLength,
                            c.IsNullable, c.IsIdentity, c.KeyOrdinal == 0 ? (object)null : c.KeyOrdinal, c.Description };
                    })));
            }
            return Error(208, 16, "Invalid object name '" + from.Value + "'.");
        }

        /// <summary>COLMETADATA, a ROW for each row, then DONE with the count.</summary>
        static byte[] Result(byte[] types, IEnumerable<object[]> rows)
        {
            var tokens = new Tokens();
            tokens.Write((byte)0x81);
            tokens.Write((ushort)types.Length);
            for (int i = 0; i < types.Length; i++)
            {
                tokens.Write(0);
                tokens.Write((ushort)0x0001);
                tokens.Write(types[i]);
                if (types[i] == NVarChar)
                    tokens.Write(new byte[] { 0x40, 0x1F, 0x09, 0x04, 0xD0, 0x00, 0x34 });
                else
                    tokens.Write((byte)(types[i] == BitN ? 1 : 4));
                tokens.BVarChar("");
            }
            int count = 0;
            foreach (object[] row in rows)
            {
                tokens.Write((byte)0xD1);
                for (int i = 0; i < types.Length; i++)
                {
                    object value = row[i];
                    if (types[i] == NVarChar)
                    {
                        byte[] text = value == null ? null : Encoding.Unicode.GetBytes((string)value);
                        tokens.Write((ushort)(text == null ? 0xFFFF : text.Length));
                        if (text != null)
                            tokens.Write(text);
                    }
                    else if (value == null)
                        tokens.Write((byte)0);
                    else
                    {
                        tokens.Write((byte)(types[i] == BitN ? 1 : 4));
                        if (types[i] == BitN)
                            tokens.Write((bool)value);
                        else
                            tokens.Write((int)value);
                    }
                }
                count++;
            }
            tokens.Done(0x10, 0xC1, count);
            return tokens.ToArray();
        }

        class Tokens : BinaryWriter
        {
            public Tokens() : base(new MemoryStream(), Encoding.Unicode) { }

            public void BVarChar(string value)
            {
                Write((byte)value.Length);
                Write(Encoding.Unicode.GetBytes(value));
            }

            /// <summary>A token whose body is led by its length in two bytes.</summary>
            public void Token(byte token, Action<Tokens> body)
            {
                var inner = new Tokens();
                body(inner);
                byte[] bytes = inner.ToArray();
                Write(token);
                Write((ushort)bytes.Length);
                Write(bytes);
            }

            public void Done(ushort status, ushort command, long count)
            {
                Write((byte)0xFD);
                Write(status);
                Write(command);
                Write(count);
            }

            public byte[] ToArray() => ((MemoryStream)BaseStream).ToArray();
        }
    }
}
