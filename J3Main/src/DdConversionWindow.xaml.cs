/*
 * Runs three batch jobs over the pending rows of three conversion tables, one job per button, and
 * shows elapsed server time and progress while a job runs. Each job reads the distinct dealdate
 * values whose rows still have check_yn = 0 and turns each date into a yyyy-MM-dd string. It
 * passes those strings in groups of ten to ThreadPoolCalc_Det, which queues one
 * ModConversionMutilThread per date on the thread pool and waits for the group to finish before
 * the next group starts. The click handler runs the job on the UI thread with the window disabled,
 * so Window_Closing refuses to close until the job returns. A DispatcherTimer started per click
 * refreshes the elapsed-time label from m_CalcTime and the shared counters m_CalcCurCnt and
 * m_CalcTotalCnt, and stops itself once m_bCalcNow is cleared.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;
using System.Windows.Threading;
using System.Data;
using System.Threading;

using J3Main.BaseClasses;
using J3Main.Modules;
using J3Main.Properties;
using MjLib;
using MjLib.DB;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// DdConversionWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class DdConversionWindow : Window
    {
        IConfigManager               m_cfgForm;
        /// <summary>
        /// Selects the label format in CalctimeNow: 0 shows elapsed time only, and any other value
        /// also appends the m_CalcCurCnt/m_CalcTotalCnt progress.
        /// </summary>
        int                          m_iCalcType = 1;
        public String                m_sSdate = String.Empty;
        public String                m_sEdate = String.Empty;

        /// <summary>
        /// True between the start and end of a button run; tmr_Tick stops its timer on the first
        /// tick that sees it false.
        /// </summary>
        Boolean                      m_bCalcNow;
        /// <summary>
        /// Server time taken when a run starts. CalctimeNow measures elapsed time against the same
        /// server clock, so the client's clock never enters the difference.
        /// </summary>
        DateTime                     m_CalcTime;

        /// <summary>
        /// Number of dates fetched for the current run, set from the query's row count, and the
        /// upper bound that m_CalcCurCnt is clamped to.
        /// </summary>
        int                          m_CalcTotalCnt;
        /// <summary>
        /// Running progress count; ThreadPoolCalc_Det raises it by 10 per awaited event and clamps
        /// it at m_CalcTotalCnt.
        /// </summary>
        int                          m_CalcCurCnt;

        /// <summary>
        /// Result of the most recent dealdate query, shared by the three ThreadPoolCalc variants
        /// and replaced at the start of each run.
        /// </summary>
        DataTable                    m_dMutilTable;

        public DdConversionWindow()
        {
            InitializeComponent();

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
        }

        /// <summary>
        /// 창 로드
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // InitControls returns true here, so loading continues; a false result would close the
            // window before it is shown.
            if(!InitControls())
            {
                Close();
                return;
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Permission is checked after the first render, so a user who lacks VIEW_OR_USE rights
            // for this window type sees it close right after it appears.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, DbObject.AuthorityType.VIEW_OR_USE, false, true, true))
            {
                Close();
                return;
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Setting this.IsEnabled to false during a run disables every child control through
            // WPF enablement inheritance, btnClose included. Closing is therefore cancelled until
            // the run finishes and re-enables the window.
            if (!btnClose.IsEnabled)
            {
                e.Cancel = true;
                return;
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// 컨트롤초기화
        /// </summary>
        private Boolean InitControls()
        {
            return true;
        }

        /// <summary>
        /// Starts the offset job; the other two buttons use the same sequence. Disabling the window
        /// blocks repeat clicks and closing. m_CalcTime must be set before SetTimer, because every
        /// tick measures elapsed time from it.
        /// </summary>
        private void btnOffSet_Click(object sender, RoutedEventArgs e)
        {
            this.IsEnabled = false;

            m_bCalcNow      = true;
            m_CalcTime      = GetServerTime();
            SetTimer();

            // Counters start at zero; the run then sets m_CalcTotalCnt from the number of fetched
            // dates.
            m_CalcTotalCnt  = 0;
            m_CalcCurCnt    = 0;

            this.Cursor = Cursors.Wait;
            // Runs synchronously on the UI thread; the lines below execute only after every batch
            // has been waited for, or at once if no dates were found.
            MutilCalc_OffSet();

            this.Cursor = Cursors.Arrow;
            m_bCalcNow = false;

            this.IsEnabled = true;
        }

        /// <summary>
        /// Same sequence as btnOffSet_Click, running the job over db_conversion_receive.
        /// </summary>
        private void btnReceive_Click(object sender, RoutedEventArgs e)
        {
            this.IsEnabled = false;

            m_bCalcNow      = true;
            m_CalcTime      = GetServerTime();
            SetTimer();

            m_CalcTotalCnt  = 0;
            m_CalcCurCnt    = 0;

            this.Cursor = Cursors.Wait;
            MutilCalc_Receive();

            this.Cursor = Cursors.Arrow;
            m_bCalcNow = false;

            this.IsEnabled = true;
        }

        /// <summary>
        /// Same sequence as btnOffSet_Click, running the job over db_conversion, whose rows must
        /// also have a nonzero pcode.
        /// </summary>
        private void btnCngCalc_Click(object sender, RoutedEventArgs e)
        {
            this.IsEnabled = false;

            m_bCalcNow = true;
            m_CalcTime = GetServerTime();
            SetTimer();

            m_CalcTotalCnt = 0;
            m_CalcCurCnt = 0;

            this.Cursor = Cursors.Wait;
            MutilCalc();

            this.Cursor = Cursors.Arrow;
            m_bCalcNow = false;

            this.IsEnabled = true;
        }

        /// <summary>
        /// Creates a new 100 ms DispatcherTimer on every call without keeping it in a field, so
        /// only tmr_Tick can stop it, through its sender argument.
        /// </summary>
        private void SetTimer()
        {
            var Timer = new System.Windows.Threading.DispatcherTimer();
            
            Timer.Interval  = TimeSpan.FromMilliseconds(100);
            Timer.Tick      += new EventHandler(tmr_Tick);
            Timer.Start();
        }

        private void tmr_Tick(object sender, EventArgs e)
        {
            CalctimeNow();

            // The label is updated once more before the check, so the final elapsed time and count
            // are shown when the timer stops.
            if (!m_bCalcNow)
            {
                DispatcherTimer Timer = (DispatcherTimer)sender;
                Timer.Stop();
            }
        }

        /// <summary>
        /// Builds the elapsed-time label. Elapsed seconds are rounded up and then split into hours,
        /// minutes and seconds; for example 3725.4 s rounds to 3726, giving 1 hour, 2 minutes and 6
        /// seconds.
        /// </summary>
        private void CalctimeNow()
        {
            String sReult   = String.Empty;
            
            sReult          = Properties.Resources.Str05710;

            // Each call queries the server clock, so every 100 ms tick costs one database round
            // trip.
            int    totalSecs = Int32.Parse(Math.Ceiling((GetServerTime()- m_CalcTime).TotalSeconds).ToString());
            int    hours     = totalSecs / 3600;
            int    minutes   = (totalSecs % 3600) / 60;
            int    seconds   = (totalSecs % 3600) % 60;

            if (m_iCalcType == 0)
            {
                lab_name_time.Content = sReult + hours.ToString() + Properties.Resources.Str01003 + " " + minutes.ToString() + Properties.Resources.Str01004 + " " + seconds.ToString() + Properties.Resources.Str04574;
            }
            else
            {
                lab_name_time.Content = sReult + hours.ToString() + Properties.Resources.Str01003 + " " + minutes.ToString() + Properties.Resources.Str01004 + " " + seconds.ToString() + Properties.Resources.Str05711 + m_CalcCurCnt.ToString() + "/" + m_CalcTotalCnt.ToString() + ")";
            }
        }

        /// <summary>
        /// Reads the database server's current time from the single row returned by select
        /// sysdate(); Rows[0] assumes the query returns at least one row.
        /// </summary>
        private DateTime GetServerTime()
        {
            String   query   = String.Empty;
                                
            query            = "select sysdate() as sysd";
            DataTable table  = GVar.Db.GetDataTable(query, true, false);

            return ((DateTime)table.Rows[0]["sysd"]);
        }

        #region 전환
        /// <summary>
        /// Resets both progress bars to zero and blanks the stage label.
        /// </summary>
        private void ClearProgress()
        {
            UpdateProgressUtil.SetValue(m_totalProgressBar, 0);
            UpdateProgressUtil.SetValue(m_curProgressBar, 0);

            lab_name.Content = "";
        }

        private void MutilCalc_Receive()
        {
            ThreadPoolCalc_Receive();
        }

        /// <summary>
        /// Lists each dealdate in db_conversion_receive that still has rows with check_yn = 0 and a
        /// nonzero ccode, one row per date in ascending order.
        /// </summary>
        private DataTable GetMainDataTable_Receive()
        {
            String      sQuery         = String.Empty;

            sQuery = "SELECT a.dealdate, COUNT(*) AS cnt FROM db_conversion_receive AS a";
            sQuery = sQuery + " WHERE";
            sQuery = sQuery + " a.check_yn = 0";
            sQuery = sQuery + " AND a.ccode <> 0";
            sQuery = sQuery + " GROUP BY a.dealdate";
            sQuery = sQuery + " ORDER BY a.dealdate";

            return GVar.Db.GetDataTable(sQuery, true, false);
        }

        /// <summary>
        /// Receive job: builds one date string per fetched row, then processes the dates ten at a
        /// time, passing type 1 to the workers.
        /// </summary>
        private void ThreadPoolCalc_Receive()
        {
            int i = 0, iMain, iSub, iCap, iTotalRow, iMutilCnt;
            int iCnt = 0, iStart = 0, indexI = 0;

            // A null or empty result ends the run with no progress change and no completion
            // message.
            m_dMutilTable = GetMainDataTable_Receive();
            if (m_dMutilTable == null)
                return;
            if (m_dMutilTable.Rows.Count == 0)
                return;

            m_CalcTotalCnt  = m_dMutilTable.Rows.Count;
            iTotalRow       = m_dMutilTable.Rows.Count;
            // With one date per group, iMain equals the row count, iSub is 0 and iCap equals the
            // row count, so sTargetDate gets exactly one slot per fetched date.
            iMutilCnt       = 1;                                    // 묶음당 날짜 건수

            iMain           = (int)(iTotalRow / iMutilCnt);
            iSub            = iTotalRow % iMutilCnt;
            iCap            = iMain;
            if (iSub != 0)
                iCap = iCap + 1;

            string[] sTargetDate = new string[iCap];                // 집계대상날짜

            // 목록생성
            UpdateProgressUtil.SetValue(m_curProgressBar, 0);
            UpdateProgressUtil.SetMaximum(m_curProgressBar, iCap);

            lab_name.Content = "목록생성중...";

            // Pass i starts at row i and takes that row's date. Each slot starts as null, and C#
            // string concatenation treats null as empty, so sTargetDate[i] ends up holding just
            // the yyyy-MM-dd text.
            i = 0;
            while (i < iCap)
            {
                iStart = i;
                iCnt = 0;
                indexI = iStart;
                while (indexI < iTotalRow)
                {
                    DataRow dr = m_dMutilTable.Rows[indexI];

                    iCnt++;

                    if (iCnt == 1)  //한건
                    {
                        DateTime dDealDate = (DateTime)dr["dealdate"];
                        sTargetDate[i] = sTargetDate[i] + dDealDate.ToString("yyyy-MM-dd");
                        break;
                    }
                    else
                    {
                        if (indexI == (iTotalRow - 1))
                        {
                            DateTime dDealDate = (DateTime)dr["dealdate"];
                            sTargetDate[i] = sTargetDate[i] + dDealDate.ToString("yyyy-MM-dd");
                        }
                        else
                        {
                            DateTime dDealDate = (DateTime)dr["dealdate"];
                            sTargetDate[i] = sTargetDate[i] + dDealDate.ToString("yyyy-MM-dd") + ",";
                        }
                    }

                    indexI++;
                }

                UpdateProgressUtil.SetValue(m_curProgressBar, (int)m_curProgressBar.Value + 1);

                i++;
            }


            // 비용이 비싼 프로시저를 돌리기 위한 쓰레드생성
            iCnt = 0; iStart = 0; indexI = 0;

            // Regroups the dates into batches of ten. For 23 dates, iMain is 2, iSub is 3 and iCap
            // becomes 3, so the total bar gets a maximum of 3 and the batches start at indexes 0,
            // 10 and 20 with sizes 10, 10 and 3.
            iMain = (int)(iCap / 10);
            iSub = iCap % 10;
            iCap = iMain;
            if (iSub > 0)
                iCap = iCap + 1;

            UpdateProgressUtil.SetValue(m_totalProgressBar, 0);
            UpdateProgressUtil.SetMaximum(m_totalProgressBar, iCap);

            lab_name.Content = "전환진행중...";

            // 10개씩 묶어서 실행
            if (iMain > 0)
            {
                for (i = 0; i < iMain; i++)
                {
                    // Blocks until all workers of this batch have signalled, so batches run one
                    // after another with at most ten queued at once.
                    ThreadPoolCalc_Det(iStart, 10, sTargetDate, 1);
                    iStart = iStart + 10;
                    UpdateProgressUtil.SetValue(m_totalProgressBar, (int)m_totalProgressBar.Value + 1);
                }
            }

            // 나머지자료 실행
            if (iSub > 0)
            {
                // The final partial batch starts at the index where the last full batch ended.
                ThreadPoolCalc_Det(iStart, iSub, sTargetDate, 1);

                UpdateProgressUtil.SetValue(m_totalProgressBar, (int)m_totalProgressBar.Value + 1);
            }

            lab_name.Content = "전환완료.";

            FloatMsg.Show("완료되었습니다.", false, 1000);
        }
        #endregion

        #region 해약해지
        private void MutilCalc()
        {
            ThreadPoolCalc();
        }

        /// <summary>
        /// Same shape as the receive query, but over db_conversion and also requiring a nonzero
        /// pcode.
        /// </summary>
        private DataTable GetMainDataTable()
        {
            String      sQuery         = String.Empty;

            sQuery = "SELECT a.dealdate, COUNT(*) AS cnt FROM db_conversion AS a";
            sQuery = sQuery + " WHERE";
            sQuery = sQuery + " a.check_yn = 0";
            sQuery = sQuery + " AND a.ccode <> 0 AND a.pcode <> 0";
            sQuery = sQuery + " GROUP BY a.dealdate";
            sQuery = sQuery + " ORDER BY a.dealdate";

            return GVar.Db.GetDataTable(sQuery, true, false);
        }

        /// <summary>
        /// Same flow as ThreadPoolCalc_Receive, reading db_conversion and passing type 0 to the
        /// workers.
        /// </summary>
        private void ThreadPoolCalc()
        {
            int i = 0, iMain, iSub, iCap, iTotalRow, iMutilCnt;
            int iCnt = 0, iStart = 0, indexI = 0;

            m_dMutilTable = GetMainDataTable();
            if (m_dMutilTable == null)
                return;
            if (m_dMutilTable.Rows.Count == 0)
                return;

            m_CalcTotalCnt  = m_dMutilTable.Rows.Count;
            iTotalRow       = m_dMutilTable.Rows.Count;
            iMutilCnt       = 1;                                    // 묶음당 날짜 건수

            iMain           = (int)(iTotalRow / iMutilCnt);
            iSub            = iTotalRow % iMutilCnt;
            iCap            = iMain;
            if (iSub != 0)
                iCap = iCap + 1;

            string[] sTargetDate = new string[iCap];                // 집계대상날짜

            // 목록생성
            UpdateProgressUtil.SetValue(m_curProgressBar, 0);
            UpdateProgressUtil.SetMaximum(m_curProgressBar, iCap);

            lab_name.Content = "목록생성중...";

            i = 0;
            while (i < iCap)
            {
                iStart = i;
                iCnt = 0;
                indexI = iStart;
                while (indexI < iTotalRow)
                {
                    DataRow dr = m_dMutilTable.Rows[indexI];

                    iCnt++;

                    if (iCnt == 1)  //한건
                    {
                        DateTime dDealDate = (DateTime)dr["dealdate"];
                        sTargetDate[i] = sTargetDate[i] + dDealDate.ToString("yyyy-MM-dd");
                        break;
                    }
                    else
                    {
                        if (indexI == (iTotalRow - 1))
                        {
                            DateTime dDealDate = (DateTime)dr["dealdate"];
                            sTargetDate[i] = sTargetDate[i] + dDealDate.ToString("yyyy-MM-dd");
                        }
                        else
                        {
                            DateTime dDealDate = (DateTime)dr["dealdate"];
                            sTargetDate[i] = sTargetDate[i] + dDealDate.ToString("yyyy-MM-dd") + ",";
                        }
                    }

                    indexI++;
                }

                UpdateProgressUtil.SetValue(m_curProgressBar, (int)m_curProgressBar.Value + 1);

                i++;
            }


            // 비용이 비싼 프로시저를 돌리기 위한 쓰레드생성
            iCnt = 0; iStart = 0; indexI = 0;

            iMain = (int)(iCap / 10);
            iSub = iCap % 10;
            iCap = iMain;
            if (iSub > 0)
                iCap = iCap + 1;

            UpdateProgressUtil.SetValue(m_totalProgressBar, 0);
            UpdateProgressUtil.SetMaximum(m_totalProgressBar, iCap);

            lab_name.Content = "전환진행중...";

            // 10개씩 묶어서 실행
            if (iMain > 0)
            {
                for (i = 0; i < iMain; i++)
                {
                    ThreadPoolCalc_Det(iStart, 10, sTargetDate, 0);
                    iStart = iStart + 10;
                    UpdateProgressUtil.SetValue(m_totalProgressBar, (int)m_totalProgressBar.Value + 1);
                }
            }

            // 나머지자료 실행
            if (iSub > 0)
            {
                ThreadPoolCalc_Det(iStart, iSub, sTargetDate, 0);

                UpdateProgressUtil.SetValue(m_totalProgressBar, (int)m_totalProgressBar.Value + 1);
            }

            lab_name.Content = "전환완료.";

            FloatMsg.Show("완료되었습니다.", false, 1000);
        }
        #endregion

        /// <summary>
        /// 전환 처리 - 쓰레드(쓰레드풀과 이벤트통지에 의한 대기)
        /// </summary>
        /// <param name="_iStart"></param>
        /// <param name="_iCap"></param>
        private void ThreadPoolCalc_Det(int _iStart, int _iCap, String[] _sDate, int _iType)
        {
            // _iStart indexes into _sDate and _iCap is the batch size; the callers keep _iStart +
            // _iCap within the array's length.
            int iStart  = _iStart;
            int iCnt    = _iCap;
            String      sRet = "";

            // 쓰레드 작업목록
            ManualResetEvent[] doneEvents = new ManualResetEvent[iCnt];
            // Keeps a reference to each worker alongside its event for the whole batch.
            ModConversionMutilThread[] ph = new ModConversionMutilThread[iCnt];

            UpdateProgressUtil.SetValue(m_curProgressBar, 0);
            UpdateProgressUtil.SetMaximum(m_curProgressBar, iCnt);

            // 쓰레드풀에 작업목록 생성
            for (int i = 0; i < iCnt; i++)
            {
                // Each event starts unsignaled; the wait below returns for a date only after that
                // date's event is signaled.
                doneEvents[i] = new ManualResetEvent(false);

                // Each worker gets its date string, its own event, the job type chosen by the
                // caller (0, 1 or 2) and the shared empty sRet.
                ModConversionMutilThread phi = new ModConversionMutilThread(_sDate[iStart], doneEvents[i], _iType, sRet);
                ph[i] = phi;

                // Run the calculation asynchronously.
                ThreadPool.QueueUserWorkItem(phi.ThreadPoolCallback, i);
                iStart++;
            }

            // 처리 완료될 때까지 대기
            if (Thread.CurrentThread.GetApartmentState() == ApartmentState.STA)
            {
                // Waiting happens only on an STA thread, which the WPF UI thread is; on any other
                // thread the method returns as soon as the work is queued. Events are awaited one
                // at a time with WaitAny, because WaitHandle.WaitAll over several handles is not
                // supported on an STA thread.
                foreach (var ev in doneEvents)
                {
                    UpdateProgressUtil.SetValue(m_curProgressBar, (int)m_curProgressBar.Value + 1);

                    // The bar and counter move before each wait, so the display runs one step
                    // ahead of finished work. With 23 dates, the third event lifts the count from
                    // 20 to 30, which the clamp cuts to 23.
                    m_CalcCurCnt = m_CalcCurCnt + 10;
                    if (m_CalcCurCnt > m_CalcTotalCnt)
                        m_CalcCurCnt = m_CalcTotalCnt;

                    WaitHandle.WaitAny(new[] { ev });
                }
            }
        }

        #region OffSet
        private void MutilCalc_OffSet()
        {
            ThreadPoolCalc_OffSet();
        }

        /// <summary>
        /// Lists each pending dealdate in db_conversion_off with check_yn = 0 and a nonzero ccode,
        /// ascending.
        /// </summary>
        private DataTable GetMainDataTable_OffSet()
        {
            String      sQuery         = String.Empty;

            sQuery = "SELECT a.dealdate, COUNT(*) AS cnt FROM db_conversion_off AS a";
            sQuery = sQuery + " WHERE";
            sQuery = sQuery + " a.check_yn = 0";
            sQuery = sQuery + " AND a.ccode <> 0";
            sQuery = sQuery + " GROUP BY a.dealdate";
            sQuery = sQuery + " ORDER BY a.dealdate";

            return GVar.Db.GetDataTable(sQuery, true, false);
        }

        /// <summary>
        /// Same flow as ThreadPoolCalc_Receive, over db_conversion_off and passing type 2 to the
        /// workers.
        /// </summary>
        private void ThreadPoolCalc_OffSet()
        {
            int i = 0, iMain, iSub, iCap, iTotalRow, iMutilCnt;
            int iCnt = 0, iStart = 0, indexI = 0;

            m_dMutilTable = GetMainDataTable_OffSet();
            if (m_dMutilTable == null)
                return;
            if (m_dMutilTable.Rows.Count == 0)
                return;

            m_CalcTotalCnt  = m_dMutilTable.Rows.Count;
            iTotalRow       = m_dMutilTable.Rows.Count;
            iMutilCnt       = 1;                                    // 묶음당 날짜 건수

            iMain           = (int)(iTotalRow / iMutilCnt);
            iSub            = iTotalRow % iMutilCnt;
            iCap            = iMain;
            if (iSub != 0)
                iCap = iCap + 1;

            string[] sTargetDate = new string[iCap];                // 집계대상날짜

            // 목록생성
            UpdateProgressUtil.SetValue(m_curProgressBar, 0);
            UpdateProgressUtil.SetMaximum(m_curProgressBar, iCap);

            lab_name.Content = "목록생성중...";

            i = 0;
            while (i < iCap)
            {
                iStart = i;
                iCnt = 0;
                indexI = iStart;
                while (indexI < iTotalRow)
                {
                    DataRow dr = m_dMutilTable.Rows[indexI];

                    iCnt++;

                    if (iCnt == 1)  //한건
                    {
                        DateTime dDealDate = (DateTime)dr["dealdate"];
                        sTargetDate[i] = sTargetDate[i] + dDealDate.ToString("yyyy-MM-dd");
                        break;
                    }
                    else
                    {
                        if (indexI == (iTotalRow - 1))
                        {
                            DateTime dDealDate = (DateTime)dr["dealdate"];
                            sTargetDate[i] = sTargetDate[i] + dDealDate.ToString("yyyy-MM-dd");
                        }
                        else
                        {
                            DateTime dDealDate = (DateTime)dr["dealdate"];
                            sTargetDate[i] = sTargetDate[i] + dDealDate.ToString("yyyy-MM-dd") + ",";
                        }
                    }

                    indexI++;
                }

                UpdateProgressUtil.SetValue(m_curProgressBar, (int)m_curProgressBar.Value + 1);

                i++;
            }


            // 비용이 비싼 프로시저를 돌리기 위한 쓰레드생성
            iCnt = 0; iStart = 0; indexI = 0;

            iMain = (int)(iCap / 10);
            iSub = iCap % 10;
            iCap = iMain;
            if (iSub > 0)
                iCap = iCap + 1;

            UpdateProgressUtil.SetValue(m_totalProgressBar, 0);
            UpdateProgressUtil.SetMaximum(m_totalProgressBar, iCap);

            lab_name.Content = "전환진행중...";

            // 10개씩 묶어서 실행
            if (iMain > 0)
            {
                for (i = 0; i < iMain; i++)
                {
                    ThreadPoolCalc_Det(iStart, 10, sTargetDate, 2);
                    iStart = iStart + 10;
                    UpdateProgressUtil.SetValue(m_totalProgressBar, (int)m_totalProgressBar.Value + 1);
                }
            }

            // 나머지자료 실행
            if (iSub > 0)
            {
                ThreadPoolCalc_Det(iStart, iSub, sTargetDate, 2);

                UpdateProgressUtil.SetValue(m_totalProgressBar, (int)m_totalProgressBar.Value + 1);
            }

            // The stage label and the floating message are reached only when at least one date was
            // fetched and every batch has been waited for.
            lab_name.Content = "전환완료.";

            FloatMsg.Show("완료되었습니다.", false, 1000);
        }
        #endregion
    }
}
