// MjWpfForms.ProgressDialog: a modeless progress box. Show(owner, message, maximum) opens it, each
// Increase() moves it one step (and lets it paint while the caller's loop runs), Close() ends it;
// Show(owner, message) shows a running bar instead.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MjWpfForms
{
    public class ProgressDialog : Window
    {
        readonly TextBlock m_msg = new TextBlock { TextWrapping = TextWrapping.Wrap, MaxWidth = 420 };
        readonly TextBlock m_count = new TextBlock { HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 6, 0, 0) };
        readonly ProgressBar m_bar = new ProgressBar { Height = 16, Margin = new Thickness(0, 10, 0, 0) };

        public ProgressDialog()
        {
            var panel = new StackPanel { Margin = new Thickness(20, 16, 20, 16), MinWidth = 320 };
            panel.Children.Add(m_msg);
            panel.Children.Add(m_bar);
            panel.Children.Add(m_count);
            Content = new Border { BorderBrush = Brushes.Gray, BorderThickness = new Thickness(1), Background = SystemColors.WindowBrush, Child = panel };
        }

        public void Show(Window owner, string message, double maximum)
        {
            DialogLook.Apply(this, owner);
            m_msg.Text = message;
            m_bar.Maximum = maximum;
            m_bar.Value = 0;
            ShowCount();
            Show();
            DialogLook.Render(this);
        }

        /// <summary>Shows the box with a running bar, for work of unknown length.</summary>
        public void Show(Window owner, string message)
        {
            m_bar.IsIndeterminate = true;
            m_count.Visibility = Visibility.Collapsed;
            DialogLook.Apply(this, owner);
            m_msg.Text = message;
            Show();
            DialogLook.Render(this);
        }

        public void Increase()
        {
            if (m_bar.Value < m_bar.Maximum)
                m_bar.Value++;
            ShowCount();
            DialogLook.Render(this);
        }

        void ShowCount()
        {
            m_count.Text = m_bar.Value.ToString("#,0") + " / " + m_bar.Maximum.ToString("#,0");
        }
    }
}
