/*
 * Lets the user match bank deposit rows, handed in through m_RbankRow before the window loads, to
 * Cafe24 orders and record them as paid. After the window is shown, it checks the Cafe24 setup,
 * resolves the selected key and shop number, logs in through ModCafe24, and loads an order search
 * into the grid. Orders already linked in bank_log_cafe24 are flagged there. The number of deposit
 * rows chooses the mode: with one deposit, several checked orders can be paid against it
 * (DataSelectTotal); with several deposits, one focused order takes all of them (DataSelect). Each
 * paid order is updated in Cafe24, linked in bank_log_cafe24 and bank_log, and, when a linked
 * customer is found, a receive row is written and DialogResult becomes true.
 */
using DevExpress.Xpf.Grid;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace J3Main
{
    /// <summary>
    /// BankBookSetChangeCafe24ReceiveWindow.xaml에 대한 상호 작용 논리
    /// -- 입금처리를 위한 그리드 팝업
    /// </summary>
    public partial class BankBookSetChangeCafe24ReceiveWindow : Window
    {
        /// <summary>
        /// Order rows from the latest search and the grid's ItemsSource. RefreshSheet replaces it
        /// on every search, so the bank_tran column it gains exists only on the current table.
        /// </summary>
        DataTable m_dtTable = null;
        /// <summary>
        /// Per-user form settings; they store the remembered combo indexes and order status and are
        /// saved on closing.
        /// </summary>
        IConfigManager m_cfgForm = null;
        /// <summary>
        /// Grid layout settings tied to the form config's ID, so the form config must be loaded
        /// first.
        /// </summary>
        IConfigManager m_cfgGrid = null;
        /// <summary>
        /// Failed Cafe24 updates, one row per order id and message. InitControls creates it from a
        /// copied template; DataSelectTotal clears it before each batch.
        /// </summary>
        DataTable m_dtTable_Err = null;
        /// <summary>
        /// Office code taken from the login user and replaced by cafe24_key.ocode in
        /// SetCafe24CodeSetting whenever a key row is found.
        /// </summary>
        int m_iOcode = 0;

        public string ResultMasterIdx { get; private set; }
        /// <summary>
        /// Deposit rows supplied by the caller; their "save", "code", "dealdate" and
        /// "bankbook_code" fields are read. Null makes InitControls close the window, and its Count
        /// picks the selection mode.
        /// </summary>
        public List<DataRow> m_RbankRow = null;

        /// <summary>
        /// -1 until SetCafeKey finds exactly one cafe24_key row; it is passed as text to the order
        /// search and used by login and SetCafe24CodeSetting.
        /// </summary>
        int m_Cafe24Key = -1;
        /// <summary>
        /// Shop number from the same cafe24_key row, -1 while unresolved.
        /// </summary>
        int m_Cafe24ShopNo = -1;
        ModCafe24 m_modCafe24 = null;
        /// <summary>
        /// True only when exactly one deposit row was given. It switches the grid to checkbox
        /// selection and routes Select to DataSelectTotal; false keeps a single focused row and
        /// DataSelect.
        /// </summary>
        bool m_bMutilSelTypeYN = false;            //선택방식
        /// <summary>
        /// Empty receive table holding only the schema; SaveRecvEach copies it for each new receive
        /// row.
        /// </summary>
        DataTable m_dtTableRecTemp = null;

        #region 초기화
        /// <summary>
        /// Configs are loaded here, before Loaded runs, because WindowLoadedCommon and InitSpread
        /// both read them.
        /// </summary>
        public BankBookSetChangeCafe24ReceiveWindow()
        {
            InitializeComponent();

            ResultMasterIdx = string.Empty;

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_dtTable_Err = null;
            m_modCafe24 = ModCafe24.Instance;
        }

        /// <summary>
        /// Runs the shared load step first, then InitControls; if either fails the window closes
        /// before any Cafe24 call is made.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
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

        /// <summary>
        /// Prepares combos, grid, sums and templates; returns false only when no deposit rows were
        /// supplied. No order data is fetched here: the first search waits for login in
        /// Window_ContentRendered.
        /// </summary>
        private bool InitControls()
        {
            if (m_RbankRow == null)
            {
                MessageBox.Show("은행계좌연동정보를 가져오지 못하였습니다.", "확인");
                return false;
            }
            // For example, one deposit row gives true (many orders against one deposit); two
            // deposit rows give false (one order against both).
            if (m_RbankRow.Count == 1)
            {
                m_bMutilSelTypeYN = true;
            }
            else
            {
                m_bMutilSelTypeYN = false;
            }

            // The key combo has no "all" item, so it either holds a real key or is empty, and
            // Window_ContentRendered treats empty as no shop registered.
            FillComboBoxUtil.Fill(cmbCafe24_Key, Cafe24KeyTable.GetFillComboBoxData(),
                 FillComboBoxUtil.TopItemType.NONE, null);
            // The remembered status defaults to "-1", the value RefreshSheet reads as no status
            // filter.
            FillComboBoxUtil.Fill(cmbOrderStatus, Cafe24KeyTable.GetFillComboBoxData_Code(1),
                 FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("주문상태", "-1")); 
            FillComboBoxUtil.Fill(cmbOrderChannel, Cafe24KeyTable.GetFillComboBoxData_Code(2),
                 FillComboBoxUtil.TopItemType.ALL, null);
            FillComboBoxUtil.Fill(cmbSearchType, Cafe24KeyTable.GetFillComboBoxData_Code(3),
                FillComboBoxUtil.TopItemType.NONE, null);

            // Indexes saved by the matching SelectionChanged handlers come back here; int.Parse
            // expects the stored text to be a number.
            cmbDateType.SelectedIndex = int.Parse(m_cfgForm.GetValue("카페24날짜Type", "0")) ;
            cmbOrdNameType.SelectedIndex = int.Parse(m_cfgForm.GetValue("주문자명Type", "0"));
            cmbOrdName.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbOrdName", "0"));

            //검색일자 세팅
            DateTime dt_start = Convert.ToDateTime(m_RbankRow[0]["dealdate"].ToString());
            //버튼 설정일로 수정
            dtpDate.SelectedDate1 = DateTime.Today.AddDays(-10);
            // The search range is always the last ten days up to today, whatever the deposit date
            // is.
            dtpDate.SelectedDate2 = DateTime.Today;

            // The grid is styled before any data arrives. The error table is a copy, so clearing
            // it never touches ModCafe24's template, and the receive template is loaded once for
            // all later saves.
            InitSpread();
            SetSaveSum();
            m_dtTable_Err = m_modCafe24.GetSLErrEmptyTable().Copy();
            LoadDataReceipt();
            return true;
        }

        //그리드 컬럼 설정
        private void InitSpread()
        {
            //form에 셋팅된 콘피그폼 변수에 그리드와 폼 컨트롤에 적용된 정보가 기록된다.
            dataGrid1.SetMjStyle(m_cfgGrid, this);

            //커스텀 컬럼 타입도 설정하여 준다.
            dataGrid1.SetColumnTypeNumber("quantity", GVar.ConfigDB.OptQtyDecNum);
            // Amount columns use the configured amount decimals, while quantity above uses the
            // quantity decimals.
            dataGrid1.SetColumnTypeNumber("order_price_amount", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("total_amount_due", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("membership_discount_amount", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("coupon_discount_price", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("coupon_shipping_fee_amount", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("shipping_fee", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("market_discount_amount", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("payment_amount", GVar.ConfigDB.OptAmtDecNum);

            // Must run after SetMjStyle so the mode chosen in InitControls is applied over any
            // restored layout.
            SetSelectionMode();
        }

        //선택방식
        private void SetSelectionMode()
        {
            // Multi mode shows a 30-wide checkbox column, and a click outside it drops the
            // selection. Single mode hides the checkboxes and keeps the selection on such clicks.
            if (m_bMutilSelTypeYN)
            {
                dataview.ShowFocusedRectangle = true;
                dataview.ShowCheckBoxSelectorColumn = true;
                dataview.CheckBoxSelectorColumnWidth = 30;
                dataview.RetainSelectionOnClickOutsideCheckBoxSelector = false;
            }
            else
            {
                dataview.ShowFocusedRectangle = false;
                dataview.ShowCheckBoxSelectorColumn = false;
                dataview.RetainSelectionOnClickOutsideCheckBoxSelector = true;
            }
        }

        //다건 저장금액 표시
        private void SetSaveSum()
        {
            // Adds every deposit row's "save"; for example, 30000 and 20000 show as "50,000".
            double _saveSum = 0.0;
            foreach (DataRow dr in m_RbankRow)
			{
				_saveSum += System.Convert.ToDouble(dr["save"]) ; 
            }
            lab_SaveSum.Content = string.Format("{0:#,##0}", _saveSum);
        }
        #endregion 초기화

        #region 그리드
        /// <summary>
        /// Shows the sum of total_amount_due for what is selected, so the user can compare it with
        /// the deposit sum in lab_SaveSum.
        /// </summary>
        private void dataGrid1_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
            //선택금액
            double _amount = 0.0;


            if (m_bMutilSelTypeYN)
            {
                // With nothing selectable the label keeps its last value.
                if (dataGrid1.SelectedItems == null)
                {
                    return;
                }
                //다건 선택
                foreach (Object obj in dataGrid1.SelectedItems)
                {
                    DataRow _row = ((DataRowView)obj).Row;
                    _amount += double.Parse(_row["total_amount_due"].ToString());
                }
                //다건 처리
                lab_AmountSum.Content = string.Format("{0:#,##0}", _amount);
            }
            else
            {
                //단건 선택
                var selectedRow = dataGrid1.SelectedItem as DataRowView;
                // In single mode only the focused row counts; when no row is focused the label is
                // left unchanged.
                if (selectedRow != null)
                {
                    //단건 처리
                    _amount = Convert.ToDouble(selectedRow["total_amount_due"]);
                    lab_AmountSum.Content = string.Format("{0:#,##0}", _amount);
                }
            }
        }

        /// <summary>
        /// Fills the unbound status column from bank_tran: 0 gives the unconfirmed text and 1 the
        /// confirmed text, while DBNull or any other value leaves it empty.
        /// </summary>
        private void dataGrid1_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            //은행입금연동
            if (e.IsGetData)
            {
                if (e.Column == col_bank_tran_nm)
                {
                    string _banktran = string.Empty;

                    if (e.GetListSourceFieldValue("bank_tran") != System.DBNull.Value)
                    {
                        int _tran = System.Convert.ToInt32(e.GetListSourceFieldValue("bank_tran"));
                        if (_tran == 0)
                        {
                            _banktran = "미확인";
                        }
                        else if (_tran == 1)
                        {
                            _banktran = "확인";
                        }
                    }
                    e.Value = _banktran;
                }
            }
        }
        #endregion 그리드

        #region 폼이벤트
        /// <summary>
        /// Runs once the window is on screen, in a fixed order: API setup check, non-empty key
        /// combo, SetCafeKey, login, then the first search. A failure at any step closes the
        /// window, so the grid is only filled after a successful login.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            //스프레드 기본 설정 체크
            if (!m_modCafe24.CheckApiYn(GVar.Db))
            {
                MessageBox.Show("카페24 사이트가 등록되지 않았습니다.\n\n" +
                    "환경설정 [일반>1-9.기타>카페24관련설정]에 사이트를 등록하여 주십시오.", Properties.Resources.Str01055);

                Close();
                return;
            }
            if (cmbCafe24_Key.SelectedValue == null)
            {
                MessageBox.Show("카페24 사이트에 사업장이 등록되지 않았습니다.\n\n" +
                     "환경설정 [일반>1-9.기타>카페24관련설정]에서 등록하여 주십시오.", Properties.Resources.Str01055);

                Close();
                return;
            }

            // Must come before login, which uses m_Cafe24Key.
            SetCafeKey();

            // On a failed login the window closes without a message of its own here.
            if (!m_modCafe24.RequestLoginCafe24(GVar.Db, m_Cafe24Key, false))
            {
                Close();
                return;
            }

            //조회처리
            this.Cursor = Cursors.Wait;
            RefreshSheet();
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Saves the form settings and the grid layout so the next opening restores them.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Escape and F5 act only without modifier keys, and they go through the buttons so the
            // same click handlers run.
            switch (e.Key)
            {
                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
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
            }
        }
        #endregion 폼이벤트

        #region 컨트롤 이벤트
        //닫기버튼
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        //조회버튼
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            this.Cursor = Cursors.Wait;
            RefreshSheet();
            this.Cursor = Cursors.Arrow;
        }

        //시트 조회
        private void RefreshSheet()
        {
            // Refreshes m_iOcode for the current key before each search.
            SetCafe24CodeSetting();

            string _sSearchType = "order";
            string _sFromDate = dtpDate.Text1;
            string _sToDate = dtpDate.Text2;
            string _sOrderId = string.Empty;
            string _sOrderStatus = string.Empty;
            string _sOrderChannel = string.Empty;
            string _sSearchType_Link = string.Empty;
            string _sToSearchKeyword = string.Empty;

            // Index 0 searches by order date and 1 by modify date; any other index keeps "order".
            if (cmbDateType.SelectedIndex == 0)
            {
                _sSearchType = "order";
            }
            else if (cmbDateType.SelectedIndex == 1)
            {
                _sSearchType = "modify";
            }
            _sOrderId = txtOrderNo.Text;

            // "-1" is the value of the combo's "all" item and becomes an empty filter.
            if (cmbOrderStatus.SelectedValue.ToString() == "-1")
            {
                _sOrderStatus = string.Empty;
            }
            else
            {
                _sOrderStatus = cmbOrderStatus.SelectedValue.ToString();
            }

            if (cmbOrderChannel.SelectedValue.ToString() == "-1")
            {
                _sOrderChannel = string.Empty;
            }
            else
            {
                _sOrderChannel = cmbOrderChannel.SelectedValue.ToString();
            }

            // The keyword is sent only together with a chosen search type; otherwise both stay
            // empty.
            if (cmbSearchType.SelectedValue.ToString() == "-1")
            {
                _sSearchType_Link = string.Empty;
            }
            else
            {
                //전화번호
                _sSearchType_Link = cmbSearchType.SelectedValue.ToString();
                _sToSearchKeyword = txtSearchKeyword.Text;
            }


            if (m_dtTable != null)
            {
                m_dtTable.Dispose();
            }

            // Key and shop number go as text, so an unresolved key is sent as "-1".
            m_dtTable = m_modCafe24.Cafe24OrderSearchTotal(GVar.Db, _sSearchType, _sFromDate,
                _sToDate, _sOrderId, _sOrderStatus, _sOrderChannel,
                _sSearchType_Link, _sToSearchKeyword, "", 0, 500, true, m_Cafe24Key.ToString(), m_Cafe24ShopNo.ToString());

            // The name filter runs on the returned rows through DataTable.Select, not in the
            // Cafe24 query; single quotes are doubled for the filter expression.
            if (txtOrdName.Text != "")
            {
                if (m_dtTable != null && m_dtTable.Rows.Count > 0)
			    {
				    DataTable _nDt = m_dtTable.Clone();
                    string _sFind = string.Empty;
                    string _sNameType = string.Empty;
                    string _sOrdName = txtOrdName.Text.Replace("'", "''");

                    // Column by index: 0 orderName, 1 receiverName, anything else billing_name.
                    if (cmbOrdNameType.SelectedIndex == 0)
                    {
                        _sNameType = "orderName";
                    }
                    else if (cmbOrdNameType.SelectedIndex == 1)
                    {
                        _sNameType = "receiverName";
                    }
                    else { _sNameType = "billing_name"; }

                    // Match modes by index: 0 exact, 1 contains, 2 ends with, 3 starts with, using
                    // * wildcards. For example, "Kim" with index 3 gives " orderName like 'Kim*'".
                    // With any other index _sFind stays empty, and Select("") returns every row.
                    if (cmbOrdName.SelectedIndex == 0) _sFind = " " + _sNameType + " = '" + _sOrdName + "'";
                    else if (cmbOrdName.SelectedIndex == 1) _sFind = " " + _sNameType + " like '*" + _sOrdName + "*'";
                    else if (cmbOrdName.SelectedIndex == 2) _sFind = " " + _sNameType + " like '*" + _sOrdName + "'";
                    else if (cmbOrdName.SelectedIndex == 3) _sFind = " " + _sNameType + " like '" + _sOrdName + "*'";
				    DataRow[] _dRArr = m_dtTable.Select(_sFind) ;
				    // With no match the rows are cleared but the columns stay, so the grid binds
				    // an empty table.
				    if (_dRArr.Length == 0) m_dtTable.Clear() ;
				    else
				    {
					    for(int i = 0; i < _dRArr.Length; i ++)
					    {
						    _nDt.ImportRow(_dRArr[i]);
					    }
                        // The filtered rows were imported into a clone, so the copy has the same
                        // schema as the search result.
                        m_dtTable = null;
						m_dtTable = _nDt.Copy();
				    }
			    }
            }

            // bank_tran is added on each search because every search yields a new table; the
            // default 0 marks every order unconfirmed until CheckBankAccount sets 1.
            if (m_dtTable != null)
            {
                DataColumn _nd = new DataColumn("bank_tran", typeof(int));
                _nd.DefaultValue = 0;
                m_dtTable.Columns.Add(_nd);

                if (m_dtTable.Rows.Count > 0)
                {
                    // The wait dialog appears only when there are rows to check.
                    WaitDialog _wDlg = new WaitDialog(this.Owner, "은행입금연동 확인중..");
                    CheckBankAccount() ;
                    _wDlg.Close();
                }
            }
            dataGrid1.ItemsSource = m_dtTable;
        }

        //카페24 은행입금연동정보 확인
        private void CheckBankAccount()
        {
            string _sSql = string.Empty;
            DataTable _dt = null;

            _sSql = "SELECT a.cafe24_ordno";
            _sSql += " FROM bank_log_cafe24 AS a";
            _sSql += " GROUP BY a.cafe24_ordno"; 

            _dt = GVar.Db.GetDataTable(_sSql, true, false);
            // A null or empty result leaves every row flagged 0.
            if (_dt == null)
            {
                return;
            }
            if (_dt.Rows.Count == 0) {
                return;
            }

            foreach (DataRow dr in this.m_dtTable.Rows)
			{
                // Quotes in order_id are doubled so the DataTable filter expression stays valid.
                DataRow[] _nRArr = _dt.Select(string.Format("cafe24_ordno = '{0}'", dr["order_id"].ToString().Replace("'", "''"))) ;
				if (_nRArr != null && _nRArr.Length != 0)
				{
					dr["bank_tran"] = 1 ; 
					dr.AcceptChanges() ; 
				}
			}
        }

        //카페24 은행입금연동정보 확인
        private bool CheckBankAccount_Real(string _sOrder_Id)
        {
            string _sSql = string.Empty;
            DataTable _dt = null;
            bool _bYn = false;

            _sSql = "SELECT a.cafe24_ordno";
            _sSql += " FROM bank_log_cafe24 AS a";
            _sSql += " WHERE";
            _sSql += " a.cafe24_ordno = '" + SqlText(_sOrder_Id) + "'";
            _sSql += " GROUP BY a.cafe24_ordno";

            _dt = GVar.Db.GetDataTable(_sSql, true, false);
            if (_dt == null)
            {
                return _bYn;
            }
            if (_dt.Rows.Count > 0) {
                _bYn = true;
            }

            return _bYn;
        }

        //TableView 더블클릭
        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Left) return;
            if (!m_bMutilSelTypeYN)
            {
                ControlsUtil.PerformClick(btnSelect);
            }
        }

        //데이터그리드에서 키입력시
        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // In single mode Enter is taken as Select. In multi mode it is not marked handled, so
            // the grid keeps its own Enter behaviour.
            if (e.Key == Key.Return)
            {
                if (m_bMutilSelTypeYN)
                {
                    //선택방식이 체크인경우만.
                }
                else
                {
                    e.Handled = true;
                    ControlsUtil.PerformClick(btnSelect);
                }
            }
        }

        //선택버튼
        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bMutilSelTypeYN)
            {
                DataSelect();
            }
            else
            {
                DataSelectTotal();
            }
        }

        //금액취합
        private void DataSelectTotal()
        {
            double _dTot_Amount = 0.0;
            double _nMinus_Amount = 0.0;
            double _nResultAmount = 0.0;
			string _sCafe24Ordno = string.Empty;

            // Nothing is attempted when the grid is empty or nothing is checked.
            if (dataGrid1.VisibleRowCount <= 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04998, Properties.Resources.Str01055);
                return;
            }

            if (dataGrid1.SelectedItems.Count == 0)
            {
                MsgBox.ShowInformation("처리할 자료를 선택하여 주십시오.", Properties.Resources.Str01055);
                return;
            }

            bool _bCheckYN = false;
            // Only the first deposit row's save is used; in this mode m_RbankRow has exactly one
            // row.
            _dTot_Amount = double.Parse(m_RbankRow[0]["save"].ToString());

            // Sums the checked orders but stops at the first one already flagged, and the whole
            // selection is then rejected.
            foreach (Object obj in dataGrid1.SelectedItems)
            {
                DataRow _row = ((DataRowView)obj).Row;
                _nResultAmount += double.Parse(_row["total_amount_due"].ToString());
                if (_row["bank_tran"].ToString() == "1")
                {
                    _bCheckYN = true;
                    break;
                }
            }

            if (_bCheckYN)
            {
                MessageBox.Show("선택한 내역 중 이미 확인처리된 자료가 있습니다.\n확인 후 다시 선택하여 주십시오.", "확인");
                return;            
            }

            // The difference is absolute. For example, a deposit of 50,000 against orders of
            // 48,000 shows 2,000; a mismatch only informs the user and never blocks the save.
            _nMinus_Amount = Math.Abs(_dTot_Amount - _nResultAmount);
            if (MsgBox.ShowYesNo("입금금액 : " + string.Format("{0:#,##0}", _dTot_Amount) + "\n\n" +
                "총상품금액 : " + string.Format("{0:#,##0}", _nResultAmount) + "\n" +
                "차이금액: " + string.Format("{0:#,##0}", _nMinus_Amount) + "\n" +
                "입금처리 하시겠습니까?",
                "입금 확인", false) == MessageBoxResult.No) return;

            // A database recheck of every checked order. Each one found linked is flagged in the
            // grid, and the batch stops before any Cafe24 update if any was found.
            _bCheckYN = false;
            //각 입금라인별로 체크
            foreach (Object obj in dataGrid1.SelectedItems)
            {
                DataRow _row = ((DataRowView)obj).Row;
                if (CheckBankAccount_Real(_row["order_id"].ToString()))
                {
                    _row["bank_tran"] = 1;
                    _row.AcceptChanges();
                    _bCheckYN = true;
                }
            }

            if (_bCheckYN)
            {
                MessageBox.Show("선택한 내역 중 이미 확인처리된 자료가 있습니다.\n확인 후 다시 선택하여 주십시오.", "확인");
                return;
            }

            // Cleared so the error dialog lists only this batch's failures.
            m_dtTable_Err.Clear();
            int _iTotCount = dataGrid1.SelectedItems.Count;
            ProgressDialog _pd = new ProgressDialog();
            _pd.Show(this.Owner, "[카페24주문상태] 변경중...", _iTotCount);

            int _iResultCount = 0;
            List<DataRow> _okRows = new List<DataRow>();
            // Each order is updated on its own; a failure is logged through TransPaymentsUpdate
            // and does not stop the others. Successful rows are collected for linking.
            foreach (Object obj in dataGrid1.SelectedItems)
            {
                DataRow _row = ((DataRowView)obj).Row;
                
                if (TransPaymentsUpdate(_row))
                {               
                    _iResultCount ++;
                    _okRows.Add(_row);
                }
                //프로그래스바 이동
                _pd.Increase();
            }
            _pd.Close();

            //정상일경우만
            if (_iResultCount > 0)
            {
                string _sShop_no = string.Empty;
                DataTable _dtTemp;
                DataRow _row2 = null;
                foreach (DataRowView _row in this.dataGrid1.SelectedItems)
                {
                    DataRow _dr = _row.Row;
                    if (!_okRows.Contains(_dr)) continue;
                    InsertBankLogCafe24(m_RbankRow[0]["code"].ToString(), _dr["order_id"].ToString());
                    _sShop_no = _dr["shop_no"].ToString();
                    _row2 = _row.Row;
                }
                //통합입금자료 연동
                updateBankLog_Total(m_RbankRow[0]["code"].ToString(), _sShop_no);

                GetCafe24SyncCust(_row2, out _dtTemp);
                // Returns every order number linked to this deposit code, joined by ", ".
                // SaveRecvEach splits them again; for example, "A1, B2" becomes two
                // receive_cafe24_bigo rows, "A1" and "B2".
                _sCafe24Ordno = GetOrderId(m_RbankRow[0]["code"].ToString());
                // Without a matched customer no receive row is written, though the Cafe24 updates
                // and links already made remain.
                if (_dtTemp != null)
                {
                    if (_dtTemp.Rows.Count > 0)
                    {
                        SaveRecvEach(m_RbankRow[0], _dtTemp.Rows[0], _sCafe24Ordno);
                    }
                }
            }
            //문제가 발생한것이 있으면 체크
            if (m_dtTable_Err != null)
            {
                //문제가 발생시
                if (m_dtTable_Err.Rows.Count > 0)
                {
                    ShowErrDataTable("실패건을 확인해보시길 바랍니다.");
                }
                else
                {
                    //정상 메세지 표시.
                    FloatMsg.Show("※ 처리대상 " + _iTotCount.ToString() +
                          "건 중 " + _iResultCount.ToString() + "건 성공", this, false, 1000);
                }
            }
            //하나이상 정상 처리 됬으면 true 가리킨다
            if (_iResultCount > 0)
            {
                this.DialogResult = true;
            }
        }

        //은행입금연동 업데이트(통합)
        void updateBankLog_Total(string _sCode, string _sShop_no)
        {
            string _sSql = string.Empty;
            _sSql = "UPDATE bank_log SET linkcode = 9999";
            _sSql += " , linktype = 7";
            _sSql += " , cafe24_shop_no = '" + SqlText(_sShop_no) + "'";
            _sSql += ", data_updater = " + GVar.LoginUser.UserCode.ToString();
            _sSql += " WHERE code = " + _sCode;
			GVar.Db.ExecuteNonQuerySilent(_sSql);
        }

        //단건
        private void DataSelect()
        {
            double _dTot_Amount = 0.0;
            double _nMinus_Amount = 0.0;
            double _nResultAmount = 0.0;

            string _sRowKey = GetRowKey(dataGrid1.View.FocusedRowHandle);
            DataTable _dtCust = null;

            // GetRowKey returns null when no row is focused.
            if (_sRowKey == null)
            {
                MessageBox.Show(Properties.Resources.MSG_EDIT_SELECT);
                return;
            }

            DataRow _row = (dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView).Row;

            // The grid flag is checked before anything else, which avoids a database round trip
            // for orders already marked.
            if (_row["bank_tran"].ToString() == "1")
            {
                MessageBox.Show("선택한 내역은 이미 확인처리된 자료입니다.\n확인 후 다시 선택하여 주십시오.", "확인");
                return;
            }

            // Unlike multi mode, all deposits are summed; for example, 30,000 and 20,000 against
            // an order of 50,000 show a difference of 0.
            foreach (DataRow dr in m_RbankRow)
            {
                _dTot_Amount += System.Convert.ToDouble(dr["save"]);
            }

            _nResultAmount = double.Parse(_row["total_amount_due"].ToString());
            _nMinus_Amount = Math.Abs(_dTot_Amount - _nResultAmount);
            if (MsgBox.ShowYesNo("입금금액 : " + string.Format("{0:#,##0}", _dTot_Amount) + "\n\n" +
                "총상품금액 : " + string.Format("{0:#,##0}", _nResultAmount) + "\n" +
                "차이금액: " + string.Format("{0:#,##0}", _nMinus_Amount) + "\n" +
                "입금처리 하시겠습니까?", 
                "입금 확인", false) == MessageBoxResult.No) return;

            // Checked again after confirmation, so a link added in the meantime is caught; the row
            // is flagged so the grid shows it.
            if (CheckBankAccount_Real(_row["order_id"].ToString()))
            {
                MessageBox.Show("선택한 내역은 이미 확인처리된 자료입니다.\n확인 후 다시 선택하여 주십시오.", "확인");
                _row["bank_tran"] = 1;
                _row.AcceptChanges();
                return;
            }

            //카페24 입금처리
            if (TransPaymentsUpdate(_row))
            {
                // The customer is looked up once, and every deposit's receive row uses the same
                // customer.
                GetCafe24SyncCust(_row, out _dtCust);
                foreach (DataRow dr in m_RbankRow)
                {
                    //카페24 관련 연동 업데이트
                    updateBankLog(dr["code"].ToString(), _row["shop_no"].ToString(), _row["order_id"].ToString());
                    if (_dtCust != null)
                    {
                        if (_dtCust.Rows.Count > 0)
                        {
                            SaveRecvEach(dr, _dtCust.Rows[0], _row["order_id"].ToString());
                        }
                    }
                }
                this.DialogResult = true;
            }
        }

        //카페24 입금처리
        private bool TransPaymentsUpdate(DataRow _nRow)
        {
            string _sErrMsg = string.Empty;
            //입금처리
            if (!m_modCafe24.Cafe24OrderUpdatePayments(out _sErrMsg,
                                    8, _nRow["shop_no"].ToString(), _nRow["order_id"].ToString(), false))
            {
                SetErrDataTable(_nRow["order_id"].ToString(), _sErrMsg);
                return false;
            }
            return true;
        }

        //그리드에서 선택된 자료 돌려주기
        private string GetRowKey(int _rowHandle)
        {
            if (_rowHandle < 0)
            {
                return null;
            }
            return (dataGrid1.GetRow(_rowHandle) as DataRowView).Row["order_id"].ToString();
        }

        //은행입금연동 업데이트
        void updateBankLog(string _sCode, string _sShop_no, string _sOrder_Id)
        {
            string _sSql = string.Empty;

            InsertBankLogCafe24(_sCode, _sOrder_Id);

            _sSql = "UPDATE bank_log SET linkcode = 9999";
            _sSql += " , linktype = 7";
			_sSql += " , cafe24_ordno = '" + SqlText(_sOrder_Id) + "'";
			_sSql += " , cafe24_shop_no = '" + SqlText(_sShop_no) + "'";
			_sSql += ", data_updater = " + GVar.LoginUser.UserCode.ToString();
			_sSql += " WHERE code = " + _sCode;
			GVar.Db.ExecuteNonQuerySilent(_sSql);
        }

        /// <summary>
        /// Adds one link row between a deposit code and an order number. CheckBankAccount,
        /// CheckBankAccount_Real and GetOrderId all read these rows.
        /// </summary>
        private void InsertBankLogCafe24(string _sCode, string _sCafe24Code)
        {
            string _sSql = string.Empty;
            _sSql = "INSERT INTO bank_log_cafe24 (code, cafe24_ordno)";
            _sSql += " VALUES(";
            _sSql += " " + _sCode + ",";
            _sSql += "'" + SqlText(_sCafe24Code) + "'";
            _sSql += ")";
            GVar.Db.ExecuteNonQuerySilent(_sSql);
        }

        //SQL 문자열 값 처리
        private static string SqlText(string _sValue)
        {
            if (_sValue == null) return string.Empty;
            return _sValue.Replace("\\", "\\\\").Replace("'", "''");
        }

        //사업장 선택
        private void cmbCafe24_Key_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An empty RemovedItems means the first selection made while filling, which is ignored
            // here and in the other SelectionChanged handlers.
            if (e.RemovedItems.Count == 0) return;
            SetCafeKey();

            //데이터 그리드 리셋
            if (m_dtTable != null)
            {
                m_dtTable.Dispose();
            }
            m_dtTable = null;
            dataGrid1.ItemsSource = m_dtTable;
        }
        //날짜 Type 
        private void cmbDateType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            // Only stores the index for next time; the new date type takes effect on the next
            // search.
            m_cfgForm.SetValue("카페24날짜Type", cmbDateType.SelectedIndex.ToString());
        }

        //주문번호
        private void txtOrderNo_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter runs the search; when nothing was loaded, focus goes back to the order number
            // box.
            if (e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
                //조회 된 자료가 없을경우 return
                if (m_dtTable == null)
                {
                    txtOrderNo.Focus();
                    return;
                }
            }
        }

        //주문상태
        private void cmbOrderStatus_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            // When no value is selected the stored status is written back unchanged; either way
            // the search reruns at once.
            if (cmbOrderStatus.SelectedValue != null)
            {
                m_cfgForm.SetValue("주문상태", cmbOrderStatus.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("주문상태", m_cfgForm.GetValue("주문상태", "-1"));
            }
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        //주문경로
        private void cmbOrderChannel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            // Changing the channel always reruns the search.
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        //구매자조회구분
        private void cmbSearchType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            // A new search type reruns the search only when a keyword is already typed, since
            // RefreshSheet sends the type together with the keyword.
            if (txtSearchKeyword.Text != "")
            {
                btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }
        }

        //전화번호
        private void txtSearchKeyword_KeyDown(object sender, KeyEventArgs e)
        {
            // Same Enter handling as the order number box.
            if (e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
                //조회 된 자료가 없을경우 return
                if (m_dtTable == null)
                {
                    txtSearchKeyword.Focus();
                    return;
                }
            }
        }

        //주문자명 Type
        private void cmbOrdNameType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            // Stores the chosen name column index for InitControls to restore.
            m_cfgForm.SetValue("주문자명Type", cmbOrdNameType.SelectedIndex.ToString());
        }


        //주문자명 일치조건 Combo
        private void cmbOrdName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            // Stores the chosen match mode index for InitControls to restore.
            m_cfgForm.SetValue("cmbOrdName", cmbOrdName.SelectedIndex.ToString());
        }

        //주문자명
        private void txtOrdName_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter runs the search; when nothing was loaded, focus moves to the keyword box.
            if (e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
                //조회 된 자료가 없을경우 return
                if (m_dtTable == null)
                {
                    txtSearchKeyword.Focus();
                    return;
                }
            }
        }
    #endregion 컨트롤 이벤트

        //카페아이디 신청
        private void SetCafeKey()
        {
            if (cmbCafe24_Key.SelectedValue == null)
            {
                m_Cafe24Key = -1;
                m_Cafe24ShopNo = -1;
                return;
            }

            DataTable _dt = null;
            string _sSql = "SELECT a.code, a.shop_no FROM cafe24_key AS a WHERE a.code = " +
                        cmbCafe24_Key.SelectedValue.ToString();
            _dt = GVar.Db.GetDataTable(_sSql, true, false);
            if (_dt != null && _dt.Rows.Count == 1)
            {
                m_Cafe24Key = int.Parse(_dt.Rows[0]["code"].ToString());
                m_Cafe24ShopNo = int.Parse(_dt.Rows[0]["shop_no"].ToString());
            }
        }

        //SET셋팅
        private void SetCafe24CodeSetting()
        {
            //일단 로그인 사업장으로 가고 특수상황으로 변경(결재취소때 같은 상황이 발생했음..)
            m_iOcode = GVar.LoginUser.OfficeCode;

            if (cmbCafe24_Key.SelectedValue == null)
            {
                return;
            }

            string _sSql = "SELECT a.ocode, a.sync_type FROM cafe24_key AS a";
            _sSql += " WHERE";
            _sSql += " a.code =" + m_Cafe24Key.ToString();
            DataTable _dt = GVar.Db.GetDataTable(_sSql, true, false);
            if (_dt == null)
            {
                return;
            }
            if (_dt.Rows.Count == 0)
            {
                return;
            }
            m_iOcode = int.Parse(_dt.Rows[0]["ocode"].ToString());
        }

        //에러창 DataTable로 표시.
        void ShowErrDataTable(string _sMsg)
        {
            SLinkerErrDialog _sDlg = new SLinkerErrDialog(10);
            _sDlg.m_dtTable = this.m_dtTable_Err;
            _sDlg.m_TotalMsg = _sMsg;
            _sDlg.Owner = this.Owner;
            _sDlg.ShowDialog();
        }

        //ERR 테이블 저장
        private void SetErrDataTable(string _sOrd_no, string _sMsg)
        {
            DataRow _nRow = m_dtTable_Err.NewRow();
            _nRow["midx"] = _sOrd_no;
            _nRow["msg"] = _sMsg;
            m_dtTable_Err.Rows.Add(_nRow); ;
        }

        #region 입금로드
        //입금라인 임시 테이블로 로드
        private void LoadDataReceipt()
        {
            m_dtTableRecTemp = null;
            string sql = " select " +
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
            " m.usepoint - m.`savepoint` as oldpoint, m.gcode, ct.const_name as const_name, " +
            " m.accountbook_code, m.data_creator, e2.name as data_creator_name, " +
            " m.data_updater, e3.name as data_updater_name, " +
            " m.data_updated, m.data_created, c.cur_arrear - c.cur_recvbl as cur_arrear, c.cur_recvbl - c.cur_arrear  as cur_recvbl, " +
            " m.ret_pair_nidx, m.approvaltype, 0 as vat, '00' as allot, m.changemoney, m.userstype" +
            " from receive as m " +
            " inner join customers as c on m.ccode = c.code" +
            " left join employees as e1 on m.data_updater = e1.code" +
            " left join employees as e2 on m.data_creator = e2.code" +
            " left join employees as e3 on m.charge_code = e3.code" +
            " LEFT JOIN billnote as bi ON m.billnote_code = bi.code" +
            " LEFT JOIN credit_card as cc on m.card_code = cc.nidx" +
            " LEFT JOIN bankbook as bb on m.bankbook_code = bb.nidx" +
            " LEFT JOIN constrt as ct ON m.gcode = ct.code" +
            " where m.nidx = -1 ";
            m_dtTableRecTemp = GVar.Db.GetDataTable(sql, true, false);
        }

        //입금라인 저장
        private void SaveRecvEach(DataRow _row, DataRow _nCafeRow, string _sCafe24Ordno)
        {
            RecvPayTable _nRecv = new RecvPayTable(GVar.Db);
            DataTable _dt = null;
            // The receipt amount is the deposit's "save", not the order total.
            double _nAmount = System.Convert.ToDouble(_row["save"]);

            if (m_dtTableRecTemp != null)
            {
                _dt = m_dtTableRecTemp.Copy();
            }
            // Without the template no row is written and nothing is reported.
            if (_dt == null) return;

            _nRecv.GetNewRow(_dt);
            // The new row is marked unchanged before the ChangedAssign calls that follow.
            _dt.Rows[0].AcceptChanges();
            DataRow _nNewRow = _dt.Rows[0];

            // The stored balance is the customer's current cur_recvbl minus this deposit; for
            // example, 80,000 minus 50,000 gives "30000".
            TableBase.ChangedAssign(_nNewRow, "cur_recvbl", Get_cur(_nCafeRow["code"].ToString(), _nAmount));
            //0. 필수
            TableBase.ChangedAssign(_nNewRow, "ocode", int.Parse(_nCafeRow["ocode"].ToString()));
            TableBase.ChangedAssign(_nNewRow, "dealdate", _row["dealdate"]);
            TableBase.ChangedAssign(_nNewRow, "ccode", int.Parse(_nCafeRow["code"].ToString()));
            TableBase.ChangedAssign(_nNewRow, "gcode", 0);
            //1.필수  이지만 ( 별도로 지원금, 상계를 지원하면 아래를 화면에 따라 조건을 일치해야 함.)
            TableBase.ChangedAssign(_nNewRow, "dealtype", 2);
            TableBase.ChangedAssign(_nNewRow, "amount", _nAmount);
            TableBase.ChangedAssign(_nNewRow, "dc", 0);
            TableBase.ChangedAssign(_nNewRow, "usepoint", 0);
            TableBase.ChangedAssign(_nNewRow, "total", _nAmount);
            TableBase.ChangedAssign(_nNewRow, "bankbook_code", _row["bankbook_code"]);
            TableBase.ChangedAssign(_nNewRow, "savepoint", 0);
            TableBase.ChangedAssign(_nNewRow, "charge_code", 0); 
            //3. 추가저장사항
            TableBase.ChangedAssign(_nNewRow, "dealidx", DBNull.Value);
            TableBase.ChangedAssign(_nNewRow, "input_type", DataInputPath.BANKBOOKLOG);
            TableBase.ChangedAssign(_nNewRow, "data_creator", GVar.LoginUser.UserCode);
            TableBase.ChangedAssign(_nNewRow, "data_creator_name", GVar.LoginUser.UserName);
            TableBase.ChangedAssign(_nNewRow, "data_updater", GVar.LoginUser.UserCode);
            TableBase.ChangedAssign(_nNewRow, "data_updater_name", GVar.LoginUser.UserName);
            //5. UpdateRow
            if (_nRecv.InsertRow_Biz(_nNewRow, true, BizMode.SALE))
            {
                //6. 계정저장
                _nRecv.SetAccount(GVar.Db, _dt, BizMode.SALE, SaveMode.ADDNEW, -1, false, false);

                //카페24 받을돈nidx INSERT
                if (_sCafe24Ordno.Trim() != "")
                {
                    // Splits the list built by GetOrderId or a single order id; each piece is
                    // trimmed before it is stored.
                    string[] _sAC = _sCafe24Ordno.Trim().Split(',');
                    for (int j = 0; j < _sAC.Length; ++j)
                    {
                        InsertCafe24Code(_nNewRow["nidx"].ToString(), _sAC[j].Trim());
                    }
                }                
            }
        }

        //카페24코드 인서트
        private void InsertCafe24Code(string _sNidx, string _sOrdNo)
        {
            string _sSql = string.Empty;
            _sSql = " INSERT INTO receive_cafe24_bigo (r_nidx, remarks) VALUES (";
            _sSql += _sNidx + ", '" + SqlText(_sOrdNo) + "')";
            GVar.Db.ExecuteNonQuerySilent(_sSql);
        }

        //카페24(OD_NO)별로 연동된 거래처 정보 받아 오기
        private void GetCafe24SyncCust(DataRow _row, out DataTable _datacustTable)
        {
            _datacustTable = null;
            int _cCode = -1;

            DataTable _dtTemp;
            string _sSql = "SELECT a.ccode FROM cafe24_cust AS a WHERE";
            _sSql += " a.ordername = '" + SqlText(_row["orderName"].ToString()) + "'";
            _sSql += " AND a.member_email = '" + SqlText(_row["member_email"].ToString()) + "'";
            _sSql += " AND a.member_id = '" + SqlText(_row["member_id"].ToString()) + "'";
            _sSql += " AND a.c24_kcode = '" + SqlText(_row["shop_no"].ToString()) + "'";
            _dtTemp = GVar.Db.GetDataTable(_sSql, true, false);
			if (_dtTemp != null && _dtTemp.Rows.Count == 1)
			{
                _cCode = int.Parse(_dtTemp.Rows[0]["ccode"].ToString());
            }

            if (_cCode == -1)
            {
                return;
            }

            _sSql = "SELECT a.code, a.code1, a.ocode, a.comp_name, a.comp_alias, a.vattype, a.sale_price_no as price_no, 1 as synctype ";
			//카페24 BIZ 미수금 삭감표시로 인한 내용 추가
			if (GVar.Db.DbUser.Contains("custbiz"))
			{
				_sSql += ", rec_cafe24_yn ";
            }
            _sSql += " FROM customers AS a";
            _sSql += " WHERE ";
            _sSql += " a.code = " + _cCode.ToString();
            _datacustTable = GVar.Db.GetDataTable(_sSql, true, false);
        }

        //현재미수/현재미지급
        private string Get_cur(string _ccode, double _dTotal)
        {
            string _sSql = string.Empty;
            double _nMisu = 0.0;

            _sSql = " SELECT cur_arrear, cur_recvbl FROM customers ";
            _sSql += " WHERE code = " + int.Parse(_ccode).ToString();
            DataTable _dt2 = GVar.Db.GetDataTable(_sSql, true, false);
            if (_dt2.Rows.Count > 0)
            {
                _nMisu = double.Parse(_dt2.Rows[0]["cur_recvbl"].ToString()) - _dTotal;
            }
            return _nMisu.ToString();
        }

        //카페24 주문번호 체크
        private string GetOrderId(string _sCode)
        {
            string _sSql = string.Empty;
            DataTable _dt = null;
            string _sResult = string.Empty;

            _sSql = "SELECT";
            _sSql += " a.code,";
            _sSql += " GROUP_CONCAT(a.cafe24_ordno ORDER BY a.cafe24_ordno ASC SEPARATOR ', ') AS cafe24_ordno";
            _sSql += " FROM bank_log_cafe24 AS a";
            _sSql += " WHERE";
            _sSql += " a.code = " + _sCode;
            _sSql += " GROUP BY a.code";
            _dt = GVar.Db.GetDataTable(_sSql, true, false);
            if (_dt == null)
            {
                return _sResult;
            }
            if (_dt.Rows.Count > 0)
            {
                _sResult = _dt.Rows[0]["cafe24_ordno"].ToString();
            }

            return _sResult;
        }
		#endregion
    }
}
