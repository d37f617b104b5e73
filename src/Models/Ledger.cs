using System.IO;
using System.Windows;

namespace TelteNo.Models
{

    /// <summary>
    /// Process-wide cash balance kept, fractions included, in a text file in the working directory.
    /// </summary>
    public class Ledger
    {
        private static decimal _balance = 0;
        private static string _repoPath = @".\LedgerBalance.txt";

        public static decimal Balance { get { return _balance; } set { _balance = value; } }

        /// <summary>
        /// A missing file is created holding the current balance, which is 0 on first run.
        /// </summary>
        public static decimal Read()
        {
            if (!File.Exists(_repoPath))
            {
                Save();
            }
            else
            {
                // On a parse failure TryParse sets the balance to 0, so a corrupt file loads as
                // zero after the warning.
                bool success = decimal.TryParse(File.ReadAllText(_repoPath), out _balance);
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
        public static void Debit(decimal amount)
        {
            _balance -= amount;
            Save();
        }

        public static void Credit(decimal amount)
        {
            _balance += amount;
            Save();
        }

        public static void SetBalance(decimal amount)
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
