/*
 * Runs a window that lists make slips in a master grid and a detail grid, with a separate setup
 * for each MakeType. The constructor creates the master and detail table objects, loads the user
 * config and the grid configs for this type, and picks the price column name. The Loaded event
 * fills the combo boxes, sets up the product search box and runs optional database patches.
 * ContentRendered then checks the user's rights and does the first data load. Later tab
 * activations reload the data only when NeedRefreshState asks for it. The form config in m_cfgForm
 * must exist before any handler runs, because the grid configs and the rights checks use its ID.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;
using MjLib;
using MjWpfControls;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// MakeSlipManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class MakeSlipManageUC : MdiChildCommon
    {
        /// <summary>
        /// Both table objects are built with BomMode.JEONG. The constructor sets the detail
        /// object's m_bAutoExpriation and m_bRealCalcYn flags.
        /// </summary>
        J3Main.DbObject.MakeListMstTable m_dbMst = null;
        J3Main.DbObject.MakeListDetTable m_dbDet = null;

        DataTable m_dtTableMst;
        DataTable m_dtTableDet;

        DataRow m_dtRowMst;

        DataTable m_dtTableBom;

        IConfigManager m_cfgForm;
        IConfigManager m_cfgGrid1;
        IConfigManager m_cfgGrid2;

        DataTable m_prodFindedTable = null;

        /// <summary>
        /// InitControls fills this by splitting the tab-stop setting on ';'. For example,
        /// "oname;sname;pname;qty" gives four column names.
        /// </summary>
        string[] m_gridTabStops;

        /// <summary>
        /// Set to true by the constructor. The first tab activation clears it and returns at once,
        /// so that activation neither refreshes the grid nor moves focus.
        /// </summary>
        bool m_isFirstActivate = false;

        private double m_dOldQty_2 = 0;

        MakeType m_MakeType;

        /// <summary>
        /// 0 means no refresh is pending. Any value above 0 refreshes on the next tab activation. A
        /// value of 1 passes true to DoRefreshSheet, and any other positive value passes false; the
        /// value is reset to 0 afterwards.
        /// </summary>
        public int NeedRefreshState { get; set; }
        private string m_bigo = string.Empty;

        /// <summary>
        /// The constructor sets this to one of "price", "price_backf", "price_backf_novat",
        /// "price_backa" or "price_backa_novat".
        /// </summary>
        private string sColPrice = "price";

        bool m_bShowEditorNo = false;

        public MakeSlipManageUC(MakeType _MakeType)
        {    
            InitializeComponent();
            ConnectEvents();
            m_dbMst = new MakeListMstTable(GVar.Db, BomMode.JEONG);
            m_dbDet = new MakeListDetTable(GVar.Db, BomMode.JEONG);

            m_dbDet.m_bAutoExpriation = true;


            // The make type goes into both the window name and the config ID, giving an ID such as
            // "MakeSlipManageUC_NORMAL", so each type keeps its own settings. The grid config IDs
            // add "_Mst" or "_Det" to that ID.
            this.Name = _MakeType.ToString();

            m_cfgForm = GMod.GetUserConfig(GetType().Name + "_" + _MakeType.ToString(),
                1);
            m_cfgGrid1 = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Mst");
            m_cfgGrid2 = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Det");

            m_MakeType = _MakeType;
            Title = Properties.Resources.Str08335;

            NeedRefreshState = 0;
            m_isFirstActivate = true;

            var pdb = new ProductTypeTable(GVar.Db);
            pdb.DbPatch();

            // Only NORMAL reads the PC price setting. Every other type uses "price" and leaves
            // m_bRealCalcYn unchanged.
            if (m_MakeType == MakeType.NORMAL)
            {
                // With this PC setting on, both price columns become read-only and the column name
                // comes from two ProfitReportUC settings. For example, rdoMoveAvg "False" with
                // chkAddVat "True" gives "price_backf", and rdoMoveAvg "True" with chkAddVat
                // "False" gives "price_backa_novat".
                if (GVar.ConfigPC.GetValue("실시간원가표시", "False") == "True")
                {
                    col_price.AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                    col2_price.AllowEditing = DevExpress.Utils.DefaultBoolean.False;

                    var N = GMod.GetUserConfig("ProfitReportUC", 1).GetValue("rdoMoveAvg", false.ToString());
                    var N2 = GMod.GetUserConfig("ProfitReportUC", 1).GetValue("chkAddVat", false.ToString());

                    // These are plain string comparisons against "False" and "True". Any
                    // rdoMoveAvg value other than "False" takes the backa branch, and any
                    // chkAddVat value other than "True" takes the novat branch.
                    if (N == false.ToString())
                    {
                        if (N2 == true.ToString())
                        {
                            sColPrice = "price_backf";
                        }    
                        else
                        {
                            sColPrice = "price_backf_novat";
                        }    
                    }
                    else
                    {
                        if (N2 == true.ToString())
                        {
                            sColPrice = "price_backa";
                        }
                        else
                        {
                            sColPrice = "price_backa_novat";
                        }
                    }

                    m_dbDet.m_bRealCalcYn = true;
                }
                else
                {
                    // With the setting off, prices can be edited and the plain price column is
                    // used.
                    col_price.AllowEditing = DevExpress.Utils.DefaultBoolean.True;
                    col2_price.AllowEditing = DevExpress.Utils.DefaultBoolean.True;
                    sColPrice = "price";

                    m_dbDet.m_bRealCalcYn = false;
                }
            }
            else
            {
                sColPrice = "price";
            }
        }
        #region 폼이벤트
        private void MdiChildCommon_MdiTabActivated(object sender, DevExpress.Xpf.Docking.Base.DockItemActivatedEventArgs e)
        {
            if (m_isFirstActivate)
            {
                m_isFirstActivate = false;
                return;
            }

            // The refresh runs before the focus call, so focus is set on the grid after its data
            // has been reloaded.
            if (NeedRefreshState > 0)
            {
                DoRefreshSheet(NeedRefreshState == 1);
                NeedRefreshState = 0;
            }

            BugFixGridFocus(dataGrid1, cmbOffice);
        }

        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load step fails, InitControls returns false and the window is closed.
            if (InitControls() == false)
            {
                Close();
            }

            // The product search window type follows PC settings in priority order: Dalvazo first,
            // then informal, then the standard window. bool.Parse throws if a stored value is not
            // "True" or "False".
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                ProductDalvazoFindWindow.Params p = new ProductDalvazoFindWindow.Params("")
                {
                    IsShowBoxData = false,
                    IsShowSetData = false,
                };
                fbProduct.Parms = p;
            }
            else if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                ProductInformalFindWindow.Params p = new ProductInformalFindWindow.Params("")
                {
                    IsShowBoxData = false,
                    IsShowSetData = false,
                };                
                fbProduct.Parms = p;
            }
            else
            {
                ProductFindWindow.Params p = new ProductFindWindow.Params("")
                {
                    IsShowBoxData = false,
                    IsShowSetData = false,
                };
                fbProduct.Parms = p;
            }

            // Each database patch runs only when its addon flag is enabled in the database config.
            if (GVar.ConfigDB.AddonExpriation)
            {
                DBPatch_Expriation();
            }

            if (GVar.ConfigDB.AddonLotManage)
            {
                DBPatch_LotCode();
            }
        }

        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            // A user without view/use rights has the window closed silently, because _isShowMsg is
            // false, and no data is loaded.
            if (GVar.Auth.CheckAuth(
                    m_cfgForm.GetID(),
                    AuthorityType.VIEW_OR_USE,
                    _isShowMsg: false)
                == false)
            {
                this.Close();
                return;
            }

            // A user without input rights can still view the data, but these ten master-grid
            // columns become read-only.
            if (GVar.Auth.CheckAuth(
                m_cfgForm.GetID(),
                AuthorityType.INPUT,
                _isShowMsg: false) == false)
            {
                this.dataGrid1.Columns["dealdate"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                this.dataGrid1.Columns["oname"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                this.dataGrid1.Columns["sname"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                this.dataGrid1.Columns["pname"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                this.dataGrid1.Columns["pnorm"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                this.dataGrid1.Columns["qty"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                this.dataGrid1.Columns["price"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                this.dataGrid1.Columns["pcucost"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                this.dataGrid1.Columns["pccost"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                this.dataGrid1.Columns["remarks"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
            }

            // This is the first data load, and it happens only after both rights checks.
            RefreshSheet(false);
        }

        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // The form config is saved first, then the master grid layout.
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        private void MdiChildCommon_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Each function key acts only when no modifier key is held. F4 deletes, F5 queries, F7
            // prints and F8 exports. PerformClick runs each button's own click handler.
            switch (e.Key)
            {
                case System.Windows.Input.Key.F4:
                    if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnDel);
                    }
                    break;
                case System.Windows.Input.Key.F5:
                    if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnQuery);
                    }
                    break;
                case System.Windows.Input.Key.F7:
                    if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnPrint);
                    }
                    break;
                case System.Windows.Input.Key.F8:
                    if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnExcel);
                    }
                    break;
            }
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // When the master table has more than one row, its last row is removed before printing
            // and AddEmptyRow adds a row back afterwards. A table with a single row is printed as
            // it is.
            bool bRemoveLastRow = false;
            if (m_dtTableMst.Rows.Count > 1)
            {
                bRemoveLastRow = true;
                m_dtTableMst.Rows.RemoveAt(m_dtTableMst.Rows.Count - 1);
            }

            MjWpfControls.MjDataGridPrintContent printContent = new MjWpfControls.MjDataGridPrintContent();
            printContent.Header.Title = Title;
            printContent.Header.LeftText = GVar.LoginUser.OfficeName;
            // The header's center text is the resource string, the start and end dates separated
            // by " ~ ", and a closing ")".
            printContent.Header.CenterText = Properties.Resources.Str04545 + " " +
                dtpDate.SelectedDate1.ToShortDateString() + " ~ " +
                dtpDate.SelectedDate2.ToShortDateString() + ")";
            printContent.IsLandscape = true;
            dataGrid1.PrintDialog(printContent);

            if (bRemoveLastRow)
            {
                AddEmptyRow();
            }
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1);
        }

        private void btnExcelImport_Click(object sender, RoutedEventArgs e)
        {
            // The import window opens only for users with view/use rights on "MakeSlipImportUC".
            // Other users get no message.
            if (GVar.Auth.CheckAuth(
                    "MakeSlipImportUC",
                    AuthorityType.VIEW_OR_USE,
                    _isShowMsg: false) == false)
                return;

            MdiChildCommon win = new MakeSlipImportUC();
            ((MainWindow)System.Windows.Application.Current.MainWindow).MdiChildShow(win);
        }
        #endregion
        #region 자료처리
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet(false);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {            
            Close();
        }

        /// <summary>
        /// A query from the search box goes through btnQuery, so it takes the same path as pressing
        /// F5.
        /// </summary>
        private void searchManageBox_Query(object sender, EventArgs e)
        {
            ControlsUtil.PerformClick(btnQuery);
        }

        private bool InitControls()
        {
            // The shared load step must succeed before any control is filled.
            if (LoadedCommon(m_cfgForm) == false)
                return false;

            FillComboBoxUtil.Fill(cmbProductCategory, ProductCategoryTable.GetFillComboBoxData(true), FillComboBoxUtil.TopItemType.ALL, null);
            // The office combo defaults to the login user's office. The storehouse list is limited
            // to that office, and the line combo uses the saved "cmbLine" value, which defaults to
            // "-1".
            FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);            
            FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(GVar.LoginUser.OfficeCode), FillComboBoxUtil.TopItemType.ALL, null);
            FillComboBoxUtil.Fill(cmbLine, MakeLineTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbLine", "-1"));

            InitSpread();

            // Boolean.Parse throws if the stored value is not "True" or "False".
            chkSetBuyPrice.IsChecked = Boolean.Parse(m_cfgForm.GetValue("원가계산시 매입가적용", bool.TrueString));

            // "oname" and "sname" always come first, followed by the saved list, which defaults to
            // "pname;qty".
            string sGridEnterTabStops = "oname;sname;" + m_cfgForm.GetValue("StockMove_MainGrid_TabStop", "pname;qty");
            if (sGridEnterTabStops.Length > 0)
            {
                if (sGridEnterTabStops.Contains("box_qty;") || sGridEnterTabStops.Contains("bowl_qty;") || sGridEnterTabStops.Contains("pce_qty;"))
                {
                    // Old column names followed by ';' are renamed and the result is written back
                    // to the config. For example, "oname;sname;box_qty;qty" becomes
                    // "oname;sname;qty_box;qty".
                    sGridEnterTabStops = sGridEnterTabStops.Replace("box_qty;", "qty_box;").Replace("bowl_qty;", "qty_bowl;").Replace("pce_qty;", "qty_ea;");
                    m_cfgForm.SetValue("StockMove_MainGrid_TabStop", sGridEnterTabStops);
                }
            }
            m_gridTabStops = sGridEnterTabStops.Split(';');

            if (GVar.ConfigDB.AddonMesLink)
            {
                // The MES dock panel and its separator are shown only when the MES addon is
                // enabled.
                dck_Mes.Visibility = Visibility.Visible;
                sep_Mes.Visibility = Visibility.Visible;
            }
            return true;
        }

        private void InitSpread()
        {
            // The master grid is set up before the detail grid.
            InitSpread_Mst();
            InitSpread_Det();
        }
        #endregion
    }
}
