/*
 * Displays the ledger balance and lets the user save a new whole-number balance or reset it to
 * zero. Ledger is used statically, and after every change the subtitle is redrawn from
 * Ledger.Balance.
 */
using System.Windows;
using System.Windows.Controls;
using TelteNo.Models;

namespace TelteNo.Pages
{
    /// <summary>
    /// Interaction logic for PageLedger.xaml
    /// </summary>
    public partial class PageLedger : Page
    {
        public string Title { get; set; }
        public string SubTitle { get; set; }

        public PageLedger()
        {
            InitializeComponent();
            // N0 formats with group separators and no decimals. For example, 1234567 becomes "¥
            // 1,234,567" under an English culture.
            TxtSubtitle.Text = $"¥ {Ledger.Read():N0}";
        }

        private void BtnSave_Click(object sender, RoutedEventArgs e)
        {
            int balance = 0;
            // Only integer text is accepted. "12.5" or an empty box fails the parse and leaves the
            // balance unchanged.
            bool success = int.TryParse(TxtBoxBalanceInput.Text, out balance);

            if (success)
            {
                Ledger.SetBalance(balance);
            }
            else
            {
                MessageBox.Show("Error, balance is not saved");
            }

            // Runs on both paths, so after a failed parse the current balance is shown again.
            TxtSubtitle.Text = $"¥ {Ledger.Balance:N0}";
        }

        private void BtnReset_Click(object sender, RoutedEventArgs e)
        {
            Ledger.SetBalance(0);
            TxtSubtitle.Text = $"¥ {Ledger.Balance:N0}";
        }
    }
}
