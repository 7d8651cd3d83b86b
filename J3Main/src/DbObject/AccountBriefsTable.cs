/*
 * Wraps the account_briefs table, which stores numbered brief texts per account code and slip
 * type. The instance methods build INSERT, UPDATE and DELETE statements as text. They validate
 * first unless the caller says validation already ran, and they keep the passed DataRow in step
 * with what was written. Static helpers look a brief up either by key or by account, slip type and
 * number. DataFind connects the table to a find window, using nidx as the code and brief as the
 * name.
 */
using System;
using System.Windows;
using System.Data;
using System.Text;
using MjLib.DB;
using J3Main.BaseClasses;

namespace J3Main.DbObject
{
    /// <summary>
    /// 계정과목Brief정보 테이블 Interface
    /// MySQL - account_briefs
    /// </summary>
    internal class AccountBriefsTable : DbObject.TableBase
    {
        const string TABLE_NAME = "account_briefs";
        const string PKEY = "nidx";

        public AccountBriefsTable(Database _db)
            : base(_db, TABLE_NAME, PKEY, true)
        {
        }

        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (_isCheckedValidity == false)
            {
                if (this.IsValidInput(SaveMode.ADDNEW, _dtRow) == false)
                    return false;
            }

            // data_created is set by NOW() inside the statement rather than from the row.
            string strSql = "INSERT INTO " + TABLE_NAME + " (account_code, slip_type, seq, brief, data_created, data_creator, data_updater) VALUES ("; 
            StringBuilder stb = new StringBuilder();
            m_db.InsertAppendA(stb, _dtRow["account_code"]);
            m_db.InsertAppendN(stb, _dtRow["slip_type"]);
            m_db.InsertAppendN(stb, _dtRow["seq"]);
            m_db.InsertAppendA(stb, _dtRow["brief"]);
            m_db.InsertAppendN(stb, "NOW()");
            m_db.InsertAppendN(stb, _dtRow["data_creator"]);
            m_db.InsertAppendN(stb, _dtRow["data_updater"]);
            stb.Append(')');
            strSql += stb.ToString();

            if (m_db.ExecuteNonQuery(strSql) <= 0)
                return false;


            // The new nidx is written back and the timestamps are set from the local clock instead
            // of re-reading the row, so they can differ slightly from the stored values.
            // AcceptChanges then marks the row unchanged.
            int newPkey = m_db.GetLastInsertID();

            //Insert 후에 해당 데이타를 다시 조회하지 않고, 현재 dataRow 몇개의 필드만 추가하여 동일시키도록 조정.
             _dtRow[this.KeyField] = newPkey;

            DateTime now = DateTime.Now;
            _dtRow["data_created"] = now;
            _dtRow["data_updated"] = now;
            _dtRow.AcceptChanges();

            return true;
        }

        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (_isCheckedValidity == false)
            {
                if (this.IsValidInput(SaveMode.EDIT, _dtRow) == false)
                    return false;
            }
            
            //문구, 수정자 필드만을 수정
            string strSql = "UPDATE " + TABLE_NAME + " SET ";
            // Only brief and data_updater are sent, so changes to account_code, slip_type or seq
            // in the row are not saved by this method.
            StringBuilder stb = new StringBuilder();
            m_db.UpdateAppendA(stb, _dtRow, "brief");
            m_db.UpdateAppendN(stb, _dtRow, "data_updater");
            stb.AppendFormat(" WHERE nidx={0}", _dtRow[this.KeyField]);
            strSql += stb.ToString();

            if (m_db.ExecuteNonQuery(strSql) <= 0)
                return false;

            _dtRow["data_updated"] = DateTime.Now;
            _dtRow.AcceptChanges();
            return true;
        }

        public override bool DeleteRow(string _pkey, bool _isCheckedValidity = false)
        {
            if (_isCheckedValidity == false)
            {
                if (this.IsValidDelete(_pkey) == false) return false;
            }

            // ToSqlNumber turns a non-numeric key into NULL. For "abc" the statement becomes
            // nidx=NULL, which matches nothing, so the failure message is shown.
            string strSql = string.Format("DELETE FROM {0} WHERE nidx={1}", TableName, ToSqlNumber(_pkey));
            if (m_db.ExecuteNonQuery(strSql) <= 0)
            {
                MessageBox.Show(J3Main.Properties.Resources.MSG_DEL_FAIL);
                return false;
            }
            return true;
        }

        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            //디폴트값 체크
            if (base.IsValidInput(_saveMode, _dtRow) == false)
                return false;

            if (IsValidCaseRequired(Properties.Resources.Str00742, "account_code", _dtRow) == false) return false; //계정과목코드
            // seq must lie in 1..99 and brief may be at most 100 characters; checking stops at the
            // first failure.
            if (IsValidCaseRange(Properties.Resources.Str01149, "seq", _dtRow, 1, 99) == false) return false; //seq
            if (IsValidCaseMaxLength(Properties.Resources.Str00713, "brief", _dtRow, 100) == false) return false; //문구
            return true;
        }

        public override bool IsValidDelete(string _code)
        {
            //디폴트값 체크 및 _code 속성값 반환
            if (base.IsValidDelete(_code) == false)
                return false;

            //시스템으로 등록된(변경불가능)한 레코드인지 확인
            string strSql = string.Format("select is_fixed from {0} where nidx = {1}", TABLE_NAME, ToSqlNumber(_code));
            // A row whose is_fixed value converts to true is refused, with a SYSTEM_DATA error
            // recorded against the key field.
            if (Convert.ToBoolean(m_db.ExecuteScalar(strSql, false)))
            {
                LastInvalidErrCode = TableBase.InvalidErrorType.SYSTEM_DATA;
                LastInvalidErrMessage = J3Main.Properties.Resources.MSG_DONT_DEL_DEF_DATA;
                LastInvalidErrField = KeyField;
                return false;
            }

            return true;
        }

        public override DataRow GetNewRow(DataTable _dtTable)
        {
            DataRow newRow = base.GetNewRow(_dtTable);

            //신규인 경우
            newRow["seq"] = DBNull.Value;
            
            return newRow;
        }

        public static string GetName(string _code, Database _db)
        {
            string strSql = string.Format("select brief from {0} where nidx = {1}", TABLE_NAME, ToSqlNumber(_code));
            return _db.ExecuteScalar(strSql, false);
        }

        public static string GetBriefCont(string _accountCode, sbyte _briefType, sbyte _briefNo, Database _db)
        {
            // The account code goes into a quoted literal, so backslashes and single quotes are
            // doubled (O'K becomes O''K) and null becomes empty. The other values are numeric
            // types and are formatted directly.
            string safeAccountCode = (_accountCode ?? string.Empty).Replace("\\", "\\\\").Replace("'", "''");
            string strSql = string.Format("SELECT brief FROM {0} WHERE account_code = '{1}' AND slip_type = {2} AND seq = {3}",
                TABLE_NAME, safeAccountCode, _briefType, _briefNo);
            return _db.ExecuteScalar(strSql, false);
        }

        public static string GetBriefCont(string _accountCode, AccountBookType _acntSlipType, sbyte _briefNo, Database _db)
        {
            sbyte briefType = GetBriefTypeByAcntType(_acntSlipType);
            return GetBriefCont(_accountCode, briefType, _briefNo, _db);
        }

        /// <summary>
        /// 계정과목 작성시 사용되는 AccountBook 의 Type 을 이용하여 AccountBrief 의 Type 으로 변환한다.
        /// </summary>
        /// <param name="_acntSlipType"></param>
        /// <returns></returns>
        public static sbyte GetBriefTypeByAcntType(AccountBookType _acntSlipType)
        {
            // PaymentVoucher and DepositSlip map to brief type 0; every other slip type maps to 1.
            return (sbyte)((_acntSlipType == AccountBookType.PaymentVoucher || _acntSlipType == AccountBookType.DepositSlip) ? 0 : 1);
        }

        /// <summary>
        /// 숫자 키 값만 SQL 에 넣도록 변환한다.
        /// </summary>
        private static string ToSqlNumber(string _value)
        {
            long number;
            // Only a value that parses as a long is emitted: "42" gives 42, and anything else
            // gives NULL.
            return long.TryParse(_value, out number) ? number.ToString() : "NULL";
        }

        internal class DataFind : J3Main.BaseClasses.IFindBox
        {
            #region IFindBox 멤버

            public Window GetFindWindow(object _parms) 
            {
                return new J3Main.AcntBriefsFindWindow(_parms);
            }

            public BaseClasses.FindWindowParamsBase GetFindParams() 
            {
                return new AcntBriefsFindWindow.Params(string.Empty);
            }

            /// <summary>
            /// The selected row gives nidx as the code and brief as the name. This matches
            /// GetNameByCode, which looks the name up by nidx.
            /// </summary>
            public void SetFindedData(out string _code, out string _name, DataRow _dtRow) 
            {
                _code = _dtRow[PKEY].ToString();
                _name = _dtRow["brief"].ToString();
            }

            public string GetNameByCode(string _code, Database _db) 
            {
                return AccountBriefsTable.GetName(_code, _db);
            }

            #endregion
        }

    }
}
