/*
 * Sale record that keeps its status both as an enum and as its integer, along with its detail
 * lines and products.
 */
namespace TelteNo.Models
{
    using System;
    using System.Collections.Generic;

    public class Sale
    {
        /// <summary>
        /// COMPLETED is 0, CREDIT 1, REFUNDED 2; SaleStatusID reads and writes these numbers.
        /// </summary>
        public enum SaleStatusType { COMPLETED, CREDIT, REFUNDED }
        public int SaleID { get; set; }

        public int CustomerID { get; set; }

        public int UserID { get; set; }

        public DateTime SaleDate { get; set; }


        public DateTime SaleCreatedOn { get; set; }

        public DateTime SaleLastModifiedOn { get; set; }

        public SaleStatusType SaleStatus { get; set; }
        public int SaleStatusID
        {
            get { return (int)SaleStatus; }
            set { SaleStatus = (SaleStatusType)value; }
        }

        public List<SaleDetails> SaleDetails { get; set; }

        public List<Product> Products { get; set; }

        /// <summary>
        /// Nested subclass that adds customer and user names, a total amount and an item count to
        /// the inherited sale fields.
        /// </summary>
        public class SaleDG : Sale
        {
            public string CustomerName { get; set; }
            public string UserName { get; set; }
            public decimal TotalAmount { get; set; }

            public int Items { get; set; }
        }
    }
}
