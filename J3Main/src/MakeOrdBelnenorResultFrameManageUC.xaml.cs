/*
 * Runs a screen for frame production orders: a query fills the top grid with orders of the frame
 * make type in a date range, picking an order loads its lines into the second grid, and picking a
 * line loads that line's inspection record and its raw-material rows. The inspection record is
 * held in m_dtRowMst, and MasterIndex tells the change handlers whether to insert it (-1) or write
 * just the changed field. m_isRefreshMaster stops those handlers writing while RefreshMaster
 * copies the row into the controls. Raw-material rows for the open tab live in m_dtTableRaw, which
 * keeps one blank entry row at its end for typing the next product. Selected lines can be printed
 * as reports or turned into production records, which marks them as processed.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DevExpress.Utils;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using DevExpress.XtraReports.UI;
using J3Main.BaseClasses;
using J3Main.BaseClasses.Report;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using J3Main.UserControls;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// MakeOrdBelnenorResultFrameManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class MakeOrdBelnenorResultFrameManageUC : MdiChildCommon
    {
        /// <summary>
        /// Table names set in the constructor: orders, order lines and the inspection table, which
        /// is matched to lines by midx and seq. The SQL in this class is built from them.
        /// </summary>
        private readonly string MST_TABLE_NAME;
        private readonly string DET_TABLE_NAME;
        private readonly string MAKE_TABLE_NAME;
        /// <summary>
        /// Rows for the top grid; each query in Refresh_MakeOrdMain disposes and replaces it.
        /// </summary>
        private DataTable m_dtTable;
        /// <summary>
        /// The order row picked in the top grid. Its ocode feeds the product search and its midx
        /// the raw-row delete, so those paths need an order selected. ClearDetailGrids sets it to
        /// null.
        /// </summary>
        private DataRow m_dtRowMast;
        /// <summary>
        /// Lines of the selected order, bound to dataGrid2. ClearDetailGrids empties it in place,
        /// so the grid keeps the same source.
        /// </summary>
        private DataTable m_dtTable_Det;
        /// <summary>
        /// The order line picked in dataGrid2. UpdateMaster and InsertMaster return false while it
        /// is null, and the raw-material grid is keyed by its midx and seq.
        /// </summary>
        private DataRow m_dtRowDet;
        private IConfigManager m_cfgForm;          //form configuration type::
        private IConfigManager m_cfgGrid1;         //grid configuration type::
        private IConfigManager m_cfgGrid2;         //grid configuration type::
        private IConfigManager m_cfgGrid3;         //grid configuration type::
        private MakeScanBelnenorFrameTable m_dbMst = null;
        /// <summary>
        /// Table and row of the inspection record for the current line. The row is either read from
        /// the database or built in memory by NewMaster, and the handlers below all edit this one
        /// row.
        /// </summary>
        private DataTable m_dtTableMst = null;
        private DataRow m_dtRowMst = null;
        /// <summary>
        /// Fixed to FRAME. It filters orders by belnenor_type in the query and is passed to the
        /// raw-material table helper.
        /// </summary>
        private BelnenorMakeType m_MakeType;
        private bool m_isNewMaster = false;
        /// <summary>
        /// True only while RefreshMaster copies the row into the controls, so handlers that check
        /// it don't write back values they are merely being shown.
        /// </summary>
        private bool m_isRefreshMaster = false;
        private bool m_isReadOnlyAuth = false;
        /// <summary>
        /// -1 while the current line has no stored inspection record; after a load or insert it
        /// holds that record's seq. Handlers use it to choose between InsertMaster and
        /// UpdateMaster.
        /// </summary>
        public int MasterIndex;
        private readonly string RAW_TABLE_NAME;
        /// <summary>
        /// Raw-material rows for the current line and tab, bound to dataGrid3. Once loaded, wseq is
        /// their primary key.
        /// </summary>
        private DataTable m_dtTableRaw = null;
        private MakeOrdBelnenorRawTable m_dbRaw = null;
        private double m_dOldQty_2 = 0;                   // grid2에서 이전 데이터의 값을 가진다.
        /// <summary>
        /// Products picked in the last product search. The pname validator fills the edited row
        /// with the first one, and tableView3_CellValueChanged adds rows for the rest.
        /// </summary>
        private DataTable m_prodFindedTable = null;
        /// <summary>
        /// Number of selected lines still without a production record. MakeListValid sets it, and
        /// MakeListOut uses it as the progress maximum and compares it with the successes.
        /// </summary>
        private double m_MakeListCnt = 0;                 //주문처리 카운터.

        /// <summary>
        /// Sets the table names, the per-user layout configs and the table helpers before the
        /// window loads; filters and grids are set up later in Window_Loaded.
        /// </summary>
        public MakeOrdBelnenorResultFrameManageUC()
        {
            InitializeComponent();

            MST_TABLE_NAME = "sale_ord_m";
            DET_TABLE_NAME = "sale_ord_d";
            RAW_TABLE_NAME = "makeord_belnenor_w";
            MAKE_TABLE_NAME = "makescan_belnenor_frame";

            MasterIndex = -1;
            m_isReadOnlyAuth = false;
            m_MakeType = BelnenorMakeType.FRAME;

            // Each grid gets its own stored layout, keyed by the form config ID plus a suffix,
            // e.g. the ID plus "_2" for dataGrid2. MjSaveLayout writes them back on closing.
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);                       //form configuration type::
            m_cfgGrid1 = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_" + "1");      //grid configuration type::
            m_cfgGrid2 = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_" + "2");      //grid configuration type::
            m_cfgGrid3 = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_" + "3");      //grid configuration type::

            m_dbMst = new MakeScanBelnenorFrameTable(GVar.Db);
            m_dbRaw = new MakeOrdBelnenorRawTable(GVar.Db, m_MakeType);

            ControlsUtil.SetDocumentPanelBackground_Belnenor(backPanel, BizMode.BOTH, true);
            SolidColorBrush scbCustomColor = new SolidColorBrush();
            // The scan group and the first raw-material group share one fixed light green
            // background.
            scbCustomColor.Color = Color.FromArgb(255, 216, 237, 216);
            grb_ScanMain.Background = scbCustomColor;
            grb_Raw1.Background = scbCustomColor;
        }

        /// <summary>
        /// Sets the filters and grids; the query itself waits until the user triggers it.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // A false result from the shared load step closes the window before any control is
            // filled.
            if (LoadedCommon(m_cfgForm) == false)
            {
                Close();
                return;
            }

            // With the AddonOfficesDirector option on, the office list is filled with argument 1
            // instead of 0. Either way, the login user's office is selected.
            if (GVar.ConfigDB.AddonOfficesDirector == true)
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 1), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            else
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 0), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);

            // Moves the start date back to day 1 of its month: on the 15th, AddDays(1 - 15) goes
            // back 14 days.
            dtpDate.SelectedDate1 = dtpDate.SelectedDate1.AddDays(1 - dtpDate.SelectedDate1.Day);  // 이번달 1일
            // Makes the end date the last day of its month by moving one month ahead and then back
            // by the new day number. Jan 31 becomes Feb 28, and minus 28 days gives Jan 31; Mar 15
            // becomes Apr 15, and minus 15 gives Mar 31.
            dtpDate.SelectedDate2 = dtpDate.SelectedDate2.AddMonths(1);
            dtpDate.SelectedDate2 = dtpDate.SelectedDate2.AddDays(-dtpDate.SelectedDate2.Day);    // 이번달 말일

            // The customer box starts with empty search text and searches sale customers.
            CustomersFindWindow.Params p = new CustomersFindWindow.Params("");
            p.BizMode = BizMode.SALE;
            fbCustomer.Parms = p;

            InitSpread_Main();
        }

        /// <summary>
        /// Sets up the three grids, then restores the splitter sizes saved by Window_Closing.
        /// </summary>
        private void InitSpread_Main()
        {
            InitSpread_MakeOrdMain();
            InitSpread_MakeOrdDet();
            InitSpread_MakeOrdRaw();

            GridLengthConverter glc = new GridLengthConverter();

            // "-1" is the missing-key default and gives Auto. Otherwise the stored text, e.g.
            // "250" or "Auto", is parsed back by GridLengthConverter, the reverse of the
            // GridLength.ToString used when saving.
            if (m_cfgForm.GetValue("cdf_Main", "-1") == "-1") cdf_Main.Width = GridLength.Auto;
            else cdf_Main.Width = (GridLength)glc.ConvertFromString(m_cfgForm.GetValue("cdf_Main", "0").ToString());

            if (m_cfgForm.GetValue("cdf_Det", "-1") == "-1") cdf_Det.Height = GridLength.Auto;
            else cdf_Det.Height = (GridLength)glc.ConvertFromString(m_cfgForm.GetValue("cdf_Det", "0").ToString());
        }

        private void InitSpread_MakeOrdMain()
        {
            dataGrid1.SetMjStyle(m_cfgGrid1, this, MjDataGrid.MjDataGridStyle.VIEW);
        }

        private void InitSpread_MakeOrdDet()
        {
            dataGrid2.SetMjStyle(m_cfgGrid2, this, MjDataGrid.MjDataGridStyle.VIEW);

            // Quantity columns use the configured number of decimals; width and height show whole
            // numbers.
            dataGrid2.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid2.SetColumnTypeNumber("belnenor_width", 0);
            dataGrid2.SetColumnTypeNumber("belnenor_height", 0);
            dataGrid2.SetColumnTypeNumber("belnenor_left_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid2.SetColumnTypeNumber("belnenor_right_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid2.SetColumnTypeNumber("belnenor_both_qty", GVar.ConfigDB.OptQtyDecNum);

        }

        private void InitSpread_MakeOrdRaw()
        {
            dataGrid3.SetMjStyle(m_cfgGrid3, this, MjDataGrid.MjDataGridStyle.VIEW);

            // The make-type column shows names from code dictionary 30. The creator and updater
            // columns show employee names for the stored codes.
            cmbColMaketype.ItemsSource = GMod.GetCodeDictionary(30);
            dataGrid3.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);

            cmbColDataCreator3.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater3.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
        }

        /// <summary>
        /// Checks view/use rights once the window has rendered; failing the check closes it.
        /// </summary>
        private void Window_ContentRendered(object sender, System.EventArgs e)
        {
            if (GVar.Auth.CheckAuth(GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true) == false)
            {
                Close();
                return;
            }
        }

        /// <summary>
        /// Saves the form config, the three grid layouts and the splitter sizes that
        /// InitSpread_Main reads back next time.
        /// </summary>
        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            ClosingCommon(m_cfgForm);

            dataGrid1.MjSaveLayout();
            dataGrid2.MjSaveLayout();
            dataGrid3.MjSaveLayout();

            m_cfgForm.SetValue("cdf_Main", cdf_Main.Width.ToString());
            m_cfgForm.SetValue("cdf_Det", cdf_Det.Height.ToString());

        }

        /// <summary>
        /// Shortcuts act only when no modifier key is held: F4 deletes raw rows, F5 queries, F9
        /// prints and Escape closes. Setting Handled keeps the key from reaching the focused
        /// control.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F4:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnDel_Raw);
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
                case Key.F9:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnPrint_Result);
                        e.Handled = true;
                    }
                    break;
                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // Shows the wait cursor while the top-grid query runs.
            Cursor = System.Windows.Input.Cursors.Wait;
            Refresh_MakeOrdMain();
            Cursor = System.Windows.Input.Cursors.Arrow;
        }

        private void btnPrint_Result_Click(object sender, RoutedEventArgs e)
        {
            // Printing needs at least one installed print queue, loaded lines, and one or more
            // lines selected in dataGrid2. Each failed check shows a message and stops.
            System.Printing.PrintServer prtServer = new System.Printing.PrintServer();
            if (prtServer.GetPrintQueues().Count() == 0)
            {
                MessageBox.Show(Properties.Resources.Str04062, Properties.Resources.Str01055);
                return;
            }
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
            PrintResultMain();
        }
        private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips the selection made while the list is filled, and an empty list. It saves the
            // choice in the form config, keeping the saved value when nothing is selected, then
            // reruns the query.
            if (e.RemovedItems.Count == 0 || cmbProductCategory.Items.Count == 0) return;
            if (cmbProductCategory.SelectedValue != null)
                m_cfgForm.SetValue(cmbProductCategory.Name, cmbProductCategory.SelectedValue.ToString());
            else
                m_cfgForm.SetValue(cmbProductCategory.Name, m_cfgForm.GetValue(cmbProductCategory.Name, "-1"));

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }
        /// <summary>
        /// Opens the category search popup. On OK it selects the returned sub-category and reruns
        /// the query.
        /// </summary>
        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            ProductCategoryPopUpWindow frm = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            frm.Owner = Owner;
            if (frm.ShowDialog() == true)
            {
                cmbProductCategory.SelectedValue = frm.Code2_Sub_Result;
                btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }
        }

        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Reruns the query when the user picks another office. The change made while filling
            // removes nothing, so it is skipped.
            if (e.RemovedItems.Count == 0 || cmbOffice.Items.Count == 0) return;

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void fbCustomer_AfterFind(object sender, bool succ)
        {
            // Reruns the query after a successful customer search.
            if (!succ) return;
            ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// Fills the top grid with orders of this make type whose dealdate lies in the picker
        /// range, newest midx first, optionally for one customer.
        /// </summary>
        private void Refresh_MakeOrdMain()
        {
            var sb = new System.Text.StringBuilder();
            sb.Append("SELECT");
            sb.Append(" a.midx, a.dealdate, a.dlvdate,");
            // The customer join is a left join, so an order whose customer code matches nothing
            // still appears, with empty names from IFNULL.
            sb.Append(" IFNULL(c.comp_name,'') AS comp_name, IFNULL(c.comp_alias, '') AS comp_alias,");
            sb.Append(" a.remarks, a.ocode");
            sb.Append(" , a.orddate");
            sb.AppendFormat(" FROM ({0} AS a ", MST_TABLE_NAME);
            sb.Append(" LEFT JOIN customers AS c ON a.ccode = c.code)");

            sb.Append(" WHERE");
            sb.AppendFormat(" a.belnenor_type = {0} ", (int)m_MakeType);
            // BETWEEN includes both the first and the last date of the range.
            sb.AppendFormat(" and a.dealdate BETWEEN '{0}' AND '{1}'", dtpDate.Text1, dtpDate.Text2);
            // An empty customer box means all customers.
            if (fbCustomer.Code != string.Empty) sb.AppendFormat(" AND a.ccode = {0} ", fbCustomer.GetCodeToInt());

            sb.Append(" ORDER BY a.midx DESC");
            string SQL = sb.ToString();

            // The previous table is disposed before the grid is rebound to the new one.
            if (m_dtTable != null) m_dtTable.Dispose();
            m_dtTable = GVar.Db.GetDataTable(SQL, true);

            dataGrid1.ItemsSource = m_dtTable;

            // With no rows the grid shows empty and a not-found message floats; otherwise focus
            // moves into the grid.
            if (m_dtTable.Rows.Count == 0) 
            {
                FloatMsg.Show(Properties.Resources.MSG_FIND_FAIL, false);
                return;
            }
            else
            {
                dataGrid1.View.Focus();
            }
        }

        #region [ -------- [상단] 생산지시 관련 Method  -------- ]
        /// <summary>
        /// Empties the line grid. For a non-null order row, it then remembers the row and loads its
        /// lines.
        /// </summary>
        private void Refresh_MakeOrdDet1(DataRowView _rowv)
        {
            ClearDetailGrids();
            if (_rowv == null) return;

            int nMidx = (int)_rowv["midx"];
            m_dtRowMast = _rowv.Row;

            Refresh_MakeOrdDet2(nMidx);
        }

        /// <summary>
        /// Loads the lines of one order with their product data. The product join is an inner join,
        /// so a line whose product is missing is not listed.
        /// </summary>
        private void Refresh_MakeOrdDet2(int _midx)
        {
            var sb = new System.Text.StringBuilder();
            sb.Append("SELECT d.*");
            sb.Append(" , p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.box_bcode1, p.packqty, p.bowlpackqty");
            sb.Append(" , p.unit, p.name as pname, p.norm as pnorm");
            // A line without an inspection record gets scanresults 0, and a line without a
            // production record gets make_midx_view 0. The unbound columns and MakeListValid read
            // these values.
            sb.Append(" , IFNULL(m.scanresults, 0) AS scanresults, IFNULL(d.make_midx, 0) AS make_midx_view");
            sb.Append(" , a.ocode");
            sb.Append(" , 1 AS belnenor_type");
            sb.AppendFormat(" FROM {0} AS a", MST_TABLE_NAME);
            sb.AppendFormat(" INNER JOIN {0} AS d ON a.midx = d.midx", DET_TABLE_NAME);
            sb.Append(" INNER JOIN product_m AS p ON d.pcode = p.code");
            // Inspection rows match on both midx and seq, one per order line.
            sb.AppendFormat(" LEFT JOIN {0} AS m ON d.midx = m.midx AND d.seq = m.seq", MAKE_TABLE_NAME);// frame용 생산 계획 추가 됨.
            sb.AppendFormat(" WHERE d.midx = {0}", _midx);
            sb.Append(" ORDER BY d.seq");
            string SQL = sb.ToString();

            if (m_dtTable_Det != null) m_dtTable_Det.Dispose();
            m_dtTable_Det = GVar.Db.GetDataTable(SQL, true);

            dataGrid2.ItemsSource = m_dtTable_Det;
        }

        /// <summary>
        /// Losing the current order empties the lines; otherwise the lines of the new order are
        /// loaded.
        /// </summary>
        private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            if (e.NewItem == null)
            {
                ClearDetailGrids();
                return;
            }
            Refresh_MakeOrdDet1(e.NewItem as System.Data.DataRowView);

        }

        /// <summary>
        /// Clears the order row and empties the line table in place. The current line, the
        /// inspection row and the raw rows keep their values until another line is picked.
        /// </summary>
        private void ClearDetailGrids()
        {
            m_dtRowMast = null;

            if (m_dtTable_Det != null) m_dtTable_Det.Clear();

        }
        #endregion

        #region [ -------- [하단] 생산지시 관련 Method  -------- ]
        /// <summary>
        /// A new current line loads its inspection record into the controls, then the raw rows for
        /// the open tab. A null item leaves the previous line in place.
        /// </summary>
        private void dataGrid2_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            if (e.NewItem == null) return;

            Refresh_MakeOrdScan(e.NewItem as System.Data.DataRowView);
            RefreshSheet_Raw();
        }
        /// <summary>
        /// Supplies the text of two unbound columns, only when the grid asks for data. Each
        /// compares a numeric field with 0: 0 shows the first text, any other value such as 1 shows
        /// the second, and DBNull shows an empty cell.
        /// </summary>
        private void dataGrid2_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            if (e.IsGetData == false) return;

            if (e.Column == col_scanresults_name)
            {
                string value = string.Empty;
                if (e.GetListSourceFieldValue("scanresults") != System.DBNull.Value)
                {
                    if (Convert.ToInt32(e.GetListSourceFieldValue("scanresults")) == 0)
                        value = "불합격";
                    else
                        value = "합격";
                }
                e.Value = value;
            }
            else if (e.Column == col_make_midx_view_name)
            {
                string value = string.Empty;
                if (e.GetListSourceFieldValue("make_midx_view") != System.DBNull.Value)
                {
                    if (Convert.ToInt32(e.GetListSourceFieldValue("make_midx_view")) == 0)
                        value = "미처리";
                    else
                        value = "처리";
                }
                e.Value = value;
            }
        }

        #endregion
        #region [ -------- [Scan Frame] 스캔 Method -------- ]
        private bool DoNewSlip()
        {
            ClearScreen();
            return true;
        }

        /// <summary>
        /// Drops the current line and inspection row and sets MasterIndex to -1, so nothing is
        /// written until LoadMaster sets them again.
        /// </summary>
        private void ClearScreen()
        {
            m_dtRowDet = null;
            m_dtRowMst = null;
            MasterIndex = -1;
        }

        /// <summary>
        /// The order matters: ClearScreen resets state, the line is stored, LoadMaster reads or
        /// builds the inspection row, and only then does RefreshMaster fill the controls.
        /// </summary>
        private void Refresh_MakeOrdScan(DataRowView _rowv)
        {
            ClearScreen();

            m_dtRowDet = _rowv.Row;

            // A failed read leaves MasterIndex at -1 and the controls showing the previous values.
            if (LoadMaster(_rowv.Row) == false) return;

            RefreshMaster();
        }

        /// <summary>
        /// Loads the inspection row for one order line, keyed by midx and seq. The left joins to
        /// employees keep a row whose worker codes match no employee, with empty worker names.
        /// </summary>
        private bool LoadMaster(DataRow _nRow)
        {
            var sb = new System.Text.StringBuilder();
            sb.Append("select s.*,");
            sb.Append(" e1.name AS cut_name, e2.name AS bend_name,");
            sb.Append(" e3.name AS assem_name");

            sb.AppendFormat(" FROM {0} AS s", MAKE_TABLE_NAME);

            sb.Append(" LEFT JOIN employees AS e1 ON s.cut_code = e1.code");
            sb.Append(" LEFT JOIN employees AS e2 ON s.bend_code = e2.code");
            sb.Append(" LEFT JOIN employees AS e3 ON s.assem_code = e3.code");

            sb.AppendFormat(" WHERE s.midx = {0} AND s.seq = {1}"
                , _nRow["midx"].ToString()
                , _nRow["seq"].ToString());
            string SQL = sb.ToString();

            // The old row reference and its table are released before the new query replaces them.
            if (m_dtTableMst != null)
            {
                m_dtRowMst = null;
                m_dtTableMst.Dispose();
            }
            m_dtTableMst = GVar.Db.GetDataTable(SQL, true);
            // A null table makes the load fail.
            if (m_dtTableMst == null) return false;

            if (m_dtTableMst.Rows.Count == 0)
                NewMaster(_nRow);
            else
            {
                m_isNewMaster = false;
                m_dtRowMst = m_dtTableMst.Rows[0];
                MasterIndex = (int)m_dtRowMst["seq"];
            }

            return true;
        }

        /// <summary>
        /// Builds the in-memory inspection row for a line that has none. Nothing is stored here;
        /// InsertMaster writes the row on the first edit.
        /// </summary>
        private void NewMaster(DataRow _nRow)
        {
            m_isNewMaster = true;
            m_dtTableMst.Clear();
            m_dtRowMst = m_dbMst.GetNewRow(m_dtTableMst);

            // The keys come from the line, so the inserted record matches it on midx and seq. The
            // date defaults to today, and the three worker names default to a placeholder text
            // shown in the employee boxes.
            m_dtRowMst["midx"] = _nRow["midx"];
            m_dtRowMst["seq"] = _nRow["seq"];
            m_dtRowMst["indate"] = DateTime.Today;
            m_dtRowMst["cut_name"] = "(미지정)";
            m_dtRowMst["bend_name"] = "(미지정)";
            m_dtRowMst["assem_name"] = "(미지정)";
            m_dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            m_dtRowMst["data_updater"] = GVar.LoginUser.UserCode;

            // AcceptChanges marks the row as unchanged, so these defaults count as its original
            // values and later ChangedAssign calls compare against them.
            m_dtRowMst.AcceptChanges();
        }

        /// <summary>
        /// Copies the inspection row into the controls of every section. The flag stays set for the
        /// whole copy and is reset in finally, even when a section throws. An exception is reported
        /// through ExceptionCommon and gives false.
        /// </summary>
        private bool RefreshMaster()
        {
            m_isRefreshMaster = true;
            try
            {
                if (m_dtRowMst == null) return false;

                RefreshMaster_Main();
                RefreshMaster_Cut();
                RefreshMaster_Bend();
                RefreshMaster_Assem();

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
            // A new row carries today's date from NewMaster; a stored row carries its own indate.
            dtpIndate.DateTime = (DateTime)m_dtRowMst["indate"];
            txtIncondition.Text = m_dtRowMst["incondition"].ToString();
            txtRemarks.Text = m_dtRowMst["remarks"].ToString();

            // Flags are read by their text: only "True" selects the first button. Any other text,
            // including the empty text of DBNull, selects the second.
            if (m_dtRowMst["scanresults"].ToString() == "True") rdoScan_Y.IsChecked = true;
            else rdoScan_N.IsChecked = true;
        }

        /// <summary>
        /// Fills the cut section: worker, four look checks, two sizes with three values and a check
        /// each, and the mold-change check. Text boxes show DBNull as empty.
        /// </summary>
        private void RefreshMaster_Cut()
        {
            // Shows the stored worker code with the name from the employee join, or with the
            // placeholder on a new row.
            fbEmployee_Cut.SetTextCode(m_dtRowMst["cut_code"], m_dtRowMst["cut_name"]);

            if (m_dtRowMst["cut_look_h"].ToString() == "True") rdocut_look_h1.IsChecked = true;
            else rdocut_look_h2.IsChecked = true;
            if (m_dtRowMst["cut_look_m"].ToString() == "True") rdocut_look_m1.IsChecked = true;
            else rdocut_look_m2.IsChecked = true;
            if (m_dtRowMst["cut_look_b"].ToString() == "True") rdocut_look_b1.IsChecked = true;
            else rdocut_look_b2.IsChecked = true;
            if (m_dtRowMst["cut_look_j"].ToString() == "True") rdocut_look_j1.IsChecked = true;
            else rdocut_look_j2.IsChecked = true;

            txtcut_size1_breadth_h.Text = m_dtRowMst["cut_size1_breadth_h"].ToString();
            txtcut_size1_breadth_m.Text = m_dtRowMst["cut_size1_breadth_m"].ToString();
            txtcut_size1_breadth_b.Text = m_dtRowMst["cut_size1_breadth_b"].ToString();
            if (m_dtRowMst["cut_size1_breadth_j"].ToString() == "True") rdocut_size1_breadth_j1.IsChecked = true;
            else rdocut_size1_breadth_j2.IsChecked = true;

            txtcut_size1_length_h.Text = m_dtRowMst["cut_size1_length_h"].ToString();
            txtcut_size1_length_m.Text = m_dtRowMst["cut_size1_length_m"].ToString();
            txtcut_size1_length_b.Text = m_dtRowMst["cut_size1_length_b"].ToString();
            if (m_dtRowMst["cut_size1_length_j"].ToString() == "True") rdocut_size1_length_j1.IsChecked = true;
            else rdocut_size1_length_j2.IsChecked = true;

            txtcut_size2_breadth_h.Text = m_dtRowMst["cut_size2_breadth_h"].ToString();
            txtcut_size2_breadth_m.Text = m_dtRowMst["cut_size2_breadth_m"].ToString();
            txtcut_size2_breadth_b.Text = m_dtRowMst["cut_size2_breadth_b"].ToString();
            if (m_dtRowMst["cut_size2_breadth_j"].ToString() == "True") rdocut_size2_breadth_j1.IsChecked = true;
            else rdocut_size2_breadth_j2.IsChecked = true;

            txtcut_size2_length_h.Text = m_dtRowMst["cut_size2_length_h"].ToString();
            txtcut_size2_length_m.Text = m_dtRowMst["cut_size2_length_m"].ToString();
            txtcut_size2_length_b.Text = m_dtRowMst["cut_size2_length_b"].ToString();
            if (m_dtRowMst["cut_size2_length_j"].ToString() == "True") rdocut_size2_length_j1.IsChecked = true;
            else rdocut_size2_length_j2.IsChecked = true;

            if (m_dtRowMst["cut_mold_change"].ToString() == "True") rdocut_mold_changej1.IsChecked = true;
            else rdocut_mold_changej2.IsChecked = true;
        }
        /// <summary>
        /// Uses the same scheme for the bend section, with four way checks in place of the
        /// mold-change check.
        /// </summary>
        private void RefreshMaster_Bend()
        {
            fbEmployee_Band.SetTextCode(m_dtRowMst["bend_code"], m_dtRowMst["bend_name"]);

            if (m_dtRowMst["bend_way_h"].ToString() == "True") rdobend_way_h1.IsChecked = true;
            else rdobend_way_h2.IsChecked = true;
            if (m_dtRowMst["bend_way_m"].ToString() == "True") rdobend_way_m1.IsChecked = true;
            else rdobend_way_m2.IsChecked = true;
            if (m_dtRowMst["bend_way_b"].ToString() == "True") rdobend_way_b1.IsChecked = true;
            else rdobend_way_b2.IsChecked = true;
            if (m_dtRowMst["bend_way_j"].ToString() == "True") rdobend_way_j1.IsChecked = true;
            else rdobend_way_j2.IsChecked = true;

            if (m_dtRowMst["bend_look_h"].ToString() == "True") rdobend_look_h1.IsChecked = true;
            else rdobend_look_h2.IsChecked = true;
            if (m_dtRowMst["bend_look_m"].ToString() == "True") rdobend_look_m1.IsChecked = true;
            else rdobend_look_m2.IsChecked = true;
            if (m_dtRowMst["bend_look_b"].ToString() == "True") rdobend_look_b1.IsChecked = true;
            else rdobend_look_b2.IsChecked = true;
            if (m_dtRowMst["bend_look_j"].ToString() == "True") rdobend_look_j1.IsChecked = true;
            else rdobend_look_j2.IsChecked = true;

            txtbend_size1_breadth_h.Text = m_dtRowMst["bend_size1_breadth_h"].ToString();
            txtbend_size1_breadth_m.Text = m_dtRowMst["bend_size1_breadth_m"].ToString();
            txtbend_size1_breadth_b.Text = m_dtRowMst["bend_size1_breadth_b"].ToString();
            if (m_dtRowMst["bend_size1_breadth_j"].ToString() == "True") rdobend_size1_breadth_j1.IsChecked = true;
            else rdobend_size1_breadth_j2.IsChecked = true;

            txtbend_size1_length_h.Text = m_dtRowMst["bend_size1_length_h"].ToString();
            txtbend_size1_length_m.Text = m_dtRowMst["bend_size1_length_m"].ToString();
            txtbend_size1_length_b.Text = m_dtRowMst["bend_size1_length_b"].ToString();
            if (m_dtRowMst["bend_size1_length_j"].ToString() == "True") rdobend_size1_length_j1.IsChecked = true;
            else rdobend_size1_length_j2.IsChecked = true;

            txtbend_size2_breadth_h.Text = m_dtRowMst["bend_size2_breadth_h"].ToString();
            txtbend_size2_breadth_m.Text = m_dtRowMst["bend_size2_breadth_m"].ToString();
            txtbend_size2_breadth_b.Text = m_dtRowMst["bend_size2_breadth_b"].ToString();
            if (m_dtRowMst["bend_size2_breadth_j"].ToString() == "True") rdobend_size2_breadth_j1.IsChecked = true;
            else rdobend_size2_breadth_j2.IsChecked = true;

            txtbend_size2_length_h.Text = m_dtRowMst["bend_size2_length_h"].ToString();
            txtbend_size2_length_m.Text = m_dtRowMst["bend_size2_length_m"].ToString();
            txtbend_size2_length_b.Text = m_dtRowMst["bend_size2_length_b"].ToString();
            if (m_dtRowMst["bend_size2_length_j"].ToString() == "True") rdobend_size2_length_j1.IsChecked = true;
            else rdobend_size2_length_j2.IsChecked = true;
        }
        /// <summary>
        /// Uses the same scheme for the assembly section: welding, mineral, three sizes and line,
        /// each with its own check.
        /// </summary>
        private void RefreshMaster_Assem()
        {
            fbEmployee_Assem.SetTextCode(m_dtRowMst["assem_code"], m_dtRowMst["assem_name"]);

            if (m_dtRowMst["assem_welding"].ToString() == "True") rdoassem_welding1.IsChecked = true;
            else rdoassem_welding2.IsChecked = true;
            if (m_dtRowMst["assem_welding_j"].ToString() == "True") rdoassem_welding_j1.IsChecked = true;
            else rdoassem_welding_j2.IsChecked = true;

            if (m_dtRowMst["assem_mineral"].ToString() == "True") rdoassem_mineral1.IsChecked = true;
            else rdoassem_mineral2.IsChecked = true;
            if (m_dtRowMst["assem_mineral_j"].ToString() == "True") rdoassem_mineral_j1.IsChecked = true;
            else rdoassem_mineral_j2.IsChecked = true;

            txtassem_size_w.Text = m_dtRowMst["assem_size_w"].ToString();
            txtassem_size_a.Text = m_dtRowMst["assem_size_a"].ToString();
            txtassem_size_l.Text = m_dtRowMst["assem_size_l"].ToString();
            if (m_dtRowMst["assem_size_j"].ToString() == "True") rdoassem_size_j1.IsChecked = true;
            else rdoassem_size_j2.IsChecked = true;

            txtassem_line.Text = m_dtRowMst["assem_line"].ToString();
            if (m_dtRowMst["assem_line_j"].ToString() == "True") rdoassem_line_j1.IsChecked = true;
            else rdoassem_line_j2.IsChecked = true;

        }

        /// <summary>
        /// Does nothing while RefreshMaster sets the date. Without a stored record the whole form
        /// is inserted; otherwise indate is written only when ChangedAssign reports a different
        /// value.
        /// </summary>
        private void dtpIndate_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            if (m_isRefreshMaster == true) return;

            if (MasterIndex == -1)
                InsertMaster();
            else
            {
                if (TableBase.ChangedAssign(m_dtRowMst, "indate", dtpIndate.DateTime) == false) return;
                UpdateMaster("indate");
            }
        }

        /// <summary>
        /// Leaving the text box writes it through UpdateMasterCommonTextBox, which skips unmodified
        /// boxes.
        /// </summary>
        private void txtIncondition_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            UpdateMasterCommonTextBox(txtIncondition, "incondition");
        }

        private void txtRemarks_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            UpdateMasterCommonTextBox(txtRemarks, "remarks");
        }

        /// <summary>
        /// Click is raised by a user click, not by RefreshMaster setting IsChecked, so no refresh
        /// check is needed. Without a stored record the whole form is inserted. Otherwise the first
        /// button writes 1 and the second writes 0, and an unchanged value returns without a
        /// database call.
        /// </summary>
        private void rdoScan_Click(object sender, RoutedEventArgs e)
        {
            if (MasterIndex == -1)
                InsertMaster();
            else
            {
                if (rdoScan_Y.IsChecked == true)
                {
                    if (TableBase.ChangedAssign(m_dtRowMst, "scanresults", 1) == false) return;
                }
                else
                {
                    if (TableBase.ChangedAssign(m_dtRowMst, "scanresults", 0) == false) return;
                }
                UpdateMaster("scanresults");
            }
        }

        //cut
        private void fbEmployee_Cut_AfterFind(object sender, bool succ)
        {
            // A failed search or an empty code writes nothing, so clearing the worker box keeps
            // the stored worker.
            if (!succ || fbEmployee_Cut.Code == string.Empty) return;
            // A find raised while RefreshMaster fills the box is not written back.
            if (m_isRefreshMaster == false)
            {
                if (MasterIndex == -1)
                    InsertMaster();
                else
                {
                    if (TableBase.ChangedAssign(m_dtRowMst, "cut_code", fbEmployee_Cut.GetCodeToInt()) == false) return;
                    UpdateMaster("cut_code");
                }
            }
        }
        /// <summary>
        /// The cut look checks follow the rdoScan_Click pattern; each handler writes one column.
        /// </summary>
        private void rdoLookH_Click(object sender, RoutedEventArgs e)
        {
            if (MasterIndex == -1)
                InsertMaster();
            else
            {
                if (rdocut_look_h1.IsChecked == true)
                {
                    if (TableBase.ChangedAssign(m_dtRowMst, "cut_look_h", 1) == false) return;
                }
                else
                {
                    if (TableBase.ChangedAssign(m_dtRowMst, "cut_look_h", 0) == false) return;
                }
                UpdateMaster("cut_look_h");
            }
        }
        private void rdoLookM_Click(object sender, RoutedEventArgs e)
        {
            if (MasterIndex == -1)
                InsertMaster();
            else
            {
                if (rdocut_look_m1.IsChecked == true)
                {
                    if (TableBase.ChangedAssign(m_dtRowMst, "cut_look_m", 1) == false) return;
                }
                else
                {
                    if (TableBase.ChangedAssign(m_dtRowMst, "cut_look_m", 0) == false) return;
                }
                UpdateMaster("cut_look_m");
            }
        }

        private void rdoLookB_Click(object sender, RoutedEventArgs e)
        {
            if (MasterIndex == -1)
                InsertMaster();
            else
            {
                if (rdocut_look_b1.IsChecked == true)
                {
                    if (TableBase.ChangedAssign(m_dtRowMst, "cut_look_b", 1) == false) return;
                }
                else
                {
                    if (TableBase.ChangedAssign(m_dtRowMst, "cut_look_b", 0) == false) return;
                }
                UpdateMaster("cut_look_b");
            }
        }

        private void rdoLookJ_Click(object sender, RoutedEventArgs e)
        {
            if (MasterIndex == -1)
                InsertMaster();
            else
            {
                if (rdocut_look_j1.IsChecked == true)
                {
                    if (TableBase.ChangedAssign(m_dtRowMst, "cut_look_j", 1) == false) return;
                }
                else
                {
                    if (TableBase.ChangedAssign(m_dtRowMst, "cut_look_j", 0) == false) return;
                }
                UpdateMaster("cut_look_j");
            }
        }



        /// <summary>
        /// Each cut size box writes the column of the same name through UpdateMasterCommonTextBox.
        /// </summary>
        private void txtcut_size1_breadth_h_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            UpdateMasterCommonTextBox(txtcut_size1_breadth_h, "cut_size1_breadth_h");
        }

        private void txtcut_size1_breadth_m_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            UpdateMasterCommonTextBox(txtcut_size1_breadth_m, "cut_size1_breadth_m");
        }

        private void txtcut_size1_breadth_b_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            UpdateMasterCommonTextBox(txtcut_size1_breadth_b, "cut_size1_breadth_b");
        }
        /// <summary>
        /// The check buttons of a size write its _j column with the same 1/0 pattern.
        /// </summary>
        private void rdoCut_size1_breadth_Click(object sender, RoutedEventArgs e)
        {
            if (MasterIndex == -1)
                InsertMaster();
            else
            {
                if (rdocut_size1_breadth_j1.IsChecked == true)
                {
                    if (TableBase.ChangedAssign(m_dtRowMst, "cut_size1_breadth_j", 1) == false) return;
                }
                else
                {
                    if (TableBase.ChangedAssign(m_dtRowMst, "cut_size1_breadth_j", 0) == false) return;
                }
                UpdateMaster("cut_size1_breadth_j");
            }
        }

        private void txtcut_size1_length_h_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            UpdateMasterCommonTextBox(txtcut_size1_length_h, "cut_size1_length_h");
        }

        private void txtcut_size1_length_m_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            UpdateMasterCommonTextBox(txtcut_size1_length_m, "cut_size1_length_m");
        }

        private void txtcut_size1_length_b_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            UpdateMasterCommonTextBox(txtcut_size1_length_b, "cut_size1_length_b");
        }
        private void rdoCut_size1_length_Click(object sender, RoutedEventArgs e)
        {
            if (MasterIndex == -1)
                InsertMaster();
            else
            {
                if (rdocut_size1_length_j1.IsChecked == true)
                {
                    if (TableBase.ChangedAssign(m_dtRowMst, "cut_size1_length_j", 1) == false) return;
                }
                else
                {
                    if (TableBase.ChangedAssign(m_dtRowMst, "cut_size1_length_j", 0) == false) return;
                }
                UpdateMaster("cut_size1_length_j");
            }
        }

        private void txtcut_size2_breadth_h_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            UpdateMasterCommonTextBox(txtcut_size2_breadth_h, "cut_size2_breadth_h");
        }

        private void txtcut_size2_breadth_m_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            UpdateMasterCommonTextBox(txtcut_size2_breadth_m, "cut_size2_breadth_m");
        }

        private void txtcut_size2_breadth_b_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            UpdateMasterCommonTextBox(txtcut_size2_breadth_b, "cut_size2_breadth_b");
        }
        private void rdoCut_size2_breadth_Click(object sender, RoutedEventArgs e)
        {
            if (MasterIndex == -1)
                InsertMaster();
            else
            {
                if (rdocut_size2_breadth_j1.IsChecked == true)
                {
                    if (TableBase.ChangedAssign(m_dtRowMst, "cut_size2_breadth_j", 1) == false) return;
                }
                else
                {
                    if (TableBase.ChangedAssign(m_dtRowMst, "cut_size2_breadth_j", 0) == false) return;
                }
                UpdateMaster("cut_size2_breadth_j");
            }
        }
        private void txtcut_size2_length_h_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            UpdateMasterCommonTextBox(txtcut_size2_length_h, "cut_size2_length_h");
        }

        private void txtcut_size2_length_m_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            UpdateMasterCommonTextBox(txtcut_size2_length_m, "cut_size2_length_m");
        }

        private void txtcut_size2_length_b_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            UpdateMasterCommonTextBox(txtcut_size2_length_b, "cut_size2_length_b");
        }
        private void rdoCut_size2_length_Click(object sender, RoutedEventArgs e)
        {
            if (MasterIndex == -1)
                InsertMaster();
            else
            {
                if (rdocut_size2_length_j1.IsChecked == true)
                {
                    if (TableBase.ChangedAssign(m_dtRowMst, "cut_size2_length_j", 1) == false) return;
                }
                else
                {
                    if (TableBase.ChangedAssign(m_dtRowMst, "cut_size2_length_j", 0) == false) return;
                }
                UpdateMaster("cut_size2_length_j");
            }
        }

        /// <summary>
        /// Writes cut_mold_change as 1 or 0, or inserts the form when no record is stored yet.
        /// </summary>
        private void rdoCut_mold_change_Click(object sender, RoutedEventArgs e)
        {
            if (MasterIndex == -1)
                InsertMaster();
            else
            {
                if (rdocut_mold_changej1.IsChecked == true)
                {
                    if (TableBase.ChangedAssign(m_dtRowMst, "cut_mold_change", 1) == false) return;
                }
                else
                {
                    if (TableBase.ChangedAssign(m_dtRowMst, "cut_mold_change", 0) == false) return;
                }
                UpdateMaster("cut_mold_change");
            }
        }

        //band(절곡)

        private void fbEmployee_Band_AfterFind(object sender, bool succ)
        {
            // Works like the cut worker handler but writes bend_code.
            if (!succ || fbEmployee_Band.Code == string.Empty) return;
            if (m_isRefreshMaster == false)
            {
                if (MasterIndex == -1)
                    InsertMaster();
                else
                {
                    if (TableBase.ChangedAssign(m_dtRowMst, "bend_code", fbEmployee_Band.GetCodeToInt()) == false) return;
                    UpdateMaster("bend_code");
                }
            }
        }

        /// <summary>
        /// The bend way checks write one column each with the 1/0 pattern.
        /// </summary>
        private void rdobend_way_h_Click(object sender, RoutedEventArgs e)
        {
            if (MasterIndex == -1)
                InsertMaster();
            else
            {
                if (rdobend_way_h1.IsChecked == true)
                {
                    if (TableBase.ChangedAssign(m_dtRowMst, "bend_way_h", 1) == false) return;
                }
                else
                {
                    if (TableBase.ChangedAssign(m_dtRowMst, "bend_way_h", 0) == false) return;
                }
                UpdateMaster("bend_way_h");
            }
        }
        private void rdobend_way_m_Click(object sender, RoutedEventArgs e)
        {
            if (MasterIndex == -1)
                InsertMaster();
            else
            {
                if (rdobend_way_m1.IsChecked == true)
                {
                    if (TableBase.ChangedAssign(m_dtRowMst, "bend_way_m", 1) == false) return;
                }
                else
                {
                    if (TableBase.ChangedAssign(m_dtRowMst, "bend_way_m", 0) == false) return;
                }
                UpdateMaster("bend_way_m");
            }
        }

        private void rdobend_way_b_Click(object sender, RoutedEventArgs e)
        {
            if (MasterIndex == -1)
                InsertMaster();
            else
            {
                if (rdobend_way_b1.IsChecked == true)
                {
                    if (TableBase.ChangedAssign(m_dtRowMst, "bend_way_b", 1) == false) return;
                }
                else
                {
                    if (TableBase.ChangedAssign(m_dtRowMst, "bend_way_b", 0) == false) return;
                }
                UpdateMaster("bend_way_b");
            }
        }

        private void rdobend_way_j_Click(object sender, RoutedEventArgs e)
        {
            if (MasterIndex == -1)
                InsertMaster();
            else
            {
                if (rdobend_way_j1.IsChecked == true)
                {
                    if (TableBase.ChangedAssign(m_dtRowMst, "bend_way_j", 1) == false) return;
                }
                else
                {
                    if (TableBase.ChangedAssign(m_dtRowMst, "bend_way_j", 0) == false) return;
                }
                UpdateMaster("bend_way_j");
            }
        }

        private void rdobend_look_h_Click(object sender, RoutedEventArgs e)
        {
            if (MasterIndex == -1)
                InsertMaster();
            else
            {
                if (rdobend_look_h1.IsChecked == true)
                {
                    if (TableBase.ChangedAssign(m_dtRowMst, "bend_look_h", 1) == false) return;
                }
                else
                {
                    if (TableBase.ChangedAssign(m_dtRowMst, "bend_look_h", 0) == false) return;
                }
                UpdateMaster("bend_look_h");
            }
        }
        private void rdobend_look_m_Click(object sender, RoutedEventArgs e)
        {
            if (MasterIndex == -1)
                InsertMaster();
            else
            {
                if (rdobend_look_m1.IsChecked == true)
                {
                    if (TableBase.ChangedAssign(m_dtRowMst, "bend_look_m", 1) == false) return;
                }
                else
                {
                    if (TableBase.ChangedAssign(m_dtRowMst, "bend_look_m", 0) == false) return;
                }
                UpdateMaster("bend_look_m");
            }
        }

        private void rdobend_look_b_Click(object sender, RoutedEventArgs e)
        {
            if (MasterIndex == -1)
                InsertMaster();
            else
            {
                if (rdobend_look_b1.IsChecked == true)
                {
                    if (TableBase.ChangedAssign(m_dtRowMst, "bend_look_b", 1) == false) return;
                }
                else
                {
                    if (TableBase.ChangedAssign(m_dtRowMst, "bend_look_b", 0) == false) return;
                }
                UpdateMaster("bend_look_b");
            }
        }

        private void rdobend_look_j_Click(object sender, RoutedEventArgs e)
        {
            if (MasterIndex == -1)
                InsertMaster();
            else
            {
                if (rdobend_look_j1.IsChecked == true)
                {
                    if (TableBase.ChangedAssign(m_dtRowMst, "bend_look_j", 1) == false) return;
                }
                else
                {
                    if (TableBase.ChangedAssign(m_dtRowMst, "bend_look_j", 0) == false) return;
                }
                UpdateMaster("bend_look_j");
            }
        }




        /// <summary>
        /// The bend size boxes map to their columns the same way as the cut size boxes.
        /// </summary>
        private void txtbend_size1_breadth_h_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            UpdateMasterCommonTextBox(txtbend_size1_breadth_h, "bend_size1_breadth_h");
        }

        private void txtbend_size1_breadth_m_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            UpdateMasterCommonTextBox(txtbend_size1_breadth_m, "bend_size1_breadth_m");
        }

        private void txtbend_size1_breadth_b_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            UpdateMasterCommonTextBox(txtbend_size1_breadth_b, "bend_size1_breadth_b");
        }
        private void rdobend_size1_breadth_Click(object sender, RoutedEventArgs e)
        {
            if (MasterIndex == -1)
                InsertMaster();
            else
            {
                if (rdobend_size1_breadth_j1.IsChecked == true)
                {
                    if (TableBase.ChangedAssign(m_dtRowMst, "bend_size1_breadth_j", 1) == false) return;
                }
                else
                {
                    if (TableBase.ChangedAssign(m_dtRowMst, "bend_size1_breadth_j", 0) == false) return;
                }
                UpdateMaster("bend_size1_breadth_j");
            }
        }

        private void txtbend_size1_length_h_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            UpdateMasterCommonTextBox(txtbend_size1_length_h, "bend_size1_length_h");
        }

        private void txtcbend_size1_length_m_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            UpdateMasterCommonTextBox(txtbend_size1_length_m, "bend_size1_length_m");
        }

        private void txtbend_size1_length_b_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            UpdateMasterCommonTextBox(txtbend_size1_length_b, "bend_size1_length_b");
        }
        private void rdobend_size1_length_Click(object sender, RoutedEventArgs e)
        {
            if (MasterIndex == -1)
                InsertMaster();
            else
            {
                if (rdobend_size1_length_j1.IsChecked == true)
                {
                    if (TableBase.ChangedAssign(m_dtRowMst, "bend_size1_length_j", 1) == false) return;
                }
                else
                {
                    if (TableBase.ChangedAssign(m_dtRowMst, "bend_size1_length_j", 0) == false) return;
                }
                UpdateMaster("bend_size1_length_j");
            }
        }


        private void txtbend_size2_breadth_h_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            UpdateMasterCommonTextBox(txtbend_size2_breadth_h, "bend_size2_breadth_h");
        }

        private void txtbend_size2_breadth_m_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            UpdateMasterCommonTextBox(txtbend_size2_breadth_m, "bend_size2_breadth_m");
        }

        private void txtbend_size2_breadth_b_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            UpdateMasterCommonTextBox(txtbend_size2_breadth_b, "bend_size2_breadth_b");
        }
        private void rdobend_size2_breadth_Click(object sender, RoutedEventArgs e)
        {
            if (MasterIndex == -1)
                InsertMaster();
            else
            {
                if (rdobend_size2_breadth_j1.IsChecked == true)
                {
                    if (TableBase.ChangedAssign(m_dtRowMst, "bend_size2_breadth_j", 1) == false) return;
                }
                else
                {
                    if (TableBase.ChangedAssign(m_dtRowMst, "bend_size2_breadth_j", 0) == false) return;
                }
                UpdateMaster("bend_size2_breadth_j");
            }
        }

        private void txtbend_size2_length_h_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            UpdateMasterCommonTextBox(txtbend_size2_length_h, "bend_size2_length_h");
        }

        private void txtcbend_size2_length_m_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            UpdateMasterCommonTextBox(txtbend_size2_length_m, "bend_size2_length_m");
        }

        private void txtbend_size2_length_b_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            UpdateMasterCommonTextBox(txtbend_size2_length_b, "bend_size2_length_b");
        }
        private void rdobend_size2_length_Click(object sender, RoutedEventArgs e)
        {
            if (MasterIndex == -1)
                InsertMaster();
            else
            {
                if (rdobend_size2_length_j1.IsChecked == true)
                {
                    if (TableBase.ChangedAssign(m_dtRowMst, "bend_size2_length_j", 1) == false) return;
                }
                else
                {
                    if (TableBase.ChangedAssign(m_dtRowMst, "bend_size2_length_j", 0) == false) return;
                }
                UpdateMaster("bend_size2_length_j");
            }
        }

        //assem(조립)

        private void fbEmployee_Assem_AfterFind(object sender, bool succ)
        {
            // Works like the cut worker handler but writes assem_code.
            if (!succ || fbEmployee_Assem.Code == string.Empty) return;
            if (m_isRefreshMaster == false)
            {
                if (MasterIndex == -1)
                    InsertMaster();
                else
                {
                    if (TableBase.ChangedAssign(m_dtRowMst, "assem_code", fbEmployee_Assem.GetCodeToInt()) == false) return;
                    UpdateMaster("assem_code");
                }
            }
        }

        /// <summary>
        /// The assembly checks follow the 1/0 pattern, one column per button pair.
        /// </summary>
        private void rdoassem_welding_Click(object sender, RoutedEventArgs e)
        {
            if (MasterIndex == -1)
                InsertMaster();
            else
            {
                if (rdoassem_welding1.IsChecked == true)
                {
                    if (TableBase.ChangedAssign(m_dtRowMst, "assem_welding", 1) == false) return;
                }
                else
                {
                    if (TableBase.ChangedAssign(m_dtRowMst, "assem_welding", 0) == false) return;
                }
                UpdateMaster("assem_welding");
            }
        }
        private void rdoassem_welding_j_Click(object sender, RoutedEventArgs e)
        {
            if (MasterIndex == -1)
                InsertMaster();
            else
            {
                if (rdoassem_welding_j1.IsChecked == true)
                {
                    if (TableBase.ChangedAssign(m_dtRowMst, "assem_welding_j", 1) == false) return;
                }
                else
                {
                    if (TableBase.ChangedAssign(m_dtRowMst, "assem_welding_j", 0) == false) return;
                }
                UpdateMaster("assem_welding_j");
            }
        }

        private void rdoassem_mineral_Click(object sender, RoutedEventArgs e)
        {
            if (MasterIndex == -1)
                InsertMaster();
            else
            {
                if (rdoassem_mineral1.IsChecked == true)
                {
                    if (TableBase.ChangedAssign(m_dtRowMst, "assem_mineral", 1) == false) return;
                }
                else
                {
                    if (TableBase.ChangedAssign(m_dtRowMst, "assem_mineral", 0) == false) return;
                }
                UpdateMaster("assem_mineral");
            }
        }
        private void rdoassem_mineral_j_Click(object sender, RoutedEventArgs e)
        {
            if (MasterIndex == -1)
                InsertMaster();
            else
            {
                if (rdoassem_mineral_j1.IsChecked == true)
                {
                    if (TableBase.ChangedAssign(m_dtRowMst, "assem_mineral_j", 1) == false) return;
                }
                else
                {
                    if (TableBase.ChangedAssign(m_dtRowMst, "assem_mineral_j", 0) == false) return;
                }
                UpdateMaster("assem_mineral_j");
            }
        }

        /// <summary>
        /// assem_firepin and assem_firepin_j use the same 1/0 pattern.
        /// </summary>
        private void rdoassem_firepin_Click(object sender, RoutedEventArgs e)
        {
            if (MasterIndex == -1)
                InsertMaster();
            else
            {
                if (rdoassem_firepin1.IsChecked == true)
                {
                    if (TableBase.ChangedAssign(m_dtRowMst, "assem_firepin", 1) == false) return;
                }
                else
                {
                    if (TableBase.ChangedAssign(m_dtRowMst, "assem_firepin", 0) == false) return;
                }
                UpdateMaster("assem_firepin");
            }
        }
        private void rdoassem_firepin_j_Click(object sender, RoutedEventArgs e)
        {
            if (MasterIndex == -1)
                InsertMaster();
            else
            {
                if (rdoassem_firepin_j1.IsChecked == true)
                {
                    if (TableBase.ChangedAssign(m_dtRowMst, "assem_firepin_j", 1) == false) return;
                }
                else
                {
                    if (TableBase.ChangedAssign(m_dtRowMst, "assem_firepin_j", 0) == false) return;
                }
                UpdateMaster("assem_firepin_j");
            }
        }

        /// <summary>
        /// The assembly size and line boxes each write their own column.
        /// </summary>
        private void txtassem_size_w_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            UpdateMasterCommonTextBox(txtassem_size_w, "assem_size_w");
        }

        private void txtassem_size_a_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            UpdateMasterCommonTextBox(txtassem_size_a, "assem_size_a");
        }

        private void txtassem_size_l_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            UpdateMasterCommonTextBox(txtassem_size_l, "assem_size_l");
        }
        private void rdoassem_size_j_Click(object sender, RoutedEventArgs e)
        {
            if (MasterIndex == -1)
                InsertMaster();
            else
            {
                if (rdoassem_size_j1.IsChecked == true)
                {
                    if (TableBase.ChangedAssign(m_dtRowMst, "assem_size_j", 1) == false) return;
                }
                else
                {
                    if (TableBase.ChangedAssign(m_dtRowMst, "assem_size_j", 0) == false) return;
                }
                UpdateMaster("assem_size_j");
            }
        }

        private void txtassem_line_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            UpdateMasterCommonTextBox(txtassem_line, "assem_line");
        }
        private void rdoassem_line_j_Click(object sender, RoutedEventArgs e)
        {
            if (MasterIndex == -1)
                InsertMaster();
            else
            {
                if (rdoassem_line_j1.IsChecked == true)
                {
                    if (TableBase.ChangedAssign(m_dtRowMst, "assem_line_j", 1) == false) return;
                }
                else
                {
                    if (TableBase.ChangedAssign(m_dtRowMst, "assem_line_j", 0) == false) return;
                }
                UpdateMaster("assem_line_j");
            }
        }

        #endregion
        #region [ -------- Master Management -------- ]
        private bool UpdateMasterCommonTextBox(MjTextBox _txtBox, string _field)
        {
            // Writes one text box to one column. With a stored record and a modified box, the
            // value is assigned and saved; an unchanged value returns true without saving. Without
            // a stored record, a modified box inserts the whole form. An unmodified box, or a call
            // during RefreshMaster, does nothing, so tabbing through fields costs no database
            // call.
            if (MasterIndex != -1 && _txtBox.IsModified == true && m_isRefreshMaster == false)
            {
                bool succ = TableBase.ChangedAssign(m_dtRowMst, _field, _txtBox.Text);
                if (succ == false) return true;
                if (UpdateMaster(_field) == false)
                {
                    // On a failed save, the box gets the column's Original value back and
                    // RejectChanges undoes the assignment, so box and row agree again.
                    _txtBox.Text = m_dtRowMst[_field, DataRowVersion.Original].ToString();
                    m_dtRowMst.RejectChanges();
                    return false;
                }
                else
                    _txtBox.IsModified = false;
            }
            else if (MasterIndex == -1 && _txtBox.IsModified == true && m_isRefreshMaster == false)
                InsertMaster();
            return true;
        }

        /// <summary>
        /// Same logic as the text-box overload, for numeric boxes.
        /// </summary>
        private bool UpdateMasterCommonTextBox(MjNumericBox _txtBox, string _field)
        {
            if (MasterIndex != -1 && _txtBox.IsModified == true && m_isRefreshMaster == false)
            {
                bool succ = TableBase.ChangedAssign(m_dtRowMst, _field, _txtBox.Text);
                if (succ == false) return true;
                if (UpdateMaster(_field) == false)
                {
                    _txtBox.Text = m_dtRowMst[_field, DataRowVersion.Original].ToString();
                    m_dtRowMst.RejectChanges();
                    return false;
                }
                else
                    _txtBox.IsModified = false;
            }
            else if (MasterIndex == -1 && _txtBox.IsModified == true && m_isRefreshMaster == false)
                InsertMaster();
            return true;
        }

        /// <summary>
        /// Saves one changed column of the inspection row, setting data_updater to the login user
        /// first. Returns false on failure so the caller can roll back.
        /// </summary>
        private bool UpdateMaster(string _fieldName)
        {
            if (m_dtRowDet == null) return false;

            TableBase.ChangedAssign(m_dtRowMst, "data_updater", GVar.LoginUser.UserCode);
            // For data_updated the current time is assigned first, and an unchanged value returns
            // true without saving.
            if (_fieldName == "data_updated")
                if (TableBase.ChangedAssign(m_dtRowMst, "data_updated", DateTime.Now) == false) return true;
            // Only the named field is passed to UpdateRow.
            if (m_dbMst.UpdateRow(m_dtRowMst, _fieldName) == false) return false;

            return true;
        }

        /// <summary>
        /// Inserts the inspection record from the current controls. It is called from a change
        /// handler after the user has changed a control, so the new value goes in with all the
        /// others.
        /// </summary>
        private bool InsertMaster()
        {
            if (m_dtRowDet == null) return false;
            if (AssignMasterData() == false) return false;

            if (m_dbMst.InsertRow(m_dtRowMst) == false) return false;

            // MasterIndex takes the line's seq copied in NewMaster, so later edits update instead
            // of inserting again. A failed insert leaves it at -1, and the next edit tries again.
            MasterIndex = (int)m_dtRowMst["seq"];
            // Copies the inserted row back into the controls.
            RefreshMaster();

            return true;
        }

        /// <summary>
        /// Copies every section into the row and always returns true.
        /// </summary>
        private bool AssignMasterData()
        {
            AssignMasterData_Main();
            AssignMasterData_Cut();
            AssignMasterData_Bend();
            AssignMasterData_Assem();

            return true;
        }
        private void AssignMasterData_Main()
        {
            #region
            TableBase.ChangedAssign(m_dtRowMst, "indate", dtpIndate.DateTime);
            TableBase.ChangedAssign(m_dtRowMst, "incondition", txtIncondition.Text);
            TableBase.ChangedAssign(m_dtRowMst, "remarks", txtRemarks.Text);

            // Writes 1 for the first button and 0 for the second, as the click handlers do.
            if (rdoScan_Y.IsChecked == true) TableBase.ChangedAssign(m_dtRowMst, "scanresults", 1);
            else TableBase.ChangedAssign(m_dtRowMst, "scanresults", 0);

            // Clearing IsModified keeps the LostKeyboardFocus that follows from saving these boxes
            // again.
            txtIncondition.IsModified = false; txtRemarks.IsModified = false;
            #endregion
        }

        private void AssignMasterData_Cut()
        {
            #region
            // GetCodeToInt turns the worker box's code into the stored integer.
            TableBase.ChangedAssign(m_dtRowMst, "cut_code", fbEmployee_Cut.GetCodeToInt());

            if (rdocut_look_h1.IsChecked == true) TableBase.ChangedAssign(m_dtRowMst, "cut_look_h", 1);
            else TableBase.ChangedAssign(m_dtRowMst, "cut_look_h", 0);
            if (rdocut_look_m1.IsChecked == true) TableBase.ChangedAssign(m_dtRowMst, "cut_look_m", 1);
            else TableBase.ChangedAssign(m_dtRowMst, "cut_look_m", 0);
            if (rdocut_look_b1.IsChecked == true) TableBase.ChangedAssign(m_dtRowMst, "cut_look_b", 1);
            else TableBase.ChangedAssign(m_dtRowMst, "cut_look_b", 0);
            if (rdocut_look_j1.IsChecked == true) TableBase.ChangedAssign(m_dtRowMst, "cut_look_j", 1);
            else TableBase.ChangedAssign(m_dtRowMst, "cut_look_j", 0);

            // Size text is assigned as typed. These boxes keep IsModified set, so leaving one
            // later calls ChangedAssign, which finds no change and skips the save.
            TableBase.ChangedAssign(m_dtRowMst, "cut_size1_breadth_h", txtcut_size1_breadth_h.Text);
            TableBase.ChangedAssign(m_dtRowMst, "cut_size1_breadth_m", txtcut_size1_breadth_m.Text);
            TableBase.ChangedAssign(m_dtRowMst, "cut_size1_breadth_b", txtcut_size1_breadth_b.Text);
            if (rdocut_size1_breadth_j1.IsChecked == true) TableBase.ChangedAssign(m_dtRowMst, "cut_size1_breadth_j", 1);
            else TableBase.ChangedAssign(m_dtRowMst, "cut_size1_breadth_j", 0);

            TableBase.ChangedAssign(m_dtRowMst, "cut_size1_length_h", txtcut_size1_length_h.Text);
            TableBase.ChangedAssign(m_dtRowMst, "cut_size1_length_m", txtcut_size1_length_m.Text);
            TableBase.ChangedAssign(m_dtRowMst, "cut_size1_length_b", txtcut_size1_length_b.Text);
            if (rdocut_size1_length_j1.IsChecked == true) TableBase.ChangedAssign(m_dtRowMst, "cut_size1_length_j", 1);
            else TableBase.ChangedAssign(m_dtRowMst, "cut_size1_length_j", 0);

            TableBase.ChangedAssign(m_dtRowMst, "cut_size2_breadth_h", txtcut_size2_breadth_h.Text);
            TableBase.ChangedAssign(m_dtRowMst, "cut_size2_breadth_m", txtcut_size2_breadth_m.Text);
            TableBase.ChangedAssign(m_dtRowMst, "cut_size2_breadth_b", txtcut_size2_breadth_b.Text);
            if (rdocut_size2_breadth_j1.IsChecked == true) TableBase.ChangedAssign(m_dtRowMst, "cut_size2_breadth_j", 1);
            else TableBase.ChangedAssign(m_dtRowMst, "cut_size2_breadth_j", 0);

            TableBase.ChangedAssign(m_dtRowMst, "cut_size2_length_h", txtcut_size2_length_h.Text);
            TableBase.ChangedAssign(m_dtRowMst, "cut_size2_length_m", txtcut_size2_length_m.Text);
            TableBase.ChangedAssign(m_dtRowMst, "cut_size2_length_b", txtcut_size2_length_b.Text);
            if (rdocut_size2_length_j1.IsChecked == true) TableBase.ChangedAssign(m_dtRowMst, "cut_size2_length_j", 1);
            else TableBase.ChangedAssign(m_dtRowMst, "cut_size2_length_j", 0);

            if (rdocut_mold_changej1.IsChecked == true) TableBase.ChangedAssign(m_dtRowMst, "cut_mold_change", 1);
            else TableBase.ChangedAssign(m_dtRowMst, "cut_mold_change", 0);

            #endregion
        }

        /// <summary>
        /// Fills the bend section with the same scheme as the cut section.
        /// </summary>
        private void AssignMasterData_Bend()
        {
            #region
            TableBase.ChangedAssign(m_dtRowMst, "bend_code", fbEmployee_Band.GetCodeToInt());

            if (rdobend_way_h1.IsChecked == true) TableBase.ChangedAssign(m_dtRowMst, "bend_way_h", 1);
            else TableBase.ChangedAssign(m_dtRowMst, "bend_way_h", 0);
            if (rdobend_way_m1.IsChecked == true) TableBase.ChangedAssign(m_dtRowMst, "bend_way_m", 1);
            else TableBase.ChangedAssign(m_dtRowMst, "bend_way_m", 0);
            if (rdobend_way_b1.IsChecked == true) TableBase.ChangedAssign(m_dtRowMst, "bend_way_b", 1);
            else TableBase.ChangedAssign(m_dtRowMst, "bend_way_b", 0);
            if (rdobend_way_j1.IsChecked == true) TableBase.ChangedAssign(m_dtRowMst, "bend_way_j", 1);
            else TableBase.ChangedAssign(m_dtRowMst, "bend_way_j", 0);

            if (rdobend_look_h1.IsChecked == true) TableBase.ChangedAssign(m_dtRowMst, "bend_look_h", 1);
            else TableBase.ChangedAssign(m_dtRowMst, "bend_look_h", 0);
            if (rdobend_look_m1.IsChecked == true) TableBase.ChangedAssign(m_dtRowMst, "bend_look_m", 1);
            else TableBase.ChangedAssign(m_dtRowMst, "bend_look_m", 0);
            if (rdobend_look_b1.IsChecked == true) TableBase.ChangedAssign(m_dtRowMst, "bend_look_b", 1);
            else TableBase.ChangedAssign(m_dtRowMst, "bend_look_b", 0);
            if (rdobend_look_j1.IsChecked == true) TableBase.ChangedAssign(m_dtRowMst, "bend_look_j", 1);
            else TableBase.ChangedAssign(m_dtRowMst, "bend_look_j", 0);

            TableBase.ChangedAssign(m_dtRowMst, "bend_size1_breadth_h", txtbend_size1_breadth_h.Text);
            TableBase.ChangedAssign(m_dtRowMst, "bend_size1_breadth_m", txtbend_size1_breadth_m.Text);
            TableBase.ChangedAssign(m_dtRowMst, "bend_size1_breadth_b", txtbend_size1_breadth_b.Text);
            if (rdobend_size1_breadth_j1.IsChecked == true) TableBase.ChangedAssign(m_dtRowMst, "bend_size1_breadth_j", 1);
            else TableBase.ChangedAssign(m_dtRowMst, "bend_size1_breadth_j", 0);

            TableBase.ChangedAssign(m_dtRowMst, "bend_size1_length_h", txtbend_size1_length_h.Text);
            TableBase.ChangedAssign(m_dtRowMst, "bend_size1_length_m", txtbend_size1_length_m.Text);
            TableBase.ChangedAssign(m_dtRowMst, "bend_size1_length_b", txtbend_size1_length_b.Text);
            if (rdobend_size1_length_j1.IsChecked == true) TableBase.ChangedAssign(m_dtRowMst, "bend_size1_length_j", 1);
            else TableBase.ChangedAssign(m_dtRowMst, "bend_size1_length_j", 0);

            TableBase.ChangedAssign(m_dtRowMst, "bend_size2_breadth_h", txtbend_size2_breadth_h.Text);
            TableBase.ChangedAssign(m_dtRowMst, "bend_size2_breadth_m", txtbend_size2_breadth_m.Text);
            TableBase.ChangedAssign(m_dtRowMst, "bend_size2_breadth_b", txtbend_size2_breadth_b.Text);
            if (rdobend_size2_breadth_j1.IsChecked == true) TableBase.ChangedAssign(m_dtRowMst, "bend_size2_breadth_j", 1);
            else TableBase.ChangedAssign(m_dtRowMst, "bend_size2_breadth_j", 0);

            TableBase.ChangedAssign(m_dtRowMst, "bend_size2_length_h", txtbend_size2_length_h.Text);
            TableBase.ChangedAssign(m_dtRowMst, "bend_size2_length_m", txtbend_size2_length_m.Text);
            TableBase.ChangedAssign(m_dtRowMst, "bend_size2_length_b", txtbend_size2_length_b.Text);
            if (rdobend_size2_length_j1.IsChecked == true) TableBase.ChangedAssign(m_dtRowMst, "bend_size2_length_j", 1);
            else TableBase.ChangedAssign(m_dtRowMst, "bend_size2_length_j", 0);

            #endregion
        }

        /// <summary>
        /// Fills the assembly section with the same scheme.
        /// </summary>
        private void AssignMasterData_Assem()
        {
            #region
            TableBase.ChangedAssign(m_dtRowMst, "assem_code", fbEmployee_Assem.GetCodeToInt());

            if (rdoassem_welding1.IsChecked == true) TableBase.ChangedAssign(m_dtRowMst, "assem_welding", 1);
            else TableBase.ChangedAssign(m_dtRowMst, "assem_welding", 0);
            if (rdoassem_welding_j1.IsChecked == true) TableBase.ChangedAssign(m_dtRowMst, "assem_welding_j", 1);
            else TableBase.ChangedAssign(m_dtRowMst, "assem_welding_j", 0);

            if (rdoassem_mineral1.IsChecked == true) TableBase.ChangedAssign(m_dtRowMst, "assem_mineral", 1);
            else TableBase.ChangedAssign(m_dtRowMst, "assem_mineral", 0);
            if (rdoassem_mineral_j1.IsChecked == true) TableBase.ChangedAssign(m_dtRowMst, "assem_mineral_j", 1);
            else TableBase.ChangedAssign(m_dtRowMst, "assem_mineral_j", 0);

            TableBase.ChangedAssign(m_dtRowMst, "assem_size_w", txtassem_size_w.Text);
            TableBase.ChangedAssign(m_dtRowMst, "assem_size_a", txtassem_size_a.Text);
            TableBase.ChangedAssign(m_dtRowMst, "assem_size_l", txtassem_size_l.Text);

            if (rdoassem_size_j1.IsChecked == true) TableBase.ChangedAssign(m_dtRowMst, "assem_size_j", 1);
            else TableBase.ChangedAssign(m_dtRowMst, "assem_size_j", 0);

            TableBase.ChangedAssign(m_dtRowMst, "assem_line", txtassem_line.Text);

            if (rdoassem_line_j1.IsChecked == true) TableBase.ChangedAssign(m_dtRowMst, "assem_line_j", 1);
            else TableBase.ChangedAssign(m_dtRowMst, "assem_line_j", 0);

            #endregion
        }

        #endregion
        #region
        /// <summary>
        /// Builds one report per selected line, each from the selected order row and that line, and
        /// appends their pages into one report shown in a modal preview. Three lines of two pages
        /// each give a six-page preview.
        /// </summary>
        private void PrintResultMain()
        {
            int iCnt = 0;
            // The selection count sizes both the progress dialog and the report array.
            double dSelectCnt = double.Parse(dataGrid2.SelectedItems.Count.ToString());
            XtraReport xrPrint = new XtraReport();
            XtraReport[] xrResult = new XtraReport[int.Parse((dSelectCnt).ToString())];

            ProgressDialog pd = new ProgressDialog();
            pd.Show(Application.Current.MainWindow, "중간검사성적서 자료생성중..", dSelectCnt);

            foreach (var item in dataGrid2.SelectedItems)
            {
                DataRow nRow = ((DataRowView)item).Row;

                xrResult[iCnt] = new MakeOrdBelnenorResultFrameReport((DataRow)((DataRowView)dataGrid1.SelectedItem).Row, nRow);
                // Each part is numbered continuously and laid out on A4 before CreateDocument
                // renders its pages.
                xrResult[iCnt].PrintingSystem.ContinuousPageNumbering = true;
                xrResult[iCnt].PaperKind = System.Drawing.Printing.PaperKind.A4;
                xrResult[iCnt].CreateDocument();
                xrPrint.Pages.AddRange(xrResult[iCnt].Pages);
                iCnt++;
                pd.Increase();
            }
            pd.Close();
            // The combined report is not renumbered.
            xrPrint.PrintingSystem.ContinuousPageNumbering = false;

            DocumentPreviewWindow previewWindow = new DocumentPreviewWindow();
            previewWindow.Owner = Window.GetWindow(this);
            // The preview hides the open, save, document map and send buttons.
            MjXtraReportPreviewModel model = new MjXtraReportPreviewModel(xrPrint, previewWindow);
            model.IsOpenButtonVisible = false;
            model.IsSaveButtonVisible = false;
            model.IsDocumentMapVisible = false;
            model.IsSendVisible = false;
            previewWindow.Model = model;
            previewWindow.WindowState = WindowState.Maximized;
            previewWindow.ShowDialog();
        }
        #endregion

        #region -------- (하단) 원재료 --------
        private void tab_Main_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Reloads the raw rows for the newly selected tab. The selection made during loading
            // removes nothing and is skipped.
            if (e.RemovedItems.Count == 0) return;
            RefreshSheet_Raw();
        }

        /// <summary>
        /// Maps the tab index to a make type and a label: tabs 0 to 3 give types 0 to 3, and any
        /// other index keeps type 0. With a line selected, the group header describes the line and
        /// the raw rows are reloaded; without one, the header shows a plain title.
        /// </summary>
        private void RefreshSheet_Raw()
        {
            int iPType = 0;
            string raw_Sub = string.Empty;
            string data = "절단";

            switch (tab_Main.SelectedIndex)
            {
                case 0: iPType = (int)0; data = "절단"; break;
                case 1: iPType = (int)1; data = "절곡"; break;
                case 2: iPType = (int)2; data = "조립"; break;
                case 3: iPType = (int)3; data = "열처리"; break;
            }
            if (m_dtRowDet == null)
            {

                grb_sub.Header = "원재료";
            }
            else
            {
                // Example header: pname "A", pnorm "100", qty 5 and unit "EA" give the label
                // followed by " [A(100) x 5 EA]". An empty name, norm or unit is left out, and the
                // " x qty" part is added unless the pnorm text is "0".
                raw_Sub = data + " [";
                if(m_dtRowDet["pname"].ToString() != string.Empty)
                {
                    raw_Sub = raw_Sub + m_dtRowDet["pname"].ToString();
                }
                if (m_dtRowDet["pnorm"].ToString() != string.Empty)
                {
                    raw_Sub = raw_Sub + "(" + m_dtRowDet["pnorm"].ToString() + ")";
                }
                if (m_dtRowDet["pnorm"].ToString() != "0")
                {
                    raw_Sub = raw_Sub + " x " + m_dtRowDet["qty"].ToString();
                }

                if (m_dtRowDet["unit"].ToString() != string.Empty)
                {
                    raw_Sub = raw_Sub + " " + m_dtRowDet["unit"].ToString();
                }

                raw_Sub = raw_Sub + "]";

                grb_sub.Header = raw_Sub;
                RefreshSheet_Raw_Det(iPType);
            }
        }

        /// <summary>
        /// Loads the raw rows of the current line for one make type, adds their lot summaries and
        /// appends the blank entry row.
        /// </summary>
        private void RefreshSheet_Raw_Det(int _iType)
        {
            string SQL = string.Empty;
            if (m_dtTableRaw != null)
            {
                // The old rows are cleared first, so the grid empties even when a return follows.
                m_dtTableRaw.Clear();
            }
            if (m_dtRowDet == null) return;
            // A line whose seq is 0 has no raw rows.
            if (GMod.ConvertToInt(m_dtRowDet["seq"].ToString()) == 0) return;

            #region SQL 문
                SQL = string.Empty;
                var sb = new System.Text.StringBuilder();
                sb.Clear();
                sb.Append("SELECT a.*");
                sb.Append(" , p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.box_bcode1, p.packqty, p.bowlpackqty");
                sb.Append(" , p.unit, s.name AS sname, p.name as pname, p.norm as pnorm, o.comp_name AS oname");
                // Inner joins drop raw rows whose product, storehouse or office is missing. Rows
                // come ordered by wseq.
                sb.AppendFormat(" FROM ((({0} AS a", RAW_TABLE_NAME);
                sb.Append(" INNER JOIN product_m AS p ON a.pcode = p.code)");
                sb.Append(" INNER JOIN storehouses AS s ON a.scode = s.code)");
                sb.Append(" INNER JOIN offices AS o ON a.ocode = o.code)");
                sb.AppendFormat(" WHERE a.midx = {0}", GMod.ConvertToInt(m_dtRowDet["midx"].ToString()));
                sb.AppendFormat(" AND a.seq = {0}", GMod.ConvertToInt(m_dtRowDet["seq"].ToString()));
                sb.AppendFormat(" AND a.make_type = {0}", _iType.ToString());
                sb.Append(" ORDER BY a.wseq");
                SQL = sb.ToString();
            #endregion

            if (m_dtTableRaw != null)
            {
                m_dtTableRaw.Dispose();
            }
            m_dtTableRaw = GVar.Db.GetDataTable(SQL, true);
            if (m_dtTableRaw == null) return;

            // wseq becomes the primary key, which DataRowDelete uses later to remove rows.
            GVar.Db.CreateTablePrimaryKey(m_dtTableRaw, new string[] { "wseq" });
            dataGrid3.ItemsSource = m_dtTableRaw;

            // When the query returns no lot_num column, one is added with the default text shown
            // for a row without lots.
            if (m_dtTableRaw.Columns.IndexOf("lot_num") == -1)
            {
                DataColumn dcTemp = new DataColumn("lot_num", typeof(string));
                dcTemp.DefaultValue = "등록/보기";
                m_dtTableRaw.Columns.Add(dcTemp);
            }

            if (m_dtTableRaw != null)
            {
                if (m_dtTableRaw.Rows.Count > 0) RefreshSheetLotTotal();
            }

            if (m_dtRowDet["seq"].ToString() != "0")
            {
                // The blank entry row goes last, and the cursor moves into its pname cell, ready
                // for the next product. DeleteDetail_Raw refuses to delete this last row.
                AddNewRow_Raw(_iType);
                tableView3.MoveLastRow();
                dataGrid3.CurrentColumn = dataGrid3.Columns["pname"];
                dataGrid3.SelectItem(dataGrid3.View.FocusedRowHandle);
            }
        }

        /// <summary>
        /// Builds the lot text of every loaded raw row with one query instead of one query per row.
        /// </summary>
        private void RefreshSheetLotTotal()
        {
            int j = 0;
            string SQL = string.Empty;
            string scMakeWseq = string.Empty;
            string scLotPos = string.Empty;
            string scLotNumReal = string.Empty;

            #region work_seq들을 가져와서 문자열에 합친 후 각각의 lot번호 쿼리

            // Collects the seq values of the rows into a comma list for the IN clause. All loaded
            // rows belong to one line, so the list holds that line's seq.
            foreach (DataRow dr in m_dtTableRaw.Rows)
            {
                if (scMakeWseq == "") scMakeWseq = dr["seq"].ToString();
                else if (scMakeWseq.Contains(dr["seq"].ToString()) == false) scMakeWseq = scMakeWseq + "," + dr["seq"].ToString();
            }

            // No rows means no query.
            if (scMakeWseq == "") return;
            SQL = "SELECT * FROM makeord_belnenor_lot AS a";
            SQL = SQL + " WHERE";
            SQL = SQL + " a.midx  = " + GMod.ConvertToInt(m_dtRowDet["midx"].ToString()).ToString();
            SQL = SQL + " AND a.seq in (" + scMakeWseq + ")";
            SQL = SQL + " ORDER BY a.midx, a.seq, a.wseq, a.lot_num, a.lot_num_real";

            DataTable dtLot = GVar.Db.GetDataTable(SQL, true);
            #endregion

            if (dtLot == null) return;
            if (dtLot.Rows.Count == 0) return;

            #region dtLot에서 lot번호들을 가져와서 필터후, LOT입력값안으로 가져온다.

            // Picks each raw row's lots by midx, seq and wseq, ordered by lot number.
            foreach (DataRow dr in m_dtTableRaw.Rows)
            {
                DataRow[] drLot = dtLot.Select(" midx = " + (int.Parse(dr["midx"].ToString())).ToString() + " AND seq = " + (int.Parse(dr["seq"].ToString())).ToString() + " AND wseq = " + (int.Parse(dr["wseq"].ToString())).ToString(), "lot_num, lot_num_real");

                scLotPos = string.Empty;
                if (drLot.Length == 0)
                {
                }
                else
                {
                    for (j = 0; j < drLot.Length; j++)
                    {
                        scLotNumReal = string.Empty;
                        // Each lot becomes its real number followed by its quantity: lots L1 of
                        // 1234.5 and L2 of 2 give "L1[1,234.5],L2[2]".
                        scLotNumReal = drLot[j]["lot_num_real"].ToString() + "[" + string.Format("{0:#,##0.####}", drLot[j]["qty"]) + "]";

                        if (scLotPos == "") scLotPos = scLotNumReal;
                        else scLotPos = scLotPos + "," + scLotNumReal;
                    }
                }
                if (scLotPos != "")
                {
                    // AcceptChanges keeps the lot text from looking like an unsaved edit. Rows
                    // without lots keep the default text.
                    dr["lot_num"] = scLotPos;
                    dr.AcceptChanges();
                }
            }
            #endregion
        }

        /// <summary>
        /// Appends or inserts a blank raw row for a line and returns it. The row takes the office
        /// from the office filter and that office's first storehouse. Quantity and price start at
        /// 0, and the row stays Added, which tableView3_CellValueChanged reads as not yet stored.
        /// </summary>
        private DataRow AddNewRow_Raw(int _iType, int _insertPos = -1, DataRow _nRow = null)
        {
            DataRow nRow = null;
            int iOcode = int.Parse(cmbOffice.SelectedValue.ToString());
            string scdName = GetOfficeName(iOcode);
            int iScode = 0;
            string scsName = string.Empty;
            iScode = StoreHousesTable.GetFirstData(GVar.Db, iOcode, out scsName);

            // The line comes from the argument, or, when that is null, from the focused row of
            // dataGrid2. Without a focused row, nothing is added and null is returned.
            if (_nRow == null)
            {
                int iRow = dataGrid2.View.FocusedRowHandle;
                if (iRow < 0) return null;
                nRow = ((DataRowView)dataGrid2.GetRow(iRow)).Row;
            }
            else
                nRow = _nRow;

            DataRow addRow = m_dbRaw.GetNewRow_Key3(m_dtTableRaw, _insertPos);
            addRow["midx"] = nRow["midx"];
            addRow["seq"] = nRow["seq"];
            addRow["unit"] = DBNull.Value;
            addRow["qty"] = 0;
            addRow["price"] = 0;
            addRow["ocode"] = iOcode;
            addRow["oname"] = scdName;
            addRow["scode"] = iScode;
            addRow["sname"] = scsName;
            addRow["lot_num"] = "등록/보기";
            addRow["make_type"] = _iType;
            addRow["data_creator"] = GVar.LoginUser.UserCode;
            addRow["data_updater"] = GVar.LoginUser.UserCode;

            if (m_dtTableRaw.Rows.Count <= 1)
            {
                addRow["ocode"] = iOcode;
                addRow["oname"] = scdName;
                addRow["scode"] = iScode;
                addRow["sname"] = scsName;
            }
            return addRow;
        }

        /// <summary>
        /// Reads one office's company name with a scalar query.
        /// </summary>
        private string GetOfficeName(int _iOcode)
        {
            string SQL = string.Empty;
            string scComp = string.Empty;
            SQL = "SELECT a.comp_name FROM offices AS a WHERE a.code = " + _iOcode.ToString();
            scComp = GVar.Db.ExecuteScalar(SQL);
            return scComp;
        }

        #region [ Util ]
        /// <summary>
        /// Acts only while moving with Enter. A move onto a non-editable column moves on to the
        /// next cell, which raises this event again, so several read-only columns in a row are
        /// skipped.
        /// </summary>
        private void dataGrid3_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            if (this.IsInitialized == false) return;
            if (Keyboard.IsKeyDown(Key.Return) == false && dataGrid3.IsEnterKeyPressed == false) return;
            if (IsTabStopColumn_Raw(e.NewColumn.FieldName) == false)
            {
                tableView3.MoveNextCell();
            }
        }

        /// <summary>
        /// A column counts as a stop when it exists and its AllowEditing is not False; Default and
        /// True both count.
        /// </summary>
        private bool IsTabStopColumn_Raw(string _fieldName)
        {
            bool retVal = true;

            if (dataGrid3.Columns[_fieldName] == null) return false;
            if ((DefaultBoolean)dataGrid3.Columns[_fieldName].GetValue(ColumnBase.AllowEditingProperty) == DefaultBoolean.False)
            {
                retVal = false;
            }
            return retVal;
        }
        #endregion

        #region [ LOT 번호 입력 ]

        private void ButtonEditSettings_LotButtonClick(object sender, RoutedEventArgs e)
        {
            // BeginInvoke runs LotButtonClick after the current click handling has returned.
            Dispatcher.BeginInvoke(new Action(LotButtonClick));
        }

        /// <summary>
        /// Opens the lot dialog for the focused raw row and refreshes the row's lot text on OK.
        /// </summary>
        private void LotButtonClick()
        {
            int iSelect = tableView3.FocusedRowHandle;
            DataRow nRow = ((DataRowView)dataGrid3.GetRow(iSelect)).Row;

            int iWorkSeq = 0;

            iWorkSeq = int.Parse(nRow["seq"].ToString());
            int iMWseq = 0;
            iMWseq = int.Parse(nRow["wseq"].ToString());

            // A wseq of 0 means the row is not stored yet, as with the blank entry row, so a
            // message asks for a product first.
            if (iMWseq == 0)
            {
                MessageBox.Show("상품을 먼저 입력하여 주십시오.", "확인");
                return;
            }

            LotNumBelnenorOutWindow dlg = new LotNumBelnenorOutWindow(int.Parse(nRow["midx"].ToString()), iWorkSeq, iMWseq);
            dlg.Owner = this.Owner;
            if (dlg.ShowDialog() == true)
            {
                RefreshSheetLotRow(nRow);
            }

            // When the lot column is a stop and the row has a product, moves on as if Enter had
            // been pressed.
            if (IsTabStopColumn_Raw("lot_num") == true)
            {
                if (dataGrid3.GetCellValue(dataGrid3.View.FocusedRowHandle, "pname").ToString() != "")
                {
                    dataGrid3.IsEnterKeyPressed = true;
                    tableView3.MoveNextCell();
                }
            }

        }

        /// <summary>
        /// Rebuilds the lot text of one raw row from its own lots.
        /// </summary>
        private void RefreshSheetLotRow(DataRow _nRow)
        {
            int j;
            string SQL = string.Empty;
            string scLotPos = string.Empty;
            string scLotNumReal = string.Empty;

            #region makeord_belnenor_lot 에서 하나의 내용을 가져온다.

            SQL = "SELECT * FROM makeord_belnenor_lot AS a";
            SQL = SQL + " WHERE";
            SQL = SQL + " a.midx = " + _nRow["midx"].ToString();
            SQL = SQL + " AND a.seq = " + _nRow["seq"].ToString();
            SQL = SQL + " AND a.wseq = " + _nRow["wseq"].ToString();
            SQL = SQL + " ORDER BY a.midx, a.seq, a.wseq, a.lot_num, a.lot_num_real";
            DataTable dtLot = GVar.Db.GetDataTable(SQL, true);
            #endregion

            // No table or no lots resets the text to the default, and the result is accepted so it
            // doesn't count as an edit.
            if (dtLot == null)
            {
                _nRow["lot_num"] = "등록/보기";
                _nRow.AcceptChanges();
                return;
            }
            if (dtLot.Rows.Count == 0)
            {
                _nRow["lot_num"] = "등록/보기";
                _nRow.AcceptChanges();
                return;
            }

            // Builds the same "number[qty]" list as RefreshSheetLotTotal.
            for (j = 0; j < dtLot.Rows.Count; j++)
            {
                scLotNumReal = string.Empty;
                scLotNumReal = dtLot.Rows[j]["lot_num_real"].ToString() + "[" + string.Format("{0:#,##0.####}", dtLot.Rows[j]["qty"]) + "]";

                if (scLotPos == "") scLotPos = scLotNumReal;
                else scLotPos = scLotPos + "," + scLotNumReal;
            }

            if (scLotPos != "")
            {
                _nRow["lot_num"] = scLotPos;
                _nRow.AcceptChanges();
                return;
            }
            else
            {
                _nRow["lot_num"] = "등록/보기";
                _nRow.AcceptChanges();
            }
        }

        private void ButtonEditSettings2_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            // Defers CellButtonClick2 until the click has been handled.
            Dispatcher.BeginInvoke(new Action(CellButtonClick2));
        }

        /// <summary>
        /// Empties the active editor and reopens it. An empty editor first gets 1, so the following
        /// assignment of an empty string is a real change.
        /// </summary>
        private void CellButtonClick2()
        {
            if (dataGrid3.View.ActiveEditor == null) return;
            if (Convert.ToString(dataGrid3.View.ActiveEditor.EditValue) == string.Empty)
            {
                dataGrid3.View.ActiveEditor.EditValue = 1;
            }
            dataGrid3.View.ActiveEditor.EditValue = string.Empty;
            dataGrid3.View.CloseEditor();
            dataGrid3.View.ShowEditor();
        }
        #endregion

        /// <summary>
        /// Handles Enter in an empty product, office or storehouse cell. The editor value goes to 1
        /// and back to empty, so the editor counts as edited and the column's validator, which
        /// opens the search window, runs for the empty text.
        /// </summary>
        private void tableView3_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return) return;
            if (dataGrid3.View.ActiveEditor == null) return;
            if (new string[] { "pname", "oname", "sname" }.Contains(dataGrid3.CurrentColumn.FieldName) == false) return;

            string scfirst = string.Empty;
            string second = string.Empty;
            if (dataGrid3.GetFocusedValue() != null) scfirst = dataGrid3.GetFocusedValue().ToString();
            if (dataGrid3.View.ActiveEditor != null && dataGrid3.View.ActiveEditor.EditValue != null) second = dataGrid3.View.ActiveEditor.EditValue.ToString();
            if (scfirst == string.Empty && second == string.Empty)
            {
                dataGrid3.View.ActiveEditor.EditValue = 1;
                dataGrid3.View.ActiveEditor.EditValue = string.Empty;
            }
        
        }

        /// <summary>
        /// Handles every committed cell edit in the raw grid. An Added row is the blank entry row:
        /// only a product name is accepted, and the row plus any further searched products are
        /// inserted. A stored row is saved field by field, and a failed save rolls it back.
        /// </summary>
        private void tableView3_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {

            if(e.OldValue == e.Value) return;
            if (m_isReadOnlyAuth == true)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04008);
                return;
            }

            // Converts the grid's row handle to the table index; sorting or grouping can make the
            // two differ.
            int index = dataGrid3.GetListIndexByRowHandle(e.RowHandle);
            DataRow nRow = m_dtTableRaw.Rows[index];

            if (nRow.RowState == System.Data.DataRowState.Added)
            {
                // Without input rights, or for any column other than pname, the old value is
                // written back and nothing is stored.
                if (GVar.Auth.CheckAuth(m_cfgForm.GetID(), AuthorityType.INPUT, false, true, true) == false)
                {
                    nRow[e.Column.FieldName] = e.OldValue;
                    return;
                }
                if (e.Column.FieldName != "pname")
                {
                    nRow[e.Column.FieldName] = e.OldValue;
                    return;
                }

                int iProdRow = 0;
                int iProdFindedRowCount = 0;

                // Inserts products one per pass. With three found products and the entry row last:
                // pass 1 stores product 1 and appends a row, the count goes to 1, and product 2
                // goes into that row. Pass 2 stores it and appends. Pass 3 stores product 3 and
                // appends, the count reaches 3, and the loop ends with one blank row left at the
                // end.
                while (true)
                {
                    // A failed insert ends the loop, and rows already stored stay.
                    if (m_dbRaw.InsertRow(nRow, m_dtRowMst, true) == false) break;

                    // The new row's lot text is read back after the insert.
                    RefreshSheetLotRow(nRow);

                    iProdRow++;

                    if (index == m_dtTableRaw.Rows.Count - 1)
                    {
                        AddNewRow_Raw(int.Parse(nRow["make_type"].ToString()));
                    }
                    else
                    {
                        // When the edited row isn't last, the next product gets a row right after
                        // it while products remain.
                        if (iProdFindedRowCount < m_prodFindedTable.Rows.Count - 1)
                        {
                            //  직전행 다음에 새 행을 추가 하는 기본모드를 수행.
                            AddNewRow_Raw(int.Parse(nRow["make_type"].ToString()), index + 1);
                        }
                    }

                    iProdFindedRowCount++;
                    if (iProdFindedRowCount >= m_prodFindedTable.Rows.Count) break;

                    // The next pass works on the last table row, filled with the next found
                    // product.
                    index = m_dtTableRaw.Rows.Count - 1;
                    nRow = m_dtTableRaw.Rows[index];

                    int iListIndex = dataGrid3.GetRowHandleByListIndex(index);

                    InputProduct_Raw(iListIndex, m_prodFindedTable.Rows[iProdFindedRowCount], false);   //  상품을 입력하고 품목코드와 가격을 가져옴.

                }
            }
            else
            {
                // Without edit rights the pending change is undone.
                if (GVar.Auth.CheckAuth(m_cfgForm.GetID(), AuthorityType.EDIT, false, true, true) == false)
                {
                    nRow.RejectChanges();
                    return;
                }

                // A new office resets the row's storehouse to that office's first storehouse;
                // Oname_Validate has already stored the office code.
                if (e.Column.FieldName == "oname")
                {
                    int iChangeXcode = 0;
                    string scName = string.Empty;
                    string stgLobico = "sname";
                    string stgCwhcode = "scode";

                    iChangeXcode = StoreHousesTable.GetFirstData(GVar.Db, int.Parse(dataGrid3.GetCellValue(e.RowHandle, "ocode").ToString()), out scName);
                    m_dtTableRaw.Rows[dataGrid3.GetListIndexByRowHandle(e.RowHandle)][stgCwhcode] = iChangeXcode;
                    m_dtTableRaw.Rows[dataGrid3.GetListIndexByRowHandle(e.RowHandle)][stgLobico] = scName;
                }


                // Remembers the quantity as it was before this edit.
                m_dOldQty_2 = 0;
                if (e.Column.Name == "qty")
                {
                    m_dOldQty_2 = double.Parse(e.OldValue.ToString());
                }
                else
                {
                    m_dOldQty_2 = (double)nRow["qty"];
                }

                // Ends an edit still held as a proposed version, so UpdateRow sees the new value.
                if (nRow.RowState == DataRowState.Unchanged && nRow.HasVersion(DataRowVersion.Proposed)) nRow.EndEdit();
                int iCcode = fbCustomer.GetCodeToInt();
                // A failed save returns the row to its last accepted values.
                if (UpdateDetail_Raw(nRow, e.Column.FieldName, index) == false) nRow.RejectChanges();
            }
        }

        /// <summary>
        /// Fills a raw row with one found product: name, norm, unit, code, and the product's buy
        /// price as the row price. A new row takes its quantity from the found row, while a stored
        /// row keeps its own. Always returns true.
        /// </summary>
        private bool InputProduct_Raw(int _listindex, DataRow _prodFindedRow, bool _isActiveEditor)
        {
            double prodUcost = 0;

            DataRow nRow = m_dtTableRaw.Rows[_listindex];
            double dCurrentQty_2 = (double)nRow["qty"];
            // A positive KeyField3 means the row already exists in the database. Its quantity is
            // kept, and only the product fields are replaced.
            bool bExistRawData = (int)nRow[m_dbRaw.KeyField3] > 0;

            int iOcode = (int)m_dtRowMast["ocode"];
            int iCcode = fbCustomer.GetCodeToInt();
            int iProdCode = (int)_prodFindedRow["code"];

            double dBaseQty;
            if (bExistRawData) dBaseQty = (double)nRow["qty"];
            else dBaseQty = Convert.ToDouble(_prodFindedRow["qty"]);

            // In the validator the name goes through the active editor, so committing the cell
            // writes pname and raises CellValueChanged. In the insert loop it is written to the
            // row directly.
            if (_isActiveEditor) dataGrid3.View.ActiveEditor.EditValue = _prodFindedRow["name"];
            else nRow["pname"] = _prodFindedRow["name"];

            nRow["pnorm"] = _prodFindedRow["norm"];
            nRow["unit"] = _prodFindedRow["unit"];
            nRow["pcode"] = _prodFindedRow["code"];

            prodUcost = (double)_prodFindedRow["buyprice"];
            nRow["price"] = prodUcost;
            if (!bExistRawData)
                nRow["qty"] = dBaseQty;


            return true;
        }

        /// <summary>
        /// Saves a stored raw row, passing the inspection row along, then refreshes the row's lot
        /// text when a field was named. Returns false on failure so the caller rejects the change.
        /// </summary>
        public bool UpdateDetail_Raw(DataRow _dtRow, string _fieldName, int _listindex)
        {
            if (m_isReadOnlyAuth == true)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04008);
                return false;
            }

            _dtRow["data_updater"] = GVar.LoginUser.UserCode;

            if (m_dbRaw.UpdateRow(_dtRow, m_dtRowMst) == false) return false;
            if (_fieldName != string.Empty) RefreshSheetLotRow(_dtRow);

            return true;
        }
        private void btnDel_Raw_Click(object sender, RoutedEventArgs e)
        {
            if (m_dtTableRaw == null) return;
            if (m_dtTableRaw.Rows.Count == 0) return;
            // Refuses the delete when the line already has a production record; the message gives
            // the midx and seq and points to the production screen.
            if (GMod.ConvertToInt(m_dtRowDet["make_midx_view"].ToString()) > 0)
            {
                MessageBox.Show(
                    $"이미 생산처리된 내역입니다. [생산관리]화면에서 생산내역을\n삭제 후 다시 시도하세요.\n\n일련번호: {m_dtRowDet["midx"]}\n지시순번: {m_dtRowDet["seq"]}"
                    , Properties.Resources.Str01055);
                return;
            }
            // Shows a success message only when at least one row was deleted.
            if (DeleteDetail_Raw(false) > 0)
                FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false);
        }

        /// <summary>
        /// Deletes the selected raw rows after asking and returns how many were deleted in the
        /// database.
        /// </summary>
        private int DeleteDetail_Raw(bool _isAllDelete)
        {
            if (GVar.Auth.CheckAuth(m_cfgForm.GetID(), AuthorityType.DEL, false, true, true) == false)
                return 0;

            // Deletes nothing when the order midx is -1, when there are no lines, or when the raw
            // table holds only the entry row.
            if (int.Parse(m_dtRowMast["midx"].ToString()) == -1) return 0;
            if (m_dtTable_Det.Rows.Count <= 0) return 0;
            if (m_dtTableRaw.Rows.Count <= 1) return 0;

            bool bAllKey = false;

            if (_isAllDelete == false)
            {
                // With nothing selected, the focused row is selected, and bAllKey records that
                // this code made the selection so it is undone on refusal or cancel.
                if (dataGrid3.SelectedItems.Count == 0) // PerformClick 으로 호출 시
                {
                    dataGrid3.SelectItem(tableView3.FocusedRowHandle);
                    bAllKey = true;
                }
            }
            else
            {
                dataGrid3.SelectAll();
                bAllKey = true;
            }

            int nLastRowHandle = dataGrid3.GetRowHandleByListIndex(m_dtTableRaw.Rows.Count - 1);

            // A single selection on the last row, the blank entry row, is refused. A single row
            // with a negative key has never been stored, so it is only removed from the table and
            // 0 is returned.
            if (dataGrid3.SelectedItems.Count == 1)
            {
                if (dataGrid3.GetSelectedRowHandles()[0] == nLastRowHandle)
                {
                    MsgBox.ShowInformation(Properties.Resources.MSG_DEL_LAST_ROW);
                    if (bAllKey == true) dataGrid3.UnselectAll();
                    return 0;
                }

                int nKey = (int)((DataRowView)dataGrid3.SelectedItems[0])[m_dbRaw.KeyField3];
                if (nKey < 0)
                {
                    GVar.Db.DataRowDelete(m_dtTableRaw, nKey);
                    return 0;
                }
            }

            // Drops the entry row from any larger selection, so it is kept.
            dataGrid3.UnselectItem(nLastRowHandle);

            string scCaption;
            string msg;

            if (_isAllDelete == false)
            {
                scCaption = Properties.Resources.Str02600;
                msg = string.Format(Properties.Resources.Str04025, Properties.Resources.MSG_DEL_YN, dataGrid3.SelectedItems.Count);
            }
            else
            {
                scCaption = Properties.Resources.Str00003;
                msg = string.Format("{0}", Properties.Resources.MSG_DEL_ALL_YN);
            }

            // Answering No undoes a selection made here and deletes nothing.
            if (MsgBox.ShowYesNo(msg, scCaption) == MessageBoxResult.No)
            {
                if (bAllKey == true) dataGrid3.UnselectAll();
                return 0;
            }

            // Keys are copied first because removing table rows changes SelectedItems.
            string[] keys = new string[dataGrid3.SelectedItems.Count];
            string[] keys2 = new string[dataGrid3.SelectedItems.Count];

            int i = 0;
            foreach (DataRowView rowv in dataGrid3.SelectedItems)
            {
                keys[i] = rowv[m_dbRaw.KeyField3].ToString();
                keys2[i] = rowv[m_dbRaw.KeyField2].ToString();
                i++;
            }

            int delCnt = 0;
            // Deletes one row at a time using the order midx. The first failure stops the loop and
            // returns the count so far: with three rows and a failure on the second, 1 is returned
            // and only the first row is gone.
            for (i = 0; i < keys.Length; i++)
            {
                if (m_dbRaw.DeleteRow(m_dtRowMast["midx"].ToString(), keys2[i], keys[i]) == false) return delCnt;

                delCnt++;

                GVar.Db.DataRowDelete(m_dtTableRaw, keys[i]);
            }

            return delCnt;
        }

        #region -------- 상품검색 --------

        /// <summary>
        /// Runs when a product name is committed in the raw grid. A PC config value chooses between
        /// the full and the short product search window. Both search sale products with the current
        /// customer, the order's office and the login user's storehouse, and can return several
        /// rows.
        /// </summary>
        private void GridColumn3_Pname_Validate(object sender, GridCellValidationEventArgs e)
        {
            DataRowView rowf = (DataRowView)e.Row;
            int index = dataGrid3.GetListIndexByRowHandle(e.RowHandle);
            int rowCount = m_dtTableRaw.Rows.Count;

            if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == false)
            {
                ProductFindWindow.Params p = new ProductFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                p.IsAllowProdAddNew = false;
                p.Ccode = fbCustomer.GetCodeToInt();
                p.BizMode = BizMode.SALE;
                p.IsShowSetData = false;
                p.Ocode = (int)m_dtRowMast["ocode"];
                p.Scode = GVar.LoginUser.StoreHouseCode;
                IFindBox frm = new ProductTable.DataFind();
                m_prodFindedTable = TableBase.ShowMuitiFindWindow(frm, p, Window.GetWindow(this));
            }
            else
            {
                ProductInformalFindWindow.Params p = new ProductInformalFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                p.IsAllowProdAddNew = false;
                p.Ccode = fbCustomer.GetCodeToInt();
                p.BizMode = BizMode.SALE;
                p.IsShowSetData = false;
                p.Ocode = (int)m_dtRowMast["ocode"];
                p.Scode = GVar.LoginUser.StoreHouseCode;
                IFindBox frm = new ProductTable.DataFind();
                m_prodFindedTable = TableBase.ShowMuitiFindWindow(frm, p, Window.GetWindow(this));
            }


            if (m_prodFindedTable != null && m_prodFindedTable.Rows.Count > 0)
            {
                // The first found product may not be the line's own product; if it is, a message
                // shows, the edit is cancelled, and the cursor stays in the cell when Enter was
                // used. The other found rows aren't compared.
                if (m_prodFindedTable.Rows[0]["code"].ToString() == m_dtRowDet["pcode"].ToString())
                {
                    MessageBox.Show(Properties.Resources.Str08234, Properties.Resources.Str01055);
                    dataGrid3.View.HideEditor();
                    if (dataGrid3.IsEnterKeyPressed) dataGrid3.StayCurrentCell(e);
                    return;
                }
                // Only the first product goes into this row; tableView3_CellValueChanged adds the
                // rest.
                InputProduct_Raw(index, m_prodFindedTable.Rows[0], true);
            }
            else
            {
                // An empty search result cancels the edit.
                dataGrid3.View.HideEditor();
                if (dataGrid3.IsEnterKeyPressed) dataGrid3.StayCurrentCell(e);
            }

        }

        /// <summary>
        /// Looks up an office for a raw row. The chosen code goes into ocode and the editor shows
        /// the company name, which then triggers the storehouse reset in
        /// tableView3_CellValueChanged. No choice cancels the edit.
        /// </summary>
        private void GridColumn3_Oname_Validate(object sender, GridCellValidationEventArgs e)
        {
            FindWindowParamsBase p = new OfficesFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            DataRow nOfficeRow = TableBase.ShowFindWindow(new OfficesTable.DataFind(), p, Window.GetWindow(this));
            if (nOfficeRow != null)
            {
                int index = dataGrid3.GetListIndexByRowHandle(e.RowHandle);
                m_dtTableRaw.Rows[index]["ocode"] = nOfficeRow["code"];
                (dataGrid3.View.ActiveEditor).EditValue = nOfficeRow["comp_name"];
            }
            else
            {
                dataGrid3.View.HideEditor();
                if (dataGrid3.IsEnterKeyPressed) dataGrid3.StayCurrentCell(e);
            }

        }

        /// <summary>
        /// Looks up a storehouse among those of the row's office. The code goes into scode and the
        /// editor shows the name.
        /// </summary>
        private void GridColumn3_Sname_Validate(object sender, GridCellValidationEventArgs e)
        {
            StoreHousesFindWindow.Params p = new StoreHousesFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            p.Ocode = (int)m_dtTableRaw.Rows[dataGrid3.GetListIndexByRowHandle(e.RowHandle)]["ocode"];

            DataRow nStorehouseRow = TableBase.ShowFindWindow(new StoreHousesTable.DataFind(), p, Window.GetWindow(this));
            if (nStorehouseRow != null)
            {
                int index = dataGrid3.GetListIndexByRowHandle(e.RowHandle);
                m_dtTableRaw.Rows[index]["scode"] = nStorehouseRow["code"];
                (dataGrid3.View.ActiveEditor).EditValue = nStorehouseRow["name"];
            }
            else
            {
                dataGrid3.View.HideEditor();
                if (dataGrid3.IsEnterKeyPressed) dataGrid3.StayCurrentCell(e);
            }
        }
        #endregion

        //주문처리
        private void btnMakeListOut_Click(object sender, RoutedEventArgs e)
        {
            // The count is reset before each run because MakeListValid adds to it.
            m_MakeListCnt = 0;
            if (MakeListValid() == false) return;
            MakeListOut();
        }
        /// <summary>
        /// Checks that lines are loaded and selected, then counts the selected lines whose
        /// make_midx_view is 0. With five selected and two already processed the count is 3; a
        /// count of 0 stops the run.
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
                foreach (var item in dataGrid2.SelectedItems)
                {
                    if (GMod.ConvertToInt(((DataRowView)item).Row["make_midx_view"].ToString()) == 0)
                    {
                        m_MakeListCnt++;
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
        /// Creates production records for the counted lines, skipping processed ones, with the
        /// count as the progress maximum.
        /// </summary>
        private void MakeListOut()
        {
            double dMakeMCnt = 0;

            ProgressDialog pd = new ProgressDialog();
            pd.Show(Owner, "생산처리중...", m_MakeListCnt);

            if (dataGrid2.SelectedItems.Count > 0)
            {
                foreach (var item in dataGrid2.SelectedItems)
                {
                    DataRow nRow = ((DataRowView)item).Row;

                    if (GMod.ConvertToInt(nRow["make_midx_view"].ToString()) == 0)
                    {
                        if (MakeListOutDet(nRow) == true)
                        {
                            dMakeMCnt++;
                        }
                        pd.Increase();
                    }
                }
            }

            pd.Close();
            // All successes give a floating message; any failure gives a message box, e.g. for 3
            // targets with 2 successes.
            if (m_MakeListCnt == dMakeMCnt)
            {
                FloatMsg.Show("※ 처리대상 " + m_MakeListCnt.ToString() + "건 중 " + dMakeMCnt.ToString() + "건 성공", this, false);
            }
            else
            {
                MessageBox.Show("※ 처리대상 " + m_MakeListCnt.ToString() + "건 중 " + dMakeMCnt.ToString() + "건 성공", "확인");
            }
        }

        /// <summary>
        /// Turns one order line into a production record: a master row for the line's product and
        /// quantity, a unit price from the raw costs, a link back from the order line, and one
        /// detail row per stored raw row. Returns true once the master row is inserted.
        /// </summary>
        private bool MakeListOutDet(DataRow _nRow)
        {
            bool blnResult = false;
            string SQL = string.Empty;

            // 박스,봉포장,개수 계산해서 넣기
            int iPackQty = 0;
            int iBowlQty = 0;
            double dQty = 0;
            double dQ_Box = 0;
            double dQ_Bowl = 0;
            double dQ_Ea = 0;
            iPackQty = GMod.ConvertToInt(_nRow["packqty"].ToString());
            iBowlQty = GMod.ConvertToInt(_nRow["bowlpackqty"].ToString());
            dQty = GMod.ConvertToDouble(_nRow["qty"].ToString());
            // Splits the quantity into box, bowl and single counts from the product's pack sizes.
            GMod.CalculateQtyToBox(dQty, iPackQty, iBowlQty, out dQ_Box, out dQ_Bowl, out dQ_Ea);

            MakeListMstTable dbMKM = new MakeListMstTable(GVar.Db, BomMode.JEONG);
            DataTable dtMKM = dbMKM.GetEmptyDataTable();
            DataRow addRowM = dbMKM.GetNewRow(dtMKM);

            // The deal date is today. Office, product, quantity and the back link to midx and seq
            // come from the line, while storehouse, line code and the type fields take fixed
            // values.
            addRowM["dealdate"] = DateTime.Today.ToString("yyyy-MM-dd");
            addRowM["ocode"] = _nRow["ocode"];
            addRowM["scode"] = 1;
            addRowM["ccode"] = DBNull.Value;
            addRowM["pcode"] = _nRow["pcode"];
            addRowM["belnenor_type"] = 2;
            addRowM["line_code"] = 1;

            addRowM["qty_box"] = dQ_Box;
            addRowM["qty_bowl"] = dQ_Bowl;
            addRowM["qty_ea"] = dQ_Ea;

            addRowM["qty"] = dQty;
            addRowM["pcucost"] = 0;
            addRowM["pccost"] = 0;

            addRowM["badqty"] = 0;
            addRowM["recyleqty"] = 0;
            addRowM["maketype"] = 0;
            addRowM["makeord_midx"] = _nRow["midx"];
            addRowM["makeord_seq"] = _nRow["seq"];

            addRowM["makemode"] = 0;
            addRowM["ord_ccode"] = DBNull.Value;
            addRowM["bomtype"] = 0;
            addRowM["bomtype_seq"] = 0;
            addRowM["data_creator"] = GVar.LoginUser.UserCode;
            addRowM["data_updater"] = GVar.LoginUser.UserCode;

            // An invalid row or a failed insert returns false before anything else is written.
            if (dbMKM.IsValidInput(SaveMode.ADDNEW, addRowM) == false)
            {
                return false;
            }

            if (dbMKM.InsertRow(addRowM, true) == false)
            {
                return false;
            }
            blnResult = true;

            // Total raw cost is the sum of qty × price over all raw rows of the line, across every
            // make type; rows of 2×500 and 3×100 give 1300.
            SQL = "SELECT IFNULL(SUM(a.qty * a.price),0) AS tot_price FROM makeord_belnenor_w AS a WHERE a.midx = " + (int.Parse(_nRow["midx"].ToString())).ToString();
            SQL = SQL + " AND a.seq = " + (int.Parse(_nRow["seq"].ToString())).ToString();
            double dTotPrice = double.Parse(GVar.Db.ExecuteScalar(SQL, true));
            // Unit price is that total divided by the good quantity: 1300 with qty 10 and badqty 0
            // gives 130. The midx of the inserted master row selects the record.
            SQL = "UPDATE makelist_m SET";
            SQL = SQL + " price = (" + dTotPrice.ToString() + " / (qty - badqty))";
            SQL = SQL + " WHERE";
            SQL = SQL + " midx = " + (int.Parse(addRowM["midx"].ToString())).ToString();
            GVar.Db.ExecuteNonQuerySilent(SQL);

            // The order line stores the new production midx in make_midx, which
            // Refresh_MakeOrdDet2 reads into make_midx_view.
            SQL = "UPDATE sale_ord_d AS a";
            SQL = SQL + " SET";
            SQL = SQL + " a.make_midx = " + (int.Parse(addRowM["midx"].ToString())).ToString();
            SQL = SQL + " WHERE";
            SQL = SQL + " a.midx = " + (int.Parse(_nRow["midx"].ToString())).ToString();
            SQL = SQL + " AND a.seq = " + (int.Parse(_nRow["seq"].ToString())).ToString();
            GVar.Db.ExecuteNonQuerySilent(SQL);

            // The local row is set to 1 and accepted, so the grid and a repeated run treat it as
            // processed without a reload; the real midx is only in the database.
            _nRow["make_midx"] = 1;
            _nRow["make_midx_view"] = 1;
            _nRow.AcceptChanges();

            MakeListDetTable dbMKD = new MakeListDetTable(GVar.Db, BomMode.JEONG);
            DataTable dtMKD = dbMKD.GetEmptyDataTable();
            SQL = string.Empty;
            var sb = new System.Text.StringBuilder();
            sb.Clear();
            sb.Append("SELECT a.*");
            sb.Append(" , p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.box_bcode1, p.packqty, p.bowlpackqty");
            sb.Append(" , p.unit, s.name AS sname, p.name as pname, p.norm as pnorm, o.comp_name AS oname");
            sb.AppendFormat(" FROM ((({0} AS a", RAW_TABLE_NAME);
            sb.Append(" INNER JOIN product_m AS p ON a.pcode = p.code)");
            sb.Append(" INNER JOIN storehouses AS s ON a.scode = s.code)");
            sb.Append(" INNER JOIN offices AS o ON a.ocode = o.code)");
            sb.AppendFormat(" WHERE a.midx = {0}", GMod.ConvertToInt(_nRow["midx"].ToString()));
            sb.AppendFormat(" AND a.seq = {0}", GMod.ConvertToInt(_nRow["seq"].ToString()));
            sb.Append(" ORDER BY a.wseq");
            SQL = sb.ToString();

            // Reads the raw rows of the line again, for all make types.
            DataTable dtMake_Raw = GVar.Db.GetDataTable(SQL, true);

            foreach (DataRow dr in dtMake_Raw.Rows)
            {
                // Rows with wseq 0 are skipped. Each other row becomes a detail row with its
                // quantity as both unitqty and qty, its price, and its wseq as the link.
                if (GMod.ConvertToInt(dr["wseq"]) != 0)
                {
                    DataRow addRowD = dbMKD.GetNewRow(dtMKD);
                    addRowD["midx"] = addRowM["midx"];
                    addRowD["pcode"] = dr["pcode"];
                    addRowD["ocode"] = dr["ocode"];
                    addRowD["scode"] = 1;
                    addRowD["unitqty"] = dr["qty"];
                    addRowD["qty"] = dr["qty"];
                    addRowD["price"] = dr["price"];
                    addRowD["makeord_wseq"] = dr["wseq"];
                    addRowD["data_creator"] = GVar.LoginUser.UserCode;
                    addRowD["data_updater"] = GVar.LoginUser.UserCode;
                    // m_bStockChange is turned off before each detail insert.
                    dbMKD.m_bStockChange = false;
                    dbMKD.InsertRow(addRowD, addRowM, true);
                }
            }
            return blnResult;
        }


        #endregion
    }
}
