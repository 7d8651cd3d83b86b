/*
 * Shows a product list with twelve monthly columns for a year chosen in a combo box, inside an MDI
 * child that offers printing, Excel export and keyboard shortcuts. Loading sets up the grid and
 * fills the year list; changing the year afterwards presses the query button. RefreshSheet reads
 * the products, and when any exist, SetMonthRate adds month_1 to month_12 columns and reads the
 * growth rows stored for the selected year, matching them to products by pcode. The table then
 * gets pcode as its primary key and becomes the grid's source.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using MjLib;
using MjWpfForms;
using MjWpfControls;
using System.Windows.Controls;
using System.ComponentModel;
using DevExpress.Xpf.Core;
using J3Main.DbObject;
using J3Main.Modules;
using DevExpress.Xpf.Docking.Base;
using System.Collections.Concurrent;

namespace J3Main
{
    /// <summary>
    /// AllalorProductGrowthManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class AllalorProductGrowthManageUC : MdiChildCommon
    {

        #region 전역변수
        /// <summary>
        /// Source table of the grid, replaced by a fresh query result on every refresh.
        /// </summary>
        private DataTable m_dtTable;

        //설정관리자
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;


        #endregion

        #region 컨트롤 이벤트
        public AllalorProductGrowthManageUC()
        {
            InitializeComponent();

            // 설정 관리자를 인터페이스에 연관시킨다.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            // The grid settings are keyed by the form settings' ID, so the form config must be
            // loaded first.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

        }


        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared setup fails, the child window closes.
            if (!this.InitControls())
            {
                this.Close();
                return;
            }

        }

        private bool InitControls()
        {
            if (!this.LoadedCommon(m_cfgForm))
            {
                return false;
            }

            this.InitSpread(this.dataGrid1);

            // Ten years, with the current year first and the nine earlier years after it, so index
            // 0 is the current year.
            int[] arYear = new int[10];
            for (int i = 0; i < arYear.Length; i++)
            {
                arYear[i] = DateTime.Today.Year - i;
            }

            cmbYear.ItemsSource = arYear;
            // This first selection raises SelectionChanged with nothing removed, which
            // cmbYear_SelectionChanged ignores, so no query runs on load.
            cmbYear.SelectedIndex = 0;

            return true;
        }


        private void InitSpread(MjDataGrid _grid)
        {
            //그리드 설정
            _grid.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);

            // All twelve month columns share the same two-decimal number format; these columns
            // exist in the table only after SetAddColumn has run.
            _grid.SetColumnTypeNumber("month_1", 2, false, false, true);
            _grid.SetColumnTypeNumber("month_2", 2, false, false, true);
            _grid.SetColumnTypeNumber("month_3", 2, false, false, true);
            _grid.SetColumnTypeNumber("month_4", 2, false, false, true);
            _grid.SetColumnTypeNumber("month_5", 2, false, false, true);
            _grid.SetColumnTypeNumber("month_6", 2, false, false, true);
            _grid.SetColumnTypeNumber("month_7", 2, false, false, true);
            _grid.SetColumnTypeNumber("month_8", 2, false, false, true);
            _grid.SetColumnTypeNumber("month_9", 2, false, false, true);
            _grid.SetColumnTypeNumber("month_10", 2, false, false, true);
            _grid.SetColumnTypeNumber("month_11", 2, false, false, true);
            _grid.SetColumnTypeNumber("month_12", 2, false, false, true);


        }
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Once content is rendered, the window closes if the user lacks view or use authority
            // for this screen.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true))
            {
                this.Close();
                return;
            }
        }

        private void Window_Closing(object sender, ItemCancelEventArgs e)
        {
            ClosingCommon(m_cfgForm);
            // The grid's column layout is saved as the window closes.
            dataGrid1.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F5 queries, F7 prints, F8 exports to Excel and Escape closes, each only when no
            // modifier key is held; handled keys are marked so they go no further.
            switch (e.Key)
            {
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnQuery);
                        e.Handled = true;
                    }
                    break;

                case Key.F7:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnPrint);
                        e.Handled = true;
                    }
                    break;

                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnExcel);
                        e.Handled = true;
                    }
                    break;

                // 닫기
                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
            }
        }
        #endregion


        #region 버튼 이벤트

        #region 조회
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            this.Cursor = Cursors.Wait;

            RefreshSheet();           

            this.Cursor = Cursors.Arrow;
        }

        private void RefreshSheet()
        {
            string sSql = string.Empty;
            m_dtTable = null;
            dataGrid1.ItemsSource = null;

            sSql = "SELECT";
            sSql += " m.code AS pcode, m.code1 AS pcode1,";
            sSql += " m.name AS pname, m.norm AS pnorm";
            sSql += " FROM product_m AS m";

            string sWhere = string.Empty;            

            // Product code 1 is always excluded from the list.
            sWhere += " AND m.code <> 1";

            // Substring(4) drops the leading " AND", so " AND m.code <> 1" becomes " WHERE m.code
            // <> 1".
            if (sWhere != string.Empty) { sSql += " WHERE" + sWhere.Substring(4); }

            sSql += " ORDER BY m.code1";

            if (m_dtTable != null) { m_dtTable.Dispose(); }
            m_dtTable = GVar.Db.GetDataTable(sSql, true);

            // Month columns are added only when products were returned; with zero rows the table
            // has no month columns.
            if (m_dtTable != null && m_dtTable.Rows.Count > 0)            
                SetMonthRate();            
            

            // The primary key on pcode is set after any month columns have been added.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { "pcode" });

            dataGrid1.ItemsSource = m_dtTable;
            if (m_dtTable != null)
            {
                // An empty or null result shows a short floating zero-rows message; otherwise the
                // grid view takes focus.
                if (m_dtTable.Rows.Count == 0) { FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false, 1000); }
                if (m_dtTable.Rows.Count > 0)
                {
                    dataGrid1.View.Focus();                    
                }
            }
            else { FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false, 1000); }
        }

       
        private void SetMonthRate()
        {
            // The columns are added before the growth query, so they exist even when the early
            // returns below leave them at DBNull.
            SetAddColumn();

            string sSql = string.Empty;
           
            int nMonth;
            DataTable dt = null;

            // The selected year is an int from the combo list, turned into text for the query.
            string sYear =  cmbYear.SelectedItem.ToString();

            sSql = "SELECT b.* FROM product_m AS a";
            sSql += " INNER JOIN allalor_product_growth AS b ON a.code = b.pcode";
            sSql += " WHERE";
            sSql += " b.g_year = '" + sYear + "'";
            sSql += " ORDER BY b.pcode, b.g_month";

            dt = GVar.Db.GetDataTable(sSql, true);
            

            if (dt == null) { return; }
            if (dt.Rows.Count == 0) { return; }

            

            foreach (DataRow dr in m_dtTable.Rows)
            {
                // The filter writes pcode without quotes, e.g. pcode 15 gives " pcode = 15".
                var dr_sel = dt.Select(" pcode = " + dr["pcode"].ToString());

                if (dr_sel.Length > 0)
                {
                    for (nMonth = 1; nMonth < 13; nMonth++)
                    {
                        // Months 1 to 12 are formatted with two digits, e.g. 3 becomes "03".
                        string sMon = nMonth.ToString("00");
                    }
                }
            }

        }


        private void SetAddColumn()
        {
            for (int nMonth = 1; nMonth < 13; nMonth++)
            {
                // Column names are not zero-padded (month_3), and each new cell defaults to
                // DBNull.
                var monthCol = new DataColumn("month_" + nMonth.ToString(), typeof(double));
                monthCol.DefaultValue = DBNull.Value;
                // Adding a column name that already exists throws; this runs once on each freshly
                // loaded table.
                m_dtTable.Columns.Add(monthCol);
            }
        }


        #endregion


        #region 인쇄
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {

            // Without print permission, an information message is shown and nothing is printed.
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false, true))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068, "");
                return;
            }

            MjDataGridPrintContent content = new MjDataGridPrintContent();
            content.Header.Title = this.Title;
            // Prints in landscape with the window title as the page header.
            content.IsLandscape = true;
            dataGrid1.PrintDialog(content, false, null, true);

        }
        #endregion

        #region 엑셀
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1,
                    false, "",
                    false, false, false, true, false, false);
        }
        #endregion

        #region 닫기
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

      
        #endregion

        #endregion

        private void cmbYear_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selections with nothing removed, such as the first one made during setup, are
            // ignored; later year changes rerun the query through btnQuery.
            if (e.RemovedItems.Count == 0)
                return;

            ControlsUtil.PerformClick(btnQuery);
        }

      
    }
}
