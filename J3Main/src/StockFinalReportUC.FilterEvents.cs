/*
 * Handles the filter controls, grid events and option dialog of the final stock report screen, all
 * working on the shared m_dtTable, dataGrid1 and the form settings store m_cfgForm. Most filter
 * handlers either clear dataGrid1.ItemsSource so old results are not shown against new filters, or
 * write the new choice into m_cfgForm. They also cascade lookups from storehouse to rack to rack
 * case and load places. ViewKeepQtyLine inserts a summary row after each run of rows that share a
 * pcode, filled from GetSTockAllalor, GetPickingQty and GetOrderQty. btnStockMove_Click reloads
 * the sheet, writes one stock_move row for each nonzero stock row, then clicks btnQuery to show
 * the result.
 */
using System;
using System.Data;

namespace J3Main
{
    /// <summary>
    /// 최종재고현황
    /// </summary>
    public partial class StockFinalReportUC : MdiChildCommon
    {
        /// <summary>
        /// Expects m_dtTable to have at least one row, with rows of the same pcode next to each
        /// other. A summary row is inserted where the pcode changes, and one more is added at the
        /// end. Example with pcodes A,A,B: at index 2 the summary for A is inserted, giving
        /// A,A,S(A),B, and the summary for B is then appended after the loop, giving
        /// A,A,S(A),B,S(B).
        /// </summary>
        private void ViewKeepQtyLine()
        {
            SetPickingQty();

            SetOrderQty();

            //소계 넣어주기
            double columT1 = 0; //현재재고값

            // The marker column is added only once. On later runs rows already flagged 1 are
            // skipped by the loop.
            if (!m_dtTable.Columns.Contains("isSubTotal"))
            {
                System.Data.DataColumn newColumn = new System.Data.DataColumn("isSubTotal", typeof(System.Int32));
                m_dtTable.Columns.Add(newColumn);
            }
            int cnt = m_dtTable.Rows.Count;
            // pcode holds the product of the current run. Reading Rows[0] throws when the table is
            // empty.
            string pcode = m_dtTable.Rows[0]["pcode"].ToString();

            int i = 0;
            
            // Brackets all insertions so the grid is refreshed once rather than once per inserted
            // row.
            dataGrid1.BeginDataUpdate();
            for (i = 0; i < cnt; i++)
            {
                // Summary rows never set pcode, so without this check they would read as an empty
                // pcode.
                if (m_dtTable.Rows[i]["isSubTotal"].ToString() != "1")
                {
                    if (pcode != "" && pcode != m_dtTable.Rows[i]["pcode"].ToString())
                    {
                        System.Data.DataRow drNew = m_dtTable.NewRow();

                        // 현재고 대비 발주값(현재재고-주문)
                        columT1 = 0;
                        drNew["pname"] = "주문수량&가용재고&출고지시&발주값";
                        // keepqty gets stock minus ordered quantity, and the out value puts the
                        // ordered quantity itself into keep_ord_qty.
                        drNew["keepqty"] = GetSTockAllalor(pcode, out columT1);
                        drNew["keep_ord_qty"] = columT1;

                        drNew["picking_qty"] = GetPickingQty(pcode);
                        drNew["order_qty"] = GetOrderQty(pcode);

                        // pcode moves on to the new product before the insert. The original row,
                        // now shifted to i+1, then matches and gets no second summary.
                        pcode = m_dtTable.Rows[i]["pcode"].ToString();
                        m_dtTable.Rows.InsertAt(drNew, i);
                        cnt = cnt + 1;
                        // After InsertAt, index i points to the new summary row, so the new row is
                        // the one flagged, not the product row.
                        m_dtTable.Rows[i]["isSubTotal"] = 1;
                    }
                }
            }

            // The loop only exits with i equal to cnt, because both grow by at most one per pass.
            // The last product's summary is therefore always appended at the end.
            if (i == cnt)
            {
                columT1 = 0;
                System.Data.DataRow drNew = m_dtTable.NewRow();

                drNew["pname"] = "주문수량&가용재고&출고지시&발주값";
                drNew["keepqty"] = GetSTockAllalor(pcode, out columT1);
                drNew["keep_ord_qty"] = columT1;
                
                drNew["picking_qty"] = GetPickingQty(pcode);
                drNew["order_qty"] = GetOrderQty(pcode);

                m_dtTable.Rows.InsertAt(drNew, i);
                m_dtTable.Rows[i]["isSubTotal"] = 1;
            }

            dataGrid1.EndDataUpdate();
        }

        /// <summary>
        /// 재고 정보 관련 값(각 오피스별 / 창고관리 옵션 확인 후 오픈 후 창고까지 같이 표시)
        /// </summary>
        /// <param name="_sPcode">상품코드</param>
        /// <param name="_dOrdqty">발주량</param>
        /// <returns></returns>
        private double GetSTockAllalor(string _sPcode, out double _dOrdqty) 
        {
            // The office defaults to the logged-in user's office. fbOffices.Code replaces it only
            // when a single office is chosen, meaning Code is set and no multi-code result exists.
            // With several offices picked, the login office is used.
            _dOrdqty = 0;
            double dReturn = 0;
            int nOfficecode = GVar.LoginUser.OfficeCode;
            if (fbOffices.Code != "" && fbOffices.Code != null)
            {
                if (fbOffices.ResultMutiCode == "" || fbOffices.ResultMutiCode == null)
                {
                    nOfficecode = int.Parse(fbOffices.Code);
                }
            }

            // int.Parse throws when the pcode text is not numeric.
            double? nStock = J3Main.DbObject.StockCurrentTable.GetRowStock_Allalor(int.Parse(_sPcode), nOfficecode);
            // When no stock value comes back, both the result and the out order quantity stay 0,
            // and the order query is not run.
            if (!nStock.HasValue)
            {
                dReturn = 0;
            }
            else
            {
                // The order call passes 0, not nOfficecode, as its second argument. Example: stock
                // 10 and orders 3 return 7, with _dOrdqty set to 3.
                double dOrdqty = J3Main.DbObject.StockCurrentTable.GetOrderQty_Allalor(int.Parse(_sPcode), 0);
                _dOrdqty = dOrdqty;
                dReturn = nStock.Value - dOrdqty;
            }
            
            return dReturn;
        }

        /// <summary>
        /// Null or empty text gives 0. Other text is parsed as a double and truncated toward zero,
        /// so "3.9" gives 3 and "-2.7" gives -2. A truncated value outside the int range fails
        /// TryParse and returns 0.
        /// </summary>
        private int ConvertInt(string value)
        {
            int nTemp = 0;
            if (value == null || value.Length == 0)
                return 0;
            value = Math.Truncate(double.Parse(value)).ToString();

            if (int.TryParse(value, out nTemp) == false)
            {
                if (value == "True")
                {
                    nTemp = 1;
                }
                else if (value == "False")
                {
                    nTemp = 0;
                }
            }

            return nTemp;
        }

        /// <summary>
        /// Paints the cur_qty and stockprice cells red when negative and black otherwise. The loop
        /// index serves both as the position in m_dtTable and as the grid row handle. double.Parse
        /// needs each cell to hold numeric text.
        /// </summary>
        private void ApplyForegroundRedColor()
        {
            for (int i = 0; i < m_dtTable.Rows.Count; i++)
            {
                double dCurQty = double.Parse(dataGrid1.GetCellValue(i, "cur_qty").ToString());
                var curQtyCell = dataGrid1.View.GetCellElementByRowHandleAndColumn(i, dataGrid1.Columns["cur_qty"]) as DevExpress.Xpf.Grid.LightweightCellEditor;
                if (dCurQty < 0)
                {
                    curQtyCell.Foreground = System.Windows.Media.Brushes.Red;
                }
                else
                {
                    curQtyCell.Foreground = System.Windows.Media.Brushes.Black;
                }

                double nStockPrice = double.Parse(dataGrid1.GetCellValue(i, "stockprice").ToString());
                var stockPriceCell = dataGrid1.View.GetCellElementByRowHandleAndColumn(i, dataGrid1.Columns["stockprice"]) as DevExpress.Xpf.Grid.LightweightCellEditor;
                if (nStockPrice < 0)
                {
                    stockPriceCell.Foreground = System.Windows.Media.Brushes.Red;
                }
                else
                {
                    stockPriceCell.Foreground = System.Windows.Media.Brushes.Black;
                }
            }
        }

        /// <summary>
        /// 검색시 - 상품 정보
        /// </summary>
        private void btnProduct_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The category popup opens in search mode. OK selects the returned subcategory and
            // clears the grid. Cancel or closing changes nothing.
            ProductCategoryPopUpWindow window = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            window.Owner = this.Owner;
            System.Nullable<bool> bResult = window.ShowDialog();
            
            if (bResult == true)
            {
                //상품검색
                cmbProductCategory.SelectedValue = window.Code2_Sub_Result;

                dataGrid1.ItemsSource = null;
            }
            else if (bResult == false)
            {
                return;
            }
        }

        /// <summary>
        /// Clears the grid after every product lookup, whether or not it found anything.
        /// </summary>
        private void fbProduct_AfterFind(object sender, bool succ)
        {
            dataGrid1.ItemsSource = null;
        }

        /// <summary>
        /// Picks which product search window fbProduct opens, using two PC settings: the first flag
        /// chooses ProductDalvazoFindWindow, the second being false chooses ProductFindWindow, and
        /// otherwise ProductInformalFindWindow is used. Parms are replaced only when their type
        /// name, as given by ToString with '+' for nested types, names one of the other two
        /// windows. Params that already match are kept as they are.
        /// </summary>
        private void fbProduct_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                if (this.fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" || this.fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params")
                {
                    ProductDalvazoFindWindow.Params _params = new ProductDalvazoFindWindow.Params("");

                    _params.IsAllowMultiSelect = true;
                    _params.IsShowBoxData = false;
                    _params.IsShowSetData = false;
                    _params.IsMultiQtyView = false;  //false : 부모코드
                    _params.IsStockReportYn = true;  //최종재고현황에서 호출시 true (셋트상품 박스 보이지 않게)

                    this.fbProduct.Parms = _params;
                }
            }
            else if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                if (this.fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" || this.fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                {
                    ProductFindWindow.Params _params = new ProductFindWindow.Params("");

                    _params.IsAllowMultiSelect = true;
                    _params.IsShowBoxData = false;
                    _params.IsShowSetData = false;
                    _params.IsMultiQtyView = false;  //false : 부모코드
                    _params.IsStockReportYn = true;  //최종재고현황에서 호출시 true (셋트상품 박스 보이지 않게)

                    this.fbProduct.Parms = _params;
                }
            }
            else
            {
                if (this.fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params" || this.fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                {
                    ProductInformalFindWindow.Params _params = new ProductInformalFindWindow.Params("");

                    _params.IsAllowMultiSelect = true;
                    _params.IsShowBoxData = false;
                    _params.IsShowSetData = false;
                    _params.IsMultiQtyView = false;  //false : 부모코드
                    _params.IsStockReportYn = true;  //최종재고현황에서 호출시 true (셋트상품 박스 보이지 않게)

                    this.fbProduct.Parms = _params;
                }
            }
        }

        /// <summary>
        /// 상품분류3
        /// </summary>
        private void cmbProductCategory_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // A change with nothing removed, such as the first selection, is ignored. Apart from
            // that, this handler does nothing.
            if (e.RemovedItems.Count == 0)
                return;
        }

        /// <summary>
        /// 상품분류4
        /// </summary>
        private void cmbProductCategory2_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Ignores the first selection, which has no removed items, so only later user changes
            // are written to the saved group setting.
            if (e.RemovedItems.Count == 0)
                return;

            if(cmbProductCategory2.SelectedValue != null)
            {
                m_cfgForm.SetValue("최종재고현황_상품그룹1", this.cmbProductCategory2.SelectedValue.ToString());
            }
            else
            {
                // A null selection writes back the stored value, or "-1" if none exists, so the
                // saved group is kept.
                m_cfgForm.SetValue("최종재고현황_상품그룹1", m_cfgForm.GetValue("최종재고현황_상품그룹1", "-1"));
            }
        }

        /// <summary>
        /// Same pattern as the group 1 handler, but for the second saved group key.
        /// </summary>
        private void cmbProductCategory3_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            if (cmbProductCategory3.SelectedValue != null)
            {
                m_cfgForm.SetValue("최종재고현황_상품그룹2", this.cmbProductCategory3.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("최종재고현황_상품그룹2", m_cfgForm.GetValue("최종재고현황_상품그룹2", "-1"));
            }
        }

        /// <summary>
        /// Returns whether DateTime.TryParse accepts the text under the current culture settings.
        /// </summary>
        private bool IsDate(String date)
        {
            DateTime temp;
            if (DateTime.TryParse(date, out temp) == true)
                return true;
            else
                return false;
        }

        private void cmbOffice_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {

        }

        /// <summary>
        /// Clears the grid and reloads the load place list for the chosen office(s) and storehouse.
        /// With the WMS addon on, it also refills the rack list. With the Goldentr addon on, the
        /// storehouse filter comes from the multi-select combo text instead of the single
        /// selection.
        /// </summary>
        private void cmbStoreHouses_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            dataGrid1.ItemsSource = null;

            string s_scode_multi = "";
            if (GVar.ConfigDB.AddonGoldentr == true)
            {
                s_scode_multi = J3Main.Modules.FillComboBoxUtil.GetComboBoxEditString(cmbStoreHouses_Multi);
            }

            // With a multi-office result, the multi-code string is passed as-is. Otherwise the
            // single office code is parsed, and int.Parse throws if it is empty.
            if (this.fbOffices.ResultMutiCode != "" && this.fbOffices.ResultDataTable.Rows.Count > 0)
            {
                InitLoadPlace(this.fbOffices.ResultMutiCode, this.cmbStoreHouses.SelectedValue, s_scode_multi);
            }
            else
            {
                InitLoadPlace(int.Parse(this.fbOffices.Code), this.cmbStoreHouses.SelectedValue, s_scode_multi);
            }

            if (GVar.ConfigDB.AddonWms == true && this.cmbStoreHouses.SelectedValue != null)
            {
                // Racks are listed only for the selected storehouse, with an ALL item on top.
                int nStoreHouseCode = int.Parse(this.cmbStoreHouses.SelectedValue.ToString());
                J3Main.Modules.FillComboBoxUtil.Fill(this.cmbRack, J3Main.DbObject.WmsRackTable.GetFillComboBoxData(nStoreHouseCode), J3Main.Modules.FillComboBoxUtil.TopItemType.ALL);
            }
        }

        /// <summary>
        /// Second step of the storehouse, rack and rack case cascade: a new rack clears the grid
        /// and refills the rack case list for that rack.
        /// </summary>
        private void cmbRack_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            dataGrid1.ItemsSource = null;

            if (GVar.ConfigDB.AddonWms == true && this.cmbRack.SelectedValue != null)
            {
                int nRackIdx = int.Parse(this.cmbRack.SelectedValue.ToString());
                J3Main.Modules.FillComboBoxUtil.Fill(this.cmbRackCase, J3Main.DbObject.WmsRackCaseTable.GetFillComboBoxData(nRackIdx), J3Main.Modules.FillComboBoxUtil.TopItemType.ALL);
            }
        }

        /// <summary>
        /// Changing the rack case only clears stale results; the list is not reloaded.
        /// </summary>
        private void cmbRackCase_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            dataGrid1.ItemsSource = null;
        }

        /// <summary>
        /// Only the no-removed-items check runs here; nothing else reacts to a load place change.
        /// </summary>
        private void cmbLoadPlace_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;
        }

        /// <summary>
        /// Same as the load place handler: only the first selection is filtered out.
        /// </summary>
        private void cmbMaker_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;
        }

        /// <summary>
        /// Saves the check state as "True" or "False". An indeterminate (null) state is not saved.
        /// </summary>
        private void chkStockZeroInc_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            System.Windows.Controls.CheckBox chkOption = sender as System.Windows.Controls.CheckBox;
            if (chkOption.IsChecked != null)
            {
                m_cfgForm.SetValue("재고_0_포함", chkOption.IsChecked.ToString());
            }
        }

        /// <summary>
        /// Saves the include-non-stock option in the same "True"/"False" form; a null state is
        /// skipped.
        /// </summary>
        private void chkManageInc_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            System.Windows.Controls.CheckBox chkOption = sender as System.Windows.Controls.CheckBox;
            if (chkOption.IsChecked != null)
            {
                m_cfgForm.SetValue("비재고_포함", chkOption.IsChecked.ToString());
            }
        }

        /// <summary>
        /// Unlike the other two checkboxes, this one also redraws the sheet at once, so subtotals
        /// appear or disappear without a new query.
        /// </summary>
        private void chkSubTotal_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            System.Windows.Controls.CheckBox chkOption = sender as System.Windows.Controls.CheckBox;
            if (chkOption.IsChecked != null)
            {
                m_cfgForm.SetValue("소계_보기", chkOption.IsChecked.ToString());
            }

            RefreshSheet(false, false);
        }

        /// <summary>
        /// 적재위치 불러오기
        /// </summary>
        /// <param name="_ocode"></param>
        /// <param name="_scode"></param>
        private void InitLoadPlace(object _ocode, object _scode, string _scode_multi = "")
        {
            //오피스 검색조건
            int n_ocode = 0;
            // An int office code gives "ocode = n". Any other value, such as the multi-office
            // string, is appended right after "ocode ", so it must already hold both the operator
            // and the operand.
            if (_ocode != null && _ocode.GetType() == typeof(int)) n_ocode = (int)_ocode;

            //창고 검색조건
            int n_scode = 0;
            // The single storehouse filter is used only without the Goldentr addon. The direct
            // cast needs _scode to be a boxed int.
            if (GVar.ConfigDB.AddonGoldentr == false && _scode != null) n_scode = (int)_scode;

            // 적재위치 콤보박스에 넣기
            string queryString = string.Empty;
            queryString = "SELECT DISTINCT loadplace FROM product_loadplace ";
            // "1=1" lets every later condition start with AND, whichever of them are added.
            queryString += " WHERE 1=1 ";
            if (n_ocode > 0)
            {
                queryString += " AND ocode = " + n_ocode.ToString();
            }
            else
            {
                queryString += " AND ocode " + _ocode;
            }
            queryString += " AND loadplace <> '' ";
            if (GVar.ConfigDB.AddonGoldentr == true)
            {
                if (_scode_multi != "")
                {
                    queryString += " AND scode " + _scode_multi;
                }
            }
            else
            {
                if (n_scode > 0)
                {
                    queryString += " AND scode = " + n_scode.ToString();
                }
            }
            queryString += " ORDER BY loadplace ";

            // The list is cleared first. If ExecuteReader fails, the combo stays empty, without
            // even the blank entry.
            this.cmbLoadPlace.Items.Clear();

            System.Data.Common.DbDataReader dReader = default(System.Data.Common.DbDataReader);
            try
            {
                if (GVar.Db.ExecuteReader(queryString, out dReader) == false)
                {
                    return;
                }

                // A blank entry comes first, ahead of the distinct nonempty load places sorted by
                // name.
                this.cmbLoadPlace.Items.Add("");
                while (dReader.Read())
                {
                    this.cmbLoadPlace.Items.Add(dReader["loadplace"].ToString());
                }
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex, true, "");
            }
            finally
            {
                // The reader is disposed on every path, including the early return and the
                // exception path.
                if (dReader != null)
                    dReader.Dispose();
            }
        }

        private void dataview_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
        {
            // Only a left-button double-click acts.
            if (e.ChangedButton != System.Windows.Input.MouseButton.Left)
                return;

            //상품정보 수정 폼 호출 !!
            //pcode값 받아옴
            System.Data.DataRowView rowView = dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as System.Data.DataRowView;
            string sPcode = rowView.Row["pcode"].ToString();

            // Summary rows never set pcode, so their empty pcode lands here and only refocuses the
            // grid.
            if (sPcode == string.Empty)
            {
                dataGrid1.Focus();
                return;
            }

            // A double-click on the cur_qty column opens the in/out report for that product. A
            // double-click on any other column opens the product edit window.
            if (dataGrid1.CurrentColumn.FieldName == "cur_qty")     //수불화면 호출
            {
                // Also blocks any row flagged as a subtotal, even if it carries a pcode.
                if (rowView.Row.Table.Columns.Contains("isSubTotal"))
                {
                    if (GMod.ConvertToInt(rowView.Row["isSubTotal"]) != 0)
                    {
                        return;
                    }
                }

                if (MjLib.MsgBox.ShowYesNo("수불 확인 하시겠습니까?", GMod.GetApplicationProductName()) == System.Windows.MessageBoxResult.No)
                {
                    return;
                }

                J3Main.ProductIOReportUC uc = new ProductIOReportUC();

                // param_scode is set on the shown child before FindBuyData runs, so the report
                // loads for the row's storehouse.
                J3Main.ProductIOReportUC mdiChild = ((MainWindow)System.Windows.Application.Current.MainWindow).MdiChildShow(uc, false, true) as ProductIOReportUC;
                mdiChild.param_scode = GMod.ConvertToInt(rowView.Row["scode"].ToString());

                // The start date stays 2000-01-01 unless the date option is on. Then codes 0 to 4
                // go back 1, 3 or 6 months, or 1 or 3 years, from today. Example: code 2 starts
                // six months before today, and an unknown code keeps the default.
                string sSrtDay = "2000-01-01";
                if (bool.Parse(m_cfgForm.GetValue("최종재고현황_수불화면일자변경",	"False")))
                {
                    switch (m_cfgForm.GetValue("최종재고현황_수불화면일자", "0"))
                    {
                        case "0":
                            sSrtDay = DateTime.Now.AddMonths(-1).ToString("yyyy-MM-dd"); break;
                        case "1":
                            sSrtDay = DateTime.Now.AddMonths(-3).ToString("yyyy-MM-dd"); break;
                        case "2":
                            sSrtDay = DateTime.Now.AddMonths(-6).ToString("yyyy-MM-dd"); break;
                        case "3":
                            sSrtDay = DateTime.Now.AddYears(-1).ToString("yyyy-MM-dd"); break;
                        case "4":
                            sSrtDay = DateTime.Now.AddYears(-3).ToString("yyyy-MM-dd"); break;
                    }
                }
                // The end date is always today. Price and quantity come from the clicked row.
                mdiChild.FindBuyData(sPcode, rowView.Row["pname"].ToString(), "1",
                    GMod.ConvertToDouble(rowView.Row["baseprice"]), GMod.ConvertToDouble(rowView.Row["cur_qty"]), sSrtDay, DateTime.Now.ToString("yyyy-MM-dd"));
            }
            else
            {   //상품수정창 열기
                ProductSaveWindow win = new ProductSaveWindow(SaveMode.EDIT);
                
                win.Owner = this.Owner;
                win.Code = sPcode;
                win.ShowDialog();

                // The question is asked after every edit until the setting becomes "True".
                // Answering Yes stores it, so it is not asked again.
                if (m_cfgForm.GetValue("최종재고현황_상품수정설명", false.ToString()) == false.ToString())
                {
                    if (MjLib.MsgBox.ShowYesNo(Properties.Resources.Str06717 + "\n" + Properties.Resources.Str06716, GMod.GetApplicationProductName()) == System.Windows.MessageBoxResult.Yes)
                    {
                        m_cfgForm.SetValue("최종재고현황_상품수정설명", true.ToString());
                    }
                }
            }

            dataGrid1.Focus();
        }

        /// <summary>
        /// 창고 이동 기능(출고 수량만큼 이동창고에서 출고, 입고됨)
        /// </summary>
        private void btnStockMove_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Nothing happens, apart from a warning, while the storehouse combo is at its first
            // item.
            if (cmbStoreHouses.SelectedIndex == 0)
            {
                MjLib.MsgBox.ShowExclamation(Properties.Resources.Str04966, Properties.Resources.Str04964);
                return;
            }

            // Reloads m_dtTable first, so the moves are based on fresh stock.
            RefreshSheet(true, true);

            if (m_dtTable == null || m_dtTable.Rows.Count == 0)
            {
                return;
            }

            double nQty = 0;

            // Only rows with nonzero stock outside storehouse 1 are moved.
            System.Data.DataRow[] rows = m_dtTable.Select("cur_qty <> 0 AND scode <> 1 ");
            if (rows.Length == 0)
            {
                return;
            }

            // The matching rows are copied into a separate table, so the loop below never iterates
            // m_dtTable itself.
            System.Data.DataTable dt = rows.CopyToDataTable();
            if (dt.Rows.Count == 0)
            {
                return;
            }

            // 일자
            System.Nullable<DateTime> date = MjWpfForms.InputBox.ShowDate(Owner, Properties.Resources.Str04965, DateTime.Now, Properties.Resources.Str01359);
            if (!date.HasValue)
            {
                return; // x버튼을 눌러 창닫기를 했을 경우
            }

            // This table is read only for the stock_move column layout that GetNewRow needs.
            System.Data.DataTable stock_move = GVar.Db.GetDataTable(" SELECT * FROM stock_move WHERE nidx = -1 ");

            this.Cursor = System.Windows.Input.Cursors.Wait;

            double dProgressMax = double.Parse(dt.Rows.Count.ToString());
            MjWpfForms.ProgressDialog progress = new MjWpfForms.ProgressDialog();
            progress.Show(Owner, Properties.Resources.Str04963, dProgressMax);

            // 단가정보 재고돌다가 쿼리가 너무 많아서.
            System.Data.DataTable dtPrice = GVar.Db.GetDataTable(" SELECT buyprice, pcode FROM product_d WHERE ocode = " + GVar.LoginUser.OfficeCode.ToString());

            foreach (System.Data.DataRow drIn in dt.Rows)
            {
                progress.Increase();

                nQty = GMod.ConvertToDouble(drIn["cur_qty"].ToString());

                System.Data.DataRow dr = m_dbObject.GetNewRow(stock_move);

                dr["dealdate"] = date.Value.ToString("yyyy-MM-dd");
                dr["ocode_o"] = drIn["ocode"];
                dr["ocode_i"] = drIn["ocode"];

                // The other side of each move is the lowest scode linked to the row's office.
                string sSql = "select min(scode) from office_x_storehouse as a where ocode = " + drIn["ocode"]?.ToString();  //창고번호 가져옴 제일 첫번째, 없음 오류 미처리
                int iStorehouse = int.Parse(GVar.Db.ExecuteScalar(sSql));
                // Positive stock moves out of the row's storehouse into that one, and negative
                // stock moves the other way. Example: cur_qty -5 in storehouse 3, with the
                // office's lowest storehouse 2, gives scode_o 2, scode_i 3 and qty 5.
                if(nQty > 0)
                {
                    // 값이 +일때 < -로 처리
                    dr["scode_o"] = drIn["scode"];
                    dr["scode_i"] = iStorehouse;
                }
                else if(nQty < 0)
                {
                    // 값이 -일때 > +로 처리
                    dr["scode_o"] = iStorehouse;
                    dr["scode_i"] = drIn["scode"];
                }
                dr["qty"] = Math.Abs(GMod.ConvertToDouble(drIn["cur_qty"].ToString()));
                dr["pcode"] = drIn["pcode"];

                // 단가정보 재고돌다가 쿼리가 너무  많아서.(조회순서대로가 아니어서 이렇게 처리함.)
                if (dtPrice != null && dtPrice.Rows.Count > 0)
                {
                    // The first price row for the pcode is used. With no match, price is left
                    // unset.
                    System.Data.DataRow[] rowPrices = dtPrice.Select("pcode = " + drIn["pcode"]?.ToString());
                    if (rowPrices.Length > 0)
                    {
                        dr["price"] = rowPrices[0]["buyprice"];
                    }
                }

                dr["data_creator"] = GVar.LoginUser.UserCode;
                dr["data_updater"] = GVar.LoginUser.UserCode;

                m_dbObject.InsertRow(dr);
            }

            progress.Close();
            // Re-runs the query so the grid shows stock after the moves.
            J3Main.Modules.ControlsUtil.PerformClick(btnQuery);

            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }   

        private void btnOption_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Snapshot of the box-recalculation option before the dialog, used to detect whether
            // it changed.
            m_bReCalNewBox = bool.Parse(m_cfgForm.GetValue("최종재고현황_박스수량재계산", "False"));
            StockFinalOptionWindow win = new StockFinalOptionWindow(dataGrid1, m_cfgForm);
            win.Owner = System.Windows.Window.GetWindow(this);
            win.ShowDialog();

            m_bMultyPriceView = bool.Parse(m_cfgForm.GetValue("최종재고현황_다중단가컬럼생략", "False"));
            // Summaries are rebuilt only when the box option changed. Otherwise the existing
            // summaries stay as they are.
            if (m_bReCalNewBox != bool.Parse(m_cfgForm.GetValue("최종재고현황_박스수량재계산", "False")))
            {
                //summary 새로 그림
                dataGrid1.TotalSummary.Clear();
                if (bool.Parse(m_cfgForm.GetValue("최종재고현황_박스수량재계산", "False")))
                {
                    dataGrid1.AddTotalSummary("cur_qty", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum
);

                    dataGrid1.AddTotalSummary("box_qty", GVar.ConfigDB.OptPriceDecNum, DevExpress.Data.SummaryItemType.Sum
);
                    dataGrid1.AddTotalSummary("piece_qty", GVar.ConfigDB.OptPriceDecNum, DevExpress.Data.SummaryItemType.Sum
);

                    dataGrid1.AddTotalSummary("buy_stockprice", GVar.ConfigDB.OptPriceDecNum, DevExpress.Data.SummaryItemType.Sum
);
                    dataGrid1.AddTotalSummary("sale_stockprice", GVar.ConfigDB.OptPriceDecNum, DevExpress.Data.SummaryItemType.Sum
);

                    dataGrid1.AddTotalSummary("bowl_qty", GVar.ConfigDB.OptPriceDecNum, DevExpress.Data.SummaryItemType.Sum
);
                }
                else
                {
                    dataGrid1.AddTotalSummary("cur_qty", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
                    dataGrid1.AddTotalSummary("box_qty", GVar.ConfigDB.OptPriceDecNum, DevExpress.Data.SummaryItemType.Sum);
                    dataGrid1.AddTotalSummary("piece_qty", GVar.ConfigDB.OptPriceDecNum, DevExpress.Data.SummaryItemType.Sum);
                    dataGrid1.AddTotalSummary("buy_stockprice", GVar.ConfigDB.OptPriceDecNum, DevExpress.Data.SummaryItemType.Sum);
                    dataGrid1.AddTotalSummary("sale_stockprice", GVar.ConfigDB.OptPriceDecNum, DevExpress.Data.SummaryItemType.Sum);


                    dataGrid1.AddTotalSummary("bowl_qty", GVar.ConfigDB.OptPriceDecNum, DevExpress.Data.SummaryItemType.Sum);
                }
            }

            bool xsLoadplaceShow = bool.Parse(m_cfgForm.GetValue("최종재고현황_적재위치칼럼표시", false.ToString()));
            string xsAfterStorehousesLoadplace = m_cfgForm.GetValue("최종재고현황_적재위치표시창고", "");
            // Load place columns are rebuilt only when showing turns on or the storehouse list for
            // load places differs. Turning the option off clears them.
            if (xsLoadplaceShow == true)
            {
                if (m_isLoadplaceColumnShow != xsLoadplaceShow || m_after_storehouses_loadplace != xsAfterStorehousesLoadplace)
                {
                    //최종재고에서 선택된 창고만큼의 적재위치 컬럼을 표시하고, 상품별 솟트상품과 일반상품에 해당 창고의 적재위치의 수량을 표시
                    MjWpfForms.WaitDialog wait = new MjWpfForms.WaitDialog(this.Owner, Properties.Resources.Str04546);
                    InitLoadplaceColumnAllShow();
                    UpdateProductLoadplaces();
                    wait.Close();
                }
            }
            else
            {
                ClearLoadplaceGridColumns();
            }
            // Remembers the show state so the next run can tell whether it changed.
            m_isLoadplaceColumnShow = xsLoadplaceShow;

        }

        //최종재고현황: 제조사 생성, 수정 (+)
        private void btnMaker_S_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // After OK, the maker list is refilled, keeping the current choice, and then the newly
            // created or edited maker is selected.
            ProductMakerManageWindow win = new ProductMakerManageWindow(ProductMakerOrUnit.MAKER_MANGE, true);
            win.Owner = this.Owner;
            System.Nullable<bool> bResult = win.ShowDialog();

            if (bResult == true)
            {
                J3Main.Modules.FillComboBoxUtil.Fill(this.cmbMaker, J3Main.DbObject.ProductMakerTable.GetFillComboBoxData(), J3Main.Modules.FillComboBoxUtil.TopItemType.ALL, this.cmbMaker.SelectedValue);
                this.cmbMaker.SelectedValue = win.Code_Result;
            }
            else if (bResult == false)
            {
                return;
            }
        }

        /// <summary>
        /// Loads the multi-price names into m_multiDt and keeps their row count in _multipricecnt.
        /// With no rows, the count becomes 0.
        /// </summary>
        private void Select_Multi_First()
        {
            string s_query = GetSqlMutilPriceName();

            m_multiDt = GVar.Db.GetDataTable(s_query);

            if (m_multiDt.Rows.Count == 0)
            {
                _multipricecnt = 0;
                return;
            }

            _multipricecnt = m_multiDt.Rows.Count;
            
            
        }

        /// <summary>
        /// Builds the SQL that lists the multi-price columns for the office in fbOffices.Code,
        /// biztype 1, with viewyn 1, ordered by seq. An empty pricename becomes "다중단가" plus seq, so
        /// seq 3 reads "다중단가3". A seq with no name row gets viewyn 0 from IFNULL and is filtered
        /// out, so that fallback applies only to name rows whose pricename is empty.
        /// </summary>
        private string GetSqlMutilPriceName()
        {
            var sql = string.Empty;

            //단가명 정보
            sql = @"select a.seq, case a.pricename when '' then CONCAT('다중단가',cast(a.seq as char)) else a.pricename end as pricename, a.hidden from "
            + @" (SELECT a.ocode, a.biztype, IFNULL(b.pricename,'') AS pricename, a.seq, IFNULL(b.viewyn,0) as viewyn, b.hidden"
            + @" FROM multi_price a"
            + @" LEFT JOIN multi_price_name b ON a.biztype = b.biztype AND a.seq = b.seq"
            + " GROUP BY a.ocode, a.biztype, IFNULL(b.pricename,''), a.seq, IFNULL(b.viewyn,1), b.hidden) a"
            + " where "
            + " a.ocode = " + fbOffices.Code
            + " and a.biztype = 1 "
            + " AND a.viewyn = 1" 
            + " order by seq asc ";

            return sql;
        }
    }
}
