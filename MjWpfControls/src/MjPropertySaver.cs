// MjWpfControls.MjPropertySaver: an invisible element beside a control that keeps the control's
// state in the window's config. SaveMode Index keeps a selector's index, or which of the radio
// buttons whose savers share a PropertyName is checked, under "<PropertyName>_Index"; RangeTag keeps
// the kind of period of a MjDateTerm under "<PropertyName>_RangeTag"; Value keeps a check box's state,
// or the Text of a text box or other control, under PropertyName; TargetGrid keeps a grid's column
// layout. LoadAll and SaveAll do it for every saver in a window. VariableValue is held for the screen.
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using MjLib;

namespace MjWpfControls
{
    public enum PropertySaveMode { Value, Index, RangeTag }

    public class MjPropertySaver : FrameworkElement
    {
        public static readonly DependencyProperty TargetProperty = DependencyProperty.Register("Target", typeof(object), typeof(MjPropertySaver));
        public static readonly DependencyProperty TargetGridProperty = DependencyProperty.Register("TargetGrid", typeof(MjDataGrid), typeof(MjPropertySaver));

        public MjPropertySaver()
        {
            // Collapsed, so the saver takes no space in the layout.
            Visibility = Visibility.Collapsed;
        }

        public object Target { get { return GetValue(TargetProperty); } set { SetValue(TargetProperty, value); } }
        public MjDataGrid TargetGrid { get { return (MjDataGrid)GetValue(TargetGridProperty); } set { SetValue(TargetGridProperty, value); } }
        public string PropertyName { get; set; }
        public PropertySaveMode SaveMode { get; set; }
        public object VariableValue { get; set; }

        /// <summary>
        /// Value mode uses PropertyName as it is; other modes add the mode name. For example,
        /// PropertyName "Region" in Index mode gives "Region_Index". Savers with the same key are
        /// handled as one group.
        /// </summary>
        string Key { get { return SaveMode == PropertySaveMode.Value ? PropertyName : PropertyName + "_" + SaveMode; } }

        /// <summary>
        /// Walks the logical tree depth-first and also descends into each saver it yields. Children
        /// that are not DependencyObjects, such as plain text content, are skipped.
        /// </summary>
        static IEnumerable<MjPropertySaver> Savers(DependencyObject parent)
        {
            foreach (object child in LogicalTreeHelper.GetChildren(parent))
            {
                var saver = child as MjPropertySaver;
                if (saver != null)
                    yield return saver;
                var element = child as DependencyObject;
                if (element != null)
                    foreach (var inner in Savers(element))
                        yield return inner;
            }
        }

        public static void LoadAll(DependencyObject root, IConfigManager cfg)
        {
            // Savers are grouped by key in order of first appearance in the tree. That order is
            // also the index order used for radio-button groups.
            foreach (var group in Savers(root).GroupBy(s => s.Key))
            {
                MjPropertySaver first = group.First();
                // A grid saver hands the config to its grid and skips the key entirely. Only the
                // first saver of each group is consulted here.
                if (first.TargetGrid != null)
                {
                    first.TargetGrid.ChangeLayout(cfg);
                    continue;
                }
                // A missing or empty entry leaves the control unchanged.
                string value = cfg.GetValue(group.Key, null);
                if (string.IsNullOrEmpty(value))
                    continue;
                int index;
                // A Selector takes the stored index directly. Otherwise the index picks the
                // group's saver at that position in tree order and checks its toggle button: with
                // three radio savers and a stored "2", the third one is checked. An index at or
                // past the group size is ignored. A non-numeric value falls through to the
                // branches below.
                if (first.SaveMode == PropertySaveMode.Index && int.TryParse(value, out index))
                {
                    if (first.Target is Selector)
                        ((Selector)first.Target).SelectedIndex = index;
                    else if (index < group.Count() && group.ElementAt(index).Target is ToggleButton)
                        ((ToggleButton)group.ElementAt(index).Target).IsChecked = true;
                }
                else if (first.SaveMode == PropertySaveMode.RangeTag && first.Target is MjDateTerm)
                    ((MjDateTerm)first.Target).RangeTag = value;
                else if (first.Target is ToggleButton)
                    ((ToggleButton)first.Target).IsChecked = bool.Parse(value);
                else if (first.Target != null)
                    TextProperty(first.Target)?.SetValue(first.Target, value);
            }
        }

        public static void SaveAll(DependencyObject root, IConfigManager cfg)
        {
            foreach (var group in Savers(root).GroupBy(s => s.Key))
            {
                MjPropertySaver first = group.First();
                if (first.TargetGrid != null)
                {
                    first.TargetGrid.MjSaveLayout(cfg);
                    continue;
                }
                // The value stays null when no branch applies. A null value is never written, so
                // the existing entry is kept.
                string value = null;
                if (first.SaveMode == PropertySaveMode.Index)
                    value = (first.Target is Selector ? ((Selector)first.Target).SelectedIndex
                        : group.ToList().FindIndex(s => s.Target is ToggleButton && ((ToggleButton)s.Target).IsChecked == true)).ToString();
                else if (first.SaveMode == PropertySaveMode.RangeTag && first.Target is MjDateTerm)
                    value = ((MjDateTerm)first.Target).RangeTag;
                else if (first.Target is ToggleButton)
                    value = (((ToggleButton)first.Target).IsChecked == true).ToString();
                else if (first.Target != null)
                    value = TextProperty(first.Target)?.GetValue(first.Target) as string;
                if (value != null)
                    cfg.SetValue(group.Key, value);
            }
        }

        /// <summary>
        /// The "Text" property is looked up by name through TypeDescriptor, so any target with a
        /// public Text property works. The result is null when the target has none.
        /// </summary>
        static PropertyDescriptor TextProperty(object target)
        {
            return TypeDescriptor.GetProperties(target)["Text"];
        }
    }
}
