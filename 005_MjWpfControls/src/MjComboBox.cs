// MjWpfControls.MjComboBox: the maker's combo box; a ComboBox that can also pick an item by its text.
using System.ComponentModel;
using System.Windows.Controls;

namespace MjWpfControls
{
    public class MjComboBox : ComboBox
    {
        /// <summary>The data column this box edits, as the screen names it ("NONE": none).</summary>
        public string DataMember { get; set; }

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
}
