/*
 * Lists return-request detail lines (ord_return_d with their master, product, per-office product
 * and customer rows) filtered by date, office, status, customer, product and the user's
 * customer-charge rights, and turns selected open requests into sales order vouchers. While the
 * list loads, open rows get the customer's current price and recalculated amounts; afterwards only
 * deal_qty and price stay editable, and only on open rows. On save, eligible selected rows are
 * grouped by customer and office, and each group gets one order master. Each row becomes a detail
 * line with negated quantity and amounts, and the detail is written back into its request row to
 * mark it approved. Failures collect in m_dtTable_Err and are shown together in a dialog. FindData
 * lets a caller preset dates and open the window on open requests, which replaces the refresh
 * normally run when the window is first rendered.
 */
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjWpfForms;
using MjWpfControls;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using static J3Main.GVar;
using static J3Main.GMod;

namespace J3Main
{
    /// <summary>
    /// 반품요청 승인 화면
    /// </summary>
    public partial class QuickOrderReturnAcceptWindow : Window
    {
        /// <summary>
        /// Used both by the SELECT in RefreshSheet and by the UPDATE in UpdateOrdReturn, so both
        /// stay on the same tables.
        /// </summary>
        const string MST_TABLE_NAME = "ord_return_m";
        const string DET_TABLE_NAME = "ord_return_d";

        /// <summary>
        /// m_dbMst is used only for DeleteEmptyMaster and m_dbDet only for its TableName; the
        /// actual inserts in MakeOrd go through fresh table objects created per group.
        /// </summary>
        SaleOrderMstTable m_dbMst;
        SaleOrderDetTable m_dbDet;
        /// <summary> 결과 전표의 midx (-1: 없음) </summary>
        public int ResultMasterIdx { get; private set; }

        /// <summary>
        /// Grid source rebuilt on every RefreshSheet, keyed on midx plus seq; row values here feed
        /// MakeOrdDetail directly, including user edits.
        /// </summary>
        DataTable m_dtTable;

        /// <summary>
        /// Per-user form settings; besides window state it persists rdoStatus_Index and is handed
        /// to the option window.
        /// </summary>
        IConfigManager m_cfgForm;
        IConfigManager m_cfgGrid;

        /// <summary>
        /// Two string columns, midx and msg, where midx actually carries a customer-name caption;
        /// MakeOrd clears it before each approval run.
        /// </summary>
        DataTable m_dtTable_Err;

        /// <summary> FindData로 조회모드로 실행된 경우</summary>
        private bool _isFindMode;

        /// <summary> 생성자 </summary>
        public QuickOrderReturnAcceptWindow()
        {
            InitializeComponent();

            m_dbMst = new SaleOrderMstTable(GVar.Db, BizMode.SALE);
            m_dbDet = new SaleOrderDetTable(GVar.Db, BizMode.SALE, BelnenorMakeType.BASIC);

            ResultMasterIdx = -1;

            this.m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            // The grid configuration is looked up by the form configuration's ID, so m_cfgForm
            // must be loaded first.
            this.m_cfgGrid = GMod.GetUserGridConfig(this.m_cfgForm.GetID());
            // Only a reset; InitControls replaces it with a fresh copy of GetSLErrEmptyTable.
            m_dtTable_Err = null;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Either failure closes the window before the first query, so ContentRendered never
            // runs RefreshSheet on a half-built form.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close(); return;
            }

            if (!InitControls())
            {
                Close(); return;
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // In find mode FindData has already queued its own refresh with the open-request
            // filter, so skipping here avoids a second query under the saved status.
            if (!_isFindMode) { RefreshSheet(); }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
            // Grid layout is saved on every close, after the common form-state save.
            dataGrid1.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 saves, F5 queries and Escape closes, each only with no modifier key held, and
            // each marks the key handled so the focused control does not also act on it.
            switch (e.Key)
            {
                case Key.F2:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnSave);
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
                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
            }
        }

        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            // The option window edits the same m_cfgForm instance, so its settings live with this
            // form's other saved values.
            QuickOrderReturnOptionWindow win = new QuickOrderReturnOptionWindow(m_cfgForm);
            win.Owner = this;

            win.ShowDialog();
        }


        /// <summary>
        /// 조회
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            this.RefreshSheet();
        }

        /// <summary>
        /// 닫기.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void RadioButton_Click(object sender, RoutedEventArgs e)
        {
            // Maps the checked radio to 0 (all), 1 (open requests) or 2 (approved), saves it for
            // InitControls to restore next time, then requeries.
            int idx = 0;
            if (rdoStatus1.IsChecked == true)
            {
                idx = 1;
            }
            else if (rdoStatus2.IsChecked == true)
            {
                idx = 2;
            }

            m_cfgForm.SetValue("rdoStatus_Index", idx.ToString());
            ControlsUtil.PerformClick(btnQuery);
        }

        private void txt_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter runs the query and keeps focus in the same text box; every other key goes to
            // MyMoveFocus.
            TextBox txb = sender as TextBox;
            if (e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
                txb.Focus();
            }
            else
            {
                ControlsUtil.MyMoveFocus(sender, e);
            }
        }

        private void fb_AfterFind(object sender, bool succ)
        {
            // A cancelled or failed find leaves the grid as it is; only a successful pick
            // requeries.
            if (!succ) { return; }

            ControlsUtil.PerformClick(btnQuery);
        }


        /// <summary>
        /// 컨트롤들 초기화.
        /// </summary>
        /// <returns>성공적으로 수행했으면 true, 실패했으면 false.</returns>
        private bool InitControls()
        {
            // 사업장
            FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false
                , 0, string.Empty), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);

            // SetOfficeState below overwrites this, leaving the final enabled state decided by
            // IsEnabledOfficeComboBox alone.
            if (!(GVar.LoginUser.IsAdmin)) { cmbOffice.IsEnabled = false; }
            if (GVar.Auth.IsEnabledOfficeComboBox) { cmbOffice.IsEnabled = true; }

            this.SetOfficeState();

            // 거래처찾기
            CustomersFindWindow.Params param = new CustomersFindWindow.Params(string.Empty);
            // Multi-select lets the finder return a multi-code condition, which RefreshSheet
            // prefers over the single Code.
            param.BizMode = BizMode.SALE;
            param.IsAllowMultiSelect = true;

            this.fbCustomer.Parms = param;

          
            // If the stored value is not 0, 1 or 2, no radio is checked, and RefreshSheet then
            // filters as if approved rows were chosen.
            if (m_cfgForm.GetValue("rdoStatus_Index", "0") == "0") { rdoStatus0.IsChecked = true; }
            else if (m_cfgForm.GetValue("rdoStatus_Index", "0") == "1") { rdoStatus1.IsChecked = true; }
            else if (m_cfgForm.GetValue("rdoStatus_Index", "0") == "2") { rdoStatus2.IsChecked = true; }
         
            // 스프레드 초기화.
            this.InitSpread();

            //에러메시지용 테이블             
            m_dtTable_Err = this.GetSLErrEmptyTable().Copy();

            // Always succeeds once it gets here; Window_Loaded's close path is only reachable
            // through exceptions or future checks.
            return true;
        }
        private void InitSpread()
        {
            // Applies saved column layout and the normal grid style from the per-user grid
            // configuration.
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL);

            // Creator and updater columns show employee names through lookup combos rather than
            // raw codes.
            cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);

            // Codes are converted to int so they match the numeric tax_type values produced by the
            // query.
            var lstItem = GMod.GetCodeDictionary(4).AsEnumerable()
                .Select(r => new { code = Convert.ToInt32(r["code"]), name = r["name"].ToString() }).ToList();
            cmbColTaxType.ItemsSource = lstItem;
            cmbColTaxType.ValueMember = "code";
            cmbColTaxType.DisplayMember = "name";
            cmbColTaxType.ItemsSource = lstItem;


            // 수치 포멧 설정
            dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            // Quantity columns use the quantity decimal setting, price uses the price setting, and
            // the three amount columns use the amount setting.
            dataGrid1.SetColumnTypeNumber("box_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("bowl_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("pce_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("deal_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum,false,false,true,false);
            dataGrid1.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("vat", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
        }

        /// <summary> 반품요청 목록 조회 </summary>
        private void RefreshSheet(int _midx = -1)
        {
            // Builds the whole SELECT as text; filter values come from the controls at call time,
            // so the grid always reflects the current filter panel.
            StringBuilder sbQuery = new StringBuilder();
            sbQuery.Append("SELECT m.midx, m.returndate, m.ccode, m.remarks AS m_remarks, m.ocode ");
            sbQuery.Append(", c.comp_name, c.comp_alias, c.vattype, c.sale_price_no");
            sbQuery.Append(", d.seq, d.pcode, p.code1 AS pcode1, d.pname, d.pnorm ");
            // For an open request the requested qty is offered as the deal quantity; approved rows
            // show the quantity stored at approval.
            sbQuery.Append(", d.qty, CASE WHEN d.deal_yn = 0 THEN d.qty ELSE d.deal_qty END AS deal_qty");
            sbQuery.Append(", d.box_qty, d.bowl_qty, d.pce_qty, d.remarks AS d_remarks");
            // Open rows take the product's tax flag, approved rows the tax type saved at approval;
            // CellValueChanged_QtyOrPrice reads this column.
            sbQuery.Append(", CASE WHEN d.deal_yn = 0 THEN p.tax_yn ELSE d.tax_type END AS tax_type");
            sbQuery.Append(", d.data_created, d.data_creator ");
            sbQuery.Append(", d.data_updated, d.data_updater ");
            // These two label texts are compared in ApplyCurPrice, dataview_ShowingEditor and
            // MakeOrd, so changing them here breaks status detection everywhere.
            sbQuery.Append(", CASE WHEN d.deal_yn = 0 THEN '요청' ELSE '승인완료' END AS deal_yn ");
            sbQuery.Append(", d.dealdate, p.packqty, p.bowlpackqty, p.tax_yn, p.unit");
            sbQuery.Append(", d.sup_amt, d.vat, d.tot_amt");
            sbQuery.Append(", pd.buyprice, pd.saleprice, pd.baseprice");
            // Open rows start at price 0 with empty cur_price and pricetype placeholders;
            // ApplyCurPrice fills all three before the grid binds.
            sbQuery.Append(", CASE WHEN d.deal_yn = 0 THEN 0 ELSE d.price END AS price");
            sbQuery.Append(", 0 AS cur_price, '' as pricetype");
            sbQuery.Append(", m.deliverydate");

            sbQuery.AppendFormat(" FROM {0} AS m", MST_TABLE_NAME);
            sbQuery.AppendFormat(" INNER JOIN {0} d ON m.midx = d.midx", DET_TABLE_NAME);
            sbQuery.Append(" INNER JOIN product_m p ON d.pcode = p.code");
            // Joined on the master's office, so a product with no product_d row for that office
            // drops the request line from the list.
            sbQuery.Append(" INNER JOIN product_d pd ON pd.pcode = p.code AND pd.ocode = m.ocode");
            sbQuery.Append(" INNER JOIN customers c ON m.ccode = c.code");

            // Selected index 0 filters on return date, any other on delivery date; both bounds are
            // escaped with AddSlashes.
            if (cmbDateType.SelectedIndex == 0)
            {
                sbQuery.AppendFormat(" WHERE m.returndate BETWEEN '{0}' AND '{1}'", Db.AddSlashes(termDate.Text1), Db.AddSlashes(termDate.Text2));
            }
            else
            {
                sbQuery.AppendFormat(" WHERE m.deliverydate BETWEEN '{0}' AND '{1}'", Db.AddSlashes(termDate.Text1), Db.AddSlashes(termDate.Text2));
            }

            // Index 0 is the ALL entry added by FillComboBoxUtil, so no office filter is applied
            // then.
            if (cmbOffice.SelectedIndex > 0)
            {
                sbQuery.AppendFormat(" AND m.ocode = {0}", cmbOffice.SelectedValue);
            }
            // The else branch covers both the approved radio and the case where no radio is
            // checked.
            if (rdoStatus0.IsChecked == false)
                if (rdoStatus1.IsChecked == true)
                {
                    sbQuery.Append(" AND d.deal_yn = 0 ");
                }
                else
                {
                    sbQuery.Append(" AND d.deal_yn = 1 ");
                }            

            // With the Marsa add-on only the primary charge code is checked; otherwise a user
            // without the other-customer right sees customers where either charge code matches.
            if (ConfigDB.AddonMarsaYn)
            {
                if (!GVar.Auth.IsEnabledTotalCustomerYn) { sbQuery.AppendFormat(" AND c.charge_code = {0}", LoginUser.UserCode); }
            }
            else
            {
                if (!GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", AuthorityType.VIEW_OR_USE, false, true))
                {
                    sbQuery.AppendFormat(" AND (c.charge_code = {0}", LoginUser.UserCode);
                    sbQuery.AppendFormat(" OR c.charge_code2 = {0})", LoginUser.UserCode);
                }
            }

            // ResultMutiCode is appended as-is right after m.ccode, so it must already be a
            // complete condition tail; the single code and the name text are used only when it is
            // empty.
            if (fbCustomer.ResultMutiCode != string.Empty)
            {
                sbQuery.AppendFormat(" AND m.ccode {0}", fbCustomer.ResultMutiCode);
            }
            else
            {
                if (fbCustomer.Code != string.Empty)
                {
                    sbQuery.AppendFormat(" AND m.ccode = {0}", GMod.ConvertToInt(fbCustomer.Code));
                }
                else if (fbCustomer.Text != string.Empty)
                {
                    sbQuery.AppendFormat(" AND m.comp_name LIKE '%{0}%'", Db.AddSlashes(fbCustomer.Text));
                }
            }

            // 제품
            if (fbProduct.Code != string.Empty)
            {
                sbQuery.AppendFormat(" AND d.pcode = {0}", GMod.ConvertToInt(fbProduct.Code));
            }

            // Requests stay grouped by master, with lines inside each master in descending seq.
            sbQuery.Append(" ORDER BY m.midx, d.seq DESC");

            string sQuery = sbQuery.ToString();

            // The previous table is disposed before replacement, so nothing else may keep a
            // reference to it.
            if (m_dtTable != null) { m_dtTable.Dispose(); }
            m_dtTable = Db.GetDataTable(sQuery);

            // Prices are filled before the primary key and binding; ApplyCurPrice ends with
            // AcceptChanges so these values are not pending edits.
            if ((m_dtTable != null) && (m_dtTable.Rows.Count > 0))
            {
                ApplyCurPrice(m_dtTable);
            }

            if (m_dtTable == null) { dataGrid1.ItemsSource = null; return; }

            // midx plus seq identifies one request line; UpdateOrdReturn uses the same pair in its
            // WHERE clause.
            Db.CreateTablePrimaryKey(m_dtTable, "midx", "seq");

            dataGrid1.ItemsSource = m_dtTable;
            // An empty result is bound too, clearing the grid, then a short not-found message is
            // shown and focus is not moved.
            if (m_dtTable.Rows.Count == 0)
            {
                FloatMsg.Show(J3Main.Properties.Resources.MSG_FIND_FAIL, false, 1000);
                return;
            }
            dataGrid1.View.Focus();
        }
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Checks only that something is listed; MakeOrd itself checks selection and
            // eligibility.
            if (m_dtTable == null || m_dtTable.Rows.Count == 0)
            {
                MessageBox.Show(J3Main.Properties.Resources.Str04998);
                return;
            }

            var saveConfirm = MsgBox.ShowYesNo(this, "선택한 반품요청건을 승인하시겠습니까?", J3Main.Properties.Resources.Str01055, false);

            if (saveConfirm == MessageBoxResult.No)
            {
                return;
            }
                            
            // The list is reloaded only when MakeOrd returns true; after an error the rows that
            // were approved keep showing their old status until the next query.
            if (MakeOrd())
            {
                RefreshSheet();
            }

            // Cleared in every outcome so a second F2 cannot resubmit the same selection.
            dataGrid1.UnselectAll();
        }

        private void SetOfficeState()
        {
            // The last if/else always assigns IsEnabled, so the admin check above it never decides
            // the final state.
            cmbOffice.IsEnabled = true;

            if (GVar.LoginUser.IsAdmin == false)
            {
                cmbOffice.IsEnabled = false;
            }

            if (GVar.Auth.IsEnabledOfficeComboBox)
            {
                cmbOffice.IsEnabled = true;
            }
            else
            {
                cmbOffice.IsEnabled = false;
            }
        }

        /// <summary>
        /// 현재단가 적용
        /// </summary>
        /// <param name="_dataTable"></param>
        private void ApplyCurPrice(DataTable _dataTable)
        {
            // For each row not yet approved, it looks up the customer price at the current time,
            // using the customer's price number and the product's buy, sale and base prices for
            // the office.
            double curprice = 0;
            foreach (DataRow dtRow in _dataTable.Rows)
            {
                if (dtRow["deal_yn"].ToString() != "승인완료")
                {
                    curprice = J3Main.DbObject.FnPrice.GetCustPrice(GVar.Db, (int)dtRow["pcode"], (int)dtRow["ccode"], BizMode.SALE, (int)dtRow["ocode"]
                    , DateTime.Now, (int)dtRow["sale_price_no"], Convert.ToDouble(dtRow["buyprice"]), Convert.ToDouble(dtRow["saleprice"]), Convert.ToDouble(dtRow["baseprice"])
                    , true, false, false);

                    // price and cur_price get the same value so MakeOrdDetail can tell later
                    // whether the user edited the price.
                    dtRow["price"] = curprice;
                    dtRow["cur_price"] = curprice;
                    // LastPriceKindName is read right after GetCustPrice, so it reflects the
                    // lookup just made; reordering these lines would mislabel the row.
                    dtRow["pricetype"] = J3Main.DbObject.FnPrice.LastPriceKindName + "단가";

                    CellValueChanged_QtyOrPrice(dtRow);
                }
            }
            // Marks all row changes as accepted so the filled-in prices look like loaded data.
            _dataTable.AcceptChanges();
        }

        /// <summary> 요청 상태가 아니면 수량/단가 수정 불가 </summary>
        private void dataview_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            // Runs before a cell editor opens; cancelling it keeps the cell read-only for that
            // row.
            DataRowView drView = ((TableView)sender).Grid.GetRow(e.RowHandle) as DataRowView;

            if (drView == null) { return; }

            string dealyn = drView["deal_yn"]?.ToString();
            string fieldName = e.Column.FieldName;

            if (fieldName == "deal_qty" || fieldName == "price")
            {
                // Only deal_qty and price are locked, and only when the status label is not the
                // open-request text; other columns follow the grid's own settings.
                if (dealyn != "요청") { e.Cancel = true; }
            }
        }

        #region 주문전표 생성.

        /// <summary>
        /// 선택된 반품요청 항목들로 거래처/사업장별 차감 주문전표 생성
        /// </summary>
        /// <returns></returns>
        private bool MakeOrd()
        {
            // Errors from an earlier run are discarded so the final count reflects this run only.
            this.m_dtTable_Err.Clear();

            //선택한 항목이 없을때 
            if (dataview.FocusedRowHandle < 0)
            {
                // A focused row is required even though the rows to process are taken from
                // SelectedItems.
                MessageBox.Show(J3Main.Properties.Resources.MSG_NOT_SELECT);
                return false;
            }

            // 승인완료건 제외, 수량 0건 제외
            List<DataRowView> lstDrSelView = dataGrid1.SelectedItems.Cast<DataRowView>()
                .Where(r => r["deal_yn"]?.ToString() != "승인완료")
                .Where(r => GMod.ConvertToDouble(r["deal_qty"]) > 0)
                .ToList();

            // 거래처, 사업장으로 그루핑
            var lstGrpDrView = lstDrSelView
                .GroupBy(r => new { ccode = r["ccode"], ocode = r["ocode"] })
                .ToList();

            // Approved rows and rows with deal_qty of 0 or less were removed above, so a selection
            // of only such rows ends here with no voucher created.
            if(lstDrSelView.Count == 0)
            {
                MessageBox.Show("승인 가능한 항목이 없습니다.");
                return false;
            }

            // nCnt counts details that were inserted and then written back; nSelCnt is the number
            // of eligible rows, used in the summary text.
            int nCnt = 0, nSelCnt = lstDrSelView.Count;
            // 그룹별 전표 생성 후 반품요청건 승인처리
            foreach(var grpDrView in lstGrpDrView)
            {
                int nMidx = 0;

                // A new table object and one-row table per group keep one group's master row from
                // leaking into the next.
                TableBase dbMst = new J3Main.DbObject.SaleOrderMstTable(GVar.Db, BizMode.SALE);

                DataTable dtTableMst = GVar.Db.GetEmptyDataTable(dbMst.TableName);
                DataRow dtRowMst = dbMst.GetNewRow(dtTableMst);

                // Every row in a group shares ccode and ocode, so the first row alone supplies the
                // master's customer and office.
                nMidx = this.MakeOrdMaster(dbMst, dtRowMst, grpDrView.First());

                // 마스터 생성에 실패한 경우 건너뜀
                if (nMidx != -1)
                {
                    // Numbering restarts at 1 for each master; MakeOrdDetail advances it even when
                    // validation later fails, so a rejected line leaves a gap, e.g. seq 1, then 3.
                    int nSeq = 1;

                    DataTable dtTableDet = GVar.Db.GetEmptyDataTable(m_dbDet.TableName);
                    TableBase dbDet = new J3Main.DbObject.SaleOrderDetTable(GVar.Db, BizMode.SALE, BelnenorMakeType.BASIC);

                    // 선택된 항목 반복문
                    foreach (DataRowView grpDrow0 in grpDrView)
                    {
                        // Each line gets its own new row from the shared empty detail table.
                        DataRow dtRowDet = dbDet.GetNewRow(dtTableDet);

                        if (GMod.ConvertToDouble(grpDrow0["deal_qty"]) > 0) 
                        {
                            // The request row is marked approved only after its order line was
                            // validated and inserted.
                            if (MakeOrdDetail(nMidx, ref nSeq, grpDrow0.Row, dtRowDet, dtRowMst, dbDet))
                            {
                                UpdateOrdReturn(dtRowDet, grpDrow0.Row);
                                nCnt++;
                            }
                        }
                    }

                    // Runs for every master that was created, after all its detail attempts,
                    // including when none of them succeeded.
                    m_dbMst.DeleteEmptyMaster(nMidx);
                }
            }

                //에러발생 있을시 에러내역 화면에 표시
                if (m_dtTable_Err != null)
                {
                    // Any error row makes the run report false even if other lines succeeded; with
                    // 5 eligible rows and 3 successes the summary reads 5 targets, 3 successful.
                    if (m_dtTable_Err.Rows.Count > 0)
                    {
                        ShowErrDataTable("※ 처리대상 " + nSelCnt.ToString() + "건 중 " + nCnt.ToString() + "건 성공");
                        return false;
                    }
                MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.MSG_SAVE_SUCC, this, false, 1000);
                }
                else
                {
                // Unreachable in practice because m_dtTable_Err is created in InitControls, but
                // here the message is anchored to the owner window.
                FloatMsg.Show(J3Main.Properties.Resources.MSG_SAVE_SUCC, Owner, false, 1000);
                }
                return true;
        }
        /// <summary>
        /// 주문 마스터 생성 
        /// </summary>
        /// <param name="_dbMst">주문 마스터 TABLEBASE </param>
        /// <param name="_dtRowMst">주문 마스터</param>
        /// <param name="_dataRowView">그리드로우</param>
        /// <returns>성공시 주문 마스터 midx 반환 실패시 -1</returns>
        private int MakeOrdMaster(TableBase _dbMst, DataRow _dtRowMst, DataRowView _dataRowView)
        {
            // A -1 charge code from the customer lookup is stored as 0.
            int nChargeCode = J3Main.DbObject.CustomersTable.GetChargeCode(GVar.Db, GMod.ConvertToInt(_dataRowView["ccode"]));

            if (nChargeCode == -1) { nChargeCode = 0; }

            // Order date and delivery date are both set to today in yyyy-MM-dd form.
            _dtRowMst["orddate"] = DateTime.Now.ToString("yyyy-MM-dd");
            _dtRowMst["deliverydate"] = DateTime.Now.ToString("yyyy-MM-dd");
            _dtRowMst["route"] = 2;
            _dtRowMst["ccode"] = _dataRowView["ccode"];
            _dtRowMst["ocode"] = _dataRowView["ocode"];
            _dtRowMst["input_type"] = 0;
            _dtRowMst["remarks"] = "발주퀵 반품 승인건";
            // The voucher takes its charge code from the customer, not from the login user; the
            // login user goes only into the creator and updater fields.
            _dtRowMst["charge_code"] = nChargeCode;
            _dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowMst["data_updater"] = GVar.LoginUser.UserCode;

            // 유효성 검사
            if (!_dbMst.IsValidInput(SaveMode.ADDNEW, _dtRowMst)) { return -1; }
            // 마스터 저장
            if (!_dbMst.InsertRow(_dtRowMst, true)) { return -1; }

            // 생성된 마스터의 midx 값 반환
            return (int)_dtRowMst["midx"];
        }

        /// <summary>
        /// 주문 디테일 생성
        /// </summary>
        /// <param name="_OrdMidx">주문 마스터 midx </param>
        /// <param name="_OrdSeq">주문 디테일 seq</param>
        /// <param name="_nRow">반품요청 그리드로우</param>
        /// <param name="_dtRowOrdDet">주문 디테일 로우</param>
        /// <param name="_dtRowOrdMst">주문 마스터 로우</param>
        /// <param name="_dbOrdDet">주문 디테일 테이블베이스</param>
        /// <returns></returns>
        private bool MakeOrdDetail(int _OrdMidx, ref int _OrdSeq, DataRow _nRow, DataRow _dtRowOrdDet, DataRow _dtRowOrdMst, TableBase _dbOrdDet)
        {
            double nSupAmt, nVatAmt, nTotAmt;
            double nBox = 0, nBowl = 0, nPce = 0;
            int nPackQty = 0, nBowlPackQty = 0;
            string sPricetype = string.Empty;

            // 반품은 차감이므로 부호 반전
            double deal_qty = (double.Parse(_nRow["deal_qty"].ToString()) * -1);
            // 단가
            double price = double.Parse(_nRow["price"].ToString());

            // Unlike CellValueChanged_QtyOrPrice, the product here is not rounded before
            // GetAmtVatTot splits it into supply, VAT and total.
            double sup_type = deal_qty * price;

            // The tax category comes from the product's tax_yn column, not from the tax_type
            // column shown and edited in the grid.
            TaxType tax_type = (TaxType)Convert.ToSByte(_nRow["tax_yn"]);
            TaxCalculateType vattype = (TaxCalculateType)Convert.ToInt32(_nRow["vattype"]);

            FnPrice.GetAmtVatTot(sup_type
                , tax_type, vattype, out nSupAmt, out nVatAmt, out nTotAmt, 0 ,BizMode.SALE);

            nPackQty = int.Parse(_nRow["packqty"].ToString());
            nBowlPackQty = int.Parse(_nRow["bowlpackqty"].ToString());

            // With bowl units on, the negative quantity is split into box, bowl and piece counts;
            // otherwise into box and piece, and bowl stays 0.
            if (GVar.IsBowlUse)
            {
                CalculateQtyToBox(deal_qty, nPackQty, nBowlPackQty
                                , out nBox, out nBowl, out nPce);
            }
            else
            {
                CalculateQtyToBox(deal_qty, nPackQty, out nBox, out nPce);
            }

            sPricetype = _nRow["pricetype"].ToString();
            // If the user changed the price away from the looked-up cur_price, the line is
            // labelled with the return-approval price type instead of the lookup's kind.
            if (double.Parse(_nRow["cur_price"].ToString()) != price) { sPricetype = "반품승인단가"; }

            _dtRowOrdDet["midx"] = _OrdMidx;
            // Post-increment: this line uses the current number and the caller's counter moves on
            // for the next line.
            _dtRowOrdDet["seq"] = _OrdSeq++;
            _dtRowOrdDet["pcode"] = _nRow["pcode"];
            _dtRowOrdDet["pname"] = _nRow["pname"];
            _dtRowOrdDet["pnorm"] = _nRow["pnorm"];
            _dtRowOrdDet["qty"] = deal_qty;
            _dtRowOrdDet["price"] = price;

            _dtRowOrdDet["sup_amt"] = nSupAmt;
            _dtRowOrdDet["vat"] = nVatAmt;
            _dtRowOrdDet["tot_amt"] = nTotAmt;
            //국내면세인 경우만 영세율설정
            if (vattype == TaxCalculateType.ZERO_TAX && tax_type == TaxType.NORMAL_TAX)
            { _dtRowOrdDet["tax_type"] = TaxType.ZERO_TAX; }
            else { _dtRowOrdDet["tax_type"] = _nRow["tax_yn"]; }
            _dtRowOrdDet["box_qty"] = nBox;
            _dtRowOrdDet["bowl_qty"] = nBowl;
            _dtRowOrdDet["pce_qty"] = nPce;
            _dtRowOrdDet["input_type"] = DataInputPath.NONE;
            _dtRowOrdDet["unit_det"] = _nRow["unit"];

            // Example: price 1200 with packqty 10 gives a box price of 12000, rounded to the
            // amount decimals away from zero; a packqty of 0 or less uses the unit price.
            if (GVar.ConfigDB.AddonBoxPrice)
            {
                if (GMod.ConvertToInt(_nRow["packqty"]) > 0)
                {
                    _dtRowOrdDet["box_price"] = System.Math.Round(price * (int)_nRow["packqty"], GVar.ConfigDB.OptAmtDecNum,
                        MidpointRounding.AwayFromZero);
                }
                else
                {
                    _dtRowOrdDet["box_price"] = price;
                }
            }
            _dtRowOrdDet["pricetype"] = sPricetype;
            _dtRowOrdDet["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowOrdDet["data_updater"] = GVar.LoginUser.UserCode;
          
            // A validation failure logs the table's own message when it has one, otherwise a
            // generic one, and skips insert and write-back.
            if (!_dbOrdDet.IsValidInput(SaveMode.ADDNEW, _dtRowOrdDet))
            {
                if (_dbOrdDet.LastInvalidErrMessage != string.Empty)
                {
                    SetErrDataTable(_nRow, "유효성점검실패[" + _dbOrdDet.LastInvalidErrMessage + "]");
                }
                else
                {
                    SetErrDataTable(_nRow, "반품건 등록 중 오류가 발생하였습니다.");
                }
                return false;
            }

            // An insert failure returns false without adding an error row.
            if(!_dbOrdDet.InsertRow(_dtRowOrdDet, _dtRowOrdMst, true ,false)) { return false; }
            return true;
        }

        /// <summary>
        /// Error captions pair the customer name with the product's code1 and name, followed by a
        /// line break and the message.
        /// </summary>
        private void SetErrDataTable(DataRow _nRow, string _sMsg)
        {
            DataRow dr = m_dtTable_Err.NewRow();
            dr["midx"] = "거래처명: " + _nRow["comp_name"].ToString();
            dr["msg"] = "상품명: [" + _nRow["pcode1"].ToString() + "]" + _nRow["pname"].ToString() + Environment.NewLine + _sMsg;
            m_dtTable_Err.Rows.Add(dr);
        }
        /// <summary>
        /// Public so the error dialog's column layout is defined in one place; InitControls keeps a
        /// copy as m_dtTable_Err.
        /// </summary>
        public DataTable GetSLErrEmptyTable()
        {
            DataTable dtTable = new DataTable()
            {
                Columns = {
                    new DataColumn("midx", typeof(string)),
                    new DataColumn("msg", typeof(string))
                }
            };
            return dtTable;
        }
        #endregion

        #region 반품요청 승인처리
        /// <summary>
        /// Writes the order line back onto its request row: signs are flipped back, e.g. an order
        /// qty of -3 stores deal_qty 3, and ord_midx and ord_seq link the request to the voucher.
        /// </summary>
        private void UpdateOrdReturn(DataRow _detRow, DataRow _drRow)
        {
            string sQuery = string.Empty;
            // Quantity and amounts are converted as doubles, while box, bowl and piece pass
            // through ConvertToInt before negation.
            sQuery = string.Format(" UPDATE {0}", DET_TABLE_NAME)
                        + string.Format(" SET ord_midx = {0}", _detRow["midx"])
                        + string.Format(", ord_seq = {0}", _detRow["seq"])
                        + string.Format(", deal_qty = {0}", GMod.ConvertToDouble(_detRow["qty"]) * -1)
                        + string.Format(", dealdate = '{0}'", DateTime.Now.ToString("yyyy-MM-dd"))
                        + string.Format(", deal_yn = 1")
                        + string.Format(", price = {0}", GMod.ConvertToDouble(_detRow["price"]))
                        + string.Format(", sup_amt = {0}", GMod.ConvertToDouble(_detRow["sup_amt"]) * -1)
                        + string.Format(", vat = {0}", GMod.ConvertToDouble(_detRow["vat"]) * -1)
                        + string.Format(", tot_amt = {0}", GMod.ConvertToDouble(_detRow["tot_amt"]) * -1)
                        + string.Format(", tax_type = {0}", GMod.ConvertToInt(_detRow["tax_type"]))
                        + string.Format(", box_qty = {0}", GMod.ConvertToInt(_detRow["box_qty"]) * -1)
                        + string.Format(", bowl_qty = {0}", GMod.ConvertToInt(_detRow["bowl_qty"]) * -1)
                        + string.Format(", pce_qty = {0}", GMod.ConvertToInt(_detRow["pce_qty"]) * -1)
                        + string.Format(", data_updated = data_updated")
                        + string.Format(" WHERE midx = {0} AND seq = {1}"
                                , GMod.ConvertToInt(_drRow["midx"].ToString()), GMod.ConvertToInt(_drRow["seq"].ToString()));

            // Only a negative result is logged; the order line is already inserted at this point
            // and is not removed here.
            if (GVar.Db.ExecuteNonQuery(sQuery) < 0)
            {
                SetErrDataTable(_drRow, "반품 요청건 승인처리 되지 않았습니다. ");
            }
        }

        #endregion
        /// <summary>
        /// 수량/단가 변경시 금액 재계산.
        /// </summary>
        /// <param name="_dtRow"></param>
        /// <returns></returns>
        private bool CellValueChanged_QtyOrPrice(DataRow _dtRow)
        {
            // Direct casts expect int and double cells as loaded from the database; a DBNull in
            // any of these cells throws.
            int ccode = (int)_dtRow["ccode"];
            int pcode = (int)_dtRow["pcode"];
            double dqty = (double)_dtRow["deal_qty"];
            double price = (double)_dtRow["price"];
            TaxType tax_puchase = (TaxType)Convert.ToSByte(_dtRow["tax_type"]);
            TaxCalculateType vattype = (TaxCalculateType)Convert.ToInt32(_dtRow["vattype"]);

            double nSupAmt, nVatAmt, nTotAmt;
            // The line amount is rounded first, e.g. qty 2.5 at price 333 is 832.5 and becomes 833
            // with 0 amount decimals, then split into supply, VAT and total.
            FnPrice.GetAmtVatTot(Math.Round(dqty * price, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero)
                , tax_puchase, vattype, out nSupAmt, out nVatAmt, out nTotAmt, 0, BizMode.SALE);

            _dtRow["sup_amt"] = nSupAmt;
            _dtRow["vat"] = nVatAmt;
            _dtRow["tot_amt"] = nTotAmt;

            return true;
        }

        /// <summary>  수량/단가 DataTable 변경 </summary>
        private void dataview_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // The handler does not check which column changed, so any edit recalculates the row's
            // amounts from its current qty and price.
            object newValue = e.Value;
            DataRow curRow = ((DataRowView)e.Row).Row;

            // Re-entering the same value, whether the same reference or an equal boxed value,
            // leaves the amounts alone.
            if (e.OldValue == newValue || e.OldValue.Equals(newValue))
            {
                return;
            }

            this.CellValueChanged_QtyOrPrice(curRow);
        }
        private void ShowErrDataTable(string _sMsg)
        {
            // The dialog is given the same error table object and the summary line, and is shown
            // modally over this window.
            SLinkerErrDialog dialog = new SLinkerErrDialog(16)
            {
                m_dtTable = this.m_dtTable_Err,
                m_TotalMsg = _sMsg,
                Owner = this
            };
            dialog.ShowDialog();
        }

        public void FindData(string sStartDate, string sEndDate)
        {
            // Set before the window renders so Window_ContentRendered skips its own refresh.
            _isFindMode = true;

            try
            {
                // 조건에 들어갈 파라미터
                cmbOffice.SelectedValue = GVar.LoginUser.OfficeCode;
                // Customer and product filters are cleared so only office and dates restrict the
                // find.
                fbCustomer.SetTextCode(string.Empty, string.Empty);
                fbProduct.SetTextCode(string.Empty, string.Empty);
                // A date that fails to parse is swallowed by the catch below, and no refresh is
                // queued either.
                termDate.SelectedDate1 = DateTime.Parse(sStartDate);
                termDate.SelectedDate2 = DateTime.Parse(sEndDate);

                // 렌더링 후 요청 상태 선택 + 조회
                this.Dispatcher.BeginInvoke((Action)(() =>
                {
                    // Setting IsChecked in code does not raise Click, so the saved rdoStatus_Index
                    // is not overwritten by the find.
                    rdoStatus1.IsChecked = true;
                    this.RefreshSheet();

                }), System.Windows.Threading.DispatcherPriority.Background);
            }
            catch { }
        }

        private void cmbDateType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // RemovedItems is empty for the first selection made during loading, so no query runs
            // then; later changes requery at once.
            if (e.RemovedItems.Count == 0) { return; }
            ControlsUtil.PerformClick(btnQuery);
        }
    }
}
