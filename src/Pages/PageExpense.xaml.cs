/*
 * Lists expenses in a data grid and lets the user add, edit, delete and search them.
 * RefreshGridView reloads every expense through ExpenseDAO, sorts it by ExpenseID and keeps the
 * result in _cachedList, which the search box filters in memory without querying again. After each
 * add, edit or delete the page calls RefreshGridView, so the grid and cache show the stored data
 * again. The edit and delete buttons are enabled only while a row is selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using TelteNo.Controls.Inputs;
using TelteNo.Models;
using TelteNo.Models.DAO;

namespace TelteNo.Pages
{
    /// <summary>
    /// Interaction logic for PageExpense.xaml
    /// </summary>
    public partial class PageExpense : Page
    {
        /// <summary>
        /// Snapshot from the last RefreshGridView. Searches filter this list, so they only see
        /// changes after a refresh.
        /// </summary>
        private List<Expense> _cachedList;

        public PageExpense()
        {
            InitializeComponent();
            RefreshGridView();
        }

        private void RefreshGridView()
        {
            ExpenseDAO dao = new ExpenseDAO();
            // Sorting by ExpenseID gives a stable order. For example, IDs loaded as 7, 2, 5 are
            // shown as 2, 5, 7.
            _cachedList = dao.GetAllExpenses().OrderBy(x => x.ExpenseID).ToList();

            // Reset the DataGrid
            ExpensesDG.ItemsSource = null;
            // Clearing ItemsSource first makes the grid rebind even when the same list instance is
            // assigned again.
            ExpensesDG.ItemsSource = _cachedList;
        }

        private void ExpenseDG_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ExpensesDG.SelectedItem != null)
            {
                BtnEditExpense.IsEnabled = true;
                BtnDeleteExpense.IsEnabled = true;
            }
            else
            {
                BtnEditExpense.IsEnabled = false;
                BtnDeleteExpense.IsEnabled = false;
            }
        }

        private void BtnAddExpense_Click(object sender, RoutedEventArgs e)
        {
            InputDialogExpenseData idwindow = new InputDialogExpenseData(InputDialogExpenseData.ExpenseAction.ADD);
            // The grid is refreshed whether the dialog is accepted or cancelled. The message is
            // shown only on acceptance.
            if (idwindow.ShowDialog() == true)
            {
                MessageBox.Show(idwindow.Message);
            }

            RefreshGridView();
        }

        private void BtnEditExpense_Click(object sender, RoutedEventArgs e)
        {
            if (ExpensesDG.SelectedItem != null)
            {
                Expense expense = (Expense) ExpensesDG.SelectedItem;
                // The selected row object goes to the dialog in UPDATE mode, so the dialog works
                // on that instance.
                InputDialogExpenseData idwindow = new InputDialogExpenseData(InputDialogExpenseData.ExpenseAction.UPDATE, expense);
                if (idwindow.ShowDialog() == true)
                {
                    MessageBox.Show(idwindow.Message);
                }

                RefreshGridView();
            }
        }

        private void BtnDeleteExpense_Click(object sender, RoutedEventArgs e)
        {
            // Confirmation is asked before the selection is checked. With no selection, a Yes
            // answer does nothing.
            if (MessageBox.Show("Are you sure you want to delete this Expense?", "Alert", MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
            {
                if (ExpensesDG.SelectedItem != null)
                {
                    Expense expense = (Expense) ExpensesDG.SelectedItem;


                    ExpenseDAO expenseDAO = new ExpenseDAO();
                    expenseDAO.DeleteExpense(expense);

                    RefreshGridView();

                }
            }
        }

        private void ExpensesDG_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        private void TxtBoxSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(TxtBoxSearch.Text))
            {
                // The search applies only while the description radio button is checked. Otherwise
                // the grid keeps its current source. Where is lazy and reads TxtBoxSearch.Text
                // each time the grid enumerates it.
                if (RbExpenseDescription.IsChecked == true) ExpensesDG.ItemsSource = _cachedList.Where(x => x.ExpenseDescription.Contains(TxtBoxSearch.Text, StringComparison.OrdinalIgnoreCase));
            }
            else
            {
                // An empty search box restores the full cached list.
                ExpensesDG.ItemsSource = null;
                ExpensesDG.ItemsSource = _cachedList;
            }
        }
    }
}
