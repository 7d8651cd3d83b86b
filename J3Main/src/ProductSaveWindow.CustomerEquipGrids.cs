/*
 * Drives three editable grids on the product save window and the insurance price labels: customers
 * linked to the product (m_dtTable_Product_Buy), per-storehouse load places, and linked equipment.
 * The Load methods query the database, set primary keys and bind each DataTable to its grid. Cell
 * validators open find windows and copy the chosen keys into the row, and change handlers set
 * m_bBuyTouch, m_bLoadTouch or m_bEquipTouch. The DbSave methods copy the grid rows into a
 * template table and pass it to the matching db object for bulk writes. After each AcceptChanges
 * on the buy and equip tables, the code marks the last row as Added again, because that row is the
 * blank entry row.
 */
using MjLib;
using MjLib.DB;
using MjWpfForms;
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace J3Main
{
    public partial class ProductSaveWindow : Window
    {
        /// <summary>
        /// Reformats a parsed long, or returns "-1", so only an integer literal is ever
        /// concatenated into the SQL built below. For example "00123" gives "123", while "12a", an
        /// empty string or null gives "-1", so the query then looks for pcode = -1.
        /// </summary>
        static string ToSqlNumber(string _value)
        {
            long number;
            return long.TryParse(_value, out number) ? number.ToString() : "-1";
        }

        #region GridColumn_CoName_Validate
        /// <summary>
        /// Opens the customer find window, seeded with the typed text and the login office. On a
        /// pick it copies the keys into the edited row. On cancel it closes the editor and leaves
        /// the cell value unchanged.
        /// </summary>
        private void GridColumn_CoName_Validate(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
        {
            CustomersFindWindow.Params param = new CustomersFindWindow.Params(e.Value == null ? String.Empty : e.Value.ToString());
            param.IsAllowAddNew = true;
            param.Ocode = GVar.LoginUser.OfficeCode;
            param.BizMode = BizMode.BUY;

            param.IsAllowAddNew = true;

            DataRow find = DbObject.TableBase.ShowFindWindow(new DbObject.CustomersTable.DataFind(), param, Window.GetWindow(this));

            if (find != null)
            {
                DataRow row = ((DataRowView)e.Row).Row;
                // Rows.Find searches the table's primary key, so a customer already linked to this
                // product is rejected and its keys are not written twice.
                if (m_dtTable_Product_Buy.Rows.Find(find["code"]) != null)
                {
                    e.IsValid = false;
                    e.ErrorContent = CallaVel.Properties.Resources.Str05959;
                    MsgBox.ShowInformation(e.ErrorContent.ToString(), "");
                    return;
                }
                row["ccode"] = find["code"];
                row["code1"] = find["code1"];
                // A count of 1 means the row being filled is the table's only row, so the first
                // customer added becomes the main one.
                if (m_dtTable_Product_Buy.Rows.Count == 1)
                {
                    row["main_yn"] = 1;
                }
                // The cell is set through the active editor, so the value that validation commits
                // to the column is the company name, not the typed search text.
                dataGrid_Cust.View.ActiveEditor.EditValue = find["comp_name"];

                m_bBuyTouch = true;
            }
            else
            {
                dataGrid_Cust.View.HideEditor();
                // When validation was triggered by Enter, the grid stays on the cell, so the
                // Enter-driven column advance does not move past an empty pick.
                if (dataGrid_Cust.IsEnterKeyPressed)
                    dataGrid_Cust.StayCurrentCell(e);
            }
        }

        #endregion

        /// <summary>
        /// Reacts only to column moves made by Enter. When the new column fails IsTabStopColumn, it
        /// moves on one more cell.
        /// </summary>
        private void dataGrid_Cust_CurrentColumnChanged(object sender, DevExpress.Xpf.Grid.CurrentColumnChangedEventArgs e)
        {
            if (!this.IsLoaded)
                return;

            if (!Keyboard.IsKeyDown(Key.Return) && !dataGrid_Cust.IsEnterKeyPressed)
                return;

            if (!IsTabStopColumn(e.NewColumn.FieldName))
                tableView_Cust.MoveNextCell();
        }

        /// <summary>
        /// Returns true only for a column that exists, whose AllowEditing is not True and which is
        /// not main_yn. For example, an unknown field gives false, and an existing column with
        /// AllowEditing left at Default gives true.
        /// </summary>
        bool IsTabStopColumn(string _fieldName)
        {
            bool tabStop = true;

            if (dataGrid_Cust.Columns[_fieldName] == null)
                return false;

            if ((DevExpress.Utils.DefaultBoolean)dataGrid_Cust.Columns[_fieldName].GetValue(DevExpress.Xpf.Grid.GridColumn.AllowEditingProperty)
                  == DevExpress.Utils.DefaultBoolean.True)
                tabStop = false;

            if (_fieldName == "main_yn")
                tabStop = false;
            return tabStop;
        }

        /// <summary>
        /// Handles only the main_yn check box. Checking a row makes it the single main customer.
        /// Unchecking is refused, so the main flag can only move by checking a different row.
        /// </summary>
        private void tableView_Cust_CellValueChanging(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            if (e.Column.FieldName != "main_yn")
                return;
            DataRow row = ((DataRowView)e.Row).Row;
            object value = e.Value;
            // A cleared cell is replaced by the column type's non-null default, which is also
            // written back so the row never holds DBNull here.
            if (value == DBNull.Value)
            {
                value = GVar.Db.GetDbNotNullValue(m_dtTable_Product_Buy.Columns[e.Column.FieldName].DataType);
                row[e.Column.FieldName] = value;
            }
            // == compares boxed references, so two separately boxed true values are unequal under
            // it. Equals then catches them as the same value and ends the handler.
            if (e.OldValue == value || e.OldValue.Equals(value))
                return;
            if ((bool)value == true)
            {
                // The loop index is compared with the grid row handle, and main_yn is set to 0 in
                // every other row, so at most one row stays marked.
                for (int i = 0; i < m_dtTable_Product_Buy.Rows.Count; i++)
                {
                    if (i != e.RowHandle)
                        m_dtTable_Product_Buy.Rows[i]["main_yn"] = 0;
                }
                m_bBuyTouch = true;
            }
            else
            {
                MessageBox.Show(CallaVel.Properties.Resources.Str05961, CallaVel.Properties.Resources.Str01055);
                // The old value is written back and the editor closed, so the check box shows the
                // refused change undone.
                row[e.Column.FieldName] = e.OldValue;
                dataGrid_Cust.View.HideEditor();
            }
            // AcceptChanges makes every row Unchanged, including the blank entry row. The next
            // line marks the last row as Added again, and this runs on both the accept and the
            // refuse path.
            m_dtTable_Product_Buy.AcceptChanges();
            m_dtTable_Product_Buy.Rows[m_dtTable_Product_Buy.Rows.Count - 1].SetAdded();
        }

        /// <summary>
        /// Queues CellButtonClick on the dispatcher, so it runs after the click event has finished
        /// instead of inside it.
        /// </summary>
        private void ButtonEditSettings_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(CellButtonClick));
        }
        /// <summary>
        /// Deletes the focused customer row after confirmation. The focused row handle is used
        /// directly as the index into m_dtTable_Product_Buy.
        /// </summary>
        void CellButtonClick()
        {
            int selRow;
            bool hasMain = false;
            if (dataGrid_Cust.View.FocusedRowHandle < 0)
                return;
            selRow = dataGrid_Cust.View.FocusedRowHandle;
            DataRow dtRow = m_dtTable_Product_Buy.Rows[selRow];

            // A row whose ccode is "-1" holds no customer, so there is nothing to delete.
            if (dtRow["ccode"].ToString() == "-1")
                return;

            if (MessageBox.Show(CallaVel.Properties.Resources.Str05946, CallaVel.Properties.Resources.Str05960,
                MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                return;

            if ((bool)dtRow["main_yn"])
                hasMain = true;

            GVar.Db.DataRowDelete(m_dtTable_Product_Buy, dtRow["ccode"].ToString());
            // With two or more rows left after deleting the main customer, the first row becomes
            // main. With only one row left, no row is marked main.
            if (hasMain && m_dtTable_Product_Buy.Rows.Count > 1)
                m_dtTable_Product_Buy.Rows[0]["main_yn"] = true;

            // Same Accept-then-SetAdded pair as in the main_yn handler, so the blank last row is
            // kept in Added state.
            m_dtTable_Product_Buy.AcceptChanges();
            m_dtTable_Product_Buy.Rows[m_dtTable_Product_Buy.Rows.Count - 1].SetAdded();
            dataGrid_Cust.View.Focus();
            m_bBuyTouch = true;
        }

        private void tableView_Cust_ShownEditor(object sender, DevExpress.Xpf.Grid.EditorEventArgs e)
        {
            // SelectAll is queued on the dispatcher, so it runs after the editor has finished
            // being shown, and typing replaces the whole old value.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                e.Editor.SelectAll();
            }));
        }

        /// <summary>
        /// Writes this product's load places for the login office. Each storehouse row that has
        /// data, or already had a saved record, becomes a new row in a table shaped like
        /// product_loadplace, and the whole table is sent in one bulk update.
        /// </summary>
        void DbSaveLoad()
        {
            string sql = string.Empty;
            DataTable first_load = null;
            DataTable dt_loadplace = null;
            double min_Optimum_Qty;
            double max_Optimum_Qty;

            if (m_dtTable_Product_Loadplace == null)
                return;

            // Only the column layout matters here: GetNewRow below fills this table as the
            // template for the bulk update.
            sql = "select * from product_loadplace where pcode = -1";
            first_load = GVar.Db.GetDataTable(sql, true, false);

            if (first_load == null)
                return;

            // Saved records of this product are read so that a storehouse whose values were
            // cleared can still be found and written.
            sql = "select * from product_loadplace where pcode = " + ToSqlNumber(Code);
            dt_loadplace = GVar.Db.GetDataTable(sql, true, false);

            for (int i = 0; i < m_dtTable_Product_Loadplace.Rows.Count; i++)
            {
                min_Optimum_Qty = 0;
                max_Optimum_Qty = 0;

                DataRow dtRow = m_dtTable_Product_Loadplace.Rows[i];

                // A null quantity counts as 0, both for the decision below and for the value
                // saved.
                if (dtRow["min_optimum_qty"] == DBNull.Value)
                    min_Optimum_Qty = 0;
                else
                    min_Optimum_Qty = (double)dtRow["min_optimum_qty"];

                if (dtRow["max_optimum_qty"] == DBNull.Value)
                    max_Optimum_Qty = 0;
                else
                    max_Optimum_Qty = (double)dtRow["max_optimum_qty"];

                bool insertRow = false;
                // Example: loadplace "", min null, max 5 gives min 0, max 5 and a row is written.
                // With loadplace "", both quantities null and no saved record, the storehouse is
                // skipped.
                if (dtRow["loadplace"].ToString() != "" || min_Optimum_Qty != 0 || max_Optimum_Qty != 0)
                {
                    insertRow = true;
                }
                // A storehouse that already has a saved record for this office is written even
                // when emptied, so the stored values are overwritten with blanks and zeros instead
                // of being left as they were.
                if (dt_loadplace.Select(" ocode = " + GVar.LoginUser.OfficeCode.ToString() + " AND scode = " + dtRow["scode"]?.ToString()).Length > 0)
                {
                    insertRow = true;
                }

                if (insertRow)
                {
                    DataRow dr = m_dbObject_Product_Load.GetNewRow(first_load);
                    dr["ocode"] = GVar.LoginUser.OfficeCode;
                    dr["pcode"] = Code;
                    dr["scode"] = dtRow["scode"];
                    dr["loadplace"] = dtRow["loadplace"];
                    dr["min_optimum_qty"] = min_Optimum_Qty;
                    dr["max_optimum_qty"] = max_Optimum_Qty;
                    dr["data_creator"] = GVar.LoginUser.UserCode;
                    dr["data_updater"] = GVar.LoginUser.UserCode;
                    // AcceptChanges is called on each new row, so its state reaches
                    // Mutil_Update_All as Unchanged and not as Added.
                    dr.AcceptChanges();
                }
            }

            // Rows.Count is only non-zero if GetNewRow attached the rows to first_load.
            if (first_load.Rows.Count > 0)
            {
                if (!m_dbObject_Product_Load.Mutil_Update_All(first_load))
                {
                    MessageBox.Show(CallaVel.Properties.Resources.Str05966, CallaVel.Properties.Resources.Str01055);
                    return;
                }
            }
            else if (m_saveMode == SaveMode.EDIT)
            {
                m_dbObject_Product_Load.Mutil_Delete(int.Parse(Code), GVar.LoginUser.OfficeCode);
            }
        }

        /// <summary>
        /// Same save procedure as DbSaveLoad(), applied to a different table and code. The literal
        /// "Bowl" selects m_dtTable_Boru_LoadPlace and Code_Boru, and any other argument selects
        /// m_dtTable_Box_LoadPlace and Code_Box.
        /// </summary>
        void DbSaveLoad(string _BowlBox)
        {
            string sql = string.Empty;

            DataTable m_dtTable_Load;
            string BowlBoxLoadedCode;

            if (_BowlBox == "Bowl")
            {
                m_dtTable_Load = m_dtTable_Boru_LoadPlace;
                BowlBoxLoadedCode = Code_Boru;

            }
            else
            {
                m_dtTable_Load = m_dtTable_Box_LoadPlace;
                BowlBoxLoadedCode = Code_Box;
            }
            DataTable first_load = null;
            DataTable dt_loadplace = null;
            double min_Optimum_Qty;
            double max_Optimum_Qty;

            if (m_dtTable_Load == null)
                return;

            sql = "select * from product_loadplace where pcode = -1";
            first_load = GVar.Db.GetDataTable(sql, true, false);

            if (first_load == null)
                return;

            // The code chosen above is used for the lookup, the written pcode and the EDIT-mode
            // delete alike, so all three stay on the same product.
            sql = "select * from product_loadplace where pcode = " + ToSqlNumber(BowlBoxLoadedCode);
            dt_loadplace = GVar.Db.GetDataTable(sql, true, false);

            for (int i = 0; i < m_dtTable_Load.Rows.Count; i++)
            {
                min_Optimum_Qty = 0;
                max_Optimum_Qty = 0;

                DataRow dtRow = m_dtTable_Load.Rows[i];

                if (dtRow["min_optimum_qty"] == DBNull.Value)
                    min_Optimum_Qty = 0;
                else
                    min_Optimum_Qty = (double)dtRow["min_optimum_qty"];

                if (dtRow["max_optimum_qty"] == DBNull.Value)
                    max_Optimum_Qty = 0;
                else
                    max_Optimum_Qty = (double)dtRow["max_optimum_qty"];

                bool insertRow = false;
                if (dtRow["loadplace"].ToString() != "" || min_Optimum_Qty != 0 || max_Optimum_Qty != 0)
                {
                    insertRow = true;
                }
                // As in DbSaveLoad(), a storehouse with an earlier saved record is rewritten even
                // when its fields are now empty.
                if (dt_loadplace.Select(" ocode = " + GVar.LoginUser.OfficeCode.ToString() + " AND scode = " + dtRow["scode"]?.ToString()).Length > 0)
                {
                    insertRow = true;
                }

                if (insertRow)
                {
                    DataRow dr = m_dbObject_Product_Load.GetNewRow(first_load);
                    dr["ocode"] = GVar.LoginUser.OfficeCode;
                    dr["pcode"] = BowlBoxLoadedCode;
                    dr["scode"] = dtRow["scode"];
                    dr["loadplace"] = dtRow["loadplace"];
                    dr["min_optimum_qty"] = min_Optimum_Qty;
                    dr["max_optimum_qty"] = max_Optimum_Qty;
                    dr["data_creator"] = GVar.LoginUser.UserCode;
                    dr["data_updater"] = GVar.LoginUser.UserCode;
                    dr.AcceptChanges();
                }
            }

            if (first_load.Rows.Count > 0)
            {
                if (!m_dbObject_Product_Load.Mutil_Update_All(first_load))
                {
                    MessageBox.Show(CallaVel.Properties.Resources.Str05966, CallaVel.Properties.Resources.Str01055);
                    return;
                }
            }
            else if (m_saveMode == SaveMode.EDIT)
            {
                // int.Parse needs the chosen code to be numeric here, unlike the ToSqlNumber
                // lookup above, which falls back to -1.
                m_dbObject_Product_Load.Mutil_Delete(int.Parse(BowlBoxLoadedCode), GVar.LoginUser.OfficeCode);
            }
        }


        /// <summary>
        /// Builds one row per visible storehouse of the login office. It then left-joins this
        /// product's saved load place, so a storehouse without one gets pcode -1 and an empty
        /// loadplace, and its quantities come back as null.
        /// </summary>
        void LoadPplaceTable()
        {
            string sql = " select ";
            sql += " a.ocode, ifnull(c.pcode, -1) as pcode, a.scode, b.name as sname,  ";
            sql += " ifnull(c.loadplace,'') as loadplace, ";

            sql += " c.min_optimum_qty as min_optimum_qty, ";
            sql += " c.max_optimum_qty as max_optimum_qty ";
            sql += " from office_x_storehouse as a ";
            sql += " inner join storehouses as b on a.scode = b.code ";
            sql += " left join product_loadplace as c on  ";
            sql += " a.ocode = c.ocode  ";
            sql += " and a.scode = c.scode  ";
            sql += " and c.pcode = " + ToSqlNumber(Code);
            sql += " where ";
            sql += " a.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            sql += " AND b.hidden = 0";
            sql += " order by a.scode ";

            // The previous table is disposed before the new query result replaces it and is
            // rebound to dataGrid_Load.
            m_dtTable_Product_Loadplace?.Dispose();
            m_dtTable_Product_Loadplace = GVar.Db.GetDataTable(sql, true, false);
            // scode becomes the primary key, so each storehouse appears once and can be found by
            // key.
            GVar.Db.CreateTablePrimaryKey(m_dtTable_Product_Loadplace, new string[] { "scode" });
            dataGrid_Load.ItemsSource = m_dtTable_Product_Loadplace;

            // In COPY mode, load places read from the source product mark the grid as touched, so
            // they are saved for the copy even if the user edits nothing.
            if (m_saveMode == SaveMode.COPY)
            {
                if (m_dtTable_Product_Loadplace.Select("pcode = " + ToSqlNumber(Code)).Length > 0)
                    m_bLoadTouch = true;
            }

            // The first storehouse that has a saved record is selected in cmbStoreHouses.
            // m_bStoreHouseChange is cleared just before the selection is set.
            if (GVar.ConfigDB.AddonSoltelio)
            {
                foreach (DataRow dr in m_dtTable_Product_Loadplace.Rows)
                {
                    if (dr["pcode"].ToString() != "-1")
                    {
                        m_bStoreHouseChange = false;
                        cmbStoreHouses.SelectedValue = dr["scode"];
                        break;
                    }
                }
            }

            // Collects the distinct load place names used by all products, with no filter on
            // office or product, as choices for cmbLoadPlace. Null names are skipped.
            DataTable dt = GVar.Db.GetDataTable("SELECT loadplace FROM product_loadplace GROUP BY loadplace", true, false);
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    if (dr["loadplace"] != System.DBNull.Value)
                    {
                        cmbLoadPlace.Items.Add(dr["loadplace"].ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Same Enter-driven column skip as the customer grid, using IsTabStopColumn_Load.
        /// </summary>
        private void dataGrid_Load_CurrentColumnChanged(object sender, DevExpress.Xpf.Grid.CurrentColumnChangedEventArgs e)
        {
            if (!this.IsLoaded)
                return;

            if (!Keyboard.IsKeyDown(Key.Return) && !dataGrid_Load.IsEnterKeyPressed)
                return;

            if (!IsTabStopColumn_Load(e.NewColumn.FieldName))
                tableView_Load.MoveNextCell();
        }

        /// <summary>
        /// Same rule as IsTabStopColumn without the main_yn exception: true only for an existing
        /// column whose AllowEditing is not True.
        /// </summary>
        bool IsTabStopColumn_Load(string _fieldName)
        {
            bool tabStop = true;

            if (dataGrid_Load.Columns[_fieldName] == null)
                return false;

            if ((DevExpress.Utils.DefaultBoolean)dataGrid_Load.Columns[_fieldName].GetValue(DevExpress.Xpf.Grid.GridColumn.AllowEditingProperty)
                  == DevExpress.Utils.DefaultBoolean.True)
                tabStop = false;
            return tabStop;
        }

        private void tableView_Load_ShownEditor(object sender, DevExpress.Xpf.Grid.EditorEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                e.Editor.SelectAll();
            }));
        }

        /// <summary>
        /// Runs after a load grid cell is committed. It replaces null with a typed default, ignores
        /// unchanged values and marks the load grid as touched.
        /// </summary>
        private void tableView_Load_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            object value = e.Value;
            DataRow row = ((DataRowView)e.Row).Row;
            if (value == DBNull.Value)
            {
                value = GVar.Db.GetDbNotNullValue(m_dtTable_Product_Loadplace.Columns[e.Column.FieldName].DataType);
                row[e.Column.FieldName] = value;
            }
            if (e.OldValue == value || e.OldValue.Equals(value))
                return;

            // The committed value of whichever column changed is added to cmbLoadPlace when it is
            // not already listed, so a name typed in one row becomes a choice.
            if (!cmbLoadPlace.Items.Contains(value))
                cmbLoadPlace.Items.Add(value);

            m_bLoadTouch = true;
        }

        /// <summary>
        /// Copies every linked equipment into a template table with pcode set to the product code.
        /// It inserts in ADDNEW or COPY mode and updates otherwise. The blank entry row, with
        /// equip_code -1, is never copied.
        /// </summary>
        void DbSaveEquip(string _equipCode = null)
        {
            string sql = string.Empty;
            DataTable first_load = null;

            if (m_dtTable_Product_Equip == null)
                return;

            sql = "select * from product_equip where pcode = -1";
            first_load = GVar.Db.GetDataTable(sql, true, false);

            if (first_load == null)
                return;

            for (int i = 0; i < m_dtTable_Product_Equip.Rows.Count; i++)
            {
                DataRow dtRow = m_dtTable_Product_Equip.Rows[i];

                if ((int)dtRow["equip_code"] != -1)
                {
                    DataRow dr = m_dbObject_Product_Equip.GetNewRow(first_load);
                    dr["pcode"] = Code;
                    dr["equip_code"] = dtRow["equip_code"];
                    dr["data_creator"] = GVar.LoginUser.UserCode;
                    dr.AcceptChanges();
                }
            }

            // With no equipment left, EDIT mode deletes all of the product's equipment links. In
            // ADDNEW and COPY modes nothing is written.
            if (first_load.Rows.Count > 0)
            {
                if (m_saveMode == SaveMode.ADDNEW || m_saveMode == SaveMode.COPY)
                {
                    if (!m_dbObject_Product_Equip.Mutil_Insert(first_load))
                    {
                        MessageBox.Show("품목-설비 정보를 등록하는 중 오류가 발생하였습니다!", CallaVel.Properties.Resources.Str01055);
                        return;
                    }
                }
                else
                {
                    if (!m_dbObject_Product_Equip.Mutil_Update(first_load))
                    {
                        MessageBox.Show("품목-설비 정보를 등록하는 중 오류가 발생하였습니다!", CallaVel.Properties.Resources.Str01055);
                        return;
                    }
                }
            }
            else if (m_saveMode == SaveMode.EDIT)
            {
                m_dbObject_Product_Equip.Mutil_Delete(int.Parse(Code), GVar.LoginUser.OfficeCode);
            }
        }

        private void tableView_Equip_ShownEditor(object sender, DevExpress.Xpf.Grid.EditorEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                e.Editor.SelectAll();
            }));
        }

        private void tableView_Equip_CellValueChanging(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {

        }

        private void tableView_Equip_ShowingEditor(object sender, DevExpress.Xpf.Grid.ShowingEditorEventArgs e)
        {
            DataRow row = ((DataRowView)e.Row).Row;

        }
        /// <summary>
        /// Runs after an equipment cell is committed. Choosing equipment in the blank entry row
        /// turns it into a normal row and appends a new blank row. Edits to existing rows are
        /// committed in place.
        /// </summary>
        private void tableView_Equip_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            object value = e.Value;
            DataRow row = ((DataRowView)e.Row).Row;
            if (value == DBNull.Value)
            {
                value = GVar.Db.GetDbNotNullValue(m_dtTable_Product_Equip.Columns[e.Column.FieldName].DataType);
                row[e.Column.FieldName] = value;
            }
            if (e.OldValue == value || e.OldValue.Equals(value))
                return;
            int listIndex = dataGrid_Equip.GetListIndexByRowHandle(e.RowHandle);

            // The blank entry row is the one in Added state. Changes to any of its columns other
            // than equip_name return here, so the row stays Added.
            if (row.RowState == DataRowState.Added)
            {
                if (e.Column.FieldName != "equip_name")
                    return;
                // By this point validation has already replaced the row's equip_code of -1 with a
                // real code. The primary key on equip_code therefore has room for the new blank
                // row's -1.
                AddEmptyEquipRow();
            }
            else if (row.RowState == DataRowState.Unchanged)
            {
                // A pending proposed version is ended first, so the AcceptChanges below commits
                // the edited value.
                if (row.HasVersion(DataRowVersion.Proposed))
                    row.EndEdit();
            }
            // After this, the filled row is Unchanged and only the newly appended blank row
            // remains Added.
            row.AcceptChanges();
        }
        /// <summary>
        /// Handles Enter in the equip_name column. When both the cell and the editor are empty, it
        /// writes a value into the editor and then clears it again.
        /// </summary>
        private void tableView_Equip_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
                return;

            if (dataGrid_Equip.View.ActiveEditor == null)
                return;

            if (new string[] { "equip_name" }.Contains(dataGrid_Equip.CurrentColumn.FieldName))
            {
                // 값이 없는데 Return 키를 침.
                string currValue = string.Empty;
                string editValue = string.Empty;

                if (dataGrid_Equip.GetFocusedValue() != null)
                    currValue = dataGrid_Equip.GetFocusedValue().ToString();
                if (dataGrid_Equip.View.ActiveEditor != null)
                {
                    if (dataGrid_Equip.View.ActiveEditor.EditValue != null)
                        editValue = dataGrid_Equip.View.ActiveEditor.EditValue.ToString();
                }

                // Example: cell value null and editor text null both become "", so the editor is
                // set to 1 and then to "", and it ends empty.
                if (currValue == string.Empty && editValue == string.Empty)
                {
                    dataGrid_Equip.View.ActiveEditor.EditValue = 1;
                    dataGrid_Equip.View.ActiveEditor.EditValue = string.Empty;
                }
            }
        }

        /// <summary>
        /// Same Enter-driven column skip as the other grids, using IsTabStopColumn_Equip.
        /// </summary>
        private void dataGrid_Equip_CurrentColumnChanged(object sender, DevExpress.Xpf.Grid.CurrentColumnChangedEventArgs e)
        {
            if (!this.IsLoaded)
                return;

            if (!Keyboard.IsKeyDown(Key.Return) && !dataGrid_Equip.IsEnterKeyPressed)
                return;

            if (!IsTabStopColumn_Equip(e.NewColumn.FieldName))
                tableView_Equip.MoveNextCell();
        }

        /// <summary>
        /// True only for an existing column whose AllowEditing is not True, the same rule as
        /// IsTabStopColumn_Load.
        /// </summary>
        private bool IsTabStopColumn_Equip(string _fieldName)
        {
            if (dataGrid_Equip.Columns[_fieldName] == null)
                return false;

            return (DevExpress.Utils.DefaultBoolean)dataGrid_Equip.Columns[_fieldName].GetValue(DevExpress.Xpf.Grid.GridColumn.AllowEditingProperty)
                  != DevExpress.Utils.DefaultBoolean.True;
        }

        /// <summary>
        /// Queues EquipButtonClick on the dispatcher, so the delete runs after the button click has
        /// finished.
        /// </summary>
        private void ButtonInfo_Click(object sender, RoutedEventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(EquipButtonClick));
        }
        /// <summary>
        /// Deletes the focused equipment link after confirmation, using the focused row handle as
        /// the table index. Only equip_code is used as the delete key.
        /// </summary>
        void EquipButtonClick()
        {
            if (dataGrid_Equip.View.FocusedRowHandle < 0)
                return;
            int selRow = dataGrid_Equip.View.FocusedRowHandle;
            DataRow dtRow = m_dtTable_Product_Equip.Rows[selRow];

            // The blank entry row has equip_code -1 in every mode, so it cannot be deleted.
            if (dtRow["equip_code"].ToString() == "-1")
                return;

            if (MessageBox.Show(CallaVel.Properties.Resources.Str05946, "설비삭제",
                MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                return;

            GVar.Db.DataRowDelete(m_dtTable_Product_Equip, dtRow["equip_code"].ToString());

            // Commits the deletion, then marks the last row, the blank entry row, as Added again.
            m_dtTable_Product_Equip.AcceptChanges();
            m_dtTable_Product_Equip.Rows[m_dtTable_Product_Equip.Rows.Count - 1].SetAdded();

            dataGrid_Equip.View.Focus();
            m_bEquipTouch = true;
        }

        /// <summary>
        /// Reads only links whose product exists in product_m and whose equipment exists in equip,
        /// because both joins are inner joins. pe.pcode is exposed under the name code.
        /// </summary>
        void LoadEquipTable()
        {
            string sql = " select ";
            sql += " pe.pcode as code, pm.code1, pe.equip_code,e.equip_code2, e.equip_name ";
            sql += " FROM product_equip AS pe  ";
            sql += " INNER JOIN product_m AS pm  ";
            sql += " ON pm.code = pe.pcode ";
            sql += " INNER JOIN equip AS e  ";
            sql += " ON pe.equip_code = e.equip_code  ";
            sql += " where pe.pcode =" + ToSqlNumber(Code);
            m_dtTable_Product_Equip?.Dispose();
            m_dtTable_Product_Equip = GVar.Db.GetDataTable(sql, true, false);
            // The equip_code primary key is what lets col_cst_equip_name_Validate detect duplicate
            // equipment with Rows.Find.
            GVar.Db.CreateTablePrimaryKey(m_dtTable_Product_Equip, new string[] { "equip_code" });
            dataGrid_Equip.ItemsSource = m_dtTable_Product_Equip;

            // In COPY mode, any equipment read from the source product marks the grid as touched,
            // so the links are saved for the copy.
            if (m_saveMode == SaveMode.COPY)
            {
                if (m_dtTable_Product_Equip.Select("code = " + ToSqlNumber(Code)).Length > 0)
                    m_bEquipTouch = true;
            }

            // The blank entry row is appended after binding, so it appears as the grid's last row.
            AddEmptyEquipRow();
        }

        /// <summary>
        /// Appends the blank entry row in Added state. Its code is -1 in ADDNEW mode, otherwise the
        /// product code, and its equip_code is -1, which DbSaveEquip and EquipButtonClick use to
        /// recognise it.
        /// </summary>
        void AddEmptyEquipRow()
        {
            // Empty Row 추가
            DataRow newRow1 = m_dtTable_Product_Equip.NewRow();
            if (m_saveMode == SaveMode.ADDNEW)
                newRow1["code"] = -1;
            else
                newRow1["code"] = this.Code;
            newRow1["equip_code"] = -1;
            newRow1["equip_name"] = "";
            newRow1["code1"] = txtCode1.Text;
            m_dtTable_Product_Equip.Rows.Add(newRow1);
        }

        /// <summary>
        /// Shows the insurance code and its price data in labels. It returns with a message when
        /// medical_device_price_list is empty, or when the count, its parsing or the lookup throws.
        /// </summary>
        void LoadRenlevikRcpersalaryTable()
        {
            string sql;
            DataRow dr;
            try
            {
                sql = "SELECT COUNT(*) FROM medical_device_price_list";
                bool itemCntExist = int.Parse(GVar.Db.ExecuteScalar(sql, true)) > 0;
                if (!itemCntExist)
                {
                    MsgBox.ShowInformation("보험코드 관련 DB가 없습니다. 상품관리화면에서 표준 UDI-DI 정보를 갱신 바랍니다.", "");
                    return;
                }
                // The lookup key is the rcpersalarycode from the first row of m_dtTable.
                dr = m_modmdeq.ObtainRcperSalary(m_dtTable.Rows[0]["rcpersalarycode"].ToString());
            }
            catch (Exception)
            {
                MsgBox.ShowInformation("보험코드 관련 DB가 없습니다. 상품관리화면에서 표준 UDI-DI 정보를 갱신 바랍니다.", "");
                return;
            }


            if (dr == null)
                return;

            // The row returned by the lookup is overwritten with the five values stored in
            // m_dtTable, so the labels show this product's saved values.
            dr["rcpersalarycode"] = m_dtTable.Rows[0]["rcpersalarycode"];
            dr["adtstadd"] = m_dtTable.Rows[0]["adtstadd"];
            dr["mxcprc"] = m_dtTable.Rows[0]["mxcprc"];
            dr["beforeadtstadd"] = m_dtTable.Rows[0]["beforeadtstadd"];
            dr["beforemxcprc"] = m_dtTable.Rows[0]["beforemxcprc"];

            labMdeqrcpersalarycode.Content = dr["rcpersalarycode"];

            // An 8-character value such as ABCDEFGH is shown as ABCD-EF-GH. Any other length
            // leaves the label's previous content in place.
            if (dr["adtstadd"].ToString().Length == 8)
                labRenlevikAdtStaDd.Content = dr["adtstadd"].ToString().Substring(0, 4) + "-" + dr["adtstadd"].ToString().Substring(4, 2) + "-" + dr["adtstadd"].ToString().Substring(6, 2);
            labRenlevikMxCprc.Content = dr["mxcprc"];

            if (dr["beforeadtstadd"].ToString().Length == 8)
                labRenlevikBeforeAdtStaDd.Content = dr["beforeadtstadd"].ToString().Substring(0, 4) + "-" + dr["beforeadtstadd"].ToString().Substring(4, 2) + "-" + dr["beforeadtstadd"].ToString().Substring(6, 2);
            labRenlevikBeforeMxCprc.Content = dr["beforemxcprc"];
        }

        #region col_cst_equip_name_Validate
        /// <summary>
        /// Opens the equipment find window, seeded with the typed text. On a pick it copies the
        /// equipment keys into the row and shows its name. Duplicates are refused, and a cancel
        /// closes the editor.
        /// </summary>
        private void col_cst_equip_name_Validate(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
        {
            EquipFindWindow.Params param = new EquipFindWindow.Params(e.Value == null ? String.Empty : e.Value.ToString());
            param.IsAllowAddNew = true;

            DataRow find = DbObject.TableBase.ShowFindWindow(new DbObject.EquipTable.DataFind(), param, Window.GetWindow(this));

            if (find != null)
            {
                DataRow row = ((DataRowView)e.Row).Row;
                // Rows.Find uses the equip_code primary key, so equipment already linked to the
                // product is refused before any key is written.
                if (m_dtTable_Product_Equip.Rows.Find(find["equip_code"]) != null)
                {
                    e.IsValid = false;
                    e.ErrorContent = "이미 입력된 설비입니다.";
                    MsgBox.ShowInformation(e.ErrorContent.ToString(), "");
                    return;
                }
                // equip_code is set here, before the equip_name value is committed. The
                // CellValueChanged handler then finds the row with a real code when it appends the
                // next blank row.
                row["equip_code"] = find["equip_code"];
                row["equip_code2"] = find["equip_code2"];
                dataGrid_Equip.View.ActiveEditor.EditValue = find["equip_name"];

                m_bEquipTouch = true;
            }
            else
            {
                dataGrid_Equip.View.HideEditor();
                // When Enter triggered the search and nothing was picked, the grid stays on the
                // cell instead of advancing.
                if (dataGrid_Equip.IsEnterKeyPressed)
                    dataGrid_Equip.StayCurrentCell(e);
            }
        }

        #endregion
    }
}
