/*
 * Shows every customer in a grid loaded once at construction and filters that cached list as the
 * search text changes. The filter matches name or phone, whichever radio button is checked, as a
 * case-insensitive substring.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace TelteNo.Pages
{
    /// <summary>
    /// Interaction logic for PageSelectCustomer.xaml
    /// </summary>
    public partial class PageSelectCustomer : Page
    {
        private List<Models.Customer> _cachedList;
        public PageSelectCustomer()
        {
            InitializeComponent();
            var customerDAO = new Models.DAO.CustomerDAO();
            _cachedList = customerDAO.GetAllCustomers();
            CustomersDG.ItemsSource = _cachedList;
        }

    
        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {

        }

        private void TxtBoxSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!String.IsNullOrEmpty(TxtBoxSearch.Text))
            {
                // These are two separate checks; if neither radio button is checked, the grid
                // keeps whatever source it had before.
                if (RbCustomerName.IsChecked == true)
                    CustomersDG.ItemsSource = _cachedList.Where(x => x.CustomerName.Contains(TxtBoxSearch.Text, StringComparison.OrdinalIgnoreCase));
                 if (RbCustomerPhone.IsChecked == true)
                    CustomersDG.ItemsSource = _cachedList.Where(x => x.CustomerPhone.Contains(TxtBoxSearch.Text, StringComparison.OrdinalIgnoreCase));
            }
            else
            {
                // Empty text restores the full list; resetting to null first makes the grid rebind
                // to the same list.
                CustomersDG.ItemsSource = null;
                CustomersDG.ItemsSource = _cachedList;
            }
        }

        private void CustomersDG_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
    }
}
