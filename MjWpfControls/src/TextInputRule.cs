// MjWpfControls.TextInputRule: which characters a MjTextBox accepts (MjTextBox.AcceptInputType).
namespace MjWpfControls
{
    /// <summary>All: anything; Integer: digits and a leading minus; IntOnly: digits; AlphaNumericSign: ASCII letters, digits and signs.</summary>
    public enum MjTextBoxInputType { All, Integer, IntOnly, AlphaNumericSign }

    public static class TextInputRule
    {
        /// <param name="atStart">the character goes to the start of the text</param>
        public static bool IsAllowed(char ch, MjTextBoxInputType type, bool atStart)
        {
            switch (type)
            {
                case MjTextBoxInputType.Integer: return char.IsDigit(ch) && ch < 128 || ch == '-' && atStart;
                case MjTextBoxInputType.IntOnly: return ch >= '0' && ch <= '9';
                case MjTextBoxInputType.AlphaNumericSign: return ch > ' ' && ch < 127;
                default: return true;
            }
        }
    }
}
