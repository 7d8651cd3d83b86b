/*
 * Manages the window's exception-customer grid and its open-market product-code links, from
 * loading through editing to saving. LoadExceptTable reads product_e_customer rows for the product
 * and the login office into m_dtTable_Product_Except. The grid handlers keep a trailing
 * placeholder row with ccode -1 for typing a new customer, and clear except_yn on the other rows
 * whenever one row is checked. DbSaveExcept later copies the real rows and writes them with
 * Mutil_Insert or Mutil_Update, depending on m_saveMode. For open-market links, LoadOmProductTable
 * reads om_prod_link into m_dtTable_Product_Om, RefreshDataOmProduct spreads it into text boxes
 * and three per-key grid tables, AssignData_Om_New merges the grids back, and DbSaveOm writes the
 * result, while m_bExcept and m_bOmTouch record edits in each area.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Input;

using MjLib;
using MjLib.DB;
using MjWpfForms.ZipCode;
using J3Main.DbObject;
using System.Data.Common;
using System.Windows.Interop;
using System.Windows.Controls;
using System.Drawing.Imaging;
using System.Xml.Linq;
using DevExpress.Xpf.Grid;
using PdfSharp;


namespace J3Main
{
    /// <summary>
    /// 상품 정보 추가 / 수정 / 복사 하는 윈도우.
    /// </summary>
    public partial class ProductSaveWindow : Window
    {
        /// <summary>
        /// Acts only on Enter in the cname column while an editor is open. When both the focused
        /// cell value and the editor value are empty, it writes 1 and then an empty string into the
        /// editor, so the editor goes through a value change while still ending empty.
        /// </summary>
        private void tableView_Cust_Except_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key != Key.Return)
                return;
            if (dataGrid_Cust_Except.View.ActiveEditor == null)
                return;
            // Any column other than cname keeps the grid's default Enter behaviour.
            if ((new string[] { "cname" }).Contains(dataGrid_Cust_Except.CurrentColumn.FieldName) == false)
                return;
            string sGetFocusedValue = string.Empty;
            string sEditor_EditValue = string.Empty;
            if (dataGrid_Cust_Except.GetFocusedValue() != null)
                sGetFocusedValue = dataGrid_Cust_Except.GetFocusedValue().ToString();
            if (dataGrid_Cust_Except.View.ActiveEditor != null && dataGrid_Cust_Except.View.ActiveEditor.EditValue != null)
                sEditor_EditValue = dataGrid_Cust_Except.View.ActiveEditor.EditValue.ToString();
            if (sGetFocusedValue == string.Empty && sEditor_EditValue == string.Empty)
            {
                dataGrid_Cust_Except.View.ActiveEditor.EditValue = 1;
                dataGrid_Cust_Except.View.ActiveEditor.EditValue = string.Empty;
            }
        }

        private void txtInvPackQty_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        /// <summary>
        /// Commits ordinary cell edits. except_yn is skipped here because CellValueChanging handles
        /// it while the change is being made.
        /// </summary>
        private void tableView_Cust_Except_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            if(e.Column.FieldName == "except_yn") return;
            object value = e.Value;
            DataRow curDataRow = ((DataRowView)e.Row).Row;
            // A DBNull value is replaced by the non-null default that GVar.Db.GetDbNotNullValue
            // gives for the column's type, and that default is written back into the row before
            // the comparison below.
            if (value == DBNull.Value)
            {
                value = GVar.Db.GetDbNotNullValue(m_dtTable_Product_Except.Columns[e.Column.FieldName].DataType);
                curDataRow[e.Column.FieldName] = value;
            }

            // Nothing is committed when the value did not really change; both reference equality
            // and Equals are tried, so equal boxed values also return here.
            if (e.OldValue == value || e.OldValue.Equals(value)) return;
            int rowIndex = dataGrid_Cust_Except.GetListIndexByRowHandle(e.RowHandle);
            // Only the placeholder row is in the Added state. Edits to its other columns return
            // without accepting it, so it stays Added until cname is filled, and then a fresh
            // placeholder is appended below it.
            if(curDataRow.RowState == DataRowState.Added)
            {
                if (e.Column.FieldName != "cname") return;
                AddEmptyExceptRow();
            }
            else if(curDataRow.RowState == DataRowState.Unchanged && curDataRow.HasVersion(DataRowVersion.Proposed))
            {
                curDataRow.EndEdit();
            }
            // AcceptChanges leaves the edited row Unchanged, so the newly appended placeholder is
            // again the only Added row.
            curDataRow.AcceptChanges();
        }

        /// <summary>
        /// A row whose ccode is still -1 has no customer yet, so only its cname cell may be edited
        /// and editors for its other columns are cancelled.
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
        /// Handles only the except_yn checkbox, while the value is changing. Checking a row clears
        /// every other row and sets m_bExcept, so a check can move from one row to another but not
        /// be added alongside.
        /// </summary>
        private void tableView_Cust_Except_CellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            if(e.Column.FieldName != "except_yn") return;
            DataRow curDataRow = ((DataRowView)e.Row).Row;
            object value = e.Value;

            if (value == DBNull.Value)
            {
                value = GVar.Db.GetDbNotNullValue(m_dtTable_Product_Except.Columns[e.Column.FieldName].DataType);
                curDataRow[e.Column.FieldName] = value;
            }

            if (e.OldValue == value || e.OldValue.Equals(value)) return;

            if ((bool)value)
            {
                for (int i = 0; i < m_dtTable_Product_Except.Rows.Count; i++)
                {
                    // Only one row may have except_yn set. This loop clears every other row of the
                    // table.
                    if (m_dtTable_Product_Except.Rows[i] != curDataRow) m_dtTable_Product_Except.Rows[i]["except_yn"] = 0;
                }
                m_bExcept = true;
            }
            else
            {
                // Unchecking is refused: after the message, the old value is restored and the
                // editor is hidden. A checked row can therefore only lose its check when another
                // row is checked.
                MessageBox.Show(Properties.Resources.Str05961, Properties.Resources.Str01055);

                curDataRow[e.Column.FieldName] = e.OldValue;
                dataGrid_Cust_Except.View.HideEditor();
            }

            // AcceptChanges turns every row Unchanged, including the placeholder, so the last row
            // is marked Added again. CellValueChanged relies on that row being the Added one.
            m_dtTable_Product_Except.AcceptChanges();
            m_dtTable_Product_Except.Rows[m_dtTable_Product_Except.Rows.Count - 1].SetAdded();
        }

        private void tableView_Cust_Except_ShownEditor(object sender, EditorEventArgs e)
        {
            // SelectAll is queued on the Dispatcher rather than called in the event itself, so it
            // runs after the editor is shown; typing then replaces the whole cell text.
            Dispatcher.BeginInvoke(new Action(() => { e.Editor.SelectAll(); }));
        }

        /// <summary>
        /// Reloads the exception-customer table for the current product. Code is parsed with
        /// int.TryParse, so a non-numeric Code gives pcode 0. The query is built from two integers,
        /// and except_yn descending puts checked rows first.
        /// </summary>
        private void LoadExceptTable()
        {
            int pcode;
            int.TryParse(Code, out pcode);

            // e수발주 중지 예외적용 거래처 추가 해줌.
            string sql = " select ";
            sql += " b.comp_alias as cname, b.ocode, a.pcode, a.ccode, b.code1,";
            sql += " a.except_yn ";
            sql += " from product_e_customer as a ";
            sql += " inner join customers as b on a.ccode = b.code ";
            sql += " where ";
            sql += " a.pcode = " + pcode.ToString();
            sql += " and b.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            sql += " order by a.except_yn desc";

            // Any previously loaded table is disposed before the field is replaced.
            if (m_dtTable_Product_Except != null) m_dtTable_Product_Except.Dispose();
            m_dtTable_Product_Except = GVar.Db.GetDataTable(sql, true);
            // ccode becomes the primary key. The duplicate check in
            // GridColumn_CoName_Except_Validate uses Rows.Find on it, and it allows only one
            // placeholder row with ccode -1.
            GVar.Db.CreateTablePrimaryKey(m_dtTable_Product_Except, new string[] { "ccode" });

            dataGrid_Cust_Except.ItemsSource = m_dtTable_Product_Except;

            // In copy mode, loaded exception rows already mark the exception data as changed
            // through m_bExcept.
            if (m_saveMode == SaveMode.COPY && m_dtTable_Product_Except.Rows.Count > 0)
            {
                m_bExcept = true;
            }

            // The placeholder is appended after binding. CellValueChanging and
            // CellButtonClick_Except re-mark the last row as Added, so it must stay at the end.
            AddEmptyExceptRow();
        }

        /// <summary>
        /// Builds the placeholder row: ccode -1 marks it as not yet tied to a customer, pcode is -1
        /// for a new product and Code otherwise, and except_yn starts at 0. Because ccode is the
        /// primary key, adding a second -1 row would raise a ConstraintException.
        /// </summary>
        private void AddEmptyExceptRow()
        {
            DataRow newDataRow = m_dtTable_Product_Except.NewRow();
            newDataRow["cname"] = "";
            newDataRow["ocode"] = GVar.LoginUser.OfficeCode;
            if (m_saveMode == SaveMode.ADDNEW)
                newDataRow["pcode"] = -1;
            else
                newDataRow["pcode"] = Code;
            newDataRow["ccode"] = -1;
            newDataRow["except_yn"] = 0;

            m_dtTable_Product_Except.Rows.Add(newDataRow);
        }

        /// <summary>
        /// Runs when a cname cell is committed. The entered text, or an empty string for null,
        /// seeds a customer search with the login office as Ocode and BizMode.SALE. A picked
        /// customer fills the row; otherwise the editor is closed.
        /// </summary>
        private void GridColumn_CoName_Except_Validate(object sender, GridCellValidationEventArgs e)
        {
            CustomersFindWindow.Params prms_CoName =
                new CustomersFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            prms_CoName.IsAllowAddNew = true;
            prms_CoName.Ocode = GVar.LoginUser.OfficeCode;
            prms_CoName.BizMode = BizMode.SALE;
            prms_CoName.IsAllowAddNew = true;

            DataRow foundRow = DbObject.TableBase.ShowFindWindow(new CustomersTable.DataFind(), prms_CoName, Window.GetWindow(this));
            if (foundRow != null)
            {
                #region 이미 등록된 거래처 인지 검사

                DataRow row = ((DataRowView)e.Row).Row;

                // The picked customer's code is looked up as a primary key. An existing match
                // marks the cell invalid and shows the message, so one customer never appears on
                // two rows.
                var resultRow = m_dtTable_Product_Except.Rows.Find(foundRow["code"]);
                if (resultRow != null)
                {
                    e.IsValid = false;
                    e.ErrorContent = Properties.Resources.Str05959;
                    MsgBox.ShowInformation(e.ErrorContent.ToString());
                    return;
                }
                #endregion

                // The customer's code and code1 are copied into the row. The row then becomes the
                // only checked one, as the loop below clears except_yn on all others.
                row["ccode"] = foundRow["code"];
                row["code1"] = foundRow["code1"];
                // A newly picked customer is checked at once. The other rows are cleared here.
                foreach (DataRow otherRow in m_dtTable_Product_Except.Rows)
                {
                    if (otherRow != row) otherRow["except_yn"] = 0;
                }
                row["except_yn"] = 1;

                // The editor text is replaced by the customer's comp_name. This cname change on
                // the Added row is what CellValueChanged uses to append the next placeholder.
                dataGrid_Cust_Except.View.ActiveEditor.EditValue = foundRow["comp_name"];
                m_bExcept = true;
            }
            else
            {
                dataGrid_Cust_Except.View.HideEditor();
                // When Enter led to this validation and no customer was chosen, the focus stays on
                // the same cell.
                if (dataGrid_Cust_Except.IsEnterKeyPressed)
                {
                    dataGrid_Cust_Except.StayCurrentCell(e);
                }
            }
        }

        private void dataGrid_Cust_Except_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            // Acts only after the window is loaded and only while Enter is moving the focus.
            // Columns that IsTabStopColumn rejects are passed over by moving to the next cell.
            if (!IsLoaded) return;
            if (!Keyboard.IsKeyDown(Key.Return) && !dataGrid_Cust_Except.IsEnterKeyPressed) return;
            if (!IsTabStopColumn((e.NewColumn as ColumnBase).FieldName))
                tableView_Cust_Except.MoveNextCell();
        }

        private void chkEord_infinite_Stock_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            GMod.MsgDevelopmentNumber(sender, "#22119");
        }

        private void chkEord_IsBoxOnlyOrd_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            GMod.MsgDevelopmentNumber(sender, "#23699");
        }

        /// <summary>
        /// Saves the exception customers in one batch. dtPre takes its columns from a
        /// product_e_customer query filtered to pcode -1. Each row whose ccode is not -1 is copied
        /// into it through GetNewRow, with pcode from _boxCode when given and Code otherwise.
        /// </summary>
        private void DbSaveExcept(string _boxCode = null)
        {
            string sql = string.Empty;
            DataTable dtPre = null;
            if (m_dtTable_Product_Except == null) return;
            sql = "select * from product_e_customer where pcode = -1";
            dtPre = GVar.Db.GetDataTable(sql);
            if (dtPre == null) return;
            for (int i = 0; i < m_dtTable_Product_Except.Rows.Count; i++)
            {
                DataRow dr = m_dtTable_Product_Except.Rows[i];
                // The placeholder is skipped by its ccode of -1. The unboxing cast requires ccode
                // to be stored as Int32.
                if ((int)dr["ccode"] != -1)
                {
                    DataRow drPre = m_dbObject_Product_Except.GetNewRow(dtPre);
                    drPre["ocode"] = GVar.LoginUser.OfficeCode;
                    if (_boxCode == null)
                        drPre["pcode"] = Code;
                    else
                        drPre["pcode"] = _boxCode;
                    drPre["ccode"] = dr["ccode"];
                    drPre["except_yn"] = dr["except_yn"];
                    drPre["data_creator"] = GVar.LoginUser.UserCode;
                    drPre.AcceptChanges();
                }
            }
            if (dtPre.Rows.Count > 0)
            {
                // ADDNEW and COPY insert the rows, while other modes update them. On failure a
                // message is shown and the method returns.
                if (m_saveMode == SaveMode.ADDNEW || m_saveMode == SaveMode.COPY)
                {
                    if (!m_dbObject_Product_Except.Mutil_Insert(dtPre))
                    {
                        MessageBox.Show("e수발주 중지 예외 거래처 저장에 실패하였습니다.", Properties.Resources.Str01055);
                        return;
                    }
                }
                else
                {
                    if (!m_dbObject_Product_Except.Mutil_Update(dtPre))
                    {
                        MessageBox.Show("e수발주 중지 예외 거래처 저장에 실패하였습니다.", Properties.Resources.Str01055);
                        return;
                    }
                }
            }
            else
            {
                // except customer가 하나도 없을 경우... 삭제 쿼리 결과 테이블 가져오기.
                if (m_saveMode == SaveMode.EDIT)
                {
                    m_dbObject.GetBeforeTable = ProductTable.GetDeleteQueryResult("product_e_customer", int.Parse(Code), 0, 0);
                    m_dbObject_Product_Except.Mutil_Delete(int.Parse(Code), GVar.LoginUser.OfficeCode, -1);      // 예외 거래처가 할나도 없으면 -1 하나만 남음.
                    if (m_dbObject.GetBeforeTable != null && m_dbObject.GetBeforeTable.Rows.Count > 0)
                    {
                        m_dbObject.WriteDeletedLog(m_dbObject.GetBeforeTable, "product_e_customer");
                    }
                }
            }
        }

        #region CellButtonClick
        /// <summary>
        /// Deletes the focused exception row after a Yes/No confirmation. Negative row handles and
        /// the placeholder row are ignored.
        /// </summary>
        private void CellButtonClick_Except()
        {
            int iSelectedRow;
            bool bExceptCust = false;

            if (dataGrid_Cust_Except.View.FocusedRowHandle < 0)
                return;

            iSelectedRow = dataGrid_Cust_Except.View.FocusedRowHandle;
            // The focused row handle is resolved to its data row through the grid.
            DataRow row = ((DataRowView)dataGrid_Cust_Except.GetRow(iSelectedRow)).Row;

            if (row["ccode"].ToString() == "-1") return;

            if (MessageBox.Show(Properties.Resources.Str05946, "중지 예외 거래처", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No) return;

            // The check state is read before the row is removed, so it can be moved to another row
            // afterwards.
            if (Convert.ToBoolean(row["except_yn"]))
                bExceptCust = true;

            GVar.Db.DataRowDelete(m_dtTable_Product_Except, row["ccode"].ToString());

            // If the deleted row was the checked one and more than one row is left, Rows[0] is
            // checked instead. A table holding only the placeholder keeps nothing checked.
            if (bExceptCust == true && m_dtTable_Product_Except.Rows.Count > 1)
                m_dtTable_Product_Except.Rows[0]["except_yn"] = true;

            m_dtTable_Product_Except.AcceptChanges();
            // As in CellValueChanging, AcceptChanges is followed by re-marking the last row, the
            // placeholder, as Added.
            m_dtTable_Product_Except.Rows[m_dtTable_Product_Except.Rows.Count - 1].SetAdded();

            dataGrid_Cust_Except.View.Focus();

            m_bExcept = true;
        }
        #endregion

        private void ButtonEditSettings_DefaultButtonClick_Except(object sender, RoutedEventArgs e)
        {
            // The deletion is queued on the Dispatcher instead of running inside the button's
            // click event.
            Dispatcher.BeginInvoke(new Action(CellButtonClick_Except));
        }

        private void chkEord_Stop_yn_Click(object sender, RoutedEventArgs e)
        {
            // dpExcept follows the stop checkbox only when GVar.ConfigDB.AddonBeng9292 is on;
            // otherwise its visibility is left unchanged.
            if (GVar.ConfigDB.AddonBeng9292)
            {
                if (chkEord_Stop_yn.IsChecked == true) dpExcept.Visibility = Visibility.Visible;
                else dpExcept.Visibility = Visibility.Collapsed;
            }
        }

        private void btnRenlevikFindrcpersalarycode_Click(object sender, RoutedEventArgs e)
        {
            // The dialog gets the label's text and this window's owner. Only a true dialog result
            // copies its five result values into the first row of m_dtTable before
            // LoadRenlevikRcpersalaryTable is called.
            RenlevikRcpersalarycodeList WrdRenlevikRcpersalarycodeList = new RenlevikRcpersalarycodeList(labMdeqbrandName.Content.ToString());
            WrdRenlevikRcpersalarycodeList.Owner = Owner;
            if (WrdRenlevikRcpersalarycodeList.ShowDialog() == true)
            {
                m_dtTable.Rows[0]["rcpersalarycode"] = WrdRenlevikRcpersalarycodeList.resultrcpersalarycode;
                m_dtTable.Rows[0]["adtstadd"] = WrdRenlevikRcpersalarycodeList.resultadtstadd;
                m_dtTable.Rows[0]["mxcprc"] = WrdRenlevikRcpersalarycodeList.resultmxcprc;
                m_dtTable.Rows[0]["beforeadtstadd"] = WrdRenlevikRcpersalarycodeList.resultbeforeadtstadd;
                m_dtTable.Rows[0]["beforemxcprc"] = WrdRenlevikRcpersalarycodeList.resultbeforemxcprc;
                LoadRenlevikRcpersalaryTable();
            }
        }

        private void txtBuyprice_GotFocus(object sender, RoutedEventArgs e)
        {
            // Without IsEditBuyPrice permission, entering the buy-price box shows a message and
            // moves focus to txtSaleprice, so the box cannot stay focused for typing.
            if (!GVar.Auth.IsEditBuyPrice)
            {
                MessageBox.Show("매입가 수정권한이 없습니다.");
                txtSaleprice.Focus();
                return;
            }
        }

        /// <summary>
        /// Reads every om_prod_link row for the product, joined to its om_sitekey store name and
        /// ordered by om_key. pcode comes from int.TryParse, so a non-numeric Code queries pcode 0.
        /// </summary>
        private void LoadOmProductTable()
        {
            int pcode;
            int.TryParse(Code, out pcode);

            string query = " SELECT l.om_key, l.key_code, l.pcode, l.om_pcode, l.om_opcode ";

            query += " , s.store_name ";

            query += " FROM om_prod_link AS l";
            query += " INNER JOIN om_sitekey AS s ON l.key_code = s.code";
            query += " WHERE ";
            query += " l.pcode = " + pcode.ToString();
            query += " ORDER BY l.om_key";

            if (m_dtTable_Product_Om != null) m_dtTable_Product_Om.Dispose();
            m_dtTable_Product_Om = GVar.Db.GetDataTable(query);
            
            // A null result shows an error and returns before RefreshDataOmProduct. The field
            // stays null, and DbSaveOm returns early when it sees that.
            if (m_dtTable_Product_Om == null)
            {
                MessageBox.Show("오픈마켓 상품정보 가져오기가 실패하였습니다.", Properties.Resources.Str01055);
                return;
            }

            // m_bOmTouch starts false and is set only for a copy that has existing links, as
            // loading itself is not an edit.
            m_bOmTouch = false;
            if (m_saveMode == SaveMode.COPY && m_dtTable_Product_Om.Rows.Count > 0)
            {
                m_bOmTouch = true;
            }

            RefreshDataOmProduct();
        }

        /// <summary>
        /// 오픈마켓 상품 데이타 표시.
        /// </summary>
        private void RefreshDataOmProduct()
        {
            // Each loaded row fills the product-code and option-code text-box pair chosen by its
            // om_key, from 1 to 6. Other keys are skipped, and when several rows share a key the
            // last one's values stay in the boxes.
            for (int i = 0; i < m_dtTable_Product_Om.Rows.Count; ++i)
            {
                DataRow row = m_dtTable_Product_Om.Rows[i];

                string sPcode = row["om_pcode"].ToString();
                string sOpcode = row["om_opcode"].ToString();

                int key = (int)row["om_key"];
                switch(key)
                {
                    case 1:
                        txtNaverPcode.Text = sPcode;
                        txtNaverOPcode.Text = sOpcode;
                        break;

                    case 2:
                        txtGmarketPcode.Text = sPcode;
                        txtGmarketOPcode.Text = sOpcode;
                        break;

                    case 3:
                        txt11stPcode.Text = sPcode;
                        txt11stOPcode.Text = sOpcode;
                        break;

                    case 4:
                        txtInterparkPcode.Text = sPcode;
                        txtInterparkOPcode.Text = sOpcode;
                        break;

                    case 5:
                        txtWmpPcode.Text = sPcode;
                        txtWmpOPcode.Text = sOpcode;
                        break;

                    case 6:
                        txtCpPcode.Text = sPcode;
                        txtCpOPcode.Text = sOpcode;
                        break;
                }
            }

            // Keys 1, 3 and 6 also get their own grid tables. Each gets a copy of its matching
            // rows, or an empty clone with the same columns when none exist, so grid edits do not
            // touch m_dtTable_Product_Om until AssignData_Om_New merges them.
            var naverFindRows = m_dtTable_Product_Om.Select("om_key = 1");
            m_dtTable_Product_Naver = naverFindRows.Length != 0 ? naverFindRows.CopyToDataTable() : m_dtTable_Product_Om.Clone();
            var _11stFindRows = m_dtTable_Product_Om.Select("om_key = 3");
            m_dtTable_Product_11st = _11stFindRows.Length != 0 ? _11stFindRows.CopyToDataTable() : m_dtTable_Product_Om.Clone();
            var coupFindRows = m_dtTable_Product_Om.Select("om_key = 6");
            m_dtTable_Product_Coupang = coupFindRows.Length != 0 ? coupFindRows.CopyToDataTable() : m_dtTable_Product_Om.Clone();

            dataGrid_Naver.ItemsSource = m_dtTable_Product_Naver.DefaultView;
            dataGrid_11st.ItemsSource = m_dtTable_Product_11st.DefaultView;
            dataGrid_Coupang.ItemsSource = m_dtTable_Product_Coupang.DefaultView;

            // Each grid table then gets an entry row from AddEmptyOpenMarketRow, built from its
            // key and the storeListMap entry for that key.
            AddEmptyOpenMarketRow(m_dtTable_Product_Naver, 1, storeListMap[1]);
            AddEmptyOpenMarketRow(m_dtTable_Product_11st, 3, storeListMap[3]);
            AddEmptyOpenMarketRow(m_dtTable_Product_Coupang, 6, storeListMap[6]);
        }

        /// <summary>
        /// 오픈마켓 정보를 로드한 테이블로 부터 할당.
        /// </summary>
        /// <returns>할당여부.</returns>
        private bool AssignData_Om()
        {
            try
            {
                int rowIndex = 0; // 코드에 맞는 로우 인덱스.
                // Walks txtOpenArray in pairs: element i is a product-code box whose Tag holds the
                // om_key, and i + 1 is its option-code box. rowIndex is the next table row to
                // fill. A row is filled when its om_key matches the Tag, or when the box has text;
                // then the pair's values are assigned through ChangedAssign and rowIndex advances.
                for (int i = 0; i < txtOpenArray.Length; i += 2)
                {
                    // 오픈마켓 로우가 1개 이상, 입력된 오픈마켓 텍스트 모두 입력되었는지 체크.
                    if (m_dtTable_Product_Om.Rows.Count > 0 && rowIndex != m_dtTable_Product_Om.Rows.Count)
                    {
                        DataRow row = m_dtTable_Product_Om.Rows[rowIndex];

                        if (row["om_key"].ToString().Equals(txtOpenArray[i].Tag))
                        {
                            DbObject.TableBase.ChangedAssign(row, "om_key", txtOpenArray[i].Tag);
                            DbObject.TableBase.ChangedAssign(row, "pcode", Code);
                            DbObject.TableBase.ChangedAssign(row, "om_pcode", txtOpenArray[i].Text);
                            DbObject.TableBase.ChangedAssign(row, "om_opcode", txtOpenArray[i + 1].Text);
                            
                            ++rowIndex;
                        }
                        else if (!String.IsNullOrEmpty(txtOpenArray[i].Text))
                        {
                            DbObject.TableBase.ChangedAssign(row, "om_key", txtOpenArray[i].Tag);
                            DbObject.TableBase.ChangedAssign(row, "pcode", Code);
                            DbObject.TableBase.ChangedAssign(row, "om_pcode", txtOpenArray[i].Text);
                            DbObject.TableBase.ChangedAssign(row, "om_opcode", txtOpenArray[i + 1].Text);

                            ++rowIndex;
                        }
                    }
                    // 다음 줄에 텍스트 정보가 빈칸이 아니면서 지금이 최소한 2개 이상의 줄에 입력할 텍스트 박스가 있을때.
                    // 오픈마켓 상품코드 추가.
                    if (i + 2 != txtOpenArray.Length && !String.IsNullOrEmpty(txtOpenArray[i + 2].Text) && rowIndex > 0)
                    {
                        DataRow newRow = m_dtTable_Product_Om.NewRow();
                        m_dtTable_Product_Om.Rows.Add(newRow);
                    }
                }
            }
            catch(Exception ex)
            {
                GMod.ExceptionCommon(ex, true);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Merges the three grid tables back into m_dtTable_Product_Om, setting m_bOmTouch when any
        /// row was removed or imported. Exceptions are reported and return false.
        /// </summary>
        private bool AssignData_Om_New()
        {
            try
            {
                OpenDtArray = new DataTable[]
                {
                    m_dtTable_Product_Naver,
                    m_dtTable_Product_11st,
                    m_dtTable_Product_Coupang
                };

                for (int i = 0; i < OpenDtArray.Length; ++i)
                {
                    var dt = OpenDtArray[i];
                    // Rows whose om_pcode is an empty string are removed only when a grid table
                    // holds more than one row. A single empty row is therefore kept, and still
                    // removes its key's rows below while importing nothing.
                    if (dt.Rows.Count > 1)
                    {
                        var naverEmptyRows = dt.Select("om_pcode = ''");
                        foreach (var emptyRow in naverEmptyRows)
                            dt.Rows.Remove(emptyRow);

                        dt.AcceptChanges();
                    }

                    if (dt != null && dt.Rows.Count > 0)
                    {
                        bool isChanged = false;

                        // Every m_dtTable_Product_Om row sharing an om_key with this grid table is
                        // dropped, and the grid's rows then replace them. Keys are compared as
                        // strings.
                        var targetOmKeys = dt.AsEnumerable().Select(row => row["om_key"].ToString()).Distinct().ToList();
                        var deleteRows = m_dtTable_Product_Om.AsEnumerable().Where(tableRow => targetOmKeys.Contains(tableRow["om_key"].ToString())).ToList();

                        foreach (var delRow in deleteRows)
                        {
                            m_dtTable_Product_Om.Rows.Remove(delRow);
                            isChanged = true;
                        }

                        foreach (DataRow row in dt.Rows)
                        {
                            string omKey = row["om_key"].ToString().Trim();
                            string pcode = row["pcode"].ToString().Trim();
                            string omPcode = row["om_pcode"].ToString().Trim();
                            string omOpcode = row["om_opcode"].ToString().Trim();

                            // Only rows with a non-empty trimmed om_pcode are imported, and a row
                            // is skipped when an identical om_key, pcode, om_pcode and om_opcode
                            // row is already present.
                            if (!string.IsNullOrEmpty(omPcode))
                            {
                                if (!m_dtTable_Product_Om.AsEnumerable().Any(tableRow => tableRow["om_key"].ToString() == omKey && tableRow["pcode"].ToString() == pcode && tableRow["om_pcode"].ToString() == omPcode && tableRow["om_opcode"].ToString() == omOpcode))
                                {
                                    m_dtTable_Product_Om.ImportRow(row);
                                    isChanged = true;
                                }
                            }
                        }

                        if (isChanged)
                        {
                            m_bOmTouch = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex, true);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 오픈마켓 상품코드 저장.
        /// </summary>
        private void DbSaveOm()
        {
            string sql = string.Empty;
            DataTable dtPre = null;

            if (m_dtTable_Product_Om == null)
                return;

            int pcode;
            int.TryParse(Code, out pcode);
            // dtPre holds the links currently stored for this product. Here it supplies the column
            // layout and, in update modes, the stored pairs that the new set no longer has.
            sql = "select * from om_prod_link where pcode = " + pcode.ToString();

            dtPre = GVar.Db.GetDataTable(sql);
            if (dtPre == null)
                return;

            if (m_dtTable_Product_Om == null) return;

            // insertTable is an empty copy of dtPre's columns, into which each outgoing row is
            // built.
            DataTable insertTable = dtPre.Clone();
            for (int i = 0; i < m_dtTable_Product_Om.Rows.Count; i++)
            {
                DataRow dr = m_dtTable_Product_Om.Rows[i];
                DataRow drPre = m_dbObject_Product_Om.GetNewRow(insertTable);
                drPre["om_key"] = dr["om_key"].ToString();
                drPre["key_code"] = dr["key_code"].ToString();
                drPre["om_pcode"] = dr["om_pcode"].ToString();

                // om_opcode is written only when non-empty, so an empty option code leaves that
                // column as GetNewRow set it.
                if (!String.IsNullOrEmpty(dr["om_opcode"].ToString()))
                {
                    drPre["om_opcode"] = dr["om_opcode"].ToString();
                }

                // pcode always comes from Code rather than from the row, and the current user is
                // recorded as both creator and updater.
                drPre["pcode"] = Code;
                drPre["data_creator"] = GVar.LoginUser.UserCode;
                drPre["data_updater"] = GVar.LoginUser.UserCode;
                drPre.AcceptChanges();
            }

            if (insertTable.Rows.Count > 0)
            {
                if (m_saveMode == SaveMode.ADDNEW || m_saveMode == SaveMode.COPY)
                {
                    if (!m_dbObject_Product_Om.Mutil_Insert(insertTable))
                    {
                        MessageBox.Show("오픈마켓 상품 정보를 저장하는 중 오류가 발생하였습니다!", Properties.Resources.Str01055);
                        return;
                    }
                }
                else
                {
                    if (!m_dbObject_Product_Om.Mutil_Update(insertTable))
                    {
                        MessageBox.Show("오픈마켓 상품 정보를 저장하는 중 오류가 발생하였습니다!", Properties.Resources.Str01055);
                    }

                    // After the update, each stored link whose om_key and key_code pair is missing
                    // from insertTable is deleted. For example, with stored pairs (1,10) and
                    // (3,20) and new rows only for (1,10), Mutil_Delete receives Code, 3 and 20.
                    var deleteRows = dtPre.AsEnumerable().Where(row => !insertTable.AsEnumerable().Any(tableRow => tableRow["om_key"].ToString() == row["om_key"].ToString() && tableRow["key_code"].ToString() == row["key_code"].ToString())).ToList();
                    if (deleteRows != null && deleteRows.Count > 0)
                    {
                        foreach (var deleteRow in deleteRows)
                        {
                            m_dbObject_Product_Om.Mutil_Delete(int.Parse(Code), int.Parse(deleteRow["om_key"].ToString()), int.Parse(deleteRow["key_code"].ToString()));
                        }
                    }
                }
            }
            else
            {
                // 오픈마켓 관련 정보 삭제
                if (m_saveMode == SaveMode.EDIT)
                {
                    m_dbObject_Product_Om.Mutil_Delete(int.Parse(Code), -1, -1);
                }
            }
        }

        private void txtOpenMarketPcode_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Any text change whose UndoAction is not Clear marks the open-market data as touched.
            // A Clear, as when Text is set in code, leaves the flag alone.
            if(e.UndoAction != UndoAction.Clear)
            {
                m_bOmTouch = true;
            }
        }
    }
}
