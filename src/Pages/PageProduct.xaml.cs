/*
 * Shows all products in a grid backed by a cached list from ProductDAO, and lets the user search,
 * add, edit and delete products. Searches never go back to the DAO. Name searches filter the cache
 * as the text changes, and code or barcode searches filter it when Enter is pressed. Add, edit and
 * delete work through a dialog or ProductDAO, then RefreshGridView reloads the cache and rebinds
 * the grid. The edit and delete buttons follow the grid selection and are switched off when the
 * grid loses focus.
 */
using TelteNo.Controls;
using TelteNo.Models;
using TelteNo.Models.DAO;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TelteNo.Pages
{
    /// <summary>
    /// Interaction logic for PageProduct.xaml
    /// </summary>
    public partial class PageProduct : Page
    {
        /// <summary>
        /// Every search filters this full product list. RefreshGridView replaces it, so later
        /// searches see products that were added, changed or deleted.
        /// </summary>
        private List<Product> _cachedList;
        public PageProduct()
        {
            InitializeComponent();

            var productDAO = new ProductDAO();

            // The list is sorted by name only here. RefreshGridView keeps whatever order
            // GetAllProducts returns.
            _cachedList = productDAO.GetAllProducts().OrderBy(x => x.ProductName).ToList();
            ProductsDG.ItemsSource = _cachedList;

            TxtBoxSearch.Focus();
        }

        private void BtnAddProduct_Click(object sender, RoutedEventArgs e)
        {
            var product = new Product();
            var inputDialog = new InputDialogProductDataNav(product, Controls.InputDialogProductData.ProductAction.ADD);
            // ShowDialog returns a nullable bool, so the message shows only on an explicit true.
            // The grid is reloaded after either outcome.
            if (inputDialog.ShowDialog() == true)
            {
                MessageBox.Show(inputDialog.Message);
            }
            RefreshGridView();
        }


        private void BtnEditProduct_Click(object sender, RoutedEventArgs e)
        {
            if (ProductsDG.SelectedItem != null)
            {
                var product = (Product)ProductsDG.SelectedItem;
                var inputDialog = new InputDialogProductDataNav(product, Controls.InputDialogProductData.ProductAction.UPDATE);
                if (inputDialog.ShowDialog() == true)
                {
                    MessageBox.Show(inputDialog.Message);
                    // Clearing the search fires TextBox_TextChanged, which rebinds the whole
                    // cached list before RefreshGridView swaps in the reloaded one.
                    TxtBoxSearch.Clear();
                    TxtBoxSearch.Focus();
                }
                RefreshGridView();
            }
        }
        private void RefreshGridView()
        {
            var productDAO = new ProductDAO();

            _cachedList = productDAO.GetAllProducts();

            // Setting null first makes the grid drop its current rows before the new list is
            // bound, including any filtered sequence left by a search.
            ProductsDG.ItemsSource = null;
            ProductsDG.ItemsSource = _cachedList;

        }

        private void BtnDeleteProduct_Click(object sender, RoutedEventArgs e)
        {
            // The confirmation comes before the selection check, so answering Yes with nothing
            // selected deletes nothing.
            if (MessageBox.Show("Are you sure you want to delete this product?", "Alert", MessageBoxButton.YesNo, MessageBoxImage.Information) == MessageBoxResult.Yes)
            {
                if (ProductsDG.SelectedItem != null)
                {
                    var product = (Product)ProductsDG.SelectedItem;
                    var productDAO = new ProductDAO();

                    productDAO.DeleteProduct(product);
                    RefreshGridView();
                }
            }
        }

        private void BtnPrintLabel_Click(object sender, RoutedEventArgs e)
        {


        }

        private void ProductsDG_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only the edit and delete buttons follow the selection. The print button is never
            // enabled here.
            if (ProductsDG.SelectedItem != null)
            {
                BtnEditProduct.IsEnabled = true;
                BtnDeleteProduct.IsEnabled = true;
            }
            else
            {
                BtnEditProduct.IsEnabled = false;
                BtnDeleteProduct.IsEnabled = false;
            }
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {

            if (!string.IsNullOrEmpty(TxtBoxSearch.Text))
            {
                // Name filtering runs only while RbProductName is checked. With the code button
                // checked, typing leaves the grid as it is until Enter reaches
                // TxtBoxSearch_KeyDown. Where is lazy, so the grid itself enumerates the filter
                // over _cachedList.
                if (RbProductName.IsChecked == true)
                    ProductsDG.ItemsSource = _cachedList.Where(x => x.ProductName.Contains(TxtBoxSearch.Text, System.StringComparison.OrdinalIgnoreCase));
            }
            else
            {
                ProductsDG.ItemsSource = null;
                ProductsDG.ItemsSource = _cachedList;
            }
        }

        /// <summary>
        /// Buttons are disabled whenever the grid loses focus, except to a click on one of them.
        /// </summary>
        private void ProductsDG_LostFocus(object sender, RoutedEventArgs e)
        {
            if (BtnEditProduct.IsMouseOver || BtnDeleteProduct.IsMouseOver || BtnPrintLabel.IsMouseOver) return;
            BtnEditProduct.IsEnabled = false;
            BtnDeleteProduct.IsEnabled = false;
            BtnPrintLabel.IsEnabled = false;
        }

        private void Rb_Checked_Changed(object sender, RoutedEventArgs e)
        {
            TxtBoxSearch.Focus();
            // Clearing the text fires TextBox_TextChanged, so the full list comes back each time
            // the search mode changes.
            TxtBoxSearch.Text = string.Empty;
        }

        private void TxtBoxSearch_KeyDown(object sender, KeyEventArgs e)
        {
            // barcode won't get caught by Text Changed if using decimal radio button selected
            if (e.Key == Key.Enter)
            {
                if (RbProductCode.IsChecked == true)
                {

                    // If the text is not a number, productCode stays 0 and codes are compared
                    // against 0. For "0042", a product matches when its barcode contains "0042" or
                    // its code is 42.
                    int.TryParse(TxtBoxSearch.Text, out int productCode);
                    ProductsDG.ItemsSource = _cachedList.Where(x => x.ProductBarcode.Contains(TxtBoxSearch.Text, System.StringComparison.OrdinalIgnoreCase)
                    || x.ProductCode == productCode);
                }

            }
        }
    }
}
