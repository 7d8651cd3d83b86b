/*
 * Drives the customer receivable/payable balance screen: grid cell events, filter and option
 * handlers, and the month-split balance columns. Double-clicking a cell opens a related screen
 * chosen by the clicked column, reusing an open panel with the same tag when one exists. Most
 * filter handlers save their choice in m_cfgForm, and some also call RefreshSheet. For a month
 * split, DispPrevMonText must run first, because it sets m_sPrevFromDate and m_sPrevToDate;
 * GetMonRecv then reads monthly receipts from that start, and CalculateBalance adds sales from
 * m_PreTable and subtracts receipts into pre_bal_N columns. MakeMergeKey, BuildIndex and GetDec
 * key and read rows by code (plus gcode when isChecked[7]), and SortMergedMainTable reorders
 * m_dtTable afterwards.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using MjLib;

using J3Main.Modules;
using J3Main.DbObject;
using J3Main.Properties;

using DevExpress.Xpf.Grid;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using DevExpress.Xpf.Editors;
using Cursors = System.Windows.Input.Cursors;

namespace J3Main
{
    /// <summary>
    /// CustomerBalanceReportUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CustomerBalanceReportUC : MdiChildCommon
    {
        /// <summary>
        /// Supplies the value of the unbound auto-price column. It acts only when the grid is
        /// reading data, the add-on flag is on and the license register ID equals the literal; in
        /// every other case e.Value is left untouched.
        /// </summary>
        private void dataGrid1_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            if (e.IsGetData && GVar.ConfigDB.AddonLebj6307 && GVar.License.RegisterID == "alrovex")
            {
                if (e.Column == col_valvoza_autopricedc_name) //자동단가채번여부
                {
                    // The cell shows an empty string unless the source field holds exactly 1, so
                    // DBNull, 0 and any other number all display blank.
                    string sAutoprice = string.Empty;

                    // The DBNull test must come first, because Convert.ToInt32 throws
                    // InvalidCastException on DBNull.Value.
                    if (e.GetListSourceFieldValue("valvoza_autopricedc") != System.DBNull.Value)
                    {
                        if (Convert.ToInt32(e.GetListSourceFieldValue("valvoza_autopricedc")) == 1)
                        {
                            sAutoprice = "적용";
                        }
                    }

                    e.Value = sAutoprice;
                }


            }
        }

        /// <summary>
        /// Opens a related screen for the focused row, chosen by the field name of the
        /// double-clicked column. Non-left buttons are ignored, and so are clicks whose hit info
        /// has no column.
        /// </summary>
        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Left)
            {
                return;
            }

            if (e.HitInfo.Column == null)
            {
                return;
            }

            string sPanelName = string.Empty;
            // The suffix keeps buy and sale instances of the same screen apart as panel tags, e.g.
            // "RecvPayReportUC_BUY" versus "RecvPayReportUC_SALE".
            string sBizMode = m_BizMode == BizMode.BUY ? "_BUY" : "_SALE";
            // The customer code and name are read from the focused row, not from e.HitInfo, and
            // every branch below indexes this row.
            var drv = dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView;
            // Set by the default case and by the sup_amt case when the web link add-on is off;
            // when true, the type report is opened after the switch.
            bool bBalanceReport = false;
            MainWindow mainWindow = (MainWindow)Application.Current.MainWindow;

            switch (e.HitInfo.Column.FieldName)
            {
                case "recv":		// 수금
                    sPanelName = "RecvPayReportUC" + sBizMode;
                    RecvPayReportUC ucRecvPayReport = null;
                    // An open panel found by tag is refreshed in place with true as the third
                    // argument. Otherwise a new instance is refreshed with false and then shown,
                    // so only one panel per tag is used.
                    ucRecvPayReport = mainWindow.GetPanelByTagName(sPanelName, true) as RecvPayReportUC;
                    if (ucRecvPayReport == null)
                    {
                        ucRecvPayReport = new RecvPayReportUC(m_BizMode);
                        ucRecvPayReport.RefreshSheetFromCustomerBalance(drv["code"].ToString(), drv["comp_name"].ToString(), false, cmbOffice.SelectedValue.ToString(), dtpDate.SelectedDate1, dtpDate.SelectedDate2);
                        mainWindow.MdiChildShow(ucRecvPayReport);
                    }
                    else
                    {
                        ucRecvPayReport.RefreshSheetFromCustomerBalance(drv["code"].ToString(), drv["comp_name"].ToString(), true, cmbOffice.SelectedValue.ToString(), dtpDate.SelectedDate1, dtpDate.SelectedDate2);
                    }
                    break;

                case "remainamount":	// 원장
                    sPanelName = "CustomerLedgerReportUC" + sBizMode;
                    CustomerLedgerReportUC ucCustomerLedgerReport = null;
                    ucCustomerLedgerReport = mainWindow.GetPanelByTagName(sPanelName, true) as CustomerLedgerReportUC;
                    if (ucCustomerLedgerReport == null)
                    {
                        // With this add-on the ledger is built with the customer's own office
                        // code, read from customers; without it, -1 is passed.
                        if(GVar.ConfigDB.AddonMarsaYn)
                        {
                            string sOcodeSql = string.Empty;
                            string sOCode = string.Empty;
                            
                            // Looks up the office code of the customer in the focused row.
                            sOcodeSql = $@"SELECT a.ocode FROM customers AS a WHERE a.code = {drv["code"].ToString()}";
                            sOCode = GVar.Db.ExecuteScalar(sOcodeSql, true);
                            // An empty scalar result maps to -1, the same value used when the
                            // add-on is off, so int.Parse always receives a number here.
                            if(sOCode == "")
                            {
                                sOCode = "-1";
                            }
                            ucCustomerLedgerReport = new CustomerLedgerReportUC(m_BizMode, int.Parse(sOCode));
                        }
                        else
                        {
                            ucCustomerLedgerReport = new CustomerLedgerReportUC(m_BizMode, -1);
                        }
                        ucCustomerLedgerReport.RefreshSheetFromCustomerBalance(drv["code"].ToString(), drv["comp_name"].ToString(), false, dtpDate.SelectedDate1, dtpDate.SelectedDate2);
                        mainWindow.MdiChildShow(ucCustomerLedgerReport);
                    }
                    else
                    {
                        ucCustomerLedgerReport.RefreshSheetFromCustomerBalance(drv["code"].ToString(), drv["comp_name"].ToString(), true, dtpDate.SelectedDate1, dtpDate.SelectedDate2);
                    }
                    break;

                // The code and name columns open the customer edit dialog instead of a report; the
                // grid is reloaded only when the dialog returns true.
                case "code1":
                case "code2":
                case "comp_name":	// 수정
                case "comp_alias":	// 수정
                    bool? bRes = new CustomersSaveWindow(SaveMode.EDIT, false) { Code = drv["code"].ToString(), Owner = this.Owner, BizType = m_BizMode }.ShowDialog();
                    if (bRes == true)
                    {
                        RefreshSheet(false);
                    }
                    break;

                // With the web link add-on, opens sale slip entry for today with this customer
                // preset; without it, this column falls back to the type report like the default
                // case.
                case "sup_amt":     // 매출금액 -> 매출내역 클릭 시 매출전표 등록으로 이동
                    if (GVar.ConfigDB.AddonWeblink)
                    {
                        DateTime _dealdate = DateTime.Today;
                        SaleSaveUC saveMDIChildForm = new SaleSaveUC(m_BizMode);
                        // A null result aborts. A result identical to the new instance receives
                        // its arguments through SetArgs. A different instance is an already open
                        // screen, so DoNewSlip starts a new slip on it directly.
                        SaleSaveUC saveUC = mainWindow.MdiChildShow(saveMDIChildForm, false, true) as SaleSaveUC;
                        if (saveUC == null)
                        {
                            return;
                        }

                        if (saveUC == saveMDIChildForm)
                        {
                            //전표 신규등록
                            Dictionary<string, object> args = new Dictionary<string, object>();
                            args.Add("dealdate", _dealdate);
                            // int.Parse throws FormatException if the code cell is not a plain
                            // integer.
                            args.Add("custcode", int.Parse(drv["code"].ToString()));
                            args.Add("custname", drv["comp_name"].ToString());
                            saveUC.SetArgs(args);
                        }
                        else
                        {
                            //이상한 상황
                            saveUC.DoNewSlip(_dealdate, int.Parse(drv["code"].ToString()), drv["comp_name"].ToString());
                        }
                    }
                    else
                    {
                        bBalanceReport = true;
                    }
                    break;

                default:
                    bBalanceReport = true;
                    break;
            }

            // Opens or refreshes BuySaleTypeReportUC for the row's customer, the selected office
            // and the date range, passing three empty extra filters. The reuse rule is the same as
            // in the cases above.
            if (bBalanceReport)
            {
                sPanelName = "BuySaleTypeReportUC" + sBizMode;
                BuySaleTypeReportUC ucBalanceReport = null;
                ucBalanceReport = mainWindow.GetPanelByTagName(sPanelName, true) as BuySaleTypeReportUC;
                if (ucBalanceReport == null)
                {
                    ucBalanceReport = new BuySaleTypeReportUC(m_BizMode);
                    ucBalanceReport.RefreshSheetFromCustomerBalance(drv["code"].ToString(), drv["comp_name"].ToString(), false, cmbOffice.SelectedValue.ToString(), dtpDate.SelectedDate1, dtpDate.SelectedDate2, "", "", "");
                    mainWindow.MdiChildShow(ucBalanceReport);
                }
                else
                {
                    ucBalanceReport.RefreshSheetFromCustomerBalance(drv["code"].ToString(), drv["comp_name"].ToString(), true, cmbOffice.SelectedValue.ToString(), dtpDate.SelectedDate1, dtpDate.SelectedDate2, "", "", "");
                }
            }
        }

        /// <summary> 거래처코드 조회 후 </summary>
        private void fbCustomersBuy_AfterFind(object sender, bool succ)
        {
            // The project lookup depends on the customer, so after a customer search the project
            // field is cleared and its CCode parameter is set to the found code. This runs whether
            // or not succ is true.
            if (GVar.ConfigDB.AddonProjectManage)
            {
                fbProject.ClearTextAndCode();
                m_parm_project.CCode = fbCustomersBuy.GetCodeToInt(0);
                fbProject.Parms = m_parm_project;
            }
        }

        /// <summary> 옵션 버튼 클릭 </summary>
        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            // The delay-day basis is read before the dialog so that a change can be detected once
            // the dialog closes.
            string sGetter = m_cfgForm.GetValue("미수_미불금현황_지연일계산기준", "0");
            CustomerBalanceOptionWindow option = new CustomerBalanceOptionWindow(m_cfgForm);
            option.Owner = Window.GetWindow(this);
            option.ShowDialog();

            // isChecked is replaced by the dialog's array. Index 7 turns on grouping by gcode in
            // GetMonRecv, CalculateBalance, MakeMergeKey and SortMergedMainTable, and it is forced
            // off here without the project add-on.
            isChecked = option.GetCheckValue();         //옵션설정한 값 가져오기
            // isOption[0] equal to 2 makes DispPrevMonText use the alternative month-column header
            // text.
            isOption[0] = int.Parse(m_cfgForm.GetValue("미수_미불금현황_개월분할시조회방법", "0"));

            if (!GVar.ConfigDB.AddonProjectManage)
            {
                isChecked[7] = false;
            }

            // An immediate refresh happens only when the web link add-on is off and the delay-day
            // basis changed; other option changes take effect on the next query.
            if (!GVar.ConfigDB.AddonWeblink)
            {
                if (sGetter != m_cfgForm.GetValue("미수_미불금현황_지연일계산기준", "0"))
                {
                    RefreshSheet(false);
                }
            }

            dataGrid1.Focus();
        }

        /// <summary> 초기 포커싱 및 권한 </summary>
        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            // Closes the screen right after it renders if the user lacks view/use rights for this
            // screen type and biz mode.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, m_BizMode.ToString(), AuthorityType.VIEW_OR_USE, false, true, true))
            {
                base.Close();
                return;
            }

            dtpDate.Focus();
        }

        private void fbEmployees_AfterFind(object sender, bool succ)
        {

        }

        /// <summary> 정렬 구분 </summary>
        private void cmbOrderBY_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // RemovedItems is empty when the first selection is set, for example during load, so
            // nothing is saved or refreshed then. The same guard is used by the other combo
            // handlers.
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            // The order index is saved before the refresh; SortMergedMainTable also reads
            // cmbOrderBY directly.
            m_cfgForm.SetValue("미수금현황_정렬구분", cmbOrderBY.SelectedIndex.ToString());
            RefreshSheet(false);
        }

        private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            // Fills the customer info panel from the focused row, skipping when the table is empty
            // or the focus was cleared.
            if (m_dtTable == null || m_dtTable.Rows.Count < 1)
            {
                return;
            }

            if (e.NewItem == null)
            {
                return;
            }

            txtCompName.Text = dataGrid1.GetCellValue(dataview.FocusedRowHandle, "comp_name").ToString();

            string sTel = "T: ";
            string sHp = "H: ";            
            string sFax = "F: ";

            sTel += dataGrid1.GetCellValue(dataview.FocusedRowHandle, "telno").ToString();
            sHp  += dataGrid1.GetCellValue(dataview.FocusedRowHandle, "hpno").ToString();           
            sFax += dataGrid1.GetCellValue(dataview.FocusedRowHandle, "faxno").ToString();

            // The result has the form "T: <telno>, H: <hpno>, F: <faxno>"; prefixes are kept even
            // when a value is empty.
            txtTelFax.Text = sTel + ", " + sHp + ", " + sFax;
            txtCeoName.Text           = dataGrid1.GetCellValue(dataview.FocusedRowHandle, "ceo_name").ToString();
            txtAddress.Text           = dataGrid1.GetCellValue(dataview.FocusedRowHandle, "address").ToString();
        }

        /// <summary> 전체/부가세포함 </summary>
        private void cmbType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }
        }

        /// <summary> 사업장 선택 이벤트 </summary>
        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            // Changing the office updates the customer and employee lookup parameters so later
            // lookups use the new office code; it does not refresh the grid.
            m_parm.Ocode = int.Parse(cmbOffice.SelectedValue.ToString());      // 거래처 코드도움의 파라미터 값도 변경
            fbCustomersBuy.Parms = m_parm;                              // 거래처 코드도움의 파라미터 값을 세팅

            m_param_Employees.Ocode = (int)cmbOffice.SelectedValue;      // 담당자 코드도움의 파라미터 값도 변경
            fbEmployees.Parms = m_param_Employees;                       // 담당자 코드도움의 파라미터 값을 세팅
        }

        /// <summary> 개월분할 </summary>
        private void cmbDivide_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //개월분할시 개월순서대로 보이게 하는 작업, 조건에 맞는 컬럼만 보이게 설정하기
            int iTemp = 0;
            int iIndex = 0;

            // The selected index equals the number of month columns shown: index 3 shows
            // pre_bal_1..pre_bal_3 and hides pre_bal_4..pre_bal_18.
            iIndex = int.Parse(cmbDivide.SelectedIndex.ToString());

            // All 18 columns are unhidden first, then the loop below hides those above the index,
            // so the visible set always matches the current index.
            for (int i = 1; i <= 18; i++)
            {
                dataGrid1.SetColumnHidden("pre_bal_" + i.ToString(), false);
                iTemp++;
            }

            for (int i = 18; i > iIndex; i--)
            {
                dataGrid1.SetColumnHidden("pre_bal_" + i.ToString(), true);
            }

            // Headers and the previous date range are recomputed even on the initial selection,
            // but the refresh and the save run only on a user change.
            DispPrevMonText();

            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            // The grid is refreshed before the new index is saved to m_cfgForm.
            RefreshSheet(false);
            m_cfgForm.SetValue("미수금현황_개월분할", cmbDivide.SelectedIndex.ToString());
        }

        /// <summary>
        /// 개월분할에 맞춰 생성된 전월미수금 텍스트를 지워서 다시 그림
        /// </summary>
        private void DispPrevMonText()
        {
            // Index 0 means no split, so the previous range is the selected range itself.
            // Otherwise the range ends the day before the start date and begins on the first of an
            // earlier month.
            if (cmbDivide.SelectedIndex == 0)
            {
                m_sPrevFromDate = dtpDate.Text1;
                m_sPrevToDate = dtpDate.Text2;
            }
            else
            {
                m_sPrevToDate = GMod.AddDay(Convert.ToDateTime(dtpDate.Text1), -1, "yyyy-MM-dd");

                int iMon = cmbDivide.SelectedIndex;
                
                // A start date after day 1 means its own month is partly before the start and
                // counts as one of the split months. With a start on day 15 of month M and index
                // 3: iMon is 2, the range runs from the 1st of M-2 to day 14 of M, and the columns
                // are M-2, M-1 and M. A start on day 1 with index 3 gives M-3 to M-1.
                if (Convert.ToDateTime(dtpDate.Text1).Day > 1)
                {
                    iMon = cmbDivide.SelectedIndex - 1;
                }

                m_sPrevFromDate = Convert.ToDateTime(dtpDate.Text1).AddMonths(-iMon).ToString("yyyy-MM") + "-01";

                // Each header is the column's month number, followed by a resource text and then a
                // buy or sale text chosen by m_BizMode, or the alternative text when isOption[0]
                // is 2.
                for (int i = 0; i < cmbDivide.SelectedIndex; i++)
                {
                    if (isOption[0] != 2)
                    {
                        dataGrid1.Columns["pre_bal_" + (i + 1).ToString()].Header = Convert.ToDateTime(m_sPrevFromDate).AddMonths(i).Month.ToString() + Properties.Resources.Str05515 + ((int)m_BizMode == 0 ? Properties.Resources.Str04942 : Properties.Resources.Str01957);
                    }
                    else
                    {
                        dataGrid1.Columns["pre_bal_" + (i + 1).ToString()].Header = Convert.ToDateTime(m_sPrevFromDate).AddMonths(i).Month.ToString() + Properties.Resources.Str05515 + Properties.Resources.Str01099;
                    }
                }
            }
        }

        /// <summary> 미수금/미불금 계산 </summary>
        /// <param name="bPreSale"> 전표조회 인지? </param>
        /// <param name="dtRecv"> 입금 조회 안 한다면.. </param>
        private void CalculateBalance(bool bPreSale, DataTable dtRecv)
        {
            // For each main row, fills pre_bal_1..pre_bal_N, where N is the cmbDivide index. Each
            // column is the previous column plus that month's sales minus that month's receipts.
            // remainamount gains every matched sale but no receipts.
            string sPreBal = string.Empty;
            double dRemainAmt;
            double dPreBalAmt;

            foreach (DataRow drc in m_dtTable.Rows)
            {
                dRemainAmt = 0;
                // i is the month offset from m_sPrevFromDate, so DispPrevMonText must have set
                // that field for the current selection before this runs.
                for (int i = 0; i < cmbDivide.SelectedIndex; i++)
                {
                    dPreBalAmt = 0;
                    // The source column is pre_bal for the first month and the column written in
                    // the previous pass afterwards, which carries the balance forward. Example:
                    // pre_bal 100, month 0 with sales 50 and receipts 20 gives pre_bal_1 130;
                    // month 1 with receipts 30 gives pre_bal_2 100.
                    sPreBal = "pre_bal";
                    if (i > 0)
                    {
                        sPreBal = "pre_bal_" + i.ToString();
                    }

                    /// 매출
                    if (bPreSale)
                    {
                        DataRow[] drs = null;
                        // With project grouping, both customer and gcode must match, so each row
                        // gets only its own project's amounts.
                        if (isChecked[7])
                        {
                            drs = m_PreTable.Select("ccode=" + drc["code"]?.ToString() + " AND gcode=" + drc["gcode"]?.ToString());
                        }
                        else
                        {
                            drs = m_PreTable.Select("ccode=" + drc["code"]?.ToString());
                        }
                        for (int j = 0; j < drs.Length; j++)
                        {
                            DateTime dtFrom = Convert.ToDateTime(m_sPrevFromDate);
                            DateTime dtTo = Convert.ToDateTime(drs[j]["mon"].ToString() + "-01");

                            // Whole-month distance from the range start to the row's "yyyy-MM"
                            // month. A start in month 11 and a row in month 1 of the next year
                            // gives 12*1 + (1-11) = 2. Rows whose distance falls outside 0..N-1
                            // never match any column.
                            int iMonths = 12 * (dtTo.Year - dtFrom.Year) + (dtTo.Month - dtFrom.Month);

                            if (i == iMonths)
                            {
                                dPreBalAmt += Convert.ToDouble(drs[j]["tot_amt"].ToString());
                                dRemainAmt += Convert.ToDouble(drs[j]["tot_amt"].ToString());
                            }
                        }
                    }

                    /// 수금
                    if (dtRecv != null && dtRecv.Rows.Count > 0)
                    {
                        DataRow[] drs = null;
                        if (isChecked[7])
                        {
                            drs = dtRecv.Select("ccode=" + drc["code"]?.ToString() + " AND gcode=" + drc["gcode"]?.ToString());
                        }
                        else
                        {
                            drs = dtRecv.Select("ccode=" + drc["code"]?.ToString());
                        }
                        for (int j = 0; j < drs.Length; j++)
                        {
                            DateTime dtFrom = Convert.ToDateTime(m_sPrevFromDate);
                            DateTime dtTo = Convert.ToDateTime(drs[j]["mon"].ToString() + "-01");

                            int iMonths = 12 * (dtTo.Year - dtFrom.Year) + (dtTo.Month - dtFrom.Month);

                            if (i == iMonths)
                            {
                                dPreBalAmt -= Convert.ToDouble(drs[j]["tot_amt"].ToString());
                            }
                        }
                    }

                    string sColumnName = "pre_bal_" + (i + 1).ToString();
                    // The source column's string form is parsed as a double and the month's net
                    // amount is added to it.
                    drc[sColumnName] = Convert.ToDouble(drc[sPreBal].ToString()) + dPreBalAmt;
                }
                // Adds the total of the split months' sales to the row's existing remainamount.
                drc["remainamount"] = Convert.ToDouble(drc["remainamount"].ToString()) + dRemainAmt;
            }
        }

        /// <summary> 월별 입금액 불러오기 </summary>
        private DataTable GetMonRecv(string sDateTo)
        {
            // Builds a query that sums receipts per customer (and gcode when grouped) per month,
            // from m_sPrevFromDate to sDateTo, applying the same customer filters as the screen.
            string sQuery = string.Empty;
            // Each join below ends with ")", so one "(" is added here for every join. With the
            // office-director add-on and one category, the SQL reads "FROM ((( receive AS s INNER
            // JOIN customers ...) INNER JOIN office_x_office ...) INNER JOIN customer_category
            // ...)".
            string sClose = "(";
            // tot_amt adds amount, dc and usepoint; LEFT(dealdate, 7) yields the "yyyy-MM" month
            // key that CalculateBalance parses.
            sQuery += " SELECT s.ccode, IFNULL(SUM(s.amount + s.dc + s.usepoint), 0) AS tot_amt, LEFT(s.dealdate, 7) AS mon";
            if (isChecked[7])
            {
                sQuery += ", s.gcode";
            }
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                sClose += "(";
            }
            if (cmbCustomerCategory.SelectedIndex > 0)
            {
                sClose += "(";
            }
            if (cmbCustomerCategory2.SelectedIndex > 0)
            {
                sClose += "(";
            }
            if (cmbCustomerCategory3.SelectedIndex > 0)
            {
                sClose += "(";
            }

            sQuery += string.Format(" FROM {0} receive AS s", sClose);
            sQuery += " INNER JOIN customers AS c ON (s.ccode = c.code))";
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                sQuery += " INNER JOIN office_x_office as ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
            }

            if (cmbCustomerCategory.SelectedIndex > 0)
            {
                sQuery += " INNER JOIN customer_category AS cc1 ON (c.cust_cate_code = cc1.code))";
            }
            if (cmbCustomerCategory2.SelectedIndex > 0)
            {
                sQuery += " INNER JOIN customer_category2 AS cc2 ON (c.cust_cate2_code = cc2.code))";
            }
            if (cmbCustomerCategory3.SelectedIndex > 0)
            {
                sQuery += " INNER JOIN customer_category3 AS cc3 ON (c.cust_cate3_code = cc3.code))";
            }


            // Both arguments are strings, and a format specifier is ignored for strings, so the
            // values are inserted exactly as given; m_sPrevFromDate is already in "yyyy-MM-dd"
            // form.
            sQuery += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", m_sPrevFromDate, sDateTo);

            // A multi-code selection wins. ResultMutiCode holds a condition fragment appended
            // right after c.code; otherwise a single Code gives an equality test, and no code
            // gives no customer filter.
            if (fbCustomersBuy.ResultMutiCode ==  "" || fbCustomersBuy.ResultMutiCode == null)           
            {
                if (!fbCustomersBuy.Code.Equals(string.Empty) && fbCustomersBuy.Code != null)
                {
                    sQuery += string.Format(" AND c.code = {0}", fbCustomersBuy.Code);
                }
            }
            else
            {
                sQuery += string.Format(" AND c.code {0}", fbCustomersBuy.ResultMutiCode);
            }
            

            if (GVar.ConfigDB.AddonWeblink)
            {
                if (chkSettlementDay.IsChecked == true)  // 결제일 여부 조건 추가(직영연합 웹 전용)
                {
                    int iSettlementDay = 0;
                    // Non-numeric day text leaves iSettlementDay at 0, so the filter then matches
                    // settlement_day 0.
                    int.TryParse(txtSettlementDay.Text, out iSettlementDay);
                    sQuery = sQuery + " AND c.settlement_day = " + iSettlementDay.ToString();
                }

                if (chkPayment_Cycle.IsChecked == true)  // 결제주기 (직영연합 웹 전용)
                {
                    // Combo index 0 applies no filter; index k filters payment_cycle = k - 1.
                    if (cmbPayment_Cycle.SelectedIndex > 0)
                    {
                        sQuery += " AND c.payment_cycle = " + (cmbPayment_Cycle.SelectedIndex - 1).ToString();
                    }
                }
            }

            //사업장에 따라...
            if (cmbOffice.SelectedIndex > 0)
            {
                // The office filter on customers also admits customers whose custshare flag is
                // set.
                sQuery += string.Format(" AND (c.ocode = {0} OR c.custshare = true)", cmbOffice.SelectedValue);
            }

            // The option restricts results to the exact biztype; without it, customers with
            // biztype 2 are included as well.
            if (isChecked[2] == true)       // 매입/매출 구분에 따라...
            {
                sQuery += " AND c.biztype = " + (int)(m_BizMode);
            }
            else
            {
                sQuery += " AND (c.biztype = " + 2.ToString() + " OR c.biztype = " + (int)(m_BizMode) + ")";
            }

            if (isChecked[3] == true)       // 숨김제외 옵션에 따라...
            {
                sQuery += " AND c.hidden = 0";
            }

            //담당자 필터에 따라..
            switch (cmbCharge.SelectedIndex)
            {
                case 0:                     // 매출담당일 때..
                    if (fbEmployees.Code != string.Empty)
                    {
                        sQuery += " AND c.charge_code";
                    }
                    break;
                case 1:                     // 매입담당일 때..
                    if (fbEmployees.Code != string.Empty)
                    {
                        sQuery += " AND c.charge_code2";
                    }
                    break;
            }

            if (fbEmployees.Code != string.Empty)
            {
                if (fbEmployees.ResultMutiCode == "" || fbEmployees.ResultMutiCode == null)
                {
                    if (!fbEmployees.Code.Equals(string.Empty) && fbEmployees.Code != null)
                    {
                        sQuery += " = " + fbEmployees.Code;
                    }
                }
                else
                {
                    sQuery += " " + fbEmployees.ResultMutiCode;
                }

            }

            /// 권한체크 - 담당거래처만 보기... Hide 여부 체크
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                if (!GVar.Auth.IsEnabledTotalCustomerYn)
                {
                    sQuery += string.Format(" AND c.charge_code = {0}", GVar.LoginUser.UserCode);
                }
            }
            else
            {
                if (GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", AuthorityType.VIEW_OR_USE, false, true) == false)
                {
                    sQuery += string.Format(" AND (c.charge_code = {0}", GVar.LoginUser.UserCode);
                    sQuery += string.Format(" OR c.charge_code2 = {0})", GVar.LoginUser.UserCode);
                }
            }

            // The category fragment from FillComboBoxUtil is appended after the column name; the
            // matching joins above were added only when SelectedIndex > 0.
            if (cmbCustomerCategory.SelectedItems.Count > 0)
            {
                sQuery += string.Format(" AND c.cust_cate_code {0}", FillComboBoxUtil.GetComboBoxEditString(cmbCustomerCategory, false));
            }

            if (cmbCustomerCategory2.SelectedItems.Count > 0)
            {
                sQuery += string.Format(" AND c.cust_cate2_code {0}", FillComboBoxUtil.GetComboBoxEditString(cmbCustomerCategory2, false));
            }

            if (cmbCustomerCategory3.SelectedItems.Count > 0)
            {
                sQuery += string.Format(" AND c.cust_cate3_code {0}", FillComboBoxUtil.GetComboBoxEditString(cmbCustomerCategory3, false));
            }

            // The project filter applies to the receipt's gcode, and only when the project add-on
            // is on.
            if (fbProject.Code != string.Empty && GVar.ConfigDB.AddonProjectManage)
            {
                sQuery += " AND s.gcode = " + fbProject.Code;
            }

            // 전체사업장 여부 체크 시 사업장 필터 조건 사용하지 않음 configdb.officesDirector 일 때만 옵션 사용을 허용해줌.
            if (isChecked[9] == false && cmbOffice.SelectedIndex > 0)
            {
                sQuery += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
            }
            // 사업장 거래처는 전체 사업장에서 조회할 때 가용능력이 옵션설정에 따라 다르기 때문에 기존의 전체사업장 여부 옵션설정에 영향이 가지 않도록 별도의 옵션을 만듦
            else if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage && chkOfficeCustomerBalanceShow.IsChecked == true && cmbOffice.SelectedIndex > 0)
            {
                sQuery += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
            }

            // Grouping by gcode keeps the result in line with MakeMergeKey and with the gcode
            // filters CalculateBalance uses for project grouping.
            if (isChecked[7])
            {
                sQuery += " GROUP BY s.ccode, s.gcode, LEFT(s.dealdate, 7)";
                sQuery += " ORDER BY s.ccode, s.gcode, LEFT(s.dealdate, 7)";
            }
            else
            {
                sQuery += " GROUP BY s.ccode, LEFT(s.dealdate, 7)";
                sQuery += " ORDER BY s.ccode, LEFT(s.dealdate, 7)";
            }

            return GVar.Db.GetDataTable(sQuery, true);
        }

        /// <summary>
        /// A code of 0 means no customer is selected, so an information message is shown instead.
        /// The dialog result is ignored and the grid is not refreshed.
        /// </summary>
        private void ShowCustomerInfoWindow(int _ccode)
        {
            if (_ccode == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04056);
                return;
            }

            new CustomersSaveWindow(SaveMode.EDIT, false) { Code = _ccode.ToString(), Owner = this.Owner, BizType = m_BizMode }.ShowDialog();
        }

        // 사업장별 거래처 잔액 보기
        private void chkOfficeCustomerBalanceShow_Click(object sender, RoutedEventArgs e)
        {
            // Saves the checkbox state and re-runs the query by simulating a click on btnQuery.
            m_cfgForm.SetValue("미수미불현황_사업장별_거래처_잔액_보기", chkOfficeCustomerBalanceShow.IsChecked.ToString());
            ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary> 약속기한 체크 이벤트 </summary>
        private void chkLimitdate_Click(object sender, RoutedEventArgs e)
        {
            // The saved text is the bool's ToString, and the date picker is enabled only while the
            // box is checked.
            m_cfgForm.SetValue("미수금현황_약속기한검색", chkLimitdate.IsChecked.ToString());
            if (chkLimitdate.IsChecked == true)
            {
                dtpLimitdate.IsEnabled = true;
            }
            else
            {
                dtpLimitdate.IsEnabled = false;
            }
        }

        /// <summary> 한도초과 체크 이벤트 </summary>
        private void chkLimitCheck_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("미수금현황_한도초과여부", chkLimitCheck.IsChecked.ToString());
        }

        /// <summary> 입금부족 체크 이벤트 </summary>
        private void chkDepositCheck_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("미수금현황_입금부족여부", chkDepositCheck.IsChecked.ToString());
        }

        /// <summary> 결제일여부 체크 이벤트(직영연합 웹 전용) </summary>
        private void chkSettlementDay_Click(object sender, RoutedEventArgs e)
        {
            // The settlement day text box is enabled only while checked; GetMonRecv reads both
            // controls when building its filter.
            m_cfgForm.SetValue("미수금현황_결제일여부", chkSettlementDay.IsChecked.ToString() );
            if (chkSettlementDay.IsChecked == true)
            {
                txtSettlementDay.IsEnabled = true;
            }
            else
            {
                txtSettlementDay.IsEnabled = false;
            }
        }

        /// <summary> 결제주기여부 체크 이벤트(직영연합 웹 전용) </summary>
        private void chkPayment_Cycle_Click(object sender, RoutedEventArgs e)
        {
            // The payment cycle combo is usable only while checked, and GetMonRecv applies its
            // filter only then.
            m_cfgForm.SetValue("미수금현황_결제주기여부", chkPayment_Cycle.IsChecked.ToString());
            if (chkPayment_Cycle.IsChecked == true)
            {
                cmbPayment_Cycle.IsEnabled = true;
            }
            else
            {
                cmbPayment_Cycle.IsEnabled = false;
            }
        }

        /// <summary> 결제주기 선택 이벤트(직영연합 웹 전용) </summary>
        private void cmbPayment_Cycle_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            // Only the index is saved; the query is not re-run here.
            m_cfgForm.SetValue("미수금현황_결제주기", cmbPayment_Cycle.SelectedIndex.ToString());
        }

        // 메인데이터테이블을 미수금/미불금 합치기 작업이 끝난 후 정렬해줍니다.
        private void SortMergedMainTable()
        {
            // Fewer than two rows need no sorting.
            if (m_dtTable == null || m_dtTable.Rows.Count < 2)
            {
                return;
            }

            string _sortOrder = string.Empty;

            // The sort is by code1, or by comp_alias then code1; gcode is appended when rows are
            // split per project, so a customer's projects stay together.
            if (isChecked[7])
            {
                if (cmbOrderBY.SelectedIndex == 0)
                {
                    _sortOrder = "code1 ASC, gcode ASC";
                }
                else
                {
                    _sortOrder = "comp_alias ASC, code1 ASC, gcode ASC";
                }
            }
            else
            {
                if (cmbOrderBY.SelectedIndex == 0)
                {
                    _sortOrder = "code1 ASC";
                }
                else
                {
                    _sortOrder = "comp_alias ASC, code1 ASC";
                }
            }

            DataView dv = m_dtTable.DefaultView;
            dv.Sort = _sortOrder;

            // Clone copies only the schema. Importing rows in view order produces a table
            // physically stored in sorted order, which replaces m_dtTable. AcceptChanges then
            // marks the imported rows Unchanged, since ImportRow keeps each source row's state.
            DataTable dt = m_dtTable.Clone();
            foreach (DataRowView _drv in dv)
            {
                dt.ImportRow(_drv.Row);
            }

            m_dtTable = dt;
            m_dtTable.AcceptChanges();
        }

        /// <summary>
        /// The key is the code column's text, or "code|gcode" under project grouping. A missing or
        /// DBNull code gives an empty code part and a missing gcode gives "0", e.g. code 105 with
        /// null gcode gives "105|0".
        /// </summary>
        private string MakeMergeKey(System.Data.DataRow row, string codeColumn)
        {
            string codeVal = (row.Table.Columns.Contains(codeColumn) && row[codeColumn] != System.DBNull.Value)
                             ? System.Convert.ToString(row[codeColumn])
                             : string.Empty;

            if (isChecked[7])
            {
                string gcodeVal = "0";
                if (row.Table.Columns.Contains("gcode") && row["gcode"] != System.DBNull.Value)
                {
                    gcodeVal = System.Convert.ToString(row["gcode"]);
                }
                return codeVal + "|" + gcodeVal;
            }
            return codeVal;
        }

        /// <summary>
        /// Maps merge keys to rows. The first row per key wins and later duplicates are ignored; a
        /// null table yields an empty map.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, System.Data.DataRow> BuildIndex(System.Data.DataTable dt, string codeColumn)
        {
            System.Collections.Generic.Dictionary<string, System.Data.DataRow> map =
                new System.Collections.Generic.Dictionary<string, System.Data.DataRow>();

            if (dt == null)
            {
                return map;
            }

            foreach (System.Data.DataRow r in dt.Rows)
            {
                string key = MakeMergeKey(r, codeColumn);
                if (!map.ContainsKey(key))
                {
                    map.Add(key, r);
                }
            }
            return map;
        }

        /// <summary>
        /// Returns 0 for a null row, a missing column, DBNull or text that fails decimal.TryParse,
        /// so callers can sum without checks. Parsing uses the current culture.
        /// </summary>
        private decimal GetDec(System.Data.DataRow row, string colName)
        {
            if (row == null || row.Table == null)
            {
                return 0m;
            }
            if (!row.Table.Columns.Contains(colName))
            {
                return 0m;
            }
            if (row[colName] == System.DBNull.Value)
            {
                return 0m;
            }

            decimal val;
            if (decimal.TryParse(System.Convert.ToString(row[colName]), out val))
            {
                return val;
            }
            return 0m;
        }

        /// <summary>
        /// An unknown, null or empty key gives 0, as does any missing value handled by the row
        /// overload.
        /// </summary>
        private decimal GetDec(System.Collections.Generic.Dictionary<string, System.Data.DataRow> map, string key, string colName)
        {
            if (map == null || string.IsNullOrEmpty(key))
            {
                return 0m;
            }
            System.Data.DataRow row;
            if (!map.TryGetValue(key, out row))
            {
                return 0m;
            }
            return GetDec(row, colName);
        }

    }
}
