/*
 * Modal dialog that asks for a product expiry date and, on OK, stores the chosen day in ExpiryDate
 * and closes with a true dialog result.
 */
using System;
using System.Windows;

namespace TelteNo.Controls.Inputs
{
    /// <summary>
    /// Interaction logic for InputDialogProductExpiry.xaml
    /// </summary>
    public partial class InputDialogProductExpiry : Window
    {
        public DateTime ExpiryDate { get; set; }

        public InputDialogProductExpiry()
        {
            InitializeComponent();

        }

        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            if (DatePicker.SelectedDate == null)
            {
                MessageBox.Show("Please select a date");
                return;
            }

            // Date drops any time part, so ExpiryDate holds midnight of the chosen day.
            ExpiryDate = DatePicker.SelectedDate.Value.Date;

            this.DialogResult = true;
        }
    }
}
