/*
 * Plain data record for a customer's contact details and its creation and last-modified times,
 * filled by CustomerDAO.
 */
using System;

namespace TelteNo.Models
{
    public class Customer
    {
        public int CustomerID { get; set; }
        public string CustomerName { get; set; }
        public string CustomerPhone { get; set; }
        public string CustomerEmail { get; set; }
        public DateTime CustomerCreatedOn { get; set; }
        public DateTime CustomerLastModifiedOn { get; set; }
    }
}
