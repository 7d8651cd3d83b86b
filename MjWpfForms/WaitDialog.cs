// MjWpfForms.WaitDialog: the "please wait" box. It shows itself over its owner as soon as it is made
// and stays until the caller closes (or disposes) it.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace MjWpfForms
{
    public class WaitDialog : Window, IDisposable
    {
        public WaitDialog(Window owner, string message)
        {
            DialogLook.Apply(this, owner);
            var panel = new StackPanel { Margin = new Thickness(20, 16, 20, 16), MinWidth = 260 };
            panel.Children.Add(new TextBlock { Text = message, TextWrapping = TextWrapping.Wrap, MaxWidth = 420, Margin = new Thickness(0, 0, 0, 10) });
            panel.Children.Add(new ProgressBar { IsIndeterminate = true, Height = 12 });
            Content = new Border { BorderBrush = Brushes.Gray, BorderThickness = new Thickness(1), Background = SystemColors.WindowBrush, Child = panel };
            Show();
            DialogLook.Render(this);
        }

        public void Dispose()
        {
            Close();
        }
    }

    /// <summary>Shared look of the small owned dialogs, and the render pump that lets them paint while the caller works on.</summary>
    internal static class DialogLook
    {
        public static void Apply(Window win, Window owner)
        {
            win.WindowStyle = WindowStyle.None;
            win.ResizeMode = ResizeMode.NoResize;
            win.SizeToContent = SizeToContent.WidthAndHeight;
            win.ShowInTaskbar = false;
            // An owner must already be shown; otherwise the box centres on the screen.
            if (owner != null && owner.IsVisible)
            {
                win.Owner = owner;
                win.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            else
                win.WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }

        public static void Render(Window win)
        {
            win.Dispatcher.Invoke(DispatcherPriority.Background, new Action(delegate { }));
        }
    }
}
