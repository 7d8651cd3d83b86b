/*
 * Handles the shop product screen's three open-market code grids and its grid of linked products.
 * Edits in the open-market grids are routed by grid name to a backing DataTable and store list. A
 * blank entry row is appended once a new row's om_pcode is filled, and other cells stay locked
 * until then. The linked-product table keeps a placeholder row with pcode -1. Validating its name
 * opens a product search whose picks fill the placeholder and add rows, the cell button deletes a
 * link, and DbSaveShopProdRel writes the links loaded by LoadShopProdRelTable back to
 * shop_prod_rel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using DevExpress.Xpf.Editors;
using MjWpfForms;
using MjWpfControls;
using DevExpress.Xpf.Grid;
using J3Main.BaseClasses;
using J3Main.DbObject;
using MjLib;

namespace J3Main
{
    public partial class ProductSetSaveWindow : Window
    {
        /// <summary>
        /// One handler serves all three open-market grids, so it first finds which grid raised the
        /// edit by walking up from the view.
        /// </summary>
        private void tableView_OpenMarket_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            object value = e.Value;
            DataRow row = (e.Row as DataRowView).Row;
            DataTable dt = null;

            List<StoreItem> storeItems = new List<StoreItem>();

            if (sender is TableView)
            {
                DependencyObject parent = sender as TableView;

                // The loop stops at the first MjDataGrid ancestor, or ends at null when there is
                // none, and the method then returns below.
                while (parent != null && !(parent is MjDataGrid))
                {
                    parent = VisualTreeHelper.GetParent(parent);
                }

                MjDataGrid grid = null;

                if (parent as MjDataGrid != null)
                {
                    grid = parent as MjDataGrid;
                }

                if (grid == null)
                {
                    return;
                }

                int store_no = 0;
                // The grid name picks the backing table, store index and store list. A grid with
                // any other name leaves dt null and store_no 0.
                switch (grid.Name.ToString())
                {
                    case "dataGrid_Naver":
                        dt = m_dtTable_Product_Naver;
                        store_no = (int)StoreItem.StoreIndex.Naver;
                        storeItems = storeListMap[store_no];
                        break;
                    case "dataGrid_11st":
                        dt = m_dtTable_Product_11st;
                        store_no = (int)StoreItem.StoreIndex.Eleven;
                        storeItems = storeListMap[store_no];
                        break;
                    case "dataGrid_Coupang":
                        dt = m_dtTable_Product_Coupang;
                        store_no = (int)StoreItem.StoreIndex.Coupang;
                        storeItems = storeListMap[store_no];
                        break;
                }

                // A cleared cell gets the non-null default for its column type from
                // GetDbNotNullValue, written back so the row does not keep DBNull.
                if (value == DBNull.Value)
                {
                    value = GVar.Db.GetDbNotNullValue(dt.Columns[e.Column.FieldName].DataType);

                    row[e.Column.FieldName] = value;
                }

                // For boxed values == compares references, so Equals catches equal values in
                // separate boxes, such as two boxed ints of 5; an unchanged value needs no further
                // work.
                if (e.OldValue == value || e.OldValue.Equals(value))
                {
                    return;
                }

                int nListIndex = grid.GetListIndexByRowHandle(e.RowHandle);
    
                // An Added row is the blank entry row. Only filling its om_pcode makes it a real
                // entry, and only then is a fresh blank row appended, so one blank row stays
                // available for typing.
                if (row.RowState == DataRowState.Added)
                {
                    if (e.Column.FieldName != "om_pcode")
                    {
                        return;
                    }

                    AddEmptyOpenMarketRow(dt, store_no, storeItems);
                }
                else if (row.RowState == DataRowState.Unchanged)
                {
                    // A pending proposed version from an open edit is committed first, so
                    // AcceptChanges below keeps the edited value.
                    if (row.HasVersion(DataRowVersion.Proposed))
                    {
                        row.EndEdit();
                    }
                }
                // After this the row is Unchanged, so later edits to it take the Unchanged branch
                // instead of appending another blank row.
                row.AcceptChanges();
            }
        }

        /// <summary>
        /// On Enter in om_pcode or om_opcode, when both the stored cell value and the editor text
        /// are empty, the editor value is passed through 1 and back to an empty string. It ends
        /// where it started, but only after two changes.
        /// </summary>
        private void tableView_OpenMarket_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Enter)
            {
                return;
            }
            if (((TableView)sender).ActiveEditor == null)
            {
                return;
            }

            if (sender is TableView)
            {
                DependencyObject parent = sender as TableView;

                while (parent != null && !(parent is MjDataGrid))
                {
                    parent = VisualTreeHelper.GetParent(parent);
                }

                MjDataGrid grid = null;

                if (parent as MjDataGrid != null)
                {
                    grid = parent as MjDataGrid;
                }

                // Only the two code columns get this Enter handling; other columns return here.
                if (!(new[] { "om_pcode", "om_opcode" }).Contains(grid.CurrentColumn.FieldName))
                {
                    return;
                }

                string value1 = string.Empty, value2 = string.Empty;

                if (grid.GetFocusedValue() != null)
                {
                    value1 = grid.GetFocusedValue().ToString();
                }

                if (((TableView)sender).ActiveEditor != null)
                {
                    if (((TableView)sender).ActiveEditor.EditValue != null)
                    {
                        value2 = ((TableView)sender).ActiveEditor.EditValue.ToString();
                    }
                }

                if (value1 == string.Empty && value2 == string.Empty)
                {
                    ((TableView)sender).ActiveEditor.EditValue = 1;
                    ((TableView)sender).ActiveEditor.EditValue = string.Empty;
                }
            }
        }

        /// <summary>
        /// Decides per cell whether an open-market row may open an editor, based on whether
        /// om_pcode and om_opcode are empty.
        /// </summary>
        private void tableView_OpenMarket_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            DataRowView drv = (DataRowView)e.Row;
            
            //코코넛이 비어있고 옵션코드가 비어있지 않으며, 컬럼이 옵션코드 컬럼이면
            if ((drv["om_pcode"].ToString() == "" && drv["om_opcode"].ToString() != "") && e.Column.FieldName == "om_opcode")
            {
                e.Handled = true;
                return;
            }

            //코코넛이 비어있을 경우 첫번째 컬럼만 입력을 받을 수 있게
            if (drv["om_pcode"].ToString() == "" && e.Column.FieldName != "om_pcode")
            {
                e.Cancel = true;
                return;
            }
        }

        /// <summary>
        /// Shows a fixed two-line information message about the maximum order quantity, captioned
        /// with the application product name.
        /// </summary>
        private void btnOrderMaxQty_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation(
                      "상품 별로 주문할 수 있는 최대 수량을 의미합니다." + "\n" +
                      "박스내품이 있는 경우 소수점은 적용되지 않습니다."
                      , GMod.GetApplicationProductName()
                      );
        }

        #region 상품연결 처리

        /// <summary>
        /// Same Enter handling as the open-market grids, but only for the name column of
        /// dataGrid_Re, which is referenced directly.
        /// </summary>
        private void tableView_Re_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Enter)
            {
                return;
            }


            if (dataGrid_Re.View.ActiveEditor == null)
            {
                return;
            }
            if (!(new[] { "name" }).Contains(dataGrid_Re.CurrentColumn.FieldName))
            {
                return;
            }
            string value1 = string.Empty, value2 = string.Empty;

            if (dataGrid_Re.GetFocusedValue() != null)
            {
                value1 = dataGrid_Re.GetFocusedValue().ToString();
            }
            if (dataGrid_Re.View.ActiveEditor != null)
            {
                if (dataGrid_Re.View.ActiveEditor.EditValue != null)
                {
                    value2 = dataGrid_Re.View.ActiveEditor.EditValue.ToString();
                }
            }
            if (value1 == string.Empty && value2 == string.Empty)
            {
                dataGrid_Re.View.ActiveEditor.EditValue = 1;
                dataGrid_Re.View.ActiveEditor.EditValue = string.Empty;
            }
        }

        /// <summary>
        /// Mirrors the open-market edit handler for the linked-product table. Filling name on the
        /// Added placeholder row appends another placeholder.
        /// </summary>
        private void tableView_Re_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            object value = e.Value;
            DataRow row = (e.Row as DataRowView).Row;

            if (value == DBNull.Value)
            {
                value = GVar.Db.GetDbNotNullValue(m_dtTable_ShopProdRel.Columns[e.Column.FieldName].DataType);

                row[e.Column.FieldName] = value;
            }
            if (e.OldValue == value || e.OldValue.Equals(value))
            {
                return;
            }

            int nListIndex = dataGrid_Re.GetListIndexByRowHandle(e.RowHandle);
           
            if (row.RowState == DataRowState.Added)
            {
                if (e.Column.FieldName != "name")
                {
                    return;
                }
                
                AddEmptyShopProdRelRow();
            }
            else if (row.RowState == DataRowState.Unchanged)
            {
                if (row.HasVersion(DataRowVersion.Proposed))
                {
                    row.EndEdit();
                }
            }
            row.AcceptChanges();
        }

        private void tableView_Re_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            DataRowView drv = (DataRowView)e.Row;
            
            // On the placeholder row only name can be edited, since the linked product is chosen
            // by searching on its name.
            if (drv["pcode"].ToString() == "-1" && e.Column.FieldName != "name")
            {
                e.Cancel = true;
                return;
            }
        }

        private void tableView_Re_ShownEditor(object sender, EditorEventArgs e)
        {
            // SelectAll is queued on the dispatcher, so it runs after the current editor-showing
            // work has finished and not during it.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                e.Editor.SelectAll();
            }));
        }

        private void col_Re_cname_Validate(object sender, GridCellValidationEventArgs e)
        {
            DataRow findedRow = null;

            // Two PC config flags pick the search window, each parsed with Boolean.Parse and
            // defaulting to "False". The first flag true opens ProductDalvazoFindWindow.
            // Otherwise, the second flag false opens ProductFindWindow, and true opens
            // ProductInformalFindWindow. Every variant gets the typed text, the login office code
            // and multi-select.
            if (Boolean.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                ProductDalvazoFindWindow.Params arg = new ProductDalvazoFindWindow.Params(e.Value == null ? "" : e.Value.ToString());

                arg.Ocode = GVar.LoginUser.OfficeCode;

                IFindBox box = new ProductTable.DataFind();

                arg.IsAllowMultiSelect = true;

                m_prodFindedTable_Rel = TableBase.ShowMuitiFindWindow(box, arg, Window.GetWindow(this));
            }
            else if (!Boolean.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                ProductFindWindow.Params arg = new ProductFindWindow.Params(e.Value == null ? "" : e.Value.ToString());

                arg.Ocode = GVar.LoginUser.OfficeCode;

                IFindBox box = new ProductTable.DataFind();

                arg.IsAllowMultiSelect = true;

                m_prodFindedTable_Rel = TableBase.ShowMuitiFindWindow(box, arg, Window.GetWindow(this));
            }
            else
            {
                ProductInformalFindWindow.Params arg = new ProductInformalFindWindow.Params(e.Value == null ? "" : e.Value.ToString());

                arg.Ocode = GVar.LoginUser.OfficeCode;

                IFindBox box = new ProductTable.DataFind();

                arg.IsAllowMultiSelect = true;

                m_prodFindedTable_Rel = TableBase.ShowMuitiFindWindow(box, arg, Window.GetWindow(this));
            }

            // Each picked product is checked in turn. Example: picks A (already linked), B, C give
            // a message for A, then B fills the focused row and C becomes a new row. jCount counts
            // accepted picks, so a skipped first pick does not use up the focused row.
            if (m_prodFindedTable_Rel != null && m_prodFindedTable_Rel.Rows.Count > 0)
            {
                DataRow rowFocused = (e.Row as DataRowView).Row;

                bool sucess = false;
                int jCount = 0;
                string cname = string.Empty;
                for (int i = 0; i < m_prodFindedTable_Rel.Rows.Count; i++)
                {
                    findedRow = m_prodFindedTable_Rel.Rows[i];
                    // Rows.Find searches the table's pcode primary key, so a product already
                    // linked is refused with a message and the loop moves on.
                    if (m_dtTable_ShopProdRel.Rows.Find(findedRow["code"]) != null)
                    {
                        e.IsValid = false;
                        e.ErrorContent = Properties.Resources.Str05945; 
                        MsgBox.ShowInformation(e.ErrorContent.ToString(), "");
                        continue;
                    }
                    
                    // The product being saved (Code) cannot be linked to itself.
                    if (Code == findedRow["code"].ToString())
                    {
                        e.IsValid = false;
                        e.ErrorContent = Properties.Resources.Str14250;
                        MsgBox.ShowInformation(e.ErrorContent.ToString(), "");
                        continue;
                    }

                    DataRow row;
                    bool bNewRow = false;
                    if (jCount == 0)
                    {
                        row = rowFocused;
                    }
                    else
                    {
                        row = m_dtTable_ShopProdRel.NewRow();
                        bNewRow = true;
                    }

                    // seq is left at 0 here; DbSaveShopProdRel assigns the stored order.
                    row["seq"] = 0;
                    // When the focused row is the placeholder, this replaces its key -1 with the
                    // real product code, so Find(-1) no longer finds it.
                    row["pcode"] = findedRow["code"];
                    row["code1"] = findedRow["code1"];
                    row["code2"] = findedRow["code2"];
                    row["saleprice"] = findedRow["saleprice"];
                    row["buyprice"] = findedRow["buyprice"];
                    row["baseprice"] = findedRow["baseprice"];
                    row["norm"] = findedRow["norm"];
                    row["name"] = findedRow["name"];
                    if(bNewRow)
                    {
                        m_dtTable_ShopProdRel.Rows.Add(row);
                    }

                    if (jCount == 0)
                    {
                        cname = findedRow["name"].ToString();
                    }

                    sucess = true;
                    jCount++;
                }

                // The editor text is set to the first accepted name so the edited cell keeps that
                // name after validation. A fresh blank row is then added when no blank row is left,
                // as when the focused blank row has just been filled.
                if (sucess)
                {
                    e.IsValid = true;
                    e.Handled = true;
                    dataGrid_Re.View.ActiveEditor.EditValue = cname;
                    m_bShopProdRelTouch = true;

                    if (m_dtTable_ShopProdRel.Rows.Find(-1) == null)
                    {
                        AddEmptyShopProdRelRow();
                    }
                    dataGrid_Re.RefreshData();

                }
            }
            else
            {
                // With no product picked, the editor is closed, and after an Enter key
                // StayCurrentCell keeps focus on this cell.
                dataGrid_Re.View.HideEditor();
                if (dataGrid_Re.IsEnterKeyPressed)
                {
                    dataGrid_Re.StayCurrentCell(e);
                }
            }
        }

        private void ButtonEditSettingsShopProdRel_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            // The delete is queued on the dispatcher, so it runs after the button click has been
            // handled.
            this.Dispatcher.BeginInvoke(new Action(CellButtonClick_ShopProdRel));
        }
        
        private void dataGrid_Re_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            if (!this.IsLoaded)
            {
                return;
            }

            // Only moves made by Enter are adjusted; mouse or other navigation keeps the chosen
            // column.
            if (!(Keyboard.IsKeyDown(Key.Enter) || (bool)dataGrid_Re.IsEnterKeyPressed))
            {
                return;
            }

            // A column that IsTabStopColumnAdd rejects is skipped by moving on to the next cell.
            if (!IsTabStopColumnAdd(e.NewColumn.FieldName))
            {
                tableView_Re.MoveNextCell();
            }
        }

        private void DbSaveShopProdRel()
        {
            string strQuery = string.Empty;

            DataTable dtNew = null;

            if (m_dtTable_ShopProdRel == null)
            {
                return;
            }

            // The pcode -1 filter matches the placeholder value, and the query is used so dtNew
            // starts with shop_prod_rel's columns.
            strQuery = "select * from shop_prod_rel where pcode = -1";

            dtNew = GVar.Db.GetDataTable(strQuery, true, false);

            if (dtNew == null)
            {
                return;
            }

            var iReqNo = 1;

            // The placeholder is skipped, and the other rows get seq 1, 2, 3 in table order.
            // Example: rows B, placeholder, C store B with seq 1 and C with seq 2, each under
            // pcode Code.
            for (int i = 0; i < m_dtTable_ShopProdRel.Rows.Count; i++)
            {
                DataRow row = m_dtTable_ShopProdRel.Rows[i];

                if ((int)row["pcode"] == -1)
                {
                    continue;
                }

                DataRow newRow = m_dbObject_ShopPordRel.GetNewRow(dtNew);

                newRow["pcode"] = Code;
                newRow["rel_pcode"] = row["pcode"];
                newRow["seq"] = iReqNo++;

                newRow.AcceptChanges();
            }
            if (dtNew.Rows.Count > 0)
            {
                // A new product inserts its links and an edited one updates them. On failure a
                // message is shown and saving stops.
                if (m_saveMode == SaveMode.ADDNEW)
                {
                    if (!m_dbObject_ShopPordRel.Mutil_Insert(dtNew))
                    {
                        MessageBox.Show(Properties.Resources.Str14248, Properties.Resources.Str01055);
                        return;
                    }
                }
                else
                {
                    if (!m_dbObject_ShopPordRel.Mutil_Update(dtNew))
                    {
                        MessageBox.Show(Properties.Resources.Str14248, Properties.Resources.Str01055);
                        return;
                    }
                }
            }
            else
            {
                // With no links left in edit mode, the product's stored links are removed by its
                // code.
                if (m_saveMode == SaveMode.EDIT)
                {
                    m_dbObject_ShopPordRel.Mutil_Delete(int.Parse(Code));
                }
            }
        }

        private void LoadShopProdRelTable()
        {
            long pcode;
            // If Code is not numeric, TryParse leaves pcode 0 and the query filters on 0.
            long.TryParse(Code, out pcode);

            string strQuery = "SELECT ";

            strQuery = strQuery + " s.rel_pcode AS pcode, s.seq AS seq, ";
            strQuery = strQuery + " m.code1, m.code2, m.name, d.saleprice, d.buyprice, d.baseprice";
            strQuery = strQuery + " , m.norm";
            strQuery = strQuery + " FROM shop_prod_rel AS s";
            strQuery = strQuery + " INNER JOIN product_m AS m ON s.rel_pcode = m.code";
            // The inner joins keep only links whose product has a detail row for the login office,
            // so links without one are not loaded.
            strQuery = strQuery + " INNER JOIN product_d AS d ON m.code = d.pcode AND d.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            strQuery = strQuery + " WHERE";
            strQuery = strQuery + " s.pcode = " + pcode.ToString();
            // Rows come back in stored seq order, with rel_pcode breaking ties.
            strQuery = strQuery + " ORDER BY s.seq, s.rel_pcode";

            if (m_dtTable_ShopProdRel != null)
            {
                // The previous table is disposed before the new result replaces it as the grid
                // source.
                m_dtTable_ShopProdRel.Dispose();
            }

            m_dtTable_ShopProdRel = GVar.Db.GetDataTable(strQuery, true, false);

            // Keying on pcode is what lets Rows.Find look up both linked products and the -1
            // placeholder.
            GVar.Db.CreateTablePrimaryKey(m_dtTable_ShopProdRel, new string[] { "pcode" });
            dataGrid_Re.ItemsSource = m_dtTable_ShopProdRel;
            // The placeholder is appended last, after the loaded links.
            AddEmptyShopProdRelRow();
        }

        /// <summary>
        /// The placeholder has pcode -1, an empty name and seq 0. The ShowingEditor and save code
        /// recognise it by the -1.
        /// </summary>
        private void AddEmptyShopProdRelRow()
        {
            DataRow row = m_dtTable_ShopProdRel.NewRow();

            row["name"] = "";
            row["pcode"] = -1;
            row["seq"] = 0;
            m_dtTable_ShopProdRel.Rows.Add(row);
        }

        private void CellButtonClick_ShopProdRel()
        {
            // A negative handle means no data row is focused, so there is nothing to delete.
            if (dataGrid_Re.View.FocusedRowHandle < 0)
            {
                return;
            }
            int rowHandle = dataGrid_Re.GetListIndexByRowHandle(dataGrid_Re.View.FocusedRowHandle);
            // The focused row handle is converted to its index into the DataTable rows, so sorting
            // or filtering in the grid does not matter.
            DataRow row = m_dtTable_ShopProdRel.Rows[rowHandle];

            // The placeholder holds no link, so it cannot be deleted.
            if (row["pcode"].ToString() == "-1")
            {
                return;
            }

            // Nothing is deleted unless the user answers Yes.
            if (MessageBox.Show(Properties.Resources.Str05946,
                Properties.Resources.Str14249, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
            {
                return;
            }

            GVar.Db.DataRowDelete(m_dtTable_ShopProdRel, row["pcode"].ToString());
            // AcceptChanges makes every row Unchanged, including the placeholder, which normally
            // sits last. SetAdded then restores that last row to Added. The edit handler relies on
            // this state to treat the row as the entry row, and SetAdded requires the row to be
            // Unchanged.
            m_dtTable_ShopProdRel.AcceptChanges();
            m_dtTable_ShopProdRel.Rows[m_dtTable_ShopProdRel.Rows.Count - 1].SetAdded();

            dataGrid_Re.View.Focus();
            // The link table is flagged as touched after a delete, as it is after a successful
            // search.
            m_bShopProdRelTouch = true;
        }
        #endregion

        /// <summary>
        /// Shows a fixed two-line information message about the minimum order quantity, captioned
        /// with the application product name.
        /// </summary>
        private void btnOrderMinQty_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation(
                      "상품 별로 주문할 수 있는 최소 수량을 의미합니다." + "\n" +
                      "박스내품이 있는 경우 소수점은 적용되지 않습니다."
                      , GMod.GetApplicationProductName()
                      );
        }
    }
}
