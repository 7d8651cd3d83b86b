/*
 * Maintains shop-mall orders and invoices from the management screen. It can set an order's
 * tracking number and courier and move the order to the in-delivery state, open the invoice setup
 * dialog for export or import, and revert an order to the preparing state. It also stores
 * combo-box and checkbox choices in form settings and reruns the query, checks an amount range,
 * and prepares tax-invoice issuing. UpdateInvoice and OrdSave_Det_NoUpdateDeposit both load one
 * order row, assign columns through TableBase.ChangedAssign, accept the row's changes and then
 * save it through UpdateRow. Etax_First_Init resets m_bOpenNetYn and m_bPointExprie on every call,
 * so callers should read those flags only after it runs.
 */
using System;
using System.Data;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjWpfControls;
using MjWpfForms.PhpBridge;

namespace J3Main
{
    /// <summary>
    /// ShopMallManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ShopMallManageUC : MdiChildCommon
    {
        /// <summary>
        /// Loads the joined master/detail order for _nRow's midx and stamps the new courier,
        /// tracking number, state 2 and updater onto that row. It then saves the row and sends a
        /// state-2 notice. Returns false if the query yields null or no rows, or if UpdateRow
        /// fails.
        /// </summary>
        private bool UpdateInvoice(System.Data.DataRow _nRow, string _sInvoice, string _sDeliveryNM)
        {
            string sQry = string.Empty;
            System.Data.DataTable dt = null;
            string strHistory = string.Empty;

            sQry = "SELECT";
            sQry += " m.midx, s.od_id,";
            sQry += " CASE s.ord_cancel "; // 1. 예약취소 / 2. 결재취소 / 3. 반품(주문) / 4. 반품(접수) / 5. 반품(완료) / 6. 부분반품
            sQry += " WHEN 1 THEN '취소'";
            sQry += " ELSE CASE s.deposit "; //  0 : 미입금 , 1 : 입금
            sQry += " WHEN 0 THEN '미입금' ";
            sQry += " ELSE CASE m.ordstate ";//0 : 입금. 1 : 배송준비중 / 2 : 배송중(H) / 3 : 배송완료(B) / 4 : 부분배송(X) / 5 : 재배송후(Y)
            sQry += " WHEN 0 THEN '입금' ";
            sQry += " WHEN 1 THEN '배송준비중' ";
            sQry += " WHEN 2 THEN '배송중'";
            sQry += " WHEN 3 THEN '배송완료'";
            sQry += " END END END AS state,";
            // state_number ranks the same cases as state: cancelled gives 5, not deposited gives
            // 0, and ordstate 0 to 3 map to 1 to 4. For example, deposit 1 with ordstate 2 yields
            // '배송중' and 3. An ordstate outside 0 to 3 leaves both columns NULL.
            sQry += " CASE s.ord_cancel ";
            sQry += " WHEN 1 THEN 5";
            sQry += " ELSE CASE s.deposit ";
            sQry += " WHEN 0 THEN 0 ";
            sQry += " ELSE CASE m.ordstate ";
            sQry += " WHEN 0 THEN 1 ";
            sQry += " WHEN 1 THEN 2 ";
            sQry += " WHEN 2 THEN 3";
            sQry += " WHEN 3 THEN 4";
            sQry += " END END END AS state_number,";
            // Only these three database users also subtract use_predeposit from pay_price. For
            // anyone else, cart 10000 + deli 3000 + deli2 0 - dc 1000 - point 500 gives 11500.
            if (GVar.Db.DbUser == "shop0936" || GVar.Db.DbUser == "forforeigner" || GVar.Db.DbUser == "nsbtest")
            {
                sQry += " s.pay_type, (s.cart_price + s.deli_price + s.deli_price2 - s.dc_price - s.use_point - s.use_predeposit) AS pay_price,";
            }
            else
            {
                sQry += " s.pay_type, (s.cart_price + s.deli_price + s.deli_price2 - s.dc_price - s.use_point) AS pay_price,";
            }
            sQry += " s.deposit_price, s.deposit_time, s.dc_price, s.use_point, s.save_point,";
            sQry += " s.s_name, s.s_telno, s.s_hpno, s.s_zipcode, s.s_addr_m, s.s_addr_d, s.s_email,";
            sQry += " m.consignee_name, m.consignee_telno, m.consignee_hpno, m.consignee_zipcode, m.consignee_addr_m, m.consignee_addr_d,";
            sQry += " m.transport_msg, s.deli_company, m.tracking_number, s.deli_time, m.remarks, s.s_order_his,";
            sQry += " m.data_created, m.data_updated, b.name AS data_updater_name, c.name AS data_creator_name, m.data_creator, m.data_updater,";
            sQry += " s.ord_cancel, s.ord_cancel_time, s.deposit, m.ordstate";
            sQry += " FROM sale_ord_m AS m";
            sQry += " INNER JOIN sale_ord_s AS s ON m.midx = s.midx";
            sQry += " LEFT JOIN employees AS b ON m.data_updater=b.code";
            sQry += " LEFT JOIN employees AS c ON m.data_creator=c.code";
            sQry += " WHERE";
            sQry += " m.midx = " + _nRow["midx"]?.ToString();

            dt = GVar.Db.GetDataTable(sQry, true, false);
            if (dt == null) { return false; }
            if (dt.Rows.Count == 0) { return false; }

            // int.Parse throws if ordstate comes back NULL or non-numeric.
            int nOrdState = int.Parse(dt.Rows[0]["ordstate"].ToString());
            strHistory = dt.Rows[0]["s_order_his"].ToString();

            DateTime dtTime = DateTime.Now;
            // The history line and deli_time are written only when the order is not already in
            // state 2. Re-entering an invoice for an in-delivery order therefore changes courier
            // and tracking number without a new history entry or delivery time.
            if (nOrdState != 2)
            {
                strHistory = strHistory + dtTime.ToString("yyyyMMdd HHmmss") + " 주문상태변경 -> 배송중" + "\n";
                TableBase.ChangedAssign(dt.Rows[0], "deli_time", dtTime);
                TableBase.ChangedAssign(dt.Rows[0], "s_order_his", strHistory);
            }
            TableBase.ChangedAssign(dt.Rows[0], "deli_company", _sDeliveryNM);
            TableBase.ChangedAssign(dt.Rows[0], "ordstate", 2);
            TableBase.ChangedAssign(dt.Rows[0], "tracking_number", _sInvoice);
            TableBase.ChangedAssign(dt.Rows[0], "data_updater", GVar.LoginUser.UserCode);
            TableBase.ChangedAssign(dt.Rows[0], "data_updater_name", GVar.LoginUser.UserName);
            // The row's changes are accepted before it goes to UpdateRow;
            // OrdSave_Det_NoUpdateDeposit uses the same ChangedAssign-then-AcceptChanges order.
            dt.Rows[0].AcceptChanges();
            
            SaleOrderShopTable m_dbObject = new SaleOrderShopTable(GVar.Db);
            if (!m_dbObject.UpdateRow(dt.Rows[0], true)) { return false; }

            // The notice is sent with od_id and state 2 only after the save succeeded.
            SaleOrderShopTable.TransNotice(GVar.Db, dt.Rows[0]["od_id"].ToString(), 2);

            return true;

        } // UpdateInvoice



        

        /// <summary>
        /// Export (out) invoices use type 0.
        /// </summary>
        private void btnInvoiceSetup_Out_Click(object sender, RoutedEventArgs e)
        {
            InvoiceSetupMain(0);

        } // btnInvoiceSetup_Out_Click

        /// <summary>
        /// Import (in) invoices use type 1.
        /// </summary>
        private void btnInvoiceSetup_In_Click(object sender, RoutedEventArgs e)
        {

            InvoiceSetupMain(1);

        } // btnInvoiceSetup_In_Click

        /// <summary>
        /// Reads the delivery type from the combo that matches _iType and opens the setup dialog
        /// modally. Only a true dialog result reloads the matching export or import list. A null
        /// SelectedValue throws at ToString.
        /// </summary>
        private void InvoiceSetupMain(int _iType) //0: out, 1:in
        {
            string strDelveryType = string.Empty;
            if (_iType == 0)
            {
                strDelveryType = cmbDelivery_type.SelectedValue.ToString();
            }
            else
            {
                strDelveryType = cmbDelivery_type_ImPort.SelectedValue.ToString();  // 송장번호관리임포트 배송구분
            }


            ShopMallInvoiceSetUpWindow wdn = new ShopMallInvoiceSetUpWindow(_iType, strDelveryType) { Owner = this.Owner };
            bool? dr = wdn.ShowDialog();

            if (dr == null) { return; }
            if (!dr.Value) { return; }

            if (_iType == 0)
            {
                FillExport(false);
            }
            else if (_iType == 1)
            {
                FillImport(false);
            }

        } // InvoiceSetupMain

        /// <summary>
        /// 쇼핑몰 택배사명 확인을 추가한다. (2024-08-19)
        /// INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`, `remarks`) VALUES (26, 14, '롯데택배', '')
        /// </summary>
        private void InvoiceUpdate()
        {
            // The stored version defaults to 13 when the key is absent. If it is below
            // m_Last_Invoice_Ver, the code row is inserted and the new version saved, so the
            // insert runs once. For example, stored 13 and m_Last_Invoice_Ver 14 run the insert
            // and store "14"; the next call compares 14 < 14 and skips it.
            int nInvoice_Com_Ver = int.Parse(GVar.ConfigDB.GetValue("쇼핑몰택배사", "13"));
            if (nInvoice_Com_Ver < m_Last_Invoice_Ver)
            {
                GVar.Db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`, `remarks`) VALUES (26, 14, '롯데택배', '')");
                GVar.ConfigDB.SetValue("쇼핑몰택배사", m_Last_Invoice_Ver.ToString());
            }
        } // InvoiceUpdate


        private void cmbDateType_Ord_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An empty RemovedItems means there was no previous selection, as when the combo is
            // first set, so nothing is saved.
            if (e.RemovedItems.Count == 0) { return; }

            m_cfgForm.SetValue("쇼핑몰주문조회_날짜검색Type", cmbDateType_Ord.SelectedIndex.ToString());

        } // cmbDateType_Ord


        private void chkExMakeProdFull_Click(object sender, RoutedEventArgs e)
        {
            // The nullable IsChecked is saved as its string form, which is empty when unset, and
            // the query is rerun with the new setting.
            m_cfgForm.SetValue(this.chkExMakeProdFull.Name, this.chkExMakeProdFull.IsChecked.ToString());

            ControlsUtil.PerformClick(btnQuery);

        } // chkExMakeProdFull_Click Event

        /// <summary>
        /// 행정보를 업데이트 합니다.(택배사명)
        /// </summary>
        /// <param name="_row"></param>
        /// <returns></returns>
        private bool UpdateRowdeli_Company(DataRow _row)
        {
            
            // Sets the detail row's courier for this midx to a fixed name. It returns false when
            // the update affects no rows.
            string sQry = string.Empty;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            sQry += string.Format(" UPDATE sale_ord_s SET deli_company = '롯데택배' WHERE midx = {0}", _row["midx"].ToString());
            sQry += sb.ToString();

            if (GVar.Db.ExecuteNonQuery(sQry) <= 0) { return false; }

            return true;

        }
        /// <summary>
        /// This and the two handlers below persist the selected index under their own settings key.
        /// Like the date-type handler, they skip changes with no previous selection, then rerun the
        /// query.
        /// </summary>
        private void cmbMb_Lv_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) { return; }

            m_cfgForm.SetValue("쇼핑몰관리_회원권한", cmbMb_Lv.SelectedIndex.ToString());

            ControlsUtil.PerformClick(btnQuery);

        } // cmbMb_Lv_SelectionChanged

        private void cmbDeliveryType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) { return; }

            m_cfgForm.SetValue("쇼핑몰송장조회_배송구분", cmbDeliveryType.SelectedIndex.ToString());
            ControlsUtil.PerformClick(btnQuery);

        } // cmbDeliveryType_SelectionChanged

        private void cmbAmtType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) { return; }

            m_cfgForm.SetValue("쇼핑몰주문조회_금액구분", cmbAmtType.SelectedIndex.ToString());

            ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// A zero on either side means that end of the range is open, so only two non-zero bounds
        /// with from &gt; to fail. For example, 5000 to 1000 shows the message and returns false,
        /// while 5000 to 0 passes.
        /// </summary>
        private bool IsValidRangeAmt()
        {
            double dFrom = (double)txtFromAmt.Value;
            double dto = (double)txtToAmt.Value;

            if (dFrom != 0 && dto != 0 && dFrom > dto)
            {
                MsgBox.ShowInformation("금액 시작범위가 종료범위보다 큽니다.", "");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Enter runs the query, marks the key handled and returns focus to the box. Any other key
        /// goes to MyMoveFocus.
        /// </summary>
        private void txtPname_KeyDown(object sender, KeyEventArgs e)
        {
            TextBox txtBox = sender as TextBox;
            if (e.Key == Key.Enter)
            {
                ControlsUtil.PerformClick(btnQuery);

                e.Handled = true;
                txtBox.Focus();
            }
            else
            {
                ControlsUtil.MyMoveFocus(sender, e, false);
            }
        }

        /// <summary>
        /// 요청에 따라 쇼핑몰 배송관리에서 완납시 주문서 상태값을 원래대로 돌려줌
        /// </summary>
        /// <returns></returns>
        private bool UpdateShopDelivery(int _midx = 0)
        {
            string strSql = string.Empty;

            strSql = string.Format("UPDATE sale_ord_m SET ordstate = 1 WHERE midx = {0}", _midx);
            GVar.Db.ExecuteNonQuerySilent(strSql);

            strSql = "update sale_ord_s";
            strSql += " SET ord_cancel = '0', ord_cancel_time = NULL, ";
            // The history line is appended on the database side using the server's NOW(). IFNULL
            // turns a NULL history into just the new line, which uses the same "yyyyMMdd HHmmss
            // text newline" layout as the client-built lines.
            strSql += " s_order_his = CONCAT(IFNULL(s_order_his, ''), DATE_FORMAT(NOW(), '%Y%m%d %H%i%s'), ' 주문상태변경 -> 배송준비중', " + " CHAR(10))";
            strSql += string.Format(" WHERE midx = {0}", _midx);
            GVar.Db.ExecuteNonQuerySilent(strSql);

            strSql = "update shop_cart";
            strSql += string.Format(" SET ct_state = '2' where midx = '{0}'", _midx);
            GVar.Db.ExecuteNonQuerySilent(strSql);
            return true;

        } // UpdateShopDelivery

        /// <summary>
        /// 오픈넷 로그인 여부 체크
        /// (완납시 발행---> 환경설정에서 체크했을때만)
        /// </summary>
        /// <returns></returns>
        private bool Etax_First_Init()
        {
            m_bOpenNetYn = false;
            m_bPointExprie = false;

            // When the add-on flag is off, issuing setup is skipped and both flags stay false.
            if (!GVar.ConfigDB.AddonZalletra563Yn) { return true; }

            if (GVar.ConfigDB.GetValue("쇼핑몰_완납시 세금계산서 자동발행", "0") == "1")
            {
                // With auto-issue on, a failed login stops the caller by returning false.
                if (!Etax_Login_Yn())
                {
                    MessageBox.Show("환경설정-일반-[완납시 세금계산서 발행 대상건 자동발행]\n설정이 체크되어 있습니다.\n해당 기능을 사용하기 위해서는\n국세청 발행 로그인을 하셔야 합니다.", "확인");
                    return false;
                }

                m_bOpenNetYn = true;

                // The static expiry date and point total are cleared before their out calls. A
                // failed fetch therefore leaves them at empty and 0.
                BaseClasses.ModETax_OpenNet.m_sExprieDate = "";
                if (!PhpBridgeDialog.GetExpireDate(Owner, BaseClasses.ModETax_OpenNet.OPNET_GetUserID(), out BaseClasses.ModETax_OpenNet.m_sExprieDate, false))
                {
                    // A failed expiry or point fetch only drops online issuing (m_bOpenNetYn
                    // false) and the method still returns true, so processing continues with
                    // internal issuing.
                    MessageBox.Show(Properties.Resources.Str06040 + "\n\n내부발행만 처리됩니다.", Properties.Resources.Str01055);
                    m_bOpenNetYn = false;
                }

                BaseClasses.ModETax_OpenNet.m_lCurTotalPoint = 0;
                if (!PhpBridgeDialog.GetCurTotalPoint(Owner, BaseClasses.ModETax_OpenNet.OPNET_GetUserID(), out BaseClasses.ModETax_OpenNet.m_lCurTotalPoint, false))
                {
                    MessageBox.Show(Properties.Resources.Str06041 + "\n\n내부발행만 처리됩니다.", Properties.Resources.Str01055);
                    m_bOpenNetYn = false;
                }

                if (m_bOpenNetYn)
                {
                    // Validation runs only when both fetches succeeded; it sets m_bPointExprie,
                    // and its failure returns false.
                    if (!BaseClasses.ModETax_OpenNet.ETAX_Base_Validation(out m_bPointExprie))
                    {
                        return false;
                    }
                }
            }

            return true;

        } // Etax_First_Init

        /// <summary>
        /// Returns the result of OPNET_LogIn called with the screen's owner and false.
        /// </summary>
        private bool Etax_Login_Yn()
        {
            if (!BaseClasses.ModETax_OpenNet.OPNET_LogIn(this.Owner, false))
            {
                return false;
            }
            return true;

        } // Etax_Login_Yn

        /// <summary>
        /// Records the order's full pay_price as deposited at the current time and appends two
        /// history lines. For example, pay_price 11500 writes "입금액 : 11,500". The row is then saved
        /// through m_dbObject_SaveOrd.
        /// </summary>
        private bool OrdSave_Det_NoUpdateDeposit(DataRowView _dRowView)
        {
            string sQry = string.Empty;
            DataTable dt = null;


            dt = GetSaveDataTable(_dRowView["midx"].ToString()).Copy();
            if (dt == null) { return false; };

            DataRow nRow = dt.Rows[0];
            
            string sCHange = nRow["s_order_his"].ToString();
            sCHange = sCHange + DateTime.Now.ToString("yyyyMMdd HHmmss") + " 입금정보 확인 -> 입금액 : " + Convert.ToDouble(nRow["pay_price"].ToString()).ToString("#,##0") + "\n";
            sCHange = sCHange + DateTime.Now.ToString("yyyyMMdd HHmmss") + " 입금정보 확인 -> 입금일시 : " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\n";


            TableBase.ChangedAssign(nRow, "deposit_price", nRow["pay_price"].ToString());
            TableBase.ChangedAssign(nRow, "deposit_time", DateTime.Now);
            TableBase.ChangedAssign(nRow, "s_order_his", sCHange);
            nRow.AcceptChanges();

            // This assignment comes after AcceptChanges, so by DataRow rules the row is Modified
            // again when UpdateRow receives it.
            dt.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
            return m_dbObject_SaveOrd.UpdateRow(dt.Rows[0], true);

        } // OrdSave_Det_NoUpdateDeposit

    } // class
} // namespace
