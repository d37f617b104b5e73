// Stand-in for SQL Server for TelteNo's tests: the loopback listener and the SQLite database that
// all its connections share. The schema script runs once at start; each connection gets a TdsSession.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Data.Sqlite;

namespace TelteNo.Stubs.SqlServer
{
    /// <summary>One result set as SQLite returned it: column names, declared types and raw values
    /// (long, double, string or null).</summary>
    internal sealed class ResultSet
    {
        public string[] Names, DeclTypes;
        public List<object[]> Rows = new List<object[]>();
    }

    public sealed class TdsServer : IDisposable
    {
        readonly TcpListener listener;
        readonly SqliteConnection db = new SqliteConnection("Data Source=:memory:");
        readonly TSqlTranslator translator = new TSqlTranslator();
        readonly List<TcpClient> clients = new List<TcpClient>();

        /// <summary>The loopback port the server listens on (the one picked when 0 was asked for).</summary>
        public int Port { get; }

        /// <summary>Creates the database from the T-SQL schema file (batches split by GO lines; null
        /// for none) and starts listening on 127.0.0.1:port.</summary>
        public TdsServer(int port, string schemaPath)
        {
            db.Open();
            db.CreateFunction("nextval", (string name) => translator.NextValue(name), isDeterministic: false);
            if (schemaPath != null)
                foreach (string batch in Regex.Split(File.ReadAllText(schemaPath), @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
                    Execute(batch, new List<KeyValuePair<string, object>>(), out _);
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            new Thread(AcceptLoop) { IsBackground = true, Name = "TdsServer accept" }.Start();
        }

        void AcceptLoop()
        {
            try
            {
                for (int spid = 51; ; spid++)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    client.NoDelay = true;
                    lock (clients) clients.Add(client);
                    var session = new TdsSession(this, client.GetStream(), spid);
                    new Thread(() =>
                    {
                        session.Run();
                        lock (clients) clients.Remove(client);
                        client.Dispose();
                    }) { IsBackground = true, Name = "TdsServer session " + spid }.Start();
                }
            }
            catch (SocketException) { }       // listener stopped
            catch (ObjectDisposedException) { }
        }

        /// <summary>Runs one T-SQL batch; throws SqliteException (or another exception) when it fails.
        /// affected is the INSERT/UPDATE/DELETE row count, or -1 when no such statement ran.</summary>
        internal List<ResultSet> Execute(string tsql, List<KeyValuePair<string, object>> parameters, out int affected)
        {
            var results = new List<ResultSet>();
            var names = new List<string>();
            foreach (var p in parameters) names.Add(p.Key);
            lock (db)
            {
                using var cmd = db.CreateCommand();
                cmd.CommandText = translator.Translate(tsql, names);
                foreach (var p in parameters) cmd.Parameters.AddWithValue(p.Key, p.Value ?? DBNull.Value);
                using var reader = cmd.ExecuteReader();
                do
                {
                    if (reader.FieldCount == 0) continue;
                    var rs = new ResultSet { Names = new string[reader.FieldCount], DeclTypes = new string[reader.FieldCount] };
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        rs.Names[i] = reader.GetName(i);
                        rs.DeclTypes[i] = reader.GetDataTypeName(i).ToUpperInvariant();
                    }
                    while (reader.Read())
                    {
                        var row = new object[reader.FieldCount];
                        for (int i = 0; i < row.Length; i++) row[i] = reader.IsDBNull(i) ? null : reader.GetValue(i);
                        rs.Rows.Add(row);
                    }
                    results.Add(rs);
                } while (reader.NextResult());
                affected = reader.RecordsAffected;
            }
            return results;
        }

        public void Dispose()
        {
            listener?.Stop();
            lock (clients) foreach (var c in clients) c.Dispose();
            lock (db) db.Dispose();
        }
    }
}
