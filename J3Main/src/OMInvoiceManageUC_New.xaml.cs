/*
 * Loads the orders of every open-market store key of the chosen office into one grid, where they
 * can be printed, exported or used to import invoices. On load the office combo is filled first,
 * then InitData reads the office's site keys and the status and delivery-type lookup tables. The
 * query button runs RefreshSheet, which calls one fetcher per site key by its omcode; each fetcher
 * maps that site's own columns onto the common schema from CreateEmptyGridTable, and the merged
 * rows are sorted by orderDate. m_bIsAuthUpdate is set on load and on office change and cleared
 * after a successful query, and the fetchers read it to pass on or to reload the site's key row.
 * The export and import dialogs receive copies of the selected rows.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.Generic;

using MjLib;

using MjWpfForms;
using MjWpfControls;
using J3Main.Modules;
using J3Main.BaseClasses;

namespace J3Main
{
	/// <summary>
	/// 오픈마켓 > 송장관리
	/// </summary>
	[System.ComponentModel.DesignTimeVisible(false)]
	public partial class OMInvoiceManageUC_New: MdiChildCommon
	{
		/// <summary>
		/// Per-user form settings; the grid settings on the next field are looked up by this
		/// object's ID.
		/// </summary>
		private IConfigManager m_cfgForm;
		private IConfigManager m_cfgGrid;

        /// <summary>
        /// Merged result of the last query; it is null until the first query and again after an
        /// office change, and the export and import buttons test that null to require a query
        /// first.
        /// </summary>
        private DataTable m_dtGrid;
        /// <summary>
        /// Site key rows of the selected office; RefreshSheet reads their "code" and "omcode"
        /// columns to choose and call a fetcher.
        /// </summary>
        private DataTable m_dtSite;
        private ModNaverMarketApi m_modNaverApi;
        private J3Main.BaseClasses.Mod11STMarketApi m_mod11stApi;
        private ModCoupangWingMarketApi m_modCoupangApi;

        /// <summary>
        /// Lookup tables with code and name columns, used to turn a site's status or delivery code
        /// into a display name; they are loaded once in InitData.
        /// </summary>
        private DataTable m_dtStatus_Naver;
        private DataTable m_dtStatus_11st;
        private DataTable m_dtStatus_coupang;
        private DataTable m_dtDeliveryType_Naver;
        private DataTable m_dtDeliveryType_11st;

        /// <summary>
        /// True when the next query should refresh site authentication data; it is set by InitData
        /// and by an office change, and reset only after RefreshSheet succeeds.
        /// </summary>
        private bool m_bIsAuthUpdate;
        /// <summary>
        /// Cached 11st key row and the site code it was loaded for, so repeated queries of the same
        /// store skip reloading it.
        /// </summary>
        private DataRow m_dr11stSiteInfo;
        private int m_n11stSiteCode;

		/// <summary>
		/// <see cref="OMInvoiceManageUC_New"/>의 새 인스턴스를 초기화합니다.
		/// </summary>
		public OMInvoiceManageUC_New()
		{
			this.InitializeComponent();
			
			// The grid config depends on the form config's ID, so these two calls must stay in
			// this order.
			this.m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
			this.m_cfgGrid = GMod.GetUserGridConfig(this.m_cfgForm.GetID());

			// The three market API objects are shared instances taken from their Instance
			// properties, not created per form.
			m_modNaverApi = ModNaverMarketApi.Instance;
			m_mod11stApi = Mod11STMarketApi.Instance;
			m_modCoupangApi = ModCoupangWingMarketApi.Instance;
		}

		#region 폼관련 이벤트 처리기
		private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
		{
			// If the common load step fails the form closes before any control or data is set up.
			if(this.LoadedCommon(this.m_cfgForm) == false)
			{
				this.Close();
				return;
			}

			// InitControls must fill and select cmbOffice before InitData, which reads its
			// SelectedValue.
			this.InitSpread();
			this.InitControls();

			this.InitData();
		}

		/// <summary>
		/// Permission is checked after the content is rendered; without view permission the form
		/// closes.
		/// </summary>
		private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
		{
			// 권한 체크
            if (GVar.Auth.CheckAuth("OMInvoiceManageUC", DbObject.AuthorityType.VIEW_OR_USE, false, true, true) == false)
			{
				this.Close();
				return;
			}
		}

		private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
		{
			// Saves the form settings and then the grid layout so both are restored the next time
			// the form opens.
			this.ClosingCommon(this.m_cfgForm);

            dataGrid.MjSaveLayout();
		}

		private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// F5 queries, F7 prints and F8 exports to Excel, each only when no modifier key is
			// held, by raising the matching button's click.
			switch(e.Key)
			{
				case Key.F5 :
				{
					if(e.KeyboardDevice.Modifiers == ModifierKeys.None)
					{
						btnQuery.PerformClick();
					}
					break;
				}
                case Key.F7:
                {
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        btnPrint.PerformClick();
                    }
                    break;
                }
                case Key.F8:
				{
					if(e.KeyboardDevice.Modifiers == ModifierKeys.None)
					{
						btnExcel.PerformClick();
					}
					break;
				}
			}
		}
        #endregion

        #region 폼 하단 버튼 이벤트
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // The query calls every site's API, so the user confirms first; answering No leaves
            // the grid as it is.
            if (MsgBox.ShowYesNo("조회 시간이 오래 걸릴 수 있습니다.\n그래도 조회하시겠습니까?", "") == MessageBoxResult.No)
            {
                return;
            }

            this.RefreshSheet();
        }

		private void btnClose_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}

		private void btnPrint_Click(object sender, RoutedEventArgs e)
		{
			// Printing needs the print permission and at least one loaded row; the page is printed
			// in landscape with the office name in the header.
			if(GVar.Auth.GetValue("(GV)PrintYn", DbObject.AuthorityType.VIEW_OR_USE, false, true) == false)
			{
				MsgBox.ShowInformation(Properties.Resources.Str11068, "");
				return;
			}
            if(m_dtGrid == null || m_dtGrid.Rows.Count == 0)
            {
                MsgBox.ShowInformation("인쇄할 데이터가 없습니다.", "");
                return;
            }
            MjDataGridPrintContent printContent = new MjDataGridPrintContent();
            printContent.Header.Title = "송장관리 정보";
            printContent.Header.LeftText = Properties.Resources.Str00404 + " " + cmbOffice.Text.ToString();
            printContent.IsLandscape = true;
            this.dataGrid.PrintDialog(printContent);
        }

		private void btnExcel_Click(object sender, RoutedEventArgs e)
		{
			GMod.ExportToExcel(dataGrid);
		}

        private void btnInvoiceExport_Click(object sender, RoutedEventArgs e)
        {
            if (m_dtGrid == null)
            {
                MessageBox.Show("조회를 해주세요.");
                return;
            }

            if(this.dataGrid.SelectedItems.Count == 0)
            {
                MessageBox.Show("주문을 선택해주세요.");
                return;
            }

            // Clone copies only the columns; each selected grid row is copied by value into the
            // new table so the dialog works on its own rows.
            DataTable selectedTable = m_dtGrid.Clone();

            foreach (DataRowView selectedItem in dataGrid.SelectedItems)
            {
                DataRow addRow = selectedTable.NewRow();
                addRow.ItemArray = selectedItem.Row.ItemArray;
                selectedTable.Rows.Add(addRow);
            }

            OMInvoiceExportWindow exportWindow = new OMInvoiceExportWindow(selectedTable);
            exportWindow.Owner = Window.GetWindow(this);
            exportWindow.ShowDialog();
           
        }

        private void btnInvoiceImport_Click(object sender, RoutedEventArgs e)
        {
            if (cmbOffice.SelectedIndex < 0)
            {
                MessageBox.Show("사업장을 선택해주세요.");
                return;
            }

            if (m_dtGrid == null)
            {
                MessageBox.Show("조회를 해주세요.");
                return;
            }
            
            if (this.dataGrid.SelectedItems.Count == 0)
            {
                MessageBox.Show("주문을 선택해주세요.");
                return;
            }

            // The office code is parsed from the combo's value text and passed to the import
            // dialog with the selected rows.
            int officeCode = int.Parse(cmbOffice.SelectedValue.ToString());

            DataTable selectedTable = m_dtGrid.Clone();

            foreach (DataRowView selectedItem in dataGrid.SelectedItems)
            {
                DataRow addRow = selectedTable.NewRow();
                addRow.ItemArray = selectedItem.Row.ItemArray;
                selectedTable.Rows.Add(addRow);
            }

            CallaVel.OMInvoiceImportWindow importWindow = new CallaVel.OMInvoiceImportWindow(selectedTable, officeCode);
            importWindow.Owner = Window.GetWindow(this);
            importWindow.ShowDialog();

            // After the import dialog closes, the orders are queried again, without the
            // confirmation that the query button asks for, so that the grid shows the current
            // data.
            this.RefreshSheet();
        }
        #endregion

        #region 컨트롤 이벤트 처리기
        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // RemovedItems is empty for the first selection made in InitControls, so that
            // selection is handled by InitData and not here.
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            int officeCode = (int)cmbOffice.SelectedValue;
            // A new office replaces the site key list, drops the previous result and sets the flag
            // so the next query refreshes authentication data.
            m_dtSite = DbObject.OfficesTable.GetOmSiteKeyDataTable(officeCode).Copy();
            m_dtGrid = null;
            this.dataGrid.RefreshData();
            m_bIsAuthUpdate = true;
        }
        #endregion

        #region 컨트롤 초기화
        private bool InitSpread()
        {
            // Applies the saved grid style and layout from the user's grid config.
            dataGrid.SetMjStyle(m_cfgGrid, this);


            return true;
        }

		private bool InitControls()
		{
            // The office list is filled with a different filter argument when the office director
            // add-on is enabled.
            if (GVar.ConfigDB.AddonOfficesDirector == true)
            {
                //거래처 관리업체
                FillComboBoxUtil.Fill(cmbOffice,
                    DbObject.OfficesTable.GetFillComboBoxData(false, 1, ""),
                    FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            }
            else
            {
                FillComboBoxUtil.Fill(cmbOffice,
                    DbObject.OfficesTable.GetFillComboBoxData(false, 0, ""),
                    FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            }

            // Selecting the first entry makes sure InitData finds a SelectedValue.
            cmbOffice.SelectedIndex = 0;


			return true;
		}
		#endregion

		private void InitData()
		{
            int officeCode = (int)cmbOffice.SelectedValue;
            m_dtSite = DbObject.OfficesTable.GetOmSiteKeyDataTable(officeCode).Copy();

            // The first argument of each lookup is the same omcode that RefreshSheet switches on
            // (1, 3 and 6).
            m_dtStatus_Naver = DbObject.OmSiteKeyTable.GetGridComboBoxItems(GVar.Db, 1, 7);
            m_dtStatus_11st = DbObject.OmSiteKeyTable.GetGridComboBoxItems(GVar.Db, 3, 7);
            m_dtStatus_coupang = DbObject.OmSiteKeyTable.GetGridComboBoxItems(GVar.Db, 6, 23);

            m_dtDeliveryType_Naver = DbObject.OmSiteKeyTable.GetGridComboBoxItems(GVar.Db, 1, 2);
            m_dtDeliveryType_11st = DbObject.OmSiteKeyTable.GetGridComboBoxItems(GVar.Db, 3, 12);

            // No query runs on load; the grid stays empty until the user asks for one.
            m_dtGrid = null;
            this.dataGrid.RefreshData();
            m_bIsAuthUpdate = true;
        }

        private void RefreshSheet()
        {
            // The wait dialog is closed in the finally block, so it also closes when a fetcher
            // throws.
            WaitDialog dlg = new WaitDialog(this.Owner, "주문자료 조회중...");

            try
            {
                // The first query builds the common table; later queries clear and reuse it, so
                // its columns are kept.
                if (m_dtGrid == null)
                {
                    m_dtGrid = CreateEmptyGridTable();
                }
                else
                {
                    m_dtGrid.Clear();
                }

                int omKey;

                int omCode;

                DataTable dt = null;

                // Each site key row is handled in turn, and its "code" value is passed to the
                // fetcher as the site code.
                for (int i = 0; i < m_dtSite.Rows.Count; i++)
                {
                    DataRow dr = m_dtSite.Rows[i];

                    omKey = int.Parse(dr["code"].ToString());
                    omCode = int.Parse(dr["omcode"].ToString());

                    dt = null;

                    // Only omcodes 1, 3 and 6 have fetchers; any other omcode leaves dt null and
                    // adds no rows.
                    switch (omCode)
                    {
                        case 1:
                            {
                                dt = RefreshSheet_Naver(omKey);
                                break;
                            }
                        case 3:
                            {
                                dt = RefreshSheet_11st(omKey);
                                break;
                            }
                        case 6:
                            {
                                dt = RefreshSheet_Coupang(omKey);
                                break;
                            }
                    }

                    // Every fetcher returns a table built by CreateEmptyGridTable, so copying
                    // ItemArray fills the same columns in the same order.
                    if (dt != null)
                    {
                        for (int j = 0; j < dt.Rows.Count; j++)
                        {
                            DataRow destRow = m_dtGrid.NewRow();
                            destRow.ItemArray = dt.Rows[j].ItemArray;
                            m_dtGrid.Rows.Add(destRow);
                        }
                    }
                }

                // CopyToDataTable throws on an empty set of rows, and one row needs no sorting, so
                // only two or more rows are sorted; the sort is by the orderDate text, since that
                // column is a string.
                if(m_dtGrid.Rows.Count > 1)
                {
                    // The sort returns a new table, so m_dtGrid now refers to a different table
                    // than the one that was cleared.
                    m_dtGrid = m_dtGrid.Select("", "orderDate").CopyToDataTable();
                }

                dataGrid.ItemsSource = m_dtGrid;

                // The flag is cleared only here, so after an exception the next query refreshes
                // authentication data again.
                m_bIsAuthUpdate = false;
            }
            catch (Exception ex)
            {
                MsgBox.ShowError(ex.Message);
            }
            finally
            {
                dlg.Close();
            }
		}

        private DataTable CreateEmptyGridTable()
        {
            // Common schema that every fetcher fills and RefreshSheet merges; columns a fetcher
            // does not set stay DBNull, for example deliveryId for RefreshSheet_Naver and
            // invoiceNumber for RefreshSheet_11st.
            DataTable grdDataTable = new DataTable
            {
                Columns =
                {
                    { "omcode", typeof(int) },
                    { "siteName", typeof(string) },
                    { "omkey", typeof(int) },
                    { "store_name", typeof(string) },
                    { "orderId", typeof(string) },
                    { "orderDate", typeof(string) },
                    { "depositDate", typeof(string) },
                    { "status", typeof(string) },
                    { "statusName", typeof(string) },
                    { "pname", typeof(string) },
                    { "qty", typeof(long) },
                    { "ordererName", typeof(string) },
                    { "ordererTel", typeof(string) },
                    { "receiverName", typeof(string) },
                    { "receiverTel", typeof(string) },
                    { "deliveryPostCode", typeof(string) },
                    { "deliveryAddr1", typeof(string) },
                    { "deliveryAddr2", typeof(string) },
                    { "deliveryMemo", typeof(string) },
                    { "deliveryType", typeof(string) },
                    { "deliveryId", typeof(long) },
                    { "invoiceNumber", typeof(string) },
                    { "deliveryCompany", typeof(string) },
                    { "productOrderId", typeof(string) }
                }
            };

            return grdDataTable;
        }

        private DataTable RefreshSheet_Coupang(int _siteCode)
        {
            // A span of 31 days or more is rejected; for example the 1st to the 31st of a month is
            // 30 days and passes. Returning null makes RefreshSheet skip this site, and the
            // message appears once for each such site key.
            TimeSpan dateDiff = dttSearchDate.SelectedDate2 - dttSearchDate.SelectedDate1;
            if (dateDiff.Days >= 31)
            {
                MessageBox.Show("쿠팡은 최대 31일까지 검색이 가능합니다.");
                return null;
            }

            DataTable dtGrid = CreateEmptyGridTable();

            // 발주서 조회

            string nextToken = string.Empty;
            // Both statuses are queried in turn, and each one is read page by page until no next
            // token comes back.
            string[] status = { "INSTRUCT", "DEPARTURE" };

            string siteStatus = string.Empty;
            DataTable dt = null;

            // A local copy of the flag is used so that only the first API call for this site
            // receives it; it is cleared after that call.
            bool bIsAuthUpdate = this.m_bIsAuthUpdate;

            for (int mm = 0; mm < status.Length; mm++)
            {
                siteStatus = status[mm];
                nextToken = string.Empty;

                do
                {
                    DataTable dt2 = m_modCoupangApi.OrderSheetsSearch(GVar.Db, bIsAuthUpdate, _siteCode, dttSearchDate.SelectedDate1.ToShortDateString(), dttSearchDate.SelectedDate2.ToShortDateString(), siteStatus, nextToken, out nextToken);

                    // The first page's table becomes the accumulator and later pages are appended
                    // to it by value, so all pages are expected to have the same columns.
                    if (dt == null)
                    {
                        dt = dt2;
                    }
                    else
                    {
                        for (int i = 0; i < dt2.Rows.Count; i++)
                        {
                            DataRow dr = dt.NewRow();
                            dr.ItemArray = dt2.Rows[i].ItemArray;
                            dt.Rows.Add(dr);
                        }
                    }

                    bIsAuthUpdate = false;

                } while (string.IsNullOrEmpty(nextToken) == false);
            }
            
            // Each order sheet row becomes one grid row, with the status name looked up by its
            // code.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow drOrder = dt.Rows[i];

                DataRow drGrid = dtGrid.NewRow();
                drGrid["omcode"] = 6;
                drGrid["siteName"] = "쿠팡";
                drGrid["omkey"] = _siteCode;
                drGrid["store_name"] = DbObject.OmSiteKeyTable.GetSiteInfo(_siteCode, 3);

                drGrid["orderId"] = drOrder["orderId"]; // 주문번호
                drGrid["orderDate"] = drOrder["orderedAt"]; // 주문날짜
                drGrid["depositDate"] = drOrder["paidAt"]; // 결제일
                drGrid["status"] = drOrder["status"]; // 상태코드
                drGrid["statusName"] = m_dtStatus_coupang.Select(string.Format("code='{0}'", drOrder["status"]))[0]["name"]; // 상태 이름
                drGrid["pname"] = drOrder["vendorItemNames"]; // 상품명
                drGrid["qty"] = drOrder["totalShippingCount"]; // 수량
                drGrid["ordererName"] = drOrder["ordererName"]; // 주문자 이름
                drGrid["receiverName"] = drOrder["receiverName"]; // 수취인 이름
                drGrid["receiverTel"] = drOrder["receiverSafeNumber"]; // 전화번호
                drGrid["deliveryPostCode"] = drOrder["receiverPostCode"]; // 우편번호
                drGrid["deliveryAddr1"] = drOrder["receiverAdd1"]; // 주소1
                drGrid["deliveryAddr2"] = drOrder["receiverAdd2"]; // 주소2
                drGrid["deliveryMemo"] = drOrder["parcelPrintMessage"]; // 배송메모
                // The delivery type stays blank because no delivery-type lookup table is loaded
                // for omcode 6.
                drGrid["deliveryType"] = string.Empty; // 배송방식
                drGrid["deliveryId"] = drOrder["shipmentBoxId"]; // 출고번호
                drGrid["invoiceNumber"] = drOrder["invoiceNumber"]; // 송장번호
                drGrid["deliveryCompany"] = drOrder["shipmentCompanyName"]; // 택배사

                dtGrid.Rows.Add(drGrid);
            }
            return dtGrid;
        }

        private DataTable RefreshSheet_Naver(int _siteCode)
        {
            DataTable dtGrid = CreateEmptyGridTable();

            // One call covers the whole date range of this site; a null result gives an empty
            // table, so RefreshSheet adds nothing.
            DataTable dtG = m_modNaverApi.NaverMainOrderSearch(GVar.Db, dttSearchDate.SelectedDate1.ToShortDateString(), dttSearchDate.SelectedDate2.ToShortDateString(), string.Empty, string.Empty, false, true, _siteCode, true);

            if (dtG == null)
            {
                return dtGrid;
            }

            for (int i = 0; i < dtG.Rows.Count; i++)
            {
                DataRow dr = dtG.Rows[i];

                // Only rows whose product order status is "PAYED" are kept.
                if (dr["p_productOrderStatus"].ToString() != "PAYED")
                {
                    continue;
                }

                DataRow drGrid = dtGrid.NewRow();
                drGrid["omcode"] = 1;
                drGrid["siteName"] = "스마트스토어";
                drGrid["omkey"] = _siteCode;
                drGrid["store_name"] = DbObject.OmSiteKeyTable.GetSiteInfo(_siteCode, 3);

                drGrid["orderId"] = dr["o_orderId"]; // 주문번호
                drGrid["orderDate"] = dr["o_orderDate"]; // 주문날짜
                drGrid["depositDate"] = dr["o_paymentDate"]; // 결제일
                drGrid["status"] = dr["p_productOrderStatus"]; // 상태코드
                drGrid["statusName"] = m_dtStatus_Naver.Select(string.Format("code='{0}'", dr["p_productOrderStatus"]))[0]["name"]; // 상태 이름
                drGrid["pname"] = dr["p_productName"]; // 상품명
                drGrid["qty"] = dr["p_quantity"]; // 수량
                drGrid["ordererName"] = dr["o_ordererName"]; // 주문자 이름
                drGrid["ordererTel"] = dr["o_ordererTel"];
                drGrid["receiverName"] = dr["p_s_name"]; // 수취인 이름
                drGrid["receiverTel"] = dr["p_s_tel1"]; // 전화번호
                drGrid["deliveryPostCode"] = dr["p_s_zipCode"]; // 우편번호
                drGrid["deliveryAddr1"] = dr["p_s_baseAddress"]; // 주소1
                drGrid["deliveryAddr2"] = dr["p_s_detailedAddress"]; // 주소2
                drGrid["deliveryMemo"] = dr["p_shippingMemo"]; // 배송메모
                // The delivery method code is looked up in the delivery-type table; when no row
                // matches, the column gets an empty string.
                drGrid["deliveryType"] = m_dtDeliveryType_Naver.Select(string.Format("code='{0}'", dr["d_deliveryMethod"])).Length > 0 ? m_dtDeliveryType_Naver.Select(string.Format("code='{0}'", dr["d_deliveryMethod"]))[0]["name"] : string.Empty; // 배송방식
                drGrid["invoiceNumber"] = dr["d_trackingNumber"]; // 송장번호
                drGrid["deliveryCompany"] = dr["d_deliveryCompany"]; // 택배사
                drGrid["productOrderId"] = dr["p_productOrderId"]; // 상품주문번호

                dtGrid.Rows.Add(drGrid);
            }

            return dtGrid;     
        }

        /// <summary>
        /// 11번가 발주서 조회
        /// </summary>
        /// <param name="_siteCode">오픈마켓 사이트 코드</param>
        private DataTable RefreshSheet_11st(int _siteCode)
        {
            TimeSpan dateDiff = dttSearchDate.SelectedDate2 - dttSearchDate.SelectedDate1;
            // A span of 8 days or more is rejected; for example the 1st to the 8th is 7 days and
            // passes. A null return is skipped by RefreshSheet.
            if (dateDiff.Days >= 8)
            {
                MessageBox.Show("11번가는 최대 8일까지 검색이 가능합니다.");
                return null;
            }
            DataTable dtGrid = CreateEmptyGridTable();

            // The 11st key row is reloaded after the office changes, when the form first loads,
            // when no row is loaded yet, or when a different 11st store is queried. RefreshSheet
            // clears m_bIsAuthUpdate after success, so later queries for the same store reuse
            // m_dr11stSiteInfo.
            if (m_bIsAuthUpdate || this.m_dr11stSiteInfo == null || this.m_n11stSiteCode != _siteCode)
            {
                this.m_dr11stSiteInfo = this.m_mod11stApi.Set11stKeyTable(_siteCode.ToString());
                this.m_n11stSiteCode = _siteCode;
            }

            // "0000" and "2359" are appended to the yyyyMMdd dates so the search covers the first
            // and last day in full.
            string startDate = dttSearchDate.SelectedDate1.ToString("yyyyMMdd") + "0000";
            string endDate = dttSearchDate.SelectedDate2.ToString("yyyyMMdd") + "2359";

            int[] ordStls = { 1, 2, 3, 6, 5, 4, 16, 17, 18, 19, 20, 21, 22, 23, 24 };

            // The order list is fetched with the "key2" value of the cached 11st key row for all
            // the listed ordStls codes at once.
            DataTable dtOrder = m_mod11stApi.SearchOrder_All(m_dr11stSiteInfo["key2"].ToString(), startDate, endDate, ordStls, true);

            // Only rows whose ordPrdStat is one of these three codes are added to the grid.
            List<string> ACTIVE_CODE = new List<string> { "201", "202", "301" };

            // A null order list returns null, which RefreshSheet skips.
            if (dtOrder == null) { return null; }
            for (int i = 0; i < dtOrder.Rows.Count; i++)
            {
                DataRow dr = dtOrder.Rows[i];

                if (ACTIVE_CODE.Contains(dr["ordPrdStat"].ToString()) == false)
                {
                    continue;
                }

                DataRow drGrid = dtGrid.NewRow();
                drGrid["omcode"] = 3;
                drGrid["siteName"] = "11번가";
                drGrid["omkey"] = _siteCode;
                drGrid["store_name"] = DbObject.OmSiteKeyTable.GetSiteInfo(_siteCode, 3);

                drGrid["orderId"] = dr["ordNo"]; // 주문번호
                drGrid["orderDate"] = dr["ordDt"]; // 주문날짜
                drGrid["depositDate"] = dr["ordStlEndDt"]; // 결제일
                drGrid["status"] = dr["ordPrdStat"]; // 상태코드
                drGrid["statusName"] = m_dtStatus_11st.Select(string.Format("code='{0}'", dr["ordPrdStat"]))[0]["name"]; // 상태 이름
                drGrid["pname"] = dr["prdNm"]; // 상품명
                drGrid["qty"] = dr["ordQtySum"]; // 수량
                drGrid["ordererName"] = dr["ordNm"]; // 주문자 이름
                drGrid["ordererTel"] = dr["ordTlphnNo"];
                drGrid["receiverName"] = dr["rcvrNm"]; // 수취인 이름
                drGrid["receiverTel"] = dr["rcvrPrtblNo"]; // 전화번호
                drGrid["deliveryPostCode"] = dr["rcvrMailNo"]; // 우편번호
                drGrid["deliveryAddr1"] = dr["rcvrBaseAddr"]; // 주소1
                drGrid["deliveryAddr2"] = dr["rcvrDtlsAddr"]; // 주소2
                drGrid["deliveryMemo"] = dr["ordDlvReqCont"]; // 배송메모
                // The delivery method code is looked up in the delivery-type table, and an empty
                // string is used when it is not found.
                drGrid["deliveryType"] = m_dtDeliveryType_11st.Select(string.Format("code='{0}'", dr["dlvMthdCd"])).Length > 0 ? m_dtDeliveryType_11st.Select(string.Format("code='{0}'", dr["dlvMthdCd"]))[0]["name"] : string.Empty; // 배송방식
                // dlvNo fills deliveryId; invoiceNumber and productOrderId are left unset for this
                // site.
                drGrid["deliveryId"] = dr["dlvNo"];
                drGrid["deliveryCompany"] = dr["dlvEtprsCd"]; // 택배사

                dtGrid.Rows.Add(drGrid);
            }

            return dtGrid;
        }
    }
}
