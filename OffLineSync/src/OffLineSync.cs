/*
 * Copies the server database (GVar.Db) into a local .mdb file kept for each database user, so the
 * program can work from local data. OffLineSyncStart counts the run, opens and patches the empty
 * template file, then opens or creates the user's own file and calls Data_Download. Data_Download
 * walks m_DownLoadList in array order and calls Data_Download_Sub for each table.
 * Data_Download_Sub fetches the rows changed since the last stored timestamp, deletes local rows
 * that are gone from the server, merges the rest and saves a new timestamp in the local options
 * table. All methods share m_dbOff, m_dbOffMysql, sLastConnectCS and the lock flags, and log
 * through AutoSyncSendMsg.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Data;
using MjLib.DB;
using System.Data.OleDb;
using System.Diagnostics;
using MJsLib = MjLib;

using System.Data.SqlClient;
using MjLib;

namespace J3Main
{
    /// <summary>
    /// Holds the connections and flags for one sync session. OffLineSyncStart must run first,
    /// because it sets m_dbOffMysql and m_dbOff, builds m_DownLoadList and sets bConnectedSuccess,
    /// and Data_Download needs all of these.
    /// </summary>
    public class OffLineSync
    {
        //테이블 정보
        private class OffLineTableInfo
        {
            /// <summary>
            /// Filled from array column 5 by GetTableInfo. When true, key values are wrapped in
            /// single quotes in the DataTable.Select filters and DELETE statements. When false they
            /// go in bare, so "code = 15" needs a value that parses as a number.
            /// </summary>
            public bool bPKeyTypeNum = false;                           //PKey 숫자,문자 형식(문자면 True)
            /// <summary>
            /// Filled from array column 6. When true, Data_Download_Sub writes the table with its
            /// own INSERT statements, deleting and inserting rows that already exist. When false,
            /// it hands the merged DataTable to OleDbDataAdapter.Update.
            /// </summary>
            public bool bAutoIncrementKey = false;                      //Auto_Increment 키여부(해당 되는 테이블은 무조건 최초 INSERT 후 UPDATE)

            /// <summary>
            /// Name of the table, used the same on the server and in the local file.
            /// </summary>
            public string sTableName = string.Empty;                    //테이블명
            /// <summary>
            /// Key column, or a comma list of two or three columns such as "pcode,ocode,scode".
            /// Data_Download_Sub splits the list to build composite filters.
            /// </summary>
            public string sKeyName = string.Empty;                      //키필드명
            /// <summary>
            /// Resource text that is used only in log messages.
            /// </summary>
            public string sTitleName = string.Empty;                    //타이틀명
            /// <summary>
            /// Column compared against the timestamp stored in options to fetch only newer rows. An
            /// empty value means the whole table is fetched on every run.
            /// </summary>
            public string sUpdateColumnName = string.Empty;             //최종변경일
            public string sBigo = string.Empty;                         //비고
        }

        #region 변수

        /// <summary>
        /// The current DbUser with "_off" removed. It forms the options keys
        /// "OFF,&lt;id&gt;,&lt;table&gt;" that hold each table's last timestamp, so changing it
        /// starts a new set of timestamps.
        /// </summary>
        string sLastConnectCS = string.Empty;                       //최근 동기화한 아이디

        /// <summary>
        /// Set by AppInit to either the template path or the per-user path. OpenOffDb then opens
        /// whatever this holds.
        /// </summary>
        string sOffmdbPath = "";
        /// <summary>
        /// Connection to the local .mdb file. OpenOffDb replaces it, so after OffLineSyncStart it
        /// points at the per-user file and no longer at the template.
        /// </summary>
        public DbMDB m_dbOff;

        //CS DB
        public Database m_dbOffMysql;

        //다운로드 테이블 정보
        string[,] array = new string[,] { 
            { "authority_user_group", "code", Properties.Resources.Str04553, "data_updated", "", "false", "false" },
            { "office_category", "code", Properties.Resources.Str03817, "data_updated", "", "false", "false" }, 
            { "offices", "code", Properties.Resources.Str01333, "data_updated", "",  "false", "false" }, 
            { "storehouses", "code", Properties.Resources.Str00984, "data_updated", "", "false", "false" }, 
            { "office_x_storehouse", "ocode,scode", Properties.Resources.Str04552, "", "", "false", "false"  },
            { "customer_category", "code", Properties.Resources.Str03823, "data_updated", "", "false", "false" }, 
            { "customer_category2", "code", Properties.Resources.Str03818, "data_updated", "", "false", "false" }, 
            { "customer_category3", "code", Properties.Resources.Str03821, "data_updated", "", "false", "false" }, 
            { "depart", "code", Properties.Resources.Str01781, "data_updated", "", "false", "false" }, 
            { "employees", "code", Properties.Resources.Str00835, "data_updated", "", "false", "false" }, 
            { "bankbook", "nidx",  Properties.Resources.Str03740, "data_updated", "", "false", "true" },             //은행계좌
            { "customers", "code", Properties.Resources.Str00705, "data_updated", "", "false", "true" },               //고객
            { "credit_card", "nidx", Properties.Resources.Str02436, "data_updated", "", "false", "true" },
            { "account_cust", "code", Properties.Resources.Str04554, "data_updated", "", "true", "false" },
            { "product_maker", "code", Properties.Resources.Str01298, "data_updated", "", "true", "false" },
            { "product_category", "code", Properties.Resources.Str03816, "data_updated", "", "false", "true" }, 
            { "product_category2", "code", Properties.Resources.Str03822, "data_updated", "", "false", "false" }, 
            { "product_category3", "code", Properties.Resources.Str03824, "data_updated", "", "false", "false" },
            { "product_m", "code", Properties.Resources.Str01433, "data_updated", "", "false", "true" }, 
            { "authority_item", "code", Properties.Resources.Str04555, "", "", "true", "false" }, 
            { "authority_set", "auth_group_code,auth_item_code", Properties.Resources.Str00776, "", "", "false", "true" }, 
            { "stock_current", "pcode,ocode,scode", Properties.Resources.Str04558, "data_updated", "", "false", "false" },
            { "multi_price", "nidx", Properties.Resources.Str00944, "data_updated", "", "false", "false" }, 
            { "options", "optname", Properties.Resources.Str00340, "", "", "true", "false" }, 
            { "user_config", "user_code,menu_name,config_key", Properties.Resources.Str04556, "", "", "true", "false" }, 
            { "user_grid_config", "user_code,menu_name,grid_name", Properties.Resources.Str04557, "", "", "true", "false" }, 
            { "special_price", "nidx", Properties.Resources.Str02113, "data_updated", "", "false", "false" },
            { "special_dc", "nidx", Properties.Resources.Str02096, "data_updated", "", "false", "false" },
            { "product_category_dc", "ccode,prod_cate_code", Properties.Resources.Str03802, "data_updated", "", "false", "false" },
            { "event_price", "nidx", Properties.Resources.Str01866, "data_updated", "", "false", "true" },
            { "event_x_customer", "nidx,ccode", Properties.Resources.Str03864, "", "", "false", "false" },
            { "event_x_product", "nidx,pcode", Properties.Resources.Str03866, "", "", "false", "false" }
        };
        //전체 락
        public bool m_bDownLoading = false;
        public bool m_bUpLoading = false;

        //오프라인 동기화 체크여부
        private bool bCountCheck = false;

        //자동 동기화  설정 여부
        public bool m_bAutoSync = false;

        //오프라인 서버연결이 성공되었는지
        public bool bConnectedSuccess = false;

        //오프라인 동기화 강제 종료
        public bool m_bFinish = false;

        public bool m_bFinishOffLineSync = false;

        private System.Timers.Timer timer;

        //오프라인 삽입 쿼리중 오류쿼리 담아서 재시도
        public List<string> m_listQueryMissInsert = new List<string>();
        #endregion

        #region 오프라인 서버연결 동기화 동작
        /// <summary>
        /// OffLineSyncStart sets this from the saved settings. Data_Download then sets it to true
        /// and clears it only when the CS_ID stored in the local file names a different user.
        /// </summary>
        bool bSameID = false;

        /// <summary>
        /// Turns each row of array into an OffLineTableInfo, in the same order, which is also the
        /// download order. The order matters: for example, product_m must run before anything that
        /// uses its rows, and the authority tables are rebuilt in place.
        /// </summary>
        private void GetTableInfo()
        {
            // The list is rebuilt on every call, so calling OffLineSyncStart again does not add
            // duplicate tables.
            m_DownLoadList = new List<OffLineTableInfo>();

            for (int i = 0; i < array.GetLength(0); i++)
            {
                OffLineTableInfo ot = new OffLineTableInfo();

                ot.sTableName = array[i, 0].ToString();
                ot.sKeyName = array[i, 1].ToString();
                ot.sTitleName = array[i, 2].ToString();
                ot.sUpdateColumnName = array[i, 3].ToString();
                ot.sBigo = array[i, 4].ToString();
                // bool.Parse accepts "true" or "false" in any case and throws on any other text.
                // Inside OffLineSyncStart that exception is caught silently, and the sync stops
                // before any download.
                ot.bPKeyTypeNum = bool.Parse(array[i, 5].ToString());
                ot.bAutoIncrementKey = bool.Parse(array[i, 6].ToString());


                // With CurrntStockEx set, stock_current is left out, so 31 of the 32 array rows
                // are downloaded and the local stock table keeps its old rows.
                if (ot.sTableName == "stock_current" && GVar.OffLineSyncSetInfo.CurrntStockEx == true)
                {
                    //재고제외 설정인 경우 동기화 리스트에서 제외
                }
                else
                {
                    m_DownLoadList.Add(ot);
                }
            }
        }

        //테이블리스트
        private List<OffLineTableInfo> m_DownLoadList;

        /// <summary>
        /// 오프라인DB 동기화 시작 CS의 dbeivs로 DB설정 상태 변경X
        /// </summary>
        public void OffLineSyncStart()
        {
            // Any exception here ends the start with no log line; only Data_Download logs its own
            // failures.
            try
            {
                AutoSyncSendMsg("동기화 시작");

                // The first flag increments today's stored count and resets SyncThisCount to 0 for
                // this run of the program.
                CountCheck(true);
                // The server connection becomes the source that every Data_Download_Sub reads
                // from.
                m_dbOffMysql = GVar.Db;

                // Opens the template file first. If that works, ChkDbpath runs AppDbPatch on the
                // template, and a failed check stops the start here. If the template cannot be
                // opened, no patch runs and the start goes on.
                if (AppInit("empty"))
                {
                    if (!ChkDbpath())
                        return;
                }

                // Closes the template connection before AppInit may copy the template file to
                // create the per-user file.
                m_dbOff.CloseDB(true);
                
                // Opens DBS\dbOffLine_<id>.mdb, copying the template if the file is missing. This
                // also sets bConnectedSuccess, which Data_Download checks.
                AppInit("");

                GetTableInfo();

                // The id saved by the previous start, or "" on the first start on this machine.
                sLastConnectCS = J3Main.Properties.Settings.Default.OffLineLastConnectID;

                // Example: a DbUser of "shop1_off" gives "shop1". If the saved id is "" or also
                // "shop1", bSameID becomes true; a saved "shop2" makes it false.
                if (sLastConnectCS == string.Empty || sLastConnectCS == GVar.Db.DbUser.Replace("_off", ""))
                {
                    bSameID = true;
                }
                else
                {
                    bSameID = false;
                }               
                // The new id is saved before the download begins, so a failed download still
                // leaves it recorded.
                sLastConnectCS = GVar.Db.DbUser.Replace("_off", "");
                J3Main.Properties.Settings.Default.OffLineLastConnectID = sLastConnectCS;
                J3Main.Properties.Settings.Default.Save();
                
                // Data_Download checks the local CS_ID option again, so the result of the bSameID
                // test above does not decide the outcome by itself.
                Data_Download();           
            }
            catch
            {

            }
        }


        /// <summary>
        /// 동기화 횟수(해당 프로그램이 몇번 동기화 됬는지 CS X)
        /// </summary>
        /// <param name="bFirst"></param>
        private void CountCheck(bool bFirst = false)
        {
            // The SyncCount setting holds "yyyy-MM-dd;n". When the date is today and a flag is
            // set, n grows by one; for example, "<today>;4" becomes "<today>;5". A different date
            // or a value without exactly two parts resets the count to 1. The new value is saved
            // only when bFirst or bCountCheck is set; otherwise GVar.SyncCount just shows the
            // stored count.
            try
            {
                string[] syncInfo = J3Main.Properties.Settings.Default.SyncCount.Split(';');

                string now = string.Format("{0:yyyy-MM-dd}", DateTime.Now);
                int iSync = 1;

                if (syncInfo.Length == 2)
                {
                    if (syncInfo[0] == now)
                    {
                        iSync = GMod.ConvertToInt(syncInfo[1]);

                        // bCountCheck becomes true only after a download finishes, so the first
                        // Data_Download after the start does not count twice.
                        if (bCountCheck || bFirst)
                            iSync += 1;
                    }
                }

                // AutoSyncSendMsg uses this as the four-digit prefix of each log line.
                GVar.SyncCount = iSync;
                
                if (bCountCheck || bFirst)
                {
                    J3Main.Properties.Settings.Default.SyncCount = string.Format("{0};{1}", now, iSync.ToString());
                    J3Main.Properties.Settings.Default.Save();
                }

                // SyncThisCount is 0 after the start and grows by one on each later call, which
                // Data_Download makes once per run.
                if (bFirst == true)
                {
                    GVar.SyncThisCount = 0;
                }
                else
                {
                    GVar.SyncThisCount++;
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Appends one line to LOG\yyyy_MM_dd_sync.log under BaseDirectory\OffLineSync. With
        /// SyncCount 7 the line reads "0007. [14:03:22] msg". When bStatusText is true, _Status.log
        /// is overwritten with "[14:03] msg", so it always holds only the latest message. Any file
        /// error is ignored, so logging can never stop a sync.
        /// </summary>
        public void AutoSyncSendMsg(string sMsg, bool bStatusText = true)
        {
            try
            {

                string statusMsg = DateTime.Now.ToString("[HH:mm] ") + sMsg;

                sMsg = GVar.SyncCount.ToString().PadLeft(4, '0') + ". " + DateTime.Now.ToString("[HH:mm:ss] ") + sMsg;

                string sLogPath = AppDomain.CurrentDomain.BaseDirectory + @"\OffLineSync\LOG";

                FileDir.CreateDirectoryIfNotExist(sLogPath);

                System.IO.File.AppendAllText(sLogPath + @"\" + DateTime.Now.ToString("yyyy_MM_dd") + "_sync.log", sMsg + Environment.NewLine);
                if (bStatusText)
                {
                    System.IO.File.WriteAllText(sLogPath + @"\" + DateTime.Now.ToString("yyyy_MM_dd") + "_Status.log", statusMsg);
                }

            }
            catch
            {

            }
        }

        /// <summary>
        /// 데이터 다운로드
        /// </summary>
        public void Data_Download()
        {
            // Downloads every table in m_DownLoadList from the server into the local file. It then
            // writes the CS_ID and UserSetting options and a timing log entry.
            try
            {
                // Runs only after OpenOffDb has opened a local file in this session.
                if (!this.bConnectedSuccess) return;

                // Blocks a second download while one is running. The flag is cleared when the
                // download completes or throws.
                if (m_bDownLoading)
                {
                    AutoSyncSendMsg("--------------------------------------이미 오프라인 다운로드 진행중");
                    return;
                }
                AutoSyncSendMsg("오프라인 다운로드 진행");
                m_bDownLoading = true;

                string sSQL = string.Empty;
                int nCount = 0;

                // The count is only incremented here once an earlier download has completed and
                // set bCountCheck.
                CountCheck();
                AutoSyncSendMsg(" ");

                AutoSyncSendMsg("다운로드 시작");

                bSameID = true;

                // CS_ID records which server user filled this local file. An empty result means
                // the file has never been synced.
                sSQL = this.m_dbOff.ExecuteScalar("SELECT optvalue FROM options WHERE optname = 'OFF,CS_ID'");
                // A file filled by another user is not overwritten. Both ids are logged and the
                // download stops.
                if (sSQL != string.Empty && sSQL != GVar.Db.DbUser.Replace("_off", ""))
                {
                    bSameID = false;
                    AutoSyncSendMsg("현재 접속된 CS DB : " + GVar.Db.DbUser.Replace("_off", ""));
                    AutoSyncSendMsg("저장된 오프라인 DB : " + sSQL);
                    return;
                }

                bool bAllDataDown = GVar.OffLineSyncSetInfo.AllDataYn;

                // A file with no CS_ID always gets a full download, whatever AllDataYn says.
                if (sSQL == string.Empty)
                {
                    bAllDataDown = true;
                }

                if (!bSameID)
                {
                    AutoSyncSendMsg("새로운 아이디로 다운로드 중...");
                    AutoSyncSendMsg("동기화 중인 아이디 : " + sLastConnectCS);
                    bAllDataDown = true;
                }
                else
                {
                    AutoSyncSendMsg("동기화 중인 아이디 : " + sLastConnectCS);
                }

                //전체 다운로드 체크시 두개테이블 전부 삭제 후 동기화 (무결성 오류때문)
                if (bAllDataDown)
                {
                    this.m_dbOff.ExecuteNonQuerySilent(" DELETE FROM product_d");
                    this.m_dbOff.ExecuteNonQuerySilent(" DELETE FROM product_m");
                }

                Stopwatch sw = new Stopwatch();
                sw.Start();
                int nTotalCount = array.GetLength(0);

                if (GVar.OffLineSyncSetInfo.CurrntStockEx == true)                  //재고제외 설정이 True일 경우 재고 테이블 제외
                    nTotalCount = nTotalCount - 1;

                //오프라인 권한 테이블 정보 삭제
                this.m_dbOff.ExecuteNonQuerySilent("DELETE FROM authority_set");
                // Both authority tables are emptied on every run. Neither has an update column, so
                // both are refilled in full from the server.
                this.m_dbOff.ExecuteNonQuerySilent("DELETE FROM authority_item");

                int iTableCnt = 1;
                // Data_Download_Sub catches its own exceptions and returns 0, so a failing table
                // is logged as 0 rows and the loop goes on to the next one.
                foreach (var info in m_DownLoadList)
                {
                    AutoSyncSendMsg("[" + info.sTitleName + "] 다운로드 진행중...");

                    // Setting m_bFinish from outside stops the download before the next table. The
                    // option writes and timing log below are then skipped.
                    if (this.m_bFinish == true) return;

                    nCount = Data_Download_Sub(info.sTableName, info.sKeyName, info.sTitleName, info.sUpdateColumnName, info.sBigo, info.bPKeyTypeNum, info.bAutoIncrementKey, bAllDataDown,iTableCnt);

                    // The "latest changes" wording is used only for tables fetched by timestamp;
                    // full and key-only tables log a plain count.
                    if (!bAllDataDown && info.sUpdateColumnName != string.Empty)
                    {
                        AutoSyncSendMsg("[" + info.sTitleName + "] 다운로드 완료 (최근 변경 " + nCount.ToString() + "건)");
                    }
                    else
                    {
                        AutoSyncSendMsg("[" + info.sTitleName + "] 다운로드 완료 (" + nCount.ToString() + "건)");
                    }

                    iTableCnt++;
                }

                sSQL = string.Empty;
                // Both options are deleted and inserted again so that each keeps exactly one row.
                sSQL = " DELETE FROM options WHERE optname IN ('OFF,CS_ID', 'OFF,UserSetting')";
                this.m_dbOff.ExecuteNonQuerySilent(sSQL);

                sSQL = " INSERT INTO options (optname, optvalue)";
                sSQL += " SELECT * FROM ( ";
                // Each SELECT TOP 1 ... FROM options gives one constant row only if options
                // already has a row. options has just been downloaded, so normally both rows are
                // inserted. If options is empty, neither is.
                sSQL += " SELECT TOP 1 'OFF,CS_ID' AS optname , '" + GVar.Db.DbUser.Replace("_off", "") + "' AS optvalue FROM options";
                sSQL += " UNION ALL ";
                sSQL += " SELECT TOP 1 'OFF,UserSetting' AS optname , '" + GVar.OffLineSyncSetInfo.UserSettings + "' AS optvalue FROM options";
                sSQL += " ) AS a ";
                this.m_dbOff.ExecuteNonQuerySilent(sSQL);

                sw.Stop();
                string sWatchTime = string.Empty;

                // The format depends on the elapsed time. For example, 3725 s gives hours 1,
                // minutes 2 and seconds 5. 75 s shows only minutes and seconds, and 40 s shows
                // seconds alone.
                if (sw.Elapsed.Hours > 0)
                {
                    sWatchTime = sw.Elapsed.Hours.ToString() + "시간 " + sw.Elapsed.Minutes.ToString() + "분 " + sw.Elapsed.Seconds.ToString() + "초";
                }
                else if (sw.Elapsed.Minutes > 0)
                {
                    sWatchTime = sw.Elapsed.Minutes.ToString() + "분 " + sw.Elapsed.Seconds.ToString() + "초";
                }
                else
                {
                    sWatchTime = sw.Elapsed.Seconds.ToString() + "초";
                }

               System.Console.WriteLine("[동기화 완료] (소요시간 : " + sWatchTime + ")");
                AutoSyncSendMsg("[동기화 완료] (소요시간 : " + sWatchTime + ")");
               

                // Records the finish time, login id, computer name, duration and app version under
                // the DOWNFINISH option.
                LogTimeChange("DOWNFINISH", sWatchTime);
                AutoSyncSendMsg("------------------------------------------------------------------------------------------------", false);

                m_bDownLoading = false;
                // From now on, CountCheck calls in this session increment the saved daily count.
                bCountCheck = true;
            }
            catch (Exception ex)
            {
                // The lock is released so a later call can try again. bCountCheck is left
                // unchanged.
                AutoSyncSendMsg("오류로 인한 중단 : " + ex.Message);
                m_bDownLoading = false;
            }
        }

        /// <summary>
        /// 동기화 시간 로그
        /// </summary>
        /// <param name="strType"></param>
        /// <param name="strTime"></param>
        private void LogTimeChange(string sType, string sTime = "")
        {
            // Keeps the three newest entries, newest first and joined by commas, in the option
            // "OFF,<id>,<sType>". Each entry reads "time / login id / computer / duration /
            // version". GVar.LoginUser must already be loaded, because its UserID is read below.
            string sSQL;
            string sDtOptName = "OFF," + GVar.Db.DbUser.Replace("_off", "") + "," + sType;

            // Single quotes are doubled so the value can sit inside a SQL string literal.
            DataTable dt = this.m_dbOff.GetDataTable(" SELECT optname, optvalue FROM options WHERE optname = '" + sDtOptName.Replace("'", "''") + "'");

            string sOPtValue = string.Format("{0} / {1} / {2}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), GVar.LoginUser.UserID, GVar.MyPC.MyComputerName);
            if (sTime != string.Empty)
                sOPtValue += " / " + sTime;
            sOPtValue += " / " + GVar.AppVer;

            if (dt.Rows.Count > 0)
            {
                string sOldLog = dt.Rows[0]["optvalue"].ToString();
                string sChangeLog = string.Empty;

                if (sOldLog != string.Empty)
                {
                    string[] arrLog = sOldLog.Split(',');
                    // When the old value has more than nine comma parts, the last part and its
                    // comma are cut off before the new entry goes in front.
                    if (arrLog.Length > 9) sOldLog = sOldLog.Substring(0, sOldLog.Length - (arrLog[9].Length + 1));
                    sChangeLog = sOPtValue + "," + sOldLog;
                }
                else
                {
                    sChangeLog = sOPtValue;
                }

                List<string> listLog = new List<string>();
                listLog = sChangeLog.Split(',').ToList();

                // Only the first three parts are kept. Example: new entry N and old value "A,B,C"
                // give "N,A,B,C", which becomes "N,A,B".
                if (listLog.Count > 3)
                {
                    string RstLog = "";

                    for (int i = 0; i < 3; i++)
                    {
                        RstLog += listLog[i];
                        if (i < 2)
                            RstLog += ",";
                    }
                    sChangeLog = RstLog;
                }

                sSQL = "UPDATE options SET optvalue = '" + sChangeLog.Replace("'", "''") + "' WHERE optname = '" + sDtOptName.Replace("'", "''") + "'";

                // The code treats -1 from ExecuteNonQuerySilent as a failed UPDATE. It then
                // inserts a row that holds only the new entry.
                if (this.m_dbOff.ExecuteNonQuerySilent(sSQL) == -1)
                {
                    sSQL = "INSERT INTO options (optname, optvalue) VALUES('" + sDtOptName.Replace("'", "''") + "', '" + sOPtValue.Replace("'", "''") + "')";
                    this.m_dbOff.ExecuteNonQuerySilent(sSQL);
                }
            }
            else
            {
                // No row exists yet, so the first entry is inserted alone.
                sSQL = "INSERT INTO options (optname, optvalue) VALUES('" + sDtOptName.Replace("'", "''") + "', '" + sOPtValue.Replace("'", "''") + "')";
                this.m_dbOff.ExecuteNonQuerySilent(sSQL);
            }
        }


        /// <summary>
        /// Syncs one table. It fetches server rows, changed since the stored timestamp when there
        /// is one, and loads the whole local table into mdbDt. It deletes local rows that are gone
        /// from the server, merges the fetched rows into mdbDt and writes them back. product_m also
        /// brings its product_d rows. It returns the number of fetched server rows; it returns 0
        /// when none were fetched or when anything throws.
        /// </summary>
        private int Data_Download_Sub(string _sTable, string _sKey, string _sTitle, string sFiledLastDate = "", string sRemarks = "", bool _bPKeyTypeNum = false, bool _bAutoIncrementKey = false, bool _bAllDataDown = false, int _iTableCnt = 1)
        {
            string sSQL = string.Empty;
            string sSqlTable = string.Empty;
            string sLastDate = string.Empty;
            // A ready-quoted SQL literal. For example, id "shop1" and table "customers" give
            // 'OFF,shop1,customers'.
            string sKeyName = "'OFF," + sLastConnectCS + "," + _sTable + "'";
            // This keeps the real update column so the timestamp option is still refreshed after a
            // full download, which clears sFiledLastDate below.
            string sFiledLastDate1 = sFiledLastDate;
            DataTable sqlDt = new DataTable();
            DataTable mdbDt = new DataTable();
            DataTable dtChk = new DataTable();
            AutoSyncSendMsg("[" + _sTitle + "] 가져오는 중...");

            if (_bAllDataDown)
            {
                // A full download ignores the stored timestamp and fetches every server row.
                sFiledLastDate = string.Empty;
            }

            if (sFiledLastDate != string.Empty)
            {
                sLastDate = this.m_dbOff.ExecuteScalar("SELECT optvalue FROM options WHERE optname = " + sKeyName);
            }
            else
            {
                sLastDate = string.Empty;
            }

            sSQL = "SELECT * FROM " + _sTable;
            sSqlTable = sSQL;

            if (_sTable.Equals("options"))
            {
                // options rows whose names start with "addon_" are never fetched, so local addon
                // settings keep their values.
                sSQL += " WHERE optname NOT LIKE 'addon_%'";
            }
            else if (sFiledLastDate != string.Empty)
            {
                if (sLastDate != string.Empty)
                {
                    sLastDate = sLastDate.ConvertToDateTimeString();

                    // The >= comparison fetches again the rows that share the last stored
                    // timestamp. This way a row written in the same second as the last sync is not
                    // missed.
                    sSQL += " WHERE " + sFiledLastDate + " >= '" + sLastDate + "'";

                    sSQL += " ORDER BY " + sFiledLastDate;
                }
            }

            //디비에서 가져오기
            sqlDt = m_dbOffMysql.GetDataTable(sSQL);                         //CS
            // The whole server table is used only by the deletion pass below, to spot local rows
            // that no longer exist on the server.
            dtChk = m_dbOffMysql.GetDataTable(sSqlTable);                         //CS 전체 자료 가져옴

            Console.WriteLine($"sqlDt : {sSQL}");
            Console.WriteLine($"mdbSQL : {sSqlTable}");

            // When nothing changed, the method returns before opening the local table. The
            // deletion pass and the timestamp update are then both skipped.
            if (sqlDt.Rows.Count == 0)
            {
                return 0;
            }

            try
            {
                //오프라인 서버의 MDB로 DB연결
                OleDbConnection olecon = (OleDbConnection)m_dbOff.GetDbConnection();

                OleDbDataAdapter adapter = new OleDbDataAdapter();

                adapter.SelectCommand = new OleDbCommand(sSqlTable, olecon);

                OleDbCommandBuilder cmdBld = new OleDbCommandBuilder(adapter);

                cmdBld.QuotePrefix = "[";
                cmdBld.QuoteSuffix = "]";

                adapter.Fill(mdbDt);

                // A difference in column count is only logged. Copying by name continues, and a
                // local column that the server lacks makes the copy throw, which ends this table
                // with 0.
                if (sqlDt.Columns.Count != mdbDt.Columns.Count)
                {
                    AutoSyncSendMsg(_sTitle + " 자료 필드 수 맞지 않음");

                }

                int iSaveRow = 0;
                sSQL = string.Empty;

                //키필드 분리
                bool bMultiKey = false;
                // The array stays three nulls unless the key contains a comma. Keys of two or
                // three columns are handled; a single key uses _sKey directly.
                string[] arrKey = new string[3];
                if (_sKey != string.Empty && _sKey.Contains(","))
                {
                    arrKey = _sKey.Split(',');
                    bMultiKey = true;
                }

                //2021.05.10 전체 진행해야되는 자료들은 한번다 날리고 가볼랍니다.
                //이건 특별한 테이블이니깐
                bool bTableCleared = false;
                if (_bAllDataDown == true)
                {
                    // On a full download these four tables are emptied in the local file and then
                    // refilled by plain appends, with no key matching. mdbDt still holds the
                    // deleted rows, but they are unchanged and are not written again.
                    if (_sTable == "special_price" || _sTable == "customers" || _sTable == "account_cust" || _sTable == "credit_card")
                    {
                        m_dbOff.ExecuteNonQuerySilent(" DELETE FROM " + _sTable);
                        bTableCleared = true;
                    }
                }

                // Deletion pass: each local row whose key is not found in the full server table is
                // deleted from the local file. The row stays in mdbDt.
                if (_sTable != "options" && bTableCleared == false)
                {
                    foreach (DataRow rows in mdbDt.Rows)
                    {
                        string sPKeyVal = string.Empty;
                        DataRow[] sqldt;
                        if (_sKey != string.Empty)
                        {
                            if (bMultiKey == false)
                            {
                                sPKeyVal = rows[_sKey].ToString();
                                if (_bPKeyTypeNum == false)
                                {
                                    // Example: key code with value 15 gives the filter "code =
                                    // 15". With _bPKeyTypeNum true, key optname gives "optname =
                                    // 'x'".
                                    sqldt = dtChk.Select(_sKey + " = " + sPKeyVal);
                                }
                                else
                                {
                                    sqldt = dtChk.Select(_sKey + " = " + "'" + sPKeyVal + "'");
                                }

                                if (sqldt.Length == 0)
                                {
                                    sSQL = " DELETE FROM " + _sTable;

                                    if (_bPKeyTypeNum == false)
                                    {
                                        sSQL += " WHERE " + _sKey + " = " + sPKeyVal;
                                    }
                                    else
                                    {
                                        sSQL += " WHERE " + _sKey + " = '" + sPKeyVal + "'";
                                    }
                                    m_dbOff.ExecuteNonQuerySilent(sSQL);
                                }
                            }
                            else
                            {
                                // Composite keys of two parts compare all parts unquoted. The
                                // authority_set local table was emptied in Data_Download, so it
                                // has no rows to check here.
                                string sPKe1 = rows[arrKey[0].Trim()].ToString();
                                string sPKey2 = rows[arrKey[1].Trim()].ToString();

                                if(arrKey.Length == 2)
                                {
                                    sqldt = dtChk.Select(arrKey[0] + " = " + sPKe1 + " AND " + arrKey[1] + " = " + sPKey2);
                                    if (sqldt.Length == 0)
                                    {
                                        sSQL = " DELETE FROM " + _sTable;

                                        sSQL += " WHERE " + arrKey[0] + " = " + sPKe1 + " AND " + arrKey[1] + " = " + sPKey2;

                                        m_dbOff.ExecuteNonQuerySilent(sSQL);
                                    }
                                }
                                else
                                {
                                    string sPKey3 = rows[arrKey[2].Trim()].ToString();

                                    // For these two tables the first key part is compared unquoted
                                    // and the second and third quoted. The other three-part key,
                                    // stock_current, compares all three unquoted.
                                    if (_sTable == "user_config" || _sTable == "user_grid_config")
                                    {
                                        sqldt = dtChk.Select(arrKey[0] + " = " + sPKe1 + " AND " + arrKey[1] + " = '" + sPKey2 + "' AND " + arrKey[2] + " = '" + sPKey3 + "'");
                                    }
                                    else
                                    {
                                        sqldt = dtChk.Select(arrKey[0] + " = " + sPKe1 + " AND " + arrKey[1] + " = " + sPKey2 + " AND " + arrKey[2] + " = " + sPKey3);
                                    }
                                    
                                    if (sqldt.Length == 0)
                                    {
                                        sSQL = " DELETE FROM " + _sTable;

                                        if (_sTable == "user_config" || _sTable == "user_grid_config")
                                        {
                                            sSQL += " WHERE " + arrKey[0] + " = " + sPKe1 + " AND " + arrKey[1] + " = '" + sPKey2 + "' AND " + arrKey[2] + " = '" + sPKey3 + "'";
                                        }
                                        else
                                        {
                                            sSQL += " WHERE " + arrKey[0] + " = " + sPKe1 + " AND " + arrKey[1] + " = " + sPKey2 + " AND " + arrKey[2] + " = " + sPKey3;
                                        }
                                        m_dbOff.ExecuteNonQuerySilent(sSQL);
                                    }
                                }
                            }
                        }
                    }
                }


                //삽입쿼리는 업데이트가 잘안되니깐.. 업데이트 로직을 수행하는 방안으로 하자
                foreach (DataRow rows in sqlDt.Rows)
                {
                    // Merge pass: each fetched server row either overwrites the matching mdbDt row
                    // in memory or is added as a new row. Nothing reaches the local file until the
                    // write step further below.
                    if (_sKey != string.Empty)
                    {

                        if (_bAllDataDown == true)
                        {
                            // These tables were emptied above, so every server row is appended
                            // without a key lookup.
                            if(_sTable == "special_price" || _sTable == "customers" || _sTable == "account_cust" || _sTable == "credit_card")
                            {
                                AddRowIgnoreException(mdbDt, rows);
                                continue;
                            }                            
                        }

                        DataRow[] arrFindRow;

                        if (bMultiKey == false)
                        {
                            string sPKeyVal = rows[_sKey].ToString();

                            if (_bPKeyTypeNum == false)
                            {
                                arrFindRow = mdbDt.Select(_sKey + " = " + sPKeyVal);
                            }
                            else
                            {
                                arrFindRow = mdbDt.Select(_sKey + " = " + "'" + sPKeyVal + "'");
                            }
                        }
                        else
                        {
                            string sPKey1 = rows[arrKey[0].Trim()].ToString();
                            string sPKey2 = rows[arrKey[1].Trim()].ToString();

                            if (arrKey.Length == 2)
                            {
                                // authority_set is the only two-part key whose second part is
                                // matched quoted.
                                if (_sTable == "authority_set")
                                {
                                    arrFindRow = mdbDt.Select(arrKey[0] + " = " + sPKey1 + " AND " + arrKey[1] + " = '" + sPKey2 + "'");
                                }
                                else
                                {
                                    arrFindRow = mdbDt.Select(arrKey[0] + " = " + sPKey1 + " AND " + arrKey[1] + " = " + sPKey2);

                                }
                            }
                            else
                            {
                                string sPKey3 = rows[arrKey[2].Trim()].ToString();

                                if (_sTable == "user_config" || _sTable == "user_grid_config")
                                {
                                    arrFindRow = mdbDt.Select(arrKey[0] + " = " + sPKey1 + " AND " + arrKey[1] + " = '" + sPKey2 + "' AND " + arrKey[2] + " = '" + sPKey3 + "'");
                                }
                                else
                                {
                                    arrFindRow = mdbDt.Select(arrKey[0] + " = " + sPKey1 + " AND " + arrKey[1] + " = " + sPKey2 + " AND " + arrKey[2] + " = " + sPKey3);
                                }
                            }
                        }

                        // Only the first match is updated, column by column, by name. A local
                        // column missing from the server row throws, and the catch below ends the
                        // table with 0.
                        if (arrFindRow.Length > 0)
                        {
                            //기존 자료는 CS 값으로 갱신
                            int iFindIdx = mdbDt.Rows.IndexOf(arrFindRow[0]);
                            foreach (DataColumn col in mdbDt.Columns)
                            {
                                if (mdbDt.Rows[iFindIdx][col.ColumnName] != rows[col.ColumnName])
                                {
                                    mdbDt.Rows[iFindIdx][col.ColumnName] = rows[col.ColumnName];
                                }
                            }
                        }
                        else
                        {
                            // A failed add is swallowed by AddRowIgnoreException, so that server
                            // row is simply not written.
                            AddRowIgnoreException(mdbDt, rows);
                        }
                    }
                    iSaveRow++;
                }

                sSQL = string.Empty;

                // Collects single-row INSERTs that returned -1, so each one can be tried once more
                // after the table's other rows are written.
                m_listQueryMissInsert.Clear();
                //삽입을 하기위한 테이블 조회
                string sQueryInsert = string.Empty;
                // Values are written by type. Numeric types go in bare, strings through
                // InsertAppendA, booleans as 1 or 0, and DateTime as a quoted "yyyy-MM-dd
                // HH:mm:ss". A column whose type is in none of these groups gets no value from the
                // branches below.
                System.Type[] N_typeList = new Type[] { typeof(long), typeof(int), typeof(Int16), typeof(sbyte), typeof(double), typeof(byte), typeof(decimal), typeof(float) };
                System.Type S_typeList = typeof(string);
                System.Type[] B_typeList = new Type[] { typeof(bool), typeof(System.Boolean) };
                System.Type D_typeList = typeof(DateTime);
                System.Type I_typeList = typeof(int);
                System.Type L_typeList = typeof(long);

                // Auto_Increment 키이면 트랜젝션 방식 -> 입력된 pk 관련된 쿼리문으로 치환
                if (_bAutoIncrementKey == true)
                {
                    if (mdbDt.Rows.Count > 0)
                    {
                        bool bIsLarge = false;
                        // With 50 or more rows, or for product_m and product_category, each row
                        // runs as its own statement. Smaller tables collect their new rows into
                        // one INSERT ... SELECT over a UNION.
                        if (mdbDt.Rows.Count >= 50)
                        {
                            bIsLarge = true;
                        }
                        if (_sTable == "product_m" || _sTable == "product_category")
                        {
                            bIsLarge = true;
                        }

                        int nCount = 0;

                        AutoSyncSendMsg("[" + _sTitle + "] 다운로드 중...");

                        List<DataColumn> listColumns = new List<DataColumn>();

                        // Builds the column list. For columns a and b it reads " INSERT INTO t
                        // (`a`,`b` ) "; the trailing comma is cut off before the bracket.
                        sSQL = " INSERT INTO " + _sTable;
                        sSQL += " (";
                        foreach (DataColumn col in mdbDt.Columns)
                        {
                            sSQL += "`" + col.ColumnName + "`,";
                            listColumns.Add(col);
                        }
                        sSQL = sSQL.Substring(0, sSQL.Length - 1);
                        sSQL += " ) ";

                        // Prefix for the single-row form, INSERT INTO t (...) VALUES (.
                        sQueryInsert = sSQL + " VALUES ( ";

                        // sSQL continues as the batched form, INSERT INTO t (...) SELECT `a`,`b`
                        // FROM (, and each new row adds one UNION part to it.
                        sSQL += " SELECT ";
                        foreach (DataColumn colName in listColumns)
                        {
                            sSQL += "`" + colName.ColumnName + "`,";
                        }
                        sSQL = sSQL.Substring(0, sSQL.Length - 1);

                        sSQL += " FROM (";

                        bool bSaveSql = false;

                        StringBuilder sbSqlCol = new StringBuilder();
                        foreach (DataRow rowCol in mdbDt.Rows)
                        {
                            // sbSqlCol holds this row's "value AS `col`" list for the batch.
                            // sbSqlDual holds the same values for the VALUES list.
                            sbSqlCol.Remove(0, sbSqlCol.Length);
                            StringBuilder sbSqlDual = new StringBuilder();

                            string sPKeyVal = string.Empty;

                            foreach (DataColumn colName in listColumns)
                            {
                                // The key value is captured only when a column name equals the
                                // whole key string, so a composite key leaves it empty.
                                if (colName.ColumnName == _sKey)
                                {
                                    sPKeyVal = rowCol[colName.ColumnName].ToString();
                                }

                                // Null DateTime, int and long values become NULL. Nulls of every
                                // other type, including decimal and string, become ''.
                                if (rowCol[colName.ColumnName] == System.DBNull.Value)
                                {
                                    if (colName.DataType == D_typeList)
                                    {
                                        m_dbOff.InsertAppendN(sbSqlCol, "NULL");
                                        m_dbOff.InsertAppendN(sbSqlDual, "NULL");

                                    }
                                    else if (colName.DataType == I_typeList)
                                    {
                                        m_dbOff.InsertAppendN(sbSqlCol, "NULL");

                                        m_dbOff.InsertAppendN(sbSqlDual, "NULL");
                                    }
                                    else if (colName.DataType == L_typeList)
                                    {
                                        m_dbOff.InsertAppendN(sbSqlCol, "NULL");

                                        m_dbOff.InsertAppendN(sbSqlDual, "NULL");
                                    }
                                    else
                                    {
                                        m_dbOff.InsertAppendN(sbSqlCol, "''");
                                        m_dbOff.InsertAppendN(sbSqlDual, "''");
                                    }
                                }
                                else if (N_typeList.Contains(colName.DataType))
                                {
                                    m_dbOff.InsertAppendN(sbSqlCol, rowCol[colName.ColumnName]);
                                    m_dbOff.InsertAppendN(sbSqlDual, rowCol[colName.ColumnName]);
                                }
                                else if (colName.DataType == S_typeList)
                                {
                                    m_dbOff.InsertAppendA(sbSqlCol, rowCol[colName.ColumnName]);
                                    m_dbOff.InsertAppendA(sbSqlDual, rowCol[colName.ColumnName]);
                                }
                                else if (B_typeList.Contains(colName.DataType))
                                {
                                    // The boolean is read back from its "True" or "False" text and
                                    // written as 1 or 0.
                                    if (Boolean.Parse(rowCol[colName.ColumnName].ToString()) == true)
                                    {
                                        m_dbOff.InsertAppendN(sbSqlCol, "1");

                                        m_dbOff.InsertAppendN(sbSqlDual, "1");
                                    }
                                    else
                                    {
                                        m_dbOff.InsertAppendN(sbSqlCol, "0");

                                        m_dbOff.InsertAppendN(sbSqlDual, "0");
                                    }
                                }
                                else if (colName.DataType == D_typeList)
                                {
                                    m_dbOff.InsertAppendA(sbSqlCol, rowCol[colName.ColumnName].ToString().ConvertToDateTimeString());

                                    m_dbOff.InsertAppendA(sbSqlDual, rowCol[colName.ColumnName].ToString().ConvertToDateTimeString());
                                }

                                // Each value gets an alias, so every UNION part supplies the same
                                // column names in the same order.
                                sbSqlCol.Append(" AS `" + colName.ColumnName + "`");
                            }

                            // The row part is completed as SELECT TOP 1 values FROM dual when the
                            // local table has rows, or FROM db_version when it is empty. Each part
                            // ends with " UNION" and a line break.
                            if (m_dbOff.GetRowCount(_sTable) > 0)
                            {
                                sbSqlCol.AppendLine(" FROM dual  UNION");

                                sbSqlCol.Insert(0, "SELECT TOP 1 ");
                            }
                            else
                            {
                                sbSqlCol.AppendLine(" FROM db_version UNION");

                                sbSqlCol.Insert(0, "SELECT TOP 1 ");
                            }

                            // Closes the VALUES list, so sSql1 is a complete single-row INSERT for
                            // this row.
                            sbSqlDual.AppendLine(")");

                            string sSql1 = string.Empty;
                            sSql1 = sQueryInsert + sbSqlDual.ToString();

                            int count = 0;

                            // authority_set checks for an existing row with both key columns, the
                            // second one quoted. Other tables check only the single key.
                            if(_sTable == "authority_set")
                            {
                                //테이블의 기본키가 두개여서 해당키추가
                                string sPkey = rowCol[arrKey[0].Trim()].ToString();                                
                                string sPkey1 = rowCol[arrKey[1].Trim()].ToString();
                                if (arrKey.Length == 2)
                                {
                                    sPkey1 = rowCol[arrKey[1].Trim()].ToString();

                                    count = (int)m_dbOff.GetRowCount(_sTable, arrKey[0] + " = " + sPkey + " AND " + arrKey[1] + " = '" + sPkey1 + "'");
                                }
                            }
                            else
                            {
                                count = (int)m_dbOff.GetRowCount(_sTable, _sKey + " = " + sPKeyVal);
                            }

                            // In the per-row mode, a new key is inserted and queued for a retry if
                            // that fails. An existing key is deleted and then inserted again with
                            // the merged values.
                            if (bIsLarge == true)
                            {
                                if (count == 0)
                                {
                                    int iexn = m_dbOff.ExecuteNonQuerySilent(sSql1);
                                    if (iexn == -1)
                                    {
                                        m_listQueryMissInsert.Add(sSql1);
                                    }
                                }
                                else
                                {
                                    string sSql2 = "";
                                    sSql2 = string.Format("DELETE FROM {0} WHERE {1}", _sTable, _sKey + " = " + sPKeyVal);
                                    m_dbOff.ExecuteNonQuerySilent(sSql2);
                                    m_dbOff.ExecuteNonQuerySilent(sSql1);
                                }
                            }
                            else
                            {
                                // In the batched mode, existing keys are replaced at once. New
                                // rows join sSQL and are inserted together after the loop.
                                if (count > 0)
                                {
                                    sbSqlCol = new StringBuilder();
                                    m_dbOff.ExecuteNonQuerySilent(string.Format("DELETE FROM {0} WHERE {1}", _sTable, _sKey + " = " + sPKeyVal));
                                    m_dbOff.ExecuteNonQuerySilent(sSql1);
                                }
                                else
                                {
                                    sSQL += sbSqlCol;
                                    sbSqlCol = new StringBuilder();

                                    bSaveSql = true;
                                }
                            }

                            nCount++;
                        }

                        if (bIsLarge == false)
                        {
                            if (bSaveSql == true)
                            {
                                // Each part ends with " UNION" and the Windows line break.
                                // Removing seven characters ("UNION", CR and LF) leaves a space,
                                // and " ) " then closes the derived table.
                                sSQL = sSQL.Substring(0, sSQL.Length - 7);
                                sSQL += " ) ";

                                m_dbOff.ExecuteNonQuerySilent(sSQL);
                            }
                        }
                        
                        // Each failed insert is run once more. A second failure is not tracked.
                        if(m_listQueryMissInsert.Count > 0)
                        {
                            for(int i = 0; i < m_listQueryMissInsert.Count; i++)
                            {
                                m_dbOff.ExecuteNonQuerySilent(m_listQueryMissInsert[i]);
                            }
                        }
                    }
                }
                else
                {
                    AutoSyncSendMsg("[" + _sTitle + "] 다운로드 중...");

                    // Added rows become INSERTs and changed rows become UPDATEs through the
                    // command builder. The rows deleted earlier from the local file are no longer
                    // in mdbDt's pending changes.
                    adapter.UpdateCommand = cmdBld.GetUpdateCommand();
                    adapter.Update(mdbDt);
                }

                string sKeyName1 = string.Empty;

                // For product_m, the product_d rows of the fetched products are brought over as
                // well, with their own timestamp option.
                if (_sTable == "product_m")
                {
                    AutoSyncSendMsg("[" + _sTitle + " 상세] 다운로드 중...");

                    // Replaces the closing "m'" with "d'". For example, 'OFF,shop1,product_m'
                    // becomes 'OFF,shop1,product_d'.
                    sKeyName1 = sKeyName.Substring(0, sKeyName.Length - 2) + "d'";

                    // sFiledLastDate is empty on a full download, so product_d is emptied and then
                    // rebuilt from the fetched products.
                    if (sFiledLastDate != string.Empty)
                    {
                        sLastDate = this.m_dbOff.ExecuteScalar("SELECT optvalue FROM options WHERE optname = " + sKeyName1);
                    }
                    else
                    {
                        sLastDate = string.Empty;
                    }

                    sSQL = "SELECT * FROM product_d";
                    sSqlTable = sSQL;

                    if (sFiledLastDate != string.Empty)
                    {
                        if (sLastDate != string.Empty)
                        {
                            sLastDate = sLastDate.ConvertToDateTimeString();

                            sSQL += " WHERE " + sFiledLastDate + " >= '" + sLastDate + "'";

                            sSQL += " ORDER BY " + sFiledLastDate;
                        }
                        else
                        {
                            // With no stored product_d timestamp, the local detail table is
                            // emptied before it is refilled.
                            this.m_dbOff.ExecuteNonQuerySilent(" DELETE FROM product_d");
                        }
                    }
                    else
                    {
                        this.m_dbOff.ExecuteNonQuerySilent(" DELETE FROM product_d");
                    }

                    mdbDt = new DataTable();

                    //오프라인 서버의 MDB로 DB연결
                    olecon = (OleDbConnection)m_dbOff.GetDbConnection();

                    adapter = new OleDbDataAdapter();

                    // The condition is never true, so Fill loads only the product_d columns into
                    // an empty table.
                    sSqlTable += " WHERE 1<> 1";

                    adapter.SelectCommand = new OleDbCommand(sSqlTable, olecon);

                    cmdBld = new OleDbCommandBuilder(adapter);

                    cmdBld.QuotePrefix = "[";
                    cmdBld.QuoteSuffix = "]";

                    adapter.Fill(mdbDt);
                    // The server's product_d rows, filtered by the same timestamp when there is
                    // one. GVar.Db is the connection that OffLineSyncStart placed in m_dbOffMysql.
                    DataTable dtChk2 = GVar.Db.GetDataTable(sSQL);                         //CS 전체 자료 가져옴

                    iSaveRow = 0;

                    // Each fetched product_m row brings its server detail rows, matched by pcode =
                    // code with the value unquoted.
                    foreach (DataRow rows in sqlDt.Rows)
                    {
                        string val = rows["code"].ToString();
                        DataRow[] rows1 = dtChk2.Select("pcode = " + val);
                        if (rows1.Length > 0)
                        {
                            foreach (DataRow row1 in rows1)
                            {
                                AddRowIgnoreException(mdbDt, row1);
                            }
                        }
                        iSaveRow++;
                    }

                    iSaveRow = 0;
                    // The product_m condition holds on this path, so detail rows are always
                    // written with hand-built INSERT or UPDATE statements.
                    if ((sFiledLastDate != string.Empty && sLastDate != string.Empty) || _sTable == "product_m") // 키값옵션 체크하여 INSERT or REPLACE
                    {
                        List<DataColumn> listColumns = new List<DataColumn>();

                        string sInsertDetailQry = " INSERT INTO product_d";
                        sInsertDetailQry += " (";
                        foreach (DataColumn colm in mdbDt.Columns)
                        {
                            sInsertDetailQry += "`" + colm.ColumnName + "`,";

                            listColumns.Add(colm);
                        }

                        sInsertDetailQry = sInsertDetailQry.Substring(0, sInsertDetailQry.Length - 1);
                        sInsertDetailQry += " ) ";

                        sInsertDetailQry += " VALUES ( ";

                        string sUpdateDetailQry = "UPDATE product_d SET ";
                        iSaveRow = 0;
                        foreach (DataRow row in mdbDt.Rows)
                        {
                            sSQL = sInsertDetailQry;
                            sUpdateDetailQry = "UPDATE product_d SET ";

                            string get_pcode = "";
                            string get_ocode = "";
                            foreach (DataColumn colm in listColumns)
                            {
                                if (colm.ColumnName == "pcode")
                                {
                                    get_pcode = row[colm.ColumnName].ToString();
                                }
                                else if (colm.ColumnName == "ocode")
                                {
                                    get_ocode = row[colm.ColumnName].ToString();
                                }
                                else
                                {
                                    // pcode and ocode are left out of the SET list because they
                                    // form the WHERE clause of the UPDATE.
                                    sUpdateDetailQry += colm.ColumnName + " = ";
                                }

                                if (row[colm.ColumnName] == System.DBNull.Value)
                                {
                                    sSQL += "NULL";
                                    sUpdateDetailQry += " NULL";
                                }
                                else if (N_typeList.Contains(colm.DataType))
                                {
                                    // Numeric pcode and ocode values go only into the INSERT value
                                    // list.
                                    sSQL += row[colm.ColumnName].ToString();

                                    if (colm.ColumnName != "pcode" && colm.ColumnName != "ocode")
                                    {
                                        sUpdateDetailQry += row[colm.ColumnName].ToString();
                                    }
                                }
                                else if (colm.DataType == S_typeList)
                                {
                                    sSQL += "'" + row[colm.ColumnName].ToString().Replace("'", "''") + "'";

                                    sUpdateDetailQry += "'" + row[colm.ColumnName].ToString().Replace("'", "''") + "'";
                                }
                                else if (B_typeList.Contains(colm.DataType))
                                {
                                    if (Boolean.Parse(row[colm.ColumnName].ToString()) == true)
                                    {
                                        sSQL += "1";

                                        sUpdateDetailQry += " 1";
                                    }
                                    else
                                    {
                                        sSQL += "0";

                                        sUpdateDetailQry += " 0 ";
                                    }

                                }
                                else if (colm.DataType == D_typeList)
                                {
                                    // Dates are written as quoted "yyyy-MM-dd HH:mm:ss", or as ''
                                    // when the text does not parse.
                                    sSQL += "'" + row[colm.ColumnName].ToString().ConvertToDateTimeString() + "'";

                                    sUpdateDetailQry += "'" + row[colm.ColumnName].ToString().ConvertToDateTimeString() + "'";
                                }

                                sSQL += ",";

                                if (colm.ColumnName != "pcode" && colm.ColumnName != "ocode")
                                {
                                    sUpdateDetailQry += ",";
                                }
                            }


                            // The trailing comma is replaced with the closing bracket of VALUES.
                            sSQL = sSQL.Substring(0, sSQL.Length - 1) + ")";

                            // Detail rows are written only when their product exists in the local
                            // product_m. A row is inserted when no (pcode, ocode) row exists, and
                            // updated otherwise.
                            if (m_dbOff.GetRowCount(_sTable, _sKey + " = " + get_pcode) > 0)
                            {
                                if (m_dbOff.GetRowCount("product_d", " pcode = " + get_pcode + " AND ocode = " + get_ocode) == 0)
                                {
                                    m_dbOff.ExecuteNonQuerySilent(sSQL);
                                }
                                else
                                {
                                    // Removes the last comma of the SET list before the WHERE
                                    // clause is added.
                                    sUpdateDetailQry = sUpdateDetailQry.Substring(0, sUpdateDetailQry.Length - 1);
                                    sUpdateDetailQry += " WHERE pcode= " + get_pcode + " AND ocode = " + get_ocode;

                                    m_dbOff.ExecuteNonQuerySilent(sUpdateDetailQry);
                                }
                            }

                            iSaveRow++;
                        }
                    }
                    else
                    {
                        try
                        {
                            adapter.UpdateCommand = cmdBld.GetUpdateCommand();
                            adapter.Update(mdbDt);
                        }
                        catch(Exception d)
                        {
                            Console.WriteLine(d.Message.ToString());
                        }
                    }
                }

                //테이블별 최종변경일 업데이트
                if (sFiledLastDate1 != string.Empty)
                {
                    // Reads the largest update-column value now in the local table. The next run
                    // fetches rows at or after it.
                    sLastDate = m_dbOff.GetMaxData(_sTable, sFiledLastDate1, "");


                    // The option row is deleted and inserted again, so it is created when missing
                    // and never duplicated.
                    this.m_dbOff.ExecuteNonQuerySilent(" DELETE FROM options WHERE optname = " + sKeyName);
                    this.m_dbOff.ExecuteNonQuerySilent(" INSERT INTO options ( optname, optvalue ) VALUES ( " + sKeyName + ", '" + sLastDate.ConvertToDateTimeString() + "')");
                    Console.WriteLine(sKeyName);

                    if (_sTable == "product_m")
                    {
                        // product_d gets its own timestamp under the "d" key, read from its own
                        // update column.
                        sLastDate = m_dbOff.GetMaxData("product_d", sFiledLastDate1, "");

                        this.m_dbOff.ExecuteNonQuerySilent(" DELETE FROM options WHERE optname = " + sKeyName1);
                        this.m_dbOff.ExecuteNonQuerySilent(" INSERT INTO options ( optname, optvalue ) VALUES ( " + sKeyName1 + ", '" + sLastDate.ConvertToDateTimeString() + "')");
                        Console.WriteLine(sKeyName1);
                    }
                }
                // Runs only when everything above succeeded. After an exception, the connection
                // and adapter are left as they are.
                olecon.Close();
                adapter.Dispose();
                cmdBld.Dispose();
            }
            catch (Exception e)
            {
                // The timestamp options are not advanced after a failure, so the next run fetches
                // the same rows again.
                Console.WriteLine("OLEDB Connection FAILED: " + e.Message);
                return 0;
            }

            // This count is the number of rows fetched from the server, not the number written
            // locally.
            return sqlDt.Rows.Count;
        }
        #endregion

        #region 오프라인 DB 초기화
        /// <summary>
        /// Makes sure the DBS folder exists and points sOffmdbPath at either the template or the
        /// per-user file. It creates the per-user file from the template when needed, then opens it
        /// and sets up logging. It returns false when the template is missing or the file cannot be
        /// opened.
        /// </summary>
        bool AppInit(string name)
        {

            /* 디렉토리 체크 */
            FileDir.CreateDirectoryIfNotExist(AppDomain.CurrentDomain.BaseDirectory + "DBS");

            /* SET DB */
            if (name.Equals("empty"))
            {
                sOffmdbPath = AppDomain.CurrentDomain.BaseDirectory + "DBS" + @"\dbOffLine_empty.mdb";
            }
            else
            {
                // Example: DbUser "shop1_off" gives DBS\dbOffLine_shop1.mdb.
                sOffmdbPath = AppDomain.CurrentDomain.BaseDirectory + "DBS" + @"\dbOffLine_" + GVar.Db.DbUser.Replace("_off", "") + ".mdb";

            }

            /* DB파일 체크 */
            if (System.IO.File.Exists(sOffmdbPath) == false)
            {
                string sEmptymdbPath = AppDomain.CurrentDomain.BaseDirectory + "DBS" + @"\dbOffLine_empty.mdb";
                if (System.IO.File.Exists(sEmptymdbPath) == false)
                {
                    // Without the template, neither the template nor a new per-user file can be
                    // opened, so the method stops with bConnectedSuccess false.
                    this.AutoSyncSendMsg("오프라인용 DB파일을 찾을 수 없습니다. " + sEmptymdbPath);
                    bConnectedSuccess = false;
                    return false;
                }

                // When the "empty" file is missing, the template check above has already returned
                // false. So a copy is only made for a per-user file.
                if (name.Equals("empty") == false)
                {
                    // A copy error throws out of AppInit to the caller's catch.
                    System.IO.File.Copy(sEmptymdbPath, sOffmdbPath);
                }
            }

            if (OpenOffDb() == false)
                return false;

            if (AppInitDb() == false)
                return false;

            return true;

        }
        #endregion

        #region DB Open
        /// <summary>
        /// Creates a new DbMDB for sOffmdbPath and drops the reference to the previous one.
        /// OffLineSyncStart closes the template connection itself before it reopens.
        /// </summary>
        bool OpenOffDb()
        {
            //DB클래스 설정
            if (this.m_dbOff != null)
                this.m_dbOff = null;

            m_dbOff = new DbMDB();

            string sCPassword = "ENCRYPTED_OFFLINE_DB_PASSWORD";
            // The stored password is decrypted with GVar.CRYPT_KEY before OpenDB uses it.
            sCPassword = Crypto.DecryptAES128(sCPassword, GVar.CRYPT_KEY);

            // The file is opened with the decrypted password and an empty user and second
            // argument.
            if (this.m_dbOff.OpenDB(sOffmdbPath, string.Empty, string.Empty, sCPassword) == false)
            {
                this.AutoSyncSendMsg("오프라인 DB 연결 실패");
                bConnectedSuccess = false;
                return false;
            }

            // Data_Download checks this flag, so only a successful open here allows a download.
            bConnectedSuccess = true;
            this.AutoSyncSendMsg("오프라인 DB 연결 성공: " + sOffmdbPath);
           
            return true;
        }
        #endregion

        #region DB 초기 설정
        bool AppInitDb()
        {
            // Sets up the local database's SQL log writer with monthly files. The method always
            // returns true.
            SqlLogWriteType nLogType = SqlLogWriteType.log_month;
            int logDay = 3;				//3달치
            bool isDllDebug = true;		// DLL 디버깅 로그 남기기
            this.m_dbOff.InitLogWriter(nLogType, logDay, isDllDebug);

            return true;
        }
        #endregion

        #region 오프라인 DB Error 패치
        /// <summary>
        /// Runs AppDbPatch's check on the currently open local file, which is the template when
        /// OffLineSyncStart calls it. false stops the start.
        /// </summary>
        bool ChkDbpath()
        {

            //DB체크하기
            AppDbPatch adp = new AppDbPatch();

            if (adp.CheckDBpatch(this.m_dbOff) == false)
            {
                return false;
            }

            return true;
        }
        #endregion

        #region DataTable 예외처리 Add
        /// <summary>
        /// Copies a server row into a new row of _mdbDt by column name and adds it. It returns
        /// false instead of throwing on any error, such as a missing column or a value that cannot
        /// be converted.
        /// </summary>
        private bool AddRowIgnoreException(DataTable _mdbDt, DataRow _sRows)
        {
            bool bRst = false;
            DataRow newDataRow = null;

            try
            {
                newDataRow = _mdbDt.NewRow();
				
                // When the target has as many columns as the source or fewer, every target column
                // must exist in the source.
                if(_mdbDt.Columns.Count == _sRows.Table.Columns.Count || _mdbDt.Columns.Count < _sRows.Table.Columns.Count)
				{
					foreach (DataColumn column in _mdbDt.Columns)
					{
						// Each copied value is also printed to the console.
						newDataRow[column.ColumnName] = _sRows[column.ColumnName];
						Console.WriteLine($"{column.ColumnName} : {_sRows[column.ColumnName]}");
					}
                    

				}
				else if (_mdbDt.Columns.Count > _sRows.Table.Columns.Count)
				{
					foreach (DataColumn column in _sRows.Table.Columns)
					{
						newDataRow[column.ColumnName] = _sRows[column.ColumnName];
						Console.WriteLine($"{column.ColumnName} : {_sRows[column.ColumnName]}");
					}
				}

                // The row is added in the Added state, so adapter.Update or the INSERT loop writes
                // it to the local file.
                _mdbDt.Rows.Add(newDataRow);
                bRst = true;
            }
            catch (Exception ex)
            {
                // A failed row is dropped. No caller in this class reads the return value.
                bRst = false;
            }

            return bRst;
        }
        #endregion
    }
}
