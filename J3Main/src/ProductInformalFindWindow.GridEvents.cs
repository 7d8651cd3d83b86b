/*
 * Handles the grid and filter events of the product search window. Editing a quantity cell keeps
 * qty and its unit columns (bowl, box, piece) consistent with each other. A selection change gives
 * newly selected rows a default quantity and sets removed rows back to zero. When IsRememberProd
 * is on, picks are tracked in m_SelectedItems, keyed by product code, and the count is shown in
 * lblSelectedCount and the window title. dataGrid1_SelectedItemChanged sets the m_bAllSelected
 * flags that dataGrid1_SelectionChanged reads for whole-grid changes, and the sort and header
 * handlers set bSortChanged and iVisibleIndex so the next selection change can be skipped. The
 * filter checkboxes, the order combo and the option dialog save their settings to m_cfgForm and
 * rerun the query by raising btnQuery's Click event.
 */
using DevExpress.Xpf.Grid;
using J3Main.BaseClasses;
using J3Main.Modules;
using J3Main.UserControls;
using MjLib;
using MjWpfControls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace J3Main
{
    /// <summary>
    /// ProductInformalFindWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductInformalFindWindow : Window,IFindWindow
    {
        /// <summary>
        /// Runs after a cell edit is committed and stores the edited column's visible index in
        /// iVisibleIndex for dataGrid1_SelectionChanged. Editing qty splits it into the unit
        /// columns. Editing a unit column adds the units back into qty and splits that total again.
        /// In both cases a nonzero qty selects the row and zero unselects it, so the selection
        /// follows the quantity.
        /// </summary>
        private void dataview_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            iVisibleIndex = e.Column.VisibleIndex;
            if (e.Column.Name == "qty")
            {
                var row = (DataRowView)e.Row;
                var dr = row.Row;
                double value = GMod.ConvertToDouble(e.Value.ToString());
                int bowlpackqty = GMod.ConvertToInt(dr["bowlpackqty"].ToString());
                int packqty = GMod.ConvertToInt(dr["packqty"].ToString());
                //qty값 bowl,box,piece에 나누어 지정 6월11일 분리 배송기능
                double bowl = 0, box = 0, piece = 0;

                //대기기능이용유무
                if (GVar.IsBowlUse)
                {

                    // With bowl use on, the split uses both pack sizes and writes all three unit
                    // columns back to the row.
                    GMod.CalculateQtyToBox(value, packqty, bowlpackqty, out box, out bowl, out piece);
                    dr["bowl"] = bowl;
                    dr["box"] = box;
                    dr["piece"] = piece;
                }
                else
                {
                    // Without bowl use, only box and piece come out of the split, and the bowl
                    // column is left as it was.
                    GMod.CalculateQtyToBox(value, packqty, out box, out piece);

                    
                    dr["box"] = box;
                    dr["piece"] = piece;
                }
                // Selecting the row raises dataGrid1_SelectionChanged. Its Add branch assigns a
                // default only when qty reads "0", so the value just entered is kept.
                if (value != 0)
                {
                    dataGrid1.SelectItem(e.RowHandle);
                }
                else
                {
                    // Unselecting raises the Remove branch of dataGrid1_SelectionChanged. Unless
                    // m_bUnSelectRow is set, that branch zeroes qty and every unit column and
                    // drops the code from m_SelectedItems.
                    dataGrid1.UnselectItem(e.RowHandle);
                }
            }
            else if (e.Column.Name == "bowl" || e.Column.Name == "box" || e.Column.Name == "piece")
            {
                var row = (DataRowView)e.Row;
                var dr = row.Row;
                if (e.OldValue == e.Value)
                {
                    return;
                }
                int bowlpackqty = GMod.ConvertToInt(dr["bowlpackqty"].ToString());
                int packqty = GMod.ConvertToInt(dr["packqty"].ToString());
                // A bowl count is refused for a product whose bowlpackqty is 0, and a box count
                // for one whose packqty is 0. The message is shown, the cell goes back to its old
                // value, focus returns to the grid, and nothing is recalculated. A piece edit has
                // no such check.
                if (e.Column.Name == "bowl" && bowlpackqty == 0)
                {
                    MsgBox.ShowInformation(this, Properties.Resources.Str05868);
                    dr[e.Column.Name] = e.OldValue;
                    dataGrid1.Focus();
                    return;
                }
                else if (e.Column.Name == "box" && packqty == 0)
                {
                    MsgBox.ShowInformation(this, Properties.Resources.Str05869);
                    dr[e.Column.Name] = e.OldValue;
                    dataGrid1.Focus();
                    return;

                }

                // Writes the new value into the row before the three unit columns are read back,
                // so the total below includes it.
                dr[e.Column.Name] = e.Value;

                double bowl = GMod.ConvertToDouble(dr["bowl"].ToString());
                double box = GMod.ConvertToDouble(dr["box"].ToString());
                double piece = GMod.ConvertToDouble(dr["piece"].ToString());
                double value = 0;
                //대기기능이용유무
                if (GVar.IsBowlUse)
                {

                    // Example: bowl 1 with bowlpackqty 10, box 2 with packqty 5 and piece 3 give
                    // qty 1*10 + 2*5 + 3 = 23. That total then goes back through
                    // CalculateQtyToBox, and the unit columns are rewritten from the split rather
                    // than from what was typed.
                    value = bowl * bowlpackqty + box * packqty + piece;
                    GMod.CalculateQtyToBox(value, packqty, bowlpackqty, out box, out bowl, out piece);

                }
                else
                {
                    // Without bowl use the bowl column does not count: box 2 with packqty 5 and
                    // piece 3 give qty 13.
                    value = box * packqty  + piece;
                    GMod.CalculateQtyToBox(value, packqty, out box, out piece);
                }

                // The bowl column is written only when bowl use is on, matching which
                // CalculateQtyToBox overload ran above.
                if (GVar.IsBowlUse)
                    dr["bowl"] = bowl;
                dr["box"] = box;
                dr["piece"] = piece;
                // qty holds the total computed before the split, so it matches the sum of the
                // entered units.
                dr["qty"] = value;

                if (value != 0)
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
        /// Updates quantities when the grid selection changes. A negative ControllerRow with
        /// m_bBtnSelectYn false means a whole-grid change, such as select all, clear or a range
        /// selection; every other case is handled per row. Rows entering the selection get a
        /// default quantity when theirs is 0, and rows leaving it are zeroed. m_SelectedItems is
        /// updated when IsRememberProd is on, and the method ends by rewriting the title with a
        /// count.
        /// </summary>
        private void dataGrid1_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {

            // dr is used only as the null check before a row is added to m_SelectedItems in the
            // Add branch.
            var dr = dataGrid1.GetRow(e.ControllerRow) as DataRowView;
            //정렬변경에 의한 변경
            if (bSortChanged && iVisibleIndex > 0)
            {
                bSortChanged = false;
                iVisibleIndex = -1;
                return;
            }
            if (e.ControllerRow < 0 && m_bBtnSelectYn == false)
            {
                var dt = (DataTable)dataGrid1.ItemsSource;
                if (dt == null) return;

                int iCount = dt.Rows.Count;
                // m_bAllSelected means any row is selected. m_bAllSelected_Real means the selected
                // count equals the row count of m_helper.m_dtTable. Both come from
                // dataGrid1_SelectedItemChanged.
                if (m_bAllSelected == true)
                {
                    // On a true select-all, every table row is visited by list index. Rows at qty
                    // 0 get a default, and every row, whatever its qty, is offered to
                    // m_SelectedItems. This path sets qty only and does not rewrite the unit
                    // columns.
                    if (m_bAllSelected_Real == true)
                    {


                        if (!dt.Columns.Contains("qty"))
                            return;

                        for (int i = 0; i < iCount; i++)
                        {
                            // The row view is looked up through the grid's row handle for list
                            // index i, while dr_dr is taken straight from dt.Rows[i]. The view is
                            // what gets stored in m_SelectedItems.
                            var dr_rv = dataGrid1.GetRow(dataGrid1.GetRowHandleByListIndex(i)) as DataRowView;
                            var dr_dr = dt.Rows[i];

                            // Only rows still at qty 0 get a default, and double.Parse throws on
                            // text that is not a number. A row whose piece barcode matches txtFind
                            // gets 1, and a row whose box barcode matches gets one box. When
                            // txtFind is empty it matches any empty barcode cell, which is why
                            // each match branch falls back to the configured default when the text
                            // is empty.
                            if (double.Parse(dr_dr["qty"].ToString()) == 0)
                            {
                                //재고조회 연동돤 부분
                                if (dr_dr["pce_bcode1"].ToString() == txtFind.Text || dr_dr["pce_bcode2"].ToString() == txtFind.Text || dr_dr["pce_bcode3"].ToString() == txtFind.Text)
                                {
                                    // 상품검색 창이 필요할 경우, 주바코드 검색인 경우 수량 1개로 자동지정

                                    if (!string.IsNullOrEmpty(txtFind.Text))
                                        dr_dr["qty"] = 1;
                                    else
                                    {
                                        // This default rule repeats through the method. When
                                        // packqty is nonzero, "기본수량낱개에적용" reads exactly "False"
                                        // and box use is on, the default is one box, so packqty 12
                                        // gives qty 12; in every other case it is 1.
                                        // IsQtyDefaultZero stops either default and leaves qty at
                                        // 0. The config key defaults to "True", so the one-box
                                        // default needs an explicit "False".
                                        if (double.Parse(dr_dr["packqty"].ToString()) != 0 && GVar.ConfigPC.GetValue("기본수량낱개에적용", "True") == "False")
                                        {
                                            if (GVar.IsBoxUse)
                                            {
                                                if (!m_parms.IsQtyDefaultZero)
                                                    dr_dr["qty"] = 1 * double.Parse(dr_dr["packqty"].ToString());
                                            }
                                            else
                                            {
                                                if (!m_parms.IsQtyDefaultZero)
                                                    dr_dr["qty"] = 1;
                                            }

                                        }
                                        else
                                        {
                                            if (!m_parms.IsQtyDefaultZero)
                                                dr_dr["qty"] = 1;
                                        }
                                    }

                                }
                                else if (dr_dr["box_bcode1"].ToString() == txtFind.Text || dr_dr["box_bcode2"].ToString() == txtFind.Text || dr_dr["box_bcode3"].ToString() == txtFind.Text)
                                {
                                    // 상품검색 창이 필요할 경우, 주바코드 검색인 경우 수량 1개로 자동지정

                                    if (!string.IsNullOrEmpty(txtFind.Text))
                                    {
                                        // A box barcode match with packqty 12 gives qty 12, and
                                        // with packqty 0 it gives 1. IsQtyDefaultZero is not
                                        // checked here or on the piece barcode match.
                                        if (double.Parse(dr_dr["packqty"].ToString()) != 0)
                                        {
                                            dr_dr["qty"] = 1 * double.Parse(dr_dr["packqty"].ToString());
                                        }
                                        else
                                        {
                                            dr_dr["qty"] = 1;
                                        }
                                    }
                                    else
                                    {
                                        if (double.Parse(dr_dr["packqty"].ToString()) != 0 && GVar.ConfigPC.GetValue("기본수량낱개에적용", "True") == "False")
                                        {
                                            if (GVar.IsBoxUse)
                                            {
                                                if (!m_parms.IsQtyDefaultZero)
                                                    dr_dr["qty"] = 1 * double.Parse(dr_dr["packqty"].ToString());
                                            }
                                            else
                                            {
                                                if (!m_parms.IsQtyDefaultZero)
                                                    dr_dr["qty"] = 1;
                                            }

                                        }
                                        else
                                        {
                                            if (!m_parms.IsQtyDefaultZero)
                                                dr_dr["qty"] = 1;
                                        }
                                    }
                                }
                                else
                                {

                                    {

                                        // A row that matches no barcode gets the configured
                                        // default only.
                                        if (double.Parse(dr_dr["packqty"].ToString()) != 0 && GVar.ConfigPC.GetValue("기본수량낱개에적용", "True") == "False")
                                        {

                                            if (GVar.IsBoxUse)
                                            {
                                                if (!m_parms.IsQtyDefaultZero)
                                                    dr_dr["qty"] = 1 * double.Parse(dr_dr["packqty"].ToString());
                                            }
                                            else
                                            {
                                                if (!m_parms.IsQtyDefaultZero)
                                                    dr_dr["qty"] = 1;
                                            }
                                        }
                                        else
                                        {
                                            if (!m_parms.IsQtyDefaultZero)
                                                dr_dr["qty"] = 1;
                                        }
                                    }
                                }

                            }
                            // Each code is added once. A duplicate keeps the view stored first,
                            // and the label is refreshed after each addition.
                            if (m_parms.IsRememberProd && m_SelectedItems != null)
                            {
                                int code = GMod.ConvertToInt(dr_dr["code"].ToString());
                                if (!m_SelectedItems.ContainsKey(code) && dr_rv != null)
                                {
                                    m_SelectedItems.Add(code, dr_rv);
                                    lblSelectedCount.Content = string.Format(Properties.Resources.Str05870,
                                            m_SelectedItems.Count.ToString()) ;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Fuction 버튼에서는 동작하지 말기..
                        if (!m_parms.IsAllowMultiSelect)
                        {
                            // A partial whole-grid selection does nothing when multi-select is not
                            // allowed.
                            return;
                        }
                        if ((chkShowRectangle.IsChecked == true) && m_parms.IsRememberProd && m_SelectedItems != null)
                        {
                            // With chkShowRectangle checked, a selection of exactly one row counts
                            // as the start of a new multi-selection, so earlier remembered picks
                            // are cleared first.
                            if (dataGrid1.SelectedItems.Count == 1)//한건을 시작으로 다건 선택 모드 시작 , 이전에 선택한 자료 제거
                            {
                                m_SelectedItems.Clear();
                                lblSelectedCount.Content = string.Format(Properties.Resources.Str05870,
                                        m_SelectedItems.Count.ToString()) ;
                            }
                        }
                        // Brings m_SelectedItems in line with the grid selection. A remembered
                        // code that is no longer selected has qty, box, bowl and piece set to 0
                        // (each only if its column exists) and is removed. Only rows in the
                        // current table are checked, so remembered codes from rows not loaded now
                        // are kept.
                        if (m_parms.IsRememberProd && m_SelectedItems != null)
                        {
                            //변경분에 의한 관리된 표시목록 재구성
                            HashSet<int> aryDataGrid_Now = new HashSet<int>();
                            // The set of codes selected right now is built first so that each
                            // table row can be tested against it by lookup.
                            foreach (DataRowView drv in dataGrid1.SelectedItems)
                            {
                                aryDataGrid_Now.Add(GMod.ConvertToInt(drv.Row["code"].ToString()));
                            }
                            List<int> aryDelete = new List<int>();
                            foreach(var row in dt.Rows)
                            {
                                int code = GMod.ConvertToInt(((DataRow)row)["code"].ToString());
                                if(aryDataGrid_Now.Contains(code)==false && m_SelectedItems.ContainsKey(code))
                                {
                                    if(dt.Columns.Contains("qty"))
                                        ((DataRow)row)["qty"] = 0;
                                    if (dt.Columns.Contains("box"))
                                        ((DataRow)row)["box"] = 0;
                                    if (dt.Columns.Contains("bowl"))
                                        ((DataRow)row)["bowl"] = 0;
                                    if (dt.Columns.Contains("piece"))
                                        ((DataRow)row)["piece"] = 0;
                                    aryDelete.Add(code);
                                }
                            }
                            // Removals are applied after the scan, and the label is refreshed
                            // once, only when something was removed.
                            foreach(int code in aryDelete)
                            {
                                m_SelectedItems.Remove(code);
                            }
                            if (aryDelete.Count > 0)
                            {
                                lblSelectedCount.Content = string.Format(Properties.Resources.Str05870,
                                        m_SelectedItems.Count.ToString());
                            }

                        }

                        // Then every selected row still at qty 0 gets the default. Unlike the
                        // select-all path, its unit columns are split again from that default.
                        if (!dt.Columns.Contains("qty"))
                            return;
                        //다건 처리
                        foreach (DataRowView dr_rv  in dataGrid1.SelectedItems)
                        {
                            var dr_dr = dr_rv.Row;
                            if (double.Parse(dr_dr["qty"].ToString()) == 0)
                            {
                                //수량이 0인 품목만 디폴트 1 지정

                                if (double.Parse(dr_dr["packqty"].ToString()) != 0 && GVar.ConfigPC.GetValue("기본수량낱개에적용", "True") == "False")
                                {
                                    if (GVar.IsBoxUse)
                                    {
                                        if (!m_parms.IsQtyDefaultZero)
                                            dr_dr["qty"] = 1 * double.Parse(dr_dr["packqty"].ToString());
                                    }
                                    else
                                    {
                                        if (!m_parms.IsQtyDefaultZero)
                                            dr_dr["qty"] = 1;
                                    }
                                }
                                else
                                {
                                    if (!m_parms.IsQtyDefaultZero)
                                        dr_dr["qty"] = 1;
                                }

                                //값 재지정
                                int bowlpackqty = GMod.ConvertToInt(dr_dr["bowlpackqty"].ToString());
                                // The pack sizes are read after qty is set. With IsQtyDefaultZero
                                // on, qty stays 0 and the split runs on 0.
                                int packqty = GMod.ConvertToInt(dr_dr["packqty"].ToString());

                                double bowl = 0, box = 0, piece = 0;
                                
                                //대기기능이용유무
                                if (GVar.IsBowlUse)
                                {

                                    // The unit columns are split from the default qty just written.
                                    GMod.CalculateQtyToBox(GMod.ConvertToDouble(dr_dr["qty"].ToString()), packqty, bowlpackqty, out box, out bowl, out piece);
                                    dr_dr["bowl"] = bowl;
                                    dr_dr["box"] = box;
                                    dr_dr["piece"] = piece;
                                }
                                else
                                {
                                    GMod.CalculateQtyToBox(GMod.ConvertToDouble(dr_dr["qty"].ToString()), packqty, out box, out piece);

                                    dr_dr["box"] = box;
                                    dr_dr["piece"] = piece;
                                }

                            }
                            //관리된 표시목록에 신규 여부 체크 추가
                            if (m_parms.IsRememberProd && m_SelectedItems != null)
                            {
                                // Each selected row is added to m_SelectedItems once by code, and
                                // the label is refreshed on every addition.
                                int code = GMod.ConvertToInt(dr_dr["code"].ToString());
                                if (!m_SelectedItems.ContainsKey(code) && dr_rv != null)
                                {
                                    m_SelectedItems.Add(code, dr_rv);
                                    lblSelectedCount.Content = string.Format(Properties.Resources.Str05870,
                                            m_SelectedItems.Count.ToString() );
                                }
                            }
                        }
                    }
                }
                else if (m_bAllSelected == false)
                {
                    // Whole-grid clear: every row's qty is set to 0 while the unit columns stay as
                    // they are, and each remembered code found in the table is removed.
                    for (int i = 0; i < iCount; i++)
                    {
                        var dr_dr = dt.Rows[i];
                        if (dt.Columns.Contains("qty"))
                            dr_dr["qty"] = 0;

                        if (m_parms.IsRememberProd && m_SelectedItems != null && m_SelectedItems.ContainsKey(GMod.ConvertToInt(dr_dr["code"].ToString())))
                        {
                            m_SelectedItems.Remove(GMod.ConvertToInt(dr_dr["code"].ToString()));
                            lblSelectedCount.Content = string.Format(Properties.Resources.Str05870,
                                    m_SelectedItems.Count.ToString());
                        }
                    }
                }
            }
            else
            {
                // Single-row change: a row added to or removed from the selection.
                var dt = (DataTable)dataGrid1.ItemsSource;
                if (dt == null) return;

                if (!dt.Columns.Contains("qty"))
                    return;
                if (e.Action == CollectionChangeAction.Add)
                {
                    var dr_rv = dataGrid1.GetRow(e.ControllerRow) as DataRowView;
                    // A default is assigned only when the qty text is exactly "0". Any other text,
                    // such as an empty cell, is left alone.
                    if (dr_rv.Row["qty"].ToString() == "0")
                    {

                        if (double.Parse(dr_rv.Row["packqty"].ToString()) != 0 && GVar.ConfigPC.GetValue("기본수량낱개에적용", "True") == "False")
                        {
                            if (GVar.IsBoxUse)
                            {
                                if (!m_parms.IsQtyDefaultZero)
                                {
                                    // One-box default. With bowl use on, only the box column is
                                    // written, from GMod.DivisionOrMod(qty, packqty), and piece
                                    // and bowl stay as they were. Without bowl use, the qty is
                                    // split into box and piece.
                                    dr_rv.Row["qty"] = 1 * double.Parse(dr_rv.Row["packqty"].ToString());

                                    if (GVar.IsBowlUse)
                                    {
                                        double qty = GMod.ConvertToDouble(dr_rv.Row["qty"].ToString());
                                        int packqty = GMod.ConvertToInt(dr_rv.Row["packqty"].ToString());
                                        double box = GMod.DivisionOrMod(qty, packqty);
                                        dr_rv.Row["box"] = box;
                                    }
                                    else
                                    {
                                        double box = 0, piece = 0;
                                        GMod.CalculateQtyToBox(GMod.ConvertToDouble(dr_rv.Row["qty"].ToString()), GMod.ConvertToInt(dr_rv.Row["packqty"].ToString()), out box, out piece);
                                        dr_rv.Row["box"] = box;
                                        dr_rv.Row["piece"] = piece;
                                    }
                                        
                                }   
                            }
                            else
                            {
                                if (!m_parms.IsQtyDefaultZero)
                                {
                                    // The single-piece default writes qty 1 and piece 1 directly,
                                    // without calling the split.
                                    dr_rv.Row["qty"] = 1;
                                    dr_rv.Row["piece"] = 1;
                                }
                            }
                        }
                        else
                        {
                            if (!m_parms.IsQtyDefaultZero)
                            {
                                dr_rv.Row["qty"] = 1;
                                dr_rv.Row["piece"] = 1;
                            }
                        }
                    }

                    // The added row is stored by code once, on the same terms as the whole-grid
                    // paths.
                    if (m_parms.IsRememberProd && m_SelectedItems != null)
                    {
                        int code = GMod.ConvertToInt(dr_rv.Row["code"].ToString());
                        if (!m_SelectedItems.ContainsKey(code) && dr != null)
                        {
                            m_SelectedItems.Add(code, dr_rv);
                            lblSelectedCount.Content = string.Format(Properties.Resources.Str05870,
                                    m_SelectedItems.Count.ToString()) ;
                        }
                    }
                }
                else if (e.Action == CollectionChangeAction.Remove)
                {
                    // While m_bUnSelectRow is set, a removed row keeps its quantities and its
                    // place in m_SelectedItems.
                    if (m_bUnSelectRow)
                        return;
                    var dr_rv = dataGrid1.GetRow(e.ControllerRow) as DataRowView;
                    // The removed row's qty and all unit columns are set to 0 before its code is
                    // dropped from m_SelectedItems.
                    dr_rv.Row["qty"] = 0;
                    dr_rv.Row["box"] = 0;
                    dr_rv.Row["bowl"] = 0;
                    dr_rv.Row["piece"] = 0;
                    if (m_parms.IsRememberProd && m_SelectedItems != null)
                    {
                        int code = GMod.ConvertToInt(dr_rv.Row["code"].ToString());
                        if(m_SelectedItems.ContainsKey(code) && dr_rv != null)
                        {
                            m_SelectedItems.Remove(code);
                            lblSelectedCount.Content = string.Format(Properties.Resources.Str05870,
                                    m_SelectedItems.Count.ToString()) ;
                        }
                    }

                }
            }

            // mTitle keeps the window's first title, so each update is built from it instead of
            // adding another suffix. When remembering is on, the count comes from m_SelectedItems,
            // which can include picks from earlier queries; otherwise it is the grid's selected
            // count.
            if (mTitle == null)
                mTitle = Title;
            if (m_parms.IsRememberProd && m_SelectedItems != null)
            {
                Title = mTitle + " | " + string.Format(Properties.Resources.Str05870,
                        m_SelectedItems.Count.ToString());
            }
            else
            {
                Title = mTitle + " | " + string.Format(Properties.Resources.Str05870,
                        dataGrid1.SelectedItems.Count.ToString());
            }

        }

        /// <summary>
        /// Sets the selection flags read by dataGrid1_SelectionChanged. With a 20-row
        /// m_helper.m_dtTable, 0 selected sets both flags false, 5 selected sets m_bAllSelected
        /// true and m_bAllSelected_Real false, and 20 selected sets both true.
        /// </summary>
        private void dataGrid1_SelectedItemChanged(object sender, SelectedItemChangedEventArgs e)
        {

            int rowCount = int.Parse(e.Source.SelectedItems.Count.ToString());

            if (rowCount == 0)
            {
                m_bAllSelected = false;
                m_bAllSelected_Real = false;
            }
            else
            {
                m_bAllSelected = true;

                if (rowCount == m_helper.m_dtTable.Rows.Count)
                {
                    m_bAllSelected_Real= true;
                }
                else
                {
                    m_bAllSelected_Real= false;
                }
            }

            // When multi-select is allowed, the sort flags are cleared so the next selection
            // change is not taken as caused by sorting.
            if (m_parms.IsAllowMultiSelect)
            {
                iVisibleIndex = 0;
                bSortChanged = false;
            }

        }
        /// <summary>
        /// Set-only cannot be on together with set-except or with box-only. A checkbox switched off
        /// that way has its state saved to m_cfgForm, then this checkbox's own state is saved, and
        /// the query reruns through a raised btnQuery Click.
        /// </summary>
        private void chkSetOnly_Click(object sender, RoutedEventArgs e)
        {
            if ((chkSetOnly.IsChecked == true) && (chkSetExcept.IsChecked == true))
            {
                chkSetExcept.IsChecked = false;
                m_cfgForm.SetValue("chkSetExcept", chkSetExcept.IsChecked.ToString());
            }
            if ((chkSetOnly.IsChecked == true) && (chkBoxOnly.IsChecked == true))
            {
                chkBoxOnly.IsChecked = false;
                m_cfgForm.SetValue("chkBoxOnly", chkBoxOnly.IsChecked.ToString());
            }
            m_cfgForm.SetValue("chkSetOnly", chkSetOnly.IsChecked.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// Set-except switches off set-only and saves it, then saves its own state and requeries.
        /// </summary>
        private void chkSetExcept_Click(object sender, RoutedEventArgs e)
        {
            if ((chkSetExcept.IsChecked == true) && (chkSetOnly.IsChecked == true))
            {
                chkSetOnly.IsChecked = false;
                m_cfgForm.SetValue("chkSetOnly", chkSetOnly.IsChecked.ToString());
            }
            m_cfgForm.SetValue("chkSetExcept", chkSetExcept.IsChecked.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// Box-only cannot be on together with box-except or set-only. Each one switched off is
        /// saved before box-only's own state, then the query reruns.
        /// </summary>
        private void chkBoxOnly_Click(object sender, RoutedEventArgs e)
        {
            if ((chkBoxOnly.IsChecked == true) && (chkBoxExcept.IsChecked == true))
            {
                chkBoxExcept.IsChecked = false;
                m_cfgForm.SetValue("chkBoxExcept", chkBoxExcept.IsChecked.ToString());
            }
            if ((chkBoxOnly.IsChecked == true) && (chkSetOnly.IsChecked == true))
            {
                chkSetOnly.IsChecked = false;
                m_cfgForm.SetValue("chkSetOnly", chkSetOnly.IsChecked.ToString());
            }
            m_cfgForm.SetValue("chkBoxOnly", chkBoxOnly.IsChecked.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// Box-except switches off box-only and saves it, then saves its own state and requeries.
        /// </summary>
        private void chkBoxExcept_Click(object sender, RoutedEventArgs e)
        {
            if ((chkBoxExcept.IsChecked == true) && (chkBoxOnly.IsChecked == true))
            {
                chkBoxOnly.IsChecked = false;
                m_cfgForm.SetValue("chkBoxOnly", chkBoxOnly.IsChecked.ToString());
            }
            m_cfgForm.SetValue("chkBoxExcept", chkBoxExcept.IsChecked.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }
        /// <summary>
        /// Trade-only has no exclusive partner; it saves its state and requeries.
        /// </summary>
        private void chkTradeOnly_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkTradeOnly", chkTradeOnly.IsChecked.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }
        /// <summary>
        /// The first editor shown while bShowEditorFirst is set is left alone. Each later editor
        /// has all its text selected, queued through Dispatcher.BeginInvoke so the selection runs
        /// after the current focus and layout work.
        /// </summary>
        private void dataview_ShownEditor(object sender, EditorEventArgs e)
        {
            if (bShowEditorFirst)
            {
                bShowEditorFirst = false;
                return;
            }
            //Focus를 잃었다가 다시 재디자인 되기 때문에, 어차피 에디터 선택은 전부 이벤트 로 처리
            this.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                e.Editor.SelectAll();
            }));
        }

        //정렬순서변경 여부 확인
        private void dataGrid1_EndSorting(object sender, RoutedEventArgs e)
        {
            // Sets only bSortChanged. The skip in dataGrid1_SelectionChanged also needs
            // iVisibleIndex above 0, which a cell edit or header click sets.
            bSortChanged = true;
        }

        //해더 선택 스타일에 따른 처리
        private void dataview_ColumnHeaderClick(object sender, ColumnHeaderClickEventArgs e)
        {
            // A header click records its column's index and marks a sort. Clicking the first
            // visible column (index 0) does not pass the > 0 check, so the next selection change
            // is not skipped.
            iVisibleIndex = e.Column.VisibleIndex;
            bSortChanged = true;
        }

        /// <summary>
        /// The color_display column is sorted by the numeric color_code of the same list rows, so
        /// codes 3 and 10 come out 3 before 10. Every other column keeps the grid's own sorting.
        /// </summary>
        private void dataGrid1_CustomColumnSort(object sender, CustomColumnSortEventArgs e)
        {
            if (e.Column == null)
                return;

            if (e.Column.FieldName == "color_display")
            {
                // define sorting logic here
                int s1 = Convert.ToInt32(dataGrid1.GetCellValueByListIndex(e.ListSourceRowIndex1, "color_code"));
                int s2 = Convert.ToInt32(dataGrid1.GetCellValueByListIndex(e.ListSourceRowIndex2, "color_code"));
                e.Result = s1.CompareTo(s2);
                e.Handled = true; // specify that sorting is handled 
            }
        }

        //우측설정 선택항목 처리
        private void chkSelectedOnly_Click(object sender, RoutedEventArgs e)
        {
            // For a selected-only query, the five text filters are cleared, the query runs, and
            // the text is put back. A raised routed event runs its handlers before RaiseEvent
            // returns, so the filters are empty during the query yet stay visible to the user
            // afterwards.
            if ((chkSelectedOnly.IsChecked == true))
            {
                string findTemp = txtFind.Text;
                txtFind.Text = string.Empty;
                string pnameTemp = txtPname.Text;
                txtPname.Text = string.Empty;
                string pnormTemp = txtPnorm.Text;
                txtPnorm.Text = string.Empty;
                string remarksTemp = txtRemarks.Text;
                txtRemarks.Text = string.Empty;
                string loadplaceTemp = txtLoadplace.Text;
                txtLoadplace.Text = string.Empty;


                btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));

                txtFind.Text = findTemp;
                txtPname.Text = pnameTemp;
                txtPnorm.Text = pnormTemp;
                txtRemarks.Text = remarksTemp;
                txtLoadplace.Text = loadplaceTemp;
            }
            else
                btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));

        }



        /// <summary>
        /// Opens the cell editor once, on the first focus after the table has rows, if no editor is
        /// active. bGotFocusFirst stops this from repeating.
        /// </summary>
        private void dataview_GotFocus(object sender, RoutedEventArgs e)
        {
            if (m_helper.m_dtTable != null && m_helper.m_dtTable.Rows.Count > 0 && bGotFocusFirst == false)
            {
                if (dataview.ActiveEditor == null)
                {
                    dataview.ShowEditor();
                    bGotFocusFirst = true;
                }
            }
        }

        //Event Handle - Selection Changed
        private void cmbOrderBy_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A change with no removed item, such as the first selection being set, is ignored.
            if (e.RemovedItems.Count == 0) return;

            // While "상품명병합" is "True", only order index 1 is allowed. Any other choice shows the
            // message and reverts to the saved "정렬기준" index, which defaults to 0. The handler is
            // detached during the revert so that the revert does not run this handler again.
            if (m_cfgForm.GetValue("상품명병합", "false") == "True" && cmbOrderBy.SelectedIndex != 1)
            {
                MsgBox.ShowInformation(this, Properties.Resources.Str05872,GMod.GetApplicationProductName());
                cmbOrderBy.SelectionChanged -= cmbOrderBy_SelectionChanged;
                cmbOrderBy.SelectedIndex = int.Parse(m_cfgForm.GetValue("정렬기준", "0"));
                cmbOrderBy.SelectionChanged += cmbOrderBy_SelectionChanged;
                return;
            }

            // A valid choice is saved and the query reruns.
            m_cfgForm.SetValue("정렬기준", cmbOrderBy.SelectedIndex.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            
        }



        /// <summary>
        /// Enter in the name box runs the query, and Handled stops the key from being processed
        /// further.
        /// </summary>
        private void txtPname_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                btnQuery.PerformClick();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Enter in the norm box runs the query the same way.
        /// </summary>
        private void txtPnorm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                btnQuery.PerformClick();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Enter in the remarks box runs the query the same way.
        /// </summary>
        private void txtRemarks_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                btnQuery.PerformClick();
                e.Handled = true;
            }
        }

        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            // The merge setting is captured before the dialog so a change can be detected
            // afterwards. bool.Parse accepts only "True" or "False" text, in any case.
            bool prevNamecollect = bool.Parse(m_cfgForm.GetValue("상품명병합", "false"));
            var dialog = new ProductFindOptionWindow(m_cfgForm, m_cfgForm_Parent) { Owner = this };
            if (dialog.ShowDialog() == true)
            {
                // Runs only when the dialog returns true. searchLimitBox is set again from the
                // saved settings first.
                searchLimitBox.Setting(m_cfgForm);

                //상품명 병합 변경시 정렬 방식 수정
                if (prevNamecollect != bool.Parse(m_cfgForm.GetValue("상품명병합", "false")))
                {
                    // With merging on, the order is forced to index 1. That assignment goes
                    // through cmbOrderBy_SelectionChanged, which saves the index and raises a
                    // query itself, before this explicit query runs.
                    if (m_cfgForm.GetValue("상품명병합", "false") == "True")
                    {
                        if (cmbOrderBy.SelectedIndex != 1)
                            cmbOrderBy.SelectedIndex = 1;
                    }

                    btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                }
                else
                {
                    // When the merge setting is unchanged, no explicit query runs here, but
                    // forcing index 1 can still trigger one through the combo handler.
                    if (m_cfgForm.GetValue("상품명병합", "false") == "True")
                    {
                        if (cmbOrderBy.SelectedIndex != 1)
                            cmbOrderBy.SelectedIndex = 1;
                    }
                }
                

                // chkViewZero follows "재고0제외" from the parent config, with this form's value as
                // the fallback. It is unchecked only when the value is exactly "False".
                if (m_cfgForm_Parent != null)
                {
                    if (m_cfgForm_Parent.GetValue("재고0제외", m_cfgForm.GetValue("재고0제외", false.ToString())) == false.ToString())
                    {
                        chkViewZero.IsChecked = false;
                    }
                    else
                    {
                        chkViewZero.IsChecked = true;
                    }
                }
                else
                {
                    // Without a parent config, this form's own "재고0제외" value decides chkViewZero,
                    // and it defaults to "False".
                    if (m_cfgForm.GetValue("재고0제외", false.ToString()) == false.ToString())
                    {
                        chkViewZero.IsChecked = false;
                    }
                    else
                    {
                        chkViewZero.IsChecked = true;
                    }
                }
                // m_iSelectSort is reloaded from "상품등록순서", which defaults to 0, and int.Parse
                // throws on non-numeric text.
                m_iSelectSort = int.Parse(m_cfgForm.GetValue("상품등록순서", "0"));
            }
        }
    }
}
