/*
 * Snapshots a TextBlock's text and font settings into drawing data. This covers a FormattedText
 * laid out left-to-right in the current culture, the typeface, size, foreground brush and
 * alignment, and the TextBlock's own canvas coordinates. Position is left for a caller to set;
 * CanvasObjectBorder sets it from the border corner and padding, while Position_Text keeps the
 * coordinates read here.
 */
#region Using Derective

using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;

using Microsoft.Win32;

using DevExpress.Xpf.LayoutControl;

using MjLib;
using System.Windows.Media;
using J3Main.UserControls;
using System.Globalization;

#endregion

namespace J3Main.BaseClasses
{
    public class CanvasObjectText 
    {
        private TextBlock _textObj;
        public CanvasObjectText(TextBlock textObj) : this(textObj, System.Windows.Rect.Empty)
        {
        }

        public CanvasObjectText(TextBlock textObj, System.Windows.Rect borderRect)
        {
            _textObj = textObj;

            // The FormattedText gets the TextBlock's Foreground as it is, while the Foreground
            // property below substitutes black when that brush is null.
            FormattedText = new FormattedText(
                        textObj.Text,
                        CultureInfo.CurrentCulture,
                        System.Windows.FlowDirection.LeftToRight,
                        new Typeface(textObj.FontFamily, textObj.FontStyle, textObj.FontWeight, textObj.FontStretch),
                        textObj.FontSize,
                        textObj.Foreground);

            // Canvas.GetLeft and GetTop return NaN for a TextBlock that has no canvas coordinates,
            // such as one nested in a Border. Unlike the border wrapper, this keeps the NaN.
            Position_Text = new System.Windows.Point(Canvas.GetLeft(textObj), Canvas.GetTop(textObj));
            Typeface = new Typeface(_textObj.FontFamily, _textObj.FontStyle, _textObj.FontWeight, _textObj.FontStretch);
            FontSize = _textObj.FontSize;
            Foreground = _textObj.Foreground ?? System.Windows.Media.Brushes.Black; // 기본 검정
            Alignment = _textObj.TextAlignment;
        }

        public TextBlock textObj => _textObj;
        public FormattedText FormattedText { get; internal set; }
        /// <summary>
        /// Stays at (0,0) until code in this assembly assigns it.
        /// </summary>
        public System.Windows.Point Position { get; internal set; }
        public System.Windows.Point Position_Text { get; internal set; }
        public double LineHeight { get; private set; }
        public System.Windows.TextAlignment Alignment { get; private set; }
        public Typeface Typeface { get; }
        public double FontSize { get; }
        public System.Windows.Media.Brush Foreground { get; }
    }
}
