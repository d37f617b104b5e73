/*
 * Modal dialog that loads all customers once into a cached list and shows them in a grid. Typing
 * in the search box filters that cache by name or by phone. On OK, it exposes the selected
 * customer's ID and name and closes with a true dialog result.
 */
using TelteNo.Models;
using TelteNo.Models.DAO;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace TelteNo.Controls.Inputs
{
    public partial class InputSelectCustomer : Window
    {
        public int CustomerID { get; private set; }
        public string CustomerName { get; private set; }
        private List<Customer> _cachedList;

        public InputSelectCustomer()
        {
            InitializeComponent();
            CustomerDAO customerDAO = new CustomerDAO();

            
            // This list is loaded once; every search filters it instead of querying again.
            _cachedList = customerDAO.GetAllCustomers();

            CustomersDG.ItemsSource = _cachedList;
            BtnOK.IsEnabled = false;
        }

        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            // OK does nothing without a selected row; the button also starts disabled until the
            // first selection change.
            if (CustomersDG.SelectedIndex != -1)
            {
                var customer = CustomersDG.SelectedValue as Customer;

                CustomerID = customer.CustomerID;
                CustomerName = customer.CustomerName;

                DialogResult = true;
            }
        }

        private void CustomersDG_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            BtnOK.IsEnabled = true;
        }

        private void TxtBoxSearch_TextChanged(object sender, TextChangedEventArgs e)
        {

            if (!string.IsNullOrEmpty(TxtBoxSearch.Text))
            {
                // Matching is a case-insensitive substring test, so "ann" matches "Joanne".
                if (RbCustomerName.IsChecked == true)
                    CustomersDG.ItemsSource = _cachedList.Where(x => x.CustomerName.Contains(TxtBoxSearch.Text, StringComparison.OrdinalIgnoreCase));

                if (RbCustomerPhone.IsChecked == true)
                    CustomersDG.ItemsSource = _cachedList.Where(x => x.CustomerPhone.Contains(TxtBoxSearch.Text, StringComparison.OrdinalIgnoreCase));
                return;
            }
            else
            {
                // Clearing the search restores the full cached list; the grid is set to null first
                // and then gets the same list again.
                CustomersDG.ItemsSource = null;
                CustomersDG.ItemsSource = _cachedList;
            }

        }
    }
}
