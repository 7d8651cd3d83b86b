/*
 * Handles several order-screen actions. Edited invoice cells of a detail line are written straight
 * to sale_ord_d_invoice. The order's tracking number is sent for each linked online-shop order
 * through ModGodo5, with failures gathered in m_dtTable_Err. The order is previewed as a report
 * and can then be faxed as a PDF, with point checks and bizmoashot records. m_dbLock keeps a
 * record lock on the customer. Selected detail lines can be moved between warehouses:
 * InvnMoveWork_Ch_Valid first fills m_dMoveTotalCnt, then InvnMoveWork_Ch_Det inserts one row per
 * line using m_MoveTable's schema.
 */
using System;
using System.Data;
using System.Windows;
using MjLib;
using J3Main.DbObject;
using DevExpress.XtraReports.UI;
using J3Main.BaseClasses.Report;
using MjWpfForms;
using MjWpfForms.PhpBridge;
using J3Main.BaseClasses;
using J3Main.UserControls;
using DevExpress.XtraScheduler;
using System.Windows.Controls;

namespace J3Main
{
    /// <summary>
    /// SaleOrderSaveUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SaleOrderSaveUC : MdiChildCommon
    {
        #region 이벤트
        /// <summary>
        /// 송장 정보의 변경된 항목을 저장합니다.
        /// </summary>
        /// <param name="_row"></param>
        /// <param name="_fieldName"></param>
        private void UpdateSaleOrdInvoice(DataRow _row, string _fieldName)
        {
            string sSql = string.Empty;

            // Each grid field maps to exactly one column. con_remarks, con_caltype and
            // tracking_number are written to remarks, caltype and tracking_num, and the invoice
            // row is found by sdmidx/sdseq from the line's midx and seq.
            sSql = "UPDATE sale_ord_d_invoice SET";
            switch (_fieldName)
            {
                case "consignee":
                    sSql += string.Format(" consignee = '{0}'", EscapeSqlText(_row["consignee"].ToString()));
                    break;
                case "con_zipcode":
                    sSql += string.Format(" con_zipcode = '{0}'", EscapeSqlText(_row["con_zipcode"].ToString()));
                    break;
                case "con_addr":
                    sSql += string.Format(" con_addr = '{0}'", EscapeSqlText(_row["con_addr"].ToString()));
                    break;
                case "con_phone1":
                    sSql += string.Format(" con_phone1 = '{0}'", EscapeSqlText(_row["con_phone1"].ToString()));
                    break;
                case "con_phone2":
                    sSql += string.Format(" con_phone2 = '{0}'", EscapeSqlText(_row["con_phone2"].ToString()));
                    break;
                case "con_remarks":
                    sSql += string.Format(" remarks = '{0}'", EscapeSqlText(_row["con_remarks"].ToString()));
                    break;
                case "con_caltype":
                    sSql += string.Format(" caltype = '{0}'", EscapeSqlText(_row["con_caltype"].ToString()));
                    break;
                case "shipper":
                    sSql += string.Format(" shipper = '{0}'", EscapeSqlText(_row["shipper"].ToString()));
                    break;
                case "ship_addr":
                    sSql += string.Format(" ship_addr = '{0}'", EscapeSqlText(_row["ship_addr"].ToString()));
                    break;
                case "ship_phone":
                    sSql += string.Format(" ship_phone = '{0}'", EscapeSqlText(_row["ship_phone"].ToString()));
                    break;
                case "tracking_number":
                    sSql += string.Format(" tracking_num = '{0}'", EscapeSqlText(_row["tracking_number"].ToString()));
                    break;
                case "pname":
                    sSql += string.Format(" pname = '{0}'", EscapeSqlText(_row["pname"].ToString()));
                    // Changing the product name also stores the line's pcode as a number, so the
                    // invoice row follows the newly chosen product.
                    sSql += string.Format(", pcode = {0}", _row["pcode"].ToString());
                    break;
                // An edit to any of the four quantity fields saves only the line's qty value.
                case "box_qty":
                case "bowl_qty":
                case "pce_qty":
                case "qty":
                    sSql += string.Format(" qty = {0}", _row["qty"].ToString());
                    break;
                default:
                    // Fields not listed return before anything is executed, so the half-built
                    // statement is never sent.
                    return;
            }
            sSql += string.Format(" WHERE sdmidx = {0} AND sdseq = {1}", _row["midx"].ToString(), _row["seq"].ToString());
            GVar.Db.ExecuteNonQuerySilent(sSql);
        }
        /// <summary>
        /// SQL 문자열 값에 들어갈 문자를 이스케이프합니다.
        /// </summary>
        /// <param name="_sValue"></param>
        /// <returns></returns>
        private static string EscapeSqlText(string _sValue)
        {
            if (_sValue == null) return string.Empty;
            // Backslashes are doubled and single quotes doubled, so the value cannot end the
            // quoted SQL string. For example, O'Brien\x becomes O''Brien\\x. Null gives an empty
            // string.
            return _sValue.Replace("\\", "\\\\").Replace("'", "''");
        }
        /// <summary>
        /// 컨트롤의 펼쳐지는 설정이 True일 때 발생합니다.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void expander1_Expanded(object sender, RoutedEventArgs e)
        {
            UpdateMstRowHeight();
        }
        /// <summary>
        /// 마스터 테이블의 높이를 업데이트해서 표시합니다.
        /// </summary>
        private void UpdateMstRowHeight()
        {
            // The grid row height is the master panel's actual height plus the expander's height:
            // 23 when collapsed, and 159 with AddonAskjay or 107 without it when expanded. For
            // example, a 200 panel, expanded, without the addon gives 307.
            double dHeight = spMst.ActualHeight;
            if (GVar.ConfigDB.AddonAskjay == true)
            { dHeight += expander1.IsExpanded ? 159 : 23; }
            else
            { dHeight += expander1.IsExpanded ? 107 : 23; }
            rowDefMst.Height = new GridLength(dHeight);
        }
        /// <summary>
        /// S-Link 수주건 송장전송 버튼 클릭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnTransInvoice_Click(object sender, RoutedEventArgs e)
        {   //고도몰 송장등록 변경
            int iProcesscnt = 0;
            int iTotalcnt = 0;
            string sSql = string.Empty;

            // Returns one row per distinct shop order number, detail order number and key for the
            // detail lines of this master. Every detail is sent the master's single tracking
            // number.
            sSql = " SELECT m.midx, m.tracking_number, d.invoiceno_det_moto, o.orderNo, d.godo5_orderno_mast, d.godo5_orderno_det, k.code, k.partner_key, k.api_key";
            sSql = sSql + " FROM sale_ord_m AS m";
            sSql = sSql + " INNER JOIN sale_ord_d AS d ON m.midx=d.midx";
            sSql = sSql + " INNER JOIN godo5_ord_m AS o ON d.godo5_orderno_mast=o.orderNo";
            sSql = sSql + " inner join godo5_key AS k ON o.g5_kcode=k.code";
            sSql = sSql + " WHERE d.midx=" + txtMidx.Text;
            sSql = sSql + " GROUP BY m.midx, m.tracking_number, o.orderNo, d.godo5_orderno_mast, d.godo5_orderno_det, k.code, k.partner_key, k.api_key";     
            System.Data.DataTable dt = GVar.Db.GetDataTable(sSql, true, false);

            // A null result ends the click without any message.
            if (dt == null) return;

            if (dt.Rows.Count == 0)
            {
                MessageBox.Show("해당 주문건으로 연결된 고도몰 자료가 없습니다.", "확인");
                return;
            }

            iTotalcnt = dt.Rows.Count;
            // The courier code comes from configuration, with "12" as the default when it is
            // unset.
            string sHanjinCompany = GVar.ConfigDB.GetValue("무토고도몰송장전송택배사", "12");

            // The error table is cleared, so failures from an earlier send are not shown again.
            m_dtTable_Err.Clear();

            foreach (DataRow row in dt.Rows)
            {
                // 유효성 검사   
                if (row["tracking_number"].ToString().Trim() == string.Empty) continue;
                if (row["orderNo"].ToString() == string.Empty) continue;
                if (row["godo5_orderno_det"].ToString() == string.Empty) continue;

                string strErrMsg = string.Empty;

                // Each shop detail order is updated by its own call. On failure, the returned
                // error text is stored with the order numbers and the loop continues.
                if (!BaseClasses.ModGodo5.GodoOrderUpdate(row["partner_key"].ToString(),
                                                    row["api_key"].ToString(), out strErrMsg, "d1",
                                                    row["orderNo"].ToString(),
                                                    row["godo5_orderno_det"].ToString(),
                                                    sHanjinCompany,
                                                    row["tracking_number"].ToString(),
                                                    false))
                {
                    SetErrDataTable(row, "주문번호[" + row["orderNo"].ToString() + "], 주문상세번호 [" + row["godo5_orderno_det"].ToString() + "] 오류내역: " + strErrMsg);
                    continue;
                }
                iProcesscnt = iProcesscnt + 1;
            }

            // When any failure was recorded, the error dialog shows all of them with the summary.
            // Otherwise only a floating message is shown for 1000 ms.
            if (m_dtTable_Err != null)
            {
                if (m_dtTable_Err.Rows.Count > 0)
                {
                    ShowErrDataTable("※ 처리대상 " + iTotalcnt.ToString() + "건 중 " + iProcesscnt.ToString() + "건 성공");
                }
                else
                {
                    MjWpfForms.FloatMsg.Show("※ 처리대상 " + iTotalcnt.ToString() + "건 중 " + iProcesscnt.ToString() + "건 성공", this, false, 1000);
                }
            }
            else
            {
                MjWpfForms.FloatMsg.Show("※ 처리대상 " + iTotalcnt.ToString() + "건 중 " + iProcesscnt.ToString() + "건 성공", this, false, 1000);
            }
        }
        private void SetErrDataTable(DataRow _nRow, string _sMsg)
        {
            System.Data.DataRow r_error = m_dtTable_Err.NewRow();
            // The midx column of the error table holds the shop's order number, not the master
            // index.
            r_error["midx"] = _nRow["orderNo"].ToString();
            r_error["msg"] = _sMsg;
            m_dtTable_Err.Rows.Add(r_error);
        }
        private void ShowErrDataTable(string _sMsg)
        {
            SLinkerErrDialog dlg = new SLinkerErrDialog(3);
            // The dialog receives m_dtTable_Err itself, so it shows exactly the rows gathered in
            // this run.
            dlg.m_dtTable = m_dtTable_Err;
            dlg.m_TotalMsg = _sMsg; dlg.Owner = Owner;
            dlg.ShowDialog();
        }
        /// <summary>
        /// 반품 접수 및 차감 창을 표시
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnReturnAccept_Click(object sender, RoutedEventArgs e)
        {
            Window win = new QuickOrderReturnAcceptWindow() { Owner = Window.GetWindow(this) };
            win.ShowDialog();
        }
        /// <summary>
        /// 반품 정보 불러오기
        /// </summary>
        private void LoadQuickOrderReturn()
        {
            string sSql = string.Empty;
            string sSd = string.Empty;
            string sEd = string.Empty;

            // Finds return lines not yet processed (deal_yn 0), sorted by return date. The first
            // and last rows give the earliest and latest dates, which become the search range of
            // the return window.
            sSql = " SELECT m.returndate";
            sSql = sSql + " FROM ord_return_m AS m ";
            sSql = sSql + " INNER JOIN ord_return_d AS d ON m.midx = d.midx";
            sSql = sSql + " WHERE d.deal_yn = 0";
            sSql = sSql + " ORDER BY m.returndate, m.midx, d.seq";

            DataTable dtTemp = GVar.Db.GetDataTable(sSql, true, false);
            if (dtTemp != null)
            {
                // When no unprocessed return exists, no window is opened.
                if (dtTemp.Rows.Count > 0)
                {
                    sSd = dtTemp.Rows[0]["returndate"].ToString();
                    sEd = dtTemp.Rows[dtTemp.Rows.Count - 1]["returndate"].ToString();

                    Window win = new QuickOrderReturnAcceptWindow() { Owner = Window.GetWindow(this) };
                    ((QuickOrderReturnAcceptWindow)win).FindData(sSd, sEd);
                    win.ShowDialog();
                }
            }
        }
        
        private void btnShare_Click(object sender, RoutedEventArgs e)
        {
            // A customer is required, and so is a saved order with at least one detail row.
            if (fbCustomer.Text == string.Empty)
            {
                MsgBox.ShowExclamation(Properties.Resources.Str04056);
                return;
            }

            if (m_dtTableDet.Rows.Count < 1 || this.txtMidx.Text.Trim().Equals(string.Empty))
            {
                MsgBox.ShowError(Properties.Resources.Str04054);
                return;
            }

            string sSql = string.Empty;

            // A faxno value of "전송" in the master row marks the order as already faxed, so the
            // user is asked before it is sent again.
            if (m_dtRowMst["faxno"].ToString() == "전송")
            {
                if (MsgBox.ShowYesNo("이미 전송한 내역입니다. 재전송하시겠습니까?", "확인", false) == MessageBoxResult.No)
                    return;
            }

            long lParentCustomerCode = fbCustomer.GetCodeToInt();

            if (SetOfficeInfo() == false)
            {
                return;
            }
            PrintSetting();
            // 프린트 틀 가져와서
            string sCustCode = fbCustomer.Text;// 거래처
            string sPrice = string.Empty;
            // The amount in words uses the VAT-inclusive total when m_isPrintVat is set and the
            // supply total otherwise. It is truncated to whole won before conversion, so 12345.6
            // becomes "12345". The displayed figure is then added in parentheses after a
            // backslash.
            if (m_isPrintVat == true)
                sPrice = Math.Truncate(double.Parse(txtTotAmt.Content.ToString())).ToString();
            else
                sPrice = Math.Truncate(double.Parse(txtTotSupl.Content.ToString())).ToString();
            string sSumHangle = MjLib.StringUtil.GetNumberToHangul(sPrice);
            sSumHangle = "일금" + sSumHangle + "원정  (";
            sSumHangle += "\\";
            if (m_isPrintVat == true)
                sSumHangle = sSumHangle + " " + txtTotAmt.Content.ToString() + ")";
            else
                sSumHangle = sSumHangle + " " + txtTotSupl.Content.ToString() + ")";

            // rowMst only borrows m_dtTableMst's schema and is never added to that table. It
            // exists just to feed the report's header fields.
            System.Data.DataRow rowMst = m_dtTableMst.NewRow();

            rowMst["deliverydate"] = string.Format("{0:yyyy-MM-dd}", m_dtRowMst["deliverydate"]);
            rowMst["orddate"] = string.Format("{0:yyyy-MM-dd}", m_dtRowMst["orddate"]);
            rowMst["comp_name"] = fbCustomer.Text;
            rowMst["telno"] = txtTelNo1.Text;
            rowMst["faxno"] = txtFaxNo.Text;
            rowMst["midx"] = int.Parse(txtMidx.Text.ToString());
            rowMst["email"] = m_dtRowCust["email"].ToString();

            rowMst["consignee_name"] = fbCustomer2.Text;
            rowMst["tracking_number"] = txtTrackingNumber.Text;
            rowMst["consignee_telno"] = txtConsigneeTelno.Text;
            rowMst["consignee_hpno"] = txtConsigneeHpno.Text;
            rowMst["consignee_zipcode"] = txtConsigneeZipcode.Text;
            rowMst["consignee_addr_m"] = txtConsigneeAddrM.Text;
            rowMst["consignee_addr_d"] = txtConsigneeAddrD.Text;
            rowMst["transport_msg"] = txtTransportMsg.Text;

            CustomDocumentPreviewControl pre = new CustomDocumentPreviewControl();

            //데이터 한건인 경우 미리보기가 나타나지 않는 문제로 강제로 복제 데이터 테이블 생성하여 수행
            DataTable dt = new DataTable();
            // Working on a copy keeps UpdateDataGridIndex from changing the table bound to the
            // grid.
            dt = m_dtTableDet.Copy();
            UpdateDataGridIndex(dt);

            XtraReport r = new BuyOrdeReportr(rowMst, dt, null, m_dtRowOffice, sSumHangle, columnWidth, m_DataGridPrintWith, m_Items);
            r.CreateDocument();
            // 미리보기 창 화면
            pre.CommandBarStyle = DevExpress.Xpf.DocumentViewer.CommandBarStyle.Bars;
            pre.DocumentSource = r;
            // The preview is modal, and the fax login only starts after it is closed.
            Window winPreview = new Window();
            winPreview.Content = pre;
            winPreview.WindowState = WindowState.Maximized;
            winPreview.Title = Properties.Resources.Str00248;
            winPreview.ShowDialog();

            // 팩스 전송
            EmailLoginWindow loginWindow = new EmailLoginWindow();
            loginWindow.Owner = this.Owner;
            loginWindow.m_bChkLogin = true;
            loginWindow.Title = "웹팩스 발송 서비스 로그인";
            loginWindow.dpNoticeCS.Visibility = Visibility.Hidden;
            loginWindow.lbNotice1.Content = "웹팩스 발송 서비스 도입 문의";
            loginWindow.chkAutoLogin.Visibility = Visibility.Visible;
            loginWindow.m_bFax = true;
            // Cancelling the login ends the click after the preview, and nothing is sent or
            // recorded.
            if (loginWindow.ShowDialog() == true)
            {
                m_nCurPoint = loginWindow.m_nCurPoint;
                m_bFixedPoint = loginWindow.m_bFixedPoint;
                m_sExprieDate = loginWindow.m_sExprieDate;
                m_sPtUserID = loginWindow.m_sPtUserID;
                m_sPtUserName = loginWindow.m_sPtUserName;

                int iTelType = 0; //팩스

                // The point balance is fetched again, replacing the value the login window
                // returned.
                MjWpfForms.PhpBridge.PhpBridgeDialog.GetCurTotalPoint(this.Owner, m_sPtUserID, out m_nCurPoint, false);

                MjWpfForms.BizMoashotWindow win = new MjWpfForms.BizMoashotWindow(GVar.ConfigDB, "", m_dtRowCust["faxno"].ToString(), "", iTelType);
                win.Owner = Window.GetWindow(this);
                win.m_nCurPoint = m_nCurPoint;
                win.m_bFixedPoint = m_bFixedPoint;
                win.m_sExprieDate = m_sExprieDate;
                win.m_sPtUserID = m_sPtUserID;
                win.m_sPtUserName = m_sPtUserName;

                if (win.ShowDialog() == true)
                {
                    m_bBizMoashotFromTel = win.m_FromTel;
                    m_bBizMoashotToTel = win.m_ToTel;

                    // The page count drives the cost: the first comma-separated value from
                    // GetPrice for service 6, times the pages. For example, a price of "50,…" with
                    // 3 pages gives 150 points.
                    int x = r.Pages.Count;
                    // The PDF is written under ExpBillPrint in the application folder, with a name
                    // stamped to the second. The folder is created when it is missing.
                    string sSavePath = AppDomain.CurrentDomain.BaseDirectory + "ExpBillPrint";
                    if (!System.IO.Directory.Exists(sSavePath))
                    {
                        System.IO.Directory.CreateDirectory(sSavePath);
                    }
                    string sFaxPathName = sSavePath + "\\발주서" + System.DateTime.Now.ToString("yyMMdd_HHmmss") + ".pdf";
                    r.ExportToPdf(sFaxPathName);

                    string[] arrAttachList;
                    arrAttachList = new string[] { sFaxPathName };

                    ProgressDialog pdlgSend = new ProgressDialog();
                    pdlgSend.Show(Owner, "팩스 접수중입니다.", (double)arrAttachList.Length);

                    int iRet = -1;

                    string sUnitPrice;

                    double dSendingPoint = 0;

                    if (PhpBridgeDialog.GetPrice(Owner, m_sPtUserID, 6, out sUnitPrice, false) == true)
                    {
                        dSendingPoint = double.Parse(sUnitPrice.Split(',')[0]) * x;
                    }
                    else
                    {
                        MessageBox.Show("팩스 서비스 정보를 확인할 수 없습니다.", "확인");
                        return;
                    }

                    // The balance check applies only to accounts without m_bFixedPoint.
                    if (m_bFixedPoint == false && m_nCurPoint < dSendingPoint)
                    {
                        MessageBox.Show("잔여포인트가 부족해서 팩스를 보낼 수 없습니다." + "잔여 포인트: " + m_nCurPoint.ToString() + "\n\n필요 포인트:" + dSendingPoint.ToString(), "확인");
                        return;
                    }

                    string sComplete = string.Empty;
                    for (int j = 0; j < arrAttachList.Length; j++)
                    {
                        // BIZMOA set

                        sSql = string.Empty;
                        // The bizmoashot record is inserted before sending, so that its new id can
                        // serve as the send key (DbUser + "__" + id). The same id is later used to
                        // record the result or a refund.
                        sSql = string.Format("INSERT INTO bizmoashot (gubun, biztype, midx, type, faxno, data_creator, data_created, usepoint) Values (4, 1, {0}, 1, '{1}', {2}, NOW(), {3})",
                                                this.txtMidx.Text, EscapeSqlText(m_bBizMoashotToTel), GVar.LoginUser.UserCode, (double.Parse(sUnitPrice.Split(',')[0]) * x));
                        GVar.Db.ExecuteNonQuery(sSql);
                        int iLastId = GVar.Db.GetLastInsertID();

                        sSql = string.Empty;
                        sSql += string.Format("UPDATE buy_ord_m SET bizmoa_code = {0} WHERE midx = {1}", iLastId, this.txtMidx.Text);
                        GVar.Db.ExecuteNonQuerySilent(sSql);

                        if (GVar.is64Bit)
                        {
                            iRet = CallaVel.BaseClasses.BizMoashot.MoashotSendFAX_64("YOUR_BIZMOA_ID", MjLib.Crypto.DecryptAES128(GVar.BIZMOA_PW, GVar.CRYPT_KEY),
                                 m_bBizMoashotFromTel, m_bBizMoashotToTel, arrAttachList[j], GVar.Db.DbUser + "__" + iLastId, m_sPtUserID, "");
                        }
                        else
                        {
                            iRet = CallaVel.BaseClasses.BizMoashot.MoashotSendFAX("YOUR_BIZMOA_ID", MjLib.Crypto.DecryptAES128(GVar.BIZMOA_PW, GVar.CRYPT_KEY),
                                 m_bBizMoashotFromTel, m_bBizMoashotToTel, arrAttachList[j], GVar.Db.DbUser + "__" + iLastId, m_sPtUserID, "");
                        }
                        // A return of 0 means the fax was accepted, and only then are points
                        // charged. If charging fails, the record is marked refund_yn 1, the
                        // progress dialog is closed and the click ends.
                        if (iRet == 0)
                        {
                            if (PhpBridgeDialog.UseTotalPointSave(this.Owner, m_sPtUserID, (double.Parse(sUnitPrice.Split(',')[0]) * x), 6, iLastId.ToString(), fbCustomer.Text + " " + m_bBizMoashotToTel + " 발주서"
                                , out sComplete, false) == false)
                            {
                                MessageBox.Show("통합포인트 차감시 오류가 발생하였습니다.", Properties.Resources.Str01055);
                                sSql = string.Format("UPDATE bizmoashot SET refund_yn = 1 WHERE code = {0}", iLastId);
                                GVar.Db.ExecuteNonQuery(sSql);

                                pdlgSend.Close();
                                return;
                            }
                            else
                            {
                                // After a successful charge, titlename stores the user id and the
                                // record id joined by "__".
                                sSql = string.Format("UPDATE bizmoashot SET titlename = '{0}' WHERE code = {1}", EscapeSqlText(m_sPtUserID + "__" + iLastId), iLastId);
                                GVar.Db.ExecuteNonQuery(sSql);
                            }
                        }
                        else
                        {
                            // send error
                            sSql = string.Format("UPDATE bizmoashot SET result = 2, refund_yn = 1 WHERE code = {0}", iLastId);
                            GVar.Db.ExecuteNonQuery(sSql);
                        }

                        pdlgSend.Increase();
                    }
                    pdlgSend.Close();
                    MessageBox.Show("팩스 접수가 완료되었습니다.", "확인");
                }
            }
        }
        private void btnBizMoashot_log_Click(object sender, RoutedEventArgs e)
        {
            BizMoashotLOG dlg = new BizMoashotLOG(4, m_bizMode);
            dlg.Owner = Owner;
            // Only a confirmed selection in the log reloads the screen, with the order the dialog
            // returns in m_iMidx.
            if (dlg.ShowDialog() != true)
                return;

            RefreshDataTable(dlg.m_iMidx, false);
        }
        private void btnhelp_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation("미리보기화면의 내용을 팩스로 보낼수 있는 기능입니다. \r\n1장에 50포인트가 필요합니다.");
        }
        private void CustReleaseLock()
        {
            // All three lock helpers do nothing when m_bOptLock is false. The lock key is the
            // customer code from m_dtRowCust, and nothing is locked or released when there is no
            // customer row.
            if (m_bOptLock == false)
            {
                return;
            }

            Int32 lMidx = -1;
            if (m_dtRowCust != null)
            {
                lMidx = Int32.Parse(m_dtRowCust["code"].ToString());
            }

            if (lMidx != -1)
            {
                if (m_LockUuid != "" || m_LockUuid != null)
                {
                    m_dbLock.ReleaseLock(lMidx, m_LockUuid);
                }
            }
        }
        private void CustLockAcqurie()
        {
            if (m_bOptLock == false)
            {
                return;
            }

            Int32 lMidx = -1;
            if (m_dtRowCust != null)
            {
                lMidx = Int32.Parse(m_dtRowCust["code"].ToString());
            }


            if (lMidx != -1)
            {
                // LockAcqurie returns the uuid that must be presented later to release or refresh
                // this lock.
                m_LockUuid = m_dbLock.LockAcqurie(lMidx, GVar.LoginUser.UserCode);
            }

            // An empty or null uuid means another user holds the customer, so the screen is
            // switched to read-only.
            if (m_LockUuid == null || m_LockUuid == "")
            {
                MessageBox.Show("해당 거래처는 다른사용자가 해당창에서 사용중에 있습니다.\n읽기모드로 전환됩니다.");
                this.SetReadOnlyAuth(true, false);
            }
        }
        private bool CustRefreshLock()
        {
            bool bReturn = true;
            if (m_bOptLock == false)
            {
                return true;
            }

            Int32 lMidx = -1;
            if (m_dtRowCust != null)
            {
                lMidx = Int32.Parse(m_dtRowCust["code"].ToString());
            }
            if (lMidx != -1)
            {
                if (m_LockUuid != "" || m_LockUuid != null)
                {
                    // A failed refresh also switches to read-only, and it returns false so the
                    // caller can stop the pending action.
                    if (m_dbLock.RefreshLock(lMidx, m_LockUuid) == false)
                    {
                        MessageBox.Show("해당 거래처는 다른사용자가 해당창에서 사용중에 있습니다.\n읽기모드로 전환됩니다.");
                        bReturn = false;
                        this.SetReadOnlyAuth(true, false);
                    }
                }
            }
            return bReturn;
        }


        private void btnInvnMoveWork_Ch_Click(object sender, RoutedEventArgs e)
        {
            m_dMoveTotalCnt = 0;
            double dMoveResultTotalCnt = 0;

            // This move path runs only with the AddonChltmdans addon.
            if (GVar.ConfigDB.AddonChltmdans == false)
            {
                return;
            }

            if (InvnMoveWork_Ch_Valid() == false)
            {
                return;
            }

            // The dialog supplies the date, the out and in warehouses, whether to create a plan
            // instead of a move, and whether to jump to the management screen afterwards.
            InvnMoveDialog dlg = new InvnMoveDialog(m_dtRowMst);
            dlg.Owner = Owner;
            bool? bRet = dlg.ShowDialog();
            if (!(bRet == true)) return;

            DateTime resultDate = dlg.ResultDate;
            bool resultJumpToMove = dlg.ResultJumpToMove;

            // Both sides of the move use the master's office, so this path moves stock only
            // between warehouses of one office. The cast requires ocode to be stored as an int.
            int iMasterOcode = (int)m_dtRowMst["ocode"];
            int iResultScodeOut = dlg.ResultScodeOut;
            int iResultScodeIn = dlg.ResultScodeIn;

            bool resultInvnMovePlan = dlg.ResultInvnMovePlan;

            SetMoveEmptyTable(resultInvnMovePlan);

            ProgressDialog pg = new ProgressDialog();
            if (resultInvnMovePlan == false)
            {
                pg.Show(Owner, "창고이동 처리중...", m_dMoveTotalCnt);
            }
            else
            {
                pg.Show(Owner, "창고이동계획 처리중...", m_dMoveTotalCnt);
            }

            //상세에서 선택한것만 입력처리
            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (object obj in dataGrid1.SelectedItems)
                {
                    System.Data.DataRow r = ((System.Data.DataRowView)obj).Row;
                    // This uses the same qty filter as validation, so the success count can be
                    // compared with m_dMoveTotalCnt.
                    if (double.Parse(r["qty"].ToString()) > 0)
                    {
                        if (InvnMoveWork_Ch_Det(r, resultDate, iMasterOcode, iResultScodeOut, iResultScodeIn, resultInvnMovePlan) == true)
                        {
                            dMoveResultTotalCnt = dMoveResultTotalCnt + 1;
                        }
                    }
                    pg.Increase();
                }
            }
            pg.Close();

            // When every counted line succeeds, only a floating message is shown. Any shortfall
            // gets a message box the user must dismiss.
            if (m_dMoveTotalCnt == dMoveResultTotalCnt)
            {
                MjWpfForms.FloatMsg.Show("※ 처리대상 " + m_dMoveTotalCnt.ToString() + "건 중 " + dMoveResultTotalCnt.ToString() + "건 성공", this, false, 1000);
            }
            else
            {
                MessageBox.Show("※ 처리대상 " + m_dMoveTotalCnt.ToString() + "건 중 " + dMoveResultTotalCnt.ToString() + "건 성공", "확인");
            }

            if (dMoveResultTotalCnt > 0)
            {
                // The management screen opens only if something was inserted and the user chose to
                // jump. It is pre-filtered by date, office and both warehouses.
                if (resultJumpToMove == true)
                {
                    if (resultInvnMovePlan == false)
                    {
                        MdiChildCommon win = new StockMoveManageUC();

                        if (((MainWindow)Application.Current.MainWindow).MdiChildShow(win) is StockMoveManageUC wins)
                        {
                            wins.RefreshSheetAndSetSearch(resultDate, iMasterOcode, iResultScodeOut, iResultScodeIn);
                        }
                    }
                    else
                    {
                        MdiChildCommon win = new StockMovePlanManageUC();

                        if (((MainWindow)Application.Current.MainWindow).MdiChildShow(win) is StockMovePlanManageUC wins)
                        {
                            wins.RefreshSheetAndSetSearch(resultDate, iMasterOcode, iResultScodeOut, iResultScodeIn);
                        }
                    }
                }
            }
        }
        private bool InvnMoveWork_Ch_Valid()
        {
            string sMsg = string.Empty;
            if (this.m_dtTableDet == null)
            {
                sMsg = "이동처리할 내역이 없습니다.";
                MessageBox.Show(sMsg, Properties.Resources.Str01055);
                return false;
            }
            else
            {
                // The detail table's last row is treated as not movable, so an unsaved order or a
                // table with fewer than two rows has nothing to move.
                if (this.MasterIndex == -1 || this.m_dtTableDet.Rows.Count <= 1)
                {
                    sMsg = "이동처리할 내역이 없습니다.";
                    MessageBox.Show(sMsg, Properties.Resources.Str01055);
                    return false;
                }
            }
            // This is the grid handle of the detail table's last row. Selecting only that row is
            // rejected; otherwise it is quietly deselected before counting.
            int iGridHandle = dataGrid1.GetRowHandleByListIndex(this.m_dtTableDet.Rows.Count - 1);

            if (dataGrid1.SelectedItems.Count == 1)
            {
                if (dataGrid1.GetSelectedRowHandles()[0] == iGridHandle)
                {
                    MsgBox.ShowInformation("맨 마지막 행은 선택 할 수 없습니다.");
                    dataGrid1.UnselectAll();
                    return false;
                }
            }

            dataGrid1.UnselectItem(iGridHandle);

            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (object obj in dataGrid1.SelectedItems)
                {
                    DataRow r = ((System.Data.DataRowView)obj).Row;
                    if (double.Parse(r["qty"].ToString()) > 0)
                    {
                        // The counter is only incremented here, so callers reset m_dMoveTotalCnt
                        // to 0 before validating.
                        m_dMoveTotalCnt++;
                    }
                }
            }
            else
            {
                MessageBox.Show("선택한 자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            //이동 대상수 체크
            if (m_dMoveTotalCnt == 0)
            {
                sMsg = "이동처리 가능한 내역이 없습니다." + "\n\n※선택한 자료 중 수량이 0 이상인 경우에만 이동처리됩니다.";
                MessageBox.Show(sMsg, Properties.Resources.Str01055);
                return false;
            }

            return true;
        }
        private bool InvnMoveWork_Ch_Det(DataRow _nRow, DateTime destDate, int _iOcode, int _iScodeOut, int _iScodeIn, bool _isInvnMovePlan)
        {
            TableBase tbMove = null;
            System.Data.DataTable dtRow = null;
            // A new table object is created for every line. The clone of m_MoveTable gives an
            // empty table with the right schema to hold this one row, which requires
            // SetMoveEmptyTable to have run with the same plan flag.
            if (_isInvnMovePlan == false)
            {
                tbMove = new StockMoveTable(GVar.Db);
            }
            else
            {
                tbMove = new StockMovePlanTable(GVar.Db);
            }

            dtRow = m_MoveTable.Clone();

            // tb_Move invertory_move_work 행 생성하기
            System.Data.DataRow rw_move = tbMove.GetNewRow(dtRow);

            rw_move["dealdate"] = destDate.ToString("yyyy-MM-dd");
            rw_move["ocode_o"] = _iOcode;
            rw_move["ocode_i"] = _iOcode;
            rw_move["scode_o"] = _iScodeOut;
            rw_move["scode_i"] = _iScodeIn;
            rw_move["pcode"] = _nRow["pcode"];
            rw_move["qty"] = _nRow["qty"];
            rw_move["qty_box"] = _nRow["box_qty"];
            rw_move["qty_bowl"] = _nRow["bowl_qty"];
            rw_move["qty_ea"] = _nRow["pce_qty"];
            rw_move["price"] = _nRow["price"];
            rw_move["remarks"] = string.Empty;
            //제주도 전용 창고이동 구분이 없어서 기본값 처리하지만 필드 초기값이 0이 아니다.
            if (_isInvnMovePlan == false)
            {
                if (GVar.ConfigDB.AddonJejoPro == true)
                {
                    rw_move["movetype"] = 0;
                }
            }
            rw_move["data_created"] = System.DateTime.Now;
            rw_move["data_updated"] = System.DateTime.Now;
            rw_move["data_creator"] = GVar.LoginUser.UserCode;
            rw_move["data_updater"] = GVar.LoginUser.UserCode;

            rw_move.AcceptChanges();

            // tb_Move_work에 새로운 행 입력
            if (tbMove.InsertRow(rw_move, false) == false)
            {
                return false;
            }
            return true;
        }

        #endregion
    }
}
