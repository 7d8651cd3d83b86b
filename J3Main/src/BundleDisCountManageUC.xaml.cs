/*
 * Manages bundle discounts in two linked grids. dataGrid1 lists every bundle_discount_m master
 * row. dataGrid2 lists the bundle_discount_d products of the focused master, joined to product_m
 * and product_d for the login user's office. Loading the control fills the master grid, wires the
 * add, edit and delete buttons and formats the number columns; moving the master focus reloads the
 * detail table and appends one blank row for entering the next product. Master cell edits go
 * straight to the database through BundleDisCountUtill, and picking a product in the detail grid
 * opens a search window and inserts the filled detail row. Whole masters are added or edited in a
 * modal BundleDisCountSaveWindow whose callback reloads the master list, and unmodified F2 to F6
 * press the toolbar buttons.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using MjLib;
using MjWpfControls;
using MjWpfForms;
using J3Main.Modules;
using J3Main.DbObject;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Docking.Base;

namespace J3Main
{
    /// <summary>
    /// BundleDisCountManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class BundleDisCountManageUC : MdiChildCommon
    {
        ProductTable m_dbObject;
        DataTable m_dtTable;
        IConfigManager m_cfgForm;
        IConfigManager m_cfgGrid;
        FindSetupWindow m_FindSetupWindow;
        /// <summary>
        /// Master rows bound to dataGrid1; RefreshDisCountList replaces this table as a whole, so a
        /// reference taken before a refresh points at a table the grid no longer shows.
        /// </summary>
        DataTable m_dtTableBundleDiscount_M;
        /// <summary>
        /// Detail rows of the focused master bound to dataGrid2; after each reload the table ends
        /// with a blank entry row added by InsertEmptyRowDetail.
        /// </summary>
        DataTable m_dtTableBundleDiscount_D;
        bool m_bRefreshSheetYn;
        /// <summary>
        /// Holds the last midx handed out by InsertEmptyRowMaster.
        /// </summary>
        int mNextMidx;

        /// <summary>
        /// The form config is keyed by the control's type name. The grid layout config is looked up
        /// by that config's ID, and the find-setup window gets its own config under the same ID
        /// plus "_FindSetup".
        /// </summary>
        public BundleDisCountManageUC()
        {
            InitializeComponent();

            m_dbObject = new ProductTable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup"));
            m_bRefreshSheetYn = false;
        }

        /// <summary>
        /// Fills the master list first, then attaches the button handlers. The string each lambda
        /// passes selects the branch inside Deletedata or AddData, so it must match the case labels
        /// there exactly.
        /// </summary>
        private void Window_Loaded(object obj, RoutedEventArgs ee)
        {
            RefreshDisCountList();

            btnDel_Master.Click += (sender, e) => Deletedata(sender, e, "M");
            btnDel_Detail.Click += (sender, e) => Deletedata(sender, e, "D");
            btnAdd.Click += (sender, e) => AddData(sender, e, "Add");
            btnEdit.Click += (sender, e) => AddData(sender, e, "Edit");

            InitSpread();
        }

        /// <summary>
        /// Applies the user's saved grid style to both grids. Quantity columns get the configured
        /// quantity decimals and price columns the amount decimals; on the detail grid only price
        /// is formatted.
        /// </summary>
        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this);
            dataGrid2.SetMjStyle(m_cfgGrid, this);

            dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, true, false);
            dataGrid1.SetColumnTypeNumber("discount_qty", GVar.ConfigDB.OptQtyDecNum, true, false);
            dataGrid1.SetColumnTypeNumber("price", GVar.ConfigDB.OptAmtDecNum, true, false);
            dataGrid2.SetColumnTypeNumber("price", GVar.ConfigDB.OptAmtDecNum, true, false);
        }

        /// <summary>
        /// Opens the master save dialog modally, and its CallerHandler reloads the master list
        /// after a save. "Add" passes midx "-1" with ADDNEW. "Edit" passes the focused master's
        /// midx with EDIT and opens nothing when no master row is focused.
        /// </summary>
        private void AddData(object sender, RoutedEventArgs e, string type)
        {
            BundleDisCountSaveWindow m_saveWindow = new BundleDisCountSaveWindow();
            m_saveWindow.Owner = this.Owner;
            m_saveWindow.CallerHandler = SaveWindowHandler;

            switch (type)
            {
                case "Add":
                    m_saveWindow.midx = "-1";
                    m_saveWindow.m_saveMode = SaveMode.ADDNEW;
                    break;
                case "Edit":
                    DataRow row_A = GetRowAt(m_dtTableBundleDiscount_M, dataGrid1.GetListIndexByRowHandle(dataGrid1.View.FocusedRowHandle));
                    if (row_A == null)
                    {
                        return;
                    }
                    m_saveWindow.midx = row_A["midx"].ToString();
                    m_saveWindow.m_saveMode = SaveMode.EDIT;
                    break;
            }

            m_saveWindow.ShowDialog();
        }

        private void Deletedata(object sender, RoutedEventArgs e, string type)
        {
            // Confirmation comes before any lookup, so answering No leaves both grids and the
            // database untouched.
            if (MsgBox.ShowYesNo(Properties.Resources.Str06156, Properties.Resources.Str02600) == MessageBoxResult.No)
            {
                return;
            }

            DataRow row_A = null;

            switch (type)
            {
                case "M":
                    row_A = GetRowAt(m_dtTableBundleDiscount_M, dataGrid1.GetListIndexByRowHandle(dataGrid1.View.FocusedRowHandle));
                    // A blank-named master counts as an unsaved placeholder and is never sent to
                    // Delete; after a real delete only the master list is reloaded.
                    if (row_A == null || string.IsNullOrEmpty(row_A["name"].ToString()))
                    {
                        return;
                    }
                    else
                    {
                        BundleDisCountUtill.Delete(row_A, type);
                        RefreshDisCountList();
                    }
                    break;
                case "D":
                    row_A = GetRowAt(m_dtTableBundleDiscount_D, dataGrid2.GetListIndexByRowHandle(dataGrid2.View.FocusedRowHandle));
                    if (row_A != null)
                    {
                        BundleDisCountUtill.Delete(row_A, type);
                        // The details of the same midx are reloaded after the delete, which also
                        // restores the trailing blank entry row.
                        RefreshSheet_D(row_A["midx"].ToString());
                    }
                    break;
            }
        }

        /// <summary>
        /// Reloads every master row with no filter and binds the new table to dataGrid1. Rows that
        /// existed only in memory, such as a placeholder from InsertEmptyRowMaster, are dropped by
        /// the rebind.
        /// </summary>
        private void RefreshDisCountList()
        {
            string sQuery = "";
            sQuery = "SELECT b.midx AS midx, b.qty AS qty, b.discount_qty AS discount_qty, b.price AS price, b.name AS name, b.start_date AS start_date, b.end_date AS end_date";
            sQuery += " FROM bundle_discount_m AS b";

            m_dtTableBundleDiscount_M = GVar.Db.GetDataTable(sQuery, true, false);            

            dataGrid1.ItemsSource = m_dtTableBundleDiscount_M;
        }

        /// <summary>
        /// Appends an in-memory master row with the next midx from the database sequence and an
        /// empty name. Deletedata and GridColumn_product_Validate treat that empty name as a master
        /// that is not yet saved.
        /// </summary>
        private void InsertEmptyRowMaster()
        {
            DataRow newRow = m_dtTableBundleDiscount_M.NewRow();
            mNextMidx = GVar.Db.GetNextSeq("bundle_discount_m", "midx", "", -1);
            newRow["midx"] = mNextMidx;
            newRow["name"] = "";

            m_dtTableBundleDiscount_M.Rows.Add(newRow);
        }

        /// <summary>
        /// Clicks the matching button for unmodified F2 to F6 (add, edit, master delete, query,
        /// detail delete), so the same handlers and confirmations run. Marking the event handled
        /// stops the key from reaching the focused grid, and any modifier such as Ctrl+F2 passes
        /// through.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F2:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnAdd);
                        e.Handled = true;
                    }
                    break;
                case Key.F3:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnEdit);
                        e.Handled = true;
                    }
                    break;
                case Key.F4:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnDel_Master);
                        e.Handled = true;
                    }
                    break;
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnQuery);
                        e.Handled = true;
                    }
                    break;
                case Key.F6:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnDel_Detail);
                        e.Handled = true;
                    }
                    break;
            }
        }

        private void Window_MdiTabActivated(object sender, DockItemActivatedEventArgs ea)
        {

        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {

        }

        private void Window_Closing(object sender, ItemCancelEventArgs e)
        {

        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshDisCountList();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Each master-cell validator reads the typed value from the event, with null becoming
        /// empty, and the still-stored value from the focused cell. It hands both to UpdateData
        /// with the database column name; changing qty from 2 to 3 passes "3", "2" and "qty".
        /// </summary>
        private void GridColumn_qty_Validate(object sender, GridCellValidationEventArgs e)
        {
            string mOldValue = string.Empty;
            string mNewValue = string.Empty;
            mNewValue = e.Value == null ? string.Empty : e.Value.ToString();
            if (dataGrid1.GetFocusedValue() != null)
            {
                mOldValue = dataGrid1.GetFocusedValue().ToString();
            }

            UpdateData("qty", mNewValue, mOldValue);
        }

        private void GridColumn_discountName_Validate(object sender, GridCellValidationEventArgs e)
        {
            string mOldValue = string.Empty;
            string mNewValue = string.Empty;
            mNewValue= e.Value == null ? string.Empty : e.Value.ToString();
            if (dataGrid1.GetFocusedValue() != null)
            {
                mOldValue = dataGrid1.GetFocusedValue().ToString();
            }

            UpdateData("name", mNewValue, mOldValue);
        }

        private void GridColumn_discountqty_Validate(object sender, GridCellValidationEventArgs e)
        {
            string mOldValue = string.Empty;
            string mNewValue = string.Empty;

            mNewValue = e.Value == null ? string.Empty : e.Value.ToString();
            if (dataGrid1.GetFocusedValue() != null)
            {
                mOldValue = dataGrid1.GetFocusedValue().ToString();
            }

            UpdateData("discount_qty", mNewValue, mOldValue);
        }

        private void GridColumn_price_Validate(object sender, GridCellValidationEventArgs e)
        {
            string mOldValue = string.Empty;
            string mNewValue = string.Empty;
            mNewValue = e.Value == null ? string.Empty : e.Value.ToString();
            if (dataGrid1.GetFocusedValue() != null)
            {
                mOldValue = dataGrid1.GetFocusedValue().ToString();
            }

            UpdateData("price", mNewValue, mOldValue);
        }

        /// <summary>
        /// If the edited value is a DateTime, its ToString text, and so the current culture's
        /// format, is what reaches UpdateData.
        /// </summary>
        private void GridColumn_startdate_Validate(object sender, GridCellValidationEventArgs e)
        {
            string mOldValue = string.Empty;
            string mNewValue = string.Empty;
            mNewValue = e.Value == null ? string.Empty : e.Value.ToString();
            if (dataGrid1.GetFocusedValue() != null)
            {
                mOldValue = dataGrid1.GetFocusedValue().ToString();
            }

            UpdateData("start_date", mNewValue, mOldValue);
        }

        private void GridColumn_enddate_Validate(object sender, GridCellValidationEventArgs e)
        {
            string mOldValue = string.Empty;
            string mNewValue = string.Empty;
            mNewValue = e.Value == null ? string.Empty : e.Value.ToString();
            if (dataGrid1.GetFocusedValue() != null)
            {
                mOldValue = dataGrid1.GetFocusedValue().ToString();
            }

            UpdateData("end_date", mNewValue, mOldValue);
        }

        /// <summary>
        /// Writes one master column straight to the database, using the last entry in
        /// dataGrid1.SelectedItems. If bundle_discount_m already has that row's midx, the column is
        /// updated only when the text changed; otherwise InsertMaster gets just this column and
        /// value. Renaming midx 5 from "A" to "B" updates its name, while re-entering "A" writes
        /// nothing.
        /// </summary>
        private void UpdateData(string type, string newValue, string oldValue)
        {
            DataRowView row_A = null;
            int midx = -1;

            if (dataGrid1.SelectedItems != null)
            {
                foreach (object oneObject in dataGrid1.SelectedItems)
                {
                    row_A = ((DataRowView)oneObject);
                }
            }

            // Convert.ToInt32 throws if the row's midx text is not a valid integer.
            midx = Convert.ToInt32(row_A["midx"].ToString());

            switch (type)
            {
                case "name":
                    if (BundleDisCountUtill.CheckOverlapData("bundle_discount_m", "midx", midx.ToString()) > 0)
                    {
                        if (!oldValue.Equals(newValue))
                        {
                            BundleDisCountUtill.Update("bundle_discount_m", "name", midx.ToString(), newValue);
                        }
                    }
                    else
                    {
                        // InsertMaster receives no midx, so the new master's key does not come
                        // from this grid row.
                        BundleDisCountUtill.InsertMaster("name", newValue);
                    }
                    break;
                case "qty":
                    if (BundleDisCountUtill.CheckOverlapData("bundle_discount_m", "midx", midx.ToString()) > 0)
                    {
                        if (!oldValue.Equals(newValue))
                        {
                            BundleDisCountUtill.Update("bundle_discount_m", "qty", midx.ToString(), newValue);
                        }
                    }
                    else
                    {
                        BundleDisCountUtill.InsertMaster("qty", newValue);
                    }
                    break;
                case "discount_qty":
                    if (BundleDisCountUtill.CheckOverlapData("bundle_discount_m", "midx", midx.ToString()) > 0)
                    {
                        if (!oldValue.Equals(newValue))
                        {
                            BundleDisCountUtill.Update("bundle_discount_m", "discount_qty", midx.ToString(), newValue);
                        }
                    }
                    else
                    {
                        BundleDisCountUtill.InsertMaster("discount_qty", newValue);
                    }
                    break;
                case "price":
                    if (BundleDisCountUtill.CheckOverlapData("bundle_discount_m", "midx", midx.ToString()) > 0)
                    {
                        if (!oldValue.Equals(newValue))
                        {
                            BundleDisCountUtill.Update("bundle_discount_m", "price", midx.ToString(), newValue);
                        }
                    }
                    else
                    {
                        BundleDisCountUtill.InsertMaster("price", newValue);
                    }
                    break;
                case "start_date":
                    if (BundleDisCountUtill.CheckOverlapData("bundle_discount_m", "midx", midx.ToString()) > 0)
                    {
                        if (!oldValue.Equals(newValue))
                        {
                            BundleDisCountUtill.Update("bundle_discount_m", "start_date", midx.ToString(), newValue);
                        }
                    }
                    else
                    {
                        BundleDisCountUtill.InsertMaster("start_date", newValue);
                    }
                    break;
                case "end_date":
                    if (BundleDisCountUtill.CheckOverlapData("bundle_discount_m", "midx", midx.ToString()) > 0)
                    {
                        if (!oldValue.Equals(newValue))
                        {
                            BundleDisCountUtill.Update("bundle_discount_m", "end_date", midx.ToString(), newValue);
                        }
                    }
                    else
                    {
                        BundleDisCountUtill.InsertMaster("end_date", newValue);
                    }
                    break;
            }
        }

        /// <summary>
        /// Reloads the detail grid for the newly focused master. Arguments with no routed event, or
        /// a new item that is not a DataRowView such as no focused row, leave the details as they
        /// are.
        /// </summary>
        private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            if (e.RoutedEvent == null)
            {
                return;
            }

            DataRowView oRow = e.NewItem as DataRowView;

            if (oRow == null)
            {
                return;
            }

            RefreshSheet_D(oRow.Row["midx"].ToString());
        }

        /// <summary>
        /// Appends a blank detail row for the given midx, with seq one past the last row's seq, or
        /// 1 when the table is empty. For seq values 1, 2 and 3 the new row gets 4; the last row is
        /// used rather than the largest seq, so the order of the loaded rows matters.
        /// </summary>
        private void InsertEmptyRowDetail(string midx)
        {
            DataRow newRow = m_dtTableBundleDiscount_D.NewRow();


            if (m_dtTableBundleDiscount_D.Rows.Count <= 0)
            {
                newRow["seq"] = 1;
            }
            else
            {
                newRow["seq"] = Convert.ToInt32(m_dtTableBundleDiscount_D.Rows[m_dtTableBundleDiscount_D.Rows.Count - 1]["seq"]) + 1;
            }
            newRow["midx"] = midx;
            newRow["pname"] = "";
            m_dtTableBundleDiscount_D.Rows.Add(newRow);

        }

        /// <summary>
        /// A midx that is not numeric parses to 0, so the query then asks for midx 0. The two inner
        /// joins keep only details whose product is in product_m and has a product_d row for the
        /// login user's office, and others do not appear.
        /// </summary>
        private void RefreshSheet_D(string midx)
        {
            int nMidx = 0;
            int.TryParse(midx, out nMidx);

            string sQuery = "";
            sQuery = "SELECT b.midx AS midx, b.seq AS seq, b.pcode AS pcode, p.code1, b.pname AS pname, b.price as price ";
            sQuery += "FROM ((bundle_discount_d AS b ";
            sQuery += "INNER JOIN product_m AS p ON b.pcode = p.code) ";
            sQuery += "INNER JOIN product_d AS pd ON p.code = pd.pcode) ";
            sQuery += "WHERE ";
            sQuery += "pd.ocode = " + GVar.LoginUser.OfficeCode; sQuery += " AND ";
            sQuery += "b.midx = " + nMidx;

            m_dtTableBundleDiscount_D = GVar.Db.GetDataTable(sQuery, true, false);

            // The blank entry row is added before binding, so the grid opens with a line ready for
            // the next product.
            InsertEmptyRowDetail(midx);

            dataGrid2.ItemsSource = m_dtTableBundleDiscount_D;
        }

        /// <summary>
        /// Turns the text typed into a detail product cell into a chosen product and saves it as a
        /// detail row of the focused master.
        /// </summary>
        private void GridColumn_product_Validate(object sender, GridCellValidationEventArgs e)
        {
            // With no visible master row there is nothing to attach a detail to, so the edit is
            // cancelled with a message.
            if (dataGrid1.VisibleRowCount == 0)
            {
                MessageBox.Show("행사정보를 먼저 등록하세요.", Properties.Resources.Str01055);
                dataGrid2.View.HideEditor();
                return;
            }

            // The detail row and master row are both taken by direct index from the focused row
            // handles.
            DataRow row = m_dtTableBundleDiscount_D.Rows[dataGrid2.GetListIndexByRowHandle(dataGrid2.View.FocusedRowHandle)];
            DataRow parentRow = null;

            DataRow row_M = m_dtTableBundleDiscount_M.Rows[dataGrid1.GetListIndexByRowHandle(dataGrid1.View.FocusedRowHandle)];
            // A master with an empty name counts as unsaved, so no details can be added under it.
            if (row_M != null && string.IsNullOrEmpty(row_M["name"].ToString()))
            {
                MessageBox.Show("마스터 비어있음", Properties.Resources.Str01055);
                dataGrid2.View.HideEditor();
                return;
            }

            // Two PC settings pick the search window. The first flag opens
            // ProductDalvazoFindWindow; otherwise the second flag chooses the informal search over
            // the full one. Each gets the typed text as search term, the office code and
            // permission to add a new product. Boolean.Parse accepts only "True" or "False" text,
            // ignoring case.
            if (Boolean.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                ProductDalvazoFindWindow.Params pa = new ProductDalvazoFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                pa.Ocode = GVar.LoginUser.OfficeCode;
                pa.IsAllowAddNew = true;

                parentRow = TableBase.ShowFindWindow(new ProductTable.DataFind(), pa, Window.GetWindow(this));
            }
            else if(!Boolean.Parse( GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                ProductFindWindow.Params pa = new ProductFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                pa.Ocode = GVar.LoginUser.OfficeCode;
                pa.IsAllowAddNew = true;

                parentRow = TableBase.ShowFindWindow(new ProductTable.DataFind(), pa, Window.GetWindow(this));
            }
            else
            {
                ProductInformalFindWindow.Params pa = new ProductInformalFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                pa.Ocode = GVar.LoginUser.OfficeCode;
                pa.IsAllowAddNew = true;

                parentRow = TableBase.ShowFindWindow(new ProductTable.DataFind(), pa, Window.GetWindow(this));
            }


            // A null result means no product was chosen, and nothing is written.
            if (parentRow != null)
            {
                // The duplicate check filters on pcode only, so a product already in
                // bundle_discount_d under any master is refused.
                if (!Check_ProductCode(parentRow["code"].ToString()))
                {
                    MessageBox.Show(Properties.Resources.Str05374, Properties.Resources.Str01055);
                    dataGrid2.View.HideEditor();
                    return;
                }

                // Filling the trailing blank row would leave no entry line, so a new blank row is
                // appended first, with its seq following the blank row being filled.
                if (row["pcode"].ToString() == "" || row["pcode"].ToString() == string.Empty)
                {
                    InsertEmptyRowDetail(row["midx"].ToString());
                }

                // The editor gets the product name, so the committed cell shows the name instead
                // of the search text. The row then takes code, code1, name and sale price before
                // InsertDetail writes it.
                dataGrid2.View.ActiveEditor.EditValue = parentRow["name"];
                row["pcode"] = parentRow["code"];
                row["code1"] = parentRow["code1"];
                row["pname"] = parentRow["name"];
                row["price"] = parentRow["saleprice"];
                BundleDisCountUtill.InsertDetail(row);
            }
        }

        /// <summary>
        /// Returns false when any bundle_discount_d row already uses the code, and true when none
        /// do.
        /// </summary>
        private bool Check_ProductCode(string _code)
        {
            string whereStr = "";
            whereStr = string.Format("pcode = {0}", ToSqlLiteral(_code));

            if (GVar.Db.GetRowCount("bundle_discount_d", whereStr, false) > 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Leaves all-digit text unquoted and wraps anything else in single quotes with embedded
        /// quotes doubled. "123" stays 123, "A'1" becomes 'A''1', and null gives a quoted empty
        /// literal.
        /// </summary>
        private static string ToSqlLiteral(string value)
        {
            if (!string.IsNullOrEmpty(value) && value.All(c => c >= '0' && c <= '9'))
            {
                return value;
            }

            return "'" + (value ?? string.Empty).Replace("'", "''") + "'";
        }

        /// <summary>
        /// Row lookup with bounds checks: a null table, or an index below 0 or at or past
        /// Rows.Count, returns null instead of throwing. AddData and Deletedata rely on this to
        /// stop when no row is focused.
        /// </summary>
        private static DataRow GetRowAt(DataTable table, int index)
        {
            if (table == null || index < 0 || index >= table.Rows.Count)
            {
                return null;
            }

            return table.Rows[index];
        }

        private void dataGrid2_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {

        }

        /// <summary>
        /// Acts only on Enter while an editor is open on the pname column of the detail grid.
        /// </summary>
        private void tableView2_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                if (dataGrid2.View.ActiveEditor == null)
                {
                    return;
                }
                string[] lstColnmGrid = { "pname" };
                if (!lstColnmGrid.Contains<string>(dataGrid2.CurrentColumn.FieldName))
                {
                    return;
                }

                string mOldValue = string.Empty;
                string mNewValue = string.Empty;
                if (dataGrid2.GetFocusedValue() != null)
                {
                    mOldValue = dataGrid2.GetFocusedValue().ToString();
                }

                if (dataGrid2.View.ActiveEditor != null
                    && dataGrid2.View.ActiveEditor.EditValue != null)
                {
                    mNewValue = dataGrid2.View.ActiveEditor.EditValue.ToString();
                }

                // When both the stored and the typed value are empty, the editor is set to 1 and
                // then back to empty, so it ends empty after two value changes.
                if ((mOldValue == string.Empty) && (mNewValue == string.Empty))
                {
                    dataGrid2.View.ActiveEditor.EditValue = 1;
                    dataGrid2.View.ActiveEditor.EditValue = string.Empty;
                }
            }
        }

        /// <summary>
        /// Callback from BundleDisCountSaveWindow; both arguments are ignored and the master list
        /// is reloaded.
        /// </summary>
        private void SaveWindowHandler(string empty, SaveMode _saveMode)
        {
            RefreshDisCountList();
        }
    }
}
