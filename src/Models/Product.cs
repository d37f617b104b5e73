/*
 * Product record with a constructor that parses form text, plus computed properties for totals,
 * tax, discount and profit. Discount and tax rates are held as fractions. The constructor divides
 * percentage text by 100, and two getters rescale a stored rate above 1 when read, changing the
 * property itself.
 */
namespace TelteNo.Models
{
    using System;

    public class Product
    {
        public Product() { }

        /// <summary>
        /// Bad numeric or date text makes Convert throw FormatException. A purchase price of 0
        /// falls back to the selling price. Discount text "10" becomes 0.10 and tax "5" becomes
        /// 0.05.
        /// </summary>
        public Product(string productName, string productCode, string productBarcode, string productQuantity, string productPrice, string productDiscount, string productTax, string productExpiryDate, string productPurchasePrice)
        {
            ProductName = productName;
            ProductCode = Convert.ToInt32(productCode);
            ProductBarcode = productBarcode;
            ProductQuantity = Convert.ToInt32(productQuantity);
            ProductSellingPrice = Convert.ToDecimal(productPrice);
            ProductPurchasePrice = Convert.ToDecimal(productPurchasePrice) == 0 ? ProductSellingPrice : Convert.ToDecimal(productPurchasePrice);
            ProductDiscount = Convert.ToDecimal(productDiscount) / 100;
            ProductSellingTax = Convert.ToDecimal(productTax) / 100;
            ProductExpiryDate = Convert.ToDateTime(productExpiryDate);
        }

        public int ProductId { get; set; }

        public string ProductName { get; set; }

        public int ProductCode { get; set; }

        public string ProductBarcode { get; set; }

        public int ProductQuantity { get; set; }

        public decimal ProductSellingPrice { get; set; }

        public decimal ProductPurchasePrice { get; set; }

        public decimal ProductDiscount { get; set; }

        public decimal ProductSellingTax { get; set; }

        public decimal ProductPurchasingTax { get; set; }

        public decimal ProductTotal
        {
            get
            {
                // Discount applies before tax, e.g. price 100, discount 0.10, tax 0.05, quantity 2
                // gives 100 × 0.9 × 1.05 × 2 = 189.
                return ProductSellingPrice * (1 - ProductDiscount) * (1 + ProductSellingTax) * ProductQuantity;
            }
        }

        public decimal ProductProfit
        {
            get
            {
                // Unit profit against the taxed purchase price, leaving out discount and selling
                // tax; reading it may rescale ProductPurchasingTax through that getter.
                return  ProductSellingPrice -  ProductPurchasingTaxedPrice ;
            }
        }

        public decimal ProductPurchasingTaxedPrice
        {
            get
            {
                // A rate above 1 is read as a percent and stored back as a fraction, e.g. 15
                // becomes 0.15; exactly 1 stays as 100%.
                if(ProductPurchasingTax > 1 ) ProductPurchasingTax /= 100;
                return ProductPurchasePrice * (1 + ProductPurchasingTax);
            }
        }

        public decimal ProductSellingTaxedPrice
        {
            get
            {
                return ProductSellingPrice * (1 + ProductSellingTax);
            }
        }

        public decimal ProductTaxAmount
        {
            get
            {
                return ProductSellingPrice * ProductSellingTax * ProductQuantity;
            }
        }

        public decimal ProductDiscountedPrice
        {
            get
            {
                if (ProductDiscount > 1) ProductDiscount /= 100;
                return ProductSellingPrice - ProductSellingPrice * ProductDiscount;
            }
        }

        public DateTime ProductExpiryDate { get; set; }

        public DateTime ProductCreatedOn { get; set; }

        public DateTime ProductLastModifiedOn { get; set; }
    }
}
