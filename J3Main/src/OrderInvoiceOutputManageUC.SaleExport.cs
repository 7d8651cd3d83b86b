/*
 * Converts order rows into carrier invoice registrations and, when the AddonZalrenex add-on is on,
 * into sale records. Edi_Cj_Print builds the invoice table through ModDaehanDelivery or
 * ModCjDelivery, then for each row checks the receiver with CheckRcvrInfoYn, gets an invoice
 * number if needed and registers it. Each registered row is passed to ExportToSaleCollect, which
 * groups order details into m_dtTable_Exp under the counter m_iChkExp. ExportToSaleAllMain then
 * writes one sale master per group and one detail per collected row, and records the delivery
 * against the order. m_dtTable_Exp, m_iChkExp and m_sOldMidx are shared across these calls, so
 * Edi_Cj_Print resets them before the loop.
 */
using System;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Printing;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using DevExpress.Data;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Grid;
using DevExpress.XtraPrinting;
using DevExpress.Xpf.Editors;

using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using J3Main.UserControls;

using MjLib;
using MjLib.DB;
using MjWpfControls;
using MjWpfForms;
using MjWpfForms.ZipCode;

namespace J3Main
{    
    //- 엑셀 형식의 데이터포맷의 송장출력 업무 화면
    /// <summary>
    /// OrderInvoiceOutputManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class OrderInvoiceOutputManageUC : MdiChildCommon
    {
        #region Eratoland
        /// <summary>
        /// 송장연동건을 출고주문으로 가져오는 함수
        /// </summary>
        /// <param name="_dtRowMst"></param>
        /// <param name="_destDate"></param>
        /// <param name="_ccode"></param>
        /// <param name="_ocode"></param>
        /// <returns></returns>
        private int ExportToSaleMaster_Valremex(TableBase _dbMst, DataRow _dtRowMst, DateTime _destDate, int _ccode, int _ocode, string _remarks = "")
        {
            // Fills the caller's new master row with the deal date, customer code and ocode, and
            // stamps it as an order export by the logged-in user. It then validates the row as a
            // new record and inserts it. Returns -1 when either step fails, and
            // ExportToSaleAllMain stops its whole run on that value.
            _dtRowMst["dealdate"] = _destDate;
            _dtRowMst["ccode"] = _ccode;
            _dtRowMst["ocode"] = _ocode;

            _dtRowMst["input_type"] = (int)DataInputPath.ORDER_EXPORT;
            _dtRowMst["remarks"] = _remarks;
            _dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowMst["data_updater"] = GVar.LoginUser.UserCode;

            if (!_dbMst.IsValidInput(SaveMode.ADDNEW, _dtRowMst))
            {
                return -1;
            }

            if (!_dbMst.InsertRow(_dtRowMst, true))
            {
                return -1;
            }

            // midx is read back from the same row after InsertRow. The caller passes it to
            // OrderDelivery as the sale master key.
            return (int)_dtRowMst["midx"];
        }


        /// <summary>
        /// 송장연동건 출고주문으로 가져오는 함수
        /// </summary>
        /// <param name="_saleSeq"></param>
        /// <param name="_dtRowSourceDet"></param>
        /// <param name="_dtRowSaleDet"></param>
        /// <param name="_dtRowSaleMst"></param>
        /// <param name="_dbSaleDet"></param>
        /// <param name="_qty"></param>
        /// <param name="_scode"></param>
        /// <param name="_rcode"></param>
        /// <returns></returns>
        private bool ExportToSaleDetail(int _saleSeq, DataRow _dtRowSourceDet, DataRow _dtRowSaleDet, DataRow _dtRowSaleMst, TableBase _dbSaleDet, double _qty, int _scode, DataRow _nRow, int _rcode = 0, int _rccode = 0)
        {
            // Copies the twelve columns shared by the source order detail and the sale detail by
            // name, so both rows must have every one of them. The sale row then gets its own
            // master link, sequence and quantity.
            string[] commonColumns = new string[] { "pcode", "pname", "pnorm", "price", "sup_amt", "vat", "dc", "tot_amt", "tax_type", "box_qty", "pce_qty", "remarks" };
            for (int i = 0; i < commonColumns.Length; i++)
            {
                _dtRowSaleDet[commonColumns[i]] = _dtRowSourceDet[commonColumns[i]];
            }
            _dtRowSaleDet["midx"] = _dtRowSaleMst["midx"];
            _dtRowSaleDet["seq"] = _saleSeq;
            _dtRowSaleDet["qty"] = _qty;

            _dtRowSaleDet["scode"] = _scode;
            // rcode and rccode are written only when AddonWms is on, so without it the defaults
            // passed in are ignored.
            if (GVar.ConfigDB.AddonWms)
            {
                _dtRowSaleDet["rcode"] = _rcode;
                _dtRowSaleDet["rccode"] = _rccode;
            }
            _dtRowSaleDet["gcode"] = fbProject.GetCodeToInt(0);

            _dtRowSaleDet["input_type"] = DataInputPath.ORDER_EXPORT;
            _dtRowSaleDet["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowSaleDet["data_updater"] = GVar.LoginUser.UserCode;

            // In SALE mode, cost_self is looked up for the product and the master's ocode. The
            // cast means _dbSaleDet must be a SaleDetTable here, or an InvalidCastException is
            // thrown.
            if (m_BizMode == BizMode.SALE)
            {
                _dtRowSaleDet["cost_self"] = ((SaleDetTable)_dbSaleDet).selectBuyprice(
                        Int32.Parse(_dtRowSaleDet["pcode"].ToString()),
                        Int32.Parse(_dtRowSaleMst["ocode"].ToString()));
            }
            // Validation failures go to the error table, with the table's own message or a
            // fallback resource text. An insert failure only returns false.
            if (!_dbSaleDet.IsValidInput(SaveMode.ADDNEW, _dtRowSaleDet))
            {
                if (_dbSaleDet.LastInvalidErrMessage != string.Empty)
                {
                    SetErrDataTable(_nRow, "주문번호 :  [" + _nRow["midx"].ToString() + "], 주문상세번호 [" + _nRow["midx"].ToString() + "] - " + _dbSaleDet.LastInvalidErrMessage);
                }
                else
                {
                    SetErrDataTable(_nRow, "주문번호 :  [" + _nRow["midx"].ToString() + "], 주문상세번호 [" + _nRow["midx"].ToString() + "] - " + Properties.Resources.Str03985);
                }
                return false;
            }

            if (!_dbSaleDet.InsertRow(_dtRowSaleDet, _dtRowSaleMst, true, false))
            {
                return false;
            }
            return true;
        }



        /// <summary>
        /// 출고주문으로 가져오는 함수
        /// </summary>
        /// <param name="_saleSeq"></param>
        /// <param name="_dtRowSourceDet"></param>
        /// <param name="_dtRowSaleDet"></param>
        /// <param name="_dtRowSaleMst"></param>
        /// <param name="_dbSaleDet"></param>
        /// <param name="_qty"></param>
        /// <param name="_scode"></param>
        /// <returns></returns>
        private bool ExportToSaleDetail_Valremex(int _saleSeq, DataRow _dtRowSourceDet, DataRow _dtRowSaleDet, DataRow _dtRowSaleMst, TableBase _dbSaleDet, double _qty, int _scode)
        {
            // Reads the customer's vattype for the master's ccode and converts it to a
            // TaxCalculateType through an sbyte cast.
            string sqlComp = string.Format("SELECT vattype FROM customers AS c WHERE c.code = {0}", _dtRowSaleMst["ccode"]);
            TaxCalculateType CompTaxCalType = (TaxCalculateType)Convert.ToSByte(Convert.ToInt32(GVar.Db.ExecuteScalar(sqlComp, false)));

            TaxType IoTaxType = (TaxType)Convert.ToSByte(_dtRowSourceDet["tax_type"]);
            TaxType IblTaxType = IoTaxType;
            // Example: a customer calculated as ZERO_TAX ordering a NORMAL_TAX line gets the line
            // stored as ZERO_TAX. The recalculation below still receives the original IoTaxType
            // together with the customer's calculation type.
            if (CompTaxCalType == TaxCalculateType.ZERO_TAX && IoTaxType == TaxType.NORMAL_TAX) //판매처[면세] and 주문[과세]
            {
                IblTaxType = TaxType.ZERO_TAX;//=>[면세]
            }

            // Fourteen columns are copied by name from the row built in ExportToSaleCollect. Most
            // keep their values, but some are replaced right after copying.
            string[] commonColumns = new string[] { "pcode", "pname", "pnorm", "price", "sup_amt", "vat", "dc", "tot_amt", "tax_type", "box_qty", "pce_qty", "remarks", "pricetype", "unit_det" };
            for (int i = 0; i < commonColumns.Length; i++)
            {
                _dtRowSaleDet[commonColumns[i]] = _dtRowSourceDet[commonColumns[i]];

                // A DBNull pricetype prints as an empty string, so it is stored as "" instead of
                // DBNull.
                if (commonColumns[i] == "pricetype" && string.IsNullOrEmpty(_dtRowSourceDet[commonColumns[i]].ToString()))
                {
                    _dtRowSaleDet[commonColumns[i]] = "";
                }
                // The collected row carries both master and detail remarks, so the detail's own
                // text comes from the detail_remarks alias.
                if (commonColumns[i] == "remarks")
                {
                    _dtRowSaleDet[commonColumns[i]] = _dtRowSourceDet["detail_remarks"];
                }
            }
            // These direct casts need non-null double and int values. DBNull in any of these
            // columns throws InvalidCastException.
            double supAmt = (double)_dtRowSourceDet["sup_amt"];
            double vat = (double)_dtRowSourceDet["vat"];
            double dc = (double)_dtRowSourceDet["dc"];
            double totAmt = (double)_dtRowSourceDet["tot_amt"];
            double boxQty = (double)_dtRowSourceDet["box_qty"];
            double bowlQty = (double)_dtRowSourceDet["bowl_qty"];
            double pceQty = (double)_dtRowSourceDet["pce_qty"];
            double Qty = (double)_dtRowSourceDet["qty"];
            int boxPack = (int)_dtRowSourceDet["packqty"];
            int bowlPack = (int)_dtRowSourceDet["bowlpackqty"];

            // Amounts are recalculated only when the exported quantity differs from the order
            // line's quantity, as happens when part of the line was already shipped. Otherwise the
            // copied amounts stay as they are.
            if (Qty != _qty)
            {
                double dbPrice = (double)_dtRowSourceDet["price"];
                double dbAmt = 0;
                // With box pricing, _qty is split into boxes, bowls and pieces by the pack sizes.
                // Boxes use box_price. Bowls are priced as bowlPack pieces each at the unit price,
                // and loose pieces at the unit price.
                if (GVar.ConfigDB.AddonBoxPrice)
                {
                    double dbBoxPrice = (double)_dtRowSourceDet["box_price"];
                    double boxAmt = 0, bowlAmt = 0, pceAmt = 0;
                    GMod.CalculateQtyToBox(_qty, boxPack, bowlPack, out boxQty, out bowlQty, out pceQty);
                    boxAmt = boxQty * dbBoxPrice;
                    bowlAmt = bowlPack * bowlQty * dbPrice;
                    pceAmt = pceQty * dbPrice;

                    dbAmt = boxAmt + bowlAmt + pceAmt;
                }
                else
                {
                    // Without box pricing, each unit count is scaled by _qty / Qty. Example: Qty
                    // 10, box_qty 2, _qty 4 gives Math.Round(0.8) = 1 box, and the amount is price
                    // × 4. Math.Round rounds halves to even, so 2.5 becomes 2.
                    boxQty = Math.Round(((double)_dtRowSourceDet["box_qty"] / Qty) * _qty);
                    bowlQty = Math.Round(((double)_dtRowSourceDet["bowl_qty"] / Qty) * _qty);
                    pceQty = Math.Round(((double)_dtRowSourceDet["pce_qty"] / Qty) * _qty);
                    dbAmt = dbPrice * _qty;
                }
                // The discount is scaled the same way. Example: dc 100 on Qty 10 exporting 4 gives
                // 40. GetAmtVatTot then derives supply amount, VAT and total from the new amount,
                // replacing the copied values.
                dc = Math.Round(((double)_dtRowSourceDet["dc"] / Qty) * _qty);
                FnPrice.GetAmtVatTot(dbAmt, IoTaxType, CompTaxCalType, out supAmt, out vat, out totAmt, dc, m_BizMode);
            }

            // These assignments overwrite the copied columns with the derived quantities and
            // amounts and the adjusted tax type.
            _dtRowSaleDet["midx"] = _dtRowSaleMst["midx"];
            _dtRowSaleDet["seq"] = _saleSeq;
            _dtRowSaleDet["tax_type"] = IblTaxType;
            _dtRowSaleDet["qty"] = _qty;
            _dtRowSaleDet["sup_amt"] = supAmt;
            _dtRowSaleDet["vat"] = vat;
            _dtRowSaleDet["dc"] = dc;
            _dtRowSaleDet["tot_amt"] = totAmt;
            _dtRowSaleDet["box_qty"] = boxQty;
            _dtRowSaleDet["bowl_qty"] = bowlQty;
            _dtRowSaleDet["pce_qty"] = pceQty;

            _dtRowSaleDet["scode"] = _scode;

            _dtRowSaleDet["charge_code"] = GVar.LoginUser.UserCode;

            _dtRowSaleDet["gcode"] = fbProject.GetCodeToInt(0);

            _dtRowSaleDet["input_type"] = DataInputPath.ORDER_EXPORT;
            _dtRowSaleDet["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowSaleDet["data_updater"] = GVar.LoginUser.UserCode;

            if (m_BizMode == BizMode.SALE)
            {
                // Uses its own SaleDetTable instance for the cost lookup, taking pcode from the
                // source row.
                SaleDetTable dbSaleDet = new SaleDetTable(GVar.Db, BizMode.SALE);
                _dtRowSaleDet["cost_self"] = dbSaleDet.selectBuyprice(
                        Convert.ToInt32(_dtRowSourceDet["pcode"]),
                        Convert.ToInt32(_dtRowSaleMst["ocode"]));
            }

            // Shipping fields are copied from the invoice columns, renamed by the aliases in
            // ExportToSaleCollect. con_caltype can be written only because ExportToSaleAllMain
            // adds that column to the detail table.
            if (GVar.ConfigDB.AddonZalrenex && m_BizMode == BizMode.SALE)
            {
                _dtRowSaleDet["consignee_name"] = _dtRowSourceDet["consignee"];
                _dtRowSaleDet["tracking_number"] = _dtRowSourceDet["tracking_num"];
                _dtRowSaleDet["consignee_zipcode"] = _dtRowSourceDet["con_zipcode"];
                _dtRowSaleDet["consignee_addr_m"] = _dtRowSourceDet["con_addr"];
                _dtRowSaleDet["consignee_telno"] = _dtRowSourceDet["con_phone1"];
                _dtRowSaleDet["consignee_hpno"] = _dtRowSourceDet["con_phone2"];
                _dtRowSaleDet["transport_msg"] = _dtRowSourceDet["con_remarks"];
                _dtRowSaleDet["con_caltype"] = _dtRowSourceDet["con_caltype"];
                // When the source has no shipper, the sender is taken from the customer record.
                // The address is addr_m and addr_d joined by one space.
                if (string.IsNullOrEmpty(_dtRowSourceDet["shipper"].ToString()))
                {
                    string sql = "";
                    sql = "SELECT * FROM customers WHERE code = " + _dtRowSaleMst["ccode"]?.ToString();
                    DataRow row = GVar.Db.GetDataRow(sql);
                    _dtRowSaleDet["shipper"] = row["comp_name"].ToString();
                    _dtRowSaleDet["ship_addr"] = row["addr_m"].ToString() + " " + row["addr_d"].ToString();
                    _dtRowSaleDet["ship_phone"] = row["telno"].ToString();
                }
                else
                {
                    _dtRowSaleDet["shipper"] = _dtRowSourceDet["shipper"];
                    _dtRowSaleDet["ship_addr"] = _dtRowSourceDet["ship_addr"];
                    _dtRowSaleDet["ship_phone"] = _dtRowSourceDet["ship_phone"];
                }
            }

            // Unlike ExportToSaleDetail, failures here are not logged. The caller closes its
            // progress dialog and stops.
            if (!_dbSaleDet.IsValidInput(SaveMode.ADDNEW, _dtRowSaleDet))
            {
                return false;
            }

            if (!_dbSaleDet.InsertRow(_dtRowSaleDet, _dtRowSaleMst, true, false))
            {
                return false;
            }
            return true;
        }
        #endregion



        private void chkShowRectangle_Click(object sender, RoutedEventArgs e)
        {
            // Stores the check state in m_cfgForm under the control's name.
            m_cfgForm.SetValue(chkShowRectangle.Name, chkShowRectangle.IsChecked.ToString());
            // Checked: single-row selection, and a click outside the check box selector drops the
            // selection. Unchecked: multiple rows can be selected, and such a click keeps the
            // selection.
            if (chkShowRectangle.IsChecked == true)
            {
                dataGrid1.SelectionMode = MultiSelectMode.Row;
                dataview.RetainSelectionOnClickOutsideCheckBoxSelector = false;
            }
            else
            {
                dataGrid1.SelectionMode = MultiSelectMode.MultipleRow;
                dataview.RetainSelectionOnClickOutsideCheckBoxSelector = true;
            }
        }

        private void btnOutTypeAll_Click(object sender, RoutedEventArgs e)
        {
            // Only sets the three check boxes and does not run a query.
            chkOutType1.IsChecked = true;
            chkOutType2.IsChecked = true;
            chkOutType3.IsChecked = true;
        }

        private void cmbOrdState_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // RemovedItems is empty when nothing was deselected, as on the first selection. Only a
            // change from an earlier value runs the query.
            if (e.RemovedItems.Count == 0)
            {
                return;
            }
            ControlsUtil.PerformClick(btnQuery);
        }

        private void Edi_Cj_Print(DataTable _dtTable, DataTable _dtOrderTable)
        {
            int i = 0;
            DataTable hDt; bool bRet = false; string sMessage = string.Empty;
            string sInvcNo = string.Empty, sErrMsg = string.Empty;
            m_dtTable_Cj_Base = null;
            // The invc_no = -1 filter serves to load the cj_invoice column layout into
            // m_dtTable_Cj_Base.
            m_dtTable_Cj_Base = GVar.Db.GetDataTable("SELECT * FROM cj_invoice WHERE invc_no = -1", true, false);
            

            GVar.ConfigDB.GetValue("송장접수일자", "");
            // Clears the error table so ShowErrDataTable reports only this run's errors.
            m_dtTable_Err.Clear();

            //- wait dialog 시작
            WaitDialog WD = new WaitDialog(this.Owner, "송장출력자료 생성중...");

            if (GVar.ConfigDB.AddonZalrenex)
            {
                // Resets the state shared with ExportToSaleCollect. m_iChkExp starts at -1 so the
                // first order becomes group 0, and the empty m_sOldMidx makes the first orderNo
                // count as a change.
                m_dtTable_Exp = null;
                m_iChkExp = -1;
                m_sOldMidx = string.Empty;

                DataView dv = _dtTable.DefaultView;
                // Index 0 sorts by order date, anything else by delivery date, then by order and
                // line. ToTable copies the rows in that order, which keeps the lines of one order
                // next to each other.
                if (cmbType.SelectedIndex == 0)
                {
                    dv.Sort = "orddate, midx, seq, consignee_addr_m, ship_addr";
                }
                else
                {
                    dv.Sort = "deliverydate, midx, seq, consignee_addr_m, ship_addr";
                }

                _dtTable = dv.ToTable();

                //대한 송장처리
                bRet = ModDaehanDelivery.Daehan_DeliveryTrans_Ord_Total(_dtTable, _dtOrderTable, m_dtTable_CjKey.Rows[0], out hDt, false, false);
            }
            else
            {
                // Both branches use the first row of m_dtTable_CjKey, so that table must hold at
                // least one row.
                bRet = ModCjDelivery.Cj_DeliveryTrans_Ord_Total(_dtTable, _dtOrderTable, m_dtTable_CjKey.Rows[0], out hDt, false, false);
            }


            //- wait dialog 종료
            WD.Close();

            if (bRet)
            {
                if (hDt == null) { }
                else
                {
                    m_sPrintinvoice = string.Empty;

                    //- 처리대상 건수
                    double iCount = double.Parse(hDt.Rows.Count.ToString());
                    double iCountSuccess = 0;



                    //- 프로그래스바 시작
                    ProgressDialog PDlg = new ProgressDialog();
                    PDlg.Show(this.Owner, "송장출력[EDI연동]중...", iCount);

                    for (i = 0; i < hDt.Rows.Count; i++)
                    {
                        DataRow hDr = hDt.Rows[i];

                        sMessage = string.Empty;
                        // A row with incomplete receiver data is logged and skipped, so it counts
                        // against success.
                        if (!CheckRcvrInfoYn(hDr, out sMessage))
                        {
                            SetErrDataTable(hDr, sMessage);
                            continue;
                        }

                        //- CJ택배사로 부터 송장번호를 부여받지 않은 경우
                        if (hDr["INVC_NO"].ToString() == "")
                        {
                            sInvcNo = string.Empty;
                            // A new number is requested with the custid from m_dtTable_CjKey. An
                            // empty reply leaves INVC_NO empty, which the next check treats as
                            // fatal.
                            sInvcNo = ModCjDelivery.GetReqInvcNo(m_dtTable_CjKey.Rows[0]["custid"].ToString());
                            if (sInvcNo != "")
                            {
                                hDr["INVC_NO"] = sInvcNo;
                                hDr.AcceptChanges();
                            }
                        }

                        if (hDr["INVC_NO"].ToString() == "")
                        {
                            System.Windows.MessageBox.Show("CJ택배사로 부터 송장번호를 부여받지 못하였습니다\n\n확인 후 다시 시도하여 주십시오.", "확인");
                            PDlg.Close();
                            // Returning here skips the summary and the automatic print. Rows
                            // already registered in this run stay registered and are converted
                            // to sale records first.
                            if (GVar.ConfigDB.AddonZalrenex)
                            {
                                ExportToSaleAllMain();
                            }
                            return;
                        }

                        // The state decides the branch. 0 is registered now, 1 is reported as
                        // already sent, and any other value is reported as already cancelled.
                        hDr["state"] = ModCjDelivery.GetInvoiceState(hDr["INVC_NO"].ToString());
                        hDr.AcceptChanges();
                        sErrMsg = string.Empty;
                        if (int.Parse(hDr["state"].ToString()) == 0)
                        {
                            if (ModCjDelivery.TransRegBook(m_dtTable_CjKey.Rows[0]["custid"].ToString(), hDr, out sErrMsg, false))
                            {
                                // Collects registered invoice numbers as a quoted, comma-separated
                                // list. Example: 111 then 222 gives '111', '222'.
                                if (m_sPrintinvoice == "")
                                {
                                    m_sPrintinvoice = "'" + hDr["INVC_NO"].ToString() + "'";
                                }
                                else
                                {
                                    m_sPrintinvoice += ", '" + hDr["INVC_NO"].ToString() + "'";
                                }
                                // Sets the local row to the sent state once registration succeeds.
                                hDr["state"] = 1;
                                hDr.AcceptChanges();
                                

                                Edi_Cj_After(hDr);
                                if (GVar.ConfigDB.AddonZalrenex)
                                {
                                    ExportToSaleCollect(hDr);
                                }

                                iCountSuccess++;
                            }
                            else //순번배차 & 코드품절
                            {
                                SetErrDataTable(hDr, sErrMsg);
                            }
                        }
                        else
                        {
                            if (int.Parse(hDr["state"].ToString()) == 1)
                            {
                                sErrMsg = "해당송장번호 : [" + hDr["INVC_NO"].ToString() + "]는 이미 EDI전송완료된 상태입니다.";
                            }
                            else
                            {
                                sErrMsg = "해당송장번호 : [" + hDr["INVC_NO"].ToString() + "]는 이미 EDI전송취소가 된 상태입니다.";
                            }

                            SetErrDataTable(hDr, sErrMsg);
                            continue;
                            
                        }
                    }


                    //- 프로그래스바 종료
                    PDlg.Close();

                    // Runs after all rows are processed, so every group collected by
                    // ExportToSaleCollect becomes sale records in one pass.
                    if (GVar.ConfigDB.AddonZalrenex)
                    {
                        //총합본 송장
                        ExportToSaleAllMain();
                    }


                    //- 처리결과 메시지
                    if (iCount == iCountSuccess)
                    {
                        FloatMsg.Show("※ 처리대상 " + iCount.ToString() + "건 중 " + iCountSuccess.ToString() + "건 성공", this, false, 1000);
                        //- 2014.04.28 송장출력후 포커스 이동
                        this.dataGrid1.Focus();
                    }
                    else
                    {
                        ShowErrDataTable("※ 처리대상 " + iCount.ToString() + "건 중 " + iCountSuccess.ToString() + "건 성공");
                    }

                    //- 자동
                    if (iCountSuccess > 0 && m_bAutoInvoicePrint)
                    {
                        // The removed clause keeps only lines whose shipped total is below the
                        // ordered quantity, or zero-quantity lines. It is stripped only while
                        // CjInvoicePrint runs, then m_sSQL is restored. Replace changes nothing
                        // unless the text matches exactly.
                        string sOld = m_sSQL;
                        m_sSQL = m_sSQL.Replace("AND (ABS(d.qty) > ABS(d.out_tot_qty) OR d.qty = 0)", "");
                        CjInvoicePrint();
                        m_sSQL = sOld;
                    }



                    // Shows the collected sale rows in a modal report, then drops them so a later
                    // run starts empty.
                    if (m_dtTable_Exp != null)
                    {
                        CallaVel.OrderInvoiceExportReportUC form = new CallaVel.OrderInvoiceExportReportUC(m_dtTable_Exp);
                        form.ShowDialog();
                    }
                    m_dtTable_Exp = null;
                }
            }
            else
            {
                System.Windows.MessageBox.Show("송장출력정보가 생성되지 않았습니다.\n확인 후 다시 시도하여 주십시오.", "확인");
                return;
            }

        }

        private void ExportToSaleCollect(DataRow _dtRow)
        {
            string sSQL = string.Empty;

            // Starts a new group only when orderNo differs from the previous row's. Example:
            // orders 10, 10, 12 get groups 0, 0, 1, and a later 10 after 12 would get group 2.
            if (m_sOldMidx != _dtRow["orderNo"].ToString())
            {
                m_iChkExp++;
                m_sOldMidx = _dtRow["orderNo"].ToString();
            }

            // detail_sno_temp holds the detail sequence numbers separated by semicolons. Example:
            // "1;3" runs the query below twice, for seq 1 and seq 3.
            string[] sSeqs = _dtRow["detail_sno_temp"].ToString().Split(';');
            if (sSeqs.Length != 0)
            {
                for (int i = 0; i < sSeqs.Length; i++)
                {
                    // The current group number is selected as column no, which ExportToSaleAllMain
                    // filters on. The aliases keep the detail and invoice remarks and the invoice
                    // caltype apart from the columns selected with m.*, d.* and i.*.
                    sSQL = string.Format("SELECT {0} AS no, c.comp_name, m.*, d.*, i.*, d.remarks AS detail_remarks, i.remarks AS con_remarks, i.caltype AS con_caltype, p.packqty, p.bowlpackqty, 0 AS jqty, 0 AS soldout_yn", m_iChkExp);
                    sSQL += ", m.remarks as mst_remarks";
                    sSQL += ", p.set_yn";
                    sSQL += string.Format(" FROM sale_ord_m AS m");
                    sSQL += string.Format(" INNER JOIN sale_ord_d AS d ON m.midx = d.midx");
                    sSQL += string.Format(" INNER JOIN sale_ord_d_invoice AS i ON d.midx = i.sdmidx AND i.sdseq = d.seq");
                    sSQL += string.Format(" INNER JOIN product_m AS p ON p.code = d.pcode");
                    sSQL += string.Format(" INNER JOIN customers AS c ON m.ccode = c.code");
                    sSQL += string.Format(" WHERE m.midx = {0} AND d.seq = {1}", _dtRow["orderNo"].ToString(), sSeqs[i].ToString());

                    // The first query also creates m_dtTable_Exp with its schema. Later results
                    // are copied into new rows by column position, which works because every query
                    // has the same SELECT list.
                    if (m_dtTable_Exp == null)
                    {
                        m_dtTable_Exp = GVar.Db.GetDataTable(sSQL, true, false);
                    }
                    else
                    {
                        DataRow _nRow = m_dtTable_Exp.NewRow();
                        DataRow Sales = GVar.Db.GetDataRow(sSQL);
                        for (int d = 0; d < _nRow.ItemArray.Length; d++)
                        {
                            _nRow[d] = Sales[d];
                        }

                        m_dtTable_Exp.Rows.Add(_nRow);
                    }


                }
            }

        }

        private void ExportToSaleAllMain()
        {
            ProgressDialog PDlg = new ProgressDialog();
            // Shows a progress dialog for the collected groups.
            PDlg.Show(this.Owner, Properties.Resources.Str04348, m_iChkExp);

            // Processes groups 0 through m_iChkExp. If nothing was collected, m_iChkExp is still
            // -1 and the loop body never runs, so the null m_dtTable_Exp is not read.
            for (int i = 0; i <= m_iChkExp; i++)
            {
                // Every sale master gets today's date and the logged-in user's storehouse code.
                DateTime dtDealDate = DateTime.Today;
                bool _HeadAdd = true;
                int iScode = GVar.LoginUser.StoreHouseCode;
                // All rows of a group come from one order master, so MIN returns that order's
                // ccode and ocode.
                int iCcode = Convert.ToInt32(m_dtTable_Exp.Compute("MIN(ccode)", string.Format("no = {0}", i)));
                int iOcode = Convert.ToInt32(m_dtTable_Exp.Compute("MIN(ocode)", string.Format("no = {0}", i)));
                int iSaleMidx = -1;
                int iSaleSeqStart = 1;


                DataRow iSaleMstRow = null;
                if (_HeadAdd)
                {
                    TableBase dbSaleMst = null;
                    dbSaleMst = new SaleMstTable(GVar.Db, m_BizMode);
                    DataTable dtSaleMst = null;

                    if (iSaleMstRow == null)
                    {
                        string sRemarks = string.Empty;
                        // The master remarks come from the first row of the group.
                        DataRow[] CHK = m_dtTable_Exp.Select("no = " + i.ToString());
                        if (CHK.Length != 0)
                        {
                            sRemarks = CHK[0]["mst_remarks"].ToString();
                        }
                        dtSaleMst = GVar.Db.GetEmptyDataTable(dbSaleMst.TableName);
                        iSaleMstRow = dbSaleMst.GetNewRow(dtSaleMst);
                        // A failed master stops the whole run. Groups already written earlier are
                        // not undone here.
                        iSaleMidx = ExportToSaleMaster_Valremex(dbSaleMst, iSaleMstRow, dtDealDate, iCcode, iOcode, sRemarks);
                        if (iSaleMidx == -1)
                        {
                            PDlg.Close();
                            return;
                        }
                    }
                }




                //출고주문 상세
                TableBase dbSaleDet = null;
                DataTable dtSaleDet = null;

                int iSaleSeq = -1;
                if (_HeadAdd)
                {
                    dbSaleDet = new SaleDetTable(GVar.Db, m_BizMode);
                    dtSaleDet = GVar.Db.GetEmptyDataTable(dbSaleDet.TableName);
                    if (GVar.ConfigDB.AddonZalrenex && m_BizMode == BizMode.SALE)
                    {
                        // con_caltype is not part of the sale detail table, so it is added here so
                        // that ExportToSaleDetail_Valremex can write the value to the row.
                        dtSaleDet.Columns.Add("con_caltype");
                    }
                }

                // The row count from COUNT matches the number of rows Select returns for the same
                // group.
                int iRowCount = Convert.ToInt32(m_dtTable_Exp.Compute("COUNT(no)", string.Format("no = {0}", i)));
                DataRow[] dtRows = m_dtTable_Exp.Select("no = " + i.ToString());
                for (int rowIndex = 0; rowIndex < iRowCount; rowIndex++)
                {
                    DataRow _ioRow = null;
                    DataRow _iblRow = null;
                    TableBase _iblTable = null;

                    // Exports only the quantity not yet shipped. Example: ordered 10 with 4
                    // already out gives 6, and ExportToSaleDetail_Valremex then rescales the
                    // amounts because 6 differs from 10.
                    double qty = (double)dtRows[rowIndex]["qty"] - (double)dtRows[rowIndex]["out_tot_qty"];

                    //#. 주문상세 가져오기
                    _ioRow = dtRows[rowIndex];

                    //- 주문 상세 데이터 넣기
                    if (_HeadAdd)
                    {
                        // Sale detail sequences start at 1 in the group's row order.
                        iSaleSeq = rowIndex + iSaleSeqStart;
                        _iblRow = dbSaleDet.GetNewRow(dtSaleDet);
                        _iblTable = dbSaleDet;
                        if (!ExportToSaleDetail_Valremex(iSaleSeq, _ioRow, _iblRow, iSaleMstRow, _iblTable, qty, iScode))
                        {
                            PDlg.Close();
                            return;
                        }
                    }

                    DataRow SeqRow = _ioRow;
                    // Records the delivery of qty against the order line and links it to the new
                    // sale master and sequence. A result of zero or less stops the run.
                    if (m_dbDet.OrderDelivery(SeqRow, qty, OrderProceedType.Delivery, dtDealDate, string.Empty, iSaleMidx, iSaleSeq, false, true) <= 0)
                    {
                        PDlg.Close();
                        return;
                    }
                }

                PDlg.Increase();
            }
            PDlg.Close();
        }
        #region 인수증 확인



        /// <summary>
        /// 인수증 확인시 EDI혹은 Direct출력되기 전에 날라가는 함수
        /// </summary>
        /// <param name="_nRow"></param>
        /// <param name="_sErrMsg"></param>
        /// <returns></returns>
        private bool CheckRcvrInfoYn(DataRow _nRow, out string _sErrMsg)
        {
            // Checks run in a fixed order, and the first one that fails sets the message and
            // returns false.
            _sErrMsg = string.Empty;

            if (_nRow["RCVR_NM"].ToString() == "")
            {
                _sErrMsg = "수화인명은 필수입니다.";
                return false;
            }

            // All three phone parts must be non-empty.
            if (_nRow["RCVR_TEL_NO1"].ToString() == "" || _nRow["RCVR_TEL_NO2"].ToString() == "" || _nRow["RCVR_TEL_NO3"].ToString() == "")
            {
                _sErrMsg = "수화인 전화번호는 필수입니다. 전화번호여부 및 형식을 확인하시길 바랍니다.";
                return false;
            }

            if (_nRow["RCVR_ZIP_NO"].ToString() == "")
            {
                _sErrMsg = "수화인 우편번호는 필수입니다.";
                return false;
            }

            if (_nRow["RCVR_ADDR"].ToString() == "")
            {
                _sErrMsg = "수화인 기본주소는 필수입니다.";
                return false;
            }

            // The detail address is not required when the AddonZalrenex add-on is on.
            if (_nRow["RCVR_DETAIL_ADDR"].ToString() == "" && !GVar.ConfigDB.AddonZalrenex) //zalrenex 는 체크하지 않음
            {
                _sErrMsg = "수화인 상세주소는 필수입니다.";
                return false;
            }
            
            // Only the value "0" fails this check, so an empty or any other value passes.
            if (_nRow["reqaddryn"].ToString() == "0")
            {
                _sErrMsg = "수화인 주소가 잘못되었거나 해당 주소로 올바른 행정구역을 찾을수 없습니다.";
                return false;
            }

            return true;
        }
        #endregion

    }
}
