using System.IO;
using System.Windows;

namespace TelteNo.Models
{

    /// <summary>
    /// Process-wide cash balance kept as a whole number in a text file in the working directory.
    /// </summary>
    public class Ledger
    {
        private static int _balance = 0;
        private static string _repoPath = @".\LedgerBalance.txt";

        public static int Balance { get { return _balance; } set { _balance = value; } }

        /// <summary>
        /// A missing file is created empty and the balance stays at its current value, which is 0
        /// on first run.
        /// </summary>
        public static int Read()
        {
            if (!File.Exists(_repoPath))
            {
                File.Create(_repoPath).Close();
            }
            else
            {
                // On a parse failure TryParse sets the balance to 0, so a corrupt file loads as
                // zero after the warning.
                bool success = int.TryParse(File.ReadAllText(_repoPath), out _balance);
                if (!success)
                {
                    MessageBox.Show("Error, balance is not loaded from the file");
                }
            }
            return _balance;
        }

        /// <summary>
        /// Every change is written to the file at once, so the file always holds the last balance.
        /// </summary>
        public static void Debit(int amount)
        {
            _balance -= amount;
            Save();
        }

        public static void Credit(int amount)
        {
            _balance += amount;
            Save();
        }

        public static void SetBalance(int amount)
        {
            Balance = amount;
            Save();
        }

        public static void Save()
        {
            File.WriteAllText(_repoPath, _balance.ToString());
        }
    }
}
