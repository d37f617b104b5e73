/*
 * Shows past sales in a grid and lets the user filter by sale ID, print a duplicate receipt or
 * reopen a sale in MainWindow. The constructor loads sales, sale details, products and customers
 * once into lists, and the handlers work only from these lists, so data changed elsewhere appears
 * only after a new page is built. Printing joins the cached details with the cached products for
 * the selected sale, rebuilds them as Product objects and gives them to Reporting.Receipt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TelteNo.Pages
{
    /// <summary>
    /// Interaction logic for PageSales.xaml
    /// </summary>
    public partial class PageSales : Page
    {
        private List<Models.Sale.SaleDG> sales;
        private List<Models.SaleDetails> saleDetails;
        private List<Models.Product> products;
        private List<Models.Customer> customers;

        public PageSales()
        {
            InitializeComponent();

            var productsDAO = new Models.DAO.ProductDAO();
            var salesDAO = new Models.DAO.SaleDAO();
            var saleDetailsDAO = new Models.DAO.SaleDetailsDAO();
            var customersDAO = new Models.DAO.CustomerDAO();
            saleDetails = saleDetailsDAO.GetAllSaleDetails();
            sales = salesDAO.GetSalesDGView();
            products = productsDAO.GetAllProducts();
            customers = customersDAO.GetAllCustomers();

            SalesDG.ItemsSource = sales;
            TxtBoxSearch.Focus();

        }

        private void SalesDG_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selection changes only ever enable the print button; clearing the selection does not
            // disable it, and the print handler returns early when nothing is selected.
            if (SalesDG.SelectedItem != null && SalesDG.SelectedIndex != -1)
            {
              BtnPrintDuplicateReceipt.IsEnabled = true;
            }
        }

        /// <summary>
        /// Inner-joins every cached detail with its product, then filters to the requested sale and
        /// orders by product code. Total is quantity times unit price with tax and discount left
        /// out: 3 units at 2.50 give 7.50.
        /// </summary>
        private List<PageRefunds.ProductDGHandler> GetSaleDetails(int Id)
        {
            // A detail whose product is not in the cache drops out of the receipt.
            return (from s in saleDetails
                   join p in products
                   on s.ProductCode equals p.ProductCode
                   select new PageRefunds.ProductDGHandler
                   {
                       SaleID = s.SaleID,
                       ProductCode = s.ProductCode,
                       ProductName = p.ProductName,
                       Quantity = s.Quantity,
                       UnitPrice = s.UnitPrice,
                       Tax = s.Tax,
                       Discount = s.Discount,
                       Total = s.Quantity * s.UnitPrice
                   } into productDGHandlers
                   where productDGHandlers.SaleID == Id
                   orderby productDGHandlers.ProductCode
                   select productDGHandlers).ToList();
        }


        private void BtnEditSales_Click(object sender, RoutedEventArgs e)
        {
            var sale = ((Models.Sale)SalesDG.SelectedValue);

            // The current window is hidden, not closed, before MainWindow opens with the selected
            // sale.
            Window.GetWindow(this).Hide();
            var window = new MainWindow(sale);
            window.Show();
        }

        private void TxtBoxSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            
        }

        private void TxtBoxSearch_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Tab)
            {
                if (!String.IsNullOrEmpty(TxtBoxSearch.Text))
                {
                    int saleID;
                    // The parse result is not checked: text that is not a number leaves saleID at
                    // 0, and the grid then shows only sales whose ID is 0.
                    Int32.TryParse(TxtBoxSearch.Text, out saleID);
                    // Clearing ItemsSource first forces the grid to rebind even when the new
                    // source has the same contents.
                    SalesDG.ItemsSource = null;
                    // Where is lazy, so the filter runs when the grid enumerates it, against the
                    // cached sales list.
                    SalesDG.ItemsSource = sales.Where(x => x.SaleID == saleID);
                }
                else
                {
                    SalesDG.ItemsSource = null;
                    SalesDG.ItemsSource = sales;
                }
            }
        }

        private void BtnPrintDuplicateReceipt_Click(object sender, RoutedEventArgs e)
        {
            var sale = ((Models.Sale)SalesDG.SelectedValue);
            if (sale == null)
                return;
            List<PageRefunds.ProductDGHandler> productsDG = GetSaleDetails(sale.SaleID);
            List<Models.Product> productSold = new List<Models.Product>();

            foreach (var p in productsDG)
            {
                // Maps each receipt line back to a Product, using the selling fields for the sold
                // price, tax and discount, because Receipt takes products.
                productSold.Add(new Models.Product
                {
                    ProductCode = p.ProductCode,
                    ProductName = p.ProductName,
                    ProductSellingTax = p.Tax,
                    ProductDiscount = p.Discount,
                    ProductSellingPrice = p.UnitPrice,
                    ProductQuantity = p.Quantity
                });
            }

            if (sale != null)
            {
                // The button stays disabled while Print runs on the UI thread, so repeated clicks
                // cannot start a second print in the meantime.
                BtnPrintDuplicateReceipt.IsEnabled = false;

                Reporting.Receipt receipt = new Reporting.Receipt(sale.SaleID, productSold, Reporting.Receipt.RECEIPT_TYPE.DUPLICATE_RECEIPT,0,0,0);
                receipt.Print();
                BtnPrintDuplicateReceipt.IsEnabled = true;
            }
        }
    }
}
