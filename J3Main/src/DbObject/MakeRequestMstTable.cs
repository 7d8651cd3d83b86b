/*
 * Stores production-request masters (makerequest_m) and moves them through plan confirmation. On
 * insert, a request sequence numbered per day and per ocode, and the request number built from it,
 * are written into the row before the INSERT is built; the generated midx is read back afterwards.
 * Updates write one named column at a time. MakePlanConfirm and MakePlanConfirmCancel set or clear
 * the plan date, number, sequence, flag and charge user on an existing midx while assigning the
 * audit columns to themselves.
 */
using MjLib.DB;
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;

namespace J3Main.DbObject
{
    /// <summary>
    /// makerequest_m 생산요청 테이블
    /// </summary>
    internal class MakeRequestMstTable : TableBase
    {
        public const string TABLE_NAME = "makerequest_m";
        public const string TABLE_DET_NAME = "makerequest_d";
        public const string CODE_FIELD = "midx";

        public MakeRequestMstTable(Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD, true)
        {
        }

        /// <summary>
        /// Fills reqseq and reqnum in the row. InsertRow calls this only after validation, and
        /// validation requires reqdate and ocode, so both are present when cast.
        /// </summary>
        private void AssignDealNum(DataRow _dtRow)
        {
            int reqseq = 0;
            string reqnum = string.Empty;

            // reqdate must hold a DateTime and ocode a boxed int, or the casts throw.
            DateTime dtDealDate = (DateTime)_dtRow["reqdate"];
            int ocode = (int)_dtRow["ocode"];

            string where = string.Format("reqdate = '{0}'", dtDealDate.ToString("yyyy-MM-dd"));
            where += string.Format(" AND ocode = {0}", ocode);
            // The sequence counts within rows that share both reqdate and ocode, so two ocodes on
            // the same day each get their own run.
            reqseq = m_db.GetNextSeq(TABLE_NAME, "reqseq", where);

            _dtRow["reqseq"] = reqseq;

            // Example: reqseq 12 with data_creator 5 gives the reqdate as yyMMdd followed by 0012
            // and 05. A reqseq above 9999 simply makes the number longer.
            reqnum = dtDealDate.ToString("yyMMdd") + reqseq.ToString("D4") + string.Format("{0:D2}", _dtRow["data_creator"]);
            _dtRow["reqnum"] = reqnum;
        }

        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (_isCheckedValidity == false)
                if (this.IsValidInput(SaveMode.ADDNEW, _dtRow) == false)
                    return false;

            // 요청 번호 자동 부여
            this.AssignDealNum(_dtRow);

            // 쿼리 작성 및 실행
            string q;
            StringBuilder d = new StringBuilder();

            q = string.Empty;
            // The appends below follow this column order, including the reqseq and reqnum that
            // AssignDealNum just wrote into the row.
            q = string.Format(@"INSERT INTO {0} ( makemode, reqdate, reqseq, reqnum, ccode, ocode, charge_code, input_type, ord_code, remarks" +
                ",data_created, data_creator,data_updater) VALUES (", TABLE_NAME);

            m_db.InsertAppendN(d, _dtRow["makemode"]);
            m_db.InsertAppendD(d, _dtRow["reqdate"]);
            m_db.InsertAppendN(d, _dtRow["reqseq"]);
            m_db.InsertAppendA(d, _dtRow["reqnum"]);
            if (_dtRow["ccode"].ToString() != "0")
                m_db.InsertAppendN(d, _dtRow["ccode"]);
            else
                m_db.InsertAppendN(d, null);

            m_db.InsertAppendN(d, _dtRow["ocode"]);
            m_db.InsertAppendN(d, _dtRow["charge_code"]);
            m_db.InsertAppendN(d, _dtRow["input_type"]);

            // An empty ord_code is written as the SQL literal NULL through the N helper, not as an
            // empty value.
            if (string.IsNullOrEmpty(_dtRow["ord_code"].ToString()))
                m_db.InsertAppendN(d, "NULL");
            else
                m_db.InsertAppendN(d, _dtRow["ord_code"]);

            m_db.InsertAppendA(d, _dtRow["remarks"]);
            m_db.InsertAppendN(d, "NOW()");
            m_db.InsertAppendN(d, _dtRow["data_creator"]);
            m_db.InsertAppendN(d, _dtRow["data_updater"]);
            d.Append(")");

            q += d.ToString();

            if (m_db.ExecuteNonQuery(q) <= 0)
                return false;

            // 자동 생성된 숫자 키 반환
            int key = m_db.GetLastInsertID();
            _dtRow[KeyField] = key;
            DateTime Now = DateTime.Now;
            _dtRow["data_created"] = Now;
            _dtRow["data_updated"] = Now;
            _dtRow.AcceptChanges();

            return true;
        }

        public bool UpdateRow(DataRow _dtRow, string _fieldName)
        {
            if (this.IsValidInput(SaveMode.EDIT, _dtRow) == false)
                return false;

            // 쿼리 작성 및 실행
            string q;
            StringBuilder d = new StringBuilder();

            q = string.Format("UPDATE {0} SET ", TABLE_NAME);
            // Each case picks how the single column is appended: reqdate as a date, the listed
            // numeric fields with the N helper, data_updated as NOW(), and any other name with the
            // A helper.
            switch (_fieldName)
            {
                case "reqdate":
                    m_db.UpdateAppendD(d, _dtRow, _fieldName);
                    break;
                case "makemode":
                case "reqseq":
                case "route":
                case "ccode":
                    // The condition affects only ccode. makemode, reqseq and route are always
                    // written from the row, while a ccode of "0" is written as null.
                    if (_fieldName != "ccode" || _dtRow["ccode"].ToString() != "0")
                        m_db.UpdateAppendN(d, _dtRow, _fieldName);
                    else
                        m_db.UpdateAppendN(d, "ccode", null);
                    break;
                case "ocode":
                case "charge_code":
                case "input_type":
                case "confirm_yn":
                case "confirm_date":
                case "ord_code":
                    m_db.UpdateAppendN(d, _dtRow, _fieldName);
                    break;
                case "data_updated":
                    m_db.UpdateAppendN(d, "data_updated", "NOW()");
                    break;
                default:
                    m_db.UpdateAppendA(d, _dtRow, _fieldName);
                    break;
            }
            m_db.UpdateAppendN(d, _dtRow, "data_updater");
            d.AppendFormat(" WHERE {0}={1}", KeyField, _dtRow[KeyField]);

            q += d.ToString();

            if (m_db.ExecuteNonQuery(q) <= 0)
                return false;

            if (_fieldName != "data_updated")
                _dtRow["data_updated"] = DateTime.Now;
            _dtRow.AcceptChanges();
            return true;
        }
        
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            if (_isCheckedValidity == false)
                if (this.IsValidDelete(_code) == false)
                    return false;

            if (m_db.ExecuteDeleteN(TableName, KeyField, _code) <= 0)
            {
                MessageBox.Show(J3Main.Properties.Resources.MSG_DEL_FAIL);
                return false;
            }

            return true;
        }

        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (base.IsValidInput(_saveMode, _dtRow) == false)
                return false;

            // reqdate and ocode are required, and remarks is capped at 100 characters; here the
            // remarks label is a literal string, not a resource.
            if (IsValidCaseRequired(J3Main.Properties.Resources.Str08160, "reqdate", _dtRow) == false)
                return false;

            if (IsValidCaseRequired(J3Main.Properties.Resources.Str01333, "ocode", _dtRow) == false)
                return false;            

            if (IsValidCaseMaxLength("특이사항", "remarks", _dtRow, 100) == false)
                return false;

            return true;
        }

        public override bool IsValidDelete(string _code)
        {
            if (base.IsValidDelete(_code) == false)
                return false;

            return true;
        }

        public override DataRow GetNewRow(DataTable _dtTable)
        {
            return base.GetNewRow(_dtTable);
        }

        // 빈 마스터 삭제
        public void DeleteEmptyMaster(int _midx)
        {
            // Removes the master only when no makerequest_d row still has its midx; otherwise
            // nothing happens, and the result is not checked.
            string q = string.Format("DELETE a FROM {0} AS a" +
            " WHERE a.midx = {1}" +
            " AND NOT EXISTS (SELECT 1 FROM {2} AS b WHERE a.midx = b.midx)", TABLE_NAME, _midx, TABLE_DET_NAME);
            m_db.ExecuteNonQuery(q);
        }

        /// <summary>
        /// 생산계획 확정
        /// </summary>
        /// <param name="_nRow">생산계획 요청 행</param>
        public bool MakePlanConfirm(DataRow _nRow)
        {
            bool ret = false;
            string q = string.Empty;

            int makeseq = 0;
            string makenum = string.Empty;

            // The plan date and number come from the current local time, not from reqdate.
            DateTime now = DateTime.Now;
            string where = string.Format("makedate = '{0}'", now.ToString("yyyy-MM-dd"));
            where += string.Format(" AND ocode = {0}", int.Parse(_nRow["ocode"].ToString()));
            // makeseq counts within today's makedate and the request's ocode, which is parsed from
            // its string form.
            makeseq = m_db.GetNextSeq(TABLE_NAME, "makeseq", where);

            // Example: makeseq 3 with login user code 12 gives today's yyMMdd followed by 0003 and
            // 12.
            makenum = now.ToString("yyMMdd") + makeseq.ToString("D4") + string.Format("{0:D2}", GVar.LoginUser.UserCode);

            q = "UPDATE makerequest_m AS a SET";
            q += " a.makedate = '" + now.ToString("yyyy-MM-dd") + "'";
            q += " , a.makenum = '" + makenum + "'";
            q += " , a.makeseq = " + makeseq.ToString();
            // makefrim_yn is set to 1 and make_charge_code to the logged-in user;
            // MakePlanConfirmCancel sets them back to 0 and null.
            q += " , a.makefrim_yn = 1";
            q += " , a.make_charge_code = " + GVar.LoginUser.UserCode.ToString();
            // Assigning data_updated and data_updater to themselves leaves them unchanged. In
            // MySQL an explicit assignment like this also stops an ON UPDATE timestamp column from
            // being restamped.
            q += " , a.data_updated = a.data_updated";
            q += " , a.data_updater = a.data_updater";
            q += " WHERE";
            q += " a.midx = " + _nRow[CODE_FIELD].ToString();

            // Returns true only when the UPDATE affected a row. The DataRow passed in does not
            // receive the new values.
            if (GVar.Db.ExecuteNonQuery(q) > 0)
                ret = true;

            return ret;
        }

        /// <summary>
        /// 생산계획 확정 취소
        /// </summary>
        /// <param name="_nRow">생산계획 요청 행</param>
        public bool MakePlanConfirmCancel(DataRow _nRow)
        {
            bool ret = false;
            string q = string.Empty;

            // Reverses MakePlanConfirm: makedate and make_charge_code become null, makenum empty,
            // and makeseq and makefrim_yn 0, with the audit columns again assigned to themselves.
            q = "UPDATE makerequest_m AS a SET";
            q += " a.makedate = null";
            q += " , a.makenum = ''";
            q += " , a.makeseq = 0";
            q += " , a.makefrim_yn = 0";
            q += " , a.make_charge_code = null";
            q += " , a.data_updated = a.data_updated";
            q += " , a.data_updater = a.data_updater";
            q += " WHERE";
            q += " a.midx = " + _nRow[CODE_FIELD].ToString();

            if (GVar.Db.ExecuteNonQuery(q) > 0)
                ret = true;

            return ret;
        }
    }
}
