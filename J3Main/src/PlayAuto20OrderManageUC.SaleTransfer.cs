/*
 * Ends a grid query and links each fetched marketplace order to the sale and order documents
 * already made from it. It also turns the selected grid rows into new sale or order documents. The
 * sale and order link buttons check authority and the delivery-fee mapping, then call Trans, which
 * validates the selection, asks for confirmation, opens the product and customer mapping dialogs,
 * asks for date and storehouse, and runs Trans_Main once per selected row that is still unlinked.
 * Trans_Main resolves the customer and dispatches to TransSaleMain or TransOrdMain. TransSaleMain
 * either appends lines to a matching existing sale header or creates one through
 * ExportToSaleMaster, then adds product lines, a delivery-fee line, the receipt and the link
 * record. Rows count as unlinked only while both sale_midx and ord_midx are empty, and per-row
 * failures pile up in m_dtTable_Err for the summary at the end of Trans.
 */
namespace J3Main
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Data;
    using System.Windows.Threading;

    using MjLib;
    using MjWpfForms;
    using J3Main.DbObject;
    using J3Main.BaseClasses;
    using J3Main.Modules;
    using DevExpress.Xpf.Grid;

    public partial class PlayAuto20OrderManageUC : MdiChildCommon
    {
        #region [ 쿼리 진행 / 취소 ]
        /// <summary>
        /// Closes a query run in one of three ways: an error message drops the fetched table, a
        /// cancel keeps whatever rows arrived, and a normal finish reports the count and time. For
        /// example, 1,234 rows after 2,500 ms reads "조회 완료 · 1,234건 · 2.5초".
        /// </summary>
        private void FinishQuery(string _sError, bool _bCancelled)
        {
            // The timer may never have been created, so it is null-checked; the stopwatch is not.
            if (m_tmrQuery != null)
                m_tmrQuery.Stop();
            m_swQuery.Stop();

            SetQueryingUI(false);
            pbQuery.Visibility = Visibility.Collapsed;
            btnQueryCancel.Visibility = Visibility.Collapsed;

            // Read after Stop so the figure is final; dividing by 1000.0 keeps the fraction of a
            // second that the F1 format shows.
            double _elapsed = m_swQuery.ElapsedMilliseconds / 1000.0;
            // Counted before the error branch clears the table; a missing table counts as 0 rows.
            int _iRow = m_dtTable == null ? 0 : m_dtTable.Rows.Count;

            if (!string.IsNullOrEmpty(_sError))
            {
                // Dropping the table makes TransValid later refuse with "no searched orders"
                // instead of acting on a half-loaded result.
                m_dtTable = null;
                dataGrid1.ItemsSource = null;
                txtQueryStatus.Text = "조회 실패";
                MessageBox.Show(_sError, J3Main.Properties.Resources.Str01052);
            }
            else if (_bCancelled)
            {
                // The partial table stays bound, so the user can still work with the rows that
                // were fetched before the cancel.
                txtQueryStatus.Text = string.Format("조회 취소됨 (일부만 조회됨)  ·  표시 {0:N0}건", _iRow);
            }
            else
            {
                txtQueryStatus.Text = string.Format("조회 완료  ·  {0:N0}건  ·  {1:F1}초", _iRow, _elapsed);
            }

            // Covers a cancel or finish that happens before any table was built, so the grid never
            // keeps showing an older result.
            if (m_dtTable == null)
                dataGrid1.ItemsSource = null;
        }

        /// <summary>
        /// Cancellation here only raises m_bQueryCancel and disables the button so repeated clicks
        /// do nothing more; this handler stops nothing itself.
        /// </summary>
        private void btnQueryCancel_Click(object sender, RoutedEventArgs e)
        {
            m_bQueryCancel = true;
            btnQueryCancel.IsEnabled = false;
            UpdateQueryStatus();
        }

        /// <summary>
        /// Fills the sale_trans and order_trans status columns, plus sale_midx or ord_midx when a
        /// link exists, for one grid row; the third check runs only when the AddonMarsaYn option is
        /// on.
        /// </summary>
        private void CheckSyncMain(DataRow _nRow)
        {
            CheckSyncSale(_nRow);
            CheckSyncOrd(_nRow);

            if (GVar.ConfigDB.AddonMarsaYn == true)
            {
                CheckSyncSaleSs(_nRow);
            }
        }

        /// <summary>
        /// Doubles single quotes so values can sit inside the quoted SQL literals built below:
        /// O'Neil becomes O''Neil, and null becomes an empty string.
        /// </summary>
        private static string SqlText(string _sValue)
        {
            if (_sValue == null)
                return string.Empty;

            return _sValue.Replace("'", "''");
        }

        /// <summary>
        /// Looks up a sale link by the order's uniq value. The WHERE test on b.ocode drops rows
        /// whose key has no match in playauto20_key, so only links made under the logged-in user's
        /// office count.
        /// </summary>
        private void CheckSyncSale(DataRow _nRow)
        {
            string _sql = string.Empty;
            DataTable _dtTable = null;

            _sql = "SELECT a.midx";
            _sql += " FROM " + "playauto20_sale_m" + " AS a";
            _sql += " LEFT JOIN "+ "playauto20_key" +" AS b ON a.pt_kcode=b.code ";
            _sql += " WHERE";
            _sql += " a.uniq = '" + SqlText(_nRow["uniq"]?.ToString()) + "'";
            _sql += " AND b.ocode =" + GVar.LoginUser.OfficeCode.ToString();

            // A null table means the query failed; the row is then left exactly as it was, keeping
            // any earlier status.
            _dtTable = GVar.Db.GetDataTable(_sql, true);
            if (_dtTable == null)
                return;

            if (_dtTable.Rows.Count > 0)
            {
                // If several links exist, only the first returned midx is kept.
                _nRow["sale_midx"] = _dtTable.Rows[0]["midx"].ToString();
                _nRow["sale_trans"] = "처리";
            }
            else
            {
                // "미처리" marks the row as not yet sent to a sale; sale_midx is not cleared here.
                _nRow["sale_trans"] = "미처리";
            }
        }

		/// <summary>
		/// Same lookup as CheckSyncSale against the order link table, but both uniq and bundle_no
		/// must match, so an order link is per order-and-bundle pair.
		/// </summary>
		private void CheckSyncOrd(DataRow _nRow)
        {
            string _sql = string.Empty;
            DataTable _dtTable = null;

            _sql = "SELECT a.midx";
            _sql += " FROM " + "playauto20_ord_m" + " AS a";
            _sql += " LEFT JOIN " + "playauto20_key" + " AS b ON a.pt_kcode=b.code ";
            _sql += " WHERE";
            _sql += " a.uniq = '" + SqlText(_nRow["uniq"]?.ToString()) + "'";
            _sql += " AND a.bundle_no = '" + SqlText(_nRow["bundle_no"]?.ToString()) + "'";
            _sql += " AND b.ocode =" + GVar.LoginUser.OfficeCode.ToString();

            // As in CheckSyncSale, a failed query leaves order_trans and ord_midx untouched.
            _dtTable = GVar.Db.GetDataTable(_sql, true);
            if (_dtTable == null)
                return;

            if (_dtTable.Rows.Count > 0)
            {
                _nRow["ord_midx"] = _dtTable.Rows[0]["midx"].ToString();
                _nRow["order_trans"] = "처리";
            }
            else
            {
                _nRow["order_trans"] = "미처리";
            }
        }

        #endregion

        #region [ 컨트롤 이벤트 ]
        /// <summary>
        /// Only a left-button double-click opens the detail window.
        /// </summary>
        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Left)
                return;

            ViewOrdDetail();
        }

        /// <summary>
        /// Enter opens the detail window too; the key is not marked handled, so the grid still
        /// receives it.
        /// </summary>
        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
                ViewOrdDetail();
        }

        /// <summary>
        /// Opens the order detail window for the focused row. It is refused during a query because
        /// the grid's rows may still be changing.
        /// </summary>
        private void ViewOrdDetail()
        {
            if (m_bQuerying)
                return;

            // A negative handle means no data row is focused.
            if (dataGrid1.View.FocusedRowHandle < 0)
            {
                MessageBox.Show("상세내역을 볼 주문자료를 먼저 선택하여 주십시오.", "확인");
                return;
            }

            // The grid is bound to DataRowView items, so the cast yields the underlying DataRow;
            // the uniq value identifies the order for the detail window.
            DataRow _nRow = (dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView).Row;

            PlayAuto20OrderSaveWindow _winPlayAuto20OrderSaveWindow = new PlayAuto20OrderSaveWindow();
            _winPlayAuto20OrderSaveWindow.Owner = this.Owner;
            _winPlayAuto20OrderSaveWindow.m_sOrdNo = _nRow["uniq"].ToString();
            _winPlayAuto20OrderSaveWindow.m_PlayAutoKey = m_PlayAutoKey.ToString();
            // Modal; this method does nothing after the window closes.
            _winPlayAuto20OrderSaveWindow.ShowDialog();
        }


        /// <summary>
        /// When the popup is closed normally with nothing ticked, every key is selected again, so
        /// the key filter is never left empty; a cancelled close keeps the current selection.
        /// </summary>
        private void cmbPlayAuto_Key_PopupClosed(object sender, DevExpress.Xpf.Editors.ClosePopupEventArgs e)
        {
            if (e.CloseMode == DevExpress.Xpf.Editors.PopupCloseMode.Normal)
                if (cmbPlayAuto_Key.SelectedItems.Count == 0)
                    cmbPlayAuto_Key.SelectAllItems();
        }

        /// <summary>
        /// Same rule as the key combo: an empty status selection after a normal close becomes "all
        /// statuses".
        /// </summary>
        private void cmbOrderStatus_PopupClosed(object sender, DevExpress.Xpf.Editors.ClosePopupEventArgs e)
        {
            if (e.CloseMode == DevExpress.Xpf.Editors.PopupCloseMode.Normal)
                if (cmbOrderStatus.SelectedItems.Count == 0)
                    cmbOrderStatus.SelectAllItems();
        }

        /// <summary>
        /// An empty RemovedItems means this is the first selection, such as when the saved value is
        /// applied, so nothing is written back; later changes store the index as text.
        /// </summary>
        private void cmbDateType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            m_cfgForm.SetValue("플레이오토20날짜Type", cmbDateType.SelectedIndex.ToString());
        }

        /// <summary>
        /// Enter runs the query through the button's click path, and Handled stops the key from
        /// going further.
        /// </summary>
        private void txtSearchWord_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return) // 검색 엔터키 조회되게.
            {
                ControlsUtil.PerformClick(btnQuery);

                e.Handled = true;

                // When the query produced no table, focus goes back to the search box so the word
                // can be corrected and retried.
                if (m_dtTable == null)
                {
                    txtSearchWord.Focus();
                    return;
                }                
            }
        }

        /// <summary>
        /// Changing the channel re-runs the query at once, except for the initial selection, which
        /// has no removed items.
        /// </summary>
        private void cmbOrderChannel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// Both expander handlers store the current IsExpanded value as "True" or "False" under the
        /// same key, so either event leaves the setting up to date.
        /// </summary>
        private void expander1_Collapsed(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("expander1", expander1.IsExpanded.ToString());
        }

        private void expander1_Expanded(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("expander1", expander1.IsExpanded.ToString());
        }

        /// <summary>
        /// Sends the selected orders to sale documents. When the fee setting is "0", no delivery
        /// product is mapped (code -1 or empty name) and the arbitrary-product option is "False",
        /// the user must set a mapping in the option window first.
        /// </summary>
        private void btnSaleLink_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT, false, true, true))
                return;

            if (m_configDB.GetValue("플레이오토20_배송비전표처리여부", "0").Equals("0"))
            {
                if (m_sPcode_Delivery == -1 || m_sPname_Delivery.Equals(""))
                {
                    if (m_configDB.GetValue("플레이오토20_배송비임의상품처리여부", "False").Equals("False"))
                    {
                        MessageBox.Show("배송비가 매핑되지 않았습니다. 화면상단 [설정]에서 배송비 매핑등록을 하거나, [배송비 임의상품으로 처리]옵션을 설정하세요. ", J3Main.Properties.Resources.Str01052);
                        PlayAuto20OrderOptionWindow _winPlayAuto20OrderOptionWindow = new PlayAuto20OrderOptionWindow(m_cfgForm);
                        _winPlayAuto20OrderOptionWindow.Owner = this.Owner;
                        _winPlayAuto20OrderOptionWindow.sRetPcode = m_sPcode_Delivery;
                        _winPlayAuto20OrderOptionWindow.sRetPname = m_sPname_Delivery;
                        _winPlayAuto20OrderOptionWindow.m_PlayAutoKey = m_PlayAutoKey;

                        // Only an OK result adopts the returned code and name; closing the window
                        // any other way aborts the send.
                        bool? ret = _winPlayAuto20OrderOptionWindow.ShowDialog();

                        if (ret == true)
                        {
                            m_sPcode_Delivery = _winPlayAuto20OrderOptionWindow.sRetPcode;
                            m_sPname_Delivery = _winPlayAuto20OrderOptionWindow.sRetPname;
                        }
                        else
                        {
                            return;
                        }
                    }
                }
            }

            // Trans with its default argument of true produces sale documents.
            Trans();
        }

        /// <summary>
        /// Same authority check and delivery-fee gate as the sale button, then Trans(false)
        /// produces order documents instead of sales.
        /// </summary>
        private void btnOrderLink_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT, false, true, true))
                return;

            if (m_configDB.GetValue("플레이오토20_배송비전표처리여부", "0").Equals("0"))
            {
                if (m_sPcode_Delivery == -1 || m_sPname_Delivery.Equals(""))
                {
                    if (m_configDB.GetValue("플레이오토20_배송비임의상품처리여부", "False").Equals("False"))
                    {
                        MessageBox.Show("배송비가 매핑되지 않았습니다. 화면상단 [설정]에서 배송비 매핑등록을 하거나, [배송비 임의상품으로 처리]옵션을 설정하세요. ", J3Main.Properties.Resources.Str01052);
                        PlayAuto20OrderOptionWindow _winPlayAuto20OrderOptionWindow = new PlayAuto20OrderOptionWindow(m_cfgForm);
                        _winPlayAuto20OrderOptionWindow.Owner = this.Owner;
                        _winPlayAuto20OrderOptionWindow.sRetPcode = m_sPcode_Delivery;
                        _winPlayAuto20OrderOptionWindow.sRetPname = m_sPname_Delivery;
                        _winPlayAuto20OrderOptionWindow.m_PlayAutoKey = m_PlayAutoKey;

                        bool? ret = _winPlayAuto20OrderOptionWindow.ShowDialog();

                        if (ret == true)
                        {
                            m_sPcode_Delivery = _winPlayAuto20OrderOptionWindow.sRetPcode;
                            m_sPname_Delivery = _winPlayAuto20OrderOptionWindow.sRetPname;
                        }
                        else
                        {
                            return;
                        }
                    }
                }
            }

            Trans(false);
        }

        /// <summary>
        /// Needs input authority before the delivery handling starts.
        /// </summary>
        private void btnDelivery_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT, false, true, true))
                return;

            TransDelivery();
        }

        /// <summary>
        /// Lets the user edit options, including the delivery-fee product. The returned code and
        /// name replace the current ones only on OK, and InitFormConfig runs whatever the result.
        /// </summary>
        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT, false, true, true))
                return;

            PlayAuto20OrderOptionWindow _winPlayAuto20OrderOptionWindow = new PlayAuto20OrderOptionWindow(m_cfgForm);
            _winPlayAuto20OrderOptionWindow.Owner = this.Owner;
            _winPlayAuto20OrderOptionWindow.sRetPcode = m_sPcode_Delivery;
            _winPlayAuto20OrderOptionWindow.sRetPname = m_sPname_Delivery;
            _winPlayAuto20OrderOptionWindow.m_PlayAutoKey = m_PlayAutoKey;

            bool? ret = _winPlayAuto20OrderOptionWindow.ShowDialog();

            if (ret == true)
            {
                m_sPcode_Delivery = _winPlayAuto20OrderOptionWindow.sRetPcode;
                m_sPname_Delivery = _winPlayAuto20OrderOptionWindow.sRetPname;
            }

            InitFormConfig();
        }

        private void InitFormConfig()
        {
        }

        #endregion

        #region [ 처리 관련 메서드 ]

        /// <summary>
        /// Drives one batch: clear errors, validate, confirm, resolve mappings, get date and
        /// storehouse, process rows, report. Each step that the user cancels ends the batch before
        /// any row is written.
        /// </summary>
        private void Trans(bool _bSaleYn = true)
        {
            // Cleared first so the summary reflects only this batch.
            m_dtTable_Err.Clear();

            if (!TransValid())
                return;

            string _msg;

            if (_bSaleYn)
            {
                _msg = "정말 선택한 주문자료를 천년매출로 처리하시겠습니까?\n\n이미 넘기 자료는 건너뜁니다";
            }
            else
            {
                _msg = "정말 선택한 주문자료를 천년주문으로 처리하시겠습니까?\n\n이미 넘기 자료는 건너뜁니다";
            }

            if (MsgBox.ShowYesNo(_msg, "주문처리", false) == MessageBoxResult.No)
                return;

            // ToTable(true) keeps distinct rows only; if any unmapped products remain, the mapping
            // dialog must end with OK or the batch stops.
            DataTable _dtTable_ProdMaping = OrderProdMapingCheck().DefaultView.ToTable(true);
            if (_dtTable_ProdMaping.Rows.Count > 0)
            {
                PlayAuto20OrderMapping _PlayAuto20OrderMapping = new PlayAuto20OrderMapping();
                _PlayAuto20OrderMapping.Owner = this.Owner;
                _PlayAuto20OrderMapping.m_dtTable = _dtTable_ProdMaping;
                _PlayAuto20OrderMapping.m_PlayAutoKey = m_PlayAutoKey;

                var ret = _PlayAuto20OrderMapping.ShowDialog();
                if (ret == null || (bool)ret == false)
                {
                    return;
                }
            }

            // Customer mapping is checked only when mapping type "1" is configured; other types
            // skip this dialog.
            if (m_cfgForm.GetValue("플레이오토20_거래처매핑타입", "0").Equals("1"))
            {
                DataTable _dtTable_custMaping = OrderCustMapingCheck().DefaultView.ToTable(true);
                if (_dtTable_custMaping.Rows.Count > 0)
                {
                    PlayAuto20CustMappingWindow _PlayAuto20CustMapping = new PlayAuto20CustMappingWindow();
                    _PlayAuto20CustMapping.Owner = this.Owner;
                    _PlayAuto20CustMapping.m_dtTable = _dtTable_custMaping;
                    _PlayAuto20CustMapping.m_PlayAutoKey = m_PlayAutoKey;

                    var ret = _PlayAuto20CustMapping.ShowDialog();
                    if (ret == null || (bool)ret == false)
                    {
                        return;
                    }
                }
            }

            // Collects the target date, date type and storehouse for every row in the batch.
            // m_bOrdYn is set only in order mode, and m_iOcode passes in whatever value the field
            // holds at this point.
            ShopMallOrderToSaleDialog _saleDlg = new ShopMallOrderToSaleDialog(false, true, true);
            _saleDlg.Owner = this.Owner;
            if (!_bSaleYn)
                _saleDlg.m_bOrdYn = true;
            _saleDlg.m_iOcode = m_iOcode;

            bool? ret2 = _saleDlg.ShowDialog();

            if (ret2 == null || (bool)ret2 == false)
                return;

            DateTime resultDate = _saleDlg.ResultDate;
            int resultDateType = _saleDlg.ResultDateType;
            int resultStorehouseCode = _saleDlg.ResultStorehouseCode;

            // The selected count, including rows that will be skipped, becomes the progress
            // maximum.
            double dProcessingCount = double.Parse(dataGrid1.SelectedItems.Count.ToString());
            int iProcessedCount = 0;
            int iCount = 0;

            ProgressDialog dlg = new ProgressDialog();
            dlg.Show(Owner, "주문자료처리중...", dProcessingCount);

            #region [ 주문 데이터 처리 ]
            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (var item in dataGrid1.SelectedItems)
                {
                    DataRow _nRow = (item as DataRowView).Row;

                    // Rows already linked to a sale or order are skipped and not counted. For
                    // example, with 5 rows selected, 2 already linked and 2 of the rest
                    // succeeding, the summary reads "처리대상 3건 중 2건 성공".
                    if (_nRow["sale_midx"].ToString().Equals("") && _nRow["ord_midx"].ToString().Equals(""))
                    {
                        dlg.Increase();
                        iCount++;
                        if (Trans_Main(_nRow, resultDate, resultDateType, resultStorehouseCode, _bSaleYn))
                            iProcessedCount++;
                    }
                }
            }
            #endregion
			
            dlg.Close();

            // Failures open the error table with the summary as its title; otherwise only a
            // floating message shows the same summary.
            if (m_dtTable_Err != null)
            {
                if (m_dtTable_Err.Rows.Count > 0)
                {
                    ShowErrDataTable("※ 처리대상 " + iCount.ToString() + "건 중 " + iProcessedCount.ToString() + "건 성공");
                }
                else
                {
                    FloatMsg.Show("※ 처리대상 " + iCount.ToString() + "건 중 " + iProcessedCount.ToString() + "건 성공", this, false);
                }
            }
            else
            {
                FloatMsg.Show("※ 처리대상 " + iCount.ToString() + "건 중 " + iProcessedCount.ToString() + "건 성공", this, false);
            }
            dataGrid1.Focus();
        }

        /// <summary>
        /// Returns false after telling the user when there is no fetched table, no selection, or no
        /// selected row left to process.
        /// </summary>
        private bool TransValid()
        {
            int iChkRow = 0;

            #region [ 검색된 자료가 있는지 점검 ]
            if (m_dtTable == null)
            {
                MessageBox.Show("검색된 주문자료가 없습니다.", J3Main.Properties.Resources.Str01055);
                return false;
            }               

            if (dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show("[매출/주문 넘김] 처리할 주문자료가 없습니다.", J3Main.Properties.Resources.Str01055);
                return false;
            }
            #endregion

            #region [ 선택된 데이터가 실제 처리할 자료인지 점검 ]
            iChkRow = 0;
            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (var item in dataGrid1.SelectedItems)
                {
                    DataRow _nRow = (item as DataRowView).Row;

                    // Same unlinked test as the loop in Trans, so a true result guarantees that
                    // loop has at least one row to process.
                    if (_nRow["sale_midx"].ToString().Equals("") && _nRow["ord_midx"].ToString().Equals(""))
                    {
                        iChkRow++;
                    }
                }
            }

            if (iChkRow == 0)
            {
                MessageBox.Show("매출/주문으로 처리할 자료가 없습니다.", J3Main.Properties.Resources.Str01055);
                return false;
            }
            #endregion
            return true;
        }

        /// <summary>
        /// Processes one order row and returns whether it succeeded; failures are recorded in
        /// m_dtTable_Err rather than thrown.
        /// </summary>
        private bool Trans_Main(DataRow _nRow, DateTime _destDate, int _iDateType, int _scode, bool _bSaleYn)
        {
            DataRow _nRow_Cust = null;
            // The mapping type setting chooses how the customer is found; a null result ends this
            // row with an error naming the orderer.
            _nRow_Cust = GetCustMappingInfo(_nRow, m_cfgForm.GetValue("플레이오토20_거래처매핑타입", "0"), false);
            if (_nRow_Cust == null)
            {
                SetErrDataTable(_nRow, "주문자: [" + _nRow["order_name"].ToString() + "]에 대한 거래처정보를 가져오지 못했습니다.");
                return false;
            }
            // Overwrites the shared m_iOcode for each row before the document is written, because
            // ExportToSaleMaster stamps it on the header.
            m_iOcode = GMod.ConvertToInt(_nRow_Cust["ocode"]);

            if (_bSaleYn)
            {
                // The wait cursor is set back to the arrow on the success path and on the failure
                // path alike.
                this.Cursor = Cursors.Wait;

                if (!TransSaleMain(_nRow, _destDate, _iDateType, _scode, _nRow_Cust))
                {
                    this.Cursor = Cursors.Arrow;
                    return false;
                }

                // 출고요청 처리
                if (GVar.ConfigDB.AddonChltmdans && GMod.ConvertToInt(_nRow["request_midx"]) > 0)
                {
                    // With the AddonChltmdans option on and a request id above 0, a request still
                    // at status 3 (packing complete) moves to 4 (complete) once the sale is
                    // written; other statuses are left alone.
                    TableBase dbRequest = new SaleRequestTable(GVar.Db);
                    DataRow rowRequest = dbRequest.GetDataRow(_nRow["request_midx"].ToString());
                    if (GMod.ConvertToInt(rowRequest["status"]) == 3 /*패킹완료*/)
                    {
                        rowRequest["status"] = 4; //완료
                        dbRequest.UpdateRow(rowRequest, null, false, DataInputPath.NONE);
                    }
                }

                this.Cursor = Cursors.Arrow;
            }
            else
            {
                this.Cursor = Cursors.Wait;

                // Order mode takes no storehouse code.
                if (!TransOrdMain(_nRow, _destDate, _iDateType, _nRow_Cust))
                {
                    this.Cursor = Cursors.Arrow;
                    return false;
                }
                this.Cursor = Cursors.Arrow;
            }
            return true;
        }

        /// <summary>
        /// Writes one order as sale lines, either into an existing header or a new one, and returns
        /// false after logging an error and, once lines may exist, calling SaleDelRollBack.
        /// </summary>
        private bool TransSaleMain(DataRow _nRow, DateTime _destDate, int _IDateType, int _sCode, DataRow _nRow_Cust)
        {
            int iExportSdSeq = 0;
            DataTable _dt = null;

            DateTime dCalDate;
            // Date type 0 uses the dialog date. Any other type uses the order's ord_time, falling
            // back to the dialog date when that value does not parse, so an empty ord_time still
            // gives a usable date.
            if (_IDateType == 0)
            {
                dCalDate = _destDate;
            }
            else
            {
                DateTime dTryOut;
                dCalDate = DateTime.TryParse(_nRow["ord_time"].ToString(), out dTryOut) ? Convert.ToDateTime(_nRow["ord_time"]) : _destDate;
            }

            #region [ 필수 데이터 체크 ]
            // Fills _dt with the order's line rows; every later step reads from _dt, and a false
            // result stops the row.
            if (!GetPlayAutoTableValid(_nRow, out _dt))
                return false;
            
            // 출고요청 여부
            if (GVar.ConfigDB.AddonChltmdans)
            {
                // With AddonChltmdans on, only orders that have a shipping request at status 3
                // (packing complete) may become sales.
                DataRow row = GetRequestInfo(_nRow);
                if (row == null)
                {
                    SetErrDataTable(_nRow, "출고요청된 주문이 아닙니다.");
                    return false;
                }
                if (GMod.ConvertToInt(row["status"]) != 3 /*패킹완료*/)
                {
                    SetErrDataTable(_nRow, "패킹완료 상태가 아닙니다.");
                    return false;
                }
            }
            #endregion

            LoadDataReceipt();

            // playauto "sale_m" table에 헤더(master) 자료 처리
            string sResult = GVar.Db.ExecuteScalar("SELECT ifnull(midx, 0) as midx FROM " + "playauto20_sale_m" + " WHERE uniq='" + SqlText(_nRow["uniq"].ToString()) + "'");
            // A positive midx means a sale link already exists; the grid row is marked processed
            // and the call counts as a failure, not a success.
            if (GMod.ConvertToInt(sResult) > 0)
            {
                SetErrDataTable(_nRow, "이미 매출처리된 자료입니다.");
                _nRow["sale_midx"] = GMod.ConvertToInt(sResult);
                _nRow["sale_trans"] = "처리";
                return false;
            }

            #region [ 일반주문 ]

            #region [ 판매 헤더 테이블 준비(sale_m) ]
            // A fresh header row is prepared in both cases. iMidxSale stays -1 unless a new header
            // is inserted below.
            DataRow _dtRowMst = null;
            TableBase _dbMst = new SaleMstTable(GVar.Db, BizMode.SALE);
            DataTable _dtMst = GVar.Db.GetEmptyDataTable(_dbMst.TableName);
            _dtRowMst = _dbMst.GetNewRow(_dtMst);
            int iMidxSale = -1;
            #endregion 

            #region [ 매출에서 주문번호,받는분주소 가 같은 전표가 존재하는지 체크 ]
            DataRow _Drow = null;

            string Sql = string.Empty;
            Sql = " SELECT m.midx, max(d.seq) AS seq";
            Sql += " FROM " + "playauto20_sale_m" + " AS m";
            Sql += " INNER JOIN " + "sale_d" + " AS d ON m.midx=d.midx";
            // bool.Parse throws unless the setting reads "True" or "False" (in any case); the
            // bundle key is used only when enabled and the row has a bundle number, otherwise the
            // parsed shop order number.
            if (bool.Parse(m_configDB.GetValue("플레이오토20_묶음번호동일전표처리", "False")) && !_nRow["bundle_no"].ToString().Equals(""))
            {
                Sql += string.Format(" WHERE m.bundle_no='{0}'", SqlText(_nRow["bundle_no"].ToString()));
            }
            else
            {
                string _shopOrderNo = m_ModPlayAuto20.ParseShopOrderNo(_nRow["shop_name"].ToString(), _nRow["shop_ord_no"].ToString());
                Sql += string.Format(" WHERE m.ord_no='{0}'", SqlText(_shopOrderNo));
            }
            // Both address parts must match exactly, so the same order shipped to a different
            // address gets its own sale.
            Sql += string.Format(" AND d.consignee_addr_m='{0}'", SqlText(_nRow["to_addr1"].ToString()));
            Sql += string.Format(" AND d.consignee_addr_d='{0}'", SqlText(_nRow["to_addr2"].ToString()));
            Sql += " GROUP BY m.midx";

            _Drow = GVar.Db.GetDataRow(Sql);
            // Append path: the header row takes the existing midx plus this batch's values.
            // AcceptChanges sets its state to Unchanged, and nothing here inserts it; it only
            // carries header values into the detail export.
            if (_Drow != null && GMod.ConvertToInt(_Drow["midx"]) > 0)
            {
                _dtRowMst["midx"] = _Drow["midx"];
                _dtRowMst["dealdate"] = dCalDate;
                _dtRowMst["ccode"] = _nRow_Cust["ccode"].ToString();
                _dtRowMst["ocode"] = m_iOcode;
                _dtRowMst["input_type"] = DataInputPath.ORDER_EXPORT;
                if (bool.Parse(m_configDB.GetValue("플레이오토20_전표비고에송장번호입력", "False")))
                {
                    _dtRowMst["remarks"] = "송장번호:" + _nRow["invoice_no"].ToString();
                }
                _dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
                _dtRowMst["data_updater"] = GVar.LoginUser.UserCode;
                _dtRowMst.AcceptChanges();
                iExportSdSeq = GMod.ConvertToInt(_Drow["seq"]);
            }
            else
            {
                // New-header path: the returned midx is -1 on a validation or insert failure.
                iMidxSale = ExportToSaleMaster(_dbMst, _dtRowMst, _nRow, dCalDate, _nRow_Cust["ccode"].ToString());
                if (iMidxSale == -1)
                {
                    SetErrDataTable(_nRow, "자료 매출처리시 오류발생!");
                    return false;
                }
            }
            #endregion

            #region [ 판매 상셋 테이블 준비(sale_d) ]
            DataRow _dRowSet = null;
            TableBase _dbSet = new SaleDetTable(GVar.Db, BizMode.SALE);
            DataTable _dtSet = GVar.Db.GetEmptyDataTable(_dbSet.TableName);

			#endregion 

			#region [ 복합(옵션) 주문정보를 매출 상세에 넣음 ]
            _dt.DefaultView.Sort = "bundle_no, shop_sale_name, shop_opt_name";
            // Only lines with a detail_pcode (a mapped product) become sale lines, each taking the
            // next line number; lines without one are passed over without an error.
            for (int i = 0; i < _dt.Rows.Count; i++)
            {
                DataRow _nRow_trans = _dt.Rows[i];
                if (!_nRow_trans["detail_pcode"].ToString().Equals(""))
                {
                    iExportSdSeq++;
                    DataRow rowDetail = _dbSet.GetNewRow(_dtSet);
                    if (!ExportToSaleDetail(iExportSdSeq, _nRow_trans, rowDetail, _dtRowMst, _dbSet, _sCode, _nRow_Cust, dCalDate))
                    {
                        SetErrDataTable(_nRow, "자료 매출처리시 오류발생!");
                        // A failed line rolls back what this order has written so far.
                        SaleDelRollBack(_nRow, iMidxSale);
                        return false;
                    }
                }
            }
			#endregion 

			#region [ 배송비 처리 ]
            // Delivery fees go on the sale only when the setting is "0". The existence check uses
            // the first line's bundle or order number, so one sale gets at most one fee line even
            // across several orders in the same bundle.
            if (m_configDB.GetValue("플레이오토20_배송비전표처리여부", "0").Equals("0"))
            {
                int exists = 0;
                // 배송비 전표 존재여부 체크
                if (bool.Parse(m_configDB.GetValue("플레이오토20_묶음번호동일전표처리", "False")) && !_dt.Rows[0]["bundle_no"].ToString().Equals(""))
                {
                    exists = m_ModPlayAuto20.ExistsDelivPrice(GVar.Db, m_sPcode_Delivery, "bundle_no", _dt.Rows[0]["bundle_no"].ToString(), true);
                }
                else
                {
                    string _shopOrderNo = String.Empty;
                    _shopOrderNo = m_ModPlayAuto20.ParseShopOrderNo(_dt.Rows[0]["shop_name"].ToString(), _dt.Rows[0]["shop_ord_no"].ToString());
                    exists = m_ModPlayAuto20.ExistsDelivPrice(GVar.Db, m_sPcode_Delivery, "ord_no", _shopOrderNo, true);
                }

                if (exists == 0)
                {
                    if(GMod.ConvertToDouble(_dt.Rows[0]["ship_cost"].ToString()) > 0)
                    {
                        // The product choice runs in order: the mapped delivery product when its
                        // code is above 0, then the fixed code 1 named "배송비" when the
                        // arbitrary-product option is "True", else the user is asked to map one.
                        if (m_sPcode_Delivery > 0)
                        {
                            iExportSdSeq++;
                            DataRow row = _dbSet.GetNewRow(_dtSet);
                            if (!ExportToSaleDetail_Etc(iExportSdSeq, _dt.Rows[0], row, _dtRowMst, _dbSet, _sCode, m_sPcode_Delivery, m_sPname_Delivery, GMod.ConvertToDouble(_dt.Rows[0]["ship_cost"].ToString()), _nRow_Cust))
                            {
                                SetErrDataTable(_nRow, "자료 매출처리시 오류발생!");
                                SaleDelRollBack(_nRow, iMidxSale);
                                return false;
                            }
                        }
                        else if (m_configDB.GetValue("플레이오토20_배송비임의상품처리여부", "False").Equals("True"))
                        {
                            iExportSdSeq++;
                            DataRow row = _dbSet.GetNewRow(_dtSet);
                            if (!ExportToSaleDetail_Etc(iExportSdSeq, _dt.Rows[0], row, _dtRowMst, _dbSet, _sCode, 1, "배송비", GMod.ConvertToDouble(_dt.Rows[0]["ship_cost"].ToString()), _nRow_Cust))
                            {
                                SetErrDataTable(_nRow, "자료 매출처리시 오류발생!");
                                SaleDelRollBack(_nRow, iMidxSale);
                                return false;
                            }
                        }
                        else
                        {
                            MessageBox.Show("배송비가 매핑되지 않았습니다. 화면상단 [설정]에서 배송비 매핑등록을 하거나, [배송비 임의상품으로 처리]옵션을 설정하세요. ", J3Main.Properties.Resources.Str01052);
                            PlayAuto20OrderOptionWindow _winPlayAuto20OrderOptionWindow = new PlayAuto20OrderOptionWindow(m_cfgForm);
                            _winPlayAuto20OrderOptionWindow.Owner = this.Owner;
                            _winPlayAuto20OrderOptionWindow.sRetPcode = m_sPcode_Delivery;
                            _winPlayAuto20OrderOptionWindow.sRetPname = m_sPname_Delivery;
                            _winPlayAuto20OrderOptionWindow.m_PlayAutoKey = m_PlayAutoKey;

                            bool? ret = _winPlayAuto20OrderOptionWindow.ShowDialog();

                            // Any result except an explicit false keeps the new mapping for later
                            // rows, and this row carries on without a fee line; false rolls the
                            // order back.
                            if (ret != false)
                            {
                                m_sPcode_Delivery = _winPlayAuto20OrderOptionWindow.sRetPcode;
                                m_sPname_Delivery = _winPlayAuto20OrderOptionWindow.sRetPname;
                            }
                            else
                            {
                                SaleDelRollBack(_nRow, iMidxSale);
                                return false;
                            }
                        }
                    }
                    else
                    {
                        // Same three-way choice as the branch above, taken when the fee is 0 or
                        // less.
                        if (m_sPcode_Delivery > 0)
                        {
                            iExportSdSeq++;
                            DataRow row = _dbSet.GetNewRow(_dtSet);
                            if (!ExportToSaleDetail_Etc(iExportSdSeq, _dt.Rows[0], row, _dtRowMst, _dbSet, _sCode, m_sPcode_Delivery, m_sPname_Delivery, GMod.ConvertToDouble(_dt.Rows[0]["ship_cost"].ToString()), _nRow_Cust))
                            {
                                SetErrDataTable(_nRow, "자료 매출처리시 오류발생!");
                                SaleDelRollBack(_nRow, iMidxSale);
                                return false;
                            }
                        }
                        else if (m_configDB.GetValue("플레이오토20_배송비임의상품처리여부", "False").Equals("True"))
                        {
                            iExportSdSeq++;
                            DataRow row2 = _dbSet.GetNewRow(_dtSet);
                            if (!ExportToSaleDetail_Etc(iExportSdSeq, _dt.Rows[0], row2, _dtRowMst, _dbSet, _sCode, 1, "배송비", GMod.ConvertToDouble(_dt.Rows[0]["ship_cost"].ToString()), _nRow_Cust))
                            {
                                SetErrDataTable(_nRow, "자료 매출처리시 오류발생!");
                                SaleDelRollBack(_nRow, iMidxSale);
                                return false;
                            }
                        }
                        else
                        {
                            MessageBox.Show("배송비가 매핑되지 않았습니다. 화면상단 [설정]에서 배송비 매핑등록을 하거나, [배송비 임의상품으로 처리]옵션을 설정하세요. ", J3Main.Properties.Resources.Str01052);
                            PlayAuto20OrderOptionWindow _winPlayAuto20OrderOptionWindow = new PlayAuto20OrderOptionWindow(m_cfgForm);
                            _winPlayAuto20OrderOptionWindow.Owner = this.Owner;
                            _winPlayAuto20OrderOptionWindow.sRetPcode = m_sPcode_Delivery;
                            _winPlayAuto20OrderOptionWindow.sRetPname = m_sPname_Delivery;
                            _winPlayAuto20OrderOptionWindow.m_PlayAutoKey = m_PlayAutoKey;

                            bool? ret = _winPlayAuto20OrderOptionWindow.ShowDialog();

                            if (ret != false)
                            {
                                m_sPcode_Delivery = _winPlayAuto20OrderOptionWindow.sRetPcode;
                                m_sPname_Delivery = _winPlayAuto20OrderOptionWindow.sRetPname;
                            }
                            else
                            {
                                SaleDelRollBack(_nRow, iMidxSale);
                                return false;
                            }
                        }
                    }
                }
            }

			#endregion 
            // Runs after the fee section on every path that gets this far, whatever the fee
            // setting.
            UpdateZeroDelivPrice(true, _dt.Rows[0], _nRow_Cust);

			#region [ 입금처리 ]
			// The receipt is written unless the skip setting is "True"; iMidxSale is passed as it
			// stands, -1 on the append path.
			if (!bool.Parse(m_configDB.GetValue("플레이오토20_입금처리생략", "False")))
                SaveRecv(iMidxSale, _nRow, dCalDate, _nRow_Cust, GVar.LoginUser.UserCode);
            #endregion

            // The link record is written last, after every line, fee and receipt step has passed.
            InsertPlayAutoSale(_dtRowMst, _nRow);

			#endregion 
			
            return true;
        }

        /// <summary>
        /// Fills, validates and inserts a new sale header, returning its midx or -1. The remark
        /// holds the invoice number only when that setting is on and the invoice is not empty;
        /// otherwise it is set to an empty string.
        /// </summary>
        private int ExportToSaleMaster(TableBase _dbMst, DataRow _dtRowMst, DataRow _nRow_Sale, DateTime _destDate, string _sCCode)
        {
            _dtRowMst["dealdate"] = _destDate;
            _dtRowMst["ccode"] = _sCCode;
            _dtRowMst["ocode"] = m_iOcode;
            _dtRowMst["input_type"] = DataInputPath.ORDER_EXPORT;
            string _sRemarks = string.Empty;
            if (bool.Parse(m_configDB.GetValue("플레이오토20_전표비고에송장번호입력", "False")) && _nRow_Sale["invoice_no"].ToString() != string.Empty)
            {
                _sRemarks = "송장번호:" + _nRow_Sale["invoice_no"].ToString();
            }
            _dtRowMst["remarks"] = _sRemarks;
            _dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowMst["data_updater"] = GVar.LoginUser.UserCode;

            // On failure the validator's message is added to the error row when it has one.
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
                return -1; //실패;
            }

            // The midx is read back from the row after InsertRow, so the insert must fill it in;
            // the cast needs the column to hold an int.
            if (!_dbMst.InsertRow(_dtRowMst, true))
                return -1; //실패;

            return (int)_dtRowMst["midx"];
        }
        #endregion
    }
}
