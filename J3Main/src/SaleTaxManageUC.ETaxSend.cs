/*
 * Publishes electronic tax invoices through ModETax_OpenNet and records the results in the
 * sale_tax_m and sale_tax_d tables. GetEtaxTable, GetEtaxChangeTable and GetEtaxChangeDisPlayTable
 * reshape invoice rows into the column layout that ModETax_OpenNet's SQL returns, and
 * GetEtaxChangeTable edits its input table in place. ETax_Send publishes and then writes the
 * service number, approval number, change reason and issue_state onto the existing sale_tax_m row.
 * ETaxChange_Send publishes a change and then calls SaveAutoMinusTax, which stores a new invoice
 * whose lines negate the original and can also add a matching sale record. The methods share form
 * fields such as m_sTaxCngReason and m_sOriginTaxtype, which GetEtaxChangeTable sets and
 * GetEtaxTable reads when the change reason is "05"; DeleteTaxNo removes a half-written invoice.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using Microsoft.Win32;

using MjLib;
using MjLib.DB;

using J3Main.BaseClasses;
using J3Main.DbObject;

namespace J3Main
{
    public partial class SaleTaxManageUC : MdiChildCommon
    {
        /// <summary>
        /// Stores the invoice for a published change as a new sale_tax_m header with sale_tax_d
        /// lines under a freshly obtained midx (lastmidx). If the first row's midx is empty, the
        /// header and lines are built from the table's own values. Otherwise the stored invoice is
        /// copied by INSERT ... SELECT with quantities and amounts negated, and a matching sale is
        /// also written when _bInsSale survives the checks. Each failure shows a message and
        /// returns. Account book entries and the final TransInsert call are reached only after
        /// every write has succeeded.
        /// </summary>
        private void SaveAutoMinusTax(System.Data.DataTable _dTable, bool _bInsSale = false)
        {
            DataRow drNew;
            string _sQry = string.Empty;
            int lastmidx = 0;

            // All header values (midx, pubcode, sappvno, changereason, writedate, tax_type_real,
            // recved_yn) come from the first row only; an empty table throws here.
            drNew = _dTable.Rows[0];

            // 국세청 전송 정보를 획득해서 저장함
            string midx = drNew["midx"].ToString();
            string _pubcode = drNew["pubcode"].ToString();
            string _appvno = drNew["sappvno"].ToString();
            string _changereason = drNew["changereason"].ToString();

            // Called with the first row before any INSERT is built; the INSERTs below then parse
            // m_sTaxSn, m_sBookNo and m_sIsueNo as integers.
            GetETaxStartSerial(drNew);

            // The plus sale is kept only when the electronic invoice database can be opened and
            // returns the code checked below.
            if (_bInsSale)
            {
                // A separate MySQL connection, not GVar.Db, is opened with the host from
                // ModETax_OpenNet and with the database name, user and password decrypted by
                // Crypto.DecryptAES128 using GVar.CRYPT_KEY; the extra option string enables user
                // variables in queries.
                Database dbTemp = new DbMySQL();

                // 전자세금계산서 DB에 접속
                if (!dbTemp.OpenDB(ModETax_OpenNet.EBILL_DB_HOST, Crypto.DecryptAES128(ModETax_OpenNet.EBILL_DB_NAME, GVar.CRYPT_KEY),
                                        Crypto.DecryptAES128(ModETax_OpenNet.EBILL_DB_USER, GVar.CRYPT_KEY),
                                        Crypto.DecryptAES128(ModETax_OpenNet.EBILL_DB_PWD, GVar.CRYPT_KEY),
                                        ";allow user variables=true;"))
                {
                    // If the electronic invoice database cannot be opened, only the minus invoice
                    // is saved, without the replacement sale.
                    dbTemp.CloseDB();
                    _bInsSale = false;
                }
                // Stays empty when the connection failed, so the "53" check below also clears
                // _bInsSale in that case.
                string _eBillAppCode = string.Empty;

                if (_bInsSale)
                {
                    // Reads APP_CODE from tn_eaaa_mjdata through GetMaxData for the approval
                    // number being saved, then closes the connection at once because nothing else
                    // is read from it.
                    _eBillAppCode = dbTemp.GetMaxData("tn_eaaa_mjdata", "APP_CODE", "ETAXBIL_APPV_NO = '" + GMod.CnvSQLData(_appvno) + "'");
                    dbTemp.CloseDB();
                }

                // Only the exact string "53" keeps the plus sale; an empty or any other code
                // leaves only the minus invoice.
                if (_eBillAppCode != "53")
                {
                    // 완료코드가 일반과세자가 아니면 수정세금계산서를 등록하지 아니함
                    _bInsSale = false;
                }
            }

            // 완전 동일한 국세청 발행일자를 사용하는것을 방지함...
            sIssueTime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            // An empty midx means there is no stored invoice to copy, so the header and lines are
            // built from the DataTable values; otherwise the stored invoice with that midx is the
            // source.
            if (midx == "")
            {
                // 신규인 경우
                string _writedate = string.Empty;

                // Without both m_sOcode_Hide and m_sCcode_Hide the method returns silently and
                // writes nothing.
                if (m_sOcode_Hide == "" || m_sCcode_Hide == "")
                {
                    return;
                }

                _sQry = " INSERT INTO sale_tax_m ( ";
                _sQry += " ocode, taxsn, bookno1, bookno2, immd_yn, tax_type, ccode, writedate,";
                _sQry += " issue_dttime, blank, remarks, recved_yn, card_yn, etax_appv_no, etax_srvc_no, cng_reason,";
                _sQry += " data_created, data_creator, data_updater)";
                _sQry += " VALUES ( ";
                _sQry += " " + m_sOcode_Hide;
                // int.Parse throws on non-numeric text and drops leading zeros, so "007" is
                // written as 7.
                _sQry += " , " + int.Parse(m_sTaxSn).ToString();
                _sQry += " , " + int.Parse(m_sBookNo).ToString();
                _sQry += " , " + int.Parse(m_sIsueNo).ToString();
                // immd_yn is always 1 on this path.
                _sQry += " , 1";
                // tax_type_real values "00", "01" and "02" are written as 0, 1 and 2.
                if (drNew["tax_type_real"].ToString() == "00")
                {
                    _sQry += " , 0";
                }
                else if (drNew["tax_type_real"].ToString() == "01")
                {
                    _sQry += " , 1";
                }
                else if (drNew["tax_type_real"].ToString() == "02")
                {
                    _sQry += " , 2";
                }
                _sQry += " , " + m_sCcode_Hide;
                // writedate arrives as yyyyMMdd text and is reformatted to yyyy-MM-dd; ParseExact
                // throws on any other shape, including an empty string.
                _writedate = DateTime.ParseExact(drNew["writedate"].ToString(),
                    @"yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture).ToString("yyyy-MM-dd");
                _sQry += " , '" + _writedate + "'";
                // issue_dttime is the write date at midnight, not the current time held in
                // sIssueTime.
                _sQry += " , '" + _writedate + " 00:00:00'";
                // blank is 0 and remarks is empty; after that, recved_yn "01" becomes 1 and
                // anything else 0, and card_yn is 0.
                _sQry += " , 0";
                _sQry += " , ''";
                if (drNew["recved_yn"].ToString() == "01")
                {
                    _sQry += " , 1";
                }
                else
                {
                    _sQry += " , 0";
                }
                _sQry += " , 0";
                // The approval number goes to etax_appv_no and the pubcode to etax_srvc_no,
                // matching the column order above.
                _sQry += ", '" + GMod.CnvSQLData(_appvno) + "'";
                _sQry += ", '" + GMod.CnvSQLData(_pubcode) + "'";
                _sQry += ", '" + GMod.CnvSQLData(_changereason) + "'";
                _sQry += ", NOW()";
                _sQry += ", " + GVar.LoginUser.UserCode.ToString();
                _sQry += ", " + GVar.LoginUser.UserCode.ToString();
                _sQry += " )";

                // Zero or fewer affected rows counts as failure; nothing has been written yet, so
                // the method only reports and returns.
                if (GVar.Db.ExecuteNonQuery(_sQry) <= 0)
                {
                    System.Windows.MessageBox.Show(Properties.Resources.Str06050, Properties.Resources.Str01055);
                    return;
                }

                // The new header's midx, used as the parent of every detail line and passed to the
                // print log and the account book entries.
                lastmidx = m_dbObject.GetLastID();

                // One sale_tax_d line per input row, numbered from 1, so three rows give seq 1, 2,
                // 3.
                for(int i=0;i<_dTable.Rows.Count;i++)
                {
                    DataRow _dr = _dTable.Rows[i];

                    _writedate = "";

                    // A line without its own dealdate takes the header writedate of the first row.
                    if (_dr["dealdate"].ToString() == "")
                    {
                        _writedate = DateTime.ParseExact(drNew["writedate"].ToString(),
                            @"yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture).ToString("yyyy-MM-dd");
                    }
                    else
                    {
                        _writedate = DateTime.ParseExact(_dr["dealdate"].ToString(),
                            @"yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture).ToString("yyyy-MM-dd");
                    }

                    _sQry = " INSERT INTO sale_tax_d ( midx, seq, dealdate, pname, pnorm, unit, ";
                    _sQry += " qty, price, sup_amt, vat, remarks, ";
                    _sQry += " data_created, data_creator, data_updater) ";
                    _sQry += " VALUES ( ";
                    _sQry += " " + lastmidx.ToString();
                    _sQry += ", " + (i + 1).ToString();
                    _sQry += " ,'" + _writedate + "'";
                    _sQry += " ,'" + GMod.CnvSQLData(_dr["pname"].ToString()) + "'";
                    _sQry += " ,'" + GMod.CnvSQLData(_dr["pnorm"].ToString()) + "'";
                    _sQry += " ,'" + GMod.CnvSQLData(_dr["unit"].ToString()) + "'";
                    // Numeric fields are parsed as double, so non-numeric text throws before the
                    // INSERT runs.
                    _sQry += " ," + double.Parse(_dr["qty"].ToString()).ToString();
                    _sQry += " ," + double.Parse(_dr["price"].ToString()).ToString();
                    _sQry += " ," + double.Parse(_dr["sup_amt"].ToString()).ToString();
                    _sQry += " ," + double.Parse(_dr["vat"].ToString()).ToString();
                    _sQry += " , ''";
                    _sQry += " , NOW()";
                    _sQry += " , " + GVar.LoginUser.UserCode.ToString();
                    _sQry += " , " + GVar.LoginUser.UserCode.ToString();
                    _sQry += " )";

                    // A failed line deletes the header and any lines already stored under lastmidx
                    // through DeleteTaxNo, so no partial invoice remains.
                    if (GVar.Db.ExecuteNonQuery(_sQry) <= 0)
                    {
                        DeleteTaxNo(lastmidx);
                        System.Windows.MessageBox.Show(Properties.Resources.Str06050, Properties.Resources.Str01055);
                        return;
                    }

                    // Logged once per detail line, each time with the same lastmidx and
                    // sIssueTime.
                    m_dbObject.WriteInnerPrnLog(1, lastmidx, lastmidx, sIssueTime);
                }

                // 거래원장에 기록한다....
                InsertAccountbook_Det(lastmidx, true);
            }
            else
            {
                // Copies ocode, tax_type, ccode, writedate, issue_dttime, blank, remarks,
                // recved_yn and card_yn from the stored invoice. The serial numbers, approval
                // number, service number, change reason and audit fields are new.
                _sQry = " INSERT INTO sale_tax_m ( ";
                _sQry += " ocode, taxsn, bookno1, bookno2, immd_yn, tax_type, ccode, writedate,";
                _sQry += " issue_dttime, blank, remarks, recved_yn, card_yn, etax_appv_no, etax_srvc_no, cng_reason,";
                _sQry += " data_created, data_creator, data_updater)";
                _sQry += " SELECT a.ocode ";
                _sQry += " , " + int.Parse(m_sTaxSn).ToString();
                _sQry += " , " + int.Parse(m_sBookNo).ToString();
                _sQry += " , " + int.Parse(m_sIsueNo).ToString();
                // immd_yn is 0 when a plus sale will follow and 1 for a minus invoice alone.
                if (_bInsSale)
                {
                    _sQry += " , 0, a.tax_type, a.ccode, a.writedate,";
                }
                else
                {
                    _sQry += " , 1, a.tax_type, a.ccode, a.writedate,";
                }
                _sQry += " a.issue_dttime, a.blank, a.remarks, a.recved_yn, a.card_yn ";
                _sQry += ", '" + GMod.CnvSQLData(_appvno) + "'";
                _sQry += ", '" + GMod.CnvSQLData(_pubcode) + "'";
                _sQry += ", '" + GMod.CnvSQLData(_changereason) + "'";
                _sQry += ", NOW()";
                _sQry += ", " + GVar.LoginUser.UserCode.ToString();
                _sQry += ", " + GVar.LoginUser.UserCode.ToString();
                // If no row has that midx, the INSERT ... SELECT affects zero rows and the failure
                // branch below runs.
                _sQry += " from sale_tax_m as a where a.midx =" + int.Parse(midx).ToString();

                if (GVar.Db.ExecuteNonQuery(_sQry) <= 0)
                {
                    System.Windows.MessageBox.Show(Properties.Resources.Str06050, Properties.Resources.Str01055);
                    return;
                }

                // Parent midx of the negated lines and the value passed to the print log, account
                // book entries and TransInsert below.
                lastmidx = m_dbObject.GetLastID();


                // 수정세금계산서 마이너스(-) 처리 ==========================
                _sQry = string.Empty;
                // Every line of the stored invoice is copied under lastmidx with seq, dealdate and
                // price kept and with qty, sup_amt and vat negated: qty 3, price 1000, sup_amt
                // 3000, vat 300 becomes -3, 1000, -3000, -300.
                _sQry = " INSERT INTO sale_tax_d ( midx, seq, dealdate, pname, pnorm, unit, ";
                _sQry += " qty, price, sup_amt, vat, remarks, ";
                _sQry += " data_created, data_creator, data_updater) ";
                _sQry += " SELECT ";
                _sQry += lastmidx.ToString();
                _sQry += " , seq, dealdate, pname, pnorm, unit ";
                _sQry += " , -qty, price, -sup_amt, -vat, remarks ";
                _sQry += " , NOW()";
                _sQry += " , " + GVar.LoginUser.UserCode.ToString();
                _sQry += " , " + GVar.LoginUser.UserCode.ToString();
                _sQry += " from sale_tax_d as a where a.midx = " + int.Parse(midx).ToString();

                // An original without lines copies zero rows, which counts as failure and removes
                // the new header through DeleteTaxNo.
                if (GVar.Db.ExecuteNonQuery(_sQry) <= 0)
                {
                    DeleteTaxNo(lastmidx);
                    System.Windows.MessageBox.Show(Properties.Resources.Str06050, Properties.Resources.Str01055);
                    return;
                }

                // ============================== 수정세금계산서 마이너스 처리 끝
                // 이 소스는 수정세금계산서 추가매출은 예외 처리됨...

                if (_bInsSale)
                {
                    // 수정세금계산서의 플러스처리 ============================

                    DbObject.TableBase mDBMaster = new DbObject.SaleMstTable(GVar.Db, BizMode.SALE);
                    // The sale is written through SaleMstTable and SaleDetTable objects in
                    // BizMode.SALE, both on GVar.Db like the invoice queries above.
                    DbObject.TableBase mDBDetail = new DbObject.SaleDetTable(GVar.Db, BizMode.SALE);
                    DataTable _dTableSaleM = GVar.Db.GetEmptyDataTable(mDBMaster.TableName);
                    DataRow drMaster = null;
                    DataRow drSaveTaxM = null;

                    _sQry = string.Empty;
                    // Customer, owner and write date come from the stored original invoice (midx),
                    // not from the new header lastmidx.
                    _sQry = " SELECT ccode, ocode, writedate FROM sale_tax_m WHERE midx = " + int.Parse(midx).ToString();
                    drSaveTaxM = GVar.Db.GetDataRow(_sQry);

                    // Master info setting ---------------------
                    drMaster = mDBMaster.GetNewRow(_dTableSaleM);
                    // The sale's dealdate is the original invoice's writedate, and input_type
                    // marks it as TAX_AUTO_SALE.
                    drMaster["dealdate"] = drSaveTaxM["writedate"];
                    drMaster["ccode"] = drSaveTaxM["ccode"];
                    drMaster["ocode"] = drSaveTaxM["ocode"];
                    drMaster["input_type"] = DataInputPath.TAX_AUTO_SALE;
                    drMaster["data_creator"] = GVar.LoginUser.UserCode;
                    drMaster["data_updater"] = GVar.LoginUser.UserCode;

                    // Returning here leaves the minus invoice written above in place, with no
                    // account book entries and no TransInsert call.
                    if (mDBMaster.InsertRow(drMaster) == false)
                    {
                        MessageBox.Show(Properties.Resources.Str06265, Properties.Resources.Str01055);
                        return;
                    }

                    // Detail info setting ---------------------
                    _sQry = "SELECT * FROM sale_d WHERE taxno = " + int.Parse(midx).ToString();

                    // Loads every sale_d line whose taxno points at the original invoice; each one
                    // becomes a new line of the sale created above.
                    DataTable _dTableSaleD = GVar.Db.GetDataTable(_sQry, true, false);

                    int iSeq = 0;
                    foreach (DataRow drDetail in _dTableSaleD.Rows)
                    {
                        // The master's midx as held in drMaster after InsertRow.
                        int iNewMidx = GMod.ConvertToInt(drMaster["midx"]);
                        drDetail["midx"] = iNewMidx;
                        // Lines are renumbered from 1 in the order the query returns them.
                        drDetail["seq"] = ++iSeq;
                        // qty, sup_amt, vat, tot_amt, box_qty and pce_qty are negated, while price
                        // and the other columns keep their loaded values; for example, qty 2 and
                        // tot_amt 2200 become -2 and -2200.
                        drDetail["qty"] = GMod.ConvertToDouble(drDetail["qty"]) * (-1);
                        drDetail["sup_amt"] = GMod.ConvertToDouble(drDetail["sup_amt"]) * (-1);
                        drDetail["vat"] = GMod.ConvertToDouble(drDetail["vat"]) * (-1);
                        drDetail["tot_amt"] = GMod.ConvertToDouble(drDetail["tot_amt"]) * (-1);
                        drDetail["box_qty"] = GMod.ConvertToDouble(drDetail["box_qty"]) * (-1);
                        drDetail["pce_qty"] = GMod.ConvertToDouble(drDetail["pce_qty"]) * (-1);
                        drDetail["data_creator"] = GVar.LoginUser.UserCode;
                        drDetail["data_updater"] = GVar.LoginUser.UserCode;
                        drDetail["input_type"] = DataInputPath.TAX_AUTO_SALE;

                        // A failure here returns with the minus invoice, the sale master and any
                        // earlier lines already written.
                        if (mDBDetail.InsertRow(drDetail, drMaster) == false)
                        {
                            MessageBox.Show(Properties.Resources.Str06265, Properties.Resources.Str01055);
                            return;
                        }

                        // Logged once per sale line with the tax header lastmidx and sIssueTime.
                        m_dbObject.WriteInnerPrnLog(1, lastmidx, lastmidx, sIssueTime);

                        _sQry = "";
                        // drDetail now holds the new midx and seq, so this UPDATE links the
                        // just-inserted sale line, not the original, to the new tax header: with a
                        // new master midx of 120 and the second line, it updates the row with midx
                        // 120 and seq 2.
                        _sQry = "UPDATE sale_d SET taxno = " + lastmidx.ToString() + " WHERE midx = " + int.Parse(drDetail["midx"].ToString()).ToString() + " and seq = " + int.Parse(drDetail["seq"].ToString()).ToString();

                        // Zero affected rows counts as failure.
                        if (GVar.Db.ExecuteNonQuery(_sQry) <= 0)
                        {
                            MessageBox.Show(Properties.Resources.Str06265, Properties.Resources.Str01055);
                            return;
                        }
                    }
                    // ---------------------------------------------------------------------

                    // 거래원장에 기록한다....
                    InsertAccountbook_Det(lastmidx, false);

                    // ============================ 수정세금계산서의 플러스 처리
                }
                else
                {
                    // 아니면, 마이너스 전표만 발생함
                    InsertAccountbook_Det(lastmidx, true);
                }

            }

            // 이마란스 관련 처리임 =================================================
            if (GVar.Db.DbUser == "user0001" ||
                GVar.Db.DbUser == "user0002")
            {
                // Runs only for two specific database users, and only after every write above
                // succeeded, since each failure path returns earlier.
                m_ModAmaranth10.TransInsert(lastmidx);
            }
            // ====================================== 이마란스 관련 처리임 끝
        }


        /// <summary>
        /// Removes the lines of the given sale_tax_m midx before the header itself; the row counts
        /// of both statements are ignored, so a midx with no rows simply deletes nothing.
        /// </summary>
        private void DeleteTaxNo(int _iMidx)
        {
            string _sQry = string.Empty;
            _sQry = "delete from sale_tax_d where midx = " + _iMidx.ToString();
            GVar.Db.ExecuteNonQuery(_sQry);
            _sQry = "delete from sale_tax_m where midx = " + _iMidx.ToString();
            GVar.Db.ExecuteNonQuery(_sQry);
        }

        /// <summary>
        /// Sets m_bETaxLogin before calling OPNET_LogIn with the owner window and clears it again
        /// only when that login returns false; the login result is passed back unchanged.
        /// </summary>
        private bool ETax_LogIn(int inCertFlag, bool bReLogin = false)
        {
            m_bETaxLogin = true;

            if (ModETax_OpenNet.OPNET_LogIn(Owner, false) == false)
            {
                m_bETaxLogin = false;
                return false;
            }

            return true;
        }


        private DataTable GetEtaxChangeDisPlayTable(DataTable _mDtTable)
        {
            DataTable _dTable = null;
            string _sQry = string.Empty;

            // The query from Get_EtaxDisPlaySql supplies the column layout; its first returned row
            // is dropped below, so only the rows built from _mDtTable remain.
            _sQry = ModETax_OpenNet.Get_EtaxDisPlaySql();
            _dTable = GVar.Db.GetDataTable(_sQry);

            if (_dTable != null)
            {
                // writedate and dealdate are added as DateTime columns so the dates parsed below
                // can be stored as dates.
                DataColumn col = new DataColumn("writedate", typeof(System.DateTime));
                _dTable.Columns.Add(col);

                DataColumn col2 = new DataColumn("dealdate", typeof(System.DateTime));
                _dTable.Columns.Add(col2);
            }
            _dTable.Rows.RemoveAt(0);

            for (int i = 0; i < _mDtTable.Rows.Count; i++)
            {
                DataRow _mdRow = _mDtTable.Rows[i];

                DataRow _newRow = _dTable.NewRow();

                // Called on each source row before any of its fields are read.
                ModETax_OpenNet.GetChangeEtaxBigo(_mdRow);

                _newRow["midx"] = _mdRow["midx"].ToString();
                _newRow["pubcode"] = _mdRow["pubcode"].ToString();
                // Parses the yyyyMMdd text into a DateTime; any other shape throws.
                _newRow["writedate"] = DateTime.ParseExact(_mdRow["writedate"].ToString(),
                    @"yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                _newRow["tax_type"] = _mdRow["tax_type"].ToString();
                _newRow["recved_yn"] = _mdRow["recved_yn"].ToString();

                _newRow["remarks_m"] = _mdRow["remarks_m"].ToString();
                // Totals and line amounts are parsed as double; empty or non-numeric text throws.
                _newRow["sup_amt_sum"] = double.Parse(_mdRow["sup_amt_sum"].ToString());
                _newRow["vat_sum"] = double.Parse(_mdRow["vat_sum"].ToString());
                _newRow["apptaxcode"] = _mdRow["apptaxcode"];

                _newRow["changereason"] = _mdRow["changereason"].ToString();

                _newRow["o_comp_sn"] = _mdRow["o_comp_sn"].ToString();
                _newRow["o_sub_comp_sn"] = _mdRow["o_sub_comp_sn"].ToString();
                _newRow["o_ceo_name"] = _mdRow["o_ceo_name"].ToString();
                _newRow["o_comp_name"] = _mdRow["o_comp_name"].ToString();
                _newRow["o_biz_status"] = _mdRow["o_biz_status"].ToString();
                _newRow["o_biz_item"] = _mdRow["o_biz_item"].ToString();
                _newRow["o_addr"] = _mdRow["o_addr"].ToString();
                _newRow["o_tax_charge_name"] = _mdRow["o_tax_charge_name"].ToString();
                _newRow["o_tax_charge_hpno"] = _mdRow["o_tax_charge_hpno"].ToString();
                _newRow["o_tax_charge_email"] = _mdRow["o_tax_charge_email"].ToString();

                _newRow["c_comp_sn"] = _mdRow["c_comp_sn"].ToString();

                // With a single customer, every row takes c_sub_comp from s_SubComp instead of
                // from the source row.
                if (m_bSingleCust_yn)
                {
                    //거래처 하나
                    _newRow["c_sub_comp"] = s_SubComp;
                }
                else
                {
                    _newRow["c_sub_comp"] = _mdRow["c_sub_comp"].ToString();
                }

                _newRow["c_ceo_name"] = _mdRow["c_ceo_name"].ToString();
                _newRow["c_comp_name"] = _mdRow["c_comp_name"].ToString();
                _newRow["c_biz_status"] = _mdRow["c_biz_status"].ToString();
                _newRow["c_biz_item"] = _mdRow["c_biz_item"].ToString();
                _newRow["c_addr"] = _mdRow["c_addr"].ToString();
                _newRow["c_tax_charge_name"] = _mdRow["c_tax_charge_name"].ToString();
                _newRow["c_tax_charge_hpno"] = _mdRow["c_tax_charge_hpno"].ToString();
                _newRow["c_tax_charge_email"] = _mdRow["c_tax_charge_email"].ToString();

                _newRow["c_tax_charge_name2"] = _mdRow["c_tax_charge_name2"].ToString();
                _newRow["c_tax_charge_hpno2"] = _mdRow["c_tax_charge_hpno2"].ToString();
                _newRow["c_tax_charge_email2"] = _mdRow["c_tax_charge_email2"].ToString();

                _newRow["seq"] = _mdRow["seq"].ToString();

                // An empty dealdate leaves the column unset on the new row.
                if (_mdRow["dealdate"].ToString() != "")
                {
                    _newRow["dealdate"] = DateTime.ParseExact(_mdRow["dealdate"].ToString(),
                            @"yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                }

                _newRow["pname"] = _mdRow["pname"].ToString();
                _newRow["pnorm"] = _mdRow["pnorm"].ToString();
                _newRow["unit"] = _mdRow["unit"].ToString();
                _newRow["qty"] = double.Parse(_mdRow["qty"].ToString());
                _newRow["price"] = double.Parse(_mdRow["price"].ToString());
                _newRow["sup_amt"] = double.Parse(_mdRow["sup_amt"].ToString());
                _newRow["vat"] = double.Parse(_mdRow["vat"].ToString());
                _newRow["remarks_d"] = _mdRow["remarks_d"].ToString();

                _dTable.Rows.Add(_newRow);
            }

            return _dTable;
        }

        /// <summary>
        /// Turns the rows of a published invoice into a change invoice by editing _mDtTable itself
        /// and returning the same instance, so the caller's table changes too. Each row gets the
        /// change midx, reason, approval number and date from the m_ fields, a mapped tax_type and
        /// negated amounts.
        /// </summary>
        private DataTable GetEtaxChangeTable(DataTable _mDtTable)
        {
            DataTable _dTable = _mDtTable;

            for (int i = 0; i < _mDtTable.Rows.Count; i++)
            {
                DataRow _mRow = _mDtTable.Rows[i];
                // _mRow and _change are the same row object, so tax_type is read from it at the
                // top of each pass before being overwritten.
                DataRow _change = _dTable.Rows[i];

                _change["midx"] = m_midx_change;
                _change["changereason"] = m_sTaxCngReason;
                _change["changebillappv"] = m_sTaxCngAPPV;
                _change["changebilldate"] = m_sTaxCngDate;

                // When the loop ends, this holds the first two characters of the last processed
                // row's original tax_type.
                m_sOriginTaxtype = _mRow["tax_type"].ToString().Substring(0,2);

                // Prefix "01" or "02" becomes "02" and "03" or "04" becomes "04", keeping
                // characters 2 and 3: "0103" becomes "0203" and "0405" stays "0405". tax_type must
                // be at least four characters long.
                if (_mRow["tax_type"].ToString().Substring(0, 2) == "01" || _mRow["tax_type"].ToString().Substring(0, 2) == "02")
                {
                    _change["tax_type"] = "02" + _mRow["tax_type"].ToString().Substring(2, 2);
                }
                else if (_mRow["tax_type"].ToString().Substring(0, 2) == "03" || _mRow["tax_type"].ToString().Substring(0, 2) == "04")
                {
                    _change["tax_type"] = "04" + _mRow["tax_type"].ToString().Substring(2, 2);
                }
                else
                {
                    // Any other prefix shows a message and returns null, and the rows before this
                    // one have already been edited in place.
                    MessageBox.Show(Properties.Resources.Str06065 + "\n\ntax_type = " + _mRow["tax_type"].ToString().Substring(0, 2), Properties.Resources.Str01055);
                    return null;
                }

                // Totals and line values are negated and stored back as text, so sup_amt_sum
                // "5000" becomes "-5000"; unlike the SQL copy in SaveAutoMinusTax, price is
                // negated here too.
                _change["sup_amt_sum"] = (double.Parse(_change["sup_amt_sum"].ToString()) * -1).ToString();
                _change["vat_sum"] = (double.Parse(_change["vat_sum"].ToString()) * -1).ToString();
                _change["qty"] = (double.Parse(_change["qty"].ToString()) * -1).ToString();
                _change["price"] = (double.Parse(_change["price"].ToString()) * -1).ToString();
                _change["sup_amt"] = (double.Parse(_change["sup_amt"].ToString()) * -1).ToString();
                _change["vat"] = (double.Parse(_change["vat"].ToString()) * -1).ToString();
            }

            return _dTable;
        }

        /// <summary>
        /// Builds the table sent for publishing from the invoice rows in _mDtTable. Header columns
        /// are repeated on each output row, with sup_amt_sum and vat_sum holding totals over all
        /// input rows, and detail columns are filled per row. When m_bchkEtaxType is set, at most
        /// four rows are produced: the first three lines are copied and all remaining lines are
        /// merged into the fourth.
        /// </summary>
        private DataTable GetEtaxTable(DataTable _mDtTable)
        {
            string _sQry = string.Empty;
            int _iRowCount = 0;
            string _sPnameTrans = string.Empty;

            // Temp data--------------------------------------------------

            string _sWriteDate = string.Empty;
            string _sPName = string.Empty;
            string _sPNorm = string.Empty;
            string _sUnit = string.Empty;
            string _sQty = "0";
            string _sPrice = "0";
            string _sAmt = "0";
            string _sVat = "0";
            string _sRemarks = string.Empty;
            // ---------------------------------------------------- Temp data

            string _sGSup = string.Empty;
            string _sGVat = string.Empty;
            string _sTrdeName = string.Empty;

            DataTable _dTable = null;
            _sQry = ModETax_OpenNet.Get_EtaxSql();

            if (_dTable != null)
            {
                _dTable.Dispose();
            }

            _dTable = GVar.Db.GetDataTable(_sQry);
            // The layout query's first returned row is removed right after the fetch, leaving an
            // empty table with the needed columns.
            _dTable.Rows.RemoveAt(0);

            _iRowCount = _mDtTable.Rows.Count;

            // Caps the output at four rows, so 2 input rows give 2 and 7 give 4.
            if (m_bchkEtaxType)
            {
                if (_iRowCount < 4)
                {
                    _iRowCount = _mDtTable.Rows.Count;
                }
                else
                {
                    _iRowCount = 4;
                }
            }

            // Sums over every input row, including the rows merged into the fourth line, so the
            // totals match the full invoice.
            _sGSup = _mDtTable.Compute("sum(sup_amt)", "").ToString();
            _sGVat = _mDtTable.Compute("sum(vat)", "").ToString();

            // 프로젝트명이 사용중일 경우... 
            if (m_bProjectUseYn == true)
            {
                // 세금계산서인쇄 옵션의 프로젝트명 출력이 true일 경우
                if (bool.Parse(GVar.ConfigPC.GetValue(@"세금계산서인쇄_프로젝트명출력", "false")) == true)
                {
                    // With project use on and the print option set, the first row's company name
                    // gets the name from GetConstrtName appended in braces; an empty name leaves
                    // the company name unchanged. Every output row uses this single c_comp_name.
                    _sTrdeName = GetConstrtName(int.Parse(_mDtTable.Rows[0]["midx"].ToString()));
                    if (_sTrdeName != string.Empty)
                    {
                        _sTrdeName = _mDtTable.Rows[0]["c_comp_name"].ToString() + "{" + _sTrdeName + "}";
                    }
                    else
                    {
                        _sTrdeName = _mDtTable.Rows[0]["c_comp_name"].ToString();
                    }
                }
                else
                {
                    _sTrdeName = _mDtTable.Rows[0]["c_comp_name"].ToString();
                }
            }
            else
            {
                _sTrdeName = _mDtTable.Rows[0]["c_comp_name"].ToString();
            }

            for (int i = 0; i < _iRowCount; i++)
            {
                DataRow _mdRow = _mDtTable.Rows[i];
                DataRow _newRow = _dTable.NewRow();

                _newRow["midx"] = _mdRow["midx"].ToString();
                _newRow["pubcode"] = "";
                // writedate text is converted with Convert.ToDateTime and then written back as
                // yyyyMMdd.
                _newRow["writedate"] = Convert.ToDateTime(_mdRow["writedate"].ToString()).ToString("yyyyMMdd");

                // For change reason "05" the tax type comes from m_sOriginTaxtype, which
                // GetEtaxChangeTable sets; otherwise each row's own tax_type is passed to
                // GetTaxTypeCode. tax_type_real keeps the unconverted code.
                if (m_bTaxKindChange == true)
                {
                    if (m_sTaxCngReason == "05")
                    {
                        _newRow["tax_type"] = ModETax_OpenNet.GetTaxTypeCode(m_sOriginTaxtype, m_bTaxKindChange);
                        _newRow["tax_type_real"] = m_sOriginTaxtype;
                    }
                    else
                    {
                        _newRow["tax_type"] = ModETax_OpenNet.GetTaxTypeCode(_mdRow["tax_type"].ToString(), m_bTaxKindChange);
                        _newRow["tax_type_real"] = _mdRow["tax_type"].ToString();
                    }
                }
                else
                {
                    _newRow["tax_type"] = ModETax_OpenNet.GetTaxTypeCode(_mdRow["tax_type"].ToString(), m_bTaxKindChange);
                    _newRow["tax_type_real"] = _mdRow["tax_type"].ToString();
                }

                _newRow["recved_yn"] = _mdRow["recved_yn"].ToString();

                // remarks_m is cleared unless m_bchkPrintETaxRemarks is set, though a change
                // invoice restores it further down.
                if (m_bchkPrintETaxRemarks == true)
                {
                    _newRow["remarks_m"] = _mdRow["remarks_m"].ToString();
                }
                else
                {
                    _newRow["remarks_m"] = "";
                }
                _newRow["sup_amt_sum"] = _sGSup;
                _newRow["vat_sum"] = _sGVat;

                // apptaxcode is the midx followed by "T" when m_bchkSMS is set or "F" otherwise,
                // so midx 57 gives "57T" or "57F".
                if (m_bchkSMS == true)
                {
                    _newRow["apptaxcode"] = _mdRow["midx"].ToString() + "T";
                }
                else
                {
                    _newRow["apptaxcode"] = _mdRow["midx"].ToString() + "F";
                }

                _newRow["o_comp_sn"] = _mdRow["o_comp_sn"].ToString();
                _newRow["o_sub_comp_sn"] = _mdRow["o_sub_comp_sn"].ToString();
                _newRow["o_ceo_name"] = _mdRow["o_ceo_name"].ToString();
                _newRow["o_comp_name"] = _mdRow["o_comp_name"].ToString();
                _newRow["o_biz_status"] = _mdRow["o_biz_status"].ToString();
                _newRow["o_biz_item"] = _mdRow["o_biz_item"].ToString();
                _newRow["o_addr"] = _mdRow["o_addr"].ToString();
                _newRow["o_tax_charge_name"] = _mdRow["o_tax_charge_name"].ToString();
                _newRow["o_tax_charge_hpno"] = _mdRow["o_tax_charge_hpno"].ToString();
                _newRow["o_tax_charge_email"] = _mdRow["o_tax_charge_email"].ToString();

                _newRow["c_comp_sn"] = _mdRow["c_comp_sn"].ToString();
                if (m_bSingleCust_yn)
                {
                    _newRow["c_sub_comp"] = s_SubComp;
                }
                else
                {
                    _newRow["c_sub_comp"] = _mdRow["c_sub_comp"].ToString();
                }
                _newRow["c_ceo_name"] = _mdRow["c_ceo_name"].ToString();
                // The company name worked out above replaces each row's own c_comp_name.
                _newRow["c_comp_name"] = _sTrdeName;
                _newRow["c_biz_status"] = _mdRow["c_biz_status"].ToString();
                _newRow["c_biz_item"] = _mdRow["c_biz_item"].ToString();
                _newRow["c_addr"] = _mdRow["c_addr"].ToString();
                _newRow["c_tax_charge_name"] = _mdRow["c_tax_charge_name"].ToString();
                _newRow["c_tax_charge_hpno"] = _mdRow["c_tax_charge_hpno"].ToString();
                _newRow["c_tax_charge_email"] = _mdRow["c_tax_charge_email"].ToString();

                _newRow["c_tax_charge_name2"] = _mdRow["c_tax_charge_name2"].ToString();
                _newRow["c_tax_charge_hpno2"] = _mdRow["c_tax_charge_hpno2"].ToString();
                _newRow["c_tax_charge_email2"] = _mdRow["c_tax_charge_email2"].ToString();

                // Change fields come from the m_sTaxCng members for a change invoice and are blank
                // otherwise.
                if (m_bTaxKindChange == true)
                {
                    _newRow["changereason"] = m_sTaxCngReason;
                    _newRow["changebilldate"] = m_sTaxCngDate;
                    _newRow["changebillappv"] = m_sTaxCngAPPV;
                    _newRow["remarks_m"] = _mdRow["remarks_m"].ToString();
                }
                else
                {
                    _newRow["changereason"] = "";
                    _newRow["changebilldate"] = "";
                    _newRow["changebillappv"] = "";
                }

                _dTable.Rows.Add(_newRow);
            }

            // details 
            _sPnameTrans = string.Empty;

            // The second pass fills detail columns into the rows created above, matched by index.
            for (int i = 0; i < _mDtTable.Rows.Count; i++)
            {
                DataRow _mdRow = _mDtTable.Rows[i];
                _sPnameTrans = string.Empty;

                if (m_bchkEtaxType == true)
                {
                    // The first three lines are copied one-to-one, with pname_trans used instead
                    // of pname when it is not empty.
                    if (i < 3)
                    {
                        DataRow _newRow = _dTable.Rows[i];
                        _sPnameTrans = _mdRow["pname_trans"].ToString() == "" ? _mdRow["pname"].ToString() : _mdRow["pname_trans"].ToString();
                        _newRow["seq"] = _mdRow["seq"].ToString();
                        _newRow["dealdate"] = Convert.ToDateTime(_mdRow["dealdate"].ToString()).ToString("yyyyMMdd");
                        _newRow["pname"] = _sPnameTrans;
                        _newRow["pnorm"] = _mdRow["pnorm"].ToString();
                        _newRow["unit"] = _mdRow["unit"].ToString();
                        _newRow["qty"] = _mdRow["qty"].ToString();
                        _newRow["price"] = _mdRow["price"].ToString();
                        _newRow["sup_amt"] = _mdRow["sup_amt"].ToString();
                        _newRow["vat"] = _mdRow["vat"].ToString();
                        _newRow["remarks_d"] = _mdRow["remarks_d"].ToString();
                    }
                    else
                    {
                        if (_mDtTable.Rows.Count < 4)
                        {
                            DataRow _newRow = _dTable.Rows[i];
                            _sPnameTrans = _mdRow["pname_trans"].ToString() == "" ? _mdRow["pname"].ToString() : _mdRow["pname_trans"].ToString();
                            _newRow["seq"] = _mdRow["seq"].ToString();
                            _newRow["dealdate"] = Convert.ToDateTime(_mdRow["dealdate"].ToString()).ToString("yyyyMMdd");
                            _newRow["pname"] = _sPnameTrans;
                            _newRow["pnorm"] = _mdRow["pnorm"].ToString();
                            _newRow["unit"] = _mdRow["unit"].ToString();
                            _newRow["qty"] = _mdRow["qty"].ToString();
                            _newRow["price"] = _mdRow["price"].ToString();
                            _newRow["sup_amt"] = _mdRow["sup_amt"].ToString();
                            _newRow["vat"] = _mdRow["vat"].ToString();
                            _newRow["remarks_d"] = _mdRow["remarks_d"].ToString();
                        }
                        else
                        {
                            // The fourth line starts the merged entry and supplies its date, name,
                            // qty, sup_amt and vat.
                            if (i == 3)
                            {
                                _sWriteDate = Convert.ToDateTime(_mdRow["dealdate"].ToString()).ToString("yyyyMMdd");
                                _sPnameTrans = _mdRow["pname_trans"].ToString() == "" ? _mdRow["pname"].ToString() : _mdRow["pname_trans"].ToString();
                                _sPName = _sPnameTrans;
                                _sQty = _mdRow["qty"].ToString();

                                // Spec, price, unit and remarks are kept only when the fourth line
                                // is the last one; with more lines they are blank and price is
                                // "0".
                                if (_mDtTable.Rows.Count == 4)
                                {
                                    _sPNorm = _mdRow["pnorm"].ToString();
                                    _sPrice = _mdRow["price"].ToString();
                                    _sUnit = _mdRow["unit"].ToString();
                                    _sRemarks = _mdRow["remarks_d"].ToString();
                                }
                                else
                                {
                                    _sPNorm = "";
                                    _sUnit = "";
                                    _sPrice = "0";
                                    _sRemarks = "";
                                }
                                _sAmt = _mdRow["sup_amt"].ToString();
                                _sVat = _mdRow["vat"].ToString();
                            }
                            else
                            {
                                // Each later line adds its qty, sup_amt and vat to the running
                                // values.
                                _sQty = (double.Parse (_sQty) + double.Parse(_mdRow["qty"].ToString())).ToString();
                                _sAmt = (double.Parse(_sAmt) +double.Parse(_mdRow["sup_amt"].ToString())).ToString();
                                _sVat = (double.Parse(_sVat) + double.Parse(_mdRow["vat"].ToString())).ToString();
                            }
                            // On the last input line, the merged values are written into output
                            // row index 3 with seq "4"; six input lines with sup_amt 100 each give
                            // row 4 a sup_amt of 300.
                            if (i == (_mDtTable.Rows.Count - 1))
                            {
                                DataRow _newRow = _dTable.Rows[3];
                                _newRow["seq"] = "4";
                                _newRow["dealdate"] = _sWriteDate;
                                // Exactly four lines keep the plain name; otherwise Str05813 is
                                // formatted with the first merged name and the number of extra
                                // lines, which is 2 for six lines.
                                if ((_mDtTable.Rows.Count - 4) == 0)
                                {
                                    _newRow["pname"] = _sPName;
                                }
                                else
                                {
                                    _newRow["pname"] = string.Format(Properties.Resources.Str05813, _sPName, (_mDtTable.Rows.Count - 4).ToString());
                                }
                                _newRow["pnorm"] = _sPNorm;
                                _newRow["unit"] = _sUnit;
                                _newRow["qty"] = _sQty;
                                _newRow["price"] = _sPrice;
                                _newRow["sup_amt"] = _sAmt;
                                _newRow["vat"] = _sVat;
                                _newRow["remarks_d"] = _sRemarks;
                            }
                        }
                    }
                }
                else
                {
                    // Without the four-line limit, every input line maps to the output row with
                    // the same index.
                    DataRow _newRow = _dTable.Rows[i];
                    _sPnameTrans = _mdRow["pname_trans"].ToString() == "" ? _mdRow["pname"].ToString() : _mdRow["pname_trans"].ToString();
                    _newRow["seq"] = _mdRow["seq"].ToString();
                    _newRow["dealdate"] = Convert.ToDateTime(_mdRow["dealdate"].ToString()).ToString("yyyyMMdd");
                    _newRow["pname"] = _sPnameTrans;
                    _newRow["pnorm"] = _mdRow["pnorm"].ToString();
                    _newRow["unit"] = _mdRow["unit"].ToString();
                    _newRow["qty"] = _mdRow["qty"].ToString();
                    _newRow["price"] = _mdRow["price"].ToString();
                    _newRow["sup_amt"] = _mdRow["sup_amt"].ToString();
                    _newRow["vat"] = _mdRow["vat"].ToString();
                    _newRow["remarks_d"] = _mdRow["remarks_d"].ToString();
                }
            }

            return _dTable;
        }

        /// <summary>
        /// Publishes a change invoice and then stores it with SaveAutoMinusTax. Returns false only
        /// when publishing fails; because SaveAutoMinusTax returns nothing, true is returned even
        /// if saving stopped on an error.
        /// </summary>
        private bool ETaxChange_Send(System.Data.DataTable _mDtTable)
        {
            if (ModETax_OpenNet.OPNET_PubLargeEbill_Case(_mDtTable, Owner) == false)
            {
                return false;
            }

            if (m_sTaxCngReason == "01")
            {
                // The option is compared as text with true.ToString(), which is "True"; only
                // reason "01" with that value adds the plus sale.
                if (GVar.ConfigPC.GetValue(@"세금계산서인쇄_기재사항정정매출등록", false.ToString()) == true.ToString())
                {
                    // 기재사항정정은 2개의 전표로 등록됨
                    // {-} + {+}

                    SaveAutoMinusTax(_mDtTable, true);
                }
                else
                {
                    // {-}
                    SaveAutoMinusTax(_mDtTable, false);
                }
            }
            else
            {
                // 국세청에서 승인을 받으면 저장함...
                SaveAutoMinusTax(_mDtTable, false);
            }

            return true;
        }


        /// <summary>
        /// Publishes the invoice in _mDtTable and then records the publish result on the sale_tax_m
        /// row named by the first row's midx; returns false when publishing or either UPDATE fails.
        /// </summary>
        private bool ETax_Send(System.Data.DataTable _mDtTable, bool _bMutilYn = false)
        {
            if (ModETax_OpenNet.OPNET_PubLargeEbill_Case(_mDtTable, Owner, _bMutilYn) == false)
            {
                return false;
            }

            // Master DB update...-----------------------------------------------
            string _sQry = string.Empty;

            DataRow _dRow = _mDtTable.Rows[0];

            _sQry = " update sale_tax_m set ";
            // pubcode goes to etax_srvc_no, sappvno to etax_appv_no and changereason to
            // cng_reason.
            _sQry = _sQry + " etax_srvc_no = '" + GMod.CnvSQLData(_dRow["pubcode"]?.ToString()) + "'";
            _sQry = _sQry + " , etax_appv_no = '" + GMod.CnvSQLData(_dRow["sappvno"]?.ToString()) + "'";
            _sQry = _sQry + " , cng_reason = '" + GMod.CnvSQLData(_dRow["changereason"]?.ToString()) + "'";
            _sQry += " where ";
            _sQry = _sQry + " midx = " + int.Parse(_dRow["midx"].ToString()).ToString();

            // Only a negative result counts as failure, so an UPDATE that matches no row still
            // continues.
            if (GVar.Db.ExecuteNonQuery(_sQry) < 0)
            {
                return false;
            }

            // issue_state is set to 2 in a second statement, after the numbers are saved.
            _sQry = " update sale_tax_m set ";
            _sQry += " issue_state = 2";
            _sQry += " where ";
            _sQry = _sQry + " midx = " + int.Parse(_dRow["midx"].ToString()).ToString();

            if (GVar.Db.ExecuteNonQuery(_sQry) < 0)
            {
                return false;
            }

            // ---------------------------------------------- Master DB update            
            return true;
        }
    }
}
