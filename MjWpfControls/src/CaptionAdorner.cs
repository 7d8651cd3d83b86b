// MjWpfControls.CaptionAdorner: a caption drawn before a box (MjComboBox.MjTitle, LabelText of
// MjTextBox and MjNumericBox). The box's left margin makes room for it; without a width the room is
// the caption's own width.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace MjWpfControls
{
    sealed class CaptionAdorner : Adorner
    {
        readonly Control m_box;
        string m_text;
        /// <summary>
        /// This is the width currently added to the box's left margin, kept so that a later Show
        /// can take it back before adding the new width.
        /// </summary>
        double m_room;

        CaptionAdorner(Control box) : base(box)
        {
            m_box = box;
            // The caption is drawn outside the box, in its margin, and is excluded from hit
            // testing so mouse input passes through it.
            IsHitTestVisible = false;
        }

        FormattedText Text(double maxWidth)
        {
            var text = new FormattedText(m_text ?? string.Empty, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight,
                new Typeface(m_box.FontFamily, m_box.FontStyle, m_box.FontWeight, m_box.FontStretch), m_box.FontSize, m_box.Foreground,
                VisualTreeHelper.GetDpi(m_box).PixelsPerDip);
            // A maxWidth of 0 measures the full text, which Show uses to size the room; a positive
            // width trims the text to one line with an ellipsis.
            if (maxWidth > 0)
            {
                text.MaxTextWidth = maxWidth;
                text.MaxLineCount = 1;
                text.Trimming = TextTrimming.CharacterEllipsis;
            }
            return text;
        }

        protected override void OnRender(DrawingContext dc)
        {
            if (string.IsNullOrEmpty(m_text))
                return;
            // The room keeps a 4-pixel gap before the box, and Math.Max keeps the text width at
            // least 1 even when the room is under 4.
            FormattedText text = Text(Math.Max(1, m_room - 4));
            // The negative x places the text in the margin left of the box, and the text is
            // centred vertically on the box's height.
            dc.DrawText(text, new Point(-m_room, (m_box.ActualHeight - text.Height) / 2));
        }

        /// <summary>Shows text before box in width (NaN: the text's width); an empty text takes the room back.</summary>
        public static void Show(Control box, string text, double width)
        {
            // The adorner layer is found only in a loaded visual tree, so the call is repeated on
            // Loaded, and the handler unhooks itself so that it runs once.
            if (!box.IsLoaded)
            {
                RoutedEventHandler loaded = null;
                loaded = (s, e) => { box.Loaded -= loaded; Show(box, text, width); };
                box.Loaded += loaded;
                return;
            }
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(box);
            if (layer == null)
                return;
            CaptionAdorner adorner = null;
            // The first existing CaptionAdorner is reused, so repeated calls update one caption
            // instead of stacking new ones.
            foreach (Adorner a in layer.GetAdorners(box) ?? new Adorner[0])
                adorner = adorner ?? a as CaptionAdorner;
            if (adorner == null)
                layer.Add(adorner = new CaptionAdorner(box));
            adorner.m_text = text;
            // For example, a NaN width with a text 60 wide gives room 64, and an empty text gives
            // 0.
            double room = string.IsNullOrEmpty(text) ? 0 : double.IsNaN(width) ? adorner.Text(0).Width + 4 : width;
            Thickness m = box.Margin;
            // The old room is removed before the new one is added. With Left 10 and width 80, the
            // first call gives 90 and a second call gives 90 − 80 + 80 = 90, not 170.
            box.Margin = new Thickness(m.Left - adorner.m_room + room, m.Top, m.Right, m.Bottom);
            adorner.m_room = room;
            adorner.InvalidateVisual();
        }
    }
}
