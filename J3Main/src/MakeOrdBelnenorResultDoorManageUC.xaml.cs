/*
 * Lists door-type sales orders for a date range and, for the chosen order line, edits one
 * inspection record, keeps per-process raw-material rows with their lots, prints inspection
 * reports and turns lines into production records. Choosing a header in dataGrid1 loads its lines
 * into dataGrid2. Focusing a line loads or prepares its record in m_dtRowMst, fills the controls
 * while m_isRefreshMaster is raised, and reloads dataGrid3 for the selected tab. After that, each
 * control change either saves one column through UpdateMaster, or, while MasterIndex is -1,
 * inserts the whole record through InsertMaster and AssignMasterData. The raw grid keeps a blank
 * entry row at its end, where picking products inserts rows. MakeListOutDet builds production rows
 * from a line's raw rows and marks the line as processed.
 */
using System.Data;
using System.Linq;
using System.Printing;
using System.Text;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using System.Drawing.Printing;
using System.Collections.Generic;
using System.Data.SqlClient;
using J3Main.DbObject;
using J3Main.Modules;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using DevExpress.Xpf.Printing;
using DevExpress.Utils;
using J3Main.BaseClasses.Report;
using J3Main.BaseClasses;


namespace J3Main
{
    /// <summary>
    /// MakeOrdBelnenorResultDoorManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class MakeOrdBelnenorResultDoorManageUC : MdiChildCommon
    {
        /// <summary>
        /// The three table names are fixed in the constructor and spliced into the queries:
        /// MST_TABLE_NAME for order headers, DET_TABLE_NAME for order lines, and MAKE_TABLE_NAME
        /// for the one inspection record per order line, matched on midx and seq.
        /// </summary>
        private readonly string MST_TABLE_NAME;
        private readonly string DET_TABLE_NAME;
        private readonly string MAKE_TABLE_NAME;

        /// <summary>
        /// Order headers bound to dataGrid1. Each query disposes the previous table and binds a new
        /// one.
        /// </summary>
        private DataTable m_dtTable;
        /// <summary>
        /// Header row of the order chosen in dataGrid1. Refresh_MakeOrdDet1 sets it and
        /// ClearDetailGrids clears it. Raw-material code reads its ocode and midx, so an order must
        /// be chosen before raw rows are found, inserted or deleted.
        /// </summary>
        private DataRow m_dtRowMast;
        /// <summary>
        /// Lines of the chosen order, bound to dataGrid2. Printing and production processing stop
        /// with a message while it is null or has no rows.
        /// </summary>
        private DataTable m_dtTable_Det;
        /// <summary>
        /// The focused order line. UpdateMaster and InsertMaster save nothing while it is null, and
        /// the raw sheet takes its header text and query keys from it.
        /// </summary>
        private DataRow m_dtRowDet;

        /// <summary>
        /// Per-user form settings keyed by this type's name. Its ID is also the key for the INPUT,
        /// EDIT and DEL permission checks and the prefix of the three grid layout IDs.
        /// </summary>
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid1;
        private IConfigManager m_cfgGrid2;
        private IConfigManager m_cfgGrid3;

        //master 탭
        private DbObject.MakeScanBelnenorDoorTable m_dbMst;
        /// <summary>
        /// Result of the LoadMaster query for the focused line. It holds the saved record or, after
        /// NewMaster, one unsaved new row.
        /// </summary>
        private DataTable m_dtTableMst;
        /// <summary>
        /// The record that every inspection control reads and writes. Single-column saves go
        /// through it with ChangedAssign, and a failed text save rolls it back with RejectChanges.
        /// </summary>
        private DataRow m_dtRowMst;
        /// <summary>
        /// Door type. The header query filters on its integer value, and the raw-material table
        /// object is created for it.
        /// </summary>
        private BelnenorMakeType m_MakeType = BelnenorMakeType.DOOR;
        /// <summary>
        /// Set true when NewMaster prepares an unsaved row, and false when LoadMaster finds a saved
        /// record.
        /// </summary>
        private bool m_isNewMaster;
        private bool m_isRefreshMaster;
        /// <summary>
        /// Starts false. While it is true, raw-grid edits and UpdateDetail_Raw show a message and
        /// save nothing.
        /// </summary>
        private bool m_isReadOnlyAuth;
        /// <summary>
        /// Seq of the saved inspection record for the focused line, or -1 while none is saved.
        /// Every control handler checks it to choose between inserting the whole record and
        /// updating one column.
        /// </summary>
        public int MasterIndex;

        //원단위관리
        private readonly string RAW_TABLE_NAME;
        /// <summary>
        /// Raw-material rows of the focused line for the selected tab, keyed by wseq, with an
        /// unsaved blank entry row added at the end.
        /// </summary>
        private DataTable m_dtTableRaw;
        /// <summary>
        /// Raw-material table object for the door type. Its KeyField2 and KeyField3 name the
        /// columns whose values identify a row when it is deleted.
        /// </summary>
        private DbObject.MakeOrdBelnenorRawTable m_dbRaw;
        /// <summary>
        /// Quantity a raw row had before the current edit, set in tableView3_CellValueChanged.
        /// </summary>
        private double m_dOldQty_2;
        /// <summary>
        /// Products picked in the last product-name find. tableView3_CellValueChanged walks its
        /// rows to fill and insert one raw row per product, so the find has to run before the cell
        /// value is committed.
        /// </summary>
        private DataTable m_prodFindedTable;

        //생산처리
        double m_MakeListCnt = 0d;

        /// <summary>
        /// Only fixes names, reads settings and creates the table objects. Every query waits for
        /// Window_Loaded and later user actions.
        /// </summary>
        public MakeOrdBelnenorResultDoorManageUC()
        {
            InitializeComponent();

            MST_TABLE_NAME = "sale_ord_m";
            DET_TABLE_NAME = "sale_ord_d";
            RAW_TABLE_NAME = "makeord_belnenor_w";
            MAKE_TABLE_NAME = "makescan_belnenor_door";
            MasterIndex = -1;
            m_isReadOnlyAuth = false;

            
            // The grid layout IDs are the form ID with "_1", "_2" and "_3" appended, one per grid,
            // so each grid's layout is stored separately.
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            m_cfgGrid1 = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_1");
            m_cfgGrid2 = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_2");
            m_cfgGrid3 = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_3");

            // Both table objects work on the shared GVar.Db connection.
            m_dbMst = new DbObject.MakeScanBelnenorDoorTable(GVar.Db);
            m_dbRaw = new DbObject.MakeOrdBelnenorRawTable(GVar.Db, m_MakeType);
        }

        #region Window_Loaded, Window_ContentRendered, Window_Closing

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // A false result from LoadedCommon closes the screen before any control is filled.
            if (!LoadedCommon(m_cfgForm))
            {
                Close();
                return;
            }

            // The office list is loaded with argument 1 when the AddonOfficesDirector option is
            // on, and 0 otherwise. In both cases no top item is added and the logged-in user's
            // office is preselected.
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                Modules.FillComboBoxUtil.Fill(cmbOffice, DbObject.OfficesTable.GetFillComboBoxData(false, 1), Modules.FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            }
            else
            {
                Modules.FillComboBoxUtil.Fill(cmbOffice, DbObject.OfficesTable.GetFillComboBoxData(false, 0), Modules.FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            }            

            // Moves the start date back to the first day of its month. For example, the 17th gives
            // AddDays(1 - 17) = -16 days, which lands on the 1st.
            dtpDate.SelectedDate1 = dtpDate.SelectedDate1.AddDays(1 - dtpDate.SelectedDate1.Day);
            // Together with the next line, this moves the end date to the last day of its month.
            // For example, 17 March plus one month is 17 April, and subtracting 17 days gives 31
            // March.
            dtpDate.SelectedDate2 = dtpDate.SelectedDate2.AddMonths(1);
            dtpDate.SelectedDate2 = dtpDate.SelectedDate2.AddDays(-dtpDate.SelectedDate2.Day);

            // The customer box searches in sale mode, starting from empty text. A successful pick
            // reruns the header query through fbCustomer_AfterFind.
            CustomersFindWindow.Params customerParams = new CustomersFindWindow.Params("");
            customerParams.BizMode = BizMode.SALE;
            fbCustomer.Parms = customerParams;
            

            // Grid styles and splitter sizes are applied after the date range is set. No query
            // runs until the user asks for one.
            InitSpread_Main();
        }
        /// <summary>
        /// Styles the three grids, then restores the saved splitter column width and row height
        /// from the form settings.
        /// </summary>
        private void InitSpread_Main()
        {
            InitSpread_MakeOrdMain();
            InitSpread_MakeOrdDet();
            InitSpread_MakeOrdRaw();

            // The converter reads the text that GridLength.ToString wrote on closing, such as
            // "Auto", "250" or "2*".
            GridLengthConverter gridLengthConverter = new GridLengthConverter();
            // A missing setting ("-1") falls back to automatic sizing. Otherwise the saved
            // GridLength text is restored.
            if (m_cfgForm.GetValue("cdf_Main", "-1") == "-1")
            {
                cdf_Main.Width = GridLength.Auto;
            }
            else
            {
                cdf_Main.Width = (GridLength)gridLengthConverter.ConvertFromString(m_cfgForm.GetValue("cdf_Main", "0").ToString());
            }

            // The detail row height follows the same rule. "-1" or no setting gives automatic
            // height, and any other text is parsed as saved.
            if (m_cfgForm.GetValue("cdf_Det", "-1") == "-1")
            {
                cdf_Det.Height = GridLength.Auto;
            }
            else
            {
                cdf_Det.Height = (GridLength)gridLengthConverter.ConvertFromString(m_cfgForm.GetValue("cdf_Det", "0").ToString());
            }
        }
        private void InitSpread_MakeOrdMain()
        {

            // Applies the saved layout of the order-header grid. No column formats are set for it.
            dataGrid1.SetMjStyle(m_cfgGrid1, this);
        }
        private void InitSpread_MakeOrdDet()
        {
            // Quantity columns use the configured quantity decimals. The width and height columns
            // show whole numbers.
            dataGrid2.SetMjStyle(m_cfgGrid2, this);

            dataGrid2.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false, false, true);
            dataGrid2.SetColumnTypeNumber("belnenor_width", 0, false, false, true);
            dataGrid2.SetColumnTypeNumber("belnenor_height", 0, false, false, true);
            dataGrid2.SetColumnTypeNumber("belnenor_left_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true);
            dataGrid2.SetColumnTypeNumber("belnenor_right_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true);
            dataGrid2.SetColumnTypeNumber("belnenor_both_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true);
        }
        private void InitSpread_MakeOrdRaw()
        {
            // The raw grid uses the DETAIL style with its own saved layout. Its make-type and
            // employee combo columns are filled from code lists.
            dataGrid3.SetMjStyle(m_cfgGrid3, this, MjDataGrid.MjDataGridStyle.DETAIL);

            //제조구분
            cmbColMaketype.ItemsSource = GMod.GetCodeDictionary(CodeType.MakeType);

            //수량
            dataGrid3.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false, false, true);           
            
            // 등록자명 수정자명
            cmbColDataCreator3.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            // The updater column gets the same employee list as the creator column, so both stored
            // user codes show as names.
            cmbColDataUpdater3.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
        }

        /// <summary>
        /// 최초 한번 창 보여질때 실행되는 이벤트
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Without VIEW_OR_USE permission on this screen, it closes as soon as it is first
            // shown.
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true))
            {
                Close();
                return;
            }
        }

        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Form settings are stored first, then each grid's layout, then the splitter sizes
            // that InitSpread_Main restores on the next load.
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
            dataGrid2.MjSaveLayout();
            dataGrid3.MjSaveLayout();

            // The splitter sizes are saved as GridLength text, which the load code converts back.
            m_cfgForm.SetValue("cdf_Main", cdf_Main.Width.ToString());
            m_cfgForm.SetValue("cdf_Det", cdf_Det.Height.ToString());
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F4 deletes raw rows, F5 queries, F9 prints and Escape closes. Each shortcut goes
            // through PerformClick on its button, so that button's own click handler runs, and the
            // key is then marked handled.
            switch (e.Key)
            {
                case Key.F4:
                    // Modified keys such as Ctrl+F4 are left for other handlers.
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                    {
                        return;
                    }
                    Modules.ControlsUtil.PerformClick(btnDel_Raw);
                    e.Handled = true;
                    break;
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                    {
                        return;
                    }
                    Modules.ControlsUtil.PerformClick(btnQuery);
                    e.Handled = true;
                    break;
                case Key.F9:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                    {
                        return;
                    }
                    Modules.ControlsUtil.PerformClick(btnPrint_Result);
                    e.Handled = true;
                    break;
                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                    {
                        return;
                    }
                    Modules.ControlsUtil.PerformClick(btnClose);
                    e.Handled = true;
                    break;
            }
        }

        #endregion

        #region Form Event
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // The wait cursor is shown while the header query runs and is set back to the arrow
            // afterwards.
            Cursor = Cursors.Wait;
            Refresh_MakeOrdMain();            
            Cursor = Cursors.Arrow;
        }
        private void btnPrint_Result_Click(object sender, RoutedEventArgs e)
        {
            // The local print server is asked for its print queues. With no queue at all, a
            // message is shown and no report is built.
            PrintServer server = new PrintServer();
            if (server.GetPrintQueues().Count() == 0)
            {
                MessageBox.Show(Properties.Resources.Str04062, Properties.Resources.Str01055);
                return;
            }

            // A report needs loaded order lines and at least one selected line. Each missing case
            // shows the same prompt and stops.
            if (m_dtTable_Det == null)
            {
                MessageBox.Show("출력할 자료를 선택하여 주십시오.", "확인");
                return;
            }

            if (m_dtTable_Det.Rows.Count == 0)
            {
                MessageBox.Show("출력할 자료를 선택하여 주십시오.", "확인");
                return;
            }

            if (dataGrid2.SelectedItems.Count == 0)
            {
                MessageBox.Show("출력할 자료를 선택하여 주십시오.", "확인");
                return;
            }

            // Builds one report per selected line and shows them all in one preview.
            PrintResultMain();
        }

        /// <summary>
        /// Stores the chosen product category in the form settings and reruns the header query.
        /// </summary>
        private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // No removed item means the initial selection, so no query is run on load.
            if (e.RemovedItems.Count == 0 || cmbProductCategory.Items.Count == 0)
            {
                return;
            }

            // With no selected value, the stored setting is written back unchanged, falling back
            // to "-1" when none was stored.
            if (cmbProductCategory.SelectedValue != null)
            {
                m_cfgForm.SetValue("cmbProductCategory", cmbProductCategory.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("cmbProductCategory", m_cfgForm.GetValue("cmbProductCategory", "-1"));
            }

            // Raising Click runs the same query path as the button.
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }
        
        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            // The category popup opens in SEARCH mode. Only an OK result copies its chosen code
            // into the combo and reruns the query.
            ProductCategoryPopUpWindow prodWindow = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            prodWindow.Owner = Owner;
            bool? result = prodWindow.ShowDialog();
            if (result == true)
            {
                cmbProductCategory.SelectedValue = prodWindow.Code2_Sub_Result;
                btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
            }
        }
        
        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The same initial-selection rule as for the product category applies. A change made
            // by the user reruns the header query.
            if (e.RemovedItems.Count == 0 || cmbOffice.Items.Count == 0)
            {
                return;
            }

            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));

        }

        private void fbCustomer_AfterFind(object sender, bool succ)
        {
            // A cancelled or failed customer find leaves the list as it is. Only a successful pick
            // reruns the query.
            if (succ == false)
            {
                return;
            }
            Modules.ControlsUtil.PerformClick(btnQuery);
        }
        #endregion

        #region Master Event

        /// <summary>
        /// Builds and runs the header query, binds the result to dataGrid1, and focuses that grid
        /// when rows were found.
        /// </summary>
        private void Refresh_MakeOrdMain()
        {
            StringBuilder sbQuery = new StringBuilder();
            sbQuery.Append("SELECT");
            sbQuery.Append(" a.midx, a.dealdate, a.dlvdate,");    //0,1,2
            // Orders with no matching customer still appear, with empty name and alias, because of
            // the left join and IFNULL.
            sbQuery.Append(" IFNULL(c.comp_name,'') AS comp_name, IFNULL(c.comp_alias, '') AS comp_alias,");   //3,4
            sbQuery.Append(" a.remarks, a.ocode");    //5,6
            sbQuery.Append(" , a.orddate");
            sbQuery.AppendFormat(" FROM ({0} AS a ", MST_TABLE_NAME);
            sbQuery.Append(" LEFT JOIN customers AS c ON a.ccode = c.code)");
            sbQuery.Append(" WHERE");
            sbQuery.AppendFormat(" a.belnenor_type = {0} ", (int)(m_MakeType));
            // The dates go in as the picker's text values, and BETWEEN includes both ends. With
            // the defaults from Window_Loaded, that covers the whole month.
            sbQuery.AppendFormat(" and a.dealdate BETWEEN '{0}' AND '{1}'", dtpDate.Text1, dtpDate.Text2);
            // The customer filter applies only when a customer is chosen.
            if (fbCustomer.Code != string.Empty)
            {
                // GetCodeToInt(0) gives the customer code as an integer, with 0 as its fallback.
                sbQuery.AppendFormat(" AND a.ccode = {0} ", fbCustomer.GetCodeToInt(0));
            }
            // Orders with the highest midx come first.
            sbQuery.Append(" ORDER BY a.midx DESC");

            string strQuery = sbQuery.ToString();
            if (m_dtTable != null)
            {
                // The old table is disposed before the new one replaces it as the grid source.
                m_dtTable.Dispose();
            }
            m_dtTable = GVar.Db.GetDataTable(strQuery, true);
            dataGrid1.ItemsSource = m_dtTable;
            if (m_dtTable.Rows.Count == 0)
            {
                // An empty result shows a floating message and leaves the focus where it was.
                FloatMsg.Show(Properties.Resources.MSG_FIND_FAIL, false);
                return;
            }
            dataGrid1.View.Focus();
        }

        /// <summary>
        /// Empties the line grid, then remembers the header row of _rowv and loads that order's
        /// lines.
        /// </summary>
        private void Refresh_MakeOrdDet1(DataRowView _rowv)
        {
            ClearDetailGrids();
            if (_rowv == null) //리프레쉬가 되므로 지웠을 때 타지 않는다
            {
                return;
            }
            // midx must hold an int, because the value is unboxed directly.
            int iMidx = (int)_rowv["midx"];
            m_dtRowMast = _rowv.Row;

            Refresh_MakeOrdDet2(iMidx);
        }

        /// <summary>
        /// Loads the lines of order _midx, ordered by seq, with product data, inspection result and
        /// production link, and binds them to dataGrid2.
        /// </summary>
        private void Refresh_MakeOrdDet2(int _midx)
        {
            string _strQuery = string.Empty;
            StringBuilder sbQuery = new StringBuilder();

            sbQuery.Append("SELECT d.*");
            // The product pack sizes packqty and bowlpackqty are read later by MakeListOutDet to
            // split each line's quantity.
            sbQuery.Append(" , p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.box_bcode1, p.packqty, p.bowlpackqty");
            sbQuery.Append(" , p.unit, p.name as pname, p.norm as pnorm");
            // A line with no inspection record reads as scanresults 0, and an unlinked line reads
            // as make_midx_view 0.
            sbQuery.Append(" , IFNULL(m.scanresults, 0) AS scanresults, IFNULL(d.make_midx, 0) AS make_midx_view");
            // The header's office code is copied onto every line, where MakeListOutDet reads it
            // for the production record.
            sbQuery.Append(" , a.ocode");
            // Every line carries a constant belnenor_type of 1, which MakeListOutDet copies into
            // the production header.
            sbQuery.Append(" , 1 AS belnenor_type");
            sbQuery.AppendFormat(" FROM {0} AS a", MST_TABLE_NAME);
            sbQuery.AppendFormat(" INNER JOIN {0} AS d ON a.midx = d.midx", DET_TABLE_NAME);
            // The inner join leaves out any line whose product code has no row in product_m.
            sbQuery.Append(" INNER JOIN product_m AS p ON d.pcode = p.code");
            // The inspection record is matched on both midx and seq, which gives one record per
            // order line.
            sbQuery.AppendFormat(" LEFT JOIN {0} AS m ON d.midx = m.midx AND d.seq = m.seq", MAKE_TABLE_NAME);
            sbQuery.AppendFormat(" WHERE d.midx = {0}", _midx);
            sbQuery.Append(" ORDER BY d.seq");

            _strQuery = sbQuery.ToString();
            if (m_dtTable_Det != null)
            {
                m_dtTable_Det.Dispose();
            }
            m_dtTable_Det = GVar.Db.GetDataTable(_strQuery, true);
            dataGrid2.ItemsSource = m_dtTable_Det;
        }

        private void dataGrid1_CurrentItemChanged(object sender, DevExpress.Xpf.Grid.CurrentItemChangedEventArgs e)
        {
            // Losing the current header row empties the line grid and forgets the header row.
            if (e.NewItem == null)
            {
                ClearDetailGrids();
                return;
            }
            // A new current row reloads the lines of that order.
            Refresh_MakeOrdDet1(e.NewItem as DataRowView);
        }

        private void ClearDetailGrids()
        {
            // The line table stays bound and is only emptied, so dataGrid2 keeps the same source
            // object. The focused line, the inspection record and the raw sheet are left as they
            // were.
            m_dtRowMast = null;

            if (m_dtTable_Det != null)
            {
                m_dtTable_Det.Clear();
            }
        }


        #endregion

        #region Detail1 Sheet Event

        private void dataGrid2_CurrentItemChanged(object sender, DevExpress.Xpf.Grid.CurrentItemChangedEventArgs e)
        {
            // A null current line is ignored, so the inspection controls and the raw grid keep
            // their last content.
            if (e.NewItem == null)
            {
                return;
            }
            // The inspection record loads first because it sets m_dtRowDet, which RefreshSheet_Raw
            // then reads for its header and query.
            Refresh_MakeOrdScan(e.NewItem as DataRowView);
            RefreshSheet_Raw();
        }

        private bool DoNewSlip()
        {
            // Only resets the state fields through ClearScreen and reports success.
            ClearScreen();
            return true;
        }
        private void ClearScreen()
        {
            // Forgets the focused line and its record and marks the record as unsaved. The
            // controls keep their values until RefreshMaster fills them again.
            m_dtRowDet = null;
            m_dtRowMst = null;
            MasterIndex = -1;
        }

        #endregion

        #region Scan Event

        /// <summary>
        /// 선택된 생산지시를 컨트롤에 보여줌
        /// </summary>
        /// <param name="_rowv"></param>
        private void Refresh_MakeOrdScan(DataRowView _rowv)
        {
            // State is reset first, so a LoadMaster that gets no table leaves m_dtRowMst null and
            // MasterIndex at -1, and the controls are not refilled.
            ClearScreen();
            m_dtRowDet = _rowv.Row;

            if (!LoadMaster(_rowv.Row))
            {
                return;
            }
            RefreshMaster();
        }

        /// <summary>
        /// Loads the inspection record of line _nRow with the four employee names joined in, or
        /// prepares a new one when none exists. Returns false only when the query gives no table.
        /// </summary>
        private bool LoadMaster(DataRow _nRow)
        {
            string strQuery = string.Empty;
            StringBuilder sbQuery = new StringBuilder();

            sbQuery.Clear();
            sbQuery.Append("select s.*,");
            sbQuery.Append(" e1.name AS cut_name, e2.name AS bend_name,");
            sbQuery.Append(" e3.name AS assem_name, e4.name AS heat_name");

            sbQuery.AppendFormat(" FROM {0} AS s", MAKE_TABLE_NAME);
            // The left joins keep the record even when an employee code does not resolve. With no
            // record at all, the line is treated as having no inspection record, and a new one is prepared.
            sbQuery.Append(" LEFT JOIN employees AS e1 ON s.cut_code = e1.code");
            sbQuery.Append(" LEFT JOIN employees AS e2 ON s.bend_code = e2.code");
            sbQuery.Append(" LEFT JOIN employees AS e3 ON s.assem_code = e3.code");
            sbQuery.Append(" LEFT JOIN employees AS e4 ON s.heat_code = e4.code");
            // The keys are the line's midx and seq values, inserted as text.
            sbQuery.AppendFormat(" WHERE s.midx = {0} AND s.seq = {1}", _nRow["midx"].ToString(), _nRow["seq"].ToString());
            strQuery = sbQuery.ToString();

            if (m_dtTableMst != null)
            {
                // The old row reference is dropped before its table is disposed.
                m_dtRowMst = null;
                m_dtTableMst.Dispose();
            }

            m_dtTableMst = GVar.Db.GetDataTable(strQuery, true);
            // Getting no table at all counts as a failure, and the caller then skips
            // RefreshMaster.
            if (m_dtTableMst == null)
            {
                return false;
            }
            if (m_dtTableMst.Rows.Count == 0)
            {
                NewMaster(_nRow);
            }
            else
            {
                m_isNewMaster = false;
                m_dtRowMst = m_dtTableMst.Rows[0];
                // MasterIndex holds the saved record's seq. -1 means nothing is saved yet, and the
                // first edit inserts the whole record.
                MasterIndex = (int)m_dtRowMst["seq"];
            }

            return true;
        }

        /// <summary>
        /// Prepares an unsaved record for line _nRow in m_dtTableMst. It is keyed by the line's
        /// midx and seq, dated today, has placeholder employee names, and has the current user as
        /// creator and updater.
        /// </summary>
        private void NewMaster(DataRow _nRow)
        {
            m_isNewMaster = true;
            m_dtTableMst.Clear();

            // The row is built for m_dtTableMst, which carries the joined name columns that are
            // filled below as well.
            m_dtRowMst = m_dbMst.GetNewRow(m_dtTableMst);

            m_dtRowMst["midx"] = _nRow["midx"];
            m_dtRowMst["seq"] = _nRow["seq"];
            m_dtRowMst["indate"] = DateTime.Today;
            // Each employee name starts as the same placeholder text, which its find box shows
            // until an employee is chosen.
            m_dtRowMst["cut_name"] = "(미지정)";
            m_dtRowMst["bend_name"] = "(미지정)";
            m_dtRowMst["assem_name"] = "(미지정)";
            m_dtRowMst["heat_name"] = "(미지정)";            

            m_dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            m_dtRowMst["data_updater"] = GVar.LoginUser.UserCode;

            // AcceptChanges makes the defaults the row's original values, so ChangedAssign and a
            // later RejectChanges compare against them.
            m_dtRowMst.AcceptChanges();
        }

        /// <summary>
        /// m_isRefreshMaster stays set while the controls are filled, so their change handlers do
        /// not write back to the database. The finally block clears it even on error.
        /// </summary>
        private bool RefreshMaster()
        {
            // The flag is raised before the null check, so an early return also reaches the
            // finally block that clears it.
            m_isRefreshMaster = true;
            try
            {
                if (m_dtRowMst == null)
                {
                    return false;
                }                

                // Fills the main controls, then the cut, bend, assembly and heat sections, all
                // from m_dtRowMst.
                RefreshMaster_Main();
                RefreshMaster_Cut();
                RefreshMaster_Bend();
                RefreshMaster_Assem();
                RefreshMaster_Heat();

                return true;
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex);
                return false;
            }
            finally
            {
                m_isRefreshMaster = false;
            }
        }

        private void RefreshMaster_Main()
        {
            // indate is unboxed as DateTime, so it must not be null. New records get today's date
            // in NewMaster.
            dtpIndate.DateTime = (DateTime)m_dtRowMst["indate"];
            txtIncondition.Text = m_dtRowMst["incondition"].ToString();
            txtRemarks.Text = m_dtRowMst["remarks"].ToString();

            // Bit columns are read back as booleans, so a stored 1 shows as "True". Any other
            // value, including null, selects the second radio button.
            if (m_dtRowMst["scanresults"].ToString() == "True")
            {
                rdoScan_Y.IsChecked = true;
            }
            else
            {
                rdoScan_N.IsChecked = true;
            }
        }
        private void RefreshMaster_Cut()
        {
            // The find box gets the stored employee code together with the name joined in by
            // LoadMaster.
            fbEmployee_Cut.SetTextCode(m_dtRowMst["cut_code"], m_dtRowMst["cut_name"]);
            // Each flag column maps to a pair of radio buttons: the first is checked for a stored
            // true, the second for every other value.
            if (m_dtRowMst["cut_look_f"].ToString() == "True")
            {
                rdocut_look_f1.IsChecked = true;
            }
            else
            {
                rdocut_look_f2.IsChecked = true;
            }

            if (m_dtRowMst["cut_look_r"].ToString() == "True")
            {
                rdocut_look_r1.IsChecked = true;
            }
            else
            {
                rdocut_look_r2.IsChecked = true;
            }

            if (m_dtRowMst["cut_look_j"].ToString() == "True")
            {
                rdocut_look_j1.IsChecked = true;
            }
            else
            {
                rdocut_look_j2.IsChecked = true;
            }

            // Size values are copied as plain text, which is empty for null.
            txtcut_size1_breadth_f.Text = m_dtRowMst["cut_size1_breadth_f"].ToString();
            txtcut_size1_breadth_r.Text = m_dtRowMst["cut_size1_breadth_r"].ToString();
            if (m_dtRowMst["cut_size1_breadth_j"].ToString() == "True")
            {
                rdocut_size1_breadth_j1.IsChecked = true;
            }
            else
            {
                rdocut_size1_breadth_j2.IsChecked = true;
            }

            txtcut_size1_length_f.Text = m_dtRowMst["cut_size1_length_f"].ToString();
            txtcut_size1_length_r.Text = m_dtRowMst["cut_size1_length_r"].ToString();
            if (m_dtRowMst["cut_size1_length_j"].ToString() == "True")
            {
                rdocut_size1_length_j1.IsChecked = true;
            }
            else
            {
                rdocut_size1_length_j2.IsChecked = true;
            }

            txtcut_size2_breadth_f.Text = m_dtRowMst["cut_size2_breadth_f"].ToString();
            txtcut_size2_breadth_r.Text = m_dtRowMst["cut_size2_breadth_r"].ToString();
            if (m_dtRowMst["cut_size2_breadth_j"].ToString() == "True")
            {
                rdocut_size2_breadth_j1.IsChecked = true;
            }
            else
            {
                rdocut_size2_breadth_j2.IsChecked = true;
            }

            txtcut_size2_length_f.Text = m_dtRowMst["cut_size2_length_f"].ToString();
            txtcut_size2_length_r.Text = m_dtRowMst["cut_size2_length_r"].ToString();
            if (m_dtRowMst["cut_size2_length_j"].ToString() == "True")
            {
                rdocut_size2_length_j1.IsChecked = true;
            }
            else
            {
                rdocut_size2_length_j2.IsChecked = true;
            }
        }
        private void RefreshMaster_Bend()
        {
            // The bend employee goes into fbEmployee_Band, and the three way flags follow the same
            // radio-pair rule as the cut section.
            fbEmployee_Band.SetTextCode(m_dtRowMst["bend_code"], m_dtRowMst["bend_name"]);
            if (m_dtRowMst["bend_way_f"].ToString() == "True")
            {
                rdobend_way_f1.IsChecked = true;
            }
            else
            {
                rdobend_way_f2.IsChecked = true;
            }

            if (m_dtRowMst["bend_way_r"].ToString() == "True")
            {
                rdobend_way_r1.IsChecked = true;
            }
            else
            {
                rdobend_way_r2.IsChecked = true;
            }

            if (m_dtRowMst["bend_way_j"].ToString() == "True")
            {
                rdobend_way_j1.IsChecked = true;
            }
            else
            {
                rdobend_way_j2.IsChecked = true;
            }
        }
        private void RefreshMaster_Assem()
        {
            // Assembly has six look and way flags, then three size pairs and a line value, each a
            // text box with its own flag.
            fbEmployee_Assem.SetTextCode(m_dtRowMst["assem_code"], m_dtRowMst["assem_name"]);
            if (m_dtRowMst["assem_look_f"].ToString() == "True")
            {
                rdoassem_look_f1.IsChecked = true;
            }
            else
            {
                rdoassem_look_f2.IsChecked = true;
            }
            
            if (m_dtRowMst["assem_look_r"].ToString() == "True")
            {
                rdoassem_look_r1.IsChecked = true;
            }
            else
            {
                rdoassem_look_r2.IsChecked = true;
            }

            if (m_dtRowMst["assem_look_j"].ToString() == "True")
            {
                rdoassem_look_j1.IsChecked = true;
            }
            else
            {
                rdoassem_look_j2.IsChecked = true;
            }

            if (m_dtRowMst["assem_way_f"].ToString() == "True")
            {
                rdoassem_way_f1.IsChecked = true;
            }
            else
            {
                rdoassem_way_f2.IsChecked = true;
            }
            
            if (m_dtRowMst["assem_way_r"].ToString() == "True")
            {
                rdoassem_way_r1.IsChecked = true;
            }
            else
            {
                rdoassem_way_r2.IsChecked = true;
            }

            if (m_dtRowMst["assem_way_j"].ToString() == "True")
            {
                rdoassem_way_j1.IsChecked = true;
            }
            else
            {
                rdoassem_way_j2.IsChecked = true;
            }

            txtassem_size1_breadth.Text = m_dtRowMst["assem_size1_breadth"].ToString();
            if (m_dtRowMst["assem_size1_breadth_j"].ToString() == "True")
            {
                rdoassem_size1_breadth_j1.IsChecked = true;
            }
            else
            {
                rdoassem_size1_breadth_j2.IsChecked = true;
            }

            txtassem_size1_length.Text = m_dtRowMst["assem_size1_length"].ToString();
            if (m_dtRowMst["assem_size1_length_j"].ToString() == "True")
            {
                rdoassem_size1_length_j1.IsChecked = true;
            }
            else
            {
                rdoassem_size1_length_j2.IsChecked = true;
            }

            txtassem_size1_thickness.Text = m_dtRowMst["assem_size1_thickness"].ToString();
            if (m_dtRowMst["assem_size1_thickness_j"].ToString() == "True")
            {
                rdoassem_size1_thickness_j1.IsChecked = true;
            }
            else
            {
                rdoassem_size1_thickness_j2.IsChecked = true;
            }

            txtassem_size2_breadth.Text = m_dtRowMst["assem_size2_breadth"].ToString();
            if (m_dtRowMst["assem_size2_breadth_j"].ToString() == "True")
            {
                rdoassem_size2_breadth_j1.IsChecked = true;
            }
            else
            {
                rdoassem_size2_breadth_j2.IsChecked = true;
            }

            txtassem_size2_length.Text = m_dtRowMst["assem_size2_length"].ToString();
            if (m_dtRowMst["assem_size2_length_j"].ToString() == "True")
            {
                rdoassem_size2_length_j1.IsChecked = true;
            }
            else
            {
                rdoassem_size2_length_j2.IsChecked = true;
            }

            txtassem_size2_thickness.Text = m_dtRowMst["assem_size2_thickness"].ToString();
            if (m_dtRowMst["assem_size2_thickness_j"].ToString() == "True")
            {
                rdoassem_size2_thickness_j1.IsChecked = true;
            }
            else
            {
                rdoassem_size2_thickness_j2.IsChecked = true;
            }

            txtassem_line.Text = m_dtRowMst["assem_line"].ToString();
            if (m_dtRowMst["assem_line_j"].ToString() == "True")
            {
                rdoassem_line_j1.IsChecked = true;
            }
            else
            {
                rdoassem_line_j2.IsChecked = true;
            }
        }
        private void RefreshMaster_Heat()
        {
            // Heat has one employee and two flags, each shown through a radio pair.
            fbEmployee_Heat.SetTextCode(m_dtRowMst["heat_code"], m_dtRowMst["heat_name"]);
            if (m_dtRowMst["heat_look"].ToString() == "True")
            {
                rdoheat_look1.IsChecked = true;
            }
            else
            {
                rdoheat_look2.IsChecked = true;
            }

            if (m_dtRowMst["heat_look_j"].ToString() == "True")
            {
                rdoheat_look_j1.IsChecked = true;
            }
            else
            {
                rdoheat_look_j2.IsChecked = true;
            }
        }

        /// <summary>
        /// Saves the inspection date when the user changes it.
        /// </summary>
        private void dtpIndate_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            DateTime data = dtpIndate.DateTime;
            // Setting the date while loading raises this event. The guard keeps that from saving.
            if (m_isRefreshMaster)
            {
                return;
            }
            // With no saved record yet, the first change inserts the whole record instead of
            // updating one field.
            if (MasterIndex == -1)
            {
                InsertMaster();
                return;
            }
            // When ChangedAssign reports false, the date is not saved. Otherwise only the indate
            // column goes to UpdateMaster.
            if (m_dtRowMst.ChangedAssign("indate", dtpIndate.DateTime) == false)
            {
                return;
            }
            UpdateMaster("indate");
        }

        private void txtIncondition_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // The text is saved when the box loses focus, not on each keystroke.
            UpdateMasterCommonTextBox(txtIncondition, "incondition");
        }
        private void txtRemarks_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Remarks follow the same focus-loss rule as the condition box.
            UpdateMasterCommonTextBox(txtRemarks, "remarks");
        }

        /// <summary>
        /// Click, unlike Checked, is not raised when RefreshMaster sets IsChecked in code, so the
        /// radio handlers need no m_isRefreshMaster check.
        /// </summary>
        private void rdoScan_Click(object sender, RoutedEventArgs e)
        {
            if (MasterIndex == -1)
            {
                InsertMaster();
                return;
            }

            // A checked yes button stores 1, and any other state stores 0. ChangedAssign returning
            // false means there is nothing to save.
            if (rdoScan_Y.IsChecked == true)
            {
                if (m_dtRowMst.ChangedAssign("scanresults",1) == false)
                {
                    return;
                }
            }
            else
            {
                if (m_dtRowMst.ChangedAssign("scanresults",0) == false)
                {
                    return;
                }
            }
            UpdateMaster("scanresults");
        }

        /// <summary>
        /// Stores the picked cutting employee as an integer code. An empty or failed find changes
        /// nothing.
        /// </summary>
        private void fbEmployee_Cut_AfterFind(object sender, bool succ)
        {
            if (succ == false || fbEmployee_Cut.Code == string.Empty)
            {
                return;
            }

            // Saving happens only outside RefreshMaster, so filling the box from the record does
            // not write it back.
            if (!m_isRefreshMaster)
            {
                if (MasterIndex == -1)
                {
                    InsertMaster();
                    return;
                }
                if (m_dtRowMst.ChangedAssign("cut_code", fbEmployee_Cut.GetCodeToInt(0)) == false)
                {
                    return;
                }
                UpdateMaster("cut_code");
            }
        }

        /// <summary>
        /// Front look flag of the cut section. As in every radio handler, the first save for a line
        /// inserts the whole record instead.
        /// </summary>
        private void rdoLookF_Click(object sender, RoutedEventArgs e)
        {
            if (MasterIndex == -1)
            {
                InsertMaster();
                return;
            }

            if (rdocut_look_f1.IsChecked == true)
            {
                if (m_dtRowMst.ChangedAssign("cut_look_f",1) == false)
                {
                    return;
                }
            }
            else
            {
                if (m_dtRowMst.ChangedAssign("cut_look_f",0) == false)
                {
                    return;
                }
            }
            UpdateMaster("cut_look_f");
        }
        /// <summary>
        /// Rear look flag of the cut section, stored as 1 or 0 in cut_look_r.
        /// </summary>
        private void rdoLookR_Click(object sender, RoutedEventArgs e)
        {
            if (MasterIndex == -1)
            {
                InsertMaster();
                return;
            }

            if (rdocut_look_r1.IsChecked == true)
            {
                if (m_dtRowMst.ChangedAssign("cut_look_r", 1) == false)
                {
                    return;
                }
            }
            else
            {
                if (m_dtRowMst.ChangedAssign("cut_look_r", 0) == false)
                {
                    return;
                }
            }
            UpdateMaster("cut_look_r");
        }
        /// <summary>
        /// Third look flag of the cut section, stored in cut_look_j.
        /// </summary>
        private void rdoLookJ_Click(object sender, RoutedEventArgs e)
        {
            if (MasterIndex == -1)
            {
                InsertMaster();
                return;
            }

            if (rdocut_look_j1.IsChecked == true)
            {
                if (m_dtRowMst.ChangedAssign("cut_look_j", 1) == false)
                {
                    return;
                }
            }
            else
            {
                if (m_dtRowMst.ChangedAssign("cut_look_j", 0) == false)
                {
                    return;
                }
            }
            UpdateMaster("cut_look_j");
        }

        /// <summary>
        /// The first size's breadth values are saved on focus loss through
        /// UpdateMasterCommonTextBox, one column each.
        /// </summary>
        private void txtcut_size1_breadth_f_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            UpdateMasterCommonTextBox(txtcut_size1_breadth_f, "cut_size1_breadth_f");
        }
        private void txtcut_size1_breadth_r_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            UpdateMasterCommonTextBox(txtcut_size1_breadth_r, "cut_size1_breadth_r");
        }
        /// <summary>
        /// Flag that goes with the first size's breadth, stored in cut_size1_breadth_j.
        /// </summary>
        private void rdoCut_size1_breadth_Click(object sender, RoutedEventArgs e)
        {
            if (MasterIndex == -1)
            {
                InsertMaster();
                return;
            }

            if (rdocut_size1_breadth_j1.IsChecked == true)
            {
                if (m_dtRowMst.ChangedAssign("cut_size1_breadth_j", 1) == false)
                {
                    return;
                }
            }
            else
            {
                if (m_dtRowMst.ChangedAssign("cut_size1_breadth_j", 0) == false)
                {
                    return;
                }
            }
            UpdateMaster("cut_size1_breadth_j");
        }

        /// <summary>
        /// The first size's length values, front and rear, are saved the same way as the breadth.
        /// </summary>
        private void txtcut_size1_length_f_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            UpdateMasterCommonTextBox(txtcut_size1_length_f, "cut_size1_length_f");
        }
        private void txtcut_size1_length_r_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            UpdateMasterCommonTextBox(txtcut_size1_length_r, "cut_size1_length_r");
        }
        /// <summary>
        /// Flag that goes with the first size's length, stored in cut_size1_length_j.
        /// </summary>
        private void rdoCut_size1_length_Click(object sender, RoutedEventArgs e)
        {
            if (MasterIndex == -1)
            {
                InsertMaster();
                return;
            }

            if (rdocut_size1_length_j1.IsChecked == true)
            {
                if (m_dtRowMst.ChangedAssign("cut_size1_length_j", 1) == false)
                {
                    return;
                }
            }
            else
            {
                if (m_dtRowMst.ChangedAssign("cut_size1_length_j", 0) == false)
                {
                    return;
                }
            }
            UpdateMaster("cut_size1_length_j");
        }

        /// <summary>
        /// The second size's breadth boxes write to cut_size2_breadth_f and cut_size2_breadth_r.
        /// </summary>
        private void txtcut_size2_breadth_f_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            UpdateMasterCommonTextBox(txtcut_size2_breadth_f, "cut_size2_breadth_f");
        }
        private void txtcut_size2_breadth_r_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            UpdateMasterCommonTextBox(txtcut_size2_breadth_r, "cut_size2_breadth_r");
        }
        /// <summary>
        /// Flag that goes with the second size's breadth, stored in cut_size2_breadth_j.
        /// </summary>
        private void rdoCut_size2_breadth_Click(object sender, RoutedEventArgs e)
        {
            if (MasterIndex == -1)
            {
                InsertMaster();
                return;
            }

            if (rdocut_size2_breadth_j1.IsChecked == true)
            {
                if (m_dtRowMst.ChangedAssign("cut_size2_breadth_j", 1) == false)
                {
                    return;
                }
            }
            else
            {
                if (m_dtRowMst.ChangedAssign("cut_size2_breadth_j", 0) == false)
                {
                    return;
                }
            }
            UpdateMaster("cut_size2_breadth_j");
        }

        /// <summary>
        /// The second size's length boxes write to cut_size2_length_f and cut_size2_length_r.
        /// </summary>
        private void txtcut_size2_length_f_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            UpdateMasterCommonTextBox(txtcut_size2_length_f, "cut_size2_length_f");
        }
        private void txtcut_size2_length_r_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            UpdateMasterCommonTextBox(txtcut_size2_length_r, "cut_size2_length_r");
        }
        /// <summary>
        /// Flag that goes with the second size's length, stored in cut_size2_length_j.
        /// </summary>
        private void rdoCut_size2_length_Click(object sender, RoutedEventArgs e)
        {
            if (MasterIndex == -1)
            {
                InsertMaster();
                return;
            }

            if (rdocut_size2_length_j1.IsChecked == true)
            {
                if (m_dtRowMst.ChangedAssign("cut_size2_length_j", 1) == false)
                {
                    return;
                }
            }
            else
            {
                if (m_dtRowMst.ChangedAssign("cut_size2_length_j", 0) == false)
                {
                    return;
                }
            }
            UpdateMaster("cut_size2_length_j");
        }

        /// <summary>
        /// The bend employee picked in fbEmployee_Band is stored in bend_code, with the same
        /// empty-find and refresh checks as the cut employee.
        /// </summary>
        private void fbEmployee_Band_AfterFind(object sender, bool succ)
        {
            if (succ == false || fbEmployee_Band.Code == string.Empty)
            {
                return;
            }

            if (!m_isRefreshMaster)
            {
                if (MasterIndex == -1)
                {
                    InsertMaster();
                    return;
                }
                if (m_dtRowMst.ChangedAssign("bend_code", fbEmployee_Band.GetCodeToInt(0)) == false)
                {
                    return;
                }
                UpdateMaster("bend_code");
            }
        }

        /// <summary>
        /// Front way flag of the bend section, stored in bend_way_f.
        /// </summary>
        private void rdobend_way_f_Click(object sender, RoutedEventArgs e)
        {
            if (MasterIndex == -1)
            {
                InsertMaster();
                return;
            }

            if (rdobend_way_f1.IsChecked == true)
            {
                if (m_dtRowMst.ChangedAssign("bend_way_f", 1) == false)
                {
                    return;
                }
            }
            else
            {
                if (m_dtRowMst.ChangedAssign("bend_way_f", 0) == false)
                {
                    return;
                }
            }
            UpdateMaster("bend_way_f");
        }
        /// <summary>
        /// Rear way flag of the bend section, stored in bend_way_r.
        /// </summary>
        private void rdobend_way_r_Click(object sender, RoutedEventArgs e)
        {
            if (MasterIndex == -1)
            {
                InsertMaster();
                return;
            }

            if (rdobend_way_r1.IsChecked == true)
            {
                if (m_dtRowMst.ChangedAssign("bend_way_r", 1) == false)
                {
                    return;
                }
            }
            else
            {
                if (m_dtRowMst.ChangedAssign("bend_way_r", 0) == false)
                {
                    return;
                }
            }
            UpdateMaster("bend_way_r");
        }
        /// <summary>
        /// Third way flag of the bend section, stored in bend_way_j.
        /// </summary>
        private void rdobend_way_j_Click(object sender, RoutedEventArgs e)
        {
            if (MasterIndex == -1)
            {
                InsertMaster();
                return;
            }

            if (rdobend_way_j1.IsChecked == true)
            {
                if (m_dtRowMst.ChangedAssign("bend_way_j", 1) == false)
                {
                    return;
                }
            }
            else
            {
                if (m_dtRowMst.ChangedAssign("bend_way_j", 0) == false)
                {
                    return;
                }
            }
            UpdateMaster("bend_way_j");
        }

        /// <summary>
        /// The assembly employee is stored in assem_code, with the same checks as the other
        /// employee boxes.
        /// </summary>
        private void fbEmployee_Assem_AfterFind(object sender, bool succ)
        {
            if (succ == false || fbEmployee_Assem.Code == string.Empty)
            {
                return;
            }

            if (!m_isRefreshMaster)
            {
                if (MasterIndex == -1)
                {
                    InsertMaster();
                    return;
                }
                if (m_dtRowMst.ChangedAssign("assem_code", fbEmployee_Assem.GetCodeToInt(0)) == false)
                {
                    return;
                }
                UpdateMaster("assem_code");
            }
        }

        /// <summary>
        /// Front look flag of the assembly section, stored in assem_look_f.
        /// </summary>
        private void rdoassem_look_f_Click(object sender, RoutedEventArgs e)
        {
            if (MasterIndex == -1)
            {
                InsertMaster();
                return;
            }

            if (rdoassem_look_f1.IsChecked == true)
            {
                if (m_dtRowMst.ChangedAssign("assem_look_f", 1) == false)
                {
                    return;
                }
            }
            else
            {
                if (m_dtRowMst.ChangedAssign("assem_look_f", 0) == false)
                {
                    return;
                }
            }
            UpdateMaster("assem_look_f");
        }
        /// <summary>
        /// Rear look flag of the assembly section, stored in assem_look_r.
        /// </summary>
        private void rdoassem_look_r_Click(object sender, RoutedEventArgs e)
        {
            if (MasterIndex == -1)
            {
                InsertMaster();
                return;
            }

            if (rdoassem_look_r1.IsChecked == true)
            {
                if (m_dtRowMst.ChangedAssign("assem_look_r", 1) == false)
                {
                    return;
                }
            }
            else
            {
                if (m_dtRowMst.ChangedAssign("assem_look_r", 0) == false)
                {
                    return;
                }
            }
            UpdateMaster("assem_look_r");
        }
        /// <summary>
        /// Third look flag of the assembly section, stored in assem_look_j.
        /// </summary>
        private void rdoassem_look_j_Click(object sender, RoutedEventArgs e)
        {
            if (MasterIndex == -1)
            {
                InsertMaster();
                return;
            }

            if (rdoassem_look_j1.IsChecked == true)
            {
                if (m_dtRowMst.ChangedAssign("assem_look_j", 1) == false)
                {
                    return;
                }
            }
            else
            {
                if (m_dtRowMst.ChangedAssign("assem_look_j", 0) == false)
                {
                    return;
                }
            }
            UpdateMaster("assem_look_j");
        }

        /// <summary>
        /// Front way flag of the assembly section, stored in assem_way_f.
        /// </summary>
        private void rdoassem_way_f_Click(object sender, RoutedEventArgs e)
        {
            if (MasterIndex == -1)
            {
                InsertMaster();
                return;
            }

            if (rdoassem_way_f1.IsChecked == true)
            {
                if (m_dtRowMst.ChangedAssign("assem_way_f", 1) == false)
                {
                    return;
                }
            }
            else
            {
                if (m_dtRowMst.ChangedAssign("assem_way_f", 0) == false)
                {
                    return;
                }
            }
            UpdateMaster("assem_way_f");
        }
        /// <summary>
        /// Rear way flag of the assembly section, stored in assem_way_r.
        /// </summary>
        private void rdoassem_way_r_Click(object sender, RoutedEventArgs e)
        {
            if (MasterIndex == -1)
            {
                InsertMaster();
                return;
            }

            if (rdoassem_way_r1.IsChecked == true)
            {
                if (m_dtRowMst.ChangedAssign("assem_way_r", 1) == false)
                {
                    return;
                }
            }
            else
            {
                if (m_dtRowMst.ChangedAssign("assem_way_r", 0) == false)
                {
                    return;
                }
            }
            UpdateMaster("assem_way_r");
        }
        /// <summary>
        /// Third way flag of the assembly section, stored in assem_way_j.
        /// </summary>
        private void rdoassem_way_j_Click(object sender, RoutedEventArgs e)
        {
            if (MasterIndex == -1)
            {
                InsertMaster();
                return;
            }

            if (rdoassem_way_j1.IsChecked == true)
            {
                if (m_dtRowMst.ChangedAssign("assem_way_j", 1) == false)
                {
                    return;
                }
            }
            else
            {
                if (m_dtRowMst.ChangedAssign("assem_way_j", 0) == false)
                {
                    return;
                }
            }
            UpdateMaster("assem_way_j");
        }

        /// <summary>
        /// Assembly sizes have a single value per measure, with no front and rear pair, saved on
        /// focus loss.
        /// </summary>
        private void txtassem_size1_breadth_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            UpdateMasterCommonTextBox(txtassem_size1_breadth, "assem_size1_breadth");
        }
        /// <summary>
        /// Flag that goes with the first assembly breadth, stored in assem_size1_breadth_j.
        /// </summary>
        private void rdoassem_size1_breadth_j_Click(object sender, RoutedEventArgs e)
        {
            if (MasterIndex == -1)
            {
                InsertMaster();
                return;
            }

            if (rdoassem_size1_breadth_j1.IsChecked == true)
            {
                if (m_dtRowMst.ChangedAssign("assem_size1_breadth_j", 1) == false)
                {
                    return;
                }
            }
            else
            {
                if (m_dtRowMst.ChangedAssign("assem_size1_breadth_j", 0) == false)
                {
                    return;
                }
            }
            UpdateMaster("assem_size1_breadth_j");
        }

        /// <summary>
        /// First assembly length, saved to assem_size1_length.
        /// </summary>
        private void txtassem_size1_length_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            UpdateMasterCommonTextBox(txtassem_size1_length, "assem_size1_length");
        }
        /// <summary>
        /// Flag that goes with the first assembly length.
        /// </summary>
        private void rdoassem_size1_length_j_Click(object sender, RoutedEventArgs e)
        {
            if (MasterIndex == -1)
            {
                InsertMaster();
                return;
            }

            if (rdoassem_size1_length_j1.IsChecked == true)
            {
                if (m_dtRowMst.ChangedAssign("assem_size1_length_j", 1) == false)
                {
                    return;
                }
            }
            else
            {
                if (m_dtRowMst.ChangedAssign("assem_size1_length_j", 0) == false)
                {
                    return;
                }
            }
            UpdateMaster("assem_size1_length_j");
        }

        /// <summary>
        /// First assembly thickness, saved to assem_size1_thickness.
        /// </summary>
        private void txtassem_size1_thickness_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            UpdateMasterCommonTextBox(txtassem_size1_thickness, "assem_size1_thickness");
        }
        /// <summary>
        /// Flag that goes with the first assembly thickness.
        /// </summary>
        private void rdoassem_size1_thickness_j_Click(object sender, RoutedEventArgs e)
        {
            if (MasterIndex == -1)
            {
                InsertMaster();
                return;
            }

            if (rdoassem_size1_thickness_j1.IsChecked == true)
            {
                if (m_dtRowMst.ChangedAssign("assem_size1_thickness_j", 1) == false)
                {
                    return;
                }
            }
            else
            {
                if (m_dtRowMst.ChangedAssign("assem_size1_thickness_j", 0) == false)
                {
                    return;
                }
            }
            UpdateMaster("assem_size1_thickness_j");
        }

        /// <summary>
        /// Second assembly breadth, saved to assem_size2_breadth.
        /// </summary>
        private void txtassem_size2_breadth_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            UpdateMasterCommonTextBox(txtassem_size2_breadth, "assem_size2_breadth");
        }
        /// <summary>
        /// Flag that goes with the second assembly breadth.
        /// </summary>
        private void rdoassem_size2_breadth_j_Click(object sender, RoutedEventArgs e)
        {
            if (MasterIndex == -1)
            {
                InsertMaster();
                return;
            }

            if (rdoassem_size2_breadth_j1.IsChecked == true)
            {
                if (m_dtRowMst.ChangedAssign("assem_size2_breadth_j", 1) == false)
                {
                    return;
                }
            }
            else
            {
                if (m_dtRowMst.ChangedAssign("assem_size2_breadth_j", 0) == false)
                {
                    return;
                }
            }
            UpdateMaster("assem_size2_breadth_j");
        }

        /// <summary>
        /// Second assembly length, saved to assem_size2_length.
        /// </summary>
        private void txtassem_size2_length_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            UpdateMasterCommonTextBox(txtassem_size2_length, "assem_size2_length");
        }
        /// <summary>
        /// Flag that goes with the second assembly length.
        /// </summary>
        private void rdoassem_size2_length_j_Click(object sender, RoutedEventArgs e)
        {
            if (MasterIndex == -1)
            {
                InsertMaster();
                return;
            }

            if (rdoassem_size2_length_j1.IsChecked == true)
            {
                if (m_dtRowMst.ChangedAssign("assem_size2_length_j", 1) == false)
                {
                    return;
                }
            }
            else
            {
                if (m_dtRowMst.ChangedAssign("assem_size2_length_j", 0) == false)
                {
                    return;
                }
            }
            UpdateMaster("assem_size2_length_j");
        }

        /// <summary>
        /// Second assembly thickness, saved to assem_size2_thickness.
        /// </summary>
        private void txtassem_size2_thickness_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            UpdateMasterCommonTextBox(txtassem_size2_thickness, "assem_size2_thickness");
        }
        /// <summary>
        /// Flag that goes with the second assembly thickness.
        /// </summary>
        private void rdoassem_size2_thickness_j_Click(object sender, RoutedEventArgs e)
        {
            if (MasterIndex == -1)
            {
                InsertMaster();
                return;
            }

            if (rdoassem_size2_thickness_j1.IsChecked == true)
            {
                if (m_dtRowMst.ChangedAssign("assem_size2_thickness_j", 1) == false)
                {
                    return;
                }
            }
            else
            {
                if (m_dtRowMst.ChangedAssign("assem_size2_thickness_j", 0) == false)
                {
                    return;
                }
            }
            UpdateMaster("assem_size2_thickness_j");
        }

        /// <summary>
        /// Assembly line value, saved to assem_line on focus loss.
        /// </summary>
        private void txtassem_line_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            UpdateMasterCommonTextBox(txtassem_line, "assem_line");
        }
        /// <summary>
        /// Flag that goes with the assembly line value, stored in assem_line_j.
        /// </summary>
        private void rdoassem_line_j_Click(object sender, RoutedEventArgs e)
        {
            if (MasterIndex == -1)
            {
                InsertMaster();
                return;
            }

            if (rdoassem_line_j1.IsChecked == true)
            {
                if (m_dtRowMst.ChangedAssign("assem_line_j", 1) == false)
                {
                    return;
                }
            }
            else
            {
                if (m_dtRowMst.ChangedAssign("assem_line_j", 0) == false)
                {
                    return;
                }
            }
            UpdateMaster("assem_line_j");
        }

        /// <summary>
        /// The heat-treatment employee is stored in heat_code, with the same checks as the other
        /// employee boxes.
        /// </summary>
        private void fbEmployee_Heat_AfterFind(object sender, bool succ)
        {
            if (succ == false || fbEmployee_Heat.Code == string.Empty)
            {
                return;
            }

            if (!m_isRefreshMaster)
            {
                if (MasterIndex == -1)
                {
                    InsertMaster();
                    return;
                }
                if (m_dtRowMst.ChangedAssign("heat_code", fbEmployee_Heat.GetCodeToInt(0)) == false)
                {
                    return;
                }
                UpdateMaster("heat_code");
            }
        }

        /// <summary>
        /// Heat look flag, stored in heat_look.
        /// </summary>
        private void rdoheat_look_Click(object sender, RoutedEventArgs e)
        {
            if (MasterIndex == -1)
            {
                InsertMaster();
                return;
            }

            if (rdoheat_look1.IsChecked == true)
            {
                if (m_dtRowMst.ChangedAssign("heat_look", 1) == false)
                {
                    return;
                }
            }
            else
            {
                if (m_dtRowMst.ChangedAssign("heat_look", 0) == false)
                {
                    return;
                }
            }
            UpdateMaster("heat_look");
        }
        /// <summary>
        /// Second heat flag, stored in heat_look_j.
        /// </summary>
        private void rdoheat_look_j_Click(object sender, RoutedEventArgs e)
        {
            if (MasterIndex == -1)
            {
                InsertMaster();
                return;
            }

            if (rdoheat_look_j1.IsChecked == true)
            {
                if (m_dtRowMst.ChangedAssign("heat_look_j", 1) == false)
                {
                    return;
                }
            }
            else
            {
                if (m_dtRowMst.ChangedAssign("heat_look_j", 0) == false)
                {
                    return;
                }
            }
            UpdateMaster("heat_look_j");
        }

        /// <summary>
        /// Returns false only when the update of a saved record fails. A skipped save, an unchanged
        /// value or an insert all return true.
        /// </summary>
        private bool UpdateMasterCommonTextBox(MjTextBox _txtBox, string _field)
        {
            // Saves only edited text on an existing record. On a failed save, the box and the row
            // go back to the original value.
            if (MasterIndex != -1 && _txtBox.IsModified && !m_isRefreshMaster)
            {
                if (m_dtRowMst.ChangedAssign(_field, _txtBox.Text) == false)
                {
                    return true;
                }
                if (UpdateMaster(_field) == false)
                {
                    // The original version is read before RejectChanges discards the proposed
                    // value.
                    _txtBox.Text = m_dtRowMst[_field, DataRowVersion.Original].ToString();
                    m_dtRowMst.RejectChanges();
                    return false;
                }
                _txtBox.IsModified = false;
            }
            else if (MasterIndex == -1 && _txtBox.IsModified && !m_isRefreshMaster)
            {
                InsertMaster();
            }

            return true;
        }
        /// <summary>
        /// Same rules for numeric boxes. The box's Text is written to the column, and a failed save
        /// puts the original value back into the box.
        /// </summary>
        private bool UpdateMasterCommonTextBox(MjNumericBox _txtBox, string _field)
        {
            if (MasterIndex != -1 && _txtBox.IsModified && !m_isRefreshMaster)
            {
                if (m_dtRowMst.ChangedAssign(_field, _txtBox.Text) == false)
                {
                    return true;
                }
                if (UpdateMaster(_field) == false)
                {
                    _txtBox.Text = m_dtRowMst[_field, DataRowVersion.Original].ToString();
                    m_dtRowMst.RejectChanges();
                    return false;
                }
                _txtBox.IsModified = false;
            }
            else if (MasterIndex == -1 && _txtBox.IsModified && !m_isRefreshMaster)
            {
                InsertMaster();
            }

            return true;
        }

        /// <summary>
        /// Saves a single column. data_updater is set first so it goes out with the update.
        /// </summary>
        private bool UpdateMaster(string _fieldName)
        {
            // Nothing is saved unless an order line is selected.
            if (m_dtRowDet == null)
            {
                return false;
            }
            m_dtRowMst.ChangedAssign("data_updater", GVar.LoginUser.UserCode);
            // data_updated is only written when its value actually changes.
            if (_fieldName == "data_updated")
            {
                if (m_dtRowMst.ChangedAssign("data_updated", DateTime.Now) == false)
                {
                    //update date가 변경되지 않는다면 save하지 않는다
                    return true;
                }
            }
            // m_dbMst writes the row for the named column. The text-box path rolls back when this
            // returns false, and the radio and find handlers do not check the result.
            if (m_dbMst.UpdateRow(m_dtRowMst,_fieldName) == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Inserts the focused line's record with every control's value, then records its seq and
        /// reloads the controls. Returns false when no line is focused or the insert fails.
        /// </summary>
        private bool InsertMaster()
        {
            if (m_dtRowDet == null)
            {
                return false;
            }

            // On first save, every control's current value is copied into the row, so the inserted
            // record holds all tabs at once, not only the field just edited.
            if (AssignMasterData() == false)
            {
                return false;
            }

            if (m_dbMst.InsertRow(m_dtRowMst, false) == false)
            {
                return false;
            }
            // The record's seq is the order line's seq set in NewMaster, so MasterIndex now holds
            // that number and later edits update instead of inserting.
            MasterIndex = (int)m_dtRowMst["seq"];
            // Reloads the controls from the inserted row, so they show what was saved.
            RefreshMaster();

            return true;
        }

        /// <summary>
        /// Copies all five sections from the controls into m_dtRowMst. No step has a failing path,
        /// so the result is true.
        /// </summary>
        private bool AssignMasterData()
        {
            AssignMasterData_Main();
            AssignMasterData_Cut();
            AssignMasterData_Bend();
            AssignMasterData_Assem();
            AssignMasterData_Heat();
            return true;
        }
        private void AssignMasterData_Main()
        {
            // The date and the two text boxes go in as shown, and the scan radio pair becomes 1 or
            // 0.
            m_dtRowMst.ChangedAssign("indate", dtpIndate.DateTime);
            m_dtRowMst.ChangedAssign("incondition", txtIncondition.Text);
            m_dtRowMst.ChangedAssign("remarks", txtRemarks.Text);
            if (rdoScan_Y.IsChecked == true)
            {
                m_dtRowMst.ChangedAssign("scanresults", 1);
            }
            else
            {
                m_dtRowMst.ChangedAssign("scanresults", 0);
            }

            // Clearing IsModified keeps the following focus loss from treating the just-inserted
            // text as a new edit.
            txtIncondition.IsModified = false;
            txtRemarks.IsModified = false;
        }
        private void AssignMasterData_Cut()
        {
            // A cutting employee box with no code stores 0.
            m_dtRowMst.ChangedAssign("cut_code", fbEmployee_Cut.GetCodeToInt(0));
            if (rdocut_look_f1.IsChecked == true)
            {
                m_dtRowMst.ChangedAssign("cut_look_f", 1);
            }
            else
            {
                m_dtRowMst.ChangedAssign("cut_look_f", 0);
            }

            if (rdocut_look_r1.IsChecked == true)
            {
                m_dtRowMst.ChangedAssign("cut_look_r", 1);
            }
            else
            {
                m_dtRowMst.ChangedAssign("cut_look_r", 0);
            }

            if (rdocut_look_j1.IsChecked == true)
            {
                m_dtRowMst.ChangedAssign("cut_look_j", 1);
            }
            else
            {
                m_dtRowMst.ChangedAssign("cut_look_j", 0);
            }

            m_dtRowMst.ChangedAssign("cut_size1_breadth_f", txtcut_size1_breadth_f.Text);
            m_dtRowMst.ChangedAssign("cut_size1_breadth_r", txtcut_size1_breadth_r.Text);
            if (rdocut_size1_breadth_j1.IsChecked == true)
            {
                m_dtRowMst.ChangedAssign("cut_size1_breadth_j", 1);
            }
            else
            {
                m_dtRowMst.ChangedAssign("cut_size1_breadth_j", 0);
            }

            m_dtRowMst.ChangedAssign("cut_size1_length_f", txtcut_size1_length_f.Text);
            m_dtRowMst.ChangedAssign("cut_size1_length_r", txtcut_size1_length_r.Text);
            if (rdocut_size1_length_j1.IsChecked == true)
            {
                m_dtRowMst.ChangedAssign("cut_size1_length_j", 1);
            }
            else
            {
                m_dtRowMst.ChangedAssign("cut_size1_length_j", 0);
            }

            m_dtRowMst.ChangedAssign("cut_size2_breadth_f", txtcut_size2_breadth_f.Text);
            m_dtRowMst.ChangedAssign("cut_size2_breadth_r", txtcut_size2_breadth_r.Text);
            if (rdocut_size2_breadth_j1.IsChecked == true)
            {
                m_dtRowMst.ChangedAssign("cut_size2_breadth_j", 1);
            }
            else
            {
                m_dtRowMst.ChangedAssign("cut_size2_breadth_j", 0);
            }

            m_dtRowMst.ChangedAssign("cut_size2_length_f", txtcut_size2_length_f.Text);
            m_dtRowMst.ChangedAssign("cut_size2_length_r", txtcut_size2_length_r.Text);
            if (rdocut_size2_length_j1.IsChecked == true)
            {
                m_dtRowMst.ChangedAssign("cut_size2_length_j", 1);
            }
            else
            {
                m_dtRowMst.ChangedAssign("cut_size2_length_j", 0);
            }
        }
        private void AssignMasterData_Bend()
        {
            // The bend employee code, 0 when none is picked, then the three way flags as 1 or 0.
            m_dtRowMst.ChangedAssign("bend_code", fbEmployee_Band.GetCodeToInt(0));
            if (rdobend_way_f1.IsChecked == true)
            {
                m_dtRowMst.ChangedAssign("bend_way_f", 1);
            }
            else
            {
                m_dtRowMst.ChangedAssign("bend_way_f", 0);
            }
            if (rdobend_way_r1.IsChecked == true)
            {
                m_dtRowMst.ChangedAssign("bend_way_r", 1);
            }
            else
            {
                m_dtRowMst.ChangedAssign("bend_way_r", 0);
            }
            if (rdobend_way_j1.IsChecked == true)
            {
                m_dtRowMst.ChangedAssign("bend_way_j", 1);
            }
            else
            {
                m_dtRowMst.ChangedAssign("bend_way_j", 0);
            }
        }
        private void AssignMasterData_Assem()
        {
            // The assembly employee code, then six flags and four value and flag pairs, all taken
            // from the current controls.
            m_dtRowMst.ChangedAssign("assem_code", fbEmployee_Assem.GetCodeToInt(0));
            if (rdoassem_look_f1.IsChecked == true)
            {
                m_dtRowMst.ChangedAssign("assem_look_f", 1);
            }
            else
            {
                m_dtRowMst.ChangedAssign("assem_look_f", 0);
            }
            if (rdoassem_look_r1.IsChecked == true)
            {
                m_dtRowMst.ChangedAssign("assem_look_r", 1);
            }
            else
            {
                m_dtRowMst.ChangedAssign("assem_look_r", 0);
            }
            if (rdoassem_look_j1.IsChecked == true)
            {
                m_dtRowMst.ChangedAssign("assem_look_j", 1);
            }
            else
            {
                m_dtRowMst.ChangedAssign("assem_look_j", 0);
            }
            if (rdoassem_way_f1.IsChecked == true)
            {
                m_dtRowMst.ChangedAssign("assem_way_f", 1);
            }
            else
            {
                m_dtRowMst.ChangedAssign("assem_way_f", 0);
            }
            if (rdoassem_way_r1.IsChecked == true)
            {
                m_dtRowMst.ChangedAssign("assem_way_r", 1);
            }
            else
            {
                m_dtRowMst.ChangedAssign("assem_way_r", 0);
            }
            if (rdoassem_way_j1.IsChecked == true)
            {
                m_dtRowMst.ChangedAssign("assem_way_j", 1);
            }
            else
            {
                m_dtRowMst.ChangedAssign("assem_way_j", 0);
            }

            m_dtRowMst.ChangedAssign("assem_size1_breadth", txtassem_size1_breadth.Text);
            if (rdoassem_size1_breadth_j1.IsChecked == true)
            {
                m_dtRowMst.ChangedAssign("assem_size1_breadth_j", 1);
            }
            else
            {
                m_dtRowMst.ChangedAssign("assem_size1_breadth_j", 0);
            }

            m_dtRowMst.ChangedAssign("assem_size1_length", txtassem_size1_length.Text);
            if (rdoassem_size1_length_j1.IsChecked == true)
            {
                m_dtRowMst.ChangedAssign("assem_size1_length_j", 1);
            }
            else
            {
                m_dtRowMst.ChangedAssign("assem_size1_length_j", 0);
            }
                        
            m_dtRowMst.ChangedAssign("assem_size1_thickness", txtassem_size1_thickness.Text);
            if (rdoassem_size1_thickness_j1.IsChecked == true)
            {
                m_dtRowMst.ChangedAssign("assem_size1_thickness_j", 1);
            }
            else
            {
                m_dtRowMst.ChangedAssign("assem_size1_thickness_j", 0);
            }

            m_dtRowMst.ChangedAssign("assem_size2_breadth", txtassem_size2_breadth.Text);
            if (rdoassem_size2_breadth_j1.IsChecked == true)
            {
                m_dtRowMst.ChangedAssign("assem_size2_breadth_j", 1);
            }
            else
            {
                m_dtRowMst.ChangedAssign("assem_size2_breadth_j", 0);
            }

            m_dtRowMst.ChangedAssign("assem_size2_length", txtassem_size2_length.Text);
            if (rdoassem_size2_length_j1.IsChecked == true)
            {
                m_dtRowMst.ChangedAssign("assem_size2_length_j", 1);
            }
            else
            {
                m_dtRowMst.ChangedAssign("assem_size2_length_j", 0);
            }

            m_dtRowMst.ChangedAssign("assem_size2_thickness", txtassem_size2_thickness.Text);
            if (rdoassem_size2_thickness_j1.IsChecked == true)
            {
                m_dtRowMst.ChangedAssign("assem_size2_thickness_j", 1);
            }
            else
            {
                m_dtRowMst.ChangedAssign("assem_size2_thickness_j", 0);
            }

            m_dtRowMst.ChangedAssign("assem_line", txtassem_line.Text);
            if (rdoassem_line_j1.IsChecked == true)
            {
                m_dtRowMst.ChangedAssign("assem_line_j", 1);
            }
            else
            {
                m_dtRowMst.ChangedAssign("assem_line_j", 0);
            }
        }
        private void AssignMasterData_Heat()
        {
            // The heat employee code, then its two flags.
            m_dtRowMst.ChangedAssign("heat_code", fbEmployee_Heat.GetCodeToInt(0));
            if (rdoheat_look1.IsChecked == true)
            {
                m_dtRowMst.ChangedAssign("heat_look", 1);
            }
            else
            {
                m_dtRowMst.ChangedAssign("heat_look", 0);
            }

            if (rdoheat_look_j1.IsChecked == true)
            {
                m_dtRowMst.ChangedAssign("heat_look_j", 1);
            }
            else
            {
                m_dtRowMst.ChangedAssign("heat_look_j", 0);
            }
        }
        #endregion

        #region 중간검사성적서출력

        /// <summary>
        /// Builds one inspection report per selected line of the chosen order, merges their pages
        /// and shows them in a modal preview.
        /// </summary>
        private void PrintResultMain()
        {
            int iRow = 0;
            // The count is turned into text, then into a double, then into an int for the array
            // size. Three selected lines give dRow 3 and an array of three reports.
            double dRow = double.Parse(dataGrid2.SelectedItems.Count.ToString());

            // An empty report that only collects the pages of each line's report.
            XtraReport compRpt = new XtraReport();

            XtraReport[] reports1 = new XtraReport[int.Parse(dRow.ToString())];
            ProgressDialog pd = new ProgressDialog();
            // The progress dialog counts up to dRow and steps once per report.
            pd.Show(Application.Current.MainWindow, "중간검사성적서 자료생성중..", dRow);

            foreach (var selectedItem in dataGrid2.SelectedItems)
            {
                DataRow row = (selectedItem as DataRowView).Row;
                
                // Each report pairs the order selected in the left grid with one selected line.
                // Every report is rendered and its pages are appended to a single combined
                // document.
                reports1[iRow] = new MakeOrdBelnenorResultDoorReport(((DataRowView)dataGrid1.SelectedItem).Row, row);
                reports1[iRow].PrintingSystem.ContinuousPageNumbering = true;
                reports1[iRow].PaperKind = PaperKind.A4;
                // CreateDocument renders the report, so its Pages exist before they are appended.
                reports1[iRow].CreateDocument();

                // Pages are appended in the order of dataGrid2's selection.
                compRpt.Pages.AddRange(reports1[iRow].Pages);
                iRow++;
                pd.Increase();
            }

            pd.Close();
            // Page numbering is continuous inside each report but not across the combined
            // document.
            compRpt.PrintingSystem.ContinuousPageNumbering = false;

            // The preview window is owned by the window hosting this screen. Open, save, document
            // map and send are hidden, and it is shown maximized and modal.
            DocumentPreviewWindow docWindow = new DocumentPreviewWindow();
            docWindow.Owner = Window.GetWindow(this);
            MjXtraReportPreviewModel reportPreviewModel = new MjXtraReportPreviewModel(compRpt, docWindow);
            reportPreviewModel.IsOpenButtonVisible = false;
            reportPreviewModel.IsSaveButtonVisible = false;
            reportPreviewModel.IsDocumentMapVisible = false;
            reportPreviewModel.IsSendVisible = false;
            docWindow.Model = reportPreviewModel;
            docWindow.WindowState = WindowState.Maximized;
            docWindow.ShowDialog();
        }
        #endregion

        #region 원단위관리 이벤트
        /// <summary>
        /// A tab change reloads the raw grid for the new tab's make type. The initial selection has
        /// no removed item and is skipped.
        /// </summary>
        private void tab_Main_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            RefreshSheet_Raw();
        }

        /// <summary>
        /// Sets the raw-sheet header from the focused line and reloads its raw rows for the
        /// selected tab.
        /// </summary>
        private void RefreshSheet_Raw()
        {
            int iType = 0;
            string strTitle = string.Empty;
            // An index outside 0 to 3 keeps make type 0 and the first caption.
            string strType = "절단";

            // The tab index is the make_type stored on raw rows: 0 cut, 1 bend, 2 assembly, 3 heat
            // treatment. Reordering the tabs changes which rows are shown and saved.
            switch (tab_Main.SelectedIndex)
            {
                case 0:
                    iType = 0;
                    strType = "절단";
                    break;
                case 1:
                    iType = 1;
                    strType = "절곡";
                    break;
                case 2:
                    iType = 2;
                    strType = "조립";
                    break;
                case 3:
                    iType = 3;
                    strType = "열처리";
                    break;
                default:
                    break;
            }

            // With no focused line, only the plain header is shown and the raw rows are not
            // reloaded.
            if (m_dtRowDet == null)
            {
                grb_sub.Header = "원재료";
                return;
            }
            // For example, pname "Frame", pnorm "A1", qty 5 and unit "EA" give "<caption>
            // [Frame(A1) x 5 EA]". With pnorm "0", the result is "<caption> [Frame(0) EA]".
            strTitle = strType + " [";
            if(m_dtRowDet["pname"].ToString() != string.Empty)
            {
                strTitle += m_dtRowDet["pname"].ToString();
            }
            if (m_dtRowDet["pnorm"].ToString() != string.Empty)
            {
                strTitle = strTitle+ "(" + m_dtRowDet["pnorm"].ToString()+ ")";
            }

            // The quantity is appended only when the spec text is not "0".
            if (m_dtRowDet["pnorm"].ToString() != "0")
            {
                strTitle = strTitle + " x " + m_dtRowDet["qty"].ToString();
            }
            if (m_dtRowDet["unit"].ToString() != string.Empty)
            {
                strTitle = strTitle + " " + m_dtRowDet["unit"].ToString();
            }
            strTitle += "]";
            grb_sub.Header = strTitle;
            RefreshSheet_Raw_Det(iType);
        }

        /// <summary>
        /// Empties the raw table, queries the focused line's rows for make type _iType, fills their
        /// lot texts and adds the entry row.
        /// </summary>
        private void RefreshSheet_Raw_Det(int _iType)
        {
            if (m_dtTableRaw != null)
            {
                // Clearing first leaves the grid empty when a check below returns early.
                m_dtTableRaw.Clear();
            }

            if (m_dtRowDet == null)
            {
                return;
            }

            // An order line with seq 0 has no raw material to show.
            if ((int)GMod.ConvertToInt(m_dtRowDet["seq"].ToString()) == 0)
            {
                return;
            }

            string strQuery = string.Empty;
            StringBuilder sbQuery = new StringBuilder();

            sbQuery.Clear();
            sbQuery.Append("SELECT a.*");
            sbQuery.Append(" , p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.box_bcode1, p.packqty, p.bowlpackqty");
            sbQuery.Append(" , p.unit, s.name AS sname, p.name as pname, p.norm as pnorm, o.comp_name AS oname");
            // The inner joins leave out raw rows whose product, storehouse or office has no
            // matching row.
            sbQuery.AppendFormat(" FROM ((({0} AS a", RAW_TABLE_NAME);
            sbQuery.Append(" INNER JOIN product_m AS p ON a.pcode = p.code)");
            sbQuery.Append(" INNER JOIN storehouses AS s ON a.scode = s.code)");
            sbQuery.Append(" INNER JOIN offices AS o ON a.ocode = o.code)");
            sbQuery.AppendFormat(" WHERE a.midx = {0}", (int)GMod.ConvertToInt(m_dtRowDet["midx"].ToString()));
            sbQuery.AppendFormat(" AND a.seq = {0}", (int)GMod.ConvertToInt(m_dtRowDet["seq"].ToString()));
            sbQuery.AppendFormat(" AND a.make_type = {0}", _iType.ToString());
            sbQuery.Append(" ORDER BY a.wseq");

            strQuery = sbQuery.ToString();
            if (m_dtTableRaw != null)
            {
                m_dtTableRaw.Dispose();
            }

            m_dtTableRaw = GVar.Db.GetDataTable(strQuery, true, false);
            if (m_dtTableRaw == null)
            {
                return;
            }
            // wseq becomes the table's primary key, so each raw row of the line is identified by
            // it.
            GVar.Db.CreateTablePrimaryKey(m_dtTableRaw, "wseq");
            dataGrid3.ItemsSource = m_dtTableRaw;

            // lot_num is a display-only column added when the query does not return it. Its
            // default text is the button caption shown before any lot exists.
            if (m_dtTableRaw.Columns.IndexOf("lot_num") == -1)
            {
                DataColumn dataColumn = new DataColumn("lot_num", typeof(string));
                dataColumn.DefaultValue = "등록/보기";
                m_dtTableRaw.Columns.Add(dataColumn);
            }

            // Lot texts are filled before the entry row is added, so only the queried rows take
            // part.
            if (m_dtTableRaw != null && m_dtTableRaw.Rows.Count > 0)
            {
                RefreshSheetLotTotal();
            }

            // A blank entry row is always appended and focused on the product-name column, so
            // typing starts a new raw-material line.
            if (m_dtRowDet["seq"].ToString() != "0")
            {
                AddNewRow_Raw(_iType);
                // The focus moves to the new last row, which is the entry row.
                tableView3.MoveLastRow();
                // 편집자 모드로 이동... 자동으로 입력자 모드로 편집창을 열어줌..
                dataGrid3.CurrentColumn = dataGrid3.Columns["pname"];
                dataGrid3.SelectItem(dataGrid3.View.FocusedRowHandle);
            }
        }

        /// <summary>
        /// Replaces the lot_num caption of each raw row that has lots with its lot list, using one
        /// lot query for the whole line.
        /// </summary>
        private void RefreshSheetLotTotal()
        {
            int iRow;
            string strQuery = string.Empty;

            string strSeq = string.Empty;
            string strLotNum = string.Empty;
            string strLotNum_Real = string.Empty;

            StringBuilder sbQuery = new StringBuilder();
            DataTable dtTable_lot = null;

            // All rows here belong to the focused line, so in practice the list holds that one
            // seq.
            foreach (DataRow row in m_dtTableRaw.Rows)
            {
                // Builds a comma list of seq values for the IN clause. A seq already contained in
                // the text is not added again.
                if (strSeq == "")
                {
                    strSeq = row["seq"].ToString();
                }
                else if (strSeq.Contains(row["seq"].ToString()) == false)
                {
                    strSeq = strSeq + "," + row["seq"].ToString();
                }
            }

            if (strSeq == "")
            {
                return;
            }

            sbQuery.Clear();
            sbQuery.AppendFormat("SELECT * FROM makeord_belnenor_lot AS a");
            sbQuery.AppendFormat(" WHERE");
            // midx comes from the focused order line, so only lots of that order are read.
            sbQuery.Append(" a.midx  = " + GMod.ConvertToInt(m_dtRowDet["midx"].ToString()).ToString());
            sbQuery.Append(" AND a.seq in (" + strSeq + ")");
            sbQuery.Append(" ORDER BY a.midx, a.seq, a.wseq, a.lot_num, a.lot_num_real");

            strQuery = sbQuery.ToString();
            dtTable_lot = GVar.Db.GetDataTable(strQuery, true, false);

            // No lot table or no lots leaves every caption as it is.
            if (dtTable_lot == null)
            {
                return;
            }

            if (dtTable_lot.Rows.Count == 0)
            {
                return;
            }
            foreach (DataRow row in m_dtTableRaw.Rows)
            {
                // Picks this raw row's lots out of the single lot query by midx, seq and wseq,
                // ordered by lot number, instead of querying once per row.
                DataRow[] rows2 = dtTable_lot.Select(" midx = " + int.Parse(row["midx"].ToString()).ToString() + " AND seq = " + int.Parse(row["seq"].ToString()).ToString() + " AND wseq = " + int.Parse(row["wseq"].ToString()).ToString(), "lot_num, lot_num_real");
                strLotNum = string.Empty;
                if (rows2.Length != 0)
                {
                    for (iRow = 0; iRow < rows2.Length; iRow++)
                    {
                        strLotNum_Real = string.Empty;
                        // Each lot is shown as lot_num_real followed by its quantity in brackets.
                        // The format puts thousands separators in and drops trailing zeros, so
                        // 1234.5 shows as "1,234.5" and 3.0 shows as "3". The entries are joined
                        // with commas.
                        strLotNum_Real = rows2[iRow]["lot_num_real"].ToString() + "[" + String.Format("{0:#,##0.####}",rows2[iRow]["qty"]) + "]" ;
                        if (strLotNum == "")
                        {
                            strLotNum = strLotNum_Real;
                        }
                        else
                        {
                            strLotNum = strLotNum + "," + strLotNum_Real;
                        }
                    }
                }

                if(strLotNum != "")
                {
                    row["lot_num"] = strLotNum;
                    // AcceptChanges keeps the display text from marking the row as modified, so it
                    // is never sent as an edit.
                    row.AcceptChanges();
                }
            }            
        }

        /// <summary>
        /// Creates a raw row for the order line in _nRow, or for dataGrid2's focused line when
        /// _nRow is null. The row gets zero quantity and price, the selected office and that
        /// office's first storehouse. Returns null when no line is focused.
        /// </summary>
        private DataRow AddNewRow_Raw(int _iType, int _insertPos = -1, DataRow _nRow = null)
        {            
            DataRow dataRow = null;
            // The office combo must have a selection, because its value is parsed as an integer.
            int iOcode = int.Parse(cmbOffice.SelectedValue.ToString());
            string strOcode = GetOfficeName(iOcode);
            string strScode;
            int iScode;
            // GetFirstData returns the office's first storehouse code and puts the storehouse name
            // in strScode.
            iScode = StoreHousesTable.GetFirstData(GVar.Db, iOcode, out strScode);

            DataRow nRow;
            if (_nRow == null)
            {
                int iFocusIndex = dataGrid2.View.FocusedRowHandle;
                // A negative focused handle means no order line is focused, so no raw row is
                // created.
                if (iFocusIndex < 0)
                {
                    return null;
                }
                dataRow = (dataGrid2.GetRow(iFocusIndex) as DataRowView).Row;
            }
            else
            {
                dataRow = _nRow;
            }
            
            // The default _insertPos of -1 is used when the row goes at the end.
            // tableView3_CellValueChanged passes a list index to place the row right after the
            // edited one.
            nRow = m_dbRaw.GetNewRow_Key3(m_dtTableRaw, _insertPos);
            nRow["midx"] = dataRow["midx"];
            nRow["seq"] = dataRow["seq"];
            nRow["unit"] = DBNull.Value;
            // Unit starts null and quantity and price start at 0. The lot column shows its
            // caption, and make_type takes the tab index passed in.
            nRow["qty"] = 0;
            nRow["price"] = 0;
            nRow["ocode"] = iOcode;
            nRow["oname"] = strOcode;
            nRow["scode"] = iScode;
            nRow["sname"] = strScode;
            nRow["lot_num"] = "등록/보기";
            nRow["make_type"] = _iType;

            nRow["data_creator"] = GVar.LoginUser.UserCode;
            nRow["data_updater"] = GVar.LoginUser.UserCode;

            //행이 1줄 이하일 때 기본창고를 가져온다
            if (m_dtTableRaw.Rows.Count <= 1)
            {
                nRow["ocode"] = iOcode;
                nRow["oname"] = strOcode;
                nRow["scode"] = iScode;
                nRow["sname"] = strScode;
            }
           
            return nRow;
        }
        /// <summary>
        /// Reads the office's comp_name with a scalar query.
        /// </summary>
        private string GetOfficeName(int _iOcode)
        {
            string strQuery = string.Empty;
            string strCompName = string.Empty;

            strQuery = "SELECT a.comp_name FROM offices AS a";
            strQuery = strQuery + " WHERE a.code = " + _iOcode.ToString();
            strCompName = GVar.Db.ExecuteScalar(strQuery);

            return strCompName;
        }

        //셀에 엔터키로 이동하는 부분.
        private void dataGrid3_CurrentColumnChanged(object sender, DevExpress.Xpf.Grid.CurrentColumnChangedEventArgs e)
        {
            // The column skip applies only to moves made with Enter, whether a key is still held
            // or the grid recorded the press.
            if (this.IsInitialized == false)
            {
                return;
            }
            if (!Keyboard.IsKeyDown(Key.Return) && !dataGrid3.IsEnterKeyPressed)
            {
                return;
            }
            // When Enter lands on a column for which IsTabStopColumn_Raw returns false,
            // MoveNextCell moves one cell further.
            if (!IsTabStopColumn_Raw(e.NewColumn.FieldName))
            {
                tableView3.MoveNextCell();
            }
        }

        /// <summary>
        /// Returns false for a missing column or one whose AllowEditing is explicitly True, and
        /// true otherwise.
        /// </summary>
        private bool IsTabStopColumn_Raw(string _fieldName)
        {
            bool bIsTabStop = true;

            if (dataGrid3.Columns[_fieldName] == null)
            {
                return false;
            }
            if ((DefaultBoolean)(dataGrid3.Columns[_fieldName]).GetValue(DevExpress.Xpf.Grid.ColumnBase.AllowEditingProperty) == DefaultBoolean.True)
            {
                bIsTabStop = false;
            }

            return bIsTabStop;
        }

        private void ButtonEditSettings_LotButtonClick(object sender, RoutedEventArgs e)
        {
            // The lot window is opened after the button click has finished routing, so the grid
            // has settled its focused row before it is read.
            this.Dispatcher.BeginInvoke(new Action(LotButtonClick));
        }
        /// <summary>
        /// Opens the lot window for the focused raw row, refreshes its lot text on OK, and then
        /// moves entry on.
        /// </summary>
        private void LotButtonClick()
        {
            int iFocuseRowHandle = tableView3.FocusedRowHandle;
            DataRow fRow = (dataGrid3.GetRow(iFocuseRowHandle) as DataRowView).Row;
            int iSeq = 0;
            int iWseq = 0;
            iSeq = int.Parse(fRow["seq"].ToString());
            iWseq = int.Parse(fRow["wseq"].ToString());

            // A wseq of 0 stops with a prompt to enter the product first.
            if (iWseq == 0)
            {
                System.Windows.MessageBox.Show("상품을 먼저 입력하여 주십시오.", "확인");
                return;
            }
            LotNumBelnenorOutWindow lotwindow = new LotNumBelnenorOutWindow(int.Parse(fRow["midx"].ToString()), iSeq, iWseq);

            

            lotwindow.Owner = Owner;
            bool? result = lotwindow.ShowDialog();
            if (result == true)
            {
                RefreshSheetLotRow(fRow);
            }

            // When lot_num counts as a stop column and the row has a product name, Enter is
            // simulated so entry moves past the lot cell.
            if (IsTabStopColumn_Raw("lot_num"))
            {
                if (dataGrid3.GetCellValue(dataGrid3.View.FocusedRowHandle, "pname").ToString() != "")
                {
                    dataGrid3.IsEnterKeyPressed = true;
                    tableView3.MoveNextCell();
                }  
            }
        }

        /// <summary>
        /// Rebuilds the lot_num text of one raw row from its lots, or resets it to the caption when
        /// it has none. AcceptChanges leaves the row unchanged either way.
        /// </summary>
        private void RefreshSheetLotRow(DataRow _nRow)
        {
            int iRow;
            string strQuery = string.Empty;

            string strLotNum = string.Empty;
            string strLotNum_Real = string.Empty;

            StringBuilder sbQuery = new StringBuilder();
            DataTable dtTable_lot = null;

            sbQuery.Clear();
            sbQuery.AppendFormat("SELECT * FROM makeord_belnenor_lot AS a");
            sbQuery.AppendFormat(" WHERE");
            sbQuery.Append(" a.midx = " + _nRow["midx"].ToString());
            sbQuery.Append(" AND a.seq = " + _nRow["seq"].ToString());
            sbQuery.Append(" AND a.wseq = " + _nRow["wseq"].ToString());
            sbQuery.Append(" ORDER BY a.midx, a.seq, a.wseq, a.lot_num, a.lot_num_real");

            strQuery = sbQuery.ToString();
            dtTable_lot = GVar.Db.GetDataTable(strQuery, true, false);

            if (dtTable_lot == null)
            {
                _nRow["lot_num"] = "등록/보기";
                _nRow.AcceptChanges();
                return;
            }

            if (dtTable_lot.Rows.Count == 0)
            {
                _nRow["lot_num"] = "등록/보기";
                _nRow.AcceptChanges();
                return;
            }

            for (iRow = 0; iRow < dtTable_lot.Rows.Count; iRow++)
            {
                strLotNum_Real = string.Empty;
                // The format matches RefreshSheetLotTotal. For example, lots L1 with qty 2 and L2
                // with qty 1234.5 give "L1[2],L2[1,234.5]".
                strLotNum_Real = dtTable_lot.Rows[iRow]["lot_num_real"].ToString() + "["+ String.Format("{0:#,##0.####}", dtTable_lot.Rows[iRow]["qty"]) + "]";
                if (strLotNum == "")
                {
                    strLotNum = strLotNum_Real;
                }
                else
                {
                    strLotNum = strLotNum + "," + strLotNum_Real;
                }
            }            

            if (strLotNum != "")
            {
                _nRow["lot_num"] = strLotNum;
                _nRow.AcceptChanges();
                return;
            }

            _nRow["lot_num"] = "등록/보기";
            _nRow.AcceptChanges();                        
        }

        private void ButtonEditSettings2_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            // Deferred for the same reason: the active editor must still exist, and the click must
            // be done, before the editor is reset.
            this.Dispatcher.BeginInvoke(new Action(CellButtonClick2));
        }

        private void CellButtonClick2()
        {
            if (dataGrid3.View.ActiveEditor == null)
            {
                return;
            }

            // Setting a dummy value and then clearing it forces a real value change even when the
            // cell is already empty. The editor is then closed and reopened, so validation runs
            // and the find window opens with an empty search.
            if (Convert.ToString(dataGrid3.View.ActiveEditor.EditValue) == string.Empty)
            {
                dataGrid3.View.ActiveEditor.EditValue = 1;
            }
            dataGrid3.View.ActiveEditor.EditValue = string.Empty;
            dataGrid3.View.CloseEditor();
            dataGrid3.View.ShowEditor();
        }

        /// <summary>
        /// Acts only on Enter, with an open editor, in the product, office or storehouse column,
        /// which each open a find window on validation.
        /// </summary>
        private void tableView3_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }

            if (dataGrid3.View.ActiveEditor == null)
            {
                return;
            }

            string[] columns = { "pname", "oname", "sname" };


            if (!columns.Contains(dataGrid3.CurrentColumn.FieldName))
            {
                return;
            }

            string strFocused = string.Empty;
            string strEditor = string.Empty;

            // A null focused value or editor value counts as empty.
            if (dataGrid3.GetFocusedValue() != null)
            {
                strFocused = dataGrid3.GetFocusedValue().ToString();
            }

            if (dataGrid3.View.ActiveEditor != null && dataGrid3.View.ActiveEditor.EditValue != null)
            {
                strEditor = dataGrid3.View.ActiveEditor.EditValue.ToString();
            }

            // When both the cell and the editor are empty, the editor value is toggled so that
            // Enter still commits, and the column's Validate handler opens the find window.
            if (strFocused == string.Empty && strEditor == string.Empty)
            {
                dataGrid3.View.ActiveEditor.EditValue = 1;
                dataGrid3.View.ActiveEditor.EditValue = string.Empty;
            }
        }

        /// <summary>
        /// Saves raw-grid edits. On the unsaved entry row, only a product-name edit inserts rows.
        /// On a saved row, an edit to any column updates it.
        /// </summary>
        private void tableView3_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            if (e.OldValue == e.Value)
            {
                return;
            }

            if (m_isReadOnlyAuth)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04008);
                return;
            }

            // The handle is turned into a list index because the grid's row handles and the
            // table's row positions can differ.
            int iListIndex = dataGrid3.GetListIndexByRowHandle(e.RowHandle);
            DataRow dataRow = m_dtTableRaw.Rows[iListIndex];

            // The Added state marks a row not yet saved, such as the blank entry row.
            if (dataRow.RowState == DataRowState.Added)
            {
                if (GVar.Auth.CheckAuth(m_cfgForm.GetID(), AuthorityType.INPUT, false, true, true) == false)
                {
                    dataRow[e.Column.FieldName] = e.OldValue;
                    return;
                }

                // Only pname, filled in by GridColumn3_Pname_Validate, can start an insert. Other
                // edits on an unsaved row are reverted.
                if (e.Column.FieldName != "pname")
                {
                    dataRow[e.Column.FieldName] = e.OldValue;
                    return;
                }

                // iAffectCnt counts inserted rows, and iAddRow counts the picked products already
                // used.
                int iAffectCnt = 0;
                int iAddRow = 0;


                DataRow dtRow = dataRow;

                // Stores every product picked in the multi-select find window. The edited row is
                // inserted first, then a new blank row is added, filled from the next picked
                // product and inserted on the next pass. The loop stops on the first failed insert
                // or when every picked product has been used.
                while (true)
                {
                    if (m_dbRaw.InsertRow(dtRow, m_dtRowMst, true) == false)
                    {
                        break;
                    }
                    iAffectCnt++;

                    // When the edited row is the last (blank entry) row, a fresh blank row is
                    // appended so an entry row always stays at the bottom. Otherwise the new row
                    // goes right after the edited one, and only while picked products remain.
                    if (iListIndex == m_dtTableRaw.Rows.Count - 1)
                    {
                        AddNewRow_Raw(int.Parse(dataRow["make_type"].ToString()));
                    }
                    else
                    {
                        if (iAddRow < m_prodFindedTable.Rows.Count - 1)
                        {
                            AddNewRow_Raw(int.Parse(dataRow["make_type"].ToString()), iListIndex + 1);
                        }
                    }
                    // Example: three products are picked on the entry row at index 4 of 5. Row 4
                    // is inserted and row 5 appended. Row 5 takes product 1, is inserted, and row
                    // 6 is appended. Row 6 takes product 2, is inserted, and row 7 is appended.
                    // iAddRow then reaches 3 and the loop ends, with a blank row 7 left at the
                    // bottom.
                    iAddRow++;
                    if (iAddRow >= m_prodFindedTable.Rows.Count)
                    {
                        break;
                    }

                    // The loop always continues with the last row in the table, so the next picked
                    // product lands in the row that was just appended.
                    iListIndex = m_dtTableRaw.Rows.Count - 1;
                    dtRow = m_dtTableRaw.Rows[iListIndex];
                    InputProduct_Raw(iListIndex, m_prodFindedTable.Rows[iAddRow], false);
                }
            }
            else
            {
                // Editing a saved row needs EDIT permission. Without it, the row's changes are
                // rejected.
                if (GVar.Auth.CheckAuth(m_cfgForm.GetID(), AuthorityType.EDIT, false, true, true) == false)
                {
                    dataRow.RejectChanges();
                    return;
                }
                // Changing the office resets the storehouse to that office's first storehouse, so
                // the pair stays consistent.
                if (e.Column.FieldName == "oname")
                {
                    int _iScode = 0;
                    string _strSname = string.Empty;
                    string _strField = "sname";
                    string _strField2 = "scode";
                    // ocode is the value that GridColumn3_Oname_Validate wrote for this row.
                    _iScode = StoreHousesTable.GetFirstData(GVar.Db, int.Parse(dataGrid3.GetCellValue(e.RowHandle, "ocode").ToString()), out _strSname);

                    m_dtTableRaw.Rows[dataGrid3.GetListIndexByRowHandle(e.RowHandle)][_strField2] = _iScode;
                    m_dtTableRaw.Rows[dataGrid3.GetListIndexByRowHandle(e.RowHandle)][_strField] = _strSname;
                }
                // The quantity before this edit is kept, taken from the old cell value when qty
                // itself changed.
                m_dOldQty_2 = 0d;
                if (e.Column.Name == "qty")
                {
                    // The old value comes from the event when the edited column's Name is qty, and
                    // otherwise from the row, which still holds it.
                    m_dOldQty_2 = double.Parse(e.OldValue.ToString());
                }
                else
                {
                    m_dOldQty_2 = (double)dataRow["qty"];
                }
                
                // Commits a pending proposed value so the row carries the edit before it is saved.
                if (dataRow.RowState == DataRowState.Unchanged && dataRow.HasVersion(DataRowVersion.Proposed))
                {
                    dataRow.EndEdit();
                }

                int iCcode = fbCustomer.GetCodeToInt(0);

                // A failed update puts the row back to its last accepted values.
                if (UpdateDetail_Raw(dataRow, e.Column.FieldName, iListIndex) == false)
                {
                    dataRow.RejectChanges();
                }
            }
        }

        /// <summary>
        /// Writes a picked product into raw row _listindex: name, spec, unit, code and buy price.
        /// Only for an unsaved row is the picked qty also written. Returns true.
        /// </summary>
        private bool InputProduct_Raw(int _listindex, DataRow _prodFindedRow, bool _isActiveEditor)
        {
            double dPrice = 0d;
            

            DataRow nRow = m_dtTableRaw.Rows[_listindex];
            double dOldQty = (double)nRow["qty"];
            // A positive KeyField3 means the row is already saved. Its entered qty is kept, and
            // only product fields are replaced.
            bool bIsAlreadyInput = (int)nRow[m_dbRaw.KeyField3] > 0;
            int iOcode = (int)m_dtRowMast["ocode"];
            int iCcode = fbCustomer.GetCodeToInt(0);
            int iPcode = (int)_prodFindedRow["code"];

            double dQty;
            if (bIsAlreadyInput)
            {
                dQty = (double)nRow["qty"];
            }
            else
            {
                // Unsaved rows take their quantity from the picked product row.
                dQty = System.Convert.ToDouble(_prodFindedRow["qty"]);
            }

            if (_isActiveEditor)
            {
                // In the editor path, the name goes in as the editor's value, so the editor
                // commits it as the cell's value.
                dataGrid3.View.ActiveEditor.EditValue = _prodFindedRow["name"];
            }
            else
            {
                nRow["pname"] = _prodFindedRow["name"];
            }
            nRow["pnorm"] = _prodFindedRow["norm"];
            nRow["unit"] = _prodFindedRow["unit"];
            nRow["pcode"] = _prodFindedRow["code"];
            // buyprice is unboxed as double, so the find result must carry it as a double.
            dPrice = (double)_prodFindedRow["buyprice"];
            nRow["price"] = dPrice;
            
            if (bIsAlreadyInput == false)
            {
                nRow["qty"] = dQty;
            }

            return true;
        }
        /// <summary>
        /// Stamps the current user as updater and saves the raw row together with the inspection
        /// record. Returns false when read-only or when the save fails.
        /// </summary>
        public bool UpdateDetail_Raw(DataRow _dtRow, string _fieldName, int _listindex)
        {
            if (m_isReadOnlyAuth)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04008);
                return false;
            }

            _dtRow["data_updater"] = GVar.LoginUser.UserCode;
            if (m_dbRaw.UpdateRow(_dtRow, m_dtRowMst, false, DataInputPath.NONE) == false)
            {
                return false;
            }

            return true;

        }
        private void btnDel_Raw_Click(object sender, RoutedEventArgs e)
        {
            // With no raw table or no rows, there is nothing to delete.
            if (m_dtTableRaw == null)
            {
                return;
            }
            if (m_dtTableRaw.Rows.Count == 0)
            {
                return;
            }

            // Raw material cannot be deleted once the order line has been turned into a production
            // record.
            if (GMod.ConvertToInt(m_dtRowDet["make_midx_view"].ToString()) > 0)
            {
                System.Windows.MessageBox.Show(string.Format("이미 생산처리된 내역입니다. [생산관리]화면에서 생산내역을\n삭제 후 다시 시도하세요.\n\n일련번호: {0}\n지시순번: {1}", m_dtRowDet["midx"], m_dtRowDet["seq"]), Properties.Resources.Str01055);
                return;
            }

            // The success message appears only when at least one row was deleted on the server.
            if (DeleteDetail_Raw(false) > 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false);
            }
        }

        /// <summary>
        /// Deletes the selected raw rows, or all of them when _isAllDelete is true, after a
        /// confirmation. Returns the number of rows deleted on the server.
        /// </summary>
        private int DeleteDetail_Raw(bool _isAllDelete)
        {
            if (GVar.Auth.CheckAuth(m_cfgForm.GetID(), AuthorityType.DEL, false, true, true) == false)
            {
                return 0;
            }

            // Needs more than one raw row, because the last one is always the blank entry row.
            if (int.Parse(m_dtRowMast["midx"].ToString()) == -1 || m_dtTable_Det.Rows.Count <= 0 || m_dtTableRaw.Rows.Count <= 1)
            {
                return 0;
            }

            bool bSelectedHere = false;
            // With nothing selected, the focused row is selected for this call, and bSelectedHere
            // records that this selection should be undone on cancel.
            if (_isAllDelete == false)
            {
                if (dataGrid3.SelectedItems.Count == 0)
                {
                    dataGrid3.SelectItem(tableView3.FocusedRowHandle);
                    bSelectedHere = true;
                }
            }
            else
            {
                // Deleting everything selects every row first. The entry row is unselected again
                // below.
                dataGrid3.SelectAll();
                bSelectedHere = true;
            }

            // The last row is the blank entry row. Selecting only that row is refused, and it is
            // always unselected before deleting.
            int rowhandle = dataGrid3.GetRowHandleByListIndex(m_dtTableRaw.Rows.Count - 1);
            // A single selection is checked for the entry row and for a row that exists only on
            // screen.
            if (dataGrid3.SelectedItems.Count == 1)
            {
                if (dataGrid3.GetSelectedRowHandles()[0] == rowhandle)
                {
                    MsgBox.ShowInformation(Properties.Resources.MSG_DEL_LAST_ROW);
                    if (bSelectedHere)
                    {
                        dataGrid3.UnselectAll();
                    }
                    return 0;
                }

                Int32 iMidx = (int)((DataRowView)dataGrid3.SelectedItems[0])[m_dbRaw.KeyField3];
                // 매대자료가 없이 생성된 경우있는데 이는 서버에 바로 저장된게 아니라화면에 rowadding으로 추가된것이므로
                // 기존에 존제하는 rowhandle 만 서버 자료 존재유무 확인이 가능하다
                if (iMidx < 0)
                {
                    // A negative key marks a row that exists only on screen. It is removed
                    // locally, and 0 is returned because nothing was deleted on the server.
                    GVar.Db.DataRowDelete(m_dtTableRaw, iMidx);
                    return 0;
                }
            }
            // Unselecting the entry row keeps it out of the count and the delete.
            dataGrid3.UnselectItem(rowhandle);

            string strTitle;
            string strMessage;

            if (_isAllDelete == false)
            {
                strTitle = Properties.Resources.Str02600;
                // The confirmation text includes the number of selected rows.
                strMessage = string.Format(Properties.Resources.Str04025, Properties.Resources.MSG_DEL_YN, dataGrid3.SelectedItems.Count);
            }
            else
            {
                strTitle = Properties.Resources.Str00003;
                strMessage = string.Format("{0}", Properties.Resources.MSG_DEL_ALL_YN);
            }

            // Answering No deletes nothing and undoes any selection made here.
            if (MsgBox.ShowYesNo(strMessage, strTitle) == System.Windows.MessageBoxResult.No)
            {
                if (bSelectedHere)
                {
                    dataGrid3.UnselectAll();
                }
                return 0;
            }

            // Keys are collected first, so the delete loop does not read the selection while rows
            // are being removed.
            string[] arrMidx = new string[dataGrid3.SelectedItems.Count];
            string[] arrCode = new string[dataGrid3.SelectedItems.Count];

            int irow = 0;
            foreach (var selectedItem in dataGrid3.SelectedItems)
            {
                arrMidx[irow] = ((DataRowView)selectedItem)[m_dbRaw.KeyField3].ToString();
                arrCode[irow] = ((DataRowView)selectedItem)[m_dbRaw.KeyField2].ToString();
                irow++;
            }

            int iAffectCnt = 0;
            // Rows are deleted one at a time. The first server failure stops the loop, and the
            // count deleted so far is returned.
            for (irow = 0; irow < arrMidx.Length; irow++)
            {
                // Each call passes the header's midx, then the values of KeyField2 and KeyField3
                // of that row.
                if (m_dbRaw.DeleteRow(
                    m_dtRowMast["midx"].ToString(),
                    arrCode[irow],
                    arrMidx[irow]) == false)
                {
                    return iAffectCnt;
                }
                iAffectCnt++;
                GVar.Db.DataRowDelete(m_dtTableRaw, arrMidx[irow]);
            }

            return iAffectCnt;
        }

        /// <summary>
        /// Opens a multi-select product find for the typed name and stores the picked products in
        /// m_prodFindedTable. The first product goes into the edited row, unless it is the line's
        /// own product.
        /// </summary>
        private void GridColumn3_Pname_Validate(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
        {
            DataRowView rowv = (DataRowView)e.Row;
            int iListIndex = dataGrid3.GetListIndexByRowHandle(e.RowHandle);
            int iPcode = m_dtTableRaw.Rows.Count;

            // The PC setting chooses the informal find window, and its default "False" chooses the
            // full one.
            if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                // Both windows get the same parameters: the typed text as search, no new products,
                // the customer, sale mode, no set data, the order's office and the user's
                // storehouse.
                ProductInformalFindWindow.Params prodParams = new ProductInformalFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());

                prodParams.IsAllowProdAddNew = false;
                prodParams.Ccode = fbCustomer.GetCodeToInt(0);
                prodParams.BizMode = BizMode.SALE;
                prodParams.IsShowSetData = false;
                prodParams.Ocode = (int)m_dtRowMast["ocode"];
                prodParams.Scode = GVar.LoginUser.StoreHouseCode;

                IFindBox prodFind = new DbObject.ProductTable.DataFind();
                m_prodFindedTable = TableBase.ShowMuitiFindWindow(prodFind, prodParams, Window.GetWindow(this));
            }
            else
            {
                ProductFindWindow.Params prodParams = new ProductFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());

                prodParams.IsAllowProdAddNew = false;
                prodParams.Ccode = fbCustomer.GetCodeToInt(0);
                prodParams.BizMode = BizMode.SALE;
                prodParams.IsShowSetData = false;
                prodParams.Ocode = (int)m_dtRowMast["ocode"];
                prodParams.Scode = GVar.LoginUser.StoreHouseCode;

                IFindBox prodFind = new DbObject.ProductTable.DataFind();
                m_prodFindedTable = TableBase.ShowMuitiFindWindow(prodFind, prodParams, Window.GetWindow(this));
            }
            if (m_prodFindedTable != null && m_prodFindedTable.Rows.Count > 0)
            {
                // The raw material may not be the same product as the order line being made.
                if (m_prodFindedTable.Rows[0]["code"].ToString() == m_dtRowDet["pcode"].ToString())
                {
                    MessageBox.Show(Properties.Resources.Str08234, Properties.Resources.Str01055);
                    dataGrid3.View.HideEditor();
                    if (dataGrid3.IsEnterKeyPressed)
                    {
                        dataGrid3.StayCurrentCell(e);
                    }
                    return;
                }
                // The first product goes in through the editor. tableView3_CellValueChanged then
                // uses the remaining ones to fill and insert further rows.
                InputProduct_Raw(iListIndex, m_prodFindedTable.Rows[0], true);
                return;
            }

            // With no product picked, the editor closes. After Enter, focus stays in the cell.
            dataGrid3.View.HideEditor();
            if (dataGrid3.IsEnterKeyPressed)
            {
                dataGrid3.StayCurrentCell(e);
            }
        }

        /// <summary>
        /// Picks an office for a raw row. The code goes into the row and the name into the editor,
        /// and the oname change then resets the storehouse.
        /// </summary>
        private void GridColumn3_Oname_Validate(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
        {
            FindWindowParamsBase officeParams = new OfficesFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            DataRow _row = TableBase.ShowFindWindow(new DbObject.OfficesTable.DataFind(), officeParams, Window.GetWindow(this));

            if (_row != null)
            {
                /* 반드시 행은 바인딩된 datasource 의 listindex 이므로 rowhandle 을 구할 때는 주의해야 한다 */
                int iListIndex = dataGrid3.GetListIndexByRowHandle(e.RowHandle);
                // ocode is written straight into the row, while the name goes through the editor,
                // so only the name raises the cell change.
                m_dtTableRaw.Rows[iListIndex]["ocode"] = _row["code"];
                dataGrid3.View.ActiveEditor.EditValue = _row["comp_name"];
                return;
            }

            dataGrid3.View.HideEditor();
            if (dataGrid3.IsEnterKeyPressed)
            {
                dataGrid3.StayCurrentCell(e);
            }
        }

        /// <summary>
        /// Picks a storehouse for a raw row. The find is limited to the row's current office.
        /// </summary>
        private void GridColumn3_Sname_Validate(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
        {
            StoreHousesFindWindow.Params storeParams = new StoreHousesFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            // The office comes from the row, which already holds any office just picked.
            storeParams.Ocode = (int)m_dtTableRaw.Rows[dataGrid3.GetListIndexByRowHandle(e.RowHandle)]["ocode"];

            DataRow _row = TableBase.ShowFindWindow(new DbObject.StoreHousesTable.DataFind(), storeParams, Window.GetWindow(this));
            if (_row != null)
            {
                /* 반드시 행은 바인딩된 datasource 의 listindex 이므로 rowhandle 을 구할 때는 주의해야 한다 */
                int iListIndex = dataGrid3.GetListIndexByRowHandle(e.RowHandle);
                m_dtTableRaw.Rows[iListIndex]["scode"] = _row["code"];
                dataGrid3.View.ActiveEditor.EditValue = _row["name"];
                return;
            }

            dataGrid3.View.HideEditor();
            if (dataGrid3.IsEnterKeyPressed)
            {
                dataGrid3.StayCurrentCell(e);
            }
        }

        private void btnMakeListOut_Click(object sender, RoutedEventArgs e)
        {
            // The counter is reset first, because MakeListValid adds to it.
            m_MakeListCnt = 0d;

            if (MakeListValid() == false)
            {
                return;
            }

            MakeListOut();
        }
        /// <summary>
        /// Counts only selected lines not yet processed. Already processed lines are skipped
        /// without a message.
        /// </summary>
        private bool MakeListValid()
        {
            if (m_dtTable_Det == null)
            {
                MessageBox.Show("검색된 지시내역이 없습니다.", Properties.Resources.Str01055);
                return false;
            }
            if (m_dtTable_Det.Rows.Count == 0)
            {
                MessageBox.Show("검색된 지시내역이 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            if (dataGrid2.SelectedItems.Count == 0)
            {
                MessageBox.Show("생산처리할 내역을 선택하여 주십시오.", Properties.Resources.Str01055);
                return false;
            }

            if (dataGrid2.SelectedItems.Count > 0)
            {
                foreach (var selectedItem in dataGrid2.SelectedItems)
                {
                    DataRow row = (selectedItem as DataRowView).Row;
                    // Only lines whose make_midx_view is 0 count as unprocessed.
                    if (GMod.ConvertToInt(row["make_midx_view"].ToString()) == 0)
                    {
                        m_MakeListCnt = m_MakeListCnt + 1;
                    }
                }
            }

            if (m_MakeListCnt == 0)
            {
                MessageBox.Show("생산처리할 자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            return true;
        }
        /// <summary>
        /// Runs MakeListOutDet on each selected unprocessed line, counts successes, and reports
        /// them against m_MakeListCnt.
        /// </summary>
        private void MakeListOut()
        {
            double dRow = 0d;
            ProgressDialog pd = new ProgressDialog();
            // The progress dialog counts up to the number of unprocessed lines and steps once per
            // attempt, successful or not.
            pd.Show(Owner, "생산처리중...", m_MakeListCnt);

            if (dataGrid2.SelectedItems.Count > 0)
            {
                foreach (var selectedItem in dataGrid2.SelectedItems)
                {
                    DataRow row = (selectedItem as DataRowView).Row;
                    if (GMod.ConvertToInt(row["make_midx_view"].ToString()) == 0)
                    {
                        if (MakeListOutDet(row))
                        {
                            dRow = dRow + 1;
                        }
                        pd.Increase();
                    }
                }
            }

            pd.Close();

            // A full success shows a brief floating message. Any failure shows a blocking box with
            // the counts.
            if (m_MakeListCnt == dRow)
            {
                MjWpfForms.FloatMsg.Show("※ 처리대상 " + m_MakeListCnt.ToString() + "건 중 " + dRow.ToString() + "건 성공", this, false);
            }
            else
            {
                MessageBox.Show("※ 처리대상 " + m_MakeListCnt.ToString() + "건 중 " + dRow.ToString() + "건 성공", "확인");
            }
        }
        /// <summary>
        /// Creates a production header for order line _nRow, sets its unit price, links the line to
        /// it, marks the row as processed and copies the raw rows as details. Returns true once the
        /// header is inserted.
        /// </summary>
        private bool MakeListOutDet(DataRow _nRow)
        {
            bool bOk = false;
            string strQuery = string.Empty;
            int iPackqty = 0;
            int iBowlPackqty = 0;
            double dQty = 0d;
            double dCboxqty = 0d;
            double dCbowlqty = 0d;
            double dCeaqty = 0d;


            double dPrice = 0d;
            iPackqty = (int)GMod.ConvertToInt(_nRow["packqty"].ToString());
            iBowlPackqty = (int)GMod.ConvertToInt(_nRow["bowlpackqty"].ToString());
            dQty = (double)GMod.ConvertToDouble(_nRow["qty"].ToString());
            // dQty is split using packqty and bowlpackqty into three outputs, stored below as
            // qty_box, qty_bowl and qty_ea.
            GMod.CalculateQtyToBox(dQty, iPackqty, iBowlPackqty, out dCboxqty, out dCbowlqty, out dCeaqty);
            
            MakeListMstTable dbMst = new MakeListMstTable(GVar.Db, BomMode.JEONG);
            
            DataTable dtMaster = dbMst.GetEmptyDataTable();
            DataRow nRow_2 = dbMst.GetNewRow(dtMaster);
            // The deal date is today, written as yyyy-MM-dd text.
            nRow_2["dealdate"] = System.DateTime.Today.ToString("yyyy-MM-dd");
            nRow_2["ocode"] = _nRow["ocode"]; //지점
            // Storehouse and line code are fixed at 1, and the customer columns are left null.
            nRow_2["scode"] = 1; //보관창고
            nRow_2["ccode"] = DBNull.Value; //거래처
            nRow_2["pcode"] = _nRow["pcode"]; //상품
            nRow_2["belnenor_type"] = (int)GMod.ConvertToInt(_nRow["belnenor_type"]);
            nRow_2["line_code"] = 1;
            nRow_2["qty_box"] = dCboxqty;
            nRow_2["qty_bowl"] = dCbowlqty;
            nRow_2["qty_ea"] = dCeaqty;
            nRow_2["qty"] = dQty;
            // Costs, bad and recycle quantities, and the make, mode and BOM type fields all start
            // at 0.
            nRow_2["pcucost"] = 0; 
            nRow_2["pccost"] = 0;
            nRow_2["badqty"] = 0;
            nRow_2["recyleqty"] = 0;
            nRow_2["maketype"] = 0;
            // The production header keeps the order line's midx and seq as its origin.
            nRow_2["makeord_midx"] = _nRow["midx"];
            nRow_2["makeord_seq"] = _nRow["seq"];
            nRow_2["makemode"] = 0;
            nRow_2["ord_ccode"] = DBNull.Value;
            nRow_2["bomtype"] = 0;
            nRow_2["bomtype_seq"] = 0;

            nRow_2["data_creator"] = GVar.LoginUser.UserCode;
            nRow_2["data_updater"] = GVar.LoginUser.UserCode;

            // A row that fails IsValidInput returns false with nothing written.
            if (dbMst.IsValidInput(SaveMode.ADDNEW, nRow_2) == false)
            {
                return false;
            }

            // The steps below read nRow_2["midx"], which must hold the new production index once
            // the insert is done.
            if (dbMst.InsertRow(nRow_2,true) == false)
            {
                return false;
            }

            // From here on the result stays true. The following updates run silently and do not
            // change it.
            bOk = true;

            //생산지시 넘어가는 처리
            strQuery = "SELECT IFNULL(SUM(a.qty * a.price),0) AS tot_price FROM makeord_belnenor_w AS a WHERE a.midx = " + int.Parse(_nRow["midx"].ToString());
            strQuery = strQuery + " AND a.seq = " + int.Parse(_nRow["seq"].ToString());
            // Sums qty times price over the line's raw rows of every make type. For example, rows
            // 4 x 2500 and 2 x 20000 give 50000, and no rows give 0.
            dPrice = double.Parse(GVar.Db.ExecuteScalar(strQuery, true));

            strQuery = "UPDATE makelist_m SET";
            // Unit cost is the total raw-material cost divided by the good quantity. badqty is
            // written as 0 above, so the divisor is qty. For example, raw cost 50000 and qty 10
            // give a price of 5000.
            strQuery = strQuery + " price = (" + dPrice.ToString() + " / (qty - badqty))";
            strQuery = strQuery + " WHERE";
            strQuery = strQuery + " midx = " + int.Parse(nRow_2["midx"].ToString());
            // The price update runs silently, and its result is not used.
            GVar.Db.ExecuteNonQuerySilent(strQuery);

            // Links the order line to the new production record. The grid checks make_midx_view to
            // block raw-material deletes and repeat processing.
            strQuery = "UPDATE sale_ord_d AS a";
            strQuery = strQuery + " SET";
            strQuery = strQuery + " a.make_midx = " + int.Parse(nRow_2["midx"].ToString());
            strQuery = strQuery + " WHERE";
            strQuery = strQuery + " a.midx = " + int.Parse(_nRow["midx"].ToString());
            strQuery = strQuery + " AND a.seq = " + int.Parse(_nRow["seq"].ToString());
            GVar.Db.ExecuteNonQuerySilent(strQuery);

            // make_midx_view is set to a nonzero marker, not the real production index. This makes
            // the grid show the line as processed and stops MakeListValid and MakeListOut from
            // processing it again.
            _nRow["make_midx"] = 1;
            _nRow["make_midx_view"] = 1;
            _nRow.AcceptChanges();

            // The detail table object uses the same BOM mode as the header.
            MakeListDetTable dbDet = new MakeListDetTable(GVar.Db, BomMode.JEONG);
            DataTable dtDetail = dbDet.GetEmptyDataTable();
            strQuery = string.Empty;


            StringBuilder sbQuery = new StringBuilder();

            sbQuery.Clear();
            sbQuery.Append("SELECT a.*");
            sbQuery.Append(" , p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.box_bcode1, p.packqty, p.bowlpackqty");
            sbQuery.Append(" , p.unit, s.name AS sname, p.name as pname, p.norm as pnorm, o.comp_name AS oname");
            sbQuery.AppendFormat(" FROM ((({0} AS a", RAW_TABLE_NAME);
            sbQuery.Append(" INNER JOIN product_m AS p ON a.pcode = p.code)");
            sbQuery.Append(" INNER JOIN storehouses AS s ON a.scode = s.code)");
            sbQuery.Append(" INNER JOIN offices AS o ON a.ocode = o.code)");
            // Unlike RefreshSheet_Raw_Det, there is no make_type filter, so rows from all four
            // tabs become production details.
            sbQuery.AppendFormat(" WHERE a.midx = {0}", (int)GMod.ConvertToInt(_nRow["midx"].ToString()));
            sbQuery.AppendFormat(" AND a.seq = {0}", (int)GMod.ConvertToInt(_nRow["seq"].ToString()));
            sbQuery.Append(" ORDER BY a.wseq");

            strQuery = sbQuery.ToString();

            DataTable dt_detail = GVar.Db.GetDataTable(strQuery, true, false);

            foreach (DataRow row in dt_detail.Rows)
            {
                // wseq 0 rows are not copied into the production detail.
                if (GMod.ConvertToInt(row["wseq"]) != 0)
                {
                    // Each raw row becomes a detail row with storehouse 1, its quantity as both
                    // unitqty and qty, and its price and wseq.
                    DataRow _nRow2 = dbDet.GetNewRow(dtDetail);
                    _nRow2["midx"] = nRow_2["midx"];
                    _nRow2["pcode"] = row["pcode"];
                    _nRow2["ocode"] = row["ocode"];
                    _nRow2["scode"] = 1;
                    _nRow2["unitqty"] = row["qty"];
                    _nRow2["qty"] = row["qty"];
                    _nRow2["price"] = row["price"];
                    _nRow2["makeord_wseq"] = row["wseq"];
                    _nRow2["data_creator"] = GVar.LoginUser.UserCode;
                    _nRow2["data_updater"] = GVar.LoginUser.UserCode;

                    // The stock-change flag is cleared before each detail insert.
                    dbDet.m_bStockChange = false;
                    dbDet.InsertRow(_nRow2, nRow_2, true);
                }
            }

            return bOk;
        }
        /// <summary>
        /// Fills the two unbound text columns of dataGrid2 from the scanresults and make_midx_view
        /// source fields.
        /// </summary>
        private void dataGrid2_CustomUnboundColumnData(object sender, DevExpress.Xpf.Grid.GridColumnDataEventArgs e)
        {
            if (e.IsGetData)
            {
                if (e.Column == col_scanresults_name)
                {
                    string _strResult = string.Empty;
                    // A null scanresults, or a null make_midx_view below, leaves the cell empty
                    // instead of showing pass/fail or processed/unprocessed.
                    if (e.GetListSourceFieldValue("scanresults") != DBNull.Value)
                    {
                        // Convert.ToInt32 accepts a number or a boolean, and true gives 1, so a
                        // bit column works here too.
                        if (Convert.ToInt32(e.GetListSourceFieldValue("scanresults")) == 0)
                        {
                            _strResult = "불합격";
                        }
                        else
                        {
                            _strResult = "합격";
                        }
                    }                    
                    e.Value = _strResult;
                }
                else if (e.Column == col_make_midx_view_name)
                {
                    string _strResult = string.Empty;
                    if (e.GetListSourceFieldValue("make_midx_view") != DBNull.Value)
                    {
                        // make_midx_view is 0 for lines not linked to production. Any other value,
                        // including the marker 1 set by MakeListOutDet, counts as processed.
                        if (Convert.ToInt32(e.GetListSourceFieldValue("make_midx_view")) == 0)
                        {
                            _strResult = "미처리";
                        }
                        else
                        {
                            _strResult = "처리";
                        }
                    }
                    e.Value = _strResult;
                }
            }
        }


        #endregion        
    }
}
