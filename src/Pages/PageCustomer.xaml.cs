/*
 * Shows every customer in a grid and lets the user add, edit, delete and search them. Each change
 * goes through a DAO or a dialog and then reloads the grid from the database with RefreshGridView.
 * That method also replaces _cachedList, the in-memory copy that the search box filters. Selecting
 * a grid row enables the edit and delete buttons, and clearing the selection disables them.
 */
using TelteNo.Controls.Inputs;
using TelteNo.Models;
using TelteNo.Models.DAO;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace TelteNo.Pages;
/// <summary>
/// Interaction logic for PageCustomer.xaml
/// </summary>
public partial class PageCustomer : Page
{
    /// <summary>
    /// Holds the customers from the last database load. Search filters this list instead of
    /// querying again, so it must be filled before any search runs.
    /// </summary>
    private List<Customer> _cachedList;
    public PageCustomer()
    {
        InitializeComponent();
        // Loads the grid at construction, so _cachedList is set before the user can type a search.
        RefreshGridView();
    }

    private void BtnAddCustomer_Click(object sender, RoutedEventArgs e)
    {
        InputDialogCustomerData inputDialog = new InputDialogCustomerData(InputDialogCustomerData.CustomerAction.ADD);
        var dResult = inputDialog.ShowDialog();

        if (dResult == true)
        {
            // Shows the dialog's Message only when it returns true. The grid is reloaded either
            // way.
            MessageBox.Show(inputDialog.Message);
        }
        RefreshGridView();
    }

    private void BtnEditCustomer_Click(object sender, RoutedEventArgs e)
    {
        // With no row selected the click does nothing. The selection handler normally keeps this
        // button disabled in that case.
        if (CustomersDG.SelectedItem != null)
        {
            Customer customer = (Customer)CustomersDG.SelectedItem;
            InputDialogCustomerData inputDialog = new InputDialogCustomerData(InputDialogCustomerData.CustomerAction.UPDATE, customer);
            var dResult = inputDialog.ShowDialog();
            if (dResult == true)
            {
                MessageBox.Show(inputDialog.Message);
            }
            RefreshGridView();
        }
    }

    private void BtnDeleteCustomer_Click(object sender, RoutedEventArgs e)
    {
        MessageBoxResult result = MessageBox.Show("Are you sure you want to delete this Customer?", "Alert",
            MessageBoxButton.YesNo, MessageBoxImage.Warning);

        // The prompt comes first. Deletion needs both a Yes answer and a selected row, and only
        // then is the grid reloaded.
        if (result == MessageBoxResult.Yes)
        {
            if (CustomersDG.SelectedItem != null)
            {
                Customer Customer = (Customer)CustomersDG.SelectedItem;
                CustomerDAO customerDao = new CustomerDAO();
                customerDao.DeleteCustomer(Customer);
                RefreshGridView();
            }
        }
    }

    private void RefreshGridView()
    {
        //Get all Customers
        CustomerDAO customerDao = new();
        _cachedList = customerDao.GetAllCustomers();
        // Clearing ItemsSource before assigning it makes the grid rebind even when it receives the
        // same list instance.
        CustomersDG.ItemsSource = null;
        CustomersDG.ItemsSource = _cachedList;
    }

    private void TxtBoxSearch_TextChanged(object sender, TextChangedEventArgs e)
    {
        // An empty box restores the full cached list. Any other text filters it as a
        // case-insensitive substring match, so "ann" matches "Joanna". The filter is not anchored
        // to the start of the value.
        if (!String.IsNullOrEmpty(TxtBoxSearch.Text))
        {
            if (RbCustomerName.IsChecked == true)
            {
                CustomersDG.ItemsSource = _cachedList.Where(x =>
                    x.CustomerName.Contains(TxtBoxSearch.Text, StringComparison.OrdinalIgnoreCase));
            }

            // The two radio checks are independent. If neither button is checked, the grid keeps
            // whatever source it had before.
            if (RbCustomerPhone.IsChecked == true)
            {
                CustomersDG.ItemsSource = _cachedList.Where(x =>
                    x.CustomerPhone.Contains(TxtBoxSearch.Text, StringComparison.OrdinalIgnoreCase));
            }
        }
        else
        {
            // Clearing ItemsSource first makes the grid rebind to the cached list.
            CustomersDG.ItemsSource = null;
            CustomersDG.ItemsSource = _cachedList;
        }
    }

    private void CustomersDG_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (CustomersDG.SelectedItem != null)
        {
            BtnEditCustomer.IsEnabled = true;
            BtnDeleteCustomer.IsEnabled = true;
        }
        else
        {
            BtnEditCustomer.IsEnabled = false;
            BtnDeleteCustomer.IsEnabled = false;
        }
    }
}
