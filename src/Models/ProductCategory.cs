/*
 * Plain record for a product category's ID, name value and creation and modification times.
 */
namespace TelteNo.Models
{
    using System;

    public class ProductCategory
    {
        public int ProductCategoryId { get; set; }
        public int ProductCategoryName { get; set; }

        public DateTime CreatedAt { get; set; }
        public DateTime LastModifiedAt { get; set; }
    }
}
