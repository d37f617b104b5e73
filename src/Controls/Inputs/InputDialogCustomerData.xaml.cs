/*
 * Collects a customer's name, phone and email to add a new customer or update an existing one
 * through CustomerDAO. The constructor chosen sets the mode. The action-only one shows the next
 * ID, while the one taking a Customer fills the fields and keeps that customer so its ID is reused
 * on save. BtnSave_Click validates, calls the DAO for the stored action and reports the outcome
 * through Message and DialogResult, so callers should read Message after ShowDialog returns.
 */
using TelteNo.Models;
using TelteNo.Models.DAO;
using System;
using System.Windows;
using System.Windows.Media;

namespace TelteNo.Controls.Inputs
{
    /// <summary>
    /// Interaction logic for InputDialogCustomerData.xaml
    /// </summary>
    public partial class InputDialogCustomerData : Window
    {
        public string Message { get; set; }
        private Customer _customer;
        private CustomerAction _action;
        public enum CustomerAction { ADD, UPDATE };


        /// <summary>
        /// Leaves _action at its default value, ADD, and the ID box empty.
        /// </summary>
        public InputDialogCustomerData()
        {
            InitializeComponent();
        }
        public InputDialogCustomerData(CustomerAction action)
        {
            InitializeComponent();
            SetTabIndex();
            _action = action;
            CustomerDAO customerDAO = new CustomerDAO();
            // The ID is only displayed; the Customer built on save for the add path carries no
            // CustomerID.
            TxtBoxCustomerID.Text =ProjectApp.FormatID(customerDAO.GetNextCustomerID());
            TxtBoxCustomerID.IsEnabled = false;
            TxtBoxCustomerName.Focus();
        }
        /// <summary>
        /// The action argument is stored as given; any value other than ADD takes the update path,
        /// which reads _customer.CustomerID.
        /// </summary>
        public InputDialogCustomerData(CustomerAction action, Customer C)
        {
            InitializeComponent();
            SetTabIndex();
            string title = "Update Customer";

            _customer = C;
            _action = action;
            TxtTitle.Text = title;
            Title = title;
            BtnSave.Background = Brushes.LightYellow;


            TxtBoxCustomerID.Text = ProjectApp.FormatID(C.CustomerID);
            TxtBoxCustomerName.Text = C.CustomerName;
            TxtBoxCustsomerPhone.Text = C.CustomerPhone.ToString();
            TxtBoxCustomerEmail.Text = C.CustomerEmail.ToString();
        }

        /// <summary>
        /// Tab order runs ID, name, phone, email, Save, Cancel.
        /// </summary>
        private void SetTabIndex()
        {
            TxtBoxCustomerID.TabIndex = 0;
            TxtBoxCustomerName.TabIndex = 1;
            TxtBoxCustsomerPhone.TabIndex = 2;
            TxtBoxCustomerEmail.TabIndex = 3;
            BtnSave.TabIndex = 4;
            BtnCancel.TabIndex = 5;
        }

        public bool IsNumeric(string value)
        {
            // True when the text parses as a decimal, e.g. "12.5" passes and "12a" fails.
            return decimal.TryParse(value, out _);
        }

        private void BtnSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A validation failure shows its message and returns, leaving the dialog open for
                // correction.
                ValidateEmptyFields();
            }catch(Exception ex)
            {
                MessageBox.Show(ex.Message);
                return;
            }
            

            try
            {
                if(_action == CustomerAction.ADD)
                {
                    CustomerDAO customerDAO = new CustomerDAO();
                    // If AddCustomer returns false, neither Message nor DialogResult is set and
                    // the dialog stays open.
                    if(customerDAO.AddCustomer(new Customer
                    {
                        
                        CustomerName = TxtBoxCustomerName.Text,
                        CustomerPhone = TxtBoxCustsomerPhone.Text,
                        CustomerEmail = TxtBoxCustomerEmail.Text,

                    }))
                    {
                        DialogResult = true;
                        Message = "Customer Added Successfully";
                    }
                
                }
                else //action == update
                {
                    CustomerDAO customerDAO = new CustomerDAO();

                    if(customerDAO.UpdateCustomer(new Customer
                    {
                        CustomerID = _customer.CustomerID,
                        CustomerName = TxtBoxCustomerName.Text,
                        CustomerPhone = TxtBoxCustsomerPhone.Text,
                        CustomerEmail = TxtBoxCustomerEmail.Text,
                    }))
                    {
                        Message = "Customer Updated Successfully";
                        DialogResult = true;
                    }
                    else
                    {
                        // On a false update result the message is set but DialogResult is not, so
                        // the dialog stays open.
                        Message = "Error insertingg new Customer";
                    }
                }
                
            }catch(Exception ex)
            {
                // DAO exceptions close the dialog with a true result, so true alone does not mean
                // the save worked; Message holds the exception text.
                Message = ex.Message;
                DialogResult = true;
            }
            
        }

        private void ValidateEmptyFields()
        {
            // Checks run name, email, phone, and the first empty field throws; text made only of
            // spaces passes.
            if (string.IsNullOrEmpty(TxtBoxCustomerName.Text))
                throw new Exception("Customer Name cannot be empty");
            if(string.IsNullOrEmpty(TxtBoxCustomerEmail.Text))
                throw new Exception("Customer Email cannot be empty");
            if(string.IsNullOrEmpty(TxtBoxCustsomerPhone.Text))
                throw new Exception("Customer Phone cannot be empty");
        }
    }
}
