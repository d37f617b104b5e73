using System;
using System.Windows;
using System.Windows.Controls;

namespace TelteNo.Controls.Inputs
{
    /// <summary>
    /// Interaction logic for InputDialogPickDateCredit.xaml
    /// </summary>
    public partial class InputDialogPickDateCredit : Window
    {
        /// <summary>
        /// Holds the last date picked in the calendar. It keeps its default value until the user
        /// picks one.
        /// </summary>
        public DateTime DateSelected { get; set; }

        public InputDialogPickDateCredit()
        {
            InitializeComponent();
        }

        private void ClDateOfReturn_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            // Retrieve the selected date from the Calendar control; a cleared selection gives the
            // default value, which the caller takes as no date picked.
            DateSelected = ClDateOfReturn.SelectedDate ?? default;
            // Format the DateSelected and print it using the TxtSelectedDate textbox
            TxtSelectedDate.Text = "Payment Date:  " + DateSelected.ToString("dd/MM/yyyy");
        }

        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the window and makes ShowDialog return true.
            this.DialogResult = true;
        }
    }
}
