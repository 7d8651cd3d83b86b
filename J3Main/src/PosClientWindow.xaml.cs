using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using MjLib;
using MjWpfForms;
using J3Main.DbObject;
using J3Main.BaseClasses;
using System.Windows.Input;
using System.Windows.Threading;
using System.Timers;
using System.Windows.Interop;
using Oracle.ManagedDataAccess.Client;
using System.IO;
using DevExpress.Xpf.Printing;
using DevExpress.XtraPrinting;
using System.Drawing;
using DevExpress.Xpf.Grid;
using System.Windows.Media;
using System.Threading;
using System.Speech.Synthesis;
using System.Drawing.Printing;
using NAudio.Wave;
using NAudio.Wave.SampleProviders;
using NAudio.CoreAudioApi;
using System.Reflection.Emit;

namespace J3Main
{
    public partial class PosClientWindow : Window
    {
        // ========================================================================
        // Public members
        // ========================================================================

        public int MasterIndex { get; private set; }

        /// <summary>
        /// Customer code used for every sale from this kiosk. It stays -1 until InitBaseCustomer
        /// finds a base POS customer, and it is then copied into the master row, every price and
        /// discount lookup, the search window parameters and the receive row.
        /// </summary>
        public int mCCode = -1;
        /// <summary>
        /// Storehouse code taken from the logged-in user when the base customer is loaded.
        /// AddNewRow copies it into each new detail row's scode, and the search windows receive it
        /// as their Scode.
        /// </summary>
        public int mSCode = -1;

        // ========================================================================
        // Private members
        // ========================================================================
        IConfigManager m_cfgForm;
        IConfigManager m_cfgGrid;

        // 크기, 비율 고정용 변수
        double orginalWidth;
        double originalHeight;
        /// <summary>
        /// A single ScaleTransform instance is reused. ChangeSize only updates its two factors and
        /// assigns it as the content's LayoutTransform, so every control stretches with the window
        /// without being rebuilt.
        /// </summary>
        ScaleTransform m_scale = new ScaleTransform();

        // 상품검색창 GUID
        string m_sProdUuid;

        // 상품검색창에서 넘어온 데이터
        DataTable m_prodFindedTable;

        // 임시 마스터 저장소
        DataTable m_dtTableMst;
        // 임시 디테일 저장소
        DataTable m_dtTableDet;

        bool bInsertTable = false; // 바코드스캐너 작동시 명세표 저장필요여부

        // DataBase 관련 객체
        SaleMstTable m_dbMst;
        /// <summary>
        /// Table objects for the sale master and detail tables, created once in the constructor and
        /// reused for every basket. They validate rows, insert them, delete them and log deletions.
        /// </summary>
        SaleDetTable m_dbDet;
        /// <summary>
        /// The one master row of the sale in progress. NewMaster rebuilds it for each basket,
        /// AssignMasterData refreshes its date and customer, InsertMaster saves it, and the detail
        /// save and deletion log also receive it.
        /// </summary>
        DataRow m_dtRowMst;
        /// <summary>
        /// Customer row loaded by InitBaseCustomer. Every pricing step reads price_no, dcrate and
        /// vattype from it, so no product can be priced until this row is loaded.
        /// </summary>
        DataRow m_dtRowCust;

        // 이용중 'Empty Checker'가 갱신 되었는가의 여부
        bool m_isRefreshEmptyChecker = false;

        /// <summary>
        /// Snapshot of the five detail sums in the order supply, VAT, dc, total and quantity.
        /// Setm_total takes it before a quantity edit, and AddSumGridSale compares fresh sums
        /// against it. The field starts with six slots, but Setm_total replaces it with a five-slot
        /// array, and every reader uses only indexes 0 to 4.
        /// </summary>
        double[] m_total = new double[6];

        /// <summary>
        /// Cached totals of the current basket. AddSumGridSale and btnPaymentDialog_Click refresh
        /// them, and InitViewFirst sets them back to 0. The payment path reads them to build the
        /// receive row, to compute the card fee, to decide whether the instalment screen appears
        /// and to mark the receipt as taxed.
        /// </summary>
        double m_dTotalQty = 0;
        double m_dTotalPrice = 0;
        double m_dTotalVat = 0;
        /// <summary>
        /// Two-digit instalment code that AssignData_Card copies into the receive row's allot
        /// column. AllotClick sets it, InitViewFirst puts it back to "00", and it keeps "00" when
        /// no instalment button is pressed.
        /// </summary>
        string m_sAllot = "00";
        /// <summary>
        /// Settlement date text set by CRCard_Validate from the card record, and stored by
        /// StartReceive in the receive row's expiredate column. It is empty when no card record was
        /// found.
        /// </summary>
        string m_sPayDate = "";

        /// <summary>
        /// One-row receive table built by LoadSaleData. It carries the card payment from
        /// validation, through the terminal dialog that writes into it, to DbInsert.
        /// </summary>
        DataTable m_dtTable;

        /// <summary>
        /// Progress dialog shown while InsertData saves the detail rows. m_dbDet_DataEvent advances
        /// it on each row event raised by the detail table object.
        /// </summary>
        ProgressDialog progWin = null;

        /// <summary>
        /// Receive table object created by LoadSaleData. It validates the payment row, inserts it
        /// and applies the deal number.
        /// </summary>
        RecvPayTable m_dbObject;

        /// <summary>
        /// Card fee in money units, computed by CRCard_Validate as a percentage of m_dTotalPrice
        /// and written to the receive row's fee column.
        /// </summary>
        double m_dCharge = 0;

        /// <summary>
        /// Ticks every second while the scanning screen is active. It re-activates the window and
        /// returns keyboard focus to txtInput, so typed or scanned input keeps going to the box.
        /// </summary>
        System.Windows.Forms.Timer focusTimer;

        /// <summary>
        /// Blinks the pay button once per second. Input_Enter starts it when the first item
        /// arrives. It stops when the basket empties, when payment starts and when the user goes
        /// back to the start cover.
        /// </summary>
        System.Windows.Forms.Timer UITimer;

        /// <summary>
        /// Counts seconds on the result screen. FinishCount returns the kiosk to the start panel
        /// once its counter passes 11.
        /// </summary>
        System.Windows.Forms.Timer FinishTimer;

        /// <summary>
        /// Toggle that UpdateUI flips on every tick to choose between the pay button's two shades
        /// of red.
        /// </summary>
        bool mIsUpdateBackgroundColor;

        /// <summary>
        /// Taps counted on the hidden finish button. btnFinish_Click closes the window on the sixth
        /// tap, and InitViewFirst resets the count for each new sale.
        /// </summary>
        int mCloseCount = 0;

        /// <summary>
        /// Number of FinishTimer ticks counted since the result screen was shown. FinishCount sets
        /// it back to 0 when it resets the screen.
        /// </summary>
        int mFinishCount = 0;

        /// <summary>
        /// Stays true until the first item of a basket starts UITimer. This stops later scans from
        /// restarting the timer, and it is set to true again when the basket empties or a new sale
        /// starts.
        /// </summary>
        bool mIsFirst = true;

        /// <summary>
        /// Set by NewDetail from the batch DC setting, and true for setting "0". UpdateNewDetail
        /// passes its negation to GetAllDiscount.
        /// </summary>
        bool m_DcFieldUse;

        /// <summary>
        /// Win32 message and command values that WndProc compares against when it blocks window
        /// moves.
        /// </summary>
        private const int WM_SYSCOMMAND = 0x0112;
        private const int SC_MOVE = 0xF010;
        private const int WM_NCLBUTTONDBLCLK = 0x00A3;


        // ========================================================================
        // Constructor
        // ========================================================================
        public PosClientWindow()
        {
            InitializeComponent();

            // 창의 이동, 크기조절 방지
            WindowStyle = WindowStyle.None;
            // WPF accepts AllowsTransparency only together with WindowStyle.None. The pair leaves
            // the window with no title bar or border that could be dragged or resized.
            AllowsTransparency = true;

            // The form configuration is keyed by this class's name. It is handed to
            // GMod.WindowLoadedCommon when the window loads and to WindowClosingCommon when it
            // closes.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            // Both table objects are bound to the shared database connection in sale mode,
            // matching the BizMode.SALE used by every price lookup in this window.
            m_dbMst = new SaleMstTable(GVar.Db, BizMode.SALE);
            m_dbDet = new SaleDetTable(GVar.Db, BizMode.SALE);

            // 창의 크기조절시 사용하기 위해 기존 크기값 저장
            orginalWidth = this.Width;
            // The design-time size is saved before any resize happens, because ChangeSize divides
            // every later size by these two values.
            originalHeight = this.Height;

        }

        // ========================================================================
        // UI event handlers - Windows event handler
        // ========================================================================
        #region UI event handlers - Windows event handler
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Puts the caret in the input box as soon as the window is first drawn, so the first scan
        /// goes into it.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            txtInput.Focus();
        }

        /// <summary>
        /// Older text-to-speech path. Anything still queued on m_Synth is cancelled, so only the
        /// newest message is spoken. m_Synth only exists after Window_Loaded, so this must not run
        /// before that.
        /// </summary>
        private void SpeakAsync(string _sMsg)
        {
            m_Synth.SpeakAsyncCancelAll();
            m_Synth.SpeakAsync(_sMsg);
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The shared closing routine stores the form configuration before the timers and the
            // synthesizer are released.
            GMod.WindowClosingCommon(this, m_cfgForm);

            // Stops focus polling and blinking and disposes the synthesizer. Any exception is
            // swallowed, for example when Window_Loaded closed the window before the timers were
            // created and the fields are still null.
            try
            {
                focusTimer.Stop();
                UITimer.Stop();
                m_Synth.Dispose();
            }
            catch (Exception) { }

            J3Main.MainWindow mainWin = (J3Main.MainWindow)App.Current.MainWindow;
            // Brings the main window back to full screen once the kiosk window goes away.
            mainWin.WindowState = WindowState.Maximized;
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Every size change rescales the content against the size saved in the constructor.
            ChangeSize(e.NewSize.Width, e.NewSize.Height);
        }


        /// <summary>
        /// Example: a 1024 × 768 design shown at 1920 × 1080 gives ScaleX 1.875 and ScaleY 1.40625.
        /// The two factors are set separately, so the content stretches to fill the window rather
        /// than keeping its aspect ratio.
        /// </summary>
        private void ChangeSize(double width, double height)
        {
            // 기준 폼 사이즈와 현재 폼 사이즈의 비율 구하기
            m_scale.ScaleX = width / orginalWidth;
            m_scale.ScaleY = height / originalHeight;
            // LayoutTransform을 사용해 폼의 모든 컨트롤 크기 조정하기
            FrameworkElement fe = this.Content as FrameworkElement;
            // Content that is not a FrameworkElement has no LayoutTransform and is left unscaled.
            if (fe != null)
                fe.LayoutTransform = m_scale;
        }

        void Window_SourceInitialized(object sender, EventArgs e)
        {
            // The hook needs the native window handle, which first exists in SourceInitialized.
            // That is why it is not added in the constructor.
            IntPtr handle = (new WindowInteropHelper(this)).Handle;
            HwndSource.FromHwnd(handle).AddHook(new HwndSourceHook(WndProc));
        }

        /// <summary>
        /// Setting handled to true swallows the message before WPF sees it. With POS_WindowFix on,
        /// two messages are dropped: the system move command and a double-click on the non-client
        /// area, which would otherwise maximise or restore the window. Every other message passes
        /// through unchanged.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {
                case WM_SYSCOMMAND:
                    // Windows uses the low four bits of wParam internally for WM_SYSCOMMAND, so
                    // they are masked off before comparing with SC_MOVE.
                    int command = wParam.ToInt32() & 0xfff0;
                    if (command == SC_MOVE)
                    {
                        if (J3Main.Properties.Settings.Default.POS_WindowFix)
                        {
                            handled = true;
                        }
                    }
                    break;
                case WM_NCLBUTTONDBLCLK:
                    if (J3Main.Properties.Settings.Default.POS_WindowFix)
                    {
                        handled = true;
                    }
                    break;
            }
            // Zero is returned in every case. Only the handled flag decides whether WPF still
            // processes the message.
            return IntPtr.Zero;
        }
        private void Window_Activated(object sender, EventArgs e)
        {
            // Clears any partial input whenever the window becomes active again, for example after
            // a dialog closes, so stray characters do not join the next barcode.
            txtInput.Text = "";
            txtInput.Focus();
        }
        #endregion

        // ========================================================================
        // UI evnet handlers - Control event handler
        // ========================================================================

        #region UI evnet handlers - Control event handler
        private void dataGrid_CurrentItemChanged(object sender, DevExpress.Xpf.Grid.CurrentItemChangedEventArgs e)
        {

        }


        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // WindowLoadedCommon decides whether the form may open. When it refuses, the window
            // closes before the synthesizer, the MP3 table or any timer exists.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

            // The synthesizer backs the older SpeakAsync path. The prompts actually played here
            // come from m_Mp3Resources through SpeakAsync_New.
            m_Synth = new SpeechSynthesizer();

            //속도 조절
            m_Synth.Volume = 100;
            m_Synth.Rate = 2;

            // Each key is the exact prompt text that callers pass to SpeakAsync_New. A caller's
            // string must match a key character for character, or TryGetValue fails and no sound
            // plays.
            m_Mp3Resources = new Dictionary<string, byte[]>
            {
                { "감사합니다고객님놓고가신물건이없는지확인해주세요교환환불은영수증결제카드지참후7일이내에가능합니다", J3Main.Properties.Resources.감사합니다고객님놓고가신물건이없는지확인해주세요교환환불은영수증결제카드지참후7일이내에가능합니다 },
                { "결제가완료되었습니다카드를제거해주세요", J3Main.Properties.Resources.결제가완료되었습니다카드를제거해주세요 },
                { "결제가완료되었습니다카드를제거해주세요감사합니다고객님놓고가신물건이없는지확인해주세요교환환불은영수증결제카드지참후7일이내에가능합니다", J3Main.Properties.Resources.결제가완료되었습니다카드를제거해주세요감사합니다고객님놓고가신물건이없는지확인해주세요교환환불은영수증결제카드지참후7일이내에가능합니다 },
                { "결제가완료되었습니다카드를제거해주세요감사합니다고객님놓고가신물건이없는지확인해주세요교환환불은영수증결제카드지참후7일이내에가능합니다_2", J3Main.Properties.Resources.결제가완료되었습니다카드를제거해주세요감사합니다고객님놓고가신물건이없는지확인해주세요교환환불은영수증결제카드지참후7일이내에가능합니다_2 },
                { "결제중입니다카드를제거하지마세요", J3Main.Properties.Resources.결제중입니다카드를제거하지마세요 },
                { "등록된상품의수량과금액을확인해주세요", J3Main.Properties.Resources.등록된상품의수량과금액을확인해주세요 },
                { "상품을스캔하신후상품내려놓는곳에위치시켜주십시오", J3Main.Properties.Resources.상품을스캔하신후상품내려놓는곳에위치시켜주십시오 },
            };

            WindowState = WindowState.Maximized;

            J3Main.BaseClasses.ModNice_Dongle.RESTART();

            // The base customer must be loaded before NewMaster, which copies mCCode into the
            // master row, and before any pricing, which reads m_dtRowCust.
            InitBaseCustomer();
            m_isRefreshEmptyChecker = false;
            // -1 marks a sale not yet saved. The master and detail queries that follow filter on
            // this index and are used for their column layout.
            MasterIndex = -1;

            // Screen 1 is the start cover. The scanning screen only appears after btnStart_Click.
            UpdateScreen(1);

            NewMaster();
            NewDetail();
            // Blocks the UI thread for one second before the total labels are reset and the timers
            // are created.
            Thread.Sleep(1000);

            // All three total labels start at "0 원". The format shows up to five decimals and none
            // when the value is whole.
            lbTotal.Content = String.Format("{0:#,##0.#####} 원", 0);

            lbDC.Content = String.Format("{0:#,##0.#####} 원", 0);

            lbTotalOrig.Content = String.Format("{0:#,##0.#####} 원", 0);

            // Only focusTimer starts here. UITimer and FinishTimer are created stopped and are
            // started later by the scanning and payment steps.
            focusTimer = new System.Windows.Forms.Timer();
            focusTimer.Interval = 1000;
            focusTimer.Tick += new EventHandler(FocusTick);
            focusTimer.Start();

            UITimer = new System.Windows.Forms.Timer();
            UITimer.Interval = 1000;
            UITimer.Tick += new EventHandler(UpdateUI);

            FinishTimer = new System.Windows.Forms.Timer();
            FinishTimer.Interval = 1000;
            FinishTimer.Tick += new EventHandler(FinishCount);
        }

        /// <summary>
        /// 카드 결제 영수증 출력후 화면 전환 시간 체크
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FinishCount(object sender, EventArgs e)
        {
            // With a one-second interval, the reset happens on the twelfth tick, about 12 seconds
            // after StartReceive starts FinishTimer.
            ++mFinishCount;
            if (mFinishCount > 11)
            {
                mFinishCount = 0;
                UpdateScreen(1);
                // InitViewFirst starts a fresh empty sale, so the next customer begins with no
                // lines, zero totals and MasterIndex -1.
                InitViewFirst();
                FinishTimer.Stop();
                UpdateScreen(1);
                lbTotal.Content = String.Format("{0:#,##0.#####} 원", 0);

                lbDC.Content = String.Format("{0:#,##0.#####} 원", 0);

                lbTotalOrig.Content = String.Format("{0:#,##0.#####} 원", 0);
            }
        }


        /// <summary>
        /// 결제 버튼 깜빡이는 거 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UpdateUI(object sender, EventArgs e)
        {
            // Alternates a darker red (191, 0, 0) and a full red (255, 0, 0) on each tick, which
            // gives a two-second blink cycle.
            if(!mIsUpdateBackgroundColor)
            {
                mIsUpdateBackgroundColor = true;
                btnPaymentDialog.Background = new SolidColorBrush(System.Windows.Media.Color.FromRgb(191, 0, 0));
            }
            else
            {
                mIsUpdateBackgroundColor = false;
                btnPaymentDialog.Background = new SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 0, 0));
            }

            // Once the basket is empty, the blinking stops and mIsFirst is set again, so the next
            // scan restarts it.
            if (m_dtTableDet.Rows.Count == 0)
            {
                UITimer.Stop();
                mIsFirst = true;
            }
        }

        private void FocusTick(object sender, EventArgs e)
        {
            // Runs every second while scanning. It re-activates the window, makes the input box
            // focusable again after btnPaymentDialog_Click turned that off, and forces
            // alphanumeric IME mode so barcode characters are not converted by a native-language
            // IME.
            Activate();
            txtInput.Focusable = true;
            txtInput.Focus();

            InputMethod.Current.ImeConversionMode = ImeConversionModeValues.Alphanumeric;
        }





        /// <summary>
        /// 할부결제 선택
        /// </summary>
        /// <param name="allot"></param>
        private void AllotClick(int allot)
        {
            // Only the listed month counts map to their two-digit codes, and any other value falls
            // back to "00". Example: 5 gives "05", while 4 gives "00". Choosing any value starts
            // the card payment at once.
            if (allot == 0)
                m_sAllot = "00";
            else if (allot == 2)
                m_sAllot = "02";
            else if (allot == 3)
                m_sAllot = "03";
            else if (allot == 5)
                m_sAllot = "05";
            else if (allot == 6)
                m_sAllot = "06";
            else if (allot == 10)
                m_sAllot = "10";
            else if (allot == 12)
                m_sAllot = "12";
            else
                m_sAllot = "00";
            StartReceive();
        }


        private void InitBaseCustomer()
        {
            // Finds the POS base customer for this office. When none is configured, the user may
            // choose one from the customer search. The customer row is then loaded into
            // m_dtRowCust. If no customer comes out of this, mCCode stays -1 and m_dtRowCust stays
            // unset.
            string mBaseCust = "";
            mBaseCust = CustomersTable.GetPosBaseCCode();
            if (string.IsNullOrEmpty(mBaseCust))
            {
                MessageBoxResult mr;
                // The Yes/No prompt comes from resource strings. Answering No leaves mBaseCust
                // empty, so the lookup below is skipped.
                mr = MsgBox.ShowYesNo(this, Properties.Resources.Str06928, Properties.Resources.Str06932, false);
                if (mr == MessageBoxResult.Yes)
                {
                    mBaseCust = BaseCustSearch();
                    if (mBaseCust != "")
                    {
                        // The setting name ends with the office code, so each office keeps its own
                        // base customer. It is written both to the user configuration and to the
                        // database configuration, and DbInsert reads the database copy later.
                        GMod.GetUserConfig("PosSetUpWindow", 1).SetValue("POS_CCODE_" + GVar.LoginUser.OfficeCode.ToString(), mBaseCust);
                        GVar.ConfigDB.SetValue("POS_CCODE_" + GVar.LoginUser.OfficeCode.ToString(), mBaseCust);
                    }
                }
                if (!string.IsNullOrEmpty(mBaseCust))
                {
                    // The stored code must be numeric, or Convert.ToInt32 throws.
                    mCCode = Convert.ToInt32(mBaseCust);
                    mSCode = GVar.LoginUser.StoreHouseCode;

                    StringBuilder sbQuery = new StringBuilder();
                    sbQuery.Append("select c.code, c.comp_alias, c.charge_code, c.charge_code2, c.ceo_name, c.comp_sn, c.telno, c.hpno, c.faxno, c.tradestop_yn, c.vattype, c.limit_amt");
                    sbQuery.Append(", c.sale_price_no AS price_no, c.sale_dcrate AS dcrate, c.cur_recvbl AS cur_baln");
                    sbQuery.Append(", e1.name AS charge_name, c.cur_pt");
                    sbQuery.Append(", c.buy_price_no");
                    if (GVar.ConfigDB.AddonHanForYu)
                    {
                        sbQuery.Append(", c.han_deposit_amt");
                    }
                    sbQuery.Append(" from customers as c");
                    sbQuery.Append(" inner join employees as e1 on c.charge_code = e1.code");
                    // mCCode is an integer, so formatting it into the SQL text can only produce
                    // digits.
                    sbQuery.AppendFormat(" where c.code = {0}", mCCode);
                    string sQueryCst = sbQuery.ToString();
                    // sale_price_no and sale_dcrate are aliased to price_no and dcrate, the column
                    // names the pricing code reads from m_dtRowCust.
                    DataTable dtCst = GVar.Db.GetDataTable(sQueryCst, true, false);

                    // A null result returns with m_dtRowCust unchanged. The next line needs at
                    // least one row.
                    if (dtCst == null)
                        return;

                    // 임시 저장소에서 해당 CCode에 맞는 row를 찾아 결과 리턴.
                    m_dtRowCust = dtCst.Rows[0];
                }
            }
            else
            {
                // The configured customer goes through the same query as a newly chosen one.
                mCCode = Convert.ToInt32(mBaseCust);
                mSCode = GVar.LoginUser.StoreHouseCode;
                StringBuilder sbQuery = new StringBuilder();
                sbQuery.Append("select c.code, c.comp_alias, c.charge_code, c.charge_code2, c.ceo_name, c.comp_sn, c.telno, c.hpno, c.faxno, c.tradestop_yn, c.vattype, c.limit_amt");
                sbQuery.Append(", c.sale_price_no AS price_no, c.sale_dcrate AS dcrate, c.cur_recvbl AS cur_baln");
                sbQuery.Append(", e1.name AS charge_name, c.cur_pt");
                sbQuery.Append(", c.buy_price_no");
                if (GVar.ConfigDB.AddonHanForYu)
                {
                    sbQuery.Append(", c.han_deposit_amt");
                }
                sbQuery.Append(" from customers as c");
                sbQuery.Append(" inner join employees as e1 on c.charge_code = e1.code");
                sbQuery.AppendFormat(" where c.code = {0}", mCCode);
                string sQueryCst = sbQuery.ToString();
                DataTable dtCst = GVar.Db.GetDataTable(sQueryCst, true, false);

                if (dtCst == null)
                    return;

                // 임시 저장소에서 해당 CCode에 맞는 row를 찾아 결과 리턴.
                m_dtRowCust = dtCst.Rows[0];
            }
        }

        private void NewMaster(int _ccode = 0)
        {
            // Builds an unsaved master row for a new sale. The query filtered on MasterIndex
            // supplies the column layout, including the two employee name columns. The table is
            // then cleared, and GetNewRow adds one fresh row that is filled with the date,
            // customer, office, input path and user.
            StringBuilder sbMstQuery = new StringBuilder();
            sbMstQuery.Append("select s.*");
            sbMstQuery.Append(", e1.name AS data_updater_name, e2.name AS data_creator_name");
            sbMstQuery.AppendFormat(" from {0} as s", "sale_m");
            sbMstQuery.Append(" inner join employees as e1 on s.data_updater=e1.code");
            sbMstQuery.Append(" inner join employees as e2 on s.data_creator=e2.code");
            sbMstQuery.AppendFormat(" where s.midx = {0}", MasterIndex);

            string Query = sbMstQuery.ToString();

            // The previous master table is disposed and the row reference dropped before
            // reloading, so no row from the last sale is reused.
            if (m_dtTableMst != null)
            {
                m_dtRowMst = null;
                m_dtTableMst.Dispose();
            }
            m_dtTableMst = GVar.Db.GetDataTable(Query, true, false);
            // Clear removes any rows the query returned, so the new row from GetNewRow is the only
            // row in the table.
            m_dtTableMst.Clear();

            m_dtRowMst = m_dbMst.GetNewRow(m_dtTableMst);

            // 멤버 싸그리 초기화.

            m_dtRowMst["dealdate"] = DateTime.Now;

            // mCCode is copied at this point. AssignMasterData assigns it again at save time.
            m_dtRowMst["ccode"] = mCCode;

            m_dtRowMst["ocode"] = GVar.LoginUser.OfficeCode;

            m_dtRowMst["input_type"] = DataInputPath.POS;

            m_dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            m_dtRowMst["data_creator_name"] = GVar.LoginUser.UserName;
            m_dtRowMst["data_updater"] = GVar.LoginUser.UserCode;
            m_dtRowMst["data_updater_name"] = GVar.LoginUser.UserName;

          
            // AcceptChanges puts the new row in the Unchanged state, so these initial values
            // become its baseline before AssignMasterData edits it.
            m_dtRowMst.AcceptChanges();
        }

        private void NewDetail()
        {
            // Loads the detail lines for MasterIndex, with product, employee and storehouse
            // columns joined in, keys the table on seq and binds it to the grid.
            StringBuilder sbQuery2 = new StringBuilder();

            sbQuery2.Clear();
            sbQuery2.Append("select a.*");
            sbQuery2.Append(", p.code1 AS pcode1, p.packqty");
            sbQuery2.Append(", e.name AS charge_name");
            sbQuery2.Append(", s.name AS sname");
            sbQuery2.Append(", p.pce_bcode1");
            sbQuery2.Append(", p.code2");
            sbQuery2.Append(", p.set_yn");
            // With the bundle add-on, five empty text columns are added for promotion bookkeeping.
            // The bundle and gift code reads and writes them, so they must exist whenever
            // AddonBundleDisCount is on.
            if (GVar.ConfigDB.AddonBundleDisCount)
            {
                sbQuery2.Append(", '' as bundle");
                sbQuery2.Append(", '' as bigo");
                sbQuery2.Append(", '' as bundle_midx");
                sbQuery2.Append(", '' as bundle_total");
                sbQuery2.Append(", '' as bundle_seq");
            }
            sbQuery2.Append(", p.user_define1, p.user_define2, p.user_define3, p.user_define4, p.user_define5, p.user_define6, p.user_define7, p.user_define8, p.user_define9, p.user_define10");
            sbQuery2.Append(", p.color_name");
            sbQuery2.Append(", p.remarks as prod_remarks ");
            sbQuery2.Append(", p.unit as punit ");
            sbQuery2.AppendFormat(" from {0} as a", "sale_d");
            sbQuery2.Append(" inner join product_m as p on a.pcode=p.code");
            sbQuery2.Append(" inner join employees as e on a.charge_code=e.code");
            sbQuery2.Append(" inner join storehouses as s on a.scode=s.code");
            // The lines are ordered by seq, so list positions follow entry order until
            // BundleGridSort re-sorts the grid.
            sbQuery2.AppendFormat(" where a.midx = {0}", MasterIndex);
            sbQuery2.Append(" order by a.seq");

            string Query1 = sbQuery2.ToString();

            if (m_dtTableDet != null)
            {
                m_dtTableDet.Dispose();
            }

            m_dtTableDet = GVar.Db.GetDataTable(Query1, true, false);
            // seq becomes the primary key, so rows can be looked up by seq through Rows.Find.
            GVar.Db.CreateTablePrimaryKey(m_dtTableDet, "seq");
            // The grid shows m_dtTableDet directly, so every change to the table appears on screen
            // without a separate refresh.
            dataGrid.ItemsSource = m_dtTableDet;

            // Setting "0" means DC per line. Both branches hide the dc column from view and from
            // the column chooser, and only m_DcFieldUse differs between them.
            if (GVar.ConfigDB.GetValue("일괄DC적용방식", "0").ToString() == "0") //행 DC .
            {
                m_DcFieldUse = true;
                dataGrid.Columns.GetColumnByFieldName("dc").Visible = false;
                dataGrid.Columns.GetColumnByFieldName("dc").ShowInColumnChooser = false;
            }
            else
            {
                m_DcFieldUse = false;
                dataGrid.Columns.GetColumnByFieldName("dc").Visible = false;
                dataGrid.Columns.GetColumnByFieldName("dc").ShowInColumnChooser = false;
            }
        }
        #endregion

      

        // POS 화면 상품 추가 관련
        #region POS 화면 상품 추가 관련
        private void dataGrid_Scroll(object sender, System.Windows.Controls.Primitives.ScrollEventArgs e)
        {
        }

        private void txtInput_KeyDown(object sender, KeyEventArgs e)
        {
            // Return finishes an entry and starts the product lookup. Marking the key handled
            // stops it from going any further.
            if (e.Key == Key.Return)
            {
                Input_Enter();
                e.Handled = true;
            }
        }

        private void Input_Enter()
        {
            InputProd();

            // The first time the basket becomes non-empty, the pay button starts blinking.
            // mIsFirst keeps later scans from restarting UITimer.
            if (mIsFirst && m_dtTableDet.Rows.Count > 0)
            {
                mIsFirst = false;
                UITimer.Start();
            }
        }

        private void InputProd()
        {
            // Turns the text in txtInput into basket lines. Two settings pick one of four search
            // windows: regular or informal search, each in a normal or quick form. All of them get
            // the same parameters built from the base customer, the storehouse and the current
            // time. Each returned product then either adds its quantity to a matching line or
            // becomes a new line priced by InputProduct.
            bool useQuick = false;
            bool useLimit = false;
            // useQuick is true unless the old-search-window setting is on. A new GUID for each
            // call ties the quick window's call string to this lookup.
            if (!bool.Parse(GVar.ConfigPC.GetValue("(구)상품검색창사용", "False")))
            {
                useQuick = true;
                m_sProdUuid = Guid.NewGuid().ToString();
            }
            else
            {
                useQuick = false;
            }

            //상품검색창에서 선택된 상품의 행 index를 저장해서 중복 row가 생길경우 수량 +
            int iListIndex = -1;
            //상품검색창에서  수량 가져올 변수
            double dFindQty;

            bool bQuickFind = false;
            // When 상품검색창약식호출 is off, the regular ProductFindWindow variants are used. Otherwise
            // the ProductInformalFindWindow variants are used.
            if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                if (!useQuick)
                {
                    ProductFindWindow.Params _Params = new ProductFindWindow.Params(txtInput.Text);

                    _Params.Ocode = GVar.LoginUser.OfficeCode;
                    _Params.IsAllowMultiSelect = true;
                    _Params.IsAllowProdAddNew = false;
                    _Params.IsPosYn = true;
                    if (GVar.ConfigDB.AddonProductSet)
                    {
                        // IsProdSetMulti is true when the setting to enter sets by set name is
                        // off. Because the value is compared as text, a missing setting reads as
                        // "False".
                        _Params.IsProdSetMulti = GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_세트명으로기입", false.ToString()) == false.ToString();
                    }
                    if (GVar.ConfigDB.AddonAllalor) { _Params.IsAllalorProdSerch = true; }
                    _Params.Ccode = mCCode;
                    _Params.BizMode = BizMode.SALE;
                    _Params.DealDate = DateTime.Now;
                    _Params.FindText = txtInput.Text;
                    _Params.IsGetByBarCode = true;
                    _Params.IsPosInput = true;
                    _Params.Scode = mSCode;
                    // The box is cleared only after FindText has copied its text, so the next scan
                    // starts empty even when the search window is cancelled.
                    txtInput.Text = "";

                    IFindBox _FindObj = new ProductTable.DataFind();
                      m_prodFindedTable = TableBase.ShowMuitiFindWindow(_FindObj, _Params, Window.GetWindow(this));
                }
                else
                {
                    ProductFindWindow_Quick.Params _Params = new ProductFindWindow_Quick.Params(txtInput.Text);
                    _Params.Ocode = GVar.LoginUser.OfficeCode;
                    _Params.IsAllowMultiSelect = true;
                    _Params.IsAllowProdAddNew = false;
                    _Params.IsPosYn = true;
                    if (GVar.ConfigDB.AddonProductSet)
                    {
                        _Params.IsProdSetMulti = GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_세트명으로기입", false.ToString()) == false.ToString();
                    }
                    if (GVar.ConfigDB.AddonAllalor) { _Params.IsAllalorProdSerch = true; }
                    _Params.Ccode = mCCode;
                    _Params.BizMode = BizMode.SALE;
                    _Params.DealDate = DateTime.Now;
                    // The quick window also receives a pipe-separated call string made of a fixed
                    // prefix, the typed text and the GUID created above.
                    _Params.sCallType = "7|0|" + txtInput.Text.ToString() + "|" + m_sProdUuid;
                    _Params.FindText = txtInput.Text;
                    _Params.IsGetByBarCode = true;
                    _Params.IsPosInput = true;
                    _Params.Scode = mSCode;
                    txtInput.Text = "";

                    IFindBox _FindObj = new ProductTable.DataFind();
                    // The quick window is owned by the main window rather than by this window.
                    m_prodFindedTable = TableBase.ShowMuitiFindWindow_Quick(_FindObj, _Params, Window.GetWindow(((J3Main.MainWindow)App.Current.MainWindow)), out useLimit);
                }

            }
            else
            {
                if (!useQuick)
                {
                    ProductInformalFindWindow.Params _Params = new ProductInformalFindWindow.Params(txtInput.Text);

                    _Params.Ocode = GVar.LoginUser.OfficeCode;
                    _Params.IsAllowMultiSelect = true;
                    _Params.IsAllowProdAddNew = false;
                    _Params.IsPosYn = true;
                    if (GVar.ConfigDB.AddonProductSet)
                    {
                        _Params.IsProdSetMulti = GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_세트명으로기입", false.ToString()) == false.ToString();
                    }
                    if (GVar.ConfigDB.AddonAllalor) { _Params.IsAllalorProdSerch = true; }
                    _Params.Ccode = mCCode;
                    _Params.BizMode = BizMode.SALE;
                    _Params.DealDate = DateTime.Now;
                    _Params.FindText = txtInput.Text;
                    _Params.IsGetByBarCode = true;
                    _Params.IsPosInput = true;
                    _Params.Scode = mSCode;
                    txtInput.Text = "";


                    IFindBox _FindObj = new ProductTable.DataFind();
                    m_prodFindedTable = TableBase.ShowMuitiFindWindow(_FindObj, _Params, Window.GetWindow(this));
                }
                else
                {
                    ProductInformalFindWindow_Quick.Params _Params = new ProductInformalFindWindow_Quick.Params(txtInput.Text);
                    _Params.Ocode = GVar.LoginUser.OfficeCode;
                    _Params.IsAllowMultiSelect = true;
                    _Params.IsAllowProdAddNew = false;
                    _Params.IsPosYn = true;
                    if (GVar.ConfigDB.AddonProductSet)
                    {
                        _Params.IsProdSetMulti = GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_세트명으로기입", false.ToString()) == false.ToString();
                    }
                    if (GVar.ConfigDB.AddonAllalor) { _Params.IsAllalorProdSerch = true; }
                    _Params.Ccode = mCCode;
                    _Params.BizMode = BizMode.SALE;
                    _Params.DealDate = DateTime.Now;
                    _Params.sCallType = "7|0|" + txtInput.Text.ToString() + "|" + m_sProdUuid;
                    _Params.FindText = txtInput.Text;
                    _Params.IsGetByBarCode = true;
                    _Params.IsPosInput = true;
                    _Params.Scode = mSCode;
                    txtInput.Text = "";


                    IFindBox _FindObj = new ProductTable.DataFind();
                    m_prodFindedTable = TableBase.ShowMuitiFindWindow_Quick(_FindObj, _Params, Window.GetWindow(((J3Main.MainWindow)App.Current.MainWindow)), out useLimit);
                }
            }


            // Both flags are reset before the results are processed, whatever they were set to
            // above.
            bInsertTable = false;

            bQuickFind = false;
            //_ProdFindRow 는 product_m 의 테이블 구조.
            //상품검색창에서 넘어온 리턴값이 리스트 형태이다. 
            //해당 값이 있으면 돌면서 row추가.
            if (m_prodFindedTable != null)
            {
                // A null result, such as a cancelled search, adds nothing. Each returned row
                // starts from quantity 1 and no matching line.
                for (int i = 0; i < m_prodFindedTable.Rows.Count; i++)
                {
                    iListIndex = -1;
                    dFindQty = 1;

                    // The match is looked up in m_dtTableDet, and the result is a table position,
                    // not a grid row handle.
                    iListIndex = ProdFindRow(m_prodFindedTable.Rows[i]);


                    //DataGrid에 추가
                    //중복례코드
                    if (iListIndex != -1)
                    {

                        //상품검색창에서 넘어온 상품 그리드에서 포커스 설정//
                        SetFocusRow(iListIndex);

                        // The quantity comes from the search window's "qty" column and is added on
                        // top of the existing line. 0 adds nothing; a negative value can lower the
                        // line.
                        dFindQty = Convert.ToDouble(m_prodFindedTable.Rows[i]["qty"]);//상품검색창에서 수량 구하기
                        //강제로 수량만큼 입력
                        AddQty(dFindQty);
                    }
                    else	//중복은 아니니까 신규 Row추가
                    {
                        AddNewRow();
                        // The grid moves to its last row, and the selection is set to the new
                        // line. The focused row handle then goes to InputProduct, which uses it as
                        // a table position.
                        dataview.MoveLastRow();
                        // The new row is the last row of m_dtTableDet, so its list index is
                        // Rows.Count - 1. InputProduct below is handed the focused row handle,
                        // which is assumed to match that list index.
                        dataGrid.SelectedItem = dataGrid.GetRowByListIndex(m_dtTableDet.Rows.Count - 1);

                        bool _bLastProduct = false;
                        // Only the last product returned triggers a totals refresh, so a
                        // multi-select adds all its lines before the labels change. A last product
                        // that matched an existing line is refreshed inside AddQty instead.
                        if (i == m_prodFindedTable.Rows.Count - 1)
                        {
                            _bLastProduct = true;
                        }
                        InputProduct(dataGrid.View.FocusedRowHandle, m_prodFindedTable.Rows[i], true, false, "", _bLastProduct, i);
                        if (_bLastProduct)
                        {
                            AddSumGridSale();
                        }
                    }
                }
            }
            
        }

        private void txtInput_PreviewKeyDown(object sender, KeyEventArgs e)
        {

        }


        private void txtInput_TextChanged(object sender, TextChangedEventArgs e)
        {
            
        }

        private void txtInput_GotFocus(object sender, RoutedEventArgs e)
        {
            SetIMEMode();
        }

        void SetIMEMode()
        {
            // Setting 0 forces alphanumeric input and setting 1 native input. The default "2" and
            // any other number leave the IME as it is, and a non-numeric value makes int.Parse
            // throw.
            switch (int.Parse(GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_상품검색란기본값설정", "2")))
            {
                case 0:
                    InputMethod.Current.ImeConversionMode = ImeConversionModeValues.Alphanumeric;
                    break;
                case 1:
                    InputMethod.Current.ImeConversionMode = ImeConversionModeValues.Native;
                    break;
            }


        }
        #endregion


        // 개별상품추가 관련 메서드
        #region 개별상품추가 관련 메서드
        // 새 Row 생성 
        private DataRow AddNewRow()
        {
            // GetNewRow supplies a row with the table's defaults. The remaining fields come from
            // the sale index, which is -1 until InsertMaster replaces it, the login user and the
            // storehouse.
            DataRow _drNew = m_dbDet.GetNewRow(m_dtTableDet);

            _drNew["midx"] = MasterIndex;

            DataRow[] _drTemp = m_dtTableDet.Select("", "seq desc");

            // The new line starts at quantity 1. InputProduct then overwrites it with the search
            // window's quantity.
            _drNew["qty"] = 1;

            // seq is the highest existing seq plus one. On an empty detail table _drTemp has no
            // element, so this line needs at least one row to be present already.
            _drNew["seq"] = (int)_drTemp[0]["seq"] + 1;
            _drNew["charge_code"] = GVar.LoginUser.UserCode;
            _drNew["charge_name"] = GVar.LoginUser.UserName;

            _drNew["input_type"] = DataInputPath.POS;
            _drNew["data_creator"] = GVar.LoginUser.UserCode;
            _drNew["data_updater"] = GVar.LoginUser.UserCode;

            _drNew["scode"] = mSCode;
            return _drNew;
        }

        //상품 검색창에서 선택된  상품에 포커스 설정
        private void SetFocusRow(int _listIndex)
        {
            // The table position is converted to a grid row handle, so focus lands on the right
            // line even after the grid has been sorted. The selection is cleared first, so only
            // this line stays selected.
            dataGrid.SelectedItem = dataGrid.GetRowByListIndex(_listIndex);

            int rowHandle1 = dataGrid.GetRowHandleByListIndex(_listIndex);
            dataGrid.UnselectAll();
            dataGrid.View.MoveFocusedRow(rowHandle1);
            dataGrid.SelectItem(rowHandle1);
        }

        // 그리드 수량 증감
        private void AddQty(double _qty)
        {
            // With an empty basket there is no focused line to change, so a message is shown and
            // nothing else happens.
            if (m_dtTableDet == null || m_dtTableDet.Rows.Count == 0)
            {
                MessageBox.Show(Properties.Resources.Str06959);
                txtInput.Text = "";
                txtInput.Focus();
                return;
            }

            // The focused grid row is converted back to its table position, because sorting can
            // make grid handles and table positions differ.
            var handle = dataGrid.View.FocusedRowHandle;
            var listIdx = dataGrid.GetListIndexByRowHandle(handle);
            DataRow _drCurRow = m_dtTableDet.Rows[listIdx];

            // A change that would take the line below zero is ignored silently. Going down to
            // exactly zero is allowed, and the bundle branch below then deletes the line.
            if ((double)_drCurRow["qty"] + _qty < 0)
            {
                txtInput.Text = "";
                txtInput.Focus();
                return;
            }

            if (GVar.ConfigDB.AddonToolSmart && GVar.Auth.PosLimitFuntion && (double)_drCurRow["qty"] + _qty < 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str03672, GMod.GetApplicationProductName());
                return;
            }

            // pcode 1 marks a generated discount line. While it carries a bundle_midx its quantity
            // cannot be edited by hand.
            if (GVar.ConfigDB.AddonBundleDisCount && _drCurRow["pcode"].ToString() == "1" && _drCurRow["bundle_midx"].ToString() != "")
            {
                MsgBox.ShowError("할인내역은 수정할 수 없습니다.", "");
                return;
            }


            // This snapshots the totals before the change. AddSumGridSale compares against the
            // snapshot and only redraws the labels when something differs.
            Setm_total();

            // The qty column is read back as double here, so it must be a double column. An int
            // column would make this cast throw.
            _drCurRow["qty"] = (double)_drCurRow["qty"] + _qty;
            // packqty must be an int column, since the unboxing cast throws for any other type.
            int nPackQty = (int)_drCurRow["packqty"];

            double boxQty, pceQty;
            // This splits the quantity into boxes and pieces using packqty. Example: qty 25 with
            // packqty 12 goes to GMod.CalculateQtyToBox, and the results are stored in box_qty and
            // pce_qty.
            GMod.CalculateQtyToBox((double)_drCurRow["qty"], nPackQty, out boxQty, out pceQty);

            _drCurRow["box_qty"] = boxQty;
            _drCurRow["pce_qty"] = pceQty;

            // Re-prices the line for its new quantity. The price kind is left as it is, because
            // the column name passed is "qty".
            CellValueChanged_QtyOrPrice(_drCurRow, "qty");

            // AcceptChanges only commits the edit in memory. Nothing is written to the database
            // here.
            m_dtTableDet.AcceptChanges();

            AddSumGridSale();

            // The input box is cleared and refocused before any promotion handling, so scanning
            // can go on even if a promotion step shows a message.
            txtInput.Text = "";
            txtInput.Focus();

            if (GVar.ConfigDB.AddonBundleDisCount)
            {
                string _checkBonusBundle = "";
                if (_qty > 0)
                {
                    // Only an increase looks up the current promotion for the product. A decrease
                    // reuses the promotion type already recorded on the row.
                    _checkBonusBundle = CheckBonusBundle((int)_drCurRow["pcode"]);
                }
                else
                {
                    _checkBonusBundle = _drCurRow["bundle"].ToString();
                }


                // A line that is not part of a bundle and has dropped to zero or below is removed.
                // If the sale is already saved (MasterIndex != -1) the database row goes too;
                // otherwise only the grid row does.
                if (_drCurRow["bundle_midx"].ToString() == ""
                    && GMod.ConvertToInt(_drCurRow["qty"]) <= 0)
                {
                    int cnt = 0;
                    if (MasterIndex != -1)
                    {
                        cnt = DeleteDetailPer();
                        if (cnt > 0)
                        {
                            FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false);
                        }
                    }
                    else
                    {
                        DeleteDetailPerView();
                    }
                }
                else if (_checkBonusBundle == "G")
                {
                    DcEvent_Gift(_drCurRow, _qty);
                }
                else if (_checkBonusBundle == "B")
                {
                    DcEvent_Bundle((int)_drCurRow["pcode"]);
                }
            }
        }

        private void Setm_total()
        {
            string[] columnName = { "sum_sup", "sum_vat", "sum_dc", "sum_tot", "sum_qty" };
            // The array is recreated with 5 slots, matching the five sums. AddSumGridSale indexes
            // m_total 0 to 4 against this layout.
            m_total = new double[columnName.Length];

            // An empty basket leaves every slot at 0. Each summed column needs a number in at
            // least one row, since a DBNull result cannot be cast to double.
            if (m_dtTableDet.Rows.Count > 0)
            {
                m_total[0] = (double)(m_dtTableDet.Compute("SUM(sup_amt)", string.Empty));
                m_total[1] = (double)(m_dtTableDet.Compute("SUM(vat)", string.Empty));
                m_total[2] = (double)(m_dtTableDet.Compute("SUM(dc)", string.Empty));
                m_total[3] = (double)(m_dtTableDet.Compute("SUM(tot_amt)", string.Empty));
                m_total[4] = (double)(m_dtTableDet.Compute("SUM(qty)", string.Empty));
            }
        }


        /// <summary>
        /// 수량변경 코드
        /// </summary>
        /// <param name="_dtRow"></param>
        /// <param name="_columnName"></param>
        /// <param name="_bNoDCYn"></param>
        /// <returns></returns>
        private bool CellValueChanged_QtyOrPrice(DataRow _dtRow, string _columnName, bool _bNoDCYn = false)
        {
            // Recomputes sup_amt, vat, dc and tot_amt of one line from its qty and price, using
            // the customer's VAT type. When the price column changed, it also works out the price
            // kind again and records it with ProductTable.inputPriceType. _bNoDCYn skips the
            // discount lookup altogether. The method returns true every time.
            int CCode = mCCode;
            int PCode = (int)_dtRow["pcode"];

            double Qty = (double)_dtRow["qty"];
            double Price = (double)_dtRow["price"];
            // total is left unrounded here. The discounted branch below rounds qty × price to
            // OptAmtDecNum decimals before splitting it.
            double total = Qty * Price;

            TaxType taxType = (TaxType)Convert.ToSByte(_dtRow["tax_type"]);
            TaxCalculateType vatType = (TaxCalculateType)Convert.ToInt32(m_dtRowCust["vattype"]);
            double SupAmt, Vat, TotAmt;

            // This first computes amounts from qty × price with no discount. They stay in use when
            // no discount applies or when the customer is excluded from discounts.
            FnPrice.GetAmtVatTot(total, taxType, vatType, out SupAmt, out Vat, out TotAmt);

            bool isSpecialPrice = false;
            bool bIsMulti = false;
            bool bIsEvent = false;
            // Price-kind lookups only run when the price column itself changed. A quantity change
            // keeps the row's existing price type.
            if (_columnName == "price")
            {
                // 특별단가 체크..
                double dSPrice = FnPrice.GetSpecialPrice(GVar.Db, PCode, CCode, BizMode.SALE, DateTime.Now);
                // A price equal to the customer's special price counts as special, and
                // GetAllDiscount receives this flag.
                isSpecialPrice = (Price == dSPrice);
                string SQL = "";

                // 주문 모드일시 품목에 등록된 판매단가
                // 판매 모드일시 품목에 등록된 출고 단가
                SQL += "SELECT p.buyprice, p.saleprice, p.baseprice FROM product_d AS p";
                SQL += " WHERE";
                SQL += string.Format(" p.pcode = {0} AND p.ocode = {1}", PCode, GVar.LoginUser.OfficeCode);

                DataTable cPrice = GVar.Db.GetDataTable(SQL, true, false);

                double dBaseBuyPrice = 0;
                double dBaseSalePrice = 0;
                double dBasePrice = 0;
                // A null result keeps all three base prices at 0. Any non-null result needs at
                // least one row.
                if (cPrice != null)
                {
                    dBaseBuyPrice = double.Parse(cPrice.Rows[0]["buyprice"].ToString());

                    dBaseSalePrice = double.Parse(cPrice.Rows[0]["saleprice"].ToString());

                    dBasePrice = double.Parse(cPrice.Rows[0]["baseprice"].ToString());
                }

                // The returned price is not used. The call matters for the kind it leaves in
                // FnPrice.LastPriceKind, which the next two lines read.
                FnPrice.GetCustPrice(GVar.Db, PCode, CCode, BizMode.SALE, GVar.LoginUser.OfficeCode, DateTime.Now, Convert.ToInt32(m_dtRowCust["price_no"].ToString()), dBaseBuyPrice, dBaseSalePrice, dBasePrice);
                bIsMulti = FnPrice.LastPriceKind == FnPrice.PriceKind.MULTI;
                bIsEvent = FnPrice.LastPriceKind == FnPrice.PriceKind.EVENT;
            }

            double dDCRateUnitSupamt = 0;

            if (!_bNoDCYn)
            {
                bool IsExcludeSpecialCust;
                double dDCRateUnit = FnPrice.GetAllDiscount(GVar.Db, BizMode.SALE, DateTime.Now, CCode, PCode, Convert.ToDouble(m_dtRowCust["dcrate"].ToString()), Qty, Price, isSpecialPrice, TotAmt, false, out IsExcludeSpecialCust);

                // For a customer excluded from special discounts, only the price type is recorded,
                // and the undiscounted amounts from above are stored with dc 0.
                if (IsExcludeSpecialCust)
                {
                    if (_columnName == "price")
                    {
                        if (isSpecialPrice)
                        {
                            ProductTable.inputPriceType(_dtRow, 2, "");
                        }
                        else if (bIsMulti)
                        {
                            if (GVar.ConfigDB.g_iMPriceSelection == 1)
                            {
                                // Multi-price selection mode 1 records the global multi price
                                // number. Any other mode records the customer's own price number.
                                ProductTable.inputPriceType(_dtRow, 3, "", GVar.ConfigDB.g_iMultiPriceNo);
                            }
                            else
                            {
                                ProductTable.inputPriceType(_dtRow, 3, "", Convert.ToInt32(m_dtRowCust["price_no"].ToString()));
                            }

                        }
                        else if (bIsEvent)
                        {
                            ProductTable.inputPriceType(_dtRow, 4, "");
                        }
                        else
                        {
                            ProductTable.inputPriceType(_dtRow, 1, "");
                        }
                    }
                }
                else
                {
                    // The value returned by GetAllDiscount is treated as the discount amount and
                    // passed into the VAT split. The amounts are recomputed only when it is
                    // non-zero.
                    dDCRateUnitSupamt = dDCRateUnit;

                    if (dDCRateUnitSupamt != 0)
                    {
                        FnPrice.GetAmtVatTot(Math.Round((Qty * Price), GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero),
                                    taxType, vatType, out SupAmt, out Vat, out TotAmt, dDCRateUnitSupamt);
                    }
                }
            }

            _dtRow["sup_amt"] = SupAmt;
            _dtRow["vat"] = Vat;
            // dc is written even when it is 0, so a line that lost its discount also clears its
            // old dc value.
            _dtRow["dc"] = dDCRateUnitSupamt;
            // Only tot_amt is rounded to whole units. sup_amt and vat are stored as computed, so
            // they need not add up exactly to tot_amt.
            _dtRow["tot_amt"] = Math.Round(TotAmt, 0);

            return true;
        }


        //합계 업데이트영역
        private void AddSumGridSale()
        {
            // Sums the five detail columns and compares them with the m_total snapshot. Labels and
            // cached totals are rewritten only when at least one sum differs.
            string[] columnName = { "sum_sup", "sum_vat", "sum_dc", "sum_tot", "sum_qty" };
            double[] columnValue = new double[columnName.Length];
            string Criteria = string.Empty;
            // With no rows, every sum stays 0, and the comparison below decides what happens.
            if (m_dtTableDet.Rows.Count > 0)
            {
                columnValue[0] = (double)(m_dtTableDet.Compute("SUM(sup_amt)", string.Empty));
                columnValue[1] = (double)(m_dtTableDet.Compute("SUM(vat)", string.Empty));
                columnValue[2] = (double)(m_dtTableDet.Compute("SUM(dc)", string.Empty));
                columnValue[3] = (double)(m_dtTableDet.Compute("SUM(tot_amt)", Criteria));
                columnValue[4] = (double)(m_dtTableDet.Compute("SUM(qty)", string.Empty));
                // A basket whose quantities sum to zero clears the snapshot, so the check below
                // sees a difference and the labels get refreshed.
                if (GMod.ConvertToDouble(columnValue[4]) == 0)
                {
                    Array.Clear(m_total, 0, m_total.Length);
                }

            }

            double[] diffValue = new double[columnName.Length];
            bool bChanged = false;
            // Any single difference among the five sums, including quantity alone, counts as a
            // change.
            for (int i = 0; i < columnName.Length; i++)
            {
                diffValue[i] = columnValue[i] - m_total[i];
                if (diffValue[i] != 0)
                {
                    bChanged = true;
                }
            }
            // When nothing changed since the snapshot, the labels are left alone. The one
            // exception is an empty or zero-quantity basket, which forces the labels and cached
            // totals back to 0.
            if (!bChanged)
            {
                // An unchanged but empty basket still forces the labels and cached totals to 0, so
                // leftovers from the previous sale cannot remain on screen.
                if (m_dtTableDet.Rows.Count == 0 || GMod.ConvertToDouble(columnValue[4]) == 0)
                {
                    lbTotal.Content = String.Format("{0:#,##0.#####} 원", 0);

                    lbDC.Content = String.Format("{0:#,##0.#####} 원", 0);

                    lbTotalOrig.Content = String.Format("{0:#,##0.#####} 원", 0);

                    m_dTotalQty = 0;
                    m_dTotalPrice = 0;
                    m_dTotalVat = 0;
                }
                return;
            }

            // The top label shows goods before discount (total plus dc), and the bottom label
            // shows the net amount. Example: tot_amt 9,000 with dc 1,000 shows 10,000, 1,000 and
            // 9,000.
            lbTotal.Content = String.Format("{0:#,##0.#####} 원", (columnValue[3] + columnValue[2]));

            lbDC.Content = String.Format("{0:#,##0.#####} 원", columnValue[2]);

            lbTotalOrig.Content = String.Format("{0:#,##0.#####} 원", columnValue[3]);

            // These cached totals are what AssignData_Card, CRCard_Validate and PrintRcpt use
            // later. The labels and these fields must be updated together.
            m_dTotalQty = columnValue[4];
            m_dTotalPrice = columnValue[3];
            m_dTotalVat = columnValue[1];

        }



        private bool InputProduct(int _listindex, DataRow _prodFindedRow, bool _isActiveEditor, bool _bBalanceUse = false, string _sTxtInput = "", bool _bLastProduct = true, int _iProdNo = 0)
        {

            // Fills the line at _listindex from one search-result product. The price comes from
            // GetCustPrice for this customer, the price type from the kind of price found, the VAT
            // split from GetAmtVatTot and the discount from GetAllDiscount, followed by the
            // product's descriptive columns. The line is validated but not saved, promotions are
            // applied, and focus returns to the line. The method returns true every time.
            DataRow _drCurRow = m_dtTableDet.Rows[_listindex];

            int iOcode = GVar.LoginUser.OfficeCode;
            int iCcode = mCCode;
            // price_no is unboxed as int, so the customer's price number column must be an int.
            int iPriceNo = (int)m_dtRowCust["price_no"];

            int iPCode = (int)_prodFindedRow["code"];
            double dQty = Convert.ToDouble(_prodFindedRow["qty"]);
            // A search result with quantity 0 is added as one item.
            if (dQty == 0)
            {
                dQty = 1;
            }
            int iPackQty = (int)_prodFindedRow["packqty"];
            double dBox;
            double dPcs;
            GMod.CalculateQtyToBox(dQty, iPackQty, out dBox, out dPcs);

            //두번째 행 이후 부터는 No check.
            if (!m_isRefreshEmptyChecker)
            {
                // EmptyChecker.Check runs once per window instance. The flag is only reset in
                // Window_Loaded, so later baskets in the same session skip it.
                FnPrice.EmptyChecker.Check();
                m_isRefreshEmptyChecker = true;
            }

            //특별단가 확인
            double dPrice = FnPrice.GetCustPrice(
                GVar.Db,
                iPCode,
                iCcode,
                BizMode.SALE,
                iOcode,
                DateTime.Now,
                iPriceNo,
                (double)_prodFindedRow["buyprice"],
                (double)_prodFindedRow["saleprice"],
                (double)_prodFindedRow["baseprice"]);

            // LastPriceKind is a static left behind by the GetCustPrice call just above. It must
            // be read right after that call, before any other pricing call overwrites it.
            bool bIsSpecialPrice = (FnPrice.LastPriceKind == FnPrice.PriceKind.SPECIAL);
            bool bIsMulti = FnPrice.LastPriceKind == FnPrice.PriceKind.MULTI;
            bool bIsEvent = FnPrice.LastPriceKind == FnPrice.PriceKind.EVENT;

            if (bIsSpecialPrice)
            {
                ProductTable.inputPriceType(_drCurRow, 2, "");
            }
            else if (bIsMulti)
            {
                if (GVar.ConfigDB.g_iMPriceSelection == 1)
                {
                    ProductTable.inputPriceType(_drCurRow, 3, "", GVar.ConfigDB.g_iMultiPriceNo);
                }
                else
                {
                    ProductTable.inputPriceType(_drCurRow, 3, "", iPriceNo);
                }
            }
            else if (bIsEvent)
            {
                ProductTable.inputPriceType(_drCurRow, 4, "");
            }
            else
            {
                ProductTable.inputPriceType(_drCurRow, 1, "");
            }

            //부가세 처리
            TaxType taxType = (TaxType)Convert.ToSByte(_prodFindedRow["tax_yn"]);
            // vattype comes from the customer, so every line in the basket uses the same VAT
            // calculation type.
            TaxCalculateType vatType = (TaxCalculateType)Convert.ToInt32(m_dtRowCust["vattype"]);
            double SupAmt, Vat, TotAmt;

            // The gross amount is rounded to OptAmtDecNum places, with halves rounded away from
            // zero, before the VAT split. Example with 0 places: 3 × 0.5 = 1.5 becomes 2, while 2
            // × 1,250.5 = 2,501 stays 2,501.
            FnPrice.GetAmtVatTot(Math.Round((dQty * dPrice), GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero),
                    taxType, vatType, out SupAmt, out Vat, out TotAmt);
            //DC처리

            double dDCRateUnitSupamt = 0;
            bool IsExcludeSpecialCust;
            double dDCRateUnit = FnPrice.GetAllDiscount(GVar.Db, BizMode.SALE, DateTime.Now, iCcode, iPCode, Convert.ToDouble(m_dtRowCust["dcrate"].ToString()), dQty, dPrice, bIsSpecialPrice, TotAmt, false, out IsExcludeSpecialCust);

            // For an excluded customer, the value returned by GetAllDiscount is used as the unit
            // price instead of a discount, and the line's dc stays 0.
            if (IsExcludeSpecialCust)
            {
                dPrice = dDCRateUnit;
                FnPrice.GetAmtVatTot(Math.Round((dQty * dPrice), GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero),
                    taxType, vatType, out SupAmt, out Vat, out TotAmt);
                //수량 단가 모두 false.
                ProductTable.inputPriceType(_drCurRow, 5, "");
            }
            else
            {
                dDCRateUnitSupamt = dDCRateUnit;

                // A zero discount keeps the amounts computed above, which saves a second VAT
                // split.
                if (dDCRateUnitSupamt != 0)
                {
                    FnPrice.GetAmtVatTot(Math.Round((dQty * dPrice), GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero),
                                taxType, vatType, out SupAmt, out Vat, out TotAmt, dDCRateUnitSupamt);
                }
            }

            // The descriptive product columns are copied as they are. The search window's code,
            // code1 and name become pcode, pcode1 and pname on the line.
            _drCurRow["pce_bcode1"] = _prodFindedRow["pce_bcode1"];

            _drCurRow["pcode"] = iPCode;
            _drCurRow["pcode1"] = _prodFindedRow["code1"];
            _drCurRow["code2"] = _prodFindedRow["code2"];
            _drCurRow["pname"] = _prodFindedRow["name"];
            _drCurRow["pnorm"] = _prodFindedRow["norm"];
            _drCurRow["set_yn"] = _prodFindedRow["set_yn"];

            // A normally taxed product sold to a zero-rated customer is stored as zero-tax on the
            // line.
            if (vatType == TaxCalculateType.ZERO_TAX && taxType == TaxType.NORMAL_TAX)
            {
                _drCurRow["tax_type"] = TaxType.ZERO_TAX;
            }
            else
            {
                _drCurRow["tax_type"] = _prodFindedRow["tax_yn"];

            }
            // box_qty and pce_qty come from the split of dQty worked out earlier, so they match
            // the quantity stored on the next lines.
            _drCurRow["packqty"] = iPackQty;
            _drCurRow["box_qty"] = dBox;
            _drCurRow["pce_qty"] = dPcs;
            _drCurRow["qty"] = dQty;
            _drCurRow["price"] = dPrice;
            _drCurRow["sup_amt"] = SupAmt;
            _drCurRow["vat"] = Vat;
            _drCurRow["dc"] = dDCRateUnitSupamt;
            _drCurRow["tot_amt"] = TotAmt;
            // The ten user-defined product fields are copied one to one, so the grid can show them
            // without joining product_m again.
            _drCurRow["user_define1"] = _prodFindedRow["user_define1"];
            _drCurRow["user_define2"] = _prodFindedRow["user_define2"];
            _drCurRow["user_define3"] = _prodFindedRow["user_define3"];
            _drCurRow["user_define4"] = _prodFindedRow["user_define4"];
            _drCurRow["user_define5"] = _prodFindedRow["user_define5"];
            _drCurRow["user_define6"] = _prodFindedRow["user_define6"];
            _drCurRow["user_define7"] = _prodFindedRow["user_define7"];
            _drCurRow["user_define8"] = _prodFindedRow["user_define8"];
            _drCurRow["user_define9"] = _prodFindedRow["user_define9"];
            _drCurRow["user_define10"] = _prodFindedRow["user_define10"];
            _drCurRow["prod_remarks"] = _prodFindedRow["remarks"];
            _drCurRow["color_name"] = _prodFindedRow["color_name"];
            _drCurRow["punit"] = _prodFindedRow["unit"];

            if (m_dtRowMst != null)
            {
                if (_drCurRow.Table.Columns.Contains("cost_self"))
                {
                    // Cost is filled only when the detail table has a cost_self column. InsertData
                    // reads it again for every line just before saving.
                    _drCurRow["cost_self"] = m_dbDet.selectBuyprice(int.Parse(_drCurRow["pcode"].ToString()), int.Parse(m_dtRowMst["ocode"].ToString()));
                }
            }



            // This only validates the row; nothing is written to the database at this point. The
            // sale is saved later in InsertData.
            InsertDetail(_drCurRow);

            // 묶음 적용 여부 체크하기
            if (GVar.ConfigDB.AddonBundleDisCount)
            {
                // The promotion check runs only after all the line's fields are set, because the
                // bundle and gift handlers read pcode, qty and price from it.
                string _checkBonusBundle = CheckBonusBundle((int)_drCurRow["pcode"]);

                if (_checkBonusBundle == "B")
                {
                    DcEvent_Bundle(iPCode);
                }
                else if (_checkBonusBundle == "G")
                {
                    DcEvent_Gift(_drCurRow, iPCode);
                }
            }
            // Focus moves back to this line, because the bundle or gift handling above may have
            // re-sorted the grid and added discount rows.
            SetFocusRow(_listindex);

            return true;
        }

        private bool InsertDetail(DataRow _dRow)
        {
            // Validates one line as a new record and shows the table object's message, or a
            // generic one when that message is empty. It returns false after the message and
            // writes nothing to the database.
            if (!m_dbDet.IsValidInput(SaveMode.ADDNEW, _dRow))
            {
                if (m_dbDet.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(m_dbDet.LastInvalidErrMessage);
                    return false;
                }
                else
                {
                    MessageBox.Show(Properties.Resources.Str03985);
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        private int ProdFindRow(DataRow _ProdFindRowT, bool _bScaleBarcode = false)
        {
            // Scans the basket in table order for a line matching a search result. It returns that
            // line's table position, not a grid handle, or -1 when no line matches.
            int iListIndex = -1;

            for (int u = 0; u < m_dtTableDet.Rows.Count; u++)
            {
                DataRow dr = m_dtTableDet.Rows[u];

                // Two lines count as duplicates only when both the product code and the name
                // match. The first match wins.
                if ((_ProdFindRowT["code"].ToString() == dr["pcode"].ToString())
                    && (_ProdFindRowT["name"].ToString() == dr["pname"].ToString()))
                {
                    iListIndex = u;

                    break;
                }
            }

            return iListIndex;
        }

        private void btnPaymentDialog_Click(object sender, MouseButtonEventArgs e)
        {
            // Moves from scanning to the confirmation screen. It stops the blinking, plays the
            // prompt asking the customer to check the quantities and amounts, caches the totals
            // and shows screen 3. Unlike AddSumGridSale, it writes the cached totals without
            // comparing them, so the payment always uses the table's current sums.
            UITimer.Stop();

            string[] columnName = { "sum_sup", "sum_vat", "sum_dc", "sum_tot", "sum_qty" };
            double[] columnValue = new double[columnName.Length];
            string Criteria = string.Empty;
            if (m_dtTableDet.Rows.Count > 0)
            {
                // Pressing pay with an empty basket does nothing, and the blinking stops all the
                // same because UITimer was stopped above.
                SpeakAsync_New("등록된상품의수량과금액을확인해주세요");
                columnValue[0] = (double)(m_dtTableDet.Compute("SUM(sup_amt)", string.Empty));
                columnValue[1] = (double)(m_dtTableDet.Compute("SUM(vat)", string.Empty));
                columnValue[2] = (double)(m_dtTableDet.Compute("SUM(dc)", string.Empty));
                columnValue[3] = (double)(m_dtTableDet.Compute("SUM(tot_amt)", Criteria));
                columnValue[4] = (double)(m_dtTableDet.Compute("SUM(qty)", string.Empty));

                if (GMod.ConvertToDouble(columnValue[4]) == 0)
                {
                    Array.Clear(m_total, 0, m_total.Length);
                }

                // These cached totals are what AssignData_Card, CRCard_Validate, PrintRcpt and
                // btn_pay_ok_Click read next.
                m_dTotalVat = columnValue[1];
                m_dTotalPrice = columnValue[3];
                m_dTotalQty = columnValue[4];

                UpdateScreen(3);

                lb_payment_qty.Content = String.Format("{0:#,##0.#####} 개", columnValue[4]);

                lb_payment_total.Content = String.Format("{0:#,##0.#####} 원", columnValue[3]);

                // The focus timer is stopped so it does not pull focus back to the barcode box
                // while the confirmation screen is shown.
                focusTimer.Stop();
                txtInput.Focusable = false;
            }
        }
        #endregion
        #region DB Save
        /// <summary>
        /// 결제영역
        /// </summary>
        private void StartReceive()
        {
            // InsertData saves the sale master and details before the card is charged. If the card
            // step fails, the saved rows are deleted again below.
            if (InsertData())
            {
                // IsValid_Main_Card builds the receive row from the cached totals and validates
                // it. On failure the method returns without contacting the card terminal.
                if (!IsValid_Main_Card()) //카드자료유효성검토.
                    return;

                //소득공제 방법선택을 나중에 체크한다면 필요.
                m_dtTable.Rows[0]["approvaltype"] = 4;
                // The approval type is fixed on the receive row before the row goes to the
                // terminal dialog.
                m_dtTable.Rows[0].AcceptChanges();

                int iRet;

                PosVanCommonWindow.VanRequestType vanType = PosVanCommonWindow.VanRequestType.CARD_APP;
                
                // The prompt telling the customer to keep the card inserted plays just before the
                // modal terminal dialog opens.
                SpeakAsync_New("결제중입니다카드를제거하지마세요");
                if (!VanCommunication(PosCashPayWindow.CashPayType.CARD, vanType))
                {
                    // With the monitoring setting at its default "1", the monitoring session is
                    // also ended when the approval fails.
                    if (GVar.ConfigDB.GetValue("POS모니터링수집", "1") == "1")
                    {
                        ModPosProc.Proc_End();
                    }

                    // Rollback after a failed or cancelled approval. The detail rows are deleted,
                    // and the master row is removed only when at least one detail row was deleted.
                    if (MasterIndex != -1)
                    {
                        int nRowCnt = DeleteDetailTotal_New(false);
                        if (nRowCnt > 0)
                        {
                            m_dbMst.DeleteEmptyMaster(MasterIndex);
                        }
                    }
                    return;
                }

                // The issuer name and approval number come from the terminal's output row.
                // GetCardCode then looks up the card record by that issuer name.
                m_dtTable.Rows[0]["submemo"] = ModVan.m_dbRowVanOut["memcom"];

                m_dtTable.Rows[0]["remarks"] = ModVan.m_dbRowVanOut["agreeno"];
                m_dtTable.Rows[0].AcceptChanges();

                iRet = GetCardCode();
                // -1 means the card record could neither be found nor created. In that case the
                // fee and settlement date are not set.
                if (iRet != -1)
                {
                    m_dtTable.Rows[0]["card_code"] = iRet;
                    m_dtTable.Rows[0]["fee"] = m_dCharge;
                    m_dtTable.Rows[0]["expiredate"] = m_sPayDate;
                    m_dtTable.Rows[0].AcceptChanges();
                }


                // Only a stored receive row leads to the success prompt, the result screen, the
                // float message and the receipt.
                if (PayCard())
                {
                    SpeakAsync_New("결제가완료되었습니다카드를제거해주세요감사합니다고객님놓고가신물건이없는지확인해주세요교환환불은영수증결제카드지참후7일이내에가능합니다");
                    UpdateScreen(5);
                    //최종 계산 내역 재계산

                    string[] columnName = { "sum_sup", "sum_vat", "sum_dc", "sum_tot", "sum_qty" };
                    double[] columnValue = new double[columnName.Length];
                    string Criteria = string.Empty;


                    // The result panel is filled from fresh sums of the detail table rather than
                    // from the cached totals.
                    if (m_dtTableDet.Rows.Count > 0)
                    {
                        columnValue[0] = (double)(m_dtTableDet.Compute("SUM(sup_amt)", string.Empty));
                        columnValue[1] = (double)(m_dtTableDet.Compute("SUM(vat)", string.Empty));
                        columnValue[2] = (double)(m_dtTableDet.Compute("SUM(dc)", string.Empty));
                        columnValue[3] = (double)(m_dtTableDet.Compute("SUM(tot_amt)", Criteria));
                        columnValue[4] = (double)(m_dtTableDet.Compute("SUM(qty)", string.Empty));

                        if (GMod.ConvertToDouble(columnValue[4]) == 0)
                        {
                            Array.Clear(m_total, 0, m_total.Length);
                        }

                        lb_result_qty.Content = String.Format("{0:#,##0.#####}", columnValue[4]);

                        lb_result_total.Content = String.Format("{0:#,##0.#####}", columnValue[3]);

                        lb_result_dc.Content = String.Format("{0:#,##0.#####}", columnValue[2]);

                        // The "합계" label shows total minus dc, while lb_result_total shows the
                        // total itself.
                        lb_result_totalOrig.Content = String.Format("{0:#,##0.#####}", columnValue[3] - columnValue[2]);
                    }

                    // The approval message appears before the receipt question, so the customer
                    // sees the approval number while deciding.
                    ShowFloatMsg();

                    // When the prompt setting is on, the customer is asked whether to print;
                    // otherwise the receipt always prints.
                    if (Boolean.Parse(GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_카드영수증출력여부", false.ToString())))
                    {
                        if (MsgBox.ShowYesNo(Properties.Resources.Str10142,"",false) == MessageBoxResult.Yes)
                        {
                            PrintRcpt(1);
                        }
                    }
                    else
                    {
                        PrintRcpt(1);
                    }
                    
                    // After 12 one-second ticks FinishCount resets the screen back to the start.
                    FinishTimer.Start();
                }
            }
        }


        /// <summary>
        /// POS 화면의 정보 DB저장
        /// </summary>
        /// <returns></returns>
        private bool InsertData()
        {
            // The master is saved first, because InsertMaster sets MasterIndex and copies it into
            // each detail row's midx before the details are saved.
            if (!InsertMaster())// 마스터 저장
            {
                return false;
            }

            progWin = new ProgressDialog();  //윈도우 외관은 임시 폼이므로, 다국어지원 불필요.
            // The dialog's range is the number of lines, and m_dbDet_DataEvent advances it as the
            // rows are saved.
            progWin.Show(this, Properties.Resources.Str06953, m_dtTableDet.Rows.Count);

            if (m_dtTableDet.Columns.Contains("cost_self"))
            {
                foreach (DataRow dr in m_dtTableDet.Rows)
                {
                    // The office's buy price is read again for every line just before saving, so
                    // each stored line carries the current cost.
                    dr["cost_self"] = m_dbDet.selectBuyprice(int.Parse(dr["pcode"].ToString()), int.Parse(m_dtRowMst["ocode"].ToString()));
                }
            }

            // When the detail insert fails, the dialog is closed and false is returned, so
            // the caller does not go on to the card payment.
            if (!InsertTable(m_dtTableDet))
            {
                progWin.Close();
                // A failed detail save also removes the master row just written.
                m_dbMst.DeleteEmptyMaster(MasterIndex);
                return false;
            }
            progWin.Close();

            return true;
        }


        /// <summary>
        /// POS화면 데이터 DB 저장.
        /// </summary>
        /// <returns></returns>
        private bool InsertMaster()
        {
            // AssignMasterData returns true every time, so this branch is never the cause of a
            // false result.
            if (!AssignMasterData())
            {
                return false;
            }

            // Validation runs on the master row before any insert, and it shows the table object's
            // message or a generic one when it fails.
            if (!m_dbMst.IsValidInput(SaveMode.ADDNEW, m_dtRowMst))
            {
                if (m_dbMst.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(m_dbMst.LastInvalidErrMessage);
                }
                else
                {
                    MessageBox.Show(Properties.Resources.Str03985);
                }
                return false;
            }

            if (!(m_dbMst.InsertRow(m_dtRowMst, true)))
            {
                return false;
            }
            // MasterKey Value
            MasterIndex = (int)m_dtRowMst["midx"];
            // ADD
            for (int i = 0; i < m_dtTableDet.Rows.Count; i++)
            {
                // Each detail row gets the new master key, so InsertTable stores them under this
                // sale.
                m_dtTableDet.Rows[i]["midx"] = MasterIndex;
            }

            return true;
        }

        private bool AssignMasterData()
        {
            // For these two database users the deal date is stored as a "yyyy-MM-dd" string with
            // no time. Everyone else gets DateTime.Now with the time.
            if (GVar.Db.DbUser.Equals("shopdb01") || GVar.Db.DbUser.Equals("shopdb02"))
            {
                string str = DateTime.Now.ToString("yyyy-MM-dd");
                TableBase.ChangedAssign(m_dtRowMst, "dealdate", str);

            }
            else
            {
                TableBase.ChangedAssign(m_dtRowMst, "dealdate", DateTime.Now);
            }

            // The customer is assigned again from mCCode at save time, next to the refreshed deal
            // date.
            TableBase.ChangedAssign(m_dtRowMst, "ccode", mCCode);
            return true;
        }

        private bool InsertTable(DataTable _dt)
        {
            // Every line is validated before any is inserted, so one invalid line stops the save
            // with nothing written.
            foreach (DataRow dr in _dt.Rows)
            {
                if (!m_dbDet.IsValidInput(SaveMode.ADDNEW, dr))
                {
                    if (m_dbDet.LastInvalidErrMessage != string.Empty)
                    {
                        MessageBox.Show(m_dbDet.LastInvalidErrMessage);
                        return false;
                    }
                    else
                    {
                        MessageBox.Show(Properties.Resources.Str03985);
                        return false;
                    }
                }
            }

            // The DataEvent handler drives the progress dialog while the table object inserts the
            // rows.
            m_dbDet.DataEvent += new EventHandler<SaleDetTable.DataRowEvent>(m_dbDet_DataEvent);
            if (!(m_dbDet.InsertTable(_dt, m_dtRowMst, true)))
            {
                return false;
            }

            return true;
        }

        private void m_dbDet_DataEvent(object sender, SaleDetTable.DataRowEvent e)
        {
            // Advances the progress dialog once for each event the detail table object raises.
            progWin.Increase();
        }

        /// <summary>
        /// 입력취소
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_pay_back_Click(object sender, MouseButtonEventArgs e)
        {
            // Returns from the confirmation screen to scanning and restores what
            // btnPaymentDialog_Click stopped: blinking when items exist, the input box's
            // focusability and the focus timer.
            UpdateScreen(2);
            if (m_dtTableDet.Rows.Count > 0)
            {
                UITimer.Start();
            }
            txtInput.Focusable = true;
            txtInput.Focus();
            focusTimer.Start();
        }
        #endregion
        #region 우측 하단 버튼

        //수량 + /-
        private void ButtonPlus_Click(object sender, RoutedEventArgs e)
        {
            // Both buttons change the focused line by one unit through AddQty, which also
            // re-prices it, refreshes the totals and re-applies promotions.
            AddQty(1.0);
        }

        private void ButtonMinus_Click(object sender, RoutedEventArgs e)
        {
            AddQty(-1.0);
        }

        //행 삭제
        private void ButtonDelRow_Click(object sender, RoutedEventArgs e)
        {
            // With an empty basket the button only resets the input box.
            if (m_dtTableDet == null || m_dtTableDet.Rows.Count == 0)
            {
                txtInput.Text = "";
                txtInput.Focus();
                return;
            }

            // Generated discount lines, with pcode 1 and a bundle_midx, cannot be deleted by hand.
            if (GVar.ConfigDB.AddonBundleDisCount)
            {
                var curRow = dataGrid.GetRow(dataGrid.View.FocusedRowHandle) as DataRowView;
                if (curRow["pcode"].ToString() == "1" && curRow["bundle_midx"].ToString() != "")
                {
                    MsgBox.ShowError("할인내역은 삭제할 수 없습니다.", "");
                    return;
                }
            }

            // A confirmation is asked unless POS_삭제시묻지않기 is "True". Answering No keeps the line.
            if (GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_삭제시묻지않기", false.ToString()) == false.ToString() &&

                MsgBox.ShowYesNo(this, Properties.Resources.Str06960, Properties.Resources.Str04968) == MessageBoxResult.No)
            {
                txtInput.Text = "";
                txtInput.Focus();
                return;
            }

            // The focused line is removed through DeleteDetailPerView, which also refreshes the
            // totals.
            DeleteDetailPerView();
            txtInput.Text = "";
            txtInput.Focus();
        }

        private void DeleteDetailPerView()
        {
            var iRow = dataGrid.GetRow(dataGrid.View.FocusedRowHandle) as DataRowView;
            // The focused grid row is matched to its table row by the KeyField2 value before it is
            // removed.
            GVar.Db.DataRowDelete(m_dtTableDet, iRow[m_dbDet.KeyField2].ToString());

            AddSumGridSale();
        }


        //위, 아래
        private void MoveRowFocuse(bool _bUp)
        {
            if (m_dtTableDet == null || m_dtTableDet.Rows.Count == 0)
            {
                txtInput.Text = "";
                txtInput.Focus();
                return;
            }

            // The focused handle is treated as a table position here. Moving up stops at 0, and
            // moving down stops at the last line.
            int iSelectedRow = dataGrid.View.FocusedRowHandle;

            if (_bUp)
            {
                if (iSelectedRow > 0)
                {
                    iSelectedRow--;
                }
            }
            else
            {
                if (iSelectedRow != m_dtTableDet.Rows.Count - 1)
                {
                    iSelectedRow++;
                }
            }

            // Focus and selection are set together, so the line that +, − and delete act on is the
            // one highlighted.
            dataGrid.View.FocusedRowHandle = iSelectedRow;
            dataGrid.SelectedItem = dataGrid.GetRowByListIndex(iSelectedRow);

            txtInput.Text = "";
            txtInput.Focus();
        }

        private void ButtonUP_Click(object sender, RoutedEventArgs e)
        {
            MoveRowFocuse(true);
        }

        private void ButtonDown_Click(object sender, RoutedEventArgs e)
        {
            MoveRowFocuse(false);
        }
        #endregion

        #region section 4 - VAN
        private bool IsValid_Main_Card()
        {
            // LoadSaleData must run first, because it creates the receive table and table object
            // that the next two steps fill and validate.
            LoadSaleData();
            if (!AssignData_Card())
            {
                return false;
            }

            if (!IsValid_Card())
            {
                return false;
            }
            return true;
        }

        private void LoadSaleData()
        {
            // The query filters on nidx = -1, so it returns only the column layout of a receive
            // row. This includes the computed oldtot and oldpoint columns and the constant vat and
            // allot columns that AssignData_Card fills.
            string sQuery =
            " select "
            + " m.nidx, m.dealdate, "
            // 본사, 거래처
            + " m.ocode, m.ccode, c.comp_alias, c.comp_name, "
            // 금액정보
            + " m.amount, m.total, m.dc, m.dealtype, "
            // 추가정보
            + " m.fee, m.subcode, m.submemo, "
            + " m.expiredate, m.charge_code, "
            + " e3.name as charge_name, m.remarks, "
            // 연결자료, 입력자료
            + " m.dealidx, m.input_type, "
            // 특수코드
            + " m.billnote_code, bi.code as billnote_name, "
            + " m.card_code, cc.name as card_name, "
            + " m.bankbook_code, bb.name as bank_name, "
            //적립금, 사용적립금
            + " m.`savepoint`, "
            + " m.usepoint, "

            // 자동계산 컬럼
            + " m.amount + m.dc + m.usepoint as oldtot, "
            + " m.usepoint - m.`savepoint` as oldpoint, "

            // 선수금/계약관련 정보
            + " m.gcode, ct.const_name as const_name, "
            + " m.accountbook_code, "

            // 기본자료
            + " m.data_creator, e2.name as data_creator_name, "
            + " m.data_updater, e3.name as data_updater_name, "
            + " m.data_updated, m.data_created, "

            //미수금잔액.
            + " c.cur_arrear - c.cur_recvbl as cur_arrear, "
            + " c.cur_recvbl - c.cur_arrear  as cur_recvbl, "
            + " m.ret_pair_nidx, m.approvaltype, "
            + " 0 as vat, "
            + " '00' as allot, m.changemoney , m.userstype "

            + " from receive as m "
            + " inner join customers as c on m.ccode = c.code "
            + " left join employees as e1 on m.data_updater = e1.code "
            + " left join employees as e2 on m.data_creator = e2.code "
            + " left join employees as e3 on m.charge_code = e3.code "
            + " LEFT JOIN billnote as bi ON m.billnote_code = bi.code "
            + " LEFT JOIN credit_card as cc on m.card_code = cc.nidx "
            + " LEFT JOIN bankbook as bb on m.bankbook_code = bb.nidx "
            + " LEFT JOIN constrt as ct ON m.gcode = ct.code "
            + " where m.nidx = -1 ";


            m_dtTable = GVar.Db.GetDataTable(sQuery, true, false);
            // A new table object is created for each payment attempt. GetNewRow then adds the one
            // row the later steps use as Rows[0].
            m_dbObject = new RecvPayTable(GVar.Db);

            // 새 레코드를 받아와서 키를 주지 않으면 기본값이 안생기기에 그대로 유지
            m_dbObject.GetNewRow(m_dtTable);
        }

        private bool AssignData_Card()
        {
            // amount, total and cur_recvbl all take the cached basket total, while dc, points and
            // change are 0. dealidx links the payment to the saved sale, and allot carries the
            // instalment choice. These values come from m_dTotalPrice, m_dTotalVat and m_sAllot,
            // so the totals must have been refreshed for this basket.
            DataRow _dRow = m_dtTable.Rows[0];

            TableBase.ChangedAssign(_dRow, "ccode", mCCode);
            TableBase.ChangedAssign(_dRow, "cur_recvbl", m_dTotalPrice);

            TableBase.ChangedAssign(_dRow, "ocode", GVar.LoginUser.OfficeCode);
            // The receive date is stored as "yyyy-MM-dd" text without a time.
            string str = DateTime.Now.ToString("yyyy-MM-dd");
            TableBase.ChangedAssign(_dRow, "dealdate", str);
            TableBase.ChangedAssign(_dRow, "gcode", 0);
            TableBase.ChangedAssign(_dRow, "dealtype", "1");
            TableBase.ChangedAssign(_dRow, "amount", m_dTotalPrice);
            TableBase.ChangedAssign(_dRow, "dc", 0);
            TableBase.ChangedAssign(_dRow, "savepoint", 0);
            TableBase.ChangedAssign(_dRow, "usepoint", 0);
            TableBase.ChangedAssign(_dRow, "changemoney", 0);
            TableBase.ChangedAssign(_dRow, "total", m_dTotalPrice);
            TableBase.ChangedAssign(_dRow, "charge_code", 0);
            TableBase.ChangedAssign(_dRow, "dealidx", MasterIndex);
            TableBase.ChangedAssign(_dRow, "vat", m_dTotalVat);
            TableBase.ChangedAssign(_dRow, "allot", m_sAllot);

            TableBase.ChangedAssign(_dRow, "input_type", DataInputPath.POS);

            // The method returns true every time, so validation failures only come from
            // IsValid_Card.
            return true;
        }

        private bool IsValid_Card()
        {
            // A failed check shows the table object's message when it has one. Focus then moves to
            // the control bound to the failing field, if one exists and can take focus.
            if (!(m_dbObject.IsValidInput(SaveMode.ADDNEW, m_dtTable.Rows[0])))
            {
                if (m_dbObject.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(m_dbObject.LastInvalidErrMessage);
                }

                Control _ctrl = J3Main.Modules.ControlsUtil.GetControlByFieldName(m_dbObject.LastInvalidErrField, this);

                if (_ctrl != null && _ctrl.Focusable)
                {
                    _ctrl.Focus();
                }
                return false;
            }
            return true;
        }


        private bool VanCommunication(PosCashPayWindow.CashPayType _PayType, PosVanCommonWindow.VanRequestType _VanType, string _kakaoBarCode = "")
        {
            double noTaxPrice = 0;

            foreach(DataRow dr in m_dtTableDet.Rows)
            {
                // Lines whose VAT is 0 count as tax-free. Their totals are summed and handed to
                // the terminal as m_dNoTax. The Replace removes thousands separators in case a
                // value was formatted.
                if(Convert.ToDouble(dr["vat"].ToString().Replace(",","")) == 0)
                {
                    noTaxPrice += Convert.ToDouble(dr["tot_amt"].ToString().Replace(",", ""));
                }
            }

            // The terminal dialog is modal and owned by this window. It shares m_dtTable, so
            // anything it writes into the receive row is visible after it closes.
            bool? bDlgRes = new PosVanCommonWindow(_PayType)
            {
                Owner = this,
                m_dtTable = m_dtTable,
                m_bMisuSave = false,
                ResultMasterIdx = MasterIndex,
                m_iCcode = mCCode,
                m_VanType = _VanType,
                m_dNoTax = noTaxPrice,
                m_sKakaoBarcode = _kakaoBarCode,
                m_isSelfPos = true,
                m_iSelfPosType = 6
            }.ShowDialog();

            // A dialog closed without a result (null) counts as failure, the same as false.
            if (bDlgRes == null || bDlgRes == false)
                return false;
            return true;
        }

        /// <summary>
        /// 카드코드
        /// </summary>
        /// <returns></returns>
        private int GetCardCode()
        {
            // Finds the credit_card record for the issuer name the terminal returned, creating it
            // when it does not exist. It then loads that record's fee and settlement date into
            // m_dCharge and m_sPayDate, and returns the record's nidx or -1.
            string sQuery = string.Empty;
            int Result;
            DataTable _dtTemp = null;
            DataTable _dtCardTemp = null;
            double _dFee = 2;
            int _iSetday = 3;
            Result = -1;

            // 기존에 등록된 카드명일경우 해당 카드명에 대한 카드코드를 부여해준다.
            // 카드명이 존재하지 않을경우 카드명을 자동등록
            sQuery = " select a.nidx from credit_card as a ";
            sQuery += " where ";
            // Backslashes and quotes are doubled so the issuer name can be embedded inside the SQL
            // string literal.
            sQuery += " a.name = '" + m_dtTable.Rows[0]["submemo"].ToString().Replace("\\", "\\\\").Replace("'", "''") + "'";
            sQuery += " and a.biztype = 1 ";
            sQuery += " and a.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            // The lookup is narrowed to biztype 1 and the login office. The new record below is
            // also created with biztype 1.
            _dtCardTemp = GVar.Db.GetDataTable(sQuery, true, false);

            if (_dtCardTemp != null && _dtCardTemp.Rows.Count > 0)
            {
                Result = (int)_dtCardTemp.Rows[0]["nidx"];
            }

            // An issuer not seen before is registered automatically with a 2% fee and settlement 3
            // days later.
            if (Result == -1)
            {
                // 기존에 없는 카드명이므로 신규 생성
                CreditCardTable _dbObject = new CreditCardTable(GVar.Db);
                sQuery = "select * from credit_card where nidx = -1";
                _dtTemp = GVar.Db.GetDataTable(sQuery, true, false);
                _dbObject.GetNewRow(_dtTemp);

                _dtTemp.Rows[0]["biztype"] = 1;
                _dtTemp.Rows[0]["name"] = m_dtTable.Rows[0]["submemo"].ToString();
                _dtTemp.Rows[0]["fee"] = _dFee;
                _dtTemp.Rows[0]["setday"] = _iSetday;
                _dtTemp.Rows[0]["data_creator"] = GVar.LoginUser.UserCode;
                _dtTemp.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;


                // If the insert fails, Result stays -1, and StartReceive then leaves card_code,
                // fee and expiredate unset.
                if (!_dbObject.InsertRow(_dtTemp.Rows[0], true))
                {
                    Result = -1;
                }
                else
                {
                    Result = int.Parse(_dtTemp.Rows[0]["nidx"].ToString());
                }
            }
            // This runs for every result, including -1. For -1, or an unknown code, the fee
            // becomes 0 and the pay date empty.
            CRCard_Validate(Result.ToString());

            return Result;
        }

        // 신용카드 선택 Validation
        private void CRCard_Validate(string _code)
        {
            string sQuery;
            double _dFee = 0;
            int iSetday;
            double totalD = 0;

            double _charge = 0;
            totalD = m_dTotalPrice; //총금액


            // An empty code becomes -1, which matches no card and so clears the fee and the date.
            if (_code == "")
            {
                _code = "-1";
            }

            sQuery = " SELECT a.fee, a.setday, CONCAT('(',a.fee,'%)') as fee_name, concat('(',a.setday,'일후)') as setday_name, ";
            sQuery += " date_add(sysdate(),interval a.setday day) as paydate FROM credit_card as a";
            // int.Parse turns the code into an integer before it is placed in the SQL text.
            sQuery = sQuery + " WHERE a.nidx = " + int.Parse(_code).ToString();

            DataTable _dtTemp = GVar.Db.GetDataTable(sQuery, true, false);
            if (_dtTemp.Rows.Count > 0)
            {
                DataRow _drTemp = _dtTemp.Rows[0];

                _dFee = double.Parse((_drTemp["fee"]).ToString());
                iSetday = int.Parse((_drTemp["setday"]).ToString());

                // The fee is a percentage of the sale total. Example: 30,000 at 2 gives 600.
                _charge = totalD* (_dFee / 100);

                m_dCharge = _charge;
                // paydate is worked out by the database as the current time plus setday days, then
                // kept as text.
                m_sPayDate = GMod.ConvertToDateTime(_drTemp["paydate"]).ToString();
            }
            else
            {
                m_dCharge = 0;
                m_sPayDate = "";
            }
        }


        private bool PayCard()
        {

            // DbInsert stores the receive row. On failure, monitoring is closed and a save-failed
            // message is shown.
            if (!DbInsert())
            {
                if (GVar.ConfigDB.GetValue("POS모니터링수집", "1") == "1")
                {
                    ModPosProc.Proc_End();
                }

                MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                return false;
            }

            //거래번호순번
            if (GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_거래번호순번사용", false.ToString()) == true.ToString())
            {

                SaleMstTable Mst = new SaleMstTable(GVar.Db, BizMode.SALE);
                Mst.PosSeqUpdate(MasterIndex);
            }

            if (GVar.ConfigDB.GetValue("POS모니터링수집", "1") == "1")
            {
                // 모니터링 적용
                ModPosProc.Proc_Updatekey(int.Parse(m_dtTable.Rows[0]["nidx"].ToString()), 2);
                ModPosProc.Proc_End();
            }

            // The card receipt layout setting is set to "1" after every card sale. PrintRcpt sets
            // it again after printing.
            GMod.GetUserConfig("PosSetUpWindow", 1).SetValue("POS_영수증양식_CARD", "1");

            return true;
        }


        private bool DbInsert()
        {


            // Creator and updater, with their names, are set just before the insert, so the
            // receive row carries the login user.
            m_dtTable.Rows[0]["data_creator"] = GVar.LoginUser.UserCode;
            m_dtTable.Rows[0]["data_creator_name"] = GVar.LoginUser.UserName;
            m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
            m_dtTable.Rows[0]["data_updater_name"] = GVar.LoginUser.UserName;


            // For a customer with pt_index "2", no points are saved.
            if ((GVar.Db.ExecuteScalar("SELECT pt_index FROM customers WHERE code = " + ((int)m_dtTable.Rows[0]["ccode"]).ToString(), false) == "2"))
            {
                m_dtTable.Rows[0]["savepoint"] = 0;
            }

            //포스 전용 거래처인 경우 적립 금액 입력 안되게 처리
            if (GVar.ConfigDB.GetValue("POS_CCODE_NO_PT", false.ToString()) == true.ToString())
            {
                if (GVar.ConfigDB.GetValue("POS_CCODE_" + GVar.LoginUser.OfficeCode.ToString(), "") == m_dtTable.Rows[0]["ccode"].ToString())
                {
                    m_dtTable.Rows[0]["savepoint"] = 0;
                }
            }
            if (!(m_dbObject.InsertRow_Biz(m_dtTable.Rows[0], true, BizMode.SALE)))
            {
                return false;
            }


            string iDealNum = string.Empty;
            // complexnum is read from the receive row joined to this sale, and when present it is
            // applied to the receive row through UpdateDealNum.
            iDealNum = GVar.Db.ExecuteScalar(" SELECT r.complexnum from receive as r inner join sale_m as s on r.dealidx = s.midx WHERE r.dealidx = " + MasterIndex.ToString(), false);
            // ExecuteScalar is compared with the empty string to mean "no deal number found". The
            // deal number is then copied onto the receipt row.
            if (iDealNum != string.Empty)
            {
                m_dbObject.UpdateDealNum(GVar.Db, m_dtTable.Rows[0], BizMode.SALE, iDealNum);
            }

            return true;
        }


        //승인완료 메시지 추가 
        private void ShowFloatMsg()
        {
            string iSQL = string.Empty;

            string iRemark = string.Empty;

            DataTable _dtTemp = null;
            DataTable _dtTemp2 = null;
            int showTime = 0;

            #region section1 - check message
            // Setting 0 shows no message. Settings 1 to 3 show it for 1 to 3 seconds. Setting 4,
            // and any other value, passes 0 as the show time.
            if (J3Main.Properties.Settings.Default.POS_ReceiptMsg_Type == 0)
                return;
            if (J3Main.Properties.Settings.Default.POS_ReceiptMsg_Type == 1)
                showTime = 1000;
            else if (J3Main.Properties.Settings.Default.POS_ReceiptMsg_Type == 2)
                showTime = 2000;
            else if (J3Main.Properties.Settings.Default.POS_ReceiptMsg_Type == 3)
                showTime = 3000;
            else if (J3Main.Properties.Settings.Default.POS_ReceiptMsg_Type == 4)
                showTime = 0;
            #endregion

            #region section2 - pritn message
            // The message is only built when PosReceiptPrint.m_iCopy is 0.
            if (J3Main.BaseClasses.PosReceiptPrint.m_iCopy == 0)
            {
                // The remark is built from the approval number in the terminal tables and the
                // payment type name from code_dictionary category 6. Each is added only when
                // found, and the success text always ends it.
                int _iMidx = MasterIndex;
                iRemark = string.Empty;
                iSQL = "select a.code, a.sno, a.price, a.vat, a.allot, a.agreeno, b.memno, b.memcom, r.approvaltype  from vanindata as a ";
                iSQL = iSQL + " inner join vanoutdata as b on (a.agreeno = b.agreeno and b.dealidx = " + _iMidx.ToString() + ")";
                iSQL = iSQL + " inner join receive as r on (a.agreeno = r.remarks and r.dealidx = " + _iMidx.ToString() + ")";
                iSQL += " where ";
                iSQL = iSQL + " a.dealidx = " + _iMidx.ToString();
                iSQL += " and a.agreeno <> '' ";
                iSQL += " group by a.code, a.sno, a.price, a.vat, a.allot, a.agreeno, b.memno, b.memcom, r.approvaltype ";
                iSQL += " order by a.code asc ";

                _dtTemp2 = GVar.Db.GetDataTable(iSQL, true, false);



                if (_dtTemp2 != null && _dtTemp2.Rows.Count > 0)
                {
                    iRemark = "승인번호 : " + _dtTemp2.Rows[0]["agreeno"]?.ToString() + "\n";
                }

                iSQL = "SELECT a.dealtype, b.name";
                iSQL += " FROM receive AS a";
                iSQL += " INNER JOIN code_dictionary AS b ON a.dealtype = b.code AND b.cate_code = 6";
                iSQL += " WHERE";
                iSQL = iSQL + " a.dealidx = " + _iMidx.ToString();
                iSQL += " AND a.cancel_flag = 0";

                _dtTemp = GVar.Db.GetDataTable(iSQL, true, false);



                if (_dtTemp != null && _dtTemp.Rows.Count > 0)
                {
                    iRemark = iRemark + "결제방법 : " + _dtTemp.Rows[0]["name"]?.ToString() + "\n";
                }


                iRemark = iRemark + "정상 승인 처리되었습니다.";

                if (iRemark == "")
                {
                    iRemark = "정상 승인 처리되었습니다.";
                }

                // The message is shown over this window's Owner with the display time chosen
                // above.
                FloatMsg.Show(iRemark, Owner, true, showTime);
            }
            #endregion
        }

        private void PrintRcpt(int _itype)
        {
            // The receipt layout number comes from POS_영수증양식, with "1" as default. The print type
            // is fixed at 1.
            int _iRcptType = int.Parse(GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_영수증양식", "1"));
            int _iPrintType = 1;

            // Any VAT in the sale marks the receipt as taxed.
            if (m_dTotalVat != 0)
            {
                // The flag is shared on PosReceiptPrint, so it must be set before PrintRcpt reads
                // it for this sale.
                J3Main.BaseClasses.PosReceiptPrint.m_taxYn = true;
            }
            else
            {
                J3Main.BaseClasses.PosReceiptPrint.m_taxYn = false;
            }

            J3Main.BaseClasses.PosReceiptPrint.PrintRcpt(MasterIndex, 0, this.Owner, _itype, false, _iRcptType, _iPrintType);

            GMod.GetUserConfig("PosSetUpWindow", 1).SetValue("POS_영수증양식_CARD", "1");


        }

        #endregion

        #region EventHandlers
        /// <summary>
        /// 할부거래
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_allot_00_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Each instalment button passes its month count. AllotClick maps it to a code and
            // starts the payment at once.
            AllotClick(0);
        }

        private void btn_allot_02_MouseDown(object sender, MouseButtonEventArgs e)
        {
            AllotClick(2);
        }

        private void btn_allot_03_MouseDown(object sender, MouseButtonEventArgs e)
        {
            AllotClick(3);
        }

        private void btn_allot_05_MouseDown(object sender, MouseButtonEventArgs e)
        {
            AllotClick(5);
        }

        private void btn_allot_06_MouseDown(object sender, MouseButtonEventArgs e)
        {
            AllotClick(6);
        }

        private void btn_allot_10_MouseDown(object sender, MouseButtonEventArgs e)
        {
            AllotClick(10);
        }

        private void btn_allot_12_MouseDown(object sender, MouseButtonEventArgs e)
        {
            AllotClick(12);
        }

        /// <summary>
        /// 상품삭제
        /// </summary>
        /// <returns></returns>
        int DeleteDetailTotal_New(bool _bMsgYn = true, bool _bAutoYn = false)
        {
            // Deletes every detail line of the saved sale in a single call and returns how many
            // were deleted. StartReceive uses that count to decide whether to remove the master.
            // An unsaved sale or an empty basket returns 0 without doing anything.
            if (MasterIndex == -1 || m_dtTableDet.Rows.Count == 0)
            {
                return 0;
            }

            int iCnt;
            string iKeyList = string.Empty;
            // The master table must still hold its row, because Rows[0] is read here.
            int iCustomer = int.Parse(m_dtTableMst.Rows[0]["ccode"].ToString());
            for (iCnt = 0; iCnt < m_dtTableDet.Rows.Count; iCnt++)
            {
                // dataGrid.GetRow is called with a loop counter as its row handle. This assumes
                // handles 0 to n-1 cover every detail row in the grid.
                DataRowView iRow = dataGrid.GetRow(iCnt) as DataRowView;

                if (iKeyList == "")
                {
                    iKeyList = "(" + iRow[m_dbDet.KeyField2].ToString();
                }
                else
                {
                    iKeyList = iKeyList + "," + iRow[m_dbDet.KeyField2].ToString();
                }
            }

            // An empty key list means no rows were found in the grid, so nothing is deleted.
            if (iKeyList == "")
            {
                return 0;
            }
            else
            {
                iKeyList += ")";
            }

            // The wait dialog stays up while the bulk delete runs and closes as soon as it
            // returns. Focus then goes back to this window.
            WaitDialog wd = new WaitDialog(Owner, Properties.Resources.Str06963)
                            ;
            // Key list example: seq values 1, 2 and 5 give "(1,2,5)".
            var ret = m_dbDet.DeleteRow_TotalPos_New(m_dtRowMst, MasterIndex.ToString(), iKeyList, true, _bAutoYn);

            wd.Close();
            this.Focus();

            if (ret > 0)
            {
                // Totals refresh only when something was actually deleted.
                AddSumGridSale();
            }

            return ret;
        }


        string BaseCustSearch()
        {
            // Returns the chosen customer's code as text, or an empty string when the search is
            // cancelled. InitBaseCustomer treats the empty string as no choice.
            string sCcode = "";
            CustomersFindWindow.Params _Params = new CustomersFindWindow.Params(string.Empty);
            _Params.IsAllowAddNew = true;
            _Params.Ocode = GVar.LoginUser.OfficeCode;
            _Params.BizMode = BizMode.SALE;
            _Params.IsAllowAddNew = true;
            DataRow dRow;


            IFindBox iBox = new CustomersTable.DataFind();
            dRow = TableBase.ShowFindWindow(iBox, _Params, Window.GetWindow(this));
            if (dRow != null)
            {
                sCcode = dRow["code"].ToString();

            }
            return sCcode;
        }

        private void btnStart_Click(object sender, MouseButtonEventArgs e)
        {
            // Starts a new basket. mIsFirst lets the first scan start the blinking, screen 2 is
            // the scanning screen, and InitViewFirst clears the previous sale before focus polling
            // resumes.
            mIsFirst = true;
            SpeakAsync_New("상품을스캔하신후상품내려놓는곳에위치시켜주십시오");
            UpdateScreen(2);
            InitViewFirst();

            lbTotal.Content = String.Format("{0:#,##0.#####} 원", 0);

            lbDC.Content = String.Format("{0:#,##0.#####} 원", 0);

            lbTotalOrig.Content = String.Format("{0:#,##0.#####} 원", 0);
            focusTimer.Start();
        }

        private void btnFinish_Click(object sender, RoutedEventArgs e)
        {
            // The count is only reset by InitViewFirst, so taps made during one customer's visit
            // add up.
            ++mCloseCount;
            // Tapping the hidden corner area 6 times closes the kiosk window. InitViewFirst resets
            // the count.
            if (mCloseCount > 5)
            {
                this.Close();
            }
        }
    
        private string CheckBonusBundle(int ipcode)
        {
            // Returns "B" when the product is in a bundle promotion running today, "G" when it is
            // in a gift promotion, and "" when it is in neither.
            string _sResult = "";

            string iSQL = "";

            iSQL = "SELECT * ";
            iSQL += "FROM( ";
            // Bundle rate is the share saved per unit. Example: saleprice 1,000, bundle of 2+1 for
            // 2,000 gives (1,000 − 2,000/3)/1,000 ≈ 0.33.
            iSQL += "SELECT 'B' as etype, a.name, a.start_date, a.end_date, b.pcode, IFNULL((pd.saleprice - (a.price / (a.qty + a.discount_qty))) / pd.saleprice, 0) AS rate ";
            iSQL += "FROM (bundle_discount_m a ";
            iSQL += "INNER JOIN bundle_discount_d b ON a.midx = b.midx) ";
            iSQL += "INNER JOIN product_d AS pd ON b.pcode = pd.pcode ";
            iSQL = iSQL + "WHERE b.pcode = " + ipcode.ToString() + " ";
            iSQL = iSQL + "AND pd.ocode=" + GVar.LoginUser.OfficeCode.ToString() + " ";
            iSQL += "AND ";
            // Both ends of the date range are inclusive and are compared as "yyyy-MM-dd" text.
            iSQL += string.Format("a.start_date <= '{0}' AND a.end_date >= '{1}'", DateTime.Now.ToString("yyyy-MM-dd"), DateTime.Now.ToString("yyyy-MM-dd"));
            iSQL += " UNION ALL ";
            // The gift rate formula reduces to 1/qty. Example: qty 2 gives 0.5.
            iSQL += "SELECT 'G' as etype, a.name, a.start_date, a.end_date, b.pcode, IFNULL(((pd.saleprice * a.qty) - (pd.saleprice * (a.qty - 1))) / (pd.saleprice * a.qty), 0) AS rate ";
            iSQL += "FROM (bonus_event_m a ";
            iSQL += "INNER JOIN bonus_event_d b ON a.midx = b.midx) ";
            iSQL += "INNER JOIN product_d AS pd ON b.pcode = pd.pcode ";
            iSQL = iSQL + "WHERE b.pcode = " + ipcode.ToString() + " ";
            iSQL = iSQL + "AND pd.ocode=" + GVar.LoginUser.OfficeCode.ToString() + " ";
            iSQL += "AND ";
            iSQL += string.Format("a.start_date <= '{0}' AND a.end_date >= '{1}'", DateTime.Now.ToString("yyyy-MM-dd"), DateTime.Now.ToString("yyyy-MM-dd"));
            iSQL += ") AS z ";
            // When a product is in both a bundle and a gift event, the one with the higher rate
            // wins. Only the first row's etype is returned.
            iSQL += "ORDER BY rate desc";


            DataTable _DtBunBal = GVar.Db.GetDataTable(iSQL, true, false);
            string ii = "";

            // GetDataTable is assumed to return a table here, because a null table would throw on
            // Rows.
            if (_DtBunBal.Rows.Count > 0)
            {
                ii = _DtBunBal.Rows[0]["etype"].ToString();
            }
            else
            {
                ii = "";
            }

            return ii;
        }

        private void DcEvent_Bundle(int pcode)
        {
            // Recomputes the bundle discount for the promotion that contains pcode. It gathers the
            // basket lines of every product in that promotion and sums their money and quantities.
            // When a full set is present, it marks the lines as members, then adds, updates or
            // removes the one pcode 1 discount line for the promotion.
            string iSQL = "";

            // The subquery finds the active promotions containing pcode, and the outer query lists
            // all their products. Only the first row's midx, total and price are used later.
            iSQL = " SELECT bm.midx AS midx, bm.qty AS qty, bm.discount_qty AS discount_qty, bm.price, bd1.pcode, bm.name AS NAME, (bm.qty + bm.discount_qty) AS total";
            iSQL += " FROM ((bundle_discount_d AS bd1 ";
            iSQL += " INNER JOIN (";
            iSQL += " SELECT bd.midx FROM bundle_discount_d AS bd ";
            iSQL += " WHERE ";
            iSQL += string.Format("bd.pcode = {0} ", pcode);
            iSQL += ") AS bd2 ON bd1.midx = bd2.midx) ";
            iSQL += "INNER JOIN bundle_discount_m AS bm ON bd1.midx = bm.midx) ";
            iSQL += "where ";
            iSQL += string.Format("bm.start_date <= '{0}' AND bm.end_date >= '{1}'", DateTime.Now.ToString("yyyy-MM-dd"), DateTime.Now.ToString("yyyy-MM-dd"));

            DataTable _DtBunBal = GVar.Db.GetDataTable(iSQL, true, false);

            if (_DtBunBal.Rows.Count == 0)
            {
                return;
            }

            List<string> seqArray = new List<string>();

            // iNeedQty is the bought quantity plus the free quantity. iBonusPrice is the fixed
            // price for that whole set.
            int iNeedQty = GMod.ConvertToInt(_DtBunBal.Rows[0]["total"].ToString());
            decimal iBonusPrice = GMod.ConvertToInt(_DtBunBal.Rows[0]["price"].ToString());

            string sWhere = string.Empty;
            for(int i = 0;i<_DtBunBal.Rows.Count;i++)
            {
                sWhere += _DtBunBal.Rows[i]["pcode"].ToString() + ",";
            }
            // sWhere becomes a comma-separated pcode list for the IN filter. Example: products 11
            // and 12 give "11,12".
            sWhere = sWhere.TrimEnd(',');

            int iBefore = 0;
            int iTotCurQty = 0;
            if (_DtBunBal != null && _DtBunBal.Rows.Count > 0)
            {
                DataRow[] curRows = m_dtTableDet.Select(" pcode IN (" + sWhere + ")");
                // 행(seq)별 수량
                Dictionary<int, int> seqQty = new Dictionary<int, int>();
                foreach (DataRow dRow in curRows)
                {
                    // Despite its name, iTotCurQty accumulates money (qty × price), not a
                    // quantity.
                    iTotCurQty += Convert.ToInt32(dRow["qty"]) * Convert.ToInt32(dRow["price"]);
                    // A zero-quantity line is removed, from the database too when the sale is
                    // already saved, and is left out of the per-seq quantities.
                    if (Convert.ToInt32(dRow["qty"]) == 0)
                    {
                        int cnt = 0;
                        if (MasterIndex != -1)
                        {
                            cnt = DeleteDetailPer();
                            if (cnt > 0)
                            {
                                FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false);
                            }
                        }
                        else
                        {
                            DeleteDetailPerView();
                        }
                    }
                    else
                    {
                        iBefore = Convert.ToInt32(dRow["seq"]);

                        if (seqQty.ContainsKey(iBefore))
                        {
                            seqQty[iBefore] += Convert.ToInt32(dRow["qty"]);
                        }
                        else
                        {
                            seqQty[iBefore] = Convert.ToInt32(dRow["qty"]);
                        }
                    }
                }

                decimal iDcPrice = 0;
                // 전체 갯수
                int iTotalQty = 0;
                // The set check runs inside the loop, so the final iDcPrice reflects the quantity
                // gathered up to the last key.
                foreach (int key in seqQty.Keys)
                {
                    if (seqQty[key] > 0)
                    {
                        iTotalQty += seqQty[key];
                        seqArray.Add(key.ToString());
                    }

                    // The discount covers only units in complete sets: their share of the full
                    // price minus the bundle price per unit times those units. Example: three items
                    // at 1,000 in a 3-for-2,500 set give 3,000 − 3 × 833.33 = 500.
                    if (iTotalQty >= iNeedQty)
                    {
                        // Rounds down to whole sets. Example: 7 items with a set size of 3 give 6.
                        int iSetQty = (iTotalQty / iNeedQty) * iNeedQty;
                        iDcPrice = ((decimal)iTotCurQty * iSetQty / (decimal)iTotalQty) - ((decimal)iSetQty * (iBonusPrice / (decimal)iNeedQty));

                        foreach (DataRow dRow in curRows)
                        {
                            dRow["dc"] = 0;
                            // Member lines go back to full price with dc 0. The whole bundle
                            // discount sits on the separate discount line.
                            dRow["tot_amt"] = GMod.ConvertToInt(dRow["price"]) * GMod.ConvertToInt(dRow["qty"]);
                            dRow["bundle"] = "B";
                            dRow["bundle_midx"] = _DtBunBal.Rows[0]["midx"];
                            dRow["bundle_total"] = iNeedQty;
                            dRow["bundle_seq"] = string.Join(", ", seqArray.ToArray());
                        }
                    }
                }

                DataRow[] drDcRows = m_dtTableDet.Select(string.Format("pcode = 1 AND bundle='B' AND bundle_midx = '{0}'", _DtBunBal.Rows[0]["midx"]));

                bool bExist = false;
                bool bBonusAdd = false;


                // When the set is no longer complete, the existing discount line for this bundle
                // is removed.
                if (iNeedQty > iTotalQty)
                {
                    bBonusAdd = true;
                }
                // bBonusAdd is true when the set is incomplete, and then the first matching
                // discount line is removed.
                if (bBonusAdd && drDcRows.Length > 0)
                {
                    GVar.Db.DataRowDelete(m_dtTableDet, drDcRows[0]["seq"].ToString());
                }
                else
                {
                    foreach (DataRow dr in drDcRows)
                    {
                        bExist = true;
                    }
                    // A complete set either creates the discount line when none exists, or updates
                    // the amount and member list of the existing one.
                    if (iTotalQty >= iNeedQty)
                    {
                        if (!bExist)
                        {
                            // The discount line copies every field from the first detail row, then
                            // overwrites the product, amount and bundle fields. This needs at
                            // least one row in the table.
                            int seq = m_dtTableDet.AsEnumerable().Max(row => row.Field<int>("seq")) + 1;
                            DataRow BonusFindRow = m_dtTableDet.NewRow();
                            BonusFindRow.ItemArray = m_dtTableDet.Rows[0].ItemArray.Clone() as object[];

                            BonusFindRow["pcode"] = "1";
                            BonusFindRow["qty"] = 0;
                            BonusFindRow["seq"] = seq;
                            // midx on the discount line is set to the promotion's midx, not to the
                            // sale's MasterIndex.
                            BonusFindRow["midx"] = _DtBunBal.Rows[0]["midx"];
                            BonusFindRow["pname"] = string.Format("묶음할인[{0}]", _DtBunBal.Rows[0]["name"]);
                            BonusFindRow["tot_amt"] = (iDcPrice) * -1;
                            BonusFindRow["dc"] = iDcPrice;
                            BonusFindRow["sup_amt"] = 0;
                            BonusFindRow["vat"] = 0;
                            BonusFindRow["price"] = 0;
                            BonusFindRow["slip_type"] = 0;
                            BonusFindRow["pcode1"] = "000000";
                            BonusFindRow["pce_bcode1"] = "";
                            BonusFindRow["bigo"] = "";
                            BonusFindRow["bundle"] = "B";
                            BonusFindRow["bundle_midx"] = _DtBunBal.Rows[0]["midx"];
                            BonusFindRow["bundle_total"] = iNeedQty;
                            BonusFindRow["bundle_seq"] = string.Join(", ", seqArray.ToArray());
                            m_dtTableDet.Rows.Add(BonusFindRow);

                            if (MasterIndex != -1)
                            {
                                InsertDetail(BonusFindRow);
                            }
                        }
                        else
                        {
                            DataRow dr = drDcRows[0];
                            dr["tot_amt"] = (iDcPrice) * -1;
                            dr["dc"] = iDcPrice;
                            dr["bundle_seq"] = string.Join(", ", seqArray.ToArray());
                        }
                    }
                }
                // After the changes are accepted, totals refresh and the grid re-sorts, so the
                // discount line sits next to its members.
                m_dtTableDet.AcceptChanges();
                AddSumGridSale();
                BundleGridSort();
            }
        }

        int DeleteDetailPer()
        {
            // Deletes the focused line of a saved sale. It validates the deletion, removes the row
            // in the database, logs it, drops it from m_dtTableDet and then re-checks the bundle
            // for the newly focused line. Returns 1 on success and 0 otherwise.
            if (MasterIndex == -1 || m_dtTableDet.Rows.Count == 0)
            {
                return 0;
            }

            //데이타 삭제

            DataRowView iRow = dataGrid.GetRow(dataGrid.View.FocusedRowHandle) as DataRowView;

            // bundleSeqs starts empty and is not filled anywhere in this method, so the bundle_seq
            // re-pricing block below is skipped.
            String bundleSeqs = "";
            List<DataRow> bundleRows = new List<DataRow>();

            bool bDcEventRun = false;
            bool bBonusBundle = false;

            if (GVar.ConfigDB.AddonBundleDisCount)
            {
                CheckBonusBundle((int)iRow["pcode"]);
            }

            int nRowCnt = 0;

            // IsValidDelete can refuse the deletion. Its message, or a generic one, is shown, and
            // 0 is returned with nothing deleted.
            if (!m_dbDet.IsValidDelete(MasterIndex.ToString(), iRow[m_dbDet.KeyField2].ToString()))
            {

                if (m_dbDet.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(m_dbDet.LastInvalidErrMessage);
                }

                else
                {
                    MessageBox.Show(Properties.Resources.Str03985);
                }

                return nRowCnt;
            }

            // A failed database delete returns 0 with no message and leaves the grid line in
            // place.
            if (!m_dbDet.DeleteRow(MasterIndex.ToString(), iRow[m_dbDet.KeyField2].ToString(), true))
            {
                return nRowCnt;
            }


            nRowCnt++;


            // The deletion is logged while the row is still present in m_dtTableDet, because
            // Rows.Find must still locate it.
            m_dbDet.WriteDeletedLog(m_dtRowMst, m_dtTableDet.Rows.Find(iRow[m_dbDet.KeyField2].ToString()), false, DataInputPath.POS_SELF);

            GVar.Db.DataRowDelete(m_dtTableDet, iRow[m_dbDet.KeyField2].ToString());

            if (GVar.ConfigDB.AddonBundleDisCount)
            {
                List<DataRow> Rows = new List<DataRow>();

                if (!string.IsNullOrEmpty(bundleSeqs))
                {
                    string selectTerms = string.Format("bundle_seq = '{0}'", bundleSeqs);
                    bundleRows = m_dtTableDet.Select(selectTerms).ToList();

                    if (bundleRows != null)
                    {
                        for (int i = 0; i < bundleRows.Count; i++)
                        {
                            if (!string.IsNullOrEmpty(bundleRows[i]["bigo"].ToString()) && !string.IsNullOrEmpty(bundleRows[i]["bundle_midx"].ToString()))
                            {
                                bundleRows[i]["bigo"] = "";
                                bundleRows[i]["bundle"] = "";
                                bundleRows[i]["bundle_midx"] = "";
                                CellValueChanged_QtyOrPrice(bundleRows[i], "qty");
                                CellValueChanged_Amount(bundleRows[i]);
                                UpdateNewDetail(bundleRows[i]);

                                if (MasterIndex != -1)
                                {
                                    string updateQuery = "";
                                    updateQuery = string.Format("UPDATE sale_d AS s SET s.tot_amt = {0} WHERE s.midx = {1} AND s.seq = {2}",
                                        bundleRows[i]["tot_amt"].ToString(), bundleRows[i]["midx"].ToString(), bundleRows[i]["seq"].ToString());

                                    GVar.Db.ExecuteNonQuery(updateQuery);

                                }
                                Rows.Add(bundleRows[i]);
                            }
                            else if (string.IsNullOrEmpty(bundleRows[i]["bigo"].ToString()) && !string.IsNullOrEmpty(bundleRows[i]["bundle_midx"].ToString()))
                            {
                                if (MasterIndex != -1)
                                {
                                    string deleteQuery = "";
                                    deleteQuery = string.Format("DELETE FROM sale_d WHERE midx = {0} AND seq = {1}",
                                       bundleRows[i]["midx"].ToString(), bundleRows[i]["seq"].ToString());

                                    GVar.Db.ExecuteNonQuery(deleteQuery);
                                }

                                m_dtTableDet.Rows.Remove(bundleRows[i]);
                            }



                        }
                    }
                }

                // Totals refresh after the removal and before the bundle is evaluated again.
                AddSumGridSale();
                if (Rows.Count > 0 && !bDcEventRun)
                {
                    for (int i = 0; i < Rows.Count; i++)
                    {
                        if (Rows[i].RowState != DataRowState.Detached)
                        {
                            DcEvent_Bundle((int)Rows[i]["pcode"]);
                        }
                    }
                }
                else
                {
                    if (!bBonusBundle)
                    {
                        // After the deletion, the bundle is re-evaluated for whichever line now
                        // has the focus.
                        var curRow = dataGrid.GetRow(dataGrid.View.FocusedRowHandle) as DataRowView;
                        if (curRow != null)
                        {
                            DcEvent_Bundle((int)curRow.Row["pcode"]);
                        }
                    }
                }
            }
            if (nRowCnt > 0)
            {
                AddSumGridSale();
            }

            return nRowCnt;
        }

        /// <summary>
        /// 공급가와 부가세로 합계금액 재계산
        /// </summary>
        /// <returns></returns>
        private bool CellValueChanged_Amount(DataRow _dtRow)
        {
            // Rebuilds tot_amt from sup_amt and vat. Both must be double columns for these casts.
            double SupAmt = (double)_dtRow["sup_amt"];
            double Vat = (double)_dtRow["vat"];
            // The total is rebuilt from the two parts, with no rounding.
            double TotAmt = SupAmt + Vat;

            _dtRow["tot_amt"] = TotAmt;



            return true;
        }

        private void UpdateNewDetail(DataRow _dtRow, bool _bNoDCYn = false)
        {
            // Re-prices a line the way CellValueChanged_QtyOrPrice does for a price change, with
            // four differences: no price type is recorded, the multi-price flag and the negated
            // m_DcFieldUse go to GetAllDiscount, an excluded customer keeps the undiscounted
            // amounts, and tot_amt is stored unrounded.
            int CCode = mCCode;
            int PCode = (int)_dtRow["pcode"];

            double Qty = (double)_dtRow["qty"];
            double Price = (double)_dtRow["price"];
            double total = Qty * Price;

            TaxType taxType = (TaxType)Convert.ToSByte(_dtRow["tax_type"]);
            TaxCalculateType vatType = (TaxCalculateType)Convert.ToInt32(m_dtRowCust["vattype"]);
            double SupAmt, Vat, TotAmt;

            FnPrice.GetAmtVatTot(total, taxType, vatType, out SupAmt, out Vat, out TotAmt);

            // 특별단가 체크..
            double dSPrice = FnPrice.GetSpecialPrice(GVar.Db, PCode, CCode, BizMode.SALE, DateTime.Now);
            bool isSpecialPrice = (Price == dSPrice);

            string SQL = "";

            // 주문 모드일시 품목에 등록된 판매단가
            // 판매 모드일시 품목에 등록된 출고 단가
            SQL += "SELECT p.buyprice, p.saleprice, p.baseprice FROM product_d AS p";
            SQL += " WHERE";
            SQL += string.Format(" p.pcode = {0} AND p.ocode = {1}", PCode, GVar.LoginUser.OfficeCode);

            DataTable cPrice = GVar.Db.GetDataTable(SQL, true, false);

            double dBaseBuyPrice = 0;
            double dBaseSalePrice = 0;
            double dBasePrice = 0;
            // A null result keeps all three base prices at 0. Any non-null result needs at least
            // one row.
            if (cPrice != null)
            {
                dBaseBuyPrice = double.Parse(cPrice.Rows[0]["buyprice"].ToString());

                dBaseSalePrice = double.Parse(cPrice.Rows[0]["saleprice"].ToString());

                dBasePrice = double.Parse(cPrice.Rows[0]["baseprice"].ToString());
            }

            FnPrice.GetCustPrice(GVar.Db, PCode, CCode, BizMode.SALE, GVar.LoginUser.OfficeCode, DateTime.Now, Convert.ToInt32(m_dtRowCust["price_no"].ToString()), dBaseBuyPrice, dBaseSalePrice, dBasePrice);
            bool bIsMulti = FnPrice.LastPriceKind == FnPrice.PriceKind.MULTI;

            double dDCRateUnitSupamt = 0;

            if (!_bNoDCYn)
            {
                bool bIsExcludeSpecialCust;
                double dDCRateUnit = FnPrice.GetAllDiscount(GVar.Db, BizMode.SALE, DateTime.Now, CCode, PCode, Convert.ToDouble(m_dtRowCust["dcrate"].ToString()), Qty, Price, isSpecialPrice, TotAmt, !m_DcFieldUse, out bIsExcludeSpecialCust, bIsMulti /*true 다중단가 때문에*/);


                if (!bIsExcludeSpecialCust)
                {
                    dDCRateUnitSupamt = dDCRateUnit;

                    if (dDCRateUnitSupamt != 0)
                    {
                        FnPrice.GetAmtVatTot(Math.Round((Qty * Price), GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero),
                                    taxType, vatType, out SupAmt, out Vat, out TotAmt, dDCRateUnitSupamt);
                    }
                }
            }

            _dtRow["sup_amt"] = SupAmt;
            _dtRow["vat"] = Vat;
            _dtRow["dc"] = dDCRateUnitSupamt;
            _dtRow["tot_amt"] = TotAmt;
        }

        private void BundleGridSort()
        {
            // The selected item is remembered before sorting, so the same item gets focus again
            // afterwards. Generated discount rows sort next to their bundle.
            var curRow = dataGrid.SelectedItem;
            dataGrid.SortInfo.ClearAndAddRange(
                new GridSortInfo("bundle", System.ComponentModel.ListSortDirection.Ascending),
                new GridSortInfo("bundle_midx", System.ComponentModel.ListSortDirection.Ascending),
                    new GridSortInfo("dc", System.ComponentModel.ListSortDirection.Ascending),
                      new GridSortInfo("seq", System.ComponentModel.ListSortDirection.Ascending));
            // The visible rows are walked by handle, which follows the new sort order, until the
            // remembered item is found.
            for (int i = 0; i < dataGrid.VisibleRowCount; i++)
            {
                if (dataGrid.GetRow(i) == curRow)
                {
                    dataGrid.View.FocusedRowHandle = i;
                    break;
                }
            }
        }

        private void DcEvent_Gift(DataRow curRow, double _qty)
        {
            // Applies a gift (N+N) promotion after curRow changed by _qty. It sums the quantities
            // of all lines in the promotion. When that sum divides evenly by the promotion
            // quantity, it marks the member lines and adds a pcode 1 line that takes off one unit
            // of curRow's price. Otherwise it hands the marking to MarkingDcItems, or removes a
            // line whose quantity reached 0.
            string iSQL = "";

            iSQL = " SELECT bm.midx AS midx, bm.qty AS qty, bd1.pcode, bm.name AS NAME, bm.qty AS total";
            iSQL += " FROM ((bonus_event_d AS bd1 ";
            iSQL += " INNER JOIN (";
            iSQL += " SELECT bd.midx FROM bonus_event_d AS bd ";
            iSQL += " WHERE ";
            iSQL += string.Format("bd.pcode = {0} ", curRow["pcode"]);
            iSQL += ") AS bd2 ON bd1.midx = bd2.midx) ";
            iSQL += "INNER JOIN bonus_event_m AS bm ON bd1.midx = bm.midx) ";
            iSQL += "where ";
            iSQL += string.Format("bm.start_date <= '{0}' AND bm.end_date >= '{1}'", DateTime.Now.ToString("yyyy-MM-dd"), DateTime.Now.ToString("yyyy-MM-dd"));

            DataTable _DtBunBal = GVar.Db.GetDataTable(iSQL, true, false);

            if (_DtBunBal != null && _DtBunBal.Rows.Count > 0)
            {
                bool bExist = false;
                string sWhereGift = "";
                string sWhere = "";
                for (int i = 0; i < _DtBunBal.Rows.Count; i++)
                {
                    if (!string.IsNullOrEmpty(sWhereGift))
                    {
                        sWhereGift += " or ";
                    }
                    else
                    {
                        sWhereGift = "(";
                    }

                    // Builds an OR filter over the promotion's products. Example: products 11 and
                    // 12 give "(pcode = 11 or pcode = 12", which is closed below.
                    sWhereGift += string.Format("pcode = {0}", _DtBunBal.Rows[i]["pcode"]);
                }

                // When "one entry per same product" is off, only rows with an empty bundle count
                // toward gifts.
                if (GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_동일상품한건처리", false.ToString()) == true.ToString())
                {
                    sWhere = sWhereGift + ")";

                    sWhereGift += ")";
                }
                else
                {
                    sWhere = sWhereGift + ")";

                    sWhereGift += ") and bundle = ''";
                }


                List<DataRow> curRows = m_dtTableDet.Select(sWhereGift).ToList();
                List<DataRow> curRows1 = m_dtTableDet.Select(sWhere).ToList();

                // Only the first promotion row's quantity is used as the required quantity.
                int iNeedQty = Convert.ToInt32(_DtBunBal.Rows[0]["total"].ToString());

                double iTotCurQty = 0;

                if (GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_동일상품한건처리", false.ToString()) == true.ToString())
                {
                    for (int i = 0; i < curRows.Count; i++)
                    {
                        // On a decrease, the row that was just edited contributes its new
                        // quantity.
                        if (curRows[i]["pname"].ToString() == curRow["pname"].ToString() && _qty <= 0)
                            iTotCurQty += double.Parse(curRow["qty"].ToString());
                        else
                            iTotCurQty += double.Parse(curRows[i]["qty"].ToString());
                    }
                }
                else
                {
                    for (int i = 0; i < curRows1.Count; i++)
                    {
                        if (curRows1[i]["pname"].ToString() == curRow["pname"].ToString() && _qty <= 0)
                            iTotCurQty += double.Parse(curRow["qty"].ToString());
                        else
                            iTotCurQty += double.Parse(curRows1[i]["qty"].ToString());
                    }

                }


                int iMainQty = 0;
                // The gift only applies when the quantity divides evenly by the promotion
                // quantity. Example: 4 / 2 gives 2 and applies; 3 / 2 gives 1.5, which fails to
                // parse.
                bool isValidNumber = int.TryParse((iTotCurQty / iNeedQty).ToString(), out iMainQty);
                List<string> seqArray = new List<string>();
                // bExist records whether a discount line for this promotion is already in the
                // basket.
                foreach (DataRow dr in m_dtTableDet.Select(string.Format("pcode = 1 and bundle='G' AND bundle_midx = '{0}'", _DtBunBal.Rows[0]["midx"])))
                {
                    bExist = true;
                }


                if (isValidNumber && iTotCurQty > 0)
                {
                    foreach (DataRow dRow in curRows)
                    {
                        seqArray.Add(dRow["seq"].ToString());

                        dRow["dc"] = 0;
                        dRow["tot_amt"] = GMod.ConvertToInt(dRow["price"]) * GMod.ConvertToInt(dRow["qty"]);
                        dRow["bigo"] = "할인적용";
                        dRow["bundle"] = "G";
                        dRow["bundle_midx"] = _DtBunBal.Rows[0]["midx"];
                        dRow["bundle_total"] = iNeedQty;
                        dRow["bundle_seq"] = string.Join(", ", seqArray.ToArray());
                    }

                    if (!bExist)
                    {
                        // The new line's seq is the current highest plus one, and its other fields
                        // are copied from the first member line before being overwritten.
                        int seq = m_dtTableDet.AsEnumerable().Max(row => row.Field<int>("seq")) + 1;
                        DataRow dRow = m_dtTableDet.NewRow();
                        dRow.ItemArray = curRows[0].ItemArray.Clone() as object[];

                        dRow["pcode"] = "1";
                        dRow["qty"] = 0;
                        dRow["seq"] = seq;
                        dRow["midx"] = _DtBunBal.Rows[0]["midx"];
                        dRow["pname"] = string.Format("N+N할인[{0}]", _DtBunBal.Rows[0]["name"]);
                        // The gift line discounts one unit's price, taken from the row that
                        // triggered it.
                        dRow["tot_amt"] = GMod.ConvertToDecimal(curRow["price"].ToString()) * -1;
                        dRow["dc"] = GMod.ConvertToDecimal(curRow["price"].ToString());
                        dRow["sup_amt"] = 0;
                        dRow["vat"] = 0;
                        dRow["price"] = 0;
                        dRow["slip_type"] = curRows[0]["slip_type"];
                        dRow["pcode1"] = "000000";
                        dRow["pce_bcode1"] = "";
                        dRow["bigo"] = "";
                        dRow["bundle"] = "G";
                        dRow["bundle_midx"] = _DtBunBal.Rows[0]["midx"];
                        dRow["bundle_total"] = iNeedQty;
                        dRow["bundle_seq"] = string.Join(", ", seqArray.ToArray());
                        m_dtTableDet.Rows.Add(dRow);

                        if (MasterIndex != -1)
                        {
                            InsertDetail(dRow);
                        }
                        // The grid re-sorts right away, so the new discount line appears next to
                        // its members.
                        BundleGridSort();

                    }
                    else
                    {
                        // With an existing discount line, a line that dropped to 0 is removed, and
                        // otherwise the marking and discount are recomputed.
                        if (GMod.ConvertToDouble(curRow["qty"].ToString()) == 0)
                        {
                            int cnt = 0;
                            if (MasterIndex != -1)
                            {
                                cnt = DeleteDetailPer();
                                if (cnt > 0)
                                {
                                    FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false);
                                }
                            }
                            else
                            {
                                DeleteDetailPerView();
                            }
                        }
                        else
                        {
                            MarkingDcItems(_DtBunBal);
                        }
                    }
                }
                else if (!bExist)
                {


                    if (iTotCurQty / iNeedQty >= 1)
                    {
                        MarkingDcItems(_DtBunBal);
                    }
                    else
                    {
                        if (GMod.ConvertToDouble(curRow["qty"].ToString()) == 0)
                        {
                            int cnt = 0;
                            if (MasterIndex != -1)
                            {
                                cnt = DeleteDetailPer();
                                if (cnt > 0)
                                {
                                    FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false);
                                }
                            }
                            else
                            {
                                DeleteDetailPerView();
                            }
                        }
                    }
                }
                else if (iTotCurQty / iNeedQty >= 1)
                {
                    MarkingDcItems(_DtBunBal);
                }
                else
                {
                    MarkingDcItems(_DtBunBal);
                }
                // Totals refresh at the end of every branch that found an active promotion.
                AddSumGridSale();
            }


        }

        private void MarkingDcItems(DataTable _dt)
        {
            // Marks the gift promotion's member lines again and recomputes its discount line. With
            // POS_동일상품한건처리 on, quantities are counted in groups of the promotion total, and each
            // completed group adds one unit price to the discount. With it off, the discount adds
            // up the same way, but lines are marked according to how many rows remain.
            string sWhere = string.Empty;
            for (int i = 0; i < _dt.Rows.Count; i++)
            {
                sWhere += _dt.Rows[i]["pcode"].ToString() + ",";
            }
            sWhere = sWhere.TrimEnd(',');


            List<string> seqArray = new List<string>();
            double iCurCnt = 0;
            double iRowCnt = 0;
            double iDc = 0;
            int iTotCount = 0;
            int iQty = 0;
            bool diffDc = true;

            if (GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_동일상품한건처리", false.ToString()) == true.ToString())
            {
                DataRow[] curRows = m_dtTableDet.Select(" pcode IN (" + sWhere + ")");
                iTotCount = 0;
                for (int i = 0; i < curRows.Length; i++)
                {
                    DataRow dr = curRows[i];
                    seqArray.Add(dr["seq"].ToString());

                    // dr["Qty"] finds the qty column, because DataRow column lookup falls back to
                    // a case-insensitive match.
                    iQty = Convert.ToInt32(dr["Qty"]);

                    if (iQty == 0)
                    {
                        int cnt = 0;
                        if (MasterIndex != -1)
                        {
                            cnt = DeleteDetailPer();
                            if (cnt > 0)
                            {
                                FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false);
                            }
                        }
                        else
                        {
                            DeleteDetailPerView();
                        }

                        diffDc = false;
                    }
                    // Counts quantities in running groups of "total". Each time a group is
                    // completed, the row's price is added to the discount once per completed
                    // group.
                    if (iTotCount + iQty >= GMod.ConvertToInt(_dt.Rows[0]["total"].ToString()))
                    {
                        if (diffDc)
                        {
                            dr["dc"] = 0;
                            dr["tot_amt"] = GMod.ConvertToInt(dr["price"]) * GMod.ConvertToInt(dr["qty"]);
                            dr["bigo"] = "할인적용";
                            dr["bundle"] = "G";
                            dr["bundle_midx"] = _dt.Rows[0]["midx"].ToString();
                            dr["bundle_total"] = _dt.Rows[0]["total"].ToString();
                            dr["bundle_seq"] = string.Join(", ", seqArray.ToArray());
                            diffDc = true;
                            // Example with total 2: a line of qty 3 after a carry of 1 gives (1 +
                            // 3) / 2 = 2 complete groups by integer division, so two unit prices
                            // are added to the discount, and the carry becomes 0.
                            iDc += GMod.ConvertToInt(dr["price"].ToString()) * ((iTotCount + iQty) / GMod.ConvertToInt(_dt.Rows[0]["total"].ToString()));
                        }
                        else
                        {
                            dr["bigo"] = "";
                            dr["bundle"] = "";
                            dr["bundle_midx"] = "";
                            dr["bundle_total"] = "";
                            dr["bundle_seq"] = "";
                            diffDc = false;
                        }

                        // Only the leftover quantity carries on into the next row.
                        iTotCount = (iTotCount + iQty) % GMod.ConvertToInt(_dt.Rows[0]["total"].ToString());

                    }
                    else
                    {
                        iTotCount += iQty;

                        // A line that does not complete a group is still marked as a member,
                        // unless it is the last line considered.
                        if ((i + 1) == curRows.Length)
                        {
                            dr["bigo"] = "";
                            dr["bundle"] = "";
                            dr["bundle_midx"] = "";
                            dr["bundle_total"] = "";
                            dr["bundle_seq"] = "";
                            diffDc = false;
                        }
                        else
                        {


                            dr["dc"] = 0;
                            dr["tot_amt"] = GMod.ConvertToInt(dr["price"]) * GMod.ConvertToInt(dr["qty"]);
                            dr["bigo"] = "할인적용";
                            dr["bundle"] = "G";
                            dr["bundle_midx"] = _dt.Rows[0]["midx"].ToString();
                            dr["bundle_total"] = _dt.Rows[0]["total"].ToString();
                            dr["bundle_seq"] = string.Join(", ", seqArray.ToArray());
                            diffDc = true;
                        }
                    }
                }

                // The discount line takes the accumulated amount as a negative total. It is
                // removed when the discount is 0.
                foreach (DataRow dr in m_dtTableDet.Select("pcode = 1 and bundle='G' and bundle_midx = '" + _dt.Rows[0]["midx"].ToString() + "'"))
                {
                    dr["qty"] = 0;
                    dr["tot_amt"] = iDc * -1;
                    dr["dc"] = iDc;
                    dr["bundle_seq"] = string.Join(", ", seqArray.ToArray());


                    if (GMod.ConvertToInt(dr["dc"].ToString()) == 0)
                    {
                        GVar.Db.DataRowDelete(m_dtTableDet, dr["seq"].ToString());
                    }
                }

                m_dtTableDet.AcceptChanges();
                AddSumGridSale();
            }
            else
            {
                iTotCount = 0;
                DataRow[] curRows = m_dtTableDet.Select(" pcode IN (" + sWhere + ") ");
                // iRowCnt counts down the lines still to be visited, and iCurCnt counts down from
                // the promotion total.
                iRowCnt = curRows.Count();
                bool bDCQty = false;
                foreach (DataRow dr in curRows)
                {
                    if (GMod.ConvertToInt(dr["qty"].ToString()) == 0)
                    {
                        bDCQty = true;
                    }

                    iQty = Convert.ToInt32(dr["Qty"]);
                    if (iTotCount + iQty >= GMod.ConvertToInt(_dt.Rows[0]["total"].ToString()))
                    {
                        if (diffDc)
                        {
                            iDc += Convert.ToDouble(dr["price"].ToString()) * ((iTotCount + iQty) / GMod.ConvertToInt(_dt.Rows[0]["total"].ToString()));
                        }

                        iTotCount = (iTotCount + iQty) % GMod.ConvertToInt(_dt.Rows[0]["total"].ToString());
                    }
                    else
                    {
                        iTotCount += iQty;
                    }

                    seqArray.Add(dr["seq"].ToString());
                    if (iCurCnt == 0)
                    {
                        iCurCnt = GMod.ConvertToInt(_dt.Rows[0]["total"].ToString());
                    }

                    // While more rows remain than the promotion quantity, rows are marked as
                    // discounted.
                    if (iRowCnt > iCurCnt)
                    {
                        dr["dc"] = 0;
                        dr["tot_amt"] = GMod.ConvertToInt(dr["price"]) * GMod.ConvertToInt(dr["qty"]);
                        dr["bigo"] = "할인적용";
                        dr["bundle"] = "G";
                        dr["bundle_midx"] = _dt.Rows[0]["midx"].ToString();
                        dr["bundle_total"] = _dt.Rows[0]["total"].ToString();
                        dr["bundle_seq"] = string.Join(", ", seqArray.ToArray());

                    }
                    else if (iQty >= GMod.ConvertToInt(_dt.Rows[0]["total"].ToString()))
                    {
                        dr["dc"] = 0;
                        dr["tot_amt"] = GMod.ConvertToInt(dr["price"]) * GMod.ConvertToInt(dr["qty"]);
                        dr["bigo"] = "할인적용";
                        dr["bundle"] = "G";
                        dr["bundle_midx"] = _dt.Rows[0]["midx"].ToString();
                        dr["bundle_total"] = _dt.Rows[0]["total"].ToString();
                        dr["bundle_seq"] = string.Join(", ", seqArray.ToArray());
                    }
                    else
                    {
                        dr["bigo"] = "";
                        dr["bundle"] = "";
                        dr["bundle_midx"] = "";
                        dr["bundle_total"] = "";
                        dr["bundle_seq"] = "";
                    }

                    iRowCnt--;
                    iCurCnt--;
                }

                // A zero-quantity line seen in the loop causes one deletion of the focused line
                // after the loop.
                if (bDCQty)
                {
                    int cnt = 0;
                    if (MasterIndex != -1)
                    {
                        cnt = DeleteDetailPer();
                        if (cnt > 0)
                        {
                            FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false);
                        }
                    }
                    else
                    {
                        DeleteDetailPerView();
                    }
                }

                //DC대상 상품이 다수 검출 될때 대상 상품은 없고 증정 상품만 있어짐. 이럴때는 증정품 삭제 시킴.
                bool bLastGift = false;
                // A gift line whose bundle_seq no longer refers to any other row, or whose
                // discount is zero, is removed.
                DataRow[] rowGifts = m_dtTableDet.Select("pcode = 1 and bundle='G' and bundle_midx = '" + _dt.Rows[0]["midx"].ToString() + "'");
                foreach (DataRow dr in rowGifts)
                {
                    string[] Str = new string[] { };
                    // bundle_seq is split on commas after the spaces are removed. Example: "3, 5"
                    // gives the entries 3 and 5.
                    Str = dr["bundle_seq"].ToString().Replace(" ", "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i < Str.Count(); i++)
                    {
                        bLastGift = true;
                        if (Str[i].ToString() != rowGifts[0]["seq"].ToString() && iDc != 0)
                        {
                            bLastGift = false;
                            break;
                        }
                    }
                    if (bLastGift)
                    {
                        GVar.Db.DataRowDelete(m_dtTableDet, dr["seq"].ToString());
                    }
                    else
                    {
                        dr["qty"] = 0;
                        dr["tot_amt"] = iDc * -1;
                        dr["dc"] = iDc;
                        dr["bundle_seq"] = string.Join(", ", seqArray.ToArray());
                    }
                }

                m_dtTableDet.AcceptChanges();
                AddSumGridSale();
            }
            // The grid is re-sorted in both modes, so generated lines stay next to their members.
            BundleGridSort();
          
            
        }

        private void InitViewFirst()
        {
            // Clears the payment choices, cached totals and close-tap count before new empty
            // master and detail tables are loaded.
            m_sAllot = "00";
            m_dTotalPrice = 0;
            m_dTotalVat = 0;
            mCloseCount = 0;
            m_dTotalQty = 0;

            NewMaster();
            NewDetail();
            // MasterIndex is set back to -1 after the queries run. Those queries used the previous
            // index, and the tables they load are empty for -1.
            MasterIndex = -1;
        }

        private void UpdateScreen(int index)
        {
            // Shows exactly one of the five cover panels: 1 start, 2 scanning, 3 confirmation, 4
            // instalment choice, 5 result. Any other index leaves the panels as they are.
            switch (index)
            {
                case 1:
                    dpCover1.Visibility = Visibility.Visible;
                    dpCover2.Visibility = Visibility.Hidden;
                    dpCover3.Visibility = Visibility.Hidden;
                    dpCover4.Visibility = Visibility.Hidden;
                    dpCover5.Visibility = Visibility.Hidden;
                    break;
                case 2:
                    dpCover1.Visibility = Visibility.Hidden;
                    dpCover2.Visibility = Visibility.Visible;
                    dpCover3.Visibility = Visibility.Hidden;
                    dpCover4.Visibility = Visibility.Hidden;
                    dpCover5.Visibility = Visibility.Hidden;
                    break;
                case 3:
                    dpCover1.Visibility = Visibility.Hidden;
                    dpCover2.Visibility = Visibility.Hidden;
                    dpCover3.Visibility = Visibility.Visible;
                    dpCover4.Visibility = Visibility.Hidden;
                    dpCover5.Visibility = Visibility.Hidden;
                    break;
                case 4:
                    dpCover1.Visibility = Visibility.Hidden;
                    dpCover2.Visibility = Visibility.Hidden;
                    dpCover3.Visibility = Visibility.Hidden;
                    dpCover4.Visibility = Visibility.Visible;
                    dpCover5.Visibility = Visibility.Hidden;
                    break;
                case 5:
                    dpCover1.Visibility = Visibility.Hidden;
                    dpCover2.Visibility = Visibility.Hidden;
                    dpCover3.Visibility = Visibility.Hidden;
                    dpCover4.Visibility = Visibility.Hidden;
                    dpCover5.Visibility = Visibility.Visible;
                    break;
                default:
                    break;
            }
        }



        private void btn_pay_ok_Click(object sender, MouseButtonEventArgs e)
        {
            // An empty basket shows an error and stays on the confirmation screen.
            if (m_dtTableDet.Rows.Count != 0)
            {
                // Only sales above 50,000 offer the instalment choice; smaller sales are paid as a
                // single payment.
                if(m_dTotalPrice > 50000)
                {
                    UpdateScreen(4);
                }
                else
                {
                    StartReceive();
                }
            }
            else
            {
                MsgBox.ShowError("등록된 상품이 없습니다.", ""); 
            }
           
        }

        private void btn_pay_Installment_back_Click(object sender, MouseButtonEventArgs e)
        {
            // Goes back from the instalment choice to the confirmation screen, keeping the same
            // basket.
            UpdateScreen(3);
        }

        private void btn_pay_Installment_ok_Click(object sender, MouseButtonEventArgs e)
        {
            // Starts the payment with whatever m_sAllot holds, which is "00" unless an instalment
            // button has set it.
            StartReceive();
        }


        private void btnBack_Click(object sender, MouseButtonEventArgs e)
        {
            // Returns to the start cover and stops focus polling and blinking. The basket is kept
            // until btnStart_Click starts a new one.
            UpdateScreen(1);
            focusTimer.Stop();
            UITimer.Stop();

        }
        #endregion

        #region sound
        /// <summary>
        /// Created in Window_Loaded and disposed in Window_Closing.
        /// </summary>
        SpeechSynthesizer m_Synth;

        // TTS 변환 바이너리들
        private Dictionary<string, byte[]> m_Mp3Resources;

        // MP3 Player
        private WaveOutEvent m_WaveOut;
        /// <summary>
        /// The current player and reader are kept in fields, so StopPlayback can stop and dispose
        /// them before the next prompt starts.
        /// </summary>
        private Mp3FileReader m_Mp3Reader;

        private void SpeakAsync_New(string _sMsg)
        {
            // Plays a recorded prompt, chosen by its text key, without blocking. Errors from
            // decoding or from the audio device are swallowed, so a failed sound never interrupts
            // the sale.
            try
            {
				// Any prompt that is still playing is stopped before the next one starts. A key
				// not found in the dictionary plays nothing.
				StopPlayback();

                byte[] mp3Data;
                if (m_Mp3Resources.TryGetValue(_sMsg, out mp3Data))
                {
					// The reader decodes straight from the resource bytes through a MemoryStream,
					// with no temporary file.
					m_Mp3Reader = new Mp3FileReader(new MemoryStream(mp3Data));

					m_WaveOut = new WaveOutEvent();
					m_WaveOut.Volume = 1.0f; // 재생 볼륨 설정 (0.0f ~ 1.0f)

					m_WaveOut.Init(m_Mp3Reader);
					// Play returns at once, because WaveOutEvent plays on its own background
					// thread.
					m_WaveOut.Play();

                }
            }
            catch (Exception)
            {
            }
        }

        private void StopPlayback()
        {
            // Stops and releases the current prompt and leaves both fields null, so a second call
            // does nothing. Errors during disposal are swallowed.
            try
            {
                // WaveOutEvent 정지 및 리소스 정리
                if (m_WaveOut != null)
                {
                    m_WaveOut.Stop();
                    m_WaveOut.Dispose();
                    m_WaveOut = null;
                }

                // Mp3FileReader 리소스 정리
                if (m_Mp3Reader != null)
                {
                    m_Mp3Reader.Dispose();
                    m_Mp3Reader = null;
                }

            }
            catch (Exception)
            {
            }
        }

        #endregion
    }
}
