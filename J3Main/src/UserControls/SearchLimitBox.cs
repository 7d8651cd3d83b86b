// SearchLimitBox: the "limit the rows a search returns" box of the list screens (a check box and a
// count); the screen hands it its form config in Setting, and reads IsChecked and GetIntValue when
// it builds the query (FindWindowHelper: MakeSqlLimit). Written from its callers; its view is built here.
using System.Windows;
using System.Windows.Controls;
using MjLib;

namespace J3Main.UserControls
{
	public class SearchLimitBox : UserControl
	{
		private const string CFG_CHECKED = "SearchLimitBox_IsChecked";
		private const string CFG_VALUE = "SearchLimitBox_Value";
		private const int DEFAULT_VALUE = 1000;

		private readonly CheckBox chkLimit;
		private readonly TextBox txtValue;
		private IConfigManager m_cfgForm;

		public SearchLimitBox()
		{
			StackPanel panel = new StackPanel { Orientation = Orientation.Horizontal };
			chkLimit = new CheckBox { VerticalAlignment = VerticalAlignment.Center, IsChecked = true };
			txtValue = new TextBox { Width = 50, Text = DEFAULT_VALUE.ToString(), VerticalAlignment = VerticalAlignment.Center };
			panel.Children.Add(chkLimit);
			panel.Children.Add(txtValue);
			Content = panel;

			chkLimit.Click += (s, e) => { Save(); OnQuery(); };
			txtValue.LostFocus += (s, e) => { Save(); if (GetIntValue() != m_lastValue) OnQuery(); };
		}

		/// <summary>
		/// The user changed the limit (the check, or the count when the box loses focus): the screen queries again.
		/// </summary>
		public event System.EventHandler Query;

		private int m_lastValue = DEFAULT_VALUE;

		private void OnQuery()
		{
			m_lastValue = GetIntValue();
			Query?.Invoke(this, System.EventArgs.Empty);
		}

		/// <summary>
		/// 조회 행수 제한 사용 여부
		/// </summary>
		public bool IsChecked
		{
			get { return chkLimit.IsChecked == true; }
			set { chkLimit.IsChecked = value; }
		}

		/// <summary>
		/// 제한 행수
		/// </summary>
		public int Value
		{
			get { return GetIntValue(); }
			set { txtValue.Text = value.ToString(); m_lastValue = GetIntValue(); }
		}

		public int GetIntValue()
		{
			int value;
			return (int.TryParse(txtValue.Text, out value) && value > 0) ? value : DEFAULT_VALUE;
		}

		/// <summary>
		/// 화면 설정에서 마지막 값을 읽고, 바뀌면 그 설정에 저장한다.
		/// </summary>
		public void Setting(IConfigManager _cfgForm)
		{
			m_cfgForm = null;
			bool isChecked;
			IsChecked = bool.TryParse(_cfgForm.GetValue(CFG_CHECKED, true.ToString()), out isChecked) ? isChecked : true;
			txtValue.Text = _cfgForm.GetValue(CFG_VALUE, DEFAULT_VALUE.ToString());
			m_lastValue = GetIntValue();
			m_cfgForm = _cfgForm;
		}

		private void Save()
		{
			if (m_cfgForm == null) return;
			m_cfgForm.SetValue(CFG_CHECKED, IsChecked.ToString());
			m_cfgForm.SetValue(CFG_VALUE, GetIntValue().ToString());
		}
	}
}
