/*
 * Shows and edits which stock lots are assigned to one source line: a sale line (type 1), a
 * warehouse transfer (type 2), a production issue line (type 5), or, in return mode, the lots
 * received back against a sale line (type 3, read-only). Once the window has rendered,
 * RefreshSheet_Head loads the single source row and its quantity. RefreshSheet_Base then lists
 * lots with remaining c_qty that match the line's product and location keys, and RefreshSheet
 * lists the lots already assigned. Lots are assigned from selected base rows (btnAdd, or a
 * quantity typed into the base grid) or by hand from a lot code and quantity, and are removed with
 * btnDel or F4; each path writes through MjLotStockTable and then reloads the affected grids.
 * Every successful change sets m_bChangeYn, which becomes the dialog result when the window
 * closes.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Core;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using MjLib;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// MjLotOutWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MjLotOutWindow : Window
    {
        /// <summary>
        /// Per-form settings from GMod.GetUserConfig; m_cfgGrid is looked up by this form config's
        /// ID and styles both grids in InitSpread.
        /// </summary>
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;

        /// <summary>
        /// Lots already assigned to the source line, bound to dataGrid; its qty column is summed to
        /// find how much quantity is still unassigned.
        /// </summary>
        private DataTable m_dtTable;
        /// <summary>
        /// Lot stock rows with c_qty above zero that match the source line, bound to dataGrid_Base
        /// and used as the pick list for automatic assignment.
        /// </summary>
        private DataTable m_dtTable_Base;
        /// <summary>
        /// The single source-line row loaded by RefreshSheet_Head; other methods read row 0 for
        /// pcode and set_yn and pass it to the insert calls.
        /// </summary>
        private DataTable m_dtTable_Head;
        /// <summary>
        /// Zero-row table holding only the column layout of m_sTableName; InsertManual clones it to
        /// build a new row.
        /// </summary>
        private DataTable m_dtTable_Insert;

        /// <summary>
        /// Key of the source document: the master midx for types 1 and 5, and the stock_move nidx
        /// for type 2.
        /// </summary>
        private int m_iMidx;
        /// <summary>
        /// Detail line number inside the master, used only by types 1, 3 and 5; it defaults to -1
        /// when the caller leaves it out.
        /// </summary>
        private int m_iSeq;
        /// <summary>
        /// Lot-link table that holds the assigned lots and is queried by RefreshSheet,
        /// RefreshSheet_Insert and InsertAfter.
        /// </summary>
        private string m_sTableName;
        /// <summary>
        /// Master and detail tables joined by RefreshSheet_Head; type 2 sets only the master name
        /// because stock_move is read as a single table.
        /// </summary>
        private string m_sSubMastName;
        private string m_sSubDetName;

        /// <summary>
        /// Mode selector: 1, 2 and 5 come from the caller, and return mode forces 3 in the
        /// constructor.
        /// </summary>
        private int m_iType;
        /// <summary>
        /// Return mode: the grid shows lots received back against the sale line, and the add and
        /// delete panels are hidden.
        /// </summary>
        private bool m_bReturnYn;

        /// <summary>
        /// Set after any successful add, manual insert or delete; Window_Closing and
        /// btnSelect_Click turn it into DialogResult so the caller can tell whether to reload.
        /// </summary>
        private bool m_bChangeYn;
        /// <summary>
        /// True when the head row's set_yn is nonzero; a manual insert then takes pcode from
        /// cmbProd instead of the head row.
        /// </summary>
        private bool m_bSetYn;
        /// <summary>
        /// Quantity of the source line and the upper bound for the total assigned qty. Example: 10
        /// on the line with 6 assigned leaves 4 to assign.
        /// </summary>
        private double m_MainQty;


        /// <summary>
        /// Sets up tables and title from the mode. Return mode overrides any _iType with 3, so the
        /// return check must come before the type checks.
        /// </summary>
        public MjLotOutWindow(int _iType, int _iMidx, int _iSeq = -1, bool _bReturnYn = false)
        {
            InitializeComponent();

            // Loads the form config first, because the grid config is looked up by its ID.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            m_iMidx = _iMidx;
            m_iSeq = _iSeq;
            m_iType = _iType;

            m_dtTable = null;
            m_dtTable_Base = null;
            m_dtTable_Head = null;

            m_bReturnYn = _bReturnYn;
            m_bSetYn = false;
            m_MainQty = 0;

            //1:출고, 2:창고이동, 3:출고(반품여부), 5:생산불출
            if (m_bReturnYn)
            {
                this.Title = "[로트상품]상품 반품입고내역";
                m_sTableName = "mj_lot_stock";
                m_sSubMastName = "sale_m";
                m_sSubDetName = "sale_d";

                // Return mode gets a different grid theme and the purchase-style panel background,
                // which sets it apart from the outbound modes.
                ThemeManager.SetThemeName(dataGrid, "VS2010");
                ControlsUtil.SetDocumentPanelBackground(basePnl, BizMode.BUY, true);

                m_iType = 3;
            }
            else if (m_iType == 1)
            {
                this.Title = "[로트상품]상품 출고내역";
                m_sTableName = "sale_d_mj_lot";
                m_sSubMastName = "sale_m";
                m_sSubDetName = "sale_d";
            }
            else if (m_iType == 2)
            {
                this.Title = "[로트상품]상품 창고이동 내역";
                m_sTableName = "stock_move_mj_lot";
                m_sSubMastName = "stock_move";
            }
            else if (m_iType == 5)
            {
                this.Title = "[로트상품]생산 불출내역";
                m_sTableName = "makelist_d_mj_lot";
                m_sSubMastName = "makelist_m";
                m_sSubDetName = "makelist_d";
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // A false result from the shared loader closes the window before any grid is styled or
            // any data is loaded.
            if (!GMod.WindowLoadedCommon(this, this.m_cfgForm))
            {
                Close();
                return;
            }

            // Manual quantity entry uses the same decimal places as the qty grid columns.
            txt_Qty.DecimalPlaces = GVar.ConfigDB.OptQtyDecNum;

            // ChangeStatus runs before data loading so that return mode never shows the selector
            // column or the function panel.
            ChangeStatus();
            InitSpread();
        }

        /// <summary>
        /// Only return mode changes the layout: it removes the checkbox selector and collapses the
        /// function area and two grid rows, which leaves a read-only list.
        /// </summary>
        private void ChangeStatus()
        {
            if (this.m_iType == 3)
            {
                tableView.ShowCheckBoxSelectorColumn = false;

                wrpFunction.Visibility = Visibility.Collapsed;
                grid1.Height = new GridLength(0, GridUnitType.Pixel);
                grid2.Height = new GridLength(0, GridUnitType.Pixel);
            }
        }

        /// <summary>
        /// Both grids use VIEW style, and their qty columns follow the configured quantity decimal
        /// places.
        /// </summary>
        private void InitSpread()
        {
            dataGrid_Base.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);
            dataGrid_Base.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);

            dataGrid.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);
            dataGrid.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
        }

        /// <summary>
        /// Saves layouts on every close. Setting DialogResult here means the caller sees true after
        /// any change, however the window was closed.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, this.m_cfgForm);

            this.dataGrid_Base.MjSaveLayout();
            this.dataGrid.MjSaveLayout();

            if (m_bChangeYn)
            {
                this.DialogResult = true;
            }
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F4 with no modifier keys acts as the delete button, and the key is marked handled so
            // the grid does not process it too.
            if (e.Key == Key.F4 && e.KeyboardDevice.Modifiers == 0)
            {
                ControlsUtil.PerformClick(btnDel);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Setting DialogResult closes the modal window, and Window_Closing then runs as usual.
        /// </summary>
        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            if (m_bChangeYn)
            {
                DialogResult = true;
            }
            else
            {
                DialogResult = false;
            }
        }

        /// <summary>
        /// Loading waits until the window has rendered so the wait cursor is visible. Each failed
        /// head load has already closed the window, so only the cursor is reset before returning.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            Cursor = Cursors.Wait;

            // Sale mode shows the customer name from the head row, and set products list their
            // selectable products in cmbProd.
            if (m_iType == 1)
            {
                if (!RefreshSheet_Head())
                {
                    Cursor = Cursors.Arrow;
                    return;
                }

                dck_Main.Visibility = Visibility.Visible;

                lab_custname.Content = m_dtTable_Head.Rows[0]["compname"].ToString();


                // set_yn is parsed as an integer, so any nonzero value counts as a set product;
                // the combo is filled for the head's pcode and the first entry is preselected.
                if (int.Parse(m_dtTable_Head.Rows[0]["set_yn"].ToString()) != 0)
                {
                    m_bSetYn = true;
                    dck_SetProd.Visibility = Visibility.Visible;

                    FillComboBoxUtil.Fill(cmbProd, MjLotStockTable.GetFillComboBoxData(int.Parse(m_dtTable_Head.Rows[0]["pcode"].ToString()), ""), FillComboBoxUtil.TopItemType.NONE);
                    cmbProd.SelectedIndex = 0;
                }
            }

            // Transfers need only the head row for pcode and m_MainQty; the main dock stays
            // hidden.
            if (m_iType == 2)
            {
                if (!RefreshSheet_Head())
                {
                    Cursor = Cursors.Arrow;
                    return;
                }
            }

            // Production issue works like sale mode, except that the label shows a fixed caption
            // instead of a customer name.
            if (m_iType == 5)
            {
                if (!RefreshSheet_Head())
                {
                    Cursor = Cursors.Arrow;
                    return;
                }

                dck_Main.Visibility = Visibility.Visible;

                lab_custname.Content = "생산 불출등록";

                if (int.Parse(m_dtTable_Head.Rows[0]["set_yn"].ToString()) != 0)
                {
                    m_bSetYn = true;
                    dck_SetProd.Visibility = Visibility.Visible;

                    FillComboBoxUtil.Fill(cmbProd, MjLotStockTable.GetFillComboBoxData(int.Parse(m_dtTable_Head.Rows[0]["pcode"].ToString()), ""), FillComboBoxUtil.TopItemType.NONE);
                    cmbProd.SelectedIndex = 0;
                }
            }

            // Return mode loads only the received lots. The other modes load the pick list, then
            // the assigned lots, then the empty insert schema that InsertManual needs.
            if (m_bReturnYn)
            {
                this.RefreshSheetReturn();
            }
            else
            {
                this.RefreshSheet_Base();
                this.RefreshSheet();
                this.RefreshSheet_Insert();
            }

            Cursor = Cursors.Arrow;
        }

        //저장된 정보 얻기
        private bool RefreshSheet_Head()
        {
            string sSql = string.Empty;

            // Sale mode also pulls the customer name; the key is the detail line (midx, seq).
            if (m_iType == 1)
            {
                sSql = @"SELECT";
                sSql += @" m.ocode, ";
                sSql += @" CONCAT('[', c.code1, '] ', c.comp_name) AS compname,";
                sSql += @" CONCAT('[', p.code1, '] ', d.pname) AS pname, d.pcode, p.set_yn, d.qty, d.midx, d.seq, m.dealdate";
                sSql += @" FROM " + m_sSubMastName + " AS m";
                sSql += @" INNER JOIN " + m_sSubDetName + " AS d ON m.midx = d.midx";
                sSql += @" INNER JOIN customers AS c ON m.ccode = c.code";
                sSql += @" INNER JOIN product_m AS p ON d.pcode = p.code";
                sSql += @" WHERE";
                sSql += @" d.midx = " + m_iMidx;
                sSql += @" AND d.seq = " + m_iSeq;
            }
            else if (m_iType == 2)
            {
                sSql = @"SELECT";
                sSql += @" CONCAT('[', p.code1, '] ', p.name) AS pname, a.pcode, a.qty, a.nidx, a.dealdate, a.ocode_i, a.scode_i";
                if (GVar.ConfigDB.AddonWms)
                {
                    sSql += @" , a.rcode_i, a.rccode_i";                    
                }
                sSql += @" FROM " + m_sSubMastName + " AS a";
                sSql += @" INNER JOIN product_m AS p ON a.pcode = p.code";
                sSql += @" WHERE";
                sSql += @" a.nidx = " + m_iMidx;
                
            }
            else if (m_iType == 5)
            {
                sSql = @"SELECT";
                sSql += @" m.ocode, ";
                sSql += @" CONCAT('[', p.code1, '] ', p.name) AS pname, d.pcode, p.set_yn, d.qty, d.midx, d.seq, m.dealdate";
                sSql += @" FROM " + m_sSubMastName + " AS m";
                sSql += @" INNER JOIN " + m_sSubDetName + " AS d ON m.midx = d.midx";
                sSql += @" INNER JOIN product_m AS p ON d.pcode = p.code";
                sSql += @" WHERE";
                sSql += @" d.midx = " + m_iMidx;
                sSql += @" AND d.seq = " + m_iSeq;
            }

            if (m_dtTable_Head != null)
            {
                m_dtTable_Head.Dispose();
            }

            m_dtTable_Head = GVar.Db.GetDataTable(sSql, true, false);

            // Zero or several rows both count as failure, so m_MainQty is only set from a unique
            // source line.
            if (m_dtTable_Head != null && m_dtTable_Head.Rows.Count == 1)
            {
                m_MainQty = (Double)m_dtTable_Head.Rows[0]["qty"];
            }
            else
            {
                MessageBox.Show("필요한 자료를 가져오는 실패하였습니다.", "확인");
                Close();
                return false;
            }

            return true;
        }

        //저장된 정보 얻기
        private void RefreshSheet()
        {
            string sSql = string.Empty;

            sSql = @"SELECT";
            sSql += @" a.midx, ";
            if (m_iType == 1 || m_iType == 5)
            {
                sSql += @" a.seq, ";
            }
            sSql += @" a.pcode, a.lot_code_seq,";
            sSql += @" a.lot_code, a.qty,";
            sSql += @" a.mj_lot_midx, a.data_created,";
            sSql += @" p.code1 AS pcode1, p.name AS pname, p.norm AS pnorm";
            sSql += @" FROM " + m_sTableName + " AS a";
            sSql += @" INNER JOIN product_m AS p ON a.pcode = p.code";
            sSql += @" WHERE";
            sSql += @" a.midx = " + m_iMidx;
            if (m_iType == 1 || m_iType == 5)
            {
                sSql += @" AND a.seq = " + m_iSeq;
            }
            sSql += @" ORDER BY a.lot_code_seq";

            if (m_dtTable != null)
            {
                m_dtTable.Dispose();
            }

            m_dtTable = GVar.Db.GetDataTable(sSql, true, false);
            // lot_code_seq is passed as the key column; the delete and insert paths also identify
            // assigned lots by it.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { "lot_code_seq" });

            dataGrid.ItemsSource = m_dtTable;
            dataGrid.View.Focus();
        }

        //저장된 정보 얻기
        private void RefreshSheetReturn()
        {
            string sSql = string.Empty;

            sSql = @"SELECT";
            sSql += @" a.link_key_mast AS midx,";
            sSql += @" a.link_key_det AS seq,";
            sSql += @" a.pcode,";
            sSql += @" a.lot_code, a.f_qty AS qty,";
            sSql += @" a.midx AS lot_code_seq, a.data_updated,";
            sSql += @" p.code1 AS pcode1, p.name AS pname, p.norm AS pnorm";
            sSql += @" FROM " + m_sTableName + " AS a";
            sSql += @" INNER JOIN product_m AS p ON a.pcode = p.code";
            sSql += @" WHERE";
            sSql += @" a.in_type = 4";
            // The link keys are compared as quoted strings, whereas the other queries compare midx
            // as a number.
            sSql += @" AND a.link_key_mast = '" + m_iMidx + "'";
            sSql += @" AND a.link_key_det = '" + m_iSeq + "'";
            sSql += @" ORDER BY a.lot_code";

            if (m_dtTable != null)
            {
                m_dtTable.Dispose();
            }

            m_dtTable = GVar.Db.GetDataTable(sSql, true, false);
            GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { "lot_code_seq" });

            dataGrid.ItemsSource = m_dtTable;
            dataGrid.View.Focus();
        }
        

        //저장된 정보 얻기
        private void RefreshSheet_Insert()
        {
            string sSql = string.Empty;

            sSql = @"SELECT * FROM " + m_sTableName + " AS a WHERE a.midx = -1";

            m_dtTable_Insert = GVar.Db.GetDataTable(sSql, true, false);
        }

        //저장된 정보 얻기
        private void RefreshSheet_Base()
        {
            string sSql = string.Empty;

            sSql = @"SELECT";
            sSql += @" a.midx,";
            sSql += @" a.dealdate, a.pcode,";
            sSql += @" a.c_qty AS qty, a.in_type, a.lot_code,";
            sSql += @" p.name AS pname, p.norm AS pnorm, p.code1 AS pcode1";
            // Adds a zero-filled sale_qty column for the base grid to edit; colb_sale_qty_Validate
            // reads the typed value from the cell event, not from this column.
            sSql += @" , 0 as sale_qty ";
            sSql += @" FROM mj_lot_stock AS a";
            sSql += @" INNER JOIN product_m AS p ON a.pcode = p.code";
            sSql += @" INNER JOIN";
            sSql += @" (";

            // The subquery returns the line's pcode, ocode and scode (plus rcode and rccode with
            // WMS) for the outer join to match.
            if (m_iType == 1)
            {
                sSql += @" SELECT";
                sSql += @" d.pcode, m.ocode, d.scode";
                if (GVar.ConfigDB.AddonWms)
                {
                    sSql += @" , d.rcode, d.rccode";
                }
                sSql += @" FROM sale_m AS m";
                sSql += @" INNER JOIN sale_d AS d ON m.midx = d.midx";
                sSql += @" WHERE";
                sSql += @" d.midx = " + m_iMidx;
                sSql += @" AND d.seq = " + m_iSeq;
            }
            else if (m_iType == 5)
            {
                sSql += @" SELECT";
                sSql += @" d.pcode, m.ocode, d.scode";
                if (GVar.ConfigDB.AddonWms)
                {
                    sSql += @" , d.rcode, d.rccode";
                }
                sSql += @" FROM makelist_m AS m";
                sSql += @" INNER JOIN makelist_d AS d ON m.midx = d.midx";
                sSql += @" WHERE";
                sSql += @" d.midx = " + m_iMidx;
                sSql += @" AND d.seq = " + m_iSeq;
            }
            else
            {
                // Transfers match stock at the outbound side of the move, so the _o columns are
                // renamed to the names the join expects.
                sSql += @" SELECT";
                sSql += @" a.pcode, a.ocode_o AS ocode, a.scode_o AS scode";
                if (GVar.ConfigDB.AddonWms)
                {
                    sSql += @" , a.rcode_o AS rcode, a.rccode_o AS rccode";
                }
                sSql += @" FROM stock_move AS a";
                sSql += @" WHERE";
                sSql += @" a.nidx = " + m_iMidx;                
            }

            // With the WMS add-on, lots must match on rack columns too, so one product may show
            // fewer lots than without it.
            sSql += @" ) AS s ON a.pcode = s.pcode AND a.ocode = s.ocode AND a.scode = s.scode";
            if (GVar.ConfigDB.AddonWms)
            {
                sSql += @" AND a.rcode = s.rcode AND a.rccode = s.rccode";
            }
            sSql += @" WHERE";
            sSql += @" a.c_qty > 0";
            sSql += @" ORDER BY a.lot_code ASC, a.in_type, a.midx";

            if (m_dtTable_Base != null)
            {
                m_dtTable_Base.Dispose();
            }
            
            m_dtTable_Base = GVar.Db.GetDataTable(sSql, true, false);
            // midx is the key of each lot stock row, and the auto-add methods gather these values
            // from the selected rows.
            GVar.Db.CreateTablePrimaryKey(m_dtTable_Base, new string[] { "midx" });

            dataGrid_Base.ItemsSource = m_dtTable_Base;
        }

        /// <summary>
        /// Fills the type column of the assigned-lot grid. Rows with an empty or null mj_lot_midx
        /// count as manual and the rest as automatic; in return mode every row counts as automatic.
        /// </summary>
        private void dataGrid_CustomUnboundColumnData(object sender, DevExpress.Xpf.Grid.GridColumnDataEventArgs e)
        {
            if (e.IsGetData && e.Column == col_type_name)
            {
                string sType = string.Empty;

                if (!m_bReturnYn)
                {
                    if (e.GetListSourceFieldValue("mj_lot_midx") != DBNull.Value)
                    {
                        if (e.GetListSourceFieldValue("mj_lot_midx").ToString() == "")
                        {
                            sType = "수동";
                        }
                        else
                        {
                            sType = "자동";
                        }
                    }
                    else
                    {
                        sType = "수동";
                    }
                }
                else
                {
                    sType = "자동";
                }

                e.Value = sType;
            }
        }

        /// <summary>
        /// Both grids are reloaded only when at least one row was deleted, because deleting frees
        /// stock in the pick list as well.
        /// </summary>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            if (!DelValidation())
            {
                return;
            }

            if (this.DeleteDetail() > 0)
            {
                RefreshSheet_Base();
                RefreshSheet();

                m_bChangeYn = true;
            }
        }
        
        /// <summary>
        /// Asks for confirmation with the selected count; a No clears the selection and returns 0.
        /// Otherwise it deletes each selected row through the MjLotStockTable call for the mode and
        /// returns how many deletions succeeded.
        /// </summary>
        private int DeleteDetail()
        {
            int iCnt = 0;

            string sTitle = Properties.Resources.Str02600;

            if (MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04025, Properties.Resources.MSG_DEL_YN, dataGrid.SelectedItems.Count), sTitle, false) == MessageBoxResult.No)
            {
                dataGrid.UnselectAll();
                return 0;
            }

            ProgressDialog pd = null;
            pd = new ProgressDialog();
            pd.Show(this.Owner, Properties.Resources.Str04026, dataGrid.SelectedItems.Count);

            // Rows whose delete call returns false are skipped without a message, but the progress
            // bar still advances for them.
            foreach (DataRowView nRow in dataGrid.SelectedItems)
            {
                if (m_iType == 1)
                {
                    if (MjLotStockTable.DeleteSaleLotCode(GVar.Db, nRow["midx"].ToString(), nRow["seq"].ToString(), nRow["lot_code_seq"].ToString()))
                    {
                        iCnt++;
                    }
                }
                else if (m_iType == 2)
                {
                    if (MjLotStockTable.DeleteMoveLotCode(GVar.Db, nRow["midx"].ToString(), nRow["lot_code_seq"].ToString()))
                    {
                        iCnt++;
                    }
                }

                // Type 5 is tested in a separate if; the modes are exclusive, so this works the
                // same as another else-if.
                if (m_iType == 5)
                {
                    if (MjLotStockTable.DeleteMakeLotCode(GVar.Db, nRow["midx"].ToString(), nRow["seq"].ToString(), nRow["lot_code_seq"].ToString()))
                    {
                        iCnt++;
                    }
                }


                if (pd != null)
                {
                    pd.Increase();
                }
            }

            if (pd != null)
            {
                pd.Close();
            }

            if (iCnt > 0)
            {
                FloatMsg.Show(iCnt.ToString() + "건의 내역이 삭제되었습니다.", this, false, 1000);
            }

            return iCnt;
        }

        /// <summary>
        /// Checks that there is something to delete, then removes rows that may not be deleted from
        /// the selection after showing a message. It returns false when nothing selected remains.
        /// </summary>
        private bool DelValidation()
        {
            int iCnt = 0;

            if (m_dtTable == null)
            {
                MessageBox.Show("조회된 내역이 없습니다.", "확인");
                return false;
            }

            if (dataGrid.SelectedItems.Count == 0)
            {
                MessageBox.Show("삭제할 내역을 선택하여 주십시오.", "확인");
                return false;
            }

            foreach (DataRowView nRow in dataGrid.SelectedItems)
            {
                iCnt++;
            }

            if (iCnt == 0)
            {
                MessageBox.Show("삭제할 내역을 선택하여 주십시오.", "확인");
                return false;
            }

            bool bCheckYn = false;
            bool bCheckYn2 = false;

            string sSql = string.Empty;
            string sMidxSeq = String.Empty;

            // Sale mode checks only automatically assigned rows (non-empty mj_lot_midx). If any
            // sale_d row has this line as its origin_midx and origin_seq, those rows are excluded.
            if (m_iType == 1)
            {
                foreach (int handle in dataGrid.GetSelectedRowHandles())
                {
                    DataRowView nRow = dataGrid.GetRow(handle) as DataRowView;
                    if (nRow["midx"] == null || nRow["midx"].ToString() == string.Empty)
                    {
                        continue;
                    }

                    if ((nRow["mj_lot_midx"]).ToString() == "")
                    {
                        continue;
                    }

                    // All rows here share the same midx and seq, so after the first match the
                    // remaining automatic rows are excluded without running the query again.
                    if (!bCheckYn)
                    {
                        if (GVar.Db.GetDataRow(string.Format("SELECT midx, seq FROM {0} WHERE origin_midx = {1} AND origin_seq = {2}", "sale_d", nRow["midx"].ToString(), nRow["seq"].ToString())) != null)
                        {
                            bCheckYn2 = true;
                            if (sMidxSeq == "")
                            {
                                sMidxSeq = handle.ToString();
                            }
                            else
                            {
                                sMidxSeq = sMidxSeq + "," + handle.ToString();
                            }
                            bCheckYn = true;
                        }
                    }
                    else
                    {
                        bCheckYn2 = true;
                        if (sMidxSeq == "")
                        {
                            sMidxSeq = handle.ToString();
                        }
                        else
                        {
                            sMidxSeq = sMidxSeq + "," + handle.ToString();
                        }
                    }
                }
            }
            else if (m_iType == 2)
            {
                foreach (int handle in dataGrid.GetSelectedRowHandles())
                {
                    DataRowView nRow = dataGrid.GetRow(handle) as DataRowView;
                    if (nRow["midx"] == null || nRow["midx"].ToString() == string.Empty)
                    {
                        continue;
                    }

                    if (!MjLotStockTable.DBCheckUpdateOrDeleteYn(GVar.Db, 2, out sSql, nRow.Row["midx"].ToString(), false))
                    {
                        bCheckYn2 = true;

                        if (sMidxSeq == "")
                        {
                            sMidxSeq = handle.ToString();
                        }
                        else
                        {
                            sMidxSeq = sMidxSeq + "," + handle.ToString();
                        }
                    }
                }
            }

            

            // Type 5 never sets bCheckYn2, so production rows are not filtered here.
            if (bCheckYn2)
            {
                if (m_iType == 1)
                {
                    System.Windows.MessageBox.Show("반품과 연결된 자료는 [삭제]에서 제외됩니다.", "확인");
                }
                else
                {
                    System.Windows.MessageBox.Show("소비기한 출고내역이 있는상품은 [삭제]에서 제외됩니다.", "확인");
                }

                // The collected values are grid row handles joined with commas; each is parsed
                // back and unselected.
                if (sMidxSeq != "")
                {
                    string[] sMidxSeq_Arr = sMidxSeq.Split(',');
                    for (int i = 0; i < sMidxSeq_Arr.Length; i++)
                    {
                        dataGrid.UnselectItem(int.Parse(sMidxSeq_Arr[i]));
                    }
                }

                // If every selected row was excluded, the delete stops without asking for
                // confirmation.
                if (dataGrid.SelectedItems.Count == 0)
                {
                    return false;
                }
            }

            return true;
        }

        void txt_Qty_KeyDown(object sender, KeyEventArgs e)
        {
            // Pressing Enter in the quantity box saves the manual lot at once; there is no
            // separate button in this handler.
            if (e.Key == Key.Return)
            {
                InsertManual();
            }
        }

        /// <summary>
        /// Adds a typed lot code and quantity, for sale, transfer and production issue lines. The
        /// new row is built from the empty insert schema and then appended to the assigned grid.
        /// </summary>
        private void InsertManual()
        {
            // Only the quantity is validated; the lot code is passed on as typed.
            if (!InsertValidation())
            {
                return;
            }

            DataTable dtTable = null;
            // Cloning copies only the columns, so the new row carries the lot table's layout and
            // nothing from earlier inserts.
            dtTable = m_dtTable_Insert.Clone();
            DataRow nRow = dtTable.NewRow();

            if (m_iType == 1 || m_iType == 5)
            {
                nRow["midx"] = m_iMidx;
                nRow["seq"] = m_iSeq;

                if (!m_bSetYn)
                {
                    nRow["pcode"] = m_dtTable_Head.Rows[0]["pcode"].ToString();
                }
                else
                {
                    // For set products the chosen product in cmbProd becomes pcode, so a product
                    // must be selected before saving.
                    nRow["pcode"] = cmbProd.SelectedValue.ToString();
                }

                nRow["lot_code"] = txtLot_code.Text;
                nRow["qty"] = Convert.ToDouble(txt_Qty.Text);
            }
            else if (m_iType == 2)
            {
                nRow["midx"] = m_iMidx;
                nRow["pcode"] = m_dtTable_Head.Rows[0]["pcode"].ToString();
                nRow["lot_code"] = txtLot_code.Text;
                nRow["qty"] = Convert.ToDouble(txt_Qty.Text);
            }

            dtTable.Rows.Add(nRow);

            // The type number selects how the shared manual insert writes the row. On success
            // InsertAfter uses the row's lot_code_seq to find the saved record.
            if (MjLotStockTable.InsertSaleOrMoveManual(GVar.Db, dtTable.Rows[0], this.m_iType))
            {
                InsertAfter(dtTable.Rows[0]);

                m_bChangeYn = true;
            }
        }

        /// <summary>
        /// Rejects a quantity of zero or less after GMod.ConvertToDouble. Example: "-2" shows the
        /// message, resets the box to "0" and moves focus back to it.
        /// </summary>
        private bool InsertValidation()
        {
            // 수량 체크
            if (GMod.ConvertToDouble(txt_Qty.Text) <= 0)
            {
                MessageBox.Show("수동입력수량은 0 이상이어야 합니다.", "확인");
                txt_Qty.Text = "0";
                txt_Qty.Focus();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Re-reads the newly saved lot row with the same columns as RefreshSheet and copies it
        /// into m_dtTable so dataGrid shows it without a full reload. If it is not found, nothing
        /// is shown and no message appears.
        /// </summary>
        private void InsertAfter(DataRow _nRow)
        {
            string sSql = string.Empty;

            sSql = @"SELECT";
            sSql += @" a.midx, ";
            if (m_iType == 1 || m_iType == 5)
            {
                sSql += @" a.seq, ";
            }
            sSql += @" a.pcode, a.lot_code_seq,";
            sSql += @" a.lot_code, a.qty,";
            sSql += @" a.mj_lot_midx, a.data_created,";
            sSql += @" p.code1 AS pcode1, p.name AS pname, p.norm AS pnorm";
            sSql += @" FROM " + m_sTableName + " AS a";
            sSql += @" INNER JOIN product_m AS p ON a.pcode = p.code";
            sSql += @" WHERE";
            sSql += @" a.midx = " + m_iMidx;
            if (m_iType == 1 || m_iType == 5)
            {
                sSql += @" AND a.seq = " + m_iSeq;
            }
            // lot_code_seq comes from the row passed to the insert call, so it must be set after a
            // successful insert.
            sSql += @" AND a.lot_code_seq = " + _nRow["lot_code_seq"].ToString();

            DataRow nRow = GVar.Db.GetDataRow(sSql);

            if (nRow == null)
            {
                return;
            }
            
            m_dtTable.ImportRow(nRow);
        }

        /// <summary>
        /// Converts in_type into a source label for each lot: purchase, transfer, adjustment, sales
        /// return or production. Any other value, or null, leaves the cell empty.
        /// </summary>
        private void dataGrid_Base_CustomUnboundColumnData(object sender, DevExpress.Xpf.Grid.GridColumnDataEventArgs e)
        {
            if (e.IsGetData && e.Column == colb_type_name)
            {
                string sType = string.Empty;

                if (e.GetListSourceFieldValue("in_type") != DBNull.Value)
                {
                    int iInType = System.Convert.ToInt32(e.GetListSourceFieldValue("in_type"));
                    switch (iInType)
                    {
                        case 1:
                            sType = "매입";
                            break;

                        case 2:
                            sType = "창고이동";
                            break;

                        case 3:
                            sType = "재고조정";
                            break;

                        case 4:
                            sType = "매출반품";
                            break;

                        case 5:
                            sType = "생산";
                            break;
                    }
                }

                e.Value = sType;
            }
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // 유효성 체크
            if (!isValidAdd())
            {
                return;
            }

            // Sale and production both allocate through AutoAddSaleLotCode; transfers need a
            // different insert.
            if (m_iType == 1 || m_iType == 5)
            {
                AutoAddSaleLotCode();
            }
            else if (m_iType == 2)
            {
                AutoAddMoveLotCode();
            }
        }

        /// <summary>
        /// Requires a loaded, non-empty pick list, at least one selected lot and some unassigned
        /// quantity left on the source line.
        /// </summary>
        private bool isValidAdd()
        {
            if (m_dtTable_Base == null)
            {
                MessageBox.Show("추가할 자료가 없습니다.", "확인");
                return false;
            }

            if (m_dtTable_Base.Rows.Count == 0)
            {
                MessageBox.Show("추가할 자료가 없습니다.", "확인");
                return false;
            }

            if (dataGrid_Base.SelectedItems.Count == 0)
            {
                MessageBox.Show("추가할 자료를 선택하여 주십시오.", "확인");
                return false;
            }

            if (this.GetPassQty() <= 0)
            {
                MessageBox.Show("출고수량 모두 추가되었습니다.\n확인 후 다시 시도하여 주십시오.", "확인");
                return false;
            }

            return true;
        }

        private double GetPassQty()
        {
            double dQty = 0;

            if (m_dtTable == null)
            {
                dQty = 0;
            }
            else if (m_dtTable.Rows.Count > 0)
            {
                dQty = Convert.ToDouble(this.m_dtTable.Compute("SUM(qty)", ""));
            }
            else
            {
                dQty = 0;
            }

            return this.m_MainQty - dQty;
        }

        /// <summary>
        /// Spreads the unassigned quantity over the selected lots in turn, taking from each the
        /// smaller of its remaining c_qty and what is still needed, and stops when nothing is left.
        /// </summary>
        private void AutoAddSaleLotCode()
        {
            bool bOkYn = false;

            string sSql = string.Empty;
            string sSelectMidx = string.Empty;
            double dQty = 0;
            double dCalQty = 0;

            // The amount to assign is fixed here at the full remainder; the user cannot choose a
            // partial quantity on this path.
            dQty = GetPassQty();

            foreach (DataRowView nRow in dataGrid_Base.SelectedItems)
            {
               if (sSelectMidx == "")
                {
                    sSelectMidx = nRow["midx"].ToString();
                }
               else
               {
                   sSelectMidx = sSelectMidx + "," + nRow["midx"].ToString();
               }
            }

            // Stock is read again from the database instead of from the grid, so the amounts
            // reflect the current c_qty of the selected lots.
            sSql = "SELECT a.* FROM mj_lot_stock AS a";
            sSql += " WHERE";
            sSql += " a.midx in ( " + sSelectMidx + ")";
            sSql += " AND a.c_qty > 0";

            DataTable dtTable = GVar.Db.GetDataTable(sSql, true, false);

            if (dtTable != null)
            {
                if (dtTable.Rows.Count > 0)
                {
                    string sFilter = string.Empty;
                    sFilter = " c_qty > 0";


                    DataRow[] dtRows = dtTable.Select(sFilter, "");

                    if (dtRows.Length == 0)
                    {
                        MessageBox.Show("선택한 입고내역이 모두 출고되었습니다.\n확인 후 다시 시도하여 주십시오.", "확인");
                        RefreshSheet_Base();
                        return;
                    }

                    dCalQty = 0;
                    // Example: 5 needed, lots with c_qty 3 and 4. The first gives 3 and leaves 2;
                    // the second gives 2, the remaining quantity reaches 0 and the loop breaks.
                    for (int i = 0; i < dtRows.Length; i++)
                    {
                        dCalQty = Convert.ToDouble(dtRows[i]["c_qty"]);

                        if (dQty <= dCalQty)
                        {
                            dCalQty = dQty;
                        }

                        // Stock is reduced first. If writing the lot link then fails, the same
                        // amount is added back with a negative value.
                        if (MjLotStockTable.DBUpdateJego(GVar.Db, dtRows[i]["midx"].ToString(), dCalQty))
                        {
                            if (!MjLotStockTable.InsertSaleProduct(GVar.Db, m_dtTable_Head.Rows[0], dtRows[i], dCalQty, this.m_sTableName))
                            {
                                MjLotStockTable.DBUpdateJego(GVar.Db, dtRows[i]["midx"].ToString(), (-1) * dCalQty);
                            }

                            bOkYn = true;
                        }

                        // The local copy of c_qty and the remaining quantity are reduced by the
                        // amount taken in this pass.
                        dtRows[i]["c_qty"] = Convert.ToDouble(dtRows[i]["c_qty"]) - dCalQty;
                        dtTable.AcceptChanges();

                        dQty = dQty - dCalQty;

                        if (dQty == 0)
                        {
                            break;
                        }
                    }
                }
            }

            // Reloads both grids only if at least one stock update succeeded.
            if (bOkYn)
            {
                RefreshSheet_Base();
                RefreshSheet();

                m_bChangeYn = true;
            }
        }

        /// <summary>
        /// Same allocation as AutoAddSaleLotCode, but each taken amount is recorded as a transfer
        /// through InsertMoveProduct, which gets no table name.
        /// </summary>
        private void AutoAddMoveLotCode()
        {
            bool bOkYn = false;

            string sSql = string.Empty;
            string sSelectMidx = string.Empty;
            double dQty = 0;
            double dCalQty = 0;

            dQty = GetPassQty();

            foreach (DataRowView nRow in dataGrid_Base.SelectedItems)
            {
                if (sSelectMidx == "")
                {
                    sSelectMidx = nRow["midx"].ToString();
                }
                else
                {
                    sSelectMidx = sSelectMidx + "," + nRow["midx"].ToString();
                }
            }

            sSql = "SELECT a.* FROM mj_lot_stock AS a";
            sSql += " WHERE";
            sSql += " a.midx in ( " + sSelectMidx + ")";
            sSql += " AND a.c_qty > 0";

            DataTable dtTable = GVar.Db.GetDataTable(sSql, true, false);

            if (dtTable != null)
            {
                if (dtTable.Rows.Count > 0)
                {
                    string sFilter = string.Empty;
                    sFilter = " c_qty > 0";

                    DataRow[] dtRows = dtTable.Select(sFilter, "");

                    if (dtRows.Length == 0)
                    {
                        MessageBox.Show("선택한 입고내역이 모두 출고되었습니다.\n확인 후 다시 시도하여 주십시오.", "확인");
                        RefreshSheet_Base();
                        return;
                    }

                    dCalQty = 0;
                    for (int i = 0; i < dtRows.Length; i++)
                    {
                        dCalQty =  Convert.ToDouble(dtRows[i]["c_qty"]);

                        if (dQty <= dCalQty)
                        {
                            dCalQty = dQty;
                        }

                        // The stock reduction is undone if recording the transfer lot fails.
                        if (MjLotStockTable.DBUpdateJego(GVar.Db, dtRows[i]["midx"].ToString(), dCalQty))
                        {
                            if (!MjLotStockTable.InsertMoveProduct(GVar.Db, m_dtTable_Head.Rows[0], dtRows[i], dCalQty))
                            {
                                MjLotStockTable.DBUpdateJego(GVar.Db, dtRows[i]["midx"].ToString(), (-1) * dCalQty);
                            }


                            bOkYn = true;
                        }

                        dtRows[i]["c_qty"] = Convert.ToDouble(dtRows[i]["c_qty"]) - dCalQty;
                        dtTable.AcceptChanges();

                        dQty = dQty - dCalQty;

                        if (dQty == 0)
                        {
                            break;
                        }
                    }
                }
            }

            if (bOkYn)
            {
                RefreshSheet_Base();
                RefreshSheet();

                m_bChangeYn = true;
            }
        }

        /// <summary>
        /// Assigns the quantity typed into one base-grid row from that lot alone. Values of zero or
        /// less, or values that would push the total past m_MainQty, reset the pick list instead.
        /// </summary>
        private void colb_sale_qty_Validate(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
        {
            bool bOkYn = false;

            double dQty = GMod.ConvertToDouble(e.Value);

            DataRowView nRow = dataGrid_Base.GetRow(e.RowHandle) as DataRowView;

            if (dQty <= 0)
            {
                // Reloading the pick list puts sale_qty back to 0 for every row.
                RefreshSheet_Base();
                return;
            }

            double dPassQty = 0;
            for (int i = 0; i < this.m_dtTable.Rows.Count; i++)
            {
                dPassQty = dPassQty + GMod.ConvertToDouble(this.m_dtTable.Rows[i]["qty"]);
            }

            if (dQty + dPassQty > m_MainQty)
            {
                MessageBox.Show("출고수량을 초과해서 등록할 수 없습니다. 수량을 확인하세요.", "확인");
                RefreshSheet_Base();
                return;
            }

            double dCalQty = 0;
            string sSql = string.Empty;

            // Only the lot in the edited row is queried, so the loop runs over at most that one
            // lot.
            sSql = "SELECT a.* FROM mj_lot_stock AS a";
            sSql += " WHERE";
            sSql += " a.midx = " + nRow["midx"].ToString();
            sSql += " AND a.c_qty > 0";

            DataTable dtTable = GVar.Db.GetDataTable(sSql, true, false);

            if (dtTable != null)
            {
                if (dtTable.Rows.Count > 0)
                {
                    string sFilter = string.Empty;
                    sFilter = " c_qty > 0";

                    DataRow[] dtRows = dtTable.Select(sFilter, "");

                    if (dtRows.Length == 0)
                    {
                        MessageBox.Show("선택한 입고내역이 모두 출고되었습니다.\n확인 후 다시 시도하여 주십시오.", "확인");
                        RefreshSheet_Base();
                        return;
                    }

                    dCalQty = 0;
                    for (int i = 0; i < dtRows.Length; i++)
                    {
                        dCalQty = Convert.ToDouble(dtRows[i]["c_qty"]);

                        // If the typed amount exceeds the lot's c_qty, only c_qty is assigned.
                        // Example: typed 3 against c_qty 2 assigns 2, and the other 1 stays
                        // unassigned.
                        if (dQty <= dCalQty)
                        {
                            dCalQty = dQty;
                        }

                        // Transfers go through InsertMoveProduct; other types go through
                        // InsertSaleProduct, using the table name set in the constructor.
                        if (MjLotStockTable.DBUpdateJego(GVar.Db, dtRows[i]["midx"].ToString(), dCalQty))
                        {
                            bool bInsOk = (m_iType == 2)
                                ? MjLotStockTable.InsertMoveProduct(GVar.Db, m_dtTable_Head.Rows[0], dtRows[i], dCalQty)
                                : MjLotStockTable.InsertSaleProduct(GVar.Db, m_dtTable_Head.Rows[0], dtRows[i], dCalQty, this.m_sTableName);
                            if (!bInsOk)
                            {
                                MjLotStockTable.DBUpdateJego(GVar.Db, dtRows[i]["midx"].ToString(), (-1) * dCalQty);
                            }

                            bOkYn = true;
                        }

                        dtRows[i]["c_qty"] = Convert.ToDouble(dtRows[i]["c_qty"]) - dCalQty;

                        dtTable.AcceptChanges();

                        dQty = dQty - dCalQty;

                        if (dQty == 0)
                        {
                            break;
                        }
                    }
                }
            }

            // After a successful assignment the pick list and the assigned grid are reloaded,
            // which also clears the typed sale_qty.
            if (bOkYn)
            {
                RefreshSheet_Base();

                RefreshSheet();

                m_bChangeYn = true;
            }
        }
    }
}
