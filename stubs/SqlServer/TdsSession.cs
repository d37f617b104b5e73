// Stand-in for SQL Server for TelteNo's tests: one client connection speaking the part of TDS 7.4
// (MS-TDS) that System.Data.SqlClient uses: PRELOGIN, LOGIN7, SQL batches, sp_executesql RPCs,
// attention; results go back as COLMETADATA/ROW/DONE tokens, failures as ERROR tokens.
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace TelteNo.Stubs.SqlServer
{
    internal sealed class TdsSession
    {
        const int PacketSize = 4096;
        // Packet types (client -> server).
        const byte SqlBatch = 1, Rpc = 3, Attention = 6, Login7 = 16, PreLogin = 18;
        // Tokens.
        const byte ColMetadata = 0x81, Row = 0xD1, Error = 0xAA, LoginAck = 0xAD, EnvChange = 0xE3,
                   Done = 0xFD, DoneProc = 0xFE, DoneInProc = 0xFF;
        const ushort DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttn = 0x20;
        // Data types.
        const byte IntN = 0x26, BitN = 0x68, DecimalN = 0x6A, NumericN = 0x6C, FltN = 0x6D, DateTimeN = 0x6F,
                   NVarChar = 0xE7, NText = 0x63;
        // SQL_Latin1_General_CP1_CI_AS: LCID 0x0409, case/kana/width-insensitive, sort id 52.
        static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        static readonly Regex StoredDateTime = new Regex(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d(\.\d+)?$");

        enum Kind { Int, BigInt, Bit, Decimal, DateTime, String }

        readonly TdsServer server;
        readonly Stream stream;
        readonly int spid;
        byte packetId;

        public TdsSession(TdsServer server, Stream stream, int spid)
        {
            this.server = server;
            this.stream = stream;
            this.spid = spid;
        }

        public void Run()
        {
            try
            {
                // The RESETCONNECTION status bits that pooled connections send are ignored.
                while (ReadMessage(out byte type, out byte[] data))
                {
                    var w = new BinaryWriter(new MemoryStream());
                    try
                    {
                        Handle(w, type, data);
                    }
                    catch (Exception e) when (!(e is IOException))
                    {
                        w = new BinaryWriter(new MemoryStream());   // e.g. a parameter type not supported
                        WriteError(w, e.Message);
                        WriteDone(w, Done, DoneError, 0, 0);
                    }
                    Send(((MemoryStream)w.BaseStream).ToArray());
                }
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
        }

        void Handle(BinaryWriter w, byte type, byte[] data)
        {
            switch (type)
            {
                case PreLogin: WritePreLogin(w); break;
                case Login7: WriteLogin(w, data); break;
                case SqlBatch:
                    int headers = BitConverter.ToInt32(data, 0);   // skip ALL_HEADERS
                    RunSql(w, Encoding.Unicode.GetString(data, headers, data.Length - headers), new List<KeyValuePair<string, object>>(), false);
                    break;
                case Rpc: RunRpc(w, data); break;
                // Attention only gets a DONE with the attention flag. Each batch runs to its end
                // before the next message is read, so nothing is cancelled, whereas SQL Server
                // stops the running request.
                case Attention: WriteDone(w, Done, DoneAttn, 0, 0); break;
                default: throw new NotSupportedException("Unsupported TDS packet type " + type + ".");
            }
        }

        bool ReadMessage(out byte type, out byte[] data)
        {
            var body = new MemoryStream();
            var header = new byte[8];
            type = 0;
            data = null;
            do
            {
                if (stream.ReadAtLeast(header, 8, false) < 8) return false;
                type = header[0];
                var chunk = new byte[(header[2] << 8 | header[3]) - 8];
                if (stream.ReadAtLeast(chunk, chunk.Length, false) < chunk.Length) return false;
                body.Write(chunk);
            } while ((header[1] & 1) == 0);   // until END OF MESSAGE
            data = body.ToArray();
            return true;
        }

        void Send(byte[] payload)
        {
            int offset = 0;
            do
            {
                int n = Math.Min(PacketSize - 8, payload.Length - offset);
                bool last = offset + n == payload.Length;
                stream.Write(new byte[] { 4, (byte)(last ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), (byte)(spid >> 8), (byte)spid, ++packetId, 0 });
                stream.Write(payload, offset, n);
                offset += n;
            } while (offset < payload.Length);
            stream.Flush();
        }

        static void WritePreLogin(BinaryWriter w)
        {
            // Options (token, big-endian offset, big-endian length): VERSION, ENCRYPTION, INSTOPT,
            // MARS; then the data: version 16.0, ENCRYPT_NOT_SUP, instance OK, no MARS.
            w.Write(new byte[] { 0, 0, 21, 0, 6, 1, 0, 27, 0, 1, 2, 0, 28, 0, 1, 4, 0, 29, 0, 1, 0xFF,
                                 16, 0, 0, 0, 0, 0, 2, 0, 0 });
        }

        static void WriteLogin(BinaryWriter w, byte[] login)
        {
            // LOGIN7 fixed part: ibDatabase/cchDatabase at offset 68. Any login is accepted.
            int ib = BitConverter.ToUInt16(login, 68), cch = BitConverter.ToUInt16(login, 70);
            string database = cch > 0 ? Encoding.Unicode.GetString(login, ib, cch * 2) : "master";
            WriteToken(w, EnvChange, b => { b.Write((byte)1); BVarChar(b, database); BVarChar(b, "master"); });
            WriteToken(w, EnvChange, b => { b.Write((byte)7); b.Write((byte)Collation.Length); b.Write(Collation); b.Write((byte)0); });
            WriteToken(w, LoginAck, b =>
            {
                b.Write((byte)1);                           // SQL_TSQL
                b.Write(new byte[] { 0x74, 0, 0, 4 });      // TDS 7.4
                BVarChar(b, "Microsoft SQL Server");
                b.Write(new byte[] { 16, 0, 0, 0 });
            });
            // Packets are always 4096 bytes, and this reply gives that size as both new and old
            // value, so a packet size the client asks for in LOGIN7 is ignored; SQL Server uses
            // the requested size within its limits.
            WriteToken(w, EnvChange, b => { b.Write((byte)4); BVarChar(b, PacketSize.ToString()); BVarChar(b, PacketSize.ToString()); });
            WriteDone(w, Done, 0, 0, 0);
        }

        void RunRpc(BinaryWriter w, byte[] d)
        {
            int p = BitConverter.ToInt32(d, 0);             // skip ALL_HEADERS
            int nameLength = BitConverter.ToUInt16(d, p);
            p += 2;
            string proc;
            if (nameLength == 0xFFFF)                        // ProcID; 10 is sp_executesql
            {
                int id = BitConverter.ToUInt16(d, p);
                proc = id == 10 ? "sp_executesql" : "procedure #" + id;
                p += 2;
            }
            else { proc = Encoding.Unicode.GetString(d, p, nameLength * 2); p += nameLength * 2; }
            p += 2;                                          // option flags
            var args = new List<KeyValuePair<string, object>>();
            while (p < d.Length && d[p] != 0xFF && d[p] != 0x80)   // stop at a batch separator
            {
                string name = Encoding.Unicode.GetString(d, p + 1, d[p] * 2);
                p += 1 + d[p] * 2 + 1;                        // name, status flags
                bool useDefault = (d[p - 1] & 0x02) != 0;     // a null .NET value: "not supplied"
                object value = ReadValue(d, ref p);
                if (!useDefault) args.Add(new KeyValuePair<string, object>(name, value));
            }
            if (!proc.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase) || args.Count == 0 || !(args[0].Value is string sql))
            {
                WriteError(w, "Only sp_executesql is supported, not " + proc + ".");
                WriteDone(w, DoneProc, DoneError, 0, 0);
                return;
            }
            // The second argument, the parameter declaration list, is skipped, so each value keeps
            // the type it had on the wire; SQL Server converts the values to the declared types.
            RunSql(w, sql, args.Skip(2).ToList(), true);
        }

        /// <summary>Reads one parameter's TYPE_INFO and value; returns what SQLite binds (an
        /// integer, double, string, or null; datetimes as ISO text).</summary>
        static object ReadValue(byte[] d, ref int p)
        {
            byte type = d[p++];
            switch (type)
            {
                case IntN: case BitN: case FltN: case DateTimeN:
                {
                    p++;                                     // max length
                    int length = d[p++];
                    var v = new ReadOnlySpan<byte>(d, p, length);
                    p += length;
                    if (length == 0) return null;
                    if (type == FltN) return length == 4 ? BitConverter.ToSingle(v) : BitConverter.ToDouble(v);
                    if (type == DateTimeN) return StoreDateTime(new SqlDateTime(BitConverter.ToInt32(v), BitConverter.ToInt32(v.Slice(4))).Value);
                    return length switch { 1 => v[0], 2 => BitConverter.ToInt16(v), 4 => BitConverter.ToInt32(v), _ => BitConverter.ToInt64(v) };
                }
                case DecimalN: case NumericN:
                {
                    byte scale = d[p + 2];
                    int length = d[p + 3];
                    p += 4;
                    if (length == 0) return null;
                    var bits = new int[4];
                    Buffer.BlockCopy(d, p + 1, bits, 0, length - 1);
                    bool negative = d[p] == 0;
                    p += length;
                    // Decimal parameters are bound as double, so digits beyond what a double holds
                    // are lost; SQL Server keeps the exact decimal value.
                    return (double)new decimal(bits[0], bits[1], bits[2], negative, scale);
                }
                case NVarChar:
                {
                    int max = BitConverter.ToUInt16(d, p);
                    p += 2 + 5;                              // max length, collation
                    if (max == 0xFFFF)                       // nvarchar(max): PLP chunks
                    {
                        ulong total = BitConverter.ToUInt64(d, p);
                        p += 8;
                        if (total == ulong.MaxValue) return null;
                        var text = new StringBuilder();
                        for (int n; (n = BitConverter.ToInt32(d, p)) != 0; p += 4 + n) text.Append(Encoding.Unicode.GetString(d, p + 4, n));
                        p += 4;
                        return text.ToString();
                    }
                    int length = BitConverter.ToUInt16(d, p);
                    p += 2;
                    if (length == 0xFFFF) return null;
                    p += length;
                    return Encoding.Unicode.GetString(d, p - length, length);
                }
                case NText:                                  // SqlClient sends long statement texts as ntext
                {
                    p += 4 + 5;                              // max length, collation
                    int length = BitConverter.ToInt32(d, p);
                    p += 4;
                    if (length < 0) return null;
                    p += length;
                    return Encoding.Unicode.GetString(d, p - length, length);
                }
                default:
                    throw new NotSupportedException("Unsupported parameter type 0x" + type.ToString("X2") + ".");
            }
        }

        static string StoreDateTime(DateTime value) => value.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);

        void RunSql(BinaryWriter w, string sql, List<KeyValuePair<string, object>> parameters, bool rpc)
        {
            byte final = rpc ? DoneProc : Done;
            List<ResultSet> results;
            int affected;
            try
            {
                results = server.Execute(sql, parameters, out affected);
            }
            catch (Exception e)
            {
                WriteError(w, e.Message);
                WriteDone(w, final, DoneError, 0, 0);
                return;
            }
            foreach (ResultSet rs in results)
            {
                WriteResultSet(w, rs);
                WriteDone(w, rpc ? DoneInProc : Done, DoneMore | DoneCount, 0xC1 /* SELECT */, rs.Rows.Count);
            }
            // The closing DONE always names INSERT as the command for the row count, also after an
            // UPDATE or DELETE; SQL Server names the statement that ran.
            if (affected >= 0) WriteDone(w, final, DoneCount, 0xC3 /* INSERT */, affected);
            else WriteDone(w, final, 0, 0, 0);
        }

        static void WriteResultSet(BinaryWriter w, ResultSet rs)
        {
            int n = rs.Names.Length;
            var kinds = new Kind[n];
            var scales = new int[n];
            w.Write(ColMetadata);
            w.Write((ushort)n);
            for (int i = 0; i < n; i++)
            {
                (kinds[i], scales[i]) = ColumnType(rs.DeclTypes[i], rs.Rows.Select(r => r[i]).Where(v => v != null).ToList());
                w.Write(0);                                   // user type
                w.Write((ushort)1);                           // flags: nullable
                switch (kinds[i])
                {
                    case Kind.Int: w.Write(IntN); w.Write((byte)4); break;
                    case Kind.BigInt: w.Write(IntN); w.Write((byte)8); break;
                    case Kind.Bit: w.Write(BitN); w.Write((byte)1); break;
                    case Kind.Decimal: w.Write(DecimalN); w.Write((byte)17); w.Write((byte)38); w.Write((byte)scales[i]); break;
                    case Kind.DateTime: w.Write(DateTimeN); w.Write((byte)8); break;
                    // Text columns always go back as nvarchar(max), and decimals as precision 38,
                    // whatever length or precision the column was declared with; SQL Server
                    // returns the declared types.
                    default: w.Write(NVarChar); w.Write((ushort)0xFFFF); w.Write(Collation); break;   // nvarchar(max)
                }
                BVarChar(w, rs.Names[i].Length > 128 ? rs.Names[i].Substring(0, 128) : rs.Names[i]);
            }
            foreach (object[] row in rs.Rows)
            {
                w.Write(Row);
                for (int i = 0; i < n; i++) WriteValue(w, kinds[i], scales[i], row[i]);
            }
        }

        /// <summary>The SQL Server type a column goes back as: from the declared type where the
        /// column is a plain column reference, otherwise from the values SQLite produced.</summary>
        static (Kind, int) ColumnType(string decl, List<object> values)
        {
            // For a computed column holding doubles, the scale is the largest one its values need
            // after rounding to 10 places: 1.5 and 2.25 give scale 2, and round values such as 2.0
            // give 0. SQL Server instead derives the scale from the expression's types.
            if (decl.StartsWith("REAL_DECIMAL_")) return (Kind.Decimal, int.Parse(decl.Substring(13)));
            if (decl == "DATETIME") return (Kind.DateTime, 0);
            if (decl == "BIT") return (Kind.Bit, 0);
            if (decl == "INT") return (Kind.Int, 0);
            if (decl == "BIGINT") return (Kind.BigInt, 0);
            if (decl.Contains("CHAR")) return (Kind.String, 0);
            // "INTEGER", "REAL", "TEXT", "BLOB" or nothing: SQLite's storage classes, not a declaration.
            if (values.Any(v => v is double))
                return (Kind.Decimal, values.Max(v => { decimal m = ToDecimal(v, 10); int s = 0; while (Math.Round(m, s) != m) s++; return s; }));
            if (values.Any(v => v is long))
                return (values.All(v => !(v is long l) || (l >= int.MinValue && l <= int.MaxValue)) ? Kind.Int : Kind.BigInt, 0);
            if (values.Count > 0 && values.All(v => v is string t && StoredDateTime.IsMatch(t))) return (Kind.DateTime, 0);
            return (decl == "INTEGER" ? Kind.Int : Kind.String, 0);
        }

        static decimal ToDecimal(object v, int scale) => Math.Round(v is double d ? (decimal)d : Convert.ToDecimal(v, CultureInfo.InvariantCulture), scale);

        static void WriteValue(BinaryWriter w, Kind kind, int scale, object v)
        {
            if (v == null)
            {
                if (kind == Kind.String) w.Write(ulong.MaxValue);   // PLP NULL
                else w.Write((byte)0);
                return;
            }
            switch (kind)
            {
                case Kind.Int: w.Write((byte)4); w.Write(Convert.ToInt32(v, CultureInfo.InvariantCulture)); break;
                case Kind.BigInt: w.Write((byte)8); w.Write(Convert.ToInt64(v, CultureInfo.InvariantCulture)); break;
                case Kind.Bit: w.Write((byte)1); w.Write((byte)(Convert.ToInt64(v, CultureInfo.InvariantCulture) != 0 ? 1 : 0)); break;
                case Kind.Decimal:
                    var sd = SqlDecimal.ConvertToPrecScale(new SqlDecimal(ToDecimal(v, scale)), 38, scale);
                    w.Write((byte)17);
                    w.Write((byte)(sd.IsPositive ? 1 : 0));
                    foreach (int part in sd.Data) w.Write(part);
                    break;
                case Kind.DateTime:
                    var dt = new SqlDateTime(DateTime.Parse((string)v, CultureInfo.InvariantCulture));
                    w.Write((byte)8);
                    w.Write(dt.DayTicks);
                    w.Write(dt.TimeTicks);
                    break;
                default:
                    byte[] bytes = Encoding.Unicode.GetBytes(Convert.ToString(v, CultureInfo.InvariantCulture));
                    w.Write((ulong)bytes.Length);
                    if (bytes.Length > 0) { w.Write(bytes.Length); w.Write(bytes); }
                    w.Write(0);                               // PLP terminator
                    break;
            }
        }

        static void WriteError(BinaryWriter w, string message) => WriteToken(w, Error, b =>
        {
            // Every error goes out as number 50000 and class 16, carrying the SQLite or .NET
            // exception message, so SqlException.Number is 50000 for any failure here, unlike SQL
            // Server's per-error numbers.
            b.Write(50000);                                   // number
            b.Write((byte)1);                                 // state
            b.Write((byte)16);                                // class: user error, connection stays
            b.Write((ushort)message.Length);
            b.Write(Encoding.Unicode.GetBytes(message));
            BVarChar(b, "TelteNo");                           // server
            BVarChar(b, "");                                  // procedure
            b.Write(1);                                       // line
        });

        static void WriteDone(BinaryWriter w, byte token, ushort status, ushort command, long count)
        {
            w.Write(token);
            w.Write(status);
            w.Write(command);
            w.Write(count);
        }

        static void WriteToken(BinaryWriter w, byte token, Action<BinaryWriter> body)
        {
            var b = new BinaryWriter(new MemoryStream());
            body(b);
            byte[] bytes = ((MemoryStream)b.BaseStream).ToArray();
            w.Write(token);
            w.Write((ushort)bytes.Length);
            w.Write(bytes);
        }

        static void BVarChar(BinaryWriter w, string s)
        {
            w.Write((byte)s.Length);
            w.Write(Encoding.Unicode.GetBytes(s));
        }
    }
}
