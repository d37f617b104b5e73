/*
 * Product input page that sits between the barcode page and the price page. It shows the name,
 * quantity and expiry date of the Product it is handed, all passed along the pages with the same
 * action. On Next it validates the fields, writes them into that Product and moves on. For an
 * update the expiry field starts from the product's own date, otherwise from one year after today.
 */
using ProductAction = TelteNo.Controls.InputDialogProductData.ProductAction;
using TelteNo.Controls.Inputs;
using TelteNo.Models;
using TelteNo.Pages.ProductInputPages;
using System;
using System.Windows;
using System.Windows.Controls;

namespace TelteNo.Pages.InputDialogProductData
{
    public partial class ProductPageGeneral : Page
    {
        private Product _product;
        private ProductAction _action;

        public ProductPageGeneral(Product P, ProductAction productAction)
        {
            _product = P;
            _action = productAction;

            InitializeComponent();

            if (_action == ProductAction.UPDATE)
                TxtDatePicker.Text = _product.ProductExpiryDate.ToString("d");
            else
                TxtDatePicker.Text = DateTime.Now.AddYears(1).Date.ToString("d");

            TxtBoxProductName.Text = _product.ProductName;
            TxtBoxProductQuantity.Text = _product.ProductQuantity.ToString();

            SetTabIndex();
        }

        private void BtnNext_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Each check throws on the first bad field; the catch shows that message, and the
                // product stays unchanged.
                ValidateEmptyFields();
                ValidateNumericFields();
                // The text above is written in the current culture's short date form, which this
                // parse reads back in any culture.
                bool success = DateTime.TryParse(TxtDatePicker.Text, out DateTime expiryDate);
                if (!success) throw new Exception("Product expiry not in valid format");

                // The product is changed only after every check and the date parse pass, so a
                // failed Next leaves it as it was.
                _product.ProductName = TxtBoxProductName.Text.ToUpper();
                // Text such as 2.5 passes IsNumeric but makes int.Parse throw, and the catch shows
                // that as a message.
                _product.ProductQuantity = int.Parse(TxtBoxProductQuantity.Text);
                _product.ProductExpiryDate = expiryDate.Date;
                NavigationService.Navigate(new ProductPagePrice(_product, _action));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void BtnBack_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new ProductPageBarcode(_product, _action));
        }

        private void ValidateNumericFields()
        {
            if (!IsNumeric(TxtBoxProductQuantity.Text)) throw new Exception("Product Quantity must be a number");
        }

        private void ValidateEmptyFields()
        {
            if (String.IsNullOrEmpty(TxtBoxProductName.Text)) throw new Exception("Product name cannot be empty");
            if (String.IsNullOrEmpty(TxtBoxProductQuantity.Text)) throw new Exception("Product Quantity cannot be empty");
            // Only this exact text counts as an unset date; any other unparsable text is caught
            // later by TryParse.
            if (String.Equals(TxtDatePicker.Text, "0/0/0000")) throw new Exception("Product Expiry Date is not set");
        }

        /// <summary>
        /// Accepts any decimal in the current culture, including negative and fractional values.
        /// </summary>
        public bool IsNumeric(string value)
        {
            return decimal.TryParse(value, out _);
        }

        /// <summary>
        /// Tab order runs name, quantity, date, then Back, Next, Cancel.
        /// </summary>
        private void SetTabIndex()
        {
            TxtBoxProductName.TabIndex = 0;
            TxtBoxProductQuantity.TabIndex = 1;
            TxtDatePicker.TabIndex = 2;
            BtnBack.TabIndex = 3;
            BtnNext.TabIndex = 4;
            BtnCancel.TabIndex = 5;
        }

        private void BtnProductExpiry_Click(object sender, RoutedEventArgs e)
        {
            InputDialogProductExpiry inputDialog = new InputDialogProductExpiry();

            bool? dialogResult = inputDialog.ShowDialog();

            // Only an OK result updates the field; cancelling the dialog keeps the previous date.
            if (dialogResult == true)
            {
                TxtDatePicker.Text = inputDialog.ExpiryDate.ToString("M/d/yyyy");
            }
        }
    }
}
