/*
 * Fulfils ("completes delivery of") outstanding order detail rows and can also turn them into a
 * new or existing sales voucher. ExportToSaleAllMain runs the sequence. It checks authority,
 * loaded data and add-on rules, picks rows by filter or grid selection, and checks the credit
 * limit. It then shows the delivery dialog, confirms the grid matches the database, and gets a
 * voucher master from GetSaleSameConditions or ExportToSaleMaster. Each row then goes through
 * ExportToSaleDetail and m_dbDet.OrderDelivery, and the order state is updated at the end. All
 * steps share m_dtTableDet, m_dtRowMst, m_dtRowCust, the form's lookup fields and the GVar
 * configuration flags.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Data;
using DevExpress.Xpf.Grid;
using MjLib;
using J3Main.DbObject;
using MjWpfForms;
using MjWpfControls;
using J3Main.Modules;
using J3Main.UserControls;
using DevExpress.Xpf.Bars;
using System.Speech.Synthesis;


namespace J3Main
{
    public partial class SaleOrderSaveUC : MdiChildCommon
    {
        //-------------------------------------------------------------------------------
        // 전체 완납처리
        // 해당 주문서 상세를 완납처리하고
        // 해당 상세를 전표로 등록한다.
        //-------------------------------------------------------------------------------
        private int ExportToSaleAllMain(bool isExportSelRows)
        {
            // Set when the return check skips a row, so that one warning is shown after the loop
            // instead of one per skipped row.
            bool doHold = false;
            // 하자보수서 포함...
            if (!GVar.Auth.CheckAuth("SaleOrder_ExpAll", m_bizMode.ToString(), AuthorityType.VIEW_OR_USE, false, true, true)) return ConfigValue.MDICHILD_RESULT_CANCEL;

            // MasterIndex equal to DB_DEFAULT_ID means no saved order is loaded. A detail table
            // with at most one row is treated as having nothing to export.
            if (MasterIndex == ConfigValue.DB_DEFAULT_ID || m_dtTableDet.Rows.Count <= 1)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04359);
                return ConfigValue.MDICHILD_RESULT_CANCEL;
            }

            // When both add-ons are on, a sale-mode export stops if the customer-row document
            // check fails. No message is shown here, so any message comes from that check.
            if (GVar.ConfigDB.AddonModuSign && GVar.ConfigDB.AddonBrinelix1937Yn)
            {
                if (m_bizMode == BizMode.SALE)
                {
                    if (!CustomersTable.CheckModuSignDoc(m_dtRowCust))
                    {
                        return ConfigValue.MDICHILD_RESULT_CANCEL;
                    }
                }
            }
            // A delivery employee name with no resolved code means the name was typed but never
            // picked. The export is refused because ExportToSaleDetail would write that field's
            // code as charge_code.
            if (GVar.ConfigDB.AddonWeblink && this.fbEmployee_Delivery.Text != "" && this.fbEmployee_Delivery.Code == "")
            {
                MsgBox.ShowInformation(Properties.Resources.Str04358);
                return ConfigValue.MDICHILD_RESULT_CANCEL;
            }

            // 거래매출이면 "일괄완납" 할때 한도액 초과 체크 처리
            double allsale = 0;

            // Rows to fulfil, in processing order. They come either from a filter over every
            // detail row or from the grid selection.
            DataRow[] drExportAll;

            if (!isExportSelRows)
            {
                // 만족하는 조건의 detail 만 가져온다. => buid select condition
                // 수량0개완납처리 사용안함인 경우 out_zero_qty = 0 으로 처리
                string filter = string.Empty;
                // With the zero-quantity option on, rows with qty 0 that were never zero-fulfilled
                // also qualify. In both filters a row qualifies if it still has a positive
                // remainder, or if it is a return line not yet fully returned. Example: qty -5
                // with out_tot_qty -2 passes because -5 < -2.
                if (m_cfgForm.GetValue("수량0개완납처리", "False").ToUpper() == "TRUE")
                {
                    filter = "(remainder_qty > 0) OR (qty < 0 AND  qty < out_tot_qty) OR (qty = 0 AND out_zero_qty = 0)";
                }
                else
                    filter = "(remainder_qty > 0) OR (qty < 0 AND  qty < out_tot_qty)";
                
                // Sorting by seq makes the voucher detail sequence follow the order detail order.
                string sort = "seq";
                //------------------------------------------------------------------------
                drExportAll = m_dtTableDet.Select(filter, sort);

                // No row still has anything to deliver or return.
                if (drExportAll.Length == 0)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str04297);
                    return ConfigValue.MDICHILD_RESULT_CANCEL;
                }
                if (m_bizMode == BizMode.SALE)
                {
                    // The credit-limit total uses each row's full tot_amt, not the value of its
                    // remaining quantity. A row worth 10000 that is half delivered still adds
                    // 10000.
                    allsale = (double)m_dtTableDet.Compute("SUM(tot_amt)", filter);
                }
            }
            else
            {
                // 현재 선택된 Focused Row 위치 변경하여 버그 방지
                int nListIndex = dataGrid1.GetRowHandleByListIndex(m_dtTableDet.Rows.Count - 1);
                // The row handle for the last list index is deselected, and UnSelectEmptyRows
                // drops blank rows, so neither can reach drExportAll.
                dataGrid1.UnselectItem(nListIndex);
                m_dbDet.UnSelectEmptyRows(m_dtTableDet, dataGrid1);

                if (dataGrid1.SelectedItems.Count == 0)
                {
                    // The selection path needs at least one real row selected.
                    MsgBox.ShowInformation(Properties.Resources.Str11091);
                    return ConfigValue.MDICHILD_RESULT_CANCEL;
                }

                // 2017-06-22 강제 반품,  아직 qty값만 반영되고 remainder는 적용 안되어 있기 때문에 수량으로
                // 이미 반품 적용된 행이 있으면 완납 불가능하도록 막는다.
                foreach (DataRowView drv in dataGrid1.SelectedItems)
                {
                    // Rejects rows with nothing remaining, and positive-quantity rows whose
                    // remainder has gone negative. Example: qty 5 with remainder_qty -1 is
                    // refused, while qty -3 with remainder -3 passes.
                    if ((double)drv["remainder_qty"] == 0 || ((double)drv["remainder_qty"] < 0 && (double)drv["qty"] > 0))
                    {
                        int rowIndex = m_dtTableDet.Rows.IndexOf(drv.Row);
                        // Focuses the offending row before the message so the user can see which
                        // line blocked the export.
                        tableView1.FocusedRowHandle = dataGrid1.GetRowHandleByListIndex(rowIndex);
                        MsgBox.ShowInformation(Properties.Resources.Str06778);
                        return ConfigValue.MDICHILD_RESULT_CANCEL;
                    }
                }

                // No seq sort is applied here; rows keep the grid's selection order.
                drExportAll = dataGrid1.SelectedItems.Cast<DataRowView>().Select(dr => dr.Row).ToArray();

                if (m_bizMode == BizMode.SALE)
                {
                    foreach (System.Data.DataRowView drvExport in dataGrid1.SelectedItems)
                    {
                        // Same full-amount rule as the filter path, summed over the selected rows
                        // only.
                        allsale += (double)drvExport["tot_amt"];
                    }
                }
            }

            // 거래매출인 경우 한도액 체크 위함
            if (m_bizMode == BizMode.SALE)
            {
                // 거래매출이고 완납과 매출전환이 체크되어 있으면 
                if (CustomersTable.IsOverCreditLimit(GVar.Db, fbCustomer.GetCodeToInt(),allsale))
                {
                    // IsOverCreditLimit receives the customer code and the summed amount. When it
                    // returns true the export stops without a message from this method.
                    return ConfigValue.MDICHILD_RESULT_CANCEL;
                }
            }

            //2020-07-16 : 완납처리설정시 관할창고 수정가능설정을 할 수 있어야함(리포트처럼)
            bool bAreaScodeusing = true;
            // The user config key is "OrderLIstReportUC_" plus the biz mode. When the option is
            // on, each row's own scode replaces the dialog's storehouse inside the loop.
            if (GMod.GetUserConfig("OrderLIstReportUC_" + m_bizMode.ToString()).GetValue("완납시관할창고사용", "False").ToUpper() == "TRUE")
            {
                bAreaScodeusing = true;
            }
            else
            {
                bAreaScodeusing = false;
            }

            //------------------------------------------------------------------------
            SaleOrderSaveDeliveryAllDialog dlg = new SaleOrderSaveDeliveryAllDialog(m_bizMode, m_dtRowMst, fbEmployee.GetCodeToInt().ToString(), fbEmployee.Text, isExportSelRows);
            // Owner is the parent window, so the modal dialog stays above it.
            dlg.Owner = this.Owner;
            // Passes the per-row storehouse option so the dialog can reflect that the row
            // storehouse will win.
            dlg.m_bUseCustScode = bAreaScodeusing;
            // Anything other than a true result, including closing the window, cancels before any
            // database change.
            if (dlg.ShowDialog() != true) return ConfigValue.MDICHILD_RESULT_CANCEL;

            // The chosen date becomes the fulfilment date for every row and the dealdate of any
            // new or reused voucher master.
            DateTime exportDate = dlg.ResultDate;
            // When false, only the order rows are fulfilled: no voucher master or detail is
            // created, and the voucher indexes stay -1.
            bool exportToSale = dlg.ResultIsExportSale;
            bool jumpMode = dlg.ResultJumpToSale;
            int scode = dlg.ResultStorehouseCode;
            // ------------------------------------WMS ------------------WMS
            int iRcode = 0;
            int iRCcode = 0;
            if (GVar.ConfigDB.AddonWms)
            {
                iRcode = dlg.ResultRcodeCode;
                iRCcode = dlg.ResultRCcodeCode;

            }
            // ------------------------------------WMS ------------------WMS

            int charge_empAll = dlg.ResultEmp;


            // The second charge employee is only filled under the add-on. ExportToSaleDetail reads
            // both employee values only under that same flag.
            int charge_empAll_Cp = 0;

            if (GVar.ConfigDB.AddonCp2201Yn)
            {
                charge_empAll = dlg.ResultEmp;
                charge_empAll_Cp = dlg.ResultEmp_Cp;
            }

            // Stays -1 when no voucher is created. It is also what OrderDelivery receives and what
            // the method returns on success.
            int newSaleMastIndex = -1;
            int newSaleDetSeq = -1;

            // The print type is passed to every detail row and written only under the same add-on.
            int hpfprinttype = 0;
            if (GVar.ConfigDB.AddonBrinelix1937Yn)
            {
                hpfprinttype = dlg.ResultBrinelixPrintType;
            }

            //======================================================
            // 입력한 수량과 테이블에 있는 수량이 동일한지 체크
            double d1 = (double)m_dtTableDet.Compute("SUM(out_tot_qty)", string.Empty);

            // Sums the delivered quantity for this order straight from the database, to compare
            // with the in-memory total.
            string q = string.Format("SELECT SUM(out_tot_qty) FROM {0} WHERE midx={1}", DET_TABLE_NAME, MasterIndex);
            //------------------------------------------------------------------------
            if (d1 != (double)GVar.Db.ExecuteScalarObject(q))
            {
                MsgBox.ShowInformation(Properties.Resources.Str04357);
                // Reloads the order before cancelling so the next attempt starts from current
                // quantities.
                this.RefreshDataTable(MasterIndex, false);
                return ConfigValue.MDICHILD_RESULT_CANCEL;
            }
            //======================================================
            // 매출전환일떄 msater row 가져오기
            DataRow sdrSaleMst = null;
            TableBase dbSaleMst;
            DataTable dtSaleMst = null;

            // Becomes false when an existing voucher master is reused. Detail numbering then
            // continues after that master's rows instead of starting at 1.
            bool masterInsert = true;

            if (exportToSale)
            {
                // The master and detail table objects are created with the current biz mode, so
                // voucher tables follow the order's mode.
                dbSaleMst = new SaleMstTable(GVar.Db, m_bizMode);

                //----------------------------------------------------------------------------------------------------Smart
                if (GVar.ConfigDB.AddonToolSmart && m_bizMode == BizMode.SALE)
                {
                    // Reuses the latest unsettled voucher that has the same date, customer,
                    // project and the order's ocode, so repeated fulfilments collect on one
                    // voucher.
                    sdrSaleMst = GetSaleSameConditions(exportDate);
                    if (sdrSaleMst != null)
                    {
                        newSaleMastIndex = (int)sdrSaleMst["midx"];
                        masterInsert = false;
                    }
                }

                if (sdrSaleMst == null)
                {
                    // When no voucher can be reused, a blank row is created from the empty voucher
                    // master table and inserted by ExportToSaleMaster.
                    dtSaleMst = GVar.Db.GetEmptyDataTable(dbSaleMst.TableName);
                    sdrSaleMst = dbSaleMst.GetNewRow(dtSaleMst);
                    newSaleMastIndex = ExportToSaleMaster(dbSaleMst, sdrSaleMst, exportDate);
                    // The master insert failed validation or insertion. The method stops before
                    // touching any order row.
                    if (newSaleMastIndex == ConfigValue.DB_DEFAULT_ID) return ConfigValue.MDICHILD_RESULT_CANCEL;
                }
            }

            // 수주 완납이면 Det => 전표 Det 복사
            TableBase dbSaleDet = null;
            DataTable dtSaleDet = null;

            // Voucher detail seq starts at 1 for a new master. For a reused master it starts at
            // the next free seq under that midx.
            int firstSaleDetSeq = 1;
            if (exportToSale)
            {
                dbSaleDet = new SaleDetTable(GVar.Db, m_bizMode);
                dtSaleDet = GVar.Db.GetEmptyDataTable(dbSaleDet.TableName);
                //----------------------------------------------------------------------------------------------------Smart
                if (!masterInsert)
                {
                    string query = string.Format("midx = {0}", newSaleMastIndex);
                    firstSaleDetSeq = GVar.Db.GetNextSeq(dbSaleDet.TableName, "seq", query);
                }
                //----------------------------------------------------------------------------------------------------Smart

                //--------------------------------------------------2016-10-06 특수구매기능 1 품목별 연동설정 수발주관리 할인조건 저장
                if (GVar.ConfigDB.AddonZalrenex && m_bizMode == BizMode.SALE)
                {
                    // The column is added to the voucher detail table, so ExportToSaleDetail can
                    // copy con_caltype into the new rows under the same add-on.
                    dtSaleDet.Columns.Add("con_caltype");
                }
                //--------------------------------------------------2016-10-06 특수구매기능 1
            }


            ProgressDialog pd = new ProgressDialog();
            // The progress range is the number of candidate rows. Rows skipped by the return check
            // do not advance it.
            pd.Show(this.Owner, Properties.Resources.Str04348, drExportAll.Length);
            //------------------------------------------------------------------------

            for (int i = 0; i < drExportAll.Length; i++)
            {
                // The whole outstanding remainder is exported. A negative value is a return
                // quantity.
                double dExprotQty = (double)drExportAll[i]["remainder_qty"];

                if (GVar.ConfigDB.AddonMarsaYn && m_bizMode == BizMode.SALE && dExprotQty < 0)
                {
                    // A return the customer is not allowed to make skips the row entirely, with no
                    // voucher line and no fulfilment, and sets doHold for the warning at the end.
                    if (!CustomersTable.ProdReturnCheck(m_dtRowCust["code"].ToString(), drExportAll[i]["pcode"].ToString(), drExportAll[i]["pname"].ToString(), dExprotQty))
                    {
                        doHold = true;
                        continue;
                    }
                }


                if (bAreaScodeusing)
                {
                    // The row's own storehouse replaces the dialog choice for this row and for
                    // every later row, since scode is not reset.
                    scode = GMod.ConvertToInt(drExportAll[i]["scode"].ToString());
                }

                if (exportToSale)
                {
                    // The seq follows the loop index, so skipped rows leave gaps. Example: with
                    // firstSaleDetSeq 4, the third candidate (i = 2) gets seq 6, even if the
                    // second was skipped.
                    newSaleDetSeq = i + firstSaleDetSeq;
                    DataRow drSaleDet = dbSaleDet.GetNewRow(dtSaleDet);
                    if (!ExportToSaleDetail(newSaleDetSeq, drExportAll[i], drSaleDet, sdrSaleMst, dbSaleDet, dExprotQty, scode, charge_empAll, charge_empAll_Cp, iRcode, iRCcode, hpfprinttype)) return ConfigValue.MDICHILD_RESULT_CANCEL;

                    if (GVar.ConfigDB.AddonSerialManager)
                    {
                        // Only affects sale mode, because InsertFirstSerial does nothing for other
                        // modes.
                        InsertFirstSerial(drSaleDet, "new");
                    }
                }

                // 완납 trans
                if (m_dbDet.OrderDelivery(drExportAll[i],
                    dExprotQty, OrderProceedType.Delivery, exportDate
                    , string.Empty
                    , newSaleMastIndex, newSaleDetSeq) <= 0) return ConfigValue.MDICHILD_RESULT_CANCEL;

                AddDeliveryInfoColumnsDetail(drExportAll[i].Table);

                // Advances after each row that reached fulfilment.
                pd.Increase();
            }
            // Closed only when the loop finishes. Earlier returns inside the loop leave it to
            // other handling.
            pd.Close();

            // 마스터에 상세 완납 처리의 결과 반영
            //---------------------------------------------------------------------2016-09-27 : cfg 에 저장된 진행상태를 가져올수있도록 한다
            int _comPlOrdState = Convert.ToInt32(m_cfgForm.GetValue("완납시진행상태", "1"));
            // The configured state is read as a number and shown through the radio group at index
            // state + 1. Example: the default "1" selects index 2.
            ControlsUtil.SetRadioButtonCheckedIndex(m_rdoOrdStates, _comPlOrdState + 1);//  전체완납 후
            //boolComp 을 하는 이유는 완납이 아니라도 전체완납후 진행상태가 완납으로 이동 될 수있기때문임
            bool boolComp = MasterIndex != ConfigValue.DB_DEFAULT_ID && Convert.ToInt32(m_dtRowMst["ordstate"]) == _comPlOrdState;// before change state

            //---------------------------------------------------------------------2016-09-27 : cfg 에 저장된 진행상태를 가져올수있도록 한다
            UpdateMasterOrdStates();

            // boolComp holds whether the master's stored ordstate already equalled the configured
            // state before UpdateMasterOrdStates ran. In that case the master of an existing order
            // is also saved with "data_updated".
            if (boolComp == true && m_isNewMaster == false)
            {
                UpdateMaster("data_updated");
            }

            // 상태값 바껴서 업데이트
            if (GVar.ConfigDB.AddonAllalor && m_bizMode == BizMode.SALE)
            {
                // Under this add-on, sale mode runs a second state update after the general one.
                UpdateMasterOrdStates_AllaLor(true);
            }

            // 납품예정일 치환
            // 거래매출에서 완납하면 dealdate도 바뀌어지게 한다..
            if (GVar.ConfigDB.AddonWeblink)
            {
                // Under this add-on, the delivery date field takes the fulfilment date chosen in
                // the dialog.
                dtpDlivDate.DateTime = dlg.ResultDate;
            }

            if (GVar.ConfigDB.AddonMarsaYn && m_bizMode == BizMode.SALE && doHold == true)
            {
                // Warns once, after all rows, that some return lines were left unfulfilled and
                // must be retried.
                MessageBox.Show("반품불가 상품이 존재합니다.\n\n해당상품은 완납이 되지 않습니다.\n\n확인 후 해당건은 다시 시도하여 주십시오.", "확인");
            }

            // A short notice confirming the fulfilment.
            FloatMsg.Show(Properties.Resources.Str04060, this);
            //------------------------------------------------------------------------


            // 기능개선요청건 무료분 : 완납처리 후 전표조회 화면으로 바로 이동

            if (exportToSale && jumpMode == true)
            {
                // 전표조회 화면 호출 & 바로 되돌아 오기
                if (GVar.ConfigPC.GetValue("매출전표등록방식", "0") == "0")
                {
                    // The PC setting "0" opens SaleSaveUC; any other value opens SaleSaveUC2. Both
                    // open on the voucher just created or reused.
                    MdiChildCommon newForm = new SaleSaveUC(m_bizMode, newSaleMastIndex);
                    //--------------------------------------
                    MdiChildCommon oldForm = ((MainWindow)Application.Current.MainWindow).MdiChildShow(newForm);

                    // MdiChildShow may return an already open form instead of the new one. That
                    // form is told to reload with the new voucher index.
                    if (oldForm != null && oldForm != newForm)  // 새로 생성되지 않고 활성화 된 페이지가 있으면..
                    {
                        ((SaleSaveUC)oldForm).RefreshDataTable(newSaleMastIndex, ConfigValue.DB_DEFAULT_ID);
                    }
                }
                else
                {
                    // Same as the other branch, with SaleSaveUC2 and its three-argument refresh.
                    MdiChildCommon newForm = new SaleSaveUC2(m_bizMode, newSaleMastIndex);
                    //--------------------------------------
                    MdiChildCommon oldForm = ((MainWindow)Application.Current.MainWindow).MdiChildShow(newForm);

                    if (oldForm != null && oldForm != newForm)  // 새로 생성되지 않고 활성화 된 페이지가 있으면..
                    {
                        ((SaleSaveUC2)oldForm).RefreshDataTable(newSaleMastIndex, ConfigValue.DB_DEFAULT_ID, ConfigValue.DB_DEFAULT_ID);
                    }
                }
            }

            // Returns the voucher master index, or -1 when only fulfilment was done. Cancel paths
            // return MDICHILD_RESULT_CANCEL instead.
            return newSaleMastIndex;
        }

        //-------------------------------------------------------------------------------
        private int ExportToSale2()
        {
            // 하자보수서 포함...
            if (!GVar.Auth.CheckAuth("SaleOrder_ExpAll", m_bizMode.ToString(), AuthorityType.VIEW_OR_USE, false, true, true)) return ConfigValue.MDICHILD_RESULT_CANCEL;

            // The same empty-order rule as the full export path.
            if (MasterIndex == ConfigValue.DB_DEFAULT_ID || m_dtTableDet.Rows.Count <= 1)
            {
                MsgBox.ShowInformation("일괄완납 처리 할 자료를 먼저 검색하세요.");
                return ConfigValue.MDICHILD_RESULT_CANCEL;
            }

            // A fixed filter with no zero-quantity option. Its only use here is deciding whether
            // anything is still outstanding.
            string filter = "(remainder_qty > 0) OR (qty < 0 AND  qty < out_tot_qty)";
            string sort = "seq";
            //------------------------------------------------------------------------
            DataRow[] drExportAll = m_dtTableDet.Select(filter, sort);
            // Nothing remains to deliver or return.
            if (drExportAll.Length == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04297);
                return ConfigValue.MDICHILD_RESULT_CANCEL;
            }

            //------------------------------------------------------------------------
            SaleOrderSaveDeliveryDialog2 dlg = new SaleOrderSaveDeliveryDialog2(m_bizMode, m_dtRowMst) { Owner = this.Owner };
            // The dialog gets only the biz mode and the master row, not drExportAll, so the dialog
            // itself does the fulfilment work.
            if (dlg.ShowDialog() != true) return ConfigValue.MDICHILD_RESULT_CANCEL;

            // Reloads the order after the dialog closes with true, so the grid shows the changed
            // quantities.
            RefreshDataTable(MasterIndex, false);
            return ConfigValue.MDICHILD_RESULT_OK;
        }

        //----------------------------------------------------------------------------------------------------Wms
        private void InsertFirstSerial(DataRow detRow, string insertType)
        {
            // The -1 defaults are used only outside sale mode, where nothing is done.
            int office = -1;
            int scode = -1;

            int midx = -1;
            int seq = -1;
            int pcode = -1;
            int ccode = -1;

            string ccode_str = "";


            // The serial check runs only in sale mode.
            if (m_bizMode == BizMode.SALE)
            {
                // The fixed value 2 is passed as the first argument of CheckOverlapSerial.
                int tagi = 2;


                office = GVar.LoginUser.OfficeCode;
                scode = (int)detRow["scode"];

                midx = (int)detRow["midx"];
                seq = (int)detRow["seq"];
                pcode = (int)detRow["pcode"];
                // The numeric customer argument is always 0. The customer code goes as a string,
                // and stays empty when the customer field has no code.
                ccode = 0;
                if (!string.IsNullOrEmpty(fbCustomer.Code))
                {
                    ccode_str = fbCustomer.Code;
                }

                // The voucher detail's quantity, which for a return line is negative.
                double qty = (double)detRow["qty"];


                // midx, seq, scode and pcode all come from the voucher detail row just inserted,
                // so the serial check refers to that new line.
                SerialAndDate.Utill.CheckOverlapSerial(tagi, midx, seq, office, scode, ccode, pcode,
                                                        ccode_str, qty
                                                        , false);


            }
        }
        //----------------------------------------------------------------------------------------------------Wms

        //----------------------------------------------------------------------------------------------------Smart
        private DataRow GetSaleSameConditions(DateTime destDate)
        {
            // Built in two steps: first the matching master index, then that master's full row.
            StringBuilder sbSQL = new StringBuilder();

            TableBase dbSaleMst = new SaleMstTable(GVar.Db, m_bizMode);
            TableBase dbSaleDet = new SaleDetTable(GVar.Db, m_bizMode);

            // MAX picks the highest midx among the matching voucher masters.
            sbSQL.Append("SELECT MAX(m.midx)");
            sbSQL.AppendFormat(" FROM {0} m", dbSaleMst.TableName);
            sbSQL.AppendFormat(" INNER JOIN {0} d ON m.midx = d.midx", dbSaleDet.TableName);
            // Dates are compared as yyyy-MM-dd text, so the time part of the dialog date does not
            // matter.
            sbSQL.AppendFormat(" WHERE m.dealdate = '{0}'", destDate.ToString("yyyy-MM-dd"));
            sbSQL.AppendFormat(" AND m.ccode = {0}", fbCustomer.GetCodeToInt());
            // The project is matched on the voucher detail rows, so a master qualifies if any of
            // its lines has this project code.
            sbSQL.AppendFormat(" AND d.gcode = {0}", fbProject.GetCodeToInt());
            sbSQL.AppendFormat(" AND m.ocode = {0}", m_dtRowMst["ocode"]);
            // Only masters entered through the basic or Excel input paths qualify. Masters created
            // here by ORDER_EXPORT are not matched.
            sbSQL.AppendFormat(" AND m.input_type IN ({0}, {1})", (int)DataInputPath.BASIC, (int)DataInputPath.EXCEL);
            // Only masters with receipt_yn 0 are eligible.
            sbSQL.Append(" AND m.receipt_yn = 0");
            object midx = GVar.Db.ExecuteScalarObject(sbSQL.ToString());
            // MAX over no rows gives DB NULL, which means no reuse. A 0 result is treated the same
            // way.
            if (midx == null || midx == DBNull.Value || (int)midx == 0) return null;

            sbSQL.Clear();
            sbSQL.AppendFormat("SELECT * FROM {0}", dbSaleMst.TableName);
            // The midx value from the first query is put straight into the second query.
            sbSQL.AppendFormat(" WHERE midx = {0}", midx);
            return GVar.Db.GetDataRow(sbSQL.ToString());
        }
        //----------------------------------------------------------------------------------------------------Smart


        //-------------------------------------------------------------------------------
        private int ExportToSaleMaster(TableBase _dbMst, DataRow _dtRowMst, DateTime _destDate)
        {
            // Uses the dialog date, not the order's own date.
            _dtRowMst["dealdate"] = _destDate;
            _dtRowMst["ccode"] = fbCustomer.GetCodeToInt();
            _dtRowMst["ocode"] = m_dtRowMst["ocode"];
            // Marks the voucher master as created by order export.
            _dtRowMst["input_type"] = DataInputPath.ORDER_EXPORT;
            // 2014-11-14 : 외부연동 수주인 경우는 무조건 그 비고를 따르는 설정
            int exportRemarks = GMod.ConvertToInt(m_cfgForm.GetValue("완납시전표비고처리", "0"));
            // Remark mode 0 always copies the remarks box. Other modes use a route label only for
            // orders with route 1.
            if (exportRemarks == 0)
            {
                _dtRowMst["remarks"] = txtRemarks.Text;
            }
            else
            {
                if (GMod.ConvertToInt(m_dtRowMst["route"]) == 1)
                {
                    string strRemarks = string.Empty;
                    // route_online values 0 to 3 each select a fixed bracketed label. Any other
                    // value leaves the label empty.
                    switch (GMod.ConvertToInt(m_dtRowMst["route_online"]))
                    {
                        case 0: // 온라인 수발주
                            strRemarks = "[온라인수발주 주문자료]";
                            break;
                        case 1: // 스마트 발주
                            strRemarks = "[스마트발주 주문자료]";
                            break;
                        case 2: // 발주퀵(Web)
                            strRemarks = "[발주퀵(Web) 주문자료]";
                            break;
                        case 3: // 발주퀵(App)
                            strRemarks = "[발주퀵(App) 주문자료]";
                            break;
                    }

                    // Mode 2 appends the typed remarks after the label with a space. Example: mode
                    // 2, route_online 1 and text "ABC" give the second label followed by " ABC".
                    if (exportRemarks == 2 && txtRemarks.Text.Length > 0) // 외부연동&직접입력
                    {
                        strRemarks = strRemarks + " " + txtRemarks.Text;
                    }

                    _dtRowMst["remarks"] = strRemarks;
                }
                else
                {
                    // Orders not from route 1 fall back to the remarks box in every non-zero mode.
                    _dtRowMst["remarks"] = txtRemarks.Text;
                }
            }

            // The current user is recorded as both creator and last updater.
            _dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowMst["data_updater"] = GVar.LoginUser.UserCode;
            //------------------------------------------------------------------------
            if (!_dbMst.IsValidInput(SaveMode.ADDNEW, _dtRowMst))
            {
                // Shows the table's own validation message when there is one, and a general
                // resource message otherwise.
                if (_dbMst.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(_dbMst.LastInvalidErrMessage);
                }
                else
                {
                    MessageBox.Show(Properties.Resources.Str03985);
                }
                // DB_DEFAULT_ID tells the caller to cancel.
                return ConfigValue.DB_DEFAULT_ID;
            }

            if (_dbMst.InsertRow(_dtRowMst) == false) return ConfigValue.DB_DEFAULT_ID;

            // The caller receives whatever midx the row holds after InsertRow.
            return (int)_dtRowMst["midx"];
        }
        //-------------------------------------------------------------------------------
        private bool ExportToSaleDetail_old(string _title, int _mastIndex, DataRow _dtRowMst, TableBase _dbDet, int _scode, DateTime _destDate)
        {
            return true;
        }

        //-------------------------------------------------------------------------------
        private bool ExportToSaleDetail(int _saleSeq, DataRow _dtRowSourceDet, DataRow _dtRowSaleDet, DataRow _dtRowSaleMst, TableBase _dbSaleDet, double _outQty, int _scode,  int _iEmp = 0, int _iEmp_Cp = 0, int _rcode = 0, int _rccode = 0, int _hpfprinttype = 0)
        {
            //------------------------------------------------------------------------
            string[] cols = { "pcode", "pname", "pnorm", "price", "remarks", "pricetype", "unit_det" };
            // The customer's VAT calculation type comes from the customer row and applies to every
            // line.
            TaxCalculateType taxcaltype = (TaxCalculateType)Convert.ToSByte(m_dtRowCust["vattype"]);
            TaxType taxtype = (TaxType)Convert.ToSByte(_dtRowSourceDet["tax_type"]);
            TaxType taxType;
            int rackCode;

            int rcode = 0; // WMS2 관할창고
            int rccode = 0;


            // A sale-mode return line goes to the configured return storehouse when that option is
            // on, and WMS rack codes are reset to 0. Other lines use the storehouse passed in.
            if (m_bizMode == BizMode.SALE && _outQty < 0 && GVar.ConfigDB.OptReturnStoreHouseUse)
            {
                rackCode = GVar.ConfigDB.OptReturnStoreHouseCode;
                if (GVar.ConfigDB.AddonWms)
                {
                    rcode = 0;
                    rccode = 0;
                }
            }
            else
            {
                rackCode = _scode;
                if (GVar.ConfigDB.AddonWms)
                {
                    rcode = _rcode;
                    rccode = _rccode;
                }
            }

            for (int i = 0; i < cols.Length; i++)
            {
                // Copies product, name, spec, price, remarks, price type and unit straight from
                // the order line.
                _dtRowSaleDet[cols[i]] = _dtRowSourceDet[cols[i]];

                //2017-02-08 : cols 칼럼중 pricetype 칼럼이 ""값이면 ""을 넣어주기
                if (cols[i] == "pricetype" && string.IsNullOrEmpty(_dtRowSourceDet[cols[i]].ToString()) == true)
                    _dtRowSaleDet[cols[i]] = "";
            }
            
            //-------------------------------------------------단가설정 : 2016-10-21
            if (GVar.ConfigDB.AddonBoxPrice)
            {
                // Box price is copied only when box pricing is on, and is also used for amount
                // recalculation below.
                _dtRowSaleDet["box_price"] = _dtRowSourceDet["box_price"];
            }
            //-------------------------------------------------weblink : 2016-12-07
            if (GVar.ConfigDB.AddonWeblink)
            {
                _dtRowSaleDet["fish_qty"] = _dtRowSourceDet["fish_qty"];
            }
            //-------------------------------------------------2017-06-09
            if (GVar.ConfigDB.AddonAllalor)
            {
                _dtRowSaleDet["dc_bigo"] = _dtRowSourceDet["dc_bigo"];
            }

            // 거래처별 품목비고 관리 추가 : 2020-03-10
            if (GVar.ConfigDB.AddonCustomerProductBigo)
            {
                // 1. 품목 코드와 전표의 거래처 코드 뽑기
                int iPcode = GMod.ConvertToInt(_dtRowSourceDet["pcode"]);
                // The customer code is taken from the voucher master row, which may be a reused
                // master.
                int iCcode = GMod.ConvertToInt(_dtRowSaleMst["ccode"]);

                // 2. 테이블에서 현재 PCODE와 CCODE값을 비교해서 REMARKS값을 가져옴
                if (iPcode > 0 && iCcode > 0 && _dtRowSaleDet.Table.Columns.Contains("cust_product_bigo"))
                {
                    // Looks up the per-customer product remark. With no matching row the field is
                    // set to an empty string.
                    string remarksVal = GVar.Db.ExecuteScalar(
                                            string.Format("SELECT remarks FROM customer_x_product_bigo WHERE pcode = {0} AND ccode = {1} LIMIT 1", iPcode, iCcode), false);

                    // 3. 가져온 비고명을 전표상태의 비고에 넣어줌
                    _dtRowSaleDet["cust_product_bigo"] = remarksVal ?? string.Empty;
                }
            }

            // A zero-tax customer turns normal-tax lines into zero-tax on the voucher. Other
            // combinations keep the line's tax type.
            if (taxcaltype == TaxCalculateType.ZERO_TAX && taxtype == TaxType.NORMAL_TAX)
            {
                taxType = TaxType.ZERO_TAX;
            }
            else
            {
                taxType = taxtype;
            }

            // The order line's quantities and amounts are used as they are when the whole line
            // quantity is exported.
            double _formerQty = (double)_dtRowSourceDet["qty"];   // 수량,  source있는 수량
            double _formerSupAmt = (double)_dtRowSourceDet["sup_amt"];
            double _formerVat = (double)_dtRowSourceDet["vat"];
            double _formerDc = (double)_dtRowSourceDet["dc"];
            double _formerTotAmt = (double)_dtRowSourceDet["tot_amt"];

            double _formereBoxQty = (double)_dtRowSourceDet["box_qty"];  //boqx 수량
            double _formereBowlQty = (double)_dtRowSourceDet["bowl_qty"];     // 사발수량
            double _formereQty = (double)_dtRowSourceDet["pce_qty"];

            int _formerBoxCount = (int)_dtRowSourceDet["packqty"];
            int _formerBowlCount = (int)_dtRowSourceDet["bowlpackqty"];

            // A different export quantity, for example after partial delivery, means box, bowl,
            // piece, discount and amounts must be recalculated for the new quantity.
            if (_formerQty != _outQty)
            {
                double price = (double)_dtRowSourceDet["price"];

                double variableTotalAmt = 0;

                if (GVar.ConfigDB.AddonBoxPrice)
                {
                    double bPrice = (double)_dtRowSourceDet["box_price"];

                    double bBowPrice = 0;
                    double eBowlPrice = 0;

                    // CalculateQtyToBox splits the export quantity into box, bowl and piece counts
                    // using the pack sizes.
                    GMod.CalculateQtyToBox(_outQty, _formerBoxCount, _formerBowlCount, out _formereBoxQty, out _formereBowlQty, out _formereQty); // 수량을 BOX로 바꾸기
                    double boxPrice = _formereBoxQty * bPrice;
                    bBowPrice = _formerBowlCount*_formereBowlQty*price;
                    eBowlPrice = _formereQty * price;
                    // Boxes are priced at the box price, and bowls and pieces at the unit price.
                    // Example: 2 boxes at 10000, bowlpackqty 6 with 1 bowl, and 3 pieces at 500
                    // give 20000 + 3000 + 1500 = 24500.
                    variableTotalAmt = boxPrice + bBowPrice + eBowlPrice;
                }
                else
                {
                    // Splits are scaled in proportion and rounded with Math.Round's default
                    // to-even rule. Example: pce_qty 5 of qty 10 exporting 3 gives 1.5, which
                    // rounds to 2.
                    _formereBoxQty = Math.Round(((double)_dtRowSourceDet["box_qty"] / _formerQty * _outQty));
                    _formereBowlQty = Math.Round(((double)_dtRowSourceDet["bowl_qty"] / _formerQty * _outQty));
                    _formereQty = Math.Round(((double)_dtRowSourceDet["pce_qty"] / _formerQty * _outQty));
                    variableTotalAmt = price * _outQty;
                }

                // The discount scales the same way. Example: dc 100 on qty 10 exporting 3 gives
                // 30.
                _formerDc = Math.Round(((double)_dtRowSourceDet["dc"] / _formerQty * _outQty));

                // GetAmtVatTot receives the line's original tax type, while the tax_type stored
                // below is the possibly adjusted taxType.
                FnPrice.GetAmtVatTot(variableTotalAmt, taxtype, taxcaltype, out _formerSupAmt, out _formerVat, out _formerTotAmt, _formerDc, m_bizMode);
            }

            // Links the line to the voucher master, whether new or reused.
            _dtRowSaleDet["midx"] = _dtRowSaleMst["midx"];
            _dtRowSaleDet["seq"] = _saleSeq;
            _dtRowSaleDet["tax_type"] = taxType;
            // The export quantity, so a return line stores a negative quantity.
            _dtRowSaleDet["qty"] = _outQty; // 나머지 수량 : 순수 pce qty = pce + box*qty +bowl * qty
            _dtRowSaleDet["sup_amt"] = _formerSupAmt;
            _dtRowSaleDet["vat"] = _formerVat;
            _dtRowSaleDet["dc"] = _formerDc;
            _dtRowSaleDet["tot_amt"] = _formerTotAmt;
            _dtRowSaleDet["box_qty"] = _formereBoxQty;
            _dtRowSaleDet["bowl_qty"] = _formereBowlQty;
            _dtRowSaleDet["pce_qty"] = _formereQty;
            // rackCode is either the return storehouse or the storehouse chosen for this row.
            _dtRowSaleDet["scode"] = rackCode;
            if (GVar.ConfigDB.AddonWms)
            {
                _dtRowSaleDet["rcode"] = rcode; 
                _dtRowSaleDet["rccode"] = rccode; 
            }

            // Priority for charge_code: dialog employees under this add-on, otherwise the delivery
            // employee under the other add-on, otherwise the order's main employee.
            if (GVar.ConfigDB.AddonCp2201Yn)
            {
                _dtRowSaleDet["charge_code"] = _iEmp;
                _dtRowSaleDet["charge_code_cp"] = _iEmp_Cp;
            }
            else
            {
                if (GVar.ConfigDB.AddonWeblink)
                {
                    _dtRowSaleDet["charge_code"] = fbEmployee_Delivery.GetCodeToInt();
                }
                else
                {
                    _dtRowSaleDet["charge_code"] = fbEmployee.GetCodeToInt();
                }
            }

            // The project comes from the form field, which GetSaleSameConditions also matched on.
            _dtRowSaleDet["gcode"] = fbProject.GetCodeToInt();

            // Marks the line as created by order export, like its master.
            _dtRowSaleDet["input_type"] = DataInputPath.ORDER_EXPORT;

            _dtRowSaleDet["data_creator"] = GVar.LoginUser.UserCode; // 등록자
            _dtRowSaleDet["data_updater"] = GVar.LoginUser.UserCode; // 수정자

            //---------------------------------------------------온라인발주대기 완납시 컬럼 넣기 
            if (GVar.ConfigDB.AddonSaleDelivery)
            {
                //----2016-07-15 : 전문택배 정보 입력시-start
                if (GVar.ConfigDB.AddonOrdProdDelivery)
                {
                    // Per-line delivery details are copied from the order line, including
                    // freight_term.
                    _dtRowSaleDet["consignee_name"] = _dtRowSourceDet["consignee_name"];
                    _dtRowSaleDet["consignee_zipcode"] = _dtRowSourceDet["consignee_zipcode"];
                    _dtRowSaleDet["consignee_addr_m"] = _dtRowSourceDet["consignee_addr_m"];
                    _dtRowSaleDet["consignee_addr_d"] = _dtRowSourceDet["consignee_addr_d"];
                    _dtRowSaleDet["consignee_telno"] = _dtRowSourceDet["consignee_telno"];
                    _dtRowSaleDet["consignee_hpno"] = _dtRowSourceDet["consignee_hpno"];
                    _dtRowSaleDet["transport_msg"] = _dtRowSourceDet["transport_msg"];
                    _dtRowSaleDet["freight_term"] = _dtRowSourceDet["freight_term"];
                    _dtRowSaleDet["tracking_number"] = _dtRowSourceDet["tracking_number"];
                }
                else // 외부완납 (기본 배송 정보 입력)
                {
                    // Otherwise the order master's delivery details are used, without
                    // freight_term.
                    _dtRowSaleDet["consignee_name"] = m_dtRowMst["consignee_name"];
                    _dtRowSaleDet["consignee_zipcode"] = m_dtRowMst["consignee_zipcode"];
                    _dtRowSaleDet["consignee_addr_m"] = m_dtRowMst["consignee_addr_m"];
                    _dtRowSaleDet["consignee_addr_d"] = m_dtRowMst["consignee_addr_d"];
                    _dtRowSaleDet["consignee_telno"] = m_dtRowMst["consignee_telno"];
                    _dtRowSaleDet["consignee_hpno"] = m_dtRowMst["consignee_hpno"];
                    _dtRowSaleDet["transport_msg"] = m_dtRowMst["transport_msg"];
                    _dtRowSaleDet["tracking_number"] = m_dtRowMst["tracking_number"];
                }
            }

            if (m_bizMode == BizMode.SALE)
            {
                SaleDetTable tmpSalet = new SaleDetTable(GVar.Db, BizMode.SALE);
                // The cost is looked up from the product code and the voucher master's ocode.
                _dtRowSaleDet["cost_self"] = tmpSalet.selectBuyprice(Convert.ToInt32(_dtRowSourceDet["pcode"]), Convert.ToInt32(_dtRowSaleMst["ocode"]));
            }
            
            //2016-06-09 // 고도몰 연동 마지막 납품확정(SyncOrder.vb 에 procFinishing 완납이므로, 완납후 twoStepOrderMast 변경필요)
            if (GVar.ConfigDB.AddonGodo5 == true && GVar.ConfigDB.AddonAllalor && m_bizMode == BizMode.SALE)
            {
                //---------------------------------------------------2016-06-09 고도몰 연동 주문 넣어 줄 필드
                _dtRowSaleDet["godo5_orderno_mast"] = _dtRowSourceDet["godo5_orderno_mast"]; // 완납시 수주정보의 마스트 참조
                // The external order numbers are carried over so the sale line can be traced back
                // to its source order.
                _dtRowSaleDet["godo5_orderno_det"] = _dtRowSourceDet["godo5_orderno_det"]; // 완납시 수주정보의 상세 참조
                //---------------------------------------------------2016-06-09 고도몰 연동 주문 넣어 줄 필드

            }

            // 2020-02-28 cafe24 외부수주번호 고도몰과 동일하게 마스터, 디테일 한건식 생성되지만 멀티로 확장을 고려해서 구현해놓음
            if (GVar.ConfigDB.AddonCafe24 == true && GVar.ConfigDB.AddonAllalor && m_bizMode == BizMode.SALE)
            {
                //---------------------------------------------------2020-02-28 외부수주번호 추가
                _dtRowSaleDet["cafe24_orderno_mast"] = _dtRowSourceDet["cafe24_orderno_mast"]; // 완납시 수주정보의 마스트 참조
                // Same carry-over for the second external order numbering.
                _dtRowSaleDet["cafe24_orderno_det"] = _dtRowSourceDet["cafe24_orderno_det"]; // 완납시 수주정보의 상세 참조
                //---------------------------------------------------2020-02-28 외부수주번호 추가

            }

            // 2016-09-29 버전 시공사 수주서 완납처리시 배송정보 보낸이 자동 받을사람 본수주내용대로 하기 위함
            if (GVar.ConfigDB.AddonZalrenex && m_bizMode == BizMode.SALE)
            {
                // This add-on overwrites the consignee fields set above, using the order line's
                // differently named columns.
                _dtRowSaleDet["consignee_name"] = _dtRowSourceDet["consignee"]; // 받는사람 : consignee
                _dtRowSaleDet["tracking_number"] = _dtRowSourceDet["tracking_num"]; // 운송장번호: tracking_num
                _dtRowSaleDet["consignee_zipcode"] = _dtRowSourceDet["con_zipcode"]; // 우편번호: con_zipcode
                _dtRowSaleDet["consignee_addr_m"] = _dtRowSourceDet["con_addr"]; // 주소: con_addr
                _dtRowSaleDet["consignee_telno"] = _dtRowSourceDet["con_phone1"]; // 전화번호: con_phone1
                _dtRowSaleDet["consignee_hpno"] = _dtRowSourceDet["con_phone2"]; // 휴대폰번호: con_phone2
                _dtRowSaleDet["transport_msg"] = _dtRowSourceDet["con_remarks"]; // 배송메시지: con_remarks
                // Needs the con_caltype column that ExportToSaleAllMain adds to the voucher detail
                // table under the same conditions.
                _dtRowSaleDet["con_caltype"] = _dtRowSourceDet["con_caltype"];

                // 2020-01-31 완납처리 비어있는 값만 등록
                // 값이 없을때는 거래처 정보 가져오기
                if (String.IsNullOrEmpty(_dtRowSourceDet["shipper"].ToString()))
                {
                    // When the order line has no shipper, shipper name, address and phone come
                    // from the customer record.
                    string strCustSQL = "";
                    strCustSQL = "SELECT * FROM customers WHERE code = " + fbCustomer.GetCodeToInt();
                    DataRow custRow = GVar.Db.GetDataRow(strCustSQL);

                    _dtRowSaleDet["shipper"] = custRow["comp_name"].ToString();
                    _dtRowSaleDet["ship_addr"] = custRow["addr_m"].ToString() + " " + custRow["addr_d"].ToString();
                    _dtRowSaleDet["ship_phone"] = custRow["telno"].ToString();
                }
                else
                {
                    // Otherwise the order line's own shipper fields are kept.
                    _dtRowSaleDet["shipper"] = _dtRowSourceDet["shipper"];
                    _dtRowSaleDet["ship_addr"] = _dtRowSourceDet["ship_addr"];
                    _dtRowSaleDet["ship_phone"] = _dtRowSourceDet["ship_phone"];
                }
                
            }

            if (GVar.ConfigDB.AddonBrinelix1937Yn)
            {
                // Writes the print type chosen in the dialog.
                _dtRowSaleDet["brinelix_print_type"] = _hpfprinttype;
            }
            //---------------------------------------------------온라인발주대기 완납시 컬럼 넣기 
            //-------------------------------------------------------
            // DB 입력전 입력값 체크루틴 호출
            if (!_dbSaleDet.IsValidInput(SaveMode.ADDNEW, _dtRowSaleDet))
            {
                // Same message rule as the master: the table's own text if present, otherwise the
                // general resource message.
                if (_dbSaleDet.LastInvalidErrMessage != string.Empty)
                {
                    System.Windows.MessageBox.Show(_dbSaleDet.LastInvalidErrMessage);
                }
                else
                {
                    System.Windows.MessageBox.Show(Properties.Resources.Str03985);
                }
                // Returning false makes the caller cancel the remaining rows.
                return false;
            }
            //------------------------------------------------------------------------
            if (!_dbSaleDet.InsertRow(_dtRowSaleDet, _dtRowSaleMst))
            {
                // The row is inserted together with its master row, and false from the insert also
                // stops the caller.
                return false;
            }
            return true;
            //------------------------------------------------------------------------
        }

    }

}
