/*
 * Runs one POS database job on a thread-pool thread and reports the outcome through a
 * ManualResetEvent. The constructor stores the job type, the rows and the options.
 * ThreadPoolCallback then picks the job: type 0 updates close keys, receivables and accounts, type
 * 1 inserts each row, and type 2 deletes the rows marked as succeeded and logs them. Each job
 * opens its own MySQL connection in m_db, works through it and closes it. m_bSuccYn is written
 * before the event is set, so a waiting thread should read it only after the wait returns.
 */
using System;
using System.Data;
using System.Threading;
using J3Main.DbObject;
using MjLib.DB;

namespace J3Main.BaseClasses
{
    public class ModPosCashPayMutilThread
    {
        /// <summary>
        /// Any value other than 0, 1 or 2 runs no job; m_bSuccYn stays false and the done event is
        /// still set.
        /// </summary>
        int m_iType;
        bool _bSuccYn;
        public bool m_bSuccYn
        {
            get { return _bSuccYn; }
        }

        DataTable m_dtTable;
        private ManualResetEvent _doneEvent;

        int m_iCCode;
        int m_iOcode;
        bool m_bAcnt_Stat;
        int m_iAcnt_Stat;
        string m_sDateDate;
        bool m_bPointUse;
        bool m_bTableInsert; // Mast 테이블 업데이트
        bool m_bAutoYn;
        BizMode m_BizMode;

        /// <summary>
        /// DB_Open creates this again for each job, and every table object in that job uses it, so
        /// instances run on separate threads do not share a connection.
        /// </summary>
        Database m_db;

        // Constructor.
        public ModPosCashPayMutilThread(int _iType, DataTable _dtTable, ManualResetEvent doneEvent, int _iCcode = -1, int _iOcode = -1, bool _bAcnt_Stat = false, int _iAcnt_Stat = -1, string _sDateDate = "", bool _bPointUse = false, bool _bTableInsert = false, BizMode _BizMode = BizMode.SALE, bool _bAutoYn = false)
        {
            m_iType = _iType;
            m_dtTable = _dtTable;
            m_iCCode = _iCcode;
            m_iOcode = _iOcode;
            m_bAcnt_Stat = _bAcnt_Stat;
            m_iAcnt_Stat = _iAcnt_Stat;
            m_sDateDate = _sDateDate;
            m_bPointUse = _bPointUse;
            m_bTableInsert = _bTableInsert;
            m_BizMode = _BizMode;
            m_bAutoYn = _bAutoYn;

            this._doneEvent = doneEvent;
        }

        public void ThreadPoolCallback(Object threadContext)
        {
            int threadIndex = (int)threadContext;


            try
            {
                if (m_iType == 0)
                {
                    _bSuccYn = PosAtferUpdate_Mast();
                }
                else if (m_iType == 1)
                {
                    _bSuccYn = PosInsertProd_Mast();
                }
                else if (m_iType == 2)
                {
                    _bSuccYn = PosDelProd_Mast();
                }
            }
            finally
            {
                // Set also when the chosen job throws, so a thread waiting on this event is
                // released and reads m_bSuccYn as false.
                this._doneEvent.Set();
            }

        }

        public bool PosAtferUpdate_Mast()
        {
            // DB Open
            if (DB_Open() == false)
            {
                return false;
            }

            bool bTempYn = PosAtferUpdate_Det();

            // DB Close
            DB_Close();

            return bTempYn;
        }

        private bool PosAtferUpdate_Det()
        {
            // All three steps use the first row only: its nidx is parsed with Int32.Parse, so an
            // empty table or a non-numeric nidx throws. SetAccount always runs in SALE mode as a
            // new entry, whatever m_BizMode holds.
            RecvPayTable RpTable = new RecvPayTable(m_db);
            // 포스 마감키 업데이트하고
            RpTable.PosCloseKeyUpdate(Int32.Parse(m_dtTable.Rows[0]["nidx"].ToString()), m_db);
            //미수에서 포스 분리(실제 미수 적용)
            RpTable.PosBfRecvblUpdate(Int32.Parse(m_dtTable.Rows[0]["nidx"].ToString()), m_db);
            // 계정 업데이트
            RpTable.SetAccount(m_db, m_dtTable, BizMode.SALE, SaveMode.ADDNEW);

            return true;
        }

        public bool PosInsertProd_Mast()
        {
            // DB Open
            if (DB_Open() == false)
            {
                return false;
            }

            // 업로드 처리, 미수 생성
            bool bTempYn = PosInsertProd_Det();

            // DB Close
            DB_Close();

            return bTempYn;
        }

        private bool PosInsertProd_Det()
        {
            SaleDetTable TempSaleDetTable = new SaleDetTable(m_db, m_BizMode);

            // Every row is inserted with the same constructor options, one call per row on the
            // shared connection.
            foreach (DataRow drRow in m_dtTable.Rows)
            {
                TempSaleDetTable.InsertRow_Mutil(m_db, drRow, m_iCCode, m_iOcode, m_bAcnt_Stat, m_iAcnt_Stat, m_sDateDate, m_bPointUse, m_bTableInsert, m_BizMode);
            }

            return true;
        }

        public bool PosDelProd_Mast()
        {
            // DB Open
            if (DB_Open() == false)
            {
                return false;
            }

            bool bTempYn = PosDelProd_Det();

            // DB Close
            DB_Close();

            return bTempYn;
        }

        private bool PosDelProd_Det()
        {
            SaleDetTable TempSaleDetTable = new SaleDetTable(m_db, m_BizMode);

            foreach (DataRow drRow in m_dtTable.Rows)
            {
                // Only rows whose succyn reads "1" are deleted. The next loop writes a deletion
                // log for every row, deleted or not.
                if (drRow["succyn"].ToString() == "1")
                {
                    TempSaleDetTable.DeleteRow_Mutil(m_db, drRow, m_BizMode);
                }
            }

            foreach (DataRow drRow in m_dtTable.Rows)
            {
                TempSaleDetTable.WriteDeletedLog_Mutil(m_db, drRow, m_bAutoYn, DataInputPath.POS);
            }
            return true;
        }

        ///////////////////////////
        //
        // 데이타베이스 연결
        //
        ////////////////////////////
        private bool DB_Open()
        {

            // The setting holds the password in encrypted form; when it is empty, a built-in
            // encrypted value is used instead.
            string sPasswd = J3Main.Properties.Settings.Default.DB_PASSWD;

            string sDbName = GVar.License.RegisterID + "_tmp";

            // 포스 기준, DB는 Mysql을 사용함
            m_db = new DbMySQL();

            // 비밀번호 체크
            if (sPasswd == string.Empty)
            {
                sPasswd = "ENCRYPTED_DEFAULT_DB_PASSWORD";
            }

            // After the password is decrypted with GVar.CRYPT_KEY, the connection options turn on
            // MySQL user variables, set utf8 text and set a command timeout of 0, which lifts the
            // time limit on commands.
            sPasswd = MjLib.Crypto.DecryptAES128(sPasswd, GVar.CRYPT_KEY);

            // 데이타베이스 연결
            if (m_db.OpenDB(GVar.License.RegisterDbIp, GVar.License.RegisterDbName, sDbName, sPasswd, ";allow user variables=true;CharSet=utf8;default command timeout=0;") == false)
            {
                return false;
            }

            return true;
        }

        //////////////////////////////
        //
        // 데이타 베이스 닫기
        //
        //////////////////////////////
        private void DB_Close()
        {
            try
            {
                // Errors on close are swallowed, so the result the job has already computed is
                // still returned.
                m_db.CloseDB(true);

            }
            catch (Exception) { }
        }

    }

}
