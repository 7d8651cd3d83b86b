/*
 * Lets a user review shop orders held in a separate MySQL database, see which ones already became
 * sales in the main database, turn selected orders into sale, detail and receipt records, or
 * delete those links again. RefreshSheet loads orders into m_dtTable and marks each from
 * sollazosync_sale_m and sollazosync_cust. Picking a row loads its cart lines into m_dtDet, marked
 * from sollazosync_prod. Trans sends unprocessed selected rows through Trans_Main and
 * TransSaleMain, which map customer and products, write sale, receipt and link rows, and roll back
 * on failure. TransDel reverses this via SaleDel. Errors collect in m_dtTable_Err and are shown
 * after each batch.
 */
#region USING

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Data;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using MjWpfForms;
using J3Main;
using J3Main.Modules;
using J3Main.DbObject;
using J3Main.Properties;
using J3Main.BaseClasses;

#endregion

namespace J3Main
{
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class SollazoOrderManageUC : MdiChildCommon
    {
        /// <summary>
        /// Connection to the shop MySQL database, created in ShopDB_Open and closed in
        /// ShopDB_Close. Order and cart reads go through it, while mapping lookups, sales, receipts
        /// and link rows all go through GVar.Db, so two databases are in play at once.
        /// </summary>
        MjLib.DB.Database m_It_db = null;

        /// <summary>
        /// Host, user, password and database name of the shop database. Window_Loaded decrypts them
        /// from configuration, and only ShopDB_Open reads them, so they must be filled before the
        /// connection is opened.
        /// </summary>
        string m_sDb_Host = string.Empty;
        string m_sDb_User = string.Empty;
        string m_sDb_Pwd = string.Empty;
        string m_sDb_Name = string.Empty;

        /// <summary>
        /// Order master rows shown in the upper grid, extended with the local columns from
        /// AddColumn. RefreshSheet rebuilds it on every query, and SearchTrans may swap it for a
        /// filtered copy.
        /// </summary>
        DataTable m_dtTable = null;
        /// <summary>
        /// Cart lines of the order that currently has focus, bound to the lower grid and replaced
        /// each time the current row of the upper grid changes.
        /// </summary>
        DataTable m_dtDet = null;
        /// <summary>
        /// Join of sollazosync_cust with customers, loaded once per refresh so CheckSyncCust can
        /// match every order in memory instead of querying once per row.
        /// </summary>
        DataTable m_dtTable_SyncCust = null;

        /// <summary>
        /// Per-user settings: the form values (combo indexes and grid row heights) and the layouts
        /// of both grids. The lower grid's key is the form ID with "_Sub" appended.
        /// </summary>
        MjLib.IConfigManager m_cfgForm = null;
        MjLib.IConfigManager m_cfgGrid = null;
        MjLib.IConfigManager m_cfgGrid_Sub = null;

        /// <summary>
        /// Error list shared by every step of one transfer or delete batch. Each batch clears it
        /// first, SetErrDataTable appends to it, and ShowErrDataTable displays it. Its columns come
        /// from the template copied in Window_Loaded, so no error can be recorded before the form
        /// has loaded.
        /// </summary>
        DataTable m_dtTable_Err = null;

        /// <summary>
        /// Office, storehouse, customer-mapping mode and batch customer code, all read from
        /// configuration. m_iCustType 0 maps each member to its own customer; 1 sends every order
        /// to the single customer in m_sCcode. btnOption_Click reads them again after the option
        /// dialog closes with OK.
        /// </summary>
        int m_iOcode, m_iScode, m_iCustType;
        string m_sCcode;

        /// <summary>
        /// Empty receive-table template from LoadDataReceipt. SaveRecv copies it for each new
        /// receipt rather than building the receipt row from nothing.
        /// </summary>
        DataTable m_dtTableRecTemp = null;
        /// <summary>
        /// Bank-book and card rows picked per payment method by SetReceiptTotal. SaveRecv uses the
        /// first row of each, and treats a null or empty table as no account set for that method.
        /// </summary>
        DataTable m_dtAccount = null, m_dtBank = null, m_dtCard = null, m_dtImagine = null;


        #region 공용 이벤트 및 메서드

        public SollazoOrderManageUC()
        {
            InitializeComponent();

            // The grid configs are keyed off the form config's ID, so the form config must be
            // fetched before either grid config.
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_cfgGrid_Sub = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Sub");

            // 초기화

            m_dtTable_Err = null;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // When the shared load logic fails, the form closes before any settings are read or
            // controls are filled.
            if (!LoadedCommon(m_cfgForm))
            {
                Close();
                return;
            }

            // Each stored value is decrypted with the application key; the second argument to
            // GetValue is the fallback used when the setting is absent.
            m_sDb_Host = MjLib.Crypto.DecryptAES128(GVar.ConfigDB.GetValue("벨벳_쇼핑몰IP", "ENCRYPTED_SHOP_DB_HOST").ToString(), GVar.CRYPT_KEY);
            m_sDb_User = MjLib.Crypto.DecryptAES128(GVar.ConfigDB.GetValue("벨벳_쇼핑몰ID", "ENCRYPTED_SHOP_DB_USER").ToString(), GVar.CRYPT_KEY);
            m_sDb_Pwd = MjLib.Crypto.DecryptAES128(GVar.ConfigDB.GetValue("벨벳_쇼핑몰PW", "ENCRYPTED_SHOP_DB_PASSWORD").ToString(), GVar.CRYPT_KEY);
            m_sDb_Name = MjLib.Crypto.DecryptAES128(GVar.ConfigDB.GetValue("벨벳_쇼핑몰DB", "ENCRYPTED_SHOP_DB_NAME").ToString(), GVar.CRYPT_KEY);

            // int.Parse throws on a stored value that is not numeric. When the settings are
            // absent, office and storehouse default to 1 and the mapping mode to 0 (per member).
            m_iOcode = int.Parse(GVar.ConfigDB.GetValue("벨벳_관할사업장", "1").ToString());
            m_iScode = int.Parse(GVar.ConfigDB.GetValue("벨벳_관할창고", "1").ToString());
            m_iCustType = int.Parse(GVar.ConfigDB.GetValue("벨벳_거래처매핑적용방식", "0").ToString());
            // The batch customer code is stored per office, so the key includes m_iOcode. An empty
            // result means no batch customer, which TransValid rejects when the batch mode is on.
            m_sCcode = GVar.ConfigDB.GetValue("벨벳_거래처매핑코드_" + m_iOcode.ToString(), "").ToString();

            #region 공용초기화

            // Each combo gets fixed index/text pairs; RefreshSheet and the SelectionChanged
            // handlers work by SelectedIndex, where index 0 always means no filter.
            List<KeyValuePair<int, string>> arrData = new List<KeyValuePair<int, string>>();

            arrData.Add(new KeyValuePair<int, string>(0, "주문일자"));
            arrData.Add(new KeyValuePair<int, string>(1, "결제일자"));
            arrData.Add(new KeyValuePair<int, string>(2, "송장등록일자"));

            cmbType.ItemsSource = arrData;
            // The index is restored while nothing was selected before, so the SelectionChanged
            // event sees no removed items and does not start a query during loading.
            cmbType.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbType", "0").ToString());

            dtpDate.ToDay();

            arrData = new List<KeyValuePair<int, string>>();

            arrData.Add(new KeyValuePair<int, string>(0, "전체"));
            arrData.Add(new KeyValuePair<int, string>(1, "주문"));
            arrData.Add(new KeyValuePair<int, string>(2, "쇼핑"));
            arrData.Add(new KeyValuePair<int, string>(3, "입금"));
            arrData.Add(new KeyValuePair<int, string>(4, "준비"));
            arrData.Add(new KeyValuePair<int, string>(5, "배송"));
            arrData.Add(new KeyValuePair<int, string>(6, "완료"));

            cmbStatus.ItemsSource = arrData;
            cmbStatus.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbStatus", "0").ToString());

            arrData = new List<KeyValuePair<int, string>>();

            arrData.Add(new KeyValuePair<int, string>(0, "전체"));
            arrData.Add(new KeyValuePair<int, string>(1, "무통장"));
            arrData.Add(new KeyValuePair<int, string>(2, "가상계좌"));
            arrData.Add(new KeyValuePair<int, string>(3, "계좌이체"));
            arrData.Add(new KeyValuePair<int, string>(4, "휴대폰"));
            arrData.Add(new KeyValuePair<int, string>(5, "신용카드"));

            cmbSettleCase.ItemsSource = arrData;
            cmbSettleCase.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbSettleCase", "0").ToString());

            // cmbSaleYn's items come from markup; its restored index later decides what
            // SearchTrans keeps after each query.
            cmbSaleYn.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbSaleYn", "0"));

            #endregion

            // Grid setup runs after the combos are filled, and the error table is created last;
            // nothing queries the databases during loading.
            InitSpread();

            // Copy gives the form its own error table with the template's columns, so clearing and
            // filling it per batch leaves the template unchanged.
            m_dtTable_Err = ModShopLinker.GetSLErrEmptyTable().Copy();
        }

        /// <summary>
        /// Applies the saved layouts and number formats to both grids, then restores the
        /// proportional heights of the two grid rows. A saved height of 0, the default, leaves the
        /// height set in markup.
        /// </summary>
        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this);
            // Money columns follow the amount decimal setting; in the lower grid, quantity and
            // unit price follow their own decimal settings.
            dataGrid1.SetColumnTypeNumber("od_cart_price", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("od_receipt_price", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("od_cancel_price", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("od_refund_price", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("od_receipt_point", GVar.ConfigDB.OptAmtDecNum);

            dataGrid2.SetMjStyle(m_cfgGrid_Sub, this);
            dataGrid2.SetColumnTypeNumber("ct_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid2.SetColumnTypeNumber("ct_price", GVar.ConfigDB.OptPriceDecNum);
            dataGrid2.SetColumnTypeNumber("ct_total", GVar.ConfigDB.OptAmtDecNum);

            double dInitValue = 0;

            // Heights are saved as ActualHeight pixels and restored as star weights, so only their
            // ratio matters. Example: saved values 300 and 150 give the upper grid twice the share
            // of the lower one.
            dInitValue = GMod.ConvertToDouble(m_cfgForm.GetValue("gridrow1Height", "0"));
            if (dInitValue != 0) gridrow1.Height = new GridLength(dInitValue, GridUnitType.Star);

            dInitValue = GMod.ConvertToDouble(m_cfgForm.GetValue("gridrow2Height", "0"));
            if (dInitValue != 0) gridrow2.Height = new GridLength(dInitValue, GridUnitType.Star);
        }

        // 그리드 행 높이 저장
        private void SaveColumnDefinition()
        {
            // The saved pixel heights are read back by InitSpread as star weights on the next
            // load.
            m_cfgForm.SetValue("gridrow1Height", gridrow1.ActualHeight.ToString());
            m_cfgForm.SetValue("gridrow2Height", gridrow2.ActualHeight.ToString());
        }

        /// <summary>
        /// Closes the form when the user lacks view rights, then opens the shop connection.
        /// ShopDB_Open reads the fields that Window_Loaded decrypts, so this handler depends on
        /// loading having finished first.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.VIEW_OR_USE, false))
            {
                Close();
                return;
            }

            // A failed connection shows a message and closes the form, so no later handler runs
            // without the shop connection.
            if (!ShopDB_Open())
            {
                MessageBox.Show("샘플 전용DB연결이 실패하였습니다.\n\n확인 후 다시 시도하여 주십시오.", Properties.Resources.Str01055);
                Close();
                return;
            }
        }

        /// <summary>
        /// Closes the shop connection first, then saves the form settings, both grid layouts and
        /// the current row heights for the next load.
        /// </summary>
        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            ShopDB_Close();

            ClosingCommon(m_cfgForm);

            dataGrid1.MjSaveLayout();
            dataGrid2.MjSaveLayout();

            SaveColumnDefinition();
        }

        /// <summary>
        /// F4 deletes links, F5 queries, F7 prints, F8 exports and Escape closes, each only with no
        /// modifier key held. With a modifier the handler returns and leaves the key unhandled for
        /// other handlers.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F4:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;
                    ControlsUtil.PerformClick(btnDel);
                    e.Handled = true;
                    break;
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;
                    ControlsUtil.PerformClick(btnQuery);
                    e.Handled = true;
                    break;
                // F6 has no action; it falls through without marking the key handled.
                case Key.F6:

                    break;
                case Key.F7:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;
                    ControlsUtil.PerformClick(btnPrint);
                    e.Handled = true;
                    break;
                case Key.F8:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;
                    ControlsUtil.PerformClick(btnExcel);
                    e.Handled = true;
                    break;
                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;
                    ControlsUtil.PerformClick(btnClose);
                    e.Handled = true;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Prints the upper grid in landscape once the print permission is confirmed; the
        /// permission check shows an information message and returns when the right is missing.
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);

                return;
            }

            MjDataGridPrintContent printCont = new MjDataGridPrintContent();

            // 출력 내용 설정
            printCont.Header.Title = this.Title;
            printCont.IsUseHeaderTop();
            // The top header shows the selected date range in brackets, taken from the two date
            // texts of the range picker.
            printCont.Header_Top.CenterText = "(" + dtpDate.Text1 + "~" + dtpDate.Text2 + ")";

            printCont.IsLandscape = true;

            dataGrid1.PrintDialog(printCont);
        }

        /// <summary>
        /// Exports the upper grid through GMod.ExportToExcel; the lower grid is not included.
        /// </summary>
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Shows the wait cursor while RefreshSheet queries both databases, then restores the
        /// arrow.
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            Cursor = Cursors.Wait;

            RefreshSheet();

            Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Rebuilds the upper grid: builds an order query for the shop database from the chosen
        /// date field, range, status and payment method, adds the local columns, marks each order
        /// as processed or not and with its mapped customer, applies the processed filter, sets
        /// od_id as key and binds the grid.
        /// </summary>
        private void RefreshSheet()
        {
            // 초기화

            m_dtTable = null;
            // Unbinding before the reload keeps the grid off the old table while it is being
            // replaced.
            dataGrid1.ItemsSource = null;

            #region 주문마스터조회

            string sSql = string.Empty;

            // 기본쿼리

            sSql = "SELECT";
            // Zero dates stored as '0000-00-00 00:00:00' become NULL, so they load as DBNull
            // instead of an invalid DateTime. ExportToSaleMaster and TransSaleMain cast od_time to
            // DateTime, so they need a real order time.
            sSql += " IF(a.od_time = '0000-00-00 00:00:00', NULL, a.od_time) AS od_time, a.od_id, a.od_status, a.mb_id, a.od_name, a.od_cart_price, a.od_receipt_price, a.od_cancel_price,";
            sSql += " a.od_refund_price, a.od_settle_case,";
            sSql += " IF(a.od_receipt_time = '0000-00-00 00:00:00', NULL, a.od_receipt_time) AS od_receipt_time,";
            sSql += " IF(a.od_invoice_time = '0000-00-00 00:00:00', NULL, a.od_invoice_time) AS od_invoice_time,";
            sSql += " a.od_receipt_point, b.mb_6, a.od_level, a.od_gb_memo,";
            sSql += " a.od_pg, a.od_tno, a.od_app_no, a.od_escrow, a.od_bank_account";
            // The inner join drops orders whose mb_id has no member row, and supplies mb_6 for the
            // grid.
            sSql += " FROM g5_care_shop_order AS a";
            sSql += " INNER JOIN g5_care_member AS b ON a.mb_id = b.mb_id";

            // 조건

            string sWhere = string.Empty;

            // Index 0 filters on order time, 1 on payment time and 2 on invoice time. Each range
            // runs from 00:00:00 of the first date to 23:59:59 of the second, so both end days are
            // included whole.
            if(cmbType.SelectedIndex == 0)
            {
                sWhere += string.Format(" AND a.od_time  BETWEEN '{0} 00:00:00' AND '{1} 23:59:59' ", dtpDate.SelectedDate1.ToShortDateString(), dtpDate.SelectedDate2.ToShortDateString());
            }
            else if (cmbType.SelectedIndex == 1)
            {
                sWhere += string.Format(" AND a.od_receipt_time  BETWEEN '{0} 00:00:00' AND '{1} 23:59:59' ", dtpDate.SelectedDate1.ToShortDateString(), dtpDate.SelectedDate2.ToShortDateString());
            }
            else if(cmbType.SelectedIndex == 2)
            {
                sWhere += string.Format(" AND a.od_invoice_time  BETWEEN '{0} 00:00:00' AND '{1} 23:59:59' ", dtpDate.SelectedDate1.ToShortDateString(), dtpDate.SelectedDate2.ToShortDateString());
            }

            // Index 0 in either combo means all, so only a higher index adds a condition.
            if (cmbStatus.SelectedIndex > 0) sWhere += " AND a.od_status = '" + cmbStatus.SelectedValue.ToString() + "'";
            if (cmbSettleCase.SelectedIndex > 0) sWhere += " AND a.od_settle_case = '" + cmbSettleCase.SelectedValue.ToString() + "'";

            // Example: with only the date filter, sWhere starts " AND a.od_time", and Substring(4)
            // leaves " a.od_time", giving "WHERE a.od_time".
            if (sWhere != string.Empty) sSql = sSql + " WHERE" + sWhere.Substring(4); //--> 첫 AND 제거하기 위해 4글자(AND 하나 공백1개) 다음 글자부터 가져오기

            // Sorting by time, then id, gives a stable order for orders placed in the same second.
            sSql += " ORDER BY a.od_time, a.od_id";

            if (m_dtTable != null) m_dtTable.Dispose();

            // The previous table was disposed just above, so a failed query leaves m_dtTable null
            // instead of showing stale rows.
            m_dtTable = m_It_db.GetDataTable(sSql, true, false);

            if(m_dtTable != null)
            {

                #region 데이타 가져온 후 처리

                // The columns are added only after loading so CheckSyncMain can fill them.
                // sale_midx starts as an empty string, and that empty value is how later code
                // tells an unprocessed order.
                AddColumn();

                if (m_dtTable.Rows.Count > 0)
                {
                    // The mapping cache is loaded once, before the loop, because CheckSyncCust
                    // reads nothing else.
                    SetCustSyncTable();

                    // Each order costs one query against the main database for its sale link, so
                    // the wait dialog covers the whole loop.
                    WaitDialog dw = new WaitDialog(Owner, "매출/거래처 매핑 확인중...");

                    for (int i = 0; i < m_dtTable.Rows.Count; i++)
                    {
                        DataRow nRow = m_dtTable.Rows[i];

                        CheckSyncMain(nRow);
                    }

                    // AcceptChanges marks the filled rows as unchanged, so the marking is not
                    // treated as user edits.
                    m_dtTable.AcceptChanges();

                    dw.Close();
                }

                #endregion

            }

            // 처리여부조회

            SearchTrans();

            #region 인덱스 설정

            // The key is set after SearchTrans, so it applies to whichever table ends up bound to
            // the grid.
            m_It_db.CreateTablePrimaryKey(m_dtTable, "od_id");

            #endregion

            dataGrid1.ItemsSource = m_dtTable;

            // Shows a floating message when no order matched the filters.
            if (m_dtTable.Rows.Count == 0) FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);

            dataGrid1.View.Focus();
            #endregion
        }

        /// <summary>
        /// Adds five local columns: sale_midx and sale_trans hold the sale link and its '처리' or
        /// '미처리' mark, and code1, comp_name and ccode hold the mapped customer.
        /// </summary>
        private void AddColumn()
        {
            DataColumn nColumn;

            nColumn = new DataColumn("sale_midx", typeof(string));
            nColumn.DefaultValue = string.Empty;
            m_dtTable.Columns.Add(nColumn);

            nColumn = new DataColumn("sale_trans", typeof(string));
            nColumn.DefaultValue = string.Empty;
            m_dtTable.Columns.Add(nColumn);

            //거래처

            nColumn = new DataColumn("code1", typeof(string));
            // code1 and ccode default to DBNull so unmapped orders show blank cells, while the
            // string columns default to empty text.
            nColumn.DefaultValue = DBNull.Value;
            m_dtTable.Columns.Add(nColumn);

            nColumn = new DataColumn("comp_name", typeof(string));
            nColumn.DefaultValue = string.Empty;
            m_dtTable.Columns.Add(nColumn);

            nColumn = new DataColumn("ccode", typeof(int));
            nColumn.DefaultValue = DBNull.Value;
            m_dtTable.Columns.Add(nColumn);
        }

        /// <summary>
        /// Marks one order row with its sale link first and its customer mapping second; both only
        /// write local columns.
        /// </summary>
        private void CheckSyncMain(DataRow _nRow)
        {
            CheckSyncSale(_nRow);
            CheckSyncCust(_nRow);
        }

        /// <summary>
        /// Looks up sollazosync_sale_m in the main database by od_id. A hit stores its midx and
        /// '처리', no row stores '미처리', and only the first match is used.
        /// </summary>
        private void CheckSyncSale(DataRow _nRow)
        {
            string sSql = string.Empty;
            DataTable dataTable = null;

            sSql = "SELECT a.midx";
            sSql += " FROM sollazosync_sale_m AS a";
            sSql += " WHERE";
            sSql += " a.od_id = '" + SqlEsc(_nRow["od_id"]) + "'";

            // SqlEsc keeps quotes and backslashes in od_id inside the string literal of the query.
            dataTable = GVar.Db.GetDataTable(sSql, true, false);

            // A failed query leaves sale_midx and sale_trans at their empty defaults, so the order
            // counts as unprocessed for Trans.
            if (dataTable == null) return;

            if (dataTable.Rows.Count > 0)
            {
                _nRow["sale_midx"] = dataTable.Rows[0]["midx"].ToString();
                _nRow["sale_trans"] = "처리";
            }
            else
            {
                _nRow["sale_trans"] = "미처리";
            }
        }


        /// <summary>
        /// Finds the cached mapping with the same mb_id and od_name and copies its customer code,
        /// code1 and name into the order row. Nothing happens when the cache is null or empty or
        /// there is no match; among several matches the first one wins.
        /// </summary>
        private void CheckSyncCust(DataRow _nRow)
        {
            if (m_dtTable_SyncCust == null) return;

            if (m_dtTable_SyncCust.Rows.Count == 0) return;

            // FilterEsc doubles single quotes so a name such as O'Neil stays inside the filter
            // literal.
            DataRow[] dSelectRows = m_dtTable_SyncCust.Select(" mb_id = '" + FilterEsc(_nRow["mb_id"]) + "' AND od_name = '" + FilterEsc(_nRow["od_name"]) + "'");

            if (dSelectRows.Length > 0)
            {
                _nRow["code1"] = dSelectRows[0]["code1"];
                _nRow["comp_name"] = dSelectRows[0]["comp_name"];
                _nRow["ccode"] = dSelectRows[0]["ccode"];

                _nRow.AcceptChanges();
            }
        }

        /// <summary>
        /// Loads every customer mapping together with the customer's code1, name and alias into
        /// m_dtTable_SyncCust. The old table is dropped first, so a failed load leaves null, which
        /// CheckSyncCust treats as no mappings.
        /// </summary>
        private void SetCustSyncTable()
        {
            m_dtTable_SyncCust = null;

            // 쿼리

            string sSql = string.Empty;

            sSql = "SELECT a.code, a.ccode, a.mb_id, a.od_name, b.code1, b.comp_name, b.comp_alias";
            sSql += " FROM sollazosync_cust AS a";
            sSql += " INNER JOIN customers AS b ON a.ccode = b.code";

            // The mapping table lives in the main database, not the shop database, which is why
            // GVar.Db is used.
            m_dtTable_SyncCust = GVar.Db.GetDataTable(sSql, true, true);
        }

        // SQL 문자열 값 이스케이프
        private static string SqlEsc(object _value)
        {
            // Prepares a value for a single-quoted MySQL literal: backslashes are doubled because
            // MySQL reads them as escapes, and quotes are doubled so they cannot end the literal.
            // Example: a'b\c becomes a''b\\c. Null gives an empty string.
            return (_value == null ? string.Empty : _value.ToString()).Replace("\\", "\\\\").Replace("'", "''");
        }

        // DataTable.Select 필터 문자열 값 이스케이프
        private static string FilterEsc(object _value)
        {
            // DataTable.Select filters need only doubled quotes; a backslash is an ordinary
            // character there, so it is left alone. Example: O'Neil becomes O''Neil, and null
            // gives an empty string.
            return (_value == null ? string.Empty : _value.ToString()).Replace("'", "''");
        }

        #region 전용 DB 접속관련

        /// <summary>
        /// Creates a new MySQL connection from the decrypted settings and returns false when OpenDB
        /// fails.
        /// </summary>
        private bool ShopDB_Open()
        {
            m_It_db = new DbMySQL();

            // The options allow user variables in statements, use UTF-8, and set the command
            // timeout to 0, which the MySQL connector reads as no limit.
            if (!m_It_db.OpenDB(m_sDb_Host, m_sDb_Name, m_sDb_User, m_sDb_Pwd, ";allow user variables=true;CharSet=utf8;default command timeout=0;")) return false;

            return true;
        }

        private void ShopDB_Close()
        {
            // The null check covers a form that closes before ShopDB_Open has run.
            if (m_It_db != null) m_It_db.CloseDB();
        }


        #endregion

        #endregion

        #region 공용 함수

        // 상단 그리드 정렬
        private void dataGrid1_CustomColumnSort(object sender, CustomColumnSortEventArgs e)
        {
            // Keeps the row at the last list index at the bottom whatever the sort direction, and
            // leaves every other pair to the grid's normal comparison. Example: with 10 rows the
            // row at index 9 is compared with 1 when ascending and -1 when descending, the result
            // flipped with the sort order so that row still lands last.
            int iLastRowIndex = m_dtTable.Rows.Count - 1;

            e.Handled = true;

            // 마지막 행은 항상 맨 밑에 
            if (e.ListSourceRowIndex1 == iLastRowIndex)
            {
                e.Result = e.SortOrder == ColumnSortOrder.Ascending ? 1 : -1;
            }
            else if (e.ListSourceRowIndex2 == iLastRowIndex)
            {
                e.Result = e.SortOrder == ColumnSortOrder.Ascending ? -1 : 1;
            }
            else e.Handled = false;
        }

        // 상단 그리드 현재행 바꼈을때
        private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            // Keeps the grid selection in step with the current row, then loads the new order's
            // cart lines, or empties the lower table when no row is current.
            dataGrid1.RowChangedSelection(e);

            if (e.NewItem == null)
            {
                ClearDetailGrids();
                return;
            }

            RefreshData_Det(e.NewItem as DataRowView);
        }

        // 상단 그리드 포커스 받았을때
        private void dataview_GotFocus(object sender, RoutedEventArgs e)
        {
            // When the upper grid gets focus and has rows, opens the cell editor at once so typing
            // goes straight into the cell.
            var vw = sender as TableView;

            if (m_dtTable != null && m_dtTable.Rows.Count >= 1)
            {
                if (vw.ActiveEditor == null) vw.ShowEditor();
            }
        }


        // 에디터 키고 나서 텍스트 모두 선택하기
        private void dataview_ShownEditor(object sender, EditorEventArgs e)
        {
            var rowv = (DataRowView)e.Row;

            // SelectAll is queued on the dispatcher so it runs after this event handler has
            // returned and the editor shows its text.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                e.Editor.SelectAll();
            }));
        }



        #endregion


        // 하단 그리드 지우기
        private void ClearDetailGrids()
        {
            // Clear removes the rows but keeps the columns and binding, so the lower grid simply
            // shows nothing.
            if(m_dtDet != null) m_dtDet.Clear();
        }

        // 하단 상세 조회
        private void RefreshData_Det(DataRowView _rowv)
        {
            // 초기화
            ClearDetailGrids();

            // A null view comes from a current item that is not a DataRowView.
            if (_rowv == null) return;

            string sOd_id = _rowv.Row["od_id"].ToString();

            RefreshData_Det_Sub(sOd_id);
        }

        /// <summary>
        /// Loads the order's cart lines from the shop database with a computed line total, adds the
        /// mapping columns, marks each line from sollazosync_prod in the main database, sets ct_id
        /// as key and binds the lower grid.
        /// </summary>
        private void RefreshData_Det_Sub(string _sOd_id)
        {
            string sSql = string.Empty;

            sSql = "SELECT";
            sSql += " a.ct_id, a.it_id, a.it_name,";
            sSql += " a.ct_option, a.io_id,";
            sSql += " a.ct_status, a.ct_price, a.ct_qty,";
            // ct_total is computed in SQL. Example: ct_price 1500 and ct_qty 4 give 6000.
            sSql += " (a.ct_price * a.ct_qty) AS ct_total";
            sSql += " FROM g5_care_shop_cart AS a";
            sSql += " Where";
            sSql += " a.od_id = '" + SqlEsc(_sOd_id) + "'";
            sSql += " ORDER BY a.ct_id";

            if (m_dtDet != null) m_dtDet.Dispose();

            // The previous table was disposed just above, so a failed query leaves m_dtDet null.
            m_dtDet = m_It_db.GetDataTable(sSql, true, false);

            if (m_dtDet != null)
            {
                AddColumn_Det();

                if (m_dtDet.Rows.Count > 0)
                {
                    WaitDialog dw = new WaitDialog(Owner, "상품 매핑 확인중...");

                    for (int i = 0; i < m_dtDet.Rows.Count; i++)
                    {
                        DataRow nRow = m_dtDet.Rows[i];

                        // Each cart line triggers its own query against the main database.
                        CheckSyncProd(nRow);
                    }

                    m_dtDet.AcceptChanges();

                    dw.Close();

                }

            }

            #region 인덱스 설정

            // ct_id is unique within an order's lines, which the primary key relies on.
            m_It_db.CreateTablePrimaryKey(m_dtDet, "ct_id");

            #endregion

            dataGrid2.ItemsSource = m_dtDet;

        }

        /// <summary>
        /// Adds pcode1, pname and pcode for the mapped product. The codes default to DBNull and the
        /// name to empty, so unmapped lines show blank.
        /// </summary>
        private void AddColumn_Det()
        {
            DataColumn nColumn;

            nColumn = new DataColumn("pcode1", typeof(string));
            nColumn.DefaultValue = DBNull.Value;
            m_dtDet.Columns.Add(nColumn);

            nColumn = new DataColumn("pname", typeof(string));
            nColumn.DefaultValue = string.Empty;
            m_dtDet.Columns.Add(nColumn);

            nColumn = new DataColumn("pcode", typeof(int));
            nColumn.DefaultValue = DBNull.Value;
            m_dtDet.Columns.Add(nColumn);


        }

        /// <summary>
        /// Looks up the mapping by the exact it_id, it_name and io_id triple, so a renamed item or
        /// another option id counts as unmapped. Only the first match is copied, and AcceptChanges
        /// keeps the copy from counting as an edit.
        /// </summary>
        private void CheckSyncProd(DataRow _nRow)
        {
            string sSql = string.Empty;
            DataTable dataTable = null;

            sSql = "SELECT a.code, a.it_id, a.it_name, a.io_id, a.pcode, b.code1, b.name AS pname_real, b.norm, b.unit";
            sSql += " FROM sollazosync_prod AS a";
            sSql += " INNER JOIN product_m AS b ON a.pcode = b.code";
            sSql += " WHERE";
            sSql += " a.it_id = '" + SqlEsc(_nRow["it_id"]) + "'";
            sSql += " AND a.it_name = '" + SqlEsc(_nRow["it_name"]) + "'";
            sSql += " AND a.io_id = '" + SqlEsc(_nRow["io_id"]) + "'";

            dataTable = GVar.Db.GetDataTable(sSql, true, false);

            // A failed or empty lookup leaves the line with its blank defaults.
            if (dataTable == null || dataTable.Rows.Count == 0) return;

            _nRow["pcode1"] = dataTable.Rows[0]["code1"];
            _nRow["pname"] = dataTable.Rows[0]["pname_real"];
            _nRow["pcode"] = dataTable.Rows[0]["pcode"];

            _nRow.AcceptChanges();

        }

        /// <summary>
        /// Saves the new index and reruns the query by raising Click on btnQuery.
        /// </summary>
        private void cmbType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The removed-items check skips the first selection made during loading, so loading
            // alone does not start a query.
            if (e.RemovedItems.Count == 0) return;

            m_cfgForm.SetValue("cmbType", cmbType.SelectedIndex.ToString());

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void cmbStatus_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The item-count check also skips changes fired while the combo has no items yet.
            if (e.RemovedItems.Count == 0 || cmbStatus.Items.Count == 0) return;

            m_cfgForm.SetValue("cmbStatus", cmbStatus.SelectedIndex.ToString());

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void cmbSettleCase_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || cmbSettleCase.Items.Count == 0) return;

            m_cfgForm.SetValue("cmbSettleCase", cmbSettleCase.SelectedIndex.ToString());

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// Same saving and requerying as the other combos; the saved index decides what SearchTrans
        /// keeps.
        /// </summary>
        private void cmbSaleYn_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            if (e.RemovedItems.Count == 0 || cmbSaleYn.Items.Count == 0) return;

            m_cfgForm.SetValue("cmbSaleYn", cmbSaleYn.SelectedIndex.ToString());

            // Here the requery goes through ControlsUtil.PerformClick instead of raising the
            // routed event directly.
            ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// Starts a transfer only when the user has input rights on the sale-save screen in sale
        /// mode; without them nothing runs.
        /// </summary>
        private void btnSaleLink_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.Auth.CheckAuth(typeof(SaleSaveUC).Name, BizMode.SALE.ToString(), AuthorityType.INPUT, false, true))
            {
                return;
            }

            Trans();

        }

        /// <summary>
        /// Opens the option dialog on the form settings; only on OK are the four values read again,
        /// so the next transfer uses them.
        /// </summary>
        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            SollazoOrderOptionWindow wnd = new SollazoOrderOptionWindow(m_cfgForm) { Owner = this.Owner };

            // ShowDialog returns a nullable bool; comparing with true turns a cancel or close into
            // false.
            bool isSelected = wnd.ShowDialog() == true;

            if (isSelected == true)
            {
                // int.Parse throws on a stored value that is not numeric, as in Window_Loaded.
                m_iOcode = int.Parse(GVar.ConfigDB.GetValue("벨벳_관할사업장", "1").ToString());
                m_iScode = int.Parse(GVar.ConfigDB.GetValue("벨벳_관할창고", "1").ToString());
                m_iCustType = int.Parse(GVar.ConfigDB.GetValue("벨벳_거래처매핑적용방식", "0").ToString());
                m_sCcode = GVar.ConfigDB.GetValue("벨벳_거래처매핑코드_" + m_iOcode.ToString(), "").ToString();
            }
        }

        /// <summary>
        /// Runs a transfer batch: clears old errors, validates, asks for confirmation, resolves the
        /// batch customer in batch mode, asks for deal date and storehouse in the sale dialog,
        /// loads payment accounts, then sends each selected unprocessed row through Trans_Main.
        /// </summary>
        private void Trans()
        {
            double dCnt;
            int iSuccCnt, iErrCnt;
            DataRow nRow, nCust_Row = null;

            // Errors from an earlier batch are cleared here, so the list shown at the end belongs
            // to this batch alone.
            m_dtTable_Err.Clear();

            // Validation runs before any dialog, so a batch with nothing to do never asks for
            // confirmation.
            if (!TransValid()) return;

            // Answering No ends the batch before anything is written.
            if (MsgBox.ShowYesNo("정말 선택한 주문자료를 천년매출로 처리하시겠습니까?\n\n이미 넘기 자료는 건너뜁니다", "주문처리") == MessageBoxResult.No) return;

            //거래처코드
            if (m_iCustType == 1) nCust_Row = GetCombine_LinkCust(int.Parse(m_sCcode));

            // 매출 폼
            ShopMallOrderToSaleDialog xSlFormDlg = new ShopMallOrderToSaleDialog(false, true, true) { Owner = this.Owner };

            // The dialog starts from the configured office and storehouse; its returned storehouse
            // is what every detail row gets.
            xSlFormDlg.m_iOcode = m_iOcode;
            xSlFormDlg.m_iScode = m_iScode;

            // Cancelling the sale dialog ends the batch before anything is written.
            if (xSlFormDlg.ShowDialog() != true) return;

            DateTime dDate = xSlFormDlg.ResultDate;
            int iDateType = xSlFormDlg.ResultDateType;
            int iStorehouseCode = xSlFormDlg.ResultStorehouseCode;

            // The progress range is the whole selection, but only unprocessed rows advance it, so
            // the bar can stop short of full when some rows were already linked.
            dCnt = double.Parse(dataGrid1.SelectedItems.Count.ToString());
            iSuccCnt = 0;
            iErrCnt = 0;


            ProgressDialog pd = new ProgressDialog();
            pd.Show(Owner, "주문자료처리중...", dCnt);

            // Payment accounts are loaded once, before the loop, because SaveRecv reads them for
            // every order of the batch.
            SetReceiptTotal();

            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (var item in  dataGrid1.SelectedItems)
                {
                    // The grid rows are DataRowViews, so the cast gives the underlying order row
                    // that later steps update.
                    nRow = (item as DataRowView).Row;

                    // 처리가 되지 않은 자료만 처리
                    if (nRow["sale_midx"].ToString() == "")
                    {
                        // Rows that already have a sale_midx are skipped silently and not counted.
                        pd.Increase();

                        // iErrCnt counts every attempted row and iSuccCnt the successful ones, so
                        // equal counts mean no failures. Example: 5 attempted with 3 successes
                        // shows the error list headed with 5 and 3.
                        iErrCnt++;

                        if (Trans_Main(nRow, dDate, iDateType, iStorehouseCode, nCust_Row)) iSuccCnt++;
                    }
                }
            }

            pd.Close();

            // Only a batch with at least one failure opens the error list; a clean batch just
            // shows a floating message.
            if (iErrCnt == iSuccCnt)
            {
                FloatMsg.Show("※ 처리대상 " + iErrCnt.ToString() + "건 중 " + iSuccCnt.ToString() + "건 성공", this);

                dataGrid1.Focus();
            }
            else ShowErrDataTable("※ 처리대상 " + iErrCnt.ToString() + "건 중 " + iSuccCnt.ToString() + "건 성공");

        }

        /// <summary>
        /// Checks before a transfer that orders were loaded, some are selected, batch mode has a
        /// customer code, and at least one selected row is still unprocessed.
        /// </summary>
        private bool TransValid()
        {
            int iCnt = 0;

            if(m_dtTable == null)
            {
                MessageBox.Show("검색된 주문자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            if(dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show("[매출넘김] 처리할 주문자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            // Trans parses m_sCcode as an int in batch mode, so an empty code has to be stopped
            // here.
            if (m_iCustType == 1 && m_sCcode == "")
            {
                MessageBox.Show("일괄거래처동기화 방식은 거래처코드는 필수값입니다.\n환경설정창에서 거래처코드를 등록하여 주십시오.", Properties.Resources.Str01055);
                return false;
            }

            // The loop breaks at the first unprocessed row because one is enough to allow the
            // batch.
            iCnt = 0;
            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (var item in dataGrid1.SelectedItems)
                {
                    if((item as DataRowView).Row["sale_midx"].ToString() == "")
                    {
                        iCnt++;
                        break;
                    }
                }
            }

            if (iCnt == 0)
            {
                MessageBox.Show("매출로 처리할 자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            return true;

        }

        /// <summary>
        /// Picks the customer for one order and hands the order to TransSaleMain.
        /// </summary>
        private bool Trans_Main(DataRow _nRow, DateTime _destDate, int _iDateType, int _scode, DataRow _nRow_Cust = null)
        {
            DataRow nRow_Cust = null;

            // Mode 0 finds the member's own mapped customer and may prompt for one and save the
            // mapping; any other mode uses the batch customer row that Trans already read.
            if (m_iCustType == 0)
            {
                // 개별거래처동기화
                nRow_Cust = GetEach_LinkCust(_nRow);
            }
            else
            {
                // 일괄거래처동기화
                nRow_Cust = _nRow_Cust;
            }

            // A missing customer records an error for this order only; the batch goes on with the
            // next row.
            if (nRow_Cust == null)
            {
                SetErrDataTable(_nRow, "회원ID[회원명]: " + _nRow["mb_id"].ToString() + "[ " + _nRow["od_name"].ToString() + "] 에 대한 거래처정보를 가져오지 못했습니다.");
                return false;
            }

            // The wait cursor covers TransSaleMain, which does all the writing, and is restored on
            // both outcomes.
            this.Cursor = Cursors.Wait;

            // 매출넘김
            if (!TransSaleMain(_nRow, _destDate, _iDateType, _scode, nRow_Cust))
            {
                this.Cursor = Cursors.Arrow;
                return false;
            }

            this.Cursor = Cursors.Arrow;

            return true;
        }

        private void GetTransMastRow(DataRow _nRow, int _iStype, out DataRow _nReturnRow)
        {
            _nReturnRow = null;

            string sSql = string.Empty;
            string sMidx = string.Empty;
            DataTable dataTable = null;

            if (_iStype == 0)
            {
                // 매출
                sSql = "SELECT a.midx FROM brinelix_sale_d AS a";
                sSql += " WHERE";
                sSql += " a.brinelix_id = " + _nRow["id"].ToString();
                sSql += " GROUP BY a.midx";

                sMidx = GVar.Db.ExecuteScalar(sSql, true);

                if (sMidx != string.Empty)
                {
                    sSql = "SELECT a.* FROM sale_m AS a WHERE a.midx = " + sMidx;

                    dataTable = GVar.Db.GetDataTable(sSql, true, true);

                    if (dataTable == null) return;

                    if (dataTable.Rows.Count == 0) return;

                    _nReturnRow = dataTable.Rows[0];
                }
            }
            else
            {
                // 매입
                sSql = "SELECT a.midx FROM brinelix_ord_d AS a";
                sSql += " WHERE";
                sSql += " a.brinelix_id = " + _nRow["id"].ToString();
                sSql += " GROUP BY a.midx";

                sMidx = GVar.Db.ExecuteScalar(sSql, true);

                if (sMidx != string.Empty)
                {
                    sSql = "SELECT a.* FROM sale_ord_m AS a WHERE a.midx = " + sMidx;

                    dataTable = GVar.Db.GetDataTable(sSql, true, true);

                    if (dataTable == null) return;

                    if (dataTable.Rows.Count == 0) return;

                    _nReturnRow = dataTable.Rows[0];
                }
            }
        }

        // 매출 관련
        private bool TransSaleMain(DataRow _nRow, DateTime _destDate, int _IDateType, int _sCode, DataRow _nRow_Cust)
        {
            // _IDateType = 0: 선택일자, 1: 주문일자
            int iSeq = 0, iRowIndex = 0;
            // Writes one order as a sale: checks and maps the details, inserts the master, then
            // one detail per product, extra quantity, set component or other charge with a running
            // seq, then the receipt and the sollazosync_sale_m link. Any failure after the master
            // exists calls SaleDelRollBack so the partial sale is removed.
            string sRemarks = string.Empty;
            double dExtraUnitQty = 0, dExtraAddQty = 0, dExtraQty = 0;
            bool bSetYn = false;

            DataTable dataTable = null;
            DateTime dealDate;
            int iTemp_ExportSaleKey = -1;

            // Type 0 uses the dialog's date and any other type the order time; the cast throws if
            // od_time is DBNull.
            if (_IDateType == 0) dealDate = _destDate;
            else dealDate = (DateTime)_nRow["od_time"];


            // 상세자료에 대한 기본 유효성 점검
            if (!GetDetTableValid(_nRow, _nRow_Cust, out dataTable)) return false;

            // The receive template is reloaded for each order; SaveRecv copies it.
            LoadDataReceipt();

            DataRow nMasterRow = null;
            // An empty table with the sale master's columns supplies the new master row.
            TableBase dbMst = new SaleMstTable(GVar.Db, BizMode.SALE);
            DataTable dtMst = GVar.Db.GetEmptyDataTable(dbMst.TableName);

            nMasterRow = dbMst.GetNewRow(dtMst);

            // Returns the new midx, or -1 after recording why it failed.
            iTemp_ExportSaleKey = ExportToSaleMaster(dbMst, nMasterRow, _nRow, dealDate, _nRow_Cust["code"].ToString());

            if (iTemp_ExportSaleKey == -1)
            {
                SetErrDataTable(_nRow, "주문번호: [" + _nRow["od_id"].ToString() + "] 자료 매출처리시 오류발생!");
                return false;
            }

            TableBase dbDet = null;
            DataTable dtDet = null;

            dbDet = new SaleDetTable(GVar.Db, BizMode.SALE);
            dtDet = GVar.Db.GetEmptyDataTable(dbDet.TableName);

            // 주문상세자료 매출상세로 넘기기

            iRowIndex = 0;

            // iSeq starts at 0 and rises before each insert, so the details get seq 1, 2, 3 in
            // order, with extra-quantity and component rows taking their own numbers.
            for (; iRowIndex < dataTable.Rows.Count; iRowIndex++)
            {
                DataRow nDetRow = dataTable.Rows[iRowIndex];

                // 상품
                if (int.Parse(nDetRow["odtype"].ToString()) == 1 && nDetRow["detail_pcode"].ToString() != "")
                {
                    // 세트유무에 따른 구성품 분리
                    bSetYn = false;
                    // A set product is split into its components only when the ProductSetType
                    // setting is 0 and the mapped product has set_yn other than 0; otherwise the
                    // set is sold as a single line.
                    if (GVar.ConfigDB.ProductSetType == 0 && int.Parse(nDetRow["set_yn"].ToString()) != 0) bSetYn = true;

                    if (!bSetYn)
                    {
                        // 추가수량 = (주문수량 / extranum1)의 정수부 * extranum2
                        dExtraUnitQty = double.Parse(nDetRow["extranum1"].ToString());
                        dExtraAddQty = double.Parse(nDetRow["extranum2"].ToString());

                        // A zero unit avoids a division by zero. Example: ct_qty 25, extranum1 10
                        // and extranum2 1 give Truncate(2.5) = 2, times 1 = 2 extra units.
                        if (dExtraUnitQty == 0) dExtraQty = 0;
                        else dExtraQty = Math.Truncate(double.Parse(nDetRow["ct_qty"].ToString()) / dExtraUnitQty);

                        dExtraQty *= dExtraAddQty;

                        iSeq++;
                        DataRow nSaleDetRow = dbDet.GetNewRow(dtDet);
                        if (!ExportToSaleDetail(iSeq, nDetRow, nSaleDetRow, nMasterRow, dbDet, _sCode, _nRow_Cust, dealDate))
                        {
                            SetErrDataTable(_nRow, "주문번호: [" + _nRow["od_id"].ToString() + "] 자료 매출처리시 오류발생!");
                            SaleDelRollBack(_nRow, iTemp_ExportSaleKey);
                            return false;
                        }

                        // The extra units go on their own detail line after the product line,
                        // priced at 0.
                        if (dExtraQty > 0)
                        {
                            iSeq++;
                            DataRow nExtraDetRow = dbDet.GetNewRow(dtDet);
                            if (!ExportToSaleDetail(iSeq, nDetRow, nExtraDetRow, nMasterRow, dbDet, _sCode, _nRow_Cust, dealDate, null, true, dExtraQty))
                            {
                                SetErrDataTable(_nRow, "주문번호: [" + _nRow["od_id"].ToString() + "] 자료 매출처리시 오류발생!");
                                SaleDelRollBack(_nRow, iTemp_ExportSaleKey);
                                return false;
                            }
                        }
                    }
                    else
                    {
                        // sRemarks holds a query for the set's components with their own code, tax
                        // type, packing and extra figures, child_qty per set, and the sale price
                        // from product_d.
                        sRemarks = "SELECT";
                        sRemarks += " b.code AS detail_pcode, b.name AS detail_pname, b.norm AS detail_pnorm, b.tax_yn AS  detail_tax_type,";
                        sRemarks += " b.packqty, b.bowlpackqty, b.extranum1, b.extranum2, a.child_qty, c.saleprice AS ct_price";
                        sRemarks += " FROM product_set AS a";
                        sRemarks += " INNER JOIN product_m AS b ON a.child_pcode = b.code";
                        // The product_d join is limited to this office, so a component without a
                        // price row for the office is left out.
                        sRemarks = sRemarks + " INNER JOIN product_d AS c ON b.code = c.pcode AND c.ocode = " + m_iOcode.ToString();
                        sRemarks += " WHERE";
                        sRemarks = sRemarks + " a.parent_pcode = " + nDetRow["detail_pcode"].ToString();

                        DataTable dataTable2 = GVar.Db.GetDataTable(sRemarks, true, false);

                        // A set that yields no components fails the whole order and removes what
                        // was written so far.
                        if (dataTable2 == null || dataTable2.Rows.Count == 0)
                        {
                            SetErrDataTable(_nRow, "주문번호: [" + _nRow["od_id"].ToString() + "] 중 상품명 : " + nDetRow["it_name"].ToString() + " 와 매핑된 상품의 구성품이 없습니다.");
                            SaleDelRollBack(_nRow, iTemp_ExportSaleKey);
                            return false;
                        }
                        else
                        {
                            // Each component becomes its own detail line, priced from its
                            // product_d sale price.
                            foreach (DataRow dr in dataTable2.Rows)
                            {
                                iSeq++;
                                DataRow nSaleDetRow = dbDet.GetNewRow(dtDet);
                                if (!ExportToSaleDetail(iSeq, nDetRow, nSaleDetRow, nMasterRow, dbDet, _sCode, _nRow_Cust, dealDate, dr))
                                {
                                    SetErrDataTable(_nRow, "주문번호: [" + _nRow["od_id"].ToString() + "] 자료 매출처리시 오류발생!");
                                    SaleDelRollBack(_nRow, iTemp_ExportSaleKey);
                                    return false;
                                }
                            }
                        }
                    }
                }
                // 그 외(장바구니 할인, 배송비, 포인트 결제)
                else
                {
                    iSeq++;
                    DataRow nSaleDetRow = dbDet.GetNewRow(dtDet);
                    // odtype 2, 3 and 4 are the cart discount, shipping and point lines that
                    // SearchOrdDetail builds from the order itself.
                    if (!ExportToSaleDetail_Etc(iSeq, nDetRow, nSaleDetRow, nMasterRow, dbDet, _sCode, _nRow_Cust, dealDate, int.Parse(nDetRow["odtype"].ToString())))
                    {
                        SetErrDataTable(_nRow, "주문번호: [" + _nRow["od_id"].ToString() + "] 자료 매출처리시 오류발생!");
                        SaleDelRollBack(_nRow, iTemp_ExportSaleKey);
                        return false;
                    }
                  
                }
            }

            // The receipt is written only after every detail succeeded, for the order's paid
            // amount.
            SaveRecv(iTemp_ExportSaleKey, _nRow, dealDate, _nRow_Cust, GVar.LoginUser.UserCode);


            // The link row is what RefreshSheet reads as '처리'. When it cannot be written, the
            // receipt and the sale are deleted, so the order stays unprocessed.
            if (!InsertShopSale(nMasterRow, _nRow))
            {
                SetErrDataTable(_nRow, "주문번호: [" + _nRow["od_id"].ToString() + "] 자료 매출처리시 오류발생!");
                DeleteReceive(iTemp_ExportSaleKey.ToString());
                SaleDelRollBack(_nRow, iTemp_ExportSaleKey);
                return false;
            }

            return true;

        }

        // 매출 마스터 넘기기
        private int ExportToSaleMaster(TableBase _dbMst, DataRow _dtRowMst, DataRow _nRow_Sale, DateTime _destDate,  string _sCCode )
        {
            // Fills the new master row and inserts it, returning the midx read back from the row
            // after InsertRow, or -1 on validation or insert failure.
            DateTime sOd_time;
            string sRemarks = string.Empty;
            string sMemo = string.Empty;

            sOd_time = (DateTime)_nRow_Sale["od_time"];

            // od_gb_memo wins; when it is empty od_level is used, and either gets a " / " prefix.
            // Example: empty memo and level A give " / A"; both empty give no suffix.
            sMemo = _nRow_Sale["od_gb_memo"].ToString();
            if (sMemo == "")
            {
                sMemo = _nRow_Sale["od_level"].ToString();

                if (sMemo != "") sMemo = " / " + sMemo;
            }
            else sMemo = " / " + sMemo;


            // The dates are compared as yyyy-MM-dd text, so the time of day is ignored. When the
            // deal date differs, the remarks add the original order date in brackets.
            if (sOd_time.ToString("yyyy-MM-dd") == _destDate.ToString("yyyy-MM-dd"))
            {
                sRemarks = "샘플쇼핑몰주문자료" + sMemo + ", (" + _nRow_Sale["od_id"].ToString() + ")";
            }
            else
            {
                sRemarks = "샘플쇼핑몰주문자료 원주문일자[" + sOd_time.ToString("yyyy-MM-dd") + "]" + sMemo + ", (" + _nRow_Sale["od_id"].ToString() + ")";
            }

            // The master carries deal date, customer and office; InsertRow is then expected to
            // assign midx to the row.
            _dtRowMst["dealdate"] = _destDate;
            _dtRowMst["ccode"] = _sCCode;
            _dtRowMst["ocode"] = m_iOcode;
            // ORDER_EXPORT marks the master as created by this transfer, and the details and
            // receipt get the same mark.
            _dtRowMst["input_type"] = DataInputPath.ORDER_EXPORT;
            _dtRowMst["remarks"] = sRemarks;
            _dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowMst["data_updater"] = GVar.LoginUser.UserCode;


            // A validation failure records the table's own message when it gives one, otherwise a
            // general one.
            if (!_dbMst.IsValidInput(SaveMode.ADDNEW, _dtRowMst))
            {
                if (_dbMst.LastInvalidErrMessage != string.Empty) SetErrDataTable(_nRow_Sale, "주문자 : [" + _nRow_Sale["od_name"].ToString() + "] 매출등록시 유효성점검실패[" + _dbMst.LastInvalidErrMessage + "]");
                else SetErrDataTable(_nRow_Sale, "주문자 : [" + _nRow_Sale["od_name"].ToString() + "] 매출등록시 유효성점검실패");
                return -1;
            }

            // An insert failure returns -1 without an error entry; TransSaleMain then records a
            // general error for the order.
            if (!_dbMst.InsertRow(_dtRowMst, true)) return -1;

            return (int)_dtRowMst["midx"];
        }

        // 매출 상세 넘기기
        private bool ExportToSaleDetail(int _saleSeq, DataRow _nRow, DataRow _dtRowSaleDet, DataRow _dtRowSaleMst, TableBase _dbSaleDet, int _scode, DataRow _nRow_Cust, DateTime _destDate, DataRow _nUnbundleRow = null, bool _bExtraAddYn = false, double _dExtraQty = 0)
        {
            // Builds and inserts one sale detail in one of three modes: an extra-quantity line at
            // price 0, a set component whose quantity is order quantity times child_qty at the
            // component's price, or a plain product line at the order's own quantity and price.
            double dSendSale_Qty, dSendPriceVat, dSendPrice, d_sup_amt, dVat, dSendAmount, dSendDCAmt;
            double dSendBoxQty = 0, dSendBowlQty = 0, dSendPceQty = 0;

            int iPackQty = 0, iBowlPackQty = 0;

            // The extra-quantity mode is checked first, so such a line never reads the component
            // row even when one is passed.
            if (_bExtraAddYn)
            {
                // 추가수량은 단가 없이
                dSendSale_Qty = _dExtraQty;
                dSendPriceVat = 0;
            }
            else if (_nUnbundleRow != null)
            {
                // Example: 2 sets with child_qty 3 give 6 units of the component.
                dSendSale_Qty = double.Parse(_nRow["ct_qty"].ToString()) * double.Parse(_nUnbundleRow["child_qty"].ToString());
                dSendPriceVat = double.Parse(_nUnbundleRow["ct_price"].ToString());
            }
            else
            {
                dSendSale_Qty = double.Parse(_nRow["ct_qty"].ToString());
                dSendPriceVat = double.Parse(_nRow["ct_price"].ToString());
            }

            dSendDCAmt = 0;
            // The discount is fixed at 0, so the total is quantity times the VAT-inclusive price.
            // Example: 3 × 1200 = 3600.
            dSendAmount = dSendSale_Qty * dSendPriceVat - dSendDCAmt;

            if (_nUnbundleRow != null)
            {
                TaxType eTax = (TaxType)Convert.ToSByte(_nUnbundleRow["detail_tax_type"]);
                TaxCalculateType eVat = (TaxCalculateType)Convert.ToInt32(_nRow_Cust["vattype"]);
                // FnPrice splits the total into unit price, supply amount and VAT from the
                // product's tax type and the customer's vattype; these values, not the order
                // price, go into the row.
                FnPrice.GetPriceAmtVatByTotal(dSendAmount, dSendSale_Qty, eTax, eVat, out dSendPrice, out d_sup_amt, out dVat);

                iPackQty = int.Parse(_nUnbundleRow["packqty"].ToString());
                iBowlPackQty = int.Parse(_nUnbundleRow["bowlpackqty"].ToString());
            }
            else
            {
                TaxType eTax = (TaxType)Convert.ToSByte(_nRow["detail_tax_type"]);
                TaxCalculateType eVat = (TaxCalculateType)Convert.ToInt32(_nRow_Cust["vattype"]);
                FnPrice.GetPriceAmtVatByTotal(dSendAmount, dSendSale_Qty, eTax, eVat, out dSendPrice, out d_sup_amt, out dVat);

                iPackQty = int.Parse(_nRow["packqty"].ToString());
                iBowlPackQty = int.Parse(_nRow["bowlpackqty"].ToString());
            }

            // The quantity is spread into box, bowl and piece counts from the pack sizes, and the
            // bowl level is used only when GVar.IsBowlUse is set.
            if (GVar.IsBowlUse) GMod.CalculateQtyToBox(dSendSale_Qty, iPackQty, iBowlPackQty, out dSendBoxQty, out dSendBowlQty, out dSendPceQty);
            else GMod.CalculateQtyToBox(dSendSale_Qty, iPackQty, out dSendBoxQty, out dSendPceQty);

            // The detail takes midx from the master row, which must already hold the inserted key.
            _dtRowSaleDet["midx"] = _dtRowSaleMst["midx"];
            _dtRowSaleDet["seq"] = _saleSeq;
            _dtRowSaleDet["qty"] = dSendSale_Qty;
            _dtRowSaleDet["price"] = dSendPrice;
            _dtRowSaleDet["sup_amt"] = d_sup_amt;
            _dtRowSaleDet["vat"] = dVat;
            _dtRowSaleDet["dc"] = dSendDCAmt;
            _dtRowSaleDet["tot_amt"] = dSendAmount;
            if (_nUnbundleRow != null)
            {
                _dtRowSaleDet["pcode"] = _nUnbundleRow["detail_pcode"];
                _dtRowSaleDet["pname"] = _nUnbundleRow["detail_pname"];
                _dtRowSaleDet["pnorm"] = _nUnbundleRow["detail_pnorm"];
                _dtRowSaleDet["tax_type"] = _nUnbundleRow["detail_tax_type"];
                // Component rows name the parent's mapped product in their remarks, so each line
                // can be traced back to the set.
                _dtRowSaleDet["remarks"] = "샘플쇼핑몰자료 [" + _nRow["od_id"].ToString() + "], 상품명 : [" + _nRow["detail_pname"].ToString() + "]의 구성품";
            }
            else
            {
                _dtRowSaleDet["pcode"] = _nRow["detail_pcode"];
                _dtRowSaleDet["pname"] = _nRow["detail_pname"];
                _dtRowSaleDet["pnorm"] = _nRow["detail_pnorm"];
                _dtRowSaleDet["tax_type"] = _nRow["detail_tax_type"];
                _dtRowSaleDet["remarks"] = "샘플쇼핑몰자료 [" + _nRow["od_id"].ToString() + "]";
            }
            _dtRowSaleDet["box_qty"] = dSendBoxQty;
            _dtRowSaleDet["bowl_qty"] = dSendBowlQty;
            _dtRowSaleDet["pce_qty"] = dSendPceQty;
            _dtRowSaleDet["scode"] = _scode;
            _dtRowSaleDet["input_type"] =  DataInputPath.ORDER_EXPORT;
            // Both shop_type and input_type mark the row as coming from this order transfer.
            _dtRowSaleDet["shop_type"] = ShopType.SOLLAZO_OPENMARKET;
            _dtRowSaleDet["charge_code"] = _nRow_Cust["charge_code"];
            _dtRowSaleDet["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowSaleDet["data_updater"] = GVar.LoginUser.UserCode;

            // A validation failure records the table's message when it gives one, otherwise a
            // general one.
            if (!_dbSaleDet.IsValidInput(SaveMode.ADDNEW, _dtRowSaleDet))
            {
                if (_dbSaleDet.LastInvalidErrMessage != string.Empty) SetErrDataTable(_nRow, "주문자 : [" + _nRow["od_name"].ToString() + "] 매출등록시 유효성점검실패[" + _dbSaleDet.LastInvalidErrMessage + "]");
                else SetErrDataTable(_nRow, "주문자 : [" + _nRow["od_name"].ToString() + "] 매출등록시 유효성점검실패");
                return false;
            }

            // The master row is passed along with the detail to InsertRow.
            if (!_dbSaleDet.InsertRow(_dtRowSaleDet, _dtRowSaleMst, true)) return false;

            return true;
        }

        // 매출 상세 넘기기(상품이외)
        private bool ExportToSaleDetail_Etc(int _saleSeq, DataRow _nRow, DataRow _dtRowSaleDet, DataRow _dtRowSaleMst, TableBase _dbSaleDet, int _scode, DataRow _nRow_Cust, DateTime _destDate, int _iType)
        {
            // Writes a non-product charge as a single detail with no boxes and the whole quantity
            // as pieces. Discount and shipping use product code 1 with a fixed name; the point
            // line uses the product from the point-payment setting when exactly one such product
            // exists.
            int iTempPCode = 1, iTax_Type = 0;
            string sTempPName = string.Empty, sSql = string.Empty;
            double dSendSale_Qty = 0, dSendPriceVat = 0, dSendPrice = 0, d_sup_amt = 0, dVat = 0, dSendAmount = 0;
            double dSendDCAmt = 0;

            DataTable dataTable = null;

            // Type 2 negates the quantity. Example: a cart coupon of 3000 becomes qty -1 × 3000 =
            // -3000, lowering the sale total. Points already arrive negative in ct_price, so their
            // quantity stays 1.
            if(_iType == 2) dSendSale_Qty = double.Parse(_nRow["ct_qty"].ToString()) * -1;
            else dSendSale_Qty = double.Parse(_nRow["ct_qty"].ToString());

            dSendPriceVat = double.Parse(_nRow["ct_price"].ToString());

            if (_iType == 4)
            {
                // 포인트 결제
                iTempPCode = 1;

                // With the setting absent the query asks for code -1; unless exactly one row comes
                // back, iTempPCode stays 1 and the branch below fills the line.
                sSql = "SELECT a.code, a.name, a.tax_yn FROM product_m AS a WHERE a.code = " + GVar.ConfigDB.GetValue("벨벳포인트결제상품", "-1");

                dataTable = GVar.Db.GetDataTable(sSql, true, false);

                if (dataTable != null && dataTable.Rows.Count == 1)
                {
                    iTempPCode = int.Parse(dataTable.Rows[0]["code"].ToString());
                    sTempPName = dataTable.Rows[0]["name"].ToString();
                    iTax_Type = int.Parse(dataTable.Rows[0]["tax_yn"].ToString());

                    dSendDCAmt = 0;
                    dSendAmount = dSendSale_Qty * dSendPriceVat;

                    TaxType eTax = (TaxType)iTax_Type;
                    TaxCalculateType eVat = (TaxCalculateType)Convert.ToInt32(_nRow_Cust["vattype"]);
                    FnPrice.GetPriceAmtVatByTotal(dSendAmount, dSendSale_Qty, eTax, eVat, out dSendPrice, out d_sup_amt, out dVat);
                }

                // Reached when no product was found: the line gets a fixed name and tax type 1,
                // like the discount and shipping lines.
                if (iTempPCode == 1)
                {
                    sTempPName = "쇼핑몰 포인트 결제";

                    dSendDCAmt = 0;
                    dSendAmount = dSendSale_Qty * dSendPriceVat;

                    iTax_Type = 1;
                    TaxType eTax = (TaxType)iTax_Type;
                    TaxCalculateType eVat = (TaxCalculateType)Convert.ToInt32(_nRow_Cust["vattype"]);
                    FnPrice.GetPriceAmtVatByTotal(dSendAmount, dSendSale_Qty, eTax, eVat, out dSendPrice, out d_sup_amt, out dVat);
                }
            }
            else
            {
                // Discount and shipping share product code 1 and differ only in their names.
                iTempPCode = 1;

                if (_iType == 2)
                {
                    sTempPName = "장바구니 할인";
                }
                else if(_iType == 3)
                {
                    sTempPName = "배송비";

                }

                dSendDCAmt = 0;
                dSendAmount = dSendSale_Qty * dSendPriceVat;

                d_sup_amt = dSendAmount;

                iTax_Type = 1;
                TaxType eTax = (TaxType)iTax_Type;
                TaxCalculateType eVat = (TaxCalculateType)Convert.ToInt32(_nRow_Cust["vattype"]);
                FnPrice.GetPriceAmtVatByTotal(dSendAmount, dSendSale_Qty, eTax, eVat, out dSendPrice, out d_sup_amt, out dVat);
            }

            // The detail is tied to the master by midx and ordered by the seq from TransSaleMain.
            _dtRowSaleDet["midx"] = _dtRowSaleMst["midx"];
            _dtRowSaleDet["seq"] = _saleSeq;
            _dtRowSaleDet["qty"] = dSendSale_Qty;
            _dtRowSaleDet["price"] = dSendPrice;
            _dtRowSaleDet["sup_amt"] = d_sup_amt;
            _dtRowSaleDet["vat"] = dVat;
            _dtRowSaleDet["dc"] = dSendDCAmt;
            _dtRowSaleDet["tot_amt"] = dSendAmount;
            _dtRowSaleDet["pcode"] = iTempPCode;
            _dtRowSaleDet["pname"] = sTempPName;
            _dtRowSaleDet["pnorm"] = string.Empty;
            _dtRowSaleDet["tax_type"] = iTax_Type;
            _dtRowSaleDet["remarks"] = "샘플쇼핑몰자료 [" + _nRow["od_id"].ToString() + "]";

            // These charges carry no packing, so the whole quantity goes into pce_qty.
            _dtRowSaleDet["box_qty"] = 0;
            _dtRowSaleDet["bowl_qty"] = 0;
            _dtRowSaleDet["pce_qty"] = dSendSale_Qty;
            _dtRowSaleDet["scode"] = _scode;
            _dtRowSaleDet["input_type"] = DataInputPath.ORDER_EXPORT;
            _dtRowSaleDet["shop_type"] = ShopType.SOLLAZO_OPENMARKET;
            _dtRowSaleDet["charge_code"] = _nRow_Cust["charge_code"];
            _dtRowSaleDet["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowSaleDet["data_updater"] = GVar.LoginUser.UserCode;

            if (!_dbSaleDet.IsValidInput(SaveMode.ADDNEW, _dtRowSaleDet))
            {
                if (_dbSaleDet.LastInvalidErrMessage != string.Empty) SetErrDataTable(_nRow, "주문자 : [" + _nRow["od_name"].ToString() + "] 매출등록시 유효성점검실패[" + _dbSaleDet.LastInvalidErrMessage + "]");
                else SetErrDataTable(_nRow, "주문자 : [" + _nRow["od_name"].ToString() + "] 매출등록시 유효성점검실패");
                return false;
            }

            if (!_dbSaleDet.InsertRow(_dtRowSaleDet, _dtRowSaleMst, true)) return false;

            return true;
        }



        // 매출 싱크 테이블 처리
        private bool InsertShopSale(DataRow _SaleRow, DataRow _nRow)
        {
            // Records the link in sollazosync_sale_m with the new midx, the order's status and
            // payment details and the current time, then marks the grid row as processed.
            string sSql = string.Empty;

            // sollazosync_sale_m 삽입

            sSql = "INSERT INTO `sollazosync_sale_m` (`midx`, `od_id`, `status`, od_settle_case, od_refund_price, od_pg, od_tno, od_app_no, od_escrow, od_bank_account, od_receipt_time, sync_time) VALUES (";
            sSql += " " + _SaleRow["midx"].ToString();
            sSql += ",'" + SqlEsc(_nRow["od_id"]) + "'";
            sSql += ",'" + SqlEsc(_nRow["od_status"]) + "'";
            sSql += ",'" + SqlEsc(_nRow["od_settle_case"]) + "'";
            // od_refund_price and od_escrow go in unquoted, as numbers.
            sSql += "," + _nRow["od_refund_price"].ToString();
            sSql += ",'" + SqlEsc(_nRow["od_pg"]) + "'";
            sSql += ",'" + SqlEsc(_nRow["od_tno"]) + "'";
            sSql += ",'" + SqlEsc(_nRow["od_app_no"]) + "'";
            sSql += "," + _nRow["od_escrow"].ToString();
            sSql += ",'" + SqlEsc(_nRow["od_bank_account"]) + "'";


            // An empty payment time is stored as NULL instead of an empty string.
            if (_nRow["od_receipt_time"].ToString() == "")
                sSql += ", null";
            else sSql += ",'" + SqlEsc(_nRow["od_receipt_time"]) + "'";

            // now() stamps the link with the database server's time.
            sSql += ",now()";

            sSql += ")";

            // A result below 0 counts as failure, and the grid row then keeps its unprocessed
            // mark.
            if (GVar.Db.ExecuteNonQuery(sSql) < 0) return false;

            // AcceptChanges keeps the new link values from counting as user edits.
            _nRow["sale_midx"] = _SaleRow["midx"];

            _nRow["sale_trans"] = "처리";

            _nRow.AcceptChanges();

            return true;
        }

        // 매출 롤백
        private void SaleDelRollBack(DataRow _nRow, int _iNidx)
        {
            // Removes a partly written sale: deletes every detail row of the master, then the
            // master once no details remain. A failed query returns without deleting anything.
            string sSql = string.Empty;
            bool bIsMasterOnly = false;
            DataTable dataTable = null;

            sSql = "SELECT b.midx, b.seq, a.dealdate, b.taxno";
            sSql += " FROM sale_m AS a";
            sSql += " INNER JOIN sale_d AS b ON a.midx = b.midx";
            sSql += " WHERE";
            sSql += " b.midx = " + _iNidx.ToString();

            dataTable = GVar.Db.GetDataTable(sSql, true, false);

            if (dataTable == null) return;

            // No joined rows means only the master was written, for instance when the first detail
            // failed.
            if (dataTable.Rows.Count == 0) bIsMasterOnly = true;

            TableBase dbSaleMst = new SaleMstTable(GVar.Db, BizMode.SALE);
            TableBase dbSaleDet = new SaleDetTable(GVar.Db, BizMode.SALE);

            if (bIsMasterOnly)
            {
                // Even then the detail count is checked before the empty master is deleted.
                if (GVar.Db.GetRowCount("sale_d", "midx = " + _iNidx.ToString(), true) == 0) (dbSaleMst as SaleMstTable).DeleteEmptyMaster(_iNidx);
                return;
            }

            // Details are deleted one by one through the table class rather than with one SQL
            // statement.
            for (int iRow = 0; iRow < dataTable.Rows.Count; iRow++)
            {
                dbSaleDet.DeleteRow(_iNidx.ToString(), dataTable.Rows[iRow]["seq"].ToString(), true);
            }
            // The count is read again rather than assumed to be 0, so the master stays whenever
            // any detail is still present.
            if (GVar.Db.GetRowCount("sale_d", "midx = " + _iNidx.ToString(), true) == 0)
            {
                (dbSaleMst as SaleMstTable).DeleteEmptyMaster(_iNidx);
            }
        }



        private bool InsertSLSale(DataRow _SaleDet, DataRow _SLRow, bool _bCheckYn = true)
        {
            string sSql = string.Empty;

            sSql = "INSERT INTO `brinelix_sale_d` (`midx`, `seq`, `brinelix_id`, `brinelix_det_id`) VALUES (";
            sSql += _SaleDet["midx"].ToString();
            sSql += " ," + _SaleDet["seq"].ToString();
            sSql += " ," + int.Parse(_SLRow["id"].ToString()).ToString();
            sSql += " ," + int.Parse(_SLRow["det_id"].ToString()).ToString();
            sSql += ")";

            if (GVar.Db.ExecuteNonQuery(sSql) < 0) return false;

            if (_bCheckYn)
            {
                _SLRow["sale_midx"] = _SaleDet["midx"];
                _SLRow["sale_seq"] = _SaleDet["seq"];
                _SLRow["sale_trans"] = "처리";
                _SLRow.AcceptChanges();
            }

            return true;
        }

        // 거래처마스터 관련
        private int GetCust_Valid(DataRow _nSLRow)
        {
            string sSql = string.Empty;

            if (_nSLRow["cust_code"].ToString() == "") return -1;

            sSql = "SELECT COUNT(*) AS cnt FROM customers AS a WHERE a.code = " + _nSLRow["cust_code"].ToString();

            if (int.Parse(GVar.Db.ExecuteScalar(sSql, true)) == 0) return -1;

            return int.Parse(_nSLRow["cust_code"].ToString());
        }

        // 일괄동기화
        private DataRow GetCombine_LinkCust(int _iCcode)
        {
            // Reads the customer fields a transfer needs: code, office, names, VAT type, sale
            // price list as price_no, and charge_code.
            string sSql = string.Empty;
            DataTable dataTable;
            DataRow nReturnRow = null;


            sSql = "SELECT a.code, a.code1, a.ocode, a.comp_name, a.comp_alias, a.vattype, a.sale_price_no as price_no, a.charge_code";
            sSql += " FROM customers AS a";
            sSql += " WHERE ";
            sSql += " a.code = " + _iCcode.ToString();

            dataTable = GVar.Db.GetDataTable(sSql, true, false);

            if (dataTable == null) return null;

            // primary key 검사
            if (dataTable.Rows.Count == 1)
            {
                // Only a single match is returned; a failed query, no match or several matches all
                // give null.
                nReturnRow = dataTable.Rows[0];
            }

            return nReturnRow;
        }

        // 개별동기화
        private DataRow GetEach_LinkCust(DataRow _nSLRow)
        {
            // Finds the customer mapped to the order's mb_id and od_name. Without a single mapping
            // it opens the customer find window, new customers allowed, and saves the pick as a
            // new mapping; cancelling returns null.
            string sSql = string.Empty;
            int iCcode = -1;
            DataTable dataTable;
            DataRow nReturnRow = null;
            bool isUpdate = false;

            sSql = "SELECT a.ccode ";
            sSql += " , b.code1, b.comp_name";
            sSql += " , b.charge_code";
            sSql += " FROM sollazosync_cust AS a ";
            sSql += " INNER JOIN customers AS b ON a.ccode=b.code";
            sSql += " WHERE";
            sSql += " a.mb_id = '" + SqlEsc(_nSLRow["mb_id"]) + "'";
            sSql += " AND a.od_name = '" + SqlEsc(_nSLRow["od_name"]) + "'";

            dataTable = GVar.Db.GetDataTable(sSql, true, false);

            // Two or more mappings count as none, so the user is prompted as if the member were
            // unmapped.
            if (dataTable != null && dataTable.Rows.Count == 1)
            {
                iCcode = int.Parse(dataTable.Rows[0]["ccode"].ToString());
            }

            // 거래처설정 
            if (iCcode == -1)
            {
                // The find window is limited to this office and sale mode and starts with empty
                // search text.
                CustomersFindWindow.Params arg = new CustomersFindWindow.Params(string.Empty);

                arg.Ocode = m_iOcode;
                arg.BizMode = BizMode.SALE;
                arg.IsAllowAddNew = true;

                //매핑거래처창에 건네주는 타이틀
                arg.AddTitleName = "매핑회원ID : " + _nSLRow["mb_id"].ToString() + ", 회원명 : " + _nSLRow["od_name"].ToString();

                // The window's title shows the member id and name so the user knows which member
                // is being mapped.
                DataRow nSelectRow = TableBase.ShowFindWindow(new CustomersTable.DataFind(), arg, Window.GetWindow(this));

                if (nSelectRow != null)
                {
                    iCcode = int.Parse(nSelectRow["code"].ToString());
                }

                // Cancelling the window returns null, and Trans_Main records an error for the
                // order.
                if (iCcode == -1) return null;

                // isUpdate is set only when the new mapping row was saved.
                if (InsertCustMapping(iCcode, _nSLRow)) isUpdate = true;

            }

            // 거래처정보 가져옴

            if (iCcode == -1) return null;

            // The full customer row is read again by code, whichever way the code was found.
            nReturnRow = GetCombine_LinkCust(iCcode);

            // Only a newly saved mapping is written back to the grid row; other rows of the same
            // member keep their old values until the next refresh.
            if (isUpdate)
            {
                _nSLRow["code1"] = nReturnRow["code1"];
                _nSLRow["comp_name"] = nReturnRow["comp_name"];
                _nSLRow["ccode"] = nReturnRow["code"];
            }

            return nReturnRow;
        }

        // 매출 상세 유효성점검
        private bool GetDetTableValid(DataRow _nRow, DataRow _nRow_Cust, out DataTable _dtReturn)
        {
            // Loads the order's detail lines, adds columns for the mapped product, and requires
            // status 입금, 준비, 배송 or 완료. Each product line is then mapped in up to three tries; the
            // first line that stays unmapped fails the order. Returns true only when at least one
            // product line was mapped.
            bool bReturn = false, bNotMapping = false;
            string sRemarks = string.Empty;
            int iPcode = -1;
            DataTable dataTable = null;

            // The out table is null on every early failure.
            _dtReturn = null;

            // 매출상세는 상세데이타갖고 오기
            _dtReturn = SearchOrdDetail(_nRow["od_id"].ToString());

            // A failed query and an order without lines both record the same error and fail the
            // order.
            if (_dtReturn == null)
            {
                SetErrDataTable(_nRow, "주문번호: [" + _nRow["od_id"].ToString() + "]에 상세자료를 가져오지 못하였습니다.");
                return false;
            }

            if (_dtReturn.Rows.Count == 0)
            {
                SetErrDataTable(_nRow, "주문번호: [" + _nRow["od_id"].ToString() + "]에 상세자료를 가져오지 못하였습니다.");
                return false;
            }

            // These columns stay empty or 0 on non-product lines, and TransSaleMain sends those
            // lines to ExportToSaleDetail_Etc.
            DataColumn nAddColumn = new DataColumn("detail_pcode", typeof(string));
            nAddColumn.DefaultValue = string.Empty;
            _dtReturn.Columns.Add(nAddColumn);

            nAddColumn = new DataColumn("detail_pname", typeof(string));
            nAddColumn.DefaultValue = string.Empty;
            _dtReturn.Columns.Add(nAddColumn);

            nAddColumn = new DataColumn("detail_pnorm", typeof(string));
            nAddColumn.DefaultValue = string.Empty;
            _dtReturn.Columns.Add(nAddColumn);

            // The tax type defaults to 1, the same value the charge lines use.
            nAddColumn = new DataColumn("detail_tax_type", typeof(int));
            nAddColumn.DefaultValue = 1;
            _dtReturn.Columns.Add(nAddColumn);

            nAddColumn = new DataColumn("packqty", typeof(int));
            nAddColumn.DefaultValue = 0;
            _dtReturn.Columns.Add(nAddColumn);

            nAddColumn = new DataColumn("bowlpackqty", typeof(int));
            nAddColumn.DefaultValue = 0;
            _dtReturn.Columns.Add(nAddColumn);

            nAddColumn = new DataColumn("set_yn", typeof(int));
            nAddColumn.DefaultValue = 0;
            _dtReturn.Columns.Add(nAddColumn);

            // The extra figures default to 0, so a product without them gets no extra-quantity
            // line.
            nAddColumn = new DataColumn("extranum1", typeof(double));
            nAddColumn.DefaultValue = 0;
            _dtReturn.Columns.Add(nAddColumn);

            nAddColumn = new DataColumn("extranum2", typeof(double));
            nAddColumn.DefaultValue = 0;
            _dtReturn.Columns.Add(nAddColumn);


            // The status comes from the joined master, so every row carries the same value and the
            // first row stands for the whole order.
            DataRow nRow = _dtReturn.Rows[0];
            
            // 입금, 준비, 배송, 완료 상태만 처리
            if (nRow["mast_od_status"].ToString() == "입금" | nRow["mast_od_status"].ToString() == "준비" | nRow["mast_od_status"].ToString() == "배송" | nRow["mast_od_status"].ToString() == "완료")
            {

                // Only odtype 1 lines are checked; discount, shipping and point lines pass
                // unmapped.
                for (int i = 0; i < _dtReturn.Rows.Count; i++)
                {
                    DataRow nDetRow = _dtReturn.Rows[i];

                    // 상품 에러체크(장바구니 할인, 배송비, 포인트 결제 제외)
                    if (int.Parse(nDetRow["odtype"].ToString()) == 1)
                    {
                        // The state is reset per line so one line's lookup cannot carry into the
                        // next.
                        bReturn = false;
                        dataTable = null;
                        sRemarks = string.Empty;

                        // a. g5_care_shop_item -> sollazosync_prod
                        sRemarks = GetSyncProdTable();
                        sRemarks += " WHERE";
                        sRemarks += " a.it_id = '" + SqlEsc(nDetRow["it_id"]) + "'";
                        sRemarks += " AND a.it_name = '" + SqlEsc(nDetRow["it_name"]) + "'";
                        sRemarks += " AND a.io_id = '" + SqlEsc(nDetRow["io_id"]) + "'";

                        // First try: the stored mapping for the exact it_id, it_name and io_id
                        // triple.
                        dataTable = GVar.Db.GetDataTable(sRemarks, true, false);

                        if (dataTable == null)
                        {
                            bReturn = true;

                        }
                        else if (dataTable.Rows.Count == 0)
                        {
                            bReturn = true;

                        }

                        if (bReturn)
                        {
                            // b. product_m(code1 = ma_id) -> sollazosync_prod
                            bReturn = false;

                            // Second try, only when the item has a ma_id: a product whose code1
                            // equals it becomes the mapping.
                            if(nDetRow["ma_id"].ToString() != "")
                            {
                                iPcode = -1;
                                dataTable = null;

                                // SearchSycnProd returns the product code after saving a mapping,
                                // or -1. The mapping is then read back by pcode.
                                iPcode = SearchSycnProd(nDetRow["ma_id"].ToString(), nDetRow["it_id"].ToString(), nDetRow["it_name"].ToString(), nDetRow["io_id"].ToString());

                                // With no product found, dataTable stays null and the third try
                                // runs.
                                if (iPcode != -1)
                                {
                                    sRemarks = GetSyncProdTable();
                                    sRemarks += " WHERE";
                                    sRemarks += " a.pcode = " + iPcode.ToString();

                                    dataTable = GVar.Db.GetDataTable(sRemarks, true, false);

                                }

                                if (dataTable == null)
                                {
                                    bReturn = true;

                                }
                                else if (dataTable.Rows.Count == 0)
                                {
                                    bReturn = true;

                                }
                            }                            
                        }

                        // Third try: the user picks a product in a find window, and the pick is
                        // saved as a mapping.
                        if (bReturn)
                        {
                            bReturn = false;
                            iPcode = -1;
                            dataTable = null;


                            // 약식버튼 이용여부에 따른 2가지 상품조회창 사용
                            if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
                            {
                                // The PC setting chooses between the full and the short product
                                // window; both add new products and allow only one pick.
                                ProductFindWindow.Params arg = new ProductFindWindow.Params(string.Empty);

                                arg.Ocode = m_iOcode;
                                arg.IsAllowAddNew = true;
                                arg.IsAllowMultiSelect = false;
                                arg.IsMultiQtyView = false;

                                //매핑상품창에 건네주는 타이틀
                                arg.AddTitleName = "매핑상품코드 : " + nDetRow["it_id"].ToString() + ", 상품명 : " + nDetRow["it_name"].ToString();

                                DataRow nSelectRow = TableBase.ShowFindWindow(new ProductTable.DataFind(), arg, Window.GetWindow(this));

                                if (nSelectRow != null)
                                {
                                    iPcode = int.Parse(nSelectRow["code"].ToString());
                                }
                            }
                            else
                            {
                                // The short window takes its own parameter class but is opened
                                // with the same product finder as the full one.
                                ProductInformalFindWindow.Params arg = new ProductInformalFindWindow.Params(string.Empty);

                                arg.Ocode = m_iOcode;
                                arg.IsAllowAddNew = true;
                                arg.IsAllowMultiSelect = false;
                                arg.IsMultiQtyView = false;

                                //매핑상품창에 건네주는 타이틀
                                arg.AddTitleName = "매핑상품코드 : " + nDetRow["it_id"].ToString() + ", 상품명 : " + nDetRow["it_name"].ToString();

                                DataRow nSelectRow = TableBase.ShowFindWindow(new ProductTable.DataFind(), arg, Window.GetWindow(this));

                                if (nSelectRow != null)
                                {
                                    iPcode = int.Parse(nSelectRow["code"].ToString());
                                }
                            }
                            
                            // c. product_m -> sollazosync_prod
                            if (iPcode != -1 && InsertProdMapping(iPcode.ToString(), nDetRow["it_id"].ToString(), nDetRow["it_name"].ToString(), nDetRow["io_id"].ToString()))
                            {
                                // The mapping is read back by pcode only after the insert
                                // succeeded; a cancel or a failed insert leaves dataTable null.
                                sRemarks = GetSyncProdTable();
                                sRemarks += " WHERE";
                                sRemarks += " a.pcode = " + iPcode.ToString();

                                dataTable = GVar.Db.GetDataTable(sRemarks, true, false);

                            }

                        }

                        // Any product line still unmapped fails the whole order, and no sale is
                        // written.
                        if (dataTable == null)
                        {
                            SetErrDataTable(_nRow, "주문번호: [" + _nRow["od_id"].ToString() + "], 상세주문번호 : [" + nDetRow["ct_id"].ToString() + "]에 매핑상품이 없기때문에 해당 주문건은 건너뜁니다.");
                            return false;
                        }
                        else if (dataTable.Rows.Count == 0)
                        {
                            SetErrDataTable(_nRow, "주문번호: [" + _nRow["od_id"].ToString() + "], 상세주문번호 : [" + nDetRow["ct_id"].ToString() + "]에 매핑상품이 없기때문에 해당 주문건은 건너뜁니다.");
                            return false;
                        }

                        // The values are copied as strings and converted by the typed columns; for
                        // example "1" becomes the int 1.
                        nDetRow["detail_pcode"] = dataTable.Rows[0]["code"].ToString();
                        nDetRow["detail_pname"] = dataTable.Rows[0]["name"].ToString();
                        nDetRow["detail_pnorm"] = dataTable.Rows[0]["norm"].ToString();
                        nDetRow["detail_tax_type"] = dataTable.Rows[0]["tax_yn"].ToString();
                        nDetRow["packqty"] = dataTable.Rows[0]["packqty"].ToString();
                        nDetRow["bowlpackqty"] = dataTable.Rows[0]["bowlpackqty"].ToString();
                        nDetRow["set_yn"] = dataTable.Rows[0]["set_yn"].ToString();

                        // extranum1 and extranum2 feed the extra-quantity formula in
                        // TransSaleMain.
                        nDetRow["extranum1"] = dataTable.Rows[0]["extranum1"].ToString();
                        nDetRow["extranum2"] = dataTable.Rows[0]["extranum2"].ToString();

                        nDetRow.AcceptChanges();

                        // Set on any mapped product line, so an order made only of discount,
                        // shipping and point lines leaves it false.
                        bNotMapping = true;

                    }

                }
            } else
            {
                // An order in any other status is refused before a single line is mapped.
                SetErrDataTable(_nRow, "주문번호: [" + _nRow["od_id"].ToString() + "]는 자료를 처리할 주문상태가 아닙니다.\n처리가능주문상태 : 입금, 준비, 배송, 완료");
                return false;
            }

            // True only when at least one product line was mapped.
            return bNotMapping;
        }

        // 1. 주문 상세 자료
        private DataTable SearchOrdDetail(string _sOd_id)
        {
            // Returns the cart lines of one order plus up to three lines built from the order
            // itself, each joined to the order for its master fields. The built lines have odtype
            // 2, 3 and 4 with fixed ct_id values 10000, 10001 and 10002.
            string sSql = string.Empty;

            sSql = "SELECT";
            sSql += " b.mb_id, b.od_name,";
            // The order status is renamed mast_od_status so it does not clash with the line status
            // ct_status.
            sSql += " b.od_status AS mast_od_status, IF(b.od_time = '0000-00-00 00:00:00', NULL, b.od_time) AS od_time, ";
            sSql += " b.od_cart_price, b.od_receipt_price, b.od_cancel_price,";
            sSql += " IF(b.od_receipt_time = '0000-00-00 00:00:00', NULL, b.od_receipt_time) AS od_receipt_time,";
            sSql += " IF(b.od_invoice_time = '0000-00-00 00:00:00', NULL, b.od_invoice_time) AS od_invoice_time,";
            sSql += " b.od_refund_price, b.od_settle_case, b.od_bank_account, b.od_delivery_company, b.od_invoice,";
            sSql += " b.od_pg, b.od_tno, b.od_app_no, b.od_escrow,";
            sSql += " a.odtype, a.od_id, a.ct_id, a.it_id, a.it_name, a.ct_option, a.io_id, a.ct_status, a.ct_price, a.ct_qty, a.ct_total, a.ma_id,";
            sSql += " b.od_level, b.od_gb_memo";
            sSql += " FROM(";
            // 주문 상세
            sSql += " SELECT";
            // Real cart lines get odtype 1, and the item join supplies ma_id.
            sSql += " 1 AS odtype, a.od_id, a.ct_id, a.it_id, a.it_name, a.ct_option, a.io_id, a.ct_status, a.ct_price, a.ct_qty, (a.ct_price * a.ct_qty) AS ct_total, b.ma_id";
            sSql += " FROM g5_care_shop_cart AS a";
            // The inner join drops cart lines whose it_id has no item row.
            sSql += " INNER JOIN g5_care_shop_item AS b ON a.it_id = b.it_id";
            sSql += " Where";
            sSql += " a.od_id = '" + SqlEsc(_sOd_id) + "'";
            // 장바구니 할인처리
            sSql += " Union All";
            sSql += " SELECT";
            // The cart coupon becomes a line with quantity 1 and the coupon as price;
            // ExportToSaleDetail_Etc negates it later.
            sSql += " 2 AS odtype, a.od_id, 10000 AS ct_id, '' AS it_id, '장바구니할인' AS it_name, '' AS ct_option, '' AS io_id, a.od_status AS ct_status, a.od_cart_coupon AS ct_price,";
            sSql += " 1 AS ct_qty, a.od_cart_coupon AS ct_total, '' as ma_id";
            sSql += " FROM g5_care_shop_order AS a";
            sSql += " Where";
            sSql += " a.od_id = '" + SqlEsc(_sOd_id) + "'";
            sSql += " AND a.od_cart_coupon <> 0";
            // 배송비처리
            sSql += " Union All";
            sSql += " SELECT";
            sSql += " 3 AS odtype, a.od_id, 10001 AS ct_id, '' AS it_id, '배송비' AS it_name, '' AS ct_option, '' AS io_id, a.od_status AS ct_status,";
            // Shipping is od_send_cost + od_send_cost2 - od_send_coupon. Example: 3000 + 0 - 3000
            // = 0, so no shipping line is added.
            sSql += " (a.od_send_cost + a.od_send_cost2 - a.od_send_coupon) AS ct_price, 1 AS ct_qty,";
            sSql += " (a.od_send_cost + a.od_send_cost2 - a.od_send_coupon) AS ct_total, '' as ma_id";
            sSql += " FROM g5_care_shop_order AS a";
            sSql += " Where";
            sSql += " a.od_id = '" + SqlEsc(_sOd_id) + "'";
            sSql += " AND (a.od_send_cost + a.od_send_cost2 - a.od_send_coupon) <> 0";
            // 포인트결제처리
            sSql += " Union All";
            sSql += " SELECT";
            // Points are negated here, so the line already lowers the total without any change of
            // quantity.
            sSql += " 4 AS odtype, a.od_id, 10002 AS ct_id, '' AS it_id, '쇼핑몰 포인트 결제' AS it_name, '' AS ct_option, '' AS io_id, a.od_status AS ct_status, a.od_receipt_point * -1 AS ct_price,";
            sSql += " 1 AS ct_qty, a.od_receipt_point * -1 AS ct_total, '' as ma_id";
            sSql += " FROM g5_care_shop_order AS a";
            sSql += " Where";
            sSql += " a.od_id = '" + SqlEsc(_sOd_id) + "'";
            sSql += " AND a.od_receipt_point <> 0";
            sSql += " ) AS a";
            // Every built line and cart line gets the order's master fields through this join.
            sSql += " INNER JOIN g5_care_shop_order AS b ON a.od_id = b.od_id";

            // Reads from the shop database; any failure returns null, which GetDetTableValid
            // reports.
            return m_It_db.GetDataTable(sSql, true, true);
        }

        // 2. 싱크상품테이블에 조회
        private int SearchSycnProd(string _sMa_id, string _sIt_id, string _sIt_name, string _sIo_id)
        {
            // Looks for a product whose code1 equals ma_id; when one exists it saves a mapping
            // from the item triple to it and returns its code. Returns -1 when there is no product
            // or the insert fails.
            string sSql = string.Empty;
            string sNewCode = string.Empty;
            int iRcode = -1;

            // The first value from ExecuteScalar is used, so only one product is taken even when
            // several share the same code1.
            sSql = "SELECT a.code FROM product_m AS a";
            sSql += " WHERE";
            sSql += " a.code1 = '" + SqlEsc(_sMa_id) + "'";

            sNewCode = GVar.Db.ExecuteScalar(sSql, true);

            // The product is returned only when its mapping was also saved.
            if (sNewCode != "" && InsertProdMapping(sNewCode, _sIt_id, _sIt_name, _sIo_id)) iRcode = int.Parse(sNewCode);

            return iRcode;

        }

        /// <summary>
        /// Inserts a mapping with no check for an existing row.
        /// </summary>
        private bool InsertProdMapping(string _sPcode, string _sIt_id, string _sIt_name, string _sIo_id)
        {
            string sSql = string.Empty;

            sSql = "INSERT INTO `sollazosync_prod` (`pcode`, `it_id`, `it_name`, `io_id`) VALUES (";
            sSql += string.Format("{0}, '{1}', '{2}', '{3}')", _sPcode, SqlEsc(_sIt_id), SqlEsc(_sIt_name), SqlEsc(_sIo_id));

            // A result below 0 counts as failure.
            if (GVar.Db.ExecuteNonQuerySilent(sSql) < 0) return false;

            return true;
        }

        /// <summary>
        /// Base query joining mappings to their products, with the fields GetDetTableValid copies;
        /// callers add their own WHERE clause.
        /// </summary>
        private string GetSyncProdTable()
        {
            string sSql = string.Empty;

            sSql += "SELECT b.code, b.code1, b.name, b.norm, b.tax_yn, b.packqty, b.bowlpackqty, b.set_yn, b.extranum1, b.extranum2";
            sSql += " FROM sollazosync_prod AS a";
            sSql += " INNER JOIN product_m AS b ON a.pcode = b.code";

            return sSql;

        }

        /// <summary>
        /// Writes the receipt for a transferred order: copies the receive template, adds one row,
        /// chooses dealtype from the payment method, fills the bank or card fields and the paid
        /// amount, then inserts it and calls SetAccount only when the insert succeeds.
        /// </summary>
        private void SaveRecv(int _iSaleKey, DataRow nRow, DateTime _DestDate, DataRow _nRow_Cust, int _iCharge_code = 0)
        {
            RecvPayTable dbRecv = new RecvPayTable(GVar.Db);
            DataTable dataTableRec = null;

            double d_amount_sum = 0, d_point_sum = 0, dRateFee = 0, dFee = 0;
            int iDealType = 0, iTempPayDate = 0;

            // The receipt amount is od_receipt_price, the amount actually paid, not the cart
            // price.
            d_amount_sum = double.Parse(nRow["od_receipt_price"].ToString());

            // Without a template no receipt is written, and the sale stays in place.
            if (m_dtTableRecTemp != null) dataTableRec = m_dtTableRecTemp.Copy();

            if (dataTableRec == null) return;

            // The new row is marked unchanged before its fields are assigned with ChangedAssign.
            dbRecv.GetNewRow(dataTableRec);
            dataTableRec.Rows[0].AcceptChanges();

            // 결제종류 분류 - 계좌이체이면서 계좌정보가 있는 경우만 정상처리, 무통장이면서 계좌정보가 있는 경우만 정상처리, 가상계좌이면서 계좌정보가 있는 경우만 정상처리, 카드면서 카드정보가 있는 경우만 정상처리
            if (nRow["od_settle_case"].ToString() == "계좌이체")
            {
                // Bank transfer, deposit and virtual account give dealtype 2 only when their bank
                // book is set.
                if (m_dtAccount != null)
                {
                    if(m_dtAccount.Rows.Count > 0) iDealType = 2;
                }
            }
            else if (nRow["od_settle_case"].ToString() == "무통장")
            {
                if (m_dtBank != null)
                {
                    if (m_dtBank.Rows.Count > 0) iDealType = 2;
                }
            }
            else if (nRow["od_settle_case"].ToString() == "가상계좌")
            {
                if (m_dtImagine != null)
                {
                    if (m_dtImagine.Rows.Count > 0) iDealType = 2;
                }
            }
            else if (nRow["od_settle_case"].ToString() == "신용카드" || nRow["od_settle_case"].ToString() == "휴대폰")
            {
                // Card and phone payments give dealtype 1 only when a card is set; every other
                // case stays 0.
                if (m_dtCard != null)
                {
                    if (m_dtCard.Rows.Count > 0) iDealType = 1;
                }
            }

            // The template copy holds exactly the one row just added.
            DataRow nInsertRow = dataTableRec.Rows[0];

            // cur_recvbl gets the customer's current receivable minus the paid amount, computed by
            // Get_cur.
            TableBase.ChangedAssign(nInsertRow, "cur_recvbl", Get_cur(_nRow_Cust["code"].ToString(), d_amount_sum));


            // Office and customer come from the customer row, not from the form settings.
            TableBase.ChangedAssign(nInsertRow, "ocode", int.Parse(_nRow_Cust["ocode"].ToString()));
            TableBase.ChangedAssign(nInsertRow, "dealdate", _DestDate);
            TableBase.ChangedAssign(nInsertRow, "ccode", int.Parse(_nRow_Cust["code"].ToString()));
            TableBase.ChangedAssign(nInsertRow, "gcode", 0);
            TableBase.ChangedAssign(nInsertRow, "dealtype", iDealType);


            // Bank methods carry no fee and store the bank book's nidx as both bankbook_code and
            // subcode.
            if (iDealType == 2 && nRow["od_settle_case"].ToString() == "계좌이체")
            {
                TableBase.ChangedAssign(nInsertRow, "fee", 0);
                TableBase.ChangedAssign(nInsertRow, "bankbook_code", m_dtAccount.Rows[0]["nidx"].ToString());
                TableBase.ChangedAssign(nInsertRow, "subcode", m_dtAccount.Rows[0]["nidx"].ToString());
                TableBase.ChangedAssign(nInsertRow, "submemo", m_dtAccount.Rows[0]["name"].ToString());
                TableBase.ChangedAssign(nInsertRow, "remarks", "샘플쇼핑몰(계좌이체) 주문번호 : " + nRow["od_id"].ToString());
            }
            else if (iDealType == 2 && nRow["od_settle_case"].ToString() == "무통장")
            {
                TableBase.ChangedAssign(nInsertRow, "fee", 0);
                TableBase.ChangedAssign(nInsertRow, "bankbook_code", m_dtBank.Rows[0]["nidx"].ToString());
                TableBase.ChangedAssign(nInsertRow, "subcode", m_dtBank.Rows[0]["nidx"].ToString());
                TableBase.ChangedAssign(nInsertRow, "submemo", m_dtBank.Rows[0]["name"].ToString());
                TableBase.ChangedAssign(nInsertRow, "remarks", "샘플쇼핑몰(무통장입금) 주문번호 : " + nRow["od_id"].ToString());
            }
            else if (iDealType == 2 && nRow["od_settle_case"].ToString() == "가상계좌")
            {

                TableBase.ChangedAssign(nInsertRow, "fee", 0);
                TableBase.ChangedAssign(nInsertRow, "bankbook_code", m_dtImagine.Rows[0]["nidx"].ToString());
                TableBase.ChangedAssign(nInsertRow, "subcode", m_dtImagine.Rows[0]["nidx"].ToString());
                TableBase.ChangedAssign(nInsertRow, "submemo", m_dtImagine.Rows[0]["name"].ToString());
                TableBase.ChangedAssign(nInsertRow, "remarks", "샘플쇼핑몰(가상계좌) 주문번호 : " + nRow["od_id"].ToString());
            }
            else if (iDealType == 1 && (nRow["od_settle_case"].ToString() == "신용카드" || nRow["od_settle_case"].ToString() == "휴대폰"))
            {
                // A card payment stores the card as both card_code and subcode.
                TableBase.ChangedAssign(nInsertRow, "card_code", m_dtCard.Rows[0]["nidx"].ToString());
                TableBase.ChangedAssign(nInsertRow, "subcode", m_dtCard.Rows[0]["nidx"].ToString());
                TableBase.ChangedAssign(nInsertRow, "submemo", m_dtCard.Rows[0]["name"].ToString());

                // The expiry date is setday days after the deal date. Example: setday 3 gives the
                // deal date plus 3 days.
                iTempPayDate = int.Parse(m_dtCard.Rows[0]["setday"].ToString());
                DateTime payExpireDate = _DestDate.AddDays(iTempPayDate);
                TableBase.ChangedAssign(nInsertRow, "expiredate", payExpireDate);

                // The fee is a percentage of the paid amount. Example: 50000 at fee 3.3 gives
                // 50000 × 0.033 = 1650.
                dRateFee = double.Parse(m_dtCard.Rows[0]["fee"].ToString());
                dFee = d_amount_sum * (dRateFee / 100);
                TableBase.ChangedAssign(nInsertRow, "fee", dFee);
                TableBase.ChangedAssign(nInsertRow, "remarks", "샘플쇼핑몰(쇼핑몰카드) 주문번호 : " + nRow["od_id"].ToString() + "(" + nRow["od_bank_account"].ToString() + nRow["od_app_no"].ToString() + ")");
            }
            else TableBase.ChangedAssign(nInsertRow, "remarks", "샘플쇼핑몰 주문번호 : " + nRow["od_id"].ToString());

            // amount and total are both the paid amount, because dc and usepoint are 0.
            TableBase.ChangedAssign(nInsertRow, "amount", d_amount_sum);
            TableBase.ChangedAssign(nInsertRow, "dc", 0);
            TableBase.ChangedAssign(nInsertRow, "usepoint", 0);
            TableBase.ChangedAssign(nInsertRow, "total", d_amount_sum);
            // d_point_sum is never changed here, so savepoint is always 0.
            TableBase.ChangedAssign(nInsertRow, "savepoint", d_point_sum);
            TableBase.ChangedAssign(nInsertRow, "charge_code", _iCharge_code);
            // dealidx ties the receipt to the sale's midx; DeleteReceive finds receipts by this
            // value.
            TableBase.ChangedAssign(nInsertRow, "dealidx", _iSaleKey);
            TableBase.ChangedAssign(nInsertRow, "input_type", DataInputPath.ORDER_EXPORT);
            TableBase.ChangedAssign(nInsertRow, "data_creator", GVar.LoginUser.UserCode);
            TableBase.ChangedAssign(nInsertRow, "data_creator_name", GVar.LoginUser.UserName);
            TableBase.ChangedAssign(nInsertRow, "data_updater", GVar.LoginUser.UserCode);
            TableBase.ChangedAssign(nInsertRow, "data_updater_name", GVar.LoginUser.UserName);

            // The account step runs only after a successful insert.
            if (dbRecv.InsertRow_Biz(nInsertRow, true, BizMode.SALE)) dbRecv.SetAccount(GVar.Db, dataTableRec, BizMode.SALE, SaveMode.ADDNEW);
        }

        #region 테이블 데이터 로드

        // 계좌이체, 카드 관련
        private void LoadDataReceipt()
        {
            // Loads the receive columns joined with customer, staff, card, bank book and site
            // names into m_dtTableRecTemp.
            m_dtTableRecTemp = null;

            // oldtot, oldpoint and the balance columns are computed from the receipt and the
            // customer, and vat and allot are fixed literals.
            string sSql = " select " +
                " m.nidx, m.dealdate, " +
                " m.ocode, m.ccode, c.comp_alias, c.comp_name, " +
                " m.amount, m.total, m.dc, m.dealtype, " +
                " m.fee, m.subcode, m.submemo, " +
                " m.expiredate, m.charge_code, " +
                " e3.name as charge_name, m.remarks, " +
                " m.dealidx, m.input_type, " +
                " m.billnote_code, bi.code as billnote_name, " +
                " m.card_code, cc.name as card_name, " +
                " m.bankbook_code, bb.name as bank_name, " +
                " m.`savepoint`, " +
                " m.usepoint, " +
                " m.amount + m.dc + m.usepoint as oldtot, " +
                " m.usepoint - m.`savepoint` as oldpoint, " +
                " m.gcode, ct.const_name as const_name, " +
                " m.accountbook_code, " +
                " m.data_creator, e2.name as data_creator_name, " +
                " m.data_updater, e3.name as data_updater_name, " +
                " m.data_updated, m.data_created, " +
                " c.cur_arrear - c.cur_recvbl as cur_arrear, " +
                " c.cur_recvbl - c.cur_arrear  as cur_recvbl, " +
                " m.ret_pair_nidx, m.approvaltype, 0 as vat, '00' as allot, " +
                " m.changemoney, m.userstype " +
                " from receive as m " +
                " inner join customers as c on m.ccode = c.code " +
                " left join employees as e1 on m.data_updater = e1.code " +
                " left join employees as e2 on m.data_creator = e2.code " +
                " left join employees as e3 on m.charge_code = e3.code " +
                " LEFT JOIN billnote as bi ON m.billnote_code = bi.code " +
                " LEFT JOIN credit_card as cc on m.card_code = cc.nidx " +
                " LEFT JOIN bankbook as bb on m.bankbook_code = bb.nidx " +
                " LEFT JOIN constrt as ct ON m.gcode = ct.code " +
                " where m.nidx = -1 ";

            // The WHERE m.nidx = -1 filter selects by key, so the result serves for its columns;
            // SaveRecv copies it and adds one new row.
            m_dtTableRecTemp = GVar.Db.GetDataTable(sSql, true, false);
        }

        /// <summary>
        /// Picks the bank book or card configured for each payment method of the current office and
        /// loads its row; SaveRecv reads the first row of each.
        /// </summary>
        private void SetReceiptTotal()
        {
            string sSql = string.Empty;
            string sBankAccountCode, sBankCode, sImagineCode, sCardCode;

            // For office 1 each setting has a fallback code.
            if (m_iOcode == 1)
            {
                sBankAccountCode = GVar.ConfigDB.GetValue("벨벳쇼핑몰계좌이체_" + m_iOcode.ToString(), "100").ToString();
                sBankCode = GVar.ConfigDB.GetValue("벨벳쇼핑몰무통장_" + m_iOcode.ToString(), "47").ToString();
                sImagineCode = GVar.ConfigDB.GetValue("벨벳쇼핑몰가상계좌_" + m_iOcode.ToString(), "112").ToString();
                sCardCode = GVar.ConfigDB.GetValue("벨벳쇼핑몰신용카드_" + m_iOcode.ToString(), "22").ToString();
            }
            else
            {
                // For other offices a missing setting leaves that method unset.
                sBankAccountCode = GVar.ConfigDB.GetValue("벨벳쇼핑몰계좌이체_" + m_iOcode.ToString(), "").ToString();
                sBankCode = GVar.ConfigDB.GetValue("벨벳쇼핑몰무통장_" + m_iOcode.ToString(), "").ToString();
                sImagineCode = GVar.ConfigDB.GetValue("벨벳쇼핑몰가상계좌_" + m_iOcode.ToString(), "").ToString();
                sCardCode = GVar.ConfigDB.GetValue("벨벳쇼핑몰신용카드_" + m_iOcode.ToString(), "").ToString();
            }

            // All four are reset first, so a method without a setting stays null from any earlier
            // batch.
            m_dtAccount = null;
            m_dtBank = null;
            m_dtImagine = null;
            m_dtCard = null;


            // 결제수단별 계좌/카드 설정
            if (sBankAccountCode != "")
            {
                // A code that matches nothing gives an empty table, which SaveRecv treats like no
                // setting.
                sSql = "SELECT a.nidx, a.bankcode, a.acntnumber, a.name FROM bankbook AS a WHERE a.nidx = " + sBankAccountCode;

                m_dtAccount = GVar.Db.GetDataTable(sSql, true, true);
            }


            if (sBankCode != "")
            {
                sSql = "SELECT a.nidx, a.bankcode, a.acntnumber, a.name FROM bankbook AS a WHERE a.nidx = " + sBankCode;

                m_dtBank = GVar.Db.GetDataTable(sSql, true, true);
            }

            if (sImagineCode != "")
            {
                sSql = "SELECT a.nidx, a.bankcode, a.acntnumber, a.name FROM bankbook AS a WHERE a.nidx = " + sImagineCode;

                m_dtImagine = GVar.Db.GetDataTable(sSql, true, true);
            }


            if (sCardCode != "")
            {
                // The card's fee percentage and setday are what SaveRecv uses; paydate is also
                // selected.
                sSql = "SELECT a.nidx, a.name, a.fee, a.setday, date_add(sysdate(),interval a.setday day) as paydate FROM credit_card AS a WHERE a.nidx = " + sCardCode;

                m_dtCard = GVar.Db.GetDataTable(sSql, true, true);
            }
        }

        /// <summary>
        /// Returns the customer's cur_recvbl minus _dTotal as text, or "0" when there is no
        /// customer row.
        /// </summary>
        private string Get_cur(string _ccode, double _dTotal)
        {
            string sSql;
            double d_cur = 0;

            sSql = " SELECT cur_arrear, cur_recvbl FROM customers ";
            sSql = sSql + " WHERE code = " + int.Parse(_ccode).ToString();

            DataTable data_ = GVar.Db.GetDataTable(sSql, true, false);

            // Example: cur_recvbl 120000 and total 50000 give "70000".
            if (data_.Rows.Count > 0)
                d_cur = double.Parse(data_.Rows[0]["cur_recvbl"].ToString()) - _dTotal;

            return d_cur.ToString();
        }

        #endregion


        // 에러항목 추가
        private void SetErrDataTable(DataRow _nRow, string _sMsg)
        {
            // Appends one error line for an order.
            DataRow nRow = m_dtTable_Err.NewRow();

            // The midx column of the error table receives the order's od_id, so the list shows
            // which order failed.
            nRow["midx"] = _nRow["od_id"].ToString();
            nRow["msg"] = _sMsg;

            m_dtTable_Err.Rows.Add(nRow);
        }

        // 에러리스트창 Show
        private void ShowErrDataTable(string _sMsg)
        {
            // Shows the collected errors in a modal dialog headed by the batch summary.
            new SLinkerErrDialog(10) { m_dtTable = m_dtTable_Err, m_TotalMsg = _sMsg, Owner = this.Owner }.ShowDialog();
        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {

            // Deleting needs delete rights on the sale-save screen in sale mode.
            if (!GVar.Auth.CheckAuth(typeof(SaleSaveUC).Name, BizMode.SALE.ToString(), AuthorityType.DEL, false, true))
            {
                return;
            }

            TransDel();
        }

        /// <summary>
        /// Runs a delete batch: clears old errors, validates, asks for confirmation, then calls
        /// SaleDel for each selected row that has a sale link, counting and reporting like Trans.
        /// </summary>
        private void TransDel()
        {
            // Errors from an earlier batch are cleared so the list shows this batch alone.
            m_dtTable_Err.Clear();

            if (!TransDelValid()) return;

            // Answering No ends the batch before anything is deleted.
            if (MsgBox.ShowYesNo("정말 선택한 주문자료와 연결된 매출매핑자료를\n삭제 하시겠습니까?\n\n매핑전 자료는 건너뜁니다.", "매핑삭제") == MessageBoxResult.No) return;

            double dCnt = double.Parse(dataGrid1.SelectedItems.Count.ToString());
            int iSuccCnt = 0, iErrCnt = 0;


            ProgressDialog pd = new ProgressDialog();
            pd.Show(Owner, "매핑자료삭제중...", dCnt);

            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (var item in dataGrid1.SelectedItems)
                {
                    DataRow nRow = (item as DataRowView).Row;

                    // Only linked rows are attempted; the others are skipped silently and not
                    // counted.
                    if (nRow["sale_midx"].ToString() != "")
                    {
                        pd.Increase();

                        // As in Trans, iErrCnt counts every attempted row.
                        iErrCnt++;

                        if (SaleDel(nRow)) iSuccCnt++;
                    }
                }
            }

            pd.Close();

            if (iErrCnt == iSuccCnt)
            {
                FloatMsg.Show("※ 처리대상 " + iErrCnt.ToString() + "건 중 " + iSuccCnt.ToString() + "건 성공", this);

                dataGrid1.Focus();
            }
            else ShowErrDataTable("※ 처리대상 " + iErrCnt.ToString() + "건 중 " + iSuccCnt.ToString() + "건 성공");
        }

        // 매출 삭제
        private bool SaleDel(DataRow _nRow)
        {
            // Removes the sale linked to an order, along with its receipts and the link, then
            // resets the grid row to '미처리'.
            string sSql = string.Empty;
            // The grid's sale_midx is the key of the sale to delete.
            int iNidx = GMod.ConvertToInt(_nRow["sale_midx"].ToString());
            DataTable dataTable = null;

            sSql = "SELECT b.midx, b.seq, a.dealdate, b.taxno";
            sSql += " FROM sale_m AS a";
            sSql += " INNER JOIN sale_d AS b ON a.midx = b.midx";
            sSql += " WHERE";
            sSql += " b.midx = " + iNidx.ToString();

            dataTable = GVar.Db.GetDataTable(sSql, true, false);

            // No query result and no detail rows both mean there is nothing to delete.
            if (dataTable == null)
            {
                SetErrDataTable(_nRow, "매핑된 매출자료가 없습니다.");
                return false;
            }

            if (dataTable.Rows.Count == 0)
            {
                SetErrDataTable(_nRow, "매핑된 매출자료가 없습니다.");
                return false;
            }

            // Compare returning 0 or less refuses a sale whose deal date is on or before the last
            // closing date, including the closing day itself.
            if (DateTime.Compare((DateTime)dataTable.Rows[0]["dealdate"], GVar.ConfigDB.LastClosingDate) <= 0)
            {
                SetErrDataTable(_nRow, "마감된 자료는 삭제불가");
                return false;
            }


            // A tax invoice number on the first detail row refuses the delete.
            if (dataTable.Rows[0]["taxno"].ToString() != string.Empty)
            {
                SetErrDataTable(_nRow, "세금계산서가 발행된 자료는 삭제불가");
                return false;
            }

            // 처리
            TableBase dbSaleMst = new SaleMstTable(GVar.Db, BizMode.SALE);
            TableBase dbSaleDet = new SaleDetTable(GVar.Db, BizMode.SALE);

            // A failed detail delete stops there; the details deleted before it stay deleted.
            for (int iRow = 0; iRow < dataTable.Rows.Count; iRow++)
            {
                if (!dbSaleDet.DeleteRow(iNidx.ToString(), dataTable.Rows[iRow]["seq"].ToString(), true))
                {
                    SetErrDataTable(_nRow, "매핑자료 삭제중 오류가 발생하였습니다.");
                    return false;
                }
            }

            // Receipts and master are deleted only once no detail is left.
            if (GVar.Db.GetRowCount("sale_d", "midx = " + iNidx.ToString(), true) == 0)
            {
                // Receipts go first, while the master still exists.
                DeleteReceive(iNidx.ToString());
                (dbSaleMst as SaleMstTable).DeleteEmptyMaster(iNidx);
            }

            // This delete binds midx as a parameter; a result below 0 counts as failure.
            if (GVar.Db.ExecuteNonQuery("DELETE FROM sollazosync_sale_m WHERE midx = @midx", new System.Data.Common.DbParameter[] { GVar.Db.CreateDbParameter("@midx", iNidx) }) < 0)
            {
                SetErrDataTable(_nRow, "매핑자료 삭제중 오류가 발생하였습니다.");
                return false;
            }

            // The grid row goes back to unprocessed, so Trans can send it again.
            _nRow["sale_trans"] = "미처리";
            _nRow["sale_midx"] = string.Empty;
            _nRow.AcceptChanges();

            return true;
        }

        // 수금테이블 삭제
        private void DeleteReceive(string _sDealidx)
        {
            // For each receipt whose dealidx is the sale's midx: logs the delete, adds the receipt
            // total back to the customer's cur_recvbl, updates the office balance when that add-on
            // is on, then deletes the receipt.
            int iCcode;
            double dPrice;
            int iLogCode;
            string sSql = string.Empty;
            DataTable dataTable = null;

            // dealidx is the value SaveRecv stored from the sale key.
            sSql = "SELECT * FROM receive AS a WHERE a.dealidx = " + _sDealidx;

            dataTable = GVar.Db.GetDataTable(sSql, true, false);

            if (dataTable == null) return;

            if (dataTable.Rows.Count > 0)
            {
                RecvPayTable dbRecv = new RecvPayTable(GVar.Db);

                for (int i = 0; i < dataTable.Rows.Count; i++)
                {
                    DataRow nRow = dataTable.Rows[i];

                    iCcode = int.Parse(nRow["ccode"].ToString());
                    dPrice = double.Parse(nRow["total"].ToString());
                    iLogCode = int.Parse(nRow["b_logcode"].ToString());

                    // The log entry is written before the balance and the delete.
                    dbRecv.WriteLog(null, BizMode.SALE, 2, int.Parse(nRow["nidx"].ToString()), 0, DataInputPath.ORDER_EXPORT);

                    // Example: a receivable of 70000 and a total of 50000 give 120000 again. A
                    // failed update ends the loop and leaves the later receipts.
                    if (!Before_Customers_Update(iCcode, dPrice)) break;

                    // 지점거래처별잔액 
                    if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
                    {
                        // The office balance takes the same amount under the receipt's own office.
                        int iOcode = GMod.ConvertToInt(nRow["ocode"]);
                        OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(GVar.Db, iCcode, iOcode, "recvbl", dPrice);
                    }


                    // A failed delete also ends the loop.
                    if(!dbRecv.DeleteRow_Biz(nRow["nidx"].ToString(), false, BizMode.SALE, true, iLogCode, false))
                    {
                        break;
                    }

                }

            }
        }

        // 거래처 마스터 업데이트
        private bool Before_Customers_Update(int _ccode, double _total)
        {
            // Adds _total to the customer's cur_recvbl and returns false when no row was changed,
            // for example for an unknown code.
            string sSql = string.Empty;

            sSql = "UPDATE  customers SET ";
            sSql = sSql + " cur_recvbl = cur_recvbl + " + _total.ToString();

            // data_updated is assigned its own value in the same statement, so its stored value
            // stays as it was.
            sSql += " , data_updated = data_updated";

            sSql = sSql + "  where code = " + _ccode.ToString();

            // sSql always holds the statement at this point, so the update always runs.
            if (sSql != string.Empty)
            {
                if (GVar.Db.ExecuteNonQuery(sSql) <= 0) return false;
            }

            return true;
        }


        // 매출 삭제 유효성점검
        private bool TransDelValid()
        {
            // Checks before a delete that orders were loaded, some are selected, and at least one
            // selected row has a sale link.
            int iCnt = 0;

            // 전체 자료 없음
            if (m_dtTable == null)
            {
                MessageBox.Show("검색된 주문자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            // 선택된 자료 없음
            if (dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show("삭제할 주문자료를 선택하여 주십시오.", Properties.Resources.Str01055);
                return false;
            }


            // 삭제 가능한 자료 없음 처리됨
            iCnt = 0;
            // The loop breaks at the first linked row because one is enough to allow the batch.
            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (var item in dataGrid1.SelectedItems)
                {
                    if ((item as DataRowView).Row["sale_midx"].ToString() != "")
                    {
                        iCnt++;
                        break;
                    }
                }
            }

            if (iCnt == 0)
            {
                MessageBox.Show("[매출] 삭제처리할 자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Keeps only processed or only unprocessed orders in m_dtTable, depending on cmbSaleYn.
        /// </summary>
        private void SearchTrans()
        {
            DataTable dataTable = null;
            string sFilter = string.Empty;

            sFilter = string.Empty;

            // Index 0 leaves the table untouched; 1 keeps rows marked '처리' and 2 rows marked
            // '미처리'.
            if (cmbSaleYn.SelectedIndex > 0)
            {
                sFilter += "1 = 1";

                if (cmbSaleYn.SelectedIndex == 1)
                {
                    sFilter += "AND sale_trans = '처리'"; //--> 전체에서 처리된 자료
                }
                else if (cmbSaleYn.SelectedIndex == 2)
                {
                    sFilter += "AND sale_trans = '미처리'"; //-->전체에서 미처리된 자료
                }

                if (m_dtTable != null)
                {
                    if (m_dtTable.Rows.Count > 0)
                    {
                        // Clone gives an empty table with the same columns, and the matching rows
                        // are imported into it.
                        dataTable = m_dtTable.Clone();
                        DataRow[] dSelectRows = m_dtTable.Select(sFilter);

                        if (dSelectRows.Length > 0)
                        {
                            for (int i = 0; i < dSelectRows.Length; i++)
                            {
                                DataRow nRow = dSelectRows[i];

                                dataTable.ImportRow(nRow);
                            }
                        }
                    }

                    // With no rows at all, dataTable stays null and m_dtTable is kept as it is.
                    if (dataTable == null) return;

                    if (m_dtTable != null) m_dtTable.Dispose();

                    // The copy replaces the disposed table, so RefreshSheet binds only the
                    // filtered rows.
                    m_dtTable = dataTable.Copy();
                }
            }
        }



        #region 거래처 그리드 정의

        //거래처코드 유효성체크
        private void GridColumnCname_Validate(object sender, GridCellValidationEventArgs e)
        {
            // Opens the customer find window seeded with the typed text, one pick allowed, new
            // customers allowed.
            DataRowView rowv = e.Row as DataRowView;

            // A null cell value starts the search with empty text.
            CustomersFindWindow.Params arg = new CustomersFindWindow.Params(e.Value == null ? String.Empty : e.Value.ToString());

            arg.IsAllowAddNew = true;
            arg.IsAllowMultiSelect = false;
            arg.BizMode = BizMode.SALE;
            arg.Ocode = m_iOcode;

            //매핑거래처창에 건네주는 타이틀
            arg.AddTitleName = "매핑회원ID : " + rowv.Row["mb_id"].ToString() + ", 회원명 : " + rowv.Row["od_name"].ToString();

            // The window title names the member being mapped.
            DataRow nSelectRow = TableBase.ShowFindWindow(new CustomersTable.DataFind(), arg, Window.GetWindow(this));

            if (nSelectRow != null)
            {
                // A pick puts the name in the editor and the codes in the row; the change then
                // reaches dataview_CellValueChanged.
                dataGrid1.View.ActiveEditor.EditValue = nSelectRow["comp_name"];
                dataGrid1.SetFocusedRowCellValue("ccode", nSelectRow["code"]);
                dataGrid1.SetFocusedRowCellValue("code1", nSelectRow["code1"]);
            }
            else
            {
                // Without a pick the editor closes and the cell keeps its old value.
                dataGrid1.View.HideEditor();

                // KeyUp 이벤트에서 Enter 키입력 막기 위함
                if (dataGrid1.IsEnterKeyPressed) dataGrid1.StayCurrentCell(e);
            }
        }
        #endregion

        // 거래처 설정 셀에서 Enter 키 입력시 빈 값이어도 찾기창이 열리도록 처리
        private void dataview_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Runs only for Enter in the comp_name column.
            if (e.Key != Key.Return) return;

            // 해당 컬럼만 한정 
            if (!new string[] { "comp_name" }.Contains(dataGrid1.CurrentColumn.FieldName)) return;

            // 입력중 텍스트 읽어 오는 방법
            string sOldString = string.Empty;
            string sNewString = string.Empty;
            
            // The stored cell value and the text being typed are read separately, and both must be
            // empty.
            if (dataGrid1.GetFocusedValue() != null) sOldString = dataGrid1.GetFocusedValue().ToString();

            if (dataGrid1.View.ActiveEditor != null && dataGrid1.View.ActiveEditor.EditValue != null) sNewString = dataGrid1.View.ActiveEditor.EditValue.ToString();

            // The editor value is set to 1 and then back to empty, so it ends as it began but has
            // gone through a value change.
            if (sOldString == string.Empty && sNewString == string.Empty && dataGrid1.View.ActiveEditor != null)
            {
                dataGrid1.View.ActiveEditor.EditValue = 1;
                dataGrid1.View.ActiveEditor.EditValue = string.Empty;
            }

        }

        // 거래처 변경시
        private void dataview_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // Acts only on a real change of comp_name: it saves the mapping, reverting the row
            // when saving fails, then copies the customer to all rows of the same member.
            var newValue = e.Value;
            var rowv = e.Row as DataRowView;

            // Equal old and new values end the handler early.
            if (e.OldValue == newValue || e.OldValue.Equals(newValue)) return;
            if (e.Column.FieldName != "comp_name") return;

            // listIndex is passed to UpdateDetail_CustSync.
            int listIndex = dataGrid1.GetListIndexByRowHandle(e.RowHandle);

            // A pending edit on an unchanged row is ended first, so the new values are in place
            // before the save.
            if (rowv.Row.RowState == DataRowState.Unchanged)
            {
                if (rowv.Row.HasVersion(DataRowVersion.Proposed))
                    rowv.Row.EndEdit();
            }

            // Detail 거래처 동기화
            if (!UpdateDetail_CustSync(rowv.Row, listIndex)) rowv.Row.RejectChanges();

            // 전체그리드 거래처 동기화
            UpdateGridCustSync(rowv.Row);

        }

        /// <summary>
        /// Copies the customer code, code1 and name to every order in m_dtTable with the same mb_id
        /// and od_name, without marking the rows modified.
        /// </summary>
        private void UpdateGridCustSync(DataRow _dtRow)
        {
            // FilterEsc keeps quotes in the member id and name inside the filter literal.
            string sWhere = "mb_id = '" + FilterEsc(_dtRow["mb_id"]) + "' AND od_name = '" + FilterEsc(_dtRow["od_name"]) + "'";

            DataRow[] dSelectRows = m_dtTable.Select(sWhere);

            if (dSelectRows != null)
            {
                if (dSelectRows.Length > 0)
                {
                    for (int i = 0; i < dSelectRows.Length; i++)
                    {
                        dSelectRows[i]["code1"] = _dtRow["code1"];
                        dSelectRows[i]["comp_name"] = _dtRow["comp_name"];
                        dSelectRows[i]["ccode"] = _dtRow["ccode"];

                        dSelectRows[i].AcceptChanges();
                    }
                }
            }
        }

        /// <summary>
        /// Saves the mapping for mb_id and od_name: updates ccode when a mapping exists, otherwise
        /// inserts one. A failure shows a message and returns false.
        /// </summary>
        private bool UpdateDetail_CustSync(DataRow _dtRow, int _listindex)
        {
            string sSql = string.Empty;
            string sWhere = "mb_id = '" + SqlEsc(_dtRow["mb_id"]) + "' AND od_name = '" + SqlEsc(_dtRow["od_name"]) + "'";

            // GetRowCount checks for an existing mapping to decide between UPDATE and INSERT.
            if (GVar.Db.GetRowCount("sollazosync_cust", sWhere, true) > 0)
            {
                sSql = "UPDATE sollazosync_cust SET";
                sSql += " ccode = " + _dtRow["ccode"].ToString();
                sSql += " WHERE ";
                sSql += " mb_id = '" + SqlEsc(_dtRow["mb_id"]) + "'";
                sSql += " AND od_name = '" + SqlEsc(_dtRow["od_name"]) + "'";
            }
            else
            {
                sSql = "INSERT INTO `sollazosync_cust` (`ccode`, `mb_id`, `od_name`) VALUES (";
                sSql += string.Format("{0}, '{1}', '{2}')", _dtRow["ccode"].ToString(), SqlEsc(_dtRow["mb_id"]), SqlEsc(_dtRow["od_name"]));

            }

            // A result below 0 counts as failure.
            if (GVar.Db.ExecuteNonQuerySilent(sSql) < 0)
            {
                MessageBox.Show("거래처 매핑처리가 실패하였습니다.", "확인");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Inserts a member-to-customer mapping with no check for an existing row; a result below 0
        /// counts as failure.
        /// </summary>
        private bool InsertCustMapping(int _iCcode, DataRow _nSLRow)
        {
            string sSql = string.Empty;

            sSql = "INSERT INTO `sollazosync_cust` (`ccode`, `mb_id`, `od_name`) VALUES (";
            sSql += string.Format("{0}, '{1}', '{2}')", _iCcode, SqlEsc(_nSLRow["mb_id"]), SqlEsc(_nSLRow["od_name"]));

            if (GVar.Db.ExecuteNonQuerySilent(sSql) < 0) return false;

            return true;
        }
       
        #region 상품 그리드 정의

        // dataGrid2 Focus
        private void dataview2_GotFocus(object sender, RoutedEventArgs e)
        {
            // When the lower grid gets focus and has rows, opens the cell editor at once.
            var vw = sender as TableView;

            if (m_dtDet != null && m_dtDet.Rows.Count >= 1)
            {
                if (vw.ActiveEditor == null) vw.ShowEditor();
            }
        }

        // dataGrid2 에디터 키고 나서 텍스트 모두 선택하기
        private void dataview2_ShownEditor(object sender, EditorEventArgs e)
        {
            // As in the upper grid, SelectAll is queued so it runs after the editor shows its
            // text.
            var rowv = (DataRowView)e.Row;

            Dispatcher.BeginInvoke(new Action(() =>
            {
                e.Editor.SelectAll();
            }));
        }

        //상품코드 유효성체크
        private void GridColumnPname_Validate(object sender, GridCellValidationEventArgs e)
        {
            // Opens a product find window seeded with the typed text, with barcode lookup on, box
            // data hidden and one pick allowed.
            DataRowView rowv = e.Row as DataRowView;

            // The PC setting picks the full or the short window's parameters; both are opened with
            // the same product finder.
            if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                ProductFindWindow.Params arg = new ProductFindWindow.Params(e.Value == null ? String.Empty : e.Value.ToString());

                arg.IsShowBoxData = false;
                arg.IsGetByBarCode = true;
                arg.IsAllowMultiSelect = false;
                arg.Ocode = m_iOcode;

                //매핑상품창에 건네주는 타이틀
                arg.AddTitleName = "매핑상품코드 : " + rowv.Row["it_id"].ToString() + ", 상품명 : " + rowv.Row["it_name"].ToString();

                DataRow nSelectRow = TableBase.ShowFindWindow(new ProductTable.DataFind(), arg, Window.GetWindow(this));

                // A pick puts its name in the editor and the codes in the row; without a pick the
                // editor closes.
                if (nSelectRow != null)
                {
                    dataGrid2.View.ActiveEditor.EditValue = nSelectRow["name"];
                    dataGrid2.SetFocusedRowCellValue("pcode", nSelectRow["code"]);
                    dataGrid2.SetFocusedRowCellValue("pcode1", nSelectRow["code1"]);
                }
                else
                {
                    dataGrid2.View.HideEditor();

                    // KeyUp 이벤트에서 Enter 키입력 막기 위함
                    if (dataGrid2.IsEnterKeyPressed) dataGrid2.StayCurrentCell(e);
                }
            }
            else
            {
                // Same flow with the short window's parameter class.
                ProductInformalFindWindow.Params arg = new ProductInformalFindWindow.Params(e.Value == null ? String.Empty : e.Value.ToString());

                arg.IsShowBoxData = false;
                arg.IsGetByBarCode = true;
                arg.IsAllowMultiSelect = false;
                arg.Ocode = m_iOcode;

                //매핑상품창에 건네주는 타이틀
                arg.AddTitleName = "매핑상품코드 : " + rowv.Row["it_id"].ToString() + ", 상품명 : " + rowv.Row["it_name"].ToString();

                DataRow nSelectRow = TableBase.ShowFindWindow(new ProductTable.DataFind(), arg, Window.GetWindow(this));

                if (nSelectRow != null)
                {
                    dataGrid2.View.ActiveEditor.EditValue = nSelectRow["name"];
                    dataGrid2.SetFocusedRowCellValue("pcode", nSelectRow["code"]);
                    dataGrid2.SetFocusedRowCellValue("pcode1", nSelectRow["code1"]);
                }
                else
                {
                    dataGrid2.View.HideEditor();

                    // KeyUp 이벤트에서 Enter 키입력 막기 위함
                    if (dataGrid2.IsEnterKeyPressed) dataGrid2.StayCurrentCell(e);
                }
            }
            
        }

        // 상품 설정 셀에서 Enter 키 입력시 빈 값이어도 찾기창이 열리도록 처리
        private void dataview2_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Runs only for Enter in the pname column.
            if (e.Key != Key.Return) return;
         
            if (!new string[] { "pname" }.Contains(dataGrid2.CurrentColumn.FieldName)) return;

            // 입력중 텍스트 읽어 오는 방법
            string sOldString = string.Empty;
            string sNewString = string.Empty;

            if (dataGrid2.GetFocusedValue() != null) sOldString = dataGrid2.GetFocusedValue().ToString();

            if (dataGrid2.View.ActiveEditor != null && dataGrid2.View.ActiveEditor.EditValue != null) sNewString = dataGrid2.View.ActiveEditor.EditValue.ToString();

            // As in the upper grid, the value goes to 1 and back to empty, ending as it began.
            if (sOldString == string.Empty && sNewString == string.Empty && dataGrid2.View.ActiveEditor != null)
            {
                dataGrid2.View.ActiveEditor.EditValue = 1;
                dataGrid2.View.ActiveEditor.EditValue = string.Empty;
            }
        }

        // 상품 변경시
        private void dataview2_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // Acts only on a real change of pname: saves the product mapping, reverting the line
            // when saving fails, then copies it to matching lines.
            var newValue = e.Value;
            var rowv = e.Row as DataRowView;

            if (e.OldValue == newValue || e.OldValue.Equals(newValue)) return;
            if (e.Column.FieldName != "pname") return;

            int listIndex = dataGrid2.GetListIndexByRowHandle(e.RowHandle);

            // A pending edit on an unchanged row is ended first, so the new values are in place
            // before the save.
            if (rowv.Row.RowState == DataRowState.Unchanged)
            {
                if (rowv.Row.HasVersion(DataRowVersion.Proposed))
                    rowv.Row.EndEdit();
            }

            // Detail 상품 동기화
            if (!UpdateDetail_ProdSync(rowv.Row, listIndex)) rowv.Row.RejectChanges();

            // 전체그리드 상품 동기화
            UpdateGridProdSync(rowv.Row);
        }

        /// <summary>
        /// Copies the product to every line in m_dtDet with the same item triple, so repeated lines
        /// of one item update together; only the lower table changes.
        /// </summary>
        private void UpdateGridProdSync(DataRow _dtRow)
        {
            // FilterEsc keeps quotes in the item values inside the filter literal.
            string sWhere = "it_id = '" + FilterEsc(_dtRow["it_id"]) + "' AND it_name = '" + FilterEsc(_dtRow["it_name"]) + "' AND io_id = '" + FilterEsc(_dtRow["io_id"]) + "'";
            
            DataRow[] dSelectRows = m_dtDet.Select(sWhere);

            if(dSelectRows != null)
            {
                if(dSelectRows.Length > 0)
                {
                    for (int i = 0; i < dSelectRows.Length; i++)
                    {
                        dSelectRows[i]["pcode1"] = _dtRow["pcode1"];
                        dSelectRows[i]["pname"] = _dtRow["pname"];
                        dSelectRows[i]["pcode"] = _dtRow["pcode"];

                        dSelectRows[i].AcceptChanges();
                    }

                }

            }


        }

        /// <summary>
        /// Saves the product mapping for the item triple: updates pcode when a mapping exists,
        /// otherwise inserts one. A failure shows a message and returns false.
        /// </summary>
        private bool UpdateDetail_ProdSync(DataRow _dtRow, int _listindex)
        {
            string sSql = string.Empty;
            string sWhere = "it_id = '" + SqlEsc(_dtRow["it_id"]) + "' AND it_name = '" + SqlEsc(_dtRow["it_name"]) + "' AND io_id = '" + SqlEsc(_dtRow["io_id"]) + "'";

            // GetRowCount checks for an existing mapping to decide between UPDATE and INSERT.
            if (GVar.Db.GetRowCount("sollazosync_prod", sWhere, true) > 0)
            {
                sSql = "UPDATE sollazosync_prod SET";
                sSql += " pcode = " + _dtRow["pcode"].ToString();
                sSql += " WHERE ";
                sSql += " it_id = '" + SqlEsc(_dtRow["it_id"]) + "'";
                sSql += " AND it_name = '" + SqlEsc(_dtRow["it_name"]) + "'";
                sSql += " AND io_id = '" + SqlEsc(_dtRow["io_id"]) + "'";


            }
            else
            {
                sSql = "INSERT INTO `sollazosync_prod` (`pcode`, `it_id`, `it_name`, `io_id`) VALUES (";
                sSql += string.Format("{0}, '{1}', '{2}', '{3}')", _dtRow["pcode"].ToString(), SqlEsc(_dtRow["it_id"]), SqlEsc(_dtRow["it_name"]), SqlEsc(_dtRow["io_id"]));


            }

            // A result below 0 counts as failure.
            if (GVar.Db.ExecuteNonQuerySilent(sSql) < 0)
            {
                MessageBox.Show("상품 매핑처리가 실패하였습니다.", "확인");
                return false;
            }

            return true;
        }


        #endregion
    }
}
