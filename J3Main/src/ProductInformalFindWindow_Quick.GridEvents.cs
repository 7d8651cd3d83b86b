/*
 * Handles the grid and filter-checkbox events of the quick product find window. Each filter
 * checkbox saves its state through m_cfgForm and then re-runs the search by raising btnQuery's
 * Click event. The set-only/set-except and box-only/box-except pairs are kept mutually exclusive.
 * Editing qty or the bowl/box/piece cells recalculates the other side with GMod.CalculateQtyToBox,
 * and selecting or deselecting rows fills in or zeroes their quantities. When
 * m_parms.IsRememberProd is set, m_SelectedItems holds picked rows keyed by product code, and its
 * count is shown in lblSelectedCount and the window title. dataGrid1_SelectedItemChanged maintains
 * m_bAllSelected and m_bAllSelected_Real, which dataGrid1_SelectionChanged reads to tell a
 * full-table selection from other whole-grid changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Data;
using System.Data.SqlClient;
using System.Drawing.Imaging;
using System.Windows.Media.Animation;
using System.Windows.Interop;

using MjLib;
using MjWpfForms;

using System.Deployment.Internal;
using MjLib.DB;
using FluentFTP;

using DevExpress.XtraReports.UI;
using DevExpress.Xpf.Printing;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using DevExpress.Xpf.Grid;
using System.Collections.Concurrent;
using System.Web.Management;

namespace J3Main
{
    /// <summary>
    /// ProductInformalFindWindow_Quick.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductInformalFindWindow_Quick : Window, BaseClasses.IFindWindow
    {
        /// <summary>
        /// Saves the checkbox state, sets which stock columns are visible, then re-runs the query.
        /// Stock columns are hidden when the box is checked or when m_parms.Scode is 0. Otherwise
        /// jqty is shown and the box, bowl and piece stock columns follow GVar.IsBoxUse and
        /// GVar.IsBowlUse.
        /// </summary>
        private void chkStockHide_Click(object sender, RoutedEventArgs e)
        {
            // The stored value is the text of IsChecked, so it reads back as "True" or "False" for
            // a checked or unchecked box.
            m_cfgForm.SetValue("chkStockHide", chkStockHide.IsChecked.ToString());

            if (chkStockHide.IsChecked == true)
            {
                dataGrid1.Columns["jqty"].Visible = false;
                dataGrid1.Columns["box_jqty"].Visible = false;
                dataGrid1.Columns["bowl_jqty"].Visible = false;
                dataGrid1.Columns["piece_jqty"].Visible = false;


                // keepqty is only toggled while the AddonChltmdans addon is on, so the column is
                // left alone in every other setup.
                if (GVar.ConfigDB.AddonChltmdans)
                {
                    dataGrid1.Columns["keepqty"].Visible = false;
                }
            }
            else if (m_parms.Scode == 0)
            {
                // With Scode 0 the stock columns stay hidden even though the box is unchecked, the
                // same result as the checked branch.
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
                //재고컬럼 보이기
                dataGrid1.Columns["jqty"].Visible = true;
                // box_jqty is only shown when box units are in use.
                dataGrid1.Columns["box_jqty"].Visible = GVar.IsBoxUse;                        //선재고 

                dataGrid1.Columns["bowl_jqty"].Visible = GVar.IsBowlUse;

                // piece_jqty follows GVar.IsBoxUse rather than a piece setting, so piece stock
                // appears only together with box stock.
                dataGrid1.Columns["piece_jqty"].Visible = GVar.IsBoxUse;

                if (GVar.ConfigDB.AddonChltmdans)
                {
                    dataGrid1.Columns["keepqty"].Visible = true;
                }

            }

            // jqty_total depends only on the checkbox, not on Scode, and only exists under
            // AddonZalletra563Yn.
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

            // Raising ClickEvent on btnQuery runs its click handler directly, so the grid reloads
            // with the new column visibility. Every filter checkbox below ends the same way.
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        /// <summary>
        /// Keeps qty and its bowl/box/piece breakdown in step after an edit. A nonzero result
        /// selects the row and zero deselects it.
        /// </summary>
        private void dataview_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // Records the edited column's visible index in iVisibleIndex.
            // dataview_ColumnHeaderClick writes the same field.
            iVisibleIndex = e.Column.VisibleIndex;

            if (e.Column.Name == "qty")
            {
                //입력한 qty값을 박스,낱개로 나눔
                var dr = ((DataRowView)e.Row).Row;

                double qty = GMod.ConvertToDouble(e.Value.ToString());
                // bowlpackqty and packqty are pack sizes (pieces per bowl and per box), not
                // counts, and are passed to CalculateQtyToBox as divisors.
                int bowlpackqty = GMod.ConvertToInt(dr["bowlpackqty"].ToString());
                int packqty = GMod.ConvertToInt(dr["packqty"].ToString());

                double nBowl = 0, nBox = 0, nPiece = 0;
                if (GVar.IsBowlUse)
                {
                    // The bowl overload takes packqty before bowlpackqty and returns box, bowl and
                    // piece in that order, which differs from the order the cells are written
                    // below.
                    GMod.CalculateQtyToBox(qty, packqty, bowlpackqty, out nBox, out nBowl, out nPiece);
                    dr["bowl"] = nBowl;
                    dr["box"] = nBox;
                    dr["piece"] = nPiece;
                }
                else
                {
                    GMod.CalculateQtyToBox(qty, packqty, out nBox, out nPiece);
                    dr["box"] = nBox;
                    dr["piece"] = nPiece;
                }

                // The selection follows the same tolerant conversion that was used for the split.
                if (qty != 0)
                {
                    // A nonzero typed quantity marks the row as picked, and clearing it to zero
                    // unpicks it.
                    dataGrid1.SelectItem(e.RowHandle);
                }
                else
                {
                    dataGrid1.UnselectItem(e.RowHandle);
                }
            }
            else if (e.Column.Name == "bowl" || e.Column.Name == "box" || e.Column.Name == "piece")
            {
                var dr = ((DataRowView)e.Row).Row;

                if (e.OldValue == e.Value) //셀 아이템값이 원래값과 같을 때
                {
                    return;
                }
                else
                {
                    // Despite their names, nBowl and nBox hold the pack sizes bowlpackqty and
                    // packqty, not bowl or box counts.
                    int nBowl = GMod.ConvertToInt(dr["bowlpackqty"].ToString());
                    int nBox = GMod.ConvertToInt(dr["packqty"].ToString());

                    // A bowl count can't be entered for a product whose bowl pack size is 0. The
                    // old value is put back, an information message is shown, and focus returns to
                    // the grid. The box check below works the same way.
                    if (e.Column.Name == "bowl" && nBowl == 0)
                    {
                        MsgBox.ShowInformation(this, Properties.Resources.Str05868, "");
                        dr[e.Column.Name] = e.OldValue;
                        dataGrid1.Focus();
                        return;
                    }

                    if (e.Column.Name == "box" && nBox == 0)
                    {
                        MsgBox.ShowInformation(this, Properties.Resources.Str05869, "");
                        dr[e.Column.Name] = e.OldValue;
                        dataGrid1.Focus();
                        return;
                    }

                    // The new value is written into the row first so that the three parts read
                    // next include the cell just edited.
                    dr[e.Column.Name] = e.Value; //수정된 셀 아이템을 바꿔줌

                    double bowl = GMod.ConvertToDouble(dr["bowl"].ToString());
                    double box = GMod.ConvertToDouble(dr["box"].ToString());
                    double piece = GMod.ConvertToDouble(dr["piece"].ToString());

                    double qty = 0;
                    if (GVar.IsBowlUse)
                    {
                        // Total in pieces from all three parts. For example, bowl 1 at bowlpackqty
                        // 5, box 2 at packqty 10 and piece 3 give qty = 5 + 20 + 3 = 28.
                        qty = bowl * nBowl + box * nBox + piece;
                        // The total is split again and written back over every part, so the cells
                        // show CalculateQtyToBox's breakdown of the total rather than the values
                        // as typed.
                        GMod.CalculateQtyToBox(qty, nBox, nBowl, out box, out bowl, out piece);
                    }
                    else
                    {
                        // Without bowls, box 2 at packqty 10 and piece 3 give qty = 20 + 3 = 23.
                        qty = box * nBox + piece;
                        GMod.CalculateQtyToBox(qty, nBox, out box, out piece);
                    }

                    // The bowl cell is only rewritten when bowls are in use; otherwise it is left
                    // as it was.
                    if (GVar.IsBowlUse)
                    {
                        dr["bowl"] = bowl;
                    }

                    dr["box"] = box;
                    dr["piece"] = piece;
                    // qty is written last, from the recalculated parts, so the two stay
                    // consistent.
                    dr["qty"] = qty;

                    if (qty != 0)
                    {
                        dataGrid1.SelectItem(e.RowHandle);
                    }
                    else
                    {
                        dataGrid1.UnselectItem(e.RowHandle);
                    }
                }
            }
        }

        //전체선택 처리
        private void dataGrid1_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
            var selectRow = dataGrid1.GetRow(e.ControllerRow) as DataRowView;

            // A negative ControllerRow means the change covers the whole grid rather than one row.
            // It is handled here only while m_bBtnSelectYn is false; otherwise it falls through to
            // the per-row branch below.
            if (e.ControllerRow < 0 && !m_bBtnSelectYn)//전체 선택이 되었을 경우
            {
                DataTable _dataTable = (DataTable)dataGrid1.ItemsSource;
                if (_dataTable == null) return;

                int _intCount = _dataTable.Rows.Count;

                // dataGrid1_SelectedItemChanged sets m_bAllSelected whenever at least one row is
                // selected. It sets m_bAllSelected_Real only when the selected count equals the
                // row count of m_helper.m_dtTable.
                if (m_bAllSelected)//전체선택(방향키 눌러서 처리되는 전체 선택의 경우를 포함)
                {
                    // For a true full selection, every table row still at qty 0 gets a default
                    // quantity, and every row is added to m_SelectedItems when remembering is on.
                    if (m_bAllSelected_Real)//실제 전체선택(ctrl + A or 마우스로 드래그 잡아서 선택하는 것)
                    {
                        //qty 값이 없으면 전체 선택 불가
                        if (!_dataTable.Columns.Contains("qty"))
                        {
                            return;
                        }

                        for (int i = 0; i < _intCount; i++)
                        {
                            // GetRow takes a row handle, while Rows[i] is in table order, so i is
                            // mapped to its row handle to keep rowView and row on one product.
                            DataRowView rowView = dataGrid1.GetRow(dataGrid1.GetRowHandleByListIndex(i)) as DataRowView;
                            DataRow row = _dataTable.Rows[i];

                            // Only rows still at 0 get a default, so a quantity the user already
                            // typed is kept. Unlike the button path, box, bowl and piece are not
                            // recalculated here.
                            if (double.Parse(row["qty"].ToString()) == 0)
                            {
                                // If the search text equals one of the row's piece barcodes, qty
                                // becomes 1 whatever IsQtyDefaultZero says. The empty-text test
                                // stops blank barcode fields from matching an empty search box.
                                if ((row["pce_bcode1"].ToString() == txtFind.Text //낱개바코드1 일치
                                || row["pce_bcode2"].ToString() == txtFind.Text //낱개바코드2 일치
                                || row["pce_bcode3"].ToString() == txtFind.Text) //낱개바코드3 일치
                                && !string.IsNullOrEmpty(txtFind.Text))
                                {
                                    row["qty"] = 1;
                                }
                                else if ((row["box_bcode1"].ToString() == txtFind.Text
                                || row["box_bcode2"].ToString() == txtFind.Text
                                || row["box_bcode3"].ToString() == txtFind.Text)
                                && !string.IsNullOrEmpty(txtFind.Text))
                                {
                                    // A box barcode match sets one box worth of pieces, e.g.
                                    // packqty 12 gives qty 12. A packqty of 0 falls back to 1.
                                    if (double.Parse(row["packqty"].ToString()) != 0)
                                        row["qty"] = 1 * (double.Parse(row["packqty"].ToString()));
                                    else
                                        row["qty"] = 1;
                                }
                                else
                                {
                                    // Without a barcode match, one box worth is used only when
                                    // packqty is nonzero, the 기본수량낱개에적용 PC setting is stored as
                                    // "False" (its default is "True"), and GVar.IsBoxUse is on.
                                    // Every other case uses 1, and IsQtyDefaultZero leaves qty at
                                    // 0.
                                    if (double.Parse(row["packqty"].ToString()) != 0 //패키지수량이 0이 아닐때
                                        && GVar.ConfigPC.GetValue("기본수량낱개에적용", "True") == "False") //기본수량 낱개에 적용이 설정되었을때
                                    {
                                        if (GVar.IsBoxUse)
                                        {
                                            if (!m_parms.IsQtyDefaultZero)
                                                row["qty"] = 1 * (double.Parse(row["packqty"].ToString()));
                                        }
                                        else
                                        {
                                            if (!m_parms.IsQtyDefaultZero)
                                                row["qty"] = 1;
                                        }
                                    }
                                    else
                                    {
                                        if (!m_parms.IsQtyDefaultZero)
                                            row["qty"] = 1;
                                    }
                                }
                            }

                            // Rows are keyed by their code column. A code already present is not
                            // added again, so the first DataRowView stored for it is kept.
                            if (m_parms.IsRememberProd && m_SelectedItems != null)
                            {
                                int nKey = GMod.ConvertToInt(row["code"].ToString());

                                //추가
                                if (m_SelectedItems.ContainsKey(nKey) == false && rowView != null)
                                {
                                    m_SelectedItems.Add(nKey, rowView);
                                    lblSelectedCount.Content = string.Format(Properties.Resources.Str05870, m_SelectedItems.Count.ToString());
                                }
                            }
                        }
                    }
                    else //전체선택 버튼 눌렀을 경우
                    {
                        // When not every row is selected, a whole-grid change is ignored unless
                        // the window allows multi-select.
                        if (!m_parms.IsAllowMultiSelect)
                            return;

                        if (chkShowRectangle.IsChecked == true)
                        {
                            // With chkShowRectangle checked and exactly one grid row selected, the
                            // remembered set is emptied before it is brought back in line with the
                            // grid below.
                            if (m_parms.IsRememberProd && m_SelectedItems != null && dataGrid1.SelectedItems.Count == 1)
                            {
                                m_SelectedItems.Clear();
                                lblSelectedCount.Content = string.Format(Properties.Resources.Str05870, m_SelectedItems.Count.ToString());
                            }
                        }

                        //m_SelectedItems에 있는 것과 picker로 하는 것과 동일화 시키기
                        if (m_parms.IsRememberProd && m_SelectedItems != null)
                        {
                            // The codes of the grid's selected rows are gathered into a set, so
                            // each table row can be checked against them quickly.
                            HashSet<int> hSelectedCodes = new HashSet<int>();
                            foreach (DataRowView row in dataGrid1.SelectedItems)
                            {
                                hSelectedCodes.Add(GMod.ConvertToInt(row.Row["code"].ToString()));
                            }

                            List<int> lstRemoveList = new List<int>();

                            // A table row that is remembered but no longer selected in the grid
                            // has its quantities zeroed and its code queued for removal. Rows
                            // outside the current table are not touched.
                            foreach (DataRow row in _dataTable.Rows)
                            {
                                int nKey = GMod.ConvertToInt(row["code"].ToString());
                                if (hSelectedCodes.Contains(nKey) == false && m_SelectedItems.ContainsKey(nKey))
                                {
                                    // Each quantity column is checked before it is written because
                                    // the table may lack box, bowl or piece.
                                    if (_dataTable.Columns.Contains("qty"))
                                        row["qty"] = 0;

                                    if (_dataTable.Columns.Contains("box"))
                                        row["box"] = 0;

                                    if (_dataTable.Columns.Contains("bowl"))
                                        row["bowl"] = 0;

                                    if (_dataTable.Columns.Contains("piece"))
                                        row["piece"] = 0;

                                    lstRemoveList.Add(nKey);
                                }
                            }

                            // Keys are removed after the scan, from the separate lstRemoveList.
                            foreach (int key in lstRemoveList)
                            {
                                m_SelectedItems.Remove(key);
                            }

                            // The label is refreshed only when at least one entry was removed.
                            if (lstRemoveList.Count > 0)
                            {
                                lblSelectedCount.Content = string.Format(Properties.Resources.Str05870, m_SelectedItems.Count.ToString());
                            }
                        }


                        if (!_dataTable.Columns.Contains("qty"))
                        {
                            return;
                        }

                        // Each selected row still at qty 0 gets the same default rule as the
                        // full-select path, minus the barcode cases. Its bowl/box/piece breakdown
                        // is then recalculated from that qty.
                        foreach (DataRowView rowView in dataGrid1.SelectedItems)
                        {
                            DataRow row = rowView.Row;

                            {
                                if (double.Parse(row["qty"].ToString()) == 0)
                                {
                                    if (double.Parse(row["packqty"].ToString()) != 0 //패키지수량이 0이 아닐때
                                    && GVar.ConfigPC.GetValue("기본수량낱개에적용", "True") == "False") //기본수량 낱개에 적용이 설정되었을때
                                    {
                                        if (GVar.IsBoxUse)
                                        {
                                            if (!m_parms.IsQtyDefaultZero)
                                                row["qty"] = 1 * (double.Parse(row["packqty"].ToString()));
                                        }
                                        else
                                        {
                                            if (!m_parms.IsQtyDefaultZero)
                                                row["qty"] = 1;
                                        }
                                    }
                                    else
                                    {
                                        if (!m_parms.IsQtyDefaultZero)
                                            row["qty"] = 1;
                                    }


                                    // Pack sizes again: pieces per bowl and pieces per box.
                                    int nBowl = GMod.ConvertToInt(row["bowlpackqty"].ToString());
                                    int nBox = GMod.ConvertToInt(row["packqty"].ToString());


                                    double nCakeUpBowl = 0, nCakeUpBox = 0, nCakeUpPiece = 0;
                                    if (GVar.IsBowlUse)
                                    {
                                        // This split is done from the qty written just above.
                                        GMod.CalculateQtyToBox(GMod.ConvertToDouble(row["qty"].ToString()), nBox, nBowl, out nCakeUpBox, out nCakeUpBowl, out nCakeUpPiece);
                                        row["bowl"] = nCakeUpBowl;
                                        row["box"] = nCakeUpBox;
                                        row["piece"] = nCakeUpPiece;
                                    }
                                    else
                                    {
                                        GMod.CalculateQtyToBox(GMod.ConvertToDouble(row["qty"].ToString()), nBox, out nCakeUpBox, out nCakeUpPiece);
                                        row["box"] = nCakeUpBox;
                                        row["piece"] = nCakeUpPiece;
                                    }
                                }

                                // Newly selected rows are remembered by code; codes already
                                // present keep their stored DataRowView.
                                if (m_parms.IsRememberProd && m_SelectedItems != null)
                                {
                                    int nKey = GMod.ConvertToInt(row["code"].ToString());

                                    //추가
                                    if (m_SelectedItems.ContainsKey(nKey) == false && rowView != null)
                                    {
                                        m_SelectedItems.Add(nKey, rowView);
                                        lblSelectedCount.Content = string.Format(Properties.Resources.Str05870, m_SelectedItems.Count.ToString());
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Reached when nothing is selected. Every table row's qty is set to 0 and
                    // every row's code is dropped from m_SelectedItems; the box, bowl and piece
                    // cells are not reset here.
                    if (!m_bAllSelected)
                    {

                        // Without a qty column there is nothing to clear, so the whole-grid
                        // deselect stops here.
                        if (!_dataTable.Columns.Contains("qty"))
                        {
                            return;
                        }

                        for (int i = 0; i < _intCount; i++)
                        {
                            DataRow row = _dataTable.Rows[i];

                            row["qty"] = 0;

                            if (m_parms.IsRememberProd && m_SelectedItems != null)
                            {
                                if (m_SelectedItems.ContainsKey(GMod.ConvertToInt(row["code"].ToString())))
                                {
                                    m_SelectedItems.Remove(GMod.ConvertToInt(row["code"].ToString()));
                                    lblSelectedCount.Content = string.Format(Properties.Resources.Str05870, m_SelectedItems.Count.ToString());
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                DataTable _dataTable = (DataTable)dataGrid1.ItemsSource;
                // A grid with no DataTable bound has nothing to update, so the per-row change ends
                // here.
                if (_dataTable == null) return;

                //qty 값이 없으면 전체 선택 불가
                if (!_dataTable.Columns.Contains("qty"))
                {
                    return;
                }

                // Add means a single row was selected, located through e.ControllerRow.
                if (e.Action == CollectionChangeAction.Add)
                {
                    var rowVeiw = dataGrid1.GetRow(e.ControllerRow) as DataRowView;

                    // qty is compared here as the text "0", while the other paths parse it as a
                    // number.
                    if (rowVeiw.Row["qty"].ToString() == "0")//수량이 0일때 1로 넣어줌
                    {
                        if (double.Parse(rowVeiw.Row["packqty"].ToString()) != 0 //패키지수량이 0이 아닐때
                           && GVar.ConfigPC.GetValue("기본수량낱개에적용", "True") == "False") //기본수량 낱개에 적용이 설정되었을때
                        {
                            // With box units on and IsQtyDefaultZero off, qty becomes one box
                            // worth, e.g. packqty 24 gives qty 24.
                            if (GVar.IsBoxUse && !m_parms.IsQtyDefaultZero) //주문수량에 박스 설정 기능이 켜져있을 때
                            {
                                rowVeiw.Row["qty"] = 1 * double.Parse(rowVeiw.Row["packqty"].ToString());

                                if (GVar.IsBowlUse)
                                {
                                    double qty = GMod.ConvertToDouble(rowVeiw.Row["qty"].ToString());
                                    int nBox = GMod.ConvertToInt(rowVeiw.Row["packqty"].ToString());
                                    // In bowl mode only the box cell is set, from
                                    // GMod.DivisionOrMod(qty, packqty, 0, 0). The bowl and piece
                                    // cells keep their current values.
                                    double nCakeUpBox = GMod.DivisionOrMod(qty, nBox, 0, 0);
                                    rowVeiw.Row["box"] = nCakeUpBox;
                                }
                                else
                                {
                                    double nCakeUpBox = 0, nCakeUpPiece = 0;
                                    // Without bowls, the full box/piece breakdown of the new qty
                                    // is written.
                                    GMod.CalculateQtyToBox(GMod.ConvertToDouble(rowVeiw.Row["qty"].ToString()), GMod.ConvertToInt(rowVeiw.Row["packqty"].ToString()), out nCakeUpBox, out nCakeUpPiece);
                                    rowVeiw.Row["box"] = nCakeUpBox;
                                    rowVeiw.Row["piece"] = nCakeUpPiece;
                                }
                            }
                            else if (!m_parms.IsQtyDefaultZero)
                            {
                                // When the box-unit condition fails, the default is a single
                                // piece, so both qty and piece become 1.
                                rowVeiw.Row["qty"] = 1;
                                rowVeiw.Row["piece"] = 1;
                            }
                        }
                        else
                        {
                            // With the 기본수량낱개에적용 setting not "False" or a zero packqty, the
                            // default is one piece unless IsQtyDefaultZero keeps it at 0.
                            if (!m_parms.IsQtyDefaultZero)
                            {
                                rowVeiw.Row["qty"] = 1;
                                rowVeiw.Row["piece"] = 1;
                            }
                        }
                    }

                    // The picked row is remembered by its code and the label updated when it is
                    // new.
                    if (m_parms.IsRememberProd && m_SelectedItems != null)
                    {
                        int nKey = GMod.ConvertToInt(rowVeiw.Row["code"].ToString());

                        //추가
                        if (m_SelectedItems.ContainsKey(nKey) == false && rowVeiw != null)
                        {
                            m_SelectedItems.Add(nKey, rowVeiw);
                            lblSelectedCount.Content = string.Format(Properties.Resources.Str05870, m_SelectedItems.Count.ToString());
                        }
                    }
                }
                else if (e.Action == CollectionChangeAction.Remove)
                {
                    // While m_bUnSelectRow is set the window is clearing rows itself, so those
                    // removals keep their quantities and their remembered entry.
                    if (m_bUnSelectRow) return; //내부에서 강제해제할때는 무시

                    var rowVeiw = dataGrid1.GetRow(e.ControllerRow) as DataRowView;
                    // A user deselect zeroes all four quantity cells and then forgets the row's
                    // code.
                    rowVeiw.Row["qty"] = 0;
                    rowVeiw.Row["box"] = 0;
                    rowVeiw.Row["bowl"] = 0;
                    rowVeiw.Row["piece"] = 0;

                    if (m_parms.IsRememberProd && m_SelectedItems != null)
                    {
                        int nKey = GMod.ConvertToInt(rowVeiw.Row["code"].ToString());

                        if (m_SelectedItems.ContainsKey(nKey) && rowVeiw != null)
                        {
                            m_SelectedItems.Remove(nKey);
                            lblSelectedCount.Content = string.Format(Properties.Resources.Str05870, m_SelectedItems.Count.ToString());
                        }
                    }
                }
            }

            // The first call stores the base title in mTitle, so the count suffix is replaced on
            // later calls instead of piling up.
            if (mTitle == null)
                mTitle = this.Title;


            // With remembering on, the title shows the size of m_SelectedItems; otherwise it shows
            // the grid's current selection count.
            if (m_parms.IsRememberProd && m_SelectedItems != null)
            {
                this.Title = mTitle + " | " + string.Format(Properties.Resources.Str05870, m_SelectedItems.Count.ToString());
            }
            else
            {
                this.Title = mTitle + " | " + string.Format(Properties.Resources.Str05870, dataGrid1.SelectedItems.Count.ToString());
            }
        }

        private void dataGrid1_SelectedItemChanged(object sender, SelectedItemChangedEventArgs e)
        {
            // Sets the two selection flags that dataGrid1_SelectionChanged reads to tell a
            // full-table select from other whole-grid changes.
            int cnt = int.Parse(e.Source.SelectedItems.Count.ToString());

            if (cnt == 0)
            {
                m_bAllSelected = false;
                m_bAllSelected_Real = false;
            }
            else
            {
                m_bAllSelected = true;
                // For example, 40 selected rows in a 40-row m_helper.m_dtTable set
                // m_bAllSelected_Real, while 39 leave only m_bAllSelected set.
                if (cnt == m_helper.m_dtTable.Rows.Count)
                    m_bAllSelected_Real = true;
                else
                    m_bAllSelected_Real = false;
            }
        }

        private void chkSetOnly_Click(object sender, RoutedEventArgs e)
        {
            // Checking set-only unchecks set-except and box-only, so the search never asks for
            // both.
            if (chkSetOnly.IsChecked == true)
            {
                if (chkSetExcept.IsChecked == true)
                {
                    chkSetExcept.IsChecked = false;
                    // Setting IsChecked from code does not raise Click, so the state of the box
                    // unchecked here is saved explicitly. The other checkbox handlers do the same.
                    m_cfgForm.SetValue("chkSetExcept", chkSetExcept.IsChecked.ToString());
                }
                if (chkBoxOnly.IsChecked == true)
                {
                    chkBoxOnly.IsChecked = false;
                    m_cfgForm.SetValue("chkBoxOnly", chkBoxOnly.IsChecked.ToString());
                }
            }

            m_cfgForm.SetValue("chkSetOnly", chkSetOnly.IsChecked.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        private void chkSetExcept_Click(object sender, RoutedEventArgs e)
        {
            // Set-except and set-only exclude each other; set-except does not touch the box
            // checkboxes.
            if (chkSetExcept.IsChecked == true)
            {
                if (chkSetOnly.IsChecked == true)
                {
                    chkSetOnly.IsChecked = false;
                    m_cfgForm.SetValue("chkSetOnly", chkSetOnly.IsChecked.ToString());
                }
            }

            m_cfgForm.SetValue("chkSetExcept", chkSetExcept.IsChecked.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        private void chkBoxOnly_Click(object sender, RoutedEventArgs e)
        {
            // Checking box-only unchecks box-except and set-only, matching what chkSetOnly_Click
            // does in the other direction.
            if (chkBoxOnly.IsChecked == true)
            {
                if (chkBoxExcept.IsChecked == true)
                {
                    chkBoxExcept.IsChecked = false;
                    m_cfgForm.SetValue("chkBoxExcept", chkBoxExcept.IsChecked.ToString());
                }
                if (chkSetOnly.IsChecked == true)
                {
                    chkSetOnly.IsChecked = false;
                    m_cfgForm.SetValue("chkSetOnly", chkSetOnly.IsChecked.ToString());
                }
            }

            m_cfgForm.SetValue("chkBoxOnly", chkBoxOnly.IsChecked.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        private void chkBoxExcept_Click(object sender, RoutedEventArgs e)
        {
            // Box-except only clears box-only; set-only stays as it is.
            if (chkBoxExcept.IsChecked == true)
            {
                if (chkBoxOnly.IsChecked == true)
                {
                    chkBoxOnly.IsChecked = false;
                    m_cfgForm.SetValue("chkBoxOnly", chkBoxOnly.IsChecked.ToString());
                }
            }

            m_cfgForm.SetValue("chkBoxExcept", chkBoxExcept.IsChecked.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        private void chkTradeOnly_Click(object sender, RoutedEventArgs e)
        {
            // Trade-only has no paired checkbox; its state is just saved and the query re-run.
            m_cfgForm.SetValue("chkTradeOnly", chkTradeOnly.IsChecked.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        private void dataview_ShownEditor(object sender, EditorEventArgs e)
        {
            // bEditorNum and bShowEditorFirst each skip select-all for one editor opening and are
            // cleared when used, so the next opening selects all text again.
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

            // Going through the dispatcher runs SelectAll after the current event has been
            // handled, once the editor is fully shown.
            this.Dispatcher.BeginInvoke((Action)(() =>
            {
                e.Editor.SelectAll();
            }));
        }

        private void dataGrid1_EndSorting(object sender, RoutedEventArgs e)
        {
            // bSortChanged is raised both after sorting ends and on any header click.
            bSortChanged = true;
        }

        private void dataview_ColumnHeaderClick(object sender, ColumnHeaderClickEventArgs e)
        {
            iVisibleIndex = e.Column.VisibleIndex;
            bSortChanged = true;
        }

        /// <summary>
        /// Sorts the color_display column by the numeric color_code of each row instead of by the
        /// displayed text. All other columns keep the grid's default sort.
        /// </summary>
        private void dataGrid1_CustomColumnSort(object sender, CustomColumnSortEventArgs e)
        {
            if (e.Column == null)
                return;

            if (e.Column.FieldName != "color_display")
                return;

            int sort1 = Convert.ToInt32(dataGrid1.GetCellValueByListIndex(e.ListSourceRowIndex1, "color_code"));
            int sort2 = Convert.ToInt32(dataGrid1.GetCellValueByListIndex(e.ListSourceRowIndex2, "color_code"));

            // For example, color codes 3 and 10 give -1, so code 3 sorts first whatever the
            // display text says.
            e.Result = sort1.CompareTo(sort2);
            e.Handled = true;
        }

        /// <summary>
        /// 화면에 있는 조회조건 지워지지 않게 하기
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkSelectedOnly_Click(object sender, RoutedEventArgs e)
        {
            // The five search boxes are emptied only around the query raised below, so that query
            // sees them blank. Their text is put back right afterwards.
            if (chkSelectedOnly.IsChecked == true)
            {
                string findtext = txtFind.Text;
                txtFind.Text = string.Empty;
                string name = txtPname.Text;
                txtPname.Text = string.Empty;
                string pnorm = txtPnorm.Text;
                txtPnorm.Text = string.Empty;
                string mark = txtRemarks.Text;
                txtRemarks.Text = string.Empty;
                string loadplace = txtLoadplace.Text;
                txtLoadplace.Text = string.Empty;

                btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));

                txtFind.Text = findtext;
                txtPname.Text = name;
                txtPnorm.Text = pnorm;
                txtRemarks.Text = mark;
                txtLoadplace.Text = loadplace;
            }
            else
            {
                // Unchecking just re-runs the query with the search boxes as they are.
                btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
            }

        }

        private void dataview_GotFocus(object sender, RoutedEventArgs e)
        {
            // The first time the grid gets focus with rows loaded and no active editor, the
            // focused cell's editor is opened. bGotFocusFirst then stays set, so later focus
            // changes don't reopen it.
            if (m_helper.m_dtTable != null && m_helper.m_dtTable.Rows.Count > 0)
            {
                if (bGotFocusFirst == false && dataview.ActiveEditor == null)
                {
                    dataview.ShowEditor();
                    bGotFocusFirst = true;
                }
            }
        }
    }
}
