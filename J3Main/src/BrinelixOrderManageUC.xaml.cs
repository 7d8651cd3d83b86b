/*
 * Lists shop order items for a date range from the GVar.Db_Brinelix database, marks each item as
 * linked or not to a sale detail and an order detail through the brinelix_sale_d and
 * brinelix_ord_d mapping tables in GVar.Db, and lets the user turn selected unlinked items into
 * sale or order documents or remove linked ones. RefreshSheet queries the items, CheckSyncMain
 * fills the link columns row by row, SearchTrans narrows the table by link state, and the result
 * becomes m_dtTable, the grid's source. Trans and TransDel work on the grid's selected rows, write
 * each failure into m_dtTable_Err and show it afterwards; both need Window_Loaded to have created
 * that table first.
 */
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using J3Main.Modules;
using J3Main.Properties;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using J3Main.BaseClasses;
using J3Main.DbObject;

namespace J3Main
{
    /// <summary>
    /// 해피엣쇼핑몰 주문관리 (주문통합관리 세부프로그램)
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class BrinelixOrderManageUC : J3Main.MdiChildCommon
    {
        //원본보기 자료
        private System.Data.DataTable m_dtTable;

        /// <summary>
        /// Per-user settings for this screen, looked up by the class name. It keeps the selected
        /// index of cmbStatus, cmbSaleYn and cmbOrdYn between sessions, is saved by ClosingCommon,
        /// and the same instance is handed to BrinelixOrderOptionWindow.
        /// </summary>
        private IConfigManager m_cfgForm;
        /// <summary>
        /// Grid layout settings tied to m_cfgForm through its ID; InitSpread applies them through
        /// SetMjStyle.
        /// </summary>
        private IConfigManager m_cfgGrid;

        //에러박스 데이타 테이블 
        private DataTable m_dtTable_Err;

        //생성자
        public BrinelixOrderManageUC()
        {
            InitializeComponent();

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            // Needs m_cfgForm to exist, so the two lookups must stay in this order.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            // Stays null until Window_Loaded copies the error table template into it. Trans and
            // TransDel call Clear on it first thing, so neither may run before a successful load;
            // if LoadedCommon fails the screen closes before the copy is made.
            m_dtTable_Err = null;
        }

        #region 폼/스프레드/상단/버튼 이벤트 처리

        //Form Load
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // When the common load step fails the screen closes at once and none of the setup
            // below runs, leaving the grid unconfigured and m_dtTable_Err null.
            if (!LoadedCommon(m_cfgForm))
            {
                this.Close();
                return;
            }

            //검색조건초기화
            dtpDate.ToDay();
            // Restores the last filter choices; the stored strings are parsed with int.Parse and
            // default to "0", the index that RefreshSheet and SearchTrans treat as no filter. The
            // SelectionChanged handlers ignore events with no removed item, so only a change away
            // from an existing selection saves the index and reruns the query.
            cmbStatus.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbStatus", "0"));
            cmbSaleYn.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbSaleYn", "0"));
            cmbOrdYn.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbOrdYn", "0"));

            // Column formats and summaries are set once here; RefreshSheet only swaps ItemsSource,
            // so these settings stay in place across every query.
            InitSpread();

            //에러 테이블 생성
            m_dtTable_Err = ModShopLinker.GetSLErrEmptyTable().Copy();
        }

        //그리드 초기화
        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this);

            //숫자 포맷 지정
            dataGrid1.SetColumnTypeNumber("quantity", GVar.ConfigDB.OptQtyDecNum);
            // Decimal places come from the database options: quantity uses the quantity setting,
            // price its own setting, and discountPrice and total the amount setting, matching the
            // two footer sums below.
            dataGrid1.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.SetColumnTypeNumber("discountPrice", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("total", GVar.ConfigDB.OptAmtDecNum);

            //합계지정
            dataGrid1.AddTotalSummary("quantity", GVar.ConfigDB.OptQtyDecNum);
            // Only quantity and total get footer sums; total is the per-row value computed in the
            // SQL as quantity × price − discountPrice.
            dataGrid1.AddTotalSummary("total", GVar.ConfigDB.OptAmtDecNum);
        }

        //폼오픈완료
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Runs after the content is shown: a user without VIEW_OR_USE rights for this screen's
            // class name gets the screen closed again.
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.VIEW_OR_USE))
            {
                this.Close();
                return;
            }
        }

        //폼 종료
        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Saves the form settings, which include the combo indices written by the
            // SelectionChanged handlers, and the grid layout when the panel closes.
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        #region 키보드단축키

        //단축키 처리
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Maps function keys to toolbar buttons through PerformClick, so a shortcut reaches
            // the same Click handlers as the mouse: F4 deletes mappings, F5 queries, F7 prints, F8
            // exports to Excel and Escape closes.
            switch (e.Key)
            {
                case Key.F4:
                    // With any modifier held (Ctrl+F4, Shift+F5 and so on) the handler returns
                    // without setting Handled, so the key event continues to the rest of the
                    // window.
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;
                    ControlsUtil.PerformClick(btnDel);
                    e.Handled = true;
                    break;
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;
                    ControlsUtil.PerformClick(btnQuery);
                    e.Handled = true;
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
            }
        }
        #endregion

        //인쇄
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing is gated by a separate right, "(GV)PrintYn"; without it an information
            // message is shown and nothing prints.
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }

            MjDataGridPrintContent prnContent = new MjDataGridPrintContent();

            prnContent.Header.Title = this.Title;
            prnContent.IsUseHeaderTop(0);
            // The top header shows the selected range as "(from~to)" built from the date picker's
            // two texts; pages are laid out landscape.
            prnContent.Header_Top.CenterText = "(" + dtpDate.Text1 + "~" + dtpDate.Text2 + ")";
            prnContent.IsLandscape = true;

            //데이타그리드 인쇄 (그리드 인스턴스, 고객정보출력여부, 미리보기 윈도우, 점보출력여부, 검색관리 itemssource 사용여부, 미리보기 자동등록)
            dataGrid1.PrintDialog(prnContent);
        }

        //엑셀출력
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            // Exports from the grid control itself rather than from m_dtTable.
            GMod.ExportToExcel(dataGrid1);
        }

        //닫기
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        //검색
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // Shows a wait cursor for the whole query, including the per-row mapping lookups, and
            // restores the arrow afterwards.
            this.Cursor = System.Windows.Input.Cursors.Wait;
            RefreshSheet();
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        //검색
        private void RefreshSheet()
        {
            // The old table reference and the grid binding are both cleared before querying, so
            // the grid is empty while the new data loads.
            m_dtTable = null;

            dataGrid1.ItemsSource = null;

            //환경설정에 따라서 쿼리 생성방식이 달라지는거 뿐임!!
            string sSql = string.Empty;

            //원본
            sSql = "SELECT";
            // m.id is the shop order id and d.id, aliased det_id, the item id; together they form
            // the key written to and looked up in the mapping tables, and det_id becomes the
            // table's primary key.
            sSql += " m.id, d.id AS det_id, d.createdAt, d.quantity,";
            sSql += " d.price, d.discountPrice, d.`status`,";
            // Per-item amount after discount: quantity 3, price 1000 and discountPrice 500 give 3
            // × 1000 − 500 = 2500. ExportToSaleDetail and ExportToOrdDetail recompute the same
            // value when writing documents.
            sSql += " (d.quantity * d.price) - d.discountPrice AS total,";
            // IFNULL turns an unmapped customer or product code into "". GetCust_Valid,
            // GetBrinelix_Cust and Trans_Main treat "" as not mapped, never as a code.
            sSql += " IFNULL(u.mjCode,'') AS cust_code, IFNULL(p.mjCode,'') AS prod_code,";
            sSql += " u.businessName AS shop_cname,";
            sSql += " p.name AS shop_pname,";
            // Empty placeholder columns that CheckSyncSale and CheckSyncOrd fill per row. An empty
            // sale_midx or ord_midx is what Trans, TransValid, TransDel and TransDelValid read as
            // not linked.
            sSql += " '' AS sale_midx, '' AS sale_seq, '' AS ord_midx, '' AS ord_seq,";
            sSql += " '' AS sale_trans, '' AS order_trans";
            sSql += " FROM `Order` AS m";
            // Inner joins: an item whose order, user or product row is missing does not appear at
            // all.
            sSql += " INNER JOIN OrderItem AS d ON m.id = d.orderId";
            sSql += " INNER JOIN `User` AS u ON m.userId = u.id";
            sSql += " INNER JOIN Product AS p ON d.productId = p.id";

            //where문 생성
            string sWhere = string.Empty;

            // Whole days from the first picked date at 00:00:00 to the second at 23:59:59, matched
            // on the item's createdAt, not the order's. The date text comes from
            // ToShortDateString, so it follows the current culture's short date format.
            sWhere += string.Format(" AND d.createdAt BETWEEN '{0} 00:00:00' AND '{1} 23:59:59' ", dtpDate.SelectedDate1.ToShortDateString(), dtpDate.SelectedDate2.ToShortDateString());

            // Index 0 means all statuses; indexes 1 to 6 select one status value, in the same
            // order dataGrid1_CustomUnboundColumnData lists the labels. Any other index adds no
            // condition.
            if (cmbStatus.SelectedIndex > 0)
            {
                if (cmbStatus.SelectedIndex == 1)
                    sWhere += " AND d.`status` = 'REQUESTED'";
                else if (cmbStatus.SelectedIndex == 2)
                    sWhere += " AND d.`status` = 'PREPARING'";
                else if (cmbStatus.SelectedIndex == 3)
                    sWhere += " AND d.`status` = 'SHIPPING'";
                else if (cmbStatus.SelectedIndex == 4)
                    sWhere += " AND d.`status` = 'DELIVERED'";
                else if (cmbStatus.SelectedIndex == 5)
                    sWhere += " AND d.`status` = 'RETURNED'";
                else if (cmbStatus.SelectedIndex == 6)
                    sWhere += " AND d.`status` = 'CANCELED'";
            }

            // Each condition starts with " AND", and Substring(4) removes those four characters
            // from the first one, so " AND d.createdAt ..." becomes " d.createdAt ...". The date
            // condition is always present, so a WHERE clause is always added.
            if (sWhere != string.Empty)
                sSql += " WHERE" + sWhere.Substring(4);

            // Order time, then order id, then item time keep the items of one order next to each
            // other, the same items Trans later puts into one document by order id.
            sSql += " ORDER BY m.createdAt, m.id, d.createdAt";

            if (m_dtTable != null)
                m_dtTable.Dispose();

            //데이타 테이블 생성
            m_dtTable = GVar.Db_Brinelix.GetDataTable(sSql, true, false);

            // The items come from GVar.Db_Brinelix while every mapping lookup and document write
            // below uses GVar.Db. A null result skips the mapping check and reaches SearchTrans as
            // null.
            if (m_dtTable != null)
            {
                if (m_dtTable.Rows.Count > 0)
                {
                    WaitDialog waitDlg = new WaitDialog(this.Owner, "매출/주문 매핑 점검중...");

                    // Two lookups per row, one in brinelix_sale_d and one in brinelix_ord_d, so 50
                    // rows cost 100 queries while the wait dialog is open.
                    for (int i = 0; i < m_dtTable.Rows.Count; i++)
                    {
                        var dr = m_dtTable.Rows[i];

                        //매출/주문 매핑여부 점검
                        CheckSyncMain(dr);
                    }

                    // Marks the filled link columns as unchanged so the rows carry no pending
                    // edits.
                    m_dtTable.AcceptChanges();

                    waitDlg.Close();
                }
            }

            /* 매출/주문 기준으로 필터링 */
            SearchTrans();

            // The key is created after SearchTrans because that method may replace m_dtTable with
            // a filtered copy; setting it here puts it on the table the grid actually binds.
            if (m_dtTable != null)
                GVar.Db_Brinelix.CreateTablePrimaryKey(m_dtTable, new string[] { "det_id" });
            dataGrid1.ItemsSource = m_dtTable;

            // A null result from GetDataTable is shown the same way as an empty result.
            if (m_dtTable == null || m_dtTable.Rows.Count == 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
            }

            //스프레드에 포커스주기
            dataGrid1.View.Focus();
        }

        //매출/주문 처리 여부점검
        private void CheckSyncMain(DataRow _nRow)
        {
            //매출처리여부
            CheckSyncSale(_nRow);
            // Sale and order links are checked independently, so one item can show as linked on
            // either side, both, or neither.
            CheckSyncOrd(_nRow);
        }

        //매출 처리여부 체크
        private void CheckSyncSale(DataRow _nRow)
        {
            string sSql = string.Empty;
            DataTable dt = null;

            sSql = "SELECT a.midx, a.seq";
            sSql += " FROM brinelix_sale_d AS a";
            sSql += " WHERE";
            // The lookup key is the pair of shop order id and item id, inserted into the SQL as
            // their text.
            sSql += " a.brinelix_id = " + _nRow["id"].ToString();
            sSql += " AND a.brinelix_det_id = " + _nRow["det_id"].ToString();
            dt = GVar.Db.GetDataTable(sSql, true, false);

            // When the query returns null the row keeps sale_trans as the empty string, which
            // matches neither the linked nor the unlinked filter in SearchTrans.
            if (dt == null)
                return;

            if (dt.Rows.Count > 0)
            {
                // If several mapping rows exist for the pair, only the first row's midx and seq
                // are kept.
                _nRow["sale_midx"] = dt.Rows[0]["midx"].ToString();
                _nRow["sale_seq"] = dt.Rows[0]["seq"].ToString();
                _nRow["sale_trans"] = "처리";
            }
            else
            {
                _nRow["sale_trans"] = "미처리";
            }
        }

        /// <summary>
        /// This is the order-side twin of CheckSyncSale. It reads brinelix_ord_d and fills ord_midx,
        /// ord_seq and order_trans.
        /// </summary>
        private void CheckSyncOrd(DataRow _nRow)
        {
            string sSql = string.Empty;
            DataTable dt = null;

            sSql = "SELECT a.midx, a.seq";
            sSql += " FROM brinelix_ord_d AS a";
            sSql += " WHERE";
            sSql += " a.brinelix_id = " + _nRow["id"].ToString();
            sSql += " AND a.brinelix_det_id = " + _nRow["det_id"].ToString();
            dt = GVar.Db.GetDataTable(sSql, true, false);

            // As in CheckSyncSale, a null result leaves order_trans empty rather than marking the
            // row unlinked.
            if (dt == null)
                return;

            if (dt.Rows.Count > 0)
            {
                _nRow["ord_midx"] = dt.Rows[0]["midx"].ToString();
                _nRow["ord_seq"] = dt.Rows[0]["seq"].ToString();
                _nRow["order_trans"] = "처리";
            }
            else
            {
                _nRow["order_trans"] = "미처리";
            }
        }

        #region 콤보박스 체인지

        //배송구분 콤보박스 선택
        private void cmbStatus_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Events with no removed item, such as a first selection, and a combo with no items do
            // nothing; otherwise the new index is saved in m_cfgForm and the query reruns with it.
            if (e.RemovedItems.Count == 0) return;
            if (cmbStatus.Items.Count == 0) return;

            m_cfgForm.SetValue("cmbStatus", cmbStatus.SelectedIndex.ToString());

            // Raising Click on btnQuery runs btnQuery_Click, which wraps RefreshSheet in the wait
            // cursor.
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
        }

        //매출 주문여부 조회
        private void cmbSaleYn_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            if (cmbSaleYn.Items.Count == 0) return;

            m_cfgForm.SetValue("cmbSaleYn", cmbSaleYn.SelectedIndex.ToString());

            // A link filter change triggers a full RefreshSheet, not just SearchTrans, so all
            // mapping lookups are repeated.
            ControlsUtil.PerformClick(btnQuery);
        }

        //매출 주문여부 조회
        private void cmbOrdYn_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            if (cmbOrdYn.Items.Count == 0) return;

            m_cfgForm.SetValue("cmbOrdYn", cmbOrdYn.SelectedIndex.ToString());

            ControlsUtil.PerformClick(btnQuery);
        }
        #endregion

        //매출처리
        private void btnSaleLink_Click(object sender, RoutedEventArgs e)
        {
            // The default argument true sends the selected items to sales.
            Trans();
        }

        //주문처리
        private void btnOrderLink_Click(object sender, RoutedEventArgs e)
        {
            // false sends them to orders; both paths share Trans and differ in the confirmation
            // text, the dialog's m_bOrdYn flag and the branch taken in Trans_Main.
            Trans(false);
        }

        //옵션
        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            // The option window receives the same m_cfgForm object this screen reads and saves;
            // its dialog result is not used.
            BrinelixOrderOptionWindow wnd = new BrinelixOrderOptionWindow(m_cfgForm);
            wnd.Owner = this.Owner;

            wnd.ShowDialog();
        }
        #endregion

        
        
        #region 매출/주문 등록 관련

        //매출 처리
        private void Trans(bool _bSaleYn = true)
        {
            //에러 테이블정보 초기화
            m_dtTable_Err.Clear();

            //처리전 점검
            if (!TransValid()) return;

            //매출처리
            string sMemo = string.Empty;

            // The confirmation text names the target, sale or order, and warns that rows already
            // passed on are skipped.
            if (_bSaleYn)
                sMemo = "정말 선택한 주문자료를 천년매출로 처리하시겠습니까?\n\n이미 넘기 자료는 건너뜁니다";
            else
                sMemo = "정말 선택한 주문자료를 천년주문으로 처리하시겠습니까?\n\n이미 넘기 자료는 건너뜁니다";

            // Answering No ends here with nothing written.
            if (MsgBox.ShowYesNo(sMemo, "주문처리") == MessageBoxResult.No) return;

            //매출쪽인지 주문쪽인지에 따라서 쇼핑몰주문 등록시 찜찜 옵션을 활성화 시킴
            ShopMallOrderToSaleDialog dlg = new ShopMallOrderToSaleDialog(false, true, true);
            dlg.Owner = this.Owner;

            // For the order path the dialog is told through m_bOrdYn; the constructor arguments
            // are the same for both paths.
            if (_bSaleYn == false)
                dlg.m_bOrdYn = true;

            //기본거래처로 세팅
            dlg.m_iOcode = GVar.LoginUser.OfficeCode;

            // Cancelling the date dialog stops the batch before any row is touched; m_dtTable_Err
            // has already been cleared.
            if (dlg.ShowDialog() != true)
                return;

            // The chosen date becomes the document date of any new master. The storehouse code
            // reaches only sale details, as scode; the order path never receives it.
            DateTime destDate = dlg.ResultDate;
            int iDateType = dlg.ResultDateType;
            int iStorehouseCode = dlg.ResultStorehouseCode;

            // The progress maximum is the count of all selected rows, but Increase runs only for
            // rows that are processed, so with 10 selected and 4 already linked the bar stops at 6
            // of 10.
            double dCnt = double.Parse(dataGrid1.SelectedItems.Count.ToString());
            int iTransOk = 0, iTransTotal = 0;
            ProgressDialog pgs = new ProgressDialog();
            pgs.Show(this.Owner, "주문자료처리중...", dCnt);

            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (DataRowView dr in dataGrid1.SelectedItems)
                {
                    DataRow nRow = dr.Row;

                    // Only rows linked on neither side are processed, in both modes: a row already
                    // passed on as a sale is skipped by an order run and the other way round.
                    if (nRow["sale_midx"].ToString() == "" && nRow["ord_midx"].ToString() == "")
                    {
                        pgs.Increase();
                        iTransTotal++;
                        // Trans_Main records its own failure reasons in m_dtTable_Err through
                        // SetErrDataTable; here only the count of successes is kept.
                        if (Trans_Main(nRow, destDate, iDateType, iStorehouseCode, _bSaleYn))
                            iTransOk++;
                    }
                }
            }

            pgs.Close();

            //전체성공시
            if (iTransTotal == iTransOk)
            {
                // All processed rows succeeded, for example 4 of 4, so only a floating summary is
                // shown; any failure instead opens the error dialog with the same summary and the
                // collected error rows.
                FloatMsg.Show("※ 처리대상 " + iTransTotal.ToString() + "건 중 " + iTransOk.ToString() + "건 성공", this);
                dataGrid1.Focus();
            }
            else
            {
                //에러박스 출력
                ShowErrDataTable("※ 처리대상 " + iTransTotal.ToString() + "건 중 " + iTransOk.ToString() + "건 성공");
            }
        }

        //자료처리 전 점검
        private bool TransValid()
        {
            int iCnt = 0;

            //없음
            if (m_dtTable == null)
            {
                // m_dtTable is null before the first query and after a query that returned null.
                MessageBox.Show("검색된 주문자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            if (dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show("[매출/주문 넘김] 처리할 주문자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            //거래처 매칭 점검
            iCnt = 0;
            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (DataRowView dr in dataGrid1.SelectedItems)
                {
                    DataRow nRow = dr.Row;

                    // Customer checks apply only to rows Trans will process; rows already linked
                    // on either side are neither checked nor counted.
                    if (nRow["sale_midx"].ToString() == "" && nRow["ord_midx"].ToString() == "")
                    {
                        // The first unmapped customer stops the whole batch with its shop_cname in
                        // the message, so nothing is written until every eligible row has a code
                        // present in the customers table.
                        if (GetCust_Valid(nRow) == -1)
                        {
                            MessageBox.Show("주문자명: " + nRow["shop_cname"] + " 에 대한 거래처를 설정하지 않았습니다.", Properties.Resources.Str01055);
                            return false;
                        }

                        iCnt++;
                    }
                }
            }

            // Zero here means every selected row is already linked, for example 3 selected rows
            // that all have a sale_midx.
            if (iCnt == 0)
            {
                MessageBox.Show("매출/주문으로 처리할 자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            return true;
        }

        //매출 처리
        private bool Trans_Main(DataRow _nRow, DateTime _destDate, int _iDateType, int _scode, bool _bSaleYn)
        {
            DataRow dtRow = null;
            DataRow nRow_Prod = null;

            //거래처
            dtRow = GetBrinelix_Cust(_nRow);

            // GetBrinelix_Cust returns null when cust_code is empty or the customers query does
            // not return exactly one row.
            if (dtRow == null)
            {
                SetErrDataTable(_nRow, "주문자: " + _nRow["shop_cname"].ToString() + "에 대한 거래처정보를 가져오지 못했습니다.");
                return false;
            }

            // An empty prod_code leaves nRow_Prod null and ends in the product error below;
            // GetProdInformation also returns null for a non-numeric code, a hidden product or
            // anything other than exactly one match, which the message's hint about hidden or
            // mapping state points at.
            if (_nRow["prod_code"].ToString() != "")
                nRow_Prod = GetProdInformation(_nRow["prod_code"].ToString());

            if (nRow_Prod == null)
            {
                SetErrDataTable(_nRow, Properties.Resources.Str00509 + " " + _nRow["shop_pname"].ToString() + "에 대한 상품정보를 가져오지 못했습니다.[숨김여부 또는 매핑여부 확인]");
                return false;
            }

            //매출처리
            if (_bSaleYn)
            {
                // The wait cursor is set per item and restored on both the success and the failure
                // return.
                this.Cursor = System.Windows.Input.Cursors.Wait;
                if (!TransSaleMain(_nRow, _destDate, _iDateType, _scode, dtRow, nRow_Prod))
                {
                    this.Cursor = System.Windows.Input.Cursors.Arrow;
                    return false;
                }
                this.Cursor = System.Windows.Input.Cursors.Arrow;
            }
            else//주문처리
            {
                this.Cursor = System.Windows.Input.Cursors.Wait;
                if (!TransOrdMain(_nRow, _destDate, _iDateType, dtRow, nRow_Prod))
                {
                    this.Cursor = System.Windows.Input.Cursors.Arrow;
                    return false;
                }

                this.Cursor = System.Windows.Input.Cursors.Arrow;
            }
            return true;
        }
        #endregion

        #region 매출 매핑 관련 함수

        //기존 단품 또는 세트 마스터를 가져온다!
        private void GetTransMastRow(DataRow _nRow, int _iStype, out DataRow _nReturnRow)
        {
            // Finds the document an earlier item of the same shop order was already written to.
            // The mapping table is searched by order id only, not item id, so items of one order
            // share one master: after item 901 of order 500 creates master 77, item 902 of order
            // 500 finds 77 and is added to it as another detail. _nReturnRow stays null when there
            // is no mapping or the master row cannot be read.
            _nReturnRow = null;

            string sSql = string.Empty;
            string sTemp = string.Empty;
            DataTable dtTable = null;

            //매출
            if (_iStype == 0)
            {
                sSql = "SELECT a.midx FROM brinelix_sale_d AS a";
                sSql += " WHERE";
                sSql += " a.brinelix_id = " + _nRow["id"].ToString();
                // GROUP BY midx yields one row per distinct master; ExecuteScalar keeps the first,
                // and an empty string means no mapping exists.
                sSql += " GROUP BY a.midx";

                sTemp = GVar.Db.ExecuteScalar(sSql);

                if (sTemp != "")//0보다 크면 처리된 자료 (매출 주문 동시)
                {
                    // The whole sale_m row is loaded so TransSaleMain can take its midx and pass
                    // it as the master row for the detail insert.
                    sSql = "SELECT a.* FROM sale_m AS a WHERE a.midx = " + sTemp;
                    dtTable = GVar.Db.GetDataTable(sSql, true, true);

                    if (dtTable == null)
                        return;

                    if (dtTable.Rows.Count == 0)
                        return;

                    _nReturnRow = dtTable.Rows[0];
                }
            }
            else //주문
            {
                sSql = "SELECT a.midx FROM brinelix_ord_d AS a";
                sSql += " WHERE";
                sSql += " a.brinelix_id = " + _nRow["id"].ToString();
                sSql += " GROUP BY a.midx";

                sTemp = GVar.Db.ExecuteScalar(sSql);

                if (sTemp != "")//0보다 크면 처리된 자료 (매출 주문 동시)
                {
                    // Same lookup for orders, reading the master from sale_ord_m.
                    sSql = "SELECT a.* FROM sale_ord_m AS a WHERE a.midx = " + sTemp;
                    dtTable = GVar.Db.GetDataTable(sSql, true, true);

                    if (dtTable == null)
                        return;

                    if (dtTable.Rows.Count == 0)
                        return;

                    _nReturnRow = dtTable.Rows[0];
                }
            }
        }

        //매출처리시
        private bool TransSaleMain(DataRow _nRow, DateTime _destDate, int _IDateType, int _sCode, DataRow _nRow_Cust, DataRow _nRow_Prod)
        {
            DateTime destDate;
            int iMidx = -1;

            destDate = _destDate;

            //기존 매출 마스터 행을 가져옴
            DataRow dtRow = null;
            // Reuses the master of an earlier item of this shop order when one exists; otherwise a
            // new sale_m row is built from an empty table and inserted.
            GetTransMastRow(_nRow, 0, out dtRow);

            //새로운 단품세트 자료 등록
            if (dtRow == null)
            {
                //매출 헤더 처리
                TableBase dbMst = new SaleMstTable(GVar.Db, BizMode.SALE);
                DataTable dtMst;
                dtMst = GVar.Db.GetEmptyDataTable(dbMst.TableName);
                dtRow = dbMst.GetNewRow(dtMst);

                // Returns the inserted master's midx, or -1 when validation or the insert fails;
                // the customer row's code becomes the master's ccode.
                iMidx = ExportToSaleMaster(dbMst, dtRow, _nRow, destDate, _nRow_Cust["code"].ToString());

            }
            else //있으면 값 대입
            {
                // An existing master keeps its own date and customer; the date chosen in this run
                // is not applied to it.
                iMidx = int.Parse(dtRow["midx"].ToString());
            }


            // -1 can only come from ExportToSaleMaster, so a failed master insert stops here
            // before any detail is built.
            if (iMidx == -1) //에러가 발생했거나 이미 처리된 거면 에러
                return false;

            //자료 상세
            TableBase dbDet = null;
            DataTable dtDet = null;
            DataRow dtRow_Det;

            dbDet = new SaleDetTable(GVar.Db, BizMode.SALE);
            dtDet = GVar.Db.GetEmptyDataTable(dbDet.TableName);
            // A fresh detail row from an empty table; ExportToSaleDetail fills it and inserts it
            // against dtRow, either the loaded master or the one just inserted.
            dtRow_Det = dbDet.GetNewRow(dtDet);

            if (!ExportToSaleDetail(_nRow, dtRow_Det, dtRow, dbDet, _sCode, _nRow_Cust, _nRow_Prod, destDate)) return false;
            return true;
        }


        //매출 마스터 등록
        private int ExportToSaleMaster(TableBase _dbMst, DataRow _dtRowMst, DataRow _nRow_Sale, DateTime _destDate, string _sCCode)
        {
            // Fills the new master: dealdate from the dialog, ccode from the mapped customer,
            // office and creator/updater from the logged-in user, and the ORDER_EXPORT input path.
            _dtRowMst["dealdate"] = _destDate;
            _dtRowMst["ccode"] = _sCCode;
            _dtRowMst["ocode"] = GVar.LoginUser.OfficeCode;
            _dtRowMst["input_type"] = DataInputPath.ORDER_EXPORT;
            _dtRowMst["remarks"] = "햇품쇼핑몰 주문자료";
            _dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowMst["data_updater"] = GVar.LoginUser.UserCode;

            // Validation failures are recorded with the shop customer name and, when present, the
            // table's own LastInvalidErrMessage; the caller then sees -1.
            if (!_dbMst.IsValidInput(SaveMode.ADDNEW, _dtRowMst))
            {
                if (_dbMst.LastInvalidErrMessage != string.Empty)
                    SetErrDataTable(_nRow_Sale, "주문자 : [" + _nRow_Sale["shop_cname"].ToString() + "] 매출등록시 유효성점검실패[" + _dbMst.LastInvalidErrMessage + "]");
                else
                    SetErrDataTable(_nRow_Sale, "주문자 : [" + _nRow_Sale["shop_cname"].ToString() + "] 매출등록시 유효성점검실패");

                return -1;
            }

            // An insert failure also returns -1 but adds no error row. On success midx is read
            // back from the row, so InsertRow must have filled it; the cast needs the stored value
            // to be a boxed int.
            if (!_dbMst.InsertRow(_dtRowMst, true)) return -1;
            return (int)_dtRowMst["midx"];
        }

        //매출 디테일 등록
        private bool ExportToSaleDetail(DataRow _nRow, DataRow _dtRowSaleDet, DataRow _dtRowSaleMst, TableBase _dbSaleDet, int _scode, DataRow _nRow_Cust, DataRow _nRow_Prod, DateTime _destDate)
        {
            //매출 상세 정보 세팅
            double pk_cal3, sup_cal, vat_cal, dc_m;
            double box_qty_cal = 0, bowl_qty_cal = 0, pce_qty_cal = 0;
            double price_m;
            double qty_m;
            double amt_m;

            int iPackQty = 0, iBowlPackQty = 0;

            // Values are read back from the grid row as text and parsed with double.Parse, so they
            // follow the current culture's number format.
            qty_m = double.Parse(_nRow["quantity"].ToString());
            price_m = double.Parse(_nRow["price"].ToString());
            dc_m = double.Parse(_nRow["discountPrice"].ToString());
            // Same formula as the query's total column, e.g. 3 × 1000 − 500 = 2500; this total,
            // not the unit price, is what the tax split starts from.
            amt_m = qty_m * price_m - dc_m;
            // The product's tax_yn picks the tax type and the customer's vattype the calculation
            // type.
            TaxType taxType = (TaxType)Convert.ToSByte(_nRow_Prod["tax_yn"]);
            TaxCalculateType taxCalcType = (TaxCalculateType)Convert.ToInt32(_nRow_Cust["vattype"]);

            // Splits the total into supply amount and VAT using those two types; of the three out
            // values only sup_cal and vat_cal are stored, pk_cal3 is not written to the row.
            FnPrice.GetPriceAmtVatByTotal(amt_m, qty_m, taxType, taxCalcType, out pk_cal3, out sup_cal, out vat_cal);

            iPackQty = int.Parse(_nRow_Prod["packqty"].ToString());
            iBowlPackQty = int.Parse(_nRow_Prod["bowlpackqty"].ToString());

            // With GVar.IsBowlUse set, the quantity is split into box, bowl and piece counts using
            // both pack sizes; otherwise only box and piece are computed and bowl_qty stays 0.
            if (GVar.IsBowlUse)
                GMod.CalculateQtyToBox(qty_m, iPackQty, iBowlPackQty, out box_qty_cal, out bowl_qty_cal, out pce_qty_cal);
            else
                GMod.CalculateQtyToBox(qty_m, iPackQty, out box_qty_cal, out pce_qty_cal);


            // The detail takes midx from the master row, so it joins either the reused or the
            // newly inserted document.
            _dtRowSaleDet["midx"] = _dtRowSaleMst["midx"];
            _dtRowSaleDet["pcode"] = _nRow_Prod["code"];
            _dtRowSaleDet["pname"] = _nRow_Prod["name"];
            _dtRowSaleDet["pnorm"] = _nRow_Prod["norm"];
            _dtRowSaleDet["qty"] = qty_m;
            _dtRowSaleDet["price"] = price_m;
            _dtRowSaleDet["sup_amt"] = sup_cal;
            _dtRowSaleDet["vat"] = vat_cal;
            _dtRowSaleDet["dc"] = dc_m;
            _dtRowSaleDet["tot_amt"] = amt_m;
            // tax_type stores the product's raw tax_yn value, the same one used above for the
            // split.
            _dtRowSaleDet["tax_type"] = _nRow_Prod["tax_yn"];
            _dtRowSaleDet["box_qty"] = box_qty_cal;
            _dtRowSaleDet["bowl_qty"] = bowl_qty_cal;
            _dtRowSaleDet["pce_qty"] = pce_qty_cal;
            _dtRowSaleDet["remarks"] = "햇품쇼핑몰에서 넘어온 자료";
            // scode is the storehouse picked in the date dialog.
            _dtRowSaleDet["scode"] = _scode;
            _dtRowSaleDet["input_type"] = DataInputPath.ORDER_EXPORT;
            _dtRowSaleDet["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowSaleDet["data_updater"] = GVar.LoginUser.UserCode;

            if (!_dbSaleDet.IsValidInput(SaveMode.ADDNEW, _dtRowSaleDet))
            {
                if (_dbSaleDet.LastInvalidErrMessage != string.Empty)
                    SetErrDataTable(_nRow, "주문자 : [" + _nRow["shop_cname"].ToString() + "] 매출등록시 유효성점검실패[" + _dbSaleDet.LastInvalidErrMessage + "]");
                else
                    SetErrDataTable(_nRow, "주문자 : [" + _nRow["shop_cname"].ToString() + "] 매출등록시 유효성점검실패");

                return false;
            }

            // InsertRow receives the master row as well; the detail's seq is read afterwards by
            // InsertSLSale, so the insert must fill it.
            if (!_dbSaleDet.InsertRow(_dtRowSaleDet, _dtRowSaleMst, true, false)) return false;

            //연결매핑 등록
            InsertSLSale(_dtRowSaleDet, _nRow);

            // The mapping insert's result is not checked, so this method reports success once the
            // detail row is inserted.
            return true;
        }

        //쇼핑몰매출 연결 등록
        private bool InsertSLSale(DataRow _SaleDet, DataRow _SLRow, bool _bCheckYn = true)//Check 여부는 목록에서 일괄로 할때만 false로 넘겨줄뿐이지 기본은 true
        {
            string sSql = string.Empty;

            // Writes one mapping row linking the new sale detail (midx, seq) to the shop order id
            // and item id; id and det_id go through int.Parse, so non-numeric values throw before
            // the SQL runs.
            sSql = "INSERT INTO `brinelix_sale_d` (`midx`, `seq`, `brinelix_id`, `brinelix_det_id`) VALUES (";
            sSql += _SaleDet["midx"]?.ToString();
            sSql += " ," + _SaleDet["seq"]?.ToString();
            sSql += " ," + int.Parse(_SLRow["id"].ToString()).ToString();
            sSql += " ," + int.Parse(_SLRow["det_id"].ToString()).ToString();
            sSql += ")";

            // A negative result from ExecuteNonQuery counts as failure and leaves the grid row
            // unchanged.
            if (GVar.Db.ExecuteNonQuery(sSql) < 0)
                return false;

            if (_bCheckYn)
            {
                // Updates the grid row in place so it shows as linked without a requery and is
                // skipped by the next Trans; AcceptChanges keeps the edit from counting as
                // pending.
                _SLRow["sale_midx"] = _SaleDet["midx"];
                _SLRow["sale_seq"] = _SaleDet["seq"];
                _SLRow["sale_trans"] = "처리";

                _SLRow.AcceptChanges();
            }

            return true;
        }

        //주문처리시
        private bool TransOrdMain(DataRow _nRow, DateTime _destDate, int _IDateType, DataRow _nRow_Cust, DataRow _nRow_Prod)
        {
            DateTime destDate;
            int iMidx = -1;

            destDate = _destDate;

            //기존 주문 마스터 행을 가져옴
            DataRow dtRow = null;
            // With type 1, the lookup reads brinelix_ord_d and sale_ord_m instead of the sale tables.
            GetTransMastRow(_nRow, 1, out dtRow);

            //새로운 단품세트 자료 등록
            if (dtRow == null)
            {
                //주문 헤더 처리
                TableBase dbMst = new SaleOrderMstTable(GVar.Db, BizMode.SALE);
                DataTable dtMst;
                dtMst = GVar.Db.GetEmptyDataTable(dbMst.TableName);
                dtRow = dbMst.GetNewRow(dtMst);

                // New order masters are built from SaleOrderMstTable; the customer code comes from
                // the mapped customer row, as for sales.
                iMidx = ExportToOrdMaster(dbMst, dtRow, _nRow, destDate, _nRow_Cust["code"].ToString());

            }
            else //있으면 값 대입
            {
                // An existing order master is reused with its own values.
                iMidx = int.Parse(dtRow["midx"].ToString());
            }


            if (iMidx == -1) //에러가 발생했거나 이미 처리된 거면 에러
                return false;

            //자료 상세
            TableBase dbDet = null;
            DataTable dtDet = null;
            DataRow dtRow_Det;

            // The order detail table object is created with BelnenorMakeType.BASIC, the same
            // argument OrdDel uses when deleting.
            dbDet = new SaleOrderDetTable(GVar.Db, BizMode.SALE, BelnenorMakeType.BASIC);
            dtDet = GVar.Db.GetEmptyDataTable(dbDet.TableName);
            dtRow_Det = dbDet.GetNewRow(dtDet);

            if (!ExportToOrdDetail(_nRow, dtRow_Det, dtRow, dbDet, _nRow_Cust, _nRow_Prod, destDate)) return false;
            return true;
        }

        //주문 마스터 등록
        private int ExportToOrdMaster(TableBase _dbMst, DataRow _dtRowMst, DataRow _nRow_Ord, DateTime _destDate, string _sCCode)
        {
            // orddate is the date picked in the dialog, while deliverydate is always today's date;
            // route and input_type are set to 0.
            _dtRowMst["orddate"] = _destDate;
            _dtRowMst["deliverydate"] = DateTime.Today;
            _dtRowMst["route"] = 0;
            _dtRowMst["ccode"] = _sCCode;
            _dtRowMst["ocode"] = GVar.LoginUser.OfficeCode;
            _dtRowMst["input_type"] = 0;
            _dtRowMst["remarks"] = "햇품쇼핑몰 주문자료";
            _dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowMst["data_updater"] = GVar.LoginUser.UserCode;

            // Failure messages mention order registration; without LastInvalidErrMessage a generic
            // error text is used.
            if (!_dbMst.IsValidInput(SaveMode.ADDNEW, _dtRowMst))
            {
                if (_dbMst.LastInvalidErrMessage != string.Empty)
                    SetErrDataTable(_nRow_Ord, "주문자 : [" + _nRow_Ord["shop_cname"].ToString() + "] 주문등록시 유효성점검실패[" + _dbMst.LastInvalidErrMessage + "]");
                else
                    SetErrDataTable(_nRow_Ord, "주문자 : [" + _nRow_Ord["shop_cname"].ToString() + "] 주문등록시 오류발생");

                return -1;
            }

            if (!_dbMst.InsertRow(_dtRowMst, true)) return -1;
            return (int)_dtRowMst["midx"];
        }

        //주문 디테일 등록
        private bool ExportToOrdDetail(DataRow _nRow, DataRow _dtRowOrdDet, DataRow _dtRowOrdMst, TableBase _dbOrdDet, DataRow _nRow_Cust, DataRow _nRow_Prod, DateTime _destDate)
        {
            //주문 상세 정보 세팅
            double pk_cal3, sup_cal, vat_cal, dc_m;
            double box_qty_cal = 0, bowl_qty_cal = 0, pce_qty_cal = 0;
            double price_m;
            double qty_m;
            double amt_m;

            int iPackQty = 0, iBowlPackQty = 0;

            // Same amount, tax and packing calculation as ExportToSaleDetail; quantity 2, price
            // 1500 and discountPrice 0 give tot_amt 3000, which is then split into sup_amt and
            // vat.
            qty_m = double.Parse(_nRow["quantity"].ToString());
            price_m = double.Parse(_nRow["price"].ToString());
            dc_m = double.Parse(_nRow["discountPrice"].ToString());
            amt_m = qty_m * price_m - dc_m;
            TaxType taxType = (TaxType)Convert.ToSByte(_nRow_Prod["tax_yn"]);
            TaxCalculateType taxCalcType = (TaxCalculateType)Convert.ToInt32(_nRow_Cust["vattype"]);

            FnPrice.GetPriceAmtVatByTotal(amt_m, qty_m, taxType, taxCalcType, out pk_cal3, out sup_cal, out vat_cal);

            iPackQty = int.Parse(_nRow_Prod["packqty"].ToString());
            iBowlPackQty = int.Parse(_nRow_Prod["bowlpackqty"].ToString());

            if (GVar.IsBowlUse)
                GMod.CalculateQtyToBox(qty_m, iPackQty, iBowlPackQty, out box_qty_cal, out bowl_qty_cal, out pce_qty_cal);
            else
                GMod.CalculateQtyToBox(qty_m, iPackQty, out box_qty_cal, out pce_qty_cal);


            _dtRowOrdDet["midx"] = _dtRowOrdMst["midx"];
            _dtRowOrdDet["pcode"] = _nRow_Prod["code"];
            _dtRowOrdDet["pname"] = _nRow_Prod["name"];
            _dtRowOrdDet["pnorm"] = _nRow_Prod["norm"];
            _dtRowOrdDet["qty"] = qty_m;
            _dtRowOrdDet["price"] = price_m;
            _dtRowOrdDet["sup_amt"] = sup_cal;
            _dtRowOrdDet["vat"] = vat_cal;
            _dtRowOrdDet["dc"] = dc_m;
            _dtRowOrdDet["tot_amt"] = amt_m;
            _dtRowOrdDet["tax_type"] = _nRow_Prod["tax_yn"];
            _dtRowOrdDet["box_qty"] = box_qty_cal;
            _dtRowOrdDet["bowl_qty"] = bowl_qty_cal;
            _dtRowOrdDet["pce_qty"] = pce_qty_cal;
            _dtRowOrdDet["remarks"] = "햇품쇼핑몰에서 넘어온 자료";
            // Order details use the ORDERSHOP input path and carry no storehouse code, unlike sale
            // details.
            _dtRowOrdDet["input_type"] = DataInputPath.ORDERSHOP;
            _dtRowOrdDet["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowOrdDet["data_updater"] = GVar.LoginUser.UserCode;

            if (!_dbOrdDet.IsValidInput(SaveMode.ADDNEW, _dtRowOrdDet))
            {
                if (_dbOrdDet.LastInvalidErrMessage != string.Empty)
                    SetErrDataTable(_nRow, "주문자 : [" + _nRow["shop_cname"].ToString() + "] 주문등록시 유효성점검실패[" + _dbOrdDet.LastInvalidErrMessage + "]");
                else
                    SetErrDataTable(_nRow, "주문자 : [" + _nRow["shop_cname"].ToString() + "] 주문등록시 오류발생");

                return false;
            }

            //자료생성
            if (!_dbOrdDet.InsertRow(_dtRowOrdDet, _dtRowOrdMst, true, false)) return false;

            //연결매핑 등록
            InsertSLOrd(_dtRowOrdDet, _nRow);

            // As with sales, the InsertSLOrd result is ignored and the detail counts as a success.
            return true;
        }

        //쇼핑몰주문 연결 등록
        private bool InsertSLOrd(DataRow _OrdDet, DataRow _SLRow, bool _bCheckYn = true)//Check 여부는 목록에서 일괄로 할때만 false로 넘겨줄뿐이지 기본은 true
        {
            string sSql = string.Empty;

            // Mirror of InsertSLSale for brinelix_ord_d, filling ord_midx, ord_seq and order_trans
            // on success.
            sSql = "INSERT INTO `brinelix_ord_d` (`midx`, `seq`, `brinelix_id`, `brinelix_det_id`) VALUES (";
            sSql += _OrdDet["midx"]?.ToString();
            sSql += " ," + _OrdDet["seq"]?.ToString();
            sSql += " ," + int.Parse(_SLRow["id"].ToString()).ToString();
            sSql += " ," + int.Parse(_SLRow["det_id"].ToString()).ToString();
            sSql += ")";

            if (GVar.Db.ExecuteNonQuery(sSql) < 0)
                return false;

            if (_bCheckYn)
            {
                _SLRow["ord_midx"] = _OrdDet["midx"];
                _SLRow["ord_seq"] = _OrdDet["seq"];
                _SLRow["order_trans"] = "처리";

                _SLRow.AcceptChanges();
            }

            return true;
        }

        //상품가져오기
        private DataRow GetProdInformation(string _sCode)
        {
            string sSql = string.Empty;
            DataTable dt = null;
            DataRow rtnRow = null;
            long lCode;

            // TryParse rejects any non-numeric code before the code is put into the SQL text.
            if (!long.TryParse(_sCode, out lCode)) return null;

            sSql = "SELECT a.code, a.code1, a.name, a.norm, a.tax_yn, a.packqty, a.bowlpackqty FROM product_m AS a WHERE a.code = " + _sCode;
            // Hidden products are excluded, so a mapping to a hidden product makes the lookup
            // fail.
            sSql += " AND a.hidden = 0";
            dt = GVar.Db.GetDataTable(sSql, true, false);

            if (dt == null) return null;
            // Exactly one match is required; zero or several rows both give null.
            if (dt.Rows.Count == 1)
            {
                rtnRow = dt.Rows[0];
            }
            else
            {
                return null;
            }

            return rtnRow;
        }

        //거래처 가져오기
        private DataRow GetBrinelix_Cust(DataRow _nSLRow, bool _bValid = false)
        {
            string sSql = string.Empty;
            int iCust = -1;
            DataTable dt = null;
            DataRow rtnRow = null;

            // An empty cust_code leaves iCust at -1 and returns null; non-numeric text throws in
            // int.Parse, but on the Trans path TransValid has already rejected such codes through
            // GetCust_Valid.
            if (_nSLRow["cust_code"].ToString() != "")
                iCust = int.Parse(_nSLRow["cust_code"].ToString());

            if (iCust == -1)
                return null;

            // Returns code, vattype and other customer fields; code becomes the master's ccode and
            // vattype drives the tax calculation.
            sSql = "SELECT a.code, a.code1, a.ocode, a.comp_name, a.comp_alias, a.vattype, a.sale_price_no as price_no, 0 as synctype FROM customers AS a";
            sSql += " WHERE ";
            sSql += " a.code = " + iCust.ToString();
            dt = GVar.Db.GetDataTable(sSql);

            if (dt == null) return null;
            // No match or more than one match leaves rtnRow null.
            if (dt.Rows.Count == 1)
            {
                rtnRow = dt.Rows[0];
            }

            return rtnRow;
        }

        //거래처 매칭 유무 확인
        private int GetCust_Valid(DataRow _nSLRow)
        {
            string sSql = string.Empty;
            int iCode;

            // Returns the customer code when cust_code is a valid integer and at least one
            // customers row has it, else -1; "", "abc" and a code with no customers row all give
            // -1.
            if (_nSLRow["cust_code"].ToString() == "")
                return -1;

            if (!int.TryParse(_nSLRow["cust_code"].ToString(), out iCode))
                return -1;

            sSql = "SELECT COUNT(*) AS cnt FROM customers AS a WHERE a.code = " + iCode.ToString();
            // COUNT(*) comes back as text and is parsed with int.Parse.
            if (int.Parse(GVar.Db.ExecuteScalar(sSql)) == 0)
                return -1;

            return iCode;
        }

        #region 오류 박스 관련
        //상단그리드 에러메시지 정보 세팅
        private void SetErrDataTable(DataRow _nRow, string _sMsg)
        {
            // The error row's midx column holds the shop order id, not a document midx, so several
            // failing items of one order give several rows with the same midx.
            DataRow nRow = m_dtTable_Err.NewRow();
            nRow["midx"] = _nRow["id"].ToString();
            nRow["msg"] = _sMsg;
            m_dtTable_Err.Rows.Add(nRow);
        }

        //에러 악세스테이블 처리 메시지 보여줌
        private void ShowErrDataTable(string _sMsg)
        {
            //에러박스 폼 정보 세팅
            SLinkerErrDialog pop = new SLinkerErrDialog(0);
            // The dialog gets the error table itself and the summary line; its result is not used
            // and the table is cleared at the start of the next batch.
            pop.m_dtTable = m_dtTable_Err;
            pop.m_TotalMsg = _sMsg;
            pop.Owner = this.Owner;

            bool? bRet = pop.ShowDialog();
        }
        #endregion
        #endregion

        #region 매핑 삭제 관련

        //매핑삭제
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            TransDel();
        }

        //매핑삭제
        private void TransDel()
        {
            //에러 테이블정보 초기화
            m_dtTable_Err.Clear();

            //처리전 점검
            if (!TransDelValid()) return;

            // Rows not linked on either side are skipped, as the confirmation text says.
            if (MsgBox.ShowYesNo("정말 선택한 주문자료와 연결된 [주문/매출] 매핑자료를\n삭제 하시겠습니까?\n\n매핑전 자료는 건너뜁니다.", "매핑삭제") == MessageBoxResult.No) return;

            double dCnt = double.Parse(dataGrid1.SelectedItems.Count.ToString());
            int iTransOk = 0, iTransTotal = 0;
            ProgressDialog pgs = new ProgressDialog();
            pgs.Show(this.Owner, "매핑자료삭제중...", dCnt);

            if (dataGrid1.SelectedItems.Count > 0)
            {
                // Each side is handled separately, so a row linked to both a sale and an order
                // counts twice. With 3 selected rows, one linked on both sides, one only to a sale
                // and one unlinked, the total is 3.
                foreach (DataRowView dr in dataGrid1.SelectedItems)
                {
                    DataRow nRow = dr.Row;

                    if (nRow["sale_midx"].ToString() != "")
                    {
                        pgs.Increase();
                        iTransTotal++;
                        if (SaleDel(nRow))
                            iTransOk++;
                    }

                    if (nRow["ord_midx"].ToString() != "")
                    {
                        pgs.Increase();
                        iTransTotal++;
                        if (OrdDel(nRow))
                            iTransOk++;
                    }
                }
            }

            pgs.Close();

            //전체성공시
            if (iTransTotal == iTransOk)
            {
                // Same summary rule as Trans: any failure opens the error dialog with the rows
                // SaleDel and OrdDel recorded.
                FloatMsg.Show("※ 처리대상 " + iTransTotal.ToString() + "건 중 " + iTransOk.ToString() + "건 성공", this);
                dataGrid1.Focus();
            }
            else
            {
                //에러박스 출력
                ShowErrDataTable("※ 처리대상 " + iTransTotal.ToString() + "건 중 " + iTransOk.ToString() + "건 성공");
            }
        }

        //매핑된 매출자료 삭제
        private bool SaleDel(DataRow _nRow)
        {
            string sSql = string.Empty;
            // The stored link text is converted with GMod.ConvertToInt before being used in the
            // SQL.
            int iMidx = GMod.ConvertToInt(_nRow["sale_midx"].ToString());
            int iSeq = GMod.ConvertToInt(_nRow["sale_seq"].ToString());
            DataTable dtTable = null;

            sSql = "SELECT b.midx, b.seq, a.dealdate, b.taxno";
            sSql += " FROM sale_m AS a";
            sSql += " INNER JOIN sale_d AS b ON a.midx = b.midx";
            sSql += " WHERE";
            sSql += " b.midx = " + iMidx.ToString();
            sSql += " AND b.seq = " + iSeq.ToString();

            // Loads the linked detail with its master's dealdate and the detail's taxno, both
            // needed for the checks below.
            dtTable = GVar.Db.GetDataTable(sSql, true, false);


            if (dtTable == null)
            {
                // A null result and an empty result get the same message; the mapping row is then
                // left in place.
                SetErrDataTable(_nRow, "매핑된 매출자료가 없습니다.");
                return false;
            }
            if (dtTable.Rows.Count == 0)
            {
                SetErrDataTable(_nRow, "매핑된 매출자료가 없습니다.");
                return false;
            }

            //마감된거 지울수 없도록 조치
            if (DateTime.Compare((DateTime)dtTable.Rows[0]["dealdate"], GVar.ConfigDB.LastClosingDate) <= 0)
            {
                // Documents dated on or before GVar.ConfigDB.LastClosingDate are refused; Compare
                // returning 0 means a date equal to the closing date is refused too.
                SetErrDataTable(_nRow, "마감된 자료는 삭제불가");
                return false;
            }

            //세금계산서 점검
            if (dtTable.Rows[0]["taxno"].ToString() != string.Empty)
            {
                // A detail with any taxno value is refused.
                SetErrDataTable(_nRow, "세금계산서가 발행된 자료는 삭제불가");
                return false;
            }

            //해당 매출 자료 삭제
            SaleMstTable dbSaleMst = new SaleMstTable(GVar.Db, BizMode.SALE);
            // Deletes only the one linked detail (midx, seq); the master remains while other
            // details still belong to it.
            if (!(new SaleDetTable(GVar.Db, BizMode.SALE)).DeleteRow(iMidx.ToString(), iSeq.ToString(), true))//매출디테일 삭제
            {
                SetErrDataTable(_nRow, "매핑자료 삭제중 오류가 발생하였습니다.");
                return false;
            }

            // When no sale_d rows are left for that midx the now empty master is removed too, for
            // example after deleting the last of three items of one order.
            if (GVar.Db.GetRowCount("sale_d", "midx = " + iMidx.ToString(), true) == 0)
                dbSaleMst.DeleteEmptyMaster(iMidx);


            //매출 매핑테이블 삭제
            sSql = "DELETE FROM brinelix_sale_d";
            sSql += " WHERE";
            sSql += " midx = " + iMidx.ToString();
            sSql += " AND seq = " + iSeq.ToString();

            // The mapping row is removed with ExecuteNonQuerySilent and its result is not checked;
            // the method reports success regardless.
            GVar.Db.ExecuteNonQuerySilent(sSql);

            // The grid row returns to unlinked, so Trans can pass it on again without a requery.
            _nRow["sale_trans"] = "미처리";
            _nRow["sale_midx"] = "";
            _nRow["sale_seq"] = "";
            _nRow.AcceptChanges();

            return true;
        }

        //매핑된 주문자료 삭제
        private bool OrdDel(DataRow _nRow)
        {
            string sSql = string.Empty;
            int iMidx = GMod.ConvertToInt(_nRow["ord_midx"].ToString());
            int iSeq = GMod.ConvertToInt(_nRow["ord_seq"].ToString());
            DataTable dtTable = null;

            // Unlike SaleDel, this lookup reads no date or tax number, so order details are
            // removed without closing-date or tax checks.
            sSql = "SELECT b.midx, b.seq";
            sSql += " FROM sale_ord_m AS a";
            sSql += " INNER JOIN sale_ord_d AS b ON a.midx = b.midx";
            sSql += " WHERE";
            sSql += " b.midx = " + iMidx.ToString();
            sSql += " AND b.seq = " + iSeq.ToString();

            dtTable = GVar.Db.GetDataTable(sSql, true, false);


            if (dtTable == null)
            {
                SetErrDataTable(_nRow, "매핑된 주문자료가 없습니다.");
                return false;
            }
            if (dtTable.Rows.Count == 0)
            {
                SetErrDataTable(_nRow, "매핑된 주문자료가 없습니다.");
                return false;
            }

            //해당 주문 자료 삭제
            SaleOrderMstTable dbOrdMst = new SaleOrderMstTable(GVar.Db, BizMode.SALE);
            if (!(new SaleOrderDetTable(GVar.Db, BizMode.SALE, BelnenorMakeType.BASIC)).DeleteRow(iMidx.ToString(), iSeq.ToString(), true))//주문디테일 삭제
            {
                SetErrDataTable(_nRow, "매핑자료 삭제중 오류가 발생하였습니다.");
                return false;
            }

            // As for sales, an order master with no sale_ord_d rows left is deleted.
            if (GVar.Db.GetRowCount("sale_ord_d", "midx = " + iMidx.ToString(), true) == 0)
                dbOrdMst.DeleteEmptyMaster(iMidx);


            //주문 매핑테이블 삭제
            sSql = "DELETE FROM brinelix_ord_d";
            sSql += " WHERE";
            sSql += " midx = " + iMidx.ToString();
            sSql += " AND seq = " + iSeq.ToString();

            GVar.Db.ExecuteNonQuerySilent(sSql);

            // Resets only the order link columns, leaving any sale link on the same row as it was.
            _nRow["order_trans"] = "미처리";
            _nRow["ord_midx"] = "";
            _nRow["ord_seq"] = "";
            _nRow.AcceptChanges();

            return true;
        }

        //자료처리 전 점검
        private bool TransDelValid()
        {
            int iCnt = 0;

            //없음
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

            //매핑자료 점검
            iCnt = 0;
            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (DataRowView dr in dataGrid1.SelectedItems)
                {
                    DataRow nRow = dr.Row;

                    // A row counts when it is linked on either side; zero counted rows stop the
                    // deletion with a message.
                    if (nRow["sale_midx"].ToString() != "" || nRow["ord_midx"].ToString() != "")
                    {
                        iCnt++;
                    }
                }
            }

            if (iCnt == 0)
            {
                MessageBox.Show("[매출/주문]을 삭제처리할 자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            return true;
        }
        #endregion

        #region 테스트
        /// <summary>
        /// Fills the grid from three fixed in-memory rows instead of the shop query, then runs the
        /// same CheckSyncMain and SearchTrans steps as RefreshSheet; no primary key is set and no
        /// zero-rows message is shown.
        /// </summary>
        private void btnQuery_Test_Click(object sender, RoutedEventArgs e)
        {
            //원본
            var tempTable = new DataTable();

            // Apart from quantity and the link columns sale_midx through order_trans, which
            // CheckSyncMain and SearchTrans write and read, this column set differs from the shop
            // query's columns.
            tempTable.Columns.Add(new DataColumn("shoplinker_order_id", typeof(string)));
            tempTable.Columns.Add(new DataColumn("mall_order_id", typeof(string)));
            tempTable.Columns.Add(new DataColumn("mall_name", typeof(string)));
            tempTable.Columns.Add(new DataColumn("baesong_status", typeof(string)));
            tempTable.Columns.Add(new DataColumn("order_name", typeof(string)));
            tempTable.Columns.Add(new DataColumn("order_tel", typeof(string)));
            tempTable.Columns.Add(new DataColumn("order_cel", typeof(string)));
            tempTable.Columns.Add(new DataColumn("order_email", typeof(string)));
            tempTable.Columns.Add(new DataColumn("receive", typeof(string)));
            tempTable.Columns.Add(new DataColumn("receive_tel", typeof(string)));
            tempTable.Columns.Add(new DataColumn("receive_cel", typeof(string)));
            tempTable.Columns.Add(new DataColumn("receive_zipcode", typeof(string)));
            tempTable.Columns.Add(new DataColumn("receive_addr", typeof(string)));
            tempTable.Columns.Add(new DataColumn("baesong_type", typeof(string)));
            tempTable.Columns.Add(new DataColumn("baesong_bi", typeof(double)));
            tempTable.Columns.Add(new DataColumn("delivery_msg", typeof(string)));
            tempTable.Columns.Add(new DataColumn("order_product_id", typeof(string)));
            tempTable.Columns.Add(new DataColumn("shoplinker_product_id", typeof(string)));
            tempTable.Columns.Add(new DataColumn("partner_product_id", typeof(string)));
            tempTable.Columns.Add(new DataColumn("product_name", typeof(string)));
            tempTable.Columns.Add(new DataColumn("quantity", typeof(double)));
            tempTable.Columns.Add(new DataColumn("order_price", typeof(double)));
            tempTable.Columns.Add(new DataColumn("sale_price", typeof(double)));
            tempTable.Columns.Add(new DataColumn("supply_price", typeof(double)));
            tempTable.Columns.Add(new DataColumn("sku", typeof(string)));
            tempTable.Columns.Add(new DataColumn("orderdate", typeof(DateTime)));
            tempTable.Columns.Add(new DataColumn("order_reg_date", typeof(DateTime)));
            tempTable.Columns.Add(new DataColumn("delivery_invoice", typeof(string)));
            tempTable.Columns.Add(new DataColumn("order_seq", typeof(string)));
            tempTable.Columns.Add(new DataColumn("seller_id", typeof(string)));
            tempTable.Columns.Add(new DataColumn("only_sku", typeof(string)));
            tempTable.Columns.Add(new DataColumn("add_sku", typeof(string)));
            tempTable.Columns.Add(new DataColumn("mall_id", typeof(string)));
            tempTable.Columns.Add(new DataColumn("dis_price_mall", typeof(double)));
            tempTable.Columns.Add(new DataColumn("dis_price_seller", typeof(double)));
            tempTable.Columns.Add(new DataColumn("dis_price_coupon", typeof(double)));
            tempTable.Columns.Add(new DataColumn("dis_price_point", typeof(double)));
            tempTable.Columns.Add(new DataColumn("distribution_delivery", typeof(string)));
            tempTable.Columns.Add(new DataColumn("sku_match_code", typeof(string)));
            tempTable.Columns.Add(new DataColumn("sku_barcode", typeof(string)));
            tempTable.Columns.Add(new DataColumn("order_customs_number", typeof(string)));
            tempTable.Columns.Add(new DataColumn("order_input_type", typeof(string)));
            tempTable.Columns.Add(new DataColumn("supply_id", typeof(string)));
            tempTable.Columns.Add(new DataColumn("delivery", typeof(string)));
            tempTable.Columns.Add(new DataColumn("order_user_id", typeof(string)));
            tempTable.Columns.Add(new DataColumn("crspik_use", typeof(string)));
            tempTable.Columns.Add(new DataColumn("ship_no", typeof(string)));
            tempTable.Columns.Add(new DataColumn("deal_no", typeof(string)));
            tempTable.Columns.Add(new DataColumn("exchange_order_yn", typeof(string)));
            tempTable.Columns.Add(new DataColumn("order_main_key", typeof(string)));
            tempTable.Columns.Add(new DataColumn("pan_type", typeof(string)));
            tempTable.Columns.Add(new DataColumn("channel_type", typeof(string)));
            tempTable.Columns.Add(new DataColumn("total_count", typeof(string)));
            tempTable.Columns.Add(new DataColumn("total_page", typeof(string)));
            tempTable.Columns.Add(new DataColumn("total_standard_count", typeof(string)));
            tempTable.Columns.Add(new DataColumn("currently_page", typeof(string)));
            tempTable.Columns.Add(new DataColumn("currently_count", typeof(string)));
            tempTable.Columns.Add(new DataColumn("sale_midx", typeof(string)));
            tempTable.Columns.Add(new DataColumn("sale_seq", typeof(string)));
            tempTable.Columns.Add(new DataColumn("ord_midx", typeof(string)));
            tempTable.Columns.Add(new DataColumn("ord_seq", typeof(string)));
            tempTable.Columns.Add(new DataColumn("sale_trans", typeof(string)));
            tempTable.Columns.Add(new DataColumn("order_trans", typeof(string)));
            tempTable.Columns.Add(new DataColumn("prodcode", typeof(string)));
            tempTable.Columns.Add(new DataColumn("prodname", typeof(string)));
            tempTable.Columns.Add(new DataColumn("prodnorm", typeof(string)));
            tempTable.Columns.Add(new DataColumn("prodcode2", typeof(string)));
            tempTable.Columns.Add(new DataColumn("loadplace", typeof(string)));
            tempTable.Columns.Add(new DataColumn("saleprice", typeof(double)));
            tempTable.Columns.Add(new DataColumn("buyprice", typeof(double)));
            tempTable.Columns.Add(new DataColumn("set_yn", typeof(int)));


            //01.옥션 배송중 - 1번에 처리
            var dr1 = tempTable.NewRow();

            dr1["shoplinker_order_id"] = "1234";
            dr1["mall_order_id"] = "1234";
            dr1["mall_name"] = "옥션";
            dr1["baesong_status"] = "배송";
            dr1["order_name"] = "테스트";
            dr1["order_tel"] = "010-0000-0000";
            dr1["order_cel"] = "010-0000-0000";
            dr1["order_email"] = "tester@mail.example";
            dr1["receive"] = "홍길동";
            dr1["receive_tel"] = "010-0000-0000";
            dr1["receive_cel"] = "010-0000-0000";
            dr1["receive_zipcode"] = "1111";
            dr1["receive_addr"] = "예시시 예시구";
            dr1["baesong_type"] = "무료";
            dr1["baesong_bi"] = 3000;
            dr1["delivery_msg"] = "없음";
            dr1["order_product_id"] = "6978";
            dr1["shoplinker_product_id"] = "prd130518171";
            dr1["partner_product_id"] = "000002";
            dr1["product_name"] = "상품44";
            dr1["quantity"] = 1;
            dr1["order_price"] = 5000;
            dr1["sale_price"] = 5000;
            dr1["supply_price"] = 5000;
            dr1["sku"] = "세트테스트";
            dr1["orderdate"] = DateTime.Now;
            dr1["order_reg_date"] = DateTime.Now;
            dr1["delivery_invoice"] = "8801067383707";
            dr1["seller_id"] = "ralnetia";
            dr1["only_sku"] = "";
            dr1["add_sku"] = "";
            dr1["mall_id"] = "";
            dr1["dis_price_mall"] = 0;
            dr1["dis_price_seller"] = 0;
            dr1["dis_price_coupon"] = 0;
            dr1["dis_price_point"] = 0;
            dr1["distribution_delivery"] = "";
            dr1["sku_match_code"] = "000002";
            dr1["sku_barcode"] = "";
            dr1["order_customs_number"] = "";
            dr1["order_input_type"] = "001";
            dr1["supply_id"] = "";
            dr1["delivery"] = "delv0001";
            dr1["order_user_id"] = "";
            dr1["crspik_use"] = "";
            dr1["ship_no"] = "";
            dr1["exchange_order_yn"] = "";
            dr1["order_main_key"] = "";
            dr1["pan_type"] = "";
            dr1["channel_type"] = "";
            dr1["sale_midx"] = "";
            dr1["sale_seq"] = "";
            dr1["ord_midx"] = "";
            dr1["ord_seq"] = "";
            dr1["sale_trans"] = "";
            dr1["order_trans"] = "";
            dr1["prodcode"] = "";
            dr1["prodname"] = "";
            dr1["prodnorm"] = "";
            dr1["prodcode2"] = "";
            dr1["loadplace"] = "";
            dr1["saleprice"] = 0;
            dr1["buyprice"] = 0;
            dr1["set_yn"] = 0;
            tempTable.Rows.Add(dr1);

            //03.옥션 배송중 - 2번에 처리
            var dr2 = tempTable.NewRow();

            dr2["shoplinker_order_id"] = "12345";
            dr2["mall_order_id"] = "12345";
            dr2["mall_name"] = "옥션";
            dr2["baesong_status"] = "배송";
            dr2["order_name"] = "테스트";
            dr2["order_tel"] = "010-0000-0000";
            dr2["order_cel"] = "010-0000-0000";
            dr2["order_email"] = "tester@mail.example";
            dr2["receive"] = "홍길동";
            dr2["receive_tel"] = "010-0000-0000";
            dr2["receive_cel"] = "010-0000-0000";
            dr2["receive_zipcode"] = "1111";
            dr2["receive_addr"] = "예시시 예시구";
            dr2["baesong_type"] = "무료";
            dr2["baesong_bi"] = 3000;
            dr2["delivery_msg"] = "없음";
            dr2["order_product_id"] = "6977";
            dr2["shoplinker_product_id"] = "prd130517996";
            dr2["partner_product_id"] = "000001";
            dr2["product_name"] = "상품_변경합니다.4";
            dr2["quantity"] = 1;
            dr2["order_price"] = 5000;
            dr2["sale_price"] = 5000;
            dr2["supply_price"] = 5000;
            dr2["sku"] = "상품_변경합니다.4";
            dr2["orderdate"] = DateTime.Now;
            dr2["order_reg_date"] = DateTime.Now;
            dr2["delivery_invoice"] = "8801067383707";
            dr2["seller_id"] = "ralnetia";
            dr2["only_sku"] = "";
            dr2["add_sku"] = "";
            dr2["mall_id"] = "";
            dr2["dis_price_mall"] = 0;
            dr2["dis_price_seller"] = 0;
            dr2["dis_price_coupon"] = 0;
            dr2["dis_price_point"] = 0;
            dr2["distribution_delivery"] = "";
            dr2["sku_match_code"] = "000001";
            dr2["sku_barcode"] = "";
            dr2["order_customs_number"] = "";
            dr2["order_input_type"] = "001";
            dr2["supply_id"] = "";
            dr2["delivery"] = "delv0001";
            dr2["order_user_id"] = "";
            dr2["crspik_use"] = "";
            dr2["ship_no"] = "";
            dr2["exchange_order_yn"] = "";
            dr2["order_main_key"] = "";
            dr2["pan_type"] = "";
            dr2["channel_type"] = "";
            dr2["sale_midx"] = "";
            dr2["sale_seq"] = "";
            dr2["ord_midx"] = "";
            dr2["ord_seq"] = "";
            dr2["sale_trans"] = "";
            dr2["order_trans"] = "";
            dr2["prodcode"] = "";
            dr2["prodname"] = "";
            dr2["prodnorm"] = "";
            dr2["prodcode2"] = "";
            dr2["loadplace"] = "";
            dr2["saleprice"] = 0;
            dr2["buyprice"] = 0;
            dr2["set_yn"] = 0;
            tempTable.Rows.Add(dr2);

            //02.옥션 배송중 - 1번에 처리
            var dr3 = tempTable.NewRow();

            dr3["shoplinker_order_id"] = "123456";
            dr3["mall_order_id"] = "123456";
            dr3["mall_name"] = "옥션";
            dr3["baesong_status"] = "배송";
            dr3["order_name"] = "테스트";
            dr3["order_tel"] = "010-0000-0000";
            dr3["order_cel"] = "010-0000-0000";
            dr3["order_email"] = "tester@mail.example";
            dr3["receive"] = "홍길동";
            dr3["receive_tel"] = "010-0000-0000";
            dr3["receive_cel"] = "010-0000-0000";
            dr3["receive_zipcode"] = "1111";
            dr3["receive_addr"] = "예시시 예시구";
            dr3["baesong_type"] = "무료";
            dr3["baesong_bi"] = 3000;
            dr3["delivery_msg"] = "없음";
            dr3["order_product_id"] = "6977";
            dr3["shoplinker_product_id"] = "prd130517996";
            dr3["partner_product_id"] = "000001";
            dr3["product_name"] = "상품_변경합니다.4";
            dr3["quantity"] = 1;
            dr3["order_price"] = 5000;
            dr3["sale_price"] = 5000;
            dr3["supply_price"] = 5000;
            dr3["sku"] = "상품_변경합니다.4";
            dr3["orderdate"] = DateTime.Now;
            dr3["order_reg_date"] = DateTime.Now;
            dr3["delivery_invoice"] = "8801067383707";
            dr3["seller_id"] = "ralnetia";
            dr3["only_sku"] = "";
            dr3["add_sku"] = "";
            dr3["mall_id"] = "";
            dr3["dis_price_mall"] = 0;
            dr3["dis_price_seller"] = 0;
            dr3["dis_price_coupon"] = 0;
            dr3["dis_price_point"] = 0;
            dr3["distribution_delivery"] = "";
            dr3["sku_match_code"] = "000001";
            dr3["sku_barcode"] = "";
            dr3["order_customs_number"] = "";
            dr3["order_input_type"] = "001";
            dr3["supply_id"] = "";
            dr3["delivery"] = "delv0001";
            dr3["order_user_id"] = "";
            dr3["crspik_use"] = "";
            dr3["ship_no"] = "";
            dr3["exchange_order_yn"] = "";
            dr3["order_main_key"] = "";
            dr3["pan_type"] = "";
            dr3["channel_type"] = "";
            dr3["sale_midx"] = "";
            dr3["sale_seq"] = "";
            dr3["ord_midx"] = "";
            dr3["ord_seq"] = "";
            dr3["sale_trans"] = "";
            dr3["order_trans"] = "";
            dr3["prodcode"] = "";
            dr3["prodname"] = "";
            dr3["prodnorm"] = "";
            dr3["prodcode2"] = "";
            dr3["loadplace"] = "";
            dr3["saleprice"] = 0;
            dr3["buyprice"] = 0;
            dr3["set_yn"] = 0;
            tempTable.Rows.Add(dr3);


            // Copy gives m_dtTable a table of its own, separate from tempTable.
            m_dtTable = tempTable.Copy();

            if (m_dtTable != null)
            {
                if (m_dtTable.Rows.Count > 0)
                {
                    WaitDialog waitDlg = new WaitDialog(this.Owner, "매출/주문 매핑 점검중...");

                    for (int i = 0; i < m_dtTable.Rows.Count; i++)
                    {
                        var dr = m_dtTable.Rows[i];

                        //매출/주문 매핑여부 점검
                        CheckSyncMain(dr);
                    }

                    m_dtTable.AcceptChanges();

                    waitDlg.Close();
                }
            }

            /* 매출/주문 기준으로 필터링 */
            SearchTrans();
            dataGrid1.ItemsSource = m_dtTable;
        }

        //매출/주문으로 필터링
        private void SearchTrans()
        {
            DataTable dtTable = null;
            string sWhere = string.Empty;

            sWhere = string.Empty;

            // Filtering applies only when at least one link combo is above 0; otherwise m_dtTable
            // is left as queried.
            if (cmbSaleYn.SelectedIndex > 0 || cmbOrdYn.SelectedIndex > 0)
            {
                sWhere += "1 = 1";

                // Index 1 keeps linked rows ('처리') and 2 unlinked ones ('미처리') on that side. When
                // both combos are set the two conditions are joined with OR: sale 1 and order 2
                // keep rows linked to a sale or not linked to an order. Rows whose mapping lookup
                // returned null hold an empty value and match neither.
                if (cmbSaleYn.SelectedIndex == 0 && cmbOrdYn.SelectedIndex == 1)
                {
                    sWhere += "AND order_trans = '처리'";
                }
                else if (cmbSaleYn.SelectedIndex == 0 && cmbOrdYn.SelectedIndex == 2)
                {
                    sWhere += "AND order_trans = '미처리'";
                }
                else if (cmbSaleYn.SelectedIndex == 1 && cmbOrdYn.SelectedIndex == 0)
                {
                    sWhere += "AND sale_trans = '처리'";
                }
                else if (cmbSaleYn.SelectedIndex == 1 && cmbOrdYn.SelectedIndex == 1)
                {
                    sWhere += "AND (sale_trans = '처리' or order_trans = '처리') ";
                }
                else if (cmbSaleYn.SelectedIndex == 1 && cmbOrdYn.SelectedIndex == 2)
                {
                    sWhere += "AND (sale_trans = '처리' or order_trans = '미처리') ";
                }
                else if (cmbSaleYn.SelectedIndex == 2 && cmbOrdYn.SelectedIndex == 0)
                {
                    sWhere += "AND sale_trans = '미처리'";
                }
                else if (cmbSaleYn.SelectedIndex == 2 && cmbOrdYn.SelectedIndex == 1)
                {
                    sWhere += "AND (sale_trans = '미처리' or order_trans = '처리') ";
                }
                else if (cmbSaleYn.SelectedIndex == 2 && cmbOrdYn.SelectedIndex == 2)
                {
                    sWhere += "AND (sale_trans = '미처리' or order_trans = '미처리') ";
                }

                if (m_dtTable != null)
                {
                    // With zero rows dtTable stays null and the empty table is kept as it is.
                    if (m_dtTable.Rows.Count > 0)
                    {
                        //처리안된 자료 걸러내기---------------------
                        //table구조 생성
                        dtTable = m_dtTable.Clone();

                        DataRow[] nRows;
                        // Select returns the matching rows of the full table; they are copied into
                        // the Clone, which has the same columns and no rows.
                        nRows = m_dtTable.Select(sWhere);

                        if (nRows.Length > 0)
                        {
                            //거래처 정보만 복사해서 테이블에 대입
                            for (int i = 0; i < nRows.Length; i++)
                            {
                                var dr = nRows[i];
                                dtTable.ImportRow(dr);
                            }
                        }


                    }

                    // A filter that matches nothing still replaces m_dtTable with the empty clone,
                    // so the grid shows no rows and RefreshSheet shows the zero-rows message.
                    if (dtTable != null)
                    {
                        // The old table is disposed and replaced by a copy of the filtered one.
                        if (m_dtTable != null) m_dtTable.Dispose();
                        m_dtTable = dtTable.Copy();
                    }
                }
            }
        }

        #endregion

        #region 스프레드/텍스트 박스 이벤트 처리
        //스프레드 언바운드 컬럼 데이타
        private void dataGrid1_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            //주문상태명
            if (e.IsGetData && e.Column == col_status_name)
            {
                // Builds the text for the unbound status column from the row's status field; a
                // DBNull status shows an empty cell and an unknown code shows '미지정'.
                string sData = string.Empty;

                if (e.GetListSourceFieldValue("status") != DBNull.Value)
                {
                    string sCode = e.GetListSourceFieldValue("status").ToString();

                    // Each known code shows a Korean label followed by the code in brackets, the
                    // same six values the status combo filters on.
                    if (sCode == "REQUESTED")
                        sData = "주문요청[REQUESTED]";
                    else if (sCode == "PREPARING")
                        sData = "상품준비중[PREPARING]";
                    else if (sCode == "SHIPPING")
                        sData = "배송중[SHIPPING]";
                    else if (sCode == "DELIVERED")
                        sData = "배송완료[DELIVERED]";
                    else if (sCode == "RETURNED")
                        sData = "반품[RETURNED]";
                    else if (sCode == "CANCELED")
                        sData = "취소[CANCELED]";
                    else
                        sData = "미지정";
                }

                e.Value = sData;
            }
        }

        #endregion
    }
}
