/*
 * Routes the products picked in a quick product-search window back to the screen that opened it,
 * and builds the rows being sent. SetMove parses the pipe-separated request held in
 * m_helper.CallType and passes the selected rows, or null when closing, to the matching open
 * panel, POS window or callback, then clears the request. SeletedDataImport reads set_yn on a
 * picked row and either copies the row through ImportRow or expands it into its child products
 * through DataSelectSet or DataSelectSet_BoxManage2. All of these append to
 * m_helper.SelectedDataTable, which GetResultTable hands out. The other methods create or edit
 * products, fill computed grid columns, and keep the category filter and column settings in
 * m_cfgForm.
 */
using DevExpress.Xpf.Grid;
using J3Main.BaseClasses;
using J3Main.UserControls;
using J3Main.DbObject;
using MjLib;
using MjWpfControls;
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using J3Main.Properties;

namespace J3Main
{
    public partial class ProductInformalFindWindow_Quick : Window, IFindWindow
    {
        /// <summary>
        /// Reads the request as "kind|returnFlag|code|codeD[|extra]", and it needs at least four
        /// fields or the indexing throws. For example, "1|0|12|A" goes to the sale panel with
        /// iTrCode 12, bIsReturn false and sTrCodeD "A". When bCloseYn is true, every branch except
        /// kind "11" passes null instead of _dtTable, so the receiver gets the codes but no rows.
        /// </summary>
        private void SetMove(DataTable _dtTable = null, bool bCloseYn = false)
        {
            // An empty or null request returns before the clearing at the end, so CallType keeps
            // its value.
            if (m_helper.CallType == "" || m_helper.CallType == null)
                return;
            // The "First" request also returns early and is not cleared.
            if (m_helper.CallType == "First")
                return;

            string[] sArr = m_helper.CallType.Split('|');
            string sCallType = sArr[0];
            int iTrCode = -1;
            string sTrCode = string.Empty;
            string sTrCodeD = string.Empty;
            bool bIsReturn = false;
            // Only the exact text "1" marks a return; any other value leaves bIsReturn false.
            if (sArr[1] == "1")
                bIsReturn = true;
            // Kind "7" keeps the code as text for the POS window. Every other kind parses it with
            // int.Parse, which throws on non-numeric text.
            if (sCallType == "7")
                sTrCode = sArr[2];
            else
                iTrCode = int.Parse(sArr[2]);
            sTrCodeD = sArr[3];

            // Both add-ons read the same fifth field. If both are on, sDoorsaleEndprod and
            // sAllalorGubun hold the same value, and each defaults to "0" when the field is
            // missing.
            string sDoorsaleEndprod = "0";
            if (GVar.ConfigDB.AddonBelnenor && sArr.Length > 4)
                sDoorsaleEndprod = sArr[4];

            string sAllalorGubun = "0";
            if (GVar.ConfigDB.AddonAllalor && sArr.Length > 4)
                sAllalorGubun = sArr[4];

            // Targets are found by tag name among the main window's panels. If no panel matches,
            // nothing is sent, but the request is still cleared.
            MainWindow mainWindow = (MainWindow)Application.Current.MainWindow;
            MdiChildCommon tempWindow = null;
            switch (sCallType)
            {
                case "1":       //판매
                    {
                        tempWindow = mainWindow.GetPanelByTagName("SaleSaveUC_SALE", true);
                        if (tempWindow != null)
                        {
                            if (!bCloseYn)
                                ((SaleSaveUC)tempWindow).ReturnProdDataTable(_dtTable, iTrCode, bIsReturn, sTrCodeD);
                            else
                                ((SaleSaveUC)tempWindow).ReturnProdDataTable(null, iTrCode, bIsReturn, sTrCodeD);
                        }
                    }
                    break;
                case "2":       //매입
                    {
                        tempWindow = mainWindow.GetPanelByTagName("SaleSaveUC_BUY", true);
                        if (tempWindow != null)
                        {
                            if (!bCloseYn)
                                ((SaleSaveUC)tempWindow).ReturnProdDataTable(_dtTable, iTrCode, bIsReturn, sTrCodeD);
                            else
                                ((SaleSaveUC)tempWindow).ReturnProdDataTable(null, iTrCode, bIsReturn, sTrCodeD);
                        }
                    }
                    break;
                case "3":       //주문판매
                    {
                        // The door panel is used only when the add-on is on and the fifth field is
                        // "1". Any other non-"0" value picks the frame panel, and "0" or a
                        // disabled add-on falls back to the standard order-sale panel.
                        if (GVar.ConfigDB.AddonBelnenor && sDoorsaleEndprod != "0")
                        {
                            if (sDoorsaleEndprod == "1")
                            {
                                tempWindow = mainWindow.GetPanelByTagName("SaleOrderSaveUC_SALE_Door", true);
                                if (tempWindow != null)
                                {
                                    if (!bCloseYn)
                                        ((SaleOrderSaveUC)tempWindow).ReturnProdDataTable(_dtTable, iTrCode, bIsReturn, sTrCodeD);
                                    else
                                        ((SaleOrderSaveUC)tempWindow).ReturnProdDataTable(null, iTrCode, bIsReturn, sTrCodeD);
                                }
                            }
                            else
                            {
                                tempWindow = mainWindow.GetPanelByTagName("SaleOrderSaveUC_SALE_Frame", true);
                                if (tempWindow != null)
                                {
                                    if (!bCloseYn)
                                        ((SaleOrderSaveUC)tempWindow).ReturnProdDataTable(_dtTable, iTrCode, bIsReturn, sTrCodeD);
                                    else
                                        ((SaleOrderSaveUC)tempWindow).ReturnProdDataTable(null, iTrCode, bIsReturn, sTrCodeD);
                                }
                            }
                        }
                        else
                        {
                            tempWindow = mainWindow.GetPanelByTagName("SaleOrderSaveUC_SALE", true);
                            if (tempWindow != null)
                            {
                                if (!bCloseYn)
                                    ((SaleOrderSaveUC)tempWindow).ReturnProdDataTable(_dtTable, iTrCode, bIsReturn, sTrCodeD);
                                else
                                    ((SaleOrderSaveUC)tempWindow).ReturnProdDataTable(null, iTrCode, bIsReturn, sTrCodeD);
                            }
                        }
                    }
                    break;
                case "4":       //주문매입
                    {
                        // With the add-on on, a fifth field of "0" goes to the standard order-buy
                        // panel and any other value goes to the foreign panel. With the add-on
                        // off, the standard panel is always used.
                        if (GVar.ConfigDB.AddonAllalor)
                        {
                            if (sAllalorGubun == "0")
                            {
                                tempWindow = mainWindow.GetPanelByTagName("SaleOrderSaveUC_BUY", true);
                                if (tempWindow != null)
                                {
                                    if (!bCloseYn)
                                        ((SaleOrderSaveUC)tempWindow).ReturnProdDataTable(_dtTable, iTrCode, bIsReturn, sTrCodeD);
                                    else
                                        ((SaleOrderSaveUC)tempWindow).ReturnProdDataTable(null, iTrCode, bIsReturn, sTrCodeD);
                                }
                            }
                            else
                            {
                                tempWindow = mainWindow.GetPanelByTagName("SaleOrderSaveUC_BUY_Foreign", true);
                                if (tempWindow != null)
                                {
                                    if (!bCloseYn)
                                        ((SaleOrderSaveUC)tempWindow).ReturnProdDataTable(_dtTable, iTrCode, bIsReturn, sTrCodeD);
                                    else
                                        ((SaleOrderSaveUC)tempWindow).ReturnProdDataTable(null, iTrCode, bIsReturn, sTrCodeD);
                                }
                            }
                        }
                        else
                        {
                            tempWindow = mainWindow.GetPanelByTagName("SaleOrderSaveUC_BUY", true);
                            if (tempWindow != null)
                            {
                                if (!bCloseYn)
                                    ((SaleOrderSaveUC)tempWindow).ReturnProdDataTable(_dtTable, iTrCode, bIsReturn, sTrCodeD);
                                else
                                    ((SaleOrderSaveUC)tempWindow).ReturnProdDataTable(null, iTrCode, bIsReturn, sTrCodeD);
                            }
                        }
                    }
                    break;
                case "5":       //재고이동 (추가금 관리)
                    {
                        tempWindow = mainWindow.GetPanelByTagName("StockMoveManageUC_", true);
                        if (tempWindow != null)
                        {
                            if (!bCloseYn)
                                ((StockMoveManageUC)tempWindow).ReturnProdDataTable(_dtTable, iTrCode, bIsReturn, sTrCodeD);
                            else
                                ((StockMoveManageUC)tempWindow).ReturnProdDataTable(null, iTrCode, bIsReturn, sTrCodeD);
                        }
                        break;
                    }
                case "6":       //견적판매
                    {
                        tempWindow = mainWindow.GetPanelByTagName("EstimateSaveUC_", true);
                        if (tempWindow != null)
                        {
                            if (!bCloseYn)
                                ((EstimateSaveUC)tempWindow).ReturnProdDataTable(_dtTable, iTrCode, bIsReturn, sTrCodeD);
                            else
                                ((EstimateSaveUC)tempWindow).ReturnProdDataTable(null, iTrCode, bIsReturn, sTrCodeD);
                        }
                        break;
                    }
                case "7":       //소매
                    {
                        // The POS target is found by scanning all application windows for an exact
                        // PosWindow type. Only the first match receives the rows, because of the
                        // break.
                        foreach (Window win in Application.Current.Windows)
                        {
                            if (win.GetType() == typeof(PosWindow))
                            {
                                if (!bCloseYn)
                                    ((PosWindow)win).ReturnProdDataTable(_dtTable, sTrCode, sTrCodeD);                //POS상품
                                else
                                    ((PosWindow)win).ReturnProdDataTable(null, sTrCode, sTrCodeD);                    //POS상품
                                break;
                            }
                        }
                    }
                    break;
                case "8":       //기타매출
                    {
                        tempWindow = mainWindow.GetPanelByTagName("SaleSaveUC2_SALE", true);
                        if (tempWindow != null)
                        {
                            if (!bCloseYn)
                                ((SaleSaveUC2)tempWindow).ReturnProdDataTable(_dtTable, iTrCode, bIsReturn, sTrCodeD);
                            else
                                ((SaleSaveUC2)tempWindow).ReturnProdDataTable(null, iTrCode, bIsReturn, sTrCodeD);
                        }
                    }
                    break;
                case "9":       //기타매입
                    {
                        tempWindow = mainWindow.GetPanelByTagName("SaleSaveUC2_BUY", true);
                        if (tempWindow != null)
                        {
                            if (!bCloseYn)
                                ((SaleSaveUC2)tempWindow).ReturnProdDataTable(_dtTable, iTrCode, bIsReturn, sTrCodeD);
                            else
                                ((SaleSaveUC2)tempWindow).ReturnProdDataTable(null, iTrCode, bIsReturn, sTrCodeD);
                        }
                    }
                    break;
                case "10":       //검수
                    {
                        // These two database users always go to the standard inspection panel,
                        // even when the Lanvotec add-on is on. Otherwise nothing is sent unless
                        // that add-on is enabled.
                        if (GVar.Db.DbUser.Equals("demo_user1") || GVar.Db.DbUser.Equals("demo_user2"))
                        {
                            tempWindow = mainWindow.GetPanelByTagName("SaleInspectionManageUC_", true);
                            if (tempWindow != null)
                            {
                                if (!bCloseYn)
                                    ((SaleInspectionManageUC)tempWindow).ReturnProdDataTable(_dtTable, sTrCodeD);
                                else
                                    ((SaleInspectionManageUC)tempWindow).ReturnProdDataTable(null, sTrCodeD);
                            }
                        }
                        else if (GVar.ConfigDB.AddonGoldentr == true)
                        {
                            // Both inspection targets receive only sTrCodeD; the numeric code and
                            // the return flag are not passed.
                            tempWindow = mainWindow.GetPanelByTagName("GoldenInspectionManageUC_", true);
                            if (tempWindow != null)
                            {
                                if (!bCloseYn)
                                    ((GoldenInspectionManageUC)tempWindow).ReturnProdDataTable(_dtTable, sTrCodeD);
                                else
                                    ((GoldenInspectionManageUC)tempWindow).ReturnProdDataTable(null, sTrCodeD);
                            }
                        }
                    }
                    break;
                case "11":       //처분요청
                    {
                        if (GVar.ConfigDB.AddonMarsaYn)
                        {
                            // This kind looks up no panel and calls the caller's OnResult callback
                            // with code 0 and no return flag. It passes _dtTable even when
                            // bCloseYn is true, and does nothing when the add-on is off.
                            m_parms.OnResult?.Invoke(_dtTable, 0, false, sTrCodeD);
                        }
                    }
                    break;
            }
            // Both request values are cleared, so a later SetMove call stops at the first check
            // and does not send the rows again.
            m_helper.CallType = string.Empty;
            m_parms.sCallType = string.Empty;
        }

        /// <summary>
        /// Expands a box product into its child products, using the product_set links for the
        /// chosen office. Each child's qty is the box quantity times the link's child_qty; for
        /// example, a box quantity of 3 and child_qty 4 give 12. Returns false, adding nothing,
        /// when the box has no children in this office.
        /// </summary>
        private bool DataSelectSet_BoxManage2(string _sCode, double _dqty)
        {
            string sQuery = ModProdFindInformal_Quick.GetSqlSelect(m_parms, m_iOcode, false);
            sQuery += "  INNER JOIN product_set as s ON (s.child_pcode = a.code )";
            // The code is added to the SQL without quotes, so it has to be numeric text.
            sQuery += " WHERE s.parent_pcode = " + _sCode;

            // The office filter uses the caller's Ocode when it is positive and the logged-in
            // user's office otherwise. DataSelectSet and DataSelectEmpty use the same rule.
            if (m_parms.Ocode > 0)
                sQuery += " AND b.ocode = " + m_parms.Ocode.ToString();
            else
                sQuery += " AND b.ocode = " + GVar.LoginUser.OfficeCode.ToString();

            DataTable dtTable = GVar.Db.GetDataTable(sQuery, true); //상품마스터 읽기
            if (dtTable.Rows.Count == 0) return false;

            string sProdSetYn;
            if (dtTable != null)
            {
                // The master query has no qty column, so one is added with default 0 to hold each
                // child's computed quantity.
                DataColumn dc = new DataColumn("qty", typeof(double));
                dc.DefaultValue = 0;
                dtTable.Columns.Add(dc);
            }

            for (int i = 0; i < dtTable.Rows.Count; i++)
            {
                sProdSetYn = string.Empty;

                var rowd = dtTable.Rows[i];
                // One scalar query per child fetches its child_qty for this parent.
                sQuery = "select ps.child_qty "
                    + " from product_set as ps "
                    + " where ps.parent_pcode = " + _sCode + " and child_pcode = " + int.Parse(rowd["code"].ToString());
                sProdSetYn = GVar.Db.ExecuteScalar(sQuery);
                // An empty result counts as a factor of 1, so the child gets the box quantity
                // unchanged.
                if (sProdSetYn == "")
                    sProdSetYn = "1";

                rowd["qty"] = _dqty * double.Parse(sProdSetYn);
                m_helper.SelectedDataTable.ImportRow(rowd);
            }
            return true;
        }

        /// <summary>
        /// 선택된 행자료 가져오기
        /// </summary>
        /// <param name="rowv"></param>
        /// <param name="iType"></param>
        /// <returns></returns>
        private bool SeletedDataImport(DataRowView rowv, int iType)
        {
            if (rowv == null) return false;

            double dqty;
            string sCode;
            int iSetChk = 0;
            DataTable dt;

            if (iType == 1)
                dt = m_helper.m_dtTable;
            else
                dt = m_AllDataTable;

            sCode = rowv.Row[m_dbObject.KeyField].ToString();
            // set_yn "0" is a plain product and "1" is a set; any other value is treated as a box.
            // With mIsStockMoveBox set, a box is handled like a set.
            if (rowv.Row["set_yn"].ToString() == "0")       //일반제품
                iSetChk = 0;
            else if (rowv.Row["set_yn"].ToString() == "1")  //세트상품
                iSetChk = 1;
            else
            {
                iSetChk = 2;                                //박스상품
                if (mIsStockMoveBox)
                    iSetChk = 1;                            //박스 > 세트선택으로 변경되었다. 일단 스톡무브만 적용
            }

#pragma warning disable IDE0059 // 사용되지 않는 값의 할당
            // This parse throws if the qty cell is empty or not numeric. The value is used only
            // when quantities are shown for multi-select, or when a set or box is expanded.
            dqty = double.Parse(rowv.Row["qty"].ToString());
#pragma warning restore IDE0059 // 사용되지 않는 값의 할당

            if (sCode == null)
            {
                MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                return false;
            }

            // The row's qty is passed on only when both IsAllowMultiSelect and IsMultiQtyView are
            // set. Otherwise the -1 sentinel makes ImportRow keep the row's own qty.
            if (iSetChk == 0)
            {
                if (m_parms.IsAllowMultiSelect && m_parms.IsMultiQtyView)
                    ImportRow(dt, sCode, dqty);
                else
                    ImportRow(dt, sCode, _qty: -1);
            }
            else if (iSetChk == 1)
            {
                // A set is expanded into its children only when IsProdSetMulti is on. If
                // IsProdSetNoSelect is also on, selecting a set is refused with a message.
                if (m_parms.IsProdSetMulti)
                {
                    if (m_parms.IsProdSetNoSelect)
                    {
                        MessageBox.Show(Properties.Resources.Str03669 + "\n\n" + Properties.Resources.Str03708, Properties.Resources.Str01055);
                        return false;
                    }

                    if (!DataSelectSet(sCode, dqty))
                        return false;
                }
                else
                {
                    if (m_parms.IsAllowMultiSelect && m_parms.IsMultiQtyView)
                        ImportRow(dt, sCode, dqty);
                    else
                        ImportRow(dt, sCode, _qty: -1);
                }
            }
            else
            {
                // A box is expanded only when both the parameter flag and the config add-on are
                // on. Otherwise it is copied as a single row, like a plain product.
                if (m_parms.IsProdSetMulti_BoxManage2 && GVar.ConfigDB.AddonIsProdSetMulti_BoxManage2)
                {
                    if (!DataSelectSet_BoxManage2(sCode, dqty))
                        return false;
                }
                else
                {
                    if (m_parms.IsAllowMultiSelect && m_parms.IsMultiQtyView)
                        ImportRow(dt, sCode, dqty);
                    else
                        ImportRow(dt, sCode, _qty: -1);
                }
            }

            return true;
        }

        /// <summary>
        /// 테이블의 특정 코드의 행을 선택될 결과테이블로 복사
        /// </summary>
        /// <param name="findDatable"></param>
        /// <param name="code"></param>
        /// <param name="_qty"></param>
        private void ImportRow(DataTable findDatable, string code, double _qty = -1)
        {
            // Rows.Find needs a primary key on findDatable; code is matched against that key.
            DataRow newDtRow = findDatable.Rows.Find(code);
            // A real quantity is written into the source row itself, so findDatable keeps the new
            // qty after the copy.
            if (_qty != -1 && newDtRow != null)
            {
                newDtRow["qty"] = _qty;
            }
            if (newDtRow != null && newDtRow.Table.Rows.Count > 0)
            {
                // ItemArray copies values by position, so SelectedDataTable's columns must be in
                // the same order as the source table's.
                m_helper.SelectedDataTable.Rows.Add(newDtRow.ItemArray);
            }
            else
            {
                //AllDataTable에도 없으면 서버에서 읽자
                string sQuery = ModProdFindInformal_Quick.GetSqlSelect(m_parms, m_iOcode, false);
                // The code is again added without quotes. If the query returns no row, the next
                // line cannot get a table from it.
                sQuery += " WHERE a.code = " + code;

                newDtRow = GVar.Db.GetDataRow(sQuery);
                // A row read from the server has no qty column, so one is added here. With the -1
                // sentinel, the qty is 0, the grid's default.
                newDtRow.Table.Columns.Add("qty", typeof(double));
                newDtRow["qty"] = _qty == -1 ? 0 : _qty;

                m_helper.SelectedDataTable.Rows.Add(newDtRow.ItemArray);
            }
        }
        /// <summary>
        /// Used when no product matches. It loads the product with code 1 for the office, renames
        /// it to the typed search text, and returns it as the only selected row with DialogResult
        /// true. If that product is missing, it shows a message and closes without setting
        /// DialogResult; it returns true in both cases.
        /// </summary>
        private bool DataSelectEmpty()
        {
            //조회
            string sQuery = string.Empty;

            //제품마스터 조회
            sQuery = "SELECT "
                + " a.*, b.*, c.* "
                + " , d.comp_name as cust_buy_name "
                + " , 0 as qty, 0 as jqty "
                + " , h.name as tax_name "
                + " , '' as maker_code_name "
                + " , '0' as lastyn "
                + " FROM product_m as a ";
            sQuery += " INNER JOIN product_d as b ON a.code = b.pcode ";
            sQuery += " INNER JOIN product_category as c on a.prod_cate_code = c.code ";
            sQuery += " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " as h "
                + " on a.tax_yn = h.code and h.cate_code = 4" + GMod.GetTransWhr("h");

            sQuery += " LEFT JOIN customers as d on b.cust_buy_code_d = d.code ";

            string sWhere = string.Empty;
            sWhere += " AND a.code = 1";

            // The office filter follows the same Ocode-or-login-office rule as the other queries.
            if (m_parms.Ocode > 0)
                sWhere += " AND b.ocode = " + m_parms.Ocode.ToString();
            else
                sWhere += " AND b.ocode = " + GVar.LoginUser.OfficeCode.ToString();

            m_helper.RefreshSheetCommon(sQuery, sWhere, txtFind.Text, searchLimitBox, false, "", m_parms.IsAllowProdAddNew, "", "", null, false, false, false, false, true);

            if (m_helper.m_dtTable.Rows.Count == 0)
            {
                MessageBox.Show(Properties.Resources.Str03671, Properties.Resources.Str01055);
                Close();
            }
            else
            {
                var row = m_helper.m_dtTable.Rows[0];
                // The quantity stays 0 from the query when IsQtyDefaultZero is set; otherwise it
                // starts at 1.
                if (!m_parms.IsQtyDefaultZero)
                    row["qty"] = 1;
                row["name"] = txtFind.Text.ToString();
                // AcceptChanges marks the edited row Unchanged. ImportRow keeps row state, so the
                // returned row does not show as modified.
                m_helper.m_dtTable.AcceptChanges();

                // Clone copies the schema, including the primary key. Clearing the key lets
                // SelectedDataTable hold more than one row with the same product code.
                m_helper.SelectedDataTable = m_helper.m_dtTable.Clone();
                m_helper.SelectedDataTable.PrimaryKey = null;

                string sKey = m_helper.GetRowKey(0);
                m_helper.SelectedDataTable.ImportRow(m_helper.m_dtTable.Rows.Find(sKey));
                DialogResult = true;

                Close();
            }

            return true;
        }

        /// <summary>
        /// Returns true when the customer has at least one product mapping for the current business
        /// mode.
        /// </summary>
        private bool IsCustProdYN(int _Ccode)
        {
            string sQuery = "select ccode from customer_x_product where ccode = " + _Ccode.ToString() + " AND biztype = " + ((int)m_parms.BizMode).ToString();
            if (GVar.Db.GetDataTable(sQuery, true).Rows.Count == 0)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Returns true when the customer has any product-category mapping. Unlike IsCustProdYN,
        /// business mode is not checked.
        /// </summary>
        private bool IsCustProdCateYN(int _Ccode)
        {
            string sQuery = "select nidx from customer_x_product_category where ccode = " + _Ccode.ToString();
            if (GVar.Db.GetDataTable(sQuery, true).Rows.Count == 0)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Expands a set into its child products. Each child's qty is the set quantity times
        /// child_qty, child_seq comes from the link, and set_cnt is a running counter, so children
        /// of the same pick stay together. Afterwards SelectedDataTable is re-sorted and replaced
        /// with a new table. Returns false when the set has no children in this office.
        /// </summary>
        private bool DataSelectSet(string _sCode, double _dqty)
        {
            string sQuery = ModProdFindInformal_Quick.GetSqlSelect(m_parms, m_iOcode, false);
            sQuery += " where a.code in (select ps.child_pcode from product_set as ps where ps.parent_pcode = " + _sCode + ")";

            if (m_parms.Ocode > 0)
                sQuery += " AND b.ocode = " + m_parms.Ocode.ToString();
            else
                sQuery += " AND b.ocode = " + GVar.LoginUser.OfficeCode.ToString();

            DataTable dtTable = GVar.Db.GetDataTable(sQuery, true); //상품마스터 읽기
            if (dtTable.Rows.Count == 0) return false;

            string sProdSetYn;
            if (dtTable != null)
            {
                //이 부분은 전체 합계 구하기 위해서 추가해줌
                DataColumn dc = new DataColumn("qty", typeof(double));
                dc.DefaultValue = 0;
                dtTable.Columns.Add(dc);

                // child_seq and set_cnt are added to both the query result and SelectedDataTable,
                // and only if they are missing. This keeps repeated picks from adding the same
                // column twice and lets imported rows keep these values.
                dc = new DataColumn("child_seq", typeof(int));
                dc.DefaultValue = 0;
                if (!dtTable.Columns.Contains(dc.ColumnName))
                    dtTable.Columns.Add(dc);
                DataColumn dcn = new DataColumn("child_seq", typeof(int));
                dcn.DefaultValue = 0;
                if (!m_helper.SelectedDataTable.Columns.Contains(dcn.ColumnName))
                    m_helper.SelectedDataTable.Columns.Add(dcn);

                dc = new DataColumn("set_cnt", typeof(int));
                dc.DefaultValue = 0;
                if (!dtTable.Columns.Contains(dc.ColumnName))
                    dtTable.Columns.Add(dc);
                dcn = new DataColumn("set_cnt", typeof(int));
                dcn.DefaultValue = 0;
                if (!m_helper.SelectedDataTable.Columns.Contains(dcn.ColumnName))
                    m_helper.SelectedDataTable.Columns.Add(dcn);
            }
            // The counter goes up once per set picked, before its children are added. If one set
            // gets value n, the next set picked gets n+1.
            m_iSet_Cnt++;
            for (int i = 0; i < dtTable.Rows.Count; i++)
            {
                sProdSetYn = string.Empty;

                var rowd = dtTable.Rows[i];
                sQuery = "select ps.child_qty, ps.child_seq, 0 AS set_cnt "
                    + " from product_set as ps "
                    + " where ps.parent_pcode = " + _sCode + " and child_pcode = " + int.Parse(rowd["code"].ToString());
                DataRow drow = GVar.Db.GetDataRow(sQuery);
                if (drow != null)
                {
                    sProdSetYn = drow["child_qty"].ToString();
                    // Example: a set quantity of 2 and child_qty 3 give a child qty of 6.
                    rowd["qty"] = _dqty * GMod.ConvertToDouble(sProdSetYn);
                    rowd["child_seq"] = drow["child_seq"].ToString();
                    rowd["set_cnt"] = m_iSet_Cnt;
                }
                drow.Table.Dispose();
                m_helper.SelectedDataTable.ImportRow(rowd);
            }

            //판매와 같이 구성하자
            if (m_helper.SelectedDataTable.Rows.Count > 0)
            {
                // Sorting by set_cnt then child_seq lists children in pick order and set order.
                // ToTable(true) keeps distinct rows only, so children identical in every column
                // collapse to one, and callers holding the old table do not see the new one.
                m_helper.SelectedDataTable.DefaultView.Sort = "set_cnt, child_seq";
                m_helper.SelectedDataTable = m_helper.SelectedDataTable.DefaultView.ToTable(true);
            }

            return true;
        }

        /// <summary>
        /// 추가
        /// </summary>
        private bool DataAdd()
        {
            string sQuery = string.Empty;
            string sGubunCode = string.Empty;
            ProductSaveWindow Dform = new ProductSaveWindow(SaveMode.ADDNEW);
            Dform.Owner = this;

            Dform.txtName.Text = m_parms.FindText;

            //검색조건에서 선택하고 추가한경우에는 무조건 해당 카테고리가 선택되게 하자
            if (cmbProduct.SelectedIndex > 0)
            {
                sQuery = "SELECT a.code FROM product_category AS a";
                // Single quotes are doubled so the category value stays inside the SQL literal.
                sQuery += " WHERE a.code2 = '" + cmbProduct.SelectedValue?.ToString().Replace("'", "''") + "'";
                sQuery += " AND a.lv = 2";
                sGubunCode = GVar.Db.ExecuteScalar(sQuery);
                // An empty result leaves the dialog's category unset.
                if (sGubunCode != "")
                    Dform.Cate_code = int.Parse(sGubunCode);
            }

            bool? dlg = Dform.ShowDialog();
            if (dlg == null || dlg == false)
                return false;

            string sKey = Dform.Code;
            RefreshSheetRow(sKey, SaveMode.ADDNEW);

            return true;
        }

        /// <summary>
        /// 수정
        /// </summary>
        private bool DataEdit(int _rowHandle)
        {
            string sKey = m_helper.GetRowKey(_rowHandle);
            if (sKey == null)
            {
                MessageBox.Show(Properties.Resources.MSG_EDIT_SELECT);
                return false;
            }

            // With the Brameza add-on, sets and boxes open the set editor in edit mode. Without
            // it, sets open view-only and boxes cannot be edited here.
            if (GVar.ConfigDB.AddonMarsaYn == true)
            {
                if (dataGrid1.GetCellValue(_rowHandle, "set_yn").ToString() == "1")     //세트상품
                {
                    if (GVar.ConfigDB.AddonProductSet == true)
                    {
                        var dlg = new ProductSetSaveWindow(SaveMode.EDIT, 1)
                        {
                            Owner = this,
                            Code = sKey,
                            FirstFocusFieldName = dataGrid1.CurrentColumn.FieldName,
                        }.ShowDialog();
                        if (dlg == null || dlg == false) return false;
                        RefreshSheetRow(sKey, SaveMode.EDIT);
                    }
                    else
                    {
                        MessageBox.Show(Properties.Resources.Str05874, Properties.Resources.Str01055);
                        return false;
                    }
                }
                else if (dataGrid1.GetCellValue(_rowHandle, "set_yn").ToString() == "2")    //박스상품
                {
                    if (GVar.ConfigDB.AddonBoxManage2 == true)
                    {
                        // This box editor is owned by this window's own Owner, not by this window.
                        var dlg = new ProductSetSaveWindow(SaveMode.EDIT, 2)
                        {
                            Owner = Owner,
                            Code = sKey
                        }.ShowDialog();
                        if (dlg == null || dlg == false) return false;
                        RefreshSheetRow(sKey, SaveMode.EDIT);
                    }
                    else
                    {
                        MessageBox.Show(Properties.Resources.Str05923, Properties.Resources.Str01055);
                        return false;
                    }
                }
                else
                {
                    var dlg = new ProductSaveWindow(SaveMode.EDIT)
                    {
                        Owner = this,
                        Code = sKey,
                    }.ShowDialog();
                    if (dlg == null || dlg == false) return false;
                    RefreshSheetRow(sKey, SaveMode.EDIT);
                }
            }
            else
            {
                if (dataGrid1.GetCellValue(_rowHandle, "set_yn").ToString() == "1")     //세트상품
                {
                    if (GVar.ConfigDB.AddonProductSet == true)
                    {
                        var dlg = new ProductSetSaveWindow(SaveMode.VIEW, 1)
                        {
                            Owner = this,
                            Code = sKey,
                            FirstFocusFieldName = dataGrid1.CurrentColumn.FieldName,
                        }.ShowDialog();
                        // The set opens read-only here, so no row refresh follows.
                        if (dlg == null || dlg == false) return false;
                    }
                    else
                    {
                        MessageBox.Show(Properties.Resources.Str05874, Properties.Resources.Str01055);
                        return false;
                    }
                }
                else
                {
                    // Without the add-on, box rows are refused with a message before the plain
                    // product editor can open.
                    if (dataGrid1.GetCellValue(_rowHandle, "set_yn").ToString() == "2")
                    {
                        MessageBox.Show(Properties.Resources.Str05866 + "\n\n" + Properties.Resources.Str05867, Properties.Resources.Str01055);
                        return false;
                    }

                    var dlg = new ProductSaveWindow(SaveMode.EDIT)
                    {
                        Owner = this,
                        Code = sKey,
                    }.ShowDialog();
                    if (dlg == null || dlg == false) return false;
                    RefreshSheetRow(sKey, SaveMode.EDIT);
                }
            }

            return true;
        }

        public DataRow GetResultRow() => m_helper.GetResultRowCommon();
        /// <summary>
        /// DataSelectSet replaces SelectedDataTable with a new table, so callers should fetch the
        /// result only after selection is finished.
        /// </summary>
        public DataTable GetResultTable() => m_helper.SelectedDataTable;
        public string GetResultCallType()
        {
            while (true)
            {
                if (m_helper.CallType != string.Empty) break;
            }
            return m_helper.CallType;
        }

        /// <summary>
        /// The color conversion runs for every unbound column, so color_code must parse as an int
        /// on every row, even when a USD price column is requested. For price columns, e.Value is
        /// then overwritten below.
        /// </summary>
        private void dataGrid1_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            if (e.IsGetData)
            {
                // The int's bytes become A, R, G and B in that order. On a little-endian machine,
                // 0x11223344 gives A 0x44, R 0x33, G 0x22 and B 0x11.
                byte[] values = BitConverter.GetBytes(int.Parse(e.GetListSourceFieldValue("color_code").ToString()));
                var color = new Color();
                color.A = values[0];
                color.R = values[1];
                color.G = values[2];
                color.B = values[3];

                e.Value = color;
            }
            else
            {
                // On a set, the edited value is written back to the bound color_code cell of the
                // same row.
                dataGrid1.SetCellValue(dataGrid1.GetRowHandleByListIndex(e.ListSourceRowIndex), "color_code", e.Value);
            }

            #region 달러단가 옵션 처리
            // USD prices are computed by dividing by the exchange rate from config, using its
            // absolute value. For example, saleprice 13000 at rate 1300 shows 10, and a rate of 0
            // shows 0 instead of dividing.
            if (m_bAllalorOptionYn)
            {
                if (e.IsSetData)
                    return;

                double dExRate = 0;
                double saleprice = 0;
                double buyprice = 0;

                //옵션 사용시 달러단가 계산식이 삽입된다. 환율을 기준으로 계산식이 처리된다.
                dExRate = GMod.ConvertToDouble(GVar.ConfigDB.GetValue("무토달러환율", "0"));
                dExRate = Math.Abs(dExRate);

                if (e.Column == this.col_saleprice_usd)
                {
                    // The direct cast requires saleprice to be stored as a double; any other boxed
                    // type throws.
                    saleprice = (double)e.GetListSourceFieldValue("saleprice");
                    if (dExRate == 0)
                        e.Value = 0;
                    else
                        e.Value = saleprice / dExRate;
                    return;
                }

                if (e.Column == this.col_buyprice_usd)
                {
                    // buyprice likewise must be a double.
                    buyprice = (double)e.GetListSourceFieldValue("buyprice");
                    if (dExRate == 0)
                    {
                        e.Value = 0;
                        return;
                    }
                    else
                        e.Value = buyprice / dExRate;
                    return;
                }
            }
            #endregion
        }

        #region 제품카테고리 변경시
        /// <summary>
        /// Saves the chosen category and re-runs the search, unless a one-time suppress flag is
        /// set.
        /// </summary>
        private void cmbProduct_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A change with nothing removed is ignored, so the first selection does not trigger a
            // query.
            if (e.RemovedItems.Count == 0) return;

            if (GVar.ConfigDB.AddonAskjay)
            {
                // With this add-on, category changes made while the search text is changing do not
                // save or query.
                if (m_bIsTxtFindChanging) return;
            }

            ///카테고리 값을 저장해둔다.
            if (cmbProduct.SelectedValue != null)
                m_cfgForm.SetValue("cmbProduct", cmbProduct.SelectedValue.ToString());
            else
                m_cfgForm.SetValue("cmbProduct", m_cfgForm.GetValue("cmbProduct", "-1"));

            // m_bProductSYn skips exactly one requery and is then reset.
            if (!m_bProductSYn)
            {
                btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                dataGrid1.View.Focus();
            }
            else
                m_bProductSYn = false;
        }
        #endregion

        #region 버튼 클릭 이벤트
        //제품(대)
        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            // The picker is owned by this window's Owner. Only an OK result changes the category,
            // saves it and re-runs the search.
            ProductCategoryPopUpWindow dlg = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            dlg.Owner = this.Owner;
            bool? dlgresult = dlg.ShowDialog();

            if (dlgresult == true)
            {
                cmbProduct.SelectedValue = dlg.Code2_Sub_Result;

                if (cmbProduct.SelectedValue != null)
                    m_cfgForm.SetValue("cmbProduct", cmbProduct.SelectedValue.ToString());
                else
                    m_cfgForm.SetValue("cmbProduct", m_cfgForm.GetValue("cmbProduct", "-1"));

                btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                dataGrid1.View.Focus();
            }
        }
        #endregion

        #region 구매힝목 표시
        private void chkBuypriceHide_Click(object sender, RoutedEventArgs e)
        {
            // The nullable bool is saved as text ("True" or "False"), so the column state can be
            // restored later.
            m_cfgForm.SetValue("chkBuypriceHide", chkBuypriceHide.IsChecked.ToString());
            if (chkBuypriceHide.IsChecked == true)
                dataGrid1.Columns["buyprice"].Visible = false;
            else
                dataGrid1.Columns["buyprice"].Visible = true;

            // With the USD price option, the USD buy-price column is hidden or shown together with
            // buyprice.
            if (m_bAllalorOptionYn)
            {
                if (chkBuypriceHide.IsChecked == true)
                    dataGrid1.Columns["buyprice_usd"].Visible = false;
                else
                    dataGrid1.Columns["buyprice_usd"].Visible = true;
            }
        }
        #endregion
    }
}
