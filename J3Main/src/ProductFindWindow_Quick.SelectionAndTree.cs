/*
 * Handles row selection in the product grid, the search-condition check boxes, editor text
 * selection and the category tree of the quick product find window. Grid selection events fill or
 * clear each row's qty, box, bowl and piece columns. When products are to be remembered, they also
 * keep m_SelectedItems, keyed by product code, in step with the grid.
 * dataGrid1_SelectedItemChanged sets the m_bAllSelected flags that dataGrid1_SelectionChanged
 * reads to tell a bulk select from a bulk clear. The filter check boxes save their state to
 * m_cfgForm and rerun the query through btnQuery, and RefreshTree and CreateAndAddNode rebuild the
 * category tree with product counts.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using DevExpress.Xpf.Grid;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Properties;
using Microsoft.Win32;

namespace J3Main
{
    public partial class ProductFindWindow_Quick : Window, IFindWindow
    {
        #region Common Functions

        /// <summary>
        /// Reacts to every grid selection change. A negative ControllerRow while m_bBtnSelectYn is
        /// false is handled as a bulk action, split into real select-all, partial select-all and
        /// clear by the flags from dataGrid1_SelectedItemChanged; anything else is a single row
        /// being added or removed. A newly selected row with qty 0 gets a default quantity, a
        /// cleared row gets its quantities zeroed, and m_SelectedItems and lblSelectedCount follow
        /// along. The window title finally gets a count suffix, unless an early return skipped it.
        /// </summary>
        private void dataGrid1_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
            // Fetched before the branch; in the single-row Add path it only decides whether the
            // row is added to m_SelectedItems.
            DataRowView rowView = dataGrid1.GetRow(e.ControllerRow) as DataRowView;

            //선택항목 체크
            //강제로 모두선택 했을 경우 (버튼 모두선택 action은 모두 -1로 출력됨)
            if (e.ControllerRow < 0 && m_bBtnSelectYn == false)
            {
                // The grid is bound directly to a DataTable, so values written to its rows show in
                // the grid. With no table the method returns and the title is not updated either.
                DataTable table = (DataTable)dataGrid1.ItemsSource;

                if (table == null)
                {
                    return;
                }

                // The row count is read once; the loops below only change values and never add or
                // remove rows.
                int iRowCount = table.Rows.Count;

                //해제버튼 누를 경우(체크박스 모두 체크 안됨)
                if (m_bAllSelected)
                {
                    //진짜 모두선택했을 경우
                    if (m_bAllSelected_Real)
                    {
                        //체크박스 처리 - 공통
                        //qty 존재하지 않으면 종료 (정확히는 컬럼을 전부 선택하는것이라, 수량 삭제하면 안됨)
                        if (table.Columns.Contains("qty") == false)
                        {
                            // Returning here also skips the title update at the end of the method.
                            return;
                        }

                        // Indexes by position, and row iRowIdx in the DataTable is mapped to its
                        // grid row handle, so the remembered view matches the row that had its
                        // quantity filled even when the grid is sorted or filtered.
                        for (int iRowIdx = 0; iRowIdx < iRowCount; iRowIdx++)
                        {
                            //각 row를 가져온다 - 데이터테이블에서는 foreach 루프 돌아도, 리프레시때문에 에러남으로, for로 제공
                            DataRowView rowViewTmp = dataGrid1.GetRow(dataGrid1.GetRowHandleByListIndex(iRowIdx)) as DataRowView;
                            DataRow rowDataTmp = table.Rows[iRowIdx];

                            // qty is parsed as text with double.Parse, so it must hold a number.
                            // Only rows still at 0 get a default, so quantities entered earlier
                            // are kept.
                            if (double.Parse(rowDataTmp["qty"].ToString()) == 0)
                            {
                                // Set once a barcode match has supplied the quantity, so the
                                // default-quantity branch below does not overwrite it.
                                bool bBarcodeQty = false;

                                //2015-07-28 바코드일 경우 무조건 1임 
                                if (rowDataTmp["pce_bcode1"].ToString() == txtFind.Text || rowDataTmp["pce_bcode2"].ToString() == txtFind.Text || rowDataTmp["pce_bcode3"].ToString() == txtFind.Text)
                                {
                                    // The empty-text check follows the comparison: with an empty
                                    // search box, a row whose barcode is also empty would compare
                                    // equal, and this check keeps such rows out of the barcode
                                    // rule.
                                    if (String.IsNullOrEmpty(txtFind.Text) == false)
                                    {
                                        rowDataTmp["qty"] = 1;
                                        bBarcodeQty = true; //다음 해야할 수량 구하는 프로세스 실행 안하도록 제외처리
                                    }
                                }
                                // Box barcodes are tried only when no piece barcode matched. A box
                                // match sets qty to one full pack; for example, packqty 24 gives
                                // qty 24, and packqty 0 gives 1.
                                if (bBarcodeQty == false && (rowDataTmp["box_bcode1"].ToString() == txtFind.Text || rowDataTmp["box_bcode2"].ToString() == txtFind.Text || rowDataTmp["box_bcode3"].ToString() == txtFind.Text))
                                {
                                    if (String.IsNullOrEmpty(txtFind.Text) == false)
                                    {
                                        if (double.Parse(rowDataTmp["packqty"].ToString()) != 0)
                                        {
                                            rowDataTmp["qty"] = 1 * double.Parse(rowDataTmp["packqty"].ToString());
                                        }
                                        else
                                        {
                                            rowDataTmp["qty"] = 1;
                                        }
                                        bBarcodeQty = true; //다음 해야할 수량 구하는 프로세스 실행 안하도록 제외처리
                                    }
                                }
                                ////// 상품박스 있을때.


                                if (bBarcodeQty == false)
                                {
                                    // Default when no barcode matched: a whole pack only when
                                    // packqty is non-zero, the PC config value is "False" and
                                    // GVar.IsBoxUse is on; every other case gives 1. When
                                    // m_parms.IsQtyDefaultZero is set, qty stays 0 in all cases.
                                    if (double.Parse(rowDataTmp["packqty"].ToString()) != 0 && GVar.ConfigPC.GetValue("기본수량낱개에적용", "True") == "False")
                                    {
                                        if (GVar.IsBoxUse)
                                        {
                                            if (!m_parms.IsQtyDefaultZero)
                                            {
                                                rowDataTmp["qty"] = 1 * double.Parse(rowDataTmp["packqty"].ToString());
                                            }
                                        }
                                        else
                                        {
                                            if (!m_parms.IsQtyDefaultZero)
                                            {
                                                rowDataTmp["qty"] = 1;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (!m_parms.IsQtyDefaultZero)
                                        {
                                            rowDataTmp["qty"] = 1;
                                        }
                                    }
                                }
                            }

                            //최초 1회 실행
                            if (m_parms.IsRememberProd && m_SelectedItems != null)
                            {
                                // Products are keyed by the integer form of the code column, and
                                // ContainsKey keeps a code from being added twice.
                                int prodIdx = GMod.ConvertToInt(rowDataTmp["code"].ToString());

                                if (m_SelectedItems.ContainsKey(prodIdx) == false)
                                {
                                    // Rows without a grid row view are not remembered, although
                                    // their qty was still defaulted above.
                                    if (rowViewTmp != null)
                                    {
                                        m_SelectedItems.Add(prodIdx, rowViewTmp);
                                        // The label is rebuilt from resource format Str05870 with
                                        // the new count after each addition.
                                        lblSelectedCount.Content = string.Format(Properties.Resources.Str05870, m_SelectedItems.Count.ToString());
                                    }
                                }
                            }
                        }
                    }
                    else //모두선택했지만, 진짜 전체가 아닌경우(필터 함수후 경우)
                    {
                        //다중으로 상품선택 가능한지 여부 체크
                        if (m_parms.IsAllowMultiSelect == false)
                        {
                            // Without multi-select, a partial bulk selection changes nothing and
                            // also skips the title update.
                            return;
                        }

                        //다중선택일경우 자동으로 기억됨
                        if (chkShowRectangle.IsChecked == true)
                        {
                            // With chkShowRectangle checked, a selection that has narrowed to a
                            // single row drops every remembered product. The remembered set then
                            // restarts from that row when the selected-rows loop below adds it
                            // back.
                            if (m_parms.IsRememberProd && m_SelectedItems != null)
                            {
                                if (dataGrid1.SelectedItems.Count == 1)
                                {
                                    m_SelectedItems.Clear();
                                    lblSelectedCount.Content = string.Format(Properties.Resources.Str05870, m_SelectedItems.Count.ToString());
                                }
                            }
                        }

                        //다중 상품선택 기억하는 경우
                        if (m_parms.IsRememberProd && m_SelectedItems != null)
                        {
                            //자동 체크 해제하는 부분.
                            //'목록의 상품을 클릭하면 체크가 됩니다' 설정 값이 true일 경우 필터후 아이콘체크박스 클릭하면 자동으로 그리드체크에 잡히지 않은 아이템은 삭제되어져야한다
                            HashSet<int> curSelctHash = new HashSet<int>();
                            // Codes that are selected in the grid right now; the HashSet gives a
                            // quick membership test for each table row below.
                            foreach (DataRowView rowViewLoop in dataGrid1.SelectedItems)
                            {
                                curSelctHash.Add(GMod.ConvertToInt(rowViewLoop.Row["code"].ToString()));
                            }


                            // Removals are collected first and applied after the table walk, so
                            // m_SelectedItems is not changed while rows are being scanned.
                            List<int> deletecodes = new List<int>();
                            foreach (DataRow rowDataTmp in table.Rows)
                            {
                                int prodIdx = GMod.ConvertToInt(rowDataTmp["code"].ToString());

                                //테이블에는 없지만, 리스트에는 있는 경우
                                if (curSelctHash.Contains(prodIdx) == false)
                                {
                                    //리스트에 있을 경우 해제체크 함
                                    if (m_SelectedItems.ContainsKey(prodIdx))
                                    {
                                        // Only rows that are in the table and remembered but no
                                        // longer selected are reset. Each quantity column is
                                        // written only if the table has it.
                                        if (table.Columns.Contains("qty")) { rowDataTmp["qty"] = 0; }
                                        if (table.Columns.Contains("box")) { rowDataTmp["box"] = 0; }
                                        if (table.Columns.Contains("bowl")) { rowDataTmp["bowl"] = 0; }
                                        if (table.Columns.Contains("piece")) { rowDataTmp["piece"] = 0; }

                                        deletecodes.Add(prodIdx);
                                    }
                                }
                            }

                            //[선택] 라벨 처리
                            foreach (var code in deletecodes)
                            {
                                m_SelectedItems.Remove(code);
                            }
                            // The label is refreshed only when something was actually removed.
                            if (deletecodes.Count > 0)
                            {
                                lblSelectedCount.Content = string.Format(Properties.Resources.Str05870, m_SelectedItems.Count.ToString());
                            }
                        }


                        //수량 체크박스 처리 - 공통 #######에디터 처리 할떄
                        //qty 존재하지 않으면 종료 (정확히는 컬럼을 전부 선택하는것이라, 수량 삭제하면 안됨)
                        if (table.Columns.Contains("qty") == false)
                        {
                            // This check comes after the pruning above, so the remembered list is
                            // still pruned for tables without a qty column.
                            return;
                        }

                        // Walks only the rows selected in the grid, unlike the real select-all
                        // path, which walks every table row. No barcode rule applies here, but the
                        // box, bowl and piece split is filled in as well.
                        foreach (DataRowView rowViewLoop in dataGrid1.SelectedItems)
                        {
                            DataRow rowDataTmp;

                            rowDataTmp = rowViewLoop.Row;

                            if (double.Parse(rowDataTmp["qty"].ToString()) == 0)
                            {
                                // Same default-quantity rule as the real select-all path, without
                                // the barcode match.
                                if (double.Parse(rowDataTmp["packqty"].ToString()) != 0 && GVar.ConfigPC.GetValue("기본수량낱개에적용", "True") == "False")
                                {
                                    if (GVar.IsBoxUse)
                                    {
                                        if (!m_parms.IsQtyDefaultZero)
                                        {
                                            rowDataTmp["qty"] = 1 * double.Parse(rowDataTmp["packqty"].ToString());
                                        }
                                    }
                                    else
                                    {
                                        if (!m_parms.IsQtyDefaultZero)
                                        {
                                            rowDataTmp["qty"] = 1;
                                        }
                                    }
                                }
                                else
                                {
                                    if (!m_parms.IsQtyDefaultZero)
                                    {
                                        rowDataTmp["qty"] = 1;
                                    }
                                }

                                // Box and piece split is worked out from the qty just set. For
                                // example, with packqty 12 and the box default, qty 12 gives 1 box.
                                int iBoxPackQty = GMod.ConvertToInt(rowDataTmp["bowlpackqty"].ToString());
                                int iPackQty = GMod.ConvertToInt(rowDataTmp["packqty"].ToString());

                                double dCalBowl = 0;
                                double dCalBox = 0;
                                double dCalPiece = 0;

                                // With bowls in use, the split also uses bowlpackqty and writes
                                // bowl; otherwise only box and piece are written. When
                                // IsQtyDefaultZero kept qty at 0, the split is worked out from 0.
                                if (GVar.IsBowlUse)
                                {
                                    GMod.CalculateQtyToBox(GMod.ConvertToDouble(rowDataTmp["qty"].ToString()), iPackQty, iBoxPackQty, out dCalBox, out dCalBowl, out dCalPiece);
                                    rowDataTmp["bowl"] = dCalBowl;
                                    rowDataTmp["box"] = dCalBox;
                                    rowDataTmp["piece"] = dCalPiece;
                                }
                                else
                                {
                                    GMod.CalculateQtyToBox(GMod.ConvertToDouble(rowDataTmp["qty"].ToString()), iPackQty, out dCalBox, out dCalPiece);
                                    rowDataTmp["box"] = dCalBox;
                                    rowDataTmp["piece"] = dCalPiece;
                                }
                            }

                            //최초 1회 실행
                            if (m_parms.IsRememberProd && m_SelectedItems != null)
                            {
                                // Same remember step as the real select-all path, except the
                                // stored view is the selected row itself.
                                int prodIdx = GMod.ConvertToInt(rowDataTmp["code"].ToString());

                                if (m_SelectedItems.ContainsKey(prodIdx) == false)
                                {
                                    if (rowViewLoop != null)
                                    {
                                        m_SelectedItems.Add(prodIdx, rowViewLoop);
                                        lblSelectedCount.Content = string.Format(Properties.Resources.Str05870, m_SelectedItems.Count.ToString());
                                    }
                                }
                            }
                        }
                    }
                }
                else //해제버튼을 누른경우
                {
                    //체크박스 처리 - 공통
                    //qty 존재하지 않으면 종료 (정확히는 컬럼을 전부 선택하는것이라, 수량 삭제하면 안됨)
                    if (table.Columns.Contains("qty") == false)
                    {
                        return;
                    }

                    // Every table row has qty set to 0, not only the rows visible in the grid;
                    // box, bowl and piece are not touched on this path.
                    List<int> deletecodes = new List<int>();
                    for (int iRowIdx = 0; iRowIdx < iRowCount; iRowIdx++)
                    {
                        DataRow rowDataTmp = table.Rows[iRowIdx];
                        rowDataTmp["qty"] = 0;

                        if (m_parms.IsRememberProd && m_SelectedItems != null)
                        {
                            int prodIdx = GMod.ConvertToInt(rowDataTmp["code"].ToString());

                            if (m_SelectedItems.ContainsKey(prodIdx))
                            {
                                //HashSet는 foreach문 도중 삭제 안됨
                                deletecodes.Add(prodIdx);
                            }
                        }
                    }

                    // The remembered list and its label change only when at least one remembered
                    // code was found.
                    if (deletecodes.Count > 0)
                    {
                        foreach (var code in deletecodes)
                        {
                            m_SelectedItems.Remove(code);
                        }
                        lblSelectedCount.Content = string.Format(Properties.Resources.Str05870, m_SelectedItems.Count.ToString());
                    }
                }
            }
            //수동으로 선택항목
            //우선 QTY 존재하는지 체크
            else
            {
                // Handles single-row changes. Add gives the row a default quantity and remembers
                // it, and Remove zeroes it and forgets it. Any other action only refreshes the
                // title.
                DataTable table = (DataTable)dataGrid1.ItemsSource;

                if (table == null)
                {
                    return;
                }

                if (table.Columns.Contains("qty") == false)
                {
                    return;
                }

                if (e.Action == CollectionChangeAction.Add)
                {
                    // Same controller row as rowView at the top, looked up again.
                    DataRowView rowData = dataGrid1.GetRow(e.ControllerRow) as DataRowView;
                    //수량 0일경우 박스단위 인거 체크해서 박스 단위로 변경시켜줌
                    if (rowData.Row["qty"].ToString() == "0")
                    {
                        // For a non-zero packqty with the config value "False" and box use on, qty
                        // becomes one pack; for example, packqty 10 gives qty 10. Otherwise,
                        // unless IsQtyDefaultZero is set, qty and piece both become 1. With box
                        // use and IsQtyDefaultZero together, the row is left at 0.
                        if (double.Parse(rowData.Row["packqty"].ToString()) != 0 && GVar.ConfigPC.GetValue("기본수량낱개에적용", "True") == "False")
                        {
                            if (GVar.IsBoxUse && !m_parms.IsQtyDefaultZero)
                            {
                                rowData.Row["qty"] = 1 * double.Parse(rowData.Row["packqty"].ToString());

                                // With bowls in use, only the box column is written, from
                                // GMod.DivisionOrMod of qty and packqty; bowl and piece keep their
                                // values.
                                if (GVar.IsBowlUse)
                                {
                                    double dQty = GMod.ConvertToDouble(rowData.Row["qty"].ToString());
                                    int iBoxPackQty = GMod.ConvertToInt(rowData.Row["packqty"].ToString());
                                    double dCalRtn = GMod.DivisionOrMod(dQty, iBoxPackQty, 0, 0);
                                    rowData.Row["box"] = dCalRtn;
                                }
                                else
                                {
                                    // Without bowls, box and piece come from
                                    // GMod.CalculateQtyToBox, as on the bulk path.
                                    double dCalBox = 0, dCalPiece = 0;
                                    GMod.CalculateQtyToBox(GMod.ConvertToDouble(rowData.Row["qty"].ToString()), GMod.ConvertToInt(rowData.Row["packqty"].ToString()), out dCalBox, out dCalPiece);
                                    rowData.Row["box"] = dCalBox;
                                    rowData.Row["piece"] = dCalPiece;
                                }
                            }
                            else if (!m_parms.IsQtyDefaultZero)
                            {
                                rowData.Row["qty"] = 1;
                                rowData.Row["piece"] = 1;
                            }
                        }
                        else
                        {
                            if (!m_parms.IsQtyDefaultZero)
                            {
                                rowData.Row["qty"] = 1;
                                rowData.Row["piece"] = 1;
                            }
                        }
                    }

                    // The row is remembered only when rowView, fetched at the top for the same
                    // row, is not null; the value stored is rowData.
                    if (m_parms.IsRememberProd && m_SelectedItems != null)
                    {
                        int iProdIdx = GMod.ConvertToInt(rowData.Row["code"].ToString());

                        if (m_SelectedItems.ContainsKey(iProdIdx) == false)
                        {
                            if (rowView != null)
                            {
                                m_SelectedItems.Add(iProdIdx, rowData);
                                lblSelectedCount.Content = string.Format(Properties.Resources.Str05870, m_SelectedItems.Count.ToString());
                            }
                        }
                    }
                }
                else if (e.Action == CollectionChangeAction.Remove)
                {
                    // While m_bUnSelectRow is set, a removal leaves the quantities, the remembered
                    // list and the title untouched.
                    if (m_bUnSelectRow)
                    {
                        return;
                    }

                    DataRowView rowData = dataGrid1.GetRow(e.ControllerRow) as DataRowView;
                    //선택상태 해제
                    rowData.Row["qty"] = 0;
                    // Unlike the bulk paths, box, bowl and piece are written without a Contains
                    // check, so the table must have these columns; only qty was checked above.
                    rowData.Row["box"] = 0;
                    rowData.Row["bowl"] = 0;
                    rowData.Row["piece"] = 0;

                    if (m_parms.IsRememberProd && m_SelectedItems != null)
                    {
                        int iProdIdx = GMod.ConvertToInt(rowData.Row["code"].ToString());

                        if (m_SelectedItems.ContainsKey(iProdIdx))
                        {
                            if (rowData != null)
                            {
                                m_SelectedItems.Remove(iProdIdx);
                                lblSelectedCount.Content = string.Format(Properties.Resources.Str05870, m_SelectedItems.Count.ToString());
                            }
                        }
                    }
                }
            }

            // The first call stores the bare title, so later calls replace the count suffix
            // instead of stacking it.
            if (mTitle == null)
            {
                mTitle = Title;
            }

            // With remembering on, the count is the size of the remembered set, which can hold
            // products not selected in the grid right now. Otherwise it is the grid's own selected
            // count.
            if (m_parms.IsRememberProd && m_SelectedItems != null)
            {
                Title = mTitle + " | " + string.Format(Properties.Resources.Str05870, m_SelectedItems.Count.ToString());
            }
            else
            {
                Title = mTitle + " | " + string.Format(Properties.Resources.Str05870, dataGrid1.SelectedItems.Count.ToString());
            }
        }

        /// <summary>
        /// Sets the flags that dataGrid1_SelectionChanged uses to tell a bulk select from a bulk
        /// clear. Zero selected rows means a clear. Any other count means a select, and it counts
        /// as a real select-all only when it equals the row count of m_helper.m_dtTable. For
        /// example, 40 of 40 rows selected sets both flags, while 15 of 40 sets only
        /// m_bAllSelected.
        /// </summary>
        private void dataGrid1_SelectedItemChanged(object sender, SelectedItemChangedEventArgs e)
        {
            //SelectedItemChanged 는 행 전체를 선택했을 경우 실행 됨.
            int iCnt = int.Parse(e.Source.SelectedItems.Count.ToString());

            //0 이면 선택해제된 상황.
            if (iCnt == 0)
            {
                m_bAllSelected = false;
                m_bAllSelected_Real = false;
                return;
            }

            m_bAllSelected = true;

            // The count is compared with m_helper.m_dtTable, not the grid's ItemsSource, so the
            // real select-all path applies only when both hold the same number of rows.
            if (iCnt == m_helper.m_dtTable.Rows.Count)
            {
                m_bAllSelected_Real = true;
            }
            else
            {
                m_bAllSelected_Real = false;
            }
        }

        #endregion


        #region 조회조건

        //상품세트, 박스, 거래처제공 체크 시, 값 저장
        private void chkSetOnly_Click(object sender, RoutedEventArgs e)
        {
            // Only-sets and except-sets are kept mutually exclusive, as are only-sets and
            // only-boxes. Each box that is forced off is saved to m_cfgForm before this box's own
            // state.
            if (chkSetOnly.IsChecked == true && chkSetExcept.IsChecked == true)
            {
                chkSetExcept.IsChecked = false;
                m_cfgForm.SetValue("chkSetExcept", chkSetExcept.IsChecked.ToString());
            }
            if (chkSetOnly.IsChecked == true &&
                chkBoxOnly.IsChecked == true)
            {
                chkBoxOnly.IsChecked = false;
                m_cfgForm.SetValue("chkBoxOnly", chkBoxOnly.IsChecked.ToString());
            }

            m_cfgForm.SetValue("chkSetOnly", chkSetOnly.IsChecked.ToString());
            // Raising Click on btnQuery reruns the search through that button's handler with the
            // new filter.
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
        }

        private void chkSetExcept_Click(object sender, RoutedEventArgs e)
        {
            // Mirror of chkSetOnly_Click: checking except-sets turns only-sets off and saves that
            // change.
            if (chkSetExcept.IsChecked == true && chkSetOnly.IsChecked == true)
            {
                chkSetOnly.IsChecked = false;
                m_cfgForm.SetValue("chkSetOnly", chkSetOnly.IsChecked.ToString());
            }

            m_cfgForm.SetValue("chkSetExcept", chkSetExcept.IsChecked.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
        }

        private void chkBoxOnly_Click(object sender, RoutedEventArgs e)
        {
            // Only-boxes turns off except-boxes and also only-sets, matching the exclusion that
            // chkSetOnly_Click enforces from the other side.
            if (chkBoxOnly.IsChecked == true && chkBoxExcept.IsChecked == true)
            {
                chkBoxExcept.IsChecked = false;
                m_cfgForm.SetValue("chkBoxExcept", chkBoxExcept.IsChecked.ToString());
            }
            if (chkSetOnly.IsChecked == true && chkBoxOnly.IsChecked == true)
            {
                chkSetOnly.IsChecked = false;
                m_cfgForm.SetValue("chkSetOnly", chkSetOnly.IsChecked.ToString());
            }

            m_cfgForm.SetValue("chkBoxOnly", chkBoxOnly.IsChecked.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
        }

        private void chkBoxExcept_Click(object sender, RoutedEventArgs e)
        {
            // Except-boxes and only-boxes are mutually exclusive; the box forced off is saved
            // first.
            if (chkBoxExcept.IsChecked == true && chkBoxOnly.IsChecked == true)
            {
                chkBoxOnly.IsChecked = false;
                m_cfgForm.SetValue("chkBoxOnly", chkBoxOnly.IsChecked.ToString());
            }

            m_cfgForm.SetValue("chkBoxExcept", chkBoxExcept.IsChecked.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
        }

        private void chkTradeOnly_Click(object sender, RoutedEventArgs e)
        {
            // The trade filter has no exclusions; its state is saved and the query is rerun.
            m_cfgForm.SetValue("chkTradeOnly", chkTradeOnly.IsChecked.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
        }

        #endregion

        /// <summary>
        /// Selects the editor's whole text after it opens, so typing replaces the number.
        /// bEditorNum and bShowEditorFirst each skip one opening and reset themselves. Because
        /// bEditorNum is checked first, two openings are skipped when both flags are set.
        /// </summary>
        private void dataview_ShownEditor(object sender, EditorEventArgs e)
        {
            //편집 모드 들어간 후 숫자가 전체 선택되도록 수정
            if (bEditorNum)
            {
                bEditorNum = false;
                return;
            }

            if (bShowEditorFirst)
            {
                bShowEditorFirst = false;
                return;
            }

            // SelectAll is queued on the dispatcher, so it runs after the current event handling
            // instead of inside it.
            this.Dispatcher.BeginInvoke(new Action(delegate
            {
                e.Editor.SelectAll();
            }));
        }

        #region 유아용품

        /// <summary>
        /// 트리 새로고침
        /// </summary>
        private void RefreshTree()
        {
            // Rebuilds the tree from scratch. _dataRoot is a holder whose Children feed trvProt,
            // and its single child is the visible top node, which also sits at position 0 of
            // _dataList. CreateAndAddNode uses those positions to find parents, so categories with
            // parent number 0 attach to this node.
            _currentId = 0;
            _dataRoot = new TreeDataObject(0, Properties.Resources.Str05871, 0, 0, "", Visibility.Collapsed, false, "");
            _dataList = new ObservableCollection<TreeDataObject>();
            var rootNode = new TreeDataObject(_currentId, Properties.Resources.Str05871, 0, 0, "", Visibility.Collapsed, false, "");
            _dataRoot.Children.Add(rootNode);
            _dataList.Add(rootNode);
            _currentId++;
            trvProt.ItemsSource = _dataRoot.Children;
            // Must run after _dataList holds the root node at position 0.
            CreateAndAddNode();
        }

        /// <summary>
        /// 구조의 트리를 생성한다.
        /// </summary>
        private void CreateAndAddNode()
        {
            // Loads categories in code2 order and gives each one a parent number. The inner query
            // numbers categories from 1 with the @RN session variable in code2 order. The right
            // join then swaps each category's parent_code for its parent's number, or 0 for the
            // root. Since _dataList holds the root at 0 and then nodes in the same code2 order,
            // that number is the parent's position in the list.
            string sql = string.Empty;

            // 트리뷰 카테고리 상품 건수
            sql = "select b.code as code, ifnull(a.num,0) parent_code, b.code2 as code2,";

            sql += " b.name, ";
            sql += " b.lv as lv  from ";
            sql += " (SELECT @RN:=@RN+1 AS NUM, PC.* from ( ";
            sql += " SELECT a.code, a.code2 FROM  ";
            sql += " (SELECT code, code2 ";
            sql += " FROM product_category ";
            sql += " where ";

            // With the office view on and GetOfficeXProudctCateogry true for the login office,
            // levels 0 and 1 are limited to categories whose first 3 or 6 code2 characters match a
            // category mapped in office_x_product_category. Otherwise every level other than 2 is
            // taken.
            bool isOfficePCategory = false;
            if ((m_bOfficePCategoryView && ProductCategoryTable.GetOfficeXProudctCateogry(GVar.LoginUser.OfficeCode)))
                isOfficePCategory = true;

            if (isOfficePCategory)
            {
                sql += " lv = 0 ";
                sql += " AND ";
                sql += " LEFT(code2,3) IN ( ";
                sql += " SELECT ";
                sql += " LEFT(code2,3) ";
                sql += " FROM product_category ";
                sql += " WHERE code IN ( ";
                sql += " SELECT prod_cate_code AS code ";
                sql += " FROM office_x_product_category ";
                sql += " WHERE ocode = " + GVar.LoginUser.OfficeCode + ")) ";
                sql += " union all  ";
                sql += " SELECT code, code2 ";
                sql += " FROM product_category ";
                sql += " WHERE ";
                sql += " lv = 1 ";
                sql += " AND ";
                sql += " LEFT(code2,6) IN ( ";
                sql += " SELECT ";
                sql += " LEFT(code2,6) ";
                sql += " FROM product_category ";
                sql += " WHERE code IN ( ";
                sql += " SELECT prod_cate_code AS code ";
                sql += " FROM office_x_product_category ";
                sql += " WHERE ocode = " + GVar.LoginUser.OfficeCode + ")) ";
            }
            else
            {
                sql += " lv <> 2 ";
            }
            // Level-2 categories are added separately. Under office filtering they are
            // inner-joined to office_x_product_category, so only mapped ones remain.
            sql += " union all  ";
            sql += " SELECT a.code, a.code2 ";
            sql += " FROM product_category as a ";

            if ((m_bOfficePCategoryView && ProductCategoryTable.GetOfficeXProudctCateogry(GVar.LoginUser.OfficeCode)))
                sql += " INNER JOIN office_x_product_category as i ON a.code = i.prod_cate_code AND i.ocode = " + GVar.LoginUser.OfficeCode;
            sql += " where ";
            sql += " a.lv = 2) AS a ";

            sql += " order by a.code2 ASC ";
            // Selecting @RN:=0 in the FROM list resets the counter on each run, so numbering
            // starts at 1.
            sql += " ) AS PC, (SELECT @RN:=0) AS R ) a  ";
            // The right join keeps every category from the second list even without a matching
            // parent row, and IFNULL then gives it parent number 0, the root.
            sql += " right join (";

            // The second list repeats the level filters of the numbered list, so both hold the
            // same categories and the numbers line up with the loop order.
            sql += " SELECT b.code, IFNULL(b.parent_code, 0) AS parent_code, b.code2, b.name, b.lv ";
            sql += " FROM product_category b where ";

            if (isOfficePCategory)
            {
                sql += " b.lv = 0 ";
                sql += " AND ";
                sql += " LEFT(b.code2,3) IN ( ";
                sql += " SELECT ";
                sql += " LEFT(code2,3) ";
                sql += " FROM product_category ";
                sql += " WHERE code IN ( ";
                sql += " SELECT prod_cate_code AS code ";
                sql += " FROM office_x_product_category ";
                sql += " WHERE ocode = " + GVar.LoginUser.OfficeCode + ")) ";
                sql += " union all  ";
                sql += " SELECT b.code, IFNULL(b.parent_code, 0) AS parent_code, b.code2, b.name, b.lv ";
                sql += " FROM product_category AS b ";
                sql += " WHERE ";
                sql += " b.lv = 1 ";
                sql += " AND ";
                sql += " LEFT(b.code2,6) IN ( ";
                sql += " SELECT ";
                sql += " LEFT(code2,6) ";
                sql += " FROM product_category ";
                sql += " WHERE code IN ( ";
                sql += " SELECT prod_cate_code AS code ";
                sql += " FROM office_x_product_category ";
                sql += " WHERE ocode = " + GVar.LoginUser.OfficeCode + ")) ";
            }
            else
            {
                sql += " b.lv <> 2 ";
            }
            sql += " UNION ALL ";
            sql += " SELECT b.code, IFNULL(b.parent_code, 0) AS parent_code, b.code2, b.name, b.lv ";
            sql += " FROM product_category as b  ";

            if ((m_bOfficePCategoryView && ProductCategoryTable.GetOfficeXProudctCateogry(GVar.LoginUser.OfficeCode)))
                sql += " INNER JOIN office_x_product_category as i on b.code = i.prod_cate_code and i.ocode = " + GVar.LoginUser.OfficeCode;


            sql += " where b.lv = 2";

            sql += " ) as b";
            sql += " on a.code = b.parent_code ";
            // Rows come in code2 order, the order used for numbering, so the row at loop index i
            // lands at _dataList position i + 1.
            sql += " order by b.code2 asc ";


            DataTable dtTable = GVar.Db.GetDataTable(sql, true, false);

            // Products of the login office, excluding product code 1 and products hidden in
            // product_m. With m_bOfficeProdView, products hidden in the office's product_d row are
            // dropped too. These rows feed the category counts below.
            sql = " SELECT p.code, p.prod_cate_code FROM product_m AS p INNER JOIN product_d AS d";
            sql += " ON p.code = d.pcode ";
            sql += " WHERE p.code <> 1 ";
            sql += " AND d.ocode = " + GVar.LoginUser.OfficeCode;
            sql += string.Format(" AND p.hidden = {0}", 0);
            if (m_bOfficeProdView)
                sql += " AND d.hidden = 0";
            DataTable dtProd = GVar.Db.GetDataTable(sql, true, false);


            // With no category table, the tree keeps only the root node.
            if (dtTable != null)
            {
                int iParentCode = 0;
                for (int iIdx = 0; iIdx < dtTable.Rows.Count; iIdx++)
                {
                    iParentCode = 0;

                    DataRow rowTmp = dtTable.Rows[iIdx];

                    //카테고리 상품건수 변경
                    if (GMod.ConvertToInt(rowTmp["lv"].ToString()) == 2 && dtProd != null && dtProd.Rows.Count > 0)
                    {
                        string sCount = dtProd.Compute("COUNT(code)", " prod_cate_code = " + rowTmp["code"].ToString()).ToString();
                        rowTmp["name"] = rowTmp["name"].ToString() + "[" + sCount + "]";
                    }

                    // parent_code here is the parent's position number from the query, not its
                    // category code.
                    iParentCode = int.Parse(rowTmp["parent_code"].ToString());
                    TreeDataObject node = new TreeDataObject(int.Parse(rowTmp["code"].ToString()), rowTmp["name"].ToString(),
                        int.Parse(rowTmp["lv"].ToString()), iParentCode, rowTmp["code2"].ToString(), Visibility.Collapsed, false, "");

                    // The parent must already be in _dataList, so a parent has to sort before its
                    // children by code2.
                    _dataList[iParentCode].Children.Add(node);
                    _dataList.Add(node);
                }
            }
        }

        /// <summary>
        /// When ucPriceFindFluctuation holds a price (dPrice not -1), takes the focused grid row as
        /// the result. That row, or the set expansion built by DataSelectSet, goes into a fresh
        /// clone of m_helper.m_dtTable. The method then saves the grid layout, hides the window and
        /// passes the table to SetMove.
        /// </summary>
        private void ucMouseDoubleClicked(object sender, PriceFindFluctuation.PriceFindEventArgs e)
        {
            if (ucPriceFindFluctuation.dPrice != -1)
            {
                int iDataIndex = dataGrid1.View.FocusedRowHandle;
                // The focused row is selected before the checks below. With IsQtyDefaultZero,
                // every selected row's qty is then forced back to 0.
                dataGrid1.SelectItem(dataGrid1.View.FocusedRowHandle);

                if (m_parms.IsQtyDefaultZero)
                {
                    foreach (DataRowView selRow in dataGrid1.SelectedItems)
                    {
                        if (selRow.Row["qty"].ToString() != "0")
                            selRow.Row["qty"] = 0;
                    }
                }


                // A negative handle means no data row has focus.
                if (iDataIndex < 0)
                {
                    MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                    return;
                }
                DataRow rowTmp = (dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView).Row;

                // Clone copies only the schema. Clearing the primary key lets ImportRow add rows
                // without a key uniqueness check.
                m_helper.SelectedDataTable = m_helper.m_dtTable.Clone();
                m_helper.SelectedDataTable.PrimaryKey = null;

                // A null key means the focused row cannot be matched to a row of m_dtTable.
                string key = m_helper.GetRowKey(iDataIndex);
                // Read after the zeroing above, so with IsQtyDefaultZero this is 0 for the
                // selected focused row.
                double fQty = double.Parse(rowTmp["qty"].ToString());

                if (key == null)
                {
                    MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                    return;
                }

                //일반상품
                if (rowTmp["set_yn"].ToString() == "0")
                {
                    // Rows.Find looks the key up through m_dtTable's primary key and imports that
                    // row.
                    m_helper.SelectedDataTable.ImportRow(m_helper.m_dtTable.Rows.Find(key));
                }
                //세트    
                else if (rowTmp["set_yn"].ToString() == "1")
                {
                    //세트 서브상품의 수량을 선택하여 금액을 변경할 수 있음.
                    if (m_parms.IsProdSetMulti)
                    {
                        //상품 선택시 세트서브 펼치지 않고 상품선택 팝업에서 펼칠 수 있는 옵션은 주문 및 처리에서만 적용되도록 함
                        if (m_parms.IsProdSetNoSelect)
                        {
                            // With IsProdSetNoSelect, a set product cannot be picked here; the
                            // message is shown and the window stays open.
                            MessageBox.Show(Properties.Resources.Str03669 + "\n\n" + Properties.Resources.Str03708, Properties.Resources.Str01055);
                            return;
                        }

                        // DataSelectSet gets the key and quantity; a false result leaves the
                        // window open and moves nothing.
                        if (!DataSelectSet(key, fQty))
                        {
                            return;
                        }
                    }
                    //일반상품으로 취급함
                    else
                    {
                        m_helper.SelectedDataTable.ImportRow(m_helper.m_dtTable.Rows.Find(key));
                    }
                }
                else
                {
                    // Any other set_yn value is treated like an ordinary product.
                    m_helper.SelectedDataTable.ImportRow(m_helper.m_dtTable.Rows.Find(key));
                }

                // The layout is saved before hiding. CallType is copied from m_parms.sCallType
                // before SetMove receives the new table.
                dataGrid1.MjSaveLayout();


                Hide();
                m_helper.CallType = m_parms.sCallType;
                SetMove(m_helper.SelectedDataTable, false);
            }
        }

        /// <summary>
        /// Returns the 1-based position of the row whose code equals _iKey, matching the numbering
        /// in which 0 is the root. It returns 0 when _iKey is 0 or no row matches; for example, a
        /// key found at row index 2 returns 3.
        /// </summary>
        private int GetParentNum(int _iKey, DataTable _dtTable)
        {
            int iRtnIdx = 0;
            if (_iKey != 0)
            {
                for (int i = 0; i < _dtTable.Rows.Count; i++)
                {
                    if (int.Parse(_dtTable.Rows[i]["code"].ToString()) == _iKey) //상위 카테고리값이면
                    {
                        iRtnIdx = i + 1;
                        break;
                    }
                }
            }

            return iRtnIdx;
        }

        /// <summary>
        /// Expands tree levels recursively according to cmbViewTree. Index 0 expands everything,
        /// and index n expands nodes whose lv is below n; for example, index 2 opens levels 0 and
        /// 1, so level-2 categories become visible. Nodes without children are left as they are.
        /// </summary>
        private void ExpandSubContainers(ItemsControl parentContainer)
        {
            int iLv;
            //콤보 인덱스
            int iComboIdx = cmbViewTree.SelectedIndex;

            foreach (var data in parentContainer.Items)
            {
                // ContainerFromItem gives null for items that have no generated container yet, and
                // those are skipped.
                TreeViewItem currentContainer = parentContainer.ItemContainerGenerator.ContainerFromItem(data) as TreeViewItem;

                iLv = ((TreeDataObject)data).lv;

                if ((currentContainer != null) && (currentContainer.Items.Count > 0))
                {
                    //펼치기 옵션이 모두 일 경우
                    if (iComboIdx == 0 || iLv < iComboIdx)
                    {
                        currentContainer.IsExpanded = true;

                        // Children of a just-expanded item may not have containers yet, so the
                        // recursion waits for the generator's StatusChanged. The handler
                        // unsubscribes itself once ContainersGenerated is reached, so it recurses
                        // only once.
                        if (currentContainer.ItemContainerGenerator.Status != GeneratorStatus.ContainersGenerated)
                        {
                            // eh is declared before it is assigned, so the lambda can refer to
                            // itself to unsubscribe.
                            EventHandler eh = null;
                            eh = (a, b) =>
                            {
                                if (currentContainer.ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
                                {
                                    ExpandSubContainers(currentContainer);
                                    currentContainer.ItemContainerGenerator.StatusChanged -= eh;
                                }
                            };

                            currentContainer.ItemContainerGenerator.StatusChanged += eh;
                        }
                        else
                        {
                            ExpandSubContainers(currentContainer);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Collapses every node that has children, at all levels and regardless of cmbViewTree. It
        /// uses the same deferred recursion as ExpandSubContainers for containers that are not yet
        /// generated.
        /// </summary>
        private void NotExpandSubContainers(ItemsControl parentContainer)
        {
            foreach (var data in parentContainer.Items)
            {
                TreeViewItem currentContainer = parentContainer.ItemContainerGenerator.ContainerFromItem(data) as TreeViewItem;

                if ((currentContainer != null) && (currentContainer.Items.Count > 0))
                {
                    currentContainer.IsExpanded = false;

                    if (currentContainer.ItemContainerGenerator.Status != GeneratorStatus.ContainersGenerated)
                    {
                        EventHandler eh = null;
                        eh = (a, b) =>
                        {
                            if (currentContainer.ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
                            {
                                NotExpandSubContainers(currentContainer);
                                currentContainer.ItemContainerGenerator.StatusChanged -= eh;
                            }
                        };

                        currentContainer.ItemContainerGenerator.StatusChanged += eh;
                    }
                    else
                    {
                        NotExpandSubContainers(currentContainer);
                    }
                }
            }
        }

        #endregion

    }
}
