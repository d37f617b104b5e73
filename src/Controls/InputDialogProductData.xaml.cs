/*
 * A product form used both to add a new product and to edit an existing one, chosen by the
 * ProductAction passed to the constructor. The add constructor shows the next product code from
 * ProductDAO and an expiry date one year ahead. The update constructor copies the given product's
 * fields into the boxes and keeps the product for its id. On save the fields are checked for
 * emptiness, then as numbers, then for the date, and the first failure is shown. A valid form
 * becomes a Product that goes to ProductDAO's add or update, and success closes the dialog with
 * DialogResult true and a Message.
 */
using TelteNo.Models;
using TelteNo.Models.DAO;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace TelteNo.Controls
{
    /// <summary>
    /// Interaction logic for InputDialogProductData.xaml
    /// </summary>
    public partial class InputDialogProductData : Window
    {
        /// <summary>
        /// Set only by the second constructor; the save path reads it only when _action is UPDATE.
        /// </summary>
        private Product _product;
        private ProductAction _action;

        public enum ProductAction
        {
            ADD,UPDATE
        }

        public InputDialogProductData(ProductAction action)
        {
            this.InitializeComponent();
            SetTabIndex();
            _action = action;
            // The default expiry is one year from today's date, e.g. a product added today expires
            // on the same day next year.
            this.TxtBoxExpiryDate.Text = DateTime.Now.AddYears(1).Date.ToString("yyyy/MM/dd");
            ProductDAO pdao = new ProductDAO();
            // The code comes from the DAO's next id, and the box is disabled so the user cannot
            // change it.
            this.TxtBoxProductCode.Text = ProjectApp.FormatID(pdao.GetNextProductID());
            this.TxtBoxProductCode.IsEnabled = false;
            this.TxtBoxProductBarcode.Focus();
        }

        public InputDialogProductData(ProductAction action, Product P)
        {
            this.InitializeComponent();

            SetTabIndex();
            string title = "Update Product";
            this._product = P;
            _action = action;
            this.TxtTitle.Text = title;
            this.Title = title;

            // Only the update form gets this background on the save button.
            BtnSave.Background = Brushes.LightYellow;
            

            this.TxtBoxProductCode.Text = P.ProductCode.ToString();
            this.TxtBoxProductName.Text = P.ProductName;
            this.TxtBoxProductBarcode.Text = P.ProductBarcode.ToString();
            this.TxtBoxProductQuantity.Text = P.ProductQuantity.ToString();
            this.TxtBoxProductPurchasePrice.Text = P.ProductPurchasePrice.ToString();
            this.TxtBoxProductPrice.Text = P.ProductSellingPrice.ToString();
            this.TxtBoxDiscount.Text = P.ProductDiscount.ToString();
            // The selling-price box shows the price after discount, worked out by
            // PriceWithDiscount rather than read from the product.
            this.TxtBoxSellingPrice.Text = PriceWithDiscount(P.ProductSellingPrice, P.ProductDiscount);
            this.TxtBoxTax.Text = P.ProductSellingTax.ToString();
            this.TxtBoxExpiryDate.Text = P.ProductExpiryDate.ToString();

            
        }

        /// <summary>
        /// Sets the order in which Tab moves from code and barcode through the fields to Save and
        /// Cancel.
        /// </summary>
        private void SetTabIndex()
        {
            this.TxtBoxProductCode.TabIndex = 0;
            this.TxtBoxProductBarcode.TabIndex = 1;
            this.TxtBoxProductName.TabIndex = 2;
            this.TxtBoxProductQuantity.TabIndex = 3;
            this.TxtBoxSellingPrice.TabIndex = 4;
            this.TxtBoxDiscount.TabIndex = 5;
            this.TxtBoxTax.TabIndex = 6;
            this.TxtBoxExpiryDate.TabIndex = 7;
            this.BtnSave.TabIndex = 8;
            this.BtnCancel.TabIndex = 9;


        }
        /// <summary>
        /// Set on a successful save, on an update that returns false, and on a save exception, for
        /// the caller to read after the dialog closes.
        /// </summary>
        public string Message { get; set; }

        private string PriceWithDiscount(decimal productPrice, decimal productDiscount)
        {
            // The discount is a percentage: price 200 with discount 15 gives 200 - 200 * 0.15 =
            // 170, shown as "170.00".
            return (productPrice - (productPrice * (productDiscount/100))).ToString("0.00");
        }

        private void TxtBoxSellingPrice_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {


        }


        public bool IsNumeric(string value)
        {
            // Accepts anything decimal.TryParse reads in the current culture, such as "12.5" or
            // "-3".
            if (decimal.TryParse(value, out _))
                return true;
            else
                return false;
        }

        private void TxtBoxPriceDisc_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            // The selling price is recalculated only when both price and discount parse; otherwise
            // it keeps its last value.
            if (!string.IsNullOrEmpty(this.TxtBoxProductPrice.Text) && IsNumeric(this.TxtBoxProductPrice.Text) && !string.IsNullOrEmpty(this.TxtBoxDiscount.Text) && IsNumeric(this.TxtBoxDiscount.Text))
            {
               this.TxtBoxSellingPrice.Text = PriceWithDiscount(decimal.Parse(this.TxtBoxProductPrice.Text), decimal.Parse(this.TxtBoxDiscount.Text));
            }
        }

        private void BtnSave_Click(object sender, RoutedEventArgs e)
        {
            
            try
            {
                // Validation runs first and returns on the first failure, so nothing reaches the
                // DAO while a field is empty or invalid.
                ValidateEmptyFields();
                ValidateNumericFields();
                // An expiry text that cannot be read as a date makes Convert.ToDateTime throw, and
                // the catch below shows that message too.
                ValidateDate();

            }
            catch(Exception ex)
            {
                MessageBox.Show(ex.Message);
                return;
            }

            try
            {

                if (_action == ProductAction.ADD)
                {
                    ProductDAO pDAO = new ProductDAO();

                    

                    // The product is built from the raw box texts; the base price and discount are
                    // passed, not the computed selling-price box.
                    Product p = new Product(this.TxtBoxProductName.Text, this.TxtBoxProductCode.Text, this.TxtBoxProductBarcode.Text,
                        this.TxtBoxProductQuantity.Text, this.TxtBoxProductPrice.Text, this.TxtBoxDiscount.Text, this.TxtBoxTax.Text,
                        this.TxtBoxExpiryDate.Text, this.TxtBoxProductPurchasePrice.Text);

                    // If AddProduct returns false, neither DialogResult nor Message is set and the
                    // dialog stays open.
                    if (pDAO.AddProduct(p))
                    {
                        this.DialogResult = true;
                        this.Message = "Product Added Successfully";
                    }

                }
                else
                {
                    ProductDAO pDAO = new ProductDAO();

                    Product p = new Product(this.TxtBoxProductName.Text, this.TxtBoxProductCode.Text, this.TxtBoxProductBarcode.Text,
                        this.TxtBoxProductQuantity.Text, this.TxtBoxProductPrice.Text, this.TxtBoxDiscount.Text, this.TxtBoxTax.Text,
                        this.TxtBoxExpiryDate.Text, this.TxtBoxProductPurchasePrice.Text);

                    // The id of the product being edited is kept so the update targets the same
                    // record.
                    p.ProductId = _product.ProductId;
                    

                    // A false result sets Message but leaves the dialog open without showing it.
                    if (pDAO.UpdateProduct(p))
                    {
                        this.Message = "Product Updated Successfully";
                        this.DialogResult = true;
                    }
                    else
                        this.Message = "Error insertingg new Product";
                }

            }

            catch (Exception ex)
            {
                // A save exception is shown and the dialog stays open, so it is not taken as saved.
                this.Message = ex.Message;

                MessageBox.Show(ex.Message);
            }

        }

        private void ValidateDate()
        {
            // Only the date parts are compared, so an expiry of today passes and yesterday throws.
            if (Convert.ToDateTime(this.TxtBoxExpiryDate.Text).Date < DateTime.Now.Date)
                throw new Exception("Product Expiry must be an upcoming date");
        }

        private void ValidateNumericFields()
        {
            // Because IsNumeric uses decimal.TryParse, a quantity such as "2.5" passes this check.
            if (!IsNumeric(this.TxtBoxProductQuantity.Text))
                throw new Exception("Product Quantity must be a number");

            if (!IsNumeric(this.TxtBoxProductPrice.Text))
                throw new Exception("Product Price must be a number");

            if (!IsNumeric(this.TxtBoxProductPurchasePrice.Text))
                throw new Exception("Product Purchase Price must be a number");

            if (!IsNumeric(this.TxtBoxDiscount.Text))
                throw new Exception("Product Discount must be a number");

            if (!IsNumeric(this.TxtBoxTax.Text))
                throw new Exception("Product Tax must be a number");
        }

        private void ValidateEmptyFields()
        {
            // IsNullOrEmpty lets a name made only of spaces through.
            if (string.IsNullOrEmpty(this.TxtBoxProductName.Text))
                throw new Exception("Product Name cannot be empty");

            if (string.IsNullOrEmpty(this.TxtBoxProductQuantity.Text))
                throw new Exception("Product Quantity cannot be empty");

            if (string.IsNullOrEmpty(this.TxtBoxProductPrice.Text))
                throw new Exception("Product Price cannot be empty");

            if (string.IsNullOrEmpty(this.TxtBoxProductPurchasePrice.Text))
                throw new Exception("Product Purchase Price cannot be empty");

            if (string.IsNullOrEmpty(this.TxtBoxDiscount.Text))
                throw new Exception("Product Discount cannot be empty");

            if (string.IsNullOrEmpty(this.TxtBoxTax.Text))
                throw new Exception("Product Tax cannot be empty");

            if (string.IsNullOrEmpty(this.TxtBoxExpiryDate.Text))
                throw new Exception("Product Expiry date cannot be empty");
        }

        private void TxtBoxProductPurchasePrice_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        private void TextBox_SelectAll(object sender, RoutedEventArgs e)
        {
            // Shared handler that selects the whole text of whichever box raised the event.
            TextBox textbox = sender as TextBox;
            textbox.SelectAll();

        }

        private void TxtBoxProductBarcode_GotMouseCapture(object sender, MouseEventArgs e)
        {
            
        }

    }
}
