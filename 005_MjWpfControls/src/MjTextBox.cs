// MjWpfControls.MjTextBox: the maker's text box; it remembers whether the user changed its text
// (IsModified), so screens save or look up only what was edited.
using System.Windows;
using System.Windows.Controls;

namespace MjWpfControls
{
    /// <summary>Look of a MjTextBox: Normal (a box) or TextBar (only a line under the text).</summary>
    public enum MjTextBoxMode { Normal, TextBar }

    public class MjTextBox : TextBox
    {
        MjTextBoxMode m_mode;
        public MjTextBoxMode TextBoxMode
        {
            get { return m_mode; }
            set
            {
                m_mode = value;
                if (value == MjTextBoxMode.TextBar)
                    BorderThickness = new Thickness(0, 0, 0, 1);
                else
                    ClearValue(BorderThicknessProperty);
            }
        }

        /// <summary>True once the user has changed the text; callers reset it after saving.</summary>
        public bool IsModified { get; set; }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            // Text set from code while the box is not being edited does not count as a change.
            if (IsKeyboardFocusWithin)
                IsModified = true;
            base.OnTextChanged(e);
        }
    }
}
