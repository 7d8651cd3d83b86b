/*
 * Runs an offline synchronisation on a background worker and mirrors its progress, messages and
 * completion in this window, and shows each user's recent download and upload history kept in the
 * local MDB options table. On load the window turns the table array into a download list, skipping
 * stock_current when the window config says so. When the content first renders, the worker creates
 * an OffLineSync object, subscribes this window's handlers to its events and starts it. The
 * handlers marshal every UI change through the dispatcher. After the sync object's start call
 * returns, its MDB handle is copied into m_dbOff; the history display, the row-count debug button
 * and Window_Closing all use that handle.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Threading;

using MjLib;
using MjLib.DB;

using J3Main;
using System.Diagnostics;
using System.Windows.Input;
using J3Main.Modules;

namespace J3Main
{
    /// <summary>
    /// OffLineSyncWindow.xaml에 대한 상호 작용 논리
    /// </summary>	
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class OffLineSyncWindow : Window
    {
        /// <summary>
        /// Per-window user config from GMod.GetUserConfig, keyed by this type's name. GetTableInfo
        /// reads it, the option dialog receives it and GMod.WindowClosingCommon gets it on close.
        /// </summary>
        private IConfigManager m_cfgForm;
        /// <summary>
        /// Borrowed from the OffLineSync instance once its start call returns, so it stays null
        /// until then. Window_Closing closes it and sets it back to null.
        /// </summary>
        private DbMDB m_dbOff;           // 오프라인 데이타베이스 
        /// <summary>
        /// Copied from the sync object together with m_dbOff, and only when that handle is
        /// non-null.
        /// </summary>
        private bool bConnectedSuccess; // MDB 에 잘 접속 했는지 여부

        /// <summary>
        /// Passed to the OffLineSync constructor and used in Window_ContentRendered to choose
        /// between the full layout with history and a compact 470-pixel layout.
        /// </summary>
        public bool m_bAutoSync;

        string sLastConnectCS = string.Empty;

        /// <summary>
        /// Created on the worker thread in DoWork and null before that. btnUpload_Click checks it
        /// for null and reads its download and upload flags.
        /// </summary>
        OffLineSync off;

        private BackgroundWorker _OffLineBackworker;

        /// <summary>
        /// Filled by GetTableInfo in array order and walked by btnDebug_Click.
        /// </summary>
        private List<OffLineTableInfo> m_DownLoadList;
        /// <summary>
        /// One parsed row of the array: table name, key column list, display title, update-date
        /// column, remark and two key flags.
        /// </summary>
        private class OffLineTableInfo
        {
            public string sTableName = string.Empty;
            public string sKeyName = string.Empty;              // 업데이트 할 테이블, 키 칼럼명
            public string sTitleName = string.Empty;            // 업데이트 할 테이블명 (화면표시용 한글)
            public string sUpdateColumnName = string.Empty;     // 수정일자를 가지고 있는 칼럼명
            /// <summary>
            /// Taken from column 4, which is empty in every row of the array.
            /// </summary>
            public string sBigo = string.Empty;
            public bool bPKeyTypeNum = false;                   //Key값이 숫자인지 체크
            public bool bAutoIncrementKey = false;              //Key값이 AutoIncrement인지
        }

        // 배열 부분의 순서 중요함. (참조코딩에서 참조부터 순서대로 해야 함)

        private string[,] array = {
              {"authority_user_group", "code", Properties.Resources.Str04553, "data_updated", "", "false", "false"}
            , {"office_category", "code", Properties.Resources.Str03817, "data_updated", "", "false", "false"}
            , {"offices", "code", Properties.Resources.Str01333, "data_updated", "", "false", "false"}
            , {"storehouses", "code", Properties.Resources.Str00984, "data_updated", "", "false", "false"}            
            , {"office_x_storehouse", "ocode,scode", Properties.Resources.Str04552, "", "", "false", "false"}            
            , {"customer_category", "code", Properties.Resources.Str03823, "data_updated", "", "false", "false"}
            , {"customer_category2", "code", Properties.Resources.Str03818, "data_updated", "", "false", "false"}
            , {"customer_category3", "code", Properties.Resources.Str03821, "data_updated", "", "false", "false"}
            , {"depart", "code", Properties.Resources.Str01781, "data_updated", "", "false", "false"}
            , {"employees", "code", Properties.Resources.Str00835, "data_updated", "", "false", "false"}            
            , {"bankbook", "nidx", Properties.Resources.Str03740, "data_updated", "", "false", "true"}            
            , {"customers", "code", Properties.Resources.Str00705, "data_updated", "", "false", "false"}
            , {"credit_card", "nidx", Properties.Resources.Str02436, "data_updated", "", "false", "true"}            
            , {"account_cust", "code", Properties.Resources.Str04554, "data_updated", "", "true", "false"}         
            , {"product_maker", "code", Properties.Resources.Str01298, "data_updated", "", "true", "false"}
            , {"product_category", "code", Properties.Resources.Str03816, "data_updated", "", "false", "true"}
            , {"product_category2", "code", Properties.Resources.Str03822, "data_updated", "", "false", "false"}
            , {"product_category3", "code", Properties.Resources.Str03824, "data_updated", "", "false", "false"}
            , {"product_m", "code", Properties.Resources.Str01433, "data_updated", "", "false", "true"}            
            , {"authority_item", "code", Properties.Resources.Str04555, "", "", "true", "false"}
            , {"authority_set", "auth_group_code,auth_item_code", Properties.Resources.Str00776, "", "", "false", "true"}
            , {"stock_current", "pcode,ocode,scode", Properties.Resources.Str04558, "data_updated", "", "false", "false"}
            , {"multi_price", "nidx", Properties.Resources.Str00944, "data_updated", "", "false", "false"}

            , {"options", "optname", Properties.Resources.Str00340, "", "", "true", "false"}
            , {"user_config", "user_code,menu_name,config_key", Properties.Resources.Str04556, "", "", "true", "false"}
            , {"user_grid_config", "user_code,menu_name,grid_name", Properties.Resources.Str04557, "", "", "true", "false"}   

            , {"special_price", "nidx", Properties.Resources.Str02113, "data_updated", "", "false", "false"}
            , {"special_dc", "nidx", Properties.Resources.Str02096, "data_updated", "", "false", "false"}
            , {"product_category_dc", "ccode,prod_cate_code", Properties.Resources.Str03802, "", "", "false", "false"}
        };

        /************************************************************************************************/
        /* 1.생성자                                                                                      */
        /************************************************************************************************/
        public OffLineSyncWindow()
        {
            InitializeComponent();

            // The config must exist before Loaded fires, because GetTableInfo reads it there.
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
        }

        /************************************************************************************************/
        /* 2.폼 로딩                                                                                     */
        /************************************************************************************************/
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded runs before ContentRendered, so the download list is built before the worker
            // starts.
            if (!InitControls())
            {
                Close();
                return;
            }
        }

        #region 초기화

        /// <summary>
        /// 초기화 자료를 불러온다.
        /// </summary>
        private bool InitControls()
        {
            GetTableInfo();
            return true;
        }


        /// <summary>
        /// Copies each array row into an OffLineTableInfo and keeps the array's row order in the
        /// list.
        /// </summary>
        private void GetTableInfo()
        {
            m_DownLoadList = new List<OffLineTableInfo>();
            // GetLength(0) is the number of rows; every row has seven columns, read as indices 0
            // to 6.
            for (int tableIndex = 0; tableIndex < array.GetLength(0); tableIndex++)
            {
                OffLineTableInfo dlInfo = new OffLineTableInfo();
                dlInfo.sTableName = array[tableIndex, 0].ToString();
                dlInfo.sKeyName = array[tableIndex, 1].ToString();
                dlInfo.sTitleName = array[tableIndex, 2].ToString();
                dlInfo.sUpdateColumnName = array[tableIndex, 3].ToString();
                dlInfo.sBigo = array[tableIndex, 4].ToString();
                // Boolean.Parse accepts "true" or "false" in any letter case and throws
                // FormatException on any other text.
                dlInfo.bPKeyTypeNum = Boolean.Parse(array[tableIndex, 5].ToString());
                dlInfo.bAutoIncrementKey = Boolean.Parse(array[tableIndex, 6].ToString());

                // The default "True" means stock_current is left out unless the config explicitly
                // stores false; a stored value that is not a boolean makes bool.Parse throw.
                if (dlInfo.sTableName == "stock_current")
                {
                    if (bool.Parse(m_cfgForm.GetValue("현재고제외", "True")) == true)
                    {
                        continue;
                    }
                }

                m_DownLoadList.Add(dlInfo);

            }

        }
        #endregion


        /************************************************************************************************/
        /* 3.명령                                                                                        */
        /************************************************************************************************/
        //*********
        // Content Rendered, 최초로 그려지고 나서 시작할 시사항들 리스트 같이 초기화
        //*********
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // ContentRendered fires once after the first render, so one worker is created per
            // window.
            _OffLineBackworker = new BackgroundWorker();
            _OffLineBackworker.DoWork += new DoWorkEventHandler(_OffLineBackworker_DoWork);
            _OffLineBackworker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_OffLineBackworker_RunWorkerCompleted);
            // Needed because CancelAsync, called in the completion handler, throws
            // InvalidOperationException when cancellation support is off.
            _OffLineBackworker.WorkerSupportsCancellation = true;

            if (!_OffLineBackworker.IsBusy)
            {
                _OffLineBackworker.RunWorkerAsync();
            }

            // In manual mode the history is read at once; if m_dbOff has not yet been copied from
            // the sync object, every slot shows "?" until RunWorkerCompleted reads it again.
            if (!m_bAutoSync)
            {
                LogTimeRead("DOWNFINISH");
                LogTimeRead("UPLOADFINISH");
            }
            else
            {
                // Called from the UI thread, so Invoke runs the resize synchronously; auto mode
                // shrinks the top row to 70 and the window to 470.
                row1.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() =>
                {
                    this.row1.Height = new GridLength(70);
                }));

                this.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() =>
                {
                    this.Height = 470;
                }));

            }


        }

        /// <summary>
        /// Downloader기능수행하는 메서드
        /// </summary>
        private void _OffLineBackworker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread, so the subscribed handlers may run off the UI thread;
            // that is why each of them goes through a Dispatcher.
            off = new OffLineSync(m_bAutoSync);

            off.offLineSyncCompletedEvt += new OffLineSyncCompleted(off_offLineSyncCompletedEvt);
            off.OffLineSyncSendMsg += new OffLineSyncSendMsg(off_OffLineSyncSendMsg);
            off.OffLineSyncProgressChange += new OffLineSyncProgressChange(off_OffLineSyncProgressChange);

            off.OffLineSyncDownLoadCompleted += new OffLineSyncDownLoadCompleted(off_OffLineSyncDownLoadCompleted);
            off.OffLineSyncUpLoadCompleted += new OffLineSyncUpLoadCompleted(off_OffLineSyncUpLoadCompleted);

            // The MDB handle is read only after this call returns.
            off.OffLineSyncStart();

            // A null handle leaves m_dbOff and bConnectedSuccess as they were.
            if (off.m_dbOff != null)
            {
                m_dbOff = off.m_dbOff;
                bConnectedSuccess = off.bConnectedSuccess;
            }

        }

        /// <summary>
        /// 백그라운드 작업 완료 시 로그 시간을 다시 읽어 들인다.
        /// </summary>
        private void _OffLineBackworker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // BackgroundWorker raises this on the UI thread. By now m_dbOff may be set, so both
            // histories are read again with real data.
            LogTimeRead("DOWNFINISH");
            LogTimeRead("UPLOADFINISH");
        }

        #region DLL 이벤트

        /// <summary>
        /// 업로드중에 발생하는 완료 이벤트 핸들러.
        /// </summary>
        private void off_OffLineSyncUpLoadCompleted()
        {
            // LogTimeRead does its own dispatching; only the cursor reset needs an explicit Invoke
            // here.
            LogTimeRead("UPLOADFINISH");
            this.Dispatcher.Invoke(new Action(() =>
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }));
        }

        /// <summary>
        /// 다운로드중에 발생하는 완료 이벤트 핸들러.
        /// </summary>
        private void off_OffLineSyncDownLoadCompleted()
        {
            LogTimeRead("DOWNFINISH");
            this.Dispatcher.Invoke(new Action(() =>
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }));
        }

        /// <summary>
        /// 다운로드중에 발생하는 프로그래스 체인지 핸들러.
        /// - 현재 프로그래스바
        /// - 토탈 프로그래스바
        /// </summary>
        /// <param name="sType"></param>
        /// <param name="iCount"></param>
        private void off_OffLineSyncProgressChange(string sType, int iCount)
        {
            // Four type strings are recognised, two for each progress bar (maximum or value); any
            // other string is ignored.
            if (sType == "CurProcessMax")
            {
                m_curProgressBar.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() =>
                {
                    UpdateProgressUtil.SetMaximum(m_curProgressBar, iCount);
                }));

            }
            else if (sType == "CurProcessSetValue")
            {
                m_curProgressBar.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() =>
                {
                    UpdateProgressUtil.SetValue(m_curProgressBar, iCount);
                }));
            }
            else if (sType == "TotProcessMax")
            {
                m_totalProgressBar.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() =>
                {
                    UpdateProgressUtil.SetMaximum(m_totalProgressBar, iCount);
                }));
            }
            else if (sType == "TotProcessSetValue")
            {
                m_totalProgressBar.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() =>
                {
                    UpdateProgressUtil.SetValue(m_totalProgressBar, iCount);
                }));
            }
        }

        /// <summary>
        /// 동기화 완료 이벤트 핸들러.
        /// - 성공하면 창을 닫는다.
        /// </summary>
        /// <param name="bSuccess"></param>
        private void off_offLineSyncCompletedEvt(bool bSuccess)
        {
            // Only success closes the window; on failure it stays open so the logged messages can
            // still be read.
            if (bSuccess)
            {
                // CancelAsync only raises the worker's CancellationPending flag.
                _OffLineBackworker.CancelAsync();
                _OffLineBackworker.Dispose();

                // Close is marshalled because this handler can be raised from the worker thread.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    Close();
                }));
            }
        }

        private void off_OffLineSyncSendMsgBox(string sTitle, string sMsg)
        {
            MjLib.MsgBox.ShowInformation(this, sTitle, sMsg);
        }

        /// <summary>
        /// 동기화 중에 발생하는 메세지 이벤트 핸들러.
        /// - type 1 이면 상태 라벨, 그 외에는 로그에 표시
        /// </summary>
        /// <param name="sMsg"></param>
        /// <param name="type"></param>
        private void off_OffLineSyncSendMsg(string sMsg, int type)
        {
            // Type 1 replaces the status label text; every other type is appended to the log box
            // with a timestamp by showMessage.
            if (type == 1)
            {
                lblState.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() =>
                {
                    lblState.Content = sMsg;
                }));
            }
            else
            {
                showMessage(sMsg);
            }
        }

        #endregion

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The MDB is closed before the common closing routine runs, and the field is cleared
            // so later reads see null.
            if (m_dbOff != null)
            {
                m_dbOff.CloseDB();
                m_dbOff = null;
            }

            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        /************************************************************************************************/
        /* 3.명령                                                                                        */
        /************************************************************************************************/
        //*********
        // 실행
        //*********
        private void btnDownload_Click(object sender, RoutedEventArgs e)
        {
            // Hands the sync to GMod with true, asks the main window to show its offline status,
            // and then closes this window.
            GMod.StartOffLineSync(true);

            this.Focus();
            ((MainWindow)System.Windows.Application.Current.MainWindow).OffLineStatusShow();
            Close();
        }

        /// <summary>
        /// 업로드 버튼 클릭
        /// - 업로드 작업은 OffLineSync클래스에서 처리
        /// </summary>
        private void btnUpload_Click(object sender, RoutedEventArgs e)
        {
            bool bSuccess = false;

            // Refuses to start while the sync object reports a download or an upload in progress;
            // the download flag is checked first.
            if (off != null)
            {
                if(off.m_bDownLoading == true)
                {
                    MjLib.MsgBox.ShowInformation(Properties.Resources.Str04559);
                    return;
                }
                else if(off.m_bUpLoading == true)
                {
                    MjLib.MsgBox.ShowInformation(Properties.Resources.Str04560);
                    return;
                }
            }

            this.Cursor = Cursors.Wait;

            if (off != null)
            {
                // bSuccess is passed by reference but is not read afterwards here.
                off.Data_Upload(ref bSuccess);
            }

            this.Focus();
        }

        private void btnSet_Click(object sender, RoutedEventArgs e)
        {
            // Any change the dialog makes to m_cfgForm reaches the table list only through
            // GetTableInfo, which runs on window load.
            OffLineSyncOptionWindow dlg = new OffLineSyncOptionWindow(m_cfgForm);
            if (dlg.ShowDialog() != true)
            {
                return;
            }

            this.Focus();
        }

        /// <summary>
        /// Compares the row count of each listed table in the MDB with the count from GVar.Db and
        /// logs one line per table. For example, 120 MDB rows against 118 logs "... MDB: 120 / SQL:
        /// 118 XXXXXXXXXX". Does nothing while m_dbOff is null.
        /// </summary>
        private void btnDebug_Click(object sender, RoutedEventArgs e)
        {
            if (m_dbOff == null)
            {
                return;
            }

            foreach (OffLineTableInfo dlInfo in m_DownLoadList)
            {
                int iMdbCnt = m_dbOff.GetRowCount(dlInfo.sTableName, "");
                int iSqlCnt = GVar.Db.GetRowCount(dlInfo.sTableName, "");

                string sLine = dlInfo.sTitleName + " " + dlInfo.sTableName + " MDB: " + iMdbCnt.ToString() + " / SQL: " + iSqlCnt.ToString();

                if (iMdbCnt != iSqlCnt)
                {
                    sLine = sLine + " XXXXXXXXXX";
                }

                showMessage(sLine);
            }

        }

        private void btnDebug_Folder_Click(object sender, RoutedEventArgs e)
        {
            // Opens the DBS folder under the application base directory through the shell.
            Process.Start(AppDomain.CurrentDomain.BaseDirectory + @"DBS");
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();

        }

        /// <summary>
        /// Prefixes the message with the current time, appends it to the log box, adds a line break
        /// unless newline is not 1, and scrolls to the end. Each of the three steps is a separate
        /// synchronous Invoke, so this can be called from any thread.
        /// </summary>
        private void showMessage(string msg, int newline = 1)
        {
            msg = DateTime.Now.ToString("[HH:mm:ss] ") + msg;
            txtState.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() =>
            {
                txtState.Text += msg;

            }));

            if (newline == 1)
            {
                txtState.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() =>
                {
                    txtState.Text += "\r\n";

                }));
            }

            txtState.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() =>
            {
                // 스크롤을 맨 밑으로 보냄
                txtState.SelectionStart = txtState.Text.Length;
                // Moving the caret to the end as well as scrolling keeps the newest line in view.
                txtState.ScrollToEnd();
            }));
        }
        #region 이벤트-메서드

        /// <summary>
        /// 로그 – 보기 버튼클릭
        /// 폼의 모양을 변경하는 메서드를 호출한다.
        /// </summary>
        private void btnLogAddView_Click(object sender, RoutedEventArgs e)
        {
            FormSizeChange();
        }

        /// <summary>
        /// 로그버튼 클릭시 폼의 닫고 열기
        /// </summary>
        private void FormSizeChange()
        {
            // Toggles between an expanded height of 670 and 545. Any height other than 670, such
            // as the 470 auto layout, expands the window.
            if (this.Height == 670)
            {
                this.Height = 545;
                this.txtDown4.Visibility = Visibility.Hidden;
                this.txtUp4.Visibility = Visibility.Hidden;
                this.row1.Height = new GridLength(140);
                this.row2.Height = new GridLength(235);
            }
            else
            {
                this.Height = 670;
                this.row1.Height = new GridLength(270);
                this.row2.Height = new GridLength(235);
                this.txtDown4.Visibility = Visibility.Visible;
                this.txtUp4.Visibility = Visibility.Visible;

            }            
        }

        #endregion
        #region DB-메서드

        /// <summary>
        /// 로그 Txt 읽어 들이기
        /// 최초 동기화 할 때 로그 Text 읽어 들이기
        /// </summary>
        /// <param name="sType"></param>
        public void LogTimeRead(string sType)
        {
            // Starts as ten nulls, so when the MDB handle or the option row is missing, every slot
            // falls through to "?".
            string[] logtimes = new string[10];
            string logContent = string.Empty;

            // The option key is "OFF,<DbUser>,DOWNFINISH" or the UPLOADFINISH form, the same key
            // LogTimeChange writes.
            string strFind = "OFF," + GVar.Db.DbUser + "," + sType;

            // sType is reused as the TextBlock name prefix: slots txtDown1 to txtDown10 or txtUp1
            // to txtUp10 are found with FindName.
            if (sType == "DOWNFINISH")
            {
                sType = "txtDown";
            }
            else
            {
                sType = "txtUp";
            }
            System.Data.DataTable dt;

            if (this.m_dbOff != null)
            {
                // Single quotes are doubled because the key is concatenated into the SQL text.
                dt = m_dbOff.GetDataTable(" SELECT optname, optvalue FROM options WHERE optname = '" + strFind.Replace("'", "''") + "'");

                if (dt.Rows.Count > 0)
                {
                    // optvalue holds comma-separated entries, newest first, one per display slot.
                    logtimes = dt.Rows[0]["optvalue"].ToString().Split(new char[] { ',' });
                }
            }

            // Dispatcher.Invoke is synchronous, so each lambda reads the current i before the loop
            // moves on.
            for (int i = 1; i <= 10; i++)
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    TextBlock mTxt = (TextBlock)this.FindName(sType + i.ToString());

                    if (mTxt != null && logtimes != null && logtimes.Length > (i - 1) && !string.IsNullOrEmpty(logtimes[(i - 1)]))
                    {
                        logContent = logtimes[(i - 1)];

                        string[] logContents = logContent.Split(new char[] { '/' });

                        // Entries are " / " separated. With five fields, "T / U / P / S / V" drops
                        // its last field and the slash before it and shows "T / U / P / S ".
                        // Entries with four or fewer fields are shown whole.
                        if (logContents.Length > 4)
                        {
                            mTxt.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                            {
                                mTxt.Text = logContent.Substring(0, ((int)logContent.Length) - (logContents[4].Length + 1));  // 마지막 항목은 길어서 제외.
                            }));
                        }
                        else
                        {
                            mTxt.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                            {
                                mTxt.Text = logContent;
                            }));
                        }
                    }
                    else
                    {
                        if (mTxt != null)
                        {
                            mTxt.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                            {
                                mTxt.Text = "?";  // 값이 없는 경우
                            }));
                        }
                    }
                }));
            }
        }

        /// <summary>
        /// 로그 MDB Table(options)에 기록.
        /// </summary>
        /// <param name="sType"></param>
        private void LogTimeChange(string sType, string sTime = "")
        {
            // Builds the same per-user option key as LogTimeRead, so that written entries appear
            // in the matching slots.
            string strFind = "OFF," + GVar.Db.DbUser + "," + sType;

            DataTable dt = m_dbOff.GetDataTable(" SELECT optname, optvalue FROM options WHERE optname = '" + strFind.Replace("'", "''") + "'");
            
            // Entry layout: date-time, user ID and computer name, then an optional elapsed time,
            // then the app version, all " / " separated.
            string logContents = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " / " + GVar.LoginUser.UserID + " / " + GVar.MyPC.MyComputerName;  // 최근일자
            
            if (sTime != string.Empty)
            {                
                logContents = logContents + " / " + sTime;  // 소비시간
            }

            logContents = logContents + " / " + GVar.AppVer;  // 버전

            if (dt.Rows.Count > 0)
            {
                string oldContents = dt.Rows[0]["optvalue"].ToString();
                string newContents = string.Empty;

                if(oldContents != string.Empty)
                {
                    string[] arrContents = oldContents.Split(new char[] { ',' });

                    // Keeps at most ten entries. With ten stored entries e1..e10, the last one and
                    // its comma are cut, and the new entry n is prepended to give n,e1..e9.
                    if(arrContents.Length > 9)
                    {
                        oldContents = oldContents.Substring(0, ((int)oldContents.Length) - (arrContents[9].Length + 1));  // optValue는 10 개 까지만 보관하고 11번째부터 버림
                    }

                    newContents = logContents + "," + oldContents;  // optValue 앞에 붙임
                }
                else
                {
                    newContents = logContents;
                }

                // An existing row is updated in place; with no row for the key, a new one is
                // inserted holding just the new entry.
                m_dbOff.ExecuteNonQuery("UPDATE options SET optvalue = '" + newContents.Replace("'", "''") + "' WHERE optname = '" + strFind.Replace("'", "''") + "'");
            }
            else
            {
                m_dbOff.ExecuteNonQuery("INSERT INTO options (optname, optvalue) VALUES('" + strFind.Replace("'", "''") + "', '" + logContents.Replace("'", "''") + "')");
            }

        }

        #endregion
    }
}
