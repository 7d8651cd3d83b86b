/*
 * Edits a door or frame production work order on three levels: a sale-order master row, its detail
 * rows in dataGrid1, and the raw-material rows of the focused detail row in dataGrid2, where each
 * raw row carries a lot summary. Window_Loaded runs InitControls and then RefreshDataTable, which
 * clears the screen, loads the master, shows it and fills the detail grid. Edits are stored at
 * once: master fields through UpdateMaster, grid cells through the CellValueChanged handlers. The
 * first product of an unsaved slip inserts the master first. MasterIndex (-1 while no master is
 * stored), m_dtRowMst, m_dtRowDet, m_dtRowCust and m_prodFindedTable are shared by these steps,
 * and each grid keeps a trailing blank row for input.
 */
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using DevExpress.XtraReports.UI;
using DevExpress.XtraPrinting;
using J3Main.BaseClasses;
using J3Main.BaseClasses.Report;
using J3Main.DbObject;
using J3Main.Modules;
using MjWpfControls;
using MjWpfForms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Printing;
using System.Linq;
using System.Printing;
using System.Text;
using System.Windows;
using System.Windows.Input;

using MjLib;
using System.Windows.Controls;
using J3Main.Properties;
using System.Windows.Media;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Editors;

namespace J3Main
{
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class MakeOrdBelnenorManageUC : MdiChildCommon
    {
        #region Constants

        /// <summary>
        /// Table names placed into the SQL text of LoadMaster, GetSqlSelect and RefreshSheet_Raw;
        /// they are readonly and assigned only in the constructor.
        /// </summary>
        private readonly string MST_TABLE_NAME;
        private readonly string DET_TABLE_NAME;
        private readonly string RAW_TABLE_NAME;

        /// <summary>
        /// Table helpers that create new rows and perform the inserts, updates and deletes. The
        /// detail helper is built with BelnenorMakeType.BASIC, while the raw helper receives the
        /// screen's own make type.
        /// </summary>
        private SaleOrderMstTable m_dbMst;
        private SaleOrderDetTable m_dbDet;
        private MakeOrdBelnenorRawTable m_dbRaw;

        #endregion

        #region Members

        /// <summary>
        /// midx of the master row on screen. -1 means no master row is stored yet, and many
        /// handlers test for it before writing to the database. RefreshDataTable and InsertMaster
        /// set it; NewMaster and ClearScreen reset it to -1.
        /// </summary>
        public int MasterIndex { get; private set; }

        /// <summary>
        /// m_dtTableMst holds the single master row and m_dtTableDet is dataGrid1's source.
        /// m_dtTableRaw is dataGrid2's source and holds only the raw rows of one detail row. A
        /// reload replaces these tables, while ClearScreen only empties them.
        /// </summary>
        private DataTable m_dtTableMst;
        private DataTable m_dtTableDet;
        private DataTable m_dtTableRaw;

        /// <summary>
        /// Result of the most recent product search in a pname Validate handler. The
        /// CellValueChanged handler that follows reads its row count to store every selected
        /// product, so the search must run before the cell value is committed.
        /// </summary>
        private DataTable m_prodFindedTable = null;

        /// <summary>
        /// m_dtRowMst is the master row being edited. m_dtRowDet is the detail row whose raw
        /// materials are shown; it is set when grid1's focus changes and after each detail insert.
        /// m_dtRowCust is the customer row read by the price, VAT, discount and credit-limit code.
        /// </summary>
        private DataRow m_dtRowMst = null;
        private DataRow m_dtRowDet = null;
        private DataRow m_dtRowCust = null;

        /// <summary>
        /// Form configuration plus one layout configuration per grid. The form configuration's ID
        /// also serves as the key for the authority checks.
        /// </summary>
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid1;
        private IConfigManager m_cfgGrid2;

        /// <summary>
        /// True from NewMaster until LoadMaster loads a stored master. While it is set,
        /// CheckEditable checks INPUT rather than EDIT authority and the master's data_updated
        /// stamp is not written.
        /// </summary>
        private bool m_isNewMaster = false;
        /// <summary>
        /// Raised for the duration of RefreshMaster, so the control change handlers ignore values
        /// written by code rather than typed by the user.
        /// </summary>
        private bool m_isRefreshMaster = false;
        /// <summary>
        /// Set in Window_ContentRendered when the user lacks INPUT authority; each write path
        /// checks it and stops with a notice.
        /// </summary>
        private bool m_isReadOnlyAuth = false;
        /// <summary>
        /// Reset by ClearScreen. InputProduct uses it to run FnPrice.EmptyChecker.Check only for
        /// the first product entered after a clear.
        /// </summary>
        private bool m_isRefreshEmptyChecker = false;
        private string m_sCheckAuthName;
        /// <summary>
        /// Set by RefreshMaster when both the order date and the delivery date fall on or before
        /// the last closing date. While it is set, CheckEditable and UpdateDetail refuse edits.
        /// </summary>
        private bool m_isClosedData = false;

        /// <summary>
        /// Drives the door or frame behaviour: title, colours, visible columns, customer label,
        /// report and raw-table helper. Most branches test for DOOR and treat every other value as
        /// frame; InitControls tests for FRAME instead.
        /// </summary>
        private BelnenorMakeType m_MakeType;

        private double m_dOldQty_1 = 0;
        private double m_dOldQty_2 = 0;

        #endregion

        #region Public Methods

        /// <summary>
        /// Opens the screen on a new, unsaved slip by passing -1 as the master index.
        /// </summary>
        public MakeOrdBelnenorManageUC(BelnenorMakeType _MakeType)
            : this(_MakeType, -1)
        {
        }

        /// <summary>
        /// Product codes already placed on this slip. RefreshSheet adds the codes of loaded rows,
        /// and InputProduct adds each chosen product and copies the list into the array. For any
        /// code found in the array, CellValueChanged_QtyOrPrice skips the multi-price lookup and
        /// keeps the row's current price.
        /// </summary>
        int[] m_iTmpPcode = { -1 };
        System.Collections.Generic.List<int> intermediate_list = new List<int>();

        /// <summary>
        /// Stores the make type and master index, applies the type-specific title and colours, and
        /// builds the table helpers and configurations. No order data is read until Window_Loaded.
        /// </summary>
        public MakeOrdBelnenorManageUC(BelnenorMakeType _MakeType, int _masterIndex)
        {
            InitializeComponent();

            this.MasterIndex = _masterIndex;

            m_isClosedData = false;
            m_isReadOnlyAuth = false;

            m_MakeType = _MakeType;

            this.MST_TABLE_NAME = "sale_ord_m";
            this.DET_TABLE_NAME = "sale_ord_d";

            this.RAW_TABLE_NAME = "makeord_belnenor_w";

            #region backPanel
            SolidColorBrush brush = new SolidColorBrush();

            // Door screens get the door title, the enum name as control Name and the SALE
            // background. Every other type gets the frame title and the BOTH background. The two
            // kinds also use a different colour for the sub panel.
            if (m_MakeType == BelnenorMakeType.DOOR)
            {
                this.Title = "작업지시서 등록 [문짝]";
                this.Name = BelnenorMakeType.DOOR.ToString();
                ControlsUtil.SetDocumentPanelBackground_Belnenor(this.backPanel, BizMode.SALE, true);
                brush.Color = System.Windows.Media.Color.FromArgb(0xFF, 0xEE, 0xEE, 0xEE);


            }
            else
            {
                this.Title = "작업지시서 등록 [문틀]";
                this.Name = BelnenorMakeType.FRAME.ToString();
                ControlsUtil.SetDocumentPanelBackground_Belnenor(this.backPanel, BizMode.BOTH, true);
                brush.Color = System.Windows.Media.Color.FromArgb(0xFF, 0xD8, 0xED, 0xD8);
            }
            #endregion
            wrpSub2.Background = brush;

            // Master and detail are always opened in SALE mode; only the raw helper depends on the
            // make type.
            m_dbMst = new SaleOrderMstTable(GVar.Db, BizMode.SALE);
            m_dbDet = new SaleOrderDetTable(GVar.Db, BizMode.SALE, BelnenorMakeType.BASIC);

            m_dbRaw = new MakeOrdBelnenorRawTable(GVar.Db, m_MakeType);

            // The configuration key joins the class name and make type, e.g.
            // "MakeOrdBelnenorManageUC_DOOR", so door and frame screens keep separate settings.
            // The grid keys append "_1" and "_2" to the form ID.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name + "_" + m_MakeType.ToString(), 1);
            m_cfgGrid1 = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_1");
            m_cfgGrid2 = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_2");

            // Authority area passed to CheckEditable, which checks against the class name and this
            // SALE area rather than the form ID.
            m_sCheckAuthName = BizMode.SALE.ToString();

        }

        #endregion

        #region Implements

        /// <summary>
        /// Runs the setup steps in order and closes the screen at the first one that fails. For the
        /// parameterless constructor, RefreshDataTable receives -1 and produces a blank slip.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            txtRemarks.MaxLength = 100;

            if (!LoadedCommon(m_cfgForm))
            {
                Close();
                return;
            }

            if (!InitControls())
            {
                Close();
                return;
            }

            if (!RefreshDataTable(MasterIndex))
            {
                Close();
                return;
            }

            fbCustomer.Focus();
        }

        /// <summary>
        /// Fills the office combo with the login user's office selected and sets up the customer
        /// finder for sales. Frame screens also get their customer-name and address panels. There
        /// is no failure path, so it returns true.
        /// </summary>
        private bool InitControls()
        {
            //공용
            string sOcodeArray = String.Empty;
            // With the offices-director add-on the combo data is requested with option 1,
            // otherwise with option 0; both variants preselect the login office.
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                FillComboBoxUtil.Fill(cmbOfficeCategory, OfficesTable.GetFillComboBoxData(false, 1), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            }
            else
            {
                FillComboBoxUtil.Fill(cmbOfficeCategory, OfficesTable.GetFillComboBoxData(false, 0), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            }

            #region fbCustomer
            CustomersFindWindow.Params pForCust = new CustomersFindWindow.Params(String.Empty);
            pForCust.BizMode = BizMode.SALE;
            fbCustomer.Parms = pForCust;


            // Frame screens label the customer field differently and show two extra master fields,
            // which are stored as belnenor_custnm and belnenor_addr.
            if (m_MakeType == BelnenorMakeType.FRAME)
            {
                lblCustomer.Content = "인정서발주처:";
                dpBelnenor_CustNm.Visibility = Visibility.Visible;
                dpBelnenor_Addr.Visibility = Visibility.Visible;
            }
            else
            {
                lblCustomer.Content = Properties.Resources.Str00517;
                dpBelnenor_CustNm.Visibility = Visibility.Collapsed;
                dpBelnenor_Addr.Visibility = Visibility.Collapsed;
            }
            #endregion

            InitSpread();

            return true;
        }

        private void InitSpread()
        {
            InitSpread_Det();
            InitSpread_Raw();
        }

        /// <summary>
        /// Applies the detail grid style, the number formats and the type-specific column hiding.
        /// Hidden columns are also removed from the column chooser, so users cannot bring them back
        /// through the grid.
        /// </summary>
        private void InitSpread_Det()
        {

            dataGrid1.SetMjStyle(m_cfgGrid1, this, MjDataGrid.MjDataGridStyle.DETAIL, MjDataGrid.CustomSummaryType.None);
            // Quantity columns use the configured quantity decimals, while thickness, width and
            // height are shown as whole numbers.
            dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);

            dataGrid1.SetColumnTypeNumber("belnenor_thickness", 0, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("belnenor_width", 0, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("belnenor_height", 0, false, false, true, false);

            dataGrid1.SetColumnTypeNumber("belnenor_left_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("belnenor_right_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("belnenor_both_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);

            // Door screens hide the frame-only columns such as thickness, hinge bar and paint.
            // Other types hide the door-only front, back and door-norm columns.
            if (m_MakeType == BelnenorMakeType.DOOR)
            {
                dataGrid1.Columns.GetColumnByFieldName("belnenor_thickness").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("belnenor_thickness").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("belnenor_hingebar").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("belnenor_hingebar").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("belnenor_habu").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("belnenor_habu").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("belnenor_gap").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("belnenor_gap").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("belnenor_pin_p").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("belnenor_pin_p").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("belnenor_key_k").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("belnenor_key_k").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("belnenor_anka_k").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("belnenor_anka_k").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("belnenor_pin_f").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("belnenor_pin_f").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("belnenor_cover").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("belnenor_cover").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("belnenor_paint").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("belnenor_paint").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("belnenor_lacquer").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("belnenor_lacquer").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("belnenor_baegob").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("belnenor_baegob").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("belnenor_condens").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("belnenor_condens").ShowInColumnChooser = false;
            }
            else
            {
                dataGrid1.Columns.GetColumnByFieldName("belnenor_front").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("belnenor_front").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("belnenor_back").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("belnenor_back").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("belnenor_door_norm").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("belnenor_door_norm").ShowInColumnChooser = false;
            }           

            // The creator and updater columns show employee names through combo items loaded from
            // the employees table.
            cmbColDataCreator1.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater1.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
        }

        /// <summary>
        /// The raw grid's make-type column gets its items from the code dictionary, and its
        /// quantity column uses the configured decimals.
        /// </summary>
        private void InitSpread_Raw()
        {
            dataGrid2.SetMjStyle(m_cfgGrid2, this, MjDataGrid.MjDataGridStyle.DETAIL, MjDataGrid.CustomSummaryType.None);

            cmbColMaketype.ItemsSource = GMod.GetCodeDictionary(CodeType.MakeType);
            dataGrid2.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);

            cmbColDataCreator2.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater2.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
        }

        /// <summary>
        /// Authority is checked once the content is rendered. Without VIEW_OR_USE the screen
        /// closes. Without INPUT it turns read-only, and the new and delete buttons are disabled
        /// while find and print stay usable.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            //현재 화면에 대한 VIEW/USE 권한이 없으면 화면을 닫는다. 
            if (!GVar.Auth.CheckAuth(m_cfgForm.GetID(), AuthorityType.VIEW_OR_USE))
            {
                Close();
                return;
            }

            //현재 화면에 대한 INPUT 권한이 없으면 READ-ONLY로 거시기 한다.
            if (!GVar.Auth.CheckAuth(m_cfgForm.GetID(), AuthorityType.INPUT))
            {
                m_isReadOnlyAuth = true;
                SetInputEnabled(false);
                this.btnNew.IsEnabled = false;
                this.btnDel.IsEnabled = false;                
                this.btnDelAll.IsEnabled = false;             
            }
        }

        /// <summary>
        /// A stored master whose detail table holds at most one row (only the blank input row) is
        /// deleted through DeleteEmptyMaster, so closing leaves no empty order behind. The form
        /// settings and both grid layouts are saved afterwards.
        /// </summary>
        private void Window_Closing(object sender, ItemCancelEventArgs e)
        {
            if (MasterIndex != -1 && m_dtTableDet != null && m_dtTableDet.Rows.Count <= 1)
            {
                //입력한 상품이 하나도 없고, 빈 칸이 하나 남아있으면 자료를 삭제해준다.
                m_dbMst.DeleteEmptyMaster(MasterIndex);
            }

            this.ClosingCommon(m_cfgForm);

            dataGrid1.MjSaveLayout();
            dataGrid2.MjSaveLayout();            
        }

        /// <summary>
        /// Re-applies the grid focus handling whenever the MDI tab becomes active.
        /// </summary>
        private void Window_MdiTabActivated(object sender, DockItemActivatedEventArgs ea)
        {
            BugFixGridFocus(dataGrid1, cmbOfficeCategory);
        }

        /// <summary>
        /// The function keys trigger toolbar buttons only when no modifier is held: F2 new slip, F3
        /// find, F4 delete detail rows, F5 delete raw rows, F9 print the work order. Escape closes
        /// the screen only while grid1 has no active editor, so an open cell editor gets Escape
        /// first.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F2:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) break;
                    ControlsUtil.PerformClick(this.btnNew);
                    e.Handled = true;
                    break;
                case Key.F3:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) break;
                    ControlsUtil.PerformClick(this.btnFind);
                    e.Handled = true;
                    break;
                case Key.F4:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) break;
                    ControlsUtil.PerformClick(this.btnDel);
                    e.Handled = true;
                    break;
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) break;
                    ControlsUtil.PerformClick(this.btnDel_Raw);
                    e.Handled = true;
                    break;              
                case Key.F9:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) break;
                    ControlsUtil.PerformClick(this.btnPrint_MakeOrd);
                    e.Handled = true;
                    break;
                case Key.Escape:
                    if (dataGrid1.View.ActiveEditor != null) return;
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnClose);
                        e.Handled = true;
                    }

                    break;
            }
        }

        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            DoNewSlip();
        }

        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            // The find window searches within the office selected in the combo. Only a confirmed
            // dialog with a positive master index reloads the screen.
            MakeOrdBelnenorFindWindow find = new MakeOrdBelnenorFindWindow(m_MakeType);

            find.Owner = this.Owner;
            find.m_ocode = int.Parse(cmbOfficeCategory.SelectedValue.ToString());

            if (find.ShowDialog() == true && find.ResultMasterIdx > 0)
            {
                RefreshDataTable(find.ResultMasterIdx);
            }
        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            // Authority is checked here and again inside DeleteDetail. When at least one row was
            // removed, a stored master also gets its data_updated stamp refreshed.
            if (!GVar.Auth.CheckAuth(m_cfgForm.GetID(), AuthorityType.DEL)) return;

            if (DeleteDetail(false) > 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this);
                //자료 삭제시 master쪽 data_updater, data_updated가 바껴야 함
                if (!m_isNewMaster) UpdateMaster("data_updated");
            }
        }

        private void btnRowInsert_Click(object sender, RoutedEventArgs e)
        {
            // Read-only users get a notice instead of a new row.
            if (m_isReadOnlyAuth)
            {
                MsgBox.ShowInformation(Properties.Resources.Str06250, "");
                return;
            }

            // m_dbDet decides the list index at which a row may be inserted relative to the
            // focused row; a negative result means no insert. The new blank row is then focused
            // and its editor opened.
            int listIndex = m_dbDet.GetListIndexValidInsertRow(m_dtTableDet, dataGrid1, tableView1.FocusedRowHandle);
            if (listIndex >= 0)
            {
                AddNewRow(listIndex);
                tableView1.FocusedRowHandle = dataGrid1.GetRowHandleByListIndex(listIndex);
                if (tableView1.ActiveEditor == null) tableView1.ShowEditor();
            }

        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnDelAll_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.Auth.CheckAuth(m_cfgForm.GetID(), AuthorityType.DEL)) return;

            // After deleting everything the screen starts a new slip, and that step's ClearScreen
            // removes the now-empty master.
            if (DeleteDetail(true) > 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this);
                DoNewSlip();
            }
        }

        private void btnDel_Raw_Click(object sender, RoutedEventArgs e)
        {
            #region 체크
            // The raw grid can only be changed while raw rows are loaded for a detail row.
            if (m_dtTableRaw == null) return;
            if (m_dtTableRaw.Rows.Count == 0) return;
            #endregion

            if (DeleteDetail_Raw(false) > 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this);
            }
        }

        private void btnRowInserdt_Raw_Click(object sender, RoutedEventArgs e)
        {
            #region 체크
            if (m_dtTableRaw == null) return;
            if (m_dtTableRaw.Rows.Count == 0) return;

            if (m_isReadOnlyAuth)
            {
                MsgBox.ShowInformation(Properties.Resources.Str06250, "");
                return;
            }
            #endregion

            // Same insertion rule as in the detail grid, applied to the raw table through m_dbRaw.
            int listIndex = m_dbRaw.GetListIndexValidInsertRow(m_dtTableRaw, dataGrid2, tableView2.FocusedRowHandle);
            if (listIndex >= 0)
            {
                AddNewRow_Raw(listIndex);
                tableView2.FocusedRowHandle = dataGrid2.GetRowHandleByListIndex(listIndex);
                if (tableView2.ActiveEditor == null) tableView2.ShowEditor();
            }

        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {

            // Printing the grid requires the global print permission "(GV)PrintYn". dataGrid1 is
            // printed in portrait with the screen title as header.
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }
            MjDataGridPrintContent printContent = new MjDataGridPrintContent();
            printContent.Header.Title = this.Title;
            printContent.IsLandscape = false;

            dataGrid1.PrintDialog(printContent);

        }

        /// <summary>
        /// Requires at least one installed print queue, a master number on screen, a stored master,
        /// and at least one detail row besides the blank input row. Door screens print report type
        /// 0 and all others type 1.
        /// </summary>
        private void btnPrint_MakeOrd_Click(object sender, RoutedEventArgs e)
        {
            #region 체크
            PrintServer pServer = new PrintServer();
            if (pServer.GetPrintQueues().Count() == 0)
            {
                MessageBox.Show(Properties.Resources.Str04062, Properties.Resources.Str01055);
                return;
            }
            if (m_dtTableDet.Rows.Count < 1 || txtMidx.Text.Trim().Equals(string.Empty))
            {
                MsgBox.ShowError(Properties.Resources.Str04054);
                return;
            }
            // A detail count of one means only the blank input row exists, so there is nothing to
            // print.
            if (MasterIndex == -1 || m_dtTableDet.Rows.Count <= 1)
            {
                MsgBox.ShowInformation("작업지시서를 출력할 자료가 등록되지 않았습니다.");
                return;
            }
            #endregion

            if (m_MakeType == BelnenorMakeType.DOOR)
            {
                PrintMakeOrderReport(0);
            }
            else
            {
                PrintMakeOrderReport(1);
            }

         }

        /// <summary>
        /// Builds the door or frame report from the master table, the detail table and the customer
        /// row. It then shows the report in a maximized modal preview owned by the hosting window,
        /// with the open, save, document-map and send buttons hidden. The pages are built in the
        /// foreground with CreateDocument(false) on A4 paper before the preview opens.
        /// </summary>
        private void PrintMakeOrderReport(int _iType)
        {
           XtraReport report = null;            
            if (_iType == 0)
            {
                report = new MakeOrdBelnenorDoorReport(m_dtTableMst, m_dtTableDet, m_dtRowCust);
            }
            if (_iType == 1)
            {
                report = new MakeOrdBelnenorFrameReport(m_dtTableMst, m_dtTableDet, m_dtRowCust);
            }

            PrintingSystemBase _printSystem;
            _printSystem = report.PrintingSystem;

            if (_printSystem.GetCommandVisibility(PrintingSystemCommand.Scale) != CommandVisibility.All)
            {
                _printSystem.SetCommandVisibility(PrintingSystemCommand.Scale, CommandVisibility.All);
            }
            if (_printSystem.GetCommandVisibility(PrintingSystemCommand.MultipleSinglePage) != CommandVisibility.All)
            {
                _printSystem.SetCommandVisibility(PrintingSystemCommand.MultipleSinglePage, CommandVisibility.All);
            }

            DocumentPreviewWindow previewWindow = new DocumentPreviewWindow();
            previewWindow.Owner = Window.GetWindow(this);
            previewWindow.WindowState = WindowState.Maximized;

            MjXtraReportPreviewModel previewModel = new MjXtraReportPreviewModel(report, previewWindow);
            previewModel.IsOpenButtonVisible = false;
            previewModel.IsSaveButtonVisible = false;
            previewModel.IsDocumentMapVisible = false;
            previewModel.IsSendVisible = false;  

            previewWindow.Model = previewModel;

            report.PaperKind = PaperKind.A4;
            report.CreateDocument(false);

            previewWindow.ShowDialog();

        }

        private string GetRowKey(int _rowHandle)
        {
            if (_rowHandle < 0) 
                return null;
            else
                return (dataGrid1.GetRow(_rowHandle) as DataRowView).Row[m_dbDet.KeyField2].ToString();
        }

        /// <summary>
        /// Clears the screen, which may delete the previous empty master, then resets the master
        /// row and writes it to the controls. No detail row is added here; fbCustomer_AfterFind
        /// adds the first blank row once a customer is chosen.
        /// </summary>
        private bool DoNewSlip()
        {
            ClearScreen();
            NewMaster(0);

            if (!RefreshMaster(false)) return false;

            fbCustomer.Focus();

            return true;
        }

        #endregion

        #region DB IO

        /// <summary>
        /// ClearScreen must run before MasterIndex changes, because it checks the previous index to
        /// delete an empty master. The master is then loaded and shown and the detail grid filled,
        /// and any step returning false stops the chain. btnFind_Click calls this to load the
        /// chosen master.
        /// </summary>
        public bool RefreshDataTable(int _masterIndex)
        {
            ClearScreen();

            this.MasterIndex = _masterIndex;

            if (!LoadMaster()) return false;
            if (!RefreshMaster(false)) return false;

            if (!RefreshSheet()) return false;

            return true;
        }

        /// <summary>
        /// Loads the master with creator and updater names through inner joins on employees. A
        /// master whose creator or updater code has no employee row therefore comes back as not
        /// found.
        /// </summary>
        private bool LoadMaster()
        {
            StringBuilder _sb = new StringBuilder();

            _sb.Append("select s.*");
            _sb.Append(" , e1.name AS data_updater_name, e2.name AS data_creator_name ");
            _sb.AppendFormat(" from {0} s", this.MST_TABLE_NAME);
            _sb.Append(" inner join employees e1 on s.data_updater=e1.code");
            _sb.Append(" inner join employees e2 on s.data_creator=e2.code");
            _sb.AppendFormat(" where s.midx = {0}", MasterIndex);

            string sQry = _sb.ToString();

            // m_dtRowMst is released before the old table is disposed, so it does not keep
            // pointing into that table.
            if (m_dtTableMst != null)
            {
                m_dtRowMst = null;
                m_dtTableMst.Dispose();
            }
            // A null table means the query itself failed, not that the row is missing.
            m_dtTableMst = GVar.Db.GetDataTable(sQry);

            //조회오류(주로 네트워크나 다른 문제) 발생시
            if (m_dtTableMst == null) return false;


            // For a new slip the query still supplies the column layout, and NewMaster builds a
            // fresh row in it. For a stored master, zero rows means the row is gone, and the load
            // is aborted after a message.
            if (MasterIndex == -1)
            {
                NewMaster();
            }
            else
            {
                m_isNewMaster = false;

                //삭제되었다거나 한 경우
                if (m_dtTableMst.Rows.Count == 0)
                {
                    MessageBox.Show(string.Format(Properties.Resources.Str04066, MasterIndex));
                    return false;
                }

                m_dtRowMst = m_dtTableMst.Rows[0];
            }

            return true;
        }

        /// <summary>
        /// Marks the slip as new, forces MasterIndex to -1 and replaces the master table content
        /// with one fresh row from m_dbMst. All four dates default to today. Office and make type
        /// come from the login user and the screen, and creator and updater are the login user.
        /// AcceptChanges makes the row start with no pending changes.
        /// </summary>
        private void NewMaster(int _ccode = 0)
        {
            m_isNewMaster = true;

            if (MasterIndex != -1) MasterIndex = -1;

            m_dtTableMst.Clear();
            m_dtRowMst = m_dbMst.GetNewRow(m_dtTableMst);

            int iOrderStatus = Convert.ToInt32(m_cfgForm.GetValue("기본주문상태", "1"));
            m_dtRowMst["orddate"] = DateTime.Today;
            m_dtRowMst["deliverydate"] = DateTime.Today;
            m_dtRowMst["dealdate"] = DateTime.Today;
            m_dtRowMst["dlvdate"] = DateTime.Today;
            m_dtRowMst["ocode"] = GVar.LoginUser.OfficeCode;
            m_dtRowMst["belnenor_type"] = (int)m_MakeType;

            m_dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            m_dtRowMst["data_creator_name"] = GVar.LoginUser.UserName;

            m_dtRowMst["data_updater"] = GVar.LoginUser.UserCode;
            m_dtRowMst["data_updater_name"] = GVar.LoginUser.UserName;
            m_dtRowMst.AcceptChanges();
        }

        /// <summary>
        /// Fills the detail grid. For a new slip whose table already exists it only clears the
        /// rows. Otherwise it queries the details ordered by col_orderby and seq, keys them on
        /// KeyField2 and binds the grid; on the first load of a new slip, the query with midx -1
        /// supplies the table layout. A stored master then gets a trailing blank row, its product
        /// codes are recorded, and focus goes to the last row's name column.
        /// </summary>
        private bool RefreshSheet()
        {
            if (MasterIndex == -1 && m_dtTableDet != null)
            {
                m_dtTableDet.Clear();
            }
            else
            {
                StringBuilder _sb = new StringBuilder();
                _sb.Append(GetSqlSelect());
                _sb.AppendFormat(" where a.midx={0}", MasterIndex);
                _sb.Append(" order by col_orderby, a.seq ");

                string sQry = _sb.ToString();
                if (m_dtTableDet != null) m_dtTableDet.Dispose();
                m_dtTableDet = GVar.Db.GetDataTable(sQry);

                if (m_dtTableDet == null) return false;

                GVar.Db.CreateTablePrimaryKey(m_dtTableDet, m_dbDet.KeyField2);
                dataGrid1.ItemsSource = m_dtTableDet;
            }

            // New slips return without a blank row; the first row is added when a customer is
            // picked.
            if (MasterIndex == -1)
            {
                return true;
            }

           AddNewRow();
            for (int i = 0; i < m_dtTableDet.Rows.Count; i++)
            {
                // Each loaded product code is added to intermediate_list, which InputProduct later
                // copies into m_iTmpPcode.
                intermediate_list.Add(Int32.Parse(m_dtTableDet.Rows[i]["pcode"].ToString()));
            }
            tableView1.MoveLastRow();
            dataGrid1.CurrentColumn = dataGrid1.Columns["pname"];
            dataGrid1.SelectItem(dataGrid1.View.FocusedRowHandle);

            return true;
        }

        /// <summary>
        /// Builds the detail SELECT and FROM clauses; callers add WHERE and ORDER BY. box_price is
        /// selected only with the box-price add-on. Because product_m, product_d (for the master's
        /// office) and product_maker are inner joins, a detail row missing any of them is not
        /// returned, while the purchase customer is a left join. The method reads
        /// m_dtRowMst["ocode"], so the master row must exist first.
        /// </summary>
        public string GetSqlSelect()
        {
            StringBuilder _sb = new StringBuilder();

            _sb.Append("select ");
            _sb.Append("a.midx,a.seq ,a.pcode ,a.pname ,a.pnorm ,a.qty ,a.price ,a.sup_amt,a.vat,a.dc,a.tot_amt,a.tax_type,a.box_qty,a.pce_qty,a.remarks,a.input_type ,a.out_tot_qty");
            _sb.Append(",a.delivery_qty,a.cancel_qty,a.keep_qty,a.delay_qty,a.data_created,a.data_creator,a.data_updated,a.data_updater,a.bowl_qty,a.pricetype");
            _sb.Append(", a.out_zero_qty as out_zero_qty "); //출고 삭제 포함
            _sb.Append(", case when a.unit_det <> '' then a.unit_det ELSE p.unit END AS unit_det");
            if (GVar.ConfigDB.AddonBoxPrice)
            {
                _sb.Append(", a.box_price");
            }
            _sb.Append(", p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.box_bcode1, p.packqty, p.bowlpackqty");
            _sb.Append(", k.name AS maker_name, p.remarks AS prod_remarks");
            _sb.Append(", pd.loadplace, pd.min_optimum_qty, pd.max_optimum_qty, pd.buyprice, pd.saleprice, pd.baseprice");
            _sb.Append(", c.comp_name as cust_buy_name");
            _sb.Append(", p.stock_mng_yn");

            _sb.Append(", a.belnenor_front, a.belnenor_back, a.belnenor_thickness, a.belnenor_width, a.belnenor_height");
            _sb.Append(", a.belnenor_left_qty, a.belnenor_right_qty, a.belnenor_both_qty");
            _sb.Append(", a.belnenor_door_norm, a.belnenor_hingebar, a.belnenor_habu, a.belnenor_gap");
            _sb.Append(", a.belnenor_pin_p, a.belnenor_key_k, a.belnenor_key_p, a.belnenor_anka_k");
            _sb.Append(", a.belnenor_pin_f, a.belnenor_cover, a.belnenor_paint, a.belnenor_lacquer");
            _sb.Append(", a.release_num, a.sitename");
            _sb.Append(", a.belnenor_paint_text");
            _sb.Append(", a.siteaddr");
            _sb.Append(", a.belnenor_baegob, a.belnenor_condens");

            _sb.Append(", p.belnenor_exclusion");

            // Sort key: a front value of 'SD' gives 1, 'FSD' gives 2 and anything else 0. Plain
            // rows therefore list first, then SD rows, then FSD rows, and each group is ordered by
            // seq.
            _sb.Append(" , case when a.belnenor_front = 'SD' THEN 1 WHEN a.belnenor_front = 'FSD' THEN 2 ELSE 0 END col_orderby");

            _sb.AppendFormat(" from (((({0} a", this.DET_TABLE_NAME);
            _sb.Append(" inner join product_m p on a.pcode=p.code)");
            _sb.AppendFormat(" inner join product_d pd on (p.code=pd.pcode and pd.ocode={0}))", (int)m_dtRowMst["ocode"]);
            _sb.Append(" inner join product_maker k on p.maker_code=k.code)");
            _sb.Append(" left join customers c on pd.cust_buy_code_d = c.code)");

            return _sb.ToString();
        }

        /// <summary>
        /// Reloads the raw grid for m_dtRowDet. The table is cleared first, so the grid is empty
        /// when there is no detail row or its seq is 0. Rows are read by master and detail seq,
        /// ordered and keyed by wseq. lot_num is not a queried column, so it is added as a text
        /// column with the placeholder default before the lot texts are filled in.
        /// </summary>
        private bool RefreshSheet_Raw(bool _bAddBomDataYn=true)
        {
            if (m_dtTableRaw != null)
            {
                m_dtTableRaw.Clear();
            }

            if (m_dtRowDet == null) return false;
            if (GMod.ConvertToInt(m_dtRowDet["seq"].ToString()) == 0) return false;

            StringBuilder _sb = new StringBuilder();

            _sb.Clear();

            _sb.Append("SELECT a.*");
            _sb.Append(" , p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.box_bcode1, p.packqty, p.bowlpackqty");
            _sb.Append(" , p.unit, s.name AS sname, p.name as pname, p.norm as pnorm, o.comp_name AS oname");
            _sb.AppendFormat(" FROM ((({0} AS a", this.RAW_TABLE_NAME);
            _sb.Append(" INNER JOIN product_m AS p ON a.pcode = p.code)");
            _sb.Append(" INNER JOIN storehouses AS s ON a.scode = s.code)");
            _sb.Append(" INNER JOIN offices AS o ON a.ocode = o.code)");
            _sb.AppendFormat(" WHERE a.midx = {0}", this.MasterIndex);
            _sb.AppendFormat(" AND a.seq = {0}", GMod.ConvertToInt(m_dtRowDet["seq"].ToString()));
            _sb.Append(" ORDER BY a.wseq");

            string sQry = _sb.ToString();

            if (m_dtTableRaw != null) m_dtTableRaw.Dispose();
            m_dtTableRaw = GVar.Db.GetDataTable(sQry);

            if (m_dtTableRaw == null) return false;

            GVar.Db.CreateTablePrimaryKey(m_dtTableRaw, "wseq");

            dataGrid2.ItemsSource = m_dtTableRaw;

            if (m_dtTableRaw.Columns.IndexOf("lot_num") == -1)
            {
                DataColumn lot_num = new DataColumn("lot_num");
                lot_num.DataType = typeof(System.String);
                lot_num.DefaultValue = "등록/보기";
                m_dtTableRaw.Columns.Add(lot_num);
            }
            //LOT정보
            if (m_dtTableRaw != null && m_dtTableRaw.Rows.Count > 0)
            {
                RefreshSheetLotTotal();
            }
            // 입력용 빈 행을 자동 생성
            if (m_dtRowDet["seq"].ToString()!="0")
            {
                // The blank row takes its seq from grid1's focused row, not from m_dtRowDet, so
                // both should refer to the same detail row when this runs.
                AddNewRow_Raw();
                tableView2.MoveLastRow();
                dataGrid2.CurrentColumn = dataGrid2.Columns["pname"];
                dataGrid2.SelectItem(dataGrid2.View.FocusedRowHandle);
            }

            return true;
        }

        /// <summary>
        /// Pushes the master row to the controls while m_isRefreshMaster is raised, and lowers the
        /// flag in finally even after an exception. After an insert only the number and the creator
        /// and updater labels are set. Exceptions are reported through GMod.ExceptionCommon and
        /// return false.
        /// </summary>
        private bool RefreshMaster(bool _isInserted)
        {
            m_isRefreshMaster = true;

            try
            {
                #region 메모리에 가지고 있는 값으로 거시기 하는 경우
                // For a new unsaved slip this block is skipped, so the labels keep the
                // placeholders set by ClearScreen.
                if (_isInserted || MasterIndex > 0)
                {
                    //생성된 번호만 갱신
                    txtMidx.Text = m_dtRowMst["midx"].ToString();
                    txtDataCreated.Text = string.Format("{0:yyyy-MM-dd HH:mm:ss}", m_dtRowMst["data_created"]);
                    txtDataCreatorName.Text = m_dtRowMst["data_creator_name"].ToString();
                    txtDataCreator.Text = string.Format("({0})", m_dtRowMst["data_creator"]);

                    RefreshMaster_DataUpdated();

                    // 신규 생성일 때에는 아래를 셋트하지 않는다.
                    // 그러면 이벤트가 걸려서 성능을 낮출 수 있으니.
                    if (_isInserted) return true;
                }
                #endregion

                //날자
                if (m_dtRowMst["dealdate"] != DBNull.Value)
                {
                    dtpDealdate.DateTime = (DateTime)m_dtRowMst["dealdate"];
                }

                if (m_dtRowMst["dlvdate"] != DBNull.Value)
                {
                    dtpDlvdate.DateTime = (DateTime)m_dtRowMst["dlvdate"];
                }

                //거래처
                if (m_dtRowMst["ccode"].ToString() != "")
                {
                    // The customer is reloaded only when the stored code is positive and differs
                    // from the finder's code, which saves a query on repeated refreshes of the
                    // same slip.
                    int ccode = (int)m_dtRowMst["ccode"];
                    if (ccode > 0 && ccode != fbCustomer.GetCodeToInt())
                    {
                        RefreshCustomerInfo(ccode);
                        fbCustomer.SetTextCode(m_dtRowCust["code"], m_dtRowCust["comp_alias"]);
                    }
                }

                //적요
                txtRemarks.Text = m_dtRowMst["remarks"].ToString();

                //문서번호
                txtDocNo.Text = m_dtRowMst["belnenor_docno"].ToString();
                txtBelnenor_CustNm.Text = m_dtRowMst["belnenor_custnm"].ToString();
                txtBelnenor_Addr.Text = m_dtRowMst["belnenor_addr"].ToString();

                #region 마감된 자료인 경우 확인 후 입력 막음
                // The slip counts as closed only when both dates are on or before the closing
                // date. If either date is later, the slip stays editable, subject to read-only
                // authority.
                if (DateTime.Compare((DateTime)m_dtRowMst["orddate"], GVar.ConfigDB.LastClosingDate) <= 0 
                    && DateTime.Compare((DateTime)m_dtRowMst["deliverydate"], GVar.ConfigDB.LastClosingDate) <= 0)
                {
                    m_isClosedData = true;
                    SetInputEnabled(false);
                }
                else
                {
                    m_isClosedData = false;
                    SetInputEnabled(!m_isReadOnlyAuth);
                }
                #endregion

                return true;
            }
            catch (Exception e)
            {
                GMod.ExceptionCommon(e, true);
                return false;
            }
            finally
            {
                m_isRefreshMaster = false;
            }
        }

        /// <summary>
        /// 입력부를 사용하게하거나 못하게 한다.
        /// </summary>
        private void SetInputEnabled(bool _isEnabled)
        {
            // Switches the master panel and editing in both grids together; RefreshMaster and
            // Window_ContentRendered call it.
            panelMaster.IsEnabled = _isEnabled;
            dataGrid1.View.AllowEditing = _isEnabled;
            dataGrid2.View.AllowEditing = _isEnabled;
        }

        private void RefreshCustomerInfo(int _customerCode)
        {
            // A non-positive code leaves m_dtRowCust as it was, and so does a failed query.
            if (_customerCode <= 0) return;

            StringBuilder _sb = new StringBuilder();

            // The aliases price_no, dcrate and cur_baln are the names the price and credit code
            // reads from m_dtRowCust. memo is cut to its first character, and han_deposit_amt is
            // added only under the AddonHanForYu add-on.
            _sb.Append("select c.code, c.comp_alias, c.comp_name, c.charge_code, c.charge_code2, c.ceo_name, c.comp_sn, c.telno, c.hpno, c.faxno, c.email, c.tradestop_yn, c.vattype, c.limit_amt, c.limit_amt_off_yn, LEFT(c.memo, 1) AS `memo`");
            _sb.Append(", c.addr_m, c.addr_d, c.zipcode");
            _sb.Append(", c.sale_price_no AS price_no, c.sale_dcrate AS dcrate, c.cur_recvbl AS cur_baln");
            _sb.Append(", e1.name AS charge_name");
            _sb.Append(", c.email_add");
            _sb.Append(", c.ocode, c.custshare");
            if(GVar.ConfigDB.AddonHanForYu){
                _sb.Append(", c.han_deposit_amt");
            }
            _sb.Append(" from customers c");
            _sb.Append(" left join employees e1 on c.charge_code = e1.code");

            _sb.AppendFormat(" where c.code = {0}", _customerCode);

            string sQry = _sb.ToString();

            DataTable dtTable = GVar.Db.GetDataTable(sQry);
            if (dtTable == null) return;

            m_dtRowCust = dtTable.Rows[0];
        }

        private void ClearCustomerInfo()
        {
            // Forgets the customer row; the next RefreshCustomerInfo call sets it again.
            m_dtRowCust = null;
        }

        private void RefreshMaster_DataUpdated()
        {
            // Shows the updater stamp from the master row; it is called after each master update
            // and after RefreshMaster's stored-master block.
            txtDataUpdated.Text = string.Format("{0:yyyy-MM-dd HH:mm:ss}", m_dtRowMst["data_updated"]);
            txtDataUpdaterName.Text = m_dtRowMst["data_updater_name"].ToString();
            txtDataUpdater.Text = string.Format("({0})", m_dtRowMst["data_updater"]);
        }

        /// <summary>
        /// Resets the screen before a new or different slip. A stored master whose detail table
        /// holds at most the blank input row is deleted first, and MasterIndex becomes -1. Controls
        /// return to their placeholders, the customer row is dropped and the price-check flag
        /// reset. Both data tables are emptied but kept, so the grids stay bound to them.
        /// </summary>
        private void ClearScreen()
        {
            //빈칸 마스터가 걸리지 않도록 마스터 자료 있는지 검토해봄.
            if (MasterIndex != -1)
            {
                if (m_dtTableDet != null && m_dtTableDet.Rows.Count <= 1)
                {
                    //입력한 상품이 하나도 없고, 빈 칸이 하나 남아있으면 자료를 삭제해준다.
                    m_dbMst.DeleteEmptyMaster(MasterIndex);
                }

                MasterIndex = -1;
            }

            m_isRefreshEmptyChecker = false;
            txtMidx.Text = string.Empty;
            dtpDealdate.ToDay();
            dtpDlvdate.ToDay();
            txtDocNo.Text = string.Empty;
            txtBelnenor_Addr.Text = string.Empty;
            txtBelnenor_CustNm.Text = string.Empty;
            fbCustomer.ClearTextAndCode();          
            ClearCustomerInfo();
            txtRemarks.Text = string.Empty;
            txtDataCreated.Text = "0000-00-00 00:00:00";
            txtDataCreatorName.Text = Properties.Resources.Str00396;
            txtDataCreator.Text = "(0)";
            txtDataUpdated.Text = "0000-00-00 00:00:00";
            txtDataUpdaterName.Text = Properties.Resources.Str00396;
            txtDataUpdater.Text = "(0)";
            
            if (m_dtTableDet != null) m_dtTableDet.Clear();
            if (m_dtTableRaw != null) m_dtTableRaw.Clear();
        }

        /// <summary>
        /// For a stored master a changed customer code is written at once and the customer row
        /// reloaded; when ChangedAssign reports no change, the method ends. For a new slip the code
        /// is only set in memory and is stored with the master on the first product. The first
        /// blank detail row is added if none exists, and the raw rows are cleared.
        /// </summary>
        private void fbCustomer_AfterFind(object sender, bool succ)
        {
            if (!succ) return;

            if (MasterIndex != -1)
            {
                if (!TableBase.ChangedAssign(m_dtRowMst, "ccode", fbCustomer.GetCodeToInt())) return;

                UpdateMaster("ccode");
                RefreshCustomerInfo(fbCustomer.GetCodeToInt());
            }

            //생성모드(MasterIndex가 -1) 일 때 거래처 코드를 맨상단에 셋팅해준다. 
            if (MasterIndex == -1)
            {
                TableBase.ChangedAssign(m_dtRowMst, "ccode", fbCustomer.GetCodeToInt());
                RefreshCustomerInfo(fbCustomer.GetCodeToInt());

                if (m_dtTableDet.Rows.Count == 0)
                {
                    AddNewRow();
                    tableView1.MoveLastRow();
                    dataGrid1.CurrentColumn = dataGrid1.Columns["pname"];
                }

                if (m_dtTableRaw != null)
                {
                    m_dtTableRaw.Clear();
                }
            }
        }
        #endregion

        #region Master CRUD(Master의 수정 사항 저장처리 -> UPDATE)

        /// <summary>
        /// 마스터를 생성시킨다.
        /// </summary>
        /// <returns></returns>
        private bool InsertMaster()
        {
            // Creates the master row from the form values; read-only users are refused. After
            // m_dbMst.InsertRow, the midx in the row becomes MasterIndex, the labels are
            // refreshed, and detail row 0 receives the number, which assumes the row being filled
            // is the first one.
            if (m_isReadOnlyAuth)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04008);

                return false;
            }

            if (!AssignMasterData()) return false;
            if (!m_dbMst.InsertRow(m_dtRowMst, false)) return false;

            // From here on MasterIndex is no longer -1, so later handlers write changes to the
            // database at once instead of only in memory.
            MasterIndex = (int)m_dtRowMst["midx"];
            RefreshMaster(true);

            //마스터 번호 셋팅
            m_dtTableDet.Rows[0]["midx"] = MasterIndex;

            return true;
        }

        /// <summary>
        /// Master 자료에 Form 데이터 셋팅
        /// </summary>
        /// <returns></returns>
        private bool AssignMasterData()
        {
            // Copies the dates, customer, office, remarks and make type from the controls into the
            // master row. Clearing txtRemarks.IsModified stops its focus-loss handler from saving
            // the same text a second time. It returns true in every case.
            TableBase.ChangedAssign(m_dtRowMst, "dealdate", dtpDealdate.DateTime);
            TableBase.ChangedAssign(m_dtRowMst, "dlvdate", dtpDlvdate.DateTime);
            TableBase.ChangedAssign(m_dtRowMst, "ccode", fbCustomer.GetCodeToInt());
            TableBase.ChangedAssign(m_dtRowMst, "ocode", cmbOfficeCategory.SelectedValue);
            TableBase.ChangedAssign(m_dtRowMst, "remarks", txtRemarks.Text);
            TableBase.ChangedAssign(m_dtRowMst, "belnenor_type", (int)m_MakeType);

            txtRemarks.IsModified = false;

            return true;
        }

        /// <summary>
        /// 마스터 컬럼의 명칭을 직접 부여해줌.
        /// </summary>
        /// <param name="_fieldName">수정된 컬럼의 FiledName</param>
        /// <returns></returns>        
        private bool UpdateMaster(string _fieldName)
        {
            // Writes one master field. CheckEditable runs first, then the updater becomes the
            // login user. For "data_updated" the stamp is set to now; when ChangedAssign reports
            // no change, nothing is written but true is returned. After validation the field is
            // stored. Then the updater labels are refreshed and an open order panel for the same
            // master is reloaded through MakeDataRefresh.
            if (!CheckEditable(false)) return false;

            //수정자는 현재 로그인 정보에서 타옴.
            TableBase.ChangedAssign(m_dtRowMst, "data_updater", GVar.LoginUser.UserCode);
            TableBase.ChangedAssign(m_dtRowMst, "data_updater_name", GVar.LoginUser.UserName);

            //수정일 업데이트는 폼에서만 유일하게 처리 함.
            if (_fieldName == "data_updated" && !TableBase.ChangedAssign(m_dtRowMst, "data_updated", DateTime.Now)) return true;

            if (!m_dbMst.IsValidInput(SaveMode.EDIT, m_dtRowMst))
            {
                if (m_dbMst.LastInvalidErrMessage != String.Empty)
                {
                    // The table helper's own message is preferred, and a generic message is shown
                    // when it is empty.
                    MessageBox.Show(m_dbMst.LastInvalidErrMessage);
                }
                else
                {
                    MessageBox.Show(Properties.Resources.Str03985);
                }

                return false;
            }

            // "[FBCUST2]" is a tag rather than a column: it stores the consignee through
            // UpdateConsignee, while every other name goes to UpdateField as a single column.
            if (_fieldName == "[FBCUST2]")
            {
                if (!m_dbMst.UpdateConsignee(m_dtRowMst)) return false;
            }
            else
            {
                if (!m_dbMst.UpdateField(m_dtRowMst, _fieldName)) return false;
            }

            RefreshMaster_DataUpdated();
            MakeDataRefresh();

            return true;
        }

        #region 컨트롤 이벤트


        private void dtpDealdate_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            var _value = dtpDealdate.DateTime;

            // Ignored while RefreshMaster writes the control. For a new slip the date is only
            // taken by AssignMasterData when the master is inserted.
            if (m_isRefreshMaster) return;
            if (MasterIndex != -1)
            {
                #region 수주일자가 변경되는 경우(BL에 있는 코드 원본)
                if (!TableBase.ChangedAssign(m_dtRowMst, "dealdate", dtpDealdate.DateTime)) return;

                UpdateMaster("dealdate");
                #endregion
            }
        }

        private void dtpDlvdate_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            var _value = dtpDlvdate.DateTime;

            // Same handling as the order date, applied to the dlvdate column.
            if (m_isRefreshMaster) return;
            if (MasterIndex != -1)
            {
                #region 납품일이 변경되는 경우 
                if (!TableBase.ChangedAssign(m_dtRowMst, "dlvdate", dtpDlvdate.DateTime)) return;

                UpdateMaster("dlvdate");
                #endregion
            }
        }

        private void txtRemarks_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Saves the remarks on focus loss, but only for a stored master and only when the user
            // changed the text.
            if (MasterIndex != -1 && txtRemarks.IsModified && !m_isRefreshMaster)
            {
                if (!TableBase.ChangedAssign(m_dtRowMst, "remarks", txtRemarks.Text)) return;

                UpdateMaster("remarks");
                txtRemarks.IsModified = false;
            }
        }
    #endregion

        #endregion

        #region Detail CRUD

        /// <summary>
        /// Deletes the selected detail rows, or all rows with _isAllDelete, and returns how many
        /// were removed from the database. It needs DEL authority, a stored master and more than
        /// the blank row. The trailing blank row is never deleted: a lone selection of it is
        /// refused, and otherwise it is unselected before the delete.
        /// </summary>
        private int DeleteDetail(bool _isAllDelete)
        {
            if (!GVar.Auth.CheckAuth(m_cfgForm.GetID(), AuthorityType.DEL)) return 0;

            // Nothing is removed for a new slip or when only the blank row exists, and 0 tells the
            // caller to show no success message.
            if (MasterIndex == -1 || m_dtTableDet.Rows.Count <= 1) return 0;

            bool bForceSingleSelect = false; //포커스 이동시 선택되는 버그수정

            // Without a selection, the focused row is selected for this call; bForceSingleSelect
            // makes a cancel clear that selection again.
            if (!_isAllDelete)
            {
                if (dataGrid1.SelectedItems.Count == 0)
                {
                    dataGrid1.SelectItem(tableView1.FocusedRowHandle);
                    bForceSingleSelect = true;
                }
            }
            else
            {
                dataGrid1.SelectAll();
                bForceSingleSelect = true;
            }

            //마지막 행은 삭제되지 않게 한다.
            int lastRowHandle = dataGrid1.GetRowHandleByListIndex(m_dtTableDet.Rows.Count - 1);
            if (dataGrid1.SelectedItems.Count == 1)
            {
                if (dataGrid1.GetSelectedRowHandles()[0] == lastRowHandle)
                {
                    MsgBox.ShowInformation(Properties.Resources.MSG_DEL_LAST_ROW);
                    if (bForceSingleSelect) dataGrid1.UnselectAll();

                    return 0;
                }

                int iSel = (int)(dataGrid1.SelectedItems[0] as DataRowView)[m_dbDet.KeyField2];

                // A negative key belongs to a row that was never stored, so it is removed only
                // from the table and 0 is returned.
                if (iSel < 0)
                {
                    GVar.Db.DataRowDelete(m_dtTableDet, iSel);
                    return 0;
                }
            }

            // With several rows selected, the trailing blank row is dropped from the selection so
            // it is not deleted with them.
            dataGrid1.UnselectItem(lastRowHandle);

            string sTitle;
            string sMsg;

            if (!_isAllDelete)
            {
                sTitle = Properties.Resources.Str02600;
                sMsg = string.Format(Properties.Resources.Str04025, Properties.Resources.MSG_DEL_YN, dataGrid1.SelectedItems.Count);
            }
            else
            {
                sTitle = Properties.Resources.Str00003;
                sMsg = string.Format("{0}", Properties.Resources.MSG_DEL_ALL_YN);
            }

            // The prompt shows the number of selected rows, or the delete-all text; answering No
            // clears a forced selection and deletes nothing.
            if (MsgBox.ShowYesNo(sMsg, sTitle, false) == MessageBoxResult.No)
            {
                if (bForceSingleSelect) dataGrid1.UnselectAll();
                return 0;
            }

            //이슈발생시 선택된 행의 PK를 보관했다가
            //아래의 DB삭제 -> DataTable 삭제 처리를 위해 보관함
            string[] deletePk = new string[dataGrid1.SelectedItems.Count];

            // The keys are collected before any deletion, so the loop below does not walk the
            // selection while rows are being removed.
            int _pturn = 0;
            foreach (DataRowView _dtRowView in dataGrid1.SelectedItems)
            {
                deletePk[_pturn++] = _dtRowView[m_dbDet.KeyField2].ToString();
            }

            int deleteCnt = 0;

            // Each row is deleted in the database first and then from the table. The first failure
            // stops the loop and returns the count so far: with three keys and a failure on the
            // second, 1 is returned and two rows stay.
            for (int i = 0; i < deletePk.Length; i++)
            {
                if (!m_dbDet.DeleteRow(MasterIndex.ToString(), deletePk[i])) return deleteCnt;

                ++deleteCnt;
                GVar.Db.DataRowDelete(m_dtTableDet, deletePk[i]);
            }

            return deleteCnt;
        }

        /// <summary>
        /// Raw-row counterpart of DeleteDetail, with the same selection and blank-row rules. It
        /// also needs more than one raw row, and each database delete is addressed by master,
        /// detail seq (KeyField2) and raw key (KeyField3).
        /// </summary>
        private int DeleteDetail_Raw(bool _isAllDelete)
        {
            if (!GVar.Auth.CheckAuth(m_cfgForm.GetID(), AuthorityType.DEL)) return 0;

            // A raw table with a single row holds only the blank input row, so nothing is deleted.
            if (MasterIndex == -1 || m_dtTableDet.Rows.Count <= 1 || m_dtTableRaw.Rows.Count <= 1) return 0;

            bool bForceSingleSelect = false; //포커스 이동시 선택되는 버그수정

            if (!_isAllDelete)
            {
                if (dataGrid2.SelectedItems.Count == 0)
                {
                    dataGrid2.SelectItem(tableView2.FocusedRowHandle);
                    bForceSingleSelect = true;
                }
            }
            else
            {
                dataGrid2.SelectAll();
                bForceSingleSelect = true;
            }

            //마지막 행은 삭제되지 않게 한다.
            int lastRowHandle = dataGrid2.GetRowHandleByListIndex(m_dtTableRaw.Rows.Count - 1);
            if (dataGrid2.SelectedItems.Count == 1)
            {
                if (dataGrid2.GetSelectedRowHandles()[0] == lastRowHandle)
                {
                    MsgBox.ShowInformation(Properties.Resources.MSG_DEL_LAST_ROW);
                    if (bForceSingleSelect) dataGrid2.UnselectAll();

                    return 0;
                }

                // As in the detail grid, a negative raw key marks a row that exists only in the
                // table.
                int iSel = (int)(dataGrid2.SelectedItems[0] as DataRowView)[m_dbRaw.KeyField3];

                if (iSel < 0)
                {
                    GVar.Db.DataRowDelete(m_dtTableRaw, iSel);
                    return 0;
                }
            }

            dataGrid2.UnselectItem(lastRowHandle);

            string sTitle;
            string sMsg;

            if (!_isAllDelete)
            {
                sTitle = Properties.Resources.Str02600;
                sMsg = string.Format(Properties.Resources.Str04025, Properties.Resources.MSG_DEL_YN, dataGrid2.SelectedItems.Count);
            }
            else
            {
                sTitle = Properties.Resources.Str00003;
                sMsg = string.Format("{0}", Properties.Resources.MSG_DEL_ALL_YN);
            }

            if (MsgBox.ShowYesNo(sMsg, sTitle, false) == MessageBoxResult.No)
            {
                if (bForceSingleSelect) dataGrid2.UnselectAll();
                return 0;
            }

            //이슈발생시 선택된 행의 PK를 보관했다가
            //아래의 DB삭제 -> DataTable 삭제 처리를 위해 보관함
            string[] deletePk = new string[dataGrid2.SelectedItems.Count];
            string[] deletePk2 = new string[dataGrid2.SelectedItems.Count];

            int _pturn = 0;
            foreach (DataRowView _dtRowView in dataGrid2.SelectedItems)
            {
                deletePk[_pturn] = _dtRowView[m_dbRaw.KeyField3].ToString();
                deletePk2[_pturn] = _dtRowView[m_dbRaw.KeyField2].ToString();
                _pturn++;
            }

            int deleteCnt = 0;

            for (int i = 0; i < deletePk.Length; i++)
            {
                // Raw rows are deleted in the database by master, detail seq and raw key, then
                // removed from the table by raw key.
                if (!m_dbRaw.DeleteRow(MasterIndex.ToString(), deletePk2[i], deletePk[i])) return deleteCnt;

                ++deleteCnt;
                GVar.Db.DataRowDelete(m_dtTableRaw, deletePk[i]);
            }

            return deleteCnt;
        }

        #endregion

        #region 그리드 관련 이벤트 핸들러


        /// <summary>
        /// When Enter is pressed in an empty name cell, the editor value is set to 1 and back to
        /// empty, so the cell is treated as edited even though its text stays empty.
        /// </summary>
        private void tableView1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return) return;
            if (dataGrid1.View.ActiveEditor == null) return;
            if (!new string[] { "pname", "sname", "cname" }.Contains(dataGrid1.CurrentColumn.FieldName)) return;
            string sValue = String.Empty;
            string sEditValue = String.Empty;

            if (dataGrid1.GetFocusedValue() != null) sValue = dataGrid1.GetFocusedValue().ToString();
            if (dataGrid1.View.ActiveEditor != null && dataGrid1.View.ActiveEditor.EditValue != null) sEditValue = dataGrid1.View.ActiveEditor.EditValue.ToString();

            if (sValue == String.Empty && sEditValue == String.Empty)
            {
                dataGrid1.View.ActiveEditor.EditValue = 1;
                dataGrid1.View.ActiveEditor.EditValue = "";
            }
        }

        /// <summary>
        /// Same Enter handling for the raw grid's product, office and warehouse name columns.
        /// </summary>
        private void tableView2_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return) return;
            if (dataGrid2.View.ActiveEditor == null) return;
            if (!new string[] { "pname", "oname", "sname" }.Contains(dataGrid2.CurrentColumn.FieldName)) return;
            string sValue = String.Empty;
            string sEditValue = String.Empty;

            if (dataGrid2.GetFocusedValue() != null) sValue = dataGrid2.GetFocusedValue().ToString();
            if (dataGrid2.View.ActiveEditor != null && dataGrid2.View.ActiveEditor.EditValue != null) sEditValue = dataGrid2.View.ActiveEditor.EditValue.ToString();

            if (sValue == String.Empty && sEditValue == String.Empty)
            {
                dataGrid2.View.ActiveEditor.EditValue = 1;
                dataGrid2.View.ActiveEditor.EditValue = "";
            }
        }

        /// <summary>
        /// Runs the product search for a detail name cell. Only the last row, the blank input row,
        /// allows several products; other rows take one. The PC setting picks the full or the
        /// informal search window with otherwise identical parameters. The result is kept in
        /// m_prodFindedTable, the first product is written through InputProduct into the active
        /// editor, and tableView1_CellValueChanged stores it together with any further selections.
        /// </summary>
        private void GridColumn1_Pname_Validate(object sender, GridCellValidationEventArgs e)
        {
            DataRowView _dtRow = (DataRowView)e.Row;
            int _listIndex = dataGrid1.GetListIndexByRowHandle(e.RowHandle); //-1이면 행 추가(Insert) 아니면 수정(Update)
            bool showByCustomer = _listIndex != m_dtTableDet.Rows.Count - 1;

            #region #0 상품 검색을 위한 기본 파라미터 생성

            // The PC-level setting must hold a boolean text, because bool.Parse reads it directly.
            if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                ProductFindWindow.Params prodFindParam = new ProductFindWindow.Params(e.Value == null ? String.Empty : e.Value.ToString());
                prodFindParam.IsAllowMultiSelect = !showByCustomer;  // '신규행' 여부에 따라 거래처 상품 여부. (아직 입력전이니까 Rmks는 입력안함)
                prodFindParam.IsAllowProdAddNew = true; // 검색시 신규 생성이 가능하다
                prodFindParam.Ccode = fbCustomer.GetCodeToInt();
                prodFindParam.BizMode = BizMode.SALE;
                prodFindParam.Ocode = (int)m_dtRowMst["ocode"];
                prodFindParam.IsGetByBarCode = true;

                //수주 시 기본창고가 있으면 적용
                if (m_cfgForm.GetValue("기본창고_재고보기", "False") == "True")
                {
                    // With the form's stock-view setting on, warehouse choice "0" shows stock for
                    // the login warehouse and any other choice uses the first warehouse of the
                    // master's office. With the setting off, the first warehouse of that office is
                    // used too.
                    if (m_cfgForm.GetValue("재고보기_창고구분", "0") == "0") //재고보기 창고는 로그인기본창고
                    {
                        prodFindParam.Scode = GVar.LoginUser.StoreHouseCode;
                    }
                    else //재고보기 창고는 선택된 부서의 첫번째 창고
                    {
                        prodFindParam.Scode = StoreHousesTable.GetFirstDataInCache(GVar.Db, prodFindParam.Ocode);
                    }
                }
                else
                {
                    prodFindParam.Scode = StoreHousesTable.GetFirstDataInCache(GVar.Db, prodFindParam.Ocode);
                }

                if (GVar.ConfigPC.GetValue("기본수량0", "False") == "True")
                {
                    prodFindParam.IsQtyDefaultZero = true;
                }

                if (GVar.ConfigDB.AddonProductSet)
                {
                    // With set type 0, existing rows pass IsProdSetNoSelect as true and the blank
                    // row passes false, while IsProdSetMulti follows set type 0 alone.
                    prodFindParam.IsProdSetNoSelect = showByCustomer && GVar.ConfigDB.ProductSetType == 0;    // false로 해야 상품SET가 검색됨
                    prodFindParam.IsProdSetMulti = GVar.ConfigDB.ProductSetType == 0;
                }

                IFindBox productFinder = new ProductTable.DataFind();
                m_prodFindedTable = TableBase.ShowMuitiFindWindow(productFinder, prodFindParam, Window.GetWindow(this));
            }
            else
            {
                ProductInformalFindWindow.Params prodFindParam = new ProductInformalFindWindow.Params(e.Value == null ? String.Empty : e.Value.ToString());
                prodFindParam.IsAllowMultiSelect = !showByCustomer;  // '신규행' 여부에 따라 거래처 상품 여부. (아직 입력전이니까 Rmks는 입력안함)
                prodFindParam.IsAllowProdAddNew = true; // 검색시 신규 생성이 가능하다
                prodFindParam.Ccode = fbCustomer.GetCodeToInt();
                prodFindParam.BizMode = BizMode.SALE;
                prodFindParam.Ocode = (int)m_dtRowMst["ocode"];
                prodFindParam.IsGetByBarCode = true;

                //수주 시 기본창고가 있으면 적용
                if (m_cfgForm.GetValue("기본창고_재고보기", "False") == "True")
                {
                    if (m_cfgForm.GetValue("재고보기_창고구분", "0") == "0") //재고보기 창고는 로그인기본창고
                    {
                        prodFindParam.Scode = GVar.LoginUser.StoreHouseCode;
                    }
                    else //재고보기 창고는 선택된 부서의 첫번째 창고
                    {
                        prodFindParam.Scode = StoreHousesTable.GetFirstDataInCache(GVar.Db, prodFindParam.Ocode);
                    }
                }
                else
                {
                    prodFindParam.Scode = StoreHousesTable.GetFirstDataInCache(GVar.Db, prodFindParam.Ocode);
                }

                if (GVar.ConfigPC.GetValue("기본수량0", "False") == "True")
                {
                    prodFindParam.IsQtyDefaultZero = true;
                }

                if (GVar.ConfigDB.AddonProductSet)
                {
                    prodFindParam.IsProdSetNoSelect = showByCustomer && GVar.ConfigDB.ProductSetType == 0;    // false로 해야 상품SET가 검색됨
                    prodFindParam.IsProdSetMulti = GVar.ConfigDB.ProductSetType == 0;
                }

                IFindBox productFinder = new ProductTable.DataFind();
                m_prodFindedTable = TableBase.ShowMuitiFindWindow(productFinder, prodFindParam, Window.GetWindow(this));
            }

            #endregion

            if (m_prodFindedTable != null && m_prodFindedTable.Rows.Count > 0)
            {
                // '신규행'에 입력한 것이면 이후로 AddNewRow()를 해 줘야 '신규행'이 아래에 위치하게 된다.
                InputProduct(_listIndex, m_prodFindedTable.Rows[0], true);
            }
            else
            {
                // When no product was chosen the editor closes, and after Enter the cell keeps
                // focus.
                dataGrid1.View.HideEditor();
                if (dataGrid1.IsEnterKeyPressed)
                {
                    dataGrid1.StayCurrentCell(e);
                }
            }
        }

        /// <summary>
        /// Stores a committed detail cell. A null value is replaced by the column type's non-null
        /// default, and unchanged values are ignored. Editing needs CheckEditable; otherwise the
        /// row is rolled back. A new row is stored only when its product name is set, and each
        /// product from m_prodFindedTable is inserted in turn. Stored rows go through UpdateDetail
        /// and are rejected on failure. A stored master finally gets its data_updated stamp.
        /// </summary>
        private void tableView1_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            var newValue = e.Value;

            DataRow _dtRow = ((DataRowView)e.Row).Row;

            if (e.OldValue == e.Value) return;

            if (newValue == DBNull.Value)
            {
                // Writing the default back keeps DBNull out of numeric columns that UpdateDetail
                // casts to double.
                newValue = GVar.Db.GetDbNotNullValue(m_dtTableDet.Columns[e.Column.FieldName].DataType);
                _dtRow[e.Column.FieldName] = newValue;
            }
            // Compared again after the substitution, so a null replaced by an equal default counts
            // as no change.
            if (e.OldValue == newValue || e.OldValue.Equals(newValue)) return;

            if (!CheckEditable(false))
            {
                RowRejectChanges(_dtRow, e.RowHandle);
                return;
            }

            int _listIndex = dataGrid1.GetListIndexByRowHandle(e.RowHandle); //-1이면 행 추가(Insert) 아니면 수정(Update)
           
            if (_dtRow.RowState == DataRowState.Added)
            {
                // Other columns of a new row stay in memory until a product is entered.
                if (e.Column.FieldName != "pname") return;

                //마스터 테이블에 데이터가 없으면, Insert
                if (MasterIndex == -1)
                {
                    // If the master cannot be inserted, the new row is deleted and a fresh blank
                    // row appended, leaving the grid as it was.
                    if (!InsertMaster())
                    {
                        _dtRow.Delete();
                        AddNewRow(-1);
                        return;
                    }
                }

                // A progress dialog appears only when more than one product was chosen.
                ProgressDialog pgdialog = null;
                if (m_prodFindedTable != null && m_prodFindedTable.Rows.Count > 1)
                {
                    pgdialog = new ProgressDialog();
                    pgdialog.Show(this.Owner, Properties.Resources.Str04074, m_prodFindedTable.Rows.Count);
                }

                int _addedRowCnt = 0;
                int _itrFindedTableRow = 0;
                DataRow _dtRowToUse = _dtRow;
                // Loop over the chosen products. Example with three products entered in the blank
                // last row: the first is inserted and a new blank row appended. The second is
                // copied into that last row by InputProduct, inserted, and another blank row
                // appended. The third follows the same way, the counter reaches 3 and the loop
                // ends, leaving three stored rows plus one blank row.
                while (true)
                {
                    //사용할 테이블 추가
                    if (!m_dbDet.IsValidInput(SaveMode.ADDNEW, _dtRowToUse))
                    {
                        if (m_dbDet.LastInvalidErrMessage != String.Empty)
                        {
                            MessageBox.Show(m_dbDet.LastInvalidErrMessage);
                        }
                        else
                        {
                            MessageBox.Show(Properties.Resources.Str03985);
                        }
                        // Invalid input restores the column's old value and ends the loop; rows
                        // already inserted stay.
                        _dtRowToUse[e.Column.FieldName] = e.OldValue;
                        break;
                    }

                    if (!m_dbDet.InsertRow(_dtRowToUse, m_dtRowMst, true)) break;

                    // The inserted row becomes the current detail row, so RefreshSheet_Raw loads
                    // its raw materials.
                    m_dtRowDet = _dtRowToUse;

                    ++_addedRowCnt;

                    // After an edit in the last row, its raw rows are loaded and a blank row is
                    // appended. After an edit in a middle row, a blank row is inserted below it
                    // only while more products follow.
                    if (_listIndex == m_dtTableDet.Rows.Count - 1)
                    {
                        RefreshSheet_Raw();
                        
                        // The blank row is added only when the last row's seq is not "0".
                        if (m_dtTableDet.Rows[m_dtTableDet.Rows.Count - 1]["seq"].ToString() != "0")
                        {
                            AddNewRow();
                        }
                        
                    }
                    else
                    {
                        if (_itrFindedTableRow < m_prodFindedTable.Rows.Count - 1)
                            AddNewRow(_listIndex + 1);

                        RefreshSheet_Raw();
                    }

                    // The loop ends once every chosen product has been used; with one product it
                    // ends right after the first insert.
                    if (++_itrFindedTableRow >= m_prodFindedTable.Rows.Count)
                        break;

                    // Later products are written into the last row.
                    _listIndex = m_dtTableDet.Rows.Count - 1;
                    _dtRowToUse = m_dtTableDet.Rows[_listIndex];

                    InputProduct(_listIndex, m_prodFindedTable.Rows[_itrFindedTableRow], false);
                }

                if (pgdialog != null) pgdialog.Close();
            }
            else
            {
                if (_dtRow.RowState == DataRowState.Unchanged && _dtRow.HasVersion(DataRowVersion.Proposed))
                {
                    _dtRow.EndEdit();
                }

                m_dOldQty_1 = 0;
                if (e.Column.FieldName == "qty")
                {
                    m_dOldQty_1 = double.Parse(e.OldValue.ToString());
                }
                else
                {
                    m_dOldQty_1 = (double)_dtRow["qty"];
                }

                // 값이 없다가 ADD되는 경우 이벤트가 두번 걸림
                //  - INSERT : 폼에서 값을 셋팅하면서
                //  - UPDATE : Qty(기본 0)에서 5 등으로 바뀔 경우
                // 이 때 RowState가 Added이면서 EndEdit을 하면 Proposed가 Original로 갔다가 Proposed로 바뀌고 다시 쿼리도 날림
                // 그래서 Unchanged이고 Proposed가 있을 때에만 EndEdit을 한다.
                if (_dtRow.RowState == DataRowState.Unchanged && _dtRow.HasVersion(DataRowVersion.Proposed))
                {
                    _dtRow.EndEdit();
                }

                int ccode = fbCustomer.GetCodeToInt();

                DataRow _dtRowToUse = _dtRow;

                #region 업데이트 처리
                // A failed update rejects the row's pending changes, so the grid falls back to the
                // stored values.
                if (!UpdateDetail(_dtRowToUse, e.Column.FieldName, _listIndex)) _dtRowToUse.RejectChanges();
                #endregion
            }

            // Any detail change on a stored master also refreshes the master's updater and update
            // time.
            if (!m_isNewMaster) UpdateMaster("data_updated");

        }

        /// <summary>
        /// Returns whether the current user may change the slip. The authority type depends on the
        /// case: INPUT for a new slip, DEL for a delete and EDIT otherwise, each checked under the
        /// class name and the SALE area. Read-only and closed slips are refused afterwards with a
        /// notice.
        /// </summary>
        private bool CheckEditable(bool _isDeleteAction)
        {
            if (m_isNewMaster) //신규 입력시
            {
                if (!GVar.Auth.CheckAuth(this.GetType().Name, m_sCheckAuthName, AuthorityType.INPUT)) return false;
            }
            else if (_isDeleteAction) //삭제처리시
            {
                if (!GVar.Auth.CheckAuth(this.GetType().Name, m_sCheckAuthName, AuthorityType.DEL)) return false;
            }
            else //수정 처리시
            {
                if (!GVar.Auth.CheckAuth(this.GetType().Name, m_sCheckAuthName, AuthorityType.EDIT)) return false;
            }

            if (m_isReadOnlyAuth)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04063);

                return false;
            }

            if (m_isClosedData)
            {
                MsgBox.ShowInformation(Properties.Resources.MSG_DATA_CLOSED);

                return false;
            }

            return true;
        }

        /// <summary>
        /// CellValueChanged에서 호출된 로우를 Reject시킨다
        /// <para> - Added : 새로운 로우를 추가해버리고 자신을 삭제해버림</para>
        /// <para> - Modified : RejectChanges()</para>
        /// </summary>
        /// <param name="dtRow"></param>
        /// <param name="_rowHandle"></param>
        private void RowRejectChanges(DataRow dtRow, int _rowHandle)
        {
            // Rejecting an added row removes it from the table. A blank row is therefore added
            // back at the same list index, or appended when the rejected row was last, and focus
            // moves on. Modified rows simply return to their original values.
            if (dtRow.RowState == DataRowState.Added)
            {
                int _listIndex = dataGrid1.GetListIndexByRowHandle(_rowHandle);
                if (_listIndex == m_dtTableDet.Rows.Count - 1) _listIndex = -1;

                dtRow.RejectChanges();
                AddNewRow(_listIndex);
                tableView1.MoveNextRow();
                return;
            }
            dtRow.RejectChanges();
        }

        /// <summary>
        /// Office search for a raw row. The chosen office code goes into the row and its company
        /// name into the editor, which then commits through tableView2_CellValueChanged.
        /// </summary>
        private void GridColumn2_Oname_Validate(object sender, GridCellValidationEventArgs e)
        {
            FindWindowParamsBase oParameter;

            OfficesTable.DataFind Fi = new OfficesTable.DataFind();

            oParameter = new OfficesFindWindow.Params(e.Value == null ? String.Empty : e.Value.ToString());

            DataRow findedRow = TableBase.ShowFindWindow(Fi, oParameter, Window.GetWindow(this));

            if (findedRow != null)
            {
                int _listIndex = dataGrid2.GetListIndexByRowHandle(e.RowHandle); //-1이면 행 추가(Insert) 아니면 수정(Update)

                m_dtTableRaw.Rows[_listIndex]["ocode"] = findedRow["code"];
                dataGrid2.View.ActiveEditor.EditValue = findedRow["comp_name"];                
            }
            else
            {
                //입력된 값이 없으면 초기화
                dataGrid2.View.HideEditor();
                if (dataGrid2.IsEnterKeyPressed)
                {
                    dataGrid2.StayCurrentCell(e);
                }
            }
        }

        /// <summary>
        /// The warehouse search is limited to the office already set on the raw row.
        /// </summary>
        private void GridColumn2_Sname_Validate(object sender, GridCellValidationEventArgs e)
        {
            FindWindowParamsBase oParameter;

            StoreHousesTable.DataFind Fi = new StoreHousesTable.DataFind();

            oParameter = new StoreHousesFindWindow.Params(e.Value == null ? String.Empty : e.Value.ToString());
            //store라인 참조...
            int _listIndex = dataGrid2.GetListIndexByRowHandle(e.RowHandle);
            ((StoreHousesFindWindow.Params)oParameter).Ocode = (int)m_dtTableRaw.Rows[_listIndex]["ocode"];
            DataRow findedRow = TableBase.ShowFindWindow(Fi, oParameter, Window.GetWindow(this));

            if (findedRow != null)
            {
                int _iListIndex = dataGrid2.GetListIndexByRowHandle(e.RowHandle); //-1이면 행 추가(Insert) 아니면 수정(Update)

                m_dtTableRaw.Rows[_iListIndex]["scode"] = findedRow["code"];
                dataGrid2.View.ActiveEditor.EditValue = findedRow["name"];
            }
            else
            {
                //입력된 값이 없으면 초기화
                dataGrid2.View.HideEditor();
                if (dataGrid2.IsEnterKeyPressed)
                {
                    dataGrid2.StayCurrentCell(e);
                }
            }
        }

        /// <summary>
        /// Product search for a raw row. Unlike the detail search, it cannot create products, hides
        /// product sets and shows stock of the login warehouse. The first chosen product is written
        /// through InputProduct_Raw, and tableView2_CellValueChanged then stores it. m_dtRowDet
        /// must be set, because the choice is compared with its product.
        /// </summary>
        private void GridColumn2_Pname_Validate(object sender, GridCellValidationEventArgs e)
        {
            DataRowView _dtRow = (DataRowView)e.Row;
            int _listIndex = dataGrid2.GetListIndexByRowHandle(e.RowHandle); //-1이면 행 추가(Insert) 아니면 수정(Update)
            int _rowIndex = m_dtTableRaw.Rows.Count;

            #region #0 상품 검색을 위한 기본 파라미터 생성

            if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                ProductFindWindow.Params prodFindParam = new ProductFindWindow.Params(e.Value == null ? String.Empty : e.Value.ToString());
                prodFindParam.IsAllowProdAddNew = false;
                prodFindParam.Ccode = fbCustomer.GetCodeToInt();
                prodFindParam.BizMode = BizMode.SALE;

                prodFindParam.IsShowSetData = false;
                prodFindParam.Ocode = (int)m_dtRowMst["ocode"];
                prodFindParam.Scode = GVar.LoginUser.StoreHouseCode; //기본값은 로그인 창고로.

                IFindBox productFinder = new ProductTable.DataFind();
                m_prodFindedTable = TableBase.ShowMuitiFindWindow(productFinder, prodFindParam, Window.GetWindow(this));
            }
            else
            {
                ProductInformalFindWindow.Params prodFindParam = new ProductInformalFindWindow.Params(e.Value == null ? String.Empty : e.Value.ToString());
                prodFindParam.IsAllowProdAddNew = false;
                prodFindParam.Ccode = fbCustomer.GetCodeToInt();
                prodFindParam.BizMode = BizMode.SALE;

                prodFindParam.IsShowSetData = false;
                prodFindParam.Ocode = (int)m_dtRowMst["ocode"];
                prodFindParam.Scode = GVar.LoginUser.StoreHouseCode; //기본값은 로그인 창고로.

                IFindBox productFinder = new ProductTable.DataFind();
                m_prodFindedTable = TableBase.ShowMuitiFindWindow(productFinder, prodFindParam, Window.GetWindow(this));
            }

            #endregion

            if (m_prodFindedTable != null && m_prodFindedTable.Rows.Count > 0)
            {
                // A raw material equal to the detail row's own product is refused with a message
                // and the editor closes.
                if (m_prodFindedTable.Rows[0]["code"].ToString() == m_dtRowDet["pcode"].ToString())
                {
                    MessageBox.Show(Properties.Resources.Str08234, Properties.Resources.Str01055);
                    dataGrid2.View.HideEditor();

                    if (dataGrid2.IsEnterKeyPressed)
                    {
                        dataGrid2.StayCurrentCell(e);
                    }

                    return;
                }
                // '신규행'에 입력한 것이면 이후로 AddNewRow()를 해 줘야 '신규행'이 아래에 위치하게 된다.
                InputProduct_Raw(_listIndex, m_prodFindedTable.Rows[0], true);
            }
            else
            {
                dataGrid2.View.HideEditor();
                if (dataGrid2.IsEnterKeyPressed)
                {
                    dataGrid2.StayCurrentCell(e);
                }
            }
        }

        /// <summary>
        /// Stores a committed raw cell. A new row needs INPUT authority: only a product name stores
        /// the row, a make-type change is kept with EndEdit without storing, and other columns
        /// revert to their old value. A stored row needs EDIT authority and goes through
        /// UpdateDetail_Raw, rejected on failure.
        /// </summary>
        private void tableView2_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            #region 체크
            if (e.OldValue == e.Value) return;
            if (m_isReadOnlyAuth)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04008);
                return;
            }
            #endregion

            #region 정보 셋팅
            int _listIndex = dataGrid2.GetListIndexByRowHandle(e.RowHandle); //-1이면 행 추가(Insert) 아니면 수정(Update)
            DataRow _dtRow = m_dtTableRaw.Rows[_listIndex];
            #endregion

            #region 신규입력
            if (_dtRow.RowState == DataRowState.Added)
            {
                if (!GVar.Auth.CheckAuth(m_cfgForm.GetID(), AuthorityType.INPUT))
                {
                    // Without INPUT authority, the edited column of a new raw row goes back to its
                    // old value.
                    _dtRow[e.Column.FieldName] = e.OldValue;
                    return;
                }

                if (e.Column.FieldName != "pname")
                {
                    if (e.Column.FieldName == "make_type")
                    {
                        // EndEdit keeps the chosen make type on the blank row until the product
                        // name stores it.
                        _dtRow.EndEdit();
                    }
                    else
                    {
                        _dtRow[e.Column.FieldName] = e.OldValue;
                    }
                    return;
                }

                int _addedRowCnt = 0;
                int _itrFindedTableRow = 0;
                DataRow _dtRowToUse = _dtRow;
                // Same multi-product loop as in the detail grid: each product is inserted, its lot
                // text read, and a blank row kept at the end, while later products fill the last
                // row.
                while (true)
                {
                    if (!m_dbRaw.InsertRow(_dtRowToUse, m_dtRowMst, true)) break;

                    // The new row's lot text is read right after the insert, which also accepts
                    // the row's changes.
                    RefreshSheetLotRow(_dtRowToUse);

                    ++_addedRowCnt;
                    if (_listIndex == m_dtTableRaw.Rows.Count - 1)
                    {
                        AddNewRow_Raw();
                    }
                    else
                    {
                        if (_itrFindedTableRow < m_prodFindedTable.Rows.Count - 1)
                            AddNewRow_Raw(_listIndex + 1);
                    }

                    if (++_itrFindedTableRow >= m_prodFindedTable.Rows.Count)
                        break;

                    _listIndex = m_dtTableRaw.Rows.Count - 1;
                    _dtRowToUse = m_dtTableRaw.Rows[_listIndex];

                    InputProduct_Raw(_listIndex, m_prodFindedTable.Rows[_itrFindedTableRow], false);
                }
            }
            #endregion
            #region 업데이트

            else //수정
            {
                //품목에 대한 수정권한 체크
                if (!GVar.Auth.CheckAuth(m_cfgForm.GetID(), AuthorityType.EDIT))
                {
                    _dtRow.RejectChanges();
                    return;
                }

                // Changing the office of a stored raw row also sets its warehouse to the first
                // warehouse of that office; both values are in the row before UpdateDetail_Raw
                // runs.
                if (e.Column.FieldName == "oname")
                {
                    int _ocode = 0;
                    string _oname = string.Empty;
                    string _scodeField = "sname";
                    string _fieldNameToCompare = "scode";
                    _ocode = StoreHousesTable.GetFirstData(GVar.Db, Int32.Parse(dataGrid2.GetCellValue(e.RowHandle, "ocode").ToString()), out _oname, false);
                    m_dtTableRaw.Rows[dataGrid2.GetListIndexByRowHandle(e.RowHandle)][_fieldNameToCompare] = _ocode;
                    m_dtTableRaw.Rows[dataGrid2.GetListIndexByRowHandle(e.RowHandle)][_scodeField] = _oname;
                }
                m_dOldQty_2 = 0;
                if (e.Column.Name == "qty")
                {
                    m_dOldQty_2 = double.Parse(e.OldValue.ToString());
                }
                else
                {
                    m_dOldQty_2 = (double)_dtRow["qty"];
                }

                // 값이 없다가 Add되는 경우 이벤트가 두번 걸림
                //  - INSERT : 폼에서 값을 셋팅하면서
                //  - UPDATE : Qty(기본 0)에서 5 등으로 바뀔 경우
                // 이 때 RowState가 Added이면서 EndEdit을 하면 Proposed가 Original로 갔다가 Proposed로 바뀌고 다시 쿼리도 날림
                // 그래서 Unchanged이고 Proposed가 있을 때에만 EndEdit을 한다.
                if (_dtRow.RowState == DataRowState.Unchanged && _dtRow.HasVersion(DataRowVersion.Proposed))
                {
                    _dtRow.EndEdit();
                }

                int ccode = fbCustomer.GetCodeToInt();

                DataRow _dtRowToUse = _dtRow;

                #region 업데이트 처리
                if (!UpdateDetail_Raw(_dtRowToUse, e.Column.FieldName, _listIndex)) _dtRowToUse.RejectChanges();
                #endregion
            }

            #endregion

        }

        /// <summary>
        /// Checks and stores an edited detail row; false makes the caller reject the changes.
        /// Original product, total and quantity come from the Original row version. Left, right and
        /// both quantities are summed into qty, which re-splits the box, bowl and piece counts and
        /// recomputes the amounts. Except for product-name edits, the change in total is tested
        /// against the credit limit before validation and UpdateRow.
        /// </summary>
        private bool UpdateDetail(DataRow _dtRow, string _fieldName, int _listindex)
        {
            if (m_isReadOnlyAuth)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04008);

                return false;
            }

            if (m_isClosedData)
            {
                MsgBox.ShowInformation(Properties.Resources.MSG_DATA_CLOSED);

                return false;
            }

            int _rowHandle = dataGrid1.GetRowHandleByListIndex(_listindex);
            // These reads need an Original version, so the row must have been stored or accepted
            // before.
            int _pcode_o = (int)_dtRow["pcode", DataRowVersion.Original];
            
            double _fAmtOld = (double)_dtRow["tot_amt", DataRowVersion.Original];
            double _qty_o = (double)_dtRow["qty", DataRowVersion.Original];

            // Pack sizes and the current box, bowl and piece counts are kept, so only counts that
            // actually change are written back below.
            int iPackQty = (int)_dtRow["packqty"];
            int iBowlpackqty = (int)_dtRow["bowlpackqty"];
            double _inputBoxQty = (double)_dtRow["box_qty"];
            double _inputBowlQty = (double)_dtRow["bowl_qty"];
            double _inputPceQty = (double)_dtRow["pce_qty"];


            double _box_qty, _bowl_qty, _pce_qty;
            double _belnenor_left_qty = 0;
            double _belnenor_right_qty = 0;
            double _belnenor_both_qty = 0;

            _belnenor_left_qty = (double)_dtRow["belnenor_left_qty"];
            _belnenor_right_qty = (double)_dtRow["belnenor_right_qty"];
            _belnenor_both_qty = (double)_dtRow["belnenor_both_qty"];
            _dtRow["data_updater"] = GVar.LoginUser.UserCode;

            

            if (GVar.ConfigDB.AddonBoxPrice)
            {
                // Under the box-price add-on, a price edit sets the box price to price × pack
                // quantity rounded to the amount decimals, e.g. 1,200 × 10 = 12,000. With a pack
                // quantity of 0 or less the box price equals the unit price.
                if (_fieldName == "price")
                {
                    if ((int)_dtRow["packqty"] > 0)
                    {
                        _dtRow["box_price"] = Math.Round((double)_dtRow["price"] * (int)_dtRow["packqty"], GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                    }
                    else
                    {
                        _dtRow["box_price"] = (double)_dtRow["price"];
                    }
                }

            }

            switch (_fieldName)
            {
                case "belnenor_left_qty":
                case "belnenor_right_qty":
                case "belnenor_both_qty":

                    double _qty = 0;
                    // For example, left 2, right 1 and both 0 give qty 3; nothing is recomputed
                    // when this equals the stored qty.
                    _qty = _belnenor_left_qty + _belnenor_right_qty + _belnenor_both_qty;

                    if (_qty != _qty_o)
                    {
                        double _toCancelQty = GMod.ConvertToDouble(_dtRow["cancel_qty", DataRowVersion.Original]);
                        double _toOutQty = GMod.ConvertToDouble(_dtRow["out_tot_qty", DataRowVersion.Original]);

                        // A warning appears when the stored qty is non-zero, at least that amount
                        // has been shipped, and less than it has been cancelled. Answering No
                        // keeps the old quantities by returning false.
                        if (_qty_o != 0 && Math.Abs(_toOutQty) >= Math.Abs(_qty_o) && Math.Abs(_toCancelQty) < Math.Abs(_qty_o))  
                        {
                            //출고된 수량이 존재한다면
                            //수주처리가 되어있음으로 출고된 수량만큼이 취소 처리됨.
                            if (MsgBox.ShowYesNo(Properties.Resources.Str04354, GMod.GetApplicationProductName(), false) == MessageBoxResult.No)
                            {
                                return false;
                            }
                        }

                        // Splits the new qty into box, bowl and piece counts from the pack sizes
                        // and writes only the changed counts. Supply amount, VAT, discount and
                        // total are then recomputed.
                        GMod.CalculateQtyToBox(_qty, iPackQty, iBowlpackqty, out _box_qty, out _bowl_qty, out _pce_qty);

                        if (_box_qty != _inputBoxQty) _dtRow["box_qty"] = _box_qty;
                        if (_bowl_qty != _inputBowlQty) _dtRow["bowl_qty"] = _bowl_qty;
                        if (_pce_qty != _inputPceQty) _dtRow["pce_qty"] = _pce_qty;
                        _dtRow["qty"] = _qty;

                        CellValueChanged_QtyOrPrice(_dtRow, "qty");
                    }

                    break;
            }

            // Difference between the new and the stored total, e.g. 45,000 − 30,000 = 15,000,
            // which IsOverCreditLimit checks together with the customer's current balance.
            double _fAmtNew = (double)_dtRow["tot_amt"] - _fAmtOld;

            // Product-name edits skip this check because InputProduct already tested the credit
            // limit before the name was committed.
            if (_fieldName != "pname" && CustomersTable.IsExistCreditLimit(m_dtRowCust)
                && CustomersTable.IsOverCreditLimit(m_dtRowCust, (double)m_dtRowCust["cur_baln"], _fAmtNew))
            {
                return false;
            }

            //값이 유효한지 검토
            if (!m_dbDet.IsValidInput(SaveMode.EDIT, _dtRow))
            {
                if (m_dbDet.LastInvalidErrMessage != String.Empty)
                {
                    MessageBox.Show(m_dbDet.LastInvalidErrMessage);
                }
                else
                {
                    MessageBox.Show(Properties.Resources.Str03985);
                }

                return false;
            }


            if (!m_dbDet.UpdateRow(_dtRow, m_dtRowMst)) return false;

            return true;
        }

        /// <summary>
        /// Recomputes a detail row's amounts from quantity and price. With box prices the base is
        /// box_qty × box_price + bowlpackqty × bowl_qty × price + pce_qty × price, e.g. 2 × 12,000
        /// + 5 × 1 × 1,200 + 3 × 1,200 = 33,600; otherwise it is qty × price. The result is rounded
        /// away from zero and split into supply amount, VAT and total by tax type and the
        /// customer's VAT method. The price itself is not changed.
        /// </summary>
        private bool CellValueChanged_QtyOrPrice(DataRow _dtRow, string _columnName)
        {
            #region 자료 담기
            int _clientCode = fbCustomer.GetCodeToInt();

            int _pcode = (int)_dtRow["pcode"];
            double _qty = (double)_dtRow["qty"];
            double _price = (double)_dtRow["price"];
            double _dAmt = 0;

            TaxType _taxType = (TaxType)Convert.ToSByte(_dtRow["tax_type"]);
            TaxCalculateType _wayCalculateVat = (TaxCalculateType)Convert.ToInt32(m_dtRowCust["vattype"]);
            #endregion
            if (GVar.ConfigDB.AddonBoxPrice)
            {
                int iPackQty = (int)_dtRow["packqty"];
                int iBowlpackqty = (int)_dtRow["bowlpackqty"];
                double _inputBoxQty = (double)_dtRow["box_qty"];
                double _inputBowlQty = (double)_dtRow["bowl_qty"];
                double _inputPceQty = (double)_dtRow["pce_qty"];
                double _upperQty = 0;
                double _middleQty = 0;
                double _boxhAmt = _inputBoxQty * (double)_dtRow["box_price"];
                _upperQty = iBowlpackqty * _inputBowlQty * _price;
                _middleQty = _inputPceQty * _price;
                _dAmt = Math.Round(_boxhAmt + _upperQty + _middleQty, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
            }
            else
            {
                _dAmt = Math.Round(_qty * _price, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
            }
            #region #1 _amt부터 계산후, 부가세, 합계 계산.

            double _totAmt;
            double _supAmt;
            double _vatAmt;

            FnPrice.GetAmtVatTot(_dAmt, _taxType, _wayCalculateVat
                , out _supAmt, out _vatAmt, out _totAmt, 0, BizMode.BOTH);

            #endregion

            #region #2 거래처, 상품에 해당하는 특별판매가를 찾아서 _amt, 부가세, 합계 값을 다시 계산. 할인율이 있다면 할인율 포함 계산

            // The price is compared with the special price and the multi price; the two flags tell
            // GetAllDiscount whether the current price already is one of them.
            double _specialPrice = FnPrice.GetSpecialPrice(GVar.Db, _pcode, _clientCode, BizMode.SALE, (DateTime)m_dtRowMst["orddate"]);

            // 특별 판매가 체크 결과
            bool _monitorSpecialPrice = _price == _specialPrice;

            double _multyPrice = 0;

            // Products already on the slip skip the multi-price lookup and count as carrying the
            // multi price.
            if (!m_iTmpPcode.Contains((int)_dtRow["pcode"]))
            {
                _multyPrice = FnPrice.GetMultiPrice(GVar.Db, _pcode, (int)m_dtRowMst["ocode"], BizMode.SALE, GVar.LoginUser.OfficeCode,
                                     GMod.ConvertDbToDouble(_dtRow["buyprice"]), GMod.ConvertDbToDouble(_dtRow["saleprice"]), GMod.ConvertDbToDouble(_dtRow["baseprice"]), false);
            }
            else
            {
                _multyPrice = _price;
            }

            // 다중판매가 결과
            bool _monitorMultyPrice = _price == _multyPrice;

            double _dc = 0;
            bool _eventCheck = false;

            double _allDiscount = FnPrice.GetAllDiscount(GVar.Db, BizMode.SALE, (DateTime)m_dtRowMst["orddate"], _clientCode, _pcode, Convert.ToDouble(m_dtRowCust["dcrate"].ToString()),
                                         _qty, _price, _monitorSpecialPrice, _totAmt, out _eventCheck, _monitorMultyPrice);

            // Unless an event applies, a non-zero discount recomputes the amounts with it. When an
            // event applies, the amounts from step #1 stay and dc remains 0.
            if (_eventCheck == false)
            {
                _dc = _allDiscount;
                if (_dc != 0) FnPrice.GetAmtVatTot(_dAmt, _taxType, _wayCalculateVat, out _supAmt, out _vatAmt, out _totAmt, _dc, BizMode.BOTH);
            }
            #endregion

            _dtRow["sup_amt"] = _supAmt;
            _dtRow["vat"] = _vatAmt;

            _dtRow["dc"] = _dc;

            _dtRow["tot_amt"] = _totAmt;

            return true;
        }

        /// <summary>
        /// Stores an edited raw row with the login user as updater and then reloads its lot text,
        /// which also accepts the row's changes.
        /// </summary>
        private bool UpdateDetail_Raw(DataRow _dtRow, string _fieldName, int _listindex)
        {
            if (m_isReadOnlyAuth)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04008);

                return false;
            }

            _dtRow["data_updater"] = GVar.LoginUser.UserCode;

            if (!m_dbRaw.UpdateRow(_dtRow, m_dtRowMst)) return false;

            RefreshSheetLotRow(_dtRow);
            return true;
        }

        /// <summary>
        /// Fills a detail row from a product search row and prices it. It only changes the row in
        /// memory; storing happens in tableView1_CellValueChanged or UpdateDetail.
        /// </summary>
        private bool InputProduct(int _listindex, DataRow _prodFindedRow, bool _isActiveEditor)
        {
            DataRow _dtRow = m_dtTableDet.Rows[_listindex];
            // Rows with a positive key keep their own quantity and are credit-checked by
            // difference; other rows take the search quantity.
            bool _isExistData = (int)_dtRow[m_dbDet.KeyField2] > 0;
            int _iOcode = (int)m_dtRowMst["ocode"];
            int _clientCode = fbCustomer.GetCodeToInt();

            int _priceNo = (int)m_dtRowCust["price_no"];
            int _pcodePred = Convert.ToInt32(_prodFindedRow["code"]);

            double _qty;
            if (_isExistData)
            {
                _qty = (double)_dtRow["qty"];
            }
            else
            {
                _qty = Convert.ToDouble(_prodFindedRow["qty"]);
            }

            int iPackQty = Convert.ToInt32(_prodFindedRow["packqty"]);
            int iBowlpackqty = Convert.ToInt32(_prodFindedRow["bowlpackqty"]);

            double _box_qty, _bowl_qty, _pce_qty;
            // Splits the quantity into box, bowl and piece counts from the product's pack sizes;
            // the box-price amount below uses these counts.
            GMod.CalculateQtyToBox(_qty, iPackQty, iBowlpackqty, out _box_qty, out _bowl_qty, out _pce_qty);


            #region #1 값이 없으면 FnPrice 클래스의 모듈을 이용하여 ASSIGN해줌.
            if (!m_isRefreshEmptyChecker) // 상품데이터 리프레시 체크가 초기화 되어있지 않다면
            {                                               // 이 루틴은 상품가가 바뀌지 않는다면 
                FnPrice.EmptyChecker.Check();               // RefreshSheet() 함수에서 딱 한번만 실행된다.
                m_isRefreshEmptyChecker = true;        // 또 한번 재고리프레시를 할 때 이 루틴이 실행되어 
            }                                               // 마지막에 입력한 항목의 중복 정가방지하기 위한 체크.
            double _price = 0;

            #region 정가(_price)를 구해오는 반복문
            // The customer price depends on product, customer, office, order date and the
            // customer's price number, with the product's buy, sale and base prices passed along.
            // FnPrice.LastPriceKind then sets the price type code: 2 special, 3 multi, 4 event, 1
            // otherwise. For multi prices the configured number is used when g_iMPriceSelection is
            // 1, otherwise the customer's number.
            _price = FnPrice.GetCustPrice(GVar.Db, _pcodePred, _clientCode, BizMode.SALE, _iOcode, (DateTime)m_dtRowMst["orddate"], _priceNo, Convert.ToDouble(_prodFindedRow["buyprice"]), Convert.ToDouble(_prodFindedRow["saleprice"]), Convert.ToDouble(_prodFindedRow["baseprice"]), false, false);

            bool _priceSpecial = (FnPrice.LastPriceKind == FnPrice.PriceKind.SPECIAL); //특별가인지,
            bool _priceMulti = (FnPrice.LastPriceKind == FnPrice.PriceKind.MULTI); //다중판매가인지,
            bool _priceEvent = (FnPrice.LastPriceKind == FnPrice.PriceKind.EVENT); //이벤트가인지,
            if (_priceSpecial) ProductTable.inputPriceType(_dtRow, 2, "", 0, BizMode.BOTH);
            else if (_priceMulti)
            {
                //수의계약 다중판매가 [실구매], [실판매], [보세구매], [보세판매]에 따른 단가구할때 단가형태 적합하도록 수정
                if (GVar.ConfigDB.g_iMPriceSelection == 1)
                ProductTable.inputPriceType(_dtRow, 3, "", GVar.ConfigDB.g_iMultiPriceNo, BizMode.SALE);
                else
                ProductTable.inputPriceType(_dtRow, 3, "", _priceNo, BizMode.SALE);
            }
            else if (_priceEvent) ProductTable.inputPriceType(_dtRow, 4, "", 0, BizMode.BOTH);
            else ProductTable.inputPriceType(_dtRow, 1, "", 0, BizMode.BOTH);
            #endregion

            #endregion
            #region #2 _price를 계산에 이용하여 _amt, 부가세 항목 ASSIGN
            //중복체크 배열처리
            intermediate_list.Add(_pcodePred);
            // The code is recorded, so later quantity or price changes of this product skip the
            // multi-price lookup.
            m_iTmpPcode = intermediate_list.ToArray();

            TaxType _taxType = (TaxType)Convert.ToSByte(_prodFindedRow["tax_yn"]);
            TaxCalculateType _wayCalculateVat = (TaxCalculateType)Convert.ToInt32(m_dtRowCust["vattype"]);

            if (GVar.ConfigDB.AddonBoxPrice)
            {
                // Box price is the unit price × pack quantity, rounded; with a pack quantity of 0
                // it equals the unit price.
                if (iPackQty != 0) _dtRow["box_price"] = Math.Round(_price * iPackQty, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                else _dtRow["box_price"] = _price;
            }

            double _totAmt, _supAmt, _vatAmt;
            double _dc = 0;
            double _amt;
            // Same base amount formula as in CellValueChanged_QtyOrPrice, computed from the fresh
            // box, bowl and piece counts.
            if (GVar.ConfigDB.AddonBoxPrice)
            {
                double _upperQty = 0;
                double _middleQty = 0;
                double _boxhAmt = _box_qty * (double)_dtRow["box_price"];
                _upperQty = iBowlpackqty * _bowl_qty * _price;
                _middleQty = _pce_qty * _price;
                _amt = Math.Round(_boxhAmt + _upperQty + _middleQty, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
            }
            else
            {
                _amt = Math.Round(_qty * _price, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
            }
            FnPrice.GetAmtVatTot(_amt, _taxType, _wayCalculateVat, out _supAmt, out _vatAmt, out _totAmt, 0, BizMode.BOTH);

            #endregion
            #region #3 거래처, 상품에 해당하는 특별판매가를 찾아서 _amt부터 계산값 다시 계산
            double _allDiscount = 0;
            bool _eventCheck;

            _dc = 0;
            _allDiscount = FnPrice.GetAllDiscount(GVar.Db, BizMode.SALE, (DateTime)m_dtRowMst["orddate"], _clientCode, _pcodePred,
                Convert.ToDouble(m_dtRowCust["dcrate"].ToString()), _qty, _price, _priceSpecial, _totAmt, out _eventCheck, _priceMulti);

            // An event result replaces the unit price, the amount is recomputed as qty × price
            // without the box formula, and price type 5 is set. Otherwise, a non-zero discount
            // recomputes qty × price with that discount.
            if (_eventCheck)
            {
                _price = _allDiscount;
                _amt = Math.Round(_qty * _price, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                FnPrice.GetAmtVatTot(_amt, _taxType, _wayCalculateVat, out _supAmt, out _vatAmt, out _totAmt, 0, BizMode.BOTH);
                ProductTable.inputPriceType(_dtRow, 5, "", 0, BizMode.BOTH); //할인율이 적용이 되었을 경우 5) 할인율을적용
            }
            else
            {
                _dc = _allDiscount;
                if (_dc != 0)
                {
                    _amt = Math.Round(_qty * _price, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                    FnPrice.GetAmtVatTot(_amt, _taxType, _wayCalculateVat, out _supAmt, out _vatAmt, out _totAmt, _dc, BizMode.BOTH);
                }
            }
            #endregion


            #region 외상금액 체크
            double _dtRow_tot_amt = (_dtRow["tot_amt"] == System.DBNull.Value) ? 0 : (double)_dtRow["tot_amt"];
            // A new row is checked with its whole total, a stored row only with the increase, e.g.
            // 50,000 now against 42,000 stored checks 8,000. Returning false here leaves the
            // product fields unwritten, though the price type and box price were already set
            // above.
            double _fAmtNew = ((_isExistData == false) ? _totAmt : _totAmt - _dtRow_tot_amt);

            if (CustomersTable.IsExistCreditLimit(m_dtRowCust) && CustomersTable.IsOverCreditLimit(m_dtRowCust, (double)m_dtRowCust["cur_baln"], _fAmtNew))
            {
                return false;
            }
            #endregion


            #region#4 product ASSIGN (재고 / 최소소비자가 / 최대소비자가 현품표 등의 값을 여기서 대입시킴.
            #region 상품데이터는 필수이므로 AssignData로 처리.

            _dtRow["pcode"] = _pcodePred;       // 상품코드
            _dtRow["pcode1"] = _prodFindedRow["code1"]; // 상품보조코드
            _dtRow["pcode2"] = _prodFindedRow["code2"]; // 상품바코드

            _dtRow["pce_bcode1"] = _prodFindedRow["pce_bcode1"];
            _dtRow["box_bcode1"] = _prodFindedRow["box_bcode1"];

            // When called from a Validate handler, the name goes into the active editor, so the
            // grid's commit raises CellValueChanged; otherwise the row field is set directly.
            if (_isActiveEditor)
            {
                dataGrid1.View.ActiveEditor.EditValue = _prodFindedRow["name"];          // 상품이름                          
            }
            else
            {
                _dtRow["pname"] = _prodFindedRow["name"];          // 상품이름
            }

            _dtRow["pnorm"] = _prodFindedRow["norm"];           // 상품규격
            _dtRow["tax_type"] = _prodFindedRow["tax_yn"];    // 과세여부
            _dtRow["loadplace"] = _prodFindedRow["loadplace"]; // 매입처
            _dtRow["cust_buy_name"] = _prodFindedRow["cust_buy_name"];
            _dtRow["unit_det"] = _prodFindedRow["unit"];
            _dtRow["packqty"] = iPackQty;
            _dtRow["bowlpackqty"] = iBowlpackqty;
            _dtRow["box_qty"] = _box_qty;
            _dtRow["bowl_qty"] = _bowl_qty;
            _dtRow["pce_qty"] = _pce_qty;
            if (!_isExistData) _dtRow["qty"] = _qty;
            #region 문짝

            // Door and frame attributes are reset to empty or zero for the new product. The whole
            // quantity goes into belnenor_left_qty, so left + right + both equals qty.
            _dtRow["belnenor_front"] = string.Empty;
            _dtRow["belnenor_back"] = string.Empty;
            _dtRow["belnenor_thickness"] = 0;
            _dtRow["belnenor_width"] = 0;
            _dtRow["belnenor_height"] = 0;

            _dtRow["belnenor_left_qty"] = _qty;
            _dtRow["belnenor_right_qty"] = 0;
            _dtRow["belnenor_both_qty"] = 0;

            _dtRow["belnenor_door_norm"] = string.Empty;
            _dtRow["belnenor_hingebar"] = string.Empty;
            _dtRow["belnenor_habu"] = string.Empty;
            _dtRow["belnenor_gap"] = string.Empty;
            _dtRow["belnenor_pin_p"] = string.Empty;
            _dtRow["belnenor_key_k"] = string.Empty;
            _dtRow["belnenor_key_p"] = string.Empty;
            _dtRow["belnenor_anka_k"] = string.Empty;
            _dtRow["belnenor_pin_f"] = 0;
            _dtRow["belnenor_cover"] = 0;
            _dtRow["belnenor_paint"] = 0;
            _dtRow["belnenor_lacquer"] = 0;
            _dtRow["belnenor_baegob"] = 0;
            _dtRow["belnenor_condens"] = 0;
            #endregion
            #region 문틀

            _dtRow["release_num"] = DBNull.Value;
            _dtRow["sitename"] = string.Empty;
            _dtRow["belnenor_paint_text"] = string.Empty;
            _dtRow["siteaddr"] = string.Empty;

            #endregion
            #endregion
            // Price and amounts are written after the product fields, using the values from the
            // discount step.
            _dtRow["price"] = _price;
            _dtRow["sup_amt"] = _supAmt;
            _dtRow["vat"] = _vatAmt;
            _dtRow["dc"] = _dc;
            _dtRow["tot_amt"] = _totAmt;

            _dtRow["prod_remarks"] = _prodFindedRow["remarks"];
            _dtRow["min_optimum_qty"] = _prodFindedRow["min_optimum_qty"];
            _dtRow["max_optimum_qty"] = _prodFindedRow["max_optimum_qty"];
            _dtRow["buyprice"] = _prodFindedRow["buyprice"];
            _dtRow["saleprice"] = _prodFindedRow["saleprice"];

            //중복 체크
            if (GMod.GetUserConfig("SaleOrderSaveUC_SALE", 1).GetValue("수주상품중복알림", "False") == "True")
            {
                // The duplicate notice is switched by the sales-order screen's configuration, not
                // by this form's. It looks for another row of the same master with the same
                // product and a different seq, and it only informs without stopping the entry.
                if (m_dtTableDet.Rows.Count >= 2 && _pcodePred > 1 && _dtRow["midx"] != DBNull.Value)
                {
                    int _midx = (int)_dtRow["midx"];
                    if (m_dtTableDet.Select(string.Format("pcode = {0} AND midx = {1} and seq <> {2}", _pcodePred, _midx, _dtRow["seq"])).Length >= 1)
                    {
                        MsgBox.ShowInformation(string.Format("중복된 상품이 있습니다.\n중복상품: [{0}] {1} {2}", _prodFindedRow["code1"], _prodFindedRow["name"], _prodFindedRow["norm"]));
                    }
                }
            }

            _dtRow["stock_mng_yn"] = _prodFindedRow["stock_mng_yn"];
            #endregion

            return true;
        }

        /// <summary>
        /// Fills a raw row from a search row: the name (through the editor when called from
        /// Validate), norm, unit and code, with the product's buy price as price. Stored raw rows
        /// keep their quantity, while new ones take the search quantity.
        /// </summary>
        private bool InputProduct_Raw(int _listindex, DataRow _prodFindedRow, bool _isActiveEditor)
        {
            DataRow _dtRow = m_dtTableRaw.Rows[_listindex];
            double _qty = (double)_dtRow["qty"];
            // For raw rows, a positive KeyField3 means the row is already saved. Such a row keeps
            // its typed quantity instead of taking the search result's.
            bool bKeyExist = (int)_dtRow[m_dbRaw.KeyField3] > 0;
            int iOcode = (int)m_dtRowMst["ocode"];
            int _clientCode = fbCustomer.GetCodeToInt();

            int _pcodePred = Convert.ToInt32(_prodFindedRow["code"]);

            double qty;
            if (bKeyExist)
            {
                qty = (double)_dtRow["qty"];
            }
            else
            {
                qty = Convert.ToDouble(_prodFindedRow["qty"]);
            }
            if (_isActiveEditor)
            {
                dataGrid2.View.ActiveEditor.EditValue = _prodFindedRow["name"];          // 상품이름                          
            }
            else
            {
                _dtRow["pname"] = _prodFindedRow["name"];          // 상품이름
            }


            _dtRow["pnorm"] = _prodFindedRow["norm"];           // 상품규격

            _dtRow["unit"] = _prodFindedRow["unit"];
            _dtRow["pcode"] = _prodFindedRow["code"];
            double _price = 0;
            _price = (double)_prodFindedRow["buyprice"];
            
            _dtRow["price"] = _price;

            if (!bKeyExist)
            {
                _dtRow["qty"] = qty;
            }

            return true;
        }

        #endregion

        #region AddNewRow

        /// <summary>
        /// Adds a blank detail row at _insertPos (-1 appends, as used for the trailing row).
        /// Numeric, price and door or frame fields are set to DBNull so the blank row shows empty
        /// cells, and creator and updater are the login user.
        /// </summary>
        private DataRow AddNewRow(int _insertPos = -1)
        {
            DataRow _dtRow = m_dbDet.GetNewRow(m_dtTableDet, _insertPos);
            // For a new slip midx is -1 here; InsertMaster later writes the real number into row
            // 0.
            _dtRow["midx"] = MasterIndex;
            _dtRow["qty"] = 0;
            _dtRow["input_type"] = DataInputPath.BASIC;

            _dtRow["packqty"] = DBNull.Value;
            _dtRow["bowlpackqty"] = DBNull.Value;

            _dtRow["qty"] = DBNull.Value;
            _dtRow["price"] = DBNull.Value;
            if (GVar.ConfigDB.AddonBoxPrice)
            {
                _dtRow["box_price"] = DBNull.Value;
            }
            _dtRow["sup_amt"] = DBNull.Value;
            _dtRow["vat"] = DBNull.Value;
            _dtRow["dc"] = DBNull.Value;
            _dtRow["tot_amt"] = DBNull.Value;
            _dtRow["box_qty"] = DBNull.Value;
            _dtRow["bowl_qty"] = DBNull.Value;
            _dtRow["pce_qty"] = DBNull.Value;
            _dtRow["buyprice"] = DBNull.Value;
            _dtRow["saleprice"] = DBNull.Value;

            _dtRow["belnenor_front"] = DBNull.Value;
            _dtRow["belnenor_back"] = DBNull.Value;
            _dtRow["belnenor_thickness"] = DBNull.Value;
            _dtRow["belnenor_width"] = DBNull.Value;
            _dtRow["belnenor_height"] = DBNull.Value;
            _dtRow["belnenor_left_qty"] = DBNull.Value;
            _dtRow["belnenor_right_qty"] = DBNull.Value;
            _dtRow["belnenor_both_qty"] = DBNull.Value;
            _dtRow["belnenor_door_norm"] = DBNull.Value;
            _dtRow["belnenor_hingebar"] = DBNull.Value;
            _dtRow["belnenor_habu"] = DBNull.Value;
            _dtRow["belnenor_gap"] = DBNull.Value;
            _dtRow["belnenor_pin_p"] = DBNull.Value;
            _dtRow["belnenor_key_k"] = DBNull.Value;
            _dtRow["belnenor_key_p"] = DBNull.Value;
            _dtRow["belnenor_anka_k"] = DBNull.Value;
            _dtRow["belnenor_pin_f"] = DBNull.Value;
            _dtRow["belnenor_cover"] = DBNull.Value;
            _dtRow["belnenor_paint"] = DBNull.Value;
            _dtRow["belnenor_lacquer"] = DBNull.Value;
            _dtRow["belnenor_baegob"] = DBNull.Value;
            _dtRow["belnenor_condens"] = DBNull.Value;
            _dtRow["release_num"] = DBNull.Value;
            _dtRow["sitename"] = DBNull.Value;
            _dtRow["belnenor_paint_text"] = DBNull.Value;
            _dtRow["siteaddr"] = DBNull.Value;

            _dtRow["data_creator"] = GVar.LoginUser.UserCode;
            _dtRow["data_updater"] = GVar.LoginUser.UserCode;

            return _dtRow;
        }

        /// <summary>
        /// Adds a blank raw row for a detail row: _nRow when given, otherwise grid1's focused row;
        /// nothing is added when no row is focused. The office comes from the office combo, its
        /// name from the offices table, and the warehouse is the first one of that office. The row
        /// takes the parent's seq, zero quantity and price, and the lot placeholder text.
        /// </summary>
        private DataRow AddNewRow_Raw(int _insertPos = -1, DataRow _nRow = null)
        {
            DataRow _dtRow = null;
            int iOcode = 0;
            string sOname = String.Empty;

            int iScode = 0;
            string sSname = String.Empty;

            iOcode = int.Parse(cmbOfficeCategory.SelectedValue.ToString());

            sOname = GetOfficeName(iOcode);

            iScode = StoreHousesTable.GetFirstData(GVar.Db, iOcode, out sSname, false);

            DataRow _dtRowDetFinded;

            if (_nRow == null)
            {
                int _rowHandle = dataGrid1.View.FocusedRowHandle;
                if (_rowHandle < 0) return null;


                _dtRowDetFinded = (dataGrid1.GetRow(_rowHandle) as DataRowView).Row;
            }
            else
            {
                _dtRowDetFinded = _nRow;
            }

            // The new raw row gets its key from m_dbRaw.GetNewRow_Key3 at the requested position.
            _dtRow = m_dbRaw.GetNewRow_Key3(m_dtTableRaw, _insertPos);
            _dtRow["midx"] = MasterIndex;
            _dtRow["seq"] = _dtRowDetFinded["seq"];
            _dtRow["unit"] = DBNull.Value;
            _dtRow["qty"] = 0;
            _dtRow["price"] = 0;
            _dtRow["ocode"] = iOcode;
            _dtRow["oname"] = sOname;

            _dtRow["scode"] = iScode;
            _dtRow["sname"] = sSname;
            _dtRow["lot_num"] = "등록/보기";

            _dtRow["data_creator"] = GVar.LoginUser.UserCode;
            _dtRow["data_updater"] = GVar.LoginUser.UserCode;
            
            if (m_dtTableRaw.Rows.Count <= 1)
            {
                _dtRow["ocode"] = iOcode;
                _dtRow["oname"] = sOname;
                _dtRow["scode"] = iScode;
                _dtRow["sname"] = sSname;

            }
            else
            {
                int iCurRow = m_dtTableRaw.Rows.IndexOf(_dtRow);

                if (iCurRow == m_dtTableRaw.Rows.Count - 1)
                {
                    DataRow adjacentRow = m_dtTableRaw.Rows[m_dtTableRaw.Rows.Count - 2];
                }
                else
                {
                    DataRow adjacentRow = m_dtTableRaw.Rows[iCurRow + 1];
                }
            }

            return _dtRow;
        }

        /// <summary>
        /// Reads the office's company name with a scalar query; the result fills the raw row's
        /// office name column.
        /// </summary>
        private string GetOfficeName(int _iOcode)
        {
            string sql = String.Empty;
            string _priorCodes = string.Empty;

            sql = "SELECT a.comp_name FROM offices AS a WHERE a.code = " + _iOcode.ToString();

            return GVar.Db.ExecuteScalar(sql);
        }

        #endregion

        #region 키다운 이벤트

        /// <summary>
        /// Only acts during Enter navigation. When the new current column does not accept edits,
        /// focus moves to the next cell, so Enter skips over read-only columns.
        /// </summary>
        private void dataGrid1_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            if (this.IsInitialized == false) return;
            // Mouse clicks and other key moves keep the chosen column; only Enter, pressed or
            // flagged on the grid, triggers the skip.
            if (Keyboard.IsKeyDown(Key.Return) == false && dataGrid1.IsEnterKeyPressed == false) return;

            if (IsTabStopColumn(e.NewColumn.FieldName) == false) //포커스가 머무르지 않는 컬럼일 경우
            {
                tableView1.MoveNextCell(); //포커스 옮김
            }
        }

        private void dataGrid2_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            if (this.IsInitialized == false) return;
            if (Keyboard.IsKeyDown(Key.Return) == false && dataGrid2.IsEnterKeyPressed == false) return;

            if (IsTabStopColumn_Raw(e.NewColumn.FieldName) == false) //포커스가 머무르지 않는 컬럼일 경우
            {
                tableView2.MoveNextCell(); //포커스 옮김
            }
        }

        /// <summary>
        /// Follows the focused detail row: it sets m_dtRowDet, titles the raw-material group box
        /// and reloads the raw rows. With product "A", norm "900", qty 2 and unit "EA" the header
        /// reads "[A(900) x 2 EA]", and the quantity part is left out only when pnorm is the text
        /// "0". Without a row, the header returns to its default and m_dtRowDet becomes null.
        /// </summary>
        private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            string headerText = string.Empty;
            
            #region 체크
            if (e.RoutedEvent == null) return;
            DataRowView _dtRowView = e.NewItem as DataRowView;
            
            if (_dtRowView == null)
            {
                grb_sub.Header = "원재료";
                m_dtRowDet = null;
                return;
            }

            m_dtRowDet = _dtRowView.Row;

            #endregion
            headerText = "[";
            if (m_dtRowDet["pname"].ToString() != string.Empty)
            {
                headerText += m_dtRowDet["pname"].ToString();
            }
            if (m_dtRowDet["pnorm"].ToString() != string.Empty)
            {
                headerText = headerText + "(" + m_dtRowDet["pnorm"].ToString() + ")";
            }

            if (m_dtRowDet["pnorm"].ToString() != "0")
            {
                headerText = headerText + " x " + m_dtRowDet["qty"].ToString();
            }

            if (m_dtRowDet["unit_det"].ToString() != string.Empty)
            {
                headerText = headerText + " " + m_dtRowDet["unit_det"].ToString();
            }

            headerText += "]";

            grb_sub.Header = headerText;
            
            RefreshSheet_Raw(false);
        }

        /// <summary>
        /// True for an existing column whose AllowEditing is not explicitly False; a missing column
        /// counts as not a stop.
        /// </summary>
        private bool IsTabStopColumn(string _fieldName)
        {
            bool _isPass = true;

            if (dataGrid1.Columns[_fieldName] == null) return false;             // 컬럼이 엄슬 경우에는 패스하고
            if ((DevExpress.Utils.DefaultBoolean)dataGrid1.Columns[_fieldName].GetValue(GridColumn.AllowEditingProperty)
                == DevExpress.Utils.DefaultBoolean.False) _isPass = false; // AllowEditing = true 인 경우만 Exit가 아님

            return _isPass;
        }

        private bool IsTabStopColumn_Raw(string _fieldName)
        {
            bool _isPass = true;

            if (dataGrid2.Columns[_fieldName] == null) return false;             // 컬럼이 엄슬 경우에는 패스하고
            if ((DevExpress.Utils.DefaultBoolean)dataGrid2.Columns[_fieldName].GetValue(GridColumn.AllowEditingProperty)
                == DevExpress.Utils.DefaultBoolean.False) _isPass = false; // AllowEditing = true 인 경우만 Exit가 아님

            return _isPass;
        }

        #endregion

        #region 그리드 CellButtonClick

        /// <summary>
        /// Deferred through the dispatcher, so the work runs after the button click has been fully
        /// handled.
        /// </summary>
        private void ButtonEditSettings1_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(CellButtonClick1));
        }

        /// <summary>
        /// Clears the cell editor, first setting 1 when it is already empty so the clearing counts
        /// as a change. It then closes and reopens the editor; closing commits the empty value, so
        /// the cell's Validate handler can start a fresh search.
        /// </summary>
        private void CellButtonClick1()
        {
            if (dataGrid1.View.ActiveEditor == null) return;
            if (dataGrid1.View.ActiveEditor.EditValue.ToString() == String.Empty)
            {
                dataGrid1.View.ActiveEditor.EditValue = 1;
                
            }
            dataGrid1.View.ActiveEditor.EditValue = string.Empty;

            dataGrid1.View.CloseEditor();

            dataGrid1.View.ShowEditor();
        }

        private void ButtonEditSettings2_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(CellButtonClick2));
        }

        private void CellButtonClick2()
        {
            if (dataGrid2.View.ActiveEditor == null) return;
            if (dataGrid2.View.ActiveEditor.EditValue.ToString() == String.Empty)
            {
                dataGrid2.View.ActiveEditor.EditValue = 1;

            }
            dataGrid2.View.ActiveEditor.EditValue = string.Empty;

            dataGrid2.View.CloseEditor();

            dataGrid2.View.ShowEditor();
        }

        private bool m_bShowEditorNo = false;

        /// <summary>
        /// Opens the cell editor as soon as the detail grid gets focus with data loaded, so typing
        /// goes straight into the cell.
        /// </summary>
        private void tableView1_GotFocus(object sender, RoutedEventArgs e)
        {
            if (m_dtTableDet != null && tableView1.ActiveEditor == null)
            {
                m_bShowEditorNo = true;
                tableView1.ShowEditor();
                m_bShowEditorNo = false;
            }
        }

        private void tableView1_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            DataRowView _dtRowView = (DataRowView)e.Row;
            if (e.Cancel) return;
        }

        private void ButtonEditSettings_LotButtonClick(object sender, RoutedEventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(LotButtonClick));
        }

        /// <summary>
        /// Opens the lot window for the focused raw row, identified by midx, seq and wseq. After a
        /// confirmed dialog the row's lot text is reloaded. Focus then leaves the lot column when
        /// that column accepts edits and the row has a product.
        /// </summary>
        private void LotButtonClick()
        {
            int selectedRowHandle = tableView2.FocusedRowHandle;
            DataRow rawRow = (dataGrid2.GetRow(selectedRowHandle) as DataRowView).Row;

            int _seqValue = 0;
            int _wseqValue = 0;
            _seqValue = int.Parse(rawRow["seq"].ToString());
            _wseqValue = int.Parse(rawRow["wseq"].ToString());
            // A wseq of 0 means the raw row has not been stored, so no lots can be attached yet.
            if (_wseqValue == 0)
            {
                MessageBox.Show("상품을 먼저 입력하여 주십시오.", "확인");
                return;
            }
            LotNumBelnenorOutWindow win = new LotNumBelnenorOutWindow(int.Parse(rawRow["midx"].ToString()), _seqValue, _wseqValue);
            win.Owner = this.Owner;

            bool? result = win.ShowDialog();

            if (result == true)
            {
                RefreshSheetLotRow(rawRow);
            }
            // '등록/보기'를 클릭하면 e.Value에 값이 강제로 들어가면서 RowMode.Appended라는 결과가 나옴.
            // 그래서 LotNumSveWindow에서 입력된 내용이 없으면 RowMode.Existing이라는 값이 나오도록 강제처리.
            if (IsTabStopColumn_Raw("lot_num") == true && dataGrid2.GetCellValue(dataGrid2.View.FocusedRowHandle, "pname").ToString() != "")
            {
                // Setting IsEnterKeyPressed makes dataGrid2_CurrentColumnChanged treat this move
                // like Enter navigation.
                dataGrid2.IsEnterKeyPressed = true;
                tableView2.MoveNextCell(); //포커스 옮김
            }
        }

        /// <summary>
        /// Writes a lot summary into lot_num for every raw row. Lots are read once for the master
        /// and the seq values of the raw rows, then matched per row by midx, seq and wseq. Each lot
        /// appears as lot_num_real[qty] and the lots are joined by commas, e.g. qty 1234.5 shows as
        /// "1,234.5". AcceptChanges keeps this display text from marking rows modified, and rows
        /// without lots keep the placeholder.
        /// </summary>
        private void RefreshSheetLotTotal()
        {
            #region 체크
            int i = 0;
            string sql = string.Empty;
            string sSeqlist = string.Empty;
            string sResult = string.Empty;
            string sLotnum = string.Empty;
            string lotEntry = string.Empty;

            foreach (DataRow _dtRow in m_dtTableRaw.Rows)
            {
                if (sSeqlist == "") sSeqlist = _dtRow["seq"].ToString();
                else if (!sSeqlist.Contains(_dtRow["seq"].ToString())) sSeqlist = sSeqlist + "," + _dtRow["seq"].ToString();
            }
            // Without raw rows there is nothing to summarise.
            if (sSeqlist == "") return;

            sql = "SELECT * FROM makeord_belnenor_lot AS a";
            sql += " WHERE";
            sql = sql + " a.midx  = " + MasterIndex.ToString();
            sql = sql + " AND a.seq in (" + sSeqlist + ")";
            sql += " ORDER BY a.midx, a.seq, a.wseq, a.lot_num, a.lot_num_real";


            DataTable lotTable = GVar.Db.GetDataTable(sql);
            if (lotTable == null) return;
            if (lotTable.Rows.Count == 0) return;
            #endregion

            foreach (DataRow _dtRowRaw in m_dtTableRaw.Rows)
            {
                // Each row's lots are selected in lot_num, lot_num_real order, and the summary
                // lists them in that order.
                DataRow[] _rowFinded = lotTable.Select(" midx = " + int.Parse(_dtRowRaw["midx"].ToString()).ToString() + " AND seq = " + int.Parse(_dtRowRaw["seq"].ToString()).ToString() + " AND wseq = " + int.Parse(_dtRowRaw["wseq"].ToString()).ToString(), "lot_num, lot_num_real");

                sLotnum = string.Empty;
                if (_rowFinded.Length != 0)
                {
                    for (i = 0; i < _rowFinded.Length; i++)
                    {
                        lotEntry = string.Empty;
                        lotEntry = _rowFinded[i]["lot_num_real"].ToString() + "[" + string.Format("{0:#,##0.####}", _rowFinded[i]["qty"]) + "]";
                        if (sLotnum == "") sLotnum = lotEntry;
                        else sLotnum = sLotnum + "," + lotEntry;
                    }
                }
                if (sLotnum != "")
                {
                    _dtRowRaw["lot_num"] = sLotnum;
                    _dtRowRaw.AcceptChanges();
                }
            }
        }

        /// <summary>
        /// Same summary for a single raw row, read with its own query. An empty result or a failed
        /// query resets the text to the placeholder. Every path accepts the row's changes, which
        /// also marks any other pending edits of that row as accepted.
        /// </summary>
        private void RefreshSheetLotRow(DataRow _nRow)
        {
            int i = 0;
            string sql = string.Empty;
            string sSeqlist = string.Empty;
            string sResult = string.Empty;
            string sLotnum = string.Empty;
            string lotEntry = string.Empty;
            sql = "SELECT * FROM makeord_belnenor_lot AS a";
            sql += " WHERE";
            sql = sql + " a.midx = " + _nRow["midx"].ToString();
            sql = sql + " AND a.seq = " + _nRow["seq"].ToString();
            sql = sql + " AND a.wseq = " + _nRow["wseq"].ToString();
            sql += " ORDER BY a.midx, a.seq, a.wseq, a.lot_num, a.lot_num_real";


            DataTable lotTable = GVar.Db.GetDataTable(sql);
            if (lotTable == null)
            {
                _nRow["lot_num"] = "등록/보기";
                _nRow.AcceptChanges();
                return;
            }
            if (lotTable.Rows.Count == 0)
            {
                _nRow["lot_num"] = "등록/보기";
                _nRow.AcceptChanges();
                return;
            }

            for (i = 0; i < lotTable.Rows.Count; i++)
            {
                lotEntry = string.Empty;
                lotEntry = lotTable.Rows[i]["lot_num_real"].ToString() + "[" + string.Format("{0:#,##0.####}", lotTable.Rows[i]["qty"]) + "]";
                if (sLotnum == "") sLotnum = lotEntry;
                else sLotnum = sLotnum + "," + lotEntry;
            }

            if (sLotnum != "")
            {
                _nRow["lot_num"] = sLotnum;
                _nRow.AcceptChanges();
            }
            else
            {
                _nRow["lot_num"] = "등록/보기";
                _nRow.AcceptChanges();

            }


        }

        private void ButtonEditSettings_ReleaseNumButtonClick(object sender, System.Windows.RoutedEventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(ReleaseNumButtonClick));
        }

        /// <summary>
        /// Fills the release number of the focused detail row with tomorrow's date as yyMMdd, two
        /// digits each for year, month and day; on a month's last day it rolls over to the next
        /// month. It requires a stored master, a row whose key is not 0, and no existing release
        /// number. The value is written to the active editor and the row cell.
        /// </summary>
        private void ReleaseNumButtonClick()
        {
            #region 체크
            if (MasterIndex == -1) return;

            int _rowHandle = tableView1.FocusedRowHandle;

            DataRowView rowView = dataGrid1.GetRow(_rowHandle) as DataRowView;
            if (rowView == null) return;
            if ((int)rowView[m_dbDet.KeyField2] == 0) return;
            if (rowView.Row["release_num"] != DBNull.Value && rowView.Row["release_num"].ToString() != "")
            {
                MessageBox.Show("이미 출고증이 생성되어 있습니다.", "확인");
                return;
            }
            #endregion

            String releaseNum = string.Empty;

            DateTime releaseDate = DateTime.Now;
            releaseDate = releaseDate.AddDays(1);
            releaseNum = releaseDate.ToString("yyMMdd");
            dataGrid1.View.ActiveEditor.EditValue = releaseNum;

            dataGrid1.SetFocusedRowCellValue("release_num", releaseNum);
        }
        #endregion 그리드 CellButtonClick

        #region DataRefresh
        /// <summary>
        /// Reloads an open order panel when it shows this same master, so that panel does not show
        /// stale values after a master update. Door and frame screens look for different panel
        /// tags.
        /// </summary>
        private void MakeDataRefresh()
        {
            if (MasterIndex != -1)
            {
                MdiChildCommon _mdiChildCommon = null;
                if(m_MakeType == BelnenorMakeType.DOOR)
                {
                    _mdiChildCommon = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName("SaleOrderSaveUC_SALE_Door", false);
                    if (_mdiChildCommon != null)
                    {
                        if (MasterIndex == ((SaleOrderSaveUC)_mdiChildCommon).MasterIndex)
                        {
                            ((SaleOrderSaveUC)_mdiChildCommon).RefreshDataTable(MasterIndex, false);
                        }
                    }
                }else{
                    _mdiChildCommon = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName("SaleOrderSaveUC_SALE_Frame", false);
                    if (_mdiChildCommon != null)
                    {
                        if (MasterIndex == ((SaleOrderSaveUC)_mdiChildCommon).MasterIndex)
                        {
                            ((SaleOrderSaveUC)_mdiChildCommon).RefreshDataTable(MasterIndex, false);
                        }
                    }
                }                
            }
        }
        #endregion
        #region 생산발주번호

        /// <summary>
        /// Saves the document number on focus loss, only for a stored master and only after a user
        /// change; the two handlers below use the same pattern for the frame-only fields.
        /// </summary>
        private void txtDocNo_LostKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            if (MasterIndex != -1 && txtDocNo.IsModified && !m_isRefreshMaster)
            {
                if (!TableBase.ChangedAssign(m_dtRowMst, "belnenor_docno", txtDocNo.Text)) return;

                UpdateMaster("belnenor_docno");
                txtDocNo.IsModified = false;
            }
        }
        /// <summary>
        /// Stores the frame-only customer name as belnenor_custnm when the user changed it on a
        /// stored master.
        /// </summary>
        private void txtBelnenor_CustNm_LostKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            if (MasterIndex != -1 && txtBelnenor_CustNm.IsModified && !m_isRefreshMaster)
            {
                if (!TableBase.ChangedAssign(m_dtRowMst, "belnenor_custnm", txtBelnenor_CustNm.Text)) return;

                UpdateMaster("belnenor_custnm");
                txtBelnenor_CustNm.IsModified = false;
            }
        }
        /// <summary>
        /// Stores the frame-only address as belnenor_addr when the user changed it on a stored
        /// master.
        /// </summary>
        private void txtBelnenor_Addr_LostKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            if (MasterIndex != -1 && txtBelnenor_Addr.IsModified && !m_isRefreshMaster)
            {
                if (!TableBase.ChangedAssign(m_dtRowMst, "belnenor_addr", txtBelnenor_Addr.Text)) return;

                UpdateMaster("belnenor_addr");
                txtBelnenor_Addr.IsModified = false;
            }
        }

        #endregion

        
    }
}
