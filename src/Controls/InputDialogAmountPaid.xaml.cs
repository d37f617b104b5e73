/*
 * A payment dialog that takes the total as a string, shows it, and collects the amount tendered.
 * The paid box is filled by buttons that add fixed amounts to its current value and by a clear
 * button that resets it. OK closes with DialogResult true only when the paid value is at least the
 * total, and stores it in AmountPaid. OK with an empty box closes with false.
 */
using TelteNo.Models;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TelteNo.Controls
{
    /// <summary>
    /// Interaction logic for InputDialogAmountPaid.xaml
    /// </summary>
    public partial class InputDialogAmountPaid : Window
    {
        private decimal amount;

        public InputDialogAmountPaid(string amount)
        {
            this.InitializeComponent();
            // Convert.ToDecimal parses with the current culture and throws FormatException from
            // the constructor if the string is not a number.
            this.amount = Convert.ToDecimal(amount);
            // The total is appended to the label's existing text.
            this.TxtTotalAmount.Text += amount;
            this.TxtBoxPaidAmount.Focus();
            this.TxtBoxPaidAmount.SelectAll();
        }

        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(this.TxtBoxPaidAmount?.Text))
            {
                // Example: total 750 and paid 500.00 shows the message and leaves the dialog open;
                // paid 1000.00 goes on to close it.
                if (amount > Convert.ToDecimal(this.TxtBoxPaidAmount.Text))
                    MessageBox.Show("Entered Amount is less than the Total Amount");
                else
                {
                    // The ledger gets the total, not the amount paid, fractions included.
                    Ledger.Credit(this.amount);
                    // AmountPaid holds what was tendered, e.g. 1000 against a total of 750, so the
                    // caller can work out the change.
                    AmountPaid = decimal.Parse(TxtBoxPaidAmount.Text);
                    this.DialogResult = true;
                }
                    
            }
            else
                this.DialogResult = false;
        }



        public decimal AmountPaid { get; set; }

        /// <summary>
        /// Every character must be a digit, so "12.50" is rejected, and an empty string passes
        /// because All is true on no characters.
        /// </summary>
        public bool IsNumeric(string value)
        {
           return value.All(char.IsNumber);
        }

        private void TxtBoxPaidAmount_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Marking each key as handled stops typed keys from reaching the box, so the amount
            // changes only through the buttons.
            e.Handled = true;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Button btn = (Button)sender;
            decimal result;

            // An empty or unparseable box leaves result at 0, so a first press of Btn500 gives
            // "500.00".
            decimal.TryParse(this.TxtBoxPaidAmount.Text, out result);
            
            // The case is chosen by the button's Name; a button with any other name leaves the
            // text as it was but is still refocused below.
            switch (btn.Name)
            {   
                case "Btn500":
                    result += 500;

                    
                    // The "00.00" format gives at least two integer digits and two decimals, e.g.
                    // 1500 becomes "1500.00".
                    this.TxtBoxPaidAmount.Text = result.ToString("00.00");
                    break;

                case "Btn1000":
                    result += 1000;
                    this.TxtBoxPaidAmount.Text = result.ToString("00.00");
                    break;
                case "Btn5000":
                    result += 5000;
                    this.TxtBoxPaidAmount.Text = result.ToString("00.00");
                    break;
                case "Btn10000":
                    result += 10000;
                    this.TxtBoxPaidAmount.Text = result.ToString("00.00");
                    break;
            }
            
            // Focus and select-all let the next button press or key replace the whole value.
            this.TxtBoxPaidAmount.Focus();
            this.TxtBoxPaidAmount.SelectAll();
            

        }

        private void BtnClear_Click(object sender, RoutedEventArgs e)
        {
            this.TxtBoxPaidAmount.Text = (0).ToString("0.00");

            this.TxtBoxPaidAmount.Focus();
            this.TxtBoxPaidAmount.SelectAll();
        }
    }
}
