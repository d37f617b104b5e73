/*
 * One line of a sale, computing its total and profit from unit price, quantity and rate fractions.
 */
namespace TelteNo.Models
{
    using System;

    public class SaleDetails
    {
        /// <summary>
        /// Maps to a Sales Id
        /// </summary>
        public int SaleID { get; set; }

        /// <summary>
        /// Maps to Product Code
        /// </summary>
        public int ProductCode { get; set; }

        public decimal UnitPrice { get; set; }

        public int Quantity { get; set; }

        public decimal Profit { get; set; }

        public decimal Discount { get; set; }

        public decimal Tax { get; set; }

        public decimal SaleDetailsTotal
        {
            get
            {
                // Discount comes before tax, e.g. price 20, discount 0.25, tax 0.10, quantity 3
                // gives 20 × 0.75 × 1.1 × 3 = 49.5.
                return UnitPrice *  ( 1 - Discount ) * ( 1 + Tax ) * Quantity;
            }
        }
        public decimal SaleDetailsProfit
        {
            get
            {
                // Profit is held per unit, so it is multiplied by quantity.
                return Profit * Quantity;
            }
        }

        public DateTime SaleDetailsCreatedOn { get; set; }

        public DateTime SaleDetailsLastModifiedOn { get; set; }
    }
}
