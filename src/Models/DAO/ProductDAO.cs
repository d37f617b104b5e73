/*
 * Stores and reads rows of the Products table: each public method opens and disposes its own
 * connection, runs one parameterised command and, for writes, returns true only when exactly one
 * row changed. Insert and update share AddValueParameters, so both write the eleven value
 * parameters, including the last-modified stamp, in the same way, and the insert adds only the
 * creation stamp on top. Rows are read back by column position into Product objects, and product
 * codes are drawn from a database sequence. The sale screen loads the whole list through
 * GetAllProducts when it is created and searches it in memory.
 */
using System.Collections.Generic;
using System.Data.SqlClient;

namespace TelteNo.Models.DAO
{
    public class ProductDAO
    {
        #region CRUD Operations
        /// <summary>
        /// True only when exactly one row was inserted; the row's ID comes from the table itself.
        /// </summary>
        public bool AddProduct(Product P)
        {
            // Exceptions from opening the connection or running the insert are not caught and
            // reach the caller.
            using (SqlConnection sqlConnection = new SqlConnection(DBConnection.GetConnectionString()))
            {
                sqlConnection.Open();
                SqlCommand command = GetInsertCommand(sqlConnection, P);
                int affected = command.ExecuteNonQuery();
                // A count of 0 means the insert wrote nothing and gives false rather than an
                // exception.
                if (!(affected == 1)) return false;
            }
            return true;
        }

        private SqlCommand GetInsertCommand(SqlConnection sqlConnection, Product P)
        {
            // The VALUES list must hold exactly the names added by AddValueParameters plus
            // @ProductCreatedOn, twelve in all, one for each listed column.
            string query = "INSERT INTO [dbo].[Products] ([productName], [productCode], [productBarcode], [productQuantity], [productSellingPrice], [productPurchasePrice], [productDiscount], [productSellingTax], [productPurchasingTax], [productExpiryDate], [productCreatedOn], [productLastModifiedOn]) " +
                "VALUES (@ProductName, @ProductCode, @ProductBarcode, @ProductQuantity, @ProductSellingPrice, @ProductPurchasePrice, @ProductDiscount, @ProductSellingTax, @ProductPurchasingTax, @ProductExpiryDate, @ProductCreatedOn, @ProductLastModifiedOn);";
            SqlCommand command = new SqlCommand(query, sqlConnection);
            AddValueParameters(command, P);
            // Only the insert sets the creation date; the update command never adds this
            // parameter, so an existing row keeps its own.
            command.Parameters.AddWithValue("ProductCreatedOn", System.DateTime.Now.Date);
            return command;
        }

        public bool UpdateProduct(Product P)
        {
            using (SqlConnection sqlConnection = new SqlConnection(DBConnection.GetConnectionString()))
            {
                sqlConnection.Open();
                SqlCommand command = GetUpdateCommand(sqlConnection, P);
                int affected = command.ExecuteNonQuery();
                // False covers both an ID with no row and an ID matching more than one row.
                if (!(affected == 1)) return false;
            }
            return true;
        }

        /// <summary>
        /// Rows are matched by ProductId, the row's identity; the code is saved like the other fields.
        /// </summary>
        private SqlCommand GetUpdateCommand(SqlConnection sqlConnection, Product P)
        {
            // @ProductId must be the row's ID as read by GetAllProducts; a Product whose ID has no
            // row updates nothing.
            string query = "UPDATE [dbo].[Products] " + "SET [productName] = @ProductName, [productCode] = @ProductCode, [productBarcode] = @ProductBarcode, " +
                "[productQuantity] = @ProductQuantity, [productSellingPrice] = @ProductSellingPrice, [productPurchasePrice] = @ProductPurchasePrice, " +
                "[productDiscount] = @ProductDiscount, [productSellingTax] = @ProductSellingTax, [productPurchasingTax] = @ProductPurchasingTax, " +
                "[productExpiryDate] = @ProductExpiryDate, [productLastModifiedOn] = @ProductLastModifiedOn " + "WHERE [productID] = @ProductId ";
            SqlCommand command = new SqlCommand(query, sqlConnection);
            command.Parameters.AddWithValue("ProductId", P.ProductId);
            AddValueParameters(command, P);
            return command;
        }

        /// <summary>
        /// Shared by insert and update, so a column added to both statements needs its parameter
        /// here only once; ProductLastModifiedOn gets today's date at midnight on every write.
        /// </summary>
        private void AddValueParameters(SqlCommand command, Product P)
        {
            command.Parameters.AddWithValue("ProductName", P.ProductName);
            command.Parameters.AddWithValue("ProductCode", P.ProductCode);
            command.Parameters.AddWithValue("ProductBarcode", P.ProductBarcode);
            command.Parameters.AddWithValue("ProductQuantity", P.ProductQuantity);
            command.Parameters.AddWithValue("ProductSellingPrice", P.ProductSellingPrice);
            command.Parameters.AddWithValue("ProductPurchasePrice", P.ProductPurchasePrice);
            command.Parameters.AddWithValue("ProductDiscount", P.ProductDiscount);
            command.Parameters.AddWithValue("ProductSellingTax", P.ProductSellingTax);
            command.Parameters.AddWithValue("ProductPurchasingTax", P.ProductPurchasingTax);
            command.Parameters.AddWithValue("ProductExpiryDate", P.ProductExpiryDate);
            command.Parameters.AddWithValue("ProductLastModifiedOn", System.DateTime.Now.Date);
        }

        public bool DeleteProduct(Product P)
        {
            using (SqlConnection sqlConnection = new SqlConnection(DBConnection.GetConnectionString()))
            {
                sqlConnection.Open();
                SqlCommand command = GetDeleteCommand(sqlConnection, P);
                int affected = command.ExecuteNonQuery();
                if (!(affected == 1)) return false;
            }
            return true;
        }

        private SqlCommand GetDeleteCommand(SqlConnection sqlConnection, Product P)
        {
            // Deletes by ID alone; the other fields of the Product are ignored, and an ID with no
            // row makes DeleteProduct return false.
            string query = "DELETE [dbo].[Products] " + "WHERE [productID] = @ProductId ";
            SqlCommand command = new SqlCommand(query, sqlConnection);
            command.Parameters.AddWithValue("ProductId", P.ProductId);
            return command;
        }
        #endregion

        /// <summary>
        /// Reads columns by position from SELECT *, in the table's column order.
        /// </summary>
        public List<Product> GetAllProducts()
        {
            using (SqlConnection sqlConnection = new SqlConnection(DBConnection.GetConnectionString()))
            {
                List<Product> ProductList = new List<Product>();
                sqlConnection.Open();
                string query = "SELECT * FROM Products;";
                SqlCommand command = new SqlCommand(query, sqlConnection);

                SqlDataReader sqlDataReader = command.ExecuteReader();

                while (sqlDataReader.Read())
                {
                    Product newProduct = new Product();
                    // Positions 0 to 12 assume the columns run ID, name, code, barcode, quantity,
                    // selling price, purchase price, discount, selling tax, purchasing tax, expiry
                    // date, created and modified; a NULL or a column of another type in any of
                    // them throws while reading.
                    newProduct.ProductId = sqlDataReader.GetInt32(0);
                    newProduct.ProductName = sqlDataReader.GetString(1);
                    newProduct.ProductCode = sqlDataReader.GetInt32(2);
                    newProduct.ProductBarcode = sqlDataReader.GetString(3);
                    newProduct.ProductQuantity = sqlDataReader.GetInt32(4);
                    newProduct.ProductSellingPrice = sqlDataReader.GetDecimal(5);
                    newProduct.ProductPurchasePrice = sqlDataReader.GetDecimal(6);
                    newProduct.ProductDiscount = sqlDataReader.GetDecimal(7);
                    newProduct.ProductSellingTax = sqlDataReader.GetDecimal(8);
                    newProduct.ProductPurchasingTax = sqlDataReader.GetDecimal(9);
                    newProduct.ProductExpiryDate = sqlDataReader.GetDateTime(10);
                    newProduct.ProductCreatedOn = sqlDataReader.GetDateTime(11);
                    newProduct.ProductLastModifiedOn = sqlDataReader.GetDateTime(12);
                    ProductList.Add(newProduct);
                }

                // An empty table gives an empty list; the connection is closed when the method
                // returns.
                return ProductList;
            }
        }

        /// <summary>
        /// The next product code; each call uses up one value from the sequence.
        /// </summary>
        public int GetNextProductID()
        {
            using (SqlConnection sqlConnection = new SqlConnection(DBConnection.GetConnectionString()))
            {
                sqlConnection.Open();
                string query = "SELECT NEXT VALUE FOR ProductSequence;";
                SqlCommand command = new SqlCommand(query, sqlConnection);

                object nextId = command.ExecuteScalar();
                // The unboxing cast works only when the sequence yields an INT; any other numeric
                // type throws InvalidCastException.
                return (int)nextId;
            }
        }
    }
}
