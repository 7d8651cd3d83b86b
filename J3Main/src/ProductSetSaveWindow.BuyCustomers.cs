/*
 * Keeps two customer lists for a product set, each in a DataTable keyed by ccode and bound to a
 * grid: purchase customers from product_buy and excluded customers from product_e_customer. Each
 * list ends with a placeholder row whose ccode is -1; the user types a name into it, the Validate
 * handler opens a customer search and fills the row, and committing cname on that row appends a
 * new placeholder. Edit handlers call AcceptChanges and then SetAdded on the last row, so the
 * placeholder is the row the CellValueChanged handlers see as Added. DbSaveBuy later writes the
 * purchase list by save mode, and m_bBuyTouch and m_bExcept record that each list was changed. The
 * rest covers price-box enabling, a set-product loader for an add-on and a snapshot of form
 * settings.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Linq;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using MjWpfForms;
using J3Main.Properties;

namespace J3Main
{
    /// <summary>
    /// 상품세트 등록/수정 screen
    /// </summary>
    public partial class ProductSetSaveWindow : Window
    {

        #region METHOD

        #region [구매처 저장]
        /// <summary>
        /// Writes the purchase-customer grid to product_buy. When the grid has picked customers,
        /// they are inserted in ADDNEW or COPY mode and updated otherwise. When only the
        /// placeholder remains in EDIT mode, every product_buy row for this product and office is
        /// deleted and logged. A failed insert or update shows a message and stops.
        /// </summary>
        private void DbSaveBuy()
        {
            string sSql = string.Empty;
            DataTable dtCopy = null;

            // 거래처 저장
            if (m_dtTable_Product_Buy == null)
            {
                return;
            }

            // Loads product_buy filtered on pcode -1 so that dtCopy carries the table's columns
            // for the rows built below.
            sSql = "select * from product_buy where pcode = -1";
            dtCopy = GVar.Db.GetDataTable(sSql);

            if (dtCopy == null)
            {
                return;
            }

            for (int i = 0; i < m_dtTable_Product_Buy.Rows.Count; i++)
            {
                DataRow dr = m_dtTable_Product_Buy.Rows[i];

                // The placeholder row has ccode -1 and is never saved.
                if ((int)dr["ccode"] != -1)
                {
                    DataRow drNew = m_dbObject_Product_Buy.GetNewRow(dtCopy);

                    drNew["ocode"] = GVar.LoginUser.OfficeCode;
                    drNew["pcode"] = this.Code;
                    drNew["ccode"] = dr["ccode"];
                    drNew["main_yn"] = dr["main_yn"];

                    drNew["data_creator"] = GVar.LoginUser.UserCode;

                    drNew.AcceptChanges();

                }
            }


            // Example: when editing a product whose grid holds only the placeholder, dtCopy gets
            // no rows, so the else branch below deletes the product's purchase customers.
            if (dtCopy.Rows.Count > 0)
            {
                if (m_saveMode == SaveMode.ADDNEW || m_saveMode == SaveMode.COPY)
                {
                    if (!m_dbObject_Product_Buy.Mutil_Insert(dtCopy))
                    {
                        MessageBox.Show(Properties.Resources.Str05965, Properties.Resources.Str01055);
                        return;
                    }
                }
                else
                {
                    if (!m_dbObject_Product_Buy.Mutil_Update(dtCopy))
                    {
                        MessageBox.Show(Properties.Resources.Str05965, Properties.Resources.Str01055);
                        return;
                    }
                }
            }
            else
            {
                if (m_saveMode == SaveMode.EDIT)
                {
                    // The rows are read before Mutil_Delete so that WriteDeletedLog can record
                    // what was removed.
                    m_dbObject.GetBeforeTable = ProductTable.GetDeleteQueryResult("product_buy", Int32.Parse(Code), 0, 0);
                    m_dbObject_Product_Buy.Mutil_Delete(Int32.Parse(Code), GVar.LoginUser.OfficeCode);

                    if (m_dbObject.GetBeforeTable != null && m_dbObject.GetBeforeTable.Rows.Count > 0)
                        m_dbObject.WriteDeletedLog(m_dbObject.GetBeforeTable, "product_buy");
                }
            }
        }
        #endregion

        #region [구매처]
        /// <summary>
        /// Loads this product's purchase customers for the login office, joined to customers for
        /// their alias and code1. Rows are ordered by main_yn descending, so the main customer
        /// comes first.
        /// </summary>
        private void LoadCustBuyTable()
        {
            string sSql = " select ";
            sSql += " b.comp_alias as cname, a.ocode, a.pcode, a.ccode, b.code1,";
            sSql += " a.main_yn ";
            sSql += " from product_buy as a ";
            sSql += " inner join customers as b on a.ccode = b.code ";
            sSql += " where ";
            sSql += " a.pcode = " + this.Code;
            sSql += " and a.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            sSql += " order by a.main_yn desc";

            // Any table from an earlier load is disposed before it is replaced.
            if (m_dtTable_Product_Buy != null)
                m_dtTable_Product_Buy.Dispose();

            m_dtTable_Product_Buy = GVar.Db.GetDataTable(sSql);
            // The ccode key lets Rows.Find in GridColumn_CoName_Validate spot duplicates. It also
            // means only one row with ccode -1 can exist, so a placeholder must get a real ccode
            // before another placeholder is added.
            GVar.Db.CreateTablePrimaryKey(m_dtTable_Product_Buy, new string[] { "ccode" });

            //1) 입력값 대한정의
            dataGrid_Cust.ItemsSource = m_dtTable_Product_Buy;

            // In COPY mode, loaded customers already count as a change, so they are saved for the
            // new product without any edit.
            if(m_saveMode == SaveMode.COPY)
            {
                if (m_dtTable_Product_Buy.Rows.Count > 0)
                {
                    m_bBuyTouch = true;
                }
            }

            //2) 값을 추가하여 준다.
            AddEmptyCustBuyRow();

            // This runs after the placeholder is added. When the user may not view
            // purchase-customer info, the grid is rebound to what ApplyAsteriskEncryption returns.
            if (!GVar.Auth.IsVisibleCustBuyInfo)
                dataGrid_Cust.ItemsSource = m_dbObject_Product_Buy.ApplyAsteriskEncryption(m_dtTable_Product_Buy);
        }

        /// <summary>
        /// Appends the placeholder row: ccode -1, main_yn 0, and pcode -1 in ADDNEW mode, where no
        /// code exists yet; other modes use Code. ShowingEditor allows only cname on this row, and
        /// DbSaveBuy skips it.
        /// </summary>
        private void AddEmptyCustBuyRow()
        {
            DataRow dr = m_dtTable_Product_Buy.NewRow();

            dr["cname"] = string.Empty;
            dr["ocode"] = GVar.LoginUser.OfficeCode;

            if (m_saveMode == SaveMode.ADDNEW)
            {
                dr["pcode"] = -1;
            }
            else
            {
                dr["pcode"] = this.Code;
            }

            dr["ccode"] = -1;
            dr["main_yn"] = 0;

            m_dtTable_Product_Buy.Rows.Add(dr);
        }
        /// <summary>
        /// Handles Enter in the cname editor. When both the stored cell value and the editor text
        /// are empty, EditValue is set to 1 and then back to empty, so the editor holds a changed
        /// value while its text stays blank.
        /// </summary>
        private void tableView_Cust_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key != Key.Return)
                return;

            if (this.dataGrid_Cust.View.ActiveEditor == null)
                return;

            if (!new string[] { "cname" }.Contains(this.dataGrid_Cust.CurrentColumn.FieldName))
                return;

            string sOldValue = string.Empty;
            string sNewValue = string.Empty;

            if (this.dataGrid_Cust.GetFocusedValue() != null)
                sOldValue = this.dataGrid_Cust.GetFocusedValue().ToString();

            if (this.dataGrid_Cust.View.ActiveEditor != null && this.dataGrid_Cust.View.ActiveEditor.EditValue != null)
                sNewValue = this.dataGrid_Cust.View.ActiveEditor.EditValue.ToString();

            if (sOldValue == string.Empty && sNewValue == string.Empty)
            {
                this.dataGrid_Cust.View.ActiveEditor.EditValue = 1;
                this.dataGrid_Cust.View.ActiveEditor.EditValue = string.Empty;
            }
        }
        /// <summary>
        /// main_yn is skipped here because tableView_Cust_CellValueChanging handles it. A DBNull
        /// value is replaced by the column type's non-null value from GetDbNotNullValue and written
        /// back to the row.
        /// </summary>
        private void tableView_Cust_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            if (e.Column.FieldName == "main_yn")
                return;

            object NewValue = e.Value;
            DataRow dr = ((DataRowView)e.Row).Row;

            if (NewValue == DBNull.Value)
            {
                NewValue = GVar.Db.GetDbNotNullValue(this.m_dtTable_Product_Buy.Columns[e.Column.FieldName].DataType);


                dr[e.Column.FieldName] = NewValue;

            }

            // Equals covers boxed values that are equal but not the same object.
            if (e.OldValue == NewValue || e.OldValue.Equals(NewValue))
                return;
            int rowIndex = this.dataGrid_Cust.GetListIndexByRowHandle(e.RowHandle); //라인선택

            //신규행일 경우
            if (dr.RowState == DataRowState.Added)
            {
                if (e.Column.FieldName != "cname")
                    return;

                AddEmptyCustBuyRow();

            }
            else if (dr.RowState == DataRowState.Unchanged)
            {
                //신규행에 값이 있으면 EndEdit
                //Version매개변수를 지정합니다.
                //서로 다른 버전의 두 개의 행 상태 유형에서 선택할 수 있습니다.
                //다른 버전의 경우 Original 값을 보존하고
                //또 다른 Current 값에 현재 데이터를 보존합니다.
                if (dr.HasVersion(DataRowVersion.Proposed))
                {
                    dr.EndEdit();
                }

            }

            // Commits the row, so a filled placeholder becomes Unchanged and is no longer treated
            // as the entry row.
            dr.AcceptChanges();
        }
        /// <summary>
        /// On the placeholder, only cname can be edited. This blocks ticking main_yn before a
        /// customer is chosen.
        /// </summary>
        private void tableView_Cust_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            if (((DataRowView)e.Row)["ccode"].ToString() == "-1" && e.Column.FieldName != "cname")
            {
                e.Cancel = true;
                return;
            }
        }
        /// <summary>
        /// Runs when a cname cell is committed. It opens the customer search in BUY mode, filtered
        /// by the typed text. A picked customer that is already in the list is rejected through
        /// ErrorContent and a message box. Otherwise its code and code1 are copied to the row, and
        /// the editor shows comp_name. When the search returns nothing, the editor is hidden, and
        /// after Enter the focus stays in the cell.
        /// </summary>
        private void GridColumn_CoName_Validate(object sender, GridCellValidationEventArgs e)
        {
            CustomersFindWindow.Params prms = new CustomersFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            prms.IsAllowAddNew = true;
            prms.Ocode = GVar.LoginUser.OfficeCode;
            prms.BizMode = BizMode.BUY;
            prms.IsAllowAddNew = true;

            DataRow dr = TableBase.ShowFindWindow(new CustomersTable.DataFind(), prms, Window.GetWindow(this));

            if (dr != null)
            {
                DataRow currentRow = ((DataRowView)e.Row).Row;
                if (this.m_dtTable_Product_Buy.Rows.Find(dr["code"]) != null)
                {
                    e.IsValid = false;
                    e.ErrorContent = Properties.Resources.Str05959;
                    MsgBox.ShowInformation(e.ErrorContent.ToString(), "");
                    return;
                }

                currentRow["ccode"] = dr["code"];
                currentRow["code1"] = dr["code1"];
                // A count of 1 means the placeholder is the only row. Example: on an empty list,
                // the first picked customer becomes main; with one customer already present, the
                // count is 2 and main_yn is left alone.
                if (this.m_dtTable_Product_Buy.Rows.Count == 1)
                {
                    currentRow["main_yn"] = 1;
                }
                this.dataGrid_Cust.View.ActiveEditor.EditValue = dr["comp_name"];

                m_bBuyTouch = true;
            }
            else
            {
                this.dataGrid_Cust.View.HideEditor();

                if (this.dataGrid_Cust.IsEnterKeyPressed)
                    this.dataGrid_Cust.StayCurrentCell(e);
            }
        }
        /// <summary>
        /// Acts only on Enter navigation after the window has loaded. MoveNextCell changes the
        /// column again, so this handler runs once more for each column it skips.
        /// </summary>
        private void dataGrid_Cust_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            if (!this.IsLoaded)
                return;

            if (!System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.Return) && !this.dataGrid_Cust.IsEnterKeyPressed)
                return;

            if (!IsTabStopColumn_Cust(e.NewColumn.FieldName))
                this.tableView_Cust.MoveNextCell();
        }
        /// <summary>
        /// Returns false for a field with no grid column, for a column whose AllowEditing is False
        /// and for main_yn. Every other column is a stop for Enter navigation.
        /// </summary>
        private bool IsTabStopColumn_Cust(string _fieldName)
        {
            bool isTabStopColumn = true;

            if (this.dataGrid_Cust.Columns[_fieldName] == null)
                return false;

            if ((DevExpress.Utils.DefaultBoolean)this.dataGrid_Cust.Columns[_fieldName].GetValue(DevExpress.Xpf.Grid.ColumnBase.AllowEditingProperty) == DevExpress.Utils.DefaultBoolean.False)
                isTabStopColumn = false;

            if (_fieldName == "main_yn")
                isTabStopColumn = false;

            return isTabStopColumn;
        }
        /// <summary>
        /// Keeps at most one main customer. Ticking main_yn on a row clears it on every other row,
        /// the placeholder included. Unticking is refused with a message, the old value is restored
        /// and the editor is hidden, so the main flag can move but not be removed here.
        /// </summary>
        private void tableView_Cust_CellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            if (e.Column.FieldName != "main_yn")
                return;

            DataRow drChanging = ((DataRowView)e.Row).Row;
            object NewValue = e.Value;

            if (NewValue == DBNull.Value)
            {
                NewValue = GVar.Db.GetDbNotNullValue(this.m_dtTable_Product_Buy.Columns[e.Column.FieldName].DataType);

                drChanging[e.Column.FieldName] = NewValue;
            }

            if (e.OldValue == NewValue || e.OldValue.Equals(NewValue))
                return;

            if ((bool)NewValue)
            {
                for (int i = 0; i < this.m_dtTable_Product_Buy.Rows.Count; i++)
                {
                    if (this.m_dtTable_Product_Buy.Rows[i] == drChanging)
                        continue;

                    this.m_dtTable_Product_Buy.Rows[i]["main_yn"] = 0;
                }

                m_bBuyTouch = true;
            }
            else
            {
                MessageBox.Show(Properties.Resources.Str05961, Properties.Resources.Str01055);
                drChanging[e.Column.FieldName] = e.OldValue;
                this.dataGrid_Cust.View.HideEditor();
            }

            // After the table-wide AcceptChanges, the last row, which is the placeholder, is set
            // back to Added so that CellValueChanged still treats it as the entry row.
            this.m_dtTable_Product_Buy.AcceptChanges();
            this.m_dtTable_Product_Buy.Rows[this.m_dtTable_Product_Buy.Rows.Count - 1].SetAdded();
        }
        /// <summary>
        /// The deletion is queued on the Dispatcher so that it runs after the button click has been
        /// processed.
        /// </summary>
        private void ButtonEditSettings_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(CellButtonClick));
        }
        /// <summary>
        /// Deletes the focused purchase customer after a Yes/No prompt. A negative handle or the
        /// placeholder row does nothing.
        /// </summary>
        private void CellButtonClick()
        {
            int currentHandle;
            bool isMainYn = false;

            if (this.dataGrid_Cust.View.FocusedRowHandle < 0)
                return;

            currentHandle = this.dataGrid_Cust.View.FocusedRowHandle;
            DataRow dr = ((DataRowView)this.dataGrid_Cust.GetRow(currentHandle)).Row;

            if (dr["ccode"].ToString() == "-1")
                return;

            if (MessageBox.Show(Properties.Resources.Str05946, Properties.Resources.Str05960, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                return;

            if ((bool)dr["main_yn"])
                isMainYn = true;

            GVar.Db.DataRowDelete(this.m_dtTable_Product_Buy, dr["ccode"].ToString());
            // Example: with rows [A main, B, placeholder], deleting A leaves two rows, so B
            // becomes main. Deleting the only customer leaves just the placeholder, and no row is
            // flagged.
            if (isMainYn && this.m_dtTable_Product_Buy.Rows.Count > 1)
                this.m_dtTable_Product_Buy.Rows[0]["main_yn"] = true;

            //3) 입력값 대한정의
            this.m_dtTable_Product_Buy.AcceptChanges();
            // Same as in the CellValueChanging handler: the placeholder must stay Added after
            // AcceptChanges.
            this.m_dtTable_Product_Buy.Rows[this.m_dtTable_Product_Buy.Rows.Count - 1].SetAdded();
            this.dataGrid_Cust.View.Focus();

            m_bBuyTouch = true;
        }
        /// <summary>
        /// SelectAll is queued so that it runs after the editor has shown, and typing then replaces
        /// the whole cell text.
        /// </summary>
        private void tableView_Cust_ShownEditor(object sender, EditorEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                e.Editor.SelectAll();

            }));
        }

        #endregion [구매처]

        #region [등록]
        /// <summary>
        /// A checked auto box disables its price box. Unchecked or indeterminate boxes fail the ==
        /// true test and leave the box enabled.
        /// </summary>
        private void SetPriceEnabel()
        {
            // 매출단가 및 매입단가 활성/비활성화
            if (chkSaleAuto.IsChecked == true)
                txtSalePrice.IsEnabled = false;
            else
                txtSalePrice.IsEnabled = true;

            if (chkBuyAuto.IsChecked == true)
                txtBuyPrice.IsEnabled = false;
            else
                txtBuyPrice.IsEnabled = true;
        }
        /// <summary>
        /// A left double-click copies the focused row's norm into txtNorm. It does nothing when no
        /// row is focused or norm is empty.
        /// </summary>
        private void dataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Left)
                return;

            DataRowView dr = this.dataGrid.GetRow(this.dataGrid.View.FocusedRowHandle) as DataRowView;
            if (dr == null || dr["norm"].ToString() == "")
                return;

            txtNorm.Text = dr["norm"].ToString();
        }


        /// <summary>
        /// Sets m_bProductSetChange to false when any sale_d or buy_d row refers to the product. It
        /// never sets the flag to true.
        /// </summary>
        private void FindSaleBuyRecord(string _code)
        {
            // 매입/매출 기록이 존재하는지 CHECK
            string sFilter = " pcode = " + _code;
            if (GVar.Db.GetRowCount("sale_d", sFilter) > 0 || GVar.Db.GetRowCount("buy_d", sFilter) > 0)
            {
                m_bProductSetChange = false;
            }
        }

        /// <summary>
        /// Opens the edit-log report as an MDI child for the code and name in m_dtTable's first
        /// row, and then closes this window. The row is read before Close.
        /// </summary>
        private void btnProductEditLog_Click(object sender, RoutedEventArgs e)
        {
            ProductEditLogReportUC report = (ProductEditLogReportUC)((MainWindow)Application.Current.MainWindow).MdiChildShow(new ProductEditLogReportUC());
            report.SetResult(Int32.Parse(m_dtTable.Rows[0]["code"].ToString()), m_dtTable.Rows[0]["name"].ToString());

            this.Close();
        }
        #endregion

        /// <summary>
        /// Builds a two-column name/content table describing this form's settings. Several keys
        /// carry an m_iMode suffix, so each mode has its own values. On any exception, a message is
        /// shown and null is returned.
        /// </summary>
        private DataTable GetConfigValueResult()
        {
            try
            {
                DataTable returnTable = new DataTable();
                DataColumn SST_NAME = null;
                SST_NAME = new DataColumn("name", typeof(string));
                returnTable.Columns.Add(SST_NAME);
                SST_NAME = new DataColumn("content", typeof(string));
                returnTable.Columns.Add(SST_NAME);

                returnTable.Rows.Add(new object[] { Properties.Resources.Str00286, m_cfgForm.GetValue("chkCode1Auto", true.ToString()) });
                returnTable.Rows.Add(new object[] { Properties.Resources.Str00082 + Properties.Resources.Str02871, m_cfgForm.GetValue("chkBCodeSkip_" + m_iMode.ToString(), false.ToString()) });
                returnTable.Rows.Add(new object[] { Properties.Resources.Str02869, m_cfgForm.GetValue("chkBcodeAuto", false.ToString()) });
                returnTable.Rows.Add(new object[] { Properties.Resources.Str02872, m_cfgForm.GetValue("chkBCodeChkDGT", false.ToString()) });
                returnTable.Rows.Add(new object[] { Properties.Resources.Str03054, GVar.ConfigDB.GetValue("상품모든사업장적용(세트)_" + m_iMode.ToString(), false.ToString() )});
                returnTable.Rows.Add(new object[] { Properties.Resources.Str02909, m_cfgForm.GetValue("chkHidePrice", false.ToString()) });
                returnTable.Rows.Add(new object[] { Properties.Resources.Str01368 + Properties.Resources.Str02874, m_cfgForm.SetValue("chkSaleAuto_" + m_iMode.ToString(), true.ToString()) });
                returnTable.Rows.Add(new object[] { Properties.Resources.Str01365 + Properties.Resources.Str02874, m_cfgForm.SetValue("chkBuyAuto_" + m_iMode.ToString(), true.ToString()) });

                return returnTable;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return null;
            }
        }

        #region BRIDGE_집게전용
        /// <summary>
        /// Runs only when AddonMarsaYn is set. It rebuilds the set-item grid from the product codes
        /// in m_sSetProd_Add, using each product's prices for the login office from product_d.
        /// </summary>
        private void SetProdAuto()
        {
            if (!GVar.ConfigDB.AddonMarsaYn) return;

            String sSql = String.Empty;

            // The @RNUM user variable is reset to 0 by the joined subquery b and counts up per
            // row, so child_seq comes out as 1, 2, 3 in result order. buytotal and saletotal start
            // at 0.
            sSql = "SELECT a.*, @RNUM:= @RNUM + 1 as child_seq FROM";
            sSql += " (SELECT";
            sSql += " m.code as child_pcode, m.name, m.norm, d.buyprice, d.saleprice, m.code1, m.code2,";
            sSql += " (0 * d.buyprice) as buytotal,";
            sSql += " (0 * d.saleprice) as saletotal,";
            sSql += " m.data_created, m.data_creator, m.data_updated, m.data_updater";
            sSql += " FROM product_m AS m";
            sSql += " INNER JOIN product_d AS d ON m.code = d.pcode AND d.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            sSql += " WHERE";
            sSql += " m.code IN ( " + m_sSetProd_Add + ")";
            sSql += "  ) AS a";
            sSql += " , (select @RNUM:= 0) AS b";
            

            if (this.m_dtTable_ProductSet != null)
                this.m_dtTable_ProductSet.Dispose();

            this.m_dtTable_ProductSet = GVar.Db.GetDataTable(sSql);
            DataColumn dtC = null;

            // Rows added later get parent_pcode -1 and child_qty 1 by default.
            dtC = new DataColumn("parent_pcode", Type.GetType("System.Int32"));
            dtC.DefaultValue = -1;
            this.m_dtTable_ProductSet.Columns.Add(dtC);

            dtC = new DataColumn("child_qty", Type.GetType("System.Int32"));
            dtC.DefaultValue = 1;
            this.m_dtTable_ProductSet.Columns.Add(dtC);

            this.dataGrid.ItemsSource = m_dtTable_ProductSet;

            if (m_iMode == 1)
                AddEmptyRow_ProductSet();
        }
        #endregion

        #region sRetrunCode - 다른 SCREEN에서 호출에 의한 코드값 리턴 전용 PROPERTY
        /// <summary>
        /// Exposes Code for reading and writing under this name.
        /// </summary>
        public string sRetrunCode
        {
            get { return Code; }
            set { Code = value; }
        }
        #endregion

        #region [제외대상업체]
        /// <summary>
        /// Same Enter handling as tableView_Cust_PreviewKeyDown, applied to the excluded-customer
        /// grid.
        /// </summary>
        private void tableView_Cust_Except_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key != Key.Return)
                return;

            if (this.dataGrid_Cust_Except.View.ActiveEditor == null)
                return;

            if (!new string[] { "cname" }.Contains(this.dataGrid_Cust_Except.CurrentColumn.FieldName))
                return;

            string sOldValue = string.Empty;
            string sNewValue = string.Empty;

            if (this.dataGrid_Cust_Except.GetFocusedValue() != null)
                sOldValue = this.dataGrid_Cust_Except.GetFocusedValue().ToString();

            if (this.dataGrid_Cust_Except.View.ActiveEditor != null && this.dataGrid_Cust_Except.View.ActiveEditor.EditValue != null)
                sNewValue = this.dataGrid_Cust_Except.View.ActiveEditor.EditValue.ToString();

            if (sOldValue == string.Empty && sNewValue == string.Empty)
            {
                this.dataGrid_Cust_Except.View.ActiveEditor.EditValue = 1;
                this.dataGrid_Cust_Except.View.ActiveEditor.EditValue = string.Empty;
            }
        }
        /// <summary>
        /// Mirrors tableView_Cust_CellValueChanged for the excluded-customer table. except_yn is
        /// left to the CellValueChanging handler, and committing cname on the Added placeholder
        /// appends a new placeholder.
        /// </summary>
        private void tableView_Cust_Except_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            if (e.Column.FieldName == "except_yn")
                return;

            object NewValue = e.Value;
            DataRow dr = ((DataRowView)e.Row).Row;

            if (NewValue == DBNull.Value)
            {
                NewValue = GVar.Db.GetDbNotNullValue(this.m_dtTable_Product_Except.Columns[e.Column.FieldName].DataType);


                dr[e.Column.FieldName] = NewValue;

            }

            if (e.OldValue == NewValue || e.OldValue.Equals(NewValue))
                return;
            int rowIndex = this.dataGrid_Cust_Except.GetListIndexByRowHandle(e.RowHandle); //라인선택

            //신규행일 경우
            if (dr.RowState == DataRowState.Added)
            {
                if (e.Column.FieldName != "cname")
                    return;

                AddEmptyExceptRow();

            }
            else if (dr.RowState == DataRowState.Unchanged)
            {
                //신규행에 값이 있으면 EndEdit
                //Version매개변수를 지정합니다.
                //서로 다른 버전의 두 개의 행 상태 유형에서 선택할 수 있습니다.
                //다른 버전의 경우 Original 값을 보존하고
                //또 다른 Current 값에 현재 데이터를 보존합니다.
                if (dr.HasVersion(DataRowVersion.Proposed))
                {
                    dr.EndEdit();
                }

            }

            dr.AcceptChanges();
        }
        /// <summary>
        /// On the excluded-customer placeholder, only cname can be edited.
        /// </summary>
        private void tableView_Cust_Except_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            if (((DataRowView)e.Row)["ccode"].ToString() == "-1" && e.Column.FieldName != "cname")
            {
                e.Cancel = true;
                return;
            }
        }
        /// <summary>
        /// Keeps at most one row with except_yn set. Ticking one row clears every other row;
        /// unticking is refused and the old value is restored. The placeholder is then set back to
        /// Added.
        /// </summary>
        private void tableView_Cust_Except_CellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            if (e.Column.FieldName != "except_yn")
                return;

            DataRow drChanging = ((DataRowView)e.Row).Row;
            object NewValue = e.Value;

            if (NewValue == DBNull.Value)
            {
                NewValue = GVar.Db.GetDbNotNullValue(this.m_dtTable_Product_Except.Columns[e.Column.FieldName].DataType);

                drChanging[e.Column.FieldName] = NewValue;
            }

            if (e.OldValue == NewValue || e.OldValue.Equals(NewValue))
                return;

            if ((bool)NewValue)
            {
                for (int i = 0; i < this.m_dtTable_Product_Except.Rows.Count; i++)
                {
                    if (this.m_dtTable_Product_Except.Rows[i] == drChanging)
                        continue;

                    this.m_dtTable_Product_Except.Rows[i]["except_yn"] = 0;
                }

                m_bExcept = true;
            }
            else
            {
                MessageBox.Show(Properties.Resources.Str05961, Properties.Resources.Str01055);
                drChanging[e.Column.FieldName] = e.OldValue;
                this.dataGrid_Cust_Except.View.HideEditor();
            }

            this.m_dtTable_Product_Except.AcceptChanges();
            this.m_dtTable_Product_Except.Rows[this.m_dtTable_Product_Except.Rows.Count - 1].SetAdded();
        }

        private void tableView_Cust_Except_ShownEditor(object sender, EditorEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                e.Editor.SelectAll();

            }));
        }
        /// <summary>
        /// Loads the excluded customers of this product. Unlike the purchase query, it filters on
        /// the customer's office (b.ocode) and returns that value as ocode. The ccode key and
        /// COPY-mode flag work as in LoadCustBuyTable.
        /// </summary>
        private void LoadExceptTable()
        {
            string sSql = " select ";
            sSql += " b.comp_alias as cname, b.ocode, a.pcode, a.ccode, b.code1,";
            sSql += " a.except_yn ";
            sSql += " from product_e_customer as a ";
            sSql += " inner join customers as b on a.ccode = b.code ";
            sSql += " where ";
            sSql += " a.pcode = " + this.Code;
            sSql += " and b.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            sSql += " order by a.except_yn desc";

            if (m_dtTable_Product_Except != null)
                m_dtTable_Product_Except.Dispose();

            m_dtTable_Product_Except = GVar.Db.GetDataTable(sSql);
            GVar.Db.CreateTablePrimaryKey(m_dtTable_Product_Except, new string[] { "ccode" });

            //1) 입력값 대한정의
            dataGrid_Cust_Except.ItemsSource = m_dtTable_Product_Except;

            if (m_saveMode == SaveMode.COPY)
            {
                if (m_dtTable_Product_Except.Rows.Count > 0)
                {
                    m_bExcept = true;
                }
            }

            //2) 값을 추가하여 준다.
            AddEmptyExceptRow();
        }
        /// <summary>
        /// Appends the excluded-customer placeholder with ccode -1 and except_yn 0, and with pcode
        /// set the same way as the purchase placeholder.
        /// </summary>
        private void AddEmptyExceptRow()
        {
            DataRow dr = m_dtTable_Product_Except.NewRow();

            dr["cname"] = string.Empty;
            dr["ocode"] = GVar.LoginUser.OfficeCode;

            if (m_saveMode == SaveMode.ADDNEW)
            {
                dr["pcode"] = -1;
            }
            else
            {
                dr["pcode"] = this.Code;
            }

            dr["ccode"] = -1;
            dr["except_yn"] = 0;

            m_dtTable_Product_Except.Rows.Add(dr);
        }
        /// <summary>
        /// Works like GridColumn_CoName_Validate, but the search runs in SALE mode and the main
        /// flag is except_yn.
        /// </summary>
        private void GridColumn_CoName_Except_Validate(object sender, GridCellValidationEventArgs e)
        {
            CustomersFindWindow.Params prms = new CustomersFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            prms.IsAllowAddNew = true;
            prms.Ocode = GVar.LoginUser.OfficeCode;
            prms.BizMode = BizMode.SALE;
            prms.IsAllowAddNew = true;

            DataRow dr = TableBase.ShowFindWindow(new CustomersTable.DataFind(), prms, Window.GetWindow(this));

            if (dr != null)
            {
                DataRow currentRow = ((DataRowView)e.Row).Row;
                if (this.m_dtTable_Product_Except.Rows.Find(dr["code"]) != null)
                {
                    e.IsValid = false;
                    e.ErrorContent = Properties.Resources.Str05959;
                    MsgBox.ShowInformation(e.ErrorContent.ToString(), "");
                    return;
                }

                currentRow["ccode"] = dr["code"];
                currentRow["code1"] = dr["code1"];
                // Every customer picked in this grid starts with except_yn set to 1, and the
                // other rows are cleared.
                foreach (DataRow otherRow in this.m_dtTable_Product_Except.Rows)
                {
                    if (otherRow != currentRow) otherRow["except_yn"] = 0;
                }
                currentRow["except_yn"] = 1;
                this.dataGrid_Cust_Except.View.ActiveEditor.EditValue = dr["comp_name"];

                m_bExcept = true;
            }
            else
            {
                this.dataGrid_Cust_Except.View.HideEditor();

                if (this.dataGrid_Cust_Except.IsEnterKeyPressed)
                    this.dataGrid_Cust_Except.StayCurrentCell(e);
            }
        }
        #endregion
        #endregion
    }
}
