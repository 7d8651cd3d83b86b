/*
 * Shows a caller-supplied DataTable in a grid and lets the user pick a row. The row's fullpath
 * column is stored in selectedfileName before the window closes, and it stays empty if the window
 * closes without a choice. Per-user window and grid settings are loaded, applied and saved only
 * while a user is logged in.
 */
using System;
using System.Data;


using System.Windows;
using System.Windows.Controls;

using MjLib;
using MjWpfControls;
using MjWpfForms;
using J3Main.Properties;

using DevExpress.Xpf.Grid;

namespace J3Main
{
    /// <summary>
    /// DataListWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class DataListWindow : Window
    {
        /// <summary>
        /// Must be set by the caller before the window renders; if it is null the grid stays empty.
        /// </summary>
        public DataTable m_dtTable = null;

        IConfigManager m_cfgForm = null;
        IConfigManager m_cfgGrid = null;

        public string selectedfileName = string.Empty;

        public DataListWindow()
        {
            InitializeComponent();
            if (GVar.LoginUser != null)
            {
                m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
                m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            }
        }
        

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            if (m_dtTable != null)
            {
                // 정렬순서 초기화 (굉장히 중요한 코드: 정렬순서가 남으면 다른 화면에서 묘한 현상발생)
                m_dtTable.DefaultView.Sort = "";
                
                dataGrid1.ItemsSource = m_dtTable;
            }
        }

        #region 확인
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            int rowSelectedHandle = dataGrid1.View.FocusedRowHandle;
            // A negative focused handle means no data row is focused, so nothing is selected.
            if (rowSelectedHandle < 0)
            {
                MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                return;
            }
            DataRowView row = dataGrid1.GetRow(rowSelectedHandle) as DataRowView;

            // The caller reads this after the window closes; the table must have a fullpath
            // column.
            selectedfileName = row.Row["fullpath"].ToString();
            Close();
        }

        #endregion
        
        private void dataview_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
        {
            DataRowView row = dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView;

           selectedfileName = row.Row["fullpath"].ToString();
           Close();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {   
            if (GVar.LoginUser != null)
            {
                // Saves settings only when the constructor loaded them, since m_cfgForm is null
                // otherwise.
                GMod.WindowClosingCommon(this, m_cfgForm);
                dataGrid1.MjSaveLayout();

            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // InitControls returns true in every case, so the window is not closed here.
            if (!InitControls()) { Close(); return; }
        }

        private bool InitControls()
        {
            if (GVar.LoginUser != null)
            {
                dataGrid1.SetMjStyle(m_cfgGrid, this);
            }

            return true;
        }
    }
}
