/*
 * Collects an expense's amount, type, description and date to add a new expense or update an
 * existing one through ExpenseDAO. Both constructors fill the type list from the ExpenseTypes
 * enum. The action-only constructor prepares a blank entry with the next ID and today's date,
 * while the one taking an Expense fills the fields and keeps it for its ID. BtnSave_Click
 * validates, calls the DAO for the stored action and reports the outcome through Message and
 * DialogResult.
 */
using TelteNo.Models;
using TelteNo.Models.DAO;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using static TelteNo.Models.Expense;

namespace TelteNo.Controls.Inputs
{
    /// <summary>
    /// Interaction logic for InputDialogExpenseData.xaml
    /// </summary>
    public partial class InputDialogExpenseData : Window
    {
        public String Message { get; set; }
        private Expense _Expense;
        private ExpenseAction _action;
        public enum ExpenseAction { ADD , UPDATE}


        
        public InputDialogExpenseData(ExpenseAction action)
        {
            InitializeComponent();
            SetTabIndex();

            // Items appear in Enum.GetValues order; selecting index 0 defaults a new expense to
            // the first type.
            CmbBoxExpenseType.ItemsSource = Enum.GetValues(typeof(ExpenseTypes)).Cast<ExpenseTypes>();
            CmbBoxExpenseType.SelectedIndex = 0;
            _action = action;
           // Prefills today's date as text in yyyy/MM/dd form; on save the field is only checked
           // for being non-empty before it goes to the Expense constructor.
           TxtBoxExpenseDate.Text = DateTime.Now.Date.ToString("yyyy/MM/dd");
            ExpenseDAO expenseDAO = new ExpenseDAO();
            // Shown only and disabled; the ID is not passed to the new Expense on save.
            TxtBoxExpenseID.Text = ProjectApp.FormatID(expenseDAO.GetNextExpenseID());
            TxtBoxExpenseID.IsEnabled = false;
            TxtBoxExpenseAmount.Focus();
        }

        public InputDialogExpenseData(ExpenseAction action,Expense E)
        {
            InitializeComponent();
            SetTabIndex();

            CmbBoxExpenseType.ItemsSource = Enum.GetValues(typeof(ExpenseTypes)).Cast<ExpenseTypes>();
            string title = "Update Expense";

            _Expense = E;
            _action = action;
            TxtTitle.Text = title;
            Title = title;
            BtnSave.Background = Brushes.LightYellow;


            TxtBoxExpenseID.Text = ProjectApp.FormatID(E.ExpenseID.ToString());
            TxtBoxExpenseAmount.Text = E.ExpenseAmount.ToString();
            // Setting Text selects the list item whose text matches the type name.
            CmbBoxExpenseType.Text = E.ExpenseType.ToString();
            TxtBoxExpenseDescription.Text = E.ExpenseDescription;
            TxtBoxExpenseDate.Text = E.ExpenseDate.ToString();
        }

        /// <summary>
        /// Tab order runs amount, type, description, date, Save, Cancel; the ID box gets no tab
        /// index here.
        /// </summary>
        private void SetTabIndex()
        {
            TxtBoxExpenseAmount.TabIndex = 0;
            CmbBoxExpenseType.TabIndex = 1;
            TxtBoxExpenseDescription.TabIndex = 2;
            TxtBoxExpenseDate.TabIndex = 3;
            BtnSave.TabIndex = 4;
            BtnCancel.TabIndex = 5;
        }

        private void BtnSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Empty checks run before the numeric check, so an empty amount reports "cannot be
                // empty" rather than "must be a number"; on failure the dialog stays open.
                ValidateEmptyFields();
                ValidateNumericFields();
            }catch(Exception ex)
            {
                MessageBox.Show(ex.Message);
                return;
            }
            

            try
            {
                if(_action == ExpenseAction.ADD)
                {
                    ExpenseDAO ExpenseDAO = new ExpenseDAO();
                    // The add path passes the combo's SelectedValue, the selected ExpenseTypes
                    // value as an object, to the Expense constructor.
                    if(ExpenseDAO.AddExpense(new Expense(
                        TxtBoxExpenseAmount.Text, CmbBoxExpenseType.SelectedValue, TxtBoxExpenseDescription.Text, TxtBoxExpenseDate.Text)))
                    {
                        DialogResult = true;
                        Message = "Expense Added Successfully";
                    }
                
                }
                else //action == update
                {
                    ExpenseDAO ExpenseDAO = new ExpenseDAO();
                    // The update path passes SelectedIndex, the item's position in the list,
                    // rather than the enum value.
                    Expense expense = new Expense(
                        TxtBoxExpenseAmount.Text, CmbBoxExpenseType.SelectedIndex, TxtBoxExpenseDescription.Text, TxtBoxExpenseDate.Text);
                    // Takes the ID from the expense given to the two-argument constructor; the
                    // update path depends on that constructor having set _Expense.
                    expense.ExpenseID = _Expense.ExpenseID;
                    if (ExpenseDAO.UpdateExpense(expense))
                    {
                        Message = "Expense Updated Successfully";
                        DialogResult = true;
                    }
                    else
                    {
                        Message = "Error updating Expense";
                    }
                }
                
            }catch(Exception ex)
            {
                // Exceptions close the dialog with a true result and the error text in Message, so
                // callers must check Message.
                Message = ex.Message;
                DialogResult = true;
            }
            
        }

        private void ValidateNumericFields()
        {
            // Uses IsNumeric, so "12.50" passes and "twelve" fails.
            if (!IsNumeric(TxtBoxExpenseAmount.Text))
                throw new Exception("Expense Amount must be a number");
           
        }

        private void ValidateEmptyFields()
        {
            if (string.IsNullOrEmpty(TxtBoxExpenseAmount.Text))
                throw new Exception("Expense Amount cannot be empty");
            if(string.IsNullOrEmpty(TxtBoxExpenseDescription.Text))
                throw new Exception("Expense Description cannot be empty");
            if(string.IsNullOrEmpty(TxtBoxExpenseDate.Text))
                throw new Exception("Expense Date cannot be empty");
        }

        public bool IsNumeric(string value)
        {
            return decimal.TryParse(value, out _);
        }
    }
}
