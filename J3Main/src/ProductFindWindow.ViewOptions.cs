/*
 * Handles the product search window's view options and helper actions. These cover pinning
 * columns, row selection mode, searching the category tree, looking up event prices, converting
 * stock into box, bowl and piece units, the maker filter and sizing the window to a screen. Most
 * option handlers save their state to m_cfgForm as strings. The grid's data lives in
 * m_helper.m_dtTable, and the summary grid narrows it by name. Flags such as m_SearchMakerYn and
 * m_bIsTxtFindChanging mute the maker combo while the code changes it, so a refill does not also
 * start a query.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data;
using DevExpress.Xpf.Printing;
using System.Collections.Generic;
using DevExpress.Utils;
using System.Drawing.Printing;
using System.Printing;
using DevExpress.Xpf.Grid.LookUp;
using DevExpress.Xpf.Grid;
using MjLib;
using J3Main.Properties;
using DevExpress.Xpf.Core;
using System.Linq;
using J3Main.BaseClasses;
using DevExpress.Xpf.LayoutControl;
using System.Security.Cryptography;
using J3Main.DbObject;
using J3Main.Modules;
using MjWpfForms;
using System.Data.SqlClient;
using System.Windows.Threading;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Bars;

namespace J3Main
{
    /// <summary>
    /// ProductFindWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductFindWindow : Window, IFindWindow
    {
        private void chkFixColumn_Click(object sender, RoutedEventArgs e)
        {
            // Nullable<bool>.ToString() gives "True" or "False", or an empty string when the box
            // has no value; the unset state then falls to the else branch and unpins the columns.
            m_cfgForm.SetValue("chkFixColumn", chkFixColumn.IsChecked.ToString());

            if (chkFixColumn.IsChecked == true)
            {
                SetFixColumn(true);
            }
            else
            {
                SetFixColumn(false);
            }
        }

        private void SetFixColumn(bool _bFixYn)
        {
            // All ten field names must exist in dataGrid1, because GetColumnByFieldName gives null
            // for an unknown field and the assignment would then throw.
            if (_bFixYn == true)
            {
                dataGrid1.Columns.GetColumnByFieldName("code").Fixed = FixedStyle.Left;
                dataGrid1.Columns.GetColumnByFieldName("code1").Fixed = FixedStyle.Left;
                dataGrid1.Columns.GetColumnByFieldName("qty").Fixed = FixedStyle.Left;
                dataGrid1.Columns.GetColumnByFieldName("code2").Fixed = FixedStyle.Left;
                dataGrid1.Columns.GetColumnByFieldName("prod_cate_code").Fixed = FixedStyle.Left;
                dataGrid1.Columns.GetColumnByFieldName("name").Fixed = FixedStyle.Left;
                dataGrid1.Columns.GetColumnByFieldName("norm").Fixed = FixedStyle.Left;
                dataGrid1.Columns.GetColumnByFieldName("box").Fixed = FixedStyle.Left;
                dataGrid1.Columns.GetColumnByFieldName("bowl").Fixed = FixedStyle.Left;
                dataGrid1.Columns.GetColumnByFieldName("piece").Fixed = FixedStyle.Left;
            }
            else
            {

                dataGrid1.Columns.GetColumnByFieldName("piece").Fixed = FixedStyle.None;
                dataGrid1.Columns.GetColumnByFieldName("bowl").Fixed = FixedStyle.None;
                dataGrid1.Columns.GetColumnByFieldName("box").Fixed = FixedStyle.None;
                dataGrid1.Columns.GetColumnByFieldName("norm").Fixed = FixedStyle.None;
                dataGrid1.Columns.GetColumnByFieldName("name").Fixed = FixedStyle.None;
                dataGrid1.Columns.GetColumnByFieldName("prod_cate_code").Fixed = FixedStyle.None;
                dataGrid1.Columns.GetColumnByFieldName("code2").Fixed = FixedStyle.None;
                dataGrid1.Columns.GetColumnByFieldName("qty").Fixed = FixedStyle.None;
                dataGrid1.Columns.GetColumnByFieldName("code1").Fixed = FixedStyle.None;
                dataGrid1.Columns.GetColumnByFieldName("code").Fixed = FixedStyle.None;
            }
        }

        private void WelrarioModeChange()
        {
            // Only installations whose license sets bWelrarioAgencyYn lose the Add and Copy
            // buttons; both are disabled as well as hidden.
            if (GVar.License.bWelrarioAgencyYn == false)
            {
                return;
            }

            btnAdd.IsEnabled = false;
            btnCopy.IsEnabled = false;
            btnAdd.Visibility = Visibility.Hidden;
            btnCopy.Visibility = Visibility.Hidden;
        }

        private void dataGridSum_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            try
            {
                DataRowView drvItem = e.NewItem as DataRowView;
                // The new item is null or not a DataRowView when the focus leaves the rows, and
                // the detail grid is then left as it is.
                if (drvItem == null)
                {
                    return;
                }

                string strName = drvItem.Row["name"].ToString();

                if (m_helper.m_dtTable != null && m_helper.m_dtTable.Rows.Count > 0)
                {
                    // Picking the summary row named by resource Str05875 shows the whole table;
                    // any other row filters the table to products with that name.
                    if (strName == J3Main.Properties.Resources.Str05875)
                    {
                        dataGrid1.ItemsSource = m_helper.m_dtTable;
                    }
                    else
                    {
                        // Single quotes are doubled to escape them in a DataTable filter
                        // expression, so O'Neil becomes name = 'O''Neil'. When nothing matches,
                        // the grid keeps showing its previous source.
                        DataRow[] drSelect = m_helper.m_dtTable.Select(" name = '" + strName.Replace("'", "''") + "'");
                        if (drSelect.Length > 0)
                        {
                            // CopyToDataTable builds a separate table, so edits made in the
                            // filtered view do not reach m_helper.m_dtTable.
                            DataTable dtTable = drSelect.CopyToDataTable();
                            dataGrid1.ItemsSource = dtTable;
                        }
                    }
                }
            }
            catch
            {
            }
        }

        private void txtNameSearch_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                FindItem();
            }
        }

        /// <summary>
        /// 품목찾기
        /// </summary>
        private void FindItem()
        {
            // For level-2 categories the query appends a count in brackets of the visible products
            // of the login office, such as "Drinks[12]"; name_real keeps the plain category name.
            string strSql = " select case when a.lv = 2 then concat(a.name ,'[',(";

            strSql += " select count(*) as cnt from product_m as p ";
            strSql += " INNER JOIN product_d AS d ON p.code = d.pcode AND ";
            strSql += " d.ocode = " + GVar.LoginUser.OfficeCode;
            strSql += " AND p.code <> 1  ";
            strSql += " AND p.hidden = 0";

            // With m_bOfficeProdView set, products hidden for this office are also left out of the
            // count.
            if (m_bOfficeProdView == true)
            {
                strSql += " AND d.hidden = 0";
            }

            strSql += " where p.prod_cate_code = a.code ";
            strSql += " ),']') else a.name end AS name, a.name as name_real ";
            strSql += " from product_category a";
            // The search text is escaped with AddSlashes and matched as a substring through LIKE
            // '%…%'.
            strSql += " WHERE a.name like '%" + GVar.Db.AddSlashes(txtNameSearch.Text) + "%'";
            strSql += " order by a.code2 asc";

            DataTable dt = GVar.Db.GetDataTable(strSql, true, false);
            // The array is sized to the number of matches but freshly filled with nulls, so
            // FindAll's exclusion check compares against nulls during this call.
            m_ProductCategory = new string[dt.Rows.Count];
            // Expanding the tree first makes its item containers exist, since ContainerFromItem
            // returns null for items whose containers have not been generated.
            SearchExpandSubContainers(trvProt);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                string row = dr["name_real"].ToString();

                foreach (object item in trvProt.Items)
                {
                    TreeViewItem treeItem = trvProt.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;
                    if (treeItem != null)
                    {
                        // The text searched for is the display name, including any bracketed
                        // count, so it must equal the tree header's name exactly.
                        FindAll(treeItem, dr["name"].ToString());
                    }
                }

                m_ProductCategory[i] = dr["name"].ToString();//찾아선 트리로 확장한것들
                // The loop stops after the first row, so only the first matching category, in
                // code2 order, is looked up and recorded.
                break;
            }
        }

        /// <summary>
        ///트리뷰찾기
        /// </summary>
        /// <param name="items"></param>
        /// <param name="textToFind"></param>
        void FindAll(ItemsControl items, string textToFind)
        {
            // Walks the generated containers depth first. It selects and focuses each TreeViewItem
            // whose header name equals the text, unless that name is already in m_ProductCategory.
            // Once a name is found in the array, All stays false for the rest of this level's
            // items, while each recursive call keeps its own flag. The header is read through
            // dynamic, so it must expose a name member or the binder throws at run time.
            bool All = true;

            foreach (object obj in items.Items)
            {
                ItemsControl childControl = items.ItemContainerGenerator.ContainerFromItem(obj) as ItemsControl;
                if (childControl != null)
                {
                    FindAll(childControl, textToFind);
                }

                TreeViewItem item = childControl as TreeViewItem;

                if (item != null)
                {
                    dynamic textValue = item.Header;

                    if (textValue.name == textToFind.ToString())
                    {
                        foreach (string sItem in m_ProductCategory)
                        {
                            if (textValue.name == sItem)
                            {
                                All = false;
                            }
                        }

                        if (All == true)
                        {
                            item.IsSelected = true;
                            item.Focus();
                        }
                    }
                }
            }
        }

        private void cmbViewTree_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An empty RemovedItems means the first selection made while the combo is filled,
            // which is neither saved nor used to rebuild the tree.
            if (e.RemovedItems.Count == 0 || cmbViewTree.Items.Count == 0)
            {
                return;
            }

            if (cmbViewTree.SelectedValue != null)
            {
                m_cfgForm.SetValue("cmbViewTree", cmbViewTree.SelectedIndex.ToString());
            }
            else
            {
                // When nothing is selected the stored index is written back unchanged, defaulting
                // to "0".
                m_cfgForm.SetValue("cmbViewTree", m_cfgForm.GetValue("cmbViewTree", "0"));
            }

            if (Search_type == true)
            {
                // The tree is collapsed and then expanded again so it is laid out for the newly
                // chosen view, but only while Search_type is set.
                NotExpandSubContainers(trvProt);
                ExpandSubContainers(trvProt);
            }
        }

        private void ButtonEditSettings_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            // Queues CellButtonClick on the dispatcher, so it runs after the current click
            // handling has returned.
            Dispatcher.BeginInvoke(new Action(CellButtonClick));
        }

        private void CellButtonClick()
        {
            //행사가 조회    
            double dRate = 0;

            // A negative handle means no data row is focused, so there is no product code to
            // price.
            if (dataGrid1.View.FocusedRowHandle < 0)
            {
                return;
            }

            DataRow drGuest = (dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView).Row;

            Cursor = Cursors.Wait;
            // Each argument except the product code comes from m_parms, which holds the customer,
            // office, deal date and business mode the window was opened with.
            dRate = FnPrice.GetEventPrice(GVar.Db, int.Parse(drGuest["code"].ToString()), m_parms.Ccode, m_parms.Ocode,
                 m_parms.DealDate, m_parms.BizMode, true);
            Cursor = Cursors.Arrow;

            // A result of -1 is shown as 0.
            if (dRate == -1)
            {
                dRate = 0;
            }

            // The price is written as text with thousands separators and up to five decimals, so
            // 12345.5 becomes "12,345.5" and 1000 becomes "1,000".
            drGuest["eventprice"] = string.Format("{0:#,##0.#####}", dRate);
            // AcceptChanges keeps the filled-in price from leaving the row in a modified state.
            drGuest.AcceptChanges();

            dataview.MoveNextRow();
        }

        private void gdSplit1_GotFocus(object sender, RoutedEventArgs e)
        {
            // Focus is moved only while chkPriceHide is checked; otherwise the focus stays where
            // it landed.
            if (chkPriceHide.IsChecked == true)
            {
                if (bool.Parse(m_cfgForm.GetValue("2차검색여부", false.ToString())) == true)
                {
                    // The secondary-search setting picks the editor to focus: 0 name, 1 spec, 2
                    // remarks, 3 load place, 4 the grid's qty column and 5 the category name
                    // search. Any other value leaves the focus unchanged.
                    switch (GMod.ConvertToInt(m_cfgForm.GetValue("2차검색종류", "0")))
                    {
                        case 0:
                            txtPname.Focus();
                            break;
                        case 1:
                            txtPnorm.Focus();
                            break;
                        case 2:
                            txtRemarks.Focus();
                            break;
                        case 3:
                            txtLoadplace.Focus();
                            break;
                        case 4:
                            // The grid is focused only in multi-quantity mode with rows loaded, so
                            // that the qty column can take input.
                            if (m_parms.IsMultiQtyView && m_helper.m_dtTable != null && m_helper.m_dtTable.Rows.Count > 0)
                            {
                                dataGrid1.View.Focus();
                                dataGrid1.View.Focus();
                                dataGrid1.CurrentColumn = dataGrid1.Columns["qty"];
                                dataGrid1.View.Focusable = true;
                            }
                            break;
                        case 5:
                            txtNameSearch.Focus();
                            break;
                    }
                }
                else
                {
                    // With secondary search turned off, the focus goes to the main search box.
                    txtFind.Focus();
                }
            }
        }

        private void chkShowRectangle_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkShowRectangle", chkShowRectangle.IsChecked.ToString());

            if (chkShowRectangle.IsChecked == true)
            {
                // Checked means Row mode, which the help text describes as drag selection over the
                // row number column, and a click outside the check box selector clears the
                // selection. Unchecked means MultipleRow mode, which keeps the selection.
                dataGrid1.SelectionMode = DevExpress.Xpf.Grid.MultiSelectMode.Row;
                dataview.RetainSelectionOnClickOutsideCheckBoxSelector = false;
            }
            else
            {
                dataGrid1.SelectionMode = DevExpress.Xpf.Grid.MultiSelectMode.MultipleRow;
                dataview.RetainSelectionOnClickOutsideCheckBoxSelector = true;
            }
        }

        private void CalculateStockQtyToBox(string _code = "")
        {
            if (m_helper.m_dtTable == null)
            {
                return;
            }
            // The unit conversion needs the stock column jqty, which only stock-bearing loads of
            // the table contain.
            if (m_helper.m_dtTable.Columns.Contains("jqty") == false)
            {
                return;
            }

            // Stock is refreshed first, for the given code or for all rows when _code is empty, so
            // that the filter and conversion below use current quantities.
            RefreshSheetStock(_code);

            bool bChk = false;

            if (m_cfgForm_Parent != null)
            {
                // The parent form's "재고0제외" setting wins, and this form's own value serves as its
                // default.
                bChk = bool.Parse(m_cfgForm_Parent.GetValue("재고0제외", m_cfgForm.GetValue("재고0제외", false.ToString())));
            }
            else
            {
                bChk = bool.Parse(m_cfgForm.GetValue("재고0제외", false.ToString()));
            }

            if (bChk == true)
            {
                //0인것제거
                DataRow[] rows = m_helper.m_dtTable.Select("jqty = 0");
                // m_bBtnSelectYn is held true while the zero-stock rows are removed and cleared
                // afterwards.
                m_bBtnSelectYn = true;
                foreach (DataRow row in rows)
                {
                    m_helper.m_dtTable.Rows.Remove(row);
                }

                m_bBtnSelectYn = false;
            }

            int iRow = 0;
            double dValue;
            double dBowl = 0;
            double dBox = 0;
            double dPiece = 0;
            int iBowlPackQty;
            int iPackQty;

            if (_code == "")
            {
                for (iRow = 0; iRow < m_helper.m_dtTable.Rows.Count; iRow++)
                {
                    dValue = 0;
                    dBowl = 0;
                    dBox = 0;
                    dPiece = 0;
                    iBowlPackQty = 0;
                    iPackQty = 0;

                    DataRow dr = m_helper.m_dtTable.Rows[iRow];
                    // jqty must hold a number in every row, because double.Parse throws on the
                    // empty text of a DBNull value.
                    dValue = double.Parse(dr["jqty"].ToString());
                    iBowlPackQty = GMod.ConvertToInt(dr["bowlpackqty"].ToString());
                    iPackQty = GMod.ConvertToInt(dr["packqty"].ToString());

                    if (GVar.IsBowlUse)
                    {
                        // The value returned in dPiece is written to box_jqty and the one in dBox
                        // to piece_jqty, following the out-argument order of
                        // GMod.CalculateQtyToBox.
                        GMod.CalculateQtyToBox(dValue, iPackQty, iBowlPackQty, out dPiece, out dBowl, out dBox);
                        dr["bowl_jqty"] = dBowl;
                        dr["box_jqty"] = dPiece;
                        dr["piece_jqty"] = dBox;
                    }
                    else
                    {
                        // Without bowl units only the pack quantity is used, and bowl_jqty is not
                        // touched.
                        GMod.CalculateQtyToBox(dValue, iPackQty, out dPiece, out dBox);
                        dr["box_jqty"] = dPiece;
                        dr["piece_jqty"] = dBox;
                    }

                    // Accepting the changes keeps the derived columns from marking rows as edited.
                    dr.AcceptChanges();
                }
            }
            else
            {
                // code is compared as a number, and only the first matching row is converted. If
                // that row was just dropped for having zero stock, nothing is computed.
                DataRow[] rows = m_helper.m_dtTable.Select("code = " + _code);
                if (rows.Length > 0)
                {
                    dValue = 0;
                    iBowlPackQty = 0;
                    iPackQty = 0;
                    
                    dValue = double.Parse(rows[0]["jqty"].ToString());
                    iBowlPackQty = GMod.ConvertToInt(rows[0]["bowlpackqty"].ToString());
                    iPackQty = GMod.ConvertToInt(rows[0]["packqty"].ToString());

                    if (GVar.IsBowlUse)
                    {
                        GMod.CalculateQtyToBox(dValue, iPackQty, iBowlPackQty, out dPiece, out dBowl, out dBox);
                        rows[0]["bowl_jqty"] = dBowl;
                        rows[0]["box_jqty"] = dPiece;
                        rows[0]["piece_jqty"] = dBox;
                    }
                    else
                    {
                        GMod.CalculateQtyToBox(dValue, iPackQty, out dPiece, out dBox);
                        rows[0]["box_jqty"] = dPiece;
                        rows[0]["piece_jqty"] = dBox;
                    }

                    rows[0].AcceptChanges();
                }
            }
        }

        private void btnShowRectangleHelp_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation("--블록지정기능--\n\n1. 좌측 순번이 나오는 필드에 마우스 드래그를\n   하면 상품을 다중선택 할 수 있습니다.\n\n2. Ctrl버튼 누른 채로는 마우스 드래그가 지원하지 않습니다. \n   Ctrl버튼 + 선택은 기존선택값을 유지하고\n   추가로 선택을 할수 있는 기능입니다.\n\n3. Shift버튼 누른 채로는 마우스 드래그가 지원하지 않습니다. \n   Shift버튼 + 선택시 범위선택이 가능합니다. ", "블록지정안내");
        }

        private void cmbMaker_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // m_SearchMakerYn is false while btnMaker_S_Click refills the combo, so that refill
            // starts no query of its own.
            if (m_SearchMakerYn == false)
            {
                return;
            }

            if (e.RemovedItems.Count == 0 || cmbMaker.Items.Count == 0)
            {
                return;
            }

            // With the AddonAskjay add-on, maker changes made while the search text is being
            // changed are ignored.
            if (GVar.ConfigDB.AddonAskjay && m_bIsTxtFindChanging == true)
            {
                return;
            }

            if (cmbMaker.SelectedValue != null)
            {
                m_cfgForm.SetValue("cmbMaker", cmbMaker.SelectedValue.ToString());
            }
            else
            {
                // Without a selection the stored maker code is kept, defaulting to "-1".
                m_cfgForm.SetValue("cmbMaker", m_cfgForm.GetValue("cmbMaker", "-1"));
            }

            // Raising ClickEvent runs the query button's Click handler as if the user had pressed
            // it.
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void visibleSetOfOfflineMode()
        {
            // The buttons are only hidden, not disabled, and Hidden keeps their layout space.
            btnAdd.Visibility = Visibility.Hidden; //추가
            btnCopy.Visibility = Visibility.Hidden;//복사(수정)
            btnEdit.Visibility = Visibility.Hidden; //변경
            btnMaker_S.Visibility = Visibility.Hidden; //업체관리
        }

        private void btnMaker_S_Click(object sender, RoutedEventArgs e)
        {
            // The dialog is owned by this window's owner rather than by this window.
            ProductMakerManageWindow frmProductMakerManageWindow = new ProductMakerManageWindow(ProductMakerOrUnit.MAKER_MANGE, true);
            frmProductMakerManageWindow.Owner = this.Owner;

            if (frmProductMakerManageWindow.ShowDialog() == true)
            {
                // The maker combo handler is muted while the combo is refilled and reselected, and
                // RefreshSheet then reloads the grid once before the handler is turned back on.
                m_SearchMakerYn = false;

                // The refill keeps the current selection, and the code returned by the dialog then
                // replaces it.
                FillComboBoxUtil.Fill(cmbMaker, ProductMakerTable.GetFillComboBoxData(),
           FillComboBoxUtil.TopItemType.ALL, cmbMaker.SelectedValue);
                cmbMaker.SelectedValue = frmProductMakerManageWindow.Code_Result;
                m_cfgForm.SetValue("cmbMaker", frmProductMakerManageWindow.Code_Result.ToString());
                RefreshSheet(false);

                m_SearchMakerYn = true;
            }
        }

        private void Window_StateChanged(object sender, EventArgs e)
        {
            if(this.WindowState == System.Windows.WindowState.Maximized)
            {
                // When maximized, the height is capped to m_dMaxHeight, the value the location
                // handler sets to a screen's working-area height.
                this.MaxHeight = m_dMaxHeight;
            }
        }

        private void Window_LocationChanged(object sender, EventArgs e)
        {
            int widths = 0;
            // The screens are taken as lying side by side from left to right, and their widths are
            // summed until the total passes the window's horizontal center. With two 1920-wide
            // screens and a window at Left 2500 and Width 800, the center is at 2900: 1920 falls
            // short and 3840 reaches it, so the second screen's height applies. If no total
            // reaches the center, MaxHeight stays as it was.
            foreach (var screen in screens)
            {
                widths += screen.WorkingArea.Width;
                if (widths >= this.Left + (this.Width / 2))
                {
                    this.MaxHeight = screen.WorkingArea.Height;
                    break;
                }
            }
        }

        /// <summary>
        /// 창고
        /// </summary>
        private void InitStoreHouses()
        {
            // Loads the storehouses linked to office m_iOcode, ordered by code, into
            // m_dtStoreHouses; m_iOcode is placed in the SQL as a number.
            string strSql = string.Empty;
            strSql = "";
            strSql = "SELECT b.code, b.name";
            strSql += " FROM office_x_storehouse AS a";
            strSql += " INNER JOIN storehouses AS b ON a.scode = b.code";
            strSql += " WHERE";
            strSql += " a.ocode = " + m_iOcode;
            strSql += " ORDER BY b.code";
            m_dtStoreHouses = GVar.Db.GetDataTable(strSql, true, false);
        }
    }
}
