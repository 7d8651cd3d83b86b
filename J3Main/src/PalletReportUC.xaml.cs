/*
 * Shows pallet movement for one office in three grids: outgoing pallet lines tied to sales,
 * incoming pallet lines tied to purchases, and a per-pallet balance of incoming minus outgoing.
 * Load fills the office and pallet combos, sets the date control, passes the office code to the
 * customer finder and styles the grids. ContentRendered checks view permission and then fires the
 * query button, which runs the three refresh methods in order. Each refresh builds SQL from the
 * current filter controls, replaces its DataTable field and binds it to its grid. In the sale grid
 * the collect flag can be edited, and a cell edit or the bulk buttons write it back through
 * UpdateDetail_Sale.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using J3Main.Modules;
using J3Main.UserControls;
using J3Main.DbObject;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using DevExpress.XtraPrinting;
using MjLib;
using MjWpfControls;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// 팔렛트현황
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class PalletReportUC : MdiChildCommon
    {
        /// <summary>
        /// Rebuilt on every RefreshData_Sum, which disposes the previous table before binding the
        /// new one.
        /// </summary>
        private DataTable m_dtTable_Sum = null;              // 팔렛트 현황 대상 데이터테이블
        /// <summary>
        /// Besides feeding the sale grid, this table is what the cell edit handler and SaveCollect
        /// work on; each row's itype column (0 or 1) decides which table UpdateDetail_Sale updates.
        /// </summary>
        private DataTable m_dtTable_Sale = null;             // 출고대상 데이터테이블
        private DataTable m_dtTable_Buy = null;              // 입고대상 데이터테이블
        /// <summary>
        /// Holds the form settings, including the gridRowSale and gridRowBuy heights written on
        /// close and read back by InitSpread.
        /// </summary>
        private IConfigManager m_cfgForm = null;             // 폼 설정 객체
        private IConfigManager m_cfgGrid = null;             // 그리드 설정 객체
        private bool m_bFirstGridFocus_Sale = false;         // 몇몇 그리드에서 포커스가 처음 넘어 올 때 vControl에게 되돌리면서 제대로 포커스를 넘겨주지 못하는 버그가 있어서 포커스가 처음 넘어오는지 체크하는 변수

        /// <summary>
        /// 생성자
        /// </summary>
        public PalletReportUC()
        {
            InitializeComponent();

            // 컨트롤 개체 설정
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            // The grid config is looked up by the form config's ID, so m_cfgForm must be created
            // before this line.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        #region 폼 이벤트

        #region ContentRendered 이벤트

        /// <summary>
        /// Runs the permission check before any data is loaded; a user without VIEW_OR_USE sees the
        /// form close without a query being sent.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // 읽기 체크
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.VIEW_OR_USE))
            {
                Close();
                return;
            }

            // 조회
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        #endregion

        #region Loaded 이벤트

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load step fails, the form closes at once and the combos and grids
            // below are never set up.
            if (!LoadedCommon(m_cfgForm)) { Close(); return; }

            // 콤보박스 초기화
            FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            // The pallet combo gets an ALL item at the top, which is why the detail queries filter
            // on pallet only when SelectedIndex is above 0; the office combo above has no top item
            // and is preselected to the login user's office.
            FillComboBoxUtil.Fill(cmbPallet, PalletCodeTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.ALL);

            // Text1 and Text2 of this control are the from/to bounds of the dealdate BETWEEN
            // filter in both detail queries.
            dtpDate.ToDay();

            // 거래처선택창 초기화
            var parms = new CustomersFindWindow.Params("");
            // Reads the office preselected above; int.Parse needs SelectedValue to be a numeric
            // string at this point.
            parms.Ocode = int.Parse(cmbOffice.SelectedValue.ToString());
            fbCustomers.Parms = parms;

            // 그리드 초기화
            InitSpread();
        }

        #endregion

        #region Closing 이벤트

        /// <summary>
        /// Shared closing step first, then each grid saves its own layout, then the two row heights
        /// are stored.
        /// </summary>
        private void Window_Closing(object sender, ItemCancelEventArgs e)
        {
            ClosingCommon(m_cfgForm);

            // 스프레드 상태 저장
            dataGrid_Sale.MjSaveLayout();
            dataGrid_Buy.MjSaveLayout();
            dataGrid_Sum.MjSaveLayout();

            // Stores the current pixel heights of the sale and buy rows, which InitSpread restores
            // as star weights on the next load.
            SaveColumnDefinition();
        }

        #endregion

        #region PreviewKeyDown 이벤트

        /// <summary>
        /// Handled in the preview (tunnelling) phase so Esc and F5 reach the form before a focused
        /// grid or editor can consume them.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                // Esc키 - 닫기
                case Key.Escape:
                    // Only an unmodified key counts; Shift+Esc or Ctrl+F5 falls through untouched.
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
                // F5키 - 조회
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnQuery);
                        e.Handled = true;
                    }
                    break;
            }
        }

        #endregion

        #endregion

        #region 버튼 이벤트

        #region 닫기

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        #endregion

        #region 조회

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // Refreshes all three grids, not only the one in focus.
            RefreshData_Main();
        }

        #endregion

        #endregion

        #region InitSpread - 그리드 초기화

        /// <summary>
        /// 그리드 초기화
        /// </summary>
        private void InitSpread()
        {
            // 매출팔렛트내역
            InitSpread_Sale();

            // 매입팔렛트내역
            InitSpread_Buy();

            // 팔렛트현황
            InitSpread_Sum();

            // Grid 자동 Height 설정
            double gridHeight = GMod.ConvertToDouble(m_cfgForm.GetValue("gridRowSale", "0"));       // 설정 값을 가져옴
            // Despite its name this variable holds the saved height of the buy row.
            double dMasterHeight = GMod.ConvertToDouble(m_cfgForm.GetValue("gridRowBuy", "0"));     // 설정 값을 가져옴

            // A value of 0, the default when nothing is saved, keeps the XAML height; saved pixel
            // heights such as 300 and 150 become 300* and 150*, so the 2:1 split is kept whatever
            // the window size.
            if (gridHeight != 0) gridRowSale.Height = new GridLength(gridHeight, GridUnitType.Star);                        // 그리드 높이 설정
            if (dMasterHeight != 0) gridRowBuy.Height = new GridLength(dMasterHeight, GridUnitType.Star);                   // 그리드 높이 설정
        }

        private void InitSpread_Sale()
        {
            // Unlike the buy and sum grids, this grid is styled without the VIEW argument; it is
            // the grid whose pallet_collect edits are saved.
            dataGrid_Sale.SetMjStyle(m_cfgGrid, this);
            // Quantity columns use the decimal-place count from the DB options; the sum grid below
            // does the same for its three totals.
            dataGrid_Sale.SetColumnTypeNumber("pallet_qty", GVar.ConfigDB.OptQtyDecNum);
        }

        private void InitSpread_Buy()
        {
            dataGrid_Buy.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);
            dataGrid_Buy.SetColumnTypeNumber("pallet_qty", GVar.ConfigDB.OptQtyDecNum);
        }

        private void InitSpread_Sum()
        {
            dataGrid_Sum.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);
            dataGrid_Sum.SetColumnTypeNumber("buy_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid_Sum.SetColumnTypeNumber("sale_qty", GVar.ConfigDB.OptQtyDecNum);
            // sum_qty is the SQL difference buy_qty minus sale_qty per pallet code.
            dataGrid_Sum.SetColumnTypeNumber("sum_qty", GVar.ConfigDB.OptQtyDecNum);
        }

        /// <summary>
        /// Grid Height 저장
        /// </summary>
        private void SaveColumnDefinition()
        {
            // 행 높이 설정
            m_cfgForm.SetValue("gridRowSale", this.gridRowSale.ActualHeight.ToString());
            m_cfgForm.SetValue("gridRowBuy", this.gridRowBuy.ActualHeight.ToString());
        }

        #endregion
        #region 팔렛트현황

        /// <summary>
        /// Each refresh runs its own query and binds its own grid; the sum query filters only by
        /// office and ignores the date, customer, pallet and collect filters.
        /// </summary>
        private void RefreshData_Main()
        {
            RefreshData_Sale();
            RefreshData_Buy();
            RefreshData_Sum();
        }

        /// <summary>
        /// The outer SELECT wraps one or two unioned branches. It adds pallet_collect2, a text
        /// label that is one word when pallet_collect is 0 and another for any other value, and it
        /// is shown only during the Excel export. itype is 0 for pallet_out rows and 1 for
        /// wms_pallet_out rows.
        /// </summary>
        private void RefreshData_Sale()
        {
            string query = string.Empty;

            query = "SELECT";
            query += " p.midx, p.seq, p.pallet_code, p.palletname,";
            query += " p.dealdate, p.comp_name, p.comp_alias, p.comp_sn, p.pallet_qty, p.pallet_collect, p.itype";
            query += " , if(p.pallet_collect = 0, '미회수', '회수') AS pallet_collect2";
            query += " FROM";
            query += " (";
            query += " SELECT";
            query += " p.midx, p.seq, p.pallet_code,";
            query += " p1.name AS palletname,";
            query += " m.dealdate, c.comp_name, c.comp_alias,";
            query += " c.comp_sn, p.pallet_qty, p.pallet_collect, 0 AS itype";
            query += " FROM sale_m AS m";
            query += " INNER JOIN sale_d AS d ON m.midx = d.midx";
            query += " INNER JOIN customers AS c ON m.ccode = c.code";
            // Joining on both midx and seq keeps only sale detail lines that have a matching
            // pallet_out row.
            query += " INNER JOIN pallet_out AS p ON d.midx = p.midx AND d.seq = p.seq";
            query += " INNER JOIN pallet AS p1 ON p.pallet_code = p1.code";

            string filter = string.Empty;
            // Every clause starts with " AND"; the office and date clauses are always appended, so
            // the filter is never empty and a WHERE is always added.
            filter += " AND m.ocode = " + cmbOffice.SelectedValue?.ToString();
            filter += string.Format(" AND m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);

            // When the multi-select result is set, it is appended right after "c.code " and must
            // carry its own operator and list; otherwise a single customer Code is matched with
            // equality.
            if (fbCustomers.ResultMutiCode == "" || fbCustomers.ResultMutiCode == null)
            {
                if (!fbCustomers.Code.Equals(string.Empty) && fbCustomers.Code != null)
                {
                    filter += string.Format(" AND c.code = {0}", fbCustomers.Code);
                }
            }
            else
            {
                filter += string.Format(" AND c.code {0}", fbCustomers.ResultMutiCode);
            }

            // Index 0 is the ALL item, so no pallet filter is applied.
            if (cmbPallet.SelectedIndex > 0)
            {
                filter += string.Format(" AND p.pallet_code = {0}", cmbPallet.SelectedValue);
            }

            // Index 1 keeps only uncollected rows (pallet_collect 0), index 2 only collected ones
            // (1); any other index adds no condition.
            if (cmbCollect.SelectedIndex == 1)
            {
                filter += " AND p.pallet_collect = 0";
            }
            else if (cmbCollect.SelectedIndex == 2)
            {
                filter += " AND p.pallet_collect = 1";
            }


            if (filter != string.Empty)
            {
                // Substring(4) drops the leading " AND", so " AND m.ocode = 3 AND ..." becomes "
                // WHERE m.ocode = 3 AND ...". The WHERE sits before any UNION ALL and so applies
                // only to this branch.
                query += " WHERE" + filter.Substring(4);
            }

            // The optional second branch takes rows from wms_pallet_out. Its seq is fixed to 0. A
            // LEFT JOIN keeps rows with no customer, and IFNULL turns their name fields into empty
            // strings. A customer filter still drops those rows because c.code is null for them.
            if (GVar.ConfigDB.AddonWms)
            {
                query += " UNION ALL";
                query += " SELECT";
                query += " p.midx, 0 AS seq, p.pallet_code, p1.name AS palletname, p.dealdate,";
                query += " IFNULL(c.comp_name, '') AS comp_name, IFNULL(c.comp_alias, '') AS comp_alias, IFNULL(c.comp_sn, '') AS comp_sn,";
                query += " p.pallet_qty, p.pallet_collect, 1 AS itype";
                query += " FROM";
                query += " wms_pallet_out AS p";
                query += " INNER JOIN pallet AS p1 ON p.pallet_code = p1.code";
                query += " LEFT JOIN customers AS c ON p.ccode = c.code";

                // The filter is rebuilt for this branch because the office and date come from the
                // pallet table itself instead of a master table.
                filter = string.Empty;
                filter += " AND p.ocode = " + cmbOffice.SelectedValue?.ToString();
                filter += string.Format(" AND p.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);

                if (fbCustomers.ResultMutiCode == "" || fbCustomers.ResultMutiCode == null)
                {
                    if (!fbCustomers.Code.Equals(string.Empty) && fbCustomers.Code != null)
                    {
                        filter += string.Format(" AND c.code = {0}", fbCustomers.Code);
                    }
                }
                else
                {
                    filter += string.Format(" AND c.code {0}", fbCustomers.ResultMutiCode);
                }


                if (cmbPallet.SelectedIndex > 0)
                {
                    filter += string.Format(" AND p.pallet_code = {0}", cmbPallet.SelectedValue);
                }

                if (cmbCollect.SelectedIndex == 1)
                {
                    filter += " AND p.pallet_collect = 0";
                }
                else if (cmbCollect.SelectedIndex == 2)
                {
                    filter += " AND p.pallet_collect = 1";
                }

                if (filter != string.Empty)
                {
                    query += " WHERE" + filter.Substring(4);
                }
            }

            // Closes the derived table so the ORDER BY sorts the merged rows of both branches by
            // pallet code, then date.
            query += " ) AS p";
            query += " ORDER BY p.pallet_code, p.dealdate";

            // The previous table is disposed before the new one is bound to the grid.
            if (m_dtTable_Sale != null)
                m_dtTable_Sale.Dispose();
            m_dtTable_Sale = GVar.Db.GetDataTable(query);
            this.dataGrid_Sale.ItemsSource = m_dtTable_Sale;
        }

        /// <summary>
        /// Mirrors RefreshData_Sale on purchase tables (buy_m, buy_d, pallet_in and wms_pallet_in).
        /// It has no collect filter and no pallet_collect2 label, and the same Substring(4) rule
        /// builds each WHERE.
        /// </summary>
        private void RefreshData_Buy()
        {
            string query = string.Empty;
            query = "SELECT";
            query += " p.midx, p.seq, p.pallet_code, p.palletname,";
            query += " p.dealdate, p.comp_name, p.comp_alias, p.comp_sn, p.pallet_qty, p.pallet_collect, p.itype";
            query += " FROM";
            query += " (";
            query += " SELECT";
            query += " p.midx, p.seq, p.pallet_code,";
            query += " p1.name AS palletname,";
            query += " m.dealdate, c.comp_name, c.comp_alias,";
            query += " c.comp_sn, p.pallet_qty, p.pallet_collect, 0 AS itype";
            query += " FROM buy_m AS m";
            query += " INNER JOIN buy_d AS d ON m.midx = d.midx";
            query += " INNER JOIN customers AS c ON m.ccode = c.code";
            query += " INNER JOIN pallet_in AS p ON d.midx = p.midx AND d.seq = p.seq";
            query += " INNER JOIN pallet AS p1 ON p.pallet_code = p1.code";

            string filter = string.Empty;
            filter += " AND m.ocode = " + cmbOffice.SelectedValue?.ToString();
            filter += string.Format(" AND m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);

            if (fbCustomers.ResultMutiCode == "" || fbCustomers.ResultMutiCode == null)
            {
                if (!fbCustomers.Code.Equals(string.Empty) && fbCustomers.Code != null)
                {
                    filter += string.Format(" AND c.code = {0}", fbCustomers.Code);
                }
            }
            else
            {
                filter += string.Format(" AND c.code {0}", fbCustomers.ResultMutiCode);
            }

            if (cmbPallet.SelectedIndex > 0)
            {
                filter += string.Format(" AND p.pallet_code = {0}", cmbPallet.SelectedValue);
            }

            if (filter != string.Empty)
            {
                query += " WHERE" + filter.Substring(4);
            }

            if (GVar.ConfigDB.AddonWms)
            {
                query += " UNION ALL";
                query += " SELECT";
                query += " p.midx, 0 AS seq, p.pallet_code, p1.name AS palletname, p.dealdate,";
                query += " IFNULL(c.comp_name, '') AS comp_name, IFNULL(c.comp_alias, '') AS comp_alias, IFNULL(c.comp_sn, '') AS comp_sn,";
                query += " p.pallet_qty, p.pallet_collect, 1 AS itype";
                query += " FROM";
                query += " wms_pallet_in AS p";
                query += " INNER JOIN pallet AS p1 ON p.pallet_code = p1.code";
                query += " LEFT JOIN customers AS c ON p.ccode = c.code";

                filter = string.Empty;
                filter += " AND p.ocode = " + cmbOffice.SelectedValue?.ToString();
                filter += string.Format(" AND p.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);

                if (fbCustomers.ResultMutiCode == "" || fbCustomers.ResultMutiCode == null)
                {
                    if (!fbCustomers.Code.Equals(string.Empty) && fbCustomers.Code != null)
                    {
                        filter += string.Format(" AND c.code = {0}", fbCustomers.Code);
                    }
                }
                else
                {
                    filter += string.Format(" AND c.code {0}", fbCustomers.ResultMutiCode);
                }

                if (cmbPallet.SelectedIndex > 0)
                {
                    filter += string.Format(" AND p.pallet_code = {0}", cmbPallet.SelectedValue);
                }

                if (filter != string.Empty)
                {
                    query += " WHERE" + filter.Substring(4);
                }
            }

            query += " ) AS p";
            query += " ORDER BY p.pallet_code, p.dealdate";

            if (m_dtTable_Buy != null)
                m_dtTable_Buy.Dispose();
            m_dtTable_Buy = GVar.Db.GetDataTable(query);
            this.dataGrid_Buy.ItemsSource = m_dtTable_Buy;
        }

        /// <summary>
        /// Sums incoming and outgoing pallet quantities per pallet code for the selected office.
        /// Each unioned branch yields code, name, buy_p and sale_p, and the outer query adds them
        /// up per pallet.
        /// </summary>
        private void RefreshData_Sum()
        {
            string query = string.Empty;
            query = "SELECT a.code, a.name AS palletname ";
            query += ", SUM(a.buy_p) AS buy_qty, SUM(a.sale_p) AS sale_qty, SUM(a.buy_p) -SUM(a.sale_p) AS sum_qty";
            query += " FROM(";
            // One zero row per pallet makes every pallet appear even with no movement. For
            // example, pallet_in 10, wms_pallet_in 5 and pallet_out 4 give buy_qty 15, sale_qty 4
            // and sum_qty 11.
            query += " SELECT a.code, a.name, 0 AS buy_p, 0 AS sale_p";
            query += " FROM pallet AS a";

            query += " UNION ALL";
            query += " SELECT b.code, b.name, SUM(a.pallet_qty) AS buy_p, 0 AS sale_p";
            query += " FROM pallet_in AS a";
            query += " INNER JOIN pallet AS b ON a.pallet_code = b.code";
            // "1 = 1" lets each following condition start with AND.
            query += " WHERE 1 = 1";
            query += " AND a.ocode = " + cmbOffice.SelectedValue?.ToString();
            query += " GROUP BY b.code, b.name";

            query += " UNION ALL";
            query += " SELECT b.code, b.name, 0 AS buy_p, SUM(a.pallet_qty) AS sale_p";
            query += " FROM pallet_out AS a";
            query += " INNER JOIN pallet AS b ON a.pallet_code = b.code";
            query += " WHERE 1 = 1";
            query += " AND a.ocode = " + cmbOffice.SelectedValue?.ToString();
            query += " GROUP BY b.code, b.name";
            // The WMS in/out tables are added as extra buy and sale branches, so their quantities
            // fold into the same per-pallet totals.
            if (GVar.ConfigDB.AddonWms)
            {
                query += " UNION ALL";
                query += " SELECT b.code, b.name, SUM(a.pallet_qty) AS buy_p, 0 AS sale_p";
                query += " FROM wms_pallet_in AS a";
                query += " INNER JOIN pallet AS b ON a.pallet_code = b.code";
                query += " WHERE 1 = 1";
                query += " AND a.ocode = " + cmbOffice.SelectedValue?.ToString();
                query += " GROUP BY b.code, b.name";

                query += " UNION ALL";
                query += " SELECT b.code, b.name, 0 AS buy_p, SUM(a.pallet_qty) AS sale_p";
                query += " FROM wms_pallet_out AS a";
                query += " INNER JOIN pallet AS b ON a.pallet_code = b.code";
                query += " WHERE 1 = 1";
                query += " AND a.ocode = " + cmbOffice.SelectedValue?.ToString();
                query += " GROUP BY b.code, b.name";
            }
            query += " ) AS a";
            // This outer GROUP BY merges the base row and the branch rows of each pallet into one
            // line.
            query += " GROUP BY a.code, a.name";
            query += " ORDER BY a.code";
            if (m_dtTable_Sum != null)
                m_dtTable_Sum.Dispose();
            m_dtTable_Sum = GVar.Db.GetDataTable(query);
            this.dataGrid_Sum.ItemsSource = m_dtTable_Sum;
        }

        #endregion

        #region 매출팔렛트내역
        #region 마스터 그리드 이벤트

        #region CurrentColumnChanged 이벤트

        /// <summary>
        /// Column skipping applies only while Enter is pressed or on the flagged first focus. Any
        /// column other than pallet_collect is passed with MoveNextCell, so moving with Enter lands
        /// only on the collect cell.
        /// </summary>
        private void dataGrid_Sale_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            if (!IsInitialized)
                return;

            if (!m_bFirstGridFocus_Sale && !Keyboard.IsKeyDown(Key.Return) && !dataGrid_Sale.IsEnterKeyPressed)
                return;

            if (!IsTabStopColumn_Sale(e.NewColumn.FieldName))
                dataview_Sale.MoveNextCell();
        }

        /// <summary>
        /// 리턴키를 누를 때 탭스톱이 아닌 컬럼을 건너뛰도록 한다.
        /// </summary>
        /// <param name="_fieldName"></param>
        /// <returns></returns>
        private bool IsTabStopColumn_Sale(string _fieldName)
        {
            // pallet_collect is the only tab-stop column; a newly editable column would need a
            // case here to be reachable with Enter.
            switch (_fieldName)
            {
                case "pallet_collect":
                    return true;
                default:
                    return false;
            }
        }

        #endregion

        #region CellValueChanged 이벤트

        /// <summary>
        /// Saves a user edit of the sale grid straight to the database. A DBNull value is replaced
        /// by its column type's default and written into the row. An unchanged value returns early.
        /// Otherwise the row is committed locally and UpdateDetail_Sale writes it; if that fails,
        /// the row is reverted.
        /// </summary>
        private void dataview_Sale_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            object newValue = e.Value;

            // 값을 변경한 그리드row
            DataRow dtRow = ((DataRowView)e.Row).Row;

            // 변경하려는 값이 DBNull일 때 자료형의 기본값으로 바꿔준다
            if (newValue == DBNull.Value)
            {
                newValue = GVar.Db.GetDbNotNullValue(m_dtTable_Sale.Columns[e.Column.FieldName].DataType);
                dtRow[e.Column.FieldName] = newValue;
            }

            // 기존 값과 변경하려는 값이 같으면 작업 취소
            if (e.OldValue == newValue || e.OldValue.Equals(newValue))
                return;

            // 그리드 인덱스
            int nRow = dataGrid_Sale.GetListIndexByRowHandle(e.RowHandle);

            // Commits a pending proposed value so the row holds the new value that
            // UpdateDetail_Sale reads.
            if (dtRow.RowState == DataRowState.Unchanged && dtRow.HasVersion(DataRowVersion.Proposed))
                dtRow.EndEdit();

            // 새로운 값 대입.
            if (!UpdateDetail_Sale(dtRow))
                dtRow.RejectChanges();
        }

        #endregion

        #region GotFocus 이벤트

        private void dataview_Sale_GotFocus(object sender, RoutedEventArgs e)
        {
            // With exactly one row and no open editor, refocusing the grid puts that row straight
            // into edit mode.
            if (m_dtTable_Sale != null && m_dtTable_Sale.Rows.Count == 1 && dataview_Sale.ActiveEditor == null)
            {
                // 유일하게 하나뿐인 자료에 대해서 포커스가 나갔다가 들어올 때 편집모드로 들어가게 한다.
                dataview_Sale.ShowEditor();
            }
            m_bFirstGridFocus_Sale = false;
        }

        #endregion

        #endregion

        #region UpdateDetail_Sale - 출고팔렛트 회수여부 저장

        /// <summary>
        /// 출고팔렛트 상세내역
        /// </summary>
        /// <param name="_dtRow"></param>
        /// <returns></returns>
        private bool UpdateDetail_Sale(DataRow _dtRow, bool _bBundle = false, int _iType = 0)
        {
            // Chooses the target by itype: "0" updates pallet_out keyed by midx, seq and
            // pallet_code, and anything else updates wms_pallet_out keyed by midx and pallet_code,
            // since those rows carry seq 0 from the query. In bundle mode _iType is written
            // instead of the row's value, because SaveCollect calls this before changing the row.
            string query = string.Empty;

            if (_dtRow["itype"].ToString() == "0")
            {
                query = "UPDATE pallet_out SET ";

                if (_bBundle)
                {
                    query += " pallet_collect = " + _iType.ToString();

                }
                else
                {
                    query += " pallet_collect = " + _dtRow["pallet_collect"].ToString();
                }

                // Records the login user's code as the updater of the row.
                query += " , data_updater = " + GVar.LoginUser.UserCode.ToString();

                query += " WHERE";
                query += " midx = " + _dtRow["midx"].ToString();
                query += " AND seq = " + _dtRow["seq"].ToString();
                query += " AND pallet_code = " + _dtRow["pallet_code"].ToString();

            }
            else
            {
                query = "UPDATE wms_pallet_out SET ";

                if (_bBundle)
                {
                    query += " pallet_collect = " + _iType.ToString();

                }
                else
                {
                    query += " pallet_collect = " + _dtRow["pallet_collect"].ToString();
                }

                query += " , data_updater = " + GVar.LoginUser.UserCode.ToString();
                query += " WHERE";
                query += " midx = " + _dtRow["midx"].ToString();
                query += " AND pallet_code = " + _dtRow["pallet_code"].ToString();
            }

            // A result of zero or less, for example when no row matches the keys, is reported as
            // failure.
            if (GVar.Db.ExecuteNonQuerySilent(query) <= 0)
                return false;

            return true;
        }

        #endregion

        #endregion

        #region _Action 루틴

        #region 거래처 Action Interface 정의

        /// <summary>
        /// Reruns every query after a customer search, whatever the value of succ.
        /// </summary>
        private void fbCustomers_AfterFind(object sender, bool succ)
        {
            ControlsUtil.PerformClick(btnQuery);
        }
        #endregion

        #region cmbOffice_SelectionChanged

        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // No removed items means there was no previous selection, as when the combo is first
            // filled, so no query runs then.
            if (e.RemovedItems.Count == 0)
            {
                return;
            }
            ControlsUtil.PerformClick(btnQuery);
        }

        #endregion

        #region fbProduct_AfterFind

        /// <summary>
        /// 상품 선택 다음에 실행될 작업을 정의
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="succ"></param>
        private void fbProduct_AfterFind(object sender, bool succ)
        {
            ControlsUtil.PerformClick(btnQuery);
        }
        #endregion

        #region cmbPallet_SelectionChanged

        private void cmbPallet_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            ControlsUtil.PerformClick(btnQuery);
        }

        #endregion

        #region cmbCollect_SelectionChanged

        private void cmbCollect_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            // The collect filter affects only the sale query, so only that grid is refreshed.
            RefreshData_Sale();
        }

        #endregion

        #region btnCollect_Click

        private void btnCollect0_Click(object sender, RoutedEventArgs e)
        {
            SaveCollect(0);
        }

        private void btnCollect1_Click(object sender, RoutedEventArgs e)
        {
            SaveCollect(1);
        }

        /// <summary>
        /// Sets pallet_collect to _iType (0 or 1) on every selected sale row. It stops with a
        /// message when there is no table, the table is empty or nothing is selected, then asks for
        /// confirmation. Each row is updated in the database one at a time while a progress dialog
        /// counts up to the selected count.
        /// </summary>
        private void SaveCollect(int _iType)
        {
            int rowCnt = 0;
            DataRow dtRow = null;
            string txt = string.Empty;

            if (m_dtTable_Sale == null)
            {
                MessageBox.Show("선택된 매출내역이 없습니다.", "확인");
                return;
            }

            if (m_dtTable_Sale.Rows.Count == 0)
            {
                MessageBox.Show("선택된 매출내역이 없습니다.", "확인");
                return;
            }

            rowCnt = dataGrid_Sale.SelectedItems.Count;

            if (rowCnt == 0)
            {
                MessageBox.Show("선택된 매출내역이 없습니다.", "확인");
                return;
            }

            if (_iType == 0)
            {
                txt = "정말 선택한 자료에 한해 [미회수] 처리를 하시겠습니까?";
            }
            else
            {
                txt = "정말 선택한 자료에 한해 [회수] 처리를 하시겠습니까?";
            }

            if (MessageBox.Show(txt, "일괄처리", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No) return;

            // 프로그레스바 표시
            var dlg = new ProgressDialog();
            dlg.Show(Owner, "일괄처리중...", rowCnt);


            foreach (var rowHnd in dataGrid_Sale.SelectedItems)
            {
                dtRow = ((DataRowView)rowHnd).Row;
                // The in-memory row changes only when the database update succeeds; rows that fail
                // keep their old value with no message.
                if (UpdateDetail_Sale(dtRow, true, _iType))
                {
                    dtRow["pallet_collect"] = _iType;
                }

                // 프로그레스바 진행
                if (dlg != null)
                    dlg.Increase();
            }

            // 프로그레스바 닫기
            if (dlg != null)
                dlg.Close();
        }
        #endregion

        #endregion

        #region btnExcel_Click

        /// <summary>
        /// For the export, the pallet_collect column is hidden and the pallet_collect2 text label
        /// is shown, so the file shows the label instead of the raw 0/1; the visibility is then set
        /// back.
        /// </summary>
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            dataGrid_Sale.Columns["pallet_collect"].Visible = false;
            dataGrid_Sale.Columns["pallet_collect2"].Visible = true;
            GMod.ExportToExcel(this.dataGrid_Sale, false, "", false, false, false, true);
            dataGrid_Sale.Columns["pallet_collect"].Visible = true;
            dataGrid_Sale.Columns["pallet_collect2"].Visible = false;
        }
        #endregion

    }
}
