/*
 * Shows the computer's uptime in a text box, refreshed every second by a DispatcherTimer whose
 * ticks run on the UI thread.
 */
using System;
using System.Diagnostics;
using System.Windows.Threading;
using System.Windows.Controls;

namespace TelteNo.Controls
{
    /// <summary>
    /// Interaction logic for UserControlSearchBar.xaml
    /// </summary>
    public partial class UserControlSearchBar : UserControl
    {
        DispatcherTimer dispatcherTimer;
        public UserControlSearchBar()
        {
            InitializeComponent();
            // Called directly after InitializeComponent, so TxtBoxUpTime exists and the uptime
            // shows at once instead of after the first one-second interval.
            DispatcherTimer_Tick(null, EventArgs.Empty);
            dispatcherTimer = new DispatcherTimer();
            dispatcherTimer.Interval = TimeSpan.FromSeconds(1);
            dispatcherTimer.Tick += new EventHandler(DispatcherTimer_Tick);
            dispatcherTimer.Start();
        }

        private void DispatcherTimer_Tick(object? sender, EventArgs e)
        {
            using PerformanceCounter pc = new PerformanceCounter("System", "System Up Time");
            // The first reading is discarded; the counter needs a prior sample before NextValue
            // returns the elapsed time.
            pc.NextValue();
            TimeSpan upTime = TimeSpan.FromSeconds(pc.NextValue());

            // Parts are unpadded: 93784 seconds shows as "UpTime: 1:2:3:4".
            TxtBoxUpTime.Text = "UpTime: " +upTime.Days.ToString() + ":"
                                                        + upTime.Hours.ToString() + ":"
                                                        + upTime.Minutes.ToString() + ":"
                                                        + upTime.Seconds.ToString();
        }
    }
}
