/*
 * Recalculates the cost of outbound stock movements for the logged-in office over a chosen date
 * range and writes it to the sale, stock-move, stock-edit and production tables. btnCngCalc_Click
 * validates the range and then takes one of two routes. Normally it runs the chosen method here.
 * When GetCalcType found the calculation login, it hands groups of ten product codes to
 * ModProdCalcMutilThread workers, in batches of five. The first-in-first-out and moving-average
 * methods load outbound rows, inbound rows since the last begin-stock month and pre-range
 * outflows, consume inbound quantity in date order, and rerun up to four passes after production
 * price changes. The base method multiplies quantity by purchase price.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using MjLib;
using MjLib.DB;
using J3Main.DbObject;
using J3Main.BaseClasses;
using J3Main.Modules;
using MjWpfForms;
using J3Main.Properties;

namespace J3Main
{
    [DesignTimeVisible(false)]
    public partial class ProfitCalcWindow : Window
    {
        #region --멤버변수 및 생성자

        /// <summary>
        /// Fallback encrypted password value, used whenever Settings.Default.DB_PASSWD is empty.
        /// GetCalcType and the reconnect steps of ProdCalc_FiFo and ProdCalc_MoveAvg pass it
        /// through Crypto.DecryptAES128 with GVar.CRYPT_KEY before opening a connection.
        /// </summary>
        private const string DEFAULT_DB_PASSWD = "ENCRYPTED_DEFAULT_PASSWORD";
        /// <summary>
        /// Suffix passed to OpenDB when a calculation loop finds GVar.Db closed and reconnects. It
        /// allows user variables, sets utf8, and sets the default command timeout to 0, which MySQL
        /// Connector/NET treats as no timeout, so long UPDATE statements are not cut off.
        /// </summary>
        private const string CON_STRING_DETAIL = ";allow user variables=true;CharSet=utf8;default command timeout=0;";

        /// <summary>
        /// Per-user settings for this window, fetched by GMod.GetUserConfig under the class name.
        /// They hold the chosen method index, the stock-move flag and the cost-buy-price flag.
        /// GetInDataTable and ThreadPoolCalc_Det read the stored flag from here rather than from
        /// the checkbox, so the click handler must persist it before a run.
        /// </summary>
        private IConfigManager m_cfgForm = null;

        /// <summary>
        /// Set by the caller before the window loads. When non-empty, InitControls calls SetDate,
        /// which parses this and m_sEdate with DateTime.Parse, so both must then hold parseable
        /// dates.
        /// </summary>
        public string m_sSdate = string.Empty;  // 매출이익 계산페이지에서 날짜 넘어오면 넣어줄것.
        public string m_sEdate = string.Empty;  // 매출이익 계산페이지에서 날짜 넘어오면 넣어줄것.
        
        /// <summary>
        /// When not empty, the loading queries and the zeroing updates in ProdCalc_FiFo add a pcode
        /// filter with this text appended as-is, limiting the run to one product. When empty, every
        /// product except code 1 is processed.
        /// </summary>
        private string m_sPcode = string.Empty;

        //DataTable
        private DataTable m_dTOutTable_Back = null;        // 출고 data
        /// <summary>
        /// Moving-average only: a copy of the inbound table taken before the pre-range subtraction,
        /// so it keeps full inbound quantities. SetMovePriceColumns adds a calctype column (0 = not
        /// yet folded into the running average, 1 = folded), which GetBeforeMovePrice both filters
        /// on and sets.
        /// </summary>
        private DataTable m_dTInTable_Back = null;         // 입고 data
        /// <summary>
        /// Moving-average only: outbound rows from the start of the last begin-stock month up to
        /// the day before the range, loaded by GetOutDataTable_Day. They are replayed through
        /// GetBeforeMovePrice so the running average reaches the range start.
        /// </summary>
        private DataTable m_dTOutBeforeTable_Back = null;  // 이전월 출고 data
        /// <summary>
        /// Running ledger built by GetBeforeMovePrice. Each row is a snapshot of remaining quantity
        /// (qty), total stock value (jegoprice) and average unit price (avgprice) for one pcode and
        /// scode, taken after an inbound or outbound step. The newest snapshot is the one with the
        /// highest seq.
        /// </summary>
        private DataTable m_dTMoveTable_Back = null;       // 비교용 누적 datatable
        /// <summary>
        /// One row per product code with its outbound row count, from GetMainDataTable;
        /// ThreadPoolCalc slices its pcode column into groups of ten.
        /// </summary>
        private DataTable m_dMutilTable = null;

        /// <summary>
        /// Counter for the seq column of m_dTMoveTable_Back. It only grows within a pass and is
        /// reset to 0 at the start of each ProdCalc_MoveAvg pass, so "seq desc" selects always see
        /// the latest snapshot first.
        /// </summary>
        private int m_iMoveSeq = 0;                        // 비교용 seq

        /// <summary>
        /// Stays 0 unless GetCalcType manages to log in with the separate calculation account, in
        /// which case it becomes 1. btnCngCalc_Click branches on it, and CalctimeNow adds the
        /// product counter to the label only when it is not 0.
        /// </summary>
        private int m_iCalcType = 0;            // 원가계산 type. 1 : 단품세트분리된 사항. 0 : 단품세트붙어있는사항.

        /// <summary>
        /// True only while btnCngCalc_Click is running a calculation; tmr_Tick stops its timer on
        /// the first tick that sees false.
        /// </summary>
        private bool m_bCalcNow = false;
        /// <summary>
        /// Server time taken at the start of a run. CalctimeNow subtracts it from a fresh server
        /// time, so both ends of the elapsed time come from the same clock.
        /// </summary>
        private DateTime m_CalcTime;
        /// <summary>
        /// Total and processed product counts shown in the label for the multi-thread path.
        /// ThreadPoolCalc sets the total to the product count, and ThreadPoolCalc_Det raises the
        /// current count by 10 per group, capped at the total.
        /// </summary>
        private int m_CalcTotalCnt = 0;
        private int m_CalcCurCnt = 0;

        /// <summary>
        /// Set in Window_Loaded only when AddonJejoPro is on: true when the stored setting is 0,
        /// false otherwise. Together with AddonJejoPro, or AddonBritetiaCST alone, it decides
        /// whether production rows (maintype or part 4) join the loading queries and the cost
        /// writes.
        /// </summary>
        private bool m_bCalcMake = false;

        /// <summary>
        /// Used only around stock_move price updates: WriteLog is called with 0 before the update
        /// and with 1 after it.
        /// </summary>
        private StockMoveTable m_dbMove = null;

        /// <summary>
        /// Loads the per-user settings under this window's type name and creates the stock-move
        /// logger on GVar.Db, the same connection every query in this class uses.
        /// </summary>
        public ProfitCalcWindow()
        {
            InitializeComponent();
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            m_dbMove = new StockMoveTable(GVar.Db);
        }

        #endregion

        #region --이벤트

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Controls are restored first; a false result closes the window before the production
            // flag is read or the database probe in GetCalcType runs.
            if (InitControls() != true)
            {
                this.Close();
                return;
            }

            if (GVar.ConfigDB.AddonJejoPro == true)
            {
                // Only the stored value 0, after GMod.ConvertToInt, enables production
                // recalculation; any other number leaves m_bCalcMake false. Without AddonJejoPro
                // the flag keeps its false default.
                if (GMod.ConvertToInt(GVar.ConfigDB.GetValue("제조원가재계산여부", "0", true).ToString()) == 0)
                {
                    m_bCalcMake = true;
                }
                else
                {
                    m_bCalcMake = false;
                }
            }

            // Probes for the separate calculation login once per window load; the result fixes
            // which path every later click of btnCngCalc takes.
            GetCalcType();
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The permission check runs after the content is rendered; without VIEW_OR_USE rights
            // the window closes itself.
            if (GVar.Auth.CheckAuth(GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true) == false)
            {
                this.Close();
                return;
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // btnCngCalc_Click sets the window's IsEnabled to false for the whole run, and WPF
            // carries that to child controls. So btnClose reports disabled and closing is refused
            // until the calculation returns.
            if (btnClose.IsEnabled == false)
            {
                e.Cancel = true;
                return;
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        #endregion

        #region --InitControls 관련

        /// <summary>
        /// Fills the method combo box and restores each option from its store. The method index,
        /// stock-move flag and cost-buy-price flag come from m_cfgForm; the two VAT flags come from
        /// GVar.ConfigDB. A flag counts as checked unless its stored text exactly equals the text
        /// of false, so any other stored text checks the box.
        /// </summary>
        private bool InitControls()
        {
            //원가계산법 콤보박스.
            List<KeyValuePair<int, string>> pairs_1 = new List<KeyValuePair<int, string>>();

            // Keys 0, 1 and 2 match SelectedIndex. Every switch on cmbCalcType.SelectedIndex in
            // this class relies on this order.
            pairs_1.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str05982)); //"선입선출법"
            pairs_1.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str05986)); //"이동평균법"
            pairs_1.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str01397)); //"기초등록"

            cmbCalcType.ItemsSource = pairs_1;
            // The stored index is parsed with int.Parse, so non-numeric text throws here. Setting
            // SelectedIndex raises SelectionChanged with no removed items, which
            // cmbCalcType_SelectionChanged ignores, so loading does not write the value back.
            cmbCalcType.SelectedIndex = int.Parse(m_cfgForm.GetValue("매출이익계산_계산법", "0").ToString());
            
            //매입원가 부가세포함여부.
            if (GVar.ConfigDB.GetValue("매출이익계산_매입원가부가세포함", false.ToString()) == false.ToString())
            {
                chkAddVat.IsChecked = false;
            }
            else
            {
                chkAddVat.IsChecked = true;
            }

            //매출별도 부가세 체크.
            if (GVar.ConfigDB.GetValue("매출이익계산_매출부가세별도", false.ToString()) == false.ToString())
            {
                chkSaleVatAdd.IsChecked = false;
            }
            else
            {
                chkSaleVatAdd.IsChecked = true;
            }

            //창고이동 자동계산.
            if (m_cfgForm.GetValue("chkAutoCalcStockMove", false.ToString()) == false.ToString())
            {
                chkAutoCalcStockMove.IsChecked = false;
            }
            else
            {
                chkAutoCalcStockMove.IsChecked = true;
            }

            //오늘날짜로 셋팅.
            if (m_sSdate == string.Empty)
            {
                dtpDate.ToDay();
            }
            else
            {
                // SetDate reads both m_sSdate and m_sEdate, although only m_sSdate is tested here.
                SetDate();
            }

            //매입원가로 이익계산하기
            if (m_cfgForm.GetValue("chkCostBuyPrice", false.ToString()) == false.ToString())
            {
                chkCostBuyPrice.IsChecked = false;
            }
            else
            {
                chkCostBuyPrice.IsChecked = true;
            }

            // chkCostBuyPrice is shown only for index 0. cmbCalcType_SelectionChanged applies the
            // same rule on change, and GetInDataTable ignores the stored flag unless the stored
            // method is also 0.
            if (cmbCalcType.SelectedIndex == 0)
            {
                chkCostBuyPrice.Visibility = Visibility.Visible;
            }
            else
            {
                chkCostBuyPrice.Visibility = Visibility.Collapsed;
            }

            return true;
        }

        //매출계산 화면에서 기간넘어온경우에 디폴트 date 설정.
        private void SetDate()
        {
            // DateTime.Parse uses the current culture and throws FormatException on text it cannot
            // read.
            dtpDate.SelectedDate1 = DateTime.Parse(m_sSdate);
            dtpDate.SelectedDate2 = DateTime.Parse(m_sEdate);
        }

        #endregion

        #region --Set Value관련

        /// <summary>
        /// Persists the method and toggles chkCostBuyPrice only for user changes. The initial
        /// selection from InitControls arrives with RemovedItems empty and returns early.
        /// </summary>
        private void cmbCalcType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            // GetInDataTable reads this stored value, not the combo box, when deciding whether
            // zero purchase prices are replaced by the product buyprice.
            m_cfgForm.SetValue("매출이익계산_계산법", cmbCalcType.SelectedIndex.ToString());

            if (cmbCalcType.SelectedIndex == 0)
            {
                chkCostBuyPrice.Visibility = Visibility.Visible;
            }
            else
            {
                chkCostBuyPrice.Visibility = Visibility.Collapsed;
            }
        }

        private void chkAddVat_Click(object sender, RoutedEventArgs e)
        {
            // Stored as the text of IsChecked (True or False). GetInDataTable reads the checkbox
            // itself, not this stored value, to choose between VAT-excluded and VAT-included
            // purchase prices. ThreadPoolCalc_Det passes the checkbox value to each worker.
            GVar.ConfigDB.SetValue("매출이익계산_매입원가부가세포함", chkAddVat.IsChecked.ToString());
        }

        //판매등록 부가세 = [매출부가세 별도계산] 체크시 적용. 매출부가세 별도계산 체크시는 부가세 0원.
        private void chkSaleVatAdd_Click(object sender, RoutedEventArgs e)
        {
            // Only saved here; InitControls reads it back the next time the window opens.
            GVar.ConfigDB.SetValue("매출이익계산_매출부가세별도", chkSaleVatAdd.IsChecked.ToString());
        }

        private void chkAutoCalcStockMove_Click(object sender, RoutedEventArgs e)
        {
            // Saved per user in m_cfgForm and restored by InitControls on the next open.
            m_cfgForm.SetValue("chkAutoCalcStockMove", chkAutoCalcStockMove.IsChecked.ToString());
        }

        #endregion

        #region --원가재계산

        /// <summary>
        /// Runs the whole calculation synchronously on the UI thread. CalcValidation may shift the
        /// start and end dates and zero code-1 costs before anything else, so every later query
        /// uses the adjusted range. The window is disabled for the run, which also blocks closing
        /// through Window_Closing.
        /// </summary>
        private void btnCngCalc_Click(object sender, RoutedEventArgs e)
        {
            if (!CalcValidation())
            {
                return;
            }

            this.IsEnabled = false;

            m_bCalcNow = true;
            // The start time comes from the database server, the same clock CalctimeNow reads on
            // each tick.
            m_CalcTime = GetServerTime();

            // A new timer is created on every click; each one stops itself in tmr_Tick.
            SetTimer();

            // Reset so the multi-thread label starts at 0/0; ThreadPoolCalc then sets the total.
            m_CalcTotalCnt = 0;
            m_CalcCurCnt = 0;

            // The path was fixed by GetCalcType at load: 0 runs the chosen method directly here, 1
            // hands products to thread-pool workers via MutilCalc.
            if (m_iCalcType == 0)
            {
                Cursor = System.Windows.Input.Cursors.Wait;

                EachCalc();

                Cursor = System.Windows.Input.Cursors.Arrow;
            }
            else
            {
                Cursor = System.Windows.Input.Cursors.Wait;

                MutilCalc();

                Cursor = System.Windows.Input.Cursors.Arrow;
            }

            // Cleared once the calculation returns, so the next timer tick refreshes the label one
            // last time and stops.
            m_bCalcNow = false;

            this.IsEnabled = true;
        }

        /// <summary>
        /// Creates a 100 ms DispatcherTimer whose Tick handler runs on the UI dispatcher; the only
        /// place it is stopped is tmr_Tick.
        /// </summary>
        private void SetTimer()
        {
            DispatcherTimer timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromMilliseconds(100);
            timer.Tick += new EventHandler(tmr_Tick);
            timer.Start();
        }

        /// <summary>
        /// Refreshes the label first and then checks m_bCalcNow, so the tick that stops the timer
        /// still shows the final elapsed time.
        /// </summary>
        private void tmr_Tick(object sender, EventArgs e)
        {
            CalctimeNow();

            if (m_bCalcNow == false)
            {
                ((DispatcherTimer)sender).Stop();
            }
        }

        /// <summary>
        /// Builds the elapsed-time label from server time: seconds are rounded up, then split into
        /// hours, minutes and seconds. For 3725.2 elapsed seconds, Ceiling gives 3726. Then 3726 /
        /// 3600 = 1 hour, (3726 % 3600) / 60 = 2 minutes, and 126 % 60 = 6 seconds.
        /// </summary>
        private void CalctimeNow()
        {
            string strMessage = string.Empty;

            strMessage += Properties.Resources.Str05710; //"원가 재계산 소요시간 : "

            // Each tick queries the server clock, so the label costs one database round trip every
            // 100 ms.
            TimeSpan ts = GetServerTime() - m_CalcTime;
            // Math.Ceiling returns a whole-number double, so its text parses as an int; any
            // fraction of a second counts as a full second.
            int iSecond = int.Parse(Math.Ceiling(ts.TotalSeconds).ToString());

            int iHour = iSecond / 3600;
            int iMinute = (iSecond % 3600) / 60;
            int iSecond2 = ((iSecond % 3600) % 60);

            // Path 0 shows time only; otherwise the counters kept by ThreadPoolCalc and
            // ThreadPoolCalc_Det are appended as (current/total).
            if (m_iCalcType == 0)
            {
                lab_name_time.Content = strMessage +
                                            iHour.ToString() + Properties.Resources.Str01003 + //"시간"
                                            " " +
                                            iMinute.ToString() + Properties.Resources.Str01004 + //"분"
                                            " " +
                                            iSecond2.ToString() + Properties.Resources.Str04574; //"초"

            }
            else
            {
                lab_name_time.Content = strMessage +
                                            iHour.ToString() + Properties.Resources.Str01003 + //"시간"
                                            " " +
                                            iMinute.ToString() + Properties.Resources.Str01004 + //"분"
                                            " " +
                                            iSecond2.ToString() + Properties.Resources.Str05711 + //"초 ("
                                            m_CalcCurCnt.ToString() + "/" + m_CalcTotalCnt.ToString() + ")";
            }
        }

        /// <summary>
        /// Reads sysdate() from the connected MySQL server and casts the single returned value to
        /// DateTime; the first row of the result is taken.
        /// </summary>
        private System.DateTime GetServerTime()
        {
            string strQuery = null;

            strQuery = "select sysdate() as sysd";

            return (DateTime)GVar.Db.GetDataTable(strQuery).Rows[0]["sysd"];
        }

        /// <summary>
        /// Checks and adjusts the date range, then zeroes the costs of code-1 sale lines in it. The
        /// stored carry-over date marks the last closed day; 1900-01-01 is used when the setting
        /// still holds the default text. A range starting on or before that day is moved to start
        /// the next day after the user agrees. Returns false on a reversed range, a refusal, a day
        /// difference of 100 or more, or a failed update.
        /// </summary>
        private bool CalcValidation()
        {
            string strQuery;

            // 최종이월일자를 설정에서 가져온다.
            string str최종이월일자 = GVar.ConfigDB.GetValue("최종이월일자", "000000");
            DateTime d최종이월일자;
            // "000000" is the default passed to GetValue, so it means the setting was never saved;
            // any other text must be a date DateTime.Parse accepts.
            if (str최종이월일자 == "000000")
            {
                //이월 이력이 없다면 minimum 값으로 처리한다.
                d최종이월일자 = new DateTime(1900, 01, 01);
            }
            else
            {
                d최종이월일자 = DateTime.Parse(str최종이월일자);
            }

            // A start later than the end is rejected before anything is changed.
            if (DateTime.Compare(dtpDate.SelectedDate2.Date, dtpDate.SelectedDate1.Date) < 0)
            {
                MessageBox.Show(Properties.Resources.Str06737 + "\n" + Properties.Resources.Str06740, Properties.Resources.Str01055);
                return false;
            }
            // Example with carry-over day D: a range from D-5 to D+10 moves its start to D+1 after
            // a yes. A range from D-5 to D-1 becomes D+1 to D+1. Refusing either prompt cancels
            // the run.
            if (DateTime.Compare(dtpDate.SelectedDate1.Date, d최종이월일자) <= 0)
            {
                DateTime d이월일 = d최종이월일자.AddDays(1);
                if (DateTime.Compare(dtpDate.SelectedDate2.Date, d최종이월일자) <= 0)
                {
                    if (MessageBox.Show(String.Format(Properties.Resources.Str05981, d최종이월일자.ToString("yyyy-MM-dd"), d이월일.ToString("yyyy-MM-dd")),
                        Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                    {
                        return false;
                    }
                    dtpDate.SelectedDate1 = d이월일;
                    dtpDate.SelectedDate2 = d이월일;
                }
                else
                {
                    if (MessageBox.Show(String.Format(Properties.Resources.Str05985, d최종이월일자.ToString("yyyy-MM-dd"), d이월일.ToString("yyyy-MM-dd")),
                        Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                    {
                        return false;
                    }
                    dtpDate.SelectedDate1 = d이월일;
                }
            }
            TimeSpan tSpan;
            tSpan = dtpDate.SelectedDate2.Date - dtpDate.SelectedDate1.Date;
            // The difference of two midnight dates is a whole number of days, so its text parses
            // as an int. A difference of 99 (100 calendar days inclusive) passes; 100 or more is
            // rejected.
            if (int.Parse(tSpan.TotalDays.ToString()) >= 100)
            {
                MessageBox.Show(Properties.Resources.Str06741, Properties.Resources.Str01055);
                return false;
            }

            // 원가계산을 새로 하므로 0으로 만든다.
            strQuery = string.Empty;
            // Code 1 is excluded from every other query with pcode <> 1, so its sale lines in the
            // range are reset to 0 here and never get a calculated cost. The dates used are the
            // ones possibly adjusted above.
            strQuery = " update sale_m as a ";
            strQuery += " inner join sale_d as b on a.midx = b.midx ";
            strQuery += " set ";
            strQuery += " b.cost_amt = 0 ";
            strQuery += ",b.data_updated = b.data_updated ";
            strQuery += " where ";
            strQuery += " a.dealdate BETWEEN '" + dtpDate.Text1 + "' AND '" + dtpDate.Text2 + "'";
            strQuery += " and b.pcode = 1 ";
            // A negative result from ExecuteNonQuery is treated as failure and stops the run
            // before any other table is touched.
            if (GVar.Db.ExecuteNonQuery(strQuery) < 0)
            {
                MessageBox.Show(Properties.Resources.Str05989, Properties.Resources.Str01055);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Decides m_iCalcType by trying to open a separate MySQL connection to the register
        /// database. It logs in as the registered ID plus the _cal suffix, with the decrypted
        /// stored password or the fallback value when the setting is empty. Only a successful open
        /// sets 1, and that probe connection is closed right away; any failure leaves 0.
        /// </summary>
        private void GetCalcType()
        {
            string passWord = Settings.Default.DB_PASSWD;
            if (passWord == string.Empty)
            {
                passWord = DEFAULT_DB_PASSWD;
            }

            passWord = Crypto.DecryptAES128(passWord, GVar.CRYPT_KEY);

            Database db = new DbMySQL();
            if (db.OpenDB(GVar.License.RegisterDbIp, GVar.License.RegisterDbName, GVar.License.RegisterID + "_cal", passWord, false) == true)
            {
                m_iCalcType = 1;
                db.CloseDB(true);
            }
        }

        //단품 세트 붙어있는 사항
        private void EachCalc()
        {
            // Runs on the calling thread using the same index order as the combo list. Index 2
            // also sets the wait cursor, which btnCngCalc_Click has already set.
            switch (cmbCalcType.SelectedIndex)
            {
                case 0: //선입선출법
                    ProdCalc_FiFo();
                    break;
                case 1: //이동평균법
                    ProdCalc_MoveAvg();
                    break;
                case 2: //기초등록
                    Cursor = System.Windows.Input.Cursors.Wait;
                    ProdCalc_Base();
                    Cursor = System.Windows.Input.Cursors.Arrow;
                    break;
            }
        }

        /// <summary>
        /// Resets both progress bars to 0 and clears the step label; called at the start and end of
        /// each pass and before every early return.
        /// </summary>
        private void ClearProgress()
        {
            UpdateProgressUtil.SetValue(m_totalProgressBar, 0);
            UpdateProgressUtil.SetValue(m_curProgressBar, 0);
            lab_name.Content = "";
        }

        /// <summary>
        /// First-in-first-out costing. Each pass zeroes sale-return costs and loads outbound rows
        /// in the range plus inbound rows since the last begin-stock month. Earlier outflows are
        /// removed from the oldest inbound rows, and positive sale costs are zeroed. Outbound rows
        /// are then walked in product, scode and date order, consuming the oldest inbound quantity
        /// and writing a cost per row type. Another pass (four at most) runs only when a production
        /// row changed a finished product's unit price.
        /// </summary>
        private void ProdCalc_FiFo()
        {
            string strQuery, strMonStart, lastMon, strNextmonDay, strDate;
            string strMode, str매입Price, str점검중원가;
            double dQnt, outqnt, dMovePrice, avgPrice, price, calcmovePrice, before매입Price;
            // Set when the production branch changes the price of a finished-product inbound row;
            // checked at the end of the pass to decide whether to run again.
            bool capUpdate = false;    //자사가공 원가 갱신여부 체크
            // Starts at -1 and is raised at the top of each pass, so passes are numbered 0 to 3
            // and the while test allows four.
            int iLoop = -1;

            DataTable dTOutTable = null;
            DataTable dTInTable = null;
            DataTable dTOutBeforeTable = null;
            DataTable dTReturnTable = null;

            do
            {
                iLoop = iLoop + 1;

                ClearProgress();

                // 원가계산을 새로 하므로 0으로 만든다.
                strQuery = string.Empty;
                // Returns are zeroed before GetInDataTable runs because that query prices
                // sale-return inbound rows (part 5) as cost_amt / qty. After this reset, in-range
                // return rows start at 0 and get a price only when the return itself is costed
                // below.
                strQuery = " update sale_m as a ";
                strQuery += " inner join sale_d as b on a.midx = b.midx ";
                strQuery += " set ";
                strQuery += " b.cost_amt = 0 ";
                strQuery += ",b.data_updated = b.data_updated ";
                strQuery += " where ";
                strQuery += " a.dealdate between '" + dtpDate.Text1 + "' AND '" + dtpDate.Text2 + "'";
                strQuery += " AND b.qty < 0 ";
                strQuery += " AND a.ocode = " + GVar.LoginUser.OfficeCode.ToString();
                strQuery += " AND b.pcode <> 1";
                if (m_sPcode != string.Empty)
                {
                    strQuery += " and b.pcode = " + m_sPcode;
                }
                GVar.Db.ExecuteNonQuery(strQuery);

                // Four steps on the overall bar: outbound load, inbound load, pre-range
                // subtraction, costing.
                UpdateProgressUtil.SetMaximum(m_totalProgressBar, 4);
                UpdateProgressUtil.SetValue(m_totalProgressBar, 0);
                lab_name.Content = Properties.Resources.Str05990; //"출고 data 가져오기"

                // 출고 내역을 가지고 온다.
                dTOutTable = GetOutDataTable();

                UpdateProgressUtil.SetValue(m_totalProgressBar, (int)m_totalProgressBar.Value + 1);

                // A null outbound table (query error or no rows in the range) ends the method
                // without the completion message or the saved 이익분석 settings.
                if (dTOutTable == null)
                {
                    ClearProgress();
                    return;
                }

                // 시작일 전날
                strDate = GMod.AddDay(dtpDate.SelectedDate1, -1, "yyyy-MM-dd");

                // 마지막 기초재고 등록월을 가져온다.
                lastMon = CallaVel.DbObject.Options.GetLastBeginMonth(GVar.Db, dtpDate.SelectedDate1.Date);
                // GetLastBeginMonth yields a yyyy-MM month, or 0000-00 when there is none. The
                // month becomes yyyyMM for the stock_begin filter, and its first day becomes the
                // lower date bound for the inbound and pre-range queries. The day before the range
                // start, held in strDate, is the upper bound for pre-range outflows.
                strMonStart = string.Empty;
                if (lastMon != "0000-00")
                {
                    strMonStart = lastMon.Replace("-", "");
                    strNextmonDay = lastMon + "-01";
                }
                else
                {
                    // With no begin stock, the begin filter uses 0 and the lower date bound is
                    // 0000-00-00, so inbound and pre-range history reaches back to the earliest
                    // record.
                    strMonStart = "0";
                    strNextmonDay = "0000-00-00";
                }

                // 입고 내역을 가지고 온다.
                lab_name.Content = Properties.Resources.Str05993; //"입고 data 가져오기"
                // Inbound rows come sorted by pcode, scode, dealdate, part, midx and seq. Every
                // Select on this table uses the same sort, which is what makes consumption oldest
                // first.
                dTInTable = GetInDataTable(strNextmonDay, strDate, strMonStart);

                // Only a query error returns null here. An empty table is allowed and leaves every
                // outbound row priced from fallbacks.
                if (dTInTable == null)
                {
                    ClearProgress();
                    return;
                }

                UpdateProgressUtil.SetValue(m_totalProgressBar, (int)m_totalProgressBar.Value + 1);

                // 출고 내역에서 이전월 데이터만 따로 DB에서 불러온다.
                lab_name.Content = Properties.Resources.Str05994; //"출고 data 가져오기"
                // Summed outflows per part, pcode and scode between the begin month and the day
                // before the range. It is null when there are none, in which case the inbound
                // table is used unchanged.
                dTOutBeforeTable = GetOutBeforeDataTable(strNextmonDay, strDate, strMonStart);

                UpdateProgressUtil.SetValue(m_curProgressBar, 0);

                // 이전월 출고내역 중 이전달 기초 수량을 제외한 나머지 수량에 대해서만 전월에 대해서 원가계산을 해 준다.
                if (dTOutBeforeTable != null)
                {
                    // Removes quantity already used before the range from the oldest inbound rows.
                    // Example: a prior outflow of 12 against inbound rows of 10 and 5 leaves 0 and
                    // 3. The first row gives all 10 and the second gives the remaining 2.
                    UpdateProgressUtil.SetMaximum(m_curProgressBar, dTOutBeforeTable.Rows.Count);
                    for (int ii = 0; ii < dTOutBeforeTable.Rows.Count; ii++)
                    {
                        DataRow dRow = dTOutBeforeTable.Rows[ii];

                        dQnt = (double)dRow["sumqnt"]; // 이전월의 출고한 수량

                        strQuery = string.Empty;
                        strQuery += "pcode = " + dRow["pcode"].ToString();
                        strQuery += " and scode = " + dRow["scode"].ToString();
                        // For these two database user accounts, inbound rows with negative
                        // quantity also qualify. Such a row is set to 0 and its size is added to
                        // the quantity still to remove. A row of -3, with 5 still to remove,
                        // becomes 0 and leaves 8 to remove.
                        if (GVar.Db.DbUser.Equals("dbuser_a") || GVar.Db.DbUser.Equals("dbuser_b"))
                        {
                            //재고와 상태 값이 일치하지 않는 경우에 대한 보정
                            strQuery += " and qty <> 0";
                        }
                        else
                        {
                            strQuery += " and qty > 0";
                        }

                        // Only rows of the same pair that still hold quantity are candidates, in
                        // loading order, so earlier outflow eats the oldest stock first.
                        DataRow[] tempRows = dTInTable.Select(strQuery, "pcode, scode, dealdate, part, midx, seq");
                        if (tempRows.Length != 0)
                        {
                            outqnt = 0;
                            for (int x = 0; x < tempRows.Length; x++)
                            {
                                outqnt = (double)tempRows[x]["qty"]; //입고의 수량

                                // When the rest of the outflow fits in this row, only that much is
                                // taken. A negative summed outflow also lands here and raises the
                                // row instead: a sum of -4 against a row of 10 leaves 14.
                                if (dQnt <= outqnt)
                                {
                                    outqnt = dQnt;
                                }

                                tempRows[x]["qty"] = (double)tempRows[x]["qty"] - outqnt;
                                dQnt = dQnt - outqnt;

                                if (dQnt == 0)
                                {
                                    break;
                                }
                            }
                        }

                        //반복문 하나 돌때마다 프로그레스바 업데이트
                        UpdateProgressUtil.SetValue(m_curProgressBar, (int)m_curProgressBar.Value + 1);
                    }
                }

                // Commits the reduced quantities as the table's current baseline before costing
                // starts.
                dTInTable.AcceptChanges();

                UpdateProgressUtil.SetValue(m_totalProgressBar, (int)m_totalProgressBar.Value + 1);

                lab_name.Content = Properties.Resources.Str05992; //"원가계산"

                //매출데이터에 대해서 원가계산.
                dMovePrice = 0;
                // price -1 marks that no unit price is known yet for the current pcode and scode
                // pair, held in str매입Price and str점검중원가. dMovePrice later holds the component-cost
                // sum read back for set lines.
                price = -1f;
                str매입Price = string.Empty;
                str점검중원가 = string.Empty;

                UpdateProgressUtil.SetValue(m_curProgressBar, 0);

                // The detail bar counts one step per outbound row.
                UpdateProgressUtil.SetMaximum(m_curProgressBar, dTOutTable.Rows.Count);

                // 원가계산을 새로 하므로 0으로 만든다.
                strQuery = string.Empty;
                // Positive sale lines are zeroed just before costing, so any in-range line the
                // loop does not reach keeps 0.
                strQuery = " update sale_m as a ";
                strQuery += " inner join sale_d as b on a.midx = b.midx ";
                strQuery += " set ";
                strQuery += " b.cost_amt = 0 ";
                strQuery += ",b.data_updated = b.data_updated ";
                strQuery += " where ";
                strQuery += " a.dealdate between '" + dtpDate.Text1 + "' AND '" + dtpDate.Text2 + "'";
                strQuery += " AND b.qty > 0 ";
                strQuery += " AND a.ocode = " + GVar.LoginUser.OfficeCode.ToString();
                strQuery += " AND b.pcode <> 1";
                if (m_sPcode != string.Empty)
                {
                    strQuery += " and b.pcode = " + m_sPcode;
                }
                GVar.Db.ExecuteNonQuery(strQuery);

                // Rows arrive ordered by pcode, scode, dealdate, maintype, midx and seq, so all
                // rows of one product and scode are costed in date order against the same inbound
                // rows.
                for (int ii = 0; ii < dTOutTable.Rows.Count; ii++)
                {
                    DataRow dRow = dTOutTable.Rows[ii];

                    // A new pcode or scode resets price to -1, so a fallback price from the
                    // previous pair cannot carry over. Within the same pair, price keeps the last
                    // unit price used.
                    if (str매입Price != dRow["pcode"].ToString() || str점검중원가 != dRow["scode"].ToString())
                    {
                        price = -1f;
                        str매입Price = dRow["pcode"].ToString();
                        str점검중원가 = dRow["scode"].ToString();
                    }

                    // Outflows are positive; a sale line with negative quantity is a return and
                    // takes the return branch below.
                    dQnt = (double)dRow["qty"];
                    outqnt = dQnt;
                    avgPrice = 0;
                    // maintype values come from the UNION branches of GetOutDataTable: 1 sale, 2
                    // stock move, 3 stock edit, 4 production, 5 purchase return, 6 extra outbound.
                    strMode = dRow["maintype"].ToString();
                    // bCost tells a computed cost of 0 apart from no cost at all; the sale case
                    // falls back to qty × bprice only while it is still false.
                    bool bCost = false;

                    // Sale return: the cost comes from the original sale rather than from inbound
                    // rows. setcode is passed as the product argument. For an ordinary line it
                    // equals pcode; for a set component it is the parent set code, so the original
                    // sale is searched by the code stored on sale_d.
                    if (dQnt < 0 && strMode == "1")
                    {
                        // 판매 반품일 때 반품 데이터로 원가 계산을 한다
                        dTReturnTable = GetReturnDataTable((int)dRow["scode"],
                            int.Parse(dRow["setcode"].ToString()),
                            int.Parse(dRow["ccode"].ToString()),
                            Convert.ToDateTime(dRow["dealdate"].ToString()).ToString("yyyy-MM-dd"),
                            int.Parse(dRow["midx"].ToString()),
                            int.Parse(dRow["seq"].ToString()));

                        // No original sale found: the return is valued at the product purchase
                        // price, giving a negative cost such as -2 × 500 = -1000.
                        if (dTReturnTable == null)
                        {
                            //원래 거래처의 데이터를 못찾은 반품은 현재가격으로 계산한다
                            price = (double)dRow["bprice"];
                            avgPrice = price * dQnt;
                            bCost = true;
                        }
                        else
                        {
                            //데이터 베이스에서 가지고 온 가격으로 원가계산을 한다. midx와 seq로 가지고 온다. 없으면 판매된 날짜 이전 마지막 매출 데이터로 계산한다. 
                            double dReturnQty = 0;
                            double dReturnAvgPrice = 0;
                            bool bSearch = false;

                            // Candidates come newest first; the first one with a matching cost row
                            // is used and the loop stops.
                            for (int nReturn = 0; nReturn < dTReturnTable.Rows.Count; nReturn++)
                            {
                                DataRow dRowReturn = dTReturnTable.Rows[nReturn];
                                DataTable dTSale;
                                strQuery = string.Empty;

                                // A component line (pcode differs from setcode) reads the
                                // component cost from sale_d_set; an ordinary line reads sale_d.
                                if (dRow["setcode"].ToString() != dRow["pcode"].ToString())
                                {
                                    //세트분리에서만 체크한다
                                    strQuery = " select s.cost_amt, s.qty from sale_d_set as s ";
                                    strQuery += " where ";
                                    strQuery += " s.midx = " + dRowReturn["midx"]?.ToString();
                                    strQuery += " and s.seq = " + dRowReturn["seq"]?.ToString();
                                    strQuery += " and s.pcode = " + dRow["pcode"].ToString();
                                }
                                else
                                {
                                    strQuery = " select s.cost_amt, s.qty from sale_d as s ";
                                    strQuery += " where ";
                                    strQuery += " s.midx = " + dRowReturn["midx"]?.ToString();
                                    strQuery += " and s.seq = " + dRowReturn["seq"]?.ToString();
                                }

                                dTSale = GVar.Db.GetDataTable(strQuery);

                                if (dTSale.Rows.Count > 0)
                                {
                                    dReturnQty = (double)dTSale.Rows[0]["qty"];
                                    dReturnAvgPrice = (double)dTSale.Rows[0]["cost_amt"];
                                    // The original unit cost is rounded to 2 decimals. If the
                                    // whole original quantity comes back, the original cost is
                                    // used exactly, avoiding rounding. Original qty 3 with cost
                                    // 1000 gives -1000 for a return of 3, but -333.33 for a return
                                    // of 1.
                                    price = Math.Round(dReturnAvgPrice / dReturnQty, 2);

                                    if (dReturnQty == Math.Abs(outqnt))
                                    {
                                        avgPrice = dReturnAvgPrice * -1;
                                    }
                                    else
                                    {
                                        avgPrice = price * outqnt;
                                    }

                                    bCost = true;
                                    bSearch = true;
                                    break;
                                }
                                else
                                {
                                    // A candidate without a cost row sets the purchase-price
                                    // fallback; a later candidate that has a row replaces it.
                                    if (bSearch == false)
                                    {
                                        //반품으로 찾은 데이터가 없는 경우에는 현재가격으로 원가계산 
                                        price = (double)dRow["bprice"];
                                        avgPrice = price * dQnt;
                                        bCost = true;
                                    }
                                }
                            }
                        }

                        // The return row of the same line and product in the inbound table (part 5)
                        // gets the price just found, so later sales that consume the returned stock
                        // use it.
                        strQuery = string.Empty;
                        strQuery = "midx = " + dRow["midx"]?.ToString();
                        strQuery += " and seq = " + dRow["seq"]?.ToString();
                        strQuery += " and pcode = " + dRow["pcode"].ToString();
                        strQuery += " and part = 5";

                        DataRow[] sRowC = dTInTable.Select(strQuery, "pcode, scode, dealdate, part, midx, seq");
                        if (sRowC.Length != 0)
                        {
                            for (int ik = 0; ik < sRowC.Length; ik++)
                            {
                                // Only the first matching row is updated; the loop exits after one
                                // row.
                                sRowC[ik]["price"] = price;
                                dTInTable.AcceptChanges();
                                break;
                            }
                        }
                    }
                    else
                    {
                        // 출고의 주체인 품목,사원이 동일하고 남은 수량이 있는 입고 행 목록
                        strQuery = string.Empty;
                        strQuery += " qty > 0";
                        strQuery += " and pcode = " + dRow["pcode"].ToString();
                        strQuery += " and scode = " + dRow["scode"].ToString();

                        // Inbound rows of the same pcode and scode that still have quantity,
                        // oldest first.
                        DataRow[] sRow = dTInTable.Select(strQuery, "pcode, scode, dealdate, part, midx, seq");

                        // Stock is exhausted: the newest inbound price for the pair is used,
                        // consumed or not, or else the product purchase price. Example: 3 units
                        // with a newest inbound price of 120 cost 360.
                        if (sRow.Length == 0)
                        {
                            // 품목,사원이 동일한 입고중 가장 최신 입고건 찾음.
                            strQuery = string.Empty;
                            strQuery = "pcode = " + dRow["pcode"].ToString();
                            strQuery += " and scode = " + dRow["scode"].ToString();


                            DataRow[] sRowA = dTInTable.Select(strQuery, "pcode, scode, dealdate desc");
                            if (sRowA.Length == 0)
                            {
                                price = (double)dRow["bprice"];
                            }
                            else
                            {
                                price = (double)sRowA[0]["price"];
                            }
                            avgPrice += price * dQnt;
                        }
                        else
                        {
                            // Consumes oldest first. Example: 7 units against rows of 4 at 100 and
                            // 5 at 120 cost 4 × 100 + 3 × 120 = 760, leaving the rows at 0 and 2.
                            for (int ik = 0; ik < sRow.Length; ik++)
                            {
                                outqnt = (double)sRow[ik]["qty"];

                                if (dQnt <= outqnt)
                                {
                                    outqnt = dQnt;
                                }

                                if ((double)sRow[ik]["qty"] > 0)
                                {
                                    avgPrice += (double)sRow[ik]["price"] * outqnt;
                                    price = (double)sRow[ik]["price"];
                                    bCost = true;
                                }
                                else if (price > 0)
                                {
                                    avgPrice += price * dQnt;
                                }

                                // The in-memory quantity drops so later outbound rows of the same
                                // pair start after this one.
                                sRow[ik]["qty"] = (double)sRow[ik]["qty"] - outqnt;
                                dTInTable.AcceptChanges();
                                dQnt = dQnt - outqnt;

                                if (dQnt == 0)
                                {
                                    break;
                                }
                            }

                            // Demand left after all rows are used is priced at the last unit price
                            // seen, or the purchase price if none. Example: 10 units against only
                            // 4 at 100 cost 400 + 6 × 100 = 1000.
                            if (dQnt > 0)
                            {
                                if (price == -1)
                                {
                                    price = (double)dRow["bprice"];
                                }

                                avgPrice = avgPrice + (price * dQnt);
                            }
                        }
                    }

                    // outqnt is reset to the row's full quantity; cases 2, 3, 4 and 6 divide the
                    // total cost by it to get a unit price.
                    outqnt = (double)dRow["qty"];

                    // If the shared connection has closed during the run, it is reopened with the
                    // registered host, database and user plus CON_STRING_DETAIL. A failed reopen
                    // only shows a message, and the loop goes on to the statements below.
                    if (GVar.Db.IsOpenedDB == false)
                    {
                        string passWord = Settings.Default.DB_PASSWD;
                        if (passWord == string.Empty)
                        {
                            passWord = DEFAULT_DB_PASSWD;
                        }

                        passWord = Crypto.DecryptAES128(passWord, GVar.CRYPT_KEY);

                        if (GVar.Db.OpenDB(GVar.License.RegisterDbIp, GVar.License.RegisterDbName, GVar.Db.DbUser, passWord, CON_STRING_DETAIL) == false)
                        {
                            MessageBox.Show(Properties.Resources.Str05995);
                        }
                    }

                    // maintype 5 (purchase return) has no case: it only consumed inbound quantity
                    // above, and nothing is written for it.
                    switch (strMode)
                    {
                        case "1": // 판매
                            // Nothing was computed at all: the sale is valued at quantity ×
                            // purchase price.
                            if (avgPrice == 0 && bCost == false)
                            {
                                avgPrice = (double)dRow["qty"] * (double)dRow["bprice"];
                            }

                            //세트분리 원가계산 수정
                            if (dRow["pcode"].ToString() != dRow["setcode"].ToString())
                            {
                                // Set component: its own cost goes to sale_d_set, then the parent
                                // sale_d line gets the sum over all its components, re-read after
                                // each component. With components costing 300 and 200, the parent
                                // shows 300 after the first and 500 after the second.
                                strQuery = string.Empty;
                                strQuery = " update sale_d_set set";
                                strQuery += " cost_amt = " + avgPrice;
                                strQuery += " where ";
                                strQuery += " midx = " + dRow["midx"]?.ToString();
                                strQuery += " and seq = " + dRow["seq"]?.ToString();
                                strQuery += " and pcode = " + dRow["pcode"]?.ToString();
                                GVar.Db.ExecuteNonQuery(strQuery);

                                dMovePrice = 0;
                                strQuery = string.Empty;
                                strQuery = " SELECT IFNULL(SUM(a.cost_amt),0) as cost_amt";
                                strQuery += " FROM sale_d_set AS a";
                                strQuery += " WHERE";
                                strQuery += " a.midx = " + dRow["midx"]?.ToString();
                                strQuery += " AND a.seq = " + dRow["seq"]?.ToString();
                                dMovePrice = double.Parse(GVar.Db.ExecuteScalar(strQuery, false));

                                strQuery = string.Empty;
                                strQuery = " update sale_d set";
                                strQuery += " cost_amt = " + dMovePrice;
                                // Assigning data_updated to itself keeps its value; an explicit
                                // assignment stops MySQL from applying any automatic on-update
                                // timestamp to the column.
                                strQuery += ",data_updated = data_updated ";
                                strQuery += " where ";
                                strQuery += " midx = " + dRow["midx"]?.ToString();
                                strQuery += " and seq = " + dRow["seq"]?.ToString();
                                GVar.Db.ExecuteNonQuery(strQuery);
                            }
                            else
                            {
                                strQuery = string.Empty;
                                strQuery = " update sale_d set";
                                strQuery += " cost_amt = " + avgPrice;
                                strQuery += ",data_updated = data_updated ";
                                strQuery += " where ";
                                strQuery += " midx = " + dRow["midx"]?.ToString();
                                strQuery += " and seq = " + dRow["seq"]?.ToString();
                                GVar.Db.ExecuteNonQuery(strQuery);
                            }
                            break;
                        case "2": // 재고 이동
                            // Unit price of the move, rounded to OptPriceDecNum decimals: a total
                            // of 1050 for 10 units with 0 decimals gives 105.
                            calcmovePrice = Math.Round(avgPrice / outqnt, GVar.ConfigDB.OptPriceDecNum);
                            m_dbMove.WriteLog(dRow, 0, GMod.ConvertToInt(dRow["midx"]), true);

                            strQuery = string.Empty;
                            strQuery = " update stock_move set";
                            strQuery += " price = " + calcmovePrice;
                            strQuery += " where ";
                            strQuery += " nidx = " + dRow["midx"]?.ToString();
                            // Only a move whose price actually changes is updated; the second log
                            // entry and the in-memory update follow only then.
                            strQuery += " and price <> " + calcmovePrice;
                            if (GVar.Db.ExecuteNonQuery(strQuery) > 0)
                            {
                                strQuery = string.Empty;
                                strQuery = "midx = " + dRow["midx"]?.ToString();
                                // The same move appears in the inbound table as part 2 when its
                                // receiving side is in this office. Updating that row passes the
                                // new price to later consumption of the moved stock in this pass.
                                strQuery += " and part = 2";


                                DataRow[] purRow = dTInTable.Select(strQuery, "pcode, scode, dealdate, part, midx, seq");
                                if (purRow.Length != 0)
                                {
                                    purRow[0]["price"] = calcmovePrice;
                                    dTInTable.AcceptChanges();
                                }

                                m_dbMove.WriteLog(dRow, 1, GMod.ConvertToInt(dRow["midx"]), true);
                            }
                            break;

                        case "3": //수불 데이터
                            strQuery = string.Empty;
                            strQuery = " update stock_edit set";
                            // Stock edits store the unit price derived from the consumed inbound
                            // cost.
                            strQuery += " price =" + Math.Round(avgPrice / outqnt, GVar.ConfigDB.OptPriceDecNum);
                            strQuery += " where ";
                            strQuery += " nidx = " + dRow["midx"]?.ToString();

                            GVar.Db.ExecuteNonQuery(strQuery);

                            break;

                        case "4": //생산 데이터
                            // Production rows are costed only when production recalculation is on,
                            // the same condition that added them to the loading queries.
                            if ((GVar.ConfigDB.AddonJejoPro == true && m_bCalcMake == true) || GVar.ConfigDB.AddonBritetiaCST == true)
                            {
                                // 생산은 수정임..원가재계산 되었을시 생산리스트부분의 수정

                                strQuery = string.Empty;
                                //상품인경우는 단가만 수정하면 되므로..

                                if (dRow["seq"].ToString() == "0")
                                {
                                    // seq 0 marks a row taken from makelist_m. Its price is
                                    // written on the master, and the case ends here.
                                    strQuery = " update makelist_m set";
                                    strQuery += " price =" + Math.Round(avgPrice / outqnt, GVar.ConfigDB.OptPriceDecNum);
                                    strQuery += " where ";
                                    strQuery += " midx = " + dRow["midx"].ToString();

                                    GVar.Db.ExecuteNonQuery(strQuery);

                                    break;
                                }

                                // For a makelist_d line, the line price is written; only if a row
                                // changed is the master price recomputed.
                                strQuery = " update makelist_d set";
                                strQuery += " price =" + Math.Round(avgPrice / outqnt, GVar.ConfigDB.OptPriceDecNum);
                                strQuery += " , data_updated = data_updated";
                                strQuery += " where ";
                                strQuery += " midx = " + dRow["midx"].ToString();
                                strQuery += " AND seq = " + dRow["seq"].ToString();

                                if (GVar.Db.ExecuteNonQuery(strQuery) > 0)
                                {
                                    // 제조사는 정식이고 수정된 제조인 경우 원가의 총합 재계산
                                    before매입Price = UpdateMastPrice(dRow["midx"].ToString());

                                    // UpdateMastPrice has just returned the finished product's new
                                    // unit price. The matching inbound row (part 4, seq 0, same
                                    // midx) takes it, and a different value marks capUpdate, so
                                    // another pass reloads inbound prices from the database.
                                    strQuery = string.Empty;
                                    strQuery = "midx = " + dRow["midx"].ToString();
                                    strQuery += " and seq = 0";
                                    strQuery += " and part = 4";

                                    DataRow[] purRow = dTInTable.Select(strQuery, "pcode, scode, dealdate, part, midx, seq");
                                    if (purRow.Length != 0)
                                    {
                                        // Prices are compared as text, so any difference in their
                                        // string form counts as a change.
                                        if (purRow[0]["price"].ToString() != before매입Price.ToString())
                                        {
                                            purRow[0]["price"] = before매입Price;

                                            capUpdate = true;
                                        }
                                    }
                                }
                            }
                            break;

                        case "6": //부가 출고 데이터
                            // Extra outbound rows exist in the outbound table only when
                            // AddonBelnenor is on. The unit price goes to the makeord_belnenor_w
                            // row identified by midx, seq and wseq.
                            if (GVar.ConfigDB.AddonBelnenor == true)
                            {
                                strQuery = string.Empty;
                                strQuery = " update makeord_belnenor_w set";
                                strQuery += " price =" + Math.Round(avgPrice / outqnt, GVar.ConfigDB.OptPriceDecNum);
                                strQuery += " , data_updated = data_updated";
                                strQuery += " where ";
                                strQuery += " midx = " + dRow["midx"].ToString();
                                strQuery += " AND seq = " + dRow["seq"].ToString();
                                strQuery += " AND wseq = " + dRow["wseq"].ToString();

                                GVar.Db.ExecuteNonQuery(strQuery);

                                break;
                            }
                            break;
                    }
                    //반복문 하나 돌때마다 프로그레스바 업데이트
                    UpdateProgressUtil.SetValue(m_curProgressBar, (int)m_curProgressBar.Value + 1);
                }
                UpdateProgressUtil.SetValue(m_totalProgressBar, (int)m_totalProgressBar.Value + 1);

                // 원가계산 종료
                ClearProgress();

                //자사가공 원가 갱신여부 체크.
                if (((GVar.ConfigDB.AddonJejoPro == true && m_bCalcMake == true) || GVar.ConfigDB.AddonBritetiaCST == true) && capUpdate == true)
                {
                    // Another pass runs only when production recalculation is active and a
                    // finished-product price changed; otherwise the loop ends here.
                    capUpdate = false;
                }
                else
                {
                    break;
                }
            } while (iLoop < 3);

            // 계산 종료
            FloatMsg.Show(Properties.Resources.Str05976);

            // The method index and the range used are saved under the 이익분석 keys in GVar.ConfigDB
            // after a completed run; early returns skip this.
            GVar.ConfigDB.SetValue("이익분석_TYPE", cmbCalcType.SelectedIndex.ToString());
            GVar.ConfigDB.SetValue("이익분석_START", dtpDate.Text1);
            GVar.ConfigDB.SetValue("이익분석_END", dtpDate.Text2);
        }

        /// <summary>
        /// Moving-average costing. Each pass rebuilds the ledger from scratch. It copies the
        /// outbound and inbound tables, then replays outflows from the begin-stock month up to the
        /// day before the range through GetBeforeMovePrice, so the average reaches the range start.
        /// It then asks GetBeforeMovePrice for the total cost of every outbound row in the range
        /// and writes it by row type. Passes repeat under the same production condition as
        /// ProdCalc_FiFo, four at most.
        /// </summary>
        private void ProdCalc_MoveAvg()
        {
            string strQuery, strMonStart, lastMon, strNextmonDay, strDate;
            string strMode;
            double dQnt, outqnt, avgPrice, before매입Price;
            double calcmoveTotal = 0;
            bool capUpdate = false;    //자사가공 원가 갱신체크
            int iLoop = -1;

            DataTable dTOutTable = null;
            DataTable dTInTable = null;
            DataTable dTOutBeforeTable = null;

            do
            {
                iLoop = iLoop + 1;
                // All moving-average state is cleared each pass so the ledger and its seq counter
                // start empty. SetMovePriceColumns can then add calctype to fresh tables without a
                // duplicate-column error.
                m_dTOutTable_Back = null;
                m_dTInTable_Back = null;
                m_dTOutBeforeTable_Back = null;
                m_dTMoveTable_Back = null;
                m_iMoveSeq = 0;

                ClearProgress();

                // 원가계산을 새로 하므로 0으로 만든다.
                strQuery = string.Empty;
                strQuery = " update sale_m as a ";
                strQuery += " inner join sale_d as b on a.midx = b.midx ";
                strQuery += " set ";
                strQuery += " b.cost_amt = 0 ";
                strQuery += ",b.data_updated = b.data_updated ";
                strQuery += " where ";
                strQuery += " a.dealdate between '" + dtpDate.Text1 + "' AND '" + dtpDate.Text2 + "'";
                strQuery += " AND b.qty < 0 ";
                strQuery += " AND a.ocode = " + GVar.LoginUser.OfficeCode.ToString();
                strQuery += " AND b.pcode <> 1";
                GVar.Db.ExecuteNonQuery(strQuery);

                // Five steps on the overall bar here: outbound load, inbound load, pre-range
                // subtraction, pre-range replay, costing.
                UpdateProgressUtil.SetMaximum(m_totalProgressBar, 5);
                UpdateProgressUtil.SetValue(m_totalProgressBar, 0);
                lab_name.Content = Properties.Resources.Str05990; //"출고 data 가져오기"

                // 출고 내역을 가지고 온다.
                dTOutTable = GetOutDataTable();

                UpdateProgressUtil.SetValue(m_totalProgressBar, (int)m_totalProgressBar.Value + 1);

                if (dTOutTable == null)
                {
                    ClearProgress();
                    return;
                }

                // The copy keeps outbound rows apart from the working table; SetMovePriceColumns
                // adds a calctype column to it.
                m_dTOutTable_Back = dTOutTable.Copy();

                strDate = GMod.AddDay(dtpDate.SelectedDate1, -1, "yyyy-MM-dd");
                lastMon = CallaVel.DbObject.Options.GetLastBeginMonth(GVar.Db, dtpDate.SelectedDate1.Date);
                strMonStart = string.Empty;
                if (lastMon != "0000-00")
                {
                    strMonStart = lastMon.Replace("-", "");
                    strNextmonDay = lastMon + "-01";
                }
                else
                {
                    strMonStart = "0";
                    strNextmonDay = "0000-00-00";
                }

                // 입고 내역을 가지고 온다.
                lab_name.Content = Properties.Resources.Str05993; //"입고 data 가져오기"
                dTInTable = GetInDataTable(strNextmonDay, strDate, strMonStart);

                if (dTInTable == null)
                {
                    ClearProgress();
                    return;
                }
                if (dTInTable != null)
                {
                    // The copy is taken before the pre-range subtraction below, so the average
                    // works from full inbound quantities. The working dTInTable is afterwards read
                    // only by the production case.
                    m_dTInTable_Back = dTInTable.Copy();
                }

                UpdateProgressUtil.SetValue(m_totalProgressBar, (int)m_totalProgressBar.Value + 1);

                // 출고 내역에서 이전월 데이터만 따로 DB에서 불러온다.
                lab_name.Content = Properties.Resources.Str05994; //"출고 data 가져오기"
                dTOutBeforeTable = GetOutBeforeDataTable(strNextmonDay, strDate, strMonStart);

                UpdateProgressUtil.SetValue(m_curProgressBar, 0);

                // 이전월 출고내역 중 이전달 기초 수량을 제외한 나머지 수량에 대해서만 전월에 대해서 원가계산을 해 준다.
                if (dTOutBeforeTable != null)
                {
                    // Same oldest-first subtraction as in ProdCalc_FiFo, without the variant for
                    // particular database users; it changes only the working table.
                    UpdateProgressUtil.SetMaximum(m_curProgressBar, dTOutBeforeTable.Rows.Count);
                    for (int ii = 0; ii < dTOutBeforeTable.Rows.Count; ii++)
                    {
                        DataRow dRow = dTOutBeforeTable.Rows[ii];

                        dQnt = (double)dRow["sumqnt"]; // 이전월의 출고한 수량

                        strQuery = string.Empty;
                        strQuery += "pcode = " + dRow["pcode"].ToString();
                        strQuery += " and scode = " + dRow["scode"].ToString();
                        strQuery += " and qty > 0";

                        DataRow[] tempRows = dTInTable.Select(strQuery, "pcode, scode, dealdate, part, midx, seq");

                        if (tempRows.Length != 0)
                        {
                            outqnt = 0;
                            for (int x = 0; x < tempRows.Length; x++)
                            {
                                outqnt = (double)tempRows[x]["qty"]; //입고의 수량

                                if (dQnt <= outqnt)
                                {
                                    outqnt = dQnt;
                                }

                                tempRows[x]["qty"] = (double)tempRows[x]["qty"] - outqnt;
                                dTInTable.AcceptChanges();

                                dQnt = dQnt - outqnt;

                                if (dQnt == 0)
                                {
                                    break;
                                }
                            }
                        }

                        //반복문 하나 돌때마다 프로그레스바 업데이트
                        UpdateProgressUtil.SetValue(m_curProgressBar, (int)m_curProgressBar.Value + 1);
                    }
                }

                UpdateProgressUtil.SetValue(m_totalProgressBar, (int)m_totalProgressBar.Value + 1);

                lab_name.Content = Properties.Resources.Str05996; //"이동평균 내역 가져오기"

                // Pre-range outbound rows, one per movement, from the begin-stock month to the day
                // before the range; null when there are none.
                m_dTOutBeforeTable_Back = GetOutDataTable_Day(strNextmonDay, strDate);

                // Must run after every back table for this pass exists. It adds the calctype
                // column that GetBeforeMovePrice filters on, and a DataTable.Select naming a
                // missing column throws.
                SetMovePriceColumns();

                UpdateProgressUtil.SetValue(m_curProgressBar, 0);

                if (m_dTOutBeforeTable_Back != null)
                {
                    UpdateProgressUtil.SetMaximum(m_curProgressBar, m_dTOutBeforeTable_Back.Rows.Count);
                    for (int ii = 0; ii < m_dTOutBeforeTable_Back.Rows.Count; ii++)
                    {
                        DataRow dRow = m_dTOutBeforeTable_Back.Rows[ii];

                        // The returned cost is discarded; the call only folds each pre-range
                        // movement into the ledger and marks the inbound rows it used.
                        GetBeforeMovePrice((int)dRow["pcode"], (int)dRow["scode"], Convert.ToDateTime(dRow["dealdate"].ToString()).ToString("yyyy-MM-dd"), (double)dRow["qty"]);

                        //반복문 하나 돌때마다 프로그레스바 업데이트
                        UpdateProgressUtil.SetValue(m_curProgressBar, (int)m_curProgressBar.Value + 1);
                    }
                }

                UpdateProgressUtil.SetValue(m_totalProgressBar, (int)m_totalProgressBar.Value + 1);

                lab_name.Content = Properties.Resources.Str05992; //"원가계산"

                UpdateProgressUtil.SetValue(m_curProgressBar, 0);

                UpdateProgressUtil.SetMaximum(m_curProgressBar, dTOutTable.Rows.Count);

                // 원가계산을 새로 하므로 0으로 만든다.
                strQuery = string.Empty;
                strQuery = " update sale_m as a ";
                strQuery += " inner join sale_d as b on a.midx = b.midx ";
                strQuery += " set ";
                strQuery += " b.cost_amt = 0 ";
                strQuery += ",b.data_updated = b.data_updated ";
                strQuery += " where ";
                strQuery += " a.dealdate between '" + dtpDate.Text1 + "' AND '" + dtpDate.Text2 + "'";
                strQuery += " AND b.qty > 0 ";
                strQuery += " AND a.ocode = " + GVar.LoginUser.OfficeCode.ToString();
                strQuery += " AND b.pcode <> 1";
                GVar.Db.ExecuteNonQuery(strQuery);

                for (int ii = 0; ii < dTOutTable.Rows.Count; ii++)
                {
                    DataRow dRow = dTOutTable.Rows[ii];

                    dQnt = (double)dRow["qty"];
                    outqnt = dQnt;
                    strMode = dRow["maintype"].ToString();

                    // A total cost for the row's whole quantity, not a unit price. For a return
                    // with negative quantity it is negative whenever an average exists.
                    avgPrice = GetBeforeMovePrice((int)dRow["pcode"], (int)dRow["scode"], Convert.ToDateTime(dRow["dealdate"].ToString()).ToString("yyyy-MM-dd"), (double)dRow["qty"]);

                    // Same reconnect as in ProdCalc_FiFo: a failed reopen shows a message and the
                    // loop continues.
                    if (GVar.Db.IsOpenedDB == false)
                    {
                        string passWord = Settings.Default.DB_PASSWD;
                        if (passWord == string.Empty)
                        {
                            passWord = DEFAULT_DB_PASSWD;
                        }

                        passWord = Crypto.DecryptAES128(passWord, GVar.CRYPT_KEY);

                        if (GVar.Db.OpenDB(GVar.License.RegisterDbIp, GVar.License.RegisterDbName, GVar.Db.DbUser, passWord, CON_STRING_DETAIL) == false)
                        {
                            MessageBox.Show(Properties.Resources.Str05995);
                        }
                    }

                    switch (strMode)
                    {
                        case "1":
                            // 판매
                            //세트분리 원가계산 수정
                            if (dRow["pcode"].ToString() != dRow["setcode"].ToString())
                            {
                                // Set component: the parent sale_d line accumulates each
                                // component's cost on top of the 0 written before the loop, while
                                // the component row gets its own cost. Components costing 300 and
                                // 200 leave the parent at 500.
                                strQuery = string.Empty;
                                strQuery = " update sale_d set";
                                strQuery += " cost_amt = cost_amt + " + avgPrice;
                                strQuery += ",data_updated = data_updated ";
                                strQuery += " where ";
                                strQuery += " midx = " + dRow["midx"]?.ToString();
                                strQuery += " and seq = " + dRow["seq"]?.ToString();
                                GVar.Db.ExecuteNonQuery(strQuery);

                                strQuery = string.Empty;
                                strQuery = " update sale_d_set set";
                                strQuery += " cost_amt = " + avgPrice;
                                strQuery += " where ";
                                strQuery += " midx = " + dRow["midx"]?.ToString();
                                strQuery += " and seq = " + dRow["seq"]?.ToString();
                                strQuery += " and pcode = " + dRow["pcode"]?.ToString();
                                GVar.Db.ExecuteNonQuery(strQuery);
                            }
                            else
                            {
                                strQuery = string.Empty;
                                strQuery = " update sale_d set";
                                strQuery += " cost_amt = " + avgPrice;
                                strQuery += ",data_updated = data_updated ";
                                strQuery += " where ";
                                strQuery += " midx = " + dRow["midx"]?.ToString();
                                strQuery += " and seq = " + dRow["seq"]?.ToString();
                                GVar.Db.ExecuteNonQuery(strQuery);
                            }
                            break;

                        case "2": // 재고 이동
                            // Unit price of the move rounded to OptPriceDecNum decimals. Unlike
                            // ProdCalc_FiFo, both log entries are written whether or not the price
                            // changed, and no inbound row is updated.
                            calcmoveTotal = Math.Round(avgPrice / outqnt, GVar.ConfigDB.OptPriceDecNum);
                            m_dbMove.WriteLog(dRow, 0, GMod.ConvertToInt(dRow["midx"]), true);

                            strQuery = string.Empty;
                            strQuery = " update stock_move set";
                            strQuery += " price = " + calcmoveTotal;
                            strQuery += " where ";
                            strQuery += " nidx = " + dRow["midx"]?.ToString();
                            // The condition skips the write when the stored price already equals
                            // the new one.
                            strQuery += " and price <> " + calcmoveTotal;

                            GVar.Db.ExecuteNonQuery(strQuery);

                            m_dbMove.WriteLog(dRow, 1, GMod.ConvertToInt(dRow["midx"]), true);
                            break;

                        case "3": //수불 데이터
                            strQuery = string.Empty;
                            strQuery = " update stock_edit set";
                            strQuery += " price =" + Math.Round(avgPrice / outqnt, GVar.ConfigDB.OptPriceDecNum);
                            strQuery += " where ";
                            strQuery += " nidx = " + dRow["midx"]?.ToString();
                            GVar.Db.ExecuteNonQuery(strQuery);

                            break;

                        case "4": //생산 데이터
                            if ((GVar.ConfigDB.AddonJejoPro == true && m_bCalcMake == true) || GVar.ConfigDB.AddonBritetiaCST == true)
                            {
                                //생산은 수정임..원가재계산 되었을시 생산리스트부분의 수정
                                //상품인경우는 단가만 수정하면 되므로..

                                strQuery = string.Empty;

                                if (dRow["seq"].ToString() == "0")
                                {
                                    // seq 0 marks a row taken from makelist_m; its price is
                                    // written on the master, and the case ends here.
                                    strQuery = " update makelist_m set";
                                    strQuery += " price =" + Math.Round(avgPrice / outqnt, GVar.ConfigDB.OptPriceDecNum);
                                    strQuery += " where ";
                                    strQuery += " midx = " + dRow["midx"].ToString();

                                    GVar.Db.ExecuteNonQuery(strQuery);

                                    break;
                                }

                                strQuery = " update makelist_d set";
                                strQuery += " price =" + Math.Round(avgPrice / outqnt, GVar.ConfigDB.OptPriceDecNum);
                                strQuery += " , data_updated = data_updated";
                                strQuery += " where ";
                                strQuery += " midx = " + dRow["midx"].ToString();
                                strQuery += " AND seq = " + dRow["seq"].ToString();

                                if (GVar.Db.ExecuteNonQuery(strQuery) > 0)
                                {
                                    //제조사는 정식이고 수정된 제조인 경우 원가의 총합 재계산
                                    before매입Price = UpdateMastPrice(dRow["midx"].ToString());

                                    strQuery = string.Empty;
                                    strQuery = "midx = " + dRow["midx"].ToString();
                                    strQuery += " and seq = 0";
                                    strQuery += " and part = 4";

                                    // The finished product is looked up in the working inbound
                                    // table, so a change here only sets capUpdate. The next pass
                                    // reads the new price from makelist_m into a fresh inbound
                                    // copy.
                                    DataRow[] purRow = dTInTable.Select(strQuery, "pcode, scode, dealdate, part, midx, seq");
                                    if (purRow.Length != 0)
                                    {
                                        if (purRow[0]["price"].ToString() != before매입Price.ToString())
                                        {
                                            purRow[0]["price"] = before매입Price;
                                            capUpdate = true;
                                        }
                                    }
                                }
                            }

                            break;

                        case "6": //부가 출고
                            if (GVar.ConfigDB.AddonBelnenor == true)
                            {
                                strQuery = string.Empty;
                                strQuery = " update makeord_belnenor_w set";
                                strQuery += " price =" + Math.Round(avgPrice / outqnt, GVar.ConfigDB.OptPriceDecNum);
                                strQuery += " , data_updated = data_updated";
                                strQuery += " where ";
                                strQuery += " midx = " + dRow["midx"].ToString();
                                strQuery += " AND seq = " + dRow["seq"].ToString();
                                strQuery += " AND wseq = " + dRow["wseq"].ToString();

                                GVar.Db.ExecuteNonQuery(strQuery);

                                break;
                            }
                            break;
                    }
                    //반복문 하나 돌때마다 프로그레스바 업데이트
                    UpdateProgressUtil.SetValue(m_curProgressBar, (int)m_curProgressBar.Value + 1);
                }
                UpdateProgressUtil.SetValue(m_totalProgressBar, (int)m_totalProgressBar.Value + 1);

                // 원가계산 종료
                ClearProgress();

                //자사가공 원가 갱신여부 체크.
                if (((GVar.ConfigDB.AddonJejoPro == true && m_bCalcMake == true) || GVar.ConfigDB.AddonBritetiaCST == true) && capUpdate == true)
                {
                    capUpdate = false;
                }
                else
                {
                    break;
                }
            } while (iLoop < 3);

            // 계산 종료
            FloatMsg.Show(Properties.Resources.Str05976);

            GVar.ConfigDB.SetValue("이익분석_TYPE", cmbCalcType.SelectedIndex.ToString());
            GVar.ConfigDB.SetValue("이익분석_START", dtpDate.Text1);
            GVar.ConfigDB.SetValue("이익분석_END", dtpDate.Text2);
        }

        //기초등록
        private void ProdCalc_Base()
        {
            // Base method: every sale line in the range, of any office, gets cost = quantity × the
            // purchase price stored for its own office in product_d. It uses buyprice_sg instead
            // when the agency license flag and ModValsaLin_Function.GetValsaLinProdBuyYn are both
            // true. Example: qty 3 at 1200 gives 3600, and a return of -1 gives -1200.
            string strQuery;

            strQuery = string.Empty;

            //상품인 경우
            strQuery = string.Empty;
            strQuery = " update ((sale_m as a ";
            strQuery += " INNER JOIN sale_d as d on a.midx = d.midx) ";
            strQuery += " INNER JOIN product_m AS m ON d.pcode = m.code) ";
            strQuery += " INNER JOIN product_d as p on (m.code = p.pcode) AND (p.ocode = a.ocode)";
            strQuery += " set ";
            // The same agency test picks the column in both the SET and WHERE parts, so the
            // comparison matches the value being written.
            if (GVar.License.bWelrarioAgencyYn && ModValsaLin_Function.GetValsaLinProdBuyYn())
            {
                //대리점 매입원가 사용 시 해당 매입원가로 한다.
                strQuery += " d.cost_amt = d.qty * p.buyprice_sg ";
            }
            else
            {
                strQuery += " d.cost_amt = d.qty * p.buyprice ";
            }
            strQuery += ",d.data_updated = d.data_updated ";
            strQuery += " where ";
            strQuery += " a.dealdate BETWEEN '" + dtpDate.Text1 + "' AND '" + dtpDate.Text2 + "'";
            if (GVar.License.bWelrarioAgencyYn && ModValsaLin_Function.GetValsaLinProdBuyYn())
            {
                //대리점 매입원가 사용 시 해당 매입원가로 한다.
                strQuery += " and d.cost_amt <> d.qty * p.buyprice_sg  ";
            }
            else
            {
                // The inequality limits the update to lines whose cost actually differs, so
                // unchanged lines are not written.
                strQuery += " and d.cost_amt <> d.qty * p.buyprice  ";
            }
            // Code 1 is left to the zeroing in CalcValidation.
            strQuery += " and d.pcode <> 1 ";

            // A negative result is treated as failure; the method stops before the completion
            // message and the saved settings.
            if (GVar.Db.ExecuteNonQuery(strQuery) < 0)
            {
                MessageBox.Show(Properties.Resources.Str05997, Properties.Resources.Str01055);
                return;
            }

            // For these two database user accounts, set component rows in sale_d_set are priced
            // the same way, using the logged-in office's product_d prices.
            if (GVar.Db.DbUser.Equals("dbuser_c") || GVar.Db.DbUser.Equals("dbuser_d"))
            {
                //세트인 경우
                strQuery = " update (((sale_m as a ";
                strQuery += " INNER JOIN sale_d_set as d on a.midx = d.midx) ";
                strQuery += " INNER JOIN product_m AS m ON d.pcode = m.code) ";
                strQuery += " INNER JOIN product_d as p on (m.code = p.pcode and p.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";
                strQuery += " set ";
                if (GVar.License.bWelrarioAgencyYn && ModValsaLin_Function.GetValsaLinProdBuyYn())
                {
                    strQuery += " d.cost_amt = d.qty * p.buyprice_sg ";
                }
                else
                {
                    strQuery += " d.cost_amt = d.qty * p.buyprice ";
                }
                strQuery += " where ";
                strQuery += " a.dealdate BETWEEN '" + dtpDate.Text1 + "' AND '" + dtpDate.Text2 + "'";
                if (GVar.License.bWelrarioAgencyYn && ModValsaLin_Function.GetValsaLinProdBuyYn())
                {
                    strQuery += " and d.cost_amt <> d.qty * p.buyprice_sg  ";
                }
                else
                {
                    strQuery += " and d.cost_amt <> d.qty * p.buyprice  ";
                }
                strQuery += " and d.pcode <> 1 ";

                if (GVar.Db.ExecuteNonQuery(strQuery) < 0)
                {
                    MessageBox.Show(Properties.Resources.Str05997, Properties.Resources.Str01055);
                    return;
                }
            }

            FloatMsg.Show(Properties.Resources.Str05976);

            GVar.ConfigDB.SetValue("이익분석_TYPE", cmbCalcType.SelectedIndex.ToString());
            GVar.ConfigDB.SetValue("이익분석_START", dtpDate.Text1);
            GVar.ConfigDB.SetValue("이익분석_END", dtpDate.Text2);
        }

        #endregion

        #region --데이터베이스 가공

        /// <summary>
        /// Outbound rows of the logged-in office in the selected range, one per movement, with sets
        /// split into their components. Every branch yields maintype, pcode, scode, qty, midx,
        /// dealdate, bprice, seq, ccode, setcode and wseq. Column names come from the first SELECT,
        /// so the qnt aliases in later branches still land in qty. Returns null with a message when
        /// nothing matches, and null after reporting a query error.
        /// </summary>
        private DataTable GetOutDataTable()
        {
            DataTable oDTable = null;

            string strQuery = string.Empty;

            Cursor = System.Windows.Input.Cursors.Wait;
            UpdateProgressUtil.SetValue(m_curProgressBar, 0);
            UpdateProgressUtil.SetMaximum(m_curProgressBar, 1);

            // 1. 일반상품(비자사가공제품)
            // 판매, 재고이동, 수불, 생산, 부가출고, 매입반품 사용내역 검출
            // 1-1. 일반판매
            strQuery = string.Empty;
            strQuery = " SELECT";
            // bprice is the office purchase price used as fallback. setcode equals pcode for
            // ordinary lines; set-sale rows below put the parent code in setcode and the component
            // in pcode, which is how the costing tells components apart.
            strQuery += " 1 as maintype, d.pcode, d.scode, d.qty, s.midx, s.dealdate, p.buyprice as bprice, d.seq, s.ccode, d.pcode as setcode, 0 as wseq";
            strQuery += " FROM (((sale_m as s ";
            strQuery += " INNER JOIN sale_d as d on s.midx = d.midx) ";
            // set_yn 0 keeps single products; set products are reached through sale_d_set and
            // buy_d_set below. Lines with slip_type 11 are left out here and in the set-sales
            // branch.
            strQuery += " INNER JOIN product_m AS m ON (d.pcode = m.code AND m.set_yn = 0)) ";
            // product_d is joined on the logged-in office, so only products with a price record
            // for that office appear.
            strQuery += " INNER JOIN product_d as p on (m.code = p.pcode and p.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";
            strQuery += " WHERE ";
            strQuery += " s.dealdate between '" + dtpDate.Text1 + "' AND '" + dtpDate.Text2 + "'";
            strQuery += " AND d.qty <> 0 ";
            strQuery += " AND s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            strQuery += " AND d.pcode <> 1";
            strQuery += " AND d.slip_type <> 11";
            if (m_sPcode != string.Empty)
            {
                strQuery += " and d.pcode = " + m_sPcode;
            }

            // 1-2. 재고이동
            strQuery += " UNION ALL";
            // Moves count against the sending office (ocode_o) and sending scode, with price 0;
            // the move id nidx serves as midx.
            strQuery += " SELECT 2 AS maintype, s.pcode, s.scode_o as scode, s.qty as qty, s.nidx as midx, s.dealdate, 0 as bprice, 0 as seq, 0 as ccode, s.pcode as setcode, 0 as wseq";
            strQuery += " FROM stock_move AS s";
            strQuery += " INNER JOIN product_m as p on (s.pcode = p.code and p.set_yn = 0) ";
            strQuery += " WHERE";
            strQuery += " s.dealdate BETWEEN '" + dtpDate.Text1 + "' AND '" + dtpDate.Text2 + "'";
            strQuery += " AND s.qty <> 0 ";
            strQuery += " AND s.ocode_o = " + GVar.LoginUser.OfficeCode.ToString();
            strQuery += " AND s.pcode <> 1";
            if (m_sPcode != string.Empty)
            {
                strQuery += " and s.pcode = " + m_sPcode;
            }

            // 1-3. 수불
            strQuery += " UNION ALL";
            // Only stock decreases count, negated so the outflow is positive.
            strQuery += " SELECT 3 AS maintype, s.pcode, s.scode as scode, s.qty * -1  as qty, s.nidx as midx, s.dealdate, 0 as bprice, 0 as seq, 0 as ccode, s.pcode as setcode, 0 as wseq";
            strQuery += " FROM stock_edit AS s ";
            strQuery += " INNER JOIN product_m as p on (s.pcode = p.code and p.set_yn = 0) ";
            strQuery += " WHERE ";
            strQuery += " s.dealdate BETWEEN '" + dtpDate.Text1 + "' AND '" + dtpDate.Text2 + "'";
            strQuery += " AND s.qty < 0 ";
            strQuery += " AND s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            strQuery += " AND s.pcode <> 1";
            if (m_sPcode != string.Empty)
            {
                strQuery += " and s.pcode = " + m_sPcode;
            }

            // 1-4. 생산(단일생산) 사용내역
            if ((GVar.ConfigDB.AddonJejoPro == true && m_bCalcMake == true) || GVar.ConfigDB.AddonBritetiaCST == true)
            {
                strQuery += " UNION ALL";
                // Single-production masters (makemode 1) enter with the good quantity, qty -
                // badqty, negated. Combination production (makemode 0) enters each makelist_d line
                // below.
                strQuery += " SELECT 4 AS maintype, s.pcode as pcode, s.scode as scode, (s.qty - s.badqty) * -1 as qty, s.midx as midx, s.dealdate, pd.buyprice as bprice, 0 as seq, IFNULL(s.ccode,0) as ccode, s.pcode as setcode, 0 as wseq";
                strQuery += " FROM makelist_m AS s";
                strQuery += " INNER JOIN product_m AS p ON (s.pcode = p.code)";
                strQuery += " INNER JOIN product_d as pd on (p.code = pd.pcode and pd.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";
                strQuery += " WHERE";
                strQuery += " s.dealdate BETWEEN '" + dtpDate.Text1 + "' AND '" + dtpDate.Text2 + "'";
                strQuery += " AND s.qty <> 0 ";
                strQuery += " AND s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
                strQuery += " AND s.pcode <> 1";
                strQuery += " AND s.makemode = 1";
                if (m_sPcode != string.Empty)
                {
                    strQuery += " AND s.pcode = " + m_sPcode;
                }

                // 1-5. 생산(조합생산) 사용내역
                strQuery += " UNION ALL";
                strQuery += " SELECT 4 AS maintype, d.pcode as pcode, d.scode as scode, d.qty as qty, s.midx as midx, s.dealdate, pd.buyprice as bprice, d.seq as seq, IFNULL(s.ccode,0) as ccode, d.pcode as setcode, 0 as wseq";
                strQuery += " FROM makelist_m AS s";
                strQuery += " INNER JOIN makelist_d AS d ON(s.midx = d.midx)";
                strQuery += " INNER JOIN product_m AS p ON(d.pcode = p.code)";
                strQuery += " INNER JOIN product_d as pd on (p.code = pd.pcode and pd.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";
                strQuery += " WHERE";
                strQuery += " s.dealdate BETWEEN '" + dtpDate.Text1 + "' AND '" + dtpDate.Text2 + "'";
                strQuery += " AND d.qty <> 0 ";
                strQuery += " AND d.ocode = " + GVar.LoginUser.OfficeCode.ToString();
                strQuery += " AND d.pcode <> 1";
                strQuery += " AND s.makemode = 0";
                if (m_sPcode != string.Empty)
                {
                    strQuery += " AND d.pcode = " + m_sPcode;
                }
            }

            // 1-6. 부가 출고
            if (GVar.ConfigDB.AddonBelnenor == true)
            {
                strQuery += " UNION ALL";
                // Extra outbound comes from sale_ord_m headers and makeord_belnenor_w lines,
                // carrying wseq for the later update key.
                strQuery += " SELECT 6 AS maintype, d.pcode as pcode, d.scode as scode, d.qty as qty, s.midx as midx, s.dealdate, pd.buyprice as bprice, d.seq as seq, IFNULL(s.ccode,0) as ccode, d.pcode as setcode, d.wseq as wseq";
                strQuery += " FROM sale_ord_m AS s";
                strQuery += " INNER JOIN makeord_belnenor_w AS d ON(s.midx = d.midx)";
                strQuery += " INNER JOIN product_m AS p ON (d.pcode = p.code)";
                strQuery += " INNER JOIN product_d as pd ON (p.code = pd.pcode and pd.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";
                strQuery += " WHERE";
                strQuery += " s.dealdate BETWEEN '" + dtpDate.Text1 + "' AND '" + dtpDate.Text2 + "'";
                strQuery += " AND d.qty <> 0 ";
                strQuery += " AND d.ocode = " + GVar.LoginUser.OfficeCode.ToString();
                strQuery += " AND d.pcode <> 1";
                if (m_sPcode != string.Empty)
                {
                    strQuery += " AND d.pcode = " + m_sPcode;
                }
            }

            // 1-7. 매입반품
            strQuery += " UNION ALL";
            // Purchase returns are negated so the outflow is positive.
            strQuery += " SELECT 5 AS maintype, d.pcode, d.scode, d.qty * -1 as qnt, s.midx, s.dealdate, p.buyprice AS bprice, d.seq, s.ccode, d.pcode as setcode, 0 as wseq";
            strQuery += " FROM (((buy_m AS s";
            strQuery += " INNER JOIN buy_d AS d ON s.midx = d.midx)";
            strQuery += " INNER JOIN product_m AS m ON (d.pcode = m.code AND m.set_yn = 0)) ";
            strQuery += " INNER JOIN product_d AS p ON (m.code = p.pcode AND p.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";
            strQuery += " WHERE s.dealdate BETWEEN '" + dtpDate.Text1 + "' AND '" + dtpDate.Text2 + "'";
            strQuery += " AND d.qty < 0 ";
            strQuery += " AND s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            strQuery += " AND d.pcode <> 1";
            if (m_sPcode != string.Empty)
            {
                strQuery += " and d.pcode = " + m_sPcode;
            }

            // 2. 세트제품에 대한 사용내역
            // 매입반품, 판매 사용내역 검출
            // 2-1. 세트매입반품
            strQuery += " UNION ALL";
            // Set purchase returns (parent set_yn 2) enter per component from buy_d_set.
            strQuery += " SELECT 5 AS maintype, t.pcode, d.scode, t.qty * -1 as qnt, s.midx, s.dealdate, p.buyprice AS bprice, t.seq, s.ccode, d.pcode as setcode, 0 as wseq";
            strQuery += " FROM ((((buy_m AS s";
            strQuery += " INNER JOIN buy_d AS d ON s.midx = d.midx)";
            strQuery += " INNER JOIN buy_d_set AS t ON (d.midx = t.midx AND d.seq = t.seq)) ";
            strQuery += " INNER JOIN product_m AS m ON (d.pcode = m.code AND m.set_yn = 2)) ";
            strQuery += " INNER JOIN product_d AS p ON (m.code = p.pcode AND p.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";
            strQuery += " WHERE s.dealdate BETWEEN '" + dtpDate.Text1 + "' AND '" + dtpDate.Text2 + "'";
            strQuery += " AND t.qty < 0 ";
            strQuery += " AND s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            strQuery += " AND d.pcode <> 1";

            if (m_sPcode != string.Empty)
            {
                strQuery += " and d.pcode = " + m_sPcode;
            }

            // 2-2. 세트판매
            strQuery += " UNION ALL";
            strQuery += " SELECT ";
            // Set sales enter per component from sale_d_set; the m_sPcode filter here applies to
            // the parent code.
            strQuery += " 1 as maintype,  t.pcode as pcode, d.scode, t.qty as qnt, s.midx, s.dealdate, p.buyprice as bprice, d.seq, s.ccode, d.pcode as setcode, 0 as wseq";
            strQuery += " FROM ((((sale_m AS s ";
            strQuery += " INNER JOIN sale_d AS d ON s.midx = d.midx) ";
            strQuery += " INNER JOIN sale_d_set AS t ON (d.midx = t.midx AND d.seq = t.seq)) ";
            strQuery += " INNER JOIN product_m as m on m.code = t.pcode) ";
            strQuery += " inner join product_d as p on (m.code = p.pcode and p.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";
            strQuery += " WHERE ";
            strQuery += " s.dealdate between '" + dtpDate.Text1 + "' AND '" + dtpDate.Text2 + "'";
            strQuery += " and t.qty <> 0  ";
            strQuery += " and s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            strQuery += " and d.slip_type <> 11";
            if (m_sPcode != string.Empty)
            {
                strQuery += " and d.pcode = " + m_sPcode;
            }

            // The 1 orders by the first column, maintype, so on one date the order is sale, move,
            // edit, production, purchase return, extra outbound.
            strQuery += " order by pcode, scode, dealdate, 1, midx, seq";

            try
            {
                UpdateProgressUtil.SetValue(m_curProgressBar, (int)m_curProgressBar.Value + 1);
                oDTable = GVar.Db.GetDataTable(strQuery);
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex, true);
                return null;
            }

            Cursor = System.Windows.Input.Cursors.Arrow;
            // An empty result is reported to the user and returned as null, which ends the calling
            // pass.
            if (oDTable.Rows.Count == 0)
            {
                MessageBox.Show(Properties.Resources.Str05980, Properties.Resources.Str01055);
                return null;
            }

            return oDTable;
        }

        /// <summary>
        /// Inbound rows of the logged-in office from _sDataFrom onward, with no upper date. They
        /// cover begin stock, purchases, set-component purchases, incoming moves, positive stock
        /// edits, production output and sale returns, each with a unit price. The outer query joins
        /// the office's product_d, replaces zero prices with the purchase price, and sorts by
        /// pcode, scode, dealdate, part, midx and seq. Returns null only on a query error.
        /// </summary>
        private DataTable GetInDataTable(string _sDataFrom, string _sDataTo, string _sLastMon)
        {
            DataTable oDTable = null;

            string strQuery = string.Empty;

            Cursor = Cursors.Wait;
            bool addBuyPrice = false;

            // The substitution also covers purchases only when the stored method is 0 and the
            // stored chkCostBuyPrice text is True.
            if (Int32.Parse(m_cfgForm.GetValue("매출이익계산_계산법", "0").ToString()) == 0
            && m_cfgForm.GetValue("chkCostBuyPrice", false.ToString()) == true.ToString())
            {
                addBuyPrice = true;
            }

            UpdateProgressUtil.SetValue(m_curProgressBar, 0);
            UpdateProgressUtil.SetMaximum(m_curProgressBar, 1);

            // 1. 일반상품 유입수량
            // 기초재고, 매입, 이동, 수불, 생산, 판매반품 유입수량 검출
            // 1-1. 기초재고
            strQuery = string.Empty;
            strQuery = " select m.part, m.pcode, m.scode, m.qty, ";
            if (!addBuyPrice)
            {
                // Without the flag, a zero price is replaced by buyprice for every part except
                // purchases (part 1), which keep their computed price even when it is 0.
                strQuery += " if(m.part <> 1 AND m.price = 0, pd.buyprice, m.price) AS price, ";
            }
            else
            {
                strQuery += " if(m.price = 0, pd.buyprice, m.price) AS price, ";
            }
            strQuery += " m.dealdate, m.midx, m.seq ";
            strQuery += " from ";
            strQuery += " (select ";
            strQuery += " 0 as part, s.pcode, s.scode, s.qty, s.price, ";
            // Begin stock gets a fixed early date so it sorts ahead of every dated row of the same
            // product.
            strQuery += " date_format('1000-01-01','%Y-%m-%d') as dealdate,";
            strQuery += " s.nidx as midx, 0 as seq";
            strQuery += " from stock_begin as s";
            strQuery += " inner join product_m as p on (s.pcode = p.code and p.set_yn = 0) ";
            strQuery += " where";
            // _sLastMon is the yyyyMM begin-stock month. Only rows with quantity of 0 or more
            // count as inbound; negative begin rows are handled as outflow by
            // GetOutBeforeDataTable.
            strQuery += " s.yyyymm = " + _sLastMon;
            strQuery += " and s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            strQuery += " and s.pcode <> 1";
            if (m_sPcode != string.Empty)
            {
                strQuery += " and s.pcode = " + m_sPcode;
            }
            strQuery += " and s.qty >= 0";

            // 1-2. 매입
            strQuery += " union all";
            strQuery += " select ";
            strQuery += " 1 as part, d.pcode, d.scode, d.qty ";
            // The purchase unit price is the line total per unit, with VAT removed when chkAddVat
            // is unchecked. Total 11000, VAT 1000 and qty 10 give 1000, or 1100 when checked.
            if (chkAddVat.IsChecked == false)
            {
                strQuery += " ,((d.tot_amt - d.vat)/d.qty) as price ";
            }
            else
            {
                strQuery += " ,(d.tot_amt/d.qty) as price ";
            }
            strQuery += " ,s.dealdate, s.midx as midx, d.seq as seq";
            strQuery += " from (((buy_m as s";
            strQuery += " inner join buy_d as d on s.midx = d.midx)";
            strQuery += " INNER JOIN product_m AS m ON (d.pcode = m.code AND m.set_yn = 0)) ";
            strQuery += " inner join product_d as p on (m.code = p.pcode and p.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";
            strQuery += " where";
            strQuery += " s.dealdate  >= '" + _sDataFrom + "'";
            strQuery += " and d.qty > 0";
            strQuery += " and s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            strQuery += " and d.pcode <> 1";
            if (m_sPcode != string.Empty)
            {
                strQuery += " and d.pcode = " + m_sPcode;
            }

            // 1-3. 세트구성품 매입
            strQuery += " UNION ALL";
            strQuery += " select ";
            strQuery += " 1 as part, t.pcode, d.scode, t.qty ";
            if (chkAddVat.IsChecked == false)
            {
                // For set purchases, the parent line's total is divided by the component quantity.
                strQuery += " ,((d.tot_amt - d.vat)/t.qty) as price ";
            }
            else
            {
                strQuery += " ,(d.tot_amt/t.qty) as price ";
            }
            strQuery += " ,s.dealdate, s.midx as midx, t.seq as seq";
            strQuery += " from ((((buy_m as s";
            strQuery += " inner join buy_d as d on s.midx = d.midx)";
            strQuery += " INNER JOIN product_m AS m ON (d.pcode = m.code AND m.set_yn = 2)) ";
            strQuery += " INNER JOIN buy_d_set AS t ON (d.midx = t.midx AND d.seq = t.seq)) ";
            strQuery += " inner join product_d as p on (m.code = p.pcode and p.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";
            strQuery += " where";
            strQuery += " s.dealdate  >= '" + _sDataFrom + "'";
            strQuery += " and t.qty > 0";
            strQuery += " and s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            strQuery += " and d.pcode <> 1";

            if (m_sPcode != string.Empty)
            {
                strQuery += " and d.pcode = " + m_sPcode;
            }

            // 1-4. 이동
            strQuery += " UNION ALL";
            // Incoming side of a move: receiving office ocode_i and scode_i, with the price stored
            // on stock_move.
            strQuery += " SELECT 2 AS part, s.pcode, s.scode_i AS scode, s.qty AS qty, s.price as price, s.dealdate, s.nidx as midx, 0 as seq";
            strQuery += " FROM stock_move AS s";
            strQuery += " INNER JOIN product_m AS p ON (s.pcode = p.code and p.set_yn = 0) ";
            strQuery += " WHERE s.dealdate  >= '" + _sDataFrom + "'";
            strQuery += " AND s.qty <> 0 ";
            strQuery += " AND s.ocode_i = " + GVar.LoginUser.OfficeCode.ToString();
            strQuery += " AND s.pcode <> 1";
            if (m_sPcode != string.Empty)
            {
                strQuery += " and s.pcode = " + m_sPcode;
            }

            // 1-5. 수불
            strQuery += " UNION ALL";
            strQuery += " SELECT 3 AS part, s.pcode, s.scode AS scode, s.qty AS qty, s.price as price, s.dealdate, s.nidx as midx, 0 as seq";
            strQuery += " FROM stock_edit AS s";
            strQuery += " INNER JOIN product_m AS p ON (s.pcode = p.code and p.set_yn = 0) ";
            strQuery += " WHERE s.dealdate  >= '" + _sDataFrom + "'";
            strQuery += " AND s.qty > 0 ";
            strQuery += " AND s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            strQuery += " AND s.pcode <> 1 ";
            if (m_sPcode != string.Empty)
            {
                strQuery += " and s.pcode = " + m_sPcode;
            }

            // 1-6. 생산내역
            if ((GVar.ConfigDB.AddonJejoPro == true && m_bCalcMake == true) || GVar.ConfigDB.AddonBritetiaCST == true)
            {
                strQuery += " UNION ALL";
                // Production output: makemode 1 yields the makelist_d lines, and makemode 0 yields
                // the master's good quantity (qty - badqty) with seq 0. That seq-0 row is the one
                // the costing updates when a finished-product price changes.
                strQuery += " SELECT 4 AS part, d.pcode as pcode, d.scode as scode, d.qty as qty,";
                strQuery += " d.price, s.dealdate, s.midx as midx, d.seq as seq";
                strQuery += " FROM ((makelist_m AS s";
                strQuery += " INNER JOIN makelist_d AS d ON(s.midx = d.midx))";
                strQuery += " INNER JOIN product_m AS p ON(d.pcode = p.code))";
                strQuery += " WHERE";
                strQuery += " s.dealdate  >= '" + _sDataFrom + "'";
                strQuery += " and d.qty > 0";
                strQuery += " and d.ocode = " + GVar.LoginUser.OfficeCode.ToString();
                strQuery += " and d.pcode <> 1";

                if (m_sPcode != string.Empty)
                {
                    strQuery += " and d.pcode = " + m_sPcode;
                }

                strQuery += " AND s.makemode = 1";

                strQuery += " UNION ALL";
                strQuery += " SELECT 4 AS part, s.pcode as pcode, s.scode as scode, s.qty - s.badqty as qty,";
                strQuery += " s.price, s.dealdate, s.midx as midx, 0 as seq";
                strQuery += " FROM (makelist_m AS s";
                strQuery += " INNER JOIN product_m AS p ON(s.pcode = p.code))";
                strQuery += " WHERE";
                strQuery += " s.dealdate  >= '" + _sDataFrom + "'";
                strQuery += " and s.qty > 0";
                strQuery += " and s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
                strQuery += " and s.pcode <> 1";

                if (m_sPcode != string.Empty)
                {
                    strQuery += " AND s.pcode = " + m_sPcode;
                }

                strQuery += " AND s.makemode = 0";
            }

            // 1-7. 판매반품
            strQuery += " UNION ALL";
            // Sale returns become inbound with positive quantity at the return's current cost per
            // unit.
            strQuery += " SELECT 5 AS part, d.pcode, d.scode, d.qty * -1 as qty,(d.cost_amt / d.qty) as price, s.dealdate, s.midx as midx, d.seq as seq";
            strQuery += " FROM ((sale_m AS s";
            strQuery += " INNER JOIN sale_d AS d ON s.midx = d.midx)";
            strQuery += " INNER JOIN product_m AS p ON (d.pcode = p.code and p.set_yn = 0)) ";
            strQuery += " WHERE s.dealdate  >= '" + _sDataFrom + "'";
            strQuery += " AND d.qty < 0 ";
            strQuery += " AND s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            strQuery += " AND d.pcode <> 1 ";
            if (m_sPcode != string.Empty)
            {
                strQuery += " and d.pcode = " + m_sPcode;
            }
            strQuery += " and d.slip_type <> 11";

            // 1-8. 판매반품(구성품별)
            strQuery += " UNION ALL";
            strQuery += " SELECT ";
            // Component returns from sale_d_set enter with price 0, which the outer query replaces
            // with buyprice.
            strQuery += " 5 as part,  t.pcode as pcode, d.scode, t.qty * -1 as qnt, 0 as price, s.dealdate, s.midx as midx, t.seq as seq ";
            strQuery += " FROM (((sale_m AS s ";
            strQuery += " INNER JOIN sale_d AS d ON s.midx = d.midx) ";
            strQuery += " INNER JOIN sale_d_set AS t ON (d.midx = t.midx AND d.seq = t.seq)) ";
            strQuery += " INNER JOIN product_m as p on p.code = t.pcode) ";
            strQuery += " WHERE s.dealdate  >= '" + _sDataFrom + "'";
            strQuery += " AND t.qty < 0 ";
            strQuery += " AND s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            strQuery += " AND d.pcode <> 1 ";
            strQuery += " AND d.slip_type <> 11";
            if (m_sPcode != string.Empty)
            {
                strQuery += " and d.pcode = " + m_sPcode;
            }
            strQuery += " ) as m";
            // The inner join drops any row whose product has no product_d entry for this office.
            strQuery += " inner join product_d as pd on (m.pcode = pd.pcode and pd.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";
            strQuery += " order by m.pcode, m.scode, m.dealdate, m.part, m.midx, m.seq";

            try
            {
                UpdateProgressUtil.SetValue(m_curProgressBar, (int)m_curProgressBar.Value + 1);
                
                oDTable = GVar.Db.GetDataTable(strQuery);
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex, true);
                return null;
            }


            Cursor = System.Windows.Input.Cursors.Arrow;

            return oDTable;
        }

        /// <summary>
        /// Total outflow per part, pcode and scode between _sDataFrom and _sDataTo, including
        /// negative begin-stock rows of month _sLastMon negated. Sorted by pcode, then scode (third
        /// column), then part. Returns null when nothing matches or on a query error, so callers
        /// treat null as no pre-range outflow.
        /// </summary>
        private DataTable GetOutBeforeDataTable(string _sDataFrom, string _sDataTo, string _sLastMon = "0")
        {
            DataTable oDTable = null;
            string strQuery = string.Empty;

            Cursor = System.Windows.Input.Cursors.Wait;

            strQuery = string.Empty;
            // 1. 일반상품(비자사가공제품)
            // 기초재고, 판매, 재고이동, 수불, 생산, 부가출고, 매입반품 유출수량 합계 내역 검출
            // 1-1. 기초재고 유출
            strQuery = " select 0 as part, pcode, scode, ";
            // Negative begin-stock quantity is negated into a positive outflow.
            strQuery += " ifnull(sum(qty) ,0) * -1 as sumqnt ";
            strQuery += " from stock_begin ";
            strQuery += " where ";
            strQuery += " yyyymm = " + _sLastMon;
            strQuery += " and ocode = " + GVar.LoginUser.OfficeCode.ToString();
            strQuery += " and qty < 0 ";
            if (m_sPcode != string.Empty)
            {
                strQuery += " and pcode = " + m_sPcode;
            }
            strQuery += " group by pcode, scode ";

            // 1-2. 판매 유출
            strQuery += " UNION ALL";
            strQuery += " select";
            strQuery += " 1 as part, d.pcode, d.scode, ";
            strQuery += " ifnull(sum(d.qty) ,0) as sumqnt ";
            strQuery += " from (((sale_m as s";
            strQuery += " inner join sale_d as d on s.midx = d.midx)";
            strQuery += " INNER JOIN product_m AS m ON (d.pcode = m.code AND m.set_yn = 0)) ";
            strQuery += " inner join product_d as p on (m.code = p.pcode and p.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";
            strQuery += " where";
            strQuery += " s.dealdate between '" + _sDataFrom + "' AND '" + _sDataTo + "'";
            strQuery += " and d.qty > 0";
            strQuery += " and s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            strQuery += " and d.pcode <> 1";
            strQuery += " and d.slip_type <> 11";
            if (m_sPcode != string.Empty)
            {
                strQuery += " and d.pcode = " + m_sPcode;
            }
            strQuery += " group by d.pcode, d.scode";

            // 1-3. 재고이동 유출
            strQuery += " UNION ALL";
            strQuery += " SELECT 2 AS part, s.pcode, s.scode_o as scode, ";
            strQuery += " IFNULL(sum(s.qty),0) as sumqnt ";
            strQuery += " from stock_move AS s ";
            strQuery += " INNER JOIN product_m as p on (s.pcode = p.code and p.set_yn = 0) ";
            strQuery += " WHERE";
            strQuery += " s.dealdate BETWEEN '" + _sDataFrom + "' AND '" + _sDataTo + "'";
            strQuery += " AND s.qty <> 0 ";
            strQuery += " AND s.ocode_o = " + GVar.LoginUser.OfficeCode.ToString();
            strQuery += " and s.pcode <> 1";
            if (m_sPcode != string.Empty)
            {
                strQuery += " and s.pcode = " + m_sPcode;
            }
            strQuery += " GROUP BY s.pcode, s.scode_o";

            // 1-4. 수불 유출
            strQuery += " UNION ALL";
            strQuery += " SELECT 3 AS part, s.pcode, s.scode as scode, ";
            strQuery += " IFNULL(sum(s.qty * -1),0) as sumqnt";
            strQuery += " FROM stock_edit AS s";
            strQuery += " INNER JOIN product_m as p on (s.pcode = p.code and p.set_yn = 0) ";
            strQuery += " WHERE";
            strQuery += " s.dealdate BETWEEN '" + _sDataFrom + "' AND '" + _sDataTo + "'";
            strQuery += " AND s.qty < 0 ";
            strQuery += " AND s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            strQuery += " and s.pcode <> 1";
            if (m_sPcode != string.Empty)
            {
                strQuery += " and s.pcode = " + m_sPcode;
            }
            strQuery += " GROUP BY s.pcode, s.scode";

            // 1-5. 생산 유출
            if ((GVar.ConfigDB.AddonJejoPro == true && m_bCalcMake == true) || GVar.ConfigDB.AddonBritetiaCST == true)
            {
                strQuery += " UNION ALL";
                strQuery += " SELECT 4 AS part, s.pcode as pcode, s.scode as scode,";
                // The sum is negated here, so a positive good quantity yields a negative sumqnt.
                strQuery += " IFNULL(SUM(s.qty - s.badqty) * -1,0) AS sumqnt ";
                strQuery += " FROM makelist_m AS s";
                strQuery += " INNER JOIN product_m AS p ON(s.pcode = p.code)";
                strQuery += " WHERE";
                strQuery += " s.dealdate BETWEEN '" + _sDataFrom + "' AND '" + _sDataTo + "'";
                strQuery += " and s.qty > 0";
                strQuery += " AND s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
                strQuery += " and s.pcode <> 1";

                if (m_sPcode != string.Empty)
                {
                    strQuery += " and s.pcode = " + m_sPcode;
                }

                strQuery += " AND s.makemode = 1";

                if (m_sPcode != string.Empty)
                {
                    strQuery += " AND s.pcode = " + m_sPcode;
                }

                strQuery += " GROUP BY s.pcode, s.scode";

                strQuery += " UNION ALL";
                strQuery += " SELECT 4 AS part, d.pcode as pcode, d.scode as scode,";
                strQuery += " IFNULL(SUM(d.qty),0) AS sumqnt ";
                strQuery += " FROM makelist_m AS s";
                strQuery += " INNER JOIN makelist_d AS d ON(s.midx = d.midx)";
                strQuery += " INNER JOIN product_m AS p ON(d.pcode = p.code)";
                strQuery += " WHERE";
                strQuery += " s.dealdate BETWEEN '" + _sDataFrom + "' AND '" + _sDataTo + "'";
                strQuery += " and d.qty > 0";
                strQuery += " AND d.ocode = " + GVar.LoginUser.OfficeCode.ToString();
                strQuery += " and d.pcode <> 1";
                if (m_sPcode != string.Empty)
                {
                    strQuery += " and d.pcode = " + m_sPcode;
                }
                strQuery += " AND s.makemode = 0";
                strQuery += " GROUP BY d.pcode, d.scode";
            }



            // 1-6. 부가출고 유출
            if (GVar.ConfigDB.AddonBelnenor == true)
            {
                strQuery += " UNION ALL";
                strQuery += " SELECT 6 AS part, d.pcode as pcode, d.scode as scode,";
                strQuery += " IFNULL(SUM(d.qty),0) AS sumqnt ";
                strQuery += " FROM sale_ord_m AS s";
                strQuery += " INNER JOIN makeord_belnenor_w AS d ON (s.midx = d.midx)";
                strQuery += " INNER JOIN product_m AS p ON (d.pcode = p.code)";
                strQuery += " WHERE";
                strQuery += " s.dealdate BETWEEN '" + _sDataFrom + "' AND '" + _sDataTo + "'";
                strQuery += " and d.qty > 0";
                strQuery += " AND d.ocode = " + GVar.LoginUser.OfficeCode.ToString();
                strQuery += " and d.pcode <> 1";
                if (m_sPcode != string.Empty)
                {
                    strQuery += " and d.pcode = " + m_sPcode;
                }
                strQuery += " GROUP BY d.pcode, d.scode";
            }

            // 1-7. 매입반품 유출
            strQuery += " UNION ALL";
            strQuery += " SELECT 5 AS part, d.pcode, d.scode, ";
            strQuery += " IFNULL(SUM(d.qty) * -1,0) AS sumqnt ";
            strQuery += " FROM ((buy_m AS s";
            strQuery += " INNER JOIN buy_d AS d ON s.midx = d.midx)";
            strQuery += " INNER JOIN product_m AS p ON (d.pcode = p.code AND p.set_yn = 0)) ";
            strQuery += " WHERE s.dealdate BETWEEN '" + _sDataFrom + "' AND '" + _sDataTo + "'";
            strQuery += " AND d.qty < 0 ";
            strQuery += " AND s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            strQuery += " AND d.pcode <> 1";
            if (m_sPcode != string.Empty)
            {
                strQuery += " and d.pcode = " + m_sPcode;
            }
            strQuery += " GROUP BY d.pcode, d.scode";

            // 2. 세트제품
            // 매입반품, 판매 유출수량 합계 내역 검출
            // 2-1. 세트매입반품 유출
            strQuery += " UNION ALL";
            strQuery += " SELECT 5 AS part, t.pcode, d.scode, ";
            strQuery += " IFNULL(SUM(t.qty) * -1,0) AS sumqnt ";
            strQuery += " FROM (((buy_m AS s";
            strQuery += " INNER JOIN buy_d AS d ON s.midx = d.midx)";
            strQuery += " INNER JOIN buy_d_set AS t ON (d.midx = t.midx AND d.seq = t.seq))";
            strQuery += " INNER JOIN product_m AS p ON (d.pcode = p.code AND p.set_yn = 2)) ";
            strQuery += " WHERE s.dealdate BETWEEN '" + _sDataFrom + "' AND '" + _sDataTo + "'";
            strQuery += " AND t.qty < 0 ";
            strQuery += " AND s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            strQuery += " AND d.pcode <> 1";
            if (m_sPcode != string.Empty)
            {
                strQuery += " and d.pcode = " + m_sPcode;
            }

            strQuery += " GROUP BY t.pcode, d.scode";

            // 2-2. 세트판매 유출
            strQuery += " UNION ALL";
            strQuery += " SELECT ";
            strQuery += " 1 as part,  t.pcode as pcode, d.scode, ";
            strQuery += " ifnull(sum(t.qty),0) as sumqnt ";
            strQuery += " FROM ((sale_m AS s ";
            strQuery += " INNER JOIN sale_d AS d ON s.midx = d.midx) ";
            strQuery += " INNER JOIN sale_d_set AS t ON (d.midx = t.midx AND d.seq = t.seq)) ";
            strQuery += " where";
            strQuery += " s.dealdate between '" + _sDataFrom + "' AND '" + _sDataTo + "'";
            strQuery += " and t.qty > 0";
            strQuery += " and s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            strQuery += " and d.pcode <> 1";
            strQuery += " AND d.slip_type <> 11";
            if (m_sPcode != string.Empty)
            {
                strQuery += " and d.pcode = " + m_sPcode;
            }
            strQuery += " group by t.pcode, d.scode";

            // 3 is the third column, scode, and 1 the first, part.
            strQuery += " order by pcode, 3, 1";

            try
            {
                oDTable = GVar.Db.GetDataTable(strQuery);
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex, true);
                return null;
            }


            Cursor = System.Windows.Input.Cursors.Arrow;

            // Null, not an empty table, is returned when nothing matches; both callers test for
            // null.
            if (oDTable.Rows.Count == 0)
            {
                return null;
            }

            return oDTable;
        }

        //day 추출용
        private DataTable GetOutDataTable_Day(string _sDataFrom, string _sDataTo)
        {
            // Same row shape as GetOutDataTable but for any date range, without the m_sPcode
            // filter. ProdCalc_MoveAvg uses it for movements before the range. Single-production
            // rows carry qty - badqty here without negation. Returns null when nothing matches or
            // on error, without a message.
            DataTable oDTable = null;

            string strQuery = string.Empty;

            Cursor = System.Windows.Input.Cursors.Wait;
            UpdateProgressUtil.SetValue(m_curProgressBar, 0);
            UpdateProgressUtil.SetMaximum(m_curProgressBar, 1);

            // 1. 일반상품(비자사가공제품)
            // 판매, 재고이동, 수불, 생산, 부가출고, 매입반품 사용내역 검출
            // 1-1. 일반판매
            strQuery = string.Empty;
            strQuery = " SELECT";
            strQuery += " 1 as maintype, d.pcode, d.scode, d.qty, s.midx, s.dealdate, p.buyprice as bprice, d.seq, s.ccode, d.pcode as setcode, 0 as wseq";
            strQuery += " FROM (((sale_m as s ";
            strQuery += " INNER JOIN sale_d as d on s.midx = d.midx) ";
            strQuery += " INNER JOIN product_m AS m ON (d.pcode = m.code AND m.set_yn = 0)) ";
            strQuery += " INNER JOIN product_d as p on (m.code = p.pcode and p.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";
            strQuery += " WHERE ";
            strQuery += " s.dealdate between '" + _sDataFrom + "' AND '" + _sDataTo + "'";
            strQuery += " AND d.qty <> 0 ";
            strQuery += " AND s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            strQuery += " AND d.pcode <> 1";
            strQuery += " AND d.slip_type <> 11";

            // 1-2. 재고이동
            strQuery += " UNION ALL";
            strQuery += " SELECT 2 AS maintype, s.pcode, s.scode_o as scode, s.qty as qty, s.nidx as midx, s.dealdate, 0 as bprice, 0 as seq, 0 as ccode, s.pcode as setcode, 0 as wseq";
            strQuery += " FROM stock_move AS s";
            strQuery += " INNER JOIN product_m as p on (s.pcode = p.code and p.set_yn = 0) ";
            strQuery += " WHERE";
            strQuery += " s.dealdate BETWEEN '" + _sDataFrom + "' AND '" + _sDataTo + "'";
            strQuery += " AND s.qty <> 0 ";
            strQuery += " AND s.ocode_o = " + GVar.LoginUser.OfficeCode.ToString();
            strQuery += " AND s.pcode <> 1";

            // 1-3. 수불
            strQuery += " UNION ALL";
            strQuery += " SELECT 3 AS maintype, s.pcode, s.scode as scode, s.qty * -1  as qty, s.nidx as midx, s.dealdate, 0 as bprice, 0 as seq, 0 as ccode, s.pcode as setcode, 0 as wseq";
            strQuery += " FROM stock_edit AS s ";
            strQuery += " INNER JOIN product_m as p on (s.pcode = p.code and p.set_yn = 0) ";
            strQuery += " WHERE ";
            strQuery += " s.dealdate BETWEEN '" + _sDataFrom + "' AND '" + _sDataTo + "'";
            strQuery += " AND s.qty < 0 ";
            strQuery += " AND s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            strQuery += " AND s.pcode <> 1";

            // 1-4. 생산(단일생산) 사용내역
            if ((GVar.ConfigDB.AddonJejoPro == true && m_bCalcMake == true) || GVar.ConfigDB.AddonBritetiaCST == true)
            {
                strQuery += " UNION ALL";
                strQuery += " SELECT";
                strQuery += " 4 as maintype, s.pcode, s.scode, s.qty - s.badqty, s.midx, s.dealdate, p.buyprice as bprice, 0 as seq, IFNULL(s.ccode,0) AS ccode, s.pcode as setcode, 0 as wseq";
                strQuery += " FROM ((makelist_m AS s";
                strQuery += " INNER JOIN product_m AS m ON (s.pcode = m.code))";
                strQuery += " INNER JOIN product_d as p ON (m.code = p.pcode and p.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";
                strQuery += " WHERE ";
                strQuery += " s.dealdate between '" + _sDataFrom + "' AND '" + _sDataTo + "'";
                strQuery += " AND (s.qty - s.badqty) <> 0 ";
                strQuery += " AND s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
                strQuery += " AND s.pcode <> 1";
                strQuery += " AND s.makemode = 1";

                // 1-5 생산(조합생산) 사용내역
                strQuery += " UNION ALL";
                strQuery += " SELECT";
                strQuery += " 4 as maintype, d.pcode, d.scode, d.qty, d.midx, s.dealdate, p.buyprice as bprice, d.seq as seq, IFNULL(s.ccode,0) AS ccode, d.pcode as setcode, 0 as wseq";
                strQuery += " FROM (((makelist_m AS s";
                strQuery += " INNER JOIN makelist_d AS d ON (s.midx = d.midx))";
                strQuery += " INNER JOIN product_m AS m ON (d.pcode = m.code))";
                strQuery += " INNER JOIN product_d as p ON (m.code = p.pcode and p.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";
                strQuery += " WHERE ";
                strQuery += " s.dealdate between '" + _sDataFrom + "' AND '" + _sDataTo + "'";
                strQuery += " AND d.qty <> 0 ";
                strQuery += " AND d.ocode = " + GVar.LoginUser.OfficeCode.ToString();
                strQuery += " AND d.pcode <> 1";
                strQuery += " AND s.makemode = 0";
            }

            // 1-6. 부가 출고
            if (GVar.ConfigDB.AddonBelnenor == true)
            {
                strQuery += " UNION ALL";
                strQuery += " SELECT";
                strQuery += " 6 as maintype, d.pcode, d.scode, d.qty, d.midx, s.dealdate, p.buyprice as bprice, d.seq as seq, IFNULL(s.ccode,0) AS ccode, d.pcode as setcode, d.wseq as wseq";
                strQuery += " FROM (((sale_ord_m AS s";
                strQuery += " INNER JOIN makeord_belnenor_w AS d ON (s.midx = d.midx))";
                strQuery += " INNER JOIN product_m AS m ON (d.pcode = m.code))";
                strQuery += " INNER JOIN product_d as p ON (m.code = p.pcode and p.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";
                strQuery += " WHERE ";
                strQuery += " s.dealdate between '" + _sDataFrom + "' AND '" + _sDataTo + "'";
                strQuery += " AND d.qty <> 0 ";
                strQuery += " AND d.ocode = " + GVar.LoginUser.OfficeCode.ToString();
                strQuery += " AND d.pcode <> 1";
            }

            // 1-7. 매입반품
            strQuery += " UNION ALL";
            strQuery += " SELECT 5 AS maintype, d.pcode, d.scode, d.qty * -1 as qnt, s.midx, s.dealdate, p.buyprice AS bprice, d.seq, s.ccode, d.pcode as setcode, 0 as wseq";
            strQuery += " FROM (((buy_m AS s";
            strQuery += " INNER JOIN buy_d AS d ON s.midx = d.midx)";
            strQuery += " INNER JOIN product_m AS m ON (d.pcode = m.code AND m.set_yn = 0)) ";
            strQuery += " INNER JOIN product_d AS p ON (m.code = p.pcode AND p.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";
            strQuery += " WHERE s.dealdate BETWEEN '" + _sDataFrom + "' AND '" + _sDataTo + "'";
            strQuery += " AND d.qty < 0 ";
            strQuery += " AND s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            strQuery += " AND d.pcode <> 1";

            // 2. 세트제품에 대한 사용내역
            // 매입반품, 판매 사용내역 검출
            // 2-1 세트매입반품
            strQuery += " UNION ALL";
            strQuery += " SELECT 5 AS maintype, t.pcode, d.scode, t.qty * -1 as qnt, s.midx, s.dealdate, p.buyprice AS bprice, t.seq, s.ccode, d.pcode as setcode, 0 as wseq";
            strQuery += " FROM ((((buy_m AS s";
            strQuery += " INNER JOIN buy_d AS d ON s.midx = d.midx)";
            strQuery += " INNER JOIN buy_d_set AS t ON (d.midx = t.midx AND d.seq = t.seq)) ";
            strQuery += " INNER JOIN product_m AS m ON (d.pcode = m.code AND m.set_yn = 0)) ";
            strQuery += " INNER JOIN product_d AS p ON (m.code = p.pcode AND p.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";
            strQuery += " WHERE s.dealdate BETWEEN '" + _sDataFrom + "' AND '" + _sDataTo + "'";
            strQuery += " AND d.qty < 0 ";
            strQuery += " AND s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            strQuery += " AND d.pcode <> 1";

            // 2-2 세트판매
            strQuery += " UNION ALL";
            strQuery += " SELECT ";
            strQuery += " 1 as maintype,  t.pcode as pcode, d.scode, t.qty as qnt, s.midx, s.dealdate, p.buyprice as bprice, d.seq, s.ccode, d.pcode as setcode, 0 as wseq";
            strQuery += " FROM ((((sale_m AS s ";
            strQuery += " INNER JOIN sale_d AS d ON s.midx = d.midx) ";
            strQuery += " INNER JOIN sale_d_set AS t ON (d.midx = t.midx AND d.seq = t.seq)) ";
            strQuery += " INNER JOIN product_m as m on m.code = t.pcode) ";
            strQuery += " inner join product_d as p on (m.code = p.pcode and p.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";
            strQuery += " WHERE ";
            strQuery += " s.dealdate between '" + _sDataFrom + "' AND '" + _sDataTo + "'";
            strQuery += " and t.qty <> 0  ";
            strQuery += " and s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            strQuery += " and d.slip_type <> 11";

            strQuery += " order by pcode, scode, dealdate, 1, midx, seq";

            try
            {
                UpdateProgressUtil.SetValue(m_curProgressBar, (int)m_curProgressBar.Value + 1);
                
                oDTable = GVar.Db.GetDataTable(strQuery);
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex, true);
                return null;
            }

            Cursor = System.Windows.Input.Cursors.Arrow;

            if (oDTable.Rows.Count == 0)
            {
                return null;
            }

            return oDTable;
        }

        //판매반품의 경우 개별품목이 판매될때 이동평균과 다른 가격으로 입고되었을 수 있음. 판매반품시 판매된 가격으로 원가를 산정한다.
        //원래 판매건을 못찾았을 시에는 날짜 이전 판매건으로 체크한다.
        private DataTable GetReturnDataTable(int _scode, int _pcode, int _ccode, string _dealdate, int _midx, int _seq)
        {
            // Finds the original sale of a return as midx and seq candidates, newest first. When
            // the return line records origin_midx and origin_seq, that sale line is looked up with
            // the same scode. If it is not found, or no origin is recorded, the fallback takes
            // earlier sales of this office, scode, product code and customer with positive
            // quantity. Returns null when neither finds anything or on a query error.
            DataTable oDTable = null;
            DataTable oDTable2 = null;
            string strQuery = string.Empty;

            Cursor = System.Windows.Input.Cursors.Wait;

            bool bReturn = false;

            //1.판매반품 마스터를 가지고 온다
            strQuery = string.Empty;
            strQuery = "";
            strQuery = " select a.origin_midx, a.origin_seq from sale_d as a ";
            strQuery += " where  ";
            strQuery += " a.midx = " + _midx.ToString();
            strQuery += " and a.seq = " + _seq.ToString();
            strQuery += " and a.origin_midx <> 0 ";
            strQuery += " and a.origin_seq <> 0 ";

            oDTable = GVar.Db.GetDataTable(strQuery);

            // Runs at most twice: the origin lookup first, then the fallback once bReturn is
            // cleared.
            while (true)
            {
                if (oDTable != null)
                {
                    // Exactly one row means the return line carries a usable origin; any other
                    // count goes straight to the fallback.
                    if (oDTable.Rows.Count == 1)
                    {
                        bReturn = true;
                        //1-1. 기존 판매된 세부데이터를 찾는다
                        strQuery = "";
                        strQuery = " select s.midx, d.seq as seq from sale_m as s";
                        strQuery += " inner join sale_d as d on s.midx = d.midx";
                        strQuery += " where";
                        strQuery += " s.midx = " + oDTable.Rows[0]["origin_midx"].ToString();
                        strQuery += " and d.seq = " + oDTable.Rows[0]["origin_seq"].ToString();
                        strQuery += " and d.scode = " + _scode.ToString();

                        strQuery += " order by s.midx desc"; //가장 늦은 판매건으로
                    }
                    else
                    {
                        //1-2 기존 판매된 Midx 를 찾는다 : 원래 sale midx를 기입하지 않은 경우
                        strQuery = "";
                        // Grouping by sale with max(seq) gives one candidate line per earlier
                        // sale.
                        strQuery = " select s.midx, max(d.seq) as seq from sale_m as s";
                        strQuery += " inner join sale_d as d on s.midx = d.midx";
                        strQuery += " where";
                        strQuery += " s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
                        strQuery += " and d.scode = " + _scode.ToString();
                        strQuery += " and d.pcode = " + _pcode.ToString();
                        strQuery += " and s.ccode = " + _ccode.ToString();
                        // Strictly before the return's date, so a sale on the same day is not a
                        // candidate.
                        strQuery += " and s.dealdate < '" + _dealdate + "'";
                        strQuery += " and d.qty > 0";
                        strQuery += " group by s.midx";
                        strQuery += " order by s.midx desc"; //가장 늦은 판매건으로
                    }
                }
                else
                {
                    //1-2 기존 판매된 Midx 를 찾는다 : 원래 sale midx를 기입하지 않은 경우
                    strQuery = "";
                    strQuery = " select s.midx, max(d.seq) as seq from sale_m as s";
                    strQuery += " inner join sale_d as d on s.midx = d.midx";
                    strQuery += " where";
                    strQuery += " s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
                    strQuery += " and d.scode = " + _scode.ToString();
                    strQuery += " and d.pcode = " + _pcode.ToString();
                    strQuery += " and s.ccode = " + _ccode.ToString();
                    strQuery += " and s.dealdate < '" + _dealdate + "'";
                    strQuery += " and d.qty > 0";
                    strQuery += " group by s.midx";
                    strQuery += " order by s.midx desc"; //가장 늦은 판매건으로
                }

                try
                {
                    oDTable2 = GVar.Db.GetDataTable(strQuery);
                }
                catch (Exception ex)
                {
                    GMod.ExceptionCommon(ex, true);
                    return null;
                }

                Cursor = System.Windows.Input.Cursors.Arrow;

                if (oDTable2.Rows.Count != 0)
                {
                    break;
                }
                else
                {
                    // An empty origin lookup clears the origin table so the next iteration builds
                    // the fallback query; an empty fallback ends with null.
                    if (bReturn == true)
                    {
                        bReturn = false;
                        oDTable = null;
                        oDTable2 = null;
                    }
                    else
                    {
                        return null;
                    }
                }
            }

            return oDTable2;
        }

        #endregion

        #region --MoveData 비교용

        //테이블 초기화
        private void SetMovePriceColumns()
        {
            // Creates an empty ledger for GetBeforeMovePrice and adds a calctype column,
            // defaulting to 0, to each moving-average back table that exists. Adding an existing
            // column would throw, so this runs once per pass on the fresh tables.
            m_dTMoveTable_Back = new DataTable();
            m_dTMoveTable_Back.Columns.Add("seq", typeof(int));
            m_dTMoveTable_Back.Columns.Add("dealdate", typeof(string));
            m_dTMoveTable_Back.Columns.Add("pcode", typeof(int));
            m_dTMoveTable_Back.Columns.Add("scode", typeof(int));
            m_dTMoveTable_Back.Columns.Add("qty", typeof(double));
            m_dTMoveTable_Back.Columns.Add("jegoprice", typeof(double));
            m_dTMoveTable_Back.Columns.Add("avgprice", typeof(double));

            //출고 계산여부를 체크한다.
            if (m_dTOutTable_Back != null)
            {
                DataColumn dcCalcType = new DataColumn("calctype", typeof(int));
                dcCalcType.DefaultValue = 0;
                m_dTOutTable_Back.Columns.Add(dcCalcType);
            }
            //입고 계산여부를 체크한다.
            if (m_dTInTable_Back != null)
            {
                DataColumn dcCalcType = new DataColumn("calctype", typeof(int));
                dcCalcType.DefaultValue = 0;
                m_dTInTable_Back.Columns.Add(dcCalcType);
            }
            //출고이전 계산 여부를 체크한다.
            if (m_dTOutBeforeTable_Back != null)
            {
                DataColumn dcCalcType = new DataColumn("calctype", typeof(int));
                dcCalcType.DefaultValue = 0;
                m_dTOutBeforeTable_Back.Columns.Add(dcCalcType);
            }
        }

        /// <summary>
        /// Returns the total cost of _qty units of one pcode and scode at the running average as of
        /// _datadate, and appends snapshots to m_dTMoveTable_Back. Unfolded inbound rows up to that
        /// date (calctype 0, positive, not sale returns) are added one by one. Each gives a new
        /// quantity, value and average rounded to 2 decimals. After the last one, _qty is taken out
        /// at that average; with no new inbound, it comes from the latest snapshot.
        /// </summary>
        private double GetBeforeMovePrice(int _pcode, int _scode, string _datadate, double _qty)
        {
            string strQuery = string.Empty;

            //누적수량차감하면서 backup
            double dQntMove = 0;

            //계산용으로 누적된 평균 단가
            double returnMove = 0;

            double price = 0;
            double avgPrice = 0;
            double jegoPrice = 0;
            
            double afterVal = 0;
            double currentVal = 0;

            double moveJego = 0;
            double movePrice = 0;
            double returnVal = 0;

            Cursor = System.Windows.Input.Cursors.Wait;

            //판매일까지의 계산되지 않은 입고데이터를 가져온다.
            strQuery = string.Empty;
            strQuery = " qty > 0";
            strQuery += " and pcode = " + _pcode.ToString();
            strQuery += " and scode = " + _scode.ToString();
            strQuery += " and dealdate <= '" + _datadate + "'";
            strQuery += " and calctype = 0";
            strQuery += " and part <> 5";
            // Sorted by date then part, so inbound rows fold into the average in the same order
            // the loading queries produce.
            DataRow[] Rows = m_dTInTable_Back.Select(strQuery, "pcode, scode, dealdate, part");

            // No new inbound: cost comes from the latest snapshot alone. With no snapshot for the
            // pair, or none at all, the result is 0 and no row is added.
            if (Rows.Length == 0)
            {
                //기초재고만 남아있는 경우임.
                Cursor = System.Windows.Input.Cursors.Arrow;

                if (m_dTMoveTable_Back.Rows.Count == 0)
                {
                    return returnVal;
                }

                strQuery = string.Empty;
                strQuery = " pcode = " + _pcode.ToString();
                strQuery += " and scode = " + _scode.ToString();
                strQuery += " and dealdate <= '" + _datadate + "'";
                DataRow[] dRows = m_dTMoveTable_Back.Select(strQuery, "seq desc");

                if (dRows.Length == 0)
                {
                    return returnVal;
                }

                currentVal = (double)dRows[0]["qty"];
                // Stock already at or below 0 yields 0 without a new snapshot.
                if(currentVal <= 0)
                {
                    return 0;
                }
                
                avgPrice = (double)dRows[0]["avgprice"];
                jegoPrice = (double)dRows[0]["jegoprice"];
                dQntMove = _qty;
                price = (double)dRows[0]["avgprice"];

                moveJego = dQntMove * price;

                // Example: a snapshot of 10 units worth 1000 (average 100) and a sale of 4 returns
                // 400 and adds a snapshot of 6 units worth 600. When the sale exceeds the stock,
                // only the stock is charged: a sale of 12 returns 1000. The new snapshot still
                // removes all 12, leaving -2 units worth -200 at 100.
                if (currentVal >= dQntMove)
                {
                    returnVal += price * dQntMove;
                }
                else if (currentVal < dQntMove)
                {
                    returnVal += price * currentVal;
                }

                afterVal = currentVal - dQntMove;
                movePrice = jegoPrice - moveJego;
                // A remaining quantity of exactly 0 gets an average of 0 instead of a division by
                // zero.
                if (afterVal != 0)
                {
                    movePrice = jegoPrice - moveJego;
                    returnMove = Math.Round(movePrice / afterVal, 2);
                }
                else
                {
                    returnMove = 0;
                }

                DataRow RowTemp = m_dTMoveTable_Back.NewRow();
                m_iMoveSeq++;
                RowTemp["seq"] = m_iMoveSeq;
                RowTemp["dealdate"] = _datadate;
                RowTemp["pcode"] = _pcode;
                RowTemp["scode"] = _scode;
                RowTemp["qty"] = afterVal;
                RowTemp["jegoprice"] = movePrice;
                RowTemp["avgprice"] = returnMove;
                m_dTMoveTable_Back.Rows.Add(RowTemp);
            }

            for (int iLoop = 0; iLoop < Rows.Length; iLoop++)
            {
                // Rows were selected with calctype 0, and each is flagged 1 once folded, so a
                // later call for the same pair skips it.
                int iCalcType = (int)Rows[iLoop]["calctype"];

                //계산되지 않은 사항만 처리
                if (iCalcType == 0)
                {
                    // The ledger is empty for every product: the first inbound row starts it with
                    // its own quantity, value quantity × price, and average price.
                    if (m_dTMoveTable_Back.Rows.Count == 0)
                    {
                        //최초 기준일에 대한 입력.
                        DataRow RowTemp = m_dTMoveTable_Back.NewRow();
                        m_iMoveSeq++;
                        RowTemp["seq"] = m_iMoveSeq;
                        RowTemp["dealdate"] = Rows[iLoop]["dealdate"].ToString();
                        RowTemp["pcode"] = (int)Rows[iLoop]["pcode"];
                        RowTemp["scode"] = (int)Rows[iLoop]["scode"];
                        RowTemp["qty"] = (double)Rows[iLoop]["qty"];
                        RowTemp["jegoprice"] = (double)Rows[iLoop]["price"] * (double)Rows[iLoop]["qty"];
                        RowTemp["avgprice"] = (double)Rows[iLoop]["price"];
                        m_dTMoveTable_Back.Rows.Add(RowTemp);

                        //해당 수량을 체크
                        Rows[iLoop]["calctype"] = 1;
                        m_dTInTable_Back.AcceptChanges();

                        //체크한 경우 - 하나만 존재하면 원가 계산.
                        if (Rows.Length == 1)
                        {
                            // With a single inbound row, the outbound quantity is taken right away
                            // at that row's price. With more rows, the last row of the loop takes
                            // it instead, so each call charges _qty once.
                            strQuery = string.Empty;
                            strQuery = " pcode = " + _pcode.ToString();
                            strQuery += " and scode = " + _scode.ToString();
                            strQuery += " and dealdate <= '" + _datadate + "'";
                            DataRow[] dRows = m_dTMoveTable_Back.Select(strQuery, "seq desc");

                            currentVal = (double)dRows[0]["qty"];
                            avgPrice = (double)dRows[0]["avgprice"];
                            jegoPrice = (double)dRows[0]["jegoprice"];
                            dQntMove = _qty;
                            price = (double)dRows[0]["avgprice"];
                            moveJego = dQntMove * price;
                            returnVal += moveJego;

                            afterVal = currentVal - dQntMove;
                            movePrice = jegoPrice - moveJego;
                            if (afterVal != 0)
                            {
                                movePrice = jegoPrice - moveJego;
                                returnMove = Math.Round(movePrice / afterVal, 2);
                            }
                            else
                            {
                                returnMove = 0;
                            }

                            DataRow RowTemp2 = m_dTMoveTable_Back.NewRow();
                            m_iMoveSeq++;
                            RowTemp2["seq"] = m_iMoveSeq;
                            RowTemp2["dealdate"] = _datadate;
                            RowTemp2["pcode"] = _pcode;
                            RowTemp2["scode"] = _scode;
                            RowTemp2["qty"] = afterVal;
                            RowTemp2["jegoprice"] = movePrice;
                            RowTemp2["avgprice"] = returnMove;
                            m_dTMoveTable_Back.Rows.Add(RowTemp2);
                        }
                    }
                    else
                    {
                        //기존 데이터가 존재. - back Table
                        //기준일 최종데이터 가져오기
                        strQuery = string.Empty;
                        strQuery = " pcode = " + _pcode.ToString();
                        strQuery += " and scode = " + _scode.ToString();
                        strQuery += " and dealdate <= '" + _datadate + "'";
                        DataRow[] dRows = m_dTMoveTable_Back.Select(strQuery, "seq desc");

                        //기준일자의 행이 없는 경우.
                        if (dRows.Length == 0)
                        {
                            // The ledger holds other pairs but none for this one up to this date,
                            // so the row starts the pair's history the same way as an empty
                            // ledger.
                            DataRow RowTemp = m_dTMoveTable_Back.NewRow();
                            m_iMoveSeq++;
                            RowTemp["seq"] = m_iMoveSeq;
                            RowTemp["dealdate"] = Rows[iLoop]["dealdate"].ToString();
                            RowTemp["pcode"] = (int)Rows[iLoop]["pcode"];
                            RowTemp["scode"] = (int)Rows[iLoop]["scode"];
                            RowTemp["qty"] = (double)Rows[iLoop]["qty"];
                            RowTemp["jegoprice"] = (double)Rows[iLoop]["price"] * (double)Rows[iLoop]["qty"];
                            RowTemp["avgprice"] = (double)Rows[iLoop]["price"];
                            m_dTMoveTable_Back.Rows.Add(RowTemp);

                            //해당 수량을 체크
                            Rows[iLoop]["calctype"] = 1;
                            m_dTInTable_Back.AcceptChanges();

                            //체크한 경우 - 하나만 존재하면 원가 계산.
                            if (Rows.Length == 1)
                            {
                                strQuery = string.Empty;
                                strQuery = " pcode = " + _pcode.ToString();
                                strQuery += " and scode = " + _scode.ToString();
                                strQuery += " and dealdate <= '" + _datadate + "'";
                                DataRow[] dRows2 = m_dTMoveTable_Back.Select(strQuery, "seq desc");

                                currentVal = (double)dRows2[0]["qty"];
                                avgPrice = (double)dRows2[0]["avgprice"];
                                jegoPrice = (double)dRows2[0]["jegoprice"];
                                dQntMove = _qty;
                                price = (double)dRows2[0]["avgprice"];
                                moveJego = dQntMove * price;
                                returnVal += moveJego;

                                afterVal = currentVal - dQntMove;
                                movePrice = jegoPrice - moveJego;
                                if (afterVal != 0)
                                {
                                    movePrice = jegoPrice - moveJego;
                                    returnMove = Math.Round(movePrice / afterVal, 2);
                                }
                                else
                                {
                                    returnMove = 0;
                                }

                                DataRow RowTemp2 = m_dTMoveTable_Back.NewRow();
                                m_iMoveSeq++;
                                RowTemp2["seq"] = m_iMoveSeq;
                                RowTemp2["dealdate"] = _datadate;
                                RowTemp2["pcode"] = _pcode;
                                RowTemp2["scode"] = _scode;
                                RowTemp2["qty"] = afterVal;
                                RowTemp2["jegoprice"] = movePrice;
                                RowTemp2["avgprice"] = returnMove;
                                m_dTMoveTable_Back.Rows.Add(RowTemp2);
                            }
                        }
                        else
                        {
                            //기준일의 행이 있는 경우.
                            currentVal = (double)dRows[0]["qty"];
                            // Folding in an inbound row. Example: 6 units worth 600 plus 4 at 150
                            // give 10 units worth 1200, average 120. If this is the last row, a
                            // sale of 5 then returns 600 and leaves 5 units worth 600 at 120.
                            avgPrice = (double)dRows[0]["avgprice"];
                            jegoPrice = (double)dRows[0]["jegoprice"];
                            dQntMove = (double)Rows[iLoop]["qty"];
                            price = (double)Rows[iLoop]["price"];

                            moveJego = dQntMove * price;
                            afterVal = currentVal + dQntMove;
                            movePrice = jegoPrice + moveJego;
                            
                            if (afterVal != 0)
                            {
                                returnMove = Math.Round(movePrice / afterVal, 2);
                            }
                            else
                            {
                                returnMove = 0;
                            }

                            DataRow RowTemp = m_dTMoveTable_Back.NewRow();
                            m_iMoveSeq++;
                            RowTemp["seq"] = m_iMoveSeq;
                            RowTemp["dealdate"] = Rows[iLoop]["dealdate"].ToString();
                            RowTemp["pcode"] = (int)Rows[iLoop]["pcode"];
                            RowTemp["scode"] = (int)Rows[iLoop]["scode"];
                            RowTemp["qty"] = afterVal;
                            RowTemp["jegoprice"] = movePrice;
                            RowTemp["avgprice"] = returnMove;
                            m_dTMoveTable_Back.Rows.Add(RowTemp);

                            //해당 수량을 체크
                            Rows[iLoop]["calctype"] = 1;
                            m_dTInTable_Back.AcceptChanges();

                            //마지막 입고건이면 원가 계산.
                            currentVal = afterVal;
                            avgPrice = returnMove;
                            jegoPrice = movePrice;
                            // Only the last selected inbound row triggers the charge, after all
                            // earlier rows have been folded in.
                            if (Rows.Length - 1 == iLoop)
                            {
                                dQntMove = _qty;
                                price = avgPrice;
                                moveJego = dQntMove * price;
                                returnVal += moveJego;

                                afterVal = currentVal - dQntMove;
                                movePrice = jegoPrice - moveJego;
                                if (afterVal != 0)
                                {
                                    movePrice = jegoPrice - moveJego;
                                    returnMove = Math.Round(movePrice / afterVal, 2);
                                }
                                else
                                {
                                    returnMove = 0;
                                }

                                DataRow RowTemp2 = m_dTMoveTable_Back.NewRow();
                                m_iMoveSeq++;
                                RowTemp2["seq"] = m_iMoveSeq;
                                RowTemp2["dealdate"] = _datadate;
                                RowTemp2["pcode"] = _pcode;
                                RowTemp2["scode"] = _scode;
                                RowTemp2["qty"] = afterVal;
                                RowTemp2["jegoprice"] = movePrice;
                                RowTemp2["avgprice"] = returnMove;
                                m_dTMoveTable_Back.Rows.Add(RowTemp2);
                            }
                        }
                    }
                }
            }

            Cursor = System.Windows.Input.Cursors.Arrow;

            return returnVal;
        }

        #endregion

        #region --멀티쓰레드 원가계산

        private void MutilCalc()
        {
            // Indexes 0 and 1 go to thread-pool workers with the method number; index 2 runs
            // ProdCalc_Base on this thread, as in EachCalc.
            switch (cmbCalcType.SelectedIndex)
            {
                case 0: //선입선출법
                    ThreadPoolCalc(0);
                    break;
                case 1: //이동평균법
                    ThreadPoolCalc(1);
                    break;
                case 2: //기초등록
                    ProdCalc_Base();
                    break;
            }
        }

        private void ThreadPoolCalc(int _iType)
        {
            // Splits the product codes from GetMainDataTable into comma-separated groups of ten
            // and runs them in batches of up to five groups, each batch after the previous.
            // Example: 23 products give 3 groups (10, 10, 3) and one batch of 3. 120 products give
            // 12 groups and batches of 5, 5 and 2. An empty or failed list returns without the
            // completion message or saved settings.
            int iTotal = 0;
            int iStart = 0;
            int i = 0;
            int j = 0;
            int k = 0;
            int iCount = 0;

            // 리스트를 가지고 옵니다.
            m_dMutilTable = GetMainDataTable();

            if (m_dMutilTable == null)
            {
                return;
            }

            if (m_dMutilTable.Rows.Count == 0)
            {
                return;
            }
            
            iTotal = m_dMutilTable.Rows.Count;
            m_CalcTotalCnt = iTotal;

            int iTempValue;
            // The group count is the product count divided by ten, rounded up.
            iTempValue = (int)iTotal / 10;
            int iCheckValue;
            iCheckValue = (int)(iTotal % 10);
            int iListBoxCount;
            iListBoxCount = iTempValue;
            if (iCheckValue != 0)
            {
                iListBoxCount += 1;
            }
            string[] sRangeRows = new string[iListBoxCount];

            UpdateProgressUtil.SetValue(m_curProgressBar, 0);
            UpdateProgressUtil.SetMaximum(m_curProgressBar, iListBoxCount);

            lab_name.Content = Properties.Resources.Str05978; //폼 리스트 생성

            for (i = 0; i < iListBoxCount; i++)
            {
                int iPos = i * 10;
                k = 0;
                // k counts codes in the current group. The tenth code, or the last code overall,
                // is written without a trailing comma, so each entry reads like 101,102,103.
                for (j = iPos; j < iTotal; j++)
                {
                    DataRow dRow;
                    dRow = m_dMutilTable.Rows[j];

                    k++;
                    if (k == 10)
                    {
                        sRangeRows[i] = sRangeRows[i] + dRow["pcode"].ToString();
                        break;
                    }
                    if (j == iTotal - 1)
                    {
                        sRangeRows[i] = sRangeRows[i] + dRow["pcode"].ToString();
                    }
                    else
                    {
                        sRangeRows[i] = sRangeRows[i] + dRow["pcode"].ToString() + ",";
                    }
                }
                UpdateProgressUtil.SetValue(m_curProgressBar, (int)m_curProgressBar.Value + 1);
            }

            // The batch count is the group count divided by five, rounded up; the overall bar
            // counts batches.
            iTempValue = (int)(iListBoxCount / 5);
            iCheckValue = (int)(iListBoxCount % 5);
            iCount = iTempValue;
            if (iCheckValue > 0)
            {
                iCount += 1;
            }

            UpdateProgressUtil.SetValue(m_totalProgressBar, 0);
            UpdateProgressUtil.SetMaximum(m_totalProgressBar, iCount);

            lab_name.Content = Properties.Resources.Str05975; //원가 재계산

            if (iTempValue > 0)
            {
                for (i = 0; i < iTempValue; i++)
                {
                    ThreadPoolCalc_Det(iStart, 5, sRangeRows, _iType);
                    iStart += 5;

                    UpdateProgressUtil.SetValue(m_totalProgressBar, (int)m_totalProgressBar.Value + 1);
                }
            }
            if (iCheckValue > 0)
            {
                ThreadPoolCalc_Det(iStart, iCheckValue, sRangeRows, _iType);
                UpdateProgressUtil.SetValue(m_totalProgressBar, (int)m_totalProgressBar.Value + 1);
            }

            lab_name.Content = Properties.Resources.Str05977; //재계산 종료

            FloatMsg.Show(Properties.Resources.Str05976);

            GVar.ConfigDB.SetValue("이익분석_TYPE", cmbCalcType.SelectedIndex.ToString());
            GVar.ConfigDB.SetValue("이익분석_START", dtpDate.Text1);
            GVar.ConfigDB.SetValue("이익분석_END", dtpDate.Text2);
        }

        private void ThreadPoolCalc_Det(int _iStart, int _iCap, string[] _sPcode, int _iCalcType)
        {
            // Starts one ModProdCalcMutilThread per group, from index _iStart for _iCap groups,
            // each with its own ManualResetEvent. Each worker's ThreadPoolCallback is queued with
            // its index as state. The method then waits on the events one by one, moving the bars
            // and the processed count as it goes. On an STA thread it returns only after every
            // event of the batch is set.
            int iPool = _iStart;

            ManualResetEvent[] resetEvents = new ManualResetEvent[_iCap];
            ModProdCalcMutilThread[] dataSet = new ModProdCalcMutilThread[_iCap];

            UpdateProgressUtil.SetValue(m_curProgressBar, 0);
            UpdateProgressUtil.SetMaximum(m_curProgressBar, _iCap);

            for (int i = 0; i < _iCap; i++)
            {
                resetEvents[i] = new ManualResetEvent(false);
                // Each worker gets its group, the range, the current VAT checkbox value, the
                // method number, its event and the stored cost-buy-price flag; Convert.ToBoolean
                // parses the stored True or False text.
                ModProdCalcMutilThread calcInfo = new ModProdCalcMutilThread(
                    _sPcode[iPool]
                    , dtpDate.SelectedDate1
                    , dtpDate.SelectedDate2
                    , (bool)chkAddVat.IsChecked
                    , _iCalcType
                    , resetEvents[i]
                    , ""
                    , Convert.ToBoolean(m_cfgForm.GetValue("chkCostBuyPrice", false.ToString()))
                    , false
                    );
                dataSet[i] = calcInfo;
                ThreadPool.QueueUserWorkItem(new WaitCallback(calcInfo.ThreadPoolCallback), i);
                iPool++;
            }

            // The wait runs only on an STA thread, such as the WPF UI thread that reaches here
            // from btnCngCalc_Click. Waiting per handle avoids WaitHandle.WaitAll, which throws
            // NotSupportedException for several handles on an STA thread.
            if (Thread.CurrentThread.GetApartmentState() == ApartmentState.STA)
            {
                foreach (WaitHandle handle in resetEvents)
                {
                    UpdateProgressUtil.SetValue(m_curProgressBar, (int)m_curProgressBar.Value + 1);
                    // The counter rises by 10 per group before each wait and is capped at the
                    // total: with 23 products it reads 10, 20, then 23.
                    m_CalcCurCnt += 10;
                    if (m_CalcCurCnt > m_CalcTotalCnt)
                    {
                        m_CalcCurCnt = m_CalcTotalCnt;
                    }
                    WaitHandle.WaitAny(new WaitHandle[] { handle });
                }
            }
        }

        private DataTable GetMainDataTable()
        {
            // One row per product code with its number of outbound rows in the range, from the
            // same sources as GetOutDataTable but keeping only the code. The first sales branch
            // has no set_yn filter, so set parent codes appear alongside component codes from the
            // set-sales branch. Shows a message and returns null when nothing matches; returns
            // null after reporting a query error.
            DataTable oDTable = null;

            string strQuery = string.Empty;

            strQuery = string.Empty;
            strQuery = " SELECT a.pcode as pcode, count(*) as cnt from (";

            strQuery += " SELECT";
            strQuery += " d.pcode as pcode";
            strQuery += " FROM (((sale_m as s ";
            strQuery += " INNER JOIN sale_d as d on s.midx = d.midx) ";
            strQuery += " INNER JOIN product_m AS m ON d.pcode = m.code) ";
            strQuery += " INNER JOIN product_d as p on (m.code = p.pcode and p.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";
            strQuery += " WHERE ";
            strQuery += " s.dealdate between '" + dtpDate.Text1 + "' AND '" + dtpDate.Text2 + "'";
            strQuery += " AND d.qty <> 0 ";
            strQuery += " AND s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            strQuery += " AND d.pcode <> 1";
            strQuery += " AND d.slip_type <> 11";

            // 1-2. 재고이동
            strQuery += " UNION ALL";
            strQuery += " SELECT s.pcode as pcode";
            strQuery += " FROM stock_move AS s";
            strQuery += " INNER JOIN product_m as p on (s.pcode = p.code and p.set_yn = 0) ";
            strQuery += " WHERE";
            strQuery += " s.dealdate BETWEEN '" + dtpDate.Text1 + "' AND '" + dtpDate.Text2 + "'";
            strQuery += " AND s.qty <> 0 ";
            strQuery += " AND s.ocode_o = " + GVar.LoginUser.OfficeCode.ToString();
            strQuery += " AND s.pcode <> 1";

            // 1-3. 수불
            strQuery += " UNION ALL";
            strQuery += " SELECT s.pcode as pcode";
            strQuery += " FROM stock_edit AS s ";
            strQuery += " INNER JOIN product_m as p on (s.pcode = p.code and p.set_yn = 0) ";
            strQuery += " WHERE ";
            strQuery += " s.dealdate BETWEEN '" + dtpDate.Text1 + "' AND '" + dtpDate.Text2 + "'";
            strQuery += " AND s.qty < 0 ";
            strQuery += " AND s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            strQuery += " AND s.pcode <> 1";

            // 1-4. 생산(단일생산) 사용내역
            if ((GVar.ConfigDB.AddonJejoPro == true && m_bCalcMake == true) || GVar.ConfigDB.AddonBritetiaCST == true)
            {
                strQuery += " UNION ALL";
                strQuery += " SELECT s.pcode as pcode";
                strQuery += " FROM makelist_m AS s";
                strQuery += " INNER JOIN product_m AS p ON s.pcode = p.code";
                strQuery += " WHERE ";
                strQuery += " s.dealdate between '" + dtpDate.Text1 + "' AND '" + dtpDate.Text2 + "'";
                strQuery += " AND (s.qty - s.badqty)  <> 0 ";
                strQuery += " AND s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
                strQuery += " AND s.pcode <> 1";
                strQuery += " AND s.makemode = 1";

                // 1-5 생산(조합생산) 사용내역
                strQuery += " UNION ALL";
                strQuery += " SELECT d.pcode as pcode";
                strQuery += " FROM makelist_m AS s";
                strQuery += " INNER JOIN makelist_d AS d ON (s.midx = d.midx)";
                strQuery += " INNER JOIN product_m AS p ON (d.pcode = p.code)";
                strQuery += " WHERE ";
                strQuery += " s.dealdate between '" + dtpDate.Text1 + "' AND '" + dtpDate.Text2 + "'";
                strQuery += " AND d.qty <> 0 ";
                strQuery += " AND d.ocode = " + GVar.LoginUser.OfficeCode.ToString();
                strQuery += " AND d.pcode <> 1";
                strQuery += " AND s.makemode = 0";
            }

            // 1-6. 부가 출고
            if (GVar.ConfigDB.AddonBelnenor == true)
            {
                strQuery += " UNION ALL";
                strQuery += " SELECT d.pcode as pcode";
                strQuery += " FROM sale_ord_m AS s";
                strQuery += " INNER JOIN makeord_belnenor_w AS d ON (s.midx = d.midx)";
                strQuery += " INNER JOIN product_m AS p ON (d.pcode = p.code)";
                strQuery += " WHERE ";
                strQuery += " s.dealdate between '" + dtpDate.Text1 + "' AND '" + dtpDate.Text2 + "'";
                strQuery += " AND d.qty <> 0 ";
                strQuery += " AND d.ocode = " + GVar.LoginUser.OfficeCode.ToString();
                strQuery += " AND d.pcode <> 1";
            }

            // 1-7. 매입반품
            strQuery += " UNION ALL";
            strQuery += " SELECT d.pcode as pcode";
            strQuery += " FROM (((buy_m AS s";
            strQuery += " INNER JOIN buy_d AS d ON s.midx = d.midx)";
            strQuery += " INNER JOIN product_m AS m ON (d.pcode = m.code AND m.set_yn = 0)) ";
            strQuery += " INNER JOIN product_d AS p ON (m.code = p.pcode AND p.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";
            strQuery += " WHERE s.dealdate BETWEEN '" + dtpDate.Text1 + "' AND '" + dtpDate.Text2 + "'";
            strQuery += " AND d.qty < 0 ";
            strQuery += " AND s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            strQuery += " AND d.pcode <> 1";

            // 2. 세트제품에 대한 사용내역
            // 매입반품, 판매 사용내역 검출
            // 2-1. 세트매입반품
            strQuery += " UNION ALL";
            strQuery += " SELECT t.pcode as pcode";
            strQuery += " FROM ((((buy_m AS s";
            strQuery += " INNER JOIN buy_d AS d ON s.midx = d.midx)";
            strQuery += " INNER JOIN buy_d_set AS t ON (d.midx = t.midx AND d.seq = t.seq)) ";
            strQuery += " INNER JOIN product_m AS m ON (d.pcode = m.code AND m.set_yn = 2)) ";
            strQuery += " INNER JOIN product_d AS p ON (m.code = p.pcode AND p.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";
            strQuery += " WHERE s.dealdate BETWEEN '" + dtpDate.Text1 + "' AND '" + dtpDate.Text2 + "'";
            strQuery += " AND t.qty < 0 ";
            strQuery += " AND s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            strQuery += " AND d.pcode <> 1";

            // 2-2 세트판매
            strQuery += " UNION ALL";
            strQuery += " SELECT ";
            strQuery += " t.pcode as pcode";
            strQuery += " FROM ((((sale_m AS s ";
            strQuery += " INNER JOIN sale_d AS d ON s.midx = d.midx) ";
            strQuery += " INNER JOIN sale_d_set AS t ON (d.midx = t.midx AND d.seq = t.seq)) ";
            strQuery += " INNER JOIN product_m as m on m.code = t.pcode) ";
            strQuery += " inner join product_d as p on (m.code = p.pcode and p.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";
            strQuery += " WHERE ";
            strQuery += " s.dealdate between '" + dtpDate.Text1 + "' AND '" + dtpDate.Text2 + "'";
            strQuery += " and t.qty <> 0  ";
            strQuery += " and s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            strQuery += " and d.slip_type <> 11";

            // Grouping by code gives one entry per product, ordered by code, which fixes the group
            // boundaries in ThreadPoolCalc.
            strQuery += " ) as a group by a.pcode order by a.pcode";

            try
            {
                oDTable = GVar.Db.GetDataTable(strQuery);
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex, true);
                return null;
            }

            if (oDTable.Rows.Count == 0)
            {
                MessageBox.Show(Properties.Resources.Str05980, Properties.Resources.Str01055);
                return null;
            }

            return oDTable;
        }

        #endregion

        #region --공통메서드

        private double UpdateMastPrice(string _sMidx)
        {
            // Recomputes a production master's unit price from its lines. The sum of qty × price
            // over makelist_d is divided by the master's good quantity, qty - badqty, written to
            // makelist_m, and returned. Example: lines of 2 × 500 and 3 × 200 total 1600, and a
            // master of 10 with 2 bad gives 200. An empty sum returns 0 without writing.
            string strQuery = string.Empty;
            string total = string.Empty;
            string cnt = string.Empty;

            //makelist_d합계
            strQuery = "SELECT SUM(a.qty * a.price) AS total from makelist_d AS a WHERE a.midx = " + _sMidx;
            // An empty result is treated as no lines.
            total = GVar.Db.ExecuteScalar(strQuery, true);

            if (total != "")
            {
                strQuery = "UPDATE makelist_m AS a SET";
                strQuery += " a.price = (" + double.Parse(total).ToString() + " / (a.qty - a.badqty))";
                strQuery += " WHERE";
                strQuery += " a.midx = " + _sMidx;
                GVar.Db.ExecuteNonQuerySilent(strQuery);

                //Cnt합계 검색
                strQuery = "SELECT a.qty - a.badqty AS qty FROM makelist_m AS a WHERE a.midx = " + _sMidx;
                cnt = GVar.Db.ExecuteScalar(strQuery, true);

                // An empty quantity read-back divides by 1, returning the total itself.
                if (cnt == "")
                {
                    cnt = "1";
                }

                return double.Parse(total) / double.Parse(cnt);
            }
            return 0;
        }

        #endregion

        private void chkCostBuyPrice_Click(object sender, RoutedEventArgs e)
        {
            // Persisted per user because GetInDataTable and ThreadPoolCalc_Det read the stored
            // text rather than the checkbox.
            m_cfgForm.SetValue("chkCostBuyPrice", chkCostBuyPrice.IsChecked.ToString());
        }

        private void chkCostBuyPrice_MouseMove(object sender, MouseEventArgs e)
        {
            GMod.MsgDevelopmentNumber(sender, "#22379");
        }
    }
}
