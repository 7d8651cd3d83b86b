// MjWpfControls.MjTextBox: the maker's text box; it remembers whether the user changed its text
// (IsModified), so screens save or look up only what was edited.
using System.Windows.Controls;

namespace MjWpfControls
{
    public class MjTextBox : TextBox
    {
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
