/*
 * Stores and reads sales in the Sales table, with a grid view that joins each sale to its customer
 * and its detail lines. For a new sale the sale screen takes an ID from GetNextSaleID and passes
 * it to AddSale. When an opened sale is stored again, it calls UpdateSaleStatus on that sale's
 * existing ID. Both readers share ReadSale, which fills the first seven columns by position, so
 * each query must put the sale columns first and in that order. Every public method opens and
 * disposes its own connection, and the writes return true only when exactly one row changed.
 */
using System.Collections.Generic;
using System.Data.SqlClient;

namespace TelteNo.Models.DAO
{
    public class SaleDAO
    {
        #region CRUD Operations
        /// <summary>
        /// The sale keeps the SaleID it was given, so the receipt number matches the stored row.
        /// </summary>
        public bool AddSale(Sale S)
        {
            using (SqlConnection sqlConnection = new SqlConnection(DBConnection.GetConnectionString()))
            {
                sqlConnection.Open();
                SqlCommand command = GetInsertCommand(sqlConnection, S);
                int affected = command.ExecuteNonQuery();
                if (!(affected == 1)) return false;
            }
            return true;
        }

        private SqlCommand GetInsertCommand(SqlConnection sqlConnection, Sale S)
        {
            // saleID is supplied by the caller rather than assigned by the table, so the ID has to
            // be taken from GetNextSaleID before this insert runs.
            string query = "INSERT INTO [dbo].[Sales] ([saleID], [customerID], [userID], [saleDate], [saleStatus], [saleCreatedOn], [saleLastModifiedOn]) " + "VALUES (@SaleID, @CustomerID, @UserID, @SaleDate, @SaleStatus, @SaleCreatedOn, @SaleLastModifiedOn);";
            SqlCommand command = new SqlCommand(query, sqlConnection);
            command.Parameters.AddWithValue("SaleID", S.SaleID);
            command.Parameters.AddWithValue("CustomerID", S.CustomerID);
            command.Parameters.AddWithValue("UserID", S.UserID);
            // The dashboard compares the sale date with DateTime.Today, so only the date part is stored.
            command.Parameters.AddWithValue("SaleDate", S.SaleDate.Date);
            // The status column holds a number, which ReadSale reads back into SaleStatusID.
            command.Parameters.AddWithValue("SaleStatus", S.SaleStatusID);
            // The creation and modification stamps are both today's date at midnight, so they are
            // equal right after the insert.
            command.Parameters.AddWithValue("SaleCreatedOn", System.DateTime.Now.Date);
            command.Parameters.AddWithValue("SaleLastModifiedOn", System.DateTime.Now.Date);
            return command;
        }

        /// <summary>
        /// False means no sale, or more than one, has that ID.
        /// </summary>
        public bool UpdateSaleStatus(int saleID, Sale.SaleStatusType status)
        {
            using (SqlConnection sqlConnection = new SqlConnection(DBConnection.GetConnectionString()))
            {
                sqlConnection.Open();
                SqlCommand command = GetUpdateStatusCommand(sqlConnection, saleID, status);
                int affected = command.ExecuteNonQuery();
                if (!(affected == 1)) return false;
            }
            return true;
        }

        private SqlCommand GetUpdateStatusCommand(SqlConnection sqlConnection, int saleID, Sale.SaleStatusType status)
        {
            // Only the status and the modification stamp change; customer, date and lines stay as
            // they are, and the sale screen writes the lines separately.
            string query = "UPDATE [dbo].[Sales] " + "SET [saleStatus] = @SaleStatus, [saleLastModifiedOn] = @SaleLastModifiedOn " + "WHERE [saleID] = @SaleID ";
            SqlCommand command = new SqlCommand(query, sqlConnection);
            command.Parameters.AddWithValue("SaleID", saleID);
            // The enum is cast to its integer value, the same kind of number the insert stores
            // from SaleStatusID.
            command.Parameters.AddWithValue("SaleStatus", (int)status);
            command.Parameters.AddWithValue("SaleLastModifiedOn", System.DateTime.Now.Date);
            return command;
        }
        #endregion

        public List<Sale> GetAllSales()
        {
            using (SqlConnection sqlConnection = new SqlConnection(DBConnection.GetConnectionString()))
            {
                List<Sale> SaleList = new List<Sale>();
                sqlConnection.Open();
                string query = "SELECT * FROM Sales;";
                SqlCommand command = new SqlCommand(query, sqlConnection);

                // SELECT * hands ReadSale the table's own column order, which must match the seven
                // positions it reads.
                SqlDataReader sqlDataReader = command.ExecuteReader();

                while (sqlDataReader.Read())
                {
                    Sale newSale = new Sale();
                    ReadSale(sqlDataReader, newSale);
                    SaleList.Add(newSale);
                }

                return SaleList;
            }
        }

        /// <summary>
        /// One row per sale with its customer's name (empty for a walk-in sale, CustomerID 0), the
        /// sum of its lines' totals and the number of items sold.
        /// </summary>
        public List<Sale.SaleDG> GetSalesDGView()
        {
            using (SqlConnection sqlConnection = new SqlConnection(DBConnection.GetConnectionString()))
            {
                List<Sale.SaleDG> SaleList = new List<Sale.SaleDG>();
                sqlConnection.Open();
                // The customer join gives an empty name when no customer row matches. The lines
                // join keeps a sale that has no lines, with total 0 and 0 items, instead of
                // dropping it. Each line adds unitPrice times (1 - discount) times (1 + tax) times
                // quantity, so a line at 10.00 with discount 0.10, tax 0.20 and quantity 3 adds 10
                // * 0.9 * 1.2 * 3 = 32.40; the cast rounds the sum to two decimal places.
                string query = "SELECT s.[saleID], s.[customerID], s.[userID], s.[saleDate], s.[saleStatus], s.[saleCreatedOn], s.[saleLastModifiedOn], " +
                    "ISNULL(c.[customerName], N''), " +
                    "CAST(ISNULL(SUM(sd.[unitPrice] * (1 - sd.[discount]) * (1 + sd.[tax]) * sd.[quantity]), 0) AS DECIMAL(18, 2)), " +
                    "ISNULL(SUM(sd.[quantity]), 0) " +
                    "FROM [dbo].[Sales] s " +
                    "LEFT JOIN [dbo].[Customers] c ON c.[customerID] = s.[customerID] " +
                    "LEFT JOIN [dbo].[SaleDetails] sd ON sd.[saleID] = s.[saleID] " +
                    "GROUP BY s.[saleID], s.[customerID], s.[userID], s.[saleDate], s.[saleStatus], s.[saleCreatedOn], s.[saleLastModifiedOn], c.[customerName];";
                SqlCommand command = new SqlCommand(query, sqlConnection);

                SqlDataReader sqlDataReader = command.ExecuteReader();

                while (sqlDataReader.Read())
                {
                    Sale.SaleDG newSale = new Sale.SaleDG();
                    ReadSale(sqlDataReader, newSale);
                    // Positions 7 to 9 are the three computed columns that follow the seven sale
                    // columns, in the order of the select list.
                    newSale.CustomerName = sqlDataReader.GetString(7);
                    newSale.TotalAmount = sqlDataReader.GetDecimal(8);
                    newSale.Items = sqlDataReader.GetInt32(9);
                    SaleList.Add(newSale);
                }

                return SaleList;
            }
        }

        private void ReadSale(SqlDataReader sqlDataReader, Sale S)
        {
            // The caller's reader must be on a row whose first seven columns are ID, customer,
            // user, date, status, created and modified, in that order.
            S.SaleID = sqlDataReader.GetInt32(0);
            S.CustomerID = sqlDataReader.GetInt32(1);
            S.UserID = sqlDataReader.GetInt32(2);
            S.SaleDate = sqlDataReader.GetDateTime(3);
            S.SaleStatusID = sqlDataReader.GetInt32(4);
            S.SaleCreatedOn = sqlDataReader.GetDateTime(5);
            S.SaleLastModifiedOn = sqlDataReader.GetDateTime(6);
        }

        /// <summary>
        /// Each call uses up one value from the sequence, even if no sale is stored.
        /// </summary>
        public int GetNextSaleID()
        {
            using (SqlConnection sqlConnection = new SqlConnection(DBConnection.GetConnectionString()))
            {
                sqlConnection.Open();
                string query = "SELECT NEXT VALUE FOR SaleSequence;";
                SqlCommand command = new SqlCommand(query, sqlConnection);

                object nextId = command.ExecuteScalar();
                // The unboxing cast works only when the sequence yields an INT; any other numeric
                // type throws InvalidCastException.
                return (int)nextId;
            }
        }
    }
}
