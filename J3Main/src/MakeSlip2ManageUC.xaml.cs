/*
 * Lists production order lines that still have quantity left to produce and turns the selected
 * ones into production records. The query button builds a SQL string from the filter controls and
 * binds the result table to the grid. The user edits newqty on the selected rows and presses the
 * production button. MakeListValid then counts the rows to process, and MakeListOut walks the same
 * selection. For each row, MakeListOutDet_Insert writes a master record and its material detail
 * rows, prices them, and adds the produced quantity to the order line. After any success the grid
 * is queried again and the make-slip screen opens or refreshes.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using MjWpfForms;
using MjWpfForms.ZipCode;
using J3Main.Modules;
using J3Main.DbObject;

using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Editors;
using J3Main.UserControls;


namespace J3Main
{
    //=================================================================================
    //
    //  생산지시  -  생산처리 UserControl
    //
    //=================================================================================
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class MakeSlip2ManageUC : MdiChildCommon
    {
        #region ─────────────────────────  변 수  ─────────────────────────
        /// <summary>
        /// Result of the last query and the grid's ItemsSource; it is disposed and replaced on
        /// every query.
        /// </summary>
        private DataTable                   m_dtTable;
        /// <summary>
        /// BOM rows loaded by RefreshBomList for the pricing of one order line, and cleared again
        /// after that line's materials are inserted.
        /// </summary>
        private DataTable                   m_dtTableBom;
        private MjLib.IConfigManager        m_cfgForm;
        private MjLib.IConfigManager        m_cfgGrid;
        /// <summary>
        /// Number of selected rows with a nonzero newqty. MakeListValid computes it, and
        /// MakeListOut uses it as the progress maximum and to compare against the success count.
        /// </summary>
        private double                      m_MakeListCnt = 0;
        /// <summary>
        /// Production direction. Its int value is used as the makemode filter when querying and as
        /// the makemode value written to each new master row.
        /// </summary>
        private BomMode                     m_BomMode;
        /// <summary>
        /// Type of the make-slip screen to open after processing; the constructor always sets it to
        /// NORMAL.
        /// </summary>
        private MakeType                    m_MakeType;
        #endregion


        #region ─────────────────────────  초기화 처리  ─────────────────────────
        /// <summary>
        /// The mode is part of the config key, so each mode keeps its own saved form and grid
        /// settings.
        /// </summary>
        public MakeSlip2ManageUC(BomMode _BomMode)
        {
            InitializeComponent();
            // The control is named after the mode, so two instances in different modes get
            // distinct names.
            Name                = _BomMode.ToString();

            m_cfgForm           = GMod.GetUserConfig(this.GetType().Name + _BomMode.ToString());
            m_cfgGrid           = GMod.GetUserGridConfig(m_cfgForm.GetID());

            m_BomMode           = _BomMode;
            m_MakeType          = MakeType.NORMAL;

            // The title depends on both the mode and m_MakeType; with m_MakeType fixed to NORMAL
            // above, the [일반] title of each mode is the one chosen.
            if (m_BomMode == BomMode.JEONG)
            {
                if (m_MakeType == MakeType.NORMAL)
                    this.Title  = "지시대 생산처리_[일반]";
                else
                    this.Title  = "지시대 생산처리_[외주]";
            }
            else
            {
                if (m_MakeType == MakeType.NORMAL)
                    this.Title  = "지시대 (역)생산처리_[일반]";
                else
                    this.Title  = "지시대 (역)생산처리_[외주]";
            }
        }
        #endregion

        #region ─────────────────────────  Form Load / After Show / Button Events  ─────────────────────────
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared loading step reports failure, the screen closes before any control is
            // filled.
            if (LoadedCommon(m_cfgForm) == false)
            {
                this.Close();
                return;
            }

            this.dtpDate.ToDay();

            // Picks one of three product search parameter types from PC config keys; the first key
            // takes priority over the second. All three variants hide box and set data, allow
            // multi-select and hide per-item quantities.
            if(bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")) == true)
            {
                ProductDalvazoFindWindow.Params parms = new ProductDalvazoFindWindow.Params("");
                parms.IsShowBoxData     = false;
                parms.IsShowSetData     = false;
                parms.IsAllowMultiSelect = true;
                parms.IsMultiQtyView = false;
                fbProduct.Parms = parms;
            }
            else if(bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == false)
            {
                ProductFindWindow.Params parms = new ProductFindWindow.Params("");
                parms.IsShowBoxData     = false;
                parms.IsShowSetData     = false;
                parms.IsAllowMultiSelect = true;
                parms.IsMultiQtyView = false;
                fbProduct.Parms         = parms;
            }
            else
            {
                ProductInformalFindWindow.Params parms = new ProductInformalFindWindow.Params("");
                parms.IsShowBoxData     = false;
                parms.IsShowSetData     = false;
                parms.IsAllowMultiSelect = true;
                parms.IsMultiQtyView = false;
                fbProduct.Parms         = parms;
            }

            //  콤보박스 조회
            FillComboBoxUtil.Fill(this.cmbProductCategory, ProductCategoryTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.ALL, null);
            // The office combo preselects the login user's office, and the storehouse list is
            // loaded for that same office to match.
            FillComboBoxUtil.Fill(this.cmbOffice,          OfficesTable.GetFillComboBoxData(false), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            FillComboBoxUtil.Fill(this.cmbStoreHouses,     StoreHousesTable.GetFillComboBoxData(GVar.LoginUser.OfficeCode), FillComboBoxUtil.TopItemType.ALL, null); 
            // The line combo restores the last line saved by cmbLine_SelectionChanged, with -1 as
            // the default when nothing was saved.
            FillComboBoxUtil.Fill(this.cmbLine,            MakeLineTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbLine", "-1"));

            //'dataGrid1의 상태 설정
            InitSpread();
        }
        #endregion

        //  스프레드 초기화
        #region ─────────────────────────  InitSpread() : 그리드 초기화  ─────────────────────────
        private void InitSpread()
        {
            // Applies the saved grid layout in view style. The four quantity columns then use the
            // configured decimal count for quantities.
            this.dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);
            this.dataGrid1.SetColumnTypeNumber("qty",       GVar.ConfigDB.OptQtyDecNum, true, false, true, false);
            this.dataGrid1.SetColumnTypeNumber("makeqty",   GVar.ConfigDB.OptQtyDecNum, true, false, true, false);
            this.dataGrid1.SetColumnTypeNumber("needqty",   GVar.ConfigDB.OptQtyDecNum, true, false, true, false);
            this.dataGrid1.SetColumnTypeNumber("newqty",    GVar.ConfigDB.OptQtyDecNum, true, false, true, false);
        }
        #endregion

        //  권한에 따른 메뉴사용
        #region ─────────────────────────  Window_ContentRendered()  ─────────────────────────
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Runs after the content has rendered. Without view/use permission the screen closes;
            // otherwise the query runs at once, so the grid is filled on open.
            if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true) == false)
            {
                this.Close();
                return;
            }
            this.btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }
        #endregion

        //  Form 닫히기 전에 발생되는 Event
        #region ─────────────────────────  Window_Closing()  ─────────────────────────
        private void Window_Closing(object sender, ItemCancelEventArgs e)
        {
            // Saves the form config and the grid layout so the next open restores them.
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
        }
        #endregion


        // PreView 키 이벤트
        #region ─────────────────────────  Window_PreviewKeyDown()  ─────────────────────────
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F5 queries, F7 prints, F8 exports and Esc closes. Each key acts only with no
            // modifier held, and marks the key handled so nothing else processes it.
            switch (e.Key)
            {
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnQuery);
                        e.Handled = true;
                    }
                    break;

                case Key.F7:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnPrint);
                        e.Handled = true;
                    }
                    break;

                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnExcel);
                        e.Handled = true;
                    }
                    break;

                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnClose);
                        e.Handled = true;
                    }
                    break;
            }
        }
        #endregion


        //  출력
        #region ─────────────────────────  btnPrint_Click : 출력 버튼 이벤트  ─────────────────────────
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing needs the print permission flag; without it an information message is shown
            // and nothing prints.
            if (GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE) == false)
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str11068);
                return;
            }

            // Prints landscape, with the screen title as the heading and the login office name on
            // the left of the header.
            MjDataGridPrintContent content = new MjDataGridPrintContent();
            content.Header.Title = this.Title;
            content.Header.LeftText = GVar.LoginUser.OfficeName;
            content.IsLandscape = true;

            this.dataGrid1.PrintDialog(content, false);
        }
        #endregion

        #region ─────────────────────────  btnExcel_Click : 엑셀 버튼 이벤트  ─────────────────────────
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1);
        }
        #endregion


        //  닫기
        #region ─────────────────────────  btnClose_Click : 닫기 버튼 이벤트  ─────────────────────────
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion


        //  조회
        #region ─────────────────────────  btnQuery_Click : 조회 버튼 이벤트  ─────────────────────────
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            string          sql;
            string          sqlWhere = string.Empty;

            sql = GetSqlSelect();

            // Every query is limited to this screen's mode and to order lines whose remaining
            // quantity (qty - makeqty) is positive, so fully produced lines never appear.
            sqlWhere += " AND m.makemode = " + (int)m_BomMode;
            sqlWhere += " AND d.qty - d.makeqty > 0";

            // Index 0 is the ALL top item, so a filter is added only when a concrete office,
            // storehouse or line is chosen.
            if (cmbOffice.SelectedIndex > 0)
                sqlWhere += " AND m.ocode = " + this.cmbOffice.SelectedValue.ToString();
            if (cmbStoreHouses.SelectedIndex > 0)
                sqlWhere += " AND d.scode = " + this.cmbStoreHouses.SelectedValue.ToString();

            // Both ends of the date range are inclusive and are formatted as yyyy-MM-dd strings.
            sqlWhere += " AND m.dealdate BETWEEN '" + string.Format("{0:yyyy-MM-dd}", this.dtpDate.Text1) + "'" +
                                          " AND '" + string.Format("{0:yyyy-MM-dd}", this.dtpDate.Text2) + "'";

            if (cmbLine.SelectedIndex > 0)
                sql += string.Format(" AND d.line_code = {0}", this.cmbLine.SelectedValue);

            // With no multi-selection result, the single product code takes priority; the name and
            // category filters apply only when no positive code is set.
            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                    sqlWhere += " AND p.code = " + fbProduct.Code;
                else
                {
                    // No wildcard is added to the name, so the LIKE matches the text exactly as
                    // typed unless the user enters % or _ themselves.
                    if (fbProduct.Text != string.Empty)
                        sqlWhere += " AND p.name LIKE '" + fbProduct.Text.Replace("\\", "\\\\").Replace("'", "''") + "'";
                    // The category filter is a prefix match on code2. For example, a selected
                    // value of 01 matches codes 01, 0102 and 010203.
                    if (cmbProductCategory.SelectedIndex > 0)
                        sqlWhere += " AND pc.code2 LIKE '" + this.cmbProductCategory.SelectedValue.ToString() + "%'";
                }
            }
            else
            {
                // The multi-selection result is appended directly after p.code, so that string
                // must itself carry the comparison operator.
                sqlWhere += string.Format(" AND p.code  {0}", fbProduct.ResultMutiCode);
            }

            // sqlWhere always starts with the makemode clause, so it is never empty here.
            // Substring(4) removes the leading " AND" and keeps the space, turning " AND
            // m.makemode = 0 ..." into "WHERE m.makemode = 0 ...".
            if (sqlWhere != string.Empty)
                sql += " WHERE" + sqlWhere.Substring(4);

            // Ordering by order index and line sequence keeps the lines of each production order
            // together in entry order.
            sql += " ORDER BY m.midx, d.seq, o.code, s.code, p.code";

            // The previous table is disposed before the new one replaces it as the grid source.
            if (m_dtTable != null)
                m_dtTable.Dispose();

            //  DataTable 구하기
            m_dtTable = GVar.Db.GetDataTable(sql);

            //  ItemSource 연결
            this.dataGrid1.ItemsSource = m_dtTable;

            // An empty result shows a floating notice, but the empty table stays bound.
            if (m_dtTable.Rows.Count == 0)
                FloatMsg.Show(J3Main.Properties.Resources.MSG_ROWS_ZERO, this);
        }
        
        /// <summary>
        /// needqty and newqty both start as qty - makeqty. newqty is the value the user edits and
        /// the amount that processing produces. For example, qty 100 with makeqty 30 gives 70 in
        /// both.
        /// </summary>
        private string GetSqlSelect()
        {
            string      retValue        = string.Empty;

            // maketype 0 is labelled 일반 and any other value 외주. The customer is LEFT JOINed and
            // IFNULL fills in 0 or an empty string, so orders without a customer still appear.
            retValue = "SELECT" +
                         " m.midx, d.seq," +
                         " m.dealdate," +
                         " m.ocode, o.comp_name AS oname, d.scode, s.name AS sname," +
                         " p.code AS pcode, p.name AS pname, p.code1 AS pcode1," +
                         " p.code2 AS pcode2, p.norm, p.unit," +
                         " d.qty, d.makeqty, d.qty - d.makeqty AS needqty, d.qty - d.makeqty AS newqty, p.packqty, p.bowlpackqty, " +
                         " d.maketype, case when d.maketype = 0 then '일반' ELSE '외주' END AS maketypenm, " +
                         " d.bomtype, d.bomtype_seq," +
                         " l.code as line_code, l.name as line_name, "+
                         " IFNULL(d.ord_ccode, 0) AS ord_ccode," +
                         " IFNULL(m.ccode, 0) AS ccode," +
                         " IFNULL(c.comp_name, '') AS comp_name," +
                         " IFNULL(c.comp_alias, '') AS comp_alias" +

                      " FROM" +
                         " makeord_m AS m" +
                         " INNER JOIN makeord_d AS d ON m.midx = d.midx" +
                         " INNER JOIN product_m AS p ON d.pcode = p.code" +
                         " INNER JOIN offices AS o ON m.ocode = o.code" +
                         " INNER JOIN storehouses AS s ON d.scode = s.code" +
                         " INNER JOIN product_category AS pc ON p.prod_cate_code = pc.code" +
                         " LEFT JOIN customers AS c ON m.ccode = c.code" +
                         " INNER JOIN makeline_m AS l ON d.line_code=l.code";

            return retValue;
        }
        #endregion


        //  지점 변경시
        #region ─────────────────────────  cmbOffice_SelectionChanged() : 지점 변경시 이벤트  ─────────────────────────
        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An empty RemovedItems means no earlier selection was replaced, as during the initial
            // fill; the storehouse list is then left untouched.
            if (e.RemovedItems.Count == 0)
                return;

            // Reloads the storehouses for the newly chosen office, resetting the storehouse choice
            // to the ALL item.
            FillComboBoxUtil.Fill(this.cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(int.Parse(this.cmbOffice.SelectedValue.ToString())), FillComboBoxUtil.TopItemType.ALL, null); 
        }
        #endregion


        //  창고 변경시
        #region ─────────────────────────  cmbStoreHouses_SelectionChanged() : 창고 변경시 이벤트  ─────────────────────────
        private void cmbStoreHouses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;
        }
        #endregion


        //  품목그룹 변경시
        #region ─────────────────────────  cmbProductCategory_SelectionChanged() : 품목그룹 변경시 이벤트  ─────────────────────────
        private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;
        }
        #endregion


        //  품목그룹 검색
        #region ─────────────────────────  btnProduct_Click() : 품목그룹 검색 버튼 이벤트  ─────────────────────────
        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            // The popup is modal. Only a true result applies the chosen category and clears the
            // grid, so the grid never shows rows from an older filter.
            ProductCategoryPopUpWindow popupForm = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            popupForm.Owner = this.Owner;
            var dialogResult = popupForm.ShowDialog();
            if (dialogResult == true)
            {
                this.cmbProductCategory.SelectedValue = popupForm.Code2_Sub_Result;
                this.dataGrid1.ItemsSource = null;
            }
        }
        #endregion


        #region ─────────────────────────  상품찾기 조건 변경시  ─────────────────────────
        /// <summary>
        /// Any change to the product search clears the grid, so the rows shown always match the
        /// current filter.
        /// </summary>
        private void fbProduct_AfterFind(object sender, bool succ)
        {
            this.dataGrid1.ItemsSource = null;
        }

        private void fbProduct_GotFocus(object sender, RoutedEventArgs e)
        {
            // Parms.ToString() is compared with type names, which depends on the params classes
            // using object's default ToString (the full type name). When the current params type
            // does not match the current config, new params of another type are set. When it
            // already matches, the method returns without changes.
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")) == true)
            {
                if (fbProduct.Parms.ToString() == typeof(ProductInformalFindWindow.Params).ToString() || fbProduct.Parms.ToString() == typeof(ProductFindWindow.Params).ToString())
                {
                    ProductFindWindow.Params parms = new ProductFindWindow.Params("");
                    parms.IsShowBoxData     = false;
                    parms.IsShowSetData     = false;
                    fbProduct.Parms         = parms;
                }
                else
                    return;   
            }
            else if(bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == false)
            {
                if (fbProduct.Parms.ToString() == typeof(ProductInformalFindWindow.Params).ToString() || fbProduct.Parms.ToString() == typeof(ProductDalvazoFindWindow.Params).ToString())
                {
                    ProductFindWindow.Params parms = new ProductFindWindow.Params("");
                    parms.IsShowBoxData     = false;
                    parms.IsShowSetData     = false;
                    fbProduct.Parms         = parms;
                }
                else
                    return;
            }
            else
            {
                if (fbProduct.Parms.ToString() == typeof(ProductFindWindow.Params).ToString() || fbProduct.Parms.ToString() == typeof(ProductDalvazoFindWindow.Params).ToString())
                {
                    ProductInformalFindWindow.Params parms = new ProductInformalFindWindow.Params("");
                    parms.IsShowBoxData     = false;
                    parms.IsShowSetData     = false;
                    fbProduct.Parms         = parms;
                }
                else
                    return;
            }
                
        }
        #endregion



        //──────────────────────────────────────────────────
        // dataGrid1
        //──────────────────────────────────────────────────
        #region dataGrid1_CurrentColumnChanged() -> 스프레드 포커스가 변경됬을 때 발생하는 이벤트이다.
        /// <summary>
        /// 스프레드 포커스가 변경됬을 때 발생하는 이벤트이다.
        /// </summary>
        private void dataGrid1_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            // Only Enter-driven moves are redirected; mouse and Tab navigation go where the user
            // sends them.
            if (!this.IsInitialized) return;

            // 편집모드가 진입되었을 때 이에 대한 처리를 한다.
            if (!(Keyboard.IsKeyDown(Key.Return) || dataGrid1.IsEnterKeyPressed))
            {
                return;
            }

            // Every column except newqty is skipped by moving to the next cell. Each skip raises
            // this event again, so Enter jumps straight to the next newqty cell.
            if (!IsTabStopColumn(e.NewColumn.FieldName))
            {
                dataview.MoveNextCell();
            }
        }
        #endregion

        #region dataGrid1_CurrentItemChanged() -> 스프레드 Row 포커스가 변경됬을 때 발생하는 이벤트이다.
        /// <summary>
        /// 스프레드 Row 포커스가 변경됬을 때 발생하는 이벤트이다.
        /// </summary>
        private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            // Keeps the grid's row selection in step with the focused row; processing acts on the
            // selection.
            dataGrid1.RowChangedSelection(e);
        }
        #endregion


        //-----
        //dataGrid1 프로젝트 관련 함수 - Start
        //-----
        #region IsTabStopColumn() -> 셀 이동을 사용하는 컬럼 여부.
        private bool IsTabStopColumn(string _fieldName)
        {
            // newqty is the only column Enter stops on, because it is the only value the user
            // enters here.
            if (_fieldName == "newqty")
                return true;
            else
                return false;
        }
        #endregion

        //  생산처리
        #region ─────────────────────────  btnMakeListOut_Click() : 생산처리 버튼 이벤트  ─────────────────────────
        private void btnMakeListOut_Click(object sender, RoutedEventArgs e)
        {
            // Commits pending row edits before the selected rows are read. The counter is reset
            // because MakeListValid adds to it rather than assigning it.
            m_dtTable.AcceptChanges();
            m_MakeListCnt = 0;

            if (MakeListValid() == false)
                return;

            MakeListOut();
        }
        #endregion

        /// <summary> 생산처리 입력値 검증
        private bool MakeListValid()
        {
            // Checks run in order: a queried table exists, at least one row is selected, at least
            // one selected row has a nonzero newqty, and the production date is later than the
            // last closing date.
            if (m_dtTable == null)
            {
                System.Windows.MessageBox.Show("검색된 지시내역이 없습니다.", J3Main.Properties.Resources.Str01055);
                return false;
            }

            if (this.dataGrid1.SelectedItems.Count == 0)
            {
                System.Windows.MessageBox.Show("생산처리할 내역을 선택하여 주십시오.", J3Main.Properties.Resources.Str01055);
                return false;
            }

            if (dataGrid1.SelectedItems.Count > 0)
            {
                // Rows with a zero newqty are not counted and are skipped later too, so selecting
                // them does nothing. For example, 5 selected rows, 2 of them with newqty 0, give a
                // count of 3.
                foreach (DataRowView row in dataGrid1.SelectedItems)
                {
                    DataRow nRow = row.Row;

                    if (GMod.ConvertToDouble(nRow["newqty"].ToString()) != 0)
                        m_MakeListCnt += 1;
                }                
            }

            if (m_MakeListCnt == 0)
            {
                System.Windows.MessageBox.Show("생산처리할 자료가 없습니다.", J3Main.Properties.Resources.Str01055);
                return false;
            }

            // The production date must be strictly after the last closing date. For example, with
            // closing on 03-31, a date of 03-31 is rejected and 04-01 passes.
            if (DateTime.Compare(dtpOutdate.DateTime, GVar.ConfigDB.LastClosingDate) <= 0)
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.MSG_DATA_CLOSED);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 선택된 지시내역을 생산처리한다.
        /// </summary>
        private void MakeListOut()
        {
            double          makeListSuccCnt = 0;
            string          progressWordng = string.Empty;

            // The progress caption depends on the mode, so a reverse run is labelled 역.
            if (m_BomMode == BomMode.JEONG)
            {
                progressWordng = "생산처리중...";
            }
            else
            {
                progressWordng = "(역)생산처리중...";
            }

            ProgressDialog progress = new ProgressDialog();
            // The progress maximum is the count from MakeListValid. The loop below uses the same
            // nonzero newqty test, so it calls Increase exactly that many times.
            progress.Show(this.Owner, progressWordng, m_MakeListCnt);

            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (DataRowView row in dataGrid1.SelectedItems)
                {
                    DataRow nRow = row.Row;

                    if (GMod.ConvertToDouble(nRow["newqty"].ToString()) != 0)
                    {
                        // A failed row does not stop the loop; the remaining selected rows are
                        // still processed and only successes are counted.
                        if (MakeListOutDet(nRow))
                            makeListSuccCnt++;
                        progress.Increase();
                    }
                }
            }
            progress.Close();

            // Full success shows a floating notice. Any failure shows a modal box with the same
            // text, so the user must acknowledge it. For example, 3 targets with 2 successes give
            // the modal.
            if (m_MakeListCnt == makeListSuccCnt)
                FloatMsg.Show("※ 처리대상 " + m_MakeListCnt.ToString() + "건 중 " + makeListSuccCnt.ToString() + "건 성공", this);
            else
                System.Windows.MessageBox.Show("※ 처리대상 " + m_MakeListCnt.ToString() + "건 중 " + makeListSuccCnt.ToString() + "건 성공", "확인");

            // After at least one success, the query runs again, so fully produced lines drop out
            // through the remaining-quantity filter. The make-slip screen is then opened or
            // refreshed.
            if (makeListSuccCnt > 0)
            {
                ControlsUtil.PerformClick(btnQuery);
                MoveMakeSlip();
            }
        }

        /// <summary>
        /// 생산처리 - 상세
        /// </summary>
        /// <param name="_nRow"></param>
        /// <returns></returns>
        private bool MakeListOutDet(DataRow _nRow)
        {
            // Processing one row is exactly its insert; the insert's result decides whether the
            // row counts as a success.
            if (MakeListOutDet_Insert(_nRow) == false)
                return false;
            
            return true;
        }

        /// <summary>
        /// 생산처리 - 상세 - 입력
        /// </summary>
        /// <param name="_nRow"></param>
        /// <returns></returns>
        private bool MakeListOutDet_Insert(DataRow _nRow)
        {
            string              sql;
            int                 iqty_box;
            int                 ipackqty;
            int                 ibowlpackqty;
            double              delqty;
            double              delqty_box;
            double              delqty_bowl;
            double              delqty_ea;
            double              delpcucost;
            double              deltot_price; //생산입력 리스트 총 금액


            // Pack sizes come from the queried row, and the produced quantity is the edited
            // newqty.
            ipackqty        = GMod.ConvertToInt(_nRow["packqty"].ToString());
            ibowlpackqty    = GMod.ConvertToInt(_nRow["bowlpackqty"].ToString());
            delqty          = GMod.ConvertToDouble(_nRow["newqty"].ToString());
            // Derives the box, bowl and each quantities of newqty from the two pack sizes; all
            // three are stored on the master row with the total qty.
            GMod.CalculateQtyToBox(delqty, ipackqty, ibowlpackqty, out delqty_box, out delqty_bowl, out delqty_ea);

            // The make price is looked up per product and office. It is used only when maketype is
            // 1.
            delpcucost     = ProductTable.GetMakePrice(GVar.Db, int.Parse(_nRow["pcode"].ToString()), int.Parse(_nRow["ocode"].ToString()));


            MakeListMstTable    makelistmsttable = new MakeListMstTable(GVar.Db, this.m_BomMode);
            DataTable           dtMast = makelistmsttable.GetEmptyDataTable();
            DataRow             nRowMast = makelistmsttable.GetNewRow(dtMast);

            // The master record takes its date from the production date picker, not from the
            // order's dealdate. Office, storehouse, customer, product and line are copied from the
            // order row.
            nRowMast["dealdate"]        = this.dtpOutdate.DateTime.ToString("yyyy-MM-dd");
            nRowMast["ocode"]           = _nRow["ocode"];
            nRowMast["scode"]           = _nRow["scode"];
            nRowMast["ccode"]           = _nRow["ccode"];
            nRowMast["pcode"]           = _nRow["pcode"];
            nRowMast["line_code"]       = _nRow["line_code"];
            nRowMast["qty_box"]         = delqty_box;
            nRowMast["qty_bowl"]        = delqty_bowl;
            nRowMast["qty_ea"]          = delqty_ea;
            nRowMast["qty"]             = delqty;
            // For maketype 1 the cost is quantity times make price, for example 10 × 500 = 5000.
            // Any other maketype stores zero unit cost and zero cost.
            if (int.Parse(_nRow["maketype"].ToString()) == 1)
            {
                nRowMast["pcucost"]         = delpcucost;
                nRowMast["pccost"]          = delqty * delpcucost;
            }
            else
            {
                nRowMast["pcucost"]         = 0;
                nRowMast["pccost"]          = 0;
            }
            nRowMast["badqty"]          = 0;
            nRowMast["recyleqty"]       = 0;
            nRowMast["maketype"]        = _nRow["maketype"];
            // makeord_midx and makeord_seq link the new record back to the order line it came
            // from.
            nRowMast["makeord_midx"]    = _nRow["midx"];
            nRowMast["makeord_seq"]     = _nRow["seq"];
            nRowMast["makemode"]        = (int)this.m_BomMode;
            nRowMast["ord_ccode"]       = _nRow["ord_ccode"];
            nRowMast["bomtype"]         = _nRow["bomtype"];
            nRowMast["bomtype_seq"]     = _nRow["bomtype_seq"];
            nRowMast["data_creator"]    = GVar.LoginUser.UserCode;
            nRowMast["data_updater"]    = GVar.LoginUser.UserCode;
            

            // If validation or the insert fails, the method returns false before any detail row,
            // price or order quantity is written.
            if (makelistmsttable.IsValidInput(SaveMode.ADDNEW, nRowMast) == false)
                return false;

            if (makelistmsttable.InsertRow(nRowMast) == false)
                return false;

            // The new master midx is read back from nRowMast after InsertRow and becomes the
            // parent key of the material rows.
            InsertMakeDetail(int.Parse(nRowMast["midx"].ToString()), delqty, _nRow);


            //생산입력 후, 생산입력 리스트 이용 해 생산입액 설정
            sql = "SELECT IFNULL(SUM(a.qty * a.price),0) AS tot_price " +
                  "FROM makelist_d AS a " +
                  "WHERE a.midx = " + int.Parse(nRowMast["midx"].ToString());
            // Sums qty × price over the material rows just inserted; IFNULL returns 0 when there
            // are none.
            deltot_price = double.Parse(GVar.Db.ExecuteScalar(sql));

            // Stores the material cost per good unit on the master. badqty was written as 0, so
            // the divisor is qty. For example, a total of 1200 over qty 10 gives a price of 120.
            sql = "UPDATE makelist_m SET";
            sql += " price = (" + deltot_price + " / (qty - badqty))";
            sql += " WHERE";
            sql += " midx = " + int.Parse(nRowMast["midx"].ToString());
            GVar.Db.ExecuteNonQuerySilent(sql);


            // Adds the produced quantity to the order line. For example, qty 100 with makeqty 30,
            // after producing 40, gets makeqty 70, and 30 remains for the next query.
            sql = "UPDATE makeord_d SET makeqty = makeqty + " + delqty +
                  " WHERE midx = " + _nRow["midx"].ToString() +
                  " AND seq = " + _nRow["seq"].ToString();
            GVar.Db.ExecuteNonQuerySilent(sql);


            //생산변경비 알람 띄우기
            RepairListTable.InsertList(GVar.Db, 4, GMod.ConvertToInt(_nRow["pcode"].ToString()),  this.dtpOutdate.DateTime.ToString("yyyy-MM-dd"), false);
            
            // Reaching this point counts the row as a success; the results of the detail inserts
            // and the two updates above are not checked.
            return true;
        }


        #region ─────────────────────────  생산입력 디테일 자료 입력, 수정  ─────────────────────────
        //-----
        //생산입력 디테일 자료 입력, 수정 : InsertMakeDetail(), InsertMakeDetail_Det(), MakeListOutDet_Update()
        //-----
        //생산입력 디테일 자료 입력 : 원부재료 리스트 as 생산입력
        private void InsertMakeDetail(int _iMidx, double _qty, DataRow _nRow)
        {
            // Reads the material rows stored for this order line in makeord_w, in wseq order, with
            // a candidate buy price for each.
            string sql = string.Empty;
            DataTable dt = null;
            int midx = -1;
            int seq = -1;
            int pcode = -1;

            //지시대 완제품의 BOM 가져오기
            midx    = int.Parse(_nRow["midx"].ToString());
            seq     = int.Parse(_nRow["seq"].ToString());
            pcode   = int.Parse(_nRow["pcode"].ToString());

            sql = "";
            sql = "SELECT";
            sql += " a.pcode, a.unitqty, a.ocode, a.scode";
            // Materials whose product type is a half product take the summed component cost from
            // z. All others use the product_d buy price; missing values become 0.
            sql += " , case when ifnull(t.halfprod_yn, 0) = 1 then ifnull(z.buyprice, 0) else ifnull(b.buyprice, 0) end as buyprice";
            sql += " , p.ptype";
            sql += " FROM makeord_w AS a";
            sql += " INNER JOIN product_d AS b on a.pcode = b.pcode AND a.ocode = b.ocode";
            sql += " INNER JOIN product_m AS p ON b.pcode = p.code ";

            // z sums buyprice × qty over the components of each component of the finished product,
            // one row per half product. For example, a half product made of 2 X at 100 and 1 Y at
            // 50 costs 250. Only prices of the login office are used.
            sql += " LEFT JOIN(SELECT b.pcode, sum(d.buyprice* b.qty) AS buyprice ";
            sql += " FROM bomlist AS a ";
            sql += " INNER JOIN bomlist AS b ON a.pscode = b.pcode";
            sql += " INNER JOIN product_m AS m ON b.pscode = m.code";
            sql += " INNER JOIN product_d AS d ON b.pscode = d.pcode";
            sql += " WHERE d.ocode =" + GVar.LoginUser.OfficeCode.ToString();
            sql += "   AND a.pcode =" + pcode.ToString();
            sql += " GROUP BY a.pscode";
            sql += " ) AS z ON b.pcode = z.pcode";
            sql += " INNER JOIN product_type AS t ON p.prod_type = t.code";

            sql += " WHERE";
            sql += " a.midx = " + midx;
            sql += " AND a.seq = " + seq;
            sql += " ORDER BY a.wseq";
            dt = GVar.Db.GetDataTable(sql);

            // A null result or no material rows means no detail rows are written and the BOM cache
            // is not loaded.
            if (dt == null)
                return;

            if (dt.Rows.Count > 0)
            {
                // The BOM cache is loaded once per order line before its materials are priced, and
                // cleared after the loop.
                RefreshBomList();

                //재료 하나씩을 생산입력 형식에 맞게 자료를 만들어
                //자료를 입력한다.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow nRow = dt.Rows[i];
                    InsertMakeDetail_Det(_iMidx, _qty, nRow, _nRow);
                }
                m_dtTableBom.Clear();
            }
        }
        //-----

        //생산입력 디테일 - 디테일 자료 입력
        private void InsertMakeDetail_Det(int _iMidx, double _qty, DataRow _nRow, DataRow _nRow_Mast)
        {
            double unitqty;

            // Material quantity is the produced quantity times the per-unit quantity. For example,
            // producing 10 with unitqty 0.5 needs 5.
            unitqty = _qty * double.Parse(_nRow["unitqty"].ToString());

            MakeListDetTable makelistdettable = new MakeListDetTable(GVar.Db, this.m_BomMode);
            DataTable dt = makelistdettable.GetEmptyDataTable();
            DataRow nRow = makelistdettable.GetNewRow(dt);

            nRow["midx"]                = _iMidx;
            nRow["pcode"]               = _nRow["pcode"];
            nRow["ocode"]               = _nRow_Mast["ocode"];
            nRow["scode"]               = _nRow_Mast["scode"];
            nRow["unitqty"]             = _nRow["unitqty"];
            nRow["qty"]                 = unitqty;
            // The cost is computed from the cached BOM table first. A result of exactly 0 falls
            // back to the buy price from the material query.
            double price = J3Main.DbObject.BomListTable.GetCost_NEW(m_dtTableBom, _nRow["pcode"].ToString(), int.Parse(_nRow["ptype"].ToString()), 1, 0);
            if (price == 0)
            {
                price = double.Parse(_nRow["buyprice"].ToString());
            }

            nRow["price"]               = price;
            nRow["data_creator"]        = GVar.LoginUser.UserCode;
            nRow["data_updater"]        = GVar.LoginUser.UserCode;

            // A material row that fails validation is skipped without notice, and the master
            // record remains.
            if (makelistdettable.IsValidInput(SaveMode.ADDNEW, nRow) == false)
                return;

            //입력
            makelistdettable.InsertRow(nRow, null);
        }
        //-----

        //생산입력 디테일 자료 수정 : 생산 디테일 상세_수정
        private bool MakeListOutDet_Update(DataRow _nRow)
        {
            return true;
        }
        #endregion

        
        /// <summary>
        /// 생산입력창으로 이동
        /// </summary>
        private void MoveMakeSlip()
        {
            //생산입력창 관련 처리
            MdiChildCommon uc = null;
            // The target screen depends on the mode, and its tag name adds m_MakeType. An open
            // panel with that tag is refreshed; otherwise a new one is created, shown and then
            // refreshed.
            if (m_BomMode == BomMode.JEONG)
            {
                uc = ((MainWindow)System.Windows.Application.Current.MainWindow).GetPanelByTagName("MakeSlipManageUC_" + m_MakeType.ToString());
                if (uc != null)
                {
                    ((MakeSlipManageUC)uc).SetResult();
                }
                else
                {
                    uc = new MakeSlipManageUC(m_MakeType);
                    ((MainWindow)System.Windows.Application.Current.MainWindow).MdiChildShow(uc);

                    MakeSlipManageUC usercontrol = uc as MakeSlipManageUC;
                    usercontrol.SetResult();
                }

            }
            else
            {
                uc = ((MainWindow)System.Windows.Application.Current.MainWindow).GetPanelByTagName("MakeYeoSlipManageUC_" + m_MakeType.ToString());
                if (uc != null)
                {
                    ((MakeYeoSlipManageUC)uc).SetResult();
                }
                else
                {
                    uc = new MakeYeoSlipManageUC(m_MakeType);
                    ((MainWindow)System.Windows.Application.Current.MainWindow).MdiChildShow(uc);

                    MakeYeoSlipManageUC usercontrol = uc as MakeYeoSlipManageUC;
                    usercontrol.SetResult();
                }
            }
        }



        private void dataview_GotFocus(object sender, RoutedEventArgs e)
        {
            // When the query returned exactly one row, focusing the grid opens its editor at once,
            // so the value can be typed without an extra click.
            if (m_dtTable != null && m_dtTable.Rows.Count == 1)
            {
                if (this.dataview.ActiveEditor == null)
                {
                    this.dataview.ShowEditor();
                }
            }
        }

        private void dataview_ShownEditor(object sender, DevExpress.Xpf.Grid.EditorEventArgs e)
        {
            DataRowView nRow = e.Row as DataRowView;

            // SelectAll is queued on the dispatcher so it runs after the editor has finished
            // appearing; typing then replaces the whole value.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                e.Editor.SelectAll();
            }));
        }

        private void dataview_ShowingEditor(object sender, DevExpress.Xpf.Grid.ShowingEditorEventArgs e)
        {
            DataRowView     nRow    = e.Row as DataRowView;
            GridColumn      column  = e.Column as GridColumn;
        }


        private void cmbLine_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips selection changes with no previous item, as during the initial fill, and
            // changes on an empty list.
            if (e.RemovedItems.Count == 0 || this.cmbLine.Items.Count == 0)
                return;

            // Saves the chosen line for the next open. A null selection writes back the saved
            // value, so the stored line is kept.
            if (this.cmbLine.SelectedValue != null)
                m_cfgForm.SetValue("cmbLine", this.cmbLine.SelectedValue.ToString());
            else
                m_cfgForm.SetValue("cmbLine", m_cfgForm.GetValue("cmbLine", "-1"));

            // Changing the line re-queries at once, unlike the other filters, which wait for the
            // query button.
            this.btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }

        private void RefreshBomList()
        {
            string sql = string.Empty;

            // Loads only BOM rows with bomtype 0 and seq 0 for products that are not hidden, each
            // with the login office's buy price. The result is the cache GetCost_NEW reads.
            sql = "SELECT a.bomtype, a.pcode, a.pscode, a.qty, a.seq, d.buyprice ";
            sql += " FROM bomlist AS a ";
            sql += " INNER JOIN product_m AS m ON a.pcode = m.code";
            sql += " INNER JOIN product_d AS d on m.code=d.pcode and d.ocode=" + GVar.LoginUser.OfficeCode.ToString();
            sql += " WHERE a.bomtype = 0 AND a.seq = 0";
            sql += " AND m.hidden = 0";

            m_dtTableBom = GVar.Db.GetDataTable(sql);
        }
    }
}
