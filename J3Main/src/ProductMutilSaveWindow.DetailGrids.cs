/*
 * Handles the detail grids and option sections of a window that applies one set of edits to
 * products. These are a customer-code grid bound to m_dtTable_Product_Buy, per-storehouse
 * load-place and optimum-quantity grids, online-shop fields, and bowl-to-unit price conversion.
 * The Load and Optimum grids are filled from office_x_storehouse joined with product_loadplace
 * rows whose pcode is -1 and keyed by scode. Grid edits only set the m_bBuyTouch, m_bLoadTouch or
 * m_bOptimumTouch flags. The DbSave methods take a product code, copy grid rows into a table
 * shaped like product_loadplace or reload the product_s row, and write them out. Whether they
 * update or delete is chosen by the matching section and Delete checkboxes.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using MjLib;
using DevExpress.XtraEditors;
using System.Windows.Media.Animation;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using System.Windows.Input;
using MjLib.DB;
using System.Data.Odbc;

namespace J3Main
{
    /// <summary>
    /// ProductMutilSaveWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductMutilSaveWindow : Window
    {
        #region DataGrid - Cust

        /// <summary>
        /// Decides whether Enter-driven navigation should stop on a customer-grid column. It
        /// returns false when the field has no column, when the column's AllowEditing is set to
        /// False, or when the field is main_yn, and true otherwise.
        /// </summary>
        bool IsTabStopColumn(string _fieldName) // 탭하지 않을 필드
        {
            bool bFlag = true;

            if (dataGrid_Cust.Columns[_fieldName] == null)
            {
                return false;
            }

            // The attached AllowEditing value is cast to DefaultBoolean, so only an explicit False
            // removes the column as a stop; True and Default both keep it.
            if ((DevExpress.Utils.DefaultBoolean)dataGrid_Cust.Columns[_fieldName].GetValue(ColumnBase.AllowEditingProperty) == DevExpress.Utils.DefaultBoolean.False)
            {
                bFlag = false;
            }

            if (_fieldName == "main_yn")
            {
                bFlag = false;
            }

            return bFlag;

        }

        /// <summary>
        /// 고객별상품코드의 대표 여부 처리
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tableView_Cust_CellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            // Only main_yn edits are handled; changes to any other column return here untouched.
            if (e.Column.FieldName != "main_yn")
            {
                return;
            }

            DataRow drTemp = ((DataRowView)e.Row).Row;

            object oTemp = e.Value;
            // A cleared cell is replaced by the non-null default that GetDbNotNullValue gives for
            // the column's type, and that default is written back to the row. The comparison and
            // bool cast below then work on a real value rather than DBNull.
            if (oTemp == DBNull.Value)
            {
                oTemp = GVar.Db.GetDbNotNullValue(m_dtTable_Product_Buy.Columns[e.Column.FieldName].DataType);
                drTemp[e.Column.FieldName] = oTemp;
            }

            // == only compares boxed references, so Equals does the actual value comparison.
            // Re-entering the same value ends here with nothing changed.
            if (e.OldValue == oTemp || e.OldValue.Equals(oTemp))
            {
                return;
            }

            // Checking main_yn on one row clears it on every other row, so at most one customer is
            // marked representative. The loop treats e.RowHandle as the index into
            // m_dtTable_Product_Buy.Rows.
            if ((bool)oTemp)
            {
                for (int i = 0; i < m_dtTable_Product_Buy.Rows.Count; i++)
                {
                    if (i == e.RowHandle)
                    {
                        continue;
                    }

                    m_dtTable_Product_Buy.Rows[i]["main_yn"] = 0;
                }

                m_bBuyTouch = true;
            }
            else
            {
                // Unchecking the current representative is refused: a message is shown, the old
                // value is put back into the row, and the open editor is closed so the grid shows
                // the restored value.
                MessageBox.Show(Properties.Resources.Str05961, Properties.Resources.Str01055);

                drTemp[e.Column.FieldName] = e.OldValue;

                dataGrid_Cust.View.HideEditor();
            }

            // Every row is accepted and then only the last row is flagged Added. After this
            // handler the table's change state is one Added row at the end, whichever row was
            // edited; CellButtonClick finishes the same way.
            m_dtTable_Product_Buy.AcceptChanges();
            m_dtTable_Product_Buy.Rows[m_dtTable_Product_Buy.Rows.Count - 1].SetAdded();
        }

        private void ButtonEditSettings_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            // The delete work is queued on the dispatcher instead of running inside the button
            // event, so it runs after the grid has finished handling the click.
            this.Dispatcher.BeginInvoke(new Action(CellButtonClick));
        }

        /// <summary>
        /// Deletes the focused customer row after a Yes/No confirmation. The focused row handle is
        /// used directly as the index into m_dtTable_Product_Buy.Rows.
        /// </summary>
        private void CellButtonClick()
        {
            int nCurrentRowHandle;

            bool bMain = false;

            // A negative handle means no data row is focused, so there is nothing to delete and no
            // prompt is shown.
            if (dataGrid_Cust.View.FocusedRowHandle < 0)
            {
                return;
            }

            nCurrentRowHandle = dataGrid_Cust.View.FocusedRowHandle;

            DataRow dr = m_dtTable_Product_Buy.Rows[nCurrentRowHandle];

            // A row whose ccode reads "-1" is left in place without asking.
            if (dr["ccode"].ToString() == "-1")
            {
                return;
            }

            if (MessageBox.Show(Properties.Resources.Str05946, Properties.Resources.Str05960, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
            {
                return;
            }

            // Whether the row was the representative is read before deletion, because the row is
            // gone once DataRowDelete runs.
            if ((bool)dr["main_yn"])
            {
                bMain = true;
            }

            // DataRowDelete receives the table and the ccode text that identifies the row to
            // remove.
            GVar.Db.DataRowDelete(m_dtTable_Product_Buy, dr["ccode"].ToString());

            //고객 대표 플래그
            if (bMain && m_dtTable_Product_Buy.Rows.Count > 1)
            {
                m_dtTable_Product_Buy.Rows[0]["main_yn"] = true;
            }

            m_dtTable_Product_Buy.AcceptChanges();
            m_dtTable_Product_Buy.Rows[m_dtTable_Product_Buy.Rows.Count - 1].SetAdded();

            // Focus returns to the grid, and m_bBuyTouch records that the customer list was
            // changed.
            dataGrid_Cust.View.Focus();

            m_bBuyTouch = true;
        }

        private void tableView_Cust_ShownEditor(object sender, EditorEventArgs e)
        {
            // SelectAll is queued on the dispatcher rather than called inline, so it runs after
            // the editor has finished showing and the whole cell text ends up selected.
            this.Dispatcher.BeginInvoke(new Action
            (
                delegate
                {
                    e.Editor.SelectAll();
                }
            ));
        }

        private void chk_Cust_Click(object sender, RoutedEventArgs e)
        {
            // The section checkbox goes to SetIsEnabled, and the Delete checkbox is enabled
            // exactly when the section is checked. IsChecked.Value assumes the section box is
            // two-state.
            SetIsEnabled(chk_Cust);

            chk_Cust_Delete.IsEnabled = chk_Cust.IsChecked.Value;
        }

        /// <summary>
        /// Writes the load-place grid for product _iPcode. Querying pcode = -1 gives a table with
        /// product_loadplace's columns, and each storehouse row becomes a new row stamped with the
        /// office, product, storehouse and user codes. In update mode, storehouses with an empty
        /// loadplace are skipped and the rest go to Mutil_Update_LoadPlace. In delete mode, every
        /// storehouse gets a row with an empty loadplace and the set goes to
        /// Mutil_Delete_LoadPlace.
        /// </summary>
        private void DbSaveLoad(int _iPcode)
        {
            string sQuery = string.Empty;
            DataTable dt = null;

            if (m_dtTable_Product_Loadplace == null)
            {
                return;
            }

            sQuery = "select * from product_loadplace where pcode = -1";
            dt = GVar.Db.GetDataTable(sQuery);
            if (dt == null)
            {
                return;
            }

            for (int i = 0; i < m_dtTable_Product_Loadplace.Rows.Count; i++)
            {
                DataRow dr = m_dtTable_Product_Loadplace.Rows[i];

                // The checkbox is compared with false, so an indeterminate (null) Delete box takes
                // the delete branch.
                if(chk_Load_Delete.IsChecked == false)
                {                
                    if (dr["loadplace"].ToString() != "")
                    {                      
                        DataRow drNew = m_dbObject_Product_Load.GetNewRow(dt);

                        drNew["ocode"] = GVar.LoginUser.OfficeCode;
                        drNew["pcode"] = _iPcode;
                        drNew["scode"] = dr["scode"];
                        drNew["loadplace"] = dr["loadplace"];
                        drNew["data_creator"] = GVar.LoginUser.UserCode;
                        drNew["data_updater"] = GVar.LoginUser.UserCode;
                        drNew.AcceptChanges();     
                    }
                }
                else
                {
                    DataRow drNew = m_dbObject_Product_Load.GetNewRow(dt);
                    drNew["ocode"] = GVar.LoginUser.OfficeCode;
                    drNew["pcode"] = _iPcode;
                    drNew["scode"] = dr["scode"];
                    drNew["loadplace"] = "";
                    drNew["data_creator"] = GVar.LoginUser.UserCode;
                    drNew["data_updater"] = GVar.LoginUser.UserCode;
                    drNew.AcceptChanges();
                }               
            }

            // Nothing is sent when no rows were produced, for example when every loadplace is
            // empty in update mode. isOptimum is set to 1 here, and to 2 in DbSaveOptimum, before
            // the batch call.
            if (dt.Rows.Count > 0)
            {
                ProductTable.isOptimum = 1;

                if(chk_Load_Delete.IsChecked == false)
                {
                    // A failed update shows a message and stops; the result of the delete call is
                    // not checked.
                    if (!m_dbObject_Product_Load.Mutil_Update_LoadPlace(dt))
                    {
                        MessageBox.Show(Properties.Resources.Str05962, Properties.Resources.Str01055);
                        return;
                    }
                }
                else
                {
                    m_dbObject_Product_Load.Mutil_Delete_LoadPlace(dt);
                }             
            }          
        }

        #endregion

        #region DataGrid - Load

        /// <summary>
        /// Builds one row per storehouse linked to the login office by left-joining
        /// product_loadplace rows whose pcode is -1. When no match exists, ifnull gives pcode -1
        /// and an empty loadplace, so every storehouse is listed. Any previous table is disposed
        /// and replaced, scode becomes the primary key, and the table is bound to dataGrid_Load.
        /// </summary>
        private void LoadPplaceTable()
        {
            string sQuery = " select ";
            sQuery += " a.ocode, ";
            sQuery += " ifnull(c.pcode, -1) as pcode, ";
            sQuery += " a.scode, b.name as sname, ";
            sQuery += " ifnull(c.loadplace,'') as loadplace ";
            sQuery += " from office_x_storehouse as a ";
            sQuery += " inner join storehouses as b on a.scode = b.code ";
            sQuery += " left join product_loadplace as c on (a.ocode = c.ocode and a.scode = c.scode and c.pcode = -1)";
            sQuery += " where ";
            sQuery += " a.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            sQuery += " order by a.scode ";

            if (m_dtTable_Product_Loadplace != null)
            {
                m_dtTable_Product_Loadplace.Dispose();
            }
            m_dtTable_Product_Loadplace = GVar.Db.GetDataTable(sQuery);

            GVar.Db.CreateTablePrimaryKey(m_dtTable_Product_Loadplace, "scode");

            dataGrid_Load.ItemsSource = m_dtTable_Product_Loadplace;

            // The combo's suggestion list gets each distinct loadplace from all product_loadplace
            // rows, skipping DBNull. Items are appended to whatever the combo already holds.
            DataTable dt = GVar.Db.GetDataTable("SELECT loadplace FROM product_loadplace GROUP BY loadplace");

            if (dt.Rows.Count > 0)
            {
                foreach (DataRow loadDr in dt.Rows)
                {
                    if (loadDr["loadplace"] != DBNull.Value)
                    {
                        cmbLoadPlace.Items.Add(loadDr["loadplace"].ToString());
                    }
                }
            }
        }


        private void dataGrid_Load_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            // The handler acts only after the window has loaded, and only when the move came from
            // Enter: either the key is held now or the grid's IsEnterKeyPressed flag is set. Other
            // cell moves are left as they are.
            if (IsLoaded == false)
            {
                return;
            }

            if (!Keyboard.IsKeyDown(Key.Return))
            {
                if (!dataGrid_Load.IsEnterKeyPressed)
                {
                    return;
                }
            }

            // When the new column is not a stop, the view moves one more cell to the right of it.
            if (!IsTabStopColumn_Load(e.NewColumn.FieldName))
            {
                tableView_Load.MoveNextCell();
            }
        }

        /// <summary>
        /// Same test as IsTabStopColumn, applied to dataGrid_Load and without the main_yn
        /// exception. It returns false for a missing or read-only column and true otherwise.
        /// </summary>
        bool IsTabStopColumn_Load(string _fieldName) // 탭하지 않을 필드
        {
            bool bFlag = true;

            if (dataGrid_Load.Columns[_fieldName] == null)
            {
                return false;
            }

            if ((DevExpress.Utils.DefaultBoolean)dataGrid_Load.Columns[_fieldName].GetValue(ColumnBase.AllowEditingProperty) == DevExpress.Utils.DefaultBoolean.False)
            {
                bFlag = false;
            }

            return bFlag;
        }


        private void tableView_Load_ShownEditor(object sender, EditorEventArgs e)
        {
            Dispatcher.BeginInvoke(new Action
                                     (
                                        delegate
                                        {
                                            e.Editor.SelectAll();
                                        }
                                    ));
        }

        private void tableView_Load_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // A cleared cell is replaced by its column type's non-null default and written back
            // before the old and new values are compared.
            object oTemp = e.Value;

            DataRow drTemp = ((DataRowView)e.Row).Row;

            if (oTemp == DBNull.Value)
            {
                oTemp = GVar.Db.GetDbNotNullValue(m_dtTable_Product_Loadplace.Columns[e.Column.FieldName].DataType);
                drTemp[e.Column.FieldName] = oTemp;
            }

            if (e.OldValue == oTemp || e.OldValue.Equals(oTemp))
            {
                return;
            }

            // A new value typed into the grid is added to cmbLoadPlace so it is offered later. The
            // Contains check keeps repeats out of the list.
            if (!cmbLoadPlace.Items.Contains(oTemp))
            {
                cmbLoadPlace.Items.Add(oTemp);
            }

            // m_bLoadTouch is set only when the value actually changed.
            m_bLoadTouch = true;
        }

        private void chk_Load_Click(object sender, RoutedEventArgs e)
        {
            SetIsEnabled(chk_Load);

            chk_Load_Delete.IsEnabled = chk_Load.IsChecked.Value;
        }

        #endregion

        #region DataGrid - Optimum

        /// <summary>
        /// Follows the same flow as DbSaveLoad for min and max optimum quantities, again building
        /// rows in a table shaped like product_loadplace. In update mode, a storehouse with both
        /// quantities 0 is skipped and loadplace is written as empty. In delete mode, every
        /// storehouse gets 0/0.
        /// </summary>
        private void DbSaveOptimum(int _iPcode)
        {
            string sQuery = string.Empty;
            DataTable dt = null;

            if (m_dtTable_Product_Optimum == null)
            {
                return;
            }

            sQuery = "select * from product_loadplace where pcode = -1";
            dt = GVar.Db.GetDataTable(sQuery);
            if (dt == null)
            {
                return;
            }

            for (int i = 0; i < m_dtTable_Product_Optimum.Rows.Count; i++)
            {
                DataRow dr = m_dtTable_Product_Optimum.Rows[i];

                if (chk_Optimum_Delete.IsChecked == false)
                {
                    // The (double) unboxing casts need both columns to come back as double.
                    // Example: rows scode 1 with 0/0 and scode 2 with 5/20 give one new row, for
                    // scode 2 only.
                    if ((double)dr["min_optimum_qty"] == 0 && (double)dr["max_optimum_qty"] == 0)
                    {
                        continue;
                    }

                    DataRow drNew = m_dbObject_Product_Optimum.GetNewRow(dt);

                    drNew["ocode"] = GVar.LoginUser.OfficeCode;
                    drNew["pcode"] = _iPcode;
                    drNew["scode"] = dr["scode"];
                    drNew["loadplace"] = "";
                    drNew["min_optimum_qty"] = dr["min_optimum_qty"];
                    drNew["max_optimum_qty"] = dr["max_optimum_qty"];
                    drNew["data_creator"] = GVar.LoginUser.UserCode;
                    drNew["data_updater"] = GVar.LoginUser.UserCode;
                    drNew.AcceptChanges();
                }
                else
                {
                    DataRow drNew = m_dbObject_Product_Optimum.GetNewRow(dt);
                    drNew["ocode"] = GVar.LoginUser.OfficeCode;
                    drNew["pcode"] = _iPcode;
                    drNew["scode"] = dr["scode"];
                    drNew["min_optimum_qty"] = 0;
                    drNew["max_optimum_qty"] = 0;
                    drNew["data_creator"] = GVar.LoginUser.UserCode;
                    drNew["data_updater"] = GVar.LoginUser.UserCode;
                    drNew.AcceptChanges();
                }
            }

            // With no rows produced nothing is sent. isOptimum is set to 2 before either batch
            // call, and only a failed update shows a message.
            if (dt.Rows.Count > 0)
            {
                ProductTable.isOptimum = 2;

                if (chk_Optimum_Delete.IsChecked == false)
                {
                    if (!m_dbObject_Product_Optimum.Mutil_Update_Optimum(dt))
                    {
                        MessageBox.Show(Properties.Resources.Str05963, Properties.Resources.Str01055);
                        return;
                    }
                }
                else
                {
                    m_dbObject_Product_Optimum.Mutil_Delete_Optimum(dt);
                }                
            }
        }

        /// <summary>
        /// Uses the same storehouse query as LoadPplaceTable, but reads min and max optimum
        /// quantities from pcode = -1 rows, with ifnull giving 0 where no row matches. The old
        /// table is disposed, and the new one is keyed on scode and bound to dataGrid_Optimum.
        /// </summary>
        private void LoadOptimumTable()
        {
            string sQuery = " select ";
            sQuery += " a.ocode, ";
            sQuery += " ifnull(c.pcode, -1) as pcode, ";
            sQuery += " a.scode, b.name as sname, ";
            sQuery += " ifnull(c.min_optimum_qty,0) as min_optimum_qty, ";
            sQuery += " ifnull(c.max_optimum_qty,0) as max_optimum_qty ";
            sQuery += " from office_x_storehouse as a ";
            sQuery += " inner join storehouses as b on a.scode = b.code ";
            sQuery += " left join product_loadplace as c on (a.ocode = c.ocode and a.scode = c.scode and c.pcode = -1) ";
            sQuery += " where ";
            sQuery += " a.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            sQuery += " order by a.scode ";

            if (m_dtTable_Product_Optimum != null)
            {
                m_dtTable_Product_Optimum.Dispose();
            }
            m_dtTable_Product_Optimum = GVar.Db.GetDataTable(sQuery);           

            GVar.Db.CreateTablePrimaryKey(m_dtTable_Product_Optimum, "scode");

            dataGrid_Optimum.ItemsSource = m_dtTable_Product_Optimum;
        }


        /// <summary>
        /// Same Enter-only cell skipping as the load grid, using IsTabStopColumn_Optimum to decide
        /// which columns to pass over.
        /// </summary>
        private void dataGrid_Optimum_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            if (IsLoaded == false)
            {
                return;
            }

            if (!Keyboard.IsKeyDown(Key.Return))
            {
                if (!dataGrid_Optimum.IsEnterKeyPressed)
                {
                    return;
                }
            }

            if (!IsTabStopColumn_Optimum(e.NewColumn.FieldName))
            {
                tableView_Optimum.MoveNextCell();
            }
        }

        /// <summary>
        /// Returns false for a missing or explicitly read-only optimum column and true otherwise.
        /// </summary>
        bool IsTabStopColumn_Optimum(string _fieldName) // 탭하지 않을 필드
        {
            bool bFlag = true;

            if (dataGrid_Optimum.Columns[_fieldName] == null)
            {
                return false;
            }

            if ((DevExpress.Utils.DefaultBoolean)dataGrid_Optimum.Columns[_fieldName].GetValue(ColumnBase.AllowEditingProperty) == DevExpress.Utils.DefaultBoolean.False)
            {
                bFlag = false;
            }

            return bFlag;
        }


        private void tableView_Optimum_ShownEditor(object sender, EditorEventArgs e)
        {
            Dispatcher.BeginInvoke(new Action
                                     (
                                        delegate
                                        {
                                            e.Editor.SelectAll();
                                        }
                                    ));
        }

        private void tableView_Optimum_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // After any DBNull is replaced by its column default, m_bOptimumTouch is set only when
            // the value differs from the old one.
            object oTemp = e.Value;

            DataRow drTemp = ((DataRowView)e.Row).Row;

            if (oTemp == DBNull.Value)
            {
                oTemp = GVar.Db.GetDbNotNullValue(m_dtTable_Product_Optimum.Columns[e.Column.FieldName].DataType);
                drTemp[e.Column.FieldName] = oTemp;
            }

            if (e.OldValue == oTemp || e.OldValue.Equals(oTemp))
            {
                return;
            }

            m_bOptimumTouch = true;
        }

        private void chk_Optimum_Click(object sender, RoutedEventArgs e)
        {
            // The Delete checkbox follows the section checkbox, as in the customer and load
            // sections.
            SetIsEnabled(chk_Optimum);

            chk_Optimum_Delete.IsEnabled = chk_Optimum.IsChecked.Value;
        }

        #endregion

        #region 온라인 몰

        private void chk_MultiKeyword_Click(object sender, RoutedEventArgs e)
        {
            // Like the other section checkboxes, the keyword and remarks checkboxes only hand
            // themselves to SetIsEnabled.
            SetIsEnabled(chk_MultiKeyword);
        }


        private void chk_ShopRemarks_Click(object sender, RoutedEventArgs e)
        {
            SetIsEnabled(chk_ShopRemarks);
        }

        /// <summary>
        /// Loads all product_s rows for product _code into m_dtTable_Product_Shop, with _code
        /// appended directly into the SQL text. It returns false only when GetDataTable returns
        /// null; an empty result still returns true.
        /// </summary>
        private bool LoadShopTable(string _code)
        {
            string sQuery = "SELECT a.* FROM product_s AS a";
            sQuery += " WHERE";
            sQuery += " a.pcode = " + _code;

            m_dtTable_Product_Shop = GVar.Db.GetDataTable(sQuery);
            if (m_dtTable_Product_Shop == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reloads the shop row for _iPcode. For each ticked section checkbox it hands the matching
        /// control value to ProductTable.ChangedAssign on the first row, then passes that row to
        /// UpdateRow. Columns of unticked sections stay as loaded.
        /// </summary>
        private void DbSaveShop(int _iPcode)
        {
            // Clearing the field first means a failed load leaves it null rather than holding rows
            // from an earlier call.
            this.m_dtTable_Product_Shop = null;

            if (!LoadShopTable(_iPcode.ToString()))
            {
                return;
            }

            // A product with no product_s row gets no shop write at all.
            if(this.m_dtTable_Product_Shop.Rows.Count == 0)
            {
                return;
            }

            DataRow dr = m_dtTable_Product_Shop.Rows[0];


            // -------

            if (chk_MultiKeyword.IsChecked == true)
            {
                // Text fields are passed as raw strings, checkbox fields as the bool? from
                // IsChecked, and p_deli_type as the combo's SelectedIndex.
                ProductTable.ChangedAssign(dr, "multi_keyword", txtMultiKeyword.Text);
            }

            if (chk_ShopRemarks.IsChecked == true)
            {
                ProductTable.ChangedAssign(dr, "p_bigo", txtShopRemarks.Text);
            }

            if (chk_PSoldout.IsChecked == true)
            {
                ProductTable.ChangedAssign(dr, "p_soldout", chkPSoldout.IsChecked);
            }

            if (chk_PUse.IsChecked == true)
            {
                ProductTable.ChangedAssign(dr, "p_use", chkPUse.IsChecked);
            }

            if (chk_PType1.IsChecked == true)
            {
                ProductTable.ChangedAssign(dr, "p_type1",chkPType1.IsChecked);
            }

            if (chk_PType2.IsChecked == true)
            {
                ProductTable.ChangedAssign(dr, "p_type2", chkPType2.IsChecked);
            }

            if (chk_PType3.IsChecked == true)
            {
                ProductTable.ChangedAssign(dr, "p_type3", chkPType3.IsChecked);
            }

            if (chk_PType4.IsChecked == true)
            {
                ProductTable.ChangedAssign(dr, "p_type4", chkPType4.IsChecked);
            }

            if (chk_PNaver.IsChecked == true)
            {
                ProductTable.ChangedAssign(dr, "p_naver", chkPNaver.IsChecked);
            }

            if (chk_P_deli_type.IsChecked == true)
            {
                ProductTable.ChangedAssign(dr, "p_deli_type", cmbP_deli_type.SelectedIndex);
            }

            if (chk_PMinBuy.IsChecked == true)
            {
                ProductTable.ChangedAssign(dr, "p_min_buy", txtPMinBuy.Text);
            }

            if (chk_PMaxBuy.IsChecked == true)
            {
                ProductTable.ChangedAssign(dr, "p_max_buy", txtPMaxBuy.Text);
            }

            if (chk_Marketprice.IsChecked == true)
            {
                ProductTable.ChangedAssign(dr, "marketprice", txtMarketprice.Text);
            }

            if (chk_OptYn.IsChecked == true)
            {
                // opt_yn takes radOptYn2's checked state. rep_yn is written only when radOptYn2
                // and chkRepProd are both checked, so this method never sets it to false.
                ProductTable.ChangedAssign(dr, "opt_yn", radOptYn2.IsChecked);

                if (radOptYn2.IsChecked == true)
                {
                    if (chkRepProd.IsChecked == true)
                    {
                        ProductTable.ChangedAssign(dr, "rep_yn", chkRepProd.IsChecked);
                    }
                }
            }

            if (chk_POrigin.IsChecked == true)
            {
                ProductTable.ChangedAssign(dr, "p_origin", txtPOrigin.Text);
            }

            if (chk_PJegomax.IsChecked == true)
            {
                // p_jegomax is stored as 1 or 0; an unchecked or indeterminate chkPJegomax gives
                // 0.
                double jegomax = (chkPJegomax.IsChecked == true) ? 1 : 0;

                ProductTable.ChangedAssign(dr, "p_jegomax", jegomax);
            }

            // Only row 0 is passed to UpdateRow; any further product_s rows for the product are
            // not touched.
            m_dbObject_Product_Shop.UpdateRow(m_dtTable_Product_Shop.Rows[0]);
        }

        #endregion


        #region 다지정

        private void txtBowlpackqty_TextChanged(object sender, TextChangedEventArgs e)
        {
            // A bowl pack quantity change refreshes the display through PriceDisPlaySetting;
            // prices are recalculated only when a bowl price box loses focus.
            PriceDisPlaySetting();
        }

        private void chk_Bowlpackqty_Click(object sender, RoutedEventArgs e)
        {
            SetIsEnabled(chk_Bowlpackqty);
        }

        private void txtSalePrice_Bowl_LostFocus(object sender, RoutedEventArgs e)
        {
            // PriceBowlCal runs only when PriceIsValid returns true.
            if (!PriceIsValid())
            {
                return;
            }

            PriceBowlCal();
        }

        private void txtBuyPrice_Bowl_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!PriceIsValid())
            {
                return;
            }

            PriceBowlCal();
        }

        /// <summary>
        /// Turns bowl prices into unit and box prices: unit = bowl price / bowlpackqty, and box =
        /// unit × packqty. Example: buy price 1200, bowlpackqty 12 and packqty 10 give 100 in
        /// txtBuyPrice and txtBuyPrice_Display and 1000 in txtBuyPrice_Box. Empty boxes count as 0.
        /// </summary>
        private void PriceBowlCal()
        {
            double priceBowlNorm_Buy = 0;
            double priceAngleNorm_Sale = 0;
            double packqty = 0;
            double bowlpackqty = 0;

            double priceBowlNorm_Buy_Temp = 0;
            double priceBowlNorm_Sale_Temp = 0;
            double priceCyclePost_Buy = 0;
            double priceCyclePost_Sale = 0;

            if (txtBuyPrice_Bowl.Text != "")
            {
                priceBowlNorm_Buy = double.Parse(txtBuyPrice_Bowl.Text);
            }
            if (txtSalePrice_Bowl.Text != "")
            {
                priceAngleNorm_Sale = double.Parse(txtSalePrice_Bowl.Text);
            }
            if (txtPackqty.Text != "")
            {
                packqty = double.Parse(txtPackqty.Text);
            }
            if (txtBowlpackqty.Text != "")
            {
                bowlpackqty = double.Parse(txtBowlpackqty.Text);
            }

            // When packqty and bowlpackqty are both 0, the results become 0 and are written for
            // any nonzero input price. When packqty is 0 but bowlpackqty is not, the method
            // returns and changes nothing.
            if (packqty == 0 && bowlpackqty == 0)
            {
                priceBowlNorm_Buy_Temp = 0;
                priceBowlNorm_Sale_Temp = 0;
                priceCyclePost_Buy = 0;
                priceCyclePost_Sale = 0;
            }
            else if (packqty != 0)
            {
                // A zero price skips its division and, further down, its whole output block, so
                // those boxes keep their old text.
                if(priceBowlNorm_Buy != 0) //매입
                {
                    priceBowlNorm_Buy_Temp = priceBowlNorm_Buy / bowlpackqty; //원 단위
                }
               
                if(priceAngleNorm_Sale != 0) //판매
                {
                     priceBowlNorm_Sale_Temp = priceAngleNorm_Sale / bowlpackqty;                    
                }  

                priceCyclePost_Buy = priceBowlNorm_Buy_Temp * packqty; //묶음 단위
                priceCyclePost_Sale = priceBowlNorm_Sale_Temp * packqty;              
            }
            else
            {
                return;
            }

            // With bowlpackqty 0 and a nonzero packqty, the division gives Infinity and the
            // IsInfinity checks leave the boxes unchanged. Values are rounded to OptPriceDecNum
            // digits with midpoints away from zero, so 0.125 at 2 digits shows 0.13.
            if (priceBowlNorm_Buy != 0)
            {
                if (!double.IsInfinity(priceBowlNorm_Buy_Temp))
                {
                    txtBuyPrice.Text = Math.Round(priceBowlNorm_Buy_Temp, GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero).ToString();
                }
                if (!double.IsInfinity(priceBowlNorm_Buy_Temp))
                {
                    txtBuyPrice_Display.Text = Math.Round(priceBowlNorm_Buy_Temp, GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero).ToString();
                }

                if (!double.IsInfinity(priceCyclePost_Buy))
                {
                    txtBuyPrice_Box.Text = Math.Round(priceCyclePost_Buy, GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero).ToString();
                }
            }

            if (priceAngleNorm_Sale != 0)
            {
           
                if (!double.IsInfinity(priceBowlNorm_Sale_Temp))
                {
                    txtSalePrice.Text = Math.Round(priceBowlNorm_Sale_Temp, GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero).ToString();
                }
                if (!double.IsInfinity(priceBowlNorm_Sale_Temp))
                {
                    txtSalePrice_Display.Text = Math.Round(priceBowlNorm_Sale_Temp, GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero).ToString();
                }

                if (!double.IsInfinity(priceCyclePost_Sale))
                {
                    txtSalePrice_Box.Text = Math.Round(priceCyclePost_Sale, GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero).ToString();
                }
            }
        }
        #endregion

        private void btnUnit_Click(object sender, RoutedEventArgs e)
        {
            // Opens the unit manager modally in UNIT_MANAGE mode. After OK, the typed text is
            // saved, and the unit combo is refilled from ProductTable while keeping its current
            // SelectedValue.
            ProductMakerManageWindow mw = new ProductMakerManageWindow(ProductMakerOrUnit.UNIT_MANAGE, false);
            mw.Owner = this;
            if (mw.ShowDialog() == true)
            {
                string sText = cmbUnit.Text;

                FillComboBoxUtil.Fill(cmbUnit, ProductTable.GetFillComboBoxDataUnit(), FillComboBoxUtil.TopItemType.NONE, cmbUnit.SelectedValue);

                // A nonzero Code_Result selects that unit. Otherwise, text typed earlier that is
                // not among the items is put back into the combo.
                if (mw.Code_Result != 0)
                {
                    cmbUnit.SelectedValue = mw.Code_Result;
                    return;
                }

                if (!cmbUnit.Items.Contains(sText))
                {
                    cmbUnit.Text = sText;
                }
            }
        }

        #region 단가계산

        private void cmbPrice_Decimals_SelectionChanged(object sender, RoutedEventArgs e)
        {
            // Every selection change immediately stores the combo index as a string under the
            // 단가계산_소수점처리 config key, independent of any save.
            GVar.ConfigDB.SetValue("단가계산_소수점처리", cmbPrice_Decimals.SelectedIndex.ToString());
        }

        #endregion

        private void chk_cst_mix_Click(object sender, RoutedEventArgs e)
        {
            // Each chk_cst_* click handler passes its own checkbox to SetIsEnabled and touches no
            // data directly.
            SetIsEnabled(chk_cst_mix);
        }

        private void chk_cst_mix_color_Click(object sender, RoutedEventArgs e)
        {
            SetIsEnabled(chk_cst_mix_color);
        }

        private void chk_cst_min_safe_qty_Click(object sender, RoutedEventArgs e)
        {
            SetIsEnabled(chk_cst_min_safe_qty);
        }

        private void chk_cst_max_safe_qty_Click(object sender, RoutedEventArgs e)
        {
            SetIsEnabled(chk_cst_max_safe_qty);
        }

        private void chk_cst_angle_norm_Click(object sender, RoutedEventArgs e)
        {
            SetIsEnabled(chk_cst_angle_norm);
        }

        private void chk_cst_angle_qty_Click(object sender, RoutedEventArgs e)
        {
            SetIsEnabled(chk_cst_angle_qty);
        }

        private void chk_cst_angle_per_qty_Click(object sender, RoutedEventArgs e)
        {
            SetIsEnabled(chk_cst_angle_per_qty);
        }

        private void chk_cst_pack_qty_Click(object sender, RoutedEventArgs e)
        {
            SetIsEnabled(chk_cst_pack_qty);
        }

        private void chk_cst_pack_box_qty_Click(object sender, RoutedEventArgs e)
        {
            SetIsEnabled(chk_cst_pack_box_qty);
        }

        private void chk_cst_cycle_time_Click(object sender, RoutedEventArgs e)
        {
            SetIsEnabled(chk_cst_cycle_time);
        }

        private void chk_cst_cycle_rate_Click(object sender, RoutedEventArgs e)
        {
            SetIsEnabled(chk_cst_cycle_rate);
        }

        private void chk_cst_produce_yn_Click(object sender, RoutedEventArgs e)
        {
            SetIsEnabled(chk_cst_produce_yn);
        }
    }
}
