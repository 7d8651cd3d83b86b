/*
 * Wraps account_yearly_cust, which holds carried-forward balances keyed by year, department,
 * account code and customer code. Insert, update and delete build SQL text and keep the passed
 * DataRow in step after a successful write. DeleteYear removes a whole year for one department.
 * LoadDataTable reads a single row joined with its account and customer names.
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
    /// 거래처이월잔액
    /// MySQL - account_yearly_cust
    /// </summary>
    internal class AccountYearlyCustTable : DbObject.TableBase
    {
        const string TABLE_NAME = "account_yearly_cust";
        const string PKEY = "nidx";

        public AccountYearlyCustTable(Database _db)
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

            // yyyy, ocode and amt go through the numeric appender, and account_code and ac_ccode
            // through the text one; data_created is set by NOW().
            string strSql = "INSERT INTO account_yearly_cust (yyyy, ocode, account_code, ac_ccode, amt, data_created, data_creator, data_updater) VALUES ("; 
            StringBuilder stb = new StringBuilder();
            m_db.InsertAppendN(stb, _dtRow["yyyy"]);
            m_db.InsertAppendN(stb, _dtRow["ocode"]);
            m_db.InsertAppendA(stb, _dtRow["account_code"]);
            m_db.InsertAppendA(stb, _dtRow["ac_ccode"]);
            m_db.InsertAppendN(stb, _dtRow["amt"]);
            m_db.InsertAppendN(stb, "NOW()");
            m_db.InsertAppendN(stb, _dtRow["data_creator"]);
            m_db.InsertAppendN(stb, _dtRow["data_updater"]);
            stb.Append(')');
            strSql += stb.ToString();

            if (m_db.ExecuteNonQuery(strSql) <= 0)
                return false;


            // The generated nidx and local timestamps are put into the row instead of re-reading
            // it, and AcceptChanges then marks the row unchanged.
            int newPkey = m_db.GetLastInsertID();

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
            
            //거래처, 금액, 수정자, 수정시간 필드만을 수정
            string strSql = "UPDATE account_yearly_cust SET ";
            // yyyy, ocode and account_code are not updated, so changing them in the row has no
            // effect on the stored record.
            StringBuilder stb = new StringBuilder();
            m_db.UpdateAppendA(stb, _dtRow, "ac_ccode");
            m_db.UpdateAppendN(stb, _dtRow, "amt");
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

            // A non-numeric key becomes NULL, so no row matches and the failure message appears.
            // The check above calls the one-key IsValidDelete, not the three-key override below.
            string strSql = string.Format("DELETE FROM {0} WHERE nidx={1}", TableName, ToSqlNumber(_pkey));
            if (m_db.ExecuteNonQuery(strSql) <= 0)
            {
                MessageBox.Show(J3Main.Properties.Resources.MSG_DEL_FAIL);
                return false;
            }
            return true;
        }

        public int DeleteYear(int _year, int _ocode)
        {
            // Removes every balance for one year and department and returns the affected row
            // count, which is 0 when none existed.
            string strSql = string.Format("DELETE FROM {0} WHERE yyyy={1} AND ocode={2}", TableName, _year, _ocode);
            return m_db.ExecuteNonQuery(strSql);
        }

        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            //디폴트값 체크
            if (base.IsValidInput(_saveMode, _dtRow) == false)
                return false;

            // All four key columns are required; amt is not checked here.
            if (IsValidCaseRequired(Properties.Resources.Str06640, "yyyy", _dtRow) == false) return false; //년도
            if (IsValidCaseRequired(Properties.Resources.Str01333, "ocode", _dtRow) == false) return false; //부서코드
            if (IsValidCaseRequired(Properties.Resources.Str00742, "account_code", _dtRow) == false) return false; //계정과목코드
            if (IsValidCaseRequired(Properties.Resources.Str00634, "ac_ccode", _dtRow) == false) return false; //거래처코드

            return true;
        }


        /// <summary>
        /// The three-key delete check always allows the delete.
        /// </summary>
        public override bool IsValidDelete(string _pkey1, string _pkey2, string _pkey3)
        {
            return true;
        }

        public override DataRow GetNewRow(DataTable _dtTable)
        {
            DataRow newRow = base.GetNewRow(_dtTable);

            return newRow;
        }

        public bool LoadDataTable(out DataTable dataTable, string _code = "-1")
        {
            // Reads through GVar.Db rather than this instance's m_db. An empty result still
            // returns true; only a null table counts as failure. The default "-1" looks up nidx =
            // -1.
            dataTable = GVar.Db.GetDataTable(GetSelectQuery(_code), true, false);
            if (dataTable == null)
            {
                return false;
            }

            return true;
        }

        private string GetSelectQuery(string _code)
        {
            string strSqlSelect = string.Empty
                + "SELECT "
                + @" a.nidx, a.yyyy, a.ocode, a.account_code, a.ac_ccode, a.amt "
                + @", a.data_created, a.data_creator, a.data_updated, a.data_updater "
                + ", b.name AS account_name "
                + ", c.co_name AS ac_cname"
                + " FROM account_yearly_cust AS a"
                + " INNER JOIN accounts as b ON a.account_code = b.code"   //계정과목
                + " INNER JOIN account_cust as c ON a.ac_ccode = c.code"  //거래처
                + string.Format(" WHERE a.nidx = {0}", ToSqlNumber(_code));

            return strSqlSelect;
        }

        /// <summary>
        /// 숫자 키 값만 SQL 에 넣도록 변환한다.
        /// </summary>
        private static string ToSqlNumber(string _value)
        {
            // "15" yields 15, and a value that does not parse as a long yields NULL, which matches
            // no nidx.
            long number;
            return long.TryParse(_value, out number) ? number.ToString() : "NULL";
        }

    }
}
