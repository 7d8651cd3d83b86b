// 판매/매입 전표등록(SaleSaveUC, 전표 한 장 화면)의 빠진 본체: 전표 헤더 표시(RefreshMaster), 상세 읽기(RefreshSheet),
// 화면 비우기, 거래처 선택 뒤 처리, 입력 잠금, 합계/입금/잔액 표시, 거래번호, 웹링크(검수·출고가 변경·수정 전 확인),
// 주문 조회 패널. 이 화면의 조각들과 같은 표(sale_m/sale_d, buy_m/buy_d)를 쓰는 형제 화면을 따랐다:
// 헤더는 한 장 화면인 EstimateSaveUC/SaleOrderSaveUC, 상세 열과 후속 채움은 여러 장 화면 SaleSaveUC2.LoadDetail(같은 열을
// 한 전표 midx로), 합계는 SaleSaveUC2의 합계(공급가/부가세/할인/합계/수량, 입금은 dealidx로 묶인 receive/payment).
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjWpfControls;
using MjWpfForms;

namespace J3Main
{
    public partial class SaleSaveUC
    {
        #region 헤더
        /// <summary>
        /// 마스터 행(m_dtRowMst)을 헤더 컨트롤에 보인다. 전표를 막 저장한 뒤(_isInserted)에는 전표번호와 갱신 정보만.
        /// m_isRefreshMaster가 켜진 동안 컨트롤 변경 이벤트는 저장하지 않는다.
        /// </summary>
        bool RefreshMaster(bool _isInserted = false)
        {
            // The flag is set before any control is touched, and the finally block clears it again
            // on every exit path, including the early return for a freshly inserted slip and the
            // catch path.
            m_isRefreshMaster = true;
            try
            {
                // This branch runs in two cases. After an insert, only the slip number, the
                // updater tooltip and the deal number are refreshed, and the method returns. For a
                // saved slip (MasterIndex > 0) those three are refreshed and the full header load
                // continues below. A new, unsaved slip skips straight to the date.
                if (_isInserted || MasterIndex > 0)
                {
                    // The slip number comes from the master row, so after an insert it shows the
                    // midx that the save just assigned.
                    txtMidx.Text = m_dtRowMst["midx"].ToString();
                    RefreshMaster_DataUpdated();
                    RefreshDealNum();
                    if (_isInserted) return true;
                }

                // The cast requires dealdate to hold a DateTime. A DBNull here throws, which the
                // catch turns into a false result.
                dtpTradeDate.DateTime = (DateTime)m_dtRowMst["dealdate"];

                int ccode = GMod.ConvertToInt(m_dtRowMst["ccode"]);
                // Customer details are re-read only when the slip has a customer and it differs
                // from the code already in the finder. Reloading the same slip therefore does not
                // query the customer again, and a ccode of zero or less leaves the finder as it
                // is.
                if (ccode > 0 && ccode != fbCustomer.GetCodeToInt(0))
                {
                    RefreshCustomerInfo(ccode);
                    // The finder text and code are set only when customer details were actually
                    // loaded into m_dtRowCust.
                    if (m_dtRowCust != null)
                        fbCustomer.SetTextCode(m_dtRowCust["code"], m_dtRowCust[CustomersTable.GetNameField()]);
                }

                txtRemarks.Text = m_dtRowMst["remarks"].ToString();
                // The modified mark is cleared after the assignment, so the text just loaded from
                // the row counts as unchanged.
                txtRemarks.IsModified = false;

                // 거래명세서 발행 여부 (발행 시각은 단추의 풍선말)
                bool isReceipt = m_dtRowMst.Table.Columns.Contains("receipt_yn") && m_dtRowMst["receipt_yn"] != DBNull.Value && (bool)m_dtRowMst["receipt_yn"];
                // The receipt flag is read only when the column exists and is not DBNull. Tables
                // without receipt_yn, or rows with a null value, show the not-issued label in red.
                lblReceiptYn.Content = isReceipt ? Properties.Resources.Str04188 : Properties.Resources.Str00022;
                lblReceiptYn.Foreground = isReceipt ? Brushes.Blue : Brushes.Red;
                // The time tooltip and button appear only for an issued statement. Otherwise the
                // button is collapsed and its tooltip cleared.
                btnReceiptTime.ToolTip = isReceipt ? m_dtRowMst["receipt_date"].ToString() : null;
                btnReceiptTime.Visibility = isReceipt ? Visibility.Visible : Visibility.Collapsed;

                // The decide-state label is set only for this add-on, in sale mode, for office
                // code 1, on a saved slip. A decide_state of 1 shows the decided text in blue; any
                // other value shows the waiting text in red.
                if (GVar.ConfigDB.AddonHanForYu && m_bizMode == BizMode.SALE && GVar.LoginUser.OfficeCode == 1 && MasterIndex > 0)
                {
                    bool decided = GMod.ConvertToInt(m_dtRowMst["decide_state"]) == 1;
                    lblDecideState.Content = decided ? "출고확정" : "출고대기";
                    lblDecideState.Foreground = decided ? Brushes.Blue : Brushes.Red;
                }

                // Account state exists only for a saved slip. A new slip gets the cleared display
                // instead.
                if (MasterIndex > 0) RefreshAcntState(); else ClearAcntState();

                // 마감: 마감일 이전 자료는 잠그고, 지난 날(권한 없음) 자료는 편집 때 막는다 (CheckEditable이 본다)
                m_isClosedData = DateTime.Compare(dtpTradeDate.DateTime, GVar.ConfigDB.LastClosingDate) <= 0;
                // Both past-day flags stay false for an unsaved slip. The second flag also needs
                // the add-on and the term-edit permission. CheckEditable reads these flags later.
                m_isClosedPastDay = MasterIndex > 0 && IsClosedPastDay(dtpTradeDate.DateTime);
                m_isClosedPastDay_MarsaYn = MasterIndex > 0 && GVar.ConfigDB.AddonMarsaYn && GVar.Auth.IsEnabledTermEditYn && IsClosedPastDay_MarsaYn(dtpTradeDate.DateTime);
                // Data dated on or before the closing date counts as closed, because Compare <= 0
                // includes equality. With a closing date of the 31st, a slip dated the 31st is
                // locked, while one dated the 1st of the next month is not.
                lblClosingCaption.Visibility = m_isClosedData ? Visibility.Visible : Visibility.Collapsed;
                lblClosing2Caption.Visibility = m_isClosedPastDay ? Visibility.Visible : Visibility.Collapsed;
                // The closing lock only disables input here. ClearScreen is what re-enables it
                // when a new slip starts.
                if (m_isClosedData) SetInputEnabled(false);

                return true;
            }
            catch (Exception ex)
            {
                // The error is reported and false is returned. The finally block still resets
                // m_isRefreshMaster.
                GMod.ExceptionCommon(ex, true, "");
                return false;
            }
            finally
            {
                m_isRefreshMaster = false;
            }
        }

        /// <summary>최종갱신자 정보: 전표번호 칸의 풍선말에 마지막 수정자와 수정 시각.</summary>
        void RefreshMaster_DataUpdated()
        {
            // Without a master row the tooltip is left unchanged.
            if (m_dtRowMst == null) return;
            // The tooltip reads as the updater name followed by the update time, separated by a
            // space.
            txtMidx.ToolTip = string.Format("{0} {1}", m_dtRowMst["data_updater_name"], m_dtRowMst["data_updated"]);
        }

        /// <summary>거래번호(dealnum: 일자+일련번호+작성자, 날짜를 바꾸면 SaleMstTable이 다시 매긴다).</summary>
        void RefreshDealNum()
        {
            // With no master row loaded, the deal number box is emptied instead of reading from a
            // null row.
            txtTradeNum.Text = m_dtRowMst == null ? string.Empty : m_dtRowMst["dealnum"].ToString();
        }

        /// <summary>
        /// RefreshMaster calls this with false for closed data, and ClearScreen calls it with true
        /// unless the user has read-only rights. Apart from the pay button, every control toggled
        /// here follows the flag.
        /// </summary>
        void SetInputEnabled(bool _isEnabled)
        {
            // Disabling the master panel and grid editing blocks header and line edits together,
            // so a closed slip can be neither retyped nor re-priced.
            panelMaster.IsEnabled = _isEnabled;
            tableView1.AllowEditing = _isEnabled;
            btnDelAll.IsEnabled = _isEnabled;
            btnDel.IsEnabled = _isEnabled;
            // 마사 지사 입금은 입력 잠금과 따로 (SaleSaveUC2와 같다)
            if (!GVar.ConfigDB.AddonMarsaYn)
                btnPay.IsEnabled = _isEnabled;
        }

        /// <summary>
        /// 새 전표/다른 전표를 위해 화면을 비운다. 저장된 전표에 입력 행 하나만 남았으면 빈 마스터를 지운다.
        /// 거래처를 유지하는 경우는 부르는 쪽(DoNewSlip)이 뒤에 다시 넣는다.
        /// </summary>
        void ClearScreen()
        {
            // MasterIndex -1 means no slip is loaded. A saved slip whose table holds at most one
            // row (the blank input row) is removed as an empty master. This must run before
            // MasterIndex is reset, because the delete uses the index.
            if (MasterIndex != -1)
            {
                if (m_dtTableDet != null && m_dtTableDet.Rows.Count <= 1)
                    m_dbMst.DeleteEmptyMaster(MasterIndex);
                MasterIndex = -1;
            }
            // The per-slip state below is reset so the next slip does not inherit insert
            // sequences, m_isAsked flags or the tax-issued state of the previous one.
            m_isRefreshEmptyChecker = false;
            m_InsertedSeq1 = 0;
            m_InsertedSeq2 = 0;
            Array.Clear(m_isAsked, 0, m_isAsked.Length);
            m_taxIssuedType = TaxIssuedType.NONE;

            // The header controls are emptied here one by one, mirroring what RefreshMaster fills
            // in.
            txtMidx.Text = string.Empty;
            txtMidx.ToolTip = null;
            txtTradeNum.Text = string.Empty;
            fbCustomer.ClearTextAndCode();
            ClearCustomerInfo(false);
            // The receipt label returns to the same not-issued text and red colour that
            // RefreshMaster uses for an unissued slip.
            lblReceiptYn.Content = Properties.Resources.Str00022;
            lblReceiptYn.Foreground = Brushes.Red;
            btnReceiptTime.ToolTip = null;
            btnReceiptTime.Visibility = Visibility.Collapsed;
            ClearAcntState();
            ClearStock();
            ClearTotProfit();
            ClearDetailPanel();

            // The closing lock is undone only if it was set. Users with read-only rights stay
            // locked even after the screen is cleared.
            if (m_isClosedData)
            {
                m_isClosedData = false;
                lblClosingCaption.Visibility = Visibility.Collapsed;
                if (!m_isReadOnlyAuth) SetInputEnabled(true);
            }
            // The past-day flags are dropped unconditionally, so CheckEditable sees a new slip as
            // editable.
            m_isClosedPastDay = false;
            m_isClosedPastDay_MarsaYn = false;
            lblClosing2Caption.Visibility = Visibility.Collapsed;

            // Clear removes the rows but keeps the tables and their columns, so the grids stay
            // bound to the same objects.
            if (m_dtTableDet != null) m_dtTableDet.Clear();
            if (m_dtOrder != null) m_dtOrder.Clear();
            // Totals and box counts are zeroed before DisplayTotal, so the labels show 0 rather
            // than the last slip's figures.
            Array.Clear(m_total, 0, m_total.Length);
            Array.Clear(m_boxqty, 0, m_boxqty.Length);
            DisplayTotal();

            // Both grid focus flags are returned to their start values for the next load.
            m_bMoveLastRow = false;
            m_bFirstGridFocus = true;
        }
        #endregion

        #region 거래처
        /// <summary>
        /// Nothing happens when the finder search fails, so the current customer and slip are left
        /// alone.
        /// </summary>
        private void fbCustomer_AfterFind(object sender, bool succ)
        {
            if (!succ) return;
            CustomerAfter();
        }

        /// <summary>
        /// 거래처를 고른 뒤: 거래처 정보·잔액을 읽고 전표의 거래처로 넣는다(저장된 전표면 바로 고친다), 합계와 주문 패널을 새로 한다.
        /// </summary>
        void CustomerAfter()
        {
            // The memo auto-open option is stored as text in the form configuration and defaults
            // to "False".
            int ccode = fbCustomer.GetCodeToInt(0);
            bool isAutoOpenMemo = bool.Parse(m_cfgForm.GetValue("거래처메모창자동열기", "False"));
            RefreshCustomerInfo(ccode, false, isAutoOpenMemo);
            // If no customer row could be loaded, the slip is not changed and the totals are not
            // refreshed.
            if (m_dtRowCust == null) return;

            // The master is written only when assigning the new code actually changed ccode and
            // the slip is already saved. On a failed update, the row change is rolled back and the
            // slip is re-read from the database, so screen and DB agree.
            if (m_dtRowMst != null && TableBase.ChangedAssign(m_dtRowMst, "ccode", ccode) && MasterIndex != -1)
            {
                if (!UpdateMaster("ccode"))
                {
                    m_dtRowMst.RejectChanges();
                    RefreshDataTable(MasterIndex);
                    return;
                }
            }

            // Receipts and balances are re-read for the newly chosen customer. The order panel is
            // refreshed only when it is visible.
            RefreshSumGridAll(ccode);
            if (dck_Order.Visibility == Visibility.Visible) RefreshSheet_Order();

            // 새 전표는 빈 입력 행 하나로 시작한다
            if (m_dtTableDet != null && m_dtTableDet.Rows.Count == 0)
            {
                // A new slip gets its first input row here. RefreshSheet adds none for an unsaved
                // slip that has no customer yet, so this is where such a slip becomes editable.
                AddNewRow(-1);
                tableView1.MoveLastRow();
            }
            // Focus moves to the first column that IsTabStopColumn accepts, ready for typing a
            // product.
            dataGrid1.CurrentColumn = dataGrid1.GetFirstTabColumn(IsTabStopColumn);
        }
        #endregion

        #region 상세
        /// <summary>
        /// 전표(MasterIndex)의 상세 줄을 읽어 그리드에 묶고, 줄마다 붙는 값(재고, 분류명, 시리얼/유통기한, 로트/소비기한 등)을 채운 뒤
        /// 입력용 빈 행을 붙인다. _activeDetailSeq 줄에 포커스 (없으면 마지막 입력 행).
        /// </summary>
        bool RefreshSheet(int _activeDetailSeq = -1)
        {
            // The SELECT is assembled piece by piece because which columns and joins are included
            // depends on the mode and on each add-on flag. Every optional column has its matching
            // join added further down under the same condition.
            StringBuilder sb = new StringBuilder();
            // Master fields are repeated on every detail row, so row-level code can read the date,
            // office and customer without going back to the master.
            sb.Append("select m.dealdate, m.ocode, m.ccode");
            sb.Append(", d.midx, d.seq, d.slip_type, d.pcode, d.pname, d.pnorm, d.qty, d.price, d.sup_amt, d.vat, d.dc, d.tot_amt, d.tax_type, d.scode, d.charge_code");
            sb.Append(", d.gcode, d.box_qty, d.pce_qty, d.bowl_qty, d.cost_amt, d.remarks, d.input_type, d.savepoint, d.taxno, d.origin_midx, d.origin_seq");
            sb.Append(", d.data_created, d.data_creator, d.data_updated, d.data_updater, d.consignee_name, d.consignee_zipcode, d.consignee_addr_m, d.consignee_addr_d");
            sb.Append(", d.consignee_telno, d.consignee_hpno, d.transport_msg, d.freight_term, d.tracking_number, d.percentprice, d.pricetype, d.origin_slip_type");
            // The display copy maps '0' to empty and '1' to '○', and leaves any other count as
            // typed. For example, '3' stays '3'.
            sb.Append(", d.office_copy_count, CASE WHEN d.office_copy_count = '0' THEN '' WHEN d.office_copy_count = '1' THEN '○' ELSE d.office_copy_count END AS office_copy_count_display");
            if (m_bizMode == BizMode.SALE)
            {
                sb.Append(", d.cost_amt_backf, d.cost_amt_backf_novat, d.cost_amt_backa, d.cost_amt_backa_novat");
                // cost_self is a real column only in sale mode with the manual cost option on,
                // which defaults to GVar.IsDefaultCostSelfValue. In every other case a constant 0
                // is selected, so the column always exists for the grid.
                sb.Append(Boolean.Parse(GVar.ConfigDB.GetValue("수동원가변경", GVar.IsDefaultCostSelfValue.ToString())) ? ", d.cost_self" : ", 0 AS cost_self");
            }
            else sb.Append(", 0 AS cost_self");
            if (GVar.ConfigDB.AddonBoxPrice) sb.Append(", d.box_price");
            if (GVar.ConfigDB.AddonCp2201Yn) sb.Append(", d.charge_code_cp, p.cp2201_lot, e1.name AS charge_name_cp");
            // The rack name columns depend on the wms_rack and wms_rack_case joins, which are
            // added below under the same flag.
            if (GVar.ConfigDB.AddonWms) sb.Append(", d.rcode, d.rccode, r.name AS rname, rc.name AS rcname");
            if (GVar.ConfigDB.AddonWeblink)
            {
                sb.Append(", d.fish_qty");
                if (m_bizMode == BizMode.SALE)
                {
                    sb.Append(", d.inspection_qty, d.inspection_price, d.lossrate");
                    // 검수수량은 이 줄을 만든 주문 줄(sale_ord_sd로 이어진 sale_ord_d)의 것 (UpdateCheckQnt가 그리로 적는다)
                    foreach (string f in new[] { "check_qnt", "check_bigo", "checker" })
                        sb.AppendFormat(", (SELECT od.{0} FROM sale_ord_sd osd INNER JOIN sale_ord_d od ON od.midx = osd.midx AND od.seq = osd.seq WHERE osd.dest_midx = d.midx AND osd.dest_seq = d.seq LIMIT 1) AS {0}", f);
                }
            }
            if (GVar.ConfigDB.AddonSoltelio && m_bizMode == BizMode.SALE) sb.Append(", d.factoryreferralno, d.cargoinvoiceno");
            if (GVar.ConfigDB.AddonAllalor)
            {
                sb.Append(", d.dc_bigo, d.out_sync_yn_allalor");
                if (m_bizMode == BizMode.BUY) sb.Append(", d.allalor_order_qty");
            }
            if (GVar.ConfigDB.AddonShopOrderManageYn) sb.Append(", d.shop_charge_code");
            if (GVar.ConfigDB.AddonCustomerProductBigo) sb.Append(", d.cust_product_bigo");
            if (GVar.ConfigDB.AddonBrinelix1937Yn) sb.Append(", d.brinelix_print_type");
            if (GVar.ConfigDB.AddonHanForYu && m_bizMode == BizMode.SALE) sb.Append(", d.han_eventdc_name");
            if (GVar.ConfigDB.AddonExpriation)
            {
                sb.Append(", d.expriation_date, p.expriation_yn, p.expriation_type, p.expriation_day");
                // In sale mode an empty expriation_date_sale column is selected. FillSheetRows
                // later fills it with link text.
                if (m_bizMode == BizMode.BUY) sb.Append(", d.expriation_midx");
                else sb.Append(", '' AS expriation_date_sale");
            }
            if (GVar.ConfigDB.AddonLotManage)
            {
                sb.Append(", d.lot_code, p.mj_lot_yn");
                // In sale mode lot_code_sale is likewise an empty column that receives link text
                // per row.
                if (m_bizMode == BizMode.BUY) sb.Append(", d.mj_lot_midx");
                else sb.Append(", '' AS lot_code_sale");
            }
            if (GVar.ConfigDB.AddonBelnenor)
            {
                sb.Append(", p.lot_yn");
                if (m_bizMode == BizMode.BUY) sb.Append(", d.lot_seq, d.lot_num, d.lot_num_real, d.lot_midx");
            }

            // 상품 쪽 (없는 단위는 상품의 단위)
            sb.Append(", p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.box_bcode1, p.pce_bcode2, p.pce_bcode3, p.box_bcode2, p.box_bcode3");
            sb.Append(", p.packqty, p.bowlpackqty, p.tax_yn, p.stock_mng_yn, p.set_yn, p.prod_cate_code, p.color_code, p.color_name");
            // An empty unit on the detail falls back to the product's unit, so every line shows a
            // unit.
            sb.Append(", CASE WHEN d.unit_det <> '' THEN d.unit_det ELSE p.unit END AS unit_det");
            sb.Append(", p.remarks AS prod_remarks, p.prod_wt, k.name AS maker_name");
            sb.Append(", p.user_define1, p.user_define2, p.user_define3, p.user_define4, p.user_define5, p.user_define6, p.user_define7, p.user_define8, p.user_define9, p.user_define10");
            sb.Append(", pd.buyprice, pd.saleprice, pd.baseprice");
            // With per-store load places, the value comes from product_loadplace, keyed by
            // storehouse, product and office. Otherwise it comes from product_d.
            sb.Append(GVar.ConfigDB.OptLoadplaceByStore ? ", pl.loadplace" : ", pd.loadplace");
            if (GVar.IsBowlUse) sb.Append(", p.bowl_bcode1, p.bowl_bcode2, p.bowl_bcode3");
            if (GVar.ConfigDB.AddonBoxManage2) sb.Append(", p.boru_qty AS n_boru_qty, p.box_qty AS n_box_qty");
            if (GVar.ConfigDB.AddonMelsavia) sb.Append(", p.package_code, ppt.name AS package_name");
            sb.Append(", pc2.name AS product_category2_name, pc3.name AS product_category3_name");
            // These empty columns are placeholders that exist only so the per-row fills after
            // loading have somewhere to write.
            sb.Append(", '' AS pclassnm1, '' AS pclassnm2, '' AS pclassnm3, '' AS cust_buy_name");
            sb.Append(", e.name AS charge_name, s.name AS sname, g.const_name, m.bizmoa_code");
            if (GVar.License.IsAcntDbLicensed) sb.Append(", ac.name AS acntname");
            // serialno and serial_qnt start empty and zero. FillSerialColumn writes the first
            // serial and the count for each line.
            if (GVar.ConfigDB.AddonSerialManager) sb.Append(", '' AS serialno, 0 AS serial_qnt");
            if (GVar.ConfigDB.AddonExpirationDate) sb.Append(", '' AS expiration_date");
            if (GVar.ConfigDB.AddonStockraising) sb.Append(", '' AS stockno");
            if (GVar.ConfigDB.AddonMarsaYn) sb.Append(", '등록' AS pallet");
            if (GVar.ConfigDB.AddonSaleOutResult && m_bizMode == BizMode.SALE)
                sb.Append(", CASE IFNULL(o.midx,'') WHEN '' THEN '' ELSE '출고확정' END AS saleoutresult, o.data_created AS saleoutresult_date");
            bool isTaxWriteDate = m_bizMode == BizMode.SALE && m_cfgForm.GetValue("세금계산서작성일자조회", "False") == "True";
            if (isTaxWriteDate) sb.Append(", stm.writedate");
            if (GVar.ConfigDB.AddonRenlevik)
            {
                if (m_bizMode == BizMode.BUY)
                {
                    // In buy mode the supply columns are constants, and the UDI values come
                    // straight from udi_stock by link key.
                    sb.Append(", '매입' AS transfer_yn, us.udi, '0' AS suplyqty, '' AS mdeqsuply, p.meddevItemSeq, p.seq AS mdeqseq, p.udiDiSeq");
                    sb.Append(", 1 AS suplyFlagCode, 1 AS suplyTypeCode, 'False' AS isdiffdvyfg, '' AS dvyfgplacebcnccode, '0' AS indvdlzsuplyqty, '' AS dvyfgPlaceBcncName");
                    sb.Append(", p.itemname, p.typename, p.brandname, p.permitno, p.meaclassno, p.grade, p.packquantity, p.rcpersalarycode");
                    sb.Append(", us.lotno, us.itemseq, us.manufym, us.timelimit, '' AS bcnccode, p.udi_di");
                }
                else
                {
                    sb.Append(", CAST(transfer_yn AS CHAR) AS transfer_yn, sdu.udi, '0' AS suplyqty, '' AS mdeqsuply, p.meddevItemSeq, p.seq AS mdeqseq, p.udiDiSeq");
                    // IFNULL turns a missing sale_d_udi row into flag code 1 and type code -1.
                    // FillSheetRows replaces -1 with the customer's default type.
                    sb.Append(", IFNULL(sdu.suplyflagcode, 1) AS suplyFlagCode, IFNULL(sdu.suplytypecode, -1) AS suplyTypeCode");
                    sb.Append(", CASE WHEN sdu.isdiffdvyfg = '1' THEN 'true' ELSE 'false' END AS isdiffdvyfg");
                    sb.Append(", IFNULL(sdu.dvyfgplacebcnccode, '') AS dvyfgplacebcnccode, sdu.indvdlzsuplyqty, IFNULL(c.comp_name,'') AS dvyfgPlaceBcncName");
                    sb.Append(", p.itemname, p.typename, p.brandname, p.permitno, p.meaclassno, p.grade, p.packquantity, p.rcpersalarycode");
                    sb.Append(", us.lotno, us.itemseq, us.manufym, us.timelimit");
                    // The MAX and MIN of transfer_yn across a line's UDI rows are aggregates, -1
                    // when the line has none. This is why the query is grouped by line below.
                    sb.Append(", c.bcnccode, IFNULL(MAX(sdu.max_transfer_yn), -1) AS transfer_yn_MAX, IFNULL(MIN(sdu.min_transfer_yn), -1) AS transfer_yn_MIN, p.udi_di");
                }
            }

            // These inner joins mean a detail line whose master or product row is missing is not
            // loaded at all.
            sb.AppendFormat(" from {0} m inner join {1} d on m.midx = d.midx", MST_TABLE_NAME, DET_TABLE_NAME);
            sb.Append(" inner join product_m p on d.pcode = p.code");
            // Product prices and the account code are taken for the slip's own office, through
            // pd.ocode = m.ocode.
            sb.Append(" left join product_d pd on (p.code = pd.pcode and pd.ocode = m.ocode)");
            sb.Append(" left join employees e on d.charge_code = e.code");
            sb.Append(" left join storehouses s on d.scode = s.code");
            sb.Append(" left join constrt g on d.gcode = g.code");
            sb.Append(" left join product_maker k on p.maker_code = k.code");
            sb.Append(" left join product_category2 pc2 on p.prod_cate_code2 = pc2.code");
            sb.Append(" left join product_category3 pc3 on p.prod_cate_code3 = pc3.code");
            if (GVar.ConfigDB.AddonCp2201Yn) sb.Append(" left join employees e1 on d.charge_code_cp = e1.code");
            // Buy slips join the purchase account code and sale slips the sales account code of
            // the product.
            if (GVar.License.IsAcntDbLicensed) sb.AppendFormat(" left join accounts ac on pd.{0} = ac.code", m_bizMode == BizMode.BUY ? "acnt_code_buy" : "acnt_code_sale");
            if (GVar.ConfigDB.AddonWms) sb.Append(" left join wms_rack r on d.rcode = r.code left join wms_rack_case rc on d.rccode = rc.code");
            if (GVar.ConfigDB.OptLoadplaceByStore) sb.Append(" left join product_loadplace pl on (d.scode = pl.scode and d.pcode = pl.pcode and m.ocode = pl.ocode)");
            if (GVar.ConfigDB.AddonMelsavia) sb.Append(" left join product_package_type ppt on p.package_code = ppt.code");
            if (GVar.ConfigDB.AddonSaleOutResult && m_bizMode == BizMode.SALE) sb.Append(" left join sale_out o on d.midx = o.midx and d.seq = o.seq");
            if (isTaxWriteDate) sb.Append(" left join sale_tax_m stm on d.taxno = stm.midx");
            if (GVar.ConfigDB.AddonRenlevik)
            {
                if (m_bizMode == BizMode.BUY)
                    sb.Append(" left join udi_stock us on us.link_key_mast = d.midx and us.link_key_det = d.seq");
                else
                {
                    // For each sale line this keeps only the sale_d_udi row with the lowest
                    // udi_seq, together with the max and min transfer_yn over all of that line's
                    // rows. The line therefore joins to one UDI row instead of multiplying.
                    sb.Append(" left join (select s1.*, s2.max_transfer_yn, s2.min_transfer_yn from sale_d_udi s1 inner join (select midx, seq, MIN(udi_seq) AS min_udi_seq, MAX(transfer_yn) AS max_transfer_yn, MIN(transfer_yn) AS min_transfer_yn from sale_d_udi group by midx, seq) s2");
                    sb.Append(" on s1.midx = s2.midx and s1.seq = s2.seq and s1.udi_seq = s2.min_udi_seq) sdu on sdu.midx = d.midx and sdu.seq = d.seq");
                    // Similarly, only the udi_stock row with the lowest itemseq per midx is
                    // joined.
                    sb.Append(" left join (select u1.* from udi_stock u1 inner join (select midx, MIN(itemseq) AS min_itemseq from udi_stock group by midx) u2");
                    sb.Append(" on u1.midx = u2.midx and u1.itemseq = u2.min_itemseq) us on us.midx = sdu.udi_midx");
                    // The c.bcnccode != '' condition stops an empty delivery-place code from
                    // matching every customer that has no code.
                    sb.Append(" left join customers c on sdu.dvyfgplacebcnccode = c.bcnccode and c.bcnccode != ''");
                }
            }
            // The slip is chosen only through the @midx parameter, bound to MasterIndex when the
            // query runs.
            sb.Append(" where m.midx = @midx");
            // Grouping by line is needed because the Renlevik columns use MAX and MIN. Every line
            // still yields a single row.
            if (GVar.ConfigDB.AddonRenlevik) sb.Append(" group by d.midx, d.seq");
            // Every sort ends on d.seq, so lines with equal keys keep their entry order. For
            // example, index 3 sorts by product code1, then by line number.
            switch (cmbSort.SelectedIndex)
            {
                case 1: sb.Append(" order by d.pname, d.pnorm, d.seq"); break;
                case 2: sb.Append(" order by d.pnorm, d.seq"); break;
                case 3: sb.Append(" order by p.code1, d.seq"); break;
                case 4: sb.Append(" order by p.code2, d.seq"); break;
                case 5: sb.Append(" order by p.remarks, d.seq"); break;
                default: sb.Append(" order by d.seq"); break;
            }

            // On a failed read the method returns false, and the previous detail table stays
            // bound.
            DataTable dt = GVar.Db.GetDataTable(sb.ToString(), new[] { GVar.Db.CreateDbParameter("@midx", MasterIndex) });
            if (dt == null) return false;
            // The old table is disposed before being replaced, since it is no longer bound to
            // anything once the grid is re-pointed.
            if (m_dtTableDet != null) m_dtTableDet.Dispose();
            m_dtTableDet = dt;
            // The primary key is what makes Rows.Find work when focusing a requested line, and it
            // rejects duplicate key values.
            GVar.Db.CreateTablePrimaryKey(m_dtTableDet, new string[] { m_dbDet.KeyField2 });
            // jqty (and blqty) are client-side columns that do not exist in the query.
            // FillSheetRows and RefreshSheetBLStock_Cp2201 fill them.
            m_dtTableDet.Columns.Add("jqty", typeof(double));
            if (GVar.ConfigDB.AddonCp2201Yn) m_dtTableDet.Columns.Add("blqty", typeof(double));
            dataGrid1.ItemsSource = m_dtTableDet;

            FillSheetRows();

            // The tax state is taken before the input row is added, from rows with seq > 0 only.
            m_taxIssuedType = GetTaxIssuedType();
            // 새 전표의 입력 행은 거래처를 고른 뒤에 붙는다 (CustomerAfter)
            if (MasterIndex != -1 || m_dtRowCust != null) AddNewRow(-1);

            // 포커스: 요청한 줄, 없으면 마지막(입력) 행
            DataRow active = _activeDetailSeq > 0 ? m_dtTableDet.Rows.Find(_activeDetailSeq) : null;
            // The requested line is focused through its list index mapped to a grid row handle.
            // When it is not found, the last row, normally the input row, gets focus.
            if (active != null) tableView1.FocusedRowHandle = dataGrid1.GetRowHandleByListIndex(m_dtTableDet.Rows.IndexOf(active));
            else tableView1.MoveLastRow();
            dataGrid1.CurrentColumn = dataGrid1.GetFirstTabColumn(IsTabStopColumn);
            // The focused row is also selected, so GetWorkRows acts on it when the user presses a
            // web-link button right after loading.
            dataGrid1.SelectItem(dataGrid1.View.FocusedRowHandle);

            // The order matters here. Line totals come first, then receipts and balances (which
            // redisplay the totals), then stock and the floor grid.
            AddSumGridSale();
            RefreshSumGridAll(fbCustomer.GetCodeToInt(0));
            DisplayStock();
            SetFloorGrid();
            return true;
        }

        /// <summary>읽은 줄에 붙는 값들 (SaleSaveUC2.LoadDetail의 후속 채움을 한 전표로).</summary>
        private void FillSheetRows()
        {
            // Each row receives its category names, stock and add-on fills before AcceptChanges
            // runs below.
            foreach (DataRow row in m_dtTableDet.Rows)
            {
                if (m_dtCategory != null) LoadCategory(row);
                if (col_jqty.Visible)
                {
                    double? stock = GetRowStock(row);
                    // Stock is left null when it is unknown or the product is not stock-managed.
                    // For example, a service item with stock_mng_yn false shows an empty cell even
                    // if a stock figure exists.
                    row["jqty"] = (stock == null || !(bool)row["stock_mng_yn"]) ? (object)DBNull.Value : stock;
                }
                // The sale-side expiry and lot columns hold fixed link text rather than data.
                if (GVar.ConfigDB.AddonExpriation && m_bizMode == BizMode.SALE) row["expriation_date_sale"] = "등록/보기";
                if (GVar.ConfigDB.AddonLotManage && m_bizMode == BizMode.SALE) row["lot_code_sale"] = "등록/보기";
                if (GVar.ConfigDB.AddonRenlevik && m_bizMode == BizMode.SALE)
                {
                    // A -1 type code means no UDI row existed for the line, so the customer's
                    // default supply type is used instead.
                    if (m_dtRowCust != null && row["suplyTypeCode"].ToString() == "-1") row["suplyTypeCode"] = m_dtRowCust["suplyTypeCode"];
                    // When the max and min transfer states differ, only some of the line's UDI
                    // rows were transferred. For example, a MAX of 1 and a MIN of 0 marks the line
                    // as partly sent.
                    if (row["transfer_yn_MAX"].ToString() != row["transfer_yn_MIN"].ToString()) row["transfer_yn"] = "부분전송";
                    RefreshRowRenlevikSuply(row);
                }
            }

            // 시리얼(serial_m type 0) / 유통기한(type 1): 줄마다 첫 값 + "외 n 건"
            if (GVar.ConfigDB.AddonSerialManager) FillSerialColumn("serialno", 0);
            if (GVar.ConfigDB.AddonExpirationDate) FillSerialColumn("expiration_date", 1);
            // AcceptChanges makes the filled values the rows' original state. Rows are then not
            // seen as edited, and a later RejectChanges, as in UpdateRowsField, returns to these
            // values instead of wiping them.
            m_dtTableDet.AcceptChanges();

            // These refreshes run after AcceptChanges.
            if (GVar.ConfigDB.AddonExpriation) RefreshSheetExpSaleTotal();
            if (GVar.ConfigDB.AddonCp2201Yn && col_blqty.Visible) RefreshSheetBLStock_Cp2201();
            if (GVar.ConfigDB.AddonMarsaYn) RefreshSheetPallet();
        }

        private void FillSerialColumn(string _column, int _type)
        {
            // Serial values are matched to slip lines through serial_d's slip midx and slip seq,
            // filtered by slip type and record type.
            string sql = "SELECT s.serialno, s.pcode, sd.slip_seq FROM serial_m AS s INNER JOIN serial_d AS sd ON s.midx = sd.midx"
                + " WHERE sd.slip_midx = @midx AND sd.slip_type IN (@t1, @t2) AND s.type = @type";
            // For expiry records an out flag is also required: 0 in buy mode and 1 in sale mode.
            if (_type == 1) sql += " AND s.out_yn = @out";
            // Tracing the slip types: buy serials use 2 and 15, buy expiry dates use 2 and 2, sale
            // serials use 12 and 5, and sale expiry dates use 12 and 12.
            int t1 = m_bizMode == BizMode.BUY ? 2 : 12, t2 = m_bizMode == BizMode.BUY ? (_type == 0 ? 15 : 2) : (_type == 0 ? 5 : 12);
            DataTable dt = GVar.Db.GetDataTable(sql, new[] { GVar.Db.CreateDbParameter("@midx", MasterIndex), GVar.Db.CreateDbParameter("@t1", t1),
                GVar.Db.CreateDbParameter("@t2", t2), GVar.Db.CreateDbParameter("@type", _type), GVar.Db.CreateDbParameter("@out", m_bizMode == BizMode.BUY ? 0 : 1) });
            if (dt == null) return;
            foreach (DataRow row in m_dtTableDet.Rows)
            {
                // Empty values are dropped and duplicates collapsed for each line and product. For
                // example, serials A, B, A give A and B.
                List<string> values = dt.Select(string.Format("slip_seq = {0} AND pcode = {1}", row["seq"], row["pcode"]))
                    .Select(r => r["serialno"].ToString()).Where(v => v != "").Distinct().ToList();
                // One value is shown as is. Several show the first plus a count, so A and B become
                // "A 외 1 건". With none, the column keeps its query placeholder.
                if (values.Count == 1) row[_column] = values[0];
                else if (values.Count > 1) row[_column] = string.Format("{0} 외 {1} 건", values[0], values.Count - 1);
                // serial_qnt is the number of distinct non-empty serials. In the example above it
                // is 2.
                if (_type == 0) row["serial_qnt"] = values.Count;
            }
        }

        /// <summary>전표의 세금계산서 발행 상태: 저장된 줄 가운데 taxno가 있는 줄 수 (SaleSaveUC2.GetTaxIssuedType과 같은 규칙).</summary>
        private TaxIssuedType GetTaxIssuedType()
        {
            // Only rows with seq > 0 count as saved.
            DataRow[] saved = m_dtTableDet.Select("seq > 0");
            // An unsaved slip, or one with no saved lines, is never reported as issued.
            if (MasterIndex <= 0 || saved.Length == 0) return TaxIssuedType.NONE;
            int issued = saved.Count(r => r["taxno"] != DBNull.Value);
            // For example, 3 saved lines with 3 tax numbers give ALL_ISSUED, 1 of 3 gives
            // PART_ISSUED, and 0 of 3 gives NONE.
            if (issued == saved.Length) return TaxIssuedType.ALL_ISSUED;
            return issued > 0 ? TaxIssuedType.PART_ISSUED : TaxIssuedType.NONE;
        }
        #endregion

        #region 합계
        /// <summary>
        /// 전표 합계를 상세 줄에서 다시 셈한다 (m_total: 0 공급가, 1 부가세, 2 할인, 3 합계, 4 수량, 8 과세 합계, 9 면세 합계;
        /// m_boxqty: 박스, 보관박스, 낱개). 입금(5~7)은 RefreshSumGridAll이 읽는다.
        /// </summary>
        void AddSumGridSale()
        {
            // Indices 5 to 7 of d stay zero and are never copied, so the receipts already held in
            // m_total survive this recount.
            double[] d = new double[10];
            double[] dn = new double[3];
            // Sums are taken only when there is more than one row. A slip holding just the input
            // row shows zeros.
            if (m_dtTableDet != null && m_dtTableDet.Rows.Count > 1)
            {
                d[0] = GMod.ConvertDbToDouble(m_dtTableDet.Compute("SUM(sup_amt)", string.Empty));
                d[1] = GMod.ConvertDbToDouble(m_dtTableDet.Compute("SUM(vat)", string.Empty));
                d[2] = GMod.ConvertDbToDouble(m_dtTableDet.Compute("SUM(dc)", string.Empty));
                d[3] = GMod.ConvertDbToDouble(m_dtTableDet.Compute("SUM(tot_amt)", string.Empty));
                d[4] = GMod.ConvertDbToDouble(m_dtTableDet.Compute("SUM(qty)", string.Empty));
                // Tax-free is the tot_amt sum of rows with tax_type = 0, and taxable is the rest.
                // For example, a total of 11,000 with 1,000 tax-free gives 10,000 taxable.
                d[9] = GMod.ConvertDbToDouble(m_dtTableDet.Compute("SUM(tot_amt)", "tax_type = 0"));
                d[8] = d[3] - d[9];
                dn[0] = GMod.ConvertDbToDouble(m_dtTableDet.Compute("SUM(box_qty)", string.Empty));
                dn[1] = GMod.ConvertDbToDouble(m_dtTableDet.Compute("SUM(bowl_qty)", string.Empty));
                dn[2] = GMod.ConvertDbToDouble(m_dtTableDet.Compute("SUM(pce_qty)", string.Empty));
            }
            // Only the line-based slots are overwritten. The receipt slots are left for
            // RefreshSumGridAll.
            foreach (int i in new[] { 0, 1, 2, 3, 4, 8, 9 }) m_total[i] = d[i];
            // Only the box, storage-box and piece slots are copied into m_boxqty.
            Array.Copy(dn, m_boxqty, dn.Length);
            DisplayTotal();
            DisplayTotProfit();
        }

        private void DisplayTotal()
        {
            // The format groups thousands and shows up to five decimals without trailing zeros.
            // For example, 1234.5 shows as "1,234.5" and 1000 as "1,000".
            txtTotSupl.Content = string.Format("{0:#,##0.#####}", m_total[0]);
            txtTotVat.Content = string.Format("{0:#,##0.#####}", m_total[1]);
            txtTotDc.Content = string.Format("{0:#,##0.#####}", m_total[2]);
            txtTotAmt.Content = string.Format("{0:#,##0.#####}", m_total[3]);
            txtTotAmtTaxation.Content = string.Format("{0:#,##0.#####}", m_total[8]);
            txtTotAmtTaxFree.Content = string.Format("{0:#,##0.#####}", m_total[9]);
            // With bowls the quantity shows box/bowl/piece/total. With boxes only it shows
            // box/piece/total, so box 2, piece 3, qty 27 reads "2/3/27". Otherwise just the total
            // is shown.
            if (GVar.IsBowlUse)
                txtTotQty.Content = string.Format("{0:#,##0}/{1:#,##0}/{2:#,##0}/{3:#,##0.#####}", m_boxqty[0], m_boxqty[1], m_boxqty[2], m_total[4]);
            else if (GVar.IsBoxUse)
                txtTotQty.Content = string.Format("{0:#,##0}/{1:#,##0}/{2:#,##0.#####}", m_boxqty[0], m_boxqty[2], m_total[4]);
            else
                txtTotQty.Content = string.Format("{0:#,##0.#####}", m_total[4]);
            // The receipt labels read the three slots starting at SUM_IDX_RCV, which only
            // RefreshSumGridAll fills.
            txtRecvAmt.Content = string.Format("{0:#,##0.#####}", m_total[SUM_IDX_RCV]);
            txtRecvDc.Content = string.Format("{0:#,##0.#####}", m_total[SUM_IDX_RCV + 1]);
            txtRecvTot.Content = string.Format("{0:#,##0.#####}", m_total[SUM_IDX_RCV + 2]);
        }

        /// <summary>
        /// 거래처의 합계를 새로 한다: 이 전표의 입금(입금/할인/계, dealidx로 묶인 receive/payment), 현잔액, 전표일 전날까지의 전잔액.
        /// 입금창(RecvPayManageUC)이 입금을 저장한 뒤에도 부른다.
        /// </summary>
        public void RefreshSumGridAll(int _customerCode)
        {
            // Receipts are zeroed first, so an unsaved slip or a missing customer shows 0 instead
            // of the previous slip's receipts.
            m_total[SUM_IDX_RCV] = m_total[SUM_IDX_RCV + 1] = m_total[SUM_IDX_RCV + 2] = 0;
            if (_customerCode > 0 && MasterIndex > 0)
            {
                // Only payment rows tied to this slip through dealidx and belonging to this
                // customer are summed. An aggregate without GROUP BY always returns one row, with
                // null sums when nothing matches.
                string sql = string.Format("SELECT SUM(m.amount) AS sum_recv, SUM(m.dc) AS sum_recvdc, SUM(m.total) AS sum_recvtot FROM {0} AS m WHERE m.ccode = @ccode AND m.dealidx = @midx", PAY_TABLE_NAME);
                DataTable dt = GVar.Db.GetDataTable(sql, new[] { GVar.Db.CreateDbParameter("@ccode", _customerCode), GVar.Db.CreateDbParameter("@midx", MasterIndex) });
                if (dt != null && dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];
                    m_total[SUM_IDX_RCV] = GMod.ConvertDbToDouble(dr["sum_recv"]);
                    m_total[SUM_IDX_RCV + 1] = GMod.ConvertDbToDouble(dr["sum_recvdc"]);
                    m_total[SUM_IDX_RCV + 2] = GMod.ConvertDbToDouble(dr["sum_recvtot"]);
                }
            }
            // Receipts are displayed before the balance step, so they show even when no customer
            // row is loaded.
            DisplayTotal();
            if (_customerCode <= 0 || m_dtRowCust == null) return;
            RefreshBalance();
            // The previous balance is taken as of the day before the slip date and rounded to the
            // configured number of amount decimals. A slip dated the 10th shows the balance
            // through the 9th.
            double preBalance = CustomersTable.GetCurnBalance(GVar.Db, _customerCode, m_bizMode, dtpTradeDate.DateTime.AddDays(-1), false);
            txtPreBala.Content = string.Format("{0:#,##0.#####}", Math.Round(preBalance, GVar.ConfigDB.OptAmtDecNum));
        }
        #endregion

        #region 웹링크
        /// <summary>
        /// 웹링크: 고치기 전에 전표가 다른 곳(웹 주문 쪽)에서 바뀌거나 지워졌는지 본다. DB의 data_updated가 읽어 온 값과 다르면 false
        /// (부르는 쪽이 전표를 다시 읽는다). 웹링크에서는 SaleMstTable이 저장 뒤 data_updated를 DB에서 다시 읽어 둔다.
        /// </summary>
        bool BeforeUpdateChk(DataRow _dtRowMst)
        {
            // A missing row, a new master or an unsaved slip passes without a database check.
            if (_dtRowMst == null || m_isNewMaster || MasterIndex <= 0) return true;
            object updated = GVar.Db.ExecuteScalarObject(string.Format("SELECT data_updated FROM {0} WHERE midx = @midx", MST_TABLE_NAME),
                new[] { GVar.Db.CreateDbParameter("@midx", MasterIndex) });
            // When nothing is read back, the slip no longer exists. The message names the slip
            // number, and false makes the caller reload.
            if (updated == null || updated == DBNull.Value)
            {
                MsgBox.ShowInformation(string.Format(Properties.Resources.Str04066, MasterIndex), "");
                return false;
            }
            // A null local timestamp, or any difference from the stored one, is treated as an edit
            // made elsewhere. The comparison is exact, so the local value must be the one read
            // from the database.
            if (_dtRowMst["data_updated"] == DBNull.Value || !DateTime.Equals((DateTime)updated, (DateTime)_dtRowMst["data_updated"]))
            {
                MsgBox.ShowInformation("다른 곳에서 수정된 전표입니다. 전표를 다시 조회합니다.", "");
                return false;
            }
            return true;
        }

        /// <summary>검수 합계: 검수수량, 검수금액(검수수량 × 검수단가)의 공급가/부가세/합계 (줄의 과세구분, 거래처 부가세구분으로).</summary>
        void SetInspectSum()
        {
            // The sum is computed only for web-link sale slips whose table was loaded with the
            // inspection column.
            if (!GVar.ConfigDB.AddonWeblink || m_bizMode != BizMode.SALE || m_dtTableDet == null || !m_dtTableDet.Columns.Contains("inspection_qty")) return;
            double qty = 0, sup = 0, vat = 0, tot = 0;
            foreach (DataRow row in m_dtTableDet.Rows)
            {
                // Deleted rows and rows without a product, such as the input row, are skipped.
                if (row.RowState == DataRowState.Deleted || GMod.ConvertToInt(row["pcode"]) <= 0) continue;
                double inspQty = GMod.ConvertDbToDouble(row["inspection_qty"]);
                // The amount is rounded away from zero to the amount decimals. For example, qty 3
                // × price 1,500.5 with 0 decimals gives 4,501.5, which rounds to 4,502.
                double amount = Math.Round(inspQty * GMod.ConvertDbToDouble(row["inspection_price"]), GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                double s, v, t;
                // Each line is split by its own tax type under the VAT calculation type selected
                // in cmbVattype. An empty selection (-1) is clamped to index 0.
                FnPrice.GetAmtVatTot(amount, (TaxType)Convert.ToSByte(row["tax_type"]), (TaxCalculateType)Math.Max(cmbVattype.SelectedIndex, 0), out s, out v, out t, 0d, m_bizMode);
                qty += inspQty; sup += s; vat += v; tot += t;
            }
            txt_Inspection_qty.Text = string.Format("{0:#,##0.#####}", qty);
            txt_Sup.Text = string.Format("{0:#,##0.#####}", sup);
            txt_Vat.Text = string.Format("{0:#,##0.#####}", vat);
            txt_Total.Text = string.Format("{0:#,##0.#####}", tot);
        }

        /// <summary>고른 줄 (고른 것이 없으면 모든 줄) 가운데 상품이 있는 저장된 줄.</summary>
        private List<DataRow> GetWorkRows()
        {
            // Selected grid rows are used when there are any; otherwise all rows are used.
            IEnumerable<DataRow> rows = dataGrid1.SelectedItems.Count > 0
                ? dataGrid1.SelectedItems.OfType<DataRowView>().Select(v => v.Row)
                : m_dtTableDet.Rows.Cast<DataRow>();
            // Only undeleted rows with a product and a saved seq qualify, so the input row and
            // unsaved lines are never written.
            return rows.Where(r => r.RowState != DataRowState.Deleted && GMod.ConvertToInt(r["pcode"]) > 0 && GMod.ConvertToInt(r["seq"]) > 0).ToList();
        }

        /// <summary>고른 줄의 한 칸을 값으로 고쳐 저장한다 (UpdateDetail). 고친 줄이 있으면 전표를 갱신하고 검수 합계를 다시.</summary>
        private void UpdateRowsField(string _field, Func<DataRow, object> _value)
        {
            // Nothing is done without a loaded table or when CustRefreshLock declines.
            if (m_dtTableDet == null || !CustRefreshLock()) return;
            // A stale slip is reloaded instead of written, so edits are never applied over changes
            // made elsewhere.
            if (!BeforeUpdateChk(m_dtRowMst)) { RefreshDataTable(MasterIndex); return; }
            int cnt = 0;
            foreach (DataRow row in GetWorkRows())
            {
                // Each row is saved on its own. A failed save reverts only that row to its
                // accepted values.
                row[_field] = _value(row);
                if (UpdateDetail(row, _field, m_dtTableDet.Rows.IndexOf(row))) cnt++;
                else row.RejectChanges();
            }
            // The master timestamp is touched only when at least one line was saved, so the next
            // BeforeUpdateChk compares against the value stored by this save.
            if (cnt > 0 && !m_isNewMaster) UpdateMaster("data_updated");
            SetInspectSum();
        }

        /// <summary>검수수량 복사: 출고수량을 검수수량으로.</summary>
        private void btnWebLinkInspectionQtyCopy_Click(object sender, RoutedEventArgs e)
        {
            // Each work row's own qty is copied into its inspection quantity.
            UpdateRowsField("inspection_qty", r => r["qty"]);
        }

        /// <summary>검수수량 일괄입력.</summary>
        private void btnWebLinkInspectionQty_Click(object sender, RoutedEventArgs e)
        {
            // The box uses the button text as its prompt and the quantity decimal setting. A null
            // result means the user cancelled.
            double? value = InputBox.ShowNumeric(Window.GetWindow(this), btnWebLinkInspectionQty.Content?.ToString() ?? "", 0, Title, GVar.ConfigDB.OptQtyDecNum, true);
            if (value == null) return;
            // The single entered value is written to every work row.
            UpdateRowsField("inspection_qty", r => value.Value);
        }

        /// <summary>검수단가 일괄입력.</summary>
        private void btnWebLinkInspectionPrice_Click(object sender, RoutedEventArgs e)
        {
            // Same pattern as the quantity input, but using the price decimal setting.
            double? value = InputBox.ShowNumeric(Window.GetWindow(this), btnWebLinkInspectionPrice.Content?.ToString() ?? "", 0, Title, GVar.ConfigDB.OptPriceDecNum, true);
            if (value == null) return;
            UpdateRowsField("inspection_price", r => value.Value);
        }

        /// <summary>
        /// 출고가 변경: 단가유형(다중단가)을 골라 고른 줄의 단가를 그 다중단가로 바꾸고 금액을 다시 셈해 저장한다
        /// (btnPriceList_Click이 단가표로 고칠 때와 같은 길: 단가 → 단가유형 표시 → 저장).
        /// </summary>
        private void btnChangePriceType_Click(object sender, RoutedEventArgs e)
        {
            // A change of price type needs lines beyond the input row and a loaded customer.
            if (m_dtTableDet == null || m_dtTableDet.Rows.Count <= 1 || m_dtRowCust == null) return;
            ChangePriceTypeDialog dlg = new ChangePriceTypeDialog(m_bizMode) { Owner = Window.GetWindow(this) };
            // Nothing happens when the dialog is cancelled or no price type was chosen (index
            // below 0).
            if (dlg.ShowDialog() != true || dlg.m_iSelPriceType < 0) return;
            if (!CustRefreshLock()) return;
            // Unlike UpdateRowsField, the stale-slip check here runs only when web link is on.
            if (GVar.ConfigDB.AddonWeblink && !BeforeUpdateChk(m_dtRowMst)) { RefreshDataTable(MasterIndex); return; }

            int ocode = (int)m_dtRowMst["ocode"];
            // The POS base customer is recognised by comparing its code text, and its price lookup
            // is handled differently.
            bool isPosCust = m_dtRowCust["code"].ToString() == CustomersTable.GetPosBaseCCode();
            int cnt = 0;
            foreach (DataRow row in GetWorkRows())
            {
                double price = FnPrice.GetMultiPrice(GVar.Db, (int)row["pcode"], dlg.m_iSelPriceType, m_bizMode, ocode,
                    GMod.ConvertDbToDouble(row["buyprice"]), GMod.ConvertDbToDouble(row["saleprice"]), GMod.ConvertDbToDouble(row["baseprice"]), isPosCust);
                // A negative price means no multi price exists for the line, so that row is left
                // untouched.
                if (price < 0) continue;
                row["price"] = price;
                // Amounts are recalculated from the new price before the price type is marked and
                // the row saved, so the stored amounts match the new price.
                CellValueChanged_QtyOrPrice(row, "price");
                ProductTable.inputPriceType(row, (int)ProductTable.PriceType.Multi, "", dlg.m_iSelPriceType, m_bizMode);
                if (UpdateDetail(row, "price", m_dtTableDet.Rows.IndexOf(row))) cnt++;
                else row.RejectChanges();
            }
            if (cnt > 0 && !m_isNewMaster) UpdateMaster("data_updated");
            // Totals are recounted because line amounts changed, then the inspection sum is
            // refreshed.
            AddSumGridSale();
            SetInspectSum();
        }
        #endregion

        #region 주문 조회 패널
        /// <summary>거래처의 주문 줄(주문일/납기일 기준, 기간)을 주문 패널에 보인다.</summary>
        public void RefreshSheet_Order()
        {
            int ccode = fbCustomer.GetCodeToInt(0);
            // With no customer the panel is emptied and no query runs.
            if (ccode <= 0) { dataGrid_Order.ItemsSource = null; return; }
            // Index 1 filters on the delivery date and any other index on the order date. The
            // column name comes from these two fixed strings only.
            string dateField = cmbDateType.SelectedIndex == 1 ? "m.deliverydate" : "m.orddate";
            string sql = "SELECT m.midx, m.orddate, m.deliverydate, d.seq, d.pname, d.pnorm, d.qty, d.price, d.sup_amt, d.vat AS sumvat, d.tot_amt, m.remarks"
                + string.Format(" FROM {0} AS m INNER JOIN {1} AS d ON m.midx = d.midx", ORD_MST_TABLE_NAME, ORD_DET_TABLE_NAME)
                + " WHERE m.ccode = @ccode AND " + dateField + " BETWEEN @d1 AND @d2"
                + " ORDER BY " + dateField + ", m.midx, d.seq";
            // Dates are passed without a time part. For example, a range from the 1st to the 31st
            // includes orders stored on both end dates.
            DataTable dt = GVar.Db.GetDataTable(sql, new[] { GVar.Db.CreateDbParameter("@ccode", ccode),
                GVar.Db.CreateDbParameter("@d1", termDate.SelectedDate1.Date), GVar.Db.CreateDbParameter("@d2", termDate.SelectedDate2.Date) });
            // On a failed read the previous order table stays bound.
            if (dt == null) return;
            if (m_dtOrder != null) m_dtOrder.Dispose();
            m_dtOrder = dt;
            dataGrid_Order.ItemsSource = m_dtOrder;
        }

        private void cmbDateType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A change with no removed item, such as the initial selection, is ignored. A real
            // change is saved to the form configuration and the panel re-queried.
            if (e.RemovedItems.Count == 0) return;
            m_cfgForm.SetValue("cmbSelOrderFindDateType", cmbDateType.SelectedIndex.ToString());
            RefreshSheet_Order();
        }

        private void btnQuery_ord_Click(object sender, RoutedEventArgs e)
        {
            // The query button re-runs the same panel query with the current customer, date type
            // and range.
            RefreshSheet_Order();
        }

        /// <summary>주문 줄을 두 번 누르면 그 주문 전표를 연다.</summary>
        private void tableView_Order_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            // A clicked row that is not a DataRowView gives null and is ignored. Otherwise its
            // midx opens that order slip in a new MDI child.
            DataRowView drv = dataGrid_Order.GetRow(e.HitInfo.RowHandle) as DataRowView;
            if (drv == null) return;
            ((MainWindow)Application.Current.MainWindow).MdiChildShow(new SaleOrderSaveUC(m_bizMode, (int)drv["midx"]));
        }
        #endregion
    }
}
