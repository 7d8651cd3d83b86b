// OptionWindowHelper: loads and saves the controls of the option windows (check boxes, combos, radio
// groups, text boxes, the tab-stop columns of a grid) in a config store; written from its callers.
// Load* keeps the loaded value in the control's Tag, which the windows' IsChanged compare with.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Controls;
using MjLib;
using MjWpfControls;

namespace J3Main
{
    /// <summary>
    /// Moves option values between WPF controls and a config store, using the store passed to a
    /// call or, when none is given, the one supplied at construction. Combo boxes are matched by
    /// index or by an item value that ItemValue resolves from the item's shape. The tab-stop
    /// methods share one DataTable whose first row holds a bool per grid column. InitColumnTabStop
    /// has to build that row before LoadSettingColumnTabStop or SaveSettingColumnTabStop read
    /// Rows[0].
    /// </summary>
    public class OptionWindowHelper
    {
        /// <summary>
        /// Fallback store for every call whose store argument is null.
        /// </summary>
        private IConfigManager m_cfgForm;

        public OptionWindowHelper(IConfigManager _cfgForm)
        {
            m_cfgForm = _cfgForm;
        }

        /// <summary>
        /// A non-null argument wins, so one helper can read most options from the form store and a
        /// few from another.
        /// </summary>
        private IConfigManager Config(IConfigManager _cfg)
        {
            return _cfg ?? m_cfgForm;
        }

        public void LoadSettingCheckBox(CheckBox _chk, string _key, bool _default = false, IConfigManager _cfg = null)
        {
            // String comparison is exact, so only the text "True" checks the box. The default
            // false becomes "False" and leaves it unchecked.
            _chk.IsChecked = Config(_cfg).GetValue(_key, _default.ToString()) == true.ToString();
            _chk.Tag = _chk.IsChecked;
        }

        public void SaveSettingCheckBox(CheckBox _chk, string _key, IConfigManager _cfg = null)
        {
            Config(_cfg).SetValue(_key, (_chk.IsChecked == true).ToString());
        }

        public void LoadSettingComboBoxIndex(ComboBox _cmb, string _key, string _default = "", IConfigManager _cfg = null)
        {
            int index;
            // A stored "-1" passes the bound check and clears the selection. Unparsable text or an
            // index at or past Items.Count keeps the current selection, and Tag records whatever
            // ends up selected.
            if (int.TryParse(Config(_cfg).GetValue(_key, _default), out index) && index < _cmb.Items.Count)
                _cmb.SelectedIndex = index;
            _cmb.Tag = _cmb.SelectedIndex;
        }

        public void SaveSettingComboBoxIndex(ComboBox _cmb, string _key, IConfigManager _cfg = null)
        {
            Config(_cfg).SetValue(_key, _cmb.SelectedIndex.ToString());
        }

        /// <summary>
        /// 저장된 값(SelectedValue)의 항목을 선택한다.
        /// </summary>
        public void LoadSettingComboBox(ComboBox _cmb, string _key, string _default = "", IConfigManager _cfg = null)
        {
            string value = Config(_cfg).GetValue(_key, _default);
            // The first item whose value matches is selected. With no match, the earlier selection
            // stays.
            for (int i = 0; i < _cmb.Items.Count; i++)
            {
                if (ItemValue(_cmb, _cmb.Items[i]) == value)
                {
                    _cmb.SelectedIndex = i;
                    break;
                }
            }
            _cmb.Tag = _cmb.SelectedValue;
        }

        public void SaveSettingComboBox(ComboBox _cmb, string _key, IConfigManager _cfg = null)
        {
            // An empty selection is saved as empty text, which on load matches only an item whose
            // value is also empty.
            Config(_cfg).SetValue(_key, _cmb.SelectedIndex < 0 ? string.Empty : ItemValue(_cmb, _cmb.SelectedItem));
        }

        /// <summary>
        /// Resolution order: a DataRowView column named by SelectedValuePath, then a ComboBoxItem's
        /// Tag or its Content, then a property named by SelectedValuePath via reflection, else the
        /// item's own text. For example, a ComboBoxItem with Tag "2" and Content "B" yields "2".
        /// </summary>
        private static string ItemValue(ComboBox _cmb, object _item)
        {
            DataRowView drv = _item as DataRowView;
            if (drv != null && !string.IsNullOrEmpty(_cmb.SelectedValuePath))
                return Convert.ToString(drv[_cmb.SelectedValuePath]);

            ComboBoxItem cbi = _item as ComboBoxItem;
            if (cbi != null)
                return Convert.ToString(cbi.Tag ?? cbi.Content);

            if (_item != null && !string.IsNullOrEmpty(_cmb.SelectedValuePath) && _item.GetType().GetProperty(_cmb.SelectedValuePath) != null)
                return Convert.ToString(_item.GetType().GetProperty(_cmb.SelectedValuePath).GetValue(_item));

            return Convert.ToString(_item);
        }

        /// <summary>
        /// 저장된 값과 Tag가 같은 라디오 버튼을 선택한다.
        /// </summary>
        public void LoadSettingRadioButton(RadioButton[] _radioButtons, string _key, string _default, IConfigManager _cfg = null)
        {
            string value = Config(_cfg).GetValue(_key, _default);
            // The first button whose Tag text equals the stored value is checked. With no match
            // nothing changes, and unlike the other loaders no Tag is written here.
            RadioButton rdo = _radioButtons.FirstOrDefault(r => Convert.ToString(r.Tag) == value);
            if (rdo != null)
                rdo.IsChecked = true;
        }

        public void SaveSettingRadioButton(RadioButton[] _radioButtons, string _key, IConfigManager _cfg = null)
        {
            Config(_cfg).SetValue(_key, Modules.ControlsUtil.GetCheckedRadioButtonTag(_radioButtons));
        }

        public void SaveSettingTextBox(TextBox _txt, string _key, IConfigManager _cfg = null)
        {
            Config(_cfg).SetValue(_key, _txt.Text);
        }

        /// <summary>
        /// 그리드의 보이는 컬럼마다 bool 컬럼 하나, 행 하나인 탭 정지 표를 만들어 그리드에 묶는다.
        /// </summary>
        public void InitColumnTabStop(MjDataGrid _grid, DataTable _dtTabStop)
        {
            // Columns already in the table are not added again. Hidden columns and columns without
            // a field name get no flag.
            foreach (var column in _grid.Columns.Where(c => c.Visible && !string.IsNullOrEmpty(c.FieldName)))
            {
                if (!_dtTabStop.Columns.Contains(column.FieldName))
                    _dtTabStop.Columns.Add(column.FieldName, typeof(bool));
            }

            DataRow row = _dtTabStop.NewRow();
            foreach (DataColumn dc in _dtTabStop.Columns)
                row[dc] = false;
            _dtTabStop.Rows.Add(row);
            // AcceptChanges leaves the new all-false row unmodified, with no pending edits.
            _dtTabStop.AcceptChanges();

            _grid.ItemsSource = _dtTabStop;
        }

        /// <summary>
        /// 탭 정지 컬럼 목록("pname;qty;price")을 읽어 표의 행에 표시한다.
        /// </summary>
        public void LoadSettingColumnTabStop(MjDataGrid _grid, DataTable _dtTabStop, string _key, string _default, IConfigManager _cfg = null)
        {
            // "pname;;qty" splits to pname and qty, which set those columns true and every other
            // column false. Names with no matching column are ignored.
            List<string> fields = Config(_cfg).GetValue(_key, _default).Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            DataRow row = _dtTabStop.Rows[0];
            foreach (DataColumn dc in _dtTabStop.Columns)
                row[dc] = fields.Contains(dc.ColumnName);
            _dtTabStop.AcceptChanges();
        }

        public void SaveSettingColumnTabStop(DataTable _dtTabStop, string _key, IConfigManager _cfg = null)
        {
            DataRow row = _dtTabStop.Rows[0];
            // Checked columns are joined in table order, so pname and price checked give
            // "pname;price". A non-bool cell counts as unchecked.
            Config(_cfg).SetValue(_key, string.Join(";", _dtTabStop.Columns.Cast<DataColumn>().Where(dc => row[dc] is bool && (bool)row[dc]).Select(dc => dc.ColumnName)));
        }
    }
}
