// SearchManageBox: the "search by" box of the list screens (a combo of search items and a text box);
// the screen hands it its items and form config in Setting, and reads IsEmpty and GetSQL when it
// builds the query; Enter in the text raises Query. Written from its callers; its view is built here.
using System;
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjLib;

namespace J3Main.UserControls
{
	public class SearchManageBox : UserControl
	{
		/// <summary>
		/// 검색 방법: Equal 일치, Like 포함
		/// </summary>
		public enum SearchType
		{
			Equal,
			Like,
		}

		/// <summary>
		/// 검색 항목 (Field: 쉼표로 여러 컬럼을 주면 그 중 하나라도 맞으면 된다)
		/// </summary>
		public class SearchItem
		{
			public string Field { get; private set; }
			public string Caption { get; private set; }
			/// <summary>true: 일치 검색, false: 포함 검색</summary>
			public bool IsEqual { get; private set; }

			public SearchItem(string _field, string _caption, bool _isEqual = false)
			{
				Field = _field;
				Caption = _caption;
				IsEqual = _isEqual;
			}

			public override string ToString()
			{
				return Caption;
			}
		}

		private const string CFG_INDEX = "SearchManageBox_Index";

		private readonly ComboBox cmbItem;
		private readonly TextBox txtValue;
		private IConfigManager m_cfgForm;

		/// <summary>
		/// 검색어에서 Enter
		/// </summary>
		public event EventHandler Query;

		/// <summary>
		/// true: 검색어를 다 지우면 바로 Query (조건 없이 다시 조회)
		/// </summary>
		public bool PresenceRemoveQueryMode { get; set; }

		public SearchManageBox()
		{
			DockPanel panel = new DockPanel();
			cmbItem = new ComboBox { Width = 100, Margin = new Thickness(0, 0, 2, 0) };
			txtValue = new TextBox { VerticalContentAlignment = VerticalAlignment.Center };
			DockPanel.SetDock(cmbItem, Dock.Left);
			panel.Children.Add(cmbItem);
			panel.Children.Add(txtValue);
			Content = panel;

			cmbItem.SelectionChanged += (s, e) =>
			{
				if (m_cfgForm != null && cmbItem.SelectedIndex >= 0)
					m_cfgForm.SetValue(CFG_INDEX + "_" + Name, cmbItem.SelectedIndex.ToString());
			};
			txtValue.TextChanged += (s, e) =>
			{
				if (PresenceRemoveQueryMode && txtValue.Text == string.Empty && Query != null)
					Query(this, EventArgs.Empty);
			};
			txtValue.KeyDown += (s, e) =>
			{
				if (e.Key == Key.Return && Query != null)
				{
					Query(this, EventArgs.Empty);
					e.Handled = true;
				}
			};
		}

		/// <summary>
		/// 검색 항목(SearchItem 목록)과 기본 항목, 마지막 선택을 기억할 설정
		/// </summary>
		public void Setting(IList _items, int _defaultIndex, IConfigManager _cfgForm)
		{
			m_cfgForm = null;
			cmbItem.ItemsSource = _items.Cast<SearchItem>().ToList();

			int index;
			if (!int.TryParse(_cfgForm == null ? string.Empty : _cfgForm.GetValue(CFG_INDEX + "_" + Name, _defaultIndex.ToString()), out index)
				|| index < 0 || index >= _items.Count)
				index = (_defaultIndex >= 0 && _defaultIndex < _items.Count) ? _defaultIndex : 0;
			cmbItem.SelectedIndex = index;
			m_cfgForm = _cfgForm;
		}

		public bool IsEmpty()
		{
			return txtValue.Text.Trim() == string.Empty;
		}

		/// <summary>검색어를 비운다.</summary>
		public void SetEmpty()
		{
			txtValue.Text = string.Empty;
		}

		/// <summary>검색어 입력칸으로 간다 (입력된 글은 모두 선택).</summary>
		public void SetFocusTxt()
		{
			txtValue.Focus();
			txtValue.SelectAll();
		}

		/// <summary>
		/// 선택한 항목의 조건식 (예: (m.name LIKE '%abc%'))
		/// </summary>
		public string GetSQL()
		{
			SearchItem item = cmbItem.SelectedItem as SearchItem;
			if (item == null || IsEmpty())
				return string.Empty;

			string value = txtValue.Text.Trim().Replace("\\", "\\\\").Replace("'", "\\'");
			string cond = item.IsEqual ? "{0} = '" + value + "'" : "{0} LIKE '%" + value + "%'";
			return "(" + string.Join(" OR ", item.Field.Split(',').Select(f => string.Format(cond, f.Trim()))) + ")";
		}
	}
}
