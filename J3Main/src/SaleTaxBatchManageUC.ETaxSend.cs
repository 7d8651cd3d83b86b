/*
 * Publishes electronic tax invoices through ModETax_OpenNet and records the results in sale_tax_m
 * and sale_tax_d. GetEtaxTable turns source invoice rows into the send table, optionally folding
 * line items into four rows. GetEtaxChangeTable turns a table into a negative amendment in place,
 * and stores the original tax type in m_sOriginTaxtype, which GetEtaxTable reads for change reason
 * "05". ETax_Send publishes and then stamps the existing master row. ETaxChange_Send publishes and
 * then calls SaveAutoMinusTax, which stores the amendment as a new invoice and, in one case, also
 * as a negative sale. A failed detail insert there is undone by DeleteTaxNo.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using MjLib;
using MjLib.DB;
using J3Main.DbObject;
using J3Main.BaseClasses;
using System.Windows.Media.Animation;
using System.Linq;

namespace J3Main {
    /// <summary>
    /// SaleTaxBatchManageUC.xaml 에 대한 상호 작용 논리
    /// </summary>
    public partial class SaleTaxBatchManageUC : MdiChildCommon {

        /// <summary>
        /// Saves a published amended invoice as a new sale_tax_m row with its sale_tax_d rows; the
        /// first row of _dTable supplies every header value. An empty midx builds the invoice from
        /// the row values; otherwise the invoice at midx is copied with negated amounts. When
        /// _bInsSale survives the checks below, matching negative sale lines are also recorded.
        /// Every failure shows a message and returns, so callers get no result.
        /// </summary>
        private void SaveAutoMinusTax(DataTable _dTable, bool _bInsSale = false) {
            DataRow drInfo = _dTable.Rows[0];
            string query = string.Empty;
            string sMidx = drInfo["midx"].ToString();
            string sPubcode = drInfo["pubcode"].ToString();
            string sSappvno = drInfo["sappvno"].ToString();
            string sChagreason = drInfo["changereason"].ToString();

            // Called before the inserts that run int.Parse on m_sTaxSn, m_sBookNo and m_sIsueNo,
            // so those fields must hold integer text by then or the parse throws.
            GetETaxStartSerial(drInfo);
            // Assigned in both branches below; every path that leaves a branch without assigning
            // it returns first, so the final transfer call always gets a real id.
            int iMidx;

            // A sale is recorded only if the e-bill database opens and the APP_CODE found there
            // for this approval number equals "53"; any other outcome clears the flag.
            if(_bInsSale) {
                MjLib.DB.Database m_AGLDb = new DbMySQL();
                string sErrMsg = string.Empty;

                // The database name, user and password are stored encrypted and decrypted with
                // GVar.CRYPT_KEY. If the connection fails, only the amended invoice is saved,
                // without a sale.
                if(!m_AGLDb.OpenDB(ModETax_OpenNet.EBILL_DB_HOST, MjLib.Crypto.DecryptAES128(ModETax_OpenNet.EBILL_DB_NAME, GVar.CRYPT_KEY), MjLib.Crypto.DecryptAES128(ModETax_OpenNet.EBILL_DB_USER, GVar.CRYPT_KEY), MjLib.Crypto.DecryptAES128(ModETax_OpenNet.EBILL_DB_PWD, GVar.CRYPT_KEY), ";allow user variables=true;")) {
                    // The connection is closed even when the open fails, before the flag is
                    // cleared.
                    m_AGLDb.CloseDB();
                    _bInsSale = false;
                }

                // Stays empty when the connection failed, so the "53" check below also clears the
                // flag in that case.
                string sAppCd = string.Empty;
                if(_bInsSale) {
                    // Takes the largest APP_CODE among rows whose ETAXBIL_APPV_NO matches the
                    // approval number returned by publishing; the connection is closed right after
                    // this single lookup.
                    sAppCd = m_AGLDb.GetMaxData("tn_eaaa_mjdata", "APP_CODE", "ETAXBIL_APPV_NO = '" + GMod.CnvSQLData(sSappvno) + "'");
                    m_AGLDb.CloseDB();
                }

                if(sAppCd != "53") {
                    _bInsSale = false;
                }
            }

            // One timestamp is shared by every print-log entry written during this save.
            sIssueTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            // No local invoice to copy, so the header and lines come from the row values
            // themselves.
            if(sMidx == "") {
                string sWriteDate = string.Empty;

                // Without the hidden supplier and customer codes the insert cannot be built, so
                // the method returns without showing any message.
                if(m_sOcode_Hide == "" || m_sCcode_Hide == "") {
                    return;
                }

                query = " INSERT INTO sale_tax_m ( ";
                query += " ocode, taxsn, bookno1, bookno2, immd_yn, tax_type, ccode, writedate,";
                query += " issue_dttime, blank, remarks, recved_yn, card_yn, etax_appv_no, etax_srvc_no, cng_reason,";
                query += " data_created, data_creator, data_updater)";
                query += " VALUES ( ";
                // The supplier and customer codes are inserted unquoted, so they must be numeric
                // text.
                query = query + " " + m_sOcode_Hide;
                query = query + " , " + int.Parse(m_sTaxSn).ToString();
                query = query + " , " + int.Parse(m_sBookNo).ToString();
                query = query + " , " + int.Parse(m_sIsueNo).ToString();
                // immd_yn is fixed to 1 on this path. The copy path sets it to 0 only when a sale
                // will be recorded.
                query = query + " , 1";
                // Maps the real tax type code "00", "01" or "02" to the stored value 0, 1 or 2.
                if(drInfo["tax_type_real"].ToString() == "00") {
                    query = query + " , 0";
                } else if(drInfo["tax_type_real"].ToString() == "01") {
                    query = query + " , 1";
                } else if(drInfo["tax_type_real"].ToString() == "02") {
                    query = query + " , 2";
                }
                query = query + " , " + m_sCcode_Hide;

                // writedate must be eight-digit yyyyMMdd text. It is reformatted to yyyy-MM-dd,
                // and ParseExact throws on anything else.
                sWriteDate = DateTime.ParseExact(drInfo["writedate"].ToString(), "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture).ToString("yyyy-MM-dd");

                query = query + " , '" + sWriteDate + "'";
                // The issue time is the write date at midnight, not the current time.
                query = query + " , '" + sWriteDate + " 00:00:00'";
                query = query + " , 0";
                query = query + " , ''";
                // recved_yn "01" is stored as 1; every other value is stored as 0.
                query = query + " , " + (drInfo["recved_yn"].ToString() == "01" ? "1" : "0");
                query = query + " , 0";
                query = query + ", '" + GMod.CnvSQLData(sSappvno) + "'";
                query = query + ", '" + GMod.CnvSQLData(sPubcode) + "'";
                query = query + ", '" + GMod.CnvSQLData(sChagreason) + "'";
                query = query + ", NOW()";
                query = query + ", " + GVar.LoginUser.UserCode.ToString();
                query = query + ", " + GVar.LoginUser.UserCode.ToString();
                query = query + " )";

                // A result of zero or fewer affected rows counts as failure. No detail row exists
                // yet, so nothing needs removing.
                if(GVar.Db.ExecuteNonQuery(query) <= 0) {
                    MessageBox.Show(Properties.Resources.Str06050, Properties.Resources.Str01055);
                    return;
                }
                // Read right after the master insert and before any detail insert, so it is the id
                // of the new master and becomes the midx of every detail row.
                iMidx = m_dbObject.GetLastID();

                // Each source row becomes one detail line, with seq counting from 1 in row order.
                for(int i = 0; i < _dTable.Rows.Count; i++) {
                    DataRow drRow = _dTable.Rows[i];
                    sWriteDate = "";

                    // A line without a deal date takes the invoice write date instead.
                    if(drRow["dealdate"].ToString() == "") {
                        sWriteDate = DateTime.ParseExact(drInfo["writedate"].ToString(), "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture).ToString("yyyy-MM-dd");
                    } else {
                        sWriteDate = DateTime.ParseExact(drRow["dealdate"].ToString(), "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture).ToString("yyyy-MM-dd");
                    }

                    query = " INSERT INTO sale_tax_d ( midx, seq, dealdate, pname, pnorm, unit, ";
                    query += " qty, price, sup_amt, vat, remarks, ";
                    query += " data_created, data_creator, data_updater) ";
                    query += " VALUES ( ";
                    query = query + " " + iMidx.ToString();
                    query = query + ", " + (i + 1).ToString();
                    query = query + " ,'" + sWriteDate + "'";
                    query = query + " ,'" + GMod.CnvSQLData(drRow["pname"].ToString()) + "'";
                    query = query + " ,'" + GMod.CnvSQLData(drRow["pnorm"].ToString()) + "'";
                    query = query + " ,'" + GMod.CnvSQLData(drRow["unit"].ToString()) + "'";
                    // Each numeric field is parsed and re-rendered, so empty or non-numeric text
                    // throws before the insert runs.
                    query = query + " ," + Double.Parse(drRow["qty"].ToString()).ToString();
                    query = query + " ," + Double.Parse(drRow["price"].ToString()).ToString();
                    query = query + " ," + Double.Parse(drRow["sup_amt"].ToString()).ToString();
                    query = query + " ," + Double.Parse(drRow["vat"].ToString()).ToString();
                    query = query + " , ''";
                    query = query + " , NOW()";
                    query = query + " , " + GVar.LoginUser.UserCode.ToString();
                    query = query + " , " + GVar.LoginUser.UserCode.ToString();
                    query = query + " )";

                    // A failed line removes the master and every line already written for iMidx,
                    // so no partial invoice stays behind.
                    if(GVar.Db.ExecuteNonQuery(query) <= 0) {
                        DeleteTaxNo(iMidx);
                        MessageBox.Show(Properties.Resources.Str06050, Properties.Resources.Str01055);
                        return;
                    }
                    // Runs once per detail line, always passing the new id as both ids and the
                    // shared issue time.
                    m_dbObject.WriteInnerPrnLog(1, iMidx, iMidx, sIssueTime);
                }
                // The second argument is true on both paths that record no sale, and false only
                // after the negative sale lines are written.
                InsertAccountbook_Det(iMidx, true);
            } else {
                query = " INSERT INTO sale_tax_m ( ";
                query += " ocode, taxsn, bookno1, bookno2, immd_yn, tax_type, ccode, writedate,";
                query += " issue_dttime, blank, remarks, recved_yn, card_yn, etax_appv_no, etax_srvc_no, cng_reason,";
                query += " data_created, data_creator, data_updater)";
                // INSERT ... SELECT copies the header of invoice sMidx but replaces the serial
                // numbers, approval number, service number and change reason.
                query += " SELECT a.ocode ";
                query = query + " , " + int.Parse(m_sTaxSn).ToString();
                query = query + " , " + int.Parse(m_sBookNo).ToString();
                query = query + " , " + int.Parse(m_sIsueNo).ToString();

                // immd_yn becomes 0 when a sale will be recorded for this amendment, and 1
                // otherwise.
                if(_bInsSale) {
                    query += " , 0, a.tax_type, a.ccode, a.writedate,";
                } else {
                    query += " , 1, a.tax_type, a.ccode, a.writedate,";
                }

                query += " a.issue_dttime, a.blank, a.remarks, a.recved_yn, a.card_yn ";
                query = query + ", '" + GMod.CnvSQLData(sSappvno) + "'";
                query = query + ", '" + GMod.CnvSQLData(sPubcode) + "'";
                query = query + ", '" + GMod.CnvSQLData(sChagreason) + "'";
                query = query + ", NOW()";
                query = query + ", " + GVar.LoginUser.UserCode.ToString();
                query = query + ", " + GVar.LoginUser.UserCode.ToString();
                // sMidx is inserted unquoted. If no master matches, zero rows are inserted and the
                // failure message is shown.
                query = query + " from sale_tax_m as a where a.midx =" + sMidx;

                if(GVar.Db.ExecuteNonQuery(query) <= 0) {
                    MessageBox.Show(Properties.Resources.Str06050, Properties.Resources.Str01055);
                    return;
                }
                iMidx = m_dbObject.GetLastID();

                query = string.Empty;
                query = " INSERT INTO sale_tax_d ( midx, seq, dealdate, pname, pnorm, unit, ";
                query += " qty, price, sup_amt, vat, remarks, ";
                query += " data_created, data_creator, data_updater) ";
                // Copies every line of the original with the same seq, negating qty, sup_amt and
                // vat while price stays positive. For example, qty 3, price 1000, sup_amt 3000,
                // vat 300 becomes -3, 1000, -3000, -300.
                query += " SELECT ";
                query += iMidx.ToString();
                query += " , seq, dealdate, pname, pnorm, unit ";
                query += " , -qty, price, -sup_amt, -vat, remarks ";
                query += " , NOW()";
                query = query + " , " + GVar.LoginUser.UserCode.ToString();
                query = query + " , " + GVar.LoginUser.UserCode.ToString();
                query = query + " from sale_tax_d as a where a.midx = " + sMidx;

                // An original invoice with no lines inserts zero rows, which is treated as failure
                // and removes the new master.
                if(GVar.Db.ExecuteNonQuery(query) <= 0) {
                    DeleteTaxNo(iMidx);
                    MessageBox.Show(Properties.Resources.Str06050, Properties.Resources.Str01055);
                    return;
                }
                m_dbObject.WriteInnerPrnLog(1, iMidx, iMidx, sIssueTime);

                if(_bInsSale) {
                    TableBase SaleMst = new SaleMstTable(GVar.Db, BizMode.SALE);
                    TableBase SaleDet = new SaleDetTable(GVar.Db, BizMode.SALE);

                    // Gives an empty table with the sale master's columns, from which the new
                    // header row is created.
                    DataTable dataTable = GVar.Db.GetEmptyDataTable(SaleMst.TableName);

                    DataRow newMasterRow = null;
                    DataRow taxMstRow = null;
                    query = string.Empty;
                    // The sale header takes the customer, supplier and date from the original
                    // invoice, not from the amendment.
                    query = " SELECT ccode, ocode, writedate FROM sale_tax_m WHERE midx = " + sMidx;
                    taxMstRow = GVar.Db.GetDataRow(query);

                    newMasterRow = SaleMst.GetNewRow(dataTable);
                    newMasterRow["dealdate"] = taxMstRow["writedate"];          // dealdate
                    newMasterRow["ccode"] = taxMstRow["ccode"];
                    newMasterRow["ocode"] = taxMstRow["ocode"];
                    newMasterRow["input_type"] = DataInputPath.TAX_AUTO_SALE;    // input_type
                    newMasterRow["data_creator"] = GVar.LoginUser.UserCode;     // data_creator
                    newMasterRow["data_updater"] = GVar.LoginUser.UserCode;     // data_updater

                    // The loop below reads newMasterRow["midx"] after this call, so the id of the
                    // new sale header must be in the row by then. If this fails, the amended
                    // invoice saved above is kept.
                    if(SaleMst.InsertRow(newMasterRow, true) == false) {
                        MessageBox.Show(Properties.Resources.Str06265, Properties.Resources.Str01055);
                        return;
                    }

                    // Sale lines linked to the original invoice through taxno serve as templates
                    // for the negative lines.
                    query = "SELECT * FROM sale_d WHERE taxno = " + sMidx;
                    DataTable amt = GVar.Db.GetDataTable(query, true);

                    int iManSeq = 0;

                    // Each linked line is edited in memory and inserted under the new header; the
                    // original sale lines are not changed.
                    foreach(DataRow drSaleList in amt.Rows) {
                        int SaleMidx = GMod.ConvertToInt(newMasterRow["midx"]);
                        drSaleList["midx"] = SaleMidx;
                        // Lines are renumbered from 1 under the new header, whatever their
                        // original seq.
                        drSaleList["seq"] = ++iManSeq;
                        // Every quantity and amount field is negated. For example, box_qty 2 and
                        // tot_amt 5500 become -2 and -5500. Unit price is left as it is.
                        drSaleList["qty"] = (GMod.ConvertToDouble(drSaleList["qty"]) * -1);
                        drSaleList["sup_amt"] = (GMod.ConvertToDouble(drSaleList["sup_amt"]) * -1);
                        drSaleList["vat"] = (GMod.ConvertToDouble(drSaleList["vat"]) * -1);
                        drSaleList["tot_amt"] = (GMod.ConvertToDouble(drSaleList["tot_amt"]) * -1);
                        drSaleList["box_qty"] = (GMod.ConvertToDouble(drSaleList["box_qty"]) * -1);
                        drSaleList["pce_qty"] = (GMod.ConvertToDouble(drSaleList["pce_qty"]) * -1);
                        drSaleList["data_creator"] = GVar.LoginUser.UserCode;
                        drSaleList["data_updater"] = GVar.LoginUser.UserCode;
                        drSaleList["input_type"] = DataInputPath.TAX_AUTO_SALE;

                        if(SaleDet.InsertRow(drSaleList, newMasterRow, true, false) == false) {
                            MessageBox.Show(Properties.Resources.Str06265, Properties.Resources.Str01055);
                            return;
                        }

                        query = "";
                        // Links the newly inserted line to the amended invoice through its new
                        // midx and seq. Assigning data_updated to itself keeps its stored value.
                        query = "UPDATE sale_d SET taxno = " + iMidx + ", data_updated = data_updated WHERE midx = " + drSaleList["midx"]?.ToString() + " and seq = " + drSaleList["seq"]?.ToString();
                        if(GVar.Db.ExecuteNonQuery(query) <= 0) {
                            MessageBox.Show(Properties.Resources.Str06265, Properties.Resources.Str01055);
                            return;
                        }
                    }

                    // false is passed only here, after the negative sale lines are recorded.
                    InsertAccountbook_Det(iMidx, false);

                } else {
                    InsertAccountbook_Det(iMidx, true);
                }
            }

            //bmt 전송
            if(GVar.Db.DbUser == "custdb01" || GVar.Db.DbUser == "custdb02") {
                // Runs only when the connected database user is one of the two names checked, and
                // passes the new invoice id on.
                m_ModAmaranth10.TransInsert(iMidx);
            }
        }

        /// <summary>
        /// 자동 수정분 저장 할때 오류가 생기면 midx에 해당하는 sale_tax_m 과 sale_tax_d를 삭제
        /// </summary>
        private void DeleteTaxNo(int _iMidx) {
            // Details are deleted before the master. Neither result is checked, so this cleanup
            // never reports its own failure.
            string query = string.Empty;
            query = "delete from sale_tax_d where midx = " + _iMidx.ToString();
            GVar.Db.ExecuteNonQuery(query);
            query = "delete from sale_tax_m where midx = " + _iMidx.ToString();
            GVar.Db.ExecuteNonQuery(query);
        }

        private bool ETax_LogIn(int inCertFlag, bool bReLogin = false) {
            // The flag is set before the login attempt and reset only when the login fails, so it
            // stays true after a successful login.
            m_bETaxLogin = true;

            if(!ModETax_OpenNet.OPNET_LogIn(this.Owner, false)) {
                m_bETaxLogin = false;
                return false;
            }
            return true;
        }

        /// <summary>
        /// 디스플레이용 테이블 생성
        /// </summary>
        private DataTable GetEtaxChangeDisPlayTable(DataTable _mDtTable) {
            // Builds a table for showing amendment rows: the columns come from the display query,
            // and writedate and dealdate are added as DateTime columns.
            DataTable dTable = null;
            string sQuery = string.Empty;

            sQuery = ModETax_OpenNet.Get_EtaxDisPlaySql();

            dTable = GVar.Db.GetDataTable(sQuery, true);
            if(dTable != null) {

                DataColumn dcTemp = new DataColumn("writedate", typeof(DateTime));
                dTable.Columns.Add(dcTemp);

                DataColumn dcTemp2 = new DataColumn("dealdate", typeof(DateTime));
                dTable.Columns.Add(dcTemp2);
            }
            // The query is expected to return at least one row, and that first row is dropped.
            // Only the rows copied below remain.
            dTable.Rows.RemoveAt(0);

            //테이블에 데이터 공급
            for(int i = 0; i < _mDtTable.Rows.Count; i++) {
                DataRow drInfo = _mDtTable.Rows[i];
                DataRow drRow = dTable.NewRow();

                // Called on each source row before any of its fields are copied.
                ModETax_OpenNet.GetChangeEtaxBigo(drInfo);

                drRow["midx"] = drInfo["midx"].ToString();
                drRow["pubcode"] = drInfo["pubcode"].ToString();
                // Source dates are yyyyMMdd text here, and they are stored as real DateTime values
                // for display.
                drRow["writedate"] = DateTime.ParseExact(drInfo["writedate"].ToString(), "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                drRow["tax_type"] = drInfo["tax_type"].ToString();
                drRow["recved_yn"] = drInfo["recved_yn"].ToString();
                drRow["remarks_m"] = drInfo["remarks_m"].ToString();
                drRow["sup_amt_sum"] = Double.Parse(drInfo["sup_amt_sum"].ToString());
                drRow["vat_sum"] = Double.Parse(drInfo["vat_sum"].ToString());
                drRow["apptaxcode"] = drInfo["apptaxcode"];
                drRow["changereason"] = drInfo["changereason"].ToString();

                drRow["o_comp_sn"] = drInfo["o_comp_sn"].ToString();
                drRow["o_sub_comp_sn"] = drInfo["o_sub_comp_sn"].ToString();
                drRow["o_ceo_name"] = drInfo["o_ceo_name"].ToString();
                drRow["o_comp_name"] = drInfo["o_comp_name"].ToString();
                drRow["o_biz_status"] = drInfo["o_biz_status"].ToString();
                drRow["o_biz_item"] = drInfo["o_biz_item"].ToString();
                drRow["o_addr"] = drInfo["o_addr"].ToString();
                drRow["o_tax_charge_name"] = drInfo["o_tax_charge_name"].ToString();
                drRow["o_tax_charge_hpno"] = drInfo["o_tax_charge_hpno"].ToString();
                drRow["o_tax_charge_email"] = drInfo["o_tax_charge_email"].ToString();

                drRow["c_comp_sn"] = drInfo["c_comp_sn"].ToString();
                // In single-customer mode every row shows the shared s_SubComp value instead of
                // the row's own value.
                if(m_bSingleCust_yn) {
                    drRow["c_sub_comp"] = s_SubComp;
                } else {
                    drRow["c_sub_comp"] = drInfo["c_sub_comp"].ToString();
                }
                drRow["c_ceo_name"] = drInfo["c_ceo_name"].ToString();
                drRow["c_comp_name"] = drInfo["c_comp_name"].ToString();
                drRow["c_biz_status"] = drInfo["c_biz_status"].ToString();
                drRow["c_biz_item"] = drInfo["c_biz_item"].ToString();
                drRow["c_addr"] = drInfo["c_addr"].ToString();
                drRow["c_tax_charge_name"] = drInfo["c_tax_charge_name"].ToString();
                drRow["c_tax_charge_hpno"] = drInfo["c_tax_charge_hpno"].ToString();
                drRow["c_tax_charge_email"] = drInfo["c_tax_charge_email"].ToString();
                drRow["c_tax_charge_name2"] = drInfo["c_tax_charge_name2"].ToString();
                drRow["c_tax_charge_hpno2"] = drInfo["c_tax_charge_hpno2"].ToString();
                drRow["c_tax_charge_email2"] = drInfo["c_tax_charge_email2"].ToString();

                drRow["seq"] = drInfo["seq"].ToString();
                // An empty deal date leaves the cell as DBNull rather than failing ParseExact.
                if(drInfo["dealdate"].ToString() != "") {
                    drRow["dealdate"] = DateTime.ParseExact(drInfo["dealdate"].ToString(), "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                }
                drRow["pname"] = drInfo["pname"].ToString();
                drRow["pnorm"] = drInfo["pnorm"].ToString();
                drRow["unit"] = drInfo["unit"].ToString();
                drRow["qty"] = Double.Parse(drInfo["qty"].ToString());
                drRow["price"] = Double.Parse(drInfo["price"].ToString());
                drRow["sup_amt"] = Double.Parse(drInfo["sup_amt"].ToString());
                drRow["vat"] = Double.Parse(drInfo["vat"].ToString());
                drRow["remarks_d"] = drInfo["remarks_d"].ToString();

                dTable.Rows.Add(drRow);
            }
            return dTable;
        }

        /// <summary>
        /// 수정 테이블 생성
        /// </summary>
        private DataTable GetEtaxChangeTable(DataTable _mDtTable) {
            // Works in place: dTable is the same instance as the input, so drInfo and drRow below
            // are the same row, and the caller's table is both changed and returned.
            DataTable dTable = _mDtTable;

            //테이블에 데이터 공급
            for(int i = 0; i < _mDtTable.Rows.Count; i++) {
                DataRow drInfo = _mDtTable.Rows[i];
                DataRow drRow = dTable.Rows[i];
                drRow["midx"] = m_midx_change;
                drRow["changereason"] = m_sTaxCngReason;
                drRow["changebillappv"] = m_sTaxCngAPPV;
                drRow["changebilldate"] = m_sTaxCngDate;

                // Overwritten on every row, so it ends up holding the tax type prefix of the last
                // row. GetEtaxTable reads it when the change reason is "05".
                m_sOriginTaxtype = drInfo["tax_type"].ToString().Substring(0, 2);
                // Prefix "01" or "02" becomes "02" and prefix "03" or "04" becomes "04", and the
                // next two characters are kept. For example, "0101" becomes "0201". The tax_type
                // text needs at least four characters.
                if(drInfo["tax_type"].ToString().Substring(0, 2) == "01" || drInfo["tax_type"].ToString().Substring(0, 2) == "02") {
                    drRow["tax_type"] = "02" + drInfo["tax_type"].ToString().Substring(2, 2);
                } else if(drInfo["tax_type"].ToString().Substring(0, 2) == "03" || drInfo["tax_type"].ToString().Substring(0, 2) == "04") {
                    drRow["tax_type"] = "04" + drInfo["tax_type"].ToString().Substring(2, 2);
                } else {
                    // Any other prefix shows the code and returns null. Rows processed before this
                    // one stay altered.
                    MessageBox.Show(Properties.Resources.Str06065 + "\n\ntax_type = " + drInfo["tax_type"].ToString().Substring(0, 2), Properties.Resources.Str01055);
                    return null;
                }

                //이 부분에서 마이너스로 만들어주는 것
                drRow["sup_amt_sum"] = Convert.ToString(-Double.Parse(drRow["sup_amt_sum"].ToString()));
                drRow["vat_sum"] = Convert.ToString(-Double.Parse(drRow["vat_sum"].ToString()));
                drRow["qty"] = Convert.ToString(-Double.Parse(drRow["qty"].ToString()));
                drRow["price"] = Convert.ToString(-Double.Parse(drRow["price"].ToString()));
                drRow["sup_amt"] = Convert.ToString(-Double.Parse(drRow["sup_amt"].ToString()));
                drRow["vat"] = Convert.ToString(-Double.Parse(drRow["vat"].ToString()));
            }
            return dTable;
        }

        /// <summary>
        /// 공인인증서 관련 테이블 생성
        /// </summary>
        private DataTable GetEtaxTable(DataTable _mDtTable) {
            // Builds the table sent for publishing. Header values are copied into each row, and
            // line items are filled in a second pass. With m_bchkEtaxType set, there are at most
            // four rows, and every line from the fourth onward is folded into row four.
            string sQuery = string.Empty;
            int iCnt = 0;

            string s_qty = string.Empty;
            string s_dealdate = string.Empty;
            string s_pname = string.Empty;
            string s_pnorm = string.Empty;
            string s_unit = string.Empty;
            string s_price = string.Empty;
            string s_sup_amt = string.Empty;
            string s_vat = string.Empty;
            string s_remarks = string.Empty;
            string s_sup_amt_sum = string.Empty;
            string s_vat_sum = string.Empty;

            DataTable dTable = null;

            // The query supplies the column layout of the send table; its first returned row is
            // removed just below.
            sQuery = ModETax_OpenNet.Get_EtaxSql();

            if(dTable != null) {
                dTable.Dispose();
            }

            dTable = GVar.Db.GetDataTable(sQuery, true);
            dTable.Rows.RemoveAt(0);   //첫줄 제거

            iCnt = _mDtTable.Rows.Count;

            // Folding caps the row count at four. For example, six source lines give four rows,
            // and two lines give two.
            if(m_bchkEtaxType) {
                if(iCnt < 4) {
                    iCnt = _mDtTable.Rows.Count;
                } else {
                    iCnt = 4;
                }
            }

            // Totals cover every source line, including the folded ones. An empty table yields
            // DBNull, which becomes empty text.
            s_sup_amt_sum = _mDtTable.Compute("sum(sup_amt)", "").ToString();
            s_vat_sum = _mDtTable.Compute("sum(vat)", "").ToString();
            string sConstr = string.Empty;
            string sComp_Name = string.Empty;

            // The project name is appended in braces only when projects are used and the PC
            // setting is true. For example, a name "Acme" with project "Site" becomes
            // "Acme{Site}". The setting is parsed with bool.Parse and defaults to "False".
            if(m_bProjectUseYn) {
                if(bool.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_프로젝트명출력", false.ToString())) == true) {
                    sConstr = GetConstrtName(int.Parse(_mDtTable.Rows[0]["midx"].ToString()));
                    if(sConstr != string.Empty) {
                        sComp_Name = _mDtTable.Rows[0]["c_comp_name"].ToString() + "{" + sConstr + "}";
                    } else {
                        sComp_Name = _mDtTable.Rows[0]["c_comp_name"].ToString();
                    }
                } else {
                    sComp_Name = _mDtTable.Rows[0]["c_comp_name"].ToString();
                }
            } else {
                sComp_Name = _mDtTable.Rows[0]["c_comp_name"].ToString();
            }

            for(int i = 0; i < iCnt; i++) {
                DataRow drInfo = _mDtTable.Rows[i];
                DataRow drRow = dTable.NewRow();

                drRow["midx"] = drInfo["midx"].ToString();
                drRow["pubcode"] = "";
                // Source dates are parsed with Convert.ToDateTime and sent as yyyyMMdd text.
                drRow["writedate"] = Convert.ToDateTime(drInfo["writedate"].ToString()).ToString("yyyyMMdd");
                if(m_bTaxKindChange) {
                    // For change reason "05" the type comes from m_sOriginTaxtype, which
                    // GetEtaxChangeTable sets, so that method must have run first for this value
                    // to be meaningful.
                    if(m_sTaxCngReason == "05") {
                        drRow["tax_type"] = ModETax_OpenNet.GetTaxTypeCode(m_sOriginTaxtype, m_bTaxKindChange);
                        drRow["tax_type_real"] = m_sOriginTaxtype;
                    } else {
                        drRow["tax_type"] = ModETax_OpenNet.GetTaxTypeCode(drInfo["tax_type"].ToString(), m_bTaxKindChange);
                        drRow["tax_type_real"] = drInfo["tax_type"].ToString();
                    }
                } else {
                    drRow["tax_type"] = ModETax_OpenNet.GetTaxTypeCode(drInfo["tax_type"].ToString(), m_bTaxKindChange);
                    drRow["tax_type_real"] = drInfo["tax_type"].ToString();
                }
                drRow["recved_yn"] = drInfo["recved_yn"].ToString();
                drRow["remarks_m"] = drInfo["remarks_m"].ToString();
                drRow["sup_amt_sum"] = s_sup_amt_sum;
                drRow["vat_sum"] = s_vat_sum;
                // The code is the row's midx followed by "T" when SMS is chosen and "F" otherwise;
                // for example, midx 120 gives "120T".
                if(m_bchkSMS) {
                    drRow["apptaxcode"] = drInfo["midx"].ToString() + "T";
                } else {
                    drRow["apptaxcode"] = drInfo["midx"].ToString() + "F";
                }

                drRow["o_comp_sn"] = drInfo["o_comp_sn"].ToString();
                drRow["o_sub_comp_sn"] = drInfo["o_sub_comp_sn"].ToString();
                drRow["o_ceo_name"] = drInfo["o_ceo_name"].ToString();
                drRow["o_comp_name"] = drInfo["o_comp_name"].ToString();
                drRow["o_biz_status"] = drInfo["o_biz_status"].ToString();
                drRow["o_biz_item"] = drInfo["o_biz_item"].ToString();
                drRow["o_addr"] = drInfo["o_addr"].ToString();
                drRow["o_tax_charge_name"] = drInfo["o_tax_charge_name"].ToString();
                drRow["o_tax_charge_hpno"] = drInfo["o_tax_charge_hpno"].ToString();
                drRow["o_tax_charge_email"] = drInfo["o_tax_charge_email"].ToString();

                drRow["c_comp_sn"] = drInfo["c_comp_sn"].ToString();
                if(m_bSingleCust_yn) {
                    drRow["c_sub_comp"] = s_SubComp;
                } else {
                    drRow["c_sub_comp"] = drInfo["c_sub_comp"].ToString();
                }
                drRow["c_ceo_name"] = drInfo["c_ceo_name"].ToString();
                drRow["c_comp_name"] = sComp_Name;
                drRow["c_biz_status"] = drInfo["c_biz_status"].ToString();
                drRow["c_biz_item"] = drInfo["c_biz_item"].ToString();
                drRow["c_addr"] = drInfo["c_addr"].ToString();
                drRow["c_tax_charge_name"] = drInfo["c_tax_charge_name"].ToString();
                drRow["c_tax_charge_hpno"] = drInfo["c_tax_charge_hpno"].ToString();
                drRow["c_tax_charge_email"] = drInfo["c_tax_charge_email"].ToString();
                drRow["c_tax_charge_name2"] = drInfo["c_tax_charge_name2"].ToString();
                drRow["c_tax_charge_hpno2"] = drInfo["c_tax_charge_hpno2"].ToString();
                drRow["c_tax_charge_email2"] = drInfo["c_tax_charge_email2"].ToString();

                // Change fields are filled only for an amendment; a normal issue sends them empty.
                if(m_bTaxKindChange) {
                    drRow["changereason"] = m_sTaxCngReason;
                    drRow["changebilldate"] = m_sTaxCngDate;
                    drRow["changebillappv"] = m_sTaxCngAPPV;
                    drRow["remarks_m"] = drInfo["remarks_m"].ToString();
                } else {
                    drRow["changereason"] = "";
                    drRow["changebilldate"] = "";
                    drRow["changebillappv"] = "";
                }

                dTable.Rows.Add(drRow);
            }

            for(int i = 0; i < _mDtTable.Rows.Count; i++) {
                DataRow drInfo = _mDtTable.Rows[i];
                if(m_bchkEtaxType) {
                    if(i < 3) {
                        DataRow drRow = dTable.Rows[i];

                        drRow["seq"] = drInfo["seq"].ToString();
                        drRow["dealdate"] = Convert.ToDateTime(drInfo["dealdate"].ToString()).ToString("yyyyMMdd");
                        drRow["pname"] = drInfo["pname"].ToString();
                        drRow["pnorm"] = drInfo["pnorm"].ToString();
                        drRow["unit"] = drInfo["unit"].ToString();
                        drRow["qty"] = drInfo["qty"].ToString();
                        drRow["price"] = drInfo["price"].ToString();
                        drRow["sup_amt"] = drInfo["sup_amt"].ToString();
                        drRow["vat"] = drInfo["vat"].ToString();
                        drRow["remarks_d"] = drInfo["remarks_d"].ToString();
                    } else {
                        if(_mDtTable.Rows.Count < 4) {
                            DataRow drRow = dTable.Rows[i];

                            drRow["seq"] = drInfo["seq"].ToString();
                            drRow["dealdate"] = Convert.ToDateTime(drInfo["dealdate"].ToString()).ToString("yyyyMMdd");
                            drRow["pname"] = drInfo["pname"].ToString();
                            drRow["pnorm"] = drInfo["pnorm"].ToString();
                            drRow["unit"] = drInfo["unit"].ToString();
                            drRow["qty"] = drInfo["qty"].ToString();
                            drRow["price"] = drInfo["price"].ToString();
                            drRow["sup_amt"] = drInfo["sup_amt"].ToString();
                            drRow["vat"] = drInfo["vat"].ToString();
                            drRow["remarks_d"] = drInfo["remarks_d"].ToString();
                        } else {
                            // The fourth line supplies the date and name of the folded row. Each
                            // later line adds only its qty, sup_amt and vat.
                            if(i == 3) {
                                s_dealdate = Convert.ToDateTime(drInfo["dealdate"].ToString()).ToString("yyyyMMdd");
                                s_pname = drInfo["pname"].ToString();
                                s_pnorm = "";
                                s_unit = "";
                                s_qty = drInfo["qty"].ToString();
                                s_price = "0";
                                s_sup_amt = drInfo["sup_amt"].ToString();
                                s_vat = drInfo["vat"].ToString();
                                s_remarks = "";
                            } else {
                                s_qty = (Double.Parse(s_qty) + Double.Parse(drInfo["qty"].ToString())).ToString();
                                s_sup_amt = (Double.Parse(s_sup_amt) + Double.Parse(drInfo["sup_amt"].ToString())).ToString();
                                s_vat = (Double.Parse(s_vat) + Double.Parse(drInfo["vat"].ToString())).ToString();
                            }

                            // On the last line the totals are written to row 3, with seq "4" and
                            // price "0". For example, six lines with sup_amt 100, 200 and 300 in
                            // places four to six give a folded sup_amt of 600, and the name is
                            // formatted with an extra count of 2.
                            if(i == _mDtTable.Rows.Count - 1) {
                                DataRow drRow = dTable.Rows[3];
                                drRow["seq"] = "4";
                                drRow["dealdate"] = s_dealdate;
                                if(_mDtTable.Rows.Count - 4 == 0) {
                                    drRow["pname"] = s_pname;
                                } else {
                                    drRow["pname"] = String.Format(Properties.Resources.Str05813, s_pname, (_mDtTable.Rows.Count - 4).ToString());
                                }
                                drRow["pnorm"] = s_pnorm;
                                drRow["unit"] = s_unit;
                                drRow["qty"] = s_qty;
                                drRow["price"] = s_price;
                                drRow["sup_amt"] = s_sup_amt;
                                drRow["vat"] = s_vat;
                                drRow["remarks_d"] = s_remarks;
                            }
                        }
                    }
                } else {
                    DataRow drRow = dTable.Rows[i];

                    drRow["seq"] = drInfo["seq"].ToString();
                    drRow["dealdate"] = Convert.ToDateTime(drInfo["dealdate"].ToString()).ToString("yyyyMMdd");
                    drRow["pname"] = drInfo["pname"].ToString();
                    drRow["pnorm"] = drInfo["pnorm"].ToString();
                    drRow["unit"] = drInfo["unit"].ToString();
                    drRow["qty"] = drInfo["qty"].ToString();
                    drRow["price"] = drInfo["price"].ToString();
                    drRow["sup_amt"] = drInfo["sup_amt"].ToString();
                    drRow["vat"] = drInfo["vat"].ToString();
                    drRow["remarks_d"] = drInfo["remarks_d"].ToString();
                }
            }
            return dTable;
        }

        /// <summary>
        /// 계산서 발행
        /// </summary>
        private bool ETaxChange_Send(DataTable _mDtTable) {
            // 전자세금계산서
            if(!ModETax_OpenNet.OPNET_PubLargeEbill_Case(_mDtTable, this.Owner, false)) {
                return false;
            }

            if(m_sTaxCngReason == "01") {
                if(GVar.ConfigPC.GetValue("세금계산서인쇄_기재사항정정매출등록", false.ToString()) == true.ToString()) {
                    //수정세금계산서를 매출로 등록
                    SaveAutoMinusTax(_mDtTable, true);
                }
                else {
                    SaveAutoMinusTax(_mDtTable);
                }
            } else {
                SaveAutoMinusTax(_mDtTable);
            }

            return true;
        }
        /// <summary>
        /// 계산서 발행
        /// </summary>
        private bool ETax_Send(DataTable _mDtTable, bool _bMutilYn = false) {
            if(!ModETax_OpenNet.OPNET_PubLargeEbill_Case(_mDtTable, this.Owner, _bMutilYn)) {
                //오류
                return false;
            }

            string query = string.Empty;
            DataRow drInfo = _mDtTable.Rows[0];
            query = " update sale_tax_m set ";
            query = query + " etax_srvc_no = '" + GMod.CnvSQLData(drInfo["pubcode"]?.ToString()) + "'";
            query = query + " , etax_appv_no = '" + GMod.CnvSQLData(drInfo["sappvno"]?.ToString()) + "'";
            query = query + " , cng_reason = '" + GMod.CnvSQLData(drInfo["changereason"]?.ToString()) + "'";
            query += " where ";
            query = query + " midx = " + drInfo["midx"]?.ToString();

            // Only a negative result is treated as failure, so an update that matches zero rows
            // still counts as success.
            if(GVar.Db.ExecuteNonQuery(query) < 0) {
                return false;
            }

            // Runs as a separate statement after the first update, so if this one fails the
            // numbers written above remain.
            query = " update sale_tax_m set ";
            query += " issue_state = 2";
            query += " where ";
            query = query + " midx = " + drInfo["midx"]?.ToString();
            if(GVar.Db.ExecuteNonQuery(query) < 0) {
                return false;
            }

            return true;
        }
    }
}
