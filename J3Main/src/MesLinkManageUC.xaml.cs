/*
 * Lists production lots from the MES database for a date range, customer and product, marks each
 * as processed or not from the link table in the main database, and turns selected lots into
 * production records or cancels them. RefreshSheet fills m_dtTable, adds the make_trans and
 * make_midx columns, sets them in CheckSyncMain and filters them in SearchTrans. Moving the
 * current row in the upper grid loads that lot line's BOM lines into the lower grid. MakeListOut
 * loads the product and customer tables once per batch and then runs MakeListOutDet,
 * InsertMakeDetail and InsertMesLink for each eligible row. MakeDel reverses this for rows that
 * have a make_midx. Failures in either batch are collected in m_dtTable_Err and shown when the
 * batch ends.
 */
using DevExpress.Xpf.Grid;
using J3Main.Modules;
using MjLib;
using MjWpfForms;
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace J3Main
{
    /// <summary>
    /// MesLinkManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class MesLinkManageUC : MdiChildCommon
    {
        /// <summary>
        /// Rows of the upper grid, one per lot detail line joined with its lot header, plus the
        /// make_trans and make_midx columns added in RefreshSheet. Each query replaces this table.
        /// Production and cancel update its rows in place.
        /// </summary>
        private DataTable m_dtTable;
        /// <summary>
        /// BOM lines of the current upper row, the source of dataGrid2. RefreshSheet_Det clears it
        /// and then replaces it.
        /// </summary>
        private DataTable m_dtTableDet;
        /// <summary>
        /// Failure rows for the running batch, written by SetErrDataTable and shown by
        /// ShowErrDataTable. It is null until Window_Loaded builds it, so a batch that starts
        /// before loading would fail.
        /// </summary>
        private DataTable m_dtTable_Err;
        /// <summary>
        /// Products of the login office, with buy price and pack sizes. SetProdTable reloads it at
        /// the start of each production batch, and MakeListOutDet and InsertMakeDetail look
        /// products up in it by code.
        /// </summary>
        private DataTable m_dtTable_Prod;
        /// <summary>
        /// Distinct customer codes. It is only used to check that a lot's customer exists.
        /// </summary>
        private DataTable m_dtTable_Cust;

        /// <summary>
        /// Settings store for the form. The two grid layout stores below are keyed by the form's ID
        /// plus a _Mst or _Det suffix.
        /// </summary>
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid1;
        private IConfigManager m_cfgGrid2;
        private FindSetupWindow m_FindSetupWindow;
        /// <summary>
        /// Data row under the cursor in the upper grid, or null. RefreshSheet_Det reads its ldidx.
        /// </summary>
        private DataRow m_dtRowMst = null;
        /// <summary>
        /// Count of selected rows that MakeListValid found eligible. MakeListValid only adds to it,
        /// so btnMakeSlip_Click resets it before each validation.
        /// </summary>
        private double m_MakeListCnt = 0;

        private CustomersFindWindow.Params m_CustParams;

        /// <summary>
        /// Loads the settings stores keyed by the runtime type name. The error table stays null
        /// here and is built in Window_Loaded.
        /// </summary>
        public MesLinkManageUC()
        {
            InitializeComponent();

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            m_cfgGrid1 = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Mst");
            m_cfgGrid2 = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Det");

            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup"));

            m_dtTable_Err = null;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load step fails, the window closes before any control or table is set
            // up.
            if (!LoadedCommon(m_cfgForm))
            {
                Close();
                return;
            }

            dtpDate.ToDay();
            // Restores the saved filter index. int.Parse throws if the stored text is not an
            // integer. The default of 0 means no filter in SearchTrans. Setting it here raises
            // SelectionChanged with no removed item, which cmbMakeYn_SelectionChanged ignores.
            cmbMakeYn.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbMakeYn", "0"));
            // The customer finder allows several customers, limited to the login office and to
            // sales mode. A multi-selection reaches RefreshSheet through ResultMutiCode.
            m_CustParams = new CustomersFindWindow.Params();
            m_CustParams.Ocode = GVar.LoginUser.OfficeCode;
            m_CustParams.IsAllowMultiSelect = true;
            m_CustParams.BizMode = BizMode.SALE;
            fbCustomers.Parms = m_CustParams;

            //코파스 상품창 쓰기
            bool Dalvazo = bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False"));
            //약식 상품창 쓰기
            bool informal = bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False"));

            // The Dalvazo setting takes precedence over the informal setting; the plain product
            // search window is used only when both are off.
            if (Dalvazo)
            {
                //코파스 상품검색창 강제 호출
                ProductDalvazoFindWindow.Params parms = new ProductDalvazoFindWindow.Params();
                // Each product finder variant allows multi-selection, so RefreshSheet may receive
                // a ready-made code condition instead of a single code.
                parms.IsAllowMultiSelect = true;
                parms.IsMultiQtyView = false;
                fbProduct.Parms = parms;
            }
            else
            {
                if (informal)
                {
                    ProductInformalFindWindow.Params parms = new ProductInformalFindWindow.Params();
                    parms.IsAllowMultiSelect = true;
                    parms.IsMultiQtyView = false;
                    fbProduct.Parms = parms;
                }
                else
                {
                    ProductFindWindow.Params parms = new ProductFindWindow.Params();
                    parms.IsAllowMultiSelect = true;
                    parms.IsMultiQtyView = false;
                    fbProduct.Parms = parms;
                }
            }

            // The grids are styled before the first query binds data to them.
            InitSpread();

            // Takes a copy of the shared empty error table, so rows added during batches stay in
            // this window's own table.
            m_dtTable_Err = BaseClasses.ModShopLinker.GetSLErrEmptyTable().Copy();
        }

        private void InitSpread()
        {
            InitSpread_Mst();
            InitSpread_Det();
        }

        private void InitSpread_Mst()
        {
            // Both grids are view-only. Quantity columns use the decimal count set in the database
            // settings.
            this.dataGrid1.SetMjStyle(m_cfgGrid1, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);
            dataGrid1.SetColumnTypeNumber("real_make_qty", GVar.ConfigDB.OptQtyDecNum);
        }

        private void InitSpread_Det()
        {
            this.dataGrid2.SetMjStyle(m_cfgGrid2, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);
            dataGrid2.SetColumnTypeNumber("bom_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid2.SetColumnTypeNumber("real_bom_qty", GVar.ConfigDB.OptQtyDecNum);
        }

        /// <summary>
        /// Runs after the window is shown. It closes the window if there is no MES connection or
        /// the user lacks view rights, and each check returns so nothing runs after Close.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            if (GVar.Db_Mes == null)
            {
                MessageBox.Show("MES 서버에 접속이 되지 않았습니다.\n확인 후 다시 시도하여 주십시오.", "확인");

                this.Close();

                return;
            }

            if (!GVar.Auth.CheckAuth(this.GetType().Name, DbObject.AuthorityType.VIEW_OR_USE, false, true, true))
            {
                Close();
                return;
            }
        }

        /// <summary>
        /// Closes the search setup window and saves the form settings. Only the upper grid's layout
        /// is saved here.
        /// </summary>
        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            m_FindSetupWindow.Close();
            ClosingCommon(m_cfgForm);
            this.dataGrid1.MjSaveLayout();
        }

        /// <summary>
        /// Function keys work only with no modifier held: F4 cancels production, F5 queries, F7
        /// prints, F8 exports, F9 makes production slips and Escape closes. F6 is not marked
        /// handled, so it passes on to other handlers.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F4:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnDel);
                        e.Handled = true;
                    }
                    break;

                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnQuery);
                        e.Handled = true;
                    }
                    break;

                case Key.F6:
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

                case Key.F9:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnMakeSlip);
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

        /// <summary>
        /// Printing needs the print right. The top header shows the picked date range, and the
        /// print covers only the upper grid.
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.Auth.GetValue("(GV)PrintYn", DbObject.AuthorityType.VIEW_OR_USE, false, true))
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str11068);
                return;
            }

            var content = new MjWpfControls.MjDataGridPrintContent();

            content.Header.Title = Title;
            content.IsUseHeaderTop(); //headertop원하면 쓰기

            content.Header_Top.CenterText = "(" + dtpDate.Text1 + "~" + dtpDate.Text2 + ")";

            content.Header.LeftText = GVar.LoginUser.OfficeName;
            content.IsLandscape = true;
            this.dataGrid1.PrintDialog(content, false, null, true);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            // Exports only the upper grid.
            GMod.ExportToExcel(this.dataGrid1, false, "", false, false, false, true, false, false, "", "", false);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // RefreshSheet runs on the UI thread, so the wait cursor shows for the whole query and
            // mapping check.
            this.Cursor = Cursors.Wait;
            RefreshSheet();
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// A customer search requeries whether or not it succeeded. A product search requeries only
        /// on success.
        /// </summary>
        private void fbCustomers_AfterFind(object sender, bool succ)
        {
            ControlsUtil.PerformClick(btnQuery);
        }

        private void fbProduct_AfterFind(object sender, bool succ)
        {
            if (succ == false)
                return;

            // Raising the Click event runs btnQuery_Click, the same as PerformClick does
            // elsewhere.
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
        }

        private void cmbMakeYn_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // The first selection has no removed item, so restoring the saved index in
            // Window_Loaded neither saves it again nor queries. Only user changes after loading
            // are stored and requeried.
            if ((e.RemovedItems.Count == 0) || (cmbMakeYn.Items.Count == 0))
            {
                return;
            }

            m_cfgForm.SetValue("cmbMakeYn", cmbMakeYn.SelectedIndex.ToString());

            ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// Reads the two PC settings again on each focus, so a settings change while the window is
        /// open takes effect. It uses the same order of precedence as Window_Loaded. The parameter
        /// object is replaced only when the string returned by its ToString names a different
        /// finder's Params type than the one the settings call for.
        /// </summary>
        private void fbProduct_GotFocus(object sender, RoutedEventArgs e)
        {
            //코파스 상품창 쓰기
            bool Dalvazo = bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False"));
            //약식 상품창 쓰기
            bool informal = bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False"));

            if (Dalvazo)
            {
                if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params")
                {
                    ProductDalvazoFindWindow.Params p = new ProductDalvazoFindWindow.Params();
                    p.IsAllowMultiSelect = true;
                    p.IsMultiQtyView = false;

                    fbProduct.Parms = p;
                }
            }
            else
            {
                if (informal)
                {
                    if (fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                    {
                        ProductInformalFindWindow.Params p = new ProductInformalFindWindow.Params();
                        p.IsAllowMultiSelect = true;
                        p.IsMultiQtyView = false;

                        fbProduct.Parms = p;
                    }
                }
                else
                {
                    if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                    {
                        ProductFindWindow.Params p = new ProductFindWindow.Params();
                        p.IsAllowMultiSelect = true;
                        p.IsMultiQtyView = false;

                        fbProduct.Parms = p;
                    }
                }
            }
        }

        #region [ SLinker 관련 ]

        private void btnMakeSlip_Click(object sender, RoutedEventArgs e)
        {
            // Uses the input right of the production slip screen, not a right of this screen.
            if (!GVar.Auth.CheckAuth("MakeSlipManageUC_NORMAL", DbObject.AuthorityType.INPUT, false, true, true))
            {
                return;
            }

            // Accepts pending edits in the upper table. The null-conditional call allows a click
            // before any query.
            m_dtTable?.AcceptChanges();
            m_MakeListCnt = 0;

            if (!MakeListValid()) return;

            // The confirmation says that rows with zero quantity or no product information are
            // left out. MakeListOutDet enforces the product part with an error row.
            if (MsgBox.ShowYesNo("정말 선택한 자료에 한해 생선처리를 하시겠습니까?" + "\n" + "※생산 수량이 0 이거나 상품정보가 없는 건은 제외됩니다.", "생산처리") == MessageBoxResult.No)
            {
                return;
            }

            MakeListOut();
        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            // Cancelling production needs the delete right of the production slip screen.
            if (!GVar.Auth.CheckAuth("MakeSlipManageUC_NORMAL", DbObject.AuthorityType.DEL, false, true, true))
            {
                return;
            }

            MakeDel();
        }

        #endregion [ SLinker 관련 ]

        #region [ 상단 그리드 관련 ]

        //화살표키 이벤트
        private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            // Changes reported without a routed event are ignored, so the current row and the
            // lower grid keep their state.
            if (e.RoutedEvent == null)
            {
                return;
            }

            var nDRV = e.NewItem as System.Data.DataRowView;

            // With no row item, the current row is cleared but the lower grid is not reloaded.
            if (nDRV == null)
            {
                m_dtRowMst = null;
                return;
            }

            m_dtRowMst = nDRV.Row;
            RefreshSheet_Det();
        }

        #endregion [ 상단 그리드 관련 ]

        #region [ 함수 영역 ]

        /// <summary>
        /// Builds a WHERE clause from the filters and loads lot headers joined with lot details
        /// from the MES database. It adds the processing columns, sets them from the main
        /// database's link table, applies the processed filter and binds the result to the upper
        /// grid.
        /// </summary>
        private void RefreshSheet()
        {
            var _SQLWhere = string.Empty;

            _SQLWhere = " WHERE 1 = 1";
            // Dates are compared as text with the dashes removed, so a picked YYYY-MM-DD becomes
            // YYYYMMDD to match dealdate.
            _SQLWhere += " AND a.dealdate BETWEEN '" + this.dtpDate.Text1.Replace("-", "") + "' AND '" + this.dtpDate.Text2.Replace("-", "") + "'";
            //거래처 찾기 연동
            if (fbCustomers.ResultMutiCode == "" || fbCustomers.ResultMutiCode == null)
            {
                if (!fbCustomers.Code.Equals(string.Empty) && fbCustomers.Code != null) _SQLWhere += string.Format(" AND a.ccode = {0}", GMod.ConvertToInt(fbCustomers.Code));
            }
            else
            {
                // The multi-selection result is appended straight after the column name, so it
                // must carry its own operator and values.
                _SQLWhere += string.Format(" AND a.ccode {0}", fbCustomers.ResultMutiCode);
            }

            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                // A single product code must be empty or numeric, because int.Parse throws
                // otherwise. A code of 0 or less falls through to matching the typed name.
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                {
                    _SQLWhere = _SQLWhere + " AND b.pcode = " + fbProduct.Code;
                }
                else if (fbProduct.Text != string.Empty)
                {
                    // LIKE is used with no added wildcards, so the name matches exactly unless the
                    // user types % or _. Backslashes and single quotes are doubled before they go
                    // into the literal.
                    _SQLWhere = _SQLWhere + " AND b.pname LIKE '" + fbProduct.Text.Replace("\\", "\\\\").Replace("'", "''") + "'";
                }
            }
            else
            {
                _SQLWhere += string.Format(" AND b.pcode {0}", fbProduct.ResultMutiCode);
            }

            var _SQLQuery = string.Empty;

            _SQLQuery = "SELECT";
            _SQLQuery += " a.lidx,";
            _SQLQuery += " b.ldidx,";
            _SQLQuery += " a.seq, a.dealdate, a.mft_name,";
            _SQLQuery += " a.ccode, a.ccode_name,";
            _SQLQuery += " a.ord_no, a.line_name, a.dlvdate,";
            _SQLQuery += " a.remarks,";
            _SQLQuery += " b.lot_code, b.pcode, b.pname, b.bomtype_seq,";
            _SQLQuery += " b.make_dt_s, b.make_dt_e, b.real_make_qty, a.mj_sync_flag ";
            _SQLQuery += " FROM make_lot_m AS a";
            // The inner join hides lots that have no detail line and gives one row per detail
            // line, ordered by lot and then by line.
            _SQLQuery += " INNER JOIN make_lot_d AS b ON a.lidx = b.lidx";
            _SQLQuery += _SQLWhere;
            _SQLQuery += " ORDER BY a.lidx, b.ldidx";

            m_dtTable = GVar.Db_Mes.GetDataTable(_SQLQuery);

            if (m_dtTable != null)
            {
                // Adding a column with a default value fills the existing rows too, so every row
                // starts as unprocessed with a null make_midx until CheckSyncMain finds a link.
                var nColumn = new DataColumn("make_trans", typeof(string));

                nColumn.DefaultValue = "미처리";
                m_dtTable.Columns.Add(nColumn);

                var mColumn = new DataColumn("make_midx", typeof(string));

                mColumn.DefaultValue = DBNull.Value;
                m_dtTable.Columns.Add(mColumn);

                if (m_dtTable.Rows.Count > 0)
                {
                    WaitDialog waitDlg = new WaitDialog(this.Owner, "생산처리 매핑 점검중...");

                    var _AllMidx = "";

                    // Collects every row's lidx with a trailing comma. A lot with several detail
                    // lines repeats: lots 5 (two lines) and 7 give "5,5,7,", and CheckSyncMain
                    // trims the last comma.
                    for (int i = 0; i < m_dtTable.Rows.Count; i++)
                    {
                        var n = m_dtTable.Rows[i];
                        _AllMidx += GMod.ConvertToInt(n["lidx"].ToString()).ToString() + ",";
                    }

                    CheckSyncMain(_AllMidx);

                    // The marker changes are accepted so they do not count as pending edits.
                    m_dtTable.AcceptChanges();

                    waitDlg.Close();

                    // The filter runs after the mapping check because it selects on make_trans.
                    SearchTrans();
                }
            }

            // Binds even a null or empty table, so an empty result clears the grid before the
            // message appears.
            dataGrid1.ItemsSource = m_dtTable;

            if (m_dtTable == null || m_dtTable.Rows.Count == 0)
            {
                FloatMsg.Show(J3Main.Properties.Resources.MSG_ROWS_ZERO);
            }
        }

        //생산처리 미처리 냐 처리냐에 따라
        private void SearchTrans()
        {
            // For filter index 1 keeps only processed rows and for index 2 only unprocessed rows.
            // It builds a table of the same columns with Clone, imports the matching rows,
            // disposes the old table and stores a copy. Index 0 leaves m_dtTable as it is.
            System.Data.DataTable DT = null;

            string _SQLWhere = string.Empty;

            _SQLWhere = string.Empty;

            if (cmbMakeYn.SelectedIndex > 0)
            {
                _SQLWhere += "1 = 1";

                if (cmbMakeYn.SelectedIndex == 1)
                {
                    _SQLWhere += "AND make_trans = '처리'";
                }
                else if (cmbMakeYn.SelectedIndex == 2)
                {
                    _SQLWhere += "AND make_trans = '미처리'";
                }

                if (m_dtTable != null)
                {
                    if (m_dtTable.Rows.Count > 0)
                    {
                        DT = m_dtTable.Clone();
                        System.Data.DataRow[] getRows = m_dtTable.Select(_SQLWhere);
                        if (getRows.Length > 0)
                        {
                            for (int i = 0; i < getRows.Length; i++)
                            {
                                System.Data.DataRow newRow = getRows[i];
                                DT.ImportRow(newRow);
                            }
                        }
                    }

                    if (m_dtTable != null)
                    {
                        m_dtTable.Dispose();
                    }

                    m_dtTable = DT.Copy();
                }
            }
        }

        //DB에 Mapping이 안 되어 있을 수도 있음
        private void CheckSyncMain(string _AllMidx)
        {
            // Looks up the link table in the main database for the given lot numbers. A lot with a
            // link row gets that row's midx and the processed marker; any other lot gets the
            // unprocessed marker.
            if (_AllMidx == string.Empty)
            {
                return;
            }

            _AllMidx = _AllMidx.TrimEnd(new char[] { ',' }); ;

            var _SQLQuery = string.Empty;

            System.Data.DataTable _DataTable = null;

            _SQLQuery = "SELECT a.midx, a.lidx";
            _SQLQuery += " FROM mes_make_link AS a";
            _SQLQuery += " WHERE";
            _SQLQuery = _SQLQuery + " a.lidx IN (" + _AllMidx + ")";

            _DataTable = GVar.Db.GetDataTable(_SQLQuery);

            // A failed lookup leaves every row with the column defaults, which already read as
            // unprocessed.
            if (_DataTable == null)
            {
                return;
            }

            foreach (System.Data.DataRow n in m_dtTable.Rows)
            {
                if (_DataTable == null)
                {
                    n["make_trans"] = "미처리";
                }
                else if (_DataTable.Rows.Count <= 0)
                {
                    n["make_trans"] = "미처리";
                }
                else
                {
                    // When a lot has several link rows, only the first one's midx is used.
                    var _nRows = _DataTable.Select($"lidx={n["lidx"].ToString()}");

                    if (_nRows.Count() > 0)
                    {
                        n["make_midx"] = _nRows[0]["midx"];
                        n["make_trans"] = "처리";
                    }
                    else
                    {
                        n["make_trans"] = "미처리";
                    }
                }
            }
        }

        //하단 그리드 내역 보기
        private void RefreshSheet_Det()
        {
            // Clears the old BOM rows first, so an early return leaves the lower grid empty and
            // not showing the previous lot.
            if (m_dtTableDet != null)
            {
                m_dtTableDet.Clear();
            }

            if (m_dtRowMst == null)
            {
                return;
            }

            // Returns when there is no detail line to match; ConvertToInt gives 0 for this.
            if (GMod.ConvertToInt(m_dtRowMst["ldidx"].ToString()) == 0)
            {
                return;
            }

            var sbSqlQuery = new System.Text.StringBuilder();
            var _SQLQuery = string.Empty;

            sbSqlQuery.Clear();
            sbSqlQuery.Append("SELECT");
            sbSqlQuery.Append(" a.bidx, a.ldidx, a.bom_ccode, a.bom_qty, a.real_bom_qty, a.bom_lotcode");
            sbSqlQuery.Append(" FROM make_bom_d AS a");
            sbSqlQuery.Append($" WHERE a.ldidx = {GMod.ConvertToInt(m_dtRowMst["ldidx"].ToString())}");
            sbSqlQuery.Append(" ORDER BY a.bidx");

            _SQLQuery = sbSqlQuery.ToString();

            if (m_dtTableDet != null)
            {
                m_dtTableDet.Dispose();
            }

            // BOM lines come from the MES database. Product names come from the main database in
            // SetDetProdInfo.
            m_dtTableDet = GVar.Db_Mes.GetDataTable(_SQLQuery);

            if (m_dtTableDet == null)
            {
                return;
            }

            if (m_dtTableDet != null)
            {
                var newColumn1 = new DataColumn("pcode1", typeof(string));
                newColumn1.DefaultValue = DBNull.Value;
                m_dtTableDet.Columns.Add(newColumn1);

                // BOM lines whose bom_ccode has no product keep this default text, and the other
                // two added columns stay null.
                var newColumn2 = new DataColumn("pname", typeof(string));
                newColumn2.DefaultValue = "연결된 상품 없음";
                m_dtTableDet.Columns.Add(newColumn2);

                var newColumn3 = new DataColumn("pnorm", typeof(string));
                newColumn3.DefaultValue = DBNull.Value;
                m_dtTableDet.Columns.Add(newColumn3);

                // Builds a distinct list of material codes: codes 12, 12 and 30 give "12,30". With
                // no BOM rows the list is empty and no product lookup runs.
                var bom_ccode = string.Join(",", m_dtTableDet.AsEnumerable().Select(row => GMod.ConvertToInt(row["bom_ccode"].ToString()).ToString()).Distinct());

                if (bom_ccode != "")
                {
                    SetDetProdInfo(bom_ccode);
                }
            }

            // Sets bidx as the primary key before binding.
            GVar.Db.CreateTablePrimaryKey(m_dtTableDet, "bidx");

            dataGrid2.ItemsSource = m_dtTableDet;
        }

        //bom 품목의 정보 찾기
        private void SetDetProdInfo(string _sPcode)
        {
            var sbSqlQuery = new System.Text.StringBuilder();
            sbSqlQuery.Clear();
            sbSqlQuery.Append("SELECT");
            sbSqlQuery.Append(" a.code, a.code1, a.name, a.norm");
            sbSqlQuery.Append("  FROM product_m AS a");
            sbSqlQuery.AppendFormat(" WHERE a.code IN({0})", _sPcode);

            System.Data.DataTable _AllDataTable;

            var _SQLQuery = sbSqlQuery.ToString();

            _AllDataTable = GVar.Db.GetDataTable(_SQLQuery);

            if (_AllDataTable == null)
            {
                return;
            }

            if (_AllDataTable.Rows.Count == 0)
            {
                return;
            }

            foreach (System.Data.DataRow n in _AllDataTable.Rows)
            {
                System.Data.DataRow[] getDataRows = m_dtTableDet.Select($"bom_ccode = {n["code"]}");

                if (getDataRows.Length > 0)
                {
                    for (int i = 0; i < getDataRows.Length; i++)
                    {
                        getDataRows[i]["pcode1"] = n["code1"];
                        getDataRows[i]["pname"] = n["name"];
                        getDataRows[i]["pnorm"] = n["norm"];
                        getDataRows[i].AcceptChanges();
                    }
                }
            }
        }

        //생산테이블 확인 혹시 몰라서
        private bool MakeListValid()
        {
            if (m_dtTable == null)
            {
                System.Windows.MessageBox.Show("검색된 생산자료내역이 없습니다.", J3Main.Properties.Resources.Str01055);
                return false;
            }

            if (this.dataGrid1.SelectedItems.Count == 0)
            {
                System.Windows.MessageBox.Show("생산처리할 내역을 선택하여 주십시오.", J3Main.Properties.Resources.Str01055);
                return false;
            }

            if (this.dataGrid1.SelectedItems.Count > 0)
            {
                foreach (var nRow in this.dataGrid1.SelectedItems)
                {
                    var row = ((DataRowView)nRow).Row;

                    if (GMod.ConvertToDouble(row["real_make_qty"].ToString()) != 0)
                    {
                        if (row["mj_sync_flag"].ToString() == "1" && row["make_midx"].ToString() == "")
                        {
                            m_MakeListCnt += 1;
                        }
                    }
                }
            }

            if (m_MakeListCnt == 0)
            {
                System.Windows.MessageBox.Show("생산처리할 자료가 없습니다.", J3Main.Properties.Resources.Str01055);
                return false;
            }

            return true;
        }

        //실제 생산처리하는 것, 생산처리에 대한 세팅값 세팅하기.
        private void MakeListOut()
        {
            string _ProgressText = "";
            double _ProgressMaxValue = 0;
            int _MakeEndCnt = 0;
            int _MakeListCnt = 0;

            var dlg = new MesLinkOrderToMakeDialog();
            dlg.Owner = this.Owner;
            dlg.m_iOcode = GVar.LoginUser.OfficeCode;

            if (dlg.ShowDialog() == true)
            {
                var _destDate = dlg.ResultDate;
                var _scode_In = dlg.ResultStorehouseCode_In;
                var _scode_Out = dlg.ResultStorehouseCode_Out;

                SetProdTable();
                SetCustTable();

                m_dtTable_Err.Clear();

                _ProgressText = "생산처리중...";
                // The progress maximum is the whole selection but only eligible rows advance it.
                // With 10 rows selected and 4 eligible, the bar stops at 4 of 10.
                _ProgressMaxValue = double.Parse(dataGrid1.SelectedItems.Count.ToString());
                _MakeEndCnt = 0;
                _MakeListCnt = 0;

                var pDialog = new ProgressDialog();
                pDialog.Show(this.Owner, _ProgressText, _ProgressMaxValue);

                if (dataGrid1.SelectedItems.Count > 0)
                {
                    foreach (var nRow in dataGrid1.SelectedItems)
                    {
                        var row = ((DataRowView)nRow).Row;

                        // The processing loop checks the same conditions as MakeListValid, so the
                        // lots it handles are the ones that were counted.
                        if (GMod.ConvertToDouble(row["real_make_qty"].ToString()) != 0 && row["mj_sync_flag"].ToString() == "1" && row["make_midx"].ToString() == "")
                        {
                            pDialog.Increase();

                            _MakeListCnt++;

                            if (MakeListOutDet(row, _destDate, _scode_In, _scode_Out))
                            {
                                _MakeEndCnt += 1;
                            }
                        }
                    }
                }

                pDialog.Close();

                // Success is judged by this batch's own counters: every row that was tried must
                // have returned true.
                if (_MakeListCnt == _MakeEndCnt)
                {
                    FloatMsg.Show($"※ 처리대상 {m_MakeListCnt.ToString()}건 중 {_MakeEndCnt.ToString()}건 성공",this);
                    return;
                }
                else
                {
                    ShowErrDataTable($"※ 처리대상 {_MakeListCnt.ToString()}건 중 {_MakeEndCnt.ToString()}건 성공");
                    return;
                }
            }
        }

        //실제 생산처리 하는 것
        private bool MakeListOutDet(DataRow _nRow, DateTime _destDate, int _scode_In, int _scode_Out)
        {
            DataRow _nRow_Prod = null;

            var _pcode = string.Empty;
            var _ccode = string.Empty;

            var _nPackQty = 0;
            var _nBowlPackQty = 0;
            var _real_make_qty_Cal = 0.0;

            double ea = 0.0D;
            double bowl = 0.0D;
            double box = 0.0D;

            double tot_price = 0.0D;

            _pcode = _nRow["pcode"].ToString();

            if (_pcode == "")
            {
                SetErrDataTable(_nRow, $"상품코드[{_nRow["pcode"].ToString()}]에 대한 상품정보를 가져오지 못했습니다.");
                return false;
            }

            var _getDataRows_prod = m_dtTable_Prod.Select(string.Format(" code = {0}", _pcode));

            // Both a missing product and a duplicate product are reported, since exactly one row
            // is needed for the office.
            if (_getDataRows_prod.Length != 1)
            {
                SetErrDataTable(_nRow, $"상품코드[{_nRow["pcode"].ToString()}]에 대한 상품정보를 가져오지 못했습니다.");
                return false;
            }

            _nRow_Prod = _getDataRows_prod[0];

            _ccode = _nRow["ccode"].ToString();

            // A lot with no customer skips this check and is saved with customer 0 further down.
            if (_ccode != "")
            {
                if (m_dtTable_Cust.Select(string.Format(" code = {0}", _ccode)).Length != 1)
                {
                    SetErrDataTable(_nRow, $"거래처코드[{_nRow["ccode"].ToString()}]에 대한 거래처정보를 가져오지 못했습니다.");
                    return false;
                }
            }

            _nPackQty = GMod.ConvertToInt(_nRow_Prod["packqty"].ToString());
            _nBowlPackQty = GMod.ConvertToInt(_nRow_Prod["bowlpackqty"].ToString());
            _real_make_qty_Cal = GMod.ConvertToDouble(_nRow["real_make_qty"].ToString());

            // Gets the box, bowl and each quantities from the real quantity and the product's
            // packqty and bowlpackqty values.
            GMod.CalculateQtyToBox(_real_make_qty_Cal, _nPackQty, _nBowlPackQty, out box, out bowl, out ea);

            DbObject.ProductTable.GetMakePrice(GVar.Db, (int)_nRow["pcode"], GVar.LoginUser.OfficeCode);

            var _MakeMstTable = new DbObject.MakeListMstTable(GVar.Db, BomMode.JEONG);
            var _MakeMstRow = _MakeMstTable.GetEmptyDataTable();
            var _nRow_MakeMst = _MakeMstTable.GetNewRow(_MakeMstRow);

            _nRow_MakeMst["dealdate"] = _destDate.ToString("yyyy-MM-dd");
            _nRow_MakeMst["ocode"] = GVar.LoginUser.OfficeCode;
            _nRow_MakeMst["scode"] = _scode_In;

            if (_ccode == "")
            {
                _nRow_MakeMst["ccode"] = 0;
            }
            else
            {
                _nRow_MakeMst["ccode"] = _nRow["ccode"];
            }

            _nRow_MakeMst["pcode"] = _nRow["pcode"];

            // Line code and all cost, defect, recycle, type and mode fields are fixed values. With
            // badqty at 0, the price division below divides by the real quantity.
            _nRow_MakeMst["line_code"] = 1;

            _nRow_MakeMst["qty_box"] = box;
            _nRow_MakeMst["qty_bowl"] = bowl;
            _nRow_MakeMst["qty_ea"] = ea;
            _nRow_MakeMst["qty"] = _real_make_qty_Cal;
            _nRow_MakeMst["pcucost"] = 0;
            _nRow_MakeMst["pccost"] = 0;
            _nRow_MakeMst["badqty"] = 0;
            _nRow_MakeMst["recyleqty"] = 0;
            _nRow_MakeMst["maketype"] = 0;
            _nRow_MakeMst["makemode"] = 0;

            // The lot code goes into lot_code only when lot management is on. mes_lot_code always
            // keeps the MES lot code.
            if (GVar.ConfigDB.AddonLotManage)
            {
                _nRow_MakeMst["lot_code"] = _nRow["lot_code"];
            }

            _nRow_MakeMst["mes_lot_code"] = _nRow["lot_code"];
            _nRow_MakeMst["mes_mft_name"] = _nRow["mft_name"];
            _nRow_MakeMst["mes_line_name"] = _nRow["line_name"];
            _nRow_MakeMst["data_creator"] = GVar.LoginUser.UserCode;
            _nRow_MakeMst["data_updater"] = GVar.LoginUser.UserCode;

            // A failed validation or insert returns false without adding a row to the error table.
            if (!_MakeMstTable.IsValidInput(SaveMode.ADDNEW, _nRow_MakeMst)) return false;
            if (!_MakeMstTable.InsertRow(_nRow_MakeMst)) return false;

            // Reads midx from the inserted row, so InsertRow must have filled it. int.Parse throws
            // if it is empty.
            InsertMakeDetail(int.Parse(_nRow_MakeMst["midx"].ToString()), _nRow, _scode_Out);

            // Totals quantity times price over the material lines just inserted. IFNULL gives 0
            // when none were written.
            var sSQLQuery = "SELECT IFNULL(SUM(a.qty * a.price),0) AS tot_price FROM makelist_d AS a WHERE a.midx = " + int.Parse(_nRow_MakeMst["midx"].ToString());

            tot_price = double.Parse(GVar.Db.ExecuteScalar(sSQLQuery));

            sSQLQuery = "UPDATE makelist_m SET";
            // The unit price is total material cost divided by good quantity: 1200 over qty 40
            // with badqty 0 gives 30.
            sSQLQuery = sSQLQuery + " price = (" + tot_price + " / (qty - badqty))";
            sSQLQuery += " WHERE";
            sSQLQuery = sSQLQuery + " midx = " + int.Parse(_nRow_MakeMst["midx"].ToString());

            GVar.Db.ExecuteNonQuerySilent(sSQLQuery);

            // When the link cannot be saved, the header is read back and deleted so the lot stays
            // unprocessed.
            if (!InsertMesLink(_nRow_MakeMst, _nRow))
            {
                SetErrDataTable(_nRow, "MES 연결정보를 저장하지 못했습니다.");
                var dtDel = GVar.Db.GetDataTable("SELECT a.* FROM makelist_m AS a WHERE a.midx = @midx", new System.Data.Common.DbParameter[] { GVar.Db.CreateDbParameter("@midx", _nRow_MakeMst["midx"]) });
                if (dtDel != null && dtDel.Rows.Count == 1) _MakeMstTable.DeleteRow_New(dtDel.Rows[0], false);
                return false;
            }

            return true;
        }

        //JM에 mes와 연결 되었다는 표시하기
        private bool InsertMesLink(System.Data.DataRow _MakeRow, System.Data.DataRow _MesRow)
        {
            string sSQLQuery = string.Empty;

            sSQLQuery = "INSERT INTO `mes_make_link` (`midx`, `lidx`) VALUES (";
            sSQLQuery = sSQLQuery + " " + _MakeRow["midx"].ToString();
            sSQLQuery = sSQLQuery + " , " + GMod.ConvertToInt(_MesRow["lidx"].ToString());
            sSQLQuery += ")";

            if (GVar.Db.ExecuteNonQuery(sSQLQuery) < 0) return false;

            //make_lot_m의 mj_sync_flag를 2로 변경
            MesMainUpdate(_MesRow["lidx"].ToString(), 2);

            _MesRow["make_midx"] = _MakeRow["midx"];
            _MesRow["make_trans"] = "처리";
            _MesRow["mj_sync_flag"] = 2;
            _MesRow.AcceptChanges();

            return true;
        }

        /// <summary>
        /// Sets mj_sync_flag on the MES lot header: 2 after production and 1 after cancellation.
        /// The result of the update is not checked.
        /// </summary>
        private void MesMainUpdate(string _sIidx, int _iType)
        {
            string sSQLQuery = string.Empty;

            sSQLQuery = "UPDATE make_lot_m AS a";
            sSQLQuery += " SET";
            sSQLQuery = sSQLQuery + " a.mj_sync_flag = " + _iType;
            sSQLQuery += " WHERE";
            sSQLQuery = sSQLQuery + " a.lidx = " + GMod.ConvertToInt(_sIidx);

            GVar.Db_Mes.ExecuteNonQuery(sSQLQuery);
        }

        //상세 원료 불러와서 저장 하기
        private void InsertMakeDetail(int _iMidx, DataRow _nRow, int _scode_Out)
        {
            var _Det_sqlBuilder = new System.Text.StringBuilder();
            var _Det_gridDataTable = new System.Data.DataTable();

            _Det_sqlBuilder.Clear();
            _Det_sqlBuilder.Append("SELECT");
            _Det_sqlBuilder.Append(" a.bidx, a.ldidx, a.bom_ccode, a.bom_qty, a.real_bom_qty, a.bom_lotcode");
            _Det_sqlBuilder.Append(" FROM make_bom_d AS a");
            _Det_sqlBuilder.Append($" WHERE a.ldidx = {GMod.ConvertToInt(_nRow["ldidx"].ToString())}");
            _Det_sqlBuilder.Append(" ORDER BY a.bidx");

            var _SQLQuery = _Det_sqlBuilder.ToString();
            _Det_gridDataTable = GVar.Db_Mes.GetDataTable(_SQLQuery);

            if (_Det_gridDataTable == null)
            {
                return;
            }

            if (_Det_gridDataTable != null)
            {
                var newColumn1 = new DataColumn("pcode", typeof(string));
                newColumn1.DefaultValue = DBNull.Value;
                _Det_gridDataTable.Columns.Add(newColumn1);

                var newColumn2 = new DataColumn("pcode1", typeof(string));
                newColumn2.DefaultValue = DBNull.Value;
                _Det_gridDataTable.Columns.Add(newColumn2);

                var newColumn3 = new DataColumn("pname", typeof(string));
                newColumn3.DefaultValue = DBNull.Value;
                _Det_gridDataTable.Columns.Add(newColumn3);

                var newColumn4 = new DataColumn("pnorm", typeof(string));
                newColumn4.DefaultValue = DBNull.Value;
                _Det_gridDataTable.Columns.Add(newColumn4);

                var newColumn5 = new DataColumn("buyprice", typeof(double));
                newColumn5.DefaultValue = 0;
                _Det_gridDataTable.Columns.Add(newColumn5);

                var newColumn6 = new DataColumn("ptype", typeof(string));
                newColumn6.DefaultValue = DBNull.Value;
                _Det_gridDataTable.Columns.Add(newColumn6);

                // mj_lot_yn exists only with lot management on, matching the column that
                // SetProdTable selects.
                if (GVar.ConfigDB.AddonLotManage)
                {
                    var newColumn7 = new DataColumn("mj_lot_yn", typeof(bool));
                    newColumn7.DefaultValue = 0;
                    _Det_gridDataTable.Columns.Add(newColumn7);
                }
            }

            if (_Det_gridDataTable.Rows.Count > 0)
            {
                foreach (System.Data.DataRow nRow in _Det_gridDataTable.Rows)
                {
                    // A material must match exactly one product of the office; otherwise the else
                    // branch records an error and returns.
                    var _nRow_mats = m_dtTable_Prod.Select(string.Format(@"code = {0}", nRow["bom_ccode"]));

                    if (_nRow_mats.Length == 1)
                    {
                        foreach (var _nRow_mat in _nRow_mats)
                        {
                            nRow["pcode"] = _nRow_mat["code"];
                            nRow["pcode1"] = _nRow_mat["code1"];
                            nRow["pname"] = _nRow_mat["name"];
                            nRow["pnorm"] = _nRow_mat["norm"];
                            nRow["buyprice"] = _nRow_mat["buyprice"];
                            nRow["ptype"] = _nRow_mat["ptype"];

                            if (GVar.ConfigDB.AddonLotManage)
                            {
                                nRow["mj_lot_yn"] = _nRow_mat["mj_lot_yn"];
                            }

                            nRow.AcceptChanges();
                        }
                    }
                    else
                    {
                        SetErrDataTable(_nRow, $"상품코드[{nRow["bom_ccode"].ToString()}] 원재료에 대한 상품정보를 가져오지 못했습니다." + "\n" + "해당 원재료는 처리 제외됩니다.");
                        return;
                    }
                }

                for (int i = 0; i < _Det_gridDataTable.Rows.Count; i++)
                {
                    var nRow_Det = _Det_gridDataTable.Rows[i];

                    //배합된 원료만 되는건지 해당 원료들은 다 처리 제외인지 체크
                    if (nRow_Det["pcode"].ToString() != "")
                    {
                        InsertMakeDetail_Det(_iMidx, nRow_Det, _scode_Out);
                    }
                }
            }
        }

        //해당 원료에 대해 저장하기
        private void InsertMakeDetail_Det(int _iMidx, System.Data.DataRow nRow_Det, int _scode_Out)
        {
            //상품 원가 <- BOM에서 가져오기 품목 재고 입력시
            double _dbl = 0;
            _dbl = DbObject.BomListTable.GetCost(nRow_Det["pcode"].ToString(), int.Parse(nRow_Det["ptype"].ToString()), 1, 0);

            if (_dbl == 0)
            {
                //BOM에 정보가 없을 때 매입원가 사용
                _dbl = (double)nRow_Det["buyprice"];
            }

            var _MakeMatTable = new DbObject.MakeListDetTable(GVar.Db, BomMode.JEONG);

            var _MakeMatRow = _MakeMatTable.GetEmptyDataTable();
            // The empty row table gets extra columns so the row can carry the MES material lot
            // code and, with lot management on, the lot flag.
            var newColumn7 = new DataColumn("bom_lotcode", typeof(string));
            newColumn7.DefaultValue = DBNull.Value;
            _MakeMatRow.Columns.Add(newColumn7);

            if (GVar.ConfigDB.AddonLotManage)
            {
                var newColumn8 = new DataColumn("mj_lot_yn", typeof(bool));
                newColumn8.DefaultValue = DBNull.Value;
                _MakeMatRow.Columns.Add(newColumn8);
            }

            var _nRow_MakeMat = _MakeMatTable.GetNewRow(_MakeMatRow);

            _nRow_MakeMat["midx"] = _iMidx;
            _nRow_MakeMat["pcode"] = nRow_Det["pcode"];
            _nRow_MakeMat["ocode"] = GVar.LoginUser.OfficeCode;
            _nRow_MakeMat["scode"] = _scode_Out;
            // unitqty takes the planned BOM quantity and qty takes the actual quantity used.
            _nRow_MakeMat["unitqty"] = nRow_Det["bom_qty"];
            _nRow_MakeMat["qty"] = nRow_Det["real_bom_qty"];
            _nRow_MakeMat["price"] = _dbl;
            _nRow_MakeMat["bom_lotcode"] = nRow_Det["bom_lotcode"];

            if (GVar.ConfigDB.AddonLotManage)
            {
                _nRow_MakeMat["mj_lot_yn"] = nRow_Det["mj_lot_yn"];
            }

            _nRow_MakeMat["data_creator"] = GVar.LoginUser.UserCode;
            _nRow_MakeMat["data_updater"] = GVar.LoginUser.UserCode;

            // An invalid line is skipped without a row in the error table.
            if (!_MakeMatTable.IsValidInput(SaveMode.ADDNEW, _nRow_MakeMat))
            {
                return;
            }

            _MakeMatTable.InsertRow(_nRow_MakeMat, null, true);
        }

        //상품 select 하는 곳
        private void SetProdTable()
        {
            string sSQLQuery = string.Empty;

            m_dtTable_Prod = null;

            sSQLQuery = @"SELECT a.code, a.code1, a.code2, a.name, a.norm, a.packqty, a.bowlpackqty, b.buyprice, a.ptype";

            if (GVar.ConfigDB.AddonLotManage)
            {
                sSQLQuery += ", a.mj_lot_yn";
            }

            sSQLQuery += @" FROM product_m AS a";
            sSQLQuery += @" INNER JOIN product_d AS b ON a.code = b.pcode";
            sSQLQuery += @" WHERE";
            sSQLQuery = sSQLQuery + " b.ocode = " + GVar.LoginUser.OfficeCode;

            m_dtTable_Prod = GVar.Db.GetDataTable(sSQLQuery);
        }

        //생선 원재료 처리 전 상대처도 확인 하기
        private void SetCustTable()
        {
            string sSQLQuery = string.Empty;

            m_dtTable_Cust = null;

            sSQLQuery = "SELECT a.code FROM customers AS a GROUP BY a.code";

            m_dtTable_Cust = GVar.Db.GetDataTable(sSQLQuery);
        }

        #region [ 생산취소처리 ]

        /// <summary>
        /// Clears earlier errors, validates, asks for confirmation and cancels each selected row
        /// that has a make_midx. Rows without one are skipped and do not advance the progress bar.
        /// Results are reported the same way as in MakeListOut.
        /// </summary>
        private void MakeDel()
        {
            m_dtTable_Err.Clear();

            if (!MakeDelValid()) return;

            if (MsgBox.ShowYesNo("정말 선택한 생산처리한 내역을" + "\n" + "취소처리 하시겠습니까?" + "\n\n" + "생산처리 전 자료는 건너뜁니다.", "생산취소처리") == MessageBoxResult.No)
            {
                return;
            }

            double _ProgressMaxValue = double.Parse(this.dataGrid1.SelectedItems.Count.ToString());
            int _MakeDelEndCnt = 0;
            int _MakeDelListCnt = 0;

            var pDialog = new ProgressDialog();
            pDialog.Show(this.Owner, "생산처리취소중...", _ProgressMaxValue);

            if (this.dataGrid1.SelectedItems.Count > 0)
            {
                foreach (var nRow in this.dataGrid1.SelectedItems)
                {
                    var row = ((DataRowView)nRow).Row;

                    if (row["make_midx"].ToString() != "")
                    {
                        pDialog.Increase();

                        _MakeDelListCnt++;

                        if (MakeDel(row))
                        {
                            _MakeDelEndCnt += 1;
                        }
                    }
                }
            }
            pDialog.Close();
            if (_MakeDelListCnt == _MakeDelEndCnt)
            {
                // After a full success, focus returns to the upper grid.
                FloatMsg.Show($"※ 처리대상 {_MakeDelListCnt.ToString()}건 중 {_MakeDelEndCnt.ToString()}건 성공",this);
                dataGrid1.Focus();
                return;
            }
            else
            {
                ShowErrDataTable($"※ 처리대상 {_MakeDelListCnt.ToString()}건 중 {_MakeDelEndCnt.ToString()}건 성공");
                return;
            }
        }

        /// <summary>
        /// Passes only when a query has run, rows are selected and at least one selected row has a
        /// make_midx.
        /// </summary>
        private bool MakeDelValid()
        {
            int _iCnt = 0;

            if (m_dtTable == null)
            {
                System.Windows.MessageBox.Show("검색된 생산자료가 없습니다.", J3Main.Properties.Resources.Str01055);
                return false;
            }

            if (this.dataGrid1.SelectedItems.Count == 0)
            {
                System.Windows.MessageBox.Show("취소할 생산자료를 선택하여 주십시오.", J3Main.Properties.Resources.Str01055);
                return false;
            }

            _iCnt = 0;

            if (this.dataGrid1.SelectedItems.Count > 0)
            {
                foreach (var nRow in this.dataGrid1.SelectedItems)
                {
                    var row = ((DataRowView)nRow).Row;

                    if (row["make_midx"].ToString() != "")
                    {
                        _iCnt += 1;
                    }
                }
            }

            if (_iCnt == 0)
            {
                System.Windows.MessageBox.Show("[생산처리취소]를 처리할 자료가 없습니다.", J3Main.Properties.Resources.Str01055);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reverses one production record. It checks that the record still exists and that its deal
        /// date is after the last closing date. It checks that no shipment used its lot, then
        /// deletes it and the link row and sets the MES flag back to 1. It also resets the grid
        /// row.
        /// </summary>
        private bool MakeDel(DataRow _nRow)
        {
            string _SQLQuery = string.Empty;
            int _iMidx = GMod.ConvertToInt(_nRow["make_midx"].ToString());
            System.Data.DataTable dt = null;

            _SQLQuery = @"SELECT a.*";
            _SQLQuery += @" FROM makelist_m AS a";
            _SQLQuery += @" WHERE";
            _SQLQuery = _SQLQuery + " a.midx = " + _iMidx;

            dt = GVar.Db.GetDataTable(_SQLQuery);

            if (dt == null)
            {
                SetErrDataTable(_nRow, "생산처리한 자료가 없습니다.");
                return false;
            }

            if (dt.Rows.Count == 0)
            {
                SetErrDataTable(_nRow, "생산처리한 자료가 없습니다.");
                return false;
            }

            // A deal date on or before the last closing date is refused, because a compare result
            // of 0 or less means not later.
            if (DateTime.Compare((DateTime)dt.Rows[0]["dealdate"], GVar.ConfigDB.LastClosingDate) <= 0)
            {
                SetErrDataTable(_nRow, "마감된 자료는 삭제불가");
                return false;
            }

            var _dbTable = new DbObject.MakeListMstTable(GVar.Db, BomMode.JEONG);

            if (!_dbTable.IsValidDelete_LotManage(dt.Rows[0]["midx"].ToString()))
            {
                SetErrDataTable(_nRow, "해당 로트번호로 출고된 내역이 존재, 취소불가");
                return false;
            }

            if (!_dbTable.DeleteRow_New(dt.Rows[0], false))
            {
                SetErrDataTable(_nRow, "마감된 자료는 삭제불가");
                return false;
            }

            _SQLQuery = "DELETE FROM mes_make_link";
            _SQLQuery += " WHERE";
            _SQLQuery = _SQLQuery + " midx = " + _iMidx;

            GVar.Db.ExecuteNonQuerySilent(_SQLQuery);

            //make_lot_m의 mj_sync_flag를 1로 변경
            MesMainUpdate(_nRow["lidx"].ToString(), 1);

            _nRow["make_trans"] = "미처리";
            // An empty string and DBNull both read as "" through ToString, so the checks for
            // make_midx treat this row as unprocessed again.
            _nRow["make_midx"] = "";
            _nRow["mj_sync_flag"] = 1;
            _nRow.AcceptChanges();

            return true;
        }

        #endregion [ 생산처리취소 ]

        /// <summary>
        /// The error row's midx column holds the MES lot number lidx, not a production record
        /// number.
        /// </summary>
        private void SetErrDataTable(DataRow _nRow, string _sMsg)
        {
            DataRow nRow = m_dtTable_Err.NewRow();

            nRow["midx"] = _nRow["lidx"].ToString();
            nRow["msg"] = _sMsg;

            m_dtTable_Err.Rows.Add(nRow);
        }

        /// <summary>
        /// Opens the shared error dialog on this window's error table, with the batch summary as
        /// its headline.
        /// </summary>
        private void ShowErrDataTable(string _sMsg)
        {
            var dlg = new SLinkerErrDialog(13);
            dlg.m_dtTable = m_dtTable_Err;
            dlg.m_TotalMsg = _sMsg;
            dlg.Owner = this.Owner;
            dlg.ShowDialog();
        }

        #endregion [ 함수 영역 ]


    }
}
