/*
 * Runs an ordering screen for a login whose OfficeCode is not 1. After the authority check,
 * GetStatusYn finds the linked ccode in ocustlink. Only then is the query button raised, so
 * RefreshData_Main lists the order windows in han_schedules_ord_m that are open now and
 * RefreshData_Shop lists the han_sale_imsi_m/han_sale_imsi_d cart for that ccode. Picking a window
 * row sets m_iNidx and m_dtRowMst, which every later product query, cart add and direct order
 * reads, and reloads the product grid with cart quantities and event prices merged in. Cart adds
 * go through TransOrdMain, which checks the credit limit, reuses or creates the window's
 * cart_state 0 master, then updates or inserts the detail line and deletes a master it created if
 * the detail fails. A one-second DispatcherTimer redraws the window grid so its countdown runs;
 * the first window shown as closed sets m_bCloseYn, after which cart delete and direct order only
 * reload.
 */
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using MjWpfForms;
using System;
using System.Data;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace J3Main
{
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class HanHeadOrderManageUC : MdiChildCommon
    {
        #region [ Variable Declaration... ]

        /// <summary>
        /// Window list bound to dataGrid_main, rebuilt by each RefreshData_Main with the extra
        /// waitqty, ordingqty and ordqty columns and a primary key on nidx.
        /// </summary>
        private DataTable m_dtTable_Main;
        /// <summary>
        /// Product list for the selected window, keyed on pcode, with the added qty and
        /// is_event_price columns; its qty and ord_price values feed the cart adds.
        /// </summary>
        private DataTable m_dtTable_Prod;
        /// <summary>
        /// Cart lines shown in dataGrid_shop, keyed on midx plus seq so DeleteCartDetail can remove
        /// a deleted line from it in memory.
        /// </summary>
        private DataTable m_dtTable_Shop;
        /// <summary>
        /// Row of m_dtTable_Main under the grid cursor, or null when none; set only in
        /// dataGrid_main_CurrentItemChanged and read for end_datetime, release_datetime,
        /// imsi_remarks and manual_order_yn.
        /// </summary>
        private DataRow m_dtRowMst;
        /// <summary>
        /// customers row for m_iCcode, reloaded by SetTransCustRow before each cart add; its
        /// vattype picks the VAT calculation in ExportToOrdDetail and UpdateDetail.
        /// </summary>
        private DataRow m_dtRowCust;

        /// <summary>
        /// Cart master and detail table objects used for DeleteEmptyMaster, detail validation,
        /// update and delete.
        /// </summary>
        private DbObject.HanSaleImsiMstTable m_dbMst_Shop;
        private DbObject.HanSaleImsiDetTable m_dbDet_Shop;

        /// <summary>
        /// Besides the screen settings it holds the saved splitter sizes (cdf_Main, cdf_Det1,
        /// cdf_Det2) and the last cmbProduct selection.
        /// </summary>
        private IConfigManager m_cfgForm;         // 환경설정 csv
        /// <summary>
        /// Grid layout stores, index 0 for the window grid, 1 for the product grid and 2 for the
        /// cart grid.
        /// </summary>
        private IConfigManager[] m_cfgGrids = new IConfigManager[3];
        private FindSetupWindow m_FindSetupWindow_Main;
        /// <summary>
        /// Field picker whose GetSQL result, built from txtFind_Prod, is appended to the product
        /// query in RefreshData_Prod.
        /// </summary>
        private FindSetupWindow m_FindSetupWindow_Prod;

        /// <summary>
        /// When true, dataview_prod_CellValueChanged runs its minimum-quantity check even if the
        /// value did not change; the handler sets it back to false once past that test.
        /// </summary>
        private bool m_bForceCellValueChanged;
        /// <summary>
        /// While false, dataGrid_prod_CurrentColumnChanged only skips non-qty columns during
        /// Enter-key navigation; dataview_prod_GotFocus keeps it false.
        /// </summary>
        private bool m_bFirstGridFocus;
        /// <summary>
        /// nidx of the selected window, -1 when none; RefreshData_Prod clears its list on -1 and
        /// RefreshData_Shop filters the cart only when it is above 0.
        /// </summary>
        private int m_iNidx;
        /// <summary>
        /// ccode read from ocustlink in GetStatusYn; every window, product, cart and event query
        /// filters on it, so it must be set before the first refresh.
        /// </summary>
        private int m_iCcode;
        /// <summary>
        /// The login's OfficeCode, set with m_iCcode and used to match product_d and stock_current
        /// rows.
        /// </summary>
        private int m_iOcode;
        /// <summary>
        /// Error rows collected by SetErrDataTable during a batch cart add and shown by
        /// ShowErrDataTable; its schema is copied in Window_Loaded and cleared per batch.
        /// </summary>
        private DataTable m_dtTable_Err;

        /// <summary>
        /// Set by the countdown column once any window shows as closed; cart delete and direct
        /// order then only reload the window list and the cart and clear it.
        /// </summary>
        bool m_bCloseYn = false;

        /// <summary>
        /// One-second UI timer created and started in the constructor.
        /// </summary>
        private DispatcherTimer m_Timer;
        #endregion [ Field Declaration ]

        #region [ Initialize Method(s)... ]
        /// <summary>
        /// Builds the config stores, the cart table objects and both find windows, marks no window
        /// as selected and starts the countdown timer.
        /// </summary>
        public HanHeadOrderManageUC()
        {
            InitializeComponent();

            // The form config's ID is the prefix for the three grid layout keys, e.g. an ID X
            // yields X_Main, X_Prod and X_Shop.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrids[0] = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Main");
            m_cfgGrids[1] = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Prod");
            m_cfgGrids[2] = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Shop");

            m_dtTable_Err = null;

            m_dbMst_Shop = new HanSaleImsiMstTable(GVar.Db);
            m_dbDet_Shop = new HanSaleImsiDetTable(GVar.Db);

            // -1 means no window selected until the window grid reports a current row.
            m_iNidx = -1;

            // Both find windows are built from the same user config looked up by the form's ID.
            m_FindSetupWindow_Main = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID(), 1));
            m_FindSetupWindow_Prod = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID(), 1));

            // The timer starts here, before Window_Loaded binds any data, so early ticks only
            // refresh an empty grid.
            SetTimer();
        }

        /// <summary>
        /// Ticks every second on the UI dispatcher; the tick only asks the window grid to redraw.
        /// </summary>
        private void SetTimer()
        {
            m_Timer = new DispatcherTimer();
            m_Timer.Interval = TimeSpan.FromSeconds(1);
            m_Timer.Tick += Timer_Tick;
            m_Timer.Start();
        }

        void Timer_Tick(object sender, EventArgs e)
        {
            // Redrawing re-runs dataGrid_main_CustomUnboundColumnData for every row, which updates
            // the countdown text and sets m_bCloseYn once an end time has passed.
            dataGrid_main.RefreshData(); // UI 갱신
        }

        /// <summary>
        /// Sets up the grids, the error table schema, both find windows and the category combo once
        /// the control loads; if LoadedCommon fails the screen closes before any of it.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (LoadedCommon(m_cfgForm) == false)
            {
                Close();
                return;
            }

            InitSpread();

            // Copy gives this screen its own error table with the same columns, so rows added by
            // SetErrDataTable stay out of the table ModShopLinker hands out.
            m_dtTable_Err = ModShopLinker.GetSLErrEmptyTable().Copy();

            m_FindSetupWindow_Main.AddA("a.name", "발주함명", FindSetupWindow.OperatorType.LIKE, true);
            // Restores the user's last field choices before the window is shown.
            m_FindSetupWindow_Main.LoadRecentSetting();
            m_FindSetupWindow_Main.Owner = Owner;

            // 상품대분류
            Modules.FillComboBoxUtil.Fill(cmbProduct, DbObject.ProductCategoryTable.GetFillComboBoxData(true, -1),
                FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbProduct", DbObject.ProductCategoryTable.GetCateGoryMinValue()));

            // Product code1 is matched by prefix and the other product fields by LIKE; the picked
            // fields decide which of them GetSQL joins into the product filter.
            m_FindSetupWindow_Prod.AddA("p.code1", Properties.Resources.Str00270, FindSetupWindow.OperatorType.StartsWith, true);
            m_FindSetupWindow_Prod.AddA("p.code2", Properties.Resources.Str00085, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow_Prod.AddA("p.name", Properties.Resources.Str00086, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow_Prod.AddA("p.norm", Properties.Resources.Str00083, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow_Prod.AddA("p.remarks", Properties.Resources.Str00126, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow_Prod.AddA("p.unit", Properties.Resources.Str00070, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow_Prod.AddA("p.pce_bcode1", Properties.Resources.Str00082, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow_Prod.LoadRecentSetting();
            m_FindSetupWindow_Prod.Owner = Owner;
        }

        /// <summary>
        /// Sets up the three grids, then restores the splitter sizes saved by SaveColumnDefinition.
        /// </summary>
        private void InitSpread()
        {
            InitSpread_Main();   //발주관리간격.
            InitSpread_Prod();   //상품관리간격
            InitSpread_Shop();   //장바구니목록

            System.Windows.GridLengthConverter gl = new System.Windows.GridLengthConverter();

            // "-1" means nothing was saved yet, so the column sizes to its content; otherwise a
            // saved value such as "320" converts to a 320-pixel width.
            if (m_cfgForm.GetValue("cdf_Main", "-1") == "-1")
            {
                cdf_Main.Width = GridLength.Auto;
            }
            else
            {
                cdf_Main.Width = (GridLength)gl.ConvertFromString(m_cfgForm.GetValue("cdf_Main", "0").ToString());
            }

            // Saved detail heights are pixel sizes but are applied as star weights, which keeps
            // their ratio: saved 300 and 150 become 300* and 150*, a 2:1 split of the available
            // height.
            double dCdf_Det1 = GMod.ConvertToDouble(m_cfgForm.GetValue("cdf_Det1", "0"));
            double dCdf_Det2 = GMod.ConvertToDouble(m_cfgForm.GetValue("cdf_Det2", "0"));

            // 0 means nothing saved, so the XAML height stays.
            if (dCdf_Det1 != 0)
                cdf_Det1.Height = new GridLength(dCdf_Det1, GridUnitType.Star);

            if (dCdf_Det2 != 0)
                cdf_Det2.Height = new GridLength(dCdf_Det2, GridUnitType.Star);
        }

        /// <summary>
        /// Sets the window grid to view style and fills the creator and updater combo columns with
        /// employee lists.
        /// </summary>
        private void InitSpread_Main()
        {
            dataGrid_main.SetMjStyle(m_cfgGrids[0], this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);

            //작성자 정보...
            cmbColDataCreator_main.ItemsSource = DbObject.EmployeesTable.GetGridComboBoxItems(GVar.Db);
            //수정자 정보...
            cmbColDataUpdater_main.ItemsSource = DbObject.EmployeesTable.GetGridComboBoxItems(GVar.Db);
        }

        /// <summary>
        /// Sets the product grid style, the decimal places of its price and quantity columns, and
        /// the custom order-price cell.
        /// </summary>
        private void InitSpread_Prod()
        {
            dataGrid_prod.SetMjStyle(m_cfgGrids[1], this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);

            // Decimal places come from the configuration, one setting for prices and one shared by
            // every quantity column.
            dataGrid_prod.SetColumnTypeNumber(col2_ord_price.FieldName, GVar.ConfigDB.OptPriceDecNum);
            dataGrid_prod.SetColumnTypeNumber(col2_ord_qty.FieldName, GVar.ConfigDB.OptQtyDecNum);
            dataGrid_prod.SetColumnTypeNumber(col2_qty.FieldName, GVar.ConfigDB.OptQtyDecNum);
            dataGrid_prod.SetColumnTypeNumber(col2_jegoqty.FieldName, GVar.ConfigDB.OptQtyDecNum);

            // Runs after SetColumnTypeNumber, so this template is what col2_ord_price ends up
            // showing.
            SetOrdPriceCellTemplate();
        }

        /// <summary>
        /// Builds in code a cell template for col2_ord_price: a right-aligned price plus a small
        /// red dot at the top left that shows only when the row's is_event_price is true.
        /// </summary>
        private void SetOrdPriceCellTemplate()
        {
            // 발주단가 셀 템플릿: 우측정렬 + 행사단가적용시 좌상단 빨간 점
            string fmtPrice = GVar.ConfigDB.OptPriceDecNum > 0
                ? "#,##0." + new string('#', GVar.ConfigDB.OptPriceDecNum)
                : "#,##0";

            // A Grid root lets the price text and the dot occupy the same cell area, each placed
            // by its own alignment.
            FrameworkElementFactory factoryRoot = new FrameworkElementFactory(typeof(Grid));

            // The format follows OptPriceDecNum: with 2 it is "#,##0.##", so 1234.5 shows as
            // 1,234.5 and 1200 as 1,200; with 0 it is "#,##0".
            FrameworkElementFactory factoryPrice = new FrameworkElementFactory(typeof(TextBlock));
            factoryPrice.SetBinding(TextBlock.TextProperty, new Binding("Value") { StringFormat = fmtPrice });
            factoryPrice.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Right);
            factoryPrice.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
            factoryPrice.SetValue(FrameworkElement.MarginProperty, new Thickness(0, 0, 4, 0));

            // Fixed 5 by 5 red circle pinned to the top left with a 2-pixel inset and a tooltip.
            FrameworkElementFactory factoryDot = new FrameworkElementFactory(typeof(Ellipse));
            factoryDot.SetValue(FrameworkElement.WidthProperty, 5.0);
            factoryDot.SetValue(FrameworkElement.HeightProperty, 5.0);
            factoryDot.SetValue(Ellipse.FillProperty, Brushes.Red);
            factoryDot.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Left);
            factoryDot.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Top);
            factoryDot.SetValue(FrameworkElement.MarginProperty, new Thickness(2, 2, 0, 0));
            factoryDot.SetValue(FrameworkElement.ToolTipProperty, "행사단가 적용");

            // The dot starts collapsed and only the DataTrigger below makes it visible.
            Style dotStyle = new Style(typeof(Ellipse));
            dotStyle.Setters.Add(new Setter(UIElement.VisibilityProperty, Visibility.Collapsed));
            DataTrigger trigger = new DataTrigger();
            // Reads the underlying row's is_event_price, which SetEventPriceValueProd sets to true
            // when an event price replaced ord_price.
            trigger.Binding = new Binding("RowData.Row[is_event_price]");
            trigger.Value = true;
            trigger.Setters.Add(new Setter(UIElement.VisibilityProperty, Visibility.Visible));
            dotStyle.Triggers.Add(trigger);
            // The style goes on the factory, so every cell built from the template gets its own
            // trigger.
            factoryDot.SetValue(FrameworkElement.StyleProperty, dotStyle);

            factoryRoot.AppendChild(factoryPrice);
            factoryRoot.AppendChild(factoryDot);

            DataTemplate template = new DataTemplate();
            template.VisualTree = factoryRoot;
            // Replaces the column's cell template for the life of the screen.
            col2_ord_price.CellTemplate = template;
        }

        /// <summary>
        /// Cart grid in view style with its quantity column using the quantity decimal setting.
        /// </summary>
        private void InitSpread_Shop()
        {
            dataGrid_shop.SetMjStyle(m_cfgGrids[2], this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);
            dataGrid_shop.SetColumnTypeNumber(col3_qty.FieldName, GVar.ConfigDB.OptQtyDecNum);
        }

        /// <summary>
        /// Checks run in order: authority, then OfficeCode 1 is refused, then GetStatusYn must find
        /// the ccode link. Only after all three pass is the query raised, so no query runs with an
        /// unset m_iCcode.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true) == false)
            {
                Close();
                return;
            }

            // 업소가 아닌경우...
            if (GVar.LoginUser.OfficeCode == 1)
            {
                MessageBox.Show("해당메뉴는 가맹점전용 메뉴입니다.", "확인");
                Close();
                return;
            }

            // A false result means ocustlink has no row with ocode_to equal to the login office;
            // the screen shows a message and closes.
            if (GetStatusYn() == false)
            {
                MessageBox.Show("아직 본사에서 가맹점 등록 전 입니다.\n본사에 요청하여 주십시오.", "확인");
                Close();
                return;
            }

            // Raising Click runs btnQuery_Click, which loads the window list and the cart.
            this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// Returns true and sets m_iCcode and m_iOcode when ocustlink has a row whose ocode_to is
        /// the login office; if several match, the first row's ccode is taken.
        /// </summary>
        private bool GetStatusYn()
        {
            string sSql = string.Empty;
            DataTable dtStatusYn = null;

            sSql = "SELECT a.ccode FROM ocustlink AS a";
            sSql += " WHERE";
            sSql += " a.ocode_to = " + GVar.LoginUser.OfficeCode;

            dtStatusYn = GVar.Db.GetDataTable(sSql, true, false);

            // A null result or no rows both count as not registered.
            if (dtStatusYn == null) { return false; }
            if (dtStatusYn.Rows.Count == 0) { return false; }

            // The ccode is read through its string form, so a DBNull ccode would give an empty
            // string to int.Parse.
            m_iCcode = int.Parse(dtStatusYn.Rows[0]["ccode"].ToString());
            m_iOcode = GVar.LoginUser.OfficeCode;

            return true;
        }

        /// <summary>
        /// Saves form settings, both grid layouts and the splitter sizes, then closes the two find
        /// windows.
        /// </summary>
        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            ClosingCommon(m_cfgForm);

            dataGrid_main.MjSaveLayout();
            dataGrid_prod.MjSaveLayout();

            // Stores the actual pixel sizes that InitSpread restores next time.
            SaveColumnDefinition();

            m_FindSetupWindow_Main.Close();
            m_FindSetupWindow_Prod.Close();
        }

        /// <summary>
        /// F5, F7, F8 and Escape click the query, print, Excel and close buttons, only when no
        /// modifier key is held; handled keys are marked so they go no further.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F5:		// 조회
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnQuery);
                        e.Handled = true;
                    }
                    break;
                case Key.F7:		// 인쇄
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnPrint);
                        e.Handled = true;
                    }
                    break;
                case Key.F8:		// EXCEL
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnExcel);
                        e.Handled = true;
                    }
                    break;
                case Key.Escape:	// 닫기
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnClose);
                        e.Handled = true;
                    }
                    break;
            }
        }

        #endregion [ Initialize Method(s) ]

        #region [ Form's Event Handler Method(s)...]

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        #endregion Form's Event Handler Method(s)...

        #region [ 화면 Event Handler Method(s) ]

        /// <summary>
        /// Reloads the window list and then the cart; the cart still follows the last m_iNidx, so
        /// after a selection it stays filtered to that window.
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            this.Cursor = System.Windows.Input.Cursors.Wait;

            RefreshData_Main();   // 왼쪽 main
            RefreshData_Shop(); // 오른쪽 상단 장바구니목록

            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        /// <summary>
        /// Reloads only the cart, filtered by the currently selected window if there is one.
        /// </summary>
        private void btnSeartShop_Click(object sender, RoutedEventArgs e)
        {
            this.Cursor = System.Windows.Input.Cursors.Wait;

            RefreshData_Shop();

            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        /// <summary>
        /// Lists order windows open at this moment that contain at least one product linked to the
        /// ccode, then adds the cart status counts and master remarks, binds the grid and shows a
        /// message when nothing is open.
        /// </summary>
        private void RefreshData_Main()
        {
            string sSql = string.Empty;

            // b.* is the full schedule row; a supplies the computed start and end date-times for
            // this month or week.
            sSql = "SELECT";
            sSql += " b.*, a.start_datetime, a.end_datetime,";
            // release_datetime is the effective end plus release_day days; TransOrdMain uses it as
            // the cart master's delivery date.
            sSql += " DATE_ADD(a.end_datetime, INTERVAL b.release_day DAY) AS release_datetime,";
            // o_type 0 is labeled 요일 (weekday schedule) and 1 is labeled 일자 (day-of-month
            // schedule).
            sSql += " CASE b.o_type WHEN 0 THEN '요일' WHEN 1 THEN '일자' END AS o_type_name,";
            // Remarks of this ccode's cart_state 0 master for the window, empty when there is none
            // yet.
            sSql += " IFNULL(imsi.remarks, '') AS imsi_remarks";
            sSql += " FROM";
            // Middle level: a closing_date combined with end_time replaces the computed end only
            // when it falls earlier than that end.
            sSql += " (SELECT a.nidx, a.start_datetime,";
            sSql += " CASE";
            sSql += " WHEN a.closing_date IS NOT NULL";
            sSql += " AND STR_TO_DATE(CONCAT(a.closing_date, ' ', a.end_time), '%Y-%m-%d %H:%i') < a.end_datetime";
            sSql += " THEN STR_TO_DATE(CONCAT(a.closing_date, ' ', a.end_time), '%Y-%m-%d %H:%i')";
            sSql += " ELSE a.end_datetime";
            sSql += " END AS end_datetime";
            sSql += " FROM";
            // Day-of-month windows: start_day and end_day are days of the current month, with
            // end_day capped at the month's last day, e.g. end_day 31 in a 30-day month becomes
            // the 30th.
            sSql += " (SELECT";
            sSql += " a.nidx,";
            sSql += " STR_TO_DATE(";
            sSql += " CONCAT(";
            sSql += " YEAR(CURDATE()), '-',";
            sSql += " LPAD(MONTH(CURDATE()), 2, '0'), '-',";
            sSql += " LPAD(a.start_day, 2, '0')";
            sSql += " ), '%Y-%m-%d'";
            sSql += " ) AS start_date,";
            sSql += " STR_TO_DATE(";
            sSql += " CONCAT(";
            sSql += " YEAR(CURDATE()), '-',";
            sSql += " LPAD(MONTH(CURDATE()), 2, '0'), '-',";
            sSql += " LPAD(";
            sSql += " LEAST(a.end_day, DAY(LAST_DAY(CURDATE()))),";
            sSql += " 2, '0'";
            sSql += " )";
            sSql += " ), '%Y-%m-%d'";
            sSql += " ) AS end_date,";
            sSql += " STR_TO_DATE(";
            sSql += " CONCAT(";
            sSql += " YEAR(CURDATE()), '-',";
            sSql += " LPAD(MONTH(CURDATE()), 2, '0'), '-',";
            sSql += " LPAD(a.start_day, 2, '0'), ' ', a.start_time";
            sSql += " ), '%Y-%m-%d %H:%i'";
            sSql += " ) AS start_datetime,";
            sSql += " STR_TO_DATE(";
            sSql += " CONCAT(";
            sSql += " YEAR(CURDATE()), '-',";
            sSql += " LPAD(MONTH(CURDATE()), 2, '0'), '-',";
            sSql += " LPAD(";
            sSql += " LEAST(a.end_day, DAY(LAST_DAY(CURDATE()))),";
            sSql += " 2, '0'";
            sSql += " ), ' ', a.end_time";
            sSql += " ), '%Y-%m-%d %H:%i'";
            sSql += " ) AS end_datetime,";
            sSql += " a.closing_date,";
            sSql += " a.end_time";
            sSql += " FROM han_schedules_ord_m AS a";
            // Only day-of-month schedules feed this branch.
            sSql += " WHERE a.o_type = 1";
            sSql += " UNION ALL";
            // Weekday windows: start_day and end_day are weekday numbers where WEEKDAY(CURDATE())
            // + 1 gives Monday 1 through Sunday 7.
            sSql += " SELECT";
            sSql += " a.nidx,";
            sSql += " CASE";
            sSql += " WHEN a.start_day <= a.end_day";
            // (today's number - start_day + 7) % 7 is how many days ago start_day last fell, 0 if
            // today. On a Wednesday (3) with start_day 1 that is 2, so the window started on
            // Monday. Both CASE branches compute the same start.
            sSql += " THEN DATE_SUB(CURDATE(), INTERVAL(WEEKDAY(CURDATE()) + 1 - a.start_day + 7) % 7 DAY)";
            sSql += " ELSE DATE_SUB(CURDATE(), INTERVAL(WEEKDAY(CURDATE()) + 1 - a.start_day + 7) % 7 DAY)";
            sSql += " END AS start_date,";
            sSql += " CASE";
            sSql += " WHEN a.start_day <= a.end_day";
            // When end_day is not before start_day the window ends end_day - start_day days after
            // the start: Monday start, Thursday end adds 3 days.
            sSql += " THEN DATE_SUB(CURDATE(), INTERVAL(WEEKDAY(CURDATE()) + 1 - a.start_day + 7) % 7 DAY) + INTERVAL(a.end_day - a.start_day) DAY";
            // When end_day is before start_day the window wraps past Sunday, so 7 is added: Friday
            // (5) start and Tuesday (2) end gives 2 - 5 + 7 = 4 days.
            sSql += " ELSE DATE_SUB(CURDATE(), INTERVAL(WEEKDAY(CURDATE()) + 1 - a.start_day + 7) % 7 DAY) + INTERVAL(a.end_day - a.start_day + 7) DAY";
            sSql += " END AS end_date,";
            sSql += " STR_TO_DATE(";
            sSql += " CONCAT(";
            sSql += " CASE";
            sSql += " WHEN a.start_day <= a.end_day";
            sSql += " THEN DATE_FORMAT(DATE_SUB(CURDATE(), INTERVAL(WEEKDAY(CURDATE()) + 1 - a.start_day + 7) % 7 DAY), '%Y-%m-%d')";
            sSql += " ELSE DATE_FORMAT(DATE_SUB(CURDATE(), INTERVAL(WEEKDAY(CURDATE()) + 1 - a.start_day + 7) % 7 DAY), '%Y-%m-%d')";
            sSql += " END, ' ', a.start_time";
            sSql += " ), '%Y-%m-%d %H:%i'";
            sSql += " ) AS start_datetime,";
            sSql += " STR_TO_DATE(";
            sSql += " CONCAT(";
            sSql += " CASE";
            sSql += " WHEN a.start_day <= a.end_day";
            sSql += " THEN DATE_FORMAT(DATE_SUB(CURDATE(), INTERVAL(WEEKDAY(CURDATE()) + 1 - a.start_day + 7) % 7 DAY)";
            sSql += " + INTERVAL(a.end_day - a.start_day) DAY, '%Y-%m-%d')";
            sSql += " ELSE DATE_FORMAT(DATE_SUB(CURDATE(), INTERVAL(WEEKDAY(CURDATE()) + 1 - a.start_day + 7) % 7 DAY)";
            sSql += " + INTERVAL(a.end_day - a.start_day + 7) DAY, '%Y-%m-%d')";
            sSql += " END, ' ', a.end_time";
            sSql += " ), '%Y-%m-%d %H:%i'";
            sSql += " ) AS end_datetime,";
            sSql += " a.closing_date,";
            sSql += " a.end_time";
            sSql += " FROM han_schedules_ord_m AS a";
            sSql += " WHERE a.o_type = 0";
            // Both branches produce the same columns, so UNION ALL can stack them before the time
            // filter.
            sSql += " ) AS a";
            sSql += " WHERE";
            // Keeps only windows whose start has passed and whose effective end is still ahead of
            // the database clock.
            sSql += " a.start_datetime <= NOW()";
            sSql += " AND a.end_datetime >= NOW()) AS a";
            // Joins the filtered windows back to their full schedule rows.
            sSql += " INNER JOIN han_schedules_ord_m AS b ON a.nidx = b.nidx";
            // LEFT JOIN so a window with no waiting cart master still appears, with IFNULL turning
            // its remarks into an empty string.
            sSql += " LEFT JOIN han_sale_imsi_m AS imsi ON b.nidx = imsi.s_nidx AND imsi.ccode = " + m_iCcode + " AND imsi.cart_state = 0";
            // Inner join to the distinct windows that include a product linked to this ccode in
            // han_customer_x_product; windows with no such product drop out.
            sSql += " INNER JOIN";
            sSql += " (";
            sSql += " SELECT";
            sSql += " b.nidx";
            sSql += " FROM han_customer_x_product AS a";
            sSql += " INNER JOIN han_schedules_ord_d AS b ON a.pcode = b.pcode";
            sSql += " WHERE";
            sSql += " a.ccode = " + m_iCcode;
            sSql += " GROUP BY b.nidx";
            sSql += " ) AS c ON a.nidx = c.nidx";
            sSql += " WHERE";
            // A NULL closing_date counts as far in the future, so only windows closed before today
            // are excluded; hidden NULL counts as shown.
            sSql += " IFNULL(b.closing_date, '9999-12-31') >= CURDATE()";
            sSql += " AND (b.hidden = 0 OR b.hidden IS NULL)";
            // Soonest-ending window first.
            sSql += " ORDER BY a.end_datetime";

            // The previous table is disposed before the new one is bound.
            if (m_dtTable_Main != null)
                m_dtTable_Main.Dispose();
            // The same SQL runs for every call; txtFind_Main and the main find window do not
            // change it.
            m_dtTable_Main = GVar.Db.GetDataTable(sSql, true, false);

            if (m_dtTable_Main != null)
            {
                SetAddColumnMain();

                if (m_dtTable_Main.Rows.Count > 0)
                    SetAddValueMain();
            }

            // The nidx key lets rows be found by window number.
            GVar.Db.CreateTablePrimaryKey(m_dtTable_Main, "nidx");
            dataGrid_main.ItemsSource = m_dtTable_Main;

            // Empty result shows the standard zero-rows float message.
            if (m_dtTable_Main.Rows.Count == 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
            }
        }

        /// <summary>
        /// Adds the three status counters, each defaulting to 0; SetAddValueMain fills them and
        /// col1_state turns them into text.
        /// </summary>
        private void SetAddColumnMain()
        {
            // 발주진행상태 표시방법 변경으로 추가
            DataColumn dcolWaitQty = new DataColumn("waitqty", typeof(double));
            // Default 0 means rows with no cart lines show 발주대기 (waiting) in the status column.
            dcolWaitQty.DefaultValue = 0;
            m_dtTable_Main.Columns.Add(dcolWaitQty);

            DataColumn dcolOrdingQty = new DataColumn("ordingqty", typeof(double));
            dcolOrdingQty.DefaultValue = 0;
            m_dtTable_Main.Columns.Add(dcolOrdingQty);

            DataColumn dcolOrdQty = new DataColumn("ordqty", typeof(double));
            dcolOrdQty.DefaultValue = 0;
            m_dtTable_Main.Columns.Add(dcolOrdQty);
        }

        /// <summary>
        /// Resets the counters and remarks of every window row, then fills them from the cart
        /// tables. Cart add, delete and direct order call it to refresh the status column without
        /// requerying the windows.
        /// </summary>
        private void SetAddValueMain()
        {
            string sSql = string.Empty;
            DataTable dtTable = null;

            // Clearing first matters because later calls add to the current values instead of
            // replacing them.
            foreach (DataRow drow in m_dtTable_Main.Rows)
            {
                // 발주진행상태 표시방법 변경으로 추가
                drow["waitqty"] = 0;
                // Counters restart at 0 so repeated calls do not double-count.
                drow["ordingqty"] = 0;
                drow["ordqty"] = 0;

                drow["imsi_remarks"] = string.Empty;
            }
            // Accepting the resets keeps the rows Unchanged, so in-memory status updates are not
            // pending edits.
            m_dtTable_Main.AcceptChanges();

            // 발주진행상태 표시방법 변경으로 추가
            sSql = "SELECT a.s_nidx, a.cart_state, COUNT(*) AS cnt";
            // COUNT(*) counts detail lines across the inner join, not masters: a window with a
            // cart_state 0 master of 3 lines and a cart_state 2 master of 2 lines gets waitqty 3
            // and ordqty 2.
            sSql += " FROM han_sale_imsi_m AS a";
            sSql += " INNER JOIN han_sale_imsi_d AS b ON a.midx = b.midx";
            sSql += " WHERE";
            sSql += " a.ccode = " + m_iCcode;
            sSql += " GROUP BY a.s_nidx, a.cart_state";
            // One row per window and cart_state pair for this ccode.
            dtTable = GVar.Db.GetDataTable(sSql, true, true);

            if (dtTable == null)
            {
                return;
            }

            if (dtTable.Rows.Count > 0)
            {
                foreach (DataRow drow in dtTable.Rows)
                {
                    // 발주진행상태 표시방법 변경으로 추가
                    DataRow[] selMst = m_dtTable_Main.Select(string.Format("nidx = {0}", drow["s_nidx"].ToString()));

                    // Counts for windows not in the current list are skipped.
                    if (selMst.Length == 0) { continue; }

                    for (int i = 0; i < selMst.Length; i++)
                    {
                        // cart_state 0 adds to waitqty, 1 to ordingqty and 2 to ordqty; any other
                        // state is ignored.
                        if (int.Parse(drow["cart_state"].ToString()) == 0)
                        {
                            selMst[i]["waitqty"] = double.Parse(selMst[i]["waitqty"].ToString()) + double.Parse(drow["cnt"].ToString());
                        }
                        else if (int.Parse(drow["cart_state"].ToString()) == 1)
                        {
                            selMst[i]["ordingqty"] = double.Parse(selMst[i]["ordingqty"].ToString()) + double.Parse(drow["cnt"].ToString());
                        }
                        else if (int.Parse(drow["cart_state"].ToString()) == 2)
                        {
                            selMst[i]["ordqty"] = double.Parse(selMst[i]["ordqty"].ToString()) + double.Parse(drow["cnt"].ToString());
                        }
                    }
                }

                // Accepted so the counts stay as original values.
                m_dtTable_Main.AcceptChanges();
            }

            // 마스터 비고를 보여주면서 편집하려고 아래 내용 추가함
            sSql = string.Format("SELECT s_nidx, remarks FROM han_sale_imsi_m WHERE ccode = {0} AND cart_state = 0", m_iCcode);
            // Only cart_state 0 masters supply remarks, and this query has no detail join, so a
            // master with no lines still shows its remarks.
            dtTable = GVar.Db.GetDataTable(sSql, true, true);

            if (dtTable != null && dtTable.Rows.Count > 0)
            {
                foreach (DataRow drow in dtTable.Rows)
                {
                    DataRow[] selMst = m_dtTable_Main.Select(string.Format("nidx = {0}", drow["s_nidx"].ToString()));
                    foreach (var dr in selMst)
                    {
                        dr["imsi_remarks"] = drow["remarks"].ToString();
                    }
                }
                m_dtTable_Main.AcceptChanges();
            }
        }

        /// <summary>
        /// Loads the selected window's products linked to the ccode, optionally narrowed by the
        /// category combo and the find text, then merges cart quantities and event prices in before
        /// binding.
        /// </summary>
        private void RefreshData_Prod()
        {
            //9. 조회결과 - 마스터가 선택되었을때의 결과만 보여줌.
            if ((m_iNidx == -1) && (m_dtTable_Prod != null))
            {
                // Clearing rather than dropping the table keeps the grid bound to the same
                // DataTable with zero rows.
                m_dtTable_Prod.Clear();
                return;
            }

            // The category filter matches c.code2 by prefix with the combo value, and -1 (the all
            // item) adds nothing.
            string sSql = GetSqlSelect_Prod();

            // The base query ends before its WHERE, so the window and ccode conditions are added
            // here.
            sSql = sSql + " WHERE b.nidx = " + m_iNidx;
            sSql = sSql + " AND a.ccode = " + m_iCcode;

            //상품대분류
            if (int.Parse(cmbProduct.SelectedValue.ToString()) != -1)
                sSql = sSql + " AND c.code2 like  '" + cmbProduct.SelectedValue + "%' ";

            //FindCondition 
            if (txtFind_Prod.Text != string.Empty && m_FindSetupWindow_Prod.SelCount() > 0)
            {
                // The find condition is used only when text is typed and at least one field is
                // picked in the find window.
                sSql = sSql + " AND (" + m_FindSetupWindow_Prod.GetSQL(txtFind_Prod.Text, false, false) + ")";
            }

            // Grouping is needed because jegoqty sums stock_current rows for each product.
            sSql += " GROUP BY b.nidx, p.code, p.code1, p.name, p.norm, a.ord_price, a.ord_qty";
            sSql += " ORDER BY a.pcode ";

            // The previous product table is disposed before the new one is bound.
            if (m_dtTable_Prod != null)
                m_dtTable_Prod.Dispose();

            m_dtTable_Prod = GVar.Db.GetDataTable(sSql, true, false);

            if (m_dtTable_Prod != null)
            {
                // Columns are added before values are merged, so qty starts at 0 and
                // is_event_price at false for every row.
                SetAddColumnProd();

                if (m_dtTable_Prod.Rows.Count > 0)
                    SetAddValueProd();

                if (m_dtTable_Prod.Rows.Count > 0)
                    SetEventPriceValueProd();
            }

            // The pcode key lets rows be looked up by product code.
            GVar.Db.CreateTablePrimaryKey(m_dtTable_Prod, "pcode");
            dataGrid_prod.ItemsSource = m_dtTable_Prod;
        }

        /// <summary>
        /// Base product query without a WHERE: the product must be linked to a window detail and to
        /// a product_d row for m_iOcode, and stock is left-joined so products with no stock give
        /// jegoqty 0.
        /// </summary>
        private string GetSqlSelect_Prod()
        {
            string sSql = string.Empty;

            sSql = "SELECT"
                + " p.code AS pcode,"
                + " p.code1 AS pcode1, p.name AS pname, p.norm AS pnorm, p.pce_bcode1,"
                + " a.ord_price, a.ord_qty, IFNULL(SUM(s.qty),0) AS jegoqty, b.nidx,"
                + " p.tax_yn, p.packqty, p.bowlpackqty"

                + " FROM han_customer_x_product AS a"
                + " INNER JOIN han_schedules_ord_d AS b ON a.pcode = b.pcode"
                + " INNER JOIN product_m AS p ON b.pcode = p.code"
                + " INNER JOIN product_category as c on p.prod_cate_code = c.code"
                + " INNER JOIN product_d AS d ON p.code = d.pcode AND d.ocode = " + m_iOcode
                + " LEFT JOIN stock_current AS s ON s.pcode = p.code AND s.ocode = " + m_iOcode;

            // Callers must append a WHERE clause and a GROUP BY matching the SUM.
            return sSql;
        }

        private void SetAddColumnProd()
        {
            // qty: 발주수량(장바구니 저장/발주처리에서 사용)
            // - 현재 그리드 컬럼(col2_qty)에서는 사용하지 않아도 되지만, 내부 로직(담기/저장)에서 row["qty"]를 사용
            DataColumn dcolQty = new DataColumn("qty", typeof(double));
            // 0 means no cart quantity; the minimum checks compare it with ord_qty.
            dcolQty.DefaultValue = 0;
            m_dtTable_Prod.Columns.Add(dcolQty);

            // is_event_price: 행사가격 적용 여부(그리드에서 숨김)
            DataColumn dcolIsEvent = new DataColumn("is_event_price", typeof(bool));
            // false keeps the red dot hidden unless an event price is applied.
            dcolIsEvent.DefaultValue = false;
            m_dtTable_Prod.Columns.Add(dcolIsEvent);
        }

        /// <summary>
        /// Copies each cart_state 0 line's qty for this window and ccode into the matching product
        /// row, so the grid shows what is already in the cart: a cart line of 12 for a product
        /// gives that row qty 12, and others keep 0.
        /// </summary>
        private void SetAddValueProd()
        {
            string sSql = string.Empty;
            DataTable dtTable = null;

            // Reads only the waiting cart, so lines already ordering or ordered do not prefill the
            // quantity.
            sSql = "SELECT b.pcode, b.qty";
            sSql += " FROM han_sale_imsi_m AS a";
            sSql += " INNER JOIN han_sale_imsi_d AS b ON a.midx = b.midx";
            sSql += " WHERE";
            sSql += " a.s_nidx = " + m_iNidx;
            sSql += " AND a.ccode = " + m_iCcode;
            sSql += " AND a.cart_state = 0";
            dtTable = GVar.Db.GetDataTable(sSql, true, true);
            if (dtTable == null)
            {
                return;
            }

            if (dtTable.Rows.Count > 0)
            {
                foreach (DataRow drow in dtTable.Rows)
                {
                    // pcode is put unquoted into the filter, so it is compared as a number.
                    DataRow[] selProd = m_dtTable_Prod.Select(string.Format("pcode = {0}", drow["pcode"].ToString()));

                    if (selProd.Length == 0) { continue; }

                    for (int i = 0; i < selProd.Length; i++)
                    {
                        // Every matching row gets the same qty.
                        selProd[i]["qty"] = drow["qty"];
                    }
                }

                m_dtTable_Prod.AcceptChanges();
            }
        }

        /// <summary>
        /// Replaces ord_price with the current event price for products that have one, marking them
        /// with is_event_price for the red dot.
        /// </summary>
        private void SetEventPriceValueProd()
        {
            if (m_dtTable_Prod == null || m_dtTable_Prod.Rows.Count == 0) { return; }

            // 상품코드 목록(IN 조건) 구성
            StringBuilder sbPcodes = new StringBuilder();
            // Builds a comma list of every listed pcode, such as "1001,1002,1003", for the IN
            // condition.
            foreach (DataRow drow in m_dtTable_Prod.Rows)
            {
                if (sbPcodes.Length > 0) { sbPcodes.Append(","); }
                sbPcodes.Append(drow["pcode"].ToString());
            }

            // 가맹점(ccode) + 오늘날짜(CURDATE())에 유효한 "가장 최신" event_price 중, event_x_product에 등록된 상품별 단가
            string sSql = "SELECT c.pcode, c.price AS event_price";
            // The outer query returns the price from the one event the subquery picked per
            // product.
            sSql += " FROM event_price AS a";
            sSql += " INNER JOIN event_x_customer AS b ON a.nidx = b.nidx";
            sSql += " INNER JOIN event_x_product AS c ON a.nidx = c.nidx";
            sSql += " INNER JOIN (";
            // For each product, picks the highest event nidx that is not hidden, has ocode 1,
            // includes this ccode and is in force today (a NULL start or end leaves that side
            // open). If events 4 and 9 both qualify, event 9's price is used.
            sSql += "   SELECT c2.pcode, MAX(a2.nidx) AS max_nidx";
            sSql += "   FROM event_price AS a2";
            sSql += "   INNER JOIN event_x_customer AS b2 ON a2.nidx = b2.nidx";
            sSql += "   INNER JOIN event_x_product AS c2 ON a2.nidx = c2.nidx";
            sSql += "   WHERE a2.hidden = 0";
            sSql += "   AND b2.ccode = " + m_iCcode;
            sSql += "   AND a2.ocode = 1";
            sSql += "   AND (a2.start_date IS NULL OR CURDATE() >= a2.start_date)";
            sSql += "   AND (a2.end_date IS NULL OR CURDATE() <= a2.end_date)";
            sSql += "   AND c2.pcode IN (" + sbPcodes.ToString() + ")";
            sSql += "   GROUP BY c2.pcode";
            // Joining on both pcode and max_nidx keeps exactly the chosen event's product line.
            sSql += " ) AS latest ON c.pcode = latest.pcode AND a.nidx = latest.max_nidx";
            // Repeats the ccode condition for the outer event rows.
            sSql += " WHERE b.ccode = " + m_iCcode;

            DataTable dtEvent = GVar.Db.GetDataTable(sSql, true, true);

            // No event prices leaves every ord_price as read from han_customer_x_product.
            if (dtEvent == null) { return; }
            if (dtEvent.Rows.Count == 0) { return; }

            foreach (DataRow drow in dtEvent.Rows)
            {
                object objEventPrice = drow["event_price"];
                if (objEventPrice == null || objEventPrice == DBNull.Value) { continue; }

                // Null or non-positive event prices are skipped, so a 0 price never replaces the
                // regular one.
                double dEventPrice = double.Parse(objEventPrice.ToString());
                if (dEventPrice <= 0) { continue; }

                // Product codes not in the grid are skipped.
                DataRow[] selProd = m_dtTable_Prod.Select(string.Format("pcode = {0}", drow["pcode"].ToString()));
                if (selProd.Length == 0) { continue; }

                foreach (var r in selProd)
                {
                    // ord_price is what TransOrdMain and ExportToOrdDetail price the cart line
                    // with, so the event price carries into the cart.
                    r["ord_price"] = dEventPrice;
                    r["is_event_price"] = true;
                }
            }

            // Accepted so the price overrides are the rows' original values.
            m_dtTable_Prod.AcceptChanges();
        }

        #endregion

        /// <summary>
        /// Loads the ccode's cart lines in every cart_state, limited to the selected window when
        /// one is selected, ordered by close time, window, master and line.
        /// </summary>
        private void RefreshData_Shop()
        {
            string sSql = GetSqlSelect_Shop();

            // With no window selected, the cart for all windows is shown.
            if (m_iNidx > 0)
                sSql = sSql + " AND a.s_nidx = " + m_iNidx;

            sSql += " ORDER BY a.close_datatime, a.s_nidx, b.midx, b.seq";

            if (m_dtTable_Shop != null)
                m_dtTable_Shop.Dispose();

            m_dtTable_Shop = GVar.Db.GetDataTable(sSql, true, false);
            // midx plus seq is the key DataRowDelete uses in DeleteCartDetail.
            GVar.Db.CreateTablePrimaryKey(m_dtTable_Shop, "midx", "seq");

            dataGrid_shop.ItemsSource = m_dtTable_Shop;
        }

        /// <summary>
        /// Cart line query ending in a WHERE on ccode, so callers append further conditions with
        /// AND.
        /// </summary>
        private string GetSqlSelect_Shop()
        {
            string sSql = string.Empty;

            sSql = "SELECT"
                + " b.midx, b.seq,"
                + " a.s_nidx AS s_nidx, c.name AS s_name,"
                + " b.pcode, p.code1 AS pcode1, p.code2 AS pcode2,"
                + " b.pname, b.pnorm, b.qty, b.remarks, a.close_datatime"
                + " FROM han_sale_imsi_m AS a"
                + " INNER JOIN han_sale_imsi_d AS b ON a.midx = b.midx"
                + " INNER JOIN han_schedules_ord_m AS c ON a.s_nidx = c.nidx"
                + " INNER JOIN product_m AS p ON b.pcode = p.code"
                + " WHERE"
                + " a.ccode = " + m_iCcode;

            return sSql;
        }

        /// <summary>
        /// Saves the window grid's edited imsi_remarks to this ccode's cart_state 0 master for that
        /// window; other columns are ignored.
        /// </summary>
        private void dataview_main_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            // 발주함 비고만 편집 후 UPDATE
            if (e.Column.FieldName != "imsi_remarks") { return; }

            // Edits not backed by a DataRowView are ignored.
            DataRowView drv = e.Row as DataRowView;
            if (drv == null) { return; }

            DataRow dRow = drv.Row;

            // 값 변경 없으면 패스
            if (e.OldValue != null && e.OldValue.Equals(e.Value)) { return; }

            // A cleared cell saves as an empty string.
            string remarks = (e.Value == DBNull.Value || e.Value == null) ? "" : e.Value.ToString();
            // nidx identifies the window; 0 or below stops the update.
            int s_nidx = GMod.ConvertToInt(dRow["nidx"]);

            if (s_nidx <= 0) { return; }
            // Backslashes are doubled first, then single quotes, so a\b's becomes a\\b''s in the
            // statement.
            string sSql = string.Format("UPDATE han_sale_imsi_m SET remarks = '{0}' WHERE s_nidx = {1} AND ccode = {2} AND cart_state = 0",
                                        remarks.Replace("\\", "\\\\").Replace("'", "''"), s_nidx, m_iCcode);
            // When no waiting master exists yet the update matches no rows, but the text stays in
            // the grid row; ExportToOrdMaster copies it from m_dtRowMst into the master it
            // creates.
            GVar.Db.ExecuteNonQuery(sSql);
            // The row is marked unchanged whatever the update affected.
            dRow.AcceptChanges();
        }

        /// <summary>
        /// Saves an edited cart line's remarks to han_sale_imsi_d by midx and seq; other columns
        /// are ignored.
        /// </summary>
        private void dataview_shop_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            // 장바구니 목록(우측상단)만 편집 후 UPDATE
            if (e.Column.FieldName != "remarks") { return; }

            DataRowView drv = e.Row as DataRowView;
            if (drv == null) { return; }

            // The grid's DataRow is both the source of the keys and what is accepted or rolled
            // back below.
            DataRow dRow = drv.Row;

            //  [값 변경 없으면 패스]
            if (e.OldValue != null && e.OldValue.Equals(e.Value)) { return; }

            // A cleared cell saves as an empty string.
            string remarks = (e.Value == DBNull.Value || e.Value == null) ? "" : e.Value.ToString();
            // midx and seq together address one detail line.
            int midx = GMod.ConvertToInt(dRow["midx"]);
            int seq = GMod.ConvertToInt(dRow["seq"]);

            // midx of 0 or below stops the update.
            if (midx <= 0) { return; }

            // Same escaping as the master remarks: backslashes doubled, then single quotes
            // doubled.
            string sSql = string.Format("UPDATE han_sale_imsi_d SET remarks = '{0}' WHERE midx = {1} AND seq = {2}",
                                        remarks.Replace("\\", "\\\\").Replace("'", "''"), midx, seq);

            // Rows affected decide the outcome: at least one keeps the edit.
            if (GVar.Db.ExecuteNonQuery(sSql) > 0)
                dRow.AcceptChanges();
            else
            {
                // No row updated rolls the cell back to its previous text before the message.
                dRow.RejectChanges();

                MsgBox.ShowInformation(Properties.Resources.Str03985, "");// 자료 갱신 불가 관리자 문의
            }
        }

        /// <summary>
        /// Saves actual pixel sizes; InitSpread reads cdf_Main back as a width and the two detail
        /// heights as star weights.
        /// </summary>
        private void SaveColumnDefinition()
        {
            m_cfgForm.SetValue("cdf_Main", cdf_Main.ActualWidth.ToString());
            m_cfgForm.SetValue("cdf_Det1", cdf_Det1.ActualHeight.ToString());
            m_cfgForm.SetValue("cdf_Det2", cdf_Det2.ActualHeight.ToString());
        }

        /// <summary>
        /// Makes the focused window row the selection, shows or hides the direct-order button, and
        /// reloads products and cart for it.
        /// </summary>
        private void dataGrid_main_CurrentItemChanged(object sender, DevExpress.Xpf.Grid.CurrentItemChangedEventArgs e)
        {
            // Change notices without a RoutedEvent are ignored, leaving the selection as it was.
            if (e.RoutedEvent == null)
                return;

            DataRowView drv = e.NewItem as DataRowView;

            // A missing row or empty nidx clears the selection to -1 and null.
            if (drv != null && drv.Row["nidx"].ToString() != "")
            {
                m_iNidx = int.Parse(drv.Row["nidx"].ToString());
                m_dtRowMst = drv.Row;
            }
            else
            {
                m_iNidx = -1;
                m_dtRowMst = null;
            }

            // 장바구니로 바로 발주확정 버튼(발주지시 발주만 보임)
            UpdateBtnCartOrderVisibility();

            // Products first, then the cart, both filtered by the new m_iNidx.
            RefreshData_Prod();
            RefreshData_Shop();
        }

        /// <summary>
        /// 「장바구니로 바로 발주확정」버튼 표시/숨김은 발주종류(o_type)로 하지 않고
        /// 마스터의 manual_order_yn(수동발주 여부) 값에 따라 제어합니다.
        /// </summary>
        private void UpdateBtnCartOrderVisibility()
        {
            // Hidden by default when no window is selected.
            bool bManualOrderYn = false;

            if (m_dtRowMst != null)
            {
                object obj = m_dtRowMst["manual_order_yn"];
                // Null and DBNull count as no; otherwise the value is cast to bool, so
                // manual_order_yn must come back as a boolean column.
                bManualOrderYn = (obj != null && obj != DBNull.Value && (bool)obj);
            }

            // Only windows with manual_order_yn true show the direct-order button.
            btnCartOrder.Visibility = (bManualOrderYn ? Visibility.Visible : Visibility.Collapsed); // 장바구니로 바로 발주확정버튼 플래그 조건에 따라 표시/숨김
        }

        /// <summary>
        /// Supplies the two unbound columns of the window grid: the countdown to end_datetime and
        /// the status text built from the cart counts.
        /// </summary>
        private void dataGrid_main_CustomUnboundColumnData(object sender, DevExpress.Xpf.Grid.GridColumnDataEventArgs e)
        {
            if (e.IsGetData)        //데이터 가져오기
            {
                // Computed against the local clock on each redraw, which the timer triggers every
                // second.
                if (e.Column == col1_remain_time)
                {
                    if (e.GetListSourceFieldValue("end_datetime") != DBNull.Value)
                    {
                        // Example: end 18:00:00 and local time 17:52:30 give 7 minutes 30 seconds,
                        // shown as 0일 00시 07분 30초; the day part is whole days and the hour part is
                        // only the remainder.
                        TimeSpan ts = (DateTime)e.GetListSourceFieldValue("end_datetime") - DateTime.Now;
                        if (ts.TotalSeconds > 0)
                        {
                            e.Value = string.Format("{0}일 {1:D2}시 {2:D2}분 {3:D2}초", ts.Days, ts.Hours, ts.Minutes, ts.Seconds);
                        }

                        else
                        {
                            // 마감 (closed) is shown once the end is reached.
                            e.Value = "마감";
                            // The flag stays set until cart delete or direct order consumes it; a
                            // fresh query does not clear it.
                            m_bCloseYn = true;
                        }

                        // In the last 10 minutes a red circle is put in front, e.g. 7m30s shows as
                        // 🔴 0일 00시 07분 30초.
                        if (ts.TotalMinutes <= 10 && ts.TotalSeconds > 0)
                        {
                            e.Value = $"🔴 {ts.Days}일 {ts.Hours:D2}시 {ts.Minutes:D2}분 {ts.Seconds:D2}초";
                        }
                    }
                }

                else if(e.Column == col1_state) // 발주진행상태 표시방법 변경으로 추가
                {
                    // Text is built only when all three counters hold values.
                    if (e.GetListSourceFieldValue("waitqty") != DBNull.Value && e.GetListSourceFieldValue("ordingqty") != DBNull.Value && e.GetListSourceFieldValue("ordqty") != DBNull.Value)
                    {
                        string msg = string.Empty;
                        double dWaitQty = double.Parse(e.GetListSourceFieldValue("waitqty").ToString());
                        double dOrdingQty = double.Parse(e.GetListSourceFieldValue("ordingqty").ToString());
                        double dOrdQty = double.Parse(e.GetListSourceFieldValue("ordqty").ToString());

                        // Parts join in a fixed order: waiting, automatic order in progress,
                        // automatic order done. waitqty 3 and ordqty 2 give "발주중 (3건), 자동발주완료
                        // (2건)".
                        if (dWaitQty > 0)
                        {
                            msg = "발주중 (" + dWaitQty + "건)";
                        }

                        if (dOrdingQty > 0)
                        {
                            if (msg == "")
                            {
                                msg = "자동발주 진행중 (" + dOrdingQty + "건)";
                            }
                            else
                            {
                                msg += ", 자동발주 진행중 (" + dOrdingQty + "건)";
                            }
                        }

                        if (dOrdQty > 0)
                        {
                            if (msg == "")
                            {
                                msg = "자동발주완료 (" + dOrdQty + "건)";
                            }
                            else
                            {
                                msg += ", 자동발주완료 (" + dOrdQty + "건)";
                            }
                        }

                        // All three at 0 gives 발주대기 (waiting).
                        if (msg == "")
                        {
                            msg = "발주대기";
                        }

                        e.Value = msg;
                    }
                }
            }

        }
        /// <summary>
        /// During Enter-key navigation in the product grid, moves on from any column other than
        /// qty, so Enter steps from one qty cell to the next.
        /// </summary>
        private void dataGrid_prod_CurrentColumnChanged(object sender, DevExpress.Xpf.Grid.CurrentColumnChangedEventArgs e)
        {
            // Ignored until the control is initialized.
            if (!this.IsInitialized) return;

            // m_bFirstGridFocus is false after focus, so non-Enter column moves such as mouse
            // clicks or Tab are left alone.
            if (m_bFirstGridFocus == false
                && !System.Windows.Input.Keyboard.IsKeyDown(Key.Return)
                && dataGrid_prod.IsEnterKeyPressed == false)
            {
                return;
            }

            // MoveNextCell can land on another non-qty column, which raises this handler again and
            // keeps moving until qty.
            if (IsTabStopColumn(e.NewColumn.FieldName) == false)
            {
                dataview_prod.MoveNextCell();
            }
        }
        /// <summary>
        /// qty is the only column Enter navigation stops on.
        /// </summary>
        private bool IsTabStopColumn(string _fieldName)
        {
            if (_fieldName == "qty")
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Passes the row change to the grid's own selection handling.
        /// </summary>
        private void dataGrid_prod_CurrentItemChanged(object sender, DevExpress.Xpf.Grid.CurrentItemChangedEventArgs e)
        {
            dataGrid_prod.RowChangedSelection(e);
        }

        /// <summary>
        /// Handles edits in the product grid: a cleared cell gets a type default, unchanged values
        /// are ignored, and a value below the row's ord_qty is rejected with a message.
        /// </summary>
        private void dataview_prod_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            object oValue = e.Value;
            DataRow nRow = (e.Row as DataRowView).Row;

            // DBNull is replaced with the value GetDbNotNullValue gives for the column's type,
            // written back to the row.
            if (oValue == DBNull.Value)
            {
                oValue = GVar.Db.GetDbNotNullValue(m_dtTable_Prod.Columns[e.Column.FieldName].DataType);
                nRow[e.Column.FieldName] = oValue;
            }

            // Reference equality is tried first, then Equals; an unchanged value stops here unless
            // the force flag is set.
            if ((e.OldValue == oValue || e.OldValue.Equals(oValue)) && m_bForceCellValueChanged == false)
            {
                return;
            }
            // The force flag is one-shot and is reset here.
            m_bForceCellValueChanged = false;

            // A pending proposed value is committed so the row has a current value that
            // RejectChanges can undo.
            if (nRow.RowState == DataRowState.Unchanged && nRow.HasVersion(DataRowVersion.Proposed))
            {
                nRow.EndEdit();
            }

            // ord_qty is the minimum order quantity. With ord_qty 10, entering 6 shows the message
            // and RejectChanges puts back the row's last accepted qty; entering 12 is kept.
            double outOrdQty = (double)nRow["ord_qty"];
            double dValue = double.Parse(oValue.ToString());
            if (outOrdQty > dValue)
            {
                MessageBox.Show("최소발주 수량만큼은 등록하여 주십시오.", "확인");
                // RejectChanges reverts every pending change on the row, not just this cell.
                nRow.RejectChanges();
            }
        }

        /// <summary>
        /// Opens the editor as soon as the product grid gets focus, so typing goes straight into a
        /// cell.
        /// </summary>
        private void dataview_prod_GotFocus(object sender, RoutedEventArgs e)
        {
            if (m_dtTable_Prod != null && dataview_prod.ActiveEditor == null)
            {
                dataview_prod.ShowEditor();
            }

            // Keeps Enter-only column skipping in force after focus.
            m_bFirstGridFocus = false;
        }

        /// <summary>
        /// Adds every selected product whose qty meets its minimum to the cart: checks the
        /// selection, asks for confirmation, refuses a window already closed by server time, loads
        /// the customers row, then runs the batch.
        /// </summary>
        private void btnCartBoard_Click(object sender, RoutedEventArgs e)
        {
            // Stops before the prompt when nothing is selected or no selected row meets its
            // minimum.
            if (!SelCartBoartInit())
            { return; }

            // The prompt says rows below the minimum are skipped and products already in the cart
            // get the entered quantity.
            if (MsgBox.ShowYesNo("정말 선택한 상품에 한해 장바구니에 담으시겠습니까?" + "\n\n"
                + "최소발주수량보다 미만으로 입력된 상품은 제외됩니다. " + "\n"
                + "※ 이미 장바구니에 포함된 상품인 경우" + "\n"
                + "입력한 상품수량으로 변경됩니다."

                , "장바구니담기", false) == MessageBoxResult.No)
            { return; }

            // The end time comes from the selected window row and is compared with the database
            // clock.
            if (IsValidOrderEndTimeYn(DateTime.Parse(m_dtRowMst["end_datetime"].ToString())))
            {
                MessageBox.Show("해당 발주함은 이미 마감되었습니다.", "확인");
                return;
            }

            // m_dtRowCust must be set before any detail is built, because its vattype drives the
            // VAT split.
            SetTransCustRow();
            if (m_dtRowCust == null)
            {
                MessageBox.Show("가맹점 거래처정보를 가져오지 못하였습니다.", "확인");
                return;
            }
            MutilCartBoartProc();   //장바구니담기 공통처리.
        }

        /// <summary>
        /// Returns true when the product list is loaded, has rows and selected rows, and at least
        /// one selected row has qty at or above ord_qty; each failure shows its own message.
        /// </summary>
        private bool SelCartBoartInit()
        {
            bool _bChk = false;
            double _dMoq = 0;

            if (m_dtTable_Prod == null)
            {
                MessageBox.Show("장바구니에 담을 상품을 선택하여 주십시오.", Properties.Resources.Str01055);
                return false;
            }
            if (m_dtTable_Prod.Rows.Count == 0)
            {
                MessageBox.Show("장바구니에 담을 상품을 선택하여 주십시오.", Properties.Resources.Str01055);
                return false;
            }
            // Rows may exist while none is selected, which is checked separately.
            if (dataGrid_prod.SelectedItems.Count == 0)
            {
                MessageBox.Show("장바구니에 담을 상품을 선택하여 주십시오.", Properties.Resources.Str01055);
                return false;
            }

            // One qualifying row is enough: qty 5 of minimum 10 plus qty 12 of minimum 10 passes.
            foreach (DataRowView v in dataGrid_prod.SelectedItems)
            {
                DataRow r = v.Row;
                _dMoq = double.Parse(r["ord_qty"].ToString());
                if (double.Parse(r["qty"].ToString()) >= _dMoq)
                {
                    _bChk = true;
                    break;
                }
            }

            // Every selected row was below its minimum.
            if (!_bChk)
            {
                MessageBox.Show("선택한 상품 중 장바구니에 담을 상품이 없습니다.\n최소발주 수량에 맞게\n확인후 다시 선택하여 주십시오.", Properties.Resources.Str01055);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs TransOrdMain in silent mode on each selected row at or above its minimum,
        /// collecting failures in m_dtTable_Err, then reports successes out of all selected rows.
        /// </summary>
        private void MutilCartBoartProc()
        {
            //11. 장바구니에 상품담기.
            double _s_Cnt = 0;
            // _t_Cnt counts every selected row, including those skipped for being below the
            // minimum.
            double _dMoq = 0;
            //table insert count
            double _t_Cnt = double.Parse(dataGrid_prod.SelectedItems.Count.ToString());

            //error table clear
            m_dtTable_Err.Clear();

            // The progress dialog steps once per selected row, skipped or not.
            ProgressDialog pd = new ProgressDialog();
            pd.Show(this.Owner, "장바구니에 담는중...", _t_Cnt);

            foreach (DataRowView v in dataGrid_prod.SelectedItems)
            {
                DataRow r = v.Row;
                _dMoq = double.Parse(r["ord_qty"].ToString());
                // Rows below minimum are skipped with no error row, yet they still count toward
                // the total.
                if (double.Parse(r["qty"].ToString()) >= _dMoq)
                {
                    // false makes TransOrdMain write failures to m_dtTable_Err instead of showing
                    // message boxes.
                    if (TransOrdMain(r, false))
                        _s_Cnt++;
                }

                pd.Increase();
            }
            pd.Close();

            // The status column and cart reload once after the loop, only if something succeeded.
            if (_s_Cnt > 0)
            {
                SetAddValueMain();
                RefreshData_Shop();
            }

            // 3 selected with 3 successes shows a float message; 3 selected with 2 successes, for
            // example one below minimum, opens the error dialog with "3건 중 2건 성공" even if the
            // error table has no rows.
            if (_s_Cnt == _t_Cnt)
            {
                FloatMsg.Show("※ 처리대상 " + _t_Cnt.ToString() + "건 중 " + _s_Cnt.ToString() + "건 성공", this);
            }
            else
            {
                ShowErrDataTable("※ 처리대상 " + _t_Cnt.ToString() + "건 중 " + _s_Cnt.ToString() + "건 성공");
            }
        }



        /// <summary>
        /// Queues CartBoardButtonClick on the dispatcher rather than running it inside the button's
        /// click handler.
        /// </summary>
        private void ButtonEditSettings_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new System.Action(CartBoardButtonClick));
        }
        /// <summary>
        /// Adds the focused product row alone, with message boxes for every failure.
        /// </summary>
        private void CartBoardButtonClick()
        {
            // Uses the focused row, not the selection.
            int _rowHandle = dataview_prod.FocusedRowHandle;
            double _dMoq = 0;
            // The window's end time is read before the row is checked, so a closed window stops
            // here first.
            DateTime _EndTime = DateTime.Parse(m_dtRowMst["end_datetime"].ToString());

            if (IsValidOrderEndTimeYn(_EndTime))
            {
                MessageBox.Show("해당 발주함은 이미 마감되었습니다.", "확인");
                return;
            }

            DataRow nRow = (dataGrid_prod.GetRow(_rowHandle) as DataRowView).Row;
            _dMoq = double.Parse(nRow["ord_qty"].ToString());

            // Below the minimum: 6 entered against ord_qty 10 is refused.
            if (double.Parse(nRow["qty"].ToString()) < _dMoq)
            {
                MessageBox.Show("최소발주 수량만큼은 등록하셔야 합니다.", "확인");
                return;
            }

            // The customers row is reloaded for each add.
            SetTransCustRow();
            if (m_dtRowCust == null)
            {
                MessageBox.Show("가맹점 거래처정보를 가져오지 못하였습니다.", "확인");
                return;
            }

            // Uses TransOrdMain's default of showing messages; on success the status counts and
            // cart reload.
            if (TransOrdMain(nRow))
            {
                SetAddValueMain();
                RefreshData_Shop();
            }
        }

        /// <summary>
        /// Writes one product row into the cart and returns true on success. It checks the credit
        /// limit, finds or creates the ccode's waiting master for the window, then updates the
        /// existing line or inserts a new one. _bMsgYn picks message boxes or error-table rows for
        /// failures.
        /// </summary>
        private bool TransOrdMain(DataRow _nRow, bool _bMsgYn = true)
        {
            int _iRowEffect = -1;
            bool _bUpdateCheck = false;
            bool _bInsertMst = false;
            bool _bResult = false;

            //단가, 금액계산
            double sPrice = double.Parse(_nRow["ord_price"].ToString());
            // The line amount used for the credit check, e.g. ord_price 1500 times qty 12 is
            // 18000.
            double sQty = double.Parse(_nRow["qty"].ToString());
            double sAmt = (double)(sPrice * sQty);

            // 여신한도 초과 검증
            string sErrMsg = string.Empty;
            // The credit check runs before any write, so an over-limit add creates nothing.
            if (DbObject.CustomersTable.IsOverCreditLimit_Han(GVar.Db, m_iCcode, sAmt, false, out sErrMsg) == true)
            {
                if (_bMsgYn) MessageBox.Show(sErrMsg, "확인"); else SetErrDataTable(_nRow, sErrMsg);
                return false;
            }

            // The master's order date is the window's effective end.
            DateTime _OrdDate = DateTime.Parse(m_dtRowMst["end_datetime"].ToString()); //주문일 = 일정종료일시.
            // The delivery date is release_datetime, the end plus release_day days.
            DateTime _DeliveryDate = DateTime.Parse(m_dtRowMst["release_datetime"].ToString()); //납품일 = 일정출고일시

            DataRow dtRowOrdMst;
            // Only a single waiting master counts as found; otherwise a new master is inserted.
            GetMstOrdKey(_nRow, out dtRowOrdMst);
            // No waiting master for this window and ccode yet.
            if (dtRowOrdMst == null)    //주문정보가 비어있으면
            {
                //이전 예상주문함 마스터가 없을경우 추가.
                TableBase dbOrdMst = new HanSaleImsiMstTable(GVar.Db);
                // An empty table supplies the schema for the new master row.
                DataTable dtTable = GVar.Db.GetEmptyDataTable(dbOrdMst.TableName);
                dtRowOrdMst = dbOrdMst.GetNewRow(dtTable);

                // Returns the new midx, or -1 when validation or insert fails.
                _iRowEffect = ExportToOrdMaster(dbOrdMst, dtRowOrdMst, _nRow, _OrdDate, _DeliveryDate);

                // Marks that this call created the master, so the finally block may delete it if
                // the detail fails.
                _bInsertMst = (_iRowEffect == -1) ? false : true;
            }
            else
            {
                // The existing master's midx is reused and the update path is tried first.
                _iRowEffect = int.Parse(dtRowOrdMst["midx"].ToString());
                _bUpdateCheck = true;
            }

            // -1 here means master creation failed; nothing was written.
            if (_iRowEffect == -1)
            {
                if (_bMsgYn) MessageBox.Show("장바구니 마스터 자료생성에 실패하였습니다.", "확인");
                else SetErrDataTable(_nRow, "장바구니 마스터 자료 생성시 오류발생!");
                return false;
            }

            // The finally block runs after every return inside, so an inserted master without a
            // saved detail is removed.
            try
            {
                //quantity update
                if (_bUpdateCheck)
                {
                    // UpdateShopDet returns false when the master has no line for this pcode;
                    // execution then falls through and inserts a new line into the existing
                    // master.
                    if (UpdateShopDet(_nRow, _iRowEffect, _bMsgYn))
                    {
                        _bResult = true;
                        // Covers a changed quantity and an unchanged one, which returns true
                        // without writing.
                        return true;
                    }
                }


                // New detail row built on an empty table of the detail schema.
                TableBase dbOrdDet = null;
                DataTable dtTableDet = null;

                dbOrdDet = new HanSaleImsiDetTable(GVar.Db);
                dtTableDet = GVar.Db.GetEmptyDataTable(dbOrdDet.TableName);

                DataRow dtRowOrdDet = dbOrdDet.GetNewRow(dtTableDet);

                // The detail line reads midx from dtRowOrdMst, either the master just inserted or
                // the one found.
                if (!ExportToOrdDetail(_nRow, dtRowOrdDet, dtRowOrdMst, dbOrdDet, _OrdDate))
                {
                    if (_bMsgYn) MessageBox.Show("장바구니 디테일 자료생성에 실패하였습니다.", "확인");
                    else SetErrDataTable(_nRow, "장바구니 디테일 자료 생성시 오류발생!");
                    return false;
                }

                // Setting the result before returning keeps the master on the success path.
                _bResult = true;
                return true;
            }
            finally
            {
                // Only a master inserted by this call with no saved detail is deleted; an existing
                // master is never touched here.
                if (_bInsertMst == true && _bResult == false)
                {
                    // DeleteEmptyMaster receives the new midx.
                    m_dbMst_Shop.DeleteEmptyMaster(_iRowEffect);
                }
            }
        }

        /// <summary>
        /// Loads the customers row for m_iCcode into m_dtRowCust, leaving it null unless exactly
        /// one row comes back.
        /// </summary>
        private void SetTransCustRow()
        {
            string sSql = string.Empty;
            DataTable dtTable = null;

            m_dtRowCust = null;

            sSql = "SELECT a.code, a.code1, a.ocode, a.comp_name, a.comp_alias, a.vattype, a.sale_price_no as price_no FROM customers AS a";
            sSql += " WHERE ";
            sSql += " a.code = " + m_iCcode;

            dtTable = GVar.Db.GetDataTable(sSql, true, false);

            if (dtTable == null) { return; }

            // Zero or several rows leave m_dtRowCust null, which the callers report as a failure.
            if (dtTable.Rows.Count == 1)
            {
                m_dtRowCust = dtTable.Rows[0];
            }
        }

        /// <summary>
        /// Finds this ccode's waiting (cart_state 0) master for the product row's window; the out
        /// row stays null unless exactly one matches.
        /// </summary>
        private void GetMstOrdKey(DataRow _nRow, out DataRow _nReturnRow)
        {
            _nReturnRow = null;
            string sSql = string.Empty;
            DataTable dtTable = null;

            sSql = "SELECT * FROM han_sale_imsi_m AS a";
            sSql += " WHERE";
            sSql += " a.ccode = " + m_iCcode;
            // The window number comes from the product row's nidx column.
            sSql += " AND a.s_nidx = " + _nRow["nidx"].ToString();
            sSql += " AND a.cart_state = 0";  // 미발주 정보만 가져오기
            dtTable = GVar.Db.GetDataTable(sSql, true, true);
            // Two or more waiting masters count as none, so the caller creates another.
            if (dtTable != null && dtTable.Rows.Count == 1)
            {
                _nReturnRow = dtTable.Rows[0];
            }
        }

        /// <summary>
        /// Fills a new cart master for the current ccode and window, validates and inserts it, and
        /// returns its midx, or -1 when validation or insert fails.
        /// </summary>
        private int ExportToOrdMaster(TableBase _dbMst, DataRow _dtRowMst, DataRow _nRow_Ord, DateTime _OrdDate, DateTime _DeliveryDate)
        {
            _dtRowMst["orddate"] = _OrdDate;
            _dtRowMst["deliverydate"] = _DeliveryDate;
            _dtRowMst["route"] = 0;
            _dtRowMst["ccode"] = m_iCcode;
            // ocode is always set to 1, and route, input_type and ordstate to 0.
            _dtRowMst["ocode"] = 1;
            _dtRowMst["input_type"] = 0;
            _dtRowMst["ordstate"] = 0;
            _dtRowMst["s_nidx"] = _nRow_Ord["nidx"];
            // close_datatime is the window's end, which RefreshData_Shop sorts by.
            _dtRowMst["close_datatime"] = _OrdDate;
            // Remarks come from the selected window row, so text typed in the window grid before
            // the first add lands on the master.
            _dtRowMst["remarks"] = m_dtRowMst == null || m_dtRowMst["imsi_remarks"] == DBNull.Value ? "" : m_dtRowMst["imsi_remarks"].ToString();

            _dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowMst["data_updater"] = GVar.LoginUser.UserCode;

            // Validation failure and insert failure both give -1.
            if (_dbMst.IsValidInput(SaveMode.ADDNEW, _dtRowMst) == false)
            {
                return -1;
            }

            if (!_dbMst.InsertRow(_dtRowMst, true))
            {
                return -1;
            }

            // The midx is read back from the row after InsertRow.
            return (int)_dtRowMst["midx"];
        }

        /// <summary>
        /// Fills and inserts a new detail line from a product row: quantity split into box, bowl
        /// and piece counts, supply amount and VAT derived from the total, amount kept as price
        /// times quantity.
        /// </summary>
        private bool ExportToOrdDetail(DataRow _nRow, DataRow _dtRowOrdDet, DataRow _dtRowOrdMst, TableBase _dbOrdDet, DateTime _destDate)
        {
            double pAmt, pSupAmt, pVat;
            double pBoxQty = 0, pBowlQty = 0, pPceQty = 0;
            int pPackQty = 0, pBowlPackQty = 0;

            double pPrice = double.Parse(_nRow["ord_price"].ToString());    //단가
            double pQty = double.Parse(_nRow["qty"].ToString()); //수량
            // The line total before VAT split, e.g. 1500 times 12 is 18000.
            pAmt = pPrice * pQty;   //단가 * 수량

            // Pack sizes come from product_m through the product query.
            pPackQty = int.Parse(_nRow["packqty"].ToString());
            pBowlPackQty = int.Parse(_nRow["bowlpackqty"].ToString());

            // With bowls in use the quantity splits three ways using both pack sizes; otherwise
            // only box and piece are filled and bowl stays 0.
            if (GVar.IsBowlUse)
                GMod.CalculateQtyToBox(pQty, pPackQty, pBowlPackQty, out pBoxQty, out pBowlQty, out pPceQty);
            else
                GMod.CalculateQtyToBox(pQty, pPackQty, out pBoxQty, out pPceQty);

            // tax_yn is read as a signed byte into TaxType; the customer's vattype picks the VAT
            // method.
            TaxType _taxType = (TaxType)Convert.ToSByte(_nRow["tax_yn"]);
            TaxCalculateType vatCalcType = (TaxCalculateType)Convert.ToInt32(m_dtRowCust["vattype"]);

            // The unit price, supply amount and VAT are derived from the total and quantity, so
            // pPrice is overwritten with the price from this calculation.
            FnPrice.GetPriceAmtVatByTotal(pAmt, pQty, _taxType, vatCalcType, out pPrice, out pSupAmt, out pVat);

            _dtRowOrdDet["midx"] = _dtRowOrdMst["midx"];
            _dtRowOrdDet["pcode"] = _nRow["pcode"];
            _dtRowOrdDet["pname"] = _nRow["pname"];
            _dtRowOrdDet["pnorm"] = _nRow["pnorm"];
            _dtRowOrdDet["qty"] = pQty;
            _dtRowOrdDet["price"] = pPrice;
            _dtRowOrdDet["sup_amt"] = pSupAmt;
            _dtRowOrdDet["vat"] = pVat;
            _dtRowOrdDet["dc"] = 0;
            // tot_amt keeps the original price times quantity, not a sum of the derived parts.
            _dtRowOrdDet["tot_amt"] = pAmt;
            _dtRowOrdDet["tax_type"] = _nRow["tax_yn"];
            _dtRowOrdDet["box_qty"] = pBoxQty;
            _dtRowOrdDet["bowl_qty"] = pBowlQty;
            _dtRowOrdDet["pce_qty"] = pPceQty;
            _dtRowOrdDet["remarks"] = "";

            // input_type is set to DataInputPath.NONE.
            _dtRowOrdDet["input_type"] = DataInputPath.NONE;

            _dtRowOrdDet["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowOrdDet["data_updater"] = GVar.LoginUser.UserCode;

            if (_dbOrdDet.IsValidInput(SaveMode.ADDNEW, _dtRowOrdDet) == false)
            {
                return false;
            }

            // Inserted together with its master row.
            if (!_dbOrdDet.InsertRow(_dtRowOrdDet, _dtRowOrdMst, true))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Changes the quantity of this product's line in master _iMidx. Returns false when no such
        /// line exists, so the caller inserts one. Returns true when the quantity is unchanged
        /// (reporting it) or after updating.
        /// </summary>
        private bool UpdateShopDet(DataRow _nRow, int _iMidx, bool _bMsgYn)
        {
            string sSql = string.Empty;
            double dOrgPce = 0;
            double dNewQty = 0;
            DataTable dtTable = null;
            DataRow drSelect = null;

            DataRow _dtRow_Mst = null;

            // Pack sizes are joined from product_m for UpdateDetail's box split.
            sSql = "SELECT a.*, p.packqty, p.bowlpackqty FROM han_sale_imsi_d AS a";
            sSql += " INNER JOIN han_sale_imsi_m AS b ON a.midx = b.midx";
            sSql += " INNER JOIN product_m AS p ON a.pcode = p.code";
            sSql += " WHERE";
            sSql += " b.midx = " + _iMidx;
            // The master must also belong to the currently selected window.
            sSql += " AND b.s_nidx = " + m_iNidx;
            sSql += " AND a.pcode = " + _nRow["pcode"].ToString();
            dtTable = GVar.Db.GetDataTable(sSql, true, true);

            if (dtTable == null) { return false; }
            if (dtTable.Rows.Count == 0) { return false; }

            dNewQty = double.Parse(_nRow["qty"].ToString());
            dOrgPce = double.Parse(dtTable.Rows[0]["qty"].ToString());
            // Same quantity: reported but counted as a success, so it stays out of the batch's
            // failure count.
            if (dNewQty == dOrgPce)
            {
                if (_bMsgYn) MessageBox.Show("수량이 변경되지 않았습니다.", "확인");
                else SetErrDataTable(_nRow, "수량이 변경되지 않는자료는 갱신되지 않음!");
                return true;
            }

            // The first matching line is the one updated.
            drSelect = dtTable.Rows[0];
            drSelect["qty"] = dNewQty;
            // Accepting makes the new qty part of the row's original values, so only the fields
            // UpdateDetail changes afterwards show as modified.
            drSelect.AcceptChanges();

            // The master row is fetched again by midx for UpdateRow.
            _dtRow_Mst = GVar.Db.GetDataRow("SELECT * FROM han_sale_imsi_m AS a WHERE a.midx = " + drSelect["midx"].ToString());

            // Amounts and box counts are recalculated and saved.
            UpdateDetail(drSelect, _dtRow_Mst);

            return true;
        }

        /// <summary>
        /// Recalculates a cart line after its quantity changed and saves it. The stored price stays
        /// as the unit price, the total becomes qty times price, and box, bowl and piece counts are
        /// written only where they differ.
        /// </summary>
        private void UpdateDetail(DataRow _dtRow, DataRow _dtRow_Mst)
        {
            int pPackQty;
            int pBowlPackQty;
            double pOrgBoxQty, pOrgBowlQty, pOrgPceQty;
            double pBoxQty, pBowlQty, pPceQty;
            double pAmt, pSupAmt, pVat;
            double pPrice;
            double pQty = 0;

            // Pack sizes and old counts are cast directly, so these columns must hold int and
            // double values.
            pPackQty = (int)_dtRow["packqty"];
            pBowlPackQty = (int)_dtRow["bowlpackqty"];
            pOrgBoxQty = (double)_dtRow["box_qty"];
            pOrgBowlQty = (double)_dtRow["bowl_qty"];
            pOrgPceQty = (double)_dtRow["pce_qty"];

            _dtRow["data_updater"] = GVar.LoginUser.UserCode;

            // The stored price is kept: price 1500 and new qty 20 give tot_amt 30000.
            pQty = (double)_dtRow["qty"];      //수량
            pPrice = (double)_dtRow["price"];  //단가
            pAmt = pQty * pPrice;           //합계(수량*단가)

            // The three-way split with bowl pack size is used here whatever GVar.IsBowlUse is.
            GMod.CalculateQtyToBox(pQty, pPackQty, pBowlPackQty, out pBoxQty, out pBowlQty, out pPceQty);
            // Only counts that changed are assigned, so unchanged columns stay unmodified on the
            // row.
            if (pBoxQty != pOrgBoxQty)
                _dtRow["box_qty"] = pBoxQty;

            if (pBowlQty != pOrgBowlQty)
                _dtRow["bowl_qty"] = pBowlQty;

            if (pPceQty != pOrgPceQty)
                _dtRow["pce_qty"] = pPceQty;

            // tax_type stored on the line and the customer's vattype pick the VAT method, as in
            // ExportToOrdDetail.
            TaxType _taxType = (TaxType)Convert.ToSByte(_dtRow["tax_type"]);
            TaxCalculateType vatCalcType = (TaxCalculateType)Convert.ToInt32(m_dtRowCust["vattype"]);
            // The derived price goes into pPrice but is not written back; only supply, VAT and
            // total change.
            FnPrice.GetPriceAmtVatByTotal(pAmt, pQty, _taxType, vatCalcType, out pPrice, out pSupAmt, out pVat);
            _dtRow["sup_amt"] = pSupAmt;
            _dtRow["vat"] = pVat;
            _dtRow["tot_amt"] = pAmt;

            // 유효성 검사
            if (m_dbDet_Shop.IsValidInput(SaveMode.EDIT, _dtRow) == false)
            {
                // On failed validation nothing is saved, yet UpdateShopDet still returns true.
                return;
            }

            // 디비 갱신
            m_dbDet_Shop.UpdateRow(_dtRow, _dtRow_Mst, true, DataInputPath.NONE);
        }

        /// <summary>
        /// Returns true when the window has already closed, that is when EndTime is at or before
        /// the database clock; an end of 18:00 checked at 18:00:00 counts as closed.
        /// </summary>
        private bool IsValidOrderEndTimeYn(DateTime EndTime)
        {
            // The database clock is used so the local PC's clock cannot move the cutoff.
            DateTime _serverTime = GetServerTime();

            if (EndTime > _serverTime)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads the database's current date-time through sysdate(); the first row's sysd is cast
        /// straight to DateTime.
        /// </summary>
        private DateTime GetServerTime()
        {
            string sSql = string.Empty;
            sSql = "select sysdate() as sysd";

            return (DateTime)GVar.Db.GetDataTable(sSql, true, false).Rows[0]["sysd"];
        }

        #region [ Etc Event Handler Method(s)... ]
        /// <summary>
        /// Enter in the window find box reloads the window list.
        /// </summary>
        private void txtFind_Main_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                RefreshData_Main();
                e.Handled = true;

                return;

            }
        }

        private void btnFindSetup_Main_Click(object sender, RoutedEventArgs e)
        {
            m_FindSetupWindow_Main.ShowDialog(btnFindSetup_Main, HorizontalAlignment.Center);
        }

        /// <summary>
        /// Saves the new category and reloads products; ignores the initial fill, which removes
        /// nothing, and an empty combo.
        /// </summary>
        private void cmbProduct_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // No removed item means no previous selection was replaced, e.g. on first fill.
            if (e.RemovedItems.Count == 0) { return; }

            if (cmbProduct.Items.Count == 0)
            {
                return;
            }

            // With no selection the stored value is rewritten unchanged, defaulting to -1.
            if (cmbProduct.SelectedValue != null)
                m_cfgForm.SetValue("cmbProduct", cmbProduct.SelectedValue.ToString());
            else
                m_cfgForm.SetValue("cmbProduct", m_cfgForm.GetValue("cmbProduct", "-1"));

            // Reloads products for the selected window with the new category filter.
            RefreshData_Prod();
        }

        /// <summary>
        /// Picks a category from the popup; setting SelectedValue fires
        /// cmbProduct_SelectionChanged, which saves it and reloads products.
        /// </summary>
        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            ProductCategoryPopUpWindow window = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            window.Owner = this.Owner;

            if (window.ShowDialog() == true)
                cmbProduct.SelectedValue = window.Code2_Sub_Result;
        }

        /// <summary>
        /// Enter in the product find box reloads the product list with the find condition.
        /// </summary>
        private void txtFind_Prod_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                RefreshData_Prod();
                e.Handled = true;

                return;

            }
        }

        private void btnFindSetup_Prod_Click(object sender, RoutedEventArgs e)
        {
            m_FindSetupWindow_Prod.ShowDialog(btnFindSetup_Prod, HorizontalAlignment.Center);
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Exports the product grid, not the window or cart grid.
        /// </summary>
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid_prod, false);
        }

        /// <summary>
        /// Deletes the selected cart lines. If any window was shown as closed since the last reset,
        /// it instead reloads windows and cart, clears the flag and deletes nothing, so the user
        /// must click again.
        /// </summary>
        private void btnCartDel_Click(object sender, RoutedEventArgs e)
        {
            if (m_bCloseYn)
            {
                MessageBox.Show("해당 화면을 표시하는동안 마감된 발주함이 있어" + '\n' + "장바구니 내역이 다시 조회됩니다.", "확인");
                this.Cursor = Cursors.Wait;
                RefreshData_Main();
                RefreshData_Shop();

                this.Cursor = Cursors.Arrow;
                m_bCloseYn = false;
                return;
            }
            //장바구니에서 아이템 삭제.
            if (DeleteCartDetail() > 0)
            {
                // Shown only when at least one line was deleted; the status counts then refresh
                // from the database.
                FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this);
                SetAddValueMain();
            }
        }

        /// <summary>
        /// Deletes the selected cart lines one by one, removing each from the database and from
        /// m_dtTable_Shop, and returns how many went through; the first validation or delete
        /// failure stops the loop.
        /// </summary>
        private int DeleteCartDetail()
        {
            int iCount = 0;
            bool bErr = false;

            // Keys are gathered first as "midx;seq" strings because each deletion removes its row
            // from the table bound to the grid.
            string[] arrSel = new string[dataGrid_shop.SelectedItems.Count];

            int iVar = 0;
            foreach (DataRowView drv in dataGrid_shop.SelectedItems)
            {
                arrSel[iVar] = drv.Row["midx"].ToString() + ";" + drv.Row["seq"].ToString();
                iVar++;
            }

            ProgressDialog dlg = null;
            // A progress dialog appears only for two or more lines.
            if (arrSel.Length > 1)
            {
                dlg = new ProgressDialog();
                dlg.Show(Owner, Properties.Resources.Str04026, arrSel.Length);
            }

            // Example: three selected and the second fails validation, so one is deleted and 1 is
            // returned.
            for (int i = 0; i < arrSel.Length; ++i)
            {
                string[] temp = new string[2];
                // Split gives midx at index 0 and seq at index 1.
                temp = arrSel[i].Split(';');

                // 삭제 유효성 검사
                if (m_dbDet_Shop.IsValidDelete(temp[0].ToString(), temp[1].ToString()) == false)
                {
                    // The table's own validation message is shown if it has one, otherwise a
                    // generic one.
                    string sMsg = m_dbDet_Shop.LastInvalidErrMessage;

                    if (sMsg != string.Empty) MessageBox.Show(m_dbDet_Shop.LastInvalidErrMessage);
                    else MessageBox.Show(Properties.Resources.Str03985);

                    bErr = true;
                    break;
                }

                // delete
                if (m_dbDet_Shop.DeleteRow(temp[0].ToString(), temp[1].ToString(), true) == false)
                {
                    // A failed delete stops the loop without a message here.
                    bErr = true;
                    break;
                }

                //삭제시 마스터 없으면 삭제처리.
                m_dbMst_Shop.DeleteEmptyMaster(int.Parse(temp[0].ToString()));

                // Counted only after the database delete and the empty-master cleanup.
                iCount++;

                // Removes the line from the bound cart table by its midx and seq key.
                GVar.Db.DataRowDelete(m_dtTable_Shop, temp[0].ToString(), temp[1].ToString());

                if (dlg != null) dlg.Increase();
            }

            // Closed after the loop whether it finished or stopped early.
            if (dlg != null) dlg.Close();

            return iCount;
        }

        /// <summary>
        /// Orders the selected window's waiting cart at once by calling AutoOrderProc_Each with the
        /// ccode and nidx. A closed-window flag makes it only reload and reset, as in cart delete.
        /// </summary>
        private void btnCartOrder_Click(object sender, RoutedEventArgs e)
        {
            if (m_bCloseYn)
            {
                MessageBox.Show("해당 화면을 표시하는동안 마감된 발주함이 있어" + '\n' + "장바구니 내역이 다시 조회됩니다.", "확인");
                this.Cursor = Cursors.Wait;
                RefreshData_Main();
                RefreshData_Shop();

                this.Cursor = Cursors.Arrow;
                m_bCloseYn = false;
                return;
            }

            string sSql = string.Empty;

            // 발주함 단위로 처리하도록 AutoOrderProc_Each 호출 (발주함 목적 반영)
            sSql = "CALL AutoOrderProc_Each(" + m_iCcode + ", " + m_iNidx + ")";
            // The procedure's scalar result is parsed as an int; 0 means nothing was ordered and
            // nothing is reloaded.
            if (int.Parse(GVar.Db.ExecuteScalar(sSql, true)) == 0)
            {
                FloatMsg.Show("발주처리된 내역이 없습니다.", this);
                return;
            }
            else
            {
                FloatMsg.Show("발주처리가 되었습니다.", this);
            }

            // The cart reloads first, then the status counters.
            this.Cursor = System.Windows.Input.Cursors.Wait;

            RefreshData_Shop();

            this.Cursor = System.Windows.Input.Cursors.Arrow;

            // Cart states changed by the procedure show up in the status column.
            SetAddValueMain();
        }
        #endregion [ Etc. Method(s) ]

        #region 에러메시지 생성

        /// <summary>
        /// DataTable에 ErrMsg용 row추가
        /// </summary>
        private void SetErrDataTable(DataRow _nRow, string _sMsg)
        {
            DataRow nRow = m_dtTable_Err.NewRow();

            // The product code is stored in the error table's midx column.
            nRow["midx"] = _nRow["pcode"].ToString();
            nRow["msg"] = _sMsg;

            m_dtTable_Err.Rows.Add(nRow);
        }

        /// <summary>
        /// 전체 오류메시지 확인 창 오픈
        /// </summary>
        private void ShowErrDataTable(string _sMsg)
        {
            // Shows the collected error rows with the batch's total message, owned by this
            // screen's owner window.
            SLinkerErrDialog dlg = new SLinkerErrDialog(1);
            dlg.m_dtTable = m_dtTable_Err;
            dlg.m_TotalMsg = _sMsg;
            dlg.Owner = this.Owner;

            // Modal, so the batch flow waits until the dialog is closed.
            dlg.ShowDialog();
        }

        #endregion

    }
}
