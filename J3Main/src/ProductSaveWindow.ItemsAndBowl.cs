/*
 * Manages the sub-product grid and the bowl, storehouse and date controls of the product save
 * window. LoadProductAddTable fills m_dtTable_Product_Add from product_sa joined with product_m
 * and product_d, then appends a placeholder row with pcode -1 as the entry row. The grid handlers
 * keep that placeholder editable only in its name column, fill rows from a product find window
 * when the name is validated, and delete rows through a cell button. DbSaveAdd writes every row
 * except the placeholder back to product_sa, numbering seq from 1. The remaining handlers set
 * m_bAddTouch or m_bLoadTouch when data changes, resize the price grids between 4 and 6 columns
 * for the bowl setting, check pack quantities, and sync the in-date picker with txtCode2.
 */
using System;
using System.Linq;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using MjLib;

namespace J3Main
{
    public partial class ProductSaveWindow
    {
        /// <summary>
        /// 상품서브정보 Save
        /// </summary>
        private void DbSaveAdd()
        {
            string sql = string.Empty;
            System.Data.DataTable dt = null;
            // Nothing is saved if the sub-product table was never loaded.
            if (m_dtTable_Product_Add == null)
            {
                return;
            }

            // Only rows whose pcode is -1 are read. The query's main use is to get a table with
            // the product_sa columns, which the new rows below are built in.
            sql = "select * from product_sa where pcode = -1";
            dt = GVar.Db.GetDataTable(sql, true, false);
            if (dt == null)
            {
                return;
            }

            int count = 1;
            for (int i = 0; i < m_dtTable_Product_Add.Rows.Count; i++)
            {
                System.Data.DataRow dr_from = m_dtTable_Product_Add.Rows[i];
                // The placeholder entry row is skipped so it is never saved.
                if ((int) dr_from["pcode"] == -1)
                {
                    continue;
                }

                // Rows are numbered in grid order. For grid rows [X, Y, placeholder], X gets seq
                // 1, Y gets seq 2, and the placeholder is skipped.
                System.Data.DataRow dr_to = m_dbObject_Product_Add.GetNewRow(dt);
                // pcode is the product being saved (Code), and add_pcode is the linked sub-product
                // taken from the grid row's pcode.
                dr_to["pcode"] = Code;
                dr_to["add_pcode"] = dr_from["pcode"];
                dr_to["seq"] = count++;
                // Each built row is marked Unchanged before the table is passed to Mutil_Insert or
                // Mutil_Update.
                dr_to.AcceptChanges();
            }

            if (dt.Rows.Count > 0)
            {
                // A new product inserts its rows and an edited one updates them. Either failure
                // shows the same message.
                if (m_saveMode == SaveMode.ADDNEW)
                {
                    if (!m_dbObject_Product_Add.Mutil_Insert(dt))
                    {
                        System.Windows.MessageBox.Show(J3Main.Properties.Resources.Str05943,
                            J3Main.Properties.Resources.Str01055);
                    }
                }
                else
                {
                    if (!m_dbObject_Product_Add.Mutil_Update(dt))
                    {
                        System.Windows.MessageBox.Show(J3Main.Properties.Resources.Str05943,
                            J3Main.Properties.Resources.Str01055);
                    }
                }
            }
            else if(m_saveMode == SaveMode.EDIT)
            {
                m_dbObject_Product_Add.Mutil_Delete(int.Parse(Code));
            }
        }

        /// <summary>
        /// 상품서브정보 LoadTable
        /// </summary>
        private void LoadProductAddTable()
        {
            // Prices come from product_d for the login user's office only. Because of the inner
            // joins, a sub-product without a product_m row, or without a product_d row for that
            // office, is left out of the grid.
            string sql = "SELECT ";
            sql = sql + " s.add_pcode AS pcode, s.seq AS seq, ";
            sql = sql + " m.code1, m.code2, m.name, d.saleprice, d.buyprice, d.baseprice";
            sql = sql + " , m.norm";
            sql = sql + " FROM product_sa AS s";
            sql = sql + " INNER JOIN product_m AS m ON s.add_pcode = m.code";
            sql = sql + " INNER JOIN product_d AS d ON m.code = d.pcode AND d.ocode = " + GVar.LoginUser.OfficeCode;
            sql = sql + " WHERE";
            sql = sql + " s.pcode = " + Code;
            sql = sql + " ORDER BY s.seq, s.add_pcode";

            // The previous table is disposed before the reload replaces it.
            if (m_dtTable_Product_Add != null) m_dtTable_Product_Add.Dispose();
            m_dtTable_Product_Add = GVar.Db.GetDataTable(sql, true, false);
            // pcode is the key, so Rows.Find(code) can detect duplicates during validation and
            // Find(-1) can locate the placeholder. Adding a second row with the same pcode throws.
            GVar.Db.CreateTablePrimaryKey(m_dtTable_Product_Add, new string[] { "pcode"});
            dataGrid_Add.ItemsSource = m_dtTable_Product_Add;

            // The placeholder goes last, after the loaded rows.
            AddEmptyProductAddRow();
        }

        /// <summary>
        /// The placeholder is added without AcceptChanges, so it stays in the Added state.
        /// tableView_Add_CellValueChanged relies on that state to recognise the entry row. Because
        /// pcode is the key, a second -1 row cannot be added while one exists.
        /// </summary>
        private void AddEmptyProductAddRow()
        {
            System.Data.DataRow newRow = m_dtTable_Product_Add.NewRow();
            newRow["name"] = "";
            newRow["pcode"] = -1;
            newRow["seq"] = 0;
            m_dtTable_Product_Add.Rows.Add(newRow);
        }

        private void tableView_Add_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter pressed while an editor is open in the name column is handled.
            if (e.Key != Key.Return)
                return;

            if (dataGrid_Add.View.ActiveEditor == null)
                return;

            //스캔이 여러번 되었을때 안보이는 텍스트박스에 데이터 들어가는것을 방지
            if (!(new[] { "name" }.Contains(dataGrid_Add.CurrentColumn.FieldName)))
                return;

            string gridValue = string.Empty;
            string editorValue = string.Empty;

            if (dataGrid_Add.GetFocusedValue() != null)
            {
                gridValue = dataGrid_Add.GetFocusedValue().ToString();
            }

            if (dataGrid_Add.View.ActiveEditor != null && dataGrid_Add.View.ActiveEditor.EditValue != null)
            {
                editorValue = dataGrid_Add.View.ActiveEditor.EditValue.ToString();
            }

            //에디터에 데이터가 하나도 안들어가고 값도 기존 포커스된 그리드에 데이터도 없으면
            if (gridValue == string.Empty && editorValue == string.Empty)
            {
                dataGrid_Add.View.ActiveEditor.EditValue = 1;
                dataGrid_Add.View.ActiveEditor.EditValue = string.Empty;
            }
        }

        private void tableView_Add_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // Row edits are committed at once, so only the placeholder or rows not yet accepted
            // keep the Added state.
            object newVal = e.Value;
            System.Data.DataRow dr = ((System.Data.DataRowView) e.Row).Row;
            // A cleared cell is replaced with the non-null default for the column's data type, and
            // that default is written back into the row.
            if (newVal == DBNull.Value)
            {
                newVal = GVar.Db.GetDbNotNullValue(m_dtTable_Product_Add.Columns[e.Column.FieldName].DataType);
                dr[e.Column.FieldName] = newVal;
            }

            // Both a reference check and Equals are used, because boxed values such as two equal
            // ints are different objects.
            if (e.OldValue == newVal || e.OldValue.Equals(newVal))
            {
                return;
            }

            // In a row still in the Added state, only a name change counts. It appends a new
            // placeholder, so typing a name into the entry row opens a fresh entry row below it.
            if (dr.RowState == System.Data.DataRowState.Added)
            {
                if (e.Column.FieldName != "name")
                {
                    return;
                }

                AddEmptyProductAddRow();
            }
            else if (dr.RowState == System.Data.DataRowState.Unchanged && dr.HasVersion(System.Data.DataRowVersion.Proposed))
            {
                dr.EndEdit();
            }

            // Accepting here returns the row to Unchanged, which also stops a filled-in former
            // placeholder from being treated as the entry row again.
            dr.AcceptChanges();
        }

        private void tableView_Add_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            // On the placeholder row, every column except name is read-only, so prices and codes
            // can only come from the find window.
            if (((System.Data.DataRowView)e.Row)["pcode"].ToString() == "-1" && e.Column.FieldName != "name")
            {
                e.Cancel = true;
                return;
            }
        }

        /// <summary>
        /// The search text typed in the name cell opens one of three multi-select product find
        /// windows, and the picked products go into the grid. bool.Parse throws if either config
        /// value is anything but true or false, in any letter case.
        /// </summary>
        private void GridColumn_AddName_Validate(object sender, GridCellValidationEventArgs e)
        {
            System.Data.DataRow dr = null;
            // The first config flag wins. Otherwise the full ProductFindWindow is used unless the
            // informal-search flag is true.
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                ProductDalvazoFindWindow.Params param = new ProductDalvazoFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                param.Ocode = GVar.LoginUser.OfficeCode;
                BaseClasses.IFindBox dataFind = new DbObject.ProductTable.DataFind();
                param.IsAllowMultiSelect = true;
                m_prodFindedTable_OpAdd = DbObject.TableBase.ShowMuitiFindWindow(dataFind, param, System.Windows.Window.GetWindow(this));
            }
            else if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                ProductFindWindow.Params param = new ProductFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                param.Ocode = GVar.LoginUser.OfficeCode;
                BaseClasses.IFindBox dataFind = new DbObject.ProductTable.DataFind();
                param.IsAllowMultiSelect = true;
                m_prodFindedTable_OpAdd = DbObject.TableBase.ShowMuitiFindWindow(dataFind, param, System.Windows.Window.GetWindow(this));
            }
            else
            {
                ProductInformalFindWindow.Params param = new ProductInformalFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                param.Ocode = GVar.LoginUser.OfficeCode;
                BaseClasses.IFindBox dataFind = new DbObject.ProductTable.DataFind();
                param.IsAllowMultiSelect = true;
                m_prodFindedTable_OpAdd = DbObject.TableBase.ShowMuitiFindWindow(dataFind, param, System.Windows.Window.GetWindow(this));
            }
            // If the find window returns no rows, the else branch below closes the editor instead.
            if (m_prodFindedTable_OpAdd != null && m_prodFindedTable_OpAdd.Rows.Count > 0)
            {
                System.Data.DataRow dr_Add = ((System.Data.DataRowView)e.Row).Row;
                bool bInsert = false;
                int i = 0;
                string gridValue = string.Empty;
                for (int k = 0; k < m_prodFindedTable_OpAdd.Rows.Count; k++)
                {
                    dr = m_prodFindedTable_OpAdd.Rows[k];
                    // A product already in the grid is rejected with a message. The loop goes on
                    // with the remaining picks.
                    if (this.m_dtTable_Product_Add.Rows.Find(dr["code"]) != null)
                    {
                        e.IsValid = false;
                        e.ErrorContent = J3Main.Properties.Resources.Str05945;
                        MsgBox.ShowInformation(e.ErrorContent.ToString(), "");
                    }
                    else if (this.Code == dr["code"].ToString())
                    {
                        e.IsValid = false;
                        e.ErrorContent = J3Main.Properties.Resources.Str05947;
                        MsgBox.ShowInformation(e.ErrorContent.ToString(), "");
                    }
                    else
                    {
                        System.Data.DataRow drNew;
                        bool bAddRow = false;
                        // The first accepted pick overwrites the row being edited, and later picks
                        // are appended as new rows. For picks A, B and C where B is already in the
                        // grid, A fills the edited row, B is rejected, C becomes a new row, and
                        // the cell shows A's name.
                        if (i == 0)
                        {
                            drNew = dr_Add;
                        }
                        else
                        {
                            drNew = m_dtTable_Product_Add.NewRow();
                            bAddRow = true;
                        }
                        // seq stays 0 here because DbSaveAdd renumbers it on save.
                        drNew["seq"] = 0;
                        drNew["pcode"] = dr["code"];
                        drNew["code1"] = dr["code1"];
                        drNew["code2"] = dr["code2"];
                        drNew["saleprice"] = dr["saleprice"];
                        drNew["buyprice"] = dr["buyprice"];
                        drNew["baseprice"] = dr["baseprice"];
                        drNew["norm"] = dr["norm"];
                        drNew["name"] = dr["name"];
                        if (bAddRow)
                        {
                            m_dtTable_Product_Add.Rows.Add(drNew);
                        }
                        if (i == 0)
                        {
                            gridValue = dr["name"].ToString();
                        }
                        bInsert = true;
                        i++;

                    }
                }
                // If at least one pick was accepted, earlier rejections are overridden and the
                // cell is valid. If every pick was rejected, e.IsValid stays false.
                if (bInsert)
                {
                    e.IsValid = true;
                    e.Handled = true;
                    // The editor is given the first accepted name so the cell keeps it rather than
                    // the typed search text.
                    dataGrid_Add.View.ActiveEditor.EditValue = gridValue;
                    m_bAddTouch = true;
                    // When the edited row was the placeholder, its pcode has been overwritten, so
                    // Find(-1) fails and a new placeholder is appended.
                    if (m_dtTable_Product_Add.Rows.Find(-1) == null)
                        AddEmptyProductAddRow();
                    dataGrid_Add.RefreshData();
                    return;
                }
            }
            else
            {
                // With no selection the editor is closed. After Enter, focus stays in the same
                // cell instead of moving on.
                this.dataGrid_Add.View.HideEditor();
                if (dataGrid_Add.IsEnterKeyPressed == true)
                {
                    dataGrid_Add.StayCurrentCell(e);
                }
            }
        }

        /// <summary>
        /// When Enter moves focus to a column that cannot be edited, the move continues to the next
        /// cell. Other moves, and changes made before the window has loaded, are ignored.
        /// </summary>
        private void dataGrid_Add_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            if (!this.IsLoaded)
                return;

            if (!(Keyboard.IsKeyDown(Key.Return) || dataGrid_Add.IsEnterKeyPressed))
                return;

            if (!IsTabStopColumnAdd(e.NewColumn.FieldName))
            {
                this.tableView_Add.MoveNextCell();
            }
        }

        /// <summary>
        /// Returns false for a column the grid does not have, or one whose AllowEditing is
        /// explicitly False. Default and True both count as stops.
        /// </summary>
        private bool IsTabStopColumnAdd(string _fieldName)
        {
            bool bRes = true;

            if (dataGrid_Add.Columns[_fieldName] == null)
                return false;

            if ((DevExpress.Utils.DefaultBoolean)dataGrid_Add.Columns[_fieldName].GetValue(GridColumn.AllowEditingProperty)
                == DevExpress.Utils.DefaultBoolean.False)
                bRes = false;

            return bRes;
        }

        private void ButtonEditSettingsAdd_DefaultButtonClick(object sender, System.Windows.RoutedEventArgs e)
        {
            // The delete is deferred through the dispatcher so it runs after the button click has
            // finished.
            this.Dispatcher.BeginInvoke(new Action(CellButtonClick_Add));
        }

        private void CellButtonClick_Add()
        {
            // The row handle is converted to its DataTable row index, so grid sorting and
            // filtering do not change which row is deleted.
            if (dataGrid_Add.View.FocusedRowHandle < 0) return;
            int nIndex = dataGrid_Add.GetListIndexByRowHandle(dataGrid_Add.View.FocusedRowHandle);

            System.Data.DataRow row_del = m_dtTable_Product_Add.Rows[nIndex];
            // The placeholder row cannot be deleted.
            if (row_del["pcode"].ToString() == "-1")
                return;

            if (System.Windows.MessageBox.Show(
                J3Main.Properties.Resources.Str05946, 
                J3Main.Properties.Resources.Str05970,
                System.Windows.MessageBoxButton.YesNo,
                System.Windows.MessageBoxImage.Question) == System.Windows.MessageBoxResult.No) return;

            // The row is deleted by its pcode key. AcceptChanges then commits the deletion, which
            // also marks every remaining row Unchanged.
            GVar.Db.DataRowDelete(m_dtTable_Product_Add, row_del["pcode"].ToString());
            m_dtTable_Product_Add.AcceptChanges();
            // The last row is marked Added again, the state tableView_Add_CellValueChanged uses to
            // recognise the entry row.
            m_dtTable_Product_Add.Rows[m_dtTable_Product_Add.Rows.Count - 1].SetAdded();

            dataGrid_Add.View.Focus();

            m_bAddTouch = true;
        }

        private void tableView_Add_ShownEditor(object sender, EditorEventArgs e)
        {
            // SelectAll is deferred so it runs after the editor has finished showing its value.
            this.Dispatcher.BeginInvoke(new Action(() => { e.Editor.SelectAll(); }));
        }

        #region Bowl 관련 기능들

        private void txtBowlpackqty_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            // A change to the bowl pack quantity refreshes the displayed prices.
            this.PriceDisPlaySetting();
        }

        /// <summary>
        /// 사발사용, 미사용할 때 표시해주기
        /// </summary>
        private void ChangeIsBowlUse()
        {
            // A ColumnDefinition can belong to only one WPF Grid, so a fresh pair is created for
            // each grid that is widened.
            System.Windows.Controls.ColumnDefinition col = new System.Windows.Controls.ColumnDefinition();
            col.Width = new System.Windows.GridLength(35, System.Windows.GridUnitType.Pixel);
            System.Windows.Controls.ColumnDefinition col2 = new System.Windows.Controls.ColumnDefinition();
            col2.Width = new System.Windows.GridLength(1, System.Windows.GridUnitType.Star);

            // 사발: 사용
            if (GVar.IsBowlUse)
            {
                // With bowl use on, the pack-quantity panel moves to row 10. Each grid goes from 4
                // to 6 columns, with bowl at columns 2 and 3 and box at 4 and 5.
                System.Windows.Controls.Grid.SetRow(dplPackqty, 10);
                this.dplBowl.Visibility = System.Windows.Visibility.Visible;
                this.dplBuyPriceBowl.Visibility = System.Windows.Visibility.Visible;
                this.dplBuyPriceBowltxt.Visibility = System.Windows.Visibility.Visible;
                // The goods buy-price fields exist in the layout only when m_bAllalorOptionYn is
                // set, so they are shown and moved only then.
                if (this.m_bAllalorOptionYn)
                {
                    this.dplGoods_BuypriceBowl.Visibility = System.Windows.Visibility.Visible;
                    this.dplGoods_BuypriceBowltxt.Visibility = System.Windows.Visibility.Visible;
                }
                this.dplSalePriceBowl.Visibility = System.Windows.Visibility.Visible;
                this.dplSalePriceBowltxt.Visibility = System.Windows.Visibility.Visible;
                if (this.grd_buy.ColumnDefinitions.Count == 4)
                {
                    this.grd_buy.ColumnDefinitions.Add(col);
                    this.grd_buy.ColumnDefinitions.Add(col2);
                }
                if (this.m_bAllalorOptionYn && this.grd_Goods_Buy.ColumnDefinitions.Count == 4)
                {
                    col = new System.Windows.Controls.ColumnDefinition();
                    col.Width = new System.Windows.GridLength(35, System.Windows.GridUnitType.Pixel);

                    col2 = new System.Windows.Controls.ColumnDefinition();
                    col2.Width = new System.Windows.GridLength(1, System.Windows.GridUnitType.Star);

                    this.grd_Goods_Buy.ColumnDefinitions.Add(col);
                    this.grd_Goods_Buy.ColumnDefinitions.Add(col2);
                }

                System.Windows.Controls.Grid.SetColumn(this.dplBuyPriceBowl, 2);
                System.Windows.Controls.Grid.SetColumn(this.dplBuyPriceBowltxt, 3);
                System.Windows.Controls.Grid.SetColumn(this.dplBuyPriceBox, 4);
                System.Windows.Controls.Grid.SetColumn(this.dplBuyPriceBoxTxt, 5);

                col = new System.Windows.Controls.ColumnDefinition();
                col.Width = new System.Windows.GridLength(35, System.Windows.GridUnitType.Pixel);

                col2 = new System.Windows.Controls.ColumnDefinition();
                col2.Width = new System.Windows.GridLength(1, System.Windows.GridUnitType.Star);

                if (this.grd_buy_hide.ColumnDefinitions.Count == 4)
                {
                    this.grd_buy_hide.ColumnDefinitions.Add(col);
                    this.grd_buy_hide.ColumnDefinitions.Add(col2);
                }

                System.Windows.Controls.Grid.SetColumn(this.dplBuyPriceBowlHide, 2);
                System.Windows.Controls.Grid.SetColumn(this.dplBuyPriceBowlHideTxt, 3);
                System.Windows.Controls.Grid.SetColumn(this.dplBuyPriceBoxHide, 4);
                System.Windows.Controls.Grid.SetColumn(this.dplBuyPriceBoxHideTxt, 5);


                if (this.m_bAllalorOptionYn)
                {
                    System.Windows.Controls.Grid.SetColumn(this.dplGoods_BuypriceBowl, 2);
                    System.Windows.Controls.Grid.SetColumn(this.dplGoods_BuypriceBowltxt, 3);
                    System.Windows.Controls.Grid.SetColumn(this.dplGoods_BuypriceBox, 4);
                    System.Windows.Controls.Grid.SetColumn(this.dplGoods_BuypriceBoxTxt, 5);

                    col = new System.Windows.Controls.ColumnDefinition();
                    col.Width = new System.Windows.GridLength(35, System.Windows.GridUnitType.Pixel);

                    col2 = new System.Windows.Controls.ColumnDefinition();
                    col2.Width = new System.Windows.GridLength(1, System.Windows.GridUnitType.Star);
                    if (this.grd_Goods_Buy_hide.ColumnDefinitions.Count == 4)
                    {
                        this.grd_Goods_Buy_hide.ColumnDefinitions.Add(col);
                        this.grd_Goods_Buy_hide.ColumnDefinitions.Add(col2);
                    }
                    System.Windows.Controls.Grid.SetColumn(this.dplGoods_BuypriceBowlHide, 2);
                    System.Windows.Controls.Grid.SetColumn(this.dplGoods_BuypriceBowlHideTxt, 3);
                    System.Windows.Controls.Grid.SetColumn(this.dplGoods_BuypriceBoxHide, 4);
                    System.Windows.Controls.Grid.SetColumn(this.dplGoods_BuypriceBoxHideTxt, 5);
                }

                col = new System.Windows.Controls.ColumnDefinition();
                col.Width = new System.Windows.GridLength(35, System.Windows.GridUnitType.Pixel);

                col2 = new System.Windows.Controls.ColumnDefinition();
                col2.Width = new System.Windows.GridLength(1, System.Windows.GridUnitType.Star);

                if (this.grd_Sale.ColumnDefinitions.Count == 4)
                {
                    this.grd_Sale.ColumnDefinitions.Add(col);
                    this.grd_Sale.ColumnDefinitions.Add(col2);
                }

                System.Windows.Controls.Grid.SetColumn(this.dplSalePriceBowl, 2);
                System.Windows.Controls.Grid.SetColumn(this.dplSalePriceBowltxt, 3);
                System.Windows.Controls.Grid.SetColumn(this.dblSalePriceBox, 4);
                System.Windows.Controls.Grid.SetColumn(this.dbpSalePriceBoxTxt, 5);


                this.lblPackqty.Margin = new System.Windows.Thickness(-6, 0, 1, 0);
                this.lblPackqty.Width = 85;
            }
            // 사발 미사용
            else
            {
                // With bowl use off, the pack-quantity panel moves back to row 9 and box prices go
                // back to columns 2 and 3.
                System.Windows.Controls.Grid.SetRow(dplPackqty, 9);
                this.dplBowl.Visibility = System.Windows.Visibility.Collapsed;
                this.dplBuyPriceBowl.Visibility = System.Windows.Visibility.Collapsed;
                this.dplBuyPriceBowltxt.Visibility = System.Windows.Visibility.Collapsed;
                this.dplSalePriceBowl.Visibility = System.Windows.Visibility.Collapsed;
                this.dplSalePriceBowltxt.Visibility = System.Windows.Visibility.Collapsed;
                if (this.grd_buy.ColumnDefinitions.Count == 6)
                {
                    // RemoveAt(3) runs after indices have shifted. From columns [0..5] it removes
                    // original columns 2 and 4, leaving 0, 1, 3 and 5, and the widths below then
                    // reset all four.
                    this.grd_buy.ColumnDefinitions.RemoveAt(2);
                    this.grd_buy.ColumnDefinitions.RemoveAt(3);
                }
                System.Windows.Controls.Grid.SetColumn(this.dplBuyPriceBox, 2);
                System.Windows.Controls.Grid.SetColumn(this.dplBuyPriceBoxTxt, 3);

                // The widths are reset to the 35px label / star field pattern, whichever columns
                // remained.
                this.grd_buy.ColumnDefinitions[0].Width = new System.Windows.GridLength(35, System.Windows.GridUnitType.Pixel);
                this.grd_buy.ColumnDefinitions[1].Width = new System.Windows.GridLength(1, System.Windows.GridUnitType.Star);
                this.grd_buy.ColumnDefinitions[2].Width = new System.Windows.GridLength(35, System.Windows.GridUnitType.Pixel);
                this.grd_buy.ColumnDefinitions[3].Width = new System.Windows.GridLength(1, System.Windows.GridUnitType.Star);

                if (this.grd_buy_hide.ColumnDefinitions.Count == 6)
                {
                    this.grd_buy_hide.ColumnDefinitions.RemoveAt(2);
                    this.grd_buy_hide.ColumnDefinitions.RemoveAt(3);
                    // The hidden bowl panel is collapsed only when this grid actually shrinks.
                    this.dplBuyPriceBowlHide.Visibility = System.Windows.Visibility.Collapsed;

                }

                System.Windows.Controls.Grid.SetColumn(this.dplBuyPriceBoxHide, 2);
                System.Windows.Controls.Grid.SetColumn(this.dplBuyPriceBoxHideTxt, 3);

                this.grd_buy_hide.ColumnDefinitions[0].Width = new System.Windows.GridLength(35, System.Windows.GridUnitType.Pixel);
                this.grd_buy_hide.ColumnDefinitions[1].Width = new System.Windows.GridLength(1, System.Windows.GridUnitType.Star);
                this.grd_buy_hide.ColumnDefinitions[2].Width = new System.Windows.GridLength(35, System.Windows.GridUnitType.Pixel);
                this.grd_buy_hide.ColumnDefinitions[3].Width = new System.Windows.GridLength(1, System.Windows.GridUnitType.Star);

                if (this.m_bAllalorOptionYn)
                {
                    this.dplGoods_BuypriceBowl.Visibility = System.Windows.Visibility.Collapsed;
                    this.dplGoods_BuypriceBowltxt.Visibility = System.Windows.Visibility.Collapsed;
                    if (this.grd_Goods_Buy.ColumnDefinitions.Count == 6)
                    {
                        this.grd_Goods_Buy.ColumnDefinitions.RemoveAt(2);
                        this.grd_Goods_Buy.ColumnDefinitions.RemoveAt(3);
                    }
                    System.Windows.Controls.Grid.SetColumn(this.dplGoods_BuypriceBox, 2);
                    System.Windows.Controls.Grid.SetColumn(this.dplGoods_BuypriceBoxTxt, 3);

                    this.grd_Goods_Buy.ColumnDefinitions[0].Width = new System.Windows.GridLength(35, System.Windows.GridUnitType.Pixel);
                    this.grd_Goods_Buy.ColumnDefinitions[1].Width = new System.Windows.GridLength(1, System.Windows.GridUnitType.Star);
                    this.grd_Goods_Buy.ColumnDefinitions[2].Width = new System.Windows.GridLength(35, System.Windows.GridUnitType.Pixel);
                    this.grd_Goods_Buy.ColumnDefinitions[3].Width = new System.Windows.GridLength(1, System.Windows.GridUnitType.Star);

                    if (this.grd_Goods_Buy_hide.ColumnDefinitions.Count == 6)
                    {
                        this.grd_Goods_Buy_hide.ColumnDefinitions.RemoveAt(2);
                        this.grd_Goods_Buy_hide.ColumnDefinitions.RemoveAt(3);
                        this.dplGoods_BuypriceBowlHide.Visibility = System.Windows.Visibility.Collapsed;
                    }
                    System.Windows.Controls.Grid.SetColumn(this.dplGoods_BuypriceBoxHide, 2);
                    System.Windows.Controls.Grid.SetColumn(this.dplGoods_BuypriceBoxHideTxt, 3);

                    this.grd_Goods_Buy_hide.ColumnDefinitions[0].Width = new System.Windows.GridLength(35, System.Windows.GridUnitType.Pixel);
                    this.grd_Goods_Buy_hide.ColumnDefinitions[1].Width = new System.Windows.GridLength(1, System.Windows.GridUnitType.Star);
                    this.grd_Goods_Buy_hide.ColumnDefinitions[2].Width = new System.Windows.GridLength(35, System.Windows.GridUnitType.Pixel);
                    this.grd_Goods_Buy_hide.ColumnDefinitions[3].Width = new System.Windows.GridLength(1, System.Windows.GridUnitType.Star);
                }


                if (this.grd_Sale.ColumnDefinitions.Count == 6)
                {
                    this.grd_Sale.ColumnDefinitions.RemoveAt(2);
                    this.grd_Sale.ColumnDefinitions.RemoveAt(3);
                }
                System.Windows.Controls.Grid.SetColumn(this.dblSalePriceBox, 2);
                System.Windows.Controls.Grid.SetColumn(this.dbpSalePriceBoxTxt, 3);

                this.grd_Sale.ColumnDefinitions[0].Width = new System.Windows.GridLength(35, System.Windows.GridUnitType.Pixel);
                this.grd_Sale.ColumnDefinitions[1].Width = new System.Windows.GridLength(1, System.Windows.GridUnitType.Star);
                this.grd_Sale.ColumnDefinitions[2].Width = new System.Windows.GridLength(35, System.Windows.GridUnitType.Pixel);
                this.grd_Sale.ColumnDefinitions[3].Width = new System.Windows.GridLength(1, System.Windows.GridUnitType.Star);


                this.lblPackqty.Margin = new System.Windows.Thickness(0);
                this.lblPackqty.Width = 80;
            }
        }

        private void btnTest_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            ChangeIsBowlUse();
        }

        private bool PackQtyCheck()
        {
            // Quantities are checked only when bowl use is on.
            if (!GVar.IsBowlUse)
            {
                return true;
            }

            double packQty = GMod.ConvertToDouble(this.txtPackqty.Value.ToString());
            double bowlPackQty = GMod.ConvertToDouble(this.txtBowlpackqty.Value.ToString());

            // The check fails only when both quantities are positive and the bowl quantity exceeds
            // the pack quantity. For pack 10 and bowl 12 it shows a message, focuses the pack box
            // and returns false. A zero on either side passes.
            if (packQty > 0 && bowlPackQty > 0)
            {
                if (bowlPackQty > packQty)
                {
                    MsgBox.ShowInformation(J3Main.Properties.Resources.Str05939, "");
                    this.txtPackqty.Focus();
                    return false;
                }
            }
            return true;
        }

        private void txtSalePrice_Bowl_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            // Bowl prices are recalculated only once the entered prices pass PriceIsValid.
            if (!this.PriceIsValid()) return;
            PriceBowlCal();
        }

        private void txtBuyPrice_Bowl_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!this.PriceIsValid()) return;
            PriceBowlCal();
        }

        #endregion

        #region 창고 설정 콤보박스
        private void StoreHouses_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            StoreHousesFindWindow.Params param = new StoreHousesFindWindow.Params("");
            // After the storehouse window closes, the combo box is refilled for the login office
            // and keeps its previous selection.
            DbObject.TableBase.ShowFindWindow(new DbObject.StoreHousesTable.DataFind(), param, System.Windows.Window.GetWindow(this));
            Modules.FillComboBoxUtil.Fill(cmbStoreHouses, DbObject.StoreHousesTable.GetFillComboBoxData(GVar.LoginUser.OfficeCode, ""), Modules.FillComboBoxUtil.TopItemType.UNKNOWN, cmbStoreHouses.SelectedValue);
        }
        #endregion

        private void cmbStoreHouses_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // The first change that gets past the event and table checks only sets
            // m_bStoreHouseChange, so it leaves load places alone. Later changes rewrite them.
            if (e.RoutedEvent == null)
            {
                return;
            }
            if (m_dtTable_Product_Loadplace == null)
            {
                return;
            }
            if (m_bStoreHouseChange == false)
            {
                m_bStoreHouseChange = true;
                return;
            }

            if (this.cmbStoreHouses.SelectedValue == null)
            {
                return;
            }

            // Index 0 clears every load place. Otherwise only rows whose scode matches the chosen
            // storehouse keep a load place, set to their sname.
            foreach (System.Data.DataRow dr in m_dtTable_Product_Loadplace.Rows)
            {
                if (this.cmbStoreHouses.SelectedIndex == 0)
                {
                    // 선택 창고가 전체일 경우 적재위치 모두 삭제
                    dr["loadplace"] = "";
                }
                else if (dr["scode"].ToString().Equals(this.cmbStoreHouses.SelectedValue.ToString()))
                {
                    // 선택 창고 코드가 적재위치의 코드와 일치하면 선택 창고명을 적재위치에 입력
                    dr["loadplace"] = dr["sname"];
                }
                else
                {
                    // 위 조건과 일치하지 않으면 적재위치를 삭제
                    dr["loadplace"] = "";
                }
            }
            // The load-place table is marked as changed.
            m_bLoadTouch = true;
        }

        private void dtpInDate_LostKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            // The in-date picker's text is copied into txtCode2 whenever the picker loses focus.
            this.txtCode2.Text = this.dtpInDate.Text;
        }

        private void txtCode2_LostKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            // This only works with the AddonSoltelio option and when focus leaves by Enter. Text
            // that does not parse as a date leaves the date unchanged.
            if (GVar.ConfigDB.AddonSoltelio &&
                e.KeyboardDevice.IsKeyDown(System.Windows.Input.Key.Return))
            {
                try
                {
                    this.dtpInDate.SelectedDate = Convert.ToDateTime(this.txtCode2.Text);
                }
                catch (Exception)
                { }
                // After Enter, focus moves to the name box whether or not the date parsed.
                this.txtName.Focus();
            }
        }

        private void dtpInDate_GotKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
        }
    }
}
