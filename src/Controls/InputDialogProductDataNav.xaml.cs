/*
 * A host window that opens its frame on ProductPageBarcode and passes the given product and action
 * on to that page; Message is kept on the window for callers.
 */
using TelteNo.Models;
using TelteNo.Pages.InputDialogProductData;
using System.Windows;

namespace TelteNo.Controls
{
    /// <summary>
    /// Interaction logic for InputDialogProductDataNav.xaml
    /// </summary>
    public partial class InputDialogProductDataNav : Window
    {
        private Product _product;
        private InputDialogProductData.ProductAction _action;


        public InputDialogProductDataNav(Product P, InputDialogProductData.ProductAction productAction)
        {

            this._product = P;
            _action = productAction;

            // Named elements such as _mainFrame are assigned inside InitializeComponent, so the
            // navigation has to come after it.
            this.InitializeComponent();

            this._mainFrame.Navigate(new ProductPageBarcode(_product, _action));
            

        }



        public string Message { get; set; }
        

 



    }
}
