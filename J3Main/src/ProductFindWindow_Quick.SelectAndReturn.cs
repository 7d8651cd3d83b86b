/*
 * Collects the product rows picked in the find grid into m_helper.SelectedDataTable and hands that
 * table back to the screen that opened the window. DataSelect handles single- and multi-select
 * mode and can replay a remembered selection. It feeds each row through SeletedDataImport and
 * ImportRow, and expands set products into their child rows via DataSelectSet or
 * DataSelectSet_BoxManage2. It then hides the window and calls SetMove, which reads the
 * '|'-separated call type to pick the target panel, window or callback. DataSelectEmpty builds a
 * one-row placeholder result when a search finds nothing, and DataAdd opens the new-product dialog
 * and refreshes the grid with the saved row. Shared state includes m_helper.m_dtTable (search
 * result), m_SelectedItems and m_AllDataTable (remembered selection), and m_iSet_Cnt (set
 * numbering).
 */
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using CallaVel.Properties;
using MjLib;
using MjLib.DB;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace J3Main
{
    public partial class ProductFindWindow_Quick : Window, BaseClasses.IFindWindow
    {
        # region 그리드 관련 함수

        // 선택했을 때 결과 테이블 받아가기
        private bool DataSelect()
        {
            // The flag is reset only at the end of a successful selection; every return-false path
            // below leaves it set to true.
            m_bBtnSelectYn = true;

            // With no search result there is nothing to select, so the caller gets false and the
            // window stays as it is.
            if (m_helper.m_dtTable == null)
            {
                return false;
            }

            double dqty;
            // A snapshot of the selection is taken only in grid-order mode (m_iSelectSort 0); sort
            // modes 1 and 2 re-read SelectedItems later and order them there.
            DataRowView[] selectedRows = null;

            if (m_iSelectSort == 0)
            {
                if (dataGrid1.SelectedItems != null)
                {
                    // Captured before AcceptChanges and any automatic reselection, so the order is
                    // the one the grid reports at the moment Select was pressed.
                    selectedRows = dataGrid1.SelectedItems.Cast<DataRowView>().ToArray();
                }
            }

            // Pending edits, such as a qty typed into the grid, are committed as current values
            // before rows are copied; when the sort has changed they are left pending.
            if (!bSortChanged)
            {
                m_helper.m_dtTable.AcceptChanges();
            }

            // Single-select mode uses only the focused row, whatever other rows are highlighted.
            if (!m_parms.IsAllowMultiSelect)
            {
                // 1개 선택
                int iUnder = dataGrid1.View.FocusedRowHandle;
                // A negative handle means no data row has focus, so nothing is returned and the
                // window stays open.
                if (iUnder < 0)
                {
                    MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                    return false;
                }

                // The visual row handle is mapped to its data-source index, so grid sorting or
                // filtering does not pick a different DataRow out of m_dtTable.Rows.
                DataRow fr = m_helper.m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(dataGrid1.View.FocusedRowHandle)];

                // Clone copies the columns but no rows, giving an empty result table with the same
                // shape as the search result.
                m_helper.SelectedDataTable = m_helper.m_dtTable.Clone();
                // Dropping the key lets rows with the same code be added more than once, for
                // example the same child product under several sets.
                m_helper.SelectedDataTable.PrimaryKey = null;

                // The key comes from the same focused handle; a null key is rejected further down,
                // after the barcode quantity has been applied.
                string key = m_helper.GetRowKey(iUnder);

                // The quantity is read after BarcodeApplyQty, so a set expansion scales by any
                // barcode quantity applied to fr.
                BaseClasses.ModProdFind_Quick.BarcodeApplyQty(fr, m_parms.FindText);
                // The qty text must parse as a double; an empty or non-numeric value throws a
                // FormatException here.
                dqty = double.Parse(fr["qty"].ToString());

                // DataSelectSet increments this counter before stamping set_cnt, so a
                // single-select set expansion numbers its children with set_cnt 1.
                m_iSet_Cnt = 0;

                if (key == null)
                {
                    MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                    return false;
                }

                // set_yn "0" is imported as one plain row, "1" goes through the set rules, and any
                // other value goes through the BoxManage2 rules.
                if (fr["set_yn"].ToString() == "0")
                {
                    // Rows.Find relies on m_dtTable having a primary key on the same field
                    // GetRowKey reads.
                    m_helper.SelectedDataTable.ImportRow(m_helper.m_dtTable.Rows.Find(key));
                }
                else if (fr["set_yn"].ToString() == "1")
                {
                    // 세트 상품 체크 시
                    if (m_parms.IsProdSetMulti)
                    {
                        // When set expansion is on but set selection is forbidden, the user is
                        // told and the selection is abandoned with the window left open.
                        if (m_parms.IsProdSetNoSelect)
                        {
                            MessageBox.Show(Properties.Resources.Str03669 + "\n\n" + Properties.Resources.Str03708, Properties.Resources.Str01055);
                            return false;
                        }

                        // DataSelectSet returns false when the set has no child rows for the
                        // office, so nothing is sent back.
                        if (!DataSelectSet(key, dqty))
                        {
                            return false;
                        }
                    }
                    else
                    {
                        // Without expansion the set row itself is returned as a single row.
                        m_helper.SelectedDataTable.ImportRow(m_helper.m_dtTable.Rows.Find(key));
                    }
                }
                else
                {
                    // 세트 상품 체크 시
                    if (GVar.ConfigDB.AddonIsProdSetMulti_BoxManage2)
                    {
                        // Expansion here needs both the configuration addon and the caller's
                        // parameter; otherwise the row is imported as it is.
                        if (m_parms.IsProdSetMulti_BoxManage2)
                        {
                            // Unlike the set branch above, a failed expansion does not stop the
                            // flow: SelectedDataTable becomes null and SetMove still delivers that
                            // null to the caller.
                            if (!DataSelectSet_BoxManage2(key, dqty))
                            {
                                m_helper.SelectedDataTable = null;
                            }
                        }
                        else
                        {
                            m_helper.SelectedDataTable.ImportRow(m_helper.m_dtTable.Rows.Find(key));
                        }
                    }
                    else
                    {
                        m_helper.SelectedDataTable.ImportRow(m_helper.m_dtTable.Rows.Find(key));
                    }
                }
            }
            else
            {
                // Multi-select starts from an empty copy of the result columns, filled row by row
                // through SeletedDataImport.
                m_helper.SelectedDataTable = m_helper.m_dtTable.Clone();
                m_helper.SelectedDataTable.PrimaryKey = null;

                #region 즐겨찾기 기능 작동
                // The remembered selection is used only when the option is on and holds items;
                // these rows may come from earlier searches, so they are looked up in
                // m_AllDataTable (iType 2) rather than the current result.
                if (m_parms.IsRememberProd && m_SelectedItems != null && m_SelectedItems.Count > 0)
                {
                    // When no combined table was set, the current search result is used as the
                    // lookup table.
                    if (m_AllDataTable == null)
                    {
                        m_AllDataTable = m_helper.m_dtTable;
                    }

                    // Sort mode 0 keeps the collection's own enumeration order, 1 orders by code1,
                    // and 2 orders by name and then norm.
                    switch (m_iSelectSort)
                    {
                        case 0:
                            foreach(KeyValuePair<int, DataRowView> rowv in m_SelectedItems)
                            {
                                // Import type 2 makes SeletedDataImport look up the row by key in
                                // m_AllDataTable.
                                SeletedDataImport(rowv.Value, 2);
                            }
                            break;
                        case 1:
                            // ToArray takes a sorted snapshot of the pairs before the loop runs.
                            foreach (KeyValuePair<int, DataRowView> rowv in m_SelectedItems.OrderBy(item => item.Value["code1"]).ToArray())
                            {
                                SeletedDataImport(rowv.Value, 2);
                            }
                            break;
                        case 2:
                            foreach (KeyValuePair<int, DataRowView> rowv in m_SelectedItems.OrderBy(item => item.Value["name"]).ThenBy(item => item.Value["norm"]).ToArray())
                            {
                                SeletedDataImport(rowv.Value, 2);
                            }
                            break;
                    }
                }
                #endregion
                else
                {
                    // 여러개를 선택했을 경우의 데이터수정
                    if (dataGrid1.SelectedItems.Count == 0)
                    {
                        if (dataGrid1.View.FocusedRowHandle < 0)
                        {
                            MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                            return false;
                        }

                        // SelectItem takes the row handle, so the focused row becomes the only
                        // selected item.
                        dataGrid1.SelectItem(dataGrid1.View.FocusedRowHandle);

                        // The earlier snapshot was taken while nothing was selected, so it is
                        // retaken now that the focused row is selected.
                        if (m_iSelectSort == 0)
                        {
                            if (dataGrid1.SelectedItems != null)
                            {
                                selectedRows = dataGrid1.SelectedItems.Cast<DataRowView>().ToArray();
                            }
                        }

                        // Only a row chosen by this fallback has its qty forced to 0; rows the
                        // user highlighted keep the qty they show.
                        if (m_parms.IsQtyDefaultZero)
                        {
                            foreach(DataRowView rowv in dataGrid1.SelectedItems)
                            {
                                if(rowv.Row["qty"].ToString() != "0")
                                {
                                    // The change is made on the row in m_dtTable itself, so
                                    // ImportRow, which copies from that table, picks up the 0.
                                    rowv.Row["qty"] = 0;
                                }
                            }
                        }
                    }

                    // 여러개의 선택자료 임시테이블로 넘기기

                    switch (m_iSelectSort)
                    {
                        case 0:
                            // selectedRows stays null only when SelectedItems was null when it was
                            // read.
                            if (selectedRows != null)
                            {
                                foreach (DataRowView rowView in selectedRows)
                                {
                                    // Import type 1 looks each row up by key in the current search
                                    // result m_dtTable.
                                    SeletedDataImport(rowView, 1);
                                }
                            }
                            break;
                        case 1:
                            foreach (DataRowView rowView in dataGrid1.SelectedItems.Cast<DataRowView>().OrderBy(item => item["code1"]).ToArray())
                            {
                                SeletedDataImport(rowView, 1);
                            }
                            break;
                        case 2:
                            foreach (DataRowView rowView in dataGrid1.SelectedItems.Cast<DataRowView>().OrderBy(item => item["name"]).ThenBy(item => item["norm"]).ToArray())
                            {
                                SeletedDataImport(rowView, 1);
                            }
                            break;
                    }
                }
            }

            // The remembered selection and its lookup table are cleared after use, so the next
            // selection starts empty.
            if (m_parms.IsRememberProd && m_SelectedItems != null)
            {
                m_SelectedItems.Clear();
                m_AllDataTable = null;
            }

            // The grid layout is saved before the window is hidden, so column changes made by the
            // user carry over.
            dataGrid1.MjSaveLayout();

            // The window is hidden rather than closed before the result is handed over.
            Hide();
            // SetMove reads the destination from m_helper.CallType and clears it and
            // m_parms.sCallType once the result has been delivered.
            m_helper.CallType = m_parms.sCallType;
            SetMove(m_helper.SelectedDataTable);

            m_bBtnSelectYn = false;
            return true;
        }
        #endregion

        #region 검색

        // 선택 이동
        private void SetMove(DataTable _dtTable = null, bool bCloseYn = false)
        {
            // With no call type there is no destination, so nothing is delivered and CallType is
            // left as it is.
            if (m_helper.CallType == "" || m_helper.CallType == null)
            {
                return;
            }
            // The "First" call type also returns without delivering anything.
            if (m_helper.CallType == "First")
            {
                return;
            }

            // The call type has the form kind|closeNew|column-or-POS-window|size with an optional
            // fifth state field. For example, "1|1|3|2" gives kind "1", IsCloseNew true, Cur_col 3
            // and strSize "2". At least four fields are required; fewer throw
            // IndexOutOfRangeException.
            string[] strTemp = m_helper.CallType.Split('|');

            string strCallType = strTemp[0];
            int Cur_col = -1;
            string pos_win = string.Empty;
            string strSize = string.Empty;

            bool IsCloseNew = false;
            // Only the text "1" turns IsCloseNew on; any other value leaves it false.
            if (strTemp[1] == "1")
            {
                IsCloseNew = true;
            }

            // For kind 7 the third field is kept as a text identifier of the POS window; for every
            // other kind it must parse as an int or int.Parse throws.
            if (strCallType == "7")
            {
                pos_win = strTemp[2];
            }
            else
            {
                Cur_col = int.Parse(strTemp[2]);
            }

            strSize = strTemp[3]; // UC(1): 정창이 Y, POS(2): 크기 작게

            string sState_Win = "0";
            // Both addon checks read the same fifth field, each with its own meaning, and each
            // defaults to "0" when the field is absent or the addon is off.
            if (GVar.ConfigDB.AddonAllalor && strTemp.Count() > 4 )
            {
                sState_Win = strTemp[4]; // 창 상태 1: sale_order_save, 0: sale_order_sget 
            }

            string sState_Win_belnenor = "0";
            if (GVar.ConfigDB.AddonBelnenor && strTemp.Count() > 4)
            {
                sState_Win_belnenor = strTemp[4]; // 창 상태 1: door, 2: frame, 0: normal 
            }

            MdiChildCommon win = null;

            // Each kind looks up its target panel by tag name; if no panel is found, nothing is
            // delivered. When bCloseYn is true most targets receive null instead of the table.
            switch (strCallType)
            {
                case "1":
                    win = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName("SaleSaveUC_SALE", true);
                    if (win != null)
                    {
                        if (!bCloseYn)
                        {
                            (win as SaleSaveUC).ReturnProdDataTable(_dtTable, Cur_col, IsCloseNew, strSize);
                        }
                        else
                        {
                            (win as SaleSaveUC).ReturnProdDataTable(null, Cur_col, IsCloseNew, strSize);
                        }
                    }
                    break;
                case "2":
                    win = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName("SaleSaveUC_BUY", true);
                    if (win != null)
                    {
                        if (!bCloseYn)
                        {
                            (win as SaleSaveUC).ReturnProdDataTable(_dtTable, Cur_col, IsCloseNew, strSize);
                        }
                        else
                        {
                            (win as SaleSaveUC).ReturnProdDataTable(null, Cur_col, IsCloseNew, strSize);
                        }
                    }
                    break;
                case "3":
                    // State 1 goes to the door panel and state 2 to the frame panel; any other
                    // non-zero state matches neither, so nothing is delivered.
                    if (GVar.ConfigDB.AddonBelnenor && !sState_Win_belnenor.Equals("0"))
                    {
                        // 기성도급으로 들어와서 창이 세개임 (DOOR / FRAME / 기성도급)
                        if (sState_Win_belnenor.Equals("1"))
                        {
                            // door는 1
                            win = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName("SaleOrderSaveUC_SALE_Door", true);
                            if (win != null)
                            {
                                if (!bCloseYn)
                                {
                                    (win as SaleOrderSaveUC).ReturnProdDataTable(_dtTable, Cur_col, IsCloseNew, strSize);
                                }
                                else
                                {
                                    (win as SaleOrderSaveUC).ReturnProdDataTable(null, Cur_col, IsCloseNew, strSize);
                                }
                            }
                        }
                        else if (sState_Win_belnenor.Equals("2"))
                        {
                            // frame은 2
                            win = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName("SaleOrderSaveUC_SALE_Frame", true);
                            if (win != null)
                            {
                                if (!bCloseYn)
                                {
                                    (win as SaleOrderSaveUC).ReturnProdDataTable(_dtTable, Cur_col, IsCloseNew, strSize);
                                }
                                else
                                {
                                    (win as SaleOrderSaveUC).ReturnProdDataTable(null, Cur_col, IsCloseNew, strSize);
                                }
                            }
                        }
                    }
                    else
                    {
                        // 기존
                        win = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName("SaleOrderSaveUC_SALE", true);
                        if (win != null)
                        {
                            if (!bCloseYn)
                            {
                                (win as SaleOrderSaveUC).ReturnProdDataTable(_dtTable, Cur_col, IsCloseNew, strSize);
                            }
                            else
                            {
                                (win as SaleOrderSaveUC).ReturnProdDataTable(null, Cur_col, IsCloseNew, strSize);
                            }
                        }
                    }
                    break;
                case "4":
                    // With the addon on, state "0" goes to the normal purchase-order panel and any
                    // other state goes to the foreign one.
                    if (GVar.ConfigDB.AddonAllalor)
                    {
                        if (sState_Win.Equals("0"))
                        {
                            win = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName("SaleOrderSaveUC_BUY", true);
                            if (win != null)
                            {
                                if (!bCloseYn)
                                {
                                    (win as SaleOrderSaveUC).ReturnProdDataTable(_dtTable, Cur_col, IsCloseNew, strSize);
                                }
                                else
                                {
                                    (win as SaleOrderSaveUC).ReturnProdDataTable(null, Cur_col, IsCloseNew, strSize);
                                }
                            }
                        }
                        else
                        {
                            win = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName("SaleOrderSaveUC_BUY_Foreign", true);
                            if (win != null)
                            {
                                if (!bCloseYn)
                                {
                                    (win as SaleOrderSaveUC).ReturnProdDataTable(_dtTable, Cur_col, IsCloseNew, strSize);
                                }
                                else
                                {
                                    (win as SaleOrderSaveUC).ReturnProdDataTable(null, Cur_col, IsCloseNew, strSize);
                                }
                            }
                        }
                    }
                    else
                    {
                        win = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName("SaleOrderSaveUC_BUY", true);
                        if (win != null)
                        {
                            if (!bCloseYn)
                            {
                                (win as SaleOrderSaveUC).ReturnProdDataTable(_dtTable, Cur_col, IsCloseNew, strSize);
                            }
                            else
                            {
                                (win as SaleOrderSaveUC).ReturnProdDataTable(null, Cur_col, IsCloseNew, strSize);
                            }
                        }
                    }
                    
                    break;
                case "5":
                    win = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName("StockMoveManageUC_", true);
                    if (win != null)
                    {
                        if (!bCloseYn)
                        {
                            (win as StockMoveManageUC).ReturnProdDataTable(_dtTable, Cur_col, IsCloseNew, strSize);
                        }
                        else
                        {
                            (win as StockMoveManageUC).ReturnProdDataTable(null, Cur_col, IsCloseNew, strSize);
                        }
                    }
                    break;
                case "6":
                    win = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName("EstimateSaveUC_", true);
                    if (win != null)
                    {
                        if (!bCloseYn)
                        {
                            (win as EstimateSaveUC).ReturnProdDataTable(_dtTable, Cur_col, IsCloseNew, strSize);
                        }
                        else
                        {
                            (win as EstimateSaveUC).ReturnProdDataTable(null, Cur_col, IsCloseNew, strSize);
                        }
                    }
                    break;
                case "7":
                    // Kind 7 goes to the first open PosWindow found and passes the POS window
                    // identifier instead of a column; the loop stops after that window.
                    foreach (Window wid in Application.Current.Windows)
                    {
                        if (wid.GetType() == typeof(PosWindow))
                        {
                            if (!bCloseYn)
                            {
                                (wid as PosWindow).ReturnProdDataTable(_dtTable, pos_win, strSize);
                            }
                            else
                            {
                                (wid as PosWindow).ReturnProdDataTable(null, pos_win, strSize);
                            }

                            break;
                        }
                    }
                    break;
                case "8":
                    win = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName("SaleSaveUC2_SALE", true);
                    if (win != null)
                    {
                        if (!bCloseYn)
                        {
                            (win as SaleSaveUC2).ReturnProdDataTable(_dtTable, Cur_col, IsCloseNew, strSize);
                        }
                        else
                        {
                            (win as SaleSaveUC2).ReturnProdDataTable(null, Cur_col, IsCloseNew, strSize);
                        }
                    }
                    break;
                case "9":
                    win = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName("SaleSaveUC2_BUY", true);
                    if (win != null)
                    {
                        if (!bCloseYn)
                        {
                            (win as SaleSaveUC2).ReturnProdDataTable(_dtTable, Cur_col, IsCloseNew, strSize);
                        }
                        else
                        {
                            (win as SaleSaveUC2).ReturnProdDataTable(null, Cur_col, IsCloseNew, strSize);
                        }
                    }
                    break;
                case "10":
                    // The inspection panel used depends on the connected database user or the
                    // Goldentr addon; when neither condition holds, nothing is delivered.
                    if (GVar.Db.DbUser.Equals("dbuser_alpha") || GVar.Db.DbUser.Equals("dbuser_beta"))
                    {
                        win = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName("SaleInspectionManageUC_", true);
                        if (win != null)
                        {
                            if (!bCloseYn)
                            {
                                (win as SaleInspectionManageUC).ReturnProdDataTable(_dtTable, strSize);
                            }
                            else
                            {
                                (win as SaleInspectionManageUC).ReturnProdDataTable(null, strSize);
                            }
                        }
                    }
                    else if (GVar.ConfigDB.AddonGoldentr)
                    {
                        win = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName("GoldenInspectionManageUC_", true);
                        if (win != null)
                        {
                            if (!bCloseYn)
                            {
                                (win as GoldenInspectionManageUC).ReturnProdDataTable(_dtTable, strSize);
                            }
                            else
                            {
                                (win as GoldenInspectionManageUC).ReturnProdDataTable(null, strSize);
                            }
                        }
                    }

                    break;
                case "11":
                    if (GVar.ConfigDB.AddonMarsaYn)
                    {
                        // Kind 11 hands the table to the caller's callback with column 0 and
                        // closeNew false, and passes _dtTable even when bCloseYn is true.
                        if (m_parms.OnResult != null)
                            m_parms.OnResult(_dtTable, 0, false, strSize);
                    }
                    break;

                case "12":
                    // Kinds 12 to 15 pass the table to ReturnSameProdDataTable, ignoring bCloseYn,
                    // the column, the close flag and the size.
                    win = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName("SaleSaveUC_SALE", true);
                    if (win != null)
                        (win as SaleSaveUC).ReturnSameProdDataTable(_dtTable);
                    break;

                case "13":
                    win = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName("SaleSaveUC_BUY", true);
                    if (win != null)
                        (win as SaleSaveUC).ReturnSameProdDataTable(_dtTable);

                    break;

                case "14":
                    win = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName("SaleSaveUC2_SALE", true);
                    if (win != null)
                        (win as SaleSaveUC2).ReturnSameProdDataTable(_dtTable);

                    break;

                case "15":
                    win = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName("SaleSaveUC2_BUY", true);
                    if (win != null)
                        (win as SaleSaveUC2).ReturnSameProdDataTable(_dtTable);

                    break;
            }
            // Both copies of the call type are cleared so a later SetMove does not deliver to the
            // same target again.
            m_helper.CallType = string.Empty;
            m_parms.sCallType = string.Empty;
        }

        #endregion

        #region SetMove에서 호출하는 함수

        /// <summary>
        /// Appends one picked row to SelectedDataTable, expanding sets by the same rules as
        /// single-select. It returns false on a null row, a missing key, a forbidden set or a
        /// failed expansion. DataSelect ignores the result, so the remaining rows are still
        /// processed.
        /// </summary>
        private bool SeletedDataImport(DataRowView rowv, int iType)
        {
            if (rowv == null)
                return false;

            double dqty;
            string key;
            int iSetYN = 0;
            // The lookup table depends on the source of the row: the current search result for a
            // live selection, and the combined table for a remembered one.
            DataTable findDatable; // iType : 1(현행화, 파인드 테이블), 2(즐겨찾기, 올 테이블)

            if (iType == 1)
            {
                findDatable = m_helper.m_dtTable;
            }
            else
            {
                findDatable = m_AllDataTable;
            }

            // The key is read from the row with the field named by m_dbObject.KeyField, the same
            // field Rows.Find is expected to match.
            key = rowv.Row[m_dbObject.KeyField].ToString();
            if (rowv.Row["set_yn"].ToString() == "0")
            {
                iSetYN = 0;
            }
            else if (rowv.Row["set_yn"].ToString() == "1")
            {
                iSetYN = 1;
            }
            else
            {
                // A set_yn other than "0" or "1" normally uses the BoxManage2 rules; when
                // mIsStockMoveBox is true it is handled as a set so only its child products are
                // taken.
                iSetYN = 2;    //  세트에서 여는 창일 경우 단품만 가져온다.             
                if (mIsStockMoveBox == true)
                {
                    iSetYN = 1;    //  이동창에서 세트상품 하위상품만 가져오려고 추가 
                }
            }

            // The qty must parse as a double or a FormatException ends the whole selection.
            dqty = double.Parse(rowv.Row["qty"].ToString());

            if (key == null)
            {
                MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                return false;
            }

            switch (iSetYN)
            {
                case 0:
                    // 수량을 살려서 넘어오는 경우 유지하고, 수량이 "-1" 넘어오면 수량을 다시 설정하도록 한다. 다른 부분에서 호출하는 곳은 "-1" 사용해주면 됨.
                    if (m_parms.IsAllowMultiSelect && m_parms.IsMultiQtyView)
                    {
                        ImportRow(findDatable, key, dqty);
                    }
                    else
                    {
                        ImportRow(findDatable, key, -1);
                    }
                    break;
                case 1:
                    // 세트 상품 체크 시
                    if (m_parms.IsProdSetMulti)
                    {
                        if (m_parms.IsProdSetNoSelect)
                        {
                            MessageBox.Show(Properties.Resources.Str03669 + "\n\n" + Properties.Resources.Str03708, Properties.Resources.Str01055);
                            return false;
                        }
                        // In multi-select m_iSet_Cnt is not reset first, so each set expanded here
                        // takes the next number. For example, two sets picked after a count of 0
                        // get set_cnt 1 and 2, which keeps their children grouped when
                        // DataSelectSet sorts.
                        if (!DataSelectSet(key, dqty))
                        {
                            return false;
                        }
                    }
                    else
                    {
                        if (m_parms.IsAllowMultiSelect && m_parms.IsMultiQtyView)
                        {
                            ImportRow(findDatable, key, dqty);
                        }
                        else
                        {
                            ImportRow(findDatable, key, -1);
                        }
                    }
                    break;
                default:
                    // 세트 상품 체크 시
                    if (m_parms.IsProdSetMulti_BoxManage2 && GVar.ConfigDB.AddonIsProdSetMulti_BoxManage2)
                    {
                        // A failed BoxManage2 expansion skips only this row; rows already imported
                        // stay in SelectedDataTable.
                        if (!DataSelectSet_BoxManage2(key, dqty))
                        {
                            return false;
                        }
                    }
                    else
                    {
                        if (m_parms.IsAllowMultiSelect && m_parms.IsMultiQtyView)
                        {
                            ImportRow(findDatable, key, dqty);
                        }
                        else
                        {
                            ImportRow(findDatable, key, -1);
                        }
                    }
                    break;
            }

            return true;
        }

        // 레코드 추가(< 6.1 하위 편의 호환성 제공)
        private void ImportRow(DataTable findDatable, string code, double _qty = -1)
        {
            // Find needs a primary key on findDatable. When a qty is given, it is written into the
            // source row itself, so the grid table keeps the new qty too.
            DataRow fr = findDatable.Rows.Find(code);
            if (_qty != -1 && fr != null)
            {
                fr["qty"] = _qty;
            }

            // Rows.Add with ItemArray copies values by position, so the source row's columns must
            // be in the same order as those of SelectedDataTable.
            if (fr != null && fr.Table.Rows.Count > 0)
            {
                m_helper.SelectedDataTable.Rows.Add(fr.ItemArray);
            }
            else
            {
                // When the code is not in the lookup table, the product is reloaded from the
                // database with the same select the search uses; the code is placed in the SQL as
                // it stands.
                string strSql = BaseClasses.ModProdFind_Quick.GetSqlSelect(m_parms, m_iOcode);
                strSql = strSql + " WHERE a.code = " + code;

                fr = GVar.Db.GetDataRow(strSql);
                // The fallback row gets a qty column added at the end, 0 (the grid's default) for
                // the -1 sentinel. ItemArray order then has to line up with the selected table.
                fr.Table.Columns.Add("qty", typeof(double));
                fr["qty"] = _qty == -1 ? 0 : _qty;

                m_helper.SelectedDataTable.Rows.Add(fr.ItemArray);
            }
        }

        #endregion
        #region 검색이 되지 않을 경우 추가 함수
        // 비어있는 데이터셋 불러오기
        private bool DataSelectEmpty()
        {
            // Builds a template result when the search matched nothing: one product row joined
            // with its detail, category and tax name, with qty and jqty set to 0.
            string strSql = string.Empty;
            strSql = "SELECT  a.*, b.*, c.* , d.comp_name as cust_buy_name, 0 as qty, 0 as jqty, h.name as tax_name, '' as maker_code_name, '0' as lastyn FROM product_m as a ";
            strSql += " INNER JOIN product_d as b ON a.code = b.pcode ";
            strSql += " INNER JOIN product_category as c on a.prod_cate_code = c.code ";
            strSql = strSql + " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " as h on a.tax_yn = h.code and h.cate_code = 4" + GMod.GetTransWhr("h");
            strSql += " LEFT JOIN customers as d on b.cust_buy_code_d = d.code ";

            string strWhere = string.Empty;
            // The filter keeps only the product whose code is 1, so at most one template row per
            // office is loaded.
            strWhere += " AND a.code = 1";

            // The office is the caller's Ocode when it is positive, otherwise the logged-in user's
            // office.
            if (m_parms.Ocode > 0)
            {
                strWhere += " AND b.ocode = " + m_parms.Ocode.ToString();
            }
            else
            {
                strWhere += " AND b.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            }

            m_helper.RefreshSheetCommon(strSql, strWhere, txtFind.Text, searchLimitBox, false, "", m_parms.IsAllowProdAddNew, "", "", null, false, false, false, false, true);

            // Without a template row the user is told and the window closes; the method still
            // returns true but leaves DialogResult and SelectedDataTable untouched.
            if(m_helper.m_dtTable.Rows.Count == 0)
            {
                MessageBox.Show(Properties.Resources.Str03671, Properties.Resources.Str01055);
                Close();
                return true;
            }

            DataRow dr = m_helper.m_dtTable.Rows[0];
            // The template gets qty 1 unless the caller asked for quantities that start at zero.
            if (m_parms.IsQtyDefaultZero == false) dr["qty"] = 1;

            // The search text becomes the product name, so the caller receives the typed name on
            // the template row.
            dr["name"] = txtFind.Text.ToString();
            // The edits are committed so the row copied below carries them as its current values.
            m_helper.m_dtTable.AcceptChanges();

            m_helper.SelectedDataTable = m_helper.m_dtTable.Clone();
            m_helper.SelectedDataTable.PrimaryKey = null;

            // Row handle 0 is the only row loaded, and its key finds the same row in m_dtTable.
            var key = m_helper.GetRowKey(0);
            m_helper.SelectedDataTable.ImportRow(m_helper.m_dtTable.Rows.Find(key));

            // This path returns through the dialog result instead of SetMove. Setting DialogResult
            // requires that the window was opened with ShowDialog; otherwise WPF throws
            // InvalidOperationException.
            DialogResult = true;
            Close();
            return true;
        }

        // 단품 셀렉트에서 거래처 상품 거래여부 체크
        private bool IsCustProdYN(int _Ccode)
        {
            // Returns true when at least one product link exists for the customer in the current
            // business mode, which is passed as its int value.
            string strSql = "select ccode from customer_x_product where ccode = " + _Ccode.ToString() + " AND biztype = " + ((int)m_parms.BizMode).ToString();

            if (GVar.Db.GetDataTable(strSql).Rows.Count == 0)
            {
                return false;
            }
            return true;
        }

        // 카테고리 거래 여부 체크
        private bool IsCustProdCateYN(int _Ccode)
        {
            // Returns true when the customer has at least one product-category link, whatever the
            // business mode.
            string strSql = "select nidx from customer_x_product_category where ccode = " + _Ccode.ToString();

            if (GVar.Db.GetDataTable(strSql).Rows.Count == 0)
            {
                return false;
            }
            return true;
        }

        // 세트 상품 불러오기(현행화)
        private bool DataSelectSet(string _sCode, double _dqty)
        {
            // Loads the child products of set _sCode for the office, sets each child's qty to the
            // set qty times its child_qty, tags it with child_seq and set_cnt, and appends it to
            // SelectedDataTable. The table is then sorted and replaced.
            DataTable dtTemp;

            string strSql = BaseClasses.ModProdFind_Quick.GetSqlSelect(m_parms, m_iOcode);

            strSql = strSql + " where a.code in (select ps.child_pcode from product_set as ps where ps.parent_pcode = " + _sCode + ")";

            if (m_parms.Ocode > 0)
            {
                strSql = strSql + " AND b.ocode = " + m_parms.Ocode.ToString();
            }
            else
            {
                strSql = strSql + " AND b.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            }

            dtTemp = GVar.Db.GetDataTable(strSql);
            // A set with no child rows for the office returns false and adds nothing.
            if (dtTemp.Rows.Count == 0)
            {
                return false;
            }

            string _stemp;
            if (dtTemp != null)
            {
                // The qty column is added without a check, so the select must not already return a
                // qty column or Columns.Add throws DuplicateNameException.
                DataColumn dc = new DataColumn("qty", typeof(double));
                dc.DefaultValue = 0;
                dtTemp.Columns.Add(dc);

                dc = new DataColumn("child_seq", typeof(int));
                dc.DefaultValue = 0;
                if (dtTemp.Columns.Contains(dc.ColumnName) == false)
                {
                    dtTemp.Columns.Add(dc);
                }

                DataColumn dc2 = new DataColumn("child_seq", typeof(int));
                dc2.DefaultValue = 0;
                // The same columns are added to the result table so imported children keep their
                // order values; rows already in it take the default 0.
                if (m_helper.SelectedDataTable.Columns.Contains(dc2.ColumnName) == false)
                {
                    m_helper.SelectedDataTable.Columns.Add(dc2);
                }

                dc = new DataColumn("set_cnt", typeof(int));
                dc.DefaultValue = 0;
                if (dtTemp.Columns.Contains(dc.ColumnName) == false)
                {
                    dtTemp.Columns.Add(dc);
                }

                DataColumn dc3 = new DataColumn("set_cnt", typeof(int));
                dc3.DefaultValue = 0;
                if (m_helper.SelectedDataTable.Columns.Contains(dc3.ColumnName) == false)
                {
                    m_helper.SelectedDataTable.Columns.Add(dc3);
                }
            }

            // The counter goes up once per set, and every child of this set gets the same value.
            m_iSet_Cnt++;

            for (int i = 0; i < dtTemp.Rows.Count; i++)
            {
                _stemp = "";
                DataRow dr2 = dtTemp.Rows[i];
                // The child code must parse as an int; the link row supplies how many of this
                // child make up one set and where it sits in the set.
                strSql = "select ps.child_qty, ps.child_seq, 0 AS set_cnt from product_set as ps where ps.parent_pcode = " + _sCode + " and child_pcode = " + int.Parse(dr2["code"].ToString()).ToString();

                DataRow dr = GVar.Db.GetDataRow(strSql);
                if (dr != null)
                {
                    _stemp = dr["child_qty"].ToString();
                    // For example, selecting 2 of a set whose link lists child_qty 3 gives the
                    // child a qty of 6.
                    dr2["qty"] = _dqty * GMod.ConvertToDouble(_stemp);

                    dr2["child_seq"] = dr["child_seq"].ToString();

                    dr2["set_cnt"] = m_iSet_Cnt;
                }
                dr.Table.Dispose();

                m_helper.SelectedDataTable.ImportRow(dr2);
            }

            if (m_helper.SelectedDataTable.Rows.Count > 0)
            {
                // Sorting on set_cnt and then child_seq puts plain rows (set_cnt 0) first and each
                // set's children together in sequence. For example, a plain row followed by a set
                // whose children have seq 2 and 1 comes out as plain, seq 1, seq 2.
                m_helper.SelectedDataTable.DefaultView.Sort = "set_cnt, child_seq";
                // ToTable(true) keeps only distinct rows and builds a new table, so identical rows
                // merge and any earlier reference to SelectedDataTable no longer points at the
                // result.
                m_helper.SelectedDataTable = m_helper.SelectedDataTable.DefaultView.ToTable(true);
            }

            
            return true;
        }

        // 세트 상품 불러오기(완제품 관리 2)
        private bool DataSelectSet_BoxManage2(string _sCode, double _dqty)
        {
            DataTable dtTemp;

            string strSql = BaseClasses.ModProdFind_Quick.GetSqlSelect(m_parms, m_iOcode);
            // The join on product_set limits the select to products that are children of the set.
            strSql += @"  INNER JOIN product_set as s ON (s.child_pcode = a.code )";
            strSql = strSql + " WHERE s.parent_pcode = " + _sCode;

            if (m_parms.Ocode > 0)
            {
                strSql = strSql + " AND b.ocode = " + m_parms.Ocode.ToString();
            }
            else
            {
                strSql = strSql + " AND b.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            }

            dtTemp = GVar.Db.GetDataTable(strSql);
            if (dtTemp.Rows.Count == 0)
            {
                // No child rows for the office means false; the caller then either nulls the
                // result or skips this row.
                return false;
            }

            string _stemp;
            if (dtTemp != null)
            {
                DataColumn dc = new DataColumn("qty", typeof(double));
                dc.DefaultValue = 0;
                dtTemp.Columns.Add(dc);
            }

            for (int i = 0; i < dtTemp.Rows.Count; i++)
            {
                _stemp = "";
                DataRow dr2 = dtTemp.Rows[i];
                strSql = "select ps.child_qty from product_set as ps where ps.parent_pcode = " + _sCode + " and child_pcode = " + int.Parse(dr2["code"].ToString()).ToString();
                // An empty scalar result is treated as a factor of 1, so a set qty of 2 gives each
                // such child a qty of 2.
                _stemp = GVar.Db.ExecuteScalar(strSql).ToString();
                if (_stemp == "")
                {
                    _stemp = "1";
                }
                dr2["qty"] = _dqty * double.Parse(_stemp);
                // Unlike DataSelectSet, children are appended in query order with no set_cnt,
                // sorting or de-duplication.
                m_helper.SelectedDataTable.ImportRow(dr2);
            }
            return true;
        }
        #endregion
        #region 완제품 신규 등록
        /// <summary>
        /// Opens the new-product dialog owned by this window and prefilled with the search text.
        /// When a category is selected in the combo it presets the matching level-2 category. If
        /// the user saves, the new product's row is refreshed into the grid; a cancel returns
        /// false.
        /// </summary>
        private bool DataAdd()
        {
            string strSql = string.Empty, cateTemp = string.Empty;

            ProductSaveWindow prodmod = new ProductSaveWindow(SaveMode.ADDNEW)
            {
                Owner = this
            };
            prodmod.txtName.Text = m_parms.FindText;

            if (cmbProduct.SelectedIndex > 0)
            {
                strSql = "SELECT a.code FROM product_category AS a";
                // Backslashes and single quotes in the combo value are doubled before it is placed
                // inside the quoted SQL literal.
                strSql += @" WHERE a.code2 = '" + cmbProduct.SelectedValue?.ToString().Replace("\\", "\\\\").Replace("'", "''") + "'";
                strSql += @" AND a.lv = 2";
                cateTemp = GVar.Db.ExecuteScalar(strSql);

                // An empty result leaves the dialog's category unset; a non-empty one must parse
                // as an int.
                if (cateTemp != "")
                {
                    prodmod.Cate_code = int.Parse(cateTemp);
                }
            }

            // ShowDialog returns a nullable bool, so both false and null count as a cancel.
            if (prodmod.ShowDialog() != true)
            {
                return false;
            }

            string sCode = prodmod.Code;
            // The code assigned by the dialog is used to load the new product's row into the grid
            // in add mode.
            RefreshSheetRow(sCode, SaveMode.ADDNEW);
            return true;
        }
        #endregion
    }
}
