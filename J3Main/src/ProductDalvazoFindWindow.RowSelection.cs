/*
 * Handles what happens after a product row is picked or edited in the product find window. A
 * picked row is copied into m_helper.SelectedDataTable, either as it is or, for set and
 * stock-option products, expanded into its component products from product_set, with each quantity
 * scaled by the picked quantity. The add and edit handlers open save dialogs and then refresh the
 * affected grid row through RefreshSheetRow, and the IFindWindow members hand the selection back
 * to the caller. The category combo and category popup handlers store the chosen category in
 * m_cfgForm and rerun the query by raising the query button's click, with m_NoSelTreeYn stopping
 * the combo handler from querying a second time. The cell-change handler keeps qty and the
 * bowl/box/piece breakdown consistent and selects each row whose quantity is not zero.
 */
using DevExpress.Xpf.Grid;
using J3Main.BaseClasses;
using MjLib;
using MjLib.DB;
using MjWpfForms;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace J3Main
{
    /// <summary>
    /// 상품코드FIND
    /// </summary>
    public partial class ProductDalvazoFindWindow : Window, IFindWindow
    {
        #region 데이터선택
        /// <summary>
        /// 데어터선택
        /// </summary>
        /// <param name="rowv"></param>
        /// <returns>데이터가 있었는지 여부</returns>
        bool SeletedDataImport(DataRowView rowv, int iType)
        {
            // A null row means nothing was picked, so the caller gets false and nothing is
            // imported.
            if (rowv == null) return false;

            double dQty;
            string sCode;
            int iSetYn = 0;

            // iType 1 looks the code up in the helper's currently loaded table; any other value
            // uses m_AllDataTable. The chosen table is only used by ImportRow for its primary-key
            // lookup.
            DataTable dtImpTable = null;

            if (iType == 1)
            { dtImpTable = m_helper.m_dtTable; }
            else
            { dtImpTable = m_AllDataTable; }

            //선택된 상품코드
            sCode = rowv.Row[m_dbObject.KeyField].ToString(); //Code

            // set_yn "0" is a single product and "1" is a set; any other text, including an empty
            // value, is treated as a stock option (2).
            if (rowv.Row["set_yn"].ToString() == "0") //낱개
            {
                iSetYn = 0;
            }
            else if (rowv.Row["set_yn"].ToString() == "1") //세트
            {
                iSetYn = 1;
            }
            else //재고옵션
            {
                iSetYn = 2;
                // With mIsStockMoveBox, a stock-option product takes the set branch, so it is
                // expanded by DataSelectSet when IsProdSetMulti is on and imported as a plain row
                // otherwise.
                if (mIsStockMoveBox)
                {
                    //2022.12.03 재고이동(박스) 옵션 사용시 세트처럼 취급
                    iSetYn = 1;
                }
            }

            // qty must hold text that double.Parse accepts; it only matters when a set is
            // expanded, where it multiplies each component's child quantity.
            dQty = double.Parse(rowv.Row["qty"].ToString());  //2012.05.31

            if (sCode == null)
            {
                System.Windows.MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);//선택한 자료가 없습니다.
                return false;
            }

            if (iSetYn == 0)
            {
                ImportRow(dtImpTable, sCode);
            }
            else if (iSetYn == 1)
            {
                //2011.09.02
                if (m_parms.IsProdSetMulti)
                {
                    // When IsProdSetNoSelect is on together with IsProdSetMulti, set products are
                    // refused with a message and nothing is added.
                    if (m_parms.IsProdSetNoSelect)
                    {
                        System.Windows.MessageBox.Show(Properties.Resources.Str03669 + "\n\n" + Properties.Resources.Str03708, Properties.Resources.Str01055);
                        return false;
                    }

                    // SelectedDataTable receives the component rows instead of the set row; a set
                    // with no components in the office makes the whole selection fail.
                    if (!DataSelectSet(sCode, dQty)) return false;
                }
                else
                {
                    ImportRow(dtImpTable, sCode);
                }
            }
            else
            {
                //2014.07.11 : 재고옵션 상품은 박스관리2 사용시 구성상품으로 풀어서 선택
                if (m_parms.IsProdSetMulti_BoxManage2 && GVar.ConfigDB.AddonIsProdSetMulti_BoxManage2)
                {
                    // Expansion needs both the parameter flag and the configuration addon flag; if
                    // either is off, the stock-option product is imported as a single row.
                    if (!DataSelectSet_BoxManage2(sCode, dQty)) return false;
                }
                else
                {
                    ImportRow(dtImpTable, sCode);
                }
            }

            return true;

        }
        
        /// <summary>
        /// 코드 복사
        /// </summary>
        /// <param name="findDatable"></param>
        /// <param name="code"></param>
        private void ImportRow(System.Data.DataTable findDatable, string code)
        {
            // Rows.Find needs a primary key on the table and finds the row by its code; a found
            // row is copied into the selection with its current values.
            DataRow row = findDatable.Rows.Find(code);

            //상품코드 찾았으면
            if (row != null && row.Table.Rows.Count > 0)
            {
                m_helper.SelectedDataTable.ImportRow(row);
                return;
            }

            //상품코드 직접찾기 
            string sSql = ModDalvazoProdFind.GetSqlSelect(m_parms, m_iOcode);
            // Fallback when the code is not in the loaded table: the same select used by the find
            // query, filtered by code. The code is appended without quotes, so it is compared as a
            // number.
            sSql = sSql + " WHERE a.code = " + code;

            row = GVar.Db.GetDataRow(sSql);
            m_helper.SelectedDataTable.ImportRow(row);
            return;
        }

        /// <summary>
        /// 기본 상품(코드 1)을 찾기 문자열 이름으로 선택 결과에 넣고 창을 닫음
        /// </summary>
        /// <returns></returns>
        bool DataSelectEmpty()
        {
            string sSql = string.Empty;

            // Returns product code 1 together with computed columns: qty and jqty fixed at 0, an
            // empty maker_code_name and lastyn '0', plus the tax name from the joined dictionary.
            sSql = "SELECT  a.*, b.*, c.* , d.comp_name as cust_buy_name, 0 as qty,  0 as jqty, h.name as tax_name, '' as maker_code_name, '0' as lastyn FROM product_m as a ";
            sSql += " INNER JOIN product_d as b ON a.code = b.pcode ";
            sSql += " INNER JOIN product_category as c on a.prod_cate_code = c.code ";
            // The tax name comes from code_dictionary rows with cate_code 4, through GMod's
            // translation table and filter helpers.
            sSql = sSql + " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " as h on a.tax_yn = h.code and h.cate_code = 4" + GMod.GetTransWhr("h");
            sSql += " LEFT JOIN customers as d on b.cust_buy_code_d = d.code ";

            string sWhere = string.Empty;
            // The filter text starts with " AND" and is passed to RefreshSheetCommon separately
            // from the select.
            sWhere += " AND a.code = 1";

            // An explicit Ocode above 0 takes priority; otherwise the logged-in user's office is
            // used. The same rule is repeated in both set-expansion methods.
            if (m_parms.Ocode > 0)
            { sWhere = sWhere + " AND b.ocode = " + m_parms.Ocode.ToString(); }
            else
            { sWhere = sWhere + " AND b.ocode = " + GVar.LoginUser.OfficeCode.ToString(); }

            m_helper.RefreshSheetCommon(sSql, sWhere, txtFind.Text, searchLimitBox, false, "", m_parms.IsAllowProdAddNew, "", "");

            // With no row, the window closes without setting DialogResult, so ShowDialog returns
            // false to the caller even though this method returns true.
            if (m_helper.m_dtTable.Rows.Count == 0)
            {
                System.Windows.MessageBox.Show(Properties.Resources.Str03671, Properties.Resources.Str01055);
                Close();
            }
            else
            {
                DataRow dr = m_helper.m_dtTable.Rows[0];

                // The quantity starts at 1 unless IsQtyDefaultZero asks for it to stay 0.
                if (!m_parms.IsQtyDefaultZero)
                {
                    dr["qty"] = 1;
                }

                // The code 1 row takes whatever text the user typed as its name. AcceptChanges
                // then commits the edits so the imported copy is not marked as modified.
                dr["name"] = this.txtFind.Text.ToString();
                m_helper.m_dtTable.AcceptChanges();

                // Clone copies only the schema. Clearing the primary key lets rows with the same
                // code be added later.
                m_helper.SelectedDataTable = m_helper.m_dtTable.Clone();

                m_helper.SelectedDataTable.PrimaryKey = null;
                // The key of grid row 0 is found again in m_dtTable through its primary key, and
                // only that row goes into the selection.
                string code = m_helper.GetRowKey(0);
                m_helper.SelectedDataTable.ImportRow(m_helper.m_dtTable.Rows.Find(code));

                // Setting DialogResult to true before Close makes the caller's ShowDialog return
                // true.
                DialogResult = true;
                Close();
            }
            return true;
        }

        /// <summary>
        /// 등록 상품 여부 체크
        /// </summary>
        /// <param name="_Ccode"></param>
        /// <returns></returns>
        private bool IsCustProdYN(int _Ccode)
        {
            // Returns true when at least one customer_x_product row exists for this customer code
            // and the current BizMode, compared as its integer value.
            string sSql = "select ccode from customer_x_product where ccode = " + _Ccode + " AND biztype = " + (int)m_parms.BizMode;
            DataTable rTable = GVar.Db.GetDataTable(sSql);

            if (rTable.Rows.Count == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 등록 상품분류 여부 체크
        /// </summary>
        /// <param name="_Ccode"></param>
        /// <returns></returns>
        private bool IsCustProdCateYN(int _Ccode)
        {
            // Same existence test against customer_x_product_category, with no business-mode
            // filter.
            string sSql = "select nidx from customer_x_product_category where ccode = " + _Ccode;

            DataTable rTable = GVar.Db.GetDataTable(sSql);

            if (rTable.Rows.Count == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 세트상품의 구성상품을 선택 결과에 추가
        /// </summary>
        bool DataSelectSet(string _sCode, double _dqty)
        {
            DataTable dtTable = null;

            string sSql = ModDalvazoProdFind.GetSqlSelect(m_parms, m_iOcode);
            // Components are the products listed as child_pcode under this parent in product_set,
            // limited to the office's detail rows.
            sSql = sSql + " where a.code in (select ps.child_pcode from product_set as ps where ps.parent_pcode = " + _sCode + ")";
            if (m_parms.Ocode > 0)
            { sSql = sSql + " AND b.ocode = " + m_parms.Ocode.ToString(); }
            else
            { sSql = sSql + " AND b.ocode = " + GVar.LoginUser.OfficeCode.ToString(); }

            dtTable = GVar.Db.GetDataTable(sSql);

            // No component rows means false, which makes SeletedDataImport report failure.
            if (dtTable.Rows.Count == 0) return false; //한건도 입력되지 않았을 때

            string sChildQty;

            if (dtTable != null)
            {
                //qty 컬럼 추가
                DataColumn dtcn = new DataColumn("qty", typeof(double));
                // qty defaults to 0 so that components without a product_set match keep a zero
                // quantity.
                dtcn.DefaultValue = 0;
                dtTable.Columns.Add(dtcn);

                //20140205 사이즈 옵션에서 상품세트 출고시 구성 상품별 인식 순서 적용 (프로세스에 의존)
                dtcn = new DataColumn("child_seq", typeof(int));
                dtcn.DefaultValue = 0;

                // child_seq is added only when the query did not return it. It is also added to
                // SelectedDataTable so that the imported rows keep the value, since ImportRow
                // copies only columns that exist in the target.
                if (!dtTable.Columns.Contains(dtcn.ColumnName))
                {
                    dtTable.Columns.Add(dtcn);
                }

                DataColumn dtcn_SelectedDataTable = new DataColumn("child_seq", typeof(int));
                dtcn_SelectedDataTable.DefaultValue = 0;

                if (!m_helper.SelectedDataTable.Columns.Contains(dtcn_SelectedDataTable.ColumnName))
                {
                    m_helper.SelectedDataTable.Columns.Add(dtcn_SelectedDataTable);
                }
            }

            for (int i = 0; i < dtTable.Rows.Count; i++)
            {
                sChildQty = string.Empty;
                DataRow rowt = dtTable.Rows[i];

                // Each component needs its own lookup for its child_qty and child_seq under this
                // parent.
                sSql = "select ps.child_qty, ps.child_seq from product_set as ps where ps.parent_pcode = " + _sCode + " and child_pcode = " + int.Parse(rowt["code"].ToString());

                DataRow rowi = GVar.Db.GetDataRow(sSql);

                if (rowi != null)
                {
                    sChildQty = rowi["child_qty"].ToString();
                    // Example: a picked quantity of 2 with child_qty 3 gives the component a qty
                    // of 6.
                    rowt["qty"] = _dqty * GMod.ConvertToDouble(sChildQty);

                    rowt["child_seq"] = rowi["child_seq"].ToString();
                }

                rowi.Table.Dispose();

                m_helper.SelectedDataTable.ImportRow(rowt);
                    
            }

            if (m_helper.SelectedDataTable.Rows.Count > 0)
            {
                //20140205 사이즈 옵션에서 상품세트 출고시 구성 상품별 인식 순서 적용 (프로세스에 의존)
                m_helper.SelectedDataTable.DefaultView.Sort = "child_seq";
                // Sorting by child_seq and rebuilding with ToTable(true) puts components in
                // sequence order. It replaces SelectedDataTable with a new table and drops rows
                // that are identical in every column.
                m_helper.SelectedDataTable = m_helper.SelectedDataTable.DefaultView.ToTable(true);
            }

            return true;

        }

        /// <summary>
        /// 2014.07.10
        /// 재고옵션(박스관리2) 상품의 구성상품을 구성수량만큼 선택 결과에 추가
        /// </summary>
        /// <param name="_sCode"></param>
        /// <param name="_dqty"></param>
        /// <returns></returns>
        bool DataSelectSet_BoxManage2(string _sCode, double _dqty)
        {
            DataTable dtTable = null;

            string sSql = ModDalvazoProdFind.GetSqlSelect(m_parms, m_iOcode);
            // Joining product_set instead of using a subquery yields one row per product_set entry
            // for each component.
            sSql += "  INNER JOIN product_set as s ON (s.child_pcode = a.code )";
            sSql = sSql + " WHERE s.parent_pcode = " + _sCode;

            if (m_parms.Ocode > 0)
            { sSql = sSql + " AND b.ocode = " + m_parms.Ocode.ToString(); }
            else
            { sSql = sSql + " AND b.ocode = " + GVar.LoginUser.OfficeCode.ToString(); }

            dtTable = GVar.Db.GetDataTable(sSql);

            if (dtTable.Rows.Count == 0) return false; //한건도 입력되지 않았을 때

            string sChildQty;

            if (dtTable != null)
            {
                //qty 컬럼 추가
                DataColumn dtcn = new DataColumn("qty", typeof(double));
                dtcn.DefaultValue = 0;
                dtTable.Columns.Add(dtcn);
            }

            for (int i = 0; i < dtTable.Rows.Count; i++)
            {
                sChildQty = string.Empty;
                DataRow rowt = dtTable.Rows[i];

                sSql = "select ps.child_qty from product_set as ps where ps.parent_pcode = " + _sCode + " and child_pcode = " + int.Parse(rowt["code"].ToString());
                // An empty child_qty counts as 1. For example, a picked quantity of 5 gives 5 for
                // that component.
                sChildQty = GVar.Db.ExecuteScalar(sSql).ToString();
                if (sChildQty == "")
                {
                    sChildQty = "1";
                }
                // Unlike DataSelectSet, this path adds no child_seq and does not re-sort the
                // selection.
                rowt["qty"] = _dqty * double.Parse(sChildQty);

                m_helper.SelectedDataTable.ImportRow(rowt);

            }

            return true;
        }
        #endregion

        #region 데이터입력
        /// <summary>
        /// 데이터 입력
        /// </summary>
        /// <returns></returns>
        bool DataAdd()
        {
            string sSql = string.Empty;
            string cateCode = string.Empty;
            ProductSaveWindow pop = null;

            // The new-product dialog opens with its name prefilled from the find text.
            pop = new ProductSaveWindow(SaveMode.ADDNEW);
            pop.Owner = this;
            pop.txtName.Text = m_parms.FindText;

            //1차 분류가 선택되어 있는 경우에는 해당 분류코드 셋팅
            if (cmbProduct.SelectedIndex > 0)
            {
                // When a first-level category is picked (index above 0), the level-2
                // product_category row whose code2 matches it is looked up. Single quotes are
                // doubled to keep the literal intact.
                sSql = "SELECT a.code FROM product_category AS a";
                sSql = sSql + " WHERE a.code2 = '" + cmbProduct.SelectedValue?.ToString()?.Replace("'", "''") + "'";
                sSql += " AND a.lv = 2";

                cateCode = GVar.Db.ExecuteScalar(sSql);

                // An empty result leaves the dialog's category unset; otherwise the code is parsed
                // with int.Parse.
                if (cateCode != "")
                {
                    pop.Cate_code = int.Parse(cateCode);
                }
            }

            // Cancelling the dialog returns false and leaves the grid unchanged.
            if (pop.ShowDialog() != true) return false;
            
            string code = pop.Code;

            // The grid row for the code returned by the dialog is refreshed in add mode.
            RefreshSheetRow(code, SaveMode.ADDNEW);
            return true;

        }

        /// <summary>
        /// 데이터 수정
        /// </summary>
        /// <param name="_rowHandle"></param>
        /// <returns></returns>
        bool DataEdit(int _rowHandle)
        {
            // A null key means no row is at this handle.
            string code = m_helper.GetRowKey(_rowHandle);

            if (code == null)
            {
                System.Windows.MessageBox.Show(Properties.Resources.MSG_EDIT_SELECT); //수정할 자료를 선택하십시요
                return false;
            }

            // A set product is opened in ProductSetSaveWindow in VIEW mode, focused on the grid's
            // current column, and only when the set-management addon is on. No grid row is
            // refreshed afterwards.
            if (dataGrid1.GetCellValue(_rowHandle, "set_yn").ToString() == "1") //세트
            {
                if (GVar.ConfigDB.AddonProductSet) //세트관리 모듈 사용
                {
                    ProductSetSaveWindow popw = null;
                    popw = new ProductSetSaveWindow(SaveMode.VIEW, 1);

                    popw.Owner = this;
                    popw.Code = code;
                    popw.FirstFocusFieldName = dataGrid1.CurrentColumn.FieldName;

                    if (popw.ShowDialog() != true) return false;
                }
                else
                {
                    System.Windows.MessageBox.Show(Properties.Resources.Str05874, Properties.Resources.Str01055); // 세트관리 모듈이 사용되지 않습니다.해당 자료는 수정할수 없습니다.
                    return false;
                }
            }
            else if (dataGrid1.GetCellValue(_rowHandle, "set_yn").ToString() == "2") //재고옵션
            {
                // Stock-option products cannot be edited here; the user only gets a message.
                System.Windows.MessageBox.Show(Properties.Resources.Str05866 + "\n\n" + Properties.Resources.Str05867, Properties.Resources.Str01055);
                return false;
            }
            else //낱개
            {
                // A single product is edited in ProductSaveWindow, and its grid row is refreshed
                // only if the dialog returns true.
                ProductSaveWindow pop = null;
                pop = new ProductSaveWindow(SaveMode.EDIT);
                pop.Owner = this;
                pop.Code = code;
                if (pop.ShowDialog() != true) return false;
                RefreshSheetRow(code, SaveMode.EDIT);
            }

            return true;
        }
        #endregion

        #region IFindWindow 멤버
        /// <summary>
        /// 선택한 한 row를 DataRow 형태로 리턴
        /// </summary>
        /// <returns></returns>
        public System.Data.DataRow GetResultRow()
        {
            // The single-row result is built by the helper's shared routine.
            return m_helper.GetResultRowCommon();
        }
        /// <summary>
        /// 선택한 range row를 DataRow 형태의 배열로 리턴
        /// </summary>
        /// <returns></returns>
        public System.Data.DataTable GetResultTable()
        {
            // Returns the helper's current selection table. DataSelectSet replaces that table, so
            // the result should be read after the selection finishes.
            return m_helper.SelectedDataTable;
        }
        public string GetResultCallType()
        {
            return m_helper.CallType;
        }
        #endregion

        private void dataGrid1_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            if (e.IsGetData == true)
            {
                // The integer color_code is split into bytes in machine order, and byte 0 becomes
                // alpha. On a little-endian machine, 0x01020304 gives A=4, R=3, G=2, B=1.
                byte[] bColorCode = BitConverter.GetBytes(int.Parse(e.GetListSourceFieldValue("color_code").ToString()));

                Color color = new Color();
                color.A = bColorCode[0];
                color.R = bColorCode[1];
                color.G = bColorCode[2];
                color.B = bColorCode[3];

                e.Value = color;
            }
            else
            {
                // On a set request, the edited value is written back to the color_code cell of the
                // matching row.
                dataGrid1.SetCellValue(dataGrid1.GetRowHandleByListIndex(e.ListSourceRowIndex), "color_code", e.Value);
            }

        }

        #region 1차분류
        /// <summary>
        /// 콤보박스1 선택 : 비품, 상품,소모품 
        /// </summary>
        private void cmbProduct_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //combobox 데이터가 바인딩되면 바로 실행하지 않기 위해서
            //sender , e.AddedItems , e.RemovedItems 3가지가 비어 있음.
            //또한 콤보박스에 ItemsSource를 넣으면 Row==1 Columns=0일때
            //e.AddedItems , e.RemovedItems 의 갯수가 1이상임
            if (e.RemovedItems.Count == 0) return;

            //2012.04.09 분류1,2차분류는 2가지방식으로 이벤트가 호출된다.
            //               콤보박스선택, 분류1차TREE에서 선택(findwindow에서 여러방법으로 열림)
            //                  폼에서 찾기클릭하여 열었을때(cmbProduct_SelectionChanged) : cmbProduct 콤보박스 선택
            //                  1,2차 분류와 같은 상품에서 찾기클릭하여 열었을때(btnProduct_Click)  : 상품분류1차TREE 선택

            if (m_NoSelTreeYn == true) return;

            // m_NoSelComboYn stays set while the query and the focus change run.
            m_NoSelComboYn = true;

            //2012.03.01 신상품 입력 후 상품분류를 리프레쉬해준다.
            if (cmbProduct.SelectedValue != null)
            {
                // The chosen category is stored in m_cfgForm. With no selection, the stored value
                // is rewritten unchanged, defaulting to "-1".
                m_cfgForm.SetValue("cmbProduct", cmbProduct.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("cmbProduct", m_cfgForm.GetValue("cmbProduct", "-1"));
            }

            // Raising the query button's click runs its handler, so the grid is requeried with the
            // new category before focus moves.
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));

            // Focus moves using the category value just stored.
            FindFocus_M(m_cfgForm.GetValue("cmbProduct", "-1").ToString());

            dataGrid1.View.Focus();
            m_NoSelComboYn = false;

        }
        #endregion

        #region 1,2차분류
        /// <summary>
        /// 1,2차분류
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            ProductCategoryPopUpWindow pop = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            // The popup is owned by this window's owner, not by this window.
            pop.Owner = this.Owner;

            if (pop.ShowDialog() == true)
            {
                //2012.04.09 1차분류는 값을 셋팅후 아래 cmbProduct_SelectionChanged 이벤트가 실행되는데
                //               셋팅과 이벤트가 이어져 있다보니 TREE에서 선택해도 이벤트가 호출되어 jcb분류조회를 다시 하게 됨으로
                //               강제로 아래 cmbProduct_SelectionChanged 이벤트가 실행되지 않도록 조치함.
                m_NoSelTreeYn = true;

                // Setting SelectedValue fires cmbProduct_SelectionChanged, which returns at once
                // because m_NoSelTreeYn is set.
                cmbProduct.SelectedValue = pop.Code2_Sub_Result;
                
                //2012.03.01 신상품 입력 후 상품분류를 리프레쉬해준다.
                if (cmbProduct.SelectedValue != null)
                {
                    m_cfgForm.SetValue("cmbProduct", cmbProduct.SelectedValue.ToString());
                }
                else
                {
                    m_cfgForm.SetValue("cmbProduct", m_cfgForm.GetValue("cmbProduct", "-1"));
                }

                btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));

                FindFocus_M(m_cfgForm.GetValue("cmbProduct", "-1").ToString());

                dataGrid1.View.Focus();
                // Clearing the flag afterwards lets later combo picks query normally.
                m_NoSelTreeYn = false;

            }
        }
        #endregion


        #region 체크박스 매입단가 행숨김
        /// <summary>
        /// 체크박스 매입단가 행숨김
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkBuypriceHide_Click(object sender, RoutedEventArgs e)
        {
            // The check state is stored as text ("True" or "False") for the next time the window
            // opens.
            m_cfgForm.SetValue("chkBuypriceHide", chkBuypriceHide.IsChecked.ToString());

            if (chkBuypriceHide.IsChecked == true)
            {
                dataGrid1.Columns["buyprice"].Visible = false;
            }
            else
            {
                dataGrid1.Columns["buyprice"].Visible = true;
            }
            
        }
        #endregion

        #region 체크박스 재고수량 행단위숨김
        private void chkStockHide_Click(object sender, RoutedEventArgs e)
        {
            // The stock-hide setting is stored the same way. Unlike the buy-price toggle, this
            // toggle requeries afterwards.
            m_cfgForm.SetValue("chkStockHide", chkStockHide.IsChecked.ToString());

            if (chkStockHide.IsChecked == true)
            {
                dataGrid1.Columns["jqty"].Visible = false;
                dataGrid1.Columns["box_jqty"].Visible = false;
                dataGrid1.Columns["bowl_jqty"].Visible = false;
                dataGrid1.Columns["piece_jqty"].Visible = false;
            }
            else
            {
                //행단위 재고수량 화면에서 사용 여부 체크 2012.05.07
                //window 생성시 화면에서 창고선택한게 아니라 0으로 입력되어 있음
                if (m_parms.Scode == 0)
                {
                    dataGrid1.Columns["jqty"].Visible = false;
                    dataGrid1.Columns["box_jqty"].Visible = false;
                    dataGrid1.Columns["bowl_jqty"].Visible = false;
                    dataGrid1.Columns["piece_jqty"].Visible = false;
                }
                else
                {
                    dataGrid1.Columns["jqty"].Visible = true;
                    // The box and piece stock columns follow IsBoxUse, and the bowl column follows
                    // IsBowlUse.
                    dataGrid1.Columns["box_jqty"].Visible = GVar.IsBoxUse;
                    dataGrid1.Columns["bowl_jqty"].Visible = GVar.IsBowlUse;
                    dataGrid1.Columns["piece_jqty"].Visible = GVar.IsBoxUse;
                }
            }

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            
        }
        #endregion

        /// <summary>
        /// 그리드 선택 행 변경시 이벤트
        /// </summary>
        private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            if (e.RoutedEvent == null) return;
        }

        /// <summary>
        /// 박스수량변경 셀 이벤트
        /// </summary>
        private void dataview_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // Records the visible index of the edited column.
            iVisibleIndex = (e.Column.VisibleIndex);

            //수량 필드에서 이벤트 발생시
            if (e.Column.Name == "qty")
            {
                DataRow dr = ((((RowEventArgs)e as RowEventArgs).Row as DataRowView).Row);

                // The qty path splits the new quantity into bowl, box and piece using the row's
                // packqty and bowlpackqty through GMod.CalculateQtyToBox.
                double dblQty = GMod.ConvertToDouble(e.Value.ToString());
                int iBowlPackQty = GMod.ConvertToInt(dr["bowlpackqty"].ToString());
                int iPackQty = GMod.ConvertToInt(dr["packqty"].ToString());
                double dblBowl = 0, dblBox = 0, dblPiece = 0;

                #region 박스 수량 변경
                if (GVar.IsBowlUse)
                {
                    GMod.CalculateQtyToBox(dblQty, iPackQty, iBowlPackQty, out dblBox, out dblBowl, out dblPiece);

                    dr["bowl"] = dblBowl;
                    dr["box"] = dblBox;
                    dr["piece"] = dblPiece;
                }
                else
                {
                    GMod.CalculateQtyToBox(dblQty, iPackQty, out dblBox, out dblPiece);

                    dr["box"] = dblBox;
                    dr["piece"] = dblPiece;
                }
            #endregion

                // Selection follows quantity: a non-zero qty selects the row and zero unselects
                // it. Both edit paths keep this rule.
                if (dblQty != 0)
                { dataGrid1.SelectItem(e.RowHandle); }
                else
                { dataGrid1.UnselectItem(e.RowHandle); }

            }
            else if ((e.Column.Name == "bowl" || e.Column.Name == "box" || e.Column.Name == "piece"))
            {
                DataRow dr = ((((RowEventArgs)e as RowEventArgs).Row as DataRowView).Row);

                //기존값과 새로 입력한 값이 다르지 않으면 리턴
                if (e.OldValue == e.Value) return;

                int iBowlPackQty = GMod.ConvertToInt(dr["bowlpackqty"].ToString());
                int iPackQty = GMod.ConvertToInt(dr["packqty"].ToString());

                //원본 bowlpackqty
                if (e.Column.Name == "bowl" && iBowlPackQty == 0)
                {
                    MsgBox.ShowInformation(this, Properties.Resources.Str05868); //해당 상품은 대(B/C)로 설정된 단위 값이 없습니다. 대 수량은 입력하실수 없습니다.
                    dr[e.Column.Name] = e.OldValue;
                    dataGrid1.Focus();
                    return;
                }

                //원본 packqty
                if (e.Column.Name == "box" && iPackQty == 0)
                {
                    MsgBox.ShowInformation(this, Properties.Resources.Str05869); //해당 상품은 박스(EA)로 설정된 단위 값이 없습니다. 박스 수량은 입력하실수 없습니다.
                    dr[e.Column.Name] = e.OldValue;
                    dataGrid1.Focus();
                    return;
                }

                //행의 변경된 값을 넣어주고
                dr[e.Column.Name] = e.Value ;
                double dblBowl = GMod.ConvertToDouble(dr["bowl"].ToString());
                double dblBox = GMod.ConvertToDouble(dr["box"].ToString());
                double dblPiece = GMod.ConvertToDouble(dr["piece"].ToString());

                double dblQty = 0;

                #region 박스 수량 변경
                if (GVar.IsBowlUse)
                {
                    // The units are summed back into pieces and then split again. Example: bowl 1
                    // × 10 + box 2 × 20 + piece 3 gives 53, which is then normalized into bowl,
                    // box and piece.
                    dblQty = dblBowl * iBowlPackQty + dblBox * iPackQty + dblPiece;
                    GMod.CalculateQtyToBox(dblQty, iPackQty, iBowlPackQty, out dblBox, out dblBowl, out dblPiece);
                }
                else
                {
                    dblQty =  dblBox * iPackQty + dblPiece;
                    GMod.CalculateQtyToBox(dblQty, iPackQty, out dblBox, out dblPiece);
                }

                // Bowl is written back only when bowls are in use. Box, piece and qty are always
                // written back from the normalized result.
                if (GVar.IsBowlUse)
                {
                    dr["bowl"] = dblBowl;
                }

                dr["box"] = dblBox;
                dr["piece"] = dblPiece;
                dr["qty"] = dblQty;
            #endregion

                if (dblQty != 0)
                { dataGrid1.SelectItem(e.RowHandle); }
                else
                { dataGrid1.UnselectItem(e.RowHandle); }
            }
        }
    }
}
