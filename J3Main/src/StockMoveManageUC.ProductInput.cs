/*
 * Validates a product typed into the product-name cell of the stock-move grid, then fills that
 * grid row from the product the user picks. GridColumnPname_Validate first checks the row's
 * outgoing and incoming store, rack and office fields. It then opens one of several product search
 * windows, chosen by PC settings, and stores the result in the shared field m_findedTable. It can
 * then drop that result if the stock can't be moved, and under the Renlevik addon it applies date
 * and UDI checks. Finally it passes row 0 of m_findedTable to InputProduct, which copies the
 * product's codes, quantities, prices and extra fields into the matching m_dtTable row inside one
 * grid data-update batch.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Editors;
using System.Runtime.InteropServices;
using DevExpress.Xpf.Bars;
using J3Main.DbObject;
using J3Main.BaseClasses;

namespace J3Main
{
    /// <summary>
    /// StockmoveManageUC.xaml에 대한 상호 작용 논리 <br/>
    /// 제품 이동 화면 - 재고이동.
    /// </summary>
    public partial class StockMoveManageUC : MdiChildCommon
    {
        private void GridColumnPname_Validate(object sender, GridCellValidationEventArgs e)
        {
            // Under the Renlevik addon, the row's old UDI state is settled before any new search.
            // If checkInputUDI fails for a row that already has a product, the whole validation
            // stops here.
            if (GVar.ConfigDB.AddonRenlevik)
            {
                DataRow row = ((System.Data.DataRowView)e.Row).Row;
                DataRowView fRow = (System.Data.DataRowView)e.Row;

                if (!string.IsNullOrEmpty(row["pcode"].ToString()))
                {
                	// UDI입력에 문제가 있었는지 확인..
                	if(!checkInputUDI(row))return;
    			}

                if (fRow["nidx"].ToString().Equals(""))
                {
                }
                else
                {
                    if (fRow["nidx"].ToString().Equals("") && fRow["nidx"].ToString().Equals("")) { }
                    else
                    {
                        // Only a row with a non-empty nidx reaches this point. Its previous udi
                        // and mdeqsuply values are blanked and the UDI record stored for that nidx
                        // is deleted, so the new product choice does not carry the old UDI.
                        fRow["udi"] = string.Empty;
                        fRow["mdeqsuply"] = string.Empty;

                        m_dbObject.DeleteProduct_Udi(GVar.Db, row["nidx"].ToString());
                    }
                }
            }
            // m_iFocusProd stays 0 unless one of the quick windows is used below: 1 for the quick
            // product window, 2 for the quick informal window.
            m_iFocusProd = 0;
            bool isAllowQuick = false, isSetProdFormalAdded = false;

            // With the setting absent or "False", quick windows are allowed. Each validation then
            // gets a fresh GUID, which is later built into the quick window's sCallType.
            if (!bool.Parse(GVar.ConfigPC.GetValue("(구)상품검색창사용", "False")))         // 약식창 사용.
            {
                isAllowQuick = true;
                m_sProdUuid = Guid.NewGuid().ToString();
            }
            else isAllowQuick = false;

            // Both the outgoing and incoming store names must be filled. On failure the editor
            // closes, and if Enter was pressed, StayCurrentCell keeps focus on this cell instead
            // of moving on.
            if (dataGrid1.GetFocusedRowCellValue("sname_o").ToString() == string.Empty ||
                dataGrid1.GetFocusedRowCellValue("sname_i").ToString() == string.Empty)
            {
                MessageBox.Show(Properties.Resources.Str04986, GMod.GetApplicationProductName());
                dataGrid1.View.HideEditor();

                if (dataGrid1.IsEnterKeyPressed)
                {
                    dataGrid1.StayCurrentCell(e);
                }

                return;
            }

            #region 창고에 입력값이 없는 경우.

            // With the WMS addon, rack and rack-case names are required on both sides as well.
            // These two returns close the editor but never call StayCurrentCell.
            if (GVar.ConfigDB.AddonWms)
            {
                if (dataGrid1.GetFocusedRowCellValue("rname_o").ToString() == string.Empty ||
                    dataGrid1.GetFocusedRowCellValue("rname_i").ToString() == string.Empty)
                {
                    MessageBox.Show("[랙]은 공백을 허용하지 않습니다.", GMod.GetApplicationProductName());
                    dataGrid1.View.HideEditor();

                    return;
                }

                if (dataGrid1.GetFocusedRowCellValue("rcname_o").ToString() == string.Empty ||
                    dataGrid1.GetFocusedRowCellValue("rcname_i").ToString() == string.Empty)
                {
                    MessageBox.Show("[랙케이스]는 공백을 허용하지 않습니다.", GMod.GetApplicationProductName());
                    dataGrid1.View.HideEditor();

                    return;
                }
            }

            #endregion 창고에 입력값이 없는 경우.

            // A move with the same store and the same office on both sides is refused outright
            // without WMS. With WMS it is refused only when rack and rack case also match, so
            // moving between racks inside one store passes.
            if (dataGrid1.GetFocusedRowCellValue("scode_o").ToString() ==
                dataGrid1.GetFocusedRowCellValue("scode_i").ToString() &&
                dataGrid1.GetFocusedRowCellValue("ocode_o").ToString() ==
                dataGrid1.GetFocusedRowCellValue("ocode_i").ToString())
            {
                if (GVar.ConfigDB.AddonWms)
                {
                    if (dataGrid1.GetFocusedRowCellValue("rcode_o").ToString() ==
                        dataGrid1.GetFocusedRowCellValue("rcode_i").ToString() &&
                        dataGrid1.GetFocusedRowCellValue("rccode_o").ToString() ==
                        dataGrid1.GetFocusedRowCellValue("rccode_i").ToString())
                    {
                        MessageBox.Show("입고 [랙케이스]와 출고 [랙케이스]가 동일하여 처리할 수 없습니다.", GMod.GetApplicationProductName());
                        dataGrid1.View.HideEditor();

                        if (dataGrid1.IsEnterKeyPressed)
                        {
                            dataGrid1.StayCurrentCell(e);
                        }

                        return;
                    }
                }
                else
                {
                    MessageBox.Show(Properties.Resources.Str04984, GMod.GetApplicationProductName());
                    dataGrid1.View.HideEditor();

                    if (dataGrid1.IsEnterKeyPressed)
                    {
                        dataGrid1.StayCurrentCell(e);
                    }

                    return;
                }
            }

            // The outgoing office must be the logged-in user's office. Stock can only be sent from
            // the user's own office.
            if (dataGrid1.GetFocusedRowCellValue("ocode_o").ToString() != GVar.LoginUser.OfficeCodeStr)
            {
                MessageBox.Show(Properties.Resources.Str04985, GMod.GetApplicationProductName());
                dataGrid1.View.HideEditor();

                if (dataGrid1.IsEnterKeyPressed)
                {
                    dataGrid1.StayCurrentCell(e);
                }

                return;
            }

            int listIndex = dataGrid1.GetListIndexByRowHandle(e.RowHandle);
            // IsAddingRow is true for every row except the last one in m_dtTable. With 5 rows,
            // list index 2 gives true and list index 4 gives false. It decides whether the
            // quantity comes from the row itself or from the search result.
            bool IsAddingRow = listIndex != m_dtTable.Rows.Count - 1;

            // Three-way choice of search window. The Kopas setting wins and ignores isAllowQuick.
            // Otherwise, with the quick-call setting off, the product windows are used, formal or
            // quick by isAllowQuick. In every other case the informal windows are used, again
            // formal or quick.
            if(bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                // 코파스상품검색창을 사용하지 않을 때만 약식창 사용이 유효
                    ProductDalvazoFindWindow.Params _params = new ProductDalvazoFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());

                    // This true is replaced further down by !IsAddingRow, so the later assignment
                    // is the one the window receives.
                    _params.IsAllowMultiSelect = true;
                    if (GVar.ConfigDB.AddonBoxManage2)
                    {
                        _params.IsShowBoxData = true;
                        _params.IsStockMoveBox = true;
                    }
                    else
                    {
                        _params.IsShowBoxData = false;
                        _params.IsStockMoveBox = false;
                    }
                    _params.IsGetByBarCode = true;
                    // The outgoing office and store seed the search. The cell values are cast
                    // straight to int, so these columns must hold ints.
                    _params.Ocode = (int)(dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, dataGrid1.Columns["ocode_o"]));
                    _params.Scode = (int)(dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, dataGrid1.Columns["scode_o"]));
                    if (GVar.ConfigDB.AddonProductSet)
                    {
                        // Product sets are blocked from selection only for a row that is not the
                        // last one, and only when ProductSetType is 0.
                        _params.IsProdSetNoSelect = IsAddingRow && (GVar.ConfigDB.ProductSetType == 0 ? true : false);
                        _params.IsProdSetMulti = true;
                    }

                    // Zero default quantity is switched on only when the stored text is exactly
                    // "True".
                    if (GVar.ConfigPC.GetValue("기본수량0", "False") == "True")
                    {
                        _params.IsQtyDefaultZero = true;
                    }

                    _params.IsAllowMultiSelect = !IsAddingRow;
                    J3Main.BaseClasses.IFindBox findboxProd = new ProductTable.DataFind();
                    // The chosen rows come back as a DataTable in m_findedTable. A null or empty
                    // table means nothing was picked and leads to the focus branch at the end.
                    m_findedTable = J3Main.DbObject.TableBase.ShowMuitiFindWindow(findboxProd, _params, Window.GetWindow(this));
            }
            else if(!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))  // (구)창 띄우기.
            {
                if (!isAllowQuick)         // 정식창 사용.
                {
                    // This is the formal product window. Its parameters are set up the same way as
                    // the Kopas window's.
                    ProductFindWindow.Params _params = new ProductFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());

                    _params.IsAllowMultiSelect = true;
                    if (GVar.ConfigDB.AddonBoxManage2)
                    {
                        _params.IsShowBoxData = true;
                        _params.IsStockMoveBox = true;
                    }
                    else
                    {
                        _params.IsShowBoxData = false;
                        _params.IsStockMoveBox = false;
                    }
                    _params.IsGetByBarCode = true;
                    _params.Ocode = (int)(dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, dataGrid1.Columns["ocode_o"]));
                    _params.Scode = (int)(dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, dataGrid1.Columns["scode_o"]));
                    if (GVar.ConfigDB.AddonProductSet)
                    {
                        _params.IsProdSetNoSelect = IsAddingRow && (GVar.ConfigDB.ProductSetType == 0 ? true : false);
                        _params.IsProdSetMulti = true;
                    }

                    if (GVar.ConfigPC.GetValue("기본수량0", "False") == "True")
                    {
                        _params.IsQtyDefaultZero = true;
                    }

                    _params.IsAllowMultiSelect = !IsAddingRow;
                    J3Main.BaseClasses.IFindBox findboxProd = new ProductTable.DataFind();
                    m_findedTable = J3Main.DbObject.TableBase.ShowMuitiFindWindow(findboxProd, _params, Window.GetWindow(this));
                }
                else
                {
                    // 약식창 사용.
                    ProductFindWindow_Quick.Params paramsWnd = new ProductFindWindow_Quick.Params((e.Value == null ? string.Empty : e.Value.ToString()));

                    paramsWnd.IsAllowMultiSelect = true;
                    if (GVar.ConfigDB.AddonBoxManage2)
                    {
                        paramsWnd.IsShowBoxData = true;
                        paramsWnd.IsStockMoveBox = true;
                    }
                    else
                    {
                        paramsWnd.IsShowBoxData = false;
                        paramsWnd.IsStockMoveBox = false;
                    }
                    paramsWnd.IsGetByBarCode = true;
                    if (IsAddingRow)
                    {
                        // sCallType has the form "5|flag|listIndex|uuid". The flag is 1 when
                        // IsAddingRow is true and 0 otherwise. For example, list index 3 of a
                        // 6-row table gives "5|1|3|" followed by the GUID created above.
                        paramsWnd.sCallType = "5|1|" + listIndex.ToString() + "|" + m_sProdUuid;
                    }
                    else
                    {
                        paramsWnd.sCallType = "5|0|" + listIndex.ToString() + "|" + m_sProdUuid;
                    }
                    paramsWnd.Ocode = (int)(dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, dataGrid1.Columns["ocode_o"]));
                    paramsWnd.Scode = (int)(dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, dataGrid1.Columns["scode_o"]));
                    if (GVar.ConfigDB.AddonProductSet)
                    {
                        paramsWnd.IsProdSetNoSelect = IsAddingRow && (GVar.ConfigDB.ProductSetType == 0 ? true : false);
                        paramsWnd.IsProdSetMulti = true;
                    }

                    if (GVar.ConfigPC.GetValue("기본수량0", "False") == "True")
                    {
                        paramsWnd.IsQtyDefaultZero = true;
                    }

                    paramsWnd.IsAllowMultiSelect = !IsAddingRow;
                    paramsWnd.IsRememberProd = true;

                    J3Main.BaseClasses.IFindBox findboxProd = new ProductTable.DataFind();
                    // The quick window also reports, through isSetProdFormalAdded, a flag that
                    // decides focus handling when nothing is returned.
                    m_findedTable = ProductTable.ShowMuitiFindWindow_Quick(findboxProd, paramsWnd, Window.GetWindow(this), out isSetProdFormalAdded, true);

                    m_iFocusProd = 1;       // 약식.
                }
            }
            else                    // 비정식 창 띄우기.
            {
                if (!isAllowQuick)         // 정식창 사용.
                {
                    // The informal windows never set IsAllowMultiSelect to true first; it is only
                    // set from !IsAddingRow further down.
                    ProductInformalFindWindow.Params _params = new ProductInformalFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());

                    if (GVar.ConfigDB.AddonBoxManage2)
                    {
                        _params.IsShowBoxData = true;
                        _params.IsStockMoveBox = true;
                    }
                    else
                    {
                        _params.IsShowBoxData = false;
                        _params.IsStockMoveBox = false;
                    }
                    _params.IsGetByBarCode = true;
                    _params.Ocode = (int)(dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, dataGrid1.Columns["ocode_o"]));
                    _params.Scode = (int)(dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, dataGrid1.Columns["scode_o"]));
                    if (GVar.ConfigDB.AddonProductSet)
                    {
                        _params.IsProdSetNoSelect = IsAddingRow && (GVar.ConfigDB.ProductSetType == 0 ? true : false);
                        _params.IsProdSetMulti = true;
                    }

                    if (GVar.ConfigPC.GetValue("기본수량0", "False") == "True")
                    {
                        _params.IsQtyDefaultZero = true;
                    }

                    _params.IsAllowMultiSelect = !IsAddingRow;
                    J3Main.BaseClasses.IFindBox findboxProd = new ProductTable.DataFind();
                    m_findedTable = J3Main.DbObject.TableBase.ShowMuitiFindWindow(findboxProd, _params, Window.GetWindow(this));
                }
                else
                {
                    // 약식창 사용.
                    ProductInformalFindWindow_Quick.Params paramsWnd = new ProductInformalFindWindow_Quick.Params((e.Value == null ? string.Empty : e.Value.ToString()));

                    if (GVar.ConfigDB.AddonBoxManage2)
                    {
                        paramsWnd.IsShowBoxData = true;
                        paramsWnd.IsStockMoveBox = true;
                    }
                    else
                    {
                        paramsWnd.IsShowBoxData = false;
                        paramsWnd.IsStockMoveBox = false;
                    }
                    paramsWnd.IsGetByBarCode = true;
                    if (IsAddingRow)
                    {
                        // This uses the same sCallType layout as the product quick window, so both
                        // windows receive the row index and GUID in one string.
                        paramsWnd.sCallType = "5|1|" + listIndex.ToString() + "|" + m_sProdUuid;
                    }
                    else
                    {
                        paramsWnd.sCallType = "5|0|" + listIndex.ToString() + "|" + m_sProdUuid;
                    }
                    paramsWnd.Ocode = (int)(dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, dataGrid1.Columns["ocode_o"]));
                    paramsWnd.Scode = (int)(dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, dataGrid1.Columns["scode_o"]));
                    if (GVar.ConfigDB.AddonProductSet)
                    {
                        paramsWnd.IsProdSetNoSelect = IsAddingRow && (GVar.ConfigDB.ProductSetType == 0 ? true : false);
                        paramsWnd.IsProdSetMulti = true;
                    }

                    if (GVar.ConfigPC.GetValue("기본수량0", "False") == "True")
                    {
                        paramsWnd.IsQtyDefaultZero = true;
                    }

                    paramsWnd.IsAllowMultiSelect = !IsAddingRow;
                    paramsWnd.IsRememberProd = true;

                    J3Main.BaseClasses.IFindBox findboxProd = new ProductTable.DataFind();
                    m_findedTable = ProductTable.ShowMuitiFindWindow_Quick(findboxProd, paramsWnd, Window.GetWindow(this), out isSetProdFormalAdded, true);

                    m_iFocusProd = 2;       // 약식.
                }
            }

            // When this option is on, only row 0 of the result is checked against current stock
            // with IsCanStockMove. If the move is not allowed, the table is disposed and nulled,
            // which sends control to the no-selection branch below.
            if (GVar.ConfigDB.OptStockCurrentOutDontMove) 
            {
                if (m_findedTable != null && m_findedTable.Rows.Count > 0) 
                {

                    DataRow _dr = ((DataRowView)e.Row).Row;

                    int scode_o = GMod.ConvertToInt(_dr["scode_o"]);
                    int ocode_o = GMod.ConvertToInt(_dr["ocode_o"]);
                    int pcode = GMod.ConvertToInt(m_findedTable.Rows[0]["code"]);

                    double qty = 1;
                    // This uses the same quantity rule as InputProduct. A row that is not last
                    // keeps its own qty, cast directly to double. The last row takes the search
                    // result's qty.
                    if (IsAddingRow)
                        qty = (double)_dr["qty"];
                    else 
                        qty = GMod.ConvertToDouble(m_findedTable.Rows[0]["qty"]);

                    if (J3Main.DbObject.StockMoveTable.IsCanStockMove(ocode_o, scode_o, pcode, qty, true) == false) 
                    {
                        m_findedTable.Dispose();
                        m_findedTable = null;
                    }
                }
            }

            // 선택된 행이 있으면.
            if (m_findedTable != null && m_findedTable.Rows.Count > 0)
            {
                // The deal date can't be earlier than the product's first UDI stock entry in
                // either the outgoing or the incoming store.
                if (GVar.ConfigDB.AddonRenlevik)
                {
                    //단일건의 수불유무를 확인.
                    string query = string.Empty;
                    DataRow row = ((System.Data.DataRowView)e.Row).Row;
                    // The query is ordered by dealdate so that the earliest entry comes first. The
                    // product code and both store codes are written straight into the SQL text.
                    query += String.Format("SELECT u.in_type, u.dealdate AS min_dealdate FROM udi_stock AS u ");
                    query += String.Format("WHERE u.pcode = {0} AND u.scode IN ({1}, {2}) ORDER BY u.dealdate", m_findedTable.Rows[0]["code"].ToString(), dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, dataGrid1.Columns["scode_o"]).ToString(), dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, dataGrid1.Columns["scode_i"]).ToString());
                    DataRow row2 = GVar.Db.GetDataRow(query);
                    if (row2 != null && !string.IsNullOrEmpty(row2["min_dealdate"].ToString()))
                    {
                        DateTime min_dealdate = Convert.ToDateTime(row2["min_dealdate"]);
                        // For example, a row dated the 1st against a first UDI entry on the 5th is
                        // rejected. An in_type other than 0, 1 or 2 leaves the label in the
                        // message empty.
                        if (Convert.ToDateTime(row["dealdate"].ToString()) < min_dealdate)
                        {
                            string in_type_str = string.Empty;
                            if (row2["in_type"].ToString() == "0") in_type_str = "기초재고";
                            else if (row2["in_type"].ToString() == "1") in_type_str = "매입";
                            else if (row2["in_type"].ToString() == "2") in_type_str = "재고이동";

                            MessageBox.Show(string.Format("해당 상품은 최초 UDI 입력 시점({0}/{1}) 이전 일자로 등록할 수 없습니다."
                                , min_dealdate.ToString("yyyy-MM-dd"), in_type_str));
                            dataGrid1.View.HideEditor();
                            // Returning here leaves m_findedTable filled, but the row is not
                            // updated.
                            return;
                        }
                    }
                }
            }

            // 선택된 행이 있으면.
            if (m_findedTable != null && m_findedTable.Rows.Count > 0)
            {
                if (GVar.ConfigDB.AddonRenlevik)
                {
                    string UdiInput = string.Empty;
                    DataRow row = ((System.Data.DataRowView)e.Row).Row;
                    string UdiValue = (e.Value == null ? string.Empty : e.Value.ToString());
                    // Full UDI handling runs only when OptUdiEasy is off. The parser fields on
                    // m_modmdeq are cleared so that no result from an earlier row leaks in. Empty
                    // udi and mdeqsuply columns are added to the result table to receive values.
                    if (!GVar.ConfigDB.OptUdiEasy)
                    {
                        m_modmdeq.m_UDI = string.Empty;
                        m_modmdeq.m_UDI_Di = string.Empty;
                        m_modmdeq.m_UDI_Pi = string.Empty;

                        m_modmdeq.m_UDIType = string.Empty;

                        m_findedTable.Columns.Add("udi");
                        m_findedTable.Columns.Add("mdeqsuply");

                        /* Begin - 바코드 앞글자와 체계 넘버와 다를 경우 다시 찾도록 수정함 */
                        if (UdiValue != "")
                        {
                            // Only input longer than 14 characters is parsed as a UDI. A 13-digit
                            // barcode skips parsing and is treated as plain search text.
                            if (UdiValue.Length > 14)
                            {
                                m_modmdeq.ReadUDI((e.Value).ToString(), BizMode.BUY, 14);
                            }

                            if (!string.IsNullOrEmpty(m_modmdeq.m_UDI))
                            {
                                // When parsing produced a UDI, the UDI list window is shown with
                                // the parsed result. Cancelling it rolls back the row's edits and
                                // ends validation. On success the typed value is replaced by the
                                // Udi member.
                                if (!LoadRenlevikUdiListWindow(m_modmdeq.m_result, true))
                                {
                                    RowRejectChanges(row, e.RowHandle);
                                    return;
                                }

                                if (!String.IsNullOrEmpty(UdiValue))
                                {
                                    UdiValue = Udi;
                                }
                            }

                            // _pcode starts at 1 and is replaced only when the table has more than
                            // one row and the last row has an nidx. A last-row pcode of 0 is then
                            // resolved through Renlevik_GetPcode from the UDI, and a result of 0
                            // ends validation silently.
                            int _pcode = 1;
                            string _pName = string.Empty;
                            if (m_dtTable.Rows.Count > 1 && m_dtTable.Rows[m_dtTable.Rows.Count - 1]["nidx"] != DBNull.Value)
                            {
                                _pcode = (int)m_dtTable.Rows[m_dtTable.Rows.Count - 1]["pcode"];
                                _pcode = _pcode == 0 ? Renlevik_GetPcode(UdiValue) : _pcode;
                            }

                            if (_pcode == 0)
                            {
                                return;
                            }

                            DataRow[] dr;
                            // Existing rows are matched by the last row's scode_o and scode_i,
                            // read by column position 1 and 3, and by the resolved pcode.
                            dr = m_dtTable.Select("scode_o = " + m_dtTable.Rows[m_dtTable.Rows.Count - 1][1]?.ToString()
                                            + " AND scode_i = " + m_dtTable.Rows[m_dtTable.Rows.Count - 1][3]?.ToString()
                                            + " AND pcode = " + _pcode.ToString());

                            if (dr.Length != 0)
                            {
                                // On a duplicate, the new entry is discarded and the quantity is
                                // added to the last matching row instead. Focus moves to that
                                // row's qty column.
                                RowRejectChanges(row, e.RowHandle);

                                DataRow finrow = dr[dr.Length - 1];
                                int rowHandle = dataGrid1.GetRowHandleByListIndex(m_dtTable.Rows.IndexOf(finrow));

                                dataview.FocusedRowHandle = rowHandle;
                                dataGrid1.CurrentColumn = col_qty;

                                double qty = 0;
                                // With no selected row, or one whose qty is 0, one unit is added.
                                // Otherwise that row's qty is added: 3 already present plus a
                                // selected qty of 2 gives 5.
                                if (sel_dataRow == null || double.Parse(sel_dataRow["qty"].ToString()) == 0)
                                {
                                    qty = (double)finrow["qty"] + 1;
                                }
                                else
                                {
                                    qty = (double)finrow["qty"] + double.Parse(sel_dataRow["qty"].ToString());
                                }

                                dataGrid1.SetCellValue(rowHandle, col_qty, qty);
                                return;
                            }

                            string _code = m_findedTable.Rows[0]["code"].ToString();
                            string _name = m_findedTable.Rows[0]["name"].ToString();
                            // UDI가 없으면
                            if (string.IsNullOrEmpty(m_modmdeq.m_UDI) && chkRenlevikUdi(1, _code) && !bool.Parse(GVar.ConfigPC.GetValue("UDI입력확인생략", "False")))
                            {
                                if (MjLib.MsgBox.ShowYesNo("상품정보에 UDI가 등록된 제품입니다. UDI를 등록하시겠습니까?", "", true) == MessageBoxResult.Yes)
                                {
                                    this.LoadRenlevikUdiListWindow(_name, true);
                                    UdiValue = Udi;
                                }
                            }

                            // Only values longer than 14 characters are stored. A "(01)" prefix is
                            // stored as typed. Values starting with "01", "+" or "=/" are run
                            // through ReadUDI, and its m_result is stored.
                            if (String.IsNullOrEmpty(UdiValue) == false && UdiValue.Length > 14)
                            {
                                if (GVar.ConfigDB.AddonRenlevik && UdiValue.Substring(0, 4).Equals("(01)"))
                                {
                                    m_findedTable.Rows[0]["udi"] = UdiValue;
                                }
                                else if (GVar.ConfigDB.AddonRenlevik && UdiValue.Substring(0, 2).Equals("01"))
                                {
                                    m_modmdeq.ReadUDI(UdiValue, BizMode.BUY, 14);
                                    m_findedTable.Rows[0]["udi"] = m_modmdeq.m_result;
                                }
                                else if (GVar.ConfigDB.AddonRenlevik && UdiValue.Substring(0, 1).Equals("+"))
                                {
                                    m_modmdeq.ReadUDI(UdiValue, BizMode.BUY, 14);
                                    m_findedTable.Rows[0]["udi"] = m_modmdeq.m_result;
                                }
                                else if (GVar.ConfigDB.AddonRenlevik && UdiValue.Substring(0, 2).Equals("=/"))
                                {
                                    m_modmdeq.ReadUDI(UdiValue, BizMode.BUY, 14);
                                    m_findedTable.Rows[0]["udi"] = m_modmdeq.m_result;
                                }
                            }
                        }
                        /* End - 20190708 */

                        if (!String.IsNullOrEmpty(m_findedTable.Rows[0]["udi"].ToString()))
                        {
                            // A stored UDI is also copied into mdeqsuply, which InputProduct
                            // carries into the grid row.
                            m_findedTable.Rows[0]["mdeqsuply"] = m_findedTable.Rows[0]["udi"];
                        }
                    }
                }

                // The list index is read again from the row handle just before InputProduct runs.
                // Passing true makes InputProduct write the product name into the open editor.
                listIndex = dataGrid1.GetListIndexByRowHandle(e.RowHandle);
                InputProduct(listIndex, m_findedTable.Rows[0], true);
            }
            else
            {
                #region 포커스.

                // Nothing was selected, or the result was dropped by the stock check. With formal
                // windows an Enter keeps focus on the cell. With quick windows that happens only
                // when the window reported isSetProdFormalAdded.
                dataGrid1.View.HideEditor();

                if (!isAllowQuick)
                {
                    if (dataGrid1.IsEnterKeyPressed)
                    {
                        dataGrid1.StayCurrentCell(e);
                    }
                }
                else
                {
                    // 약식창 사용.
                    if (isSetProdFormalAdded)
                    {
                        if (dataGrid1.IsEnterKeyPressed)
                        {
                            dataGrid1.StayCurrentCell(e);
                        }
                    }
                }

                #endregion 포커스.
            }
        }

        #region Action Method.

        /// <param name="_listindex"></param>
        /// <param name="_prodFindedRow"></param>
        private bool InputProduct(int _listindex, DataRow _prodFindedRow, bool _isActiveEditor = false)
        {
            // Fills the m_dtTable row at _listindex from a found product row. It uses the same
            // rule as the validator: any row but the last counts as isAdding and keeps its own
            // qty.
            System.Data.DataRow row = m_dtTable.Rows[_listindex];
            bool isAdding = (_listindex != m_dtTable.Rows.Count - 1);

            #region Begin DataUpdate
            
            // All assignments up to EndDataUpdate are batched, so the grid refreshes once rather
            // than on each column change.
            dataGrid1.BeginDataUpdate();

            row["pcode"] = _prodFindedRow["code"];
            row["pcode1"] = _prodFindedRow["code1"];
            row["norm"] = _prodFindedRow["norm"];
            row["pcode2"] = _prodFindedRow["code2"];
            row["pce_bcode1"] = _prodFindedRow["pce_bcode1"];  // 딸려오기.

            // For example, with 4 rows, editing row 1 keeps the qty already in the row. Editing
            // row 3, the last one, takes the qty from the search result.
            double qty = 1;
            if (isAdding == true)
                qty = (double)row["qty"];
            else
                qty = Convert.ToDouble(_prodFindedRow["qty"]);

            // packqty and bowlpackqty are cast directly to int, so the search result must hold
            // ints in these columns.
            int packqty = (int)_prodFindedRow["packqty"];
            int bowlpackqty = (int)_prodFindedRow["bowlpackqty"];

            double qty_box = 0, qty_bowl = 0, qty_ea = 0;

            // The box, bowl and single-unit breakdown shown in the grid is derived from qty,
            // packqty and bowlpackqty.
            GMod.CalculateQtyToBox(qty, packqty, bowlpackqty, out qty_box, out qty_bowl, out qty_ea);

            row["qty_box"] = qty_box;
            row["qty_bowl"] = qty_bowl;
            row["qty_ea"] = qty_ea;

            row["qty"] = qty;
            row["saleprice"] = _prodFindedRow["saleprice"];
            // The sale price comes from the search result. The buy price is looked up by
            // GetBuyPrice from the product code, the outgoing store and the row's deal date, which
            // must be a DateTime.
            row["price"] = GetBuyPrice(_prodFindedRow["code"].ToString(), row["scode_o"].ToString(), (DateTime)row["dealdate"]);

            // During cell validation the grid's active editor holds the typed search text. Setting
            // EditValue makes the product name the value the editor commits; outside an edit the
            // name goes straight into the row.
            if (_isActiveEditor == true)
            {
                dataGrid1.View.ActiveEditor.EditValue = _prodFindedRow["name"];
            }
            else
            {
                row["pname"] = _prodFindedRow["name"];
            }
            row["packqty"] = _prodFindedRow["packqty"]; // 팩량.
            row["bowlpackqty"] = _prodFindedRow["bowlpackqty"];  // 보울팩량.
            // qty goes through ConvertToDouble here, so a fractional quantity is kept in the
            // amount; with qty 2.5 and price 1000 the stock amount comes out as 2500.
            row["stockprice"] = (GMod.ConvertToDouble(row["qty"].ToString()) * GMod.ConvertToDouble(row["price"].ToString()));
            // This is computed the same way as stockprice, with the sale price in place of the buy
            // price.
            row["saleamount"] = (GMod.ConvertToDouble(row["qty"].ToString()) * GMod.ConvertToDouble(row["saleprice"].ToString()));

            row["color_name"] = _prodFindedRow["color_name"];
            row["color_code"] = _prodFindedRow["color_code"];

            // Add-on columns are copied only when their add-on is enabled, so the search result
            // needs these columns only then.
            if (GVar.ConfigDB.AddonCp2201Yn)
            {
                row["cp2201_lot"] = _prodFindedRow["cp2201_lot"];
            }

            if (GVar.ConfigDB.AddonExpriation)
            {
                row["expriation_yn"] = _prodFindedRow["expriation_yn"];               
                row["expriation_type"] = _prodFindedRow["expriation_type"];               
                row["expriation_day"] = _prodFindedRow["expriation_day"];
            }

            if (GVar.ConfigDB.AddonLotManage)
            {
                row["mj_lot_yn"] = _prodFindedRow["mj_lot_yn"];
            }

            // mdeqsuply is copied only if the search result has that column, which the validator
            // adds only during full UDI handling.
            if (GVar.ConfigDB.AddonRenlevik && _prodFindedRow.Table.Columns.Contains("mdeqsuply"))
            {
                row["mdeqsuply"] = _prodFindedRow["mdeqsuply"];
            }

            // When the current-stock view is checked, the stock on hand is read for both the
            // outgoing and the incoming side. A missing stock_current row gives an empty result
            // and is shown as 0.
            if (chkJqtyView.IsChecked == true)
            {
                // One query template serves both sides; only the office and store codes differ,
                // and the values are formatted straight into the SQL text.
                string query = "SELECT c.qty FROM stock_current AS c WHERE c.ocode = {0} AND c.scode = {1} AND c.pcode = {2}";
                string jqty_o = GVar.Db.ExecuteScalar(string.Format(query, row["ocode_o"], row["scode_o"], _prodFindedRow["code"]), false);
                string jqty_i = GVar.Db.ExecuteScalar(string.Format(query, row["ocode_i"], row["scode_i"], _prodFindedRow["code"]), false);

                double _jqty_o = Convert.ToDouble(string.IsNullOrEmpty(jqty_o) ? "0" : jqty_o);
                double _jqty_i = Convert.ToDouble(string.IsNullOrEmpty(jqty_i) ? "0" : jqty_i);

                row["jqty_o"] = _jqty_o;
                row["jqty_i"] = _jqty_i;
            }

            // The product's remarks land in p_remarks, kept apart from any remarks field of the
            // move row itself.
            row["p_remarks"] = _prodFindedRow["remarks"];

            // The ten user-defined fields are copied one to one from the product.
            row["user_define1"] = _prodFindedRow["user_define1"];
            row["user_define2"] = _prodFindedRow["user_define2"];
            row["user_define3"] = _prodFindedRow["user_define3"];
            row["user_define4"] = _prodFindedRow["user_define4"];
            row["user_define5"] = _prodFindedRow["user_define5"];
            row["user_define6"] = _prodFindedRow["user_define6"];
            row["user_define7"] = _prodFindedRow["user_define7"];
            row["user_define8"] = _prodFindedRow["user_define8"];
            row["user_define9"] = _prodFindedRow["user_define9"];
            row["user_define10"] = _prodFindedRow["user_define10"];

            dataGrid1.EndDataUpdate();

            #endregion End DataUpdate

            // No path in the method returns false.
            return true;
        }

        #endregion Action Method.
    }
}
