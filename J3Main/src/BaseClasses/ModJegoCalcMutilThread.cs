/*
 * Applies a batch of stock rows to the stock_begin table over a connection owned by this instance,
 * and is built to run as a thread-pool work item. The constructor keeps a private copy of the rows
 * and the event to signal. ThreadPoolCallback runs Calculate, stores the outcome in m_bSuccYn and
 * then sets the event so a waiting caller can read the result. Calculate opens the connection,
 * walks the rows and closes it again. Each row with a nonzero qty either inserts a new stock_begin
 * record for its code key or adds the signed qty to the existing one.
 */
using System;
using System.Data;
using System.Windows.Controls;
using System.Threading;
using MjLib.DB;

namespace J3Main.BaseClasses
{
    public class ModJegoCalcMutilThread
    {
        #region 클래스 전역 변수 ===================================================================
        /// <summary>
        /// Written on the worker thread, so read it only after the done event has been set.
        /// </summary>
        public bool m_bSuccYn
        {
            get
            {
                return _bSuccYn;
            }
        }
        private bool _bSuccYn;

        /// <summary>
        /// Each instance holds its own connection, so workers running side by side do not share
        /// one.
        /// </summary>
        private MjLib.DB.Database m_db = new MjLib.DB.DbMySQL();
        private DataTable m_dtTable;

        private ManualResetEvent _doneEvent;
        #endregion

        public ModJegoCalcMutilThread(DataTable _dtTable, ManualResetEvent doneEvent)
        {
            // The worker walks its own copy, so later changes to the caller's table do not affect
            // this run.
            this.m_dtTable = _dtTable.Copy();

            this._doneEvent = doneEvent;
        }

        /// <summary>
        /// threadContext must be a boxed int. Any other value makes the cast throw and the run
        /// report failure.
        /// </summary>
        public void ThreadPoolCallback(Object threadContext)
        {
            try
            {
                int threadIndex = (int)threadContext;

                this._bSuccYn = this.Calculate();
            }
            catch (System.Exception)
            {
                this._bSuccYn = false;
            }
            finally
            {
                // Set in finally so a waiting caller is released even when Calculate throws.
                _doneEvent.Set();
            }
        }

        public bool Calculate()
        {

            // If the connection cannot be opened, no rows are processed and the run reports false.
            if (!DB_Open())
                return false;

            // If this throws, DB_Close is not reached and the exception is caught in
            // ThreadPoolCallback, which records false.
            bool bResult = StockClearPartCalc();

            DB_Close();

            return bResult;
        }

        private bool DB_Open()
        {
            // An empty setting falls back to a built-in value, and either value is AES-128
            // decrypted with GVar.CRYPT_KEY before use.
            string strPWD = J3Main.Properties.Settings.Default.DB_PASSWD;
            if (strPWD == string.Empty)
                strPWD = "ENCRYPTED_DB_PASSWORD_PLACEHOLDER";

            strPWD = MjLib.Crypto.DecryptAES128(strPWD, GVar.CRYPT_KEY);

            // Logs in as the registered ID with "_cal" appended. A command timeout of 0 removes
            // the time limit on each statement.
            if (!m_db.OpenDB(GVar.License.RegisterDbIp,
                             GVar.License.RegisterDbName,
                             GVar.License.RegisterID + "_cal",
                             strPWD,
                             ";allow user variables=true;CharSet=utf8;default command timeout=0;"))
                return false;

            return true;
        }

        private void DB_Close()
        {
            try
            {
                // Errors on close are swallowed, so closing cannot change the result Calculate
                // returns.
                m_db.CloseDB(true);
            }
            catch (System.Exception ex)
            {
            }
        }

        #region 마감 설정 ==========================================================================
        private bool StockClearPartCalc()    //기초재고잔을 생성하기 위함
        {
            string strSql = string.Empty;
            foreach (DataRow dtRow in m_dtTable.Rows)
            {
                // Rows whose qty is zero are skipped entirely, with neither an insert nor an
                // update.
                if (double.Parse(dtRow["qty"].ToString()) != 0)
                {
                    string strWhere = string.Empty;
                    // The key is pcode, ocode and scode, plus rcode and rccode when the WMS add-on
                    // is enabled, each converted to an int before being written into the text.
                    strWhere = "pcode = " + Convert.ToInt32(dtRow["pcode"]).ToString();
                    strWhere += " AND ocode = " + Convert.ToInt32(dtRow["ocode"]).ToString();
                    strWhere += " AND scode = " + Convert.ToInt32(dtRow["scode"]).ToString();
                    if (GVar.ConfigDB.AddonWms)
                    {
                        strWhere += " AND rcode = " + Convert.ToInt32(dtRow["rcode"]).ToString();
                        strWhere += " AND rccode = " + Convert.ToInt32(dtRow["rccode"]).ToString();
                    }

                    strSql = "";
                    // A count of zero matching rows selects the INSERT branch, and any other count
                    // selects the UPDATE branch.
                    long lngCount = m_db.GetRowCount("stock_begin", strWhere, false);
                    if (lngCount == 0)
                    {
                        // A new record gets yyyymm 0 and empty remarks, uses NOW() for both
                        // timestamps, and records the logged-in user as creator and updater.
                        strSql += "INSERT INTO stock_begin (yyyymm, pcode, ocode, scode";
                        if (GVar.ConfigDB.AddonWms)
                        {
                            strSql += ", rcode, rccode";
                        }
                        strSql += ", qty, price, remarks, data_created, data_creator, data_updated, data_updater)";
                        strSql += " VALUES (0, ";
                        strSql += Convert.ToInt32(dtRow["pcode"]).ToString()  + ", ";
                        strSql += Convert.ToInt32(dtRow["ocode"]).ToString()  + ", ";
                        strSql += Convert.ToInt32(dtRow["scode"]).ToString()  + ", ";
                        if (GVar.ConfigDB.AddonWms)
                        {
                            strSql += Convert.ToInt32(dtRow["rcode"]).ToString()  + ", ";
                            strSql += Convert.ToInt32(dtRow["rccode"]).ToString() + ", ";
                        }
                        strSql += Convert.ToDouble(dtRow["qty"]).ToString() + ", ";
                        strSql += Convert.ToDouble(dtRow["price"]).ToString()  + ", ";
                        strSql += "'', ";
                        strSql += "NOW(), ";
                        strSql += GVar.LoginUser.UserCode.ToString() + ", ";
                        strSql += "NOW(), ";
                        strSql += GVar.LoginUser.UserCode.ToString() + ")";
                    }
                    else
                    {
                        strSql += "UPDATE stock_begin SET ";
                        // Either branch adds the signed qty. For example, qty 5 gives "qty = qty +
                        // 5" and qty -3 gives "qty = qty - 3".
                        if (Convert.ToDouble(dtRow["qty"]) > 0)
                            strSql += "qty = qty + " + Convert.ToDouble(dtRow["qty"]).ToString();
                        else
                            strSql += "qty = qty - " + Math.Abs(Convert.ToDouble(dtRow["qty"])).ToString();
                        strSql += " WHERE pcode = " + Convert.ToInt32(dtRow["pcode"]).ToString();
                        strSql += " AND ocode = " + Convert.ToInt32(dtRow["ocode"]).ToString();
                        strSql += " AND scode = " + Convert.ToInt32(dtRow["scode"]).ToString();
                        if (GVar.ConfigDB.AddonWms)
                        {
                            strSql += " AND rcode = " + Convert.ToInt32(dtRow["rcode"]).ToString();
                            strSql += " AND rccode = " + Convert.ToInt32(dtRow["rccode"]).ToString();
                        }

                    }

                    
                    // Each row's statement runs on its own, and its outcome is not checked here.
                    m_db.ExecuteNonQuerySilent(strSql);
                }
            }
            #endregion
            // Returns true once the loop ends, whatever the individual statements did.
            return true;
        }
    }
}
