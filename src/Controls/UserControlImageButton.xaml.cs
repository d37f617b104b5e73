/*
 * An image button whose XAML binds to its own ImageSource and ButtonText, as DataContext is the
 * control itself; defaults are a placeholder caption and a barcode icon.
 */
using System.Windows.Controls;

namespace TelteNo.Controls
{
    /// <summary>
    /// Interaction logic for UserControlImageButton.xaml
    /// </summary>
    public partial class UserControlImageButton : UserControl
    {
        public string ImageSource { get; set; }
        public string ButtonText { get; set; }

        public UserControlImageButton()
        {
            InitializeComponent();
            DataContext = this;
            ButtonText = "User Button";
            ImageSource = @"~\..\Assets\Icons\barcode.png";
        }
    }
}
