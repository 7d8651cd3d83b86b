namespace J3Main.DbObject
{
    using J3Main;
    using J3Main.BaseClasses;
    using J3Main.Properties;
    using MjLib.DB;
    using System;
    using System.Data;
    using System.Text;
    using System.Windows;

    /// <summary>
    /// The base class is given receive/nidx, but most methods here ignore that binding and pick
    /// receive or payment themselves from the BizMode argument. The old-point fields make one
    /// instance stateful between UpdateRow_Biz's capture step and its point step, so one instance
    /// should not run two edits at once.
    /// </summary>
    internal class RecvPayTable : TableBase
    {
        /// <summary>
        /// Inclusive bounds checked by IsValidInput only when a new row arrives with an explicit
        /// key value; auto-assigned keys are not range-checked.
        /// </summary>
        private const int CODE_MAX = 1000000;
        private const int CODE_MIN = 1;
        /// <summary>
        /// Primary key column of customers; it is also the name of the extra column
        /// PlusPointRecomInsert adds to its point_edit table, and the recommender lookup query
        /// returns it.
        /// </summary>
        private const string CODE_TABLE_PK = "code";
        private const string CUSTOMERS_TABLE_NAME = "customers";
        /// <summary>
        /// Net point (usepoint minus savepoint) of the stored slip before an edit, whatever its
        /// customer. When the edit moves the slip to another customer, this amount goes back to the
        /// old customer's cur_pt.
        /// </summary>
        private double m_dOldPoint_BeforeCust;
        /// <summary>
        /// Net point of the stored slip, kept only when the stored customer equals the edited one
        /// (0 otherwise). UpdateTable_Customers_Point subtracts it, so an edit applies only the
        /// change in points.
        /// </summary>
        private double m_dOldPoint_Save;
        /// <summary>
        /// Customer and office of the stored slip before an edit. UpdateTable_Customers_Point
        /// compares m_iOldCcode with the new ccode to detect a customer change.
        /// </summary>
        private int m_iOldCcode;
        private int m_iOldOcode;
        /// <summary>
        /// Set only for the two DbUser values checked in the constructor and null for every other
        /// user, so each use repeats the same DbUser test before calling it.
        /// </summary>
        private modAmaranth10 m_ModAmaranth10;
        private const string PAYMENT_TABLE_NAME = "payment";
        private const string PAYMENT_TABLE_PK = "nidx";
        private const string RECEIVE_TABLE_NAME = "receive";
        private const string RECEIVE_TABLE_PK = "nidx";

        /// <summary>
        /// Starts with all old-point state at zero, so an ADDNEW, which never fills these fields,
        /// does not pick up values from an earlier edit.
        /// </summary>
        public RecvPayTable(Database _db) : base(_db, "receive", "nidx", true)
        {
            this.m_dOldPoint_Save = 0.0;
            this.m_iOldCcode = 0;
            this.m_dOldPoint_BeforeCust = 0.0;
            this.m_iOldOcode = 0;
            // The module instance is fetched only here. Delete_Account and SetAccount call
            // TransDEL/TransInsert behind the same DbUser test, and that test is what keeps them
            // off a null field.
            if ((GVar.Db.DbUser == "tenant01") || (GVar.Db.DbUser == "tenant02"))
            {
                this.m_ModAmaranth10 = modAmaranth10.Instance;
            }
        }

        /// <summary>
        /// Posts a card receipt into cashbook as two daily rows. The first is a net income row
        /// (total minus fee) keyed by date, office, card name and input1_type 1. The second is a
        /// fee outlay row keyed by date, office, card code in subcode and input1_type 2. Each row
        /// is added to if it exists and inserted otherwise, then linked back to the receipt through
        /// recv_cashbook. Example: fTotmoney 10000 and fFee 300 give income +9700 and outlay +300.
        /// </summary>
        public void AutoCRCardRecvAddNew(int nRecvCode, DateTime sInDate, double fTotmoney, double fFee, string sCardCode, string sCardname)
        {
            // Runs only when the config value under the fixed prefix plus the office code is
            // anything other than the string "False" and the AddonAutoCRCardRecv flag is set.
            // Otherwise the method writes nothing.
            if ((GVar.ConfigDB.GetValue("신용카드자동정산사용_" + GVar.LoginUser.OfficeCodeStr, "False") != "False") && GVar.ConfigDB.AddonAutoCRCardRecv)
            {
                string sql;
                string profitYn;
                // The bank, income account and fee account settings must all be non-empty. If any
                // one is missing, an error box is shown and no cashbook row or link is written.
                if ((((GVar.ConfigDB.GetValue("자동정산_은행", "") == "") || (GVar.ConfigDB.GetValue("자동정산_입금계정과목", "") == "")) || (GVar.ConfigDB.GetValue("자동정산_수수료계정과목", "") == "")))
                {
                    MjLib.MsgBox.ShowError("경비등록화면의 환경설정에서 계정과목을 선택하세요.", "");
                    return;
                }
                // Starts at "0" so that int.Parse below treats "no matching row" as the insert
                // case. A non-numeric code returned by the query would throw there.
                string cashbookCode = "0";
                // An empty card name is resolved from credit_card by nidx, because the income row
                // is matched and labelled by card name in detail, not by card code.
                if (sCardname == "")
                {
                    sql = "SELECT name FROM credit_card WHERE nidx = ";
                    sql = sql + "'" + SqlText(sCardCode) + "'";
                    sCardname = this.m_db.ExecuteScalar(sql);
                }
                // The income row for a day is identified by sdate, ocode, detail (card name) and
                // input1_type 1. Receipts with the same card name on the same day in the same
                // office share one row.
                sql = "SELECT code FROM cashbook";
                sql = string.Concat(new object[] { sql, " WHERE sdate = '", sInDate.ToString("yyyy-MM-dd"), "'" });
                sql = sql + " AND ocode = " + GVar.LoginUser.OfficeCodeStr;
                sql = sql + " AND detail = '" + SqlText(sCardname) + "'";
                sql = sql + " AND input1_type = 1";
                // The same query runs a second time to take its value, so a concurrent change
                // between the two calls would be read by the second one.
                if (this.m_db.ExecuteScalar(sql) != "")
                {
                    cashbookCode = this.m_db.ExecuteScalar(sql);
                }
                // An existing row is increased by the net amount rather than getting a second row,
                // so the day's total for the card accumulates. AutoCRCardRecvDel later subtracts
                // the same amount.
                if (int.Parse(cashbookCode) > 0)
                {
                    sql = "UPDATE cashbook SET";
                    sql = string.Concat(new object[] { sql, " income = income + ", fTotmoney - fFee });
                    sql = sql + " WHERE code = " + cashbookCode;
                    this.m_db.ExecuteNonQuery(sql);
                }
                else
                {
                    // The profit flag is copied from the income account's profits_yn. Only the
                    // exact string "true" gives 1, and any other value, including no row, gives 0.
                    sql = "SELECT profits_yn FROM cashbook_accounts";
                    sql = string.Concat(new object[] { sql, " WHERE code = ", GVar.ConfigDB.GetValue("자동정산_입금계정과목", "") });
                    if (this.m_db.ExecuteScalar(sql) == "true")
                    {
                        profitYn = "1";
                    }
                    else
                    {
                        profitYn = "0";
                    }
                    // New income row: ctype 2, subcode from the configured bank setting, acntcode
                    // set to the configured income account, detail set to the card name, income
                    // set to the net amount, input1_type 1, with creator and creation time.
                    sql = "INSERT INTO cashbook";
                    sql = string.Concat(new object[] { sql, " (ocode, sdate, ctype, subcode, acntcode, detail, income, profit_yn, input1_type, data_created, data_creator", ")", " VALUES", " (", GVar.LoginUser.OfficeCodeStr });
                    sql = string.Concat(new object[] { sql, ", '", sInDate.ToString("yyyy-MM-dd"), "'", ", ", 2, ", ", GVar.ConfigDB.GetValue("자동정산_은행", "") });
                    sql = sql + ", '" + GVar.ConfigDB.GetValue("자동정산_입금계정과목", "") + "'";
                    sql = sql + ", '" + SqlText(sCardname) + "'";
                    sql = string.Concat(new object[] { sql, ", ", fTotmoney - fFee, ", ", profitYn, ", ", 1 });
                    sql = string.Concat(new object[] { sql, ", NOW()", ", ", GVar.LoginUser.UserCode.ToString(), ")" });
                    // After an insert, the code is read back with the same key query instead of a
                    // last-insert id. If the insert affected no rows, cashbookCode stays "0" and
                    // no link is written.
                    if (this.m_db.ExecuteNonQuery(sql) > 0)
                    {
                        sql = "SELECT code FROM cashbook";
                        sql = string.Concat(new object[] { sql, " WHERE sdate = '", sInDate.ToString("yyyy-MM-dd"), "'" });
                        sql = sql + " AND ocode = " + GVar.LoginUser.OfficeCodeStr;
                        sql = sql + " AND detail = '" + SqlText(sCardname) + "'";
                        sql = sql + " AND input1_type = 1";
                        cashbookCode = this.m_db.ExecuteScalar(sql);
                    }
                }
                // The link row ties receipt rcode to the cashbook row with rpart 1. input2_type 1
                // marks it as the income entry; AutoCRCardRecvDel reads this to know which column
                // to reverse.
                if (int.Parse(cashbookCode) > 0)
                {
                    sql = "INSERT INTO recv_cashbook";
                    sql = string.Concat(new object[] { sql, " (rcode, rpart, cbcode, input2_type, data_created, data_creator)", " VALUES (", nRecvCode.ToString() });
                    sql = string.Concat(new object[] { sql, ", 1", ", ", cashbookCode, ", 1", ", NOW()" });
                    sql = sql + ", " + GVar.LoginUser.UserCode.ToString();
                    sql = sql + ")";
                    this.m_db.ExecuteNonQuery(sql);
                }
                // Resets for the fee row, which is keyed by the card code stored in subcode and
                // input1_type 2, not by the card name.
                cashbookCode = "0";
                sql = "SELECT code FROM cashbook";
                sql = string.Concat(new object[] { sql, " WHERE sdate = '", sInDate.ToString("yyyy-MM-dd"), "'" });
                sql = sql + " AND ocode = " + GVar.LoginUser.OfficeCodeStr;
                sql = sql + " AND subcode = '" + SqlText(sCardCode) + "'";
                sql = sql + " AND input1_type = 2";
                if (this.m_db.ExecuteScalar(sql) != "")
                {
                    cashbookCode = this.m_db.ExecuteScalar(sql);
                }
                // An existing fee row for the day has its outlay increased by the fee; no new row
                // is made.
                if (int.Parse(cashbookCode) > 0)
                {
                    sql = "UPDATE cashbook SET";
                    sql = string.Concat(new object[] { sql, " outlay = outlay + ", fFee });
                    sql = sql + " WHERE code = " + cashbookCode;
                    this.m_db.ExecuteNonQuery(sql);
                }
                else
                {
                    sql = "SELECT profits_yn FROM cashbook_accounts";
                    sql = string.Concat(new object[] { sql, " WHERE code = ", GVar.ConfigDB.GetValue("자동정산_수수료계정과목", "") });
                    if (this.m_db.ExecuteScalar(sql) == "true")
                    {
                        profitYn = "1";
                    }
                    else
                    {
                        profitYn = "0";
                    }
                    // New fee row: ctype 1, subcode set to the card code, acntcode set to the fee
                    // account, empty detail, outlay set to fFee, input1_type 2.
                    sql = "INSERT INTO cashbook";
                    sql = string.Concat(new object[] { sql, " (ocode, sdate, ctype, subcode, acntcode, detail, outlay, profit_yn, input1_type, data_created, data_creator", ")", " VALUES", " (", GVar.LoginUser.OfficeCodeStr });
                    sql = string.Concat(new object[] { sql, ", '", sInDate.ToString("yyyy-MM-dd"), "'", ", ", 1, ", '", SqlText(sCardCode), "', '", GVar.ConfigDB.GetValue("자동정산_수수료계정과목", ""), "'" });
                    sql = string.Concat(new object[] { sql, ", ''", ", ", fFee, ", ", profitYn, ", ", 2 });
                    sql = string.Concat(new object[] { sql, ", NOW()", ", ", GVar.LoginUser.UserCode.ToString(), ")" });
                    if (this.m_db.ExecuteNonQuery(sql) > 0)
                    {
                        sql = "SELECT code FROM cashbook";
                        sql = string.Concat(new object[] { sql, " WHERE sdate = '", sInDate.ToString("yyyy-MM-dd"), "'" });
                        sql = sql + " AND ocode = " + GVar.LoginUser.OfficeCodeStr;
                        sql = sql + " AND subcode = '" + SqlText(sCardCode) + "'";
                        sql = sql + " AND input1_type = 2";
                        cashbookCode = this.m_db.ExecuteScalar(sql);
                    }
                }
                // Links the fee entry with input2_type 2. A fee of 0 still creates or touches the
                // fee row and writes this link.
                if (int.Parse(cashbookCode) > 0)
                {
                    sql = "INSERT INTO recv_cashbook";
                    sql = string.Concat(new object[] { sql, " (rcode, rpart, cbcode, input2_type, data_created, data_creator)", " VALUES (", nRecvCode.ToString() });
                    sql = string.Concat(new object[] { sql, ", 1", ", ", cashbookCode, ", 2", ", NOW()" });
                    sql = sql + ", " + GVar.LoginUser.UserCode.ToString();
                    sql = sql + ")";
                    this.m_db.ExecuteNonQuery(sql);
                }
            }
        }

        /// <summary>
        /// Undoes AutoCRCardRecvAddNew for one receipt, under the same config gate. For each
        /// cashbook row linked with rpart 1, it removes the row if its amount is no larger than
        /// this receipt's share, or else subtracts the share; afterwards it drops the links.
        /// Example: income 25000, fTotMoney 10000, fFee 300: 25000 &gt; 9700, so the delete matches
        /// nothing and the update leaves 15300.
        /// </summary>
        public void AutoCRCardRecvDel(int nRecvCode, double fTotMoney, double fFee)
        {
            if ((GVar.ConfigDB.GetValue("신용카드자동정산사용_" + GVar.LoginUser.OfficeCodeStr, "False") != "False") && GVar.ConfigDB.AddonAutoCRCardRecv)
            {
                string strSql = "SELECT cbcode, input2_type FROM recv_cashbook";
                strSql = strSql + " WHERE rcode = " + nRecvCode.ToString();
                strSql = strSql + " AND rpart = 1";
                // A null result skips everything, including deleting the link rows.
                DataTable linkTable = this.m_db.GetDataTable(strSql, true, false);
                if (linkTable != null)
                {
                    foreach (DataRow row in linkTable.Rows)
                    {
                        if (row["input2_type"].ToString() == "1")
                        {
                            strSql = "DELETE FROM cashbook";
                            strSql = strSql + " WHERE code = " + row["cbcode"].ToString();
                            // The delete matches only when the row's income is at most the net
                            // amount, which is when this receipt is the only amount left in it.
                            strSql = strSql + " AND income <= " + (fTotMoney - fFee).ToString();
                            // Zero affected rows means the row carries more than this receipt (or
                            // no longer exists), so the net amount is subtracted instead.
                            if (this.m_db.ExecuteNonQuery(strSql) == 0)
                            {
                                strSql = "UPDATE cashbook SET";
                                strSql = strSql + " income = income - " + (fTotMoney - fFee).ToString();
                                strSql = strSql + " WHERE code = " + row["cbcode"].ToString();
                                this.m_db.ExecuteNonQuery(strSql);
                            }
                        }
                        else
                        {
                            strSql = "DELETE FROM cashbook";
                            strSql = strSql + " WHERE code = " + row["cbcode"].ToString();
                            strSql = strSql + " AND outlay <= " + fFee.ToString();
                            if (this.m_db.ExecuteNonQuery(strSql) == 0)
                            {
                                strSql = "UPDATE cashbook SET";
                                strSql = strSql + " outlay = outlay - " + fFee.ToString();
                                strSql = strSql + " WHERE code = " + row["cbcode"].ToString();
                                this.m_db.ExecuteNonQuery(strSql);
                            }
                        }
                    }
                    // All rpart 1 links of the receipt are deleted after the loop, whether each
                    // cashbook step above matched or not.
                    strSql = "DELETE from recv_cashbook";
                    strSql = strSql + " WHERE rcode = " + nRecvCode.ToString();
                    strSql = strSql + " AND rpart = 1";
                    this.m_db.ExecuteNonQuery(strSql);
                }
            }
        }

        /// <summary>
        /// Decides what to do with a bill note before the slip _sNidx that uses it is changed or
        /// deleted. It counts other receive and payment rows with dealtype 3 that reference the
        /// note. Its outputs feed DelBillNote: _iBillDelType 1 deletes the note (and billnote_begin
        /// when _dBillbeginDelYn is true), 2 rolls its status back from history, and 0 does
        /// nothing. It returns false only when the change must be blocked, and true otherwise,
        /// including when the user answers No.
        /// </summary>
        public static bool Before_BillNote_Update(BizMode _mBizMode, string _sBillNote, string _sNidx, out int _iBillDelType, out bool _dBillbeginDelYn)
        {
            string strSql = string.Empty;
            bool hasReceive = false;
            int usedCount = 0;
            int receiveCount = 0;
            int paymentCount = 0;
            // Outputs start as "no action", so every early return, including the No answer, leaves
            // the bill note untouched.
            _iBillDelType = 0;
            _dBillbeginDelYn = false;
            strSql = "select * from receive";
            strSql = strSql + " where  billnote_code = '" + SqlText(_sBillNote) + "'";
            strSql = strSql + " and  nidx <> '" + SqlText(_sNidx) + "'";
            strSql = strSql + " and  dealtype = 3";
            // Only other slips count: the current slip is excluded by nidx, and only dealtype 3
            // rows match. The result is used without a null check.
            DataTable receiveTable = GVar.Db.GetDataTable(strSql, true, false);
            if (receiveTable.Rows.Count > 0)
            {
                hasReceive = true;
                usedCount++;
            }
            receiveCount = receiveTable.Rows.Count;
            strSql = "select * from payment";
            strSql = strSql + " where  billnote_code = '" + SqlText(_sBillNote) + "'";
            strSql = strSql + " and  nidx <> '" + SqlText(_sNidx) + "'";
            strSql = strSql + " and  dealtype = 3";
            if (GVar.Db.GetDataTable(strSql, true, false).Rows.Count > 0)
            {
                usedCount++;
            }
            // No other slip uses the note. If a billnote_begin record exists, the user is asked
            // whether to remove it too. No returns true with _iBillDelType still 0, so nothing is
            // deleted.
            if (usedCount == 0)
            {
                strSql = "select * from billnote_begin where  code = '" + SqlText(_sBillNote) + "'";
                if (GVar.Db.GetDataTable(strSql, true, false).Rows.Count > 0)
                {
                    if (MjLib.MsgBox.ShowYesNo(Resources.Str03955, Resources.Str03928, false) == MessageBoxResult.No)
                    {
                        return true;
                    }
                    _dBillbeginDelYn = true;
                }
                // Type 1 makes DelBillNote delete the billnote row. Reaching here without the
                // prompt leaves _dBillbeginDelYn false.
                _iBillDelType = 1;
            }
            else if (_mBizMode == BizMode.BUY)
            {
                _iBillDelType = 2;
            }
            else if (_mBizMode == BizMode.SALE)
            {
                strSql = "select * from payment where  billnote_code = '" + SqlText(_sBillNote) + "'";
                DataTable paymentTable = GVar.Db.GetDataTable(strSql, true, false);
                paymentCount = paymentTable.Rows.Count;
                if (paymentTable.Rows.Count > 0)
                {
                    if (receiveCount > 0)
                    {
                        if ((paymentCount == 1) && ((receiveCount + 1) == paymentCount))
                        {
                            MessageBox.Show(Resources.Str03929 + _sBillNote + Resources.Str03956, Resources.Str01055);
                            return false;
                        }
                    }
                    else
                    {
                        MessageBox.Show(Resources.Str03929 + _sBillNote + Resources.Str03956, Resources.Str01055);
                        return false;
                    }
                }
                else if (!hasReceive)
                {
                    strSql = "select * from billnote_begin where  code = '" + SqlText(_sBillNote) + "'";
                    if (GVar.Db.GetDataTable(strSql, true, false).Rows.Count > 0)
                    {
                        if (MjLib.MsgBox.ShowYesNo(Resources.Str03955, Resources.Str03928, false) == MessageBoxResult.No)
                        {
                            return true;
                        }
                        _dBillbeginDelYn = true;
                    }
                    _iBillDelType = 1;
                }
            }
            return true;
        }

        /// <summary>
        /// Detaches every receive (SALE) or payment (BUY) row whose dealidx equals _midx by writing
        /// dealidx through UpdateAppendN with a null value. Returns true when at least one row
        /// changed.
        /// </summary>
        public bool ClearDealIdx(int _midx, BizMode _bizMode)
        {
            string s = string.Empty;
            StringBuilder builder = new StringBuilder();
            switch (_bizMode)
            {
                case BizMode.SALE:
                {
                    s = "UPDATE receive SET ";
                    break;
                }
                case BizMode.BUY:
                {
                    s = "UPDATE payment SET ";
                    break;
                }
            }
            this.m_db.UpdateAppendN(builder, "dealidx", null);
            builder.AppendFormat(" WHERE {0} = {1}", "dealidx", _midx);
            s = s + builder.ToString();
            return (this.m_db.ExecuteNonQuery(s) > 0);
        }

        /// <summary>
        /// Applies the decision from Before_BillNote_Update. _iType 1 deletes billnote, and first
        /// billnote_begin when _bBaseDelYn is true. _iType 2 restores the status fields from
        /// BillnoteTable.GetLastHistory. Any other value does nothing.
        /// </summary>
        public static void DelBillNote(string _sBillNote, int _iType, bool _bBaseDelYn)
        {
            string strSql = string.Empty;
            if (_iType == 1)
            {
                // billnote_begin is deleted before billnote, so the begin record is gone even if
                // the billnote delete then matches no row.
                if (_bBaseDelYn)
                {
                    strSql = " delete from billnote_begin";
                    strSql = strSql + " where  ";
                    strSql = strSql + " code = '" + SqlText(_sBillNote) + "'";
                    GVar.Db.ExecuteNonQuery(strSql);
                }
                strSql = " delete from billnote";
                strSql = strSql + " where  ";
                strSql = strSql + " code = '" + SqlText(_sBillNote) + "'";
                GVar.Db.ExecuteNonQuery(strSql);
                return;
            }
            if (_iType == 2)
            {
                DataRow lastHistory = BillnoteTable.GetLastHistory(_sBillNote);
                strSql = " update billnote set ";
                // With no history row, the note goes back to billstat 0 with no out date, an empty
                // out remark and out amount 0.
                if (lastHistory == null)
                {
                    strSql = strSql + " billstat = 0  ";
                    strSql = strSql + " ,outdate = null";
                    strSql = strSql + " ,outbigo = ''";
                    strSql = strSql + " ,outamount = 0 ";
                }
                else
                {
                    // With history, billstat, the out date (from dealdate), the remark (from
                    // comp_name) and the amount (from total) are copied from that last row. An
                    // empty dealdate becomes a null out date.
                    strSql = strSql + " billstat = " + lastHistory["billstat"].ToString();
                    if (lastHistory["dealdate"].ToString() != string.Empty)
                    {
                        strSql = strSql + " ,outdate = '" + Convert.ToDateTime(lastHistory["dealdate"].ToString()).ToString("yyyy-MM-dd") + "' ";
                    }
                    else
                    {
                        strSql = strSql + " ,outdate = null";
                    }
                    strSql = strSql + " ,outbigo = '" + SqlText(lastHistory["comp_name"].ToString()) + "'";
                    strSql = strSql + " ,outamount = " + GMod.ConvertToDouble(lastHistory["total"].ToString()).ToString();
                }
                strSql = strSql + " where  ";
                strSql = strSql + " code = '" + SqlText(_sBillNote) + "'";
                // Only a note currently at billstat 2 is changed; a note in any other state keeps
                // its values.
                strSql = strSql + " and billstat = 2 ";
                GVar.Db.ExecuteNonQuery(strSql);
            }
        }

        /// <summary>
        /// Deletes the accounting master recorded in the slip's accountbook_code, reading that code
        /// from receive (SALE) or payment (BUY). An empty code means no accounting exists, and the
        /// method returns at once. For the two DbUser values, it also sends the master's transfer
        /// data to TransDEL.
        /// </summary>
        private void Delete_Account(string _code, BizMode _bizMode = BizMode.BOTH)
        {
            string strSql = string.Empty;
            AccountBookCreate accountBook = new AccountBookCreate(GVar.Db);
            string accountCode = string.Empty;
            int masterCode = 0;
            string transDate = string.Empty;
            string transSeq = string.Empty;
            if (_bizMode == BizMode.SALE)
            {
                // The code must be read while the slip row still exists, which is why
                // DeleteRow_Biz calls this before deleting the row.
                strSql = "select accountbook_code from receive where nidx = '" + SqlText(_code) + "'";
                accountCode = GVar.Db.ExecuteScalar(strSql, false);
                if (accountCode == string.Empty)
                {
                    return;
                }
                masterCode = int.Parse(accountCode);
                // The master's date (as yyyyMMdd) and transseq are read before DeleteMaster runs,
                // because TransDEL needs them afterwards.
                if ((GVar.Db.DbUser == "tenant01") || (GVar.Db.DbUser == "tenant02"))
                {
                    strSql = "SELECT * FROM accountbook_m WHERE midx=" + accountCode;
                    DataRow masterRow = GVar.Db.GetDataRow(strSql);
                    if (masterRow != null)
                    {
                        transDate = ((DateTime)masterRow["dealdate"]).ToString("yyyyMMdd");
                        transSeq = masterRow["transseq"].ToString();
                    }
                }
                accountBook.DeleteMaster(masterCode);
            }
            else if (_bizMode == BizMode.BUY)
            {
                strSql = "select accountbook_code from payment where nidx = '" + SqlText(_code) + "'";
                accountCode = GVar.Db.ExecuteScalar(strSql, false);
                if (accountCode == string.Empty)
                {
                    return;
                }
                masterCode = int.Parse(accountCode);
                if ((GVar.Db.DbUser == "tenant01") || (GVar.Db.DbUser == "tenant02"))
                {
                    strSql = "SELECT * FROM accountbook_m WHERE midx=" + accountCode;
                    DataRow masterRow = GVar.Db.GetDataRow(strSql);
                    if (masterRow != null)
                    {
                        transDate = ((DateTime)masterRow["dealdate"]).ToString("yyyyMMdd");
                        transSeq = masterRow["transseq"].ToString();
                    }
                }
                accountBook.DeleteMaster(masterCode);
            }
            // This call is reached for the two DbUser values even with BizMode.BOTH, where
            // masterCode is still 0 and transDate and transSeq are empty.
            if ((GVar.Db.DbUser == "tenant01") || (GVar.Db.DbUser == "tenant02"))
            {
                this.m_ModAmaranth10.TransDEL(masterCode.ToString(), transDate, transSeq);
            }
        }

        /// <summary>
        /// Unlinks bank_log entries from a deleted slip. The link type is 1 for SALE and 0
        /// otherwise. Without the split add-on, or when isSplit is false, bank_log rows pointing at
        /// the slip are cleared directly. In split mode the slip hangs off a bank_log_link group
        /// with linktype 10 plus the base type. Only its own link row is removed, and the bank
        /// entry is cleared only when the group is empty. Example: a group holding three slips
        /// keeps its bank link after one delete, because two links remain.
        /// </summary>
        private void Delete_BankLogData(string _code, BizMode _bizMode, bool isSplit = false)
        {
            string strSql = string.Empty;
            int linkType = 0;
            if (_bizMode == BizMode.SALE)
            {
                linkType = 1;
            }
            else if (_bizMode == BizMode.BUY)
            {
                linkType = 0;
            }
            if (!GVar.ConfigDB.AddonSplitReceivePayment || !isSplit)
            {
                strSql = "UPDATE bank_log SET linktype = null, linkcode = 0 WHERE linktype = " + linkType.ToString() + " AND linkcode = '" + SqlText(_code) + "'";
                GVar.Db.ExecuteNonQuery(strSql);
                return;
            }
            int linkNidx = -1;
            strSql = " SELECT nidx FROM bank_log_link";
            strSql = strSql + " WHERE linkcode = '" + SqlText(_code) + "'";
            strSql = strSql + " AND linktype = " + (10 + linkType).ToString();
            // The link row's nidx is the group id, and bank_log stores that id in linkcode with
            // linktype 10 or 11.
            linkNidx = GMod.ConvertToInt(GVar.Db.ExecuteScalarObject(strSql));
            // No split link exists for this slip (result 0 or below), so it is treated as a plain
            // direct link.
            if (linkNidx <= 0)
            {
                strSql = "UPDATE bank_log SET linktype = null, linkcode = 0 WHERE linktype = " + linkType.ToString() + " AND linkcode = '" + SqlText(_code) + "'";
                GVar.Db.ExecuteNonQuery(strSql);
                return;
            }
            strSql = "DELETE FROM bank_log_link ";
            strSql = strSql + " WHERE linkcode = '" + SqlText(_code) + "'";
            strSql = strSql + " AND linktype = " + (10 + linkType).ToString();
            GVar.Db.ExecuteNonQuery(strSql);
            // Counts the links left in the group. At zero, the bank_log entry pointing at the
            // group is released with linktype null and linkcode 0.
            strSql = "SELECT COUNT(*) FROM bank_log_link ";
            strSql = strSql + " WHERE nidx = " + linkNidx.ToString();
            if (GMod.ConvertToInt(GVar.Db.ExecuteScalar(strSql, false)) <= 0)
            {
                strSql = "UPDATE bank_log SET linktype = null, linkcode = 0 ";
                strSql = strSql + " WHERE linktype = " + (10 + linkType).ToString();
                strSql = strSql + " AND linkcode = " + linkNidx.ToString();
                GVar.Db.ExecuteNonQuery(strSql);
            }
        }

        /// <summary>
        /// Same unlinking, starting from a known bank_log code instead of the slip. A linktype of
        /// 10 or 11 marks a split entry. In split mode, only this slip's row (matched by _nidx) is
        /// removed from the group named in the entry's linkcode. The entry is cleared when no links
        /// remain.
        /// </summary>
        private void Delete_BankLogData(int _code, string _nidx = "")
        {
            string strSql = string.Empty;
            int linkType = -1;
            bool isSplit = false;
            // A missing bank_log row converts to a link type that is neither 10 nor 11, which
            // leads to the direct clear of that code.
            strSql = string.Format("SELECT linktype FROM bank_log WHERE code = {0}", _code);
            linkType = GMod.ConvertToInt(GVar.Db.ExecuteScalarObject(strSql));
            if ((linkType == 10) || (linkType == 11))
            {
                isSplit = true;
            }
            if (!GVar.ConfigDB.AddonSplitReceivePayment || !isSplit)
            {
                strSql = "UPDATE bank_log SET linktype = null, linkcode = 0 WHERE code = " + _code.ToString();
                GVar.Db.ExecuteNonQuery(strSql);
                return;
            }
            strSql = "DELETE FROM bank_log_link ";
            strSql = strSql + " WHERE nidx = (SELECT linkcode FROM bank_log WHERE code = " + _code.ToString() + ")";
            strSql = strSql + " AND linkcode = '" + SqlText(_nidx) + "'";
            GVar.Db.ExecuteNonQuery(strSql);
            strSql = "SELECT COUNT(*) FROM bank_log_link ";
            strSql = strSql + " WHERE nidx = (SELECT linkcode FROM bank_log WHERE code = " + _code.ToString() + ")";
            if (GMod.ConvertToInt(GVar.Db.ExecuteScalar(strSql, false)) <= 0)
            {
                strSql = "UPDATE bank_log SET linktype = null, linkcode = 0 ";
                strSql = strSql + " WHERE code = " + _code.ToString();
                GVar.Db.ExecuteNonQuery(strSql);
            }
        }

        /// <summary>
        /// Clears card_buy_log and card_sale_log entries linked to the slip, with linktype 1 for
        /// SALE and 0 otherwise. Each table is touched only when its own add-on flag is on.
        /// </summary>
        private void Delete_CardLogData(string _code, BizMode _bizMode)
        {
            string strSql = string.Empty;
            int linkType = 0;
            if (_bizMode == BizMode.SALE)
            {
                linkType = 1;
            }
            else if (_bizMode == BizMode.BUY)
            {
                linkType = 0;
            }
            if (GVar.ConfigDB.AddonCardBuyReport)
            {
                strSql = "UPDATE card_buy_log SET linktype = null, linkcode = 0 WHERE linktype = " + linkType.ToString() + " AND linkcode = '" + SqlText(_code) + "'";
                GVar.Db.ExecuteNonQuery(strSql);
            }
            if (GVar.ConfigDB.AddonCardSaleReport)
            {
                strSql = "UPDATE card_sale_log SET linktype = null, linkcode = 0 WHERE linktype = " + linkType.ToString() + " AND linkcode = '" + SqlText(_code) + "'";
                GVar.Db.ExecuteNonQuery(strSql);
            }
        }

        /// <summary>
        /// Returns true without touching the database. The delete and its clean-up are in
        /// DeleteRow_Biz.
        /// </summary>
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            return true;
        }

        /// <summary>
        /// Deletes one slip and its dependents. The order is: validity check (unless already
        /// checked), accounting master, referral point (SALE), slip row, bank log links, card log
        /// links, shop point recompute. It returns false only for a failed check or a failed row
        /// delete; the results of the later clean-up steps are not checked.
        /// </summary>
        public bool DeleteRow_Biz(string _code, bool _isCheckedValidity = false, BizMode _bizMode = BizMode.BOTH, bool _bAccountYn = true, int _b_logcode = 0, bool isSplit = false)
        {
            if (!_isCheckedValidity && !this.IsValidDelete(_code))
            {
                return false;
            }
            // Accounting goes before the row delete because Delete_Account reads accountbook_code
            // from the slip row itself.
            if (_bAccountYn)
            {
                this.Delete_Account(_code, _bizMode);
            }
            // The "-1" sentinel means no customer was captured, which skips the shop point
            // recompute at the end.
            string ccode = "-1";
            string strSql = string.Empty;
            if (_bizMode == BizMode.SALE)
            {
                if (GVar.ConfigDB.AddonShopManage)
                {
                    strSql = string.Format("select ccode from {0} where {1} = '{2}'", RECEIVE_TABLE_NAME, RECEIVE_TABLE_PK, SqlText(_code));
                    ccode = this.m_db.ExecuteScalar(strSql, false);
                }
                // The referral point is removed before the receipt because PlusPointRecomDelete
                // finds its point_edit row through receive.pointedit_code. int.Parse requires
                // _code to be numeric here.
                if (GVar.ConfigDB.AddonShopManage && GVar.ConfigDB.AddonSionsa8904)
                {
                    this.PlusPointRecomDelete(int.Parse(_code));
                }
                // If the row delete fails, the method returns false after the message, and the
                // accounting master removed above is not recreated.
                if (this.m_db.ExecuteDeleteN(RECEIVE_TABLE_NAME, RECEIVE_TABLE_PK, _code) <= 0)
                {
                    MessageBox.Show(Resources.MSG_DEL_FAIL);
                    return false;
                }
            }
            else if (_bizMode == BizMode.BUY)
            {
                if (GVar.ConfigDB.AddonShopManage)
                {
                    strSql = string.Format("select ccode from {0} where {1} = '{2}'", PAYMENT_TABLE_NAME, PAYMENT_TABLE_PK, SqlText(_code));
                    ccode = this.m_db.ExecuteScalar(strSql, false);
                }
                if (this.m_db.ExecuteDeleteN(PAYMENT_TABLE_NAME, PAYMENT_TABLE_PK, _code) <= 0)
                {
                    MessageBox.Show(Resources.MSG_DEL_FAIL);
                    return false;
                }
            }
            // A non-zero bank_log code selects the overload that works from that bank entry.
            // Otherwise the links are found from the slip and mode.
            if (_b_logcode != 0)
            {
                this.Delete_BankLogData(_b_logcode, _code);
            }
            else
            {
                this.Delete_BankLogData(_code, _bizMode, isSplit);
            }
            if (GVar.ConfigDB.AddonCardBuyReport || GVar.ConfigDB.AddonCardSaleReport)
            {
                this.Delete_CardLogData(_code, _bizMode);
            }
            // Shop points for the slip's customer are recomputed only after the slip row is gone,
            // so the deleted slip is not counted.
            if ((GVar.ConfigDB.AddonShopManage && !string.IsNullOrEmpty(ccode)) && (ccode != "-1"))
            {
                CustomerShopTable.SetShopCurPoint(this.m_db, ccode);
            }
            return true;
        }

        /// <summary>
        /// Combo source taken from the table that GetTransTable gives for code_dictionary. It uses
        /// category 6, excludes code 4 and hidden rows, adds the GetTransWhr condition, and orders
        /// by code.
        /// </summary>
        public static J3Main.Modules.FillComboBoxUtil.FillComboBoxData GetFillComboBoxData()
        {
            J3Main.Modules.FillComboBoxUtil.FillComboBoxData data = new J3Main.Modules.FillComboBoxUtil.FillComboBoxData();
            data.TableName = GMod.GetTransTable("code_dictionary");
            data.ValueField = "code";
            data.DisplayField = "name";
            data.SqlWhere = "cate_code = 6 and code <> 4" + GMod.GetTransWhr(string.Empty);
            data.SqlWhere = data.SqlWhere + " AND hidden = 0";
            data.SqlOrderBy = "code";
            return data;
        }

        /// <summary>
        /// Lists the distinct userstype values from receive for SALE and from payment for any other
        /// mode. The same value is used as both key and display text.
        /// </summary>
        public static J3Main.Modules.FillComboBoxUtil.FillComboBoxData GetFillComboBoxDataUsersType(BizMode _bizMode)
        {
            J3Main.Modules.FillComboBoxUtil.FillComboBoxData data = new J3Main.Modules.FillComboBoxUtil.FillComboBoxData();
            string sql = string.Empty;
            string tableName = string.Empty;
            if (_bizMode == BizMode.SALE)
            {
                tableName = "receive";
            }
            else
            {
                tableName = "payment";
            }
            sql = "SELECT userstype AS uservalue, userstype AS userdisplay";
            sql = sql + " FROM " + tableName;
            sql = sql + " GROUP BY userstype";
            data.FullSql = sql;
            data.ValueField = "uservalue";
            data.DisplayField = "userdisplay";
            return data;
        }

        /// <summary>
        /// Builds a slip number: the deal date as yyMMdd, a 4-digit sequence, and the creator code
        /// padded to 2 digits. The sequence is the highest characters 7 to 10 of existing
        /// complexnum values in this office with the same date prefix, plus 1, and 1 when none
        /// exist. Example: the highest existing sequence is 0007 and data_creator is 5, so the
        /// result is the date prefix + "0008" + "05".
        /// </summary>
        public string GetDealNum(Database _db, DataRow _dtRow, BizMode _bizMode)
        {
            string sql = string.Empty;
            int seq = 0;
            // dealdate must be a DateTime and ocode an int in the row, or the casts throw.
            DateTime time = (DateTime)_dtRow["dealdate"];
            int ocode = (int)_dtRow["ocode"];
            sql = "";
            sql = sql + " select ifnull(max(a.complexnum) + 1,1) as maxseq from ";
            sql = sql + " (select substring(a.complexnum,7,4) as complexnum from ";
            if (_bizMode == BizMode.SALE)
            {
                sql = sql + "receive as a ";
            }
            else
            {
                sql = sql + "payment as a ";
            }
            sql = sql + " where ";
            sql = sql + " a.complexnum like '" + time.ToString("yyMMdd") + "%'";
            sql = sql + " and a.ocode = " + ocode.ToString();
            sql = sql + " ) as a";
            DataTable table = _db.GetDataTable(sql, true, false);
            // A null table is taken as "no numbers yet" and gives sequence 1. An empty table would
            // instead fail on Rows[0]; the IFNULL aggregate always returns one row.
            if (table == null)
            {
                seq = 1;
            }
            else
            {
                seq = int.Parse(table.Rows[0]["maxseq"].ToString());
            }
            // D2 only pads. A creator code of 3 or more digits makes the number longer than 12
            // characters, and a sequence above 9999 widens the middle part.
            return (time.ToString("yyMMdd") + seq.ToString("D4") + string.Format("{0:D2}", _dtRow["data_creator"]));
        }

        /// <summary>
        /// Returns an empty name for any code, so DataFind.GetNameByCode never shows a name for a
        /// slip code.
        /// </summary>
        public static string GetName(string _code, Database _db)
        {
            return "";
        }

        /// <summary>
        /// A new slip is assigned the logged-in office. card_code, bankbook_code and dealidx start
        /// as DBNull, whose empty text makes InsertTable write nulls, or 0 for dealidx2.
        /// </summary>
        public override DataRow GetNewRow(DataTable _dtTable)
        {
            DataRow newRow = base.GetNewRow(_dtTable);
            newRow["ocode"] = GVar.LoginUser.OfficeCode;
            newRow["card_code"] = DBNull.Value;
            newRow["bankbook_code"] = DBNull.Value;
            newRow["dealidx"] = DBNull.Value;
            return newRow;
        }

        /// <summary>
        /// Loads the stored slip's net point (usepoint minus savepoint), customer and office into
        /// the old-state fields. With no matching row, all three are reset to 0. With BizMode.BOTH
        /// no table name is added, so the mode must be SALE or BUY.
        /// </summary>
        private void GetOldCustAndPoint(DataRow _dtRow, BizMode _bizMode = BizMode.BOTH)
        {
            string strSql = " select usepoint - `savepoint` as oldpoint, ccode, ocode from";
            if (_bizMode == BizMode.SALE)
            {
                strSql = strSql + " receive";
            }
            else if (_bizMode == BizMode.BUY)
            {
                strSql = strSql + " payment";
            }
            strSql = strSql + " WHERE nidx = " + _dtRow["nidx"].ToString();
            DataRow oldRow = GVar.Db.GetDataRow(strSql);
            if (oldRow == null)
            {
                this.m_dOldPoint_BeforeCust = 0.0;
                this.m_iOldCcode = 0;
                this.m_iOldOcode = 0;
                return;
            }
            this.m_dOldPoint_BeforeCust = double.Parse(oldRow["oldpoint"].ToString());
            this.m_iOldCcode = int.Parse(oldRow["ccode"].ToString());
            this.m_iOldOcode = GMod.ConvertToInt(oldRow["ocode"]);
        }

        /// <summary>
        /// Always reads receive, and only finds a row while the stored ccode equals the row's
        /// ccode. A changed customer therefore gives 0, and the new customer's points are not
        /// reduced by the old slip's amount.
        /// </summary>
        private void GetOldPoint(DataRow _dtRow)
        {
            string strSql = " select usepoint - `savepoint` as oldpoint, ccode from receive";
            strSql = strSql + " WHERE nidx = " + _dtRow["nidx"].ToString();
            strSql = strSql + " and ccode = " + _dtRow["ccode"].ToString();
            string oldPoint = GVar.Db.ExecuteScalar(strSql, false);
            if (oldPoint == "")
            {
                this.m_dOldPoint_Save = 0.0;
                return;
            }
            this.m_dOldPoint_Save = double.Parse(oldPoint);
        }

        /// <summary>
        /// Returns the bf_recvbl_back value saved by PosBfRecvblUpdate, or -1 when nothing is
        /// found. _bMisuYn selects by receipt nidx, otherwise by dealidx. When a deal has several
        /// receipts, the one with the lowest nidx comes first.
        /// </summary>
        public static double GetPosBfRecvbl(int _Key, bool _bMisuYn = false)
        {
            double balance = -1.0;
            string strSql = string.Empty;
            string s = string.Empty;
            strSql = "SELECT a.bf_recvbl_back";
            strSql = strSql + " FROM receive AS a";
            strSql = strSql + " WHERE";
            strSql = _bMisuYn ? (strSql + " a.nidx = " + _Key.ToString()) : (strSql + " a.dealidx = " + _Key.ToString());
            strSql = strSql + " ORDER BY a.nidx";
            s = GVar.Db.ExecuteScalar(strSql);
            if (s != "")
            {
                balance = double.Parse(s);
            }
            return balance;
        }

        /// <summary>
        /// Office-level twin of GetPosBfRecvbl, reading bf_recvbl_back_office. It returns -1
        /// immediately when office balance management is off.
        /// </summary>
        public static double GetPosBfRecvbl_Office(int _Key, bool _bMisuYn = false)
        {
            if (!GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
            {
                return -1.0;
            }
            double balance = -1.0;
            string strSql = string.Empty;
            string s = string.Empty;
            strSql = "SELECT a.bf_recvbl_back_office";
            strSql = strSql + " FROM receive AS a";
            strSql = strSql + " WHERE";
            strSql = _bMisuYn ? (strSql + " a.nidx = " + _Key.ToString()) : (strSql + " a.dealidx = " + _Key.ToString());
            strSql = strSql + " ORDER BY a.nidx";
            s = GVar.Db.ExecuteScalar(strSql);
            if (s != "")
            {
                balance = double.Parse(s);
            }
            return balance;
        }

        /// <summary>
        /// Sums amount over dealtype 0 receipts whose input_type is not 10 or 11, on every deal
        /// date that appears among receipts with the given pos_close_key. Receipts on those dates
        /// count whether or not they carry the key. With no matching rows the total is 0.
        /// </summary>
        public static double GetPosSiJeTotal(int _iPosKey)
        {
            string strSql = string.Empty;
            strSql = "";
            strSql = "SELECT IFNULL(SUM(amount),0) AS cashamount";
            strSql = strSql + " FROM receive AS a";
            strSql = strSql + " INNER JOIN";
            strSql = strSql + " (";
            strSql = strSql + " SELECT a.dealdate";
            strSql = strSql + " FROM receive AS a";
            strSql = strSql + " WHERE";
            strSql = strSql + " a.pos_close_key = " + _iPosKey.ToString();
            strSql = strSql + " GROUP BY a.dealdate) AS b ON a.dealdate = b.dealdate";
            strSql = strSql + " WHERE";
            strSql = strSql + " a.dealtype = 0 ";
            return GMod.ConvertToDouble(GVar.Db.ExecuteScalar(strSql + " AND a.input_type NOT IN(" + 10.ToString() + "," + 11.ToString() + ")"));
        }

        /// <summary>
        /// Referral point for an amount: the percentage comes from shop_config
        /// recom_deposit_pt_per, and an unparsable value counts as 0. The product is rounded down.
        /// Example: 12345 at 3 percent is 370.35, giving 370. A percentage of 0 returns 0 without
        /// computing.
        /// </summary>
        private double GetRecomPoint(double _dAmount)
        {
            double recomPoint = 0.0;
            double percent = 0.0;
            if (!double.TryParse(SaleOrderShopTable.GetCfgShopValue(this.m_db, "shop_config", "recom_deposit_pt_per", "0"), out percent))
            {
                percent = 0.0;
            }
            if (percent == 0.0)
            {
                return recomPoint;
            }
            recomPoint = Math.Floor(_dAmount * (percent / 100.0));
            return recomPoint;
        }

        /// <summary>
        /// Finds the nidx of the offset slip (dealtype 4) for a date and customer in the logged-in
        /// office. It uses receive for SALE and payment otherwise, and returns 0 when none exists.
        /// The query runs twice.
        /// </summary>
        public static int GetSetOffCode(DateTime _date, int _ccode, BizMode _bizmode)
        {
            string tableName = (_bizmode == BizMode.SALE) ? RECEIVE_TABLE_NAME : PAYMENT_TABLE_NAME;
            string strSql = " SELECT nidx FROM " + tableName;
            strSql = strSql + " WHERE dealdate = '" + _date.ToString("yyyy-MM-dd") + "'";
            strSql = strSql + " AND ccode = " + _ccode.ToString();
            strSql = strSql + " AND ocode = " + GVar.LoginUser.OfficeCode.ToString();
            strSql = strSql + " AND dealtype = 4";
            return int.Parse(string.IsNullOrEmpty(GVar.Db.ExecuteScalar(strSql, false)) ? "0" : GVar.Db.ExecuteScalar(strSql, false));
        }

        /// <summary>
        /// Returns true without writing. The insert with its customer updates is in InsertRow_Biz.
        /// </summary>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            return true;
        }

        /// <summary>
        /// Insert path: validate unless already checked, insert the slip (which sets nidx), write
        /// the customer balance from the row's cur_recvbl or cur_arrear, then apply points. Any
        /// failing step returns false, and the steps already done are not undone.
        /// </summary>
        public bool InsertRow_Biz(DataRow _dtRow, bool _isCheckedValidity = false, BizMode _bizMode = BizMode.BOTH, bool bB_logcode = false)
        {
            if (!_isCheckedValidity && !this.IsValidInput(SaveMode.ADDNEW, _dtRow))
            {
                return false;
            }
            if (!this.InsertTable(_dtRow, _bizMode, bB_logcode))
            {
                return false;
            }
            if (!this.UpdateTable_Customers(_dtRow, _bizMode))
            {
                return false;
            }
            if (!this.UpdateTable_Customers_Point(_dtRow, SaveMode.ADDNEW))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes one offset row into both receive and payment, then both customer balances; points
        /// are not touched. After the second InsertTable, _dtRow["nidx"] holds the payment row's
        /// key, because each insert overwrites it.
        /// </summary>
        public bool InsertRow_OffSet(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !this.IsValidInput(SaveMode.ADDNEW, _dtRow))
            {
                return false;
            }
            if (!this.InsertTable(_dtRow, BizMode.SALE, false))
            {
                return false;
            }
            if (!this.InsertTable(_dtRow, BizMode.BUY, false))
            {
                return false;
            }
            if (!this.UpdateTable_Customers(_dtRow, BizMode.SALE))
            {
                return false;
            }
            if (!this.UpdateTable_Customers(_dtRow, BizMode.BUY))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds one INSERT whose value list must line up with the column list. Optional columns
        /// are appended at the end in this order: b_logcode, use_predeposit, savepoint_back (SALE),
        /// depositor_name (SALE), taxRefund (SALE). The values below are appended in the same
        /// order. On success the new key is written into _dtRow["nidx"], and the shop referral
        /// point may be created.
        /// </summary>
        private bool InsertTable(DataRow _dtRow, BizMode _bizMode, bool bB_logcode = false)
        {
            string strSql = string.Empty;
            StringBuilder builder = new StringBuilder();
            string dealDate = string.Empty;
            string expireDate = string.Empty;
            string logcodeColumn = string.Empty;
            // Each optional column string starts with a comma and is empty when not used, so it
            // can be placed into the column list unchanged.
            if (bB_logcode)
            {
                logcodeColumn = ", b_logcode";
            }
            string predepositColumn = string.Empty;
            if ((((GVar.Db.DbUser == "tenant03") || (GVar.Db.DbUser == "tenant04")) || (GVar.Db.DbUser == "tenant05")) && _dtRow.Table.Columns.Contains("use_predeposit"))
            {
                predepositColumn = ", use_predeposit";
            }
            string savepointBackColumn = string.Empty;
            if (((GVar.Db.DbUser == "tenant06") || (GVar.Db.DbUser == "tenant03")) && _dtRow.Table.Columns.Contains("savepoint_back"))
            {
                savepointBackColumn = ", savepoint_back";
            }
            string taxRefundColumn = string.Empty;
            if (GVar.ConfigDB.AddonTaxRefund)
            {
                taxRefundColumn = ", taxRefund";
            }
            // The payment column list lacks ret_pair_nidx, approvaltype, changemoney,
            // savepoint_back, depositor_name and taxRefund. Their values are appended only for
            // SALE below.
            if (_bizMode == BizMode.SALE)
            {
                strSql = string.Format("INSERT INTO {0} (ocode, dealdate, ccode, dealtype, amount,dc, total, fee, savepoint, usepoint, subcode, submemo, billnote_code, card_code, bankbook_code, expiredate, charge_code, remarks, dealidx, dealidx2, gcode, input_type, userstype, ret_pair_nidx, approvaltype, changemoney,data_created, data_creator, data_updater {1} {2} {3}, depositor_name {4}) VALUES (", new object[] { "receive", logcodeColumn, predepositColumn, savepointBackColumn, taxRefundColumn });
            }
            else if (_bizMode == BizMode.BUY)
            {
                strSql = string.Format("INSERT INTO {0} (ocode, dealdate, ccode, dealtype, amount,dc, total, fee, savepoint, usepoint, subcode, submemo, billnote_code, card_code, bankbook_code, expiredate, charge_code, remarks, dealidx, dealidx2, gcode, input_type, userstype, data_created, data_creator, data_updater {1} {2}) VALUES (", "payment", logcodeColumn, predepositColumn);
            }
            // From here on, each append adds one value in column-list order; reordering any of
            // them shifts every value that follows.
            this.m_db.InsertAppendN(builder, _dtRow["ocode"]);
            // A dealdate that cannot be parsed gives DateTime.MinValue, so dealDate stays the
            // empty string and that empty text is appended instead of null.
            if (_dtRow["dealdate"].ToString() != string.Empty)
            {
                DateTime time = GMod.ConvertToDateTimeAfterFilter(_dtRow["dealdate"]);
                if (time != DateTime.MinValue)
                {
                    dealDate = time.ToString("yyyy-MM-dd");
                }
                this.m_db.InsertAppendA(builder, dealDate);
            }
            else
            {
                this.m_db.InsertAppendA(builder, null);
            }
            this.m_db.InsertAppendN(builder, _dtRow["ccode"]);
            this.m_db.InsertAppendN(builder, _dtRow["dealtype"]);
            this.m_db.InsertAppendN(builder, _dtRow["amount"]);
            this.m_db.InsertAppendN(builder, _dtRow["dc"]);
            this.m_db.InsertAppendN(builder, _dtRow["total"]);
            this.m_db.InsertAppendN(builder, _dtRow["fee"]);
            this.m_db.InsertAppendN(builder, _dtRow["savepoint"]);
            this.m_db.InsertAppendN(builder, _dtRow["usepoint"]);
            this.m_db.InsertAppendA(builder, _dtRow["subcode"]);
            this.m_db.InsertAppendA(builder, _dtRow["submemo"]);
            // Empty text, including DBNull whose text is empty, becomes null for billnote_code,
            // card_code and bankbook_code.
            if (_dtRow["billnote_code"].ToString() != string.Empty)
            {
                this.m_db.InsertAppendA(builder, _dtRow["billnote_code"]);
            }
            else
            {
                this.m_db.InsertAppendA(builder, null);
            }
            if (_dtRow["card_code"].ToString() != string.Empty)
            {
                this.m_db.InsertAppendN(builder, _dtRow["card_code"]);
            }
            else
            {
                this.m_db.InsertAppendN(builder, null);
            }
            if (_dtRow["bankbook_code"].ToString() != string.Empty)
            {
                this.m_db.InsertAppendN(builder, _dtRow["bankbook_code"]);
            }
            else
            {
                this.m_db.InsertAppendN(builder, null);
            }
            // An expiredate that parses is rewritten as yyyy-MM-dd, and one that does not is
            // passed on as its raw text.
            if (_dtRow["expiredate"].ToString() != string.Empty)
            {
                expireDate = _dtRow["expiredate"].ToString();
                DateTime time2 = GMod.ConvertToDateTimeAfterFilter(expireDate);
                if (time2 != DateTime.MinValue)
                {
                    expireDate = time2.ToString("yyyy-MM-dd");
                }
                this.m_db.InsertAppendD(builder, expireDate);
            }
            else
            {
                this.m_db.InsertAppendD(builder, null);
            }
            this.m_db.InsertAppendN(builder, _dtRow["charge_code"]);
            this.m_db.InsertAppendA(builder, _dtRow["remarks"]);
            // dealidx is written into both dealidx and dealidx2. Without a deal, dealidx is null
            // and dealidx2 is 0.
            if (_dtRow["dealidx"].ToString() != string.Empty)
            {
                this.m_db.InsertAppendN(builder, _dtRow["dealidx"]);
                this.m_db.InsertAppendN(builder, _dtRow["dealidx"]);
            }
            else
            {
                this.m_db.InsertAppendN(builder, null);
                this.m_db.InsertAppendN(builder, 0);
            }
            this.m_db.InsertAppendN(builder, _dtRow["gcode"]);
            this.m_db.InsertAppendN(builder, _dtRow["input_type"]);
            this.m_db.InsertAppendA(builder, _dtRow["userstype"]);
            // The three SALE-only values match the three SALE-only columns that follow userstype
            // in the receive column list.
            if (_bizMode == BizMode.SALE)
            {
                this.m_db.InsertAppendN(builder, _dtRow["ret_pair_nidx"]);
                this.m_db.InsertAppendN(builder, _dtRow["approvaltype"]);
                this.m_db.InsertAppendN(builder, _dtRow["changemoney"]);
            }
            this.m_db.InsertAppendN(builder, "NOW()");
            this.m_db.InsertAppendN(builder, _dtRow["data_creator"]);
            this.m_db.InsertAppendN(builder, _dtRow["data_updater"]);
            if (bB_logcode)
            {
                this.m_db.InsertAppendN(builder, _dtRow["b_logcode"]);
            }
            // Same condition as the column switch above, so use_predeposit gets a value exactly
            // when its column was listed.
            if ((((GVar.Db.DbUser == "tenant03") || (GVar.Db.DbUser == "tenant04")) || (GVar.Db.DbUser == "tenant05")) && _dtRow.Table.Columns.Contains("use_predeposit"))
            {
                this.m_db.InsertAppendN(builder, _dtRow["use_predeposit"]);
            }
            if ((_bizMode == BizMode.SALE) && ((GVar.Db.DbUser == "tenant06") || (GVar.Db.DbUser == "tenant03")) && _dtRow.Table.Columns.Contains("savepoint_back"))
            {
                this.m_db.InsertAppendA(builder, _dtRow["savepoint_back"]);
            }
            // The receive column list always includes depositor_name, so a value is always
            // supplied, with an empty string when the row has no such column.
            if (_bizMode == BizMode.SALE)
            {
                if (_dtRow.Table.Columns.Contains("depositor_name"))
                {
                    this.m_db.InsertAppendA(builder, _dtRow["depositor_name"]);
                }
                else
                {
                    this.m_db.InsertAppendA(builder, "");
                }
            }
            if ((GVar.ConfigDB.AddonTaxRefund && (_bizMode == BizMode.SALE)) && _dtRow.Table.Columns.Contains("taxRefund"))
            {
                this.m_db.InsertAppendA(builder, _dtRow["taxRefund"]);
            }
            builder.Append(")");
            strSql = strSql + builder.ToString();
            if (this.m_db.ExecuteNonQuery(strSql) <= 0)
            {
                return false;
            }
            // The generated key is stored back into the row. The referral step below
            // (UpdatePointEditCode), SetAccount, UpdateDealNum and WriteLog all locate the slip
            // through it.
            _dtRow["nidx"] = this.m_db.GetLastInsertID();
            // For shop referral, a point_edit row is created for the recommender, and its key is
            // saved into this receipt's pointedit_code so later edits and deletes can find it.
            if ((GVar.ConfigDB.AddonShopManage && GVar.ConfigDB.AddonSionsa8904) && (_bizMode == BizMode.SALE))
            {
                int pointedit_key = -1;
                pointedit_key = this.PlusPointRecomInsert(_dtRow);
                if (pointedit_key != -1)
                {
                    this.UpdatePointEditCode(_dtRow, pointedit_key, false);
                }
            }
            return true;
        }

        /// <summary>
        /// Runs the base check, then IsOkForeignKeyChecks with an empty key list, so no
        /// table-specific references are listed here.
        /// </summary>
        public override bool IsValidDelete(string _code)
        {
            if (!base.IsValidDelete(_code))
            {
                return false;
            }
            string[,] foreignKeys = new string[0, 0];
            if (!this.IsOkForeignKeyChecks(_code, foreignKeys, true))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Length limits: submemo at most 30 and remarks at most 100, each reported with its
        /// resource label.
        /// </summary>
        private bool IsValidFieldMaxLength(DataRow _dtRow)
        {
            if (!this.IsValidCaseMaxLength(Resources.Str03948, "submemo", _dtRow, 30))
            {
                return false;
            }
            if (!this.IsValidCaseMaxLength(Resources.Str00126, "remarks", _dtRow, 100))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Adds to the base check: length limits, required ocode, dealdate, ccode and data_creator,
        /// and every money and point field within plus or minus 999999999999. When adding a row
        /// whose key is already set, the key must be from 1 to 1000000 and unique.
        /// </summary>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (!base.IsValidInput(_saveMode, _dtRow))
            {
                return false;
            }
            if (!this.IsValidFieldMaxLength(_dtRow))
            {
                return false;
            }
            if (!this.IsValidCaseRequired(Resources.Str03927, "ocode", _dtRow))
            {
                return false;
            }
            if (!this.IsValidCaseRequired(Resources.Str00422, "dealdate", _dtRow))
            {
                return false;
            }
            if (!this.IsValidCaseRequired(Resources.Str00705, "ccode", _dtRow))
            {
                return false;
            }
            if (!this.IsValidCaseRequired(Resources.Str00732, "data_creator", _dtRow))
            {
                return false;
            }
            if (!this.IsValidCaseRange(Resources.Str03151, "amount", _dtRow, -999999999999.0, 999999999999.0))
            {
                return false;
            }
            if (!this.IsValidCaseRange(Resources.Str00088, "dc", _dtRow, -999999999999.0, 999999999999.0))
            {
                return false;
            }
            if (!this.IsValidCaseRange(Resources.Str00120, "total", _dtRow, -999999999999.0, 999999999999.0))
            {
                return false;
            }
            if (!this.IsValidCaseRange(Resources.Str00748, "fee", _dtRow, -999999999999.0, 999999999999.0))
            {
                return false;
            }
            if (!this.IsValidCaseRange(Resources.Str00923, "savepoint", _dtRow, -999999999999.0, 999999999999.0))
            {
                return false;
            }
            if (!this.IsValidCaseRange(Resources.Str00896, "usepoint", _dtRow, -999999999999.0, 999999999999.0))
            {
                return false;
            }
            if ((_saveMode == SaveMode.ADDNEW) && (_dtRow[this.KeyField] != DBNull.Value))
            {
                if (!this.IsValidCaseRange(Resources.Str00270, this.KeyField, _dtRow, CODE_MIN, CODE_MAX))
                {
                    return false;
                }
                if (!this.IsValidCaseUniq(Resources.Str00270, this.KeyField, _dtRow, false, false, _saveMode, "", true, false))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Deletes the referral point_edit row recorded in the receipt's pointedit_code, through
        /// PointEditTable.DeleteRowNew with that row's customer. A null pointedit_code becomes -1,
        /// which matches no point_edit row, so nothing is deleted.
        /// </summary>
        private void PlusPointRecomDelete(int _iNidx)
        {
            string strSql = "SELECT";
            strSql = strSql + " a.nidx, a.ccode";
            strSql = strSql + " FROM point_edit AS a";
            strSql = strSql + " INNER JOIN ( SELECT IFNULL(a.pointedit_code, -1) AS point_code";
            strSql = strSql + " FROM receive AS a";
            strSql = strSql + " WHERE";
            strSql = strSql + " a.nidx = " + _iNidx.ToString();
            strSql = strSql + " ) AS b ON a.nidx = b.point_code";
            DataTable pointTable = this.m_db.GetDataTable(strSql, true, true);
            if ((pointTable == null) || (pointTable.Rows.Count == 0))
            {
                return;
            }
            DataRow pointRow = pointTable.Rows[0];
            PointEditTable pointEdit = new PointEditTable(this.m_db);
            pointEdit.DeleteRowNew(pointRow["nidx"].ToString(), pointRow["ccode"].ToString(), false);
        }

        /// <summary>
        /// Creates the referral point for a receipt. The recommender is the customer whose login_id
        /// equals the recom_name stored in customers_s for the slip's customer. Exactly one match
        /// is required; none or several return -1. The point is GetRecomPoint of the amount, and 0
        /// or less returns -1. On success it returns the new point_edit nidx.
        /// </summary>
        private int PlusPointRecomInsert(DataRow _nRow)
        {
            int pointEditKey = -1;
            string strSql = string.Empty;
            double recomPoint = 0.0;
            DataTable recomTable = null;
            strSql = "SELECT";
            strSql = strSql + " a.code, a.ocode, b.comp_name, b.login_id";
            strSql = strSql + " FROM customers AS a";
            strSql = strSql + " INNER JOIN (";
            strSql = strSql + " SELECT a.recom_name, c.comp_name, c.login_id";
            strSql = strSql + " FROM customers_s AS a";
            strSql = strSql + " INNER JOIN customers AS c ON a.ccode = c.code";
            strSql = strSql + " WHERE";
            strSql = strSql + " a.ccode = " + _nRow["ccode"].ToString();
            strSql = strSql + " ) AS b ON a.login_id = b.recom_name";
            strSql = strSql + " GROUP BY a.code, a.ocode, b.comp_name, b.login_id";
            recomTable = this.m_db.GetDataTable(strSql, true, true);
            if (recomTable == null)
            {
                return pointEditKey;
            }
            if (recomTable.Rows.Count != 1)
            {
                return pointEditKey;
            }
            // amount must be text that double.Parse accepts; DBNull would throw here.
            recomPoint = this.GetRecomPoint(double.Parse(_nRow["amount"].ToString()));
            if (recomPoint <= 0.0)
            {
                return pointEditKey;
            }
            PointEditTable pointEdit = new PointEditTable(this.m_db);
            DataTable pointTable = GVar.Db.GetEmptyDataTable(pointEdit.TableName);
            // A "code" column is added to the empty point_edit table and set to the recommender's
            // code, next to ccode, which gets the same value.
            DataColumn codeColumn = new DataColumn(CODE_TABLE_PK, typeof(int));
            codeColumn.DefaultValue = DBNull.Value;
            pointTable.Columns.Add(codeColumn);
            DataRow pointRow = pointEdit.GetNewRow(pointTable);
            pointRow[CODE_TABLE_PK] = recomTable.Rows[0][CODE_TABLE_PK];
            pointRow["dealdate"] = _nRow["dealdate"];
            pointRow["ccode"] = recomTable.Rows[0][CODE_TABLE_PK];
            // The point is booked under the recommender's own office, not the office of the
            // receipt.
            pointRow["ocode"] = recomTable.Rows[0]["ocode"];
            pointRow["point"] = recomPoint;
            // The remark is the fixed prefix followed by the referred customer's comp_name and
            // login_id, taken from the inner query's c alias.
            pointRow["remarks"] = "쇼핑몰 추천인 적립 (" + recomTable.Rows[0]["comp_name"].ToString() + " [ ID : " + recomTable.Rows[0]["login_id"].ToString() + "])";
            pointRow["data_creator"] = GVar.LoginUser.UserCode;
            pointRow["data_updater"] = GVar.LoginUser.UserCode;
            // Inserted with validation marked as done. The key is read back from pointRow["nidx"],
            // which int.Parse requires to be filled after a successful insert.
            if (pointEdit.InsertRow(pointRow, true))
            {
                pointEditKey = int.Parse(pointRow["nidx"].ToString());
            }
            return pointEditKey;
        }

        /// <summary>
        /// Reconciles the referral point after a receipt edit. No recommender now but an old point:
        /// delete it. No old point but a recommender now: insert one. Both present with different
        /// customers: delete, then insert. Same customer: rewrite the point for the new amount. A
        /// null result for the old point query stops everything.
        /// </summary>
        private void PlusPointRecomUpdate(DataRow _nRow)
        {
            bool deleteOld = false;
            bool insertNew = false;
            int pointEditKey = -1;
            string strSql = string.Empty;
            double recomPoint = 0.0;
            DataTable oldPointTable = null;
            DataTable recomTable = null;
            strSql = "SELECT";
            strSql = strSql + " c.code, c.code1, c.code2, c.comp_name, c.cur_pt, a.nidx, a.dealdate, a.ocode, a.ccode,";
            strSql = strSql + " a.point, a.point as oldpoint, a.remarks, a.data_creator, a.data_updater, a.data_updated, a.data_created";
            strSql = strSql + " FROM point_edit AS a";
            strSql = strSql + " INNER JOIN ( SELECT IFNULL(a.pointedit_code, -1) AS point_code";
            strSql = strSql + " FROM receive AS a";
            strSql = strSql + " WHERE";
            strSql = strSql + " a.nidx = " + _nRow["nidx"].ToString();
            strSql = strSql + " ) AS b ON a.nidx = b.point_code";
            strSql = strSql + " INNER JOIN customers AS c ON a.ccode = c.code";
            oldPointTable = this.m_db.GetDataTable(strSql, true, true);
            if (oldPointTable == null)
            {
                return;
            }
            strSql = "SELECT";
            strSql = strSql + " a.code, a.ocode, b.comp_name, b.login_id";
            strSql = strSql + " FROM customers AS a";
            strSql = strSql + " INNER JOIN (";
            strSql = strSql + " SELECT a.recom_name, c.comp_name, c.login_id";
            strSql = strSql + " FROM customers_s AS a";
            strSql = strSql + " INNER JOIN customers AS c ON a.ccode = c.code";
            strSql = strSql + " WHERE";
            strSql = strSql + " a.ccode = " + _nRow["ccode"].ToString();
            strSql = strSql + " ) AS b ON a.login_id = b.recom_name";
            strSql = strSql + " GROUP BY a.code, a.ocode, b.comp_name, b.login_id";
            recomTable = this.m_db.GetDataTable(strSql, true, true);
            if ((recomTable == null) || (recomTable.Rows.Count == 0))
            {
                // With neither an old point nor a recommender, there is nothing to change.
                if (oldPointTable.Rows.Count == 0)
                {
                    return;
                }
                deleteOld = true;
            }
            else if (oldPointTable.Rows.Count == 0)
            {
                insertNew = true;
            }
            else if (oldPointTable.Rows[0]["ccode"].ToString() != recomTable.Rows[0][CODE_TABLE_PK].ToString())
            {
                deleteOld = true;
                insertNew = true;
            }
            PointEditTable pointEdit = new PointEditTable(this.m_db);
            if (!deleteOld)
            {
                if (insertNew)
                {
                    pointEditKey = this.PlusPointRecomInsert(_nRow);
                    if (pointEditKey != -1)
                    {
                        this.UpdatePointEditCode(_nRow, pointEditKey, false);
                    }
                }
                else
                {
                    // Same recommender: the point is recomputed from the new amount and written to
                    // the existing row, even when it comes to 0; the row is kept, not deleted.
                    recomPoint = this.GetRecomPoint(double.Parse(_nRow["amount"].ToString()));
                    DataRow pointRow = oldPointTable.Rows[0];
                    pointRow["point"] = recomPoint;
                    pointRow["data_creator"] = GVar.LoginUser.UserCode;
                    pointRow["data_updater"] = GVar.LoginUser.UserCode;
                    pointRow.AcceptChanges();
                    pointEdit.UpdateRow(pointRow, true);
                }
            }
            else if (pointEdit.DeleteRowNew(oldPointTable.Rows[0]["nidx"].ToString(), oldPointTable.Rows[0]["ccode"].ToString(), false))
            {
                // The receipt's pointedit_code is cleared before any new insert, so it never
                // points at the deleted point_edit row.
                this.UpdatePointEditCode(_nRow, -1, true);
                if (insertNew)
                {
                    pointEditKey = this.PlusPointRecomInsert(_nRow);
                    if (pointEditKey != -1)
                    {
                        this.UpdatePointEditCode(_nRow, pointEditKey, false);
                    }
                }
            }
        }

        public void PosBfRecvblUpdate(int _Key, Database _db = null)
        {
            string strSql = string.Empty;
            string balance = string.Empty;
            if (_db == null)
            {
                _db = GVar.Db;
            }
            strSql = "SELECT";
            strSql = strSql + " (c.cur_recvbl + a.total) - IFNULL(SUM(d.tot_amt),0) AS bf_recvbl";
            strSql = strSql + " FROM ((receive AS a";
            strSql = strSql + " INNER JOIN customers AS c ON a.ccode = c.code)";
            strSql = strSql + " LEFT JOIN sale_d AS d ON a.dealidx = d.midx)";
            strSql = strSql + " WHERE";
            strSql = strSql + " a.nidx = " + _Key.ToString();
            strSql = strSql + " GROUP BY a.total, c.cur_recvbl";
            balance = _db.ExecuteScalar(strSql, false).ToString();
            if (balance == "")
            {
                balance = "-1";
            }
            strSql = " update receive set ";
            strSql = strSql + " bf_recvbl_back = " + double.Parse(balance).ToString();
            strSql = strSql + " where ";
            strSql = strSql + " nidx = " + _Key.ToString();
            _db.ExecuteNonQuery(strSql);
            // With office balances on, the same formula runs against
            // office_x_customer_current_balance for the receipt's customer and office and is saved
            // in bf_recvbl_back_office.
            if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
            {
                strSql = "SELECT";
                strSql = strSql + " (c.cur_recvbl + a.total) - IFNULL(SUM(d.tot_amt),0) AS bf_recvbl";
                strSql = strSql + " FROM ((receive AS a";
                strSql = strSql + " INNER JOIN office_x_customer_current_balance AS c ON a.ccode = c.ccode AND a.ocode = c.ocode)";
                strSql = strSql + " LEFT JOIN sale_d AS d ON a.dealidx = d.midx)";
                strSql = strSql + " WHERE";
                strSql = strSql + " a.nidx = " + _Key.ToString();
                strSql = strSql + " GROUP BY a.total, c.cur_recvbl";
                balance = _db.ExecuteScalar(strSql, false).ToString();
                if (balance == "")
                {
                    balance = "-1";
                }
                strSql = " update receive set ";
                strSql = strSql + " bf_recvbl_back_office = " + double.Parse(balance).ToString();
                strSql = strSql + " where ";
                strSql = strSql + " nidx = " + _Key.ToString();
                _db.ExecuteNonQuery(strSql);
            }
        }

        /// <summary>
        /// Stamps the receipt with the highest workshift code for the logged-in user and office.
        /// When that is 0 (no shift), the receipt is left unchanged.
        /// </summary>
        public void PosCloseKeyUpdate(int _Key, Database _db = null)
        {
            string strSql = string.Empty;
            if (_db == null)
            {
                _db = GVar.Db;
            }
            strSql = " select ifnull(max(code),0) as closekey from workshift";
            strSql = strSql + " where ";
            strSql = strSql + " regucode = " + GVar.LoginUser.UserCode.ToString();
            strSql = strSql + " and ocode = " + GVar.LoginUser.OfficeCode.ToString();
            int closeKey = int.Parse(_db.ExecuteScalar(strSql, false).ToString());
            if (closeKey == 0)
            {
                return;
            }
            strSql = " update receive set ";
            strSql = strSql + " pos_close_key = " + closeKey.ToString();
            strSql = strSql + " where ";
            strSql = strSql + " nidx = " + _Key.ToString();
            _db.ExecuteNonQuery(strSql);
        }

        /// <summary>
        /// Marks the zero receipts of a deal as cancel_flag 3: those with amount, dc and usepoint
        /// all 0 and cancel_flag still 0. Returns true when at least one row changed.
        /// </summary>
        public static bool PosUpdateCancel(Database _db, int _Key)
        {
            string strSql = " update receive set ";
            strSql = strSql + " cancel_flag = 3  ";
            strSql = strSql + " where ";
            strSql = strSql + " dealidx = " + _Key.ToString();
            strSql = strSql + " and amount = 0 ";
            strSql = strSql + " and dc = 0 ";
            strSql = strSql + " and usepoint = 0  ";
            strSql = strSql + " and cancel_flag = 0 ";
            return (GVar.Db.ExecuteNonQuery(strSql) > 0);
        }

        /// <summary>
        /// Convenience overload that books the first row of the table, with the logged-in user as
        /// creator.
        /// </summary>
        public void SetAccount(Database _db, DataTable _dtTable, BizMode _bizMode, SaveMode _SaveMode, int _iBuyKey = -1, bool _bDealTypeChangeYn = false, bool _bManualYn = false)
        {
            this.SetAccount(_db, _dtTable.Rows[0], _bizMode, _SaveMode, _iBuyKey, GVar.LoginUser.UserCode, _bDealTypeChangeYn, _bManualYn);
        }

        /// <summary>
        /// Creates or rebuilds the accounting entry for a slip. ADDNEW, or a changed deal type,
        /// creates a new master with details chosen by dealtype. EDIT loads the existing master,
        /// moves its date and office, and replaces its details. In each case the debits equal the
        /// credits only when total equals amount + usepoint + dc. Example, cash sale: amount 9000,
        /// usepoint 500, dc 500: debits 9500 + 500 equal the credit of 10000.
        /// </summary>
        public void SetAccount(Database _db, DataRow _dtRow, BizMode _bizMode, SaveMode _SaveMode, int _iBuyKey, int _dataCreator, bool _bDealTypeChangeYn = false, bool _bManualYn = false)
        {
            // Unless the call is manual, a side whose auto-create setting equals the text of false
            // is skipped. The default is the text of true.
            if (!_bManualYn)
            {
                if (_bizMode == BizMode.BUY)
                {
                    if (GVar.ConfigDB.GetValue("회계자동생성(출금)", true.ToString()) == false.ToString())
                    {
                        return;
                    }
                }
                else if (GVar.ConfigDB.GetValue("회계자동생성(입금)", true.ToString()) == false.ToString())
                {
                    return;
                }
            }
            int masterCode = 0;
            AccountBookCreate accountBook = new AccountBookCreate(_db);
            string strSql = string.Empty;
            string subCustCode = string.Empty;
            string custCode = string.Empty;
            // total, amount, dc, usepoint and fee are unboxed as double and dealdate as DateTime,
            // so the row must hold exactly those types or the casts throw.
            int dealType = int.Parse(_dtRow["dealtype"].ToString());
            int ccode = int.Parse(_dtRow["ccode"].ToString());
            double total = (double)_dtRow["total"];
            int ocode = int.Parse(_dtRow["ocode"].ToString());
            double amount = (double)_dtRow["amount"];
            double dc = (double)_dtRow["dc"];
            double usePoint = (double)_dtRow["usepoint"];
            string compAlias = string.Empty;
            string bankAcntCode = string.Empty;
            string coName = string.Empty;
            string savedCoName = string.Empty;
            DateTime dealDate = (DateTime)_dtRow["dealdate"];
            string dcAcntCode = string.Empty;
            DataTable custTable = null;
            double fee = (double)_dtRow["fee"];
            // Fixed account codes used for the bank fee and for offset slips unless customer
            // accounts replace them below.
            string feeAcntCode = "83100";
            string offsetDebitAcntCode = "25100";
            string offsetCreditAcntCode = "10800";
            // The customer must be registered in account_cust. Otherwise a message is shown and
            // nothing is booked or changed.
            strSql = "select code from account_cust where ccode = " + ccode.ToString();
            custCode = _db.ExecuteScalar(strSql, false);
            if (custCode == "")
            {
                MessageBox.Show(Resources.Str03941 + "\n\n" + Resources.Str03952, Resources.Str01055);
                return;
            }
            strSql = "select comp_alias, acnt_code_dc_sale, acnt_code_dc_buy from customers where code = " + ccode.ToString();
            // The customer row is read with Rows[0], so the customer must exist. comp_alias labels
            // the lines against the card or bank sub-customer.
            custTable = _db.GetDataTable(strSql, true, false);
            compAlias = custTable.Rows[0]["comp_alias"].ToString();
            if (_bizMode == BizMode.BUY)
            {
                dcAcntCode = custTable.Rows[0]["acnt_code_dc_buy"].ToString();
            }
            else
            {
                dcAcntCode = custTable.Rows[0]["acnt_code_dc_sale"].ToString();
            }
            // Without a customer-specific discount account, a fixed code is used for each side.
            if (dcAcntCode == string.Empty)
            {
                dcAcntCode = (_bizMode == BizMode.BUY) ? "14700" : "40200";
            }
            // An offset pair (_iBuyKey set) replaces the offset accounts with the customer's buy
            // account for the debit and sale account for the credit.
            if (_iBuyKey != -1)
            {
                strSql = string.Format("SELECT c.{0} AS acnt_code FROM customers as c WHERE c.code = {1}", "acnt_code_buy", ccode);
                offsetDebitAcntCode = _db.ExecuteScalar(strSql, false);
                strSql = string.Format("SELECT c.{0} AS acnt_code FROM customers as c WHERE c.code = {1}", "acnt_code_sale", ccode);
                offsetCreditAcntCode = _db.ExecuteScalar(strSql, false);
            }
            // The deal account is the customer's acnt_code_buy or acnt_code_sale and takes the
            // counter side of every entry.
            string acntField = (_bizMode == BizMode.BUY) ? "acnt_code_buy" : "acnt_code_sale";
            strSql = string.Format("SELECT c.{0} AS acnt_code FROM customers as c WHERE c.code = {1}", acntField, ccode);
            string dealAcntCode = _db.ExecuteScalar(strSql, false);
            DataInputPath inputPath = (_bizMode == BizMode.BUY) ? DataInputPath.ACNT_AUTO_PAY : DataInputPath.ACNT_AUTO_RECV;
            if ((_SaveMode == SaveMode.ADDNEW) || _bDealTypeChangeYn)
            {
                switch (dealType)
                {
                    // Card: the card must have an account_cust entry, which becomes the
                    // sub-customer of the card line. Sale debits the configured card sale account
                    // for amount + usepoint. Buy credits the configured card buy account for the
                    // same sum.
                    case 1:
                    {
                        int cardCode = int.Parse(_dtRow["card_code"].ToString());
                        strSql = "select code from account_cust where card_code = " + cardCode.ToString();
                        subCustCode = _db.ExecuteScalar(strSql, false);
                        if (subCustCode == "")
                        {
                            MessageBox.Show(Resources.Str03953 + "\n\n" + Resources.Str03952, Resources.Str01055);
                            return;
                        }
                        strSql = "select co_name from account_cust where card_code = " + cardCode.ToString();
                        coName = _db.ExecuteScalar(strSql, false);
                        // A card, bank or bill master is created with -1 as the creator argument;
                        // only the default cash case passes _dataCreator.
                        masterCode = accountBook.CreateMaster(dealDate, ocode, inputPath, -1, "");
                        if (_bizMode == BizMode.SALE)
                        {
                            accountBook.AddDetail(AccountBookType.Debit, GVar.ConfigDB.g_sCardAccount_Sale, amount + usePoint, 0, compAlias, subCustCode, _dataCreator, 0);
                            if (dc != 0.0)
                            {
                                accountBook.AddDetail(AccountBookType.Debit, dcAcntCode, dc, 0, coName, custCode, _dataCreator, 0);
                            }
                            accountBook.AddDetail(AccountBookType.Credit, dealAcntCode, total, 0, coName, custCode, _dataCreator, 0);
                        }
                        else if (_bizMode == BizMode.BUY)
                        {
                            accountBook.AddDetail(AccountBookType.Debit, dealAcntCode, total, 0, coName, custCode, _dataCreator, 0);
                            accountBook.AddDetail(AccountBookType.Credit, GVar.ConfigDB.g_sCardAccount_Buy, amount + usePoint, 0, compAlias, subCustCode, _dataCreator, 0);
                            if (dc != 0.0)
                            {
                                accountBook.AddDetail(AccountBookType.Credit, dcAcntCode, dc, 0, coName, custCode, _dataCreator, 0);
                            }
                        }
                        break;
                    }
                    // Bank: the bankbook must have an account_cust entry, and the bank account
                    // comes from bankbook.acnt_code, with a fixed code used when it is empty.
                    case 2:
                    {
                        int bankbookCode = int.Parse(_dtRow["bankbook_code"].ToString());
                        strSql = "select code from account_cust where bankbook_code = " + bankbookCode.ToString();
                        subCustCode = _db.ExecuteScalar(strSql, false);
                        if (subCustCode == "")
                        {
                            MessageBox.Show(Resources.Str03954 + "\n\n" + Resources.Str03952, Resources.Str01055);
                            return;
                        }
                        strSql = "select co_name from account_cust where bankbook_code = " + bankbookCode.ToString();
                        coName = _db.ExecuteScalar(strSql, false);
                        strSql = "SELECT acnt_code FROM bankbook WHERE nidx = " + bankbookCode.ToString();
                        bankAcntCode = _db.ExecuteScalar(strSql, false);
                        if (bankAcntCode == "")
                        {
                            bankAcntCode = "10300";
                        }
                        masterCode = accountBook.CreateMaster(dealDate, ocode, inputPath, -1, "");
                        if (_bizMode == BizMode.SALE)
                        {
                            accountBook.AddDetail(AccountBookType.Debit, bankAcntCode, amount + usePoint, 0, compAlias, subCustCode, _dataCreator, 0);
                            if (dc != 0.0)
                            {
                                accountBook.AddDetail(AccountBookType.Debit, dcAcntCode, dc, 0, coName, custCode, _dataCreator, 0);
                            }
                            // For this license image value, the credit line's summary text is
                            // replaced by a config value, with coName as its default.
                            if (GVar.License.RegisterID_Image == "galrofen")
                            {
                                coName = GVar.ConfigDB.GetValue("참나라전용통장회계적요(입금)", coName, true);
                            }
                            accountBook.AddDetail(AccountBookType.Credit, dealAcntCode, total, 0, coName, custCode, _dataCreator, 0);
                        }
                        else if (_bizMode == BizMode.BUY)
                        {
                            // Buy by bank also books the fee: the deal account and fee are
                            // debited, and the bank is credited amount + usepoint + fee. Example:
                            // total 10000, amount 10000, fee 500: debits 10000 + 500 equal the
                            // credit of 10500.
                            if (GVar.License.RegisterID_Image == "galrofen")
                            {
                                // The original coName is kept so the discount line below uses it
                                // rather than the replaced summary text.
                                savedCoName = coName;
                                coName = GVar.ConfigDB.GetValue("참나라전용통장회계적요(출금)", coName, true);
                            }
                            accountBook.AddDetail(AccountBookType.Debit, dealAcntCode, total, 0, coName, custCode, _dataCreator, 0);
                            if (fee != 0.0)
                            {
                                accountBook.AddDetail(AccountBookType.Debit, feeAcntCode, fee, 0, coName, custCode, _dataCreator, 0);
                            }
                            accountBook.AddDetail(AccountBookType.Credit, bankAcntCode, amount + usePoint + fee, 0, compAlias, subCustCode, _dataCreator, 0);
                            if (dc != 0.0)
                            {
                                if (GVar.License.RegisterID_Image == "galrofen")
                                {
                                    coName = savedCoName;
                                }
                                accountBook.AddDetail(AccountBookType.Credit, dcAcntCode, dc, 0, coName, custCode, _dataCreator, 0);
                            }
                        }
                        break;
                    }
                    // Bill note: billpart 0 and 1 each map to a fixed account. Any other or
                    // missing billpart falls back to a per-side fixed code. Lines use
                    // AddDetailBillNote with the bill code as summary and reference.
                    case 3:
                    {
                        string billCode = _dtRow["billnote_code"].ToString();
                        string billAcntCode = string.Empty;
                        string billPart = GVar.Db.ExecuteScalar("SELECT a.billpart FROM billnote AS a WHERE a.code = '" + SqlText(billCode) + "'", true);
                        if (billPart != string.Empty)
                        {
                            if (billPart == "0")
                            {
                                billAcntCode = "25100";
                            }
                            else if (billPart == "1")
                            {
                                billAcntCode = "11000";
                            }
                        }
                        masterCode = accountBook.CreateMaster(dealDate, ocode, inputPath, -1, "");
                        if (_bizMode == BizMode.SALE)
                        {
                            if (billAcntCode == string.Empty)
                            {
                                billAcntCode = "11000";
                            }
                            accountBook.AddDetailBillNote(AccountBookType.Debit, billAcntCode, amount + usePoint, 0, billCode, custCode, billCode, _dataCreator);
                            if (dc != 0.0)
                            {
                                accountBook.AddDetailBillNote(AccountBookType.Debit, dcAcntCode, dc, 0, billCode, custCode, billCode, _dataCreator);
                            }
                            accountBook.AddDetailBillNote(AccountBookType.Credit, dealAcntCode, total, 0, billCode, custCode, billCode, _dataCreator);
                        }
                        else if (_bizMode == BizMode.BUY)
                        {
                            accountBook.AddDetailBillNote(AccountBookType.Debit, dealAcntCode, total, 0, billCode, custCode, billCode, _dataCreator);
                            if (billAcntCode == string.Empty)
                            {
                                billAcntCode = "25200";
                            }
                            accountBook.AddDetailBillNote(AccountBookType.Credit, billAcntCode, amount + usePoint, 0, billCode, custCode, billCode, _dataCreator);
                            if (dc != 0.0)
                            {
                                accountBook.AddDetailBillNote(AccountBookType.Credit, dcAcntCode, dc, 0, billCode, custCode, billCode, _dataCreator);
                            }
                        }
                        break;
                    }
                    // Offset: a two-line entry for total between offsetDebitAcntCode and
                    // offsetCreditAcntCode, with empty summaries.
                    case 4:
                    {
                        masterCode = accountBook.CreateMaster(dealDate, ocode, inputPath, -1, "");
                        accountBook.AddDetail(AccountBookType.Debit, offsetDebitAcntCode, total, 0, string.Empty, custCode, _dataCreator, 0);
                        accountBook.AddDetail(AccountBookType.Credit, offsetCreditAcntCode, total, 0, string.Empty, custCode, _dataCreator, 0);
                        break;
                    }
                    // Any other deal type, including 0, is booked as cash against a fixed account
                    // code.
                    default:
                    {
                        masterCode = accountBook.CreateMaster(dealDate, ocode, inputPath, _dataCreator, "");
                        if (_bizMode == BizMode.SALE)
                        {
                            accountBook.AddDetail(AccountBookType.Debit, "10100", amount + usePoint, 0, string.Empty, custCode, _dataCreator, 0);
                            if (dc != 0.0)
                            {
                                accountBook.AddDetail(AccountBookType.Debit, dcAcntCode, dc, 0, string.Empty, custCode, _dataCreator, 0);
                            }
                            accountBook.AddDetail(AccountBookType.Credit, dealAcntCode, total, 0, string.Empty, custCode, _dataCreator, 0);
                        }
                        else if (_bizMode == BizMode.BUY)
                        {
                            accountBook.AddDetail(AccountBookType.Debit, dealAcntCode, total, 0, string.Empty, custCode, _dataCreator, 0);
                            accountBook.AddDetail(AccountBookType.Credit, "10100", amount + usePoint, 0, string.Empty, custCode, _dataCreator, 0);
                            if (dc != 0.0)
                            {
                                accountBook.AddDetail(AccountBookType.Credit, dcAcntCode, dc, 0, string.Empty, custCode, _dataCreator, 0);
                            }
                        }
                        break;
                    }
                }
                // The new master code is saved on the slip. For an offset pair, the receipt (row
                // nidx) and the payment (_iBuyKey) both receive the same code.
                if (masterCode != 0)
                {
                    if (_iBuyKey == -1)
                    {
                        if (_bizMode == BizMode.SALE)
                        {
                            strSql = "update receive set";
                        }
                        else if (_bizMode == BizMode.BUY)
                        {
                            strSql = "update payment set";
                        }
                        strSql = strSql + " accountbook_code = " + masterCode.ToString();
                        strSql = strSql + " where";
                        strSql = strSql + " nidx = " + int.Parse(_dtRow["nidx"].ToString()).ToString();
                        _db.ExecuteNonQuery(strSql);
                    }
                    else
                    {
                        strSql = "update receive set";
                        strSql = strSql + " accountbook_code = " + masterCode.ToString();
                        strSql = strSql + " where";
                        strSql = strSql + " nidx = " + int.Parse(_dtRow["nidx"].ToString()).ToString();
                        _db.ExecuteNonQuery(strSql);
                        strSql = "update payment set";
                        strSql = strSql + " accountbook_code = " + masterCode.ToString();
                        strSql = strSql + " where";
                        strSql = strSql + " nidx = " + _iBuyKey.ToString();
                        _db.ExecuteNonQuery(strSql);
                    }
                }
                // For the two DbUser values, the new master is sent through TransInsert.
                if ((GVar.Db.DbUser == "tenant01") || (GVar.Db.DbUser == "tenant02"))
                {
                    this.m_ModAmaranth10.TransInsert(masterCode);
                }
            }
            else if (_SaveMode == SaveMode.EDIT)
            {
                // A slip without accountbook_code has no entry to edit, so nothing is created on
                // this path.
                if (_dtRow["accountbook_code"] == DBNull.Value)
                {
                    return;
                }
                masterCode = int.Parse(_dtRow["accountbook_code"].ToString());
                if (!accountBook.LoadMaster(masterCode))
                {
                    MjLib.MsgBox.ShowInformation(Resources.Str03946 + masterCode.ToString(), "");
                    return;
                }
                // The old transfer date and sequence are read before UpdateMaster changes the
                // master, so TransDEL removes the record under its previous values.
                string transDate = string.Empty;
                string transSeq = string.Empty;
                if ((GVar.Db.DbUser == "tenant01") || (GVar.Db.DbUser == "tenant02"))
                {
                    string masterSql = string.Format("SELECT * FROM accountbook_m WHERE midx={0}", masterCode);
                    DataRow masterRow = GVar.Db.GetDataRow(masterSql);
                    if (masterRow != null)
                    {
                        transDate = ((DateTime)masterRow["dealdate"]).ToString("yyyyMMdd");
                        transSeq = masterRow["transseq"].ToString();
                    }
                }
                accountBook.UpdateMaster(dealDate, ocode);
                // Each case deletes all details, then rebuilds them like the ADDNEW cases. A
                // dealtype outside 0 to 4 has no case, so the old details stay while the master
                // date and office are updated.
                switch (dealType)
                {
                    case 0:
                    {
                        accountBook.DeleteAllDetails();
                        if (_bizMode == BizMode.SALE)
                        {
                            accountBook.AddDetail(AccountBookType.Debit, "10100", amount + usePoint, 0, string.Empty, custCode, _dataCreator, 0);
                            if (dc != 0.0)
                            {
                                accountBook.AddDetail(AccountBookType.Debit, dcAcntCode, dc, 0, string.Empty, custCode, _dataCreator, 0);
                            }
                            accountBook.AddDetail(AccountBookType.Credit, dealAcntCode, total, 0, string.Empty, custCode, _dataCreator, 0);
                        }
                        else if (_bizMode == BizMode.BUY)
                        {
                            accountBook.AddDetail(AccountBookType.Debit, dealAcntCode, total, 0, string.Empty, custCode, _dataCreator, 0);
                            accountBook.AddDetail(AccountBookType.Credit, "10100", amount + usePoint, 0, string.Empty, custCode, _dataCreator, 0);
                            if (dc != 0.0)
                            {
                                accountBook.AddDetail(AccountBookType.Credit, dcAcntCode, dc, 0, string.Empty, custCode, _dataCreator, 0);
                            }
                        }
                        break;
                    }
                    case 1:
                    {
                        int cardCode = int.Parse(_dtRow["card_code"].ToString());
                        strSql = "select code from account_cust where card_code = " + cardCode.ToString();
                        subCustCode = _db.ExecuteScalar(strSql, false);
                        if (subCustCode == "")
                        {
                            MessageBox.Show(Resources.Str03953 + "\n\n" + Resources.Str03952, Resources.Str01055);
                            return;
                        }
                        strSql = "select co_name from account_cust where card_code = " + cardCode.ToString();
                        coName = _db.ExecuteScalar(strSql, false);
                        accountBook.DeleteAllDetails();
                        if (_bizMode == BizMode.SALE)
                        {
                            accountBook.AddDetail(AccountBookType.Debit, GVar.ConfigDB.g_sCardAccount_Sale, amount + usePoint, 0, compAlias, subCustCode, _dataCreator, 0);
                            if (dc != 0.0)
                            {
                                accountBook.AddDetail(AccountBookType.Debit, dcAcntCode, dc, 0, coName, custCode, _dataCreator, 0);
                            }
                            accountBook.AddDetail(AccountBookType.Credit, dealAcntCode, total, 0, coName, custCode, _dataCreator, 0);
                        }
                        else if (_bizMode == BizMode.BUY)
                        {
                            accountBook.AddDetail(AccountBookType.Debit, dealAcntCode, total, 0, coName, custCode, _dataCreator, 0);
                            accountBook.AddDetail(AccountBookType.Credit, GVar.ConfigDB.g_sCardAccount_Buy, amount + usePoint, 0, compAlias, subCustCode, _dataCreator, 0);
                            if (dc != 0.0)
                            {
                                accountBook.AddDetail(AccountBookType.Credit, dcAcntCode, dc, 0, coName, custCode, _dataCreator, 0);
                            }
                        }
                        break;
                    }
                    case 2:
                    {
                        int bankbookCode = int.Parse(_dtRow["bankbook_code"].ToString());
                        strSql = "select code from account_cust where bankbook_code = " + bankbookCode.ToString();
                        subCustCode = _db.ExecuteScalar(strSql, false);
                        if (subCustCode == "")
                        {
                            MessageBox.Show(Resources.Str03954 + "\n\n" + Resources.Str03952, Resources.Str01055);
                            return;
                        }
                        strSql = "select co_name from account_cust where bankbook_code = " + bankbookCode.ToString();
                        coName = _db.ExecuteScalar(strSql, false);
                        strSql = "SELECT acnt_code FROM bankbook WHERE nidx = " + bankbookCode.ToString();
                        bankAcntCode = _db.ExecuteScalar(strSql, false);
                        if (bankAcntCode == "")
                        {
                            bankAcntCode = "10300";
                        }
                        accountBook.DeleteAllDetails();
                        if (_bizMode == BizMode.SALE)
                        {
                            accountBook.AddDetail(AccountBookType.Debit, bankAcntCode, amount + usePoint, 0, compAlias, subCustCode, _dataCreator, 0);
                            if (dc != 0.0)
                            {
                                accountBook.AddDetail(AccountBookType.Debit, dcAcntCode, dc, 0, coName, custCode, _dataCreator, 0);
                            }
                            if (GVar.License.RegisterID_Image == "galrofen")
                            {
                                coName = GVar.ConfigDB.GetValue("참나라전용통장회계적요(입금)", coName, true);
                            }
                            accountBook.AddDetail(AccountBookType.Credit, dealAcntCode, total, 0, coName, custCode, _dataCreator, 0);
                        }
                        else if (_bizMode == BizMode.BUY)
                        {
                            if (GVar.License.RegisterID_Image == "galrofen")
                            {
                                savedCoName = coName;
                                coName = GVar.ConfigDB.GetValue("참나라전용통장회계적요(출금)", coName, true);
                            }
                            accountBook.AddDetail(AccountBookType.Debit, dealAcntCode, total, 0, coName, custCode, _dataCreator, 0);
                            if (fee != 0.0)
                            {
                                accountBook.AddDetail(AccountBookType.Debit, feeAcntCode, fee, 0, coName, custCode, _dataCreator, 0);
                            }
                            accountBook.AddDetail(AccountBookType.Credit, bankAcntCode, amount + usePoint + fee, 0, compAlias, subCustCode, _dataCreator, 0);
                            if (dc != 0.0)
                            {
                                if (GVar.License.RegisterID_Image == "galrofen")
                                {
                                    coName = savedCoName;
                                }
                                accountBook.AddDetail(AccountBookType.Credit, dcAcntCode, dc, 0, coName, custCode, _dataCreator, 0);
                            }
                        }
                        break;
                    }
                    case 3:
                    {
                        string billCode = _dtRow["billnote_code"].ToString();
                        string billAcntCode = string.Empty;
                        string billPart = GVar.Db.ExecuteScalar("SELECT a.billpart FROM billnote AS a WHERE a.code = '" + SqlText(billCode) + "'", true);
                        if (billPart != string.Empty)
                        {
                            if (billPart == "0")
                            {
                                billAcntCode = "25100";
                            }
                            else if (billPart == "1")
                            {
                                billAcntCode = "11000";
                            }
                        }
                        accountBook.DeleteAllDetails();
                        if (_bizMode == BizMode.SALE)
                        {
                            if (billAcntCode == string.Empty)
                            {
                                billAcntCode = "11000";
                            }
                            accountBook.AddDetailBillNote(AccountBookType.Debit, billAcntCode, amount + usePoint, 0, billCode, custCode, billCode, _dataCreator);
                            if (dc != 0.0)
                            {
                                accountBook.AddDetailBillNote(AccountBookType.Debit, dcAcntCode, dc, 0, billCode, custCode, billCode, _dataCreator);
                            }
                            accountBook.AddDetailBillNote(AccountBookType.Credit, dealAcntCode, total, 0, billCode, custCode, billCode, _dataCreator);
                        }
                        else if (_bizMode == BizMode.BUY)
                        {
                            accountBook.AddDetailBillNote(AccountBookType.Debit, dealAcntCode, total, 0, billCode, custCode, billCode, _dataCreator);
                            if (billAcntCode == string.Empty)
                            {
                                billAcntCode = "25200";
                            }
                            accountBook.AddDetailBillNote(AccountBookType.Credit, billAcntCode, amount + usePoint, 0, billCode, custCode, billCode, _dataCreator);
                            if (dc != 0.0)
                            {
                                accountBook.AddDetailBillNote(AccountBookType.Credit, dcAcntCode, dc, 0, billCode, custCode, billCode, _dataCreator);
                            }
                        }
                        break;
                    }
                    case 4:
                    {
                        accountBook.DeleteAllDetails();
                        accountBook.AddDetail(AccountBookType.Debit, offsetDebitAcntCode, total, 0, string.Empty, custCode, _dataCreator, 0);
                        accountBook.AddDetail(AccountBookType.Credit, offsetCreditAcntCode, total, 0, string.Empty, custCode, _dataCreator, 0);
                        break;
                    }
                }
                // The transfer is re-sent only when TransDEL reports success.
                if ((GVar.Db.DbUser == "tenant01") || (GVar.Db.DbUser == "tenant02"))
                {
                    if (this.m_ModAmaranth10.TransDEL(masterCode.ToString(), transDate, transSeq))
                    {
                        this.m_ModAmaranth10.TransInsert(masterCode);
                    }
                }
            }
        }

        /// <summary>
        /// Prepares text for a single-quoted SQL literal: null becomes empty, backslashes are
        /// doubled first, then single quotes are doubled. Example: O'B\c becomes O''B\\c.
        /// </summary>
        private static string SqlText(string _value)
        {
            if (_value == null)
            {
                return string.Empty;
            }
            return _value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Writes the slip number into complexnum of receive (SALE) or payment (otherwise) for the
        /// row's nidx. Returns true when a row changed.
        /// </summary>
        public bool UpdateDealNum(Database _db, DataRow _dtRow, BizMode _bizMode, string _dealnum)
        {
            string strSql = string.Empty;
            if (_bizMode == BizMode.SALE)
            {
                strSql = " update receive set ";
            }
            else
            {
                strSql = " update payment set ";
            }
            strSql = strSql + " complexnum = '" + SqlText(_dealnum) + "'";
            strSql = strSql + " where ";
            strSql = strSql + " nidx = " + _dtRow["nidx"].ToString();
            return (GVar.Db.ExecuteNonQuery(strSql) > 0);
        }

        /// <summary>
        /// Same update keyed by an explicit nidx instead of a row.
        /// </summary>
        public bool UpdateDealNum(Database _db, int iNidx, BizMode _bizMode, string _dealnum)
        {
            string strSql = string.Empty;
            if (_bizMode == BizMode.SALE)
            {
                strSql = " update receive set ";
            }
            else
            {
                strSql = " update payment set ";
            }
            strSql = strSql + " complexnum = '" + SqlText(_dealnum) + "'";
            strSql = strSql + " where ";
            strSql = strSql + " nidx = " + iNidx.ToString();
            return (GVar.Db.ExecuteNonQuery(strSql) > 0);
        }

        /// <summary>
        /// Writes back only the receipt fields that hold non-default values: dealnum_recv when not
        /// null, and for SALE cancel_flag other than "0", bf_recvbl_back other than "-1", and
        /// pos_close_key other than "0". hasField places commas between parts. When nothing
        /// qualifies, no statement runs. The table is always receive, whatever the mode.
        /// </summary>
        public void UpdateDeatype(DataRow _dtrow, BizMode _bizmode)
        {
            string strSql = "UPDATE receive recice SET ";
            bool hasField = false;
            if (_dtrow["dealnum_recv"] != DBNull.Value)
            {
                strSql = strSql + string.Format(" dealnum_recv = '{0}'", SqlText(_dtrow["dealnum_recv"].ToString()));
                hasField = true;
            }
            if (_bizmode == BizMode.SALE)
            {
                if (_dtrow["cancel_flag"].ToString() != "0")
                {
                    if (hasField)
                    {
                        strSql = strSql + ", ";
                    }
                    strSql = strSql + string.Format(" cancel_flag = {0}", _dtrow["cancel_flag"]);
                    hasField = true;
                }
                if (_dtrow["bf_recvbl_back"].ToString() != "-1")
                {
                    if (hasField)
                    {
                        strSql = strSql + ", ";
                    }
                    strSql = strSql + string.Format(" bf_recvbl_back = {0}", _dtrow["bf_recvbl_back"]);
                    hasField = true;
                }
                if (_dtrow["pos_close_key"].ToString() != "0")
                {
                    if (hasField)
                    {
                        strSql = strSql + ", ";
                    }
                    strSql = strSql + string.Format(" pos_close_key = {0}", _dtrow["pos_close_key"]);
                    hasField = true;
                }
            }
            strSql = strSql + " WHERE ";
            strSql = strSql + " nidx = " + _dtrow["nidx"].ToString();
            if (hasField)
            {
                this.m_db.ExecuteNonQuery(strSql);
            }
        }

        /// <summary>
        /// Sets pointedit_code to _ikey, or to null when _bDelYn is true, for the row's nidx.
        /// data_updated is copied from data_created in the same statement. ExecuteNonQuerySilent is
        /// used for this write.
        /// </summary>
        private void UpdatePointEditCode(DataRow _nRow, int _ikey, bool _bDelYn = false)
        {
            string strSql = "UPDATE receive AS a SET";
            if (_bDelYn)
            {
                strSql = strSql + " a.pointedit_code = null";
            }
            else
            {
                strSql = strSql + " a.pointedit_code = " + _ikey.ToString();
            }
            strSql = strSql + " , a.data_updated = a.data_created";
            strSql = strSql + " WHERE";
            strSql = strSql + " a.nidx = " + _nRow["nidx"].ToString();
            this.m_db.ExecuteNonQuerySilent(strSql);
        }

        /// <summary>
        /// Returns true without writing. The update with customer and point changes is in
        /// UpdateRow_Biz.
        /// </summary>
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            return true;
        }

        /// <summary>
        /// Edit path. GetOldPoint and GetOldCustAndPoint must run before UpdateTable, because they
        /// read the stored row that UpdateTable overwrites. The point step later uses their
        /// results. Example: stored usepoint 300 and savepoint 100 give old 200; new values 500 and
        /// 100 give 400; cur_pt drops by 200.
        /// </summary>
        public bool UpdateRow_Biz(DataRow _dtRow, bool _isCheckedValidity = false, BizMode _bizMode = BizMode.BOTH)
        {
            if (!_isCheckedValidity && !this.IsValidInput(SaveMode.EDIT, _dtRow))
            {
                return false;
            }
            this.GetOldPoint(_dtRow);
            this.GetOldCustAndPoint(_dtRow, _bizMode);
            // GetOldPoint always reads receive, so for BUY the saved amount is taken from the
            // payment read instead: the old net point if the customer is unchanged, otherwise 0.
            if (_bizMode == BizMode.BUY)
            {
                this.m_dOldPoint_Save = this.m_iOldCcode.ToString().Equals(_dtRow["ccode"].ToString()) ? this.m_dOldPoint_BeforeCust : 0.0;
            }
            if (!this.UpdateTable(_dtRow, _bizMode))
            {
                return false;
            }
            if (!this.UpdateTable_Customers(_dtRow, _bizMode))
            {
                return false;
            }
            if (!this.UpdateTable_Customers_Point(_dtRow, SaveMode.EDIT))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Updates one offset side by the explicit nidx and then that side's customer balance.
        /// Points and the referral point are not changed.
        /// </summary>
        public bool UpdateRow_OffSet(DataRow _dtRow, string _sNidx, bool _isCheckedValidity = false, BizMode _bizMode = BizMode.BOTH)
        {
            if (!_isCheckedValidity && !this.IsValidInput(SaveMode.EDIT, _dtRow))
            {
                return false;
            }
            if (!this.UpdateTable_OffSet(_dtRow, _bizMode, _sNidx))
            {
                return false;
            }
            if (!this.UpdateTable_Customers(_dtRow, _bizMode))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Rewrites a slip's editable columns by nidx, in the same way InsertTable formats them.
        /// data_created and the optional insert-only columns are not written. Returns false when no
        /// row is affected. The referral reconcile runs only after a successful SALE update with
        /// both shop add-ons.
        /// </summary>
        private bool UpdateTable(DataRow _dtRow, BizMode _bizMode)
        {
            string strSql = string.Empty;
            StringBuilder builder = new StringBuilder();
            string dealDate = string.Empty;
            string expireDate = string.Empty;
            if (_bizMode == BizMode.SALE)
            {
                strSql = "UPDATE receive SET ";
            }
            else if (_bizMode == BizMode.BUY)
            {
                strSql = "UPDATE payment SET ";
            }
            this.m_db.UpdateAppendN(builder, _dtRow, "ocode");
            // An unparsable dealdate leaves dealDate empty, and that empty text is written, as in
            // InsertTable.
            if (_dtRow["dealdate"].ToString() != string.Empty)
            {
                DateTime time = GMod.ConvertToDateTimeAfterFilter(_dtRow["dealdate"]);
                if (time != DateTime.MinValue)
                {
                    dealDate = time.ToString("yyyy-MM-dd");
                }
                this.m_db.UpdateAppendA(builder, "dealdate", dealDate);
            }
            else
            {
                this.m_db.UpdateAppendA(builder, "dealdate", null);
            }
            this.m_db.UpdateAppendN(builder, _dtRow, "ccode");
            this.m_db.UpdateAppendN(builder, _dtRow, "dealtype");
            this.m_db.UpdateAppendN(builder, _dtRow, "amount");
            this.m_db.UpdateAppendN(builder, _dtRow, "dc");
            this.m_db.UpdateAppendN(builder, _dtRow, "total");
            this.m_db.UpdateAppendN(builder, _dtRow, "fee");
            this.m_db.UpdateAppendN(builder, _dtRow, "savepoint");
            this.m_db.UpdateAppendN(builder, _dtRow, "usepoint");
            this.m_db.UpdateAppendA(builder, _dtRow, "subcode");
            this.m_db.UpdateAppendA(builder, _dtRow, "submemo");
            if (_dtRow["billnote_code"] != DBNull.Value)
            {
                this.m_db.UpdateAppendA(builder, _dtRow, "billnote_code");
            }
            else
            {
                this.m_db.UpdateAppendN(builder, "billnote_code", null);
            }
            if (_dtRow["card_code"] != DBNull.Value)
            {
                this.m_db.UpdateAppendN(builder, _dtRow, "card_code");
            }
            else
            {
                this.m_db.UpdateAppendN(builder, "card_code", null);
            }
            if (_dtRow["bankbook_code"] != DBNull.Value)
            {
                this.m_db.UpdateAppendN(builder, _dtRow, "bankbook_code");
            }
            else
            {
                this.m_db.UpdateAppendN(builder, "bankbook_code", null);
            }
            if (_dtRow["expiredate"].ToString() != string.Empty)
            {
                expireDate = _dtRow["expiredate"].ToString();
                DateTime time2 = GMod.ConvertToDateTimeAfterFilter(expireDate);
                if (time2 != DateTime.MinValue)
                {
                    expireDate = time2.ToString("yyyy-MM-dd");
                }
                this.m_db.UpdateAppendA(builder, "expiredate", expireDate);
            }
            else
            {
                this.m_db.UpdateAppendA(builder, "expiredate", null);
            }
            this.m_db.UpdateAppendN(builder, _dtRow, "charge_code");
            this.m_db.UpdateAppendA(builder, _dtRow, "remarks");
            this.m_db.UpdateAppendA(builder, _dtRow, "userstype");
            // dealidx2 follows dealidx only when a deal is set. Clearing dealidx leaves dealidx2
            // as stored.
            if (_dtRow["dealidx"] != DBNull.Value)
            {
                this.m_db.UpdateAppendN(builder, _dtRow, "dealidx");
                this.m_db.UpdateAppendN(builder, _dtRow, "dealidx2", "dealidx");
            }
            else
            {
                this.m_db.UpdateAppendN(builder, "dealidx", null);
            }
            this.m_db.UpdateAppendN(builder, _dtRow, "gcode");
            this.m_db.UpdateAppendN(builder, _dtRow, "input_type");
            this.m_db.UpdateAppendN(builder, _dtRow, "data_updater");
            if (_bizMode == BizMode.SALE)
            {
                this.m_db.UpdateAppendN(builder, _dtRow, "approvaltype");
                if (_dtRow.Table.Columns.Contains("depositor_name"))
                {
                    this.m_db.UpdateAppendA(builder, _dtRow, "depositor_name");
                }
            }
            builder.AppendFormat(" WHERE {0} = {1}", "nidx", _dtRow["nidx"]);
            strSql = strSql + builder.ToString();
            if (this.m_db.ExecuteNonQuery(strSql) <= 0)
            {
                return false;
            }
            if ((GVar.ConfigDB.AddonShopManage && GVar.ConfigDB.AddonSionsa8904) && (_bizMode == BizMode.SALE))
            {
                this.PlusPointRecomUpdate(_dtRow);
            }
            return true;
        }

        /// <summary>
        /// Writes the customer's balance column straight from the slip row: cur_recvbl for SALE,
        /// cur_arrear for BUY. So the row must carry the customer's new balance. data_updated is
        /// assigned to itself, which keeps it unchanged. With BOTH only that assignment is written.
        /// Returns false when no customer row is affected.
        /// </summary>
        private bool UpdateTable_Customers(DataRow _dtRow, BizMode _bizMode)
        {
            DataRow custRow = null;
            if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
            {
                // With office balances, the customer row is read before the update; read
                // afterwards it would show no difference.
                custRow = this.m_db.GetDataRow(CUSTOMERS_TABLE_NAME, CODE_TABLE_PK, _dtRow["ccode"].ToString(), true);
            }
            string strSql = string.Empty;
            StringBuilder builder = new StringBuilder();
            strSql = "UPDATE customers SET ";
            if (_bizMode == BizMode.SALE)
            {
                this.m_db.UpdateAppendN(builder, _dtRow, "cur_recvbl");
            }
            else if (_bizMode == BizMode.BUY)
            {
                this.m_db.UpdateAppendN(builder, _dtRow, "cur_arrear");
            }
            this.m_db.UpdateAppendN(builder, "data_updated", "data_updated");
            builder.AppendFormat(" WHERE {0} = {1}", CODE_TABLE_PK, _dtRow["ccode"]);
            strSql = strSql + builder.ToString();
            if (this.m_db.ExecuteNonQuery(strSql) <= 0)
            {
                return false;
            }
            if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
            {
                int ccode = GMod.ConvertToInt(_dtRow["ccode"]);
                int ocode = GMod.ConvertToInt(_dtRow["ocode"]);
                if (_bizMode == BizMode.SALE)
                {
                    // The office balance receives only the difference. Example: stored cur_recvbl
                    // 100000 and row value 80000 give -20000. A zero difference skips the call.
                    double recvblDiff = GMod.ConvertToDouble(_dtRow["cur_recvbl"]) - GMod.ConvertToDouble(custRow["cur_recvbl"]);
                    if (recvblDiff != 0.0)
                    {
                        OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(this.m_db, ccode, ocode, "recvbl", recvblDiff);
                    }
                }
                else if (_bizMode == BizMode.BUY)
                {
                    double arrearDiff = GMod.ConvertToDouble(_dtRow["cur_arrear"]) - GMod.ConvertToDouble(custRow["cur_arrear"]);
                    if (arrearDiff != 0.0)
                    {
                        OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(this.m_db, ccode, ocode, "arrear", arrearDiff);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Applies the point change to the slip's customer: pointDiff = (usepoint - savepoint) -
        /// old saved amount, and cur_pt += -pointDiff. ADDNEW uses 0 as the old amount. Example:
        /// usepoint 0 and savepoint 150 give pointDiff -150, so cur_pt rises by 150. The same
        /// change goes to the office balance when enabled.
        /// </summary>
        private bool UpdateTable_Customers_Point(DataRow _dtRow, SaveMode _SaveMode)
        {
            string strSql = string.Empty;
            double oldPointSave = 0.0;
            int oldCcode = 0;
            double oldPointBeforeCust = 0.0;
            double usePoint = double.Parse(_dtRow["usepoint"].ToString());
            double savePoint = double.Parse(_dtRow["savepoint"].ToString());
            if (_SaveMode == SaveMode.EDIT)
            {
                oldPointSave = this.m_dOldPoint_Save;
                oldCcode = this.m_iOldCcode;
                oldPointBeforeCust = this.m_dOldPoint_BeforeCust;
            }
            double pointDiff = (usePoint - savePoint) - oldPointSave;
            StringBuilder builder = new StringBuilder();
            strSql = "UPDATE customers SET ";
            strSql = strSql + " cur_pt = cur_pt + " + (-pointDiff).ToString();
            strSql = strSql + ", ";
            this.m_db.UpdateAppendN(builder, "data_updated", "data_updated");
            builder.AppendFormat(" WHERE {0} = {1}", CODE_TABLE_PK, _dtRow["ccode"]);
            strSql = strSql + builder.ToString();
            if (this.m_db.ExecuteNonQuery(strSql) <= 0)
            {
                return false;
            }
            if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
            {
                int ccode = GMod.ConvertToInt(_dtRow["ccode"]);
                int ocode = GMod.ConvertToInt(_dtRow["ocode"]);
                if (pointDiff != 0.0)
                {
                    OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(this.m_db, ccode, ocode, "pt", -pointDiff);
                }
            }
            // If an edit moved the slip to another customer, the old customer gets back the stored
            // net point in cur_pt. Example: an old net of 200 adds 200 to the old customer.
            if ((_SaveMode == SaveMode.EDIT) && !this.m_iOldCcode.ToString().Equals(_dtRow["ccode"].ToString()))
            {
                builder.Clear();
                strSql = "UPDATE customers SET ";
                strSql = strSql + " cur_pt = cur_pt + " + oldPointBeforeCust.ToString();
                strSql = strSql + ", ";
                this.m_db.UpdateAppendN(builder, "data_updated", "data_updated");
                builder.AppendFormat(" WHERE {0} = {1}", CODE_TABLE_PK, oldCcode);
                strSql = strSql + builder.ToString();
                if (this.m_db.ExecuteNonQuery(strSql) <= 0)
                {
                    return false;
                }
                if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage && (oldPointBeforeCust != 0.0))
                {
                    OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(this.m_db, this.m_iOldCcode, this.m_iOldOcode, "pt", oldPointBeforeCust);
                }
            }
            // Shop points are recomputed for the current customer only, not the previous one.
            if (GVar.ConfigDB.AddonShopManage)
            {
                CustomerShopTable.SetShopCurPoint(this.m_db, _dtRow["ccode"].ToString());
            }
            return true;
        }

        /// <summary>
        /// Offset variant of UpdateTable: the key comes from _sNidx, which int.Parse requires to be
        /// numeric. userstype, dealidx2, the SALE-only columns and the referral reconcile are not
        /// written here.
        /// </summary>
        private bool UpdateTable_OffSet(DataRow _dtRow, BizMode _bizMode, string _sNidx)
        {
            string strSql = string.Empty;
            StringBuilder builder = new StringBuilder();
            string dealDate = string.Empty;
            string expireDate = string.Empty;
            if (_bizMode == BizMode.SALE)
            {
                strSql = "UPDATE receive SET ";
            }
            else if (_bizMode == BizMode.BUY)
            {
                strSql = "UPDATE payment SET ";
            }
            this.m_db.UpdateAppendN(builder, _dtRow, "ocode");
            if (_dtRow["dealdate"].ToString() != string.Empty)
            {
                DateTime time = GMod.ConvertToDateTimeAfterFilter(_dtRow["dealdate"]);
                if (time != DateTime.MinValue)
                {
                    dealDate = time.ToString("yyyy-MM-dd");
                }
                this.m_db.UpdateAppendA(builder, "dealdate", dealDate);
            }
            else
            {
                this.m_db.UpdateAppendA(builder, "dealdate", null);
            }
            this.m_db.UpdateAppendN(builder, _dtRow, "ccode");
            this.m_db.UpdateAppendN(builder, _dtRow, "dealtype");
            this.m_db.UpdateAppendN(builder, _dtRow, "amount");
            this.m_db.UpdateAppendN(builder, _dtRow, "dc");
            this.m_db.UpdateAppendN(builder, _dtRow, "total");
            this.m_db.UpdateAppendN(builder, _dtRow, "fee");
            this.m_db.UpdateAppendN(builder, _dtRow, "savepoint");
            this.m_db.UpdateAppendN(builder, _dtRow, "usepoint");
            this.m_db.UpdateAppendA(builder, _dtRow, "subcode");
            this.m_db.UpdateAppendA(builder, _dtRow, "submemo");
            if (_dtRow["billnote_code"] != DBNull.Value)
            {
                this.m_db.UpdateAppendA(builder, _dtRow, "billnote_code");
            }
            else
            {
                this.m_db.UpdateAppendN(builder, "billnote_code", null);
            }
            if (_dtRow["card_code"] != DBNull.Value)
            {
                this.m_db.UpdateAppendN(builder, _dtRow, "card_code");
            }
            else
            {
                this.m_db.UpdateAppendN(builder, "card_code", null);
            }
            if (_dtRow["bankbook_code"] != DBNull.Value)
            {
                this.m_db.UpdateAppendN(builder, _dtRow, "bankbook_code");
            }
            else
            {
                this.m_db.UpdateAppendN(builder, "bankbook_code", null);
            }
            if (_dtRow["expiredate"].ToString() != string.Empty)
            {
                expireDate = _dtRow["expiredate"].ToString();
                DateTime time2 = GMod.ConvertToDateTimeAfterFilter(expireDate);
                if (time2 != DateTime.MinValue)
                {
                    expireDate = time2.ToString("yyyy-MM-dd");
                }
                this.m_db.UpdateAppendA(builder, "expiredate", expireDate);
            }
            else
            {
                this.m_db.UpdateAppendA(builder, "expiredate", null);
            }
            this.m_db.UpdateAppendN(builder, _dtRow, "charge_code");
            this.m_db.UpdateAppendA(builder, _dtRow, "remarks");
            if (_dtRow["dealidx"] != DBNull.Value)
            {
                this.m_db.UpdateAppendN(builder, _dtRow, "dealidx");
            }
            else
            {
                this.m_db.UpdateAppendN(builder, "dealidx", null);
            }
            this.m_db.UpdateAppendN(builder, _dtRow, "gcode");
            this.m_db.UpdateAppendN(builder, _dtRow, "input_type");
            this.m_db.UpdateAppendN(builder, _dtRow, "data_updater");
            builder.AppendFormat(" WHERE {0} = {1}", "nidx", int.Parse(_sNidx));
            strSql = strSql + builder.ToString();
            if (this.m_db.ExecuteNonQuery(strSql) <= 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes change-log rows into receive_log or payment_log. The slip is the first table row
        /// for mode 0, _iNidx otherwise, or the row at _iRowCount when that is above 0. The first
        /// insert copies the stored row with part = _iMode. Mode 2 stops there. Otherwise a second
        /// row, with part = _iMode + 1 and logno set to the first row's id, holds the values from
        /// the DataTable row.
        /// </summary>
        public bool WriteLog(DataTable _dTable, BizMode _bizMode, int _iMode = 0, int _iNidx = -1, int _iRowCount = 0, DataInputPath _dataInputPath = DataInputPath.BASIC)
        {
            string tableName = (_bizMode == BizMode.SALE) ? RECEIVE_TABLE_NAME : PAYMENT_TABLE_NAME;
            string logTableName = (_bizMode == BizMode.SALE) ? "receive_log" : "payment_log";
            string strSql;
            int nidx;
            int logNo;
            string pcIp = string.Empty;
            string pcMac = string.Empty;
            string pcName = string.Empty;
            DataRow row = null;
            if (_iMode == 0)
            {
                row = _dTable.Rows[0];
                nidx = int.Parse(row["nidx"].ToString());
            }
            else
            {
                nidx = _iNidx;
            }
            if (_iRowCount > 0)
            {
                row = _dTable.Rows[_iRowCount];
                nidx = int.Parse(row["nidx"].ToString());
            }
            // The slip must still exist, because the first log row is copied from it. A missing
            // slip shows a message and returns false.
            if (GVar.Db.ExecuteScalar("SELECT nidx FROM " + tableName + " WHERE nidx = " + nidx.ToString(), false) == "")
            {
                MessageBox.Show(Resources.Str03950, Resources.Str01055);
                return false;
            }
            pcName = GVar.MyPC.MyComputerName;
            pcMac = GVar.MyPC.MacAddress;
            pcIp = MjLib.MyPC.GetExternalIPAddress();
            strSql = "INSERT INTO " + logTableName;
            strSql = strSql + " (part, nidx, ";
            strSql = strSql + " ocode, dealdate, ccode, dealtype, amount, dc, total, fee,  ";
            strSql = strSql + " savepoint, usepoint, subcode, submemo, billnote_code,  ";
            strSql = strSql + " card_code, bankbook_code, expiredate, charge_code, remarks,  ";
            strSql = strSql + " dealidx, gcode, input_type,  ";
            strSql = strSql + " pc_mac, pc_ip, pc_name, app_ver, app_code,  ";
            strSql = strSql + " data_created, data_creator, slip_data_created, slip_data_creator) ";
            strSql = strSql + " SELECT ";
            strSql = strSql + _iMode.ToString() + ", ";
            strSql = strSql + " nidx, ocode, dealdate, ccode, dealtype, amount, dc, total, fee,  ";
            strSql = strSql + " savepoint, usepoint, subcode, submemo, billnote_code,  ";
            strSql = strSql + " card_code, bankbook_code, expiredate, charge_code, remarks,  ";
            strSql = strSql + " dealidx, gcode ";
            // The input_type log column receives the _dataInputPath value, not the slip's own
            // input_type.
            strSql = strSql + ", " + ((int)_dataInputPath).ToString();
            strSql = strSql + ", '" + pcMac + "'";
            strSql = strSql + ", '" + pcIp + "'";
            strSql = strSql + ", '" + SqlText(pcName) + "'";
            strSql = strSql + ", '" + GVar.AppVer + "'";
            strSql = strSql + ", 53";
            strSql = strSql + ", now() ";
            strSql = strSql + ", " + GVar.LoginUser.UserCode.ToString();
            strSql = strSql + ", data_created AS slip_data_created";
            strSql = strSql + ", data_creator AS slip_data_creator";
            strSql = strSql + " FROM " + tableName;
            strSql = strSql + " where ";
            strSql = strSql + " nidx = " + nidx.ToString();
            if (GVar.Db.ExecuteNonQuery(strSql) <= 0)
            {
                MessageBox.Show(Resources.Str03951, Resources.Str01055);
                return false;
            }
            if (_iMode == 2)
            {
                return true;
            }
            // GetLastInsertID here returns the first log row's id, which pairs the two rows
            // through logno.
            logNo = GVar.Db.GetLastInsertID();
            // For modes other than 0 with _iRowCount 0, the DataTable's first row supplies the
            // second log row.
            if (row == null)
            {
                row = _dTable.Rows[0];
            }
            strSql = "INSERT INTO " + logTableName;
            strSql = strSql + " (logno, part, nidx, ";
            strSql = strSql + " ocode, dealdate, ccode, dealtype, amount, dc, total, fee,  ";
            strSql = strSql + " savepoint, usepoint, subcode, submemo, billnote_code,  ";
            strSql = strSql + " card_code, bankbook_code, expiredate, charge_code, remarks,  ";
            strSql = strSql + " dealidx, gcode, input_type,  ";
            strSql = strSql + " pc_mac, pc_ip, pc_name, app_ver, app_code,  ";
            strSql = strSql + " data_created, data_creator, slip_data_created, slip_data_creator) VALUES (";
            strSql = strSql + logNo.ToString();
            strSql = strSql + ", " + (_iMode + 1).ToString();
            strSql = strSql + ", " + row["nidx"].ToString();
            strSql = strSql + ", " + row["ocode"].ToString();
            if (row["dealdate"].ToString() != string.Empty)
            {
                string dealDate = "";
                DateTime time = GMod.ConvertToDateTimeAfterFilter(row["dealdate"]);
                if (time != DateTime.MinValue)
                {
                    dealDate = time.ToString("yyyy-MM-dd");
                }
                strSql = strSql + ", '" + dealDate + "'";
            }
            else
            {
                strSql = strSql + ", null";
            }
            strSql = strSql + ", " + row["ccode"].ToString();
            strSql = strSql + ", " + row["dealtype"].ToString();
            strSql = strSql + ", " + row["amount"].ToString();
            strSql = strSql + ", " + row["dc"].ToString();
            strSql = strSql + ", " + row["total"].ToString();
            strSql = strSql + ", " + row["fee"].ToString();
            strSql = strSql + ", " + row["savepoint"].ToString();
            strSql = strSql + ", " + row["usepoint"].ToString();
            strSql = strSql + ", '" + SqlText(row["subcode"].ToString()) + "'";
            strSql = strSql + ", '" + SqlText(row["submemo"].ToString()) + "'";
            if (row["billnote_code"].ToString() != string.Empty)
            {
                strSql = strSql + ", '" + SqlText(row["billnote_code"].ToString()) + "'";
            }
            else
            {
                strSql = strSql + ", null";
            }
            if (row["card_code"].ToString() != string.Empty)
            {
                strSql = strSql + ", " + row["card_code"].ToString();
            }
            else
            {
                strSql = strSql + ", null";
            }
            if (row["bankbook_code"].ToString() != string.Empty)
            {
                strSql = strSql + ", " + row["bankbook_code"].ToString();
            }
            else
            {
                strSql = strSql + ", null";
            }
            if (row["expiredate"].ToString() != string.Empty)
            {
                string expireDate = row["expiredate"].ToString();
                DateTime time2 = GMod.ConvertToDateTimeAfterFilter(expireDate);
                if (time2 != DateTime.MinValue)
                {
                    expireDate = time2.ToString("yyyy-MM-dd");
                }
                strSql = strSql + ", '" + expireDate + "'";
            }
            else
            {
                strSql = strSql + ", null";
            }
            strSql = strSql + ", " + row["charge_code"].ToString();
            strSql = strSql + ", '" + SqlText(row["remarks"].ToString()) + "'";
            if (row["dealidx"].ToString() != string.Empty)
            {
                strSql = strSql + ", " + row["dealidx"].ToString();
            }
            else
            {
                strSql = strSql + ", null";
            }
            // gcode is written as 0 in the second log row; the first row copies the stored gcode.
            strSql = strSql + ", 0";
            strSql = strSql + ", " + ((int)_dataInputPath).ToString();
            strSql = strSql + ", '" + pcMac + "'";
            strSql = strSql + ", '" + pcIp + "'";
            strSql = strSql + ", '" + SqlText(pcName) + "'";
            strSql = strSql + ", '" + GVar.AppVer + "'";
            strSql = strSql + ", 53";
            strSql = strSql + ", now() ";
            strSql = strSql + ", " + GVar.LoginUser.UserCode.ToString();
            // data_created must be a DateTime in the row; data_creator is written as quoted text.
            strSql = strSql + ", '" + ((DateTime)row["data_created"]).ToString("yyyy-MM-dd HH:mm:ss") + "'";
            strSql = strSql + ", '" + row["data_creator"].ToString() + "'";
            strSql = strSql + " )";
            if (GVar.Db.ExecuteNonQuery(strSql) <= 0)
            {
                MessageBox.Show(Resources.Str03951, Resources.Str01055);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Find-box adapter for slips. The find window and its parameters come from
        /// RecvPaySlipFindWindow. The name lookup goes through GetName, which returns an empty
        /// string, and SetFindedData always returns an empty code and name.
        /// </summary>
        internal class DataFind : IFindBox
        {
            public string GetNameByCode(string _code, Database _db)
            {
                return RecvPayTable.GetName(_code, _db);
            }

            public Window GetFindWindow(object _parms)
            {
                return new RecvPaySlipFindWindow(_parms);
            }

            public FindWindowParamsBase GetFindParams()
            {
                return new RecvPaySlipFindWindow.Params("");
            }

            public void SetFindedData(out string _code, out string _name, DataRow _dtRow)
            {
                _code = "";
                _name = "";
            }
        }
    }
}
