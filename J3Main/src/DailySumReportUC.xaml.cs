/*
 * Builds a daily summary for a date range: purchase and sales totals per customer with their
 * payment splits, cash book income and outlay, and cash, bank, payable and receivable balances.
 * InitControls prepares the combos, grid formats and option flags from the form config.
 * RefreshSheet then builds SQL text from those flags, folds slip and payment rows into one row per
 * customer and employee, and calls GetPrevMoney and GetCurnBalance for the balances. Print and
 * Excel export reuse the tables and text boxes the last query filled. With AddonMarsaYn, choosing
 * a summary row loads that customer's slip lines, which can then be opened or deleted.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using DevExpress.XtraPrinting;
using J3Main.BaseClasses.Report;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// 일계표
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class DailySumReportUC : MdiChildCommon
    {
        #region 필드

        /// <summary>
        /// Per-user form settings, loaded in the constructor and passed to ClosingCommon on close.
        /// InitControls, RefreshSheet, the print code and the option window all read their flags,
        /// print widths and saved detail widths from this object. The option window also writes
        /// into it directly, so its changes show up in later reads.
        /// </summary>
        IConfigManager m_cfgForm; // 화면정보,그리드 상세Config를 관리하는 객체
        /// <summary>
        /// Grid layout config keyed by the form config's ID. Every SetMjStyle call on this screen
        /// receives the same object, and it is also handed to the option window together with the
        /// form config.
        /// </summary>
        IConfigManager m_cfgGrid; // 그리드 상세Config를 관리하는 객체

        /// <summary>
        /// Passed to GetPrevMoney as bNotAddTransfer. There it removes cash book transfer rows from
        /// the cash and bank balances and picks the add_transfer variant of the carried-forward
        /// row. It does not affect the summary grids or the cash book grids.
        /// </summary>
        bool isCheckedNotAddTransfer; // 대체자료제외
        /// <summary>
        /// When true, office filters compare the customer's ocode instead of the slip's or
        /// payment's own ocode. RefreshSheet, GetPrevMoney, GetCurnBalance and both detail queries
        /// branch on it, and the office_x_office joins switch the same way.
        /// </summary>
        bool isCheckedShareView;  // 타사업장내역보기
        /// <summary>
        /// Matters only when a specific office is chosen. The filter then accepts that office's
        /// customers plus every customer with custshare set, whichever way the first share flag is
        /// set.
        /// </summary>
        bool isCheckedShareView2; // 공유거래처타사업장내역보기
        /// <summary>
        /// Read only by GetCurnBalance, where it limits slip and payment sums to customers whose
        /// biztype is BOTH or the requested mode. Opening balances there are limited by biztype
        /// whether or not this flag is set.
        /// </summary>
        bool isCheckedBizMode;    // 거래처구분적용

        /// <summary>
        /// Raw result of the cash book query. The income and outlay passes reuse this field and
        /// dispose the previous table before each reload. The grids bind to filtered copies built
        /// from it, never to this table itself.
        /// </summary>
        DataTable m_dtTable;
        /// <summary>
        /// Print widths of the purchase, sales, income and outlay sections. btnPrint_Click resets
        /// them and sums them again on every print, then hands them to the report constructor.
        /// </summary>
        double m_DataGridPrintWidth = 0;
        double m_DataGridPrintWidth2 = 0;
        double m_DataGridPrintWidth3 = 0;
        double m_DataGridPrintWidth4 = 0;

        /// <summary>
        /// Summary tables from the last query, including their grand total rows. Print reads these
        /// fields rather than the grids, so a printout always reflects the last completed query.
        /// </summary>
        DataTable saleDatatable;
        DataTable buyDatatable;
        DataTable incomeDatatable;
        DataTable outlayDatatable;

        /// <summary>
        /// Slip lines of the customer last selected in the purchase or sales summary, used only
        /// with AddonMarsaYn. Besides feeding the detail grids, the summary double-click reads
        /// their last row for the date and office, and deletion needs them to hold rows.
        /// </summary>
        DataTable m_dtTable_Buy;
        DataTable m_dtTable_Sale;

        /// <summary>
        /// When true, balances start after sPrevDate and add precomputed totals from daily_prev_sum
        /// instead of summing from the opening month. sPrevDate is the cut-off text placed in those
        /// date filters.
        /// </summary>
        bool isCheckedSumPrev; // 합계자료 이월 처리
        string sPrevDate;      // 합계자료 - 일자

        #endregion
        //--------------------------------------------------------------------------------

        #region 생성자

        public DailySumReportUC()
        {
            // Both configs are fetched in the constructor, before Loaded fires, because
            // InitControls and every grid setup step depend on them.
            InitializeComponent();
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }
        #endregion

        #region 컨트롤

        /// <summary>
        /// InitControls returns false only when LoadedCommon fails. The screen is then closed
        /// before any query can run.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.InitControls() == false) {
                this.Close();
                return;
            }
        }

        /// <summary>
        /// Steps run in a fixed order: common setup, office and employee-type combos, detail column
        /// widths, grid formats, then option flags and export button wiring. Only LoadedCommon's
        /// result can make this method return false.
        /// </summary>
        private bool InitControls()
        {
            // 부모 윈도우의 공통 기능 초기화
            if (this.LoadedCommon(this.m_cfgForm) == false) {
                return false;
            }

            // 지점 콤보
            if (GVar.ConfigDB.AddonOfficesDirector) {
                // Mode 1 or 0 is passed to the office list depending on AddonOfficesDirector. Both
                // variants add an ALL item at index 0 and preselect the login user's office, which
                // later office filters detect through SelectedIndex > 0.
                FillComboBoxUtil.Fill(this.cmbOffice, OfficesTable.GetFillComboBoxData(false, 1, ""),
                    FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            }
            else {
                FillComboBoxUtil.Fill(this.cmbOffice, OfficesTable.GetFillComboBoxData(false, 0, ""), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            }
            // Non-admins get a fixed office, unless the office combo is authorized, which
            // re-enables it below.
            if (GVar.LoginUser.IsAdmin == false) {
                // Non-admin users start with the office combo locked to their own office. The
                // permission checks that follow can unlock it again.
                this.cmbOffice.IsEnabled = false;
            }
            if (GVar.ConfigDB.AddonMarsaYn && GVar.Auth.IsEnabledOfficeComboBox) {
                this.cmbOffice.IsEnabled = true;
            }
            if (GVar.Auth.IsEnabledOfficeComboBox == true) {
                this.cmbOffice.IsEnabled = true;
            }

            //매입매출 CmbUserType Combo Control
            var dataSource = new List<KeyValuePair<int, string>>();
            dataSource.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str02132)); //"거래처담당자"
            dataSource.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str04983)); //"입력담당자"
            dataSource.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str04982)); //"입력자"

            this.CmbUserType.ItemsSource = dataSource;
            // Index 0, the customer-manager type, is the default. Print adds the employee name
            // beside the office only while this index is chosen.
            this.CmbUserType.SelectedIndex = 0;

            //컬럼 폭 중에 매입처 매출처 폭이 유동적으로 가는게 특징.
            GridLengthConverter cvt = new GridLengthConverter();
            // Only AddonMarsaYn shows the purchase and sales detail panes. Otherwise all four
            // column definitions get width 0, and Window_Closing does not save their widths.
            if (GVar.ConfigDB.AddonMarsaYn) {

                // The first column of each pair always gets a fixed width of 10. Only the second
                // column's width is remembered between sessions.
                this.coldef_sub1_1.Width = (GridLength)cvt.ConvertFromString("10");
                // -1 means no saved width, so the detail column sizes to its content. Any other
                // stored value is the width saved on closing.
                if (m_cfgForm.GetValue("coldef_sub1_2", "-1") == "-1") {
                    this.coldef_sub1_2.Width = GridLength.Auto;
                }
                else {
                    // The stored text is GridLength.ToString output written by Window_Closing,
                    // such as Auto or a number. GridLengthConverter turns that text back into a
                    // GridLength.
                    this.coldef_sub1_2.Width = (GridLength)cvt.ConvertFromString(m_cfgForm.GetValue("coldef_sub1_2", "0").ToString());
                }

                this.coldef_sub2_1.Width = (GridLength)cvt.ConvertFromString("10");
                if (m_cfgForm.GetValue("coldef_sub2_2", "-1") == "-1") {
                    this.coldef_sub2_2.Width = GridLength.Auto;
                }
                else {
                    this.coldef_sub2_2.Width = (GridLength)cvt.ConvertFromString(m_cfgForm.GetValue("coldef_sub2_2", "0").ToString());
                }

                this.sepNotice.Visibility = Visibility.Visible;
                this.btnNotice.Visibility = Visibility.Visible;

                // SetNoticeCnt runs after the office combo has been filled, so the notice count
                // follows the preselected office.
                this.SetNoticeCnt();
            }
            else {
                // Zero widths hide both detail panes entirely, including their first fixed column.
                this.coldef_sub1_1.Width = (GridLength)cvt.ConvertFromString("0");
                this.coldef_sub1_2.Width = (GridLength)cvt.ConvertFromString("0");
                this.coldef_sub2_1.Width = (GridLength)cvt.ConvertFromString("0");
                this.coldef_sub2_2.Width = (GridLength)cvt.ConvertFromString("0");

            }

            // 스프레드 초기화
            this.InitSpread();
            // The summary grids are formatted first. InitSpread_Brameza returns at once without
            // AddonMarsaYn, and InitTypeNumber sets decimals on the balance boxes and clears them.
            this.InitSpread_Brameza();
            this.InitTypeNumber();

            //env파일에서 쿼리조건사항 값을 가져온다.
            isCheckedNotAddTransfer = bool.Parse(m_cfgForm.GetValue("일계표(일반)_대체자료제외", false.ToString()));
            // Each flag defaults to false when its key is absent. bool.Parse accepts True or False
            // in any letter case, and any other stored text throws out of InitControls.
            isCheckedShareView = bool.Parse(m_cfgForm.GetValue("일계표(일반)_타사업장내역보기", false.ToString()));
            isCheckedShareView2 = bool.Parse(m_cfgForm.GetValue("일계표(일반)_공유거래처타사업장내역보기", false.ToString()));
            isCheckedBizMode = bool.Parse(m_cfgForm.GetValue("일계표(일반)_거래처구분적용", false.ToString()));

            // btnExcel stays collapsed. The visible button runs the multi-sheet export unless the
            // handler swap below replaces it with the per-grid export.
            this.btnExcelMultySheet.Visibility = Visibility.Visible;
            this.btnExcel.Visibility = Visibility.Collapsed;
            // For these database users the button runs the per-grid export instead of the
            // multi-sheet export. The handler is swapped, not added, so only one export runs.
            if (GVar.Db.DbUser == "customer01" || GVar.Db.DbUser == "customer02" || GVar.Db.DbUser == "customer03" ||
                GVar.Db.DbUser == "customer04") {
                this.btnExcelMultySheet.Click -= this.btnExcelMultySheet_Click;
                this.btnExcelMultySheet.Click += this.btnExcel_Click;
            }

            // This first read gives the carry-forward flag a value before any query runs.
            isCheckedSumPrev = bool.Parse(m_cfgForm.GetValue("일계표_합계자료이월처리", false.ToString()));
            // This is read from the DB config, not the form config, and defaults to today as
            // DateTime.ToString text. GetCurnBalance parses it with the exact format yyyy-MM-dd.
            sPrevDate = GVar.ConfigDB.GetValue("일계표_합계자료이월처리일자", DateTime.Today.ToString());


            return true;
        }

        /// <summary>
        /// Formats the two detail grids, purchase first and then sales. Without AddonMarsaYn they
        /// stay hidden behind zero column widths and are left unformatted.
        /// </summary>
        private void InitSpread_Brameza()
        {
            if (!GVar.ConfigDB.AddonMarsaYn) {
                return;
            }
            this.InitSpread_Brameza_Buy();
            this.InitSpread_Brameza_Sale();
        }

        /// <summary>
        /// Hides the quantity columns according to box and bowl use, applies the shared style, then
        /// sets number formats. The box and bowl pack columns are hidden again if styling left them
        /// visible while their feature is off.
        /// </summary>
        private void InitSpread_Brameza_Buy()
        {
            this.dataGrid_Buy.SetColumnHidden("packqty", !GVar.IsBoxUse);
            this.dataGrid_Buy.SetColumnHidden("bowlpackqty", !GVar.IsBowlUse);
            this.dataGrid_Buy.SetColumnHidden("box_qty", !GVar.IsBoxUse);
            this.dataGrid_Buy.SetColumnHidden("bowl_qty", !GVar.IsBowlUse);
            this.dataGrid_Buy.SetColumnHidden("pce_qty", !GVar.IsBoxUse);

            this.dataGrid_Buy.SetMjStyle(m_cfgGrid, this);

            // Quantity, price and amount columns each take their own decimal setting from the DB
            // config.
            this.dataGrid_Buy.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
            this.dataGrid_Buy.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum);
            this.dataGrid_Buy.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptAmtDecNum);
            this.dataGrid_Buy.SetColumnTypeNumber("vat", GVar.ConfigDB.OptAmtDecNum);
            this.dataGrid_Buy.SetColumnTypeNumber("dc", GVar.ConfigDB.OptAmtDecNum);
            this.dataGrid_Buy.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum);

            if (GVar.IsBoxUse == false && this.dataGrid_Buy.Columns["packqty"].Visible == true)
                this.dataGrid_Buy.SetColumnHidden("packqty", true);
            if (GVar.IsBowlUse == false && this.dataGrid_Buy.Columns["bowlpackqty"].Visible == true)
                this.dataGrid_Buy.SetColumnHidden("bowlpackqty", true);

            // Pack sizes are counts, so they are shown with no decimals.
            this.dataGrid_Buy.SetColumnTypeNumber("packqty", 0);
            this.dataGrid_Buy.SetColumnTypeNumber("bowlpackqty", 0);

            // Without AddonBoxPrice the box price column is hidden and the method ends. With it
            // the column gets price decimals and is offered in the column chooser, so users can
            // choose to show it.
            if (GVar.ConfigDB.AddonBoxPrice == false) {
                this.dataGrid_Buy.SetColumnHidden("box_price", true);
                return;
            }

            this.dataGrid_Buy.SetColumnTypeNumber("box_price", GVar.ConfigDB.OptPriceDecNum);
            this.dataGrid_Buy.Columns.GetColumnByFieldName("box_price").ShowInColumnChooser = true;
        }

        /// <summary>
        /// Applies the same steps as the purchase version to the sales detail grid, column for
        /// column, including the box price rule.
        /// </summary>
        private void InitSpread_Brameza_Sale()
        {
            this.dataGrid_Sale.SetColumnHidden("packqty", !GVar.IsBoxUse);
            this.dataGrid_Sale.SetColumnHidden("bowlpackqty", !GVar.IsBowlUse);
            this.dataGrid_Sale.SetColumnHidden("box_qty", !GVar.IsBoxUse);
            this.dataGrid_Sale.SetColumnHidden("bowl_qty", !GVar.IsBowlUse);
            this.dataGrid_Sale.SetColumnHidden("pce_qty", !GVar.IsBoxUse);

            this.dataGrid_Sale.SetMjStyle(m_cfgGrid, this);

            this.dataGrid_Sale.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
            this.dataGrid_Sale.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum);
            this.dataGrid_Sale.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptAmtDecNum);
            this.dataGrid_Sale.SetColumnTypeNumber("vat", GVar.ConfigDB.OptAmtDecNum);
            this.dataGrid_Sale.SetColumnTypeNumber("dc", GVar.ConfigDB.OptAmtDecNum);
            this.dataGrid_Sale.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum);

            if (GVar.IsBoxUse == false && this.dataGrid_Sale.Columns["packqty"].Visible == true)
                this.dataGrid_Sale.SetColumnHidden("packqty", true);
            if (GVar.IsBowlUse == false && this.dataGrid_Sale.Columns["bowlpackqty"].Visible == true)
                this.dataGrid_Sale.SetColumnHidden("bowlpackqty", true);

            this.dataGrid_Sale.SetColumnTypeNumber("packqty", 0);
            this.dataGrid_Sale.SetColumnTypeNumber("bowlpackqty", 0);

            if (GVar.ConfigDB.AddonBoxPrice == false) {
                this.dataGrid_Sale.SetColumnHidden("box_price", true);
                return;
            }

            this.dataGrid_Sale.SetColumnTypeNumber("box_price", GVar.ConfigDB.OptPriceDecNum);
            this.dataGrid_Sale.Columns.GetColumnByFieldName("box_price").ShowInColumnChooser = true;
        }

        //스프레드 셋팅
        private void InitSpread()
        {

            // The shared grid config is applied to the four summary grids. dataGrid5 gets no style
            // call, only the number formats further down.
            this.dataGrid1.SetMjStyle(m_cfgGrid, this);
            this.dataGrid2.SetMjStyle(m_cfgGrid, this);
            this.dataGrid3.SetMjStyle(m_cfgGrid, this);
            this.dataGrid4.SetMjStyle(m_cfgGrid, this);

            // Field names here are the columns of the summary table that RefreshSheet builds, so a
            // column renamed there must be renamed here as well.
            this.dataGrid1.SetColumnTypeNumber("sumtot", GVar.ConfigDB.OptAmtDecNum);
            this.dataGrid1.SetColumnTypeNumber("sumdc", GVar.ConfigDB.OptAmtDecNum);
            this.dataGrid1.SetColumnTypeNumber("cash", GVar.ConfigDB.OptAmtDecNum);
            this.dataGrid1.SetColumnTypeNumber("credit", GVar.ConfigDB.OptAmtDecNum);
            this.dataGrid1.SetColumnTypeNumber("bill", GVar.ConfigDB.OptAmtDecNum);
            this.dataGrid1.SetColumnTypeNumber("totrecv", GVar.ConfigDB.OptAmtDecNum);
            this.dataGrid1.SetColumnTypeNumber("bank", GVar.ConfigDB.OptAmtDecNum);
            this.dataGrid1.SetColumnTypeNumber("sangge", GVar.ConfigDB.OptAmtDecNum);
            this.dataGrid1.SetColumnTypeNumber("sumbaln", GVar.ConfigDB.OptAmtDecNum);
            this.dataGrid1.SetColumnTypeNumber("sumbaln_pay", GVar.ConfigDB.OptAmtDecNum);
            //권한 체크하여 해당 권한이 없는 컬럼데이터 숨김
            if (GVar.Auth.IsShowBuyPrice == false) {
                // Without buy-price rights, purchase amount and discount are hidden and removed
                // from the column chooser, so the user cannot bring them back. The sales grid has
                // no matching check.
                this.dataGrid1.Columns.GetColumnByFieldName("sumtot").Visible = false;
                this.dataGrid1.Columns.GetColumnByFieldName("sumtot").ShowInColumnChooser = false;

                this.dataGrid1.Columns.GetColumnByFieldName("sumdc").Visible = false;
                this.dataGrid1.Columns.GetColumnByFieldName("sumdc").ShowInColumnChooser = false;
            }

            // The sales grid also formats cash_receipt and cash_no_receipt. Only the receive pass
            // fills those, while in the purchase table the same columns stay at zero.
            this.dataGrid2.SetColumnTypeNumber("sumtot", GVar.ConfigDB.OptAmtDecNum);
            this.dataGrid2.SetColumnTypeNumber("sumdc", GVar.ConfigDB.OptAmtDecNum);
            this.dataGrid2.SetColumnTypeNumber("cash", GVar.ConfigDB.OptAmtDecNum);
            this.dataGrid2.SetColumnTypeNumber("credit", GVar.ConfigDB.OptAmtDecNum);
            this.dataGrid2.SetColumnTypeNumber("bill", GVar.ConfigDB.OptAmtDecNum);
            this.dataGrid2.SetColumnTypeNumber("totrecv", GVar.ConfigDB.OptAmtDecNum);
            this.dataGrid2.SetColumnTypeNumber("bank", GVar.ConfigDB.OptAmtDecNum);
            this.dataGrid2.SetColumnTypeNumber("sangge", GVar.ConfigDB.OptAmtDecNum);
            this.dataGrid2.SetColumnTypeNumber("sumbaln", GVar.ConfigDB.OptAmtDecNum);
            this.dataGrid2.SetColumnTypeNumber("sumbaln_pay", GVar.ConfigDB.OptAmtDecNum);
            this.dataGrid2.SetColumnTypeNumber("cash_receipt", GVar.ConfigDB.OptAmtDecNum);
            this.dataGrid2.SetColumnTypeNumber("cash_no_receipt", GVar.ConfigDB.OptAmtDecNum);

            // The income and outlay grids show cash book lines split by ctype into cash, bank and
            // card, with a total per row.
            this.dataGrid3.SetColumnTypeNumber("income_cash", GVar.ConfigDB.OptAmtDecNum);
            this.dataGrid3.SetColumnTypeNumber("income_bank", GVar.ConfigDB.OptAmtDecNum);
            this.dataGrid3.SetColumnTypeNumber("income_card", GVar.ConfigDB.OptAmtDecNum);
            this.dataGrid3.SetColumnTypeNumber("income_tot", GVar.ConfigDB.OptAmtDecNum);


            this.dataGrid4.SetColumnTypeNumber("outlay_cash", GVar.ConfigDB.OptAmtDecNum);
            this.dataGrid4.SetColumnTypeNumber("outlay_bank", GVar.ConfigDB.OptAmtDecNum);
            this.dataGrid4.SetColumnTypeNumber("outlay_card", GVar.ConfigDB.OptAmtDecNum);
            this.dataGrid4.SetColumnTypeNumber("outlay_tot", GVar.ConfigDB.OptAmtDecNum);

            // dataGrid5's columns are named after the text boxes because RefreshSheet copies the
            // twelve box values into a one-row table using those names.
            this.dataGrid5.SetColumnTypeNumber("txtThedayCash", GVar.ConfigDB.OptAmtDecNum);
            this.dataGrid5.SetColumnTypeNumber("txtLastdayCash", GVar.ConfigDB.OptAmtDecNum);
            this.dataGrid5.SetColumnTypeNumber("txtAllCash", GVar.ConfigDB.OptAmtDecNum);
            this.dataGrid5.SetColumnTypeNumber("txtThedayBank", GVar.ConfigDB.OptAmtDecNum);
            this.dataGrid5.SetColumnTypeNumber("txtLastdayBank", GVar.ConfigDB.OptAmtDecNum);
            this.dataGrid5.SetColumnTypeNumber("txtAllBank", GVar.ConfigDB.OptAmtDecNum);
            this.dataGrid5.SetColumnTypeNumber("txtThedayUnpaid", GVar.ConfigDB.OptAmtDecNum);
            this.dataGrid5.SetColumnTypeNumber("txtLastdayUnpaid", GVar.ConfigDB.OptAmtDecNum);
            this.dataGrid5.SetColumnTypeNumber("txtAllUnpaid", GVar.ConfigDB.OptAmtDecNum);
            this.dataGrid5.SetColumnTypeNumber("txtThedayArrear", GVar.ConfigDB.OptAmtDecNum);
            this.dataGrid5.SetColumnTypeNumber("txtLastdayArrear", GVar.ConfigDB.OptAmtDecNum);
            this.dataGrid5.SetColumnTypeNumber("txtAllArrear", GVar.ConfigDB.OptAmtDecNum);

            // Both refund columns start hidden. With AddonTaxRefund only taxRefund2 is shown and
            // formatted, and taxRefund1 stays hidden even though RefreshSheet fills it.
            this.dataGrid2.SetColumnHidden("taxRefund1", true);
            this.dataGrid2.SetColumnHidden("taxRefund2", true);
            if (GVar.ConfigDB.AddonTaxRefund == true) {
                this.dataGrid2.SetColumnHidden("taxRefund2", false);
                this.dataGrid2.SetColumnTypeNumber("taxRefund2", GVar.ConfigDB.OptAmtDecNum);
            }
        }

        //금액필드지점에 셋팅
        private void InitTypeNumber()
        {
            // The twelve balance boxes take the price decimal setting, while their copies in
            // dataGrid5 use the amount setting.
            this.txtThedayCash.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtLastdayCash.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtAllCash.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtThedayBank.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtLastdayBank.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtAllBank.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtThedayUnpaid.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtLastdayUnpaid.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtAllUnpaid.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtThedayArrear.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtLastdayArrear.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtAllArrear.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;

            // The boxes start empty, so print footers and dataGrid5 show blanks until a query
            // fills them.
            this.txtThedayCash.Text = string.Empty;
            this.txtLastdayCash.Text = string.Empty;
            this.txtAllCash.Text = string.Empty;
            this.txtThedayBank.Text = string.Empty;
            this.txtLastdayBank.Text = string.Empty;
            this.txtAllBank.Text = string.Empty;
            this.txtThedayUnpaid.Text = string.Empty;
            this.txtLastdayUnpaid.Text = string.Empty;
            this.txtAllUnpaid.Text = string.Empty;
            this.txtThedayArrear.Text = string.Empty;
            this.txtLastdayArrear.Text = string.Empty;
            this.txtAllArrear.Text = string.Empty;
        }

        /// <summary>
        /// The view-or-use right is checked once the screen has rendered. Without it the screen
        /// closes at once.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE)) {
                this.Close();
                return;
            }
            // Focus starts on the date picker so the range can be typed and F5 pressed straight
            // away.
            this.dtpDate.Focus();
        }

        /// <summary>
        /// Saves the common form state, each summary grid's layout and, with AddonMarsaYn, the
        /// detail grid layouts and the detail column widths that InitControls restores next time.
        /// </summary>
        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            this.ClosingCommon(this.m_cfgForm);

            // 그리드정보저장
            this.dataGrid1.MjSaveLayout();
            this.dataGrid2.MjSaveLayout();
            this.dataGrid3.MjSaveLayout();
            this.dataGrid4.MjSaveLayout();

            if (GVar.ConfigDB.AddonMarsaYn) {
                this.dataGrid_Buy.MjSaveLayout();
                this.m_cfgForm.SetValue("coldef_sub1_2", this.coldef_sub1_2.Width.ToString());

                this.dataGrid_Sale.MjSaveLayout();
                this.m_cfgForm.SetValue("coldef_sub2_2", this.coldef_sub2_2.Width.ToString());
            }
        }

        /// <summary>
        /// Shortcuts act only with no modifier key and are marked handled so that child controls do
        /// not also react. F5 queries, F7 prints, F8 clicks the per-grid export button and Escape
        /// closes.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key) {
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) {
                        ControlsUtil.PerformClick(this.btnQuery);
                        e.Handled = true;
                    }
                    break;

                case Key.F7:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) {
                        ControlsUtil.PerformClick(this.btnPrint);
                        e.Handled = true;
                    }
                    break;

                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) {
                        ControlsUtil.PerformClick(this.btnExcel);
                        e.Handled = true;
                    }
                    break;

                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) {
                        ControlsUtil.PerformClick(this.btnClose);
                        e.Handled = true;
                    }
                    break;
            }
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            this.RefreshSheet();
        }
        #endregion

        /// <summary>
        /// Runs the whole report in order. It clears the grids, builds a shared WHERE, runs the
        /// purchase and sales passes and folds them into summary tables, and sets the payable and
        /// receivable balances. It then loads cash book income and outlay with the cash and bank
        /// balances, and fills dataGrid5. The results are left in fields that print uses.
        /// </summary>
        private void RefreshSheet()
        {
            // Grids are cleared first so stale results do not stay on screen while the new query
            // runs.
            this.dataGrid1.ItemsSource = null;
            this.dataGrid2.ItemsSource = null;
            this.dataGrid3.ItemsSource = null;
            this.dataGrid4.ItemsSource = null;
            if (GVar.ConfigDB.AddonMarsaYn) {
                this.m_dtTable_Buy = null;
                this.dataGrid_Buy.ItemsSource = null;

                this.m_dtTable_Sale = null;
                this.dataGrid_Sale.ItemsSource = null;
            }
            // Reset here because the cash book section assigns them only when it finds rows. Print
            // and the final message treat null as no data.
            this.incomeDatatable = null;
            this.outlayDatatable = null;

            //MouseCursor에 대기표형썸을 보여줌 - 조회에 시간이 오래 걸리는 경우 이것이라도 보여줘서 멈춘것 같다는 인상을 사용자에게 않주기 위해
            this.Cursor = Cursors.Wait;

            // _where and _groupBy are built once and appended to both SELECTs of both passes. The
            // s alias inside them means the slip table in the first SELECT and the payment table
            // in the second.
            string _where = string.Empty;
            string _groupBy = string.Empty;

            string _tableName = string.Empty;
            string _tableName2 = string.Empty;
            string _tableName3 = string.Empty;

            StringBuilder sbWhere = new StringBuilder();
            StringBuilder sbGroupBy = new StringBuilder();

            // Carry-forward settings are reread on every query, so option changes apply without
            // reopening the screen.
            isCheckedSumPrev = bool.Parse(this.m_cfgForm.GetValue("일계표_합계자료이월처리", false.ToString()));
            sPrevDate = GVar.ConfigDB.GetValue(
                 "일계표_합계자료이월처리일자", DateTime.Today.ToString());

            //------------------------------------------------------
            //  Where 조건문 작성
            //------------------------------------------------------
            if (GVar.ConfigDB.AddonOfficesDirector) {
                // This text is appended straight after the FROM joins, so it turns into a comma
                // join with office_x_office. It must stay ahead of WHERE.
                sbWhere.AppendLine(", office_x_office as ox ");
            }

            //기본
            sbWhere.AppendLine(" WHERE s.ccode = c.code ");
            // office_x_office lists which sub-offices the login office may see. ox.sub_ocode must
            // match the slip office or the customer office, and ox.ocode is fixed to the login
            // office.
            if (GVar.ConfigDB.AddonOfficesDirector) {
                // Without share view, rows are limited by the slip's office. With share view they
                // are limited by the customer's office, so other offices' slips for this office's
                // customers also appear.
                if (!this.isCheckedShareView) {
                    sbWhere.AppendLine(" AND s.ocode = ox.sub_ocode"); //해당지점코드
                    sbWhere.AppendFormat(" AND ox.ocode = {0}", GVar.LoginUser.OfficeCode);// 로그인사용자 지점코드
                }
                else {
                    sbWhere.AppendLine(" AND c.ocode = ox.sub_ocode"); //해당지점코드
                    sbWhere.AppendFormat(" AND ox.ocode = {0}", GVar.LoginUser.OfficeCode);// 로그인사용자 지점코드
                }
            }
            // BETWEEN includes both end dates. If Text1 and Text2 are strings, the yyyy-MM-dd
            // format has no effect and their text goes into the SQL as typed.
            sbWhere.AppendFormat(" AND s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", this.dtpDate.Text1, this.dtpDate.Text2);
            // Index 0 is the ALL item that FillComboBoxUtil adds, so office filtering applies only
            // from index 1 up.
            if (this.cmbOffice.SelectedIndex > 0) {
                if (!this.isCheckedShareView) {

                    if (isCheckedShareView2) {
                        sbWhere.AppendFormat(" AND (c.ocode = {0} OR  c.custshare = TRUE)", this.cmbOffice.SelectedValue);
                    }
                    else {
                        // Default rule: only slips entered at the chosen office are counted.
                        sbWhere.AppendFormat(" AND s.ocode = {0}", this.cmbOffice.SelectedValue);
                    }
                }
                else {

                    if (isCheckedShareView2) {
                        sbWhere.AppendFormat(" AND (c.ocode = {0} OR  c.custshare = TRUE)", this.cmbOffice.SelectedValue);
                    }
                    else {
                        // Share view: slips of customers who belong to the chosen office are
                        // counted, wherever the slip was entered.
                        sbWhere.AppendFormat(" AND c.ocode = {0}", this.cmbOffice.SelectedValue);
                    }

                }
            }

            _where = sbWhere.ToString();

            //------------------
            //  Group By 문 작성
            //------------------
            sbGroupBy.AppendLine("GROUP BY c.comp_alias, c.comp_name, s.ccode , e.name  ");
            sbGroupBy.Append(", c.ceo_name");
            _groupBy = sbGroupBy.ToString();

            //------------------------------------------------------
            //  2개의 Select 문
            //------------------------------------------------------
            StringBuilder sbSql = new StringBuilder();

            // Pass 0 builds the purchase report (buy_m/buy_d/payment) and pass 1 the sales report
            // (sale_m/sale_d/receive). Both passes share the same _where and _groupBy.
            for (int d = 0; d <= 1; d++) {

                // Table names carry spaces on both sides because they are concatenated straight
                // into the SQL text.
                if (d == 0) {
                    _tableName = " buy_m ";
                    _tableName2 = " buy_d ";
                    _tableName3 = " payment ";
                }
                else {
                    _tableName = " sale_m ";
                    _tableName2 = " sale_d ";
                    _tableName3 = " receive ";
                }

                // The builder is emptied at the start of each pass so that the sales SQL does not
                // include the purchase SQL.
                sbSql.Remove(0, sbSql.Length);
                // The first SELECT returns slip totals tagged divi 0. The UNION ALL SELECT below
                // returns payments tagged divi 1, one row per dealtype. The loop after the query
                // tells them apart by divi and type1.
                sbSql.AppendLine("SELECT 0 AS divi, 1 AS type1, c.comp_alias, c.comp_name, s.ccode, ");
                // charge_name is the employee name. Together with ccode it is the key the fold
                // loop groups on.
                sbSql.AppendLine("  e.name AS charge_name ,");
                sbSql.AppendLine("  c.ceo_name,");

                // When VAT is not included, sumtot is the supply amount (tot_amt - vat), while
                // sumbaln always keeps tot_amt. Outstanding balances therefore always include VAT.
                if (this.chkAddVat.IsChecked == false) {
                    // Example: a line with tot_amt 11,000 and vat 1,000 gives sumtot 10,000, while
                    // sumbaln stays at 11,000.
                    sbSql.AppendLine(" SUM(d.tot_amt-d.vat) AS sumtot, ");
                    // Slip rows carry no cash-receipt data, so they return zeros to keep their
                    // column list in step with the payment SELECT.
                    sbSql.AppendLine(" 0 AS sum_cash_receipt, 0 AS sum_cash_no_receipt, ");
                }
                else {
                    sbSql.AppendLine(" SUM(d.tot_amt) AS sumtot, ");
                    sbSql.AppendLine(" 0 AS sum_cash_receipt, 0 AS sum_cash_no_receipt, ");
                }

                // Both SELECTs of a UNION ALL must return the same column count. The tax refund
                // columns are added to the sales slip SELECT only because the sales payment SELECT
                // also adds them.
                if (GVar.ConfigDB.AddonTaxRefund == true) {
                    if (d == 1) {
                        sbSql.AppendLine(" SUM(d.dc) AS sumdc, SUM(d.tot_amt) AS sumbaln, 0 AS sumpoint, 0 AS taxRefund1, 0 AS taxRefund2");
                    }
                    else {
                        sbSql.AppendLine(" SUM(d.dc) AS sumdc, SUM(d.tot_amt) AS sumbaln, 0 AS sumpoint");
                    }
                }
                else {
                    sbSql.AppendLine(" SUM(d.dc) AS sumdc, SUM(d.tot_amt) AS sumbaln, 0 AS sumpoint");
                }

                // The FROM clause opens three parentheses. Each INNER JOIN employees case below
                // closes the third one, so the switch has to append exactly one case.
                sbSql.AppendLine("  FROM ((( " + _tableName + "  AS s INNER join customers AS c ON ( s.ccode = c.code )) INNER JOIN " + _tableName2 + "  AS d on (s.midx = d.midx )) ");
                //담당자 타입 적용
                switch (CmbUserType.SelectedIndex) {
                    // AppendFormat with no arguments appends the text as is and adds no newline,
                    // so the next text must start with a space or a comma. _where always starts
                    // with one of these.
                    case 0: sbSql.AppendFormat(" INNER JOIN employees e ON ( c.charge_code = e.code )) ");
                        break;
                    case 1: sbSql.AppendFormat(" INNER JOIN employees e ON ( d.charge_code = e.code )) ");
                        break;
                    case 2: sbSql.AppendFormat(" INNER JOIN employees e ON ( d.data_creator = e.code )) ");
                        break;
                }
                sbSql.AppendLine(_where);
                sbSql.AppendLine(" AND s.midx = d.midx ");
                
                // The purchase and sales branches differ only in the biztype they allow. Their
                // employee filters are the same.
                if (d == 0) {
                    // Purchase data counts only customers whose biztype is BOTH or BUY. The sales
                    // pass uses BOTH or SALE.
                    sbSql.AppendLine("  AND (c.biztype = " + ((int)BizMode.BOTH).ToString() + " OR c.biztype = " + ((int)BizMode.BUY).ToString() + ") ");
                    // fbEmployees.Code.Equals is called before the null check, so a null Code
                    // throws before the null test is reached.
                    if (!fbEmployees.Code.Equals(String.Empty) && fbEmployees.Code != null) {
                        switch (CmbUserType.SelectedIndex) {
                            case 0:
                                // GMod.ConvertToInt turns the selected employee code into a number
                                // before it is put into the SQL. The column compared follows the
                                // type chosen in CmbUserType.
                                sbSql.AppendLine(" AND c.charge_code = " + GMod.ConvertToInt(fbEmployees.Code));
                                break;
                            case 1:
                                sbSql.AppendLine(" AND d.charge_code = " + GMod.ConvertToInt(fbEmployees.Code));
                                break;
                            case 2:
                                sbSql.AppendLine(" AND d.data_creator = " + GMod.ConvertToInt(fbEmployees.Code));
                                break;
                        }

                    }
                }
                else {
                    sbSql.AppendLine("  AND (c.biztype = " + ((int)BizMode.BOTH).ToString() + " OR c.biztype = " + ((int)BizMode.SALE).ToString() + ") ");
                    if (!fbEmployees.Code.Equals(string.Empty) && fbEmployees.Code != null) {
                        switch (CmbUserType.SelectedIndex) {
                            case 0:
                                sbSql.AppendLine(" AND c.charge_code = " + GMod.ConvertToInt(fbEmployees.Code));
                                break;
                            case 1:
                                sbSql.AppendLine(" AND d.charge_code = " + GMod.ConvertToInt(fbEmployees.Code));
                                break;
                            case 2:
                                sbSql.AppendLine(" AND d.data_creator = " + GMod.ConvertToInt(fbEmployees.Code));
                                break;
                        }
                    }
                }


                // Grouping again by employee name gives one slip row per customer and employee,
                // which is the same key the fold loop uses.
                sbSql.AppendLine(_groupBy + ", e.name ");
                sbSql.AppendLine(" UNION ALL ");
                // divi 1 marks payment or receipt rows, and type1 carries their dealtype, which
                // the loop maps to a payment column.
                sbSql.AppendLine(" SELECT 1 AS divi, s.dealtype AS type1, c.comp_alias, c.comp_name, s.ccode,  ");
                sbSql.AppendLine(" e.name as charge_name , ");
                sbSql.AppendLine(" c.ceo_name, ");
                if (GVar.ConfigDB.AddonTaxRefund == true) {
                    if (d == 1) {
                        // For sales, sumtot here is the amount received under this dealtype. The
                        // loop adds it to that payment column and to totrecv.
                        sbSql.AppendLine(" SUM(s.amount) AS sumtot, ");
                        // This is reached only when d == 1, so the receive table check is always
                        // true here.
                        if (_tableName3.Trim() == "receive") {
                            // With tax refund enabled, approvaltype 1 counts as receipted cash and
                            // everything else counts as unreceipted, across every dealtype. The
                            // branch without tax refund below limits both to dealtype 0 and treats
                            // 0 and 4 as unreceipted.
                            sbSql.AppendLine(" SUM(CASE WHEN IFNULL(s.approvaltype,0) = 1 THEN s.amount ELSE 0 END) AS sum_cash_receipt, ");
                            sbSql.AppendLine(" SUM(CASE WHEN IFNULL(s.approvaltype,0) <> 1 THEN s.amount ELSE 0 END) AS sum_cash_no_receipt, ");
                        }
                        else {
                            sbSql.AppendLine(" 0 AS sum_cash_receipt, 0 AS sum_cash_no_receipt, ");
                        }
                        // sumbaln here adds s.taxRefund to the settled amount, so refunds reduce
                        // the outstanding sales balance.
                        sbSql.AppendLine(" SUM(s.dc) AS sumdc, SUM(s.amount + s.dc + s.usepoint + s.taxRefund) AS sumbaln, SUM(s.usepoint) AS sumpoint ");
                        // Refund amounts are split by refund_type through the LEFT JOIN. A receipt
                        // without a refund record adds 0 to both columns.
                        sbSql.AppendLine(", SUM(IF(t.refund_type = 0, t.refund_price, 0)) AS taxRefund1, SUM(IF(t.refund_type = 1, t.refund_price, 0)) AS taxRefund2");
                    }
                    else {
                        // Purchase pass with tax refund on: payments get no refund columns, which
                        // matches the purchase slip SELECT.
                        sbSql.AppendLine(" SUM(s.amount) AS sumtot, 0 AS sum_cash_receipt, 0 AS sum_cash_no_receipt, ");
                        sbSql.AppendLine(" SUM(s.dc) AS sumdc, SUM(s.amount + s.dc + s.usepoint) AS sumbaln, SUM(s.usepoint) AS sumpoint ");
                    }
                }
                else {
                    sbSql.AppendLine(" SUM(s.amount) AS sumtot, ");
                    if (_tableName3.Trim() == "receive") {
                        // Example: a cash receipt (dealtype 0) with approvaltype 2 counts as
                        // receipted, and one with 0, 4 or NULL counts as not receipted. Non-cash
                        // dealtypes add to neither column.
                        sbSql.AppendLine(" SUM(CASE WHEN IFNULL(s.approvaltype,0) NOT IN (0, 4) AND s.dealtype = 0 THEN s.amount ELSE 0 END) AS sum_cash_receipt, ");
                        sbSql.AppendLine(" SUM(CASE WHEN IFNULL(s.approvaltype,0) IN (0, 4) AND s.dealtype = 0 THEN s.amount ELSE 0 END) AS sum_cash_no_receipt, ");
                    }
                    else {
                        sbSql.AppendLine(" 0 AS sum_cash_receipt, 0 AS sum_cash_no_receipt, ");
                    }

                    // Payment sumbaln counts amount, discount and used points as settled value.
                    // This is the figure set against the slip sumbaln for the period balance.
                    sbSql.AppendLine(" SUM(s.dc) AS sumdc, SUM(s.amount + s.dc + s.usepoint) AS sumbaln, SUM(s.usepoint) AS sumpoint ");
                }

                // With tax refund on the sales pass, an extra parenthesis is opened so that the
                // LEFT JOIN taxrefunddata below can close it.
                if (GVar.ConfigDB.AddonTaxRefund == true && d == 1) {
                    sbSql.AppendLine("  FROM  ((( customers AS c INNER JOIN " + _tableName3 + "  AS s  ON ( s.ccode = c.code ))   ");
                }
                else {
                    sbSql.AppendLine("  FROM  (( customers AS c INNER JOIN " + _tableName3 + "  AS s  ON ( s.ccode = c.code ))   ");
                }

                //담당자 타입 적용
                switch (CmbUserType.SelectedIndex) {
                    // Cases 1 and 2 use the payment row's own charge_code and data_creator,
                    // because payments are joined without a detail table.
                    case 0: sbSql.AppendFormat(" INNER JOIN employees e ON ( c.charge_code = e.code )) ");
                        break;
                    case 1: sbSql.AppendFormat(" INNER JOIN employees e ON (s.charge_code = e.code ))  ");
                        break;
                    case 2: sbSql.AppendFormat(" INNER JOIN employees e ON ( s.data_creator = e.code )) ");
                        break;
                }
                if (GVar.ConfigDB.AddonTaxRefund == true && d == 1) {
                    sbSql.AppendFormat("  LEFT JOIN taxrefunddata AS t ON (s.taxRefund_Key = t.midx)) ");
                }

                // The same _where text is reused. Its s alias is now the payment or receive table,
                // so its date and office conditions apply to payment rows.
                sbSql.AppendLine(_where);
                if (d == 0) {
                    sbSql.AppendLine("  AND (c.biztype = " + ((int)BizMode.BOTH).ToString() + " OR c.biztype = " + ((int)BizMode.BUY).ToString() + ") ");
                    if (!fbEmployees.Code.Equals(string.Empty) && fbEmployees.Code != null) {
                        switch (CmbUserType.SelectedIndex) {
                            case 0:
                                sbSql.AppendLine(" AND c.charge_code = " + GMod.ConvertToInt(fbEmployees.Code));
                                break;
                            case 1:
                                sbSql.AppendLine(" AND s.charge_code = " + GMod.ConvertToInt(fbEmployees.Code));
                                break;
                            case 2:
                                sbSql.AppendLine(" AND s.data_creator = " + GMod.ConvertToInt(fbEmployees.Code));
                                break;
                        }

                    }
                }
                else {
                    sbSql.AppendLine("  AND (c.biztype = " + ((int)BizMode.BOTH).ToString() + " OR c.biztype = " + ((int)BizMode.SALE).ToString() + ") ");
                    if (!fbEmployees.Code.Equals(string.Empty) && fbEmployees.Code != null) {
                        switch (CmbUserType.SelectedIndex) {
                            case 0:
                                sbSql.AppendLine(" AND c.charge_code = " + GMod.ConvertToInt(fbEmployees.Code));
                                break;
                            case 1:
                                sbSql.AppendLine(" AND s.charge_code = " + GMod.ConvertToInt(fbEmployees.Code));
                                break;
                            case 2:
                                sbSql.AppendLine(" AND s.data_creator = " + GMod.ConvertToInt(fbEmployees.Code));
                                break;
                        }
                    }
                }
                // Grouping also by dealtype gives one row per payment method per customer. The
                // loop relies on this for type1.
                sbSql.AppendLine(_groupBy + " , s.dealtype ");
                sbSql.AppendLine(" ORDER BY comp_alias, comp_name, ccode, divi ");
                sbSql.ToString();

                // Each pass returns one table holding both slip rows and payment rows, and the
                // loop below reads its columns by name.
                DataTable _tb = GVar.Db.GetDataTable(sbSql.ToString());

                // _ccode and _chargCode hold the key of the group being filled. Because they start
                // empty, the first row always opens a new group.
                string _ccode = string.Empty;
                string _chargCode = string.Empty;
                int i = 0;

                // sumDt becomes the grid source and the stored report table. Its amount columns
                // are double, and the string values assigned below are converted on assignment.
                DataTable sumDt = new DataTable();
                sumDt.Columns.Add("comp_alias", typeof(string));
                sumDt.Columns.Add("comp_name", typeof(string));
                sumDt.Columns.Add("sumtot", typeof(double));
                sumDt.Columns.Add("sumdc", typeof(double));
                sumDt.Columns.Add("cash", typeof(double));
                sumDt.Columns.Add("bank", typeof(double));
                sumDt.Columns.Add("credit", typeof(double));
                sumDt.Columns.Add("bill", typeof(double));
                sumDt.Columns.Add("totrecv", typeof(double));
                sumDt.Columns.Add("sangge", typeof(double));
                sumDt.Columns.Add("sumbaln", typeof(double));
                sumDt.Columns.Add("sumbaln_pay", typeof(double));
                sumDt.Columns.Add("ccode", typeof(string));
                sumDt.Columns.Add("charge_name", typeof(string));
                sumDt.Columns.Add("ceo_name", typeof(string));
                // Refund columns exist only with AddonTaxRefund. The fold loop and the list of
                // total columns check the same flag before touching them.
                if (GVar.ConfigDB.AddonTaxRefund == true) {
                    sumDt.Columns.Add("taxRefund1", typeof(double));
                    sumDt.Columns.Add("taxRefund2", typeof(double));
                }
                sumDt.Columns.Add("cash_receipt", typeof(double));
                sumDt.Columns.Add("cash_no_receipt", typeof(double));
                // divi is the key column passed to AddGrandTotalSummaryRow.
                sumDt.Columns.Add("divi", typeof(int));

                foreach (DataRow _r in _tb.Rows) {
                    // Rows arrive ordered by comp_alias, comp_name, ccode, divi, so one customer's
                    // slip row and payment rows are adjacent. A new summary row starts whenever
                    // ccode or the employee name changes. The same customer under two employees
                    // therefore yields two rows.
                    if (_ccode != _r["ccode"].ToString() || _chargCode != _r["charge_name"].ToString()) {
                        // i is the index of the summary row being filled. It stays 0 for the first
                        // group and advances once per later group, so it always matches the row
                        // just added.
                        if (_ccode != string.Empty) {
                            i++;
                        }

                        _ccode = _r["ccode"].ToString();
                        _chargCode = _r["charge_name"].ToString();
                        DataRow _newRow = sumDt.NewRow();
                        // The row is added before it is filled, and index i reaches it through
                        // sumDt.Rows.
                        sumDt.Rows.Add(_newRow);

                        sumDt.Rows[i]["comp_alias"] = _r["comp_alias"].ToString();
                        sumDt.Rows[i]["comp_name"] = _r["comp_name"].ToString();
                        sumDt.Rows[i]["ccode"] = _r["ccode"].ToString();
                        // Each summary row takes divi from the first source row of its group,
                        // which is 0 when a slip row exists and 1 when only payments exist.
                        // AddGrandTotalSummaryRow is later keyed on this column.
                        sumDt.Rows[i]["divi"] = _r["divi"].ToString();
                        sumDt.Rows[i]["charge_name"] = _r["charge_name"].ToString();
                    }


                    // divi 0 is the slip total from the first SELECT. It sets sumtot and sumbaln
                    // outright rather than adding, because the GROUP BY gives at most one such row
                    // per customer and employee.
                    if (Int32.Parse(_r["divi"].ToString()) == 0) {
                        sumDt.Rows[i]["sumtot"] = _r["sumtot"].ToString();
                        sumDt.Rows[i]["sumbaln"] = _r["sumbaln"].ToString();
                        // A zero discount is skipped. Otherwise it is added to the row's running
                        // discount, so slip discounts and payment discounts are combined.
                        if (double.Parse(_r["sumdc"].ToString()) != 0) {
                            double __val = GMod.ConvertToDouble(sumDt.Rows[i]["sumdc"].ToString()) + GMod.ConvertToDouble(_r["sumdc"].ToString());
                            sumDt.Rows[i]["sumdc"] = __val.ToString();
                        }
                        // ceo_name is set only from slip rows, so a customer with payments only
                        // gets no CEO name.
                        sumDt.Rows[i]["ceo_name"] = _r["ceo_name"].ToString();
                    }
                    else if (Int32.Parse(_r["divi"].ToString()) == 1) {

                        // With point management on, used points are counted as other payment
                        // (bill). They are not added to totrecv.
                        if (GVar.ConfigDB.AddonPointManage) {
                            // Example: 2,000 used points on a row whose bill is already 3,000 make
                            // the bill 5,000.
                            double __val = GMod.ConvertToDouble(sumDt.Rows[i]["bill"].ToString()) + GMod.ConvertToDouble(_r["sumpoint"].ToString());
                            sumDt.Rows[i]["bill"] = __val.ToString();
                        }

                        if (double.Parse(_r["sumdc"].ToString()) != 0) {
                            double __val = GMod.ConvertToDouble(sumDt.Rows[i]["sumdc"].ToString()) + GMod.ConvertToDouble(_r["sumdc"].ToString());
                            sumDt.Rows[i]["sumdc"] = __val.ToString();
                        }
                        // sumbaln_pay accumulates amount + dc + usepoint (+ taxRefund when
                        // enabled) over all payment rows. For example, 9,000 cash + 1,000 dc gives
                        // a sumbaln_pay of 10,000 against a sumtot of 9,000.
                        if (double.Parse(_r["sumbaln"].ToString()) != 0) {
                            double __val = GMod.ConvertToDouble(sumDt.Rows[i]["sumbaln_pay"].ToString()) + GMod.ConvertToDouble(_r["sumbaln"].ToString());
                            sumDt.Rows[i]["sumbaln_pay"] = __val.ToString();
                        }


                        string _field = string.Empty;
                        // type1 is the payment dealtype. 0 goes to cash, 1 to credit, 2 to bank
                        // and 4 to sangge. Every other value, including 3, falls into bill. Each
                        // amount is also added to totrecv, so totrecv equals cash + credit + bank
                        // + sangge + bill minus any point amounts.
                        switch (int.Parse(_r["type1"].ToString())) {
                            case 0:
                                _field = "cash";
                                break;
                            case 1:
                                _field = "credit";
                                break;
                            case 2:
                                _field = "bank";
                                break;
                            case 4:
                                _field = "sangge";
                                break;
                            default:
                                _field = "bill";
                                break;

                        }
                        
                        // Example: cash 5,000 and bank 3,000 rows for one customer give cash
                        // 5,000, bank 3,000 and totrecv 8,000.
                        sumDt.Rows[i][_field] = (GMod.ConvertToDouble(sumDt.Rows[i][_field].ToString()) + GMod.ConvertToDouble(_r["sumtot"].ToString()));
                        sumDt.Rows[i]["totrecv"] = (GMod.ConvertToDouble(sumDt.Rows[i]["totrecv"].ToString()) + GMod.ConvertToDouble(_r["sumtot"].ToString()));

                        if (GVar.ConfigDB.AddonTaxRefund == true) {
                            // Refunds are added up across the customer's payment rows of every
                            // dealtype.
                            sumDt.Rows[i]["taxRefund1"] = (GMod.ConvertToDouble(sumDt.Rows[i]["taxRefund1"].ToString()) + GMod.ConvertToDouble(_r["taxRefund1"].ToString()));
                            sumDt.Rows[i]["taxRefund2"] = (GMod.ConvertToDouble(sumDt.Rows[i]["taxRefund2"].ToString()) + GMod.ConvertToDouble(_r["taxRefund2"].ToString()));
                        }

                        // These are added over the payment rows, so every dealtype's
                        // cash-receipt split is kept.
                        sumDt.Rows[i]["cash_receipt"] = (GMod.ConvertToDouble(sumDt.Rows[i]["cash_receipt"].ToString()) + GMod.ConvertToDouble(_r["sum_cash_receipt"].ToString()));
                        sumDt.Rows[i]["cash_no_receipt"] = (GMod.ConvertToDouble(sumDt.Rows[i]["cash_no_receipt"].ToString()) + GMod.ConvertToDouble(_r["sum_cash_no_receipt"].ToString()));
                    }

                }

                // buyDatatable and saleDatatable are always assigned by the end of the loop. The
                // row-count checks near the end rely on this and do no null check.
                if (d == 0) {
                    // The grid binds to sumDt before the grand total row is appended to that same
                    // table.
                    this.dataGrid1.ItemsSource = sumDt;
                    this.buyDatatable = sumDt;
                }
                else {
                    this.dataGrid2.ItemsSource = sumDt;
                    this.saleDatatable = sumDt;
                }
                if (sumDt.Rows.Count > 0) {
                    String[] _cnvFldSumm;
                    if (GVar.ConfigDB.AddonTaxRefund == true) {
                        // The refund columns are in the total list only when they exist in sumDt.
                        _cnvFldSumm = new String[] { "sumtot", "sumdc", "cash", "bank", "credit", "bill", "sumbaln", "sangge", "totrecv", "sumbaln_pay", "cash_receipt", "cash_no_receipt", "taxRefund1", "taxRefund2" };
                    }
                    else {
                        _cnvFldSumm = new String[] { "sumtot", "sumdc", "cash", "bank", "credit", "bill", "sumbaln", "sangge", "totrecv", "sumbaln_pay", "cash_receipt", "cash_no_receipt" };
                    }
                    if (d == 0) {
                        // The grand total label goes into whichever name column is visible, so it
                        // can be seen on screen.
                        if (this.dataGrid1.Columns["comp_alias"].Visible) {
                            this.dataGrid1.AddGrandTotalSummaryRow(sumDt, "divi", _cnvFldSumm, Properties.Resources.Str04450, "comp_alias");
                        }
                        else {
                            this.dataGrid1.AddGrandTotalSummaryRow(sumDt, "divi", _cnvFldSumm, Properties.Resources.Str04450, "comp_name");
                        }
                    }
                    else {
                        if (this.dataGrid2.Columns["comp_alias"].Visible) {
                            this.dataGrid2.AddGrandTotalSummaryRow(sumDt, "divi", _cnvFldSumm, Properties.Resources.Str04450, "comp_alias");
                        }
                        else {
                            this.dataGrid2.AddGrandTotalSummaryRow(sumDt, "divi", _cnvFldSumm, Properties.Resources.Str04450, "comp_name");
                        }
                    }
                }

                //월초 누계 가져오기
                if (!GVar.ConfigDB.AddonCyderio ||
                    GVar.Auth.CheckAuth("CashBookSaveUC", AuthorityType.VIEW_OR_USE, false, true, false)) {
                    // Payable side: the period's net amount owed comes from the total row, the
                    // balance up to the end date from GetCurnBalance, and their difference becomes
                    // the earlier balance.
                    if (d == 0) {
                        //--미지급금--
                        double resultPre = 0;
                        if (sumDt.Rows.Count > 0) {
                            // This reads the last row of sumDt, which is the grand total row that
                            // AddGrandTotalSummaryRow appended above. For example, a sumbaln total
                            // of 50,000 and a sumbaln_pay total of 30,000 give 20,000 owed for the
                            // period. If no row exists the result stays 0.
                            resultPre = GMod.ConvertToDouble(sumDt.Rows[sumDt.Rows.Count - 1]["sumbaln"].ToString()) - GMod.ConvertToDouble(sumDt.Rows[sumDt.Rows.Count - 1]["sumbaln_pay"].ToString());
                        }
                        this.txtThedayUnpaid.Text = resultPre.ToString();

                        // The date is parsed as text, so dtpDate.Text2 must hold a date string
                        // DateTime.Parse accepts under the current culture.
                        DateTime dtest = DateTime.Parse(this.dtpDate.Text2);
                        // _ccode 0 asks GetCurnBalance for all customers together rather than for
                        // one customer.
                        double resultAll = this.GetCurnBalance(GVar.Db, 0, BizMode.BUY, dtest);
                        this.txtAllUnpaid.Text = resultAll.ToString();

                        // The previous-day balance is derived rather than queried. The balance at
                        // the end of Text2 minus the period movement gives, for example, 120,000 -
                        // 20,000 = 100,000.
                        double resultBefre = resultAll - resultPre;
                        this.txtLastdayUnpaid.Text = resultBefre.ToString();
                    }
                    else {
                        //--미수금--
                        double resultPre = 0;
                        if (sumDt.Rows.Count > 0) {
                            resultPre = GMod.ConvertToDouble(sumDt.Rows[sumDt.Rows.Count - 1]["sumbaln"].ToString()) - GMod.ConvertToDouble(sumDt.Rows[sumDt.Rows.Count - 1]["sumbaln_pay"].ToString());
                        }
                        this.txtThedayArrear.Text = resultPre.ToString();

                        DateTime dtest = DateTime.Parse(this.dtpDate.Text2);
                        // BizMode.SALE makes GetCurnBalance read begin_recvbl together with the
                        // sale and receive tables.
                        double resultAll = this.GetCurnBalance(GVar.Db, 0, BizMode.SALE, dtest);
                        this.txtAllArrear.Text = resultAll.ToString();

                        double resultBefre = resultAll - resultPre;
                        this.txtLastdayArrear.Text = resultBefre.ToString();
                    }
                }
            }

            // The cash book sections, and the cash and bank balances, are skipped when the Cyderio
            // addon is on and the user lacks CashBookSaveUC view rights. The matching text boxes
            // then keep their previous values.
            if (!GVar.ConfigDB.AddonCyderio ||
                GVar.Auth.CheckAuth("CashBookSaveUC", AuthorityType.VIEW_OR_USE, false, true, false)) {
                // dtTemp is shared by the income and outlay passes. Only a pass that finds rows
                // assigns it and binds its grid.
                DataTable dtTemp = null;

                for (int j = 0; j <= 1; j++) {
                    if (j == 0) {
                        StringBuilder sb = new StringBuilder();
                        // IFNULL turns missing income or outlay into 0, so the row filters compare
                        // numbers.
                        sb.Append("SELECT IFNULL(a.income, 0) AS income, IFNULL(a.outlay,0) AS outlay, a.ctype, ");
                        sb.AppendLine("a.detail AS acntname, b.name AS accountname, ");
                        // ctype 0 is cash, 1 is card and 2 is bank. A row of any other ctype
                        // leaves all three columns NULL and gets an income_tot of 0.
                        sb.AppendLine(" CASE a.ctype WHEN 0 THEN a.income ");
                        sb.AppendLine(" END AS income_cash,");

                        sb.AppendLine(" CASE a.ctype WHEN 1 THEN a.income ");
                        sb.AppendLine(" END AS income_card,");

                        sb.AppendLine(" CASE a.ctype WHEN 2 THEN a.income ");
                        sb.AppendLine(" END AS income_bank");

                        sb.AppendLine(", 0.0 AS income_tot, 0.0 AS outlay_tot");

                        sb.Append(" FROM cashbook a");
                        sb.AppendFormat(" INNER JOIN {0} b ON a.acntcode = b.code", "cashbook_accounts");
                        if (GVar.ConfigDB.AddonOfficesDirector) {
                            sb.AppendFormat(" INNER JOIN office_x_office ox ON (a.ocode = ox.sub_ocode AND ox.ocode = {0})", GVar.LoginUser.OfficeCode);
                        }
                        // Dates are inserted without a format here, so Text1 and Text2 go into the
                        // SQL exactly as typed.
                        sb.AppendFormat(" WHERE a.sdate BETWEEN '{0}' AND '{1}'", this.dtpDate.Text1, this.dtpDate.Text2);
                        if (this.cmbOffice.SelectedIndex > 0) {
                            // The cash book is filtered by its own office only. The share-view
                            // flags do not apply to it.
                            sb.AppendFormat(" AND a.ocode = {0}", this.cmbOffice.SelectedValue);
                        }

                        // Cash book transfer entries are always excluded here, whatever
                        // isCheckedNotAddTransfer says. That flag affects only the balances from
                        // GetPrevMoney.
                        sb.AppendLine(" AND transfer = 0 AND (income <> 0)");
                        sb.AppendLine(" ORDER BY a.code ");

                        // m_dtTable is reused for both the income and the outlay query, so the
                        // previous result is disposed before each reload.
                        if (m_dtTable != null) {
                            this.m_dtTable.Dispose();
                        }

                        this.m_dtTable = GVar.Db.GetDataTable(sb.ToString());

                        // A null result returns early from RefreshSheet, so the cursor stays on
                        // Wait and dataGrid5 is not refreshed.
                        if (this.m_dtTable == null) return;

                        // The view keeps rows with nonzero income, and ToTable copies them into a
                        // separate table, so changes made for the grid leave m_dtTable untouched.
                        DataView dv = new DataView(this.m_dtTable);
                        dv.RowFilter = "income <> 0";

                        if (dv.Count > 0) {
                            dtTemp = dv.ToTable();

                            foreach (DataRow dr in dtTemp.Rows) {
                                // NULL columns convert to 0, so each row's total is just the
                                // amount in its own ctype column.
                                dr["income_tot"] = (GMod.ConvertToDouble(dr["income_cash"].ToString()) + GMod.ConvertToDouble(dr["income_bank"].ToString()) + GMod.ConvertToDouble(dr["income_card"].ToString()));
                            }
                            this.dataGrid3.ItemsSource = dtTemp;
                            this.incomeDatatable = dtTemp;

                            string[] _cnvFldSumm = new string[] { "income_cash", "income_bank", "income_card", "income_tot" };
                            
                            if (dtTemp != null) {
                                // acntname is both the key column and the label column, so the
                                // total label appears in the description column.
                                this.dataGrid3.AddGrandTotalSummaryRow(dtTemp, "acntname", _cnvFldSumm, Properties.Resources.Str04450, "acntname");
                            }
                        }
                    }
                    else {
                        StringBuilder sb = new StringBuilder();
                        // Same shape as the income query, with outlay in the ctype columns.
                        // income_tot and outlay_tot start as 0.0, and outlay_tot is filled in C#
                        // below.
                        sb.Append("SELECT IFNULL(a.income, 0) AS income, IFNULL(a.outlay,0) AS outlay, a.ctype, ");
                        sb.AppendLine("a.detail AS acntname, b.name AS accountname, ");
                        sb.AppendLine(" CASE a.ctype WHEN 0 THEN a.outlay ");
                        sb.AppendLine(" END AS outlay_cash,");

                        sb.AppendLine(" CASE a.ctype WHEN 1 THEN a.outlay ");
                        sb.AppendLine(" END AS outlay_card,");

                        sb.AppendLine(" CASE a.ctype WHEN 2 THEN a.outlay ");
                        sb.AppendLine(" END AS outlay_bank ");

                        sb.AppendLine(", 0.0 AS income_tot, 0.0 AS outlay_tot");
                        sb.Append(" FROM cashbook a");
                        sb.AppendFormat(" INNER JOIN {0} b ON a.acntcode = b.code", "cashbook_accounts");
                        if (GVar.ConfigDB.AddonOfficesDirector) {
                            sb.AppendFormat(" INNER JOIN office_x_office ox ON (a.ocode = ox.sub_ocode AND ox.ocode = {0})", GVar.LoginUser.OfficeCode);
                        }
                        sb.AppendFormat(" WHERE a.sdate BETWEEN '{0}' AND '{1}'", this.dtpDate.Text1, this.dtpDate.Text2);
                        if (this.cmbOffice.SelectedIndex > 0) {
                            sb.AppendFormat(" AND a.ocode = {0}", this.cmbOffice.SelectedValue);
                        }
                        // Only non-transfer rows with nonzero outlay are listed.
                        sb.AppendLine(" AND transfer = 0 AND (outlay <> 0)");
                        sb.AppendLine(" ORDER BY a.code ");

                        if (this.m_dtTable != null) {
                            this.m_dtTable.Dispose();
                        }

                        this.m_dtTable = GVar.Db.GetDataTable(sb.ToString());

                        if (this.m_dtTable == null) return;

                        DataView dv = new DataView(this.m_dtTable);
                        dv.RowFilter = "outlay <> 0";

                        if (dv.Count > 0) {
                            dtTemp = dv.ToTable();
                            foreach (DataRow dr in dtTemp.Rows) {
                                // Example: an outlay row with ctype 2 and 30,000 has outlay_bank
                                // 30,000 and the other two columns NULL, so outlay_tot is 30,000.
                                dr["outlay_tot"] = (GMod.ConvertToDouble(dr["outlay_cash"].ToString()) + GMod.ConvertToDouble(dr["outlay_bank"].ToString()) + GMod.ConvertToDouble(dr["outlay_card"].ToString()));
                            }
                            this.dataGrid4.ItemsSource = dtTemp;
                            this.outlayDatatable = dtTemp;

                            string[] _cnvFldSumm = new string[] { "outlay_cash", "outlay_bank", "outlay_card", "outlay_tot" };

                            if (dtTemp != null) {
                                this.dataGrid4.AddGrandTotalSummaryRow(dtTemp, "acntname", _cnvFldSumm, Properties.Resources.Str04450, "acntname");
                            }
                        }
                    }

                    //--입출금현황 가져오기 - 금일
                    {
                        double resultPre = 0;
                        // The balance before Text1 is the previous-day figure. The balance before
                        // Text2 + 1 day includes the whole range. Their difference is the period
                        // movement, for example 800,000 - 500,000 = 300,000.
                        resultPre = this.GetPrevMoney(this.dtpDate.Text1, 0, this.isCheckedNotAddTransfer);
                        // txtLastdayCash gets the cash balance before the start date.
                        this.txtLastdayCash.Text = resultPre.ToString();

                        //--입출금현황 가져오기 - 전체
                        {
                            double resultAll = 0;
                            DateTime dtest = DateTime.Parse(this.dtpDate.Text2);
                            // One day is added because GetPrevMoney sums only rows strictly before
                            // the date it receives, so this way the end date itself is included.
                            dtest = dtest.AddDays(1);
                            // The date is passed as yyyy-MM-dd text, which GetPrevMoney inserts
                            // into its SQL.
                            resultAll = this.GetPrevMoney(dtest.ToString("yyyy-MM-dd"), 0, this.isCheckedNotAddTransfer);
                            this.txtAllCash.Text = resultAll.ToString();

                            this.txtThedayCash.Text = (resultAll - resultPre).ToString();
                        }
                    }

                    //--입출금현황 가져오기 - 금일
                    {
                        double resultPre = 0;
                        // paymentType 2 is bank. GetPrevMoney also adds bankbook opening balances
                        // for this type.
                        resultPre = this.GetPrevMoney(this.dtpDate.Text1, 2, this.isCheckedNotAddTransfer);
                        this.txtLastdayBank.Text = resultPre.ToString();

                        //--입출금현황 가져오기 - 전체
                        {
                            double resultAll = 0;
                            DateTime dtest = DateTime.Parse(this.dtpDate.Text2);
                            dtest = dtest.AddDays(1);
                            resultAll = this.GetPrevMoney(dtest.ToString("yyyy-MM-dd"), 2, this.isCheckedNotAddTransfer);
                            this.txtAllBank.Text = resultAll.ToString();

                            // Example: a bank balance of 2,000,000 before the start and 2,150,000
                            // after the end shows 150,000 for the period.
                            this.txtThedayBank.Text = (resultAll - resultPre).ToString();
                        }
                    }
                }
            }

            // dataGrid5 shows the twelve text box values as one row. An empty text leaves the cell
            // DBNull instead of 0.
            DataTable _tbTemp = new DataTable();
            // Column names match dataGrid5's fields. Each value comes from a text box set earlier
            // in this method or kept from a previous query.
            _tbTemp.Columns.Add("txtThedayCash", typeof(double));
            _tbTemp.Columns.Add("txtLastdayCash", typeof(double));
            _tbTemp.Columns.Add("txtAllCash", typeof(double));
            _tbTemp.Columns.Add("txtThedayBank", typeof(double));
            _tbTemp.Columns.Add("txtLastdayBank", typeof(double));
            _tbTemp.Columns.Add("txtAllBank", typeof(double));
            _tbTemp.Columns.Add("txtThedayUnpaid", typeof(double));
            _tbTemp.Columns.Add("txtLastdayUnpaid", typeof(double));
            _tbTemp.Columns.Add("txtAllUnpaid", typeof(double));
            _tbTemp.Columns.Add("txtThedayArrear", typeof(double));
            _tbTemp.Columns.Add("txtLastdayArrear", typeof(double));
            _tbTemp.Columns.Add("txtAllArrear", typeof(double));
            if (GVar.ConfigDB.AddonTaxRefund == true) {
                _tbTemp.Columns.Add("taxRefund1", typeof(double));
                _tbTemp.Columns.Add("taxRefund2", typeof(double));
            }

            // A single row is added, then filled only where the matching text box has text.
            DataRow _tbNewRow = _tbTemp.NewRow();
            _tbTemp.Rows.Add(_tbNewRow);

            if (this.txtThedayCash.Text != string.Empty) {
                _tbTemp.Rows[0]["txtThedayCash"] = this.txtThedayCash.Text;
            }
            if (this.txtLastdayCash.Text != string.Empty) {
                _tbTemp.Rows[0]["txtLastdayCash"] = this.txtLastdayCash.Text;
            }
            if (this.txtAllCash.Text != string.Empty) {
                _tbTemp.Rows[0]["txtAllCash"] = this.txtAllCash.Text;
            }
            if (this.txtThedayBank.Text != string.Empty) {
                _tbTemp.Rows[0]["txtThedayBank"] = this.txtThedayBank.Text;
            }
            if (this.txtLastdayBank.Text != string.Empty) {
                _tbTemp.Rows[0]["txtLastdayBank"] = this.txtLastdayBank.Text;
            }
            if (this.txtAllBank.Text != string.Empty) {
                _tbTemp.Rows[0]["txtAllBank"] = this.txtAllBank.Text;
            }
            if (this.txtThedayUnpaid.Text != string.Empty) {
                _tbTemp.Rows[0]["txtThedayUnpaid"] = this.txtThedayUnpaid.Text;
            }
            if (this.txtLastdayUnpaid.Text != string.Empty) {
                _tbTemp.Rows[0]["txtLastdayUnpaid"] = this.txtLastdayUnpaid.Text;
            }
            if (this.txtAllUnpaid.Text != string.Empty) {
                _tbTemp.Rows[0]["txtAllUnpaid"] = this.txtAllUnpaid.Text;
            }
            if (this.txtThedayArrear.Text != string.Empty) {
                _tbTemp.Rows[0]["txtThedayArrear"] = this.txtThedayArrear.Text;
            }
            if (this.txtLastdayArrear.Text != string.Empty) {
                _tbTemp.Rows[0]["txtLastdayArrear"] = this.txtLastdayArrear.Text;
            }
            if (this.txtAllArrear.Text != string.Empty) {
                _tbTemp.Rows[0]["txtAllArrear"] = this.txtAllArrear.Text;
            }

            this.dataGrid5.ItemsSource = _tbTemp;

            // incomeDatatable and outlayDatatable stay null when the cash book part is skipped or
            // returns no rows, hence the null checks.
            if (this.buyDatatable.Rows.Count > 0 || this.saleDatatable.Rows.Count > 0 || this.incomeDatatable != null && this.incomeDatatable.Rows.Count > 0 || this.outlayDatatable != null && this.outlayDatatable.Rows.Count > 0) {
                // The success message appears only when some section has rows. The cursor is reset
                // either way.
                FloatMsg.Show(Properties.Resources.MSG_VIEW_SUCC, false, 1000);
            }
            this.Cursor = Cursors.Arrow;
        }


        /// <summary>
        /// This builds a comma-join purchase and payment UNION without a detail join condition or
        /// an employee column.
        /// </summary>
        private string GetSqlSelect(string tableName, string where, string groupby, string tableName2)
        {
            // The detail table follows the master name: sale_m pairs with sale_d, and any other
            // name with buy_d.
            string tableNameDet = "buy_d";
            if (tableName == "sale_m") {
                tableNameDet = "sale_d";
            }

            // The first column has no alias, and a UNION takes its column names from the first
            // SELECT.
            string select = " 0, 1 AS type1, c.comp_alias, c.comp_name, s.ccode ";
            if (this.chkAddVat.IsChecked == false) {
                select += ",  SUM(d.tot_amt - d.vat) AS sumtot ";
            }
            else {
                select += ",  SUM(d.tot_amt) AS sumtot ";
            }
            select += ", SUM(d.dc) AS sumdc, SUM(d.tot_amt) AS sumbaln, 0 AS sumpoint  ";
            // Tables are comma-joined, so the where text passed in has to carry the join
            // conditions.
            select = select + " FROM " + tableName + " AS s, customers AS c , " + tableNameDet + " AS d ";
            select += where;
            select += groupby;

            select += " UNION ALL ";
            select += " SELECT 1, s.dealtype AS type1, c.comp_alias, c.comp_name, s.ccode ";
            if (GVar.ConfigDB.AddonTaxRefund == true) {
                // With tax refund, the refund is added to sumtot as well as to sumbaln.
                select += " , SUM(s.amount + s.taxRefund) AS sumtot, SUM(s.dc) AS sumdc, SUM(s.amount + s.dc + s.usepoint + s.taxRefund) AS sumbaln, SUM(s.usepoint) AS sumpoint ";
            }
            else {
                select += " , SUM(s.amount) AS sumtot, SUM(s.dc) AS sumdc, SUM(s.amount + s.dc + s.usepoint) AS sumbaln, SUM(s.usepoint) AS sumpoint ";
            }
            select = select + " FROM " + tableName2 + " AS s, customers AS c ";
            select += where;
            // s.dealtype is appended right after groupby, so the groupby text must end with a
            // comma.
            select = select + groupby + " s.dealtype ";
            select += " ORDER BY comp_alias, comp_name, ccode ";

            return select;
        }

        /// <summary>
        /// 이전 입출금현황
        /// </summary>
        /// <param name="destdate"></param>
        /// <param name="paymentType"></param>
        /// <param name="bNotAddTransfer"></param>
        /// <returns></returns>
        private double GetPrevMoney(string destdate, int paymentType, bool bNotAddTransfer = false)
        {
            // Returns the net cash (paymentType 0) or bank (2) balance before destdate by adding
            // up the rows of a UNION ALL. The rows are negated payments, receipts, cash book
            // income minus outlay, bank opening balances for type 2, and the carried-forward total
            // when that option is on.
            int ocode = -1;
            double totalResult = 0;

            // This throws if cmbOffice has no selected value. 0 or less, the ALL item, skips
            // office filtering.
            ocode = int.Parse(this.cmbOffice.SelectedValue.ToString());

            StringBuilder sbSql = new StringBuilder();

            // Money paid to suppliers reduces the balance, so the payment sum is negated.
            sbSql.AppendLine("SELECT SUM(a.amount)*-1 ");
            sbSql.AppendLine("FROM payment AS a INNER JOIN customers AS c ");
            sbSql.AppendLine("ON a.ccode = c.code ");
            if (GVar.ConfigDB.AddonOfficesDirector) {
                if (this.isCheckedShareView == false) {
                    // Office visibility follows the same share-view rule as RefreshSheet: either
                    // the payment's office or the customer's office.
                    sbSql.AppendFormat(" INNER JOIN office_x_office ox ON (a.ocode = ox.sub_ocode AND ox.ocode = {0})", GVar.LoginUser.OfficeCode);
                }
                else {
                    sbSql.AppendFormat(" INNER JOIN office_x_office ox ON (c.ocode = ox.sub_ocode AND ox.ocode = {0})", GVar.LoginUser.OfficeCode);
                }
            }
            // With carry-forward on, only rows after sPrevDate are summed here. The total up to
            // that date comes from daily_prev_sum below.
            if (!isCheckedSumPrev) {
                // Rows are counted strictly before destdate, so callers pass the day after the
                // last day they want counted.
                sbSql.AppendFormat(" WHERE a.dealdate < '{0:yyyy-MM-dd}'", destdate);
            }
            else {
                // Both bounds are exclusive, so rows dated on sPrevDate are not summed here. The
                // sPrevDate text goes into the SQL unformatted.
                sbSql.AppendFormat(" WHERE a.dealdate > '{0}' AND a.dealdate < '{1:yyyy-MM-dd}'", sPrevDate, destdate);
            }
            if (ocode > 0) {
                if (this.isCheckedShareView == false) {

                    if (this.isCheckedShareView2) {
                        sbSql.AppendFormat(" AND (c.ocode = {0} OR  c.custshare = TRUE)", ocode);
                    }
                    else {
                        sbSql.AppendFormat(" AND a.ocode = {0}", ocode);
                    }
                }
                else {

                    if (this.isCheckedShareView2) {
                        sbSql.AppendFormat(" AND (c.ocode = {0} OR  c.custshare = TRUE)", ocode);
                    }
                    else {
                        sbSql.AppendFormat(" AND c.ocode = {0}", ocode);
                    }
                }
            }
            // Zero amounts are skipped and only the requested dealtype counts, so cash payments
            // feed the cash balance and bank payments feed the bank balance.
            sbSql.AppendLine(" AND a.amount <> 0");
            sbSql.AppendLine(" AND a.dealtype = " + paymentType.ToString());
            sbSql.AppendLine(" UNION ALL ");

            if (GVar.ConfigDB.AddonTaxRefund == true) {
                // Only refund_type 1 amounts are added to receipts. Type 0 refunds do not count
                // toward the balance.
                sbSql.AppendLine("SELECT SUM(a.amount) + SUM(IF(t.refund_type = 1, t.refund_price, 0))");
            }
            else {
                sbSql.AppendLine("SELECT SUM(a.amount) ");
            }

            sbSql.AppendLine("FROM receive AS a INNER JOIN customers AS c ");
            sbSql.AppendLine("ON a.ccode = c.code ");
            if (GVar.ConfigDB.AddonOfficesDirector) {
                if (this.isCheckedShareView == false) {
                    sbSql.AppendFormat(" INNER JOIN office_x_office ox ON (a.ocode = ox.sub_ocode AND ox.ocode = {0})", GVar.LoginUser.OfficeCode);
                }
                else {
                    sbSql.AppendFormat(" INNER JOIN office_x_office ox ON (c.ocode = ox.sub_ocode AND ox.ocode = {0})", GVar.LoginUser.OfficeCode);
                }
            }
            if (GVar.ConfigDB.AddonTaxRefund == true) {
                // The LEFT JOIN keeps receipts that have no refund record, and their refund term
                // adds 0.
                sbSql.AppendLine(" LEFT JOIN taxrefunddata AS t ON a.taxRefund_Key = t.midx");
            }
            if (!isCheckedSumPrev) {
                sbSql.AppendFormat(" WHERE a.dealdate < '{0:yyyy-MM-dd}'", destdate);
            }
            else {
                sbSql.AppendFormat(" WHERE a.dealdate > '{0}' AND a.dealdate < '{1:yyyy-MM-dd}'", sPrevDate, destdate);
            }
            if (ocode > 0) {
                if (this.isCheckedShareView == false) {

                    if (this.isCheckedShareView2) {
                        sbSql.AppendFormat(" AND (c.ocode = {0} OR  c.custshare = TRUE)", ocode);
                    }
                    else {
                        sbSql.AppendFormat(" AND a.ocode = {0}", ocode);
                    }
                }
                else {

                    if (this.isCheckedShareView2) {
                        sbSql.AppendFormat(" AND (c.ocode = {0} OR  c.custshare = TRUE)", ocode);
                    }
                    else {
                        sbSql.AppendFormat(" AND c.ocode = {0}", ocode);
                    }
                }
            }
            sbSql.AppendLine(" AND a.amount <> 0");
            sbSql.AppendLine(" AND a.dealtype = " + paymentType.ToString());
            sbSql.AppendLine(" UNION ALL ");

            // Cash book rows of the matching ctype add their income and subtract their outlay,
            // with NULL read as 0.
            sbSql.AppendLine("SELECT SUM(IFNULL(a.income,0)  - IFNULL(a.outlay,0)) ");
            sbSql.AppendLine("FROM cashbook as a ");
            if (GVar.ConfigDB.AddonOfficesDirector) {
                sbSql.AppendFormat(" INNER JOIN office_x_office ox ON (a.ocode = ox.sub_ocode AND ox.ocode = {0})", GVar.LoginUser.OfficeCode);
            }
            if (!isCheckedSumPrev) {
                sbSql.AppendFormat(" WHERE a.sdate < '{0:yyyy-MM-dd}'", destdate);
            }
            else {
                sbSql.AppendFormat(" WHERE a.sdate > '{0}' AND a.sdate < '{1:yyyy-MM-dd}'", sPrevDate, destdate);
            }
            if (bNotAddTransfer) {
                sbSql.AppendLine(" AND a.transfer = 0 ");
            }
            // The cash book uses its own ocode only, even when the share-view options are on.
            if (ocode > 0) {
                sbSql.AppendLine(" AND a.ocode = " + ocode.ToString());
            }
            sbSql.AppendLine(" AND a.ctype = " + paymentType.ToString());
            if (paymentType == 2) {
                sbSql.AppendLine(" UNION ALL ");
                // yyyymm = 0 selects the initial opening balance of each bankbook.
                sbSql.AppendLine(" SELECT SUM(IFNULL(b.begin_amount,0)) ");
                // Opening balances have no date filter, so they count toward every destdate.
                sbSql.AppendLine("FROM bankbook AS a INNER JOIN bankbook_begin AS b ON (a.nidx = b.bankbook_code)");
                if (ocode > 0) {
                    sbSql.AppendFormat(" WHERE b.yyyymm = 0 AND a.ocode = {0}", ocode);
                }
                else {
                    sbSql.AppendFormat(" WHERE b.yyyymm = 0");
                }
            }

            //합계자료이월처리 미포함분
            if (isCheckedSumPrev) {
                // The carry-forward row is picked by office, both share flags, the transfer flag
                // and the dealtype.
                sbSql.AppendLine(" UNION ALL ");
                sbSql.AppendLine(" SELECT SUM(tot_amt) AS total ");
                sbSql.AppendLine(" FROM daily_prev_sum ");
                sbSql.AppendLine(" WHERE 1=1 ");
                sbSql.AppendLine(" AND type = 4");
                if (cmbOffice.SelectedIndex > 0) {
                    sbSql.AppendLine(" AND ocode = " + cmbOffice.SelectedValue?.ToString());
                }
                sbSql.AppendLine(" AND share_ocode = " + (isCheckedShareView ? "1 " : "0 "));
                sbSql.AppendLine(" AND share_cust = " + (isCheckedShareView2 ? "1 " : "0 "));
                sbSql.AppendLine(" AND add_transfer = " + (isCheckedNotAddTransfer ? "1 " : "0 "));
                // Cash (0) is looked up in daily_prev_sum under dealtype 1, and other types use
                // their own value. In this query type 4 is the cash and bank row kind.
                sbSql.AppendLine(" AND dealtype = " + (paymentType == 0 ? 1 : paymentType).ToString());

            }

            // Each UNION branch returns one row with a single SUM column, and the loop adds those
            // rows together.
            DataTable _tb = GVar.Db.GetDataTable(sbSql.ToString());
            if (_tb.Rows.Count > 0) {
                foreach (DataRow _r in _tb.Rows) {
                    // SUM over no rows returns NULL, which converts to an empty string. Such
                    // branches are skipped, so an empty result counts as 0.
                    if (_r[0].ToString() != "") {
                        // Example: payments -300,000, receipts 500,000 and cash book 100,000 give
                        // a balance of 300,000.
                        totalResult = totalResult + double.Parse(_r[0].ToString());
                    }
                }
            }
            if (_tb != null) {
                _tb.Dispose();
            }

            return totalResult;
        }

        /// <summary>
        ///   미수금/미지급금의 현재잔액
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_ccode"></param>
        /// <param name="_bizMode"></param>
        /// <param name="_date"></param>
        /// <returns></returns>
        public double GetCurnBalance(Database _db, int _ccode, BizMode _bizMode, DateTime _date)
        {
            // Computes the outstanding payable or receivable up to _date as the opening balance
            // plus slip totals minus payments. The sums run from the opening month, or from the
            // day after sPrevDate when carry-forward is on. BOTH returns 0 at once.
            string _sql;
            string _beginMonth;
            string _startDate;
            double _resultVal;

            string _beginField = "";
            string _tbName1 = "";
            string _tbName2 = "";
            string _tbName3 = "";
            System.Data.DataRow _row = null;

            if (_bizMode.Equals(BizMode.BOTH)) {
                return 0;
            }

            if (_bizMode.Equals(BizMode.BUY))    //매입
            {
                _beginField = "begin_arrear";
                _tbName1 = "buy_m";
                _tbName2 = "buy_d";
                _tbName3 = "payment";
            }
            else                            //매출
            {
                _beginField = "begin_recvbl";
                _tbName1 = "sale_m";
                _tbName2 = "sale_d";
                _tbName3 = "receive";
            }

            // The yyyy-MM text returned here sets both the start date and the yyyymm key of the
            // opening balance.
            _beginMonth = CallaVel.DbObject.Options.GetLastBeginMonth(_db, _date);
            // Without carry-forward, the sum starts at the first day of the last opening month, or
            // at 0000-01-01 when there is no such month. With carry-forward it starts the day
            // after sPrevDate, read as yyyy-MM-dd or else as a current-culture date.
            if (!isCheckedSumPrev) {
                if (_beginMonth != "0000-00") {
                    _startDate = _beginMonth + "-01";
                }
                else {
                    _startDate = "0000-01-01";
                }
            }
            else {
                DateTime dt;
                // sPrevDate's default is DateTime.Today.ToString text, which the exact parse
                // rejects, so the current-culture parse below handles it.
                if (!DateTime.TryParseExact(sPrevDate, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out dt)) {
                    dt = DateTime.Parse(sPrevDate);
                }
                dt = dt.AddDays(1);
                _startDate = dt.ToString("yyyy-MM-dd");
            }



            //기초금 읽기
            if (_ccode == 0) {
                // 전체
                _sql = " SELECT SUM(b." + _beginField + " ) AS " + _beginField;
                _sql += " FROM customers AS c";
                _sql += " INNER JOIN customer_begin_balance AS b ON (c.code = b.ccode)";
                if (GVar.ConfigDB.AddonOfficesDirector) {
                    _sql += " INNER JOIN office_x_office ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";
                }
                // The opening month's hyphen is removed to match yyyymm, so 2020-03 becomes
                // 202003.
                _sql += " WHERE b.yyyymm = " + _beginMonth.Replace("-", "");
                // Opening balances are always filtered by biztype, whether or not isCheckedBizMode
                // is set.
                _sql += " AND (c.biztype = " + ((int)BizMode.BOTH).ToString() + " OR c.biztype = " + ((int)_bizMode).ToString() + ")";
            }
            else {
                _sql = " SELECT SUM(b." + _beginField + " ) AS " + _beginField;
                _sql += " FROM customers AS c";
                _sql += " INNER JOIN customer_begin_balance AS b ON (c.code = b.ccode)";
                if (GVar.ConfigDB.AddonOfficesDirector) {
                    _sql += " INNER JOIN office_x_office ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";
                }
                _sql += " WHERE  b.ccode = " + _ccode.ToString() + " AND b.yyyymm = " + _beginMonth.Replace("-", "");
                _sql += " AND (c.biztype = " + ((int)BizMode.BOTH).ToString() + " OR c.biztype = " + ((int)_bizMode).ToString() + ")";
            }
            //지점별 조회
            if (this.cmbOffice.SelectedIndex > 0)
                _sql += string.Format(" AND c.ocode = {0}", this.cmbOffice.SelectedValue);

            // If no row comes back, or the sum is NULL, the opening balance stays at 0.
            _row = GVar.Db.GetDataRow(_sql);

            if (_row != null && _row[_beginField] != DBNull.Value) {
                _resultVal = double.Parse(_row[_beginField].ToString());
            }
            else {
                _resultVal = 0;
            }

            //매입/매출액 읽기
            if (_ccode == 0) {
                // With carry-forward, the slip sum is wrapped in an outer SUM together with the
                // daily_prev_sum row, so a single total column comes back.
                if (isCheckedSumPrev)  // 합계자료이월
                {
                    _sql = "SELECT SUM(prev.total) AS total ";
                    _sql += " FROM (";
                }
                else {
                    _sql = string.Empty;
                }

                // 전체
                _sql = _sql + "SELECT sum(b.tot_amt) as total FROM " + _tbName1 + " AS a INNER JOIN " + _tbName2 + " AS b ON (a.midx = b.midx)";
                _sql += " INNER JOIN customers AS c ON (a.ccode = c.code )";
                if (GVar.ConfigDB.AddonOfficesDirector) {
                    if (this.isCheckedShareView == false) {
                        _sql += " INNER JOIN office_x_office ox ON (a.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";
                    }
                    else {
                        _sql += " INNER JOIN office_x_office ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";
                    }
                }
                // The slip sum runs from the start date through _date, with both ends included.
                _sql += string.Format(" WHERE a.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", _startDate, _date.ToString("yyyy-MM-dd"));
                if (this.cmbOffice.SelectedIndex > 0) {
                    if (this.isCheckedShareView == false) {

                        if (this.isCheckedShareView2) {
                            _sql += string.Format(" AND (c.ocode = {0} OR c.custshare = TRUE)", this.cmbOffice.SelectedValue);
                        }
                        else {
                            _sql += string.Format(" AND a.ocode = {0}", this.cmbOffice.SelectedValue);
                        }
                    }
                    else {

                        if (this.isCheckedShareView2) {
                            _sql += string.Format(" AND (c.ocode = {0} OR c.custshare = TRUE)", this.cmbOffice.SelectedValue);
                        }
                        else {
                            _sql += string.Format(" AND c.ocode = {0}", this.cmbOffice.SelectedValue);
                        }
                    }
                }
                //거래처 구분적용 이월자료
                if (isCheckedBizMode) {
                    // Without isCheckedBizMode, slips of every customer biztype count toward this
                    // mode's balance.
                    _sql = _sql + " AND (c.biztype = " + ((int)BizMode.BOTH).ToString() + " OR c.biztype = " + ((int)_bizMode).ToString() + ")";
                }

                //합계자료 table 이월
                if (isCheckedSumPrev) {
                    _sql += " UNION ALL ";
                    _sql += " SELECT SUM(tot_amt) AS total ";
                    _sql += " FROM daily_prev_sum ";
                    _sql += " WHERE 1=1 ";
                    // The slip carry-forward row is the one whose type equals the BizMode value.
                    _sql = _sql + " AND type = " + ((int)_bizMode).ToString();

                    if (cmbOffice.SelectedIndex > 0) {
                        _sql = _sql + " AND ocode = " + cmbOffice.SelectedValue?.ToString();
                    }
                    // Unlike in GetPrevMoney, no add_transfer or dealtype condition is applied to
                    // this carry-forward row.
                    _sql = _sql + " AND share_ocode = " + (isCheckedShareView ? "1 " : "0 ");
                    _sql = _sql + " AND share_cust = " + (isCheckedShareView2 ? "1 " : "0 ");

                    _sql += " ) AS prev ";
                }
            }
            else {
                // 개별거래처
                _sql = "SELECT sum(b.tot_amt) as total FROM " + _tbName1 + " AS a INNER JOIN " + _tbName2 + " AS b ON (a.midx = b.midx)";
                _sql += " INNER JOIN customers AS c ON (a.ccode = c.code )";
                if (GVar.ConfigDB.AddonOfficesDirector) {
                    if (this.isCheckedShareView == false) {
                        _sql += " INNER JOIN office_x_office ox ON (a.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";
                    }
                    else {
                        _sql += " INNER JOIN office_x_office ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";
                    }
                }
                _sql += string.Format(" WHERE a.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", _startDate, _date.ToString("yyyy-MM-dd"));
                _sql = _sql + " AND a.ccode = " + _ccode.ToString();
                if (this.cmbOffice.SelectedIndex > 0) {
                    if (this.isCheckedShareView == false) {

                        if (this.isCheckedShareView2) {
                            _sql += string.Format(" AND (c.ocode = {0} OR c.custshare = TRUE)", this.cmbOffice.SelectedValue);
                        }
                        else {
                            _sql += string.Format(" AND a.ocode = {0}", this.cmbOffice.SelectedValue);
                        }
                    }
                    else {

                        if (this.isCheckedShareView2) {
                            _sql += string.Format(" AND (c.ocode = {0} OR c.custshare = TRUE)", this.cmbOffice.SelectedValue);
                        }
                        else {
                            _sql += string.Format(" AND c.ocode = {0}", this.cmbOffice.SelectedValue);
                        }
                    }
                }
                //거래처 구분적용
                if (isCheckedBizMode) {
                    _sql = _sql + " AND (c.biztype = " + ((int)BizMode.BOTH).ToString() + " OR c.biztype = " + ((int)_bizMode).ToString() + ")";
                }
            }
            // The slip total is added to the opening balance.
            _row = GVar.Db.GetDataRow(_sql);
            if (_row != null && _row["total"] != DBNull.Value) {
                _resultVal = _resultVal + Convert.ToDouble(_row["total"]);
            }

            //지불/수금액
            _sql = "";
            if (_ccode == 0) {
                if (isCheckedSumPrev)  // 합계자료이월
                {
                    _sql = "SELECT SUM(total) AS total ";
                    _sql += " FROM (";
                }
                else {
                    _sql = string.Empty;
                }

                // 전체
                _sql = _sql + "SELECT sum(a.total) as `total` FROM " + _tbName3 + " AS a INNER JOIN customers AS c ON (a.ccode = c.code) ";
                if (GVar.ConfigDB.AddonOfficesDirector) {
                    if (this.isCheckedShareView == false) {
                        _sql += " INNER JOIN office_x_office ox ON (a.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";
                    }
                    else {
                        _sql += " INNER JOIN office_x_office ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";
                    }
                }
                _sql += string.Format(" WHERE a.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", _startDate, _date.ToString("yyyy-MM-dd"));
                if (this.cmbOffice.SelectedIndex > 0) {
                    if (this.isCheckedShareView == false) {

                        if (this.isCheckedShareView2) {
                            _sql += string.Format(" AND (c.ocode = {0} OR c.custshare = TRUE)", this.cmbOffice.SelectedValue);
                        }
                        else {
                            _sql += string.Format(" AND a.ocode = {0}", this.cmbOffice.SelectedValue);
                        }
                    }
                    else {

                        if (this.isCheckedShareView2) {
                            _sql += string.Format(" AND (c.ocode = {0} OR c.custshare = TRUE)", this.cmbOffice.SelectedValue);
                        }
                        else {
                            _sql += string.Format(" AND c.ocode = {0}", this.cmbOffice.SelectedValue);
                        }
                    }
                }
                //거래처 구분적용 이월자료
                if (isCheckedBizMode) {
                    _sql = _sql + " AND (c.biztype = " + ((int)BizMode.BOTH).ToString() + " OR c.biztype = " + ((int)_bizMode).ToString() + ")";
                }

                //합계자료 table 이월
                if (isCheckedSumPrev) {
                    _sql += " UNION ALL ";
                    _sql += " SELECT SUM(tot_amt) AS total ";
                    _sql += " FROM daily_prev_sum ";
                    _sql += " WHERE 1=1 ";
                    // The type is formed by string concatenation, not addition, so for example a
                    // biz mode of 1 yields type 12.
                    _sql = _sql + " AND type = " + ((int)_bizMode).ToString() + ((int)2).ToString();
                    if (cmbOffice.SelectedIndex > 0) {
                        _sql = _sql + " AND ocode = " + cmbOffice.SelectedValue?.ToString();
                    }
                    _sql = _sql + " AND share_ocode = " + (isCheckedShareView ? "1 " : "0 ");
                    _sql = _sql + " AND share_cust = " + (isCheckedShareView2 ? "1 " : "0 ");


                    _sql += " ) AS prev ";
                }
            }
            else {
                // 개별거래처
                _sql = _sql + "SELECT sum(total) as total FROM " + _tbName3;
                _sql += string.Format(" WHERE dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", _startDate, _date.ToString("yyyy-MM-dd"));
                _sql = _sql + " AND ccode = " + _ccode.ToString();
                //거래처 구분적용
                if (isCheckedBizMode) {
                    _sql = _sql + " AND (c.biztype = " + ((int)BizMode.BOTH).ToString() + " OR c.biztype = " + ((int)_bizMode).ToString() + ")";
                }

            }

            _row = GVar.Db.GetDataRow(_sql);
            if (_row != null && _row["total"] != DBNull.Value) {
                // Example: an opening balance of 100,000, slips of 250,000 and payments of 180,000
                // give 170,000.
                _resultVal = _resultVal - Convert.ToDouble(_row["total"]);
            }

            return _resultVal;
        }


        #region printing

        /// <summary>
        /// Column widths come from config, and a column switched off for printing gets width 0, so
        /// the summed print widths count only printed columns. For example, nine 100 columns with
        /// one off give 800.
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Nine print columns each for purchase and sales and six each for income and outlay,
            // in the order of their numbered width keys.
            double[] _frmFld = new double[9];
            double[] _frmFld2 = new double[9];
            double[] _frmFld3 = new double[6];
            double[] _frmFld4 = new double[6];

            //매입
            _frmFld.Initialize();
            // double.Parse throws if a stored width is not a number.
            _frmFld[0] = double.Parse(this.m_cfgForm.GetValue("일계표(일반)_칼럼길이1", 100.ToString()));
            if (bool.Parse(this.m_cfgForm.GetValue("일계표(일반)_매입처인쇄", true.ToString())) == false) {
                _frmFld[0] = 0.0;
            }
            _frmFld[1] = double.Parse(this.m_cfgForm.GetValue("일계표(일반)_칼럼길이2", 100.ToString()));
            if (bool.Parse(this.m_cfgForm.GetValue("일계표(일반)_매입금액인쇄", true.ToString())) == false) {
                _frmFld[1] = 0.0;
            }
            _frmFld[2] = double.Parse(this.m_cfgForm.GetValue("일계표(일반)_칼럼길이3", 100.ToString()));
            if (bool.Parse(this.m_cfgForm.GetValue("일계표(일반)_D/C금액인쇄", true.ToString())) == false) {
                _frmFld[2] = 0.0;
            }
            _frmFld[3] = double.Parse(this.m_cfgForm.GetValue("일계표(일반)_칼럼길이4", 100.ToString()));
            if (bool.Parse(this.m_cfgForm.GetValue("일계표(일반)_현금지불인쇄", true.ToString())) == false) {
                _frmFld[3] = 0.0;
            }
            _frmFld[4] = double.Parse(this.m_cfgForm.GetValue("일계표(일반)_칼럼길이5", 100.ToString()));
            if (bool.Parse(this.m_cfgForm.GetValue("일계표(일반)_통장지불인쇄", true.ToString())) == false) {
                _frmFld[4] = 0.0;
            }
            _frmFld[5] = double.Parse(this.m_cfgForm.GetValue("일계표(일반)_칼럼길이6", 100.ToString()));
            if (bool.Parse(this.m_cfgForm.GetValue("일계표(일반)_카드지불인쇄", true.ToString())) == false) {
                _frmFld[5] = 0.0;
            }
            _frmFld[6] = double.Parse(this.m_cfgForm.GetValue("일계표(일반)_칼럼길이7", 100.ToString()));
            if (bool.Parse(this.m_cfgForm.GetValue("일계표(일반)_기타지불인쇄", true.ToString())) == false) {
                _frmFld[6] = 0.0;
            }
            _frmFld[7] = double.Parse(this.m_cfgForm.GetValue("일계표(일반)_칼럼길이8", 100.ToString()));
            if (bool.Parse(this.m_cfgForm.GetValue("일계표(일반)_지불합계인쇄", true.ToString())) == false) {
                _frmFld[7] = 0.0;
            }
            _frmFld[8] = double.Parse(this.m_cfgForm.GetValue("일계표(일반)_칼럼길이9", 100.ToString()));
            if (bool.Parse(this.m_cfgForm.GetValue("일계표(일반)_상계금액인쇄", true.ToString())) == false) {
                _frmFld[8] = 0.0;
            }

            //매출
            _frmFld2.Initialize();
            _frmFld2[0] = double.Parse(this.m_cfgForm.GetValue("일계표(일반)_칼럼길이_매출1", 100.ToString()));
            if (bool.Parse(this.m_cfgForm.GetValue("일계표(일반)_매출처인쇄", true.ToString())) == false) {
                _frmFld2[0] = 0.0;
            }
            _frmFld2[1] = double.Parse(this.m_cfgForm.GetValue("일계표(일반)_칼럼길이_매출2", 100.ToString()));
            if (bool.Parse(this.m_cfgForm.GetValue("일계표(일반)_매출금액인쇄", true.ToString())) == false) {
                _frmFld2[1] = 0.0;
            }
            _frmFld2[2] = double.Parse(this.m_cfgForm.GetValue("일계표(일반)_칼럼길이_매출3", 100.ToString()));
            if (bool.Parse(this.m_cfgForm.GetValue("일계표(일반)_D/C금액인쇄_매출", true.ToString())) == false) {
                _frmFld2[2] = 0.0;
            }
            _frmFld2[3] = double.Parse(this.m_cfgForm.GetValue("일계표(일반)_칼럼길이_매출4", 100.ToString()));
            if (bool.Parse(this.m_cfgForm.GetValue("일계표(일반)_현금수금인쇄", true.ToString())) == false) {
                _frmFld2[3] = 0.0;
            }
            _frmFld2[4] = double.Parse(this.m_cfgForm.GetValue("일계표(일반)_칼럼길이_매출5", 100.ToString()));
            if (bool.Parse(this.m_cfgForm.GetValue("일계표(일반)_통장수금인쇄", true.ToString())) == false) {
                _frmFld2[4] = 0.0;
            }
            _frmFld2[5] = double.Parse(this.m_cfgForm.GetValue("일계표(일반)_칼럼길이_매출6", 100.ToString()));
            if (bool.Parse(this.m_cfgForm.GetValue("일계표(일반)_카드수금인쇄", true.ToString())) == false) {
                _frmFld2[5] = 0.0;
            }
            _frmFld2[6] = double.Parse(this.m_cfgForm.GetValue("일계표(일반)_칼럼길이_매출7", 100.ToString()));
            if (bool.Parse(this.m_cfgForm.GetValue("일계표(일반)_기타수금인쇄", true.ToString())) == false) {
                _frmFld2[6] = 0.0;
            }
            _frmFld2[7] = double.Parse(this.m_cfgForm.GetValue("일계표(일반)_칼럼길이_매출8", 100.ToString()));
            if (bool.Parse(this.m_cfgForm.GetValue("일계표(일반)_수금합계인쇄", true.ToString())) == false) {
                _frmFld2[7] = 0.0;
            }
            _frmFld2[8] = double.Parse(this.m_cfgForm.GetValue("일계표(일반)_칼럼길이_매출9", 100.ToString()));
            if (bool.Parse(this.m_cfgForm.GetValue("일계표(일반)_상계금액인쇄_매출", true.ToString())) == false) {
                _frmFld2[8] = 0.0;
            }

            //수입
            _frmFld3.Initialize();
            _frmFld3[0] = double.Parse(this.m_cfgForm.GetValue("일계표(일반)_칼럼길이_수입1", 150.ToString()));
            if (bool.Parse(this.m_cfgForm.GetValue("일계표(일반)_수입내역인쇄", true.ToString())) == false) {
                _frmFld3[0] = 0.0;
            }
            _frmFld3[1] = double.Parse(this.m_cfgForm.GetValue("일계표(일반)_칼럼길이_수입2", 150.ToString()));
            if (bool.Parse(this.m_cfgForm.GetValue("일계표(일반)_계정명인쇄", true.ToString())) == false) {
                _frmFld3[1] = 0.0;
            }
            _frmFld3[2] = double.Parse(this.m_cfgForm.GetValue("일계표(일반)_칼럼길이_수입3", 150.ToString()));
            if (bool.Parse(this.m_cfgForm.GetValue("일계표(일반)_현금수입인쇄", true.ToString())) == false) {
                _frmFld3[2] = 0.0;
            }
            _frmFld3[3] = double.Parse(this.m_cfgForm.GetValue("일계표(일반)_칼럼길이_수입4", 150.ToString()));
            if (bool.Parse(this.m_cfgForm.GetValue("일계표(일반)_통장수입인쇄", true.ToString())) == false) {
                _frmFld3[3] = 0.0;
            }
            _frmFld3[4] = double.Parse(this.m_cfgForm.GetValue("일계표(일반)_칼럼길이_수입5", 150.ToString()));
            if (bool.Parse(this.m_cfgForm.GetValue("일계표(일반)_카드수입인쇄", true.ToString())) == false) {
                _frmFld3[4] = 0.0;
            }
            _frmFld3[5] = double.Parse(this.m_cfgForm.GetValue("일계표(일반)_칼럼길이_수입6", 150.ToString()));
            if (bool.Parse(this.m_cfgForm.GetValue("일계표(일반)_수입합계인쇄", true.ToString())) == false) {
                _frmFld3[5] = 0.0;
            }

            //지출
            _frmFld4.Initialize();
            _frmFld4[0] = double.Parse(this.m_cfgForm.GetValue("일계표(일반)_칼럼길이_지출1", 150.ToString()));
            if (bool.Parse(this.m_cfgForm.GetValue("일계표(일반)_지출내역인쇄", true.ToString())) == false) {
                _frmFld4[0] = 0.0;
            }
            _frmFld4[1] = double.Parse(this.m_cfgForm.GetValue("일계표(일반)_칼럼길이_지출2", 150.ToString()));
            if (bool.Parse(this.m_cfgForm.GetValue("일계표(일반)_계정명인쇄_지출", true.ToString())) == false) {
                _frmFld4[1] = 0.0;
            }
            _frmFld4[2] = double.Parse(this.m_cfgForm.GetValue("일계표(일반)_칼럼길이_지출3", 150.ToString()));
            if (bool.Parse(this.m_cfgForm.GetValue("일계표(일반)_현금지출인쇄", true.ToString())) == false) {
                _frmFld4[2] = 0.0;
            }
            _frmFld4[3] = double.Parse(this.m_cfgForm.GetValue("일계표(일반)_칼럼길이_지출4", 150.ToString()));
            if (bool.Parse(this.m_cfgForm.GetValue("일계표(일반)_통장지출인쇄", true.ToString())) == false) {
                _frmFld4[3] = 0.0;
            }
            _frmFld4[4] = double.Parse(this.m_cfgForm.GetValue("일계표(일반)_칼럼길이_지출5", 150.ToString()));
            if (bool.Parse(this.m_cfgForm.GetValue("일계표(일반)_카드지출인쇄", true.ToString())) == false) {
                _frmFld4[4] = 0.0;
            }
            _frmFld4[5] = double.Parse(this.m_cfgForm.GetValue("일계표(일반)_칼럼길이_지출6", 150.ToString()));
            if (bool.Parse(this.m_cfgForm.GetValue("일계표(일반)_지출합계인쇄", true.ToString())) == false) {
                _frmFld4[5] = 0.0;
            }

            // The widths are reset before summing, so repeated prints do not keep adding to them.
            m_DataGridPrintWidth = 0.0;
            m_DataGridPrintWidth2 = 0.0;
            m_DataGridPrintWidth3 = 0.0;
            m_DataGridPrintWidth4 = 0.0;

            for (int i = 0; i < _frmFld.Length; i++) {
                this.m_DataGridPrintWidth += _frmFld[i];
            }

            for (int i = 0; i < _frmFld2.Length; i++) {
                this.m_DataGridPrintWidth2 += _frmFld2[i];
            }

            for (int i = 0; i < _frmFld3.Length; i++) {
                this.m_DataGridPrintWidth3 += _frmFld3[i];
            }

            for (int i = 0; i < _frmFld4.Length; i++) {
                this.m_DataGridPrintWidth4 += _frmFld4[i];
            }

            string strDate = string.Empty;
            // A single-day range prints one date, optionally with the weekday. Otherwise the range
            // is printed.
            if (this.dtpDate.Text1 == this.dtpDate.Text2) {
                // DateTime.Parse reads Text1 under the current culture. The weekday suffix is
                // added only for a single day, and only when the weekday option is on.
                var transDate = DateTime.Parse(this.dtpDate.Text1);
                string dayofweek = string.Empty;
                if (bool.Parse(this.m_cfgForm.GetValue("일계표_일자요일표기", false.ToString())) == true) {
                    if (transDate.DayOfWeek == DayOfWeek.Monday) {
                        dayofweek = "(월)";
                    }
                    else if (transDate.DayOfWeek == DayOfWeek.Tuesday) {
                        dayofweek = "(화)";
                    }
                    else if (transDate.DayOfWeek == DayOfWeek.Wednesday) {
                        dayofweek = "(수)";
                    }
                    else if (transDate.DayOfWeek == DayOfWeek.Thursday) {
                        dayofweek = "(목)";
                    }
                    else if (transDate.DayOfWeek == DayOfWeek.Friday) {
                        dayofweek = "(금)";
                    }
                    else if (transDate.DayOfWeek == DayOfWeek.Saturday) {
                        dayofweek = "(토)";
                    }
                    else if (transDate.DayOfWeek == DayOfWeek.Sunday) {
                        dayofweek = "(일)";
                    }
                }
                // Str04451 takes one date text and Str04452 takes two.
                strDate = string.Format(Properties.Resources.Str04451, this.dtpDate.Text1 + dayofweek);
            }
            else {
                strDate = String.Format(Properties.Resources.Str04452, this.dtpDate.Text1, this.dtpDate.Text2);
            }

            // Footer order is cash, bank, payable and receivable, each given as period, before and
            // total.
            string[] footer = new string[12];
            footer[0] = this.txtThedayCash.Text;
            footer[1] = this.txtLastdayCash.Text;
            footer[2] = this.txtAllCash.Text;
            footer[3] = this.txtThedayBank.Text;
            footer[4] = this.txtLastdayBank.Text;
            footer[5] = this.txtAllBank.Text;
            footer[6] = this.txtThedayUnpaid.Text;
            footer[7] = this.txtLastdayUnpaid.Text;
            footer[8] = this.txtAllUnpaid.Text;
            footer[9] = this.txtThedayArrear.Text;
            footer[10] = this.txtLastdayArrear.Text;
            footer[11] = this.txtAllArrear.Text;

            // PrintSetting refills m_Items from config right before the report is built, so option
            // changes take effect on the next print.
            this.PrintSetting();

            string _sNormalType = "nomal";

            // A collapsed sales row means the buy-only layout from double-clicking the buy header.
            // The report and the Excel export follow the same layout.
            if (this.gridRowSale.Height == new GridLength(0, GridUnitType.Star)) {
                _sNormalType = "buyonly";
            }
            else if (this.gridRowBuy.Height == new GridLength(0, GridUnitType.Star)) {
                _sNormalType = "saleonly";
            }

            //지점
            string strOffice = string.Empty;
            // The employee name is shown beside the office only for the customer-manager type.
            if (CmbUserType.SelectedIndex == 0 & !string.IsNullOrEmpty(fbEmployees.Text)) {
                strOffice = cmbOffice.Text + " (" + fbEmployees.Text + ")";
            }
            else {
                strOffice = this.cmbOffice.Text;
            }

            DailySumReportr rep;
            // Totals-only printing passes just the [합계] rows. This config defaults to true here,
            // while PrintSetting defaults the same key to false.
            if (bool.Parse(this.m_cfgForm.GetValue("일계표(일반)_합계만인쇄", true.ToString())) == true) {
                // ReturnDataTable cuts each table down to its total row. Type 1 looks in the
                // customer name columns and type 2 in acntname.
                rep = new DailySumReportr(this.ReturnDataTable(this.buyDatatable, 1) as DataTable,
                                          this.ReturnDataTable(this.saleDatatable, 1) as DataTable,
                                          this.ReturnDataTable(this.incomeDatatable, 2) as DataTable,
                                          this.ReturnDataTable(this.outlayDatatable, 2) as DataTable, _frmFld, _frmFld2, _frmFld3, _frmFld4, strDate,
                                          this.m_DataGridPrintWidth, this.m_DataGridPrintWidth2, this.m_DataGridPrintWidth3, this.m_DataGridPrintWidth4,
                                          strOffice, footer, this.m_Items, _sNormalType);
            }
            else {
                rep = new DailySumReportr(this.buyDatatable as DataTable,
                                          this.saleDatatable as DataTable,
                                          this.incomeDatatable as DataTable,
                                          this.outlayDatatable as DataTable, _frmFld, _frmFld2, _frmFld3, _frmFld4, strDate,
                                          this.m_DataGridPrintWidth, this.m_DataGridPrintWidth2, this.m_DataGridPrintWidth3, this.m_DataGridPrintWidth4,
                                          strOffice, footer, this.m_Items, _sNormalType);
            }
            // The listed toolbar commands are hidden, so the preview offers no export, save, open
            // or send.
            rep.PrintingSystem.SetCommandVisibility(new PrintingSystemCommand[] {
          PrintingSystemCommand.Background,
          PrintingSystemCommand.Border,
          PrintingSystemCommand.ClosePreview,
          PrintingSystemCommand.Border,
          PrintingSystemCommand.DocumentMap, 
          PrintingSystemCommand.ExportFile, 
          PrintingSystemCommand.Legacy, 
          PrintingSystemCommand.Send, 
          PrintingSystemCommand.HeaderFooter,
          
          PrintingSystemCommand.ExportPdf,
          PrintingSystemCommand.ExportXlsx,
          PrintingSystemCommand.ExportXls,
          PrintingSystemCommand.File,    
          PrintingSystemCommand.Open,
          PrintingSystemCommand.PageLayout, 
          PrintingSystemCommand.PageSetup,
          PrintingSystemCommand.Save  
        }, CommandVisibility.None);

            XtraReportPreviewModel model = new XtraReportPreviewModel(rep);
            model.IsOpenButtonVisible = false;
            model.IsSaveButtonVisible = false;
            model.IsDocumentMapVisible = false;
            model.IsSendVisible = false;

            DocumentPreviewWindow window = new DocumentPreviewWindow();
            window.Owner = Window.GetWindow(this);
            window.Model = model;
            window.WindowState = WindowState.Maximized;

            // The document is built before the modal preview opens, and ShowDialog returns only
            // when the preview is closed.
            rep.CreateDocument(false);
            window.ShowDialog();

            rep = null;
        }

        /// <summary>
        /// This returns only the grand total row, matched by its label in comp_alias for type 1 or
        /// acntname for type 2. A null or empty table gives an empty table.
        /// </summary>
        private DataTable ReturnDataTable(DataTable tb, int iType)
        {
            // Type 2 tables are income or outlay, whose total label sits in acntname.
            string _field = "comp_alias";
            if (iType == 2) {
                _field = "acntname";
            }

            DataTable _temp = new DataTable();
            // Income or outlay can be null, and the report then gets an empty table.
            if (tb == null) return _temp;

            if (tb.Rows.Count > 0) {
                // The total label is looked up in comp_name when comp_alias has none, as happens
                // when comp_alias was hidden.
                DataRow[] _rows = tb.Select(_field + " = '[합계]' ");
                if (_rows.Length == 0 && iType == 1) {
                    _rows = tb.Select("comp_name = '[합계]' ");
                }
                if (_rows.Length > 0) {
                    // CopyToDataTable keeps the source columns, so the report gets the same schema
                    // with only the total rows.
                    _temp = _rows.CopyToDataTable();
                }
            }

            return _temp;
        }

        /// <summary>
        /// Print options passed to the report and rebuilt on each print. The values are bools,
        /// except font size and margins, which are kept as text.
        /// </summary>
        Dictionary<string, object> m_Items = new Dictionary<string, object>();
        private void PrintSetting()
        {
            // Cleared first because Add throws on a key that already exists.
            m_Items.Clear();
            m_Items.Add("일계표(일반)_매입처인쇄", bool.Parse(this.m_cfgForm.GetValue("일계표(일반)_매입처인쇄", true.ToString())));
            m_Items.Add("일계표(일반)_매입금액인쇄", bool.Parse(this.m_cfgForm.GetValue("일계표(일반)_매입금액인쇄", true.ToString())));
            m_Items.Add("일계표(일반)_D/C금액인쇄", bool.Parse(this.m_cfgForm.GetValue("일계표(일반)_D/C금액인쇄", true.ToString())));
            m_Items.Add("일계표(일반)_현금지불인쇄", bool.Parse(this.m_cfgForm.GetValue("일계표(일반)_현금지불인쇄", true.ToString())));
            m_Items.Add("일계표(일반)_통장지불인쇄", bool.Parse(this.m_cfgForm.GetValue("일계표(일반)_통장지불인쇄", true.ToString())));
            m_Items.Add("일계표(일반)_카드지불인쇄", bool.Parse(this.m_cfgForm.GetValue("일계표(일반)_카드지불인쇄", true.ToString())));
            m_Items.Add("일계표(일반)_기타지불인쇄", bool.Parse(this.m_cfgForm.GetValue("일계표(일반)_기타지불인쇄", true.ToString())));
            m_Items.Add("일계표(일반)_지불합계인쇄", bool.Parse(this.m_cfgForm.GetValue("일계표(일반)_지불합계인쇄", true.ToString())));
            m_Items.Add("일계표(일반)_상계금액인쇄", bool.Parse(this.m_cfgForm.GetValue("일계표(일반)_상계금액인쇄", true.ToString())));
            m_Items.Add("일계표(일반)_매출처인쇄", bool.Parse(this.m_cfgForm.GetValue("일계표(일반)_매출처인쇄", true.ToString())));
            m_Items.Add("일계표(일반)_매출금액인쇄", bool.Parse(this.m_cfgForm.GetValue("일계표(일반)_매출금액인쇄", true.ToString())));
            m_Items.Add("일계표(일반)_D/C금액인쇄_매출", bool.Parse(this.m_cfgForm.GetValue("일계표(일반)_D/C금액인쇄_매출", true.ToString())));
            m_Items.Add("일계표(일반)_현금수금인쇄", bool.Parse(this.m_cfgForm.GetValue("일계표(일반)_현금수금인쇄", true.ToString())));
            m_Items.Add("일계표(일반)_통장수금인쇄", bool.Parse(this.m_cfgForm.GetValue("일계표(일반)_통장수금인쇄", true.ToString())));
            m_Items.Add("일계표(일반)_카드수금인쇄", bool.Parse(this.m_cfgForm.GetValue("일계표(일반)_카드수금인쇄", true.ToString())));
            m_Items.Add("일계표(일반)_기타수금인쇄", bool.Parse(this.m_cfgForm.GetValue("일계표(일반)_기타수금인쇄", true.ToString())));
            m_Items.Add("일계표(일반)_수금합계인쇄", bool.Parse(this.m_cfgForm.GetValue("일계표(일반)_수금합계인쇄", true.ToString())));
            m_Items.Add("일계표(일반)_상계금액인쇄_매출", bool.Parse(this.m_cfgForm.GetValue("일계표(일반)_상계금액인쇄_매출", true.ToString())));
            m_Items.Add("일계표(일반)_수입내역인쇄", bool.Parse(this.m_cfgForm.GetValue("일계표(일반)_수입내역인쇄", true.ToString())));
            m_Items.Add("일계표(일반)_계정명인쇄", bool.Parse(this.m_cfgForm.GetValue("일계표(일반)_계정명인쇄", true.ToString())));
            m_Items.Add("일계표(일반)_현금수입인쇄", bool.Parse(this.m_cfgForm.GetValue("일계표(일반)_현금수입인쇄", true.ToString())));
            m_Items.Add("일계표(일반)_통장수입인쇄", bool.Parse(this.m_cfgForm.GetValue("일계표(일반)_통장수입인쇄", true.ToString())));
            m_Items.Add("일계표(일반)_카드수입인쇄", bool.Parse(this.m_cfgForm.GetValue("일계표(일반)_카드수입인쇄", true.ToString())));
            m_Items.Add("일계표(일반)_수입합계인쇄", bool.Parse(this.m_cfgForm.GetValue("일계표(일반)_수입합계인쇄", true.ToString())));
            m_Items.Add("일계표(일반)_지출내역인쇄", bool.Parse(this.m_cfgForm.GetValue("일계표(일반)_지출내역인쇄", true.ToString())));
            m_Items.Add("일계표(일반)_계정명인쇄_지출", bool.Parse(this.m_cfgForm.GetValue("일계표(일반)_계정명인쇄_지출", true.ToString())));
            m_Items.Add("일계표(일반)_현금지출인쇄", bool.Parse(this.m_cfgForm.GetValue("일계표(일반)_현금지출인쇄", true.ToString())));
            m_Items.Add("일계표(일반)_통장지출인쇄", bool.Parse(this.m_cfgForm.GetValue("일계표(일반)_통장지출인쇄", true.ToString())));
            m_Items.Add("일계표(일반)_카드지출인쇄", bool.Parse(this.m_cfgForm.GetValue("일계표(일반)_카드지출인쇄", true.ToString())));
            m_Items.Add("일계표(일반)_지출합계인쇄", bool.Parse(this.m_cfgForm.GetValue("일계표(일반)_지출합계인쇄", true.ToString())));
            m_Items.Add("일계표(일반)_합계만인쇄", bool.Parse(this.m_cfgForm.GetValue("일계표(일반)_합계만인쇄", false.ToString())));
            m_Items.Add("일계표(일반)_세로인쇄", bool.Parse(this.m_cfgForm.GetValue("일계표(일반)_세로인쇄", false.ToString())));
            m_Items.Add("일계표(일반)인쇄_폰트크기", this.m_cfgForm.GetValue("일계표(일반)인쇄_폰트크기", 9.ToString()));
            m_Items.Add("일계표_하단인쇄", bool.Parse(this.m_cfgForm.GetValue("일계표_하단인쇄", true.ToString())));
            m_Items.Add("일계표(일반)인쇄설정_마진_사용여부", bool.Parse(this.m_cfgForm.GetValue("일계표(일반)인쇄설정_마진_사용여부", false.ToString())));
            m_Items.Add("일계표(일반)인쇄설정_마진_왼쪽", this.m_cfgForm.GetValue("일계표(일반)인쇄설정_마진_왼쪽", 0.ToString()));
            m_Items.Add("일계표(일반)인쇄설정_마진_오른쪽", this.m_cfgForm.GetValue("일계표(일반)인쇄설정_마진_오른쪽", 0.ToString()));
            m_Items.Add("일계표(일반)인쇄설정_마진_위쪽", this.m_cfgForm.GetValue("일계표(일반)인쇄설정_마진_위쪽", 0.ToString()));
            m_Items.Add("일계표(일반)인쇄설정_마진_아래쪽", this.m_cfgForm.GetValue("일계표(일반)인쇄설정_마진_아래쪽", 0.ToString()));
            m_Items.Add("일계표_매입/매출처약칭사용", bool.Parse(this.m_cfgForm.GetValue("일계표_매입/매출처약칭사용", true.ToString())));
        }


        #endregion

        #region excel

        /// <summary>
        /// Exports the grids one by one after a yes/no prompt. With one section collapsed only that
        /// section's grid is exported, otherwise every grid that has visible rows.
        /// </summary>
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            if (this.dataGrid1.VisibleRowCount > 0 ||
                this.dataGrid2.VisibleRowCount > 0 ||
                this.dataGrid3.VisibleRowCount > 0 ||
                this.dataGrid4.VisibleRowCount > 0 ||
                this.dataGrid5.VisibleRowCount > 0
                ) {
                // Yes is the default button of the prompt.
                if (MessageBox.Show(Properties.Resources.Str04138, Properties.Resources.Str04134, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes) == MessageBoxResult.No) {
                    return;
                }

                if (this.gridRowSale.Height == new GridLength(0, GridUnitType.Star)) {
                    if (this.dataGrid1.VisibleRowCount > 0) { this.dataGrid1.ExportToExcel(); }

                }
                else if (this.gridRowBuy.Height == new GridLength(0, GridUnitType.Star)) {
                    if (this.dataGrid2.VisibleRowCount > 0) { this.dataGrid2.ExportToExcel(); }
                }
                else {
                    if (this.dataGrid1.VisibleRowCount > 0) { this.dataGrid1.ExportToExcel(); }
                    if (this.dataGrid2.VisibleRowCount > 0) { this.dataGrid2.ExportToExcel(); }
                    if (this.dataGrid3.VisibleRowCount > 0) { this.dataGrid3.ExportToExcel(); }
                    if (this.dataGrid4.VisibleRowCount > 0) { this.dataGrid4.ExportToExcel(); }
                    if (this.dataGrid5.VisibleRowCount > 0) { this.dataGrid5.ExportToExcel(); }
                }
            }
            else {
                MessageBox.Show(Properties.Resources.Str06702 + "\n" + Properties.Resources.Str06703, Properties.Resources.Str04134);
            }
        }

        #endregion

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// The option window edits m_cfgForm directly. On OK the four query flags are read again,
        /// and the next query uses them.
        /// </summary>
        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            DailySumOptionWindow optionForm = new DailySumOptionWindow(this.m_cfgForm, this.m_cfgGrid);
            optionForm.Owner = Window.GetWindow(this);
            if (optionForm.ShowDialog() == true) {
                //다시 값 가져오기
                this.isCheckedNotAddTransfer = bool.Parse(this.m_cfgForm.GetValue("일계표(일반)_대체자료제외", false.ToString()));
                this.isCheckedShareView = bool.Parse(this.m_cfgForm.GetValue("일계표(일반)_타사업장내역보기", false.ToString()));
                this.isCheckedShareView2 = bool.Parse(this.m_cfgForm.GetValue("일계표(일반)_공유거래처타사업장내역보기", false.ToString()));
                this.isCheckedBizMode = bool.Parse(this.m_cfgForm.GetValue("일계표(일반)_거래처구분적용", false.ToString()));
            }
        }

        /// <summary>
        /// A left double-click on a data row opens that customer's purchase slips. Elsewhere, with
        /// no column under the pointer, it toggles the buy-only layout.
        /// </summary>
        private void dataGrid1_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            //거래처별 매입/매출 
            if (e.ChangedButton != MouseButton.Left) {
                return;
            }

            // A double-click outside the data rows toggles between the full layout and purchases
            // only.
            var hitInfo = ((TableView)this.dataGrid1.View).CalcHitInfo(e.OriginalSource as DependencyObject);
            // A negative row handle means the click did not land on a data row.
            if (hitInfo == null || hitInfo.RowHandle < 0) {
                // hitInfo is dereferenced here even when the null test above matched.
                if (hitInfo.Column == null) {
                    // Restoring gives each section 3 stars, the other area 90 pixels and gridRow1
                    // and gridRow2 10 pixels each. Collapsing sets them to 0.
                    if (this.gridRowSale.Height == new GridLength(0, GridUnitType.Star)) {
                        this.gridRowBuy.Height = new GridLength(3, GridUnitType.Star);
                        this.gridRowSale.Height = new GridLength(3, GridUnitType.Star);
                        this.gridRowList.Height = new GridLength(3, GridUnitType.Star);
                        this.gridRowOther.Height = new GridLength(90, GridUnitType.Pixel);

                        this.gridRow1.Height = new GridLength(10, GridUnitType.Pixel);
                        this.gridRow2.Height = new GridLength(10, GridUnitType.Pixel);
                    }
                    else {
                        this.gridRowSale.Height = new GridLength(0, GridUnitType.Star);
                        this.gridRowList.Height = new GridLength(0, GridUnitType.Star);
                        this.gridRowOther.Height = new GridLength(0, GridUnitType.Star);

                        this.gridRow1.Height = new GridLength(0, GridUnitType.Pixel);
                        this.gridRow2.Height = new GridLength(0, GridUnitType.Pixel);
                    }
                }
                return;
            }

            // Opens the slip management screen for the focused customer, limited to the query day
            // or to the month of the range end.
            DataRowView view = this.dataGrid1.GetRow(this.dataGrid1.View.FocusedRowHandle) as DataRowView;
            // The grand total row has an empty ccode, so double-clicking it does nothing.
            if (view == null || view["ccode"].ToString() == "") {
                return;
            }

            // The customer search window's config decides whether the company name or the alias is
            // passed as CustomerName.
            IConfigManager _cfg = GMod.GetUserConfig(typeof(CustomersFindWindow).Name, 1);

            MdiChildCommon uc;
            // The PC config picks which slip screen opens, 0 for SaleManageUC and otherwise
            // SaleSaveUC2. LinkSlip and the detail double-clicks use the same key.
            if (GVar.ConfigPC.GetValue("매출전표등록방식", "0") == "0") {
                SaleManageUC.Params _prm = new SaleManageUC.Params();
                if (GVar.ConfigDB.AddonMarsaYn) {
                    // When the detail grid is loaded, the date and office come from its last row,
                    // which is the latest slip in dealdate order.
                    if (this.m_dtTable_Buy != null && this.m_dtTable_Buy.Rows.Count > 0) {
                        DataRow r = this.m_dtTable_Buy.Rows[this.m_dtTable_Buy.Rows.Count - 1];
                        if (this.dtpDate.Text1 == this.dtpDate.Text2) {
                            // A single-day query passes a full date, while a range passes only the
                            // year and month.
                            _prm.DealYearMonth = GMod.ConvertToDateTimeString(r["dealdate"].ToString(), "yyyy-MM-dd");
                        }
                        else {
                            _prm.DealYearMonth = GMod.ConvertToDateTimeString(r["dealdate"].ToString(), "yyyy-MM");
                        }
                    }
                    else {
                        if (this.dtpDate.Text1 == this.dtpDate.Text2) {
                            _prm.DealYearMonth = this.dtpDate.Text1;
                        }
                        else {
                            // Substring(0, 7) requires Text2 to start with yyyy-MM.
                            _prm.DealYearMonth = this.dtpDate.Text2.Substring(0, 7);
                        }
                    }
                }
                else {
                    if (this.dtpDate.Text1 == this.dtpDate.Text2) {
                        _prm.DealYearMonth = this.dtpDate.Text1;
                    }
                    else {
                        _prm.DealYearMonth = this.dtpDate.Text2.Substring(0, 7);
                    }
                }

                // int.Parse throws if ccode is not numeric.
                _prm.CustomerCode = int.Parse(view["ccode"].ToString());
                if (bool.Parse(_cfg.GetValue("거래처검색_상호명보기", false.ToString()))) {
                    _prm.CustomerName = view["comp_name"].ToString();
                }
                else {
                    _prm.CustomerName = view["comp_alias"].ToString();
                }

                // BizMode.BUY makes the slip screen open on purchases.
                uc = new SaleManageUC(BizMode.BUY, _prm);
            }
            else {
                SaleSaveUC2.Params _prm = new SaleSaveUC2.Params();
                if (GVar.ConfigDB.AddonMarsaYn) {
                    if (this.m_dtTable_Buy != null && this.m_dtTable_Buy.Rows.Count > 0) {
                        DataRow r = this.m_dtTable_Buy.Rows[this.m_dtTable_Buy.Rows.Count - 1];
                        if (this.dtpDate.Text1 == this.dtpDate.Text2) {
                            _prm.DealYearMonth = GMod.ConvertToDateTimeString(r["dealdate"].ToString(), "yyyy-MM-dd");
                        }
                        else {
                            _prm.DealYearMonth = GMod.ConvertToDateTimeString(r["dealdate"].ToString(), "yyyy-MM");
                        }
                    }
                    else {
                        if (this.dtpDate.Text1 == this.dtpDate.Text2) {
                            _prm.DealYearMonth = this.dtpDate.Text1;
                        }
                        else {
                            _prm.DealYearMonth = this.dtpDate.Text2.Substring(0, 7);
                        }
                    }
                }
                else {
                    if (this.dtpDate.Text1 == this.dtpDate.Text2) {
                        _prm.DealYearMonth = this.dtpDate.Text1;
                    }
                    else {
                        _prm.DealYearMonth = this.dtpDate.Text2.Substring(0, 7);
                    }
                }

                _prm.CustomerCode = int.Parse(view["ccode"].ToString());
                if (bool.Parse(_cfg.GetValue("거래처검색_상호명보기", false.ToString()))) {
                    _prm.CustomerName = view["comp_name"].ToString();
                }
                else {
                    _prm.CustomerName = view["comp_alias"].ToString();
                }

                uc = new SaleSaveUC2(BizMode.BUY, _prm);
                // With AddonMarsaYn the master office comes from the latest detail row, or from
                // the office combo when no detail is loaded.
                if (GVar.ConfigDB.AddonMarsaYn) {
                    ((SaleSaveUC2)uc).IsSelectedOcodeToMstOcodeChanged = true;
                    if (this.m_dtTable_Buy != null && this.m_dtTable_Buy.Rows.Count > 0) {
                        DataRow r = this.m_dtTable_Buy.Rows[this.m_dtTable_Buy.Rows.Count - 1];
                        ((SaleSaveUC2)uc).SelectedOcodeToMstOcode = GMod.ConvertToInt(r["ocode"]);
                    }
                    else {
                        ((SaleSaveUC2)uc).SelectedOcodeToMstOcode = GMod.ConvertToInt(this.cmbOffice.SelectedValue);
                    }
                }
            }

            if (uc != null) {
                MainWindow mw = (MainWindow)Application.Current.MainWindow;
                // Closing first makes sure an already open instance is replaced and the screen
                // reopens with the new parameters.
                mw.MdiChildClose(uc);
                mw.MdiChildShow(uc, false, true);
            }
        }

        /// <summary>
        /// Sales counterpart of the purchase handler. It toggles the sales-only layout and opens
        /// sales slips, using m_dtTable_Sale for the date and office.
        /// </summary>
        private void dataGrid2_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            //거래처별 매입/매출 
            if (e.ChangedButton != MouseButton.Left) {
                return;
            }

            var hitInfo = ((TableView)this.dataGrid2.View).CalcHitInfo(e.OriginalSource as DependencyObject);
            if (hitInfo == null || hitInfo.RowHandle < 0) {
                if (hitInfo.Column == null) {
                    if (this.gridRowBuy.Height == new GridLength(0, GridUnitType.Star)) {
                        this.gridRowBuy.Height = new GridLength(3, GridUnitType.Star);
                        this.gridRowSale.Height = new GridLength(3, GridUnitType.Star);
                        this.gridRowList.Height = new GridLength(3, GridUnitType.Star);
                        this.gridRowOther.Height = new GridLength(90, GridUnitType.Pixel);

                        this.gridRow1.Height = new GridLength(10, GridUnitType.Pixel);
                        this.gridRow2.Height = new GridLength(10, GridUnitType.Pixel);
                    }
                    else {
                        this.gridRowBuy.Height = new GridLength(0, GridUnitType.Star);
                        this.gridRowList.Height = new GridLength(0, GridUnitType.Star);
                        this.gridRowOther.Height = new GridLength(0, GridUnitType.Star);

                        this.gridRow1.Height = new GridLength(0, GridUnitType.Pixel);
                        this.gridRow2.Height = new GridLength(0, GridUnitType.Pixel);
                    }
                }
                return;
            }

            DataRowView view = this.dataGrid2.GetRow(this.dataGrid2.View.FocusedRowHandle) as DataRowView;
            if (view == null || view["ccode"].ToString() == "") {
                return;
            }

            IConfigManager _cfg = GMod.GetUserConfig(typeof(CustomersFindWindow).Name, 1);

            MdiChildCommon uc;
            if (GVar.ConfigPC.GetValue("매출전표등록방식", "0") == "0") {
                SaleManageUC.Params _prm = new SaleManageUC.Params();
                if (GVar.ConfigDB.AddonMarsaYn) {
                    if (this.m_dtTable_Sale != null && this.m_dtTable_Sale.Rows.Count > 0) {
                        DataRow r = this.m_dtTable_Sale.Rows[this.m_dtTable_Sale.Rows.Count - 1];
                        if (this.dtpDate.Text1 == this.dtpDate.Text2) {
                            _prm.DealYearMonth = GMod.ConvertToDateTimeString(r["dealdate"].ToString(), "yyyy-MM-dd");
                        }
                        else {
                            _prm.DealYearMonth = GMod.ConvertToDateTimeString(r["dealdate"].ToString(), "yyyy-MM");
                        }
                    }
                    else {
                        if (this.dtpDate.Text1 == this.dtpDate.Text2) {
                            _prm.DealYearMonth = this.dtpDate.Text1;
                        }
                        else {
                            _prm.DealYearMonth = this.dtpDate.Text2.Substring(0, 7);
                        }
                    }
                }
                else {
                    if (this.dtpDate.Text1 == this.dtpDate.Text2) {
                        _prm.DealYearMonth = this.dtpDate.Text1;
                    }
                    else {
                        _prm.DealYearMonth = this.dtpDate.Text2.Substring(0, 7);
                    }
                }


                _prm.CustomerCode = int.Parse(view["ccode"].ToString());
                if (bool.Parse(_cfg.GetValue("거래처검색_상호명보기", false.ToString()))) {
                    _prm.CustomerName = view["comp_name"].ToString();
                }
                else {
                    _prm.CustomerName = view["comp_alias"].ToString();
                }

                uc = new SaleManageUC(BizMode.SALE, _prm);
            }
            else {
                SaleSaveUC2.Params _prm = new SaleSaveUC2.Params();
                if (GVar.ConfigDB.AddonMarsaYn) {
                    if (this.m_dtTable_Sale != null && this.m_dtTable_Sale.Rows.Count > 0) {
                        DataRow r = this.m_dtTable_Sale.Rows[this.m_dtTable_Sale.Rows.Count - 1];
                        if (this.dtpDate.Text1 == this.dtpDate.Text2) {
                            _prm.DealYearMonth = GMod.ConvertToDateTimeString(r["dealdate"].ToString(), "yyyy-MM-dd");
                        }
                        else {
                            _prm.DealYearMonth = GMod.ConvertToDateTimeString(r["dealdate"].ToString(), "yyyy-MM");
                        }
                    }
                    else {
                        if (this.dtpDate.Text1 == this.dtpDate.Text2) {
                            _prm.DealYearMonth = this.dtpDate.Text1;
                        }
                        else {
                            _prm.DealYearMonth = this.dtpDate.Text2.Substring(0, 7);
                        }
                    }
                }
                else {
                    if (this.dtpDate.Text1 == this.dtpDate.Text2) {
                        _prm.DealYearMonth = this.dtpDate.Text1;
                    }
                    else {
                        _prm.DealYearMonth = this.dtpDate.Text2.Substring(0, 7);
                    }
                }

                _prm.CustomerCode = int.Parse(view["ccode"].ToString());
                if (bool.Parse(_cfg.GetValue("거래처검색_상호명보기", false.ToString()))) {
                    _prm.CustomerName = view["comp_name"].ToString();
                }
                else {
                    _prm.CustomerName = view["comp_alias"].ToString();
                }

                uc = new SaleSaveUC2(BizMode.SALE, _prm);
                if (GVar.ConfigDB.AddonMarsaYn) {
                    ((SaleSaveUC2)uc).IsSelectedOcodeToMstOcodeChanged = true;
                    if (this.m_dtTable_Sale != null && this.m_dtTable_Sale.Rows.Count > 0) {
                        DataRow r = this.m_dtTable_Sale.Rows[this.m_dtTable_Sale.Rows.Count - 1];
                        ((SaleSaveUC2)uc).SelectedOcodeToMstOcode = GMod.ConvertToInt(r["ocode"]);
                    }
                    else {
                        ((SaleSaveUC2)uc).SelectedOcodeToMstOcode = GMod.ConvertToInt(this.cmbOffice.SelectedValue);
                    }
                }
            }

            if (uc != null) {
                MainWindow mw = (MainWindow)Application.Current.MainWindow;
                mw.MdiChildClose(uc);
                mw.MdiChildShow(uc, false, true);
            }
        }

        /// <summary>
        /// Opens the slip with the row's midx in the screen chosen by config, reusing an open
        /// screen tagged with that screen and mode. An empty midx does nothing.
        /// </summary>
        private void LinkSlip(BizMode _bizMode, DataRowView rowview)
        {
            string _key = string.Empty;
            if (GVar.ConfigPC.GetValue("매출전표등록방식", "0") == "0") {
                _key = "SaleSaveUC_" + _bizMode.ToString();
                if (rowview != null) {
                    SaleSaveUC mdiChild = null;

                    // If an open screen is found by its tag, it is reloaded instead of a second
                    // one being opened.
                    mdiChild = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName(_key, true) as SaleSaveUC;
                    if (rowview["midx"].ToString() == string.Empty) {
                        return;
                    }

                    if (mdiChild == null) {
                        mdiChild = new SaleSaveUC(_bizMode, int.Parse(rowview["midx"].ToString()));
                        if (GVar.ConfigDB.AddonMarsaYn) {
                            mdiChild.IsSelectedOcodeToMstOcodeChanged = true;
                        }
                        ((MainWindow)Application.Current.MainWindow).MdiChildShow(mdiChild, false, true);
                    }
                    else {
                        if (GVar.ConfigDB.AddonMarsaYn) {
                            mdiChild.IsSelectedOcodeToMstOcodeChanged = true;
                        }
                        mdiChild.RefreshDataTable(int.Parse(rowview["midx"].ToString()), -1);
                    }
                }
            }
            else {
                _key = "SaleSaveUC2_" + _bizMode.ToString();
                if (rowview != null) {
                    SaleSaveUC2 mdiChild = null;

                    mdiChild = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName(_key, true) as SaleSaveUC2;
                    if (rowview["midx"].ToString() == string.Empty) {
                        return;
                    }

                    if (mdiChild == null) {
                        mdiChild = new SaleSaveUC2(_bizMode, int.Parse(rowview["midx"].ToString()));
                        if (GVar.ConfigDB.AddonMarsaYn) {
                            mdiChild.IsSelectedOcodeToMstOcodeChanged = true;
                        }
                        ((MainWindow)Application.Current.MainWindow).MdiChildShow(mdiChild, false, true);
                    }
                    else {
                        if (GVar.ConfigDB.AddonMarsaYn) {
                            mdiChild.IsSelectedOcodeToMstOcodeChanged = true;
                        }
                        // SaleSaveUC2's RefreshDataTable takes one more argument than
                        // SaleSaveUC's.
                        mdiChild.RefreshDataTable(int.Parse(rowview["midx"].ToString()), -1, -1);
                    }
                }
            }
        }

        /// <summary>
        /// With AddonMarsaYn, moving to a row in the purchase summary loads that customer's
        /// purchase lines into dataGrid_Buy.
        /// </summary>
        private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            //매입처 
            if (!GVar.ConfigDB.AddonMarsaYn)
                return;

            // Only user-driven changes with a routed event reload the detail. Programmatic
            // ItemsSource changes, such as clearing during RefreshSheet, are ignored.
            if (e.RoutedEvent == null)
                return;

            DataRowView _dRow = e.NewItem as DataRowView;
            // A new item that is not a row view loads nothing.
            if (_dRow == null) return;
            string _sCCode = _dRow.Row["ccode"].ToString();
            this.RefreshSheet_Buy(_sCCode);
        }
        /// <summary>
        /// sheet를 새로 고침한다.
        /// </summary>
        private void RefreshSheet_Buy(string _sCCode)
        {
            // The previous table is cleared before the empty-code return, so the grand total row,
            // with an empty ccode, shows an empty detail.
            if (this.m_dtTable_Buy != null) {
                this.m_dtTable_Buy.Clear();
            }
            if (_sCCode == "") {
                this.dataGrid_Buy.ItemsSource = this.m_dtTable_Buy;
                return;
            }

            string sql = string.Empty;
            sql = "SELECT";
            // midx and seq identify a slip line, and both deletion and the double-click read them.
            sql += " b.midx, b.seq, a.dealdate, s.name AS store_name,";
            sql += " p.code1 AS pcode1, p.code2 AS pcode2, b.pname, b.pnorm, p.packqty, p.bowlpackqty, p.pce_bcode1,";
            sql += " b.box_qty, b.bowl_qty, b.pce_qty, b.qty, b.price, b.vat, b.dc, b.tot_amt";
            // box_price is selected only when the grid shows that column.
            if (GVar.ConfigDB.AddonBoxPrice) {
                sql += " , b.box_price";
            }
            // ocode is read by the summary double-click to set the master office.
            sql += ", a.ocode";
            sql += " FROM buy_m AS a";
            sql += " INNER JOIN buy_d AS b ON a.midx = b.midx";
            sql += " INNER JOIN storehouses AS s ON s.code = b.scode";
            sql += " INNER JOIN product_m AS p ON p.code = b.pcode";
            sql += " INNER JOIN customers AS c ON c.code = a.ccode";

            sql += " WHERE";
            // The detail uses the same date range and office rules as the summary, plus the
            // customer code.
            sql += string.Format(" a.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", this.dtpDate.Text1, this.dtpDate.Text2);
            if (this.cmbOffice.SelectedIndex > 0) {
                if (this.isCheckedShareView == false) {

                    if (this.isCheckedShareView2) {
                        sql += string.Format(" AND (c.ocode = {0} OR  c.custshare = TRUE)", this.cmbOffice.SelectedValue);
                    }
                    else {
                        sql += string.Format(" AND a.ocode = {0}", this.cmbOffice.SelectedValue);
                    }
                }
                else {

                    if (this.isCheckedShareView2) {
                        sql += string.Format(" AND (c.ocode = {0} OR  c.custshare = TRUE)", this.cmbOffice.SelectedValue);
                    }
                    else {
                        sql += string.Format(" AND c.ocode = {0}", this.cmbOffice.SelectedValue);
                    }
                }
            }
            // Passing the code through ConvertToInt keeps non-numeric text out of the SQL.
            sql = sql + " AND a.ccode = " + GMod.ConvertToInt(_sCCode);
            // Rows are ordered by date, slip and line, so the last row is the latest slip line.
            sql += " ORDER BY a.dealdate, a.midx, b.seq";

            if (this.m_dtTable_Buy != null) {
                // The previous table is disposed before the new result is bound.
                this.m_dtTable_Buy.Dispose();
            }
            this.m_dtTable_Buy = GVar.Db.GetDataTable(sql);
            this.dataGrid_Buy.ItemsSource = this.m_dtTable_Buy;
        }

        /// <summary>
        /// Opens or reloads the purchase slip of the double-clicked detail line.
        /// </summary>
        private void dataview_Buy_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Left) {
                return;
            }
            // view is used before it is checked for null.
            DataRowView view = this.dataGrid_Buy.GetRow(this.dataGrid_Buy.View.FocusedRowHandle) as DataRowView;

            //매입금 0인 거래처는 'midx' = ''이 됨.
            if (view["midx"].ToString() == string.Empty) {
                return;
            }

            string _key = string.Empty;
            if (GVar.ConfigPC.GetValue("매출전표등록방식", "0") == "0") {
                // The tag joins the screen name and the mode, so purchase and sales slip screens
                // are tracked separately.
                _key = "SaleSaveUC_" + BizMode.BUY.ToString();
                if (view != null) {
                    SaleSaveUC mdiChild = null;

                    // An open slip window for this mode is reused and reloaded with the new midx
                    // instead of opening a second one.
                    mdiChild = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName(_key, true) as SaleSaveUC;

                    if (mdiChild == null) {
                        mdiChild = new SaleSaveUC(BizMode.BUY, int.Parse(view["midx"].ToString()));
                        if (GVar.ConfigDB.AddonMarsaYn) {
                            mdiChild.IsSelectedOcodeToMstOcodeChanged = true;
                        }
                        ((MainWindow)Application.Current.MainWindow).MdiChildShow(mdiChild, false, true);
                    }
                    else {
                        if (GVar.ConfigDB.AddonMarsaYn) {
                            mdiChild.IsSelectedOcodeToMstOcodeChanged = true;
                        }
                        mdiChild.RefreshDataTable(int.Parse(view["midx"].ToString()), -1);
                    }
                }
            }
            else {
                _key = "SaleSaveUC2_" + BizMode.BUY.ToString();
                if (view != null) {
                    SaleSaveUC2 mdiChild = null;

                    mdiChild = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName(_key, true) as SaleSaveUC2;

                    if (mdiChild == null) {
                        mdiChild = new SaleSaveUC2(BizMode.BUY, int.Parse(view["midx"].ToString()));
                        if (GVar.ConfigDB.AddonMarsaYn) {
                            mdiChild.IsSelectedOcodeToMstOcodeChanged = true;
                        }
                        ((MainWindow)Application.Current.MainWindow).MdiChildShow(mdiChild, false, true);
                    }
                    else {
                        if (GVar.ConfigDB.AddonMarsaYn) {
                            mdiChild.IsSelectedOcodeToMstOcodeChanged = true;
                        }
                        mdiChild.RefreshDataTable(int.Parse(view["midx"].ToString()), -1, -1);
                    }
                }
            }
        }

        /// <summary>
        /// Sales counterpart: loads the selected customer's sales lines into dataGrid_Sale.
        /// </summary>
        private void dataGrid2_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            //매출처 
            if (!GVar.ConfigDB.AddonMarsaYn)
                return;

            if (e.RoutedEvent == null)
                return;

            DataRowView _dRow = e.NewItem as DataRowView;
            if (_dRow == null) return;

            string _sCCode = _dRow.Row["ccode"].ToString();
            this.RefreshSheet_Sale(_sCCode);
        }
        /// <summary>
        /// sheet를 새로 고침한다.
        /// </summary>
        private void RefreshSheet_Sale(string _sCCode)
        {
            // Same as the purchase detail but with sale_m and sale_d. Clearing first keeps old
            // lines from showing when the code is blank.
            if (this.m_dtTable_Sale != null) {
                this.m_dtTable_Sale.Clear();
            }
            if (_sCCode == "") {
                this.dataGrid_Sale.ItemsSource = this.m_dtTable_Sale;
                return;
            }

            string sql = string.Empty;
            sql = "SELECT";
            sql += " b.midx, b.seq, a.dealdate, s.name AS store_name,";
            sql += " p.code1 AS pcode1, p.code2 AS pcode2, b.pname, b.pnorm, p.packqty, p.bowlpackqty, p.pce_bcode1,";
            sql += " b.box_qty, b.bowl_qty, b.pce_qty, b.qty, b.price, b.vat, b.dc, b.tot_amt";
            if (GVar.ConfigDB.AddonBoxPrice) {
                sql += " , b.box_price";
            }
            sql += ", a.ocode";
            sql += " FROM sale_m AS a";
            sql += " INNER JOIN sale_d AS b ON a.midx = b.midx";
            sql += " INNER JOIN storehouses AS s ON s.code = b.scode";
            sql += " INNER JOIN product_m AS p ON p.code = b.pcode";
            sql += " INNER JOIN customers AS c ON c.code = a.ccode";

            sql += " WHERE";
            sql += string.Format(" a.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", this.dtpDate.Text1, this.dtpDate.Text2);
            if (this.cmbOffice.SelectedIndex > 0) {
                if (this.isCheckedShareView == false) {

                    if (this.isCheckedShareView2) {
                        sql += string.Format(" AND (c.ocode = {0} OR  c.custshare = TRUE)", this.cmbOffice.SelectedValue);
                    }
                    else {
                        sql += string.Format(" AND a.ocode = {0}", this.cmbOffice.SelectedValue);
                    }
                }
                else {

                    if (this.isCheckedShareView2) {
                        sql += string.Format(" AND (c.ocode = {0} OR  c.custshare = TRUE)", this.cmbOffice.SelectedValue);
                    }
                    else {
                        sql += string.Format(" AND c.ocode = {0}", this.cmbOffice.SelectedValue);
                    }
                }
            }
            sql = sql + " AND a.ccode = " + GMod.ConvertToInt(_sCCode);
            sql += " ORDER BY a.dealdate, a.midx, b.seq";

            if (this.m_dtTable_Sale != null) {
                this.m_dtTable_Sale.Dispose();
            }
            this.m_dtTable_Sale = GVar.Db.GetDataTable(sql);
            this.dataGrid_Sale.ItemsSource = this.m_dtTable_Sale;
        }

        /// <summary>
        /// Sales counterpart of the purchase detail double-click.
        /// </summary>
        private void dataview_Sale_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Left) {
                return;
            }
            DataRowView view = this.dataGrid_Sale.GetRow(this.dataGrid_Sale.View.FocusedRowHandle) as DataRowView;

            //매출금 0인 거래처는 'midx' = ''이 됨.
            if (view["midx"].ToString() == string.Empty) {
                return;
            }

            string _key = string.Empty;
            if (GVar.ConfigPC.GetValue("매출전표등록방식", "0") == "0") {
                _key = "SaleSaveUC_" + BizMode.SALE.ToString();
                if (view != null) {
                    SaleSaveUC mdiChild = null;

                    mdiChild = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName(_key, true) as SaleSaveUC;

                    if (mdiChild == null) {
                        mdiChild = new SaleSaveUC(BizMode.SALE, int.Parse(view["midx"].ToString()));
                        if (GVar.ConfigDB.AddonMarsaYn) {
                            mdiChild.IsSelectedOcodeToMstOcodeChanged = true;
                        }
                        ((MainWindow)Application.Current.MainWindow).MdiChildShow(mdiChild, false, true);
                    }
                    else {
                        if (GVar.ConfigDB.AddonMarsaYn) {
                            mdiChild.IsSelectedOcodeToMstOcodeChanged = true;
                        }
                        mdiChild.RefreshDataTable(int.Parse(view["midx"].ToString()), -1);
                    }
                }
            }
            else {
                _key = "SaleSaveUC2_" + BizMode.SALE.ToString();
                if (view != null) {
                    SaleSaveUC2 mdiChild = null;

                    mdiChild = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName(_key, true) as SaleSaveUC2;

                    if (mdiChild == null) {
                        mdiChild = new SaleSaveUC2(BizMode.SALE, int.Parse(view["midx"].ToString()));
                        if (GVar.ConfigDB.AddonMarsaYn) {
                            mdiChild.IsSelectedOcodeToMstOcodeChanged = true;
                        }
                        ((MainWindow)Application.Current.MainWindow).MdiChildShow(mdiChild, false, true);
                    }
                    else {
                        if (GVar.ConfigDB.AddonMarsaYn) {
                            mdiChild.IsSelectedOcodeToMstOcodeChanged = true;
                        }
                        mdiChild.RefreshDataTable(int.Parse(view["midx"].ToString()), -1, -1);
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the selected purchase lines. The message and the refresh follow only when at
        /// least one line was removed.
        /// </summary>
        private void btnDelBuy_Click(object sender, RoutedEventArgs e)
        {
            // After any successful deletion the whole report is re-queried, which also clears both
            // detail grids.
            if (this.DeleteDetail_Buy(false) > 0) {
                FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false, 1000);
                this.RefreshSheet();
            }
        }

        /// <summary>
        /// 선택된 줄을 모두 삭제한다.
        /// </summary>
        /// <returns></returns>
        private int DeleteDetail_Buy(bool _isAllDelete)
        {
            // Returns the number of lines deleted. It returns 0 when no detail is loaded, when the
            // user lacks delete rights on purchase slips, or when nothing could be selected.
            if (m_dtTable_Buy == null) {
                return 0;
            }
            if (m_dtTable_Buy.Rows.Count == 0) {
                return 0;
            }

            //삭제권한이 없는 경우 실패를 반환함.
            if (!GVar.Auth.CheckAuth("SaleSaveUC", BizMode.BUY.ToString(), AuthorityType.DEL)) {
                return 0;
            }

            string strCode = string.Empty;
            // SaleDetTable in BUY mode validates and deletes purchase slip lines.
            SaleDetTable table = new SaleDetTable(GVar.Db, BizMode.BUY);
            bool _isAutoSelected = false;
            //삭제된 로우가 있는지 체크
            if (this.SelectRowsToDelete(dataGrid_Buy, this.m_dtTable_Buy, out _isAutoSelected) == false) {
                return 0;
            }
            // Only the selected rows are deleted. When nothing is selected, SelectRowsToDelete has
            // just selected the focused row.
            string[] _aMidx = new string[this.dataGrid_Buy.SelectedItems.Count];
            string[] _aSeq = new string[this.dataGrid_Buy.SelectedItems.Count];
            int j = 0;
            int k = 0;
            foreach (DataRowView row in this.dataGrid_Buy.SelectedItems) {
                // k takes j's value before the increment, so the indexes run 0, 1, 2 and so on.
                k = j++;
                _aMidx[k] = row["midx"].ToString();
                _aSeq[k] = row["seq"].ToString();
            }

            // 진행상태 프로그레스바
            ProgressDialog dlg = null;
            // A progress dialog appears only when more than one line is being deleted.
            if (_aMidx.Length > 1) {
                dlg = new ProgressDialog();
                dlg.Show(this.Owner, Properties.Resources.Str04026, _aMidx.Length);
            }

            int result = 0;
            bool _bErr = false;

            // Deletion stops at the first row that fails validation or deletion. Rows already
            // deleted stay deleted, and the count returned includes only those.
            for (int i = 0; i < _aMidx.Length; i++) {
                //유효성 체크
                if (!table.IsValidDelete(_aMidx[i], _aSeq[i])) {
                    if (table.LastInvalidErrMessage != string.Empty) {
                        MessageBox.Show(table.LastInvalidErrMessage);
                    }
                    else {
                        MessageBox.Show(Properties.Resources.Str03985);
                    }
                    _bErr = true;
                    break;
                }

                if (table.DeleteRow(_aMidx[i], _aSeq[i], true) == false) {
                    _bErr = true;
                    break;
                }

                if (_bErr == false) {
                    if (GVar.ConfigDB.AddonSerialManager) {
                        strCode = string.Empty;
                        strCode = "midx = " + _aMidx[i];
                        strCode = strCode + " and seq = " + _aSeq[i];

                        int _iRt = this.m_dtTable_Buy.Select(strCode).Length;
                    }
                }

                result++;

                if (dlg != null)
                    dlg.Increase();
            }
            if (dlg != null)
                dlg.Close();

            // Open slip management screens are notified even when nothing was deleted.
            SaleManageUC.SendDataChangedMsg(BizMode.BUY, 1);

            return result;
        }

        private void btnDelSale_Click(object sender, RoutedEventArgs e)
        {
            if (this.DeleteDetail_Sale(false) > 0) {
                FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false, 1000);
                this.RefreshSheet();
            }
        }

        /// <summary>
        /// 선택된 줄을 모두 삭제한다.
        /// </summary>
        /// <returns></returns>
        private int DeleteDetail_Sale(bool _isAllDelete)
        {
            // Same flow as the purchase version, in SALE mode. A failure ends the loop, and the
            // count deleted so far is returned.
            if (m_dtTable_Sale == null) {
                return 0;
            }
            if (m_dtTable_Sale.Rows.Count == 0) {
                return 0;
            }

            //삭제권한이 없는 경우 실패를 반환함.
            if (!GVar.Auth.CheckAuth("SaleSaveUC", BizMode.SALE.ToString(), AuthorityType.DEL)) {
                return 0;
            }

            string strCode = string.Empty;
            SaleDetTable table = new SaleDetTable(GVar.Db, BizMode.SALE);
            bool _isAutoSelected = false;
            //삭제된 로우가 있는지 체크
            if (this.SelectRowsToDelete(dataGrid_Sale, this.m_dtTable_Sale, out _isAutoSelected) == false) {
                return 0;
            }
            string[] _aMidx = new string[this.dataGrid_Sale.SelectedItems.Count];
            string[] _aSeq = new string[this.dataGrid_Sale.SelectedItems.Count];
            int j = 0;
            int k = 0;
            foreach (DataRowView row in this.dataGrid_Sale.SelectedItems) {
                k = j++;
                _aMidx[k] = row["midx"].ToString();
                _aSeq[k] = row["seq"].ToString();
            }

            // 진행상태 프로그레스바
            ProgressDialog dlg = null;
            if (_aMidx.Length > 1) {
                dlg = new ProgressDialog();
                dlg.Show(this.Owner, Properties.Resources.Str04026, _aMidx.Length);
            }

            int result = 0;

            for (int i = 0; i < _aMidx.Length; i++) {
                //유효성 체크
                if (!table.IsValidDelete(_aMidx[i], _aSeq[i])) {
                    if (table.LastInvalidErrMessage != string.Empty) {
                        MessageBox.Show(table.LastInvalidErrMessage);
                        break;
                    }
                    else {
                        MessageBox.Show(Properties.Resources.Str03985);
                        break;
                    }
                }

                if (table.DeleteRow(_aMidx[i], _aSeq[i], true) == false) {
                    break;
                }

                result++;

                if (dlg != null)
                    dlg.Increase();
            }
            if (dlg != null)
                dlg.Close();

            SaleManageUC.SendDataChangedMsg(BizMode.SALE, 1);

            return result;
        }
        /// <summary>
        /// 선택한 record에 마크를 삽입합니다.
        /// </summary>
        /// <param name="_dataGrid"></param>
        /// <param name="_dtTableDet"></param>
        /// <param name="isAutoSelected"></param>
        private bool SelectRowsToDelete(MjDataGrid _dataGrid, DataTable _dtTableDet, out bool isAutoSelected)
        {
            // Always returns true. With nothing selected, it selects the focused row and reports
            // that through isAutoSelected.
            isAutoSelected = false;

            // 선택한 레코드 삭제수 확인
            if (_dataGrid.SelectedItems.Count == 0) {
                _dataGrid.SelectItem(_dataGrid.View.FocusedRowHandle);
                isAutoSelected = true;
            }

            return true;
        }

        #region 지점연계

        /// <summary>
        /// Opens the notice management screen, but only with AddonMarsaYn.
        /// </summary>
        private void btnNotice_Click(object sender, RoutedEventArgs e)
        {
            if (GVar.ConfigDB.AddonMarsaYn) {
                MdiChildCommon mw = new CallaVel.MarsaDailySumNotcManageUC();
                ((MainWindow)Application.Current.MainWindow).MdiChildShow(mw);
            }
        }

        private void SetNoticeCnt()
        {
            string strSql = string.Empty;
            string cnt = string.Empty;

            strSql = "SELECT COUNT(*) AS cnt FROM brameza_dailysum_notice AS a";
            strSql += " WHERE";
            // This counts today's notices by the first 10 characters of data_created, which must
            // begin with yyyy-MM-dd. It uses the selected office, or the login office for ALL.
            strSql = strSql + " LEFT(a.data_created, 10) = '" + DateTime.Today.ToString("yyyy-MM-dd") + "'";
            if (this.cmbOffice.SelectedIndex > 0) {
                strSql = strSql + " AND a.ocode = " + this.cmbOffice.SelectedValue?.ToString();
            }
            else {
                strSql = strSql + " AND a.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            }
            // The count text from ExecuteScalar is placed into the label as is.
            cnt = GVar.Db.ExecuteScalar(strSql);

            this.txtNotice.Text = "금일공지사항 : " + cnt + "건";
        }

        /// <summary>
        /// Refreshes the notice count of the open report, if there is one. Other screens call this
        /// after changing notices.
        /// </summary>
        public static void SendDataChangedNoticeCnt()
        {
            // The tag prefix is built from the type name, so any open instance of this screen is
            // found.
            string _tabName = string.Format("{0}_", typeof(DailySumReportUC).Name);
            // The panel is found by the tag prefix, the type name followed by an underscore.
            DailySumReportUC mdiChild = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName(_tabName) as DailySumReportUC;
            if (mdiChild == null) {
                return;
            }
            mdiChild.SetNoticeCnt();
        }

        #endregion

        /// <summary>
        /// Exports all five grids into one workbook, one sheet per grid, as long as any of them has
        /// visible rows.
        /// </summary>
        private void btnExcelMultySheet_Click(object sender, RoutedEventArgs e)
        {
            if (this.dataGrid1.VisibleRowCount > 0 ||
                this.dataGrid2.VisibleRowCount > 0 ||
                this.dataGrid3.VisibleRowCount > 0 ||
                this.dataGrid4.VisibleRowCount > 0 ||
                this.dataGrid5.VisibleRowCount > 0
                ) {
                string[] _rptName = { "매입처", "매출처", "수입내역", "지출내역", "추가내역" };
                // Each grid goes to its own sheet, with names in the same order as the grids.
                GMod.ExportToExcel_Multy(new MjDataGrid[] { this.dataGrid1, this.dataGrid2, this.dataGrid3, this.dataGrid4, this.dataGrid5 }, _rptName);
            }
            else {
                MessageBox.Show(Properties.Resources.Str06702 + "\n" + Properties.Resources.Str06703, Properties.Resources.Str04134);
            }
        }


    }

}
