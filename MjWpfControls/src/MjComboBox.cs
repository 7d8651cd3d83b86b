// MjWpfControls.MjComboBox: the maker's combo box; a ComboBox that can also pick an item by its text.
// MjTitle shows a caption MjTitleWidth wide before the box; UseWaitCursor shows the wait cursor while
// the screen handles a new selection; EnumType gives the items as text. fieldname_Null and IsNewMode are
// held for the screen.
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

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

        void ShowTitle()
        {
            CaptionAdorner.Show(this, MjTitle, MjTitleWidth);
        }

        /// <summary>READONLY: the selection cannot be changed; WRITABLE: it can.</summary>
        public MjState MjState { get { return IsEnabled ? MjState.WRITABLE : MjState.READONLY; } set { IsEnabled = value != MjState.READONLY; } }
        /// <summary>Held for the screen (the field's kind of background, e.g. REQURIED).</summary>
        public string BackgroundType { get; set; }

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
