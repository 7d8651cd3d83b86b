/*
 * Shows the order lines of one picking number in a multi-select grid, grouped by picking
 * confirmation sequence, and hands the rows the user keeps selected back to the caller. The
 * constructor stores the message and picking number and loads the form and grid settings.
 * Window_Loaded then styles the grid and runs the query, which fills m_dtTable_s and preselects
 * every row. Pressing the select button copies the selected rows into m_dtTable_Return and closes
 * the dialog with a true result, so the caller reads m_dtTable_Return after ShowDialog returns.
 */
using System;
using System.Data;
using System.Windows;
using MjLib;
using MjWpfForms;
using MjWpfControls;
using System.Windows.Controls;
using System.ComponentModel;
using DevExpress.Xpf.Core;
using J3Main.Modules;

namespace J3Main
{
    /// <summary>
    /// AllalorPickingConfirmEdiDialog.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class AllalorPickingConfirmEdiDialog : Window
    {
        #region 전역 변수 선언

        // 설정 관리자를 저장할 변수
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;

        public string m_sMsg;
        public string m_sPickingNum;
        public DataTable m_dtTable_s;
        /// <summary>
        /// Holds copies of the selected rows after the select button is pressed; it is null before
        /// that or when no row was selected.
        /// </summary>
        public DataTable m_dtTable_Return { get; set; }
        #endregion

        #region 컨트롤 이벤트
        public AllalorPickingConfirmEdiDialog(string _sMsg = "",
            string _sPickingNum = "")
        {
            InitializeComponent();

            // 설정 관리자를 인터페이스에 연관시킨다.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            // The grid settings are looked up by the form settings' ID, so the form config must be
            // loaded first.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            m_sMsg = _sMsg;
            m_sPickingNum = _sPickingNum;
            m_dtTable_s = null;
        }

        /// <summary>
        /// 화면이 로드될때 발생
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load step fails, the window closes without running the query.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                this.Close();
                return;
            }

            txtMsg.Text = m_sMsg;

            InitSpread();
            // RefreshSheet also overwrites txtMsg with a fixed print prompt, replacing the text
            // set just above.
            RefreshSheet();

            dck_Main.Visibility = Visibility.Visible;
            btnSelect.Focus();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }
        #endregion

        #region 사용자 함수
        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this,
                MjDataGrid.MjDataGridStyle.MULTI_SELECT);

            dataGrid1.SetColumnTypeNumber("shipcharge", 0);
            // qty uses the configured quantity decimal places; the other numeric columns show no
            // decimals.
            dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
            
            dataGrid1.SetColumnTypeNumber("box_qty", 0);
            dataGrid1.SetColumnTypeNumber("pce_qty", 0);

            // The box and piece columns are shown only when box units are in use.
            if (GVar.IsBoxUse)
            {
                dataGrid1.SetColumnHidden("box_qty", false);
                dataGrid1.SetColumnHidden("pce_qty", false);
            }
            else
            {
                dataGrid1.SetColumnHidden("box_qty", true);
                dataGrid1.SetColumnHidden("pce_qty", true);
            }

            ThemeManager.SetThemeName(dataGrid1, "VS2010");
        }

        private void RefreshSheet()
        {
            string sSql = string.Empty;

            #region 쿼리
            sSql = "SELECT";
            sSql += " d.midx, d.seq,";
            // A null sequence becomes an empty string, so such rows show only the suffix; this
            // column is the group key set in code below.
            sSql += " CONCAT(IFNULL(d.picking_confirm_seq,''),'번') AS picking_confirm_seq,";            
            sSql += " c.comp_name, '1' as invoicenum,";
            // freight_term 0 or 1 gives 2650 and 2 gives 0; any other value gives NULL because the
            // CASE has no ELSE.
            sSql += " CASE m.freight_term WHEN 0 THEN 2650 WHEN 1 THEN 2650 WHEN 2 THEN 0 END as shipcharge,";
            sSql += " d.qty, d.box_qty, d.pce_qty, d.pname, d.pnorm";
            sSql += " FROM sale_ord_m AS m";
            sSql += " INNER JOIN sale_ord_d AS d ON m.midx = d.midx";
            sSql += " INNER JOIN customers AS c ON m.ccode = c.code";
            sSql += " WHERE";
            // The picking number is escaped before it is embedded in the quoted literal; a null
            // number concatenates as an empty string.
            sSql += " d.picking_num = '" + EscapeSql(m_sPickingNum) + "'";
            sSql += " ORDER BY d.picking_confirm_seq, d.midx, d.seq";
            #endregion

            m_dtTable_s = GVar.Db.GetDataTable(sSql, true);

            dataGrid1.ItemsSource = m_dtTable_s;
            // Grouping is cleared first and reapplied only when rows exist, so an empty result
            // shows an ungrouped grid.
            dataGrid1.ClearGrouping();            

            if (m_dtTable_s.Rows.Count > 0)
            {                
                dataGrid1.Columns["picking_confirm_seq"].GroupIndex = 0;
                dataGrid1.ExpandAllGroups();                

                // Every row starts selected, so pressing select without changing the selection
                // returns all rows.
                dataGrid1.SelectAll();
            }

            txtMsg.Text = "주문 송장을 출력 하시겠습니까?";
            labSelect.Content = "출력(_Y)";

        }        

        private static string EscapeSql(string _sValue)
        {
            // Null or empty input is returned unchanged; otherwise backslashes and single quotes
            // are doubled, e.g. a'b\c becomes a''b\\c.
            if (string.IsNullOrEmpty(_sValue)) { return _sValue; }
            return _sValue.Replace("\\", "\\\\").Replace("'", "''");
        }

        #endregion

        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            //송장출력            
            m_dtTable_Return = null;

            // If the table is empty or no row is selected, m_dtTable_Return stays null while the
            // dialog still returns true.
            if (m_dtTable_s != null && m_dtTable_s.Rows.Count > 0 && dataGrid1.SelectedItems.Count > 0)
            {
                // Clone copies only the columns; ImportRow then copies each selected row's values,
                // so the result holds its own rows rather than the grid's.
                m_dtTable_Return = m_dtTable_s.Clone();
                foreach (DataRowView dr in dataGrid1.SelectedItems)
                {
                    m_dtTable_Return.ImportRow(dr.Row);
                }
            }
            
            // Setting DialogResult on a window shown modally closes it.
            DialogResult = true;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

    }
}
