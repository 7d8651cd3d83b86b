/*
 * Edits, for one customer, a list of weight ranges (master rows with min_wt and max_wt) and, for
 * the selected range, the products and quantities attached to it (detail rows). Choosing an office
 * scopes the customer finder. Choosing a customer stores the office and customer codes and runs
 * the query, which loads that customer's ranges and appends a blank entry row. Selecting a range
 * records it in m_dtRowMst and loads its details, again with a trailing blank row. Picking
 * products in the pname cell fills m_prodFindedTable, and the detail change handler inserts the
 * master if needed, then one detail row per product; edits to saved rows are written to the
 * database at once.
 */
using System;
using System.Collections.Generic;
using WpfAnimatedGif;
using System.Linq;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjLib;
using MjWpfControls;
using J3Main.Modules;

namespace J3Main
{
public partial class BramezaSaleInvoiceProdWtAddProdManageUC : MdiChildCommon
{
    /// <summary>
    /// Data-access objects for the master and detail tables; every insert, update, validation and
    /// delete on this screen goes through them.
    /// </summary>
    readonly DbObject.BramezaSaleInvoiceProdWtAddProdMstTable m_dbMst;
    readonly DbObject.BramezaSaleInvoiceProdWtAddProdDetTable m_dbDet;
    readonly IConfigManager m_cfgForm;
    /// <summary>
    /// Grid layout configs are keyed on the form config's ID plus "_Mst" or "_Det", so each grid
    /// keeps its own saved layout.
    /// </summary>
    readonly IConfigManager m_cfgGrid_Mst;
    readonly IConfigManager m_cfgGrid_Det;

    /// <summary>
    /// Created once in UpdateCustomerParams and then reused, so fbCustomers keeps the same instance
    /// while its office changes.
    /// </summary>
    CustomersFindWindow.Params m_parm_cust;

    /// <summary>
    /// Codes captured as strings when a customer is found and converted with GMod.ConvertToInt
    /// wherever SQL or find params need them; an empty m_ccode means no customer is chosen.
    /// </summary>
    string  m_ocode;
    string  m_ccode;

    /// <summary>
    /// Rebuilt by each refresh and set to null by the clear methods, so they can be null between a
    /// clear and the next load.
    /// </summary>
    System.Data.DataTable           m_dtTable_Mst;
    System.Data.DataTable           m_dtTable_Det;

    /// <summary>
    /// Master row currently selected in dataGrid_mst; detail inserts, updates and deletes take
    /// their midx from it. The detail clear methods leave it untouched.
    /// </summary>
    System.Data.DataRow             m_dtRowMst;

    /// <summary>
    /// Products returned by the last finder call in pname_Validate; dataview_det_CellValueChanged
    /// walks it to insert one detail row per product.
    /// </summary>
    System.Data.DataTable           m_prodFindedTable;
    /// <summary>
    /// Set when a product is written into an already saved detail row so the change handler still
    /// saves it even if the compared values look equal; the handler resets it.
    /// </summary>
    bool m_bForceCellValueChanged = false;

    public BramezaSaleInvoiceProdWtAddProdManageUC()
    {
        InitializeComponent();

        m_dbMst     = new DbObject.BramezaSaleInvoiceProdWtAddProdMstTable(GVar.Db);
        m_dbDet     = new DbObject.BramezaSaleInvoiceProdWtAddProdDetTable(GVar.Db);

        // The form config is looked up by the runtime type name.
        m_cfgForm           = GMod.GetUserConfig(GetType().Name, 1);
        m_cfgGrid_Mst          = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Mst");
        m_cfgGrid_Det          = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Det");
    }

    private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
    {
        // If the common load step fails, the form closes before any controls or grids are set up.
        if (LoadedCommon(m_cfgForm) == false)
        {
            Close();
            return;
        }

        InitControls();

        InitSpread();
    }

    private void InitControls()
    {
        // The office list is fetched with a different second argument depending on
        // AddonOfficesDirector; in both cases the login user's office is preselected.
        if (GVar.ConfigDB.AddonOfficesDirector)//사무소
            J3Main.Modules.FillComboBoxUtil.Fill(cmbOffice, DbObject.OfficesTable.GetFillComboBoxData(false, 1), J3Main.Modules.FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
        else
            J3Main.Modules.FillComboBoxUtil.Fill(cmbOffice, DbObject.OfficesTable.GetFillComboBoxData(false, 0), J3Main.Modules.FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);


        // The customer finder is scoped to whatever office ended up selected after the fill.
        var selOCode = GMod.ConvertToInt(cmbOffice.SelectedValue);
        UpdateCustomerParams(selOCode);
    }

    private void InitSpread()
    {
        dataGrid_mst.SetMjStyle(m_cfgGrid_Mst, this, MjDataGrid.MjDataGridStyle.NORMAL, MjDataGrid.CustomSummaryType.None);

        // Weight columns use the configured weight decimal count; the detail qty column uses the
        // quantity decimal count.
        dataGrid_mst.SetColumnTypeNumber("min_wt", GVar.ConfigDB.OptWgtDecNum, false, false, true);
        dataGrid_mst.SetColumnTypeNumber("max_wt", GVar.ConfigDB.OptWgtDecNum, false, false, true);

        dataGrid_det.SetMjStyle(m_cfgGrid_Det, this, MjDataGrid.MjDataGridStyle.NORMAL, MjDataGrid.CustomSummaryType.None);
        
        dataGrid_det.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false, false, true);
    }

    /// <summary>
    /// Points the customer finder at one office in sale mode; called at start-up and whenever the
    /// office changes.
    /// </summary>
    private void UpdateCustomerParams(int _ocode)
    {
        if (m_parm_cust == null)
            m_parm_cust = new CustomersFindWindow.Params(string.Empty);

        m_parm_cust.Ocode = _ocode;
        m_parm_cust.BizMode = BizMode.SALE;
        fbCustomers.Parms = m_parm_cust;
   }

    private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
    {
        // Saves the form config and both grid layouts so they are restored on the next open.
        ClosingCommon(m_cfgForm);

        dataGrid_mst.MjSaveLayout();
        dataGrid_det.MjSaveLayout();
    }

    private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
    {
        // The view permission is checked after rendering; without it the form closes.
        if (GVar.Auth.CheckAuth(this.GetType().Name, DbObject.AuthorityType.VIEW_OR_USE, false, true, true) == false)
        {
            this.Close();
            return;
        }
    }

    /// <summary>
    /// Function keys and Escape act only without modifiers and go through PerformClick, so they
    /// follow the same path as clicking the buttons.
    /// </summary>
    private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        switch (e.Key)
        {
            case Key.F5:
                if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                {
                    ControlsUtil.PerformClick(btnQuery);
                    e.Handled = true;
                }
                break;

            case Key.F7:
                if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                {
                    ControlsUtil.PerformClick(btnPrint);
                    e.Handled = true;
                }
                break;
    
            case Key.F8:
                if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                {
                    ControlsUtil.PerformClick(btnExcel);
                    e.Handled = true;
                }
                break;
    
            case Key.Escape:
            {
                if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                {
                    ControlsUtil.PerformClick(btnClose);
                    e.Handled = true;
                }
                break;
            }
        }
    }

    private void btnPrint_Click(object sender, RoutedEventArgs e)
    {
        // Printing only checks the print permission here and shows a notice when it is missing.
        if (GVar.Auth.GetValue("(GV)PrintYn", DbObject.AuthorityType.VIEW_OR_USE, false, true) == false)
        {
            MsgBox.ShowInformation(Properties.Resources.Str11068);
            return;
        }
    }

    private void btnExcel_Click(object sender, RoutedEventArgs e)
    {
    }

    private void btnQuery_Click(object sender, RoutedEventArgs e)
    {
        // Both grids are cleared before the master reload so no stale details stay visible from a
        // previous customer.
        AllClearGrids();

        this.Cursor = Cursors.Wait;
        RefreshSheet_Mst();
        this.Cursor = Cursors.Arrow;
    }

    private void btnClose_Click(object sender, RoutedEventArgs e)
    {
        Close();
    }

    private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // RemovedItems is empty for the first selection, so only a real change of office resets
        // anything.
        if (e.RemovedItems.Count == 0)
            return;

        // A customer picked under the previous office is dropped together with the loaded grids,
        // because the finder is about to be rescoped.
        if (fbCustomers.Code != string.Empty)
        {
            fbCustomers.Text = string.Empty;

            m_dtTable_Mst.Clear();
            m_dtTable_Det.Clear();
        }

        var selOCode = GMod.ConvertToInt(cmbOffice.SelectedValue);
        UpdateCustomerParams(selOCode);
    }

    private void fbCustomers_AfterFind(object sender, bool succ)
    {
        // An emptied customer box clears the code and both grids instead of querying.
        if(fbCustomers.Code == string.Empty)
        {
            m_ccode = string.Empty;
            this.AllClearGrids();
            return;
        }

        m_ocode  = cmbOffice.SelectedValue.ToString();
        m_ccode  = fbCustomers.Code;

        // A found customer triggers the query at once through the query button.
        ControlsUtil.PerformClick(btnQuery);
    }

    private void btnDelMst_Click(object sender, RoutedEventArgs e)
    {
        if(dataGrid_mst.SelectedItems.Count == 0)
        {
            System.Windows.MessageBox.Show("무게범위를 선택해주세요.", Properties.Resources.Str01055);
            return;
        }

        if (System.Windows.MessageBox.Show("선택한 무게범위를 삭제할까요?", Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
            return;

        // The last list row is the blank entry row appended by AddNewRowMst; it is skipped below
        // so an entry row always remains.
        var lastRowHandle = dataGrid_mst.GetRowHandleByListIndex(m_dtTable_Mst.Rows.Count - 1);

        dataGrid_mst.BeginDataUpdate();
        foreach (var rowHandle in dataGrid_mst.GetSelectedRowHandles())
        {
            if (rowHandle == lastRowHandle)
                continue;

            DataRow selRow = (dataGrid_mst.GetRow(rowHandle) as DataRowView).Row;
            // Rows with a null midx were never saved, so they are removed locally only.
            if (selRow["midx"] == DBNull.Value)
            {
                m_dtTable_Mst.Rows.Remove(selRow);
                continue;
            }

            // A saved range leaves the grid only if its database delete succeeds; on failure it
            // stays and the loop continues.
            if (m_dbMst.DeleteRow(selRow["midx"].ToString()) == false)
                continue;

            m_dtTable_Mst.Rows.Remove(selRow);
        }

        dataGrid_mst.EndDataUpdate();
    }

    private void dataGrid_mst_CurrentItemChanged(object sender, DevExpress.Xpf.Grid.CurrentItemChangedEventArgs e)
    {
        // The detail grid is cleared first, so moving to a non-row item leaves it empty.
        DetClearGrid();

        var newRowView = e.NewItem as System.Data.DataRowView;
        if (newRowView == null)
            return;

        var selRow = newRowView.Row;
        if (selRow == null)
            return;

        this.Cursor = System.Windows.Input.Cursors.Wait;

        // The blank entry row has a null midx, so RefreshSheet_Det loads no details for it and
        // shows just a blank detail row.
        m_dtRowMst = selRow;
        RefreshSheet_Det(selRow);

        this.Cursor = System.Windows.Input.Cursors.Arrow;
    }

    private void dataview_mst_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
    {
        // Skips handling when the old and new value are the same object.
        if (e.OldValue == e.Value)
            return;

        var selRowView = e.Row as System.Data.DataRowView;
        if (selRowView == null)
            return;

        var selRow = selRowView.Row;
        // Only saved ranges are written here; edits to the unsaved entry row stay local until a
        // product is added under it, which inserts the master.
        if (selRow["midx"] != System.DBNull.Value)
        {
            // A pending proposed version is committed first so UpdateRow sees the edited value.
            if (selRow.RowState == System.Data.DataRowState.Unchanged && selRow.HasVersion(System.Data.DataRowVersion.Proposed))
                selRow.EndEdit();

            if (m_dbMst.UpdateRow(selRow, false) == false)
            {
                if (m_dbMst.LastInvalidErrMessage != string.Empty)
                    MessageBox.Show(m_dbMst.LastInvalidErrMessage);
                else
                    MessageBox.Show(J3Main.Properties.Resources.Str03985);

                // A failed update shows the validation message, or a generic one, and reverts the
                // row.
                selRow.RejectChanges();
            }
        }

        // Accepting changes on the whole table marks every row Unchanged, so the next edit's
        // RowState reflects only that edit.
        m_dtTable_Mst.AcceptChanges();
    }

    private void btnDelDet_Click(object sender, RoutedEventArgs e)
    {
        // A floating message appears only when at least one row was actually deleted.
        if (DeleteDetail_Det(false) > 0)
            MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this);

        // When only the blank row is left under a saved range, the now-empty master is deleted as
        // well; on success its midx is cleared before the row is removed from the grid.
        if (m_dtRowMst != null && m_dtRowMst["midx"] != System.DBNull.Value && m_dtTable_Det.Rows.Count <= 1)
            if (m_dbMst.DeleteEmptyMaster(Convert.ToInt32(m_dtRowMst["midx"])))
            {
                m_dtRowMst["midx"] = System.DBNull.Value;
                m_dtRowMst.AcceptChanges();

                m_dtTable_Mst.Rows.Remove(m_dtRowMst);
            }

        dataGrid_det.View.Focus();
    }

    private void pname_Validate(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
    {
        // The typed text in the product cell becomes the finder's search term.
        var cellValueEventArgs = (DevExpress.Xpf.Grid.GridRowValidationEventArgs)e;
        var note = (object)cellValueEventArgs.Value == null ? string.Empty : cellValueEventArgs.Value.ToString();

        var selRowView = cellValueEventArgs.Row as System.Data.DataRowView;
        if (selRowView == null)
            return;

        var selRow = selRowView.Row;

        var anyRowHandle = cellValueEventArgs.RowHandle;
        var listIndex = dataGrid_det.GetListIndexByRowHandle(anyRowHandle);

        // A positive KeyField2 marks a detail row saved in the database; such a row may take only
        // one product, so multi-select is turned off for it.
        var isAtLeastSaved = GMod.ConvertToInt(selRow[m_dbDet.KeyField2]) > 0;

        // A PC-level setting chooses between ProductFindWindow and ProductInformalFindWindow; both
        // get the same customer, office, sale mode, barcode and zero-quantity options.
        if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == false)
        {
            var prodFindParam = new ProductFindWindow.Params(note);
            prodFindParam.IsAllowMultiSelect = !isAtLeastSaved;
            prodFindParam.IsAllowProdAddNew = true;
            prodFindParam.Ccode = GMod.ConvertToInt(m_ccode);
            prodFindParam.BizMode = BizMode.SALE;
            prodFindParam.Ocode = GMod.ConvertToInt(m_ocode);
            prodFindParam.IsGetByBarCode = true;
            prodFindParam.IsQtyDefaultZero = true;

            // With product sets enabled and ProductSetType 0, sets allow multiple selection but
            // cannot be chosen for a saved row.
            if (GVar.ConfigDB.AddonProductSet){
                prodFindParam.IsProdSetNoSelect = isAtLeastSaved && GVar.ConfigDB.ProductSetType == 0;
                prodFindParam.IsProdSetMulti = GVar.ConfigDB.ProductSetType == 0;
            }
            if (GVar.ConfigDB.AddonBoxManage2 && GVar.ConfigDB.AddonIsProdSetMulti_BoxManage2)
            {
                prodFindParam.IsProdSetMulti_BoxManage2 = GVar.ConfigDB.ProductSetType_BoxManage2 == 0;
            }

            BaseClasses.IFindBox iFindBox = new DbObject.ProductTable.DataFind();
            m_prodFindedTable = DbObject.TableBase.ShowMuitiFindWindow(iFindBox, prodFindParam, Window.GetWindow(this));
        }
        else
        {
            var prodFindParam = new ProductInformalFindWindow.Params(note);
            prodFindParam.IsAllowMultiSelect = !isAtLeastSaved;
            prodFindParam.IsAllowProdAddNew = true;

            if (GVar.ConfigDB.AddonAllalor)
                prodFindParam.IsAllalorProdSerch = true;

            prodFindParam.Ccode = GMod.ConvertToInt(m_ccode);
            prodFindParam.BizMode = BizMode.SALE;
            prodFindParam.Ocode = GMod.ConvertToInt(m_ocode);
            prodFindParam.IsGetByBarCode = true;
            prodFindParam.IsQtyDefaultZero = true;

            if (GVar.ConfigDB.AddonProductSet) {
                prodFindParam.IsProdSetNoSelect = isAtLeastSaved && GVar.ConfigDB.ProductSetType == 0;
                prodFindParam.IsProdSetMulti = GVar.ConfigDB.ProductSetType == 0;
            }
            if (GVar.ConfigDB.AddonBoxManage2 && GVar.ConfigDB.AddonIsProdSetMulti_BoxManage2)
            {
                prodFindParam.IsProdSetMulti_BoxManage2 = GVar.ConfigDB.ProductSetType_BoxManage2 == 0;
            }

            BaseClasses.IFindBox iFindBox = new DbObject.ProductTable.DataFind();
            m_prodFindedTable = DbObject.TableBase.ShowMuitiFindWindow(iFindBox, prodFindParam, Window.GetWindow(this));
        }

        if (m_prodFindedTable != null && m_prodFindedTable.Rows.Count > 0)
        {
            // For a saved row the force flag makes the change handler save the new product even if
            // the compared values look equal.
            if (isAtLeastSaved)
                m_bForceCellValueChanged = true;

            // The first found product goes into the edited row through the active editor; further
            // products are handled by the change handler's insert loop.
            if (!InputProduct(listIndex, m_prodFindedTable.Rows[0], true))
            {
                m_bForceCellValueChanged = false;

                dataGrid_det.View.HideEditor();
                if (dataGrid_det.IsEnterKeyPressed)
                    dataGrid_det.StayCurrentCell(e);
            }
        }
        else
        {
            // With nothing chosen the editor is closed, and after an Enter key the focus stays on
            // the same cell.
            dataGrid_det.View.HideEditor();
            if (dataGrid_det.IsEnterKeyPressed)
                dataGrid_det.StayCurrentCell(e);
        }

        return;
    }

    private void dataview_det_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
    {
        // Changes the grid marks as not coming from the user are ignored.
        if (dataGrid_det.isCellValueChangedNotEvent)
            return;

        var selRow = (e.Row as System.Data.DataRowView).Row;
        var fieldName = e.Column.FieldName;
        object value = e.Value;

        // A cleared cell is replaced by the database's not-null default for the column's type and
        // written back to the row before it is compared.
        if (value == System.DBNull.Value)
        {
            value = GVar.Db.GetDbNotNullValue(m_dtTable_Det.Columns[fieldName].DataType);
            selRow[fieldName] = value;
        }

        if (e.OldValue == value || e.OldValue.Equals(value))
        {
            if (m_bForceCellValueChanged == false)
                return;
        }
        m_bForceCellValueChanged = false;

        var listIndex = dataGrid_det.GetListIndexByRowHandle(e.RowHandle);

        // New rows are saved only when a product is chosen; edits to other columns of an unsaved
        // row wait for that.
        if (selRow.RowState == System.Data.DataRowState.Added)
        {
            if (fieldName != "pname")
                return;

            if (m_dtRowMst["midx"] == System.DBNull.Value)
            { // Master 없는 경우는 새로운 Master 생성해야함
                m_dtRowMst["ccode"] = GMod.ConvertToInt(m_ccode);

                if (m_dbMst.InsertRow(m_dtRowMst, false) == false)
                { //저장 실패한 경우 빈줄만 넣어줌.(거래처 선택돼야 해당 거래처의 제품만 검색 가능하기 때문에)
                    selRow.Delete();

                    AddNewRowDet(m_dtRowMst);
                    return;
                }

                // The inserted master now has a midx, so a fresh blank master row is appended to
                // keep an entry row in the range grid.
                AddNewRowMst();
            }

            // A progress dialog is shown only when more than one product was picked.
            MjWpfForms.ProgressDialog prgsDlg = null;
            if (m_prodFindedTable != null && m_prodFindedTable.Rows.Count > 1)
            {
                prgsDlg = new MjWpfForms.ProgressDialog();
                prgsDlg.Show(Owner, Properties.Resources.Str04074, m_prodFindedTable.Rows.Count);
            }

            var insertCount = 0;
            var findIndex = 0;

            DataRow inputRow = selRow;
            // Example with 3 products picked on the last row, list index 4 of 5 rows: row 4 is
            // inserted and a blank row 5 appended; row 5 gets product 1 and is inserted, blank row
            // 6 appended; row 6 gets product 2 and is inserted, blank row 7 appended; then
            // findIndex reaches 3 and the loop ends with 3 inserts.
            while(true) //fieldName == "pname"
            {
                if (m_dbDet.IsValidInput(SaveMode.ADDNEW, inputRow) == false)
                {
                    if (m_dbDet.LastInvalidErrMessage != string.Empty)
                        MessageBox.Show(m_dbDet.LastInvalidErrMessage);
                    else
                        MessageBox.Show(J3Main.Properties.Resources.Str03985);

                    // A row that fails validation gets its old value back and stops the loop, so
                    // later products are not inserted.
                    inputRow[e.Column.FieldName] = e.OldValue;
                    break;
                }

                if (m_dbDet.InsertRow(inputRow, m_dtRowMst, true, false) == false) // 1줄씩만 추가하기 때문에 _forceAfterAddEvent == true
                        break;

                insertCount++;

                // On the last row a blank row is appended; on a row inside the list a new row is
                // inserted right after it, only while products remain.
                if (listIndex == m_dtTable_Det.Rows.Count - 1)
                    AddNewRowDet(m_dtRowMst);
                else if(findIndex < m_prodFindedTable.Rows.Count - 1)
                    AddNewRowDet(m_dtRowMst, listIndex + 1);

                findIndex++;
                if (m_prodFindedTable == null || findIndex >= m_prodFindedTable.Rows.Count)
                    break;

                listIndex++;
                inputRow = m_dtTable_Det.Rows[listIndex];

                if (InputProduct(listIndex, m_prodFindedTable.Rows[findIndex], false) == false)
                    break;

                if (prgsDlg != null)
                    prgsDlg.Increase();
            }

            if (prgsDlg != null)
                prgsDlg.Close();
        }
        else
        {
            // Saved rows are updated directly, after committing any pending proposed version; a
            // failure shows the message and reverts the row.
            if (selRow.RowState == System.Data.DataRowState.Unchanged && selRow.HasVersion(System.Data.DataRowVersion.Proposed))
                selRow.EndEdit();

            if (m_dbDet.UpdateRow(selRow, m_dtRowMst, false, DataInputPath.NONE) == false)
            {
                if (m_dbDet.LastInvalidErrMessage != string.Empty)
                    MessageBox.Show(m_dbDet.LastInvalidErrMessage);
                else
                    MessageBox.Show(J3Main.Properties.Resources.Str03985);

                selRow.RejectChanges();
            }
        }
    }

    private void dataview_det_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        // Acts only on Enter while an editor is open in the pname column.
        if (e.Key != Key.Enter)
            return;

        if (dataGrid_det.View.ActiveEditor == null)
            return;

        if(!new string[]{"pname"}.Contains(dataGrid_det.CurrentColumn.FieldName))
            return;

        var oldValue = string.Empty;
        var editValue = string.Empty;
        
        if (dataGrid_det.GetFocusedValue() != null)
            oldValue = dataGrid_det.GetFocusedValue().ToString();//수정하지 않은 원래값

        if (dataGrid_det.View.ActiveEditor != null && dataGrid_det.View.ActiveEditor.EditValue != null)
            editValue = dataGrid_det.View.ActiveEditor.EditValue.ToString();//수정중인 값

        // Only when both the stored and the typed value are empty is a change forced by setting
        // and clearing the editor value; otherwise the typed text already counts as a change.
        if (oldValue == string.Empty && editValue == string.Empty)
        {//제품칸에서 엔터키누를 시 창 띄우기 전 change이벤트를 한번 호출하여 바코드 창 못찾는 오류 방지
            dataGrid_det.View.ActiveEditor.EditValue = 1;
            dataGrid_det.View.ActiveEditor.EditValue = string.Empty;
        }
    }

    private void dataview_det_GotFocus(object sender, RoutedEventArgs e)
    {
        // When the detail table holds only its blank row, focusing the grid opens the editor right
        // away so a product can be typed.
        if (m_dtTable_Det != null && m_dtTable_Det.Rows.Count == 1)
            if (dataview_det.ActiveEditor == null)
                dataview_det.ShowEditor(true);
    }

    private void dataview_mst_GotFocus(object sender, RoutedEventArgs e)
    {
        // The range grid opens an editor on focus whenever it has at least one row.
        if (m_dtTable_Mst != null && m_dtTable_Mst.Rows.Count >= 1)
            if (dataview_mst.ActiveEditor == null)
                dataview_mst.ShowEditor();
    }

    private void dataview_mst_ShownEditor(object sender, DevExpress.Xpf.Grid.EditorEventArgs e)
    {
        // SelectAll is queued on the Dispatcher so it runs after the current event finishes and
        // the editor is shown.
        Dispatcher.BeginInvoke(new System.Action(() => {
            e.Editor.SelectAll();
        }));
    }

    #region << Methods (user-defined) >>

    void RefreshSheet_Mst()
    {
        // The old table is dropped first, so a missing customer still leaves an empty grid.
        MstClearGrid();

        if (string.IsNullOrEmpty(m_ccode))
        {
            System.Windows.MessageBox.Show("거래처를 먼저 선택해주세요.", Properties.Resources.Str01055);
            return;
        }

        // The @RNUM user variable, reset to 0 by the joined subquery, numbers the customer's
        // ranges in midx order as rowkey; e.g. ranges with midx 5, 9 and 12 get rowkeys 1, 2 and
        // 3.
        var sqlCmd = string.Empty;
        sqlCmd += "SELECT ";
        sqlCmd += "@RNUM:= @RNUM + 1 AS rowkey";
        sqlCmd += ", a.*";
        sqlCmd += "FROM (";
        sqlCmd += " SELECT m.*";
        sqlCmd += " FROM brameza_sale_invoice_prod_wt_add_prod_m AS m";
        sqlCmd += " WHERE m.ccode = " + GMod.ConvertToInt(m_ccode);
        sqlCmd += " ORDER BY m.midx) AS a";
        sqlCmd += ", (SELECT @RNUM:= 0) AS b";

        m_dtTable_Mst = GVar.Db.GetDataTable(sqlCmd);
        // rowkey is the primary key because the unsaved entry row has no midx yet.
        GVar.Db.CreateTablePrimaryKey(m_dtTable_Mst, "rowkey");

        dataGrid_mst.ItemsSource = m_dtTable_Mst;

        // The blank entry row is appended and focused so the user can start a new range at once.
        AddNewRowMst();
        dataGrid_mst.View.MoveLastRow();
        dataGrid_mst.View.FocusedRowHandle = m_dtTable_Mst.Rows.Count - 1;
    }

    void RefreshSheet_Det(DataRow _mstRow)
    {
        DetClearGrid();

        // With no saved master, midx stays -1, which matches no rows, so only the blank detail row
        // is shown.
        int midx = -1;
        if (_mstRow != null && _mstRow["midx"] != System.DBNull.Value)
            midx = Convert.ToInt32(_mstRow["midx"]);

        var sqlCmd = string.Empty;
        sqlCmd += "SELECT d.*";
        sqlCmd += ", p.code1 AS pcode1, p.name AS pname";
        sqlCmd += " FROM brameza_sale_invoice_prod_wt_add_prod_d AS d";
        sqlCmd += " INNER JOIN brameza_sale_invoice_prod_wt_add_prod_m AS m ON m.midx = d.midx";
        // The inner join with product_m supplies the pcode1 and pname display columns; details
        // whose product is missing there are not loaded.
        sqlCmd += " INNER JOIN product_m AS p ON d.pcode = p.code";
        sqlCmd += string.Format(" WHERE m.midx = {0}", midx);
        sqlCmd += " ORDER BY d.midx, d.seq";

        m_dtTable_Det = GVar.Db.GetDataTable(sqlCmd);
        // KeyField2 is the detail key, which DataRowDelete uses to find rows by their seq.
        GVar.Db.CreateTablePrimaryKey(m_dtTable_Det, m_dbDet.KeyField2);

        dataGrid_det.ItemsSource = m_dtTable_Det;
        AddNewRowDet(_mstRow);
    }

    void AllClearGrids()
    {
        MstClearGrid();
        DetClearGrid();
    }

    void MstClearGrid()
    {
        // The table bound to the grid is emptied before the reference is dropped, so the grid
        // shows no rows.
        if (m_dtTable_Mst != null)
            m_dtTable_Mst.Clear();

        m_dtTable_Mst = null;
    }

    void DetClearGrid()
    {
        if (m_dtTable_Det != null)
            m_dtTable_Det.Clear();

        m_dtTable_Det = null;
    }

    DataRow AddNewRowMst()
    {
        // Builds the trailing entry row: with rowkeys 1 to 3 present, the new row gets 4, a null
        // midx marking it unsaved, and a default range of 0 to 100.
        DataRow newRow = m_dbMst.GetNewRow(m_dtTable_Mst);

        // Max throws on an empty table. rowkey, the user-variable count, arrives as DOUBLE on
        // MariaDB (the first commit read a BIGINT), so it is read through Convert.
        long maxRowKeyVal = m_dtTable_Mst.AsEnumerable().Max(row => Convert.ToInt64(row["rowkey"]));
        newRow["rowkey"] = maxRowKeyVal + 1;
        newRow["midx"] = System.DBNull.Value;

        newRow["min_wt"] = 0;
        newRow["max_wt"] = 100;

        return newRow;
    }

    /// <summary>
    /// _insertPos defaults to -1; the new row takes the master's midx when the master is saved and
    /// null otherwise.
    /// </summary>
    DataRow AddNewRowDet(DataRow _mstRow, int _insertPos = -1)
    {
        DataRow newRow = m_dbDet.GetNewRow(m_dtTable_Det, _insertPos);

        if(_mstRow != null && _mstRow["midx"] != System.DBNull.Value)
            newRow["midx"] = _mstRow["midx"];
        else
            newRow["midx"] = System.DBNull.Value;

        return newRow;
    }

    /// <summary>
    /// Copies the found product's code, code1 and name into a detail row; a saved row keeps its own
    /// qty, a new row takes the finder's qty, and any qty of 0 or less becomes 1.
    /// </summary>
    bool InputProduct(int _listIndex, DataRow _prodFindedRow, bool _isActiveEditor)
    {
        var detRow = m_dtTable_Det.Rows[_listIndex];
        var isAtLeastSaved = GMod.ConvertToInt(detRow[m_dbDet.KeyField2]) > 0;

        var pcode = (int)_prodFindedRow["code"];
        double qty;
        if (isAtLeastSaved)
            qty = GMod.ConvertToDouble(detRow["qty"]);
        else
            qty = GMod.ConvertToDouble(_prodFindedRow["qty"]);
        if (qty <= 0)
            qty = 1;

        detRow["pcode"] = pcode;
        detRow["pcode1"] = _prodFindedRow["code1"];

        // While the editor is open the name is set through it, so the grid commits it as the
        // user's edit; rows filled by the insert loop get it written straight into the DataRow.
        if (_isActiveEditor)
            dataGrid_det.View.ActiveEditor.EditValue = _prodFindedRow["name"];
        else
            detRow["pname"] = _prodFindedRow["name"];

        detRow["qty"] = qty;

        return true;
    }
    #endregion

    #region << Methods >>

    /// <summary>
    /// Deletes the selected saved details of the current range and returns how many succeeded; it
    /// returns 0 when the range is unsaved, only the blank row exists, the selection is cancelled
    /// or the user declines.
    /// </summary>
    int DeleteDetail_Det(bool _isAllDelete)
    {
        if (m_dtRowMst == null || m_dtRowMst["midx"] == System.DBNull.Value)
            return 0;

        if (m_dtTable_Det.Rows.Count <= 1)
            return 0;

        if (_isAllDelete)
        {
            // Deleting all is refused while a filter hides rows, i.e. when the table row count
            // differs from the visible count.
            if (m_dtTable_Det.Rows.Count != dataGrid_det.VisibleRowCount)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04363);
                return 0;
            }
        }

        bool selChanged;
        if (DbObject.TableBase.SelectRowsToDelete(dataGrid_det, m_dtTable_Det, out selChanged, _isAllDelete, m_dbDet.KeyField2) == false)
            return 0;

        string title, message;

        if (_isAllDelete == false)
        {
            title = Properties.Resources.Str02600;
            message = string.Format(Properties.Resources.Str04025, Properties.Resources.MSG_DEL_YN, dataGrid_det.SelectedItems.Count);
        }
        else
        {
            title = Properties.Resources.Str00003;
            message = string.Format("{0}", Properties.Resources.MSG_DEL_ALL_YN);
        }

        if (MsgBox.ShowYesNo(message, title, false) == MessageBoxResult.No)
        {
            // If the selection was changed by SelectRowsToDelete, it is undone when the user
            // declines.
            if (selChanged)
                dataGrid_det.UnselectAll();

            return 0;
        }

        // Selected unsaved rows are discarded first, so the remaining selection holds only saved
        // rows with their seq values.
        m_dbDet.DeleteSelectedEmptyRows(m_dtTable_Det, dataGrid_det);

        var selRowCnt = dataGrid_det.SelectedItems.Count;

        int[] idxes = new int[selRowCnt];
        int[] seqs = new int[selRowCnt];
        string[] seqStrs = new string[selRowCnt];

        int i = 0;
        foreach (DataRowView selRowView in dataGrid_det.SelectedItems)
        {
            idxes[i] = (int)selRowView[m_dbDet.KeyField];
            seqs[i] = (int)selRowView[m_dbDet.KeyField2];
            seqStrs[i++] = selRowView[m_dbDet.KeyField2].ToString();
        }

        MjWpfForms.ProgressDialog prgsDlg = null;
        if (seqStrs.Length > 1)
        {
            prgsDlg = new MjWpfForms.ProgressDialog();
            prgsDlg.Show(Owner, Properties.Resources.Str04026, seqStrs.Length);
        }

        var successedCount = 0;

        bool delFailed = false;

        // Each row is validated, then deleted in the database, then removed locally by its seq;
        // the first failure stops the loop and the count so far is returned.
        for (i = 0; i < seqStrs.Length; i++)
        {
            if (m_dbDet.IsValidDelete(m_dtRowMst["midx"].ToString(), seqStrs[i]) == false)
            {
                if (m_dbDet.LastInvalidErrMessage != string.Empty)
                    MessageBox.Show(m_dbDet.LastInvalidErrMessage);
                else
                    MessageBox.Show(J3Main.Properties.Resources.Str03985);

                delFailed = true;
                break;
            }
            if (m_dbDet.DeleteRow(m_dtRowMst["midx"].ToString(), seqStrs[i], true) == false)
            {
                delFailed = true;
                break;
            }

            successedCount++;
            GVar.Db.DataRowDelete(m_dtTable_Det, seqStrs[i]);

            if (prgsDlg != null)
                prgsDlg.Increase();
        }

        if (prgsDlg != null)
            prgsDlg.Close();

        if (delFailed)
            return successedCount;

        // With exactly two rows left and a first row whose key is negative, that unsaved row is
        // removed, leaving a single row so btnDelDet can delete the empty range.
        if (m_dtTable_Det.Rows.Count == 2)
        {
            int oldAnyDetSeq = (int)m_dtTable_Det.Rows[0][m_dbDet.KeyField2];
            if(oldAnyDetSeq < 0)
                GVar.Db.DataRowDelete(m_dtTable_Det, oldAnyDetSeq);
        }

        return successedCount;
    }

    #endregion << Methods >>
}
}
