/*
 * Reads and writes rows of the Customers table through ADO.NET, opening a fresh connection for
 * each call with the connection string that DBConnection reads from a file. Add, update and delete
 * each build a parameterized command in a private helper, and they succeed only when exactly one
 * row is affected. GetAllCustomers maps the table's columns by position, and GetNextCustomerID
 * draws from a database sequence.
 */
using System.Collections.Generic;
using System.Data.SqlClient;

namespace TelteNo.Models.DAO
{
    public class CustomerDAO
    {
        /// <summary>
        /// Never assigned in this class, so it stays null unless a caller sets it; GetAllCustomers
        /// returns its own new list.
        /// </summary>
        public List<Customer> CustomerList { get; set; }

        public CustomerDAO()
        {
        }

        #region CRUD Operations
        /// <summary>
        /// Returns false unless exactly one row is inserted; connection or SQL failures propagate
        /// as exceptions.
        /// </summary>
        public bool AddCustomer(Customer C)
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

        /// <summary>
        /// The INSERT has no customer ID column. Name, phone and email come from the object, while
        /// both timestamps are today's local date at midnight, ignoring the object's own timestamp
        /// properties.
        /// </summary>
        private SqlCommand GetInsertCommand(SqlConnection sqlConnection, Customer C)
        {
            string query = "INSERT INTO [dbo].[Customers] ([customerName], [customerPhone], [customerEmail], [customerCreatedOn], [customerLastModifiedOn]) " + "VALUES (@CustomerName, @CustomerPhone, @CustomerEmail, @CustomerCreatedOn, @CustomerLastModifiedOn);";
            SqlCommand command = new SqlCommand(query, sqlConnection);
            command.Parameters.AddWithValue("CustomerName", C.CustomerName);
            command.Parameters.AddWithValue("CustomerPhone", C.CustomerPhone);
            command.Parameters.AddWithValue("CustomerEmail", C.CustomerEmail);

            command.Parameters.AddWithValue("CustomerCreatedOn", System.DateTime.Now.Date);
            command.Parameters.AddWithValue("CustomerLastModifiedOn", System.DateTime.Now.Date);
            return command;
        }

        /// <summary>
        /// Matches on CustomerID. When no row has that ID it returns false, so an unsaved Customer
        /// is reported, not inserted.
        /// </summary>
        public bool UpdateCustomer(Customer C)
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

        /// <summary>
        /// Overwrites name, phone and email and refreshes the last-modified date; the creation date
        /// is left untouched.
        /// </summary>
        private SqlCommand GetUpdateCommand(SqlConnection sqlConnection, Customer C)
        {
            string query = "UPDATE [dbo].[Customers]" + "SET [customerName] = @CustomerName," + "[customerPhone] = @CustomerPhone," + "[customerEmail] = @CustomerEmail," +
                            "[customerLastModifiedOn] = @CustomerLastModifiedOn " + "WHERE [customerID] = @CustomerID ";
            SqlCommand command = new SqlCommand(query, sqlConnection);
            command.Parameters.AddWithValue("CustomerID", C.CustomerID);
            command.Parameters.AddWithValue("CustomerName", C.CustomerName);
            command.Parameters.AddWithValue("CustomerPhone", C.CustomerPhone);
            command.Parameters.AddWithValue("CustomerEmail", C.CustomerEmail);
            command.Parameters.AddWithValue("CustomerLastModifiedOn", System.DateTime.Now.Date);
            return command;
        }

        /// <summary>
        /// Deletes by CustomerID alone; the other fields of the passed object are not checked.
        /// </summary>
        public bool DeleteCustomer(Customer P)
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

        private SqlCommand GetDeleteCommand(SqlConnection sqlConnection, Customer C)
        {
            string query = "DELETE [dbo].[Customers] " + "WHERE [CustomerID] = @CustomerID ";
            SqlCommand command = new SqlCommand(query, sqlConnection);
            command.Parameters.AddWithValue("CustomerID", C.CustomerID);
            return command;
        }
        #endregion

        /// <summary>
        /// Selects every column of Customers and reads them by ordinal. The table's column order
        /// must therefore be: ID, name, phone, email, created, last modified. A NULL phone or email
        /// makes GetString throw instead of yielding null.
        /// </summary>
        public List<Customer> GetAllCustomers()
        {
            using (SqlConnection sqlConnection = new SqlConnection(DBConnection.GetConnectionString()))
            {
                List<Customer> CustomerList = new List<Customer>();
                sqlConnection.Open();
                string query = "SELECT * FROM Customers;";
                SqlCommand command = new SqlCommand(query, sqlConnection);

                SqlDataReader sqlDataReader = command.ExecuteReader();

                while (sqlDataReader.Read())
                {
                    Customer newCustomer = new Customer();
                    newCustomer.CustomerID = sqlDataReader.GetInt32(0);
                    newCustomer.CustomerName = sqlDataReader.GetString(1);
                    newCustomer.CustomerPhone = sqlDataReader.GetString(2);
                    newCustomer.CustomerEmail = sqlDataReader.GetString(3);
                    newCustomer.CustomerCreatedOn = sqlDataReader.GetDateTime(4);
                    newCustomer.CustomerLastModifiedOn = sqlDataReader.GetDateTime(5);
                    CustomerList.Add(newCustomer);
                }

                return CustomerList;
            }
        }

        /// <summary>
        /// Draws the next value of CustomerSequence, and each call uses up a value whether or not a
        /// customer is saved with it. The unboxing cast needs the sequence to be of SQL int type.
        /// </summary>
        public int GetNextCustomerID()
        {
            using (SqlConnection sqlConnection = new SqlConnection(DBConnection.GetConnectionString()))
            {
                sqlConnection.Open();
                string query = "SELECT NEXT VALUE FOR CustomerSequence;";
                SqlCommand command = new SqlCommand(query, sqlConnection);

                object nextId = command.ExecuteScalar();
                return (int)nextId;
            }
        }
    }
}
