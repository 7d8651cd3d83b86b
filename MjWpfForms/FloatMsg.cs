// MjWpfForms.FloatMsg: a short message that floats over the owner's window and fades by itself
// after showTime milliseconds. With wait = true the call returns only when the message is gone.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace MjWpfForms
{
    public static class FloatMsg
    {
        public static void Show(string message, Control owner = null, bool wait = false, int showTime = 1500)
        {
            Window ownerWin = owner as Window ?? (owner != null ? Window.GetWindow(owner) : null) ?? Application.Current?.MainWindow;
            var win = new Window
            {
                WindowStyle = WindowStyle.None,
                AllowsTransparency = true,
                Background = Brushes.Transparent,
                Topmost = ownerWin == null,
                Focusable = false,
                ShowActivated = false,
                Content = new Border
                {
                    CornerRadius = new CornerRadius(6),
                    Background = new SolidColorBrush(Color.FromArgb(0xE0, 0x30, 0x30, 0x30)),
                    Padding = new Thickness(24, 14, 24, 14),
                    Child = new TextBlock { Text = message, Foreground = Brushes.White, FontSize = 14, TextWrapping = TextWrapping.Wrap, MaxWidth = 480 }
                }
            };
            DialogLook.Apply(win, ownerWin);
            win.ShowInTaskbar = false;

            var frame = wait ? new DispatcherFrame() : null;
            var timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(Math.Max(showTime, 1)) };
            timer.Tick += delegate
            {
                timer.Stop();
                win.Close();
            };
            win.Closed += delegate
            {
                if (frame != null) frame.Continue = false;
            };
            win.Show();
            timer.Start();
            if (frame != null)
                Dispatcher.PushFrame(frame);
        }

        public static void Show(string message, bool wait, int showTime = 1500)
        {
            Show(message, null, wait, showTime);
        }

        /// <summary>Shows the message (by default "one moment, please") only for a moment.</summary>
        public static void ShowMoment(string message = null)
        {
            Show(message ?? Properties.Resources.Moment, null, false, 600);
        }
    }
}
