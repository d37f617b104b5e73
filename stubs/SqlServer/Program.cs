// Stand-in for SQL Server for TelteNo's tests: command line entry point.
// Usage: dotnet run --project stubs/SqlServer -- <port> <schema file>   (port 0 picks a free one)
using System;
using System.Threading;
using TelteNo.Stubs.SqlServer;

using (var server = new TdsServer(int.Parse(args[0]), args.Length > 1 ? args[1] : null))
{
    Console.WriteLine("Listening on 127.0.0.1," + server.Port);
    Thread.Sleep(Timeout.Infinite);
}
