// MjWpfControls.MjTextBox: the maker's text box; it remembers whether the user changed its text
// (IsModified), so screens save or look up only what was edited. FocusBorderBrush is its border while
// it has the focus, LabelText a caption before it, MjState READONLY makes it read only,
// AcceptInputType limits what can be typed or pasted. fieldname_Null (the field may be empty),
// IsNewMode, checkDataRowFlag and ApplyPreviewKeyDown are held for the screen.
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace MjWpfControls
{
    /// <summary>Look of a MjTextBox: Normal (a box) or TextBar (only a line under the text).</summary>
    public enum MjTextBoxMode { Normal, TextBar }

    /// <summary>Whether a Mj box can be edited.</summary>
    public enum MjState { WRITABLE, READONLY }

    public class MjTextBox : TextBox
    {
        public MjState MjState { get { return IsReadOnly ? MjState.READONLY : MjState.WRITABLE; } set { IsReadOnly = value == MjState.READONLY; } }

        MjTextBoxInputType m_acceptInputType;
        /// <summary>The characters the box takes; anything but All also turns the input method (Korean typing) off.</summary>
        public MjTextBoxInputType AcceptInputType
        {
            get { return m_acceptInputType; }
            set
            {
                m_acceptInputType = value;
                InputMethod.SetIsInputMethodEnabled(this, value == MjTextBoxInputType.All);
            }
        }

        public MjTextBox()
        {
            DataObject.AddPastingHandler(this, (s, e) =>
            {
                var text = e.SourceDataObject.GetData(DataFormats.UnicodeText) as string;
                if (text != null && !Accepts(text))
                    e.CancelCommand();
            });
        }

        bool Accepts(string text)
        {
            int start = SelectionStart;
            return text.Select((ch, i) => TextInputRule.IsAllowed(ch, m_acceptInputType, start + i == 0)).All(ok => ok);
        }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            if (!Accepts(e.Text))
                e.Handled = true;
            base.OnPreviewTextInput(e);
        }

        /// <summary>Held for the screen (the field's kind of background, e.g. REQURIED).</summary>
        public string BackgroundType { get; set; }

        string m_labelText;
        /// <summary>A caption shown before the box.</summary>
        public string LabelText { get { return m_labelText; } set { m_labelText = value; CaptionAdorner.Show(this, value, double.NaN); } }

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

        public bool fieldname_Null { get; set; }
        public bool IsNewMode { get; set; }
        public bool checkDataRowFlag { get; set; } = true;
        /// <summary>Held for the screen: the box takes a business number in its longer form (the screen sets MaxLength).</summary>
        public bool IsOverCompSn { get; set; }
        public bool ApplyPreviewKeyDown { get; set; } = true;

        public Brush FocusBorderBrush { get; set; }
        object m_blurBorderBrush;

        protected override void OnIsKeyboardFocusWithinChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnIsKeyboardFocusWithinChanged(e);
            if (FocusBorderBrush == null)
                return;
            if ((bool)e.NewValue)
            {
                m_blurBorderBrush = ReadLocalValue(BorderBrushProperty);
                BorderBrush = FocusBorderBrush;
            }
            else if (m_blurBorderBrush == DependencyProperty.UnsetValue)
                ClearValue(BorderBrushProperty);
            else
                SetValue(BorderBrushProperty, m_blurBorderBrush);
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
