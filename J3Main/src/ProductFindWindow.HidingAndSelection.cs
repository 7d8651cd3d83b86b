/*
 * Toggles which grid columns and side panels are shown, saving each checkbox state through
 * m_cfgForm, and keeps each product row's quantity fields in step with the grid selection. Edits
 * to qty and edits to box, bowl or piece are converted into one another through
 * GMod.CalculateQtyToBox, and a nonzero total selects the row while zero unselects it. The
 * selection handler gives newly selected rows a default quantity and zeroes rows that are
 * unselected. When remembering products is on, it also keeps m_SelectedItems keyed by product code
 * and shows its count in a label and the window title. It reads the m_bAllSelected flags that
 * dataGrid1_SelectedItemChanged sets, and the iVisibleIndex that dataview_CellValueChanged
 * records, together with bSortChanged.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;

using MjLib;
using MjWpfForms;
using MjLib.DB;
using MjWpfControls;

using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Bars;

using DevExpress.Xpf.Grid.LookUp;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using System.ComponentModel;

using DevExpress.Xpf.Printing;
using DevExpress.XtraPrinting;
using J3Main.BaseClasses;

namespace J3Main
{
    /// <summary>
    /// ProductFindWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductFindWindow : Window, IFindWindow
    {
        #region 이벤트

        /// <summary>
        /// Saves the new state under the key "chkBuypriceHide" before changing any column, then
        /// shows or hides buyprice to match the checkbox.
        /// </summary>
        private void chkBuypriceHide_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkBuypriceHide", chkBuypriceHide.IsChecked.ToString());

            if (chkBuypriceHide.IsChecked == true)
            {
                dataGrid1.Columns["buyprice"].Visible = false;
            }
            else
            {
                dataGrid1.Columns["buyprice"].Visible = true;
            }

            // buyprice_usd is only looked up when m_bAllalorOptionYn is set. In every other mode
            // that column is never touched.
            if (m_bAllalorOptionYn)
            {
                if (chkBuypriceHide.IsChecked == true)
                {
                    dataGrid1.Columns["buyprice_usd"].Visible = false;
                }
                else
                {
                    dataGrid1.Columns["buyprice_usd"].Visible = true;
                }
            }
        }

        /// <summary>
        /// Hides the four stock quantity columns when checked, and keepqty too when
        /// GVar.ConfigDB.AddonChltmdans is set. It then re-runs the query through btnQuery, so
        /// every toggle both changes the layout and refreshes the data.
        /// </summary>
        private void chkStockHide_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkStockHide", chkStockHide.IsChecked.ToString());

            if (chkStockHide.IsChecked == true)
            {
                dataGrid1.Columns["jqty"].Visible = false;
                dataGrid1.Columns["box_jqty"].Visible = false;
                dataGrid1.Columns["bowl_jqty"].Visible = false;
                dataGrid1.Columns["piece_jqty"].Visible = false;
                if (GVar.ConfigDB.AddonChltmdans)
                {
                    dataGrid1.Columns["keepqty"].Visible = false;
                }
            }
            else
            {
                // With m_parms.Scode equal to 0 the stock columns stay hidden even though the
                // checkbox is cleared, so unchecking only shows them when Scode is nonzero.
                if (m_parms.Scode == 0)
                {
                    dataGrid1.Columns["jqty"].Visible = false;
                    dataGrid1.Columns["box_jqty"].Visible = false;
                    dataGrid1.Columns["bowl_jqty"].Visible = false;
                    dataGrid1.Columns["piece_jqty"].Visible = false;
                    if (GVar.ConfigDB.AddonChltmdans)
                    {
                        dataGrid1.Columns["keepqty"].Visible = false;
                    }
                }
                else
                {
                    // When shown, jqty is always visible, box_jqty and piece_jqty follow
                    // GVar.IsBoxUse and bowl_jqty follows GVar.IsBowlUse. piece_jqty therefore has
                    // no flag of its own.
                    dataGrid1.Columns["jqty"].Visible = true;
                    dataGrid1.Columns["box_jqty"].Visible = GVar.IsBoxUse;
                    dataGrid1.Columns["bowl_jqty"].Visible = GVar.IsBowlUse;
                    dataGrid1.Columns["piece_jqty"].Visible = GVar.IsBoxUse;
                    if (GVar.ConfigDB.AddonChltmdans)
                    {
                        dataGrid1.Columns["keepqty"].Visible = true;
                    }
                }
            }

            // jqty_total follows the checkbox alone and ignores Scode, unlike the columns above.
            if (GVar.ConfigDB.AddonZalletra563Yn)
            {
                if (chkStockHide.IsChecked == true)
                {
                    dataGrid1.Columns["jqty_total"].Visible = false;
                }
                else
                {
                    dataGrid1.Columns["jqty_total"].Visible = true;
                }
            }

            // Raising Button.ClickEvent runs whatever Click handler btnQuery has, as if the user
            // had pressed it.
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// Refreshes the image gallery and the price fluctuation panel for the new current row. A
        /// panel is only refreshed when its hide checkbox is exactly false, so a hidden panel keeps
        /// stale content until its own toggle refreshes it.
        /// </summary>
        private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            if (e.RoutedEvent == null)
            {
                return;
            }

            DataRowView gridItem = e.NewItem as DataRowView;

            // With no current row, each visible panel is cleared instead of still showing the
            // previous product.
            if (gridItem == null)
            {
                if (chkImageHide.IsChecked == false)
                {
                    ucImageCalleryWindow.Refresh_Clear();
                }

                if (chkPriceHide.IsChecked == false)
                {
                    ucPriceFindFluctuation.Refresh_Clear();
                }

                return;
            }
            else
            {
                DataRow row = gridItem.Row;

                if (chkImageHide.IsChecked == false)
                {
                    ucImageCalleryWindow.Refresh(row);
                }

                if (chkPriceHide.IsChecked == false)
                {
                    // row["code"] is unboxed straight to int, so the code column has to hold Int32
                    // values or this cast throws InvalidCastException.
                    ucPriceFindFluctuation.Refresh((int)row["code"], m_parms.BizMode, m_parms.Ccode);
                }
            }
        }
        /// <summary>
        /// Checked collapses the image column to width 0. Unchecked first refreshes the gallery
        /// from the focused row, because the gallery was skipped while hidden, and then restores a
        /// width of 150.
        /// </summary>
        private void chkImageHide_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkImageHide", chkImageHide.IsChecked.ToString());

            if (chkImageHide.IsChecked == true)
            {
                // m_glc converts text into a GridLength. "0" gives a zero-pixel column and "150" a
                // 150-pixel one.
                cdf_image.Width = (GridLength)m_glc.ConvertFromString("0");
            }
            else
            {
                // Reads the focused row through View.FocusedRowHandle. If no data row is focused,
                // the gallery is cleared instead.
                DataRowView gridItem = dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView;

                if (gridItem != null)
                {
                    DataRow row = gridItem.Row;
                    ucImageCalleryWindow.Refresh(row);
                }
                else
                {
                    ucImageCalleryWindow.Refresh_Clear();
                }

                cdf_image.Width = (GridLength)m_glc.ConvertFromString("150");
            }
        }

        /// <summary>
        /// Checked gives the grid all the star space and collapses the splitter and price panel to
        /// 0. Unchecked first refreshes the panel from the focused row, because it was skipped
        /// while hidden, then restores the layout.
        /// </summary>
        private void chkPriceHide_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkPriceHide", chkPriceHide.IsChecked.ToString());

            if (chkPriceHide.IsChecked == true)
            {
                cdf_grid.Height = (GridLength)m_glc.ConvertFromString("1*");
                cdf_gdSplit1.Height = (GridLength)m_glc.ConvertFromString("0");
                cdf_PriceFluctuation.Height = (GridLength)m_glc.ConvertFromString("0");
            }
            else
            {
                DataRowView gridItem = dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView;

                if (gridItem != null)
                {
                    DataRow row = gridItem.Row;
                    ucPriceFindFluctuation.Refresh((int)row["code"], m_parms.BizMode, m_parms.Ccode);
                }
                else
                {
                    ucPriceFindFluctuation.Refresh_Clear();
                }
                cdf_grid.Height = (GridLength)m_glc.ConvertFromString("1*");
                cdf_gdSplit1.Height = (GridLength)m_glc.ConvertFromString("10");
                // The grid (1*) and the panel (0.7*) share what is left after the 10-pixel
                // splitter. The grid gets 1/1.7, about 59%, and the panel about 41%.
                cdf_PriceFluctuation.Height = (GridLength)m_glc.ConvertFromString("0.7*");
            }
        }

        /// <summary>
        /// Records the edited column's visible index for the sort guard in
        /// dataGrid1_SelectionChanged. Editing qty splits it into box, bowl and piece. Editing one
        /// of those parts adds them back up into qty and splits the total again.
        /// </summary>
        private void dataview_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            iVisibleIndex = e.Column.VisibleIndex;

            if (e.Column.Name == "qty")
            {
                DataRow row = ((DataRowView)(object)e.Row).Row;

                // The parsed quantity is split using the row's pack sizes: packqty is the units
                // per box and bowlpackqty the units per bowl.
                double newQty = GMod.ConvertToDouble(e.Value.ToString());

                int intBowlPack = GMod.ConvertToInt(row["bowlpackqty"].ToString());
                int intTotPack = GMod.ConvertToInt(row["packqty"].ToString());

                double dbBowl = 0;
                double dbBox = 0;
                double dbPiece = 0;

                // With bowls in use, the three-part overload also fills bowl. Otherwise only box
                // and piece are written and bowl keeps its old value.
                if (GVar.IsBowlUse)
                {
                    GMod.CalculateQtyToBox(newQty, intTotPack, intBowlPack, out dbBox, out dbBowl, out dbPiece);
                    row["bowl"] = dbBowl;
                    row["box"] = dbBox;
                    row["piece"] = dbPiece;
                }
                else
                {
                    GMod.CalculateQtyToBox(newQty, intTotPack, out dbBox, out dbPiece);
                    row["box"] = dbBox;
                    row["piece"] = dbPiece;
                }

                // The selection follows the same tolerant conversion that was used for the split.
                if (newQty != 0)
                {
                    dataGrid1.SelectItem(e.RowHandle);
                }
                else
                {
                    dataGrid1.UnselectItem(e.RowHandle);
                }
            }
            else if (e.Column.Name == "bowl" || e.Column.Name == "box" || e.Column.Name == "piece")
            {
                // Handles a direct edit of one of the three part columns. The new value is added
                // back into qty using the pack sizes.
                DataRow row = ((DataRowView)(object)e.Row).Row;

                if ((object)e.OldValue == e.Value) { return; }

                int intBowlPack = GMod.ConvertToInt(row["bowlpackqty"].ToString());
                int intTotPack = GMod.ConvertToInt(row["packqty"].ToString());

                if (e.Column.Name == "bowl")
                {
                    // A bowl count cannot be turned into units without a bowl pack size. With
                    // bowlpackqty 0 the user is told (Str05868), the cell reverts to OldValue and
                    // focus goes back to the grid before anything is recalculated.
                    if (intBowlPack == 0)
                    {
                        MsgBox.ShowInformation(this, Properties.Resources.Str05868, "");
                        row[e.Column.Name] = e.OldValue;
                        dataGrid1.Focus();
                        return;
                    }
                }
                // Same guard for box: packqty 0 shows Str05869 and reverts the cell.
                if (e.Column.Name == "box")
                {
                    if (intTotPack == 0)
                    {
                        MsgBox.ShowInformation(this, Properties.Resources.Str05869, "");
                        row[e.Column.Name] = e.OldValue;
                        dataGrid1.Focus();
                        return;
                    }
                }

                // Writes the edited value into the row before the three parts are read back, so
                // the sum below includes it.
                row[e.Column.Name] = e.Value;

                double dbBowl = GMod.ConvertToDouble(row["bowl"].ToString());
                double dbBox = GMod.ConvertToDouble(row["box"].ToString());
                double dbPiece = GMod.ConvertToDouble(row["piece"].ToString());

                double newQty = 0;

                if (GVar.IsBowlUse)
                {
                    // Example: bowl 1 with bowlpackqty 6, box 2 with packqty 24, and piece 3 give
                    // 6 + 48 + 3 = 57.
                    newQty = dbBowl * intBowlPack + dbBox * intTotPack + dbPiece;
                    // The total is split again, so the parts written back come from
                    // CalculateQtyToBox and not exactly as the user typed them.
                    GMod.CalculateQtyToBox(newQty, intTotPack, intBowlPack, out dbBox, out dbBowl, out dbPiece);
                }
                else
                {
                    newQty = dbBox * intTotPack + dbPiece;
                    GMod.CalculateQtyToBox(newQty, intTotPack, out dbBox, out dbPiece);
                }

                // Without bowls, bowl is not written back, and its stored value was not counted in
                // the sum above.
                if (GVar.IsBowlUse)
                {
                    row["bowl"] = dbBowl;
                }
                row["box"] = dbBox;
                row["piece"] = dbPiece;
                row["qty"] = newQty;

                // Selection follows the recomputed total, so setting every part to 0 unselects the
                // row.
                if (newQty != 0)
                {
                    dataGrid1.SelectItem(e.RowHandle);
                }
                else
                {
                    dataGrid1.UnselectItem(e.RowHandle);
                }
            }
        }

        /// <summary>
        /// Runs on each grid selection change. ControllerRow below 0 without m_bBtnSelectYn means a
        /// bulk change tied to no single row, and that case uses the m_bAllSelected flags.
        /// Otherwise one row was added or removed. Both paths finish by putting the selection count
        /// into the title.
        /// </summary>
        private void dataGrid1_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
            #region 옵션(셀선택)
            // Fetched before the sort guard. It is used later only as a non-null gate in the Add
            // branch.
            DataRowView controllerItem = dataGrid1.GetRow(e.ControllerRow) as DataRowView;

            // After a sort change while an edit column index above 0 is recorded, this one event
            // is dropped. Both markers are reset so the next event is processed normally.
            if (bSortChanged && iVisibleIndex > 0)
            {
                bSortChanged = false;
                iVisibleIndex = -1;
                return;
            }
            #endregion

            #region 루프혼합(셀 또는 ctrl 적용시 처리)
            //전체선택 이후 마지막 set한번함
            //실제는 use ctrl 적용시에만 해당됨
            if (e.ControllerRow < 0 && !m_bBtnSelectYn)
            {
                // ItemsSource is cast directly to DataTable. A null source returns with nothing
                // changed.
                DataTable dt = (DataTable)dataGrid1.ItemsSource;

                if (dt == null) return;

                int rowCount = dt.Rows.Count;

                // m_bAllSelected is true whenever anything is selected. m_bAllSelected_Real is
                // true only when the selected count equals the row count of m_helper.m_dtTable.
                if (m_bAllSelected)
                {
                    if (m_bAllSelected_Real) //전체선택
                    {
                        // If the table has no qty column (the variant marked WAREHOUSE_VIEW), the
                        // whole-table path leaves every row untouched.
                        if (!dt.Columns.Contains("qty")) return; //WAREHOUSE_VIEW;

                        for (int i = 0; i < rowCount; i++)
                        {
                            // The view is found by turning list index i into a row handle, and the
                            // row is taken from dt.Rows at the same index. The view is used only
                            // when remembering the product.
                            DataRowView view = dataGrid1.GetRow(dataGrid1.GetRowHandleByListIndex(i)) as DataRowView;
                            DataRow row = dt.Rows[i];

                            // Only rows whose qty is still 0 get a default. Rows that already hold
                            // a quantity keep it.
                            if (double.Parse(row["qty"].ToString()) == 0)   //최초클릭
                            {
                                //바코드에 의한 qty=1
                                if (row["pce_bcode1"].ToString() == txtFind.Text ||
                                    row["pce_bcode2"].ToString() == txtFind.Text ||
                                    row["pce_bcode3"].ToString() == txtFind.Text)
                                {
                                    // The empty check matters because blank barcode fields equal
                                    // an empty search text. Without it, every row with a blank
                                    // piece barcode would get qty 1.
                                    if (!string.IsNullOrEmpty(txtFind.Text))
                                    {
                                        // A piece barcode match sets one unit and jumps past the
                                        // defaults straight to the remembering step.
                                        row["qty"] = 1;
                                        goto QUERY_SECTION;
                                    }
                                }
                                if (row["box_bcode1"].ToString() == txtFind.Text ||
                                    row["box_bcode2"].ToString() == txtFind.Text ||
                                    row["box_bcode3"].ToString() == txtFind.Text)
                                {
                                    if (!string.IsNullOrEmpty(txtFind.Text))
                                    {
                                        // A box barcode match sets one full box. For example,
                                        // packqty 12 gives qty 12, and packqty 0 falls back to 1.
                                        if (double.Parse(row["packqty"].ToString()) != 0)
                                        {
                                            row["qty"] = 1 * double.Parse(row["packqty"].ToString());    //최초1번만
                                            goto QUERY_SECTION;
                                        }
                                        else
                                        {
                                            row["qty"] = 1;
                                            goto QUERY_SECTION;
                                        }
                                    }
                                }

                                // When no barcode matched, a whole box is the default only if
                                // packqty is nonzero, the PC config key reads "False" (its default
                                // is "True") and GVar.IsBoxUse is set. Otherwise one unit is used.
                                // m_parms.IsQtyDefaultZero suppresses the default entirely, and on
                                // this path only qty is written.
                                if (double.Parse(row["packqty"].ToString()) != 0 && GVar.ConfigPC.GetValue("기본수량낱개에적용", "True") == "False")
                                {
                                    if (GVar.IsBoxUse)
                                    {
                                        if (!m_parms.IsQtyDefaultZero)
                                        {
                                            row["qty"] = 1 * double.Parse(row["packqty"].ToString());    //최초1번만
                                        }
                                    }
                                    else
                                    {
                                        if (!m_parms.IsQtyDefaultZero)
                                        {
                                            row["qty"] = 1;
                                        }
                                    }
                                }
                                else
                                {
                                    if (!m_parms.IsQtyDefaultZero)
                                    {
                                        row["qty"] = 1;
                                    }
                                }
                            }

                            // Reached both by falling through and by the gotos above, so every row
                            // in the loop is remembered whether or not its qty changed.
                            QUERY_SECTION:

                            #region 바로고정

                            if (m_parms.IsRememberProd && m_SelectedItems != null)
                            {
                                int code = GMod.ConvertToInt(row["code"].ToString());
                                if (!m_SelectedItems.ContainsKey(code) && view != null)
                                {
                                    // Stores the row's DataRowView under its product code, and the
                                    // count label is updated on each addition.
                                    m_SelectedItems.Add(code, view);
                                    lblSelectedCount.Content = string.Format(Properties.Resources.Str05870, m_SelectedItems.Count.ToString());
                                }
                            }
                            #endregion
                        }
                    }
                    else    //일부선택
                    {
                        // A partial bulk selection is ignored unless the caller allows
                        // multi-select.
                        if (!m_parms.IsAllowMultiSelect) return;    //WAREHOUSE_VIEW;

                        //1개선택하고 다시 선택시 이전 선택한 상태로 나와버림
                        //ctrl 을 사용하지 않는다는 의미
                        if (chkShowRectangle.IsChecked == true && m_parms.IsRememberProd && m_SelectedItems != null &&
                            dataGrid1.SelectedItems.Count == 1)
                        {
                            // With chkShowRectangle checked and exactly one item selected, the
                            // remembered set is emptied so that a fresh single pick does not carry
                            // earlier picks along.
                            m_SelectedItems.Clear();
                            lblSelectedCount.Content = string.Format(Properties.Resources.Str05870, m_SelectedItems.Count.ToString());
                        }
                        if (m_parms.IsRememberProd && m_SelectedItems != null)
                        {
                            // Collects the codes that are selected now. Any remembered code that
                            // is missing from this set has been deselected, so its quantity
                            // columns (those that exist) are zeroed and the code is dropped.
                            HashSet<int> hash = new HashSet<int>();

                            foreach (DataRowView vw in dataGrid1.SelectedItems)
                            {
                                hash.Add(GMod.ConvertToInt(vw.Row["code"].ToString()));
                            }

                            List<int> rlist = new List<int>();

                            // Only rows in the current table are checked, so remembered codes that
                            // are not in this result are kept.
                            foreach (DataRow row in dt.Rows)
                            {
                                int code = GMod.ConvertToInt(row["code"].ToString());

                                if (!hash.Contains(code))
                                {
                                    if (m_SelectedItems.ContainsKey(code))
                                    {
                                        if (dt.Columns.Contains("qty")) row["qty"] = 0;
                                        if (dt.Columns.Contains("box")) row["box"] = 0;
                                        if (dt.Columns.Contains("bowl")) row["bowl"] = 0;
                                        if (dt.Columns.Contains("piece")) row["piece"] = 0;
                                        rlist.Add(code);
                                    }
                                }
                            }

                            foreach (int item in rlist)
                            {
                                m_SelectedItems.Remove(item);
                            }

                            // The label is only rewritten when at least one code was dropped.
                            if (rlist.Count > 0)
                            {
                                lblSelectedCount.Content = string.Format(Properties.Resources.Str05870, m_SelectedItems.Count.ToString());
                            }
                        }

                        if (!dt.Columns.Contains("qty")) return;    //WAREHOUSE_VIEW;

                        foreach (DataRowView view in dataGrid1.SelectedItems)
                        {
                            DataRow row = view.Row;

                            // Same default rules as the whole-table path, but without the barcode
                            // matching.
                            if (double.Parse(row["qty"].ToString()) == 0)
                            {
                                if (double.Parse(row["packqty"].ToString()) != 0 && GVar.ConfigPC.GetValue("기본수량낱개에적용", "True") == "False")
                                {
                                    if (GVar.IsBoxUse)
                                    {
                                        if (!m_parms.IsQtyDefaultZero)
                                        {
                                            row["qty"] = 1 * double.Parse(row["packqty"].ToString());    //최초1번만
                                        }
                                    }
                                    else
                                    {
                                        if (!m_parms.IsQtyDefaultZero)
                                        {
                                            row["qty"] = 1;
                                        }
                                    }
                                }
                                else
                                {
                                    if (!m_parms.IsQtyDefaultZero)
                                    {
                                        row["qty"] = 1;
                                    }
                                }

                                // Box, bowl and piece are split from the qty just written.
                                int intBowlPack = GMod.ConvertToInt(row["bowlpackqty"].ToString());
                                int intTotPack = GMod.ConvertToInt(row["packqty"].ToString());

                                double dbBowl = 0;
                                double dbBox = 0;
                                double dbPiece = 0;

                                if (GVar.IsBowlUse)
                                {
                                    GMod.CalculateQtyToBox(GMod.ConvertToDouble(row["qty"].ToString()), intTotPack, intBowlPack, out dbBox, out dbBowl, out dbPiece);
                                    row["bowl"] = dbBowl;
                                    row["box"] = dbBox;
                                    row["piece"] = dbPiece;
                                }
                                else
                                {
                                    GMod.CalculateQtyToBox(GMod.ConvertToDouble(row["qty"].ToString()), intTotPack, out dbBox, out dbPiece);
                                    row["box"] = dbBox;
                                    row["piece"] = dbPiece;
                                }
                            }

                            #region 바로고정

                            if (m_parms.IsRememberProd && m_SelectedItems != null)
                            {
                                int code = GMod.ConvertToInt(row["code"].ToString());
                                if (!m_SelectedItems.ContainsKey(code) && view != null)
                                {
                                    m_SelectedItems.Add(code, view);
                                    lblSelectedCount.Content = string.Format(Properties.Resources.Str05870, m_SelectedItems.Count.ToString());
                                }
                            }

                            #endregion
                        }
                    }
                }
                else
                {
                    // Nothing is selected: every row's qty goes back to 0 and each remembered code
                    // found in the table is forgotten. Box, bowl and piece are not reset here.
                    if (!m_bAllSelected)
                    {
                        for (int i = 0; i < rowCount; i++)
                        {
                            DataRow row = dt.Rows[i];

                            if (dt.Columns.Contains("qty")) row["qty"] = 0;

                            #region 바로고정

                            if (m_parms.IsRememberProd && m_SelectedItems != null)
                            {
                                if (m_SelectedItems.ContainsKey(GMod.ConvertToInt(row["code"].ToString())))
                                {
                                    m_SelectedItems.Remove(GMod.ConvertToInt(row["code"].ToString()));
                                    lblSelectedCount.Content = string.Format(Properties.Resources.Str05870, m_SelectedItems.Count.ToString());
                                }
                            }
                            #endregion
                        }
                    }
                }
            }
            #endregion

            #region 마우스 범위지정 또는 더블클릭(설정)
            else
            {
                // One-row path, for a mouse range or a double click, driven by e.Action on the
                // controller row.
                DataTable dt = (DataTable)dataGrid1.ItemsSource;

                if (dt == null) return;

                if (!dt.Columns.Contains("qty")) return; //WAREHOUSE_VIEW;

                #region Add
                if (e.Action == CollectionChangeAction.Add)
                {
                    DataRowView gridItem = dataGrid1.GetRow(e.ControllerRow) as DataRowView;

                    // Here the test is on the text "0" and not on a parsed number.
                    if (gridItem.Row["qty"].ToString() == "0")
                    {
                        if (double.Parse(gridItem.Row["packqty"].ToString()) != 0 && GVar.ConfigPC.GetValue("기본수량낱개에적용", "True") == "False")
                        {
                            if (GVar.IsBoxUse)
                            {
                                if (!m_parms.IsQtyDefaultZero)
                                {
                                    gridItem.Row["qty"] = 1 * double.Parse(gridItem.Row["packqty"].ToString());    //최초1번만

                                    // When boxes and bowls are both in use, only box is set, from
                                    // GMod.DivisionOrMod(qty, packqty, 0). Bowl and piece are not
                                    // written on this branch.
                                    if (GVar.IsBowlUse)
                                    {
                                        double newQty = GMod.ConvertToDouble(gridItem.Row["qty"].ToString());
                                        int intTotPack = GMod.ConvertToInt(gridItem.Row["packqty"].ToString());
                                        double dbBox = GMod.DivisionOrMod(newQty, intTotPack, 0);
                                        gridItem.Row["box"] = dbBox;
                                    }
                                    else
                                    {
                                        double dbBox = 0, dbPiece = 0;
                                        GMod.CalculateQtyToBox(GMod.ConvertToDouble(gridItem.Row["qty"].ToString()), GMod.ConvertToInt(gridItem.Row["packqty"].ToString()), out dbBox, out dbPiece);
                                        gridItem.Row["box"] = dbBox;
                                        gridItem.Row["piece"] = dbPiece;
                                    }
                                }
                            }
                            else
                            {
                                if (!m_parms.IsQtyDefaultZero)
                                {
                                    // A single-unit default sets qty and piece to 1 directly,
                                    // without calling CalculateQtyToBox.
                                    gridItem.Row["qty"] = 1;
                                    gridItem.Row["piece"] = 1;
                                }
                            }
                        }
                        else
                        {
                            if (!m_parms.IsQtyDefaultZero)
                            {
                                gridItem.Row["qty"] = 1;
                                gridItem.Row["piece"] = 1;
                            }
                        }
                    }

                    #region 바로고정

                    if (m_parms.IsRememberProd && m_SelectedItems != null)
                    {
                        int code = GMod.ConvertToInt(gridItem.Row["code"].ToString());
                        if (!m_SelectedItems.ContainsKey(code) && controllerItem != null)
                        {
                            // The stored value is gridItem. controllerItem only gates whether the
                            // add happens.
                            m_SelectedItems.Add(code, gridItem);
                            lblSelectedCount.Content = string.Format(Properties.Resources.Str05870, m_SelectedItems.Count.ToString());
                        }
                    }

                    #endregion
                }
                #endregion

                #region Del
                else if (e.Action == CollectionChangeAction.Remove)
                {
                    //루프혼합 고려
                    if (m_bUnSelectRow) return;

                    // Unless m_bUnSelectRow suppressed it, a removed row gets all four quantity
                    // columns cleared and its code is forgotten.
                    DataRowView gridItem = dataGrid1.GetRow(e.ControllerRow) as DataRowView;

                    gridItem.Row["qty"] = 0;
                    gridItem.Row["box"] = 0;
                    gridItem.Row["bowl"] = 0;
                    gridItem.Row["piece"] = 0;

                    #region 바로고정

                    if (m_parms.IsRememberProd && m_SelectedItems != null)
                    {
                        int code = GMod.ConvertToInt(gridItem.Row["code"].ToString());
                        if (m_SelectedItems.ContainsKey(code) && gridItem != null)
                        {
                            m_SelectedItems.Remove(code);
                            lblSelectedCount.Content = string.Format(Properties.Resources.Str05870, m_SelectedItems.Count.ToString());
                        }
                    }

                    #endregion
                }
                #endregion
            }
            #endregion

            #region 선택개수

            // Captures the original title on the first call, so later calls append to it and not
            // to an already suffixed title. For example, "Products" becomes "Products | " followed
            // by the formatted count.
            if (mTitle == null) mTitle = Title;

            // When remembering, the count covers every remembered code across queries. Otherwise
            // it is just the grid's current selection.
            if (m_parms.IsRememberProd && m_SelectedItems != null)
            {
                Title = mTitle + " | " + string.Format(Properties.Resources.Str05870, m_SelectedItems.Count.ToString());
            }
            else
            {
                Title = mTitle + " | " + string.Format(Properties.Resources.Str05870, dataGrid1.SelectedItems.Count.ToString());
            }

            #endregion
        }

        /// <summary>
        /// Sets the flags that the bulk path of dataGrid1_SelectionChanged reads.
        /// </summary>
        private void dataGrid1_SelectedItemChanged(object sender, SelectedItemChangedEventArgs e)
        {
            int count = int.Parse(e.Source.SelectedItems.Count.ToString());

            if (count == 0)
            {
                m_bAllSelected = false;
                m_bAllSelected_Real = false;
            }
            else
            {
                m_bAllSelected = true;

                // Compares against m_helper.m_dtTable. For example, 5 selected out of 5 rows sets
                // both flags, while 3 out of 5 sets only m_bAllSelected.
                if (count == m_helper.m_dtTable.Rows.Count)
                {
                    m_bAllSelected_Real = true;
                }
                else
                {
                    m_bAllSelected_Real = false;
                }
            }

            // With multi-select, iVisibleIndex becomes 0 and bSortChanged false, so the sort guard
            // in dataGrid1_SelectionChanged (which needs an index above 0) will not drop the next
            // event.
            if (m_parms.IsAllowMultiSelect)
            {
                iVisibleIndex = 0;
                bSortChanged = false;
            }
        }

        /// <summary>
        /// "Set only" excludes both "set except" and "box only". Any of those that are checked get
        /// unchecked and saved before this box's own state is saved and the query re-runs.
        /// </summary>
        private void chkSetOnly_Click(object sender, RoutedEventArgs e)
        {
            if (chkSetOnly.IsChecked == true)
            {
                if (chkSetExcept.IsChecked == true)
                {
                    chkSetExcept.IsChecked = false;
                    m_cfgForm.SetValue("chkSetExcept", chkSetExcept.IsChecked.ToString());
                }

                if (chkBoxOnly.IsChecked == true)
                {
                    chkBoxOnly.IsChecked = false;
                    m_cfgForm.SetValue("chkBoxOnly", chkBoxOnly.IsChecked.ToString());
                }
            }

            m_cfgForm.SetValue("chkSetOnly", chkSetOnly.IsChecked.ToString());

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// "Set except" only clears "set only", so it can stay checked together with "box only".
        /// </summary>
        private void chkSetExcept_Click(object sender, RoutedEventArgs e)
        {
            if (chkSetExcept.IsChecked == true)
            {
                if (chkSetOnly.IsChecked == true)
                {
                    chkSetOnly.IsChecked = false;
                    m_cfgForm.SetValue("chkSetOnly", chkSetOnly.IsChecked.ToString());
                }
            }

            m_cfgForm.SetValue("chkSetExcept", chkSetExcept.IsChecked.ToString());

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }
        #endregion
    }
}
