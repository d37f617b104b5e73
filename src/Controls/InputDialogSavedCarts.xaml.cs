/*
 * Shows a list of saved carts in a grid and lets the user pick one to restore or empty the whole
 * list. The grid binds directly to the list passed in. Picking a cart returns the matching list
 * entry through SelectedCart, and clearing empties that same list object held by the caller.
 */
using TelteNo.Models;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace TelteNo.Controls
{
    /// <summary>
    /// Interaction logic for InputDialogSavedCarts.xaml
    /// </summary>
    public partial class InputDialogSavedCarts : Window
    {
        List<SavedCarts> savedCarts;
        public SavedCarts? SelectedCart { get; set; }


        public InputDialogSavedCarts()
        {
            InitializeComponent();
        }
        public InputDialogSavedCarts(List<SavedCarts> savedCarts)
        {
            InitializeComponent();
            this.savedCarts = savedCarts;
            CartDG.ItemsSource = savedCarts;
            
        }

        private void BtnGetSavedCart_Click(object sender, RoutedEventArgs e)
        {
            if (CartDG.SelectedIndex != -1)
            {
                SavedCarts? SV = CartDG.SelectedValue as SavedCarts;

                if(SV != null)
                    SelectedCart = savedCarts.Where(x => x.CartID == SV.CartID).First();


                // Closes the dialog with a true result even when the selected value was not a
                // SavedCarts and SelectedCart stays null.
                DialogResult = true;
            }
        }

        private void BtnClear_Click(object sender, RoutedEventArgs e)
        {
            if(MessageBox.Show("Are you sure you want to delete all the saved carts?", "Alert", MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
            {
                savedCarts.Clear();
                MessageBox.Show("all the saved carts are deleted successfully?");
                // A List raises no change notifications, so the grid is detached to stop it
                // showing the cleared rows.
                CartDG.ItemsSource = null;
            }
        }
    }
}
