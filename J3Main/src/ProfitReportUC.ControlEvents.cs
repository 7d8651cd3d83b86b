/*
 * Handles the profit report's control events. Most filter, checkbox, combo box and radio button
 * handlers write the control's current state into the per-form settings store m_cfgForm, and many
 * then call RefreshSheet to rebuild the grid. Switching the grouping combo saves and restores the
 * visibility and position of detail-only columns through m_bColVisibleArray and
 * m_iColVisibleIndexArray, using m_iLastSelectedGroupIndex to know which view is being left.
 * CalcPriPCT recomputes the rate column of the loaded m_dtTable for the chosen profit formula,
 * first on detail rows and then, through CalcAvgrate_Mast and CalcAvgrate_Det, on subtotal and
 * total rows. Double-clicking a detail row either opens a price editor (UpdatePrice) that writes
 * sale_d and reloads the row through m_sRenewSql, or opens the stock ledger or sale slip screen.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using MessageBox = MjLib.MsgBox;
using J3Main.UserControls;
using MjLib;
using System.Runtime.CompilerServices;

namespace J3Main
{
    public partial class ProfitReportUC : MdiChildCommon
    {
        //-------------------------------------------------------------------
        // Events
        private void cmbType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A selection change with nothing deselected, such as the first selection set while
            // the form loads, is ignored, so loading does not overwrite the stored setting or
            // start a refresh.
            if (e.RemovedItems.Count == 0) return;

            m_cfgForm.SetValue("영업이익현황_집계구분", cmbType.SelectedIndex.ToString());

            // When the previous grouping was index 0, the user's current Visible and VisibleIndex
            // for the detail-only columns are saved before anything is hidden below, so the else
            // branch cannot lose that layout and it can be restored later.
            if (m_iLastSelectedGroupIndex == 0)
            {
                m_bColVisibleArray[(int)ColumnIndex.COLUMN_remarks] = col_remarks.Visible;
                m_bColVisibleArray[(int)ColumnIndex.COLUMN_remarks_det] = col_remarks_det.Visible;

                m_iColVisibleIndexArray[(int)ColumnIndex.COLUMN_remarks] = col_remarks.VisibleIndex;
                m_iColVisibleIndexArray[(int)ColumnIndex.COLUMN_remarks_det] = col_remarks_det.VisibleIndex;

                // The const_name slot in both arrays is written only when m_bProjectUseYn is true,
                // matching the restore and hide steps below, which also touch that column only in
                // that case.
                if (this.m_bProjectUseYn == true)
                {
                    m_bColVisibleArray[(int)ColumnIndex.COLUMN_const_name] = col_const_name.Visible;
                    m_iColVisibleIndexArray[(int)ColumnIndex.COLUMN_const_name] = col_const_name.VisibleIndex;
                }

                // 계정에 따른 거래처구매이름 컬럼 숨김
                if (GVar.Auth.IsVisibleCustBuyInfo)
                {
                    // The cust_buy_name slot is saved only for accounts allowed to see it, so for
                    // other accounts the column is never read, restored or hidden here.
                    m_bColVisibleArray[(int)ColumnIndex.COLUMN_cust_buy_name] = col_cust_buy_name.Visible;
                    m_iColVisibleIndexArray[(int)ColumnIndex.COLUMN_cust_buy_name] = col_cust_buy_name.VisibleIndex;
                }
                
            }  

            // The detail grouping restores the saved column layout and shows cmbOrderType in place
            // of the dck_rdoOrdBy radio group; every other grouping hides those columns and swaps
            // the two order controls the other way.
            if(cmbType.SelectedIndex == (int)ComboboxGroupByIndex.CUSTOMER_DETAIL)
            {
                col_remarks.Visible = m_bColVisibleArray[(int)ColumnIndex.COLUMN_remarks];
                col_remarks.VisibleIndex = m_iColVisibleIndexArray[(int)ColumnIndex.COLUMN_remarks];

                col_remarks_det.Visible = m_bColVisibleArray[(int)ColumnIndex.COLUMN_remarks_det];
                col_remarks_det.VisibleIndex = m_iColVisibleIndexArray[(int)ColumnIndex.COLUMN_remarks_det];

                if (this.m_bProjectUseYn == true)
                {
                    col_const_name.Visible = m_bColVisibleArray[(int)ColumnIndex.COLUMN_const_name];
                    col_const_name.VisibleIndex = m_iColVisibleIndexArray[(int)ColumnIndex.COLUMN_const_name];
                    // The column is put back into the column chooser so the user can toggle it
                    // again; the other groupings remove it from the chooser as well as hiding it.
                    col_const_name.ShowInColumnChooser = true;
                }

                cmbOrderType.Visibility = Visibility.Visible;
                dck_rdoOrdBy.Visibility = Visibility.Collapsed;

                // 계정에 따른 거래처구매이름 컬럼 숨김
                if (GVar.Auth.IsVisibleCustBuyInfo)
                {
                    col_cust_buy_name.Visible = m_bColVisibleArray[(int)ColumnIndex.COLUMN_cust_buy_name];
                    col_cust_buy_name.VisibleIndex = m_iColVisibleIndexArray[(int)ColumnIndex.COLUMN_cust_buy_name];
                }
            }
            else
            {
                col_remarks.Visible = false;
                col_remarks_det.Visible = false;

                cmbOrderType.Visibility = Visibility.Collapsed;
                dck_rdoOrdBy.Visibility = Visibility.Visible;

                if (this.m_bProjectUseYn == true)
                {
                    col_const_name.Visible = false;
                    col_const_name.ShowInColumnChooser = false;
                }

                // 계정에 따른 거래처구매이름 컬럼 숨김
                if (GVar.Auth.IsVisibleCustBuyInfo)
                {
                    col_cust_buy_name.Visible = false;
                }
            }

            // SetSelectionMode switches the checkbox selector column and the batch button, which
            // only apply to the detail grouping when AddonMarsaYn is set.
            if (GVar.ConfigDB.AddonMarsaYn) SetSelectionMode();

            // Recorded after the snapshot step so the next change knows which grouping it is
            // leaving; RefreshSheet then reloads data for the new grouping.
            m_iLastSelectedGroupIndex = cmbType.SelectedIndex;

            RefreshSheet();
        }

        private void cmbOrderType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Also returns while the combo has no items, so an empty or refilling list does not
            // write a setting or refresh.
            if (e.RemovedItems.Count == 0 || cmbOrderType.Items.Count == 0) return;

            if (cmbOrderType.SelectedValue != null)
            {
                m_cfgForm.SetValue("영업이익현황_상세정렬", cmbOrderType.SelectedIndex.ToString());
            }
            else
            {
                // With no selected value the stored key is rewritten with its own value (or "0"
                // when absent), so it keeps its last index instead of being cleared.
                m_cfgForm.SetValue("영업이익현황_상세정렬", m_cfgForm.GetValue("영업이익현황_상세정렬", "0"));
            }

            RefreshSheet();
        }

        private void cmbChType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            // Only the setting is saved; no refresh happens, so the new choice takes effect on the
            // next query.
            m_cfgForm.SetValue("영업이익현황_담당구분", cmbChType.SelectedIndex.ToString());
        }

        //반출분 포함
        private void chkDisUse_Click(object sender, RoutedEventArgs e)
        {
            // Like the other checkbox handlers below, this stores IsChecked as "True" or "False"
            // text and does not refresh, so the option applies on the next query.
            m_cfgForm.SetValue("chkDisUse", chkDisUse.IsChecked.ToString());
        }

        // 부가세 가산
        private void chkAddVat_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkAddVat", chkAddVat.IsChecked.ToString());
        }

        //경비 추가
        private void chkCashBook_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkCashBook", chkCashBook.IsChecked.ToString());
        }

        //공유보기
        private void chkShareView_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkShareView", chkShareView.IsChecked.ToString());
        }

        //감춘상품보기
        private void chkProdHidden_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkProdHidden", chkProdHidden.IsChecked.ToString());
        }

        private void cmbSampleExcept_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            // Unlike the person-type combo, this choice reloads the sheet immediately after being
            // saved.
            m_cfgForm.SetValue("영업이익현황_덤제외구분", cmbSampleExcept.SelectedIndex.ToString());
            RefreshSheet();
        }

        private void fbCustomers_AfterFind(object sender, bool succ)
        {
            // Finishing a customer search clicks the query button, whatever the succ flag says, so
            // the query runs with the new customer filter.
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void fbProject_AfterFind(object sender, bool succ)
        {
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        // 창고위치중 사업장 변경 시
        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            // The grid is emptied first so results for the previous office are not shown while the
            // filters change.
            dataGrid1.ItemsSource = null;

            // SelectedValue must hold a boxed int; this value is passed as the Ocode of every find
            // window set up below.
            int iOYear = (int)cmbOffice.SelectedValue;

            var dialogPacket_Cust = new CustomersFindWindow.Params("");
            dialogPacket_Cust.IsAllowMultiSelect = true;
            dialogPacket_Cust.Ocode = iOYear;
            dialogPacket_Cust.BizMode = BizMode.SALE;

            fbCustomers.Parms = dialogPacket_Cust;

            // A PC-level setting picks which of three product find windows fbProduct opens; each
            // gets the same multi-select, quantity-view and office settings. bool.Parse needs the
            // stored text to be "True" or "False".
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                var dialogPacket_Dalvazo = new ProductDalvazoFindWindow.Params("");
                dialogPacket_Dalvazo.IsAllowMultiSelect = true;
                dialogPacket_Dalvazo.IsMultiQtyView = false;
                dialogPacket_Dalvazo.Ocode = iOYear;

                fbProduct.Parms = dialogPacket_Dalvazo;
            }
            else if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                var dialogPacket_Prod = new ProductFindWindow.Params("");
                dialogPacket_Prod.IsAllowMultiSelect = true;
                dialogPacket_Prod.IsMultiQtyView = false;
                dialogPacket_Prod.Ocode = iOYear;

                fbProduct.Parms = dialogPacket_Prod;
            }
            else
            {
                var dialogPacket_Informal = new ProductInformalFindWindow.Params("");
                dialogPacket_Informal.IsAllowMultiSelect = true;
                dialogPacket_Informal.IsMultiQtyView = false;
                dialogPacket_Informal.Ocode = iOYear;

                fbProduct.Parms = dialogPacket_Informal;
            }

            // The storehouse list is refilled with the selected office's storehouses only for a
            // code above zero; for zero or less it keeps its current items.
            if (iOYear > 0)
            {
                // 같은 사업장에 해당하는 창고만 가져온다.
                J3Main.Modules.FillComboBoxUtil.Fill(this.cmbStoreHouses
                        , DbObject.StoreHousesTable.GetFillComboBoxData(iOYear)
                        , J3Main.Modules.FillComboBoxUtil.TopItemType.ALL
                        , GVar.LoginUser.StoreHouseCode);
            }

            // RefreshSheet runs after both find windows and the storehouse list are set up for the
            // new office.
            RefreshSheet();
        }

        // 창고위치중 창고번호 변경 시(공정위치중 창고번호도)
        private void cmbStoreHouses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || cmbStoreHouses.Items.Count == 0) return;

            // A selected storehouse code is stored; with none selected the key keeps its last
            // value, or "-1" when absent.
            if (cmbStoreHouses.SelectedValue != null)
            {
                m_cfgForm.SetValue("cmbStoreHouses", cmbStoreHouses.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("cmbStoreHouses", m_cfgForm.GetValue("cmbStoreHouses", "-1"));
            }

            // The grid is cleared without a refresh, so the user must query again to see results
            // for the new storehouse.
            dataGrid1.ItemsSource = null;
        }

        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            // The category picker opens in search mode, owned by the form's owner window; the
            // category combo changes only when the dialog returns true.
            ProductCategoryPopUpWindow productPop = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            productPop.Owner = this.Owner;

            var Result = productPop.ShowDialog();
            if(Result == true)
            {
                cmbProductCategory.SelectedValue = productPop.Code2_Sub_Result;
            }
        }

        private void cmbPriPCT_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            // The database-wide formula setting is written only when it differs, and the in-memory
            // OptProfitFormulaType changes only if that save succeeds; the rates are recalculated
            // either way from cmbPriPCT.SelectedIndex.
            if (cmbPriPCT.SelectedIndex != GVar.ConfigDB.OptProfitFormulaType)
            {
                if (GVar.ConfigDB.SetValue("이익률계산방식", cmbPriPCT.SelectedIndex.ToString()) == true)
                {
                    GVar.ConfigDB.OptProfitFormulaType = cmbPriPCT.SelectedIndex;
                }
            }

            // Rates are recomputed from the sale and cost already in m_dtTable, without a new
            // query.
            CalcPriPCT();
        }

        private void chkMinusCostNullYn_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkMinusCostNullYn", chkMinusCostNullYn.IsChecked.ToString());
        }

        /// <summary>
        /// Recalculates the rate of each row that has both sale and code, then hands subtotal and
        /// total rows to CalcAvgrate_Mast; nothing happens when the table is null or empty.
        /// </summary>
        private void CalcPriPCT()
        {
            // op carries the sign of sale and the rate is multiplied by it. Example with the sell
            // formula: sale -100, cost -80 gives ((-100 + 80) / -100) * 100 = 20, and op -1 makes
            // it -20.
            int op = 1;

            if (m_dtTable != null && m_dtTable.Rows.Count > 0)
            {
                double sale = 0;
                double cost = 0;
                double rcost = 0;
                double rate = 0;

                MjWpfForms.ProgressDialog pgd = new MjWpfForms.ProgressDialog();
                // The dialog's maximum is the row count, while Increase is called once per row
                // that has a sale value.
                pgd.Show(this.Owner, Properties.Resources.Str06016, m_dtTable.Rows.Count);

                for (int r = 0; r < m_dtTable.Rows.Count; r++)
                {
                    DataRow nRow = m_dtTable.Rows[r];

                    if (nRow["sale"] != DBNull.Value)
                    {
                        if (double.Parse(nRow["sale"].ToString()) < 0)
                        {
                            op = -1;
                        }
                        else
                        {
                            op = 1;
                        }


                        // Rows without a code keep their rate here; subtotal and total rows get
                        // theirs from CalcAvgrate_Mast.
                        if (nRow["code"] != DBNull.Value)
                        {
                            // The direct casts need sale and cost columns typed as double; a
                            // missing cost counts as 0.
                            sale = (double)nRow["sale"];
                            
                            if (nRow["cost"] != DBNull.Value)
                            {
                                cost = (double)nRow["cost"];
                            }
                            else
                            {
                                cost = 0;
                            }

                            rcost = cost;

                            // Sell formula, margin on sale: sale 200, cost 150 gives 25. With sale
                            // 0 the rate is 0 when cost is also 0, otherwise -100.
                            if (cmbPriPCT.SelectedIndex == (GVar.GConst.PriProfitPCT_Indexof_Sell))
                            {
                                if (sale == 0)
                                {
                                    if (cost == 0)
                                    {
                                        rate = 0;
                                    }
                                    else
                                    {
                                        rate = -100;
                                    }
                                }
                                else
                                {
                                    rate = ((sale - cost) / sale) * 100;
                                }

                                nRow["rate"] = rate * op;
                            }
                            else if (cmbPriPCT.SelectedIndex == (GVar.GConst.PriProfitPCT_Indexof_Buy))
                            {
                                // Buy formula, markup on cost: sale 200, cost 150 gives 33.33; a
                                // zero cost leaves the rate empty (DBNull).
                                if (cost != 0)
                                {
                                    rate = ((sale - rcost) / cost) * 100;
                                    nRow["rate"] = rate * op;
                                }
                                else
                                {
                                    nRow["rate"] = DBNull.Value;
                                }
                            }
                            else if (cmbPriPCT.SelectedIndex == (GVar.GConst.PriProfitPCT_Indexof_SellBuy))
                            {
                                // Sale-to-cost formula: sale 200, cost 150 gives 133.33; a zero
                                // cost leaves the rate empty.
                                if (cost != 0)
                                {
                                    rate = (sale / cost) * 100;
                                    nRow["rate"] = rate * op;
                                }
                                else
                                {
                                    nRow["rate"] = DBNull.Value;
                                }
                            }
                            else if (cmbPriPCT.SelectedIndex == (GVar.GConst.PriProfitPCT_Indexof_BuySell))
                            {
                                // Cost-to-sale formula: sale 200, cost 150 gives 75; a zero sale
                                // leaves the rate empty.
                                if (sale != 0)
                                {
                                    rate = (cost / sale) * 100;
                                    nRow["rate"] = rate * op;
                                }
                                else
                                {
                                    nRow["rate"] = DBNull.Value;
                                }
                            }

                           

                            // AcceptChanges commits every pending edit in the whole table, so the
                            // changed rates are no longer marked as modified rows.
                            m_dtTable.AcceptChanges();
                        }


                        pgd.Increase();
                    }
                }

                pgd.Close();

                // The wait cursor covers only the subtotal pass; the row pass shows its own
                // progress dialog.
                this.Cursor = System.Windows.Input.Cursors.Wait;

                CalcAvgrate_Mast();
                
                this.Cursor = System.Windows.Input.Cursors.Arrow;
            }
        }

        /// <summary>
        /// Walks every row and recomputes the rate only where isSubTotal is 1 or 2; rows with 0, or
        /// the 3 and 4 added by ViewCashBook, are skipped. int.Parse needs isSubTotal to hold a
        /// number on every row.
        /// </summary>
        private void CalcAvgrate_Mast()
        {
            MjWpfForms.ProgressDialog pgd = new MjWpfForms.ProgressDialog();
            pgd.Show(this.Owner, J3Main.Properties.Resources.Str06017, m_dtTable.Rows.Count);

            for (int r = 0; r < m_dtTable.Rows.Count; r++)
            {
                int rowType = int.Parse(m_dtTable.Rows[r]["isSubTotal"].ToString());
                switch (rowType)
                {
                    case 1: // 분류별 합계
                        CalcAvgrate_Det(m_dtTable.Rows[r]);
                        break;

                    case 2: // 전체 합계
                        CalcAvgrate_Det(m_dtTable.Rows[r]);
                        break;
                }

                pgd.Increase();
            }

            pgd.Close();
        }

        /// <summary>
        /// Applies the same four formulas to one subtotal or total row, using that row's own summed
        /// sale and cost. Unlike CalcPriPCT, a zero divisor always leaves the rate empty, and sale
        /// and cost must be non-null doubles for the casts.
        /// </summary>
        private void CalcAvgrate_Det(DataRow _nRow)
        {
            int op = 1;
            double sale = 0;
            double cost = 0;
            double rate = 0;

            sale = (double)_nRow["sale"];
            cost = (double)_nRow["cost"];

            // A negative sale flips the sign of the rate, as in CalcPriPCT.
            if (sale < 0)
            {
                op = -1;
            }
            else
            {
                op = 1;
            }

            if (cmbPriPCT.SelectedIndex == (GVar.GConst.PriProfitPCT_Indexof_Sell))
            {
                if (sale == 0)
                {
                    _nRow["rate"] = DBNull.Value;
                }
                else
                {
                    rate = ((sale - cost) / sale) * 100;
                    _nRow["rate"] = rate * op;
                }
            }
            else if (cmbPriPCT.SelectedIndex == (GVar.GConst.PriProfitPCT_Indexof_Buy))
            {
                if (cost == 0)
                {
                    _nRow["rate"] = DBNull.Value;
                }
                else
                {
                    rate = ((sale - cost) / cost) * 100;
                    _nRow["rate"] = rate * op;
                }
            }
            else if (cmbPriPCT.SelectedIndex == (GVar.GConst.PriProfitPCT_Indexof_SellBuy))
            {
                if (cost == 0)
                {
                    _nRow["rate"] = DBNull.Value;
                }
                else
                {
                    rate = (sale / cost) * 100;
                    _nRow["rate"] = rate * op;
                }
            }
            else if (cmbPriPCT.SelectedIndex == (GVar.GConst.PriProfitPCT_Indexof_BuySell))
            {
                if (sale == 0)
                {
                    _nRow["rate"] = DBNull.Value;
                }
                else
                {
                    rate = (cost / sale) * 100;
                    _nRow["rate"] = rate * op;
                }
            }

            // Only this row is committed, not the whole table.
            _nRow.AcceptChanges();
        }

        // Grid Collapsed
        private void expander1_Collapsed(object sender, RoutedEventArgs e)
        {
            // Both expander handlers store IsExpanded, which already holds the new state when the
            // event fires.
            m_cfgForm.SetValue("expander1", expander1.IsExpanded.ToString());
        }

        // Grid Expanded
        private void expander1_Expanded(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("expander1", expander1.IsExpanded.ToString());
        }

        // FIFO
        private void rdoFiFo_Click(object sender, RoutedEventArgs e)
        {
            // FIFO and moving average are mutually exclusive; each handler writes both keys so the
            // stored pair never disagrees, then reloads with the chosen costing method.
            m_cfgForm.SetValue("rdoFiFo", rdoFiFo.IsChecked.ToString());
            
            if (rdoFiFo.IsChecked == true)
            {
                m_cfgForm.SetValue("rdoMoveAvg", "False");
            }
            else
            {
                m_cfgForm.SetValue("rdoMoveAvg", "True");
            }

            RefreshSheet();
        }

        // 이동평균법
        private void rdoMoveAvg_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("rdoMoveAvg", rdoMoveAvg.IsChecked.ToString());

            if (rdoMoveAvg.IsChecked == true)
            {
                m_cfgForm.SetValue("rdoFiFo", "False");
            }
            else
            {
                m_cfgForm.SetValue("rdoFiFo", "True");
            }

            RefreshSheet();
        }

        private void dataview_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
        {
            // Only a left-button double-click acts.
            if (e.ChangedButton != System.Windows.Input.MouseButton.Left) return;

            // Navigation and price editing are only offered in the detail grouping; other
            // groupings show an information message and stop.
            if (cmbType.SelectedIndex != (int)ComboboxGroupByIndex.CUSTOMER_DETAIL)   // 거래처별/제품별/담당자별/코스트별
            {
                MessageBox.ShowInformation(J3Main.Properties.Resources.Str11043);
                return;
            }

            bool isCanUpdatePrice = false;

            //마사-일반은 조건없이 바로 호출
            if (GVar.ConfigDB.AddonMarsaYn && cmbType.SelectedIndex == (int)ComboboxGroupByIndex.CUSTOMER_DETAIL)
            {
                if (dataGrid1.CurrentColumn.FieldName == "ucost") isCanUpdatePrice = true;
            }

            if (isCanUpdatePrice)
            {
                // The focused row is read as a DataRowView; a row with an empty code only gets
                // focus back and no price edit.
                DataRowView dr = dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView;

                if (dr.Row["code"].ToString() != string.Empty)
                {

                    UpdatePrice(dr.Row, dataGrid1.CurrentColumn.FieldName);
                }
                else
                {
                    dataGrid1.Focus();

                    return;
                }

                return;
            }


            DataRowView drv = dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView;
            // A row without midx_s cannot be opened, so focus returns to the grid.
            if (drv.Row["midx_s"].ToString() == string.Empty)
            {
                dataGrid1.Focus();

                return;
            }

            string sCaption = string.Empty;

            // The form setting decides the target: "0" opens the stock ledger, any other value
            // opens the sale slip, and the prompt text follows that choice.
            mMoveType = m_cfgForm.GetValue("영업이익현황_더블클릭시이동화면", "0");
            if (mMoveType == "0")
            {
                sCaption = "수불 확인 하시겠습니까?";
            }
            else
            {
                sCaption = "전표 확인 하시겠습니까?";
            }

            // Answering No cancels before any screen opens.
            if (MessageBox.ShowYesNo(sCaption, GMod.GetApplicationProductName(), true) == MessageBoxResult.No) return;

            string sPCode   = drv.Row["code"].ToString();
            string sCName   = drv.Row["cname"].ToString();
            // midx_s is known to be non-empty here but must still parse as an integer.
            int iMidx       = int.Parse(drv.Row["midx_s"].ToString());

            //거래처
            if (cmbType.SelectedIndex == (int)ComboboxGroupByIndex.CUSTOMER_DETAIL)
            {
                // A customer name longer than five characters is cut at its first space when that
                // space is not at position 0, e.g. "ABC Co Ltd" becomes "ABC".
                if (sCName != string.Empty && sCName.Length > 5 && sCName.IndexOf(" ") > 0) sCName = sCName.Substring(0, sCName.IndexOf(" "));
            }
            else
                sCName = string.Empty;

            string sProduct = drv.Row["pname"].ToString();
            double dbSumQnt = GMod.ConvertToDouble(drv.Row["sumqnt"].ToString());
            double dCost    = GMod.ConvertToDouble(drv.Row["cost"].ToString());

            // The code check comes after the prompt, so an empty code ends silently after the user
            // says Yes.
            if (sPCode == string.Empty)
            {
                dataGrid1.Focus();

                return;
            }
            
            if (mMoveType == "0")
            {
                var vUC = new ProductIOReportUC();

                //수불장으로
                ProductIOReportUC buyuc = ((MainWindow)Application.Current.MainWindow).MdiChildShow(vUC, false) as ProductIOReportUC;
                // The ledger screen is opened through the main window and given the product,
                // customer, cost, quantity and the current date range.
                buyuc.FindBuyData(sPCode, sProduct, sCName, dCost, dbSumQnt, dtpDate.Text1, dtpDate.Text2);
            }
            else
            {
                //전표 조회
                int iSeq = int.Parse(drv.Row["seq"].ToString());

                // A PC setting selects SaleSaveUC or SaleSaveUC2; an open panel found by its tag
                // is reloaded with RefreshDataTable, otherwise a new one is created at this midx
                // and seq and shown.
                if(GVar.ConfigPC.GetValue("매출전표등록방식", "0") == "0")
                {
                    SaleSaveUC SaleUC = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName("SaleSaveUC_SALE", true) as SaleSaveUC;

                    if (SaleUC == null)
                    {
                        SaleUC = new SaleSaveUC(BizMode.SALE, iMidx, iSeq);
                        ((MainWindow)Application.Current.MainWindow).MdiChildShow(SaleUC);
                    }
                    else
                    {
                        SaleUC.RefreshDataTable(iMidx, iSeq);
                    }


                }
                else
                {

                    SaleSaveUC2 SaleUC = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName("SaleSaveUC2_SALE", true) as SaleSaveUC2;

                    if (SaleUC == null)
                    {
                        SaleUC = new SaleSaveUC2(BizMode.SALE, iMidx, iSeq);
                        ((MainWindow)Application.Current.MainWindow).MdiChildShow(SaleUC);
                    }
                    else
                    {
                        SaleUC.RefreshDataTable(iMidx, iSeq);
                    }


                }
            }

            // Focus returns to the grid after any navigation.
            dataGrid1.Focus();
        }

        /// <summary>
        /// 일자별로 경비 보기
        /// </summary>
        private void ViewCashBook()
        {
            //총매출금액 가져온다.
            double dbTotPrft = GMod.ConvertToDouble(m_dtTable.Rows[m_dtTable.Rows.Count - 1]["prft"].ToString());

            // The total profit was read from the last row before anything is appended; in the
            // CASHBOOK grouping the monthly rows from ViewCashBook_Det are then added ahead of the
            // expense and net rows.
            if(cmbType.SelectedIndex == (int)ComboboxGroupByIndex.CASHBOOK)
            {
                ViewCashBook_Det();
            }

            //경비총금액을 가져온다.
            string sSql = string.Empty;
            double dbOutLay = 0;

            DataTable dtTable = null;

            sSql = "SELECT";
            // Income minus outlay is summed over accounts flagged profits_yn = 1, so pure expenses
            // give a negative amount. Example: profit 1,000,000 and outlay 300,000 give dbOutLay
            // -300,000 and a net profit of 700,000.
            sSql += " SUM(IFNULL(c.income,0) - IFNULL(c.outlay,0)) AS moneytotal";
            sSql += " FROM cashbook AS c";
            sSql += " INNER JOIN cashbook_accounts AS b ON c.acntcode = b.code";
            sSql += " WHERE";
            sSql += " c.sdate BETWEEN '" + dtpDate.Text1 + "' AND '" + dtpDate.Text2 + "'";
            sSql += " AND b.profits_yn = 1";   // 1. 순이익계산 포함

            // Index 0 of the office combo adds no office filter; any later entry filters by its
            // value.
            if (cmbOffice.SelectedIndex > 0)
            {
                sSql += " AND c.ocode = " + cmbOffice.SelectedValue?.ToString();
            }

            dtTable = GVar.Db.GetDataTable(sSql, true, false);

            if (dtTable != null)
            {
                // Only a single-row result is used; otherwise the expense stays 0.
                if (dtTable.Rows.Count == 1)
                {
                    dbOutLay = GMod.ConvertToDouble(dtTable.Rows[0]["moneytotal"].ToString());
                }
            }

            //경비
            dataGrid1.BeginDataUpdate();
            // The expense and net-profit rows are appended at the end and then tagged isSubTotal 3
            // and 4, values that CalcAvgrate_Mast skips.
            DataRow nRow = m_dtTable.NewRow();

            nRow["cname"] = "[경비]";
            nRow["prft"] = dbOutLay;

            m_dtTable.Rows.InsertAt(nRow, m_dtTable.Rows.Count);
            m_dtTable.Rows[m_dtTable.Rows.Count - 1]["isSubTotal"] = 3;

            DataRow crnRow = m_dtTable.NewRow();
            crnRow["cname"] = "[순이익]";
            crnRow["prft"] = (dbTotPrft + dbOutLay);

            m_dtTable.Rows.InsertAt(crnRow, m_dtTable.Rows.Count);
            m_dtTable.Rows[m_dtTable.Rows.Count - 1]["isSubTotal"] = 4;
            dataGrid1.EndDataUpdate();

        }

        private void ViewCashBook_Det()
        {
            string sSql = string.Empty;
            DataTable dtTable = null;

            sSql = "SELECT";
            // Grouping by the first seven characters of sdate gives one row per month when sdate
            // holds year-month-day text.
            sSql += " LEFT(c.sdate, 7) as sdate,";
            sSql += " (IFNULL(SUM(c.income), 0) - IFNULL(SUM(c.outlay), 0)) AS price";
            sSql += " FROM cashbook AS c";
            sSql += " INNER JOIN cashbook_accounts AS b ON c.acntcode = b.code";
            sSql += " WHERE";
            sSql += " c.sdate BETWEEN '" + dtpDate.Text1 + "' AND '" + dtpDate.Text2 + "'";
            sSql += " AND b.profits_yn = 1";   // 1. 순이익계산 포함

            if (cmbOffice.SelectedIndex > 0)
            {
                sSql += " AND c.ocode = " + cmbOffice.SelectedValue?.ToString();
            }

            sSql += " GROUP BY LEFT(c.sdate, 7)";
            sSql += " ORDER BY LEFT(c.sdate, 7)";

            dtTable = GVar.Db.GetDataTable(sSql, true, false);

            // A null or empty result appends nothing and leaves the grid untouched.
            if (dtTable == null) return;
            if (dtTable.Rows.Count == 0) return;

            dataGrid1.BeginDataUpdate();

            foreach(DataRow nRow in dtTable.Rows)
            {
                DataRow crnRow = m_dtTable.NewRow();
                crnRow["cname"] = nRow["sdate"].ToString();
                crnRow["prft"] = nRow["price"];
                // Monthly rows are tagged 0 so subtotal recalculation skips them; CalcPriPCT also
                // skips them because they have no sale value.
                crnRow["isSubTotal"] = 0;

                m_dtTable.Rows.InsertAt(crnRow, m_dtTable.Rows.Count);
            }

            dataGrid1.EndDataUpdate();
        }

        /// <summary>
        /// Sum Row Group 체크 컬럼 보임/숨김
        /// </summary>
        private void chkGridSumYn_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkGridSumYn", chkGridSumYn.IsChecked.ToString());

            // Checking shows the sum grid and rebuilds it through SetFloorGrid under a wait
            // cursor; unchecking only hides it without clearing its data.
            if(chkGridSumYn.IsChecked == true)
            {
                dckGrid_Sum.Visibility = Visibility.Visible;

                //실제 Grid값 조작 이벤트
                this.Cursor = System.Windows.Input.Cursors.Wait;
                SetFloorGrid();
                this.Cursor = System.Windows.Input.Cursors.Arrow;
            }
            else
            {
                dckGrid_Sum.Visibility = Visibility.Collapsed;
            }

            
        }

        private void dataview_Sum_ShowGridMenu(object sender, DevExpress.Xpf.Grid.GridMenuEventArgs e)
        {
            // Marking the event handled keeps the sum grid from showing its column context menu.
            e.Handled = true;
        }

        private void RadioButton_Click(object sender, RoutedEventArgs e)
        {
            int iOrderBy_Index = 0;

            // The name radio button maps to 0 and any other choice to 1; the stored index is used
            // when the sheet reloads.
            if (rdoOrdBy_Name.IsChecked == true) iOrderBy_Index = 0;
            else iOrderBy_Index = 1;

            m_cfgForm.SetValue("rdoOrderBy_Index", iOrderBy_Index.ToString());

            RefreshSheet();
        }

        private void UpdatePrice(DataRow _nRow, string _sColName)
        {
            // Price editing exists only with AddonMarsaYn; the row's code, midx, seq, sumqnt and
            // ucost must all parse as numbers.
            if (!GVar.ConfigDB.AddonMarsaYn) return;

            double dPrice = 0;
            string sQuery = string.Empty;

            int pCode = int.Parse(_nRow["code"].ToString());
            int midx = int.Parse(_nRow["midx"].ToString());
            int seq  = int.Parse(_nRow["seq"].ToString());
            double dbQnt = double.Parse(_nRow["sumqnt"].ToString());

            double dbOldVal = double.Parse(_nRow["ucost"].ToString());
            
                MultiPricePopUpWindow multiPricePop = new MultiPricePopUpWindow(MultiPricePopUpWindow.MultPriceType.MARSA,true);

                if(multiPricePop.ShowDialog() == true)
                {
                    // The dialog returns a unit price; if it equals the current ucost nothing is
                    // written.
                    dPrice = multiPricePop.ResultBox_SaveDate;

                    if (dPrice == dbOldVal) return;

                    sQuery = "";
                    sQuery = "UPDATE sale_d AS a SET";
                    // cost_amt becomes unit price times quantity, e.g. 1,200 * 5 = 6,000;
                    // data_updated is set to itself, which in MySQL keeps an auto-updating
                    // timestamp column unchanged.
                    sQuery += " a.cost_amt = " + (dPrice * dbQnt).ToString();
                    sQuery += " , a.data_updated = a.data_updated";
                    sQuery += " WHERE";
                    sQuery += " a.midx = " + midx.ToString();
                    sQuery += " AND a.seq = " + seq.ToString();

                    if (GVar.Db.ExecuteNonQuery(sQuery) > 0)
                    {
                        // m_sRenewSql must be a SELECT using alias a that can take a WHERE clause;
                        // the reloaded ucost, cost, prft and rate are copied into the grid row and
                        // committed.
                        if (m_sRenewSql != string.Empty)
                        {
                            sQuery = m_sRenewSql;
                            sQuery += " WHERE";
                            sQuery += " a.midx = " + midx.ToString();
                            sQuery += " AND a.seq = " + seq.ToString();


                            DataRow nRow = GVar.Db.GetDataRow(sQuery);

                            if (nRow != null)
                            {
                                _nRow["ucost"] = nRow["ucost"];
                                _nRow["cost"] = nRow["cost"];
                                _nRow["prft"] = nRow["prft"];
                                _nRow["rate"] = nRow["rate"];

                                _nRow.AcceptChanges();
                            }

                            // A code of 1 ends here; any other code asks whether the product's
                            // base purchase price should also be saved.
                            if(pCode == 1)
                            {
                                return;
                            }
                            else
                            {
                                if (MessageBox.ShowYesNo("해당 상품의 기본매입가도 수정 하시겠습니까?", "매입가 수정", false) == MessageBoxResult.No) { return; }

                                // The new unit price is saved as the product's base price in BUY
                                // mode.
                                DbObject.ProductTable.SaveBasePrice(GVar.Db, dPrice, pCode, BizMode.BUY);
                            }
                        }

                    }
                    else
                    {
                        // When no row is updated, a failure message is shown and the grid row
                        // keeps its old values.
                        System.Windows.MessageBox.Show("원가수정이 실패하였습니다.", "확인");
                    }
                }               

        }

        private void SetSelectionMode()
        {
            // Only meaningful with AddonMarsaYn; the detail grouping shows the batch calculation
            // button and a 30-wide checkbox selector column, and clicking outside the checkbox no
            // longer keeps the selection.
            if (!GVar.ConfigDB.AddonMarsaYn) return;

            if (cmbType.SelectedIndex == (int)ComboboxGroupByIndex.CUSTOMER_DETAIL)
            {
                sptBatchCalc.Visibility = System.Windows.Visibility.Visible;
                btnBatchCalc.Visibility = System.Windows.Visibility.Visible;

                dataview.ShowFocusedRectangle = true;
                dataview.ShowCheckBoxSelectorColumn = true;
                dataview.CheckBoxSelectorColumnWidth = 30;
                dataview.RetainSelectionOnClickOutsideCheckBoxSelector = false;
            }
            else
            {
                // Other groupings hide the batch button and selector column and keep the selection
                // on outside clicks.
                sptBatchCalc.Visibility = System.Windows.Visibility.Collapsed;
                btnBatchCalc.Visibility = System.Windows.Visibility.Collapsed;

                dataview.ShowFocusedRectangle = false;
                dataview.ShowCheckBoxSelectorColumn = false;
                dataview.RetainSelectionOnClickOutsideCheckBoxSelector = true;
            }
        }
    }
}
