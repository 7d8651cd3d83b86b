using System.Windows.Controls;
using System.Windows.Threading;

namespace J3Main
{
    /// <summary>
    /// (RestoreJego3 links this file.)
    /// Sets a ProgressBar's value or maximum through its dispatcher, like UpdateListboxUtil does for
    /// list boxes, so callers on a worker thread or in a long loop on the UI thread see the bar move.
    /// </summary>
    internal static class UpdateProgressUtil
    {
        private delegate void UpdateProgressDelegate(ProgressBar bar, int value);

        private static UpdateProgressDelegate UpdateValue = new UpdateProgressDelegate((bar, value) => bar.Value = value);
        private static UpdateProgressDelegate UpdateMaximum = new UpdateProgressDelegate((bar, value) => bar.Maximum = value);

        public static void SetValue(ProgressBar bar, int value)
        {
            if (bar == null) return;
            // Background priority lets the bar render before the caller goes on.
            bar.Dispatcher.Invoke(UpdateValue, DispatcherPriority.Background, bar, value);
        }

        public static void SetMaximum(ProgressBar bar, int maximum)
        {
            if (bar == null) return;
            bar.Dispatcher.Invoke(UpdateMaximum, DispatcherPriority.Background, bar, maximum);
        }
    }
}
