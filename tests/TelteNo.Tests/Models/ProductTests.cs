/*
 * Checks Product's derived prices. The discount comes off the selling price before tax, amounts
 * are per unit, and only the total is multiplied by quantity. Discount or tax values above 1 are
 * read as whole percentages.
 */
using TelteNo.Models;
using Xunit;

namespace TelteNo.Tests.Models
{
    public class ProductTests
    {
        [Fact]
        public void TotalAppliesDiscountThenTaxPerUnitTimesQuantity()
        {
            var product = new Product { ProductSellingPrice = 100m, ProductDiscount = 0.10m, ProductSellingTax = 0.05m, ProductQuantity = 2 };

            // 100 less 10% is 90, plus 5% tax is 94.50, and 2 units give 189. The tax amount and
            // the taxed price are worked on the undiscounted price: 5% of 100 × 2 = 10, and 100 +
            // 5 = 105.
            Assert.Equal(189m, product.ProductTotal);
            Assert.Equal(10m, product.ProductTaxAmount);
            Assert.Equal(105m, product.ProductSellingTaxedPrice);
        }

        [Fact]
        public void TextConstructorTakesPercentagesAndFallsBackToSellingPrice()
        {
            // The text constructor reads "10" and "8" as percentages, giving 0.10 and 0.08. The
            // purchase price comes out as the 200 selling price.
            var product = new Product("MILK", "42", "4901234567894", "3", "200", "10", "8", "2030-01-31", "0");

            Assert.Equal(42, product.ProductCode);
            Assert.Equal(0.10m, product.ProductDiscount);
            Assert.Equal(0.08m, product.ProductSellingTax);
            Assert.Equal(200m, product.ProductPurchasePrice);
        }

        [Fact]
        public void PercentagesAboveOneAreConvertedWhenRead()
        {
            var product = new Product { ProductSellingPrice = 200m, ProductDiscount = 15m, ProductPurchasePrice = 100m, ProductPurchasingTax = 10m };

            // A discount of 15 is read as 15%, so 200 less 15% is 170. A purchasing tax of 10
            // gives 100 × 1.10 = 110.
            Assert.Equal(170m, product.ProductDiscountedPrice);
            Assert.Equal(0.15m, product.ProductDiscount);
            Assert.Equal(110m, product.ProductPurchasingTaxedPrice);
            Assert.Equal(0.10m, product.ProductPurchasingTax);
        }

        [Fact]
        public void ProfitIsPricePerUnitLessTaxedPurchasePrice()
        {
            var product = new Product { ProductSellingPrice = 150m, ProductPurchasePrice = 100m, ProductPurchasingTax = 0.10m, ProductQuantity = 3 };

            // 150 less the taxed purchase price of 100 × 1.10 = 110 gives 40. The quantity of 3
            // does not multiply it.
            Assert.Equal(40m, product.ProductProfit);
        }
    }
}
