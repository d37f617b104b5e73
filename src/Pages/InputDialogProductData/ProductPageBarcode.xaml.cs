/*
 * First step of the product input pages: it shows the product's barcode for editing and its
 * product code as a read-only box, then hands the same product object to ProductPageGeneral. For
 * UPDATE the existing code is shown; for any other action the product is given the next ID from
 * ProductDAO before display.
 */
using System.Windows;
using System.Windows.Controls;
using ProductAction = TelteNo.Controls.InputDialogProductData.ProductAction;

namespace TelteNo.Pages.InputDialogProductData
{
    /// <summary>
    /// Interaction logic for ProductPageBarcode.xaml
    /// </summary>
    public partial class ProductPageBarcode : Page
    {
        private Models.Product _product;
        private ProductAction _action;
        private static Models.DAO.ProductDAO productsDAO = new();
        /// <summary>
        /// Field initializers run before the constructor body, so every new page queries the DAO
        /// for the next ID, even in UPDATE mode where the value is not used.
        /// </summary>
        int nextID = productsDAO.GetNextProductID();
        public ProductPageBarcode(Models.Product P, ProductAction productAction)
        {
            InitializeComponent();
            _product = P;
            _action = productAction;
            if (_action == ProductAction.UPDATE)
            {
                TxtBoxProductBarcode.Text = _product.ProductBarcode;
                TxtBoxProductCode.IsEnabled = false;
                TxtBoxProductBarcode.Focus();
                TxtBoxProductCode.Text = Models.ProjectApp.FormatID(_product.ProductCode);
            }
            else
            {
                TxtBoxProductBarcode.Text = _product.ProductBarcode;
                // Overwrites any code the product already had, so a new product always takes the
                // ID the DAO reports as next.
                _product.ProductCode = nextID;
                TxtBoxProductCode.Text = Models.ProjectApp.FormatID(_product.ProductCode);
                TxtBoxProductCode.IsEnabled = false;
                TxtBoxProductBarcode.Focus();

            }

            SetTabIndex();


        }

        private void BtnNext_Click(object sender, RoutedEventArgs e)
        {
            // The product instance is passed on rather than copied here, so the barcode must be
            // stored before navigating for the next page to see it.
            _product.ProductBarcode = TxtBoxProductBarcode.Text;
            NavigationService.Navigate(new ProductPageGeneral(_product, _action));
        }

        private void SetTabIndex()
        {
            TxtBoxProductBarcode.TabIndex = 0;
            BtnNext.TabIndex = 1;
            BtnCancel.TabIndex = 2;
        }
    }
}
