/*
 * Lists sale masters from sale_m for one office and date range, limited to three fixed remarks
 * values, and lets the user give each row a picking bundle number and an order number inside that
 * bundle. From those numbers it prints merged picking-list reports per bundle, marks invoices
 * issued and opens the receipt screen, or exports product rows to Excel. Window_Loaded restores
 * saved settings and sets up the grids. RefreshData_Mast fills m_dtMast, which is bound to
 * dataGrid1, and moving the current row loads that master's lines into m_dtDet and dataGrid2.
 * Edits to the bundle and order cells go to sale_m at once as single UPDATE statements. Most
 * handlers read the selected rows of dataGrid1 and need a query to have been run first.
 */
using MjLib;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Data;
using J3Main;
using DevExpress.Xpf.Grid;
using MjWpfForms;
using MjWpfControls;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;
using J3Main.BaseClasses.Report;
using System.Printing;
using MjWpfForms.ZipCode;
using J3Main.BaseClasses;
using Newtonsoft.Json;
using System.Linq;

namespace J3Main
{
    #region Class MelsaviaDeliveryListManageUC
    /// <summary>
    /// MelsaviaDeliveryListManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class MelsaviaDeliveryListManageUC : MdiChildCommon
    {
        #region FIELD

        /// <summary>
        /// Result of the last master query and the ItemsSource of dataGrid1. Every query disposes
        /// it and replaces it. Handlers that act on a selection check it for null or zero rows
        /// before use.
        /// </summary>
        private DataTable m_dtMast = null;
        /// <summary>
        /// Lines of the current master row, bound to dataGrid2. RefreshData_Det_Sub replaces it and
        /// ClearDetailGrids empties it.
        /// </summary>
        private DataTable m_dtDet = null;

        /// <summary>
        /// Per-form user settings. Saved checkbox states, the sort choice, the expander state and
        /// the grid row heights are stored here as strings.
        /// </summary>
        private IConfigManager m_cfgForm;
        /// <summary>
        /// Grid layout settings, keyed by the ID of m_cfgForm, so the constructor must create
        /// m_cfgForm first.
        /// </summary>
        private IConfigManager m_cfgGrid;
        /// <summary>
        /// Starts false and dataView1_GotFocus sets it back to false. While it is false,
        /// dataGrid1_CurrentColumnChanged only skips columns when the column change came from the
        /// Enter key.
        /// </summary>
        private bool m_bFirstGridFocus_Mast = false;

        /// <summary>
        /// Read from the form settings in Window_Loaded. It defaults to false when nothing is
        /// saved.
        /// </summary>
        bool m_bAutoReceiptYn = false;
        /// <summary>
        /// Read from the form settings in Window_Loaded with int.Parse. It defaults to 0.
        /// </summary>
        int m_iPrintType = 0;

        //m_saleMstDbObject.IsValidChanged_SignupIng 함수 호출을 위한 인스턴스
        SaleMstTable m_saleMstDbObject = null;
        // 행추가 창
        private FindSetupWindow m_FindSetupWindow;

        #endregion
        #region CONSTRUCTOR
        /// <summary>
        /// 생성자
        /// </summary>
        public MelsaviaDeliveryListManageUC()
        {
            // The config lookups below need the components to exist first, because the form ID
            // comes from this type's name.
            InitializeComponent();
            // The argument 1 is passed as it stands. The returned manager supplies the ID that
            // keys both the grid config and the search-setup config.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            // The search-field window gets its own settings key, made of the form ID plus
            // "_FindSetup". This lets its selected fields persist apart from the form's other
            // settings.
            m_FindSetupWindow = new FindSetupWindow(
                GVar.Db.DataBaseKind,
                GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup", 1)
            );

            // Kept for the whole life of the screen and used only through
            // IsValidSignupIng_Selection to check the selected masters before printing, publishing
            // or bundling.
            m_saleMstDbObject = new SaleMstTable(GVar.Db, BizMode.SALE);
        }
        #endregion
        #region Window_Loaded
        /// <summary>
        /// Window_Loaded
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load step fails, the screen closes before any combo is filled or any
            // grid is set up.
            if (!this.LoadedCommon(m_cfgForm))
            {
                this.Close();
                return;
            }

            //지점(전체)표시여부
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                // The office list is fetched with 1 or 0 as the second argument, chosen by the
                // AddonOfficesDirector setting. In both cases the login user's office is
                // preselected.
                FillComboBoxUtil.Fill(
                    cmbOfficeCategory,
                    OfficesTable.GetFillComboBoxData(false, 1, ""),
                    FillComboBoxUtil.TopItemType.NONE,
                    GVar.LoginUser.OfficeCode
                );
            }
            else
            {
                FillComboBoxUtil.Fill(
                    cmbOfficeCategory,
                    OfficesTable.GetFillComboBoxData(false, 0, ""),
                    FillComboBoxUtil.TopItemType.NONE,
                    GVar.LoginUser.OfficeCode
                );
            }

            // Only admins get the office combo enabled here. For other users it keeps the state it
            // started with, so they stay on their own office.
            if (GVar.LoginUser.IsAdmin)
            {
                cmbOfficeCategory.IsEnabled = true;
            }

            // The customer finder is scoped to the selected office and allows multi-select.
            // cmbOfficeCategory_SelectionChanged rebuilds these same params whenever the office
            // changes.
            CustomersFindWindow.Params cfwp = new CustomersFindWindow.Params("");
            // int.Parse needs the combo to have a selected value, which the Fill call above
            // provides by preselecting the user's office.
            cfwp.Ocode = int.Parse(this.cmbOfficeCategory.SelectedValue.ToString());
            cfwp.BizMode = BizMode.SALE;
            cfwp.IsAllowMultiSelect = true;
            fbCustomers.Parms = cfwp;

            // The date range starts as today. Both query builders read it through Text1 and Text2.
            this.termDate.ToDay();

            // Settings are stored as the strings "True" and "False". This box defaults to checked,
            // so anything other than an exact "False" checks it.
            if (m_cfgForm.GetValue("chkNoVisitTakeYn", "True") == "False")
                this.chkNoVisitTakeYn.IsChecked = false;
            else
                this.chkNoVisitTakeYn.IsChecked = true;

            // Unlike the box above, this one defaults to unchecked. Any saved value other than
            // "False" checks it.
            if (m_cfgForm.GetValue("chkPrintCharacterYn", "False") == "False")
                this.chkPrintCharacterYn.IsChecked = false;
            else
                this.chkPrintCharacterYn.IsChecked = true;

            // bool.Parse needs the saved value to be exactly a boolean string. The default "False"
            // is used when nothing is saved.
            m_bAutoReceiptYn = bool.Parse(m_cfgForm.GetValue("배송목록_자동거래명세서내부발행" , "False"));
            m_iPrintType = int.Parse(m_cfgForm.GetValue("배송목록_거래명세표출력구분", "0"));

            // The keys 0, 1 and 2 match the three ORDER BY branches chosen by SelectedIndex in
            // DeliveryPrint_Det1 and RefreshExportDate_Ver2. The list order must therefore stay in
            // step with those branches.
            var layouts = new List<KeyValuePair<int, string>>();
            layouts.Add(new KeyValuePair<int, string>(0, "상품순"));
            layouts.Add(new KeyValuePair<int, string>(1, "적재위치순"));
            layouts.Add(new KeyValuePair<int, string>(2, "상품타입순"));

            cmbOrderBy.ItemsSource = layouts;
            // Restores the saved sort index. cmbOrderBy_SelectionChanged writes it back only when
            // a previous item is being replaced.
            this.cmbOrderBy.SelectedIndex = int.Parse(this.m_cfgForm.GetValue("피킹목록정렬", "0").ToString());
            this.expander1.IsExpanded = bool.Parse(m_cfgForm.GetValue("expander1", "False").ToString());

            // Registers m.delprint_bundle as a searchable field with an equality operator. This
            // comes before LoadRecentSetting so that a saved selection of this field can be
            // applied.
            m_FindSetupWindow.AddA("m.delprint_bundle", "피킹묶음순번", FindSetupWindow.OperatorType.EQUAL, true);
            m_FindSetupWindow.LoadRecentSetting();

            // Giving the search window the same owner keeps it in front of the main window when
            // btnFindSetup_Click shows it.
            this.m_FindSetupWindow.Owner = this.Owner;

            // The grids are set up last, after the combos and checkboxes have their values.
            this.InitSpread();
        }
        #endregion
        #region InitSpread
        private void InitSpread()
        {
            this.InitSpread1();
            this.InitSpread2();
            this.InitSpread3();
            this.InitSpread4();

            // The heights saved by SaveColumnDefinition are pixel ActualHeights, but they are
            // reapplied as star weights, so only their ratio matters. For example, 300 and 150
            // give a 2:1 split. A value of 0 means nothing was saved, and the XAML height is kept.
            double _iGridrow1Height = GMod.ConvertToDouble(this.m_cfgForm.GetValue("gridrow1Height", "0"));
            double _iGridrow2Height = GMod.ConvertToDouble(this.m_cfgForm.GetValue("gridrow2Height", "0"));
            if (_iGridrow1Height != 0) this.gridrow1.Height = new GridLength(_iGridrow1Height, GridUnitType.Star);
            if (_iGridrow2Height != 0) this.gridrow2.Height = new GridLength(_iGridrow2Height, GridUnitType.Star);
        }

        private void InitSpread1()
        {
            // The master grid is a view grid with a plain count summary. The only edits made in it
            // are to the two bundle and order columns.
            this.dataGrid1.SetMjStyle(this.m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.None);
            this.dataGrid1.AddTotalSummary("cnt");
            // Decimal places for quantities and amounts come from the database config, so every
            // amount column follows the same setting.
            this.dataGrid1.SetColumnTypeNumber("sumqty", GVar.ConfigDB.OptQtyDecNum, false, false);
            this.dataGrid1.SetColumnTypeNumber("sumsup", GVar.ConfigDB.OptAmtDecNum, false, false);
            this.dataGrid1.SetColumnTypeNumber("sumvat", GVar.ConfigDB.OptAmtDecNum, false, false);
            this.dataGrid1.SetColumnTypeNumber("sumtot", GVar.ConfigDB.OptAmtDecNum, false, false);
            // The two numbering columns get zero decimals and an extra true argument that no other
            // column here gets. These are the columns IsTabStopColumn_Mast treats as editable
            // stops.
            this.dataGrid1.SetColumnTypeNumber("delprint_bundle", 0, true);
            this.dataGrid1.SetColumnTypeNumber("delprint_order", 0, true);
        }

        private void InitSpread2()
        {
            // The detail grid mirrors the lines of the current master row.
            this.dataGrid2.SetMjStyle(this.m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);

            // Package-size columns are hidden when the box or bowl feature is off. They are only
            // hidden if currently visible, so a layout that already hides them is left as it is.
            if (!GVar.IsBoxUse && this.dataGrid2.Columns["packqty"].Visible == true)
                this.dataGrid2.SetColumnHidden("packqty", true);
            if (!GVar.IsBowlUse && this.dataGrid2.Columns["bowlpackqty"].Visible == true)
                this.dataGrid2.SetColumnHidden("bowlpackqty", true);
            // The box and piece quantity columns follow IsBoxUse, and the bowl column follows
            // IsBowlUse, set both ways, so turning a feature back on shows them again.
            this.dataGrid2.SetColumnHidden("box_qty", !GVar.IsBoxUse);
            this.dataGrid2.SetColumnHidden("bowl_qty", !GVar.IsBowlUse);
            this.dataGrid2.SetColumnHidden("pce_qty", !GVar.IsBoxUse);

            this.dataGrid2.SetColumnTypeNumber("box_qty");
            this.dataGrid2.SetColumnTypeNumber("bowl_qty");
            this.dataGrid2.SetColumnTypeNumber("pce_qty");
            this.dataGrid2.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false, false);
            this.dataGrid2.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum, false, false);
            this.dataGrid2.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptAmtDecNum, false, false);
            this.dataGrid2.SetColumnTypeNumber("vat", GVar.ConfigDB.OptAmtDecNum, false, false);
            this.dataGrid2.SetColumnTypeNumber("dc", GVar.ConfigDB.OptAmtDecNum, false, false);
            this.dataGrid2.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum, false, false);
        }

        private void InitSpread3()
        {
            // dataGrid3 holds the per-line export rows that btnExcel_Click sends to Excel.
            this.dataGrid3.SetMjStyle(this.m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);
            
            this.dataGrid3.SetColumnTypeNumber("box_qty");
            this.dataGrid3.SetColumnTypeNumber("pce_qty");
            this.dataGrid3.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false, false);
            this.dataGrid3.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum, false, false);
            this.dataGrid3.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum, false, false);
            this.dataGrid3.SetColumnTypeNumber("jegoqty", GVar.ConfigDB.OptQtyDecNum, false, false);
        }

        private void InitSpread4()
        {
            // dataGrid4 holds the per-product rows built by RefreshExportDate_Ver2 for the second
            // Excel export.
            this.dataGrid4.SetMjStyle(this.m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);
            this.dataGrid4.SetColumnTypeNumber("qty_jego", GVar.ConfigDB.OptQtyDecNum, false, false);
        }
        #endregion

        private void expander1_Collapsed(object sender, RoutedEventArgs e)
        {
            // Both expander events save the current state, so the value read back with bool.Parse
            // in Window_Loaded is always "True" or "False".
            m_cfgForm.SetValue("expander1", this.expander1.IsExpanded.ToString());
        }

        private void expander1_Expanded(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("expander1", this.expander1.IsExpanded.ToString());
        }

        #region Window_ContentRendered
        /// <summary>
        /// Window_ContentRendered
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            //Frm_LogIn의 OpenAuthIDB()에서 프로그램 시작 전
            //환경변수로 설정한 권한을 체크하여 해당 클래스의 생성 여부를 결정
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, false))
            {
                // The right is checked after rendering. A user without view or use rights sees the
                // screen close right after it appears.
                this.Close();
                return;
            }
        }
        #endregion
        #region Window_Closing
        /// <summary>
        /// Window_Closing
        /// </summary>
        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // The search window is created in the constructor and never closed elsewhere, so it is
            // closed here with the screen.
            m_FindSetupWindow.Close();
            // Shared closing work runs before the grid layouts and row heights are written to the
            // user config.
            this.ClosingCommon(m_cfgForm);
            this.dataGrid1.MjSaveLayout();
            this.dataGrid2.MjSaveLayout();
            this.dataGrid3.MjSaveLayout();
            // Stores the current pixel heights of the two grid rows. InitSpread reads them back as
            // star weights.
            this.SaveColumnDefinition();
        }
        #endregion

        #region Window_PreviewKeyDown
        /// <summary>
        /// Window_PreviewKeyDown
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Shortcut keys are handled in the preview phase so they reach the buttons even while
            // a grid cell editor has focus. Each one fires only with no modifier keys held.
            switch (e.Key)
            {
                // F2 prints the picking list.
                case Key.F2:
                    {
                        if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                        {
                            ControlsUtil.PerformClick(this.btnDeliveryPrint);
                            e.Handled = true;
                        }
                        break;
                    }
                // F7 publishes invoices and opens the receipt screen.
                case Key.F7:
                    {
                        if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                        {
                            ControlsUtil.PerformClick(this.btnPublish);
                            e.Handled = true;
                        }
                        break;
                    }
                // F8 assigns one new bundle number to the selected rows that have none.
                case Key.F8:
                    {
                        if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                        {
                            ControlsUtil.PerformClick(this.btnbundle);
                            e.Handled = true;
                        }
                        break;
                    }
                // F9 exports the per-line Excel list.
                case Key.F9:
                    {
                        if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                        {
                            ControlsUtil.PerformClick(this.btnExcel);
                            e.Handled = true;
                        }
                        break;
                    }
                // F6 exports the per-product Excel list.
                case Key.F6:
                    {
                        if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                        {
                            ControlsUtil.PerformClick(this.btnExcel_Ver2);
                            e.Handled = true;
                        }
                        break;
                    }
                case Key.F5:    // 새로고침
                    {
                        if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                        {
                            ControlsUtil.PerformClick(this.btnQuery);
                            e.Handled = true;
                        }
                        break;
                    }
                // F3 and F4 are caught but do nothing. They are not marked handled, so they travel
                // on to other handlers.
                case Key.F3:
                    {
                        break;
                    }

                case Key.F4:
                    {
                        break;
                    }

                // Escape closes the screen through the Close button, so it does what a click would
                // do.
                case Key.Escape:   // 종료
                    {
                        if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                        {
                            ControlsUtil.PerformClick(this.btnClose);
                            e.Handled = true;
                        }
                        break;
                    }
            }
        }
        #endregion

        #region btnClose_Click
        /// <summary>
        /// btnClose_Click
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Closing goes through Window_Closing, which saves layouts and settings.
            this.Close();
        }
        #endregion

        #region btnQuery_Click
        /// <summary>
        /// btnQuery_Click
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // Every filter change ends up here through ControlsUtil.PerformClick on this button.
            this.RefreshData_Mast();
        }
        #endregion

        #region RefreshData_Mast
        /// <summary>
        /// RefreshData_Mast
        /// </summary>
        private void RefreshData_Mast()
        {
            // Builds one grouped row per sale master, or per master and gcode when project
            // management is on. Each row carries the line count and the summed quantity and
            // amounts of its picking lines.
            StringBuilder _sb = new StringBuilder();
            _sb.Append("SELECT m.midx, m.dealdate, m.dealnum, m.ccode, m.remarks");
            _sb.Append(", m.receipt_yn, m.acnt_stat, m.accountbook_code");
            _sb.Append(", m.data_created, m.data_creator, m.data_updated, m.data_updater");
            // The bundle and order numbers, together with delprint_yn, are the fields this screen
            // edits and prints by.
            _sb.Append(", c.comp_name, c.comp_alias, c.ceo_name, m.delprint_yn, m.delprint_bundle, m.delprint_order");

            // With the project add-on, each master is further split by the gcode of its lines. The
            // same two columns must then also be added to GROUP BY below.
            if (GVar.ConfigDB.AddonProjectManage)
            {
                _sb.Append(", d.gcode, g.const_name");
            }

            _sb.Append(", COUNT(*) AS cnt, SUM(d.qty) AS sumqty, SUM(d.sup_amt) AS sumsup, SUM(d.vat) AS sumvat, SUM(d.tot_amt) AS sumtot");

            // The joins are nested in parentheses, one opening parenthesis for each join that is
            // closed with ")". Without the add-on the query reads "FROM ((sale_m AS m INNER JOIN
            // sale_d ...) INNER JOIN customers ...) INNER JOIN product_m". The add-on adds one
            // more "(" for the constrt join.
            _sb.Append(" FROM ((");

            if (GVar.ConfigDB.AddonProjectManage)
            {
                _sb.Append("(");
            }

            _sb.AppendFormat("{0} AS m", "sale_m");
            _sb.AppendFormat(" INNER JOIN {0} d ON m.midx = d.midx)", "sale_d");
            _sb.Append(" INNER JOIN customers c ON m.ccode = c.code)");

            if (GVar.ConfigDB.AddonProjectManage)
            {
                _sb.Append(" INNER JOIN constrt g ON d.gcode = g.code)");
            }
            _sb.Append(" INNER JOIN product_m p ON d.pcode = p.code");

            // When checked, only masters that are the dest_midx of some order whose visit_take is
            // 0 are kept. The subquery groups by midx, dest_midx and visit_take before the join.
            if (this.chkNoVisitTakeYn.IsChecked == true)
            {
                _sb.Append(" INNER JOIN(SELECT a.midx, a.dest_midx, b.visit_take FROM sale_ord_sd AS a");
                _sb.Append(" INNER JOIN sale_ord_s AS b ON a.midx = b.midx");
                _sb.Append(" WHERE");
                _sb.Append(" a.dest_midx > 0");
                _sb.Append(" AND b.visit_take = 0");
                _sb.Append(" GROUP BY a.midx, a.dest_midx, b.visit_take) AS shop on m.midx = shop.dest_midx");
            }
            
            // The range is inclusive at both ends and taken as text from the date control.
            _sb.AppendFormat(" WHERE m.dealdate BETWEEN '{0}' AND '{1}'", this.termDate.Text1, this.termDate.Text2);
            _sb.AppendFormat(" AND m.ocode = {0}", this.cmbOfficeCategory.SelectedValue);

            // A multi-select customer result is appended right after "m.ccode", so it must carry
            // its own operator, for example an IN list. Otherwise a single chosen code gives an
            // equality test, and no customer means no customer filter.
            if (fbCustomers.ResultMutiCode == "" || fbCustomers.ResultMutiCode == null)
            {
                if (!this.fbCustomers.Code.Equals(string.Empty) && this.fbCustomers.Code != null)
                {
                    _sb.AppendFormat(" AND m.ccode = {0}", this.fbCustomers.Code);
                }
            }
            else
            {
                _sb.AppendFormat(" AND m.ccode {0}", this.fbCustomers.ResultMutiCode);
            }

            // The employee filter matches the customer's charge_code, not a field on the sale
            // itself.
            if (!this.fbEmployees.Code.Equals(string.Empty) && this.fbEmployees.Code != null)
            {
                _sb.AppendFormat(" AND c.charge_code = {0}", this.fbEmployees.Code);
            }
            
            // Only these three fixed remarks values are listed. RefreshExportDate and
            // RefreshExportDate_Ver2 repeat the same condition.
            _sb.Append(" AND (m.remarks = '쇼핑몰 주문자료' or m.remarks = '고도몰5 주문자료' OR m.remarks = '[택배] 고도몰5 주문자료')");
            // Lines whose product has nopicking set are left out of both the rows and the sums.
            // RefreshData_Det_Sub applies the same filter, so the detail grid agrees with the
            // totals.
            _sb.Append(" AND p.nopicking = 0");
            // Masters with signup_ing set are not listed. IsValidSignupIng_Selection rechecks this
            // before any batch action, because the state can change after the query.
            _sb.Append(" AND m.signup_ing = 0");

            // The free-text filter applies only when there is search text and at least one field
            // is chosen in the search window. The window builds the condition from the text.
            if (this.txtFind.Text != string.Empty && this.m_FindSetupWindow.SelCount() > 0)
            {
                _sb.Append(" AND (" + this.m_FindSetupWindow.GetSQL(this.txtFind.Text) + ")");
            }

            // Every selected non-aggregate column must also appear here. Adding a column to the
            // SELECT means adding it to this list too.
            _sb.Append(" GROUP BY m.midx, m.dealdate, m.dealnum, m.ccode, m.remarks, m.data_created, m.data_creator, m.data_updated, m.data_updater");
            _sb.Append(", m.receipt_yn, m.acnt_stat, m.accountbook_code");
            _sb.Append(", c.comp_name, c.comp_alias, c.ceo_name, m.delprint_yn, m.delprint_bundle, m.delprint_order");

            if (GVar.ConfigDB.AddonProjectManage)
            {
                _sb.Append(", d.gcode, g.const_name");
            }

            // Rows come back by deal date and then midx.
            _sb.Append(" ORDER BY m.dealdate, m.midx");

            string _sSql = _sb.ToString();
            // The previous table is disposed before the grid is rebound to the new one.
            if (m_dtMast != null) m_dtMast.Dispose();
            m_dtMast = GVar.Db.GetDataTable(_sSql);
            this.dataGrid1.ItemsSource = m_dtMast;         

            //조회된 자료가 없습니다.
            if (m_dtMast.Rows.Count == 0)
            {
                // With no rows, a short floating message is shown and focus stays where it was.
                // Otherwise the grid takes focus so keyboard navigation can start.
                FloatMsg.Show(Properties.Resources.MSG_FIND_FAIL, false, 1000);
                return;
            }
            this.dataGrid1.View.Focus();
        }
        #endregion

        #region RefreshData_Det
        /// <summary>
        /// RefreshData_Det
        /// </summary>
        private void RefreshData_Det(DataRowView _rowv)
        {
            // The old lines are cleared first, so a null row leaves the detail grid empty rather
            // than showing another master's lines.
            this.ClearDetailGrids();
            if (_rowv == null)
            {
                return;
            }

            // The cast needs midx to come back as an int column.
            int _iMidx = (int)_rowv["midx"];

            this.RefreshData_Det_Sub(_iMidx);
        }
        #endregion
        #region ClearDetailGrids
        /// <summary>
        /// ClearDetailGrids
        /// </summary>
        private void ClearDetailGrids()
        {
            // Only the rows are cleared. The table stays bound to dataGrid2 until the next load
            // replaces it.
            if (m_dtDet != null) m_dtDet.Clear();
        }
        #endregion
        #region RefreshData_Det_Sub
        /// <summary>
        /// RefreshData_Det_Sub
        /// </summary>
        private void RefreshData_Det_Sub(int _midx)
        {
            // Selects every sale_d column plus product codes, barcode and pack sizes. Lines are
            // ordered by seq and limited to picking products, matching what the master row totals.
            StringBuilder _sb = new StringBuilder();
            _sb.Append("SELECT d.*");
            _sb.Append(", p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.packqty, p.bowlpackqty, p.unit");
            _sb.AppendFormat(" FROM {0} d", "sale_d");
            _sb.Append(" INNER JOIN product_m p ON d.pcode = p.code");
            _sb.AppendFormat(" WHERE d.midx = {0}", _midx);
            _sb.Append(" AND p.nopicking = 0");
            _sb.Append(" ORDER BY d.seq");

            string _sSql = _sb.ToString();
            // The previous detail table is disposed before a new one is fetched for each row
            // change.
            if (m_dtDet != null) m_dtDet.Dispose();
            m_dtDet = GVar.Db.GetDataTable(_sSql);
            this.dataGrid2.ItemsSource = m_dtDet;
        }
        #endregion

        #region SaveColumnDefinition
        private void SaveColumnDefinition()
        {
            // ActualHeight is in pixels. Reloading it as star weights keeps the two rows in the
            // same ratio even if the window size differs next time.
            m_cfgForm.SetValue("gridrow1Height", this.gridrow1.ActualHeight.ToString());
            m_cfgForm.SetValue("gridrow2Height", this.gridrow2.ActualHeight.ToString());
        }
        #endregion

        #region dataGrid1_CurrentItemChanged
        /// <summary>
        /// dataGrid1_CurrentItemChanged
        /// </summary>
        private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            // Recolors the selected row before the details are loaded.
            this.dataGrid1.RowChangedSelection(e); // 선택된 로우가 변할때 색상 변경

            // With no current row, for example after an empty query, the detail grid is just
            // emptied.
            if (e.NewItem == null)
            {
                this.ClearDetailGrids();
                return;
            }
            this.RefreshData_Det(e.NewItem as DataRowView);
        }
        #endregion
        #region dataGrid1_CurrentColumnChanged
        /// <summary>
        /// dataGrid1_CurrentColumnChanged
        /// </summary>
        private void dataGrid1_CurrentColumnChanged(object sender, DevExpress.Xpf.Grid.CurrentColumnChangedEventArgs e)
        {
            // Column changes raised while the control is still being built are ignored.
            if (!this.IsInitialized) return;

            //포커스가 최초로 옮겨왔을 때
            if (m_bFirstGridFocus_Mast == false)
            {
                // Column skipping happens only when the move came from Enter, whether seen as a
                // key state or reported by the grid. A mouse click or arrow key leaves the cursor
                // where it landed.
                if (!Keyboard.IsKeyDown(Key.Return))
                {
                    if (this.dataGrid1.IsEnterKeyPressed == false) return;
                }
            }
            // Moving to the next cell repeats this handler, so Enter keeps advancing until it
            // reaches delprint_bundle or delprint_order.
            if (this.IsTabStopColumn_Mast(e.NewColumn.FieldName) == false)
                this.dataView1.MoveNextCell();
        }
        #endregion

        #region IsTabStopColumn_Mast
        /// <summary>
        /// Returns true only for the two numbering columns the user edits. Every other column is a
        /// column that Enter navigation passes over.
        /// </summary>
        private bool IsTabStopColumn_Mast(string _fieldName)
        {
            bool _result;
            switch (_fieldName)
            {
                case "delprint_bundle":
                case "delprint_order":
                    _result = true;
                    break;

                default:
                    _result = false;
                    break;
            }
            return _result;
        }
        #endregion

        #region dataView1_CellValueChanged
        private void dataView1_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            if(e.OldValue == e.Value)
                return;

            // Only edits to the bundle or order number are written to the database. Other cell
            // changes are left in the grid.
            if (e.Column.FieldName == "delprint_bundle" || e.Column.FieldName == "delprint_order")
            {
                string _sSql = string.Empty;
                // _row is the grid's view of the edited row, used to put the old value back. _nRow
                // is the same record looked up in m_dtMast by list index, and it is what the
                // updates read and change.
                DataRowView _row = this.dataGrid1.GetRow(e.RowHandle) as DataRowView;
                DataRow _nRow = this.m_dtMast.Rows[this.dataGrid1.GetListIndexByRowHandle(e.RowHandle)];

                // A bundle number can only be changed while the row's order number is still 0.
                if (e.Column.FieldName == "delprint_bundle")
                {
                    //묶음순번의 경우 이미 피킹 번호 부여한 자료일 경우에는 변경할 수 없도록 한다.
                    if (int.Parse(_nRow["delprint_order"].ToString()) != 0)
                    {
                        //피킹번호가 있는 경우에는 변경할 수 없습니다.
                        System.Windows.MessageBox.Show("피킹번호가 있는 경우에는 변경할 수가 없습니다." , Properties.Resources.Str01055);
                        // Writing the old value back undoes the cell edit, and no database update
                        // is made.
                        _row.Row[e.Column.FieldName] = e.OldValue;
                        return;
                    }
                    //변경 처리
                    if (_nRow.RowState == DataRowState.Unchanged)
                    {
                        if (_nRow.HasVersion(DataRowVersion.Proposed))
                        {
                            _nRow.EndEdit();
                        }
                    }
                    // The bundle number is written to sale_m right away. If the update reports
                    // failure, RejectChanges returns the row to its last accepted values.
                    if (this.UpdateDetail_Delprint_Bundle(int.Parse(e.Value.ToString()), _nRow) == false)
                    {
                        //FloatingMessage 표시 : 정렬순번 변경시 오류가 발생하였습니다.
                        FloatMsg.Show(String.Format("정렬순번 변경시 오류가 발생하였습니다."), this, false, 1000);
                        _nRow.RejectChanges();
                        return;
                    }
                }
                else if (e.Column.FieldName == "delprint_order")
                {
                    // Setting the order back to 0 skips both checks, so an order number can always
                    // be cleared.
                    if (int.Parse(e.Value.ToString()) != 0)
                    {
                        // An order number needs a bundle to belong to, so bundle 0 puts the old
                        // value back.
                        if (int.Parse(_nRow["delprint_bundle"].ToString()) == 0)
                        {
                            //묶음피킹번호를 먼저 등록하여 주십시오.
                            System.Windows.MessageBox.Show("묶음피킹번호를 먼저 등록하여 주십시오." ,
                                                        Properties.Resources.Str01055);
                            _row.Row[e.Column.FieldName] = e.OldValue;
                            return;
                        }
                        //이미 등록된 피킹번호인지 확인
                        _sSql = DuplicDeliveryCheck(int.Parse(e.Value.ToString()) , _nRow);
                        if (_sSql != string.Empty)
                        {
                            System.Windows.MessageBox.Show("입력한 정렬순번은 이미 거래번호[" + _sSql + "]에서 사용중입니다." + "\n\n" + "다시 입력하여 주십시오.",
                                                        Properties.Resources.Str01055);
                            _row.Row[e.Column.FieldName] = e.OldValue;
                            return;
                        }
                    }
                    //변경 처리
                    if (_nRow.RowState == DataRowState.Unchanged)
                    {
                        // The same edit-commit step as in the bundle branch, before the order
                        // number is written.
                        if (_nRow.HasVersion(DataRowVersion.Proposed))
                        {
                            _nRow.EndEdit();
                        }
                    }
                    // Failure reverts the row. On success the row is left as edited in m_dtMast.
                    if (this.UpdateDetail_Delprint_Order(int.Parse(e.Value.ToString()), _nRow) == false)
                    {
                        //FloatingMessage 표시 : 정렬순번 변경시 오류가 발생하였습니다.
                        FloatMsg.Show(String.Format("정렬순번 변경시 오류가 발생하였습니다."), this, false, 1000);
                        _nRow.RejectChanges();
                    }
                }
            }

        }
        #endregion
        #region DuplicDeliveryCheck
        /// <summary>
        /// DuplicDeliveryCheck
        /// </summary>
        private string DuplicDeliveryCheck(int _iOrder, DataRow _nRow)
        {
            // Looks for sale masters across the whole sale_m table, with no date or office limit,
            // that already have this bundle and order pair. The current row still holds its old
            // order in the database at this point.
            string _sSql = string.Empty;
            string _sDealnum = string.Empty;
            DataTable _dt    = null;
            DateTime _Comper = (DateTime)_nRow["dealdate"];

            //체크
            _sSql = "SELECT a.midx, a.dealnum FROM sale_m AS a";
            _sSql = _sSql + " WHERE";
            // The bundle comes from the row being edited, so only clashes inside the same bundle
            // count.
            _sSql = _sSql + " a.delprint_order = " + _iOrder.ToString();
            _sSql = _sSql + " AND a.delprint_bundle = " + int.Parse(_nRow["delprint_bundle"].ToString()).ToString();
            _dt = GVar.Db.GetDataTable(_sSql);
            if (_dt == null) return _sDealnum;

            // If more than one master already shares the pair, every row after the first has its
            // order reset to 0 through DuplicDeliveryDel. An empty string is then returned, so the
            // caller goes ahead with the edit.
            if (_dt.Rows.Count > 1)
            {
                //이상이 있읍니다... 덮어쓰기 처리
                for (int i = 1; i < _dt.Rows.Count; i++)
                {
                    DataRow _row = _dt.Rows[i];
                    DuplicDeliveryDel((int)_row["midx"]);
                }
            }
            else if (_dt.Rows.Count == 1)
            {
                _sDealnum = _dt.Rows[0]["dealnum"].ToString();
            }
            return _sDealnum;
        }
        #endregion
        #region DuplicDeliveryDel
        /// <summary>
        /// DuplicDeliveryDel
        /// </summary>
        private void DuplicDeliveryDel(int _iMidx)
        {
            // Resets one master's order number to 0 and leaves its bundle as it is. The result of
            // the update is not checked.
            string _sSql = string.Empty;
            //update sale_m
            _sSql = "UPDATE sale_m SET";
            _sSql = _sSql + " delprint_order = 0";
            // Assigning data_updated to itself keeps its stored value. In MySQL this also stops an
            // ON UPDATE timestamp on that column from refreshing.
            _sSql = _sSql + " , data_updated = data_updated";
            _sSql = _sSql + " WHERE";
            _sSql = _sSql + " midx = " + _iMidx.ToString();
            GVar.Db.ExecuteNonQuerySilent(_sSql);
        }
        #endregion
        #region UpdateDetail_Delprint_Order
        /// <summary>
        /// UpdateDetail_Delprint_Order
        /// </summary>
        private bool UpdateDetail_Delprint_Order(int _iOrder, DataRow _nRow)
        {
            // Writes the new order number for one master, keyed by the row's midx.
            string _sSql = string.Empty;
            //update sale_m
            _sSql = "UPDATE sale_m SET";
            _sSql = _sSql + " delprint_order = " + _iOrder.ToString();
            _sSql = _sSql + " , data_updated = data_updated";
            _sSql = _sSql + " WHERE";
            _sSql = _sSql + " midx = " + _nRow["midx"].ToString();
            // Only a negative result counts as failure. An update that matches no row still
            // returns true.
            if (GVar.Db.ExecuteNonQuerySilent(_sSql) < 0) return false;

            return true;
        }
        #endregion
        #region UpdateDetail_Delprint_Bundle
        /// <summary>
        /// UpdateDetail_Delprint_Bundle
        /// </summary>
        private bool UpdateDetail_Delprint_Bundle(int _iOrder, DataRow _nRow)
        {
            // Writes the value passed as _iOrder into delprint_bundle for one master. The same
            // self-assignment keeps data_updated as it was.
            string _sSql = string.Empty;
            //update sale_m
            _sSql = "UPDATE sale_m SET";
            _sSql = _sSql + " delprint_bundle = " + _iOrder.ToString();
            _sSql = _sSql + " , data_updated = data_updated";
            _sSql = _sSql + " WHERE";
            _sSql = _sSql + " midx = " + _nRow["midx"].ToString();
            if (GVar.Db.ExecuteNonQuerySilent(_sSql) < 0) return false;

            return true;
        }
        #endregion
        #region UpdateDetail_DelPrintYn
        /// <summary>
        /// Sets delprint_yn to 1 for the masters in _sKey that belong to this bundle. _sKey is a
        /// comma-separated midx list such as "101,105,230".
        /// </summary>
        private void UpdateDetail_DelPrintYn(int _iBundle, string _sKey)
        {
            string _sSql = "UPDATE sale_m SET";
            _sSql += " delprint_yn = 1";
            _sSql += " , data_updated = data_updated";
            _sSql += " WHERE";
            _sSql = _sSql + " delprint_bundle = " + _iBundle.ToString();
            _sSql = _sSql + " AND midx IN (" + _sKey + ")";
            // The in-memory rows are updated only if the database changed at least one row.
            if (GVar.Db.ExecuteNonQuerySilent(_sSql) > 0)
            {
                // The DataTable filter uses the same bundle test and IN list as the SQL, so the
                // grid matches the database without a new query.
                DataRow[] dr = m_dtMast.Select(" delprint_bundle = " + _iBundle.ToString() + " AND midx IN (" + _sKey + ")");
                if (dr.Length > 0)
                {
                    for (int i = 0; i < dr.Length; i++)
                    {
                        dr[i]["delprint_yn"] = 1;
                        // AcceptChanges keeps these local edits from counting as pending changes,
                        // so a later RejectChanges cannot undo them.
                        dr[i].AcceptChanges();
                    }
                }
            }
        }
        #endregion

        #region dataView1_GotFocus
        /// <summary>
        /// dataView1_GotFocus
        /// </summary>
        private void dataView1_GotFocus(object sender, RoutedEventArgs e)
        {
            // With exactly one master row, the editor opens as soon as the grid gets focus, so
            // typing a number starts an edit at once.
            if (m_dtMast != null && m_dtMast.Rows.Count == 1 && this.dataView1.ActiveEditor == null)
                this.dataView1.ShowEditor();

            // Each time the grid gets focus, column skipping goes back to needing Enter.
            m_bFirstGridFocus_Mast = false;
        }
        #endregion
        #region dataView1_ShownEditor
        /// <summary>
        /// dataView1_ShownEditor
        /// </summary>
        private void dataView1_ShownEditor(object sender, EditorEventArgs e)
        {
            DataRowView _row = (DataRowView)e.Row;

            // SelectAll is queued on the dispatcher so it runs after the editor has loaded its
            // text. The next keystroke then replaces the whole number.
            this.Dispatcher.BeginInvoke(new Action(() => e.Editor.SelectAll()), new object[] { });
        }
        #endregion

        /// <summary>
        /// btnDeliveryPrint_Click : 피킹목록 출력 버튼 클릭 이벤트
        /// 설명: 데이터 그리드에서 선택된 '배송번호,피킹번호'의 데이터에 대해 '피킹목록'을 출력(배송번호별)
        /// </summary>
        private void btnDeliveryPrint_Click(object sender, RoutedEventArgs e)
        {
            // If the local print server has no queues, a message is shown and nothing is
            // generated.
            PrintServer _printServer = new PrintServer();
            if (_printServer.GetPrintQueues().Count() == 0)
            {
                System.Windows.MessageBox.Show(J3Main.Properties.Resources.Str04062, J3Main.Properties.Resources.Str01055);
                return;
            }
            this.DeliveryPrint_Mast();
        }
        #region DeliveryPrint_Mast
        /// <summary>
        /// DeliveryPrint_Mast
        /// </summary>
        private void DeliveryPrint_Mast()
        {
            // Builds the comma-separated midx list of the selected rows that can be printed, then
            // hands it to DeliveryPrint_Det1.
            string _sKey = string.Empty;

            // A missing table and an empty table give the same message, so both cases ask the user
            // to run a query.
            if (m_dtMast == null)
            {
                System.Windows.MessageBox.Show("피킹목록을 출력할 자료를 조회하여 주십시오.", "확인");
                return;
            }
            if (m_dtMast.Rows.Count == 0)
            {
                System.Windows.MessageBox.Show("피킹목록을 출력할 자료를 조회하여 주십시오." , "확인");
                return;
            }
            if (this.dataGrid1.SelectedItems.Count == 0)
            {
                System.Windows.MessageBox.Show("피킹목록을 출력할 자료를 선택하여 주십시오.", "확인");
                return;
            }
            foreach (DataRowView _row in this.dataGrid1.SelectedItems)
            {
                // Only rows with both a bundle and an order number go into the key. For example,
                // selecting midx 101 (bundle 3, order 1) and 102 (bundle 0) gives "101".
                if (int.Parse(_row.Row["delprint_bundle"].ToString()) != 0 && int.Parse(_row.Row["delprint_order"].ToString()) != 0)
                {
                    if (_sKey == "") _sKey = _row.Row["midx"].ToString();
                    else _sKey = _sKey + "," + _row.Row["midx"].ToString();
                }
            }
            if (_sKey == "")
            {
                System.Windows.MessageBox.Show("선택한 자료 중 피킹목록을 출력할 자료는 없습니다." + "\n\n" + "묶음번호와 피킹번호를 확인하여 주십시오." , "확인");
                return;
            }
            // The signing-in check covers every selected row, including those left out of the key.
            if (IsValidSignupIng_Selection() == false)
            {
                System.Windows.MessageBox.Show("매출처리가 진행중이여서 출력할 수 없습니다." + "\n" + "조회를 다시 해주세요." , "확인");
                return;
            }
            DeliveryPrint_Det1(_sKey);
        }
        #endregion
        #region DeliveryPrint_Det1
        /// <summary>
        /// Produces one picking table per bundle found among the keyed masters, then merges one
        /// report per table into a single preview. Each bundle is marked printed along the way.
        /// </summary>
        private void DeliveryPrint_Det1(string _sKey)
        {
            int _iCount = 0;
            int _iIndex = 0;
            int _k     = 0;
            string _sSql = string.Empty;
            DataTable _dt   = null;
            DataTable _dtDet = null;
            DataTable _dtJego = null;
            DataTable _dtOrder = null;

            // Lists the distinct bundle numbers of the keyed masters in ascending order. The
            // position of each in this list is the index into tab.
            _sSql = "SELECT a.delprint_bundle FROM sale_m AS a";
            _sSql += " WHERE";
            _sSql = _sSql + " a.midx IN (" + _sKey + ")";
            _sSql += " GROUP BY a.delprint_bundle";
            _sSql += " ORDER BY a.delprint_bundle";
            _dt = GVar.Db.GetDataTable(_sSql);
            if (_dt == null) return;
            if (_dt.Rows.Count == 0) return;
            _iCount = _dt.Rows.Count;
            // tab holds one table per bundle. A bundle whose product query comes back empty leaves
            // a null slot, which the print loop skips.
            DataTable[] tab = new DataTable[_iCount];

            ProgressDialog _pd = new ProgressDialog();
            _pd.Show(this.Owner, "피킹목록 자료 생성중..", _iCount);
            _dtDet = null;
            _dtJego = null;
            for (_iIndex = 0; _iIndex < _dt.Rows.Count; _iIndex++)
            {
                DataRow _row = _dt.Rows[_iIndex];
                _sSql = "SELECT";
                // Sums the lines of this bundle's masters into one row per office, product, name,
                // spec, code1 and load place. ordertemp starts empty and qty_jego starts at 0, and
                // both are filled below.
                _sSql += " o.comp_name AS oname, m.delprint_bundle,";
                _sSql += " d.pcode, d.pname, d.pnorm, p.code1 AS pcode1,";
                _sSql += " IFNULL(SUM(d.qty), 0) AS qty, '' AS ordertemp,";
                _sSql += " IFNULL(SUM(d.box_qty), 0) AS box_qty,";
                _sSql += " IFNULL(SUM(d.pce_qty), 0) AS pce_qty,";
                // With the checkbox on, each non-zero part gets its unit word. For example, 2
                // boxes and 0 pieces give "2박스/0". With it off the same lines give "2/0".
                if (chkPrintCharacterYn.IsChecked == true)
                {
                    _sSql += " CONCAT(CASE WHEN IFNULL(SUM(d.box_qty), 0) = 0 THEN IFNULL(SUM(d.box_qty), 0) ELSE CONCAT(IFNULL(SUM(d.box_qty), 0), '박스') END, '/',";
                    _sSql += " CASE WHEN IFNULL(SUM(d.pce_qty), 0) = 0 THEN IFNULL(SUM(d.pce_qty), 0) ELSE CONCAT(IFNULL(SUM(d.pce_qty), 0), '타') END) AS qty_box,";
                }
                else
                     _sSql += " CONCAT(IFNULL(SUM(d.box_qty), 0), '/', IFNULL(SUM(d.pce_qty), 0)) AS qty_box,";
                // box_color and pce_color always carry the unit word when not zero, whatever the
                // checkbox says.
                _sSql += " CASE WHEN IFNULL(SUM(d.box_qty), 0) = 0 THEN IFNULL(SUM(d.box_qty), 0) ELSE CONCAT(IFNULL(SUM(d.box_qty), 0), '박스') END AS box_color, ";
                _sSql += " CASE WHEN IFNULL(SUM(d.pce_qty), 0) = 0 THEN IFNULL(SUM(d.pce_qty), 0) ELSE CONCAT(IFNULL(SUM(d.pce_qty), 0), '타') END AS pce_color,";
                _sSql += " IFNULL(l.loadplace, '') AS loadplace,";
                _sSql += " 0 as qty_jego";
                _sSql += " FROM sale_m AS m";
                _sSql += " INNER JOIN sale_d AS d ON m.midx = d.midx";
                _sSql += " INNER JOIN product_m AS p ON d.pcode = p.code";
                _sSql += " INNER JOIN customers AS c ON m.ccode = c.code";
                _sSql += " INNER JOIN offices AS o ON m.ocode = o.code";
                // Load place comes from scode 1 of the same office. A product with none gets an
                // empty string, which groups and sorts with the other empty ones.
                _sSql += " LEFT JOIN product_loadplace AS l ON m.ocode = l.ocode AND d.pcode = l.pcode AND l.scode = 1";
                // The inner join on package type drops products whose package_code has no match in
                // product_package_type.
                _sSql += " INNER JOIN product_package_type AS pt ON p.package_code = pt.code";
                _sSql += " WHERE";
                _sSql = _sSql + " m.delprint_bundle = " + int.Parse(_row["delprint_bundle"].ToString()).ToString();
                _sSql = _sSql + " AND m.midx IN (" + _sKey + ")";
                _sSql += " AND p.nopicking = 0";
                _sSql += " GROUP BY o.comp_name, m.delprint_bundle, d.pcode, d.pname, d.pnorm, p.code1, IFNULL(l.loadplace,'')";
                // Index 0 sorts by product name, 1 by load place then name, and 2 by package-type
                // sortorder, then load place, then name.
                if (this.cmbOrderBy.SelectedIndex == 0)
                {
                    _sSql += " ORDER BY d.pname";
                }
                else if (this.cmbOrderBy.SelectedIndex == 1)
                {
                    _sSql += " ORDER BY IFNULL(l.loadplace,''), d.pname";
                }
                else
                {
                    _sSql += " ORDER BY pt.sortorder, IFNULL(l.loadplace,''), d.pname";
                }

                _dtDet = GVar.Db.GetDataTable(_sSql);
                // Stock and order numbers are added only when the bundle has at least one product
                // row.
                if (_dtDet != null && _dtDet.Rows.Count > 0)
                {
                    #region 재고수량 쿼리
                    _dtJego = null;
                    // Takes the distinct products and offices of this bundle and joins them to
                    // stock_current for scode 1. The result is stock on hand per product.
                    _sSql = "SELECT s.pcode, s.qty FROM(";
                    _sSql += " SELECT";
                    _sSql += " d.pcode, m.ocode";
                    _sSql += " FROM sale_m AS m";
                    _sSql += " INNER JOIN sale_d AS d ON m.midx = d.midx";
                    _sSql += " INNER JOIN product_m AS p ON d.pcode = p.code";
                    _sSql += " INNER JOIN customers AS c ON m.ccode = c.code";
                    _sSql += " INNER JOIN offices AS o ON m.ocode = o.code";
                    _sSql += " LEFT JOIN product_loadplace AS l ON m.ocode = l.ocode AND d.pcode = l.pcode AND d.scode = 1";
                    _sSql += " WHERE";
                    _sSql = _sSql + " m.delprint_bundle = " + int.Parse(_row["delprint_bundle"].ToString()).ToString();
                    _sSql = _sSql + " AND m.midx IN (" + _sKey + ")";
                    _sSql += " AND p.nopicking = 0";
                    _sSql += " GROUP BY d.pcode, m.ocode) AS a";
                    _sSql += " INNER JOIN stock_current AS s ON s.pcode = a.pcode AND s.ocode = a.ocode AND s.scode = 1";
                    _sSql += " ORDER BY s.pcode";
                    _dtJego = GVar.Db.GetDataTable(_sSql);

                    if (_dtJego != null && _dtJego.Rows.Count > 0)
                    {
                        foreach (DataRow _row2 in _dtJego.Rows)
                        {
                            // Each stock row is copied into every product row with the same pcode.
                            // Products with no stock row keep 0.
                            for (_k = 0; _k < _dtDet.Rows.Count; _k++)
                            {
                                if (_dtDet.Rows[_k]["pcode"].ToString() == _row2["pcode"].ToString())
                                {
                                    _dtDet.Rows[_k]["qty_jego"] = _row2["qty"];
                                }
                            }
                        }
                        // The filled values are accepted so the copy made below holds them as
                        // current values.
                        _dtDet.AcceptChanges();
                        _dtJego.Dispose();
                    }
                    #endregion

                    #region 정렬순번 쿼리
                    // For each product and order number in the bundle, cnt is the summed quantity
                    // of that product on masters with that order number.
                    _sSql = "SELECT";
                    _sSql += " d.pcode, m.delprint_order, c1.cnt";
                    _sSql += " FROM sale_m AS m";
                    _sSql += " INNER JOIN sale_d AS d ON m.midx = d.midx";
                    _sSql += " INNER JOIN product_m AS p ON d.pcode = p.code";
                    _sSql += " INNER JOIN customers AS c ON m.ccode = c.code";
                    _sSql += " INNER JOIN";
                    _sSql += " (SELECT m.delprint_order, d.pcode, SUM(d.qty) AS cnt";
                    _sSql += " FROM sale_m AS m";
                    _sSql += " INNER JOIN sale_d AS d ON m.midx = d.midx";
                    _sSql += " INNER JOIN product_m AS p ON d.pcode = p.code";
                    _sSql += " INNER JOIN customers AS c ON m.ccode = c.code";
                    _sSql += " WHERE m.delprint_bundle = " + int.Parse(_row["delprint_bundle"].ToString()).ToString();
                    _sSql += " AND m.midx IN (" + _sKey + ")";
                    _sSql += " AND p.nopicking = 0";
                    _sSql += " GROUP BY m.delprint_order, d.pcode) AS c1 ON c1.delprint_order = m.delprint_order AND c1.pcode = d.pcode";
                    _sSql += " WHERE";
                    _sSql = _sSql + " m.delprint_bundle = " + int.Parse(_row["delprint_bundle"].ToString()).ToString();
                    _sSql = _sSql + " AND m.midx IN (" + _sKey + ")";
                    _sSql += " AND p.nopicking = 0";
                    _sSql += " GROUP BY d.pcode, m.delprint_order, c1.cnt";
                    _sSql += " ORDER BY d.pcode, m.delprint_order, c1.cnt";

                    _dtOrder = GVar.Db.GetDataTable(_sSql);
                    if (_dtOrder != null && _dtOrder.Rows.Count > 0)
                    {
                        foreach (DataRow _row2 in _dtOrder.Rows)
                        {                            
                            // The pcode is compared as a number in the DataTable filter. Only a
                            // unique match is filled, so a product that appears on several
                            // load-place rows gets no order text.
                            DataRow[] _dr = _dtDet.Select(" pcode = " + _row2["pcode"].ToString());
                            if (_dr.Length == 1)
                            {
                                if (_dr[0]["ordertemp"].ToString() == "")
                                {
                                    // The pairs are joined as "order-cnt" in pcode then order
                                    // sequence. For example, a product with 3 units on order 2 and
                                    // 1 unit on order 5 gets "2-3,5-1".
                                    _dr[0]["ordertemp"] = _row2["delprint_order"].ToString() + "-" + _row2["cnt"].ToString();
                                }
                                else
                                {
                                    _dr[0]["ordertemp"] = _dr[0]["ordertemp"].ToString() + "," + _row2["delprint_order"].ToString() + "-" + _row2["cnt"].ToString();
                                }
                                _dr[0].AcceptChanges();
                            }
                        }                        
                        // The bundle's keyed masters are marked printed only when the order query
                        // returned rows, which happens before the preview is shown.
                        this.UpdateDetail_DelPrintYn(int.Parse(_row["delprint_bundle"].ToString()), _sKey);
                    }
                    #endregion
                    // A copy is stored so the table can be disposed on its own after its report is
                    // built.
                    tab[_iIndex] = _dtDet.Copy();
                }
                _pd.Increase();
            }
            _pd.Close();

            //Print
            DevExpress.XtraReports.UI.XtraReport rep = new DevExpress.XtraReports.UI.XtraReport();
            // One report per bundle is created and its pages are appended to rep, so the preview
            // shows all bundles as one document.
            DevExpress.XtraReports.UI.XtraReport[] _report = new DevExpress.XtraReports.UI.XtraReport[_iCount];
            
            _pd = new ProgressDialog();
            _pd.Show(this.Owner, "피킹 목록 출력중..", _iCount);
            string _sFontSize = "";
            // The font size is read once from the master grid's row style and passed to every
            // bundle's report.
            _sFontSize = GetFontSize();
            for (_iIndex = 0; _iIndex < _iCount; _iIndex++)
            {
                if (tab[_iIndex] == null)
                {
                    _pd.Increase();
                    continue;
                }
                // The report gets the bundle's table, the full midx key and the font size. Its
                // table is disposed as soon as the pages are built.
                _report[_iIndex] = new MelsaviaListReport(tab[_iIndex], _sKey, _sFontSize);
                _report[_iIndex].PrintingSystem.ContinuousPageNumbering = true;
                _report[_iIndex].PaperKind = System.Drawing.Printing.PaperKind.A4;
                _report[_iIndex].CreateDocument();
                rep.Pages.AddRange(_report[_iIndex].Pages);
                tab[_iIndex].Dispose();
                _pd.Increase();
            }
            _pd.Close();
            // After the merge, page numbering is switched off on the combined report. Each part
            // had it switched on before CreateDocument.
            rep.PrintingSystem.ContinuousPageNumbering = false;
            DevExpress.Xpf.Printing.DocumentPreviewWindow wnd = new DevExpress.Xpf.Printing.DocumentPreviewWindow();
            MjXtraReportPreviewModel model = new MjXtraReportPreviewModel(rep , wnd);
            // Open, save, document map and send are hidden in the preview, and it opens maximized
            // as a modal dialog.
            model.IsOpenButtonVisible = false;
            model.IsSaveButtonVisible = false;
            model.IsDocumentMapVisible = false;
            model.IsSendVisible = false;
            wnd.Model = model;
            wnd.WindowState = WindowState.Maximized;
            wnd.ShowDialog();
        }
        #endregion

        #region GetFontSize
        /// <summary>
        /// GetFontSize : 선택된 자료에 대한 프린트시 프린트 글자 크기 결정 함수
        /// </summary>
        /// <returns>사이즈</returns>
        private string GetFontSize()
        {
            // "8.25" is returned unless the grid row style sets FontSize. When several setters
            // match, the last one wins.
            string _size = "8.25";
            try
            {
                Style style1 = dataView1.RowStyle;
                if (style1.Setters.Count > 0)
                {
                    for (int i = 0; i < style1.Setters.Count; i++)
                    {
                        // A setter that is not a Setter, or a null RowStyle, throws here. The
                        // catch then returns the default size.
                        if ((style1.Setters[i] as Setter).Property.Name == "FontSize")
                        {
                            _size = (style1.Setters[i] as Setter).Value.ToString();
                        }
                    }
                }
            }
            catch (Exception)
            {
                return _size;
            }
            return _size;
        }
        #endregion

        /// <summary>
        /// btnPublish_Click : 거래명세표 버튼
        /// 설명: 거래명세표 출력
        /// </summary>
        private void btnPublish_Click(object sender, RoutedEventArgs e)
        {
            // Marks the selected masters as invoiced, then opens the receipt screen for the
            // selected rows that have both a bundle and an order number.
            string _sKey = string.Empty;
            if (m_dtMast == null)
            {
                System.Windows.MessageBox.Show("거래명세표를 출력할 자료를 조회하여 주십시오.", "확인");
                return;
            }
            if (m_dtMast.Rows.Count == 0)
            {
                System.Windows.MessageBox.Show("거래명세표를 출력할 자료를 조회하여 주십시오." , "확인");
                return;
            }
            if (this.dataGrid1.SelectedItems.Count == 0)
            {
                System.Windows.MessageBox.Show("거래명세표를 출력할 자료를 선택하여 주십시오." , "확인");
                return;
            }
            // Stops the whole action if any selected master is now being signed up for sale
            // processing.
            if (IsValidSignupIng_Selection() == false)
            {
                System.Windows.MessageBox.Show("매출처리가 진행중이여서 거래명세서를 출력할 수 없습니다." + "\n" + "조회를 다시 해주세요.", "확인");
                return;
            }
            Publish();

            // The key holds only rows with both numbers set. If none qualify, invoices are still
            // marked but no receipt screen opens.
            foreach (DataRowView _row in this.dataGrid1.SelectedItems)
            {
                if (int.Parse(_row.Row["delprint_bundle"].ToString()) != 0 && int.Parse(_row.Row["delprint_order"].ToString()) != 0)
                {
                    if (_sKey == "") _sKey = _row.Row["midx"].ToString();
                    else _sKey = _sKey + "," + _row.Row["midx"].ToString();
                }
            }
            // An open receipt screen for sales is closed and a new one is created with the key
            // list. The same midx list then replaces any list it showed before.
            if (_sKey != "")
            {
                //수정하려는 ReceiptManageUC가 이미 로드되어 있는 경우 닫아줌
                string _MdiChildTagName = "ReceiptManageUC_" + BizMode.SALE.ToString();
                MdiChildCommon _Panel = ((MainWindow)App.Current.MainWindow).GetPanelByTagName(_MdiChildTagName, true);
                if (_Panel != null)
                {
                    _Panel.Close();
                    ReceiptManageUC _newChild = new ReceiptManageUC(BizMode.SALE, "", "", "", -1, true, false, true, "", _sKey, false, false);
                    ((MainWindow)App.Current.MainWindow).MdiChildShow(_newChild);
                }
                else
                {
                    ReceiptManageUC _newChild = new ReceiptManageUC(BizMode.SALE, "", "", "", -1, true, false, true, "", _sKey, false, false);
                    ((MainWindow)App.Current.MainWindow).MdiChildShow(_newChild);
                }
            }
        }
        #region Publish
        private void Publish()
        {
            // Users without the past-day right are blocked if any selected master falls in the
            // past-day range. One such row stops the whole batch before anything is written.
            if (!GVar.Auth.GetValue("ReceiptManageUC_PastDay_SALE", AuthorityType.VIEW_OR_USE, false))
            {
                foreach (DataRowView _row in this.dataGrid1.SelectedItems)
                {
                    if (GMod.GetPastDayYN((DateTime)_row.Row["dealdate"]))
                    {
                        MsgBox.ShowInformation(Properties.Resources.Str05321, "");
                        return;
                    }
                }
            }
            this.ReceiptPublish();
        }
        #endregion

        #region ReceiptPublish
        private void ReceiptPublish()
        {
            // Sets receipt_yn, the receipt date and the publisher on each selected master that is
            // not yet invoiced. Masters already invoiced are only counted in the progress.
            this.Cursor      = System.Windows.Input.Cursors.Wait;
            string _sSql    = string.Empty;

            ProgressDialog _pd = new ProgressDialog();
            _pd.Show(this.Owner, Properties.Resources.Str05337, this.dataGrid1.SelectedItems.Count);

            foreach (DataRowView _row in this.dataGrid1.SelectedItems)
            {
                if ((bool)_row.Row["receipt_yn"] == false)
                {
                    //거래명세표 업데이트
                    _sSql = string.Format("UPDATE {0} SET receipt_yn = 1, receipt_date = NOW(), receipt_publisher = {2} WHERE midx = {1}",
                                            "sale_m", GMod.ConvertToInt(_row.Row["midx"].ToString()), GVar.LoginUser.UserCode);

                    // A result of zero or less stops at the first failure. Masters updated before
                    // it stay invoiced, and the cursor and progress are restored on this path too.
                    if (GVar.Db.ExecuteNonQuery(_sSql) <= 0) //실패
                    {
                        MsgBox.ShowError(Properties.Resources.Str05338, "");

                        _pd.Close();
                        this.Cursor = System.Windows.Input.Cursors.Arrow;
                        return;
                    }
                    
                    // The row is updated and accepted locally, so the grid shows it as invoiced
                    // without a new query.
                    _row.Row["receipt_yn"] = 1;                    

                    _row.Row.AcceptChanges();
                }
                _pd.Increase();
            }
            _pd.Close();
            this.Cursor = System.Windows.Input.Cursors.Arrow;            
        }
        #endregion

        /// <summary>
        /// dataGrid1_SelectionChanged
        /// </summary>
        private void dataGrid1_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
            // Recomputes the amount total of the selected rows whenever the selection changes.
            this.Cursor = System.Windows.Input.Cursors.Wait;
            this.SetSumTotal();
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        private void dataview1_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            // Only a left double-click opens the sale for editing.
            if (e.ChangedButton != MouseButton.Left)
                return;

            this.DataEdit();
        }
        #region GetFocusedRowView
        private DataRowView GetFocusedRowView()
        {
            // int.MinValue is the grid's handle for no focused row, so null is returned.
            int _iHandle = this.dataGrid1.View.FocusedRowHandle;

            if (_iHandle == int.MinValue)
            {
                return null;
            }
            // A focused group row is mapped to a data row under it, so a master row is always
            // opened.
            if (this.dataGrid1.IsGroupRowHandle(_iHandle))
            {
                _iHandle = this.dataGrid1.GetDataRowHandleByGroupRowHandle(_iHandle);
            }
            return this.dataGrid1.GetRow(_iHandle) as DataRowView;
        }
        #endregion
        #region DataEdit
        private void DataEdit()
        {
            DataRowView _rowv = this.GetFocusedRowView();
            if (_rowv == null)
            {
                return;
            }
            // The cast needs midx to be an int column. The sale screen is opened for this master.
            int _midx = (int)_rowv["midx"];

            SaleSaveUC _newChild = new SaleSaveUC(BizMode.SALE, _midx);
            // MdiChildShow can return a screen that is already open instead of the new one. That
            // screen is then reloaded to this midx so it does not keep showing older data.
            SaleSaveUC _child = ((MainWindow)App.Current.MainWindow).MdiChildShow(_newChild) as SaleSaveUC; //자신을 포함

            if (_child == null) return;

            if (_child != _newChild)
            {
                _child.RefreshDataTable(_midx, -1);
            }
        }
        #endregion

        private void cmbOfficeCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // No removed item means this is the first fill, not a user change, so nothing is
            // reset.
            if (e.RemovedItems.Count == 0) return;

            int _iOcode = int.Parse(this.cmbOfficeCategory.SelectedValue.ToString());
            // Customer codes are scoped to an office, so the chosen customer is cleared and the
            // finder is rebuilt for the new office before the query reruns.
            this.fbCustomers.SetTextCode("", "");

            CustomersFindWindow.Params cfwp = new CustomersFindWindow.Params("");
            cfwp.Ocode = _iOcode;
            cfwp.BizMode = BizMode.SALE;
            cfwp.IsAllowMultiSelect = true;

            fbCustomers.Parms = cfwp;

            ControlsUtil.PerformClick(this.btnQuery);
        }

        private void fbCustomers_AfterFind(object sender, bool succ)
        {
            // Both finders rerun the master query after a search, whether or not it succeeded.
            ControlsUtil.PerformClick(this.btnQuery);
        }

        private void fbEmployees_AfterFind(object sender, bool succ)
        {
            ControlsUtil.PerformClick(this.btnQuery);
        }

        private void ButtonEditSettings_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            // The work is queued on the dispatcher so the grid finishes handling the button click
            // before the focused row is read.
            this.Dispatcher.BeginInvoke(new Action(this.CellButtonClick), new object[0]);
        }

        #region CellButtonClick
        /// <summary>
        /// CellButtonClick
        /// </summary>
        private void CellButtonClick()
        {
            int _iIndex = 0;
            // A negative handle, whether group or invalid, means there is no data row to number.
            if (this.dataGrid1.View.FocusedRowHandle < 0) return;
            DataRow _row = (this.dataGrid1.GetRow(this.dataGrid1.View.FocusedRowHandle) as DataRowView).Row;
            // Only rows with bundle 0 get a new number. Rows already bundled are left alone
            // without a prompt.
            if (double.Parse(_row["delprint_bundle"].ToString()) != 0) return;

            if (MessageBox.Show("묶음순번을 생성하시겠습니까?", "묶음순번갱신", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No) return;

            // The new number is one more than the largest bundle in all of sale_m. For example, a
            // maximum of 41 gives 42, and an empty table gives 1.
            _iIndex = this.GetMaxBundel();
            //update
            if (this.UpdateDetail_Delprint_Bundle(_iIndex, _row) == false)
            {
                //FloatingMessage 표시 : 정렬순번 변경시 오류가 발생하였습니다.
                FloatMsg.Show(String.Format("정렬순번 변경시 오류가 발생하였습니다."), this, false, 1000);
            }
            else
            {
                // The grid row is updated and accepted only after the database write succeeds.
                _row["delprint_bundle"] = _iIndex;
                _row.AcceptChanges();
            }
            this.dataGrid1.View.Focus();
        }
        #endregion
        #region GetMaxBundel
        /// <summary>
        /// GetMaxBundel
        /// </summary>
        private int GetMaxBundel()
        {
            string _sSql = string.Empty;
            _sSql = "";
            // IFNULL turns the MAX of an empty table into 0, so the first bundle ever issued is 1.
            // The maximum covers every office and date.
            _sSql = "SELECT IFNULL(MAX(a.delprint_bundle),0) +1 AS delbundle";
            _sSql += " FROM sale_m AS a";
            return GMod.ConvertToInt(GVar.Db.ExecuteScalar(_sSql, false));
        }
        #endregion

        #region btnbundle_Click
        /// <summary>
        /// btnbundle_Click
        /// </summary>
        private void btnbundle_Click(object sender, RoutedEventArgs e)
        {
            // Gives every selected row without a bundle the same new bundle number, so they are
            // picked together.
            double _Index = 0;
            int _iIndex = 0;
            if (m_dtMast == null)
            {
                System.Windows.MessageBox.Show("피킹묶음번호를 생성할 자료를 조회하여 주십시오." , "확인");
                return;
            }
            if (m_dtMast.Rows.Count == 0)
            {
                System.Windows.MessageBox.Show("피킹묶음번호를 생성할 자료를 조회하여 주십시오." , "확인");
                return;
            }
            if (this.dataGrid1.SelectedItems.Count == 0)
            {
                System.Windows.MessageBox.Show("피킹묶음번호를 생성할 자료를 선택하여 주십시오.", "확인");
                return;
            }
            if (IsValidSignupIng_Selection() == false)
            {
                System.Windows.MessageBox.Show("매출처리가 진행중이여서 수정할 수 없습니다." + "\n" + "조회를 다시 해주세요.", "확인");
                return;
            }
            foreach (DataRowView _row2 in this.dataGrid1.SelectedItems)
            {
                // First counts the selected rows that still have bundle 0. That count sets the
                // progress range.
                if (double.Parse(_row2.Row["delprint_bundle"].ToString()) == 0) _Index++;
            }
            if (_Index == 0)
            {
                System.Windows.MessageBox.Show("선택한 자료 중 피킹묶음번호가 생성 안 된 자료가 없습니다.", "확인");
                return;
            }
            if (MessageBox.Show("일괄로 묶음순번을 생성하시겠습니까?", "묶음순번갱신", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No) return;
            // One number is fetched for the whole batch. For example, 5 selected rows with 3
            // unbundled and a maximum of 41 give those 3 rows bundle 42.
            _iIndex = this.GetMaxBundel();
            ProgressDialog _pd = new ProgressDialog();
            _pd.Show(this.Owner, "묶음순번생성중..", _Index);
            foreach (DataRowView _row2 in this.dataGrid1.SelectedItems)
            {
                DataRow _row = _row2.Row;
                //묶음순번
                _Index = double.Parse(_row["delprint_bundle"].ToString());
                if (_Index == 0)
                {
                    _pd.Increase();
                    //update
                    if (this.UpdateDetail_Delprint_Bundle(_iIndex, _row) == true)
                    {
                        _row["delprint_bundle"] = _iIndex;
                        _row.AcceptChanges();
                    }
                }
            }
            _pd.Close();
        }
        #endregion

        #region chkNoVisitTakeYn_Click
        private void chkNoVisitTakeYn_Click(object sender, RoutedEventArgs e)
        {
            // Saves the new state and reruns the query, because the checkbox changes which masters
            // are listed.
            m_cfgForm.SetValue("chkNoVisitTakeYn", this.chkNoVisitTakeYn.IsChecked.ToString());
            ControlsUtil.PerformClick(this.btnQuery);
        }
        #endregion
        
        #region chkPrintCharacterYn_Click
        private void chkPrintCharacterYn_Click(object sender, RoutedEventArgs e)
        {
            // Only saves the state. It affects the quantity text of the next picking print and not
            // the current grid.
            m_cfgForm.SetValue("chkPrintCharacterYn", this.chkPrintCharacterYn.IsChecked.ToString());
        }
        #endregion

        #region cmbOrderBy_SelectionChanged
        /// <summary>
        /// cmbOrderBy_SelectionChanged
        /// </summary>
        private void cmbOrderBy_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Setting the index during Window_Loaded replaces nothing, so the value just loaded is
            // not saved again.
            if (e.RemovedItems.Count == 0)
                return;

            m_cfgForm.SetValue("피킹목록정렬", this.cmbOrderBy.SelectedIndex.ToString());
        }
        #endregion

        #region SetSumTotal
        private void SetSumTotal()
        {
            // Sums sumtot over the selected rows and skips rows whose value is DBNull, which gives
            // an empty string.
            double _sumtot = 0;

            foreach (DataRowView _row in this.dataGrid1.SelectedItems)
            {
                if (_row.Row["sumtot"].ToString() != "") _sumtot += Double.Parse(_row.Row["sumtot"].ToString());
            }
            // Shown with thousands separators and up to four decimals. For example, 1234567.5
            // shows as "1,234,567.5".
            this.labTotal.Content = string.Format("{0:#,##0.####}", _sumtot);
        }
        #endregion

        #region btnExcel_Click
        /// <summary>
        /// btnExcel_Click : 엑셀버튼
        /// </summary>
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            WaitDialog _waitDialog = new WaitDialog(App.Current.MainWindow, "엑셀자료생성중...");
            // The wait dialog covers only the query. The export runs after it closes, and only
            // when rows came back.
            bool res = RefreshExportDate();
            _waitDialog.Close();
            if (res == true)
            {
                GMod.ExportToExcel(dataGrid3, false, "", false, false, false, true, false, false, "", "", false, null, false);
            }
            else
            {
                System.Windows.MessageBox.Show("엑셀내보내기 할 자료가 없습니다." , "확인");
                return;
            }
        }
        #endregion

        #region RefreshExportDate
        /// <summary>
        /// RefreshExportDate
        /// </summary>
        private bool RefreshExportDate()
        {
            // One row per sale line with consignee, freight, stock and load-place data, under the
            // same filters as the master query. It has no signup_ing condition.
            DataTable _dt = null;
            StringBuilder _sb = new StringBuilder();
            _sb.Append("SELECT d.pname, d.pnorm, d.box_qty, d.pce_qty, d.qty, d.price, d.tot_amt");
            _sb.Append(", m.dealdate, p.box_bcode1, p.pce_bcode1, d.consignee_name, d.consignee_zipcode");
            _sb.Append(", d.consignee_addr_m, d.consignee_addr_d, d.consignee_telno, d.consignee_hpno");
            _sb.Append(", d.freight_term, d.tracking_number, IFNULL(pl.loadplace, '') AS loadplace, IFNULL(sc.qty,0) AS jegoqty");
            // freight_term 1 and 2 get fixed labels and any other value gives an empty string.
            _sb.Append(", CASE d.freight_term WHEN 1 THEN '선불' WHEN 2 THEN '착불' ELSE '' END AS freight_name");
            // dealnum here is the orderNo from the left-joined gs table, or an empty string. The
            // master's own deal number is kept as m_dealnum.
            _sb.Append(", m.delprint_bundle, m.delprint_order, c.comp_alias, m.dealnum AS m_dealnum, p.code1 as pcode1, IFNULL(gs.orderNo, '') AS dealnum");
            _sb.Append(" FROM ");
            _sb.AppendFormat(" {0} AS m", "sale_m");
            _sb.AppendFormat(" INNER JOIN {0} AS d ON m.midx = d.midx", "sale_d");
            _sb.Append(" INNER JOIN customers AS c ON m.ccode = c.code");
            _sb.Append(" INNER JOIN product_m AS p ON d.pcode = p.code");
            _sb.Append(" LEFT JOIN godo5_sale_m AS gs ON gs.midx = m.midx");

            if (this.chkNoVisitTakeYn.IsChecked == true)
            {
                _sb.Append(" INNER JOIN (SELECT a.midx, a.dest_midx, b.visit_take FROM sale_ord_sd AS a");
                _sb.Append(" INNER JOIN sale_ord_s AS b ON a.midx = b.midx");
                _sb.Append(" WHERE");
                _sb.Append(" a.dest_midx > 0");
                _sb.Append(" AND b.visit_take = 0");
                _sb.Append(" GROUP BY a.midx, a.dest_midx, b.visit_take) AS shop on m.midx = shop.dest_midx");
            }

            // Stock and load place are matched on the line's own scode, while the picking print
            // uses scode 1.
            _sb.Append(" LEFT JOIN stock_current AS sc ON(d.pcode = sc.pcode AND m.ocode = sc.ocode AND d.scode = sc.scode)");
            _sb.Append(" LEFT JOIN product_loadplace AS pl ON(d.pcode = pl.pcode AND m.ocode = pl.ocode AND d.scode = pl.scode)");

            _sb.AppendFormat(" WHERE m.dealdate BETWEEN '{0}' AND '{1}'", this.termDate.Text1, this.termDate.Text2);
            _sb.AppendFormat(" AND m.ocode = {0}", this.cmbOfficeCategory.SelectedValue);

            if (fbCustomers.ResultMutiCode == "" || fbCustomers.ResultMutiCode == null)
            {
                if (!this.fbCustomers.Code.Equals(string.Empty) && this.fbCustomers.Code != null)
                {
                    _sb.AppendFormat(" AND m.ccode = {0}", this.fbCustomers.Code);
                }
            }
            else
            {
                _sb.AppendFormat(" AND m.ccode {0}", this.fbCustomers.ResultMutiCode);
            }

            if (!this.fbEmployees.Code.Equals(string.Empty) && this.fbEmployees.Code != null)
            {
                _sb.AppendFormat(" AND c.charge_code = {0}", this.fbEmployees.Code);
            }

            _sb.Append(" AND (m.remarks = '쇼핑몰 주문자료' or m.remarks = '고도몰5 주문자료' OR m.remarks = '[택배] 고도몰5 주문자료')");
            _sb.Append(" AND p.nopicking = 0");

            if (txtFind.Text != string.Empty && m_FindSetupWindow.SelCount() > 0)
            {
                _sb.Append(" AND (" + m_FindSetupWindow.GetSQL(txtFind.Text) + ")");
            }

            // Rows are ordered by deal number, then product name.
            _sb.Append(" ORDER BY m.dealnum, d.pname");

            string _sSql = _sb.ToString();
            _dt = GVar.Db.GetDataTable(_sSql);
            // The grid is rebound even when the result is empty, so the export grid always shows
            // the latest query.
            this.dataGrid3.ItemsSource = _dt;

            if (_dt != null && _dt.Rows.Count > 0)
                return true;
            else
                return false;
        }
        #endregion

        #region IsValidSignupIng_Selection
        /// <summary>
        /// Joins the midx of every selected row into a comma-separated list and asks SaleMstTable
        /// whether it can still be changed. Callers check for an empty selection first.
        /// </summary>
        private bool IsValidSignupIng_Selection()
        {
            string _sMidx = string.Empty;

            for (int i = 0; i < this.dataGrid1.SelectedItems.Count; i++)
            {
                DataRowView _row = this.dataGrid1.SelectedItems[i] as DataRowView;

                if (_sMidx == string.Empty)
                    _sMidx += _row.Row["midx"].ToString();
                else
                    _sMidx += "," + _row.Row["midx"].ToString();
            }
            return m_saleMstDbObject.IsValidChanged_SignupIng(_sMidx);
        }
        #endregion

        #region txtFind_KeyDown
        /// <summary>
        /// txtFind_KeyDown
        /// </summary>
        private void txtFind_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the search box runs the query.
            if (e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(this.btnQuery);
                e.Handled = true;

                // With no rows found, focus returns to the search box so the user can change the
                // text right away.
                if (m_dtMast.Rows.Count == 0)
                    this.txtFind.Focus();
            }
        }
        #endregion

        #region txtFind PreviewMouseLeftButtonDown
        /// <summary>
        /// txtFind_GotFocus : 텍스트 박스 전체 선택
        /// </summary>        
        private void txtFind_GotFocus(object sender, RoutedEventArgs e)
        {
            // Selecting all on focus lets a new search term replace the old one.
            this.txtFind.SelectAll();
        }

        private void txtFind_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb != null)
            {
                // The first click on an unfocused box is swallowed and focus is set in code.
                // Otherwise the click would place the caret and undo the select-all from
                // txtFind_GotFocus.
                if (!tb.IsKeyboardFocusWithin)
                {
                    e.Handled = true;
                    this.txtFind.Focus();
                }
            }
        }
        #endregion

        private void btnFindSetup_Click(object sender, RoutedEventArgs e)
        {
            // The search-field dialog opens centered on its button.
            this.m_FindSetupWindow.ShowDialog(this.btnFindSetup, HorizontalAlignment.Center);
        }
               
        private void btnPackageTypeSort_Click(object sender, RoutedEventArgs e)
        {
            ProductPackageTypeSortWindow _window = new ProductPackageTypeSortWindow();

            // The owner is the window hosting this control, so the dialog stays modal over it.
            _window.Owner = Window.GetWindow(this);
            _window.ShowDialog();
        }

        #region 선택상품 일괄 엑셀 출력 2
        private void btnExcel_Ver2_Click(object sender, RoutedEventArgs e)
        {
            // Like btnExcel_Click, but it exports per-product totals into dataGrid4.
            WaitDialog _waitDialog = new WaitDialog(App.Current.MainWindow, "엑셀자료생성중...");
            bool res = RefreshExportDate_Ver2();
            _waitDialog.Close();

            if (res == true)
            {
                GMod.ExportToExcel(dataGrid4, false, "", false, false, false, true, false, false, "", "", false, null, false);
            }
            else
            {
                System.Windows.MessageBox.Show("엑셀내보내기 할 자료가 없습니다.", "확인");
                return;
            }
        }

        #region RefreshExportDate_Ver2
        /// <summary>
        /// RefreshExportDate_Ver2
        /// </summary>
        private bool RefreshExportDate_Ver2()
        {
            // Builds one WHERE clause, _sQry, and appends it to all three queries so they cover
            // the same masters. It refers to the m, c and p aliases, so each query joins customers
            // and product_m.
            string _sSql = string.Empty;
            string _sQry = string.Empty;
            int k = 0;
            DataTable _dt = null;
            DataTable _dtJego = null;
            DataTable _dtOrder = null;

            _sQry = string.Format(" WHERE m.dealdate BETWEEN '{0}' AND '{1}'", this.termDate.Text1, this.termDate.Text2);
            _sQry += string.Format(" AND m.ocode = {0}", this.cmbOfficeCategory.SelectedValue);

            if (fbCustomers.ResultMutiCode == "" || fbCustomers.ResultMutiCode == null)
            {
                if (!this.fbCustomers.Code.Equals(string.Empty) && this.fbCustomers.Code != null)
                {
                    _sQry += string.Format(" AND m.ccode = {0}", this.fbCustomers.Code);
                }
            }
            else
            {
                _sQry += string.Format(" AND m.ccode {0}", this.fbCustomers.ResultMutiCode);
            }

            if (!this.fbEmployees.Code.Equals(string.Empty) && this.fbEmployees.Code != null)
            {
                _sQry += string.Format(" AND c.charge_code = {0}", this.fbEmployees.Code);
            }

            _sQry += " AND (m.remarks = '쇼핑몰 주문자료' or m.remarks = '고도몰5 주문자료' OR m.remarks = '[택배] 고도몰5 주문자료')";
            _sQry += " AND p.nopicking = 0";
            // Unlike the picking print, this is not limited to selected rows. It takes every
            // filtered master that has both a bundle and an order number.
            _sQry += " AND m.delprint_bundle <> 0 AND m.delprint_order <> 0";

            if (txtFind.Text != string.Empty && m_FindSetupWindow.SelCount() > 0)
            {
                _sQry += " AND (" + m_FindSetupWindow.GetSQL(txtFind.Text) + ")";
            }

            // Rows are summed per office, product and load place across all bundles, with
            // quantities, the unit-word text in qty_temp and placeholders for stock and order
            // text.
            _sSql = "SELECT";
            _sSql += " o.comp_name AS oname, m.delprint_bundle,";
            _sSql += " d.pcode, d.pname, d.pnorm, p.code1 AS pcode1,";
            _sSql += " IFNULL(SUM(d.qty), 0) AS qty, '' AS ordertemp,";
            _sSql += " IFNULL(SUM(d.box_qty), 0) AS box_qty,";
            _sSql += " IFNULL(SUM(d.pce_qty), 0) AS pce_qty,";
            _sSql += " CONCAT(CASE WHEN IFNULL(SUM(d.box_qty), 0) = 0 THEN IFNULL(SUM(d.box_qty), 0) ELSE CONCAT(IFNULL(SUM(d.box_qty), 0), '박스') END, '/',";
            _sSql += " CASE WHEN IFNULL(SUM(d.pce_qty), 0) = 0 THEN IFNULL(SUM(d.pce_qty), 0) ELSE CONCAT(IFNULL(SUM(d.pce_qty), 0), '타') END) AS qty_temp,";
            _sSql += " IFNULL(l.loadplace, '') AS loadplace,";
            _sSql += " 0 as qty_jego";

            _sSql += " FROM ";
            _sSql += string.Format(" {0} AS m", "sale_m");
            _sSql += string.Format(" INNER JOIN {0} AS d ON m.midx = d.midx", "sale_d");
            _sSql += " INNER JOIN product_m AS p ON d.pcode = p.code";
            _sSql += " INNER JOIN customers AS c ON m.ccode = c.code";
            _sSql += " INNER JOIN offices AS o ON m.ocode = o.code";

            // The visit_take filter is repeated in each of the three queries so stock and order
            // numbers come from the same masters as the product rows.
            if (this.chkNoVisitTakeYn.IsChecked == true)
            {
                _sSql += " INNER JOIN (SELECT a.midx, a.dest_midx, b.visit_take FROM sale_ord_sd AS a";
                _sSql += " INNER JOIN sale_ord_s AS b ON a.midx = b.midx";
                _sSql += " WHERE";
                _sSql += " a.dest_midx > 0";
                _sSql += " AND b.visit_take = 0";
                _sSql += " GROUP BY a.midx, a.dest_midx, b.visit_take) AS shop on m.midx = shop.dest_midx";
            }

            _sSql += " LEFT JOIN product_loadplace AS l ON m.ocode = l.ocode AND d.pcode = l.pcode AND l.scode = 1";
            _sSql += " INNER JOIN product_package_type AS pt ON p.package_code = pt.code";
            _sSql += _sQry;
            _sSql += " GROUP BY o.comp_name, d.pcode, d.pname, d.pnorm, p.code1, IFNULL(l.loadplace, '')";

            // Uses the same three sort choices as the picking print.
            if (this.cmbOrderBy.SelectedIndex == 0)
            {
                _sSql += " ORDER BY d.pname";
            }
            else if (this.cmbOrderBy.SelectedIndex == 1)
            {
                _sSql += " ORDER BY IFNULL(l.loadplace,''), d.pname";
            }
            else
            {
                _sSql += " ORDER BY pt.sortorder, IFNULL(l.loadplace,''), d.pname";
            }

            _dt = GVar.Db.GetDataTable(_sSql);
            // A failed or empty main query returns false, and dataGrid4 keeps its previous rows.
            if (_dt == null) return false;
            if (_dt.Rows.Count == 0) return false;

            #region 재고수량 쿼리
            _dtJego = null;
            // Stock on hand for scode 1 of each product and office in the filtered lines.
            _sSql = "SELECT s.pcode, s.qty";
            _sSql += " FROM(";
            _sSql += " SELECT d.pcode, m.ocode";
            _sSql += " FROM sale_m AS m";
            _sSql += " INNER JOIN sale_d AS d ON m.midx = d.midx";
            _sSql += " INNER JOIN product_m AS p ON d.pcode = p.code";
            _sSql += " INNER JOIN customers AS c ON m.ccode = c.code";

            if (this.chkNoVisitTakeYn.IsChecked == true)
            {
                _sSql += " INNER JOIN (SELECT a.midx, a.dest_midx, b.visit_take FROM sale_ord_sd AS a";
                _sSql += " INNER JOIN sale_ord_s AS b ON a.midx = b.midx";
                _sSql += " WHERE";
                _sSql += " a.dest_midx > 0";
                _sSql += " AND b.visit_take = 0";
                _sSql += " GROUP BY a.midx, a.dest_midx, b.visit_take) AS shop on m.midx = shop.dest_midx";
            }

            _sSql += _sQry;
            _sSql += " GROUP BY d.pcode, m.ocode";
            _sSql += " ) AS a";
            _sSql += " INNER JOIN stock_current AS s ON s.pcode = a.pcode AND s.ocode = a.ocode AND s.scode = 1";
            _sSql += " ORDER BY s.pcode";
            _dtJego = GVar.Db.GetDataTable(_sSql);

            if (_dtJego != null && _dtJego.Rows.Count > 0)
            {
                foreach (DataRow _row2 in _dtJego.Rows)
                {
                    // Every product row with a matching pcode gets that stock quantity. Products
                    // with no stock row keep 0.
                    for (k = 0; k < _dt.Rows.Count; k++)
                    {
                        if (_dt.Rows[k]["pcode"].ToString() == _row2["pcode"].ToString())
                        {
                            _dt.Rows[k]["qty_jego"] = _row2["qty"];
                        }
                    }
                }
                _dt.AcceptChanges();
                _dtJego.Dispose();
            }
            #endregion

            #region 정렬순번 쿼리
            // Summed quantity per order number and product across the filtered masters. There is
            // no ORDER BY, so the pairs are added in the order the database returns them.
            _sSql = "SELECT";
            _sSql += " m.delprint_order, d.pcode, SUM(d.qty) AS cnt";
            _sSql += " FROM sale_m AS m";
            _sSql += " INNER JOIN sale_d AS d ON m.midx = d.midx";
            _sSql += " INNER JOIN product_m AS p ON d.pcode = p.code";
            _sSql += " INNER JOIN customers AS c ON m.ccode = c.code";

            if (this.chkNoVisitTakeYn.IsChecked == true)
            {
                _sSql += " INNER JOIN (SELECT a.midx, a.dest_midx, b.visit_take FROM sale_ord_sd AS a";
                _sSql += " INNER JOIN sale_ord_s AS b ON a.midx = b.midx";
                _sSql += " WHERE";
                _sSql += " a.dest_midx > 0";
                _sSql += " AND b.visit_take = 0";
                _sSql += " GROUP BY a.midx, a.dest_midx, b.visit_take) AS shop on m.midx = shop.dest_midx";
            }

            _sSql += _sQry;
            _sSql += " GROUP BY m.delprint_order, d.pcode";

            _dtOrder = GVar.Db.GetDataTable(_sSql);
            if (_dtOrder != null && _dtOrder.Rows.Count > 0)
            {
                foreach (DataRow _row2 in _dtOrder.Rows)
                {
                    // Only a unique pcode match gets the "order-cnt" pair appended. For example,
                    // order 1 with 2 units and order 4 with 1 unit give "1-2,4-1".
                    DataRow[] _dr = _dt.Select(" pcode = " + _row2["pcode"].ToString());
                    if (_dr.Length == 1)
                    {
                        if (_dr[0]["ordertemp"].ToString() == "")
                        {
                            _dr[0]["ordertemp"] = _row2["delprint_order"].ToString() + "-" + _row2["cnt"].ToString();
                        }
                        else
                        {
                            _dr[0]["ordertemp"] = _dr[0]["ordertemp"].ToString() + "," + _row2["delprint_order"].ToString() + "-" + _row2["cnt"].ToString();
                        }
                        _dr[0].AcceptChanges();
                    }
                }
            }
            #endregion

            // The finished table is bound to dataGrid4, which btnExcel_Ver2_Click then exports.
            // Unlike the picking print, nothing is marked printed.
            this.dataGrid4.ItemsSource = _dt;

            return true;
        }
        #endregion

        #endregion
    }
    #endregion

}
