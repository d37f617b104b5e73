/*
 * A display card whose XAML binds to its own Title, SubTitle and FontSizeSubTitle, with the
 * subtitle font size defaulting to 30.
 */
using System.Windows.Controls;

namespace TelteNo.Controls.ViewOnlyControls
{
    /// <summary>
    /// Interaction logic for SummaryCard.xaml
    /// </summary>
    public partial class SummaryCard : UserControl
    {
        public string Title { get; set; }
        public string SubTitle { get; set; }
        public int FontSizeSubTitle { get; set; } = 30;
        

        public SummaryCard()
        {
            InitializeComponent();
            DataContext = this;
        }
    }
}
