/*
 * Reads and writes rows of the SaleDetails table through SqlClient. Each public method opens its
 * own connection from DBConnection.GetConnectionString(), runs one command and lets the using
 * block close the connection, so no state is kept between calls. AddSaleDetails and
 * UpdateSaleDetails get their parameterised commands from private builders and return true only
 * when exactly one row changed. GetAllSaleDetails copies every row into a new list.
 */
using System.Collections.Generic;
using System.Data.SqlClient;

namespace TelteNo.Models.DAO
{
    public class SaleDetailsDAO
    {
        #region CRUD Operations
        public bool AddSaleDetails(SaleDetails SD)
        {
            using (SqlConnection sqlConnection = new SqlConnection(DBConnection.GetConnectionString()))
            {
                sqlConnection.Open();
                SqlCommand command = GetInsertCommand(sqlConnection, SD);
                int affected = command.ExecuteNonQuery();
                // Any count other than 1 gives false, and the using block still disposes the
                // connection on this early return. A failing command throws rather than returning
                // false.
                if (!(affected == 1)) return false;
            }
            return true;
        }

        private SqlCommand GetInsertCommand(SqlConnection sqlConnection, SaleDetails SD)
        {
            string query = "INSERT INTO [dbo].[SaleDetails] ([saleID], [productCode], [unitPrice], [quantity], [profit], [discount], [tax], [saleDetailsCreatedOn], [saleDetailsLastModifiedOn]) " + "VALUES (@SaleID, @ProductCode, @UnitPrice, @Quantity, @Profit, @Discount, @Tax, @SaleDetailsCreatedOn, @SaleDetailsLastModifiedOn);";
            SqlCommand command = new SqlCommand(query, sqlConnection);
            command.Parameters.AddWithValue("SaleID", SD.SaleID);
            command.Parameters.AddWithValue("ProductCode", SD.ProductCode);
            command.Parameters.AddWithValue("UnitPrice", SD.UnitPrice);
            command.Parameters.AddWithValue("Quantity", SD.Quantity);
            command.Parameters.AddWithValue("Profit", SD.Profit);
            command.Parameters.AddWithValue("Discount", SD.Discount);
            command.Parameters.AddWithValue("Tax", SD.Tax);
            // Both dates come from DateTime.Now.Date, so the time of day is dropped: a line added
            // at 14:30 stores midnight of that day as both its created and its last-modified
            // value.
            command.Parameters.AddWithValue("SaleDetailsCreatedOn", System.DateTime.Now.Date);
            command.Parameters.AddWithValue("SaleDetailsLastModifiedOn", System.DateTime.Now.Date);
            return command;
        }

        /// <summary>
        /// Writes a line's new quantity; the line is matched on SaleID and ProductCode.
        /// </summary>
        public bool UpdateSaleDetails(SaleDetails SD)
        {
            using (SqlConnection sqlConnection = new SqlConnection(DBConnection.GetConnectionString()))
            {
                sqlConnection.Open();
                SqlCommand command = GetUpdateCommand(sqlConnection, SD);
                int affected = command.ExecuteNonQuery();
                if (!(affected == 1)) return false;
            }
            return true;
        }

        private SqlCommand GetUpdateCommand(SqlConnection sqlConnection, SaleDetails SD)
        {
            // Only quantity and the last-modified date change; unit price, profit, discount and
            // tax keep their stored values. If two rows shared a saleID and productCode, both
            // would be updated, but the count of 2 would make UpdateSaleDetails return false.
            string query = "UPDATE [dbo].[SaleDetails] " + "SET [quantity] = @Quantity, [saleDetailsLastModifiedOn] = @SaleDetailsLastModifiedOn " + "WHERE [saleID] = @SaleID AND [productCode] = @ProductCode ";
            SqlCommand command = new SqlCommand(query, sqlConnection);
            command.Parameters.AddWithValue("SaleID", SD.SaleID);
            command.Parameters.AddWithValue("ProductCode", SD.ProductCode);
            command.Parameters.AddWithValue("Quantity", SD.Quantity);
            command.Parameters.AddWithValue("SaleDetailsLastModifiedOn", System.DateTime.Now.Date);
            return command;
        }
        #endregion

        public List<SaleDetails> GetAllSaleDetails()
        {
            using (SqlConnection sqlConnection = new SqlConnection(DBConnection.GetConnectionString()))
            {
                List<SaleDetails> SaleDetailsList = new List<SaleDetails>();
                sqlConnection.Open();
                string query = "SELECT * FROM SaleDetails;";
                SqlCommand command = new SqlCommand(query, sqlConnection);

                // Columns are read by position, so the table's column order must match the order
                // used here, with saleID first and saleDetailsLastModifiedOn ninth. A NULL in any
                // column, or a type that differs, makes the matching Get call throw.
                SqlDataReader sqlDataReader = command.ExecuteReader();

                while (sqlDataReader.Read())
                {
                    SaleDetails newSaleDetails = new SaleDetails();
                    newSaleDetails.SaleID = sqlDataReader.GetInt32(0);
                    newSaleDetails.ProductCode = sqlDataReader.GetInt32(1);
                    newSaleDetails.UnitPrice = sqlDataReader.GetDecimal(2);
                    newSaleDetails.Quantity = sqlDataReader.GetInt32(3);
                    newSaleDetails.Profit = sqlDataReader.GetDecimal(4);
                    newSaleDetails.Discount = sqlDataReader.GetDecimal(5);
                    newSaleDetails.Tax = sqlDataReader.GetDecimal(6);
                    newSaleDetails.SaleDetailsCreatedOn = sqlDataReader.GetDateTime(7);
                    newSaleDetails.SaleDetailsLastModifiedOn = sqlDataReader.GetDateTime(8);
                    SaleDetailsList.Add(newSaleDetails);
                }

                // An empty table gives an empty list, not null.
                return SaleDetailsList;
            }
        }
    }
}
