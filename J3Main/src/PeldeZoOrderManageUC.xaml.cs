/*
 * Runs a screen that lists orders from the peldezo_order table, shows whether each order is linked
 * to a sale line or a sale-order line, and lets the user create or remove those links and ship or
 * cancel orders. RefreshSheet builds a query from the filter controls and appends link-status
 * columns, which CheckSyncMain fills from peldezo_sync_sale and peldezo_sync_sale_ord. SearchTrans
 * can then narrow the rows in memory, and AddSubTotal adds group totals after the grid is bound.
 * The link, unlink, ship and cancel actions each validate the grid selection first and then loop
 * over the selected non-subtotal rows, writing to the database and to the in-memory DataRow.
 * Failures are collected in m_dtTable_Err and shown by ShowErrDataTable. m_dtTable is replaced on
 * every refresh and shared by all these paths, and ship and cancel open a connection through
 * ModTrieBankConn before their loop and close it afterwards.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using J3Main.DbObject;
using J3Main.BaseClasses;
using J3Main.Modules;
using DevExpress.Xpf.Grid;

namespace J3Main
{
    /// <summary>
    /// PeldeZoOrderManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class PeldeZoOrderManageUC : MdiChildCommon
    {
        // 그리드 데이터 테이블


        private System.Data.DataTable m_dtTable;

        // 화면 몇 그리드 환경설정 파일에 대한 내 컨피그 매니저 접근자

        private IConfigManager m_cfgForm;
        /// <summary>
        /// Grid layout settings, looked up from the form config's ID in the constructor; InitSpread
        /// hands them to dataGrid1.SetMjStyle.
        /// </summary>
        private IConfigManager m_cfgGrid;
        /// <summary>
        /// Per-row error list for the link, unlink, ship and cancel runs. It is null until
        /// Window_Loaded copies the empty layout from ModShopLinker.GetSLErrEmptyTable. Each run
        /// clears it at the start, SetErrDataTable appends to it, and ShowErrDataTable displays it
        /// when a run ends with errors.
        /// </summary>
        private System.Data.DataTable m_dtTable_Err;

        // 찾기설정 폼
        private FindSetupWindow m_FindSetupWindow;

        /// <summary>
        /// Form and grid configs are read here, before Window_Loaded, because LoadedCommon and the
        /// restored combo indexes need m_cfgForm. The find-setup window gets its own config, keyed
        /// by the form ID plus _FindSetup, so its column choices are stored apart from the form's
        /// values.
        /// </summary>
        public PeldeZoOrderManageUC()
        {
            InitializeComponent();

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup", 1));
            // The error table stays null until Window_Loaded runs, so every action that calls
            // m_dtTable_Err.Clear() depends on the screen having finished loading.
            m_dtTable_Err = null;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load step fails, the window closes and returns before any control,
            // grid or find column is set up.
            if (!LoadedCommon(m_cfgForm))
            {
                Close();
                return;
            }

            // RefreshSheet's SQL range, the print header, the collect prompt and TrieBankCollect
            // all read the range from Text1 and Text2 of this picker.
            dtpDate.ToDay();

            // Each filter combo restores its saved index and falls back to 0 when nothing is
            // stored; Int32.Parse throws if the stored text is not a number. The SelectionChanged
            // handlers return early when RemovedItems is empty, as it is when a combo goes from no
            // selection to its first one.
            cmbSaleYn.SelectedIndex = System.Int32.Parse(m_cfgForm.GetValue("cmbSaleYn", "0"));
            cmbOrdYn.SelectedIndex = System.Int32.Parse(m_cfgForm.GetValue("cmbOrdYn", "0"));
            cmbShipYn.SelectedIndex = System.Int32.Parse(m_cfgForm.GetValue("cmbShipYn", "0"));
            cmbCancelYn.SelectedIndex = System.Int32.Parse(m_cfgForm.GetValue("cmbCancelYn", "0"));

            InitSpread();

            #region 찾기설정폼 설정
            // Registers the columns the find box can search: a.ORA_SLIP_NO is compared by equality
            // and the others with LIKE. RefreshSheet asks GetSQL for a condition over these only
            // when txtFind has text and SelCount is above zero. The a. prefix must match the
            // peldezo_order alias in RefreshSheet's FROM clause.
            m_FindSetupWindow.AddN("a.ORA_SLIP_NO", "주문전표번호", FindSetupWindow.OperatorType.EQUAL, true);
            m_FindSetupWindow.AddA("a.PROD_CD", "상품코드", FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("a.SHOP_CD", "매장코드", FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow.AddA("a.SHOP_NM", "매장명", FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow.AddA("a.RM", "비고", FindSetupWindow.OperatorType.LIKE, false);

            m_FindSetupWindow.LoadRecentSetting();

            // The find window shares this screen's owner; Window_Closing closes it explicitly.
            m_FindSetupWindow.Owner = this.Owner;
            #endregion

            // Copy gives this screen its own error table with the shared empty layout, so clearing
            // and filling it does not affect the table that ModShopLinker returns.
            m_dtTable_Err = ModShopLinker.GetSLErrEmptyTable().Copy();

            // The sort combo is filled in code. Its indexes 0, 1 and 2 are the values that
            // RefreshSheet's ORDER BY and AddSubTotal's grouping both switch on, so reordering
            // these entries changes both.
            List<KeyValuePair<int, string>> cbSource = new List<KeyValuePair<int, string>>();
            cbSource.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str02441));
            cbSource.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str00908));
            cbSource.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str01339));
            cmbOrderBy.ItemsSource = cbSource;
            // The sort choice is restored from its own config key, which
            // cmbOrderBy_SelectionChanged writes back whenever the user changes it.
            cmbOrderBy.SelectedIndex = System.Int32.Parse(m_cfgForm.GetValue("타이어뱅크주문관리_정렬구분", "0"));
        }

        private void InitSpread()
        {
            // Applies the saved grid config and gives the three quantity columns OptQtyDecNum
            // decimal places. Footer sums are added only for ORD_QTY and APPLY_QTY, so jqty
            // (current stock from stock_current) is formatted but not totalled.
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW | MjDataGrid.MjDataGridStyle.VIEW);
            dataGrid1.SetColumnTypeNumber("ORD_QTY", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("APPLY_QTY", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("jqty", GVar.ConfigDB.OptQtyDecNum);

            // 総合計
            dataGrid1.AddTotalSummary("ORD_QTY", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
            dataGrid1.AddTotalSummary("APPLY_QTY", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The find window is closed by hand because it is a separate window and is not a child of
        /// this control. ClosingCommon then stores the form settings, and the grid saves its own
        /// layout.
        /// </summary>
        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            m_FindSetupWindow.Close();
            ClosingCommon(m_cfgForm);
            this.dataGrid1.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Function keys act only when no modifier is held, so for example Shift+F5 passes
            // through. F2 collect, F3 ship, F4 unlink, F5 query, F6 update, F7 print, F8 Excel, F9
            // link to sales, F10 link to orders, Esc close. PerformClick runs the button's own
            // click handler, so the same checks apply as for a mouse click, and Handled keeps the
            // key away from the focused control.
            switch (e.Key)
            {
                case Key.F2:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnPeldeZo);
                        e.Handled = true;
                    }
                    break;
                case Key.F3:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnTireShip);
                        e.Handled = true;
                    }
                    break;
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
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnTireUpdate);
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
                case Key.F9:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnSaleLink);
                        e.Handled = true;
                    }
                    break;
                case Key.F10:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnOrderLink);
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



        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing requires the (GV)PrintYn authority. The printout carries the screen title,
            // the current date range as (Text1~Text2) above the header, and the login office name,
            // and it is always landscape.
            if (!GVar.Auth.GetValue("(GV)PrintYn", DbObject.AuthorityType.VIEW_OR_USE, false, true))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }

            MjDataGridPrintContent pc = new MjDataGridPrintContent();
            string strHeader = string.Empty;

            pc.Header.Title = this.Title;

            pc.IsUseHeaderTop(0);
            pc.Header_Top.CenterText = "(" + dtpDate.Text1 + "~" + dtpDate.Text2 + ")";
            pc.Header.LeftText = GVar.LoginUser.OfficeName;

            pc.IsLandscape = true;

            dataGrid1.PrintDialog(pc);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // The wait cursor covers the whole refresh, including the link lookup in CheckSyncMain
            // and the in-memory filtering.
            this.Cursor = Cursors.Wait;
            RefreshSheet();
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Rebuilds m_dtTable from peldezo_order using the filters, adds the link status, applies
        /// the sale and order filters, then binds and subtotals.
        /// </summary>
        private void RefreshSheet()
        {
            // Filters are appended to a WHERE 1 = 1 base, so each optional condition can start
            // with AND no matter which others are present.
            string strSql = string.Empty;
            string strWhere = string.Empty;

            strWhere = " WHERE 1 = 1";

            // Dashes are stripped from both ends of the picker's range so the comparison with
            // OUT_EX_DATE uses the yyyyMMdd form, e.g. 2-digit-month text such as yyyy-03-01
            // becomes yyyy0301.
            strWhere += " AND a.OUT_EX_DATE BETWEEN '" + dtpDate.Text1.Replace("-", "") + "' AND '" + dtpDate.Text2.Replace("-", "") + "'";

            // For the ship and cancel combos, index 0 adds no condition, 1 keeps rows whose flag
            // is 1, and 2 keeps rows whose flag is 0.
            if (cmbShipYn.SelectedIndex == 1)
            {
                strWhere += " AND a.APPLY_YN = 1";
            }
            else if (cmbShipYn.SelectedIndex == 2)
            {
                strWhere += " AND a.APPLY_YN = 0";
            }


            if (cmbCancelYn.SelectedIndex == 1)
            {
                strWhere += " AND a.CANCEL_YN = 1";
            }
            else if (cmbCancelYn.SelectedIndex == 2)
            {
                strWhere += " AND a.CANCEL_YN = 0";
            }


            // The find condition is added only when there is text and at least one column is
            // ticked in the find window. GetSQL builds it from the text and receives
            // OptSearchSpaceCut as given.
            if (txtFind.Text != string.Empty && m_FindSetupWindow.SelCount() > 0)
                strWhere += " AND (" + m_FindSetupWindow.GetSQL(txtFind.Text, false, GVar.ConfigDB.OptSearchSpaceCut) + ")";



            // OUT_EX_DATE is returned twice: formatted as yyyy-MM-dd for display and subtotal
            // grouping, and raw as OUT_EX_DATE_REAL. SHOP_NM falls back to the customer's
            // comp_name and then to an empty string. An APPLY_DT of 0000-00-00 comes back as null.
            strSql = "SELECT";
            strSql += " a.midx, a.HD_SHOP_CD, a.ORA_SLIP_NO,";
            strSql += " DATE_FORMAT(a.OUT_EX_DATE,'%Y-%m-%d') AS OUT_EX_DATE, a.ORD_QTY, a.OUT_EX_DATE as OUT_EX_DATE_REAL,";
            strSql += " a.PROD_CD,";
            strSql += " IFNULL(p.code1, '') AS pcode1, IFNULL(p.name, '') AS pname, IFNULL(p.norm, '') AS pnorm, a.SHOP_CD,";
            strSql += " IFNULL(a.SHOP_NM, IFNULL(c.comp_name, '')) AS SHOP_NM, a.ORA_INS_DT, a.INS_ID, a.INS_DT,";
            strSql += " a.UPD_ID, a.UPD_DT, a.RM, a.APPLY_YN, a.SLIP_NO, a.CANCEL_YN,";
            strSql += " a.data_created, a.data_creator, a.data_updated, a.data_updater";
            strSql += " , s.qty AS jqty";
            strSql += " , a.APPLY_QTY, a.RM_APPLY";
            strSql += " ,  case when a.APPLY_DT = '0000-00-00' then null else a.APPLY_DT end as APPLY_DT";

            // Every join is LEFT, so an order still appears when its product, customer or stock
            // row is missing. Product and customer are matched on their code2 columns. Stock is
            // limited to the login office and scode 1, so jqty shows that quantity or null.
            strSql += " FROM peldezo_order AS a";
            strSql += " LEFT JOIN product_m AS p ON a.PROD_CD = p.code2";
            strSql += " LEFT JOIN customers AS c ON a.SHOP_CD = c.code2";
            strSql += string.Format(" LEFT JOIN stock_current AS s ON p.code = s.pcode AND s.ocode={0} AND s.scode={1}",
                                                                    GVar.LoginUser.OfficeCode, 1);
            strSql += strWhere;

            strSql += " ORDER BY";

            // Sort order follows cmbOrderBy: 0 sorts by shop, 1 by product and 2 by ship date.
            // AddSubTotal groups by matching columns for the same index.
            if (cmbOrderBy.SelectedIndex == 0)
            {
                //매장별
                strSql += " a.SHOP_NM, a.OUT_EX_DATE, a.ORA_SLIP_NO, p.name, p.norm, p.code";
            }
            else if (cmbOrderBy.SelectedIndex == 1)
            {
                //상품별
                strSql += " p.name, p.norm, p.code, a.OUT_EX_DATE, a.SHOP_NM, a.ORA_SLIP_NO";
            }
            else if (cmbOrderBy.SelectedIndex == 2)
            {
                //출하일자별
                strSql += " a.OUT_EX_DATE, a.SHOP_NM, a.ORA_SLIP_NO, p.name, p.norm, p.code";
            }


            // GetDataTable can return null. In that case no columns are added, the grid is bound
            // to null, and the method returns before subtotals are built.
            m_dtTable = GVar.Db.GetDataTable(strSql);
            if (m_dtTable != null)
            {
                // Eight string columns are appended to hold link state. sale_trans and order_trans
                // default to 미처리, so every row starts unlinked. The midx, seq and date columns
                // start as DBNull until CheckSyncMain or a later link fills them. Because
                // DBNull.ToString() is an empty string, the action loops treat a row as unlinked
                // when sale_midx or ord_midx reads as "".
                DataColumn DataColumn1 = new DataColumn("sale_trans", typeof(string));
                DataColumn1.DefaultValue = "미처리";
                m_dtTable.Columns.Add(DataColumn1);

                DataColumn DataColumn2 = new DataColumn("sale_midx", typeof(string));
                DataColumn2.DefaultValue = DBNull.Value;
                m_dtTable.Columns.Add(DataColumn2);

                DataColumn DataColumn3 = new DataColumn("sale_seq", typeof(string));
                DataColumn3.DefaultValue = DBNull.Value;
                m_dtTable.Columns.Add(DataColumn3);

                DataColumn DataColumn4 = new DataColumn("order_trans", typeof(string));
                DataColumn4.DefaultValue = "미처리";
                m_dtTable.Columns.Add(DataColumn4);

                DataColumn DataColumn5 = new DataColumn("ord_midx", typeof(string));
                DataColumn5.DefaultValue = DBNull.Value;
                m_dtTable.Columns.Add(DataColumn5);

                DataColumn DataColumn6 = new DataColumn("ord_seq", typeof(string));
                DataColumn6.DefaultValue = DBNull.Value;
                m_dtTable.Columns.Add(DataColumn6);

                DataColumn DataColumn7 = new DataColumn("sale_dt", typeof(string));
                DataColumn7.DefaultValue = DBNull.Value;
                m_dtTable.Columns.Add(DataColumn7);

                DataColumn DataColumn8 = new DataColumn("order_dt", typeof(string));
                DataColumn8.DefaultValue = DBNull.Value;
                m_dtTable.Columns.Add(DataColumn8);

                // The link lookup and the sale/order filter are skipped on an empty result. This
                // guarantees that SearchTrans only ever runs on a table with rows.
                if (m_dtTable.Rows.Count > 0)
                {
                    WaitDialog dlgWait = new WaitDialog(this.Owner, "매출/주문 매핑 점검중...");

                    // Builds one comma-terminated id list for a single IN query: rows with midx 5,
                    // 8 and 12 give 5,8,12, which CheckSyncMain trims to 5,8,12.
                    string AllMidx = "";

                    for (int i = 0; i < m_dtTable.Rows.Count; i++)
                    {
                        DataRow _nRow = m_dtTable.Rows[i];
                        AllMidx = AllMidx + _nRow["midx"].ToString() + ",";
                    }

                    CheckSyncMain(AllMidx);
                    // AcceptChanges makes the link values just written the row's original state. A
                    // later RejectChanges in dataview_CellValueChanged reverts to these values
                    // rather than to the bare defaults.
                    m_dtTable.AcceptChanges();

                    dlgWait.Close();

                    // SearchTrans may replace m_dtTable with a filtered copy, so the grid is bound
                    // only after it has run.
                    SearchTrans();
                }
            }

            // The grid is bound even when the query failed, which empties it; subtotals are added
            // only when a table exists.
            dataGrid1.ItemsSource = m_dtTable;
            if (m_dtTable == null)
                return;
            AddSubTotal();

            // m_dtTable is not null at this point.
            if (m_dtTable.Rows.Count == 0)
            {
                MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO);
            }
        }

        private void CheckSyncMain(string _AllMidx)
        {
            // An empty list means there are no rows, so no query runs. Otherwise one UNION ALL
            // query reads both sync tables and tags each result row as 'sale' or 'order'. This
            // takes one round trip for the whole result, compared with one query per row per table
            // in CheckSyncSale and CheckSyncOrd.
            if (_AllMidx == string.Empty)
            {
                return;
            }

            // Removes the trailing comma left by RefreshSheet's loop so the IN list is valid.
            _AllMidx = _AllMidx.TrimEnd(',');

            string strSql = string.Empty;
            DataTable dtSearch = null;

            // dealdate is replaced by '' when null, so sale_dt and order_dt receive an empty
            // string instead of DBNull when a sync row has no date.
            strSql = "SELECT 'sale' AS part, a.midx, a.seq, a.midx_tire";
            strSql += " , IFNULL(a.dealdate, '') AS dealdate";
            strSql += " FROM peldezo_sync_sale AS a";
            strSql += " WHERE";
            strSql += " a.midx_tire IN (" + _AllMidx + ")";


            strSql += " UNION ALL ";

            strSql += "SELECT 'order' AS part, b.midx, b.seq, b.midx_tire";
            strSql += " , IFNULL(b.dealdate, '') AS dealdate";
            strSql += " FROM peldezo_sync_sale_ord AS b";
            strSql += " WHERE";
            strSql += " b.midx_tire IN (" + _AllMidx + ")";

            dtSearch = GVar.Db.GetDataTable(strSql);

            // If the query fails, every row keeps its column defaults: both statuses stay 미처리 and
            // no link keys are set.
            if (dtSearch == null)
            {
                return;
            }

            // Each grid row is matched in memory with DataTable.Select on part and midx_tire. midx
            // goes into the filter unquoted, so it must be numeric.
            foreach (DataRow _nRow in m_dtTable.Rows)
            {
                if (dtSearch == null)
                {
                    _nRow["sale_trans"] = "미처리";
                    _nRow["order_trans"] = "미처리";
                }
                else if (dtSearch.Rows.Count <= 0)
                {
                    _nRow["sale_trans"] = "미처리";
                    _nRow["order_trans"] = "미처리";
                }
                else
                {
                    //매출
                    DataRow[] rows = dtSearch.Select(string.Format("part='sale' AND midx_tire={0}",_nRow["midx"].ToString()));
                    // When several sync rows point at the same order, only the first match
                    // supplies midx, seq and date; the same applies to the order side below.
                    if (rows.Count() > 0)
                    {
                        _nRow["sale_midx"] = rows[0]["midx"];
                        _nRow["sale_seq"] = rows[0]["seq"];
                        _nRow["sale_trans"] = "처리";
                        _nRow["sale_dt"] = rows[0]["dealdate"];
                    }
                    else
                    {
                        _nRow["sale_trans"] = "미처리";
                    }

                    //주문
                    DataRow[] rows2 = dtSearch.Select(string.Format("part='order' AND midx_tire={0}", _nRow["midx"].ToString()));
                    if (rows2.Count() > 0)
                    {
                        _nRow["ord_midx"] = rows2[0]["midx"];
                        _nRow["ord_seq"] = rows2[0]["seq"];
                        _nRow["order_trans"] = "처리";
                        _nRow["order_dt"] = rows2[0]["dealdate"];
                    }
                    else
                    {
                        _nRow["order_trans"] = "미처리";
                    }
                }
            }
        }

        private void CheckSyncSale(DataRow _nRow)
        {
            // Single-row form of the sale lookup. It writes the first match's midx and seq as
            // strings and sets sale_trans to 처리, or sets 미처리 when nothing matches. Unlike
            // CheckSyncMain it leaves sale_dt alone, and a failed query leaves the row untouched.
            string strSql = string.Empty;
            DataTable dtSearch = null;

            strSql = "SELECT a.midx, a.seq, a.midx_tire";
            strSql += " FROM peldezo_sync_sale AS a";
            strSql += " WHERE";
            strSql += " a.midx_tire = " + _nRow["midx"].ToString();

            dtSearch = GVar.Db.GetDataTable(strSql);

            if (dtSearch == null)
                return;

            if (dtSearch.Rows.Count > 0)
            {
                _nRow["sale_midx"] = dtSearch.Rows[0]["midx"].ToString();
                _nRow["sale_seq"] = dtSearch.Rows[0]["seq"].ToString();
                _nRow["sale_trans"] = "처리";
            }
            else
            {
                _nRow["sale_trans"] = "미처리";
            }
        }

        private void CheckSyncOrd(DataRow _nRow)
        {
            // Order-side twin of CheckSyncSale. It reads peldezo_sync_sale_ord and fills ord_midx,
            // ord_seq and order_trans the same way, without setting order_dt.
            string strSql = string.Empty;
            DataTable dtSearch = null;

            strSql = "SELECT a.midx, a.seq, a.midx_tire";
            strSql += " FROM peldezo_sync_sale_ord AS a";
            strSql += " WHERE";
            strSql += " a.midx_tire = " + _nRow["midx"].ToString();

            dtSearch = GVar.Db.GetDataTable(strSql);

            if (dtSearch == null)
                return;

            if (dtSearch.Rows.Count > 0)
            {
                _nRow["ord_midx"] = dtSearch.Rows[0]["midx"].ToString();
                _nRow["ord_seq"] = dtSearch.Rows[0]["seq"].ToString();
                _nRow["order_trans"] = "처리";
            }
            else
            {
                _nRow["order_trans"] = "미처리";
            }
        }

        private void SearchTrans()
        {
            // Applies the sale and order link filters in memory, because link status is not in the
            // SQL result but comes from CheckSyncMain. With both combos at 0 nothing changes.
            DataTable dt1 = null;

            string strWhere = string.Empty;
            strWhere = string.Empty;

            // Index 1 selects 처리 and index 2 selects 미처리. When both combos are set, the two
            // conditions are joined with OR, so a row is kept when either its sale status or its
            // order status matches.
            if (cmbSaleYn.SelectedIndex > 0 || cmbOrdYn.SelectedIndex > 0)
            {
                strWhere += "1 = 1";

                if (cmbSaleYn.SelectedIndex == 0 && cmbOrdYn.SelectedIndex == 1)
                {
                    strWhere += "AND order_trans = '처리'";
                }
                else if (cmbSaleYn.SelectedIndex == 0 && cmbOrdYn.SelectedIndex == 2)
                {
                    strWhere += "AND order_trans = '미처리'";
                }
                else if (cmbSaleYn.SelectedIndex == 1 && cmbOrdYn.SelectedIndex == 0)
                {
                    strWhere += "AND sale_trans = '처리'";
                }
                else if (cmbSaleYn.SelectedIndex == 1 && cmbOrdYn.SelectedIndex == 1)
                {
                    strWhere += "AND (sale_trans = '처리' or order_trans = '처리') ";
                }
                else if (cmbSaleYn.SelectedIndex == 1 && cmbOrdYn.SelectedIndex == 2)
                {
                    strWhere += "AND (sale_trans = '처리' or order_trans = '미처리') ";
                }
                else if (cmbSaleYn.SelectedIndex == 2 && cmbOrdYn.SelectedIndex == 0)
                {
                    strWhere += "AND sale_trans = '미처리'";
                }
                else if (cmbSaleYn.SelectedIndex == 2 && cmbOrdYn.SelectedIndex == 1)
                {
                    strWhere += "AND (sale_trans = '미처리' or order_trans = '처리') ";
                }
                else if (cmbSaleYn.SelectedIndex == 2 && cmbOrdYn.SelectedIndex == 2)
                {
                    strWhere += "AND (sale_trans = '미처리' or order_trans = '미처리') ";
                }


                if (m_dtTable != null)
                {
                    if (m_dtTable.Rows.Count > 0)
                    {
                        // Matching rows are imported into a Clone, which has the columns but no
                        // rows. The old table is then disposed and replaced by a copy of the
                        // result, and RefreshSheet binds that copy. The caller runs this only when
                        // m_dtTable has rows, so dt1 is always created before Copy.
                        dt1 = m_dtTable.Clone();
                        DataRow[] rows = m_dtTable.Select(strWhere);
                        if (rows.Length > 0)
                        {
                            for (int i = 0; i < rows.Length; i++)
                            {
                                DataRow _nRow = rows[i];
                                dt1.ImportRow(_nRow);

                            }
                        }
                    }

                    if (m_dtTable != null)
                        m_dtTable.Dispose();

                    m_dtTable = dt1.Copy();
                }
            }
        }

        /// <summary>
        /// Both link buttons share Trans. The flag chooses the sale tables (true, the default) or
        /// the sale-order tables (false).
        /// </summary>
        private void btnSaleLink_Click(object sender, RoutedEventArgs e) {
            Trans();
        }

        private void btnOrderLink_Click(object sender, RoutedEventArgs e) {
            Trans(false);
        }

        /// <summary>
        /// Each filter combo saves its index and reruns the query through btnQuery, so the wait
        /// cursor is shown. The RemovedItems check skips a first selection, and the Items check
        /// skips changes while the combo is empty.
        /// </summary>
        private void cmbSaleYn_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || cmbSaleYn.Items.Count == 0)
                return;

            m_cfgForm.SetValue("cmbSaleYn", cmbSaleYn.SelectedIndex.ToString());
            ControlsUtil.PerformClick(btnQuery);
        }

        private void cmbOrdYn_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || cmbOrdYn.Items.Count == 0)
                return;

            m_cfgForm.SetValue("cmbOrdYn", cmbOrdYn.SelectedIndex.ToString());
            ControlsUtil.PerformClick(btnQuery);
        }

        private void cmbShipYn_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || cmbShipYn.Items.Count == 0)
                return;

            m_cfgForm.SetValue("cmbShipYn", cmbShipYn.SelectedIndex.ToString());
            ControlsUtil.PerformClick(btnQuery);
        }

        private void cmbCancelYn_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || cmbCancelYn.Items.Count == 0)
                return;

            m_cfgForm.SetValue("cmbCancelYn", cmbCancelYn.SelectedIndex.ToString());
            ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// The prompt shows the same range that TrieBankCollect sends, so the date range must be
        /// set before collecting. Only No cancels.
        /// </summary>
        private void btnPeldeZo_Click(object sender, RoutedEventArgs e)
        {
            string strMsg = string.Empty;

            strMsg = "정말 주문수집을 진행하시겠습니까?";
            strMsg += "\n\n주문수집기간은 검색조건 중 주문일자 항목을 따라갑니다.";
            strMsg += "\n\n주문수집기간 : " + dtpDate.Text1 + "~" + dtpDate.Text2;
            strMsg += "\n\n주문수집시간은 자료양에 따라 수분이상 소요 될 수 있습니다.";

            if (MessageBoxResult.No == MessageBox.Show(strMsg, Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes))
                return;

            TrieBankCollect();
        }


        /// <summary>
        /// Supplies display text for two unbound columns from the raw flags. APPLY_YN 0/1 becomes
        /// 미출하/출하, and CANCEL_YN 0/1 becomes 미처리/처리. DBNull or any other value shows as an empty
        /// string. Requests to set values are ignored through the IsGetData check.
        /// </summary>
        private void dataGrid1_CustomUnboundColumnData(object sender, DevExpress.Xpf.Grid.GridColumnDataEventArgs e)
        {
            if (!e.IsGetData)
                return;

            if (e.Column == col_APPLY_YN_NAME)
            {
                string strApplyYnName = string.Empty;

                if (e.GetListSourceFieldValue("APPLY_YN") != DBNull.Value)
                {
                    int APPLY_YN = Convert.ToInt32(e.GetListSourceFieldValue("APPLY_YN"));

                    if (APPLY_YN == 0)
                        strApplyYnName = "미출하";
                    else if (APPLY_YN == 1)
                        strApplyYnName = "출하";
                }

                e.Value = strApplyYnName;
            }

            if (e.Column == col_CANCEL_YN_NAME)
            {
                string strApplyYnName = string.Empty;

                if (e.GetListSourceFieldValue("CANCEL_YN") != DBNull.Value)
                {
                    int CANCEL_YN = Convert.ToInt32(e.GetListSourceFieldValue("CANCEL_YN"));

                    if (CANCEL_YN == 0)
                        strApplyYnName = "미처리";
                    else if (CANCEL_YN == 1)
                        strApplyYnName = "처리";
                }

                e.Value = strApplyYnName;
            }
        }

        /// <summary>
        /// Enter in the find box runs the same query as the query button.
        /// </summary>
        private void txtFind_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
            }
        }

        private void btnFindSetup_Click(object sender, RoutedEventArgs e) {
            this.m_FindSetupWindow.ShowDialog(btnFindSetup);
        }

        private void btnTireShip_Click(object sender, RoutedEventArgs e)
        {
            TrieBankShip();
        }

        private void btnTireCancel_Click(object sender, RoutedEventArgs e)
        {
            TrieBankCancle();
        }

        private void btnTireUpdate_Click(object sender, RoutedEventArgs e)
        {
        }

        #region 매출/주문 넘김 처리
        /// <summary>
        /// Steps in order: clear the error list, validate the selection, confirm, then ask
        /// ShopMallOrderToSaleDialog for the target date, date type and storehouse. Linking to
        /// orders puts the dialog into order mode through m_bOrdYn. Only selected non-subtotal rows
        /// with neither a sale link nor an order link are processed, so a row linked either way is
        /// skipped by both buttons.
        /// </summary>
        private void Trans(bool _bSaleYn = true) {
            m_dtTable_Err.Clear();

            //1.1 선택한 자료 유효성 점검
            if (!TransValid())
                return;

            string sMsg = string.Empty;

            if (_bSaleYn)
            {
                sMsg = "정말 선택한 주문자료를 천년매출로 처리하시겠습니까?" + "\n\n" + "이미 넘기 자료는 건너뜁니다";
            }
            else
            {
                sMsg = "정말 선택한 주문자료를 천년주문으로 처리하시겠습니까?" + "\n\n" + "이미 넘기 자료는 건너뜁니다";
            }

            if (MsgBox.ShowYesNo(sMsg,"주문처리" , false) == System.Windows.MessageBoxResult.No)
                return;

            DateTime destDate;
            int destdateType, iStoreHouseCode;

            ShopMallOrderToSaleDialog subForm = new ShopMallOrderToSaleDialog(false, true, true);
            subForm.Owner = this.Owner;

            if (!_bSaleYn)
            {
                subForm.m_bOrdYn = true;
            }

            subForm.m_iOcode = GVar.LoginUser.OfficeCode;
            // Nothing is linked unless the dialog returns true. Cancelling it after the
            // confirmation leaves the data as it was.
            if (subForm.ShowDialog() == true)
            {
                destDate = subForm.ResultDate;
                destdateType = subForm.ResultDateType;
                iStoreHouseCode = subForm.ResultStorehouseCode;

                double dRowCount = 0;
                int trCount = 0;
                int sCount = 0;

                // The progress maximum is the whole selection, but Increase is called only for
                // rows actually processed. The bar can stop short when linked or subtotal rows are
                // selected.
                dRowCount = double.Parse(dataGrid1.SelectedItems.Count.ToString());
                ProgressDialog dlgProg = new ProgressDialog();
                dlgProg.Show(this.Owner, "주문자료처리중...", dRowCount);
                if (dataGrid1.SelectedItems.Count > 0)
                {
                    foreach (object item in dataGrid1.SelectedItems)
                    {
                        DataRow _nRow = ((System.Data.DataRowView)item).Row;
                        if (GMod.ConvertToInt(_nRow["isSubTotal"]) < 1)
                        {
                            if (_nRow["sale_midx"].ToString() == "" && _nRow["ord_midx"].ToString() == "")
                            {
                                dlgProg.Increase();
                                sCount++;

                                // Trans_Main logs its own failures in m_dtTable_Err, so only
                                // successes are counted here. For example, 5 eligible rows with 2
                                // failures give sCount 5 and trCount 3 and open the error dialog.
                                if (Trans_Main(_nRow, destDate, destdateType, iStoreHouseCode,_bSaleYn))
                                    trCount++;
                            }
                        }
                    }
                }
                dlgProg.Close();

                // The error dialog appears only when some row logged an error; otherwise the
                // counts are shown as a floating message.
                if (m_dtTable_Err != null)
                {
                    if (m_dtTable_Err.Rows.Count > 0)
                    {
                        ShowErrDataTable("※ 처리대상 " + sCount.ToString() + "건 중 " + trCount.ToString() + "건 성공");
                    }
                    else
                    {
                        FloatMsg.Show("※ 처리대상 " + sCount.ToString() + "건 중 " + trCount.ToString() + "건 성공", this);
                    }
                }
                else
                {
                    FloatMsg.Show("※ 처리대상 " + sCount.ToString() + "건 중 " + trCount.ToString() + "건 성공", this);
                }
            }            
        }


        


        #region 밸리데이션
        private bool TransValid()
        {
            // Requires a loaded table, at least one selected row, and at least one unlinked
            // non-subtotal row. It stops at the first unlinked row whose SHOP_CD lacks exactly one
            // matching customer, so a customer problem halts the whole run before anything is
            // written. Product problems are found only per row later, in Trans_Main.
            int sCount = 0;

            if (m_dtTable == null)
            {
                MessageBox.Show("검색된 주문자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            if (dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show("[매출/주문 넘김] 처리할 주문자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            sCount = 0;
            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (object item in dataGrid1.SelectedItems)
                {
                    DataRow _nRow = ((System.Data.DataRowView)item).Row;
                    if (GMod.ConvertToInt(_nRow["isSubTotal"]) < 1)
                    {
                        if (_nRow["sale_midx"].ToString() == "" && _nRow["ord_midx"].ToString() == "")
                        {
                            if (GetCust_Valid(_nRow) == -1)
                            {
                                MessageBox.Show("주문번호: [" + _nRow["ORA_SLIP_NO"]?.ToString() + "]에 대한 천년거래처를 찾을 수 없습니다", Properties.Resources.Str01055);
                                return false;
                            }

                            sCount++;
                        }
                    }
                }
            }

            if (sCount == 0)
            {
                MessageBox.Show("매출/주문으로 처리할 자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            return true;
        }

        //존재하면 MIDX 가져오기
        private int GetCust_Valid(DataRow _nRow)
        {
            // Returns the customer code only when exactly one customers row has this code2. Zero
            // or several matches, or a failed query, give -1. The code column must parse as an
            // int.
            int iNidx = -1;
            string strSql = string.Empty;
            DataTable dtSearch = null;

            strSql = "SELECT a.code FROM customers AS a";
            strSql += " WHERE";
            strSql += " a.code2 = '" + SqlText(_nRow["SHOP_CD"]) + "'";

            dtSearch = GVar.Db.GetDataTable(strSql);

            if (dtSearch != null)
            {
                if (dtSearch.Rows.Count == 1)
                {
                    iNidx = int.Parse(dtSearch.Rows[0]["code"].ToString());
                }
            }

            return iNidx;
        }

        //존재하면 MIDX 가져오기
        private DataRow GetSync_Cust(DataRow _nRow)
        {
            // Reads the customer fields the export needs and aliases sale_price_no to price_no for
            // GetCustPrice. As in GetCust_Valid, only exactly one match returns a row; anything
            // else returns null.
            string strSql = string.Empty;
            DataRow dtRow = null;
            DataTable dtSearch = null;

            strSql = "SELECT a.code, a.code1, a.code2, a.ocode, a.comp_name, a.comp_alias, a.vattype, a.sale_price_no as price_no, 0 as synctype FROM customers AS a";
            strSql += " WHERE ";
            strSql += " a.code2 = '" + SqlText(_nRow["SHOP_CD"]) + "'";

            dtSearch = GVar.Db.GetDataTable(strSql);

            if (dtSearch == null)
                return null;

            if(dtSearch.Rows.Count == 1)
            {
                dtRow = dtSearch.Rows[0];
            }

            return dtRow;
        }

        //존재하면 MIDX 가져오기
        private DataRow GetSync_Prod(DataRow _nRow)
        {
            // The join to product_d is limited to the login office, so a product without a
            // product_d row for this office counts as missing. buyprice and ocode come from that
            // joined row. Exactly one match returns the row; otherwise the result is null.
            string strSql = string.Empty;
            DataRow dtRow = null;
            DataTable dtSearch = null;

            strSql = "SELECT a.code, a.code1, a.code2, a.name, a.norm, a.tax_yn, a.packqty, a.bowlpackqty, b.buyprice, b.ocode";
            strSql += " FROM product_m AS a";
            strSql += " INNER JOIN product_d AS b ON (a.code = b.pcode AND b.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";
            strSql += " WHERE ";
            strSql += " a.code2 = '" + SqlText(_nRow["PROD_CD"]) + "'";

            dtSearch = GVar.Db.GetDataTable(strSql);

            if (dtSearch == null)
                return null;

            if (dtSearch.Rows.Count == 1)
            {
                dtRow = dtSearch.Rows[0];
            }

            return dtRow;
        }
        #endregion 밸리데이션

        private bool Trans_Main(DataRow _nRow,DateTime _destDate, int _IDateType,int _scode,bool _bSaleYn) {
            // Resolves the customer and product for the order row, logs a message and returns
            // false if either is missing, then runs the sale or order path. The storehouse code
            // from the dialog is passed only to the sale path.
            DataRow _nRow_Cust = null;
            DataRow _nRow_Prod = null;

            #region 거래처찾기  
            _nRow_Cust = GetSync_Cust(_nRow);
            if(_nRow_Cust == null)
            {
                SetErrDataTable(_nRow,"매장코드: [" + _nRow["SHOP_CD"].ToString() + "]에 대한 천년거래처를 찾을 수 없습니다.");
                return false;
            }
            #endregion 거래처찾기

            #region 제품찾기        
            _nRow_Prod = GetSync_Prod(_nRow);
            if (_nRow_Prod == null)
            {
                SetErrDataTable(_nRow, "상품코드: [" + _nRow["PROD_CD"].ToString() + "]에 대한 천년상품을 찾을 수 없습니다.");
                return false;
            }
            #endregion 제품찾기

            if(_bSaleYn)
            {
                #region 매출자료 생성
                this.Cursor = Cursors.Wait;
                if (!TransSaleMain(_nRow, _destDate, _IDateType, _scode, _nRow_Cust, _nRow_Prod))
                {
                    this.Cursor = Cursors.Arrow;
                    return false;
                }
                this.Cursor = Cursors.Arrow;
                #endregion 매출자료 생성
            }
            else
            {
                #region 주문자료 생성
                this.Cursor = Cursors.Wait;
                if (!TransOrdMain(_nRow, _destDate, _IDateType, _nRow_Cust, _nRow_Prod))
                {
                    this.Cursor = Cursors.Arrow;
                    return false;
                }
                this.Cursor = Cursors.Arrow;
                #endregion 주문자료 생성
            }

            return true;
        }

        #region Trans_Sale
        private bool TransSaleMain(DataRow _nRow, DateTime _destDate, int _IDateType, int _sCode, DataRow _nRow_Cust, DataRow _nRow_Prod)
        {
            DateTime destDate;

            bool bUpdateYn = false;
            int iNidx = -1;

            //여기가 주문마감 일자
            if (_IDateType == 0)
            {
                destDate = _destDate;
            }
            else
            {
                destDate = _destDate;

            }

            DataRow _nRow_m = null;

            //일단 여기까지 가려면 주문번호 + 상품코드로 만든 매출/주문 매핑 테이블에 매칭된 매출 마스터 가 없다는 소리임.
            iNidx = GetSyncSaleOrdMastKey(_nRow, 0);       //매출

            SaleMstTable dbMst;
            DataTable dtMst;

            // A master already linked to the same ORA_SLIP_NO is reused, so the lines of one order
            // slip collect under one sale master; a new master is made only when none exists.
            // bUpdateYn records that the master already existed, so the rollback below runs only
            // for a master created in this call.
            if (iNidx == -1)
            {
                //매출 마스터번호가 없으면 매출 마스터 잡자

                dbMst = new SaleMstTable(GVar.Db, BizMode.SALE);
                // The new master row comes from an empty table with the sale master schema, so
                // GetNewRow can supply defaults before ExportToSaleMaster sets the fields and
                // inserts it.
                dtMst = GVar.Db.GetEmptyDataTable(dbMst.TableName);
                _nRow_m = dbMst.GetNewRow(dtMst);


                iNidx = ExportToSaleMaster(dbMst, _nRow_m, _nRow, destDate, _nRow_Cust["code"].ToString());
                if (iNidx == -1)
                {
                    SetErrDataTable(_nRow, "주문번호: [" + _nRow["ORA_SLIP_NO"].ToString() + "]자료 매출처리시 오류발생!");
                    //문제발생
                    return false;
                }
            }
            else
            {
                //매출 마스터번호가 있으면 그대로 사용 잡자
                bUpdateYn = true;



                // The existing master is reloaded so its midx is available for the detail row and
                // as InsertRow's master argument.
                _nRow_m = GVar.Db.GetDataRow("SELECT a.* FROM sale_m AS a WHERE a.midx = " + iNidx.ToString());
                if (_nRow_m == null)
                {
                    SetErrDataTable(_nRow, "주문번호: [" + _nRow["ORA_SLIP_NO"].ToString() + "]자료 매출처리시 오류발생!");
                    //문제발생
                    return false;
                }
            }

            SaleDetTable dbDet = null;
            DataTable dtDet = null;
            DataRow dtRowDet = null;

            dbDet = new SaleDetTable(GVar.Db, BizMode.SALE);
            dtDet = GVar.Db.GetEmptyDataTable(dbDet.TableName);
            dtRowDet = dbDet.GetNewRow(dtDet);

            if (!ExportToSaleDetail(_nRow, dtRowDet, _nRow_m, dbDet, _sCode, _nRow_Cust, _nRow_Prod, destDate))
            {
                SetErrDataTable(_nRow, "주문번호: [" + _nRow["ORA_SLIP_NO"].ToString() + "]자료 매출처리시 오류발생!");
                if (!bUpdateYn)
                {
                    // The rollback removes the master created above together with its sync rows,
                    // and only if it has no detail lines left. A failed detail on a reused master
                    // leaves that master and its other lines alone.
                    SaleDelRollBack(_nRow, iNidx);
                }
                //문제발생
                return false;
            }

            #region insert peldezo_sync_sale
            // Links the new detail line, by its midx and seq, to the order's midx in
            // peldezo_sync_sale. It also fills the grid row's sale link columns so the row shows
            // as linked without a refresh.
            InsertPeldeZoSyncSale(dtRowDet, _nRow);



            #endregion insert customers_trade_api_sale_order

            return true;
        }

        private int ExportToSaleMaster(TableBase _dbMst, DataRow _dtRowMst, DataRow _nRow_Sale, DateTime _destDate, string _sCCode)
        {
            // Fills the master with the chosen date, the customer code, the login office and user,
            // and the ORDER_EXPORT input type, then validates and inserts it. Any failure returns
            // -1. A validation failure also logs a message that includes LastInvalidErrMessage
            // when there is one.
            _dtRowMst["dealdate"] = _destDate;
            _dtRowMst["ccode"] = _sCCode;
            _dtRowMst["ocode"] = GVar.LoginUser.OfficeCode;
            _dtRowMst["input_type"] = DataInputPath.ORDER_EXPORT;
            _dtRowMst["remarks"] = "타이어뱅크 주문자료";
            _dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowMst["data_updater"] = GVar.LoginUser.UserCode;

            if (!_dbMst.IsValidInput(SaveMode.ADDNEW, _dtRowMst))
            {
                if (_dbMst.LastInvalidErrMessage != string.Empty)
                {
                    SetErrDataTable(_nRow_Sale, "주문번호 : [" + _nRow_Sale["ORA_SLIP_NO"].ToString() + "] 매출등록시 유효성점검실패[" + _dbMst.LastInvalidErrMessage + "]");
                }
                else
                {
                    SetErrDataTable(_nRow_Sale, "주문번호 : [" + _nRow_Sale["ORA_SLIP_NO"].ToString() + "] 매출등록시 유효성점검실패");
                }

                return -1;
            }

            // An InsertRow failure returns -1 without a message of its own, so the caller's
            // general message is the only log entry. On success the midx is read back from the row
            // after InsertRow.
            if (!_dbMst.InsertRow(_dtRowMst, true))
            {
                return -1;
            }
            return (int)_dtRowMst["midx"];
        }

        private bool ExportToSaleDetail(DataRow _nRow, DataRow _dtRowSaleDet, DataRow _dtRowSaleMst, TableBase _dbSaleDet, int _scode, DataRow _nRow_Cust, DataRow _nRow_Prod, DateTime _destDate)
        {
            // The price comes from FnPrice.GetCustPrice, using product, customer and office, the
            // target date, the customer's price number and the three prices from
            // ProductTable.GetAllPrices. The line total is the quantity times that price with no
            // discount, e.g. 4 × 25000 = 100000. GetPriceAmtVatByTotal then splits the total by
            // the product's tax type and the customer's VAT type and overwrites dUnitPrice along
            // with the supply and tax values.
            double dUnitPrice, dSupplyValue, dSurtaxValue;

            double dQty, dTotalValue, dDiscountValue;

            double dBoxQty = 0, dBowlQty = 0, dPieceQty = 0;
            int iPackq = 0, iBowlPackq = 0;

            #region 오더구할때 넘겨서 할수도있고, 매출구할때 넘겨서 할수도있는데 디비를 너무치는데?
            double[] prices = new double[3];
            prices = ProductTable.GetAllPrices(GVar.Db, int.Parse(_nRow_Prod["code"].ToString()), int.Parse(_nRow_Cust["ocode"].ToString()));
            #endregion

            //단가
            dQty = double.Parse(_nRow["APPLY_QTY"].ToString());
            dUnitPrice = FnPrice.GetCustPrice(GVar.Db, int.Parse(_nRow_Prod["code"].ToString()),
                                                                int.Parse(_nRow_Cust["code"].ToString()),
                                                                BizMode.SALE,
                                                                int.Parse(_nRow_Cust["ocode"].ToString()),
                                                                _destDate,
                                                                (int)_nRow_Cust["price_no"],
                                                                prices[0], prices[1], prices[2]);
            dDiscountValue = 0.0;
            dTotalValue = dQty * dUnitPrice - dDiscountValue;

            // 개별가격에 대한 부가세 계산
            TaxType productTaxType = (TaxType)Convert.ToSByte(_nRow_Prod["tax_yn"]);
            TaxCalculateType vatType = (TaxCalculateType)Convert.ToInt32(_nRow_Cust["vattype"]);
            FnPrice.GetPriceAmtVatByTotal(dTotalValue, dQty, productTaxType, vatType, out dUnitPrice, out dSupplyValue, out dSurtaxValue);



            // Pack sizes split the quantity into box, bowl and piece counts. When GVar.IsBowlUse
            // is off, the two-level overload is used and dBowlQty stays 0.
            iPackq = int.Parse(_nRow_Prod["packqty"].ToString());
            iBowlPackq = int.Parse(_nRow_Prod["bowlpackqty"].ToString());

            if (GVar.IsBowlUse)
                GMod.CalculateQtyToBox(dQty, iPackq, iBowlPackq, out dBoxQty, out dBowlQty, out dPieceQty);
            else
                GMod.CalculateQtyToBox(dQty, iPackq, out dBoxQty, out dPieceQty);


            #region 삽입
            // The detail points at the master's midx. The remarks embed ORA_SLIP_NO so the sale
            // line can be traced back to its order.
            _dtRowSaleDet["midx"] = _dtRowSaleMst["midx"];
            _dtRowSaleDet["pcode"] = _nRow_Prod["code"];
            _dtRowSaleDet["pname"] = _nRow_Prod["name"];
            _dtRowSaleDet["pnorm"] = _nRow_Prod["norm"];

            _dtRowSaleDet["qty"] = dQty;
            _dtRowSaleDet["price"] = dUnitPrice;
            _dtRowSaleDet["sup_amt"] = dSupplyValue;
            _dtRowSaleDet["vat"] = dSurtaxValue;
            _dtRowSaleDet["dc"] = dDiscountValue;
            _dtRowSaleDet["tot_amt"] = dTotalValue;
            _dtRowSaleDet["tax_type"] = _nRow_Prod["tax_yn"];

            _dtRowSaleDet["box_qty"] = dBoxQty;
            _dtRowSaleDet["bowl_qty"] = dBowlQty;
            _dtRowSaleDet["pce_qty"] = dPieceQty;
            _dtRowSaleDet["remarks"] = "타이어뱅크에서 넘어온 자료 [" + _nRow["ORA_SLIP_NO"].ToString() + "]";
            _dtRowSaleDet["scode"] = _scode;
            _dtRowSaleDet["input_type"] = DataInputPath.ORDER_EXPORT;
            _dtRowSaleDet["shop_type"] = (byte)0;
            _dtRowSaleDet["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowSaleDet["data_updater"] = GVar.LoginUser.UserCode;
            #endregion 삽입
            if (!_dbSaleDet.IsValidInput(SaveMode.ADDNEW, _dtRowSaleDet))
            {
                if (_dbSaleDet.LastInvalidErrMessage != string.Empty)
                {
                    SetErrDataTable(_nRow, "주문번호 : [" + _nRow["ORA_SLIP_NO"].ToString() + "] 매출등록시 유효성점검실패[" + _dbSaleDet.LastInvalidErrMessage + "]");
                }
                else
                {
                    SetErrDataTable(_nRow, "주문번호 : [" + _nRow["ORA_SLIP_NO"].ToString() + "] 매출등록시 유효성점검실패");
                }

                return false;
            }

            // InsertRow receives the master row together with the detail row. A false result is
            // reported by TransSaleMain's general message and starts its rollback.
            if (!_dbSaleDet.InsertRow(_dtRowSaleDet, _dtRowSaleMst, true, false))
            {
                return false;
            }

            return true;
        }

        private bool InsertPeldeZoSyncSale(DataRow _SaleRow, DataRow _nRow)
        {
            // The sync row's dealdate is today's date, not the date chosen in the dialog, and the
            // same text goes into sale_dt on the grid row. A negative ExecuteNonQuery result
            // returns false before the grid row is touched.
            string strSql = string.Empty;
            DateTime destDate = DateTime.Now;

            strSql = "INSERT INTO `peldezo_sync_sale` (`midx`, `seq`, `midx_tire`, `ORA_SLIP_NO`,  `dealdate`) VALUES (";
            strSql += _SaleRow["midx"]?.ToString();
            strSql += " ," + _SaleRow["seq"]?.ToString();
            strSql += " ," + _nRow["midx"]?.ToString();
            strSql += " , '" + SqlText(_nRow["ORA_SLIP_NO"]) + "'";
            strSql += " , '" + destDate.ToString("yyyy-MM-dd") + "'";
            strSql += ")";


            if (GVar.Db.ExecuteNonQuery(strSql) < 0)
            {
                return false;
            }

            // AcceptChanges keeps the new link values from showing as pending edits and makes them
            // the values RejectChanges would return to.
            _nRow["sale_midx"] = _SaleRow["midx"];
            _nRow["sale_seq"] = _SaleRow["seq"];
            _nRow["sale_trans"] = "처리";
            _nRow["sale_dt"] = destDate.ToString("yyyy-MM-dd");
            _nRow.AcceptChanges();

            return true;
        }

        private void SaleDelRollBack(DataRow _nRow, int _iNidx)
        {
            // Undoes a sale master created in this run after its detail failed. With no detail
            // lines listed, it deletes the master once sale_d is empty. Otherwise it deletes each
            // listed line and then the master when no lines remain. In both cases every
            // peldezo_sync_sale row for that master is removed.
            string strSql = string.Empty;
            bool DelYn = false;
            DataTable dtSearch = null;

            strSql = "SELECT b.midx, b.seq, a.dealdate, b.taxno";
            strSql += " FROM sale_m AS a";
            strSql += " INNER JOIN sale_d AS b ON a.midx = b.midx";
            strSql += " WHERE";
            strSql += " b.midx = " + _iNidx.ToString();

            dtSearch = GVar.Db.GetDataTable(strSql);

            if (dtSearch == null)
                return;

            if (dtSearch.Rows.Count == 0)
            {
                DelYn = true;
            }

            SaleMstTable dbMst = new SaleMstTable(GVar.Db, BizMode.SALE);
            SaleDetTable dbDet = new SaleDetTable(GVar.Db, BizMode.SALE);

            if (DelYn)
            {
                if (GVar.Db.GetRowCount("sale_d", "midx = " + _iNidx.ToString()) == 0)
                {
                    dbMst.DeleteEmptyMaster(_iNidx);
                }

                strSql = "DELETE FROM peldezo_sync_sale";
                strSql += " WHERE";
                strSql += " midx = " + _iNidx.ToString();

                GVar.Db.ExecuteNonQuerySilent(strSql);
            }
            else
            {
                for (int i = 0; i < dtSearch.Rows.Count; i++)
                {
                    dbDet.DeleteRow(_iNidx.ToString(), dtSearch.Rows[i]["seq"].ToString(), true);
                }

                if (GVar.Db.GetRowCount("sale_d", "midx = " + _iNidx.ToString()) == 0)       //매출 상세가 0 인 경우
                {
                    //매출 상세가 0 인 경우 매출 마스터 삭제
                    dbMst.DeleteEmptyMaster(_iNidx);
                }

                strSql = "DELETE FROM peldezo_sync_sale";
                strSql += " WHERE";
                strSql += " midx = " + _iNidx.ToString();

                GVar.Db.ExecuteNonQuerySilent(strSql);
            }
        }
        #endregion


        #region Trans_Ord

        private bool TransOrdMain(DataRow _nRow, DateTime _destDate, int _IDateType, DataRow _nRow_Cust, DataRow _nRow_Prod)
        {
            // Same flow as TransSaleMain on sale_ord_m and sale_ord_d: a master already linked to
            // this ORA_SLIP_NO in peldezo_sync_sale_ord is reused, otherwise one is created. The
            // rollback runs only for a master made in this call. No storehouse code is used on
            // this path.
            DateTime destDate;

            bool bUpdateYn = false;
            int iNidx = -1;

            if (_IDateType == 0)
            {
                destDate = _destDate;
            }
            else
            {
                destDate = _destDate;
            }

            DataRow _nRow_m = null;

            //일단 여기까지 가려면 주문번호 + 상품코드로 만든 매출/주문 매핑 테이블에 매칭된 매출 마스터 가 없다는 소리임.
            iNidx = GetSyncSaleOrdMastKey(_nRow, 1);       //주문

            TableBase dbMst;
            DataTable dtMst;

            if (iNidx == -1)
            {
                //주문 마스터번호가 없으면 주문 마스터 잡자

                dbMst = new SaleOrderMstTable(GVar.Db, BizMode.SALE);
                dtMst = GVar.Db.GetEmptyDataTable(dbMst.TableName);
                _nRow_m = dbMst.GetNewRow(dtMst);

                iNidx = ExportToOrdMaster(dbMst, _nRow_m, _nRow, destDate, _nRow_Cust["code"].ToString());
                if (iNidx == -1)
                {
                    SetErrDataTable(_nRow, "주문번호: [" + _nRow["ORA_SLIP_NO"].ToString() + "]자료 주문처리시 오류발생!");
                    //문제발생
                    return false;
                }
            }
            else
            {
                //주문 마스터번호가 있으면 그대로 사용 잡자
                bUpdateYn = true;



                // The existing order master is reloaded so its midx feeds the detail row and the
                // InsertRow call.
                _nRow_m = GVar.Db.GetDataRow("SELECT a.* FROM sale_ord_m AS a WHERE a.midx = " + iNidx.ToString());
                if (_nRow_m == null)
                {
                    SetErrDataTable(_nRow, "주문번호: [" + _nRow["ORA_SLIP_NO"].ToString() + "]자료 주문처리시 오류발생!");
                    //문제발생
                    return false;
                }
            }

            TableBase dbDet = null;
            DataTable dtDet = null;
            DataRow dtRowDet = null;

            // The order detail table is created with BelnenorMakeType.BASIC, and the rollback and
            // unlink paths build it the same way.
            dbDet = new SaleOrderDetTable(GVar.Db, BizMode.SALE, BelnenorMakeType.BASIC);
            dtDet = GVar.Db.GetEmptyDataTable(dbDet.TableName);
            dtRowDet = dbDet.GetNewRow(dtDet);

            if (!ExportToOrdDetail(_nRow, dtRowDet, _nRow_m, dbDet, _nRow_Cust, _nRow_Prod, destDate))
            {
                SetErrDataTable(_nRow, "주문번호: [" + _nRow["ORA_SLIP_NO"].ToString() + "]자료 주문처리시 오류발생!");
                if (!bUpdateYn)
                {
                    OrdDelRollBack(_nRow, iNidx);
                }
                //문제발생
                return false;
            }

            #region insert peldezo_sync_sale
            // Records the order link in peldezo_sync_sale_ord and fills ord_midx, ord_seq,
            // order_trans and order_dt on the grid row.
            InsertPeldeZoSyncOrd(dtRowDet, _nRow);
            #endregion insert customers_trade_api_sale_order

            return true;
        }
    
        private int ExportToOrdMaster(TableBase _dbMst, DataRow _dtRowMst, DataRow _nRow_Ord, DateTime _destDate, string _sCCode)
        {
            // orddate takes the dialog date and deliverydate is always today; route and ordstate
            // start at 0. Validation and insert failures return -1 in the same way as
            // ExportToSaleMaster.
            _dtRowMst["orddate"] = _destDate;
            _dtRowMst["deliverydate"] = DateTime.Today;
            _dtRowMst["route"] = (byte)0;
            _dtRowMst["ccode"] = _sCCode;
            _dtRowMst["ocode"] = GVar.LoginUser.OfficeCode;
            // The order master uses NONE (0) as its input type, while its detail lines use
            // ORDER_EXPORT.
            _dtRowMst["input_type"] = (byte)DataInputPath.NONE;
            _dtRowMst["ordstate"] = (byte)0;
            _dtRowMst["remarks"] = "타이어뱅크 주문자료";
            _dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowMst["data_updater"] = GVar.LoginUser.UserCode;

            if (!_dbMst.IsValidInput(SaveMode.ADDNEW, _dtRowMst))
            {
                if (_dbMst.LastInvalidErrMessage != string.Empty)
                {
                    SetErrDataTable(_nRow_Ord, "주문번호 : [" + _nRow_Ord["ORA_SLIP_NO"].ToString() + "] 주문등록시 유효성점검실패[" + _dbMst.LastInvalidErrMessage + "]");
                }
                else
                {
                    SetErrDataTable(_nRow_Ord, "주문번호 : [" + _nRow_Ord["ORA_SLIP_NO"].ToString() + "] 주문등록시 오류발생");
                }

                return -1;
            }

            if (!_dbMst.InsertRow(_dtRowMst, true))
            {
                return -1;
            }
            return (int)_dtRowMst["midx"];
        }

        private bool ExportToOrdDetail(DataRow _nRow, DataRow _dtRowOrdDet, DataRow _dtRowOrdMst, TableBase _dbOrdDet, DataRow _nRow_Cust, DataRow _nRow_Prod, DateTime _destDate)
        {
            // Same price, VAT and box calculation as ExportToSaleDetail, e.g. APPLY_QTY 2 at 30000
            // gives a 60000 total before the VAT split. The order line sets no scode or shop_type.
            double dUnitPrice, dSupplyValue, dSurtaxValue;

            double dQty, dTotalValue, dDiscountValue;

            double dBoxQty = 0, dBowlQty = 0, dPieceQty = 0;
            int iPackq = 0, iBowlPackq = 0;

            //단가
            dQty = double.Parse(_nRow["APPLY_QTY"].ToString());
            double[] prices = new double[3];
            prices = ProductTable.GetAllPrices(GVar.Db, int.Parse(_nRow_Prod["code"].ToString()), int.Parse(_nRow_Cust["ocode"].ToString()));

            dUnitPrice = FnPrice.GetCustPrice(GVar.Db, int.Parse(_nRow_Prod["code"].ToString()),
                                                                int.Parse(_nRow_Cust["code"].ToString()),
                                                                BizMode.SALE,
                                                                int.Parse(_nRow_Cust["ocode"].ToString()),
                                                                _destDate,
                                                                (int)_nRow_Cust["price_no"],
                                                                prices[0], prices[1], prices[2]);
            dDiscountValue = 0.0;
            dTotalValue = dQty * dUnitPrice - dDiscountValue;

            // 개별가격에 대한 부가세 계산
            TaxType productTaxType = (TaxType)Convert.ToSByte(_nRow_Prod["tax_yn"]);
            TaxCalculateType vatType = (TaxCalculateType)Convert.ToInt32(_nRow_Cust["vattype"]);
            FnPrice.GetPriceAmtVatByTotal(dTotalValue, dQty, productTaxType, vatType, out dUnitPrice, out dSupplyValue, out dSurtaxValue);



            iPackq = int.Parse(_nRow_Prod["packqty"].ToString());
            iBowlPackq = int.Parse(_nRow_Prod["bowlpackqty"].ToString());

            if (GVar.IsBowlUse)
                GMod.CalculateQtyToBox(dQty, iPackq, iBowlPackq, out dBoxQty, out dBowlQty, out dPieceQty);
            else
                GMod.CalculateQtyToBox(dQty, iPackq, out dBoxQty, out dPieceQty);

            #region 삽입
            _dtRowOrdDet["midx"] = _dtRowOrdMst["midx"];
            _dtRowOrdDet["pcode"] = _nRow_Prod["code"];
            _dtRowOrdDet["pname"] = _nRow_Prod["name"];
            _dtRowOrdDet["pnorm"] = _nRow_Prod["norm"];

            _dtRowOrdDet["qty"] = dQty;
            _dtRowOrdDet["price"] = dUnitPrice;
            _dtRowOrdDet["sup_amt"] = dSupplyValue;
            _dtRowOrdDet["vat"] = dSurtaxValue;
            _dtRowOrdDet["dc"] = dDiscountValue;
            _dtRowOrdDet["tot_amt"] = dTotalValue;
            _dtRowOrdDet["tax_type"] = _nRow_Prod["tax_yn"];

            _dtRowOrdDet["box_qty"] = dBoxQty;
            _dtRowOrdDet["bowl_qty"] = dBowlQty;
            _dtRowOrdDet["pce_qty"] = dPieceQty;
            _dtRowOrdDet["remarks"] = "타이어뱅크에서 넘어온 자료 [" + _nRow["ORA_SLIP_NO"].ToString() + "]";
            _dtRowOrdDet["input_type"] = DataInputPath.ORDER_EXPORT;
            _dtRowOrdDet["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowOrdDet["data_updater"] = GVar.LoginUser.UserCode;
            #endregion 삽입


            if (!_dbOrdDet.IsValidInput(SaveMode.ADDNEW, _dtRowOrdDet))
            {
                if (_dbOrdDet.LastInvalidErrMessage != string.Empty)
                {
                    SetErrDataTable(_nRow, "주문번호 : [" + _nRow["ORA_SLIP_NO"].ToString() + "] 주문등록시 유효성점검실패[" + _dbOrdDet.LastInvalidErrMessage + "]");
                }
                else
                {
                    SetErrDataTable(_nRow, "주문번호 : [" + _nRow["ORA_SLIP_NO"].ToString() + "] 주문등록시 유효성점검실패");
                }

                return false;
            }

            if (!_dbOrdDet.InsertRow(_dtRowOrdDet, _dtRowOrdMst, true,false))
            {
                return false;
            }

            return true;
        }

        private void OrdDelRollBack(DataRow _nRow, int _iNidx)
        {
            // Order-side twin of SaleDelRollBack over sale_ord_m, sale_ord_d and
            // peldezo_sync_sale_ord. It deletes listed lines, drops the master once sale_ord_d has
            // no lines for it, and removes the master's sync rows.
            string strSql = string.Empty;
            bool DelYn = false;
            DataTable dtSearch = null;

            strSql = "SELECT b.midx, b.seq";
            strSql += " FROM sale_ord_m AS a";
            strSql += " INNER JOIN sale_ord_d AS b ON a.midx = b.midx";
            strSql += " WHERE";
            strSql += " b.midx = " + _iNidx.ToString();

            dtSearch = GVar.Db.GetDataTable(strSql);

            if (dtSearch == null)
                return;

            if (dtSearch.Rows.Count == 0)
            {
                DelYn = true;
            }

            SaleOrderMstTable dbMst = new SaleOrderMstTable(GVar.Db, BizMode.SALE);
            SaleOrderDetTable dbDet = new SaleOrderDetTable(GVar.Db, BizMode.SALE, BelnenorMakeType.BASIC);

            if (DelYn)
            {
                if (GVar.Db.GetRowCount("sale_ord_d", "midx = " + _iNidx.ToString()) == 0)
                {
                    dbMst.DeleteEmptyMaster(_iNidx);
                }

                strSql = "DELETE FROM peldezo_sync_sale_ord";
                strSql += " WHERE";
                strSql += " midx = " + _iNidx.ToString();

                GVar.Db.ExecuteNonQuerySilent(strSql);
            }
            else
            {
                for (int i = 0; i < dtSearch.Rows.Count; i++)
                {
                    dbDet.DeleteRow(_iNidx.ToString(), dtSearch.Rows[i]["seq"].ToString(), true);
                }

                if (GVar.Db.GetRowCount("sale_ord_d", "midx = " + _iNidx.ToString()) == 0)       //주문 상세가 0 인 경우
                {
                    //주문 상세가 0 인 경우 주문 마스터 삭제
                    dbMst.DeleteEmptyMaster(_iNidx);
                }

                strSql = "DELETE FROM peldezo_sync_sale_ord";
                strSql += " WHERE";
                strSql += " midx = " + _iNidx.ToString();

                GVar.Db.ExecuteNonQuerySilent(strSql);
            }
        }

        private bool InsertPeldeZoSyncOrd(DataRow _OrdRow, DataRow _nRow)
        {
            // Order-side twin of InsertPeldeZoSyncSale. The dealdate stored and shown in order_dt
            // is today, and a negative result leaves the grid row unchanged.
            string strSql = string.Empty;
            DateTime destDate = DateTime.Now;

            strSql = "INSERT INTO `peldezo_sync_sale_ord` (`midx`, `seq`, `midx_tire`, `ORA_SLIP_NO`, `dealdate`) VALUES (";
            strSql += _OrdRow["midx"]?.ToString();
            strSql += " ," + _OrdRow["seq"]?.ToString();
            strSql += " ," + _nRow["midx"]?.ToString();
            strSql += " , '" + SqlText(_nRow["ORA_SLIP_NO"]) + "'";
            strSql += " , '" + destDate.ToString("yyyy-MM-dd") + "'";
            strSql += ")";


            if (GVar.Db.ExecuteNonQuery(strSql) < 0)
            {
                return false;
            }

            _nRow["ord_midx"] = _OrdRow["midx"];
            _nRow["ord_seq"] = _OrdRow["seq"];
            _nRow["order_trans"] = "처리";
            _nRow["order_dt"] = destDate.ToString("yyyy-MM-dd");
            _nRow.AcceptChanges();

            return true;
        }
        #endregion

        //매출 넘김 공통부분///////////////////////////////////////////////////////////////////////////////////

        private int GetSyncSaleOrdMastKey(DataRow _nRow,int _iType)
        {
            // Looks for a master already linked to this ORA_SLIP_NO, in the sale sync table for
            // type 0 and in the order sync table for any other type. GROUP BY gives one row per
            // master, and the first is used. -1 means none was found or the query failed.
            string strSql = string.Empty;
            DataTable dtSearch = null;
            int iNidx = -1;

            if(_iType == 0)
            {
                strSql = "SELECT a.midx FROM peldezo_sync_sale AS a";
                strSql += " WHERE";
                strSql += " a.ORA_SLIP_NO = '" + SqlText(_nRow["ORA_SLIP_NO"]) + "'";
                strSql += " GROUP BY a.midx";
            }
            else
            {
                strSql = "SELECT a.midx FROM peldezo_sync_sale_ord AS a";
                strSql += " WHERE";
                strSql += " a.ORA_SLIP_NO = '" + SqlText(_nRow["ORA_SLIP_NO"]) + "'";
                strSql += " GROUP BY a.midx";
            }



            dtSearch = GVar.Db.GetDataTable(strSql,true,true);

            if (dtSearch == null)
                return -1;

            if (dtSearch.Rows.Count > 0)
            {
                iNidx = int.Parse(dtSearch.Rows[0]["midx"].ToString());
            }

            return iNidx;
        }

        private void SetErrDataTable(DataRow _nRow,string _sMsg)
        {
            // The error table's midx column receives the ORA_SLIP_NO text, not the numeric midx.
            // One order can log several messages in a run, e.g. a master validation message from
            // ExportToSaleMaster followed by TransSaleMain's general one.
            DataRow dt1 = m_dtTable_Err.NewRow();

            dt1["midx"] = _nRow["ORA_SLIP_NO"].ToString();
            dt1["msg"] = _sMsg;

            m_dtTable_Err.Rows.Add(dt1);
        }

        private void ShowErrDataTable(string _sMsg)
        {
            // The dialog is given the live error table, not a copy, and is modal, so the next
            // run's Clear can happen only after it closes.
            SLinkerErrDialog w = new SLinkerErrDialog(10);
            w.m_dtTable = m_dtTable_Err;
            w.m_TotalMsg = _sMsg;
                        
            w.Owner = this.Owner;
            w.ShowDialog();
        }

        private static string SqlText(object _value)
        {
            // Escapes a value for a single-quoted SQL literal by doubling backslashes and single
            // quotes, so ab'c\d becomes ab''c\\d. null gives an empty string, and DBNull also
            // yields empty text through ToString.
            if (_value == null)
                return string.Empty;

            return _value.ToString().Replace("\\", "\\\\").Replace("'", "''");
        }

        #endregion

        #region 매핑삭제
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            TransDel();
        }

        private void TransDel()
        {
            // Each selected non-subtotal row with a sale link runs SaleDel, and each with an order
            // link runs OrdDel. Every link counts once, so a row linked both ways adds 2 to
            // sCount. The floating message shows only when every attempted unlink succeeded;
            // otherwise the error table is shown.
            m_dtTable_Err.Clear();

            //1.1 선택한 자료 유효성 점검
            if (!TransDelValid())
                return;

            if(MjLib.MsgBox.ShowYesNo("정말 선택한 주문자료와 연결된 [주문/매출] 매핑자료를\n삭제 하시겠습니까?\n\n매핑전 자료는 건너뜁니다.","매핑삭제",false) == MessageBoxResult.No)
                return;

            double dRowCount = 0;
            int trCount = 0;
            int sCount = 0;

            dRowCount = double.Parse(dataGrid1.SelectedItems.Count.ToString());
            ProgressDialog dlgProg = new ProgressDialog();
            dlgProg.Show(this.Owner, "매핑자료삭제중...", dRowCount);

            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (object item in dataGrid1.SelectedItems)
                {
                    DataRow _nRow = ((System.Data.DataRowView)item).Row;
                    if (GMod.ConvertToInt(_nRow["isSubTotal"]) < 1)
                    {
                        if(_nRow["sale_midx"].ToString() != "")
                        {
                            dlgProg.Increase();
                            sCount++;
                            if (SaleDel(_nRow))
                                trCount++;
                        }

                        if (_nRow["ord_midx"].ToString() != "")
                        {
                            dlgProg.Increase();
                            sCount++;
                            if (OrdDel(_nRow))
                                trCount++;
                        }
                    }
                }
            }
            dlgProg.Close();

            if(sCount == trCount)
            {
                FloatMsg.Show("※ 처리대상 " + sCount.ToString() + "건 중 " + trCount.ToString() + "건 성공", this);
                dataGrid1.Focus();
            }
            else
            {
                ShowErrDataTable("※ 처리대상 " + sCount.ToString() + "건 중 " + trCount.ToString() + "건 성공");
            }
            
        }

        private bool SaleDel(DataRow _nRow)
        {
            // Removes one linked sale line. It looks up the sale_m/sale_d pair by the row's
            // sale_midx and sale_seq and refuses when the line no longer exists, is dated on or
            // before LastClosingDate, or has a taxno. It then deletes the line, deletes the master
            // if no lines remain, removes the matching peldezo_sync_sale row, and resets the grid
            // row.
            string strSql = string.Empty;
            DataTable dtSearch = null;

            // Link keys are stored as strings in the grid table; ConvertToInt turns them into
            // numbers before they go into the SQL.
            int iNidx = GMod.ConvertToInt(_nRow["sale_midx"].ToString());
            int iSeq = GMod.ConvertToInt(_nRow["sale_seq"].ToString());

            strSql = "SELECT b.midx, b.seq, a.dealdate, b.taxno";
            strSql += " FROM sale_m AS a";
            strSql += " INNER JOIN sale_d AS b ON a.midx = b.midx";
            strSql += " WHERE";
            strSql += " b.midx = " + iNidx.ToString();
            strSql += " AND b.seq = " + iSeq.ToString();

            dtSearch = GVar.Db.GetDataTable(strSql);

            if (dtSearch == null)
            {
                SetErrDataTable(_nRow,"매핑된 매출자료가 없습니다.");
                return false;
            }
            if (dtSearch.Rows.Count == 0)
            {
                SetErrDataTable(_nRow, "매핑된 매출자료가 없습니다.");
                return false;
            }
                

            // Compare returning 0 also blocks, so a sale dated exactly on the last closing date
            // cannot be removed.
            if (DateTime.Compare((DateTime)dtSearch.Rows[0]["dealdate"], GVar.ConfigDB.LastClosingDate) <= 0)
            {
                SetErrDataTable(_nRow, "마감된 자료는 삭제불가");
                return false;
            }

            // Any non-empty taxno means an invoice was issued, and the line stays linked.
            if (dtSearch.Rows[0]["taxno"].ToString() != string.Empty)
            {
                SetErrDataTable(_nRow, "세금계산서가 발행된 자료는 삭제불가");
                return false;
            }


            SaleMstTable dbMst = new SaleMstTable(GVar.Db, BizMode.SALE);
            SaleDetTable dbDet = new SaleDetTable(GVar.Db, BizMode.SALE);


            if (!dbDet.DeleteRow(iNidx.ToString(), iSeq.ToString(),true))
            {
                SetErrDataTable(_nRow, "매핑자료 삭제중 오류가 발생하였습니다.");
                return false;
            }

            if (GVar.Db.GetRowCount("sale_d", "midx = " + iNidx.ToString()) == 0)
            {
                dbMst.DeleteEmptyMaster(iNidx);
            }

            strSql = "DELETE FROM peldezo_sync_sale";
            strSql += " WHERE";
            strSql += " midx = " + iNidx.ToString();
            strSql += " AND seq = " + iSeq.ToString();

            GVar.Db.ExecuteNonQuerySilent(strSql);

            // Clearing sale_midx makes the row eligible for linking again through Trans.
            _nRow["sale_trans"] = "미처리";
            _nRow["sale_midx"] = "";
            _nRow["sale_seq"] = "";
            _nRow.AcceptChanges();

            return true;
        }

        private bool OrdDel(DataRow _nRow)
        {
            // Order-side twin of SaleDel without the closing-date and tax-invoice checks. It
            // deletes the sale_ord_d line, removes an empty master and the matching
            // peldezo_sync_sale_ord row, and resets the grid row's order link.
            string strSql = string.Empty;
            DataTable dtSearch = null;

            int iNidx = GMod.ConvertToInt(_nRow["ord_midx"].ToString());
            int iSeq = GMod.ConvertToInt(_nRow["ord_seq"].ToString());

            strSql = "SELECT b.midx, b.seq";
            strSql += " FROM sale_ord_m AS a";
            strSql += " INNER JOIN sale_ord_d AS b ON a.midx = b.midx";
            strSql += " WHERE";
            strSql += " b.midx = " + iNidx.ToString();
            strSql += " AND b.seq = " + iSeq.ToString();

            dtSearch = GVar.Db.GetDataTable(strSql);

            if (dtSearch == null)
            {
                SetErrDataTable(_nRow, "매핑된 주문자료가 없습니다.");
                return false;
            }
            if (dtSearch.Rows.Count == 0)
            {
                SetErrDataTable(_nRow, "매핑된 주문자료가 없습니다.");
                return false;
            }


            SaleOrderMstTable dbMst = new SaleOrderMstTable(GVar.Db, BizMode.SALE);
            SaleOrderDetTable dbDet = new SaleOrderDetTable(GVar.Db, BizMode.SALE, BelnenorMakeType.BASIC);


            if (!dbDet.DeleteRow(iNidx.ToString(), iSeq.ToString(), true))
            {
                SetErrDataTable(_nRow, "매핑자료 삭제중 오류가 발생하였습니다.");
                return false;
            }

            if (GVar.Db.GetRowCount("sale_ord_d", "midx = " + iNidx.ToString()) == 0)
            {
                dbMst.DeleteEmptyMaster(iNidx);
            }

            strSql = "DELETE FROM peldezo_sync_sale_ord";
            strSql += " WHERE";
            strSql += " midx = " + iNidx.ToString();
            strSql += " AND seq = " + iSeq.ToString();

            GVar.Db.ExecuteNonQuerySilent(strSql);

            _nRow["order_trans"] = "미처리";
            _nRow["ord_midx"] = "";
            _nRow["ord_seq"] = "";
            _nRow.AcceptChanges();
            
            return true;
        }

        #region 밸리데이션
        private bool TransDelValid()
        {
            // Counts selected rows that have either link, without excluding subtotal rows, and
            // refuses to continue when there are none.
            int sCount = 0;

            if (m_dtTable == null)
            {
                MessageBox.Show("검색된 주문자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            if (dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show("삭제할 주문자료를 선택하여 주십시오.", Properties.Resources.Str01055);
                return false;
            }

            sCount = 0;
            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (object item in dataGrid1.SelectedItems)
                {
                    DataRow _nRow = ((System.Data.DataRowView)item).Row;
                    if(_nRow["sale_midx"].ToString() != "" || _nRow["ord_midx"].ToString() != "")
                    {
                        sCount++;
                    }
                }
            }

            if (sCount == 0)
            {
                MessageBox.Show("[매출/주문]을 삭제처리할 자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            return true;
        }
        #endregion 밸리데이션


        private bool Before_Customers_Update(int _ccode, double _total)
        {
            // Adds _total to the customer's cur_recvbl and assigns data_updated its own current
            // value. Zero affected rows, as with an unknown code, counts as failure, as does a
            // negative result.
            string strSql = string.Empty;

            strSql = "UPDATE customers SET ";
            strSql += " cur_recvbl = cur_recvbl + " + _total.ToString();
            strSql += " , data_updated = data_updated";
            strSql += "  where code = " + _ccode.ToString();

            if (strSql != string.Empty)
            {
                if (GVar.Db.ExecuteNonQuery(strSql) <= 0)
                {
                    return false;
                }
            }

            return true;
        }
        #endregion 매핑삭제


        #region 주문수집

        private void TrieBankCollect() {
            // Sends the picker range without dashes to ModTrieBankConn.PeldeZoOrderCollect and
            // reports the count it returns. The grid is not refreshed here, so collected orders
            // appear after the next query.
            int iCollectCount = 0;

            if(ModTrieBankConn.PeldeZoOrderCollect(this.Owner, dtpDate.Text1.Replace("-",""), dtpDate.Text2.Replace("-",""),out iCollectCount))
            {
                MjWpfForms.FloatMsg.Show(iCollectCount.ToString() + "건의 자료가 수집되었습니다." , this.Owner );
            }

            return;
        }
        #endregion 주문수집



        #region 출하처리


        private void TrieBankShip()
        {
            // Ships selected non-subtotal rows that are neither shipped nor cancelled. The
            // external connection is opened once before the loop and closed after it, and if it
            // cannot be opened nothing is processed. Each successful PeldeZoShipProc marks the
            // grid row shipped and copies that state into peldezo_order through UpdateShipAfter.
            m_dtTable_Err.Clear();

            //1.1 선택한 자료 유효성 점검
            if (!PeldeZoShipValid())
                return;

            if (MsgBox.ShowYesNo("정말 선택한 주문자료의 출하처리를\n하시겠습니까?\n\n※자료에 따라 이미 출하/주문취소된 자료는 제외됩니다.", "출하처리", false) == MessageBoxResult.No)
                return;


            double dRowCount = 0;
            int trCount = 0;
            int sCount = 0;


            #region DB Open
            //여기서 DB Open 하고
            WaitDialog dlgWait = new WaitDialog(this.Owner, "타이어뱅크DB접속중...");

            if (!ModTrieBankConn.OpenDb_OPENDBT())
            {
                dlgWait.Close();
                return;
            }

            dlgWait.Close();
            #endregion DB Open


            dRowCount = double.Parse(dataGrid1.SelectedItems.Count.ToString());
            ProgressDialog dlgProg = new ProgressDialog();
            dlgProg.Show(this.Owner, "출하처리 진행중...", dRowCount);

            if(dataGrid1.SelectedItems.Count > 0)
            {
                foreach(object item in dataGrid1.SelectedItems)
                {
                    DataRow _nRow = ((System.Data.DataRowView)item).Row;
                    if (GMod.ConvertToInt(_nRow["isSubTotal"]) < 1)
                    {
                        // Every row shipped in this run gets today's date, not a date from the
                        // filter range.
                        DateTime destDate = System.DateTime.Today;
                        //미출하이면서 미취소인 자료
                        if (int.Parse(_nRow["APPLY_YN"].ToString()) == 0 && int.Parse(_nRow["CANCEL_YN"].ToString()) == 0)
                        {
                            dlgProg.Increase();
                            sCount++;

                            if (ModTrieBankConn.PeldeZoShipProc(_nRow, destDate))
                            {
                                // The grid row is updated first because UpdateShipAfter reads
                                // SLIP_NO and APPLY_DT from it. SLIP_NO is not set in this method.
                                _nRow["APPLY_YN"] = 1;
                                _nRow["APPLY_DT"] = destDate.ToString("yyyy-MM-dd");
                                _nRow.AcceptChanges();

                                UpdateShipAfter(_nRow);
                                trCount++;
                            }
                        }
                    }
                }
            }
            dlgProg.Close();

            #region DB Close
            ModTrieBankConn.CloseDb_OPENDBT();
            #endregion DB Close

            // Any mismatch between attempted and successful shipments opens the error dialog with
            // the counts.
            if(sCount == trCount)
            {
                FloatMsg.Show("※ 처리대상 " + sCount.ToString() + "건 중 " + trCount.ToString() + "건 성공", this);
                dataGrid1.Focus();
            }
            else
            {
                ShowErrDataTable("※ 처리대상 " + sCount.ToString() + "건 중 " + trCount.ToString() + "건 성공");
            }
        }

        private bool PeldeZoShipValid()
        {
            // Requires at least one selected non-subtotal row with APPLY_YN and CANCEL_YN both 0.
            // int.Parse throws if either flag is DBNull.
            int sCount = 0;

            if (m_dtTable == null)
            {
                MessageBox.Show("검색된 주문자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            if (dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show("출하처리할 주문자료를 선택하여 주십시오.", Properties.Resources.Str01055);
                return false;
            }

            sCount = 0;
            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (object item in dataGrid1.SelectedItems)
                {
                    DataRow _nRow = ((System.Data.DataRowView)item).Row;
                    if (GMod.ConvertToInt(_nRow["isSubTotal"]) < 1 && int.Parse(_nRow["APPLY_YN"].ToString()) == 0 && int.Parse(_nRow["CANCEL_YN"].ToString()) == 0)
                    {
                        sCount++;
                    }
                }
            }

            if (sCount == 0)
            {
                MessageBox.Show("[출하처리]를 실행할 자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            return true;
        }


        /// <summary>
        /// Copies the ship result into peldezo_order. ExecuteNonQuerySilent is used, and a failure
        /// here does not undo the partner-side update.
        /// </summary>
        private void UpdateShipAfter(DataRow _nRow)
        {
            // UPD_ID is written as the literal FILTER, and APPLY_DT as the text the grid row
            // holds, which TrieBankShip sets in yyyy-MM-dd form.
            string strSql = string.Empty;

            strSql = "UPDATE peldezo_order AS a SET";
            strSql += " a.SLIP_NO = '" + SqlText(_nRow["SLIP_NO"]) + "'";
            strSql += " , a.APPLY_YN = 1";
            strSql += " , a.UPD_ID = 'FILTER'";
            strSql += " , a.APPLY_DT = '" + SqlText(_nRow["APPLY_DT"]) + "'";
            strSql += " WHERE";
            strSql += " a.midx = " + _nRow["midx"].ToString();

            GVar.Db.ExecuteNonQuerySilent(strSql);
        }
        #endregion 출하처리





        #region 주문취소
        private void TrieBankCancle()
        {
            // Cancels selected non-subtotal rows that are not yet cancelled, shipped ones
            // included. After PeldeZoCancleProc succeeds, any sale or order link is removed
            // through SaleDel and OrdDel. The grid row is then set to cancelled and unshipped, and
            // peldezo_order is updated through UpdateCancelAfter.
            m_dtTable_Err.Clear();

            //1.1 선택한 자료 유효성 점검
            if (!TransCancleValid())
                return;

            if (MsgBox.ShowYesNo("정말 선택한 주문자료를 [취소처리] 하시겠습니까?\n타이어 뱅크 쪽 출하수량을 0으로 처리합니다.\n매출/주문으로 매핑처리 된 자료인 경우에는\n매핑이 취소됩니다.", "주문취소", false) == MessageBoxResult.No)
                return;


            double dRowCount = 0;
            int trCount = 0;
            int sCount = 0;


            #region DB Open
            //여기서 DB Open 하고
            WaitDialog dlgWait = new WaitDialog(this.Owner, "타이어뱅크DB접속중...");

            if (!ModTrieBankConn.OpenDb_OPENDBT())
            {
                dlgWait.Close();
                return;
            }

            dlgWait.Close();
            #endregion DB Open


            dRowCount = double.Parse(dataGrid1.SelectedItems.Count.ToString());
            ProgressDialog dlgProg = new ProgressDialog();
            dlgProg.Show(this.Owner, "주문취소중...", dRowCount);

            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (object item in dataGrid1.SelectedItems)
                {
                    DataRow _nRow = ((System.Data.DataRowView)item).Row;
                    if (GMod.ConvertToInt(_nRow["isSubTotal"]) < 1)
                    {
                        //미취소 자료
                        if (int.Parse(_nRow["CANCEL_YN"].ToString()) == 0)
                        {
                            dlgProg.Increase();
                            sCount++;

                            if (ModTrieBankConn.PeldeZoCancleProc(_nRow))
                            {
                                //여기서 이제 매출/주문 매핑자료가 있으면 매핑삭제 진행

                                bool bUnlinkOk = true;

                                //매출
                                if (_nRow["sale_midx"].ToString() != "")
                                {
                                    // A sale that is closed or invoiced stays linked. The order
                                    // is still recorded as cancelled but not counted as a success.
                                    if (!SaleDel(_nRow))
                                        bUnlinkOk = false;
                                }

                                //주문
                                if (_nRow["ord_midx"].ToString() != "")
                                {
                                    if (!OrdDel(_nRow))
                                        bUnlinkOk = false;
                                }

                                // The row is marked cancelled and UpdateCancelAfter runs whether
                                // or not unlinking succeeded, because the cancel on the external
                                // side has already gone through.
                                _nRow["CANCEL_YN"] = 1;
                                _nRow["APPLY_YN"] = 0;

                                _nRow["APPLY_DT"] = DBNull.Value;




                                _nRow.AcceptChanges();

                                UpdateCancelAfter(_nRow);
                                if (bUnlinkOk)
                                    trCount++;
                            }
                        }
                    }
                }
            }
            dlgProg.Close();

            #region DB Close
            ModTrieBankConn.CloseDb_OPENDBT();
            #endregion DB Close

            if (sCount == trCount)
            {
                FloatMsg.Show("※ 처리대상 " + sCount.ToString() + "건 중 " + trCount.ToString() + "건 성공", this);
                dataGrid1.Focus();
            }
            else
            {
                ShowErrDataTable("※ 처리대상 " + sCount.ToString() + "건 중 " + trCount.ToString() + "건 성공");
            }
        }

        private bool TransCancleValid()
        {
            // Requires at least one selected non-subtotal row with CANCEL_YN 0, whatever its ship
            // state.
            int sCount = 0;

            if (m_dtTable == null)
            {
                MessageBox.Show("검색된 주문자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            if (dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show("취소할 주문자료를 선택하여 주십시오.", Properties.Resources.Str01055);
                return false;
            }

            sCount = 0;
            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (object item in dataGrid1.SelectedItems)
                {
                    DataRow _nRow = ((System.Data.DataRowView)item).Row;
                    if (GMod.ConvertToInt(_nRow["isSubTotal"]) < 1 && int.Parse(_nRow["CANCEL_YN"].ToString()) == 0)
                    {
                        sCount++;
                    }
                }
            }

            if (sCount == 0)
            {
                MessageBox.Show("[취소]를 처리할 자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Marks the order cancelled and unshipped in peldezo_order.
        /// </summary>
        private void UpdateCancelAfter(DataRow _nRow)
        {
            // midx goes into the statement unquoted, so the grid row's midx must be numeric.
            string strSql = string.Empty;

            strSql = "UPDATE peldezo_order AS a SET";
            strSql += " a.CANCEL_YN = 1";
            // APPLY_DT is left as it is in peldezo_order, although the grid row clears it.
            strSql += " , a.APPLY_YN = 0";
            strSql += " WHERE";
            strSql += " a.midx = " + _nRow["midx"].ToString();

            GVar.Db.ExecuteNonQuerySilent(strSql);
        }
        #endregion 주문취소




        /// <summary>
        /// Changing the sort saves the choice and calls RefreshSheet directly, without the wait
        /// cursor, because both the ORDER BY and the subtotal grouping depend on the selected
        /// index.
        /// </summary>
        private void cmbOrderBy_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            m_cfgForm.SetValue("타이어뱅크주문관리_정렬구분", this.cmbOrderBy.SelectedIndex.ToString());
            RefreshSheet();
        }

        //합계쌓기
        private void AddSubTotal(bool _DelPrevTotal = false)
        {
            // The caller must supply a non-null m_dtTable. With _DelPrevTotal, existing rows with
            // isSubTotal = 1 are deleted and accepted first, so a rebuild after an APPLY_QTY edit
            // does not stack new subtotals on top of the old ones.
            if (m_dtTable.Rows.Count > 0)
            {
                if (_DelPrevTotal)
                {
                    foreach (DataRow _nRow in m_dtTable.Select("isSubTotal = 1").ToArray())
                        _nRow.Delete();

                    m_dtTable.AcceptChanges();
                }

                string[] sTary = null;
                string[] sbTary = null;

                string sNameStr = Properties.Resources.Str04549; // "합계";
                string _subJudge = "sale_trans";

                // Only ORD_QTY and APPLY_QTY are summed in subtotal rows, matching the footer
                // totals set in InitSpread.
                string[] columnLongNumericTotalAry = new string[] { "ORD_QTY", "APPLY_QTY" };

                // All three groupings start with the formatted OUT_EX_DATE, so subtotals break at
                // least on each ship date. The shop grouping adds SHOP_CD and SHOP_NM, and the
                // product grouping adds pname and pnorm.
                if (cmbOrderBy.SelectedIndex == 0)
                {
                    //매장별
                    sTary = new string[] { "OUT_EX_DATE", "SHOP_CD", "SHOP_NM" };
                    sbTary = new string[] { "OUT_EX_DATE", "SHOP_CD", "SHOP_NM" };
                }
                else if (cmbOrderBy.SelectedIndex == 1)
                {
                    //상품별
                    sTary = new string[] { "OUT_EX_DATE", "pname", "pnorm" };
                    sbTary = new string[] { "OUT_EX_DATE", "pname", "pnorm" };
                }
                else if (cmbOrderBy.SelectedIndex == 2)
                {
                    //출하일자
                    sTary = new string[] { "OUT_EX_DATE" };
                    sbTary = new string[] { "OUT_EX_DATE" };
                }

                dataGrid1.AddSubTotalRowMutliIndicate(m_dtTable, sTary, columnLongNumericTotalAry, sNameStr, _subJudge);
                    

                // Every subtotal row gets an empty order_trans in place of a link status; the
                // column's default from RefreshSheet is 미처리. An empty isSubTotal counts as 0, so
                // data rows are left untouched.
                for (int i = 0; i < m_dtTable.Rows.Count; i++)
                {
                    string subTotal = m_dtTable.Rows[i]["isSubTotal"].ToString();
                    if (subTotal == string.Empty)
                        subTotal = "0";
                    
                        
                    if (int.Parse(subTotal) == 1)
                        { m_dtTable.Rows[i]["order_trans"] = string.Empty; }
                }
            }
        }


        /// <summary>
        /// Saves inline edits of APPLY_QTY and RM_APPLY straight to peldezo_order.
        /// </summary>
        private void dataview_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // A null edit is replaced by the column type's non-null database value and written
            // back to the row, except for APPLY_QTY, which may stay null.
            object newValue = e.Value;
            DataRow _nRow = ((e.Row as DataRowView).Row);

            if ((newValue == DBNull.Value) && !(new string[] { "APPLY_QTY" }.Contains(e.Column.FieldName)))
            {
                newValue = GVar.Db.GetDbNotNullValue(m_dtTable.Columns[e.Column.FieldName].DataType);
                _nRow[e.Column.FieldName] = newValue;
            }

            #region 변경하지 않으면 실행하지 않음
            // Both == and Equals are checked because == compares boxed values by reference; for
            // example, two boxed 3s are equal only by Equals. Nothing is saved when the value did
            // not change.
            if ((e.OldValue == newValue) || (e.OldValue.Equals(newValue)))
                return;
            #endregion

            // Only APPLY_QTY and RM_APPLY edits are written to the database; edits to other
            // columns stay in the grid.
            if (e.Column.Name != col_APPLY_QTY.Name && e.Column.Name != col_RM_APPLY.Name)
                return;

            // A midx of 0 means there is no peldezo_order row to update.
            if (GMod.ConvertToInt(_nRow["midx"]) == 0)
                return;

            // EndEdit commits a pending proposed value so the fields read for the UPDATE below
            // hold the edited value.
            if (_nRow.RowState == DataRowState.Unchanged)
            {
                if (_nRow.HasVersion(DataRowVersion.Proposed))
                    _nRow.EndEdit();
            }
            
            string strSql = string.Empty;

            strSql += " UPDATE peldezo_order";
            // Both columns are written on every save, so editing one also rewrites the other with
            // its current value. APPLY_QTY passes through ConvertToInt before it goes into the
            // statement.
            strSql += string.Format(" SET APPLY_QTY ={0}", GMod.ConvertToInt(_nRow["APPLY_QTY"]));
            strSql += string.Format(" , RM_APPLY ='{0}'", SqlText(_nRow["RM_APPLY"]));
            strSql += " , data_updated = now()";
            strSql += string.Format(" WHERE midx={0}", GMod.ConvertToInt(_nRow["midx"]));

            // On a negative result the row's changes are rejected, reverting it to the last
            // accepted values.
            if (GVar.Db.ExecuteNonQuery(strSql) < 0)
            {
                _nRow.RejectChanges();
            }

            // Subtotals are rebuilt after a quantity change so the group sums follow the edit;
            // RM_APPLY edits do not affect them.
            if(e.Column.Name == col_APPLY_QTY.Name)
                AddSubTotal(true);
        }
    }
}
