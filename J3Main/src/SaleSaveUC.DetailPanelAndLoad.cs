/*
 * Runs the product-detail side panel, several toolbar buttons and the loading of a slip's master
 * row on the sale/purchase slip screen. RefreshDataTable is the load path: it clears the screen,
 * sets MasterIndex, lets LoadMaster fetch or reuse the master DataTable, and then RefreshMaster
 * and RefreshSheet fill the screen. DoNewSlip takes a different path: it runs ClearScreen,
 * NewMaster and RefreshMaster. m_dtTableMst and m_dtRowMst are shared. LoadMaster replaces them,
 * while NewMaster rebuilds the row inside the table that is already loaded. The side panel hosts
 * three controls that are created on first use, and m_detailPanelTabIndex selects which one is
 * visible and refreshed for the focused grid row.
 */
#pragma warning disable CS0108

using DevExpress.Xpf.Printing;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;
using MjLib;
using MjLib.DB;
using Newtonsoft.Json;
using System;
using System.Data;
using System.Linq;
using System.Runtime.Caching;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using ZXing;

namespace J3Main
{
    public partial class SaleSaveUC : MdiChildCommon
    {
        private void btnPriceList_Click(object sender, RoutedEventArgs e)
        {
            // GetRowProductCode has already shown a message when it returns -1 (no real line or no
            // focused row) or 0 (a free-text line), so both cases just stop here.
            var _pcode = GetRowProductCode(tableView1.FocusedRowHandle);
            if (_pcode <= 0) return;
            // The dialog receives the mode, the product and the current customer code. Its Owner
            // is this control's owner window, so it opens over the screen that launched it.
            var wnd = new PriceFluctuationWindow(m_bizMode, _pcode, fbCustomer.GetCodeToInt()) { Owner = Owner };
            wnd.ShowDialog();
            if (wnd.DialogResult == true)
            {
                // The chosen price is written only when the dialog ends with OK. The DataRowView
                // gives direct access to the underlying DataRow of the focused line.
                var rowView = dataGrid1.GetRow(tableView1.FocusedRowHandle) as DataRowView;
                rowView["price"] = wnd.price;

                // NORDAZO-643 구매가 기준 단가표 사용시 입력시점의 입수량을 반영해야함
                ProductTable.inputPriceType(rowView.Row, (int)ProductTable.PriceType.Multi ,"", wnd.m_iReturnNo, m_bizMode);
                // The new price goes through UpdateDetail under the column name "price", the same
                // path an edit of the price cell takes, rather than being left only in the
                // DataRow.
                UpdateDetail(rowView.Row, "price", tableView1.FocusedRowHandle);
            }
        }

        /// <summary>
        /// MJ10-1304 : 판매화면 - 상품정보 버튼 추가
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnProdInfo_Click(object sender, RoutedEventArgs e)
        {
            // Same guard as the price-list button: a code of zero or less means there is no
            // product to open.
            var pcode = GetRowProductCode(tableView1.FocusedRowHandle);
            if (pcode <= 0) return;
            // 설치(해지)상품 체크
            var setYn = ProductTable.GetSetYn(pcode, GVar.Db);
            // Only a GetSetYn result of 0 opens the product editor. Results 1 and 2 each stop with
            // their own message, and any other value does nothing.
            if (setYn == 1)
            {
                MessageBox.Show(Properties.Resources.Str07036, Properties.Resources.Str01055); // "설치상품(%1,%2) 등록화면에서는 상품정보 기능을 사용이 제한되어 있습니다.", "유의사항");
                return;
            }
            if (setYn == 2)
            {
                MessageBox.Show(Properties.Resources.Str07037, Properties.Resources.Str01055); // "해지상품(%1,%2) 등록화면에서는 상품정보 기능을 사용이 제한되어 있습니다.", "유의사항");
                return;
            }

            if (setYn == 0)
            {
                // The editor opens in EDIT mode for this product, and the code is passed as text
                // through Code.
                new ProductSaveWindow(SaveMode.EDIT) { Owner = Owner, Code = pcode.ToString() }.ShowDialog();
            }
        }

        private void btnCustInfo_Click(object sender, RoutedEventArgs e)
        {
            // An empty customer code means no customer is chosen, so a message is shown instead of
            // opening a window for code 0.
            if (fbCustomer.Code == "") { MessageBox.Show(Properties.Resources.Str05026); return; }
            ShowCustomerInfoWindow(fbCustomer.GetCodeToInt());
        }

        private void btnFindCustom1_Click(object sender, RoutedEventArgs e)
        {
            ShowSaleFindCustom1Window();
        }

        /// <summary>
        /// The optional customer code is passed to the search window unchanged; the toolbar button
        /// passes the default 0.
        /// </summary>
        void ShowSaleFindCustom1Window(int _ccode = 0)
        {
            var wnd = new SaleFindCustom1Window(_ccode)
            {
                Owner = Owner
            };
            var result = wnd.ShowDialog();
            // The found slip loads only when the window returns OK and a positive master index.
            // ResultSeq becomes the detail line to activate, and focus goes back to the grid for
            // keyboard entry.
            if (result == true && wnd.ResultMasterIdx > 0)
            {
                RefreshDataTable(wnd.ResultMasterIdx, wnd.ResultSeq);
                dataGrid1.Focus();
            }
        }

        private void cmbSort_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A first selection from nothing has no removed item, so setting up the combo neither
            // saves the setting nor reloads the sheet.
            if (e.RemovedItems.Count == 0) return;
            m_cfgForm.SetValue("cmbSort", cmbSort.SelectedIndex.ToString());
            // More than one row means there are real lines besides the trailing entry row.
            // RefreshSheet(-1) then reloads them in the new order.
            if (m_dtTableDet != null && m_dtTableDet.Rows.Count > 1) RefreshSheet(-1);
        }

        #region [상품상세정보 Detail Panel]
        private void btnDetInfo_Click(object sender, RoutedEventArgs e)
        {
            // The Tag of each toggle holds its tab index as text (0 price history, 1 return slip,
            // 2 RenlevikListInfo), matching ShowDetailPanel's switch; int.Parse throws if a Tag is
            // not numeric.
            var btn = (ToggleButton)sender;
            ClearCheckOtherButtons(btn);
            var tag = int.Parse(btn.Tag.ToString());
            ShowDetailPanel(tag, btn.IsChecked == true);
        }

        /// <summary>
        /// Makes the toggles behave as one group by unchecking every button except the one just
        /// clicked. The Renlevik button is touched only when that addon is on.
        /// </summary>
        void ClearCheckOtherButtons(ToggleButton btn)
        {
            if (btn != btnPriceInfo) btnPriceInfo.IsChecked = false;
            if (btn != btnReturnInfo) btnReturnInfo.IsChecked = false;
            if (GVar.ConfigDB.AddonRenlevik && btn != btnRenlevikInfo) btnRenlevikInfo.IsChecked = false;
        }

        /// <summary>
        /// Builds all three panel controls once and stacks them hidden in pnlProdDetail, so
        /// switching tabs only flips Visibility. Callers treat a null ucPriceFluctuation as "not
        /// built yet".
        /// </summary>
        void CreateDetailPanelChildren()
        {
            ucPriceFluctuation = new PriceFluctuation(m_bizMode, this.GetType().Name) { Visibility = Visibility.Hidden };
            pnlProdDetail.Children.Add(ucPriceFluctuation);
            ucReturnSlip = new ReturnSlip { Visibility = Visibility.Hidden };
            pnlProdDetail.Children.Add(ucReturnSlip);
            ucRenlevikListInfo = new RenlevikListInfo(m_bizMode) { Visibility = Visibility.Hidden };
            pnlProdDetail.Children.Add(ucRenlevikListInfo);
        }

        void ShowDetailPanel(int tabIndex, bool _isShow)
        {
            if (!_isShow)
            {
                // The current row height is saved before the row collapses to 0, so reopening the
                // panel restores the height the user last had.
                m_oldGridLen = rowDef1.Height;
                rowDef1.Height = new GridLength(0d);
                gdSplit1.Visibility = Visibility.Hidden;
                pnlProdDetail.Visibility = Visibility.Hidden;
                return;
            }

            // The first time the panel is shown, this creates the panel controls.
            if (ucPriceFluctuation == null) CreateDetailPanelChildren();

            // 전에 보이던 내용
            if (m_detailPanelTabIndex != tabIndex)
            {
                // The old tab's control is hidden before the new one is shown. An old index
                // outside 0–2, such as -1, hides nothing.
                switch (m_detailPanelTabIndex)
                {
                    case 0: ucPriceFluctuation.Visibility = Visibility.Hidden; break;
                    case 1: ucReturnSlip.Visibility = Visibility.Hidden; break;
                    case 2: ucRenlevikListInfo.Visibility = Visibility.Hidden; break;
                }

                switch (tabIndex)
                {
                    case 0: ucPriceFluctuation.Visibility = Visibility.Visible; break;
                    case 1: ucReturnSlip.Visibility = Visibility.Visible; break;
                    case 2: ucRenlevikListInfo.Visibility = Visibility.Visible; break;
                }

                // Visibility is toggled only when the tab actually changes. Reopening the same tab
                // reuses the control that is already visible.
                m_detailPanelTabIndex = tabIndex;
            }

            rowDef1.Height = m_oldGridLen;
            gdSplit1.Visibility = Visibility.Visible;
            pnlProdDetail.Visibility = Visibility.Visible;
            // After the panel becomes visible, it is reloaded for the focused line.
            RefreshDetailPanel(tableView1.FocusedRowHandle);
        }

        void RefreshDetailPanel(int _rowHandle)
        {
            // Nothing is refreshed for a negative row handle, an unloaded slip (MasterIndex -1), a
            // hidden panel or a tab that was never chosen.
            if (_rowHandle < 0) return;
            if (MasterIndex == -1) return;
            if (pnlProdDetail.Visibility != Visibility.Visible) return;
            if (m_detailPanelTabIndex == -1) return;

            var rowView = dataGrid1.GetRow(_rowHandle) as DataRowView;
            // The cast to int requires pcode to hold a value; a DBNull there throws.
            var pcode = (int)rowView["pcode"];
            if (GVar.ConfigDB.AddonRenlevik)
            {
                if (ucPriceFluctuation == null) CreateDetailPanelChildren();
                // Tab index 3 is handled only with the Renlevik addon; it refreshes
                // ucRenlevikListInfo with the line's udi text.
                if (m_detailPanelTabIndex == 3)
                {   // 탭 일련번호가 변경 되었을때는 온라인청구상품 문제가 생김을 1.2.700 버전부터 확인이 된 상태임
                    string _copyKey = string.Empty;
                    if (m_bizMode.Equals(BizMode.SALE))
                    {     // 온라인청구 상품 추가로인해 상품코드+요양기호 로 바코드 검색함
                        _copyKey = rowView["mdeqsuply"].ToString().Split('외')[0];
                    }
                    else
                    {
                        _copyKey = rowView["udi"].ToString();
                    }
                    var ndPcode = (int)rowView["pcode"];
                    ucRenlevikListInfo.Refresh(m_bizMode, ndPcode, rowView["udi"].ToString());
                }
            }
            else
            {
                if (m_detailPanelTabIndex == 3)
                {
                    // Without the addon, index 3 falls back to 0, so the switch below shows the
                    // price history instead of matching no case.
                    m_detailPanelTabIndex = 0;
                }
            }

            // Both returns come before the switch, so the panel keeps whatever it showed for the
            // previous line.
            if (pcode == 0) return; // 상품상세란은 자유입력이므로 무시함
            if (pcode == 1) return; // 일반코멘트는 무시함

            if (ucPriceFluctuation == null) CreateDetailPanelChildren();
            switch (m_detailPanelTabIndex)
            {
                case 0:
                    ucPriceFluctuation.Refresh(m_bizMode, pcode, fbCustomer.GetCodeToInt());
                    break;
                case 1:
                    SaleType slipType = (SaleType)Convert.ToSByte(rowView["slip_type"]);
                    SaleTypesCategory sType = GMod.GetSaleTypesCategory(slipType);
                    int refer_midx = 0, refer_seq = 0;
                    int return_midx = 0, return_seq = 0;
                    if (sType == SaleTypesCategory.ReturnCategory)    // 상품상세정보에서 출고참조일 경우 반품일지 출고일지 구분
                    {
                        refer_midx = (int)rowView["origin_midx"];
                        refer_seq = (int)rowView["origin_seq"];
                        return_midx = (int)rowView["midx"];
                        return_seq = (int)rowView["seq"];
                    }
                    else
                    {
                        refer_midx = (int)rowView["midx"];
                        refer_seq = (int)rowView["seq"];
                    }

                    ucReturnSlip.Refresh
                        (m_bizMode, slipType,
                        refer_midx, refer_seq, return_midx, return_seq);
                    break;
                case 2:
                    if (GVar.ConfigDB.AddonRenlevik)
                    {
                        // 온라인 청구 정보는 ucRenlevikListInfo Control 을 사용
                        // 탭 일련번호가 변경 되었을때는 온라인청구상품 문제가 생김을 1.2.700 버전부터 확인이 된 상태임
                        string _copyKey = string.Empty;
                        if (m_bizMode.Equals(BizMode.SALE))
                        {     // 온라인청구 상품 추가로인해 상품코드+요양기호 로 바코드 검색함
                            // In SALE mode the key is the mdeqsuply text before the first '외'.
                            // RefreshRowRenlevikSuply writes "first 외 n 건" when a line has several
                            // UDIs, so "ABC 외 2 건" gives "ABC " with its trailing space.
                            _copyKey = rowView["mdeqsuply"].ToString().Split('외')[0];
                        }
                        else
                        {
                            // Other modes pass the line's udi column as it is.
                            _copyKey = rowView["udi"].ToString();
                        }
                        var ndPcode = (int)rowView["pcode"];
                        ucRenlevikListInfo.Refresh(m_bizMode, ndPcode, _copyKey);
                    }
                    break;
            }
        }

        /// <summary>
        /// Clears only the control of the visible tab, and does nothing when the panel is hidden or
        /// no tab was ever chosen.
        /// </summary>
        void ClearDetailPanel()
        {
            if (pnlProdDetail.Visibility != Visibility.Visible) return;
            if (m_detailPanelTabIndex == -1) return;
            if (ucPriceFluctuation == null) CreateDetailPanelChildren();
            switch (m_detailPanelTabIndex)
            {
                case 0:
                    ucPriceFluctuation.Refresh_Clear();
                    break;
                case 1:
                    ucReturnSlip.Refresh_Clear();
                    break;
                case 2:
                    ucRenlevikListInfo.Refresh_Clear();
                    break;
            }
        }
        #endregion

        #region GridView Or UC단 기타 로직
        #region 수정에 따른 재고상황 자료 전송

        /// <summary>
        /// Returns the line's detail key (m_dbDet.KeyField2) as text, or null for a negative row
        /// handle.
        /// </summary>
        private string GetRowKey(int _rowHandle)
        {
            if (_rowHandle < 0) return null;

            var rowView = dataGrid1.GetRow(_rowHandle) as DataRowView;
            return rowView.Row[m_dbDet.KeyField2].ToString();
        }
        #endregion

        bool IsClosedPastDay(DateTime _dealdate)
        {
            // Users who hold the past-day permission (checked without prompting) never get a
            // closed day. Everyone else is tested against today's date.
            if (!GVar.Auth.CheckAuth("SaleSaveUC_PastDay", m_bizMode.ToString(), AuthorityType.VIEW_OR_USE, false)) // 수정일 경우 허업여부를 묻지 않음
            {
                DateTime nowTime = DateTimeUtil.GetNetworkTimeSafe().Date;
                // nowTime is midnight of today, so a deal date earlier than today is closed, while
                // any time today or later stays open.
                if (DateTime.Compare(_dealdate, nowTime) < 0) return true;
            }
            return false;
        }

        int GetRowProductCode(int _rowhandle)
        {
            // One row or fewer counts as empty because the last grid row is the blank entry row.
            if (m_dtTableDet.Rows.Count <= 1 || _rowhandle < 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04327, "");
                return -1;
            }
            int iPcode = (int)(dataGrid1.GetRow(_rowhandle) as DataRowView).Row["pcode"];
            // A zero code shows the same message but is still returned, and callers stop on it
            // through their <= 0 check.
            if (iPcode == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04327, "");
            }
            return iPcode;
        }
        #endregion

        #region 기본 로직
        /// <summary>
        /// 새 전표 입력모드로 전환한다
        /// </summary>
        /// <param name="_isKeepCustomer">현재 거래처를 유지할 것인가</param>
        bool DoNewSlip(bool _isKeepCustomer)
        {
            // The screen becomes read-only unless the user holds INPUT permission for this control
            // and mode.
            SetReadOnlyAuth(!GVar.Auth.GetValue(this.GetType().Name, m_bizMode.ToString(), AuthorityType.INPUT, false));
            int _prevCode = 0;
            string _prevName = string.Empty;

            if (_isKeepCustomer)
            {
                // The customer code and name are captured before ClearScreen empties the customer
                // box.
                _prevCode = fbCustomer.GetCodeToInt();
                _prevName = fbCustomer.Text;
            }
            ClearScreen();
            // A non-zero _prevCode becomes the new master row's ccode; 0 leaves ccode as GetNewRow
            // created it.
            NewMaster(_prevCode);

            if (!RefreshMaster()) return false;

            // 이전 거래처 또는 주문업체로 표시
            if (_isKeepCustomer && _prevCode != 0)
            {
                // The box shows the kept customer again, and CustomerAfter then applies that
                // customer's data to the new slip.
                fbCustomer.SetTextCode(_prevCode, _prevName);
                CustomerAfter();     // OBLEREX-4213 NORDAZO-158 새전표 입력시 거래처 참조 입력시 거래처 정보가 참조됨
            }

            DoFirstFocus();
            return true;
        }

        public bool DoNewSlip(DateTime _dealdate, int _customerCode, string _customerName)
        {
            // Runs the plain new-slip path without keeping the customer, then applies the given
            // date and customer.
            if (!DoNewSlip(false)) return false;
            return NewSlipArgs(_dealdate, _customerCode, _customerName);
        }

        bool NewSlipArgs(DateTime _dealdate, int _customerCode, string _customerName)
        {
            dtpTradeDate.DateTime = _dealdate;
            if (_customerCode > 0)
            {
                fbCustomer.SetTextCode(_customerCode, _customerName);
                // For these addon settings and database users, a new slip is reloaded through
                // RefreshDataTable(-1). All others assign ccode on the master row in place and run
                // CustomerAfter.
                if (   GVar.ConfigDB.AddonCID_DCS
                    || (GVar.ConfigDB.AddonCID_Centrex && (GVar.Db.DbUser == "dbuser_a2020" || GVar.Db.DbUser == "dbuser_b2030"))
                   )
                {   // 청구번호 원복 사항은 거래명세서 발행인때 만 데이터 끊어가야한다
                    RefreshDataTable(-1);
                }
                else
                {
                    TableBase.ChangedAssign(m_dtRowMst, "ccode", _customerCode);
                    CustomerAfter();     // Y21-000521-005
                    dataGrid1.Focus();
                }
            }
            return true;
        }
        /// <summary>
        /// 선택한 전표로 UI를 갱신한다
        /// </summary>
        /// <param name="_masterIndex">전표번호(-1=신규전표처리)</param>
        public bool RefreshDataTable(int _masterIndex, int _activeDetailSeq = -1)
        {
            if (_masterIndex != -1)
            {
                // An existing slip becomes read-only unless the user has EDIT permission. A new
                // slip (-1) keeps the state DoNewSlip set.
                SetReadOnlyAuth(!GVar.Auth.GetValue(this.GetType().Name, m_bizMode.ToString(), AuthorityType.EDIT, false));
            }

            ClearScreen();

            // MasterIndex must be set before LoadMaster, which both queries and decides caching by
            // it.
            MasterIndex = _masterIndex;
            // The steps run in order: LoadMaster, RefreshMaster, RefreshSheet. The first failure
            // returns false and leaves the cleared screen.
            if (!LoadMaster()) return false;

            if (!RefreshMaster()) return false;
            if (!RefreshSheet(_activeDetailSeq)) return false;
            if (!GVar.ConfigDB.AddonMarsaYn)
            {
                if (m_dtRowCust != null)
                {
                    // 일반정상거래중 타사업장 조회가 뚫리는것은 보류사항으로 남겨둠(권한 처리는 보류사항에 영향이 없음)
                    if (GVar.LoginUser.UserID.ToLower() != "admin" && m_dtRowCust != null && GVar.LoginUser.OfficeCode != (int)m_dtRowCust["ocode"] && !(bool)m_dtRowCust["custshare"])
                    {
                        SetReadOnlyAuth(true);
                    }

                    if (GVar.Db.DbUser == "dbuser_c0801" || GVar.Db.DbUser == "dbuser_e7379" || GVar.Db.DbUser == "dbuser_d1003")     // 24.06.21 : 다시 풀어줌
                    {
                        // For these database users the same rule also applies to the admin
                        // account.
                        if (GVar.LoginUser.OfficeCode != (int)m_dtRowCust["ocode"] && GVar.LoginUser.UserID.ToLower() == "admin" && !(bool)m_dtRowCust["custshare"])
                        {
                            SetReadOnlyAuth(true);
                        }
                    }
                }
            }

            // For these database users, RefreshSheet_Order runs only when a customer is set.
            if (GVar.Db.DbUser == "dbuser_f"
                || GVar.Db.DbUser == "dbuser_g"
                || GVar.Db.DbUser.Contains("dbuser_d100")
            )
            {
                if (fbCustomer.Code != string.Empty)
                {   // 거래명세서 발행, 거래처가 있는 상태라면 발행여부 체크
                    RefreshSheet_Order();
                }
            }
            // 전체 합계 표시
            SetInspectSum();
            return true;
        }

        /// <summary>
        /// 전표번호에 맞는 마스터 데이터를 로딩, DataRow 생성
        /// </summary>
        bool LoadMaster()
        {
            if (m_dtTableMst != null)
            {
                // The row reference is cleared before the table it belongs to is disposed and
                // released.
                m_dtRowMst = null;
                m_dtTableMst.Dispose();
                m_dtTableMst = null;
            }
            
            // 조회 되는 전표가 타사 전표일 경우
            if (GVar.ConfigDB.AddonMarsaYn && IsSelectedOcodeToMstOcodeChanged)
            {
                DataTable srcMstTable = null;
                // An existing slip reads its office from its own master row. A new slip uses the
                // pending SelectedOcodeToMstOcode.
                if (MasterIndex > 0)
                {
                    // 전표조회에서 처리되었을 경우
                    string sqlQuery = "SELECT *";
                    sqlQuery += " FROM " + MST_TABLE_NAME + " m";
                    sqlQuery += string.Format(" WHERE m.midx = {0}", MasterIndex);

                    srcMstTable = GVar.Db.GetDataTable(sqlQuery);

                    if (srcMstTable != null && srcMstTable.Rows.Count > 0)
                    {
                        // Without permission for other offices' slips, a slip whose office differs
                        // from the combo's office stops the load.
                        if (!GVar.Auth.IsEnabledOfficeSlipSaleBuyYn && (int)srcMstTable.Rows[0]["ocode"] != (int)cmbOffice.SelectedValue)
                        {
                            MsgBox.ShowInformation("타사업장 매입/매출처리 권한이 없습니다.");
                            return false;
                        }
                        // m_DoNewSlipNo is raised only while the combo value is set, and lowered
                        // before SetOfficeSel runs.
                        m_DoNewSlipNo = true;
                        cmbOffice.SelectedValue = (int)srcMstTable.Rows[0]["ocode"];
                        m_DoNewSlipNo = false;
                        SetOfficeSel();
                    }
                }
                else if (SelectedOcodeToMstOcode > 0)
                {
                    if (!GVar.Auth.IsEnabledOfficeSlipSaleBuyYn && SelectedOcodeToMstOcode != (int)cmbOffice.SelectedValue)
                    {
                        MsgBox.ShowInformation("타사업장 매입/매출처리 권한이 없습니다.");
                        return false;
                    }
                    m_DoNewSlipNo = true;
                    cmbOffice.SelectedValue = SelectedOcodeToMstOcode;
                    m_DoNewSlipNo = false;
                    SetOfficeSel();
                }

                // Both pending markers are reset even when no row was found, so the office switch
                // is attempted once per request.
                SelectedOcodeToMstOcode = -1;
                IsSelectedOcodeToMstOcodeChanged = false;
            }

            ObjectCache _cache = MemoryCache.Default;
            // A new slip reuses the DataTable kept in MemoryCache.Default under m_mstCacheKey. An
            // existing slip is always queried.
            if (MasterIndex == -1)
            {
                m_dtTableMst = _cache[m_mstCacheKey] as DataTable;
            }

            if (m_dtTableMst == null)
            {
                StringBuilder sb = new StringBuilder();
                // The query returns the master columns plus creator and updater names. Because of
                // the inner joins, a master whose creator or updater is missing from employees
                // returns no row. For a new slip (midx -1) it returns only the columns.
                sb.Append("select s.*");
                sb.Append(", e1.name AS data_updater_name, e2.name AS data_creator_name");
                sb.Append(", s.remarks AS m_remarks");
                sb.AppendFormat(" from {0} s", MST_TABLE_NAME);
                sb.Append(" inner join employees e1 on s.data_updater=e1.code");
                sb.Append(" inner join employees e2 on s.data_creator=e2.code");
                sb.AppendFormat(" where s.midx={0}", MasterIndex);
                string sqlSelectMst = sb.ToString();

                m_dtTableMst = GVar.Db.GetDataTable(sqlSelectMst);
                // A null table means the query failed, and the load stops.
                if (m_dtTableMst == null) return false;

                if (GVar.Db.DbUser.Equals("dbuser_h4112")        //pk테이블 구분
                || GVar.Db.DbUser.Equals("dbuser_i2890")
                || GVar.Db.DbUser.Equals("dbuser_i2890_2")
                || GVar.Db.DbUser.Equals("dbuser_i2890_3")
                )
                {
                    GVar.Db.CreateTablePrimaryKey(m_dtTableMst, new string[] { m_dbMst.KeyField });     //엔드로우새로산입 -> 신규로우 습득 처리에 중요함
                    // AllowDBNull is reopened after the key is created, so a new row can be added
                    // before its key is assigned.
                    m_dtTableMst.Columns[m_dbMst.KeyField].AllowDBNull = true;  // 예외 처리 : NORDAZO-1558
                }

                // 신규 전표일 때만 캐시에 보관
                if (MasterIndex == -1)
                {
                    var policy = new CacheItemPolicy();
                    // The default CacheItemPolicy sets no expiry. MemoryCache.Add keeps an
                    // existing entry and returns false if the key is already present.
                    _cache.Add(m_mstCacheKey, m_dtTableMst, policy);
                }
            }
            else
            {
                // A table reused from the cache keeps its columns but loses the rows of its
                // previous use.
                m_dtTableMst.Clear();
            }

            if (MasterIndex == -1)
            {
                NewMaster();
            }
            else
            {
                m_isNewMaster = false;
                m_dbDet.IsSkipLog = false; // 기존 마스터 선택하면 로그작성 활성화

                // An existing index with no row shows Str04066 with that index and fails the load.
                if (m_dtTableMst.Rows.Count == 0)
                {
                    MessageBox.Show(string.Format(Properties.Resources.Str04066, MasterIndex));
                    return false;
                }
                m_dtRowMst = m_dtTableMst.Rows[0];
            }
            return true;
        }

        /// <summary>
        /// Requires m_dtTableMst to be loaded already. Clear then empties it, so the table holds
        /// only the new row.
        /// </summary>
        void NewMaster(int _ccode = 0)
        {
            m_isNewMaster = true;
            m_dbDet.IsSkipLog = true;

            // Resets MasterIndex when NewMaster is called after an existing slip was shown,
            // keeping the index consistent with a new row.
            if (MasterIndex != -1) MasterIndex = -1;
            m_dtTableMst.Clear();
            m_dtRowMst = m_dbMst.GetNewRow(m_dtTableMst);
            // 세팅 초기값 주입
            m_dtRowMst["dealdate"] = dtpTradeDate.DateTime;

            // With AddonMarsaYn the office comes from the combo. Otherwise it is the login office,
            // unless a known customer is not shared, in which case the customer's office is used.
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                m_dtRowMst["ocode"] = (int)cmbOffice.SelectedValue;
            }
            else
            {
                if (m_dtRowCust == null || (bool)m_dtRowCust["custshare"])
                {
                    m_dtRowMst["ocode"] = GVar.LoginUser.OfficeCode;
                }
                else
                {
                    m_dtRowMst["ocode"] = (int)m_dtRowCust["ocode"];
                }
            }
            // 사무소변경 요청내역 적용함
            m_dtRowMst["input_type"] = DataInputPath.BASIC;// PDA여부 검사
            // A new slip lists the login user as both creator and updater. The name columns are
            // filled too, so the screen can show them without the query join.
            m_dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            m_dtRowMst["data_creator_name"] = GVar.LoginUser.UserName;
            m_dtRowMst["data_updater"] = GVar.LoginUser.UserCode;
            m_dtRowMst["data_updater_name"] = GVar.LoginUser.UserName;

            //취합 거래처가 있다면
            if (_ccode > 0)
            {
                m_dtRowMst["ccode"] = _ccode;
            }

            // AcceptChanges leaves the row Unchanged, so its RowState reflects only edits made
            // after these defaults.
            m_dtRowMst.AcceptChanges();
        }

        #endregion
    }
}
