/*
 * Hosts the admin area in a maximized window whose MainFrame shows one management page at a time.
 * The constructor picks the first page from a PageType, NavButton_Click swaps pages according to
 * the clicked button's Name, and BtnBack_Click leaves for a new MainWindow. Every navigation
 * builds a fresh page instance, so switching back shows a newly constructed page rather than the
 * earlier one.
 */
using TelteNo.Pages;
using System.Windows;
using System.Windows.Controls;

namespace TelteNo.Windows
{
    /// <summary>
    /// Interaction logic for AdminWindow.xaml
    /// </summary>
    public partial class AdminWindow : Window
    {
        // Page index for pages
        public enum PageType
        { 
            DASHBOARD,
            PRODUCT,
            INVENTORY,
            SALE,
            REFUND,
            EXPENSE,
            DEFAULT
        }

        /// <summary>
        /// Each type opens its own page; SALE takes the default case, and DEFAULT opens inventory.
        /// </summary>
        public AdminWindow(PageType type)
        {
            InitializeComponent();

            WindowState = WindowState.Maximized;
            switch (type)
            {
                case PageType.DASHBOARD:
                    MainFrame.Content = new PageDashboard();
                    break;
                case PageType.PRODUCT:
                    MainFrame.Content = new PageProduct();
                    break;
                case PageType.EXPENSE:
                    MainFrame.Content = new PageExpense();
                    break;
                case PageType.REFUND:
                    MainFrame.Content = new PageRefunds();
                    break;
                case PageType.INVENTORY:
                case PageType.DEFAULT:
                    MainFrame.Content = new PageInventory();
                    break;
                default: MainFrame.Content = new PageSales();
                    break;
            }
        }

        private void BtnBack_Click(object sender, RoutedEventArgs e)
        {
            // Hide keeps this window alive but invisible. A new MainWindow is created each time
            // rather than reusing an existing one.
            this.Hide();
            MainWindow main = new MainWindow();
            main.Show();
        } 

        /// <summary>
        /// All navigation buttons share this handler, so a new button only works if its Name
        /// matches a case here. Unmatched names leave the current page in place. The cast throws if
        /// the handler is attached to anything other than a Button.
        /// </summary>
        private void NavButton_Click(object sender, RoutedEventArgs e)
        {
            // Cast sender to Button since we hook in the nav buttons to this event
            Button button = (Button)sender;

            // Do the following based on their names and setcontent of main to relavent page
            switch (button.Name)
            {
                case "BtnDashboard": MainFrame.Content = new PageDashboard(); break;

                case "BtnProducts": MainFrame.Content = new PageProduct(); break;

                case "BtnInventory": MainFrame.Content = new PageInventory(); break;



                case "BtnSales": MainFrame.Content = new PageSales(); break;

                case "BtnCustomers":
                    MainFrame.Content = new PageCustomer();
                    break;
                case "BtnExpense":
                    MainFrame.Content = new PageExpense();
                    break;

                case "BtnLoans": MainFrame.Content = new PageSales(); break;

                case "BtnRefunds":
                    MainFrame.Content = new PageRefunds();
                    break;
                case "BtnLedger":
                    MainFrame.Content = new PageLedger();
                    break;
            }

        }

        
    }
}
