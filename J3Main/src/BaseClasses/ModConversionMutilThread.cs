/*
 * Turns the staged rows of one deal date into business records: type 0 builds sale or purchase
 * slips from db_conversion, type 1 builds receipts or payments from db_conversion_receive, and
 * type 2 builds offset entries from db_conversion_off. Each instance is one job for a thread pool
 * worker: ThreadPoolCallback runs Calc, keeps the result and signals the caller's
 * ManualResetEvent. Calc opens a MySQL connection owned by this instance, runs the selected
 * conversion and closes it. Every conversion reads only rows with check_yn = 0 and sets check_yn =
 * 1 on a source row only after its record was inserted, so failed rows stay pending for a later
 * run.
 */
using System;
using System.Linq;
using MjLib;
using System.Windows;
using MjLib.DB;
using J3Main.DbObject;
using System.Data;
using System.Threading;

namespace J3Main.BaseClasses
{
    public class ModConversionMutilThread
    {
        /// <summary>
        /// Holds the result of the last ThreadPoolCallback run. It is written before the done event
        /// is set, so a caller that waited on that event reads the final value. Calling Calc
        /// directly does not update it.
        /// </summary>
        private bool _bSuccYn;
        /// <summary>
        /// Read-only view of _bSuccYn. It is false when a conversion failed or threw, and also when
        /// there was nothing to convert for the date, because the conversions return false on an
        /// empty selection.
        /// </summary>
        public bool m_bSuccYn
        {
            get { return _bSuccYn; }
        }

        // [0] 출고전환, [1] 입금전환, [2] 상계전환
        private int m_iType;
        /// <summary>
        /// The deal date is compared as text against the dealdate column in every selection. It is
        /// always passed through SqlDate before it is placed in SQL.
        /// </summary>
        private String m_sDate;
        /// <summary>
        /// Signalled once per ThreadPoolCallback run, on success or failure, so a caller can wait
        /// for all jobs with one event per instance.
        /// </summary>
        private ManualResetEvent _doneEvent;

        private string m_sTemp = string.Empty;
        /// <summary>
        /// Each instance creates its own connection object, so instances running on different
        /// workers never share a connection. DB_Open and DB_Close act only on this one.
        /// </summary>
        private Database m_db = new DbMySQL();

        // Constructor.
        public ModConversionMutilThread(String _sDate, ManualResetEvent doneEvent, Int32 _iType, String _sTemp = "")
        {
            // _iType selects the conversion in Calc. Values other than 0, 1 and 2 make Calc open
            // and close the connection and return false. The event must be non-null because
            // ThreadPoolCallback calls Set on it in a finally block.
            m_iType = _iType;
            m_sDate = _sDate;
            m_sTemp = _sTemp;

            _doneEvent = doneEvent;
        }

        // Wrapper method for use with thread pool.
        public void ThreadPoolCallback(Object threadContext)
        {
            // The state object passed to the thread pool must be a boxed Int32, or this cast
            // throws.
            Int32 threadIndex = (Int32)threadContext;

            try
            {
                _bSuccYn = Calc();
            }
            catch (Exception)
            {
                // Any exception from the connection or the conversion is reported only as a false
                // result, and the exception itself is discarded.
                _bSuccYn = false;
            }
            finally
            {
                // Setting the event in finally releases a waiting caller on both the normal and
                // the exception path. Without it, a WaitAll over the job events would block
                // forever after one failed job.
                _doneEvent.Set();
            }

        }

        // 외부에서 호출하는 메소드
        public bool Calc()
        {
            // Stays false when m_iType matches none of the three branches.
            bool bRvt = false;
            // A failed connection returns at once, so DB_Close is not called for a connection that
            // never opened.
            if (!DB_Open())
            {
                return false;
            }

            if (m_iType == 0)
            {
                bRvt = DBConversion();
            }
            else if (m_iType == 1)
            {
                bRvt = DBConversion_Receive();
            }
            else if (m_iType == 2)
            {
                bRvt = DBConversion_OffSet();
            }

            // The conversion's result is returned after closing, whatever it was.
            DB_Close();
            return bRvt;
        }


        private bool DB_Open()
        {
            // When the configured password is empty, a built-in encrypted value is used instead.
            // Either form is decrypted with GVar.CRYPT_KEY before use, so the setting must hold
            // ciphertext rather than plain text.
            string tempDbPasswd = Properties.Settings.Default.DB_PASSWD;
            if (tempDbPasswd == string.Empty)
            {
                tempDbPasswd = "ENCRYPTED_DEFAULT_DB_PASSWORD";
            }

            tempDbPasswd = Crypto.DecryptAES128(tempDbPasswd, GVar.CRYPT_KEY);
            // Logs in as the licence's RegisterID with "_cal" appended. The extra options enable
            // user variables in SQL, use UTF-8, and set the default command timeout to 0, which
            // the MySQL connector treats as no timeout, so long conversions are not cut off.
            if (!m_db.OpenDB(GVar.License.RegisterDbIp, GVar.License.RegisterDbName, GVar.License.RegisterID + "_cal", tempDbPasswd, ";allow user variables=true;CharSet=utf8;default command timeout=0;"))
            {
                return false;
            }

            return true;
        }

        private void DB_Close()
        {
            // Exceptions while closing are swallowed so that a close failure cannot change the
            // result Calc has already computed.
            try
            {
                m_db.CloseDB(true);
            }
            catch (Exception)
            {
            }
        }

        private string SqlDate()
        {
            // Doubles backslashes and single quotes so the date text stays inside the quoted MySQL
            // literal it is concatenated into. For example, O'x becomes O''x and a\b becomes a\\b.
            // A null date is turned into an empty string before escaping.
            return (m_sDate ?? string.Empty).Replace("\\", "\\\\").Replace("'", "''");
        }

        private bool DBConversion()
        {
            int nIdx = 0;

            string sSql = string.Empty;
            DataTable dtCust = null;
            // Finds each distinct combination of biztype, ccode and dealdate that has pending
            // rows. Every such group becomes one master record followed by one detail per source
            // row.
            sSql = "SELECT a.biztype, a.ccode, a.dealdate FROM db_conversion AS a";
            sSql += " WHERE";
            sSql += " a.dealdate = '" + SqlDate() + "'";
            // Rows with ccode or pcode 0 are never selected, so they stay at check_yn = 0 and are
            // never converted.
            sSql += " AND a.ccode <> 0 AND a.pcode <> 0";
            sSql += " AND a.check_yn = 0";
            sSql += " GROUP BY a.biztype, a.ccode, a.dealdate";
            sSql += " ORDER BY a.biztype, a.ccode";
            dtCust = m_db.GetDataTable(sSql); //일자별
            // Returning false here also covers the normal case of nothing to convert, so a false
            // result from Calc does not by itself mean an error.
            if (dtCust == null)
            {
                return false; //컨버전할 데이터 없음
            }

            if (dtCust.Rows.Count == 0)
            {
                return false; //컨버전할 데이터 없음
            }

            // Each group is handled on its own. A failed master or detail insert in one group does
            // not stop the other groups or change the return value.
            for (int nR = 0; nR < dtCust.Rows.Count; nR++)
            {
                DataTable dtConMst = null;
                DataRow nRowCust = dtCust.Rows[nR];
                sSql = "SELECT";
                sSql += " a.midx, a.biztype, ";
                sSql += " a.dealdate, a.ccode, a.pcode, ";
                sSql += " a.qty, a.box_qty, ";
                // bowl_qty and pce_qty are selected as constant 0 so that the returned DataTable
                // has those columns. ExportToSaleDetail writes the split quantities back into
                // them.
                sSql += " 0 AS bowl_qty, 0 AS pce_qty, a.price, a.box_price, ";
                sSql += " b.packqty, b.name AS pname, b.norm AS pnorm, b.tax_yn, b.bowlpackqty, a.bigo, a.total";
                sSql += " FROM db_conversion AS a";
                // The inner join drops source rows whose pcode has no product_m row. Those rows
                // are not converted and remain pending.
                sSql += " INNER JOIN product_m AS b ON a.pcode = b.code";
                sSql += " WHERE";
                sSql += " a.dealdate = '" + SqlDate() + "'";
                // biztype and ccode come from the group row and are inserted as bare numbers, so
                // all rows loaded here share the master's customer and date.
                sSql += " AND a.biztype = " + nRowCust["biztype"].ToString();
                sSql += " AND a.ccode = " + nRowCust["ccode"].ToString();
                sSql += " AND a.check_yn = 0";
                sSql += " ORDER BY a.pcode";
                dtConMst = m_db.GetDataTable(sSql); //업체별 상품 정보
                if (dtConMst != null)
                {
                    if (dtConMst.Rows.Count > 0)
                    {
                        // biztype 0 produces a sale slip with BizMode.SALE. Any other value
                        // produces a purchase slip through the same table classes with
                        // BizMode.BUY.
                        if (nRowCust["biztype"].ToString() == "0")
                        {
                            //------------------------------------------------------------------------------
                            //마스터 정보 SET
                            //------------------------------------------------------------------------------
                            DataRow dtRowSaleMst = null;
                            // A new master row is created from an empty table that has the master
                            // table's layout. The row is filled and inserted by
                            // ExportToSaleMaster.
                            SaleMstTable dbSaleMst = new SaleMstTable(m_db, BizMode.SALE);
                            DataTable dtTableSaleMst = m_db.GetEmptyDataTable(dbSaleMst.TableName);
                            dtRowSaleMst = dbSaleMst.GetNewRow(dtTableSaleMst);

                            // The master takes dealdate and ccode from the first detail row, which
                            // works because the query filtered every row to the same date and
                            // customer. On -1 the whole group is skipped and none of its rows is
                            // marked.
                            if (ExportToSaleMaster(dbSaleMst, dtRowSaleMst, dtConMst.Rows[0]) != -1)
                            {
                                //데이터 테이블 생성
                                SaleDetTable dbSaleDet = null;
                                DataTable dtTableSaleDet = null;

                                dbSaleDet = new SaleDetTable(m_db, BizMode.SALE);
                                dtTableSaleDet = m_db.GetEmptyDataTable(dbSaleDet.TableName);

                                nIdx = 0;
                                //------------------------------------------------------------------------------
                                //디테일 정보 SET
                                //------------------------------------------------------------------------------
                                for (nIdx = 0; nIdx < dtConMst.Rows.Count; nIdx++)
                                {
                                    DataRow dtRowSourceDet = dtConMst.Rows[nIdx];
                                    DataRow dtRowSaleDet = dbSaleDet.GetNewRow(dtTableSaleDet);
                                    // Sequence numbers come from the row position and start at 1.
                                    // If a detail fails, its number is skipped and later details
                                    // keep their positions; for example, the numbers are 1 and 3
                                    // when the second of three rows fails.
                                    if (ExportToSaleDetail((nIdx + 1), dtRowSourceDet, dtRowSaleDet, dtRowSaleMst, dbSaleDet, BizMode.SALE))
                                    {
                                        // Each source row is marked right after its own detail was
                                        // inserted, so a rerun does not insert it twice. Rows
                                        // whose detail failed are picked up again next time, under
                                        // a new master.
                                        sSql = "UPDATE db_conversion AS a";
                                        sSql += " SET a.check_yn = 1";
                                        sSql += " WHERE";
                                        sSql += " a.midx = " + dtRowSourceDet["midx"].ToString();

                                        m_db.ExecuteNonQuery(sSql);
                                    }
                                }
                            }
                        }
                        else
                        {
                            //------------------------------------------------------------------------------
                            //마스터 정보 SET
                            //------------------------------------------------------------------------------
                            DataRow dtRowBuyMst = null;
                            // The purchase side also uses SaleMstTable and SaleDetTable. Only the
                            // BizMode differs, and ExportToSaleDetail skips the cost lookup in
                            // this mode.
                            SaleMstTable dbBuyMst = new SaleMstTable(m_db, BizMode.BUY);
                            DataTable dtTableBuyMst = m_db.GetEmptyDataTable(dbBuyMst.TableName);
                            dtRowBuyMst = dbBuyMst.GetNewRow(dtTableBuyMst);

                            if (ExportToSaleMaster(dbBuyMst, dtRowBuyMst, dtConMst.Rows[0]) != -1)
                            {
                                //데이터 테이블 생성
                                SaleDetTable dbBuyDet = null;
                                DataTable dtTableBuyDet = null;

                                dbBuyDet = new SaleDetTable(m_db, BizMode.BUY);
                                dtTableBuyDet = m_db.GetEmptyDataTable(dbBuyDet.TableName);

                                nIdx = 0;
                                //------------------------------------------------------------------------------
                                //디테일 정보 SET
                                //------------------------------------------------------------------------------
                                for (nIdx = 0; nIdx < dtConMst.Rows.Count; nIdx++)
                                {
                                    DataRow dtRowSourceDet = dtConMst.Rows[nIdx];
                                    DataRow dtRowBuyDet = dbBuyDet.GetNewRow(dtTableBuyDet);
                                    if (ExportToSaleDetail((nIdx + 1), dtRowSourceDet, dtRowBuyDet, dtRowBuyMst, dbBuyDet, BizMode.BUY))
                                    {
                                        sSql = "UPDATE db_conversion AS a";
                                        sSql += " SET a.check_yn = 1";
                                        sSql += " WHERE";
                                        sSql += " a.midx = " + dtRowSourceDet["midx"].ToString();

                                        m_db.ExecuteNonQuery(sSql);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // true means the groups were processed, not that every row was converted. Individual
            // failures are visible only as rows still at check_yn = 0.
            return true;
        }

        /// <summary>
        /// Fills a new master row from a source row, validates it and inserts it. It returns -1
        /// when validation or insertion fails, and otherwise the row's midx after the insert.
        /// Callers only compare the result with -1.
        /// </summary>
        private int ExportToSaleMaster(TableBase _dbMst, DataRow _dtRowMst, DataRow _nRow)
        {
            // These are unboxing casts, so the source columns must already be DateTime and Int32.
            // Any other column type throws InvalidCastException.
            _dtRowMst["dealdate"] = (DateTime)_nRow["dealdate"];
            _dtRowMst["ccode"] = (Int32)_nRow["ccode"];
            // ocode is fixed to 1. ExportToSaleDetail later reads it back from this row for the
            // purchase price lookup.
            _dtRowMst["ocode"] = 1;
            _dtRowMst["input_type"] = DataInputPath.BASIC;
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

            return (Int32)_dtRowMst["midx"];
        }


        /// <summary>
        /// Builds and inserts one detail row for the master from one source row. It derives the
        /// unit quantity and its split into boxes, bowls and pieces, takes the amount from the
        /// source total, lets FnPrice split that amount into unit price, supply amount and VAT, and
        /// for sales adds a self cost. It returns false when validation or insertion fails, and the
        /// caller then leaves the source row pending. Several values are also written back into the
        /// in-memory source row.
        /// </summary>
        private bool ExportToSaleDetail(int _saleSeq, DataRow _dtRowSourceDet, DataRow _dtRowSaleDet, DataRow _dtRowSaleMst, TableBase _dbSaleDet, BizMode _bizMode)
        {
            double dTmpAmt = (double)_dtRowSourceDet["total"];
            // The customer's vattype decides how tax is calculated. The query expects a customers
            // row for the source ccode.
            DataRow nRowCust = m_db.GetDataRow("SELECT vattype, sale_dcrate AS dcrate FROM customers WHERE code = " + _dtRowSourceDet["ccode"].ToString());
            TaxCalculateType CalVatType = (TaxCalculateType)Convert.ToSByte(nRowCust["vattype"]);
            TaxType nTax_type = (TaxType)Convert.ToSByte(_dtRowSourceDet["tax_yn"]);
            TaxType nTaxChk = default(TaxType);
            // A product with normal tax sold to a customer whose VAT type is ZERO_TAX is stored as
            // ZERO_TAX; every other combination keeps the product's own tax type. Only the stored
            // tax_type uses this result, while the price split below receives the product's tax
            // type and the customer's VAT type.
            if (CalVatType == TaxCalculateType.ZERO_TAX && nTax_type == TaxType.NORMAL_TAX)
            {
                nTaxChk = TaxType.ZERO_TAX;
            }
            else
            {
                nTaxChk = nTax_type;
            }

            // Source values are read with unboxing casts, so box_qty, box_price and total must be
            // double columns, and packqty and bowlpackqty must be int columns.
            double dtBoxQty = (double)_dtRowSourceDet["box_qty"];
            // Bowl and piece counts start at 0, matching the constant columns in the source query.
            double dtBowlQty = 0;
            double dtPceQty = 0;
            double dtSaleQty = 0;

            double dSupAmt = 0;
            double dVat = 0;
            double dtFourceBoxPrice = (double)_dtRowSourceDet["box_price"];
            double dtSourceBoxPrice = (double)_dtRowSourceDet["box_price"];
            int npackqty = (int)_dtRowSourceDet["packqty"];
            int nBowlPackQty = (int)_dtRowSourceDet["bowlpackqty"];
            // Gets the total count in single units: box_qty times packqty, or box_qty itself when
            // the product has no pack size. For example, 3 boxes with packqty 12 give 36 units.
            if (npackqty == 0)
            {
                dtSaleQty = dtBoxQty;
            }
            else
            {
                dtSaleQty = dtBoxQty * npackqty;
            }

            double dtTempBoxQty = 0;
            double dtTempBowlQty = 0;
            double dtTempPceQty = 0;
            // Splits the unit count back into boxes, bowls and pieces using the pack and bowl
            // sizes. Each result replaces its starting value when they differ, and is then copied
            // into the source row.
            GMod.CalculateQtyToBox(dtSaleQty, npackqty, nBowlPackQty, out dtTempBoxQty, out dtTempBowlQty, out dtTempPceQty);

            if (dtTempBoxQty != dtBoxQty)
            {
                dtBoxQty = dtTempBoxQty;
                _dtRowSourceDet["box_qty"] = dtTempBoxQty;
            }
            if (dtTempBowlQty != dtBowlQty)
            {
                dtBowlQty = dtTempBowlQty;
                _dtRowSourceDet["bowl_qty"] = dtTempBowlQty;
            }
            if (dtTempPceQty != dtPceQty)
            {
                dtPceQty = dtTempPceQty;
                _dtRowSourceDet["pce_qty"] = dtTempPceQty;
            }

            // With a pack size and a positive quantity, the unit price is the box price divided by
            // packqty, rounded away from zero to the configured number of decimals. For example,
            // box_price 12000 with packqty 12 gives 1000, and box_price 1000 with packqty 3 and 0
            // decimals gives 333. Otherwise the box price itself serves as the unit price.
            if (npackqty > 0 && dtSaleQty > 0)
            {
                // dtTempBoxQty is reused here to hold the unrounded unit price.
                dtTempBoxQty = (double)_dtRowSourceDet["box_price"] / npackqty;
                dtSourceBoxPrice = Math.Round(dtTempBoxQty, GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero);
                _dtRowSourceDet["price"] = dtSourceBoxPrice;
            }
            else
            {
                dtSourceBoxPrice = (double)_dtRowSourceDet["box_price"];
            }

            // Computes the amount from the split: boxes at the box price, bowls as bowlpackqty
            // units each at the unit price, and pieces at the unit price.
            double dTotBoxPrice = (dtBoxQty * (double)_dtRowSourceDet["box_price"]);
            double dTotBowlPrice = (nBowlPackQty * dtBowlQty) * dtSourceBoxPrice;
            double dTotPcePrice = dtPceQty * dtSourceBoxPrice;
            double dtSourceBoxAmt = dTotBoxPrice + dTotBowlPrice + dTotPcePrice;

            // Whenever the computed amount differs from the source total, the total is taken, so
            // the amount used from here on always equals the source total.
            if (dtSourceBoxAmt != dTmpAmt)
            {
                dtSourceBoxAmt = dTmpAmt;
            }

            // From the total and the unit count, FnPrice returns the unit price, supply amount and
            // VAT. The returned unit price replaces the one computed above and is the price the
            // detail row stores.
            FnPrice.GetPriceAmtVatByTotal(dtSourceBoxAmt, dtSaleQty, nTax_type, CalVatType,
                out dtSourceBoxPrice, out dSupAmt, out dVat);

            _dtRowSaleDet["midx"] = _dtRowSaleMst["midx"];
            _dtRowSaleDet["seq"] = _saleSeq;
            _dtRowSaleDet["tax_type"] = nTaxChk;
            _dtRowSaleDet["qty"] = dtSaleQty;
            _dtRowSaleDet["pcode"] = _dtRowSourceDet["pcode"];
            _dtRowSaleDet["pname"] = _dtRowSourceDet["pname"];
            _dtRowSaleDet["pnorm"] = _dtRowSourceDet["pnorm"];
            _dtRowSaleDet["price"] = dtSourceBoxPrice;
            // box_price keeps the source box price as it was read, unaffected by the unit price
            // calculations.
            _dtRowSaleDet["box_price"] = dtFourceBoxPrice;
            _dtRowSaleDet["sup_amt"] = dSupAmt;
            _dtRowSaleDet["vat"] = dVat;
            _dtRowSaleDet["dc"] = 0;
            _dtRowSaleDet["tot_amt"] = dtSourceBoxAmt;
            _dtRowSaleDet["box_qty"] = dtBoxQty;
            _dtRowSaleDet["bowl_qty"] = dtBowlQty;
            _dtRowSaleDet["pce_qty"] = dtPceQty;
            _dtRowSaleDet["scode"] = 1;
            _dtRowSaleDet["remarks"] = _dtRowSourceDet["bigo"];
            _dtRowSaleDet["input_type"] = DataInputPath.BASIC;
            _dtRowSaleDet["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowSaleDet["data_updater"] = GVar.LoginUser.UserCode;

            // Sales only: cost_self comes from selectBuyprice for the product and the master's
            // ocode, which ExportToSaleMaster set to 1. pcode and ocode are converted through
            // their string form, so they must hold integer text.
            if (_bizMode == BizMode.SALE)
            {
                _dtRowSaleDet["cost_self"] = ((SaleDetTable)_dbSaleDet).selectBuyprice(
                        Int32.Parse(_dtRowSourceDet["pcode"].ToString()),
                        Int32.Parse(_dtRowSaleMst["ocode"].ToString()));
            }

            if (!_dbSaleDet.IsValidInput(SaveMode.ADDNEW, _dtRowSaleDet))
            {
                return false;
            }

            // The insert also receives the master row, so the detail is attached to the master
            // inserted just before.
            if (!_dbSaleDet.InsertRow(_dtRowSaleDet, _dtRowSaleMst, true, false))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Converts the pending receipt and payment rows of the date in midx order. Like
        /// DBConversion, it returns false when there is nothing to convert and true otherwise, even
        /// if some saves did not succeed.
        /// </summary>
        private bool DBConversion_Receive()
        {
            string sSql = string.Empty;
            DataTable dtRcvPay = null;

            sSql = "SELECT";
            sSql += " a.midx, a.ccode, a.dealdate, a.dealtype, a.receive_total, a.payment_total, a.bigo, a.check_yn";
            sSql += " FROM db_conversion_receive AS a";
            sSql += " WHERE";
            sSql += " a.dealdate = '" + SqlDate() + "'";
            sSql += " AND a.check_yn = 0";
            sSql += " ORDER BY a.midx";
            dtRcvPay = m_db.GetDataTable(sSql);
            if (dtRcvPay == null)
            {
                return false;
            }

            if (dtRcvPay.Rows.Count == 0)
            {
                return false;
            }

            for (int i = 0; i < dtRcvPay.Rows.Count; i++)
            {
                DataRow nRowRcvPay = dtRcvPay.Rows[i];
                // A row with only receive_total set becomes a receipt, and a row with only
                // payment_total set becomes a payment. Rows with both totals nonzero or both zero
                // go to neither branch and stay pending. The Double casts require double columns.
                if ((Double)nRowRcvPay["receive_total"] != 0 && (Double)nRowRcvPay["payment_total"] == 0)
                {
                    this.ReceiveSave(nRowRcvPay);
                }
                else if ((Double)nRowRcvPay["receive_total"] == 0 && (Double)nRowRcvPay["payment_total"] != 0)
                {
                    this.PaymentSave(nRowRcvPay);
                }
            }

            return true;
        }

        /// <summary>
        /// Writes one receipt record for a receive-only source row. Only if the insert succeeds
        /// does it mark the source row and pass the record to SetAccount in sale mode.
        /// </summary>
        private void ReceiveSave(DataRow _nRow)
        {
            RecvPayTable dbTable = new RecvPayTable(m_db);
            DataTable dtInMaster = null;
            String sSql = string.Empty;

            // 테이블의 컬럼정보 가져오기
            dtInMaster = this.LoadDataReceipt().Copy();

            // Rows[0] below is read as the new record, so this relies on GetNewRow adding the row
            // to dtInMaster and on the layout query returning no rows of its own.
            DataRow nRowInMst = dbTable.GetNewRow(dtInMaster);

            // 값변경사항 데이터테이블 DataRow에 반영
            dtInMaster.Rows[0].AcceptChanges();
            DataRow dtRowInMst = dtInMaster.Rows[0];
            TableBase.ChangedAssign(dtRowInMst, "ocode", "1");
            // The date is parsed again and reformatted as yyyy-MM-dd text before it is assigned.
            TableBase.ChangedAssign(dtRowInMst, "dealdate", Convert.ToDateTime(_nRow["dealdate"].ToString()).ToString("yyyy-MM-dd"));
            TableBase.ChangedAssign(dtRowInMst, "ccode", Int32.Parse(_nRow["ccode"].ToString()));
            TableBase.ChangedAssign(dtRowInMst, "gcode", 0);
            TableBase.ChangedAssign(dtRowInMst, "amount", Double.Parse(_nRow["receive_total"].ToString()));
            TableBase.ChangedAssign(dtRowInMst, "dc", 0);
            TableBase.ChangedAssign(dtRowInMst, "usepoint", 0);
            TableBase.ChangedAssign(dtRowInMst, "total", Double.Parse(_nRow["receive_total"].ToString()));
            // The source dealtype text chooses the payment kind. 복합, 어음/상품권 and 현금 all map to
            // dealtype 0, and the first two add their kind to remarks. 통장 maps to 2 and 카드 maps to
            // 1, and each of these also fills details from a lookup. Any other text sets neither
            // dealtype nor remarks, so the new row keeps its own values for them.
            if (_nRow["dealtype"].ToString() == "복합")
            {
                TableBase.ChangedAssign(dtRowInMst, "dealtype", 0);
                TableBase.ChangedAssign(dtRowInMst, "remarks", _nRow["bigo"].ToString() + "[복합]");
            }
            else if (_nRow["dealtype"].ToString() == "어음/상품권")
            {
                TableBase.ChangedAssign(dtRowInMst, "dealtype", 0);
                TableBase.ChangedAssign(dtRowInMst, "remarks", _nRow["bigo"].ToString() + "[어음/상품권]");
            }
            else if (_nRow["dealtype"].ToString() == "현금")
            {
                TableBase.ChangedAssign(dtRowInMst, "dealtype", 0);
                TableBase.ChangedAssign(dtRowInMst, "remarks", _nRow["bigo"].ToString());
            }
            else if (_nRow["dealtype"].ToString() == "통장")
            {
                TableBase.ChangedAssign(dtRowInMst, "dealtype", 2);
                TableBase.ChangedAssign(dtRowInMst, "remarks", _nRow["bigo"].ToString());

                // Bank details come from the bankbook row with nidx 1, and Rows[0] requires that
                // row to exist. nidx is stored as both bankbook_code and subcode, and the bank
                // name as submemo.
                sSql = "SELECT * FROM bankbook AS a WHERE a.nidx = 1";
                DataTable dtBankbook = m_db.GetDataTable(sSql);

                TableBase.ChangedAssign(dtRowInMst, "fee", 0);
                TableBase.ChangedAssign(dtRowInMst, "bankbook_code", dtBankbook.Rows[0]["nidx"].ToString());
                TableBase.ChangedAssign(dtRowInMst, "subcode", dtBankbook.Rows[0]["nidx"].ToString());
                TableBase.ChangedAssign(dtRowInMst, "submemo", dtBankbook.Rows[0]["name"].ToString());
            }
            else if (_nRow["dealtype"].ToString() == "카드")
            {
                // Card details come from the credit_card row with nidx 20, and its fee is copied
                // too. nidx fills card_code and subcode, and the name fills submemo. The row must
                // exist for Rows[0].
                sSql = "SELECT * FROM credit_card AS a WHERE a.nidx = 20";
                DataTable dtCard = m_db.GetDataTable(sSql);

                TableBase.ChangedAssign(dtRowInMst, "dealtype", 1);
                TableBase.ChangedAssign(dtRowInMst, "remarks", _nRow["bigo"].ToString());
                TableBase.ChangedAssign(dtRowInMst, "fee", Double.Parse(dtCard.Rows[0]["fee"].ToString()));
                TableBase.ChangedAssign(dtRowInMst, "card_code", dtCard.Rows[0]["nidx"].ToString());
                TableBase.ChangedAssign(dtRowInMst, "subcode", dtCard.Rows[0]["nidx"].ToString());
                TableBase.ChangedAssign(dtRowInMst, "submemo", dtCard.Rows[0]["name"].ToString());
            }

            // The remaining fields depend on the source row only through the logged-in user. The
            // user's code fills charge_code, creator and updater, and the user's name fills both
            // name columns.
            TableBase.ChangedAssign(dtRowInMst, "savepoint", 0);
            TableBase.ChangedAssign(dtRowInMst, "charge_code", GVar.LoginUser.UserCode);
            TableBase.ChangedAssign(dtRowInMst, "input_type", DataInputPath.BASIC);

            TableBase.ChangedAssign(dtRowInMst, "data_creator", GVar.LoginUser.UserCode);
            TableBase.ChangedAssign(dtRowInMst, "data_creator_name", GVar.LoginUser.UserName);
            TableBase.ChangedAssign(dtRowInMst, "data_updater", GVar.LoginUser.UserCode);
            TableBase.ChangedAssign(dtRowInMst, "data_updater_name", GVar.LoginUser.UserName);

            // Order matters here. The source row is marked converted only after the insert
            // returned true, and SetAccount runs after that, receiving the whole one-row table
            // rather than the row.
            if (dbTable.InsertRow_Biz(dtRowInMst, true, BizMode.SALE, false))
            {
                sSql = "UPDATE db_conversion_receive AS a";
                sSql += " SET a.check_yn = 1";
                sSql += " WHERE";
                sSql += " a.midx = " + _nRow["midx"].ToString();

                m_db.ExecuteNonQuery(sSql);

                dbTable.SetAccount(m_db, dtInMaster, BizMode.SALE, SaveMode.ADDNEW, -1, false, false);
            }
        }

        /// <summary>
        /// Works like ReceiveSave for payment-only rows. It uses payment_total as the amount, the
        /// credit_card row with nidx 22 for card payments, and BizMode.BUY for both the insert and
        /// SetAccount.
        /// </summary>
        private void PaymentSave(DataRow _nRow)
        {
            RecvPayTable dbTable = new RecvPayTable(m_db);
            DataTable dtInMaster = null;
            String sSql = string.Empty;

            // 테이블의 컬럼정보 가져오기
            dtInMaster = this.LoadDataReceipt().Copy();

            DataRow nRowInMst = dbTable.GetNewRow(dtInMaster);

            // 값변경사항 데이터테이블 DataRow에 반영
            dtInMaster.Rows[0].AcceptChanges();
            DataRow dtRowInMst = dtInMaster.Rows[0];
            TableBase.ChangedAssign(dtRowInMst, "ocode", "1");
            TableBase.ChangedAssign(dtRowInMst, "dealdate", Convert.ToDateTime(_nRow["dealdate"].ToString()).ToString("yyyy-MM-dd"));
            TableBase.ChangedAssign(dtRowInMst, "ccode", Int32.Parse(_nRow["ccode"].ToString()));
            TableBase.ChangedAssign(dtRowInMst, "gcode", 0);
            TableBase.ChangedAssign(dtRowInMst, "amount", Double.Parse(_nRow["payment_total"].ToString()));
            TableBase.ChangedAssign(dtRowInMst, "dc", 0);
            TableBase.ChangedAssign(dtRowInMst, "usepoint", 0);
            TableBase.ChangedAssign(dtRowInMst, "total", Double.Parse(_nRow["payment_total"].ToString()));
            if (_nRow["dealtype"].ToString() == "복합")
            {
                TableBase.ChangedAssign(dtRowInMst, "dealtype", 0);
                TableBase.ChangedAssign(dtRowInMst, "remarks", _nRow["bigo"].ToString() + "[복합]");
            }
            else if (_nRow["dealtype"].ToString() == "어음/상품권")
            {
                TableBase.ChangedAssign(dtRowInMst, "dealtype", 0);
                TableBase.ChangedAssign(dtRowInMst, "remarks", _nRow["bigo"].ToString() + "[어음/상품권]");
            }
            else if (_nRow["dealtype"].ToString() == "현금")
            {
                TableBase.ChangedAssign(dtRowInMst, "dealtype", 0);
                TableBase.ChangedAssign(dtRowInMst, "remarks", _nRow["bigo"].ToString());
            }
            else if (_nRow["dealtype"].ToString() == "통장")
            {
                TableBase.ChangedAssign(dtRowInMst, "dealtype", 2);
                TableBase.ChangedAssign(dtRowInMst, "remarks", _nRow["bigo"].ToString());

                sSql = "SELECT * FROM bankbook AS a WHERE a.nidx = 1";
                DataTable dtBankbook = m_db.GetDataTable(sSql);

                TableBase.ChangedAssign(dtRowInMst, "fee", 0);
                TableBase.ChangedAssign(dtRowInMst, "bankbook_code", dtBankbook.Rows[0]["nidx"].ToString());
                TableBase.ChangedAssign(dtRowInMst, "subcode", dtBankbook.Rows[0]["nidx"].ToString());
                TableBase.ChangedAssign(dtRowInMst, "submemo", dtBankbook.Rows[0]["name"].ToString());
            }
            else if (_nRow["dealtype"].ToString() == "카드")
            {
                sSql = "SELECT * FROM credit_card AS a WHERE a.nidx = 22";
                DataTable dtCard = m_db.GetDataTable(sSql);

                TableBase.ChangedAssign(dtRowInMst, "dealtype", 1);
                TableBase.ChangedAssign(dtRowInMst, "remarks", _nRow["bigo"].ToString());
                TableBase.ChangedAssign(dtRowInMst, "fee", Double.Parse(dtCard.Rows[0]["fee"].ToString()));
                TableBase.ChangedAssign(dtRowInMst, "card_code", dtCard.Rows[0]["nidx"].ToString());
                TableBase.ChangedAssign(dtRowInMst, "subcode", dtCard.Rows[0]["nidx"].ToString());
                TableBase.ChangedAssign(dtRowInMst, "submemo", dtCard.Rows[0]["name"].ToString());
            }

            TableBase.ChangedAssign(dtRowInMst, "savepoint", 0);
            TableBase.ChangedAssign(dtRowInMst, "charge_code", GVar.LoginUser.UserCode);
            TableBase.ChangedAssign(dtRowInMst, "input_type", DataInputPath.BASIC);

            TableBase.ChangedAssign(dtRowInMst, "data_creator", GVar.LoginUser.UserCode);
            TableBase.ChangedAssign(dtRowInMst, "data_creator_name", GVar.LoginUser.UserName);
            TableBase.ChangedAssign(dtRowInMst, "data_updater", GVar.LoginUser.UserCode);
            TableBase.ChangedAssign(dtRowInMst, "data_updater_name", GVar.LoginUser.UserName);

            // BUY is passed here where ReceiveSave passes SALE, while both use the same
            // receive-shaped table.
            if (dbTable.InsertRow_Biz(dtRowInMst, true, BizMode.BUY, false))
            {
                sSql = "UPDATE db_conversion_receive AS a";
                sSql += " SET a.check_yn = 1";
                sSql += " WHERE";
                sSql += " a.midx = " + _nRow["midx"].ToString();

                m_db.ExecuteNonQuery(sSql);

                dbTable.SetAccount(m_db, dtInMaster, BizMode.BUY, SaveMode.ADDNEW, -1, false, false);
            }
        }

        /// <summary>
        /// Returns the column layout that the receipt and payment save methods fill. The filter on
        /// nidx = -1 is used to get the columns, and the save methods add their own row. Besides
        /// stored columns, it has joined names, derived columns such as oldtot (amount + dc +
        /// usepoint) and oldpoint (usepoint - savepoint), the customer's net arrear and receivable,
        /// and the constants vat 0 and allot '00'.
        /// </summary>
        private DataTable LoadDataReceipt()
        {
            string sRcvSql = " select "
                                + " m.nidx, m.dealdate, "
                                + " m.ocode, m.ccode, c.comp_alias, c.comp_name, "

                                + " m.amount, m.total, m.dc, m.dealtype, "
                                + " m.fee, m.subcode, m.submemo, "
                                + " m.expiredate, m.charge_code, "
                                + " e3.name as charge_name, m.remarks, "
                                + " m.dealidx, m.input_type, "
                                + " m.billnote_code, bi.code as billnote_name, "
                                + " m.card_code, cc.name as card_name, "
                                + " m.bankbook_code, bb.name as bank_name, "
                                + " m.`savepoint`, "
                                + " m.usepoint, "
                                + " m.amount + m.dc + m.usepoint as oldtot, "
                                + " m.usepoint - m.`savepoint` as oldpoint,"
                                + " m.gcode, ct.const_name as const_name,"
                                + " m.accountbook_code, "
                                + " m.data_creator, e2.name as data_creator_name, "
                                + " m.data_updater, e3.name as data_updater_name, "
                                + " m.data_updated, m.data_created, "
                                + " c.cur_arrear - c.cur_recvbl as cur_arrear, "
                                + " c.cur_recvbl - c.cur_arrear  as cur_recvbl,"
                                + " m.ret_pair_nidx, m.approvaltype, 0 as vat, '00' as allot, m.changemoney,m.userstype"
                                + " from receive as m "
                                + " inner join customers as c "
                                + " on m.ccode = c.code "
                                + " left join employees as e1 on m.data_updater = e1.code "
                                + " left join employees as e2 on m.data_creator = e2.code "
                                + " left join employees as e3 on m.charge_code = e3.code "
                                + " LEFT JOIN billnote as bi ON m.billnote_code = bi.code "
                                + " LEFT JOIN credit_card as cc on m.card_code = cc.nidx "
                                + " LEFT JOIN bankbook as bb on m.bankbook_code = bb.nidx "
                                + " LEFT JOIN constrt as ct ON m.gcode = ct.code "
                                + " where m.nidx = -1 ";

            return m_db.GetDataTable(sRcvSql);
        }

        #region [미수금 상계 처리]
        /****************************************************************
        *상계 처리
        ****************************************************************/
        private bool DBConversion_OffSet()
        {
            string sSql = string.Empty;
            DataTable dtRcvPay = null;
            // Loads every pending offset row of the date in midx order. Unlike the receipt
            // conversion there is no split by amount, so rows with any total, including 0, are
            // handed to OffSetSave.
            sSql = "SELECT";
            sSql += " a.midx, a.ccode, a.dealdate, a.total, a.bigo, a.check_yn";
            sSql += " FROM db_conversion_off AS a";
            sSql += " WHERE";
            sSql += " a.dealdate = '" + SqlDate() + "'";
            sSql += " AND a.check_yn = 0";
            sSql += " ORDER BY a.midx";
            dtRcvPay = m_db.GetDataTable(sSql);
            // As in the other conversions, false here also means there was nothing to convert.
            if (dtRcvPay == null)
            {
                return false;
            }

            if (dtRcvPay.Rows.Count == 0)
            {
                return false;
            }

            for (int i = 0; i < dtRcvPay.Rows.Count; i++)
            {
                DataRow nRowRcvPay = dtRcvPay.Rows[i];
                this.OffSetSave(nRowRcvPay);
            }

            return true;
        }

        /// <summary>
        /// Writes one offset record with dealtype 4 through InsertRow_OffSet. On success it marks
        /// the source row, swaps the table's nidx for the matching receive key from FindKey, and
        /// calls SetAccount in sale mode with the inserted key.
        /// </summary>
        private void OffSetSave(DataRow _nRow)
        {
            RecvPayTable dbTable = new RecvPayTable(m_db);
            DataTable dtInMaster = null;
            String sSql = string.Empty;

            // 테이블의 컬럼정보 가져오기
            dtInMaster = this.LoadDataOffSet().Copy();

            DataRow nRowInMst = dbTable.GetNewRow(dtInMaster);

            // 값변경사항 데이터테이블 DataRow에 반영
            dtInMaster.Rows[0].AcceptChanges();
            DataRow dtRowInMst = dtInMaster.Rows[0];
            TableBase.ChangedAssign(dtRowInMst, "ocode", "1");
            TableBase.ChangedAssign(dtRowInMst, "dealdate", Convert.ToDateTime(_nRow["dealdate"].ToString()).ToString("yyyy-MM-dd"));
            TableBase.ChangedAssign(dtRowInMst, "ccode", Int32.Parse(_nRow["ccode"].ToString()));
            TableBase.ChangedAssign(dtRowInMst, "gcode", 0);
            // submemo is a fixed text from the project resources and is not taken from the source
            // row.
            TableBase.ChangedAssign(dtRowInMst, "submemo", Properties.Resources.Str06213);
            TableBase.ChangedAssign(dtRowInMst, "amount", Double.Parse(_nRow["total"].ToString()));
            TableBase.ChangedAssign(dtRowInMst, "dc", 0);
            TableBase.ChangedAssign(dtRowInMst, "usepoint", 0);
            TableBase.ChangedAssign(dtRowInMst, "total", Double.Parse(_nRow["total"].ToString()));

            TableBase.ChangedAssign(dtRowInMst, "dealtype", 4);
            TableBase.ChangedAssign(dtRowInMst, "remarks", _nRow["bigo"].ToString());

            TableBase.ChangedAssign(dtRowInMst, "savepoint", 0);
            TableBase.ChangedAssign(dtRowInMst, "charge_code", GVar.LoginUser.UserCode);
            TableBase.ChangedAssign(dtRowInMst, "input_type", DataInputPath.BASIC);

            TableBase.ChangedAssign(dtRowInMst, "data_creator", GVar.LoginUser.UserCode);
            TableBase.ChangedAssign(dtRowInMst, "data_creator_name", GVar.LoginUser.UserName);
            TableBase.ChangedAssign(dtRowInMst, "data_updater", GVar.LoginUser.UserCode);
            TableBase.ChangedAssign(dtRowInMst, "data_updater_name", GVar.LoginUser.UserName);

            if (dbTable.InsertRow_OffSet(dtRowInMst, true))
            {
                sSql = "UPDATE db_conversion_off AS a";
                sSql += " SET a.check_yn = 1";
                sSql += " WHERE";
                sSql += " a.midx = " + _nRow["midx"].ToString();

                m_db.ExecuteNonQuery(sSql);

                // key is the nidx on the row after InsertRow_OffSet. FindKey uses it as a payment
                // nidx, and Int32.Parse below requires it to be integer text.
                String key = dtRowInMst["nidx"].ToString();
                String keyTemp = key;
                // The table passed to SetAccount carries the receive nidx found by FindKey, or
                // "-1" when none matched. AcceptChanges keeps this replacement from showing as a
                // pending change on the row.
                dtInMaster.Rows[0]["nidx"] = FindKey(keyTemp);
                dtInMaster.Rows[0].AcceptChanges();

                // The inserted key is passed separately, so SetAccount receives both the receive
                // nidx in the table and the original key.
                dbTable.SetAccount(m_db, dtInMaster, BizMode.SALE, SaveMode.ADDNEW, Int32.Parse(key), false, false);
            }
        }
        /// <summary>
        /// Plays the same role as LoadDataReceipt for offsets, with a different column list. The
        /// customer's arrear and receivable are returned raw, their difference is returned as
        /// cur_baln, and there are no constant vat or allot columns.
        /// </summary>
        private DataTable LoadDataOffSet()
        {
            string sRcvSql = " select "
                                + " m.nidx, m.dealdate, "
                                + " m.ocode, m.ccode, c.comp_alias, c.comp_name, "

                                + " m.amount, m.total, m.dc, m.dealtype, "
                                + " m.fee, m.subcode, m.submemo, "
                                + " m.expiredate, m.charge_code, "
                                + " e3.name as charge_name, m.remarks, "
                                + " m.dealidx, m.input_type, "
                                + " m.billnote_code, bi.code as billnote_name, "
                                + " m.card_code, cc.name as card_name, "
                                + " m.bankbook_code, bb.name as bank_name, "
                                + " m.`savepoint`, "
                                + " m.usepoint, "
                                + " m.amount + m.dc + m.usepoint as oldtot, "
                                + " m.usepoint - m.`savepoint` as oldpoint,"
                                + " m.gcode,  "
                                + " ct.const_name as const_name, "
                                + " m.accountbook_code,"
                                + " m.ret_pair_nidx, m.approvaltype, m.changemoney,"
                                + " m.data_creator, e2.name as data_creator_name, "
                                + " m.data_updater, e3.name as data_updater_name, "
                                + " m.data_updated, m.data_created, "
                                + " c.cur_arrear AS cur_arrear, c.cur_recvbl AS cur_recvbl, "
                                + " c.cur_recvbl - c.cur_arrear as cur_baln, m.userstype"
                                + " from receive as m "
                                + " inner join customers c on m.ccode = c.code "
                                + " left join employees e1 on m.data_updater = e1.code "
                                + " left join employees e2 on m.data_creator = e2.code "
                                + " left join employees e3 on m.charge_code = e3.code "
                                + " LEFT JOIN billnote bi ON m.billnote_code = bi.code "
                                + " LEFT JOIN credit_card cc on m.card_code = cc.nidx "
                                + " LEFT JOIN bankbook bb on m.bankbook_code = bb.nidx "
                                + " LEFT JOIN constrt ct ON m.gcode = ct.code "
                                + " where m.nidx = -1 ";

            return m_db.GetDataTable(sRcvSql);
        }
        #endregion
        /// <summary>
        /// Finds the receive record paired with a payment record, meaning a receive row with the
        /// same ocode, dealdate, ccode and dealtype as the payment with the given nidx. Returns
        /// that receive nidx as text, or "-1" when there is none.
        /// </summary>
        private String FindKey(String _sKey)
        {
            //정확한 글로벌키를 찾아 오기 위해
            String nKey = "-1";
            String sSql = " select a.nidx from receive as a ";
            sSql += " inner join payment as b on (a.ocode = b.ocode ";
            sSql += " and a.dealdate = b.dealdate ";
            sSql += " and a.ccode = b.ccode ";
            sSql += " and a.dealtype = b.dealtype ";
            // Parsing and reformatting keeps the concatenated key numeric, and non-integer text
            // throws FormatException.
            sSql += " and b.nidx = " + int.Parse(_sKey).ToString() + ")";
            DataTable nRowFindToKey = m_db.GetDataTable(sSql);
            // With several matches the first row is taken. The query has no ORDER BY, so MySQL
            // decides which one comes first.
            if (nRowFindToKey.Rows.Count > 0)
            {
                nKey = nRowFindToKey.Rows[0]["nidx"].ToString();
            }

            return nKey;
        }
    }
}
