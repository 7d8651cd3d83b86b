/*
 * Keeps the purchase or sales master rows, their detail and payment links, and the accounting
 * vouchers built from them consistent with each other. The BizMode given to the constructor picks
 * one of two master tables together with its matching detail and payment tables, and every query
 * uses that choice. Inserts and single-field edits assign deal numbers, write audit fields, move
 * customer balances and points, and sync stock tables. Where an accounting license is present,
 * vouchers are created, rebuilt or deleted from the detail rows grouped by account code, and the
 * acnt_stat column tracks the state. For two specific database user names, voucher creation and
 * deletion are also passed to a separate integration object.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using J3Main.Properties;
using MjLib;
using MjLib.DB;

namespace J3Main.DbObject
{
    /// <summary>
    /// sale_m, buy_m 관리
    /// </summary>
    internal class SaleMstTable : TableBase
    {
        /// <summary>
        /// 테이블 이름
        /// </summary>
        private readonly string TABLE_NAME;

        /// <summary>
        /// 상세 테이블 이름
        /// </summary>
        private readonly string TABLE_DET_NAME;

        /// <summary>
        /// 입금/출금 테이블 이름
        /// </summary>
        private readonly string TABLE_PAY_NAME;

        /// <summary>
        /// Main테이블 이름
        /// </summary>
        private static string[] TABLE_NAMES = { "buy_m", "sale_m" };

        /// <summary>
        /// Detail테이블 이름
        /// </summary>
        private string[] TABLE_DET_NAMES = { "buy_d", "sale_d" };

        /// <summary>
        /// Pay테이블 이름
        /// </summary>
        private string[] TABLE_PAY_NAMES = { "payment", "receive" };

        /// <summary>
        /// 코드 필드명
        /// </summary>
        private const string CODE_FIELD = "midx";

        /// <summary>
        /// 업무전용구분
        /// </summary>
        private BizMode m_bizMode;

        /// <summary>
        /// 아마란스10 연계 객체
        /// </summary>
        private J3Main.BaseClasses.modAmaranth10 m_ModAmaranth10;

        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_bizMode"></param>
        public SaleMstTable(Database _db, BizMode _bizMode)
            : base(_db, TABLE_NAMES[(int)_bizMode], CODE_FIELD, true)
        {
            // The integer value of the BizMode enum indexes all three name arrays, so positions 0
            // and 1 must line up across TABLE_NAMES, TABLE_DET_NAMES and TABLE_PAY_NAMES.
            m_bizMode = _bizMode;

            // The same name also goes to the base constructor; this copy is the one the hand-built
            // queries below use.
            TABLE_NAME = TABLE_NAMES[(int)m_bizMode];
            TABLE_DET_NAME = TABLE_DET_NAMES[(int)m_bizMode];
            TABLE_PAY_NAME = TABLE_PAY_NAMES[(int)m_bizMode];

            // m_ModAmaranth10 is set only for these two user names, so it stays null otherwise.
            // Every later call through it sits behind the same check, which must stay in step with
            // this one.
            if (GVar.Db.DbUser == "dbuser01" || GVar.Db.DbUser == "dbuser02")
            {
                m_ModAmaranth10 = J3Main.BaseClasses.modAmaranth10.Instance;
            }
        }

        #region 추가/수정/추가

        /// <summary>
        /// 기초 Mst 데이터 추가(DealNum은 중복발생 불가능하게)
        /// </summary>
        /// <param name="_dtRow"></param>
        /// <param name="_isCheckedValidity"></param>
        /// <returns></returns>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // 항목검사.
            if (_isCheckedValidity == false && IsValidInput(SaveMode.ADDNEW, _dtRow) == false)
                return false;

            // Runs before the SQL is built, so the row already holds the dealseq and dealnum that
            // the INSERT writes.
            AssignDealNum(_dtRow);

            // The column list and the value list are built separately. Each optional column must
            // be added under exactly the same condition and in the same order in both halves, or
            // values land in the wrong columns.
            string strQuery;
            System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();

            // 여기에 sql문을 적어주심됩니다. vvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvv
            strQuery = string.Format("INSERT INTO {0} (" +
                "dealdate" +
                ", dealseq" +
                ", dealnum" +
                ", ccode" +
                ", ocode" +
                ", input_type" +
                ", receipt_yn" +
                ", receipt_date" +
                ", remarks" +
                ", data_created" + 
                ", data_creator" +
                ", data_updater", TABLE_NAME);

            // The visit_take and deli_stand columns go in only when the addon flag is on and the
            // row's table actually has that column.
            if (GVar.ConfigDB.AddonZalletra563Yn == true)
            {
                if (GMod.DoesFieldExist(_dtRow, "visit_take") == true)
                    strQuery += ", visit_take";

                if (GMod.DoesFieldExist(_dtRow, "deli_stand") == true)
                    strQuery += ", deli_stand";
            }

            // The s_nidx and return_yn columns require both the AddonHanForYu flag and the column
            // in the row. The value half repeats these tests.
            if (GVar.ConfigDB.AddonHanForYu == true && GMod.DoesFieldExist(_dtRow, "s_nidx"))
                strQuery += ", s_nidx";

            if (GVar.ConfigDB.AddonHanForYu == true && GMod.DoesFieldExist(_dtRow, "return_yn"))
                strQuery += ", return_yn";

            // receipt_publisher is always the last column, whichever optional columns came before
            // it.
            strQuery += ", receipt_publisher";
            // 여기에 sql문을 적어주심됩니다. ^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^

            strQuery += ") VALUES (";

            // 아래에 값을 적어주심됩니당.~ vvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvv
            m_db.InsertAppendD(strBuilder, _dtRow["dealdate"]);
            m_db.InsertAppendN(strBuilder, _dtRow["dealseq"]);
            m_db.InsertAppendA(strBuilder, _dtRow["dealnum"]);
            m_db.InsertAppendN(strBuilder, _dtRow["ccode"]);
            m_db.InsertAppendN(strBuilder, _dtRow["ocode"]);
            m_db.InsertAppendN(strBuilder, _dtRow["input_type"]);
            m_db.InsertAppendN(strBuilder, _dtRow["receipt_yn"]);
            m_db.InsertAppendD(strBuilder, _dtRow["receipt_date"]);
            m_db.InsertAppendA(strBuilder, _dtRow["remarks"]);
            // NOW() is written unquoted, so the creation time comes from the database server's
            // clock, not the client's.
            m_db.InsertAppendN(strBuilder, "NOW()");                // 입력시간.
            m_db.InsertAppendN(strBuilder, _dtRow["data_creator"]);
            m_db.InsertAppendN(strBuilder, _dtRow["data_updater"]);

            // 532 에서는 visit_take 가 거의 유용하지 않다. 인쇄와 POS만 관련된다.
            if (GVar.ConfigDB.AddonZalletra563Yn == true)
            {
                // Same conditions and order as the column half above, so each value lines up with
                // its column.
                if (GMod.DoesFieldExist(_dtRow, "visit_take") == true)
                    m_db.InsertAppendN(strBuilder, _dtRow["visit_take"]);

                if (GMod.DoesFieldExist(_dtRow, "deli_stand") == true)
                    m_db.InsertAppendN(strBuilder, _dtRow["deli_stand"]);
            }

            if (GVar.ConfigDB.AddonHanForYu == true && GMod.DoesFieldExist(_dtRow, "s_nidx"))
            {
                // A non-positive s_nidx is written as null instead of the number. A value is still
                // appended, so the column and value counts still match.
                if (GMod.ConvertToInt(_dtRow["s_nidx"]) > 0)
                    m_db.InsertAppendN(strBuilder, _dtRow["s_nidx"]);
                else
                    m_db.InsertAppendD(strBuilder, null);           
            }

            if (GVar.ConfigDB.AddonHanForYu == true && GMod.DoesFieldExist(_dtRow, "return_yn"))
                m_db.InsertAppendN(strBuilder, _dtRow["return_yn"]);

            // 입력작업으로 들어온건 아직 general trans와 충돌가능성이 없으므로 여기로 들어오는건 null or 0 값
            if (_dtRow.Table.Columns.Contains("receipt_publisher"))
                m_db.InsertAppendN(strBuilder, _dtRow["receipt_publisher"]);
            else
            {
                // Used when the row has no receipt_publisher column. With no receipt_date the
                // publisher is 0, otherwise it is the logged-in user's code.
                if (_dtRow["receipt_date"] == DBNull.Value)
                    m_db.InsertAppendN(strBuilder, 0);
                else
                    m_db.InsertAppendN(strBuilder, GVar.LoginUser.UserCode);
            }
            // 아래에 값을 적어주심됩니당.~ ^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^
            strBuilder.Append(")");

            strQuery += strBuilder.ToString();
            // If no row is affected the method returns false. The row still holds the dealseq and
            // dealnum that AssignDealNum put there.
            if (m_db.ExecuteNonQuery(strQuery) <= 0)
                return false;

            // 새로 입력된 midx 가져와서 입력해줘야 계속해서 사용 가능.
            int iLastInserId = m_db.GetLastInsertID();

            // Dataset 에 값 들어가도록.
            _dtRow[KeyField] = iLastInserId;

            // StateFree에서 필요한 값들 갱신해줌.
            DateTime dtCurTime = DateTime.Now;

            // 웹링크
            if (GVar.ConfigDB.AddonWeblink == true)
            {
                // With the web link addon, the server's own data_updated value is read back so the
                // in-memory row matches the stored timestamp. Otherwise the local clock is used.
                dtCurTime = Convert.ToDateTime(GVar.Db.ExecuteScalar(String.Format("SELECT data_updated FROM {0} WHERE midx = {1}", TABLE_NAME, iLastInserId), false));
            }

            _dtRow["data_created"] = dtCurTime;
            _dtRow["data_updated"] = dtCurTime;
            // Marks the row unchanged, so later edits get an Original version (UpdateField depends
            // on it for ccode) and the row is not seen as pending.
            _dtRow.AcceptChanges();

            return true;
        }

        /// <summary>
        /// AssignDealNum
        /// </summary>
        /// <param name="_dtRow"></param>
        private void AssignDealNum(DataRow _dtRow)
        {
            // The next dealseq is numbered per deal date and store (ocode), so two stores can have
            // the same sequence on the same day.
            int iSeq = 0;
            string strKey = string.Empty;
            // The direct casts need dealdate to be a non-null DateTime and ocode a non-null int.
            // Any other value throws InvalidCastException.
            DateTime strDealDate = (DateTime)_dtRow["dealdate"];
            int iOcode = (int)_dtRow["ocode"];

            string Conditions = string.Format("dealdate = '{0}'", strDealDate.ToString("yyyy-MM-dd"));
            Conditions += string.Format(" AND ocode = {0}", iOcode);

            // The condition string limits m_db.GetNextSeq to rows with the same date and ocode.
            iSeq = m_db.GetNextSeq(TABLE_NAME, "dealseq", Conditions);

            // 거래번호 Assign
            _dtRow["dealseq"] = iSeq;
            // The date as yyMMdd, then the sequence padded to 4 digits, then data_creator padded
            // to 2. Example: seq 7 and creator 3 give the six date digits followed by "000703", 12
            // characters in all. D2 is only a minimum width, so creator 123 gives 13 characters.
            // PosSeqUpdate relies on this length.
            strKey = strDealDate.ToString("yyMMdd") + iSeq.ToString("D4") + string.Format("{0:D2}", _dtRow["data_creator"]);
            _dtRow["dealnum"] = strKey;
        }

        /// <summary>
        /// 특정 필드 수정
        /// </summary>
        /// <param name="_dtRow"></param>
        /// <param name="_fieldName"></param>
        /// <param name="_isCheckedValidity"></param>
        /// <param name="_isChangePayCustomer">거래처변경시 입금금액도 함께 변경되는지</param>
        /// <returns></returns>
        public bool UpdateField(DataRow _dtRow, string _fieldName, bool _isCheckedValidity = false, bool _isChangePayCustomer = false)
        {
            // 항목검사.
            if (_isCheckedValidity == false && IsValidInput(SaveMode.EDIT, _dtRow) == false)
                return false;

            // The master's key is read before the row changes. It is used in the WHERE clause and
            // in every follow-up update.
            int iMidx = (int)_dtRow[KeyField];
            int iOldCCode = 0;
            // Despite its name, this flag is set for dealdate, receipt_yn and ccode. It tells the
            // block after the switch to rewrite the receipt fields too.
            bool fgDateChanged = false;

            string strQuery;
            System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();
            strQuery = string.Format("UPDATE {0} SET ", TABLE_NAME);

            // Only the named field, plus whatever its case adds, goes into the SET list. Unknown
            // field names fall to the default case as quoted strings.
            switch (_fieldName)
            {
                case "dealdate":
                    fgDateChanged = true;
                    // A date change renumbers the deal. AssignDealNum takes the next sequence for
                    // the new date and store, and dealseq and dealnum are written with the date.
                    m_db.UpdateAppendD(strBuilder, _dtRow, _fieldName);
                    AssignDealNum(_dtRow);
                    m_db.UpdateAppendN(strBuilder, _dtRow, "dealseq");
                    m_db.UpdateAppendA(strBuilder, _dtRow, "dealnum");
                    break;
                // Adds nothing here. receipt_yn itself is written by the fgDateChanged block
                // below.
                case "receipt_yn":
                    fgDateChanged = true;
                    break;
                case "ccode":
                    fgDateChanged = true;
                    m_db.UpdateAppendN(strBuilder, _dtRow, _fieldName);
                    // The Original version still holds the previous customer, because
                    // AcceptChanges only runs later. UpdateCCodeAfter needs it to move the balance
                    // off the old customer.
                    iOldCCode = (int)_dtRow[_fieldName, DataRowVersion.Original];
                    break;
                case "data_updated":
                    // Sets the server's NOW() instead of a value from the row.
                    m_db.UpdateAppendN(strBuilder, _fieldName, "NOW()");
                    break;
                case "visit_take":
                    // With the addon off, the case adds nothing. The statement still runs, with
                    // data_updater as its only assignment.
                    if (GVar.ConfigDB.AddonZalletra563Yn == false)
                        break;
                    m_db.UpdateAppendN(strBuilder, _dtRow, _fieldName);
                    break;
                case "inspstatus":
                    m_db.UpdateAppendN(strBuilder, _dtRow, "inspstatus");
                    // Changing inspstatus also clears inspdate in the same statement.
                    m_db.UpdateAppendN(strBuilder, "inspdate", "null");
                    break;
                case "ocode":   // 거래처 매장변경
                    m_db.UpdateAppendN(strBuilder, _dtRow, _fieldName);
                    break;
                default:
                    m_db.UpdateAppendA(strBuilder, _dtRow, _fieldName);
                    break;
            }

            if (fgDateChanged == true)
            {
                // Same rule as in InsertRow: write receipt_publisher from the row if the column
                // exists, otherwise 0 without a receipt date and the current user with one.
                m_db.UpdateAppendN(strBuilder, _dtRow, "receipt_yn");
                m_db.UpdateAppendD(strBuilder, _dtRow, "receipt_date");

                if (_dtRow.Table.Columns.Contains("receipt_publisher"))
                    m_db.UpdateAppendN(strBuilder, _dtRow, "receipt_publisher");
                else
                {
                    if (_dtRow["receipt_date"] == DBNull.Value)
                        m_db.UpdateAppendN(strBuilder, "receipt_publisher", 0);
                    else
                        m_db.UpdateAppendN(strBuilder, "receipt_publisher", GVar.LoginUser.UserCode);
                }
            }

            // data_updater is always appended, so the SET list is never empty, even when the
            // switch added nothing.
            m_db.UpdateAppendN(strBuilder, _dtRow, "data_updater");

            // The WHERE clause goes last, after all SET parts, and targets one master row by its
            // key.
            strBuilder.AppendFormat(" WHERE {0}={1}", KeyField, iMidx);

            strQuery += strBuilder.ToString();

            // On failure the row is not accepted and none of the follow-up syncs run.
            if (m_db.ExecuteNonQuery(strQuery) <= 0)
                return false;

            // 입고수량 동기화 (월별재고)
            if (GVar.ConfigDB.AddonRenlevik == true && _fieldName.Equals("dealdate") && m_bizMode == BizMode.BUY) // 일자변경시
            {
                // The builder still holds the master UPDATE and must be cleared before reuse.
                strQuery = string.Empty;
                strBuilder.Clear();
                strQuery = string.Format("UPDATE udi_stock SET ");
                m_db.UpdateAppendD(strBuilder, _dtRow, "dealdate");
                strBuilder.AppendFormat(" WHERE {0}={1}", "link_key_mast", iMidx);
                strQuery += strBuilder.ToString();

                // The affected-row count is ignored, so a deal with no linked stock rows is fine.
                m_db.ExecuteNonQuery(strQuery);
            }

            // The same date sync for expriation_stock, but limited to in_type = 1 rows linked to
            // this master.
            if (GVar.ConfigDB.AddonExpriation == true && _fieldName.Equals("dealdate") && m_bizMode == BizMode.BUY) // 일자변경시
            {
                strBuilder.Clear();
                strQuery = string.Format("UPDATE expriation_stock SET ");
                m_db.UpdateAppendD(strBuilder, _dtRow, "dealdate");
                strBuilder.AppendFormat(" WHERE in_type = 1 AND {0}={1}", "link_key_mast", iMidx);
                strQuery += strBuilder.ToString();

                m_db.ExecuteNonQuery(strQuery);
            }

            // Mirrors the database timestamp in the row with the local clock. The web link branch
            // below replaces it with the server value.
            if (_fieldName != "data_updated")
                _dtRow["data_updated"] = DateTime.Now;  // data_updated 를 갱신한거 datatable 에도 적용시킴

            // Accepting here means the Original ccode has already been read (see the ccode case)
            // before it is lost.
            _dtRow.AcceptChanges();

            // Balances, points and payment links follow the customer change. UpdateCCodeAfter
            // returns early when the code did not actually change.
            if (_fieldName == "ccode")
            {
                // 현재잔액 갱신    
                UpdateCCodeAfter(iMidx, iOldCCode, (int)_dtRow["ccode"], _isChangePayCustomer);
            }

            // 회계DB 전표 업데이트
            if (GVar.License.IsAcntDbLicensed)
            {
                // 회계연동이 수동인데이터라면 전표를 업데이트할 필요가 없음.
                if (!_dtRow.Table.Columns.Contains("acnt_stat") || Convert.ToSByte(_dtRow["acnt_stat"]) == 2)
                {
                    // Only changes to date, store or customer rebuild the voucher.
                    // UpdateAccountbook checks acnt_stat again from the database and does nothing
                    // unless it is 2.
                    if (new string[] { "dealdate", "ocode", "ccode" }.Contains(_fieldName))
                        UpdateAccountbook(iMidx);
                }
            }

            // 웹링크
            if (GVar.ConfigDB.AddonWeblink == true)
            {
                // Reads back the timestamp the server stored, so the row matches the database
                // exactly.
                DateTime dtCurTime = Convert.ToDateTime(GVar.Db.ExecuteScalar(String.Format("SELECT data_updated FROM {0} WHERE midx = {1}", TABLE_NAME, iMidx), false));
                _dtRow["data_updated"] = dtCurTime;
            }

            return true;
        }

        /// <summary>
        /// 거래처변경에 따른 거래처 현재잔고, 포인트 갱신
        /// </summary>
        /// <param name="_midx"></param>
        /// <param name="_oldCcode"></param>
        /// <param name="_newCcode"></param>
        /// <param name="_isChangePayCustomer"></param>
        private bool UpdateCCodeAfter(int _midx, int _oldCcode, int _newCcode, bool _isChangePayCustomer)
        {
            // Same customer means no balance, point or payment changes at all.
            if (_oldCcode == _newCcode)
                return true;

            double dblSavePoint;
            // The deal's total and points come from summing the detail rows, not from the master.
            double dblTotal = this.GetTotal(_midx, out dblSavePoint);
            int iOcode = this.GetOcode(_midx);

            // 이전거래처 잔고 갱신
            CustomersTable.UpdateCurrentBalance(m_db, _oldCcode, dblTotal * -1, m_bizMode, 0, iOcode);

            // 변경된거래처 잔고 갱신
            CustomersTable.UpdateCurrentBalance(m_db, _newCcode, dblTotal, m_bizMode, 0, iOcode);

            //기존거래처 포인트 갱신
            if (m_bizMode == BizMode.SALE && dblSavePoint != 0)
            {
                // Points move only for sales and only when the deal earned any. The old customer
                // loses what the new one gains.
                CustomersTable.UpdateCurnPoint(m_db, _oldCcode, dblSavePoint * -1, iOcode);
                //변경된거래처 포인트갱신
                CustomersTable.UpdateCurnPoint(m_db, _newCcode, dblSavePoint, iOcode);
            }

            // For sales with the flag set, linked payments move to the new customer. Otherwise the
            // old customer's payments are only detached from this deal.
            if (_isChangePayCustomer && m_bizMode == BizMode.SALE)
            {
                ChangePayCustomer(_midx, _oldCcode, _newCcode);
            }
            else
            {
                // 입금데이타의 dealind 를 null 로 변경
                StringBuilder query = new StringBuilder();

                // Clears dealidx and resets dealidx2 only on the old customer's rows linked to
                // this deal.
                query.AppendFormat("UPDATE {0}", TABLE_PAY_NAME);
                query.Append(" SET dealidx = null");
                query.Append(", dealidx2 = 0");
                // Assigning data_updated to itself keeps the payment rows' timestamp at its
                // current value.
                query.Append(", data_updated = data_updated");
                query.AppendFormat(" WHERE dealidx = {0}", _midx);
                query.AppendFormat(" AND ccode = {0}", _oldCcode);

                GVar.Db.ExecuteNonQuery(query.ToString());
            }

            return true;
        }

        /// <summary>
        /// 거래처 변경시 입금데이터의 거래처도 함께 변경
        /// </summary>
        /// <param name="_saleMidx"></param>
        private int ChangePayCustomer(int _saleMidx, int _oldCcode, int _newCcode)
        {
            string strQuery;
            string custCode = null;
            double dblTotal = 0;
            double dblSavePoint = 0;

            // A zero key means no deal, so nothing is changed and 0 is returned.
            if (_saleMidx == 0)
                return 0;

            // 이전 입금 데이터 검색
            strQuery = "select a.accountbook_code, SUM(a.total) AS total, SUM(a.savepoint) AS savepoint";
            strQuery += string.Format(" from {0} as a", TABLE_PAY_NAME);
            strQuery += string.Format(" where a.dealidx = {0}", _saleMidx);
            strQuery += string.Format(" and a.ccode = {0}", _oldCcode);
            // Grouping by accountbook_code gives one row per linked voucher, with the totals and
            // points summed within each.
            strQuery += " GROUP BY a.accountbook_code";

            System.Data.DataTable paySet = GVar.Db.GetDataTable(strQuery, true, false);
            // No linked payments for the old customer means nothing to move, and 0 is returned.
            if (paySet == null || paySet.Rows.Count == 0)
                return 0;

            if (GVar.License.IsAcntDbLicensed)
            {
                // custCode stays null without the accounting license, so the loop below only sums
                // totals and leaves vouchers alone.
                custCode = AccountCustTable.GetCodeByOriginCode(_newCcode.ToString(), AccountCustType.Normal, GVar.Db);
            }

            for (int i = 0; i < paySet.Rows.Count; i++)
            {
                DataRow rowPay = paySet.Rows[i];
                // Totals are summed across all groups for the balance adjustment below.
                dblTotal += (double)rowPay["total"];
                dblSavePoint += (double)rowPay["savepoint"];

                // 회계에서 사용중이면
                if (custCode != null && rowPay["accountbook_code"] != DBNull.Value)
                {
                    // The voucher detail row named by the payment's accountbook_code is pointed at
                    // the new customer's accounting code.
                    strQuery = "update accountbook_d set";
                    strQuery += " ac_ccode = '" + custCode + "'";
                    strQuery += " , data_updater = " + GVar.LoginUser.UserCode.ToString();
                    strQuery += " where midx = " + rowPay["accountbook_code"].ToString();
                    GVar.Db.ExecuteNonQuery(strQuery);
                }
            }

            // The grouped table is only needed for the sums and voucher updates above.
            paySet.Dispose();

            // 거래처 변경
            strQuery = string.Format("update {0} set", TABLE_PAY_NAME);
            // Moved payments also lose their savepoint and dealidx2 link, while dealidx still
            // points at the deal.
            strQuery += " ccode = " + _newCcode.ToString();
            strQuery += ",`savepoint` = 0";
            strQuery += ", dealidx2 = 0";
            strQuery += ", data_updater = " + GVar.LoginUser.UserCode.ToString();
            strQuery += string.Format(" where dealidx = {0}", _saleMidx);
            strQuery += string.Format(" and ccode = {0}", _oldCcode);

            // The number of payment rows moved is the method's return value.
            int rtn = GVar.Db.ExecuteNonQuery(strQuery);

            // The balance moves in the opposite direction to the deal total in UpdateCCodeAfter:
            // the old customer gets +dblTotal together with -dblSavePoint, and the new customer
            // gets -dblTotal.
            if (dblTotal != 0)
            {
                // 거래처 잔고수정
                int iOcode = this.GetOcode(_saleMidx);
                CustomersTable.UpdateCurrentBalance(GVar.Db, _oldCcode, dblTotal, m_bizMode, dblSavePoint * -1, iOcode);
                CustomersTable.UpdateCurrentBalance(GVar.Db, _newCcode, dblTotal * -1, m_bizMode, 0, iOcode);
            }

            return rtn;
        }

        /// <summary>
        /// 시간만 갱신(입력된 요소의 변화없이)
        /// </summary>
        /// <param name="_midx"></param>
        /// <param name="_updateUser"></param>
        /// <returns></returns>
        public bool UpdateDataTimeOnly(int _midx, int _updateUser)
        {
            // Touches only the audit fields. NOW() comes from the server and the updater is the
            // caller's user code.
            string strQuery;
            System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();

            strQuery = string.Format("UPDATE {0} SET ", TABLE_NAME);

            m_db.UpdateAppendN(strBuilder, "data_updated", "NOW()");    // 수정시간.
            m_db.UpdateAppendN(strBuilder, "data_updater", _updateUser);    // 수정자

            strBuilder.AppendFormat(" WHERE {0}={1}", KeyField, _midx);
            strQuery += strBuilder.ToString();

            // Returns false when no row matched the key.
            if (m_db.ExecuteNonQuery(strQuery) <= 0)
                return false;

            return true;
        }

        #endregion

        #region 삭제

        /// <summary>
        /// 삭제
        /// </summary>
        /// <param name="_code"></param>
        /// <param name="_isCheckedValidity"></param>
        /// <returns></returns>
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            // 항목검사.
            if (_isCheckedValidity == false && IsValidDelete(_code) == false)
                return false;

            // 삭제 쿼리 실행
            if (m_db.ExecuteDeleteN(TableName, KeyField, _code) <= 0)
            {
                // A failed delete is reported with a message box as well as the false result.
                // Detail and payment rows are not touched here.
                MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                return false;
            }

            return true;
        }

        #endregion

        #region 항목검사

        /// <summary>
        /// 기본정보 저장시 항목검사 수행
        /// </summary>
        /// <param name="_dtSet"></param>
        /// <param name="_saveMode"></param>
        /// <returns></returns>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            // Base 클래스의 항목 검사를 수행
            if (base.IsValidInput(_saveMode, _dtRow) == false)
                return false;

            // The checks run in order and the first failure returns false: dealdate and ccode are
            // required, dealnum may be up to 30 characters and remarks up to 500.
            if (IsValidCaseRequired(Resources.Str00422, "dealdate", _dtRow) == false)
                return false;

            if (IsValidCaseRequired(Resources.Str00705, "ccode", _dtRow) == false)
                return false;

            if (IsValidCaseMaxLength(Resources.Str03681, "dealnum", _dtRow, 30) == false)
                return false;

            if (IsValidCaseMaxLength(Resources.Str00440, "remarks", _dtRow, 500) == false)
                return false;

            return true;
        }

        /// <summary>
        /// 삭제 항목을 검사.
        /// </summary>
        /// <param name="_code"></param>
        /// <returns></returns>
        public override bool IsValidDelete(string _code)
        {
            // Base 클래스의 항목 검사를 수행
            if (base.IsValidDelete(_code) == false)
                return false;

            // No rule is added beyond the base class check.
            return true;
        }

        #endregion

        #region 값 읽기

        /// <summary>
        /// 새로운 Insert할 수 있는 Row 생성
        /// (기본 입력하고자 하는 값은 이후에 처리하세요)
        /// </summary>
        /// <param name="_dtTable"></param>
        /// <returns></returns>
        public override DataRow GetNewRow(DataTable _dtTable)
        {
            // Adds nothing to the base behaviour. Callers fill the default values afterwards.
            return base.GetNewRow(_dtTable);
        }

        /// <summary>
        /// 입력을 시작한 상태에서 나가 저장하지 않았을 경우 마스터 데이터를 삭제
        /// </summary>
        /// <param name="_midx"></param>
        public bool DeleteEmptyMaster(int _midx)
        {
            // Removes a master only while it has no detail rows, then unlinks payment rows from
            // it.
            StringBuilder query;

            // With the accounting license, the acnt_stat and voucher link are read first. The NOT
            // EXISTS check makes a master with detail rows return null, and so false.
            if (GVar.License.IsAcntDbLicensed)
            {
                string strQuery = string.Format("SELECT a.acnt_stat, a.accountbook_code FROM {0} AS a WHERE a.midx = {1} AND NOT EXISTS (SELECT 1 FROM {2} AS b WHERE a.midx = b.midx)", TABLE_NAME, _midx, TABLE_DET_NAME);
                DataRow rowMst = m_db.GetDataRow(strQuery);
                if (rowMst == null)
                    return false;

                // A linked voucher is deleted without resetting acnt_stat, because the master row
                // is deleted right after.
                if (Convert.ToSByte(rowMst["acnt_stat"]) == 2) // 고객이 전표번호를 지정하여 전표가 이미 만들어진 경우
                {
                    DeleteAccountbook(_midx, rowMst, false);
                }

                // Deleted by key alone, because the SELECT above already confirmed there are no
                // detail rows.
                strQuery = string.Format("DELETE FROM {0} WHERE midx = {1}", TABLE_NAME, _midx);

                if (m_db.ExecuteNonQuery(strQuery) <= 0)
                    return false;
            }
            else
            {
                // Without the license, one statement does both the emptiness check and the delete.
                // Zero affected rows, whether from detail rows or a missing master, returns false.
                string strQuery = string.Format("DELETE a FROM {0} AS a WHERE a.midx = {1} AND NOT EXISTS (SELECT 1 FROM {2} AS b WHERE a.midx = b.midx)", TABLE_NAME, _midx, TABLE_DET_NAME);

                if (m_db.ExecuteNonQuery(strQuery) <= 0)
                    return false;
            }

            // 입금과 연결고리 제거
            query = new StringBuilder();
            // Two separate updates are needed because the deal can be referenced through either
            // dealidx or dealidx2. They are reset to NULL and 0 respectively.
            query.AppendFormat("UPDATE {0}", TABLE_PAY_NAME);
            query.Append(" SET dealidx = NULL");
            query.AppendFormat(" WHERE dealidx = {0}", _midx);

            m_db.ExecuteNonQuery(query.ToString());

            query.Clear();
            query.AppendFormat("UPDATE {0}", TABLE_PAY_NAME);
            query.Append(" SET dealidx2 = 0");
            query.AppendFormat(" WHERE dealidx2 = {0}", _midx);

            m_db.ExecuteNonQuery(query.ToString());

            return true;
        }

        ///<summary>
        ///POS 마감키 업데이트
        ///</summary>
        public void PosCloseKeyUpdate(int _Key)
        {
            string Query = string.Empty;

            // Takes the latest workshift code for the logged-in user and office. IFNULL turns "no
            // shift" into 0.
            Query = "select ifnull(max(code),0) as closekey from workshift";
            Query += " where ";
            Query += " regucode = " + GVar.LoginUser.UserCode.ToString();
            Query += " and ocode = " + GVar.LoginUser.OfficeCode.ToString();

            //해당 포스의 마감을 확인
            int closekey = int.Parse(GVar.Db.ExecuteScalar(Query, false).ToString());

            // Without a shift, the sale row is left as it is.
            if (closekey == 0)
                return;

            Query = string.Empty;
            // Always targets sale_m, whatever BizMode this instance was created with.
            Query = " update sale_m set ";
            Query += " pos_close_key = " + closekey.ToString();
            Query += " where ";
            Query += " midx = " + _Key.ToString();

            GVar.Db.ExecuteNonQuery(Query);
        }

        /// <summary>
        /// 합계 금액 읽기
        /// </summary>
        /// <param name="_midx"></param>
        /// <returns></returns>
        public double GetTotalAmount(int _midx)
        {
            // SUM returns NULL when the master has no detail rows, which gives 0 here. The direct
            // cast expects the provider to return a double.
            StringBuilder query = new StringBuilder();

            query.AppendFormat("SELECT SUM(tot_amt) FROM {0}", TABLE_DET_NAME);
            query.AppendFormat(" WHERE midx={0}", _midx);

            object objTemp = m_db.ExecuteScalarObject(query.ToString());
            if (objTemp == null || objTemp == DBNull.Value)
                return 0;

            return (double)objTemp;
        }

        /// <summary>
        /// 합계 포인트 읽기
        /// </summary>
        /// <param name="_midx"></param>
        /// <returns></returns>
        public double GetTotalPoint(int _midx)
        {
            // Same pattern as GetTotalAmount, but sums savepoint.
            StringBuilder query = new StringBuilder();

            query.AppendFormat("SELECT SUM(savepoint) FROM {0}", TABLE_DET_NAME);
            query.AppendFormat(" WHERE midx={0}", _midx);

            object objTemp = m_db.ExecuteScalarObject(query.ToString());
            if (objTemp == null || objTemp == DBNull.Value)
                return 0;

            return (double)objTemp;
        }

        /// <summary>
        /// 합계 금액 읽기(포인트도 함께)
        /// </summary>
        /// <param name="_midx"></param>
        /// <returns></returns>
        public double GetTotal(int _midx, out double totPoint)
        {
            // totPoint is set first, so it is 0 on every early return.
            totPoint = 0;

            StringBuilder query = new StringBuilder();

            query.AppendFormat("SELECT SUM(tot_amt), SUM(savepoint) FROM {0}", TABLE_DET_NAME);
            query.AppendFormat(" WHERE midx={0}", _midx);

            DataRow row = m_db.GetDataRow(query.ToString());

            // With no detail rows, the SUM is NULL and both results stay 0.
            if (row == null || row[0] == DBNull.Value)
                return 0;

            totPoint = (double)row[1];
            return (double)row[0];
        }

        #endregion

        // 시퀀스 갱신.
        public void PosSeqUpdate(int _Key)
        {
            string Query = string.Empty;
            string strSeq = string.Empty;

            #region 이중으로 들어가는 것을 방지 하기 위함 (zalletra 리뉴얼에서 약국은 체크 됨)
            // Skips deals whose dealnum already has a POS suffix. For example, a 12-character
            // number plus "-0001" is 17 characters with four after the dash, so the method
            // returns. A missing row throws inside the try, is written to the console, and
            // numbering goes on.
            try
            {
                Query = string.Format("SELECT s.dealnum AS dealnum FROM sale_m AS s WHERE s.midx = {0}", _Key);
                DataTable dt = GVar.Db.GetDataTable(Query, true, false);
                string strDealNum = dt.Rows[0]["dealnum"].ToString();

                if (strDealNum.Length > 12 && strDealNum.Substring(strDealNum.IndexOf("-")+1).Length == 4)
                    return;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message.ToString());
            }
            #endregion

            // 날짜가 달라졌으면 초기화 세팅.
            if (Settings.Default.POS_SeqDate != GMod.GetSeverTime())
            {
                // When the stored POS_SeqDate differs from GMod.GetSeverTime(), the counter
                // restarts at 1 and is saved right away.
                Settings.Default.POS_SeqDate = GMod.GetSeverTime();
                Settings.Default.POS_Seq = 1;
                Settings.Default.Save();
            }

            // 1차시 거래번호.
            int SeqVal = Settings.Default.POS_Seq;
            // Pads the counter to four digits, so 7 becomes "0007". Values of 10000 or more keep
            // all their digits.
            strSeq = SeqVal.ToString().PadLeft(4, '0');

            Query = string.Empty;
            Query = "UPDATE sale_m SET";
            // CONCAT appends "-" and the padded counter to the dealnum already stored.
            Query += " dealnum = CONCAT(dealnum,'-','" + strSeq + "')";
            Query += " WHERE";
            Query += " midx = " + _Key.ToString();

            // The counter moves on and is saved to local settings only when a row was actually
            // updated, so a failed update reuses the same number.
            if (GVar.Db.ExecuteNonQuery(Query) > 0)
            {
                SeqVal++;
                Settings.Default.POS_Seq = SeqVal;
                Settings.Default.Save();
            }
        }

        /// <summary>
        /// 일자, 거래처, 매장 에 속한 최고 우선하는 midx 얻기
        /// </summary>
        /// <returns></returns>
        public int GetDayMidx(DateTime _dealDate, int _ccode, int _ocode)
        {
            // MAX(midx) picks the most recently inserted master for that date, customer and store.
            // 0 means none exists.
            StringBuilder query = new StringBuilder();
            query.AppendFormat("SELECT MAX(midx) FROM {0}", TABLE_NAME);
            query.AppendFormat(" WHERE dealdate = '{0}'", _dealDate.ToString("yyyy-MM-dd"));
            query.AppendFormat(" AND ccode = {0}", _ccode);
            query.AppendFormat(" AND ocode = {0}", _ocode);

            object objTemp = m_db.ExecuteScalarObject(query.ToString());
            if (objTemp == null || objTemp == DBNull.Value)
                return 0;
            return (int)objTemp;
        }

        /// <summary>
        /// 회계용 매출/입고 마스터 정보를 읽는다.
        /// </summary>
        /// <param name="_saleMidx"></param>
        /// <returns></returns>
        public DataRow GetAcntSaleMaster(int _saleMidx)
        {
            // The customer's account column depends on the mode. The inner join gives null if the
            // master or its customer row is missing.
            string dcAcntCode = (m_bizMode == BizMode.BUY) ? "acnt_code_buy" : "acnt_code_sale";
            string query = string.Format("SELECT a.dealdate, c.code1, c.{2} AS acnt_code, a.ocode, a.acnt_stat, a.accountbook_code FROM {0} a INNER JOIN customers c ON a.ccode = c.code WHERE a.midx = {1}", TABLE_NAME, _saleMidx, dcAcntCode);
            return m_db.GetDataRow(query);
        }

        /// <summary>
        /// 거래처별, 과세구분별 분개생성
        /// </summary>
        /// <param name="_saveMode"></param>
        /// <param name="_saleRowMst"></param>
        /// <param name="_saleMidx"></param>
        /// <returns></returns>
        private int SaveAccountbookBuy(SaveMode _savemode, DataRow _saleRowMst, int _saleMidx)
        {
            // Builds or rewrites a purchase voucher. Detail rows are grouped into runs with the
            // same purchase account and tax flag, and each run becomes one set of debit and credit
            // lines.
            AccountBookCreate cAcntBook = new AccountBookCreate(m_db);
            int iAccountMidx = 0;
            int iOrgDataCount = 0;

            // 거래처별, 과세구분별 정보 읽기
            StringBuilder sql = new StringBuilder();
            sql.Append("SELECT a.pname, a.pnorm, a.sup_amt, a.vat, a.tot_amt");
            sql.Append(", pd.acnt_code_buy, pd.acnt_tax_non");
            sql.AppendFormat(" FROM {0} a", TABLE_DET_NAME);
            sql.AppendFormat(" INNER JOIN product_d pd ON (a.pcode = pd.pcode AND pd.ocode = {0})", _saleRowMst["ocode"]);
            sql.AppendFormat(" WHERE a.midx = {0}", _saleMidx);
            // The ORDER BY places rows with the same account and tax flag next to each other. The
            // run-finding loop below depends on this, since it only compares neighbours.
            sql.Append(" ORDER BY pd.acnt_code_buy, pd.acnt_tax_non, a.seq");

            string query = sql.ToString();
            DataTable dtDetail = m_db.GetDataTable(query, true, false);
            // With no detail rows, editing clears the existing voucher lines. Both modes then
            // return -1.
            if (dtDetail == null || dtDetail.Rows.Count == 0)
            {
                if (_savemode == SaveMode.EDIT)
                {
                    iAccountMidx = (int)_saleRowMst["accountbook_code"];
                    iOrgDataCount = cAcntBook.LoadAccountBook(iAccountMidx);
                    if (iOrgDataCount > 0)
                        cAcntBook.DeleteAllDetails();
                }
                return -1;
            }

            // The customer's code1 is attached to every voucher line as the counterpart code.
            string custCode = _saleRowMst["code1"].ToString();

            if (_savemode == SaveMode.ADDNEW)
            {
                // ADDNEW creates a new voucher master. EDIT loads the existing voucher, and its
                // line count is used to drop leftover lines at the end.
                iAccountMidx = cAcntBook.CreateMaster((DateTime)_saleRowMst["dealdate"], (int)_saleRowMst["ocode"], DataInputPath.ACNT_AUTO_BUY, -1, "");
            }
            else if (_savemode == SaveMode.EDIT)
            {
                iAccountMidx = (int)_saleRowMst["accountbook_code"];
                iOrgDataCount = cAcntBook.LoadAccountBook(iAccountMidx);
                if (iOrgDataCount <= 0) // 데이타에 문제 발생...
                    return -1;
                cAcntBook.UpdateMaster((DateTime)_saleRowMst["dealdate"], (int)_saleRowMst["ocode"]);
            }

            // iIndex is the start of the current run, iToIndex its last row, and iCount the next
            // voucher line to overwrite in EDIT mode.
            int iIndex = 0;
            int iToIndex = -1;
            int iCount = 0;
            do
            {
                string acntCode = dtDetail.Rows[iIndex]["acnt_code_buy"].ToString();
                sbyte acntTaxNon = Convert.ToSByte(dtDetail.Rows[iIndex]["acnt_tax_non"]);
                string productName = dtDetail.Rows[iIndex]["pname"].ToString();
                string productSpec = dtDetail.Rows[iIndex]["pnorm"].ToString();
                // The line text is the first row's product name, with its spec in parentheses when
                // present.
                if (productSpec != string.Empty)
                    productName += string.Format("({0})", productSpec);

                // 계정번호가 변경되지 않는 일괄영역 찾기
                iToIndex = -1;
                double dblSumSup = 0;
                double dblSumVat = 0;
                double dblSumTot = 0;
                // Extends the run until the account code or tax flag changes, summing supply, VAT
                // and total as it goes.
                for (int i = iIndex; i < dtDetail.Rows.Count; i++)
                {
                    if (i > iIndex)
                    {
                        if (acntCode != dtDetail.Rows[i]["acnt_code_buy"].ToString() || acntTaxNon != Convert.ToSByte(dtDetail.Rows[i]["acnt_tax_non"]))
                        {
                            iToIndex = i - 1;
                            break;
                        }
                    }
                    dblSumSup += (double)dtDetail.Rows[i]["sup_amt"];
                    dblSumVat += (double)dtDetail.Rows[i]["vat"];
                    dblSumTot += (double)dtDetail.Rows[i]["tot_amt"];
                }
                // No change was found, so the run goes to the last row.
                if (iToIndex == -1)
                    iToIndex = dtDetail.Rows.Count - 1;

                // 적요
                if (iIndex < iToIndex)
                    productName += string.Format(Resources.Str03682, iToIndex - iIndex);

                // save
                // 차변(매입금액 + 부가세) 대변(합계금액)
                if (_savemode == SaveMode.ADDNEW)
                {
                    // For taxable runs (flag 0), supply and VAT are debited on separate lines, the
                    // VAT under the literal code and only when non-zero. For example, supply 10000
                    // and VAT 1000 give debits of 10000 and 1000 and a credit of 11000.
                    // Non-taxable runs debit supply plus VAT on one line.
                    if (acntTaxNon == 0)
                    {
                        cAcntBook.AddDetail(AccountBookType.Debit, acntCode, dblSumSup, 0, productName, custCode, -1, 0);
                        if (dblSumVat != 0) // 과세 부가세 별도
                            cAcntBook.AddDetail(AccountBookType.Debit, "13500", dblSumVat, 0, productName, custCode, -1, 0);
                        cAcntBook.AddDetail(AccountBookType.Credit, _saleRowMst["acnt_code"].ToString(), dblSumTot, 0, productName, custCode, -1, 0);
                    }
                    else
                    {
                        cAcntBook.AddDetail(AccountBookType.Debit, acntCode, dblSumSup + dblSumVat, 0, productName, custCode, -1, 0);
                        cAcntBook.AddDetail(AccountBookType.Credit, _saleRowMst["acnt_code"].ToString(), dblSumTot, 0, productName, custCode, -1, 0);
                    }
                }
                else if (_savemode == SaveMode.EDIT)
                {
                    if (acntTaxNon == 0)
                    {
                        // EDIT overwrites the loaded voucher lines in order, using iCount, so line
                        // positions follow the sorted run order.
                        cAcntBook.UpdateDetail(iCount++, AccountBookType.Debit, acntCode, dblSumSup, 0, productName, custCode);
                        if (dblSumVat != 0) // 과세 부가세 별도
                            cAcntBook.UpdateDetail(iCount++, AccountBookType.Debit, "13500", dblSumVat, 0, productName, custCode);
                        cAcntBook.UpdateDetail(iCount++, AccountBookType.Credit, _saleRowMst["acnt_code"].ToString(), dblSumTot, 0, productName, custCode);
                    }
                    else
                    {
                        cAcntBook.UpdateDetail(iCount++, AccountBookType.Debit, acntCode, dblSumSup + dblSumVat, 0, productName, custCode);
                        cAcntBook.UpdateDetail(iCount++, AccountBookType.Credit, _saleRowMst["acnt_code"].ToString(), dblSumTot, 0, productName, custCode);
                    }
                }

                // 다음 일괄시작위치
                iIndex = iToIndex + 1;
            } while (iIndex <= dtDetail.Rows.Count - 1);

            // Removes the lines the rebuilt voucher no longer needs. With 7 original lines and 4
            // written, DeleteDetail(4) is called 3 times. If more were written than existed, the
            // loop does not run.
            if (_savemode == SaveMode.EDIT)
            {
                int iLoopCount = iOrgDataCount - iCount;
                for (int i = 0; i < iLoopCount; i++)
                {
                    cAcntBook.DeleteDetail(iCount);
                }
            }
            // Returns the voucher key, which CreateAccountbook stores on the master.
            return iAccountMidx;
        }

        /// <summary>
        /// 거래처별, 과세구분별 분개생성
        /// </summary>
        /// <param name="_saveMode"></param>
        /// <param name="_saleRowMst"></param>
        /// <param name="_saleMidx"></param>
        /// <returns></returns>
        private int SaveAccountbookSale(SaveMode _savemode, DataRow _saleRowMst, int _saleMidx)
        {
            // Same run-based build as SaveAccountbookBuy, but runs break on acnt_code_sale alone,
            // because sales carry no tax flag column.
            AccountBookCreate cAcntBook = new AccountBookCreate(m_db);
            int iAccountMidx = 0;
            int iOrgDataCount = 0;

            // 거래처, 계정과목별 정보 읽기
            StringBuilder sql = new StringBuilder();
            sql.Append("SELECT a.pname, a.pnorm, a.sup_amt, a.vat, a.tot_amt");
            sql.Append(", pd.acnt_code_sale");
            sql.AppendFormat(" FROM {0} a", TABLE_DET_NAME);
            sql.AppendFormat(" INNER JOIN product_d pd ON (a.pcode = pd.pcode AND pd.ocode = {0})", _saleRowMst["ocode"]);
            sql.AppendFormat(" WHERE a.midx = {0}", _saleMidx);
            sql.Append(" ORDER BY pd.acnt_code_sale, a.seq");

            string query = sql.ToString();
            DataTable dtDetail = m_db.GetDataTable(query, true, false);
            // Unlike the purchase version, an emptied sale also goes through DeleteAccountbook
            // with state reset. acnt_stat goes back to 0 and the link is cleared.
            if (dtDetail == null || dtDetail.Rows.Count == 0)
            {
                if (_savemode == SaveMode.EDIT)
                {
                    iAccountMidx = (int)_saleRowMst["accountbook_code"];
                    iOrgDataCount = cAcntBook.LoadAccountBook(iAccountMidx);
                    if (iOrgDataCount > 0)
                    {
                        cAcntBook.DeleteAllDetails();
                        DeleteAccountbook(_saleMidx, true);
                    }
                }
                return -1;
            }

            string custCode = _saleRowMst["code1"].ToString();

            if (_savemode == SaveMode.ADDNEW)
            {
                iAccountMidx = cAcntBook.CreateMaster((DateTime)_saleRowMst["dealdate"], (int)_saleRowMst["ocode"], DataInputPath.ACNT_AUTO_SALE, -1, "");
            }
            else if (_savemode == SaveMode.EDIT)
            {
                iAccountMidx = (int)_saleRowMst["accountbook_code"];
                iOrgDataCount = cAcntBook.LoadAccountBook(iAccountMidx);
                if (iOrgDataCount < 0) // 데이타에 문제 발생...
                    return -1;
                cAcntBook.UpdateMaster((DateTime)_saleRowMst["dealdate"], (int)_saleRowMst["ocode"]);
            }

            int iIndex = 0;
            int iToIndex = -1;
            int iCount = 0;
            do
            {
                string acntCode = dtDetail.Rows[iIndex]["acnt_code_sale"].ToString();
                string productName = dtDetail.Rows[iIndex]["pname"].ToString();
                string productSpec = dtDetail.Rows[iIndex]["pnorm"].ToString();
                if (productSpec != string.Empty)
                    productName += string.Format("({0})", productSpec);

                // 계정번호가 변경되지 않는 일괄영역 찾기
                iToIndex = -1;
                double dblSumSup = 0;
                double dblSumVat = 0;
                double dblSumTot = 0;
                for (int i = iIndex; i < dtDetail.Rows.Count; i++)
                {
                    if (i > iIndex)
                    {
                        if (acntCode != dtDetail.Rows[i]["acnt_code_sale"].ToString())
                        {
                            iToIndex = i - 1;
                            break;
                        }
                    }
                    dblSumSup += (double)dtDetail.Rows[i]["sup_amt"];
                    dblSumVat += (double)dtDetail.Rows[i]["vat"];
                    dblSumTot += (double)dtDetail.Rows[i]["tot_amt"];
                }
                if (iToIndex == -1)
                    iToIndex = dtDetail.Rows.Count - 1;

                // 적요
                if (iIndex < iToIndex)
                    productName += string.Format(Resources.Str03682, iToIndex - iIndex);

                // save
                // 차변(매출금액 + 부가세) 대변(합계금액)
                if (_savemode == SaveMode.ADDNEW)
                {
                    // The customer's account is debited with the run total. The product account is
                    // credited with the supply amount, and a non-zero VAT goes to a separate
                    // credit under the literal code. For example, a total of 11000 is debited and
                    // 10000 plus 1000 are credited.
                    cAcntBook.AddDetail(AccountBookType.Debit, _saleRowMst["acnt_code"].ToString(), dblSumTot, 0, productName, custCode, -1, 0);
                    cAcntBook.AddDetail(AccountBookType.Credit, acntCode, dblSumSup, 0, productName, custCode, -1, 0);
                    if (dblSumVat != 0) // 과세 부가세 별도
                        cAcntBook.AddDetail(AccountBookType.Credit, "25500", dblSumVat, 0, productName, custCode, -1, 0);
                }
                else if (_savemode == SaveMode.EDIT)
                {
                    // EDIT writes the same lines, in the same order, over the loaded voucher,
                    // using iCount.
                    cAcntBook.UpdateDetail(iCount++, AccountBookType.Debit, _saleRowMst["acnt_code"].ToString(), dblSumTot, 0, productName, custCode);
                    cAcntBook.UpdateDetail(iCount++, AccountBookType.Credit, acntCode, dblSumSup, 0, productName, custCode);
                    if (dblSumVat != 0) // 과세 부가세 별도
                        cAcntBook.UpdateDetail(iCount++, AccountBookType.Credit, "25500", dblSumVat, 0, productName, custCode);
                }

                // 다음 일괄시작위치
                iIndex = iToIndex + 1;
            } while (iIndex <= dtDetail.Rows.Count - 1);

            if (_savemode == SaveMode.EDIT)
            {
                int iLoopCount = iOrgDataCount - iCount;
                for (int i = 0; i < iLoopCount; i++)
                {
                    // Leftover original lines are removed at index iCount, as in the purchase
                    // version.
                    cAcntBook.DeleteDetail(iCount);
                }
            }
            return iAccountMidx;
        }

        /// <summary>
        /// 회계연동가능 상태의 데이터를 회계연동처리
        /// </summary>
        /// <param name="_saleMidx"></param>
        /// <returns></returns>
        public int CreateAccountbook(int _saleMidx)
        {
            // Only masters with acnt_stat 0 can be linked. Any higher state shows a notice and
            // returns -1 without changes.
            if (_saleMidx <= 0)
                return -1;

            DataRow rowMst = GetAcntSaleMaster(_saleMidx);
            if (rowMst == null)
                return -1;
            if (Convert.ToSByte(rowMst["acnt_stat"]) > 0)
            {
                MsgBox.ShowInformation(Resources.Str03688, "");
                return -1;
            }

            int iAccountMidx = -1;
            // The mode chooses the voucher layout: purchase runs by account and tax flag, sales
            // runs by account only.
            if (m_bizMode == BizMode.BUY)    // 입고면
            {
                iAccountMidx = SaveAccountbookBuy(SaveMode.ADDNEW, rowMst, _saleMidx);
            }
            else                            // 출고면
            {
                iAccountMidx = SaveAccountbookSale(SaveMode.ADDNEW, rowMst, _saleMidx);
            }

            // -1 means there were no detail rows or no usable voucher, and then the master's state
            // stays unchanged.
            if (iAccountMidx == -1)
                return -1;

            StringBuilder query = new StringBuilder();
            query.AppendFormat("UPDATE {0} SET ", TABLE_NAME);
            // State 2 together with accountbook_code marks the master as auto-linked.
            // UpdateAccountbook and DeleteAccountbook both check for this state.
            query.AppendFormat("acnt_stat = {0}", (sbyte)2);
            query.AppendFormat(", accountbook_code = {0}", iAccountMidx);
            query.AppendFormat(", data_updater = {0}", GVar.LoginUser.UserCode);
            query.AppendFormat(" WHERE midx = {0}", _saleMidx);

            m_db.ExecuteNonQuery(query.ToString());

            // For these two user names, the new voucher is also sent through the integration
            // object created in the constructor.
            if (GVar.Db.DbUser == "dbuser01" || GVar.Db.DbUser == "dbuser02")
            {
                m_ModAmaranth10.TransInsert(iAccountMidx);
            }
            return iAccountMidx;
        }

        /// <summary>
        /// 회계전표를 갱신
        /// </summary>
        /// <param name="_saleMidx"></param>
        /// <returns></returns>
        public bool UpdateAccountbook(int _saleMidx)
        {
            // Only auto-linked masters (state 2) are rebuilt. Every other state returns true,
            // since there is nothing to update.
            if (_saleMidx <= 0)
                return false;
            DataRow rowMst = GetAcntSaleMaster(_saleMidx);
            if (rowMst == null)
            {
                MsgBox.ShowInformation(Resources.Str03683 + _saleMidx.ToString(), "");
                return false;
            }
            if (Convert.ToSByte(rowMst["acnt_stat"]) != 2)
                return true;
            // A state-2 master without a voucher key is reported and treated as a failure.
            if (rowMst["accountbook_code"] == DBNull.Value)
            {
                MsgBox.ShowInformation(Resources.Str03684, "");
                return false;
            }

            int iAccountMidx = -1;
            if (m_bizMode == BizMode.BUY)    // 입고면
            {
                iAccountMidx = SaveAccountbookBuy(SaveMode.EDIT, rowMst, _saleMidx);
            }
            else                            // 출고면
            {
                iAccountMidx = SaveAccountbookSale(SaveMode.EDIT, rowMst, _saleMidx);
            }

            // -1 from the builder, for example when all detail rows are gone, becomes false.
            if (iAccountMidx == -1)
                return false;

            return true;
        }

        /// <summary>
        /// 회계처리 연동삭제
        /// </summary>
        /// <param name="_saleMidx"></param>
        /// <param name="_isUpdateAcntState">회계연동상태를 회계연동가능으로 변경할 지.</param>
        /// <returns></returns>
        public bool DeleteAccountbook(int _saleMidx, bool _isUpdateAcntState)
        {
            // Loads the state and voucher key, then hands them to the overload that takes a row.
            if (_saleMidx <= 0)
                return false;

            string query = string.Format("SELECT a.acnt_stat, a.accountbook_code FROM {0} a WHERE a.midx = {1}", TABLE_NAME, _saleMidx);
            DataRow rowMst = m_db.GetDataRow(query);
            if (rowMst == null)
                return false;
            return DeleteAccountbook(_saleMidx, rowMst, _isUpdateAcntState);
        }
        /// <summary>
        /// Takes a row already holding acnt_stat and accountbook_code, as DeleteEmptyMaster passes.
        /// It refuses manual (1) and unsupported (0) states and a missing or zero voucher key, each
        /// with its own notice.
        /// </summary>
        public bool DeleteAccountbook(int _saleMidx, DataRow rowMst, bool _isUpdateAcntState)
        {
            // 연동전표 삭제
            sbyte acntState = Convert.ToSByte(rowMst["acnt_stat"]);
            if (acntState == 1) // 수동일 경우
            {
                MsgBox.ShowInformation(Resources.Str03685, Resources.Str03757);
                return false;
            }
            if (acntState == 0)  // 회계연동이 지원되지 않는 거래
            {
                MsgBox.ShowInformation(Resources.Str03687, Resources.Str03757);
                return false;
            }
            if (rowMst["accountbook_code"] == DBNull.Value || (int)rowMst["accountbook_code"] == 0)
            {
                MsgBox.ShowInformation(Resources.Str03686, Resources.Str03757);
                return false;
            }

            string strDealDate = string.Empty;
            string strTransSeq = string.Empty;

            // The voucher's date as yyyyMMdd and its transseq are read before DeleteMaster runs,
            // so the integration call gets the values of the voucher as it stood. If no voucher
            // row is found, both stay empty.
            if (GVar.Db.DbUser == "dbuser01" || GVar.Db.DbUser == "dbuser02")
            {
                string strQuery = string.Format("SELECT * FROM accountbook_m WHERE midx={0}", GMod.ConvertToInt(rowMst["accountbook_code"]));
                DataRow rowAcnt = GVar.Db.GetDataRow(strQuery);
                if (rowAcnt != null)
                {
                    strDealDate = ((DateTime)rowAcnt["dealdate"]).ToString("yyyyMMdd");
                    strTransSeq = rowAcnt["transseq"].ToString();
                }
            }

            int iAccountMidx = (int)rowMst["accountbook_code"];
            AccountBookCreate cAcntBook = new AccountBookCreate(m_db);
            // If the voucher master cannot be deleted, the deal's state is left as it is.
            if (!cAcntBook.DeleteMaster(iAccountMidx))
                return false;

            // 회계처리가능으로 변경
            if (_isUpdateAcntState)
            {
                // Resetting to state 0 with a NULL key makes the deal acceptable to
                // CreateAccountbook again, which rejects any state above 0.
                StringBuilder strTemp = new StringBuilder();
                strTemp.AppendFormat("UPDATE {0} SET ", TABLE_NAME);

                strTemp.Append("acnt_stat = 0");
                strTemp.Append(", accountbook_code = NULL");
                strTemp.AppendFormat(", data_updater = {0}", GVar.LoginUser.UserCode);
                strTemp.AppendFormat(" WHERE midx = {0}", _saleMidx);

                m_db.ExecuteNonQuery(strTemp.ToString());
            }

            if (GVar.Db.DbUser == "dbuser01" || GVar.Db.DbUser == "dbuser02")
            {
                // The integration delete gets the voucher key as text along with the date and
                // sequence read above.
                m_ModAmaranth10.TransDEL(iAccountMidx.ToString(), strDealDate, strTransSeq);
            }
            return true;
        }
        /// <summary>
        /// 이미 거래처에 청구완료 되었던 데이터를 의료원에서 수정/삭제 방지
        /// </summary>
        /// <param name="_iMidx"></param>
        /// <returns></returns>
        public bool HanSaleUpdateOrDelYn(int _iMidx)
        {
            //1. 의료원 판매건이 아닌 경우 (HAN_ACCOUNTRECEIVABLE_W / R)
            if (m_bizMode != BizMode.SALE)
                return true;

            string sQuery = string.Empty;
            DataTable dtAccount = null;

            // A decide_state of 2 blocks editing and deleting. A missing row or an empty result
            // allows it.
            sQuery = "SELECT a.decide_state FROM sale_m AS a WHERE a.midx = " + _iMidx.ToString();
            dtAccount = GVar.Db.GetDataTable(sQuery, true, true);

            if (dtAccount == null)
                return true;
            if (dtAccount.Rows.Count == 0)
                return true;

            if (int.Parse(dtAccount.Rows[0]["decide_state"].ToString()) == 2)
                return false;

            return true;
        }

        /// <summary>
        /// Signup_ing 플래그 변경 가능 여부 조사.
        /// </summary>
        /// <param name="_midx"></param>
        /// <returns></returns>
        public bool IsValidChanged_SignupIng(string _midxs)
        {
            // Purchase masters are never locked by signup_ing, so BUY returns true at once.
            bool _return = false;

            if (m_bizMode == BizMode.BUY)
                return true;

            // Empty entries are dropped and the list joined again, so ",5,,7," becomes "5,7". An
            // empty result returns true.
            string[] temps = _midxs.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            _midxs = String.Join(",", temps);

            if (String.IsNullOrEmpty(_midxs))
                return true;

            // Any entry that is not an integer returns false. This also keeps the IN list limited
            // to numbers.
            foreach (string temp in temps)
            {
                int iTemp;
                if (!int.TryParse(temp, out iTemp))
                    return false;
            }

            // Counts the listed masters that have signup_ing = 1. A count of 0 returns true, and a
            // NULL result returns false.
            StringBuilder strBuilder = new StringBuilder();
            // 여기에 sql문을 적어주심됩니다. vvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvv
            strBuilder.Append("SELECT COUNT(*) AS cnt");
            strBuilder.Append(" FROM " + TABLE_NAME);
            strBuilder.Append(" WHERE");
            strBuilder.Append(" signup_ing = 1");
            strBuilder.Append(" AND midx in (" + _midxs + ")");
            // 여기에 sql문을 적어주심됩니다. ^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^

            string qyery = strBuilder.ToString();

            // 0 이 리턴되면 수정 가능.
            object rtn = m_db.ExecuteScalarObject(qyery);
            if (rtn == null || rtn == DBNull.Value)
                _return = false;
            else
                _return = ((GMod.ConvertToInt(rtn) == 0) == true);

            return _return;
        }

        /// <summary>
        /// Signup_ing 플래그 변경 가능 여부 조사.
        /// </summary>
        /// <param name="_midx"></param>
        /// <returns></returns>
        public bool IsValidChanged_SignupIng(int _midx)
        {
            // Passes a single key to the string overload as a one-item list.
            return IsValidChanged_SignupIng(_midx.ToString());
        }

        /// <summary>
        /// Signup_ing 플래그 변경 가능 여부 조사.
        /// </summary>
        /// <param name="_mstRow"></param>
        /// <returns></returns>
        public bool IsValidChanged_SignupIng(DataRow _mstRow)
        {
            // A null row returns true, the same as an empty list.
            if (_mstRow == null)
                return true;

            int midx = GMod.ConvertToInt(_mstRow[KeyField]);

            return IsValidChanged_SignupIng(midx);
        }

        /// <summary>
        /// Signup_ing 플래그 변경 가능 여부 조사.
        /// </summary>
        /// <param name="_midx"></param>
        /// <returns></returns>
        public bool IsValidChanged_SignupIng(IEnumerable<string> _midxs)
        {
            // A null or empty sequence returns true without querying.
            if (_midxs == null || _midxs.Count() == 0)
                return true;

            return IsValidChanged_SignupIng(string.Join(",", _midxs));
        }

        /// <summary>
        /// 매장코드 반환
        /// </summary>
        /// <param name="_midx"></param>
        /// <returns></returns>
        public int GetOcode(int _midx)
        {
            // -1 means no master row has this key. ocode is read from the full row.
            int returnValue = -1;

            string query = "SELECT *";
            query += " FROM " + TABLE_NAME;
            query += string.Format(" WHERE midx = {0}", _midx);

            DataRow _dr = m_db.GetDataRow(query);
            if (_dr != null)
            {
                returnValue = GMod.ConvertToInt(_dr["ocode"]);
            }

            return returnValue;
        }

        /// <summary>
        /// 매장코드 반환
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_bizMode"></param>
        /// <param name="_midx"></param>
        /// <returns></returns>
        public static int GetOcode(Database _db, BizMode _bizMode, int _midx)
        {
            // The static version chooses the table from the given BizMode through the same
            // TABLE_NAMES array, so it works without an instance.
            int returnValue = -1;

            string query = "SELECT *";
            query += " FROM " + TABLE_NAMES[(int)_bizMode];
            query += string.Format(" WHERE midx = {0}", _midx);

            DataRow _dr = _db.GetDataRow(query);
            if (_dr != null)
            {
                returnValue = GMod.ConvertToInt(_dr["ocode"]);
            }

            return returnValue;
        }
    }
}
