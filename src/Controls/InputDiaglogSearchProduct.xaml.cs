/*
 * A modal window that filters a list of products as the user types and returns the id of the
 * product the user picks. The caller hands the list to the second constructor. Each change of the
 * search text rebuilds the grid's items from that list. The add-to-cart click copies the selected
 * row's id into ProductID and closes the dialog with DialogResult true.
 */
using TelteNo.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace TelteNo.Controls
{
    /// <summary>
    /// Interaction logic for InputDiaglogSearchProduct.xaml
    /// </summary>
    public partial class InputDiaglogSearchProduct : Window
    {
        private List<Product> products;

        public InputDiaglogSearchProduct()
        {
            InitializeComponent();
        }

        public InputDiaglogSearchProduct(List<Product> products)
        {
            this.InitializeComponent();
            this.products = products;
        }

        private void BtnAddtoCart_Click(object sender, RoutedEventArgs e)
        {
            
                // SelectedIndex is -1 when no row is selected; the click then does nothing and the
                // dialog stays open.
                if (ProductsDG.SelectedIndex != -1)
                {
                    Product pro = ProductsDG.SelectedValue as Product;
                    this.ProductID = pro.ProductId;
                    this.DialogResult = true;
                }

            
            
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Focus is set once the content has rendered, so typing goes straight to the search
            // box.
            this.TxtBoxSearch.Focus();
        }

        public int ProductID { get; set; }

        private void TxtBoxProductName_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(TxtBoxSearch.Text))
            {
                int productCode;
                // When the text is not a whole number, TryParse leaves productCode at 0, so the
                // code test below compares against 0.
                int.TryParse(TxtBoxSearch.Text, out productCode);


                try
                {


                    // A product matches when its name contains the text (case ignored), its code
                    // equals the parsed number, or its barcode equals the text exactly; Where
                    // gives a deferred query that the grid runs when it reads ItemsSource.
                    ProductsDG.ItemsSource = products.Where((Product x) => x.ProductName.Contains(TxtBoxSearch.Text, StringComparison.OrdinalIgnoreCase) ||
                    x.ProductCode == productCode || x.ProductBarcode == TxtBoxSearch.Text);

                   
                }

                catch(Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }
    }
}
