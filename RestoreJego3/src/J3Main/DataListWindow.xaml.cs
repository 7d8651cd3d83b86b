/*
 * Lets the user pick one row from a DataTable that the caller assigns to m_dtTable before showing
 * the window, displayed in a DevExpress grid. OK or a row double-click copies the focused row's
 * "fullpath" value into selectedfileName and closes, so the caller reads that field after the
 * window closes.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using MjLib;

namespace J3Main
{
    /// <summary>
    /// DataListWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class DataListWindow : Window
    {
        /// <summary>
        /// Stays empty when the window closes without a row being taken.
        /// </summary>
        public string selectedfileName = string.Empty;

        /// <summary>
        /// Must contain a "fullpath" column, which both selection handlers read.
        /// </summary>
        public System.Data.DataTable m_dtTable;

        private IConfigManager m_cfgForm;

        private IConfigManager m_cfgGrid;

        /// <summary>
        /// 생성자
        /// </summary>
        public DataListWindow()
        {
            this.InitializeComponent();
        }

        #region 이벤트

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            if (this.m_dtTable != null)
            {
                // Clears any sort on the default view before binding, so rows appear in the
                // table's own order.
                m_dtTable.DefaultView.Sort = "";
                this.dataGrid1.ItemsSource = m_dtTable;
            }
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            int num = dataGrid1.View.FocusedRowHandle;                  // DevExpress DataGrid 선택한 행번호 얻기
            // If the focused row is not a DataRowView, dv is null and selectedfileName keeps its
            // previous value.
            DataRowView dv = dataGrid1.GetRow(num) as DataRowView;
            if (dv != null)
                selectedfileName = dv.Row["fullpath"].ToString();

            this.Close();
        }

        private void dataview_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
        {
            DataRowView drv = dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView;
            selectedfileName = drv.Row["fullpath"].ToString();
            Close();
        }

        #endregion

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // A false result from InitControls closes the window at load; the shown body always
            // returns true.
            if (!this.InitControls())
            {
                this.Close();
            }
        }

        #region 기본함수

        private bool InitControls()
        {

            return true;
        }

        #endregion
    }
}
