/*
 * Data record for an expense whose type is stored both as an enum and as its integer, with a
 * constructor that parses form text.
 */
namespace TelteNo.Models
{
    using System;

    public class Expense
    {
        /// <summary>
        /// Values count from 0 in declaration order, so Rent is 0 and Kitchen 11; ExpenseTypeID
        /// stores that number.
        /// </summary>
        public enum ExpenseTypes
        {
            Rent,
            Repairs,
            Payroll,
            Travel,
            Employee_Benefits,
            Legal_Fees,
            Taxes,
            Utility,
            Office_Supplies,
            Advertising,
            SelfUse,
            Kitchen
        }

        public Expense() { }

        /// <summary>
        /// Convert throws FormatException on unparsable amount or date text. The type argument must
        /// be a boxed int or ExpenseTypes, or the unboxing cast fails.
        /// </summary>
        public Expense(String amount, object type, string description, string date)
        {
            ExpenseAmount = Convert.ToDecimal(amount);
            ExpenseTypeID = (int)type;
            ExpenseDescription = description;
            ExpenseDate = Convert.ToDateTime(date);
        }

        public int ExpenseID { get; set; }
        public ExpenseTypes ExpenseType { get; set; }
        public int ExpenseTypeID
        {
            get { return (int)ExpenseType; }
            set { ExpenseType = (ExpenseTypes)value; }
        }
        public decimal ExpenseAmount { get; set; }
        public string ExpenseDescription { get; set; }
        public DateTime ExpenseDate { get; set; }

        public DateTime ExpenseCreatedOn { get; set; }
        public DateTime ExpenseLastModifiedOn { get; set; }
    }
}
