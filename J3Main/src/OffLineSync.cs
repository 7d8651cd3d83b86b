/*
 * Moves sales data that was recorded offline in a per-user local .mdb file up to the main database
 * (GVar.Db), and deletes each local row once its server insert succeeds. OffLineSyncStart opens
 * the local file, creating it from an empty template if needed, checks its schema and records the
 * current DB user. In auto mode it then runs the upload, calls GMod.StartOffLineSync unless the
 * upload was skipped, closes the local file and raises the completion event. Data_Upload runs the
 * stages in a fixed order and reports through the message, progress and completion events, each
 * raised only when a handler is attached. Rows that fail to upload stay in the local file for the
 * next run, and a per-user upload history is kept in the local options table.
 */
using System;
using System.Data;
using System.Data.Odbc;
using System.Linq;
using System.Windows;
using MjLib;
using MjLib.DB;
using J3Main.Properties;
using System.Windows.Controls;
using System.Printing;
using System.IO;
using J3Main.DbObject;
using System.Diagnostics;
using System.Data.OleDb;

namespace J3Main
{
    public class OffLineSync
    {
        #region Event_Method
        /// <summary>
        /// True when no user ID was saved from the previous run or the saved one matches the
        /// current DB user; OffLineSyncStart sets it on every call.
        /// </summary>
        private bool bSameID = false;

        public event OffLineSyncCompleted offLineSyncCompletedEvt; // 동기화 완료.

        /// <summary>
        /// Connection to the local .mdb file: OpenOffDb opens it, every upload stage reads and
        /// deletes through it, and AutoSyncCompleted closes it and sets it to null.
        /// </summary>
        public MjLib.DB.DbMDB m_dbOff = null;
        /// <summary>
        /// Set by AppInit and OpenOffDb; Data_Upload returns at once while it is false.
        /// </summary>
        public bool bConnectedSuccess = false;

        /// <summary>
        /// When true, OffLineSyncStart runs the upload itself and resets this flag to false
        /// afterwards.
        /// </summary>
        public bool m_bAutoSync = false; //자동 시작 유무 -_-+

        public event OffLineSyncSendMsg OffLineSyncSendMsg;
        public event OffLineSyncSendMsgBox OffLineSyncSendMsgBox;
        public event OffLineSyncProgressChange OffLineSyncProgressChange;
        public event OffLineSyncDownLoadCompleted OffLineSyncDownLoadCompleted;
        public event OffLineSyncUpLoadCompleted OffLineSyncUpLoadCompleted;

        public bool m_bFinish = false;
        #endregion
        #region private property
        /// <summary>
        /// Holds the previous run's DB user as loaded from settings, then OffLineSyncStart replaces
        /// it with the current user, so Data_Upload prints the current user.
        /// </summary>
        private string sLastConnectCS = string.Empty;
        /// <summary>
        /// Full path of the per-user local file, which AppInit builds as
        /// DBS\dbOffLine_&lt;DbUser&gt;.mdb under the application base directory.
        /// </summary>
        private string sOffmdbPath = "";

        #endregion
        #region Constructor
        public MjLib.DB.Database m_dbOffMysql = null;

        public OffLineSync(bool _bAutoSync = false)
        {
            m_bAutoSync = _bAutoSync;
        }
        #endregion

        #region OffLineSync Private Method

        /// <summary>
        /// Raises the message-box event only when a handler is attached; the helpers below follow
        /// the same pattern, so with no subscribers the upload runs without any output.
        /// </summary>
        private void AutoSyncSendMsgBox(string sTitle, string sMsg)
        {
            if (this.OffLineSyncSendMsgBox != null)
            {
                this.OffLineSyncSendMsgBox(sTitle, sMsg);
            }
        }

        /// <summary>
        /// This file passes type 1 for connection and overall status lines and type 2 for the
        /// detailed upload report.
        /// </summary>
        private void AutoSyncSendMsg(string sMsg, int type)
        {
            if (this.OffLineSyncSendMsg != null)
            {
                this.OffLineSyncSendMsg(sMsg, type);
            }
        }

        /// <summary>
        /// sType names both the bar and the action: TotProcessMax and TotProcessSetValue drive the
        /// stage bar, CurProcessMax and CurProcessSetValue drive the current bar.
        /// </summary>
        private void ProgressChange(string sType, int iCount)
        {
            if (this.OffLineSyncProgressChange != null)
            {
                this.OffLineSyncProgressChange(sType, iCount);
            }
        }

        private void UpLoadCompleted()
        {
            if (this.OffLineSyncUpLoadCompleted != null)
            {
                this.OffLineSyncUpLoadCompleted();
            }
        }

        private void DownLoadCompleted()
        {
            if (this.OffLineSyncDownLoadCompleted != null)
            {
                this.OffLineSyncDownLoadCompleted();
            }
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted SQL literal; for example it's
        /// becomes it''s, and null becomes an empty string.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? string.Empty : value.Replace("'", "''");
        }
        #endregion
        #region OffLineSync SubMethod

        public bool m_bDownLoading = false;
        /// <summary>
        /// True from the start of the upload stages until UpLoadCompleted has been raised.
        /// </summary>
        public bool m_bUpLoading = false;

        /// <summary>
        /// The local file must be open (AppInit) and its schema checked (ChkDbpath) before any
        /// upload. When AppInit fails the method still goes on, and the auto upload then stops at
        /// Data_Upload's connection check. A failed schema check returns before the user ID is
        /// saved.
        /// </summary>
        public void OffLineSyncStart()
        {
            m_dbOffMysql = GVar.Db;

            if (AppInit() == true)
            {
                if (ChkDbpath() == false)
                {
                    return;
                }
            }

            this.sLastConnectCS = Settings.Default.OffLineLastConnectID;

            // An empty saved ID means there was no earlier run, which counts as the same user.
            if (this.sLastConnectCS == string.Empty || this.sLastConnectCS == GVar.Db.DbUser)
            {
                this.bSameID = true;
            }
            else
            {
                this.bSameID = false;
            }

            // The current user is saved right away, so the next run compares against this one.
            this.sLastConnectCS = GVar.Db.DbUser;
            Settings.Default.OffLineLastConnectID = this.sLastConnectCS;
            Settings.Default.Save();

            // AutoSyncCompleted runs after AutoSync whether or not the upload was skipped, so in
            // auto mode the local file is closed and completion is raised with true.
            if (m_bAutoSync == true)
            {
                AutoSync();
                m_bAutoSync = false;
                AutoSyncCompleted();
            }
        }

        /// <summary>
        /// Uploads first, and continues with GMod.StartOffLineSync(false) only when the upload was
        /// not skipped because of a user mismatch.
        /// </summary>
        private void AutoSync()
        {
            bool bSkipAll = false;
            Data_Upload(ref bSkipAll);

            if (bSkipAll) { return; }
            GMod.StartOffLineSync(false);
        }

        /// <summary>
        /// Clears the pool and closes the local file before dropping the reference, which releases
        /// the .mdb for the next OpenOffDb; then raises completion with true.
        /// </summary>
        public void AutoSyncCompleted()
        {
            if (m_dbOff != null)
            {
                m_dbOff.DbClearPool();
                m_dbOff.CloseDB();
                m_dbOff = null;
            }

            if (offLineSyncCompletedEvt != null) { offLineSyncCompletedEvt(true); }
        }

        private bool AppInit()
        {
            // Creates the DBS folder under the application base directory if it is missing.
            FileDir.CreateDirectoryIfNotExist(System.AppDomain.CurrentDomain.BaseDirectory + @"DBS");

            this.sOffmdbPath = System.AppDomain.CurrentDomain.BaseDirectory + @"DBS\dbOffLine_" + GVar.Db.DbUser + ".mdb";
            // On a user's first run the empty template is copied to the per-user path; later runs
            // reuse the existing file, so rows left from a run carry over to the next.
            if (!System.IO.File.Exists(this.sOffmdbPath))
            {
                string strEmptyPath = System.AppDomain.CurrentDomain.BaseDirectory + @"DBS\dbOffLine_empty.mdb";
                
                // Without the template no local file can be made, so the user is shown the
                // expected path and the connection flag is cleared.
                if (!System.IO.File.Exists(strEmptyPath))
                {
                    AutoSyncSendMsgBox(Properties.Resources.Str04588 + "\n" + strEmptyPath, GMod.GetApplicationProductName());
                    AutoSyncSendMsg(Properties.Resources.Str04588 + " " + strEmptyPath, 1);
                    this.bConnectedSuccess = false;
                    return false;
                }
                System.IO.File.Copy(strEmptyPath, this.sOffmdbPath);
            }
            
            if (!OpenOffDb()) { return false; }
            if (!AppInitDb()) { return false; }

            return true;
        }

        /// <summary>
        /// Replaces any previous DbMDB reference with a new one and opens the file with an empty
        /// user and login and the decrypted password.
        /// </summary>
        private bool OpenOffDb()
        {
            if (m_dbOff != null){
                m_dbOff = null;
            }
            m_dbOff = new DbMDB();

            // An empty password setting falls back to a built-in encrypted value; either one is
            // decrypted with GVar.CRYPT_KEY before use.
            string sPasswd = Settings.Default.DB_PASSWD;
            if (sPasswd == string.Empty){
                sPasswd = "<ENCRYPTED_DEFAULT_DB_PASSWORD>";
            }
            sPasswd = Crypto.DecryptAES128(sPasswd, GVar.CRYPT_KEY);
            
            // On failure the flag stays false and a status message is sent; on success the flag is
            // set before the success message goes out.
            if (m_dbOff.OpenDB(this.sOffmdbPath, "", "", sPasswd) == false)
            {
                AutoSyncSendMsg(Properties.Resources.Str04587, 1);
                this.bConnectedSuccess = false;
                return false;
            }
            this.bConnectedSuccess = true;
            AutoSyncSendMsg(Properties.Resources.Str04589, 1);
            return true;
        }

        private bool AppInitDb()
        {
            SqlLogWriteType _sltype;
            if (Enum.TryParse(Settings.Default.SqlLogWriteType, out _sltype) == false){
                _sltype = SqlLogWriteType.File_slow;
            }
            _sltype = SqlLogWriteType.None;
            int _slowSec = Settings.Default.SqlLogWriteSlowSec;
            m_dbOff.InitLogWriter(_sltype, _slowSec, false);
            
            return true;
        }

        /// <summary>
        /// Runs AppDbPatch.CheckDBpatch against the local file; a false result stops
        /// OffLineSyncStart.
        /// </summary>
        private bool ChkDbpath()
        {           
            AppDbPatch cDbPatch = new AppDbPatch();
            if (cDbPatch.CheckDBpatch(this.m_dbOff) == false) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Uploads in a fixed order: receipts kept from an earlier failed upload, sales (with their
        /// details and receipts), then VAN records, held sales, and special prices. Completion is only
        /// raised when the connection opened and the local file belongs to the current DB user.
        /// </summary>
        public void Data_Upload(ref bool bSkipAll)
        {
            AutoSyncSendMsg("오프라인 업로드 진행중", 1);

            // When the local file did not open, this returns before m_bUpLoading is set and raises
            // no events.
            if (this.bConnectedSuccess == false) return;
            m_bUpLoading = true;

            int iTotalCount = 5;
            int iCurrentCount = 0;
            string sCsId = string.Empty;

            // The local file records under OFF,CS_ID which DB user it belongs to. An empty value
            // or a match lets the upload go on; any other value stops it and sets bSkipAll, so
            // AutoSync does not start the next step.
            sCsId = this.m_dbOff.ExecuteScalar("SELECT optvalue FROM options WHERE optname = 'OFF,CS_ID'");
            if (sCsId != string.Empty && sCsId != GVar.Db.DbUser)
            {
                AutoSyncSendMsg(Properties.Resources.Str04565 + " " + GVar.Db.DbUser, 2);
                AutoSyncSendMsg(Properties.Resources.Str04566 + " " + sCsId, 2);
                bSkipAll = true;
                return;
            }

           // The stage bar runs to 5. It is set to 1 after sales, then to 3, 4 and 5 after the
           // later stages.
           ProgressChange("TotProcessMax", iTotalCount);
           ProgressChange("TotProcessSetValue", 0);

            AutoSyncSendMsg("", 2);
            AutoSyncSendMsg(Properties.Resources.Str04567, 2);
            AutoSyncSendMsg(Properties.Resources.Str04568 + " " + sLastConnectCS, 2);
            Stopwatch stopWatch = new Stopwatch();
            stopWatch.Start();

            // Receipts kept from an earlier run are uploaded before sales, so their count starts
            // the total. Data_Upload_Sale then adds one for each receipt tied to a sale it
            // uploads, whether or not that receipt's insert succeeded.
            int iUnReceiveCount = 0;
            iUnReceiveCount += Data_Upload_Receive();
            // iCurrentCount is reused for each stage and holds the number of local rows read, not
            // the number uploaded.
            iCurrentCount = Data_Upload_Sale(ref iUnReceiveCount);
            AutoSyncSendMsg(Properties.Resources.Str04564 + iCurrentCount.ToString() + Properties.Resources.Str04561, 2);
            AutoSyncSendMsg(Properties.Resources.Str04563 + iUnReceiveCount.ToString() + Properties.Resources.Str04561, 2);
            
            ProgressChange("TotProcessSetValue", 1);
            
            iCurrentCount = Data_Upload_VAN();
            AutoSyncSendMsg(Properties.Resources.Str04562 + iCurrentCount.ToString() + Properties.Resources.Str04561, 2);
            ProgressChange("TotProcessSetValue", 3);

            iCurrentCount = Data_Upload_PosHold();
            AutoSyncSendMsg(Properties.Resources.Str04572 + iCurrentCount.ToString() + Properties.Resources.Str04561, 2);
            ProgressChange("TotProcessSetValue", 4);

            iCurrentCount = Data_Upload_SpecialPice();
            AutoSyncSendMsg(Properties.Resources.Str04570 + iCurrentCount.ToString() + Properties.Resources.Str04561, 2);
            ProgressChange("TotProcessSetValue", 5);

            stopWatch.Stop();
            AutoSyncSendMsg(Properties.Resources.Str04571, 2);
            AutoSyncSendMsg(Properties.Resources.Str04571, 1);
            ProgressChange("CurProcessMax", 1);
            ProgressChange("CurProcessSetValue", 1);

            string _sTime = string.Empty;
            // Elapsed.Hours, Minutes and Seconds are components, not totals. 1h 5m 7s shows all
            // three, 0h 5m 7s shows minutes and seconds, and 42s shows seconds only; each number
            // is followed by a resource label.
            if (stopWatch.Elapsed.Hours > 0)
            {
                _sTime = stopWatch.Elapsed.Hours.ToString() + Properties.Resources.Str00435 + " " + stopWatch.Elapsed.Minutes.ToString() + Properties.Resources.Str01004 + " " + stopWatch.Elapsed.Seconds.ToString() + Properties.Resources.Str04574;
            }
            else if (stopWatch.Elapsed.Minutes > 0)
            {
                _sTime = stopWatch.Elapsed.Minutes.ToString() + Properties.Resources.Str01004 + " " + stopWatch.Elapsed.Seconds.ToString() + Properties.Resources.Str04574;
            }
            else
            {
                _sTime = stopWatch.Elapsed.Seconds.ToString() + Properties.Resources.Str04574;
            }
            AutoSyncSendMsg(Properties.Resources.Str04575 + " " + _sTime, 2);

            // Adds this run to the upload history kept in the local options table, then reads that
            // history back.
            LogTimeChange("UPLOADFINISH", _sTime);
            LogTimeRead("UPLOADFINISH");

            UpLoadCompleted();
            m_bUpLoading = false;

        }

        private DataTable GetTable(string MST_TABLE_NAME, DataTable offDt)
        {
            DataTable dt = new DataTable();

            string sQuery = string.Empty;
            sQuery = "SELECT * FROM " + MST_TABLE_NAME;
            sQuery = GVar.Db.MakeSqlLimit(sQuery, 0);
            GVar.Db.GetDataTable(sQuery);

            return dt;
        }

        public static DataTable CompareTwoDataTable(DataTable dt1, DataTable dt2)
        {
            dt1.Merge(dt2);
            return dt2.GetChanges();
        }

        #region Sale Upload
        string MST_TABLE_NAME;
        string DET_TABLE_NAME;
        SaleMstTable m_dbMst;
        SaleDetTable m_dbDet;

        DataTable m_dtTableMst = null;
        DataTable m_dtTableDet = null;
        DataRow m_dtRowMst = null;
        string RECEIVE_TABLE_NAME;
        RecvPayTable m_dbObject;
        DataTable m_dtTable = null;
        VanInDataTable m_dbVanIn;
        VanOutDataTable m_dbVanOut;

        /// <summary>
        /// Uploads each local sale master in midx order, then its details and receipts, using the
        /// server key that the master insert leaves in the row. For example, if local master 7 is
        /// inserted on the server as 120, its details selected by midx = 7 are written with midx
        /// 120, and receipts with dealidx = 7 get dealidx 120. The ref count gains one per receipt
        /// found. Returns the number of local masters read, including those whose insert failed.
        /// </summary>
        private int Data_Upload_Sale(ref int bReceiveCount)
        {
            string sQuery = string.Empty;
            int iTotalCount = 0;
            int iSuccessCount = 0;
            // These names and table objects are stored in fields shared with the other stages;
            // Data_Upload_Receive, which runs first, also sets RECEIVE_TABLE_NAME, m_dbObject and
            // m_dtTable.
            MST_TABLE_NAME = "sale_m";
            DET_TABLE_NAME = "sale_d";
            RECEIVE_TABLE_NAME = "receive";
            this.m_dbMst = new SaleMstTable(GVar.Db, BizMode.SALE);
            this.m_dbDet = new SaleDetTable(GVar.Db, BizMode.SALE);
            m_dbObject = new RecvPayTable(GVar.Db);

            sQuery = "SELECT * FROM " + MST_TABLE_NAME;
            sQuery += " ORDER BY midx";
            this.m_dtTableMst = m_dbOff.GetDataTable(sQuery);

            DataTable offMstDt = this.m_dtTableMst;

            sQuery = "SELECT * FROM " + DET_TABLE_NAME;
            sQuery += " ORDER BY midx, seq";
            this.m_dtTableDet = m_dbOff.GetDataTable(sQuery);

            DataTable offDetDt = this.m_dtTableDet;

            // The inner join adds the local customer's cur_recvbl column and leaves out receipts
            // whose customer is missing from the local customers table.
            sQuery = "SELECT a.*, b.cur_recvbl FROM " + RECEIVE_TABLE_NAME + " AS a";
            sQuery += " INNER JOIN customers AS b ON a.ccode = b.code";
            this.m_dtTable = m_dbOff.GetDataTable(sQuery);

            DataTable offRcvDt = this.m_dtTable;


            // With no masters, nothing is uploaded here, including details and receipts.
            if (this.m_dtTableMst == null || this.m_dtTableMst.Rows.Count == 0)
            {
                return iTotalCount;
            }

            iTotalCount = this.m_dtTableMst.Rows.Count;

            foreach (DataRow row in offMstDt.Rows)
            {
                m_dtRowMst = row;

                int iMidx = (int)row["midx"];
                string sDealnum = row["dealnum"].ToString();
                // The local deal number is copied into remarks of the master and of each detail,
                // and is sent to the server with them.
                m_dtRowMst["remarks"] = sDealnum;

                // A master whose server insert fails is skipped entirely, so it, its details and
                // its receipts stay in the local file for the next run.
                if (this.m_dbMst.InsertRow(m_dtRowMst, false) == false)
                {
                    continue;
                }

                // Read again after InsertRow, midx holds the server key, while iMidx still holds
                // the local key used to match and delete local rows.
                int iNewMidx = (int)m_dtRowMst["midx"];
                if (offDetDt.Rows.Count > 0)
                {
                    // Select returns an array fixed before the loop, so changing midx or deleting
                    // rows inside it does not disturb the iteration; Delete also keeps the row out
                    // of later Select calls.
                    foreach (DataRow detVRow in offDetDt.Select("midx = " + iMidx))
                    {
                        int _iSeq = (int)detVRow["seq"];
                        detVRow["midx"] = iNewMidx;
                        detVRow["remarks"] = sDealnum;

                        // A line whose server insert failed is kept in the local table.
                        if (this.m_dbDet.InsertRow(detVRow, m_dtRowMst, false) == false) //각각의 디테일 데이타 저장....
                        {
                            continue;
                        }

                        //오프라인 상세테이블의 저장된 데이타 제거.
                        m_dbOff.ExecuteNonQuery(" DELETE FROM " + DET_TABLE_NAME + " WHERE midx = " + iMidx + " AND seq = " + _iSeq);
                        detVRow.Delete();
                    }
                }

                if (offRcvDt.Rows.Count > 0)
                {
                    foreach (DataRow VanRow in offRcvDt.Select("dealidx = " + iMidx.ToString()))
                    {
                        int iNidx = (int)VanRow["nidx"];

                        VanRow["dealidx"] = iNewMidx;

                        // cur_recvbl is recomputed as the server customer's balance minus this
                        // receipt's total before the insert.
                        VanRow["cur_recvbl"] = Get_cur(VanRow["ccode"].ToString(), GMod.ConvertToDouble(VanRow["total"].ToString()));
                        bool _bRst = m_dbObject.InsertRow_Biz(VanRow, true, BizMode.SALE, false);
                        if(_bRst == true)
                        {   
                            //오프라인 Receive테이블의 저장된 데이타 제거.
                       
                            m_dbOff.ExecuteNonQuery(" DELETE FROM " + RECEIVE_TABLE_NAME + " WHERE dealidx = " + iMidx + " AND nidx = " + iNidx);
                            VanRow.Delete();
                        }
                        else
                        {
                            // The master is deleted below, so the kept receipt takes the server midx,
                            // negated so that it matches no local master; Data_Upload_Receive uploads it.
                            m_dbOff.ExecuteNonQuery(" UPDATE " + RECEIVE_TABLE_NAME + " SET dealidx = ? WHERE nidx = ?",
                                new System.Data.Common.DbParameter[] { m_dbOff.CreateDbParameter("@dealidx", -iNewMidx), m_dbOff.CreateDbParameter("@nidx", iNidx) });
                        }
                        bReceiveCount++; // 원장에 있는 수금 내역.
                    }
                }

                // The local master is deleted once its own server insert has succeeded, whether or
                // not all its details and receipts went up.
                m_dbOff.ExecuteNonQuery(" DELETE FROM " + MST_TABLE_NAME + " WHERE midx = " + iMidx);
                iSuccessCount++;
            }

            return iTotalCount;
        }

        /// <summary>
        /// Returns the server customer's cur_recvbl minus _dTotal as a string: 50000 minus 12000
        /// gives "38000", and "0" when no customer row matches. _ccode must parse as an int,
        /// otherwise int.Parse throws.
        /// </summary>
        private string Get_cur(string _ccode, double _dTotal)
        {
            string sQuery;
            double cur = 0;

            sQuery = " SELECT cur_arrear, cur_recvbl FROM customers ";
            sQuery = sQuery + " WHERE code = " + int.Parse(_ccode).ToString();

            DataTable recvDt = GVar.Db.GetDataTable(sQuery);
            if (recvDt.Rows.Count > 0)
            {
                cur = double.Parse(recvDt.Rows[0]["cur_recvbl"].ToString()) - _dTotal ;
            }
            return cur.ToString();
        }

        /// <summary>
        /// Uploads the receipts Data_Upload_Sale kept after a failed insert (dealidx holds the server
        /// midx negated), deleting each local row by nidx only when the server insert succeeds.
        /// </summary>
        private int Data_Upload_Receive()
        {
            string sQuery = string.Empty;
            int iTotalCount = 0;
            int iSuccessCount = 0;
            RECEIVE_TABLE_NAME = "receive";
            m_dbObject = new RecvPayTable(GVar.Db);
            sQuery = "SELECT a.*, b.cur_recvbl FROM " + RECEIVE_TABLE_NAME + " AS a";
            sQuery += " INNER JOIN customers AS b ON a.ccode = b.code";
            sQuery += " WHERE a.dealidx < 0";
            this.m_dtTable = m_dbOff.GetDataTable(sQuery);

            DataTable dt = this.m_dtTable;

            if (dt == null || dt.Rows.Count == 0)
            {
                return iTotalCount;
            }

            iTotalCount = dt.Rows.Count;


            foreach (DataRow row in dt.Rows)
            {
                int iNidx = (int)row["nidx"];
                // Restores the server key that Data_Upload_Sale stored negated, so -120 becomes
                // 120.
                row["dealidx"] = -GMod.ConvertToInt(row["dealidx"]);

                row["cur_recvbl"] = Get_cur(row["ccode"].ToString(), GMod.ConvertToDouble(row["total"].ToString()));

                if (m_dbObject.InsertRow_Biz(row, true, BizMode.SALE, false) == true)
                {   //오프라인 Receive테이블의 저장된 데이타 제거.
                    // The delete uses nidx alone; a failed insert leaves the row with its negative
                    // key, so the next run tries it again.
                    m_dbOff.ExecuteNonQuery(" DELETE FROM " + RECEIVE_TABLE_NAME + " WHERE nidx = " + iNidx);
                }
                iSuccessCount++;
            }

            return iTotalCount;
        }

        /// <summary>
        /// Uploads vanindata, then vanoutdata, each row through its own server table object, and
        /// deletes the local row by code after a successful insert. Returns the rows read from both
        /// tables; when vanindata is empty it returns 0 before vanoutdata is read.
        /// </summary>
        private int Data_Upload_VAN()
        {
            string sQuery = string.Empty;
            int iTotalCount = 0;
            int iOutCount = 0;
            int iSuccessCount = 0;
            string VAN_TABLE_NAME = "vanindata";
            m_dbVanIn = new VanInDataTable(GVar.Db);
            m_dbVanOut = new VanOutDataTable(GVar.Db);
            
            iSuccessCount = 0;
            sQuery = "SELECT * FROM " + VAN_TABLE_NAME;
            DataTable _dt = m_dbOff.GetDataTable(sQuery);

            if (_dt == null || _dt.Rows.Count == 0)
            {
                return iTotalCount;
            }
            iTotalCount = _dt.Rows.Count;

            foreach (DataRow row in _dt.Rows)
            {
                int iCidx = (int)row["code"];


                if (m_dbVanIn.InsertRow(row, true) == true)
                {   //오프라인 VAN 테이블의 저장된 데이타 제거.
                    m_dbOff.ExecuteNonQuery(" DELETE FROM " + VAN_TABLE_NAME + " WHERE code = " + iCidx);
                }
                iSuccessCount++;
            }
            iSuccessCount = 0;
            VAN_TABLE_NAME = "vanoutdata";
            sQuery = "SELECT * FROM " + VAN_TABLE_NAME;
            DataTable _dt1 = m_dbOff.GetDataTable(sQuery);

            if (_dt1 == null || _dt1.Rows.Count == 0)
            {
                return iTotalCount;
            }

            iOutCount = _dt1.Rows.Count;

            foreach (DataRow row in _dt1.Rows)
            {
                int iCidx = (int)row["code"];

                if (m_dbVanOut.InsertRow(row, true) == true)
                {   //오프라인 VAN 테이블의 저장된 데이타 제거.
                    m_dbOff.ExecuteNonQuery(" DELETE FROM " + VAN_TABLE_NAME + " WHERE code = " + iCidx);
                }
                iSuccessCount++;
            }
            return iTotalCount + iOutCount;
        }
        #endregion


        #region Data_PosHold
        /// <summary>
        /// Uploads held sales grouped by hold number. A hold number that already exists on the
        /// server is first renamed locally, so rows of different holds don't merge under one key.
        /// Returns the number of local rows read, not the number of hold numbers.
        /// </summary>
        private int Data_Upload_PosHold()
        {
            string sQuery = string.Empty;
            int iTotalCount = 0;
            int iSuccessCount = 0;
            string HOLD_TABLE_NAME = "salehold";
            SaleHoldTable dbObjectHold = new SaleHoldTable(GVar.Db);


            sQuery = "SELECT * FROM " + HOLD_TABLE_NAME;
            DataTable dt = m_dbOff.GetDataTable(sQuery);

            if (dt == null || dt.Rows.Count == 0)
            {
                return iTotalCount;
            }

            iTotalCount = dt.Rows.Count;

            // DISTINCT covers holdno, holddatetime and data_creator, so a hold number appears once
            // for each distinct pair of time and creator.
            sQuery = " SELECT DISTINCT holdno AS disholdno, holddatetime, data_creator FROM " + HOLD_TABLE_NAME;

            DataTable _dt = m_dbOff.GetDataTable(sQuery);

            DateTime dtHold = new DateTime(); ;
            string _sHoldTime = string.Empty;
            foreach (DataRow row in _dt.Rows)
            {
                string _sHoldno = row["disholdno"].ToString();
                string _sNewHolno = row["disholdno"].ToString();

                // GetRowCount looks for the same holdno in the server table.
                if (GVar.Db.GetRowCount(HOLD_TABLE_NAME, " holdno = '" + SqlText(_sHoldno) + "'") > 0)
                {   //holdno 가 겹칠때는 수정해준다.
                    // The new key is built from the hold time as HHmm and from the creator, and
                    // the local rows are renamed before they are read again below.
                    dtHold = DateTime.Parse(row["holddatetime"].ToString());
                    _sHoldTime = dtHold.ToString("HHmm");
                    _sNewHolno = GetSaleHoldKey(_sHoldTime, row["data_creator"].ToString());
                    sQuery = " UPDATE " + HOLD_TABLE_NAME + " SET ";
                    sQuery = sQuery + " holdno = '" + SqlText(_sNewHolno) + "'";
                    sQuery = sQuery + " WHERE holdno = '" + SqlText(_sHoldno) + "'";
                    m_dbOff.ExecuteNonQuery(sQuery);
                }

                // Reads again by the current key, which is the renamed one when a rename took
                // place.
                sQuery = "SELECT * FROM " + HOLD_TABLE_NAME;
                sQuery = sQuery + " WHERE holdno = '" + SqlText(_sNewHolno) + "'";
                dt = m_dbOff.GetDataTable(sQuery);

                foreach (DataRow row1 in dt.Rows)
                {
                    if (dbObjectHold.InsertRow(row1, true))
                    {
                        // Each row is deleted by holdno and seq only after its own insert
                        // succeeded, so failed rows stay for the next run.
                        m_dbOff.ExecuteNonQuery(" DELETE FROM " + HOLD_TABLE_NAME + " WHERE holdno = '" + SqlText(row1["holdno"].ToString()) + "' AND seq = " + row1["seq"].ToString());
                    }
                }

                iSuccessCount++;
            }

            return iTotalCount;
        }

        /// <summary>
        /// Builds a key from a 4-character time, a 4-digit sequence and a 2-character user code.
        /// The sequence is one more than the highest on the server for the same time, or 1 when
        /// there is none: time 0930 with server maximum 0002 and user 7 gives 0930000307.
        /// </summary>
        private string GetSaleHoldKey(string _sHoldTime, string usercode)
        {
            string sNewKey = "";
            string sQuery = string.Empty;
            // Characters 5 to 8 of holdno hold the sequence and the first 4 hold the time, which
            // matches the layout built below.
            sQuery = "SELECT ifnull(max(mid(holdno,5,4)),0) + 1 as holdseq FROM salehold where left(holdno,4) = '" + _sHoldTime.PadLeft(4, '0') + "'";
            sNewKey = GVar.Db.ExecuteScalar(sQuery);

            sNewKey = _sHoldTime.PadLeft(4, '0') + sNewKey.PadLeft(4, '0') + usercode.PadLeft(2, '0');
            return sNewKey;
        }
        #endregion

        #region Data_SpecialPrice
        /// <summary>
        /// Uploads only local special prices whose remarks is 11. A server row with the same pcode,
        /// ccode and biztype is updated; otherwise a new row is inserted. Returns the number of
        /// rows read.
        /// </summary>
        private int Data_Upload_SpecialPice()
        {
            SpecialpriceTable _db = new SpecialpriceTable(GVar.Db);
            string sQuery = string.Empty;
            int iTotalCount = 0;
            int iSuccessCount = 0;
            string SPECIAL_PRICE_TABLE_NAME = "special_price";

            sQuery = "SELECT * FROM " + SPECIAL_PRICE_TABLE_NAME;
            sQuery = sQuery + " WHERE remarks = '" + 11.ToString() + "'";
            DataTable _dt = m_dbOff.GetDataTable(sQuery);

            if (_dt == null || _dt.Rows.Count == 0)
            {
                return iTotalCount;
            }

            iTotalCount = _dt.Rows.Count;
            string _sDateTime = string.Empty;
            int _iUsercode = 0;
            string _sNidx = string.Empty;
            foreach (DataRow row in _dt.Rows)
            {
                _sDateTime = row["data_updated"].ToString();
                _iUsercode = (int)row["data_updater"];
                // The local nidx is saved before the row takes the server's nidx, because the
                // local delete below must use the local key.
                _sNidx = row["nidx"].ToString();
                // 조회를 안 하다보니 있는 자료 인데 인제 추가되었다.
                string _sValue = GVar.Db.ExecuteScalar(" SELECT nidx FROM " + SPECIAL_PRICE_TABLE_NAME 
                    + " WHERE pcode =" + row["pcode"].ToString() 
                    + " AND ccode =" + row["ccode"].ToString() 
                    + " AND biztype =" + row["biztype"].ToString());

                // ConvertToInt on the scalar result gives a positive value only when a matching
                // server row was found.
                if (GMod.ConvertToInt(_sValue) > 0)
                {
                    row["nidx"] = _sValue;

                    if (_db.UpdateRow(row, true) == true)
                    {   //오프라인 special_price 테이블의 저장된 데이타 제거.
                        m_dbOff.ExecuteNonQuery(" DELETE FROM " + SPECIAL_PRICE_TABLE_NAME + " WHERE nidx = " + _sNidx);
                        row.Delete();
                    }
                }
                else if (_db.InsertRow(row, true) == true)
                {   //오프라인 special_price 테이블의 저장된 데이타 제거.
                    m_dbOff.ExecuteNonQuery(" DELETE FROM " + SPECIAL_PRICE_TABLE_NAME + " WHERE nidx = " + _sNidx);
                }
                iSuccessCount++;
            }

            return iTotalCount;
        }
        #endregion
        /// <summary>
        /// Keeps a short comma-separated history, newest first, for this DB user and type in the
        /// local options table under OFF,&lt;DbUser&gt;,&lt;sType&gt;. Each entry is time / user ID
        /// / computer name / optional elapsed time / app version.
        /// </summary>
        private void LogTimeChange(string sType, string sTime = "")
        {
            int iLogLength = 2;
            string optname = "OFF," + GVar.Db.DbUser + "," + sType;
            string prevValue = string.Empty;


            DataTable _dt = this.m_dbOff.GetDataTable(" SELECT optname, optvalue FROM options WHERE optname = '" + SqlText(optname) + "'");
            string newValue = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " / " + GVar.LoginUser.UserID + " / " + GVar.MyPC.MyComputerName;
            if (sTime != string.Empty)
            {
                newValue = newValue + " / " + sTime;
            }
            newValue = newValue + " / " + GVar.AppVer;

            if (_dt.Rows.Count > 0)
            {
                prevValue = _dt.Rows[0]["optvalue"].ToString();
                string writeValue = string.Empty;
                if (prevValue != string.Empty)
                {
                    string[] _logSplit = prevValue.Split(new char[] { ',' });
                    // With iLogLength 2, a value holding three entries loses its third before the
                    // new one is put in front: A,B,C becomes A,B and is written as N,A,B, so three
                    // entries are kept.
                    if (_logSplit.Length > iLogLength)
                    {
                        prevValue = prevValue.Substring(0, prevValue.Length - (_logSplit[iLogLength].Length + 1));
                    }

                    writeValue = newValue + "," + prevValue;
                }
                else
                {
                    writeValue = newValue;
                }
                this.m_dbOff.ExecuteNonQuery("UPDATE options SET optvalue = '" + SqlText(writeValue) + "' WHERE optname = '" + SqlText(optname) + "'");
            }
            else
            {
                // The first run for this key inserts the row with only the new entry.
                this.m_dbOff.ExecuteNonQuery("INSERT INTO options (optname, optvalue) VALUES('" + SqlText(optname) + "', '" + SqlText(newValue) + "')");
            }
        }

        /// <summary>
        /// Reads the history that LogTimeChange wrote and splits it into entries, newest first;
        /// DOWNFINISH picks txtDown, and any other type picks txtUp.
        /// </summary>
        private void LogTimeRead(string sType)
        {
            string[] sListValue = new string[10];
            string readData = string.Empty;
            string optname = "OFF," + GVar.Db.DbUser + "," + sType;
            string text = string.Empty;

            if (sType == "DOWNFINISH")
            {
                text = "txtDown";
            }
            else
            {
                text = "txtUp";
            }

            if (this.m_dbOff != null)
            {
                DataTable _dt = this.m_dbOff.GetDataTable(" SELECT optname, optvalue FROM options WHERE optname = '" + SqlText(optname) + "'");
                if (_dt.Rows.Count > 0)
                {
                    readData = _dt.Rows[0]["optvalue"].ToString();
                    if (readData.Length > 0)
                    {
                        sListValue = readData.Split(new char[] { ',' });
                    }
                }
            }
        }

        #endregion


    }
}
