/*
 * Turns pending sale rows into invoice masters and detail lines, and saves them through the master
 * and detail table objects. Data moves down a chain of grids: an optional group grid picks which
 * pending rows load, the pending grid sets m_dtRowStay, the master grid lists invoices linked to
 * that row, and the detail grid shows the lines of the focused master (m_dtRowMain), priced with
 * the customer row in m_nRow_Cust. Each grid's focus handler clears and reloads the grids below
 * it. A new master lives only in memory until its first line is saved, and every database write
 * sets m_bChangeYn.
 */
using DevExpress.Xpf.Grid;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using MjWpfForms.ZipCode;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace J3Main
{
    /// <summary>
    /// BramezaProcInvoiceWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class BramezaProcInvoiceWindow : Window
    {
        /// <summary>
        /// Group rows handed to the constructor in insert-group mode. Each row's midx_t value is
        /// placed verbatim into the IN (...) list of RefreshSheet_Main, so it must be a
        /// comma-separated list of numbers.
        /// </summary>
        private DataTable m_dtTable_Bro;
        /// <summary>
        /// Pending sale rows bound to dataGrid_Main. The table is either a copy of the constructor
        /// table or is reloaded from brameza_sale_stay each time a group row gets focus.
        /// AddProdCode_Total, AddCListProdCode_Det and btnAddSupInvoice read mk_total, mk_qnt and
        /// midx from it.
        /// </summary>
        private DataTable m_dtTable;
        /// <summary>
        /// Focused pending row, or null when nothing is focused. AddNewRow_Mast, InsertMaster and
        /// the mapping lookups read it, so a pending row must be selected before any of them runs.
        /// </summary>
        private DataRow m_dtRowStay;
        /// <summary>
        /// Invoice masters linked to m_dtRowStay. The primary key is the per-load rowkey column, so
        /// keys are stable only until the next reload. New rows get the next rowkey and a DBNull
        /// midx until InsertMaster saves them.
        /// </summary>
        private DataTable m_dtTable_Mst;
        /// <summary>
        /// Focused master row. Its midx stays DBNull until InsertMaster writes it, and every path
        /// that adds a detail line checks midx first so the master is saved before its first line.
        /// </summary>
        private DataRow m_dtRowMain;
        /// <summary>
        /// Detail lines of m_dtRowMain, keyed by m_dbDet.KeyField2. After each load or bulk add,
        /// one blank row is kept at the end so a product can be typed into it. Bulk adders remove
        /// that row first and append a fresh one when done.
        /// </summary>
        private DataTable m_dtTable_Det;
        /// <summary>
        /// Combination list used only in group mode. It holds one row per pending row with the
        /// name, the option name and midx text, and is handed to the combination pop-up.
        /// </summary>
        private DataTable m_dtTable_CList;

        private DbObject.MarsaSaleInvoicenoMstTable m_dbMst;
        private DbObject.MarsaSaleInvoicenoDetTable m_dbDet;

        /// <summary>
        /// Form-level settings, such as splitter sizes and the "다중등록후새줄포커스" option. Each grid's
        /// layout config is keyed by this form's ID plus a suffix: _Bro, _Main, _Mst or _Det.
        /// </summary>
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid_Bro;
        private IConfigManager m_cfgGrid_Main;
        private IConfigManager m_cfgGrid_Mst;
        private IConfigManager m_cfgGrid_Det;

        /// <summary>
        /// Group mode. It builds the combination list, switches the pending grid to the multi-row
        /// style, and in AddNewRow_Det sends the automatic product fill through the
        /// AddProdCode_Total pairing routine.
        /// </summary>
        private bool m_bBroYn;
        /// <summary>
        /// Insert-group mode. It decides which field receives the constructor table and whether the
        /// group column is shown and loaded first.
        /// </summary>
        private bool m_bInsertBroYn;
        /// <summary>
        /// Products picked in the last product find window. dataview_In_Det_CellValueChanged reads
        /// the rows after the first one to insert every picked product as its own line.
        /// </summary>
        private DataTable m_prodFindedTable;
        /// <summary>
        /// Customer row of the focused master, loaded by GetCustInfo. It supplies price_no, vattype
        /// and sale_dcrate to every price and tax calculation. It is null when the master has no
        /// customer, and the add buttons refuse to run in that case.
        /// </summary>
        private DataRow m_nRow_Cust;
        /// <summary>
        /// When true, the next detail cell change is processed even if the value did not change.
        /// GridColumn_Pname_Validate sets it when a saved row's product is replaced, and the change
        /// handler resets it.
        /// </summary>
        private bool m_bForceCellValueChanged = false;
        /// <summary>
        /// Makes FnPrice.EmptyChecker.Check run only on the first InputProduct call of this window.
        /// </summary>
        private bool m_isRefreshEmptyChecker = false;
        private bool m_bFirstGridFocus;
        private bool m_bMoveLastRow;

        /// <summary>
        /// Keys of the first and last detail rows saved by the most recent product insert from the
        /// find window. They are equal when only one row was saved.
        /// </summary>
        private int m_InsertedSeq1;
        private int m_InsertedSeq2;
        /// <summary>
        /// Set by any database write or delete. Window_Closing turns it into DialogResult true so
        /// the caller knows data changed.
        /// </summary>
        private bool m_bChangeYn;

        /// <summary>
        /// Copies the incoming table so edits in this window never touch the caller's rows. Group
        /// mode colours the panel for buying and prepares the combination list; otherwise the split
        /// and supplementary-invoice controls are shown.
        /// </summary>
        public BramezaProcInvoiceWindow(DataTable _dtTable, bool _bBroYn = false, bool _bInsertBroYn = false)
        {
            InitializeComponent();

            m_dbMst = new J3Main.DbObject.MarsaSaleInvoicenoMstTable(GVar.Db);
            m_dbDet = new J3Main.DbObject.MarsaSaleInvoicenoDetTable(GVar.Db);
            // Settings are keyed by the window's type name, so every instance of this window
            // shares splitter sizes and grid layouts.
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            m_cfgGrid_Bro = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Bro");
            m_cfgGrid_Main = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Main");
            m_cfgGrid_Mst = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Mst");
            m_cfgGrid_Det = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Det");

            m_bBroYn = _bBroYn;
            m_bInsertBroYn = _bInsertBroYn;
            // The table goes to the group grid in insert-group mode, and straight to the pending
            // grid otherwise.
            if (!m_bInsertBroYn) { m_dtTable = _dtTable.Copy(); }
            else { m_dtTable_Bro = _dtTable.Copy(); }

            if (m_bBroYn)
            {
                ControlsUtil.SetDocumentPanelBackground(this.backPanel, BizMode.BUY, true);
                InitSetList();
            }
            else
            {
                this.btnAddDListView.Visibility = Visibility.Visible;
                this.dpAddSupInvoice.Visibility = Visibility.Visible;
            }
            m_bChangeYn = false;
        }

        /// <summary>
        /// Builds the empty three-column table that RefreshSheet_CList fills, and shows the
        /// combination button, which F3 also triggers.
        /// </summary>
        private void InitSetList()
        {
            m_dtTable_CList = new DataTable();

            DataColumn dcol_pname = new DataColumn("mk_pname", typeof(String));
            dcol_pname.DefaultValue = string.Empty;
            m_dtTable_CList.Columns.Add(dcol_pname);

            DataColumn dcol_opname = new DataColumn("mk_opname", typeof(String));
            dcol_opname.DefaultValue = string.Empty;
            m_dtTable_CList.Columns.Add(dcol_opname);

            // This column is typed as text because RefreshSheet_CList writes comma-joined midx
            // values into it, and AddCListProdCode_Det splits them back into integers.
            DataColumn dcol_midx = new DataColumn("midx", typeof(String));
            dcol_midx.DefaultValue = 0;
            m_dtTable_CList.Columns.Add(dcol_midx);

            btnAddCListView.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// Binding waits until the content is rendered, after Window_Loaded has styled the grids.
        /// In insert-group mode only the group list appears and the pending grid fills once a group
        /// row gets focus. Otherwise the constructor's pending rows are shown at once.
        /// </summary>
        private void Window_ContentRendered(object sender, System.EventArgs e)
        {
            if (!m_bInsertBroYn)
            {
                RefreshSheet();
            }
            else
            {
                RefreshSheet_Bro();
            }
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load step fails, the window closes before any grid is styled or bound.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm)) { Close(); return; }

            InitSpread();
        }

        private void InitSpread()
        {
            InitSpread_Bro();
            InitSpread_Main();
            InitSpread_Mst();
            InitSpread_Det();

            // Restores splitter sizes, defaulting to 150 and 400. Window_Closing writes the
            // current sizes back under the same keys.
            double dHeight = GMod.ConvertToDouble(m_cfgForm.GetValue("ctf_Main", "150"));
            double dWidth = GMod.ConvertToDouble(m_cfgForm.GetValue("ctf_Sub", "400"));
            ctf_Main.Height = new GridLength(dHeight);
            ctf_Sub.Width = new GridLength(dWidth);

            // Outside insert-group mode the group column collapses to zero width. Otherwise its
            // saved width is restored (default 200) with a 10-pixel gap next to it.
            if (!m_bInsertBroYn)
            {
                ctf_Main_Sub1.Width = new GridLength(0);
                ctf_Main_Sub2.Width = new GridLength(0);
            }
            else
            {
                double dWidth_Main_Sub1 = GMod.ConvertToDouble(m_cfgForm.GetValue("ctf_Main_Sub1", "200"));
                ctf_Main_Sub1.Width = new GridLength(dWidth_Main_Sub1);
                ctf_Main_Sub2.Width = new GridLength(10);
            }

            // Group mode shows several rows of a pending record at once and opens a 30-pixel menu
            // row above the grid.
            if (m_bBroYn)
            {
                dataview_Main.Style = this.FindResource("MjDataGrid_ManageMultiRowStyle") as Style;
                rdMainMenu.Height = new GridLength(30);
            }
        }

        private void InitSpread_Bro()
        {
            dataGrid_Bro.SetMjStyle(m_cfgGrid_Bro, this, MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.None);

        }

        private void InitSpread_Main()
        {
            dataGrid_Main.SetMjStyle(m_cfgGrid_Main, this, MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.None);

            // Decimal places for quantity, price and amounts come from the shared database
            // configuration, so every grid here rounds the same way.
            dataGrid_Main.SetColumnTypeNumber("mk_qnt", GVar.ConfigDB.OptQtyDecNum);
            dataGrid_Main.SetColumnTypeNumber("mk_price", GVar.ConfigDB.OptPriceDecNum);
            dataGrid_Main.SetColumnTypeNumber("mk_amount", GVar.ConfigDB.OptAmtDecNum);
            dataGrid_Main.SetColumnTypeNumber("mk_total", GVar.ConfigDB.OptAmtDecNum);
        }

        private void InitSpread_Mst()
        {
            dataGrid_In_Mst.SetMjStyle(m_cfgGrid_Mst, this, MjDataGrid.MjDataGridStyle.NORMAL, MjDataGrid.CustomSummaryType.None);
        }

        /// <summary>
        /// Detail grid columns follow the add-on settings. Columns whose data the detail query does
        /// not fetch are hidden and removed from the column chooser.
        /// </summary>
        private void InitSpread_Det()
        {
            dataGrid_In_Det.SetMjStyle(m_cfgGrid_Det, this, MjDataGrid.MjDataGridStyle.NORMAL, MjDataGrid.CustomSummaryType.None);

            // rname and rcname are only selected by RefreshSheet_Invoice_Det when the WMS add-on
            // is on, so their columns are hidden otherwise.
            if (!GVar.ConfigDB.AddonWms)
            {
                dataGrid_In_Det.Columns.GetColumnByFieldName("rname").Visible = false;
                dataGrid_In_Det.Columns.GetColumnByFieldName("rname").ShowInColumnChooser = false;

                dataGrid_In_Det.Columns.GetColumnByFieldName("rcname").Visible = false;
                dataGrid_In_Det.Columns.GetColumnByFieldName("rcname").ShowInColumnChooser = false;
            }

            // The box price column is shown and formatted only when the box-price add-on is on. It
            // is the same setting that makes the amount logic use box_qty × box_price.
            if (!GVar.ConfigDB.AddonBoxPrice)
            {
                dataGrid_In_Det.SetColumnHidden("box_price", true);
            }
            else
            {
                dataGrid_In_Det.SetColumnTypeNumber("box_price", GVar.ConfigDB.OptPriceDecNum);
                dataGrid_In_Det.Columns.GetColumnByFieldName("box_price").ShowInColumnChooser = true;
            }

            // The pack-size columns are hidden only if they are still visible, which leaves a
            // layout the user saved alone when the feature is in use.
            if (!GVar.IsBoxUse)
            {
                if (dataGrid_In_Det.Columns["packqty"].Visible) { dataGrid_In_Det.SetColumnHidden("packqty", true); }
            }

            if (!GVar.IsBowlUse)
            {
                if (dataGrid_In_Det.Columns["bowlpackqty"].Visible) { dataGrid_In_Det.SetColumnHidden("bowlpackqty", true); }
            }

            // The box, bowl and piece count columns are whole numbers and are visible only when
            // box or bowl units are in use.
            dataGrid_In_Det.SetColumnHidden("box_qty", !GVar.IsBoxUse);
            dataGrid_In_Det.SetColumnHidden("bowl_qty", !GVar.IsBowlUse);
            dataGrid_In_Det.SetColumnHidden("pce_qty", !GVar.IsBoxUse);
            dataGrid_In_Det.SetColumnTypeNumber("box_qty", 0);
            dataGrid_In_Det.SetColumnTypeNumber("bowl_qty", 0);
            dataGrid_In_Det.SetColumnTypeNumber("pce_qty", 0);

            dataGrid_In_Det.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid_In_Det.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum);
            dataGrid_In_Det.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptAmtDecNum);
            dataGrid_In_Det.SetColumnTypeNumber("vat", GVar.ConfigDB.OptAmtDecNum);
            dataGrid_In_Det.SetColumnTypeNumber("dc", GVar.ConfigDB.OptAmtDecNum);
            dataGrid_In_Det.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum);
        }

        /// <summary>
        /// Saves all four grid layouts and the splitter sizes. The group column width is stored
        /// only in insert-group mode, because it is fixed at zero otherwise.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
            dataGrid_Bro.MjSaveLayout();
            dataGrid_Main.MjSaveLayout();
            dataGrid_In_Mst.MjSaveLayout();
            dataGrid_In_Det.MjSaveLayout();

            m_cfgForm.SetValue("ctf_Main", ctf_Main.Height.ToString());
            m_cfgForm.SetValue("ctf_Sub", ctf_Sub.Width.ToString());
            if (m_bInsertBroYn) { m_cfgForm.SetValue("ctf_Main_Sub1", ctf_Main_Sub1.Width.ToString()); }

            // DialogResult is set only when something was written, so the caller can skip a reload
            // after a read-only visit.
            if (m_bChangeYn) { this.DialogResult = true; }
        }

        /// <summary>
        /// F2 adds a master, F3 opens the combination list and Esc closes the window, each only
        /// with no modifier key. Setting Handled keeps the grids from also acting on the key.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F2:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnAddInvoice);
                        e.Handled = true;
                    }
                    break;
                case Key.F3:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnAddCListView);
                        e.Handled = true;
                    }
                    break;
                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnClose);
                        e.Handled = true;
                    }
                    break;
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            new BramezaSaleImportPSOptionWindow(m_cfgForm, true, false) { Owner = this.Owner }.ShowDialog();
        }

        /// <summary>
        /// When a group row gets focus, the pending rows of its midx list are reloaded. Only if
        /// rows come back are they given midx_total, rebound and turned into combination entries. A
        /// null focus clears the pending table and both invoice grids.
        /// </summary>
        private void dataGrid_Bro_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            if (e.NewItem == null) { ClearDetailGrids_Total(); return; }

            var rowv = e.NewItem as DataRowView;
            RefreshSheet_Main(rowv.Row);
            if (m_dtTable == null) { return; }

            if (m_dtTable.Rows.Count > 0)
            {
                RefreshSheet();
                RefreshSheet_CList();
            }
        }
        /// <summary>
        /// Rebuilds the combination list from the current pending table. Because
        /// GeneratePermutations runs for length 1 only, each pending row becomes one entry carrying
        /// its own name, option and midx. For example, rows with midx 10 and 11 give two entries,
        /// "10" and "11".
        /// </summary>
        private void RefreshSheet_CList()
        {
            m_dtTable_CList.Clear();

            var permutations = GeneratePermutations(m_dtTable);
            foreach (var permutation in permutations)
            {
                DataRow row = m_dtTable_CList.NewRow();
                row["mk_pname"] = permutation[0]; // 연결된 mk_pname
                row["mk_opname"] = permutation[1]; // 연결된 mk_opname
                row["midx"] = permutation[2]; // 연결된 midx
                m_dtTable_CList.Rows.Add(row);
            }
        }
        /// <summary>
        /// Calls Permute once with length 1, so the result holds one array per pending row, in row
        /// order. An empty table gives an empty list.
        /// </summary>
        static List<string[]> GeneratePermutations(DataTable m_dtTable)
        {
            List<string[]> permutations = new List<string[]>();
            int totalCount = m_dtTable.Rows.Count;//Pcount 개수

            for (int length = 1; length <= 1; length++)
            {
                Permute(m_dtTable, new List<int>(), new bool[totalCount], length, permutations);
            }

            return permutations;
        }
        /// <summary>
        /// Depth-first search over ordered selections of distinct row indices. used marks indices
        /// already taken and is reset after each recursive call, so sibling branches can reuse
        /// them. At the target length, the selected names and option names are joined with "+" and
        /// the midx values with ",", then the trailing separator is trimmed. For example, rows
        /// named A and B with midx 3 and 7 would give "A+B" and "3,7".
        /// </summary>
        static void Permute(DataTable m_dtTable, List<int> selectedIndices, bool[] used, int length, List<string[]> permutations)
        {
            if (selectedIndices.Count == length)
            {
                // The array elements start as null, and appending to a null string in C# treats it
                // as empty, so the first += needs no setup.
                string[] combination = new string[3];
                foreach (int index in selectedIndices)
                {
                    combination[0] += m_dtTable.Rows[index]["mk_pname"].ToString() + "+";
                    combination[1] += m_dtTable.Rows[index]["mk_opname"].ToString() + "+";
                    combination[2] += m_dtTable.Rows[index]["midx"].ToString() + ",";
                }
                combination[0] = combination[0].TrimEnd('+');
                combination[1] = combination[1].TrimEnd('+');
                combination[2] = combination[2].TrimEnd(',');
                permutations.Add(combination);
                return;
            }

            for (int i = 0; i < m_dtTable.Rows.Count; i++)
            {
                if (!used[i])
                {
                    used[i] = true;
                    selectedIndices.Add(i);
                    Permute(m_dtTable, selectedIndices, used, length, permutations);
                    selectedIndices.RemoveAt(selectedIndices.Count - 1);
                    used[i] = false;
                }
            }
        }

        /// <summary>
        /// Loads the pending rows whose midx appears in the group row's midx_t list, ordered by
        /// midx. The previous table is disposed and replaced, so each group focus gets a fresh
        /// table without the midx_total column.
        /// </summary>
        private void RefreshSheet_Main(DataRow _nRow)
        {
            string strSql = string.Empty;

            strSql = " SELECT s.* FROM brameza_sale_stay AS s";

            string strWhere = string.Empty;

            strWhere += string.Format(" AND s.midx in ({0})", _nRow["midx_t"].ToString());

            // Conditions are built with a leading " AND", and Substring(4) strips it to form the
            // WHERE clause.
            if (strWhere != string.Empty)
            {
                strSql += " WHERE" + strWhere.Substring(4);
            }

            strSql += " ORDER BY s.midx";

            if (m_dtTable != null) { m_dtTable.Dispose(); }

            m_dtTable = GVar.Db.GetDataTable(strSql, true);
        }

        private void RefreshSheet_Bro()
        {
            dataGrid_Bro.ItemsSource = m_dtTable_Bro;
            dataview_Bro.Focus();
        }

        private void ClearDetailGrids_Total()
        {
            m_dtTable = null;

            ClearDetailGrids();
            ClearDetailGrids_Det();
        }

        /// <summary>
        /// Adds midx_total to the freshly loaded table and fills it. Outside group mode each row
        /// gets its own midx. In group mode every row gets the whole list; for example, rows 4, 5
        /// and 9 each receive "4,5,9". AcceptChanges keeps these fills from looking like user
        /// edits.
        /// </summary>
        private void RefreshSheet()
        {
            DataColumn dcol_Midx_Total = new DataColumn("midx_total", typeof(string));
            dcol_Midx_Total.DefaultValue = 0;
            m_dtTable.Columns.Add(dcol_Midx_Total);

            if (!m_bBroYn)
            {
                foreach (DataRow nRow in m_dtTable.Rows)
                {
                    nRow["midx_total"] = nRow["midx"].ToString();
                }
                m_dtTable.AcceptChanges();
            }
            else
            {
                string totalValue = string.Empty;
                foreach (DataRow nRow in m_dtTable.Rows)
                {
                    // The first value starts the list, and each later one is appended after a
                    // comma.
                    if (totalValue == "") totalValue = nRow["midx"].ToString();
                    else totalValue += "," + nRow["midx"].ToString();
                }
                foreach (DataRow nRow in m_dtTable.Rows)
                {
                    nRow["midx_total"] = totalValue;
                }
                m_dtTable.AcceptChanges();
            }

            dataGrid_Main.ItemsSource = m_dtTable;
        }

        private void dataGrid_Main_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            // Losing the pending row also clears the master and detail grids.
            if (e.NewItem == null) { ClearDetailGrids(); return; }
            RefreshSheet2(e.NewItem as DataRowView);
        }

        /// <summary>
        /// Empties the master and detail tables without unbinding them, and drops the pending row
        /// reference that AddNewRow_Mast and InsertMaster depend on.
        /// </summary>
        private void ClearDetailGrids()
        {
            m_dtRowStay = null;
            if (m_dtTable_Mst != null) { m_dtTable_Mst.Clear(); }
            if (m_dtTable_Det != null) { m_dtTable_Det.Clear(); }
        }

        private void RefreshSheet2(DataRowView _rowv)
        {
            ClearDetailGrids();
            if (_rowv == null) { return; }
            m_dtRowStay = _rowv.Row;

            // midx is parsed as an int, so the pending row must carry a numeric midx.
            RefreshSheet_Invoice(int.Parse(m_dtRowStay["midx"].ToString()));
        }

        /// <summary>
        /// Lists masters that have at least one brameza_sale_invoiceno_sd row pointing at this
        /// pending row. The GROUP BY subquery returns each master once even when several link rows
        /// exist. Customer code1 and name are joined in for display.
        /// </summary>
        private void RefreshSheet_Invoice(int _iMidx)
        {
            string strSql = string.Empty;

            strSql = "SELECT";
            // The user variable @RNUM, reset to 0 by the cross-joined subquery, numbers the rows
            // 1, 2, 3... as rowkey. This gives the DataTable a primary key even for unsaved
            // masters whose midx is null.
            strSql += " @RNUM:= @RNUM + 1 AS rowkey,";
            strSql += " a.*";
            strSql += " FROM";
            strSql += " (SELECT m.*, c.code1 AS ccode1, c.comp_name";
            strSql += " FROM brameza_sale_invoiceno_m AS m";
            strSql += " INNER JOIN customers AS c ON m.ccode = c.code";
            strSql += " INNER JOIN(";
            strSql += " SELECT a.midx";
            strSql += " FROM brameza_sale_invoiceno_sd AS a";
            strSql += " WHERE ";
            strSql += " a.smidx = " + _iMidx.ToString();
            strSql += " GROUP BY a.midx";
            strSql += " ) AS d ON m.midx = d.midx";
            strSql += " ORDER BY m.midx";
            strSql += " ) AS a, (SELECT @RNUM:= 0) AS b";

            if (m_dtTable_Mst != null) { m_dtTable_Mst.Dispose(); }

            m_dtTable_Mst = GVar.Db.GetDataTable(strSql, true);
            GVar.Db.CreateTablePrimaryKey(m_dtTable_Mst, "rowkey");
            dataGrid_In_Mst.ItemsSource = m_dtTable_Mst;
        }

        /// <summary>
        /// Finds the customer mapped to the pending row's site name in brameza_cust_sync and
        /// returns the first match's code, office, name and code1. All outputs stay empty when
        /// there is no match or the query returns null.
        /// </summary>
        private void SearchSyncCCode(string _sCname, out string _sCcode, out string _sOcode, out string _sComp_name, out string _sCcode1)
        {
            string strSql = string.Empty;
            DataTable dt = null;
            _sCcode = string.Empty;
            _sOcode = string.Empty;
            _sComp_name = string.Empty;
            _sCcode1 = string.Empty;

            strSql = "SELECT a.ccode, a.custname, b.ocode, b.comp_name, b.code1 FROM brameza_cust_sync AS a";
            strSql += " INNER JOIN customers AS b ON a.ccode = b.code";
            strSql += " WHERE";
            strSql += " a.custname = '" + EscapeSql(_sCname) + "'";

            dt = GVar.Db.GetDataTable(strSql, true);
            if (dt == null) { return; }

            if (dt.Rows.Count > 0)
            {
                _sCcode = dt.Rows[0]["ccode"].ToString();
                _sOcode = dt.Rows[0]["ocode"].ToString();
                _sComp_name = dt.Rows[0]["comp_name"].ToString();
                _sCcode1 = dt.Rows[0]["code1"].ToString();
            }

        }

        /// <summary>
        /// Builds an unsaved master from m_dtRowStay, so a pending row must be focused. Its rowkey
        /// is one more than the current maximum, and its midx is DBNull until InsertMaster runs.
        /// Consignee fields are copied from the pending row, and print and cancel fields start
        /// blank.
        /// </summary>
        private DataRow AddNewRow_Mast()
        {
            string mk_cname = string.Empty;
            string mk_ocode = string.Empty;
            string mk_comp_name = string.Empty;
            string mk_ccode1 = string.Empty;

            DataRow nNewRow = m_dbMst.GetNewRow(m_dtTable_Mst);
            nNewRow["rowkey"] = m_dtTable_Mst.AsEnumerable().Max(row => Convert.ToInt64(row["rowkey"])) + 1;
            nNewRow["midx"] = DBNull.Value;
            nNewRow["dealdate"] = DateTime.Today;

            // 매핑이 이루어졌으면 매핑대로, 아니면 기존 방식대로
            if (!SearchPlayAutoCustSync(m_dtRowStay["mk_sitecode"].ToString(), m_dtRowStay["mk_site_id"].ToString(), out mk_cname, out mk_ocode, out mk_comp_name, out mk_ccode1))
            {
                // The play-auto mapping by site code and site id wins. Only when it finds nothing
                // is the customer looked up by site name.
                SearchSyncCCode(m_dtRowStay["mk_site"].ToString(), out mk_cname, out mk_ocode, out mk_comp_name, out mk_ccode1);
            }
            // mk_cname receives the ccode output of both lookups. When it is empty, the master has
            // no customer and takes the login user's office, so RefreshSheet3 will show no lines
            // until a customer is chosen.
            if (mk_cname == string.Empty)
            {
                nNewRow["ccode1"] = "";
                nNewRow["comp_name"] = "";
                nNewRow["ccode"] = DBNull.Value;
                nNewRow["ocode"] = GVar.LoginUser.OfficeCode;
            }
            else
            {
                nNewRow["ccode1"] = mk_ccode1;
                nNewRow["comp_name"] = mk_comp_name;
                nNewRow["ccode"] = mk_cname;
                nNewRow["ocode"] = mk_ocode;
            }
            nNewRow["consignee_name"] = m_dtRowStay["mk_receivname"];
            nNewRow["consignee_zipcode"] = m_dtRowStay["mk_delzip"];
            nNewRow["consignee_addr_m"] = m_dtRowStay["mk_deladdr_m"];
            nNewRow["consignee_addr_d"] = m_dtRowStay["mk_deladdr_d"];
            nNewRow["consignee_telno"] = m_dtRowStay["mk_receivtelno"];
            nNewRow["consignee_hpno"] = m_dtRowStay["mk_receivhpno"];
            nNewRow["transport_msg"] = m_dtRowStay["mk_delmsg"];
            nNewRow["shipcharge"] = 0;
            nNewRow["invoiceno_det_moto"] = "";
            nNewRow["invoiceno_frt_dv_cd"] = 3;
            nNewRow["invoiceno_box_type_cd"] = 1;
            nNewRow["invoiceprinter"] = "";
            nNewRow["shipprinter"] = "";
            nNewRow["invoiceprinter_date"] = DBNull.Value;
            nNewRow["shipprinter_date"] = DBNull.Value;
            nNewRow["invoice_cancel_date"] = DBNull.Value;

            nNewRow["inspection_type"] = 0;
            nNewRow["delprint_yn"] = 0;
            nNewRow["delprint_bundle"] = 0;
            nNewRow["delprint_order"] = 0;
            nNewRow["p_clsfcd"] = "";

            nNewRow["midx_sale"] = DBNull.Value;

            // Creator and updater both start as the current user; later edits only rewrite
            // data_updater.
            nNewRow["data_creator"] = GVar.LoginUser.UserCode;
            nNewRow["data_updater"] = GVar.LoginUser.UserCode;

            return nNewRow;
        }

        /// <summary>
        /// Adds an unsaved master for the focused pending row and focuses it. The new row's index
        /// in the table is used as the grid row handle.
        /// </summary>
        private void btnAddInvoice_Click(object sender, RoutedEventArgs e)
        {
            if (m_dtRowStay == null)
            {
                MessageBox.Show("추가할 대기매출건이 선택되어 있지 않습니다.");
                return;
            }

            DataRow nNewRow = AddNewRow_Mast();
            int rowIndex1 = m_dtTable_Mst.Rows.IndexOf(nNewRow);
            dataview_In_Mst.FocusedRowHandle = rowIndex1;
        }

        private void btnDelInvoice_Click(object sender, RoutedEventArgs e)
        {
            // A success message appears only when at least one master was removed. Focus then
            // returns to the master grid.
            if (DeleteDetail_Mst() > 0) { FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false, 1000); }
            dataGrid_In_Mst.View.Focus();
        }

        /// <summary>
        /// Deletes the selected masters that have no invoice number yet. Saved masters are deleted
        /// in the database first and removed from the grid only if that succeeds. Unsaved ones
        /// (midx DBNull) are removed from the grid directly. Returns how many were removed; it
        /// returns 0 on an empty table, a selection with only numbered rows, or a "No" answer.
        /// </summary>
        private int DeleteDetail_Mst()
        {
            int iDeleteCount = 0;
            int iDeleteCount_NoneInvoice = 0;

            if (m_dtTable_Mst == null)
            {
                MessageBox.Show("삭제할 대기송장자료가 조회되지 않았습니다.", "확인");
                return iDeleteCount;
            }
            if (m_dtTable_Mst.Rows.Count == 0)
            {
                MessageBox.Show("삭제할 대기송장자료가 조회되지 않았습니다.", "확인");
                return iDeleteCount;
            }

            // 송장번호 생성된 자료는 삭제되지 않도록
            foreach (var Item in dataGrid_In_Mst.SelectedItems)
            {
                // This pass only checks that at least one selected master lacks an invoice number,
                // so it stops at the first one found.
                if (((DataRowView)Item).Row["invoiceno_det_moto"].ToString() == "")
                {
                    iDeleteCount_NoneInvoice++;
                    break;
                }
            }
            if (iDeleteCount_NoneInvoice == 0)
            {
                MessageBox.Show("삭제할 대기송장자료가 선택되지 않았습니다.\n\n※ 송장번호가 생성된 자료는 삭제되지 않습니다.", "확인");
                return iDeleteCount;
            }
            if (MessageBox.Show("정말 선택한 대기송장내역을 삭제 하시겠습니까?\n\n※ 송장번호가 생성된 자료는 삭제되지 않습니다.", Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No) { return iDeleteCount; }

            // Row keys are collected first and deleted afterwards, so the SelectedItems collection
            // is not changed while it is being walked.
            HashSet<object> arrRowkeys = new HashSet<object>();
            foreach (DataRowView row in dataGrid_In_Mst.SelectedItems)
            {
                if (row.Row["invoiceno_det_moto"].ToString() == "")
                { //송장번호 생성된 항목은 보호
                    if (row.Row["midx"] != DBNull.Value)
                    { // 신규데이터가 아닌 경우
                        if (InvoiceDelMst(row.Row))
                        {
                            arrRowkeys.Add(row.Row["rowkey"]);
                            iDeleteCount++;
                        }
                    }
                    else { arrRowkeys.Add(row.Row["rowkey"]); iDeleteCount++; }
                }
            }

            if (iDeleteCount > 0)
            {
                // BeginDataUpdate and EndDataUpdate batch the removals, so the grid refreshes once
                // instead of after every row.
                dataGrid_In_Mst.BeginDataUpdate();
                foreach (var _rowkey in arrRowkeys)
                {
                    GVar.Db.DataRowDelete(m_dtTable_Mst, _rowkey.ToString());
                }
                dataGrid_In_Mst.EndDataUpdate();
            }

            return iDeleteCount;
        }

        /// <summary>
        /// Sets the change flag before validating, so even a refused delete makes closing report a
        /// change. Returns false when validation or the delete fails.
        /// </summary>
        private bool InvoiceDelMst(DataRow _nRow)
        {
            m_bChangeYn = true;

            if (!m_dbMst.IsValidDelete(_nRow["midx"].ToString())) { return false; }
            if (!m_dbMst.DeleteRow(_nRow["midx"].ToString())) { return false; }
            return true;
        }

        //----------------------------------------------------------------------------------------------------
        #region GridColumn_Validate
        private void GridColumnCname_Validate(object sender, GridCellValidationEventArgs e)
        {
            // Opens the customer find window, seeded with the typed text and limited to the login
            // user's office and to a single pick. A pick writes the code and code1 into the row
            // and the name into the active editor.
            var findW_Params = new CustomersFindWindow.Params((e.Value == null) ? string.Empty : e.Value.ToString());
            findW_Params.IsAllowAddNew = true;
            findW_Params.IsAllowMultiSelect = false;
            findW_Params.BizMode = BizMode.SALE;
            findW_Params.Ocode = GVar.LoginUser.OfficeCode;

            DataRow nRow = (DataRow)TableBase.ShowFindWindow(new J3Main.DbObject.CustomersTable.DataFind(), findW_Params, Window.GetWindow(this));
            if (nRow != null)
            {
                DataRow nRowIn = ((DataRowView)e.Row).Row;
                nRowIn["ccode"] = nRow["code"];
                nRowIn["ccode1"] = nRow["code1"];
                dataGrid_In_Mst.View.ActiveEditor.EditValue = nRow["comp_name"];
            }
            else
            {
                dataGrid_In_Mst.View.HideEditor();
                if (dataGrid_In_Mst.IsEnterKeyPressed) { dataGrid_In_Mst.StayCurrentCell(e); }
            }
        }
        #endregion
        //----------------------------------------------------------------------------------------------------
        private void dataGrid_In_Mst_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            // With no master focused, the detail grid and its customer row are cleared, so the add
            // buttons report that no master is selected.
            if (e.NewItem == null) { ClearDetailGrids_Det(); m_dtRowMain = null; return; }
            RefreshSheet3(e.NewItem as DataRowView);
        }

        /// <summary>
        /// Clears the customer along with the lines, so no price can be computed with the previous
        /// master's customer.
        /// </summary>
        private void ClearDetailGrids_Det()
        {
            if (m_dtTable_Det != null) { m_dtTable_Det.Clear(); }
            m_nRow_Cust = null;
        }

        /// <summary>
        /// Loads the customer and the lines of the focused master. A master without a customer
        /// stops here, leaving the detail grid empty and m_nRow_Cust null.
        /// </summary>
        private void RefreshSheet3(DataRowView _rowv)
        {
            ClearDetailGrids_Det();
            if (_rowv == null) { return; }
            m_dtRowMain = _rowv.Row;
            if (m_dtRowMain["ccode"] == DBNull.Value) { return; }
            m_nRow_Cust = GetCustInfo(m_dtRowMain["ccode"].ToString());
            RefreshSheet_Invoice_Det(m_dtRowMain);
        }

        /// <summary>
        /// Loads the master's lines joined to product, office-specific product prices, storehouse
        /// and, with WMS, rack and case names. Because all joins are inner joins, a line whose
        /// product has no product_d row for the master's office is not listed. It then appends a
        /// row, focuses the last row and moves to the first editable column.
        /// </summary>
        private void RefreshSheet_Invoice_Det(DataRow _nRow)
        {
            bool bAddNewRow = false;

            StringBuilder strSql2 = null;
            string strSql = string.Empty;
            strSql2 = new StringBuilder();
            strSql2.Append("SELECT m.*");
            strSql2.Append(", p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.packqty, p.bowlpackqty, p.unit");
            strSql2.Append(", d.buyprice, d.saleprice, d.baseprice, p.tax_yn");
            strSql2.Append(", s.name AS sname");
            if (GVar.ConfigDB.AddonWms)
            {
                strSql2.Append(", r.name AS rname");
                strSql2.Append(", rc.name AS rcname");
            }
            strSql2.Append(", p.prod_wt");
            strSql2.Append(string.Format(" FROM {0} AS m", "brameza_sale_invoiceno_d"));
            strSql2.Append(" INNER JOIN product_m p ON m.pcode = p.code");
            strSql2.Append(string.Format(" INNER JOIN product_d AS d ON p.code = d.pcode AND d.ocode = {0} ", _nRow["ocode"].ToString()));
            strSql2.Append(" INNER JOIN storehouses AS s ON m.scode = s.code");
            if (GVar.ConfigDB.AddonWms)
            {
                strSql2.Append(" INNER JOIN wms_rack AS r ON m.rcode = r.code");
                strSql2.Append(" INNER JOIN wms_rack_case AS rc ON m.rccode = rc.code");
            }

            // An unsaved master queries midx -1, which returns no rows but still gives a table
            // with every column the grid binds to.
            if (_nRow["midx"] == DBNull.Value)
            {
                strSql2.Append(string.Format(" WHERE m.midx = {0}", "-1"));
            }
            else
            {
                strSql2.Append(string.Format(" WHERE m.midx = {0}", _nRow["midx"].ToString()));
            }
            strSql2.Append(" ORDER BY m.seq");

            strSql = strSql2.ToString();

            if (m_dtTable_Det != null) { m_dtTable_Det.Dispose(); }

            m_dtTable_Det = GVar.Db.GetDataTable(strSql, true);
            // The detail primary key is KeyField2; DeleteDetail_Det and GridColumn_Pname_Validate
            // use its sign to tell saved rows from blank ones.
            GVar.Db.CreateTablePrimaryKey(m_dtTable_Det, m_dbDet.KeyField2);
            dataGrid_In_Det.ItemsSource = m_dtTable_Det;

            // 삭제, (신규)추가 끝냈을 때, 상품코드 입력 및 행추가 조건에 모두 부합할 경우 상품검색창 띄위기
            if (!m_bBroYn && m_dtTable_Det.Rows.Count == 0)
            {
                bAddNewRow = true;
            }
            AddNewRow_Det(-1, bAddNewRow);
            dataview_In_Det.MoveLastRow();
            dataview_In_Det.Focus();

            // Moves to the first column that allows editing, as decided by IsTabStopColumn.
            dataGrid_In_Det.CurrentColumn = dataGrid_In_Det.GetFirstTabColumn(IsTabStopColumn);
            dataGrid_In_Det.SelectItem(dataGrid_In_Det.View.FocusedRowHandle);
        }

        /// <summary>
        /// Without the check flag it just appends a blank row. With the flag it looks up the
        /// product mapped to the pending row. With no mapping it appends a blank row. Otherwise it
        /// saves the master if needed and saves either the product alone or the product followed by
        /// its parts. A failed line insert removes that local row.
        /// </summary>
        private DataRow AddNewRow_Det(int _insertPos = -1, bool bCheckNoneDataYn = false)
        {
            if (bCheckNoneDataYn)
            {
                // In group mode the pairing routine fills the lines and appends its own trailing
                // blank row, so null is returned.
                if (m_bBroYn) { AddProdCode_Total(_insertPos); return null; }

                DataRow nBramezaSyncProd = null;
                nBramezaSyncProd = AddProdCode_Each();

                if (nBramezaSyncProd == null) { return AddNewRow_Det_Base(_insertPos); }
                else
                {
                    bool bMasterResult = false;
                    if (m_dtRowMain["midx"] == DBNull.Value)
                    {
                        // 마스터 정보 넣기
                        if (!InsertMaster()) { bMasterResult = false; }
                        else { bMasterResult = true; }
                    }
                    else { bMasterResult = true; }

                    if (bMasterResult)
                    {
                        DataTable dtProdInfo = null;
                        bool bResult = false;
                        // A brameza_prod_part value of 0 means the product is added alone. Its row
                        // is copied into a one-row clone so both cases can run through the same
                        // loop.
                        if ((int)nBramezaSyncProd["brameza_prod_part"] == 0)
                        {
                            dtProdInfo = nBramezaSyncProd.Table.Clone();
                            DataRow newRow = dtProdInfo.NewRow();
                            newRow.ItemArray = nBramezaSyncProd.ItemArray;
                            dtProdInfo.Rows.Add(newRow);
                        }
                        else
                        {
                            // AddProdCode_Each_Part returns the product itself (rowtype 1)
                            // followed by its parts (rowtype 2). AddNewRow_Det_Add prices each
                            // part from the pending quantity times the part quantity.
                            dtProdInfo = AddProdCode_Each_Part(nBramezaSyncProd).Copy();
                        }

                        for (int i = 0; i < dtProdInfo.Rows.Count; i++)
                        {
                            DataRow nNewRow = AddNewRow_Det_Add(_insertPos, dtProdInfo.Rows[i]);

                            if (m_dbDet.InsertRow(nNewRow, m_dtRowMain))
                            {
                                bResult = true;
                            }
                            else
                            {
                                bResult = false;
                                nNewRow.Delete();
                            }
                        }

                        // bResult holds the outcome of the last insert in the loop. On success,
                        // the recursive call with default arguments appends the trailing blank
                        // row.
                        if (bResult) { return AddNewRow_Det(); }
                        else { return AddNewRow_Det_Base(_insertPos); }
                    }
                    else { return AddNewRow_Det_Base(_insertPos); }
                }
            }
            else
            {
                return AddNewRow_Det_Base(_insertPos);
            }
        }

        /// <summary>
        /// Builds, but does not save, a detail row from a product row. The quantity and total come
        /// from one of three cases: a split (quantity 1 at the customer price), no override (taken
        /// from the pending row), or the explicit _dMk_Qnt and _dMk_Total. Price, supply amount and
        /// VAT are then derived back from the total.
        /// </summary>
        private DataRow AddNewRow_Det_Add(int _insertPos, DataRow _nProdRow, double _dMk_Qnt = 0, double _dMk_Total = 0, bool _bDivisionYn = false)
        {
            double dQty = 0;
            double dSupAmt = 0;

            int iPackQty = (int)_nProdRow["packqty"];
            int iBowlPackQty = (int)_nProdRow["bowlpackqty"];
            double dBox_Qty = 0;
            double dBowl_Qty = 0;
            double dPce_Qty = 0;

            double dPrice = 0;
            double dVAT = 0;
            double dTotal = 0;
            double dBoxPrice = 0;

            TaxType enTaxYn;
            TaxCalculateType enTaxType;

            // Split case: quantity 1 priced with the customer's price for the product on the
            // master's deal date. m_nRow_Cust must be loaded, or the lookups fail.
            if (_bDivisionYn)
            {
                dQty = 1;
                double[] prices = ProductTable.GetAllPrices(GVar.Db, int.Parse(_nProdRow["pcode"].ToString()), int.Parse(m_nRow_Cust["ocode"].ToString()));
                dPrice = FnPrice.GetCustPrice(
                                GVar.Db, int.Parse(_nProdRow["pcode"].ToString()), int.Parse(m_nRow_Cust["code"].ToString()), BizMode.SALE, int.Parse(m_nRow_Cust["ocode"].ToString())
                                , (DateTime)m_dtRowMain["dealdate"]
                                , (int)m_nRow_Cust["price_no"]
                                , prices[0], prices[1], prices[2]
                                , false, false, false);
                dTotal = dQty * dPrice;
            }
            else if (_dMk_Qnt == 0 && _dMk_Total == 0)
            {
                // rowtype 1 is the mapped product itself and takes the pending quantity and total
                // unchanged. A part row multiplies the pending quantity by its own quantity and
                // prices it per customer. For example, pending quantity 2 × part quantity 3 at
                // price 500 gives qty 6 and total 3000.
                if (_nProdRow["rowtype"].ToString() == "1")
                {
                    dQty = (double)m_dtRowStay["mk_qnt"];
                    dTotal = (double)m_dtRowStay["mk_total"];
                }
                else
                {
                    dQty = (double)m_dtRowStay["mk_qnt"] * double.Parse(_nProdRow["qty"].ToString());

                    double[] prices = ProductTable.GetAllPrices(GVar.Db, int.Parse(_nProdRow["pcode"].ToString()), int.Parse(m_nRow_Cust["ocode"].ToString()));
                    dPrice = FnPrice.GetCustPrice(
                                    GVar.Db, int.Parse(_nProdRow["pcode"].ToString()), int.Parse(m_nRow_Cust["code"].ToString()), BizMode.SALE, int.Parse(m_nRow_Cust["ocode"].ToString())
                                    , (DateTime)m_dtRowMain["dealdate"]
                                    , (int)m_nRow_Cust["price_no"]
                                    , prices[0], prices[1], prices[2]
                                    , false, false, false);
                    dTotal = dQty * dPrice;
                }
            }
            else
            {
                // Explicit values are used when either one is nonzero. Pair totals pass quantity 1
                // with the summed pending total, and weight-based extras pass a quantity with a
                // total of 0.
                dQty = _dMk_Qnt;
                dTotal = _dMk_Total;
            }

            // Splits the total quantity into box, bowl and piece counts using the product's pack
            // sizes.
            GMod.CalculateQtyToBox(dQty, iPackQty, iBowlPackQty, out dBox_Qty, out dBowl_Qty, out dPce_Qty);

            enTaxYn = (TaxType)Convert.ToSByte(_nProdRow["tax_yn"]);
            enTaxType = (TaxCalculateType)Convert.ToInt32(m_nRow_Cust["vattype"]);
            // Derives the unit price, supply amount and VAT from the line total and quantity,
            // using the product's tax type and the customer's VAT type.
            FnPrice.GetPriceAmtVatByTotal(dTotal, dQty, enTaxYn, enTaxType, out dPrice, out dSupAmt, out dVAT);

            // With the box-price add-on, the box price is the unit price times the pack size,
            // rounded half away from zero. For example, 120 × 10 gives 1200. Products without a
            // pack size use the unit price.
            if (GVar.ConfigDB.AddonBoxPrice)
            {
                if (iPackQty > 0)
                {
                    dBoxPrice = Math.Round(dPrice * iPackQty, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                }
                else
                {
                    dBoxPrice = dPrice;
                }
            }

            DataRow nNewRow = m_dbDet.GetNewRow(m_dtTable_Det, _insertPos);

            // A line of an unsaved master has a null midx; the detail insert receives m_dtRowMain
            // and links the two.
            if (m_dtRowMain["midx"] != DBNull.Value) { nNewRow["midx"] = (int)m_dtRowMain["midx"]; }
            else { nNewRow["midx"] = DBNull.Value; }
            nNewRow["pcode"] = _nProdRow["pcode"];
            nNewRow["pname"] = _nProdRow["pname"];
            nNewRow["pnorm"] = _nProdRow["pnorm"];

            nNewRow["pcode1"] = _nProdRow["pcode1"];
            nNewRow["pcode2"] = _nProdRow["pcode2"];
            nNewRow["pce_bcode1"] = _nProdRow["pce_bcode1"];

            nNewRow["packqty"] = _nProdRow["packqty"];
            nNewRow["bowlpackqty"] = _nProdRow["bowlpackqty"];
            nNewRow["unit"] = _nProdRow["unit"];
            nNewRow["buyprice"] = _nProdRow["buyprice"];
            nNewRow["saleprice"] = _nProdRow["saleprice"];
            nNewRow["baseprice"] = _nProdRow["baseprice"];
            nNewRow["tax_type"] = _nProdRow["tax_yn"];

            nNewRow["qty"] = dQty;
            nNewRow["price"] = dPrice;
            if (GVar.ConfigDB.AddonBoxPrice)
            {
                nNewRow["box_price"] = dBoxPrice;
            }
            nNewRow["pricetype"] = "기본단가";
            nNewRow["sup_amt"] = dSupAmt;
            nNewRow["vat"] = dVAT;
            nNewRow["dc"] = 0;
            nNewRow["tot_amt"] = dTotal;

            nNewRow["box_qty"] = dBox_Qty;
            nNewRow["bowl_qty"] = dBowl_Qty;
            nNewRow["pce_qty"] = dPce_Qty;

            nNewRow["data_creator"] = GVar.LoginUser.UserCode;
            nNewRow["data_updater"] = GVar.LoginUser.UserCode;

            // 창고정보 넣기
            if (m_dtTable_Det.Rows.Count <= 1) // 신규 id값을 가진 row 를 제외하고, 다른 row 가 없을 경우단 공장을 조회해서 넣는다.
            {
                nNewRow["scode"] = GVar.LoginUser.StoreHouseCode;
                nNewRow["sname"] = GVar.LoginUser.StoreHouseName;
                if (GVar.ConfigDB.AddonWms)
                {
                    nNewRow["rcode"] = 0;
                    nNewRow["rname"] = "(미지정)";
                    nNewRow["rccode"] = 0;
                    nNewRow["rcname"] = "(미지정)";
                }
            }
            else if (m_dtTable_Det.Rows.Count > 1)
            {
                DataRow nExistRow;

                // Otherwise the storehouse is copied from a neighbour: the row before it when the
                // new row is last, or the row after it when it was inserted in the middle. This
                // keeps inserted lines in their neighbours' storehouse.
                int row = m_dtTable_Det.Rows.IndexOf(nNewRow);

                if (row == m_dtTable_Det.Rows.Count - 1)
                {
                    nExistRow = m_dtTable_Det.Rows[m_dtTable_Det.Rows.Count - 2];
                }
                else
                {
                    nExistRow = m_dtTable_Det.Rows[row + 1];
                }
                nNewRow["scode"] = nExistRow["scode"];
                nNewRow["sname"] = nExistRow["sname"];

                if (GVar.ConfigDB.AddonWms)
                {
                    nNewRow["rcode"] = 0;
                    nNewRow["rname"] = "(미지정)";
                    nNewRow["rccode"] = 0;
                    nNewRow["rcname"] = "(미지정)";
                }
            }
            nNewRow["prod_wt"] = _nProdRow["prod_wt"];

            return nNewRow;
        }

        /// <summary>
        /// Appends or inserts an empty line for typing a product. Numeric fields are DBNull so the
        /// grid shows blank cells. dataview_In_Det_ShowingEditor uses the null pack sizes to block
        /// the box and bowl editors. The storehouse follows the same rule as in AddNewRow_Det_Add.
        /// </summary>
        private DataRow AddNewRow_Det_Base(int _insertPos = -1)
        {
            DataRow nNewRow = m_dbDet.GetNewRow(m_dtTable_Det, _insertPos);

            if (m_dtRowMain["midx"] != DBNull.Value) { nNewRow["midx"] = (int)m_dtRowMain["midx"]; }
            else { nNewRow["midx"] = DBNull.Value; }

            nNewRow["packqty"] = DBNull.Value;
            nNewRow["bowlpackqty"] = DBNull.Value;
            nNewRow["qty"] = DBNull.Value;
            nNewRow["price"] = DBNull.Value;
            if (GVar.ConfigDB.AddonBoxPrice)
            {
                nNewRow["box_price"] = DBNull.Value;
            }
            nNewRow["pricetype"] = DBNull.Value;
            nNewRow["sup_amt"] = DBNull.Value;
            nNewRow["vat"] = DBNull.Value;
            nNewRow["dc"] = DBNull.Value;
            nNewRow["tot_amt"] = DBNull.Value;

            nNewRow["box_qty"] = DBNull.Value;
            nNewRow["bowl_qty"] = DBNull.Value;
            nNewRow["pce_qty"] = DBNull.Value;

            nNewRow["data_creator"] = GVar.LoginUser.UserCode;
            nNewRow["data_updater"] = GVar.LoginUser.UserCode;

            // 창고정보 넣기
            if (m_dtTable_Det.Rows.Count <= 1) // 신규 id값을 가진 row 를 제외하고, 다른 row 가 없을 경우단 공장을 조회해서 넣는다.
            {
                nNewRow["scode"] = GVar.LoginUser.StoreHouseCode;
                nNewRow["sname"] = GVar.LoginUser.StoreHouseName;
                if (GVar.ConfigDB.AddonWms)
                {
                    nNewRow["rcode"] = 0;
                    nNewRow["rname"] = "(미지정)";
                    nNewRow["rccode"] = 0;
                    nNewRow["rcname"] = "(미지정)";
                }
            }
            else if (m_dtTable_Det.Rows.Count > 1)
            {
                DataRow nExistRow;

                int row = m_dtTable_Det.Rows.IndexOf(nNewRow);

                if (row == m_dtTable_Det.Rows.Count - 1)
                {
                    nExistRow = m_dtTable_Det.Rows[m_dtTable_Det.Rows.Count - 2];
                }
                else
                {
                    nExistRow = m_dtTable_Det.Rows[row + 1];
                }
                nNewRow["scode"] = nExistRow["scode"];
                nNewRow["sname"] = nExistRow["sname"];
                if (GVar.ConfigDB.AddonWms)
                {
                    nNewRow["rcode"] = 0;
                    nNewRow["rname"] = "(미지정)";
                    nNewRow["rccode"] = 0;
                    nNewRow["rcname"] = "(미지정)";
                }
            }
            // A weight of 0 keeps the blank row out of GetTotalProdWt.
            nNewRow["prod_wt"] = 0;

            return nNewRow;
        }

        /// <summary>
        /// Finds the product mapped to the pending row's name and option, skipping hidden products.
        /// If several mappings match, MAX picks the highest product code. The row carries rowtype
        /// 1, qty 1 and the prices of the master's office. Callers treat a null result as no
        /// mapping.
        /// </summary>
        private DataRow AddProdCode_Each()
        {
            string strSql = string.Empty;

            strSql = "SELECT";
            strSql += " 1 AS rowtype,";
            strSql += " p.code AS pcode,";
            strSql += " p.name AS pname, p.norm AS pnorm,";
            strSql += " p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.packqty,";
            strSql += " p.bowlpackqty, p.unit, d.buyprice, d.saleprice, d.baseprice, p.tax_yn, p.brameza_prod_part, 1 AS qty";
            strSql += ", p.prod_wt";
            strSql += " FROM";
            strSql += " (SELECT MAX(a.pcode) AS pcode FROM brameza_prod_stay_sync AS a";
            strSql += " INNER JOIN product_m AS p ON a.pcode = p.code";
            strSql += " WHERE";
            strSql += " a.prodname = '" + EscapeSql(m_dtRowStay["mk_pname"].ToString()) + "'";
            strSql += " AND a.opname = '" + EscapeSql(m_dtRowStay["mk_opname"].ToString()) + "'";
            strSql += " AND p.hidden = 0) AS a";
            strSql += " INNER JOIN product_m AS p ON p.code = a.pcode";
            strSql += " INNER JOIN product_d AS d ON p.code = d.pcode AND d.ocode = " + m_dtRowMain["ocode"].ToString();

            return GVar.Db.GetDataRow(strSql);
        }

        /// <summary>
        /// Returns the product itself as rowtype 1 with qty 1, then every part listed under its
        /// brameza_prod_part code in brameza_prod_part_d as rowtype 2 with the part's own qty.
        /// ORDER BY 1,2 puts the main product first, then the parts by product code. Parts without
        /// a price row for the office drop out of the join.
        /// </summary>
        private DataTable AddProdCode_Each_Part(DataRow _nRow)
        {
            string strSql = string.Empty;

            strSql = "SELECT";
            strSql += " 1 AS rowtype,";
            strSql += " p.code AS pcode,";
            strSql += " p.name AS pname, p.norm AS pnorm,";
            strSql += " p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.packqty,";
            strSql += " p.bowlpackqty, p.unit, d.buyprice, d.saleprice, d.baseprice, p.tax_yn, p.brameza_prod_part, 1 AS qty";
            strSql += ", p.prod_wt";
            strSql += " FROM";
            strSql += " product_m AS p";
            strSql += " INNER JOIN product_d AS d ON p.code = d.pcode AND d.ocode = " + m_dtRowMain["ocode"].ToString();
            strSql += " WHERE";
            strSql += " p.code = " + _nRow["pcode"].ToString();
            strSql += " UNION ALL";
            strSql += " SELECT";
            strSql += " 2 AS rowtype,";
            strSql += " p.code AS pcode,";
            strSql += " p.name AS pname, p.norm AS pnorm,";
            strSql += " p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.packqty,";
            strSql += " p.bowlpackqty, p.unit, d.buyprice, d.saleprice, d.baseprice, p.tax_yn, p.brameza_prod_part, b.qty";
            strSql += ", p.prod_wt";
            strSql += " FROM";
            strSql += " product_m AS p";
            strSql += " INNER JOIN";
            strSql += " (";
            strSql += " SELECT a.pcode, a.qty FROM brameza_prod_part_d AS a";
            strSql += " WHERE";
            strSql += " a.code = " + _nRow["brameza_prod_part"].ToString();
            strSql += " ORDER BY a.pcode, a.qty";
            strSql += " ) AS b ON p.code = b.pcode";
            strSql += " INNER JOIN product_d AS d ON p.code = d.pcode AND d.ocode = " + m_dtRowMain["ocode"].ToString();
            strSql += " ORDER BY 1,2";

            return GVar.Db.GetDataTable(strSql, true);
        }

        /// <summary>
        /// Pairs the pending rows and adds one line per mapped pair. Every ordered pair of distinct
        /// rows is listed; for example, 3 rows give 6 pairs: (0,1), (0,2), (1,0), (1,2), (2,0),
        /// (2,1). A pair is used only if neither midx has been used yet, so each pending row joins
        /// at most one saved line, and the first mapped order wins.
        /// </summary>
        private void AddProdCode_Total(int _insertPos)
        {
            string strSql = string.Empty;

            HashSet<string> uniqueMidxValues = new HashSet<string>(); // 이미 사용된 midx 값을 추적하기 위한 HashSet

            int n = m_dtTable.Rows.Count;
            // n × (n − 1) is the number of ordered pairs of distinct rows; with 0 or 1 pending
            // rows the array is empty and only the blank row is added.
            int arraySize = n * (n - 1); // 배열 크기 설정
            string[,] splitArray = new string[arraySize, 3]; // 결과를 저장할 배열 초기화

            // 배열에 데이터 채우기
            int index = 0;
            for (int i = 0; i < n; i++)
            {
                for (int j = 0; j < n; j++)
                {
                    if (i != j)
                    {
                        string mk_pname1 = m_dtTable.Rows[i]["mk_pname"].ToString();
                        string mk_pname2 = m_dtTable.Rows[j]["mk_pname"].ToString();
                        string strMk_pname = mk_pname1 + "+" + mk_pname2;
                        splitArray[index, 0] = strMk_pname;
                        splitArray[index, 1] = m_dtTable.Rows[i]["midx"].ToString();
                        splitArray[index, 2] = m_dtTable.Rows[j]["midx"].ToString();
                        index++;
                    }
                }
            }

            for (int i = 0; i < arraySize; i++)
            {
                // midx 값 체크
                if (!uniqueMidxValues.Contains(splitArray[i, 1]) && !uniqueMidxValues.Contains(splitArray[i, 2]))
                {
                    // A pair is matched on the combined "name1+name2" alone, without option names.
                    DataRow nBramezaSyncProd = null;
                    strSql = "SELECT";
                    strSql += " 1 AS rowtype,";
                    strSql += " p.code AS pcode,";
                    strSql += " p.name AS pname, p.norm AS pnorm,";
                    strSql += " p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.packqty,";
                    strSql += " p.bowlpackqty, p.unit, d.buyprice, d.saleprice, d.baseprice,  p.tax_yn, p.brameza_prod_part, 1 AS qty";
                    strSql += ", p.prod_wt";
                    strSql += " FROM";
                    strSql += " (SELECT MAX(a.pcode) AS pcode FROM brameza_prod_stay_sync AS a";
                    strSql += " INNER JOIN product_m AS p ON a.pcode = p.code";
                    strSql += " WHERE";
                    strSql += " a.prodname = '" + EscapeSql(splitArray[i, 0]) + "'";
                    strSql += " AND p.hidden = 0) AS a";
                    strSql += " INNER JOIN product_m AS p ON p.code = a.pcode";
                    strSql += " INNER JOIN product_d AS d ON p.code = d.pcode AND d.ocode = " + m_dtRowMain["ocode"].ToString();

                    nBramezaSyncProd = GVar.Db.GetDataRow(strSql);
                    // Both midx values are marked used only when the line was actually saved, so a
                    // failed pair leaves its rows free for later pairs.
                    if (nBramezaSyncProd != null && AddProdCode_Total_Det(_insertPos, nBramezaSyncProd, splitArray[i, 1], splitArray[i, 2]))
                    {
                        uniqueMidxValues.Add(splitArray[i, 1]);
                        uniqueMidxValues.Add(splitArray[i, 2]);
                    }
                }
            }

            AddNewRow_Det_Base(_insertPos);
        }

        /// <summary>
        /// Adds one saved line for a pending pair, at quantity 1 with a total equal to the two
        /// rows' mk_total values added together. For example, totals 1000 and 2500 give a 3500
        /// line. The midx column must be int and mk_total double, or Field&lt;T&gt; throws. If the
        /// master cannot be saved, the built row is removed.
        /// </summary>
        private bool AddProdCode_Total_Det(int _insertPos, DataRow _nRow, string _sMidx1, string _sMidx2)
        {
            bool rtnResult = false;
            double dQnt = 1;
            double dMk_Total = 0;

            int[] midxValues = new int[] { int.Parse(_sMidx1), int.Parse(_sMidx2) };
            dMk_Total = m_dtTable.AsEnumerable().Where(row => midxValues.Contains(row.Field<int>("midx"))).Sum(row => row.Field<double>("mk_total"));

            DataRow nNewRow = AddNewRow_Det_Add(_insertPos, _nRow, dQnt, dMk_Total);

            if (m_dtRowMain["midx"] == DBNull.Value)
            {
                // 마스터 정보 넣기
                if (!InsertMaster()) { rtnResult = false; }
                else { rtnResult = true; }
            }
            else { rtnResult = true; }

            if (rtnResult)
            {
                if (m_dbDet.InsertRow(nNewRow, m_dtRowMain)) { return true; }
                else { return false; }
            }
            else
            {
                nNewRow.Delete();
                return false;
            }
        }

        /// <summary>
        /// A column counts as a tab stop unless it is missing or its AllowEditing is explicitly
        /// False. A Default setting still counts as editable.
        /// </summary>
        private bool IsTabStopColumn(string _fieldName)
        {
            bool bResult = true;

            if (dataGrid_In_Det.Columns[_fieldName] == null) { return false; }
            if ((DevExpress.Utils.DefaultBoolean)dataGrid_In_Det.Columns[_fieldName].GetValue(ColumnBase.AllowEditingProperty) == DevExpress.Utils.DefaultBoolean.False) { bResult = false; }

            return bResult;
        }

        /// <summary>
        /// On Enter in an empty customer cell with an empty editor, the value is set to 1 and back
        /// to empty. This marks the editor as edited, so GridColumnCname_Validate still runs and
        /// opens the find window with no filter.
        /// </summary>
        private void dataview_In_Mst_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return) { return; }

            string[] arrTemp1 = { "comp_name" }; if (!arrTemp1.Contains(dataGrid_In_Mst.CurrentColumn.FieldName)) { return; }

            string code = string.Empty;
            string aliasTemp = string.Empty;
            if (dataGrid_In_Mst.GetFocusedValue() != null) { code = dataGrid_In_Mst.GetFocusedValue().ToString(); }
            if (dataGrid_In_Mst.View.ActiveEditor != null)
            {
                if (dataGrid_In_Mst.View.ActiveEditor.EditValue != null) { aliasTemp = dataGrid_In_Mst.View.ActiveEditor.EditValue.ToString(); }
            }

            if (code == string.Empty && aliasTemp == string.Empty && dataGrid_In_Mst.View.ActiveEditor != null)
            {
                dataGrid_In_Mst.View.ActiveEditor.EditValue = 1;
                dataGrid_In_Mst.View.ActiveEditor.EditValue = string.Empty;
            }
        }

        /// <summary>
        /// Only customer and deal date edits are handled. For a saved master, the row is validated
        /// and written through m_dbMst and sets the change flag. An unsaved master keeps the values
        /// locally until InsertMaster writes them.
        /// </summary>
        private void dataview_In_Mst_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            if (e.OldValue == e.Value) { return; }

            string[] arrTemp1 = { "comp_name", "dealdate" }; if (!arrTemp1.Contains(e.Column.FieldName)) { return; }

            dataGrid_In_Mst.GetRow(e.RowHandle);
            DataRow nRow = ((DataRowView)e.Row).Row;
            int ListIndex = dataGrid_In_Mst.GetListIndexByRowHandle(e.RowHandle);

            if (nRow["midx"] != DBNull.Value)
            {
                m_bChangeYn = true;

                if (!m_dbMst.IsValidInput(SaveMode.EDIT, nRow))
                {
                    if (m_dbDet.LastInvalidErrMessage != string.Empty) { MessageBox.Show(m_dbDet.LastInvalidErrMessage); }
                    else { MessageBox.Show(Properties.Resources.Str03985); }
                    nRow.RejectChanges();
                }

                if (!m_dbMst.UpdateRow(nRow)) { nRow.RejectChanges(); }
            }
            // Accepting the changes makes the current values the new originals for the next edit.
            m_dtTable_Mst.AcceptChanges();
        }

        private void dataview_In_Mst_GotFocus(object sender, RoutedEventArgs e)
        {
            // Opens the editor as soon as the grid gets focus, so the user can type without an
            // extra click.
            if (m_dtTable_Mst != null && m_dtTable_Mst.Rows.Count >= 1 && dataview_In_Mst.ActiveEditor == null) { dataview_In_Mst.ShowEditor(); }
        }

        private void dataview_In_Mst_ShownEditor(object sender, EditorEventArgs e)
        {
            DataRowView rowv = e.Row as DataRowView;

            // Selecting the text is queued on the dispatcher so it runs after the editor has
            // finished showing its value.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                e.Editor.SelectAll();
            }));
        }
        //----------------------------------------------------------------------------------------------------
        #region GridColumn_Validate
        private void GridColumn_Sname_Validate(object sender, GridCellValidationEventArgs e)
        {
            var findW_Params = new StoreHousesFindWindow.Params((e.Value == null) ? string.Empty : e.Value.ToString());
            findW_Params.Ocode = int.Parse(m_dtRowMain["ocode"].ToString());

            DataRow nRow = (DataRow)TableBase.ShowFindWindow(new J3Main.DbObject.StoreHousesTable.DataFind(), findW_Params, Window.GetWindow(this));
            if (nRow != null)
            {
                DataRow nRowDet = ((DataRowView)e.Row).Row;
                nRowDet["scode"] = nRow["code"];
                dataGrid_In_Det.View.ActiveEditor.EditValue = nRow["name"];
                if (GVar.ConfigDB.AddonWms)
                {
                    nRowDet["rcode"] = 0;
                    nRowDet["rname"] = "(미지정)";
                    nRowDet["rccode"] = 0;
                    nRowDet["rcname"] = "(미지정)";
                }
            }
            else
            {
                dataGrid_In_Det.View.HideEditor();
                if (dataGrid_In_Det.IsEnterKeyPressed) { dataGrid_In_Det.StayCurrentCell(e); }
            }

        }
        /// <summary>
        /// Rack search is limited to the storehouse stored on this line. Picking a rack resets the
        /// case, which belongs to a rack.
        /// </summary>
        private void GridColumn_Rname_Validate(object sender, GridCellValidationEventArgs e)
        {
            if (!GVar.ConfigDB.AddonWms) { return; }

            var findW_Params = new WmsRackFindWindow.Params((e.Value == null) ? string.Empty : e.Value.ToString());
            findW_Params.Scode = (int)m_dtTable_Det.Rows[dataGrid_In_Det.GetListIndexByRowHandle(e.RowHandle)]["scode"];

            DataRow nRow = (DataRow)TableBase.ShowFindWindow(new J3Main.DbObject.WmsRackTable.DataFind(), findW_Params, Window.GetWindow(this));
            if (nRow != null)
            {
                DataRow nRowDet = ((DataRowView)e.Row).Row;
                nRowDet["rcode"] = nRow["code"];
                dataGrid_In_Det.View.ActiveEditor.EditValue = nRow["name"];
                nRowDet["rccode"] = 0;
                nRowDet["rcname"] = "(미지정)";
            }
            else
            {
                dataGrid_In_Det.View.HideEditor();
                if (dataGrid_In_Det.IsEnterKeyPressed) { dataGrid_In_Det.StayCurrentCell(e); }
            }
        }
        /// <summary>
        /// Case search is limited to the rack stored on this line; the row must already have a
        /// numeric rcode.
        /// </summary>
        private void GridColumn_RCname_Validate(object sender, GridCellValidationEventArgs e)
        {
            if (!GVar.ConfigDB.AddonWms) { return; }

            var findW_Params = new WmsRackCaseFindWindow.Params((e.Value == null) ? string.Empty : e.Value.ToString());
            findW_Params.Rcode = (int)m_dtTable_Det.Rows[dataGrid_In_Det.GetListIndexByRowHandle(e.RowHandle)]["rcode"];

            DataRow nRow = (DataRow)TableBase.ShowFindWindow(new J3Main.DbObject.WmsRackCaseTable.DataFind(), findW_Params, Window.GetWindow(this));
            if (nRow != null)
            {
                DataRow nRowDet = ((DataRowView)e.Row).Row;
                nRowDet["rccode"] = nRow["code"];
                dataGrid_In_Det.View.ActiveEditor.EditValue = nRow["name"];
            }
            else
            {
                dataGrid_In_Det.View.HideEditor();
                if (dataGrid_In_Det.IsEnterKeyPressed) { dataGrid_In_Det.StayCurrentCell(e); }
            }
        }

        /// <summary>
        /// Runs the product find window for a detail line. A saved row (key above 0) allows one
        /// pick, which replaces its product. A blank row allows several picks. Only the first pick
        /// is applied here. dataview_In_Det_CellValueChanged then saves it and fills the remaining
        /// picks into new rows.
        /// </summary>
        private void GridColumn_Pname_Validate(object sender, GridCellValidationEventArgs e)
        {
            DataRowView rowv = (DataRowView)e.Row;
            int ListIndex = dataGrid_In_Det.GetListIndexByRowHandle(e.RowHandle);

            // Saved rows carry positive keys; blank rows carry keys of 0 or below, as
            // DeleteDetail_Det's check for a negative key also assumes.
            bool rowStatus = ((int)rowv[m_dbDet.KeyField2] > 0);

            string strInputV = e.Value == null ? string.Empty : e.Value.ToString();
            //-----------------------------------------------------------------
            if (!Convert.ToBoolean(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                // The full or simple find window is chosen by the PC setting "상품검색창약식호출". Both get
                // the same customer, office, storehouse and date so they can show the customer's
                // prices.
                var findW_Params = new ProductFindWindow.Params(strInputV);
                findW_Params.IsAllowMultiSelect = !rowStatus;
                findW_Params.IsAllowProdAddNew = true;
                findW_Params.Ccode = (int)m_dtRowMain["ccode"];
                findW_Params.BizMode = BizMode.SALE;
                findW_Params.Ocode = (int)m_dtRowMain["ocode"];
                findW_Params.Scode = (int)rowv["scode"];
                findW_Params.IsGetByBarCode = true;
                findW_Params.DealDate = Convert.ToDateTime(m_dtRowMain["dealdate"].ToString());
                findW_Params.IsQtyDefaultZero = true;

                // 세트 상품만 리스트에 나오도록 하기 위한 Local parameter 선언
                if (GVar.ConfigDB.AddonProductSet)
                {
                    // With the set-product add-on, set products can only be picked into a new
                    // line. A saved line cannot be switched to a set.
                    findW_Params.IsProdSetNoSelect = rowStatus && GVar.ConfigDB.ProductSetType == 0;
                    findW_Params.IsProdSetMulti = GVar.ConfigDB.ProductSetType == 0;
                }
                if (GVar.ConfigDB.AddonBoxManage2 && GVar.ConfigDB.AddonIsProdSetMulti_BoxManage2)
                {
                    findW_Params.IsProdSetMulti_BoxManage2 = GVar.ConfigDB.ProductSetType_BoxManage2 == 0;
                }
                IFindBox findW_DB = new ProductTable.DataFind();
                m_prodFindedTable = TableBase.ShowMuitiFindWindow(findW_DB, findW_Params, Window.GetWindow(this));
            }
            else
            {
                var findW_Params = new ProductInformalFindWindow.Params(strInputV);
                findW_Params.IsAllowMultiSelect = !rowStatus;
                findW_Params.IsAllowProdAddNew = true;
                if (GVar.ConfigDB.AddonAllalor) { findW_Params.IsAllalorProdSerch = true; }
                findW_Params.Ccode = (int)m_dtRowMain["ccode"];
                findW_Params.BizMode = BizMode.SALE;
                findW_Params.Ocode = (int)m_dtRowMain["ocode"];
                findW_Params.Scode = (int)rowv["scode"];
                findW_Params.IsGetByBarCode = true;
                findW_Params.DealDate = Convert.ToDateTime(m_dtRowMain["dealdate"].ToString());
                findW_Params.IsQtyDefaultZero = true;

                // 세트 상품만 리스트에 나오도록 하기 위한 Local parameter 선언
                if (GVar.ConfigDB.AddonProductSet)
                {
                    findW_Params.IsProdSetNoSelect = rowStatus && GVar.ConfigDB.ProductSetType == 0;
                    findW_Params.IsProdSetMulti = GVar.ConfigDB.ProductSetType == 0;
                }
                if (GVar.ConfigDB.AddonBoxManage2 && GVar.ConfigDB.AddonIsProdSetMulti_BoxManage2)
                {
                    findW_Params.IsProdSetMulti_BoxManage2 = GVar.ConfigDB.ProductSetType_BoxManage2 == 0;
                }

                IFindBox findW_DB = new ProductTable.DataFind();
                m_prodFindedTable = TableBase.ShowMuitiFindWindow(findW_DB, findW_Params, Window.GetWindow(this));
            }

            if (m_prodFindedTable != null && m_prodFindedTable.Rows.Count > 0)
            {
                // For a saved row the forced flag makes the next change event recalculate, even if
                // the product name shown stays the same.
                if (rowStatus) { m_bForceCellValueChanged = true; }
                if (!InputProduct(ListIndex, m_prodFindedTable.Rows[0], true))
                {
                    m_bForceCellValueChanged = false;
                    dataGrid_In_Det.View.HideEditor();
                    if (dataGrid_In_Det.IsEnterKeyPressed) { dataGrid_In_Det.StayCurrentCell(e); return; }
                }
            }
            else
            {
                dataGrid_In_Det.View.HideEditor();
                if (dataGrid_In_Det.IsEnterKeyPressed) { dataGrid_In_Det.StayCurrentCell(e); }
            }
        }

        #endregion
        /// <summary>
        /// The work is queued on the dispatcher so it runs after the button click has finished
        /// inside the editor.
        /// </summary>
        private void ButtonEditSettings_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(CellButtonClick));
        }

        /// <summary>
        /// Empties the active editor (setting it to 1 first if it is already empty, so a change is
        /// seen), then closes and reopens it. Closing runs the column validation, which opens the
        /// find window with no filter.
        /// </summary>
        private void CellButtonClick()
        {
            if (dataGrid_In_Det.View.ActiveEditor == null) { return; }

            if (Convert.ToString(dataGrid_In_Det.View.ActiveEditor.EditValue) == string.Empty)
            {
                dataGrid_In_Det.View.ActiveEditor.EditValue = 1;
            }

            dataGrid_In_Det.View.ActiveEditor.EditValue = string.Empty;
            dataGrid_In_Det.View.CloseEditor();
            dataGrid_In_Det.View.ShowEditor();
        }

        /// <summary>
        /// Fills a detail row from a picked product. A saved row keeps its quantity; a new one
        /// takes the pick's quantity. The price is the customer's price, and its kind is recorded
        /// through inputPriceType: 2 for special, 3 for multi, 4 for event, 5 for special discount,
        /// and 1 otherwise. Amounts and any discount are then computed, and true is returned.
        /// </summary>
        private bool InputProduct(int _listindex, DataRow _prodFindedRow, bool _isActiveEditor)
        {
            DataRow rowDet = m_dtTable_Det.Rows[_listindex];
            bool rowStatus = ((int)rowDet[m_dbDet.KeyField2] > 0);

            int iOcode = (int)m_dtRowMain["ocode"];
            int iCcode = (int)m_dtRowMain["ccode"];
            int iPcode = (int)_prodFindedRow["code"];

            double dQty;
            if (rowStatus) { dQty = (double)rowDet["qty"]; }
            else { dQty = Convert.ToDouble(_prodFindedRow["qty"]); }

            int iPackQty = (int)_prodFindedRow["packqty"];
            int iBowlPackQty = (int)_prodFindedRow["bowlpackqty"];
            double dBox_Qty; double dBowl_Qty; double dPce_Qty;
            GMod.CalculateQtyToBox(dQty, iPackQty, iBowlPackQty, out dBox_Qty, out dBowl_Qty, out dPce_Qty);

            // FnPrice.EmptyChecker.Check runs on the first product input of the window only.
            if (!m_isRefreshEmptyChecker) { FnPrice.EmptyChecker.Check(); m_isRefreshEmptyChecker = true; }

            double dPrice = 0; bool bSpecialPriceYn = false; bool bMultiPriceYn = false;
            dPrice = FnPrice.GetCustPrice(GVar.Db, iPcode, iCcode, BizMode.SALE, iOcode
                                            , Convert.ToDateTime(m_dtRowMain["dealdate"].ToString())
                                            , (int)m_nRow_Cust["price_no"]
                                            , (double)_prodFindedRow["buyprice"], (double)_prodFindedRow["saleprice"], (double)_prodFindedRow["baseprice"]
                                            , false, false, false);
            bSpecialPriceYn = FnPrice.LastPriceKind == FnPrice.PriceKind.SPECIAL;
            if (bSpecialPriceYn) { ProductTable.inputPriceType(rowDet, 2); }
            else { ProductTable.inputPriceType(rowDet, 1); }

            bMultiPriceYn = FnPrice.LastPriceKind == FnPrice.PriceKind.MULTI;
            if (bMultiPriceYn)
            {
                if (GVar.ConfigDB.g_iMPriceSelection == 1)
                {
                    ProductTable.inputPriceType(rowDet, 3, "", GVar.ConfigDB.g_iMultiPriceNo, BizMode.SALE);
                }
                else { ProductTable.inputPriceType(rowDet, 3, "", (int)m_nRow_Cust["price_no"], BizMode.SALE); }
            }

            if (FnPrice.LastPriceKind == FnPrice.PriceKind.EVENT) { ProductTable.inputPriceType(rowDet, 4); }

            double dSupAmt = 0; double dVAT = 0; double dTot = 0;
            double dDc = 0;

            TaxType enTaxYn = (TaxType)Convert.ToSByte(_prodFindedRow["tax_yn"]);
            TaxCalculateType enTaltype = (TaxCalculateType)Convert.ToInt32(m_nRow_Cust["vattype"]);

            // The box price follows the new unit price. For example, price 120 with pack size 10
            // gives 1200. Products without a pack size use the unit price.
            if (GVar.ConfigDB.AddonBoxPrice)
            {
                if (iPackQty != 0)
                {
                    rowDet["box_price"] = Math.Round(dPrice * iPackQty, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                }
                else
                {
                    rowDet["box_price"] = dPrice;
                }
            }

            // A price of 0 leaves supply amount, VAT, total and discount at 0.
            if (dPrice != 0)
            {
                double dTotalAmt = 0;

                // In box-price mode the amount is boxes × box price + bowl portion + pieces × unit
                // price. For example, 2 × 1200 + 3 × 120 = 2760 when there are no bowls. Otherwise
                // it is quantity × price, rounded to the amount decimals.
                if (GVar.ConfigDB.AddonBoxPrice)
                {
                    double dBoxQty = 0; double dPrice_PackQty = 0; double dPrice_PceBcode1 = 0;

                    dBoxQty = dBox_Qty * (double)rowDet["box_price"];
                    dPrice_PackQty = iBowlPackQty * dBowl_Qty * dPrice;
                    dPrice_PceBcode1 = dPce_Qty * dPrice;

                    dTotalAmt = Math.Round(dBoxQty + dPrice_PackQty + dPrice_PceBcode1, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                }
                else
                {
                    dTotalAmt = Math.Round(dQty * dPrice, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                }

                FnPrice.GetAmtVatTot(dTotalAmt, enTaxYn, enTaltype, out dSupAmt, out dVAT, out dTot);

                double dDcRate;
                bool bSpecialDcYn;

                dDcRate = FnPrice.GetAllDiscount(GVar.Db, BizMode.SALE, Convert.ToDateTime(m_dtRowMain["dealdate"].ToString())
                                                , iCcode, iPcode, (double)m_nRow_Cust["sale_dcrate"]
                                                , dQty, dPrice, bSpecialPriceYn, dTot, out bSpecialDcYn, bMultiPriceYn);
                // A special discount replaces the unit price, and the amount is recomputed with no
                // discount. Any other nonzero result is passed to GetAmtVatTot as a discount on
                // quantity × price.
                if (bSpecialDcYn)
                {
                    dPrice = dDcRate;
                    dTotalAmt = Math.Round(dQty * dPrice, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);

                    FnPrice.GetAmtVatTot(dTotalAmt, enTaxYn, enTaltype, out dSupAmt, out dVAT, out dTot, 0);
                    ProductTable.inputPriceType(rowDet, 5);
                }
                else
                {
                    dDc = dDcRate;
                    if (dDc != 0)
                    {
                        dTotalAmt = Math.Round(dQty * dPrice, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                        FnPrice.GetAmtVatTot(dTotalAmt, enTaxYn, enTaltype, out dSupAmt, out dVAT, out dTot, dDc);
                    }
                }
            }

            rowDet["pcode"] = iPcode;// 입력
            rowDet["pcode1"] = _prodFindedRow["code1"];
            rowDet["pcode2"] = _prodFindedRow["code2"];
            rowDet["pce_bcode1"] = _prodFindedRow["pce_bcode1"];
            // During validation the name goes through the active editor, so the editor's commit
            // carries it. From the insert loop there is no editor, so the row is written directly.
            if (_isActiveEditor) { dataGrid_In_Det.View.ActiveEditor.EditValue = _prodFindedRow["name"]; }
            else { rowDet["pname"] = _prodFindedRow["name"]; }
            rowDet["pnorm"] = _prodFindedRow["norm"];
            rowDet["tax_yn"] = _prodFindedRow["tax_yn"];
            // A zero-tax customer turns a normal-tax product into a zero-tax line. Otherwise the
            // line keeps the product's tax type.
            if (enTaltype == TaxCalculateType.ZERO_TAX && enTaxYn == TaxType.NORMAL_TAX) { rowDet["tax_type"] = TaxType.ZERO_TAX; }
            else { rowDet["tax_type"] = _prodFindedRow["tax_yn"]; }
            rowDet["buyprice"] = _prodFindedRow["buyprice"];
            rowDet["saleprice"] = _prodFindedRow["saleprice"];
            rowDet["baseprice"] = _prodFindedRow["baseprice"];
            rowDet["packqty"] = iPackQty;
            rowDet["bowlpackqty"] = iBowlPackQty;
            rowDet["box_qty"] = dBox_Qty;
            rowDet["bowl_qty"] = dBowl_Qty;
            rowDet["pce_qty"] = dPce_Qty;
            rowDet["qty"] = dQty;
            rowDet["price"] = dPrice;
            rowDet["sup_amt"] = dSupAmt;
            rowDet["vat"] = dVAT;
            rowDet["dc"] = dDc;
            rowDet["tot_amt"] = dTot;

            return true;
        }

        /// <summary>
        /// Returns the customer row only when exactly one row matches the code, and null otherwise.
        /// sale_price_no is aliased to price_no, which every price call reads.
        /// </summary>
        private DataRow GetCustInfo(string _sCcode)
        {
            string strSql = string.Empty;

            DataTable dtCust = null;
            DataRow nRow = null;

            strSql = "SELECT a.code, a.code1, a.ocode, a.comp_name, a.comp_alias, a.vattype, a.sale_price_no as price_no, a.buy_dcrate, a.sale_dcrate FROM customers AS a";
            strSql += " WHERE ";
            strSql += " a.code = " + _sCcode;

            dtCust = GVar.Db.GetDataTable(strSql, true, true);
            if (dtCust == null) { return null; }

            if (dtCust.Rows.Count == 1) { nRow = dtCust.Rows[0]; }

            return nRow;
        }

        private void dataview_In_Det_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return) { return; }

            if (dataGrid_In_Det.View.ActiveEditor == null) { return; }

            // Same Enter handling as in the master grid, for the product and storehouse cells, so
            // pressing Enter on an empty cell still opens its find window.
            string[] arrTemp1 = { "pname", "sname" };
            if (!arrTemp1.Contains(dataGrid_In_Det.CurrentColumn.FieldName)) { return; }

            string code = string.Empty;
            string aliasTemp = string.Empty;
            if (dataGrid_In_Det.GetFocusedValue() != null) { code = dataGrid_In_Det.GetFocusedValue().ToString(); }
            if (dataGrid_In_Det.View.ActiveEditor != null)
            {
                if (dataGrid_In_Det.View.ActiveEditor.EditValue != null) { aliasTemp = dataGrid_In_Det.View.ActiveEditor.EditValue.ToString(); }
            }

            if (code == string.Empty && aliasTemp == string.Empty)
            {
                dataGrid_In_Det.View.ActiveEditor.EditValue = 1;
                dataGrid_In_Det.View.ActiveEditor.EditValue = string.Empty;
            }
        }


        private void dataview_In_Det_GotFocus(object sender, RoutedEventArgs e)
        {
            // When only the blank row exists, the editor opens at once so a product can be typed
            // right away.
            if (m_dtTable_Det != null && m_dtTable_Det.Rows.Count == 1 && dataview_In_Det.ActiveEditor == null) { dataview_In_Det.ShowEditor(true); }
            m_bFirstGridFocus = false;
        }

        private void dataview_In_Det_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            DataRowView rowv = e.Row as DataRowView;

            // Box and bowl counts are editable only when the product has that pack size. A blank
            // row's DBNull pack sizes also block them.
            if (e.Column == col2_box_qty)
            {
                if (rowv["packqty"] == DBNull.Value || (int)rowv["packqty"] == 0) { e.Cancel = true; }
            }
            else if (e.Column == col2_bowl_qty)
            {
                if (rowv["bowlpackqty"] == DBNull.Value || (int)rowv["bowlpackqty"] == 0) { e.Cancel = true; }
            }
        }
        /// <summary>
        /// Validates and inserts m_dtRowMain, linked to the focused pending row. The change flag is
        /// set first, so a refused insert still counts as a change. The callers only go on to save
        /// detail lines when this returns true.
        /// </summary>
        private bool InsertMaster()
        {
            // 마스터 정보 넣기
            m_bChangeYn = true;

            if (!m_dbMst.IsValidInput(SaveMode.ADDNEW, m_dtRowMain))
            {
                if (m_dbDet.LastInvalidErrMessage != string.Empty) { MessageBox.Show(m_dbDet.LastInvalidErrMessage); }
                else { MessageBox.Show(Properties.Resources.Str03985); }
                return false;
            }

            if (!m_dbMst.InsertRow(m_dtRowMain, m_dtRowStay)) { return false; }
            return true;
        }

        private void dataview_In_Det_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // The grid sets this flag while it writes values that must not run the recalculation
            // below.
            if (dataGrid_In_Det.isCellValueChangedNotEvent) { return; }

            object value = e.Value;
            DataRow rowDet = ((DataRowView)e.Row).Row;
            int iListIndex = dataGrid_In_Det.GetListIndexByRowHandle(e.RowHandle);
            string FieldName = e.Column.FieldName;

            // wait_m_b2b_stay_sale 에서 하나씩 선택해서 한 건씩 저장하는 경우는 신규입력에서 빠진 값 강제 입력
            if (value == DBNull.Value)
            {
                // A cleared cell gets the not-null default for the column's data type, and that
                // value is written back to the row.
                value = GVar.Db.GetDbNotNullValue(m_dtTable_Det.Columns[e.Column.FieldName].DataType);
                rowDet[e.Column.FieldName] = value;
            }
            // An unchanged value is ignored unless a product replacement forced this run.
            if (e.OldValue == value || e.OldValue.Equals(value))
            {
                // 사양상품(세트상품)의 경우 이벤트 동작을 위해 무조건 수행
                if (!m_bForceCellValueChanged) { return; }
            }
            m_bForceCellValueChanged = false;

            // For an unsaved line, only a product name change matters. The master is saved first
            // if needed. If that fails, the line is removed and a new blank row is appended.
            if (rowDet.RowState == DataRowState.Added)
            {
                if (e.Column.FieldName != "pname") { return; }

                if (m_dtRowMain["midx"] == DBNull.Value && !InsertMaster())
                {
                    rowDet.Delete();
                    AddNewRow_Det();
                }
                else
                {
                    ProgressDialog progressDialog = null;
                    // The progress dialog appears only when several products were picked.
                    if (m_prodFindedTable != null && m_prodFindedTable.Rows.Count > 1)
                    {
                        progressDialog = new ProgressDialog();
                        progressDialog.Show(Owner, Properties.Resources.Str04074, m_prodFindedTable.Rows.Count);
                    }
                    int iInsertCount = 0;
                    int iInsertCount2 = 0;
                    DataRow nRow = rowDet;
                    // Each pass validates and saves one line. If the line was the last row, a new
                    // blank row is appended; otherwise, while picks remain, a row is inserted
                    // after it. The next row is then filled with the next pick. For example, 3
                    // picks typed into the last row at index 4 save rows 4, 5 and 6 and leave a
                    // blank row at 7.
                    while (true)
                    {
                        m_bChangeYn = true;

                        if (!m_dbDet.IsValidInput(SaveMode.ADDNEW, nRow))
                        {
                            if (m_dbDet.LastInvalidErrMessage != string.Empty) { MessageBox.Show(m_dbDet.LastInvalidErrMessage); }
                            else { MessageBox.Show(Properties.Resources.Str03985); }
                            // After a validation failure the changed cell is restored and the loop
                            // stops. Lines saved earlier stay saved.
                            nRow[e.Column.FieldName] = e.OldValue;
                            break;
                        }

                        if (!m_dbDet.InsertRow(nRow, m_dtRowMain)) { break; }

                        iInsertCount++;

                        // 이미 입력된 상품이므로 새 행 입력
                        if (iListIndex == m_dtTable_Det.Rows.Count - 1) { AddNewRow_Det(); }
                        else if (iInsertCount2 < m_prodFindedTable.Rows.Count - 1)
                        {
                            AddNewRow_Det(iListIndex + 1);			// 화면을 새로고침하는 효과
                        }
                        iInsertCount2++;

                        // The loop ends when every picked product has a saved line, or when no
                        // find result is present.
                        if (m_prodFindedTable == null || iInsertCount2 >= m_prodFindedTable.Rows.Count) { break; }

                        iListIndex++;
                        nRow = m_dtTable_Det.Rows[iListIndex];
                        if (!InputProduct(iListIndex, m_prodFindedTable.Rows[iInsertCount2], false)) { break; }
                        if (progressDialog != null) { progressDialog.Increase(); }
                    }
                    if (progressDialog != null) { progressDialog.Close(); }

                    // Records the keys of the first and last lines saved. For multiple inserts the
                    // first one is iInsertCount − 1 rows before the last.
                    if (iInsertCount == 1)
                    {
                        m_InsertedSeq1 = (int)m_dtTable_Det.Rows[iListIndex][m_dbDet.KeyField2];
                        m_InsertedSeq2 = m_InsertedSeq1;
                    }
                    else if (iInsertCount > 1)
                    {
                        m_InsertedSeq1 = (int)m_dtTable_Det.Rows[iListIndex - iInsertCount + 1][m_dbDet.KeyField2];
                        m_InsertedSeq2 = (int)m_dtTable_Det.Rows[iListIndex][m_dbDet.KeyField2];
                    }
                    // After a multiple insert, the "다중등록후새줄포커스" setting sets the flag that asks
                    // for focus on the final row.
                    if (iInsertCount > 1 && m_cfgForm.GetValue("다중등록후새줄포커스", "False") == "True") { m_bMoveLastRow = true; }
                }
            }
            else
            {
                // 이벤트가 중복으로 선언된  AddNewRow_Det(iListIndex) 등에 의해서 AcceptChanges 과정에서 null인 상태에서 등록되어 DB 업데이트 과정에서 에러 생기는 현상 방지
                if (rowDet.RowState == DataRowState.Unchanged && rowDet.HasVersion(DataRowVersion.Proposed)) { rowDet.EndEdit(); }

                // From here on, the row is a saved line, so its product code and the master's
                // customer and date are valid ints and dates.
                int pcode = (int)rowDet["pcode"];
                int ccode = (int)m_dtRowMain["ccode"];
                DateTime dealDate = Convert.ToDateTime(m_dtRowMain["dealdate"].ToString());

                double dPrice, dDcRat;
                switch (e.Column.FieldName)
                {
                    // A price below the sale price, or below the buy price for users allowed to
                    // see it, only triggers a warning. The typed price is kept. Product code 1 and
                    // below are excluded.
                    case "price":
                        dPrice = (double)value;
                        if (pcode > 1)
                        {
                            if (GVar.ConfigDB.OptLowPriceAlarm)
                            {
                                if (dPrice < (double)rowDet["saleprice"])
                                {
                                    MsgBox.ShowInformation(string.Format(Properties.Resources.Str07023, Properties.Resources.Str01399), "");
                                }
                            }

                            if (GVar.ConfigDB.OptLowPriceAlarmBuy)
                            {
                                if (GVar.Auth.IsShowBuyPrice)
                                {
                                    if (dPrice < ((double)rowDet["buyprice"]))
                                    {
                                        MsgBox.ShowInformation(string.Format(Properties.Resources.Str07023, Properties.Resources.Str01397), "");
                                    }
                                }
                            }
                        }
                        break;
                    // With OptSpecialDcInputType 1, the typed discount is a percentage and is
                    // turned into an amount. A value of 100 or more asks first, and answering Yes
                    // keeps the typed number as the amount.
                    case "dc":
                        dDcRat = (double)value;

                        if (GVar.ConfigDB.OptSpecialDcInputType == 1)
                        {
                            bool bWork = true;
                            if (dDcRat >= 100)
                            {
                                if (MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04347, dDcRat), Properties.Resources.Str03887, true) == MessageBoxResult.Yes) { bWork = false; }
                            }
                            if (bWork)
                            {
                                // Type 0 takes the percentage of supply + VAT + the previous
                                // discount, which is the pre-discount total. For example, 10 % of
                                // 10000 + 1000 + 0 gives 1100 before DiscountRoundUpDown. The
                                // other type uses the supply amount only.
                                if (GVar.ConfigDB.OptDcApplyAmtType == 0)
                                {
                                    dDcRat = Math.Round((double)((double)rowDet["sup_amt"] + (double)rowDet["vat"] + (double)rowDet["dc", DataRowVersion.Original]) * (dDcRat / 100), GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);

                                    dDcRat = FnPrice.DiscountRoundUpDown(dDcRat);

                                    rowDet["dc"] = dDcRat;
                                }
                                else
                                {
                                    dDcRat = Math.Round((double)rowDet["sup_amt"] * (dDcRat / 100), GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);

                                    dDcRat = FnPrice.DiscountRoundUpDown(dDcRat);

                                    rowDet["dc"] = dDcRat;
                                }
                            }
                        }
                        break;
                }
                // If recalculation or saving fails, every unaccepted change on the row is rolled
                // back, including derived fields.
                if (!UpdateDetail_Det(rowDet, e.Column.FieldName, iListIndex)) { rowDet.RejectChanges(); }
            }
        }
        /// <summary>
        /// Recalculates the fields that depend on the edited column, then validates the row and
        /// writes it through m_dbDet. Returns false when a calculation refuses the edit, when
        /// validation fails, or when the write fails. The row must have an Original version, which
        /// a saved and accepted line has.
        /// </summary>
        private bool UpdateDetail_Det(DataRow _dtRow, String _fieldName, int _listindex)
        {
            int rowHandle = dataGrid_In_Det.GetRowHandleByListIndex(_listindex);
            int p_code_original = (int)_dtRow["pcode", DataRowVersion.Original];
            double tot_amt_original = (double)_dtRow["tot_amt", DataRowVersion.Original];
            double sup_amt_original = (double)_dtRow["sup_amt", DataRowVersion.Original];

            double qty_original = (double)_dtRow["qty", DataRowVersion.Original];

            int iPackQty = (int)_dtRow["packqty"];
            int iBowlPackQty = (int)_dtRow["bowlpackqty"];
            double dBox = (double)_dtRow["box_qty"];
            double dBowl = (double)_dtRow["bowl_qty"];
            double dPce = (double)_dtRow["pce_qty"];
            double dBox_Qty; double dBowl_Qty; double dPce_Qty;
            double dQty = (double)_dtRow["qty"];

            _dtRow["data_updater"] = GVar.LoginUser.UserCode;

            // Whenever the price changes, the box price is recomputed as price × pack size, or
            // equals the price when there is no pack size.
            if (GVar.ConfigDB.AddonBoxPrice && _fieldName == "price")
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

            switch (_fieldName)
            {
                case "box_qty":
                case "bowl_qty":
                case "pce_qty":
                    // A box, bowl or piece edit rebuilds the total quantity. Nothing else changes
                    // when that total equals the stored quantity.
                    GMod.CalculateBoxToQty(iPackQty, iBowlPackQty, dBox, dBowl, dPce, out dQty);
                    if (dQty != qty_original)
                    {
                        if (!GVar.ConfigDB.OptBoxInput)
                        {
                            // Unless free box input is allowed, piece or bowl counts at or above
                            // their pack size are normalised back into larger units.
                            if ((iPackQty > 0 && Math.Abs(dPce) >= iPackQty) || (iBowlPackQty > 0 && Math.Abs(dBowl) >= iBowlPackQty))
                            {
                                GMod.CalculateQtyToBox(dQty, iPackQty, iBowlPackQty, out dBox_Qty, out dBowl_Qty, out dPce_Qty);
                                if (dBox_Qty != dBox) { _dtRow["box_qty"] = dBox_Qty; }
                                if (dBowl_Qty != dBowl) { _dtRow["bowl_qty"] = dBowl_Qty; }
                                if (dPce_Qty != dPce) { _dtRow["pce_qty"] = dPce_Qty; }
                            }
                        }
                        _dtRow["qty"] = dQty;
                        CellValueChanged_QtyOrPrice(_dtRow, "qty");
                    }
                    break;
                case "qty":
                    // A quantity edit re-splits the quantity into box, bowl and piece counts. Only
                    // the counts that changed are written, and then the amounts are recomputed.
                    GMod.CalculateQtyToBox(dQty, iPackQty, iBowlPackQty, out dBox_Qty, out dBowl_Qty, out dPce_Qty);
                    if (dBox_Qty != dBox) { _dtRow["box_qty"] = dBox_Qty; }
                    if (dBowl_Qty != dBowl) { _dtRow["bowl_qty"] = dBowl_Qty; }
                    if (dPce_Qty != dPce) { _dtRow["pce_qty"] = dPce_Qty; }
                    CellValueChanged_QtyOrPrice(_dtRow, _fieldName);
                    break;
                case "price":
                    TaxType enM_TaxType = (TaxType)Convert.ToSByte(_dtRow["tax_type"]);
                    TaxType enP_TaxType = (TaxType)Convert.ToSByte(_dtRow["tax_yn"]);

                    // A vattype-3 customer turns a normal-tax line into zero tax. For other
                    // customers, a zero-tax line whose product is not zero-tax goes back to the
                    // product's tax type.
                    if (Convert.ToInt32(m_nRow_Cust["vattype"]) == 3)
                    {
                        if (enM_TaxType == TaxType.NORMAL_TAX)
                        {
                            _dtRow["tax_type"] = TaxType.ZERO_TAX;
                        }
                    }
                    else
                    {
                        if (enM_TaxType == TaxType.ZERO_TAX && enP_TaxType != TaxType.ZERO_TAX)
                        {
                            _dtRow["tax_type"] = enP_TaxType;
                        }
                    }

                    CellValueChanged_QtyOrPrice(_dtRow, _fieldName);
                    break;
                case "tax_type":
                    // Amounts are recomputed only when the old or the new tax type is normal tax.
                    // Switching between two other tax types leaves the amounts as they are.
                    sbyte enTaxYn = Convert.ToSByte(_dtRow["tax_type", DataRowVersion.Original]);
                    TaxType enTaxType = (TaxType)Convert.ToSByte(_dtRow["tax_type"]);

                    bool bTaxChkedYn = false;
                    if (enTaxYn == (sbyte)TaxType.NORMAL_TAX) { bTaxChkedYn = true; }
                    else { if (enTaxType == TaxType.NORMAL_TAX) { bTaxChkedYn = true; } }

                    if (bTaxChkedYn) { CellValueChanged_QtyOrPrice(_dtRow, _fieldName); }
                    break;
                case "sup_amt":
                    if (!CellValueChanged_Amount(_dtRow)) { return false; }
                    break;
                case "vat":
                    if (!CellValueChanged_Vat(_dtRow)) { return false; }
                    break;
                case "dc":
                    CellValueChanged_DC(_dtRow);
                    break;
                case "tot_amt":
                    if (!CellValueChanged_Total(_dtRow)) { return false; }
                    break;
                case "pnorm":
                    CellValueChanged_Norm(_dtRow, _listindex);
                    break;
                case "box_price":
                    if (GVar.ConfigDB.AddonBoxPrice)
                    {
                        if (!CellValueChanged_Box_Price(_dtRow)) { return false; }
                    }
                    break;

            }

            // Validation runs after the recalculation, so the derived values are checked together
            // with the edit.
            m_bChangeYn = true;
            if (!m_dbDet.IsValidInput(SaveMode.EDIT, _dtRow))
            {
                if (m_dbDet.LastInvalidErrMessage != string.Empty) { MessageBox.Show(m_dbDet.LastInvalidErrMessage); }
                else { MessageBox.Show(Properties.Resources.Str03985); }
                return false;
            }

            if (!m_dbDet.UpdateRow(_dtRow, m_dtRowMain)) { return false; }
            return true;
        }


        /// <summary>
        /// Recomputes supply amount, VAT, discount and total from the line's quantity and price. A
        /// price of 0 zeroes all four. The price is treated as special or multi when it equals the
        /// value that GetSpecialPrice or GetMultiPrice returns for this product, and that choice is
        /// passed to GetAllDiscount.
        /// </summary>
        private bool CellValueChanged_QtyOrPrice(DataRow _dtRow, String _columnName)
        {
            double dSupAmt = 0;
            double dVAT = 0;
            double dTotal = 0;
            double dDc = 0;

            double dPrice = (double)_dtRow["price"];

            if (dPrice != 0)
            {
                int CCode = (int)m_dtRowMain["ccode"];
                int PCode = (int)_dtRow["pcode"];

                double dQty = (double)_dtRow["qty"];

                double dTotalAmt = 0;
                // Box-price mode adds up boxes × box price, the bowl portion and pieces × price.
                // Otherwise quantity × price is rounded; for example, 3 × 1250 gives 3750.
                if (GVar.ConfigDB.AddonBoxPrice)
                {
                    int iPackQty = (int)_dtRow["packqty"];
                    int iBowlPackQty = (int)_dtRow["bowlpackqty"];
                    double dBox = (double)_dtRow["box_qty"];
                    double dBowl = (double)_dtRow["bowl_qty"];
                    double dPce = (double)_dtRow["pce_qty"];
                    double dPrice_Bowl = 0;
                    double dPrice_Pce = 0;
                    double dBoxPrice = 0;

                    dBoxPrice = dBox * (double)_dtRow["box_price"];
                    dPrice_Bowl = iBowlPackQty * dBowl * dPrice;
                    dPrice_Pce = dPce * dPrice;

                    dTotalAmt = Math.Round(dBoxPrice + dPrice_Bowl + dPrice_Pce, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                }
                else
                {
                    dTotalAmt = Math.Round(dQty * dPrice, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                }

                TaxType enTaxYn;

                enTaxYn = (TaxType)Convert.ToSByte(_dtRow["tax_type"]);
                TaxCalculateType enTaxType = (TaxCalculateType)Convert.ToInt32(m_nRow_Cust["vattype"]);

                FnPrice.GetAmtVatTot(dTotalAmt, enTaxYn, enTaxType, out dSupAmt, out dVAT, out dTotal);

                double dPrice2 = FnPrice.GetSpecialPrice(GVar.Db, PCode, CCode, BizMode.SALE, Convert.ToDateTime(m_dtRowMain["dealdate"].ToString()), true);
                bool bIsSpecialPrice = dPrice == dPrice2;

                double dPrice4 = 0;
                bool bIsPriceType4 = false;
                dPrice4 = FnPrice.GetMultiPrice(GVar.Db, PCode, (int)m_nRow_Cust["price_no"], BizMode.SALE, (int)m_dtRowMain["ocode"], GMod.ConvertDbToDouble(_dtRow["buyprice"]), GMod.ConvertDbToDouble(_dtRow["saleprice"]), GMod.ConvertDbToDouble(_dtRow["baseprice"]), false, false);
                bIsPriceType4 = dPrice == dPrice4;

                bool bLowDc;
                double dDcRat;
                dDcRat = FnPrice.GetAllDiscount(GVar.Db, BizMode.SALE, Convert.ToDateTime(m_dtRowMain["dealdate"].ToString()), CCode, PCode, (double)m_nRow_Cust["sale_dcrate"], dQty, dPrice, bIsSpecialPrice, dTotal, out bLowDc, bIsPriceType4);

                // When GetAllDiscount reports bLowDc, the discount stays 0. Otherwise a nonzero
                // result is applied as a discount on the same base amount.
                if (!bLowDc)
                {
                    dDc = dDcRat;
                    if (dDc != 0)
                        FnPrice.GetAmtVatTot(dTotalAmt, enTaxYn, enTaxType, out dSupAmt, out dVAT, out dTotal, dDc);
                }
            }

            _dtRow["sup_amt"] = dSupAmt;
            _dtRow["vat"] = dVAT;
            _dtRow["dc"] = dDc;
            _dtRow["tot_amt"] = dTotal;
            return true;
        }

        /// <summary>
        /// With no unit price, the typed supply amount is treated as the base amount, and VAT and
        /// total are derived from it. When the product has a pack size and the quantity is
        /// positive, the price is derived as amount / quantity; for example, 9000 / 3 gives 3000.
        /// With a unit price, only total = supply amount + VAT is updated, and non-admins are
        /// refused when amounts are locked.
        /// </summary>
        private bool CellValueChanged_Amount(DataRow _dtRow)
        {
            double dSupAmt = 0;
            double dVAT = 0;
            double dTotal = 0;

            if ((double)_dtRow["price"] == 0) // 단가가 없을 때, 공급금액, 부가세 계산해준다.
            {
                TaxType enTaxYn = (TaxType)Convert.ToSByte(_dtRow["tax_type"]);
                TaxCalculateType enTaxType = (TaxCalculateType)Convert.ToInt32(m_nRow_Cust["vattype"]);

                double dTotalAmt = (double)_dtRow["sup_amt"];
                FnPrice.GetAmtVatTot(dTotalAmt, enTaxYn, enTaxType, out dSupAmt, out dVAT, out dTotal);

                double dQty = (double)_dtRow["qty"];
                if ((int)_dtRow["packqty"] > 0 || (int)_dtRow["bowlpackqty"] > 0)
                {
                    if (dQty > 0)
                    {
                        double dPrice = Math.Round(dTotalAmt / dQty, GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero);
                        _dtRow["price"] = dPrice;
                    }
                }

                if (GVar.ConfigDB.AddonBoxPrice)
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
                _dtRow["sup_amt"] = dSupAmt;
                _dtRow["vat"] = dVAT;
                _dtRow["tot_amt"] = dTotal;
            }
            else // 단가가 있을 때, 합계 계산해준다.
            {
                // With OptLockAmount on, only admins can edit the amount of a priced line;
                // returning false rolls the edit back.
                if (GVar.ConfigDB.OptLockAmount && !GVar.LoginUser.IsAdmin) { MsgBox.ShowInformation(Properties.Resources.Str04076, ""); return false; }

                dSupAmt = (double)_dtRow["sup_amt"];
                dVAT = (double)_dtRow["vat"];
                dTotal = dSupAmt + dVAT;

                _dtRow["tot_amt"] = dTotal;
            }

            return true;
        }

        /// <summary>
        /// Total = supply amount + the typed VAT, under the same amount lock as supply amount
        /// edits.
        /// </summary>
        private bool CellValueChanged_Vat(DataRow _dtRow)
        {
            if (GVar.ConfigDB.OptLockAmount && !GVar.LoginUser.IsAdmin) { MsgBox.ShowInformation(Properties.Resources.Str04076, ""); return false; }

            double dSupAmt = (double)_dtRow["sup_amt"];
            double dVAT = (double)_dtRow["vat"];

            double dTotal = dSupAmt + dVAT;
            _dtRow["tot_amt"] = dTotal;
            return true;
        }

        /// <summary>
        /// Recomputes supply amount, VAT and total from quantity × price minus the typed discount.
        /// A quantity of 0 is refused with a message.
        /// </summary>
        private bool CellValueChanged_DC(DataRow _dtRow)
        {
            TaxType enTaxYn = (TaxType)Convert.ToSByte(_dtRow["tax_type"]);
            TaxCalculateType enTaxType = (TaxCalculateType)Convert.ToInt32(m_nRow_Cust["vattype"]);

            double dQty = (double)_dtRow["qty"];
            double dPrice = (double)_dtRow["price"];
            double dDc = (double)_dtRow["dc"];

            if (dQty == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04300, "");
                return false;
            }

            double dSupAmt;
            double dVAT;
            double dTotal;

            FnPrice.GetAmtVatTot(Math.Round(dQty * dPrice, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero), enTaxYn, enTaxType, out dSupAmt, out dVAT, out dTotal, dDc);

            _dtRow["sup_amt"] = dSupAmt;
            _dtRow["vat"] = dVAT;
            _dtRow["tot_amt"] = dTotal;
            return true;
        }
        /// <summary>
        /// A typed total drives the unit price, supply amount and VAT back through
        /// GetPriceAmtVatByTotal. A quantity of 0 is refused, and any discount is reset to 0 so the
        /// total stays as typed. The box price is rederived from the new unit price.
        /// </summary>
        private bool CellValueChanged_Total(DataRow _dtRow)
        {
            double dQty = (double)_dtRow["qty"];
            double dPrice = 0.0;
            double dSupAmt = 0.0;
            double dVAT = 0.0;
            double dTotal = (double)_dtRow["tot_amt"];
            int PCode = (int)_dtRow["pcode"];

            if (dQty == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04301, "");
                return false;
            }
            if ((double)_dtRow["dc"] != 0) { _dtRow["dc"] = 0; }

            TaxType enTaxType;
            enTaxType = (TaxType)Convert.ToSByte(_dtRow["tax_type"]);
            TaxCalculateType enTaxType2 = (TaxCalculateType)Convert.ToInt32(m_nRow_Cust["vattype"]);

            FnPrice.GetPriceAmtVatByTotal(dTotal, dQty, enTaxType, enTaxType2, out dPrice, out dSupAmt, out dVAT);
            _dtRow["price"] = dPrice;
            _dtRow["sup_amt"] = dSupAmt;
            _dtRow["vat"] = dVAT;

            if (GVar.ConfigDB.AddonBoxPrice)
            {
                if ((int)_dtRow["packqty"] > 0)
                {
                    _dtRow["box_price"] = Math.Round((double)dPrice * (int)_dtRow["packqty"], GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                }
                else
                {
                    _dtRow["box_price"] = (double)dPrice;
                }
            }

            return true;
        }
        /// <summary>
        /// When the name and a non-empty spec identify a different product, that product is loaded
        /// and applied to the line. Code 1 rows, a spec that names no product (result 1), or the
        /// same product are left alone. Always returns true.
        /// </summary>
        private bool CellValueChanged_Norm(DataRow _dtRow, int _listindex)
        {
            if ((int)_dtRow["pcode"] == 1) { return true; }
            if (string.IsNullOrWhiteSpace(_dtRow["pnorm"].ToString())) { return true; }

            int iPcode_Check = ProductTable.GetPCodeByName(_dtRow["pname"].ToString(), _dtRow["pnorm"].ToString(), GVar.Db);

            if (iPcode_Check == 1 || iPcode_Check == (int)_dtRow["pcode"]) { return true; }

            if (GetProductFindWindowResult(_dtRow, iPcode_Check))
            {
                InputProduct(_listindex, m_prodFindedTable.Rows[0], false);
            }

            return true;
        }

        /// <summary>
        /// Loads one product by code into m_prodFindedTable. The SELECT is taken from a find window
        /// that is built and closed again, and a code filter is appended. A qty column (default 0)
        /// is added, and with the Soltelio add-on the storehouse is resolved from the loadplace
        /// name. Returns false with a message when the code is not found.
        /// </summary>
        private bool GetProductFindWindowResult(DataRow _dtRow, int _pcode)
        {
            if (!Convert.ToBoolean(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                ProductFindWindow findW = new ProductFindWindow(
                    new ProductFindWindow.Params(string.Empty)
                    {
                        Ccode = (int)m_dtRowMain["ccode"],
                        BizMode = BizMode.SALE,
                        Ocode = (int)m_dtRowMain["ocode"],
                        Scode = (int)_dtRow["scode"],
                        IsGetByBarCode = true,
                        DealDate = Convert.ToDateTime(m_dtRowMain["dealdate"].ToString())
                    });
                string strSql = findW.GetSqlSelect();
                findW.Close();

                strSql += string.Format(" WHERE a.code = {0}", _pcode);
                m_prodFindedTable = GVar.Db.GetDataTable(strSql, true);
            }
            else
            {
                ProductInformalFindWindow findW2 = new ProductInformalFindWindow(
                    new ProductInformalFindWindow.Params(string.Empty)
                    {
                        Ccode = (int)m_dtRowMain["ccode"],
                        BizMode = BizMode.SALE,
                        Ocode = (int)m_dtRowMain["ocode"],
                        Scode = (int)_dtRow["scode"],
                        IsGetByBarCode = true,
                        DealDate = Convert.ToDateTime(m_dtRowMain["dealdate"].ToString())
                    });
                string strSql = findW2.GetSqlSelect();
                findW2.Close();

                strSql += string.Format(" WHERE a.code = {0}", _pcode);
                m_prodFindedTable = GVar.Db.GetDataTable(strSql, true);
            }

            if (m_prodFindedTable != null && m_prodFindedTable.Rows.Count > 0)
            {
                DataColumn dcol_qty = new DataColumn("qty", typeof(double));
                dcol_qty.DefaultValue = 0;
                m_prodFindedTable.Columns.Add(dcol_qty);

                if (GVar.ConfigDB.AddonSoltelio)
                {
                    dcol_qty = new DataColumn("scode", typeof(int));
                    dcol_qty.DefaultValue = 1;
                    m_prodFindedTable.Columns.Add(dcol_qty);
                    dcol_qty = new DataColumn("sname", typeof(String));
                    m_prodFindedTable.Columns.Add(dcol_qty);

                    foreach (DataRow row in m_prodFindedTable.Rows)
                    {
                        // An empty loadplace falls back to the login user's storehouse. A
                        // loadplace with no matching storehouse leaves the default code 1 and an
                        // empty name.
                        if (row["loadplace"].ToString() != string.Empty)
                        {
                            DataRow nPlaceRow = GVar.Db.GetDataRow("SELECT code, name FROM storehouses WHERE name = '" + EscapeSql(row["loadplace"]?.ToString()) + "'");
                            if (nPlaceRow != null)
                            {
                                row["scode"] = nPlaceRow["code"];
                                row["sname"] = nPlaceRow["name"];
                            }
                        }
                        else
                        {
                            row["scode"] = GVar.LoginUser.StoreHouseCode;
                            row["sname"] = GVar.LoginUser.StoreHouseName;
                        }
                    }
                }
                return true;
            }
            else
            {
                MsgBox.ShowInformation(string.Format(Properties.Resources.Str04299, _pcode), "");
            }

            return false;
        }

        /// <summary>
        /// Rederives the line from a typed box price. The unit price becomes box price / pack size,
        /// rounded to 4 decimals; for example, 1200 / 10 gives 120. The total is boxes × box price
        /// + bowl portion + pieces × price, so 2 boxes and 3 pieces give 2760. Supply amount and
        /// VAT come from that total. The discount is reset to 0.
        /// </summary>
        private bool CellValueChanged_Box_Price(DataRow _dtRow)
        {
            TaxType enTaxYn = (TaxType)Convert.ToSByte(_dtRow["tax_type"]);
            TaxCalculateType enTaxType = (TaxCalculateType)Convert.ToInt32(m_nRow_Cust["vattype"]);

            int PCode = (int)_dtRow["pcode"];
            int iPackQty = (int)_dtRow["packqty"];
            int iBowlPackQty = (int)_dtRow["bowlpackqty"];

            double dQty = (double)_dtRow["qty"];
            double dBox = (double)_dtRow["box_qty"];
            double dBowl = (double)_dtRow["bowl_qty"];
            double dPce = (double)_dtRow["pce_qty"];

            double dPrice = (double)_dtRow["price"];
            double dSupAmt;
            double dVAT;
            double dTotal;

            double dPrice_Box = 0.0;
            double dPrice_Bowl = 0.0;
            double dPrice_Pce = 0.0;

            if ((double)_dtRow["dc"] != 0) { _dtRow["dc"] = 0; }

            if ((int)_dtRow["packqty"] > 0)
            {
                dPrice = Math.Round(((double)_dtRow["box_price"] / iPackQty), 4, MidpointRounding.AwayFromZero);
                _dtRow["price"] = dPrice;
            }
            else
            {
                dPrice = (double)_dtRow["box_price"];
            }
            double dPrice3 = dPrice;

            dPrice_Box = dBox * (double)_dtRow["box_price"];
            dPrice_Bowl = iBowlPackQty * dBowl * dPrice;
            dPrice_Pce = dPce * dPrice;

            dTotal = dPrice_Box + dPrice_Bowl + dPrice_Pce;

            FnPrice.GetPriceAmtVatByTotal(dTotal, dQty, enTaxYn, enTaxType, out dPrice, out dSupAmt, out dVAT);

            // The price output of GetPriceAmtVatByTotal is discarded, so the line keeps the price
            // taken from the box price.
            dPrice = dPrice3;

            _dtRow["price"] = dPrice;
            _dtRow["sup_amt"] = dSupAmt;
            _dtRow["vat"] = dVAT;
            _dtRow["tot_amt"] = dTotal;
            return true;
        }

        private void btnDelDet_Click(object sender, RoutedEventArgs e)
        {
            if (DeleteDetail_Det(false) > 0) { FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false, 1000); }
            // Once only the blank row is left, the saved master is deleted as empty. Its midx is
            // cleared and accepted, so the next line added saves it again through InsertMaster.
            if (m_dtRowMain["midx"] != DBNull.Value && m_dtTable_Det.Rows.Count <= 1)
            {
                m_bChangeYn = true;
                if (m_dbMst.DeleteEmptyMaster(int.Parse(m_dtRowMain["midx"].ToString())))
                {
                    m_dtRowMain["midx"] = DBNull.Value;
                    m_dtRowMain.AcceptChanges();
                }
            }
            dataGrid_In_Det.View.Focus();
        }

        /// <summary>
        /// Deletes the selected saved lines one by one and stops at the first refused or failed
        /// delete. Returns the number deleted. It does nothing for an unsaved master or when only
        /// the blank row exists. Deleting all lines is refused while a filter hides rows.
        /// </summary>
        private int DeleteDetail_Det(bool _isAllDelete)
        {
            if (m_dtRowMain["midx"] == DBNull.Value) { return 0; }
            if (m_dtTable_Det.Rows.Count <= 1) { return 0; }
            if (_isAllDelete && m_dtTable_Det.Rows.Count != dataGrid_In_Det.VisibleRowCount)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04363, "");
                return 0;
            }

            bool useSelectAll;
            // TableBase.SelectRowsToDelete decides which rows are deleted. useSelectAll tells
            // whether it selected all rows itself, so a "No" answer can undo that.
            if (!TableBase.SelectRowsToDelete(dataGrid_In_Det, m_dtTable_Det, out useSelectAll, _isAllDelete, m_dbDet.KeyField2)) { return 0; }

            string str1; string str2;
            if (!_isAllDelete)
            {
                str1 = Properties.Resources.Str02600; str2 = string.Format(Properties.Resources.Str04025, Properties.Resources.MSG_DEL_YN, dataGrid_In_Det.SelectedItems.Count);
            }
            else
            {
                str1 = Properties.Resources.Str00003; str2 = string.Format("{0}", Properties.Resources.MSG_DEL_ALL_YN);
            }
            if (MsgBox.ShowYesNo(str2, str1, false) == MessageBoxResult.No)
            {
                if (useSelectAll) { dataGrid_In_Det.UnselectAll(); }
                return 0;
            }

            // DeleteSelectedEmptyRows runs before the keys are read, so the key arrays are built
            // from what remains selected.
            m_dbDet.DeleteSelectedEmptyRows(m_dtTable_Det, dataGrid_In_Det);
            int[] arrKeys = new int[dataGrid_In_Det.SelectedItems.Count];
            int[] midxs = new int[dataGrid_In_Det.SelectedItems.Count];
            string[] arrKeys2 = new string[dataGrid_In_Det.SelectedItems.Count]; // 그리드가 필터된 상태에서도 검사하기 위함
            int index = 0;
            foreach (DataRowView row in dataGrid_In_Det.SelectedItems)
            {
                arrKeys[index] = (int)row[m_dbDet.KeyField];        // 그리드에서 지워지지 않고 순서가 증가될 가능성이 있으므로 keyField를 ToString() 하지 않음
                midxs[index] = (int)row[m_dbDet.KeyField2];
                arrKeys2[index++] = row[m_dbDet.KeyField2].ToString();
            }

            ProgressDialog progressDialog = null;
            if (arrKeys2.Length > 1)
            {
                progressDialog = new ProgressDialog();
                progressDialog.Show(Owner, Properties.Resources.Str04026, arrKeys2.Length);
            }

            int iDeleteCount = 0;
            bool bBreak = false;
            // Each line is validated and deleted in the database before it is removed from the
            // table, so a failure leaves the remaining lines in both places.
            for (int i = 0; i < arrKeys2.Length; ++i)
            {
                m_bChangeYn = true;
                if (!m_dbDet.IsValidDelete(m_dtRowMain["midx"].ToString(), arrKeys2[i]))
                {
                    if (m_dbDet.LastInvalidErrMessage != string.Empty) { MessageBox.Show(m_dbDet.LastInvalidErrMessage); }
                    else { MessageBox.Show(Properties.Resources.Str03985); }
                    bBreak = true;
                    break;
                }

                if (!m_dbDet.DeleteRow(m_dtRowMain["midx"].ToString(), arrKeys2[i]))
                {
                    bBreak = true;
                    break;
                }

                iDeleteCount++;

                GVar.Db.DataRowDelete(m_dtTable_Det, arrKeys2[i]);

                if (progressDialog != null) { progressDialog.Increase(); }
            }

            if (progressDialog != null) { progressDialog.Close(); }

            if (bBreak) { return iDeleteCount; }
            if (m_dtTable_Det.Rows.Count == 2)
            {
                int seq = (int)m_dtTable_Det.Rows[0][m_dbDet.KeyField2];
                if (seq < 0)
                {
                    GVar.Db.DataRowDelete(m_dtTable_Det, seq);          // 공백 행의 실제 데이터만 지워 DataGrid에 빈 줄이 보이게 함
                }
            }
            return iDeleteCount;
        }

        /// <summary>
        /// Opens the combination pop-up in mode 0 and adds a line for each chosen entry. When the
        /// master had no lines before, extra products from the weight rules for the new total
        /// weight are added too. A master and its customer must be focused.
        /// </summary>
        private void btnAddCListView_Click(object sender, RoutedEventArgs e)
        {
            DataTable nDataTable = null;

            if (m_dtRowMain == null) { MessageBox.Show("대기송장메인이 선택되지 않았습니다.", "확인"); return; }
            if (m_nRow_Cust == null) { MessageBox.Show("대기송장메인이 선택되지 않았거나\n\n매핑된 거래처가 선택되지 않았습니다.", "확인"); return; }

            if (m_dtTable_CList == null) { MessageBox.Show("조합된 내역이 없습니다.", "확인"); return; }
            if (m_dtTable_CList.Rows.Count == 0) { MessageBox.Show("조합된 내역이 없습니다.", "확인"); return; }

            MarsaAddClistPopUpWindow win = new MarsaAddClistPopUpWindow(m_dtTable_CList, 0);
            win.Owner = this.Owner;
            bool? dResult = win.ShowDialog();
            if (dResult ?? false)
            {
                nDataTable = win.m_dtTable_Result.Copy();
            }
            if (nDataTable == null) { return; }
            // Checked before adding, since the added lines change the row count.
            bool isFirstRow = m_dtTable_Det.Rows.Count == 1;
            AddCListProdCode(nDataTable);
            if (isFirstRow)
            {
                double totalProdWt = GetTotalProdWt();
                int ccode = GMod.ConvertToInt(m_dtRowMain["ccode"]);
                int ocode = GMod.ConvertToInt(m_dtRowMain["ocode"]);

                DataTable nProdWtAddProdTable = GetProdWtAddProdList(ccode, ocode, totalProdWt);
                if (nProdWtAddProdTable != null && nProdWtAddProdTable.Rows.Count > 0)
                {
                    AddProdWtDetProducts(nProdWtAddProdTable);
                }
            }
        }

        /// <summary>
        /// Adds one saved line per chosen combination entry. An entry with no product mapping asks
        /// the user to map one through InsertSyncProd, and a cancelled mapping skips the entry. The
        /// blank row is removed first and appended again at the end.
        /// </summary>
        private void AddCListProdCode(DataTable _dtTable)
        {
            string strSql = string.Empty;

            ProgressDialog ProgressDialog = new ProgressDialog();
            ProgressDialog.Show(Owner, "조합내역추가중...", _dtTable.Rows.Count);

            int keepFocusedRowHandle = dataGrid_In_Det.GetRowHandleByListIndex(m_dtTable_Det.Rows.Count - 1);
            m_dtTable_Det.Rows.RemoveAt(keepFocusedRowHandle);  // 마지막 빈 줄에 데이터 입력되는 것을 방지

            // totalSet 버튼으로 합치기 전의 갯수와 _dtTable.Rows.Count 가 같다면 합치기 전의 dataGrid의 행 순서가 totalSet 으로 합쳐진 내역에 아직 유지되고 있으므로
            // 함수 인수로 "rowHandle" 을 전달한다.
            bool bRetainRowHandle = false;
            int rowHandle = -1;
            // When as many entries come back as there are pending rows, each entry's position is
            // used as a pending row index, and AddCListProdCode_Det takes that row's mk_qnt as the
            // quantity. Otherwise quantity 1 is used.
            if (m_dtTable.Rows.Count == _dtTable.Rows.Count) { bRetainRowHandle = true; }

            foreach (DataRow nRow in _dtTable.Rows)
            {
                DataRow nBramezaSyncProd = null;

                // 총 합치기 전의 행 순서를 유지
                if (bRetainRowHandle) { rowHandle = _dtTable.Rows.IndexOf(nRow); }

                nBramezaSyncProd = SearchSyncPcode(nRow);

                if (nBramezaSyncProd == null)
                {
                    nBramezaSyncProd = InsertSyncProd(nRow["mk_pname"].ToString(), nRow["mk_opname"].ToString(), nRow);
                }

                // 상품 등록
                if (nBramezaSyncProd != null)
                {
                    AddCListProdCode_Det(nBramezaSyncProd, nRow, rowHandle);
                }

                ProgressDialog.Increase();
            }
            ProgressDialog.Close();

            AddNewRow_Det();
        }

        /// <summary>
        /// Same mapped-product lookup as AddProdCode_Each, for any pending row, without the part
        /// and qty columns.
        /// </summary>
        private DataRow SearchSyncPcode(DataRow _nRow)
        {
            string strSql = string.Empty;

            strSql = "SELECT";
            strSql += " 1 AS rowtype,";
            strSql += " p.code AS pcode,";
            strSql += " p.name AS pname, p.norm AS pnorm,";
            strSql += " p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.packqty,";
            strSql += " p.bowlpackqty, p.unit, d.buyprice, d.saleprice, d.baseprice, p.tax_yn";
            strSql += ", p.prod_wt";
            strSql += " FROM";
            strSql += " (SELECT MAX(a.pcode) AS pcode FROM brameza_prod_stay_sync AS a";
            strSql += " INNER JOIN product_m AS p ON a.pcode = p.code";
            strSql += " WHERE";
            strSql += " a.prodname = '" + EscapeSql(_nRow["mk_pname"].ToString()) + "'";
            strSql += " AND a.opname = '" + EscapeSql(_nRow["mk_opname"].ToString()) + "'";
            strSql += " AND p.hidden = 0) AS a";
            strSql += " INNER JOIN product_m AS p ON p.code = a.pcode";
            strSql += " INNER JOIN product_d AS d ON p.code = d.pcode AND d.ocode = " + m_dtRowMain["ocode"].ToString();

            return GVar.Db.GetDataRow(strSql);
        }

        /// <summary>
        /// Shows the name to map, which is the name alone when the option is empty or the same, or
        /// "name option" otherwise. Then it opens a single-pick product find in the login user's
        /// office. A pick saves the mapping and re-queries it, so the caller gets the same columns
        /// as SearchSyncPcode. A cancel returns null.
        /// </summary>
        private DataRow InsertSyncProd(string _sPname, string _sOpname, DataRow _nRow)
        {
            String sCode = String.Empty;
            DataRow nSyncRow = null;
            DataRow nProdRow = null;

            string strTemp = string.Empty;
            if (_sPname == _sOpname) { strTemp = _sPname; }
            else if (_sOpname == "") { strTemp = _sPname; }
            else { strTemp = _sPname + " " + _sOpname; }

            MsgBox.ShowInformation("매핑할 상품명:" + strTemp, "");

            if (!Convert.ToBoolean(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                var findW_Params = new ProductFindWindow.Params("");
                findW_Params.IsAllowMultiSelect = false;
                findW_Params.IsAllowProdAddNew = false;
                findW_Params.MarsaProdTitle = "매핑할 상품명:" + strTemp;
                findW_Params.Ocode = GVar.LoginUser.OfficeCode;
                nProdRow = (DataRow)TableBase.ShowFindWindow(new J3Main.DbObject.ProductTable.DataFind(), findW_Params, Window.GetWindow(this));
            }
            else
            {
                var findW_Params = new ProductInformalFindWindow.Params("");
                findW_Params.IsAllowMultiSelect = false;
                findW_Params.IsAllowProdAddNew = false;
                findW_Params.BramezaProdTitle = "매핑할 상품명:" + strTemp;
                findW_Params.Ocode = GVar.LoginUser.OfficeCode;
                nProdRow = (DataRow)TableBase.ShowFindWindow(new J3Main.DbObject.ProductTable.DataFind(), findW_Params, Window.GetWindow(this));
            }

            if (nProdRow != null)
            {
                sCode = nProdRow["code"].ToString();
            }

            if (sCode != "")
            {
                InsertImProdMapping(sCode, _sPname, _sOpname);
                nSyncRow = SearchSyncPcode(_nRow);
            }
            return nSyncRow;
        }

        /// <summary>
        /// Adds one saved line for a combination or pending entry. Its midx text may hold several
        /// values, and the total is the sum of their mk_total; for example, "3,7" with totals 1000
        /// and 2500 gives 3500. The quantity is 1 unless a valid pending row index is given.
        /// </summary>
        private bool AddCListProdCode_Det(DataRow _nSyncRow, DataRow _nRow, int _rowIndex = -1)
        {
            bool rtnResult = false;
            double dQnt = 1;
            double dMk_Total = 0;
            string[] strSplit = _nRow["midx"].ToString().Split(new char[] { ',' });
            int[] midxValues = strSplit.Select(int.Parse).ToArray();
            dMk_Total = m_dtTable.AsEnumerable().Where(row => midxValues.Contains(row.Field<int>("midx"))).Sum(row => row.Field<double>("mk_total"));

            if (_rowIndex != -1 && m_dtTable.Rows.Count > _rowIndex)
            {
                dQnt = GMod.ConvertToDouble(m_dtTable.Rows[_rowIndex]["mk_qnt"]);
            }

            DataRow nNewRow = AddNewRow_Det_Add(-1, _nSyncRow, dQnt, dMk_Total);

            if (m_dtRowMain["midx"] == DBNull.Value)
            {
                // 마스터 정보 넣기
                if (!InsertMaster()) { rtnResult = false; }
                else { rtnResult = true; }
            }
            else { rtnResult = true; }

            if (rtnResult)
            {
                if (m_dbDet.InsertRow(nNewRow, m_dtRowMain)) { return true; }
                else { return false; }
            }
            else
            {
                nNewRow.Delete();
                return false;
            }
        }

        /// <summary>
        /// Inserts a name-and-option-to-product mapping with the current time as its creation
        /// stamp. Text values pass through EscapeSql. Whether it worked shows in the
        /// SearchSyncPcode call that follows.
        /// </summary>
        private void InsertImProdMapping(string _sPcode, string _sMk_pname, string _sMk_opname)
        {
            string strSql = string.Empty;

            strSql = "INSERT INTO `brameza_prod_stay_sync` (`pcode`, `prodname`, `opname`, `data_created`, `data_creator`, `data_updater`) VALUES (";
            strSql += string.Format("{0}, '{1}', '{2}', {3}, '{4}', '{5}')", _sPcode, EscapeSql(_sMk_pname), EscapeSql(_sMk_opname), "now()", GVar.LoginUser.UserCode, GVar.LoginUser.UserCode);
            GVar.Db.ExecuteNonQuerySilent(strSql);
        }

        /// <summary>
        /// Splits the focused pending row's product into other products with the same name. It
        /// finds the mapped product's name, lists every product of that name in the master's
        /// office, and lets the user pick in pop-up mode 1. Each pick becomes a saved line with
        /// quantity 1 at the customer price.
        /// </summary>
        private void btnAddDListView_Click(object sender, RoutedEventArgs e)
        {
            string strSql = string.Empty;
            string strTemp = string.Empty;

            DataTable nSyncTable = null;
            DataTable nDataTable = null;

            if (m_dtRowStay == null) { MessageBox.Show("분할할 대기매출건이 선택되어 있지 않습니다.", "확인"); return; }
            if (m_dtRowMain == null) { MessageBox.Show("대기송장이 선택되어 있지 않습니다.", "확인"); return; }

            strSql = "SELECT";
            strSql += " p.name";
            strSql += " FROM";
            strSql += " (";
            strSql += " SELECT MAX(a.pcode) AS pcode";
            strSql += " FROM brameza_prod_stay_sync AS a";
            strSql += " INNER JOIN product_m AS p ON a.pcode = p.code";
            strSql += " WHERE";
            strSql += " a.prodname = '" + EscapeSql(m_dtRowStay["mk_pname"].ToString()) + "'";
            strSql += " AND a.opname = '" + EscapeSql(m_dtRowStay["mk_opname"].ToString()) + "'";
            strSql += " AND p.hidden = 0";
            strSql += " ) AS a";
            strSql += " INNER JOIN product_m AS p ON p.code = a.pcode";

            strTemp = GVar.Db.ExecuteScalar(strSql, true);
            // An empty scalar result means the pending row has no visible mapped product.
            if (strTemp == "") { MessageBox.Show("선택된 대기매출상품에 매핑된 상품이 없습니다.", "확인"); return; }

            nSyncTable = SearchDivisionPcode(strTemp).Copy();
            if (nSyncTable == null) { MessageBox.Show("매핑된 상품명으로 분할할 상품이 없습니다.", "확인"); return; }

            MarsaAddClistPopUpWindow win = new MarsaAddClistPopUpWindow(nSyncTable, 1);
            win.Owner = this.Owner;
            bool? dResult = win.ShowDialog();
            if (dResult ?? false)
            {
                nDataTable = win.m_dtTable_Result.Copy();
            }
            if (nDataTable == null) { return; }

            ProgressDialog ProgressDialog = new ProgressDialog();
            ProgressDialog.Show(Owner, "분할내역추가중...", nDataTable.Rows.Count);

            // The trailing blank row is removed before adding and appended again by AddNewRow_Det
            // at the end.
            int keepFocusedRowHandle = dataGrid_In_Det.GetRowHandleByListIndex(m_dtTable_Det.Rows.Count - 1);
            m_dtTable_Det.Rows.RemoveAt(keepFocusedRowHandle);  // 마지막 빈 줄에 데이터 입력되는 것을 방지

            foreach (DataRow nRow in nDataTable.Rows)
            {
                AddDListProdCode_Det(nRow);
                ProgressDialog.Increase();
            }
            ProgressDialog.Close();

            AddNewRow_Det();
        }

        /// <summary>
        /// Products whose name matches exactly, with prices for the master's office, ordered by
        /// spec.
        /// </summary>
        private DataTable SearchDivisionPcode(string _sPname)
        {
            string strSql = string.Empty;

            strSql = "SELECT";
            strSql += " p.code AS pcode,";
            strSql += " p.name AS pname, p.norm AS pnorm,";
            strSql += " p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.packqty,";
            strSql += " p.bowlpackqty, p.unit, d.buyprice, d.saleprice, d.baseprice, p.tax_yn";
            strSql += ", p.prod_wt";
            strSql += " FROM product_m AS p";
            strSql += " INNER JOIN product_d AS d ON p.code = d.pcode AND d.ocode = " + m_dtRowMain["ocode"].ToString();
            strSql += " WHERE";
            strSql += " p.name = '" + EscapeSql(_sPname) + "'";
            strSql += " ORDER BY p.norm";

            return GVar.Db.GetDataTable(strSql, true);
        }

        private bool AddDListProdCode_Det(DataRow _nRow)
        {
            bool rtnResult = false;

            // The split flag makes AddNewRow_Det_Add use quantity 1 at the customer price and
            // ignore the zero overrides.
            DataRow nNewRow = AddNewRow_Det_Add(-1, _nRow, 0, 0, true); // 하나의 상품을 분할(추출)할 수 있으므로 생성 인수들에 "" 값 전달

            if (m_dtRowMain["midx"] == DBNull.Value)
            {
                // 마스터 정보 넣기
                if (!InsertMaster()) { rtnResult = false; }
                else { rtnResult = true; }
            }
            else { rtnResult = true; }

            if (rtnResult)
            {
                if (m_dbDet.InsertRow(nNewRow, m_dtRowMain)) { return true; }
                else { return false; }
            }
            else
            {
                nNewRow.Delete();
                return false;
            }
        }



        /// <summary>
        /// Returns true with the first customer mapped to the pending row's site code and site id,
        /// limited to codes of category 1. Returns false with empty outputs when none is found or
        /// the query returns null.
        /// </summary>
        private bool SearchPlayAutoCustSync(string _mk_sitecode, string _mk_site_id, out string _ccode, out string _ocode, out string _comp_name, out string _ccode1)
        {
            string strSql = string.Empty;
            DataTable dt = null;

            _ccode = string.Empty;
            _ocode = string.Empty;
            _comp_name = string.Empty;
            _ccode1 = string.Empty;

            strSql = "SELECT a.ccode, b.ocode, b.comp_name, b.code1";
            strSql += " FROM playauto20_custmap AS a";
            strSql += " INNER JOIN playauto_code as pc ON a.site_code = pc.code AND cate_code = 1";
            strSql += " INNER JOIN customers AS b ON a.ccode = b.code";
            strSql += " WHERE";
            strSql += " a.site_code = '" + EscapeSql(_mk_sitecode) + "' AND a.site_id = '" + EscapeSql(_mk_site_id) + "'";

            dt = GVar.Db.GetDataTable(strSql, true);
            if (dt == null) { return false; }

            if (dt.Rows.Count > 0)
            {
                _ccode = dt.Rows[0]["ccode"].ToString();
                _ocode = dt.Rows[0]["ocode"].ToString();
                _comp_name = dt.Rows[0]["comp_name"].ToString();
                _ccode1 = dt.Rows[0]["code1"].ToString();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Splits what is left of the focused pending row's quantity into N new masters. The
        /// remainder is mk_qnt minus the line quantities already on saved masters, and it must
        /// divide evenly. For example, 10 ordered with 4 already invoiced leaves 6: N = 3 gives 2
        /// per invoice, while N = 4 is refused.
        /// </summary>
        private void btnAddSupInvoice_Click(object sender, RoutedEventArgs e)
        {
            DataRowView FocusedRow = dataGrid_Main.GetFocusedRow() as DataRowView; if (FocusedRow == null) { MsgBox.ShowInformation("대기매출내역을 선택해주세요.", ""); return; }

            DataRow nRow = null;
            DataRow nRow2 = null;
            string strSql = string.Empty;
            DataRow nNewRow = FocusedRow.Row;

            // 선택된 상품의 총 수량
            int iAddSupInvoiceCnt = GMod.ConvertToInt(nbAddSupInvoiceCnt.Value);
            int iDataRowMstCount = m_dtTable_Mst.Rows.Count;
            int iTotalQnt = GMod.ConvertToInt(nNewRow["mk_qnt"]); // 주문수량 = 대기매출 수량
            if (iAddSupInvoiceCnt <= 0) { MsgBox.ShowInformation("추가송장 갯수는 1이상 입력해주세요.", ""); nbAddSupInvoiceCnt.Focus(); return; }
            if (iDataRowMstCount > 0)
            {
                for (int i = 0; i < iDataRowMstCount; i++)
                {
                    nRow = m_dtTable_Mst.Rows[i];
                    if (nRow["midx"] != DBNull.Value)
                    {
                        strSql = "SELECT d.midx, SUM(d.qty) AS qty ";
                        strSql += " FROM brameza_sale_invoiceno_d AS d";
                        strSql += string.Format(" WHERE d.midx = {0}", nRow["midx"]);
                        strSql += " GROUP BY d.midx";

                        nRow2 = GVar.Db.GetDataRow(strSql);

                        if (nRow2 != null)
                        {
                            iTotalQnt = iTotalQnt - GMod.ConvertToInt(nRow2["qty"]);
                        }
                    }
                }
            }

            if (iTotalQnt <= 0 || iTotalQnt % iAddSupInvoiceCnt != 0) { MsgBox.ShowInformation("주문수량으로 정확히 분할되는 값을 넣어주세요.", ""); nbAddSupInvoiceCnt.Focus(); return; }

            // 합배송의 경우 상품연동 패스 그게 아니라면 상품연동
            int iPcode = -1;
            DataTable dtTemp = null;
            // Finds whether the pending row's name and option are mapped to a visible product.
            // Only then are lines created for the new masters.
            strSql = "SELECT mp.pcode, COUNT(p.code) AS cnt";
            strSql += " FROM brameza_prod_stay_sync AS mp";
            strSql += " INNER JOIN product_m AS p ON mp.pcode = p.code";
            strSql += string.Format(" WHERE mp.prodname = '{0}' AND mp.opname = '{1}' AND p.hidden = 0", EscapeSql(nNewRow["mk_pname"].ToString()), EscapeSql(nNewRow["mk_opname"].ToString()));
            strSql += " GROUP BY mp.pcode";
            dtTemp = GVar.Db.GetDataTable(strSql, true);
            if (dtTemp != null && dtTemp.Rows.Count > 0)
            {
                if (GMod.ConvertToInt(dtTemp.Rows[0]["cnt"]) > 0)
                {
                    iPcode = GMod.ConvertToInt(dtTemp.Rows[0]["pcode"]);
                }
            }

            // Quantity per new master. The check above guarantees the division has no remainder.
            int iOri_Qty = iTotalQnt / iAddSupInvoiceCnt;
            for (int i = 0; i < iAddSupInvoiceCnt; i++)
            {
                ClearDetailGrids_Det();
                // Each pass replaces m_dtRowMain and the customer directly, without focusing the
                // row. Loading the lines of the empty master adds the mapped product
                // automatically, and its quantity is then set to the per-invoice amount.
                m_dtRowMain = AddNewRow_Mast();
                m_nRow_Cust = GetCustInfo(m_dtRowMain["ccode"].ToString());
                if (iPcode != -1)
                {
                    RefreshSheet_Invoice_Det(m_dtRowMain);
                    dataGrid_In_Det.SetCellValue(0, "qty", iOri_Qty); // 첫 row -> 신규 등록 row 세팅하고 qty를 세팅한 값으로 변경해준다.
                }
            }

            int rowIndex1 = m_dtTable_Mst.Rows.IndexOf(m_dtRowMain);
            dataview_In_Mst.FocusedRowHandle = rowIndex1;
        }

        /// <summary>
        /// Adds the selected pending rows as lines of the focused master, or of a new master when
        /// none is focused. Weight-rule extras are added only for a master created here.
        /// </summary>
        private void btnAddDetProducts_Click(object sender, RoutedEventArgs e)
        {
            if (dataGrid_Main.SelectedItems.Count == 0) { MessageBox.Show("대기매출내역을 선택하세요.", "확인"); return; }
            bool bAddNewMaster = false;
            if (m_dtRowMain == null)
            {
                m_dtRowMain = AddNewRow_Mast();
                int rowIndex1 = m_dtTable_Mst.Rows.IndexOf(m_dtRowMain);
                dataview_In_Mst.FocusedRowHandle = rowIndex1;

                bAddNewMaster = true;
            }

            // Lines cannot be priced until m_nRow_Cust holds the focused master's customer.
            if (m_nRow_Cust == null) { MessageBox.Show("대기송장메인이 선택되지 않았거나\n\n매핑된 거래처가 선택되지 않았습니다.", "확인"); return; }

            DataRow[] nRows = new DataRow[dataGrid_Main.SelectedItems.Count];

            int iIndex = 0;
            foreach (DataRowView row in dataGrid_Main.SelectedItems)
            {
                nRows[iIndex++] = row.Row;
            }

            AddDetProducts(nRows);

            if (bAddNewMaster)
            {
                // 총 무게에 따른 추가 상품 입력
                double totalProdWt = GetTotalProdWt();
                int ccode = GMod.ConvertToInt(m_dtRowMain["ccode"]);
                int ocode = GMod.ConvertToInt(m_dtRowMain["ocode"]);

                DataTable nProdWtAddProdTable = GetProdWtAddProdList(ccode, ocode, totalProdWt);
                if (nProdWtAddProdTable != null && nProdWtAddProdTable.Rows.Count > 0)
                {
                    AddProdWtDetProducts(nProdWtAddProdTable);
                }
            }
        }

        /// <summary>
        /// Like AddCListProdCode, but each pending row keeps its own mk_qnt, found through the
        /// row's index in the pending table.
        /// </summary>
        private void AddDetProducts(DataRow[] _products)
        {
            ProgressDialog ProgressDialog = new ProgressDialog();
            ProgressDialog.Show(Owner, "내역추가중...", _products.Length);

            int keepFocusedRowHandle = dataGrid_In_Det.GetRowHandleByListIndex(m_dtTable_Det.Rows.Count - 1);
            m_dtTable_Det.Rows.RemoveAt(keepFocusedRowHandle);  // 마지막 빈 줄에 데이터 입력되는 것을 방지

            int rowHandle = -1;
            foreach (DataRow nRow in _products)
            {
                DataRow nBramezaSyncProd = null;

                rowHandle = m_dtTable.Rows.IndexOf(nRow);

                nBramezaSyncProd = SearchSyncPcode(nRow);
                if (nBramezaSyncProd == null)
                {
                    nBramezaSyncProd = InsertSyncProd(nRow["mk_pname"].ToString(), nRow["mk_opname"].ToString(), nRow);
                }
                if (nBramezaSyncProd != null)
                {
                    AddCListProdCode_Det(nBramezaSyncProd, nRow, rowHandle);
                }

                ProgressDialog.Increase();
            }
            ProgressDialog.Close();

            AddNewRow_Det();
        }

        /// <summary>
        /// For each selected group row, the row is focused, which reloads the pending rows. When no
        /// master exists for that group, every pending row is added as a new invoice.
        /// </summary>
        private void btnAddBroInvoice_Click(object sender, RoutedEventArgs e)
        {
            if (dataGrid_Bro.SelectedItems.Count == 0) { MessageBox.Show("합본구문값을 선택해주세요.", "확인"); return; }

            foreach (int rowHandle in dataGrid_Bro.GetSelectedRowHandles())
            {
                dataGrid_Bro.View.FocusedRowHandle = rowHandle;
                if (m_dtTable_Mst == null || m_dtTable_Mst.Rows.Count <= 0)
                {
                    dataGrid_Main.SelectAll();
                    btnAddDetProducts_Click(null, null);
                }
            }
        }

        /// <summary>
        /// Returns the extra products of every rule for this customer whose weight range includes
        /// the total weight, with both ends inclusive. For example, 2.5 matches a range of 2 to 5.
        /// Rows come in rule order, then in the rule's line order, each with its quantity.
        /// </summary>
        private DataTable GetProdWtAddProdList(int _ccode, int _ocode, double _totalProdWt)
        {
            string strSql = "SELECT";
            strSql += " p.code AS pcode,";
            strSql += " p.name AS pname, p.norm AS pnorm,";
            strSql += " p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.packqty,";
            strSql += " p.bowlpackqty, p.unit, pd.buyprice, pd.saleprice, pd.baseprice, p.tax_yn";
            strSql += ", d.qty";
            strSql += ", p.prod_wt";
            strSql += " FROM brameza_sale_invoice_prod_wt_add_prod_m AS m";
            strSql += " INNER JOIN brameza_sale_invoice_prod_wt_add_prod_d AS d ON m.midx = d.midx";
            strSql += " INNER JOIN product_m AS p ON d.pcode = p.code";
            strSql += " INNER JOIN product_d as pd ON p.code = pd.pcode";
            strSql += string.Format(" WHERE m.ccode = {0}", _ccode);
            strSql += string.Format(" AND pd.ocode = {0}", _ocode);
            strSql += string.Format(" AND m.min_wt <= {0} AND m.max_wt >= {1}", _totalProdWt, _totalProdWt);
            strSql += " ORDER BY d.midx, d.seq";

            return GVar.Db.GetDataTable(strSql, true);
        }

        /// <summary>
        /// Adds each weight-rule product with its rule quantity and a total of 0. The blank row is
        /// removed first and appended again at the end.
        /// </summary>
        private void AddProdWtDetProducts(DataTable _prodWtAddProdTable)
        {
            ProgressDialog ProgressDialog = new ProgressDialog();
            ProgressDialog.Show(Owner, "내역추가중...", _prodWtAddProdTable.Rows.Count);

            int keepFocusedRowHandle = dataGrid_In_Det.GetRowHandleByListIndex(m_dtTable_Det.Rows.Count - 1);
            m_dtTable_Det.Rows.RemoveAt(keepFocusedRowHandle);  // 마지막 빈 줄에 데이터 입력되는 것을 방지

            foreach (DataRow nRow in _prodWtAddProdTable.Rows)
            {
                AddProd_Det(nRow, GMod.ConvertToDouble(nRow["qty"]));
                ProgressDialog.Increase();
            }
            ProgressDialog.Close();

            AddNewRow_Det();
        }

        /// <summary>
        /// Builds a line with the given quantity and total, saves the master if needed, then saves
        /// the line. If the master cannot be saved, the built row is removed.
        /// </summary>
        private bool AddProd_Det(DataRow _nSyncRow, double _qnt = 0, double _total = 0)
        {
            bool rtnResult = false;

            DataRow nNewRow = AddNewRow_Det_Add(-1, _nSyncRow, _qnt, _total);

            if (m_dtRowMain["midx"] == DBNull.Value)
            {
                // 마스터 정보 넣기
                if (!InsertMaster()) { rtnResult = false; }
                else { rtnResult = true; }
            }
            else { rtnResult = true; }

            if (rtnResult)
            {
                if (m_dbDet.InsertRow(nNewRow, m_dtRowMain)) { return true; }
                else { return false; }
            }
            else
            {
                nNewRow.Delete();
                return false;
            }
        }

        /// <summary>
        /// Total weight of the lines: prod_wt × qty over every row. For example, 0.5 × 4 + 1.2 × 1
        /// gives 3.2. The blank row adds 0.
        /// </summary>
        private double GetTotalProdWt()
        {
            double totalProdWt = 0;
            foreach (DataRow row in m_dtTable_Det.Rows)
            {
                totalProdWt += (GMod.ConvertToDouble(row["prod_wt"]) * GMod.ConvertToDouble(row["qty"]));
            }
            return totalProdWt;
        }

        /// <summary>
        /// Prepares text for a quoted SQL literal by doubling backslashes and single quotes; for
        /// example, it's becomes it''s. Null becomes an empty string.
        /// </summary>
        private static string EscapeSql(string _value)
        {
            if (_value == null) { return string.Empty; }
            return _value.Replace("\\", "\\\\").Replace("'", "''");
        }
    }
}
