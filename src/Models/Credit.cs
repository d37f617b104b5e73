/*
 * Data record for a credit on a sale. Its status is held as an enum and is also exposed as that
 * enum's integer for storage.
 */
namespace TelteNo.Models
{
    using System;

    public class Credit
    {
        public enum CreditStatusType { DUE, PAID, UNPAID }

        public int CreditID { get; set; }
        public int SaleID { get; set; }
        public string CustomerName { get; set; }
        public string UserName { get; set; }
        public CreditStatusType CreditStatus { get; set; }
        /// <summary>
        /// Casts to and from the enum: DUE is 0, PAID 1, UNPAID 2.
        /// </summary>
        public int CreditStatusID
        {
            get { return (int)CreditStatus; }
            set { CreditStatus = (CreditStatusType)value; }
        }

        public DateTime CreditDueDate { get; set; }
        public DateTime CreditReturnDate { get; set; }
        public decimal TotalAmount { get; set; }

        public DateTime CreditCreatedOn { get; set; }
        public DateTime CreditLastModifiedOn { get; set; }
    }
}
