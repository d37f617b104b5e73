using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using TelteNo.Controls;
using TelteNo.Controls.Inputs;
using TelteNo.Models;
using TelteNo.Models.DAO;
using TelteNo.Windows;

namespace TelteNo
{
    /// <summary>
    /// The sale screen: products go into a cart, which is paid in cash or sold on credit.
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Carts put aside for later. Static, since AdminWindow's Back builds a new MainWindow each
        /// time and SavedCarts numbers its carts across the whole process.
        /// </summary>
        private static List<SavedCarts> savedCarts = new List<SavedCarts>();

        private List<Product> products = new ProductDAO().GetAllProducts();
        /// <summary>
        /// Copies of the products, each with the quantity in the cart as its ProductQuantity.
        /// </summary>
        private List<Product> cart = new List<Product>();
        /// <summary>
        /// 0 is a walk-in customer.
        /// </summary>
        private int customerID;
        private string customerName;
        /// <summary>
        /// The stored sale being edited and the lines it had; null and empty for a new sale.
        /// </summary>
        private Sale editedSale;
        private List<SaleDetails> editedLines = new List<SaleDetails>();

        public MainWindow()
        {
            InitializeComponent();
            NewSale();
        }

        /// <summary>
        /// Opens a stored sale, with its lines as stored, so that it can be changed and paid.
        /// </summary>
        public MainWindow(Sale sale) : this()
        {
            if (sale == null) return;
            editedSale = sale;
            Title = "TelteNo - Sale " + ProjectApp.FormatID(sale.SaleID);
            customerID = sale.CustomerID;
            customerName = (sale as Sale.SaleDG)?.CustomerName;
            editedLines = new SaleDetailsDAO().GetAllSaleDetails().Where(x => x.SaleID == sale.SaleID).ToList();
            foreach (var line in editedLines.Join(products, s => s.ProductCode, p => p.ProductCode, (s, p) => (s, p)))
            {
                Product product = CartLine(line.p, line.s.Quantity);
                product.ProductSellingPrice = line.s.UnitPrice;
                product.ProductDiscount = line.s.Discount;
                product.ProductSellingTax = line.s.Tax;
                cart.Add(product);
            }
            RefreshCart();
        }

        private void NewSale()
        {
            cart = new List<Product>();
            customerID = 0;
            customerName = null;
            editedSale = null;
            editedLines = new List<SaleDetails>();
            Title = "TelteNo";
            RefreshCart();
            TxtBoxSearch.Focus();
        }

        private void RefreshCart()
        {
            CartDG.ItemsSource = null;
            CartDG.ItemsSource = cart;
            TxtTotal.Text = cart.Sum(x => x.ProductTotal).ToString("0.00");
            TxtCustomerName.Text = customerID == 0 ? "Walk-in customer" : customerName;
        }

        private static Product CartLine(Product p, int quantity)
        {
            return new Product
            {
                ProductId = p.ProductId,
                ProductName = p.ProductName,
                ProductCode = p.ProductCode,
                ProductBarcode = p.ProductBarcode,
                ProductQuantity = quantity,
                ProductSellingPrice = p.ProductSellingPrice,
                ProductPurchasePrice = p.ProductPurchasePrice,
                ProductDiscount = p.ProductDiscount,
                ProductSellingTax = p.ProductSellingTax,
                ProductPurchasingTax = p.ProductPurchasingTax,
                ProductExpiryDate = p.ProductExpiryDate
            };
        }

        /// <summary>
        /// A product already in the cart gets one more unit; a new one comes in with quantity 1.
        /// </summary>
        private void AddToCart(Product product)
        {
            if (product == null)
            {
                MessageBox.Show("Product not found");
                return;
            }
            Product line = cart.FirstOrDefault(x => x.ProductCode == product.ProductCode);
            if (line != null)
                line.ProductQuantity++;
            else
                cart.Add(CartLine(product, 1));
            RefreshCart();
        }

        private void TxtBoxSearch_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Enter || string.IsNullOrEmpty(TxtBoxSearch.Text)) return;
            // Matches as PageProduct's code search does: the barcode, or the product code.
            int.TryParse(TxtBoxSearch.Text, out int productCode);
            AddToCart(products.FirstOrDefault(x => x.ProductBarcode.Contains(TxtBoxSearch.Text, StringComparison.OrdinalIgnoreCase)
                || x.ProductCode == productCode));
            TxtBoxSearch.Clear();
        }

        private void BtnSearchProduct_Click(object sender, RoutedEventArgs e)
        {
            var searchDialog = new InputDiaglogSearchProduct(products) { Owner = this };
            if (searchDialog.ShowDialog() == true)
                AddToCart(products.FirstOrDefault(x => x.ProductId == searchDialog.ProductID));
        }

        private void BtnQuantity_Click(object sender, RoutedEventArgs e)
        {
            if (CartDG.SelectedItem is not Product line) return;
            var quantityDialog = new InputDialogQuantity(line.ProductQuantity) { Owner = this };
            if (quantityDialog.ShowDialog() == true)
            {
                line.ProductQuantity = quantityDialog.Quantity;
                RefreshCart();
            }
        }

        private void BtnRemove_Click(object sender, RoutedEventArgs e)
        {
            if (CartDG.SelectedItem is not Product line) return;
            cart.Remove(line);
            RefreshCart();
        }

        private void BtnCustomer_Click(object sender, RoutedEventArgs e)
        {
            // New Customer closes the dialog without a result and the sale stays as it is.
            var newSaleDialog = new InputDialogNewSale { Owner = this };
            if (newSaleDialog.ShowDialog() == true)
            {
                customerID = newSaleDialog.CustomerID;
                customerName = newSaleDialog.CustomerName;
                RefreshCart();
            }
        }

        private void BtnAdmin_Click(object sender, RoutedEventArgs e)
        {
            Hide();
            new AdminWindow(sender == BtnRefunds ? AdminWindow.PageType.REFUND : AdminWindow.PageType.DASHBOARD).Show();
        }

        /// <summary>
        /// The amount dialog credits the ledger itself; the sale is stored only once it is paid.
        /// </summary>
        private void BtnPay_Click(object sender, RoutedEventArgs e)
        {
            if (cart.Count == 0) return;
            var amountDialog = new InputDialogAmountPaid(cart.Sum(x => x.ProductTotal).ToString("0.00")) { Owner = this };
            if (amountDialog.ShowDialog() != true) return;

            int saleID = StoreSale(Sale.SaleStatusType.COMPLETED);
            new PaymentCompletionWindow(saleID, cart, amountDialog.AmountPaid) { Owner = this }.ShowDialog();
            NewSale();
        }

        /// <summary>
        /// A credit sale needs an existing customer and a due date; no money comes in, so the
        /// ledger is not credited.
        /// </summary>
        private void BtnCreditSale_Click(object sender, RoutedEventArgs e)
        {
            if (cart.Count == 0) return;
            if (customerID == 0) BtnCustomer_Click(sender, e);
            if (customerID == 0)
            {
                MessageBox.Show("A walk-in customer can't buy on credit, please choose an existing customer");
                return;
            }
            var dateDialog = new InputDialogPickDateCredit { Owner = this };
            if (dateDialog.ShowDialog() != true) return;
            if (dateDialog.DateSelected == default)
            {
                MessageBox.Show("No payment date was picked, the credit sale is not stored");
                return;
            }

            int saleID = StoreSale(Sale.SaleStatusType.CREDIT);
            new CreditDAO().AddCredit(new Credit { SaleID = saleID, CreditDueDate = dateDialog.DateSelected });
            new PaymentCompletionWindow(saleID, cart, 0) { Owner = this }.ShowDialog();
            NewSale();
        }

        /// <summary>
        /// A new sale takes the next SaleID; an edited sale keeps its own, its status is set and
        /// its lines are written back, with quantity 0 for the lines taken out of the cart.
        /// </summary>
        private int StoreSale(Sale.SaleStatusType status)
        {
            var saleDAO = new SaleDAO();
            var saleDetailsDAO = new SaleDetailsDAO();
            int saleID;
            if (editedSale == null)
            {
                saleID = saleDAO.GetNextSaleID();
                saleDAO.AddSale(new Sale { SaleID = saleID, CustomerID = customerID, SaleDate = DateTime.Today, SaleStatus = status });
            }
            else
            {
                saleID = editedSale.SaleID;
                saleDAO.UpdateSaleStatus(saleID, status);
                foreach (var removed in editedLines.Where(x => !cart.Any(p => p.ProductCode == x.ProductCode)))
                    saleDetailsDAO.UpdateSaleDetails(new SaleDetails { SaleID = saleID, ProductCode = removed.ProductCode, Quantity = 0 });
            }

            foreach (Product p in cart)
            {
                var saleDetails = new SaleDetails
                {
                    SaleID = saleID,
                    ProductCode = p.ProductCode,
                    UnitPrice = p.ProductSellingPrice,
                    Quantity = p.ProductQuantity,
                    Discount = p.ProductDiscount,
                    Tax = p.ProductSellingTax,
                    Profit = p.ProductProfit
                };
                if (editedLines.Any(x => x.ProductCode == p.ProductCode))
                    saleDetailsDAO.UpdateSaleDetails(saleDetails);
                else
                    saleDetailsDAO.AddSaleDetails(saleDetails);
            }
            return saleID;
        }

        private void BtnSaveCart_Click(object sender, RoutedEventArgs e)
        {
            if (cart.Count == 0) return;
            savedCarts.Add(new SavedCarts
            {
                Products = cart,
                CartItemsCount = cart.Sum(x => x.ProductQuantity),
                NetTotal = cart.Sum(x => x.ProductTotal),
                CartSavedAt = DateTime.Now
            });
            cart = new List<Product>();
            RefreshCart();
        }

        private void BtnSavedCarts_Click(object sender, RoutedEventArgs e)
        {
            var savedCartsDialog = new InputDialogSavedCarts(savedCarts) { Owner = this };
            if (savedCartsDialog.ShowDialog() == true && savedCartsDialog.SelectedCart != null)
            {
                cart = savedCartsDialog.SelectedCart.Products;
                savedCarts.Remove(savedCartsDialog.SelectedCart);
                RefreshCart();
            }
        }
    }
}
