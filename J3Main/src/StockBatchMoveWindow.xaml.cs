/*
 * Moves, in one batch, all stock with a positive quantity from a source office and storehouse to a
 * destination office and storehouse. Four grids hold the choices: source offices (only the login
 * user's office), destination offices (every non-hidden office), and the storehouses linked to
 * each side's focused office. Each grid's isselect column is kept to at most one checked row by
 * CellValueChange, and checking an office reloads that side's storehouse grid. StoreBatchMove
 * reads the checked rows, rejects an identical source and destination pair, and asks for
 * confirmation. It then inserts one stock_move row per product held at the source storehouse and
 * sets bSaveApply.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data;
using DevExpress.Xpf.Grid;

using MjWpfControls;
using System.Drawing;
using ZXing;
using System.Windows.Media;

using MjLib;
using MjWpfForms;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;

namespace J3Main
{
    public partial class StockBatchMoveWindow : Window
    {
        /// <summary>
        /// Form-level user configuration, loaded in the constructor and passed to the common load
        /// and closing routines.
        /// </summary>
        private IConfigManager m_cfgForm;
        /// <summary>
        /// Grid configuration shared by all four grids, keyed by the form configuration's ID.
        /// </summary>
        private IConfigManager m_cfgGrid;
        /// <summary>
        /// Source office list; its first row is checked by default when it is loaded.
        /// </summary>
        private DataTable m_dtOffce_o;
        /// <summary>
        /// Destination office list, loaded by Refresh_Office(1).
        /// </summary>
        private DataTable m_dtOffce_i;
        /// <summary>
        /// Storehouses of the focused source office, reloaded whenever a source office is checked.
        /// </summary>
        private DataTable m_dtStorehouses_o;
        private DataTable m_dtStorehouses_i;

        /// <summary>
        /// Owning control, used here only for GetBuyPrice when pricing each moved product.
        /// </summary>
        private StockMoveManageUC m_StockMoveManageForm;

        /// <summary>
        /// Set to true only after the insert loop in StoreBatchMove finishes; it stays false if the
        /// user cancels or validation fails.
        /// </summary>
        public bool bSaveApply = false;

        #region 생성자==============================================================================
        public StockBatchMoveWindow(StockMoveManageUC _StockMoveManageForm)
        {
            this.InitializeComponent();
            this.m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            // Must follow the line above, because the grid configuration is looked up by the form
            // configuration's ID.
            this.m_cfgGrid = GMod.GetUserGridConfig(this.m_cfgForm.GetID());
            m_StockMoveManageForm = _StockMoveManageForm;
        }
        #endregion

        //윈도 로드
        #region Window_Loaded==================================================
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load step reports failure, the window closes before any grid is
            // styled.
            if(GMod.WindowLoadedCommon(this, this.m_cfgForm) == false)
            {
                Close();
                return;
            }

            // Source panels get one opaque tint and destination panels another, so the two sides
            // can be told apart.
            dplOut1.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 250, 235, 215));
            dplOut2.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 250, 235, 215));
            dplOut3.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 250, 235, 215));
            dplOut4.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 250, 235, 215));

            dplIn1.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 216, 237, 216));
            dplIn2.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 216, 237, 216));
            dplIn3.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 216, 237, 216));
            dplIn4.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 216, 237, 216));

            btnv.BringIntoView();

            // Grid styling is done here rather than in the constructor, after the common load step
            // has succeeded.
            InitSpread();
        }
        #endregion

        private void InitSpread()
        {
            // All four grids get the same style and the same shared grid configuration.
            dataGrid_Offce_o.SetMjStyle(
                m_cfgGrid,
                this,
                MjDataGrid.MjDataGridStyle.NORMAL
            );

            dataGrid_Offce_i.SetMjStyle(
                m_cfgGrid,
                this,
                MjDataGrid.MjDataGridStyle.NORMAL
            );

            dataGrid_storehouses_i.SetMjStyle(
                m_cfgGrid,
                this,
                MjDataGrid.MjDataGridStyle.NORMAL
            );

            dataGrid_storehouses_o.SetMjStyle(
                m_cfgGrid,
                this,
                MjDataGrid.MjDataGridStyle.NORMAL
            );
        }
        //윈도 랜더
        #region Window_ContentRendered=========================================
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // An INPUT authority check runs before any database query; failure closes the window.
            if(!GVar.Auth.CheckAuth("StockBatchMoveWindow", AuthorityType.INPUT, false, true, true))
            {
                Close();
                return;
            }
            // Offices must load before storehouses, because Refresh_StoreHouses reads the focused
            // row of the office grid.
            Refresh_Office(0);
            Refresh_Office(1);

            Refresh_StoreHouses(0);
            Refresh_StoreHouses(1);
        }
        #endregion

        //윈도 종료
        #region Window_Closing=================================================
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Saves window state and then each grid's layout so they are restored on the next
            // open.
            GMod.WindowClosingCommon(this, this.m_cfgForm);
            this.dataGrid_Offce_o.MjSaveLayout();
            this.dataGrid_Offce_i.MjSaveLayout();
            this.dataGrid_storehouses_i.MjSaveLayout();
            this.dataGrid_storehouses_o.MjSaveLayout();
        }
        #endregion

        //Key Press
        #region Window_PreviewKeyDown==========================================
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Escape and F2 act only with no modifier keys held; marking the event handled stops
            // further key processing.
            switch (e.Key)
            {
                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnClose);
                        e.Handled = true;
                    }
                    break;

                case Key.F2:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        // F2 performs the same action as the batch move button.
                        ControlsUtil.PerformClick(this.btnv);
                        e.Handled = true;
                    }
                    break;
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        #endregion

        /// <summary>
        /// Reloading all four lists also resets each check back to the first row, discarding the
        /// user's choices.
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            Refresh_Office(0);
            Refresh_Office(1);
            Refresh_StoreHouses(0);
            Refresh_StoreHouses(1);
        }

        #region Refresh_Offce
        /// <summary>
        /// iInout 0 fills the source grid and any other value fills the destination grid. The query
        /// returns isselect as 0 for every row, and the first row is then set to 1 as the default
        /// choice. For example, destination offices with codes 1, 2 and 3 come back ordered by
        /// code, and code 1 is checked.
        /// </summary>
        private void Refresh_Office(int iInout)
        {
            string strQuery = string.Empty;

            strQuery = " SELECT o.comp_name, o.code, 0 AS isselect FROM offices AS o";
            strQuery += " WHERE o.hidden = 0";
            if (iInout == 0)
            {
                // Restricting the source side to the login user's office means stock can only be
                // moved out of that office.
                strQuery += " AND o.code = " + GVar.LoginUser.OfficeCode.ToString();
                strQuery += " ORDER BY o.code";
                m_dtOffce_o = GVar.Db.GetDataTable(strQuery);
                if (m_dtOffce_o.Rows.Count > 0)
                {
                    m_dtOffce_o.Rows[0]["isselect"] = 1;
                }
                this.dataGrid_Offce_o.ItemsSource = m_dtOffce_o;
            }
            else
            {
                strQuery += " ORDER BY o.code";
                m_dtOffce_i = GVar.Db.GetDataTable(strQuery);
                if (m_dtOffce_i.Rows.Count > 0)
                {
                    m_dtOffce_i.Rows[0]["isselect"] = 1;
                }
                this.dataGrid_Offce_i.ItemsSource = m_dtOffce_i;
            }
        }
        #endregion

        #region Refresh_StoreHouses
        /// <summary>
        /// Lists the non-hidden storehouses linked to an office through office_x_storehouse. The
        /// office is taken from the focused row of that side's office grid, not from its checked
        /// row. When called from the office check handlers, the focused row is the one just
        /// checked.
        /// </summary>
        private void Refresh_StoreHouses(int iInout)
        {
            string strQuery = string.Empty;
            string strOcode = string.Empty;

            strQuery = " SELECT a.code, a.name, 0 AS isselect FROM storehouses AS a ";
            strQuery += " INNER JOIN office_x_storehouse AS d ON d.scode = a.code";
            strQuery += " WHERE a.hidden = 0 ";
            if (iInout == 0)
            {
                // Reads the code of the focused source office row through its DataRowView.
                strOcode = ((DataRowView)(this.dataGrid_Offce_o.GetRow(this.dataGrid_Offce_o.View.FocusedRowHandle))).Row["code"].ToString();

                strQuery += " AND d.ocode = " + strOcode;
                strQuery += " ORDER BY a.code";
                m_dtStorehouses_o = GVar.Db.GetDataTable(strQuery);
                // As with offices, the first storehouse by code is checked by default.
                if (m_dtStorehouses_o.Rows.Count > 0)
                {
                    m_dtStorehouses_o.Rows[0]["isselect"] = 1;
                }
                this.dataGrid_storehouses_o.ItemsSource = m_dtStorehouses_o;
            }
            else
            {
                strOcode = ((DataRowView)(this.dataGrid_Offce_i.GetRow(this.dataGrid_Offce_i.View.FocusedRowHandle))).Row["code"].ToString();

                strQuery += " AND d.ocode = " + strOcode;
                strQuery += " ORDER BY a.code";
                m_dtStorehouses_i = GVar.Db.GetDataTable(strQuery);
                if (m_dtStorehouses_i.Rows.Count > 0)
                {
                    m_dtStorehouses_i.Rows[0]["isselect"] = 1;
                }
                this.dataGrid_storehouses_i.ItemsSource = m_dtStorehouses_i;
            }
        }

        #endregion

        private void btnv_Click(object sender, RoutedEventArgs e)
        {
            this.StoreBatchMove();
        }

        private DataTable m_dtTable;
        private StockMoveTable m_dbObject;
        
        #region StoreBatchMove
        /// <summary>
        /// Validates in a fixed order: source office, destination office, source storehouse,
        /// destination storehouse. The first empty selection shows its message, focuses that grid
        /// and stops the move. Only the first checked row of each table is used.
        /// </summary>
        private void StoreBatchMove()
        {
            m_dbObject = new StockMoveTable(GVar.Db);

            DataRow[] getROw_o = m_dtOffce_o.Select("isselect =  1 ");
            if(getROw_o.Length == 0)
            {
                MsgBox.ShowExclamation(Properties.Resources.Str04775);
                this.dataGrid_Offce_o.Focus();
                return;
            }

            DataRow[] getROw_i = m_dtOffce_i.Select("isselect =  1 ");
            if (getROw_i.Length == 0)
            {
                MsgBox.ShowExclamation(Properties.Resources.Str04778);
                this.dataGrid_Offce_i.Focus();
                return;
            }

            DataRow[] getROw_o_s = m_dtStorehouses_o.Select("isselect =  1 ");
            if (getROw_o_s.Length == 0)
            {
                MsgBox.ShowExclamation(Properties.Resources.Str04776);
                this.dataGrid_storehouses_o.Focus();
                return;
            }

            DataRow[] getROw_i_s = m_dtStorehouses_i.Select("isselect =  1 ");
            if (getROw_i_s.Length == 0)
            {
                MsgBox.ShowExclamation(Properties.Resources.Str04777);
                this.dataGrid_storehouses_i.Focus();
                return;
            }

            string strComp_name_o = getROw_o[0]["comp_name"].ToString();
            string strOcode_o = getROw_o[0]["code"].ToString();

            string strName_o = getROw_o_s[0]["name"].ToString();
            string strScode_o = getROw_o_s[0]["code"].ToString();

            string strComp_name_i = getROw_i[0]["comp_name"].ToString();
            string strOcode_i = getROw_i[0]["code"].ToString();

            string strName_i = getROw_i_s[0]["name"].ToString();
            string strScode_i = getROw_i_s[0]["code"].ToString();

            // Only an identical office and storehouse pair is rejected. The same storehouse code
            // under a different office, or a different storehouse in the same office, is allowed.
            if (strOcode_o == strOcode_i && strScode_o == strScode_i)
            {
                MsgBox.ShowExclamation(Properties.Resources.Str04773);
                return;
            }

            // The confirmation text is formatted with the source office and storehouse names
            // followed by the destination names; any answer other than Yes cancels the move.
            if (MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04774, strComp_name_o, strName_o, strComp_name_i, strName_i), GMod.GetApplicationProductName()) != MessageBoxResult.Yes)
            {
                return;
            }

            // Only products with a quantity above zero at the source office and storehouse are
            // moved. If there are none, a message is shown and nothing is written.
            string strQuery = string.Empty;
            strQuery = " SELECT pcode, ocode, scode, qty ";
            strQuery += " FROM stock_current ";
            strQuery += " WHERE ocode = " + strOcode_o;
            strQuery += " AND scode = " + strScode_o;
            strQuery += " AND qty > 0";

            var hasStockDt = GVar.Db.GetDataTable(strQuery);
            if (hasStockDt.Rows.Count == 0)
            {
                FloatMsg.Show(Properties.Resources.Str04784, this.Owner);
                return;
            }



            strQuery = "SELECT s.dealdate, s.scode_o, ho.name AS sname_o, s.scode_i, hi.name AS sname_i";
            strQuery += ", s.dealnum";
            strQuery += ", p.code as pcode, p.code1 as pcode1, p.code2 as pcode2, p.pce_bcode1, p.name AS pname, p.norm, s.nidx, p.code2";
            strQuery += ", s.qty_box, s.qty_bowl, s.qty_ea, s.qty, s.price, s.remarks";
            strQuery += ", s.ocode_o, s.ocode_i, fo.comp_name AS oname_o, fi.comp_name AS oname_i";
            strQuery += ", u.name AS uname, s.data_creator, s.data_updater, d.saleprice";
            strQuery += ", p.packqty, p.bowlpackqty";
            strQuery += " FROM stock_move AS s";
            strQuery += " INNER JOIN product_d AS d ON (s.pcode = d.pcode AND s.ocode_o = d.ocode AND d.pcode > 1 ";
            strQuery += ")";
            strQuery += " INNER JOIN product_m AS p ON (s.pcode = p.code AND p.code > 1)";
            strQuery += " INNER JOIN storehouses AS ho ON (s.scode_o = ho.code)";
            strQuery += " INNER JOIN storehouses AS hi ON (s.scode_i = hi.code)";
            strQuery += " INNER JOIN offices AS fo ON (s.ocode_o = fo.code)";
            strQuery += " INNER JOIN offices AS fi ON (s.ocode_i = fi.code)";
            strQuery += " INNER JOIN employees AS u ON (u.code = s.data_creator)";
            strQuery += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";

            // m_dtTable is the table passed to GetNewRow for every inserted row, so its columns
            // match the stock_move fields set below.
            m_dtTable = GVar.Db.GetDataTable(strQuery);

            // One stock_move row is written per stock_current row, carrying its whole quantity.
            // For example, product A with qty 5 and product B with qty 12 produce two moves with
            // qty 5 and 12.
            foreach (DataRow item in hasStockDt.Rows)
            {
                DataRow dRow = m_dbObject.GetNewRow(m_dtTable);

                // The deal date comes from the date picker and is formatted as year-month-day
                // text.
                dRow["dealdate"] = dtpDate.DateTime.ToString("yyyy-MM-dd");
                dRow["pcode"] = item["pcode"].ToString();
                dRow["ocode_o"] = strOcode_o;
                dRow["ocode_i"] = strOcode_i;
                dRow["scode_o"] = strScode_o;
                dRow["scode_i"] = strScode_i;
                dRow["qty"] = item["qty"].ToString();
                // The price is looked up through the owning control using the product, the source
                // storehouse and the chosen date.
                dRow["price"] = m_StockMoveManageForm.GetBuyPrice(item["pcode"].ToString(), strScode_o, dtpDate.DateTime, 0, 0);
                dRow["data_creator"] = GVar.LoginUser.UserCode;
                dRow["data_updater"] = GVar.LoginUser.UserCode;

                // Each row is inserted as soon as it is built, so rows already written stay
                // written if a later iteration fails.
                m_dbObject.InsertRow(dRow, false);
            }
            
            // Reached only after every InsertRow call in the loop has returned.
            bSaveApply = true;
            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner);

        }
        #endregion

        private void dataview_Office_o_CellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            // Changes that arrive without a routed event are ignored, so the single-check logic
            // and storehouse reload do not run for them.
            if (e.RoutedEvent == null)
            {
                return;
            }
            // Enforces a single checked office; only checking, not unchecking, reloads the source
            // storehouses.
            this.CellValueChange(this.dataGrid_Offce_o, m_dtOffce_o, (Boolean)e.Value);

            if ((Boolean)e.Value)
            {
                Refresh_StoreHouses(0);
            }
        }

        private void dataview_Office_i_CellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            if (e.RoutedEvent == null)
            {
                return;
            }
            // Same as the source handler, but for destination offices and their storehouses.
            this.CellValueChange(this.dataGrid_Offce_i, m_dtOffce_i, (Boolean)e.Value);

            if ((Boolean)e.Value)
            {
                Refresh_StoreHouses(1);
            }
        }

        private void dataview_storehouses_o_CellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            if (e.RoutedEvent == null)
            {
                return;
            }
            // Storehouse checks only enforce single selection; nothing else depends on them until
            // StoreBatchMove runs.
            this.CellValueChange(this.dataGrid_storehouses_o, m_dtStorehouses_o, (Boolean)e.Value);
        }

        private void dataview_storehouses_i_CellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            if (e.RoutedEvent == null)
            {
                return;
            }
            this.CellValueChange(this.dataGrid_storehouses_i, m_dtStorehouses_i, (Boolean)e.Value);
        }

        #region CellValueChange

        /// <summary>
        /// Keeps at most one row checked. It clears isselect on every row, then sets it on the row
        /// behind the focused handle when bValue is true. For example, with rows A, B and C and A
        /// checked, checking C leaves only C checked. Unchecking leaves no row checked, and
        /// StoreBatchMove then reports the missing selection.
        /// </summary>
        private void CellValueChange(MjDataGrid datagrid, DataTable mDataTable, Boolean bValue)
        {
            // The focused handle is captured first so it can be restored if the table edits move
            // focus.
            int iRowHandle;
            //RowHandle 위치 저장
            iRowHandle = datagrid.View.FocusedRowHandle;
            //전체를 체크해제하기
            foreach (DataRow iRow in mDataTable.Rows)
            {
                // Clearing every row first is what allows only the newly checked row to remain
                // selected.
                iRow["isselect"] = false;
            }
            //선택한거만 체크하기
            if (bValue)
            {
                // The focused row handle is resolved through the grid to its DataTable row, so
                // sorting or filtering the grid does not change which row is checked.
                ((DataRowView)datagrid.GetRow(iRowHandle)).Row["isselect"] = bValue;
            }
            // Commits the isselect edits so the rows are no longer marked as modified.
            mDataTable.AcceptChanges();

            //RowHandle 위치 재저장
            if (datagrid.View.FocusedRowHandle != iRowHandle)
            {
                // Focus is reassigned only when it has actually moved, so an unchanged focus is
                // left alone.
                datagrid.View.FocusedRowHandle = iRowHandle;
            }
        }
        #endregion
    }
}
