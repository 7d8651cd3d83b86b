/*
 * Drives a product search window: a grid where picking rows fills in default quantities and splits
 * them into box, bowl and piece columns, and a category tree beside it that narrows the query.
 * Grid selection handling relies on flags kept by other handlers: SelectedItemChanged sets the
 * all-selected flags, and the sort and header-click handlers set a flag that makes the next
 * selection event be ignored. Picked rows can be remembered by product code across queries, and
 * their count is shown in a label and the window title. Most checkbox, combo and tree handlers
 * save their state to m_cfgForm and then re-run the search by raising btnQuery's Click event.
 */
using DevExpress.Xpf.Grid;
using Microsoft.CSharp.RuntimeBinder;
using MjLib;
using MjLib.DB;
using MjWpfForms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using J3Main.DbObject;
using J3Main.BaseClasses;
using J3Main.Properties;
using DevExpress.Xpf;
using DevExpress.XtraReports.UI;
using System.Windows.Threading;
using DevExpress.Xpf.Docking;
using System.Windows.Resources;
using System.Windows.Markup;
using DevExpress.Xpf.Core;
using System.Data.Common;
using System.Collections.ObjectModel;
using DevExpress.Xpf.Grid.TreeList;

namespace J3Main
{
    public partial class ProductDalvazoFindWindow : Window, IFindWindow
    {
        /// <summary>
        /// Runs when grid selection changes. A negative ControllerRow marks a change to the whole
        /// table (select all or clear all); otherwise one row was added or removed. In both cases
        /// it fills or resets the row's qty-related columns, updates the remembered-product
        /// dictionary and refreshes the count in the title.
        /// </summary>
        private void dataGrid1_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
            DevExpress.Xpf.Grid.GridControl v = dataGrid1;
            DataRowView dr = v.GetRow(e.ControllerRow) as DataRowView;

            // A header click or a finished sort can raise a selection event. When the clicked
            // column's visible index is above 0, that one event is ignored and both flags are
            // reset, so sorting does not change quantities.
            if (bSortChanged)
            {
                if (iVisibleIndex > 0)
                {
                    bSortChanged = false;
                    iVisibleIndex = -1;
                    return;
                }
            }

            // Whole-table case. m_bAllSelected and m_bAllSelected_Real are set in
            // dataGrid1_SelectedItemChanged from the selected count.
            if (e.ControllerRow < 0)
            {
                //전체 선택 됨
                DataTable _dt = (DataTable)dataGrid1.ItemsSource;

                // With no bound table there is nothing to fill or clear.
                if (_dt == null) return;

                int dataTableCount = _dt.Rows.Count;

                if (m_bAllSelected)
                {
                    if (m_bAllSelected_Real)
                    {
                        // The quantity defaults below need a qty column, so the handler stops here
                        // when the table has none.
                        if (!_dt.Columns.Contains("qty"))
                        {
                            return;
                        }

                        // The loop walks table rows by index and takes each grid row by its list
                        // index, so rowView stays on the same row as r when the grid is sorted.
                        for (int i = 0; i < dataTableCount; i++)
                        {
                            //전체 선택컬럼의 갯수와 실재 datatable의 수량과 같으면
                            DataRowView rowView = v.GetRow(v.GetRowHandleByListIndex(i)) as DataRowView;

                            DataRow r = _dt.Rows[i];

                            // Only rows whose qty is still zero get a default, so quantities the
                            // user already typed are kept.
                            if (double.Parse(r["qty"].ToString()) == 0)
                            {
                                // A row whose piece barcode equals the search text gets qty 1 and
                                // skips the general default rules below.
                                if (r["pce_bcode1"].ToString() == txtFind.Text ||
                                    r["pce_bcode2"].ToString() == txtFind.Text ||
                                    r["pce_bcode3"].ToString() == txtFind.Text)
                                {
                                    // The non-empty check keeps rows with blank barcode columns
                                    // from matching an empty search box.
                                    if (!string.IsNullOrEmpty(txtFind.Text))
                                    {
                                        r["qty"] = 1;
                                        goto RememberProd;
                                    }
                                }

                                // A box-barcode match sets qty to one full pack. For example,
                                // packqty 24 gives qty 24, and packqty 0 falls back to qty 1.
                                if (r["box_bcode1"].ToString() == txtFind.Text ||
                                    r["box_bcode2"].ToString() == txtFind.Text ||
                                    r["box_bcode3"].ToString() == txtFind.Text)
                                {
                                    if (!string.IsNullOrEmpty(txtFind.Text))
                                    {
                                        if (double.Parse(r["packqty"].ToString()) != 0)
                                        {
                                            r["qty"] = 1 * double.Parse(r["packqty"].ToString());
                                            goto RememberProd;
                                        }

                                        r["qty"] = 1;
                                        goto RememberProd;
                                    }
                                }

                                // Default rule shared with the other branches: packs are used only
                                // when packqty is non-zero, the PC setting is "False" and boxes
                                // are enabled. Then packqty 12 gives qty 12; any other case gives
                                // qty 1. IsQtyDefaultZero leaves qty at 0 in every case.
                                if (double.Parse(r["packqty"].ToString()) != 0 &&
                                    GVar.ConfigPC.GetValue("기본수량낱개에적용", "True") == "False")
                                {
                                    if (GVar.IsBoxUse)
                                    {
                                        if (!m_parms.IsQtyDefaultZero)
                                        {
                                            r["qty"] = 1 * double.Parse(r["packqty"].ToString());
                                        }
                                    }
                                    else
                                    {
                                        if (!m_parms.IsQtyDefaultZero)
                                        {
                                            r["qty"] = 1;
                                        }
                                    }
                                }
                                else
                                {
                                    if (!m_parms.IsQtyDefaultZero)
                                    {
                                        r["qty"] = 1;
                                    }
                                }
                            }

                        // The barcode paths jump here, so they also reach the remembering step.
                        RememberProd:
                            //내가 선택했던 상품을 기억하고 있을것.
                            if (m_parms.IsRememberProd && m_SelectedItems != null)
                            {
                                int iCode = GMod.ConvertToInt(r["code"].ToString());

                                // The dictionary is keyed by product code, so a code that is
                                // already stored is not added twice. The label shows the new
                                // count.
                                if (!m_SelectedItems.ContainsKey(iCode) && rowView != null)
                                {
                                    m_SelectedItems.Add(iCode, rowView);
                                    lblSelectedCount.Content = string.Format(Properties.Resources.Str05870, m_SelectedItems.Count.ToString());
                                }
                            }
                        }
                    }
                    else
                    {
                        // Some rows but not every row are selected. This runs only when
                        // multi-select is allowed, and then it processes just the grid's selected
                        // rows.
                        if (!m_parms.IsAllowMultiSelect)
                            return;

                        // With the rectangle option on, a selection that has shrunk to one row
                        // starts a fresh remembered set.
                        if (chkShowRectangle.IsChecked == true && m_parms.IsRememberProd && m_SelectedItems != null)
                        {
                            if (v.SelectedItems.Count == 1)
                            {
                                m_SelectedItems.Clear();
                                lblSelectedCount.Content = string.Format(Properties.Resources.Str05870, m_SelectedItems.Count.ToString());
                            }
                        }

                        foreach (DataRowView drv in v.SelectedItems)
                        {
                            DataRow r = drv.Row;

                            // Same zero-quantity default rule as in the select-all branch, but
                            // without the barcode matching.
                            if (double.Parse(r["qty"].ToString()) == 0)
                            {
                                if (double.Parse(r["packqty"].ToString()) != 0 &&
                                    GVar.ConfigPC.GetValue("기본수량낱개에적용", "True") == "False")
                                {
                                    if (GVar.IsBoxUse)
                                    {
                                        if (!m_parms.IsQtyDefaultZero)
                                        {
                                            r["qty"] = 1 * double.Parse(r["packqty"].ToString());
                                        }
                                    }
                                    else
                                    {
                                        if (!m_parms.IsQtyDefaultZero)
                                        {
                                            r["qty"] = 1;
                                        }
                                    }
                                }
                                else
                                {
                                    if (!m_parms.IsQtyDefaultZero)
                                    {
                                        r["qty"] = 1;
                                    }
                                }

                                // The box, bowl and piece columns are derived from the qty just
                                // set and the row's pack sizes. The bowl split is only used when
                                // bowls are enabled.
                                int bowlpackqty = GMod.ConvertToInt(r["bowlpackqty"].ToString());
                                int packqty = GMod.ConvertToInt(r["packqty"].ToString());
                                double qtyBowl = 0;
                                double qtyBox = 0;
                                double qtyPiece = 0;

                                // The three-way split including bowls is used only when bowls are
                                // enabled; otherwise qty is split into box and piece only.
                                if (GVar.IsBowlUse)
                                {
                                    GMod.CalculateQtyToBox(GMod.ConvertToDouble(r["qty"].ToString()), packqty, bowlpackqty, out qtyBox, out qtyBowl, out qtyPiece);

                                    r["bowl"] = qtyBowl; // 공기
                                    r["box"] = qtyBox; // 아이템수량
                                    r["piece"] = qtyPiece; // 낱개
                                }
                                else
                                {
                                    GMod.CalculateQtyToBox(GMod.ConvertToDouble(r["qty"].ToString()), packqty, out qtyBox, out qtyPiece);

                                    r["box"] = qtyBox; // 아이템수량
                                    r["piece"] = qtyPiece; // 낱개
                                }
                            }

                            //내가 선택했던 상품을 기억하고 있을것.
                            if (m_parms.IsRememberProd && m_SelectedItems != null)
                            {
                                int iCode = GMod.ConvertToInt(r["code"].ToString());

                                if (!m_SelectedItems.ContainsKey(iCode) && drv != null)
                                {
                                    m_SelectedItems.Add(iCode, drv);
                                    lblSelectedCount.Content = string.Format(Properties.Resources.Str05870, m_SelectedItems.Count.ToString());
                                }
                            }
                        }

                    }
                }
                else
                {
                    // Selection was cleared for the whole table. Only qty is reset here, unlike
                    // the single-row removal below, which also clears box, bowl and piece.
                    if (!m_bAllSelected)
                    {
                        for (int i = 0; i < dataTableCount; i++)
                        {
                            DataRow r = _dt.Rows[i];

                            if (_dt.Columns.Contains("qty"))
                            {
                                r["qty"] = 0;
                            }

                            //내가 선택했던 상품을 기억하고 있을것.
                            if (m_parms.IsRememberProd && m_SelectedItems != null)
                            {
                                // Each row's code is removed from the remembered set, and the
                                // count label is refreshed after every removal.
                                if (m_SelectedItems.ContainsKey(GMod.ConvertToInt(r["code"].ToString())))
                                {
                                    m_SelectedItems.Remove(GMod.ConvertToInt(r["code"].ToString()));
                                    lblSelectedCount.Content = string.Format(Properties.Resources.Str05870, m_SelectedItems.Count.ToString());
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                //전체선택이 아닌경우
                if (e.Action == CollectionChangeAction.Add)
                {
                    //선택됨
                    DataRowView drv = v.GetRow(e.ControllerRow) as DataRowView;

                    // This compares text, so only a qty whose text is exactly "0" counts as unset.
                    if (drv.Row["qty"].ToString() == "0")
                    {
                        // Same default rule as in the whole-table branches, but here the box and
                        // piece columns are filled in right away.
                        if (double.Parse(drv.Row["packqty"].ToString()) != 0 &&
                            GVar.ConfigPC.GetValue("기본수량낱개에적용", "True") == "False")
                        {
                            if (GVar.IsBoxUse)
                            {
                                if (!m_parms.IsQtyDefaultZero)
                                {
                                    drv.Row["qty"] = 1 * double.Parse(drv.Row["packqty"].ToString());

                                    // With bowls enabled only the box column is derived here,
                                    // through GMod.DivisionOrMod; piece is left as it was.
                                    if (GVar.IsBowlUse)
                                    {
                                        double iQty = GMod.ConvertToDouble(drv.Row["qty"].ToString());
                                        int iPackQty = GMod.ConvertToInt(drv.Row["packqty"].ToString());
                                        double BoxQty = GMod.DivisionOrMod(iQty, iPackQty, 0, 0);

                                        drv.Row["box"] = BoxQty;
                                    }
                                    else
                                    {
                                        double BoxQty = 0, PieceQty = 0;
                                        GMod.CalculateQtyToBox(GMod.ConvertToDouble(drv.Row["qty"].ToString()), GMod.ConvertToInt(drv.Row["packqty"].ToString()), out BoxQty, out PieceQty);
                                        drv.Row["box"] = BoxQty;
                                        drv.Row["piece"] = PieceQty;
                                    }
                                }
                            }
                            else
                            {
                                if (!m_parms.IsQtyDefaultZero)
                                {
                                    // Without packs one piece is the default, so piece mirrors
                                    // qty.
                                    drv.Row["qty"] = 1;
                                    drv.Row["piece"] = 1;
                                }
                            }
                        }
                        else
                        {
                            if (!m_parms.IsQtyDefaultZero)
                            {
                                drv.Row["qty"] = 1;
                                drv.Row["piece"] = 1;
                            }
                        }
                    }

                    //내가 선택했던 상품을 기억하고 있을것.
                    if (m_parms.IsRememberProd && m_SelectedItems != null)
                    {
                        int iCode = GMod.ConvertToInt(drv.Row["code"].ToString());

                        if (!m_SelectedItems.ContainsKey(iCode) && dr != null)
                        {
                            m_SelectedItems.Add(iCode, drv);
                            lblSelectedCount.Content = string.Format(Properties.Resources.Str05870, m_SelectedItems.Count.ToString());
                        }
                    }
                }
                else if (e.Action == CollectionChangeAction.Remove)
                {
                    //선택 해제됨.
                    DataRowView drv = v.GetRow(e.ControllerRow) as DataRowView;
                    // Deselecting a row clears its quantity and all three split columns.
                    drv.Row["qty"] = 0;
                    drv.Row["box"] = 0;
                    drv.Row["bowl"] = 0;
                    drv.Row["piece"] = 0;

                    //내가 선택했던 상품을 기억하고 있을것.
                    if (m_parms.IsRememberProd && m_SelectedItems != null)
                    {
                        int iCode = GMod.ConvertToInt(drv.Row["code"].ToString());

                        if (m_SelectedItems.ContainsKey(iCode) && drv != null)
                        {
                            m_SelectedItems.Remove(iCode);
                            lblSelectedCount.Content = string.Format(Properties.Resources.Str05870, m_SelectedItems.Count.ToString());
                        }
                    }
                }
            }

            // The base title is captured on the first call, so the count suffix replaces the
            // previous one instead of piling up.
            if (mTitle == null)
            {
                mTitle = this.Title;
            }

            // When products are remembered, the count covers all remembered codes across queries;
            // otherwise it is just the grid's current selection.
            if (m_parms.IsRememberProd && m_SelectedItems != null)
            {
                Title = mTitle + " | " + string.Format(Properties.Resources.Str05870, m_SelectedItems.Count.ToString());
            }
            else
            {
                Title = mTitle + " | " + string.Format(Properties.Resources.Str05870, v.SelectedItems.Count.ToString());
            }
        }

        /// <summary>
        /// Keeps the flags read by dataGrid1_SelectionChanged. m_bAllSelected means any row is
        /// selected; m_bAllSelected_Real means the selected count equals the table's row count.
        /// </summary>
        private void dataGrid1_SelectedItemChanged(object sender, SelectedItemChangedEventArgs e)
        {
            int selectedCount = int.Parse(e.Source.SelectedItems.Count.ToString());

            if (selectedCount == 0)
            {
                m_bAllSelected = false;
                m_bAllSelected_Real = false;
            }
            else
            {
                m_bAllSelected = true;

                if (selectedCount == m_helper.m_dtTable.Rows.Count)
                {
                    m_bAllSelected_Real = true;
                }
                else
                {
                    m_bAllSelected_Real = false;
                }
            }

            // In multi-select mode any selection change cancels a pending sort skip.
            if (m_parms.IsAllowMultiSelect)
            {
                iVisibleIndex = 0;
                bSortChanged = false;
            }
        }

        /// <summary>
        /// "Set only" and "set except" cannot both be checked. Checking one unchecks the other and
        /// saves both states before re-querying.
        /// </summary>
        private void chkSetOnly_Click(object sender, RoutedEventArgs e)
        {
            if (chkSetOnly.IsChecked == true && chkSetExcept.IsChecked == true)
            {
                chkSetExcept.IsChecked = false;
                m_cfgForm.SetValue("chkSetExcept", chkSetExcept.IsChecked.ToString());
            }
            m_cfgForm.SetValue("chkSetOnly", chkSetOnly.IsChecked.ToString());
            // Raising Click runs the same search a button press would.
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        private void chkSetExcept_Click(object sender, RoutedEventArgs e)
        {
            if (chkSetExcept.IsChecked == true && chkSetOnly.IsChecked == true)
            {
                chkSetOnly.IsChecked = false;
                m_cfgForm.SetValue("chkSetOnly", chkSetOnly.IsChecked.ToString());
            }
            m_cfgForm.SetValue("chkSetExcept", chkSetExcept.IsChecked.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        // 거래제품만 보기
        private void chkTradeOnly_Click(object sender, RoutedEventArgs e)
        {
            // Saves the trade-only filter and re-runs the search.
            m_cfgForm.SetValue("chkTradeOnly", chkTradeOnly.IsChecked.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        /// <summary>
        /// Lets the first ShownEditor event pass without calling SelectAll.
        /// </summary>
        bool bShowEditorFirst = true; //저거 실행될때 편집창이나 선택창이 떠있으면 에라매세지 난다
        private void dataview_ShownEditor(object sender, EditorEventArgs e)
        {
            if (bShowEditorFirst)
            {
                bShowEditorFirst = false;
                return;
            }

            // SelectAll is queued on the dispatcher, so it runs after the current editor event has
            // finished.
            Dispatcher.BeginInvoke(new Action(delegate ()
            {
                e.Editor.SelectAll();
            }));

            return;
        }

        #region Tree부분

        /// <summary>
        /// Rebuilds the category tree from scratch. A hidden root's children are bound to trvProt,
        /// so BasicNode is the only top-level item and every category hangs below it.
        /// </summary>
        private void RefreshTree()
        {
            _currentId = 0;
            _dataRoot = new TreeDataObject(0, Properties.Resources.Str05871, 0, 0, "", Visibility.Collapsed, false, "");

            _dataList = new ObservableCollection<TreeDataObject>();

            // BasicNode has id 0 and sits at index 0 of _dataList. Rows with parent_code 0 are
            // attached to it.
            TreeDataObject BasicNode = new TreeDataObject(_currentId, Properties.Resources.Str05871, 0, 0, "", Visibility.Collapsed, false, "");
            _dataRoot.Children.Add(BasicNode);

            _dataList.Add(BasicNode);
            _currentId++;

            trvProt.ItemsSource = _dataRoot.Children;

            CreateAndAddNode();
        }

        /// <summary>
        /// Loads categories and product counts, then appends one tree node per category row. It
        /// relies on _dataList already holding BasicNode at index 0.
        /// </summary>
        private void CreateAndAddNode()
        {
            string sql = string.Empty;

            // The outer select's parent_code is the parent's row number (NUM) in the ordered inner
            // list, not its category code. Rows without a matched parent get 0.
            sql = @"select b.code as code, ifnull(a.num,0) parent_code, b.code2 as code2,";
            sql += " b.name, ";
            sql += " b.lv as lv  from ";

            // The user variable @RN numbers the ordered categories 1, 2, 3, … and the cross join
            // with (SELECT @RN:=0) resets it for each run.
            sql += " (SELECT @RN:=@RN+1 AS NUM, PC.* from ( ";
            sql += " SELECT a.code, a.code2 FROM  ";
            sql += " (SELECT code, code2 ";
            sql += " FROM product_category ";
            sql += " where ";

            // Office-limited view applies only when both the form option and the office's category
            // link are present.
            bool bUpCateView = false;
            if (m_bOfficePCategoryView && ProductCategoryTable.GetOfficeXProudctCateogry(GVar.LoginUser.OfficeCode))
            {
                bUpCateView = true;
            }

            if (bUpCateView)
            {
                // Level 0 is limited to categories whose first 3 characters of code2 match a
                // category linked to the office, and level 1 to a 6-character match.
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
                // Without the office limit every level 0 and level 1 category is included.
                sql += " lv <> 2 ";
            }
            sql += " union all  ";
            sql += " SELECT a.code, a.code2 ";
            sql += " FROM product_category as a ";

            // Level 2 categories are restricted to those linked to the office only under the same
            // condition that set bUpCateView.
            if (m_bOfficePCategoryView && ProductCategoryTable.GetOfficeXProudctCateogry(GVar.LoginUser.OfficeCode))
            {
                sql += " INNER JOIN office_x_product_category as i ON a.code = i.prod_cate_code AND i.ocode = " + GVar.LoginUser.OfficeCode;
            }

            sql += " where ";
            sql += " a.lv = 2) AS a ";
            sql += " order by a.code2 ASC ";
            sql += " ) AS PC, (SELECT @RN:=0) AS R ) a  ";

            // The right join keeps every category row from the second set, matching each one to
            // its parent's numbered row through parent_code.
            sql += " right join (";

            // The second set repeats the first set's filters, so both sides contain the same
            // categories.
            sql += " SELECT b.code, IFNULL(b.parent_code, 0) AS parent_code, b.code2, b.name, b.lv ";

            sql += " FROM product_category b where ";

            if (bUpCateView)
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

            if (m_bOfficePCategoryView && ProductCategoryTable.GetOfficeXProudctCateogry(GVar.LoginUser.OfficeCode))
            {
                sql += " INNER JOIN office_x_product_category as i on b.code = i.prod_cate_code and i.ocode = " + GVar.LoginUser.OfficeCode;
            }

            sql += " where b.lv = 2";

            sql += " ) as b on a.code = b.parent_code ";


            // Both sets are ordered by code2, so result row i (0-based) has NUM i+1. That equals
            // the index it gets in _dataList once BasicNode is at 0.
            sql += " order by b.code2 asc ";

            DataTable dtCategoryList = GVar.Db.GetDataTable(sql, true, false);

            //상품 리스트 가저오기
            sql = @" SELECT p.code, p.prod_cate_code FROM product_m AS p INNER JOIN product_d AS d";
            sql += " ON p.code = d.pcode ";
            // Product rows for the login office with hidden = 0 in product_m, excluding code 1.
            // They are only used to count products per level 2 category.
            sql += " WHERE p.code <> 1 ";
            sql += " AND d.ocode = " + GVar.LoginUser.OfficeCode;
            sql += string.Format(" AND p.hidden = {0}", 0);

            // With the office product view on, products hidden for this office are also left out.
            if (m_bOfficeProdView)
            {
                sql += " AND d.hidden = 0";
            }

            DataTable dtProductList = GVar.Db.GetDataTable(sql, true, false);

            // If the category query returns no table, the tree keeps only BasicNode.
            if (dtCategoryList != null)
            {
                int iParent_Num = 0;

                for (int i = 0; i < dtCategoryList.Rows.Count; i++)
                {
                    iParent_Num = 0;
                    DataRow drRow = dtCategoryList.Rows[i];
                    TreeDataObject obj;

                    // Level 2 names get their product count appended. For example, a category with
                    // 5 matching products shows as "name[5]". With no product rows, names are left
                    // unchanged.
                    if (GMod.ConvertToInt(drRow["lv"].ToString()) == 2 && dtProductList != null && dtProductList.Rows.Count > 0)
                    {
                        string iProductCount =
                            dtProductList.Compute("COUNT(code)", " prod_cate_code = " + drRow["code"].ToString()).ToString();
                        drRow["name"] = drRow["name"].ToString() + "[" + iProductCount + "]";
                    }
                    // Parent index into _dataList, or 0 for BasicNode.
                    iParent_Num = int.Parse(drRow["parent_code"].ToString());
                    obj = new TreeDataObject(int.Parse(drRow["code"].ToString()), drRow["name"].ToString(), int.Parse(drRow["lv"].ToString()), iParent_Num, drRow["code2"].ToString(), Visibility.Collapsed, false, "");

                    // Each parent must already be in _dataList at index NUM before its children,
                    // so this requires parents to sort before children in code2 order.
                    _dataList[iParent_Num].Children.Add(obj);
                    _dataList.Add(obj);
                }
            }
        }

        /// <summary>
        /// Returns the 1-based position of the row whose code equals _iKey, or 0 for key 0 or no
        /// match. For example, a match in row 4 gives 5, which lines up with _dataList indexes that
        /// start after BasicNode.
        /// </summary>
        private int GetParentNum(int _iKey, DataTable _dtTable)
        {
            int iResult = 0;

            if (_iKey != 0)
            {
                for (int i = 0; i < _dtTable.Rows.Count; i++)
                {
                    if (int.Parse((_dtTable.Rows[i])["code"].ToString()) == _iKey)
                    {
                        iResult = i + 1;
                        break;
                    }
                }
            }

            return iResult;
        }

        /// <summary>
        /// Expands the tree down to the level chosen in cmbViewTree. It recurses into each expanded
        /// node and waits for containers that are not generated yet.
        /// </summary>
        private void ExpandSubContainers(ItemsControl parentContainer)
        {
            int iViewTree; //선택된 트리 레벨
            int iChildTree = 0; //순환 하고 있는 트리 레벨

            iViewTree = cmbViewTree.SelectedIndex;

            foreach (object item in parentContainer.Items)
            {
                TreeViewItem currentContainer = parentContainer.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;
                iChildTree = ((TreeDataObject)item).lv;

                if (currentContainer != null && currentContainer.Items.Count > 0)
                {
                    // Index 0 expands every level. For example, index 2 expands nodes at lv 0 and
                    // 1 and leaves lv 2 closed; closed nodes are not descended into.
                    if (iViewTree == 0 || iChildTree < iViewTree)
                    {
                        currentContainer.IsExpanded = true;
                        // An expanded node may not have created its child containers yet. The
                        // handler waits for ContainersGenerated, recurses, and then detaches
                        // itself so it runs only once.
                        if (currentContainer.ItemContainerGenerator.Status != GeneratorStatus.ContainersGenerated)
                        {
                            EventHandler eh = null;
                            eh = delegate (object sender, EventArgs args)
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
        /// Collapses every node that has children, using the same wait-for-generation pattern as
        /// ExpandSubContainers.
        /// </summary>
        private void NotExpandSubContainers(ItemsControl parentContainer)
        {
            foreach (object item in parentContainer.Items)
            {
                TreeViewItem currentContainer = parentContainer.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;
                if (currentContainer != null && currentContainer.Items.Count > 0)
                {
                    currentContainer.IsExpanded = false;
                    if (currentContainer.ItemContainerGenerator.Status != GeneratorStatus.ContainersGenerated)
                    {
                        EventHandler eh = null;
                        eh = delegate (object sender, EventArgs args)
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

        /// <summary>
        /// Expands every node that has children regardless of the cmbViewTree level.
        /// </summary>
        private void SearchExpandSubContainers(ItemsControl parentContainer)
        {
            foreach (object item in parentContainer.Items)
            {
                TreeViewItem currentContainer = parentContainer.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;
                if (currentContainer != null && currentContainer.Items.Count > 0)
                {
                    currentContainer.IsExpanded = true;
                    if (currentContainer.ItemContainerGenerator.Status != GeneratorStatus.ContainersGenerated)
                    {
                        EventHandler eh = null;
                        eh = delegate (object sender, EventArgs args)
                        {
                            if (currentContainer.ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
                            {
                                SearchExpandSubContainers(currentContainer);
                                currentContainer.ItemContainerGenerator.StatusChanged -= eh;
                            }
                        };
                        currentContainer.ItemContainerGenerator.StatusChanged += eh;
                    }
                    else
                    {
                        SearchExpandSubContainers(currentContainer);
                    }
                }
            }
        }

        //트리에서 컨테이너 찾아 포커싱
        private void FindFocus_M(string CodeToFind)
        {
            // "-1" means no category: the tree is collapsed fully and then re-expanded to the
            // configured level.
            if (CodeToFind == "-1")
            {
                NotExpandSubContainers(trvProt);
                ExpandSubContainers(trvProt);
                return;
            }

            // Short codes are padded to 9 characters. For example, "001002" becomes "001002000"
            // before it is compared with node codes.
            CodeToFind = CodeToFind.PadRight(9, '0');

            // ContainerFromItem returns null for items without a generated container, so only
            // subtrees that have been shown are searched.
            foreach (object item in trvProt.Items)
            {
                TreeViewItem tempContainer = trvProt.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;
                if (tempContainer != null)
                {
                    FindFocus_D(tempContainer, CodeToFind);
                }
            }
        }

        /// <summary>
        /// Depth-first search. Children are visited before the node itself is tested, and every
        /// node whose self_code matches is expanded, selected and focused.
        /// </summary>
        private void FindFocus_D(ItemsControl items, string CodeToFind)
        {
            foreach (object item in items.Items)
            {
                ItemsControl tempContainer = items.ItemContainerGenerator.ContainerFromItem(item) as ItemsControl;
                if (tempContainer != null)
                {
                    FindFocus_D(tempContainer, CodeToFind);
                }

                TreeViewItem obj = tempContainer as TreeViewItem;
                if (obj != null && (obj.Header as TreeDataObject).self_code == CodeToFind)
                {
                    obj.IsExpanded = true;
                    obj.IsSelected = true;
                    obj.Focus();
                }
            }
        }

        /// <summary>
        /// Saves the expander state and applies it to the tree column.
        /// </summary>
        private void expander1_Collapsed(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("expander1", expander1.IsExpanded.ToString());
            ExpanderTree();
        }

        private void expander1_Expanded(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("expander1", expander1.IsExpanded.ToString());
            ExpanderTree();
        }

        private void ExpanderTree()
        {
            // The saved value, not the control, decides the layout. Expanded restores the saved
            // column width (default 230) and enables the splitter.
            if (bool.Parse(m_cfgForm.GetValue("expander1", false.ToString())))
            {
                cdf_Tree.Width = (GridLength)m_glc.ConvertFromString(m_cfgForm.GetValue("cdf_Tree", "230").ToString());
                gridSplitter1.IsEnabled = true;

                // The tree is built only the first time the panel is opened, while it is still
                // empty.
                if (trvProt.Items.Count == 0)
                {
                    RefreshTree();
                    ExpandSubContainers(trvProt);
                }
            }
            else
            {
                // Collapsed, the column shrinks to 10 and the splitter cannot resize it.
                cdf_Tree.Width = (GridLength)m_glc.ConvertFromString("10");
                gridSplitter1.IsEnabled = false;
            }
        }

        /// <summary>
        /// Turns a tree selection into a category filter. It sets cmbProduct, saves it, re-runs the
        /// search and refocuses the matching tree node.
        /// </summary>
        private void trvProt_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Ignored while the combo is being changed from elsewhere.
            if (m_NoSelComboYn == true) return;

            // FindFocus_D selects a node during this handler, which raises this event again. That
            // nested call sees the flag, clears it and returns.
            if (m_NoSelTreeYn == true)
            {
                m_NoSelTreeYn = false;
                return;
            }

            TreeDataObject treeObj = trvProt.SelectedItem as TreeDataObject;

            string iCategoryCode = treeObj.self_code.ToString();
            int iCategoryLv = treeObj.lv;

            m_NoSelTreeYn = true;

            if (iCategoryCode == "")
            {
                cmbProduct.SelectedValue = -1;
            }
            else
            {
                // The code is cut to its level's prefix. For example, a lv 1 node with self_code
                // "001002000" becomes "001002". The switch does not cover other levels, so their
                // code is used as is.
                switch (iCategoryLv)
                {
                    case 0:
                        iCategoryCode = iCategoryCode.Substring(0, 3);
                        break;
                    case 1:
                        iCategoryCode = iCategoryCode.Substring(0, 6);
                        break;
                    case 2:
                        iCategoryCode = iCategoryCode.Substring(0, 9);
                        break;
                }

                cmbProduct.SelectedValue = iCategoryCode;
            }

            if (cmbProduct.SelectedValue != null)
            {
                m_cfgForm.SetValue("cmbProduct", cmbProduct.SelectedValue.ToString());
            }
            else
            {
                // If the combo has no item for the code, the previously saved value is kept.
                m_cfgForm.SetValue("cmbProduct", m_cfgForm.GetValue("cmbProduct", "-1"));
            }

            // The search runs and the tree then focuses the node for the saved code, padded back
            // to 9 characters by FindFocus_M.
            if (cmbProduct.SelectedValue != null)
            {
                btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
                FindFocus_M(m_cfgForm.GetValue("cmbProduct", "-1").ToString());
            }

            m_NoSelTreeYn = false;
        }

        private void trvProt_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter moves focus from the tree to the grid.
            if (e.Key == Key.Enter)
            {
                dataGrid1.View.Focus();
            }
        }

        /// <summary>
        /// Marks that a sort happened, so the next selection event can be ignored in
        /// dataGrid1_SelectionChanged.
        /// </summary>
        private void dataGrid1_EndSorting(object sender, RoutedEventArgs e)
        {
            bSortChanged = true;
        }

        private void dataview_ColumnHeaderClick(object sender, ColumnHeaderClickEventArgs e)
        {
            // The ignore rule applies only when iVisibleIndex is above 0, so clicking the header
            // at visible index 0 does not trigger it.
            iVisibleIndex = e.Column.VisibleIndex;
            bSortChanged = true;
        }

        private void chkSelectedOnly_Click(object sender, RoutedEventArgs e)
        {
            // Searches with an empty find box, then puts the text back, so the user's entry stays
            // visible without filtering this query.
            if (chkSelectedOnly.IsChecked == true)
            {
                string sFind = txtFind.Text;

                txtFind.Text = string.Empty;
                btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
                txtFind.Text = sFind;
            }
            else
            {
                btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
            }
        }
        #endregion

        bool bGotFocusFirst = false;
        private void dataview_GotFocus(object sender, RoutedEventArgs e)
        {
            // On the first focus with rows loaded, the grid opens its editor. The flag is set only
            // after ShowEditor is actually called.
            if (m_helper.m_dtTable != null)
            {
                if (m_helper.m_dtTable.Rows.Count > 0)
                {
                    if (!bGotFocusFirst)
                    {
                        if (dataview.ActiveEditor == null)
                        {
                            dataview.ShowEditor();
                            bGotFocusFirst = true;
                        }
                    }
                }
            }
        }

        // Desc : 정렬기준 콤보박스가 변경 되었을 때
        private void cmbOrderBy_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A change with no previous item is skipped, so an initial assignment does not save or
            // re-query.
            if (e.RemovedItems.Count == 0) return;

            // 정렬기준에 상품(0) 인덱스에서 상품명병합이 true 인 상태에서 상품코드(1) 인덱스로 넘어가지 않는 경우 메세지를 출력 한다.
            if (m_cfgForm.GetValue("상품명병합", "false") == true.ToString() && cmbOrderBy.SelectedIndex != 1)
            {
                // The message is shown and the old index is restored from the saved setting.
                MsgBox.ShowInformation(this, Properties.Resources.Str05872, GMod.GetApplicationProductName());
                // The handler is detached while the index is restored, so the reset does not fire
                // this check again.
                cmbOrderBy.SelectionChanged -= cmbOrderBy_SelectionChanged;
                cmbOrderBy.SelectedIndex = int.Parse(m_cfgForm.GetValue("정렬기준", "0"));
                cmbOrderBy.SelectionChanged += cmbOrderBy_SelectionChanged;
                return;
            }

            // Saves the new sort order and re-runs the search.
            m_cfgForm.SetValue("정렬기준", cmbOrderBy.SelectedIndex.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }
    }
}
