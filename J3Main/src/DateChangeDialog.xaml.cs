/*
 * Shows a date picker preset to the current time; pressing OK writes the picked date into one
 * named column of every row of the supplied DataTable and closes with a true result. Callers read
 * the edited table or the picked date back through the two getters, and the parameterless
 * constructor leaves the table null, so only the date comes back.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;

using MjLib;

namespace J3Main
{
	/// <summary>
	/// DateChangeDialog.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class DateChangeDialog : Window
	{
		IConfigManager				m_cfgForm;
		System.Data.DataTable dtTable;
        string sChangeDateColumnName;//변경대상데이터컬럼명

		public DateChangeDialog(string _sChangeDateColumnName, DataTable _dtTable)
		{
			InitializeComponent();
            m_cfgForm = GMod.GetUserConfig(GetType().Name);
            sChangeDateColumnName = _sChangeDateColumnName;
            dtTable = _dtTable;
		}
        public DateChangeDialog()
        {
            InitializeComponent();
            m_cfgForm = GMod.GetUserConfig(GetType().Name);
        }

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
			{
				Close(); return;
			}
			InitControls();
		}

        bool InitControls()
        {
			dtpDate.DateTime = DateTime.Now;
			return true;
        }

		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			GMod.WindowClosingCommon(this, m_cfgForm);
		}

		private void btnOK_Click(object sender, RoutedEventArgs e)
		{
			DateTime dtDate = dtpDate.DateTime;
			// Without a table, OK just returns the picked date and no rows are touched.
			if (dtTable != null) DataTableUpdate(dtDate);
			DialogResult = true;
		}
        
        bool DataTableUpdate(DateTime _dDate)
        {//DateTable 업데이트 변경란을 갱신한다.
            for (int i = 0; i < dtTable.Rows.Count; i++)
			{
                // Every row gets the same value, so with 3 rows all three cells in the column
                // become the picked date; a column name not in the table makes this assignment
                // throw.
                dtTable.Rows[i][sChangeDateColumnName] = _dDate;
			}
            return true;
        }

        public System.Data.DataTable GetChangeDataTable()
        {
            return dtTable;
        }
        public DateTime GetChangeDateTime()
        {
            return dtpDate.DateTime;
        }
	}
}
