// Stand-in for SQL Server, which can't be had on these machines: a small TDS server that
// Mono's managed System.Data.SqlClient talks to. It answers PRELOGIN (no encryption), LOGIN7,
// SQL batches, RPC sp_executesql and ATTENTION, and hands the SQL to SQLite in one database
// file, rewriting the few T-SQL forms that SQLite lacks.
// Usage: mono SqlServer.exe PORT DATABASE_FILE [SCHEMA_FILE]
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Mono.Data.Sqlite;

namespace SqlServer
{
    enum Kind { Int1, Int2, Int4, Int8, Bit, DateTime, Float, NVarChar }

    class Program
    {
        static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        const int PacketSize = 4096;
        static SqliteConnection db;
        static readonly object dbLock = new object();

        static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: SqlServer.exe PORT DATABASE_FILE [SCHEMA_FILE]");
                return 2;
            }
            bool isNew = !File.Exists(args[1]);
            db = new SqliteConnection("Data Source=" + args[1] + ";Version=3");
            db.Open();
            if (isNew && args.Length > 2)
            {
                foreach (string statement in Split(Translate(File.ReadAllText(args[2]))))
                {
                    using (SqliteCommand cmd = db.CreateCommand())
                    {
                        cmd.CommandText = statement;
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            // Listens on the loopback address only, whereas SQL Server can also accept connections
            // from other machines.
            TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
            listener.Start();
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:{0}", args[0]);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                Thread thread = new Thread(() => Serve(client));
                thread.IsBackground = true;
                thread.Start();
            }
        }

        static void Serve(TcpClient client)
        {
            try
            {
                using (client)
                using (NetworkStream stream = client.GetStream())
                {
                    byte type;
                    byte[] message;
                    while ((message = ReadMessage(stream, out type)) != null)
                    {
                        Tds w = new Tds();
                        switch (type)
                        {
                            case 0x12: PreLogin(w); break;
                            case 0x10: Login(w, message); break;
                            case 0x01: Run(w, Encoding.Unicode.GetString(message, U32(message, 0), message.Length - U32(message, 0)), null, false); break;
                            case 0x03: Rpc(w, message); break;
                            // ATTENTION is answered at once and stops nothing, because a
                            // connection's requests are handled one after another. SQL Server
                            // instead cancels the batch that is running.
                            case 0x06: Done(w, 0xFD, 0x20, 0); break;
                            default: Error(w, "Unsupported TDS packet type " + type); Done(w, 0xFD, 0x02, 0); break;
                        }
                        Send(stream, w.ToArray());
                    }
                }
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
        }

        #region Packets
        static byte[] ReadMessage(Stream stream, out byte type)
        {
            MemoryStream message = new MemoryStream();
            byte[] header = new byte[8];
            type = 0;
            while (true)
            {
                if (!ReadExactly(stream, header, 8)) return null;
                type = header[0];
                byte[] body = new byte[((header[2] << 8) | header[3]) - 8];
                if (!ReadExactly(stream, body, body.Length)) return null;
                message.Write(body, 0, body.Length);
                if ((header[1] & 0x01) != 0) return message.ToArray();
            }
        }

        static bool ReadExactly(Stream stream, byte[] buffer, int count)
        {
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(buffer, read, count - read);
                if (n <= 0) return false;
                read += n;
            }
            return true;
        }

        static void Send(Stream stream, byte[] payload)
        {
            int offset = 0;
            byte packetId = 1;
            do
            {
                int size = Math.Min(PacketSize - 8, payload.Length - offset);
                bool last = offset + size == payload.Length;
                byte[] packet = new byte[size + 8];
                packet[0] = 0x04;
                packet[1] = (byte)(last ? 0x01 : 0x00);
                packet[2] = (byte)((size + 8) >> 8);
                packet[3] = (byte)(size + 8);
                packet[6] = packetId++;
                Buffer.BlockCopy(payload, offset, packet, 8, size);
                stream.Write(packet, 0, packet.Length);
                offset += size;
            }
            while (offset < payload.Length);
        }
        #endregion

        #region Login
        /// <summary>
        /// Always answers that encryption is not supported, so the session never switches to TLS.
        /// SQL Server can negotiate an encrypted connection.
        /// </summary>
        static void PreLogin(Tds w)
        {
            // options: VERSION, ENCRYPTION (NOT_SUP), INSTOPT, THREADID, MARS, terminator
            byte[][] data = { new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }, new byte[] { 0x02 }, new byte[] { 0 }, new byte[0], new byte[] { 0 } };
            int offset = data.Length * 5 + 1;
            for (int i = 0; i < data.Length; i++)
            {
                w.Byte((byte)i);
                w.Byte((byte)(offset >> 8)); w.Byte((byte)offset);
                w.Byte(0); w.Byte((byte)data[i].Length);
                offset += data[i].Length;
            }
            w.Byte(0xFF);
            foreach (byte[] d in data) w.Bytes(d);
        }

        /// <summary>
        /// Only the database name is read from LOGIN7. User name and password are never checked,
        /// while SQL Server rejects a bad login. Every database name leads to the same SQLite file,
        /// and the name is only echoed back.
        /// </summary>
        static void Login(Tds w, byte[] login)
        {
            string database = Encoding.Unicode.GetString(login, U16(login, 68), U16(login, 70) * 2);
            if (database.Length == 0) database = "master";

            Tds ack = new Tds();
            ack.Byte(1);
            ack.Bytes(new byte[] { 0x74, 0x00, 0x00, 0x04 });
            ack.BVarChar("Microsoft SQL Server");
            ack.Bytes(new byte[] { 15, 0, 0x07, 0xD0 });
            w.Byte(0xAD); w.UInt16(ack.Length); w.Bytes(ack.ToArray());

            EnvChange(w, 1, database, "master");
            Tds collation = new Tds();
            collation.Byte(7); collation.Byte(5); collation.Bytes(Collation); collation.Byte(0);
            w.Byte(0xE3); w.UInt16(collation.Length); w.Bytes(collation.ToArray());
            EnvChange(w, 4, PacketSize.ToString(), PacketSize.ToString());
            Done(w, 0xFD, 0, 0);
        }

        static void EnvChange(Tds w, byte type, string newValue, string oldValue)
        {
            Tds env = new Tds();
            env.Byte(type); env.BVarChar(newValue); env.BVarChar(oldValue);
            w.Byte(0xE3); w.UInt16(env.Length); w.Bytes(env.ToArray());
        }
        #endregion

        #region Requests
        static void Rpc(Tds w, byte[] m)
        {
            int pos = U32(m, 0);
            int nameLength = U16(m, pos); pos += 2;
            string procedure;
            if (nameLength == 0xFFFF)
            {
                procedure = U16(m, pos) == 10 ? "sp_executesql" : "#" + U16(m, pos);
                pos += 2;
            }
            else
            {
                procedure = Encoding.Unicode.GetString(m, pos, nameLength * 2);
                pos += nameLength * 2;
            }
            pos += 2;
            List<KeyValuePair<string, object>> parameters = new List<KeyValuePair<string, object>>();
            try
            {
                while (pos < m.Length && m[pos] != 0x80 && m[pos] != 0xFF)
                {
                    int length = m[pos++];
                    string name = Encoding.Unicode.GetString(m, pos, length * 2);
                    pos += length * 2 + 1;
                    parameters.Add(new KeyValuePair<string, object>(name, ReadValue(m, ref pos)));
                }
                // Any procedure other than sp_executesql is refused, while SQL Server runs any
                // stored procedure it holds.
                if (!procedure.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase) || parameters.Count == 0)
                    throw new NotSupportedException("Only sp_executesql is supported, not " + procedure);
            }
            catch (NotSupportedException ex)
            {
                Error(w, ex.Message);
                Done(w, 0xFE, 0x02, 0);
                return;
            }
            Run(w, (string)parameters[0].Value, parameters.GetRange(Math.Min(2, parameters.Count), parameters.Count - Math.Min(2, parameters.Count)), true);
        }

        static object ReadValue(byte[] m, ref int pos)
        {
            byte type = m[pos++];
            switch (type)
            {
                case 0xE7: case 0xA7: case 0xEF: case 0xAF:
                    int max = U16(m, pos); pos += 2 + 5;
                    byte[] data;
                    if (max == 0xFFFF)
                    {
                        data = ReadPlp(m, ref pos);
                    }
                    else
                    {
                        int length = U16(m, pos); pos += 2;
                        if (length == 0xFFFF) return null;
                        data = new byte[length];
                        Buffer.BlockCopy(m, pos, data, 0, length);
                        pos += length;
                    }
                    if (data == null) return null;
                    return (type == 0xE7 || type == 0xEF) ? Encoding.Unicode.GetString(data) : Encoding.UTF8.GetString(data);
                default:
                    throw new NotSupportedException(string.Format("TDS type 0x{0:X2} is not supported", type));
            }
        }

        static byte[] ReadPlp(byte[] m, ref int pos)
        {
            ulong total = BitConverter.ToUInt64(m, pos); pos += 8;
            if (total == ulong.MaxValue) return null;
            MemoryStream data = new MemoryStream();
            int chunk;
            while ((chunk = U32(m, pos)) != 0)
            {
                data.Write(m, pos + 4, chunk);
                pos += 4 + chunk;
            }
            pos += 4;
            return data.ToArray();
        }

        static void Run(Tds w, string sql, List<KeyValuePair<string, object>> parameters, bool rpc)
        {
            byte done = rpc ? (byte)0xFF : (byte)0xFD;
            bool failed = false;
            List<string> statements = Split(Translate(sql));
            // This lock makes the statements of all connections run one at a time, whereas SQL
            // Server serves connections concurrently.
            lock (dbLock)
            {
                for (int i = 0; i < statements.Count && !failed; i++)
                {
                    ushort status = (ushort)(rpc || i < statements.Count - 1 ? 0x11 : 0x10);
                    try
                    {
                        using (SqliteCommand cmd = db.CreateCommand())
                        {
                            cmd.CommandText = statements[i];
                            if (parameters != null)
                                foreach (KeyValuePair<string, object> p in parameters)
                                    cmd.Parameters.Add(new SqliteParameter(p.Key, p.Value ?? DBNull.Value));
                            using (SqliteDataReader reader = cmd.ExecuteReader())
                                Done(w, done, status, reader.FieldCount > 0 ? WriteResult(w, reader) : Math.Max(0, reader.RecordsAffected));
                        }
                    }
                    catch (Exception ex)
                    {
                        Error(w, ex.Message);
                        failed = true;
                    }
                }
            }
            if (rpc)
            {
                // Always reports a return status of zero and sends no output parameter values,
                // whereas SQL Server returns output parameters of sp_executesql.
                w.Byte(0x79); w.UInt32(0);
                Done(w, 0xFE, (ushort)(failed ? 0x02 : 0x00), 0);
            }
            else if (failed || statements.Count == 0)
                Done(w, 0xFD, (ushort)(failed ? 0x02 : 0x00), 0);
        }
        #endregion

        #region Results
        static int WriteResult(Tds w, SqliteDataReader reader)
        {
            int count = reader.FieldCount;
            Kind?[] kinds = new Kind?[count];
            bool[] computed = new bool[count];
            for (int i = 0; i < count; i++)
            {
                kinds[i] = KindOf(reader.GetDataTypeName(i));
                computed[i] = kinds[i] == null;
            }
            List<object[]> rows = new List<object[]>();
            while (reader.Read())
            {
                object[] row = new object[count];
                for (int i = 0; i < count; i++)
                {
                    if (reader.IsDBNull(i)) continue;
                    if (kinds[i] == Kind.DateTime)
                    {
                        row[i] = DateTime.Parse(reader.GetString(i), CultureInfo.InvariantCulture);
                        continue;
                    }
                    row[i] = reader.GetValue(i);
                    if (kinds[i] == null)
                        kinds[i] = row[i] is string ? Kind.NVarChar : row[i] is double ? Kind.Float : Kind.Int4;
                    if (computed[i] && kinds[i] == Kind.Int4 && (Convert.ToInt64(row[i]) > int.MaxValue || Convert.ToInt64(row[i]) < int.MinValue))
                        kinds[i] = Kind.Int8;
                }
                rows.Add(row);
            }

            w.Byte(0x81); w.UInt16(count);
            for (int i = 0; i < count; i++)
            {
                Kind kind = kinds[i] ?? Kind.NVarChar;
                w.UInt32(0); w.UInt16(0x0001);
                switch (kind)
                {
                    case Kind.Int1: w.Byte(0x26); w.Byte(1); break;
                    case Kind.Int2: w.Byte(0x26); w.Byte(2); break;
                    case Kind.Int4: w.Byte(0x26); w.Byte(4); break;
                    case Kind.Int8: w.Byte(0x26); w.Byte(8); break;
                    case Kind.Bit: w.Byte(0x68); w.Byte(1); break;
                    case Kind.DateTime: w.Byte(0x6F); w.Byte(8); break;
                    case Kind.Float: w.Byte(0x6D); w.Byte(8); break;
                    // Declared types missing from KindOf go out as Unicode strings, whereas SQL
                    // Server reports each column's own type.
                    default: w.Byte(0xE7); w.UInt16(0xFFFF); w.Bytes(Collation); break;
                }
                string name = reader.GetName(i) ?? "";
                w.BVarChar(name.Length > 128 ? name.Substring(0, 128) : name);
            }

            foreach (object[] row in rows)
            {
                w.Byte(0xD1);
                for (int i = 0; i < count; i++)
                    WriteValue(w, kinds[i] ?? Kind.NVarChar, row[i]);
            }
            return rows.Count;
        }

        static Kind? KindOf(string declared)
        {
            switch (Regex.Replace(declared ?? "", @"\(.*", "").Trim().ToLowerInvariant())
            {
                case "tinyint": return Kind.Int1;
                case "smallint": return Kind.Int2;
                case "int": case "integer": return Kind.Int4;
                case "bigint": return Kind.Int8;
                case "bit": return Kind.Bit;
                case "datetime": return Kind.DateTime;
                case "real": case "float": return Kind.Float;
                case "nvarchar": case "varchar": case "nchar": case "char": case "text": case "ntext": return Kind.NVarChar;
                default: return null;
            }
        }

        static void WriteValue(Tds w, Kind kind, object value)
        {
            if (value == null)
            {
                if (kind == Kind.NVarChar) w.UInt64(ulong.MaxValue);
                else w.Byte(0);
                return;
            }
            switch (kind)
            {
                case Kind.Int1: w.Byte(1); w.Byte(Convert.ToByte(value)); break;
                case Kind.Int2: w.Byte(2); w.Bytes(BitConverter.GetBytes(Convert.ToInt16(value))); break;
                case Kind.Int4: w.Byte(4); w.Bytes(BitConverter.GetBytes(Convert.ToInt32(value))); break;
                case Kind.Int8: w.Byte(8); w.Bytes(BitConverter.GetBytes(Convert.ToInt64(value))); break;
                case Kind.Bit: w.Byte(1); w.Byte((byte)(Convert.ToBoolean(value) ? 1 : 0)); break;
                case Kind.Float: w.Byte(8); w.Bytes(BitConverter.GetBytes(Convert.ToDouble(value))); break;
                case Kind.DateTime:
                    DateTime date = (DateTime)value;
                    w.Byte(8);
                    w.UInt32((uint)(date.Date - new DateTime(1900, 1, 1)).Days);
                    w.UInt32((uint)Math.Min(Math.Round(date.TimeOfDay.Ticks / (TimeSpan.TicksPerSecond / 300.0)), 300 * 86400 - 1));
                    break;
                default:
                    byte[] text = Encoding.Unicode.GetBytes(Convert.ToString(value, CultureInfo.InvariantCulture));
                    w.UInt64((ulong)text.Length);
                    if (text.Length > 0) { w.UInt32((uint)text.Length); w.Bytes(text); }
                    w.UInt32(0);
                    break;
            }
        }

        static void Done(Tds w, byte token, ushort status, long rows)
        {
            w.Byte(token); w.UInt16(status); w.UInt16(0xC1); w.UInt64((ulong)rows);
        }

        static void Error(Tds w, string message)
        {
            Tds e = new Tds();
            // Every error goes out with the same number, state and severity, while SQL Server
            // sends a number and severity specific to each error.
            e.UInt32(50000); e.Byte(1); e.Byte(16);
            e.UInt16(message.Length); e.Bytes(Encoding.Unicode.GetBytes(message));
            e.BVarChar("SqlServerStandIn"); e.BVarChar(""); e.UInt32(1);
            w.Byte(0xAA); w.UInt16(e.Length); w.Bytes(e.ToArray());
        }
        #endregion

        #region T-SQL to SQLite
        static readonly CultureInfo English = CultureInfo.GetCultureInfo("en-US");

        static string Translate(string sql)
        {
            // Only the T-SQL forms rewritten below are translated. Any other T-SQL that SQLite
            // lacks fails here, even where SQL Server would accept it.
            sql = Regex.Replace(sql, @"\bISNULL\s*\(", "IFNULL(", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"@@IDENTITY", "last_insert_rowid()", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\bGETDATE\s*\(\s*\)", "strftime('%Y-%m-%d %H:%M:%f','now','localtime')", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\bint\s+IDENTITY\s*\(\s*1\s*,\s*1\s*\)", "INTEGER", RegexOptions.IgnoreCase);
            if (Regex.IsMatch(sql, @"\bCREATE\s+TABLE\b", RegexOptions.IgnoreCase))
                sql = Regex.Replace(sql, @"\b(n?(var)?char)\s*(\(\s*\d+\s*\)|\(\s*max\s*\))?", "$1 COLLATE NOCASE", RegexOptions.IgnoreCase);
            // dates come as SqlConvert writes them ('14 Dec 2026 10:00:00') and are kept sortable
            return Regex.Replace(sql, @"'(\d{1,2} [A-Za-z]{3} \d{4} \d{2}:\d{2}:\d{2})'", match =>
                DateTime.ParseExact(match.Groups[1].Value, "d MMM yyyy HH:mm:ss", English).ToString(@"\'yyyy-MM-dd HH:mm:ss.fff\'", CultureInfo.InvariantCulture));
        }

        static List<string> Split(string sql)
        {
            List<string> statements = new List<string>();
            StringBuilder current = new StringBuilder();
            bool quoted = false;
            foreach (char c in sql)
            {
                if (c == '\'') quoted = !quoted;
                if (c == ';' && !quoted)
                {
                    if (current.ToString().Trim().Length > 0) statements.Add(current.ToString());
                    current.Length = 0;
                }
                else current.Append(c);
            }
            if (current.ToString().Trim().Length > 0) statements.Add(current.ToString());
            return statements;
        }
        #endregion

        static int U16(byte[] m, int pos) { return BitConverter.ToUInt16(m, pos); }
        static int U32(byte[] m, int pos) { return BitConverter.ToInt32(m, pos); }
    }

    /// <summary>Little-endian token writer.</summary>
    class Tds
    {
        readonly MemoryStream data = new MemoryStream();
        public int Length { get { return (int)data.Length; } }
        public void Byte(byte b) { data.WriteByte(b); }
        public void Bytes(byte[] b) { data.Write(b, 0, b.Length); }
        public void UInt16(int v) { Bytes(BitConverter.GetBytes((ushort)v)); }
        public void UInt32(uint v) { Bytes(BitConverter.GetBytes(v)); }
        public void UInt64(ulong v) { Bytes(BitConverter.GetBytes(v)); }
        public void BVarChar(string s) { Byte((byte)s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }
        public byte[] ToArray() { return data.ToArray(); }
    }
}
