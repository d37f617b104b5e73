/*
 * Shows the product inventory with summary counts and lets the user filter it by stock or expiry
 * state, or search it. All products are loaded once per page instance, sorted by name, and every
 * filter and search works on that in-memory list. The filter buttons share one click handler,
 * which picks a query by the button's Name. UpdateDataGridView then swaps the grid source and
 * updates the total count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using TelteNo.Models;
using TelteNo.Models.DAO;
using TelteNo.Reporting;

namespace TelteNo.Pages
{
    /// <summary>
    /// Interaction logic for PageInventory.xaml
    /// </summary>
    public partial class PageInventory : Page
    {
        /// <summary>
        /// Static, so every PageInventory instance shares one DAO.
        /// </summary>
        private static ProductDAO productDAO = new ProductDAO();

        /// <summary>
        /// Runs before the constructor body, so the list is loaded before InitializeComponent.
        /// </summary>
        private List<Product> products = productDAO.GetAllProducts().OrderBy(x => x.ProductName).ToList();

        public PageInventory()
        {
            InitializeComponent();
            ProductsDG.ItemsSource = products;
            TxtBoxTotalProducts.Text = products.Count().ToString();
            // Low stock means a quantity of 50 or less.
            TxtBoxProductsLowStock.Text = products.Where(x => x.ProductQuantity <= 50).Count().ToString();
            // The cutoff includes past dates, so an expired product is counted here as well as in
            // the expired count. For example, a product that expired 5 days ago is in both counts.
            TxtBoxProductsNearExpiry.Text = products.Where(x => x.ProductExpiryDate <= DateTime.Now.AddDays(30)).Count().ToString();
            TxtBoxProductsExpired.Text = products.Where(x => x.ProductExpiryDate < DateTime.Now).Count().ToString();
        }

        private void FilterBtn_Click(object sender, RoutedEventArgs e)
        {
            Button button = (Button)sender;

            IEnumerable<Product> updated = new List<Product>();

            // A button name not listed here leaves the empty list, so the grid is cleared.
            switch (button.Name)
            {
                case "BtnIsExpired" :
                    updated = products.Where(x => x.ProductExpiryDate < DateTime.Now);
                    break;
                case "BtnReset" :
                    // Reset also builds an InventoryReport from the name-sorted list before
                    // showing all products.
                    PrintInventoryReport(products.OrderBy(x => x.ProductName).ToList());
                    updated = products;
                    break;
                case "BtnNearExpiry" :
                    updated = products.Where(x => x.ProductExpiryDate <= DateTime.Now.AddDays(30));
                    break;
                case "BtnLowStock" :
                    updated = products.Where(x => x.ProductQuantity <= 50);
                    break;
            }

            UpdateDataGridView(updated);
        }

        private void PrintInventoryReport(List<Product> products)
        {
            new InventoryReport(products);
        }

        private void UpdateDataGridView(IEnumerable<Product> products)
        {
            ProductsDG.ItemsSource = null;
            ProductsDG.ItemsSource = products;
            // Only the total box follows the filter. The low-stock and expiry counts keep their
            // constructor values.
            TxtBoxTotalProducts.Text = products.Count().ToString();
        }

        private void TxtBoxSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(TxtBoxSearch.Text))
            {
                // If parsing fails, productCode is 0. A non-numeric query like "abc" then also
                // matches products whose ProductCode is 0.
                int.TryParse(TxtBoxSearch.Text, out int productCode);
                if (RbProductCode.IsChecked == true) ProductsDG.ItemsSource = products.Where(x => x.ProductBarcode.Contains(TxtBoxSearch.Text, StringComparison.OrdinalIgnoreCase) || x.ProductCode == productCode);
                if (RbProductName.IsChecked == true) ProductsDG.ItemsSource = products.Where(x => x.ProductName.Contains(TxtBoxSearch.Text, StringComparison.OrdinalIgnoreCase));
            }
            else
            {
                ProductsDG.ItemsSource = null;
                ProductsDG.ItemsSource = products;
            }
        }
    }
}
