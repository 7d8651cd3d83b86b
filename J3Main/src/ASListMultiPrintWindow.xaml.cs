/*
 * Lists A/S schedule masters for a date range, shows the detail lines of the current master, and
 * prints the full details of all selected masters. Window_Loaded runs the common window setup and
 * sets up both grids, and ContentRendered then runs the first query. Each master query replaces
 * m_dtMast, which is bound to dataGrid1. Moving the current row reloads m_dtDet into dataGrid2, or
 * clears it when no row is current. Printing builds one query from ASListSaveUC's select and
 * prints through that control's grid. F5, F10 and Esc press the query, print and close buttons.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using MjLib;
using MjWpfControls;
using J3Main.Modules;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using DevExpress.XtraPrinting;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// ASListMultiPrintWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ASListMultiPrintWindow : Window
    {
        /// <summary>
        /// Both table names are spliced into the FROM and JOIN clauses through AppendFormat, so
        /// they must be plain identifiers.
        /// </summary>
        private const string MST_TABLE_NAME = "aslist_m";      //A/S일정 마스터 테이블
        private const string DET_TABLE_NAME = "aslist_d";      //A/S일정 디테일 테이블

        /// <summary>
        /// Holds the grouped master rows bound to dataGrid1. Each RefreshSheet disposes it and
        /// replaces it.
        /// </summary>
        private DataTable       m_dtMast;
        /// <summary>
        /// Holds the detail rows of the current master, bound to dataGrid2. It is emptied in place
        /// when no master row is current.
        /// </summary>
        private DataTable       m_dtDet;
        private IConfigManager	m_cfgForm;
        private IConfigManager	m_cfgGrid;
        /// <summary>
        /// Set by the parameterised constructor or by SetInitWindow. Window_Loaded fills it with
        /// defaults when it is still null.
        /// </summary>
        private Params          m_initParm;

        // 폼 호출시 전송할 파라메터 클래스
        public class Params
        {
            public string Date1 { get; set; }

            //----------------------------------------------------------------------
            public Params()
            {
                // Defaults to today, formatted as year-month-day joined with hyphens.
                Date1 = DateTime.Today.ToString("yyyy-MM-dd");   //오늘
            }
        }
        //----------------------------------------------------------------------
        public ASListMultiPrintWindow()
        {
            InitializeComponent();
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            // The grid config is keyed by the form config's ID, so m_cfgForm must be loaded first.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        // 다른 폼에서 호출할때
        public ASListMultiPrintWindow(Params _pa)
            : this()
        {
            // The chained this() call has already built the controls and loaded both configs
            // before the parameters are stored.
            m_initParm = _pa;
        }
        //----------------------------------------------------------------------
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (m_initParm == null)
            {
                m_initParm = new Params();
            }

            // If the common load step fails, the window closes, and the return keeps InitControls
            // from touching a closing window.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

            if (!InitControls())
            {
                Close();
                return;
            }
        }
        //----------------------------------------------------------------------
        // 외부에서 조건을 넣어줄 필요가 있을 때
        public void SetInitWindow(Params _pa)
        {
            // Replaces the stored parameters. Window_Loaded only substitutes defaults when nothing
            // was stored.
            m_initParm = _pa;
        }
        //----------------------------------------------------------------------
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // 데이터 조회
            RefreshSheet();
        }
        //----------------------------------------------------------------------
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Saves the window's common state first, then the grid's column layout.
            GMod.WindowClosingCommon(this, m_cfgForm);
            dataGrid1.MjSaveLayout();
        }
        //----------------------------------------------------------------------
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Each shortcut fires only with no modifier keys held. Setting Handled stops the key
            // from also reaching the focused control.
            switch (e.Key)
            {
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnQuery);
                        e.Handled = true;
                    }
                    break;

                case Key.F10:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnPrint);
                        e.Handled = true;
                    }
                    break;
                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
            }
        }
        //----------------------------------------------------------------------
        #region 컨트롤 이벤트

        private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            // A null current item, for example after a requery returns no rows, empties the detail
            // grid instead of querying it.
            if (e.NewItem == null)
            {
                ClearDetailGrids();
                return;
            }
            // The 'as' cast gives null for a non-DataRowView item, and RefreshSheet2 then just
            // clears the details.
            RefreshSheet2(e.NewItem as System.Data.DataRowView);
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        #endregion

        #region Control 초기화

        /// <summary>
        /// 컨트롤 초기화
        /// </summary>
        private bool InitControls()
        {
            InitSpread();
            InitSpread2();

            return true;
        }

        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this
                               , MjDataGrid.MjDataGridStyle.NORMAL | MjDataGrid.MjDataGridStyle.NORMAL);
            // The creator and updater combo columns both get the same employee list, so stored
            // codes display as names.
            cmbColDataCreator.ItemsSource = J3Main.DbObject.EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater.ItemsSource = J3Main.DbObject.EmployeesTable.GetGridComboBoxItems(GVar.Db);

            // 금액 컬럼들
            dataGrid1.SetColumnTypeNumber("sumcost", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            
            //< 플랫폼스마트(Smart) - 수정작업자/수정일시, 작성작업자/작성일시 필드는 관리자 계정에서만 조회되도록 - start
            if(GVar.ConfigDB.AddonToolSmart == true && GVar.LoginUser.IsAdmin == false)
            {
        		// When the Smart add-on is on, non-admin users cannot see the audit timestamp
        		// columns.
        		dataGrid1.SetColumnHidden("data_created",	true);
        		dataGrid1.SetColumnHidden("data_updated",	true);
            }
            //> 플랫폼스마트(Smart) - end
        }

        private void InitSpread2()
        {
            dataGrid2.SetMjStyle(m_cfgGrid, this
                               , MjDataGrid.MjDataGridStyle.NORMAL | MjDataGrid.MjDataGridStyle.NORMAL
                               , MjDataGrid.CustomSummaryType.None);

            // 금액 컬럼들
            dataGrid2.SetColumnTypeNumber("cost", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
        }
        #endregion

        #region 검색 및 인쇄

        private void RefreshSheet()
        {
            StringBuilder sb = new StringBuilder();

            // Selects each master with its customer, the detail-line count and the total detail
            // cost.
            sb.Append("SELECT m.midx, m.dealdate, m.plandate, m.ccode, m.remarks, m.data_created, m.data_creator, m.data_updated, m.data_updater");
            sb.Append(", c.comp_name, c.comp_alias");
            // cnt counts detail rows and sumcost adds their cost. For example, a master with lines
            // costing 100, 200 and 300 gives cnt 3 and sumcost 600. Because of the INNER JOIN,
            // masters with no detail lines do not appear at all.
            sb.Append(", COUNT(*) AS cnt, SUM(d.cost) AS sumcost");
            sb.AppendFormat(" FROM {0} AS m", MST_TABLE_NAME);
            sb.AppendFormat(" INNER JOIN {0} d ON m.midx = d.midx", DET_TABLE_NAME);
            sb.Append(" INNER JOIN customers c ON m.ccode = c.code");
            // BETWEEN includes both end dates. The dates are written with ToShortDateString, so
            // their text follows the current culture's short date format.
            sb.AppendFormat(" WHERE m.dealdate BETWEEN '{0}' AND '{1}'", termDate.SelectedDate1.ToShortDateString(), termDate.SelectedDate2.ToShortDateString());
            // The GROUP BY repeats every non-aggregated selected column, so each row stays one
            // master.
            sb.Append(" GROUP BY m.midx, m.dealdate, m.plandate, m.ccode, m.remarks, m.data_created, m.data_creator, m.data_updated, m.data_updater");
            sb.Append(", c.comp_name, c.comp_alias");
            sb.Append(" ORDER BY m.dealdate DESC, m.midx DESC");
            string sql = sb.ToString();

            // Disposes the previous result before the grid is rebound to the new table.
            if (m_dtMast != null) m_dtMast.Dispose();

            m_dtMast = GVar.Db.GetDataTable(sql);
            dataGrid1.ItemsSource = m_dtMast;

            // An empty result stays bound, so the grid shows no rows. The message replaces
            // focusing the grid.
            if (m_dtMast.Rows.Count == 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_FIND_FAIL);
                return;
            }

            dataGrid1.View.Focus();
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // The print permission is checked before the selection. Without it, nothing is
            // queried.
            if (GVar.Auth.GetValue("(GV)PrintYn", DbObject.AuthorityType.VIEW_OR_USE) == false)
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }
            if (dataGrid1.SelectedItems.Count <= 0)
            {
                MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                return;
            }
            MjDataGridPrintContent prtc = new MjDataGridPrintContent();
            DataTable dt = new DataTable();
            ASListSaveUC saveUC = new ASListSaveUC();
            MjDataGrid prt_grid = new MjDataGrid();
            string kcodes = string.Empty;
            string sql = string.Empty;

            // Joins the selected masters' midx values with commas. For example, selected masters 5
            // and 9 give "5,9" for the IN list.
            foreach (System.Data.DataRowView rowv in dataGrid1.SelectedItems)
            {
                if (kcodes != "") kcodes += ",";
                kcodes += rowv.Row["midx"].ToString();
            }
            StringBuilder sb = new StringBuilder();

            // The WHERE and ORDER BY use alias a, which must match the alias in ASListSaveUC's
            // select. Ordering by seq keeps each master's lines in entry order.
            sb.Append(saveUC.GetSqlSelect());
            sb.AppendFormat(" WHERE a.midx in ({0})", kcodes);
            sb.Append(" ORDER BY a.midx, a.seq");

            sql = sb.ToString();

            // Prints through the save control's own grid, initialised by its InitSpread, so the
            // columns match that control's select.
            prt_grid = saveUC.dataGrid1;
            saveUC.InitSpread(prt_grid);

            prt_grid.ItemsSource = GVar.Db.GetDataTable(sql);

            prtc.Header.Title = Properties.Resources.Str04991 + GVar.LoginUser.OfficeName;
            // The left header shows the date range currently in the picker, not each selected
            // master's own date.
            prtc.Header.LeftText += Properties.Resources.Str01466 + " " + termDate.SelectedDate1.ToShortDateString() + " ~ " + termDate.SelectedDate2.ToShortDateString();
            prtc.IsLandscape = true;

            prt_grid.PrintDialog(prtc
                               , false
                               , Window.GetWindow(this));

            prt_grid.Focus();
        }
        /// <summary>
        /// 디테일 상세 및 디테일 레이블의 Grid clear 메서드
        /// </summary>
        private void ClearDetailGrids()
        {
            // Clears rows instead of disposing, so dataGrid2 stays bound to the same table.
            if (m_dtDet != null) m_dtDet.Clear();
        }
        /// <summary>
        /// Grid1스프레드의 선택된 RowView에 대한 정보를 Grid2 스프레드에 입력
        /// </summary>
        private void RefreshSheet2(System.Data.DataRowView _rowv)
        {
            ClearDetailGrids();

            if (_rowv == null)
            {
                return;
            }

            // midx is unboxed directly, so the column must come back as a 32-bit integer.
            int midx = (int)_rowv["midx"];

            RefreshSheet2_1(midx);
        }
        /// <summary>
        /// 조회 - 거래처 상세(Grid2)
        /// </summary>
        private void RefreshSheet2_1(int _midx)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("SELECT d.*");
            sb.Append(", p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.packqty");
            sb.AppendFormat(" FROM {0} d", DET_TABLE_NAME);
            // The INNER JOIN drops detail lines whose pcode has no product row. pcode1 and pcode2
            // are aliased so they don't clash with columns from d.*.
            sb.Append(" INNER JOIN product_m p ON d.pcode=p.code");
            sb.AppendFormat(" WHERE d.midx = {0}", _midx);
            sb.Append(" ORDER BY d.seq");

            string sql = sb.ToString();

            // Disposes the previous detail table before loading and binding the new one.
            if (m_dtDet != null) m_dtDet.Dispose();

            m_dtDet = GVar.Db.GetDataTable(sql);
            dataGrid2.ItemsSource = m_dtDet;
        }
        #endregion
    }
}
