/*
 * Sets up and drives the product grid of the quick product window and wires its keys and buttons.
 * InitSpread configures columns once: optional extra column sets, style, visibility, number
 * formats and headers. FristRefreshSheet loads the first data, either through RefreshSheet or from
 * a table supplied in m_parms, and GroupingChange then groups rows by name when the form options
 * allow it. Window_ContentRendered runs that load and grouping unless the call type is "First".
 * Window keys and double-clicks are routed through the buttons, so F5, Enter in the find box and
 * btnQuery share one query path.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Grid;
using J3Main.Modules;
using MjLib;
using J3Main.BaseClasses;
using MjWpfForms;
using J3Main.DbObject;
using MjWpfControls;

namespace J3Main
{
    /// <summary>
    /// ProductQuick.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductQuickWindow : MdiChildCommon
    {
        #region 그리드

        /// <summary>
        /// Assumes every column name used below exists in dataGrid1, because Columns[...] and
        /// GetColumnByFieldName results are used directly without checks.
        /// </summary>
        private void InitSpread()
        {
            // Each flag adds its own column set first; RefreshAddColCombin runs only when at least
            // one flag is on, and it receives all three flags.
            if ((m_bStoreHouses || m_bMutilPrice) || m_bCustPriceNo)
            {

                if (m_bStoreHouses)
                    InitStoreHouses(false);

                if (m_bMutilPrice)
                    InitMutilPrice(false);

                if (m_bCustPriceNo)
                    InitCustPrice();

                RefreshAddColCombin(m_bStoreHouses, m_bMutilPrice, m_bCustPriceNo);
            }

            // The shared grid style and the helper's single-select setup are applied before any
            // per-column change below.
            dataGrid1.SetMjStyle(m_cfgGrid_Back, this,
                MjDataGrid.MjDataGridStyle.NORMAL);
			
            m_helper.InitOneSelectGrid();
            
            // qty is hidden and also removed from the column chooser; bowl, box and piece are only
            // hidden, so users can still show them from the chooser.
            dataGrid1.Columns["qty"].Visible = false;
            dataGrid1.Columns.GetColumnByFieldName("qty").ShowInColumnChooser = false;
            dataGrid1.Columns["bowl"].Visible = false;
            dataGrid1.Columns["box"].Visible = false;
            dataGrid1.Columns["piece"].Visible = false;

            // Whole rows are selected, and the arrow-key wrap handler below selects rows by index.
            dataGrid1.SelectionMode = MultiSelectMode.Row;
            ///jqty 출고량 항목 === start =========
            if (m_parms.Scode == 0)
            {
                // An Scode of 0 hides all outgoing-quantity columns; otherwise jqty is always
                // shown and the unit columns follow the global GVar switches.
                dataGrid1.Columns["jqty"].Visible = false;
                dataGrid1.Columns["box_jqty"].Visible = false;
                dataGrid1.Columns["bowl_jqty"].Visible = false;
                dataGrid1.Columns["piece_jqty"].Visible = false;
            }
            else
            {
                dataGrid1.Columns["jqty"].Visible = true;
                dataGrid1.Columns["box_jqty"].Visible = GVar.IsBoxUse;
                dataGrid1.Columns["bowl_jqty"].Visible = GVar.IsBowlUse;
                dataGrid1.Columns["piece_jqty"].Visible = GVar.IsBoxUse;
            }
            ///jqty 출고량 항목 === end =========

            dataGrid1.SetColumnTypeNumber("packqty", GVar.ConfigDB.OptQtyDecNum, false);

            // Prices use the configured price decimal count; the last argument is true for the
            // prices, qty and lastqnt, and false for packqty and the jqty columns.
            dataGrid1.SetColumnTypeNumber("saleprice", GVar.ConfigDB.OptPriceDecNum, true);
            dataGrid1.SetColumnTypeNumber("buyprice", GVar.ConfigDB.OptPriceDecNum, true);
            dataGrid1.SetColumnTypeNumber("baseprice", GVar.ConfigDB.OptPriceDecNum, true);

            // buyrate is shown as a percentage with 2 decimals.
            dataGrid1.SetColumnTypePercent("buyrate", 2, true);

            // The optimum quantity bounds take their decimal count from OptPriceDecNum, not
            // OptQtyDecNum.
            dataGrid1.SetColumnTypeNumber("min_optimum_qty", GVar.ConfigDB.OptPriceDecNum, false);
            dataGrid1.SetColumnTypeNumber("max_optimum_qty", GVar.ConfigDB.OptPriceDecNum, false);

            dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, true);
            dataGrid1.SetColumnTypeNumber("jqty", GVar.ConfigDB.OptQtyDecNum, false); /// jqty 출고량 항목
            dataGrid1.SetColumnTypeNumber("box_jqty", GVar.ConfigDB.OptQtyDecNum, false); /// jqty 출고량 항목
            dataGrid1.SetColumnTypeNumber("bowl_jqty", GVar.ConfigDB.OptQtyDecNum, false); /// jqty 출고량 항목
            dataGrid1.SetColumnTypeNumber("piece_jqty", GVar.ConfigDB.OptQtyDecNum, false); /// jqty 출고량 항목

            // bowl, box and piece get 0 decimals, and they are the only calls here that pass a
            // fourth argument of true.
            dataGrid1.SetColumnTypeNumber("bowl", 0, false, true);
            dataGrid1.SetColumnTypeNumber("box", 0, false, true);
            dataGrid1.SetColumnTypeNumber("piece", 0, false, true);

            dataGrid1.SetColumnTypeNumber("lastqnt", GVar.ConfigDB.OptQtyDecNum, true);


            // Each employee combo column gets its own list from a separate EmployeesTable call on
            // GVar.Db.
            cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db); //SW_7879474
            cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db); //SW_7879474

            // lastdate and lastqnt stay available only when m_bPreProduct or m_bAgoProduct is set;
            // otherwise they are hidden and left out of the chooser.
            if (!m_bPreProduct && !m_bAgoProduct)
            {
                dataGrid1.Columns["lastdate"].Visible = false;
                dataGrid1.Columns["lastqnt"].Visible = false;
                dataGrid1.Columns["lastdate"].ShowInColumnChooser = false;
                dataGrid1.Columns["lastqnt"].ShowInColumnChooser = false;
            }

            //기타항목
            for (int a = 1; a <= 10; a++)
            {
                // Headers for user_define1 to user_define10 come from config keys built from the
                // fixed prefix plus the number. When a key is empty, the header falls back to the
                // resource text plus the number: for a = 3 with no config value, it is Str01794
                // followed by "3".
                if (GVar.ConfigDB.GetValue("상품추가항목명칭_" + a.ToString(), "") != string.Empty)
                    dataGrid1.Columns["user_define" + a.ToString()].Header = GVar.ConfigDB.GetValue("상품추가항목명칭_" + a.ToString(), "");
                else
                    dataGrid1.Columns["user_define" + a.ToString()].Header = Properties.Resources.Str01794 + a.ToString();
            }

            // This column is rebound to the field data_updated_d, so the loaded table must supply
            // that field for the column to show values.
            dataGrid1.Columns["data_updated"].FieldName = "data_updated_d";

            //#RM4121
            dataGrid1.Columns.GetColumnByFieldName("goods_kr").Visible = false;
            // The goods_* columns are always hidden and removed from the chooser, whatever the
            // flags or configuration.
            dataGrid1.Columns.GetColumnByFieldName("goods_eng").Visible = false;
            dataGrid1.Columns.GetColumnByFieldName("goods_color").Visible = false;
            dataGrid1.Columns.GetColumnByFieldName("goods_size").Visible = false;
            dataGrid1.Columns.GetColumnByFieldName("goods_origin").Visible = false;
            dataGrid1.Columns.GetColumnByFieldName("goods_buyprice").Visible = false;
            dataGrid1.Columns.GetColumnByFieldName("goods_zerostock").Visible = false;
            dataGrid1.Columns.GetColumnByFieldName("goods_cbm").Visible = false;
            dataGrid1.Columns.GetColumnByFieldName("goods_hscode").Visible = false;
            dataGrid1.Columns.GetColumnByFieldName("goods_stype_nm").Visible = false;
            dataGrid1.Columns.GetColumnByFieldName("goods_saletype_nm").Visible = false;
            dataGrid1.Columns.GetColumnByFieldName("goods_kr").ShowInColumnChooser = false;
            dataGrid1.Columns.GetColumnByFieldName("goods_eng").ShowInColumnChooser = false;
            dataGrid1.Columns.GetColumnByFieldName("goods_color").ShowInColumnChooser = false;
            dataGrid1.Columns.GetColumnByFieldName("goods_size").ShowInColumnChooser = false;
            dataGrid1.Columns.GetColumnByFieldName("goods_origin").ShowInColumnChooser = false;
            dataGrid1.Columns.GetColumnByFieldName("goods_buyprice").ShowInColumnChooser = false;
            dataGrid1.Columns.GetColumnByFieldName("goods_zerostock").ShowInColumnChooser = false;
            dataGrid1.Columns.GetColumnByFieldName("goods_cbm").ShowInColumnChooser = false;
            dataGrid1.Columns.GetColumnByFieldName("goods_hscode").ShowInColumnChooser = false;
            dataGrid1.Columns.GetColumnByFieldName("goods_stype_nm").ShowInColumnChooser = false;
            dataGrid1.Columns.GetColumnByFieldName("goods_saletype_nm").ShowInColumnChooser = false;

            // Both USD price columns are likewise always hidden and kept out of the chooser.
            dataGrid1.Columns["saleprice_usd"].Visible = false;
            dataGrid1.Columns["saleprice_usd"].ShowInColumnChooser = false;
            dataGrid1.Columns["buyprice_usd"].Visible = false;
            dataGrid1.Columns["buyprice_usd"].ShowInColumnChooser = false;

            // The lot and blqty columns exist for users only when the AddonCp2201Yn option is on;
            // when it is, blqty uses the quantity decimal count.
            if (!GVar.ConfigDB.AddonCp2201Yn)
            {
                dataGrid1.Columns.GetColumnByFieldName("cp2201_lot").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("cp2201_lot").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("blqty").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("blqty").ShowInColumnChooser = false;
            }
            else
            {
                dataGrid1.SetColumnTypeNumber("blqty", GVar.ConfigDB.OptQtyDecNum, false);
            }

            // shop_hidden is available only when the AddonShopManage option is on.
            if (!GVar.ConfigDB.AddonShopManage)
            {
                dataGrid1.Columns.GetColumnByFieldName("shop_hidden").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("shop_hidden").ShowInColumnChooser = false;
            }


            // 바코드 바인딩 
            GMod.bcodeSetting(dataGrid1, false);



        }

        /// <summary>
        /// A null IsProdAddDtTable means a normal query through RefreshSheet(true). Otherwise the
        /// supplied table is loaded through the helper, and the warehouse, stock and pre-product
        /// steps are run here in that order.
        /// </summary>
        private void FristRefreshSheet()
        {
            if (m_parms.IsProdAddDtTable == null)
            {
                RefreshSheet(true);
            }
            else
            {
                m_helper.RefreshSheetCommon(m_parms.IsProdAddDtTable, true);

                if (m_bStoreHouses)
                {
                    // Warehouse data is refreshed from the table before InDataStore runs.
                    RefreshStoreHouses_DtTable();
                    InDataStore();
                }

                // The check is == false, so both true and an indeterminate null skip the box
                // conversion; it runs only when the box is explicitly unchecked.
                if (chkStockHide.IsChecked == false)
                    CalculateStockQtyToBox("");


                if (m_bPreProduct)
                {
                    // Pre-product marking needs a nonzero Ccode as well as m_bPreProduct.
                    if (m_parms.Ccode != 0)
                        MarkPreProduct(true);
                }
            }
        }

        /// <summary>
        /// Needs a loaded table; with none, it shows a message and returns without touching the
        /// grouping.
        /// </summary>
        private void GroupingChange(bool bFirst = false)
        {
            if (m_helper.m_dtTable == null)
            {
                MessageBox.Show(Properties.Resources.Str05271);
                return;
            }

            // Grouping by name needs three things: multi-select allowed, the form option true and
            // at least one row. bool.Parse accepts only "true" or "false" in any case, and any
            // other stored text throws. Group-row checkboxes are turned off while rows are grouped
            // by name.
            if (m_parms.IsAllowMultiSelect == true && bool.Parse(m_cfgForm.GetValue("상품명병합", "false")) == true && m_helper.m_dtTable.Rows.Count > 0)
            {
                dataGrid1.GroupBy("name");
                dataGrid1.ExpandAllGroups();
                dataview.ShowCheckBoxSelectorInGroupRow = false;
            }
            else
            {
                // With bFirst true, the else branch does nothing, so existing grouping and
                // checkbox settings are left as they are.
                if (bFirst == false)
                {
                    dataGrid1.ClearGrouping();
                    dataview.ShowCheckBoxSelectorInGroupRow = true;
                }
            }
        }

        #endregion

        #region 폼이벤트
        
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // m_NoSelComboYn is set only for the length of the FindFocus_M call and cleared right
            // after it.
            m_NoSelComboYn = true;
            FindFocus_M(m_cfgForm.GetValue("cmbProduct", "-1").ToString());
            m_NoSelComboYn = false;

            // For any call type other than "First", the first load and grouping happen once the
            // window has rendered, with bFirst set to true.
            if (m_parms.sCallType != "First")
            {
                FristRefreshSheet();
                GroupingChange(true);
            }

        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Scode is zeroed first; then the find-setup window is closed, the common closing code
            // runs, and the grid layout is saved last.
            m_parms.Scode = 0;
            m_FindSetupWindow.Close();

            GMod.WindowClosingCommon(this.Owner, m_cfgForm);
            dataGrid1.MjSaveLayout();
        }


        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Each key acts only with the exact modifier shown, so Shift+F2 or Ctrl+F5 falls
            // through unhandled. e.Handled is set only when a button click is performed.
            switch (e.Key)
            {
                case Key.F2:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnAdd);
                        e.Handled = true;
                    }
                    else if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)
                    {
                        ControlsUtil.PerformClick(btnCopy);
                        e.Handled = true;
                    }
                    break;
                case Key.F3:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnEdit);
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
                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
                case Key.F4:
                    break;
            }
        }
        #endregion

        #region 버튼 이벤트
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // A wait cursor is shown while the query runs. GroupingChange is called with bFirst
            // false, so it clears the grouping when name grouping does not apply.
            Cursor = Cursors.Wait;
            RefreshSheet(false);
            GroupingChange();
            Cursor = Cursors.Arrow;
        }

        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {

        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            DataAdd();
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            // The focused row handle is what DataEdit works on.
            DataEdit(dataGrid1.View.FocusedRowHandle);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnFindSetup_Click(object sender, RoutedEventArgs e)
        {
            // The dialog is placed relative to btnFindSetup, centered on it.
            m_FindSetupWindow.ShowDialog(btnFindSetup, HorizontalAlignment.Center);
        }

        #endregion

        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            // Only a left-button double-click edits, through btnEdit, the same path as F3.
            if (e.ChangedButton != MouseButton.Left)
                return;

            ControlsUtil.PerformClick(btnEdit);
        }

        /// <summary>
        /// Arrow keys wrap around. Up on row handle 0 moves to the last row, and Down on the last
        /// row moves to the first; with 5 visible rows, Down on handle 4 goes to row 0. Both tests
        /// compare the focused handle with VisibleRowCount - 1, and setting e.Handled stops the
        /// grid's own move.
        /// </summary>
        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            //포커스가 그리드에 있을 시 상하키로 첫줄 마지막줄 이동
            if (e.Key == Key.Up)
            {
                if (dataGrid1.View.FocusedRowHandle == 0 && dataGrid1.VisibleRowCount > 0)
                {
                    dataGrid1.View.MoveLastRow();
                    if (chkShowRectangle.IsChecked == true)
                    {
                        //이동전줄 외곽선 지우기
                        dataGrid1.UnselectItem(0);
                        // With chkShowRectangle checked, the selection moves with the focus so
                        // only the new row is outlined.
                        dataGrid1.SelectItem(dataGrid1.VisibleRowCount - 1);
                    }
                    e.Handled = true;
                }
            }
            else if (e.Key == Key.Down)
            {
                if (dataGrid1.VisibleRowCount > 0 && dataGrid1.View.FocusedRowHandle == dataGrid1.VisibleRowCount - 1)
                {
                    dataGrid1.View.MoveFirstRow();
                    if (chkShowRectangle.IsChecked == true)
                    {
                        //이동전줄 외곽선 지우기
                        dataGrid1.UnselectItem(dataGrid1.VisibleRowCount - 1);
                        dataGrid1.SelectItem(0);
                    }
                    e.Handled = true;
                }
            }
        }

        private void txtFind_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the find box runs the same query as F5.
            if (e.Key == Key.Enter)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
            }
        }
    }
}
