/*
 * Lists the level-2 product categories and lets the user link or unlink each one to an office, by
 * inserting rows into or deleting rows from office_x_product_category. On load, InitControls fills
 * the office, category and state filters and the search fields. DataQuery then builds SQL from
 * GetSqlSelect plus those filters, loads the result into m_dtTable and binds it to the grid. Each
 * result row carries a computed regist flag and the office code (ocode_real), and every later
 * insert or delete reads its keys from these. Single rows toggle through DataRegist, all rows
 * through DataRegistAll, and rectangle-selected rows through ChangeMutilRowState.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using J3Main.Modules;
using J3Main.Properties;
using MjLib;
using MjWpfControls;
using MjWpfForms;

namespace J3Main
{
    public partial class OfficeXProductCategoryUC : MdiChildCommon
    {
        // 변수 선언
        private DataTable m_dtTable = null;
        const string TABLE_NAME = "product_category";
        /// <summary>
        /// Key column of the category rows. DataQuery makes it the primary key of m_dtTable, and
        /// GetDataRow filters on it.
        /// </summary>
        const string CODE_NAME = "code";
        const string X_TABLE_NAME = "office_x_product_category";
        /// <summary>
        /// This column and X_CODE_NAME2 are the two columns ExecuteDeleteN matches on in the link
        /// table: the category code and the office code.
        /// </summary>
        const string X_CODE_NAME = "prod_cate_code";
        const string X_CODE_NAME2 = "ocode";
        /// <summary>
        /// Computed 0/1 column from GetSqlSelect. It is 1 when a link row exists for the selected
        /// office, and it decides whether a toggle deletes or inserts.
        /// </summary>
        const string REGIST_FIELD_NAME = "regist";

        /// <summary>
        /// The form settings are keyed by the class name. The grid settings and the find-setup
        /// settings are keyed by the form settings' ID.
        /// </summary>
        private IConfigManager m_cfgForm = null;
        private IConfigManager m_cfgGrid = null;
        private FindSetupWindow m_FindSetupWindow;


        public OfficeXProductCategoryUC()
        {
            InitializeComponent();

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            // m_cfgForm must exist before these two lines, because both derive their keys from its
            // GetID().
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup"));
        }

        #region 이벤트 처리 --------------------------------------------------------------------------------
        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            // Close is requested when initialization fails, but the checkbox state below is still
            // applied.
            if (InitControls() == false)
            {
                this.Close();
            }

            // Restores the selection-rectangle option saved by chkShowRectangle_Click. A missing
            // entry defaults to "False", which turns the rectangle off.
            if (m_cfgForm.GetValue("chkShowRectangle", false.ToString()) == false.ToString())
            {
                chkShowRectangle.IsChecked = false;
                dataGridView.ShowSelectionRectangle = false;
            }
            else
            {
                chkShowRectangle.IsChecked = true;
                dataGridView.ShowSelectionRectangle = true;
            }
        }

        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            // The view/use permission is checked once the window has rendered. Without it the
            // window closes.
            if (GVar.Auth.CheckAuth(this.GetType().Name, DbObject.AuthorityType.VIEW_OR_USE, false, true, true) == false)
            {
                this.Close();
                return;
            }
        }

        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Saves the form settings and the grid layout. The find-setup window is closed
            // separately because it is not a child of this control.
            this.ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
            m_FindSetupWindow.Close();
        }

        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F5, F7, F8 and Escape act only with no modifier keys. They route through
            // PerformClick, so the button handlers' own checks still run. F6 is caught but does
            // nothing.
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
                case Key.F6:
                    {
                        break;
                    }
            }
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            #region 유효성 체크
            // Printing needs the print permission and at least one loaded row.
            if (GVar.Auth.GetValue("(GV)PrintYn", DbObject.AuthorityType.VIEW_OR_USE, false, true) == false)
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }

            if (m_dtTable == null || m_dtTable.Rows.Count == 0)
            {
                MsgBox.ShowExclamation(Properties.Resources.Str05210);
                return;
            }
            #endregion

            MjDataGridPrintContent content = new MjDataGridPrintContent();
            content.Header.Title = this.Title;
            // The print header shows the title and the currently selected office name.
            content.Header.LeftText = Properties.Resources.Str00404 + " " + cmbOffice.Text;
            content.IsLandscape = true;

            dataGrid1.PrintDialog(content);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1, false);
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            DataQuery();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A selection with no removed item has no previous value, as when InitControls fills
            // the combo. Returning here keeps that first selection from running a query.
            if (e.RemovedItems.Count == 0)
            {
                return;
            }
            ControlsUtil.PerformClick(btnQuery);
        }

        private void txtFind_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
            }
        }

        private void btnFindSetup_Click(object sender, RoutedEventArgs e)
        {
            m_FindSetupWindow.ShowDialog(btnFindSetup, HorizontalAlignment.Center);
        }

        private void cmbProdCate_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }
            ControlsUtil.PerformClick(btnQuery);
        }

        private void btnProdCate_Click(object sender, RoutedEventArgs e)
        {
            // The search popup is owned by this window's owner. Setting SelectedValue raises
            // cmbProdCate_SelectionChanged, which runs the query again.
            ProductCategoryPopUpWindow productPopUpWindow = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            productPopUpWindow.Owner = this.Owner;
            bool? result = productPopUpWindow.ShowDialog();
            if (result == true)
            {
                cmbProdCate.SelectedValue = productPopUpWindow.Code2_Sub_Result;
            }
        }

        private void chkSelectAll_Click(object sender, RoutedEventArgs e)
        {
            #region 유효성 체크
            // Bulk registering needs a loaded, non-empty result.
            if (m_dtTable == null)
            {
                MsgBox.ShowInformation(Properties.Resources.Str05211);
                return;
            }

            if (m_dtTable.Rows.Count <= 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str05211);
                return;
            }
            #endregion
            this.Cursor = Cursors.Wait;
            // The checked state picks the action. When the user answers No, the checkbox is set
            // back and the cursor restored before returning, so the control matches what was
            // actually done.
            if (chkSelectAll.IsChecked == true)
            {
                if (MsgBox.ShowYesNo(Properties.Resources.Str05216 + "\n\n" + Properties.Resources.Str05213, Properties.Resources.Str00468) == MessageBoxResult.No)
                {
                    chkSelectAll.IsChecked = false;
                    this.Cursor = Cursors.Arrow;
                    return;
                }
                // The label changes to the opposite action's text, so the next click offers the
                // reverse operation.
                chkSelectAll.Content = Properties.Resources.Str05215;
                DataRegistAll(true);
            }
            else
            {
                // Unchecking asks to unregister every row. Answering No re-checks the box.
                if (MsgBox.ShowYesNo(Properties.Resources.Str05217 + "\n\n" + Properties.Resources.Str05213, Properties.Resources.Str05215) == MessageBoxResult.No)
                {
                    chkSelectAll.IsChecked = true;
                    this.Cursor = Cursors.Arrow;
                    return;
                }
                chkSelectAll.Content = Properties.Resources.Str00468;
                DataRegistAll(false);
            }
            this.Cursor = Cursors.Arrow;
        }
        private void dataviewSet_CellValueChanging(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            // Only value changes that carry a routed event toggle the link. DataRegist then reads
            // this row's regist cell and either deletes or inserts.
            if (e.RoutedEvent == null)
            {
                return;
            }
            DataRegist(e.RowHandle);
        }

        private void dataviewSet_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
        {
            // Only a left-button double click toggles, and it acts on the focused row.
            if (e.ChangedButton != MouseButton.Left)
            {
                return;
            }
            DataRegist(dataGrid1.View.FocusedRowHandle);
        }

        private void cmbState_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            // Stores the state index for the next session. When nothing is selected, the existing
            // stored value is written back unchanged.
            if (cmbState.SelectedValue != null)
            {
                m_cfgForm.SetValue("cmbState", cmbState.SelectedIndex.ToString());
            }
            else
            {
                m_cfgForm.SetValue("cmbState", m_cfgForm.GetValue("cmbState", "0"));
            }

            // Raises the Click event directly rather than through PerformClick, which also ends in
            // DataQuery.
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }



        #endregion
        //---------------------------------------------------------------------------------------------------

        #region 함수 구현 ---------------------------------------------------------------------------------
        private bool InitControls()
        {
            // The shared load step must succeed before any control is filled. Otherwise the caller
            // closes the window.
            if (LoadedCommon(m_cfgForm) == false)
            {
                return false;
            }

            // The office list argument depends on the AddonOfficesDirector setting. In both cases
            // the login user's office is preselected.
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                FillComboBoxUtil.Fill(cmbOffice, DbObject.OfficesTable.GetFillComboBoxData(false, 1), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            }
            else
            {
                FillComboBoxUtil.Fill(cmbOffice, DbObject.OfficesTable.GetFillComboBoxData(false, 0), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            }

            // Users who are not admins cannot switch office, so they only edit links for their own
            // office.
            if (GVar.LoginUser.IsAdmin == false)
            {
                cmbOffice.IsEnabled = false;
            }

            // The ALL entry sits at index 0, so DataQuery treats SelectedIndex 0 as no category
            // filter.
            FillComboBoxUtil.Fill(cmbProdCate, DbObject.ProductCategoryTable.GetFillComboBoxData(false, -1), FillComboBoxUtil.TopItemType.ALL, null);
            // Restores the saved state filter. The stored value must be an integer index;
            // Int32.Parse throws otherwise.
            cmbState.SelectedIndex = Int32.Parse(m_cfgForm.GetValue("cmbState", "0"));

            // Search columns use alias a, which is product_category in GetSqlSelect. The code is
            // matched with EQUAL and the name columns with LIKE.
            m_FindSetupWindow.AddN("a.code", Properties.Resources.Str01913, FindSetupWindow.OperatorType.EQUAL, true);
            m_FindSetupWindow.AddA("a.cate1_name", Properties.Resources.Str01812, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("a.cate2_name", Properties.Resources.Str01810, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("a.name", Properties.Resources.Str00829, FindSetupWindow.OperatorType.LIKE, true);
            // The last chosen search fields are reloaded after the field list is defined.
            m_FindSetupWindow.LoadRecentSetting();

            // The find-setup window takes the same owner as the popups so it opens over the main
            // window.
            m_FindSetupWindow.Owner = this.Owner;

            InitSpread();
            return true;
        }

        private void InitSpread()
        {
            // The grid is styled in VIEW mode from the grid settings loaded in the constructor.
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);
        }

        private void DataQuery()
        {
            #region 쿼리 작성
            string strQuery = GetSqlSelect();

            // Only level-2 categories are listed.
            strQuery += " WHERE a.lv = 2 ";

            #region 검색어

            // The search text is applied only when it is non-empty and at least one search field
            // is selected in the find-setup window.
            if ((txtFind.Text != string.Empty) && (m_FindSetupWindow.SelCount() > 0))
            {
                strQuery += string.Format(" AND ({0})", m_FindSetupWindow.GetSQL(txtFind.Text));
            }

            // State index 2 keeps only rows with no link (the LEFT JOIN gives a null). Index 1
            // switches GetSqlSelect to an INNER JOIN, so only linked rows come back. Index 0 shows
            // all rows.
            if (cmbState.SelectedIndex == 2)
            {
                strQuery += " AND ISNULL(b.prod_cate_code) ";
            }

            if (cmbProdCate.SelectedIndex > 0)
            {
                // Prefix match on code2 with single quotes doubled. For example, a selected value
                // of 01 adds code2 LIKE '01%'.
                strQuery += " AND a.code2 LIKE '" + Convert.ToString(cmbProdCate.SelectedValue).Replace("'", "''") + "%'";
            }
            #endregion

            // Ordering by code keeps row order stable between refreshes, including the requery
            // after bulk changes.
            strQuery += " ORDER BY a.code ";
            #endregion

            #region DB작업 및 결과값 검증
            // The previous result table is disposed before it is replaced by the new one.
            if (m_dtTable != null)
            {
                m_dtTable.Dispose();
            }
            m_dtTable = GVar.Db.GetDataTable(strQuery);
            // The primary key on code is what GetDataRow's Select relies on to find exactly one
            // row.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { CODE_NAME });
            #endregion

            #region *************************** 그리드뷰에 데이터 표시 ***************************
            // Rebinding the grid replaces any earlier rows. Focus moves to the grid only when
            // there is something to select.
            dataGrid1.ItemsSource = m_dtTable;
            if (m_dtTable.Rows.Count > 0)
            {
                dataGrid1.View.Focus();
            }
            #endregion
        }

        private String GetSqlSelect()
        {
            // The office code is put into the SQL twice: as the literal column ocode_real and as
            // the join condition. For office 3, each row carries 3 as ocode_real and is joined on
            // b.ocode = 3. int.Parse throws if the office combo has no value.
            string strQuery = " SELECT " +
            " a.code, a.name, a.cate1_name, a.cate2_name, " +
            " IF(ISNULL(b.prod_cate_code), 0, 1) as regist, " +
            int.Parse(cmbOffice.SelectedValue.ToString()) + " as ocode_real" +
            " FROM product_category as a " +
            (cmbState.SelectedIndex == 1 ? " INNER " : " LEFT ") +
            " JOIN office_x_product_category as b ON (b.prod_cate_code = a.code " +
            " and b.ocode = " + int.Parse(cmbOffice.SelectedValue.ToString()) + ")";


            return strQuery;
        }

        private void DataRegist(int _rowIndex)
        {
            // A true regist value means a link exists, so it is removed. Otherwise a link is
            // added.
            if (Convert.ToBoolean(dataGrid1.GetCellValue(_rowIndex, REGIST_FIELD_NAME)))
            {
                DataDelete(_rowIndex);
            }
            else
            {
                DataAdd(_rowIndex);
            }
        }
        #region 전체 등록/해제
        /// <summary>
        /// Walks every loaded row and changes only those not already in the target state, then
        /// re-queries. The requery matters because the row helpers do not update the regist values
        /// themselves.
        /// </summary>
        private void DataRegistAll(bool _isAdd)
        {
            string strMsg = string.Empty;
            if (_isAdd)
            {
                strMsg = Properties.Resources.Str05207;
            }
            else
            {
                strMsg = Properties.Resources.Str05206;
            }

            ProgressDialog progress = new ProgressDialog();
            // The progress maximum is the total row count, and it increases once per row,
            // including skipped rows.
            progress.Show(this.Owner, strMsg, m_dtTable.Rows.Count);

            for (int i = 0; i < m_dtTable.Rows.Count; i++)
            {
                bool registState = Convert.ToBoolean(m_dtTable.Rows[i][REGIST_FIELD_NAME]);
                if (_isAdd && !registState)
                {
                    DataAdd_Row(m_dtTable.Rows[i]);
                }
                else if (!_isAdd && registState)
                {
                    DataDelete_Row(m_dtTable.Rows[i]);
                }
                progress.Increase();
            }
            progress.Close();
            // Reloading rebuilds m_dtTable, so the regist flags reflect the database after the
            // bulk change.
            DataQuery();
        }

        /// <summary>
        /// Inserts a link from the row's own ocode_real and code. Unlike DataAdd, it does not check
        /// for an existing link first.
        /// </summary>
        private bool DataAdd_Row(DataRow _nRow)
        {

            string strQuery = "INSERT INTO office_x_product_category (ocode, prod_cate_code, data_created, data_creator) " +
                " VALUES ( " +
                _nRow["ocode_real"].ToString() + ", " +
                _nRow[CODE_NAME].ToString() + ", " +
                " NOW(), " +
                GVar.LoginUser.UserCode.ToString() +
                ")";
            #region 쿼리실행 및 처리
            // An affected-row count of zero or less counts as failure and shows a message.
            if (GVar.Db.ExecuteNonQuery(strQuery) <= 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str05309);
                return false;
            }
            #endregion
            return true;
        }

        private bool DataAdd(int _rowIndex)
        {
            // DataExist(true, …) returns null, after showing a message, when the link already
            // exists. That stops the insert.
            if (DataExist(true, _rowIndex) == null)
            {
                return false;
            }

            // The office code and category code come from the grid row through the handle-based
            // helpers.
            string strQuery = "INSERT INTO office_x_product_category (ocode, prod_cate_code, data_created, data_creator) " +
                " VALUES ( " +
                GetRowKeySetTable_Ocode(_rowIndex) + ", " +
                GetRowKeySetTable(_rowIndex) + ", " +
                " NOW(), " +
                GVar.LoginUser.UserCode.ToString() +
                ")";
            #region 쿼리실행 및 처리
            if (GVar.Db.ExecuteNonQuery(strQuery) <= 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str05309);
                return false;
            }

            // Both the grid cell and the backing DataRow get the new flag. AcceptChanges clears
            // the row's modified state, since the database is already updated.
            dataGrid1.SetCellValue(_rowIndex, REGIST_FIELD_NAME, true);
            DataRow nRow = this.GetDataRow(_rowIndex);
            nRow[REGIST_FIELD_NAME] = true;
            nRow.AcceptChanges();
            #endregion

            return true;
        }

        /// <summary>
        /// Deletes the link matching this row's category code and office code. The result is not
        /// written back to the row.
        /// </summary>
        private bool DataDelete_Row(DataRow _nRow)
        {

            string ocode_real = _nRow["ocode_real"].ToString();
            #region 쿼리실행 및 처리
            if (GVar.Db.ExecuteDeleteN(X_TABLE_NAME, X_CODE_NAME, _nRow[CODE_NAME].ToString(),
                        X_CODE_NAME2, ocode_real) <= 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str05312);
                return false;
            }
            #endregion

            return true;
        }

        private bool DataDelete(int _rowIndex)
        {
            // DataExist(false, …) returns the stored category code when the link exists, or null
            // after showing a message.
            string strCode = DataExist(false, _rowIndex);
            if (strCode == null)
            {
                return false;
            }

            string ocode_real = GetRowKeySetTable_Ocode(_rowIndex);
            #region 쿼리실행 및 처리
            // The delete matches both columns, so only the selected office's link is removed.
            if (GVar.Db.ExecuteDeleteN(X_TABLE_NAME, X_CODE_NAME, strCode,
                        X_CODE_NAME2, ocode_real) <= 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str05312);
                return false;
            }

            dataGrid1.SetCellValue(_rowIndex, REGIST_FIELD_NAME, false);
            DataRow nRow = this.GetDataRow(_rowIndex);
            nRow[REGIST_FIELD_NAME] = false;
            nRow.AcceptChanges();
            #endregion

            return true;
        }
        #endregion

        /// <summary>
        /// The return value is the contract for the callers. null means stop, because a message was
        /// shown. With _isAdd it returns "" when no link exists. Without _isAdd it returns the
        /// found prod_cate_code.
        /// </summary>
        private string DataExist(bool _isAdd, int _rowIndex)
        {
            string strQuery = "SELECT prod_cate_code FROM office_x_product_category " +
                              "WHERE ocode = " + GetRowKeySetTable_Ocode(_rowIndex) +
                              " AND prod_cate_code = " + GetRowKeySetTable(_rowIndex);

            DataTable dt = GVar.Db.GetDataTable(strQuery);

            if (_isAdd)
            {
                if (dt.Rows.Count >= 1)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str05311);
                    return null;
                }
                else
                {
                    return "";
                }
            }
            else
            {
                if (dt.Rows.Count <= 0)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str05310);
                    return null;
                }
                else
                {
                    return dt.Rows[0][X_CODE_NAME].ToString();
                }
            }
        }

        /// <summary>
        /// Finds the DataRow behind a grid handle by its code value. For code 12 the filter is "
        /// code = 12". It returns null unless exactly one row matches.
        /// </summary>
        private DataRow GetDataRow(int _rowIndex)
        {
            DataRow nRow = null;

            string strData = dataGrid1.GetCellValue(_rowIndex, CODE_NAME).ToString();
            string strWhere = " code = " + strData;

            DataRow[] rows = m_dtTable.Select(strWhere);
            if (rows.Length == 1)
            {
                nRow = rows[0];
            }

            return nRow;
        }

        /// <summary>
        /// Returns the category code for a grid handle, or null for a negative handle. When the
        /// handle does not give a DataRowView, the first grid row is used instead.
        /// </summary>
        private string GetRowKeySetTable(int _rowHandle)
        {
            if (_rowHandle < 0)
            {
                return null;
            }
            System.Data.DataRowView nRow = dataGrid1.GetRow(_rowHandle) as System.Data.DataRowView;
            if (nRow == null)
            {
                nRow = dataGrid1.GetRow(0) as System.Data.DataRowView;
            }

            return nRow.Row[CODE_NAME].ToString();
        }

        /// <summary>
        /// Same lookup as GetRowKeySetTable, but returns the row's ocode_real.
        /// </summary>
        private string GetRowKeySetTable_Ocode(int _rowHandle)
        {
            if (_rowHandle < 0)
            {
                return null;
            }
            System.Data.DataRowView nRow = dataGrid1.GetRow(_rowHandle) as System.Data.DataRowView;
            if (nRow == null)
            {
                nRow = dataGrid1.GetRow(0) as System.Data.DataRowView;
            }

            return nRow.Row["ocode_real"].ToString();
        }

        /// <summary>
        /// Acts only when two or more rows are selected, so a single click is left to the cell and
        /// double-click handlers. Each selected row flips its link.
        /// </summary>
        private void ChangeMutilRowState()
        {
            if (dataGrid1 == null) return;
            if (dataGrid1.SelectedItems == null) return;
            if (dataGrid1.SelectedItems.Count <= 1) return;

            MjWpfForms.ProgressDialog progress = new MjWpfForms.ProgressDialog();
            progress.Show(this.Owner, Properties.Resources.Str05232, dataGrid1.SelectedItems.Count);

            // The selection is copied to a list first, so row edits inside the loop do not disturb
            // the enumeration.
            foreach (DataRowView drv in dataGrid1.SelectedItems.OfType<DataRowView>().ToList())
            {
                progress.Increase();
                if (Convert.ToBoolean(drv.Row[REGIST_FIELD_NAME]))
                {
                    DataDeleteMutil(drv.Row);
                    // regist is set to 0 or 1 here, after the database call.
                    drv.Row[REGIST_FIELD_NAME] = 0;
                }
                else
                {
                    DataAddMutil(drv.Row);
                    drv.Row[REGIST_FIELD_NAME] = 1;
                }
            }

            progress.Close();
            // Clearing the selection stops the next mouse-up from toggling the same rows again.
            dataGrid1.SelectedItems.Clear();
        }

        private bool DataDeleteMutil(DataRow _nRow)
        {
            string strCode = DataExistMutil(false, _nRow);
            if (strCode == null)
            {
                return false;
            }

            string ocode_real = _nRow["ocode_real"].ToString();
            #region 쿼리실행 및 처리
            if (GVar.Db.ExecuteDeleteN(X_TABLE_NAME, X_CODE_NAME, strCode,
                        X_CODE_NAME2, ocode_real) <= 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str05312);
                return false;
            }
            #endregion
            // Commits pending changes of the whole table, not just this row.
            m_dtTable.AcceptChanges();
            return true;
        }

        /// <summary>
        /// Same steps as DataAdd, but the keys are read straight from the DataRow instead of a grid
        /// handle.
        /// </summary>
        private bool DataAddMutil(DataRow _nRow)
        {
            if (DataExistMutil(true, _nRow) == null)
            {
                return false;
            }

            string strQuery = "INSERT INTO office_x_product_category (ocode, prod_cate_code, data_created, data_creator) " +
                " VALUES ( " +
                _nRow["ocode_real"].ToString() + ", " +
                _nRow[CODE_NAME].ToString() + ", " +
                " NOW(), " +
                GVar.LoginUser.UserCode.ToString() +
                ")";
            #region 쿼리실행 및 처리
            if (GVar.Db.ExecuteNonQuery(strQuery) <= 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str05309);
                return false;
            }
            #endregion
            m_dtTable.AcceptChanges();
            return true;
        }

        /// <summary>
        /// Same contract as DataExist, with the office and category codes taken from the given
        /// DataRow.
        /// </summary>
        private string DataExistMutil(bool _isAdd, DataRow _ExistRow)
        {
            string strQuery = "SELECT prod_cate_code FROM office_x_product_category " +
                              "WHERE ocode = " + _ExistRow["ocode_real"].ToString() +
                              " AND prod_cate_code = " + _ExistRow[CODE_NAME].ToString();

            DataTable dt = GVar.Db.GetDataTable(strQuery);

            if (_isAdd)
            {
                if (dt.Rows.Count >= 1)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str05311);
                    return null;
                }
                else
                {
                    return "";
                }
            }
            else
            {
                if (dt.Rows.Count <= 0)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str05310);
                    return null;
                }
                else
                {
                    return dt.Rows[0][X_CODE_NAME].ToString();
                }
            }
        }

        private void dataGrid1_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // With rectangle selection on, releasing the mouse applies the toggle to every
            // selected row.
            if (dataGridView.ShowSelectionRectangle)
            {
                this.Cursor = Cursors.Wait;
                ChangeMutilRowState();
                this.Cursor = Cursors.Arrow;
            }
        }

        private void dataGridView_ShownEditor(object sender, DevExpress.Xpf.Grid.EditorEventArgs e)
        {
            // SelectAll is queued on the dispatcher, so it runs after the editor has finished
            // showing.
            this.Dispatcher.BeginInvoke(new Action(() => { e.Editor.SelectAll(); }));
        }

        private void chkShowRectangle_Click(object sender, RoutedEventArgs e)
        {
            // Clears any selection before switching modes and saves the checkbox state that
            // MdiChildCommon_Loaded reads.
            dataGrid1.SelectedItems.Clear();
            if (chkShowRectangle.IsChecked == false)
            {
                dataGridView.ShowSelectionRectangle = false;
            }
            else
            {
                dataGridView.ShowSelectionRectangle = true;
            }
            m_cfgForm.SetValue("chkShowRectangle", chkShowRectangle.IsChecked.ToString());
        }
        private void dataGrid1_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A press in the regist column turns the rectangle off, so the click edits that one
            // cell. Elsewhere the rectangle follows the checkbox.
            if (dataGrid1.CurrentColumn.FieldName == REGIST_FIELD_NAME)
            {
                dataGridView.ShowSelectionRectangle = false;
            }
            else if (chkShowRectangle.IsChecked == false)
            {
                dataGridView.ShowSelectionRectangle = false;
            }
            else
            {
                dataGridView.ShowSelectionRectangle = true;
            }
        }
        #endregion
        //---------------------------------------------------------------------------------------------------
    }
}
