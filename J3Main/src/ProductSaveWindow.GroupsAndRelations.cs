/*
 * Builds product name and norm combinations from up to three norm groups and feeds them one at a
 * time into the save form. It also manages the grid of related set products kept in
 * m_dtTable_ShopProdRel. For the norm groups, InitNormGroupAdd builds and previews the list once,
 * UpdateNormGroupProduct copies the next row into txtName and txtNorm, and
 * IsNormGroupProductMoreAdd tells whether rows remain; all three share the index, count, table and
 * progress fields that NormGroupProductAddClear resets. LoadShopProdRelTable fills the
 * related-product table keyed on pcode and appends a placeholder row with pcode -1. The grid
 * handlers fill rows from product search windows, and DbSaveShopProdRel writes every
 * non-placeholder row back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Data;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Properties;
using MjLib;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Editors;

namespace J3Main
{
    /// <summary>
    /// Interaction logic for ProductSaveWindow.xaml
    /// </summary>
    public partial class ProductSaveWindow : Window
    {
        #region === 규격 그룹을 이용한 상품 추가 ===
        /// <summary>
        /// Returns a table with pname and norm columns holding one row per combination of the
        /// selected items, with group 1 changing fastest. For example, g1 = [S, M] and g2 = [Red,
        /// Blue] give four rows in the order S/Red, M/Red, S/Blue, M/Blue.
        /// </summary>
        private DataTable GetNormGroupProductList()
        {
            var dt = new DataTable();
            dt.Columns.Add("pname");
            dt.Columns.Add("norm");

            var g1 = new List<string>();
            var g2 = new List<string>();
            var g3 = new List<string>();
            // A group contributes only when its combo box is set past the first entry; the
            // item_name of each item selected in the paired list is collected.
            if (this.cmbNormGroup1.SelectedIndex > 0)
            {
                foreach (System.Data.DataRowView item in this.cmbNormGroupItem1.SelectedItems)
                {
                    g1.Add(item["item_name"].ToString());
                }
            }
            if (this.cmbNormGroup2.SelectedIndex > 0)
            {
                foreach (System.Data.DataRowView item in this.cmbNormGroupItem2.SelectedItems)
                {
                    g2.Add(item["item_name"].ToString());
                }
            }
            if (this.cmbNormGroup3.SelectedIndex > 0)
            {
                foreach (System.Data.DataRowView item in this.cmbNormGroupItem3.SelectedItems)
                {
                    g3.Add(item["item_name"].ToString());
                }
            }
            // With nothing selected, the table is returned with its two columns and no rows, which
            // InitNormGroupAdd treats as nothing to add.
            if (g1.Count == 0 && g2.Count == 0 && g3.Count == 0)
                return dt;

            // The row count is the product of the non-empty group sizes; empty groups are skipped
            // rather than multiplying by zero, so sizes 2, 3 and 0 give 6 rows.
            int cnt = 1;
            if (g1.Count > 0)
                cnt *= g1.Count;
            if (g2.Count > 0)
                cnt *= g2.Count;
            if (g3.Count > 0)
                cnt *= g3.Count;

            // Each index points at the item of its group used in the current row; together they
            // act like the digits of a counter, each wrapping back to zero.
            int gi1 = 0, gi2 = 0, gi3 = 0;

            var isAddPname = chkProductNameAddNorm.IsChecked == true;
            var pname = txtName.Text;

            for (int i = 0; i < cnt; i++)
            {
                var row = dt.NewRow();

                var p = string.Empty;
                var n = string.Empty;
                if (g1.Count > 0)
                {
                    n += g1[gi1];
                    ++gi1;
                }
                if (g2.Count > 0)
                {
                    if (!string.IsNullOrEmpty(n))
                        n += "/";
                    n += g2[gi2];
                    // gi2 advances only after gi1 has stepped past the last item of group 1. When
                    // group 1 is empty, g1.Count - 1 is -1, so gi2 advances on every row.
                    if (g1.Count - 1 < gi1)
                        ++gi2;
                }
                if (g3.Count > 0)
                {
                    if (!string.IsNullOrEmpty(n))
                        n += "/";
                    n += g3[gi3];
                    // gi3 advances when the next lower non-empty group has just run past its end,
                    // which is group 2 if it has items and group 1 otherwise.
                    if (g2.Count > 0 ? g2.Count - 1 < gi2 : g1.Count - 1 < gi1)
                        ++gi3;
                }

                // With the checkbox ticked, the name becomes "name-norm", for example
                // "Shirt-S/Red"; the result is cut to 100 characters, while the norm is never cut.
                p = isAddPname ? pname + "-" + n : pname;
                if (p.Length > 100)
                    p = p.Substring(0, 100);

                row["pname"] = p;
                row["norm"] = n;

                dt.Rows.Add(row);

                // Indices that stepped past their group are wrapped to zero only after the row is
                // built, so the tests above can still see the overrun on this pass.
                if (g1.Count - 1 < gi1)
                    gi1 = 0;
                if (g2.Count - 1 < gi2)
                    gi2 = 0;
                if (g3.Count - 1 < gi3)
                    gi3 = 0;
            }

            return dt;
        }
        /// <summary>
        /// Returns true when there is a list of combinations to work through. The list is built
        /// only on the first call, while m_normGroupProductListTable is null, and the user must
        /// accept it in the preview dialog. An empty list or a cancelled preview clears all state
        /// and returns false.
        /// </summary>
        private bool InitNormGroupAdd()
        {
            if (this.m_normGroupProductListTable == null)
            {
                this.m_normGroupProductListTable = this.GetNormGroupProductList();
                this.m_normGroupProductIndex = 0;
                this.m_normGroupProductCnt = this.m_normGroupProductListTable.Rows.Count;

                if (this.m_normGroupProductCnt > 0)
                {
                    var win = new NormGroupAddProductListViewWindow(this.m_normGroupProductListTable) { Owner = this };
                    var ans = win.ShowDialog();
                    // ShowDialog returns a nullable bool, so only an explicit false counts as
                    // cancel.
                    if (ans == false)
                    {
                        this.NormGroupProductAddClear();
                        return false;
                    }

                    // Any earlier progress dialog is closed and replaced, so only one is shown,
                    // with the row count passed in as its total.
                    if (this.m_normGroupProgWin != null)
                    {
                        this.m_normGroupProgWin.Close();
                        this.m_normGroupProgWin = null;
                    }
                    this.m_normGroupProgWin = new MjWpfForms.ProgressDialog();
                    this.m_normGroupProgWin.Show(this, Properties.Resources.Str14130, this.m_normGroupProductCnt);

                    return true;
                }
                else
                {
                    this.NormGroupProductAddClear();
                    return false;
                }
            }
            else
            {
                // 이미 이전 추가에서 상품리스트를 만들었으므로 바로 저장 화면 전환
                return true;
            }
        }
        /// <summary>
        /// Moves the next combination into the form and advances the index, returning false and
        /// clearing state when no list is active. The row is read at the current index, so the
        /// index must be below the count, which IsNormGroupProductMoreAdd reports.
        /// </summary>
        private bool UpdateNormGroupProduct()
        {
            if (this.m_normGroupProductListTable != null && this.m_normGroupProductCnt > 0)
            {
                // The code is forced back to automatic and cleared, and so is the barcode when it
                // is automatic, so that no product reuses the codes of the one before.
                this.chkCode1Auto.IsChecked = true;
                this.txtCode1.Text = string.Empty;
                if (this.chkBcodeAuto.IsChecked == true)
                    this.txtPce_bcode1.Text = string.Empty;

                if (this.m_normGroupProductIndex > 0)  // 이전에 추가 처리 했다면, 데이터베이스에 처리가 동시에 이 윈도우가 이름을 유니크 검사를 하지 않도록...
                    this.m_dbObject.IsStopValidCaseUniqName = true;

                var row = this.m_normGroupProductListTable.Rows[this.m_normGroupProductIndex];
                
                this.txtName.Text = row["pname"].ToString();
                this.txtNorm.Text = row["norm"].ToString();

                // The index is advanced after the row is read, so from the second row on it is
                // above zero, which the uniqueness test above relies on.
                this.m_normGroupProductIndex++;

                if (this.m_normGroupProgWin != null)
                {
                    this.m_normGroupProgWin.Increase();
                }

                return true;
            }
            else
            {
                this.NormGroupProductAddClear();
                return false;
            }
        }
        /// <summary>
        /// Returns true while unread rows remain. Once the last row has been used it clears all
        /// shared state, so a false answer also ends the run.
        /// </summary>
        private bool IsNormGroupProductMoreAdd()
        {
            if (this.m_normGroupProductCnt > this.m_normGroupProductIndex)
            {
                return true;
            }
            else
            {
                this.NormGroupProductAddClear();

                return false;
            }
        }
        /// <summary>
        /// Resets every field the norm-group methods share. The table is disposed and set to null,
        /// so the next InitNormGroupAdd builds a fresh list instead of resuming.
        /// </summary>
        private void NormGroupProductAddClear()
        {
            // Turns name-uniqueness checking back on, which UpdateNormGroupProduct had turned off
            // from the second row on.
            this.m_dbObject.IsStopValidCaseUniqName = false;

            this.m_normGroupProductIndex = 0;
            this.m_normGroupProductCnt = 0;

            if (this.m_normGroupProgWin != null)
            {
                this.m_normGroupProgWin.Close();
            }

            if (this.m_normGroupProductListTable != null)
            {
                this.m_normGroupProductListTable.Dispose();
                this.m_normGroupProductListTable = null;
            }
        }
        #endregion === 규격 그룹을 이용한 상품 추가 ===

        private void btnHelpNormGroupAdd_Click(object sender, RoutedEventArgs e)
        {
            var msg = Properties.Resources.Str14125;
            // When m_bBoxUseYn is set, a second help text is added on a new line.
            if (this.m_bBoxUseYn)
            {
                msg += "\n" + Properties.Resources.Str14126;
            }
            MjLib.MsgBox.ShowInformation(msg, GMod.GetApplicationProductName());
        }

        private void btnHelpProductNameAddNorm_Click(object sender, RoutedEventArgs e)
        {
            MjLib.MsgBox.ShowInformation(Properties.Resources.Str14127, GMod.GetApplicationProductName());
        }

        #region === 세트 상품 내역 ===
        /// <summary>
        /// On Enter in the name column, a blank name with an editor open is handled specially;
        /// other keys, columns and states pass through untouched.
        /// </summary>
        private void tableView_Re_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if(dataGrid_Re.View.ActiveEditor == null)
                    return;

                if (new string[] { "name" }.Contains(dataGrid_Re.CurrentColumn.FieldName) == false)
                    return;

                string focusedText = string.Empty;
                string editorText = string.Empty;

                if (dataGrid_Re.GetFocusedValue() != null)
                {
                    focusedText = dataGrid_Re.GetFocusedValue().ToString();
                }
                if(dataGrid_Re.View.ActiveEditor != null && dataGrid_Re.View.ActiveEditor.EditValue != null)
                {
                    editorText = dataGrid_Re.View.ActiveEditor.EditValue.ToString();
                }

                // The editor value is set to 1 and then back to empty, so the editor ends up blank
                // but after a real change of value.
                if (focusedText == string.Empty && editorText == string.Empty)
                {
                    dataGrid_Re.View.ActiveEditor.EditValue = 1;
                    dataGrid_Re.View.ActiveEditor.EditValue = string.Empty;
                }
            }
        }

        /// <summary>
        /// Commits each edited cell straight into the row with AcceptChanges, which leaves the row
        /// Unchanged after its first edit.
        /// </summary>
        private void tableView_Re_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            #region Main Routine

            var newValue = e.Value;
            var row = ((e.Row as System.Data.DataRowView).Row);

            // A cleared cell gets the non-null default for the column's data type, written into
            // the row, so no DBNull reaches the table.
            if (newValue == System.DBNull.Value)
            {
                newValue = GVar.Db.GetDbNotNullValue(m_dtTable_ShopProdRel.Columns[e.Column.FieldName].DataType);
                row[e.Column.FieldName] = newValue;
            }

            // Both a reference test and Equals are used, so boxed values that compare equal still
            // count as no change.
            if (e.OldValue == newValue || e.OldValue.Equals(newValue))
                return;

            var rownum = dataGrid_Re.GetListIndexByRowHandle(e.RowHandle);

            // 추가 후 변경, 추가 중 변경
            if (row.RowState == DataRowState.Added)
            {
                // 이름을 벨류해서 추가 해야함...
                if (e.Column.FieldName != "name")
                    return;

                this.AddEmptyShopProdRelRow();
            }
            else if (row.RowState == DataRowState.Unchanged)
            {
                // A pending proposed version is committed with EndEdit before AcceptChanges below.
                if (row.HasVersion(DataRowVersion.Proposed))
                {
                    row.EndEdit();
                }
            }

            row.AcceptChanges();

            #endregion Main Routine
        }

        /// <summary>
        /// On the placeholder row (pcode -1) only the name column can be edited; the product fields
        /// come from the search done when the name is validated.
        /// </summary>
        private void tableView_Re_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            var drv = e.Row as System.Data.DataRowView;
            if (drv["pcode"].ToString() == "-1" && e.Column.FieldName != "name")
            {
                e.Cancel = true;
                return;
            }
        }

        /// <summary>
        /// SelectAll is queued on the dispatcher, so it runs after the current editor event has
        /// finished rather than inside it.
        /// </summary>
        private void tableView_Re_ShownEditor(object sender, EditorEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                e.Editor.SelectAll();
            }));
        }

        /// <summary>
        /// Treats the typed name as search text and opens one of three multi-select product search
        /// windows, chosen by two PC settings. The chosen products then fill the grid. For example,
        /// if A, B and C are chosen and A is already listed, a message reports A, B fills the
        /// current row, C is added as a new row, and validation passes with B's name shown.
        /// </summary>
        private void col_Re_cname_Validate(object sender, GridCellValidationEventArgs e)
        {
            System.Data.DataRow findedRow = null;

            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                var param = new ProductDalvazoFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                param.Ocode = GVar.LoginUser.OfficeCode;
                var findBox = new ProductTable.DataFind();
                param.IsAllowMultiSelect = true;
                m_prodFindedTable_Rel = TableBase.ShowMuitiFindWindow(findBox, param, Window.GetWindow(this));
            }
            else if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                var param = new ProductFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                param.Ocode = GVar.LoginUser.OfficeCode;
                var findBox = new ProductTable.DataFind();
                param.IsAllowMultiSelect = true;
                m_prodFindedTable_Rel = TableBase.ShowMuitiFindWindow(findBox, param, Window.GetWindow(this));
            }
            else
            {
                var param = new ProductInformalFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                param.Ocode = GVar.LoginUser.OfficeCode;
                var findBox = new ProductTable.DataFind();
                param.IsAllowMultiSelect = true;
                m_prodFindedTable_Rel = TableBase.ShowMuitiFindWindow(findBox, param, Window.GetWindow(this));
            }

            if (m_prodFindedTable_Rel != null && m_prodFindedTable_Rel.Rows.Count > 0)
            {
                var thisRow = ((e.Row as System.Data.DataRowView).Row);

                bool isValid = false;
                int i = 0;
                string setValueName = string.Empty;
                for (int j = 0; j < m_prodFindedTable_Rel.Rows.Count; j++)
                {
                    findedRow = m_prodFindedTable_Rel.Rows[j];

                    // Rows.Find works on the pcode primary key, so a product already in the list
                    // is rejected.
                    var findedRowI = m_dtTable_ShopProdRel.Rows.Find(findedRow["code"]);

                    if (findedRowI != null)
                    {
                        e.IsValid = false;
                        e.ErrorContent = Properties.Resources.Str05945;
                        MjLib.MsgBox.ShowInformation(e.ErrorContent.ToString(), "");
                    }
                    else
                    {
                        // The product being saved cannot be listed as a part of itself.
                        if (this.Code == findedRow["code"].ToString())
                        {
                            e.IsValid = false;
                            e.ErrorContent = Properties.Resources.Str14250;
                            MjLib.MsgBox.ShowInformation(e.ErrorContent.ToString(), "");
                        }
                        else
                        {
                            System.Data.DataRow drRow;
                            bool flag = false;

                            // The first accepted product overwrites the row being edited, often
                            // the placeholder; each further one goes into a new row.
                            if (i == 0)
                            {
                                drRow = thisRow;
                            }
                            else
                            {
                                drRow = m_dtTable_ShopProdRel.NewRow();
                                flag = true;
                            }

                            drRow["seq"] = 0;
                            drRow["pcode"] = findedRow["code"];
                            drRow["code1"] = findedRow["code1"];
                            drRow["code2"] = findedRow["code2"];
                            drRow["saleprice"] = findedRow["saleprice"];
                            drRow["buyprice"] = findedRow["buyprice"];
                            drRow["baseprice"] = findedRow["baseprice"];
                            drRow["norm"] = findedRow["norm"];
                            drRow["name"] = findedRow["name"];

                            if (flag)
                            {
                                m_dtTable_ShopProdRel.Rows.Add(drRow);
                            }

                            if (i == 0)
                            {
                                setValueName = findedRow["name"].ToString();
                            }

                            isValid = true;

                            ++i;
                        }
                    }
                }

                // When at least one product was accepted, a new empty placeholder row is added for
                // the next entry unless one is still there.
                if (isValid)
                {
                    // Any accepted product makes the cell valid, even when other chosen products
                    // were rejected and set IsValid to false on the way.
                    e.IsValid = true;
                    e.Handled = true;

                    dataGrid_Re.View.ActiveEditor.EditValue = setValueName;

                    m_bShopProdRelTouch = true;
                    if (m_dtTable_ShopProdRel.Rows.Find(-1) == null)
                        AddEmptyShopProdRelRow();

                    dataGrid_Re.RefreshData();
                }
            }
            else
            {
                // With nothing chosen, the editor closes; if Enter caused the validation, the
                // focus stays on the current cell instead of moving on.
                dataGrid_Re.View.HideEditor();
                if (dataGrid_Re.IsEnterKeyPressed == true)
                {
                    dataGrid_Re.StayCurrentCell(e);
                }
            }
        }
        private void ButtonEditSettingsShopProdRel_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            // Deferred with BeginInvoke, so the delete prompt opens after the button click has
            // been processed.
            this.Dispatcher.BeginInvoke(new Action(CellButtonClick_ShopProdRel));
        }

        private void dataGrid_Re_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            if (!this.IsLoaded)
                return;

            // Column skipping applies only to moves made with Enter, and not while the window is
            // loading.
            if (!System.Windows.Input.Keyboard.IsKeyDown(Key.Return) && dataGrid_Re.IsEnterKeyPressed == false)
            {
                return;
            }

            // A column that IsTabStopColumnAdd rejects is skipped by moving on to the next cell.
            if (IsTabStopColumnAdd(e.NewColumn.FieldName) == false)
            {
                (this.tableView_Re as TableView).MoveNextCell();
            }
        }
        #endregion === 세트 상품 내역 ===

        /// <summary>
        /// Writes the related-product list for Code. Rows are numbered with seq from 1 in grid
        /// order, and the placeholder is skipped, so three products and a placeholder give seq 1, 2
        /// and 3.
        /// </summary>
        private void DbSaveShopProdRel()
        {
            string selCmd = string.Empty;
            System.Data.DataTable sTable = null;
            System.Data.DataRow sRow = null;

            if (m_dtTable_ShopProdRel == null)
                return;

            // The query with pcode -1 yields a table with the shop_prod_rel columns, to which the
            // new rows are added.
            selCmd = "select * from shop_prod_rel where pcode = -1";
            sTable = GVar.Db.GetDataTable(selCmd, true, false);
            if (sTable == null)
                return;

            int waitNum = 1;
            for (int i = 0; i < m_dtTable_ShopProdRel.Rows.Count; i++)
            {
                var row = m_dtTable_ShopProdRel.Rows[i];

                // The cast requires pcode to be an int column, which AddEmptyShopProdRelRow's -1
                // matches.
                if ((int)row["pcode"] == -1)
                    continue;

                sRow = m_dbObject_ShopPordRel.GetNewRow(sTable);

                sRow["pcode"] = Code;
                sRow["rel_pcode"] = row["pcode"];
                sRow["seq"] = waitNum++;

                sRow.AcceptChanges();
            }

            if (sTable.Rows.Count > 0)
            {
                // A new product is inserted and an edited one is updated; on failure a message is
                // shown and the method returns.
                if (m_saveMode == SaveMode.ADDNEW)
                {
                    if (!m_dbObject_ShopPordRel.Mutil_Insert(sTable))
                    {
                        MessageBox.Show(Properties.Resources.Str14248, Properties.Resources.Str01055);
                        return;
                    }
                }
                else
                {
                    if (!m_dbObject_ShopPordRel.Mutil_Update(sTable))
                    {
                        MessageBox.Show(Properties.Resources.Str14248, Properties.Resources.Str01055);
                        return;
                    }
                }
            }
            else
            {
                // When an edited product has no related rows left, its stored relations are
                // deleted; Code must then parse as an int.
                if (m_saveMode == SaveMode.EDIT)
                {
                    m_dbObject_ShopPordRel.Mutil_Delete(Int32.Parse(Code));
                }
            }
        }
        /// <summary>
        /// Reloads the related products of Code, with code, names, norm and the current office's
        /// prices, in seq order. A Code that is not a number queries pcode -1.
        /// </summary>
        private void LoadShopProdRelTable()
        {
            int pcode;
            string cmd = "SELECT ";
            cmd += " s.rel_pcode AS pcode, s.seq AS seq, ";
            cmd += " m.code1, m.code2, m.name, d.saleprice, d.buyprice, d.baseprice";
            cmd += " , m.norm";
            cmd += " FROM shop_prod_rel AS s";
            cmd += " INNER JOIN product_m AS m ON s.rel_pcode = m.code";
            cmd += " INNER JOIN product_d AS d ON m.code = d.pcode AND d.ocode = " + GVar.LoginUser.OfficeCode;
            cmd += " WHERE";
            cmd += " s.pcode = " + (int.TryParse(Code, out pcode) ? pcode.ToString() : "-1");
            cmd += " ORDER BY s.seq, s.rel_pcode";

            if (m_dtTable_ShopProdRel != null)
            {
                m_dtTable_ShopProdRel.Dispose();
            }
            m_dtTable_ShopProdRel = GVar.Db.GetDataTable(cmd, true, false);
            // The pcode primary key is what lets Rows.Find look up products by code and find the
            // placeholder by -1.
            GVar.Db.CreateTablePrimaryKey(m_dtTable_ShopProdRel, new string[] { "pcode" });
            this.dataGrid_Re.ItemsSource = m_dtTable_ShopProdRel;

            this.AddEmptyShopProdRelRow();
        }

        #region == 편리 기능들 ==

        /// <summary>
        /// Appends the placeholder row with pcode -1. Since pcode is the primary key, a second
        /// placeholder would break the key constraint, so callers check Find(-1) or add one only
        /// after the old placeholder has been filled.
        /// </summary>
        private void AddEmptyShopProdRelRow()
        {
            var row = m_dtTable_ShopProdRel.NewRow();
            row["name"] = "";
            row["pcode"] = -1;
            row["seq"] = 0;
            m_dtTable_ShopProdRel.Rows.Add(row);
        }
        #endregion == 편리 기능들 ==

        #region Cell button Click

        /// <summary>
        /// Deletes the focused related product after a Yes/No prompt; a negative row handle or the
        /// placeholder row is ignored.
        /// </summary>
        private void CellButtonClick_ShopProdRel()
        {
            if (dataGrid_Re.View.FocusedRowHandle < 0)
                return;
            int rowNum = dataGrid_Re.GetListIndexByRowHandle(dataGrid_Re.View.FocusedRowHandle);
            // The focused row handle is converted to its index into the table.
            var baseUnityRow = m_dtTable_ShopProdRel.Rows[rowNum];

            if (baseUnityRow["pcode"].ToString() == "-1")
            {
                return;
            }

            if (MessageBox.Show(Properties.Resources.Str05946, Properties.Resources.Str14249, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
            {
                return;
            }

            GVar.Db.DataRowDelete(m_dtTable_ShopProdRel, baseUnityRow["pcode"].ToString());

            // Row 를 추가한다..., seq 표시도 되고, 마지막에 엔터키를 쳤을 때, 상품검색창이 호출되지 않도록..
            m_dtTable_ShopProdRel.AcceptChanges();
            // SetAdded needs an Unchanged row, which the AcceptChanges call above ensures; as an
            // Added row, its next name edit takes the Added path in tableView_Re_CellValueChanged.
            m_dtTable_ShopProdRel.Rows[m_dtTable_ShopProdRel.Rows.Count - 1].SetAdded();

            (dataGrid_Re.View as System.Windows.UIElement).Focus();

            // Marks the related list as changed, as a successful validation does too.
            m_bShopProdRelTouch = true;
        }
        #endregion
    }
}
