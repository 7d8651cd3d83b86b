/*
 * Runs the category tree and result grid of a quick product search window. It expands and
 * collapses the tree, focuses the tree node for a product code, turns a tree selection into a
 * product combo value, sorts the grid with custom rules, pins grid columns, applies the option
 * dialog and opens copy windows. Many handlers rerun the search by raising the query button's
 * Click event instead of calling a query method, so whatever that button does runs for each of
 * them. State is shared through m_cfgForm keys that handlers write and later read back, such as
 * "cmbProduct", "expander1", "정렬기준" and "상품명병합". The flag m_NoSelTreeYn lets the tree handler
 * ignore the nested selection change that its own refocusing triggers.
 */
namespace J3Main
{
    using DevExpress.Xpf.Grid;
    using J3Main.BaseClasses;
    using J3Main.DbObject;
    using J3Main.Modules;
    using J3Main.Properties;
    using J3Main.UserControls;
    using MjLib;
    using MjWpfControls;
    using MjWpfForms;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Threading;

    /// <summary>
    /// ProductFindWindow_Quick.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductFindWindow_Quick : Window, IFindWindow
    {
        /// <summary>
        /// Expands every tree item that has children, depth-first. WPF creates child containers
        /// lazily after IsExpanded is set. When they are not ready yet, a one-shot StatusChanged
        /// handler waits for ContainersGenerated, recurses, then detaches itself. Items whose
        /// container is still null are skipped.
        /// </summary>
        private void SearchExpandSubContainers(ItemsControl parentContainer)
        {
            foreach (object item in parentContainer.Items)
            {
                TreeViewItem currentContainer = parentContainer.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;

                if (currentContainer != null && currentContainer.Items.Count > 0)
                {
                    {
                        currentContainer.IsExpanded = true;

                        if (currentContainer.ItemContainerGenerator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                        {
                            // eh is declared as null first so the lambda can refer to itself and
                            // unsubscribe.
                            EventHandler eh = null;
                            eh = delegate (object a, EventArgs b)
                            {
                                // The generator can pass through other statuses first; the handler
                                // ignores those and stays attached until generation finishes.
                                if (currentContainer.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                                {
                                    this.SearchExpandSubContainers(currentContainer);
                                    currentContainer.ItemContainerGenerator.StatusChanged -= eh;
                                }
                            };
                            currentContainer.ItemContainerGenerator.StatusChanged += eh;
                        }
                        else
                        {
                            this.SearchExpandSubContainers(currentContainer);
                        }
                    }
                }
            }
        }
        private void FindFocus_M(string CodeToFind)
        {
            // "-1" stands for no product filter, so the tree is reset by collapsing and
            // re-expanding it rather than searched.
            if (CodeToFind == "-1")
            {
                NotExpandSubContainers(trvProt);
                ExpandSubContainers(trvProt);
                return;
            }

            // Node codes are compared at full nine-character length. For example, "123" becomes
            // "123000000" and "123456" becomes "123456000"; a code of nine or more characters is
            // unchanged.
            CodeToFind = CodeToFind.PadRight(9, '0');

            foreach (object item in this.trvProt.Items)
            {
                // Only top-level items whose containers are already realized are searched.
                TreeViewItem currentContainer = this.trvProt.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;
                if (currentContainer != null)
                {
                    this.FindFocus_D(currentContainer, CodeToFind);
                }
            }
        }
        /// <summary>
        /// Walks the tree depth-first and recurses into each realized child before testing the item
        /// itself. Every TreeViewItem whose TreeDataObject header has a matching self_code is
        /// expanded, selected and focused. A TreeView holds one selection, so the last match in
        /// traversal order keeps it.
        /// </summary>
        private void FindFocus_D(ItemsControl items, string CodeToFind)
        {
            foreach (object item in items.Items)
            {
                ItemsControl currentContainer = items.ItemContainerGenerator.ContainerFromItem(item) as ItemsControl;

                if (currentContainer != null)
                {
                    this.FindFocus_D(currentContainer, CodeToFind);
                }

                TreeViewItem tvi = currentContainer as TreeViewItem;
                if (tvi != null)
                {
                    if ((tvi.Header as TreeDataObject).self_code == CodeToFind)
                    {
                        tvi.IsExpanded = true;
                        tvi.IsSelected = true;
                        tvi.Focus();
                    }
                }
            }
        }
        #region Tree 관련 ..

        private void expander1_Collapsed(object sender, RoutedEventArgs e)
        {
            // Both expander handlers store the new state first, because ExpanderTree lays out the
            // panel from the stored value rather than from the control.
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
            // When the tree is shown, the column gets its saved width (default "230") through the
            // m_glc GridLength converter. The tree is loaded only on the first expansion, when
            // trvProt has no items yet.
            if (bool.Parse(m_cfgForm.GetValue("expander1", false.ToString())) == true)
            {
                cdf_Tree.Width = (GridLength)m_glc.ConvertFromString(m_cfgForm.GetValue("cdf_Tree", "230").ToString());
                gridSplitter1.IsEnabled = true;

                if (trvProt.Items.Count == 0)
                {
                    RefreshTree();

                    ExpandSubContainers(trvProt);
                }
            }
            else
            {
                // When the tree is collapsed, an 8-unit column remains and the splitter is
                // disabled so it cannot be dragged open.
                cdf_Tree.Width = (GridLength)m_glc.ConvertFromString("8");
                gridSplitter1.IsEnabled = false;
            }
        }

        private void trvProt_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // The flag is consumed once: the nested selection change caused by this handler's own
            // FindFocus_M call clears it and returns without querying again.
            if (m_NoSelComboYn == true) return;

            if (m_NoSelTreeYn == true)
            {
                m_NoSelTreeYn = false;
                return;
            }

            TreeDataObject item = trvProt.SelectedItem as TreeDataObject;
            // Turns the node into a combo value by truncating self_code to its level's prefix:
            // level 0 keeps 3 characters, level 1 keeps 6 and level 2 keeps 9. For example, level
            // 1 "123456000" gives "123456". Substring requires self_code to be at least that long.
            string code = item.self_code.ToString();
            int lv = item.lv;

            // Set before the combo is changed and the tree is refocused, so the selection change
            // raised inside FindFocus_M returns early.
            m_NoSelTreeYn = true;

            // An empty code selects -1, which FindFocus_M later treats as no product filter.
            if (code == "")
                cmbProduct.SelectedValue = -1;
            else
            {
                switch (lv)
                {
                    case 0:
                        code = code.Substring(0, 3);
                        break;

                    case 1:
                        code = code.Substring(0, 6);
                        break;

                    case 2:
                        code = code.Substring(0, 9);
                        break;

                    default:
                        break;
                }

                cmbProduct.SelectedValue = code;
            }

            if (cmbProduct.SelectedValue != null)
            {
                m_cfgForm.SetValue("cmbProduct", cmbProduct.SelectedValue.ToString());
            }
            else
            {
                // When the combo has no value, for example because the code is not among its
                // items, the previously stored value is written back unchanged.
                m_cfgForm.SetValue("cmbProduct", m_cfgForm.GetValue("cmbProduct", "-1"));
            }


            if (this.cmbProduct.SelectedValue != null)
            {
                this.btnQuery.RaiseEvent(
                    new RoutedEventArgs(Button.ClickEvent));

                // FindFocus_M pads the stored prefix back to nine characters and reselects that
                // node after the query has been raised.
                FindFocus_M(m_cfgForm.GetValue("cmbProduct", "-1").ToString());
            }

            // Cleared here as well, in case FindFocus_M selected nothing and the nested handler
            // never ran.
            m_NoSelTreeYn = false;
        }

        private void trvProt_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter moves keyboard focus from the tree into the grid view.
            if (e.Key == Key.Return)
                dataGrid1.View.Focus();
        }

        #endregion

        #region 헤더 클릭 시 소팅 된 건지 체크하는 방법(글자 확인)

        private void dataGrid1_EndSorting(object sender, RoutedEventArgs e)
        {
            // bSortChanged is set on both the end of sorting and a header click. iVisibleIndex
            // keeps the clicked column's position.
            bSortChanged = true;
        }

        private void dataview_ColumnHeaderClick(object sender, ColumnHeaderClickEventArgs e)
        {
            iVisibleIndex = e.Column.VisibleIndex;
            bSortChanged = true;
        }

        #endregion

        #region 재고별도 관련...

        private void dataGrid1_CustomColumnSort(object sender, DevExpress.Xpf.Grid.CustomColumnSortEventArgs e)
        {
            // Columns other than "color_display" return with Handled left false, so the grid uses
            // its default sort for them.
            if (e.Column == null || e.Column.FieldName != "color_display")
            {
                return;
            }

            // The display column is ordered by the integer "color_code" of each row rather than by
            // its text, so code 2 sorts before code 10.
            int x = Convert.ToInt32(dataGrid1.GetCellValueByListIndex(e.ListSourceRowIndex1, "color_code"));
            int y = Convert.ToInt32(dataGrid1.GetCellValueByListIndex(e.ListSourceRowIndex2, "color_code"));

            e.Result = x.CompareTo(y);
            e.Handled = true;
        }

        #endregion

        private void chkSelectedOnly_Click(object sender, RoutedEventArgs e)
        {
            // When checked, the five text filters are blanked only for the duration of the raised
            // query and then restored. The query runs without them, while the user's entries stay
            // in the boxes.
            if (chkSelectedOnly.IsChecked == true)
            {
                //조건 비우기.
                string bak_find = txtFind.Text;
                txtFind.Text = string.Empty;
                string bak_pname = txtPname.Text;
                txtPname.Text = string.Empty;
                string bak_pnorm = txtPnorm.Text;
                txtPnorm.Text = string.Empty;
                string bak_premarks = txtRemarks.Text;
                txtRemarks.Text = string.Empty;
                string bak_loadplace = txtLoadplace.Text;
                txtLoadplace.Text = string.Empty;

                // RaiseEvent runs the Click handlers synchronously, so they run while the boxes
                // are still blank.
                this.btnQuery.RaiseEvent(
                    new RoutedEventArgs(Button.ClickEvent));

                txtFind.Text = bak_find;
                txtPname.Text = bak_pname;
                txtPnorm.Text = bak_pnorm;
                txtRemarks.Text = bak_premarks;
                txtLoadplace.Text = bak_loadplace;
            }
            else
            {
                this.btnQuery.RaiseEvent(
                    new RoutedEventArgs(Button.ClickEvent));
            }
        }

        private void dataview_GotFocus(object sender, RoutedEventArgs e)
        {
            // Opens the cell editor only on the first focus that arrives with rows loaded and no
            // active editor. bGotFocusFirst latches so later focus changes do not reopen it.
            if (m_helper.m_dtTable != null &&
                m_helper.m_dtTable.Rows.Count > 0 &&
                bGotFocusFirst == false &&
                dataview.ActiveEditor == null)
            {
                dataview.ShowEditor();
                bGotFocusFirst = true;
            }
        }

        private void cmbOrderBy_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A change with no removed items, such as the first selection, is ignored.
            if (e.RemovedItems.Count == 0)
                return;

            // While "상품명병합" is stored as "True", only index 1 is accepted. Any other choice
            // triggers a message and a revert to the saved "정렬기준". The comparison is an exact
            // string match against bool.ToString output.
            if (m_cfgForm.GetValue("상품명병합", "false") == true.ToString() &&
                cmbOrderBy.SelectedIndex != 1)
            {
                MsgBox.ShowInformation(this, J3Main.Properties.Resources.Str05872, GMod.GetApplicationProductName());

                // The handler is detached during the revert so that setting SelectedIndex does not
                // re-enter it and show the message again.
                cmbOrderBy.SelectionChanged -= cmbOrderBy_SelectionChanged;
                cmbOrderBy.SelectedIndex = int.Parse(m_cfgForm.GetValue("정렬기준", "0"));
                cmbOrderBy.SelectionChanged += cmbOrderBy_SelectionChanged;
                return;
            }

            m_cfgForm.SetValue("정렬기준", cmbOrderBy.SelectedIndex.ToString());

            this.btnQuery.RaiseEvent(
                new RoutedEventArgs(Button.ClickEvent));
        }

        #region PreviewKeyDown(엔터시 바로 검색 가능하게 한다.)

        private void txtPname_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in any of these boxes clicks the query button. Handled stops the key from
            // being processed further.
            if (e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
            }
        }

        private void txtPnorm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
            }
        }

        private void txtRemarks_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
            }
        }

        #endregion

        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            // The merge setting is read before the dialog opens, so a change made inside the
            // dialog can be detected afterwards.
            bool bMerge = bool.Parse(m_cfgForm.GetValue("상품명병합", "false"));

            ProductFindOptionWindow wnd =
                new ProductFindOptionWindow(m_cfgForm, m_cfgForm_Parent) { Owner = this };

            if (wnd.ShowDialog() == true)
            {
                searchLimitBox.Setting(m_cfgForm);

                if (bMerge != bool.Parse(m_cfgForm.GetValue("상품명병합", "false")))
                {
                    // Setting SelectedIndex to 1 raises cmbOrderBy_SelectionChanged, which stores
                    // "정렬기준" and raises the query itself.
                    if (m_cfgForm.GetValue("상품명병합", "false") == true.ToString() &&
                        cmbOrderBy.SelectedIndex != 1)
                    {
                        cmbOrderBy.SelectedIndex = 1;
                    }

                    // The query is raised only when the merge setting changed; otherwise only the
                    // sort index is adjusted.
                    this.btnQuery.RaiseEvent(
                        new RoutedEventArgs(Button.ClickEvent));
                }
                else
                {
                    if (m_cfgForm.GetValue("상품명병합", "false") == true.ToString() &&
                        cmbOrderBy.SelectedIndex != 1)
                    {
                        cmbOrderBy.SelectedIndex = 1;
                    }
                }

                #region FindCfm - '재고0제외'

                // A parent configuration, when present, takes precedence, with this window's value
                // as its default. Any stored value other than "False" checks the box.
                if (m_cfgForm_Parent != null)
                {
                    string s1 = m_cfgForm.GetValue("재고0제외", false.ToString());
                    string s2 = m_cfgForm_Parent.GetValue("재고0제외", s1);
                    if (s2 == false.ToString())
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
                    string s1 = m_cfgForm.GetValue("재고0제외", false.ToString());

                    if (s1 == false.ToString())
                    {
                        chkViewZero.IsChecked = false;
                    }
                    else
                    {
                        chkViewZero.IsChecked = true;
                    }
                }

                #endregion

                // The product sort setting is reread, and the sheet is refreshed after every
                // confirmed dialog.
                m_iSelectSort = int.Parse(m_cfgForm.GetValue("상품등록순서", "0"));
                RefreshSheet(false);
            }
        }

        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            bool IsFocusedRowGo = true;
            // The source product comes from the focused row's key. When there is no focused row,
            // it comes from the sole selected item, if exactly one item is selected.
            string Code = GetRowKey(dataGrid1.View.FocusedRowHandle);

            if (Code == null && dataGrid1.SelectedItems.Count == 1)
            {
                IsFocusedRowGo = false;

                foreach (var item in dataGrid1.SelectedItems)
                {
                    Code = (item as DataRowView).Row["code"].ToString();
                }
            }

            if (Code == null)
            {
                MessageBox.Show(J3Main.Properties.Resources.MSG_COPY_SELECT);
                return;
            }

            DataRow drSelected;
            if (IsFocusedRowGo == true)
            {
                // The focused row is read from the grid itself, because sorting and the bound
                // table can make handles differ from positions in m_dtTable.
                drSelected = (dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView).Row;
            }
            else
            {
                // Rows.Find needs a primary key on m_dtTable and returns null when the code is
                // absent.
                drSelected = m_helper.m_dtTable.Rows.Find(Code);
            }

            // set_yn "1" opens the set copy window only when sets are enabled, and "2" is refused
            // with a message. Any other value opens the regular copy window. Both windows call
            // SaveWindowHandler after a save.
            if (drSelected["set_yn"].ToString() == "1")
            {
                if (m_bSetUseYn == true)
                {
                    if (new ProductSetSaveWindow(SaveMode.COPY, 1, "")
                    {
                        Owner = this.Owner,

                        Code = Code,
                        CallerHandler = new SaveWindowDelegate(SaveWindowHandler)
                    }.ShowDialog() != true)
                    {
                        return;
                    }
                }
                else
                {
                    MessageBox.Show(J3Main.Properties.Resources.Str05874, J3Main.Properties.Resources.Str01055);
                    return;
                }
            }
            else
            {
                if(drSelected["set_yn"].ToString() == "2")
                {
                    MessageBox.Show(J3Main.Properties.Resources.Str05873,J3Main.Properties.Resources.Str01055);
                    return;
                }

                ProductSaveWindow wnd = new ProductSaveWindow(SaveMode.COPY)
                {
                    Owner = this.Owner,

                    Code = Code,
                    CallerHandler = new SaveWindowDelegate(this.SaveWindowHandler)
                };

                wnd.ShowDialog();
            }
        }

        private string GetRowKey(int _rowHandle)
        {
            // Negative handles, which cover no focused row and group rows, yield null instead of a
            // key.
            if (_rowHandle < 0)
            {
                return null;
            }

            return (dataGrid1.GetRow(_rowHandle) as DataRowView).Row[this.m_dbObject.KeyField].ToString();
        }

        private void SaveWindowHandler(string _code, SaveMode _saveMode)
        {
            // After a save, the saved row is refreshed first, then the products linked through
            // boru_code and box_code are refreshed.
            RefreshSheetRow(_code, _saveMode);

            string q = "select boru_code from product_m where code = '" + GVar.Db.AddSlashes(_code) + "'";
            string Code_Boru = GVar.Db.ExecuteScalar(q, false);

            // An empty or null scalar means the product has no linked product, and nothing more is
            // refreshed.
            if (Code_Boru != string.Empty && Code_Boru != null)
            {
                // A linked row not yet in the sheet is added (ADDNEW); one already there is
                // updated (EDIT).
                RefreshSheetRow(Code_Boru, m_helper.m_dtTable.Select("code = " + Code_Boru).Length > 0 ? SaveMode.EDIT : SaveMode.ADDNEW);
            }

            // box_code is handled the same way as boru_code above.
            q = "select box_code from product_m where code = '" + GVar.Db.AddSlashes(_code) + "'";
            string Code_Box = GVar.Db.ExecuteScalar(q, false);

            if (Code_Box != string.Empty && Code_Box != null)
            {
                RefreshSheetRow(Code_Box, m_helper.m_dtTable.Select("code = " + Code_Box).Length > 0 ? SaveMode.EDIT : SaveMode.ADDNEW);
            }
        }

        private void chkFixColumn_Click(object sender, RoutedEventArgs e)
        {
            // The state is stored as IsChecked.ToString(). Only true pins the columns, so an
            // unchecked or null state unpins them.
            m_cfgForm.SetValue("chkFixColumn", this.chkFixColumn.IsChecked.ToString());

            if (chkFixColumn.IsChecked == true)
            {
                SetFixColumn(true);
            }
            else
            {
                SetFixColumn(false);
            }
        }

        /// <summary>
        /// 그리드 컬럼 고정상태설정
        /// </summary>
        /// <param name="_bFixYn">고정여부</param>
        private void SetFixColumn(bool _bFixYn)
        {
            // All ten field names must exist in the grid. GetColumnByFieldName returns null for an
            // unknown name, and setting Fixed on it would throw.
            if (_bFixYn)
            {
                this.dataGrid1.Columns.GetColumnByFieldName("code").Fixed = FixedStyle.Left;
                this.dataGrid1.Columns.GetColumnByFieldName("code1").Fixed = FixedStyle.Left;
                this.dataGrid1.Columns.GetColumnByFieldName("qty").Fixed = FixedStyle.Left;
                this.dataGrid1.Columns.GetColumnByFieldName("code2").Fixed = FixedStyle.Left;
                this.dataGrid1.Columns.GetColumnByFieldName("prod_cate_code").Fixed = FixedStyle.Left;
                this.dataGrid1.Columns.GetColumnByFieldName("name").Fixed = FixedStyle.Left;
                this.dataGrid1.Columns.GetColumnByFieldName("norm").Fixed = FixedStyle.Left;
                this.dataGrid1.Columns.GetColumnByFieldName("box").Fixed = FixedStyle.Left;
                this.dataGrid1.Columns.GetColumnByFieldName("bowl").Fixed = FixedStyle.Left;
                this.dataGrid1.Columns.GetColumnByFieldName("piece").Fixed = FixedStyle.Left;
            }
            else
            {
                this.dataGrid1.Columns.GetColumnByFieldName("piece").Fixed = FixedStyle.None;
                this.dataGrid1.Columns.GetColumnByFieldName("bowl").Fixed = FixedStyle.None;
                this.dataGrid1.Columns.GetColumnByFieldName("box").Fixed = FixedStyle.None;
                this.dataGrid1.Columns.GetColumnByFieldName("norm").Fixed = FixedStyle.None;
                this.dataGrid1.Columns.GetColumnByFieldName("name").Fixed = FixedStyle.None;
                this.dataGrid1.Columns.GetColumnByFieldName("prod_cate_code").Fixed = FixedStyle.None;
                this.dataGrid1.Columns.GetColumnByFieldName("code2").Fixed = FixedStyle.None;
                this.dataGrid1.Columns.GetColumnByFieldName("qty").Fixed = FixedStyle.None;
                this.dataGrid1.Columns.GetColumnByFieldName("code1").Fixed = FixedStyle.None;
                this.dataGrid1.Columns.GetColumnByFieldName("code").Fixed = FixedStyle.None;
            }
        }

        private void WelrarioModeChange()
        {
            // Without the license flag nothing changes. With it, Add and Copy are disabled and
            // collapsed, and nothing here turns them back on.
            if (!GVar.License.bWelrarioAgencyYn)
            {
                return;
            }

            btnAdd.IsEnabled = false;
            btnCopy.IsEnabled = false;

            btnAdd.Visibility = Visibility.Collapsed;
            btnCopy.Visibility = Visibility.Collapsed;
        }

        private void dataGridSum_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            try
            {
                // Picking a summary row filters the main grid to rows with the same name. The row
                // named by Str05875 restores the full table.
                var item = e.NewItem as DataRowView;
                if (item == null)
                {
                    return;
                }

                string sKey = item.Row["name"].ToString();
                if (m_helper.m_dtTable != null && m_helper.m_dtTable.Rows.Count > 0)
                {
                    if (sKey == J3Main.Properties.Resources.Str05875)
                    {
                        dataGrid1.ItemsSource = m_helper.m_dtTable;
                    }
                    else
                    {
                        // Single quotes are doubled to escape them inside the DataTable.Select
                        // string literal.
                        DataRow[] drs = m_helper.m_dtTable.Select(" name = '" + sKey.Replace("'", "''") + "'");
                        if (drs.Length > 0)
                        {
                            // The grid is then bound to a copy, so edits made while filtered do
                            // not reach m_dtTable. When no rows match, the grid keeps its previous
                            // source.
                            DataTable dt = drs.CopyToDataTable();
                            dataGrid1.ItemsSource = dt;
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
                // Enter in the category search box runs FindItem.
                FindItem();
            }
        }

        private void FindItem()
        {
            // Level-2 categories get a bracketed product count appended, such as "name[12]". The
            // count covers non-hidden products stocked for the login office, and office-hidden
            // rows are excluded only when m_bOfficeProdView is set.
            string q = " select case when a.lv = 2 then concat(a.name ,'[',(";
            q = q + " select count(*) as cnt from product_m as p ";
            q = q + " INNER JOIN product_d AS d ON p.code = d.pcode AND ";
            q = q + " d.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            q = q + " AND p.code <> 1  ";
            q = q + " AND p.hidden = 0";

            if (m_bOfficeProdView)
            {
                q = q + " AND d.hidden = 0";
            }

            q = q + " where p.prod_cate_code = a.code ";
            q = q + " ),']') else a.name end AS name, a.name as name_real ";
            q = q + " from product_category a";
            // The search text is passed through AddSlashes and matched as a substring of the
            // category name.
            q = q + " WHERE a.name like '%" + GVar.Db.AddSlashes(txtNameSearch.Text) + "%'";
            q = q + " order by a.code2 asc";

            DataTable dt = GVar.Db.GetDataTable(q, true, false);

            m_ProductCategory = new string[dt.Rows.Count];

            // The whole tree is expanded first so that FindAll can reach nested containers. Levels
            // still being generated finish expanding later through StatusChanged.
            SearchExpandSubContainers(trvProt);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];

                foreach (object item in this.trvProt.Items)
                {
                    TreeViewItem currentContainer = this.trvProt.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;
                    if (currentContainer != null)
                    {
                        this.FindAll(currentContainer, dr["name"].ToString());
                    }
                }

                // m_ProductCategory is sized for every result row.
                m_ProductCategory[i] = dr["name"].ToString();

                // The loop ends after the first row, so FindAll runs only for the first matching
                // category and only index 0 of m_ProductCategory is filled.
                break;
            }
        }
    }
}
