/*
 * Handles cell entry in the production slip master grid. Validating handlers for the product,
 * storehouse and office columns open find dialogs and write the chosen row's codes, names, pack
 * sizes and quantities into m_dtTableMst, while editor and navigation handlers decide which cells
 * may be edited and where the Enter key moves focus. The last row of m_dtTableMst gets special
 * handling: custom sorting keeps it apart, and any other row with a nonzero makeord_midx refuses
 * product, storehouse and office changes. Product entry runs from GridColumnPname_Validate through
 * a search dialog and an optional BOM sub-part expansion into InputProduct, which fills the row
 * and calls GetMakePriceOrdCCode. GetBuyPrice computes a unit cost from product_d's buyprice or
 * from FIFO lots, recording the breakdown in m_bigo.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;

using MjLib;

using MjWpfControls;

using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.UserControls;


namespace J3Main
{
    /// <summary>
    /// MakeSlipManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    /// 
    /// <remarks>
    /// 생산입력 폼(사용자 컨트롤)
    /// </remarks>
    public partial class MakeSlipManageUC : MdiChildCommon
    {
        /// <summary>
        /// Validates the product-name cell by opening a product search dialog with the typed text
        /// and applying the chosen product. The checks on the focused row's sname and ocode come
        /// first, so no dialog opens for a row that fails them.
        /// </summary>
        private void GridColumnPname_Validate(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
        {
            if (dataGrid1.GetFocusedRowCellValue("sname").ToString() == string.Empty)
            {
                // 사입처가 입력되지 않았습니다.
                System.Windows.MessageBox.Show(J3Main.Properties.Resources.Str04986, GMod.GetApplicationProductName());
                // Every refusal path in this handler closes the editor. When the edit was
                // confirmed with Enter, it also calls StayCurrentCell so focus does not move on to
                // the next cell.
                this.dataGrid1.View.HideEditor();
                if (dataGrid1.IsEnterKeyPressed == true)
                { dataGrid1.StayCurrentCell(e); }
                return;
            }

            // The row's ocode is compared as text with the logged-in user's office code, so a row
            // belonging to another office is refused before any search.
            if (dataGrid1.GetFocusedRowCellValue("ocode").ToString() != GVar.LoginUser.OfficeCodeStr)
            {
                // 현재 사업장의 사입처만 입력 할 수 있습니다.
                System.Windows.MessageBox.Show(J3Main.Properties.Resources.Str04985, GMod.GetApplicationProductName());
                this.dataGrid1.View.HideEditor();
                if (dataGrid1.IsEnterKeyPressed == true)
                { dataGrid1.StayCurrentCell(e); }
                return;
            }

            // [작업지시서] 에서 넘어온 생산리스트에 대한 검증
            int listindex = dataGrid1.GetListIndexByRowHandle(e.RowHandle);

            // True for every row except the last row of m_dtTableMst. It later decides whether the
            // search allows multi-select and whether set items are excluded.
            bool bAddNewRow = !(listindex == m_dtTableMst.Rows.Count - 1); // 해당행이 신규행인지 여부

            // 작업지시서에 의해 생산된건은 품목 체인지 불가
            if (dataGrid1.GetListIndexByRowHandle(e.RowHandle) != m_dtTableMst.Rows.Count - 1
                && System.Convert.ToInt32(m_dtTableMst.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["makeord_midx"]) != 0)
            {
                // A row that is not the last row and has a nonzero makeord_midx keeps its product.
                // Only the editor is closed here, with no StayCurrentCell, unlike the other
                // refusals.
                System.Windows.MessageBox.Show(J3Main.Properties.Resources.Str08342, J3Main.Properties.Resources.Str01055);
                this.dataGrid1.View.HideEditor();
                return;
            }
            
            // Runs before the search dialog, while the row still holds its current product.
            RefreshBomList(); // 하부부속표시

            // 환경파일 설정 값에 의한 검색창 호출
            bool isCall_dalvazo = bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False"));
            // bool.Parse accepts only "True" or "False" in any letter case, so any other stored
            // value for these two settings throws. The Kopas setting is checked first and wins
            // over the informal one.
            bool isCall_Informal = bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False"));
            if (isCall_dalvazo == true) // 코파스 검색 창 호출
            {
                // All three branches fill the same fields on their own Params type and search the
                // same ProductTable.DataFind. Only the dialog family differs. A null cell value
                // becomes an empty search string.
                ProductDalvazoFindWindow.Params _params = new ProductDalvazoFindWindow.Params(((e.Value == null) ? string.Empty : e.Value.ToString()));
                _params.IsShowBoxData = false;
                _params.IsGetByBarCode = true;
                _params.Ocode = System.Convert.ToInt32(dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, dataGrid1.Columns["ocode"]));
                _params.Scode = System.Convert.ToInt32(dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, dataGrid1.Columns["scode"]));
                if (GVar.ConfigDB.AddonProductSet)
                {
                    // Set products are excluded from selection only for rows other than the last
                    // one, and only when ProductSetType is 0.
                    _params.IsProdSetNoSelect = (bAddNewRow == true && GVar.ConfigDB.ProductSetType == 0); // 삽입시에는 단일세트 품목 모두 검색
                    _params.IsProdSetMulti = true;
                }
                // Multi-select is allowed only on the last row. Every other row takes a single
                // product.
                _params.IsAllowMultiSelect = !bAddNewRow;
                IFindBox productTable = new J3Main.DbObject.ProductTable.DataFind();
                m_prodFindedTable = TableBase.ShowMuitiFindWindow(productTable, _params, System.Windows.Window.GetWindow(this));
            }
            else if (isCall_Informal == false) // 기존 검색창 호출
            {
                ProductFindWindow.Params _params = new ProductFindWindow.Params(((e.Value == null) ? string.Empty : e.Value.ToString()));
                _params.IsShowBoxData = false;
                _params.IsGetByBarCode = true;
                _params.Ocode = System.Convert.ToInt32(dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, dataGrid1.Columns["ocode"]));
                _params.Scode = System.Convert.ToInt32(dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, dataGrid1.Columns["scode"]));
                if (GVar.ConfigDB.AddonProductSet)
                {
                    _params.IsProdSetNoSelect = (bAddNewRow == true && GVar.ConfigDB.ProductSetType == 0); // 삽입시에는 단일세트 품목 모두 검색
                    _params.IsProdSetMulti = true;
                }
                _params.IsAllowMultiSelect = !bAddNewRow;
                IFindBox productTable = new J3Main.DbObject.ProductTable.DataFind();
                m_prodFindedTable = TableBase.ShowMuitiFindWindow(productTable, _params, System.Windows.Window.GetWindow(this));
            }
            else
            {
                ProductInformalFindWindow.Params _params = new ProductInformalFindWindow.Params(((e.Value == null) ? string.Empty : e.Value.ToString()));
                _params.IsShowBoxData = false;
                _params.IsGetByBarCode = true;
                _params.Ocode = System.Convert.ToInt32(dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, dataGrid1.Columns["ocode"]));
                _params.Scode = System.Convert.ToInt32(dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, dataGrid1.Columns["scode"]));
                if (GVar.ConfigDB.AddonProductSet)
                {
                    _params.IsProdSetNoSelect = (bAddNewRow == true && GVar.ConfigDB.ProductSetType == 0); // 삽입시에는 단일세트 품목 모두 검색
                    _params.IsProdSetMulti = true;
                }
                _params.IsAllowMultiSelect = !bAddNewRow;
                IFindBox productTable = new J3Main.DbObject.ProductTable.DataFind();
                m_prodFindedTable = TableBase.ShowMuitiFindWindow(productTable, _params, System.Windows.Window.GetWindow(this));
            }

            // A null or empty result means the dialog was cancelled or nothing matched. That leads
            // to the else branch, which closes the editor.
            if (m_prodFindedTable != null && m_prodFindedTable.Rows.Count > 0)
            {
                // Optional expansion: when the form setting is on, the first chosen product gets a
                // make quantity, and each of its sub-parts that has its own BOM is searched and
                // appended as another row.
                if (System.Convert.ToBoolean(m_cfgForm.GetValue("생산등록_하위부품자동등록", "False")) == true)
                {
                    double dblMakeQty = 1.0d;
                    // ShowNumeric returns null when the box is dismissed. In that case the make
                    // quantity stays at its default of 1.
                    double? dblTemp = MjWpfForms.InputBox.ShowNumeric(System.Windows.Window.GetWindow(this), Properties.Resources.Str14299, 1, Properties.Resources.Str14300, 0, true);
                    if (null != dblTemp)
                    {
                        dblMakeQty = (double)dblTemp;
                    }

                    m_prodFindedTable.Rows[0]["qty"] = dblMakeQty;

                    string qscript= string.Empty;
                    // This takes the distinct code1 of every direct child of the picked product in
                    // bomlist that has a BOM of its own, i.e. the half-products that are made too.
                    qscript = " SELECT p.code1";
                    qscript += " FROM bomlist AS a";
                    qscript += " INNER JOIN bomlist AS b ON a.pscode=b.pcode";
                    qscript += " INNER JOIN product_m AS p ON b.pcode=p.code";
                    // Only the first chosen product's code is used as the BOM parent, after
                    // conversion to a 64-bit integer.
                    qscript += " WHERE a.pcode=" + System.Convert.ToInt64(m_prodFindedTable.Rows[0]["code"]).ToString();
                    qscript += " GROUP BY p.code1";
                    System.Data.DataTable bomdt = GVar.Db.GetDataTable(qscript, true, false);
                    for (int j = 0; j < bomdt.Rows.Count; j++)
                    {
                        // Each sub-part is searched by its code1 in the informal dialog with
                        // IsFindOneProd set. A sub-part with no match is skipped, so the number of
                        // appended rows can be smaller than bomdt.Rows.Count.
                        ProductInformalFindWindow.Params _params = new ProductInformalFindWindow.Params(bomdt.Rows[j]["code1"].ToString());
                        _params.IsShowBoxData = false;
                        _params.IsGetByBarCode = true;
                        _params.Ocode = System.Convert.ToInt32(dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, dataGrid1.Columns["ocode"]));
                        _params.Scode = System.Convert.ToInt32(dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, dataGrid1.Columns["scode"]));
                        if (GVar.ConfigDB.AddonProductSet)
                        {
                            _params.IsProdSetNoSelect = (bAddNewRow == true && GVar.ConfigDB.ProductSetType == 0); // 삽입시에는 단일세트 품목 모두 검색
                            _params.IsProdSetMulti = true;
                        }
                        _params.IsAllowMultiSelect = !bAddNewRow;
                        _params.IsFindOneProd = true;
                        System.Data.DataTable m_dtSearch_product = TableBase.ShowMuitiFindWindow(new ProductTable.DataFind(), _params, System.Windows.Window.GetWindow(this));
                        if (m_dtSearch_product == null || m_dtSearch_product.Rows.Count == 0)
                        { continue; }

                        // Looks up the BOM line for the chosen parent and the found sub-part,
                        // filtered by the focused row's bomtype.
                        System.Data.DataRow[] drRows = this.m_dtTableBom.Select(string.Format("bomtype={0} and pcode={1} and pscode={2}"
                        , dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, dataGrid1.Columns["bomtype"])
                        , m_prodFindedTable.Rows[0]["code"], m_dtSearch_product.Rows[0]["code"]));

                        if (drRows.Length > 0)
                        {
                            // The sub-part quantity is the make quantity times the BOM quantity.
                            // For example, making 3 of a parent whose BOM line has qty 2 gives 6.
                            // Without a matching BOM line, the make quantity itself is used.
                            m_dtSearch_product.Rows[0]["qty"] = dblMakeQty * GMod.ConvertToDouble(drRows[0]["qty"]);
                        }
                        else
                        {
                            m_dtSearch_product.Rows[0]["qty"] = dblMakeQty;
                        }
                        // ImportRow copies the sub-part row into m_prodFindedTable after the
                        // products already chosen.
                        m_prodFindedTable.ImportRow(m_dtSearch_product.Rows[0]);
                    }
                }

                // 다중 상품 선택시 처리방법
                listindex = dataGrid1.GetListIndexByRowHandle(e.RowHandle);
                // The list index is read again from the row handle after the dialogs have closed.
                // InputProduct receives the first row of the result and writes the name into the
                // open editor.
                InputProduct(listindex, m_prodFindedTable.Rows[0], true);
            }
            else
            {
                this.dataGrid1.View.HideEditor();
                if (dataGrid1.IsEnterKeyPressed == true)
                { dataGrid1.StayCurrentCell(e); }
            }            
        }

        // 제품입력을 반영함
        private bool InputProduct(int _listindex, System.Data.DataRow _prodFindedRow
            , bool _isActiveEditor)
        {
            // Copies a chosen product into the master row at _listindex. It works out the
            // quantity, splits it into box, bowl and each, sets pack sizes and optional lot and
            // expiration flags, and lets GetMakePriceOrdCCode fill the price fields. It always
            // returns true.
            System.Data.DataRow _dataRow = m_dtTableMst.Rows[_listindex];    // 수정행

            // Same test as in GridColumnPname_Validate: true for every row except the last.
            bool bAddNewRow = !(_listindex == m_dtTableMst.Rows.Count - 1); // 해당행이 신규행인지 여부
            // 그리드 제품체인지
            this.dataGrid1.BeginDataUpdate();
            _dataRow["pcode"]  = _prodFindedRow["code"];
            _dataRow["pcode1"] = _prodFindedRow["code1"];
            _dataRow["pnorm"]  = _prodFindedRow["norm"];
            _dataRow["pcode2"] = _prodFindedRow["code2"];
            _dataRow["pce_bcode1"] = _prodFindedRow["pce_bcode1"];
            double dblQty = 1.0d;

            // For rows other than the last, the row's own qty is kept as it is. The last row keeps
            // its qty only when it is non-null and nonzero, and otherwise takes the qty of the
            // chosen product row. In the BOM expansion path, that is the make quantity entered
            // earlier.
            if (bAddNewRow)
            {
                dblQty = (double)_dataRow["qty"];
            }
            else
                if (((_dataRow["qty"] != System.DBNull.Value
                    && GMod.ConvertDbToDouble(_dataRow["qty"]) != 0.0d)))
            {
                dblQty = (double)_dataRow["qty"];
            }
            else
            {
                dblQty = System.Convert.ToDouble(_prodFindedRow["qty"]);
            }

            // Both pack sizes are unboxed straight to int, so the chosen row must supply int
            // values in these columns.
            int l_packqty = (int)_prodFindedRow["packqty"];
            int b_packqty = (int)_prodFindedRow["bowlpackqty"];
            double l_dbQty, b_dbQty, e_dbQty;
            // The total quantity and the two pack sizes go to CalculateQtyToBox. Its three outputs
            // are written back as the box, bowl and each quantities, and the total is stored
            // unchanged in qty.
            GMod.CalculateQtyToBox(dblQty, l_packqty, b_packqty, out l_dbQty, out b_dbQty, out e_dbQty);

            _dataRow["qty_box"] = l_dbQty;
            _dataRow["qty_bowl"] = b_dbQty;
            _dataRow["qty_ea"] = e_dbQty;

            _dataRow["qty"] = dblQty;


            // During cell validation the editor is still open, so the name goes into the editor's
            // value. Callers without an open editor pass false, and the name is written into the
            // row directly.
            if (_isActiveEditor)
            {
                dataGrid1.View.ActiveEditor.EditValue = _prodFindedRow["name"];
            }
            else
            {
                _dataRow["pname"] = _prodFindedRow["name"]; 
            }

            _dataRow["packqty"] = _prodFindedRow["packqty"]; 
            _dataRow["bowlpackqty"] = _prodFindedRow["bowlpackqty"];
            
            if (GVar.ConfigDB.AddonLotManage)
            {
                _dataRow["mj_lot_yn"] = _prodFindedRow["mj_lot_yn"];
            }
                                    
            // Called after the product and quantities are set, with the grid row handle converted
            // from the list index and the row's maketype as text.
            GetMakePriceOrdCCode(dataGrid1.GetRowHandleByListIndex(_listindex), _dataRow["maketype"].ToString());

            // 소비기한 사용시처리
            if (GVar.ConfigDB.AddonExpriation)
            {
                _dataRow["expriation_yn"] = _prodFindedRow["expriation_yn"];
                _dataRow["expriation_type"] = _prodFindedRow["expriation_type"];
            }
            
            // Pairs with BeginDataUpdate above, so the grid refreshes once for all the column
            // changes.
            this.dataGrid1.EndDataUpdate();
            return (true);
        }
        #region GetBuyPrice
        /// <summary>
        /// Returns a unit cost for _pcode. It also rebuilds m_bigo with a text breakdown such as "
        /// (4 * 100) + (3 * 120)". It returns 0 when _pcode is not a number or when product_d has
        /// no row for the product and the login office.
        /// </summary>
        public double GetBuyPrice(string _pcode, string _scode_o, DateTime _dealdate, double _qnt = 0, int _nidx = 0)
        {
            double price = 0;
            string QueryScript = string.Empty;
            // m_bigo is cleared on every call, so it describes only the most recent price.
            m_bigo = string.Empty;

            long pcodeValue;
            if (long.TryParse(_pcode, out pcodeValue) == false)
            {
                return price;
            }

            QueryScript = " SELECT buyprice FROM product_d WHERE pcode = " + pcodeValue.ToString() + " AND ocode = " + GVar.LoginUser.OfficeCode.ToString();
            DataRow dr = GVar.Db.GetDataRow(QueryScript);
            if (dr != null)
            {
                /// <comment>원가계산시 매입가적용 체크시 기본처리</comment>
                if (this.chkSetBuyPrice.IsChecked == true)
                {
                    // With the buy-price option checked, the stored buyprice from product_d is
                    // returned and no FIFO lots are read.
                    price = (double)dr[0];
                }
                else
                {
                    DataTable dtChart = null;
                    // The FIFO chart is requested for the day after _dealdate, with _nidx passed
                    // through.
                    dtChart = ModProdCalc.GetProdCalc_FiFo(_dealdate.AddDays(1), GVar.LoginUser.OfficeCode, _pcode, _nidx, false);
                    if (dtChart.Rows.Count > 0)
                    {
                        // Keeps only lots of warehouse _scode_o that still have stock, ordered by
                        // midx and then seq, so the oldest lots come first.
                        DataRow[] dr1 = dtChart.Select(" scode = " + _scode_o + " AND qty > 0 ", " midx, seq ");

                        // When the first lot alone covers the whole quantity, its price is
                        // returned as is, with no averaging. This includes _qnt = 0, the default.
                        if (dr1.Length > 0 && double.Parse(dr1[0]["qty"].ToString()) >= _qnt)
                        {
                            price = double.Parse(dr1[0]["price"].ToString());
                            m_bigo += " (" + _qnt.ToString() + " * " + dr1[0]["price"].ToString() + ")";
                            return price;
                        }

                        double qty = _qnt;
                        List<Double[]> arr = new List<Double[]>();

                        // Each lot in order contributes the smaller of the remaining quantity and
                        // its own quantity at its own price. Once the remaining quantity reaches
                        // 0, later lots add 0 to the total.
                        foreach (DataRow drrr in dr1)
                        {
                            double D_qty = double.Parse(drrr["qty"].ToString());
                            if (qty < D_qty)
                            {
                                if (qty - D_qty >= 0)
                                {
                                    qty -= D_qty;

                                    double[] d = { D_qty, double.Parse(drrr["price"].ToString()) };
                                    arr.Add(d);
                                }
                                else if (qty - D_qty < 0)
                                {
                                    double[] d = { qty, double.Parse(drrr["price"].ToString()) };
                                    arr.Add(d);
                                    qty = 0;
                                }
                            }
                            else if (qty - D_qty >= 0)
                            {
                                qty -= D_qty;

                                double[] d = { D_qty, double.Parse(drrr["price"].ToString()) };
                                arr.Add(d);
                            }
                        }

                        // Quantity the lots could not cover is priced at product_d's buyprice. For
                        // example, with _qnt 10, lots 4@100 and 3@120, and buyprice 150, the parts
                        // are 400 + 360 + 450 = 1210.
                        if (qty > 0)
                        {
                            double[] d = { qty, (double)dr[0] };
                            arr.Add(d);
                        }

                        double total = 0;
                        foreach (double[] dds in arr)
                        {
                            double qqq = double.Parse(dds[0].ToString());
                            double ppp = double.Parse(dds[1].ToString());

                            m_bigo += " (" + qqq.ToString() + " * " + ppp.ToString() + ") + ";
                            total += (qqq * ppp);
                        }

                        if (m_bigo.Length > 0)
                        {
                            // Drops the trailing " + " (3 characters) left by the last append.
                            m_bigo = m_bigo.Substring(0, m_bigo.Length - 3);
                        }

                        if (total > 0)
                        {
                            // Weighted average over the requested quantity, rounded to
                            // OptPriceDecNum decimals. In the example above, 1210 / 10 gives 121.
                            price = Math.Round(total / _qnt, GVar.ConfigDB.OptPriceDecNum);
                        }
                    }

                    // If no lots matched, or the chart was empty, or the total came out as 0, the
                    // method falls back to the stored buyprice.
                    if (price == 0)
                    {
                        price = (double)dr[0];
                    }
                }
            }
            return price;
        }
        #endregion

        /// <summary>
        /// Validates the storehouse cell. It refuses changes on work-order rows the same way as the
        /// product cell, and otherwise searches storehouses limited to the row's ocode.
        /// </summary>
        private void GridColumnSname_Validate(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
        {
            // 작업지시서에 의해 생산된건은 품목 체인지 불가
            if (dataGrid1.GetListIndexByRowHandle(e.RowHandle) != m_dtTableMst.Rows.Count - 1
                && System.Convert.ToInt32(m_dtTableMst.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["makeord_midx"]) != 0)
            {
                System.Windows.MessageBox.Show("작업지시에서 넘어온 자료는 창고를 수정할 수 없습니다.", J3Main.Properties.Resources.Str01055);
                this.dataGrid1.View.HideEditor();
                return;
            }
            StoreHousesFindWindow.Params _params =
                new StoreHousesFindWindow.Params(((e.Value == null) ? string.Empty : e.Value.ToString()));
            _params.Ocode = (int)m_dtTableMst.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["ocode"];

            System.Data.DataRow dr = TableBase.ShowFindWindow(
                                                    new J3Main.DbObject.StoreHousesTable.DataFind(),
                                                    _params, 
                                                    Window.GetWindow(this));
            if (dr != null)
            {
                // The name goes into the open editor, and the code goes into the row's scode cell
                // through the focused row.
                dataGrid1.View.ActiveEditor.EditValue = dr["name"];
                dataGrid1.SetFocusedRowCellValue("scode", dr["code"]);
            }
            else
            {
                this.dataGrid1.View.HideEditor();
                if (dataGrid1.IsEnterKeyPressed == true)
                { dataGrid1.StayCurrentCell(e); }
            }
        }

        /// <summary>
        /// Validates the office cell the same way. The office search has no ocode filter, and the
        /// choice sets comp_name in the editor and the code into ocode.
        /// </summary>
        private void GridColumnOname_Validate(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
        {
            // 작업지시서에 의해 생산된건은 품목 체인지 불가
            if (dataGrid1.GetListIndexByRowHandle(e.RowHandle) != m_dtTableMst.Rows.Count - 1
                && System.Convert.ToInt32(m_dtTableMst.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["makeord_midx"]) != 0)
            {
                System.Windows.MessageBox.Show("작업지시에서 넘어온 자료는 사업장을 수정할 수 없습니다.", J3Main.Properties.Resources.Str01055);
                this.dataGrid1.View.HideEditor();
                return;
            }

            OfficesFindWindow.Params _params =
                new OfficesFindWindow.Params(((e.Value == null) ? string.Empty : e.Value.ToString()));

            System.Data.DataRow dr = TableBase.ShowFindWindow(
                                                    new J3Main.DbObject.OfficesTable.DataFind(),
                                                    _params, Window.GetWindow(this));
            if (dr != null)
            {
                dataGrid1.View.ActiveEditor.EditValue = dr["comp_name"];
                dataGrid1.SetFocusedRowCellValue("ocode", dr["code"]);
            }
            else
            {
                this.dataGrid1.View.HideEditor();
                if (dataGrid1.IsEnterKeyPressed == true)
                { dataGrid1.StayCurrentCell(e); }
            }
        }

        /// <summary>
        /// Keeps the last row of m_dtTableMst out of normal ordering. When either compared row is
        /// that row, the result is fixed with its sign flipped by the sort direction. Any other
        /// pair of rows falls back to the grid's default comparison because Handled is reset to
        /// false.
        /// </summary>
        private void dataGrid1_CustomColumnSort(object sender, DevExpress.Xpf.Grid.CustomColumnSortEventArgs e)
        {
            int newRowIndex = m_dtTableMst.Rows.Count - 1;
            e.Handled = true;
            if (e.ListSourceRowIndex1 == newRowIndex)
            {
                e.Result = e.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending ? 1 : -1;
            }
            else if (e.ListSourceRowIndex2 == newRowIndex)
            {
                e.Result = e.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending ? -1 : 1;
            }
            else
            {
                e.Handled = false;
            }
        }

        /// <summary>
        /// An empty deal date is not rejected. It is replaced with today's date and marked handled
        /// after the message.
        /// </summary>
        private void col_dealdate_Validate(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
        {
            if (e.Value == null || e.Value.ToString() == string.Empty)
            {
                // 잘못된 조회처리 날짜가 입력되었습니다.
                System.Windows.MessageBox.Show(J3Main.Properties.Resources.Str04973, GMod.GetApplicationProductName());
                this.dataGrid1.View.ActiveEditor.EditValue = DateTime.Today;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Drives Enter-key navigation. When the cell focus lands on a column that is not a tab
        /// stop, it either wraps to the next row's product cell or moves on one more cell.
        /// </summary>
        private void dataGrid1_CurrentColumnChanged(object sender, DevExpress.Xpf.Grid.CurrentColumnChangedEventArgs e)
        {
            if (this.IsInitialized == false)
               return;
            
            if (e.NewColumn == null || e.OldColumn == null)
            { return; }

            // Enter Key Down or Enter Key Pressed
            if (Keyboard.IsKeyDown(Key.Return) == false && dataGrid1.IsEnterKeyPressed == false)
            { return; } 

            // When m_gridTabStops is null, every column counts as a tab stop, so this branch is
            // never entered and the last-element read below is not reached.
            if (IsTabStopColumn(e.NewColumn.FieldName) == false)
            {
                // Leaving the last tab stop column wraps to the product name column of the next
                // row.
                if (e.OldColumn.FieldName == m_gridTabStops[m_gridTabStops.Length - 1])                // previous column is last tab stop column
                {
                    dataGrid1.View.FocusedRowHandle++;

                    dataGrid1.CurrentColumn = dataGrid1.Columns["pname"];
                    // Focus goes to fbProduct and then back to the grid view before the editor is
                    // reopened.
                    fbProduct.Focus();
                    dataGrid1.View.Focus();                    
                    
                    /* Pending Dispatch */
                    DispatcherTimer timer = new DispatcherTimer() { Interval = TimeSpan.FromMilliseconds(100) };
                    timer.Start();
                    timer.Tick += (sender2, args) =>
                    {
                        timer.Stop();
                        if (dataview.ActiveEditor == null)
                        {                            
                            dataview.ShowEditor();
                        }
                    };
                }
                else
                {
                    // Moving to the next cell changes the current column again and can raise this
                    // handler again, so columns that are not tab stops are passed over one at a
                    // time.
                    dataview.MoveNextCell();
                    dataview.ShowEditor();
                }
            }
        }

        /// <summary>
        /// Tracks the focused master row in m_dtRowMst and refreshes the detail sheet for it. A
        /// change with no RoutedEvent is ignored, and a non-row item clears m_dtRowMst.
        /// </summary>
        private void dataGrid1_CurrentItemChanged(object sender, DevExpress.Xpf.Grid.CurrentItemChangedEventArgs e)
        {
            if (e.RoutedEvent == null)
            { return; }

            System.Data.DataRowView drv = e.NewItem as System.Data.DataRowView;
            if (drv == null)
            {
                m_dtRowMst = null;
                return;
            }
            m_dtRowMst = drv.Row;
            RefreshSheet_Det(false);
        }

        /// <summary>
        /// Opens the options window modally over this control's Owner, sharing this form's
        /// m_cfgForm.
        /// </summary>
        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            MakeSlipOptionWindow makeslipoptionwindow = new MakeSlipOptionWindow(this.m_cfgForm);
            makeslipoptionwindow.Owner = this.Owner;
            makeslipoptionwindow.ShowDialog();
        }

        #region ButtonEdit_Default_Click Event
        /// <summary>
        /// ButtonEditSettings_DefaultButtonClick:
        /// default 버튼 클릭시 현재 셀의 숫자는 지우고 기본모드로 변경
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonEditSettings_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            // Queued on the dispatcher, so CellButtonClick runs after the current button-click
            // handling has finished.
            this.Dispatcher.BeginInvoke(new Action(CellButtonClick), new object[] { });
        }

        /// <summary>
        /// Clears the active cell: an empty value is first set to 1 and then every value is set to
        /// an empty string. The editor is then closed and reopened.
        /// </summary>
        private void CellButtonClick()
        {
            if (dataGrid1.View.ActiveEditor == null)
            { return; }

            // 현재값이 정수형값일 경우 값이 없으면 null 값 처리시 1로 반환함.
            if (dataGrid1.View.ActiveEditor.EditValue == null || dataGrid1.View.ActiveEditor.EditValue.ToString() == string.Empty)
            {
                dataGrid1.View.ActiveEditor.EditValue = 1;
            }

            dataGrid1.View.ActiveEditor.EditValue = string.Empty;
            dataGrid1.View.CloseEditor();
            dataGrid1.View.ShowEditor();
        }
        #endregion

        /// <summary>
        /// Saves the checkbox state as "True" or "False" text. GetBuyPrice reads the checkbox
        /// itself, not this stored value.
        /// </summary>
        private void chkSetBuyPrice_Click(object sender, RoutedEventArgs e)
        {
            // 매입가적용 체크여부 환경변수에 저장하기
            this.m_cfgForm.SetValue("원가계산시 매입가적용", this.chkSetBuyPrice.IsChecked.ToString());
        }

        /// <summary>
        /// Opens an editor when the grid view gains focus and has rows. m_bShowEditorNo stays true
        /// during ShowEditor, so dataview_ShowingEditor cancels silently without its floating
        /// messages.
        /// </summary>
        private void dataview_GotFocus(object sender, RoutedEventArgs e)
        {
            if (m_dtTableMst == null || m_dtTableMst.Rows.Count < 1)
                return;
            if (dataview.ActiveEditor == null)
            {
                m_bShowEditorNo = true;
                dataview.ShowEditor();
                m_bShowEditorNo = false;
            }
        }

        private void dataview_ShownEditor(object sender, DevExpress.Xpf.Grid.EditorEventArgs e)
        {
            // SelectAll is queued on the dispatcher so it runs after the editor has finished
            // appearing.
            this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    e.Editor.SelectAll();
                }
                ));
        }

        /// <summary>
        /// Cancels editing of cells that do not apply to the row. Box quantity needs a nonzero
        /// packqty, bowl quantity needs a nonzero bowlpackqty, and bomtype and its sequence are
        /// editable only while midx is 0.
        /// </summary>
        private void dataview_ShowingEditor(object sender, DevExpress.Xpf.Grid.ShowingEditorEventArgs e)
        {
            System.Data.DataRowView drv = e.Row as System.Data.DataRowView;   // 수정행
            if (e.Column == this.col_box_qty)
            {
                if (drv["packqty"] == System.DBNull.Value
                    || (int)drv["packqty"] == 0)
                {
                    e.Cancel = true;
                }
            }
            else if (e.Column == this.col_bowl_qty)
            {
                if (drv["bowlpackqty"] == System.DBNull.Value
                    || (int)drv["bowlpackqty"] == 0)
                {
                    e.Cancel = true;
                }
            }
            else if (e.Column == this.col_bomtype)
            {
                if (drv["midx"] == System.DBNull.Value
                    || (int)drv["midx"] != 0)
                {
                    e.Cancel = true;
                    if (m_bShowEditorNo == false)
                    {
                        MjWpfForms.FloatMsg.Show(Properties.Resources.Str08245, false, 1000);
                    }
                }
            }
            else if (e.Column == this.col_bomtype_seq)
            {
                if (drv["midx"] == System.DBNull.Value
                    || (int)drv["midx"] != 0)
                {
                    e.Cancel = true;
                    if (m_bShowEditorNo == false)
                    {
                        MjWpfForms.FloatMsg.Show(Properties.Resources.Str08245, false, 1000);
                    }
                }
            }
            else if(e.Column == this.col_expriation_date)
            {
                // 소비기한 미관리제품은 편집금지
                if (GVar.ConfigDB.AddonExpriation && Convert.ToSByte(drv["expriation_yn"]) == 0)
                {
                    e.Cancel = true;
                    if (m_bShowEditorNo == false)
                    {
                        MjWpfForms.FloatMsg.Show("[소비기한]관리제품만 소비기한 입력가능!", false, 1000);
                    }
                }
            }
            else if (e.Column == this.col_lot_code)
            {
                // 로트번호 미관리제품은 편집금지
                if (GVar.ConfigDB.AddonLotManage && Convert.ToSByte(drv["mj_lot_yn"]) == 0)
                {
                    e.Cancel = true;
                    if (m_bShowEditorNo == false)
                    {
                        MjWpfForms.FloatMsg.Show("[로트번호]관리제품만 로트번호 입력가능!", false, 1000);
                    }
                }
            }
        }
        /// <summary>
        /// Decides whether Enter navigation should stop on a column. A column stops only if it is
        /// listed in m_gridTabStops, and the box and bowl quantity columns are dropped when the
        /// focused row's pack size is null or 0, matching the checks in dataview_ShowingEditor.
        /// </summary>
        private bool IsTabStopColumn(string _fieldName)
        {
            // 사용자가 적용한 타겟필드가 아닌경우 통과
            if (m_gridTabStops == null)
                return true;

            bool bActiveEditor = m_gridTabStops.Contains(_fieldName);
            if (bActiveEditor == true)
            {
                if (_fieldName == "qty_box")
                {
                    System.Data.DataRowView drv = (System.Data.DataRowView)this.dataGrid1.GetFocusedRow();   // 수정행
                    if (drv["packqty"] == System.DBNull.Value
                        || (int)drv["packqty"] == 0)
                    {
                        bActiveEditor = false;
                    }
                }
                else if (_fieldName == "qty_bowl")
                {
                    System.Data.DataRowView drv = (System.Data.DataRowView)this.dataGrid1.GetFocusedRow();   // 수정행
                    if (drv["bowlpackqty"] == System.DBNull.Value
                        || (int)drv["bowlpackqty"] == 0)
                    {
                        bActiveEditor = false;
                    }
                }
            }
            return bActiveEditor;
        }
    }
}
