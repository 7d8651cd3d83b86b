// FillComboBoxUtil: fills a combo box from a table (FillComboBoxData, given by each table class's
// GetFillComboBoxData), with an optional top item of value -1; written from its callers.
using System;
using System.Data;
using System.Text;
using System.Windows.Controls;
using DevExpress.Xpf.Editors;

namespace J3Main.Modules
{
	public static class FillComboBoxUtil
	{
		/// <summary>
		/// 맨 위 항목: NONE 없음, ALL (전체), UNKNOWN 미지정, MANUAL 호출자가 준 문구
		/// </summary>
		public enum TopItemType
		{
			NONE,
			ALL,
			UNKNOWN,
			MANUAL,
		}

		/// <summary>
		/// 맨 위 항목의 값
		/// </summary>
		public const int TOP_ITEM_VALUE = -1;

		public class FillComboBoxData
		{
			public string TableName { get; set; } = string.Empty;
			public string ValueField { get; set; } = string.Empty;
			public string DisplayField { get; set; } = string.Empty;
			/// <summary>표시 컬럼 대신 쓸 SELECT 식 (예: CONCAT(...) AS name)</summary>
			public string SqlSelect { get; set; } = string.Empty;
			public string SqlWhere { get; set; } = string.Empty;
			public string SqlOrderBy { get; set; } = string.Empty;
			/// <summary>있으면 이 SQL을 그대로 쓴다</summary>
			public string FullSql { get; set; } = string.Empty;

			public string GetSql()
			{
				if (!string.IsNullOrEmpty(FullSql)) return FullSql;

				StringBuilder sb = new StringBuilder();
				sb.AppendFormat("SELECT {0}, {1} FROM {2}", ValueField, string.IsNullOrEmpty(SqlSelect) ? DisplayField : SqlSelect, TableName);
				if (!string.IsNullOrEmpty(SqlWhere)) sb.Append(" WHERE " + SqlWhere);
				if (!string.IsNullOrEmpty(SqlOrderBy)) sb.Append(" ORDER BY " + SqlOrderBy);
				return sb.ToString();
			}
		}

		public static void Fill(this ComboBox _combo, FillComboBoxData _data, TopItemType _topItemType = TopItemType.NONE, object _selectedValue = null)
		{
			Fill(_combo, _data, TopText(_topItemType), _selectedValue);
		}

		/// <summary>
		/// 문구와 그 형식으로 맨 위 항목을 넣는다: MANUAL은 _topText, 그 외는 그 형식의 문구. 맨 위 항목이 선택된다.
		/// </summary>
		public static void Fill(this ComboBox _combo, FillComboBoxData _data, string _topText, TopItemType _topItemType)
		{
			Fill(_combo, _data, _topItemType == TopItemType.MANUAL ? _topText : TopText(_topItemType));
		}

		/// <summary>
		/// _topText가 있으면 그 문구로 맨 위 항목(값 -1)을 넣는다.
		/// </summary>
		public static void Fill(this ComboBox _combo, FillComboBoxData _data, string _topText, object _selectedValue = null)
		{
			DataTable table = LoadTable(_data, _topText);
			if (table == null) return;

			_combo.DisplayMemberPath = _data.DisplayField;
			_combo.SelectedValuePath = _data.ValueField;
			_combo.ItemsSource = table.DefaultView;

			if (_selectedValue != null)
				_combo.SelectedValue = Convert.ChangeType(_selectedValue, table.Columns[_data.ValueField].DataType);
			if (_combo.SelectedIndex < 0 && table.Rows.Count > 0)
				_combo.SelectedIndex = 0;
		}

		/// <summary>
		/// 여러 개를 체크해 고르는 콤보(ComboBoxEdit)를 채운다.
		/// </summary>
		public static void Fill(this ComboBoxEdit _combo, FillComboBoxData _data, TopItemType _topItemType = TopItemType.NONE, object _selectedValue = null)
		{
			Fill(_combo, _data, TopText(_topItemType), _selectedValue);
		}

		public static void Fill(this ComboBoxEdit _combo, FillComboBoxData _data, string _topText, object _selectedValue = null)
		{
			DataTable table = LoadTable(_data, _topText);
			if (table == null) return;

			_combo.DisplayMember = _data.DisplayField;
			_combo.ValueMember = _data.ValueField;
			_combo.ItemsSource = table.DefaultView;
			_combo.SelectedItems.Clear();
			if (_selectedValue != null)
			{
				foreach (DataRowView drv in table.DefaultView)
				{
					if (Convert.ToString(drv[_data.ValueField]) == Convert.ToString(_selectedValue))
						_combo.SelectedItems.Add(drv);
				}
			}
		}

		/// <summary>
		/// 체크한 항목(맨 위 항목 빼고)이 있는지
		/// </summary>
		public static bool GetComboBoxEditSelectCheck(this ComboBoxEdit _combo)
		{
			return CheckedValues(_combo).Length > 0;
		}

		/// <summary>
		/// 체크한 항목의 값으로 " IN (..)" 조건 (컬럼 뒤에 붙인다). _isQuote: 값을 '..'로 감싼다.
		/// </summary>
		public static string GetComboBoxEditString(this ComboBoxEdit _combo, bool _isQuote = true)
		{
			string[] values = CheckedValues(_combo);
			for (int i = 0; i < values.Length; i++)
				values[i] = _isQuote ? "'" + values[i].Replace("\\", "\\\\").Replace("'", "''") + "'" : values[i];
			return " IN (" + string.Join(", ", values) + ")";
		}

		private static string[] CheckedValues(ComboBoxEdit _combo)
		{
			var values = new System.Collections.Generic.List<string>();
			foreach (object item in _combo.SelectedItems)
			{
				DataRowView drv = item as DataRowView;
				string value = drv == null ? Convert.ToString(item) : Convert.ToString(drv[_combo.ValueMember]);
				if (value != TOP_ITEM_VALUE.ToString())
					values.Add(value);
			}
			return values.ToArray();
		}

		private static string TopText(TopItemType _topItemType)
		{
			if (_topItemType == TopItemType.ALL) return Properties.Resources.Str00428;
			if (_topItemType == TopItemType.UNKNOWN) return Properties.Resources.Str08124;
			return null;
		}

		private static DataTable LoadTable(FillComboBoxData _data, string _topText)
		{
			DataTable table = GVar.Db.GetDataTable(_data.GetSql(), true);
			if (table == null || _topText == null) return table;

			DataRow top = table.NewRow();
			top[_data.ValueField] = Convert.ChangeType(TOP_ITEM_VALUE, table.Columns[_data.ValueField].DataType);
			top[_data.DisplayField] = _topText;
			table.Rows.InsertAt(top, 0);
			return table;
		}
	}
}
