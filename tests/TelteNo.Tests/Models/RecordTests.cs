/*
 * Checks sale line totals against the matching Product, the static Ledger balance and the file it
 * writes on every change, 13-digit ID formatting, and SavedCarts numbering from a shared static
 * counter.
 */
using System.IO;
using TelteNo.Models;
using Xunit;

namespace TelteNo.Tests.Models
{
    public class RecordTests
    {
        [Fact]
        public void SaleDetailsTotalsFollowProductTotalAndProfitPerUnit()
        {
            var line = new SaleDetails { UnitPrice = 100m, Discount = 0.10m, Tax = 0.05m, Quantity = 2, Profit = 12.5m };
            var product = new Product { ProductSellingPrice = 100m, ProductDiscount = 0.10m, ProductSellingTax = 0.05m, ProductQuantity = 2 };

            Assert.Equal(product.ProductTotal, line.SaleDetailsTotal);
            // Profit is per unit, so 12.5 × 2 = 25.
            Assert.Equal(25m, line.SaleDetailsProfit);
        }

        [Fact]
        public void LedgerWritesEveryChangeToItsFile()
        {
            // Ledger is static and shared by every test, so the balance is set first: 100 + 50 −
            // 30 = 120.
            Ledger.SetBalance(100);
            Ledger.Credit(50);
            Ledger.Debit(30);

            Assert.Equal(120, Ledger.Balance);
            Assert.Equal("120", File.ReadAllText(@".\LedgerBalance.txt"));

            // A sale total with cents is credited cents included, in the balance and in its file.
            Ledger.Credit(12.5m);
            Assert.Equal(132.5m, Ledger.Balance);
            Assert.Equal(132.5m, decimal.Parse(File.ReadAllText(@".\LedgerBalance.txt")));
        }

        [Fact]
        public void IdsArePaddedToThirteenDigits()
        {
            Assert.Equal("0000000000042", ProjectApp.FormatID(42));
            Assert.Equal("0000000000042", 42.ToString(AppConstants.NumericFormat));
            // A value already longer than 13 characters is returned as it is, not cut.
            Assert.Equal("12345678901234", ProjectApp.FormatID("12345678901234"));
        }

        [Fact]
        public void SavedCartsTakeTheNextNumber()
        {
            var first = new SavedCarts();
            var second = new SavedCarts();

            // Each new cart takes the next value of the static cartcount, so the second cart's ID
            // is one above the first's.
            Assert.Equal(first.CartID + 1, second.CartID);
            Assert.Equal(SavedCarts.cartcount, second.CartID);
        }
    }
}
