using System.Windows.Controls;

namespace TelteNo.Controls
{
    /// <summary>
    /// Interaction logic for UserControlTotalAmount.xaml
    /// </summary>
    public partial class UserControlTotalAmount : UserControl
    {
        /// <summary>
        /// There is no logic here; the content is defined only in XAML.
        /// </summary>
        public UserControlTotalAmount()
        {
            InitializeComponent();
        }
    }
}
