// Sales, refunds and credits stored as the sale and refund screens store them, and the failures the
// dialogs rely on, through the project's DAOs against the SQL Server stand-in.
using System;
using System.Data.SqlClient;
using System.Linq;
using TelteNo.Models;
using TelteNo.Models.DAO;
using Xunit;

#pragma warning disable CS0618 // SqlException: System.Data.SqlClient is the client the project uses

namespace TelteNo.Tests.Data
{
    /// <summary>
    /// Shares the fixture's server with the other data tests, so sale and customer IDs continue
    /// from whatever earlier tests stored.
    /// </summary>
    [Collection("Database")]
    public class SaleDaoTests
    {
        [Fact]
        public void StoredSalesAreListedWithCustomerTotalAndItems()
        {
            int customerID = AddCustomer("Sale Customer");
            int saleID = StoreSale(customerID, Sale.SaleStatusType.COMPLETED, Line(1, 12.50m, 2, 0.10m, 0.16m), Line(2, 3m, 1, 0m, 0m));
            // Customer ID 0 is a sale with no customer, and the grid below shows an empty customer
            // name for it.
            int walkInID = StoreSale(0, Sale.SaleStatusType.COMPLETED, Line(1, 5m, 4, 0m, 0m));

            // The two sales are stored one after the other, so GetNextSaleID is expected to give
            // the walk-in sale the following number.
            Assert.Equal(saleID + 1, walkInID);
            Sale sale = new SaleDAO().GetAllSales().Single(s => s.SaleID == saleID);
            Assert.Equal((customerID, DateTime.Today, Sale.SaleStatusType.COMPLETED), (sale.CustomerID, sale.SaleDate, sale.SaleStatus));

            var grid = new SaleDAO().GetSalesDGView();
            Sale.SaleDG row = grid.Single(s => s.SaleID == saleID), walkIn = grid.Single(s => s.SaleID == walkInID);
            Assert.Equal(("Sale Customer", 29.10m, 3), (row.CustomerName, row.TotalAmount, row.Items));
            // The walk-in sale has no discount or tax, so it totals 5 × 4 = 20 with 4 items.
            Assert.Equal(("", 20m, 4), (walkIn.CustomerName, walkIn.TotalAmount, walkIn.Items));

            var lines = new SaleDetailsDAO().GetAllSaleDetails().Where(d => d.SaleID == saleID).OrderBy(d => d.ProductCode).ToList();
            Assert.Equal(new[] { 26.10m, 3m }, lines.Select(l => l.SaleDetailsTotal));
            Assert.Equal((0.10m, 0.16m, 2.5m, DateTime.Today), (lines[0].Discount, lines[0].Tax, lines[0].Profit, lines[0].SaleDetailsCreatedOn));
        }

        [Fact]
        public void RefundWritesReducedQuantitiesAndMarksTheSaleRefunded()
        {
            int saleID = StoreSale(0, Sale.SaleStatusType.COMPLETED, Line(1, 10m, 3, 0m, 0m), Line(2, 4m, 1, 0m, 0m));
            var detailsDAO = new SaleDetailsDAO();
            foreach (SaleDetails item in detailsDAO.GetAllSaleDetails().Where(d => d.SaleID == saleID))
            {
                // Product 1 keeps 2 of its 3 units and product 2 is returned in full. That leaves
                // 10 × 2 = 20 and 2 items in the grid.
                int kept = item.ProductCode == 1 ? 2 : 0;
                // The new SaleDetails copies the stored row's sale ID, product code, price, tax
                // and discount, so only the quantity changes.
                Assert.True(detailsDAO.UpdateSaleDetails(new SaleDetails
                {
                    SaleID = item.SaleID, ProductCode = item.ProductCode, UnitPrice = item.UnitPrice,
                    Tax = item.Tax, Quantity = kept, Discount = item.Discount,
                }));
            }
            Assert.True(new SaleDAO().UpdateSaleStatus(saleID, Sale.SaleStatusType.REFUNDED));

            Assert.Equal(Sale.SaleStatusType.REFUNDED, new SaleDAO().GetAllSales().Single(s => s.SaleID == saleID).SaleStatus);
            Sale.SaleDG row = new SaleDAO().GetSalesDGView().Single(s => s.SaleID == saleID);
            Assert.Equal((20m, 2), (row.TotalAmount, row.Items));
        }

        [Fact]
        public void CreditSaleIsListedThroughTheCreditView()
        {
            int customerID = AddCustomer("Credit Customer");
            // AddCredit is given only the sale ID and due date. The customer name and total in the
            // credit view come from this sale and its line.
            int saleID = StoreSale(customerID, Sale.SaleStatusType.CREDIT, Line(1, 100m, 1, 0.10m, 0.05m));
            DateTime due = DateTime.Today.AddDays(30);

            Assert.True(new CreditDAO().AddCredit(new Credit { SaleID = saleID, CreditDueDate = due }));

            Credit credit = new CreditDAO().GetAllCredits().Single(c => c.SaleID == saleID);
            // The total is 100 less 10% = 90, plus 5% tax = 94.50. For a new credit, the return
            // date is expected to equal the due date and the status to be DUE.
            Assert.Equal(("Credit Customer", due, due, 94.50m, Credit.CreditStatusType.DUE),
                (credit.CustomerName, credit.CreditDueDate, credit.CreditReturnDate, credit.TotalAmount, credit.CreditStatus));
        }

        [Fact]
        public void FailedCommandsThrowAndUnmatchedUpdatesReturnFalse()
        {
            // UpdateCredit's SQL names a table that does not exist ([Credits]).
            Assert.Throws<SqlException>(() => new CreditDAO().UpdateCredit(new Credit { CreditID = 1 }));
            // A null field makes AddWithValue send no value.
            Assert.Throws<SqlException>(() => new CustomerDAO().AddCustomer(new Customer { CustomerPhone = "1", CustomerEmail = "e" }));
            // ID -1 matches no row, so the update is expected to return false rather than throw.
            Assert.False(new CustomerDAO().UpdateCustomer(new Customer { CustomerID = -1, CustomerName = "n", CustomerPhone = "1", CustomerEmail = "e" }));
            Assert.False(new SaleDAO().UpdateSaleStatus(-1, Sale.SaleStatusType.REFUNDED));
        }

        /// <summary>
        /// SaleID is left unset here and is filled in by StoreSale. Profit is fixed at 2.5 for
        /// every line.
        /// </summary>
        private static SaleDetails Line(int productCode, decimal unitPrice, int quantity, decimal discount, decimal tax) =>
            new SaleDetails { ProductCode = productCode, UnitPrice = unitPrice, Quantity = quantity, Discount = discount, Tax = tax, Profit = 2.5m };

        /// <summary>
        /// The customer is looked up again by name to learn the ID the database assigned, so each
        /// caller must pass a name no other customer has.
        /// </summary>
        private static int AddCustomer(string name)
        {
            var dao = new CustomerDAO();
            Assert.True(dao.AddCustomer(new Customer { CustomerName = name, CustomerPhone = "", CustomerEmail = "" }));
            return dao.GetAllCustomers().Single(c => c.CustomerName == name).CustomerID;
        }

        /// <summary>As MainWindow.StoreSale stores a new sale: next ID, the sale, then one row per line.</summary>
        private static int StoreSale(int customerID, Sale.SaleStatusType status, params SaleDetails[] lines)
        {
            var saleDAO = new SaleDAO();
            int saleID = saleDAO.GetNextSaleID();
            Assert.True(saleDAO.AddSale(new Sale { SaleID = saleID, CustomerID = customerID, SaleDate = DateTime.Today, SaleStatus = status }));
            foreach (SaleDetails line in lines)
            {
                // Each passed line object is changed in place to point at the new sale.
                line.SaleID = saleID;
                Assert.True(new SaleDetailsDAO().AddSaleDetails(line));
            }
            return saleID;
        }
    }
}
