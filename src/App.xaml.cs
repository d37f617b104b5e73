using System;
using System.Linq;
using System.Windows;
using TelteNo.Models;

namespace TelteNo
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            // The stored cash balance is read once, before any sale credits the ledger.
            Ledger.Read();
            // Screens hand over by hiding one window and showing another, so closing the visible
            // window must end the program.
            EventManager.RegisterClassHandler(typeof(Window), FrameworkElement.LoadedEvent,
                new RoutedEventHandler((window, args) => ((Window)window).Closed += Window_Closed));
            base.OnStartup(e);
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            if (!Windows.Cast<Window>().Any(window => window.IsVisible))
                Shutdown();
        }
    }
}
