/*
 * Handles the option controls and grid events of a product in/out (수불) report screen. Check boxes,
 * radio pairs, a combo box and the Enter key each save their choice through m_cfgForm, then reload
 * the grid with RefreshSheet(false) or a simulated click on btnQuery. Double-clicking a row opens
 * a product editor or a slip screen in the main window's MDI area; the clicked column and the
 * "매출전표등록방식" PC setting choose which one. RefreshSheetFromStockDaily lets another screen set the
 * filters. SetLotCode builds one four-part UNION query from the same filter controls and writes
 * lot codes with quantities into a copy of the report table.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

using DevExpress.Data;

using MjLib;
using MjLib.DB;

using MjWpfControls; 
using DevExpress.Xpf.Printing;

using J3Main.Modules;
using J3Main.UserControls;

namespace J3Main
{
    /// <summary>
    /// ProductioReportUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductIOReportUC : MdiChildCommon
    {
        #region 수불현황_입출고사항포함체크박스
        /// <summary>
        /// Shared click handler for three check boxes; the sender's Tag picks the case. The Tag
        /// must be numeric or int.Parse throws, and IsChecked.Value throws if a box is left in the
        /// null third state.
        /// </summary>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            int tag = int.Parse(((CheckBox)sender).Tag.ToString());
            bool isChecked = ((CheckBox)sender).IsChecked.Value;

            // Each case copies the state onto the matching named check box and stores it as "True"
            // or "False" (bool.ToString) under its own config key; tags other than 1 to 3 store
            // nothing.
            switch (tag)
	        {
                case 1:
                    chkNoBuyVat.IsChecked = isChecked;
                    m_cfgForm.SetValue("수불현황_매입단가_부가세제외", isChecked.ToString());
                    break;

                case 2:
                    chkNoSaleVat.IsChecked = isChecked;
                    m_cfgForm.SetValue("수불현황_매출단가_부가세제외", isChecked.ToString());
                    break;

                case 3:
                    chkNoStockView.IsChecked = isChecked;
                    m_cfgForm.SetValue("수불현황_비재고_포함", isChecked.ToString());
                    break;
                                                            
                default:
                    break;
	        }

            // Every click, even one with an unmatched tag, ends with a RefreshSheet(false) call.
            RefreshSheet(false);
          
        }
        #endregion

        #region dataview_RowDoubleClick
        /// <summary>
        /// Row double-click opens a related screen chosen by the current column: name opens the
        /// product editor and dealdate a customer's slip list (both only with the Soltelio add-on),
        /// and cust_remarks opens the single slip.
        /// </summary>
        private void dataview_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
        {

            // Right or middle double-clicks do nothing.
            if (e.ChangedButton != System.Windows.Input.MouseButton.Left)
                return;

            // The row is read from the grid's focused row handle, not from the event arguments.
            DataRowView _row = dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView;

            // Add-on branch: rows whose isSubTotal is anything but "0" (subtotal and total rows)
            // are ignored here, so only detail rows open screens.
            if (GVar.ConfigDB.AddonSoltelio)
            {
                
                if (_row["isSubTotal"].ToString() != "0")
                    return;

                if (dataGrid1.CurrentColumn.FieldName == "name")
                {
                    string pcode = _row.Row["pcode"].ToString();
                    // A row with no product code returns focus to the grid instead of opening an
                    // editor.
                    if (pcode == string.Empty)
                    {
                        dataGrid1.Focus();
                        return;
                    }

                    // The editor opens modally in EDIT mode for the row's product code, owned by
                    // this view's owner; the return after it keeps the cust_remarks branch below
                    // from running.
                    var w = new ProductSaveWindow(SaveMode.EDIT)
                    {
                        Owner = this.Owner,
                        Code = pcode
                    };
                    w.ShowDialog();
                    return;
                }

                if (dataGrid1.CurrentColumn.FieldName == "dealdate")
                {
                    MdiChildCommon _form = null;

                    // Setting "0", or the setting being absent (default "0"), uses SaleManageUC;
                    // any other value uses SaleSaveUC2. Both branches apply the same checks and
                    // lookups.
                    if (GVar.ConfigPC.GetValue("매출전표등록방식", "0") == "0")
                    {
                        var prms = new SaleManageUC.Params();
                        // An empty deal date or a customer code of 0 opens nothing; int.Parse
                        // throws if ccode is empty or not numeric.
                        if (_row["dealdate"].ToString() == string.Empty)
                        {
                            return;
                        }

                        if (int.Parse(_row["ccode"].ToString()) == 0)
                        {
                            return;
                        }

                        prms.DealYearMonth = _row["dealdate"].ToString();
                        prms.CustomerCode = int.Parse(_row["ccode"].ToString());

                        // The user's customer-search config picks which column supplies the
                        // customer name: comp_name when "거래처검색_상호명보기" is true, otherwise
                        // comp_alias, read with GetMaxData filtered by the customer code.
                        if (bool.Parse(GMod.GetUserConfig("CustomersFindWindow", 1).GetValue("거래처검색_상호명보기", false.ToString())))
                        {
                            prms.CustomerName = GVar.Db.GetMaxData("customers", "comp_name", "code = " + prms.CustomerCode.ToString(), false);
                        }
                        else
                        {
                            prms.CustomerName = GVar.Db.GetMaxData("customers", "comp_alias", "code = " + prms.CustomerCode.ToString(), false);
                        }
                        // A positive in_qty opens the screen in BUY mode; zero or negative opens
                        // SALE mode. For example, in_qty "3" gives BUY and "0" gives SALE.
                        if (GMod.ConvertToDouble(_row["in_qty"].ToString()) > 0)
                        {
                            _form = new SaleManageUC(BizMode.BUY, prms);
                        }
                        else
                        {
                            _form = new SaleManageUC(BizMode.SALE, prms);
                        }
                    }
                    else
                    {
                        // Same checks, name lookup and buy/sale choice as above, passed through
                        // SaleSaveUC2.Params.
                        var prms = new SaleSaveUC2.Params();
                        if (_row["dealdate"].ToString() == string.Empty)
                        {
                            return;
                        }

                        if (int.Parse(_row["ccode"].ToString()) == 0)
                        {
                            return;
                        }

                        prms.DealYearMonth = _row["dealdate"].ToString();
                        prms.CustomerCode = int.Parse(_row["ccode"].ToString());

                        if (bool.Parse(GMod.GetUserConfig("CustomersFindWindow", 1).GetValue("거래처검색_상호명보기", false.ToString())))
                        {
                            prms.CustomerName = GVar.Db.GetMaxData("customers", "comp_name", "code = " + prms.CustomerCode.ToString(), false);
                        }
                        else
                        {
                            prms.CustomerName = GVar.Db.GetMaxData("customers", "comp_alias", "code = " + prms.CustomerCode.ToString(), false);
                        }
                        if (GMod.ConvertToDouble(_row["in_qty"].ToString()) > 0)
                        {
                            _form = new SaleSaveUC2(BizMode.BUY, prms);
                        }
                        else
                        {
                            _form = new SaleSaveUC2(BizMode.SALE, prms);
                        }
                    }


                    if (_form != null)
                    {
                        // Application.Current.MainWindow must be a MainWindow or this cast throws;
                        // MdiChildClose is called on the new form before MdiChildShow.
                        var _mainWin = (MainWindow)System.Windows.Application.Current.MainWindow;

                        _mainWin.MdiChildClose(_form);
                        _mainWin.MdiChildShow(_form, false, true);
                    }
                }
            }


            // The remarks column opens the slip whether or not the add-on is enabled, and this
            // path applies no isSubTotal check.
            if (dataGrid1.CurrentColumn.FieldName == "cust_remarks")
            {
                if (_row["cust_remarks"].ToString() == "")
                {
                    return;
                }

                // Rows whose remarks contain "창고이동" or "재고조정" open nothing; any exception while
                // reading is swallowed, and flow continues to open a form.
                try
                {
                    if (_row["cust_remarks"].ToString().Contains("창고이동") ||
                        _row["cust_remarks"].ToString().Contains("재고조정"))
                    {
                        return; 
                    }
                }
                catch (Exception)
                {
                }

                MdiChildCommon _form = null;

                // The same PC setting chooses SaleSaveUC, built from master index and detail seq,
                // or SaleSaveUC2 built from Params.
                if (GVar.ConfigPC.GetValue("매출전표등록방식", "0") == "0")
                {
                    // Both midx and seq must be present, or nothing opens.
                    if (_row["midx"].ToString() == "")
                    {
                        return;
                    }

                    if (_row["seq"].ToString() == "")
                    {
                        return;
                    }

                    // Direct (int) casts unbox the cell values, so the midx and seq columns must
                    // hold Int32 values or an InvalidCastException is thrown.
                    int _midx = (int)_row["midx"];
                    int _seq = (int)_row["seq"];

                    // inoutdiv "0" opens the slip in BUY mode; any other value opens SALE mode.
                    if (_row["inoutdiv"].ToString() == "0")
                    {
                        _form = new SaleSaveUC(BizMode.BUY, _midx, _seq);
                    }
                    else
                    {
                        _form = new SaleSaveUC(BizMode.SALE, _midx, _seq);
                    }
                }
                else
                {
                    var prms = new SaleSaveUC2.Params();

                    if (_row["midx"].ToString() == "")
                    {
                        return;
                    }

                    if (_row["seq"].ToString() == "")
                    {
                        return;
                    }

                    // This path parses midx and seq from their string form instead of unboxing
                    // them.
                    prms.MasterIdx = int.Parse(_row["midx"].ToString());
                    prms.ActiveDetailSeq = int.Parse(_row["seq"].ToString());

                    // Customer name lookup follows the same comp_name / comp_alias rule as the
                    // dealdate branch.
                    if (bool.Parse(GMod.GetUserConfig("CustomersFindWindow", 1).GetValue("거래처검색_상호명보기", false.ToString())))
                    {
                        prms.CustomerName = GVar.Db.GetMaxData("customers", "comp_name", "code = " + prms.CustomerCode.ToString(), false);
                    }
                    else
                    {
                        prms.CustomerName = GVar.Db.GetMaxData("customers", "comp_alias", "code = " + prms.CustomerCode.ToString(), false);
                    }
                    if (_row["inoutdiv"].ToString() == "0")
                    {
                        _form = new SaleSaveUC2(BizMode.BUY, prms);
                    }
                    else
                    {
                        _form = new SaleSaveUC2(BizMode.SALE, prms);
                    }
                }


                // Shown through the main window's MDI area in the same close-then-show order as
                // the dealdate branch.
                if (_form != null)
                {
                    var _mainWin = (MainWindow)System.Windows.Application.Current.MainWindow;

                    _mainWin.MdiChildClose(_form);
                    _mainWin.MdiChildShow(_form, false, true);
                }
            }
        }
        #endregion

        #region 수불현황 이동평균 단가 선택
        /// <summary>
        /// Stores this radio button's state and the opposite value for rdoMoveAvg, keeping the two
        /// keys complementary. A null IsChecked stores "" for rdoFiFo and "True" for rdoMoveAvg.
        /// </summary>
        private void rdoFiFo_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("rdoFiFo", rdoFiFo.IsChecked.ToString());
            if (rdoFiFo.IsChecked == true)
            {
                m_cfgForm.SetValue("rdoMoveAvg", "False");
            }
            else
            {
                m_cfgForm.SetValue("rdoMoveAvg", "True");
            }

            RefreshSheet(false);
        }

        /// <summary>
        /// Mirror of rdoFiFo_Click: rdoMoveAvg gets its own state and rdoFiFo the opposite, then
        /// the sheet reloads.
        /// </summary>
        private void rdoMoveAvg_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("rdoMoveAvg", rdoMoveAvg.IsChecked.ToString());
            if (rdoMoveAvg.IsChecked == true)
            {
                m_cfgForm.SetValue("rdoFiFo", "False");
            }
            else
            {
                m_cfgForm.SetValue("rdoFiFo", "True");
            }

            RefreshSheet(false);
        }
        #endregion

        #region 수불현황 VAT 선택
        /// <summary>
        /// VAT radio pair follows the same pattern: this key gets the button state, rdoAddNoVat the
        /// opposite, then the sheet reloads.
        /// </summary>
        private void rdoAddVat_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("rdoAddVat", rdoAddVat.IsChecked.ToString());
            if (rdoAddVat.IsChecked == true)
            {
                m_cfgForm.SetValue("rdoAddNoVat", "False");
            }
            else
            {
                m_cfgForm.SetValue("rdoAddNoVat", "True");
            }
            RefreshSheet(false);
        }

        /// <summary>
        /// Mirror of rdoAddVat_Click for the other VAT option.
        /// </summary>
        private void rdoAddNoVat_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("rdoAddNoVat", rdoAddNoVat.IsChecked.ToString());
            if (rdoAddNoVat.IsChecked == true)
            {
                m_cfgForm.SetValue("rdoAddVat", "False");
            }
            else
            {
                m_cfgForm.SetValue("rdoAddVat", "True");
            }
            RefreshSheet(false);
        }
        #endregion

        #region 수불현황 재고표시
        /// <summary>
        /// Reloads the sheet, then prunes detail rows from the grid's DataTable. Nothing is pruned
        /// when ItemsSource is not a DataTable.
        /// </summary>
        private void btnCurStock_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet(false);

            //합계, 소계를 제외하고 품목코드(code1) 값이 없는 열을 삭제 한다.
            var table = dataGrid1.ItemsSource as DataTable;
            if (table != null)
            {
                // Walks rows from the top and stops at the first row whose isSubTotal is "2".
                // After each Delete, i is stepped back so the same position is tested again.
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    if (table.Rows[i]["isSubTotal"].ToString() == "2")
                        break;

                    // A detail row (isSubTotal "0") is deleted when its code1 converts to 0.
                    if (table.Rows[i]["isSubTotal"].ToString() == "0" && GMod.ConvertToInt(table.Rows[i]["code1"]) == 0)
                    {
                        table.Rows[i].Delete();
                        i--;
                    }
                    else if (table.Rows[i]["code1"].ToString() == table.Rows[i + 1]["code1"].ToString() && table.Rows[i]["isSubTotal"].ToString() == "0")
                    {
                        // A detail row is also deleted when the next row has the same code1. For
                        // example, with detail rows coded 5, 5, 7, only the first 5 matches,
                        // because only it is followed by an equal code.
                        table.Rows[i].Delete();
                        i--;
                    }
                }
            }
        }

        #endregion

        #region InOutView 입출고 사항 포함 콤보박스
        /// <summary>
        /// InOutView 입출고 사항 포함 콤보박스
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbInOutView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A change that removed no previous item is ignored, so nothing is saved or queried
            // then.
            if (e.RemovedItems.Count == 0) return;
            // The selected index is saved as text, and the query runs through a simulated click on
            // btnQuery.
            m_cfgForm.SetValue("수불현황_입출고보기설정", cmbInOutView.SelectedIndex.ToString());
            ControlsUtil.PerformClick(btnQuery);
        }
        #endregion

        #region txtRemarks_PreviewKeyDown
        private void txtRemarks_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter starts the query; e.Handled is not set, so other keys reach the text box
            // as usual.
            if (e.Key != Key.Return) return;

            ControlsUtil.PerformClick(btnQuery);
        }
        #endregion

        #region 수불현황 창고보기 창 설정 저장
        private void chkShowSname_Click(object sender, RoutedEventArgs e)
        {
            // Saves the storehouse-display option as "True" or "False", then reloads the sheet.
            if (chkShowSname.IsChecked == true)
            {
                m_cfgForm.SetValue("수불현황_창고보기", "True");
            }
            else
            {
                m_cfgForm.SetValue("수불현황_창고보기", "False");
            }
            RefreshSheet(false);
        }

        #endregion

        #region 품목수불대장 - 데일리정산현황 조회 및 화면 갱신

        /// <summary>
        /// 품목수불대장 - 데일리정산현황 조회 및 화면 갱신
        /// </summary>
        /// <param name="_Visible">현재 보여지는 화면인지 여부</param>
        /// <param name="_ocode">사무실코드</param>
        /// <param name="_scode">창고코드</param>
        public void RefreshSheetFromStockDaily(bool _Visible, string _ocode,string _scode, DateTime _dtpDate1, DateTime _dtpDate2, string _pcode = "", string _pname = "")
        {
            // Date range and product are applied in both cases, before the visibility check.
            dtpDate.SelectedDate1 = _dtpDate1;
            dtpDate.SelectedDate2 = _dtpDate2;

            fbProduct.SetTextCode(_pcode, _pname);

            // A visible screen sets the office and storehouse combos and queries at once. A hidden
            // one stores the codes in m_ocode and m_scode and sets m_bRefresh instead of querying.
            if (_Visible)
            {
                cmbOffice.SelectedValue = _ocode;
                cmbStoreHouses.SelectedValue = _scode;

                ControlsUtil.PerformClick(btnQuery);
            }
            else
            {
                m_ocode = _ocode;
                m_scode = _scode;

                m_bRefresh = true;
            }
        }
        #endregion



        #region dataGrid1_CancelShowOnlySubTotalClick

        /// <summary>
        /// Both subtotal flags take the passed value before the reload.
        /// </summary>
        private void dataGrid1_CancelShowOnlySubTotalClick(bool _isCancelShowOnlySubTotal)
        {
            m_bIsSubTotalTextAdd = _isCancelShowOnlySubTotal;
            m_bUseCancelShowOnlySubTotal = _isCancelShowOnlySubTotal;
            RefreshSheet(false);
        }

        #endregion

        #region dataGrid1_ShowOnlySubTotalClick

        /// <summary>
        /// Always clears m_bIsSubTotalTextAdd. Reloads only when show-only-subtotal is switched off
        /// while m_bUseCancelShowOnlySubTotal is set, and clears that flag first. For example,
        /// (false, flag true) reloads, while (true, anything) does not.
        /// </summary>
        private void dataGrid1_ShowOnlySubTotalClick(bool _isShowOnlySubTotal)
        {
            m_bIsSubTotalTextAdd = false;
            if (!_isShowOnlySubTotal &&  m_bUseCancelShowOnlySubTotal)
            {
                m_bUseCancelShowOnlySubTotal = false;
                RefreshSheet(false);    
            }
        }

        #endregion

        #region LOT 코드 매칭하기

        /// <summary>
        /// Doubles single quotes so the text can sit inside a '...' SQL literal; for example,
        /// O'Neil becomes O''Neil. Null is returned as null.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns a copy of the report table with lot_code_bigo filled from the lot data. The copy
        /// is returned without lot text when the query gives null or no rows.
        /// </summary>
        private DataTable SetLotCode(DataTable _dtTable)
        {
            DataTable dtF = null;
            dtF = _dtTable.Copy();

            DataTable dtLot = null;
            string strSql = string.Empty;
            string strVal = string.Empty;
            string strDat = string.Empty;
            int lenI = 0;

            // The outer query wraps four UNION ALL parts, tagged types 1 to 4, in a derived table
            // "a" with common columns.
            strSql = "SELECT";
            strSql += " a.types, a.midx, a.seq, a.pcode,";
            strSql += " a.lot_code, a.lot_code_seq,";
            strSql += " a.qty, a.mj_lot_midx";
            strSql += " FROM";
            strSql += " (";
            strSql += " SELECT";
            // Type 1 holds lot rows attached to sale slip details (sale_d_mj_lot), excluding
            // slip_type 10.
            strSql += " 1 AS types, e.midx, e.seq, e.pcode, e.lot_code, e.lot_code_seq, e.qty, e.mj_lot_midx";
            strSql += " FROM sale_m AS s";
            strSql += " INNER JOIN sale_d AS d ON s.midx = d.midx";
            strSql += " INNER JOIN sale_d_mj_lot AS e on d.midx = e.midx AND d.seq = e.seq";
            strSql += " INNER JOIN product_m AS p ON e.pcode = p.code";
            // Category joins are added under the same conditions as the WHERE clauses that use pc,
            // pc2 and pc3. Each join and its filter must stay paired, or the SQL refers to an
            // unknown alias.
            if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0) 
            { 
                strSql += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
            }
            if (cmbProductGroup1.SelectedIndex > 0)
            {
                strSql += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code)";
            }

            if (cmbProductGroup2.SelectedIndex > 0)
            {
                strSql += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code)";
            }

            // "1 = 1" lets every optional filter below begin with AND.
            strSql += " WHERE 1 = 1 AND d.slip_type <> 10";
            if (chkTerm.IsChecked == true)
            {
                // The date range applies only while chkTerm is checked.
                strSql += string.Format(" AND s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
            }
            // Combo index 0 adds no office or storehouse filter.
            if (cmbOffice.SelectedIndex > 0)
            {
                strSql += " AND s.ocode = " + cmbOffice.SelectedValue.ToString();
            }

            if (cmbStoreHouses.SelectedIndex > 0)
            {
                strSql += " AND d.scode = " + cmbStoreHouses.SelectedValue.ToString();
            }

            // A positive product code filters by code, and int.Parse throws on a non-numeric code.
            // Otherwise the typed name is used as a LIKE pattern with no added wildcards, and with
            // no name a category prefix applies: category "01" matches code2 "0102".
            if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
            {
                strSql += " AND p.code = " + fbProduct.Code;
            }
            else
            {
                if (fbProduct.Text != string.Empty)
                {
                    strSql += " AND p.name LIKE '" + EscapeSqlLiteral(fbProduct.Text) + "'";
                }

                if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
                {
                    strSql += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
                }
            }

            if (cmbProductGroup1.SelectedIndex > 0)
            {
                strSql += " AND pc2.code = " + cmbProductGroup1.SelectedValue?.ToString();
            }

            if (cmbProductGroup2.SelectedIndex > 0)
            {
                strSql += " AND pc3.code = " + cmbProductGroup2.SelectedValue?.ToString();
            }

            // Type 2 holds lot rows of stock moves (stock_move_mj_lot) with seq fixed at 0. Office
            // and storehouse match either the in side or the out side of the move.
            strSql += " UNION all";
            strSql += " SELECT";
            strSql += " 2 AS types, e.midx, 0 AS seq, e.pcode, e.lot_code, e.lot_code_seq, e.qty, e.mj_lot_midx";
            strSql += " FROM stock_move AS s";
            strSql += " INNER JOIN stock_move_mj_lot AS e ON s.nidx = e.midx";
            strSql += " INNER JOIN product_m AS p ON e.pcode = p.code";
            if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
            {
                strSql += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
            }
            if (cmbProductGroup1.SelectedIndex > 0)
            {
                strSql += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code)";
            }

            if (cmbProductGroup2.SelectedIndex > 0)
            {
                strSql += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code)";
            }

            strSql += " WHERE 1 = 1";
            if (chkTerm.IsChecked == true)
            {
                strSql += string.Format(" AND s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
            }
            if (cmbOffice.SelectedIndex > 0)
            {
                strSql += " AND (s.ocode_i = " + cmbOffice.SelectedValue.ToString() + " OR s.ocode_o = " + cmbOffice.SelectedValue.ToString() + ")";
            }

            if (cmbStoreHouses.SelectedIndex > 0)
            {
                strSql += " AND (s.scode_i = " + cmbStoreHouses.SelectedValue.ToString() + " OR s.scode_o = " + cmbStoreHouses.SelectedValue.ToString() + ")";
            }

            if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
            {
                strSql += " AND p.code = " + fbProduct.Code;
            }
            else
            {
                if (fbProduct.Text != string.Empty)
                {
                    strSql += " AND p.name LIKE '" + EscapeSqlLiteral(fbProduct.Text) + "'";
                }

                if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
                {
                    strSql += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
                }
            }

            if (cmbProductGroup1.SelectedIndex > 0)
            {
                strSql += " AND pc2.code = " + cmbProductGroup1.SelectedValue?.ToString();
            }

            if (cmbProductGroup2.SelectedIndex > 0)
            {
                strSql += " AND pc3.code = " + cmbProductGroup2.SelectedValue?.ToString();
            }

            strSql += " UNION ALL";
            strSql += " SELECT";
            // Type 3 holds mj_lot_stock rows linked to a stock move through link_key_mast. It
            // takes f_qty as qty and the stock row's own midx as mj_lot_midx, and its product join
            // uses the move's pcode.
            strSql += " 3 AS types, s.nidx AS midx, 0 AS seq, es.pcode, es.lot_code, 0 AS lot_code_seq, es.f_qty, es.midx AS mj_lot_midx";
            strSql += " FROM stock_move AS s";
            strSql += " INNER JOIN mj_lot_stock AS es ON es.link_key_mast = s.nidx";
            strSql += " INNER JOIN product_m AS p ON s.pcode = p.code";
            if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
            {
                strSql += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
            }
            if (cmbProductGroup1.SelectedIndex > 0)
            {
                strSql += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code)";
            }

            if (cmbProductGroup2.SelectedIndex > 0)
            {
                strSql += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code)";
            }

            strSql += " WHERE 1 = 1";
            if (chkTerm.IsChecked == true)
            {
                strSql += string.Format(" AND s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
            }
            if (cmbOffice.SelectedIndex > 0)
            {
                strSql += " AND (s.ocode_i = " + cmbOffice.SelectedValue.ToString() + " OR s.ocode_o = " + cmbOffice.SelectedValue.ToString() + ")";
            }

            if (cmbStoreHouses.SelectedIndex > 0)
            {
                strSql += " AND (s.scode_i = " + cmbStoreHouses.SelectedValue.ToString() + " OR s.scode_o = " + cmbStoreHouses.SelectedValue.ToString() + ")";
            }

            if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
            {
                strSql += " AND p.code = " + fbProduct.Code;
            }
            else
            {
                if (fbProduct.Text != string.Empty)
                {
                    strSql += " AND p.name LIKE '" + EscapeSqlLiteral(fbProduct.Text) + "'";
                }

                if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
                {
                    strSql += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
                }
            }

            if (cmbProductGroup1.SelectedIndex > 0)
            {
                strSql += " AND pc2.code = " + cmbProductGroup1.SelectedValue?.ToString();
            }

            if (cmbProductGroup2.SelectedIndex > 0)
            {
                strSql += " AND pc3.code = " + cmbProductGroup2.SelectedValue?.ToString();
            }

            strSql += " UNION ALL";
            // Type 4 holds mj_lot_stock rows linked to a sale detail through link_key_mast and
            // link_key_det, only for slip_type 10.
            strSql += " SELECT 4 AS types, d.midx AS midx, d.seq AS seq, es.pcode, es.lot_code, 0 AS lot_code_seq, es.f_qty, es.midx AS mj_lot_midx";
            strSql += " FROM sale_m AS s";
            strSql += " INNER JOIN sale_d AS d ON s.midx = d.midx";
            strSql += " INNER JOIN mj_lot_stock AS es ON es.link_key_mast = d.midx AND es.link_key_det = d.seq";
            strSql += " INNER JOIN product_m AS p ON es.pcode = p.code";
            if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
            {
                strSql += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
            }
            if (cmbProductGroup1.SelectedIndex > 0)
            {
                strSql += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code)";
            }

            if (cmbProductGroup2.SelectedIndex > 0)
            {
                strSql += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code)";
            }

            strSql += " WHERE 1 = 1 AND d.slip_type = 10";
            if (chkTerm.IsChecked == true)
            {
                strSql += string.Format(" AND s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
            }
            if (cmbOffice.SelectedIndex > 0)
            {
                strSql += " AND s.ocode = " + cmbOffice.SelectedValue.ToString();
            }

            if (cmbStoreHouses.SelectedIndex > 0)
            {
                strSql += " AND d.scode = " + cmbStoreHouses.SelectedValue.ToString();
            }

            if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
            {
                strSql += " AND p.code = " + fbProduct.Code;
            }
            else
            {
                if (fbProduct.Text != string.Empty)
                {
                    strSql += " AND p.name LIKE '" + EscapeSqlLiteral(fbProduct.Text) + "'";
                }

                if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
                {
                    strSql += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
                }
            }

            if (cmbProductGroup1.SelectedIndex > 0)
            {
                strSql += " AND pc2.code = " + cmbProductGroup1.SelectedValue?.ToString();
            }

            if (cmbProductGroup2.SelectedIndex > 0)
            {
                strSql += " AND pc3.code = " + cmbProductGroup2.SelectedValue?.ToString();
            }

            strSql += " ) AS a";


            // Sorting groups rows by part, then slip, detail and lot code.
            strSql += " ORDER BY a.types, a.midx, a.seq, a.lot_code";

            dtLot = GVar.Db.GetDataTable(strSql, true, false);

            if (dtLot == null)
            {
                return dtF;
            }
            if (dtLot.Rows.Count == 0)
            {
                return dtF;
            }

            // Report rows map to query parts. Sect "1" with inoutDiv "1" uses type 4 when
            // slip_type is "10" and type 1 otherwise; sect "2" uses type 3 for inoutDiv "0" and
            // type 2 for "1". Other rows are left as they are.
            foreach (DataRow dr in dtF.Rows)
            {
                if (dr["sect"].ToString() == "1")         // 제품 수량
                {
                    if (dr["inoutDiv"].ToString() == "1")                   // 출하
                    {
                        if (dr["slip_type"].ToString() == "10")             // 제조출고
                        {
                            // The filter string is built from the report row's midx, seq and pcode
                            // values.
                            DataRow[] rows = dtLot.Select(" types = 4 AND midx = " + dr["midx"].ToString() + " AND seq = " + dr["seq"].ToString() + " AND pcode = " + dr["pcode"].ToString());
                            if (rows.Length > 0)
                            {
                                strVal = string.Empty;
                                strDat = string.Empty;
                                lenI = 0;
                                for (lenI = 0; lenI < rows.Length; lenI++)
                                {
                                    // Each lot is written as code plus formatted quantity, joined
                                    // by ", ". For example, lots A1 with 1234.5 and B2 with 3 give
                                    // "A1[1,234.5], B2[3]".
                                    strVal = rows[lenI]["lot_code"].ToString() + "[" + string.Format("{0:#,##0.####}", rows[lenI]["qty"]) + "]";
                                    if (strDat == "")
                                    {
                                        strDat = strVal;
                                    }
                                    else
                                    {
                                        strDat = strDat + ", " + strVal;
                                    }
                                }
                                    
                                dr["lot_code_bigo"] = strDat;
                                // AcceptChanges commits the written value, so the row goes back to
                                // Unchanged rather than staying Modified.
                                dr.AcceptChanges();
                            }
                        }
                        else
                        {
                            DataRow[] rows = dtLot.Select(" types = 1 AND midx = " + dr["midx"].ToString() + " AND seq = " + dr["seq"].ToString() + " AND pcode = " + dr["pcode"].ToString());
                            if (rows.Length > 0)
                            {
                                strVal = string.Empty;
                                strDat = string.Empty;
                                lenI = 0;
                                for (lenI = 0; lenI < rows.Length; lenI++)
                                {
                                    // An empty mj_lot_midx (including DBNull) marks the lot "(수동)"
                                    // and any other value marks it "(자동)". For example,
                                    // "L7(자동)[10]".
                                    if (rows[lenI]["mj_lot_midx"].ToString() == "") { strVal = rows[lenI]["lot_code"].ToString() + "(수동)[" + string.Format("{0:#,##0.####}", rows[lenI]["qty"]) + "]"; } else { strVal = rows[lenI]["lot_code"].ToString() + "(자동)[" + string.Format("{0:#,##0.####}", rows[lenI]["qty"]) + "]"; }
                                    if (strDat == "")
                                    {
                                        strDat = strVal;
                                    }
                                    else
                                    {
                                        strDat = strDat + ", " + strVal;
                                    }
                                }

                                dr["lot_code_bigo"] = strDat;
                                dr.AcceptChanges();
                            }
                        }
                    }
                }
                else if (dr["sect"].ToString() == "2")         // 입고 및 출고 수량
                {
                    if (dr["inoutDiv"].ToString() == "0")                   // 입고
                    {
                        // Stock-move parts carry seq 0, so the match is on move index and product
                        // only.
                        DataRow[] rows = dtLot.Select(" types = 3 AND midx = " + dr["midx"].ToString() + " AND seq = 0 AND pcode = " + dr["pcode"].ToString());
                        if (rows.Length > 0)
                        {
                            strVal = string.Empty;
                            strDat = string.Empty;
                            lenI = 0;
                            for (lenI = 0; lenI < rows.Length; lenI++)
                            {
                                strVal = rows[lenI]["lot_code"].ToString() + "[" + string.Format("{0:#,##0.####}", rows[lenI]["qty"]) + "]";
                                if (strDat == "")
                                {
                                    strDat = strVal;
                                }
                                else
                                {
                                    strDat = strDat + ", " + strVal;
                                }
                            }
                                
                            dr["lot_code_bigo"] = strDat;
                            dr.AcceptChanges();
                        }
                    }
                    else if (dr["inoutDiv"].ToString() == "1")              // 출하
                    {
                        // Type 2 entries get the same 수동/자동 marking as type 1.
                        DataRow[] rows = dtLot.Select(" types = 2 AND midx = " + dr["midx"].ToString() + " AND seq = 0 AND pcode = " + dr["pcode"].ToString());
                        if (rows.Length > 0)
                        {
                            strVal = string.Empty;
                            strDat = string.Empty;
                            lenI = 0;
                            for (lenI = 0; lenI < rows.Length; lenI++)
                            {
                                if (rows[lenI]["mj_lot_midx"].ToString() == "") { strVal = rows[lenI]["lot_code"].ToString() + "(수동)[" + string.Format("{0:#,##0.####}", rows[lenI]["qty"]) + "]"; } else { strVal = rows[lenI]["lot_code"].ToString() + "(자동)[" + string.Format("{0:#,##0.####}", rows[lenI]["qty"]) + "]"; }
                                if (strDat == "")
                                {
                                    strDat = strVal;
                                }
                                else
                                {
                                    strDat = strDat + ", " + strVal;
                                }
                            }

                            dr["lot_code_bigo"] = strDat;
                            dr.AcceptChanges();
                        }
                    }
                }
            }

            // Returns the copied table; the table passed in is not changed.
            return dtF;
        }
        #endregion
    }
}
