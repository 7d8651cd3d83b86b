/*
 * Builds a purchase plan from open production orders and turns selected rows into purchase orders.
 * btnQuery_Click sums the component quantity still to be produced for each product, office and
 * storehouse within a date range. It subtracts current stock and outstanding purchase-order
 * quantity and shows the shortfall in the grid, with the supplier of each product. MakeOutValid,
 * MakeOut and MakeOutDet must run in that order, because they share m_MakeOutCnt and
 * m_iOrdMstIndex. For each selected row they reuse or insert a purchase order master for the
 * supplier and delivery date, then insert one priced detail line.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.ComponentModel;
using System.Data;
using System.Data.Common;

using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Printing;

using MjLib;
using MjWpfControls;
using MjWpfForms;

using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;

namespace J3Main
{
    /// <summary>
    /// 생산구매계획서
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class MakeProdBuyPlanManageUC : MdiChildCommon
    {
        #region 멤버변수...
        /// <summary>
        /// Result of the last query and the grid's ItemsSource. It stays null until the first
        /// query, which MakeOutValid checks, and each query disposes and replaces it.
        /// </summary>
        DataTable m_dtTable = null;

        IConfigManager m_cfgForm;	// 화면프로파일
        IConfigManager m_cfgGrid;	// 스프레드프로파일
        //---------------------------
        #endregion


        #region 생성자...
        public MakeProdBuyPlanManageUC()
        {
            InitializeComponent();
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            // The grid profile is keyed by the form profile's ID, so the form profile has to be
            // loaded first.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }
        #endregion


        #region <이벤트..>

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load fails, the control closes before any combo box or the grid is set
            // up.
            if (!LoadedCommon(m_cfgForm)) { Close(); return; }

            dtpDate.ToDay();

            // Two PC settings choose which product search window fbProduct opens, and the first
            // setting wins over the second. Boolean.Parse throws on any stored text other than
            // True or False.
            if (Boolean.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                ProductDalvazoFindWindow.Params productParams = new ProductDalvazoFindWindow.Params("");
                productParams.IsShowBoxData = false;			// 박스입수는 제외
                productParams.IsShowSetData = false;			// 세트상품 제외
                productParams.IsAllowMultiSelect = true;	        // 다중선택 허용
                productParams.IsMultiQtyView = false;              // 상품다중선택조회화면에서 수량 생략
                fbProduct.Parms = productParams;                  // 상품
            }
            else if (!Boolean.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                ProductFindWindow.Params productParams = new ProductFindWindow.Params("");
                productParams.IsShowBoxData = false;			// 박스입수는 제외
                productParams.IsShowSetData = false;			// 세트상품 제외
                productParams.IsAllowMultiSelect = true;	        // 다중선택 허용
                productParams.IsMultiQtyView = false;              // 상품다중선택조회화면에서 수량 생략
                fbProduct.Parms = productParams;                  // 상품
            }
            else
            {
                ProductInformalFindWindow.Params productParams = new ProductInformalFindWindow.Params("");
                productParams.IsShowBoxData = false;			// 박스입수는 제외
                productParams.IsShowSetData = false;			// 세트상품 제외
                productParams.IsAllowMultiSelect = true;	        // 다중선택 허용
                productParams.IsMultiQtyView = false;              // 상품다중선택조회화면에서 수량 생략
                fbProduct.Parms = productParams;                  // 상품
            }

            // The ALL item at index 0 is what btnQuery_Click treats as no category filter.
            FillComboBoxUtil.Fill(cmbProductCategory, ProductCategoryTable.GetFillComboBoxData(true, -1), FillComboBoxUtil.TopItemType.ALL);

            FillComboBoxUtil.Fill(cmbOffice_in, OfficesTable.GetFillComboBoxData(false, 0, ""), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            // Must follow the office fill, because it parses the selected office value as an
            // integer to list that office's storehouses.
            FillComboBoxUtil.Fill(cmbStoreHouses_in, StoreHousesTable.GetFillComboBoxData(int.Parse(cmbOffice_in.SelectedValue.ToString()), ""), FillComboBoxUtil.TopItemType.ALL);

            InitSpread();

            // Restores the shortage-only filter, which defaults to on; chkNeedOnly_Click writes it
            // back under the same key.
            chkNeedOnly.IsChecked = Convert.ToBoolean(m_cfgForm.GetValue("재고부족상품만조회", "True"));
        }
        /// <summary>
        /// 스프레드 초기화
        /// </summary>
        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.None);

            // Quantity columns use the decimal places configured in the database options.
            dataGrid1.SetColumnTypeNumber("jego_qty", GVar.ConfigDB.OptQtyDecNum, true);
            dataGrid1.SetColumnTypeNumber("soyo_qty", GVar.ConfigDB.OptQtyDecNum, true);
            dataGrid1.SetColumnTypeNumber("need_qty", GVar.ConfigDB.OptQtyDecNum, true);
            dataGrid1.SetColumnTypeNumber("new_qty", GVar.ConfigDB.OptQtyDecNum, true);
        }
        /// <summary>
        /// Permission is checked only after the content has rendered, and then one query runs
        /// automatically so the grid opens filled.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE))
            {
                Close();
                return;
            }

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }
        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            ClosingCommon(m_cfgForm);

            dataGrid1.MjSaveLayout();
        }
        /// <summary>
        /// Shortcuts fire only with no modifier keys, and marking the event handled keeps the key
        /// from reaching the focused control.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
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
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
            }
        }
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing needs its own permission; the report is landscape, with the title and the
            // login office name in the header.
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }
            MjDataGridPrintContent printContent = new MjDataGridPrintContent();
            printContent.Header.Title = this.Title;
            printContent.Header.LeftText = GVar.LoginUser.OfficeName;
            printContent.IsLandscape = true;
            dataGrid1.PrintDialog(printContent);
        }
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1, false);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            string query = String.Empty;

            // The outer select clamps need_qty and new_qty at zero. For example, soyo_qty 10,
            // stock 15 and on-order 0 give -5, which is shown as 0.
            query = "SELECT";
            query += " case when a.makemode = 0 then '일반생산' ELSE '역생산' END AS makemodenm,";
            query += " a.makemode,";
            query += " a.pcode, a.pcode1, a.pname, a.norm, a.unit,";
            query += " a.ocode_o, a.oname_o, a.scode_o, a.sname_o,";
            query += " a.jego_qty,";
            query += " a.soyo_qty,";
            query += " case when a.need_qty > 0 then a.need_qty ELSE 0 END AS need_qty,";
            query += " case when a.new_qty > 0 then a.new_qty ELSE 0 END AS new_qty,";
            query += " a.bforder_qty,";
            query += " a.packqty, a.bowlpackqty, a.tax_yn,";
            query += " a.ccode, a.comp_name";
            query += " FROM";
            // The inner query works on component rows joined to production detail lines. soyo_qty
            // is the remaining production quantity times the component's unitqty, so qty 100,
            // makeqty 40 and unitqty 2 give 120.
            query += " (SELECT";
            query += " m.makemode, p.code AS pcode, p.code1 AS pcode1, p.name AS pname, p.norm, p.unit,";
            query += " w.ocode AS ocode_o,";
            query += " ow.comp_name AS oname_o,";
            query += " w.scode AS scode_o,";
            query += " sw.name AS sname_o,";
            query += " IFNULL(i.qty, 0) AS jego_qty,";
            query += " SUM((d.qty - d.makeqty) * w.unitqty) AS soyo_qty,";
            query += " IFNULL(orm.bforder_qty, 0) AS bforder_qty,";
            // Shortfall is soyo_qty minus jego_qty minus bforder_qty, with missing values counted
            // as 0. new_qty starts equal to it and is the quantity later ordered.
            query += " SUM((d.qty - d.makeqty) * w.unitqty) - IFNULL(i.qty, 0) - IFNULL(orm.bforder_qty, 0) AS need_qty,";
            query += " SUM((d.qty - d.makeqty) * w.unitqty) - IFNULL(i.qty, 0) - IFNULL(orm.bforder_qty, 0) AS new_qty,";
            query += " p.packqty, p.bowlpackqty, p.tax_yn,";
            query += " pb.ccode, pb.comp_name";
            query += " FROM makeord_m AS m";
            query += " INNER JOIN makeord_d AS d ON(m.midx = d.midx)";
            query += " INNER JOIN makeord_w AS w ON(m.midx = w.midx AND d.seq = w.seq)";
            query += " INNER JOIN product_m AS p ON(p.code = w.pcode)";
            query += " INNER JOIN offices AS ow ON(w.ocode = ow.code)";
            query += " INNER JOIN storehouses AS sw ON(w.scode = sw.code)";
            query += " INNER JOIN product_category AS pc ON(p.prod_cate_code = pc.code)";
            // orm sums the open quantity (qty minus out_tot_qty) of purchase order lines per
            // product and keeps only positive totals. It is joined on product code alone.
            query += " LEFT JOIN (SELECT b.pcode, SUM((b.qty - b.out_tot_qty)) AS bforder_qty";
            query += " FROM buy_ord_m AS m";
            query += " INNER JOIN buy_ord_d AS b ON m.midx = b.midx";
            if (cmbOffice_in.SelectedIndex > 0)
            {
                query += " WHERE m.ocode = " + cmbOffice_in.SelectedValue?.ToString();
            }
            else
            {
                // "1 = 1" lets the following AND clause attach the same way whether or not an
                // office is chosen.
                query += " WHERE 1 = 1";
            }
            query += " AND(ABS(b.qty) > ABS(b.out_tot_qty) OR b.qty = 0)";
            query += " GROUP BY b.pcode";
            query += " HAVING SUM((b.qty - b.out_tot_qty)) > 0) AS orm ON p.code = orm.pcode";
            // Stock must match product, storehouse and office of the component row, or jego_qty
            // falls back to 0.
            query += " LEFT JOIN stock_current AS i ON(i.pcode = w.pcode AND i.scode = w.scode AND i.ocode = w.ocode)";
            query += " LEFT JOIN (";
            query += " SELECT buy.ocode, buy.pcode, max(buy.ccode) AS ccode, c.comp_name";
            query += " FROM product_buy AS buy";
            query += " INNER JOIN customers AS c ON buy.ocode=c.ocode AND buy.ccode=c.code";
            // pb keeps only rows flagged main_yn = 1 for each office and product, and supplies the
            // ccode that later decides which supplier is ordered from.
            query += " WHERE buy.main_yn = 1";
            query += " GROUP BY buy.ocode, buy.pcode, c.comp_name";
            query += " ) AS pb ON p.code=pb.pcode AND pb.ocode=w.ocode";
            query += " WHERE";
            // Skips production lines that are already fully produced.
            query += " d.qty - d.makeqty > 0";
            if (cmbOffice_in.SelectedIndex > 0)
            {
                query += " AND w.ocode = " + cmbOffice_in.SelectedValue?.ToString();
            }
            if (cmbStoreHouses_in.SelectedIndex > 0)
            {
                query += " AND w.scode = " + cmbStoreHouses_in.SelectedValue?.ToString();
            }
            // A positive product code overrides the name and category filters. Int32.Parse
            // requires the code to be numeric.
            if (fbProduct.Code != string.Empty && Int32.Parse(fbProduct.Code) > 0)
            {
                query += " AND p.code = " + fbProduct.Code;
            }
            else
            {
                // No wildcards are added, so the name text is matched as the user typed it, with
                // single quotes doubled.
                if (fbProduct.Text != string.Empty) query += " AND p.name LIKE '" + fbProduct.Text.Replace("'", "''") + "'";
                if (cmbProductCategory.SelectedIndex > 0)
                {
                    // The category filter is a prefix match on code2.
                    query += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
                }
            }
            query += string.Format(" AND m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);

            // Only makemode 0 rows are read, so makemodenm always takes the first branch of its
            // CASE.
            query += " AND m.makemode = 0";


            query += " GROUP BY m.makemode, p.code, p.code1, p.name, p.norm, p.unit, w.ocode, ow.comp_name, w.scode, sw.name, i.qty, orm.bforder_qty, p.packqty, p.bowlpackqty,  p.tax_yn, pb.ccode, pb.comp_name";
            // Uses the inner column aliases. soyo_qty 120, jego_qty 50 and bforder_qty 30 pass
            // with a shortfall of 40; equal values are dropped.
            if (chkNeedOnly.IsChecked.Value) query += " HAVING soyo_qty > (jego_qty + bforder_qty)";
            query += " ) AS a";
            query += " ORDER BY a.scode_o, a.pcode";

            
            // The previous table is disposed before the new one is bound.
            if (m_dtTable != null) m_dtTable.Dispose();
            m_dtTable = GVar.Db.GetDataTable(query);
            dataGrid1.ItemsSource = m_dtTable;

            if (m_dtTable.Rows.Count == 0) FloatMsg.Show(global::J3Main.Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);
        }

        private void cmbOffice_in_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips the initial selection made during loading, because Window_Loaded has already
            // filled the storehouses for that office.
            if (e.RemovedItems.Count == 0) return;
            FillComboBoxUtil.Fill(cmbStoreHouses_in, StoreHousesTable.GetFillComboBoxData(int.Parse(cmbOffice_in.SelectedValue.ToString()), ""), FillComboBoxUtil.TopItemType.ALL);
        }

        private void cmbStoreHouses_in_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same initial-selection guard; no further action follows.
            if (e.RemovedItems.Count == 0) return;
        }
        private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
        }

        /// <summary>
        /// After a category is picked, the grid is cleared so old results are not shown under the
        /// new filter.
        /// </summary>
        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            ProductCategoryPopUpWindow window = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            window.Owner = this.Owner;
            bool? bResult = window.ShowDialog();
            if (bResult == true)
            {
                cmbProductCategory.SelectedValue = window.Code2_Sub_Result;
                dataGrid1.ItemsSource = null;
            }
        }
        /// <summary>
        /// Re-queries after every find, whether or not it succeeded.
        /// </summary>
        private void fbProduct_AfterFind(object sender, bool succ)
        {
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }
        private void fbProduct_GotFocus(object sender, RoutedEventArgs e)
        {
            // Re-applies the search window choice on focus in case the PC settings changed. It
            // compares Parms.ToString() with full nested type names, which is what the default
            // ToString returns. Only the box and set flags are set here.
            if (Boolean.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params")
                {
                    ProductDalvazoFindWindow.Params productParams = new ProductDalvazoFindWindow.Params("");
                    productParams.IsShowBoxData = false;			// 박스입수는 제외
                    productParams.IsShowSetData = false;			// 세트상품 제외
                    fbProduct.Parms = productParams;                  // 상품
                }
            }
            else if (!Boolean.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                {
                    ProductFindWindow.Params productParams = new ProductFindWindow.Params("");
                    productParams.IsShowBoxData = false;			// 박스입수는 제외
                    productParams.IsShowSetData = false;			// 세트상품 제외
                    fbProduct.Parms = productParams;                  // 상품
                }
            }
            else
            {
                if (fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                {
                    ProductInformalFindWindow.Params productParams = new ProductInformalFindWindow.Params("");
                    productParams.IsShowBoxData = false;			// 박스입수는 제외
                    productParams.IsShowSetData = false;			// 세트상품 제외
                    fbProduct.Parms = productParams;                  // 상품
                }
            }
        }
        #endregion

        private void dataGrid1_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            // Runs only for Enter navigation. When the new column is new_qty, MoveNextCell is
            // skipped so the cursor stays on that editable cell.
            if (!this.IsInitialized) return;
            if (!Keyboard.IsKeyDown(Key.Return) && !dataGrid1.IsEnterKeyPressed) return;

            // 탭스탑일 경우에는 MoveNextCell을 실행하지 않음(아래줄 커서가 가버림)
            if (!IsTabStopColumn(e.NewColumn.FieldName))
            {
                dataview.MoveNextCell();
            }
        }
        private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            dataGrid1.RowChangedSelection(e);
        }
        /// <summary>
        /// Tab 이동이 멈추는 필드인지 여부
        /// </summary>
        /// <param name="_fieldName"></param>
        /// <returns></returns>
        private bool IsTabStopColumn(string _fieldName)
        {
            if (_fieldName == "new_qty") return true;
            else return false;
        }
        private void dataview_GotFocus(object sender, RoutedEventArgs e)
        {
            // With exactly one result row, focusing the view opens the editor at once.
            if (m_dtTable != null && m_dtTable.Rows.Count == 1 && dataview.ActiveEditor == null)
            {
                dataview.ShowEditor();
            }
        }
        private void btnMakeOrd2Out_Click(object sender, RoutedEventArgs e)
        {
            // Needs input permission. The counter is reset first because MakeOutValid adds to it.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT)) { return; }

            m_MakeOutCnt = 0;

            // 유효검사...
            if (!MakeOutValid()) { return; }

            MakeOut();
        }
        /// <summary>
        /// Needs a queried table and a selection. m_MakeOutCnt counts the selected rows with a
        /// non-zero new_qty and a positive ccode, and becomes MakeOut's progress total and expected
        /// success count.
        /// </summary>
        bool MakeOutValid()
        {
            if (m_dtTable == null)
            {
                MessageBox.Show(J3Main.Properties.Resources.Str08259, J3Main.Properties.Resources.Str01055);
                return false;
            }
            if (dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show(J3Main.Properties.Resources.Str08260, J3Main.Properties.Resources.Str01055);
                return false;
            }
            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (object dataItem in dataGrid1.SelectedItems)
                {
                    DataRow rowT = ((DataRowView)dataItem).Row;
                    if (GMod.ConvertToDouble(rowT["new_qty"].ToString()) != 0 && GMod.ConvertToDouble(rowT["ccode"].ToString()) > 0)
                        m_MakeOutCnt += 1;
                }
            }
            if (m_MakeOutCnt == 0)
            {
                MessageBox.Show(J3Main.Properties.Resources.Str08261, J3Main.Properties.Resources.Str01055);
                return false;
            }

            return true;
        }
        
        /// <summary>
        /// midx of the purchase order master for the row being processed; -1 tells MakeOutDet to
        /// insert a new master.
        /// </summary>
        private int m_iOrdMstIndex = -1;
        double m_MakeOutCnt = 0;
        /// <summary>
        /// dTempOut counts the rows whose detail line was inserted; comparing it with m_MakeOutCnt
        /// decides how the result is reported.
        /// </summary>
        void MakeOut()
        {
            m_iOrdMstIndex = -1;

            double dTempOut = 0;

            MjWpfForms.ProgressDialog _prg = new MjWpfForms.ProgressDialog();
            _prg.Show(this.Owner, J3Main.Properties.Resources.Str08263, m_MakeOutCnt);

            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (object dataItem in dataGrid1.SelectedItems)
                {
                    DataRow dtRowT = ((DataRowView)dataItem).Row;
                    // Rows without a supplier are skipped before the progress bar moves.
                    if (dtRowT["ccode"].ToString() == "") { continue; }

                    DataRow dtRowC = null;
                    dtRowC = GetCustInfo(dtRowT["ccode"].ToString()); // ccode로 정보를 가져옴

                    // Reset for every row so an earlier row's master is not reused by mistake.
                    m_iOrdMstIndex = -1;

                    //오더전표 체크(출문일과 거래처코드가 on)
                    string SqlT = "SELECT midx FROM buy_ord_m ";
                    // Looks for an existing master for the login office, this supplier and the
                    // chosen delivery date, so several rows for one supplier share one order.
                    SqlT += string.Format(" WHERE ocode={0}", GVar.LoginUser.OfficeCode);
                    SqlT += string.Format("   AND ccode={0}", dtRowT["ccode"].ToString());
                    SqlT += string.Format("   AND deliverydate='{0}'", this.dtpOutdate.DateTime.ToShortDateString());
                    DataRow row = GVar.Db.GetDataRow(SqlT);
                    if (row != null)
                        m_iOrdMstIndex = GMod.ConvertToInt(row["midx"]);

                    // Only a positive new_qty is written, and the cast requires the column to hold
                    // a double. Progress advances for every row that has a supplier.
                    if ((double)dtRowT["new_qty"] > 0 && MakeOutDet(dtRowT, dtRowC)) { m_iOrdMstIndex = -1; dTempOut++; }
                    _prg.Increase();
                }
            }

            _prg.Close();

            // Full success shows a short floating note; a partial result uses a message box that
            // must be dismissed.
            if (m_MakeOutCnt == dTempOut)
            {
                MjWpfForms.FloatMsg.Show("※ 처리대상 " + m_MakeOutCnt.ToString() + "건 중 " + dTempOut.ToString() + "건 성공", this, false, 1000);
            }
            else
            {
                MessageBox.Show("※ 처리대상 " + m_MakeOutCnt.ToString() + "건 중 " + dTempOut.ToString() + "건 성공", "확인");
            }

            // Re-querying refreshes the shortfall, since the new order lines now count in
            // bforder_qty.
            if (m_MakeOutCnt > 0) { ControlsUtil.PerformClick(btnQuery); }
        }
        /// <summary>
        /// With no master index, it builds a row from an empty master table and inserts it through
        /// ExportToOrdMaster; otherwise it reloads the master by midx. A -1 index or a missing
        /// master row returns false before any detail is written.
        /// </summary>
        bool MakeOutDet(DataRow _nRow, DataRow _nCustRow)
        {
            DataRow dtRowOrdMst = null;

            TableBase dbOrderMst;
            DataTable tableOrdMst;

            TableBase dbOrderDet;
            DataTable tableOrdDet;
            DataRow dtRowOrdDet;

            if (m_iOrdMstIndex == -1)
            {
                dtRowOrdMst = null;
                dbOrderMst = new SaleOrderMstTable(GVar.Db, BizMode.BUY);
                tableOrdMst = GVar.Db.GetEmptyDataTable(dbOrderMst.TableName);
                dtRowOrdMst = dbOrderMst.GetNewRow(tableOrdMst);
                m_iOrdMstIndex = ExportToOrdMaster(dbOrderMst, dtRowOrdMst, _nRow, _nCustRow);
            }
            else
            {
                dtRowOrdMst = GetOrdMidx(m_iOrdMstIndex);
            }

            if (m_iOrdMstIndex == -1) return false;
            if (dtRowOrdMst == null) { return false; }

            dbOrderDet = null;
            tableOrdDet = null;
            dbOrderDet = new SaleOrderDetTable(GVar.Db, BizMode.BUY, BelnenorMakeType.BASIC);
            tableOrdDet = GVar.Db.GetEmptyDataTable(dbOrderDet.TableName);
            dtRowOrdDet = dbOrderDet.GetNewRow(tableOrdDet);
            if (!ExportToOrdDetail(dtRowOrdDet, dtRowOrdMst, dbOrderDet, _nCustRow, _nRow)) { return false; }

            return true;
        }
        /// <summary>
        /// 마스터 데이터를 가져온다.(midx로)
        /// </summary>
        /// <param name="_iMidx"></param>
        /// <returns></returns>
        DataRow GetOrdMidx(int _iMidx)
        {
            string qry = string.Empty;
            qry = @"SELECT * FROM buy_ord_m AS a" +
                      " WHERE a.midx = " + _iMidx.ToString();

            return GVar.Db.GetDataRow(qry);
        }
        /// <summary>
        /// 거래처코드로 거래처정보를 가져온다.
        /// </summary>
        /// <param name="_sCcode"></param>
        /// <returns></returns>
        DataRow GetCustInfo(string _sCcode)
        {
            string qry = string.Empty;
            DataTable dt = null;
            DataRow row = null;

            qry = "SELECT a.code, a.code1, a.ocode, a.comp_name, a.comp_alias, a.vattype, a.sale_price_no as price_no, a.buy_dcrate, a.sale_dcrate FROM customers AS a";
            qry += " WHERE ";
            qry = qry + " a.code = " + _sCcode;
            dt = GVar.Db.GetDataTable(qry, true, true);

            if (dt == null) { return null; }

            if (dt.Rows.Count == 1)
                row = (DataRow)dt.Rows[0];

            return row;
        }
        /// <summary>
        /// 발주 마스터를 등록한다.
        /// </summary>
        /// <param name="_dbMst"></param>
        /// <param name="_dtRowMst"></param>
        /// <returns></returns>
        int ExportToOrdMaster(TableBase _dbMst, DataRow _dtRowMst, DataRow _nRow, DataRow _nCustRow)
        {
            _dtRowMst["orddate"] = this.dtpOutdate.DateTime.ToString("yyyy-MM-dd");
            _dtRowMst["deliverydate"] = this.dtpOutdate.DateTime.ToString("yyyy-MM-dd");
            _dtRowMst["route"] = (int)0; 
            _dtRowMst["ccode"] = _nCustRow["code"];  
            _dtRowMst["ocode"] = _nCustRow["ocode"];
            _dtRowMst["input_type"] = 0;      
            _dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowMst["data_updater"] = GVar.LoginUser.UserCode;

            if (!_dbMst.IsValidInput(SaveMode.ADDNEW, _dtRowMst)) { return -1; }

            if (!_dbMst.InsertRow(_dtRowMst, true)) { return -1; }

            return (int)_dtRowMst["midx"];
        }
        bool ExportToOrdDetail(DataRow _dtRowOrdDet, DataRow _dtRowOrdMst, TableBase _dbOrdDet, DataRow _nRow_Cust, DataRow _nRow)
        {
            // The order quantity is the row's new_qty, which may have been edited in the grid.
            double qty = (double)_nRow["new_qty"];

            double price, amt, vat, dc, totAmt, calcPrice;
            int taxType;

            double[] arrP;
            // The price list is loaded for the customer's office, and its first three values feed
            // the supplier price lookup.
            arrP = J3Main.DbObject.ProductTable.GetAllPrices(GVar.Db, int.Parse(_nRow["pcode"].ToString()), int.Parse(_nRow_Cust["ocode"].ToString()));

            //신고가 확인----행에서 단가, 거래처
            price = FnPrice.GetCustPrice(GVar.Db, int.Parse(_nRow["pcode"].ToString()), int.Parse(_nRow_Cust["code"].ToString()), BizMode.BUY, int.Parse(_nRow_Cust["ocode"].ToString()), this.dtpOutdate.DateTime, (int)_nRow_Cust["price_no"],
                                                     arrP[0], arrP[1], arrP[2]);

            dc = 0;
            // With dc fixed at 0, qty 40 and price 1,500 give a totAmt of 60,000.
            totAmt = (double)qty * price - dc;
            // tax_yn 0 and 1 map to the same numbers; any other value maps to 2.
            if (int.Parse(_nRow["tax_yn"].ToString()) == 0) taxType = 0;
            else if (int.Parse(_nRow["tax_yn"].ToString()) == 1) taxType = 1;
            else taxType = 2;  // 면세
            TaxType nTaxType = (TaxType)Convert.ToSByte(taxType);
            TaxCalculateType nTaxCalType = (TaxCalculateType)Convert.ToInt32(_nRow_Cust["vattype"]);

            // Splits totAmt into supply amount and VAT using the product tax type and the
            // customer's vattype.
            FnPrice.GetPriceAmtVatByTotal(totAmt, qty, nTaxType, nTaxCalType, out calcPrice, out amt, out vat);
            
            _dtRowOrdDet["midx"] = _dtRowOrdMst["midx"];
            _dtRowOrdDet["pcode"] = _nRow["pcode"];
            _dtRowOrdDet["pname"] = _nRow["pname"];
            _dtRowOrdDet["pnorm"] = _nRow["norm"];         
            _dtRowOrdDet["qty"] = qty;
            _dtRowOrdDet["price"] = price;
            _dtRowOrdDet["sup_amt"] = amt;
            _dtRowOrdDet["vat"] = vat;
            _dtRowOrdDet["dc"] = dc;  
            _dtRowOrdDet["tot_amt"] = totAmt;
            _dtRowOrdDet["tax_type"] = taxType;
            _dtRowOrdDet["box_qty"] = 0;
            _dtRowOrdDet["bowl_qty"] = 0;
            // The whole quantity is stored as pieces, with box and bowl counts zero.
            _dtRowOrdDet["pce_qty"] = qty;
            _dtRowOrdDet["remarks"] = "";  
            _dtRowOrdDet["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowOrdDet["data_updater"] = GVar.LoginUser.UserCode;

            if (!_dbOrdDet.IsValidInput(SaveMode.ADDNEW, _dtRowOrdDet))
            {
                return false;
            }
            // The insert receives the master row too, which links the line to the master.
            if (!_dbOrdDet.InsertRow(_dtRowOrdDet, _dtRowOrdMst, true))
                return false;

            return true;
        }

        /// <summary>
        /// Opens the buyer-code find window with the typed text, limited to the row's office and
        /// product. A pick stores the code in ccode and shows comp_name in the editor. No pick
        /// closes the editor and, on Enter, keeps the current cell.
        /// </summary>
        private void col_buyccode_Validate(object sender, GridCellValidationEventArgs e)
        {
            DataRow masterRow = ((System.Data.DataRowView)e.Row).Row;

            ProductBuyCodeFindWindow.Params fp = new ProductBuyCodeFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());

            fp.Ocode = (int)masterRow["ocode_o"];
            fp.Pcode = (int)masterRow["pcode"];


            DataRow dr = TableBase.ShowFindWindow(new ProductBuyTable.DataFind(), fp, Window.GetWindow(this));

            if (dr != null)
            {
                sbyte cusCateCode = Convert.ToSByte(dr["ccode"].ToString().Substring(0, 1));
                int buyccode = Convert.ToInt32(dr["ccode"].ToString());
                masterRow["ccode"] = buyccode;
                dataGrid1.View.ActiveEditor.EditValue = dr["comp_name"];
            }
            else // 단축코드만 입력시, DB에 없는 값일경우, '범위자료우선 선택안됨'
            {
                dataGrid1.View.HideEditor();
                if (dataGrid1.IsEnterKeyPressed) dataGrid1.StayCurrentCell(e);
            }
        }

        private void ButtonEditSettings_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            // Deferred through the dispatcher so it runs after the button click has finished.
            this.Dispatcher.BeginInvoke(new Action(this.CellButtonClick));
        }
        void CellButtonClick()
        {
            // Nothing to do when no cell editor is open.
            if (dataGrid1.View.ActiveEditor == null)
            {
                return;
            }

            if (dataGrid1.View.ActiveEditor.EditValue == null || dataGrid1.View.ActiveEditor.EditValue.ToString() == string.Empty)
            {
                dataGrid1.View.ActiveEditor.EditValue = 1;
            }

            // Clears the editor value, then closes and reopens the editor.
            dataGrid1.View.ActiveEditor.EditValue = string.Empty;
            dataGrid1.View.CloseEditor();
            dataGrid1.View.ShowEditor();
        }

        private void chkContinueSave_Click(object sender, RoutedEventArgs e)
        {
        }
        /// <summary>
        /// Saves the checkbox under the key Window_Loaded reads; the filter is applied on the next
        /// query.
        /// </summary>
        private void chkNeedOnly_Click(object sender, RoutedEventArgs e)
        {
            if (chkNeedOnly.IsChecked.Value)
                m_cfgForm.SetValue("재고부족상품만조회", "True");
            else
                m_cfgForm.SetValue("재고부족상품만조회", "False");
        }
    }
}
