/*
 * Searches estimates, with master rows in estimate_m and lines in estimate_d. Filters are date
 * range, customer, project, product, office, employee and free text. dataGrid1 shows one
 * summarized row per estimate and dataGrid2 shows the lines of the focused estimate. Per-user form
 * and grid settings are read at construction and load, and written back on closing. RefreshSheet
 * builds the master query, and moving the focus in dataGrid1 runs RefreshSheet2 for the details;
 * both add AddDetailConditions, so master totals and listed lines match the same line filters.
 * Other buttons return or open the chosen estimate, export to Excel (optionally line by line
 * through a hidden grid), combine several estimates or delete them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjLib;
using MjWpfForms;
using J3Main;
using J3Main.Properties;
using J3Main.Modules;
using J3Main.DbObject;
using MjWpfControls;
using DevExpress.Xpf.Grid;
using AuthorityType = J3Main.DbObject.AuthorityType;

namespace J3Main
{
    /// <summary>
    /// 견적서 검색창
    /// </summary>
    public partial class EstimateFindWindow : Window
    {
        /// <summary>
        /// Stored as grid1.LayoutVer next to the saved splitter row heights. InitFormConfig
        /// restores those heights only when the stored tag equals this value, so changing it makes
        /// older saved heights be ignored until the next close writes new ones.
        /// </summary>
        private const string GRID1_GRIDSPLITTER_VERSION = "1";

        /// <summary>
        /// 매출창에서 넘겨받은 거래처코드.
        /// FindCustEstimate에서 검색조건의 거래처(fbCustomer)로 셋팅하고 조회하여 해당 거래처 견적서를 표시한다.
        /// </summary>
        public int m_Ccode { get; set; }
        /// <summary>
        /// Stays -1 until DataSelect runs in modal mode, which copies the focused estimate's midx
        /// here and sets DialogResult; a caller reads it after ShowDialog returns true.
        /// </summary>
        public int ResultMasterIdx { get; private set; }

        /// <summary>
        /// Interpolated into the master, detail and Excel queries; the Excel totals subquery spells
        /// these table names out literally instead.
        /// </summary>
        private const string MST_TABLE_NAME = "estimate_m";
        private const string DET_TABLE_NAME = "estimate_d";

        /// <summary>
        /// Supplies KeyField, used as m_dtMast's primary key, and DeleteRow, which DataDelete calls
        /// once per selected estimate.
        /// </summary>
        private J3Main.DbObject.EstimateMstTable m_dbObject;


        /// <summary>
        /// Result of the last RefreshSheet, bound to dataGrid1. Each refresh disposes it and
        /// replaces it; DetailsCombine clones its schema and looks rows up in it, and DataDelete
        /// removes deleted estimates from it.
        /// </summary>
        DataTable m_dtMast;
        /// <summary>
        /// Lines of the focused estimate bound to dataGrid2; emptied when focus leaves the master
        /// rows and replaced on each detail query.
        /// </summary>
        DataTable m_dtDet;
        /// <summary>
        /// Line-level export result bound to the hidden dataGrid_Excel; replaced on each detailed
        /// export.
        /// </summary>
        DataTable m_dtExcel;

        /// <summary>
        /// Per-user settings for this window: search options, saved splitter heights, combo and
        /// radio indexes. Read during load and option changes, written on closing and on some
        /// control changes.
        /// </summary>
        IConfigManager m_cfgForm;
        /// <summary>
        /// Layout store shared by all three grids through SetMjStyle; it is keyed by the form
        /// config's ID, so it must be created after m_cfgForm.
        /// </summary>
        IConfigManager m_cfgGrid;


        #region [윈도우 생성자 및 이벤트]
        /// <summary>
        /// 견적서검색창
        /// </summary>
        public EstimateFindWindow() 
        {
            InitializeComponent();
            
            m_dbObject = new J3Main.DbObject.EstimateMstTable(GVar.Db);

            // -1 means nothing chosen, so a caller that sees the window closed without a selection
            // gets -1 rather than 0.
            this.ResultMasterIdx = -1;

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            // Depends on m_cfgForm's ID, which is why the two config objects are created in this
            // order.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        /// <summary>
        /// 윈도우 로드 이벤트.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load step refuses, the window closes before any control or grid is set
            // up.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                this.Close();
                return;
            }

            // A false result closes the window the same way, so no query runs on an uninitialized
            // form.
            if (!InitControls())
            {
                this.Close();
                return;
            }
        }

        /// <summary>
        /// Meant to be called with m_Ccode set beforehand. A positive code fills the customer
        /// finder by code so the query filters on that customer; zero or a negative value clears
        /// the finder so the search covers all customers. It then runs the master query
        /// immediately.
        /// </summary>
        public void FindCustEstimate()
        {
            if (m_Ccode > 0)
            {
                fbCustomer.FindNameByCode(m_Ccode.ToString(), GVar.Db);
            }
            else
            {
                fbCustomer.ClearTextAndCode();
            }

            RefreshSheet();
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The first search runs here, after rendering, so InitControls has already set the
            // term dates, finders and combos the query reads.
            RefreshSheet();

            // The option is stored as "True"/"False" text, which bool.Parse requires. Cursor
            // position 0 focuses the customer finder, 1 the product finder, 2 the search text; any
            // other value leaves focus where it is.
            if (bool.Parse(m_cfgForm.GetValue("기본커서사용여부", false.ToString())))
            {
                switch (GMod.ConvertToInt(m_cfgForm.GetValue("기본커서위치", "0")))
                {
                    case 0: fbCustomer.Focus(); break;
                    case 1: fbProduct.Focus(); break;
                    case 2: txtFind.Focus(); break;
                }
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Rows 0 and 2 hold the two grids and row 1 the splitter, so only the outer rows are
            // saved. Their Height.Value is stored as a plain number and restored as a star size;
            // saved values 2 and 1 come back as 2* and 1*.
            m_cfgForm.SetValue("grid1.LayoutVer", GRID1_GRIDSPLITTER_VERSION);
            m_cfgForm.SetValue("grid1.Row[0].Height", grid1.RowDefinitions[0].Height.Value.ToString());
            m_cfgForm.SetValue("grid1.Row[2].Height", grid1.RowDefinitions[2].Height.Value.ToString());

            // Saved so InitControls can restore the same search kind next time.
            m_cfgForm.SetValue("cmbFindKind_SelectedIndex", cmbFindKind.SelectedIndex.ToString());

            GMod.WindowClosingCommon(this, m_cfgForm);

            // Each grid saves its own column layout after the common closing step, including the
            // hidden export grid.
            dataGrid1.MjSaveLayout();
            dataGrid2.MjSaveLayout();
            dataGrid_Excel.MjSaveLayout(); 
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Esc and F5 act only with no modifier key. They go through PerformClick so the button
            // handlers do the work, and Handled stops the focused child control from also
            // reacting.
            switch (e.Key)
            {
                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnQuery);
                        e.Handled = true;
                    }
                    break;
            }
        }

        private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            // A null item means no master row is focused, as after an empty search, so the detail
            // grid is emptied instead of keeping lines from the previous estimate.
            if (e.NewItem == null)
            {
                ClearDetailGrids();
                return;
            }

            // A non-row item becomes null through the cast, and RefreshSheet2 then only clears the
            // detail grid.
            RefreshSheet2(e.NewItem as DataRowView);
        }

        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            // Only a left-button double-click selects, so other buttons on a row do nothing here.
            if (e.ChangedButton != MouseButton.Left)
                return;

            ControlsUtil.PerformClick(btnSelect);
        }

        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter is consumed so the grid does not move to the next row; it selects the focused
            // estimate instead.
            if (e.Key == Key.Return)
            {
                e.Handled = true;
                ControlsUtil.PerformClick(btnSelect);
            }
        }

        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            // The option dialog edits the same m_cfgForm object. On OK, InitFormConfig(true)
            // reapplies the term and splitter settings and reruns the search, so changes show
            // without reopening the window.
            var dlg = new EstimateFindOptionWindow(m_cfgForm);
            dlg.Owner = this.Owner;
            if (dlg.ShowDialog() != true)
            {
                return;
            }

            InitFormConfig(true);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            // With the detail-export option on, the export is rebuilt from the database line by
            // line; otherwise the master grid is exported as it is displayed.
            if (bool.Parse(m_cfgForm.GetValue("견적서검색_세부내역_엑셀", "False")))
            {
                MakeExcelNew();
            }
            else
            {
                GMod.ExportToExcel(dataGrid1);
            }

        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet();
        }



        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            // DataSelect either returns the midx to a modal caller or opens the estimate editor;
            // the window closes afterwards only when the close-after-select option is set.
            DataSelect();

            if (bool.Parse(m_cfgForm.GetValue("견적서검색_선택후창닫기", "False")))
            {
                this.Close();
            }
        }

        


        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void RadioButton_Click(object sender, RoutedEventArgs e)
        {
            // Index 1 means rdoLimit1 is checked; anything else stores 0, which corresponds to
            // rdoLimit0 and the 10-row cap in RefreshSheet. The stored index is restored by
            // InitControls, and the search reruns at once.
            int li_Index = 0;

            if (rdoLimit1.IsChecked == true)
            {
                li_Index = 1;
            }

            m_cfgForm.SetValue("rdoLimit_Index", li_Index.ToString());

            ControlsUtil.PerformClick(btnQuery);
        }

        private void txt_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter runs the search and then puts focus back on the text box, because a search
            // with results moves focus to the master grid. Other keys go to the shared
            // focus-moving helper.
            var txt = sender as TextBox;

            if (e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;

                txt.Focus();
            }
            else
            {
                ControlsUtil.MyMoveFocus(sender, e, false);
            }
        }

        private void fb_AfterFind(object sender, bool succ)
        {
            // With project management on, a customer change limits the project finder to the new
            // customer (code 0 when the box is empty) and clears any chosen project, so the old
            // project no longer filters the search. This runs even when the find failed.
            if (GVar.ConfigDB.AddonProjectManage && sender == fbCustomer)
            {
                //거래처가 바뀌었을때는 현장정보 초기화
                ProjectFindWindow.Params fptemp = (ProjectFindWindow.Params)fbProject.Parms;
                fptemp.CCode = fbCustomer.GetCodeToInt(0);
                fbProject.ClearTextAndCode();
            }

            // Only a successful find triggers a search; a failed one leaves the grid as it was.
            if (succ == false)
                return;

            ControlsUtil.PerformClick(btnQuery);
        }

        private void CmbUserType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The initial selection made in InitControls has no removed items, so loading the
            // saved index neither rewrites the setting nor starts a query.
            if (e.RemovedItems.Count == 0)
                return;

            m_cfgForm.SetValue("CmbUserType", CmbUserType.SelectedIndex.ToString());

            // The user type only changes the query when an employee is chosen, so without one the
            // search is not rerun.
            if (fbEmployees.Code != string.Empty)
            {
                btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
            }
        }

        private void fbEmployees_AfterFind(object sender, bool succ)
        {
            // Reruns the search after every employee find, successful or not, so clearing the
            // employee also widens the result.
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }
        #endregion
        #region [데이타 그리드 초기화] -> InitSpread, InitSpread2
        #region InitSpread
        private bool InitControls()
        {
            // A stored "1" checks rdoLimit1; any other value leaves the radio buttons as the
            // markup sets them.
            if (m_cfgForm.GetValue("rdoLimit_Index", "0") == "1")
            {
                rdoLimit1.IsChecked = true;
            }

            // Sale-side customers with multi-select; a multi-selection ends up in ResultMutiCode,
            // which the queries prefer over a single code.
            var p1 = new CustomersFindWindow.Params("");
            p1.BizMode = BizMode.SALE;
            p1.IsAllowMultiSelect = true;
            fbCustomer.Parms = p1;

            // The project finder is configured only when project management is on; otherwise its
            // panel is hidden and its codes stay empty, so the project filters add nothing.
            if (GVar.ConfigDB.AddonProjectManage)
            {
                var p = new ProjectFindWindow.Params("");
                p.IsAllowMultiSelect = true;
                fbProject.Parms = p;
            }
            else
            {
                pnlProject.Visibility = Visibility.Collapsed;
            }

            // The default is the current index, so a first run keeps the markup's selection; a
            // stored non-numeric value would make int.Parse throw.
            cmbFindKind.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbFindKind_SelectedIndex", cmbFindKind.SelectedIndex.ToString()));

            // The charge-code panel is shown only for two specific database user names.
            if (GVar.Db.DbUser == "cyridex" || GVar.Db.DbUser == "dalvalia")
            {
                spChargeCode.Visibility = Visibility.Visible;
            }

            // Item 0 filters the employee against customers.charge_code and item 1 against
            // charge_code2 in RefreshSheet and MakeExcelNew.
            var items = new List<KeyValuePair<int, string>>();
            items.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str05645));
            items.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str05646));
            CmbUserType.ItemsSource = items;
            CmbUserType.SelectedIndex = int.Parse(m_cfgForm.GetValue("CmbUserType", "0").ToString());
            
            //grids 
            InitSpread();
            // The grids are styled before InitFormConfig(false), which sets the term and splitter
            // heights without running a query.
            InitSpread2();
            InitSpread3();

            //config
            InitFormConfig(false);


            // Index 0 is the ALL item, preselected to the login user's office; the queries filter
            // by office only when the index is above 0.
            FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 0, ""), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);

            if (!GVar.LoginUser.IsAdmin)
            {
                this.cmbOffice.IsEnabled = false;
            }

            // 기초설정 관리자 이상에서 허용되면 이것을 단일 값에서만 사용할 수 있도록 활성화...
            if (GVar.Auth.IsEnabledOfficeComboBox)
            {
                this.cmbOffice.IsEnabled = true;
            }

            //사무소 콤보박스 사용가능여부 설정
            SetOfficeState();

            // Combining produces a new estimate, so the combine button needs input authority on
            // the estimate editor.
            if (GVar.Auth.CheckAuth("EstimateSaveUC", AuthorityType.INPUT, false, true, false) == false)
            {
                btnCombine.IsEnabled = false;
            }

            return true;
        }

        /// <summary>
        /// Called with false during load and with true after the option dialog. The stored term is
        /// written as the enum's number ("D" format); an unparsable value falls back to TODAY.
        /// </summary>
        private void InitFormConfig(bool _isRefresh)
        {
            TermSettingType tvar;
            if (Enum.TryParse(m_cfgForm.GetValue("기본검색기간1", TermSettingType.TODAY.ToString("D")), out tvar) == false)
            {
                tvar = TermSettingType.TODAY;
            }
            GMod.ApplyTermSetting(tvar, termDate);

            // Empty means no layout has been saved yet, so the current version is recorded. A
            // matching version restores rows 0 and 2. Any other version keeps the markup heights.
            string temp1 = m_cfgForm.GetValue("grid1.LayoutVer", "");
            if (temp1 == string.Empty)
            {
                m_cfgForm.SetValue("grid1.LayoutVer", GRID1_GRIDSPLITTER_VERSION);
            }
            else if (temp1 == GRID1_GRIDSPLITTER_VERSION)
            {
                for (int i = 0; i < 3; i++)
                {
                    if (i == 1) continue;

                    double dtemp;
                    // A missing key yields "-1", and only positive numbers are applied, so zero,
                    // negative or unreadable values keep the markup height.
                    if (double.TryParse(m_cfgForm.GetValue(string.Format("grid1.Row[{0}].Height", i), "-1"), out dtemp))
                    {
                        if (dtemp > 0)
                        {
                            grid1.RowDefinitions[i].Height = new GridLength(dtemp, GridUnitType.Star);
                        }
                    }
                }
            }

            // Only the option dialog passes true; at load the first search comes from
            // Window_ContentRendered instead.
            if (_isRefresh)
            {
                ControlsUtil.PerformClick(btnQuery);
            }
        }

        //견적서 마스터 그리드 설정
        private void InitSpread()
        {
            // Read-only view style with layout kept in m_cfgGrid.
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);


            // Creator and updater columns show employee names through these combo item lists.
            cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);


            // The project columns are hidden when project management is off, because the master
            // query then does not select gcode or const_name.
            if (!GVar.ConfigDB.AddonProjectManage)
            {
                dataGrid1.SetColumnHidden("gcode", true);
                dataGrid1.SetColumnHidden("const_name", true);
            }

            // Quantity and amount decimals follow the database settings.
            dataGrid1.SetColumnTypeNumber("sumqty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("amount", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
        }

        //견적서 디테일 그리드 설정
        private void InitSpread2()
        {
            dataGrid2.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);

            // Box price is hidden without the box-price add-on; with it, the column gets price
            // decimals and is offered in the column chooser.
            if (!GVar.ConfigDB.AddonBoxPrice)
            {
                dataGrid2.SetColumnHidden("box_price", true);
            }
            else
            {
                dataGrid2.SetColumnTypeNumber("box_price", GVar.ConfigDB.OptPriceDecNum, false, false, true, false);

                dataGrid2.Columns.GetColumnByFieldName("box_price").ShowInColumnChooser = true;
            }
            // Pack quantities are hidden only when their unit is not used and the column is
            // currently visible.
            if (!GVar.IsBoxUse && dataGrid2.Columns["packqty"].Visible)
            {
                dataGrid2.SetColumnHidden("packqty", true);
            }
            if (!GVar.IsBowlUse && dataGrid2.Columns["bowlpackqty"].Visible)
            {
                dataGrid2.SetColumnHidden("bowlpackqty", true);
            }
            // Box and piece quantities follow box use, bowl quantity follows bowl use; all three
            // show 0 decimals.
            dataGrid2.SetColumnHidden("box_qty", !GVar.IsBoxUse);
            dataGrid2.SetColumnHidden("bowl_qty", !GVar.IsBowlUse);
            dataGrid2.SetColumnHidden("pce_qty", !GVar.IsBoxUse);

            dataGrid2.SetColumnTypeNumber("box_qty", 0, false, false, true, false);
            dataGrid2.SetColumnTypeNumber("bowl_qty", 0, false, false, true, false);
            dataGrid2.SetColumnTypeNumber("pce_qty", 0, false, false, true, false);
            dataGrid2.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid2.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum, false, false, true, false);
            dataGrid2.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid2.SetColumnTypeNumber("vat", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid2.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);

            // Footer totals cover the lines of the focused estimate, which are the lines dataGrid2
            // holds.
            dataGrid2.AddTotalSummary("sup_amt", GVar.ConfigDB.OptAmtDecNum);
            dataGrid2.AddTotalSummary("vat", GVar.ConfigDB.OptAmtDecNum);
            dataGrid2.AddTotalSummary("tot_amt", GVar.ConfigDB.OptAmtDecNum);
        }
        #endregion
        #region InitSpread2회용
        /// <summary>
        /// Configures the hidden export grid, which holds master and line columns together; its
        /// settings repeat InitSpread and InitSpread2 so the export is formatted the same way as
        /// the visible grids.
        /// </summary>
        private void InitSpread3()
        {
            dataGrid_Excel.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);


            cmbColDataCreator_Excel.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater_Excel.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);


            if (!GVar.ConfigDB.AddonProjectManage)
            {
                dataGrid_Excel.SetColumnHidden("gcode", true);
                dataGrid_Excel.SetColumnHidden("const_name", true);
            }

            dataGrid_Excel.SetColumnTypeNumber("sumqty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid_Excel.SetColumnTypeNumber("amount", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);

            if (!GVar.ConfigDB.AddonBoxPrice)
            {
                dataGrid_Excel.SetColumnHidden("box_price", true);
            }
            else
            {
                dataGrid_Excel.SetColumnTypeNumber("box_price", GVar.ConfigDB.OptPriceDecNum, false, false, true, false);

                dataGrid_Excel.Columns.GetColumnByFieldName("box_price").ShowInColumnChooser = true;
            }
            if (!GVar.IsBoxUse && dataGrid_Excel.Columns["packqty"].Visible)
            {
                dataGrid_Excel.SetColumnHidden("packqty", true);
            }
            if (!GVar.IsBowlUse && dataGrid_Excel.Columns["bowlpackqty"].Visible)
            {
                dataGrid_Excel.SetColumnHidden("bowlpackqty", true);
            }
            dataGrid_Excel.SetColumnHidden("box_qty", !GVar.IsBoxUse);
            dataGrid_Excel.SetColumnHidden("bowl_qty", !GVar.IsBowlUse);
            dataGrid_Excel.SetColumnHidden("pce_qty", !GVar.IsBoxUse);

            dataGrid_Excel.SetColumnTypeNumber("box_qty", 0, false, false, true, false);
            dataGrid_Excel.SetColumnTypeNumber("bowl_qty", 0, false, false, true, false);
            dataGrid_Excel.SetColumnTypeNumber("pce_qty", 0, false, false, true, false);
            dataGrid_Excel.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid_Excel.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum, false, false, true, false);
            dataGrid_Excel.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid_Excel.SetColumnTypeNumber("vat", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid_Excel.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);

            // Every line row repeats its estimate's master values, so merging these master-level
            // columns shows each estimate's values once across its lines; line columns are not
            // merged.
            dataGrid_Excel.Columns["estidate"].AllowCellMerge = true;
            dataGrid_Excel.Columns["deliverydate"].AllowCellMerge = true;
            dataGrid_Excel.Columns["comp_alias"].AllowCellMerge = true;
            dataGrid_Excel.Columns["comp_name"].AllowCellMerge = true;
            dataGrid_Excel.Columns["gcode"].AllowCellMerge = true;
            dataGrid_Excel.Columns["const_name"].AllowCellMerge = true;
            dataGrid_Excel.Columns["cnt"].AllowCellMerge = true;
            dataGrid_Excel.Columns["sumqty"].AllowCellMerge = true;
            dataGrid_Excel.Columns["amount"].AllowCellMerge = true;
            dataGrid_Excel.Columns["title"].AllowCellMerge = true;
            dataGrid_Excel.Columns["remarks_m"].AllowCellMerge = true;
            dataGrid_Excel.Columns["deal_state_name"].AllowCellMerge = true;
            dataGrid_Excel.Columns["mail_dttime"].AllowCellMerge = true;
            dataGrid_Excel.Columns["midx"].AllowCellMerge = true;
            dataGrid_Excel.Columns["data_created"].AllowCellMerge = true;
            dataGrid_Excel.Columns["data_creator"].AllowCellMerge = true;
            dataGrid_Excel.Columns["data_updated"].AllowCellMerge = true;
            dataGrid_Excel.Columns["data_updater"].AllowCellMerge = true;
        }
        #endregion
        #endregion
        #region [데이타 그리드에 DB에서 가져온 자료 뿌려주기] -> RefreshSheet. RefreshSheet2
        /// <summary>
        /// Builds one row per estimate by grouping master and lines. With the default -1 it applies
        /// the search filters; with a midx it selects only that estimate, keeping just the
        /// deal-state category and the line conditions. DetailsCombine uses the midx form to show
        /// the newly combined estimate.
        /// </summary>
        private void RefreshSheet(int _midx=-1)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("SELECT m.midx, m.estidate, m.deliverydate, m.ccode, m.title, m.data_created, m.data_creator, m.data_updated, m.data_updater");
            sb.Append(", m.remarks");
            // Uses the customers table's name and alias when the estimate is linked to a customer,
            // otherwise the name stored on the estimate.
            sb.Append(", IF(c.code IS NULL, m.comp_name, c.comp_name) AS comp_name");
            sb.Append(", IF(c.code IS NULL, m.comp_name, c.comp_alias) AS comp_alias");
            sb.Append(", c15.name AS deal_state_name");
            if (GVar.ConfigDB.AddonProjectManage)
            {
                sb.Append(", m.gcode, g.const_name");
            }
            sb.Append(", COUNT(*) AS cnt, SUM(d.qty) AS sumqty");
            sb.Append(", CASE WHEN MAX(m.amount) <> 0 AND MAX(m.amount) <> SUM(d.tot_amt) THEN MAX(m.amount) ELSE SUM(d.tot_amt) END AS amount");
            sb.Append(", m.mail_dttime");
            sb.Append(", m.ocode");
            // Turns the VAT type code into a text label; DetailsCombine compares these labels, not
            // the codes.
            sb.Append(", CASE m.vattype WHEN 0 THEN '계산안함' WHEN 1 THEN '부가세 포함' WHEN 2 THEN '부가세 별도' ELSE '영세율' END AS vattype");
            // A linked bizmoashot row marks the estimate as sent.
            sb.Append(", IF(bm.code IS NULL, '미전송', '전송') AS faxyn");
            sb.AppendFormat(" FROM {0} AS m", MST_TABLE_NAME);
            // The inner join drops estimates without lines, and cnt counts only the lines that
            // pass the line conditions.
            sb.AppendFormat(" INNER JOIN {0} d ON m.midx = d.midx", DET_TABLE_NAME);
            // Inner join: an estimate whose deal_state has no entry in category 15 does not
            // appear.
            sb.Append(" INNER JOIN " + GMod.GetTransTable("code_dictionary") + " c15 ON (m.deal_state=c15.code)");
            sb.Append(" LEFT JOIN customers c ON m.ccode = c.code");
            if (GVar.ConfigDB.AddonProjectManage)
            {
                sb.Append(" LEFT JOIN constrt g ON m.gcode = g.code");
            }
            sb.Append(" LEFT JOIN bizmoashot bm ON m.bizmoa_code = bm.code");
            // A specific midx replaces every search filter, including the date range and
            // charge-code rules.
            if(_midx != -1)
            {
                sb.AppendFormat(" WHERE m.midx = {0}", _midx);
            }
            else
            {
                // Inclusive range compared against the term control's texts.
                sb.AppendFormat(" WHERE m.estidate BETWEEN '{0}' AND '{1}'", GVar.Db.AddSlashes(termDate.Text1), GVar.Db.AddSlashes(termDate.Text2));
                // With the Marsa add-on, users lacking total-customer authority see only customers
                // they are charge_code for; without it, users lacking other-customer authority see
                // customers where they are charge_code or charge_code2. Both conditions test c, so
                // estimates without a linked customer are excluded.
                if (GVar.ConfigDB.AddonMarsaYn)
                {
                    if (!GVar.Auth.IsEnabledTotalCustomerYn)
                    {
                        sb.AppendFormat(" AND c.charge_code = {0}", GVar.LoginUser.UserCode);
                    }
                }
                else if (GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", AuthorityType.VIEW_OR_USE, false, true) == false)
                {
                    sb.AppendFormat(" AND (c.charge_code = {0}", GVar.LoginUser.UserCode);
                    sb.AppendFormat(" OR c.charge_code2 = {0})", GVar.LoginUser.UserCode);
                }
                // A multi-selection takes precedence; it is appended after m.ccode as a ready
                // condition. Then comes a single code, then a partial match on the name stored on
                // the estimate.
                if (fbCustomer.ResultMutiCode != string.Empty)
                {
                    sb.AppendFormat(" AND m.ccode {0}", fbCustomer.ResultMutiCode);
                }
                else if (fbCustomer.Code != string.Empty)
                {
                    sb.AppendFormat(" AND m.ccode = {0}", fbCustomer.GetCodeToInt(0));
                }
                else if (fbCustomer.Text != string.Empty)
                {
                    sb.AppendFormat(" AND m.comp_name LIKE '%{0}%'", GVar.Db.AddSlashes(fbCustomer.Text));
                }
                if (fbProject.ResultMutiCode != string.Empty)
                {
                    sb.AppendFormat(" AND m.gcode {0}", fbProject.ResultMutiCode);
                }
                else if (fbProject.Code != string.Empty)
                {
                    sb.AppendFormat(" AND m.gcode = {0}", fbProject.GetCodeToInt(0));
                }
                if (cmbOffice.SelectedIndex > 0)
                {
                    sb.AppendFormat(" AND m.ocode = {0}", cmbOffice.SelectedValue);
                }

                // Kind 0 searches line remarks and is handled in AddDetailConditions; kinds 1–4
                // search master fields. midx is matched with LIKE, so "12" also finds 112 and
                // 1203.
                if (txtFind.Text != string.Empty)
                {
                    switch (cmbFindKind.SelectedIndex)
                    {
                        case 1: sb.AppendFormat(" AND m.remarks LIKE '%{0}%'", GVar.Db.AddSlashes(txtFind.Text)); break;
                        case 2: sb.AppendFormat(" AND m.title LIKE '%{0}%'", GVar.Db.AddSlashes(txtFind.Text)); break;
                        case 3: sb.AppendFormat(" AND m.refer LIKE '%{0}%'", GVar.Db.AddSlashes(txtFind.Text)); break;
                        case 4: sb.AppendFormat(" AND m.midx LIKE '%{0}%'", GVar.Db.AddSlashes(txtFind.Text)); break;
                    }
                }

                // The employee filter uses charge_code for user type 0 and charge_code2 for user
                // type 1; with no employee chosen nothing is added.
                if (CmbUserType.SelectedIndex == 0)
                {
                    if (fbEmployees.Code != "" && fbEmployees.Code != null)
                    {
                        sb.AppendFormat(" AND c.charge_code = {0}", fbEmployees.GetCodeToInt(0));
                    }
                }
                else
                {
                    if (CmbUserType.SelectedIndex == 1)
                    {
                        if (fbEmployees.Code != "" && fbEmployees.Code != null)
                        {
                            sb.AppendFormat(" AND c.charge_code2 = {0}", fbEmployees.GetCodeToInt(0));
                        }
                    }
                }
            }
            // Appended on both paths; each has already opened a WHERE clause, so the leading AND
            // is valid.
            sb.AppendFormat(" AND c15.cate_code = 15" +GMod.GetTransWhr("c15"));
            // Line conditions go into the WHERE before grouping, so cnt, sumqty and the line total
            // cover only matching lines.
            AddDetailConditions(sb);
            // The GROUP BY repeats the selected non-aggregated expressions; a column added to the
            // SELECT usually needs a matching entry here.
            sb.Append(" GROUP BY m.midx, m.estidate, m.deliverydate, m.ccode, m.title, m.data_created, m.data_creator, m.data_updated, m.data_updater");
            sb.Append(", IF(c.code IS NULL, m.comp_name, c.comp_name)");
            sb.Append(", IF(c.code IS NULL, m.comp_name, c.comp_alias)");
            sb.Append(", c15.name");
            if (GVar.ConfigDB.AddonProjectManage)
            {
                sb.Append(", m.gcode, g.const_name");
            }
            sb.Append(", m.mail_dttime");
            sb.Append(", m.ocode");
            sb.Append(", m.vattype");
            sb.Append(", bm.code");
            // Newest first, so the 10-row cap keeps the most recent estimates.
            sb.Append(" ORDER BY m.midx DESC");

            string sql = sb.ToString();
            // With rdoLimit0 checked the result is capped at 10 rows.
            if (rdoLimit0.IsChecked == true)
            {
                sql = GVar.Db.MakeSqlLimit(sql, 10);
            }

            if (m_dtMast != null)
            {
                m_dtMast.Dispose();
            }
            m_dtMast = GVar.Db.GetDataTable(sql);
            // The key lets DataDelete later remove rows from this table by midx through
            // DataRowDelete.
            GVar.Db.CreateTablePrimaryKey(m_dtMast, m_dbObject.KeyField);
            dataGrid1.ItemsSource = m_dtMast;

            // An empty result shows a brief message for 1000 ms; otherwise focus moves to the grid
            // so the keyboard works on the results.
            if (m_dtMast.Rows.Count == 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_FIND_FAIL, false, 1000);
            }
            else
            {
                dataGrid1.View.Focus();
            }
        }

        /// <summary>
        /// Appends AND conditions on alias d, so callers must already have an open WHERE and a
        /// detail table aliased d. It filters by the product code and, for search kind 0, by line
        /// remarks.
        /// </summary>
        private void AddDetailConditions(StringBuilder sb)
        {
            if (fbProduct.Code != string.Empty)
            {
                sb.AppendFormat(" AND d.pcode = {0}", fbProduct.GetCodeToInt(0));
            }

            if (txtFind.Text != string.Empty)
            {
                if (cmbFindKind.SelectedIndex == 0)
                {
                    sb.AppendFormat(" AND d.remarks LIKE '%{0}%'", GVar.Db.AddSlashes(txtFind.Text));
                }
            }
        }

        /// <summary>
        /// Clear empties the rows but keeps the table bound to dataGrid2; before the first detail
        /// query it is null and nothing happens.
        /// </summary>
        private void ClearDetailGrids()
        {
            if (m_dtDet != null)
            {
                m_dtDet.Clear();
            }
        }

        //견적서 마스터 그리드의 아이템 충걸 시 선택된 마스터의 midx값으로 견적서 디테일 Sql실행
        private void RefreshSheet2(DataRowView _rowv)
        {
            // Cleared first so a null row leaves an empty detail grid instead of the previous
            // lines.
            ClearDetailGrids();
            if (_rowv == null)
                return;

            // The unboxing cast requires midx to arrive as an int.
            int midx = (int)_rowv["midx"];

            RefreshSheet2_1(midx);
        }

        /// <summary>
        /// Loads one estimate's lines with product codes and pack sizes. The inner join drops lines
        /// whose product is missing, and the same line conditions as the master query keep this
        /// list in step with the master cnt and sums; lines come in seq order.
        /// </summary>
        private void RefreshSheet2_1(int _midx)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("SELECT d.*");
            sb.Append(", p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.packqty, p.bowlpackqty");
            sb.AppendFormat(" FROM {0} d", DET_TABLE_NAME);
            sb.Append(" INNER JOIN product_m p ON d.pcode=p.code");
            sb.AppendFormat(" WHERE d.midx = {0}", _midx);
            AddDetailConditions(sb);
            sb.Append(" ORDER BY d.seq");

            string sql = sb.ToString();

            if (m_dtDet != null)
            {
                m_dtDet.Dispose();
            }
            m_dtDet = GVar.Db.GetDataTable(sql);
            dataGrid2.ItemsSource = m_dtDet;
        }
        #endregion
        #region 버튼 이벤트 -> [ACT] 통합 [ACT] 선택 [ACT] 삭제. DataSelect. DataDelete
        #region btnSelect
        private void DataSelect()
        {
            // Uses the focused row, not the multi-row selection; a negative handle means no data
            // row is focused.
            int rowIndex = dataview.FocusedRowHandle;
            if (rowIndex < 0)
            {
                MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                return;
            }

            DataRowView rowv = dataGrid1.GetRow(rowIndex) as DataRowView;
            if (rowv == null)
            {
                MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                return;
            }

            // While the thread is modal, as when the window was opened with ShowDialog, the midx
            // is handed back through ResultMasterIdx and DialogResult. Otherwise the estimate
            // editor opens as an MDI child; if MdiChildShow returns a different, existing editor,
            // that editor is reloaded with this midx.
            if (System.Windows.Interop.ComponentDispatcher.IsThreadModal)
            {
                this.ResultMasterIdx = (int)rowv.Row["midx"];
                this.DialogResult = true;
            }
            else
            {
                int midx = (int)rowv.Row["midx"];
                EstimateSaveUC w1 = new EstimateSaveUC(midx);
                var w2 = (Application.Current.MainWindow as MainWindow).MdiChildShow(w1);
                if (w2 != null && w2 != w1)
                {
                    (w2 as EstimateSaveUC).RefreshDataTable(midx);
                }
            }
        }
        #endregion
        /// <summary>
        /// Whatever the admin check sets, the later branch overwrites it, so the final enabled
        /// state follows IsEnabledOfficeComboBox alone.
        /// </summary>
        private void SetOfficeState()
        {
            //사무소 콤보박스의 enable 설정
            cmbOffice.IsEnabled = true;     //true로 초기화

            if (!GVar.LoginUser.IsAdmin) //운영자가 아닌경우
            {
                cmbOffice.IsEnabled = false;    //비활성화
            }

            // 기초설정 관리자 이상에서 허용되면 이것을 단일 값에서만 사용할 수 있도록 활성화...
            if (GVar.Auth.IsEnabledOfficeComboBox)
            {
                this.cmbOffice.IsEnabled = true;
            }
            else
            {
                this.cmbOffice.IsEnabled = false;
            }
        }

        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;
        }

        //세부내역 포함 엑셀
        private void MakeExcelNew()
        {
            // Exports one row per estimate line, each carrying its master columns and per-estimate
            // totals from subquery mm, and pushes them through the hidden grid to Excel. The
            // search filters are applied twice, inside mm and on the outer query, and the result
            // has no single-midx mode.
            StringBuilder sb = new StringBuilder();

            sb.Append("SELECT m.midx, m.estidate, m.deliverydate, m.ccode, m.title, m.remarks as remarks_m, m.data_created, m.data_creator, m.data_updated, m.data_updater");
            sb.Append(", IF(c.code IS NULL, m.comp_name, c.comp_name) AS comp_name");
            sb.Append(", IF(c.code IS NULL, m.comp_name, c.comp_alias) AS comp_alias");
            sb.Append(", c15.name AS deal_state_name");
            if (GVar.ConfigDB.AddonProjectManage)
            {
                sb.Append(", m.gcode, g.const_name");
            }
            // Here amount is the plain sum of line totals from mm, without the master-amount
            // override that RefreshSheet applies.
            sb.Append(", mm.cnt, mm.sumqty, mm.amount");
            sb.Append(", m.mail_dttime");
            sb.Append(", m.ocode");
            sb.Append(", p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.packqty, p.bowlpackqty");
            sb.Append(", d.pname, d.pnorm, d.unit, d.box_qty, d.bowl_qty, d.pce_qty, d.qty, d.price, m.vattype");
            sb.Append(", d.sup_amt, d.vat, d.tot_amt, d.tax_type, d.dc, d.remarks AS remarks_d");

            // The opening parentheses pair with the closing ones after each join. The project join
            // adds one more ")" only when AddonProjectManage is on, so one more "(" is opened
            // here under the same flag.
            sb.AppendFormat(" FROM {0}((((({1} AS m", GVar.ConfigDB.AddonProjectManage ? "(" : "", MST_TABLE_NAME);
            sb.AppendFormat(" INNER JOIN {0} d ON (m.midx = d.midx))", DET_TABLE_NAME);
            sb.Append(" INNER JOIN " + GMod.GetTransTable("code_dictionary") + " c15 ON (m.deal_state=c15.code AND c15.cate_code=15" + GMod.GetTransWhr("c15") + "))");
            sb.Append(" LEFT JOIN customers c ON (m.ccode = c.code))");
            // Inner join on products: lines whose product is missing are left out of the export.
            sb.Append(" INNER JOIN product_m AS p ON (d.pcode = p.code))");
            sb.Append(" INNER JOIN");
            sb.Append(" (");
            // Totals per estimate over the matching lines. The subquery repeats the customer,
            // project, office and text filters but not the charge-code or employee rules, which
            // the outer query applies.
            sb.Append(" SELECT m.midx, SUM(d.qty) AS sumqty, SUM(d.tot_amt) AS amount, COUNT(*) AS cnt");
            sb.Append(" FROM estimate_m AS m");
            sb.Append(" INNER JOIN estimate_d AS d ON m.midx = d.midx");
            sb.AppendFormat(" WHERE m.estidate BETWEEN '{0}' AND '{1}'", GVar.Db.AddSlashes(termDate.Text1), GVar.Db.AddSlashes(termDate.Text2));
            if (fbCustomer.ResultMutiCode != string.Empty)
            {
                sb.AppendFormat(" AND m.ccode {0}", fbCustomer.ResultMutiCode);
            }
            else if (fbCustomer.Code != string.Empty)
            {
                sb.AppendFormat(" AND m.ccode = {0}", fbCustomer.GetCodeToInt(0));
            }
            else if (fbCustomer.Text != string.Empty)
            {
                sb.AppendFormat(" AND m.comp_name LIKE '%{0}%'", GVar.Db.AddSlashes(fbCustomer.Text));
            }
            if (fbProject.ResultMutiCode != string.Empty)
            {
                sb.AppendFormat(" AND m.gcode {0}", fbProject.ResultMutiCode);
            }
            else if (fbProject.Code != string.Empty)
            {
                sb.AppendFormat(" AND m.gcode = {0}", fbProject.GetCodeToInt(0));
            }
            if (cmbOffice.SelectedIndex > 0)
            {
                sb.AppendFormat(" AND m.ocode = {0}", cmbOffice.SelectedValue);
            }

            if (txtFind.Text != string.Empty)
            {
                switch (cmbFindKind.SelectedIndex)
                {
                    case 1: sb.AppendFormat(" AND m.remarks LIKE '%{0}%'", GVar.Db.AddSlashes(txtFind.Text)); break;
                    case 2: sb.AppendFormat(" AND m.title LIKE '%{0}%'", GVar.Db.AddSlashes(txtFind.Text)); break;
                    case 3: sb.AppendFormat(" AND m.refer LIKE '%{0}%'", GVar.Db.AddSlashes(txtFind.Text)); break;
                    case 4: sb.AppendFormat(" AND m.midx LIKE '%{0}%'", GVar.Db.AddSlashes(txtFind.Text)); break;
                }
            }

            AddDetailConditions(sb);
            sb.Append(" GROUP BY m.midx");
            // mm joins back on midx, so each exported line gets its estimate's cnt, sumqty and
            // amount.
            sb.Append(" ) AS mm ON (m.midx = mm.midx))");
            if (GVar.ConfigDB.AddonProjectManage)
            {
                sb.Append(" LEFT JOIN constrt g ON (m.gcode = g.code))");
            }

            sb.AppendFormat(" WHERE m.estidate BETWEEN '{0}' AND '{1}'", GVar.Db.AddSlashes(termDate.Text1), GVar.Db.AddSlashes(termDate.Text2));
            // This applies the same charge-code rule as RefreshSheet.
            if (GVar.ConfigDB.AddonMarsaYn && !GVar.Auth.IsEnabledTotalCustomerYn)
            {
                sb.AppendFormat(" AND c.charge_code = {0}", GVar.LoginUser.UserCode);
            }
            else if (!GVar.ConfigDB.AddonMarsaYn && GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", AuthorityType.VIEW_OR_USE, false, true) == false)
            {
                sb.AppendFormat(" AND (c.charge_code = {0}", GVar.LoginUser.UserCode);
                sb.AppendFormat(" OR c.charge_code2 = {0})", GVar.LoginUser.UserCode);
            }
            if (fbCustomer.ResultMutiCode != string.Empty)
            {
                sb.AppendFormat(" AND m.ccode {0}", fbCustomer.ResultMutiCode);
            }
            else if (fbCustomer.Code != string.Empty)
            {
                sb.AppendFormat(" AND m.ccode = {0}", fbCustomer.GetCodeToInt(0));
            }
            else if (fbCustomer.Text != string.Empty)
            {
                sb.AppendFormat(" AND m.comp_name LIKE '%{0}%'", GVar.Db.AddSlashes(fbCustomer.Text));
            }
            if (fbProject.ResultMutiCode != string.Empty)
            {
                sb.AppendFormat(" AND m.gcode {0}", fbProject.ResultMutiCode);
            }
            else if (fbProject.Code != string.Empty)
            {
                sb.AppendFormat(" AND m.gcode = {0}", fbProject.GetCodeToInt(0));
            }
            if (cmbOffice.SelectedIndex > 0)
            {
                sb.AppendFormat(" AND m.ocode = {0}", cmbOffice.SelectedValue);
            }

            if (txtFind.Text != string.Empty)
            {
                switch (cmbFindKind.SelectedIndex)
                {
                    case 1: sb.AppendFormat(" AND m.remarks LIKE '%{0}%'", GVar.Db.AddSlashes(txtFind.Text)); break;
                    case 2: sb.AppendFormat(" AND m.title LIKE '%{0}%'", GVar.Db.AddSlashes(txtFind.Text)); break;
                    case 3: sb.AppendFormat(" AND m.refer LIKE '%{0}%'", GVar.Db.AddSlashes(txtFind.Text)); break;
                    case 4: sb.AppendFormat(" AND m.midx LIKE '%{0}%'", GVar.Db.AddSlashes(txtFind.Text)); break;
                }
            }

            if (CmbUserType.SelectedIndex == 0)
            {
                if (fbEmployees.Code != "" && fbEmployees.Code != null)
                {
                    sb.AppendFormat(" AND c.charge_code = {0}", fbEmployees.GetCodeToInt(0));
                }
            }
            else
            {
                if (CmbUserType.SelectedIndex == 1)
                {
                    if (fbEmployees.Code != "" && fbEmployees.Code != null)
                    {
                        sb.AppendFormat(" AND c.charge_code2 = {0}", fbEmployees.GetCodeToInt(0));
                    }
                }
            }

            // The line conditions also apply outside, so only matching lines are exported, in step
            // with mm's totals.
            AddDetailConditions(sb);
            // d.seq is in the grouping, so each line stays its own row instead of collapsing per
            // estimate.
            sb.Append(" GROUP BY m.midx, d.seq, m.estidate, m.deliverydate, m.ccode, m.title, m.remarks, m.data_created, m.data_creator, m.data_updated, m.data_updater");
            sb.Append(", IF(c.code IS NULL, m.comp_name, c.comp_name)");
            sb.Append(", IF(c.code IS NULL, m.comp_name, c.comp_alias)");
            sb.Append(", c15.name");
            if (GVar.ConfigDB.AddonProjectManage)
            {
                sb.Append(", m.gcode, g.const_name");
            }
            sb.Append(", m.mail_dttime");
            sb.Append(", m.ocode");
            sb.Append(", mm.cnt, mm.sumqty, mm.amount, m.mail_dttime, m.ocode, p.code1, p.code2, p.pce_bcode1, p.packqty, p.bowlpackqty");
            sb.Append(", d.pname, d.pnorm, d.unit, d.box_qty, d.bowl_qty, d.pce_qty, d.qty, d.price, m.vattype");
            sb.Append(", d.sup_amt, d.vat, d.tot_amt, d.tax_type, d.dc, d.remarks");
            sb.Append(" ORDER BY m.midx DESC");

            string sql = sb.ToString();
            // The cap applies to line rows here: with rdoLimit0 checked, 10 rows means 10 lines,
            // possibly from fewer than 10 estimates.
            if (rdoLimit0.IsChecked == true)
            {
                sql = GVar.Db.MakeSqlLimit(sql, 10);
            }

            if (m_dtExcel != null)
            {
                m_dtExcel.Dispose();
            }
            m_dtExcel = GVar.Db.GetDataTable(sql);
            // The hidden grid is rebound and exported only when the query returned a table.
            if (m_dtExcel != null)
            {
                dataGrid_Excel.ItemsSource = m_dtExcel;
                GMod.ExportToExcel(dataGrid_Excel);
            }
        }


        #region [ACT] 통합
        /// <summary>
        /// 선택된 견적서를 모두 통합한다. 예외 - 거래처, 세액구분이 다른 견적서는 통합되지 않는다.
        /// </summary>
        private void btnCombine_Click(object sender, RoutedEventArgs e)
        {
            // The selection is cleared after every attempt, whether the combine succeeded, failed
            // a check or was cancelled.
            DetailsCombine();

            dataGrid1.UnselectAll();
        }

        private bool DetailsCombine()
        {
            // Clone copies only the schema, so the chosen rows are imported into an empty table
            // with the master columns.
            DataTable newtb = m_dtMast.Clone();

            //선택된 견적서 불러오기
            int[] getSelectedRowIdx = dataGrid1.GetSelectedRowHandles();

            // At least two selected estimates are needed.
            if (getSelectedRowIdx == null || getSelectedRowIdx.Length <= 1)
            {
                MessageBox.Show("통합할 견적서를 선택하여주십시오.", Properties.Resources.Str01055);
                return false;
            }

            string checkCcode = string.Empty;
            int errCountCcode = 0;

            string checkVatType = string.Empty;
            int errCountVatType = 0;

            //견적서 불러오기
            foreach (int i in getSelectedRowIdx)
            {
                DataRowView rowView = dataGrid1.GetRow(i) as DataRowView;

                //선택 행의 코드 찾기
                if (rowView["midx"] != DBNull.Value)
                {
                    // Looks the row up in m_dtMast by comparing midx as text.
                    DataRow r = m_dtMast.AsEnumerable().FirstOrDefault(dr => dr["midx"].ToString() == rowView["midx"].ToString());

                    if (r != null)
                    {
                        // Each row is compared with the one before it; the empty start values skip
                        // the first row. Customer codes 5, 5, 7 give one mismatch, which is enough
                        // to refuse. VAT type is compared by its text label from the master query.
                        if (!string.IsNullOrEmpty(checkCcode) && checkCcode != r["ccode"].ToString())
                        {
                            errCountCcode++;
                        }

                        if (!string.IsNullOrEmpty(checkVatType) && checkVatType != r["vattype"].ToString())
                        {
                            errCountVatType++;
                        }

                        checkCcode = r["ccode"].ToString();
                        checkVatType = r["vattype"].ToString();

                        //통합 테이블로 데이터 옮기기
                        newtb.ImportRow(r);
                    }
                }
            }

            // Can be empty when no selected row had a midx or none was found in m_dtMast.
            if (newtb.Rows.Count == 0)
            {
                MessageBox.Show(Properties.Resources.MSG_NOT_SELECT, Properties.Resources.Str01055);
                return false;
            }

            if (errCountCcode > 0)
            {
                MessageBox.Show("거래처가 다른 견적서는 통합할 수 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            if (errCountVatType > 0)
            {
                MessageBox.Show("세액구분이 다른 견적서는 통합할 수 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            // Oldest estimate first, then lower midx, before the rows go to the combine dialog.
            // Field<DateTime> requires estidate to be a non-null date, and the earlier count check
            // keeps CopyToDataTable from getting an empty sequence.
            newtb = newtb.AsEnumerable()
                .OrderBy(row => row.Field<DateTime>("estidate"))
                .ThenBy(row => row.Field<int>("midx"))
                .CopyToDataTable();

            EstimateCombineDateDialog newSE = new EstimateCombineDateDialog(newtb);
            newSE.Owner = this;

            if (newSE.ShowDialog() == true)
            {
                // Midx of the estimate the dialog created.
                int midxSO = newSE.NewMasterIndex;

                // Yes shows only the new estimate through RefreshSheet(midxSO); No reruns the
                // normal filtered search.
                if (MsgBox.ShowYesNo(Properties.Resources.Str08358, Properties.Resources.Str08359) == MessageBoxResult.Yes)
                {
                    RefreshSheet(midxSO);
                }
                else 
                {
                    RefreshSheet();
                }

                return true;
            }

            return false;
        }
        #endregion
        #region [ACT] 삭제
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            // The delete authority check comes before anything else, so without it nothing is
            // asked or deleted.
            if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.DEL, false, true, true) == false)
                return;

            if (dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show("삭제할 내역을 선택하세요");
                return;
            }

            // The wait cursor stays for the whole delete, including the confirmation and both
            // progress passes.
            this.Cursor = System.Windows.Input.Cursors.Wait;
            DataDelete();
            this.Cursor = System.Windows.Input.Cursors.Arrow;

            dataGrid1.View.Focus();
        }

        /// <summary>
        /// 데이터를 삭제한다
        /// </summary>
        /// <returns>통과여부 리턴</returns>
        private bool DataDelete()
        {
            // Deletes the selected estimates one at a time and stops at the first failed
            // DeleteRow. The midx of each successful delete is gathered in temp2, and those rows
            // are then removed from m_dtMast whether or not the loop finished. Returns true only
            // when every selected estimate was deleted.
            bool isPassed = true;
            string midx = string.Empty;
            string temp2 = string.Empty;

            MessageBoxResult rv = MsgBox.ShowYesNo(Properties.Resources.MSG_DEL_YN, "견적서 삭제", false);
            if (rv == MessageBoxResult.No)
                return false;

            //상위 평션에서 검사함...

            double newVal = double.Parse(dataGrid1.SelectedItems.Count.ToString());
            var pd = new ProgressDialog();
            pd.Show(Owner, "견적서 삭제중", newVal);

            // Rows are removed from m_dtMast only after this loop, so the selection is not changed
            // while it is being enumerated.
            foreach (DataRowView record in dataGrid1.SelectedItems)
            {
                midx = record.Row["midx"].ToString();
                pd.Increase();
                if (!m_dbObject.DeleteRow(midx, false))
                {
                    this.Cursor = System.Windows.Input.Cursors.Arrow;
                    pd.Close();
                    isPassed = false;
                    break;
                }
                else
                {
                    // Deleting 12 and then 15 builds ",12,15"; Substring(1) drops the leading
                    // comma and Split gives 12 and 15.
                    temp2 += string.Format(",{0}", midx);
                }
            }
            pd.Close();

            // Runs after a partial failure too, so estimates already deleted disappear from the
            // grid even when the method returns false.
            if (temp2 != string.Empty)
            {
                var midxs = temp2.Substring(1).Split(',');
                pd = new ProgressDialog();
                pd.Show(Owner, Properties.Resources.Str05915, double.Parse(midxs.Length.ToString()));
                for (int i = 0; i < midxs.Length; i++)
                {
                    pd.Increase();
                    GVar.Db.DataRowDelete(m_dtMast, midxs[i]);  //DB에서 지워지고 DataTable에는 삭제가 안되기 때문에.
                }
                pd.Close();
            }

            // The success message and refocus happen only when no delete failed.
            if (isPassed == true)
            {
                FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false, 1000);
                dataGrid1.View.Focus();
            }
            else return false;
            return isPassed;
        }
        #endregion
        #endregion
    }
}
