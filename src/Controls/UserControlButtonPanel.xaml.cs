/*
 * Hosts the button panel defined in its XAML; the code-behind just loads that markup.
 */
using System.Windows.Controls;

namespace TelteNo.Controls
{
    /// <summary>
    /// Interaction logic for UserControlButtonPanel.xaml
    /// </summary>
    public partial class UserControlButtonPanel : UserControl
    {
       
        
        public UserControlButtonPanel()
        {
            InitializeComponent();
        }
    }
}
