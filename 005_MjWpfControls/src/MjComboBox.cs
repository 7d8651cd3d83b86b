// MjWpfControls.MjComboBox: the maker's combo box; a ComboBox that can also pick an item by its text.
// MjTitle shows a caption MjTitleWidth wide before the box; UseWaitCursor shows the wait cursor while
// the screen handles a new selection; EnumType gives the items as text. fieldname_Null and IsNewMode are
// held for the screen.
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace MjWpfControls
{
    public class MjComboBox : ComboBox
    {
        /// <summary>The data column this box edits, as the screen names it ("NONE": none).</summary>
        public string DataMember { get; set; }

        /// <summary>Text of the item that stands for "all", as the screen names it.</summary>
        public string AllItemString { get; set; }

        public bool UseWaitCursor { get; set; }
        public bool fieldname_Null { get; set; }
        public bool IsNewMode { get; set; }

        string m_enumType;
        /// <summary>
        /// The items as text, "key:value,key:value" or "value,value" (the index is then the key): each
        /// becomes a KeyValuePair, shown with DisplayMemberPath="Value" SelectedValuePath="Key".
        /// </summary>
        public string EnumType
        {
            get { return m_enumType; }
            set
            {
                m_enumType = value;
                ItemsSource = string.IsNullOrEmpty(value) ? null : value.Split(',').Select((text, i) =>
                {
                    int colon = text.IndexOf(':');
                    return colon < 0 ? new KeyValuePair<string, string>(i.ToString(), text)
                        : new KeyValuePair<string, string>(text.Substring(0, colon), text.Substring(colon + 1));
                }).ToList();
            }
        }

        public static readonly DependencyProperty MjTitleProperty = DependencyProperty.Register("MjTitle", typeof(string), typeof(MjComboBox),
            new PropertyMetadata(null, (d, e) => ((MjComboBox)d).ShowTitle()));
        public static readonly DependencyProperty MjTitleWidthProperty = DependencyProperty.Register("MjTitleWidth", typeof(double), typeof(MjComboBox),
            new PropertyMetadata(60.0, (d, e) => ((MjComboBox)d).ShowTitle()));

        public string MjTitle { get { return (string)GetValue(MjTitleProperty); } set { SetValue(MjTitleProperty, value); } }
        public double MjTitleWidth { get { return (double)GetValue(MjTitleWidthProperty); } set { SetValue(MjTitleWidthProperty, value); } }

        TitleAdorner m_title;
        double m_titleRoom;

        public MjComboBox()
        {
            Loaded += (s, e) => ShowTitle();
        }

        /// <summary>The margin makes room on the left and an adorner draws the caption there.</summary>
        void ShowTitle()
        {
            if (!IsLoaded)
                return;
            double room = string.IsNullOrEmpty(MjTitle) ? 0 : MjTitleWidth;
            if (room != m_titleRoom)
            {
                Thickness m = Margin;
                Margin = new Thickness(m.Left - m_titleRoom + room, m.Top, m.Right, m.Bottom);
                m_titleRoom = room;
            }
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(this);
            if (m_title == null && room > 0 && layer != null)
                layer.Add(m_title = new TitleAdorner(this));
            if (m_title != null)
                m_title.InvalidateVisual();
        }

        sealed class TitleAdorner : Adorner
        {
            public TitleAdorner(MjComboBox box) : base(box) { IsHitTestVisible = false; }

            protected override void OnRender(DrawingContext dc)
            {
                var box = (MjComboBox)AdornedElement;
                if (string.IsNullOrEmpty(box.MjTitle))
                    return;
                var text = new FormattedText(box.MjTitle, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight,
                    new Typeface(box.FontFamily, box.FontStyle, box.FontWeight, box.FontStretch), box.FontSize, box.Foreground,
                    VisualTreeHelper.GetDpi(box).PixelsPerDip);
                text.MaxTextWidth = System.Math.Max(1, box.m_titleRoom - 4);
                text.MaxLineCount = 1;
                text.Trimming = TextTrimming.CharacterEllipsis;
                dc.DrawText(text, new Point(-box.m_titleRoom, (box.ActualHeight - text.Height) / 2));
            }
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            if (!UseWaitCursor)
            {
                base.OnSelectionChanged(e);
                return;
            }
            Cursor old = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;
            try { base.OnSelectionChanged(e); }
            finally { Mouse.OverrideCursor = old; }
        }

        /// <summary>Selects the first item shown as text; returns its index, or -1 (selection unchanged) when none.</summary>
        public int SetIndexOfString(string text)
        {
            for (int i = 0; i < Items.Count; i++)
            {
                if (ItemText(Items[i]) == text)
                {
                    SelectedIndex = i;
                    return i;
                }
            }
            return -1;
        }

        string ItemText(object item)
        {
            if (item is ComboBoxItem)
                item = ((ComboBoxItem)item).Content;
            else if (item != null && !string.IsNullOrEmpty(DisplayMemberPath))
            {
                var property = TypeDescriptor.GetProperties(item)[DisplayMemberPath];
                if (property != null)
                    item = property.GetValue(item);
            }
            return item == null ? null : item.ToString();
        }
    }

    /// <summary>An item of a MjComboBox with the key it stands for.</summary>
    public class MjComboBoxItem : ComboBoxItem
    {
        public string DataKey { get; set; }
    }
}
