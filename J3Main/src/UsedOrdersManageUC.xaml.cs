/*
 * Maintains named product lists per customer. Choosing a customer and querying loads that
 * customer's lists from used_orders into the upper grid. Focusing a list loads its products from
 * used_orders_product, joined to product_m, into the lower grid. Edits are written to the database
 * as soon as they happen: a list name when its cell changes, a product when it is picked through a
 * find window, and a quantity when it changes. Each grid keeps a blank row at the bottom for new
 * entries. m_lastFocusedOrdersCode and m_bSkipMasterFocusChanged link the two grids, and both
 * delete handlers and the refresh methods depend on them.
 */
using MjLib;
using MjWpfControls;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;
using System;
using System.Data;
using System.Windows;
using System.Windows.Input;

namespace J3Main
{
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class UsedOrdersManageUC : MdiChildCommon
    {
        #region 멤버변수

        /// <summary>
        /// Table objects used to create blank rows and to insert, update and delete rows; loading
        /// goes directly through GVar.Db.GetDataTable with hand-built SELECT statements.
        /// </summary>
        UsedOrdersTable m_MasterDbObject;
        UsedOrdersProductTable m_DetailDbObject;
        DataTable m_dtMaster;               // 상단 데이터테이블
        DataTable m_dtDetail;               // 하단 데이터테이블

        IConfigManager m_cfgForm = null;         // 폼(Window) Config 인스턴스
        IConfigManager m_cfgGrid_Master = null;  // DataGrid Config 인스턴스
        IConfigManager m_cfgGrid_Detail = null;  // DataGrid Config 인스턴스

        /// <summary>
        /// Code of the list whose products are shown. RefreshSheet_Detail sets it on every call,
        /// including with 0. A value of 0 or less means no list, which empties the lower grid and
        /// blocks product entry in col_detail_pname_Validate.
        /// </summary>
        int m_lastFocusedOrdersCode;
        /// <summary>
        /// Set just after a new list is inserted so the focus moves caused by appending a blank row
        /// do not reload the products. The deferred action in FocusDetailNewRow clears it again.
        /// </summary>
        bool m_bSkipMasterFocusChanged;

        #endregion // End of 멤버변수

        #region 생성자

        public UsedOrdersManageUC()
        {
            InitializeComponent();

            m_MasterDbObject = new UsedOrdersTable(GVar.Db);
            m_DetailDbObject = new UsedOrdersProductTable(GVar.Db);

            // The form config ID also forms each grid config ID, with a "_Master" or "_Detail"
            // suffix, so each grid stores its own layout.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid_Master = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Master");
            m_cfgGrid_Detail = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Detail");
        }

        #endregion // End of 생성자

        #region 폼 이벤트

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Closes the window if the common load step fails, before either grid is styled.
            if (!InitControls())
            {
                Close();
            }
        }

        bool InitControls()
        {
            if (!LoadedCommon(m_cfgForm))
            {
                return false;
            }

            InitSpread();

            return true;
        }

        void InitSpread()
        {
            // DataGrid 초기화
            dataGridMaster.SetMjStyle(m_cfgGrid_Master, this);
            dataGridDetail.SetMjStyle(m_cfgGrid_Detail, this);
        }

        /// <summary>
        /// 윈도우가 다 표시된 후
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // 사용 권한
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE))
            {
                // Closes the window when the current user lacks view/use authority for this form
                // type name.
                Close();
                return;
            }
        }

        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Saves the form settings and both grid layouts on close, so the next open restores
            // them.
            ClosingCommon(m_cfgForm);
            dataGridMaster.MjSaveLayout();
            dataGridDetail.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F5, F7 and F8 without modifiers go through the button clicks, so keyboard and mouse
            // follow the same path.
            switch (e.Key)
            {
                case Key.F5:     // 조회
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        btnQuery.PerformClick();
                        e.Handled = true;
                    }
                    break;
                case Key.F7:     // 프린트
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        btnPrint.PerformClick();
                        e.Handled = true;
                    }
                    break;
                case Key.F8:     // 엑셀
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        btnExcel.PerformClick();
                        e.Handled = true;
                    }
                    break;
                case Key.Escape:
                    // When a cell editor is open in either grid, Escape returns without being
                    // marked handled, so the grid can cancel the edit instead of the window
                    // closing.
                    if (dataGridMaster.View.ActiveEditor != null)
                    {
                        return;
                    }

                    if (dataGridDetail.View.ActiveEditor != null)
                    {
                        return;
                    }

                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        btnClose.PerformClick();
                        e.Handled = true;
                    }
                    break;
            }
        }

        #endregion // End of 폼 이벤트

        #region 컨트롤 이벤트

        /// <summary>
        /// 닫기 버튼 클릭
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// 업체 조회 후
        /// </summary>
        private void fbCustomers_AfterFind(object sender, bool succ)
        {
            btnQuery.PerformClick();
        }

        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            // Copying needs a chosen customer; its code is converted to int for the copy dialog.
            if (fbCustomers.Code == null || fbCustomers.Code == string.Empty)
            {
                MessageBox.Show(J3Main.Properties.Resources.Str05373, J3Main.Properties.Resources.Str01055);
                return;
            }

            new UsedOrdersCopyWindow(GMod.ConvertToInt(fbCustomers.Code), fbCustomers.Text) { Owner = this.Owner }.ShowDialog();
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // With no customer, both tables are cleared in place rather than replaced, so the
            // grids stay bound but show nothing.
            if (fbCustomers.Code == null || fbCustomers.Code == "")
            {
                // 기존 데이터 초기화
                if (m_dtMaster != null)
                {
                    m_dtMaster.Clear();
                }

                if (m_dtDetail != null)
                {
                    m_dtDetail.Clear();
                }

                MessageBox.Show(J3Main.Properties.Resources.Str05373, J3Main.Properties.Resources.Str01055);
                fbCustomers.Focus();
                return;
            }

            RefreshSheet_Master();
        }

        #endregion // End of 컨트롤 이벤트

        #region Master

        void RefreshSheet_Master()
        {
            // The old table is disposed and a fresh one is bound on every refresh. Any reference
            // kept to the previous table or its rows becomes stale.
            if (m_dtMaster != null)
            {
                m_dtMaster.Dispose();
            }
            m_dtMaster = null;

            string sQuery = string.Empty;
            sQuery += "SELECT code, name, ccode, ocode";
            sQuery += " FROM used_orders";
            sQuery += " WHERE ccode = " + GMod.ConvertToInt(fbCustomers.Code);
            sQuery += " ORDER BY code";

            m_dtMaster = GVar.Db.GetDataTable(sQuery);
            dataGridMaster.ItemsSource = m_dtMaster;

            // Appends the blank entry row at the end; a new list is created by typing a name into
            // it.
            AddMasterNewRow(m_dtMaster);

            dataGridMaster.CurrentColumn = dataGridMaster.Columns["col_master_name"];
            // Forces layout after rebinding and before the focused row is read to choose which
            // list's products to load.
            dataGridMaster.UpdateLayout();

            DataRowView drvMaster = dataGridMaster.GetFocusedRow() as DataRowView;
            // With no focused row, 0 is passed, which empties the lower grid.
            int orders_code = drvMaster != null ? GMod.ConvertToInt(drvMaster.Row["code"]) : 0;
            RefreshSheet_Detail(orders_code);
        }

        private void dataViewMaster_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            // Negative row handles and changes flagged as programmatic are ignored. Only edits to
            // the name column are saved.
            if (e.RowHandle < 0 || dataGridMaster.isCellValueChangedNotEvent) return;

            DataRowView drv = e.Row as DataRowView;
            if (drv == null) return;
            DataRow row = drv.Row;

            if (e.Column.FieldName != "name") return;

            // Read before MasterChanged, because a successful save calls AcceptChanges and the row
            // then reports Unchanged.
            bool bAdded = (row.RowState == DataRowState.Added);

            if (!MasterChanged(row, e.Value))
            {
                return;
            }

            // After a new list is inserted, focus jumps to the blank product row so products can
            // be added. After a rename, focus moves down one row.
            if (bAdded)
            {
                FocusDetailNewRow();
            }
            else
            {
                dataViewMaster.MoveNextRow();
                dataGridMaster.CurrentColumn = e.Column;
                dataGridMaster.SelectedItem = dataGridMaster.GetRow(e.RowHandle + 1);
            }
        }

        /// <summary>
        /// 즐겨찾기 목록 > 저장 > 갱신 > 상품목록의 마지막 행에 포커스
        /// </summary>
        private void FocusDetailNewRow()
        {
            if (m_dtDetail == null || m_dtDetail.Rows.Count == 0)
            {
                return;
            }

            // Deferred at Background priority so it runs after the current edit and the detail
            // rebinding have finished.
            Dispatcher.BeginInvoke(
                new Action(() =>
                {
                    dataGridDetail.UpdateLayout();

                    // The last row is the blank entry row that RefreshSheet_Detail appended, so
                    // the editor opens on the product name of a new product.
                    dataViewDetail.MoveLastRow();
                    dataGridDetail.CurrentColumn = dataGridDetail.Columns["col_detail_pname"];
                    dataGridDetail.SelectItem(dataGridDetail.View.FocusedRowHandle);
                    dataGridDetail.View.Focus();
                    dataGridDetail.View.ShowEditor();

                    // Re-enables master focus handling once the detail focus is set, ending the
                    // suppression started in MasterChanged.
                    m_bSkipMasterFocusChanged = false;
                }),
                System.Windows.Threading.DispatcherPriority.Background
            );
        }

        private void dataViewMaster_FocusedRowChanged(object sender, DevExpress.Xpf.Grid.FocusedRowChangedEventArgs e)
        {
            if (m_bSkipMasterFocusChanged)
            {
                return;
            }

            if (e.NewRow == null) return;

            DataRowView drv = e.NewRow as DataRowView;
            if (drv == null) return;

            // Each focus change reloads the products for the new row's code.
            int orders_code = GMod.ConvertToInt(drv.Row["code"]);
            RefreshSheet_Detail(orders_code);
        }

        bool MasterChanged(DataRow _row, object _realValue)
        {
            // A DBNull name is replaced with the non-null default for the column's type before the
            // row is saved.
            if (_realValue == DBNull.Value)
            {
                _row["name"] = GVar.Db.GetDbNotNullValue(m_dtMaster.Columns["name"].DataType);
            }

            if (_row.RowState == DataRowState.Added)
            {
                // New lists are stamped with the current customer before insertion.
                _row["ccode"] = GMod.ConvertToInt(fbCustomers.Code);

                // If the insert fails, the row is removed and a fresh blank row is appended, so
                // the grid still has an entry row.
                if (!m_MasterDbObject.InsertRow(_row, false))
                {
                    _row.Delete();
                    AddMasterNewRow(m_dtMaster);
                    return false;
                }

                // Must be set before AddMasterNewRow, whose focus change would otherwise reload
                // the products for the blank row.
                m_bSkipMasterFocusChanged = true;
                AddMasterNewRow(m_dtMaster);

                // The new list's products are loaded right away (normally none), which also
                // records its code as m_lastFocusedOrdersCode.
                int iOrdersCode = GMod.ConvertToInt(_row["code"]);
                RefreshSheet_Detail(iOrdersCode);
            }
            else
            {
                // Unchanged 상태인데 Proposed 버전이 있으면 (단건에는 발생)
                if (_row.RowState == DataRowState.Unchanged && _row.HasVersion(DataRowVersion.Proposed))
                {
                    // Commits a pending proposed version so UpdateRow sees the edited value.
                    _row.EndEdit();
                }

                if (!m_MasterDbObject.UpdateRow(_row, false))
                {
                    _row.RejectChanges();
                    return false;
                }
            }

            // Marks the row Unchanged so the next edit is detected as a change.
            _row.AcceptChanges();
            return true;
        }

        DataRow AddMasterNewRow(DataTable _table)
        {
            return m_MasterDbObject.GetNewRow(_table);
        }

        private void btnMasterDel_Click(object sender, RoutedEventArgs e)
        {
            // Only selected rows that have a code are deleted; the blank entry row is skipped.
            // Deletion stops at the first failure, and rows already deleted stay deleted.
            int iSelectCount = dataGridMaster.SelectedItems.Count;

            if (iSelectCount == 0)
            {
                MessageBox.Show(J3Main.Properties.Resources.MSG_DEL_SELECT);
                return;
            }

            if (MessageBox.Show(J3Main.Properties.Resources.MSG_DEL_YN, Title, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
            {
                return;
            }

            bool bSucc = true;

            for (int i = 0; i < iSelectCount; i++)
            {
                DataRow row = (dataGridMaster.SelectedItems[i] as DataRowView).Row;

                if (row["code"] != System.DBNull.Value)
                {
                    string sCode = row["code"].ToString();

                    if (!m_MasterDbObject.DeleteRow(sCode, false))
                    {
                        bSucc = false;
                        break;
                    }
                }        
            }

            MessageBox.Show(bSucc ? J3Main.Properties.Resources.MSG_DEL_SUCC : J3Main.Properties.Resources.MSG_DEL_FAIL);
            // Reloading the lists also reloads the products for whichever row is focused
            // afterwards.
            RefreshSheet_Master();
        }

        #endregion // End of Master

        #region Detail

        void RefreshSheet_Detail(int _ordersCode)
        {
            // Recorded before the early return, so a call with 0 also clears the last focused
            // code.
            m_lastFocusedOrdersCode = _ordersCode;

            if (m_dtDetail != null)
            {
                m_dtDetail.Dispose();
            }
            m_dtDetail = null;

            if (m_lastFocusedOrdersCode <= 0)
            {
                // No list means no table; m_dtDetail stays null until a list with a positive code
                // is loaded.
                dataGridDetail.ItemsSource = null;
                return;
            }

            string sQuery = string.Empty;
            sQuery += "SELECT d.code, d.orders_code, d.pcode, p.code1 AS pcode1, p.name AS pname, p.norm AS pnorm, d.qty";
            sQuery += " FROM used_orders_product AS d";
            sQuery += " INNER JOIN product_m AS p ON p.code = d.pcode";
            sQuery += string.Format(" WHERE d.orders_code = {0}", m_lastFocusedOrdersCode);
            sQuery += " ORDER BY d.code";

            m_dtDetail = GVar.Db.GetDataTable(sQuery);
            dataGridDetail.ItemsSource = m_dtDetail;

            // Appends the blank entry row after the loaded products.
            AddDetailNewRow(m_dtDetail);
            dataGridDetail.UpdateLayout();
        }

        DataRow AddDetailNewRow(DataTable _table)
        {
            DataRow row = m_DetailDbObject.GetNewRow(_table);

            // The blank row is bound to the current list. A null pcode marks it as not yet saved;
            // the validate handler and qty handler both test this.
            row["orders_code"] = m_lastFocusedOrdersCode;
            row["pcode"] = System.DBNull.Value;
            row["pname"] = String.Empty;
            row["pnorm"] = String.Empty;
            row["qty"] = System.DBNull.Value;

            return row;
        }

        bool Check_ProductCode(string _pcode, DataRow _excludeRow)
        {
            // Returns false when any other row already holds the product code. For example, if
            // another row has pcode "17", picking product 17 again is rejected, while re-picking
            // it in the same row is allowed.
            foreach (DataRow row in m_dtDetail.Rows)
            {
                if (row == _excludeRow) continue;

                if (row["pcode"] != DBNull.Value && row["pcode"].ToString() == _pcode)
                {
                    return false;
                }
            }

            return true;
        }

        DataRow FindProduct(string _findText)
        {
            IFindBox findBox = new ProductTable.DataFind();

            // Picks one of three find windows using two PC config flags that default to "False".
            // The first flag wins over the second, and the standard window is used when neither is
            // set. Each window is given the typed text and the login user's office code.
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                ProductDalvazoFindWindow.Params prms = new ProductDalvazoFindWindow.Params(_findText);
                prms.Ocode = GVar.LoginUser.OfficeCode;
                return TableBase.ShowFindWindow(findBox, prms, Window.GetWindow(this));
            }
            else
            {
                if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
                {
                    ProductInformalFindWindow.Params prms = new ProductInformalFindWindow.Params(_findText);
                    prms.Ocode = GVar.LoginUser.OfficeCode;
                    return TableBase.ShowFindWindow(findBox, prms, Window.GetWindow(this));
                }
                else
                {
                    ProductFindWindow.Params prms = new ProductFindWindow.Params(_findText);
                    prms.Ocode = GVar.LoginUser.OfficeCode;
                    return TableBase.ShowFindWindow(findBox, prms, Window.GetWindow(this));
                }
            }
        }

        private void col_detail_pname_Validate(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
        {
            // 즐겨찾기 목록 비선택 오류 방지
            if (m_lastFocusedOrdersCode <= 0)
            {
                MjLib.MsgBox.ShowInformation("즐겨찾기 목록을 먼저 선택해주세요.", "");
                dataGridDetail.View.HideEditor();
                return;
            }

            // Maps the focused grid handle to a list index to reach the underlying DataRow in
            // m_dtDetail.
            var row = m_dtDetail.Rows[dataGridDetail.GetListIndexByRowHandle(dataGridDetail.View.FocusedRowHandle)];
            DataRow rowProduct = FindProduct(e.Value == null ? string.Empty : e.Value.ToString());

            // A null result means no product was chosen. The editor is closed, and if Enter was
            // pressed the focus stays on the cell.
            if (rowProduct == null)
            {
                dataGridDetail.View.HideEditor();
                if (dataGridDetail.IsEnterKeyPressed)
                {
                    dataGridDetail.StayCurrentCell(e);
                }
                return;
            }

            if (!Check_ProductCode(rowProduct["code"].ToString(), row))
            {
                MessageBox.Show(J3Main.Properties.Resources.Str05374, J3Main.Properties.Resources.Str01055);
                dataGridDetail.View.HideEditor();

                if (dataGridDetail.IsEnterKeyPressed)
                {
                    dataGridDetail.StayCurrentCell(e);
                }

                return;
            }

            // Add mode is when the row has no product yet, which is the blank entry row. A new
            // blank row is appended first, so one entry row stays at the bottom after this row is
            // saved.
            bool bAddMode = row["pcode"] == System.DBNull.Value;

            if (bAddMode)
            {
                AddDetailNewRow(m_dtDetail);
            }

            // Replaces the typed search text in the open editor with the product name, so the
            // committed cell shows the name.
            dataGridDetail.View.ActiveEditor.EditValue = rowProduct["name"];
            row["pcode"] = rowProduct["code"];
            row["pcode1"] = rowProduct["code1"];
            row["pname"] = rowProduct["name"];
            row["pnorm"] = rowProduct["norm"];
            row["orders_code"] = m_lastFocusedOrdersCode;

            // An empty or zero quantity defaults to 1 when a product is set.
            if (row["qty"] == DBNull.Value || Convert.ToDouble(row["qty"]) == 0)
            {
                row["qty"] = 1;
            }

            if (bAddMode)
            {
                if (!m_DetailDbObject.InsertRow(row, false))
                {
                    MessageBox.Show(J3Main.Properties.Resources.MSG_SAVE_FAIL);
                    // On a failed save, the row's uncommitted values are discarded. In add mode
                    // the extra blank row appended above stays in the table.
                    row.RejectChanges();
                    return;
                }
            }
            else
            {
                // Unchanged 상태인데 Proposed 버전이 있으면 (단건에는 발생)
                if (row.RowState == DataRowState.Unchanged && row.HasVersion(DataRowVersion.Proposed))
                {
                    // Commits a pending proposed version, as in MasterChanged, before the update.
                    row.EndEdit();
                }

                if (!m_DetailDbObject.UpdateRow(row, false))
                {
                    MessageBox.Show(J3Main.Properties.Resources.MSG_SAVE_FAIL);
                    row.RejectChanges();
                    return;
                }
            }

            row.AcceptChanges();
        }

        private void dataViewDetail_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Acts only on Enter in the product name column.
            if (e.Key != Key.Return)
            {
                return;
            }

            if (dataGridDetail.CurrentColumn == null || dataGridDetail.CurrentColumn.FieldName != "pname")
            {
                return;
            }

            string sFocusedValue = dataGridDetail.GetFocusedValue() == null ? string.Empty : dataGridDetail.GetFocusedValue().ToString();
            string sEditValue = dataGridDetail.View.ActiveEditor != null && dataGridDetail.View.ActiveEditor.EditValue != null ? dataGridDetail.View.ActiveEditor.EditValue.ToString() : string.Empty;

            // When both the cell and the editor are empty, the editor value is set to 1 and then
            // back to an empty string. The editor ends up empty after a value change.
            if (sFocusedValue == string.Empty && sEditValue == string.Empty && dataGridDetail.View.ActiveEditor != null)
            {
                // 원래 입력해야할거 쳐버렸을 때 데이터 날림
                dataGridDetail.View.ActiveEditor.EditValue = 1;
                dataGridDetail.View.ActiveEditor.EditValue = string.Empty;
            }
        }

        private void dataViewDetail_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            if (e.RowHandle < 0 || dataGridDetail.isCellValueChangedNotEvent) return;

            DataRowView drv = e.Row as DataRowView;
            if (drv == null) return;
            DataRow row = drv.Row;

            // Only quantity edits are saved here, and only for rows that already have a product.
            // Product changes are saved in col_detail_pname_Validate.
            if (e.Column.FieldName != "qty") return;
            if (row["pcode"] == DBNull.Value) return;

            DetailQtyChanged(row);
        }

        bool DetailQtyChanged(DataRow _row)
        {
            // Unchanged 상태인데 Proposed 버전이 있으면 (단건에는 발생)
            if (_row.RowState == DataRowState.Unchanged && _row.HasVersion(DataRowVersion.Proposed))
            {
                // Same proposed-version commit as the other save paths; on failure the row reverts
                // to its last accepted values.
                _row.EndEdit();
            }

            if (!m_DetailDbObject.UpdateRow(_row, false))
            {
                _row.RejectChanges();
                return false;
            }

            _row.AcceptChanges();
            return true;
        }

        private void btnDetailDel_Click(object sender, RoutedEventArgs e)
        {
            // Same rules as the list delete: selected rows with a code are deleted, the first
            // failure stops the loop, and the result is reported.
            int iSelectCount = dataGridDetail.SelectedItems.Count;

            if (iSelectCount == 0)
            {
                MessageBox.Show(J3Main.Properties.Resources.MSG_DEL_SELECT);
                return;
            }

            if (MessageBox.Show(J3Main.Properties.Resources.MSG_DEL_YN, Title, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
            {
                return;
            }

            bool bSucc = true;

            for (int i = 0; i < iSelectCount; i++)
            {
                DataRow row = (dataGridDetail.SelectedItems[i] as DataRowView).Row;

                if (row["code"] != System.DBNull.Value)
                {
                    string sCode = row["code"].ToString();

                    if (!m_DetailDbObject.DeleteRow(sCode, false))
                    {
                        bSucc = false;
                        break;
                    }
                }
            }

            MessageBox.Show(bSucc ? J3Main.Properties.Resources.MSG_DEL_SUCC : J3Main.Properties.Resources.MSG_DEL_FAIL);
            // Reloads the products of the same list, which re-adds the blank entry row.
            RefreshSheet_Detail(m_lastFocusedOrdersCode);
        }

#endregion // End of Detail

        #region 엑셀 [F8]

        string GetFocusedMasterName()
        {
            // Returns an empty string when no row is focused, so print and Excel export both
            // refuse to run without a focused list name.
            DataRowView drvMaster = dataGridMaster.GetFocusedRow() as DataRowView;
            if (drvMaster == null)
            {
                return string.Empty;
            }

            return drvMaster.Row["name"].ToString();
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            string sMasterName = GetFocusedMasterName();
            if (string.IsNullOrEmpty(sMasterName))
            {
                MessageBox.Show(J3Main.Properties.Resources.Str04308);
                return;
            }

            // Grid Print
            MjDataGridPrintContent dataPrt = new MjDataGridPrintContent();
            // The page header carries the form title and the focused list's name. Only the product
            // grid is printed, in landscape.
            dataPrt.Header.Title = Title;
            dataPrt.Header.LeftText = "즐겨찾기 목록 : " + sMasterName;
            dataPrt.IsLandscape = true;
            dataGridDetail.PrintDialog(dataPrt, false);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            string sMasterName = GetFocusedMasterName();
            if (string.IsNullOrEmpty(sMasterName))
            {
                MessageBox.Show(J3Main.Properties.Resources.Str04308);
                return;
            }

            // Exports the product grid with a title that includes the focused list name in
            // brackets.
            GMod.ExportToExcel(
                dataGridDetail,
                _bTitleYn: true,
                _sTitleMsg: "즐겨찾기 상품목록" + "[" + sMasterName + "]"
                );
        }

        #endregion // 엑셀 [F8]
    }
}
