/*
 * Edits the component list of a set product and saves it, along with the set's buy multi-price
 * rows. Search_ProductSet loads the components into m_dtTable_ProductSet and binds it to dataGrid,
 * and in mode 1 it adds a trailing empty row for entry. Typing a name in that row opens a product
 * find window, and InputProduct copies each pick into consecutive rows. Cell edits recompute the
 * row totals and, when the auto checkboxes are on, the buy and sale price boxes from column sums.
 * SaveProductSet replaces the stored child rows of Code and logs the differences, and
 * SaveBuyMutilPrice inserts the buy multi-price rows still marked nidx "0".
 */
using DevExpress.Data;
using DevExpress.Xpf.Grid;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjWpfControls;
using MjWpfForms.ZipCode;
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace J3Main
{
    /// <summary>
    /// ProductSetSaveWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductSetSaveWindow : Window
    {
        #region Procedure Section

        /// <summary>
        /// The dialog depends on m_saveMode. In ADDNEW, and in COPY when the source product has no
        /// multi_price rows, MultiPriceSaveWindow edits the in-memory tables that SaveBuyMutilPrice
        /// later inserts. Otherwise MultiPriceSaveUpdateWindow works on the product shown in
        /// txtCode, and nothing is read back from it.
        /// </summary>
        private void btnMultiPirce_Click(object sender, RoutedEventArgs e)
        {
            // 일반상품 에서 다중단가 호출시 
            if (m_saveMode == SaveMode.ADDNEW)
            {   // 1. 신규 등록 
                MultiPriceSaveWindow win = new MultiPriceSaveWindow();
                // Empty or non-numeric price text is passed to the dialog as 0.
                win.m_bBuyPrice = GMod.ConvertToDouble(txtBuyPrice.Text);
                win.m_bSalePrice = GMod.ConvertToDouble(txtSalePrice.Text);
                win.m_bBasePrice = GMod.ConvertToDouble(txtBasePirce.Text);
                // The dialog receives the current table references, which may be null before the
                // first edit. Its tables are copied back with DataTable.Copy only when ShowDialog
                // returns true, so cancelling leaves both fields as they were.
                win.m_dtTable_Buy = m_dtTable_Multprice_Buy;
                win.m_dtTable_Sale = m_dtTable_Multprice_Sale;
                if (win.ShowDialog() == true)
                {
                    m_dtTable_Multprice_Buy = win.m_dtTable_Buy.Copy();
                    m_dtTable_Multprice_Sale = win.m_dtTable_Sale.Copy();
                }                
            }
            else if (m_saveMode == SaveMode.COPY)
            {   // 2. 복사
                // ToSqlCode turns a non-integer CopyCode into 0, so for example "A12" queries
                // "pcode =0" and normally finds no rows, which selects the in-memory dialog
                // branch.
                if (GVar.Db.GetRowCount("multi_price", "pcode =" + ToSqlCode(CopyCode)) == 0)
                {   // 복사시 multi_price 테이블에 없는쿼리
                    MultiPriceSaveWindow win = new MultiPriceSaveWindow();
                    win.m_bBuyPrice = GMod.ConvertToDouble(txtBuyPrice.Text);
                    win.m_bSalePrice = GMod.ConvertToDouble(txtSalePrice.Text);
                    win.m_bBasePrice = GMod.ConvertToDouble(txtBasePirce.Text);
                    win.m_dtTable_Buy = m_dtTable_Multprice_Buy;
                    win.m_dtTable_Sale = m_dtTable_Multprice_Sale;
                    if (win.ShowDialog() == true)
                    {
                        m_dtTable_Multprice_Buy = win.m_dtTable_Buy.Copy();
                        m_dtTable_Multprice_Sale = win.m_dtTable_Sale.Copy();
                    }                    
                }
                else 
                {
                    // This window is opened on the copy's code and name, and its result is not
                    // read back here.
                    MultiPriceSaveUpdateWindow win = new MultiPriceSaveUpdateWindow(BizMode.SALE);
                    win.fbProduct.SetTextCode(txtCode.Text, txtName.Text);
                    win.m_bBuyPrice = GMod.ConvertToDouble(txtBuyPrice.Text);
                    win.m_bSalePrice = GMod.ConvertToDouble(txtSalePrice.Text);
                    win.m_bBasePrice = GMod.ConvertToDouble(txtBasePirce.Text);
                    win.ShowDialog();
                    // Setting nidx to "0" on every held row marks it as unsaved, and
                    // SaveBuyMutilPrice inserts only rows with nidx "0". The rows held from the
                    // source product are therefore inserted again under the new code.
                    if (m_dtTable_Multprice_Buy != null)
                    {
                        for (int i = 0; i < m_dtTable_Multprice_Buy.Rows.Count; i++)
                        {
                            m_dtTable_Multprice_Buy.Rows[i]["nidx"] = "0";
                        }
                    }
                    if (m_dtTable_Multprice_Sale != null)
                    {
                        for (int i = 0; i < m_dtTable_Multprice_Sale.Rows.Count; i++)
                        {
                            m_dtTable_Multprice_Sale.Rows[i]["nidx"] = "0";
                        }
                    }
                }
            }
            else
            {
                // Any save mode other than ADDNEW or COPY opens the update window directly on the
                // current product.
                MultiPriceSaveUpdateWindow win = new MultiPriceSaveUpdateWindow(BizMode.SALE);
                win.fbProduct.SetTextCode(txtCode.Text, txtName.Text);
                win.m_bBuyPrice = GMod.ConvertToDouble(txtBuyPrice.Text);
                win.m_bSalePrice = GMod.ConvertToDouble(txtSalePrice.Text);
                win.m_bBasePrice = GMod.ConvertToDouble(txtBasePirce.Text);
                win.ShowDialog();
            }
        }

        private void chkHideData_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// The checkbox state is stored per mode, under keys such as "chkCode1Auto_1", so each mode
        /// remembers its own setting. Both branches set the enabled state to the inverse of the
        /// checkbox, and GetValueOrDefault treats a null check state as unchecked, which keeps the
        /// box enabled.
        /// </summary>
        private void chkCode1Auto_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkCode1Auto_" + m_iMode.ToString(), chkCode1Auto.IsChecked.ToString());

            if (chkCode1Auto.IsChecked == true)
            {
                // The text is cleared only when auto generation is on and the window is in ADDNEW,
                // so an existing or copied Code1 is kept.
                txtCode1.IsEnabled = !chkCode1Auto.IsChecked.GetValueOrDefault();
                //코드1 자동발생시 번역코드 텍스트박스 비우기
                if (txtCode1.IsEnabled == false && m_saveMode == SaveMode.ADDNEW) txtCode1.Text = string.Empty;
            }
            else
                txtCode1.IsEnabled = !chkCode1Auto.IsChecked.GetValueOrDefault();
        }

        /// <summary>
        /// Chooses which buy-price docks are shown. When the user's auth forbids buy prices, the
        /// hidden docks are forced regardless of any setting. Otherwise the stored
        /// "chkHidePrice_&lt;mode&gt;" value decides.
        /// </summary>
        private void SetShowBuyPrice()
        {
            // The goods docks are toggled only when m_bAllalorOptionYn is set, in every branch
            // below.
            if (!GVar.Auth.IsShowBuyPrice)
            {   // 원가 숨김
                chkHidePrice.IsChecked = true;
                dock_buy_hide.Visibility = Visibility.Visible;
                dock_buy.Visibility = Visibility.Collapsed;
                if (m_bAllalorOptionYn)
                {
                    dock_Goods_Buy_Hide.Visibility = Visibility.Visible;
                    dock_Goods_Buy.Visibility = Visibility.Collapsed;
                }
            }
            else
            {   // 원가 보임
                // A missing key defaults to false.ToString(), which shows the price. Any stored
                // value other than exactly "False" falls to the hide branch.
                if (m_cfgForm.GetValue("chkHidePrice_" + m_iMode.ToString(), false.ToString()) == false.ToString())
                {   // 체크 안함으로 보기
                    chkHidePrice.IsChecked = false;
                    dock_buy_hide.Visibility = Visibility.Collapsed;
                    dock_buy.Visibility = Visibility.Visible;
                    if (m_bAllalorOptionYn)
                    {
                        dock_Goods_Buy_Hide.Visibility = Visibility.Collapsed;
                        dock_Goods_Buy.Visibility = Visibility.Visible;
                    }
                }
                else
                {   // 체크 보기
                    chkHidePrice.IsChecked = true;
                    dock_buy_hide.Visibility = Visibility.Visible;
                    dock_buy.Visibility = Visibility.Collapsed;
                    if (m_bAllalorOptionYn)
                    {
                        dock_Goods_Buy_Hide.Visibility = Visibility.Visible;
                        dock_Goods_Buy.Visibility = Visibility.Collapsed;
                    }
                }
            }
        }

        /// <summary>
        /// Stores the checkbox state per mode, then refreshes the sale price. DataTable.Compute
        /// returns DBNull for Sum over an empty table, so with no rows the text box becomes an
        /// empty string. For example, saletotal values of 3000 and 1500 give "4500".
        /// </summary>
        private void chkSaleAuto_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkSaleAuto_" + m_iMode.ToString(), chkSaleAuto.IsChecked.ToString());

            // SetPriceEnabel can run twice in one click when both this condition and the DB flag
            // below hold.
            if (m_bBoxAutoCalYn == true && m_iMode == 2)
            {
                SetPriceEnabel();
            }

            // bool.Parse expects the stored flag to read "True" or "False" in any letter case, and
            // the default "False" applies when the key is missing.
            if (bool.Parse(GVar.ConfigDB.GetValue("세트상품단가자동계산여부", "False")))
            {
                SetPriceEnabel();
            }
            if (chkSaleAuto.IsChecked == true)
            {
                txtSalePrice.Text = m_dtTable_ProductSet.Compute("Sum(saletotal)", "").ToString();
            }

        }

        /// <summary>
        /// Buy-side counterpart of chkSaleAuto_Click. The sum goes into both the visible text box
        /// and the hidden PasswordBox, so whichever dock SetShowBuyPrice shows holds the same
        /// figure.
        /// </summary>
        private void chkBuyAuto_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkBuyAuto_" + m_iMode.ToString(), chkBuyAuto.IsChecked.ToString());

            if (m_bBoxAutoCalYn == true && m_iMode == 2)
            {
                SetPriceEnabel();
            }

            if (chkBuyAuto.IsChecked == true)
            {
                txtBuyPrice.Text = m_dtTable_ProductSet.Compute("Sum(buytotal)", "").ToString();
                txtBuyPrice_Hide.Password = m_dtTable_ProductSet.Compute("Sum(buytotal)", "").ToString();
            }
        }

        /// <summary>
        /// The type combo is refilled only after the dialog returns true, and its current
        /// SelectedValue is passed so the selection is kept across the refill.
        /// </summary>
        private void btnProdType_Click(object sender, RoutedEventArgs e)
        {
            ProductTypeManageWindow win = new ProductTypeManageWindow();
            win.Owner = this;
            if (win.ShowDialog() == true)
            {
                FillComboBoxUtil.Fill(cmbProdType, ProductTypeTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.NONE, cmbProdType.SelectedValue);
            }
        }

        #endregion

        #region Function Section
        /// <summary>
        /// Builds the base query with no WHERE clause, and callers append their own. The inner
        /// joins leave out children that lack a product_m or product_d row. ifnull treats a null
        /// quantity or price as 0, so qty 2 at buyprice 1500 gives buytotal 3000, and a null price
        /// gives 0.
        /// </summary>
        private string GetSqlSelect_ProductSet()
        {
            string sqlSelect = string.Empty;

            sqlSelect = " select "

                         + " s.parent_pcode, s.child_pcode, m.name, m.norm, s.child_seq, s.child_qty, d.buyprice, d.saleprice, m.code1, m.code2, "
                         + " (ifnull(s.child_qty,0) * ifnull(d.buyprice,0)) as buytotal, "
                         + " (ifnull(s.child_qty,0) * ifnull(d.saleprice,0)) as saletotal,"
                         + " s.data_created, s.data_creator, s.data_updated, s.data_updater"

                         + " from product_set as s"
                         + " inner join product_m as m on s.child_pcode = m.code"
                         + " inner join product_d as d on m.code = d.pcode";

            return sqlSelect;
        }

        /// <summary>
        /// Replaces the grid's table with the children of _code for the login office, ordered by
        /// child_seq. The previous table is disposed before the new one is bound. In mode 1 an
        /// empty entry row is appended for input.
        /// </summary>
        private void Search_ProductSet(string _code)
        {
            // 기본 쿼리
            string sqlSelect = GetSqlSelect_ProductSet();

            // 조건에 맞게 쿼리 추가조립
            string sqlWhere = string.Empty;
            // Each condition starts with " AND". The product_d rows are limited to the login
            // office's ocode.
            sqlWhere += string.Format(" AND d.ocode = {0}", GVar.LoginUser.OfficeCode);
            sqlWhere += string.Format(" AND s.parent_pcode = {0}", ToSqlCode(_code));

            // Substring(4) removes the leading " AND" of the first condition, which gives " WHERE
            // d.ocode = 5 AND s.parent_pcode = 12".
            if (sqlWhere != string.Empty)
                sqlSelect += " WHERE" + sqlWhere.Substring(4);

            sqlSelect += " ORDER BY s.child_seq";

            // 데이터 테이블 가져오기
            if (m_dtTable_ProductSet != null)
                m_dtTable_ProductSet.Dispose();

            m_dtTable_ProductSet = GVar.Db.GetDataTable(sqlSelect);
            dataGrid.ItemsSource = m_dtTable_ProductSet;

            // 신규등록 모드인 경우, 1번째 빈 행 추가
            if (m_iMode == 1)
            {
                AddEmptyRow_ProductSet();
            }
        }

        // SQL 에 넣을 코드를 숫자로 변환
        private static string ToSqlCode(string _code)
        {
            // int.TryParse accepts surrounding whitespace and a sign, so " 7" becomes "7". Empty,
            // non-numeric or out-of-range text becomes "0", which keeps the SQL fragment numeric.
            int code;
            return int.TryParse(_code, out code) ? code.ToString() : "0";
        }

        /// <summary>
        /// Keeps the row at the last list index, which is the entry row, at the bottom in both sort
        /// directions. The variable holds the last index despite its name. The sign of the result
        /// is reversed for descending order. Pairs that do not involve that row go back to the
        /// grid's default comparison, with Handled reset to false.
        /// </summary>
        private void dataGrid_CustomColumnSort(object sender, CustomColumnSortEventArgs e)
        {
            // Always put the last row at the end during sorting.
            int firstRowIndex = m_dtTable_ProductSet.Rows.Count - 1;
            e.Handled = true;
            if (e.ListSourceRowIndex1 == firstRowIndex)
            {
                e.Result = e.SortOrder == ColumnSortOrder.Ascending ? 1 : -1;
                return;
            }
            if (e.ListSourceRowIndex2 == firstRowIndex)
            {
                e.Result = e.SortOrder == ColumnSortOrder.Ascending ? -1 : 1;
                return;
            }
            e.Handled = false;
        }

        /// <summary>
        /// Runs when the name cell is validated. It opens one of three product find windows,
        /// prefilled with the typed text and excluding set products. The first PC flag picks the
        /// first window. Otherwise the second flag, when false, picks the full window, and when
        /// true picks the informal one. Picked rows are written into consecutive list rows,
        /// starting at the edited row.
        /// </summary>
        private void name_Validate_product(object sender, GridCellValidationEventArgs e)
        {
            DataRow dr = m_dtTable_ProductSet.Rows[dataGrid.GetListIndexByRowHandle(dataGrid.View.FocusedRowHandle)];
            int uplistrow = dataGrid.GetListIndexByRowHandle(e.RowHandle);
            // A positive child_pcode means the focused row already holds a product. Multi-select
            // is then turned off so that only one product can replace it.
            bool bSelf = GMod.ConvertToInt(dr["child_pcode"].ToString()) > 0;
                        
            // 코파스상품검색창방식 여부 체크
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                var args = new ProductDalvazoFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                args.Ocode = GVar.LoginUser.OfficeCode;
                args.IsShowSetData = false;
                args.IsAllowMultiSelect = !bSelf;

                IFindBox dbObj = new ProductTable.DataFind();
                m_prodFindedTable = TableBase.ShowMuitiFindWindow(dbObj, args, Window.GetWindow(this));
            }
            else if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == false)
            {
                var args = new ProductFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                args.Ocode = GVar.LoginUser.OfficeCode;
                args.IsShowSetData = false;
                args.IsAllowMultiSelect = !bSelf;

                IFindBox dbObj = new ProductTable.DataFind();
                m_prodFindedTable = TableBase.ShowMuitiFindWindow(dbObj, args, Window.GetWindow(this));
            }
            else
            {
                var args = new ProductInformalFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                args.Ocode = GVar.LoginUser.OfficeCode;
                args.IsShowSetData = false;
                args.IsAllowMultiSelect = !bSelf;

                IFindBox dbObj = new ProductTable.DataFind();
                m_prodFindedTable = TableBase.ShowMuitiFindWindow(dbObj, args, Window.GetWindow(this));
            }

            // A null or empty result, for example a cancelled search, goes to the else branch,
            // which only closes the editor.
            if (m_prodFindedTable != null && m_prodFindedTable.Rows.Count > 0)
            {
                bool isActiveEditor = false;
                if (m_prodFindedTable.Rows.Count == 1)
                {
                    isActiveEditor = true;
                }

                int i = 0;
                
                do
                {
                    // On the first rejected pick the editor is hidden, the focus stays on the cell
                    // if Enter was pressed, and the remaining picks are dropped. Picks before it
                    // stay in the grid.
                    if (InputProduct(uplistrow, m_prodFindedTable.Rows[i], isActiveEditor, i) == false)
                    {
                        dataGrid.View.HideEditor();

                        if (dataGrid.IsEnterKeyPressed == true)
                        {
                            dataGrid.StayCurrentCell(e);
                        }
                        break;
                    }                    
                    // An empty row is appended after each accepted pick. When the trailing entry
                    // row is being edited, uplistrow then points at the row just added. For
                    // example, three picks made on the entry row at index 4 fill rows 4, 5 and 6
                    // and leave an empty row at 7.
                    AddEmptyRow_ProductSet();
                    i++;
                    uplistrow++;
                    if (m_prodFindedTable == null)
                    {
                        break;
                    }
                } while (i < m_prodFindedTable.Rows.Count);
            }
            else
            {
                // With no selection the editor is closed, and Enter keeps the focus on the same
                // cell.
                dataGrid.View.HideEditor();
                if (dataGrid.IsEnterKeyPressed == true)
                {
                    dataGrid.StayCurrentCell(e);
                }
            }
        }

        /// <summary>
        /// Fills one grid row from a found product and refreshes the auto price boxes. Returns
        /// false, after a message, when the product's code is already in any grid row, including
        /// the row being edited.
        /// </summary>
        private bool InputProduct(int _listindex, DataRow _prodFindedRow, bool _isActiveEditor, int _idx)
        {
            DataRow currentrow = m_dtTable_ProductSet.Rows[_listindex];
            
            if (Check_ProductCode(_prodFindedRow["code"].ToString()) == false)
            {
                System.Windows.MessageBox.Show(Properties.Resources.Str05374, Properties.Resources.Str01055);
                dataGrid.View.HideEditor();
                return false;
            }
                                    
            // For the first pick the name goes through the active editor, so the value of the cell
            // under validation becomes the chosen name. Later picks target other rows and are
            // written to the DataRow directly.
            if (_idx == 0)
            {
                dataGrid.View.ActiveEditor.EditValue = _prodFindedRow["name"];
            }
            else
            {
                currentrow["name"] = _prodFindedRow["name"];
            }
            currentrow["norm"] = _prodFindedRow["norm"];
            currentrow["buyprice"] = _prodFindedRow["buyprice"];
            currentrow["saleprice"] = _prodFindedRow["saleprice"];
            currentrow["child_pcode"] = _prodFindedRow["code"];            
            currentrow["code1"] = _prodFindedRow["code1"];
            currentrow["code2"] = _prodFindedRow["code2"];
            currentrow["name"] = _prodFindedRow["name"];
            // The totals use double.Parse on the text of the quantity and price, so both must hold
            // numbers. Rows from AddEmptyRow_ProductSet start with qty 1, so a buyprice of 1200
            // gives buytotal 1200.
            currentrow["buytotal"] = double.Parse(currentrow["child_qty"].ToString()) * double.Parse(currentrow["buyprice"].ToString());
            currentrow["saletotal"] = double.Parse(currentrow["child_qty"].ToString()) * double.Parse(currentrow["saleprice"].ToString());

            if (chkSaleAuto.IsChecked == true)
            {
                txtSalePrice.Text = m_dtTable_ProductSet.Compute("Sum(saletotal)", "").ToString();
            }

            if (chkBuyAuto.IsChecked == true)
            {
                txtBuyPrice.Text = m_dtTable_ProductSet.Compute("Sum(buytotal)", "").ToString();
                txtBuyPrice_Hide.Password = m_dtTable_ProductSet.Compute("Sum(buytotal)", "").ToString();
            }

            return true;
        }

        // 그리드에 빈 행 추가
        private void AddEmptyRow_ProductSet()
        {
            DataRow newrow = new ProductSetTable(GVar.Db).GetNewRow(m_dtTable_ProductSet);
            newrow["parent_pcode"] = Code;
            newrow["child_seq"] = m_dtTable_ProductSet.Rows.Count;
            newrow["child_qty"] = 1;
            newrow["data_creator"] = GVar.LoginUser.UserCode;
            newrow["data_updater"] = GVar.LoginUser.UserCode;
        }

        // 현재 그리드에 상품이 있는지 체크
        private bool Check_ProductCode(string _code)
        {
            for (int i = 0; i < m_dtTable_ProductSet.Rows.Count; i++)
            {
                if (m_dtTable_ProductSet.Rows[i]["child_pcode"].ToString() == _code) return false;
            }

            return true;
        }

        /// <summary>
        /// Marks the form as touched and recomputes the edited row's totals, then the auto price
        /// boxes. An empty price counts as 0, so qty 3 with saleprice 2000 and no buyprice gives
        /// saletotal 6000 and buytotal 0. An empty quantity resets the quantity and both totals to
        /// 0.
        /// </summary>
        private void dataview_product_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            DataRow dr = m_dtTable_ProductSet.Rows[dataGrid.GetListIndexByRowHandle(e.RowHandle)];
            if (e.OldValue == e.Value) return;
            m_bTouch = true;
            
            if (dr["child_qty"].ToString() != "")
            {
                dr["buytotal"] = double.Parse(dr["child_qty"].ToString()) * (dr["buyprice"].ToString() == "" ? 0 : double.Parse(dr["buyprice"].ToString()));
                dr["saletotal"] = double.Parse(dr["child_qty"].ToString()) * (dr["saleprice"].ToString() == "" ? 0 : double.Parse(dr["saleprice"].ToString()));
            }
            else
            {
                dr["child_qty"] = 0;
                dr["buytotal"] = 0;
                dr["saletotal"] = 0;
            }


            if (chkSaleAuto.IsChecked == true)
            {
                txtSalePrice.Text = m_dtTable_ProductSet.Compute("Sum(saletotal)", "").ToString();
            }

            if (chkBuyAuto.IsChecked == true)
            {
                txtBuyPrice.Text = m_dtTable_ProductSet.Compute("Sum(buytotal)", "").ToString();
                txtBuyPrice_Hide.Password = m_dtTable_ProductSet.Compute("Sum(buytotal)", "").ToString();
            }

            // The key columns are passed to AssignData_Product_Set only for rows whose child_pcode
            // is not empty.
            if (dr["child_pcode"].ToString() != "" || dr["child_pcode"].ToString() != string.Empty)
            {
                AssignData_Product_Set(dr);
                return;
            }
        }

        /// <summary>
        /// Passes each of the four key columns to TableBase.ChangedAssign with its own current
        /// value. It returns true in every case.
        /// </summary>
        private bool AssignData_Product_Set(DataRow dtRow)
        {
            TableBase.ChangedAssign(dtRow, "parent_pcode", dtRow["parent_pcode"]);
            TableBase.ChangedAssign(dtRow, "child_pcode", dtRow["child_pcode"]);
            TableBase.ChangedAssign(dtRow, "child_seq", dtRow["child_seq"]);
            TableBase.ChangedAssign(dtRow, "child_qty", dtRow["child_qty"]);
            return true;
        }

        /// <summary>
        /// Acts only on Enter in the name column. When both the stored cell value and the editor
        /// text are empty, the editor value is set to 1 and then back to empty. The final
        /// assignment is therefore a change from 1 rather than from an unchanged empty value.
        /// </summary>
        private void dataview_product_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Enter) return;

            if (dataGrid.CurrentColumn.FieldName != "name") return;

            string curvalue = string.Empty, editvalue = string.Empty;
            if (dataGrid.GetFocusedValue() != null) curvalue = dataGrid.GetFocusedValue().ToString();
            if (dataGrid.View.ActiveEditor != null && dataGrid.View.ActiveEditor.EditValue != null) editvalue = dataGrid.View.ActiveEditor.EditValue.ToString();

            if (curvalue == string.Empty && editvalue == string.Empty && dataGrid.View.ActiveEditor != null)
            {
                dataGrid.View.ActiveEditor.EditValue = 1;
                dataGrid.View.ActiveEditor.EditValue = string.Empty;
            }
        }

        /// <summary>
        /// When the table has exactly one row, such as the lone entry row in mode 1, and no editor
        /// is open, focusing the grid opens the editor so typing can start immediately.
        /// </summary>
        private void dataview_product_GotFocus(object sender, RoutedEventArgs e)
        {
            if (m_dtTable_ProductSet != null && m_dtTable_ProductSet.Rows.Count == 1
                && dataview_product.ActiveEditor == null)
            {
                dataview_product.ShowEditor();
            }
        }

        /// <summary>
        /// Custom tab order. Leaving the quantity column moves the focus to the name column of the
        /// next row, so after qty on row 2 the focus goes to row 3. Entering a column that is not a
        /// tab stop moves on to the next cell.
        /// </summary>
        private void dataview_product_FocusedColumnChanged(object sender, FocusedColumnChangedEventArgs e)
        {
            if (this.IsInitialized == false) return;
            // A change with no old or new column is ignored, for example the first focus into the
            // grid.
            if (e.NewColumn == null || e.OldColumn == null) return;
            // bChangedFocuse blocks re-entry, because setting FocusedRowHandle or CurrentColumn,
            // or calling MoveNextCell, can raise this event again. The flag must be cleared at the
            // end, or every later column change would be ignored.
            if (bChangedFocuse) return;
            
            bChangedFocuse = true;

            if (e.OldColumn.Name == "col_child_qty")
            {
                dataGrid.View.FocusedRowHandle = dataGrid.View.FocusedRowHandle + 1;
                dataGrid.CurrentColumn = dataGrid.Columns["name"];
                dataGrid.View.Focus();
            }
            else if (IsTabStopColumn(e.NewColumn.FieldName) == false)
            {
                dataview_product.MoveNextCell();
            }

            bChangedFocuse = false;
        }

        /// <summary>
        /// Check whether the specified column in the configuration stop array.
        /// </summary>
        /// <param name="_fieldName">it should be field name of a column.</param>
        /// <returns></returns>
        private bool IsTabStopColumn(string _fieldName)
        {
            // When m_gridTabStops is null every column counts as a stop, so no column is skipped.
            if (m_gridTabStops == null) return true;

            return m_gridTabStops.Contains(_fieldName);
        }

        #endregion

        #region 트랜젝션
        /// <summary>
        /// Replaces the stored components of Code with the grid rows and logs the differences.
        /// Returns true only if at least one row is inserted and no insert fails, so a grid with no
        /// product rows returns false. When Code is "-1" no delete runs, and only new rows are
        /// inserted.
        /// </summary>
        private bool SaveProductSet()
        {
            bool result = false;

            string SqlState = string.Empty;
            // For an existing parent, a before snapshot is taken for the change log, and then
            // every child row of that parent is deleted. A negative result from ExecuteNonQuery
            // stops the save before any insert.
            if (Code != "-1")
            {
                // 로그쿼리 실행
                m_dbObject.GetBeforeTable = ProductTable.GetUpdateQueryResult("product_set", int.Parse(Code));

                SqlState = string.Empty;
                SqlState = " delete from product_set where";
                SqlState = SqlState + " parent_pcode  = " + int.Parse(Code).ToString();

                if (GVar.Db.ExecuteNonQuery(SqlState) < 0) return false;
            }

            // 디비 갱신
            int max = 0;
            // In mode 1 the trailing entry row is excluded. For example, 3 products plus the entry
            // row give 4 rows and max 3.
            if (m_iMode == 1) max = m_dtTable_ProductSet.Rows.Count - 1;
            else max = m_dtTable_ProductSet.Rows.Count;
            for (int i = 0; i < max; i++)
            {
                DataRow dr = m_dtTable_ProductSet.Rows[i];

                // child_seq is rewritten from the position, as 1, 2, 3 and so on, so gaps and the
                // provisional values from AddEmptyRow_ProductSet disappear.
                TableBase.ChangedAssign(dr, "child_seq", i + 1);
                // Rows still pointing at the unsaved parent "-1" are moved to Code. In COPY every
                // row is moved to Code, because rows loaded from the source still carry the
                // source's code.
                if (int.Parse(dr["parent_pcode"].ToString()) == -1)
                {
                    TableBase.ChangedAssign(dr, "parent_pcode", Code);
                }
                if (m_saveMode == SaveMode.COPY)
                {
                    TableBase.ChangedAssign(dr, "parent_pcode", Code);
                }

                m_dtTable_ProductSet.Rows[i]["data_creator"] = GVar.LoginUser.UserCode;
                m_dtTable_ProductSet.Rows[i]["data_updater"] = GVar.LoginUser.UserCode;

                // Rows without a child product are skipped, and the first failed insert stops the
                // loop with result false. Rows inserted before it remain.
                if (m_dtTable_ProductSet.Rows[i]["child_pcode"].ToString() != string.Empty)
                {
                    if (!m_dbObject_ProductSet.InsertRow(m_dtTable_ProductSet.Rows[i], true))
                    {
                        result = false;
                        break;
                    }
                    result = true;
                }
            }


            // 로그테이블 비교
            if (m_dbObject.GetBeforeTable != null && m_dbObject.GetBeforeTable.Rows.Count > 0)
            {
                // 로그쿼리 실행
                m_dbObject.GetAfterTable = ProductTable.GetUpdateQueryResult("product_set", int.Parse(Code));

                if (m_dbObject.GetAfterTable != null && m_dbObject.GetAfterTable.Rows.Count > 0)
                {
                    m_dbObject.GetProductLogTable = ProductTable.CompareBeforeAfter(m_dbObject.GetBeforeTable, m_dbObject.GetAfterTable
                        , int.Parse(Code), GVar.LoginUser.OfficeCode, false, "product_set");
                }
            }

            // 고객중심의 상품관리(로그) 
            ProductTable.window_name = this.GetType().Name;
            if (m_dbObject.GetProductLogTable != null && m_dbObject.GetProductLogTable.Rows.Count > 0)
            {
                foreach (DataRow dr in m_dbObject.GetProductLogTable.Rows)
                {
                    ProductTable.WriteUpdatedLog(dr, "product_set", ProductTable.window_name, ProductTable.remarks);
                }
            }

            // The snapshots and the log table are cleared, so the next save does not compare
            // against stale data.
            m_dbObject.GetBeforeTable = null;
            m_dbObject.GetAfterTable = null;
            m_dbObject.GetProductLogTable = null;

            return result;
        }
        #endregion

        /// <summary>
        /// Inserts the buy multi-price rows whose nidx is "0" for this.Code. A null table after the
        /// COPY load means nothing to save, and the method returns true. A failed insert shows a
        /// message and returns false, and rows inserted before it remain.
        /// </summary>
        private bool SaveBuyMutilPrice()
        {
            // 다중단가 구매가저장
            if (m_saveMode == SaveMode.COPY && m_dtTable_Multprice_Buy == null)
            {
                // 다중단가 없어도 복사시 가져올수있도록
                string sqlSelect = "select 0 AS nidx, ocode, biztype, pcode, seq, price " +
                    ", price_type, remarks, data_created, data_creator, data_updated, data_updater from multi_price";

                string sqlWhere = string.Empty;
                sqlWhere += string.Format(" and pcode = {0}", ToSqlCode(CopyCode));
                sqlWhere += string.Format(" and ocode = {0}", GVar.LoginUser.OfficeCode);
                sqlWhere += string.Format(" and biztype = {0}", 0);

                if (sqlWhere != string.Empty)
                    sqlSelect += " WHERE" + sqlWhere.Substring(4);
                m_dtTable_Multprice_Buy = GVar.Db.GetDataTable(sqlSelect);
            }
            
            if (m_dtTable_Multprice_Buy == null) return true;
            // The backup keeps the single-office rows, so the fan-out below does not stay in the
            // form's table after the save.
            DataTable dttableBackup = m_dtTable_Multprice_Buy.Copy();

            // 다중단가 전사 등록옵션
            bool allBizOption = bool.Parse(GVar.ConfigDB.GetValue("상품_모든사업장_다중단가_적용(일반)", false.ToString()));
            if (allBizOption)
            {
                // Grouping by code lists each office code once.
                string sqlSelect = "select code from offices group by code";
                DataTable offices = GVar.Db.GetDataTable(sqlSelect);
                // The fan-out runs only when more than one office exists. With a single office the
                // rows are inserted as they are.
                if (offices != null && offices.Rows.Count > 1)
                {
                    DataTable allBizMPTable = m_dtTable_Multprice_Buy.Clone();
                    // Clone copies the primary key. It is removed because rows that differ only in
                    // ocode may share key values, and DataTable would reject them. For example, 2
                    // price rows and 3 offices produce 6 rows.
                    allBizMPTable.PrimaryKey = null;
                    for (int i = 0; i < m_dtTable_Multprice_Buy.Rows.Count; i++)
                    {
                        for (int j = 0; j < offices.Rows.Count; j++)
                        {
                            DataRow dr = allBizMPTable.NewRow();
                            dr.ItemArray = m_dtTable_Multprice_Buy.Rows[i].ItemArray;
                            dr["ocode"] = offices.Rows[j]["code"];
                            allBizMPTable.Rows.Add(dr);
                        }
                    }
                    m_dtTable_Multprice_Buy = allBizMPTable;
                }
            }

            // 저장되지 않은 다중단가(nidx = 0)를 등록한다.
            for (int i = 0; i < m_dtTable_Multprice_Buy.Rows.Count; i++)
            {
                DataRow uprow = m_dtTable_Multprice_Buy.Rows[i];

                // Only rows with nidx "0" are inserted. Rows already stored keep their nidx and
                // are left unchanged.
                if (uprow["nidx"].ToString() == "0")
                {
                    uprow["pcode"] = this.Code;
                    uprow["data_creator"] = GVar.LoginUser.UserCode;
                    uprow["data_updater"] = GVar.LoginUser.UserCode;
                    // AcceptChanges is called after the pcode and user fields are set, so the row
                    // is handed to InsertRow with no pending changes.
                    uprow.AcceptChanges();
                    if (!m_dbObject_Multprice.InsertRow(uprow, false))
                    {
                        System.Windows.MessageBox.Show(Properties.Resources.Str05964, Properties.Resources.Str01055);
                        return false;
                    }
                }
            }

            // 다중단가 전사 등록옵션
            if (allBizOption)
                m_dtTable_Multprice_Buy = dttableBackup;

            return true;
        }
    }
}
