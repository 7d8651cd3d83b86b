/*
 * Shows and saves a few display preferences, and reports the progress of a background
 * cost-calculation process. LoadSettings puts each stored value into its control and copies the
 * same value into that control's Tag. IsChanged and Save then compare the current state against
 * that Tag baseline. Excel options go to application settings, the real-time cost flag goes to the
 * injected config manager, and the one-line flag goes to a static on MjDataGrid. The check button
 * runs three database probes in order, then starts a one-second countdown before it can be clicked
 * again. Other buttons queue repair rows for the selected products, update pending repair rows, or
 * launch an external executable.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Diagnostics;
using System.IO;
using System.Data;
using MjLib;
using MjWpfForms;
using MjWpfControls;
using J3Main.BaseClasses;
using J3Main.DbObject;
using System.Windows.Threading;
using DevExpress.Xpf.Editors;
using DevExpress.XtraEditors;

namespace J3Main.UserControls.Preferences
{
    /// <summary>
    /// 환경설정 작업용 원가계산프로그램 확인
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class PrefPanel_18_PC : UserControl, IPreferences
    {

        /// <summary>
        /// Config manager supplied by the host; read and written only for the real-time cost
        /// display flag.
        /// </summary>
        private IConfigManager m_configFile;
        /// <summary>
        /// Created anew on each click of the check button and stopped by tmr_Tick once the
        /// countdown ends.
        /// </summary>
        DispatcherTimer tmr;
        /// <summary>
        /// Seconds left before the check button is re-enabled; set to 5 on click and reduced by one
        /// per tick.
        /// </summary>
        int iRemainTime = 0;

        /// <summary>
        /// The Excel image checkbox is made visible only when the database user matches one of the
        /// listed names or contains the last one.
        /// </summary>
        public PrefPanel_18_PC(IConfigManager _configFile)
        {
            InitializeComponent();
            m_configFile = _configFile;


            //엑셀 내보내기 방식(MS, KO) : 일부 업체에서 사용 하기 위함 
            if (GVar.Db.DbUser == "user_alpha" || GVar.Db.DbUser == "user_beta" || GVar.Db.DbUser == "user_gamma" || GVar.Db.DbUser == "user_delta" || GVar.Db.DbUser.Contains("user_epsilon"))
            {
                chkExcelImg.Visibility = Visibility.Visible;
            }
        }


        #region IPreferences 멤버

        /// <summary>
        /// Always true; nothing on this panel is rejected.
        /// </summary>
        public bool IsValid()
        {
            return true;
        }

        /// <summary>
        /// Relies on LoadSettings having filled every Tag first, or the parse and casts fail on
        /// null. Example: ExcelExtension loaded as 0 and the user picks index 1, so Tag "0" parses
        /// to 0, which differs from 1, and the method returns true.
        /// </summary>
        public bool IsChanged()
        {
            if (int.Parse(cmbExcelExtension.Tag.ToString()) != cmbExcelExtension.SelectedIndex)
            {
                return true;
            }
            // IsChecked is bool?, so an indeterminate (null) checkbox also counts as changed.
            if ((bool)chkExcelImg.Tag != chkExcelImg.IsChecked)
            {
                return true;
            }
            if ((bool)chkRealProdCalcYn.Tag != chkRealProdCalcYn.IsChecked)
            {
                return true;
            }
            if ((bool)chkOneLine.Tag != chkOneLine.IsChecked)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Excel options are always written and persisted. The cost and one-line flags are written
        /// only when they differ from the value captured at load.
        /// </summary>
        public void Save()
        {
            //엑셀 출력 여부
            Properties.Settings.Default.ExcelExtension = cmbExcelExtension.SelectedIndex;
            // The cast throws if the checkbox is in its null state.
            Properties.Settings.Default.ExcelImg = (bool)chkExcelImg.IsChecked;

            Properties.Settings.Default.Save();


            //원가표시여부 저장
            if ((bool)chkRealProdCalcYn.Tag != chkRealProdCalcYn.IsChecked)
            {
                // Stored as "True" or "False" text, which matches the exact "True" comparison in
                // LoadSettings.
                m_configFile.SetValue("실시간원가표시", chkRealProdCalcYn.IsChecked.ToString());
            }
            //원라인 여부
            if ((bool)chkOneLine.Tag != chkOneLine.IsChecked)
            {
                // This is a static field on the grid type, so the change applies process-wide
                // rather than to one grid.
                MjDataGrid.oneline = (bool)chkOneLine.IsChecked;
            }

        }

        /// <summary>
        /// Each setting follows the same three steps: set the control, copy its value into Tag as
        /// the change baseline, then call PrefPanelHelper.DisplayDefaultIndicator.
        /// </summary>
        public void LoadSettings()
        {
            // 엑셀 출력 여부
            cmbExcelExtension.SelectedIndex = Properties.Settings.Default.ExcelExtension; //0: 2003이상, 1: 2003이하
            // Stored as a boxed int; IsChanged turns it back into a number through ToString and
            // int.Parse.
            cmbExcelExtension.Tag = Properties.Settings.Default.ExcelExtension;
            PrefPanelHelper.DisplayDefaultIndicator(cmbExcelExtension, 0);

            chkExcelImg.IsChecked = Properties.Settings.Default.ExcelImg;
            chkExcelImg.Tag = Properties.Settings.Default.ExcelImg;
            PrefPanelHelper.DisplayDefaultIndicator(chkExcelImg, false);            

            //원가표시여부 읽기
            chkRealProdCalcYn.IsChecked = m_configFile.GetValue("실시간원가표시", "False") == "True" ? true : false;
            // Any stored text other than exactly "True" loads as unchecked, and so does a missing
            // key, which defaults to "False".
            chkRealProdCalcYn.Tag = chkRealProdCalcYn.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(chkRealProdCalcYn, false);

            //원라인 여부
            chkOneLine.IsChecked = MjDataGrid.oneline;
            chkOneLine.Tag = chkOneLine.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(chkOneLine, true);

            #region 수동- 정보 데이터
            // Always true here, so every find-window branch below allows multi-select.
            bool bMulti = true;

            //상품코파스 검색
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                // The Dalvazo find window is used when its config key is true; this takes
                // precedence over the informal-search key.
                var param = new ProductDalvazoFindWindow.Params("");
                param.IsShowBoxData = true;
                param.IsShowSetData = true;
                param.IsAllowMultiSelect = bMulti;
                param.IsMultiQtyView = false;

                // All three branches set identical options; only the Params type given to
                // fbProduct differs.
                this.fbProduct.Parms = param;
            }
            else
            {
                //약식 or 기본
                if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
                {
                    // The standard find window is used when the informal-search key is false or
                    // absent.
                    var param = new ProductFindWindow.Params("");
                    param.IsShowBoxData = true;
                    param.IsShowSetData = true;
                    param.IsAllowMultiSelect = bMulti;
                    param.IsMultiQtyView = false;

                    this.fbProduct.Parms = param;
                }
                else
                {
                    // The informal find window is used only when that key parses as true.
                    var param = new ProductInformalFindWindow.Params("");
                    param.IsShowBoxData = true;
                    param.IsShowSetData = true;
                    param.IsAllowMultiSelect = bMulti;
                    param.IsMultiQtyView = false;

                    this.fbProduct.Parms = param;
                }
            }
            // Resets the apply-date picker to today each time settings load.
            dtpOutdate.ToDay();
            
            #endregion

        }

        #endregion

        //실시간 원가계산
        private void btnRealProdCalc_Click(object sender, RoutedEventArgs e)
        {
            // Stays disabled until tmr_Tick sees the countdown reach zero.
            btnRealProdCalc.IsEnabled = false;
            // With a one-second interval, ticks show 5, 4, 3, 2 and 1, and the sixth tick stops
            // the timer, so the button returns after about six seconds.
            iRemainTime = 5;

            //전체 계산 건수
            Cursor = Cursors.Wait;
            // Each probe runs synchronously on the UI thread, so the wait cursor is shown around
            // each one.
            TotalProdCalcView();
            Cursor = Cursors.Arrow;

            //해당 월 계산 건수
            Cursor = Cursors.Wait;
            EachProdCalcView();
            Cursor = Cursors.Arrow;

            // 원가계산 프로그램 운영유무 확인
            Cursor = Cursors.Wait;
            CheckCollect();
            Cursor = Cursors.Arrow;


            // A fresh timer is created per click; the button stays disabled until the previous
            // timer stops.
            tmr = new DispatcherTimer();
            tmr.Interval = TimeSpan.FromSeconds(1);
            tmr.Tick += new EventHandler(tmr_Tick);
            tmr.Start();
        }

        private void tmr_Tick(object sender, EventArgs e)
        {
            if (iRemainTime > 0)
            {
                // Label text is the resource string, a line break and the remaining seconds.
                labRealProdCalc.Content = J3Main.Properties.Resources.Str03484 + Environment.NewLine + string.Format("대기시간: {0}초", iRemainTime);
                iRemainTime -= 1;
            }
            else
            {
                // At zero, the timer stops, the label drops the countdown line, and the button is
                // re-enabled.
                tmr.Stop();
                labRealProdCalc.Content = J3Main.Properties.Resources.Str03484;
                btnRealProdCalc.IsEnabled = true;
            }
        }

        //원가계산 처리 건수
        private void TotalProdCalcView()
        {
            string Query = string.Empty;
            double dbTotalCnt, dbWorkCnt;
            double dbRate = 0;

            labTotalProdCalc.Content = J3Main.Properties.Resources.Str06353;

            //실시간이익계산시-1회성 여부
            if (int.Parse(GVar.ConfigDB.GetValue("실시간이익계산1회성", "0", true).ToString()) == 1)
            {
                // When the database config flag equals 1, both labels get fixed texts and the
                // monthly breakdown is skipped.
                labTotalProdCalc.Content = J3Main.Properties.Resources.Str06351;  //실시간계산이 1회성으로 처리중입니다.
                labMonthProdCalc.Content = J3Main.Properties.Resources.Str06352;  //확인불가
                return;
            }

            
            // The total is all rows in calcmonthlist_temp; the done count is the rows with calcyn
            // = 1.
            Query = " SELECT COUNT(*) AS cnt FROM calcmonthlist_temp";
            // Parsed as double so the division below yields a fraction rather than an integer.
            dbTotalCnt = double.Parse(GVar.Db.ExecuteScalar(Query, false).ToString());

            Query = " SELECT COUNT(*) AS cnt FROM calcmonthlist_temp WHERE calcyn = 1";
            dbWorkCnt = double.Parse(GVar.Db.ExecuteScalar(Query, false).ToString());

            //계산할 대상에 없는 경우
            if (dbTotalCnt == 0)
            {
                // A zero total returns here, which also keeps the rate from dividing by zero.
                labTotalProdCalc.Content = J3Main.Properties.Resources.Str06354;   //계산할 항목이 없습니다.
                labMonthProdCalc.Content = J3Main.Properties.Resources.Str06355;   //모든월 계산완료
                return;
            }

            //모든 건수를 처리한 경우
            if (dbWorkCnt > dbTotalCnt)
            {
                // Only a strictly greater done count is treated as complete; equal counts fall
                // through and show 100%.
                labTotalProdCalc.Content = J3Main.Properties.Resources.Str06354;   //계산할 항목이 없습니다.
                labMonthProdCalc.Content = J3Main.Properties.Resources.Str06355;   //모든월 계산완료
                return;
            }

            dbRate = 0;
            // Example: 3 done of 8 gives 37.5; 1 of 3 gives 33.333…, rounded to 33.33.
            dbRate = dbWorkCnt / dbTotalCnt * 100;
            dbRate = Math.Round(dbRate, 2);
            // The monthly view runs only on this path, after the overall percentage is shown.
            labTotalProdCalc.Content = J3Main.Properties.Resources.Str03485 + " " + dbRate.ToString() + "%"; //신규상품 원가 업데이트

            //원가 계산날짜별 계산건수 및 계산건수 확인
            MonthProdCalcView();
        }

        //원가 계산날짜별 계산건수
        private void MonthProdCalcView()
        {
            string Query = string.Empty;
            string sBaseM, sBaseSDate, sBaseEDate, sBaseMEDate;
            double dbTotalCnt, dbWorkCnt;
            double dbRate = 0;
            DateTime currDate;
            DateTime nextDate;

            //현재 가장 작은 년월 확인
            Query = " SELECT IFNULL(MIN(a.basem),'') AS basem FROM calcmonthlist_temp AS a WHERE a.calcyn = 0";
            // Takes the earliest month still having calcyn = 0; IFNULL turns no match into an
            // empty string.
            sBaseM = GVar.Db.ExecuteScalar(Query, false);
            if (sBaseM == "")
            {
                labMonthProdCalc.Content = J3Main.Properties.Resources.Str06355;  //모든월 계산완료
                return;
            }

            //2012-04-01
            //2012-05-01
            sBaseSDate = sBaseM + "-01";
            // Expects basem as year-month text, so appending "-01" gives the month's first day.
            sBaseEDate = sBaseSDate;

            currDate = DateTime.Parse(sBaseSDate);
            nextDate = currDate.AddMonths(1);
            nextDate = nextDate.AddDays(-1);
            // Example: 2012-04 becomes 2012-04-01, plus one month is 2012-05-01, minus one day is
            // 2012-04-30. For 2012-02 the end is 2012-02-29.
            sBaseEDate = nextDate.ToString("yyyy-MM-dd");

            // Prefix only; the percentage is appended at the end of this method.
            labMonthProdCalc.Content = J3Main.Properties.Resources.Str06360 + sBaseM + J3Main.Properties.Resources.Str06357; //해당월: 

            // The inner UNION ALL counts rows per product and branch from sales, purchases, stock
            // moves and stock edits in the month. The middle level drops hidden products and
            // merges pairs across sources. The outer COUNT returns the number of distinct
            // product-branch pairs.
            Query = " SELECT count(*) as cnt";
            Query = Query + " FROM (";
            Query = Query + " SELECT a.pcode, a.ocode, SUM(a.cnt) AS cnt";
            Query = Query + " FROM (";

            //출고수량
            // group by 데이타를 묶어 주어, 이를 둘 이상 거래지점의 각각의 상품별 건수로 변환됨
            Query = Query + " SELECT b.pcode as pcode, a.ocode, COUNT(*) AS cnt";
            Query = Query + " FROM sale_m AS a";
            Query = Query + " INNER JOIN sale_d as b on a.midx = b.midx";
            Query = Query + " WHERE ";
            Query = Query + " a.dealdate between '" + sBaseSDate + "' and '" + sBaseEDate + "'";
            Query = Query + " GROUP BY b.pcode, a.ocode ";

            //입고후원가계산에 영향을 준다.
            Query = Query + " UNION ALL";
            Query = Query + " SELECT b.pcode as pcode, a.ocode, COUNT(*) AS cnt";
            Query = Query + " FROM buy_m AS a";
            Query = Query + " INNER JOIN buy_d AS b on a.midx = b.midx";
            Query = Query + " WHERE ";
            Query = Query + " a.dealdate between '" + sBaseSDate + "' and '" + sBaseEDate + "'";
            Query = Query + " GROUP BY b.pcode, a.ocode";

            Query = Query + " UNION ALL";
            // Stock moves are counted under their ocode_o branch.
            Query = Query + " SELECT a.pcode, a.ocode_o AS ocode, COUNT(*) AS cnt";
            Query = Query + " FROM stock_move AS a";
            Query = Query + " WHERE ";
            Query = Query + " a.dealdate between '" + sBaseSDate + "' and '" + sBaseEDate + "'";
            Query = Query + " GROUP BY a.pcode, a.ocode_o";

            Query = Query + " UNION ALL";
            Query = Query + " SELECT a.pcode, a.ocode, COUNT(*) AS cnt";
            Query = Query + " FROM stock_edit AS a";
            Query = Query + " WHERE ";
            Query = Query + " a.dealdate between '" + sBaseSDate + "' and '" + sBaseEDate + "'";
            Query = Query + " GROUP BY a.pcode, a.ocode) AS a";
            Query = Query + " INNER JOIN product_m AS b ON a.pcode = b.code";
            Query = Query + " WHERE b.hidden = 0";
            Query = Query + " GROUP BY a.pcode, a.ocode) AS a";
            dbTotalCnt = double.Parse(GVar.Db.ExecuteScalar(Query, false).ToString());
            // Example: 150 product-branch pairs give an expected 300 calculations.
            dbTotalCnt = dbTotalCnt * 2; //계산할건수 : 계산건수 의 2 개를 계산해야 정확한 계산건수를 확인 가능

            Query = "SELECT COUNT(*) AS cnt FROM calclist_temp AS a WHERE a.basem = '" + sBaseM + "'";
            // Done count is the calclist_temp rows tagged with the same month text.
            dbWorkCnt = double.Parse(GVar.Db.ExecuteScalar(Query, false).ToString());

            //계산할 대상이 없는 경우
            if (dbTotalCnt == 0)
            {
                // No activity in that month shows the all-months-done text and avoids dividing by
                // zero.
                labMonthProdCalc.Content = J3Main.Properties.Resources.Str06355;  //모든월 계산완료
                return;
            }

            //모든 건수를 처리한 경우
            if (dbWorkCnt > dbTotalCnt)
            {
                labMonthProdCalc.Content = J3Main.Properties.Resources.Str06355; //모든월 계산완료
                return;
            }

            dbRate = 0;
            dbRate = dbWorkCnt / dbTotalCnt * 100;
            dbRate = Math.Round(dbRate, 2);

            // Appends to the prefix set earlier, giving prefix, month, suffix, then the
            // percentage.
            labMonthProdCalc.Content = labMonthProdCalc.Content.ToString() + dbRate.ToString() + "%"; //신규상품 원가 업데이트
        }

        //수동처리 건수
        private void EachProdCalcView()
        {
            string Query = string.Empty;
            long dbRealCnt = 0;

            Query = string.Empty;
            Query = " SELECT COUNT(*) AS cnt";
            Query = Query + " FROM repairlist AS a WHERE";
            Query = Query + " a.repair_type = 4";
            Query = Query + " AND a.repair_state IN (0,1)";
            // Counts type-4 repair rows in state 0 or 1.
            dbRealCnt = long.Parse(GVar.Db.ExecuteScalar(Query, false).ToString()); //실시간 원가계산 개수

            labEachProdCalc.Content = J3Main.Properties.Resources.Str03487 + " " + dbRealCnt.ToString() + J3Main.Properties.Resources.Str03460; //개 입니다.
        }

        private void chkRealProdCalcYn_Click(object sender, RoutedEventArgs e)
        {
            // Warns only when checking the box, not when unchecking it.
            if (chkRealProdCalcYn.IsChecked == true)
            {
                MessageBox.Show("공통설정[점검 복구/원가계산 대상 데이터 수집 사용] 시\n\n올바른 원가내역이 조회됩니다.", J3Main.Properties.Resources.Str01055);
            }
            
        }

        //원라인
        private void chkOneLine_Click(object sender, RoutedEventArgs e)
        {
            // Warns only when the box is unchecked.
            if (chkOneLine.IsChecked == false)
            {
                MessageBox.Show("데이터가 한건일 경우\n\n소계가 생략됩니다.", J3Main.Properties.Resources.Str01055);
            }
        }

        private void btnEachProdCalc_Click(object sender, RoutedEventArgs e)
        {
            string Query = string.Empty;

            Query = " UPDATE repairlist SET";
            // Affects only type-4 rows in state 0; state-1 rows counted in EachProdCalcView are
            // left as they are. The confirmation is shown without checking how many rows changed.
            Query = Query + " data_created = '1000-01-01 01:01:01'";
            Query = Query + " WHERE";
            Query = Query + " repair_type = 4";
            Query = Query + " AND repair_state = 0";
            GVar.Db.ExecuteNonQuery(Query);

            MessageBox.Show("처리되었습니다.", J3Main.Properties.Resources.Str01055);
        }

        //수동 반영
        private void btnRepairList_Click(object sender, RoutedEventArgs e)
        {
            bool bValue = false;

            // Requires a non-null result table with at least one selected product.
            if (fbProduct.ResultDataTable != null && fbProduct.ResultDataTable.Rows.Count > 0)
            {
                bValue = true;
            }

            if (bValue)
            {
                int i = 0;
                string sDate = string.Empty;
                #region 반영날짜
                DateTime dbValue = dtpOutdate.DateTime;
                // This yyyy-MM-dd string from the picker is the date passed to InsertList.
                sDate = dbValue.ToString("yyyy-MM-dd");

                try
                {
                    DateTime date = default(DateTime);
                    date = Convert.ToDateTime(sDate);
                    dbValue = date.AddDays(-1);
                    dbValue = dbValue.Date; //yyyy-MM-dd            
                    dbValue.ToString("yyyy-MM-dd");
                }
                catch (Exception)
                {
                    // A conversion failure shows an error and returns before any row is inserted.
                    MsgBox.ShowError(J3Main.Properties.Resources.Str04719, "");
                    return;
                }
                #endregion

                ProgressDialog dlg = new ProgressDialog();
                // Progress maximum equals the row count, and it advances once per inserted row.
                dlg.Show(Application.Current.MainWindow, "수동처리중...", fbProduct.ResultDataTable.Rows.Count);

                for (i = 0; i < fbProduct.ResultDataTable.Rows.Count; i++)
                {
                    // Each row's "code" value is parsed as int; a non-integer throws and ends the
                    // loop with earlier rows already inserted.
                    RepairListTable.InsertList(GVar.Db, 4, int.Parse(fbProduct.ResultDataTable.Rows[i]["code"].ToString()), sDate, true);

                    dlg.Increase();
                }
                dlg.Close();
                FloatMsg.Show("처리 되었습니다.", this, false, 1000);
            }
            else
            {
                MessageBox.Show("수동처리할 상품을 선택하여 주십시오.", "확인");
            }
        }

        private void cmbExcelExtension_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores the first selection, where nothing is removed (such as the one set in
            // LoadSettings), and an empty list.
            if ((e.RemovedItems.Count == 0) || cmbExcelExtension.Items.Count == 0)
            {
                return;
            }

            switch (cmbExcelExtension.SelectedIndex)
            {
                case 0: // 엑셀 03~07: Excel Oledb Provider
                    {
                        chkExcelImg.IsEnabled = true;
                        break;
                    }
                case 1: // 엑셀 07 이상: OpenXml + DocumentFormat.dll
                    {
                        // Index 1 forces the image option off and disables it; index 0 re-enables
                        // it without restoring the check.
                        chkExcelImg.IsChecked = false;
                        chkExcelImg.IsEnabled = false;
                        break;
                    }
            }
        }

        private void btnRunBackGround_Click(object sender, RoutedEventArgs e)
        {

            MjDataRepairHideStart();


        }

        private void MjDataRepairHideStart()
        {
            const string PROCNAME = "MjDataRepairHideStart";

            // Does nothing for demo licenses or when the database config key equals "1".
            if (!MjDataRepairHideStartYn()) return;

            string sExeFile = string.Empty;
            string dbServer = string.Empty;
            string port = string.Empty;

            sExeFile = "MJDataRepairHide_j3CS.exe";
            port = "53";

            dbServer = GVar.Db.DbHost;

            // The executable is looked up in the application base directory; if it is missing,
            // nothing happens and no message is shown.
            if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + sExeFile))
            {
                // The process name is the file name without ".exe"; any running instance prevents
                // a second start.
                if (Process.GetProcessesByName(sExeFile.Replace(".exe", "")).Length >= 1)
                {
                    MessageBox.Show("이미 자동원가계산 프로그램이 실행중입니다.");
                
                }
                else
                {
                    ProcessStartInfo info = new ProcessStartInfo();
                    info.UseShellExecute = true;
                    info.FileName = AppDomain.CurrentDomain.BaseDirectory + sExeFile;
                    info.WorkingDirectory = Environment.CurrentDirectory;
                    // Arguments are space-separated in this order: port, host, database user,
                    // database name.
                    info.Arguments = port + " " + dbServer + " " + GVar.Db.DbUser + " " + GVar.Db.DbName;
                    Process.Start(info);
                }

            }


        }

        private bool MjDataRepairHideStartYn()
        {
            const string PROCNAME = "MjDataRepairHideStartYn";

            if (GVar.License.IsDemoUser)
            {
                return false;
            }
            else
            {
                if (GVar.ConfigDB.GetValue("실시간점검사용안함", "0") == "1")
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Opens a separate connection as the current user with "_hid" appended, using a password
        /// decrypted with GVar.CRYPT_KEY. More than one reported connection marks the background
        /// process as running; a failed open shows it as not running.
        /// </summary>
        private void CheckCollect()
        {
            const string PROCNAME = "CheckCollect";

            bool bEnable = false;
            string dbHost = string.Empty;
            string dbName = string.Empty;
            string dbUser = string.Empty;
            string dbPassword = string.Empty;

            dbHost = GVar.Db.DbHost;
            dbName = GVar.Db.DbName;
            dbUser = GVar.Db.DbUser + "_hid";


            MjLib.DB.Database db = new MjLib.DB.DbMySQL();


            dbPassword = "ENCRYPTED_PASSWORD_PLACEHOLDER";
            dbPassword = MjLib.Crypto.DecryptAES128(dbPassword, GVar.CRYPT_KEY);

            ;
            if (db.OpenDB(dbHost, dbName, dbUser, dbPassword, true, ";allow user variables=true;CharSet=utf8;default command timeout=3600;"))
            {
                // The threshold is greater than one, so a single reported connection does not
                // count as running.
                if (db.GetConnectUsersCount(0, false) > 1)
                {
                    bEnable = true;
                }


                // Closed only inside the success branch, since nothing is open otherwise.
                db.CloseDB(true);

            }


            if (bEnable)
            {
                labBackGroundState.Content = "실행중";
                labBackGroundState.Foreground = System.Windows.Media.Brushes.Blue;
            }
            else
            {
                labBackGroundState.Content = "실행되지 않음";
                labBackGroundState.Foreground = System.Windows.Media.Brushes.Red;
            }
        }



    }
}
