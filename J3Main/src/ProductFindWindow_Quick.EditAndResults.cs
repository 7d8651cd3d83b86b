/*
 * Code-behind for the quick product search window: it opens the right editor for a grid row,
 * answers the IFindWindow result queries from the shared m_helper, fills the grid's unbound colour
 * and USD price columns, reacts to category changes by re-running the query, and keeps hide
 * options, side panels and quantity fields in step. Category changes pass through the
 * m_NoSelTreeYn and m_bProductSYn flags so a query runs once per change. Each checkbox handler
 * saves its state into m_cfgForm before changing the layout. A quantity edit is split into box,
 * bowl and piece parts, or rebuilt from them, and the total is copied into m_AllDataTable,
 * m_helper.m_dtTable and m_SelectedItems.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DevExpress.Xpf.Grid;
using J3Main.BaseClasses;

using MjLib;
using MjWpfControls;
using MjWpfForms;

namespace J3Main
{
    public partial class ProductFindWindow_Quick : Window, IFindWindow
    {
        /// <summary>
        /// Opens the editor that matches the row's set_yn value and returns true only when that
        /// dialog closes with true. After an accepted edit it passes the key to RefreshSheetRow so
        /// the grid shows the saved values. With AddonMarsaYn on, set_yn "1" and "2" open
        /// ProductSetSaveWindow in edit mode with types 1 and 2, each only if its addon is on. Any
        /// other value opens ProductSaveWindow. With AddonMarsaYn off, set_yn "1" opens the set
        /// window in VIEW mode with no refresh, "2" is refused, and other values edit normally.
        /// </summary>
        private bool DataEdit(int _rowHandle)
        {
            // row를 얻어서 code를 구함
            string code = m_helper.GetRowKey(_rowHandle);
            // A null key means no row is selected; the user is told and nothing is opened.
            if (code == null)
            {
                MessageBox.Show(Properties.Resources.MSG_EDIT_SELECT);
                return false;
            }

            if (GVar.ConfigDB.AddonMarsaYn)
            {
                // set_yn is read as text, so the cell must not be null and it must print exactly
                // "1" or "2" for these branches.
                if (dataGrid1.GetCellValue(_rowHandle, "set_yn").ToString() == "1")
                {
                    if (GVar.ConfigDB.AddonProductSet)
                    {
                        // FirstFocusFieldName hands over the grid's current column, so the editor
                        // can start on the field the user was looking at.
                        if (
                            new ProductSetSaveWindow(SaveMode.EDIT, 1, "")
                            {
                                Owner = this,
                                Code = code,
                                FirstFocusFieldName = dataGrid1.CurrentColumn.FieldName
                            }
                                .ShowDialog() != true)
                        {
                            return false;
                        }

                        // Runs only after the dialog returned true; a cancelled edit leaves the
                        // grid row as it was.
                        RefreshSheetRow(code, SaveMode.EDIT);
                    }
                    else
                    {
                        // Type-1 set products cannot be edited without the AddonProductSet option,
                        // so the call reports failure.
                        MessageBox.Show(Properties.Resources.Str05874, Properties.Resources.Str01055);
                        return false;
                    }
                }
                else if (dataGrid1.GetCellValue(_rowHandle, "set_yn").ToString() == "2")
                {
                    if (GVar.ConfigDB.AddonBoxManage2)
                    {
                        if (
                            new ProductSetSaveWindow(SaveMode.EDIT, 2, "")
                            {
                                Owner = Owner,
                                Code = code,
                            }
                                .ShowDialog() != true)
                        {
                            return false;
                        }
                        RefreshSheetRow(code, SaveMode.EDIT);
                    }
                    else
                    {
                        MessageBox.Show(Properties.Resources.Str05923, Properties.Resources.Str01055);
                        return false;
                    }
                }
                else
                {
                    if (
                        new ProductSaveWindow(SaveMode.EDIT)
                        {
                            Owner = this,
                            Code = code
                        }.ShowDialog() != true)
                    {
                        return false;
                    }
                    RefreshSheetRow(code, SaveMode.EDIT);
                }
            }
            else if (dataGrid1.GetCellValue(_rowHandle, "set_yn").ToString() == "1")
            {
                if (GVar.ConfigDB.AddonProductSet)
                {
                    // In this branch the set is only viewed, so no RefreshSheetRow follows even
                    // when the dialog returns true.
                    if (
                            new ProductSetSaveWindow(SaveMode.VIEW, 1, "")
                            {
                                Owner = this,
                                Code = code,
                                FirstFocusFieldName = dataGrid1.CurrentColumn.FieldName
                            }
                                .ShowDialog() != true)
                    {
                        return false;
                    }
                }
                else
                {
                    MessageBox.Show(Properties.Resources.Str05874, Properties.Resources.Str01055);
                    return false;
                }
            }
            else
            {
                if (dataGrid1.GetCellValue(_rowHandle, "set_yn").ToString() == "2")
                {
                    // Without AddonMarsaYn, type-2 sets are refused with a two-part message joined
                    // by a blank line.
                    MessageBox.Show(Properties.Resources.Str05866 + "\n\n" + Properties.Resources.Str05867, Properties.Resources.Str01055);
                    return false;
                }
                else
                {
                    if (
                    new ProductSaveWindow(SaveMode.EDIT)
                    {
                        Owner = this,
                        Code = code
                    }.ShowDialog() != true)
                        return false;
                }

                RefreshSheetRow(code, SaveMode.EDIT);
            }

            return true;
        }

        #region IFindWindow 멤버

        /// <summary>
        /// The three IFindWindow methods return results that m_helper has collected, so the caller
        /// reads the chosen row or rows through this window.
        /// </summary>
        public DataRow GetResultRow()
        {
            return m_helper.GetResultRowCommon();
        }

        public DataTable GetResultTable()
        {
            return m_helper.SelectedDataTable;
        }

        public string GetResultCallType()
        {
            // Loops until m_helper.CallType is no longer the empty string, so it only returns once
            // a call type has been set.
            while (m_helper.CallType == string.Empty)
            {
            }

            return m_helper.CallType;
        }

        #endregion

        private void dataGrid1_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            if (e.IsGetData)
            {
                // The color_code field holds an int. Its bytes are assigned to A, R, G, B in the
                // order BitConverter yields them, which is least significant byte first on
                // little-endian machines: 0x04030201 gives A=1, R=2, G=3, B=4. The field must
                // parse as an int, or int.Parse throws.
                byte[] argbColor = BitConverter.GetBytes(int.Parse(e.GetListSourceFieldValue("color_code").ToString()));
                System.Windows.Media.Color color = new Color();
                color.A = argbColor[0];
                color.R = argbColor[1];
                color.G = argbColor[2];
                color.B = argbColor[3];
                e.Value = color;
            }
            else
            {
                // For a set request, the edited value is written back to the color_code cell of
                // the row found from the list index.
                dataGrid1.SetCellValue(dataGrid1.GetRowHandleByListIndex(e.ListSourceRowIndex), "color_code", e.Value);
            }

            // The USD columns exist only under the m_bAllalorOptionYn option. They are derived
            // values, so set requests are ignored.
            if (m_bAllalorOptionYn == true)
            {
                if (e.IsSetData == true)
                    return;


                double dAllalorUSD = 0;
                double fSalePrice = 0;
                double fBuyPrice = 0;

                // The dollar rate comes from configuration, default "0", and its absolute value is
                // used, so -1300 and 1300 convert the same way.
                dAllalorUSD = GMod.ConvertToDouble(GVar.ConfigDB.GetValue("무토달러환율", "0"));
                dAllalorUSD = Math.Abs(dAllalorUSD);

                // USD price = won price / rate; saleprice 13000 at rate 1300 gives 10. A zero rate
                // yields 0 instead of dividing by zero. saleprice must be boxed as a double for
                // the cast to succeed.
                if (e.Column == col_saleprice_usd)
                {
                    fSalePrice = (double)e.GetListSourceFieldValue("saleprice");

                    if (dAllalorUSD == 0)
                        e.Value = 0;
                    else
                        e.Value = fSalePrice / dAllalorUSD;
                }

                // Same conversion as above, applied to buyprice for the buy-price USD column.
                if (e.Column == col_buyprice_usd)
                {
                    fBuyPrice = (double)e.GetListSourceFieldValue("buyprice");

                    if (dAllalorUSD == 0)
                    {
                        e.Value = 0;
                    }
                    else
                    {
                        e.Value = fBuyPrice / dAllalorUSD;
                    }
                }
            }
        }

        private void cmbProduct_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // No removed items means a first selection, not a change by the user, so no query is
            // run.
            if (e.RemovedItems.Count == 0)
                return;

            // m_NoSelTreeYn is set by btnProduct_Click while it assigns SelectedValue itself, so
            // this handler does not query a second time.
            if (m_NoSelTreeYn)
                return;

            // With the AddonAskjay option, changes made while the find text is being changed do
            // not trigger a query.
            if (GVar.ConfigDB.AddonAskjay)
            {
                if (m_bIsTxtFindChanging == true)
                    return;
            }


            // m_NoSelComboYn stays true while this handler saves the choice and runs the query,
            // and is cleared at the end.
            m_NoSelComboYn = true;

            if (cmbProduct.SelectedValue != null)
            {
                m_cfgForm.SetValue("cmbProduct", cmbProduct.SelectedValue.ToString());
            }
            else
            {
                // A null selection writes back the value already stored, with "-1" as the default,
                // so the saved category does not change.
                m_cfgForm.SetValue("cmbProduct", m_cfgForm.GetValue("cmbProduct", "-1"));
            }

            // m_bProductSYn suppresses exactly one query: when set, this change is skipped and the
            // flag is cleared for the next one.
            if (m_bProductSYn == false)
            {
                // Raising the Click event runs the same query path as pressing the button. The
                // grid is then refocused on the saved category.
                btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                FindFocus_M(m_cfgForm.GetValue("cmbProduct", "-1").ToString());
                dataGrid1.View.Focus();
            }
            else
            {
                m_bProductSYn = false;
            }

            m_NoSelComboYn = false;
        }

        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            // Opens the category picker in search mode. Only an accepted dialog changes the combo
            // and runs a query.
            ProductCategoryPopUpWindow ProductCategoryPopUp = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            ProductCategoryPopUp.Owner = this.Owner;

            if (ProductCategoryPopUp.ShowDialog() == true)
            {
                // Set before SelectedValue is assigned, so cmbProduct_SelectionChanged returns
                // early. The query below then runs once, and the flag is cleared only after it.
                m_NoSelTreeYn = true;
                cmbProduct.SelectedValue = ProductCategoryPopUp.Code2_Sub_Result;

                if (cmbProduct.SelectedValue != null)
                {
                    m_cfgForm.SetValue("cmbProduct", cmbProduct.SelectedValue.ToString());
                }
                else
                {
                    m_cfgForm.SetValue("cmbProduct", m_cfgForm.GetValue("cmbProduct", "-1"));
                }

                btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                FindFocus_M(m_cfgForm.GetValue("cmbProduct", "-1").ToString());
                dataGrid1.View.Focus();
                m_NoSelTreeYn = false;
            }
        }

        private void chkBuypriceHide_Click(object sender, RoutedEventArgs e)
        {
            // The checkbox state is saved as "True" or "False" in the form settings before the
            // columns are toggled.
            m_cfgForm.SetValue("chkBuypriceHide", chkBuypriceHide.IsChecked.ToString());

            if (chkBuypriceHide.IsChecked == true)
                dataGrid1.Columns["buyprice"].Visible = false;
            else
                dataGrid1.Columns["buyprice"].Visible = true;


            // buyprice_usd is only hidden or shown when the USD option is active, in step with the
            // buyprice column.
            if (m_bAllalorOptionYn == true)
            {
                if (chkBuypriceHide.IsChecked == true)
                    dataGrid1.Columns["buyprice_usd"].Visible = false;
                else
                    dataGrid1.Columns["buyprice_usd"].Visible = true;
            }

        }

        private void chkStockHide_Click(object sender, RoutedEventArgs e)
        {
            // Hiding stock hides every quantity column, and keepqty too under AddonChltmdans. The
            // query is then run again whichever way the box is set.
            m_cfgForm.SetValue("chkStockHide", chkStockHide.IsChecked.ToString());

            if (chkStockHide.IsChecked == true)
            {
                dataGrid1.Columns["jqty"].Visible = false;
                dataGrid1.Columns["box_jqty"].Visible = false;
                dataGrid1.Columns["bowl_jqty"].Visible = false;
                dataGrid1.Columns["piece_jqty"].Visible = false;

                if(GVar.ConfigDB.AddonChltmdans)
                    dataGrid1.Columns["keepqty"].Visible = false;
            }
            else
            {
                // When m_parms.Scode is 0, the stock columns stay hidden even with the checkbox
                // cleared.
                if (m_parms.Scode == 0)
                {
                    // 매입
                    dataGrid1.Columns["jqty"].Visible = false;
                    dataGrid1.Columns["box_jqty"].Visible = false;
                    dataGrid1.Columns["bowl_jqty"].Visible = false;
                    dataGrid1.Columns["piece_jqty"].Visible = false;

                    if (GVar.ConfigDB.AddonChltmdans)
                        dataGrid1.Columns["keepqty"].Visible = false;
                }
                else
                {
                    dataGrid1.Columns["jqty"].Visible = true;
                    // Box and bowl columns appear only when those units are in use. piece_jqty
                    // follows IsBoxUse, since pieces are counted against boxes.
                    dataGrid1.Columns["box_jqty"].Visible = GVar.IsBoxUse;
                    dataGrid1.Columns["bowl_jqty"].Visible = GVar.IsBowlUse;
                    dataGrid1.Columns["piece_jqty"].Visible = GVar.IsBoxUse;

                    if (GVar.ConfigDB.AddonChltmdans)
                        dataGrid1.Columns["keepqty"].Visible = true;
                }


            }

            // jqty_total exists only under AddonZalletra563Yn and follows the checkbox directly,
            // whatever Scode is.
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

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {

            // Change notifications with no routed event are ignored, so the side panels refresh
            // only on real focus moves.
            if (e.RoutedEvent == null)
                return;

            DataRowView dRowView = e.NewItem as DataRowView;
            // When no row is focused the image and price panels are cleared, but only those
            // currently shown.
            if (dRowView == null)
            {
                if (chkImageHide.IsChecked == false)
                    ucImageCalleryWindow.Refresh_Clear();

                if (chkPriceHide.IsChecked == false)
                    ucPriceFindFluctuation.Refresh_Clear();
            }
            else
            {
                DataRow dRow = ((DataRowView)dRowView).Row;

                if (chkImageHide.IsChecked == false)
                    ucImageCalleryWindow.Refresh(dRow);

                // The price history panel is driven by the row's code, which must be stored as an
                // int for the cast, plus the window's business mode and Ccode.
                if (chkPriceHide.IsChecked == false)
                    ucPriceFindFluctuation.Refresh((int)dRow["code"], m_parms.BizMode, m_parms.Ccode);
            }
        }

        private void chkImageHide_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkImageHide", chkImageHide.IsChecked.ToString());

            if (chkImageHide.IsChecked == true)
            {
                // The image column is collapsed by setting its width to 0 rather than removing the
                // panel.
                cdf_image.Width = (System.Windows.GridLength)(m_glc.ConvertFromString("0"));
            }
            else
            {
                // Before the panel is shown again it is loaded from the focused row, or cleared if
                // none, because it was not refreshed while hidden.
                DataRowView dRowView = dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView;
                if (dRowView != null)
                {
                    DataRow dRow = dRowView.Row;

                    ucImageCalleryWindow.Refresh(dRow);
                }
                else
                {
                    ucImageCalleryWindow.Refresh_Clear();
                }

                cdf_image.Width = (System.Windows.GridLength)(m_glc.ConvertFromString("150"));
            }
        }

        private void chkPriceHide_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkPriceHide", chkPriceHide.IsChecked.ToString());

            if (chkPriceHide.IsChecked == true)
            {
                // The grid keeps one star of height and the price panel and its splitter shrink to
                // 0.
                cdf_grid.Height = (System.Windows.GridLength)(m_glc.ConvertFromString("1*"));
                cdf_gdSplit1.Height = (System.Windows.GridLength)(m_glc.ConvertFromString("0"));
                cdf_PriceFluctuation.Height = (System.Windows.GridLength)(m_glc.ConvertFromString("0"));
            }
            else
            {
                DataRowView dRowView = dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView;
                if (dRowView != null)
                {
                    DataRow dRow = dRowView.Row;

                    ucPriceFindFluctuation.Refresh((int)dRow["code"], m_parms.BizMode, m_parms.Ccode);
                }
                else
                {
                    ucPriceFindFluctuation.Refresh_Clear();
                }

                cdf_grid.Height = (System.Windows.GridLength)(m_glc.ConvertFromString("1*"));
                cdf_gdSplit1.Height = (System.Windows.GridLength)(m_glc.ConvertFromString("10"));
                // With grid at 1* and the price panel at 0.7*, the panel gets 0.7/1.7, about 41%,
                // of the height left after the 10-pixel splitter.
                cdf_PriceFluctuation.Height = (System.Windows.GridLength)(m_glc.ConvertFromString("0.7*"));
            }
        }

        private void dataview_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // The edited column's visible index is kept in iVisibleIndex.
            iVisibleIndex = e.Column.VisibleIndex;

            // Editing the total quantity splits it into box and piece, plus bowl when bowls are in
            // use, using the row's packqty and bowlpackqty.
            if (e.Column.Name == "qty")
            {
                DataRow dtRow = ((DataRowView)e.Row).Row;

                double dQty = GMod.ConvertToDouble(e.Value.ToString());
                int BowlPackQty = GMod.ConvertToInt(dtRow["bowlpackqty"].ToString());
                int PackQty = GMod.ConvertToInt(dtRow["packqty"].ToString());

                double dBowl = 0, dBox = 0, dPiece = 0;

                if (GVar.IsBowlUse == true)
                {
                    GMod.CalculateQtyToBox(dQty, PackQty, BowlPackQty, out dBox, out dBowl, out dPiece);
                    dtRow["bowl"] = dBowl;
                    dtRow["box"] = dBox;
                    dtRow["piece"] = dPiece;
                }
                else
                {
                    GMod.CalculateQtyToBox(dQty, PackQty, out dBox, out dPiece);
                    dtRow["box"] = dBox;
                    dtRow["piece"] = dPiece;
                }

                // A non-zero quantity selects the row and zero deselects it, so the selection
                // tracks which products have a quantity.
                if (double.Parse(e.Value.ToString()) != 0)
                    dataGrid1.SelectItem(e.RowHandle);
                else
                    dataGrid1.UnselectItem(e.RowHandle);


                // The new qty is copied to the same product in the full table and in m_helper's
                // table, found by matching their code to this row's pcode. A table is updated only
                // when exactly one row matches. AcceptChanges keeps these copies from showing as
                // modified. The whole sync is skipped when m_AllDataTable is null.
                if (m_AllDataTable != null)
                {
                    DataRow[] Temp1 = m_AllDataTable.Select("code=" + dtRow["pcode"]?.ToString());
                    if (Temp1.Length == 1)
                    {
                        if (Temp1[0]["qty"] != dtRow["qty"])
                        {
                            Temp1[0]["qty"] = dtRow["qty"];
                            Temp1[0].AcceptChanges();
                        }

                    }

                    DataRow[] Temp2 = m_helper.m_dtTable.Select("code=" + dtRow["pcode"]?.ToString());
                    if (Temp2.Length == 1)
                    {
                        if (Temp2[0]["qty"] != dtRow["qty"])
                        {
                            Temp2[0]["qty"] = dtRow["qty"];
                            Temp2[0].AcceptChanges();
                        }
                    }


                    if (m_SelectedItems != null)
                    {
                        // The selected-items entry with the same pcode is updated too, so the
                        // result handed back carries the new quantity.
                        DataRowView Temp3 = m_SelectedItems.Values.FirstOrDefault(drv => drv["pcode"].ToString() == dtRow["pcode"].ToString());
                        if (Temp3 != null)
                        {
                            if (Temp3["qty"] != dtRow["qty"])
                            {
                                Temp3["qty"] = dtRow["qty"];
                            }
                        }
                    }
                }

            }
            else if (e.Column.Name == "bowl" || e.Column.Name == "box" || e.Column.Name == "piece")
            {
                DataRow dtRow = ((DataRowView)e.Row).Row;

                if (e.OldValue == e.Value)
                    return;

                int BowlPackQty = GMod.ConvertToInt(dtRow["bowlpackqty"].ToString());
                int PackQty = GMod.ConvertToInt(dtRow["packqty"].ToString());

                if (e.Column.Name == "bowl")
                {
                    // A bowl count means nothing when bowlpackqty is 0, so the old value is put
                    // back and the edit stops; the same holds below for box with packqty 0.
                    if (BowlPackQty == 0)
                    {
                        MsgBox.ShowInformation(this, Properties.Resources.Str05868, "");
                        dtRow[e.Column.Name] = e.OldValue;
                        this.dataGrid1.Focus();

                        return;
                    }
                }

                if (e.Column.Name == "box")
                {
                    if (PackQty == 0)
                    {
                        MsgBox.ShowInformation(this, Properties.Resources.Str05869, "");
                        dtRow[e.Column.Name] = e.OldValue;
                        this.dataGrid1.Focus();

                        return;
                    }
                }

                // The new value is stored in the row before the fields are read, so the total
                // below includes it.
                dtRow[e.Column.Name] = e.Value;

                double dBowl = GMod.ConvertToDouble(dtRow["bowl"].ToString());
                double dBox = GMod.ConvertToDouble(dtRow["box"].ToString());
                double dPiece = GMod.ConvertToDouble(dtRow["piece"].ToString());

                double dTotal = 0;

                if (GVar.IsBowlUse)
                {
                    // With packqty 24 and bowlpackqty 6, bowl 1, box 2 and piece 3 give 6 + 48 + 3
                    // = 57. The split through CalculateQtyToBox then recomputes the unit fields
                    // from 57.
                    dTotal = dBowl * BowlPackQty + dBox * PackQty + dPiece;
                    GMod.CalculateQtyToBox(dTotal, PackQty, BowlPackQty, out dBox, out dBowl, out dPiece);
                }
                else
                {
                    // Without bowls, any bowl value is left out: packqty 12, box 2 and piece 5
                    // give 29.
                    dTotal = dBox * PackQty + dPiece;
                    GMod.CalculateQtyToBox(dTotal, PackQty, out dBox, out dPiece);
                }

                if (GVar.IsBowlUse)
                {
                    dtRow["bowl"] = dBowl;
                }

                dtRow["box"] = dBox;
                dtRow["piece"] = dPiece;
                // qty takes the rebuilt total, and the selection follows it as in the qty branch
                // above.
                dtRow["qty"] = dTotal;

                if (dTotal != 0)
                    dataGrid1.SelectItem(e.RowHandle);
                else
                    dataGrid1.UnselectItem(e.RowHandle);
            }
        }
    }
}
