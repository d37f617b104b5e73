/*
 * Loads a past sale by its numeric ID and lets the user lower the quantity kept on each line,
 * adding up a refund amount; it then writes the kept quantities back and marks the sale refunded.
 * LoadSale joins the sale detail rows with the product list twice, giving two separate carts.
 * cart_original is shown in the grid and edited by the + and - row buttons, while cart_backup
 * keeps the sold quantities as upper limits. BtnConfirmRefund_Click saves each line through
 * SaleDetailsDAO, sets the sale status, prints a receipt of the returned quantities and calls
 * Reset to clear all state for the next sale.
 */
using TelteNo.Models;
using TelteNo.Models.DAO;
using TelteNo.Reporting;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TelteNo.Pages
{
    /// <summary>
    /// Interaction logic for PageRefunds.xaml
    /// </summary>
    public partial class PageRefunds : Page
    {
        /// <summary>
        /// Products are loaded once when the page is created; the sale details are read again for
        /// each sale loaded, so quantities already refunded are not offered twice.
        /// </summary>
        private static ProductDAO productDAO = new ProductDAO();
        /// <summary>
        /// Field initializers run before the constructor body, so both lists are filled when the
        /// page is created. The two DAOs are static and shared by every instance of the page.
        /// </summary>
        private List<Product> products = productDAO.GetAllProducts();
        private static SaleDetailsDAO saleDetailsDAO = new SaleDetailsDAO();
        private List<SaleDetails> saleDetails = saleDetailsDAO.GetAllSaleDetails();

        /// <summary>
        /// A grid row: one sale detail line plus its product name and a line total.
        /// </summary>
        public class ProductDGHandler : SaleDetails
        {
            public string ProductName { get; set; }
            public decimal Total { get; set; }
        }
        /// <summary>
        /// Quantities here are what the customer keeps. Each - lowers one of them and adds to
        /// refundAmount.
        /// </summary>
        List<ProductDGHandler> cart_original = new List<ProductDGHandler>();
        /// <summary>
        /// These are separate objects from a second query, so edits to cart_original never change
        /// them. They hold the sold quantities that cap each +.
        /// </summary>
        List<ProductDGHandler> cart_backup;
        decimal refundAmount;
        private int _saleID;

        public PageRefunds()
        {
            InitializeComponent();
            TxtBoxSearch.Focus();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Selecting the row on press makes SelectedValue and SelectedIndex, which BtnDgClick_Click
        /// reads, point at the row that was pressed.
        /// </summary>
        private void ProductsDGRow_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ((DataGridRow)sender).IsSelected = true;
        }

        private void BtnDgClick_Click(object sender, RoutedEventArgs e)
        {
            var button = (Button)sender;
            var item_updated_state = (ProductDGHandler)ProductsDG.SelectedValue;

            // Both carts come from the same query, so a line with the same code is present. First
            // would throw if none were.
            var item_original_state = cart_backup.Where(x => x.ProductCode == item_updated_state.ProductCode).First();


            switch (button.Content as String)
            {
                case "+":
                    {
                        // update qantity only if its not above the maxium p sold
                        if (item_updated_state.Quantity + 1 <= item_original_state.Quantity)
                        {
                            item_updated_state.Quantity += 1;

                            // Per unit, the refund changes by the price after discount plus tax.
                            // For example, UnitPrice 10, Discount 0.1 and Tax 0.2 give 10 × 0.9 ×
                            // 1.2 = 10.80. A + takes that amount back from refundAmount and a -
                            // adds it.
                            refundAmount -= item_updated_state.UnitPrice *
                                (1 - item_updated_state.Discount) *
                                (1 + item_updated_state.Tax);
                        }
                        break;
                    }
                case "-":
                    {
                        // The kept quantity stops at zero, so a line sold 3 times at 10.80 can add
                        // at most 32.40 to the refund.
                        if (item_updated_state.Quantity - 1 >= 0)
                        {
                            item_updated_state.Quantity -= 1;
                            refundAmount +=
                                item_updated_state.UnitPrice *
                                (1 - item_updated_state.Discount) *
                                (1 + item_updated_state.Tax);
                        }
                        break;
                    }
            }
            // The selected value is already this element, so the assignment leaves it in place.
            // Rebinding through null redraws the rows so the new quantity shows.
            cart_original[ProductsDG.SelectedIndex] = item_updated_state;
            ProductsDG.ItemsSource = null;
            ProductsDG.ItemsSource = cart_original;

            UpdateSummary();
        }

        private void UpdateSummary()
        {
            TxtTotalItems.Text = cart_original.Sum(x => x.Quantity).ToString();
            TxtRefundAmount.Text = refundAmount.ToString("0.00");
        }

        /// <summary>
        /// An inner join on ProductCode drops detail rows whose product is not in products. Total
        /// is quantity times unit price, without tax or discount. An unknown ID gives an empty
        /// list. The query reads the saleDetails field, so it sees the rows as of the last
        /// LoadSale.
        /// </summary>
        private List<ProductDGHandler> GetSaleDetails(int Id)
        {
            // query to join all tables
            return saleDetails.Join(products,
                s => s.ProductCode,
                p => p.ProductCode,
                (s, p) => new ProductDGHandler()
                {
                    SaleID = s.SaleID,
                    ProductCode = s.ProductCode,
                    ProductName = p.ProductName,
                    Quantity = s.Quantity,
                    UnitPrice = s.UnitPrice,
                    Tax = s.Tax,
                    Discount = s.Discount,
                    Total = s.Quantity * s.UnitPrice
                })
                .Where(x => x.SaleID == Id).OrderBy(x => x.ProductCode).ToList();
        }


        private void TxtBoxSearch_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        private void BtnConfirmRefund_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show("Are you sure you want to complete the refund?", "Info", MessageBoxButton.YesNo, MessageBoxImage.Information) == MessageBoxResult.Yes)
            {
                // Each line is saved with the quantity kept, not the quantity refunded.
                foreach (var item in cart_original)
                {
                    var refunds = new SaleDetails
                    {
                        SaleID = item.SaleID,
                        ProductCode = item.ProductCode,
                        UnitPrice = item.UnitPrice,
                        Tax = item.Tax,
                        Quantity = item.Quantity,
                        Discount = item.Discount
                    };

                    saleDetailsDAO.UpdateSaleDetails(refunds);
                }
                var saleDAO = new SaleDAO();
                saleDAO.UpdateSaleStatus(_saleID, Sale.SaleStatusType.REFUNDED);

                MessageBox.Show("Refund Completed, please wait for the receipt to print");

                // print receipt: the details read when the sale was loaded hold the quantities sold,
                // and each line lists what goes back, the quantity sold less the quantity kept.
                var products = GetSaleDetails(_saleID);
                var returned = new List<Product>();

                // For example, a line sold 3 with 1 kept shows 2 on the receipt. The local
                // products list hides the field of the same name.
                foreach (var x in products)
                {
                    returned.Add(new Product()
                    {
                        ProductCode = x.ProductCode,
                        ProductName = x.ProductName,
                        ProductSellingTax = x.Tax,
                        ProductDiscount = x.Discount,
                        ProductSellingPrice = x.UnitPrice,
                        ProductQuantity = x.Quantity - cart_original.First(c => c.ProductCode == x.ProductCode).Quantity
                    });
                }

                BtnConfirmRefund.IsEnabled = false;
                var receipt = new Receipt(_saleID, returned, Receipt.RECEIPT_TYPE.REFUND_RECEIPT, 0, 0, refundAmount);
                receipt.Print();
                BtnConfirmRefund.IsEnabled = true;

                Reset();
            }
        }
        private void Reset()
        {
            ProductsDG.ItemsSource = null;
            refundAmount = 0;
            _saleID = 0;
            // cart_backup is null until the first sale is loaded, hence the null-conditional.
            cart_backup?.Clear();
            cart_original.Clear();
            TxtRefundAmount.Text = "0";
            TxtTotalItems.Text = "0";
        }

        private void TxtBoxSearch_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                LoadSale(TxtBoxSearch.Text);
            }

        }

        private void LoadSale(object text)
        {
            // Text that is not a whole number clears the grid but leaves _saleID, both carts and
            // refundAmount as they were.
            if (!string.IsNullOrEmpty(TxtBoxSearch.Text))
            {
                bool isInt = int.TryParse(TxtBoxSearch.Text, out int code);

                if (isInt)
                {
                    _saleID = code;
                    saleDetails = saleDetailsDAO.GetAllSaleDetails();
                    // Two calls give two independent sets of objects. Sharing one list would let
                    // edits move the limit that + checks against.
                    cart_original = GetSaleDetails(code);
                    cart_backup = GetSaleDetails(code);

                    // Each loaded sale starts its refund from zero.
                    refundAmount = 0;
                    ProductsDG.ItemsSource = cart_original;

                    UpdateSummary();
                }
                else
                {
                    ProductsDG.ItemsSource = null;
                }
            }
            else
            {
                ProductsDG.ItemsSource = null;
            }
        }

        private void TxtBoxSearch_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Keyboard focus is held on the search box, so Enter always reaches
            // TxtBoxSearch_KeyDown.
            TxtBoxSearch.Focus();
        }
    }
}
