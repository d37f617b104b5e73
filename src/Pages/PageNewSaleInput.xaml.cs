using System.Windows.Controls;

namespace TelteNo.Pages
{
    /// <summary>
    /// Interaction logic for PageNewSaleInput.xaml
    /// </summary>
    public partial class PageNewSaleInput : Page
    {
        /// <summary>
        /// This page only shows the New Customer and Existing Customer buttons defined in its XAML.
        /// </summary>
        public PageNewSaleInput()
        {
            InitializeComponent();
        }
    }
}
