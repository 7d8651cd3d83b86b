// MjWpfControls.CmbArea: a captioned combo box of one kind of filter (CmbAreaType); Text is the
// caption and ComboBox the box the screen fills.
using System.Windows;
using System.Windows.Controls;

namespace MjWpfControls
{
    public enum CmbAreaType { Customer }

    public class CmbArea : UserControl
    {
        readonly TextBlock m_caption = new TextBlock { Width = 60, VerticalAlignment = VerticalAlignment.Center };

        public CmbArea()
        {
            var panel = new DockPanel();
            panel.Children.Add(m_caption);
            panel.Children.Add(ComboBox);
            Content = panel;
        }

        public CmbAreaType CmbAreaType { get; set; }
        public string Text { get { return m_caption.Text; } set { m_caption.Text = value; } }
        public MjComboBox ComboBox { get; } = new MjComboBox();
    }
}
