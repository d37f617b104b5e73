/*
 * Fills a dashboard with sales, profit and expense totals and with product and sales-date tables.
 * At each construction, field initializers load every product, expense, sale, sale-detail and
 * customer row through DAOs. The constructor then computes every figure in memory with LINQ,
 * mostly by joining sales to their detail rows on SaleID. Money values are shown as "¥ " followed
 * by a formatted number. At the end the page sets DataContext to itself so the XAML can bind to
 * its properties.
 */
using System;
using LiveCharts;
using System.Windows.Controls;
using TelteNo.Models.DAO;
using System.Collections.Generic;
using System.Linq;
using TelteNo.Models;

namespace TelteNo.Pages
{
    /// <summary>
    /// Interaction logic for PageDashboard.xaml
    /// </summary>
    public partial class PageDashboard : Page 
    {
        /// <summary>
        /// These DAO instances are static, so all dashboard instances share them.
        /// </summary>
        static ProductDAO _productDAO = new ProductDAO();
        static ExpenseDAO _expenseDAO = new ExpenseDAO();
        static SaleDAO _salesDAO = new SaleDAO();
        static SaleDetailsDAO _salesDetailsDAO = new SaleDetailsDAO();
        static CustomerDAO _customerDAO = new CustomerDAO();

        /// <summary>
        /// Instance initializers run before the constructor body, so each new dashboard reloads
        /// every row, and all figures reflect the data at that moment.
        /// </summary>
        List<Product> products = _productDAO.GetAllProducts();
        List<Expense> expenses = _expenseDAO.GetAllExpenses();
        List<Sale> sales = _salesDAO.GetAllSales();
        List<SaleDetails> salesDetails = _salesDetailsDAO.GetAllSaleDetails();
        List<Customer> customers = _customerDAO.GetAllCustomers();

        public PageDashboard()
        {
            InitializeComponent();
            // Add current month to top of labels
            TxtTotalSalesThisMonth.Title += $" ({DateTime.Now.ToString("MMM")})";
            TxtTotalExpenseThisMonth.Title += $" ({DateTime.Now.ToString("MMM")})";

            // Sum over no rows gives 0, shown as "¥ 0". The "0" format rounds to whole units, e.g.
            // 1234.56 becomes "1235".
            TxtTotalSaleToday.SubTitle = "¥ " + (from s in sales
                                               join sd in salesDetails
                                               on s.SaleID equals sd.SaleID
                                               select new { s.SaleID, s.SaleDate, sd.SaleDetailsTotal })
                                               .Where(x => x.SaleDate == DateTime.Today.Date)
                                               .Sum(x => x.SaleDetailsTotal).ToString("0");

            // This compares only the date part of ExpenseDate, so an expense at any time today
            // counts. Sale totals compare the full SaleDate value instead.
            TxtTotalExpenseToday.SubTitle = "¥ " + (from x in expenses
                                                     where x.ExpenseDate.Date == DateTime.Today
                                                     select x.ExpenseAmount)
                                                     .Sum().ToString("0");

            // The year check stops the same month of earlier years from counting. The "0.00"
            // format keeps two decimals, e.g. 1234.5 becomes "1234.50".
            TxtTotalSalesThisMonth.SubTitle = "¥ " + (from s in sales
                                                    join sd in salesDetails
                                                    on s.SaleID equals sd.SaleID
                                                    select new { s.SaleID, s.SaleDate, sd.SaleDetailsTotal })
                                                    .Where(x => x.SaleDate.Month == DateTime.Now.Month && x.SaleDate.Year == DateTime.Now.Year)
                                                    .Sum(x => x.SaleDetailsTotal).ToString("0.00");

            // Profit is summed per detail row, like the sales total. A sale matches only when its
            // SaleDate equals today exactly.
            TxtTotalProfitToday.SubTitle = "¥ " + (from s in sales
                                                    join sd in salesDetails
                                                    on s.SaleID equals sd.SaleID
                                                    select new { s.SaleID, s.SaleDate, sd.SaleDetailsProfit })
                                                    .Where(x => x.SaleDate == DateTime.Today.Date)
                                                    .Sum(x => x.SaleDetailsProfit).ToString("0.00");

            // Convert.ToString has no format string, so this figure uses default number formatting
            // rather than the fixed decimals used by the other totals.
            TxtTotalExpenseThisMonth.SubTitle = "¥ " + Convert.ToString((from x in expenses
                                                                         where x.ExpenseDate.Month == DateTime.Now.Month && x.ExpenseDate.Year == DateTime.Now.Year
                                                                         select x.ExpenseAmount)
                                                                         .Sum());

            // Counts sale rows rather than detail rows, so a sale with three lines counts once.
            TxtTotalNumberOfTransactions.SubTitle = (from x in sales where x.SaleDate == DateTime.Today select x).Count().ToString();

            // The group join keeps products that have no sale details, and their quantity sum is
            // 0. For example, quantities 5, 3 and 0 order as 5, 3, 0, and only the first five
            // products are kept. Ties keep the products' original order.
            TopProductsDG.ItemsSource = ((from p in products
                                      join sd in salesDetails on p.ProductCode equals sd.ProductCode into outer
                                      select new { ProductName = p.ProductName, ProductSold = outer.Sum(x => x.Quantity) })
                                      .OrderByDescending(x => x.ProductSold)).Take(5).ToList();

            // Groups by the exact SaleDate value, so one row appears per distinct date. Dates
            // after today are dropped and the newest comes first. SaleAmount is formatted to a
            // string before display.
            DailySalesDG.ItemsSource = ((from s in sales
                                         join sd in salesDetails
                                         on s.SaleID equals sd.SaleID
                                         select new { s.SaleID, s.SaleDate, sd.SaleDetailsTotal })
                                         .GroupBy(c => c.SaleDate)
                                         .Select(g => new { SaleDate = g.Key, SaleAmount = g.Sum(s => s.SaleDetailsTotal).ToString("0.00") }))
                                         .Where(x => x.SaleDate <= DateTime.Today)
                                         .OrderByDescending(s => s.SaleDate).ToList();

            // The key is the first day of the month, so each year's months stay apart, and months
            // after the current one are dropped.
            MonthlySalesDG.ItemsSource = ((from s in sales
                                         join sd in salesDetails
                                         on s.SaleID equals sd.SaleID
                                         select new { s.SaleID, s.SaleDate, sd.SaleDetailsTotal })
                                         .GroupBy(c => new DateTime(c.SaleDate.Year, c.SaleDate.Month, 1))
                                         .Select(g => new { SaleDate = g.Key, SaleAmount = g.Sum(s => s.SaleDetailsTotal).ToString("0.00") }))
                                         .Where(x => x.SaleDate <= DateTime.Today)
                                         .OrderByDescending(s => s.SaleDate).ToList();
            // Makes this page the binding source for its XAML, including the chart properties
            // below.
            DataContext = this;

        }

        private void Chart_OnDataClick(object sender, ChartPoint chartpoint)
        {
        }

        /// <summary>
        /// These chart properties are plain auto-properties that raise no change notification, so a
        /// binding reads them once when DataContext is set.
        /// </summary>
        public SeriesCollection SeriesCollection { get; set; }
        public string[] Labels { get; set; }
        public Func<double, string> YFormatter { get; set; }
        
    }
}
