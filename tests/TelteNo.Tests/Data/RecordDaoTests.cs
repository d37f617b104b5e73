// Products, customers and expenses stored and read back through the project's DAOs, against the
// SQL Server stand-in.
using System;
using System.Linq;
using TelteNo.Models;
using TelteNo.Models.DAO;
using Xunit;

namespace TelteNo.Tests.Data
{
    /// <summary>
    /// Joining the "Database" collection gives these tests the one shared DatabaseFixture server.
    /// It also keeps them from running in parallel with the other classes in that collection, since
    /// all of them write to the same database.
    /// </summary>
    [Collection("Database")]
    public class RecordDaoTests
    {
        [Fact]
        public void ProductIsAddedReadUpdatedAndDeleted()
        {
            var dao = new ProductDAO();
            // Each GetNextProductID call is expected to advance, so the second call returns code +
            // 1. The product is stored under the first value.
            int code = dao.GetNextProductID();
            Assert.Equal(code + 1, dao.GetNextProductID());
            Assert.True(dao.AddProduct(new Product
            {
                ProductName = "MILK", ProductCode = code, ProductBarcode = "4901234567894", ProductQuantity = 3,
                ProductSellingPrice = 12.50m, ProductPurchasePrice = 10m, ProductDiscount = 0.1m,
                ProductSellingTax = 0.16m, ProductPurchasingTax = 0.0825m, ProductExpiryDate = new DateTime(2030, 1, 31),
            }));

            // Single fails if the code matches no row or more than one, so this also checks that
            // the add wrote exactly one product.
            Product saved = dao.GetAllProducts().Single(p => p.ProductCode == code);
            Assert.Equal(("MILK", "4901234567894", 3), (saved.ProductName, saved.ProductBarcode, saved.ProductQuantity));
            // The decimals must come back unchanged, including the four-place 0.0825, so any
            // rounding on the way through the database fails this assertion.
            Assert.Equal(new[] { 12.50m, 10m, 0.1m, 0.16m, 0.0825m },
                new[] { saved.ProductSellingPrice, saved.ProductPurchasePrice, saved.ProductDiscount, saved.ProductSellingTax, saved.ProductPurchasingTax });
            // The creation and modification dates are expected to be today's date with no time
            // part, set when the row is added.
            Assert.Equal(new[] { new DateTime(2030, 1, 31), DateTime.Today, DateTime.Today },
                new[] { saved.ProductExpiryDate, saved.ProductCreatedOn, saved.ProductLastModifiedOn });

            saved.ProductQuantity = 7;
            saved.ProductSellingPrice = 13m;
            Assert.True(dao.UpdateProduct(saved));
            // Reading back by ProductId, the key the database assigned, checks that the update
            // changed the same row.
            Product updated = dao.GetAllProducts().Single(p => p.ProductId == saved.ProductId);
            Assert.Equal((7, 13m), (updated.ProductQuantity, updated.ProductSellingPrice));

            Assert.True(dao.DeleteProduct(saved));
            Assert.DoesNotContain(dao.GetAllProducts(), p => p.ProductId == saved.ProductId);
            // A second delete of the same product finds no row and is expected to return false
            // instead of throwing.
            Assert.False(dao.DeleteProduct(saved));
        }

        [Fact]
        public void CustomerIsAddedReadUpdatedAndDeleted()
        {
            var dao = new CustomerDAO();
            int next = dao.GetNextCustomerID();
            // As with products, each call is expected to hand out the next number, so the second
            // call returns next + 1.
            Assert.Equal(next + 1, dao.GetNextCustomerID());
            // The apostrophe in the name checks that the text reaches the database as a parameter
            // value and comes back unchanged.
            Assert.True(dao.AddCustomer(new Customer { CustomerName = "Ann O'Neil", CustomerPhone = "0700 123", CustomerEmail = "ann@example.com" }));

            // The customer is found by name, so no other test may add a customer with this name.
            Customer saved = dao.GetAllCustomers().Single(c => c.CustomerName == "Ann O'Neil");
            Assert.Equal(("0700 123", "ann@example.com", DateTime.Today, DateTime.Today),
                (saved.CustomerPhone, saved.CustomerEmail, saved.CustomerCreatedOn, saved.CustomerLastModifiedOn));

            saved.CustomerEmail = "ann@example.org";
            Assert.True(dao.UpdateCustomer(saved));
            Assert.Equal("ann@example.org", dao.GetAllCustomers().Single(c => c.CustomerID == saved.CustomerID).CustomerEmail);

            Assert.True(dao.DeleteCustomer(saved));
            Assert.DoesNotContain(dao.GetAllCustomers(), c => c.CustomerID == saved.CustomerID);
        }

        [Fact]
        public void ExpenseIsAddedReadUpdatedAndDeleted()
        {
            var dao = new ExpenseDAO();
            int next = dao.GetNextExpenseID();
            Assert.Equal(next + 1, dao.GetNextExpenseID());
            // The date carries a time of day so that the read-back below can show only the date
            // part is kept.
            var date = new DateTime(2026, 3, 15, 18, 30, 0);
            Assert.True(dao.AddExpense(new Expense { ExpenseAmount = 1500.75m, ExpenseType = Expense.ExpenseTypes.Rent, ExpenseDescription = "March rent", ExpenseDate = date }));

            Expense saved = dao.GetAllExpenses().Single(e => e.ExpenseDescription == "March rent");
            Assert.Equal((1500.75m, Expense.ExpenseTypes.Rent, date.Date, DateTime.Today),
                (saved.ExpenseAmount, saved.ExpenseType, saved.ExpenseDate, saved.ExpenseCreatedOn));

            saved.ExpenseAmount = 1600m;
            saved.ExpenseType = Expense.ExpenseTypes.Utility;
            Assert.True(dao.UpdateExpense(saved));
            Expense updated = dao.GetAllExpenses().Single(e => e.ExpenseID == saved.ExpenseID);
            Assert.Equal((1600m, Expense.ExpenseTypes.Utility), (updated.ExpenseAmount, updated.ExpenseType));

            Assert.True(dao.DeleteExpense(saved));
            Assert.DoesNotContain(dao.GetAllExpenses(), e => e.ExpenseID == saved.ExpenseID);
        }
    }
}
