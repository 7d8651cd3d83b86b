/*
 * Lists orders fetched through ModPlayAuto in a grid, marks which of them already became sale
 * slips or sales orders, and posts selected ones into the local sale tables (sale_m/sale_d) or
 * order tables (sale_ord_m/sale_ord_d). A query runs RefreshSheet, which loads the site settings,
 * asks for a count, fetches the orders, filters them in memory and then does one batched lookup of
 * playauto_sale_m and playauto_ord_m to fill sale_trans, order_trans and the midx columns. Posting
 * runs Trans → Trans_Main → TransSaleMain or TransOrdMain. Each builds a master row, one detail
 * row per mapped line, an optional delivery-fee line and a link row, and a failed detail step
 * calls SaleDelRollBack or OrdDelRollBack. Deletion undoes the link and the slip, and every run
 * collects its errors in m_dtTable_Err to show them in one dialog at the end. The shared fields
 * m_PlayAutoKey, m_iOcode, m_iSyncType and the delivery product must be set by the rendering and
 * query steps before any posting.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

using J3Main.Modules;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using System.Windows.Controls.Primitives;
using MjWpfForms;
using System.ComponentModel;
using System.Windows.Interop;
using J3Main.BaseClasses;

namespace J3Main {
	#region PlayAutoOrderManageUC : 플레이오토 주문자료가져오기
	/// <summary>
	/// PlayAuto주문자료가져오기.xaml에 대한 상호 작용 논리
	/// </summary>
	[DesignTimeVisible(false)]
	public partial class PlayAutoOrderManageUC : MdiChildCommon {
		#region ★★★ 멤버필드
		/// <summary>
		/// Site filter as a 2-D array: row 0 holds site codes and row 1 site ids, with one column
		/// per site. SetSiteInfoSetting fills it, and the count and list searches and
		/// SetApiCodeSetting read it. The empty initializer has Length 0, which SetApiCodeSetting
		/// treats as no site configured, so a query stops with a message.
		/// </summary>
		private string[,] m_sSite_Info = new string[,] { };             // 플레이오토 사이트정보
        /// <summary>
        /// Code of the playauto_key row for the login office, set by SetPlayAutoKey. It stays -1
        /// when no row is found. It is written into every playauto_sale_m and playauto_ord_m link
        /// row, handed to the mapping and option windows, and used to scope link deletion.
        /// </summary>
        private int m_PlayAutoKey = -1;
        /// <summary>
        /// Product code used for the delivery-fee line, where -1 means no fee product is mapped.
        /// GetPlayAutoKeyDeliveryItem or the option window fills it. TransSaleMain and TransOrdMain
        /// treat only values above 0 as a mapped fee product, while the button guards test for -1
        /// together with an empty name.
        /// </summary>
        private int m_sPcode_Delivery = -1;
        /// <summary>
        /// Name written into the mapped delivery-fee detail line, paired with m_sPcode_Delivery. An
        /// empty name makes the posting buttons run the fee-mapping check before any slip is
        /// written.
        /// </summary>
        private string m_sPname_Delivery = String.Empty;
        /// <summary>
        /// Orders shown in the grid. RefreshSheet replaces it after each filter step. CheckSyncSale
        /// and CheckSyncOrd fill sale_midx, ord_midx, sale_trans and order_trans on its rows. The
        /// posting and delete paths then change those columns in place, so the grid stays current
        /// without a new query.
        /// </summary>
        private DataTable m_dtTable;                                            // 플레이오토 검색 주문자료 저장 테이블
        private IConfigManager m_cfgForm;                                       // 폼 기본옵션 설정
		private IConfigManager m_cfgGrid;                                       // 그리드 기본옵션 설정
		/// <summary>
		/// Error rows collected during one posting, invoice-posting or delete run, each keyed by
		/// the order code. It is cleared at the start of every run, and ShowErrDataTable hands it
		/// to the error dialog at the end.
		/// </summary>
		private DataTable m_dtTable_Err;                                    // 매출/주문 에러 리스트화
		/// <summary>
		/// Office code of the customer chosen for the order being posted. SetApiCodeSetting seeds
		/// it from the first site's customer, Trans_Main overwrites it for each row, and the sale
		/// and order master rows take their ocode from it. The posting dialog in Trans also
		/// receives it.
		/// </summary>
		private int m_iOcode;                                               // 대상거래처 사업장 코드
		/// <summary>
		/// Pricing rule read from playauto_key.maptype. 0 takes the unit price from the order
		/// amount divided by the count. Any other value looks up the customer's sale price, and on
		/// the sale path also discounts. SaveRecv uses the same switch to pick how the receipt
		/// amount is found.
		/// </summary>
		private int m_iSyncType;                                        // 동기화방식 0:원가기준 | 1:고객판매가기준
		/// <summary>
		/// Empty receive-row schema loaded by LoadDataReceipt before each sale slip. SaveRecv
		/// copies it, so each receipt starts from its own fresh table. When it is null, SaveRecv
		/// returns and no receipt is written.
		/// </summary>
		private DataTable m_dtTableRecTemp;					// 수금 예시 테이블

		/// <summary>
		/// This and the eight fields below hold the nidx, name and fee of the card, virtual-account
		/// and transfer payment entries for the office. SetReceiptCode resets them and fills them
		/// from credit_card, and InsertReceiptCode fills them when it has to create an entry.
		/// </summary>
		private string m_sShopCardCode;						// 카드결제키
		private string m_sShopCardText;						// 카드결제명
		private double m_dShopCardFee;						// 카드결제수수료
		private string m_sShopVirtualCode;					// 가상계좌결제키
		private string m_sShopVirtualText;					// 가상계좌결제명
		private double m_dShopVirtualFee;					// 가상계좌결제수수료
		private string m_sShopTransCode;					// 계좌이체결제키
		private string m_sShopTransText;                    // 계좌이체결제명
		private double m_dShopTransFee;                     // 계좌이체결제수수료
		/// <summary>
		/// Customer code linked to the selected site, looked up by SetSiteInfoSetting. It is empty
		/// when the ALL item is selected or nothing is selected.
		/// </summary>
		private string m_sCcode_Link = string.Empty;
        /// <summary>
        /// Shared ModPlayAuto instance. It checks the API setup, and it runs the order count, the
        /// list search and the per-order detail search used by RefreshSheet and
        /// GetPlayAutoTableValid.
        /// </summary>
        private ModPlayAuto m_ModPlayAuto;
        #endregion

        #region ★★★ Form 컨드롤 이벤트 처리
        /// <summary>
        /// 생성자
        /// </summary>
        public PlayAutoOrderManageUC()
        {
            InitializeComponent();
            // The form config is loaded first because the grid config is keyed by its ID. Together
            // they keep user choices such as the date type, expander state, processed filter and
            // all the posting options read later through m_cfgForm.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_dtTable_Err = null;
            m_sCcode_Link = string.Empty;
            // All searches go through this one shared instance. The API key loaded by
            // RequestPlayAuto in Window_ContentRendered is therefore the one the later queries
            // use.
            m_ModPlayAuto = ModPlayAuto.Instance;
        }
        /// <summary>
        /// Form이 Load될 때 발생.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // InitControls returns false only when LoadedCommon fails. The control then closes
            // before any combo is filled or any query can run.
            if (!InitControls())
            {
                this.Close();
            }
        }

        /// <summary>
        /// Form 이 화면에 Rendering 된 후 발생
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e) {
            // Three checks run in order: a site is registered, the user may view, and the login
            // office has an API key. Any failure closes the control, so the schema patch and key
            // lookups below run only when all three pass.
            if (!m_ModPlayAuto.CheckApiYn(GVar.Db))
            {
                System.Windows.MessageBox.Show("플레이오토 사이트가 등록되지 않았습니다.\n\n환경설정 [일반>1-10.플레이오토설정]에 사이트를 등록하여 주십시오.", Properties.Resources.Str01055);
                this.Close();
                return;
            }

            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true)) {
                this.Close();
                return;
            }

            if (!m_ModPlayAuto.RequestPlayAuto(GVar.Db, GVar.LoginUser.OfficeCode)) {
                System.Windows.MessageBox.Show("해당 사업장에 등록된 플레이오토 API키가 없습니다. \n\n환경설정 [일반>1-10.플레이오토설정]에서 API키를 등록해 주세요.", "확인");
                this.Close();
                return;
            }

            // The schema patch runs before anything reads playauto_key.maptype, the
            // playauto_usermapping table or the dbnumber link columns. Without it,
            // SetApiCodeSetting and the recipient mapping queries would fail on an older database.
            PlayAutoDBPatch();
            // SetPlayAutoKey must come before GetPlayAutoKeyDeliveryItem, because that query
            // filters playauto_prod by m_PlayAutoKey and would otherwise search with -1.
            SetPlayAutoKey();

            // Setting 0 (the default) puts the delivery fee on the slip as its own detail line, so
            // the fee product is looked up only in that case. With any other value, TransSaleMain
            // and TransOrdMain skip the fee block.
            if (m_cfgForm.GetValue("플레이오토_배송비전표처리여부", "0") == "0")
            {
                GetPlayAutoKeyDeliveryItem();
            }
        }

        /// <summary>
        /// Form 이 Close 될 때 발생.
        /// </summary>
        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Saves the form config and the grid layout, so the next open restores the search
            // options, expander state and column layout.
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        /// <summary>
        /// 필요시 특수키를 처리하기 위해 사용.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e) {
            // Shortcuts act only with no modifier held: F4 deletes links, F5 runs a query, F7
            // prints, F8 exports to Excel and Esc closes. Each one goes through its button, so the
            // button's permission checks and handlers run as for a click.
            switch (e.Key) {
                case Key.F4: { if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(btnDel); e.Handled = true; } break; }
                case Key.F5: { if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(btnQuery); e.Handled = true; } break; }
                case Key.F7: { if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(btnPrint); e.Handled = true; } break; }
                case Key.F8: { if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(btnExcel); e.Handled = true; } break; }
                case Key.Escape: if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(btnClose); e.Handled = true; } break;
            }
        }

        /// <summary>
        /// Prints the current grid in landscape, with the title and the searched date range in the
        /// header.
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e) {
            // Printing needs the (GV)PrintYn permission. Without it the user only gets a message
            // and no dialog opens.
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false, true)) {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }

            var _dcPrintControl = new MjDataGridPrintContent();
            _dcPrintControl.Header.Title = Title;
            _dcPrintControl.IsUseHeaderTop(0);
            // The header line shows both picker dates in parentheses, so a printout records which
            // period was searched.
            _dcPrintControl.Header_Top.CenterText = "(" + dtpDate.Text1 + "~" + dtpDate.Text2 + ")";
            _dcPrintControl.IsLandscape = true;
            dataGrid1.PrintDialog(_dcPrintControl, false);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e) {
            // Exports the grid as it is shown, including the in-memory filters applied by
            // RefreshSheet.
            GMod.ExportToExcel(dataGrid1, false);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e) {
            this.Close();
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e) {
            // The wait cursor covers the whole search: count, fetch, filters and link lookups. It
            // is set back afterwards.
            Cursor = Cursors.Wait;
            RefreshSheet();
            Cursor = Cursors.Arrow;
        }
        #endregion

        #region ★★★ Private Method (1) - Control Init
        /// <summary>
        /// Control 이니셜.
        /// </summary>
        /// <returns></returns>
        private bool InitControls()
        {
            // LoadedCommon applies the saved form config to the window. On false the caller closes
            // the control.
            if (!this.LoadedCommon(m_cfgForm))
            {
                return false;
            }

            // The status combo gets an ALL item at the top. RefreshSheet reads its value -1 as no
            // status filter and turns any other value into status text.
            cmbOrderStatus.Fill(DbObject.PlayAutoKeyTable.GetFillComboBoxData_Code(2), FillComboBoxUtil.TopItemType.ALL);
            // Restores the saved date-type index, default 0. cmbDateType_SelectionChanged writes
            // it back under the same key whenever the user changes it.
            cmbDateType.SelectedIndex = int.Parse(m_cfgForm.GetValue("고도몰5날짜Type", "0"));
			// Both picker dates start on today, so the first query covers a single day.
			dtpDate.ToDay();

			// Restores whether the search panel was open. The expander events save it again on
			// every toggle.
			expander1.IsExpanded = bool.Parse(m_cfgForm.GetValue("expander1", false.ToString()));
			cmbOrdProcess.SelectedIndex = 0;
			// Restores the processed-state filter, default index 0. cmbTrans_SelectionChanged
			// saves changes under the same key.
			cmbTrans.SelectedIndex = int.Parse(m_cfgForm.GetValue("처리여부", "0"));  // 기본값 : 미처리
			InitSpread();
			InitFormConfig();

            // Takes its own copy of the shared error table schema, so clearing and adding rows
            // here never touches the shared table.
            m_dtTable_Err = ModShopLinker.GetSLErrEmptyTable().Copy();

            // The site combo has an ALL item at index 0. SetSiteInfoSetting then builds
            // m_sSite_Info from the current selection, so a query works before any change event
            // fires.
            cmbPlayAuto_Key.Fill(DbObject.PlayAutoSiteTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.ALL);
            SetSiteInfoSetting();

            return true;
        }

        private void InitSpread()
        {
            // The grid runs in view mode with the saved layout. The calls below set the decimal
            // places of the quantity and amount columns from the database config.
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.None, true);
            // Quantity uses the quantity decimals. Every price column below uses the amount
            // decimals.
            dataGrid1.SetColumnTypeNumber("Count", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("OptionPrice", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("PlusOptionPrice", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("CostPrice", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("SupplyPrice", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("Price", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("DelivPrice", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
        }
        #endregion

        #region ★★★ Private Method (2) - DB Search
        /// <summary>
		/// 주문자료 새로고침.
		/// </summary>
		private void RefreshSheet() {
            // SetApiCodeSetting also rebuilds m_sSite_Info and sets m_iOcode and m_iSyncType.
            // Every query therefore uses the current site selection and the current pricing rule,
            // and it stops here when no site or no matching key and customer row exists.
            if (!SetApiCodeSetting())
            {
                System.Windows.MessageBox.Show("API키 또는 쇼핑몰 정보가 등록되지 않았습니다.\n\n환경설정 [일반>1-10.플레이오토설정]에서 API " +
                    "키 또는 쇼핑몰 정보를 등록해 주세요.", Properties.Resources.Str01052);
                return;
            }
			String _sDateTypeColume = string.Empty;
			String _sSDate = string.Empty;
			String _sEDate = string.Empty;
			String _sOrderNum = string.Empty;
			String _sCount = string.Empty;

            string sOrdStatus = string.Empty;

			// Dashes are removed from the picker text, so a yyyy-MM-dd value goes to the search as
			// yyyyMMdd.
			_sSDate = dtpDate.Text1.Replace("-", "");
			_sEDate = dtpDate.Text2.Replace("-", "");

			_sOrderNum = txtOrderNo.Text;      // 주문코드

			// Indexes 0 and 2 search by wdate and index 1 by state_date. Index 2 is the
			// delivery-date mode, which fetches by wdate and later narrows the rows on SendDate in
			// memory.
			switch (cmbDateType.SelectedIndex) {
				case 0: _sDateTypeColume = "wdate"; break;
				case 1: _sDateTypeColume = "state_date"; break;
				case 2: _sDateTypeColume = "wdate"; break;			// 배송일기준_조회
				default: _sDateTypeColume = "wdate"; break;
			}

            // 주문상태
            _sOrderNum = txtOrderNo.Text;      // 주문코드
            // -1 is the ALL item. Any other value is turned by PlayAutoKeyTable into the status
            // text the search expects.
            if (cmbOrderStatus.SelectedValue.ToString() == "-1")
            {
                sOrdStatus = string.Empty;
            }
            else
            {
                sOrdStatus = DbObject.PlayAutoKeyTable.GetTextComboBoxData(cmbOrderStatus.SelectedValue.ToString());
            }
            
            // 주문수
            int _iCount = 0;
            
            // 사이트 전체
            if (cmbPlayAuto_Key.SelectedIndex == 0)
            {
                // Passing null site info searches every site. The count returned decides whether
                // the full fetch is allowed and how many rows to ask for.
                _iCount = m_ModPlayAuto.PlayAutoOrderSearchCount(_sDateTypeColume, _sSDate, _sEDate, null, sOrdStatus);
            }
            // 사이트별
            else
            {
                _iCount = m_ModPlayAuto.PlayAutoOrderSearchCount(_sDateTypeColume, _sSDate, _sEDate, m_sSite_Info, sOrdStatus);
            }

            // Count limits: 100,000 or more refuses the search, and 30,000 up to 99,999 asks first
            // with No as the default. For example 45,000 shows the question, while 120,000 stops
            // at once.
            if (_iCount >= 100000)
            {           // 10만건 이상이면 에러.
                MsgBox.ShowExclamation(string.Format("조회 건수가 {0:N0}건으로 너무 많아 조회할 수 없습니다.\n조회 기간을 줄여주세요.", _iCount)
                    , @"주문처리");
                return;
            }
            else if (_iCount >= 30000)
            {        // 3만건 이상이면 경고.
                if (MsgBox.ShowYesNo(string.Format("해당 기간의 주문자료수가 {0:N0}건입니다.\n조회 시간이 오래 걸릴 수 있습니다.\n그래도 조회하시겠습니까?", _iCount)
                    , @"주문처리", false) == MessageBoxResult.No)
                {
                    return;
                }
            }

            // The count becomes the row limit of the fetch, so 1234 gives "1234". A count of 0
            // falls back to "500", so the fetch still runs when the count search finds nothing.
            _sCount = (_iCount > 0) ? _iCount.ToString() : "500";

			// 전체
			if (cmbPlayAuto_Key.SelectedIndex == 0)
			{
                // Full fetch with the same date, site and status filters plus the order number. A
                // null result goes to the message branch at the end.
                m_dtTable = m_ModPlayAuto.PlayAutoOrderSearchTotal(_sDateTypeColume, _sSDate, _sEDate, null, _sOrderNum, sOrdStatus, _sCount, true);
			}
            // 사이트별
            else
			{
                m_dtTable = m_ModPlayAuto.PlayAutoOrderSearchTotal(_sDateTypeColume, _sSDate, _sEDate, m_sSite_Info, _sOrderNum, sOrdStatus, _sCount, true);
			}

			// 주문번호로 보내면서 완전조회 후 다시 필터링함.
			if (m_dtTable != null) {
				if (m_dtTable.Rows.Count > 0) {
                    // The order number is applied again as a prefix match on OrderCode. Single
                    // quotes are doubled for the filter expression, so A'1 becomes A''1.
                    if (!_sOrderNum.Equals(string.Empty))
                    {   // 찾을 주문번호가 있을 경우 다시 필터링.
                        var _drResults = m_dtTable.Select("OrderCode LIKE '" + _sOrderNum.Replace("'", "''") + "%'");
                        // Clone copies only the schema. Each matching row is copied by value
                        // through ItemArray into the new table, which then replaces m_dtTable. The
                        // same copy pattern repeats for each filter below.
                        var _dtTemp = m_dtTable.Clone();
                        foreach (var drRow in _drResults)
                        {
                            var _dtNewRow = _dtTemp.NewRow();
                            _dtNewRow.ItemArray = drRow.ItemArray;
                            _dtTemp.Rows.Add(_dtNewRow);
                        }
                        m_dtTable = _dtTemp;
                    }
                    
                    // 주문처리상태검색 기능
                    if(cmbOrdProcess.SelectedIndex > 0)
                    {
                        string _sProcessType = string.Empty;
                        // Index 1 keeps the eight normal-flow states, the same list
                        // GetPlayAutoTableValid accepts for posting. Index 2 keeps the cancel,
                        // return, exchange and hold states.
                        switch (cmbOrdProcess.SelectedIndex)
                        {
                            case 1: _sProcessType = @"('신규주문', '송장출력', '송장입력', '출고', '배송중', '수취확인', '정산완료', '주문확인')"; break;
                            case 2: _sProcessType = @"('취소', '취소마감', '반품요청', '반품마감', '교환요청', '교환마감', '보류')"; break;
                        }

                        // The chosen state list goes straight into an IN filter on OrderState.
                        var _drResults = m_dtTable.Select("OrderState IN " + _sProcessType);
                        var _dtTemp = m_dtTable.Clone();
                        foreach (var drRow in _drResults)
                        {
                            var _dtNewRow = _dtTemp.NewRow();
                            _dtNewRow.ItemArray = drRow.ItemArray;
                            _dtTemp.Rows.Add(_dtNewRow);
                        }
                        m_dtTable = _dtTemp;
                    }

                    // 라디오버튼에 따른 배송일조회도 사용한다면
                    if (cmbDateType.SelectedIndex == 2)
                    {
                        // Delivery-date mode compares SendDate as text against the picker dates
                        // with start and end times appended.
                        var _drResults = m_dtTable.Select("SendDate >= '" + dtpDate.Text1 + " 00:00:00' " +
                                                        "AND SendDate <= '" + dtpDate.Text2 + "23:59:59'");
                        var _dtTemp = m_dtTable.Clone();
                        foreach (var drRow in _drResults)
                        {
                            var _dtNewRow = _dtTemp.NewRow();
                            _dtNewRow.ItemArray = drRow.ItemArray;
                            _dtTemp.Rows.Add(_dtNewRow);
                        }
                        m_dtTable = _dtTemp;
                    }

                    // The wait dialog stays open through the link lookups and the processed-state
                    // filter, and is closed at the end of this block.
                    WaitDialog _waitDlg = new WaitDialog(this.Owner, "플레이오토 주문자료 조회중...");

                    // 성능을 위해 한 번만 DB 조회
                    DataTable dtSale, dtOrd;
                    // Both link tables are read once for all order codes in the result. The
                    // per-row checks below then only filter in memory, instead of running two
                    // queries per row.
                    PreloadSyncData(out dtSale, out dtOrd);

                    // Each row gets sale_trans and order_trans. When a link exists, the row also
                    // gets sale_midx or ord_midx, which the posting and delete paths test for
                    // empty.
                    for (int i = 0; i < m_dtTable.Rows.Count; i++) {
                        DataRow _rRow = m_dtTable.Rows[i];
                        CheckSyncMain(_rRow, dtSale, dtOrd);
                    }

                    // Accepting changes leaves the filled status columns as unmodified data.
                    m_dtTable.AcceptChanges();

                    // 처리상태추가에 따른 조건검색
                    if (cmbTrans.SelectedIndex > 0)
                    {
                        string _sTransType = String.Empty;
                        // Filters on the columns just filled. Index 1 keeps rows linked as a sale
                        // or an order, and index 2 keeps rows linked as neither.
                        switch (cmbTrans.SelectedIndex)
                        {
                            case 1: _sTransType = "sale_trans = '처리' or order_trans = '처리'"; break;
                            case 2: _sTransType = "sale_trans = '미처리' and order_trans = '미처리'"; break;
                        }

                        var _drResults = m_dtTable.Select(_sTransType);
                        var _dtTemp = m_dtTable.Clone();
                        foreach (var drRow in _drResults)
                        {
                            var _dtNewRow = _dtTemp.NewRow();
                            _dtNewRow.ItemArray = drRow.ItemArray;
                            _dtTemp.Rows.Add(_dtNewRow);
                        }
                        m_dtTable = _dtTemp;
                    }

                    _waitDlg.Close();
                }
            }
			else {
				// A null fetch means the search failed or matched nothing. m_dtTable is now null
				// while the grid still shows its earlier rows, so TransValid and the other checks
				// refuse to post them.
				MessageBox.Show("해당하는 검색조건의 주문정보가 없거나, 쇼핑몰ID가 잘못입력 되었을 수 있습니다! " +
								" 현재화면 상단 검색조건 또는 [환경설정]-[1-10.플레이오토 설정]-[쇼핑몰ID]에 쇼핑몰 ID가 등록되어 있는지 확인하세요.",
								@"조회실패");
				return;
			}

			// A table emptied by the filters is still bound, so the grid shows no rows and no
			// message appears.
			dataGrid1.ItemsSource = m_dtTable;
		}

		/// <summary>
		/// 비교테이블의 메인 체크함수
		/// </summary>
		/// <param name="_nRow">대상행</param>
		private void CheckSyncMain(DataRow _nRow, DataTable dtSale, DataTable dtOrd) {
			// Runs the sale check and then the order check. Each matches on the order code plus
			// the row's number.
			CheckSyncSale(_nRow, dtSale);           // 매출넘김 여부를 체크
			CheckSyncOrd(_nRow, dtOrd);             // 주문넘김 여부를 체크 
		}

        /// <summary>
        /// 비교 테이블의 schema을 반환
        /// </summary>
        /// <returns>비교 테이블의 schema</returns>
        private DataTable GetPlayAutoSaleOrdTable() {
            // Three columns with no type set, used to hold the sale link rows and the order link
            // rows loaded by PreloadSyncData.
            return new DataTable { Columns = { "midx", "order_id", "dbnumber" } };
        }

        /// <summary>
        /// 대상 PT 키에 대해 매출/주문 동기화 자료를 한 번에 로드
        /// </summary>
        /// <param name="dtSale">매출 동기화 자료</param>
        /// <param name="dtOrd">주문 동기화 자료</param>
        private void PreloadSyncData(out DataTable dtSale, out DataTable dtOrd) {
            // Both outputs stay null when there are no rows. CheckSyncSale and CheckSyncOrd then
            // return without touching the row.
            dtSale = null;
            dtOrd = null;

            if (m_dtTable == null || m_dtTable.Rows.Count == 0) {
                return;
            }

            // Distinct, escaped and quoted order codes ready for an SQL IN list. For example codes
            // A1, A1 and B2 give 'A1' and 'B2'.
            var _lOrder_ids = m_dtTable.Rows
                .Cast<DataRow>()
                .Select(r => $"'{GMod.CnvSQLData(r["OrderCode"].ToString(), false)}'")
                .Distinct()
                .ToList();

            dtSale = GetPlayAutoSaleOrdTable().Copy();
            dtOrd = GetPlayAutoSaleOrdTable().Copy();

            // SQL IN 제한을 넘지 않기 위해 청크 방식으로 쿼리
            int chunkSize = 10000;
            // Codes go in chunks of 10,000 per IN list. For example 25,000 codes give three rounds
            // of 10,000, 10,000 and 5,000, each with one sale query and one order query.
            for (int i = 0; i < _lOrder_ids.Count; i += chunkSize) {
                List<string> _l_id = _lOrder_ids.Skip(i).Take(chunkSize).ToList();
                string _sIdList = string.Join(",", _l_id);

                // (매출 조회)
                string _sSQL = $@"SELECT a.midx, a.order_id, a.dbnumber FROM `playauto_sale_m` AS a
                    LEFT JOIN playauto_key AS b ON a.pt_kcode=b.code
                    WHERE a.order_id IN ({_sIdList}) AND b.ocode = {GVar.LoginUser.OfficeCode}";

                // The join on playauto_key limits links to keys of the login office, so a link
                // made under another office's key does not mark the order as processed here.
                DataTable _dtSale = GVar.Db.GetDataTable(_sSQL);

                if (_dtSale != null) {
                    foreach (DataRow _nRow  in _dtSale.Rows) {
                        // ImportRow appends each chunk's rows to the one combined table that
                        // CheckSyncSale filters.
                        dtSale.ImportRow(_nRow);
                    }
                }

                // (주문 조회)
                _sSQL = $@"SELECT a.midx, a.order_id, a.dbnumber FROM `playauto_ord_m` AS a
                    LEFT JOIN playauto_key AS b ON a.pt_kcode=b.code
                    WHERE a.order_id IN ({_sIdList}) AND b.ocode = { GVar.LoginUser.OfficeCode}";


                // Order link rows for the same chunk, limited to the same office.
                DataTable _dtOrd = GVar.Db.GetDataTable(_sSQL);

                if (_dtOrd != null) {
                    foreach (DataRow _nRow in _dtOrd.Rows) {
                        dtOrd.ImportRow(_nRow);
                    }
                }
            }
        }

        /// <summary>
        /// 매출 동기화 여부 체크
        /// </summary>
        /// <param name="_nRow">대상행</param>
        /// <param name="dtSale">매출 동기화 자료</param>
        private void CheckSyncSale(DataRow _nRow, DataTable dtSale) {
			try {
                if (dtSale == null) {
                    return;
                }

				// A grid row counts as posted to sales when a link row has the same order_id and
				// the same dbnumber, which is the row's number column. The order code alone is not
				// enough, because one order code can cover several numbered lines.
				var _sOrderCode = _nRow["OrderCode"].ToString();
				var _sNumber = _nRow["number"].ToString();

				// (2) 중복체크 (2.매출)
				var _drSale = dtSale.Select("order_id='" + _sOrderCode.Replace("'", "''") + "' AND dbnumber='" + _sNumber.Replace("'", "''") + "'");
				// Only the first matching link's midx is kept. SaleDel later uses it to find the
				// slip, and TransValid treats any non-empty value as already posted.
				if (_drSale != null && _drSale.Length != 0) {
					_nRow["sale_midx"] = _drSale[0]["midx"].ToString();
					_nRow["sale_trans"] = "처리";
				}
				else { _nRow["sale_trans"] = "미처리"; }
			}
			catch (System.Exception ex) { MessageBox.Show(ex.Message); }
		}

		/// <summary>
		/// 주문 동기화 여부 체크
		/// </summary>
		/// <param name="_nRow">대상행</param>
		/// <param name="dtOrd">주문 동기화 자료</param>
		private void CheckSyncOrd(DataRow _nRow, DataTable dtOrd) {
			try {
                if (dtOrd == null) {
                    return;
                }

				// Same match as CheckSyncSale, run against the order link rows to fill ord_midx
				// and order_trans.
				var _sOrderCode = _nRow["OrderCode"].ToString();
				var _sNumber = _nRow["number"].ToString();

				// (3) 중복체크 (3.주문)
				var drOrd = dtOrd.Select("order_id='" + _sOrderCode.Replace("'", "''") + "' AND dbnumber='" + _sNumber.Replace("'", "''") + "'");
				if (drOrd != null && drOrd.Length != 0) {
					_nRow["ord_midx"] = drOrd[0]["midx"].ToString();
					_nRow["order_trans"] = "처리";
				}
				else { _nRow["order_trans"] = "미처리"; }

			}
			catch (System.Exception ex) { MessageBox.Show(ex.Message); }
		}

        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e) {
            // Only a left-button double click opens the detail window.
            if (e.ChangedButton != MouseButton.Left) {
                return;
            }

            ViewOrdDetail();
        }

        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e) {
            if (e.Key != Key.Return) {
                return;
            }

            ViewOrdDetail();
        }

        private void ViewOrdDetail() {
            // A negative handle means no data row has focus, for example a group row or an empty
            // grid.
            if (dataGrid1.View.FocusedRowHandle < 0) {
                MessageBox.Show("상세내역을 볼 주문자료를 먼저 선택하여 주십시오.", "확인");
                return;
            }

            DataRow nRow = (dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView).Row;

            // The detail window gets the row's Number and the current key as text.
            var _PlayAutoOrderSaveWindow = new PlayAutoOrderSaveWindow {
                Owner = this.Owner,
                m_sOrdNo = nRow["Number"].ToString(),
                m_PlayAutoKey = m_PlayAutoKey.ToString(),
            };

            _PlayAutoOrderSaveWindow.ShowDialog();
        }

        private void cmbPlayAuto_Key_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // Events with no removed item are skipped, which ignores the first selection made
            // while the combo is filled.
            if (e.RemovedItems.Count == 0) {
                return;
            }

            // A new site selection rebuilds m_sSite_Info. The old result is then disposed and
            // unbound, so rows fetched for another site cannot be posted under the new selection.
            SetSiteInfoSetting();

            if (m_dtTable != null) {
                m_dtTable.Dispose();
            }
            m_dtTable = null;
            dataGrid1.ItemsSource = m_dtTable;
        }

        private void cmbDateType_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (e.RemovedItems.Count == 0) {
                return;
            }

            // The date-type choice is saved at once under the key InitControls reads.
            m_cfgForm.SetValue("고도몰5날짜Type", cmbDateType.SelectedIndex.ToString());
        }

        private void txtOrderNo_KeyDown(object sender, KeyEventArgs e) {
            // Return runs a query. If that left no table, focus goes back to this box so the user
            // can edit the order number and try again.
            if (e.Key == Key.Return) {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
                if (m_dtTable == null) {
                    txtOrderNo.Focus();
                    return;
                }
            }
        }
        private void txtCount_KeyDown(object sender, KeyEventArgs e) {
            // Same Return behaviour as the order-number box, for the count box.
            if (e.Key == Key.Return) {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
                if (m_dtTable == null) {
                    txtCount.Focus();
                    return;
                }
            }
        }

        /// <summary>
        /// A status change runs the query again at once, through the button's click event.
        /// </summary>
        private void cmbOrderStatus_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (e.RemovedItems.Count == 0) {
                return;
            }

            btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }

        private void cmbOrderChannel_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (e.RemovedItems.Count == 0) {
                return;
            }

            btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }

        private void cmbSearchType_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (e.RemovedItems.Count == 0) {
                return;
            }

            // Keyword 값이 있으면 조회
            if (txtSearchKeyword.Text != "") {
                btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
            }
        }

        private void txtSearchKeyword_KeyDown(object sender, KeyEventArgs e) {
            // Same Return behaviour as the other search boxes, for the keyword box.
            if (e.Key == Key.Return) {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
                if (m_dtTable == null) {
                    txtSearchKeyword.Focus();
                    return;
                }
            }
        }

        private void expander1_Collapsed(object sender, RoutedEventArgs e) {
            // The expander state is saved on collapse and on expand, so the next open restores it.
            m_cfgForm.SetValue("expander1", expander1.IsExpanded.ToString());
        }

        private void expander1_Expanded(object sender, RoutedEventArgs e) {
            m_cfgForm.SetValue("expander1", expander1.IsExpanded.ToString());
        }
        #endregion

        #region ★★★ Private Method (3) - Sync
        /// <summary>
		/// 매출넘김
		/// </summary>
		private void btnSaleLink_Click(object sender, RoutedEventArgs e) {
            // With the fee-as-line option on and no fee product mapped, posting stops unless the
            // arbitrary-product option is on, or the option window closes with OK and a new
            // mapping that is then stored.
            if (m_cfgForm.GetValue("플레이오토_배송비전표처리여부", "0") == "0")
            {
                if (m_sPcode_Delivery == -1 || m_sPname_Delivery == "")
                {
                    if (m_cfgForm.GetValue("플레이오토_배송비임의상품처리여부", "False") == "False")
                    {
                        MessageBox.Show("배송비가 매핑되지 않았습니다. 화면상단 [설정]에서 배송비 매핑등록을 하거나, [배송비 임의상품으로 처리]옵션을 설정하세요. ", Properties.Resources.Str01052);
                        var frm = new PlayAutoOrderOptionWindow(m_cfgForm);
                        frm.Owner = this.Owner;
                        frm.sRetPcode = m_sPcode_Delivery;
                        frm.sRetPname = m_sPname_Delivery;
                        frm.m_PlayAutoKey = m_PlayAutoKey;

                        var bRet = frm.ShowDialog();
                        if (bRet != true)
                        {
                            return;
                        }

                        m_sPcode_Delivery = frm.sRetPcode;
                        m_sPname_Delivery = frm.sRetPname;
                    }
                }
            }

            // Trans with its default argument posts to sales.
            Trans();
		}
		/// <summary>
		/// 주문넘김
		/// </summary>
		private void btnOrderLink_Click(object sender, RoutedEventArgs e) {
            // Same delivery-fee guard as the sale button, before the order path starts.
            if (m_cfgForm.GetValue("플레이오토_배송비전표처리여부", "0") == "0")
            {
                if (m_sPcode_Delivery == -1 || m_sPname_Delivery == "")
                {
                    if (m_cfgForm.GetValue("플레이오토_배송비임의상품처리여부", "False") == "False")
                    {
                        MessageBox.Show("배송비가 매핑되지 않았습니다. 화면상단 [설정]에서 배송비 매핑등록을 하거나, [배송비 임의상품으로 처리]옵션을 설정하세요. ", Properties.Resources.Str01052);
                        var frm = new PlayAutoOrderOptionWindow(m_cfgForm);
                        frm.Owner = this.Owner;
                        frm.sRetPcode = m_sPcode_Delivery;
                        frm.sRetPname = m_sPname_Delivery;
                        frm.m_PlayAutoKey = m_PlayAutoKey;

                        var bRet = frm.ShowDialog();
                        if (bRet != true)
                        {
                            return;
                        }

                        m_sPcode_Delivery = frm.sRetPcode;
                        m_sPname_Delivery = frm.sRetPname;
                    }
                }
            }

            // false selects the sales-order path in Trans and Trans_Main.
            Trans(false);
		}
		/// <summary>
		/// 송장가져오기
		/// </summary>
		private void btnDelivery_Click(object sender, RoutedEventArgs e) {
			// Invoice import needs INPUT permission. Without it nothing happens beyond the check's
			// own handling.
			if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT, false, true, true)) return;
			TransDelivery();
		}
        /// <summary>
        /// 환경설정
        /// </summary>
        private void btnOption_Click(object sender, RoutedEventArgs e) {
			// The option window edits the form config and the fee product. The fee fields are
			// updated only when it closes with OK.
			var frm = new PlayAutoOrderOptionWindow(m_cfgForm);
			frm.Owner = this.Owner;
			frm.sRetPcode = m_sPcode_Delivery;
			frm.sRetPname = m_sPname_Delivery;
			frm.m_PlayAutoKey = m_PlayAutoKey;

			var bRet = frm.ShowDialog();
			if (bRet == true) {
                m_sPcode_Delivery = frm.sRetPcode;
                m_sPname_Delivery = frm.sRetPname;
            }

			InitFormConfig();
		}

		/// <summary>
		/// Config 초기화.
		/// </summary>
		private void InitFormConfig() {

		}

		/// <summary>
        /// 매출/주문 넘김 처리 메인 함수
        /// </summary>
        /// <param name="_bSaleYn">매출(true) | 주문(false)</param>
		private void Trans(bool _bSaleYn = true) {
			// Errors from the previous run are cleared, so the final dialog shows this run only.
			m_dtTable_Err.Clear();

			// Stops when there is no table, no selection, or when every selected row is already
			// linked.
			if (!TransValid()) return;

			string _sMsg;
			if (_bSaleYn)
			{
				_sMsg = "정말 선택한 주문자료를 천년매출로 처리하시겠습니까?\n\n이미 넘기 자료는 건너뜁니다";
			}
			else
			{
				_sMsg = "정말 선택한 주문자료를 천년주문으로 처리하시겠습니까?\n\n이미 넘기 자료는 건너뜁니다";
			}
			// The question's default answer is No, so a stray Enter does not start posting.
			if (MsgBox.ShowYesNo(_sMsg, "주문처리", false) == MessageBoxResult.No) return;

            // 상품매핑 누락 체크 및 매핑창
            DataTable dtResult = null;
            // ToTable(true) removes duplicate rows. Two selected orders with the same unmapped
            // product and option therefore give a single row in the mapping window.
            dtResult = OrderProdMapingCheck().DefaultView.ToTable(true);
            if (dtResult != null) {
                if (dtResult.Rows.Count > 0) {
                    // The mapping window lists the unmapped products. Any result other than OK
                    // cancels the whole run before any slip is written.
                    var _PlayAutoOrderMapping = new PlayAutoOrderMapping {
                        Owner = this.Owner,
                        m_dtTable = dtResult,
                        m_PlayAutoKey = m_PlayAutoKey,
                    };

                    var _isOpen = _PlayAutoOrderMapping.ShowDialog();
                    if (_isOpen != true) {
                        return;
                    }
                }
            }

            // Type 1 maps customers per recipient. Missing recipient mappings are collected and
            // offered in their own window first, and cancelling it stops the run.
            if (m_cfgForm.GetValue("플레이오토_거래처매핑타입", "0") == "1")
            {
                // 쇼핑몰주문자/고객연락처 매핑 누락 체크 및 매핑창
                dtResult = null;
                dtResult = OrderCustMapingCheck().DefaultView.ToTable(true);
                if (dtResult != null) {
                    if (dtResult.Rows.Count > 0) {
                        var _PlayAutoCustMappingWindow = new CallaVel.PlayAutoCustMappingWindow {
                            Owner = this.Owner,
                            m_dtTable = dtResult,
                            m_PlayAutoKey = m_PlayAutoKey,
                        };

                        var _isOpen = _PlayAutoCustMappingWindow.ShowDialog();
                        if (_isOpen != true) {
                            return;
                        }
                    }
                }
            }

			// The dialog supplies the target date, the date mode and the storehouse. m_bOrdYn
			// switches it to order mode, and m_iOcode is whatever the last search or posting left.
			ShopMallOrderToSaleDialog _dialog = new ShopMallOrderToSaleDialog(false, true, true);
			_dialog.Owner = this.Owner;
			if (!_bSaleYn) _dialog.m_bOrdYn = true;
			_dialog.m_iOcode = m_iOcode;
			var _psResult = _dialog.ShowDialog();
			if (_psResult != true) return;

			DateTime _destDate = _dialog.ResultDate;
			int _iDateType = _dialog.ResultDateType;
			int _iStorehouseCode = _dialog.ResultStorehouseCode;

			// The progress maximum is the number of selected rows, while only unposted rows move
			// it forward.
			var _dCount = double.Parse(dataGrid1.SelectedItems.Count.ToString());
			int _iSuccessCount = 0;
			int _iSelectCount = 0;
			ProgressDialog _pDlg = new ProgressDialog();
			_pDlg.Show(this.Owner, "주문자료처리중...", _dCount);

            if (dataGrid1.SelectedItems.Count > 0) {
                foreach (var item in dataGrid1.SelectedItems) {
                    System.Data.DataRow _nRow = (item as System.Data.DataRowView).Row;
                    // Rows already linked as a sale or an order are skipped. _iSelectCount counts
                    // only the rows actually tried, and that count appears in the summary.
                    if (_nRow["sale_midx"].ToString() == "" && _nRow["ord_midx"].ToString() == "") {
                        _pDlg.Increase();
                        _iSelectCount++;
                        if (Trans_Main(_nRow, _destDate, _iDateType, _iStorehouseCode, _bSaleYn)) {
                            _iSuccessCount++;
                        }
                    }
                }
            }

			_pDlg.Close();

			// Any error row opens the error list instead of the short message. This includes
			// detail lines skipped inside an order that still posted.
			if (m_dtTable_Err != null) {
				if (m_dtTable_Err.Rows.Count > 0) {
					ShowErrDataTable("※ 처리대상 " + _iSelectCount.ToString() + "건 중 " + _iSuccessCount.ToString() + "건 성공");
				}
				else {
					FloatMsg.Show("※ 처리대상 " + _iSelectCount.ToString() + "건 중 " + _iSuccessCount.ToString() + "건 성공", this, false, 1000);
				}
			}
			else {
				FloatMsg.Show("※ 처리대상 " + _iSelectCount.ToString() + "건 중 " + _iSuccessCount.ToString() + "건 성공", this, false, 1000);
			}

			dataGrid1.Focus();
		}

        /// <summary>
        /// [매출넘김/주문넘김] TransValidation 체크
        /// </summary>
        /// <returns>유효성 체크결과</returns>
		private bool TransValid() {
			int iCount = 0;
            if (m_dtTable == null) {
				MessageBox.Show("검색된 주문자료가 없습니다.", Properties.Resources.Str01055);
				return false;
			}
            if (dataGrid1.SelectedItems.Count == 0) {
				MessageBox.Show("[매출/주문 넘김] 처리할 주문자료가 없습니다.", Properties.Resources.Str01055);
				return false;
			}

			iCount = 0;
            if (dataGrid1.SelectedItems.Count > 0) {
                foreach (var item in dataGrid1.SelectedItems) {
                    System.Data.DataRow _nRow = (item as System.Data.DataRowView).Row;
                    // Counts selected rows linked neither as a sale nor as an order. A count of
                    // zero stops posting with a message.
                    if (_nRow["sale_midx"].ToString() == "" && _nRow["ord_midx"].ToString() == "") {
                        iCount++;
                    }
                }
            }
			if (iCount == 0) {
				MessageBox.Show("매출/주문으로 처리할 자료가 없습니다.", Properties.Resources.Str01055);
				return false;
			}

			return true;
		}

        /// <summary>
        /// 매출/주문 자료 Insert
        /// </summary>
        /// <param name="_nRow">DataGridRow</param>
        /// <param name="_destDate">대상날짜</param>
        /// <param name="_iDateType">대상날짜 선택자</param>
        /// <param name="_scode">대상창고</param>
        /// <param name="_bSaleYn">매출(true)/주문(false) 변수</param>
        /// <returns>처리결과</returns>
		private bool Trans_Main(DataRow _nRow, DateTime _destDate, int _iDateType
			, int _scode, bool _bSaleYn = true) {
			DataRow _nDataRow_Cust = null;

            // Type 0, the default, finds the customer by site code and site id. Otherwise the
            // customer is found by recipient name and phone under the current key.
            if (m_cfgForm.GetValue("플레이오토_거래처매핑타입", "0") == "0")
            {
                _nDataRow_Cust = GetPlayAuto_Cust(_nRow);
            }
            else
            {
                _nDataRow_Cust = GetPlayAuto_Order(_nRow);
            }

			// Without a unique customer match only this row fails and is logged. The loop in the
			// caller goes on with the next row.
			if (_nDataRow_Cust == null) {
				SetErrDataTable(_nRow, "주문자: [" + _nRow["orderName"].ToString() + "]에 대한 거래처정보를 가져오지 못했습니다.");
				return false;
			}

			// m_iOcode is overwritten for each row, and ExportToSaleMaster and ExportToOrdMaster
			// read it for the master's ocode.
			m_iOcode = GMod.ConvertToInt(_nDataRow_Cust["ocode"]);

			// 매출로 넘김
			if (_bSaleYn) {
				// The wait cursor is set back to the arrow on the failure path and on the success
				// path alike.
				this.Cursor = Cursors.Wait;
				if (!TransSaleMain(_nRow, _destDate, _iDateType, _scode, _nDataRow_Cust)) {
					this.Cursor = Cursors.Arrow;
					return false;
				}
				this.Cursor = Cursors.Arrow;
			}
			// 주문으로 넘김
			else {
				this.Cursor = Cursors.Wait;
				// [기본설정]
				if (!TransOrdMain(_nRow, _destDate, _iDateType, _nDataRow_Cust)) {
					this.Cursor = Cursors.Arrow;
					return false;
				}
				this.Cursor = Cursors.Arrow;
			}

			return true;
		}
        /// <summary>
        /// 매출로 넘김
        /// </summary>
        private bool TransSaleMain(DataRow _nRow, DateTime _destDate, int _IDateType
            , int _sCode
			, DataRow _nRow_Cust) {
            int _saleSeq = 0;               // 매출상세 Seq
			int _iSaleKey = -1;
			DataTable dtTable = null;
			DateTime _tempDate;
			// Date mode 0 uses the date picked in the dialog. Any other mode uses the order's own
			// orderdate for the slip, prices and receipt.
			if (_IDateType == 0) {
				_tempDate = _destDate;
			}
			else {
				_tempDate = System.Convert.ToDateTime(_nRow["orderdate"]);
			}

			// 테이블 행이 존재하는지와 유효성을 체크+리턴
			if (!GetPlayAutoTableValid(_nRow, _nRow_Cust, _tempDate, out dtTable)) {
				return false;           //주문자료를 처리할 상태가 아님.
			}

			// 영수증 테이블 Load
			LoadDataReceipt();

            // The receive template has just been reloaded so SaveRecv can copy it after the slip
            // is complete. The master row below comes from an empty table with the sale master
            // schema.
            DataRow _nRow_Sale = null;  // 전표 DataRow
            TableBase dbSaleMst = new SaleMstTable(GVar.Db, BizMode.SALE);      // 매출전표(Master)
            DataTable dtSaleMstTable = GVar.Db.GetEmptyDataTable(dbSaleMst.TableName);     // 테이블스키마 복사 & 테이블 구조 생성
            _nRow_Sale = dbSaleMst.GetNewRow(dtSaleMstTable);                  // 마스터테이블 Insert 준비
            
            // 매출전표 마스터 Insert
            _iSaleKey = ExportToSaleMaster(dbSaleMst, _nRow_Sale, _nRow, _tempDate, _nRow_Cust["ccode"].ToString());
            // Insert 실패시 Return false;
			if (_iSaleKey == -1) {
				// A failed master insert means no slip exists, so the row is only logged and
				// nothing needs to be rolled back.
				SetErrDataTable(_nRow, "주문번호: [" + _nRow["orderCode"].ToString() + "]자료 매출처리시 오류발생!");
				return false;
			}

            TableBase dbSaleDet = null;         // 매출전표상세(Detail)
			DataTable dtSaleDetTable = null;

			// Detail rows are built on their own empty table and inserted against the master row.
			dbSaleDet = new SaleDetTable(GVar.Db, BizMode.SALE);   // 매출전표상세(Detail)
			dtSaleDetTable = GVar.Db.GetEmptyDataTable(dbSaleDet.TableName);

			// 매출전표 상세 Insert
            for (int i = 0; i < dtTable.Rows.Count; i++) {
				DataRow _nRow_SLD = dtTable.Rows[i];
                if (_nRow_SLD["detail_pcode"].ToString() != "") {
                    _saleSeq++;
                    System.Data.DataRow _nRowSaleDet = dbSaleDet.GetNewRow(dtSaleDetTable);

					// Insert 실패시 Return false;
					if (!ExportToSaleDetail(_saleSeq, _nRow_SLD, _nRowSaleDet, _nRow_Sale, dbSaleDet, _sCode, _nRow_Cust, _tempDate)) {
						// A failed detail removes the details already written and the master, and
						// drops any link row, before returning false.
						SetErrDataTable(_nRow, "주문번호: [" + _nRow["orderCode"].ToString() + "]자료 매출처리시 오류발생!");

                        // 생성된 매출매핑 전표 삭제.
                        SaleDelRollBack(_nRow, _iSaleKey);
                        return false;
					}
				}
			}

            // 배송비상품 등록 체크 (옵션)
            if (m_cfgForm.GetValue("플레이오토_배송비전표처리여부", "0") == "0") 
            {
                // The fee is read from the first detail line. When it is above 0 it becomes a
                // quantity-1 detail line after the product lines.
                if (GMod.ConvertToDouble(dtTable.Rows[0]["delivprice"].ToString()) > 0)
                {
                    // A mapped fee product is used first. Otherwise, with the arbitrary-product
                    // option on, product code 1 is written under a fixed fee name.
                    if (m_sPcode_Delivery > 0)
                    {
                        _saleSeq++;
                        System.Data.DataRow _nRowSaleDet = dbSaleDet.GetNewRow(dtSaleDetTable);

                        // Insert 실패시 Return false;
                        if (!ExportToSaleDetail_Etc(_saleSeq, dtTable.Rows[0], _nRowSaleDet, _nRow_Sale, dbSaleDet, _sCode, m_sPcode_Delivery, m_sPname_Delivery, GMod.ConvertToDouble(dtTable.Rows[0]["delivprice"].ToString()), _nRow_Cust))
                        {
                            SetErrDataTable(_nRow, "주문번호: [" + _nRow["orderNo"].ToString() + "]자료 매출처리시 오류발생!");

                            // 생성된 매출매핑 전표 삭제.
                            SaleDelRollBack(_nRow, _iSaleKey);
                            return false;
                        }
                    }
                    else
                    {
                        if (m_cfgForm.GetValue("플레이오토_배송비임의상품처리여부", "False") == "True")
                        {
                            _saleSeq++;
                            System.Data.DataRow _nRowSaleDet = dbSaleDet.GetNewRow(dtSaleDetTable);

                            // Insert 실패시 Return false;
                            if (!ExportToSaleDetail_Etc(_saleSeq, dtTable.Rows[0], _nRowSaleDet, _nRow_Sale, dbSaleDet, _sCode, 1, "배송비", GMod.ConvertToDouble(dtTable.Rows[0]["delivprice"].ToString()), _nRow_Cust))
                            {
                                SetErrDataTable(_nRow, "주문번호: [" + _nRow["orderNo"].ToString() + "]자료 매출처리시 오류발생!");

                                // 생성된 매출매핑 전표 삭제.
                                SaleDelRollBack(_nRow, _iSaleKey);
                                return false;
                            }
                        }
                        else
                        {
                            // With neither available the user is asked to map one. Cancel rolls
                            // the slip back. OK stores the mapping for later orders, and this slip
                            // goes on without a fee line.
                            MessageBox.Show("배송비가 매핑되지 않았습니다. 화면상단 [설정]에서 배송비 매핑등록을 하거나, [배송비 임의상품으로 처리]옵션을 설정하세요. ", Properties.Resources.Str01052);
                            var frm = new PlayAutoOrderOptionWindow(m_cfgForm);
                            frm.Owner = this.Owner;
                            frm.sRetPcode = m_sPcode_Delivery;
                            frm.sRetPname = m_sPname_Delivery;
                            frm.m_PlayAutoKey = m_PlayAutoKey;
                            var bRet_UI = frm.ShowDialog();
                            if (bRet_UI != true)
                            {
                                // 생성된 매출매핑 전표 삭제.
                                SaleDelRollBack(_nRow, _iSaleKey);
                                return false;
                            }

                            m_sPcode_Delivery = frm.sRetPcode;
                            m_sPname_Delivery = frm.sRetPname;
                        }
                    }
                }
                else
                {
                    // With no fee on the order, a mapped fee product still gets a line, priced at
                    // the order's delivprice of 0 or less.
                    if (m_sPcode_Delivery > 0)
                    {
                        _saleSeq++;
                        System.Data.DataRow _nRowSaleDet = dbSaleDet.GetNewRow(dtSaleDetTable);

                        // Insert 실패시 Return false;
                        if (!ExportToSaleDetail_Etc(_saleSeq, dtTable.Rows[0], _nRowSaleDet, _nRow_Sale, dbSaleDet, _sCode, m_sPcode_Delivery, m_sPname_Delivery, GMod.ConvertToDouble(dtTable.Rows[0]["delivprice"].ToString()), _nRow_Cust))
                        {
                            SetErrDataTable(_nRow, "주문번호: [" + _nRow["orderNo"].ToString() + "]자료 매출처리시 오류발생!");

                            // 생성된 매출매핑 전표 삭제.
                            SaleDelRollBack(_nRow, _iSaleKey);
                            return false;
                        }
                    }
                    else
                    {
                        if (m_cfgForm.GetValue("플레이오토_배송비임의상품처리여부", "False") == "True")
                        {
                            _saleSeq++;
                            System.Data.DataRow _nRowSaleDet = dbSaleDet.GetNewRow(dtSaleDetTable);

                            // Insert 실패시 Return false;
                            if (!ExportToSaleDetail_Etc(_saleSeq, dtTable.Rows[0], _nRowSaleDet, _nRow_Sale, dbSaleDet, _sCode, 1, "배송비", GMod.ConvertToDouble(dtTable.Rows[0]["delivprice"].ToString()), _nRow_Cust))
                            {
                                SetErrDataTable(_nRow, "주문번호: [" + _nRow["orderNo"].ToString() + "]자료 매출처리시 오류발생!");

                                // 생성된 매출매핑 전표 삭제.
                                SaleDelRollBack(_nRow, _iSaleKey);
                                return false;
                            }
                        }
                        else
                        {
                            MessageBox.Show("배송비가 매핑되지 않았습니다. 화면상단 [설정]에서 배송비 매핑등록을 하거나, [배송비 임의상품으로 처리]옵션을 설정하세요. ", Properties.Resources.Str01052);
                            var frm = new PlayAutoOrderOptionWindow(m_cfgForm);
                            frm.Owner = this.Owner;
                            frm.sRetPcode = m_sPcode_Delivery;
                            frm.sRetPname = m_sPname_Delivery;
                            frm.m_PlayAutoKey = m_PlayAutoKey;
                            var bRet_UI = frm.ShowDialog();
                            if (bRet_UI != true)
                            {
                                // 생성된 매출매핑 전표 삭제.
                                SaleDelRollBack(_nRow, _iSaleKey);
                                return false;
                            }

                            m_sPcode_Delivery = frm.sRetPcode;
                            m_sPname_Delivery = frm.sRetPname;
                        }
                    }
                }
            }

			// 영수증생성 -> 영수증 테이블에 Add
			SaveRecv(_iSaleKey, _nRow, _tempDate, _nRow_Cust, GVar.LoginUser.UserCode);

            // The link row records the slip, so later searches show the order as posted. It also
            // marks the grid row in place.
            InsertPlayAutoSale(_nRow_Sale, _nRow);

            return true;
        }

        /// <summary>
        /// (1) 플레이오토 데이타를 가져와서 매출전표 마스터 대한 Insert
        /// </summary>
        /// <param name="_dbMst">대상전표 인터페이스</param>
        /// <param name="dtSaleMst">_dbMst.GetNewRow() 함수호출을 통해 반환된 매출 전표 DataRow</param>
        /// <param name="_nRow_Sale">[참조] 매출전표 DataRow</param>
        /// <param name="_destDate">대상날짜</param>
        /// <param name="_sCCode">대상코드</param>
        /// <returns>성공시 전표번호, 실패시 -1 리턴</returns>
        private int ExportToSaleMaster(TableBase _dbMst, DataRow _dtRowMst, DataRow _nRow_Sale, DateTime _destDate, string _sCCode) {
            // 매출 마스터 테이블 편집
            _dtRowMst["dealdate"] = _destDate;
            // The customer comes from the mapping row, and ocode from the value Trans_Main set for
            // this row.
            _dtRowMst["ccode"] = _sCCode;
            _dtRowMst["ocode"] = m_iOcode;
            _dtRowMst["input_type"] = DataInputPath.ORDER_EXPORT;
            string _remarks = string.Empty;
            // The invoice number goes into the remarks only when the option is on and senderno is
            // not empty.
            if (bool.Parse(m_cfgForm.GetValue("플레이오토_전표비고에송장번호입력", "False"))
                && _nRow_Sale["senderno"].ToString() != string.Empty)  // 전표에 비고입력이 customizing 되어있으면 
            {
                _remarks = "송장번호:" + _nRow_Sale["senderno"].ToString();
            }
            _dtRowMst["remarks"] = _remarks;
            _dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowMst["data_updater"] = GVar.LoginUser.UserCode;

            // A validation message, when there is one, is kept in the error list. Nothing is
            // inserted and -1 is returned.
            if (!_dbMst.IsValidInput(SaveMode.ADDNEW, _dtRowMst)) {
                if (_dbMst.LastInvalidErrMessage != string.Empty)
                    SetErrDataTable(_nRow_Sale, "주문자 : [" + _nRow_Sale["orderName"].ToString() + "] 매출등록시 유효성점검실패[" + _dbMst.LastInvalidErrMessage + "]");
            else
                SetErrDataTable(_nRow_Sale, "주문자 : [" + _nRow_Sale["orderName"].ToString() + "] 매출등록시 유효성점검실패");
				return -1;
			}
			if (!_dbMst.InsertRow(_dtRowMst, true)) {
				return -1;
			}
			// midx is read back from the row after InsertRow. The caller uses it for the detail
			// rows, the receipt and the link.
			return (int)_dtRowMst["midx"];
		}

        /// <summary>
        /// (2) 플레이오토의 주문자료를 가져와서 매출전표 상세에 대한 Insert
        /// </summary>
        /// <param name="_saleSeq">매출상세DT SEQ 번호</param>
        /// <param name="_nRow">대상 주문Row</param>
        /// <param name="_dtRowSaleDet">_dbSaleMst.GetNewRow() 함수호출을 통해 반환된 매출 전표Detail DataRow</param>  
        /// <param name="_dtRowSaleMst">[참조] 매출전표Master DataRow</param>
        /// <param name="_dbSaleDet">매출건대상</param>
        /// <param name="_scode">대상창고</param>
        /// <param name="_nRow_Cust">거래처Row</param>
        /// <param name="_destDate">대상날짜</param>
        /// <returns>성공여부</returns>
        private bool ExportToSaleDetail(int _saleSeq, DataRow _nRow, DataRow _dtRowSaleDet , DataRow _dtRowSaleMst, TableBase _dbSaleDet
			, int _scode, DataRow _nRow_Cust, DateTime _destDate) {
			double _dSupAmt, _dVat, _dAmount, _dDc;
			double _dPrice = 0;
			double _dCount = 0;
			double _dTotAmt = 0;
			string _remarks = String.Empty;
			// Quantity of the line, used for the price, the amounts and the box split.
			_dCount = double.Parse(_nRow["Count"].ToString());
            
			double _dBox = 0;
			double _dBowl = 0;
			double _dPce = 0;
			int _packQty = 0;
			int _bowlPackQty = 0;

			// 동기화방식 0:원가기준
			if (m_iSyncType == 0) {
                // 원가 = 판매가
				_dPrice = double.Parse(_nRow["Price"].ToString()) / int.Parse(_nRow["count"].ToString());
				_dDc = 0;
				// Rule 0: the unit price is the line amount divided by its count, with no
				// discount. For example Price 30000 and count 3 give 10000 each and a total of
				// 30000.
				_dTotAmt = _dCount * _dPrice - _dDc;

                // The tax type comes from the mapped product's tax_yn. The customer's vattype
                // decides how the call below derives the supply amount and VAT from the total.
                TaxType _taxType = (TaxType)Convert.ToSByte(_nRow["detail_tax_type"]);
                TaxCalculateType _taxCalc = (TaxCalculateType)System.Convert.ToInt32(_nRow_Cust["vattype"]);
				// 금액 부가세 자동계산
				FnPrice.GetPriceAmtVatByTotal(_dTotAmt, _dCount, _taxType, _taxCalc, out _dAmount, out _dSupAmt, out _dVat);
			}
            // 동기화방식 1:고객판매가기준
			else {
                // 상품판매가 조회
                double[] _dPrices = ProductTable.GetAllPrices(GVar.Db, int.Parse(_nRow["detail_pcode"].ToString()), int.Parse(_nRow_Cust["ocode"].ToString()));

                // 거래처네임 가격
                int _iPcode = GMod.ConvertToInt(_nRow["detail_pcode"]);
                int _iCcode = GMod.ConvertToInt(_nRow_Cust["ccode"].ToString());
                int _iOcode = GMod.ConvertToInt(_nRow_Cust["ocode"].ToString());
				// Rule 1: the unit price comes from the customer price lookup, starting from the
				// product's three base prices for the office and the target date.
				_dPrice = FnPrice.GetCustPrice(GVar.Db, _iPcode, _iCcode, BizMode.SALE, _iOcode, _destDate, -1
					, _dPrices[0], _dPrices[1], _dPrices[2]);
				_dDc = 0;
				_dTotAmt = _dCount * _dPrice - _dDc;

                TaxType _taxType = (TaxType)Convert.ToSByte(_nRow["detail_tax_type"]);
                TaxCalculateType _taxCalc = (TaxCalculateType)System.Convert.ToInt32(_nRow_Cust["vattype"]);
				// Quantity times price, rounded to the configured amount decimals with halves
				// going away from zero. For example 2.5 with 0 decimals becomes 3.
				var _val = Math.Round(_dCount * _dPrice, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);

				FnPrice.GetAmtVatTot(_val, _taxType, _taxCalc, out _dSupAmt, out _dVat, out _dTotAmt);

				#region ▶▶▶ ★★★ 할인율 할인금액, 할인단가 계산요청(최초진입자)
				bool _bDcFlag;
				// The discount lookup returns either a new unit price or a discount amount, and
				// _bDcFlag tells which one it is.
				double _DiscountPrice = FnPrice.GetAllDiscount(GVar.Db
					, BizMode.SALE
					, System.Convert.ToDateTime(_dtRowSaleMst["dealdate"]) //기준일자(납품일)
					, _iCcode   //거래처코드
					, _iPcode   //상품코드
					, -1        //매출전표 : 단가번호, 매입전표 : 원가코드, 주문마감이면 0
					, _dCount   //최초변경수량
					, _dPrice   //최초변경단가
					, false
					, _dTotAmt  //세액포함금액 (상품금액 + 부가세)
					, out _bDcFlag //외부 call 한 프로그램에서 단가계산출력필요시 true || false
					);
				// With the flag set, the returned value replaces the price, and the amount, VAT
				// and total are worked out again from the new price.
				if (_bDcFlag) {
					_dPrice = _DiscountPrice; //할인처리된 단가

					// 변경된 단가 적용을 위해 판매금액, 부가세, 세액포함금액을 다시 계산
					_val = Math.Round(_dCount * _dPrice, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
					FnPrice.GetAmtVatTot(_val, _taxType, _taxCalc, out _dSupAmt, out _dVat, out _dTotAmt);
				}
				else {
					// Otherwise the value is a discount amount. A non-zero amount is passed into
					// the calculation and is also stored in dc.
					_dDc = _DiscountPrice; //할인금액
					if (_dDc != 0) //이벤트할인일 경우
					{
						FnPrice.GetAmtVatTot(_val, _taxType, _taxCalc, out _dSupAmt, out _dVat, out _dTotAmt, _dDc);
					}
				}
				#endregion ▲▲▲ ★★★ 할인율 할인금액, 할인단가 계산요청(최초진입자)
			}

			// 박스수량 처리
			_packQty = int.Parse(_nRow["packqty"].ToString());
            // Pack sizes come from the mapped product and split the quantity into box, bowl and
            // piece counts.
            _bowlPackQty = int.Parse(_nRow["bowlpackqty"].ToString());

			// Bowl counts are used only when the bowl unit is enabled. Otherwise bowl_qty stays 0.
			if (GVar.IsBowlUse)
			{
				GMod.CalculateQtyToBox(_dCount, _packQty, _bowlPackQty, out _dBox, out _dBowl, out _dPce);
			}
			else
			{
				GMod.CalculateQtyToBox(_dCount, _packQty, out _dBox, out _dPce);
			}

			// 매출 상세 테이블 편집
			_dtRowSaleDet["midx"] = _dtRowSaleMst["midx"];
			_dtRowSaleDet["seq"] = _saleSeq;
			_dtRowSaleDet["pcode"] = _nRow["detail_pcode"];
			_dtRowSaleDet["pname"] = _nRow["detail_pname"];
			_dtRowSaleDet["pnorm"] = _nRow["detail_pnorm"];
			_dtRowSaleDet["qty"] = _dCount;
			_dtRowSaleDet["price"] = _dPrice;
			_dtRowSaleDet["sup_amt"] = _dSupAmt;
			_dtRowSaleDet["vat"] = _dVat;
			_dtRowSaleDet["dc"] = _dDc;
			_dtRowSaleDet["tot_amt"] = _dTotAmt;
			_dtRowSaleDet["tax_type"] = _nRow["detail_tax_type"];
			_dtRowSaleDet["box_qty"] = _dBox;
			_dtRowSaleDet["bowl_qty"] = _dBowl;
			_dtRowSaleDet["pce_qty"] = _dPce;
			// 플레이오토 문서임을 표시하기 위해 비고에 주문코드
			if (bool.Parse(m_cfgForm.GetValue("플레이오토_주문매출처리시비고입력", "False"))) {
				// The remark tags the line with its order code only when the option is on.
				// Otherwise the remark stays empty.
				_remarks = "플레이오토에서 넘어온 자료 [" + _nRow["orderCode"].ToString() + "]";
			}

            // 배송화물 등록이 사용중일때.
			if (GVar.ConfigDB.AddonSaleDelivery && m_cfgForm.GetValue("플레이오토_거래처매핑타입", "0") == "0") {
				// Recipient data is copied to the line only when the delivery add-on is on and
				// customers are mapped by site.
				_dtRowSaleDet["consignee_name"]			= _nRow["RecipientName"];
				_dtRowSaleDet["consignee_telno"]		= _nRow["RecipientTel"];
				_dtRowSaleDet["consignee_hpno"]			= _nRow["RecipientHtel"];
				_dtRowSaleDet["consignee_addr_m"]		= _nRow["RecipientAddress"];
				_dtRowSaleDet["consignee_addr_d"]		= String.Empty;
				_dtRowSaleDet["consignee_zipcode"]		= _nRow["RecipientZip"];
			}

			_dtRowSaleDet["remarks"] = _remarks;
			_dtRowSaleDet["scode"] = _scode;
			_dtRowSaleDet["input_type"] = DataInputPath.ORDER_EXPORT;
			_dtRowSaleDet["shop_type"] = ShopType.PLAYAUTO;
			_dtRowSaleDet["data_creator"] = GVar.LoginUser.UserCode;
			_dtRowSaleDet["data_updater"] = GVar.LoginUser.UserCode;

			// A failed validation logs the message, and no detail row is written.
			if (!_dbSaleDet.IsValidInput(SaveMode.ADDNEW, _dtRowSaleDet)) {
                if (_dbSaleDet.LastInvalidErrMessage != string.Empty)
                    SetErrDataTable(_nRow, "주문자 : [" + _nRow["orderName"].ToString() + "] 매출등록시 유효성점검실패[" + _dbSaleDet.LastInvalidErrMessage + "]");
                else
                    SetErrDataTable(_nRow, "주문자 : [" + _nRow["orderName"].ToString() + "] 매출등록시 유효성점검실패");
				return false;
			}
			// The detail insert is tied to the master row passed in.
			if (!_dbSaleDet.InsertRow(_dtRowSaleDet, _dtRowSaleMst, true, false)) {
				return false;
			}
			return true;
		}

        /// <summary>
	    /// (2) 배송비상품을 매출전표에 Insert
	    /// </summary>
	    /// <param name="_saleSeq">매출상세DT SEQ 번호</param>
	    /// <param name="_nRow">대상 주문Row</param>
	    /// <param name="_dtRowSaleDet">_dbSaleMst.GetNewRow() 함수호출을 통해 반환된 매출 전표Detail DataRow</param>  
	    /// <param name="_dtRowSaleMst">[참조] 매출전표Master DataRow</param>
	    /// <param name="_dbSaleDet">매출건대상</param>
	    /// <param name="_scode">대상창고</param>
	    /// <param name="_nRow_Cust">거래처Row</param>
	    /// <returns></returns>
	    private bool ExportToSaleDetail_Etc(int _saleSeq, DataRow _nRow, DataRow _dtRowSaleDet, DataRow _dtRowSaleMst, TableBase _dbSaleDet
			, int _scode, int _iPcode, string _sName, double _dPrice, DataRow _nRow_Cust) {
			double _dSupAmt, _dVat, _dAmount, _dDc;
			// The fee line quantity is 1, so its price equals its total.
			double _dCount = 1;                 // 수량 강제적용
			double _dTotAmt = 0;
			string _remarks = String.Empty;

			_dDc = 0;
			_dTotAmt = _dCount * _dPrice - _dDc;
			// Fee lines are taxed as normal whatever product they use.
			TaxType _taxType = TaxType.NORMAL_TAX;            // 배송비 항상과세.
			TaxCalculateType _taxCalc = (TaxCalculateType)System.Convert.ToInt32(_nRow_Cust["vattype"]);
			// 금액 부가세 자동계산
			FnPrice.GetPriceAmtVatByTotal(_dTotAmt, _dCount, _taxType, _taxCalc, out _dAmount, out _dSupAmt, out _dVat);

			// 매출 상세 테이블 편집
			_dtRowSaleDet["midx"] = _dtRowSaleMst["midx"];
			_dtRowSaleDet["seq"] = _saleSeq;
			_dtRowSaleDet["pcode"] = _iPcode;
			_dtRowSaleDet["pname"] = _sName;
			_dtRowSaleDet["pnorm"] = String.Empty;
			_dtRowSaleDet["qty"] = _dCount;
			_dtRowSaleDet["price"] = _dPrice;
			_dtRowSaleDet["sup_amt"] = _dSupAmt;
			_dtRowSaleDet["vat"] = _dVat;
			_dtRowSaleDet["dc"] = 0;
			_dtRowSaleDet["tot_amt"] = _dTotAmt;
			// tax_type is written as the literal 1, not taken from the product.
			_dtRowSaleDet["tax_type"] = 1;
			_dtRowSaleDet["box_qty"] = 0;
			_dtRowSaleDet["bowl_qty"] = 0;
			_dtRowSaleDet["pce_qty"] = _dCount;
			// 플레이오토 문서임을 표시하기 위해 비고에 주문코드
			if (bool.Parse(m_cfgForm.GetValue("플레이오토_주문매출처리시비고입력", "False"))) {
				_remarks = "플레이오토에서 넘어온 자료 [" + _nRow["orderCode"].ToString() + "]";
			}

			_dtRowSaleDet["remarks"] = _remarks;
			_dtRowSaleDet["scode"] = _scode;
			_dtRowSaleDet["input_type"] = DataInputPath.ORDER_EXPORT;
			_dtRowSaleDet["shop_type"] = ShopType.PLAYAUTO;
			_dtRowSaleDet["data_creator"] = GVar.LoginUser.UserCode;
			_dtRowSaleDet["data_updater"] = GVar.LoginUser.UserCode;

			if (!_dbSaleDet.IsValidInput(SaveMode.ADDNEW, _dtRowSaleDet)) {
				if (_dbSaleDet.LastInvalidErrMessage != string.Empty)
					SetErrDataTable(_nRow, "주문자 : [" + _nRow["orderName"].ToString() + "] 매출등록시 유효성점검실패[" + _dbSaleDet.LastInvalidErrMessage + "]");
				else
					SetErrDataTable(_nRow, "주문자 : [" + _nRow["orderName"].ToString() + "] 매출등록시 유효성점검실패");
				return false;
			}
			if (!_dbSaleDet.InsertRow(_dtRowSaleDet, _dtRowSaleMst, true, false)) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// (3) 플레이오토 상품키 전표 insert
		/// </summary>
		/// <param name="_SaleRow"></param>
		/// <param name="_GodoRow"></param>
		/// <returns></returns>
		private bool InsertPlayAutoSale(DataRow _SaleRow, DataRow _GodoRow) {
			string sql;
			// The link row ties this slip to order_id and dbnumber under the current key.
			// CheckSyncSale, SaleDel and the rollback use these values.
			sql = "INSERT INTO `playauto_sale_m` (`pt_kcode`, `midx`, `order_id`, `dbnumber`) VALUES (";
			sql += m_PlayAutoKey.ToString();
            sql += " ," + _SaleRow["midx"]?.ToString();
            sql += " , '" + GMod.CnvSQLData(_GodoRow["ordercode"]?.ToString(), false) + "'";
            sql += " , '" + GMod.CnvSQLData(_GodoRow["Number"]?.ToString(), false) + "'";
			sql += ")";

			// A negative result counts as failure, and the grid row is left unchanged.
			if (GVar.Db.ExecuteNonQuery(sql) < 0) {
				return false;
			}

            // The grid row is marked in place, so a second posting in the same session skips it.
            _GodoRow["sale_midx"] = _SaleRow["midx"];
            _GodoRow["sale_trans"] = "처리";
            _GodoRow.AcceptChanges();

            return true;
		}

		/// <summary>
		/// 주문으로 넘김
		/// </summary>
		private bool TransOrdMain(DataRow _nRow, DateTime _destDate, int _IDateType
			, DataRow _nRow_Cust) {
			int _ordSeq = 0;                // 주문상세 Seq
			int _iOrdKey = -1;
			DataTable dtTable = null;
			DateTime _tempDate;
			// Same date choice as the sale path.
			if (_IDateType == 0) {
				_tempDate = _destDate;
			}
			else {
				_tempDate = System.Convert.ToDateTime(_nRow["orderdate"]);
			}

			// 테이블 행이 존재하는지와 유효성을 체크+리턴
			if (!GetPlayAutoTableValid(_nRow, _nRow_Cust, _tempDate, out dtTable)) {
				return false;   //주문자료를 처리할 상태가 아님.
			}

            DataRow _nRow_Ord = null;   // 전표 DataRow
            // Order master and detail follow the sale path without a receipt, and without a
            // discount lookup in the details.
            TableBase dbOrdMst = new SaleOrderMstTable(GVar.Db, BizMode.SALE);     // 매출전표(Master)
			DataTable dtOrdMstTable = GVar.Db.GetEmptyDataTable(dbOrdMst.TableName);   // 테이블스키마 복사 & 테이블 구조 생성
			_nRow_Ord = dbOrdMst.GetNewRow(dtOrdMstTable);                      // 마스터테이블 Insert 준비

			// Recipient, message, invoice and delivery method for the master come from the first
			// detail line.
			_iOrdKey = ExportToOrdMaster(dbOrdMst, _nRow_Ord, dtTable.Rows[0]
				, _tempDate, _nRow_Cust["ccode"].ToString(), _nRow);

			// 주문전표 마스터 Insert
			if (_iOrdKey == -1) {
				SetErrDataTable(_nRow, "주문번호: [" + _nRow["OrderCode"].ToString() + "]자료 주문처리시 오류발생!");
				return false;
			}

			TableBase dbOrdDet = null;          // 매출전표상세(Detail)
			DataTable dtOrdDetTable = null;

            // Order details use the basic make type.
            dbOrdDet = new SaleOrderDetTable(GVar.Db, BizMode.SALE, BelnenorMakeType.BASIC);  	// 매출전표상세(Detail)
			dtOrdDetTable = GVar.Db.GetEmptyDataTable(dbOrdDet.TableName);

			// 주문상세Detail
            for (int i = 0; i < dtTable.Rows.Count; i++) {
				DataRow _nRow_SLD = dtTable.Rows[i];
                if (_nRow_SLD["detail_pcode"].ToString() != "") {
                    _ordSeq++;
                    System.Data.DataRow _nRowOrdDet = dbOrdDet.GetNewRow(dtOrdDetTable);

					// Insert 실패시 Return false;
					if (!ExportToOrdDetail(_ordSeq, _nRow_SLD, _nRowOrdDet, _nRow_Ord
						, dbOrdDet, _nRow_Cust, _tempDate)) {
                           
						SetErrDataTable(_nRow, "주문번호: [" + _nRow["orderCode"].ToString() + "]자료 주문처리시 오류발생!");
                            
                        // 생성된 매출매핑 전표 삭제.
                        OrdDelRollBack(_nRow, _iOrdKey);
						return false;
					}
				}
			}

            // 배송비상품 등록 체크 (옵션)
            if (m_cfgForm.GetValue("플레이오토_배송비전표처리여부", "0") == "0")
            {
                // Fee handling is the same as in TransSaleMain, with OrdDelRollBack on failure or
                // cancel.
                if (GMod.ConvertToDouble(dtTable.Rows[0]["delivprice"].ToString()) > 0)
                {
                    if (m_sPcode_Delivery > 0)
                    {
                        _ordSeq++;
                        System.Data.DataRow _nRowOrdDet = dbOrdDet.GetNewRow(dtOrdDetTable);

                        // Insert 실패시 Return false;
                        if (!ExportToOrdDetail_Etc(_ordSeq, dtTable.Rows[0], _nRowOrdDet, _nRow_Ord, dbOrdDet, m_sPcode_Delivery, m_sPname_Delivery, GMod.ConvertToDouble(dtTable.Rows[0]["delivprice"].ToString()), _nRow_Cust))
                        {
                            SetErrDataTable(_nRow, "주문번호: [" + _nRow["OrderCode"].ToString() + "]자료 주문처리시 오류발생!");

                            // 생성된 매출매핑 전표 삭제.
                            OrdDelRollBack(_nRow, _iOrdKey);
                            return false;
                        }
                    }
                    else
                    {
                        if (m_cfgForm.GetValue("플레이오토_배송비임의상품처리여부", "False") == "True")
                        {
                            _ordSeq++;
                            System.Data.DataRow _nRowOrdDet = dbOrdDet.GetNewRow(dtOrdDetTable);

                            // Insert 실패시 Return false;
                            if (!ExportToOrdDetail_Etc(_ordSeq, dtTable.Rows[0], _nRowOrdDet, _nRow_Ord, dbOrdDet, 1, "배송비", GMod.ConvertToDouble(dtTable.Rows[0]["delivprice"].ToString()), _nRow_Cust))
                            {
                                SetErrDataTable(_nRow, "주문번호: [" + _nRow["OrderCode"].ToString() + "]자료 주문처리시 오류발생!");

                                // 생성된 매출매핑 전표 삭제.
                                OrdDelRollBack(_nRow, _iOrdKey);
                                return false;
                            }
                        }
                        else
                        {
                            MessageBox.Show("배송비가 매핑되지 않았습니다. 화면상단 [설정]에서 배송비 매핑등록을 하거나, [배송비 임의상품으로 처리]옵션을 설정하세요. ", Properties.Resources.Str01052);
                            var frm = new PlayAutoOrderOptionWindow(m_cfgForm);
                            frm.Owner = this.Owner;
                            frm.sRetPcode = m_sPcode_Delivery;
                            frm.sRetPname = m_sPname_Delivery;
                            frm.m_PlayAutoKey = m_PlayAutoKey;

                            var bRet = frm.ShowDialog();
                            if (bRet != true)
                            {
                                // 생성된 매출매핑 전표 삭제.
                                OrdDelRollBack(_nRow, _iOrdKey);
                                return false;
                            }

                            m_sPcode_Delivery = frm.sRetPcode;
                            m_sPname_Delivery = frm.sRetPname;
                        }
                    }
                }
                else
                {
                    if (m_sPcode_Delivery > 0)
                    {
                        _ordSeq++;
                        System.Data.DataRow _nRowOrdDet = dbOrdDet.GetNewRow(dtOrdDetTable);

                        // Insert 실패시 Return false;
                        if (!ExportToOrdDetail_Etc(_ordSeq, dtTable.Rows[0], _nRowOrdDet, _nRow_Ord, dbOrdDet, m_sPcode_Delivery, m_sPname_Delivery, GMod.ConvertToDouble(dtTable.Rows[0]["delivprice"].ToString()), _nRow_Cust))
                        {
                            SetErrDataTable(_nRow, "주문번호: [" + _nRow["OrderCode"].ToString() + "]자료 주문처리시 오류발생!");

                            // 생성된 매출매핑 전표 삭제.
                            OrdDelRollBack(_nRow, _iOrdKey);
                            return false;
                        }
                    }
                    else
                    {
                        if (m_cfgForm.GetValue("플레이오토_배송비임의상품처리여부", "False") == "True")
                        {
                            _ordSeq++;
                            System.Data.DataRow _nRowOrdDet = dbOrdDet.GetNewRow(dtOrdDetTable);

                            // Insert 실패시 Return false;
                            if (!ExportToOrdDetail_Etc(_ordSeq, dtTable.Rows[0], _nRowOrdDet, _nRow_Ord, dbOrdDet, 1, "배송비", GMod.ConvertToDouble(dtTable.Rows[0]["delivprice"].ToString()), _nRow_Cust))
                            {
                                SetErrDataTable(_nRow, "주문번호: [" + _nRow["OrderCode"].ToString() + "]자료 주문처리시 오류발생!");

                                // 생성된 매출매핑 전표 삭제.
                                OrdDelRollBack(_nRow, _iOrdKey);
                                return false;
                            }
                        }
                        else
                        {
                            MessageBox.Show("배송비가 매핑되지 않았습니다. 화면상단 [설정]에서 배송비 매핑등록을 하거나, [배송비 임의상품으로 처리]옵션을 설정하세요. ", Properties.Resources.Str01052);
                            var frm = new PlayAutoOrderOptionWindow(m_cfgForm);
                            frm.Owner = this.Owner;
                            frm.sRetPcode = m_sPcode_Delivery;
                            frm.sRetPname = m_sPname_Delivery;
                            frm.m_PlayAutoKey = m_PlayAutoKey;

                            var bRet = frm.ShowDialog();
                            if (bRet != true)
                            {
                                // 생성된 매출매핑 전표 삭제.
                                OrdDelRollBack(_nRow, _iOrdKey);
                                return false;
                            }

                            m_sPcode_Delivery = frm.sRetPcode;
                            m_sPname_Delivery = frm.sRetPname;
                        }
                    }
                }
            }

            // Link row for the order. No receipt is written on this path.
            InsertPlayAutoOrd(_nRow_Ord, _nRow);

            return true;
        }
		/// <summary>
		/// (1) 플레이오토 데이타를 가져와서 매출전표(주문) 마스터 대한 Insert
		/// </summary>
		/// <param name="_dbMst">대상전표 인터페이스</param>
		/// <param name="dtSaleMst">_dbMst.GetNewRow() 함수호출을 통해 반환된 매출(주문) 전표 DataRow</param>
		/// <param name="_nRow_Sale">[참조] 매출전표 DataRow</param>
                /// <param name="_destDate">대상날짜</param>
		/// <param name="_sCCode">대상코드</param>
		/// <returns>성공시 전표번호, 실패시 -1 리턴</returns>
		private int ExportToOrdMaster(TableBase _dbMst, DataRow _dtRowMst, DataRow _nRow_Ord, DateTime _destDate
			, string _sCCode, DataRow _dataRowGrid) {
			// 매출(주문) 마스터 테이블 편집
			_dtRowMst["orddate"] = _destDate;
			// The delivery date is today, whatever order date was chosen.
			_dtRowMst["deliverydate"] = DateTime.Today;
			_dtRowMst["route"] = 0;

			_dtRowMst["ccode"] = _sCCode;
			_dtRowMst["ocode"] = m_iOcode;
			// The master uses input_type 0, while the details use ORDERSHOP.
			_dtRowMst["input_type"] = 0;

			string _remarks = string.Empty;
			if (bool.Parse(m_cfgForm.GetValue("플레이오토_주문매출처리시비고입력", "False"))) {
				_remarks = "플레이오토 주문자료";
			}
			_dtRowMst["remarks"] = _remarks;

			_dtRowMst["consignee_name"] = _nRow_Ord["RecipientName"].ToString();
			_dtRowMst["consignee_zipcode"] = _nRow_Ord["RecipientZip"].ToString();
			_dtRowMst["consignee_addr_m"] = _nRow_Ord["RecipientAddress"].ToString();
			_dtRowMst["consignee_addr_d"] = String.Empty;
			_dtRowMst["consignee_telno"] = _nRow_Ord["RecipientTel"].ToString();
			_dtRowMst["consignee_hpno"] = _nRow_Ord["RecipientHtel"].ToString();
			// The message is cut to 100 bytes by KorPad and then trimmed of its padding spaces.
			_dtRowMst["transport_msg"] = KorPad(_nRow_Ord["Msg"].ToString(), 100, false).Trim();

			_dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
			_dtRowMst["data_updater"] = GVar.LoginUser.UserCode;
            // The invoice number is kept on the master as the tracking number.
            _dtRowMst["tracking_number"] = _nRow_Ord["SenderNo"].ToString();

            // 배송비 처리방법
            int _iFreight_term = 0;
            // freight_term is 1 for the first delivery-method text and 2 for the second. Any other
            // text gives 0.
            if (_nRow_Ord["DelivMethod"].ToString() == "선불")
            {
                _iFreight_term = 1;
            }
            else if(_nRow_Ord["DelivMethod"].ToString() == "착불")
            {
                _iFreight_term = 2;
            }
            else
            {
                _iFreight_term = 0;
            }
            _dtRowMst["freight_term"] = _iFreight_term;

            // 주문상태 0: 주문, 1: 판매차감, 2: 일부 판매차감, 3:출고완료
            int _iOrdState = 0;

            // A new order always starts at state 0.
            _dtRowMst["ordstate"] = _iOrdState;

			if (!_dbMst.IsValidInput(SaveMode.ADDNEW, _dtRowMst)) {
                if (_dbMst.LastInvalidErrMessage != string.Empty)
                    SetErrDataTable(_nRow_Ord, "주문자 : [" + _nRow_Ord["orderName"].ToString() + "] 주문등록시 유효성점검실패[" + _dbMst.LastInvalidErrMessage + "]");
                else
                    SetErrDataTable(_nRow_Ord, "주문자 : [" + _nRow_Ord["orderName"].ToString() + "] 주문등록시 오류발생");
				return -1;
			}
			if (!_dbMst.InsertRow(_dtRowMst, true)) {
                return -1;
            }

            // midx is read back after the insert, as in the sale master.
            return (int)_dtRowMst["midx"];
        }
        /// <summary>
        /// (2) 플레이오토의 주문자료를 주문전표(주문) 상세대한 Insert
        /// </summary>
        /// <param name="_saleSeq">주문상세DT SEQ 번호</param>
        /// <param name="_nRow">대상 주문Row</param>
        /// <param name="_dtRowSaleDet">_dbSaleMst.GetNewRow() 함수호출을 통해 반환된 주문 전표Detail DataRow</param>
        /// <param name="_dtRowSaleMst">[참조] 주문전표Master DataRow</param>
        /// <param name="_dbSaleDet">주문건대상</param>
        /// <param name="_nRow_Cust">거래처Row</param>
        /// <param name="_destDate">대상날짜</param>
        /// <returns>성공여부</returns>
        private bool ExportToOrdDetail(int _OrdSeq, DataRow _nRow, DataRow _dtRowOrdDet, DataRow _dtRowOrdMst, TableBase _dbOrdDet
			, DataRow _nRow_Cust, DateTime _destDate) {
			double _dSupAmt, _dVat, _dAmount, _dDc;
			double _dPrice = 0;
			double _dCount = 0;
			double _dTotAmt = 0;
			string _remarks = String.Empty;
			// Quantity of the line, used for the price and the box split.
			_dCount = double.Parse(_nRow["Count"].ToString());

			// 동기화방식 0:원가기준
			if (m_iSyncType == 0) {
                // 원가 = 판매가
				_dPrice = double.Parse(_nRow["Price"].ToString()) / int.Parse(_nRow["count"].ToString());
				_dDc = 0;
				// Rule 0 as on the sale path. For example Price 20000 and count 4 give 5000 each.
				_dTotAmt = _dCount * _dPrice - _dDc;
			}
            // 동기화방식 1:고객판매가기준
			else {
                // 상품판매가 조회
                double[] _dPrices = ProductTable.GetAllPrices(GVar.Db, int.Parse(_nRow["detail_pcode"].ToString()), int.Parse(_nRow_Cust["ocode"].ToString()));
				// Rule 1 uses the customer price only. There is no discount step, unlike
				// ExportToSaleDetail.
				_dPrice = FnPrice.GetCustPrice(GVar.Db, int.Parse(_nRow["detail_pcode"].ToString()), int.Parse(_nRow_Cust["ccode"].ToString()), BizMode.SALE, int.Parse(_nRow_Cust["ocode"].ToString()), _destDate, -1
					, _dPrices[0], _dPrices[1], _dPrices[2]);
				_dDc = 0;
				_dTotAmt = _dCount * _dPrice - _dDc;
			}

			// 박스수량 처리
			double _dBox = 0;
			double _dBowl = 0;
			double _dPce = 0;
			int _packQty = 0;
            int _bowlPackQty = 0;
            

			// 박스수량 처리
			_packQty = int.Parse(_nRow["packqty"].ToString());
            _bowlPackQty = int.Parse(_nRow["bowlpackqty"].ToString());

			if (GVar.IsBowlUse)
			{
				GMod.CalculateQtyToBox(_dCount, _packQty, _bowlPackQty, out _dBox, out _dBowl, out _dPce);
			}
			else
			{
				GMod.CalculateQtyToBox(_dCount, _packQty, out _dBox, out _dPce);
			}

			// 과세출력 변환(부가세별도/포함에 따른 자동변경 수정)
			TaxType _taxType = (TaxType)Convert.ToSByte(_nRow["detail_tax_type"]);
            // For both rules, the supply amount and VAT here are derived from the total.
            TaxCalculateType _taxCalc = (TaxCalculateType)System.Convert.ToInt32(_nRow_Cust["vattype"]);
			// 금액 부가세 자동계산
			FnPrice.GetPriceAmtVatByTotal(_dTotAmt, _dCount, _taxType, _taxCalc, out _dAmount, out _dSupAmt, out _dVat);

            // 주문 상세 테이블 편집
            _dtRowOrdDet["midx"] = _dtRowOrdMst["midx"];
			_dtRowOrdDet["seq"] = _OrdSeq;
			_dtRowOrdDet["pcode"] = _nRow["detail_pcode"];
			_dtRowOrdDet["pname"] = _nRow["detail_pname"];
			_dtRowOrdDet["pnorm"] = _nRow["detail_pnorm"];
			_dtRowOrdDet["qty"] = _dCount;
			_dtRowOrdDet["price"] = _dPrice;
			_dtRowOrdDet["sup_amt"] = _dSupAmt;
			_dtRowOrdDet["vat"] = _dVat;
			_dtRowOrdDet["dc"] = _dDc;
			_dtRowOrdDet["tot_amt"] = _dTotAmt;
			_dtRowOrdDet["tax_type"] = _nRow["detail_tax_type"];
			_dtRowOrdDet["box_qty"] = _dBox;
			_dtRowOrdDet["bowl_qty"] = _dBowl;
			_dtRowOrdDet["pce_qty"] = _dPce;
			// 플레이오토 문서임을 표시하기 위해 비고입력
			if (bool.Parse(m_cfgForm.GetValue("플레이오토_주문매출처리시비고입력", "False"))) {
				_remarks = "플레이오토에서 넘어온 자료";
			}

			_dtRowOrdDet["remarks"] = _remarks;
			// Order detail lines are tagged ORDERSHOP.
			_dtRowOrdDet["input_type"] = DataInputPath.ORDERSHOP;
			_dtRowOrdDet["data_creator"] = GVar.LoginUser.UserCode;
			_dtRowOrdDet["data_updater"] = GVar.LoginUser.UserCode;

			if (!_dbOrdDet.IsValidInput(SaveMode.ADDNEW, _dtRowOrdDet)) {
				if (_dbOrdDet.LastInvalidErrMessage != string.Empty)
					SetErrDataTable(_nRow, "주문자 : [" + _nRow["orderName"].ToString() + "] 주문등록시 유효성점검실패[" + _dbOrdDet.LastInvalidErrMessage + "]");
				else
					SetErrDataTable(_nRow, "주문자 : [" + _nRow["orderName"].ToString() + "] 주문등록시 오류발생");
				return false;
			}
			if (!_dbOrdDet.InsertRow(_dtRowOrdDet, _dtRowOrdMst, true, false)) {
				return false;
			}
			return true;
		}

        /// <summary>
        /// (2) 배송비상품을 주문전표에 Insert
        /// </summary>
        /// <param name="_saleSeq">매출상세DT SEQ 번호</param>
        /// <param name="_nRow">대상 주문Row</param>
        /// <param name="_dtRowSaleDet">_dbSaleMst.GetNewRow() 함수호출을 통해 반환된 매출 전표Detail DataRow</param>  
        /// <param name="_dtRowSaleMst">[참조] 매출전표Master DataRow</param>
        /// <param name="_dbSaleDet">매출건대상</param>
        /// <param name="_nRow_Cust">거래처Row</param>
        /// <returns></returns>
        private bool ExportToOrdDetail_Etc(int _OrdSeq, DataRow _nRow, DataRow _dtRowOrdDet, DataRow _dtRowOrdMst, TableBase _dbOrdDet, int _iPcode, string _sName, double _dPrice, DataRow _nRow_Cust)
        {
            double _dSupAmt, _dVat, _dAmount, _dDc;
            // The fee line quantity is 1, so its price equals its total.
            double _dCount = 1;                 // 수량 강제적용
            double _dTotAmt = 0;
            string _remarks = String.Empty;

            _dDc = 0;
            _dTotAmt = _dCount * _dPrice - _dDc;
            // Fee lines are taxed as normal, as on the sale path.
            TaxType _taxType = TaxType.NORMAL_TAX;            // 배송비 항상과세.
            TaxCalculateType _taxCalc = (TaxCalculateType)System.Convert.ToInt32(_nRow_Cust["vattype"]);
            // 금액 부가세 자동계산
            FnPrice.GetPriceAmtVatByTotal(_dTotAmt, _dCount, _taxType, _taxCalc, out _dAmount, out _dSupAmt, out _dVat);

            // 주문 상세 테이블 편집
            _dtRowOrdDet["midx"] = _dtRowOrdMst["midx"];
            _dtRowOrdDet["seq"] = _OrdSeq;
            _dtRowOrdDet["pcode"] = _iPcode;
            _dtRowOrdDet["pname"] = _sName;
            _dtRowOrdDet["pnorm"] = String.Empty;
            _dtRowOrdDet["qty"] = _dCount;
            _dtRowOrdDet["price"] = _dPrice;
            _dtRowOrdDet["sup_amt"] = _dSupAmt;
            _dtRowOrdDet["vat"] = _dVat;
            _dtRowOrdDet["dc"] = 0;
            _dtRowOrdDet["tot_amt"] = _dTotAmt;
            _dtRowOrdDet["tax_type"] = 1;
            _dtRowOrdDet["box_qty"] = 0;
            _dtRowOrdDet["bowl_qty"] = 0;
            _dtRowOrdDet["pce_qty"] = _dCount;
            // 플레이오토 문서임을 표시하기 위해 비고입력
            if (bool.Parse(m_cfgForm.GetValue("플레이오토_주문매출처리시비고입력", "False")))
            {
                _remarks = "플레이오토에서 넘어온 자료";
            }

            _dtRowOrdDet["remarks"] = _remarks;
            _dtRowOrdDet["input_type"] = DataInputPath.ORDERSHOP;
            _dtRowOrdDet["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowOrdDet["data_updater"] = GVar.LoginUser.UserCode;

            if (!_dbOrdDet.IsValidInput(SaveMode.ADDNEW, _dtRowOrdDet))
            {
                if (_dbOrdDet.LastInvalidErrMessage != string.Empty)
                    SetErrDataTable(_nRow, "주문자 : [" + _nRow["orderName"].ToString() + "] 주문등록시 유효성점검실패[" + _dbOrdDet.LastInvalidErrMessage + "]");
                else
                    SetErrDataTable(_nRow, "주문자 : [" + _nRow["orderName"].ToString() + "] 주문등록시 오류발생");
                return false;
            }
            if (!_dbOrdDet.InsertRow(_dtRowOrdDet, _dtRowOrdMst, true, false))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// (3) 플레이오토 주문키 전표 insert
        /// </summary>
        /// <param name="_OrdRow"></param>
        /// <param name="_GodoRow"></param>
        /// <returns></returns>
        private bool InsertPlayAutoOrd(DataRow _OrdRow, DataRow _GodoRow)
        {
            string sql;
            // The order link row, read by CheckSyncOrd, OrdDel and the rollback.
            sql = "INSERT INTO `playauto_ord_m` (`pt_kcode`, `midx`, `order_id`, `dbnumber`) VALUES (";
            sql += m_PlayAutoKey.ToString();
            sql += " , " + _OrdRow["midx"]?.ToString();
            sql += " , '" + GMod.CnvSQLData(_GodoRow["OrderCode"]?.ToString(), false) + "'";
            sql += " , '" + GMod.CnvSQLData(_GodoRow["number"]?.ToString(), false) + "'";
            sql += ")";

            if (GVar.Db.ExecuteNonQuery(sql) < 0)
            {
                return false;
            }

            _GodoRow["ord_midx"] = _OrdRow["midx"];
            _GodoRow["order_trans"] = "처리";
            _GodoRow.AcceptChanges();

            return true;
        }
        #endregion

        #region ★★★ Private Method (4) - Mapping
        /// <summary>
        /// 매핑 안한 상품 확인 후 자료 리턴
        /// </summary>
        /// <returns></returns>
        private DataTable OrderProdMapingCheck()
        {
            // Columns the mapping window expects. pcode, pname and the two pt_ codes stay empty
            // for the window to fill.
            DataTable dtProdTable = new DataTable();
            dtProdTable.Columns.Add(new DataColumn("mastercode", Type.GetType("System.String")));
            dtProdTable.Columns.Add(new DataColumn("prodcode", Type.GetType("System.String")));
            dtProdTable.Columns.Add(new DataColumn("prodname", Type.GetType("System.String")));
            dtProdTable.Columns.Add(new DataColumn("option", Type.GetType("System.String")));
            dtProdTable.Columns.Add(new DataColumn("pcode", Type.GetType("System.String")));
            dtProdTable.Columns.Add(new DataColumn("pname", Type.GetType("System.String")));
            dtProdTable.Columns.Add(new DataColumn("pt_pmcode", Type.GetType("System.String")));
            dtProdTable.Columns.Add(new DataColumn("pt_pdcode", Type.GetType("System.String")));

            if (dataGrid1.SelectedItems.Count > 0) {
                foreach (var item in dataGrid1.SelectedItems) {
                    System.Data.DataRow _nRow = (item as System.Data.DataRowView).Row;

                    string sql = string.Empty;
                    DataTable dtTable = new DataTable();

                    //매핑 요청
                    sql = "SELECT pcode ";
                    sql += " FROM playauto_prod ";
                    sql += " WHERE 1=1 ";
                    // A product counts as mapped when a playauto_prod row has the same product
                    // name and the same option name.
                    sql += " AND pt_pname = '" + GMod.CnvSQLData(_nRow["prodname"].ToString(), false) + "'";
                    sql += " AND pt_opname = '" + GMod.CnvSQLData(_nRow["Option"].ToString(), false) + "'";
                    dtTable = GVar.Db.GetDataTable(sql);

                    // A null result is treated the same as no rows.
                    if (dtTable == null) {
                        DataRow _nNewRow = dtProdTable.NewRow();
                        _nNewRow["mastercode"] = _nRow["mastercode"].ToString();
                        _nNewRow["prodcode"] = _nRow["prodcode"].ToString();
                        _nNewRow["prodname"] = _nRow["prodname"].ToString();
                        _nNewRow["option"] = _nRow["option"].ToString();
                        dtProdTable.Rows.Add(_nNewRow);
                    }
                    else if (dtTable.Rows.Count == 0) {
                        DataRow _nNewRow = dtProdTable.NewRow();
                        _nNewRow["mastercode"] = _nRow["mastercode"].ToString();
                        _nNewRow["prodcode"] = _nRow["prodcode"].ToString();
                        _nNewRow["prodname"] = _nRow["prodname"].ToString();
                        _nNewRow["option"] = _nRow["option"].ToString();
                        dtProdTable.Rows.Add(_nNewRow);
                    }
                    else if(_nRow["PlusOption"].ToString() != string.Empty)
                    {
                        // 추가구매상품 분리 후 전부 추가구매상품으로 매핑
                        string[] _aPlusOption = GMod.CnvSQLData(_nRow["PlusOption"].ToString(), false).Split(',');
                        // Plus options are checked only when the main product is mapped. Each
                        // comma-separated part is looked up by the name before its first slash, so
                        // Gift/2/3000 is checked as Gift.
                        for (int i = 0; i < _aPlusOption.Count(); i++)
                        {
                            string[] _saPlusOption = _aPlusOption[i].TrimStart(' ').Split('/');
                            string _sPlusOptionName = string.Empty;
                            _sPlusOptionName = _saPlusOption[0].ToString();

                            sql = "SELECT pcode ";
                            sql += " FROM playauto_prod ";
                            sql += " WHERE pt_pname = '" + _sPlusOptionName + "'";
                            DataTable dtOptionTable = GVar.Db.GetDataTable(sql);

                            if (dtOptionTable == null)
                            {
                                DataRow _nNewRow = dtProdTable.NewRow();
                                _nNewRow["mastercode"] = "추가구매상품";
                                _nNewRow["prodcode"] = String.Empty;
                                _nNewRow["prodname"] = _sPlusOptionName;
                                _nNewRow["option"] = String.Empty;
                                dtProdTable.Rows.Add(_nNewRow);
                            }
                            else if (dtOptionTable.Rows.Count == 0)
                            {
                                DataRow _nNewRow = dtProdTable.NewRow();
                                _nNewRow["mastercode"] = "추가구매상품";
                                _nNewRow["prodcode"] = String.Empty;
                                _nNewRow["prodname"] = _sPlusOptionName;
                                _nNewRow["option"] = String.Empty;
                                dtProdTable.Rows.Add(_nNewRow);
                            }
                        }
                    }
                }
            }

            // The table may hold duplicates, and Trans removes them with ToTable(true).
            return dtProdTable;
        }

        /// <summary>
        /// 매핑 안한 수령자 명 확인 후 자료 리턴
        /// </summary>
        /// <returns></returns>
        private DataTable OrderCustMapingCheck() {
            // ccode, code1 and comp_name are left empty for the recipient mapping window.
            DataTable dtCustTable = new DataTable();
            dtCustTable.Columns.Add(new DataColumn("SiteCode", Type.GetType("System.String")));
            dtCustTable.Columns.Add(new DataColumn("recipientname", Type.GetType("System.String")));
            dtCustTable.Columns.Add(new DataColumn("recipienttel", Type.GetType("System.String")));
            dtCustTable.Columns.Add(new DataColumn("recipienthtel", Type.GetType("System.String")));
            dtCustTable.Columns.Add(new DataColumn("orderid", Type.GetType("System.String")));
            dtCustTable.Columns.Add(new DataColumn("ccode", Type.GetType("System.Int32")));
            dtCustTable.Columns.Add(new DataColumn("code1", Type.GetType("System.String")));
            dtCustTable.Columns.Add(new DataColumn("comp_name", Type.GetType("System.String")));

            if (dataGrid1.SelectedItems.Count > 0) {
                foreach (var item in dataGrid1.SelectedItems) {
                    System.Data.DataRow _nRow = (item as System.Data.DataRowView).Row;

                    string sql = string.Empty;
                    DataTable dtTable = new DataTable();

                    //매핑 요청
                    sql = "SELECT code ";
                    sql += " FROM playauto_usermapping ";
                    // The match is on recipient name alone.
                    sql += " WHERE recipientname = '" + GMod.CnvSQLData(_nRow["recipientname"].ToString(), false) + "' ";
                    dtTable = GVar.Db.GetDataTable(sql);

                    if (dtTable == null) {
                        DataRow _nNewRow = dtCustTable.NewRow();
                        _nNewRow["SiteCode"] = _nRow["SiteCode"].ToString();
                        _nNewRow["recipientname"] = _nRow["recipientname"].ToString();
                        _nNewRow["recipienttel"] = _nRow["recipienttel"].ToString();
                        _nNewRow["recipienthtel"] = _nRow["recipienthtel"].ToString();
                        _nNewRow["orderid"] = _nRow["orderid"].ToString();
                        dtCustTable.Rows.Add(_nNewRow);
                    }
                    else if (dtTable.Rows.Count == 0) {
                        DataRow _nNewRow = dtCustTable.NewRow();
                        _nNewRow["SiteCode"] = _nRow["SiteCode"].ToString();
                        _nNewRow["recipientname"] = _nRow["recipientname"].ToString();
                        _nNewRow["recipienttel"] = _nRow["recipienttel"].ToString();
                        _nNewRow["recipienthtel"] = _nRow["recipienthtel"].ToString();
                        _nNewRow["orderid"] = _nRow["orderid"].ToString();
                        dtCustTable.Rows.Add(_nNewRow);
                    }
                }
            }
            return dtCustTable;
        }

        /// <summary>
        /// 품목정보
        /// </summary>
        /// <param name="_sCode"></param>
        /// <returns></returns>
        private DataRow GetProdInformation(string _sCode) {
            string _sSQL = string.Empty;
            DataTable _dtTable = null;
            DataRow _nDataRow = null;

            // The product column is chosen by config, default code1. Exactly one match returns the
            // row, and anything else returns null.
            _sSQL = "SELECT a.code, a.code1, a.name, a.norm, a.tax_yn FROM product_m AS a WHERE a."
                            + GVar.ConfigDB.GetValue("샵링커매핑상품필드", "code1") + " = '" + GMod.CnvSQLData(_sCode, false) + "'";
            _dtTable = GVar.Db.GetDataTable(_sSQL);
            if (_dtTable == null)
                return null;
            if (_dtTable.Rows.Count == 1)
                _nDataRow = _dtTable.Rows[0];
            else
                return null;

            return _nDataRow;
        }

        /// <summary>
        /// 플레이오토 거래처(PT_ApiKey) 정보 가져오기. - 주문자별 쇼핑몰
        /// </summary>
        /// <param name="_nSLRow">소스링커Row</param>
        /// <returns>플레이오토 거래처정보</returns>
        private DataRow GetPlayAuto_Cust(DataRow _nSLRow, bool _bValid = false) {
            string _sSQL = string.Empty;
            DataTable _dtTable = null;
            DataRow _nDataRow = null;

            // Joins customers to return vattype and ocode along with the mapped ccode, as the
            // pricing and master code need them.
            _sSQL = @"SELECT a.ccode, a.site_code, a.site_id, b.vattype, b.ocode ";
            _sSQL += @" FROM playauto_cust AS a";
            _sSQL += " INNER JOIN customers as b on a.ccode=b.code";
            _sSQL += " WHERE  a.site_code = '" + GMod.CnvSQLData(_nSLRow["SiteCode"].ToString(), false) + "'";
            _sSQL += "   AND  a.site_id   = '" + GMod.CnvSQLData(_nSLRow["SiteId"].ToString(), false) + "'";

            _dtTable = GVar.Db.GetDataTable(_sSQL);
            if (_dtTable == null)
                return null;
            // Zero matches and several matches both return null, and Trans_Main logs the row as
            // failed.
            if (_dtTable.Rows.Count == 1)
                _nDataRow = _dtTable.Rows[0];

            return _nDataRow;
        }

        /// <summary>
        /// 플레이오토 거래처(PT_ApiKey) 정보 가져오기. - 주문자별 거래처
        /// </summary>
        /// <param name="_nSLRow">소스링커Row</param>
        /// <returns>플레이오토 거래처정보</returns>
        private DataRow GetPlayAuto_Order(DataRow _nSLRow) {
            string _sSQL = string.Empty;
            DataTable _dtTable = null;
            DataRow _nDataRow = null;

            // 주문자별 거래처일 경우
            _sSQL = @"SELECT 
                        a.CODE
                        , a.ccode
                        , a.pt_kcode
                        , a.ordername
                        , a.ordertel
                        , a.orderhtel
                        , a.recipientname
                        , a.recipienttel
                        , a.recipienthtel
                        , a.orderid
                        , b.vattype
                        , b.ocode 
                        FROM playauto_usermapping AS a";
            _sSQL += " INNER JOIN customers as b on a.ccode=b.code";
            // The mapping is limited to the current key and then matched on recipient name and
            // phone.
            _sSQL += String.Format(" WHERE pt_kcode='{0}'", this.m_PlayAutoKey);
            _sSQL += "   AND  recipientname = '" + GMod.CnvSQLData(_nSLRow["recipientname"].ToString(), false) + "'";
            _sSQL += "   AND  recipienttel = '" + GMod.CnvSQLData(_nSLRow["recipienttel"].ToString(), false) + "'";

            _dtTable = GVar.Db.GetDataTable(_sSQL);
            if (_dtTable == null)
                return null;
            if (_dtTable.Rows.Count == 1)
                _nDataRow = _dtTable.Rows[0];

            return _nDataRow;
        }

        /// <summary>
        /// 플레이오토 거래처 가져오기 - 유효성체크
        /// </summary>
        /// <param name="_nSLRow">SourceLinker 주문Row</param>
        /// <returns></returns>
        private int GetGodo5_Cust_Valid(DataRow _nSLRow) {
            string _sSQL = string.Empty;
            int _iCust = -1;
            DataTable _dtTable = null;

            // The mapping is searched by the order's site code and site id, the columns the mapping insert writes.
            _sSQL = "SELECT a.ccode FROM playauto_cust AS a WHERE";
            _sSQL += " a.site_code = '" + GMod.CnvSQLData(_nSLRow["sitecode"].ToString(), false) + "'";
            _sSQL += " AND a.site_id = '" + GMod.CnvSQLData(_nSLRow["siteid"].ToString(), false) + "'";
            _dtTable = GVar.Db.GetDataTable(_sSQL);

            // Exactly one mapping row gives the customer. Otherwise a customer finder opens.
            if (_dtTable != null) {
                if (_dtTable.Rows.Count == 1) {
                    _iCust = int.Parse(_dtTable.Rows[0]["ccode"].ToString());
                }
            }

            if (_iCust == -1) {         // 업체 재조회 연결 창
                CustomersFindWindow.Params _param = new CustomersFindWindow.Params("");
                // The finder's office comes from config, default 1.
                _param.Ocode = int.Parse(GVar.ConfigDB.GetValue("샵링커관할사업장", "1"));
                _param.BizMode = BizMode.SALE;
                _param.IsAllowAddNew = true;
                var dr = TableBase.ShowFindWindow(new CustomersTable.DataFind(), _param, Window.GetWindow(this));

                // A chosen customer is stored as a new site mapping, so later checks and
                // GetPlayAuto_Cust find it.
                if (dr != null) {
                    _iCust = int.Parse(dr["code"].ToString());      // code
                }

                // 업체코드 연결
                if (_iCust != -1)
                    InsertGodo5CustMapping(_iCust, _nSLRow);
            }
            return _iCust;
        }

        /// <summary>
        /// 플레이오토 거래처 매핑 insert
        /// </summary>
        /// <param name="_iCcode">거래처코드</param>
        /// <param name="_nSLRow">소스링커데이터</param>
        private void InsertGodo5CustMapping(int _iCcode, DataRow _nSLRow) {
            string sql = string.Empty;
            sql = "INSERT INTO `playauto_cust` (`ccode`, `site_code`, `site_id`) VALUES (";
            sql += string.Format("{0}, '{1}', '{2}')", _iCcode, GMod.CnvSQLData(_nSLRow["sitecode"].ToString(), false), GMod.CnvSQLData(_nSLRow["siteid"].ToString(), false));
            // Insert errors are not reported back to the caller.
            GVar.Db.ExecuteNonQuerySilent(sql);
        }

        /// <summary>
        /// 에러 자료 테이블에 Row 추가(화면에 표시용)
        /// </summary>
        /// <param name="_nRow">소스링커Row</param>
        /// <param name="_sMsg">에러로그</param>
        private void SetErrDataTable(DataRow _nRow, string _sMsg) {
			DataRow _dr = m_dtTable_Err.NewRow();
			// The error table's midx column holds the order code as text.
			_dr["midx"] = _nRow["OrderCode"].ToString();
			_dr["msg"] = _sMsg;
			m_dtTable_Err.Rows.Add(_dr);
		}

		private void ShowErrDataTable(string _sMsg) {
			// The error dialog is given the same table, which is cleared at the start of the next
			// run.
			SLinkerErrDialog _dialog = new SLinkerErrDialog(3);
			_dialog.m_dtTable = m_dtTable_Err;
			_dialog.m_TotalMsg = _sMsg;
			_dialog.Owner = this.Owner;
			_dialog.ShowDialog();
		}
		#endregion

		#region ★★★ Private Method (5) -  Sales Receipt 
		/// <summary>
		/// 매출 생성시 수금리스트를 만들기 위한 함수
		/// </summary>
		/// <param name="_iSaleKey">매출 키</param>
		/// <param name="_sMall"></param>
		/// <param name="_DestDate">결제완료일</param>
		/// <param name="_nRow_Cust"></param>
		/// <param name="_iCharge_code"></param>
		private void SaveRecv(int _iSaleKey, DataRow nRow, DateTime _DestDate, DataRow _nRow_Cust, int _iCharge_code = 0) {
			RecvPayTable recvMain = new RecvPayTable(GVar.Db);
			DataTable dtSaveRecv = null;

			// Makes sure the office has the three payment entries, creating any that are missing.
			SetReceiptCode(int.Parse(_nRow_Cust["ocode"].ToString()));

			string _sSQL = string.Empty;
            
			double dAmt = 0;
			string sReceiptCode = string.Empty;
			string sReceiptName = string.Empty;
			double dSavePoint = 0;

            // 매출금액계산기준에 따른 분기
			if (m_iSyncType == 0) {
				// Rule 0: the receipt amount is the order amount. The delivery fee is added when
				// the fee is on the slip and the method text means prepaid, so 30000 + 3000 =
				// 33000.
				dAmt = double.Parse(nRow["Price"].ToString());

                if (m_cfgForm.GetValue("플레이오토_배송비전표처리여부", "0") == "0")
                {
                    if (nRow["DelivMethod"].ToString() == "선결제")    // 선결제
                    {
                        dAmt += double.Parse(nRow["delivprice"].ToString());
                    }
                }
            }
            else {
				// SQL로 하나하나 계산하여 금액 도출
				_sSQL = "";
				// Rule 1: the receipt amount is the sum of tot_amt over the slip's detail rows,
				// which is 0 when there are none.
				_sSQL = "SELECT";
				_sSQL += " IFNULL(SUM(a.tot_amt),0) AS tot_amt ";
				_sSQL += " FROM sale_d AS a";
				_sSQL += " WHERE";
				_sSQL += " a.midx = " + _iSaleKey.ToString();

				dAmt = double.Parse(GVar.Db.ExecuteScalar(_sSQL, true));
			}
			sReceiptCode = string.Empty;
            // With no template, no receipt is written and the slip stays without one.
            if (m_dtTableRecTemp != null)
                dtSaveRecv = m_dtTableRecTemp.Copy();
            if (dtSaveRecv == null)
                return;

			// GetNewRow adds the single row. It is accepted so that only the assignments below
			// count as changes.
			recvMain.GetNewRow(dtSaveRecv);
			dtSaveRecv.Rows[0].AcceptChanges();

			DataRow _nRow = dtSaveRecv.Rows[0];

			// 영수증 테이블 정리
			TableBase.ChangedAssign(_nRow, "cur_recvbl", Get_cur(_nRow_Cust["ccode"].ToString(), dAmt));
			TableBase.ChangedAssign(_nRow, "ocode", int.Parse(_nRow_Cust["ocode"].ToString()));

			// A null or zero cashdate falls back to the slip date. Otherwise the cash date is
			// used.
			if (nRow["cashdate"] == DBNull.Value || nRow["cashdate"].ToString() == "0000-00-00 00:00:00")
				TableBase.ChangedAssign(_nRow, "dealdate", _DestDate);
			else
				TableBase.ChangedAssign(_nRow, "dealdate", Convert.ToDateTime(nRow["cashdate"].ToString()).ToString("yyyy-MM-dd"));

			TableBase.ChangedAssign(_nRow, "ccode", int.Parse(_nRow_Cust["ccode"].ToString()));
			TableBase.ChangedAssign(_nRow, "gcode", 0);   // 결제담당자
			TableBase.ChangedAssign(_nRow, "dealtype", 0);
			TableBase.ChangedAssign(_nRow, "amount", dAmt);
			TableBase.ChangedAssign(_nRow, "dc", 0);
			TableBase.ChangedAssign(_nRow, "usepoint", 0);        // 영수증에서 차감되는 point금액(사용액)
			TableBase.ChangedAssign(_nRow, "total", dAmt);    // 총합계
			TableBase.ChangedAssign(_nRow, "savepoint", dSavePoint);  // 영수증에서 증가되는 point금액

			TableBase.ChangedAssign(_nRow, "charge_code", _iCharge_code);
			_sSQL = string.Empty;
			if (bool.Parse(m_cfgForm.GetValue("플레이오토_전표비고에송장번호입력", "False")))  // 전표에 비고입력이 customizing 되어있으면 
			{
				_sSQL = "송장번호 : " + nRow["senderno"].ToString();
			}
			TableBase.ChangedAssign(_nRow, "remarks", _sSQL);
			TableBase.ChangedAssign(_nRow, "dealidx", _iSaleKey);

			TableBase.ChangedAssign(_nRow, "input_type", DataInputPath.BASIC); // 분개장 수금이므로
			TableBase.ChangedAssign(_nRow, "data_creator", GVar.LoginUser.UserCode);
			TableBase.ChangedAssign(_nRow, "data_creator_name", GVar.LoginUser.UserName);
			TableBase.ChangedAssign(_nRow, "data_updater", GVar.LoginUser.UserCode);
			TableBase.ChangedAssign(_nRow, "data_updater_name", GVar.LoginUser.UserName);

			// Account entries are written only after the receipt row has been inserted.
			if (recvMain.InsertRow_Biz(_nRow, true, BizMode.SALE, false)) {
				// 계정정보 기록
				recvMain.SetAccount(GVar.Db, dtSaveRecv, BizMode.SALE
					, SaveMode.ADDNEW, -1, false, false);
			}
		}

		/// <summary>
		/// 수금 생성시 사용하는 예시 테이블 가져오기
		/// </summary>
		private void LoadDataReceipt() {
			m_dtTableRecTemp = null;
			// nidx = -1 matches no row, so the query returns only the column schema used as a
			// template.
			string _sSql = @" select 
											m.nidx,
											m.dealdate, 
											m.ocode,
											m.ccode,
											c.comp_alias,
											c.comp_name, 
											m.amount,
											m.total,
											m.dc,
											m.dealtype, 
											m.fee,
											m.subcode,
											m.submemo, 
											m.expiredate,
											m.charge_code, 
											e3.name as charge_name,
											m.remarks, 
											m.dealidx,
											m.input_type, 
											m.billnote_code,
											bi.code as billnote_name, 
											m.card_code,
											cc.name as card_name, 
											m.bankbook_code,
											bb.name as bank_name, 
											m.`savepoint`, 
											m.usepoint, 
											m.amount + m.dc + m.usepoint as oldtot, 
											m.usepoint - m.`savepoint` as oldpoint,
											m.gcode,
											ct.const_name as const_name,
											m.accountbook_code,
											m.data_creator, e2.name as data_creator_name, 
											m.data_updater, e3.name as data_updater_name, 
											m.data_updated, m.data_created, 
											c.cur_arrear - c.cur_recvbl as cur_arrear, c.cur_recvbl - c.cur_arrear  as cur_recvbl, 
											m.ret_pair_nidx, m.approvaltype, 
											0 as vat, '00' as allot,
											m.changemoney, m.userstype
										from receive as m 
										inner join customers as c on m.ccode = c.code 
										left join employees as e1 on m.data_updater = e1.code 
										left join employees as e2 on m.data_creator = e2.code 
										left join employees as e3 on m.charge_code = e3.code 
										LEFT JOIN billnote as bi ON m.billnote_code = bi.code 
										LEFT JOIN credit_card as cc on m.card_code = cc.nidx 
										LEFT JOIN bankbook as bb on m.bankbook_code = bb.nidx 
										LEFT JOIN constrt as ct ON m.gcode = ct.code 
										where m.nidx = -1 ";

			m_dtTableRecTemp = GVar.Db.GetDataTable(_sSql);
		}

		/// <summary>
		/// 매출 영수증 등록 대비 코드 획득
		/// </summary>
		private void SetReceiptCode(int _iOcode) {
			string _sSQL = string.Empty;
			DataTable _dtTable = null;

			// All nine values are reset before the three lookups.
			m_sShopCardCode = string.Empty;
			m_sShopCardText = string.Empty;
			m_dShopCardFee = 0;
			m_sShopVirtualCode = string.Empty;
			m_sShopVirtualText = string.Empty;
			m_dShopVirtualFee = 0;
			m_sShopTransCode = string.Empty;
			m_sShopTransText = string.Empty;
			m_dShopTransFee = 0;

			//----------카드결제
			_sSQL = "";
			// Each lookup uses the office, online biztype 1 and a fixed name. A missing row is
			// created by InsertReceiptCode with type 0, 1 or 2.
			_sSQL = "SELECT a.*";
			_sSQL += " FROM credit_card AS a";
			_sSQL += " WHERE";
			_sSQL += " a.ocode = " + _iOcode.ToString();
			_sSQL += " AND a.biztype = 1 ";		// 온라인 매출 default
			_sSQL += " AND a.name = '플레이오토카드'";
			_dtTable = GVar.Db.GetDataTable(_sSQL);
			if (_dtTable != null) {
				if (_dtTable.Rows.Count > 0) {
					m_sShopCardCode = _dtTable.Rows[0]["nidx"].ToString();
					m_sShopCardText = _dtTable.Rows[0]["name"].ToString();
					m_dShopCardFee = double.Parse(_dtTable.Rows[0]["fee"].ToString());
				}
				else {
					InsertReceiptCode(_iOcode, 0);
				}
			}
			else {
				InsertReceiptCode(_iOcode, 0);
			}

			//----------가상계좌 결제
			_dtTable = null;
			_sSQL = "";
			_sSQL = "SELECT a.*";
			_sSQL += " FROM credit_card AS a";
			_sSQL += " WHERE";
			_sSQL += " a.ocode = " + _iOcode.ToString();
			_sSQL += " AND a.biztype = 1 ";		// 온라인 매출 default
			_sSQL += " AND a.name = '플레이오토가상계좌'";
			_dtTable = GVar.Db.GetDataTable(_sSQL);
			if (_dtTable != null) {
				if (_dtTable.Rows.Count > 0) {
					m_sShopVirtualCode = _dtTable.Rows[0]["nidx"].ToString();
					m_sShopVirtualText = _dtTable.Rows[0]["name"].ToString();
					m_dShopVirtualFee = double.Parse(_dtTable.Rows[0]["fee"].ToString());
				}
				else {
					InsertReceiptCode(_iOcode, 1);
				}
			}
			else {
				InsertReceiptCode(_iOcode, 1);
			}

			//----------계좌이체 결제
			_dtTable = null;
			_sSQL = "";
			_sSQL = "SELECT a.*";
			_sSQL += " FROM credit_card AS a";
			_sSQL += " WHERE";
			_sSQL += " a.ocode = " + _iOcode.ToString();
			_sSQL += " AND a.biztype = 1 ";		// 온라인 매출 default
			_sSQL += " AND a.name = '플레이오토계좌이체'";
			_dtTable = GVar.Db.GetDataTable(_sSQL);
			if (_dtTable != null) {
				if (_dtTable.Rows.Count > 0) {
					m_sShopTransCode = _dtTable.Rows[0]["nidx"].ToString();
					m_sShopTransText = _dtTable.Rows[0]["name"].ToString();
					m_dShopTransFee = double.Parse(_dtTable.Rows[0]["fee"].ToString());
				}
				else {
					InsertReceiptCode(_iOcode, 2);
				}
			}
			else {
				InsertReceiptCode(_iOcode, 2);
			}

		}

		/// <summary>
		/// 거래처 현재 미수잔액 계산
		/// </summary>
		/// <param name="_ccode"></param>
		/// <param name="_dTotal"></param>
		/// <returns></returns>
		private string Get_cur(string _ccode, double _dTotal) {
			string _sSql;
			double _dCur = 0;

			_sSql = " SELECT cur_arrear, cur_recvbl FROM customers ";
			_sSql += " WHERE code = " + int.Parse(_ccode).ToString();

			DataTable dtCur = GVar.Db.GetDataTable(_sSql);

			if (dtCur.Rows.Count > 0) {
				// Receivable left after the receipt, returned as text. For example 50000 minus
				// 33000 gives 17000.
				_dCur = double.Parse(dtCur.Rows[0]["cur_recvbl"].ToString()) - _dTotal;
			}

			return _dCur.ToString();
		}

		/// <summary>
		/// Creates the card, virtual-account or transfer entry for the office, with biztype 1 and a
		/// fixed name.
		/// </summary>
		private void InsertReceiptCode(int _iOcode, int _iType) {
			string _sSQL = string.Empty;
			CreditCardTable _cardDB = new CreditCardTable(GVar.Db);

			DataTable dtTable = null;

			_sSQL = " select ";
			_sSQL += " a.nidx,  ";
			_sSQL += " a.ocode,  ";
			_sSQL += " a.biztype,  ";
			_sSQL += " a.name, ";
			_sSQL += " a.cardnumber, ";
			_sSQL += " a.fee, ";
			_sSQL += " a.setday, ";
			_sSQL += " a.remarks, ";
			_sSQL += " a.hidden, ";
			_sSQL += " a.data_created, ";
			_sSQL += " a.data_creator, ";
			_sSQL += " a.data_updated, ";
			_sSQL += " a.data_updater, ";
			_sSQL += " c.name as data_creator_name, ";
			_sSQL += " d.name as data_updater_name ";
			if (GVar.ConfigDB.AddonCardBuyReport) {
				_sSQL += " , a.aType, a.loginType, a.abCert, a.abCertPass, a.abID, a.abPwd";
				_sSQL += " , a.uIDNum, a.sToMemo, a.drive, a.sbType, a.resultType, a.edate, a.cardcode";
			}
			_sSQL += " from  ";
			_sSQL += " credit_card a  ";
			_sSQL += " left join employees c on a.data_creator = c.code ";
			_sSQL += " left join employees d on a.data_updater = d.code ";
			// nidx = -1 returns an empty schema on which the new row is built.
			_sSQL += " WHERE a.nidx = -1";
			dtTable = GVar.Db.GetDataTable(_sSQL);

			if (dtTable != null) {
				_cardDB.GetNewRow(dtTable);
				System.Data.DataRow nRow = dtTable.Rows[0];

				TableBase.ChangedAssign(nRow, "ocode", _iOcode);
				TableBase.ChangedAssign(nRow, "biztype", 1);
				// The type picks the fixed name: 0 for card, 1 for virtual account and 2 for
				// transfer.
				if (_iType == 0) {      //카드
					TableBase.ChangedAssign(nRow, "name", "플레이오토카드");
				}
				else if (_iType == 1) {
					TableBase.ChangedAssign(nRow, "name", "플레이오토가상계좌");
				}
				else if (_iType == 2) {
					TableBase.ChangedAssign(nRow, "name", "플레이오토계좌이체");
				}
				TableBase.ChangedAssign(nRow, "remarks", "플레이오토전용 [카드/가상계좌/계좌이체] 코드값");
				TableBase.ChangedAssign(nRow, "data_creator", GVar.LoginUser.UserCode);
				TableBase.ChangedAssign(nRow, "data_creator_name", GVar.LoginUser.UserName);
				TableBase.ChangedAssign(nRow, "data_updater", GVar.LoginUser.UserCode);
				TableBase.ChangedAssign(nRow, "data_updater_name", GVar.LoginUser.UserName);
				if (GVar.ConfigDB.AddonCardBuyReport)
					TableBase.ChangedAssign(nRow, "cardcode", DBNull.Value);

				// Changes are accepted before InsertRow.
				nRow.AcceptChanges();
				// On success the new nidx and a fee of 0 are kept in the fields.
				if (_cardDB.InsertRow(nRow, true)) {
					if (_iType == 0) {            //카드
						m_sShopCardCode = nRow["nidx"].ToString();
						m_sShopCardText = "플레이오토카드";
						m_dShopCardFee = 0;
					}
					else if (_iType == 1) {
						m_sShopVirtualCode = nRow["nidx"].ToString();
						m_sShopVirtualText = "플레이오토가상계좌";
						m_dShopVirtualFee = 0;
					}
					else if (_iType == 2) {
						m_sShopTransCode = nRow["nidx"].ToString();
						m_sShopTransText = "플레이오토계좌이체";
						m_dShopTransFee = 0;
					}
				}
			}
		}
		#endregion

		#region ★★★ Private Method (6) - 송장정보 가져오기
		/// <summary>
		/// [송장가져오기] 클릭
		/// </summary>
		private void TransDelivery() {

			DataTable dtTemp = null;
			// The selected rows are copied. With no selection dtTemp stays null, and the message
			// tells the user that every collected order will be used.
			if (dataGrid1.SelectedItems.Count > 0) {
				dtTemp = m_dtTable.Clone();
				foreach (var item in dataGrid1.SelectedItems) {
					System.Data.DataRow _nRow = (item as System.Data.DataRowView).Row;
					dtTemp.ImportRow(_nRow);
				}
			}
			if (dtTemp == null) {
				MessageBox.Show("선택한 주문내역이 없는경우\n\n플레이오토에 수집된 모든 주문건을 대상으로 송장을 등록합니다." 
					, Properties.Resources.Str01055);
			}

			SLinkerDeliveryImportWindow _windows = new SLinkerDeliveryImportWindow();
			_windows.Owner = this.Owner;
			_windows.m_dtTable = dtTemp;
			_windows.ShowDialog();
		}

		/// <summary>
		/// [송장가져오기] 매출넘김 송장번호 입력
		/// </summary>
		private void txtSaleDelivery_KeyDown(object sender, KeyEventArgs e) {
			// Return with a non-empty invoice number posts as sales every unposted row that
			// carries that invoice, then clears the box.
			if (e.Key == Key.Return && txtSaleDelivery.Text.ToString() != string.Empty) {
				SaleOrOrderDelivery(true, txtSaleDelivery.Text.ToString());
				dataGrid1.UnselectAll();
				txtSaleDelivery.Text = string.Empty;
			}
		}
		
		/// <summary>
		/// [송장가져오기] 주문넘김 송장번호 입력
		/// </summary>
		private void txtOrderDelivery_KeyDown(object sender, KeyEventArgs e) {
			// The same for order posting.
			if (e.Key == Key.Return && txtOrderDelivery.Text.ToString() != string.Empty) {
				SaleOrOrderDelivery(false, txtOrderDelivery.Text.ToString());
				dataGrid1.UnselectAll();
				txtOrderDelivery.Text = string.Empty;
			}
		}

		/// <summary>
		/// 입력된 송장번호로 매출넘김 or 주문넘김
		/// </summary>
		/// <param name="_bSaleYn">매출(true) | 주문(false)</param>
		private void SaleOrOrderDelivery(bool _bSaleYn, string _sDeliveryNum) {

			if (m_dtTable == null) {
				MessageBox.Show("검색된 주문자료가 없습니다.", Properties.Resources.Str01055);
				return;
			}

			// Everything is selected so every grid row is searched. The key handler clears the
			// selection afterwards.
			dataGrid1.SelectAll();
			int iCount = 0;

            if (dataGrid1.SelectedItems.Count > 0) {
                foreach (var item in dataGrid1.SelectedItems) {
                    System.Data.DataRow nRow = (item as System.Data.DataRowView).Row;
                    // Counts unposted rows whose delivery_invoice matches. Zero stops with a
                    // message.
                    if (nRow["sale_midx"].ToString() == "" && nRow["ord_midx"].ToString() == ""
                        && (nRow["delivery_invoice"].ToString() == _sDeliveryNum)) {
                        iCount++;
                    }
                }
            }

            if (iCount == 0) {
				MessageBox.Show("해당 송장번호로 조회된 주문내역이 없거나\n\n이미 매출/주문 처리를 하였습니다.", "확인");
				return;
			}

			m_dtTable_Err.Clear();

			// Each matching row must resolve to a site customer, which may open the customer
			// finder.
			if (!TransValid_Delivery(_sDeliveryNum)) return;

			ShopMallOrderToSaleDialog _dialog = new ShopMallOrderToSaleDialog(false, true, true);
			_dialog.Owner = this.Owner;
			if (!_bSaleYn) _dialog.m_bOrdYn = true;
			// The dialog's office comes from config, not from m_iOcode.
			_dialog.m_iOcode = int.Parse(GVar.ConfigDB.GetValue("샵링커관할사업장", "1"));
			var _psResult = _dialog.ShowDialog();
			if (_psResult != true) return;

			DateTime _destDate = _dialog.ResultDate;
			int _iDateType = _dialog.ResultDateType;
			int _iStorehouseCode = _dialog.ResultStorehouseCode;

			// The progress maximum is every row, because everything is selected.
			var _dCount = double.Parse(dataGrid1.SelectedItems.Count.ToString());
			int _iSuccessCount = 0;
			ProgressDialog _pDlg = new ProgressDialog();
			_pDlg.Show(this.Owner, "주문자료처리중...", _dCount);

            if (dataGrid1.SelectedItems.Count > 0) {
                foreach (var item in dataGrid1.SelectedItems) {
                    System.Data.DataRow _nRow = (item as System.Data.DataRowView).Row;
                    if (_nRow["sale_midx"].ToString() == "" && _nRow["ord_midx"].ToString() == ""
                        && (_nRow["delivery_invoice"].ToString() == _sDeliveryNum)) {
                        _pDlg.Increase();
                        if (Trans_Main(_nRow, _destDate, _iDateType, _iStorehouseCode, _bSaleYn)) {
                            _iSuccessCount++;
                        }
                    }
                }
            }

			_pDlg.Close();

			// Equal counts show the short message. Otherwise the error list opens.
			if (iCount == _iSuccessCount) {
				FloatMsg.Show("※ 처리대상 " + iCount.ToString() + "건 중 " + _iSuccessCount.ToString() + "건 성공", this, false, 1000);
				dataGrid1.Focus();
			}
			else {
				ShowErrDataTable("※ 처리대상 " + iCount.ToString() + "건 중 " + _iSuccessCount.ToString() + "건 성공");
			}
		}

		/// <summary>
		/// [매출/주문 넘김/삭제(송장번호 포함)] TransValidation 체크 
		/// </summary>
		/// <returns></returns>
		private bool TransValid_Delivery(string _sDeliveryNum) {
			int iCount = 0;
			if (m_dtTable == null) {
				MessageBox.Show("검색된 주문자료가 없습니다.", Properties.Resources.Str01055);
				return false;
			}
			if (dataGrid1.SelectedItems.Count == 0) {
				MessageBox.Show("[매출/주문 넘김] 처리할 주문자료가 없습니다.", Properties.Resources.Str01055);
				return false;
			}

			iCount = 0;
            if (dataGrid1.SelectedItems.Count > 0) {
                foreach (var item in dataGrid1.SelectedItems) {
                    System.Data.DataRow _nRow = (item as System.Data.DataRowView).Row;
                    // Only unposted rows carrying the invoice are checked. One without a customer
                    // refuses the whole run.
                    if (_nRow["sale_midx"].ToString() == "" && _nRow["ord_midx"].ToString() == ""
                        && (_nRow["delivery_invoice"].ToString() == _sDeliveryNum)) {
                        // Each unposted row with this invoice must resolve to a customer, or the
                        // whole run is refused. The check may open the customer finder.
                        if (GetGodo5_Cust_Valid(_nRow) == -1) {
                            MessageBox.Show("주문자명: [" + _nRow["ordername"]?.ToString() + "]에 대한 거래처를 설정하지 않았습니다.", Properties.Resources.Str01055);
                            return false;
                        }
                        iCount++;
                    }
                }
            }
			if (iCount == 0) {
				MessageBox.Show("매출/주문으로 처리할 자료가 없습니다.", Properties.Resources.Str01055);
				return false;
			}

			return true;
		}
        #endregion

        #region ★★★ Private Method (7) - 매출/주문삭제
        /// <summary>
        /// [삭제] 클릭
        /// </summary>
        private void btnDel_Click(object sender, RoutedEventArgs e) {
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT, false, true, true)) return;
            TransDel();
        }

        private void TransDel()
        {
            m_dtTable_Err.Clear();

            if (!TransDelValid()) return;

            // The question's default answer is Yes here.
            if (MsgBox.ShowYesNo("정말 선택한 주문자료와 연결된 [주문/매출] 매핑자료를\n삭제 하시겠습니까?\n\n매핑전 자료는 건너뜁니다.", "매핑삭제") == MessageBoxResult.No) return;

            double _dCount = double.Parse(dataGrid1.SelectedItems.Count.ToString());
            int _iSuccessCount = 0;
            int _iSelectCount = 0;
            ProgressDialog _pDlg = new ProgressDialog();
            _pDlg.Show(this.Owner, "매핑자료삭제중...", _dCount);

            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (var item in dataGrid1.SelectedItems)
                {
                    System.Data.DataRow _nRow = (item as System.Data.DataRowView).Row;
                    // A row linked as both a sale and an order counts twice, so one such row gives
                    // 2 attempts.
                    if (_nRow["sale_midx"].ToString() != "")
                    {
                        _pDlg.Increase();
                        _iSelectCount++;
                        if (SaleDel(_nRow))
                        {
                            _iSuccessCount++;
                        }
                    }
                    if (_nRow["ord_midx"].ToString() != "")
                    {
                        _pDlg.Increase();
                        _iSelectCount++;
                        if (OrdDel(_nRow))
                        {
                            _iSuccessCount++;
                        }
                    }
                }
            }

            _pDlg.Close();

            if(_iSelectCount == _iSuccessCount)
            {
                FloatMsg.Show("※ 처리대상 " + _iSelectCount.ToString() + "건 중 " + _iSuccessCount.ToString() + "건 성공", this, false, 1000);
                dataGrid1.Focus();
            }
            else
            {
                ShowErrDataTable("※ 처리대상 " + _iSelectCount.ToString() + "건 중 " + _iSuccessCount.ToString() + "건 성공");
            }
        }

        /// <summary>
        /// 매출 삭제
        /// </summary>
        /// <param name="_nRow"></param>
        /// <returns></returns>
        private bool SaleDel(DataRow _nRow)
        {
            string sql = string.Empty;
            // sale_midx from the grid row is the slip to delete.
            int _iMidx = GMod.ConvertToInt(_nRow["sale_midx"].ToString());
            DataTable dtTable = null;
            sql = "SELECT b.midx, b.seq, a.dealdate, b.taxno";
            sql += " FROM sale_m AS a";
            sql += " INNER JOIN sale_d AS b ON a.midx = b.midx";
            sql += " WHERE";
            sql += " b.midx = " + _iMidx.ToString();
            dtTable = GVar.Db.GetDataTable(sql);

            if (dtTable == null)
            {
                SetErrDataTable(_nRow, "매핑된 매출자료가 없습니다.");
                return false;
            }
            if (dtTable.Rows.Count == 0)
            {
                SetErrDataTable(_nRow, "매핑된 매출자료가 없습니다.");
                return false;
            }
            // Slips dated on or before the last closing date are not deleted.
            if (DateTime.Compare((DateTime)dtTable.Rows[0]["dealdate"], GVar.ConfigDB.LastClosingDate) <= 0)
            {
                SetErrDataTable(_nRow, "마감된 자료는 삭제불가");
                return false;
            }
            // A slip whose first detail line carries a tax invoice number is not deleted.
            if (dtTable.Rows[0]["taxno"].ToString() != String.Empty)
            {
                SetErrDataTable(_nRow, "세금계산서가 발행된 자료는 삭제불가");
                return false;
            }

            var saleDB = new SaleMstTable(GVar.Db, BizMode.SALE);
            var saleDetDB = new SaleDetTable(GVar.Db, BizMode.SALE);

            // Details are deleted one by one, and the first failure stops with an error.
            for (int i = 0; i < dtTable.Rows.Count; i++)
            {
                if (!saleDetDB.DeleteRow(_iMidx.ToString(), dtTable.Rows[i]["seq"].ToString(), true))
                {
                    SetErrDataTable(_nRow, "매핑자료 삭제중 오류가 발생하였습니다.");
                    return false;
                }
            }

            // The receipts and the master are removed only when no detail rows remain.
            if (GVar.Db.GetRowCount("sale_d", "midx = " + _iMidx.ToString(), true) == 0)
            {
                DeleteReceive(_iMidx.ToString());
                saleDB.DeleteEmptyMaster(_iMidx);
            }

            sql = "DELETE FROM playauto_sale_m";
            sql += " WHERE";
            sql += " midx = " + _iMidx.ToString();
            // With no site value selected, the key filter uses -1.
            if (this.cmbPlayAuto_Key.SelectedValue == null)
            {
                sql += " AND pt_kcode = -1";
            }
            else
            {
                sql += " AND pt_kcode = " + m_PlayAutoKey.ToString();
            }
            GVar.Db.ExecuteNonQuerySilent(sql);

            // The grid row is reset, so it can be posted again.
            _nRow["sale_trans"] = "미처리";
            _nRow["sale_midx"] = "";
            _nRow.AcceptChanges();
            return true;
        }

        /// <summary>
        /// 영수증 삭제
        /// </summary>
        /// <param name="_sDealidx">매출전표Key</param>
        private void DeleteReceive(string _sDealidx)
        {
            int _iCcode, _iLogCode;
            double _dTotal;
            DataTable dtData = null;
            string sql = string.Empty;

            // Loads every receipt that references the slip.
            sql = "SELECT * FROM receive AS a WHERE a.dealidx = " + _sDealidx;
            dtData = GVar.Db.GetDataTable(sql);
            if (dtData == null)
                return;
            if (dtData.Rows.Count > 0)
            {
                RecvPayTable _DBRecvPay = new RecvPayTable(GVar.Db);
                for (int i = 0; i < dtData.Rows.Count; i++)
                {
                    DataRow _nRow = dtData.Rows[i];
                    // 거래처Key
                    _iCcode = int.Parse(_nRow["ccode"].ToString());
                    // 수금 총합
                    _dTotal = double.Parse(_nRow["total"].ToString());
                    _iLogCode = int.Parse(_nRow["b_logcode"].ToString());

                    // For each receipt: log, restore the balance, update the office balance, then
                    // delete. A failed balance update or delete stops the loop.
                    _DBRecvPay.WriteLog(null, BizMode.SALE, 2, int.Parse(_nRow["nidx"].ToString())
                        ,0, DataInputPath.PLAYAUTO_ORDER);   // 수금자료 삭제 Log작성하기

                    if (!Before_Customers_Update(_iCcode, _dTotal))
                        break;

                    if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
                    {
                        var _nOcode = GMod.ConvertToInt(_nRow["ocode"]);
                        OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(GVar.Db, _iCcode, _nOcode, "recvbl", _dTotal);
                    }

                    if (!_DBRecvPay.DeleteRow_Biz(_nRow["nidx"].ToString(), false, BizMode.SALE
                        , true, _iLogCode))
                        break;
                }
            }
        }

        /// <summary>
        /// Receive Delete -> Dealer Balance Update
        /// </summary>
        /// <param name="_ccode">거래처코드</param>
        /// <param name="_total">합계금액</param>
        /// <returns>성공여부</returns>
        private bool Before_Customers_Update(int _ccode, double _total)
        {
            string sql = string.Empty;

            sql = "UPDATE customers SET ";
            // Adds the receipt total back. For example 17000 + 33000 = 50000.
            sql += " cur_recvbl = cur_recvbl + " + _total.ToString();
            // Setting data_updated to its own value leaves it unchanged by this update.
            sql += " , data_updated = data_updated";
            sql += "  where code = " + _ccode.ToString();
            if (sql != string.Empty)
                if (GVar.Db.ExecuteNonQuery(sql) <= 0)
                    return false;

            return true;
        }

        /// <summary>
        /// 매출 매핑전표 생성시 오류가 발생하여 생성된 전표 매핑 데이터 롤백
        /// </summary>
        /// <param name="_nRow">DataGrid Row</param>
        /// <param name="_iNidx">매출전표Key</param>
        private void SaleDelRollBack(DataRow _nRow, int _iNidx)
        {
            string sql = string.Empty;
            bool rollbackDeleteAll = false;
            DataTable dtTable = null;

            sql = "SELECT b.midx, b.seq, a.dealdate, b.taxno";
            sql += " FROM sale_m AS a";
            sql += " INNER JOIN sale_d AS b ON a.midx = b.midx";
            sql += " WHERE";
            sql += " b.midx = " + _iNidx.ToString();
            dtTable = GVar.Db.GetDataTable(sql);

            if (dtTable == null)
                return;
            // A master without details takes the short path: the empty master and the link are
            // removed.
            if (dtTable.Rows.Count == 0)
                rollbackDeleteAll = true;

            var saleDB = new SaleMstTable(GVar.Db, BizMode.SALE);
            var saleDetDB = new SaleDetTable(GVar.Db, BizMode.SALE);

            if (rollbackDeleteAll)
            {
                if (GVar.Db.GetRowCount("sale_d", "midx = " + _iNidx.ToString(), true) == 0)
                {
                    saleDB.DeleteEmptyMaster(_iNidx);
                }
                sql = "DELETE FROM playauto_sale_m";
                sql += " WHERE";
                sql += " midx = " + _iNidx.ToString();
                if (this.cmbPlayAuto_Key.SelectedValue == null)
                {
                    sql += " AND pt_kcode = -1";
                }
                else
                {
                    sql += " AND pt_kcode = " + m_PlayAutoKey.ToString();
                }
                GVar.Db.ExecuteNonQuerySilent(sql);
                return;
            }

            // Deletes every detail, then removes the master when none remain, then drops the link.
            for (int i = 0; i < dtTable.Rows.Count; i++)
            {
                saleDetDB.DeleteRow(_iNidx.ToString(), dtTable.Rows[i]["seq"].ToString(), true);
            }

            if (GVar.Db.GetRowCount("sale_d", "midx = " + _iNidx.ToString(), true) == 0)
            {
                saleDB.DeleteEmptyMaster(_iNidx);
            }

            sql = "DELETE FROM playauto_sale_m";
            sql += " WHERE";
            sql += " midx = " + _iNidx.ToString();
            if (this.cmbPlayAuto_Key.SelectedValue == null)
            {
                sql += " AND pt_kcode = -1";
            }
            else
            {
                sql += " AND pt_kcode = " + m_PlayAutoKey.ToString();
            }
            GVar.Db.ExecuteNonQuerySilent(sql);
        }

        /// <summary>
        /// 주문 삭제
        /// </summary>
        /// <param name="_nRow"></param>
        /// <returns></returns>
        private bool OrdDel(DataRow _nRow)
        {
            string sql = string.Empty;
            // ord_midx is the order to delete. It has no closing or tax invoice checks.
            int _iMidx = GMod.ConvertToInt(_nRow["ord_midx"].ToString());
            DataTable dtTable = null;
            sql = "SELECT b.midx, b.seq";
            sql += " FROM sale_ord_m AS a";
            sql += " INNER JOIN sale_ord_d AS b ON a.midx = b.midx";
            sql += " WHERE";
            sql += " b.midx = " + _iMidx.ToString();
            dtTable = GVar.Db.GetDataTable(sql);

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

            var saleOrderDB = new SaleOrderMstTable(GVar.Db, BizMode.SALE);
            var saleOrderDetDB = new SaleOrderDetTable(GVar.Db, BizMode.SALE, BelnenorMakeType.BASIC);

            // Details are deleted one by one, and the first failure stops with an error.
            for (int i = 0; i < dtTable.Rows.Count; i++)
            {
                if (!saleOrderDetDB.DeleteRow(_iMidx.ToString(), dtTable.Rows[i]["seq"].ToString(), true))
                {
                    SetErrDataTable(_nRow, "매핑자료 삭제중 오류가 발생하였습니다.");
                    return false;
                }
            }

            // The master is removed only when no detail rows remain.
            if (GVar.Db.GetRowCount("sale_ord_d", "midx = " + _iMidx.ToString(), true) == 0)
            {
                saleOrderDB.DeleteEmptyMaster(_iMidx);
            }

            sql = "DELETE FROM playauto_ord_m";
            sql += " WHERE";
            sql += " midx = " + _iMidx.ToString();
            if (this.cmbPlayAuto_Key.SelectedValue == null)
            {
                sql += " AND pt_kcode = -1";
            }
            else
            {
                sql += " AND pt_kcode = " + m_PlayAutoKey.ToString();
            }

            GVar.Db.ExecuteNonQuerySilent(sql);

            _nRow["order_trans"] = "미처리";
            _nRow["ord_midx"] = "";
            _nRow.AcceptChanges();
            return true;
        }

        /// <summary>
        /// 주문 매핑전표 생성시 오류가 발생하여 생성된 전표 매핑 데이터 롤백
        /// </summary>
        /// <param name="_nRow">DataGrid Row</param>
        /// <param name="_iNidx">매출전표Key</param>
        private void OrdDelRollBack(DataRow _nRow, int _iNidx)
        {
            string sql = string.Empty;
            bool rollbackDeleteAll = false;
            DataTable dtTable = null;

            sql = "SELECT b.midx, b.seq";
            sql += " FROM sale_ord_m AS a";
            sql += " INNER JOIN sale_ord_d AS b ON a.midx = b.midx";
            sql += " WHERE";
            sql += " b.midx = " + _iNidx.ToString();
            dtTable = GVar.Db.GetDataTable(sql);

            if (dtTable == null)
                return;
            // Same short path as SaleDelRollBack when there are no details.
            if (dtTable.Rows.Count == 0)
                rollbackDeleteAll = true;

            var saleOrderDB = new SaleOrderMstTable(GVar.Db, BizMode.SALE);
            var saleOrderDetDB = new SaleOrderDetTable(GVar.Db, BizMode.SALE, BelnenorMakeType.BASIC);

            if (rollbackDeleteAll)
            {
                if (GVar.Db.GetRowCount("sale_ord_d", "midx = " + _iNidx.ToString(), true) == 0)
                {
                    saleOrderDB.DeleteEmptyMaster(_iNidx);
                }
                sql = "DELETE FROM playauto_ord_m";
                sql += " WHERE";
                sql += " midx = " + _iNidx.ToString();
                if (this.cmbPlayAuto_Key.SelectedValue == null)
                {
                    sql += " AND pt_kcode = -1";
                }
                else
                {
                    sql += " AND pt_kcode = " + m_PlayAutoKey.ToString();
                }
                GVar.Db.ExecuteNonQuerySilent(sql);
                return;
            }

            for (int i = 0; i < dtTable.Rows.Count; i++)
            {
                saleOrderDetDB.DeleteRow(_iNidx.ToString(), dtTable.Rows[i]["seq"].ToString(), true);
            }

            if (GVar.Db.GetRowCount("sale_ord_d", "midx = " + _iNidx.ToString(), true) == 0)
            {
                saleOrderDB.DeleteEmptyMaster(_iNidx);
            }

            sql = "DELETE FROM playauto_ord_m";
            sql += " WHERE";
            sql += " midx = " + _iNidx.ToString();
            if (this.cmbPlayAuto_Key.SelectedValue == null)
            {
                sql += " AND pt_kcode = -1";
            }
            else
            {
                sql += " AND pt_kcode = " + m_PlayAutoKey.ToString();
            }
            GVar.Db.ExecuteNonQuerySilent(sql);
        }

        /// <summary>
        /// [삭제] Validation
        /// </summary>
        /// <returns></returns>
        private bool TransDelValid()
        {
            int iCount = 0;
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

            iCount = 0;
            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (var item in dataGrid1.SelectedItems)
                {
                    System.Data.DataRow _nRow = (item as System.Data.DataRowView).Row;
                    // Counts rows with a sale or an order link. Zero stops the delete.
                    if (_nRow["sale_midx"].ToString() != "" || _nRow["ord_midx"].ToString() != "")
                    {
                        iCount++;
                    }
                }
            }
            if (iCount == 0)
            {
                MessageBox.Show("[매출/주문]을 삭제처리할 자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            return true;
        }
        #endregion

        #region ★★★ Private Method (8) - Helper
        /// <summary>
        /// Api Key와 쇼핑몰 코드 세팅
        /// </summary>
        /// <returns></returns>
        private bool SetApiCodeSetting()
        {
            string sql = string.Empty;
            DataTable dtTable = null;
            // The rule is reset to 0 until maptype is read.
            m_iSyncType = 0; // 일단 원가로..
            SetSiteInfoSetting();

            // Length is the total element count of the 2-D array, so 0 means no site.
            if (m_sSite_Info.Length <= 0)
            {
                return false;
            }

            sql = "SELECT b.site_code, b.site_id, a.code, a.api_key ";
            sql += ", c.ocode ";
            sql += ", a.maptype ";
            sql += " FROM playauto_key AS a";
            // Joins the first site's mapping, with the code and id escaped.
            sql += " LEFT JOIN playauto_cust AS b ON b.site_code = '" + GMod.CnvSQLData(m_sSite_Info[0, 0], false) + "' and b.site_id = '" + GMod.CnvSQLData(m_sSite_Info[1, 0], false) + "'";
            // The inner join requires the site to map to a customer. Without one there is no row,
            // and the search stops.
            sql += " INNER JOIN customers AS c ON b.ccode=c.code ";
            // Limited to the login office's key.
            sql += string.Format(" WHERE a.ocode = '{0}'", GVar.LoginUser.OfficeCode);

            dtTable = GVar.Db.GetDataTable(sql);

            if (dtTable == null)
            {
                return false;
            }
            if (dtTable.Rows.Count == 0)
            {
                return false;
            }
            m_iOcode = GMod.ConvertToInt(dtTable.Rows[0]["ocode"].ToString());
            // maptype becomes the pricing rule for the next posting.
            m_iSyncType = int.Parse(dtTable.Rows[0]["maptype"].ToString());

            return true;
        }

        /// <summary>
        /// 검색 콤보박스에 선등록된 사이트정보 세팅
        /// </summary>
        private void SetSiteInfoSetting()
        {
            // Index 0 is ALL: every registered site and no customer link.
            if (this.cmbPlayAuto_Key.SelectedIndex == 0)
            {
                m_sSite_Info = DbObject.PlayAutoSiteTable.GetAllPlayAutoSiteInfo("");
                m_sCcode_Link = String.Empty;
            }
            else if (this.cmbPlayAuto_Key.SelectedIndex < 0)
            {
                // 전체 검색값을 넣은 뒤
                m_sSite_Info = DbObject.PlayAutoSiteTable.GetAllPlayAutoSiteInfo(string.Empty);
                // With no selection, every site is used as well.
                m_sCcode_Link = string.Empty;
            }
            else
            {
                // Combo values are code,id. For example S01,shop1 gives [0,0] = S01 and [1,0] =
                // shop1.
                string[,] _sSite_Info = new string[2, 1];
                string[] _sCombo = this.cmbPlayAuto_Key.SelectedValue?.ToString().Split(',');
                _sSite_Info[0, 0] = _sCombo[0];
                _sSite_Info[1, 0] = _sCombo[1];
                m_sSite_Info = _sSite_Info;
                // The customer linked to that site.
                m_sCcode_Link = DbObject.PlayAutoSiteTable.GetPlayAutoCcode(m_sSite_Info[0, 0], m_sSite_Info[1, 0]);
            }
        }

        /// <summary>
        /// 테이블 행이 존재하는지와 유효성을 체크(주문하나당 상세리스트를 전부 보냄.)
        /// </summary>
        /// <returns>유효성 결과</returns>
        private bool GetPlayAutoTableValid(DataRow _nRow, DataRow _nRow_Cust, DateTime _dateTime, out DataTable _dtReturn)
        {
            bool _bValid = false;
            string sql = string.Empty;
            int i = 0;

            DataTable dtTable = null;

            _dtReturn = null;

            // Detail lines for the order's Number. A null or empty result logs an error.
            _dtReturn = m_ModPlayAuto.PlayAutoOrderSearchDetail(GVar.Db, _nRow["Number"].ToString(), false);

            if (_dtReturn == null)
            {
                SetErrDataTable(_nRow, "주문번호: [" + _nRow["OrderCode"].ToString() + "]에 상세자료를 가져오지 못하였습니다.");
                return false;
            }
            if (_dtReturn.Rows.Count == 0)
            {
                SetErrDataTable(_nRow, "주문번호: [" + _nRow["OrderCode"].ToString() + "]에 상세자료를 가져오지 못하였습니다.");
                return false;
            }

            // 추가구매상품을 모두 개별 매출로 올려주기 위해 한 번 더 정리
            DataTable _dtReturn_etc = _dtReturn.Clone();
            // Each original line is copied, followed by one extra line per plus option, unless the
            // line is already an add-on.
            foreach (DataRow drRow in _dtReturn.Rows)
            {
                DataRow _nNewRow = _dtReturn_etc.NewRow();
                _nNewRow.ItemArray = drRow.ItemArray;
                _dtReturn_etc.Rows.Add(_nNewRow);
                
                // 추가구매상품이 있으면 추가구매상품 수만큼 Row 를 더 만든다.
                if (_nNewRow["PlusOption"].ToString() != string.Empty && _nNewRow["MasterCode"].ToString() != "추가구매상품")
                {
                    string[] _aPlusOption = _nNewRow["PlusOption"].ToString().Split(',');
                    for(i=0;i<_aPlusOption.Count();i++)
                    {
                        DataRow _nNewRow_etc = _dtReturn_etc.NewRow();
                        _nNewRow_etc.ItemArray = drRow.ItemArray;

                        // Each part is split at slashes. The name comes first, and later pieces
                        // give the count or price by their unit marker. For example Gift/1500 with
                        // the price marker gives count 1 and price 1500.
                        string[] _saPlusOption = _aPlusOption[i].TrimStart(' ').Split('/');
                        string _sPlusOptionName = string.Empty;
                        // Defaults are count 1 and price 0.
                        int _iPlsuOptionCount = 1;
                        double _dPlusOptionPrice = 0;

                        if (_saPlusOption.Count() > 0)
                        {
                            _sPlusOptionName = _saPlusOption[0].ToString();
                            // 3: 2개 / 3000원, 2: 1개, 1: 500원
                            if (_saPlusOption.Count() >= 2)
                            {
                                for(int j=1; j < _saPlusOption.Count(); j++)
                                {
                                    // IndexOf > 0 needs the marker to come after at least one
                                    // character.
                                    if(_saPlusOption[j].ToString().IndexOf("개") > 0)
                                    {
                                        _iPlsuOptionCount = GMod.ConvertToInt(_saPlusOption[j].ToString().Replace("개",""));
                                    }
                                    if (_saPlusOption[j].ToString().IndexOf("원") > 0)
                                    {
                                        _dPlusOptionPrice = GMod.ConvertToDouble(_saPlusOption[j].ToString().Replace("원", ""));
                                    }
                                }
                            }

                            // 단가가 없으면 매핑리스트 상품명을 기준으로 단가를 가져오고, 금액을 채워준다
                            if(_dPlusOptionPrice <= 0)
                            {
                                // With no price in the text, the price comes from the add-on's
                                // mapped product through the customer price lookup for the date.
                                // No mapping leaves 0.
                                sql = "SELECT b.code as pcode, b.code1, b.name, b.norm, b.tax_yn, b.packqty, b.bowlpackqty, c.saleprice";
                                sql += " FROM playauto_prod AS a" ;
                                sql += " INNER JOIN product_m AS b ON a.pcode = b.code";
                                sql += " INNER JOIN product_d AS c ON b.code = c.pcode";
                                sql += " WHERE a.pt_pmcode = '추가구매상품'";
                                sql += string.Format(" AND c.ocode={0}", GVar.LoginUser.OfficeCode);
                                sql += string.Format(" AND a.pt_pname = '{0}'", GMod.CnvSQLData(_sPlusOptionName, false));

                                DataRow _drPlusOption = GVar.Db.GetDataRow(sql);
                                if (_drPlusOption != null)
                                {
                                    // 고객별판매단가 조회하여 단가금액 계산
                                    {
                                        // 상품판매가 조회
                                        double[] _dPrices = ProductTable.GetAllPrices(GVar.Db, int.Parse(_drPlusOption["pcode"].ToString()), int.Parse(_nRow_Cust["ocode"].ToString()));

                                        // 거래처네임 가격
                                        int _iPcode = GMod.ConvertToInt(_drPlusOption["pcode"]);
                                        int _iCcode = GMod.ConvertToInt(_nRow_Cust["ccode"].ToString());
                                        int _iOcode = GMod.ConvertToInt(_nRow_Cust["ocode"].ToString());
                                        _dPlusOptionPrice = FnPrice.GetCustPrice(GVar.Db, _iPcode, _iCcode, BizMode.SALE, _iOcode, _dateTime, -1
                                            , _dPrices[0], _dPrices[1], _dPrices[2]);
                                    }
                                }
                            }
                        }
                        // The extra line becomes an add-on item: count × price is its amount, so 2
                        // × 3000 = 6000. Its delivery price is 0, so the fee is counted once.
                        _nNewRow_etc["MasterCode"] = "추가구매상품";
                        _nNewRow_etc["ProdName"] = _sPlusOptionName;
                        _nNewRow_etc["Count"] = _iPlsuOptionCount;
                        _nNewRow_etc["Option"] = string.Empty;
                        _nNewRow_etc["PlusOptionPrice"] = 0;
                        _nNewRow_etc["CostPrice"] = _dPlusOptionPrice;
                        _nNewRow_etc["Price"] = _iPlsuOptionCount * _dPlusOptionPrice;
                        _nNewRow_etc["SupplyPrice"] = 0;
                        _nNewRow_etc["DelivPrice"] = 0;

                        _dtReturn_etc.Rows.Add(_nNewRow_etc);
                    }
                }
            }
            // The expanded table replaces the original whenever it has rows.
            if(_dtReturn_etc != null)
            {
                if(_dtReturn_etc.Rows.Count > 0)
                {
                    _dtReturn = _dtReturn_etc;
                }
            }

            // Row 별로 상품처리상태 체크
            for (i = 0; i < _dtReturn.Rows.Count; i++)
            {
                DataRow _nDTRow = _dtReturn.Rows[i];

                // Only lines in the eight listed states are mapped. All others are logged and
                // skipped.
                if (_nDTRow["OrderState"].ToString() == "신규주문" ||
                _nDTRow["OrderState"].ToString() == "송장출력" ||
                _nDTRow["OrderState"].ToString() == "송장입력" ||
                _nDTRow["OrderState"].ToString() == "출고" ||
                _nDTRow["OrderState"].ToString() == "배송중" ||
                _nDTRow["OrderState"].ToString() == "수취확인" ||
                _nDTRow["OrderState"].ToString() == "정산완료" ||
                _nDTRow["OrderState"].ToString() == "주문확인"
                )
                {
                    dtTable = null;
                    //매핑 요청
                    sql = String.Empty;
                    sql = "SELECT b.code, b.code1, b.name, b.norm, b.tax_yn, b.packqty, b.bowlpackqty FROM playauto_prod AS a";
                    sql += " INNER JOIN product_m AS b ON a.pcode = b.code";
                    sql += " WHERE 1 = 1";
                    // 추가구매상품인 경우
                    if (_nDTRow["MasterCode"].ToString() == "추가구매상품")
                    {
                        // The add-on name is taken from the row's own product name and escaped
                        // when it is added to the query.
                        string[] _saPlusOption = _nDTRow["ProdName"].ToString().TrimStart(' ').Split('/');
                        string _sPlusOptionName = string.Empty;
                        if (_saPlusOption.Count() <= 0)
                        {
                            continue;
                        }
                        // The add-on is matched by the name before the first slash.
                        _sPlusOptionName = _saPlusOption[0].ToString();
                        sql += " AND pt_pname = '" + GMod.CnvSQLData(_sPlusOptionName, false) + "'";
                    }
                    else // 일반상품인 경우
                    {
                        // Regular lines match on product name and option name.
                        sql += " AND pt_pname = '" + GMod.CnvSQLData(_nDTRow["prodname"].ToString(), false) + "'";
                        sql += " AND pt_opname = '" + GMod.CnvSQLData(_nDTRow["Option"].ToString(), false) + "'";
                    }

                    dtTable = GVar.Db.GetDataTable(sql);
                    // A line without a mapping is logged and skipped. The order still posts if
                    // another line maps.
                    if (dtTable == null)
                    {
                        SetErrDataTable(_nRow, "주문번호: [" + _nRow["Number"].ToString() + "], 상세주문번호 : [" + _nDTRow["OrderCode"].ToString() + "]에 매핑상품이 없기때문에 해당 상품은 건너뜁니다.");
                        continue;
                    }
                    if (dtTable.Rows.Count == 0)
                    {
                        SetErrDataTable(_nRow, "주문번호: [" + _nRow["Number"].ToString() + "], 상세주문번호 : [" + _nDTRow["OrderCode"].ToString() + "]에 매핑상품이 없기때문에 해당 상품은 건너뜁니다.");
                        continue;
                    }
                    // The mapped code, name, spec, tax flag and pack sizes go into the line for
                    // the detail export.
                    _nDTRow["detail_pcode"] = dtTable.Rows[0]["code"].ToString();
                    _nDTRow["detail_pname"] = dtTable.Rows[0]["name"].ToString();
                    _nDTRow["detail_pnorm"] = dtTable.Rows[0]["norm"].ToString();
                    _nDTRow["detail_tax_type"] = dtTable.Rows[0]["tax_yn"].ToString();
                    _nDTRow["packqty"] = dtTable.Rows[0]["packqty"].ToString();
                    _nDTRow["bowlpackqty"] = dtTable.Rows[0]["bowlpackqty"].ToString();
                    _nDTRow.AcceptChanges();
                }
                else
                {
                    SetErrDataTable(_nRow, "주문번호: [" + _nDTRow["orderCode"].ToString() + "], 상세주문번호 : [" + _nDTRow["Number"].ToString() + "]는 자료를 처리할 주문상태가 아닙니다." + "\n" + "처리가능주문상태 : 신규주문, 송장출력, 송장입력, 출고, 배송중, 수취확인, 정산완료, 주문확인");
                    continue;
                }
            }

            // The order is valid when at least one line got a product code.
            for (i = 0; i < _dtReturn.Rows.Count; i++)
            {
                if (_dtReturn.Rows[i]["detail_pcode"].ToString() != "")
                {
                    _bValid = true;
                    break;
                }
            }

            return _bValid;
        }

        /// <summary>
        /// 플레이오토 kode테이블에서 m_PlayAutoKey를 가져온다.
        /// </summary>
        private void SetPlayAutoKey()
        {
            string sql = string.Empty;
            // The first key of the login office. An empty result leaves -1.
            sql = string.Format("SELECT a.code FROM playauto_key AS a WHERE a.ocode = {0}", GVar.LoginUser.OfficeCode);
            sql = GVar.Db.ExecuteScalar(sql, false);
            if (sql != "")
            {
                m_PlayAutoKey = int.Parse(sql);
            }
        }

        /// <summary>
        /// 배송비 상품 가져오기
        /// </summary>
        private void GetPlayAutoKeyDeliveryItem()
        {
            string sql = "SELECT a.pcode, b.name ";
            sql += " FROM playauto_prod as a ";
            sql += " INNER JOIN product_m as b on a.pcode=b.code ";
            sql += String.Format(" WHERE a.pt_kcode = {0}", m_PlayAutoKey);
            // The fee product is the playauto_prod row with the fixed fee name under the current
            // key.
            sql += " AND a.pt_pname = '배송비매핑'";
            DataTable dtTable = GVar.Db.GetDataTable(sql);
            if(dtTable == null)
            {
                m_sPcode_Delivery = -1;
                m_sPname_Delivery = string.Empty;
                return;
            }
            if (dtTable.Rows.Count > 0)
            {
                m_sPcode_Delivery = int.Parse(dtTable.Rows[0]["pcode"].ToString());
                m_sPname_Delivery = dtTable.Rows[0]["name"].ToString();
                return;
            }

            // Without a mapping and with the arbitrary option off, the option window opens at
            // startup. Cancel keeps -1.
            if (m_cfgForm.GetValue("플레이오토_배송비임의상품처리여부", "False") == "False")
            {
                MessageBox.Show("배송비가 매핑되지 않았습니다. 화면상단 [설정]에서 배송비 매핑등록을 하거나, [배송비 임의상품으로 처리]옵션을 설정하세요. ", Properties.Resources.Str01052);
                var frm = new PlayAutoOrderOptionWindow(m_cfgForm);
                frm.Owner = this.Owner;
                frm.sRetPcode = m_sPcode_Delivery;
                frm.sRetPname = m_sPname_Delivery;
                frm.m_PlayAutoKey = m_PlayAutoKey;
                var bRet = frm.ShowDialog();
                if (bRet != true)
                {
                    return;
                }
                m_sPcode_Delivery = frm.sRetPcode;
                m_sPname_Delivery = frm.sRetPname;
            }
        }

        /// <summary>
        /// 특정한 길이만큼 문자열을 공백으로 패딩
        /// </summary>
        /// <param name="text">원본문자 :: null str 인경우 공백문자리턴</param>
        /// <param name="length">원하는  패딩문자 총길이</param>
        /// <param name="isLeftPad">false: 오른쪽공백추가, True: 왼쪽공백추가</param>
        /// <returns>패딩이 적용된 문자열</returns>
        private string KorPad(string text, int length, bool isLeftPad) {
            // Pads or cuts text to a byte length in Encoding.Default. For example, text of 3 bytes
            // with length 5 and isLeftPad false gives the text followed by two spaces.
            if (length == 0) return "";

            byte[] bText;
            byte[] bResult = new byte[length];

            //바이트 배열을 공백으로 초기화
            for (int i = 0; i < bResult.Length; i++) {
                // Every byte starts as the space byte.
                bResult[i] = System.Text.Encoding.Default.GetBytes(" ")[0];
            }
            // null gives all spaces.
            if (text == null) {
                return System.Text.Encoding.Default.GetString(bResult, 0, bResult.Length);
            }

            try {
                bText = System.Text.Encoding.Default.GetBytes(text);
            }
            catch (System.Exception) {
                return "";
            }

            if (bText.Length <= length)     //패드 길이 추가 가능
            {
                if (isLeftPad)      //왼쪽에 공백 패드 추가하고 문자열 오른쪽정렬
                {
                    Array.Copy(bText, 0, bResult, length - bText.Length, bText.Length);
                }
                else                //오른쪽에 공백 패드 추가하고 문자열 왼쪽정렬
                {
                    Array.Copy(bText, 0, bResult, 0, bText.Length);
                }
            }
            else          //잘라야함
            {
                //잘릴 문자가 2byte 문자 인지를 체크
                int BCount = 0;
                // Counts the bytes with the high bit set, going back from the last byte that is
                // kept.
                for (int i = length - 1; i >= 0; i--) {
                    if ((bText[i] & 0x80) != 0x80) break;
                    BCount++;
                }

                //홀수개면 잘린 2byte 문자이므로 공백 처리
                if (BCount % 2 == 1) {
                    // An odd count means the last kept byte starts a two-byte character, so it
                    // becomes a space. For example two plain bytes and then three high bytes, cut
                    // at 5, give a count of 3 and a space at index 4.
                    bText[length - 1] = System.Text.Encoding.Default.GetBytes(" ")[0];
                }
                Array.Copy(bText, 0, bResult, 0, length);
            }

            try {
                return System.Text.Encoding.Default.GetString(bResult, 0, bResult.Length);
            }
            catch (System.Exception) {
                return "";
            }
        }
		#endregion

		/// <summary>
		/// A change of process state runs the query again.
		/// </summary>
		private void cmbOrdProcess_SelectionChanged(object sender, SelectionChangedEventArgs e) {
			if (e.RemovedItems.Count == 0) {
				return;
			}

			btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
		}

		/// <summary>
		/// Opens the product mapping window for the current key.
		/// </summary>
		private void btnMapping_Click(object sender, RoutedEventArgs e) {
			var _PlayAutoMappingWindow = new PlayAutoMappingWindow(m_cfgForm) {
				Owner = this.Owner,
				m_iPt_Kcode = this.m_PlayAutoKey,
            };

            _PlayAutoMappingWindow.ShowDialog();

            InitFormConfig();
		}

		private void cmbTrans_SelectionChanged(object sender, SelectionChangedEventArgs e) {
			if (e.RemovedItems.Count == 0) {
				return;
			}
			// Saves the choice and then runs the query again.
			m_cfgForm.SetValue("처리여부", cmbTrans.SelectedIndex.ToString());
			btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
		}

		/// <summary>
		/// 플레이오토 DB패치
		/// </summary>
		private void PlayAutoDBPatch() {
			// 환경설정 매핑방식
			if (!GVar.Db.IsExistColumn("playauto_key", "maptype")) {
				// Adds maptype with default 0, so existing keys start on rule 0.
				string _sSQL = string.Empty;
				_sSQL = "";
				_sSQL += "ALTER TABLE `playauto_key`";
				_sSQL += " ADD COLUMN `maptype` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '매핑방식(0:쇼핑몰별, 1:주문자별)'";
				GVar.Db.ExecuteNonQuerySilent(_sSQL);
			}

            // 주문자 - 수령자 매핑 테이블 없으면 생성
            if (!GVar.Db.IsExistTable("playauto_usermapping"))
            {
                // Recipient mapping table, deleted and updated in cascade with customers and keys.
                string _sSQL = string.Empty;
                _sSQL = "";
                _sSQL += "CREATE TABLE `playauto_usermapping` (";
                _sSQL += " `code` INT(11) NOT NULL AUTO_INCREMENT COMMENT '고유번호',";
                _sSQL += " `ccode` INT(11) NOT NULL COMMENT '거래처코드',";
                _sSQL += " `pt_kcode` INT(11) NOT NULL COMMENT '환경설정 API키',";
                _sSQL += " `ordername` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '주문자명',";
                _sSQL += " `ordertel` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '주문자연락처',";
                _sSQL += " `orderhtel` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '주문자휴대전화',";
                _sSQL += " `recipientname` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '수령자명',";
                _sSQL += " `recipienttel` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '수령자연락처',";
                _sSQL += " `recipienthtel` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '수령자휴대전화',";
                _sSQL += " `orderid` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '주문자ID',";
                _sSQL += " PRIMARY KEY (`code`),";
                _sSQL += " INDEX `fk_playauto_usermapping__ccode` (`ccode`),";
                _sSQL += " INDEX `fk_playauto_usermapping__pt_kcode` (`pt_kcode`),";
                _sSQL += " INDEX `idx_playauto_usermapping__ordername` (`ordername`),";
                _sSQL += " INDEX `idx_playauto_usermapping__recipientname` (`recipientname`),";
                _sSQL += " INDEX `idx_playauto_usermapping__orderid` (`orderid`),";
                _sSQL += " CONSTRAINT `fk_playauto_usermapping__ccode` FOREIGN KEY (`ccode`) REFERENCES `customers` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,";
                _sSQL += " CONSTRAINT `fk_playauto_usermapping__pt_kcode` FOREIGN KEY (`pt_kcode`) REFERENCES `playauto_key` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
                _sSQL += " ) ENGINE=InnoDB CHARSET=utf8 COMMENT='플레이오토 주문자/수령자 매핑 테이블'";
                GVar.Db.ExecuteNonQuerySilent(_sSQL);
            }

            // Adds dbnumber with default '0' to both link tables, because the link check matches
            // on it.
            if (!GVar.Db.IsExistColumn("playauto_ord_m", "dbnumber"))
            {
                string _sSQL = string.Empty;
                _sSQL = "";
                _sSQL += "ALTER TABLE `playauto_ord_m`";
                _sSQL += " ADD COLUMN `dbnumber` VARCHAR(10) NOT NULL DEFAULT '0' COMMENT '주문자료 DB번호'";
                GVar.Db.ExecuteNonQuerySilent(_sSQL);
            }

            if (!GVar.Db.IsExistColumn("playauto_sale_m", "dbnumber"))
            {
                string _sSQL = string.Empty;
                _sSQL = "";
                _sSQL += "ALTER TABLE `playauto_sale_m`";
                _sSQL += " ADD COLUMN `dbnumber` VARCHAR(10) NOT NULL DEFAULT '0' COMMENT '주문자료 DB번호'";
                GVar.Db.ExecuteNonQuerySilent(_sSQL);
            }
        }
    }
    #endregion
}
