/*
 * Keeps one row in customer_lock per customer and lock mode, holding the owner's user id, a random
 * token and the time the lock was taken or last refreshed. LockAcqurie reads that row and then
 * does one of four things: inserts a new row, returns the token the same user already holds, takes
 * over a row older than the configured timeout, or fails with null. The token it returns is the
 * one RefreshLock and ReleaseLock must be given later. Every statement filters on the lock mode
 * fixed at construction, and the generic row methods write nothing.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using MjLib.DB;

namespace J3Main.DbObject
{
    class CustomerLockTable : TableBase
    {
        private const string TABLE_NAME = "customer_lock";

        // KEY
        private const string CODE_FIELD1 = "ccode";
        private const string CODE_FIELD2 = "lock_type";

        /// <summary>
        /// Set once by the constructor. Its integer value goes into every lock_type filter, so
        /// locks of different modes on the same customer are independent of each other.
        /// </summary>
        private LockMode m_LockMode;

        /// <summary>
        /// Read from the configuration once per instance, in minutes. With a setting of 10, a lock
        /// stamped more than 10 minutes ago can be taken over by another user.
        /// </summary>
        private readonly TimeSpan LockTimeout = TimeSpan.FromMinutes(GVar.ConfigDB.OptCustLockTime);

        // 생성자 (TableName, KeyFieldName, IsIdentityKey)
        public CustomerLockTable(Database _db, LockMode _LockMode)
            : base(_db, TABLE_NAME, CODE_FIELD1, true, CODE_FIELD2, true)
        {
            this.m_LockMode = _LockMode;
        }

        // INSERT
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // This and the other two generic row methods report success without touching the
            // database; lock rows change only through the lock methods below.
            return true;
        }

        // UPDATE
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            return true;
        }

        // DELETE
        public override bool DeleteRow(string _nidx, bool _isCheckedValidity = false)
        {
            return true;
        }

        /// <summary>
        /// 고객 LOCK 획득
        /// </summary>
        /// <param name="_iCcode"></param>
        /// <param name="_iUserId"></param>
        /// <returns></returns>
        public string LockAcqurie(int _iCcode, int _iUserId)
        {
            string sQry = string.Empty;

            string sUuid = System.Guid.NewGuid().ToString();

            DataTable dtTable = null;
            // 우선 LOCK 되어 있는지 가져온다.

            sQry = "SELECT";
            sQry += " a.ccode, a.lock_type, a.lockuserid, a.lockuuid, a.locktime";
            sQry += " FROM customer_lock AS a";
            sQry += " WHERE";
            sQry += " a.ccode = " + _iCcode.ToString();
            sQry += " AND a.lock_type = " + ((int)this.m_LockMode).ToString();

            dtTable = m_db.GetDataTable(sQry, true, true);

            if (dtTable == null)
            {
                return null;
            }

            // No row exists for this customer and mode, so the lock is free. A row is inserted
            // with the new token and NOW(), and the token is returned only if a row was actually
            // inserted.
            if (dtTable.Rows.Count == 0)
            {
                // 데이터가 없다면..
                System.Text.StringBuilder sbQry = new StringBuilder();

                // The values must be appended in the same order as this column list; the prefix
                // and the value builder are joined just before execution.
                sQry = "INSERT INTO customer_lock (ccode, lock_type, lockuserid, lockuuid, locktime) VALUES (";
                m_db.InsertAppendN(sbQry, _iCcode);
                m_db.InsertAppendN(sbQry, (int)this.m_LockMode);
                m_db.InsertAppendN(sbQry, _iUserId);
                m_db.InsertAppendA(sbQry, sUuid);
                m_db.InsertAppendN(sbQry, "NOW()");
                sbQry.Append(")");
                sQry += sbQry.ToString();

                if (m_db.ExecuteNonQuerySilent(sQry) > 0)
                {
                    return sUuid;
                }

                return null;
            }

            DataRow dr = dtTable.Rows[0];

            DateTime dtLockTime = Convert.ToDateTime(dr["locktime"]);
            string sLockUuid = dr["lockuuid"].ToString();

            // When the same user asks again, the stored token comes back even if the lock has
            // expired, and the stored time is not restamped.
            if (int.Parse(dr["lockuserid"].ToString()) == _iUserId)
            {
                return sLockUuid;
            }

            // 만료 일시 검사
            if ((DateTime.Now - dtLockTime) > this.LockTimeout)
            {
                // UPDATE
                System.Text.StringBuilder sbQry = new StringBuilder();

                // Reached only when another user's lock is older than LockTimeout, measured with
                // the local clock against the stored locktime. For example, with locktime 10:00,
                // now 10:12 and a 10-minute timeout, 12 > 10, so the row is rewritten with this
                // user, the new token and NOW().
                sQry = string.Format("UPDATE {0} SET ", TABLE_NAME);
                m_db.UpdateAppendA(sbQry, "lockuuid", sUuid);
                m_db.UpdateAppendA(sbQry, "lockuserid", _iUserId);
                m_db.UpdateAppendN(sbQry, "locktime", "NOW()");

                // The WHERE also matches the token read earlier, so if another caller replaced the
                // lock after that read, no row changes and null is returned.
                sbQry.AppendFormat(
                    " WHERE {0} = {1} AND {2} = '{3}' AND {4} = {5}",
                    CODE_FIELD1, _iCcode, "lockuuid", EscapeSql(sLockUuid), CODE_FIELD2, (int)this.m_LockMode);

                sQry += sbQry.ToString();

                if (m_db.ExecuteNonQuerySilent(sQry) > 0)
                {
                    return sUuid;
                }
                else
                {
                    return null;
                }
            }
            else
            {
                // The lock is held by another user and has not expired, so acquisition fails.
                return null;
            }
        }

        /// <summary>
        /// 고객 LOCK 갱신
        /// </summary>
        /// <param name="_iCcode"></param>
        /// <param name="_sUuid"></param>
        /// <returns></returns>
        public bool RefreshLock(int _iCcode, string _sUuid)
        {
            string sQry = string.Empty;

            // UPDATE
            System.Text.StringBuilder sbQry = new StringBuilder();

            // Only the time is restamped, and only on the row still carrying this token. After a
            // release or a takeover the token no longer matches, no row changes and false is
            // returned.
            sQry = string.Format("UPDATE {0} SET ", TABLE_NAME);
            m_db.UpdateAppendN(sbQry, "locktime", "NOW()");

            sbQry.AppendFormat(
                " WHERE {0} = {1} AND {2} = '{3}' AND {4} = {5}",
                CODE_FIELD1, _iCcode, "lockuuid", EscapeSql(_sUuid), CODE_FIELD2, (int)this.m_LockMode);

            sQry += sbQry.ToString();

            if (m_db.ExecuteNonQuerySilent(sQry) <= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 고객 LOCK 해제
        /// </summary>
        /// <param name="_iCcode"></param>
        /// <param name="_sUuid"></param>
        public void ReleaseLock(int _iCcode, string _sUuid)
        {
            string sQry = string.Empty;

            sQry = "DELETE FROM customer_lock";
            sQry += " WHERE";
            sQry += " ccode = " + _iCcode.ToString();
            // Matching on the token means a caller whose lock was taken over deletes nothing. The
            // affected-row count is ignored, so the caller gets no result back.
            sQry += " AND lockuuid = '" + EscapeSql(_sUuid) + "'";
            sQry += " AND lock_type = " + ((int)this.m_LockMode).ToString();

            m_db.ExecuteNonQuerySilent(sQry);
        }

        /// <summary>
        /// SQL 문자열 값 이스케이프
        /// </summary>
        /// <param name="_value"></param>
        /// <returns></returns>
        private static string EscapeSql(object _value)
        {
            string sValue = Convert.ToString(_value);

            if (string.IsNullOrEmpty(sValue))
            {
                return string.Empty;
            }

            // Convert.ToString gives an empty string for null, and that empty string is returned
            // as is. Otherwise each backslash and each single quote is doubled, so a'b\c becomes
            // a''b\\c.
            return sValue.Replace("\\", "\\\\").Replace("'", "''");
        }
    }
}
