/*
 * Runs the offline synchronization as a single startup sequence. It first checks that no other
 * instance is running, then parses the semicolon-separated first command-line argument, opens the
 * database and verifies the login ID against the employees table. It then copies the remaining
 * sync options into GVar.OffLineSyncSetInfo, calls OffLineSyncStart and shuts down. Each stage
 * reports progress through AutoSyncSendMsg, and a failing stage shuts the application down before
 * the next stage runs. AppInit has to succeed before IsLoginOk, because the login query and
 * LoadLoginUserInfo both use the GVar.Db connection that OpenMainDb creates.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using MjLib.DB;
using MjLib;
using System.Data.Common;

namespace J3Main
{   
    public partial class App : Application
    {
        /// <summary>
        /// Created and owned in Application_Startup_Common and kept referenced for the
        /// application's lifetime, so a second process with the same assembly name gets createdNew
        /// false and stops.
        /// </summary>
        System.Threading.Mutex _mtx;

        #region Start
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            OffLineSync OffSync = new OffLineSync();

            string _sDomain = string.Empty;

            string _dbUserID = string.Empty;

            string _dbIP = string.Empty;
            string _dbName = string.Empty;
            string _dbUserName = string.Empty;
            string _userName = string.Empty;

            OffSync.AutoSyncSendMsg("프로그램 시작", true);

            //기본 스타트 로직
            if (!Application_Startup_Common(sender, e))
            {
                OffSync.AutoSyncSendMsg("프로그램 중복 실행으로 종료됨", true);
                Shutdown();
                return;
            }
            OffSync.AutoSyncSendMsg("OffLine STEP - 1", true);

            #region 인자값 조회
            //인자값 조건 체크
            string[] _args = e.Args;

            //인자값 5가지
            if (_args == null || _args.Length == 0)
            {
                OffSync.AutoSyncSendMsg("비정상적으로 실행으로 종료", true);

                MessageBox.Show("프로그램이 비정상적으로 실행되었습니다.");
                Shutdown();
                return;
            }

            //인자값 체크
            if (!_args[0].Replace("/", "").Contains("AUKEY54"))
            {
                OffSync.AutoSyncSendMsg("비정상적으로 실행으로 종료(step-1)", true);

                MessageBox.Show("프로그램이 비정상적으로 실행되었습니다.(step-1)");
                Shutdown();
                return;
            }
            OffSync.AutoSyncSendMsg("OffLine STEP - 2", true);

            // Slashes are removed before splitting, and the marker test above only needs the text
            // to appear somewhere in the argument. For example,
            // "AUKEY54;shop;user1;dbhost;True;False;opts" yields domain shop, database j3_shop and
            // DB user shop_off.
            string[] getArgs = _args[0].Replace("/", "").Split(';');
            _sDomain = getArgs[1];
            _userName = getArgs[2];
            _dbIP = getArgs[3];
            _dbName = string.Format("j3_{0}", _sDomain);
            _dbUserName = string.Format("{0}_off", _sDomain);
            OffSync.AutoSyncSendMsg("OffLine STEP - 3", true);
            //Change Mode : 인증로직 변경 ('13.10.16)
            if (!AppInit(_dbIP, _dbName, _dbUserName))
            {
                OffSync.AutoSyncSendMsg("DB 접속 실패로 인한 종료(step-1)", true);
                Shutdown();
                return;
            }
            OffSync.AutoSyncSendMsg("OffLine STEP - 4", true);

            // Runs only after AppInit, because the login lookup and LoadLoginUserInfo both query
            // through the GVar.Db instance that OpenMainDb just created.
            if (!IsLoginOk(_userName))
            {
                OffSync.AutoSyncSendMsg("로그인 실패로 인한 종료", true);
                Shutdown();
                return;
            }
            OffSync.AutoSyncSendMsg("OffLine STEP - 5", true);
            // Fields 4 to 6 are read only once login has succeeded. Convert.ToBoolean accepts True
            // or False in any letter case and throws FormatException for any other text.
            GVar.OffLineSyncSetInfo.AllDataYn = Convert.ToBoolean(getArgs[4]);
            GVar.OffLineSyncSetInfo.CurrntStockEx = Convert.ToBoolean(getArgs[5]);
            GVar.OffLineSyncSetInfo.UserSettings = getArgs[6];
            OffSync.AutoSyncSendMsg("OffLine STEP - 6", true);
            #endregion

            OffSync.AutoSyncSendMsg("오프라인 동기화 진행", true);

            OffSync.OffLineSyncStart();

            // Shuts the application down as soon as OffLineSyncStart returns; OnExit then closes
            // the database.
            base.Shutdown();
        }

        #endregion

        #region App Close

        public void ApplicationShutDown()
        {
            // Marshals the shutdown onto the application's dispatcher thread so it can be
            // requested from another thread; Invoke blocks the caller until the shutdown call has
            // run.
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() =>
            {
                base.Shutdown();
            }));
        }

        #endregion

        #region Login

        /// <summary>
        /// [기본 함수] 로그인 ID를 입력받아서 체크한다.
        /// </summary>
        /// <param name="_loginID">로그인 ID</param>
        /// <returns>성공여부</returns>
        private bool IsLoginOk(string _loginID)
        {
            // A null ID becomes an empty string. Backslashes and single quotes are doubled so the
            // value stays inside the quoted literal below; for example, O'Neil becomes O''Neil.
            string safeLoginID = (_loginID ?? string.Empty).Replace("\\", "\\\\").Replace("'", "''");

            StringBuilder sql = new StringBuilder();
            sql.Append("SELECT e.code FROM employees e");
            sql.Append(" WHERE e.hidden=0");
            sql.AppendFormat(" AND e.login_id = '{0}'", safeLoginID);
            string sql_cht = sql.ToString();

            DbDataReader dbReader;
            // Returns false without a reader when the query itself fails.
            if (!GVar.Db.ExecuteReader(sql_cht, out dbReader, true))
                return false;

            if (!dbReader.Read())
            {
                dbReader.Close();
                return false;
            }

            // Only the first matching non-hidden employee is used, and the cast requires the code
            // column to come back as a 32-bit integer.
            int userCode = (int)dbReader["code"];

            dbReader.Close();

            // Login succeeds only if this second lookup also finds the employee together with a
            // matching office row.
            return GMod.LoadLoginUserInfo(userCode);

        }

        #endregion

        #region etc function

        bool Application_Startup_Common(object sender, StartupEventArgs e)
        {
            #region 1. Multi Process Check

            // The name is derived from the assembly name, so every copy of the same executable
            // competes for one system-wide mutex.
            string mutex_name = Application.Current.GetType().Assembly.GetName().Name + "_MutaxCheck";
            bool createdNew = true;
            _mtx = new System.Threading.Mutex(true, mutex_name, out createdNew);
            if (!createdNew)
            {
                MjLib.MsgBox.ShowInformation(string.Format("이미 '{0}' 프로그램이 실행중입니다.", MjLib.ApplicationDetails.ProductName), "");
                return false;
            }
            #endregion

            return true;
        }
        #endregion

        #region App Close
        protected override void OnExit(ExitEventArgs e)
        {
            base.OnExit(e);
            // The null-conditional matters when startup stopped before OpenMainDb created GVar.Db,
            // for example on a duplicate instance or a bad argument.
            GVar.Db?.CloseDB(true);
        }
        #endregion

        #region Method
        /// <summary>
        /// [기본함수] DB 를 열고 DB 로그 설정을 초기화하는 함수.
        /// </summary>
        /// <param name="_dbIP"></param>
        /// <param name="_dbName"></param>
        /// <param name="_dbUserID"></param>
        public bool AppInit(string _dbIP, string _dbName, string _dbUserID)
        {
            //DB Open
            if (!OpenMainDb(_dbIP, _dbName, _dbUserID))
                return false;

            // Must follow OpenMainDb, because it configures logging on the GVar.Db instance that
            // call assigns.
            if (!AppInitDb())
                return false;

            return true;
        }

        private bool OpenMainDb(string _dbIP, string _dbName, string _dbUserID)
        {
            // Each call replaces GVar.Db with a new connection object.
            GVar.Db = new DbMySQL();

            string pw = "<ENCRYPTED_DB_PASSWORD>";

            pw = Crypto.DecryptAES128(pw, GVar.CRYPT_KEY);
            // Extra connection options: user variables are allowed in SQL, the character set is
            // UTF-8, and a default command timeout of 0 means commands have no time limit in the
            // MySQL connector.
            bool b = GVar.Db.OpenDB(_dbIP, _dbName, _dbUserID, pw, ";allow user variables=true;CharSet=utf8;default command timeout=0;");
            if (!b)
                return false;

            return true;
        }

        /// <summary>
        /// AppInit 함수에서 호출되는 함수로, DB 로그 기록 방식을 설정한다.
        /// </summary>
        private bool AppInitDb()
        {
            SqlLogWriteType sqlWriteType = SqlLogWriteType.Error;
            int nCommandTimeOutTime = 3; //3초로 둔다.
            bool bWriteParamDetail = true;

            // Only errors are logged, with parameter details included.
            GVar.Db.InitLogWriter(sqlWriteType, nCommandTimeOutTime, bWriteParamDetail);

            return true;
        }
        #endregion
    }
}
