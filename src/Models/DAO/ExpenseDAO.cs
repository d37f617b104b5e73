/*
 * Stores and reads rows of the Expenses table in SQL Server through ADO.NET. Each public method
 * opens its own connection, runs one command built by a private helper or inline, and disposes the
 * connection before returning, so no connection or transaction is shared between calls. Add,
 * update and delete return true only when exactly one row was affected, while the reader returns a
 * new list each time. Every value goes in as a named parameter rather than being written into the
 * SQL text.
 */
using System.Collections.Generic;
using System.Data.SqlClient;

namespace TelteNo.Models.DAO
{
    public class ExpenseDAO
    {
        #region CRUD Operations
        /// <summary>
        /// True only when exactly one row was inserted; the ID comes from the table itself.
        /// </summary>
        public bool AddExpense(Expense E)
        {
            // The using block disposes the connection on every exit, including the early return
            // false below and any exception thrown by Open or ExecuteNonQuery.
            using (SqlConnection sqlConnection = new SqlConnection(DBConnection.GetConnectionString()))
            {
                sqlConnection.Open();
                SqlCommand command = GetInsertCommand(sqlConnection, E);
                int affected = command.ExecuteNonQuery();
                // Any other count, such as 0 when nothing was inserted, gives false; exceptions
                // from the database are not caught here and reach the caller.
                if (!(affected == 1)) return false;
            }
            return true;
        }

        private SqlCommand GetInsertCommand(SqlConnection sqlConnection, Expense E)
        {
            // The parameter names in VALUES must match the ones added below, and AddWithValue
            // takes each SQL type from the type of the .NET value.
            string query = "INSERT INTO [dbo].[Expenses] ([ExpenseAmount], [ExpenseType], [ExpenseDescription], [ExpenseDate], [ExpenseCreatedOn], [ExpenseLastModifiedOn]) " + "VALUES (@ExpenseAmount, @ExpenseType, @ExpenseDescription, @ExpenseDate, @ExpenseCreatedOn, @ExpenseLastModifiedOn);";
            SqlCommand command = new SqlCommand(query, sqlConnection);
            command.Parameters.AddWithValue("ExpenseAmount", E.ExpenseAmount);
            command.Parameters.AddWithValue("ExpenseType", E.ExpenseTypeID);
            command.Parameters.AddWithValue("ExpenseDescription", E.ExpenseDescription);
            // The dashboard compares the date with DateTime.Today, so only the date part is stored.
            command.Parameters.AddWithValue("ExpenseDate", E.ExpenseDate.Date);
            // Both stamps are today's date at midnight, so two writes on the same day give the
            // same values in these columns.
            command.Parameters.AddWithValue("ExpenseCreatedOn", System.DateTime.Now.Date);
            command.Parameters.AddWithValue("ExpenseLastModifiedOn", System.DateTime.Now.Date);
            return command;
        }

        public bool UpdateExpense(Expense E)
        {
            using (SqlConnection sqlConnection = new SqlConnection(DBConnection.GetConnectionString()))
            {
                sqlConnection.Open();
                SqlCommand command = GetUpdateCommand(sqlConnection, E);
                int affected = command.ExecuteNonQuery();
                if (!(affected == 1)) return false;
            }
            return true;
        }

        private SqlCommand GetUpdateCommand(SqlConnection sqlConnection, Expense E)
        {
            // ExpenseCreatedOn is not in the SET list, so an update keeps the creation date the
            // insert wrote.
            string query = "UPDATE [dbo].[Expenses]" + "SET [ExpenseAmount] = @ExpenseAmount," + "[ExpenseType] = @ExpenseType," + "[ExpenseDescription] = @ExpenseDescription," + "[ExpenseDate] = @ExpenseDate," + "[ExpenseLastModifiedOn] = @ExpenseLastModifiedOn " + "WHERE [ExpenseID] = @ExpenseID ";
            SqlCommand command = new SqlCommand(query, sqlConnection);
            // The WHERE matches on ExpenseID alone, so an Expense whose ID has no row updates
            // nothing and UpdateExpense returns false.
            command.Parameters.AddWithValue("ExpenseID", E.ExpenseID);
            command.Parameters.AddWithValue("ExpenseAmount", E.ExpenseAmount);
            command.Parameters.AddWithValue("ExpenseType", E.ExpenseTypeID);
            command.Parameters.AddWithValue("ExpenseDescription", E.ExpenseDescription);
            command.Parameters.AddWithValue("ExpenseDate", E.ExpenseDate.Date);
            command.Parameters.AddWithValue("ExpenseLastModifiedOn", System.DateTime.Now.Date);
            return command;
        }

        public bool DeleteExpense(Expense E)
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

        private SqlCommand GetDeleteCommand(SqlConnection sqlConnection, Expense E)
        {
            // Only ExpenseID is used; the other fields of the passed Expense are ignored, and an
            // ID with no row makes DeleteExpense return false.
            string query = "DELETE [dbo].[Expenses] " + "WHERE [ExpenseID] = @ExpenseID ";
            SqlCommand command = new SqlCommand(query, sqlConnection);
            command.Parameters.AddWithValue("ExpenseID", E.ExpenseID);
            return command;
        }
        #endregion

        /// <summary>
        /// Reads columns by position from SELECT *, in the table's column order.
        /// </summary>
        public List<Expense> GetAllExpenses()
        {
            using (SqlConnection sqlConnection = new SqlConnection(DBConnection.GetConnectionString()))
            {
                List<Expense> ExpenseList = new List<Expense>();
                sqlConnection.Open();
                string query = "SELECT * FROM Expenses;";
                SqlCommand command = new SqlCommand(query, sqlConnection);

                SqlDataReader sqlDataReader = command.ExecuteReader();

                while (sqlDataReader.Read())
                {
                    Expense newExpense = new Expense();
                    // Positions 0 to 6 assume the columns run ID, amount, type, description, date,
                    // created and modified; a column of another type throws InvalidCastException
                    // while reading.
                    newExpense.ExpenseID = sqlDataReader.GetInt32(0);
                    newExpense.ExpenseAmount = sqlDataReader.GetDecimal(1);
                    newExpense.ExpenseTypeID = sqlDataReader.GetInt32(2);
                    newExpense.ExpenseDescription = sqlDataReader.GetString(3);
                    newExpense.ExpenseDate = sqlDataReader.GetDateTime(4);
                    newExpense.ExpenseCreatedOn = sqlDataReader.GetDateTime(5);
                    newExpense.ExpenseLastModifiedOn = sqlDataReader.GetDateTime(6);
                    ExpenseList.Add(newExpense);
                }

                // Returning inside the using closes the connection once the list is fully built;
                // an empty table gives an empty list, not null.
                return ExpenseList;
            }
        }

        /// <summary>
        /// Each call uses up one value from the sequence, even if no expense is added.
        /// </summary>
        public int GetNextExpenseID()
        {
            using (SqlConnection sqlConnection = new SqlConnection(DBConnection.GetConnectionString()))
            {
                sqlConnection.Open();
                string query = "SELECT NEXT VALUE FOR ExpenseSequence;";
                SqlCommand command = new SqlCommand(query, sqlConnection);

                object nextId = command.ExecuteScalar();
                // The unboxing cast works only when the sequence yields an INT; any other numeric
                // type throws InvalidCastException here.
                return (int)nextId;
            }
        }
    }
}
