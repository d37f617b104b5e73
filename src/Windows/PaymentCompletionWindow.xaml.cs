using TelteNo.Models;
using TelteNo.Reporting;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace TelteNo.Windows
{
    public partial class PaymentCompletionWindow : Window
    {
        decimal totalAmount;
        decimal amountPaid;
        int saleID;
        decimal change;
        // Empty unless a cart is handed in, so the amount-only windows print a receipt with no lines.
        List<Product> cart = new List<Product>();

        /// <summary>
        /// Paid amount is shown unformatted while total and change use two decimals. Change goes
        /// negative when paid is below total.
        /// </summary>
        public PaymentCompletionWindow(int saleID, decimal totalAmount, decimal amountPaid)
        {
            InitializeComponent();
            this.totalAmount = totalAmount;
            this.amountPaid = amountPaid;
            this.saleID = saleID;

            TxtPaidAmount.Text = amountPaid.ToString();
            TxtTotalAmount.Text = totalAmount.ToString("0.00");

            change = amountPaid - totalAmount;
            TxtChange.Text = change.ToString("0.00");
        }

        public PaymentCompletionWindow(decimal totalAmount, decimal amountPaid, string title)
        {
            InitializeComponent();
            this.totalAmount = totalAmount;
            this.amountPaid = amountPaid;

            TxtBoxTitle.Text = title;

            TxtPaidAmount.Text = amountPaid.ToString();
            TxtTotalAmount.Text = totalAmount.ToString("0.00");

            change = amountPaid - totalAmount;
            TxtChange.Text = change.ToString("0.00");

            Background = System.Windows.Media.Brushes.LightBlue;
        }

        // Constructor for sale receipt
        public PaymentCompletionWindow(int saleID, List<Product> cart, decimal amountPaid)
        {
            InitializeComponent();
            this.cart = cart;

            // Total is what the customer pays: the sum of the lines' ProductTotal, discount and tax
            // applied.
            totalAmount = cart.Sum(x => x.ProductTotal);
            this.amountPaid = amountPaid;

            TxtPaidAmount.Text = amountPaid.ToString();
            TxtTotalAmount.Text = totalAmount.ToString("0.00");

            // Calculate and display change for the customer 
            change = amountPaid - totalAmount;
            // Change is kept in the field that the receipt reads as the printed change.
            TxtChange.Text = change.ToString("0.00");
            this.saleID = saleID;
        }

        private void TxtBoxPaidAmount_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {

        }

        private void BtnNewSale_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the window and makes ShowDialog return true. It only
            // works when the window was opened with ShowDialog.
            DialogResult = true;
        }

        private void BtnPrintReciept_Click(object sender, RoutedEventArgs e)
        {
            //  Disable buttons to prevent multiple prints/clicks while receipt is being processed
            BtnPrintReciept.IsEnabled = false;
            BtnNewSale.IsEnabled = false;
            // Generate receipt
            Receipt rec = new Receipt(saleID, cart, Receipt.RECEIPT_TYPE.SALE_RECEIPT, change, amountPaid, 0);
            // Receipt sends straight to the printer with no dialog, so printing finishes before
            // the cart is cleared. The cart is the caller's own list, so clearing it also empties
            // the caller's cart.
            rec.Print();
            // Empty the cart
            cart.Clear();

            //  Enable the buttons again.
            BtnPrintReciept.IsEnabled = true;
            BtnNewSale.IsEnabled = true;
            DialogResult = true;
        }
    }
}
