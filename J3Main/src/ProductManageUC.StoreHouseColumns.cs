/*
 * Adds several features to the product grid `dataGrid1`: a bulk image refresh over the selected
 * rows, columns created at runtime for each storehouse's stock and load place, outstanding order
 * quantities, colouring of exported cells, and a loop that syncs shop stock. Most of it reads or
 * changes shared state: `m_dtTable` holds the grid rows, `m_dtTable_Err` collects failures, and
 * `m_storeHouses`, `m_storeHouses_loadplace` and `m_product_loadplaces` hold storehouse data.
 * Runtime columns are named by a prefix plus the storehouse code, and the clear methods find them
 * by that prefix. For load places the order matters: `InitLoadplaceColumnAllShow`, then
 * `UpdateProductLoadplaces`, then per-product `UpdateProductLoadplace`, because each needs state
 * set by the one before.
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

using Microsoft.Win32;

using System.Data.Common;

using MjLib;
using MjWpfForms;
using MjWpfControls;

using MjLib.DB;

using J3Main.BaseClasses;
using J3Main.DbObject;

using DevExpress.Data;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.Bars;
using DevExpress.XtraPrinting;


namespace J3Main
{
    /// <summary>
    /// ProductManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductManageUC : MdiChildCommon
    {
        #region >> FTP 이미지 일괄 갱신 0
        /// <summary>
        /// Asks for confirmation and caps the selection at 100. It then adds twelve temporary
        /// columns to `m_dtTable` and checks the FTP connection once. For each selected row it
        /// records which of pic1..pic6 are filled before passing the row to
        /// `ModProdImage.Upload_ALL`. Example: with 3 rows selected and one failure, the summary
        /// reads "3건 중 2건 성공" and the error dialog lists the failed row.
        /// </summary>
        void btnFtpImgUpload_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (MjLib.MsgBox.ShowYesNo("선택한 상품의 이미지를 갱신하시겠습니까?") == System.Windows.MessageBoxResult.No)
                return;
            // This is checked before any column is added, so rejecting here leaves `m_dtTable`
            // unchanged.
            if (this.dataGrid1.SelectedItems.Count > 100)
            {
                System.Windows.MessageBox.Show("이미지 일괄갱신은 최대 100건까지 가능합니다.");
                return;
            }

            // Counts only rows whose upload result is exactly "OK"; this is the success figure in
            // the final summary.
            int iResult = 0;

            m_dtTable_Err = null;

            //갱신상태를 담을 칼럼
            System.Data.DataColumn tempColChange1 = new System.Data.DataColumn();
            tempColChange1.DataType = typeof(int); 
            tempColChange1.ColumnName = "pic1_change";
            tempColChange1.DefaultValue = 0;
            m_dtTable.Columns.Add(tempColChange1);
            //Back up 
            System.Data.DataColumn tempColBack1 = new System.Data.DataColumn();
            tempColBack1.DataType = typeof(string); 
            tempColBack1.ColumnName = "pic1_back";
            tempColBack1.DefaultValue = string.Empty;
            m_dtTable.Columns.Add(tempColBack1);

            System.Data.DataColumn tempColChange2 = new System.Data.DataColumn();
            tempColChange2.DataType = typeof(int); 
            tempColChange2.ColumnName = "pic2_change";
            tempColChange2.DefaultValue = 0;
            m_dtTable.Columns.Add(tempColChange2);

            System.Data.DataColumn tempColBack2 = new System.Data.DataColumn();
            tempColBack2.DataType = typeof(string); 
            tempColBack2.ColumnName = "pic2_back";
            tempColBack2.DefaultValue = string.Empty;
            m_dtTable.Columns.Add(tempColBack2);

            System.Data.DataColumn tempColChange3 = new System.Data.DataColumn();
            tempColChange3.DataType = typeof(int); 
            tempColChange3.ColumnName = "pic3_change";
            tempColChange3.DefaultValue = 0;
            m_dtTable.Columns.Add(tempColChange3);

            System.Data.DataColumn tempColBack3 = new System.Data.DataColumn();
            tempColBack3.DataType = typeof(string); 
            tempColBack3.ColumnName = "pic3_back";
            tempColBack3.DefaultValue = string.Empty;
            m_dtTable.Columns.Add(tempColBack3);

            System.Data.DataColumn tempColChange4 = new System.Data.DataColumn();
            tempColChange4.DataType = typeof(int); 
            tempColChange4.ColumnName = "pic4_change";
            tempColChange4.DefaultValue = 0;
            m_dtTable.Columns.Add(tempColChange4);

            System.Data.DataColumn tempColBack4 = new System.Data.DataColumn();
            tempColBack4.DataType = typeof(string); 
            tempColBack4.ColumnName = "pic4_back";
            tempColBack4.DefaultValue = string.Empty;
            m_dtTable.Columns.Add(tempColBack4);

            System.Data.DataColumn tempColChange5 = new System.Data.DataColumn();
            tempColChange5.DataType = typeof(int); 
            tempColChange5.ColumnName = "pic5_change";
            tempColChange5.DefaultValue = 0;
            m_dtTable.Columns.Add(tempColChange5);

            System.Data.DataColumn tempColBack5 = new System.Data.DataColumn();
            tempColBack5.DataType = typeof(string); 
            tempColBack5.ColumnName = "pic5_back";
            tempColBack5.DefaultValue = string.Empty;
            m_dtTable.Columns.Add(tempColBack5);

            System.Data.DataColumn tempColChange6 = new System.Data.DataColumn();
            tempColChange6.DataType = typeof(int); 
            tempColChange6.ColumnName = "pic6_change";
            tempColChange6.DefaultValue = 0;
            m_dtTable.Columns.Add(tempColChange6);

            System.Data.DataColumn tempColBack6 = new System.Data.DataColumn();
            tempColBack6.DataType = typeof(string); 
            tempColBack6.ColumnName = "pic6_back";
            tempColBack6.DefaultValue = string.Empty;
            m_dtTable.Columns.Add(tempColBack6);
            
            // A fresh two-column error table, filled by `SetErrDataTable` for every failed row and
            // shown at the end.
            m_dtTable_Err = GetErrEmptyTable();

            MjWpfForms.ProgressDialog progressDialog = new ProgressDialog();
            // The progress maximum is the selection count, and `Increase` runs once per processed
            // row.
            progressDialog.Show(this.Owner, J3Main.Properties.Resources.Str03710, this.dataGrid1.SelectedItems.Count);

            #region [FTP접속 테스트]

            // One connection test before any row is touched means a dead server costs no uploads.
            // On failure the dialog closes and all twelve columns are removed, restoring
            // `m_dtTable`'s schema.
            bool retFtpTest = ModProdImage.isFtpConnection_ALL();
            if (!retFtpTest)
            {
                progressDialog.Close();
                foreach (System.Data.DataColumn tempCol in new System.Data.DataColumn[] { tempColChange1, tempColBack1, tempColChange2, tempColBack2, tempColChange3, tempColBack3, tempColChange4, tempColBack4, tempColChange5, tempColBack5, tempColChange6, tempColBack6 })
                    m_dtTable.Columns.Remove(tempCol);
                System.Windows.MessageBox.Show("FTP 서버에 연결 할 수 없습니다.");
                return;
            }

            #endregion

            // The cast requires every selected item to be a `DataRowView` whose row belongs to
            // `m_dtTable`; otherwise the writes to the temporary columns below would fail.
            foreach (object dg in this.dataGrid1.SelectedItems)
            {
                DataRow dr = ((DataRowView)dg).Row;

                // `DBNull` converts to an empty string, so null pictures count as empty. Example:
                // pic1 "a.jpg", pic2 null gives pic1_change=1 and pic1_back="a.jpg", while pic2
                // keeps 0 and "".
                if (dr["pic1"].ToString() != string.Empty)
                {
                    dr["pic1_change"] = 1;
                    dr["pic1_back"] = dr["pic1"].ToString();
                }

                if (dr["pic2"].ToString() != string.Empty)
                {
                    dr["pic2_change"] = 1;
                    dr["pic2_back"] = dr["pic2"].ToString();
                }

                if (dr["pic3"].ToString() != string.Empty)
                {
                    dr["pic3_change"] = 1;
                    dr["pic3_back"] = dr["pic3"].ToString();
                }

                if (dr["pic4"].ToString() != string.Empty)
                {
                    dr["pic4_change"] = 1;
                    dr["pic4_back"] = dr["pic4"].ToString();
                }

                if (dr["pic5"].ToString() != string.Empty)
                {
                    dr["pic5_change"] = 1;
                    dr["pic5_back"] = dr["pic5"].ToString();
                }

                if (dr["pic6"].ToString() != string.Empty)
                {
                    dr["pic6_change"] = 1;
                    dr["pic6_back"] = dr["pic6"].ToString();
                }

                // The upload routine receives the row with its flags set. Any return text other
                // than "OK" is stored as the error message for that product.
                string str_result = ModProdImage.Upload_ALL(dr);

                if (str_result != "OK")
                    SetErrDataTable(dr, str_result);   //에러 사항 남기기
                else
                    iResult++;

                progressDialog.Increase();
            }

            // Removing the columns restores the original schema. `AcceptChanges` then marks every
            // row of `m_dtTable` unchanged, clearing the Modified state left by the flag writes
            // along with any other pending edits in that table.
            m_dtTable.Columns.Remove(tempColChange1);
            m_dtTable.Columns.Remove(tempColBack1);
            m_dtTable.Columns.Remove(tempColChange2);
            m_dtTable.Columns.Remove(tempColBack2);
            m_dtTable.Columns.Remove(tempColChange3);
            m_dtTable.Columns.Remove(tempColBack3);
            m_dtTable.Columns.Remove(tempColChange4);
            m_dtTable.Columns.Remove(tempColBack4);
            m_dtTable.Columns.Remove(tempColChange5);
            m_dtTable.Columns.Remove(tempColBack5);
            m_dtTable.Columns.Remove(tempColChange6);
            m_dtTable.Columns.Remove(tempColBack6);
            m_dtTable.AcceptChanges();
            
            progressDialog.Close();


            // When errors exist, the summary becomes the header of the error dialog; otherwise it
            // appears as a floating message. The total uses the selection count as it stands after
            // processing.
            if (m_dtTable_Err != null)
            {
                if (m_dtTable_Err.Rows.Count > 0)
                {
                    ShowErrDataTable("※ 처리대상 " + dataGrid1.SelectedItems.Count.ToString() + "건 중 " + iResult.ToString() + "건 성공");
                }
                else
                {
                    MjWpfForms.FloatMsg.Show("※ 처리대상 " + dataGrid1.SelectedItems.Count.ToString() + "건 중 " + iResult.ToString() + "건 성공", this);
                }
            }
            else
            {
                MjWpfForms.FloatMsg.Show("※ 처리대상 " + dataGrid1.SelectedItems.Count.ToString() + "건 중 " + iResult.ToString() + "건 성공", this);
            }
        }
        /// <summary>
        /// Shows the collected failures modally over the owner window, handing over the shared
        /// `m_dtTable_Err` table and the summary text.
        /// </summary>
        void ShowErrDataTable(string _sMsg)
        {
            SLinkerErrDialog dlgView = new SLinkerErrDialog(1);
            dlgView.m_dtTable = m_dtTable_Err;
            dlgView.m_TotalMsg = _sMsg;
            dlgView.Owner = this.Owner;
            dlgView.ShowDialog();
        }
        /// <summary>
        /// Appends one failure row to `m_dtTable_Err`, which must already exist. `midx` takes the
        /// product's `code1`, and the message puts name(norm) above the error text. Example: name
        /// "Cup", norm "S" gives "상품명(규격): Cup(S)", a newline, then the returned error.
        /// </summary>
        void SetErrDataTable(DataRow _nRow, string _sMsg)
        {
            DataRow row = m_dtTable_Err.NewRow();
            row["midx"] = _nRow["code1"].ToString();
            row["msg"] = "상품명(규격): " + _nRow["name"].ToString() + "(" + _nRow["norm"].ToString() + ")" + System.Environment.NewLine + _sMsg;
            m_dtTable_Err.Rows.Add(row);
        }
        /// <summary>
        /// Builds the empty error table with string columns `midx` and `msg`, the shape that
        /// `SetErrDataTable` and the error dialog both expect.
        /// </summary>
        public static DataTable GetErrEmptyTable()
        {
            DataTable dtTable = new DataTable
            {
                Columns =
                {
                    new DataColumn("midx", typeof(string)),
                    new DataColumn("msg", typeof(string)),
                },
            };
            return dtTable;
        }
        #endregion

        #region >> 창고 그리드 컬럼

        /// <summary>
        /// Returns non-hidden storehouses ordered by code. A positive `_ocode` adds a join that
        /// limits them to that office, and `DISTINCT` keeps one row per storehouse. Example:
        /// `_ocode` 3 gives "... INNER JOIN office_x_storehouse AS b ON a.code = b.scode WHERE
        /// a.hidden = 0 AND b.ocode = 3 ORDER BY a.code"; 0 or less lists every non-hidden
        /// storehouse.
        /// </summary>
        private DataTable LoadStoreHouses(int _ocode)
        {
            string sSql = string.Empty;
            string sWhere = string.Empty;

            sWhere += " WHERE a.hidden = 0";

            sSql = "SELECT DISTINCT a.code, a.name";
            sSql += " FROM storehouses AS a";

            if (_ocode > 0)
            {
                sSql += " INNER JOIN office_x_storehouse AS b ON a.code = b.scode";
                sWhere += " AND b.ocode = " + _ocode.ToString();
            }

            sSql += sWhere;

            sSql += " ORDER BY a.code";

            return GVar.Db.GetDataTable(sSql, true, false);
        }
        /// <summary>
        /// Sums current stock for each product and storehouse pair, filtering only on the arguments
        /// that are positive. Example: ocode 0 with pcode 5 gives "WHERE pcode = 5"; both set gives
        /// "ocode = 3 AND pcode = 5"; neither leaves the whole table grouped.
        /// </summary>
        private DataTable LoadStockCurrent(int _ocode, int _pcode = 0)
        {
            string sSql = string.Empty;
            string sWhere = string.Empty;

            sSql += "SELECT pcode, scode, SUM(qty) AS qty";
            sSql += " FROM stock_current";

            if (_ocode > 0)
            {
                sWhere += "ocode = " + _ocode.ToString();
            }

            if (_pcode > 0)
            {
                // The AND joiner is added only when an office condition already precedes it.
                if (_ocode > 0)
                {
                    sWhere += " AND ";
                }
                sWhere += "pcode = " + _pcode.ToString();
            }

            if (!string.IsNullOrEmpty(sWhere))
            {
                sSql += " WHERE " + sWhere;
            }

            sSql += " GROUP BY pcode, scode";

            return GVar.Db.GetDataTable(sSql, true, false);
        }
        /// <summary>
        /// Adds one Decimal unbound column per storehouse row, with `FieldName` and `Name` both set
        /// to "addstore_" plus the code; for example, code 7 gives "addstore_7". The quantity
        /// format is then applied by name, using `OptQtyDecNum` decimal places.
        /// </summary>
        private void AddStoreHousesGridColumns(DataTable _dtStoreHouses)
        {
            GridColumn col = null;
            DataRow dr;

            for (int i = 0; i < _dtStoreHouses.Rows.Count; i++)
            {
                dr = _dtStoreHouses.Rows[i];
                col = new GridColumn();
                col.Header = string.Format("{0} {1}", dr["name"], J3Main.Properties.Resources.Str03273);
                col.FieldName = string.Format("addstore_{0}", dr["code"]);
                col.Name = string.Format("addstore_{0}", dr["code"]);
                col.HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Center;
                col.Visible = true;
                col.ShowInColumnChooser = true;
                col.UnboundType = DevExpress.Data.UnboundColumnType.Decimal;
                dataGrid1.Columns.Add(col);

                dataGrid1.SetColumnTypeNumber(col.Name, GVar.ConfigDB.OptQtyDecNum, true, false, true, false);
            }
        }
        /// <summary>
        /// Reapplies the saved visibility and position of each storehouse column from `m_cfgGrid`
        /// keys "&lt;field&gt;_visible" and "&lt;field&gt;_visibleindex". A missing visibility key
        /// means visible; a missing or negative index leaves the column where it is.
        /// </summary>
        private void RestoreStoreHousesColumnOrder()
        {
            if (m_storeHouses == null)
            {
                return;
            }

            // The sorted dictionary applies indexes in ascending order, so placing a later column
            // never pushes an earlier-placed one out of its saved slot. On a duplicate index, the
            // storehouse that comes first in `m_storeHouses` keeps it.
            System.Collections.Generic.SortedDictionary<int, GridColumn> dicCol = new System.Collections.Generic.SortedDictionary<int, GridColumn>();
            string sColName = string.Empty;

            for (int i = 0; i < m_storeHouses.Rows.Count; i++)
            {
                sColName = "addstore_" + m_storeHouses.Rows[i]["code"].ToString();
                GridColumn gColumn = dataGrid1.Columns.GetColumnByFieldName(sColName);
                if (gColumn != null)
                {
                    // The check is an exact, case-sensitive comparison with "True", so any other
                    // stored text hides the column.
                    gColumn.Visible = m_cfgGrid.GetValue(sColName + "_visible", "True") == "True" ? true : false;
                    int iVisibleIndex = GMod.ConvertToInt(m_cfgGrid.GetValue(sColName + "_visibleindex", "-1"));
                    if (iVisibleIndex >= 0 && !dicCol.ContainsKey(iVisibleIndex))
                    {
                        dicCol.Add(iVisibleIndex, gColumn);
                    }
                }
            }

            foreach (System.Collections.Generic.KeyValuePair<int, GridColumn> kv in dicCol)
            {
                kv.Value.VisibleIndex = kv.Key;
            }
        }
        /// <summary>
        /// Removes every column whose field name contains "addstore_". Names are collected first
        /// and removed afterwards, because removing inside the index loop would shift later columns
        /// and skip some.
        /// </summary>
        private void ClearStoreHousesGridColumns()
        {
            System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
            for (int i = 0; i < dataGrid1.Columns.Count; i++)
            {
                if (dataGrid1.Columns[i].FieldName.Contains("addstore_"))
                {
                    list.Add(dataGrid1.Columns[i].FieldName);
                }
            }
            for (int i = 0; i < list.Count; i++)
            {
                dataGrid1.Columns.Remove(dataGrid1.Columns.GetColumnByFieldName(list[i]));
            }
            list.Clear();
            list = null;
        }

        #endregion

        #region >> 묶음관리 버튼

        /// <summary>
        /// Opens the group-management window modally, owned by the window that hosts this control.
        /// </summary>
        void btnNormGroupManage_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new NormGroupManageWindow()
            {
                Owner = System.Windows.Window.GetWindow(this)
            };
            dialog.ShowDialog();
        }
        #endregion
        #region >> 제품 바코드 출력
        /// <summary>
        /// Colours exported cells by the source row's values: set_yn "1" is blue, "2" is
        /// blue-violet, and a hidden row is red. The hidden check runs last, so red overrides the
        /// set colours. Rows that are not `DataRowView`s keep the default formatting.
        /// </summary>
        private void Opt_CustomizeCell(DevExpress.Export.CustomizeCellEventArgs e)
        {
            DataRowView drv = dataGrid1.GetRowByListIndex(e.DataSourceRowIndex) as DataRowView;
            if (drv == null)
                return;

            DataRow dr = drv.Row;
            if (dr == null)
                return;

            if (dr["set_yn"].ToString() == "1")
            {
                e.Formatting.Font.Color = System.Drawing.Color.Blue;
            }
            if (dr["set_yn"].ToString() == "2")
            {
                e.Formatting.Font.Color = System.Drawing.Color.BlueViolet;
            }
            if (dr["hidden"].ToString() == "True")
            {
                e.Formatting.Font.Color = System.Drawing.Color.Red;
            }
        }
        #endregion

        #region >> 제품 검색

        /// <summary>
        /// Selects the whole search text when the box gains focus, so typing replaces the previous
        /// query.
        /// </summary>
        void txtFind_GotFocus(object sender, RoutedEventArgs e)
        {
            txtFind.SelectAll();
        }
        /// <summary>
        /// On a click into an unfocused box, the click is swallowed and focus is set directly.
        /// Otherwise the mouse press would place the caret and undo the select-all made in
        /// `GotFocus`.
        /// </summary>
        void txtFind_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb != null && !tb.IsKeyboardFocusWithin)
            {
                e.Handled = true;
                txtFind.Focus();
            }
        }

        #endregion

        #region >> 출고처별 출고지 설정

        /// <summary>
        /// Rebuilds the load-place columns: it disposes the previous storehouse table, reloads the
        /// login office's storehouses, removes the old "add_loadplace_" columns and adds new ones.
        /// It must run before `UpdateProductLoadplaces`, which reads `m_storeHouses_loadplace`.
        /// </summary>
        private void InitLoadplaceColumnAllShow()
        {
            if (!(m_storeHouses_loadplace == null))
            {
                m_storeHouses_loadplace.Dispose();
            }
            m_storeHouses_loadplace = null;

            m_storeHouses_loadplace = LoadStorehousesLoadplace();
            ClearLoadplaceGridColumns();
            AddLoadplaceGridColumns(m_storeHouses_loadplace);
        }

        /// <summary>
        /// Returns the login office's storehouses, keeping a row only when both the office and the
        /// storehouse are not hidden. With no `ORDER BY`, column order follows whatever order the
        /// query returns.
        /// </summary>
        DataTable LoadStorehousesLoadplace()
        {
            string sSql = "SELECT s.code, s.name";
            sSql += " FROM storehouses s";
            sSql += " INNER JOIN office_x_storehouse os ON os.scode = s.code";
            sSql += " INNER JOIN offices o ON os.ocode = o.code";
            sSql += string.Format(" WHERE os.ocode = {0} AND o.hidden = 0 AND s.hidden = 0", GVar.LoginUser.OfficeCode);

            return GVar.Db.GetDataTable(sSql);
        }

        /// <summary>
        /// Loads load places for the login office, limited to the given storehouses and, unless
        /// `_pcode` is -1, to one product. It returns null when there are no storehouses.
        /// `Field&lt;int&gt;("code")` requires an int code column. Example: storehouses 2 and 4,
        /// office 1, pcode 9 gives "WHERE pl.ocode = 1 AND pl.scode IN (2,4) AND pl.pcode = 9".
        /// </summary>
        DataTable LoadProductLoadplace(DataTable _storehouses, int _pcode = -1)
        {
            if (_storehouses == null || _storehouses.Rows.Count == 0)
            {
                return null;
            }
            int[] arrScode = _storehouses.AsEnumerable().Select(r => r.Field<int>("code")).ToArray<int>();

            string sSql = "SELECT pl.scode, pl.pcode, pl.loadplace";
            sSql += " FROM product_loadplace pl";
            sSql += string.Format(" WHERE pl.ocode = {0} AND pl.scode IN ({1})", GVar.LoginUser.OfficeCode, string.Join(",", arrScode));
            if (_pcode != -1)
            {
                sSql += string.Format(" AND pl.pcode = {0}", _pcode);
            }
            return GVar.Db.GetDataTable(sSql);
        }
        /// <summary>
        /// Does the same for many products at once, reading each product's int "code" into the IN
        /// list. `UpdateProductLoadplaces` calls it only after checking that the product table has
        /// rows.
        /// </summary>
        DataTable LoadProductLoadplace(DataTable _storehouses, DataTable _products)
        {
            if (_storehouses == null || _storehouses.Rows.Count == 0)
            {
                return null;
            }

            int[] ArrScode = _storehouses.AsEnumerable().Select(r => r.Field<int>("code")).ToArray<int>();
            int[] ArrPcode = _products.AsEnumerable().Select(r => r.Field<int>("code")).ToArray<int>();

            string sSql = "SELECT pl.scode, pl.pcode, pl.loadplace";
            sSql += " FROM product_loadplace pl";
            sSql += string.Format(" WHERE pl.ocode = {0} AND pl.scode IN ({1})", GVar.LoginUser.OfficeCode, string.Join(",", ArrScode));
            sSql += " AND pl.pcode IN (" + string.Join(",", ArrPcode) + ")";
            
            return GVar.Db.GetDataTable(sSql);
        }

        /// <summary>
        /// Adds one String unbound column per storehouse, named "add_loadplace_" plus the code. The
        /// header is the resource text with the storehouse name in brackets, and `Tag` keeps the
        /// storehouse code as a string alongside the field name.
        /// </summary>
        void AddLoadplaceGridColumns(DataTable _storehouses)
        {
            GridColumn col = null;
            string sFieldName = string.Empty;

            foreach (DataRow dr in _storehouses.Rows)
            {
                sFieldName = string.Format("add_loadplace_{0}", dr["code"]);
                col = new GridColumn();
                col.FieldName = sFieldName;
                col.Header = string.Format("{0}({1})", J3Main.Properties.Resources.Str00551, dr["name"]);
                col.Tag = dr["code"].ToString();
                col.HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Center;
                col.Visible = true;
                col.ShowInColumnChooser = true;
                col.UnboundType = DevExpress.Data.UnboundColumnType.String;
                dataGrid1.Columns.Add(col);
            }
        }
        /// <summary>
        /// Same collect-then-remove pattern as the storehouse stock columns, matching field names
        /// that contain "add_loadplace_".
        /// </summary>
        void ClearLoadplaceGridColumns()
        {
            System.Collections.Generic.List<string> cols = new System.Collections.Generic.List<string>();
            for (int i = 0; i < dataGrid1.Columns.Count; i++)
            {
                if (dataGrid1.Columns[i].FieldName.Contains("add_loadplace_"))
                {
                    cols.Add(dataGrid1.Columns[i].FieldName);
                }
            }
            for (int i = 0; i < cols.Count; i++)
            {
                dataGrid1.Columns.Remove(dataGrid1.Columns.GetColumnByFieldName(cols[i]));
            }
            cols.Clear();
            cols = null;
        }

        /// <summary>
        /// Reloads the whole load-place cache `m_product_loadplaces` for every product in
        /// `m_dtTable`. When either storehouses or products are empty, it returns early and the
        /// previous cache is left in place.
        /// </summary>
        void UpdateProductLoadplaces()
        {
            if (m_storeHouses_loadplace == null || m_storeHouses_loadplace.Rows.Count == 0)
            {
                return;
            }

            if (m_dtTable == null || m_dtTable.Rows.Count == 0)
            {
                return;
            }

            m_product_loadplaces = LoadProductLoadplace(m_storeHouses_loadplace, m_dtTable);
        }
        /// <summary>
        /// Refreshes one product's load places in the cache. Matching (scode, pcode) rows are
        /// overwritten and new ones are appended; entries missing from the fresh query stay as they
        /// were. It then redraws that product's grid row. It returns early if the cache was never
        /// built.
        /// </summary>
        void UpdateProductLoadplace(DataRow _product)
        {
            if (m_storeHouses_loadplace == null || m_storeHouses_loadplace.Rows.Count == 0)
            {
                return;
            }

            if (m_product_loadplaces == null)
            {
                return;
            }

            if (m_dtTable == null || m_dtTable.Rows.Count == 0)
            {
                return;
            }

            int iPcode = GMod.ConvertToInt(_product["code"]);
            DataRow drProduct = null;

            // The filter quotes the integer, for example "code = '9'", and `DataTable.Select`
            // converts it to the column's type. Only the first matching row is used.
            DataRow[] drs = m_dtTable.Select(string.Format("code = '{0}'", iPcode));
            if (drs == null || drs.Length == 0)
            {
                return;
            }
            drProduct = drs[0];

            DataTable dtTemp = LoadProductLoadplace(m_storeHouses_loadplace, iPcode);
            for (int i = 0; i < dtTemp.Rows.Count; i++)
            {
                DataRow dr = dtTemp.Rows[i];

                DataRow[] drs1 = m_product_loadplaces.Select(string.Format("scode = '{0}' AND pcode = '{1}'", dr["scode"], iPcode));
                if (drs1 != null && drs1.Length > 0)
                {
                    drs1[0]["loadplace"] = dr["loadplace"];
                }
                else
                {
                    DataRow drTemp = m_product_loadplaces.NewRow();
                    // Copying `ItemArray` works because both queries select scode, pcode and
                    // loadplace in the same order.
                    drTemp.ItemArray = dr.ItemArray;
                    m_product_loadplaces.Rows.Add(drTemp);
                }
            }
            // Marks the cache rows unchanged. `RefreshRow` then receives the product row's
            // position in `m_dtTable`.
            m_product_loadplaces.AcceptChanges();
            dataGrid1.RefreshRow(m_dtTable.Rows.IndexOf(drProduct));
        }

        #endregion

        #region >> 단가표시종류 변경 시 처리

        /// <summary>
        /// Saves the chosen price display to the form config, using "1" when the selected value is
        /// empty. Skipping when `RemovedItems` is empty ignores a selection made where nothing was
        /// selected before, such as the initial load.
        /// </summary>
        private void cmbBasePrice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || this.cmbBasePrice.Items.Count == 0)
            {
                return;
            }

            var basePrice = string.IsNullOrEmpty(this.cmbBasePrice.SelectedValue?.ToString()) ? "1" : this.cmbBasePrice.SelectedValue.ToString();

            m_cfgForm.SetValue("다중단가표시기준", basePrice);
        }

        #endregion
        #region >> 발주,판매 예정 수량 불러오기
        private void GetBuyQtyListTable(string _sMultiPcode, out DataTable _ReturnDt)
        {
            _ReturnDt = null;

            string sSql = string.Empty;

            sSql = "SELECT d.pcode, SUM(d.qty - d.out_tot_qty) AS non_qty";
            sSql += " FROM buy_ord_m AS m";
            sSql += " INNER JOIN buy_ord_d AS d ON m.midx = d.midx";
            sSql += " WHERE";
            sSql += " m.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            sSql += " AND m.orddate >= CURDATE() - INTERVAL 30 DAY";

            if (_sMultiPcode != "")
                sSql += string.Format(" AND d.pcode IN ({0})", _sMultiPcode);

            sSql += " GROUP BY d.pcode";
            sSql += " HAVING SUM(d.qty - d.out_tot_qty) > 0";

            _ReturnDt = GVar.Db.GetDataTable(sSql);
        }
        /// <summary>
        /// Same calculation over sale orders, returned as `non_qty_s`. Products whose outstanding
        /// total is zero or negative are left out.
        /// </summary>
        private void GetSaleQtyListTable(string _sMultiPcode, out DataTable _ReturnDt)
        {
            _ReturnDt = null;

            string sSql = string.Empty;

            sSql = "SELECT d.pcode, SUM(d.qty - d.out_tot_qty) AS non_qty_s";
            sSql += " FROM sale_ord_m AS m";
            sSql += " INNER JOIN sale_ord_d AS d ON m.midx = d.midx";
            sSql += " WHERE";
            sSql += " m.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            sSql += " AND m.orddate >= CURDATE() - INTERVAL 30 DAY";

            if (_sMultiPcode != "")
                sSql += string.Format(" AND d.pcode IN ({0})", _sMultiPcode);

            sSql += " GROUP BY d.pcode";
            sSql += " HAVING SUM(d.qty - d.out_tot_qty) > 0";

            _ReturnDt = GVar.Db.GetDataTable(sSql);
        }
        /// <summary>
        /// Fills the outstanding purchase and sale quantities into `m_dtTable`, which must already
        /// have `non_qty` and `non_qty_s` columns. Products are collected from the pcode column,
        /// but the cache is keyed by each row's code column, so a result lands on rows whose code
        /// equals the returned pcode. Products missing from a result keep their current value.
        /// </summary>
        private void GetChltmdansColumns()
        {
            var pcodes = m_dtTable.AsEnumerable().Select(r => r["pcode"].ToString())
                                  .Distinct()
                                  .ToList();

            if (!pcodes.Any()) return;

            // The values go into the SQL IN list as comma-joined text, for example "3,5,9".
            string multiPcode = string.Join(",", pcodes);

            // DataRow 캐시 (빠른 업데이트용)
            var dataRowCache = m_dtTable.AsEnumerable()
                                       .GroupBy(r => r["code"].ToString())
                                       .ToDictionary(g => g.Key, g => g.ToList());

            // 데이터 순회하며 업데이트
            GetBuyQtyListTable(multiPcode, out var buyQtyTable);
            if (buyQtyTable != null && buyQtyTable.Rows.Count > 0)
                UpdateQty(buyQtyTable, dataRowCache, targetColumn: "non_qty", keyColumn: "pcode");

            GetSaleQtyListTable(multiPcode, out var saleQtyTable);
            if (saleQtyTable != null && saleQtyTable.Rows.Count > 0)
                UpdateQty(saleQtyTable, dataRowCache, targetColumn: "non_qty_s", keyColumn: "pcode");
        }

        /// <summary>
        /// For each source row, looks up the grid rows that share its key and copies the value into
        /// all of them; keys without a match are skipped. The source and target column names are
        /// the same because the SQL aliases match the grid columns.
        /// </summary>
        private void UpdateQty(DataTable source, Dictionary<string, List<DataRow>> lookup, string targetColumn, string keyColumn)
        {
            foreach (var row in source.Rows.Cast<DataRow>())
            {
                string key = row[keyColumn].ToString();
                if (!lookup.TryGetValue(key, out var matchedRows)) continue;

                foreach (var targetRow in matchedRows)
                    targetRow[targetColumn] = row[targetColumn];
            }
        }
        #endregion
        #region >> 웹링크 결품제거 리스트
        /// <summary>
        /// Returns without any message when the Weblink add-on is off.
        /// </summary>
        private void btnWebLinkCateLoss_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!GVar.ConfigDB.AddonWeblink) return;

            var dialog = new WebLinkCateLossWindow()
            {
                Owner = this.Owner
            };
            dialog.ShowDialog();
        }
        #endregion
        #region >> 쇼핑몰 재고 연동
        /// <summary>
        /// Validates, asks for confirmation with the selection count, then updates the shop stock
        /// product by product with a progress dialog on the main window. Only calls that return
        /// true count towards the success total. Each row's pcode is parsed with `int.Parse`, so it
        /// must hold an integer.
        /// </summary>
        private void btnSyncShopProdQty_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            int OkCnt = 0;

            if (!IsValidSyncShopProdQtyYn())
                return;
            
            if (MjLib.MsgBox.ShowYesNo(string.Format(J3Main.Properties.Resources.Str04311, "[재고연동]", this.dataGrid1.SelectedItems.Count)
                                      ,"쇼핑몰재고연동") == System.Windows.MessageBoxResult.No)
                return;

            MjWpfForms.ProgressDialog dialog = new MjWpfForms.ProgressDialog();
            dialog.Show(System.Windows.Application.Current.MainWindow, "[쇼핑몰]재고연동중...", this.dataGrid1.SelectedItems.Count);

            foreach (object _dataValue in this.dataGrid1.SelectedItems)
            {
                DataRow dr = ((DataRowView)_dataValue).Row;

                if (J3Main.DbObject.StockCurrentTable.UpdateBoxPackShopProdQty(GVar.Db, int.Parse(dr["pcode"].ToString())))
                {
                    OkCnt++;
                }

                dialog.Increase();
            }

            dialog.Close();

            System.Windows.MessageBox.Show("총 " + OkCnt.ToString() + "건의 제품의 재고갱신을 성공하였습니다.", "확인");
        }

        /// <summary>
        /// Allows the sync only when `m_dtTable` has more than one row and at least one row is
        /// selected, so a single-row table is rejected as well as an empty one. Both failures show
        /// the same message.
        /// </summary>
        private bool IsValidSyncShopProdQtyYn()
        {
            if (m_dtTable == null || m_dtTable.Rows.Count <= 1)
            {
                MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str04308, "확인");
                return false;
            }

            if (dataGrid1.SelectedItems.Count == 0)
            {
                MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str04308, "확인");
                return false;
            }

            return true;
        }
        #endregion
    }
}
