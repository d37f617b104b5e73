/*
 * Last step of the product input pages: it collects purchase and selling prices, taxes and
 * discount, validates them, and on save adds or updates the product through ProductDAO, then
 * closes the hosting InputDialogProductDataNav with a message. A refresh button previews the taxed
 * purchase price, final retail price and profit by loading the values into temporary Product
 * objects, so the Product model's own computed properties do the price math. The validators throw
 * Exception with a user-facing message, and the handlers catch it and show it in a MessageBox; the
 * empty check runs before the numeric check.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ProductAction = TelteNo.Controls.InputDialogProductData.ProductAction;

namespace TelteNo.Pages.ProductInputPages
{
    /// <summary>
    /// Interaction logic for ProductPagePrice.xaml
    /// </summary>
    public partial class ProductPagePrice : Page
    {
        private Models.Product _product;
        private ProductAction _action;
        /// <summary>
        /// Boxes are filled from the product only for UPDATE; for other actions they start with
        /// whatever the XAML sets.
        /// </summary>
        public ProductPagePrice(Models.Product P, ProductAction productAction)
        {
            _product = P;
            _action = productAction;
            InitializeComponent();
            if(_action == ProductAction.UPDATE)
                LoadTextFieldsWithProductData();
            SetTabIndex();
        }

        private void LoadTextFieldsWithProductData()
        {
            TxtBoxProductPurchasingPrice.Text = _product.ProductPurchasePrice.ToString();
            TxtBoxProductPurchasingTax.Text = _product.ProductPurchasingTax.ToString();
            TxtBoxProductSellingPrice.Text = _product.ProductSellingPrice.ToString();
            TxtBoxRetailTax.Text = _product.ProductSellingTax.ToString();
            TxtBoxDiscount.Text = _product.ProductDiscount.ToString();
        }

        /// <summary>
        /// Steps run in order: empty check, numeric check, then the product fields are copied from
        /// the boxes. Nothing is saved unless the page is hosted in an InputDialogProductDataNav
        /// window.
        /// </summary>
        private void BtnSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ValidateEmptyFields();
                ValidateNumericFields();
                var inputDialog = Window.GetWindow(this) as Controls.InputDialogProductDataNav;
                if (inputDialog != null)
                {
                    LoadProductWithTextFields();
                    try
                    {
                        if (_action == ProductAction.ADD)
                        {
                            //---------- Check if the product barcode exists in the DB, if it does, we should ask to update it instead adding a new one.

                            var productsDAO = new Models.DAO.ProductDAO();
                            // Reads every product and compares barcodes in memory; a match whose
                            // barcode is null or empty does not block the add.
                            var result = productsDAO.GetAllProducts().Where(x => x.ProductBarcode == _product.ProductBarcode)
                                                                        .FirstOrDefault();

                            if (result != null && !String.IsNullOrEmpty(result.ProductBarcode))
                            {
                                MessageBox.Show("The product barcode already exists, please search the product and update/delete it");
                                // Returning here leaves the dialog open so the user can change the
                                // barcode or cancel.
                                return;
                            }
                            // Only a true result closes the dialog; a false result leaves it open
                            // with no message set.
                            if (productsDAO.AddProduct(_product))
                            {
                                inputDialog.Message = "Product Added Successfully";
                                inputDialog.DialogResult = true;
                                inputDialog.Close();
                            }
                        }
                        else
                        {
                            var productsDAO = new Models.DAO.ProductDAO();
                            if (productsDAO.UpdateProduct(_product))
                            {
                                inputDialog.Message = "Product Updated Successfully";
                                inputDialog.DialogResult = true;
                                inputDialog.Close();
                            }
                            else
                            {
                                // The message is set but the dialog stays open, so the user can
                                // retry.
                                inputDialog.Message = "Error inserting new Product";
                            }
                        }

                    }
                    catch (Exception ex)
                    {
                        // An exception from the DAO also closes the dialog with DialogResult true;
                        // only the message, which holds the exception text, tells the caller it
                        // failed.
                        inputDialog.Message = ex.Message;
                        inputDialog.DialogResult = true;
                        inputDialog.Close();
                    }
                }


            }
            catch (Exception ex)
            {
                // Validation failures land here and are shown directly, before anything is written
                // to the product.
                MessageBox.Show(ex.Message);
            }
        }

        private void LoadProductWithTextFields()
        {
            // Parsing uses the current culture, the same as the TryParse in IsNumeric, so text
            // that passed validation parses here.
            _product.ProductPurchasePrice = decimal.Parse(TxtBoxProductPurchasingPrice.Text);
            _product.ProductPurchasingTax = decimal.Parse(TxtBoxProductPurchasingTax.Text);
            _product.ProductSellingPrice = decimal.Parse(TxtBoxProductSellingPrice.Text);
            _product.ProductSellingTax = decimal.Parse(TxtBoxRetailTax.Text);
            _product.ProductDiscount = decimal.Parse(TxtBoxDiscount.Text);
        }

        private void BtnBack_Click(object sender, RoutedEventArgs e)
        {
            // Going back passes the same product, but values typed on this page are not copied
            // into it first.
            NavigationService.Navigate(new InputDialogProductData.ProductPageGeneral(_product, _action));
        }

        private void BtnRefreshCalculations_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ValidateEmptyFields();
                ValidateNumericFields();

                TxtBoxProductPriceAfterTax.Text = PurchasePriceWithTax(decimal.Parse(TxtBoxProductPurchasingPrice.Text), decimal.Parse(TxtBoxProductPurchasingTax.Text));

               

                TxtBoxFinalRetailPrice.Text = PriceWithDiscountAndTax(decimal.Parse(TxtBoxProductSellingPrice.Text), decimal.Parse(TxtBoxDiscount.Text), decimal.Parse(TxtBoxRetailTax.Text));

                // Parses the two result boxes just written, so profit is computed from values
                // already rounded to two decimals; this line must stay after the two above.
                TxtBoxProfitMargin.Text = ProfitWithPercentage(decimal.Parse(TxtBoxProductPriceAfterTax.Text), decimal.Parse(TxtBoxFinalRetailPrice.Text));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Margin is relative to the taxed purchase price: 80 and 100 give "¥ 20.00  |  25.0%". A
        /// purchase price of 0 makes the decimal division throw, and the refresh handler shows that
        /// message.
        /// </summary>
        private string ProfitWithPercentage(decimal productPriceAfterTax, decimal finalRetailPrice)
        {
            decimal profit = finalRetailPrice - productPriceAfterTax;
            decimal percentage = (profit / productPriceAfterTax) * 100;
            return "¥ " + profit.ToString("0.00") + "  |  " + percentage.ToString("0.0") + "%";
        }

        /// <summary>
        /// Sets only the purchase fields on a fresh Product so that ProductPurchasingTaxedPrice
        /// applies the model's own tax rule.
        /// </summary>
        private string PurchasePriceWithTax(decimal productPrice, decimal productTax)
        {
            var product = new Models.Product();
            product.ProductPurchasePrice = productPrice;
            product.ProductPurchasingTax = productTax;
            return product.ProductPurchasingTaxedPrice.ToString("0.00");
        }

        /// <summary>
        /// With quantity set to 1, ProductTotal gives the per-unit retail price after discount and
        /// tax, as the model computes it.
        /// </summary>
        private string PriceWithDiscountAndTax(decimal productPrice, decimal productDiscount, decimal productTax)
        {
            var product = new Models.Product();
            product.ProductSellingPrice = productPrice;
            product.ProductDiscount = productDiscount;
            product.ProductSellingTax = productTax;
            product.ProductQuantity = 1;

            return product.ProductTotal.ToString("0.00");
        }

        public bool IsNumeric(string? value)
        {
            // TryParse returns false for null, so null input counts as not numeric.
            if (decimal.TryParse(value, out _))
                return true;
            else
                return false;
        }

        /// <summary>
        /// The order of the checks decides which message appears when several fields are invalid.
        /// </summary>
        private void ValidateNumericFields()
        {
            if (!IsNumeric(TxtBoxProductSellingPrice.Text))
                throw new Exception("Product Selling Price must be a number");

            if (!IsNumeric(TxtBoxProductPurchasingPrice.Text))
                throw new Exception("Product Purchase Price must be a number");

            if (!IsNumeric(TxtBoxDiscount.Text))
                throw new Exception("Product Discount must be a number");

            if (!IsNumeric(TxtBoxRetailTax.Text))
                throw new Exception("Product Tax must be a number");

            if (!IsNumeric(TxtBoxProductPurchasingTax.Text))
                throw new Exception("Product Purchasing Tax must be a number");
        }

        private void ValidateEmptyFields()
        {
            // Whitespace-only text passes this check but then fails the numeric check.
            if (String.IsNullOrEmpty(TxtBoxProductSellingPrice.Text))
                throw new Exception("Product Price cannot be empty");

            if (String.IsNullOrEmpty(TxtBoxProductPurchasingPrice.Text))
                throw new Exception("Product Purchase Price cannot be empty");

            if (String.IsNullOrEmpty(TxtBoxRetailTax.Text))
                throw new Exception("Product Selling Tax cannot be empty");

            if (String.IsNullOrEmpty(TxtBoxDiscount.Text))
                throw new Exception("Product Discount cannot be empty");

            if (String.IsNullOrEmpty(TxtBoxProductPurchasingTax.Text))
                throw new Exception("Product Purchasing Tax cannot be empty");
        }

        /// <summary>
        /// Controls not given an index here keep their default tab order.
        /// </summary>
        private void SetTabIndex()
        {
            TxtBoxProductPurchasingPrice.TabIndex = 0;
            TxtBoxProductSellingPrice.TabIndex = 1;
            TxtBoxRetailTax.TabIndex = 2;
            TxtBoxDiscount.TabIndex = 3;
            BtnSave.TabIndex = 4;
            BtnCancel.TabIndex = 5;
        }
    }
}
