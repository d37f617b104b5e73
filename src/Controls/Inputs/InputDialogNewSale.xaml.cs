/*
 * Asks whether a sale is for a new or an existing customer. Choosing an existing one opens a
 * customer picker and exposes the picked ID and name.
 */
using System.Windows;

namespace TelteNo.Controls.Inputs
{
    /// <summary>
    /// Interaction logic for InputDialogNewSale.xaml
    /// </summary>
    public partial class InputDialogNewSale : Window
    {
        public int CustomerID { get; private set; }
        public string? CustomerName { get; private set; }

        public InputDialogNewSale()
        {
            InitializeComponent();
        }

        private void BtnNewCustomer_Click(object sender, RoutedEventArgs e)
        {
            // Closes without setting DialogResult, so ShowDialog returns false, CustomerID stays 0
            // and CustomerName stays null.
            this.Close();
        }

        private void BtnExistingCustomer_Click(object sender, RoutedEventArgs e)
        {
           
            InputSelectCustomer inputSelectCustomer = new InputSelectCustomer();
            // Cancelling the picker leaves this dialog open for another choice.
            if(inputSelectCustomer.ShowDialog() == true)
            {
                CustomerID = inputSelectCustomer.CustomerID;
                CustomerName = inputSelectCustomer.CustomerName;
                DialogResult = true;
            }
            
        }
    }
}
