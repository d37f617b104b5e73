/*
 * Cart snapshot whose constructor increments a shared static counter and takes the new value as
 * its ID, so IDs run 1, 2, 3 within a process.
 */
namespace TelteNo.Models
{
    using System;
    using System.Collections.Generic;

    public class SavedCarts
    {
        public static int cartcount;
        public SavedCarts()
        {
            cartcount++;
            CartID = cartcount;
        }

        public int CartID { get; set; }

        public int CartItemsCount { get; set; }

        public decimal NetTotal { get; set; }

        public DateTime CartSavedAt { get; set; }

        public List<Product> Products { get; set; }
    }
}
