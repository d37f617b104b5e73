/*
 * Reads the SQL connection string from a file in the working directory.
 */
using System.IO;

namespace TelteNo.Models.DAO
{
    public class DBConnection
    {
        public static string GetConnectionString()
        {
            return File.ReadAllText(".\\DBConnection.txt");
        }
    }
}
