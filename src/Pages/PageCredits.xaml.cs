/*
 * Code-behind for a WPF page: the constructor builds the controls defined in its XAML, and the
 * markup attaches two event handlers, one for a search box and one for a refund button.
 */
using System.Windows;
using System.Windows.Controls;

namespace TelteNo.Pages;

public partial class PageCredits : Page
{
    public PageCredits()
    {
        InitializeComponent();
    }

    private void TxtBoxSearch_TextChanged(object sender, TextChangedEventArgs e)
    {
    }

    private void BtnConfirmRefund_Click(object sender, RoutedEventArgs e)
    {
    }
}
