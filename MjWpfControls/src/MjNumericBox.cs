// MjWpfControls.MjNumericBox: a text box for a number. It takes only number keys, keeps Value in
// step with the typed text, and on leaving (or Enter) bounds Value to Minimum..Maximum, rounds it to
// DecimalPlaces and shows it formatted (NumericFormatString, else thousands separators).
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MjWpfControls
{
    /// <summary>
    /// OnFocus selects the whole text whenever the box gets keyboard focus. Never leaves the
    /// selection as it is.
    /// </summary>
    public enum AutoSelectBehavior { Never, OnFocus }

    public class MjNumericBox : TextBox
    {
        /// <summary>
        /// Value binds two-way by default, so typed numbers flow back to the bound source. Its
        /// change callback redraws the text unless the change came from the box itself.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(double), typeof(MjNumericBox),
            new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((MjNumericBox)d).OnValueChanged()));
        /// <summary>
        /// Changing DecimalPlaces, Minimum or Maximum commits at once. The current text is
        /// re-bounded and re-rounded under the new settings.
        /// </summary>
        public static readonly DependencyProperty DecimalPlacesProperty = DependencyProperty.Register("DecimalPlaces", typeof(int), typeof(MjNumericBox),
            new PropertyMetadata(0, (d, e) => ((MjNumericBox)d).Commit()));
        /// <summary>
        /// The double.MinValue and double.MaxValue defaults leave Value unbounded until a range is
        /// set.
        /// </summary>
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof(double), typeof(MjNumericBox),
            new PropertyMetadata(double.MinValue, (d, e) => ((MjNumericBox)d).Commit()));
        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum", typeof(double), typeof(MjNumericBox),
            new PropertyMetadata(double.MaxValue, (d, e) => ((MjNumericBox)d).Commit()));
        /// <summary>
        /// Changing the format only redraws the text; Value is left unchanged.
        /// </summary>
        public static readonly DependencyProperty NumericFormatStringProperty = DependencyProperty.Register("NumericFormatString", typeof(string), typeof(MjNumericBox),
            new PropertyMetadata(null, (d, e) => ((MjNumericBox)d).ShowValue()));
        public static readonly DependencyProperty AutoSelectBehaviorProperty = DependencyProperty.Register("AutoSelectBehavior", typeof(AutoSelectBehavior), typeof(MjNumericBox),
            new PropertyMetadata(AutoSelectBehavior.Never));

        /// <summary>
        /// Set while the box writes its own Text or Value, so the text-changed and value-changed
        /// handlers do not feed each other. Without it, each keystroke would reformat the text
        /// under the caret.
        /// </summary>
        bool m_settingText;

        public MjNumericBox()
        {
            TextAlignment = TextAlignment.Right;
            // The text starts as a formatted zero to match Value's default of 0 before any binding
            // applies.
            Text = NumericFormat.Format(0, 0, null);
            // Pasted text is checked with the same character rule as typed text.
            DataObject.AddPastingHandler(this, OnPaste);
        }

        public double Value { get { return (double)GetValue(ValueProperty); } set { SetValue(ValueProperty, value); } }
        public int DecimalPlaces { get { return (int)GetValue(DecimalPlacesProperty); } set { SetValue(DecimalPlacesProperty, value); } }
        public double Minimum { get { return (double)GetValue(MinimumProperty); } set { SetValue(MinimumProperty, value); } }
        public double Maximum { get { return (double)GetValue(MaximumProperty); } set { SetValue(MaximumProperty, value); } }
        public string NumericFormatString { get { return (string)GetValue(NumericFormatStringProperty); } set { SetValue(NumericFormatStringProperty, value); } }
        public AutoSelectBehavior AutoSelectBehavior { get { return (AutoSelectBehavior)GetValue(AutoSelectBehaviorProperty); } set { SetValue(AutoSelectBehaviorProperty, value); } }

        /// <summary>The field may be empty (held for the screen).</summary>
        public bool fieldname_Null { get; set; }
        /// <summary>Held for the screen as its XAML names them (the box is numeric in any case).</summary>
        public string Mask { get; set; }
        /// <summary>
        /// Like Mask, these properties are kept as the XAML sets them; the box's own logic never
        /// reads them.
        /// </summary>
        public DevExpress.Xpf.Editors.MaskType MaskType { get; set; }
        public bool IsNumeric { get; set; } = true;
        public bool IsPercision { get; set; }
        public bool IsDollar { get; set; }
        public bool IsMoney { get; set; }

        /// <summary>
        /// READONLY sets IsReadOnly and any other state clears it. Reading returns only READONLY or
        /// WRITABLE.
        /// </summary>
        public MjState MjState { get { return IsReadOnly ? MjState.READONLY : MjState.WRITABLE; } set { IsReadOnly = value == MjState.READONLY; } }

        /// <summary>
        /// Backs LabelText. Each set passes the caption to CaptionAdorner.Show again.
        /// </summary>
        string m_labelText;
        /// <summary>A caption shown before the box.</summary>
        public string LabelText { get { return m_labelText; } set { m_labelText = value; CaptionAdorner.Show(this, value, double.NaN); } }

        /// <summary>True once the user has changed the text; callers reset it after saving.</summary>
        public bool IsModified { get; set; }

        /// <summary>Takes the typed text as the value: bounded, rounded and shown formatted.</summary>
        public void Commit()
        {
            // The steps run in order: parse the text, bound and round it, store it as Value, then
            // reformat the text. For example, with Maximum 100 and typed text 150, Value becomes
            // 100 and the text shows 100.
            Value = NumericFormat.Bound(NumericFormat.Parse(Text), Minimum, Maximum, DecimalPlaces);
            ShowValue();
        }

        void OnValueChanged()
        {
            // A Value set from outside, such as a binding, redraws the text. A Value set by
            // OnTextChanged does not.
            if (!m_settingText)
                ShowValue();
        }

        void ShowValue()
        {
            // The flag stops OnTextChanged from parsing the formatted text back into Value.
            m_settingText = true;
            Text = NumericFormat.Format(Value, DecimalPlaces, NumericFormatString);
            m_settingText = false;
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            if (!m_settingText)
            {
                // Typing keeps Value in step; bounds and format wait until the user leaves.
                m_settingText = true;
                // While typing, Value is stored unbounded and unrounded, so a bound source can
                // briefly hold out-of-range numbers until Commit runs.
                Value = NumericFormat.Parse(Text);
                m_settingText = false;
                // Only edits made while the box has focus mark it modified. Text set in code while
                // unfocused leaves IsModified as it was.
                if (IsKeyboardFocusWithin)
                    IsModified = true;
            }
            base.OnTextChanged(e);
        }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            // One disallowed character rejects the whole input. Which characters are allowed
            // depends on DecimalPlaces.
            foreach (char ch in e.Text)
                if (!NumericFormat.IsAllowedChar(ch, DecimalPlaces))
                    e.Handled = true;
            base.OnPreviewTextInput(e);
        }

        void OnPaste(object sender, DataObjectPastingEventArgs e)
        {
            // A paste with no Unicode text is cancelled. Text is trimmed first, so surrounding
            // whitespace alone does not reject it.
            var text = e.SourceDataObject.GetData(DataFormats.UnicodeText) as string;
            if (text == null)
                e.CancelCommand();
            else
                foreach (char ch in text.Trim())
                    if (!NumericFormat.IsAllowedChar(ch, DecimalPlaces))
                    {
                        e.CancelCommand();
                        break;
                    }
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // Enter commits the value, but the key is not marked handled, so it still reaches the
            // base handler.
            if (e.Key == Key.Enter || e.Key == Key.Return)
                Commit();
            base.OnPreviewKeyDown(e);
        }

        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            if (AutoSelectBehavior == AutoSelectBehavior.OnFocus)
                SelectAll();
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            // Commit runs before the base handler, so the value is already bounded and formatted
            // when focus leaves.
            Commit();
            base.OnLostKeyboardFocus(e);
        }
    }
}
