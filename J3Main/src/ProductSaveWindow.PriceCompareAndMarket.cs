/*
 * Handles the product window's price-comparison grid, three open-market code grids, product
 * category lookup, origin panels and a few buttons. The price and open-market tables each keep a
 * trailing blank row in Added state for entry. Typing that row's key column (sitename or om_pcode)
 * appends a new blank row. The edited row is then accepted, so only the new row stays Added.
 * Editors are blocked until a row's key column has a value, and Enter-driven moves skip
 * non-tab-stop columns. DbSavePriceCom turns the named price rows into product_pricecom records
 * for Code according to m_saveMode.
 */
using MjWpfControls;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using J3Main.Modules;
using System.Windows.Interop;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using System.Windows.Input;
using System.Windows.Threading;
using System.Linq;
using MjLib.DB;
using MjLib;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace J3Main
{
    /// <summary>
    /// ProductSaveWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductSaveWindow : Window
    {
        #region Grid Event
        /// <summary>
        /// Returns false when the price-comparison grid has no column with that field name, or when
        /// the column's AllowEditing is explicitly False; Default and True both count as tab stops.
        /// </summary>
        private Boolean IsTabStopColumnPriceCom(string _fieldName)
        {
            Boolean isTabStop = true;

            if (dataGrid_pc.Columns[_fieldName]== null)
            {
                return false;
            }

            if ((DevExpress.Utils.DefaultBoolean)dataGrid_pc.Columns[_fieldName].GetValue(ColumnBase.AllowEditingProperty) == DevExpress.Utils.DefaultBoolean.False)
            {
                isTabStop = false;
            }

            return isTabStop;

        }

        /// <summary>
        /// Acts only on Enter-driven moves after the window has loaded. When the new column is not
        /// a tab stop, MoveNextCell raises this event again, so the cursor keeps skipping until it
        /// lands on an editable column.
        /// </summary>
        private void dataGrid_pc_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            if (this.IsLoaded == false)
            {
                return;
            }

            // Enter is checked both as a held key and through the grid's IsEnterKeyPressed flag;
            // clicks and arrow moves leave both false and end here.
            if (Keyboard.IsKeyDown(Key.Return) == false && dataGrid_pc.IsEnterKeyPressed == false)
            {
                return;
            }


            if (IsTabStopColumnPriceCom(e.NewColumn.FieldName) == false)
            {
                tableView_pc.MoveNextCell();
            }
        }

        /// <summary>
        /// Commits a price-comparison edit and keeps the trailing blank row in place. The blank row
        /// is the one in Added state; only a sitename change on it counts, and that change calls
        /// AddEmptyProductPriceComRow to append the next blank row. Example: typing "A" into the
        /// blank row's sitename (old value "") adds a new blank row, then AcceptChanges makes the
        /// edited row Unchanged, leaving the new row as the only Added one. Edits to other columns
        /// of the blank row return before AcceptChanges and leave it Added.
        /// </summary>
        private void tableView_pc_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            object value = e.Value;
            DataRow row = ((DataRowView)e.Row).Row;


            // A cleared cell arrives as DBNull. It is replaced with what GetDbNotNullValue gives
            // for the column's data type and written back, so the comparison below and the stored
            // row see that value instead of null.
            if (value == DBNull.Value)
            {
                value = GVar.Db.GetDbNotNullValue(m_dtTable_Product_PriceCom.Columns[e.Column.FieldName].DataType);
                row[e.Column.FieldName] = value;
            }

            // Reference equality and Equals are both tested, so a boxed value equal to the old one
            // ends the handler without touching the row or the touch flag.
            if (e.OldValue == value || e.OldValue.Equals(value))
            {
                return;
            }

            int rowIdx = dataGrid_Op.GetListIndexByRowHandle(e.RowHandle);

            if (row.RowState == DataRowState.Added)
            {
                if (e.Column.FieldName != "sitename")
                {
                    return;
                }

                AddEmptyProductPriceComRow();
            }
            else if (row.RowState == DataRowState.Unchanged && row.HasVersion(DataRowVersion.Proposed))
            {
                // An existing row still holding a proposed version is in an open edit; EndEdit
                // moves those values into the current version before AcceptChanges below.
                row.EndEdit();
            }

            // Set for committed edits on existing rows and for sitename entry on the blank row,
            // marking the price-comparison list as changed.
            m_bPriceComTouch = true;

            /*----------------------------
            * EditValue가 null이 넘어가는 상황에 대비해 
            * OldValue != EditValue 일때만 
            * AcceptChanges를 해준다.
            ------------------------------*/
            row.AcceptChanges();
        }

        /// <summary>
        /// Cancels editors on every column but sitename while the row's sitename is empty, so a row
        /// must be named before its url or price can be typed.
        /// </summary>
        private void tableView_pc_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {

            if (((DataRowView)e.Row)["sitename"].ToString() == "" && e.Column.FieldName != "sitename")
            {
                e.Cancel = true;
                return;

            }
        }

        /// <summary>
        /// Explains the order maximum quantity field in an information box: the most units of a
        /// product that can be ordered, with decimals not applied when a box inner quantity exists.
        /// </summary>
        private void btnOrderMaxQty_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation("상품 별로 주문할 수 있는 최대 수량을 의미합니다.\n" +
                                "박스내품이 있는 경우 소수점은 적용되지 않습니다.", GMod.GetApplicationProductName());
        }

        /// <summary>
        /// SelectAll is queued on the dispatcher so it runs after the editor has finished showing,
        /// leaving its whole text selected for overtyping.
        /// </summary>
        private void tableView_pc_ShownEditor(object sender, EditorEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() => { e.Editor.SelectAll(); }));
        }
        #endregion

        #region 가격비교
        /// <summary>
        /// Writes the grid's price-comparison rows to product_pricecom under the product Code. Rows
        /// with an empty sitename, including the trailing blank row, are skipped. seq is the row's
        /// index in the grid table plus one, so named rows 0 and 2 around a blank row 1 get seq 1
        /// and 3. In ADDNEW mode the table goes to Mutil_Insert, otherwise to Mutil_Update, and a
        /// failure shows a resource message. When dt ends with no rows in EDIT mode, Mutil_Delete
        /// is called with the product code.
        /// </summary>
        private void DbSavePriceCom()
        {
            string sSql = string.Empty;
            DataTable dt = null;

            if (m_dtTable_Product_PriceCom == null)
            {
                return;
            }

            // The pcode -1 filter is used to fetch the product_pricecom column layout, from which
            // GetNewRow builds the rows to save.
            sSql = "select * from product_pricecom where pcode = -1";
            dt = GVar.Db.GetDataTable(sSql, true);

            if (dt == null)
            {
                return;
            }

            for (int i = 0; i < m_dtTable_Product_PriceCom.Rows.Count; i++)
            {
                DataRow dataRow = m_dtTable_Product_PriceCom.Rows[i];
                if (dataRow["sitename"].ToString() == "")
                {
                    continue;
                }
                DataRow drNew = m_dbObject_Product_PriceCom.GetNewRow(dt);
                drNew["seq"] = i + 1;
                drNew["pcode"] = Code;
                drNew["sitename"] = dataRow["sitename"];
                drNew["siteurl"] = dataRow["siteurl"];
                drNew["price"] = dataRow["price"];
                drNew.AcceptChanges();
            }
            // The row count of dt after the loop decides between writing rows and, in edit mode,
            // deleting the product's entries.
            if (dt.Rows.Count > 0)
            {
                if (m_saveMode == SaveMode.ADDNEW)
                {
                    if (m_dbObject_Product_PriceCom.Mutil_Insert(dt) == false)
                    {
                        MessageBox.Show(J3Main.Properties.Resources.Str05943, J3Main.Properties.Resources.Str01055);
                        return;
                    }
                }
                else
                {
                    if (m_dbObject_Product_PriceCom.Mutil_Update(dt) == false)
                    {
                        MessageBox.Show(J3Main.Properties.Resources.Str05943, J3Main.Properties.Resources.Str01055);
                        return;
                    }
                }
            }
            else
            {
                if (m_saveMode == SaveMode.EDIT)
                {
                    m_dbObject_Product_PriceCom.Mutil_Delete(int.Parse(Code));
                }
            }

        }
        /// <summary>
        /// Queues CellSiteUrlButtonClick on the dispatcher so it runs after the button click event
        /// has returned.
        /// </summary>
        private void ButtonEditSettings_SiteUrlButtonClick(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(CellSiteUrlButtonClick));
        }
        /// <summary>
        /// Opens the focused row's siteurl with Process.Start, which hands the string to the shell.
        /// An empty url does nothing, and any exception shows an invalid-path message. The focused
        /// row handle is used directly as the DataTable row index, so this relies on grid rows
        /// being in table order.
        /// </summary>
        private void CellSiteUrlButtonClick()
        {
            int focusRowHandle;
            string url = string.Empty;

            if (dataGrid_pc.View.FocusedRowHandle < 0)
            {
                return;
            }

            focusRowHandle = dataGrid_pc.View.FocusedRowHandle;
            url = m_dtTable_Product_PriceCom.Rows[focusRowHandle]["siteurl"].ToString();

            if (url == "")
            {
                return;
            }

            try
            {
                System.Diagnostics.Process.Start(url);
            }
            catch (Exception)
            {
                MessageBox.Show("잘못된 url경로 입니다.", "확인");
            }
        }
        private void ButtonEditSettings_SiteNameButtonClick(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(CellSiteNameButtonClick));
        }
        /// <summary>
        /// Deletes the focused price-comparison row after a Yes/No confirmation; the blank entry
        /// row and negative handles do nothing. GVar.Db.DataRowDelete receives the row's seq, and
        /// AcceptChanges then resets every remaining row to Unchanged. That also clears the
        /// trailing blank row's Added state, so SetAdded on the last row restores it and the next
        /// sitename entry is again treated as new.
        /// </summary>
        private void CellSiteNameButtonClick()
        {

            if (dataGrid_pc.View.FocusedRowHandle < 0)
            {
                return;
            }

            int detailRow = dataGrid_pc.View.FocusedRowHandle;
            DataRow dataRow = m_dtTable_Product_PriceCom.Rows[detailRow];
            if (dataRow["sitename"].ToString() == "")
            {
                return;
            }

            if (MessageBox.Show(J3Main.Properties.Resources.Str05946, "가격비교삭제", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
            {
                return;
            }

            GVar.Db.DataRowDelete(m_dtTable_Product_PriceCom, dataRow["seq"].ToString());
            m_dtTable_Product_PriceCom.AcceptChanges();
            m_dtTable_Product_PriceCom.Rows[m_dtTable_Product_PriceCom.Rows.Count - 1].SetAdded();
            dataGrid_pc.View.Focus();

            m_bPriceComTouch = true;
        }


        #endregion

        #region ProductCategory

        /// <summary>
        /// Reacts only to user changes. The initial selection has no removed items and is ignored,
        /// as are an empty selection and the "-1" heading item. Other values go to
        /// SearchProdCateCode, which shows a message for a category that is not level 2; the
        /// selection itself is left unchanged.
        /// </summary>
        private void cmbProd_cate_code_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            if (cmbProd_cate_code.SelectedIndex < 0)
            {
                return;
            }

            if (cmbProd_cate_code.SelectedValue.ToString() == "-1")
            {
                //선택아이템 헤딩
                return;
            }

            if (SearchProdCateCode(int.Parse(cmbProd_cate_code.SelectedValue.ToString())) == false)
            {
                ComboBox cb = (ComboBox)sender;

                return;
            }

        }

        /// <summary>
        /// Reads lv for the category code and returns true only for level 2. An unknown code
        /// returns false silently, while a known code at another level shows Str05863 before
        /// returning false.
        /// </summary>
        private bool SearchProdCateCode(int _code)
        {
            string sqlSelect = string.Empty;

            sqlSelect = "SELECT lv";
            sqlSelect += " FROM product_category ";
            sqlSelect += " WHERE code = " + _code.ToString();
            DataTable dt = GVar.Db.GetDataTable(sqlSelect, true);
            if (dt == null || dt.Rows.Count == 0)
            {


                return false;
            }

            if (int.Parse(dt.Rows[0]["lv"].ToString()) != 2)
            {
                System.Windows.MessageBox.Show(J3Main.Properties.Resources.Str05863);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the first level-2 category (pc3) under _code, where _code may be its grandparent
        /// or parent, ordered by code2. The office restriction applies only when the config flag
        /// parses as True and GetOfficeXProudctCateogry reports it for the login office. Then only
        /// level-2 categories linked to that office in office_x_product_category are searched. If
        /// nothing matches, a fallback query runs, and 0 is returned only when that also finds
        /// nothing.
        /// </summary>
        private int SearchLimit1Category(int _code)
        {
            string sqlSelect = string.Empty;
            int code = 0;
            Boolean bOfficeXProductCategory = false;
            int ocode = GVar.LoginUser.OfficeCode;

            if (bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품소분류만검색", "False")) == true)
            {
                bOfficeXProductCategory = DbObject.ProductCategoryTable.GetOfficeXProudctCateogry(ocode);
            }

            if (bOfficeXProductCategory == true)
            {
                sqlSelect = " SELECT ";
                sqlSelect += " pc3.code";
                sqlSelect += " FROM ((( office_x_product_category AS ox";
                sqlSelect += " INNER JOIN product_category pc3 ON ( ox.prod_cate_code = pc3.code ))";
                sqlSelect += " INNER JOIN product_category pc2 ON ( pc2.code = pc3.parent_code ))";
                sqlSelect += " INNER JOIN product_category pc ON ( pc.code = pc2.parent_code ))";

                sqlSelect += " WHERE ";
                // The same _code fills both placeholders, so it matches either the grandparent
                // (pc) or the parent (pc2) of the level-2 row.
                sqlSelect += string.Format("( pc.code = {0} OR pc2.code = {0} )", _code);
                sqlSelect += " AND ox.ocode = " + ocode.ToString();

                // 이름순으로 보이도록 표시하다보니 01코드(식품) 가 최상단에 보여지는 문제가 발생하여 코드순으로 정렬
                sqlSelect += " ORDER BY pc3.code2 ";

                sqlSelect += " LIMIT 1";

            }
            else
            {
                sqlSelect = " SELECT ";
                sqlSelect += " pc3.code";
                sqlSelect += " FROM (( product_category AS pc ";
                sqlSelect += " INNER JOIN product_category pc2 ON ( pc.code = pc2.parent_code ))";
                sqlSelect += " INNER JOIN product_category pc3 ON ( pc2.code = pc3.parent_code ))";

                sqlSelect += " WHERE ";
                sqlSelect += string.Format("( pc.code = {0} OR pc2.code = {0} )", _code);

                // 이름순으로 보이도록 표시하다보니 01코드(식품) 가 최상단에 보여지는 문제가 발생하여 코드순으로 정렬
                sqlSelect += " ORDER BY pc3.code2 ";

                sqlSelect += " LIMIT 1";
            }

            DataTable dt = GVar.Db.GetDataTable(sqlSelect, true);
            if (dt == null || dt.Rows.Count == 0)
            {
                sqlSelect = string.Empty;
                // 중에서 소분류 코드 찾을 수 없으면?  사업장전용이든 모든 사업장 카테고리 사용이든 소분류 하나는 반드시 찾아서 돌려준다.
                if (bOfficeXProductCategory == true)
                {
                    sqlSelect = " SELECT code";
                    sqlSelect += " FROM product_category ";
                    sqlSelect += " WHERE code IN ( ";
                    sqlSelect += " select prod_cate_code as code from office_x_product_category where ocode = " + ocode.ToString();
                    sqlSelect += " UNION ALL ";
                    sqlSelect += " SELECT code ";
                    sqlSelect += " FROM product_category ";
                    sqlSelect += " WHERE ";
                    sqlSelect += " LEFT(code2,3) IN ( ";
                    sqlSelect += " SELECT ";
                    sqlSelect += " LEFT(code2,3) ";
                    sqlSelect += " FROM product_category ";
                    sqlSelect += " WHERE code IN ( ";
                    sqlSelect += " select prod_cate_code as code from office_x_product_category where ocode = " + ocode.ToString();
                    sqlSelect += " )) AND lv = 0  ";
                    sqlSelect += " UNION ALL ";
                    sqlSelect += " SELECT code ";
                    sqlSelect += " FROM product_category ";
                    sqlSelect += " WHERE ";
                    sqlSelect += " LEFT(code2,6) IN ( ";
                    sqlSelect += " SELECT ";
                    sqlSelect += " LEFT(code2,6) ";
                    sqlSelect += " FROM product_category ";
                    sqlSelect += " WHERE code IN ( ";
                    sqlSelect += " select prod_cate_code as code from office_x_product_category where ocode = " + ocode.ToString();
                    sqlSelect += " )) AND lv = 1) ";
                    sqlSelect += " AND lv = 2 ";
                    sqlSelect += " ORDER BY code2 ";
                    sqlSelect += " LIMIT 1";
                }
                else
                {
                    // Without the office restriction the fallback is simply the level-2 category
                    // with the lowest code2.
                    sqlSelect = " SELECT ";
                    sqlSelect += " pc.code ";
                    sqlSelect += " FROM product_category AS pc ";
                    sqlSelect += " WHERE pc.lv = 2 ";
                    sqlSelect += " ORDER BY pc.code2 ";
                    sqlSelect += " LIMIT 1";
                }


                DataTable dt2 = GVar.Db.GetDataTable(sqlSelect, true);
                if (dt2 == null || dt2.Rows.Count == 0)
                {
                    // When even the fallback finds nothing, 0 is returned instead of parsing a
                    // row.
                    code = 0;
                }
                else
                {
                    code = int.Parse(dt2.Rows[0]["code"].ToString());
                }



            }
            else
            {
                code = int.Parse(dt.Rows[0]["code"].ToString());
            }


            return code;
        }
        #endregion

        #region 원산지
        /// <summary>
        /// Switches origin panels by the checked radio button's Tag. Tag 0 hides all three group
        /// boxes, 1 shows gbOriginKor and loads its three combos, and 2 shows gbOriginFor and loads
        /// its two. Stored selections come from parent_code1, parent_code2 and animal_code of the
        /// first m_dtTable row. A button without a Tag is ignored, and any other number leaves the
        /// panels as they are.
        /// </summary>
        private void radOriginType_Checked(object sender, RoutedEventArgs e)
        {
            int type = 0;

            if ((sender as RadioButton).Tag == null)
            {
                return;
            }

            type = int.Parse((sender as RadioButton).Tag.ToString());

            switch (type)
            {
                case 0:
                    gbOriginKor.Visibility = Visibility.Hidden;
                    gbOpt.Visibility = Visibility.Hidden;
                    gbOriginFor.Visibility = Visibility.Hidden;


                    break;
                case 1:
                    gbOriginKor.Visibility = Visibility.Visible;
                    gbOpt.Visibility = Visibility.Hidden;
                    gbOriginFor.Visibility = Visibility.Hidden;

                    // Fills the top combo, then selects the stored parent_code1; when that value
                    // is not in the list SelectedValue stays null and the first item is chosen.
                    FillComboBoxUtil.Fill(cmbAnimalTypeM, DbObject.AnimalTraceBuyTable.GetFillComboBoxData_AnimalCategory(0, null, false), FillComboBoxUtil.TopItemType.UNKNOWN);
                    cmbAnimalTypeM.SelectedValue = int.Parse(m_dtTable.Rows[0]["parent_code1"].ToString());

                    if (cmbAnimalTypeM.SelectedValue == null)
                    {
                        cmbAnimalTypeM.SelectedIndex = 0;
                    }

                    // The drop-down-closed handlers are called directly, in parent-then-child
                    // order. Each is called between setting its level's stored value and the next
                    // level's, so each lower combo is handled after the level above has its
                    // selection.
                    cmbAnimalTypeM_DropDownClosed(this, null);
                    cmbAnimalTypeD1.SelectedValue = int.Parse(m_dtTable.Rows[0]["parent_code2"].ToString());
                    cmbAnimalTypeD1_DropDownClosed(this, null);

                    // A null animal_code means no detail was stored, so the first item is selected
                    // instead of parsing the value.
                    if (m_dtTable.Rows[0]["animal_code"] == DBNull.Value)
                    {
                        cmbAnimalTypeD2.SelectedIndex = 0;
                    }
                    else
                    {
                        cmbAnimalTypeD2.SelectedValue = int.Parse(m_dtTable.Rows[0]["animal_code"].ToString());
                    }

                    // The detail combo is disabled when the middle combo has no items.
                    if (cmbAnimalTypeD1.Items.Count == 0)
                    {
                        cmbAnimalTypeD2.IsEnabled = false;
                    }

                    break;
                case 2:
                    gbOriginKor.Visibility = Visibility.Hidden;
                    gbOpt.Visibility = Visibility.Hidden;
                    gbOriginFor.Visibility = Visibility.Visible;

                    // The gbOriginFor panel starts at the middle level. D1 is filled from
                    // GetFillComboBoxData_AnimalCategory(0, …) and set to parent_code2, falling
                    // back to its first item. Calling cmbOriginAnimalTypeD1_DropDownClosed then
                    // refills D2 from that choice before animal_code is applied.
                    FillComboBoxUtil.Fill(cmbOriginAnimalTypeD1, DbObject.AnimalTraceBuyTable.GetFillComboBoxData_AnimalCategory(0, null, true), FillComboBoxUtil.TopItemType.NONE);
                    cmbOriginAnimalTypeD1.SelectedValue = int.Parse(m_dtTable.Rows[0]["parent_code2"].ToString());

                    if (cmbOriginAnimalTypeD1.SelectedValue == null)
                    {
                        cmbOriginAnimalTypeD1.SelectedIndex = 0;
                    }

                    cmbOriginAnimalTypeD1_DropDownClosed(this, null);

                    if (m_dtTable.Rows[0]["animal_code"] == DBNull.Value)
                    {
                        cmbOriginAnimalTypeD2.SelectedIndex = 0;
                    }
                    else
                    {
                        // An animal_code missing from the refilled D2 list leaves SelectedValue
                        // null, so the first item is selected.
                        cmbOriginAnimalTypeD2.SelectedValue = int.Parse(m_dtTable.Rows[0]["animal_code"].ToString());

                        if (cmbOriginAnimalTypeD2.SelectedValue == null)
                        {
                            cmbOriginAnimalTypeD2.SelectedIndex = 0;
                        }
                    }
                    break;
            }



        }

        /// <summary>
        /// Re-enables D2, clears its items and refills it through
        /// GetFillComboBoxData_AnimalCategory with 1 and D1's selected value, so D2 follows the
        /// current D1 choice.
        /// </summary>
        private void cmbOriginAnimalTypeD1_DropDownClosed(object sender, EventArgs e)
        {
            cmbOriginAnimalTypeD2.IsEnabled = true;
            cmbOriginAnimalTypeD2.ItemsSource = null;
            FillComboBoxUtil.Fill(cmbOriginAnimalTypeD2, DbObject.AnimalTraceBuyTable.GetFillComboBoxData_AnimalCategory(1, cmbOriginAnimalTypeD1.SelectedValue, true)
               , FillComboBoxUtil.TopItemType.NONE);
        }



        #endregion

        #region 오픈마켓
        /// <summary>
        /// Shared by the open-market grids. Like the price grid, it acts only on Enter after load
        /// and skips the om_code_del column by moving to the next cell.
        /// </summary>
        private void dataGrid_OpenMarket_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            if (this.IsLoaded == false)
            {
                return;
            }

            if (Keyboard.IsKeyDown(Key.Return) == false && ((MjDataGrid)sender).IsEnterKeyPressed == false)
            {
                return;
            }

            if (IsTabStopColumn_OpenMarket(e.NewColumn.FieldName, sender) == false)
            {
                ((MjDataGrid)sender).View.MoveNextCell();
            }
            else
            {
                // On a tab-stop column, a one-shot 100 ms DispatcherTimer opens the editor if none
                // is active. The Tick handler stops the timer first so it fires once. Attaching
                // Tick after Start still works because ticks are raised on this dispatcher thread
                // after this handler returns.
                DispatcherTimer timer = new DispatcherTimer();
                timer.Interval = TimeSpan.FromMilliseconds(100);
                timer.Start();
                timer.Tick += (object sender2, EventArgs args) =>
                {
                    timer.Stop();

                    if (((MjDataGrid)sender).View.ActiveEditor == null)
                    {
                        ((MjDataGrid)sender).View.ShowEditor(true);
                    }
                };
            }
        }

        /// <summary>
        /// One handler serves the cell buttons of all the open-market grids. Its MjDataGrid
        /// ancestor is found by walking up the visual tree from the button, and the work runs after
        /// the click through the dispatcher.
        /// </summary>
        private void ButtonEditSettings_OpenMarket(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                Button btn = sender as Button;

                if (btn == null)
                {
                    return;
                }

                DependencyObject parent = btn;


                // target이 button일 경우, MjDataGrid 찾기
                while (parent != null && (parent is MjDataGrid) == false)
                    parent = VisualTreeHelper.GetParent(parent);

                MjDataGrid grid = parent == null ? null : (parent as MjDataGrid);
                if (grid != null)
                {
                    CellButtonClick_OpenMarket(grid);
                }
            }));
        }

        /// <summary>
        /// Removes the focused row of dataGrid_Naver, dataGrid_11st or dataGrid_Coupang; the grid
        /// name picks the table, the om_key (1, 3 or 6) and the storeListMap entry. The blank entry
        /// row, recognised by an empty om_pcode, is not deleted.
        /// </summary>
        private void CellButtonClick_OpenMarket(object sender)
        {
            MjDataGrid grid = sender as MjDataGrid;
            if (grid != null)
            {

                int focusRowHandle = grid.View.FocusedRowHandle;
                DataTable dt = null;
                List<StoreItem> storeListItems = new List<StoreItem>();
                int _className = 0;
                DataRow row;

                switch (grid.Name.ToString())
                {
                    case "dataGrid_Naver":
                        dt = m_dtTable_Product_Naver;
                        _className = 1;
                        storeListItems = storeListMap[1];
                        break;
                    case "dataGrid_11st":
                        dt = m_dtTable_Product_11st;
                        _className = 3;
                        storeListItems = storeListMap[3];
                        break;
                    case "dataGrid_Coupang":
                        dt = m_dtTable_Product_Coupang;
                        _className = 6;
                        storeListItems = storeListMap[6];
                        break;
                    default:
                        break;
                }


                row = dt.Rows[focusRowHandle];

                if (row["om_pcode"].ToString() == "")
                {
                    return;
                }

                row.Delete();

                dt.AcceptChanges();

                // AcceptChanges leaves every row Unchanged, so the last row is set back to Added
                // as the entry row; an emptied table gets a fresh one from AddEmptyOpenMarketRow.
                if (dt.Rows.Count > 0)
                {
                    dt.Rows[dt.Rows.Count - 1].SetAdded();
                }
                else
                {
                    AddEmptyOpenMarketRow(dt, _className, storeListItems);
                }

                grid.View.Focus();
            }
        }

        /// <summary>
        /// Appends the blank entry row for an open-market table. pcode is -1 while adding a product
        /// and Code otherwise, both code columns are empty strings, and key_code comes from the
        /// first store item. Nothing is added for a null or empty store list, so such a market gets
        /// no entry row.
        /// </summary>
        private void AddEmptyOpenMarketRow(DataTable _dataTable, int _omKey, List<StoreItem> _storeItems)
        {
            if (_storeItems == null || _storeItems.Count == 0)
            {
                return;
            }

            var newEmptyRow = _dataTable.NewRow();

            newEmptyRow["om_key"] = _omKey;

            if (m_saveMode == SaveMode.ADDNEW)
            {
                newEmptyRow["pcode"] = -1;
            }
            else
            {
                newEmptyRow["pcode"] = Code;
            }

            newEmptyRow["om_pcode"] = "";
            newEmptyRow["om_opcode"] = "";
            newEmptyRow["key_code"] = GMod.ConvertToInt(_storeItems[0].key_code.ToString());

            _dataTable.Rows.Add(newEmptyRow);
        }

        /// <summary>
        /// Acts only on Enter with an editor open in the om_pcode or om_opcode column of an
        /// open-market grid, found by walking up from the TableView. When both the focused cell and
        /// the editor are empty, the editor value is set to 1 and back to an empty string. The
        /// editor then holds an explicitly assigned empty string when Enter commits it.
        /// </summary>
        private void tableView_OpenMarket_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            /*----------------------------
            * 네이버/11번가 오픈마켓  코드입력시 엔터누르면 수정못하는
            * 문제 수정 (EditValue 인식못해서 Null로 처리해서
            * 저장오류남)
            ------------------------------*/
            if (e.Key != Key.Return)
            {
                return;
            }

            if (((TableView)sender).ActiveEditor == null)
            {
                return;
            }


            if (sender is TableView)

            {


                DependencyObject parent = sender as TableView;
                // target이 button일 경우, MjDataGrid 찾기
                while (parent != null && (parent is MjDataGrid) == false)
                    parent = VisualTreeHelper.GetParent(parent);

                MjDataGrid grid = parent == null ? null : (parent as MjDataGrid);
                if (grid != null)
                {

                    if (new String[] { "om_pcode", "om_opcode" }.Contains(grid.CurrentColumn.FieldName) == false)
                    {
                        return;
                    }


                    string codeValue = String.Empty;
                    string editValue = String.Empty;

                    if (grid.GetFocusedValue() != null)
                    {
                        codeValue = grid.GetFocusedValue().ToString();
                    }

                    if (((TableView)sender).ActiveEditor != null && ((TableView)sender).ActiveEditor.EditValue != null)
                    {
                        editValue = ((TableView)sender).ActiveEditor.EditValue.ToString();
                    }


                    if (codeValue == String.Empty && editValue == String.Empty)
                    {

                        ((TableView)sender).ActiveEditor.EditValue = 1;
                        ((TableView)sender).ActiveEditor.EditValue = String.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// A row with an empty om_pcode allows editing only in om_pcode, except that om_opcode
        /// stays open when it already has a value. That case marks the event handled and returns
        /// before Cancel is set.
        /// </summary>
        private void tableView_OpenMarket_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            DataRowView row = (DataRowView)e.Row;

            if (row["om_pcode"].ToString() == "" && row["om_opcode"].ToString() != "" && e.Column.FieldName == "om_opcode")
            {
                e.Handled = true; return;
            }

            if (row["om_pcode"].ToString() == "" && e.Column.FieldName != "om_pcode")
            {
                e.Cancel = true;
                return;

            }
        }

        /// <summary>
        /// Every existing column is a tab stop except om_code_del; a missing grid or column returns
        /// false, so navigation moves past it.
        /// </summary>
        private Boolean IsTabStopColumn_OpenMarket(string _fieldName, object _dataGrid)
        {
            Boolean isTabStop = true;
            MjDataGrid dataGrid = _dataGrid as MjDataGrid;

            if (dataGrid == null)
            {
                return false;
            }

            if (dataGrid.Columns[_fieldName] == null)
            {
                return false;
            }


            if (_fieldName == "om_code_del")
            {
                isTabStop = false;
            }

            return isTabStop;
        }

        /// <summary>
        /// Open-market counterpart of the price-comparison commit. The grid is found by walking up
        /// from the TableView, its name picks the table and store list, and om_pcode plays the role
        /// of sitename. Typing om_pcode on the Added blank row appends a new blank row before
        /// AcceptChanges makes the edited row Unchanged. Unlike the price grid, no touch flag is
        /// set.
        /// </summary>
        private void tableView_OpenMarket_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            object value = e.Value;
            DataRow row = ((DataRowView)e.Row).Row;
            DataTable dt = null;
            List<StoreItem> storeListItems = new List<StoreItem>();

            if (sender is TableView)

            {
                DependencyObject parent = sender as TableView;
                // target이 button일 경우, MjDataGrid 찾기
                while (parent != null && (parent is MjDataGrid) == false)
                    parent = VisualTreeHelper.GetParent(parent);

                MjDataGrid grid = parent == null ? null : (parent as MjDataGrid);
                if (grid == null)
                {
                    return;
                }

                int _className = 0;

                switch (grid.Name.ToString())
                {
                    case "dataGrid_Naver":
                        dt = m_dtTable_Product_Naver;
                        _className = 1;
                        storeListItems = storeListMap[1];
                        break;
                    case "dataGrid_11st":
                        dt = m_dtTable_Product_11st;
                        _className = 3;
                        storeListItems = storeListMap[3];
                        break;
                    case "dataGrid_Coupang":
                        dt = m_dtTable_Product_Coupang;
                        _className = 6;
                        storeListItems = storeListMap[6];
                        break;
                    default:
                        break;
                }


                if (value == DBNull.Value)
                {
                    value = GVar.Db.GetDbNotNullValue(dt.Columns[e.Column.FieldName].DataType);
                    row[e.Column.FieldName] = value;
                }

                if (e.OldValue == value || e.OldValue.Equals(value))
                {
                    return;
                }

                int rowIdx = grid.GetListIndexByRowHandle(e.RowHandle);

                if (row.RowState == DataRowState.Added)
                {

                    if (e.Column.FieldName != "om_pcode")
                    {
                        return;
                    }

                    AddEmptyOpenMarketRow(dt, _className, storeListItems);
                }
                else if (row.RowState == DataRowState.Unchanged && row.HasVersion(DataRowVersion.Proposed))
                {
                    row.EndEdit();
                }

                /*----------------------------
                * EditValue가 null이 넘어가는 상황에 대비해 
                * OldValue != EditValue 일때만 
                * AcceptChanges를 해준다.
                ------------------------------*/
                row.AcceptChanges();
            }
        }

        #endregion

        /// <summary>
        /// Refills D2 whenever D1's selection changes, not only when its drop-down closes.
        /// </summary>
        private void cmbOriginAnimalTypeD1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            cmbOriginAnimalTypeD1_DropDownClosed(this, null);
        }

        /// <summary>
        /// Opens ProductEditLogReportUC as an MDI child of the application's MainWindow, passes the
        /// product code and name from the first m_dtTable row, then closes this window.
        /// </summary>
        private void btnProductEditLog_Click(object sender, RoutedEventArgs e)
        {
            MainWindow mw = Application.Current.MainWindow as MainWindow;
            ProductEditLogReportUC uc = (ProductEditLogReportUC)mw.MdiChildShow(new ProductEditLogReportUC());
            uc.SetResult(int.Parse(m_dtTable.Rows[0]["code"].ToString()), m_dtTable.Rows[0]["name"].ToString());

            this.Close();
        }

        /// <summary>
        /// Builds a two-column name/content table of this window's settings. Each row pairs a
        /// resource-string label with a stored value, read from m_cfgForm with a True or False
        /// default, or from GVar.ConfigDB for one entry. Any exception shows its message and
        /// returns null.
        /// </summary>
        private DataTable GetConfigValueResult()
        {
            try
            {
                DataTable dt = new DataTable();
                DataColumn dc = null;
                dc = new DataColumn("name", typeof(string));
                dt.Columns.Add(dc);

                dc = new DataColumn("content", typeof(string));
                dt.Columns.Add(dc);
                dt.Rows.Add(Properties.Resources.Str00286, m_cfgForm.GetValue("chkCode1Auto", true.ToString()));
                dt.Rows.Add(Properties.Resources.Str00082 + Properties.Resources.Str02871, m_cfgForm.GetValue("chkBCodeSkip", false.ToString()));
                dt.Rows.Add(Properties.Resources.Str02869, m_cfgForm.GetValue("chkBcodeAuto", false.ToString()));
                dt.Rows.Add(Properties.Resources.Str02872, m_cfgForm.GetValue("chkBCodeChkDGT", false.ToString()));
                dt.Rows.Add(Properties.Resources.Str03054, GVar.ConfigDB.GetValue("상품모든사업장적용(일반)", "False"));
                dt.Rows.Add(Properties.Resources.Str02909, m_cfgForm.GetValue("chkHidePrice", false.ToString()));

                return dt;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return null;
            }
        }
    }
}
