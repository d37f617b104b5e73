// Starts the SQL Server stand-in (stubs/SqlServer) with the project's schema for the data tests and
// points DBConnection at it.
using System;
using System.IO;
using TelteNo.Stubs.SqlServer;
using Xunit;

namespace TelteNo.Tests.Data
{
    public sealed class DatabaseFixture : IDisposable
    {
        private readonly TdsServer server;

        public DatabaseFixture()
        {
            server = new TdsServer(0, FindSchema());
            // DBConnection reads ".\DBConnection.txt" from the working directory; on Linux that is a
            // file with that literal name.
            File.WriteAllText(".\\DBConnection.txt",
                "Data Source=127.0.0.1," + server.Port + ";Initial Catalog=TelteNo;User ID=sa;Password=x;Encrypt=False");
        }

        private static string FindSchema()
        {
            string copied = Path.Combine(AppContext.BaseDirectory, "Database", "TelteNo.sql");
            if (File.Exists(copied)) return copied;
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                string path = Path.Combine(dir.FullName, "src", "Database", "TelteNo.sql");
                if (File.Exists(path)) return path;
            }
            throw new FileNotFoundException("src/Database/TelteNo.sql not found");
        }

        public void Dispose() => server.Dispose();
    }

    [CollectionDefinition("Database")]
    public class DatabaseCollection : ICollectionFixture<DatabaseFixture> { }
}
