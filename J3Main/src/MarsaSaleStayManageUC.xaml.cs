/*
 * Queries rows of marsa_sale_stay for the chosen date range and inflow type into m_dtTable and
 * binds them to dataGrid1. The screen also prints, exports to Excel, looks rows up by invoice
 * number and filters them in memory by sale and order state. A second group of routines turns an
 * order row into sale or order slips: a master row, product or set-component detail lines and an
 * optional commission line. Each successful detail insert is followed by a mapping insert into
 * slinker_sale_d or slinker_ord_d with the row's shoplinker and mall order ids. Deletion reads
 * those mapping tables to remove the linked lines, emptied masters and mapping rows, then resets
 * the grid row. m_dtTable is shared by deletion, lookup, filtering and export; errors collect in
 * m_dtTable_Err, which exists only after Window_Loaded.
 */
using DevExpress.Xpf.Grid;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace J3Main
{
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class MarsaSaleStayManageUC : MdiChildCommon
    {

        #region Variables
        /// <summary>
        /// Holds the table returned by the last RefreshSheet and bound to dataGrid1. It is null
        /// until a query returns a table, and the delete check, the invoice lookup, the text-box
        /// Enter handlers, SearchTrans and SetExcel all test for that. A query that throws returns
        /// before assigning, so this can keep the previous result while the grid is empty.
        /// </summary>
        private DataTable m_dtTable;
        /// <summary>
        /// Per-form settings looked up by the class name. Besides the combo indexes and the
        /// expander state, it carries the "샵링커주문_매핑상품단가사용" switch that ExportToSaleDetail and
        /// ExportToOrdDetail read on every call.
        /// </summary>
        private IConfigManager m_cfgForm;
        /// <summary>
        /// Grid settings found through the form settings' ID and handed to SetMjStyle in
        /// InitSpread.
        /// </summary>
        private IConfigManager m_cfgGrid;
        /// <summary>
        /// Error rows with midx and msg columns, appended by SetErrDataTable and handed by
        /// reference to the error dialog in ShowErrDataTable. It is null until Window_Loaded copies
        /// the empty schema, so any routine that records an error must run after loading. TransDel
        /// clears it at the start of each run.
        /// </summary>
        private DataTable m_dtTable_Err;
        #endregion

        #region Constructor
        /// <summary>
        /// Reads the form settings before the grid settings, because the grid settings are found by
        /// the form settings' ID. No setting is applied to a control here; that waits for
        /// Window_Loaded.
        /// </summary>
        public MarsaSaleStayManageUC()
        {
            InitializeComponent();

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_dtTable_Err = null;
        }
        #endregion

        #region Events
        /// <summary>
        /// Runs the loading steps in order: the common load check, the date control, the saved
        /// combo and expander states, grid formatting and finally the error table. If LoadedCommon
        /// fails, the window closes at once and none of the later steps run, so m_dtTable_Err stays
        /// null.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

            if (!LoadedCommon(m_cfgForm))
            {
                Close();
                return;
            }
            // The date control is prepared before the combos are restored, so it is ready before
            // anything can run RefreshSheet, which reads its Text1 and Text2.
            dtpDate.ToDay();

            // Saved combo indexes are restored before the selection handlers can save settings or
            // query. Their RemovedItems check skips the first change from no selection.
            cmbOrderFlag.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbOrderFlag", "0"));  // 검색구분
            // Only cmbOrderFlag changes the database query. The cmbSaleYn and cmbOrdYn indexes are
            // read by SearchTrans, and their change handlers only save the index and click
            // btnQuery. int.Parse throws a FormatException if a stored value is not integer text.
            cmbSaleYn.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbSaleYn", "0"));        // 매출등록여부
            cmbOrdYn.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbOrdYn", "0"));          // 주문등록여부

            // The expander state is stored as the text of a bool and parsed back, defaulting to
            // collapsed.
            expander1.IsExpanded = bool.Parse(m_cfgForm.GetValue("expander1", false.ToString())); // 검색조건영역
            
            // Formatting is applied before any rows are bound, so the first RefreshSheet already
            // shows numbers with the configured decimal places.
            InitSpread();
            InitFormConfig();

            // The error table is a copy of the shared empty schema, so rows added here never touch
            // the shared one.
            m_dtTable_Err = ModShopLinker.GetSLErrEmptyTable().Copy();
        }

        /// <summary>
        /// Styles dataGrid1 in the VIEW style with SUM as the summary type, using the grid
        /// settings. It then sets number formats by field name on the quantity, price, amount and
        /// total columns.
        /// </summary>
        private void InitSpread()
        {
            // 스프레드 초기화 //
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.SUM, false);
            // Quantity, price and amount columns use the configured decimal places. Both amount
            // and total share OptAmtDecNum.
            dataGrid1.SetColumnTypeNumber("mk_qnt", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("mk_price", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.SetColumnTypeNumber("mk_amount", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("mk_total", GVar.ConfigDB.OptAmtDecNum);
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// ClosingCommon receives m_cfgForm, which by now holds the combo indexes and the expander
        /// state written by the handlers during use.
        /// </summary>
        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Form settings are saved first, then the grid layout is saved separately.
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        /// <summary>
        /// Maps keys on the whole window to button clicks: Escape closes, F3 clicks btnEdit, F4
        /// deletes mappings, F5 queries, F7 prints and F8 exports. Handling them in the preview
        /// phase catches them before the focused control sees them. PerformClick sends each key
        /// down the same handler as a mouse click. Keys outside this list, and any listed key
        /// pressed with a modifier, are left unhandled.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    // Function keys only act with no modifier held, leaving modified combinations
                    // to other handlers.
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
                case Key.F3:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnEdit);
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
                default:
                    break;
            }
        }

        /// <summary>
        /// Builds a landscape print job and opens the grid's print dialog. The title is the window
        /// title, the top header is the date range and the left header is the logged-in user's
        /// office name. The rows printed are whatever dataGrid1 is bound to at that moment.
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing needs the print view-or-use right. Without it the user sees a message and
            // nothing prints.
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false, true))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }

            MjDataGridPrintContent content = new MjDataGridPrintContent();

            content.Header.Title = Title;
            content.IsUseHeaderTop(0f);
            // The print header shows the period exactly as the date control displays it.
            content.Header_Top.CenterText = "(" + dtpDate.Text1 + "~" + dtpDate.Text2 + ")";
            content.Header.LeftText = GVar.LoginUser.OfficeName;
            content.IsLandscape = true;

            dataGrid1.PrintDialog(content, false, null, true);
        }

        /// <summary>
        /// Exports dataGrid1 as it is bound, so a set product stays one row. SetExcel is the
        /// routine that expands set components before exporting.
        /// </summary>
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // The wait cursor is not restored if RefreshSheet throws an exception it does not
            // catch itself.
            Cursor = Cursors.Wait;
            RefreshSheet();
            Cursor = Cursors.Arrow;
        }
        #endregion
        /// <summary>
        /// Rebuilds the filter from the date range and cmbOrderFlag, unbinds the grid, runs SELECT
        /// s.* on marsa_sale_stay and binds the result. A thrown query error goes to
        /// ExceptionCommon and leaves the grid empty and m_dtTable unchanged. A null result sets
        /// m_dtTable to null, which the other routines treat as nothing queried.
        /// </summary>
        private void RefreshSheet()
        {
            #region 변수선언 및 쿼리조건생성
            string sQry = string.Empty;
            string sWhere = string.Empty;

            // The date range is inclusive at both ends and formatted as yyyy-MM-dd.
            sWhere += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
            // Combo index 1 maps to inflow_type 0 and index 2 to 1, so the item order in the XAML
            // must stay in step with these values.
            if (cmbOrderFlag.SelectedIndex > 0)
            {
                // Indexes above 2 fall through both branches and add no inflow condition, the same
                // as index 0. For example, index 2 appends " AND s.inflow_type = 1" to the WHERE
                // clause.
                if (cmbOrderFlag.SelectedIndex == 1)        // WAB
                {
                    sWhere += " AND s.inflow_type = 0";
                }
                else if (cmbOrderFlag.SelectedIndex == 2)   // Storefarm
                {
                    sWhere += " AND s.inflow_type = 1";
                }
            }
            #endregion

            #region 이전그리드자료정리
            // The grid is unbound before the query, so on a query error it stays empty rather than
            // showing stale rows.
            if (dataGrid1.ItemsSource != null)
            {
                dataGrid1.ItemsSource = null;
            }
            #endregion
            // Later code reads columns such as sale_midx, ord_midx, sale_trans, order_trans,
            // delivery_invoice, set_yn, prodcode and quantity by name from these rows, so they
            // have to be among the columns s.* returns.
            sQry = " SELECT s.* FROM marsa_sale_stay AS s";
            sQry += sWhere;

            try
            {
                m_dtTable = GVar.Db.GetDataTable(sQry);
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex);
                return;
            }
            // The null table has already been stored in m_dtTable, so TransDelValid and
            // SerchDelivery will report that nothing has been searched.
            if (m_dtTable == null)
            {
                return;
            }
            // An empty result only shows a brief notice. The empty table is still bound.
            if (m_dtTable.Rows.Count == 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, false, 1000);
            }
            // The grid is bound to m_dtTable itself, so the DataRows that the mapping and delete
            // routines edit are the same rows the grid shows.
            dataGrid1.ItemsSource = m_dtTable;
        }
        /// <summary>
        /// For example, the text ab\'c becomes ab\\''c, so inside single quotes both the backslash
        /// and the quote stay literal characters. Every query in this class that quotes a
        /// shoplinker id, a mall id or a product code passes the value through this first.
        /// </summary>
        private static string SqlText(string _sValue)
        {
            if (_sValue == null)
            {
                return string.Empty;
            }
            // Backslashes are doubled before quotes, because the database treats backslash as an
            // escape inside string literals. Doubling quotes alone would let a trailing backslash
            // swallow the closing quote. Null becomes an empty string, so the caller still gets a
            // valid empty literal.
            return _sValue.Replace("\\", "\\\\").Replace("'", "''");
        }
        /// <summary>
        /// Refreshes a grid row's sale and order mapping state from the database, sale first and
        /// then order. The two lookups are independent, so a null result from one does not stop the
        /// other.
        /// </summary>
        private void CheckSyncMain(DataRow _nRow)
        {
            CheckSyncSale(_nRow);
            CheckSyncOrd(_nRow);
        }
        /// <summary>
        /// Looks for a slinker_sale_d row that matches both the shoplinker and the mall order id,
        /// so the same shoplinker id under another mall id is not linked. On a match the row gets
        /// sale_midx, sale_seq and "처리". With no match, only sale_trans becomes "미처리" and any old
        /// sale_midx and sale_seq stay. A null table leaves the row untouched.
        /// </summary>
        private void CheckSyncSale(DataRow _nRow)
        {
            #region 변수선언 및 쿼리조건 생성
            string sQry = string.Empty;
            #endregion


            DataTable dtTable = null;
            sQry = "SELECT a.midx, a.seq";
            sQry += " FROM slinker_sale_d AS a";
            sQry += " WHERE";
            sQry += " a.shoplinkerid = '" + SqlText(_nRow["shoplinker_order_id"].ToString()) + "'";
            sQry += " AND a.mallid = '" + SqlText(_nRow["mall_order_id"].ToString()) + "'";

            dtTable = GVar.Db.GetDataTable(sQry);
            if (dtTable == null)
            {
                return;
            }

            // Only the first mapping row is recorded on the grid row, even if several exist.
            if (dtTable.Rows.Count > 0)
            {
                // The keys are stored as text. Elsewhere an empty sale_midx string marks an
                // unmapped row.
                _nRow["sale_midx"] = dtTable.Rows[0]["midx"].ToString();
                _nRow["sale_seq"] = dtTable.Rows[0]["seq"].ToString();

                _nRow["sale_trans"] = "처리";
            }
            else
            {
                _nRow["sale_trans"] = "미처리";
            }
        }
        /// <summary>
        /// Runs the same lookup against slinker_ord_d and writes ord_midx, ord_seq and order_trans
        /// instead. With no match, order_trans becomes "미처리" while ord_midx and ord_seq are left as
        /// they were.
        /// </summary>
        private void CheckSyncOrd(DataRow _nRow)
        {

            #region 변수선언 및 쿼리조건 생성
            string sQry = string.Empty;
            #endregion


            DataTable dtTable = null;
            sQry = "SELECT a.midx, a.seq";
            sQry += " FROM slinker_ord_d AS a";
            sQry += " WHERE";
            sQry += " a.shoplinkerid = '" + SqlText(_nRow["shoplinker_order_id"].ToString()) + "'";
            sQry += " AND a.mallid = '" + SqlText(_nRow["mall_order_id"].ToString()) + "'";

            dtTable = GVar.Db.GetDataTable(sQry);
            if (dtTable == null)
            {
                return;
            }

            // Only the first mapping row is recorded on the grid row, even if several exist.
            if (dtTable.Rows.Count > 0)
            {
                _nRow["ord_midx"] = dtTable.Rows[0]["midx"].ToString();
                _nRow["ord_seq"] = dtTable.Rows[0]["seq"].ToString();

                _nRow["order_trans"] = "처리";
            }
            else
            {
                _nRow["order_trans"] = "미처리";
            }
        }

        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            // Only a left double-click opens editing.
            if (e.ChangedButton != MouseButton.Left) return;

            ControlsUtil.PerformClick(btnEdit);
        }

        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter is consumed so the grid does not move to the next row, and opens editing
            // instead.
            if (e.Key == Key.Enter)
            {
                e.Handled = true;
                ControlsUtil.PerformClick(btnEdit);
            }
        }

        /// <summary>
        /// Stores "True" or "False" from bool.ToString, the form that Window_Loaded reads back with
        /// bool.Parse. The Expanded handler stores the state the same way.
        /// </summary>
        private void expander1_Collapsed(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("expander1", expander1.IsExpanded.ToString());
        }

        private void expander1_Expanded(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("expander1", expander1.IsExpanded.ToString());
        }

        private void InitFormConfig()
        {

        }

        private void cmbOrderFlag_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An empty RemovedItems means the first selection set during loading. It is neither
            // saved nor queried.
            if (e.RemovedItems.Count == 0) return;

            m_cfgForm.SetValue("cmbOrderFlag", cmbOrderFlag.SelectedIndex.ToString());
            ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// RefreshSheet does not read this box's text, so Enter here reruns the same date and
        /// inflow-type query. Marking the event handled keeps the Enter from going further.
        /// </summary>
        private void txtUserName_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
                // m_dtTable stays null only if no query has ever succeeded, so focus goes back to
                // the box for another try.
                if (m_dtTable == null)
                {
                    txtUserName.Focus();
                    return;
                }
            }
        }

        /// <summary>
        /// Handles Enter the same way as txtUserName_KeyDown, for the receiver name box, returning
        /// focus here while no query has succeeded.
        /// </summary>
        private void txtReceiveName_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
                if (m_dtTable == null)
                {
                    txtReceiveName.Focus();
                    return;
                }
            }
        }

        /// <summary>
        /// Handles Enter the same way for the receiver mobile box.
        /// </summary>
        private void txtReceiveCel_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
                if (m_dtTable == null)
                {
                    txtReceiveCel.Focus();
                    return;
                }
            }
        }

        /// <summary>
        /// Handles Enter the same way for the receiver telephone box.
        /// </summary>
        private void txtReceiveTel_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
                if (m_dtTable == null)
                {
                    txtReceiveTel.Focus();
                    return;
                }
            }
        }

        private void btnSaleLink_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnOrderLink_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnDelivery_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
        }

        #region 매출일괄매핑
        private void Trans(bool _bSaleYn = true)
        {
        }
        private bool TransValid()
        {
            return true;
        }

        private bool Trans_Main(DataRow _nRow, DateTime _destDate, int _iDateType, int _scode, bool _bSaleYn)
        {

            return true;
        }

        private bool TransSaleMain(DataRow _nRow, DateTime _destDate, int _IDateType, int _sCode, DataRow _nRow_Cust, DataRow _nRow_Prod)
        {
            return true;
        }
        #region 단품
        /// <summary>
        /// Fills a sale master row with the target date, the customer code, the office from the
        /// "샵링커관할사업장" setting (default "1"), the export input path and the current user as creator
        /// and updater. It then validates and inserts the row. Only a failed validation adds an
        /// error row naming the orderer; a failed InsertRow returns -1 without one. On success the
        /// midx read back is the new slip's key, and callers test the result against -1.
        /// </summary>
        private int ExportToSaleMaster(TableBase _dbMst, DataRow _dtRowMst, DataRow _nRow_Sale, DateTime _destDate, string _sCCode)    //매출전표 insert
        {
            _dtRowMst["dealdate"] = _destDate;
            _dtRowMst["ccode"] = _sCCode;
            _dtRowMst["ocode"] = GVar.ConfigDB.GetValue("샵링커관할사업장", "1");
            _dtRowMst["input_type"] = DataInputPath.ORDER_EXPORT;
            _dtRowMst["remarks"] = "샵링커 주문자료";
            _dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowMst["data_updater"] = GVar.LoginUser.UserCode;

            if (!_dbMst.IsValidInput(SaveMode.ADDNEW, _dtRowMst))
            {
                if (_dbMst.LastInvalidErrMessage != string.Empty)
                {
                    SetErrDataTable(_nRow_Sale, "주문자 : [" + _nRow_Sale["order_name"].ToString() + "] 매출등록시 유효성점검실패[" + _dbMst.LastInvalidErrMessage + "]");
                }
                else
                {
                    SetErrDataTable(_nRow_Sale, "주문자 : [" + _nRow_Sale["order_name"].ToString() + "] 매출등록시 유효성점검실패");
                }
                return -1;
            }

            if (!_dbMst.InsertRow(_dtRowMst))
            {
                return -1;
            }

            // The new midx is read back from the row after InsertRow, which is expected to fill
            // it. Callers treat -1 as failure.
            return (int)_dtRowMst["midx"];
        }
        /// <summary>
        /// Writes the single product line, seq 1, of a sale slip for one order row. With the
        /// setting off, quantity 2, order_price 20000 and sale_price 10000 give price 10000 and
        /// total 20000. With it on and a customer price of 9000, the total becomes 2 × 9000 =
        /// 18000. GetPriceAmtVatByTotal splits that total into supply value and VAT. The line is
        /// then validated, inserted under the master and mapped with InsertSLSale.
        /// </summary>
        private bool ExportToSaleDetail(DataRow _nRow, DataRow _dtRowSaleDet, DataRow _dtRowSaleMst, TableBase _dbSaleDet, int _scode, DataRow _nRow_Cust, DataRow _nRow_Prod, DateTime _destDate)
        {

            double dPrice, dTotalPrice, dTax, dSupplyValue, dCalcPrice;
            double dBoxQty = 0;
            double dBowlQty = 0;
            double dPceQty = 0;
            int iPackQty = 0;
            int iBowlPackQty = 0;

            // double.Parse throws if quantity is empty or not a number, which stops this order row
            // before its line is inserted.
            double dQty = double.Parse(_nRow["quantity"].ToString());   //수량

            // With "샵링커주문_매핑상품단가사용" set to 1, the price comes from the mapped product's customer
            // price and total = qty × price. Otherwise the mall's order_price and sale_price are
            // used as received.
            if (int.Parse(m_cfgForm.GetValue("샵링커주문_매핑상품단가사용", "0")) == 1)    //매핑상품의 단가를 사용
            {
                //단가 계산
                double[] dPrices = ProductTable.GetAllPrices(GVar.Db, int.Parse(_nRow_Prod["code"].ToString()),
                    int.Parse(_nRow_Cust["ocode"].ToString()));
                #region 거래처별특정단가
                // The three values from GetAllPrices go into the same argument positions where the
                // set routines pass buyprice, saleprice and baseprice. They are passed along with
                // the customer's code, office and price_no and the target date.
                dPrice = FnPrice.GetCustPrice(GVar.Db, int.Parse(_nRow_Prod["code"].ToString()),
                                                int.Parse(_nRow_Cust["code"].ToString()),
                                                BizMode.SALE,
                                                int.Parse(_nRow_Cust["ocode"].ToString()),
                                                _destDate,
                                                (int)_nRow_Cust["price_no"],
                                                dPrices[0],
                                                dPrices[1],
                                                dPrices[2], false, false, false);
                #endregion
                // This total is an unrounded product, for example 3 × 333.33 = 999.99, with no
                // rounding to OptAmtDecNum as in the set routines.
                dTotalPrice = dQty * dPrice;                      //공급금액
            }
            else
            {
                dTotalPrice = double.Parse(_nRow["order_price"].ToString());        //합계
                dPrice = double.Parse(_nRow["sale_price"].ToString());              //단가
            }

            // int.Parse on packqty and bowlpackqty throws for empty or fractional text, so the
            // mapped product row must carry whole numbers in both.
            iPackQty = int.Parse(_nRow_Prod["packqty"].ToString());
            iBowlPackQty = int.Parse(_nRow_Prod["bowlpackqty"].ToString());

            // With bowls in use, the quantity is split into boxes, bowls and pieces. Otherwise it
            // is split into boxes and pieces, and dBowlQty stays 0 for the line.
            if (GVar.IsBowlUse)
            {
                GMod.CalculateQtyToBox((double)dQty, (int)iPackQty, (int)iBowlPackQty, out dBoxQty, out dBowlQty, out dPceQty);
            }
            else
            {
                GMod.CalculateQtyToBox((double)dQty, (int)iPackQty, out dBoxQty, out dPceQty);
            }

            // tax_yn goes through Convert.ToSByte and vattype through Convert.ToInt32 before the
            // enum casts, so both columns must hold values that fit those types.
            TaxType iTax = (TaxType)Convert.ToSByte(_nRow_Prod["tax_yn"]);
            TaxCalculateType iTaxCalc = (TaxCalculateType)Convert.ToInt32(_nRow_Cust["vattype"]);

            // VAT and supply value are split out of the total. The computed unit price is
            // discarded, and dPrice is stored as the line price.
            FnPrice.GetPriceAmtVatByTotal(dTotalPrice, dQty, iTax, iTaxCalc, out dCalcPrice, out dSupplyValue, out dTax);

            // midx comes from the master row after its InsertRow, the same value
            // ExportToSaleMaster read back as the new key.
            _dtRowSaleDet["midx"] = _dtRowSaleMst["midx"];
            _dtRowSaleDet["seq"] = 1;
            _dtRowSaleDet["pcode"] = _nRow_Prod["code"];
            _dtRowSaleDet["pname"] = _nRow_Prod["name"];
            _dtRowSaleDet["pnorm"] = _nRow_Prod["norm"];

            _dtRowSaleDet["qty"] = dQty;
            _dtRowSaleDet["price"] = dPrice;
            _dtRowSaleDet["sup_amt"] = dSupplyValue;
            _dtRowSaleDet["vat"] = dTax;
            _dtRowSaleDet["dc"] = 0;
            _dtRowSaleDet["tot_amt"] = dTotalPrice;

            _dtRowSaleDet["tax_type"] = _nRow_Prod["tax_yn"];

            _dtRowSaleDet["box_qty"] = dBoxQty;
            _dtRowSaleDet["bowl_qty"] = dBowlQty;
            // pce_qty is written with the whole ordered quantity, while box_qty and bowl_qty take
            // the split counts from CalculateQtyToBox.
            _dtRowSaleDet["pce_qty"] = dQty;

            _dtRowSaleDet["remarks"] = "샵링커에서 넘어온 자료";
            _dtRowSaleDet["scode"] = _scode;


            // With AddonSaleDelivery on, the receiver's name, zip code, address, phone numbers,
            // delivery message and invoice are copied onto the sale line. The detail address stays
            // empty because the order row has a single address field.
            if (GVar.ConfigDB.AddonSaleDelivery)
            {
                _dtRowSaleDet["consignee_name"] = _nRow["receive"].ToString();
                _dtRowSaleDet["consignee_zipcode"] = _nRow["receive_zipcode"].ToString();
                _dtRowSaleDet["consignee_addr_m"] = _nRow["receive_addr"].ToString();
                _dtRowSaleDet["consignee_addr_d"] = "";
                _dtRowSaleDet["consignee_telno"] = _nRow["receive_tel"].ToString();
                _dtRowSaleDet["consignee_hpno"] = _nRow["receive_cel"].ToString();
                _dtRowSaleDet["transport_msg"] = _nRow["delivery_msg"].ToString();
                _dtRowSaleDet["tracking_number"] = _nRow["delivery_invoice"].ToString();
            }


            _dtRowSaleDet["input_type"] = DataInputPath.ORDER_EXPORT;
            _dtRowSaleDet["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowSaleDet["data_updater"] = GVar.LoginUser.UserCode;

            // A failed validation records the orderer's name with either the validator's message
            // or a generic text, and returns false without inserting.
            if (!_dbSaleDet.IsValidInput(SaveMode.ADDNEW, _dtRowSaleDet))
            {
                if (_dbSaleDet.LastInvalidErrMessage != string.Empty)
                {
                    SetErrDataTable(_nRow, "주문자 : [" + _nRow["order_name"].ToString() + "] 매출등록시 유효성점검실패[" + _dbSaleDet.LastInvalidErrMessage + "]");
                }
                else
                {
                    SetErrDataTable(_nRow, "주문자 : [" + _nRow["order_name"].ToString() + "] 매출등록시 유효성점검실패");
                }
                return false;
            }

            // The result is true once the detail insert succeeds, whatever InsertSLSale returns.
            // InsertSLSale, called with its default true, also writes the new midx and seq back
            // onto the grid row.
            if (!_dbSaleDet.InsertRow(_dtRowSaleDet, _dtRowSaleMst, true, false))
            {
                return false;
            }
            InsertSLSale(_dtRowSaleDet, _nRow);
            return true;
        }
        /// <summary>
        /// Writes a commission line on a sale slip: product code 1 named "수수료", quantity 1, and
        /// price, supply and total all equal to _dComPrice, with no VAT and tax type 0. The line is
        /// validated, inserted under the same master and mapped with _bCheckYn false, so the grid
        /// row's sale link is left as it was.
        /// </summary>
        private bool ExportToSaleDetail_Commission(DataRow _nRow, DataRow _dtRowSaleDet, DataRow _dtRowSaleMst, TableBase _dbSaleDet, int _scode, DataRow _nRow_Cust, double _dComPrice)
        {

            _dtRowSaleDet["midx"] = _dtRowSaleMst["midx"];
            _dtRowSaleDet["pcode"] = 1;
            _dtRowSaleDet["pname"] = "수수료";
            _dtRowSaleDet["pnorm"] = string.Empty;

            _dtRowSaleDet["qty"] = 1;
            _dtRowSaleDet["price"] = _dComPrice;
            _dtRowSaleDet["sup_amt"] = _dComPrice;
            _dtRowSaleDet["vat"] = 0;
            _dtRowSaleDet["dc"] = 0;
            _dtRowSaleDet["tot_amt"] = _dComPrice;

            _dtRowSaleDet["tax_type"] = 0;

            _dtRowSaleDet["box_qty"] = 0;
            _dtRowSaleDet["bowl_qty"] = 0;
            _dtRowSaleDet["pce_qty"] = 1;

            _dtRowSaleDet["remarks"] = "샵링커에서 넘어온 자료";
            _dtRowSaleDet["scode"] = _scode;


            _dtRowSaleDet["input_type"] = DataInputPath.ORDER_EXPORT;
            _dtRowSaleDet["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowSaleDet["data_updater"] = GVar.LoginUser.UserCode;

            if (!_dbSaleDet.IsValidInput(SaveMode.ADDNEW, _dtRowSaleDet))
            {
                if (_dbSaleDet.LastInvalidErrMessage != string.Empty)
                {
                    SetErrDataTable(_nRow, "주문자 : [" + _nRow["order_name"].ToString() + "] 매출등록시 유효성점검실패[" + _dbSaleDet.LastInvalidErrMessage + "]");
                }
                else
                {
                    SetErrDataTable(_nRow, "주문자 : [" + _nRow["order_name"].ToString() + "] 매출등록시 유효성점검실패");
                }
                return false;
            }

            if (!_dbSaleDet.InsertRow(_dtRowSaleDet, _dtRowSaleMst, true, false))
            {
                return false;
            }
            InsertSLSale(_dtRowSaleDet, _nRow, false);

            return true;
        }
        #endregion
        #region 세트
        /// <summary>
        /// Creates one sale master for an order row whose product is a set, then one detail line
        /// per component row of _nTable_Prod through ExportToSaleDetail_Set. For example, a set
        /// with three components inserts lines with seq 1, 2 and 3 under the same midx, and each
        /// line gets its own slinker_sale_d mapping.
        /// </summary>
        private bool TransSaleMain_Set(DataRow _nRow, DateTime _destDate, int _IDateType, int _sCode, DataRow _nRow_Cust, DataTable _nTable_Prod)
        {

            DateTime destDate;

            // A date type of 0 uses the date passed in. Any other value uses the row's orderdate.
            if (_IDateType == 0)
            {
                destDate = _destDate;
            }
            else
            {
                destDate = (DateTime)_nRow["orderdate"];
            }

            #region 매출전표 등록
            DataRow dtRowMaster = null;
            // The master row is created from an empty table with the sale master's schema, so
            // ExportToSaleMaster can assign its columns by name.
            TableBase dbMaster = new SaleMstTable(GVar.Db, BizMode.SALE);

            DataTable dtTemp = GVar.Db.GetEmptyDataTable(dbMaster.TableName);

            dtRowMaster = dbMaster.GetNewRow(dtTemp);

            // A -1 result stops the set before any detail line is built.
            if (ExportToSaleMaster(dbMaster, dtRowMaster, _nRow, destDate, _nRow_Cust["code"].ToString()) == -1)
            {
                return false;
            }
            #endregion


            #region 매출전표 상세 등록
            TableBase dbDetail = null;
            DataTable dtRowDetTemp = null;
            dbDetail = new SaleDetTable(GVar.Db, BizMode.SALE);
            // Every detail row comes from this one empty template table, with one new row per
            // component.
            dtRowDetTemp = GVar.Db.GetEmptyDataTable(dbDetail.TableName);

            // Component lines are numbered from 1 in the order of _nTable_Prod. The first failure
            // stops the loop, leaving the master and earlier lines inserted.
            for (int i = 0; i < _nTable_Prod.Rows.Count; i++)
            {
                DataRow dtRowDetail = null;
                dtRowDetail = dbDetail.GetNewRow(dtRowDetTemp);

                if (!ExportToSaleDetail_Set(_nRow, dtRowDetail, dtRowMaster, dbDetail, _sCode, _nRow_Cust, _nTable_Prod.Rows[i], destDate, i + 1))
                {
                    return false;
                }
            }

            #endregion

            return true;
        }

        /// <summary>
        /// Prices one set component for a sale slip. The order quantity is multiplied by child_qty,
        /// GetCustPrice picks the unit price from the component's buyprice, saleprice and
        /// baseprice, and the amount is split into supply, VAT and total. For example, with
        /// OptAmtDecNum 0, 6 pieces at 1000 give an amount of 6000. A special discount of 900
        /// replaces the price and gives 5400. An ordinary discount stays in dDc and is passed as
        /// the extra argument of GetAmtVatTot.
        /// </summary>
        private bool ExportToSaleDetail_Set(DataRow _nRow, DataRow _dtRowSaleDet, DataRow _dtRowSaleMst, TableBase _dbSaleDet, int _scode, DataRow _nRow_Cust, DataRow _nRow_Prod, DateTime _destDate, int _iSeq)
        {
            // Office and customer codes are read back from the master row that ExportToSaleMaster
            // filled, so every component is priced for the slip's own customer and office.
            int iOCode = (int)_dtRowSaleMst["ocode"];           //입고처(OCODE값을. 받아옴.)
            int iCCode = (int)_dtRowSaleMst["ccode"];           //거래처

            int iPriceNo = _nRow_Cust == null ? 0 : (int)_nRow_Cust["price_no"];
            double dDcRate = _nRow_Cust == null ? 0 : (double)_nRow_Cust["dcrate"];

            int iProdCode = (int)_nRow_Prod["code"];

            double dQty, dQtyforPrice;
            double dPrice = 0;
            double dBoxQty = 0;
            double dBowlQty = 0;
            double dPceQty = 0;
            int iPackQty = 0;
            int iBowlPackQty = 0;

            dQtyforPrice = double.Parse(_nRow_Prod["child_qty"].ToString());     //해당 수량에서 세트수량만큼 나눈다.
            dQty = double.Parse(_nRow["quantity"].ToString());   //수량
            // For set items the order quantity is multiplied by the component's child_qty. For
            // example, 2 sets with a child_qty of 3 gives 6 of that component.
            dQty = dQty * dQtyforPrice; //수량을 나눠줌

            // The three product prices passed here come from the component row of _nTable_Prod,
            // which the caller supplies.
            dPrice = FnPrice.GetCustPrice(GVar.Db, iProdCode, iCCode, BizMode.SALE, iOCode,
                _destDate, iPriceNo, (double)_nRow_Prod["buyprice"], (double)_nRow_Prod["saleprice"]
                , (double)_nRow_Prod["baseprice"], false, false, false);

            // LastPriceKind is read through the FnPrice type and reflects the GetCustPrice call
            // just made, so it must stay directly after that call. Whether the price was a special
            // trade price is then passed into GetAllDiscount.
            bool bPriceIsSpecialTrade = (FnPrice.LastPriceKind ==
                FnPrice.PriceKind.SPECIAL);

            TaxType iTax = (TaxType)Convert.ToSByte(_nRow_Prod["tax_yn"]);
            TaxCalculateType iTaxCalc = (TaxCalculateType)Convert.ToInt32(_nRow_Cust["vattype"]);

            double dSupplyValue = 0;
            double dTax = 0;
            double dTotalAmt = 0;
            double dDc = 0;

            // A zero price skips all amount and discount calculation, so supply, VAT, total and dc
            // stay 0.
            if (dPrice != 0)
            {
                // The line amount is rounded half away from zero to OptAmtDecNum decimals before
                // VAT is split off.
                FnPrice.GetAmtVatTot(Math.Round(dQty * dPrice, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero), iTax, iTaxCalc, out dSupplyValue, out dTax, out dTotalAmt);

                bool bIsSpecialDiscount;
                // The dTotalAmt passed here is the amount before any discount, as computed by the
                // first GetAmtVatTot.
                double dSpecialDiscount = FnPrice.GetAllDiscount(GVar.Db, BizMode.SALE, _destDate, iCCode, iProdCode,
                    dDcRate, dQty, dPrice, bPriceIsSpecialTrade, dTotalAmt, out bIsSpecialDiscount);

                // A special discount replaces the unit price and the amounts are recomputed from
                // it. Otherwise the value is a discount amount passed on to the amount
                // calculation.
                if (bIsSpecialDiscount)
                {
                    dPrice = dSpecialDiscount;
                    FnPrice.GetAmtVatTot(Math.Round(dQty * dPrice, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero), iTax, iTaxCalc, out dSupplyValue, out dTax, out dTotalAmt);
                }
                else
                {
                    dDc = dSpecialDiscount;
                    if (dDc != 0)
                    {
                        FnPrice.GetAmtVatTot(Math.Round(dQty * dPrice, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero), iTax, iTaxCalc, out dSupplyValue, out dTax, out dTotalAmt, dDc);
                    }
                }
            }

            // Box splitting uses the component's own packqty and bowlpackqty, applied to the
            // multiplied quantity.
            iPackQty = int.Parse(_nRow_Prod["packqty"].ToString());
            iBowlPackQty = int.Parse(_nRow_Prod["bowlpackqty"].ToString());

            if (GVar.IsBowlUse)
            {
                GMod.CalculateQtyToBox((double)dQty, (int)iPackQty, (int)iBowlPackQty, out dBoxQty, out dBowlQty, out dPceQty);
            }
            else
            {
                GMod.CalculateQtyToBox((double)dQty, (int)iPackQty, out dBoxQty, out dPceQty);
            }

            _dtRowSaleDet["midx"] = _dtRowSaleMst["midx"];
            // seq comes from the loop in TransSaleMain_Set and starts at 1.
            _dtRowSaleDet["seq"] = _iSeq;
            _dtRowSaleDet["pcode"] = _nRow_Prod["code"];
            _dtRowSaleDet["pname"] = _nRow_Prod["name"];
            _dtRowSaleDet["pnorm"] = _nRow_Prod["norm"];

            _dtRowSaleDet["qty"] = dQty;
            _dtRowSaleDet["price"] = dPrice;
            _dtRowSaleDet["sup_amt"] = dSupplyValue;
            _dtRowSaleDet["vat"] = dTax;
            _dtRowSaleDet["dc"] = dDc;
            _dtRowSaleDet["tot_amt"] = dTotalAmt;

            _dtRowSaleDet["tax_type"] = _nRow_Prod["tax_yn"];

            _dtRowSaleDet["box_qty"] = dBoxQty;
            _dtRowSaleDet["bowl_qty"] = dBowlQty;
            _dtRowSaleDet["pce_qty"] = dQty;

            _dtRowSaleDet["remarks"] = "샵링커에서 넘어온 자료";
            _dtRowSaleDet["scode"] = _scode;


            if (GVar.ConfigDB.AddonSaleDelivery)
            {
                _dtRowSaleDet["consignee_name"] = _nRow["receive"].ToString();
                _dtRowSaleDet["consignee_zipcode"] = _nRow["receive_zipcode"].ToString();
                _dtRowSaleDet["consignee_addr_m"] = _nRow["receive_addr"].ToString();
                _dtRowSaleDet["consignee_addr_d"] = "";
                _dtRowSaleDet["consignee_telno"] = _nRow["receive_tel"].ToString();
                _dtRowSaleDet["consignee_hpno"] = _nRow["receive_cel"].ToString();
                _dtRowSaleDet["transport_msg"] = _nRow["delivery_msg"].ToString();
                _dtRowSaleDet["tracking_number"] = _nRow["delivery_invoice"].ToString();
            }


            _dtRowSaleDet["input_type"] = DataInputPath.ORDER_EXPORT;
            _dtRowSaleDet["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowSaleDet["data_updater"] = GVar.LoginUser.UserCode;

            if (!_dbSaleDet.IsValidInput(SaveMode.ADDNEW, _dtRowSaleDet))
            {
                if (_dbSaleDet.LastInvalidErrMessage != string.Empty)
                {
                    SetErrDataTable(_nRow, "주문자 : [" + _nRow["order_name"].ToString() + "] 매출등록시 유효성점검실패[" + _dbSaleDet.LastInvalidErrMessage + "]");
                }
                else
                {
                    SetErrDataTable(_nRow, "주문자 : [" + _nRow["order_name"].ToString() + "] 매출등록시 유효성점검실패");
                }
                return false;
            }

            if (!_dbSaleDet.InsertRow(_dtRowSaleDet, _dtRowSaleMst, true, false))
            {
                return false;
            }

            // InsertSLSale runs with its default true for each component, so the grid row's
            // sale_midx and sale_seq end up naming the last component inserted. With three
            // components, sale_seq ends as 3.
            InsertSLSale(_dtRowSaleDet, _nRow);
            return true;
        }


        /// <summary>
        /// Inserts one slinker_sale_d row tying a sale line's midx and seq to the order's
        /// shoplinker and mall ids. midx and seq are written unquoted from the line row, and the
        /// ids are quoted after SqlText.
        /// </summary>
        private bool InsertSLSale(DataRow _SaleDet, DataRow _SLRow, bool _bCheckYn = true)    //쇼링커샵매환테이블 insert
        {
            #region 변수선언 및 쿼리조건 생성
            string sQry = string.Empty;
            #endregion

            sQry = "INSERT INTO `slinker_sale_d` (`midx`, `seq`, `shoplinkerid`, `mallid`) VALUES (";
            sQry += _SaleDet["midx"].ToString();
            sQry += " ," + _SaleDet["seq"].ToString();
            sQry += " ,'" + SqlText(_SLRow["shoplinker_order_id"].ToString()) + "'";
            sQry += " ,'" + SqlText(_SLRow["mall_order_id"].ToString()) + "'";
            sQry += ")";

            // Only a negative result counts as failure here. If the mapping insert fails, the
            // detail line already written stays without a mapping.
            if (GVar.Db.ExecuteNonQuery(sQry) < 0)
            {
                return false;
            }

            // Only product lines update the grid row's link and state. Commission lines pass false
            // so they do not overwrite sale_midx and sale_seq.
            if (_bCheckYn)
            {
                _SLRow["sale_midx"] = _SaleDet["midx"];
                _SLRow["sale_seq"] = _SaleDet["seq"];
                _SLRow["sale_trans"] = "처리";
                // AcceptChanges clears the row's modified state, so these link edits are not held
                // as pending changes of m_dtTable.
                _SLRow.AcceptChanges();
            }

            return true;
        }
        #endregion
        #endregion
        #region 주문일괄매핑
        /// <summary>
        /// Creates an order slip for a single product: the master through ExportToOrdMaster and one
        /// product line through ExportToOrdDetail. When AddonCp2201Yn is on and the customer has a
        /// nonzero sl_commission, a negative commission line follows. A failure at any step returns
        /// false and leaves whatever was already inserted.
        /// </summary>
        private bool TransOrdMain(DataRow _nRow, DateTime _destDate, int _IDateType, DataRow _nRow_Cust, DataRow _nRow_Prod)
        {

            DateTime destDate;

            // A date type of 0 uses the date passed in. Any other value takes the order row's
            // orderdate, which must then hold a DateTime for the cast.
            if (_IDateType == 0)
            {
                destDate = _destDate;
            }
            else
            {
                destDate = (DateTime)_nRow["orderdate"];
            }
            #region 단품
            #region 주문전표 등록
            DataRow dtRowMaster = null;
            TableBase dbMaster = new SaleOrderMstTable(GVar.Db, BizMode.SALE);

            DataTable dtTemp = GVar.Db.GetEmptyDataTable(dbMaster.TableName);

            dtRowMaster = dbMaster.GetNewRow(dtTemp);

            if (ExportToOrdMaster(dbMaster, dtRowMaster, _nRow, destDate, _nRow_Cust["code"].ToString()) == -1)
            {
                return false;
            }
            #endregion


            #region 주문전표 상세 등록
            TableBase dbDetail = null;
            // The order detail table is built with BelnenorMakeType.BASIC, the same as in the set
            // routine and the delete routines.
            dbDetail = new SaleOrderDetTable(GVar.Db, BizMode.SALE, BelnenorMakeType.BASIC);

            DataTable dtRowDetTemp = null;
            dtRowDetTemp = GVar.Db.GetEmptyDataTable(dbDetail.TableName);

            DataRow dtRowDetail = null;
            dtRowDetail = dbDetail.GetNewRow(dtRowDetTemp);

            if (!ExportToOrdDetail(_nRow, dtRowDetail, dtRowMaster, dbDetail, _nRow_Cust, _nRow_Prod, destDate))
            {
                return false;
            }

            #region 수수료 계산

            if (GVar.ConfigDB.AddonCp2201Yn)   //수수료
            {
                // order_price is the commission base, even when the product line took its price
                // from the mapped product.
                double dOrderPrice = double.Parse(_nRow["order_price"].ToString());
                double dComPrice = 0;
                // The commission is order_price times sl_commission percent, rounded to
                // OptPriceDecNum. For example, 10000 at 3.5 gives 350, and it is added as a
                // negative line.
                if ((double)_nRow_Cust["sl_commission"] != 0)
                {
                    // The result is rounded half away from zero to OptPriceDecNum places. For
                    // example, 1234 at 2.5 gives 30.85, which stays 30.85 with two places and
                    // becomes 31 with none.
                    dComPrice = Math.Round(dOrderPrice * ((double)_nRow_Cust["sl_commission"] / 100), GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero);
                }

                // With sl_commission at 0, dComPrice stays 0 and no commission line is written.
                if (dComPrice != 0)
                {
                    DataRow dtRowComDetail = dbDetail.GetNewRow(dtRowDetTemp);
                    // The commission line is inserted with _bCheckYn false, so the grid row's
                    // order link keeps pointing at the product line.
                    if (!ExportToOrdDetail_Commission(_nRow, dtRowComDetail, dtRowMaster, dbDetail, _nRow_Cust, dComPrice * (-1.0f)))
                    {
                        return false;
                    }
                }
            }
            #endregion
            #endregion

            #endregion
            return true;
        }
        #region 단품
        /// <summary>
        /// Fills an order master from the order row: order date, a delivery date of today,
        /// customer, office from "샵링커관할사업장", receiver details and invoice. The freight term and
        /// order state are mapped from baesong_type and baesong_status. It validates and inserts
        /// like ExportToSaleMaster and returns the new midx or -1.
        /// </summary>
        private int ExportToOrdMaster(TableBase _dbMst, DataRow _dtRowMst, DataRow _nRow_Ord, DateTime _destDate, string _sCCode)
        {
            _dtRowMst["orddate"] = _destDate;
            // The delivery date is always today, not the order or booking date.
            _dtRowMst["deliverydate"] = DateTime.Today;
            _dtRowMst["route"] = 0;
            _dtRowMst["ccode"] = _sCCode;
            _dtRowMst["ocode"] = GVar.ConfigDB.GetValue("샵링커관할사업장", "1");
            _dtRowMst["input_type"] = 0;
            _dtRowMst["remarks"] = "샵링커 주문자료";

            // Receiver fields sit on the order master here, while on the sale side they are copied
            // per line and only under AddonSaleDelivery.
            _dtRowMst["consignee_name"] = _nRow_Ord["receive"].ToString();
            _dtRowMst["consignee_zipcode"] = _nRow_Ord["receive_zipcode"].ToString();
            _dtRowMst["consignee_addr_m"] = _nRow_Ord["receive_addr"].ToString();
            _dtRowMst["consignee_addr_d"] = "";
            _dtRowMst["consignee_telno"] = _nRow_Ord["receive_tel"].ToString();
            _dtRowMst["consignee_hpno"] = _nRow_Ord["receive_cel"].ToString();
            _dtRowMst["transport_msg"] = _nRow_Ord["delivery_msg"].ToString();

            _dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowMst["data_updater"] = GVar.LoginUser.UserCode;

            _dtRowMst["tracking_number"] = _nRow_Ord["delivery_invoice"].ToString();      // 송장번호

            #region 배송정보 가공
            int iBaesongtype = 0;
            // "무료" maps to 0 and "착불" to 2. Any other text, including empty, is treated as prepaid
            // and maps to 1.
            if (_nRow_Ord["baesong_type"].ToString() == "무료")
            {
                iBaesongtype = 0;
            }
            else if (_nRow_Ord["baesong_type"].ToString() == "착불")
            {
                iBaesongtype = 2;
            }
            else  //선불
            {
                iBaesongtype = 1;
            }
            // For example, baesong_type "착불" stores freight_term 2, and an empty baesong_type
            // stores 1.
            _dtRowMst["freight_term"] = iBaesongtype;   //운임지불조건

            int iBaesongStatus = 0;
            // Both invoice statuses map to 2. An unrecognised status stays 0, the same as a new
            // order.
            if (_nRow_Ord["baesong_status"].ToString() == "신규주문")
            {
                iBaesongStatus = 0;
            }
            else if (_nRow_Ord["baesong_status"].ToString() == "발주확인")
            {
                iBaesongStatus = 1;
            }
            else if (_nRow_Ord["baesong_status"].ToString() == "송장등록")
            {
                iBaesongStatus = 2;
            }
            else if (_nRow_Ord["baesong_status"].ToString() == "송장전송완료")
            {
                iBaesongStatus = 2;
            }
            else if (_nRow_Ord["baesong_status"].ToString() == "정산완료")
            {
                iBaesongStatus = 3;
            }
            // For example, "발주확인" stores ordstate 1 and "정산완료" stores 3.
            _dtRowMst["ordstate"] = iBaesongStatus;   //주문상태
            #endregion

            // When the validator gives no message, the order side reports "주문등록시 오류발생" rather than
            // the validation-failure text the sale side uses.
            if (!_dbMst.IsValidInput(SaveMode.ADDNEW, _dtRowMst))
            {
                if (_dbMst.LastInvalidErrMessage != string.Empty)
                {
                    SetErrDataTable(_nRow_Ord, "주문자 : [" + _nRow_Ord["order_name"].ToString() + "] 주문등록시 유효성점검실패[" + _dbMst.LastInvalidErrMessage + "]");
                }
                else
                {
                    SetErrDataTable(_nRow_Ord, "주문자 : [" + _nRow_Ord["order_name"].ToString() + "] 주문등록시 오류발생");
                }
                return -1;
            }

            if (!_dbMst.InsertRow(_dtRowMst))
            {
                return -1;
            }

            return (int)_dtRowMst["midx"];
        }
        /// <summary>
        /// Writes the single product line of an order slip with the same price-source switch, box
        /// split and VAT split as ExportToSaleDetail. It differs in using the ORDERSHOP input path,
        /// carrying no receiver fields on the line and mapping through InsertSLOrd.
        /// </summary>
        private bool ExportToOrdDetail(DataRow _nRow, DataRow _dtRowOrdDet, DataRow _dtRowOrdMst, TableBase _dbOrdDet, DataRow _nRow_Cust, DataRow _nRow_Prod, DateTime _destDate)
        {

            double dPrice, dTotalPrice, dTax, dSupplyValue, dCalcPrice;
            double dBoxQty = 0;
            double dBowlQty = 0;
            double dPceQty = 0;
            int iPackQty = 0;
            int iBowlPackQty = 0;

            // double.Parse throws if quantity is empty or not numeric.
            double dQty = double.Parse(_nRow["quantity"].ToString());   //수량

            // The same price-source switch as for sales. Order lines take either the mapped
            // product's customer price or the mall's own totals.
            if (int.Parse(m_cfgForm.GetValue("샵링커주문_매핑상품단가사용", "0")) == 1)    //매핑상품의 단가를 사용
            {
                //단가 계산
                double[] dPrices = ProductTable.GetAllPrices(GVar.Db, int.Parse(_nRow_Prod["code"].ToString()),
                    int.Parse(_nRow_Cust["ocode"].ToString()));
                #region 거래처별특정단가
                dPrice = FnPrice.GetCustPrice(GVar.Db, int.Parse(_nRow_Prod["code"].ToString()),
                                                int.Parse(_nRow_Cust["code"].ToString()),
                                                BizMode.SALE,
                                                int.Parse(_nRow_Cust["ocode"].ToString()),
                                                _destDate,
                                                (int)_nRow_Cust["price_no"],
                                                dPrices[0],
                                                dPrices[1],
                                                dPrices[2], false, false, false);
                #endregion
                dTotalPrice = dQty * dPrice;                      //공급금액
            }
            else
            {
                dTotalPrice = double.Parse(_nRow["order_price"].ToString());        //합계
                dPrice = double.Parse(_nRow["sale_price"].ToString());              //단가
            }

            iPackQty = int.Parse(_nRow_Prod["packqty"].ToString());
            iBowlPackQty = int.Parse(_nRow_Prod["bowlpackqty"].ToString());

            if (GVar.IsBowlUse)
            {
                GMod.CalculateQtyToBox((double)dQty, (int)iPackQty, (int)iBowlPackQty, out dBoxQty, out dBowlQty, out dPceQty);
            }
            else
            {
                GMod.CalculateQtyToBox((double)dQty, (int)iPackQty, out dBoxQty, out dPceQty);
            }

            TaxType iTax = (TaxType)Convert.ToSByte(_nRow_Prod["tax_yn"]);
            TaxCalculateType iTaxCalc = (TaxCalculateType)Convert.ToInt32(_nRow_Cust["vattype"]);

            // The VAT split starts from the total. With the mapped-price setting on, that total is
            // quantity times the customer price; with it off, it is the mall's order_price.
            FnPrice.GetPriceAmtVatByTotal(dTotalPrice, dQty, iTax, iTaxCalc, out dCalcPrice, out dSupplyValue, out dTax);

            _dtRowOrdDet["midx"] = _dtRowOrdMst["midx"];
            _dtRowOrdDet["seq"] = 1;
            _dtRowOrdDet["pcode"] = _nRow_Prod["code"];
            _dtRowOrdDet["pname"] = _nRow_Prod["name"];
            _dtRowOrdDet["pnorm"] = _nRow_Prod["norm"];

            _dtRowOrdDet["qty"] = dQty;
            _dtRowOrdDet["price"] = dPrice;
            _dtRowOrdDet["sup_amt"] = dSupplyValue;
            _dtRowOrdDet["vat"] = dTax;
            _dtRowOrdDet["dc"] = 0;
            _dtRowOrdDet["tot_amt"] = dTotalPrice;

            _dtRowOrdDet["tax_type"] = _nRow_Prod["tax_yn"];

            _dtRowOrdDet["box_qty"] = dBoxQty;
            _dtRowOrdDet["bowl_qty"] = dBowlQty;
            _dtRowOrdDet["pce_qty"] = dQty;

            _dtRowOrdDet["remarks"] = "샵링커에서 넘어온 자료";
            _dtRowOrdDet["input_type"] = DataInputPath.ORDERSHOP;
            _dtRowOrdDet["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowOrdDet["data_updater"] = GVar.LoginUser.UserCode;

            if (!_dbOrdDet.IsValidInput(SaveMode.ADDNEW, _dtRowOrdDet))
            {
                if (_dbOrdDet.LastInvalidErrMessage != string.Empty)
                {
                    SetErrDataTable(_nRow, "주문자 : [" + _nRow["order_name"].ToString() + "] 주문등록시 유효성점검실패[" + _dbOrdDet.LastInvalidErrMessage + "]");
                }
                else
                {
                    SetErrDataTable(_nRow, "주문자 : [" + _nRow["order_name"].ToString() + "] 주문등록시 오류발생");
                }
                return false;
            }

            if (!_dbOrdDet.InsertRow(_dtRowOrdDet, _dtRowOrdMst, true, false))
            {
                return false;
            }
            // InsertSLOrd, with its default true, writes ord_midx, ord_seq and "처리" back to the
            // grid row. Its return value does not change this method's result.
            InsertSLOrd(_dtRowOrdDet, _nRow);
            return true;
        }
        /// <summary>
        /// Builds the negative commission line of an order slip. A total such as -350 is split by
        /// GetPriceAmtVatByTotal as a normal-tax item of quantity 1 under the customer's VAT type.
        /// Price and total keep the full -350, while supply and VAT take the split parts. The line
        /// goes under the same master and is mapped with _bCheckYn false.
        /// </summary>
        private bool ExportToOrdDetail_Commission(DataRow _nRow, DataRow _dtRowOrdDet, DataRow _dtRowOrdMst, TableBase _dbOrdDet, DataRow _nRow_Cust, double _dComPrice)
        {


            double dTax, dSupplyValue, dPrice;

            // NORMAL_TAX is used for the commission whatever the ordered product's tax type is.
            TaxType iTax = TaxType.NORMAL_TAX;
            TaxCalculateType iTaxCalc = (TaxCalculateType)Convert.ToInt32(_nRow_Cust["vattype"]);

            // The commission is taxed as a normal-tax item with a quantity of 1, so supply and VAT
            // are split from the negative total.
            FnPrice.GetPriceAmtVatByTotal(_dComPrice, 1, iTax, iTaxCalc, out dPrice
                                            , out dSupplyValue, out dTax);

            _dtRowOrdDet["midx"] = _dtRowOrdMst["midx"];
            _dtRowOrdDet["pcode"] = 1;
            _dtRowOrdDet["pname"] = "수수료";
            _dtRowOrdDet["pnorm"] = string.Empty;

            _dtRowOrdDet["qty"] = 1;
            _dtRowOrdDet["price"] = _dComPrice;
            _dtRowOrdDet["sup_amt"] = dSupplyValue;
            _dtRowOrdDet["vat"] = dTax;
            _dtRowOrdDet["dc"] = 0;
            _dtRowOrdDet["tot_amt"] = _dComPrice;

            _dtRowOrdDet["tax_type"] = 1;

            _dtRowOrdDet["box_qty"] = 0;
            _dtRowOrdDet["bowl_qty"] = 0;
            _dtRowOrdDet["pce_qty"] = 1;

            _dtRowOrdDet["remarks"] = "샵링커에서 넘어온 자료";
            _dtRowOrdDet["input_type"] = DataInputPath.ORDERSHOP;
            _dtRowOrdDet["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowOrdDet["data_updater"] = GVar.LoginUser.UserCode;

            if (!_dbOrdDet.IsValidInput(SaveMode.ADDNEW, _dtRowOrdDet))
            {
                if (_dbOrdDet.LastInvalidErrMessage != string.Empty)
                {
                    SetErrDataTable(_nRow, "주문자 : [" + _nRow["order_name"].ToString() + "] 주문등록시 유효성점검실패[" + _dbOrdDet.LastInvalidErrMessage + "]");
                }
                else
                {
                    SetErrDataTable(_nRow, "주문자 : [" + _nRow["order_name"].ToString() + "] 주문등록시 오류발생");
                }
                return false;
            }

            if (!_dbOrdDet.InsertRow(_dtRowOrdDet, _dtRowOrdMst, true, false))
            {
                return false;
            }
            InsertSLOrd(_dtRowOrdDet, _nRow, false);

            return true;
        }
        #endregion
        #region 세트
        /// <summary>
        /// Order-slip counterpart of TransSaleMain_Set: one order master, then one
        /// ExportToOrdDetail_Set line per component row with seq counting from 1, stopping at the
        /// first failure. No commission line is added for sets.
        /// </summary>
        private bool TransOrdMain_Set(DataRow _nRow, DateTime _destDate, int _IDateType, DataRow _nRow_Cust, DataTable _nTable_Prod)
        {

            DateTime destDate;

            if (_IDateType == 0)
            {
                destDate = _destDate;
            }
            else
            {
                destDate = (DateTime)_nRow["orderdate"];
            }

            #region 주문전표 등록
            DataRow dtRowMaster = null;
            TableBase dbMaster = new SaleOrderMstTable(GVar.Db, BizMode.SALE);

            DataTable dtTemp = GVar.Db.GetEmptyDataTable(dbMaster.TableName);

            dtRowMaster = dbMaster.GetNewRow(dtTemp);

            if (ExportToOrdMaster(dbMaster, dtRowMaster, _nRow, destDate, _nRow_Cust["code"].ToString()) == -1)
            {
                return false;
            }
            #endregion


            #region 주문전표 상세 등록
            TableBase dbDetail = null;
            dbDetail = new SaleOrderDetTable(GVar.Db, BizMode.SALE, BelnenorMakeType.BASIC);

            DataTable dtRowDetTemp = null;
            dtRowDetTemp = GVar.Db.GetEmptyDataTable(dbDetail.TableName);

            for (int i = 0; i < _nTable_Prod.Rows.Count; i++)
            {
                DataRow dtRowDetail = null;
                dtRowDetail = dbDetail.GetNewRow(dtRowDetTemp);

                if (!ExportToOrdDetail_Set(_nRow, dtRowDetail, dtRowMaster, dbDetail, _nRow_Cust, _nTable_Prod.Rows[i], destDate, i + 1))
                {
                    return false;
                }
            }

            #endregion

            return true;
        }

        /// <summary>
        /// Prices one set component for an order slip with the same steps as
        /// ExportToSaleDetail_Set. The steps are quantity times child_qty, the customer price from
        /// the component's three prices, the amount rounded to OptAmtDecNum, then a special price
        /// or a discount from GetAllDiscount. The line is written with the ORDERSHOP input path and
        /// mapped through InsertSLOrd.
        /// </summary>
        private bool ExportToOrdDetail_Set(DataRow _nRow, DataRow _dtRowOrdDet, DataRow _dtRowOrdMst, TableBase _dbOrdDet, DataRow _nRow_Cust, DataRow _nRow_Prod, DateTime _destDate, int _iSeq)
        {
            int iOCode = (int)_dtRowOrdMst["ocode"];           //입고처(OCODE값을. 받아옴.)
            int iCCode = (int)_dtRowOrdMst["ccode"];           //거래처

            int iPriceNo = _nRow_Cust == null ? 0 : (int)_nRow_Cust["price_no"];
            double dDcRate = _nRow_Cust == null ? 0 : (double)_nRow_Cust["dcrate"];

            int iProdCode = (int)_nRow_Prod["code"];


            double dQty, dQtyforPrice;
            double dPrice = 0;
            double dBoxQty = 0;
            double dBowlQty = 0;
            double dPceQty = 0;
            int iPackQty = 0;
            int iBowlPackQty = 0;

            // For example, 2 sets with a child_qty of 3 give 6 of this component.
            dQtyforPrice = double.Parse(_nRow_Prod["child_qty"].ToString());     //해당 수량에서 세트수량만큼 나눈다.
            dQty = double.Parse(_nRow["quantity"].ToString());   //수량
            dQty = dQty * dQtyforPrice; //수량을 나눠줌

            dPrice = FnPrice.GetCustPrice(GVar.Db, iProdCode, iCCode, BizMode.SALE, iOCode,
                _destDate, iPriceNo, (double)_nRow_Prod["buyprice"], (double)_nRow_Prod["saleprice"]
                , (double)_nRow_Prod["baseprice"], false, false, false);

            // This must stay directly after GetCustPrice, because LastPriceKind reflects the last
            // price lookup made through FnPrice.
            bool bPriceIsSpecialTrade = (FnPrice.LastPriceKind ==
                FnPrice.PriceKind.SPECIAL);

            TaxType iTax = (TaxType)Convert.ToSByte(_nRow_Prod["tax_yn"]);
            TaxCalculateType iTaxCalc = (TaxCalculateType)Convert.ToInt32(_nRow_Cust["vattype"]);

            double dSupplyValue = 0;
            double dTax = 0;
            double dTotalAmt = 0;
            double dDc = 0;

            if (dPrice != 0)
            {
                // The line amount is rounded half away from zero to OptAmtDecNum decimals before
                // VAT is split off.
                FnPrice.GetAmtVatTot(Math.Round(dQty * dPrice, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero), iTax, iTaxCalc, out dSupplyValue, out dTax, out dTotalAmt);

                bool bIsSpecialDiscount;
                double dSpecialDiscount = FnPrice.GetAllDiscount(GVar.Db, BizMode.SALE, _destDate, iCCode, iProdCode,
                    dDcRate, dQty, dPrice, bPriceIsSpecialTrade, dTotalAmt, out bIsSpecialDiscount);

                // A special discount replaces the unit price. Otherwise the value is applied as
                // dc, and amounts are recomputed only when it is nonzero.
                if (bIsSpecialDiscount)
                {
                    dPrice = dSpecialDiscount;
                    FnPrice.GetAmtVatTot(Math.Round(dQty * dPrice, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero), iTax, iTaxCalc, out dSupplyValue, out dTax, out dTotalAmt);
                }
                else
                {
                    dDc = dSpecialDiscount;
                    if (dDc != 0)
                    {
                        FnPrice.GetAmtVatTot(Math.Round(dQty * dPrice, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero), iTax, iTaxCalc, out dSupplyValue, out dTax, out dTotalAmt, dDc);
                    }
                }
            }
            iPackQty = int.Parse(_nRow_Prod["packqty"].ToString());
            iBowlPackQty = int.Parse(_nRow_Prod["bowlpackqty"].ToString());

            if (GVar.IsBowlUse)
            {
                GMod.CalculateQtyToBox((double)dQty, (int)iPackQty, (int)iBowlPackQty, out dBoxQty, out dBowlQty, out dPceQty);
            }
            else
            {
                GMod.CalculateQtyToBox((double)dQty, (int)iPackQty, out dBoxQty, out dPceQty);
            }

            _dtRowOrdDet["midx"] = _dtRowOrdMst["midx"];
            _dtRowOrdDet["seq"] = _iSeq;
            _dtRowOrdDet["pcode"] = _nRow_Prod["code"];
            _dtRowOrdDet["pname"] = _nRow_Prod["name"];
            _dtRowOrdDet["pnorm"] = _nRow_Prod["norm"];

            _dtRowOrdDet["qty"] = dQty;
            _dtRowOrdDet["price"] = dPrice;
            _dtRowOrdDet["sup_amt"] = dSupplyValue;
            _dtRowOrdDet["vat"] = dTax;
            _dtRowOrdDet["dc"] = dDc;
            _dtRowOrdDet["tot_amt"] = dTotalAmt;

            _dtRowOrdDet["tax_type"] = _nRow_Prod["tax_yn"];

            _dtRowOrdDet["box_qty"] = dBoxQty;
            _dtRowOrdDet["bowl_qty"] = dBowlQty;
            _dtRowOrdDet["pce_qty"] = dQty;

            _dtRowOrdDet["remarks"] = "샵링커에서 넘어온 자료";
            _dtRowOrdDet["input_type"] = DataInputPath.ORDERSHOP;
            _dtRowOrdDet["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowOrdDet["data_updater"] = GVar.LoginUser.UserCode;

            if (!_dbOrdDet.IsValidInput(SaveMode.ADDNEW, _dtRowOrdDet))
            {
                if (_dbOrdDet.LastInvalidErrMessage != string.Empty)
                {
                    SetErrDataTable(_nRow, "주문자 : [" + _nRow["order_name"].ToString() + "] 주문등록시 유효성점검실패[" + _dbOrdDet.LastInvalidErrMessage + "]");
                }
                else
                {
                    SetErrDataTable(_nRow, "주문자 : [" + _nRow["order_name"].ToString() + "] 주문등록시 오류발생");
                }
                return false;
            }

            if (!_dbOrdDet.InsertRow(_dtRowOrdDet, _dtRowOrdMst, true, false))
            {
                return false;
            }
            // Each component gets its own mapping, and the grid row's ord_seq ends on the last
            // component's seq.
            InsertSLOrd(_dtRowOrdDet, _nRow);
            return true;
        }

        #endregion
        /// <summary>
        /// Inserts one slinker_ord_d row linking an order line to the order's shoplinker and mall
        /// ids. Any non-negative count from ExecuteNonQuery counts as success, including 0, and
        /// only then are the grid row's order link and state written.
        /// </summary>
        private bool InsertSLOrd(DataRow _OrdDet, DataRow _SLRow, bool _bCheckYn = true)    //쇼링커샵매환테이블 insert
        {
            #region 변수선언 및 쿼리조건 생성
            string sQry = string.Empty;
            #endregion

            sQry = "INSERT INTO `slinker_ord_d` (`midx`, `seq`, `shoplinkerid`, `mallid`) VALUES (";
            sQry += _OrdDet["midx"].ToString();
            sQry += " ," + _OrdDet["seq"].ToString();
            sQry += " ,'" + SqlText(_SLRow["shoplinker_order_id"].ToString()) + "'";
            sQry += " ,'" + SqlText(_SLRow["mall_order_id"].ToString()) + "'";
            sQry += ")";

            if (GVar.Db.ExecuteNonQuery(sQry) < 0)
            {
                return false;
            }

            // Only product lines update the grid row's link and state. Commission lines pass false
            // so they do not overwrite ord_midx and ord_seq.
            if (_bCheckYn)
            {
                _SLRow["ord_midx"] = _OrdDet["midx"];
                _SLRow["ord_seq"] = _OrdDet["seq"];
                _SLRow["order_trans"] = "처리";
                _SLRow.AcceptChanges();
            }

            return true;
        }
        #endregion
        /// <summary>
        /// Finds the product in product_m for a mall product code and returns its code, code1,
        /// name, norm, tax_yn, packqty and bowlpackqty. The column compared is whatever the
        /// "샵링커매핑상품필드" setting names, so changing that setting changes which product field orders
        /// are matched on.
        /// </summary>
        private DataRow GetProdInformation(string _sCode)
        {
            #region 변수선언 및 쿼리조건 생성
            string sQry = string.Empty;
            #endregion
            DataTable dtTable = null;

            DataRow drRow = null;

            // The product field compared against the code comes from the "샵링커매핑상품필드" config value
            // and is pasted in unquoted, with a default of code1. Only the compared value goes
            // through SqlText.
            sQry = "SELECT a.code, a.code1, a.name, a.norm, a.tax_yn, a.packqty, a.bowlpackqty FROM product_m AS a WHERE a." + GVar.ConfigDB.GetValue("샵링커매핑상품필드", "code1") + " = '" + SqlText(_sCode) + "'";
            // Hidden products are excluded before the match count is checked, so a hidden
            // duplicate does not block a single visible match.
            sQry += " AND a.hidden = 0";

            dtTable = GVar.Db.GetDataTable(sQry);
            if (dtTable == null)
            {
                // A null table from the query also yields null, the same as no match.
                return null;
            }

            // Only an exact single match counts. Both zero matches and several visible products
            // sharing the code return null, so a mapping is never made to an arbitrary one of
            // duplicates.
            if (dtTable.Rows.Count == 1)
            {
                drRow = dtTable.Rows[0];
            }
            else
            {
                return null;
            }

            return drRow;
        }

        /// <summary>
        /// m_dtTable_Err must already exist, so this works only after Window_Loaded has copied the
        /// empty schema.
        /// </summary>
        private void SetErrDataTable(DataRow _nRow, string _sMsg)
        {
            // Errors are keyed by the shoplinker order id in the midx column, so several messages
            // for one order are listed side by side.
            DataRow dr = m_dtTable_Err.NewRow();
            dr["midx"] = _nRow["shoplinker_order_id"].ToString();
            dr["msg"] = _sMsg;

            m_dtTable_Err.Rows.Add(dr);
        }
        /// <summary>
        /// Opens the error dialog modally with this window's owner, giving it m_dtTable_Err itself
        /// and the summary line. The rows stay in the table until the next TransDel clears it.
        /// </summary>
        private void ShowErrDataTable(string _sMsg)
        {
            System.Windows.Window win = new SLinkerErrDialog(0);
            ((SLinkerErrDialog)win).m_dtTable = m_dtTable_Err;
            ((SLinkerErrDialog)win).m_TotalMsg = _sMsg;
            win.Owner = Owner;
            win.ShowDialog();
        }
        #region 주문자료삭제
        private bool TransValid_Delivery(string _sDeliveryNum)
        {
            return true;
        }
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            // TransDel is all the delete button does, and F4 reaches it through this handler.
            TransDel();
        }

        /// <summary>
        /// Deletes the sale and order slips mapped to the selected grid rows after validation and a
        /// yes/no prompt, counting each linked slip as one target. For example, three selected
        /// rows, two linked to both a sale and an order and one only to a sale, give 5 targets. If
        /// one order delete fails, the summary reads 5 targets with 4 successes and the error
        /// dialog opens instead of the brief notice.
        /// </summary>
        private void TransDel()
        {
            // The error list is cleared first so the dialog shown at the end holds only failures
            // from this run.
            m_dtTable_Err.Clear();
            // Validation runs before the prompt, so no prompt appears when nothing can be deleted.
            if (!TransDelValid()) return;

            if (MsgBox.ShowYesNo("정말 선택한 주문자료와 연결된 [주문/매출] 매핑자료를\n삭제 하시겠습니까?\n\n매핑전 자료는 건너뜁니다.", "매핑삭제") == MessageBoxResult.No)
                return;

            // The progress total is the number of selected rows, but the loop below steps once per
            // linked slip. A row with both a sale and an order link advances it twice, and a row
            // with neither never advances it.
            double total = double.Parse(dataGrid1.SelectedItems.Count.ToString());
            int iTransCount = 0;
            int iTotalCount = 0;

            MjWpfForms.ProgressDialog dlg = new MjWpfForms.ProgressDialog();
            dlg.Show(Owner, "매핑자료삭제중...", total);
            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (object item in dataGrid1.SelectedItems)
                {
                    // Each selected item is cast to DataRowView, and the delete routines edit its
                    // underlying DataRow, which belongs to the table the grid is bound to.
                    DataRow nRow = ((DataRowView)item).Row;
                    // An empty sale_midx means the row was never mapped to a sale, so it is
                    // skipped and not counted. This is the "매핑전 자료는 건너뜁니다" rule from the
                    // confirmation prompt.
                    if (nRow["sale_midx"].ToString() != "")
                    {
                        dlg.Increase();
                        iTotalCount += 1;
                        // SaleDel_New finds every mapping row for the order's ids. The grid's
                        // sale_midx only decides whether the row is tried at all.
                        if (SaleDel_New(nRow))
                        {
                            iTransCount += 1;
                        }
                    }
                    // The order link is checked separately, so a row whose sale delete failed
                    // still has its order slips tried.
                    if (nRow["ord_midx"].ToString() != "")
                    {
                        dlg.Increase();
                        iTotalCount += 1;

                        if (OrdDel_New(nRow))
                        {
                            iTransCount += 1;
                        }
                    }
                }
            }
            dlg.Close();

            // Success is judged only by counts. Any single failure routes to the error dialog,
            // which lists what SetErrDataTable collected since the table was cleared at the start.
            if (iTotalCount == iTransCount)
            {
                // For example, with 5 targets all deleted, the notice reads "※ 처리대상 5건 중 5건 성공".
                FloatMsg.Show("※ 처리대상 " + iTotalCount.ToString() + "건 중 " + iTransCount.ToString() + "건 성공", this, false);
                dataGrid1.Focus();
            }
            else
            {
                ShowErrDataTable("※ 처리대상 " + iTotalCount.ToString() + "건 중 " + iTransCount.ToString() + "건 성공");
            }
        }
        /// <summary>
        /// Deletes the single sale line that the grid row's sale_midx and sale_seq name. It applies
        /// the same existence, closing-date and tax-invoice checks as SaleDel_New. It then removes
        /// the master once no lines remain, drops the mapping row and resets the grid row.
        /// </summary>
        private bool SaleDel(DataRow _nRow)
        {
            #region 변수선언 및 쿼리조건생성
            string sQry = string.Empty;
            int iMidx = GMod.ConvertToInt(_nRow["sale_midx"].ToString());
            int iSeq = GMod.ConvertToInt(_nRow["sale_seq"].ToString());
            #endregion

            DataTable dtTable = null;
            // The inner join returns the line only while its master exists, and brings the
            // master's dealdate for the closing check together with the line's taxno.
            sQry = "SELECT b.midx, b.seq, a.dealdate, b.taxno";
            sQry += " FROM sale_m AS a";
            sQry += " INNER JOIN sale_d AS b ON a.midx = b.midx";
            sQry += " WHERE";
            sQry += " b.midx = " + iMidx.ToString();
            sQry += " AND b.seq = " + iSeq.ToString();

            dtTable = GVar.Db.GetDataTable(sQry);
            if (dtTable == null)
            {
                SetErrDataTable(_nRow, "매핑된 매출자료가 없습니다.");
                return false;
            }
            else if (dtTable.Rows.Count == 0)
            {
                SetErrDataTable(_nRow, "매핑된 매출자료가 없습니다.");
                return false;
            }
            // A sale dated on or before the last closing date is locked. Equality counts as
            // closed, so a sale dated on the closing day itself cannot be deleted.
            if (DateTime.Compare((DateTime)dtTable.Rows[0]["dealdate"], GVar.ConfigDB.LastClosingDate) <= 0)
            {
                SetErrDataTable(_nRow, "마감된 자료는 삭제불가");
                return false;
            }
            // Any non-empty taxno means a tax invoice was issued against the line, which blocks
            // deletion.
            if (dtTable.Rows[0]["taxno"].ToString() != string.Empty)
            {
                SetErrDataTable(_nRow, "세금계산서가 발행된 자료는 삭제불가");
                return false;
            }

            TableBase dbMaster = new SaleMstTable(GVar.Db, BizMode.SALE);
            TableBase dbDetail = new SaleDetTable(GVar.Db, BizMode.SALE);


            // This detail delete also reports success when no row was removed.
            if (!((SaleDetTable)dbDetail).DeleteRow(iMidx.ToString(), iSeq.ToString(), true)) //sale_det Table에서 하나도 안지워 진다고 오류는 발생하지 않음.
            {
                SetErrDataTable(_nRow, "매핑자료 삭제중 오류가 발생하였습니다.");
                return false;
            }
            //상세를 모두 삭제 하였을시 마스터도 삭제 한다.
            if (GVar.Db.GetRowCount("sale_d", "midx = " + iMidx.ToString(), true) == 0)
            {
                ((SaleMstTable)dbMaster).DeleteEmptyMaster(iMidx);
            }

            sQry = "DELETE FROM slinker_sale_d";
            sQry += " WHERE";
            sQry += " midx = " + iMidx.ToString();
            sQry += " AND seq = " + iSeq.ToString();

            // The mapping row is removed without error reporting. The grid row is then reset to
            // unmapped, and AcceptChanges keeps the edit from showing as a pending change.
            GVar.Db.ExecuteNonQuerySilent(sQry);
            _nRow["sale_trans"] = "미처리";
            _nRow["sale_midx"] = "";
            _nRow["sale_seq"] = "";
            _nRow.AcceptChanges();

            return true;
        }
        /// <summary>
        /// Deletes every sale line mapped to the grid row's shoplinker and mall ids, one at a time,
        /// such as all components of a set plus a commission line. Each line passes the existence,
        /// closing-date and tax-invoice checks. Then its detail, its master once empty and its
        /// mapping row are removed, and the grid row is reset to unmapped.
        /// </summary>
        private bool SaleDel_New(DataRow _nRow)
        {
            DataTable dtTable = null;
            DataTable dtTable_Sale = null;

            #region 변수선언 및 쿼리조건 생성
            string sQry = string.Empty;
            string sShopID = string.Empty;
            string sMallID = string.Empty;
            int iMidx = 0;
            int iSeq = 0;
            #endregion

            sShopID = _nRow["shoplinker_order_id"].ToString();
            sMallID = _nRow["mall_order_id"].ToString();


            #region 슬링커 매핑 조회
            sQry = "SELECT a.midx, a.seq";
            sQry += " FROM slinker_sale_d AS a";
            sQry += " WHERE";
            sQry += " a.shoplinkerid = '" + SqlText(sShopID) + "'";
            sQry += " AND a.mallid = '" + SqlText(sMallID) + "'";

            dtTable = GVar.Db.GetDataTable(sQry);
            #endregion
            // A null table means the mapping query failed. Zero rows, handled in the last branch,
            // is reported with the same message.
            if (dtTable == null)
            {
                SetErrDataTable(_nRow, "매핑된 매출자료가 없습니다.");
                return false;
            }
            else if (dtTable.Rows.Count > 0)
            {
                // One order can map to several sale lines, for example one per set component, and
                // each is checked and deleted in turn. A failure on a later line returns false
                // after earlier lines are already gone, and nothing here rolls them back.
                for (int i = 0; i < dtTable.Rows.Count; i++)
                {
                    DataRow dr = dtTable.Rows[i];

                    // int.Parse throws if a mapping row's midx or seq is not integer text. Nothing
                    // in this class catches it, so it leaves TransDel.
                    iMidx = int.Parse(dr["midx"].ToString());
                    iSeq = int.Parse(dr["seq"].ToString());

                    dtTable_Sale = null;

                    #region 매출자료 조회
                    sQry = "SELECT b.midx, b.seq, a.dealdate, b.taxno";
                    sQry += " FROM sale_m AS a";
                    sQry += " INNER JOIN sale_d AS b ON a.midx = b.midx";
                    sQry += " WHERE";
                    sQry += " b.midx = " + iMidx.ToString();
                    sQry += " AND b.seq = " + iSeq.ToString();

                    dtTable_Sale = GVar.Db.GetDataTable(sQry);
                    #endregion
                    if (dtTable_Sale == null)
                    {
                        SetErrDataTable(_nRow, "매핑된 매출자료가 없습니다.");
                        return false;
                    }
                    else if (dtTable_Sale.Rows.Count == 0)
                    {
                        SetErrDataTable(_nRow, "매핑된 매출자료가 없습니다.");
                        return false;
                    }
                    if (DateTime.Compare((DateTime)dtTable_Sale.Rows[0]["dealdate"], GVar.ConfigDB.LastClosingDate) <= 0)
                    {
                        SetErrDataTable(_nRow, "마감된 자료는 삭제불가");
                        return false;
                    }
                    if (dtTable_Sale.Rows[0]["taxno"].ToString() != string.Empty)
                    {
                        SetErrDataTable(_nRow, "세금계산서가 발행된 자료는 삭제불가");
                        return false;
                    }

                    TableBase dbMaster = new SaleMstTable(GVar.Db, BizMode.SALE);
                    TableBase dbDetail = new SaleDetTable(GVar.Db, BizMode.SALE);

                    if (!((SaleDetTable)dbDetail).DeleteRow(iMidx.ToString(), iSeq.ToString(), true)) //sale_det Table에서 하나도 안지워 진다고 오류는 발생하지 않음.
                    {
                        SetErrDataTable(_nRow, "매핑자료 삭제중 오류가 발생하였습니다.");
                        return false;
                    }
                    //상세를 모두 삭제 하였을시 마스터도 삭제 한다.
                    if (GVar.Db.GetRowCount("sale_d", "midx = " + iMidx.ToString(), true) == 0)
                    {
                        ((SaleMstTable)dbMaster).DeleteEmptyMaster(iMidx);
                    }

                    sQry = "DELETE FROM slinker_sale_d";
                    sQry += " WHERE";
                    sQry += " midx = " + iMidx.ToString();
                    sQry += " AND seq = " + iSeq.ToString();

                    // The mapping row is deleted after its slip line, so a line that fails an
                    // earlier check keeps its mapping and can be tried again.
                    GVar.Db.ExecuteNonQuerySilent(sQry);
                    _nRow["sale_trans"] = "미처리";
                    _nRow["sale_midx"] = "";
                    _nRow["sale_seq"] = "";
                    _nRow.AcceptChanges();
                }
            }
            else
            {
                SetErrDataTable(_nRow, "매핑된 매출자료가 없습니다.");
                return false;
            }

            return true;
        }
        /// <summary>
        /// Works through every receive row whose dealidx matches. For each row it writes a delete
        /// log, adds the row's total back to the customer's cur_recvbl, updates the
        /// office-by-customer balance when that add-on is on, and deletes the receive row. A failed
        /// balance update or delete stops the loop and leaves later rows as they were.
        /// </summary>
        private void DeleteReceive(string _sDealidx)//미수금에서 주문자료 삭제.
        {
            #region 변수선언 및 쿼리조건 생성
            string sQry = string.Empty;
            #endregion

            int iCcode; //거래처 코드
            int iLagerCode; //사업장코드
            double dTotal;  //금액차변

            DataTable dtTable = null;

            // _sDealidx is pasted in unquoted, so it must be numeric text.
            sQry = "SELECT * FROM receive AS a WHERE a.dealidx = " + _sDealidx;

            dtTable = GVar.Db.GetDataTable(sQry);
            if (dtTable == null)
            {
                return;
            }
            if (dtTable.Rows.Count > 0)
            {
                RecvPayTable dbRcvPay = new RecvPayTable(GVar.Db);
                for (int i = 0; i < dtTable.Rows.Count; i++)
                {
                    DataRow dr = dtTable.Rows[i];

                    // ccode, total and b_logcode are parsed from text, so an empty value throws
                    // before anything is logged or changed for that row.
                    iCcode = int.Parse(dr["ccode"].ToString());
                    dTotal = double.Parse(dr["total"].ToString());
                    iLagerCode = int.Parse(dr["b_logcode"].ToString());

                    // The delete is logged before the balance is adjusted and before the receive
                    // row is removed.
                    dbRcvPay.WriteLog(null, BizMode.SALE, 2, int.Parse(dr["nidx"].ToString()), 0, DataInputPath.BRAMEZA_STAY);

                    // A receive row's total is added back to the customer's cur_recvbl before the
                    // row is removed. If the update touches no row, the loop stops and later rows
                    // stay.
                    if (!Before_Customers_Update(iCcode, dTotal))    //고객원장에 기초잔액을 써주는 역활
                    {
                        break;
                    }

                    // The office-by-customer balance is updated only when that add-on is enabled.
                    if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
                    {
                        int iOCode = GMod.ConvertToInt(dr["ocode"]);
                        // The same total is applied to the "recvbl" balance of this customer under
                        // the receive row's office.
                        OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(GVar.Db, iCcode, iOCode, "recvbl", dTotal);
                    }
                    if (!dbRcvPay.DeleteRow_Biz(dr["nidx"].ToString(), false, BizMode.SALE, true, iLagerCode))
                    {
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Adds _total to cur_recvbl of one customer. For example, a balance of 50000 and a total
        /// of 12000 give 62000, and a negative total lowers the balance.
        /// </summary>
        private bool Before_Customers_Update(int _ccode, double _total)//고객원장에 기초잔액 Update 해주는 함수
        {
            string sQry = string.Empty;

            sQry = "UPDATE customers SET ";
            sQry += " cur_recvbl = cur_recvbl + " + _total.ToString();
            // data_updated is assigned to itself, presumably to hold an auto-update timestamp
            // unchanged.
            sQry += " , data_updated = data_updated";
            // The customer code is an int, so it is written unquoted.
            sQry += "  where code = " + _ccode.ToString();

            if (sQry != string.Empty)
            {
                // Zero affected rows, such as an unknown customer code, counts as failure just
                // like an error.
                if (GVar.Db.ExecuteNonQuery(sQry) <= 0)
                {
                    return false;
                }
            }

            return true;
        }
        /// <summary>
        /// Deletes the single order line named by the grid row's ord_midx and ord_seq. It checks
        /// that the line exists, deletes it, removes the master once no lines remain, drops the
        /// mapping row and resets the grid row to "미처리". Unlike SaleDel, there is no closing-date
        /// or tax-invoice check.
        /// </summary>
        private bool OrdDel(DataRow _nRow)
        {
            #region 변수선언 및 쿼리조건생성
            string sQry = string.Empty;
            int iMidx = GMod.ConvertToInt(_nRow["ord_midx"].ToString());
            int iSeq = GMod.ConvertToInt(_nRow["ord_seq"].ToString());
            #endregion
            DataTable dtTable = null;

            sQry = "SELECT b.midx, b.seq";
            sQry += " FROM sale_ord_m AS a";
            sQry += " INNER JOIN sale_ord_d AS b ON a.midx = b.midx";
            sQry += " WHERE";
            sQry += " b.midx = " + iMidx.ToString();
            sQry += " AND b.seq = " + iSeq.ToString();

            dtTable = GVar.Db.GetDataTable(sQry);
            if (dtTable == null)
            {
                SetErrDataTable(_nRow, "매핑된 주문자료가 없습니다.");
                return false;
            }
            else if (dtTable.Rows.Count == 0)
            {
                SetErrDataTable(_nRow, "매핑된 주문자료가 없습니다.");
                return false;
            }

            TableBase dbMaster = new SaleOrderMstTable(GVar.Db, BizMode.SALE);
            TableBase dbDetail = new SaleOrderDetTable(GVar.Db, BizMode.SALE, BelnenorMakeType.BASIC);

            // This detail delete also reports success when no row was removed.
            if (!((SaleOrderDetTable)dbDetail).DeleteRow(iMidx.ToString(), iSeq.ToString(), true)) //sale_det Table에서 하나도 안지워 진다고 오류는 발생하지 않음.
            {
                SetErrDataTable(_nRow, "매핑자료 삭제중 오류가 발생하였습니다.");
                return false;
            }
            //상세를 모두 삭제 하였을시 마스터도 삭제 한다.
            if (GVar.Db.GetRowCount("sale_ord_d", "midx = " + iMidx.ToString(), true) == 0)
            {
                ((SaleOrderMstTable)dbMaster).DeleteEmptyMaster(iMidx);
            }

            sQry = "DELETE FROM slinker_ord_d";
            sQry += " WHERE";
            sQry += " midx = " + iMidx.ToString();
            sQry += " AND seq = " + iSeq.ToString();

            GVar.Db.ExecuteNonQuerySilent(sQry);
            _nRow["order_trans"] = "미처리";
            _nRow["ord_midx"] = "";
            _nRow["ord_seq"] = "";
            _nRow.AcceptChanges();

            return true;
        }
        /// <summary>
        /// Order-side counterpart of SaleDel_New. Every slinker_ord_d row for the order's ids is
        /// checked for an existing line, then the line, its master once empty and its mapping row
        /// are removed in turn. An order with no mapping rows reports "매핑된 주문자료가 없습니다." and returns
        /// false.
        /// </summary>
        private bool OrdDel_New(DataRow _nRow)
        {
            DataTable dtTable = null;
            DataTable dtTable_Ord = null;

            #region 변수선언 및 쿼리조건 생성
            string sQry = string.Empty;
            string sShopID = string.Empty;
            string sMallID = string.Empty;
            int iMidx = 0;
            int iSeq = 0;
            #endregion

            sShopID = _nRow["shoplinker_order_id"].ToString();
            sMallID = _nRow["mall_order_id"].ToString();


            #region 슬링커 매핑 조회
            sQry = "SELECT a.midx, a.seq";
            sQry += " FROM slinker_ord_d AS a";
            sQry += " WHERE";
            sQry += " a.shoplinkerid = '" + SqlText(sShopID) + "'";
            sQry += " AND a.mallid = '" + SqlText(sMallID) + "'";

            dtTable = GVar.Db.GetDataTable(sQry);
            #endregion
            if (dtTable == null)
            {
                SetErrDataTable(_nRow, "매핑된 주문자료가 없습니다.");
                return false;
            }
            else if (dtTable.Rows.Count > 0)
            {
                // As with sales, every mapped order line is deleted in turn. Order lines have no
                // closing-date or tax-invoice guard here.
                for (int i = 0; i < dtTable.Rows.Count; i++)
                {
                    DataRow dr = dtTable.Rows[i];

                    dtTable_Ord = null;

                    iMidx = int.Parse(dr["midx"].ToString());
                    iSeq = int.Parse(dr["seq"].ToString());

                    #region 매출주문 조회
                    sQry = "SELECT b.midx, b.seq";
                    sQry += " FROM sale_ord_m AS a";
                    sQry += " INNER JOIN sale_ord_d AS b ON a.midx = b.midx";
                    sQry += " WHERE";
                    sQry += " b.midx = " + iMidx.ToString();
                    sQry += " AND b.seq = " + iSeq.ToString();

                    dtTable_Ord = GVar.Db.GetDataTable(sQry);
                    #endregion
                    if (dtTable_Ord == null)
                    {
                        SetErrDataTable(_nRow, "매핑된 주문자료가 없습니다.");
                        return false;
                    }
                    else if (dtTable_Ord.Rows.Count == 0)
                    {
                        SetErrDataTable(_nRow, "매핑된 주문자료가 없습니다.");
                        return false;
                    }

                    TableBase dbMaster = new SaleOrderMstTable(GVar.Db, BizMode.SALE);
                    TableBase dbDetail = new SaleOrderDetTable(GVar.Db, BizMode.SALE, BelnenorMakeType.BASIC);

                    if (!((SaleOrderDetTable)dbDetail).DeleteRow(iMidx.ToString(), iSeq.ToString(), true)) //sale_det Table에서 하나도 안지워 진다고 오류는 발생하지 않음.
                    {
                        SetErrDataTable(_nRow, "매핑자료 삭제중 오류가 발생하였습니다.");
                        return false;
                    }
                    //상세를 모두 삭제 하였을시 마스터도 삭제 한다.
                    if (GVar.Db.GetRowCount("sale_ord_d", "midx = " + iMidx.ToString(), true) == 0)
                    {
                        ((SaleOrderMstTable)dbMaster).DeleteEmptyMaster(iMidx);
                    }

                    sQry = "DELETE FROM slinker_ord_d";
                    sQry += " WHERE";
                    sQry += " midx = " + iMidx.ToString();
                    sQry += " AND seq = " + iSeq.ToString();

                    // As on the sale side, the mapping row goes only after its order line has been
                    // deleted.
                    GVar.Db.ExecuteNonQuerySilent(sQry);
                    _nRow["order_trans"] = "미처리";
                    _nRow["ord_midx"] = "";
                    _nRow["ord_seq"] = "";
                    _nRow.AcceptChanges();
                }
            }
            else
            {
                SetErrDataTable(_nRow, "매핑된 주문자료가 없습니다.");
                return false;
            }

            return true;
        }
        /// <summary>
        /// Checks in order that a query has succeeded, that rows are selected and that at least one
        /// selected row has a sale or order link. At the first unmet check it shows a message box
        /// and returns false.
        /// </summary>
        private bool TransDelValid()
        {
            #region 변수선언 및 쿼리조건생성
            int val;
            #endregion

            // m_dtTable stays null until the first successful query, so deleting is refused before
            // any search.
            if (m_dtTable == null)
            {
                System.Windows.MessageBox.Show("검색된 주문자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            if (dataGrid1.SelectedItems.Count == 0)
            {
                System.Windows.MessageBox.Show("삭제할 주문자료를 선택하여 주십시오.", Properties.Resources.Str01055);
                return false;
            }

            val = 0;

            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (object item in dataGrid1.SelectedItems)
                {
                    DataRow nRow = ((DataRowView)item).Row;
                    // Validation passes as long as at least one selected row has either link. Rows
                    // with none are skipped later.
                    if (nRow["sale_midx"].ToString() != "" || nRow["ord_midx"].ToString() != "")
                    {
                        val += 1;
                    }
                }
            }

            if (val == 0)
            {
                System.Windows.MessageBox.Show("[매출/주문]을 삭제처리할 자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }
            return true;
        }
        #endregion

        /// <summary>
        /// Only Enter starts the lookup, and the key is not marked handled.
        /// </summary>
        private void txtSerchDelivery_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                SerchDelivery();
            }
        }

        /// <summary>
        /// Finds rows of the current m_dtTable, not the database, whose delivery_invoice equals the
        /// typed text exactly. It copies them with an extra empty bcodeyn column and shows them in
        /// the invoice dialog. For example, an invoice matching two rows opens the dialog with
        /// those two rows, and one matching none shows a message and no dialog.
        /// </summary>
        private void SerchDelivery()
        {
            DataTable dtTable = null;
            string dvNum = string.Empty;

            dvNum = txtSerchDelivery.Text;
            // A blank or whitespace-only invoice number does nothing and shows no message.
            if (dvNum.Trim() == string.Empty) return;

            if (m_dtTable == null)
            {
                System.Windows.MessageBox.Show("주문자료를 먼저 조회하여 주십시오.", Properties.Resources.Str01055);
                return;
            }
            if (m_dtTable.Rows.Count == 0)
            {
                System.Windows.MessageBox.Show("주문자료를 먼저 조회하여 주십시오.", Properties.Resources.Str01055);
                return;
            }
            // DataTable.Select escapes quotes by doubling them, so an invoice containing a single
            // quote matches literally instead of breaking the filter expression.
            System.Data.DataRow[] rows = m_dtTable.Select(" delivery_invoice = '" + dvNum.Replace("'", "''") + "'");
            if (rows.Length == 0)
            {
                System.Windows.MessageBox.Show("해당 송장번호로 조회된 주문내역이 없습니다.", Properties.Resources.Str01055);
                return;
            }

            // Clone copies the schema only, and rows are rebuilt column by column for the dialog.
            // The extra bcodeyn column starts empty on every row.
            dtTable = m_dtTable.Clone();
            // The columns are copied by name one by one, so m_dtTable must contain every listed
            // column or the indexer throws.
            dtTable.Columns.Add(new DataColumn("bcodeyn", typeof(string)));
            foreach (var item in rows)
            {
                DataRow nRow = dtTable.NewRow();
                nRow["shoplinker_order_id"] = item["shoplinker_order_id"];
                nRow["mall_order_id"] = item["mall_order_id"];
                nRow["mall_name"] = item["mall_name"];
                nRow["baesong_status"] = item["baesong_status"];
                nRow["order_name"] = item["order_name"];
                nRow["order_tel"] = item["order_tel"];
                nRow["order_cel"] = item["order_cel"];
                nRow["order_email"] = item["order_email"];
                nRow["receive"] = item["receive"];
                nRow["receive_tel"] = item["receive_tel"];
                nRow["receive_cel"] = item["receive_cel"];
                nRow["receive_zipcode"] = item["receive_zipcode"];
                nRow["receive_addr"] = item["receive_addr"];
                nRow["baesong_type"] = item["baesong_type"];
                nRow["baesong_bi"] = item["baesong_bi"];
                nRow["delivery_msg"] = item["delivery_msg"];
                nRow["order_product_id"] = item["order_product_id"];
                nRow["shoplinker_product_id"] = item["shoplinker_product_id"];
                nRow["partner_product_id"] = item["partner_product_id"];
                nRow["product_name"] = item["product_name"];
                nRow["quantity"] = item["quantity"];
                nRow["order_price"] = item["order_price"];
                nRow["sale_price"] = item["sale_price"];
                nRow["supply_price"] = item["supply_price"];
                nRow["sku"] = item["sku"];
                nRow["orderdate"] = item["orderdate"];
                nRow["order_reg_date"] = item["order_reg_date"];
                nRow["delivery_invoice"] = item["delivery_invoice"];
                nRow["seller_id"] = item["seller_id"];
                nRow["only_sku"] = item["only_sku"];
                nRow["add_sku"] = item["add_sku"];
                nRow["mall_id"] = item["mall_id"];
                nRow["dis_price_mall"] = item["dis_price_mall"];
                nRow["dis_price_seller"] = item["dis_price_seller"];
                nRow["dis_price_coupon"] = item["dis_price_coupon"];
                nRow["dis_price_point"] = item["dis_price_point"];
                nRow["distribution_delivery"] = item["distribution_delivery"];
                nRow["sku_match_code"] = item["sku_match_code"];
                nRow["sku_barcode"] = item["sku_barcode"];
                nRow["order_customs_number"] = item["order_customs_number"];
                nRow["order_input_type"] = item["order_input_type"];
                nRow["supply_id"] = item["supply_id"];
                nRow["delivery"] = item["delivery"];
                nRow["order_user_id"] = item["order_user_id"];
                nRow["crspik_use"] = item["crspik_use"];
                nRow["ship_no"] = item["ship_no"];
                nRow["exchange_order_yn"] = item["exchange_order_yn"];
                nRow["order_main_key"] = item["order_main_key"];
                nRow["pan_type"] = item["pan_type"];
                nRow["channel_type"] = item["channel_type"];
                nRow["sale_midx"] = item["sale_midx"];
                nRow["sale_seq"] = item["sale_seq"];
                nRow["ord_midx"] = item["ord_midx"];
                nRow["ord_seq"] = item["ord_seq"];
                nRow["sale_trans"] = item["sale_trans"];
                nRow["order_trans"] = item["order_trans"];
                nRow["prodcode"] = item["prodcode"];
                nRow["prodname"] = item["prodname"];
                nRow["prodnorm"] = item["prodnorm"];
                nRow["prodcode2"] = item["prodcode2"];
                nRow["loadplace"] = item["loadplace"];
                nRow["saleprice"] = item["saleprice"];
                nRow["buyprice"] = item["buyprice"];
                nRow["bcodeyn"] = "";
                dtTable.Rows.Add(nRow);
            }

            // The dialog receives the copied rows, so anything it changes in them does not reach
            // m_dtTable.
            SLinkerSerchDeliveryDialog win = new SLinkerSerchDeliveryDialog();
            win.m_dtTable = dtTable;
            win.Owner = Owner;
            win.ShowDialog();
        }

        /// <summary>
        /// Narrows m_dtTable in memory to rows whose sale_trans and order_trans match the two state
        /// combos, where index 1 means "처리" and index 2 means "미처리". For example, sale index 2 with
        /// order index 0 keeps only rows whose sale_trans is "미처리". The grid is not rebound here,
        /// so dataGrid1 keeps showing the table it was bound to.
        /// </summary>
        private void SearchTrans()
        {
            #region 변수선언 및 쿼리조건생성
            string sQry = string.Empty;
            #endregion
            DataTable dtTable_New = null;
            sQry = string.Empty;

            // Index 0 of both combos means all, and then no filter is built and m_dtTable is left
            // untouched.
            if (cmbSaleYn.SelectedIndex > 0 || cmbOrdYn.SelectedIndex > 0)
            {
                // "1 = 1" lets every branch append its clause with AND.
                sQry += "1 = 1";
                if (cmbSaleYn.SelectedIndex == 0 && cmbOrdYn.SelectedIndex == 1)
                {
                    // The appended clauses begin with "AND" and no leading space, so the text
                    // reads "1 = 1AND ...".
                    sQry += "AND order_trans = '처리'";
                }
                else if (cmbSaleYn.SelectedIndex == 0 && cmbOrdYn.SelectedIndex == 2)
                {
                    sQry += "AND order_trans = '미처리'";
                }
                else if (cmbSaleYn.SelectedIndex == 1 && cmbOrdYn.SelectedIndex == 0)
                {
                    sQry += "AND sale_trans = '처리'";
                }
                else if (cmbSaleYn.SelectedIndex == 1 && cmbOrdYn.SelectedIndex == 1)
                {
                    // When both combos are set, the two conditions are joined with OR, not AND. A
                    // row passes if either its sale or its order state matches.
                    sQry += "AND (sale_trans = '처리' or order_trans = '처리') ";
                }
                else if (cmbSaleYn.SelectedIndex == 1 && cmbOrdYn.SelectedIndex == 2)
                {
                    sQry += "AND (sale_trans = '처리' or order_trans = '미처리') ";
                }
                else if (cmbSaleYn.SelectedIndex == 2 && cmbOrdYn.SelectedIndex == 0)
                {
                    sQry += "AND sale_trans = '미처리'";
                }
                else if (cmbSaleYn.SelectedIndex == 2 && cmbOrdYn.SelectedIndex == 1)
                {
                    sQry += "AND (sale_trans = '미처리' or order_trans = '처리') ";
                }
                else if (cmbSaleYn.SelectedIndex == 2 && cmbOrdYn.SelectedIndex == 2)
                {
                    sQry += "AND (sale_trans = '미처리' or order_trans = '미처리') ";
                }



                // With m_dtTable null, no table is built and nothing changes.
                if (m_dtTable != null)
                {
                    if (m_dtTable.Rows.Count > 0)
                    {
                        // Matching rows are copied into a schema clone, and that copy replaces
                        // m_dtTable. An empty result leaves an empty table rather than null.
                        dtTable_New = m_dtTable.Clone();
                        DataRow[] rows = m_dtTable.Select(sQry);
                        if (rows.Length > 0)
                        {
                            for (int i = 0; i < rows.Length; i++)
                            {
                                DataRow dr = rows[i];
                                dtTable_New.ImportRow(dr);
                            }

                        }
                    }
                    if (m_dtTable != null)
                    {
                        m_dtTable.Dispose();
                    }
                    m_dtTable = dtTable_New.Copy();
                }
            }
        }

        private void cmbSaleYn_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The first programmatic selection is ignored. Real changes are saved and trigger a
            // new query.
            if (e.RemovedItems.Count == 0 || cmbSaleYn.Items.Count == 0) return;

            m_cfgForm.SetValue("cmbSaleYn", cmbSaleYn.SelectedIndex.ToString());
            ControlsUtil.PerformClick(btnQuery);
        }

        private void cmbOrdYn_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Like cmbSaleYn, the handler also skips changes while the combo has no items.
            if (e.RemovedItems.Count == 0 || cmbOrdYn.Items.Count == 0) return;

            m_cfgForm.SetValue("cmbOrdYn", cmbOrdYn.SelectedIndex.ToString());
            ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// Exports to Excel with set products expanded. Each row with set_yn "1" and a product code
        /// becomes one row per component from product_set, ordered by child_seq. Those rows carry
        /// the component's product fields, prices and loading place, and the parent's quantity
        /// times child_qty. With m_dtTable null or empty, the grid is exported as it is.
        /// </summary>
        private void SetExcel()
        {
            #region 변수선언 및 쿼리조건생성
            string sQry = string.Empty;
            #endregion
            DataTable dtTable = null;

            if (m_dtTable != null)
            {
                if (m_dtTable.Rows.Count > 0)
                {
                    string sCode = string.Empty;
                    DataTable dtTable_Set = null;
                    // The store code is the lowest scode under the configured office. An empty
                    // scalar result falls back to "1".
                    sCode = GVar.Db.ExecuteScalar("SELECT MIN(a.scode) AS scode FROM office_x_storehouse AS a WHERE a.ocode = " + GVar.ConfigDB.GetValue("샵링커관할사업장", "1"));
                    if (sCode == "")
                    {
                        sCode = "1";
                    }

                    dtTable = m_dtTable.Clone();
                    for (int i = 0; i < m_dtTable.Rows.Count; i++)
                    {
                        DataRow dr = m_dtTable.Rows[i];

                        // Only set products that have a mapped product code are expanded. Every
                        // other row, and any set whose component query fails or returns nothing,
                        // is exported as is.
                        if (dr["set_yn"].ToString() == "1" && dr["prodcode"].ToString() != "")
                        {
                            dtTable_Set = null;
                            #region 세트구성상품
                            sQry = "SELECT a.code AS prodcode, a.name AS prodname, a.norm AS prodnorm, a.code2 as prodcode2, IFNULL(c.loadplace,'') AS loadplace, b.saleprice, b.buyprice";
                            sQry += " , a.tax_yn, a.packqty, a.bowlpackqty, a.set_yn, s.child_qty";
                            sQry += " FROM product_set AS s";
                            sQry += " INNER JOIN product_m AS a ON s.child_pcode = a.code";
                            // int.Parse on the office setting throws if it is not integer text,
                            // before the component query runs.
                            sQry += " INNER JOIN product_d as b on a.code = b.pcode AND b.ocode = " + int.Parse(GVar.ConfigDB.GetValue("샵링커관할사업장", "1")).ToString();
                            sQry += " LEFT JOIN product_loadplace AS c ON a.code = c.pcode AND c.ocode = " + int.Parse(GVar.ConfigDB.GetValue("샵링커관할사업장", "1")).ToString();
                            // The loading-place join is limited to that one store code, and IFNULL
                            // turns a missing loading place into an empty string.
                            sQry += " AND c.scode = " + sCode;
                            sQry += " WHERE";
                            // The parent product code is written unquoted, so it must be numeric
                            // text; the check above already rules out an empty one.
                            sQry += " s.parent_pcode = " + dr["prodcode"].ToString();
                            sQry += " ORDER BY s.child_seq ASC";

                            dtTable_Set = GVar.Db.GetDataTable(sQry);
                            if (dtTable_Set != null)
                            {
                                if (dtTable_Set.Rows.Count > 0)
                                {
                                    foreach (DataRow drSet in dtTable_Set.Rows)
                                    {
                                        DataRow drNew = dtTable.NewRow();

                                        // Each component row starts as a copy of the whole parent
                                        // row, with the product fields and quantity then
                                        // overwritten. Order details therefore repeat on every
                                        // component line.
                                        drNew.ItemArray = dr.ItemArray.Clone() as object[];
                                        drNew["prodcode"] = drSet["prodcode"].ToString();
                                        drNew["prodname"] = drSet["prodname"].ToString();
                                        drNew["loadplace"] = drSet["loadplace"].ToString();
                                        drNew["prodcode2"] = drSet["prodcode2"].ToString();

                                        drNew["prodnorm"] = drSet["prodnorm"].ToString();
                                        // The (double) casts unbox saleprice, buyprice, quantity
                                        // and child_qty, so these columns must come back as double
                                        // values.
                                        drNew["saleprice"] = (double)drSet["saleprice"];               // 판매가
                                        drNew["buyprice"] = (double)drSet["buyprice"];                  // 매입가
                                        // Component quantity is the ordered quantity times
                                        // child_qty. For example, 3 sets with a child_qty of 2
                                        // gives 6.
                                        drNew["quantity"] = (double)dr["quantity"] * (double)drSet["child_qty"];   // 수량
                                        dtTable.Rows.Add(drNew);
                                    }
                                }
                                else
                                {
                                    // A set whose component query returns no rows is exported as
                                    // its original single row.
                                    dtTable.ImportRow(dr);
                                }
                            }
                            else
                            {
                                dtTable.ImportRow(dr);
                            }
                            #endregion
                        }
                        else
                        {
                            dtTable.ImportRow(dr);
                        }
                    }

                    // The grid is bound to the expanded table only for the export, then rebound to
                    // m_dtTable so the screen shows the unexpanded rows again.
                    dataGrid1.ItemsSource = dtTable;

                    GMod.ExportToExcel(dataGrid1);
                    dtTable = null;
                    dataGrid1.ItemsSource = m_dtTable;
                }
                else
                {
                    GMod.ExportToExcel(dataGrid1);
                }
            }
            else
            {
                GMod.ExportToExcel(dataGrid1);
            }

        }

    }
}
