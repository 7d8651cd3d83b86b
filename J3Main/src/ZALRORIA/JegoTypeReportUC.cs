/*
 * A tabbed stock report window with thirteen grids, dataGrid1 to dataGrid13, one per tab in that
 * order. The Query, Print and Excel buttons each switch on myTabCtrl.SelectedIndex, so tab index N
 * always acts on dataGrid(N+1) and RefreshSheet_(N+1). The constructor loads the per-user form and
 * grid settings before anything is shown. Closing hands the form settings back and saves each
 * grid's layout. Unmodified F5, F7 and F8 click the Query, Print and Excel buttons, so the keys
 * and the mouse follow the same handlers.
 */
namespace J3Main.ZALRORIA {
    using DevExpress.Data;
    using DevExpress.Xpf.Grid;
    using DevExpress.Xpf.Printing;
    using J3Main;
    using J3Main.DbObject;
    using J3Main.Modules;
    using MjLib;
    using MjWpfControls;
    using MjWpfForms;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    [DesignTimeVisible(false)]
    public partial class JegoTypeReportUC : MdiChildCommon {
        /// <summary>
        /// The query-building strings start empty rather than null, so they can be concatenated or
        /// compared before any value is set.
        /// </summary>
        private string m_sFieldName = string.Empty;
		private string m_sOrderRequest = string.Empty;
		private string m_sTableName2 = string.Empty;
		private string m_sWhere = string.Empty;
        private DataTable m_dtTable;
        private DataTable m_dtTable12;
        private GridSummaryItem gsCompanyTotalCnt;
        /// <summary>
        /// A single shared converter, so repeated length conversions do not create a new converter
        /// each time.
        /// </summary>
        private GridLengthConverter m_glc = new GridLengthConverter();
        /// <summary>
        /// Form-level user settings, assigned in the constructor and passed to ClosingCommon when
        /// the window closes.
        /// </summary>
        private IConfigManager m_cfgForm;
        /// <summary>
        /// Grid-level user settings, looked up through the form config's ID, so they must be
        /// created after m_cfgForm.
        /// </summary>
        private IConfigManager m_cfgGrid;
        private List<string> m_PerCentColName = new List<string>();
        private string m_TableName_D;
        private string m_TableName_M;
        private BizMode m_bizMode;
        private CustomersFindWindow.Params m_parm_cust;
        private EmployeesFindWindow.Params m_parm_emp;
        private ProjectFindWindow.Params m_parm_project;
        private bool mIsSearchMainBuyer = true;
        private string m_ocode;
        private bool m_bRefresh;
        private bool m_bCustHidden;
        private bool m_bViewMe;
        private bool m_bViewAdmin;
        private bool m_bShareView;
        private bool m_bSubTotalExportToXlsx;
        private bool m_bTalderio815Yn;
        private bool m_bAllalor_2022;
        private bool m_isAddrView;
        private bool m_bSpecialUpdate;
        private bool m_bcmbReturnRefresh;
        private bool m_bcmbSlipTypeRefresh;
        private int SumCount;
        private int RowCountJH;
        /// <summary>
        /// Starts at -1, the conventional "no row" index, rather than 0, which would be a real
        /// first row.
        /// </summary>
        private int tempVisibleIndex = -1;
        private List<GridColumn> mListGridColumn11 = new List<GridColumn>();
        private List<GridColumn> mListGridColumn4 = new List<GridColumn>();
        private List<GridColumn> mListGridColumn5 = new List<GridColumn>();
        private List<GridColumn> mListGridColumn8 = new List<GridColumn>();
        private string m_scode;
        /// <summary>
        /// Stays false until the Loaded handler has run InitControls; it is set even when that
        /// handler also called Close.
        /// </summary>
        private bool m_isLoadCombo = false;
        /// <summary>
        /// Callers can set this flag but not read it; only this class reads it, through the private
        /// getter.
        /// </summary>
        public bool m_isStockDailyCall{private get; set;}

        /// <summary>
        /// The settings key joins the class name and the business mode, for example
        /// "JegoTypeReportUC_" plus the mode's ToString text. Each mode therefore keeps its own
        /// form and grid settings.
        /// </summary>
        public JegoTypeReportUC(BizMode _bizmode)
        {
            this.InitializeComponent();
            this.m_cfgForm = GMod.GetUserConfig(base.GetType().Name + "_" + _bizmode.ToString(), 1);
            // Depends on m_cfgForm, so the order of these two lookups cannot be swapped.
            this.m_cfgGrid = GMod.GetUserGridConfig(this.m_cfgForm.GetID());
            this.m_bRefresh = false;
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            // The copy grid is reset before the confirmation prompt, so its sorting, data, totals,
            // columns and format conditions are cleared even when the user answers No.
            this.dataGrid_copy.ClearSorting();
            this.dataGrid_copy.ItemsSource = null;
            this.dataGrid_copy.TotalSummary.Clear();
            this.dataGrid_copy.Columns.Clear();
            this.dataview_copy.FormatConditions.Clear();
            string path = "";
            // Only an explicit No cancels the export. Yes is the default button, so pressing Enter
            // exports.
            if (System.Windows.MessageBox.Show("엑셀로 자료를 내보내기 하시겠습니까?", "엑셀 내보내기", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes) != MessageBoxResult.No)
            {
                int selectedIndex = this.myTabCtrl.SelectedIndex;
                // Each tab passes its own grid to Copy_excel and builds the export name from a
                // tab-specific prefix plus the login user's office name. For example, on tab 7
                // dataGrid8 is copied and the name ends with "_" and OfficeName.
                switch (selectedIndex)
                {
                    case 0:
                        this.Copy_excel(this.dataGrid1);
                        path = string.Format("LOCATION별_ITEM_재고현황_{0}", GVar.LoginUser.OfficeName);
                        break;

                    case 1:
                        this.Copy_excel(this.dataGrid2);
                        path = string.Format("공병재고금액_{0}", GVar.LoginUser.OfficeName);
                        break;

                    case 2:
                        this.Copy_excel(this.dataGrid3);
                        path = string.Format("단품별_재고금액(상세)_{0}", GVar.LoginUser.OfficeName);
                        break;

                    case 3:
                        this.Copy_excel(this.dataGrid4);
                        path = string.Format("단품별_재고금액_BIG100_{0}", GVar.LoginUser.OfficeName);
                        break;

                    case 4:
                        this.Copy_excel(this.dataGrid5);
                        path = string.Format("단품별_재고수량_BIG100_{0}", GVar.LoginUser.OfficeName);
                        break;

                    case 5:
                        this.Copy_excel(this.dataGrid6);
                        path = string.Format("매익률_하위상품_{0}", GVar.LoginUser.OfficeName);
                        break;

                    case 6:
                        this.Copy_excel(this.dataGrid7);
                        path = string.Format("매입처별_재고금액(단품별)_{0}", GVar.LoginUser.OfficeName);
                        break;

                    case 7:
                        this.Copy_excel(this.dataGrid8);
                        path = string.Format("매입처별_재고금액_{0}", GVar.LoginUser.OfficeName);
                        break;

                    case 8:
                        this.Copy_excel(this.dataGrid9);
                        path = string.Format("매장미진열_상품리스트_{0}", GVar.LoginUser.OfficeName);
                        break;

                    case 9:
                        this.Copy_excel(this.dataGrid10);
                        path = string.Format("섹션별_재고금액_{0}", GVar.LoginUser.OfficeName);
                        break;

                    case 10:
                        this.Copy_excel(this.dataGrid11);
                        path = string.Format("원장별_실사내역_{0}", GVar.LoginUser.OfficeName);
                        break;

                    case 11:
                        this.Copy_excel(this.dataGrid12);
                        path = string.Format("재고조사_집계표(단품별)_{0}", GVar.LoginUser.OfficeName);
                        break;

                    case 12:
                        this.Copy_excel(this.dataGrid13);
                        path = string.Format("재고조사_집계표(원장별)_{0}", GVar.LoginUser.OfficeName);
                        break;
                }
                // The tab index is read again here and passed with the name. If the index is
                // outside 0 to 12, no case runs, nothing is copied, and MakeExcel still gets an
                // empty path.
                this.MakeExcel(this.myTabCtrl.SelectedIndex, true, path);
            }
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing needs the "(GV)PrintYn" authority at VIEW_OR_USE level. Without it, only an
            // information message from the resources is shown and no print content is built.
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false, true))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068, "");
            }
            else
            {
                // One print content object is shared by all cases. Each case sets only the header
                // title and the orientation before opening the print dialog for that tab's grid.
                MjDataGridPrintContent content = new MjDataGridPrintContent();
                int selectedIndex = this.myTabCtrl.SelectedIndex;
                // Tabs 2, 5, 6 and 11 print in landscape and the rest in portrait. An index
                // outside 0 to 12 opens no dialog.
                switch (selectedIndex)
                {
                    case 0:
                        content.Header.Title = string.Format("LOCATION별_ITEM_재고현황_{0}", GVar.LoginUser.OfficeName);
                        content.IsLandscape = false;
                        this.dataGrid1.PrintDialog(content, false, null, true);
                        break;

                    case 1:
                        content.Header.Title = string.Format("공병재고금액_{0}", GVar.LoginUser.OfficeName);
                        content.IsLandscape = false;
                        this.dataGrid2.PrintDialog(content, false, null, true);
                        break;

                    case 2:
                        content.Header.Title = string.Format("단품별_재고금액(상세)_{0}", GVar.LoginUser.OfficeName);
                        content.IsLandscape = true;
                        this.dataGrid3.PrintDialog(content, false, null, true);
                        break;

                    case 3:
                        content.Header.Title = string.Format("단품별_재고금액_BIG100_{0}", GVar.LoginUser.OfficeName);
                        content.IsLandscape = false;
                        this.dataGrid4.PrintDialog(content, false, null, true);
                        break;

                    case 4:
                        content.Header.Title = string.Format("단품별_재고수량_BIG100_{0}", GVar.LoginUser.OfficeName);
                        content.IsLandscape = false;
                        this.dataGrid5.PrintDialog(content, false, null, true);
                        break;

                    case 5:
                        content.Header.Title = string.Format("매익률_하위상품_{0}", GVar.LoginUser.OfficeName);
                        content.IsLandscape = true;
                        this.dataGrid6.PrintDialog(content, false, null, true);
                        break;

                    case 6:
                        content.Header.Title = string.Format("매입처별_재고금액(단품별)_{0}", GVar.LoginUser.OfficeName);
                        content.IsLandscape = true;
                        this.dataGrid7.PrintDialog(content, false, null, true);
                        break;

                    case 7:
                        content.Header.Title = string.Format("매입처별_재고금액_{0}", GVar.LoginUser.OfficeName);
                        content.IsLandscape = false;
                        this.dataGrid8.PrintDialog(content, false, null, true);
                        break;

                    case 8:
                        content.Header.Title = string.Format("매장미진열_상품리스트_{0}", GVar.LoginUser.OfficeName);
                        content.IsLandscape = false;
                        this.dataGrid9.PrintDialog(content, false, null, true);
                        break;

                    case 9:
                        content.Header.Title = string.Format("섹션별_재고금액_{0}", GVar.LoginUser.OfficeName);
                        content.IsLandscape = false;
                        this.dataGrid10.PrintDialog(content, false, null, true);
                        break;

                    case 10:
                        content.Header.Title = string.Format("원장별_실사내역_{0}", GVar.LoginUser.OfficeName);
                        content.IsLandscape = false;
                        this.dataGrid11.PrintDialog(content, false, null, true);
                        break;

                    case 11:
                        content.Header.Title = string.Format("재고조사_집계표(단품별)_{0}", GVar.LoginUser.OfficeName);
                        content.IsLandscape = true;
                        this.dataGrid12.PrintDialog(content, false, null, true);
                        break;

                    case 12:
                        content.Header.Title = string.Format("재고조사_집계표(원장별)_{0}", GVar.LoginUser.OfficeName);
                        content.IsLandscape = false;
                        this.dataGrid13.PrintDialog(content, false, null, true);
                        break;
                }
            }
        }

        /// <summary>
        /// Reloads only the visible tab, mapping index N to RefreshSheet_(N+1) and always passing
        /// true. An index outside 0 to 12 returns without querying.
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            switch (this.myTabCtrl.SelectedIndex)
            {
                case 0:
                    this.RefreshSheet_1(true);
                    return;

                case 1:
                    this.RefreshSheet_2(true);
                    return;

                case 2:
                    this.RefreshSheet_3(true);
                    return;

                case 3:
                    this.RefreshSheet_4(true);
                    return;

                case 4:
                    this.RefreshSheet_5(true);
                    return;

                case 5:
                    this.RefreshSheet_6(true);
                    return;

                case 6:
                    this.RefreshSheet_7(true);
                    return;

                case 7:
                    this.RefreshSheet_8(true);
                    return;

                case 8:
                    this.RefreshSheet_9(true);
                    return;

                case 9:
                    this.RefreshSheet_10(true);
                    return;

                case 10:
                    this.RefreshSheet_11(true);
                    return;

                case 11:
                    this.RefreshSheet_12(true);
                    return;

                case 12:
                    this.RefreshSheet_13(true);
                    return;
            }
        }

        /// <summary>
        /// The form settings are handed to ClosingCommon first, then each of the thirteen report
        /// grids saves its own layout. dataGrid_copy is not saved here, since its columns are
        /// rebuilt from scratch on every export.
        /// </summary>
        private void MdiChildCommon_Closing(object sender, global::DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            base.ClosingCommon(this.m_cfgForm);
            this.dataGrid1.MjSaveLayout();
            this.dataGrid2.MjSaveLayout();
            this.dataGrid3.MjSaveLayout();
            this.dataGrid4.MjSaveLayout();
            this.dataGrid5.MjSaveLayout();
            this.dataGrid6.MjSaveLayout();
            this.dataGrid7.MjSaveLayout();
            this.dataGrid8.MjSaveLayout();
            this.dataGrid9.MjSaveLayout();
            this.dataGrid10.MjSaveLayout();
            this.dataGrid11.MjSaveLayout();
            this.dataGrid12.MjSaveLayout();
            this.dataGrid13.MjSaveLayout();
        }

        /// <summary>
        /// If InitControls reports failure, the window closes itself instead of staying open
        /// half-initialised.
        /// </summary>
        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            if (!this.InitControls())
            {
                this.Close();
            }
            // Runs whether or not Close was called above, so the flag only records that loading
            // finished, not that it succeeded.
            this.m_isLoadCombo = true;
        }

        /// <summary>
        /// Only F5, F7 and F8 with no modifier keys do anything. With Ctrl, Shift or Alt held, or
        /// for any other key, the handler returns without acting. e.Handled is never set, so the
        /// key keeps routing to other handlers.
        /// </summary>
        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        // Goes through the button click rather than calling the handler directly,
                        // so the key and the mouse share the same query path.
                        ControlsUtil.PerformClick(this.btnQuery);
                    }
                    return;

                case Key.F7:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnPrint);
                    }
                    return;

                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnExcel);
                    }
                    return;
            }
        }
    }
}
