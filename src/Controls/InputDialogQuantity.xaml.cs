/*
 * A dialog that edits a cart quantity. It starts with the current value, accepts only digit
 * strings on OK, and the caller reads the result through Quantity, which parses the box text on
 * each read.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace TelteNo.Controls
{
    /// <summary>
    /// Interaction logic for InputDialogQuantity.xaml
    /// </summary>
    public partial class InputDialogQuantity : Window
    {
        public InputDialogQuantity(int currentQuantity)
        {
            InitializeComponent();
            this.TxtBoxQuantity.Text = currentQuantity.ToString();
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // Empty text does nothing and leaves the dialog open; non-digit text shows an error
            // and also leaves it open.
            if (!string.IsNullOrEmpty(this.TxtBoxQuantity?.Text))
                if (IsNumeric(this.TxtBoxQuantity?.Text))
                {
                    this.DialogResult = true;
                }
                else
                    MessageBox.Show("Error, Quantity must be number!");
        }

        public bool IsNumeric(string value)
        {
            // Only digit characters pass, so "-2" and "1.5" are rejected; an empty string passes
            // All, but BtnOk_Click checks for empty text first.
            return value.All(char.IsNumber);
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Runs after rendering, so the starting quantity is selected and the first key typed
            // replaces it.
            this.TxtBoxQuantity.SelectAll();
            this.TxtBoxQuantity.Focus();

        }

        public int Quantity
        {
            // The text is parsed again on each read, e.g. "007" gives 7.
            get => Convert.ToInt32(TxtBoxQuantity.Text);
        }

        private void TxtBoxQuantity_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Keys go through to the box; BtnOk_Click refuses what is not a number.
        }

        private void BtnClear_Click(object sender, RoutedEventArgs e)
        {
            // Clear resets to one.
            this.TxtBoxQuantity.Text = "1";
            this.TxtBoxQuantity.Focus();
            this.TxtBoxQuantity.SelectAll();
        }
    }
}
