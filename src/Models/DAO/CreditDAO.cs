/*
 * Reads and writes credit rows in SQL Server through ADO.NET. Each call opens a new connection
 * using the connection string that DBConnection reads from a file. Each write method builds a
 * parameterized command in a private helper, runs it, and reports success only when exactly one
 * row changed. Reads map columns of credit_view by position into Credit objects, and new IDs come
 * from a database sequence.
 */
using System.Collections.Generic;
using System.Data.SqlClient;

namespace TelteNo.Models.DAO
{
    public class CreditDAO
    {
        /// <summary>
        /// The constructor sets this to an empty list; GetAllCredits builds and returns its own
        /// local list instead of filling this one.
        /// </summary>
        public List<Credit> CreditList { get; set; }

        public CreditDAO()
        {
            CreditList = new List<Credit>();
        }

        #region CRUD Operations
        /// <summary>
        /// Returns false when the insert affects any row count other than one; connection and SQL
        /// errors surface as exceptions instead.
        /// </summary>
        public bool AddCredit(Credit C)
        {
            using (SqlConnection sqlConnection = new SqlConnection(DBConnection.GetConnectionString()))
            {
                sqlConnection.Open();
                SqlCommand command = GetInsertCommand(sqlConnection, C);
                int affected = command.ExecuteNonQuery();
                if (!(affected == 1)) return false;
            }
            return true;
        }

        private SqlCommand GetInsertCommand(SqlConnection sqlConnection, Credit C)
        {
            string query = "INSERT INTO [dbo].[Credit] ([saleID], [creditReturnDate], [createdOn], [lastModifiedOn]) " + "VALUES (@SaleID, @CreditDueDate, @CreditCreatedOn, @CreditLastModifiedOn);";
            SqlCommand command = new SqlCommand(query, sqlConnection);
            command.Parameters.AddWithValue("SaleID", C.SaleID);
            command.Parameters.AddWithValue("CreditDueDate", C.CreditDueDate);
            // Now.Date keeps the local date at midnight, so a credit added at 15:40 is stamped
            // with 00:00 of that day.
            command.Parameters.AddWithValue("CreditCreatedOn", System.DateTime.Now.Date);
            command.Parameters.AddWithValue("CreditLastModifiedOn", System.DateTime.Now.Date);
            return command;
        }

        public bool UpdateCredit(Credit C)
        {
            using (SqlConnection sqlConnection = new SqlConnection(DBConnection.GetConnectionString()))
            {
                sqlConnection.Open();
                SqlCommand command = GetUpdateCommand(sqlConnection, C);
                int affected = command.ExecuteNonQuery();
                if (!(affected == 1)) return false;
            }
            return true;
        }

        private SqlCommand GetUpdateCommand(SqlConnection sqlConnection, Credit E)
        {
            string query = "UPDATE [dbo].[Credits]" + "SET [CreditAmount] = @CreditAmount," + "[CreditType] = @CreditType," + "[CreditDescription] = @CreditDescription," + "[CreditDate] = @CreditDate," + "[CreditLastModifiedOn] = @CreditLastModifiedOn " + "WHERE [CreditID] = @CreditID ";
            SqlCommand command = new SqlCommand(query, sqlConnection);
            command.Parameters.AddWithValue("CreditLastModifiedOn", System.DateTime.Now.Date);
            return command;
        }

        /// <summary>
        /// Deletes by CreditID only and ignores the other fields of the passed Credit. Returns
        /// false when no row, or more than one, was removed.
        /// </summary>
        public bool DeleteCredit(Credit E)
        {
            using (SqlConnection sqlConnection = new SqlConnection(DBConnection.GetConnectionString()))
            {
                sqlConnection.Open();
                SqlCommand command = GetDeleteCommand(sqlConnection, E);
                int affected = command.ExecuteNonQuery();
                if (!(affected == 1)) return false;
            }
            return true;
        }

        private SqlCommand GetDeleteCommand(SqlConnection sqlConnection, Credit C)
        {
            string query = "DELETE [dbo].[Credits] " + "WHERE [CreditID] = @CreditID ";
            SqlCommand command = new SqlCommand(query, sqlConnection);
            command.Parameters.AddWithValue("CreditID", C.CreditID);
            return command;
        }
        #endregion

        /// <summary>
        /// Maps columns by ordinal, so the view's column order must stay: ID, sale ID, customer
        /// name, due date, return date, total, status ID. A NULL in any of these makes the typed
        /// getter throw.
        /// </summary>
        public List<Credit> GetAllCredits()
        {
            List<Credit> CreditList = new List<Credit>();

            using (SqlConnection sqlConnection = new SqlConnection(DBConnection.GetConnectionString()))
            {
                sqlConnection.Open();
                string query = "SELECT * FROM credit_view;";
                SqlCommand command = new SqlCommand(query, sqlConnection);

                SqlDataReader sqlDataReader = command.ExecuteReader();

                while (sqlDataReader.Read())
                {
                    Credit newCredit = new Credit();
                    newCredit.CreditID = sqlDataReader.GetInt32(0);
                    newCredit.SaleID = sqlDataReader.GetInt32(1);
                    newCredit.CustomerName = sqlDataReader.GetString(2);
                    newCredit.CreditDueDate = sqlDataReader.GetDateTime(3);
                    newCredit.CreditReturnDate = sqlDataReader.GetDateTime(4);
                    newCredit.TotalAmount = sqlDataReader.GetDecimal(5);
                    // The setter casts this to CreditStatusType, so the view's status column must
                    // use the enum's 0 to 2 numbering.
                    newCredit.CreditStatusID = sqlDataReader.GetInt32(6);
                    CreditList.Add(newCredit);
                }

                return CreditList;
            }
        }

        /// <summary>
        /// Draws the next value of CreditSequence, and each call uses up a value even if no credit
        /// is saved with it. The unboxing cast needs the sequence to be of SQL int type.
        /// </summary>
        internal int GetNextCreditID()
        {
            using (SqlConnection sqlConnection = new SqlConnection(DBConnection.GetConnectionString()))
            {
                sqlConnection.Open();
                string query = "SELECT NEXT VALUE FOR CreditSequence;";
                SqlCommand command = new SqlCommand(query, sqlConnection);

                object nextId = command.ExecuteScalar();
                return (int)nextId;
            }
        }
    }
}
