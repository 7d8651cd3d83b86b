/*
 * Shows a searchable history of phone calls joined to customer and employee records, and lets the
 * user act on a chosen row. The query button, F5 and Enter in either phone box all reach
 * RefreshSheet. It builds one SQL string from the date range, call type, connected or missed
 * choice, phone substrings and customer picker, loads the result into m_dtTable and binds that
 * table to the grid. Right-clicking a phone column can place a call through the main window.
 * Double-clicking a row opens customer registration or a sales slip, depending on the column and
 * whether the call has a customer code. Form and grid settings are loaded in the constructor and
 * written back on closing.
 */
using DevExpress.Xpf.Grid;
using MjLib;
using MjWpfControls;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace J3Main
{
    /// <summary>
    /// CallHistoryReportUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CallHistoryReportUC : MdiChildCommon
    {
        /// <summary>
        /// Result of the latest successful query; it stays null until a query succeeds and is
        /// disposed before each reload.
        /// </summary>
        DataTable m_dtTable;

        IConfigManager m_cfgForm;
        IConfigManager m_cfgGrid;

        public CallHistoryReportUC()
        {


            InitializeComponent();

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            // The grid configuration is looked up by the form configuration's ID, so m_cfgForm
            // must be obtained first.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }
        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load step rejects the form, the window closes before any grid styling
            // or default date range is applied.
            if (!InitControls())
            {
                this.Close();
                return;
            }
        }

        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Saves the form settings and the grid's current layout so both are restored the next
            // time the form opens.
            this.ClosingCommon(m_cfgForm);
            this.dataGrid1.MjSaveLayout();
        }

        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Each function key acts only with no modifier held, so Shift+F5 or Ctrl+F8 are
            // ignored; each one simulates a button click so the same handler and its checks run.
            switch (e.Key)
            {
                case Key.F5:
                    {
                        if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                        {
                            //조회
                            J3Main.Modules.ControlsUtil.PerformClick(btnQuery);
                        }
                        break;
                    }
                case Key.F7:
                    {
                        if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                        {
                            //인쇄
                            J3Main.Modules.ControlsUtil.PerformClick(btnPrint);
                        }
                        break;
                    }
                case Key.F8:
                    {
                        if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                        {
                            //엑셀
                            J3Main.Modules.ControlsUtil.PerformClick(btnExcel);
                        }

                        break;
                    }
            }
        }

        private bool InitControls()
        {
            if (!this.LoadedCommon(m_cfgForm))
            {
                return false;
            }

            this.InitSpread();

            // Sets the default search range to the current month before the first query.
            dtpDate.ThisMonth();
            return true;
        }

        private void InitSpread()
        {
            this.dataGrid1.SetMjStyle(m_cfgGrid, this);
        }

        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            this.dtpDate.Focus();
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            this.RefreshSheet();
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {

            // Printing is refused with an information message unless the user's authority includes
            // the print permission.
            if (!GVar.Auth.GetValue("(GV)PrintYn", J3Main.DbObject.AuthorityType.VIEW_OR_USE, false, true))
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str11068, "");
                return;
            }
            //Header
            MjDataGridPrintContent content = new MjDataGridPrintContent();
            ////계좌정보 인쇄 표시 설정 가져옴
            if (bool.Parse(this.m_cfgForm.GetValue("매입매출집계_계좌인쇄", false.ToString())) == true && this.m_cfgForm.GetValue("매입매출집계_계좌번호", "-1") != "-1")
            {
                // When account printing is enabled and an account number is configured, that
                // account's full description becomes the right-hand header text.
                string sInfo = J3Main.DbObject.BankbookTable.GetFullData(m_cfgForm.GetValue("매입매출집계_계좌번호", "-1"), GVar.Db);

                content.Header.RightText = sInfo;
            }
        }
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(this.dataGrid1, false, "", false, false, false, true, false, false, "", "", false);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private static string EscapeSqlText(string value)
        {
            // Doubles each backslash and each single quote so the text can sit inside a quoted SQL
            // literal; for example O'Neil becomes O''Neil.
            return value.Replace("\\", "\\\\").Replace("'", "''");
        }

        private void RefreshSheet()
        {
            string sql = string.Empty;

            // Each call row gets derived columns. calltype becomes an incoming or outgoing label,
            // with a missed variant when callstrdate is null, and the end time and date are
            // blanked for missed calls. calltime is the seconds between start and end shown as a
            // time, or 00:00:00 when either end is null. Numbers of 11 digits are split 3-4-4 and
            // numbers of 10 digits 3-3-4, so 12345678901 shows as 123-4567-8901; other lengths
            // pass through unchanged.
            sql = @"SELECT h.uniqid, h.ccode
                         , DATE_FORMAT(h.data_created, '%Y-%m-%d %H:%i:%s') AS calldt
                         , DATE(h.data_created) AS calldate, TIME(h.callstrdate) AS callstrtime
                         , CASE WHEN h.callstrdate IS NOT NULL THEN TIME(h.callenddate) END AS callendtime
                         , h.callstrdate, CASE WHEN h.callstrdate IS NOT NULL THEN h.callenddate END AS callenddate
                         , CASE WHEN calltype = 0 THEN case when h.callstrdate is null then '수신(부재)' else '수신' end ELSE case when h.callstrdate is null then '발신(부재)' else '발신' end END AS calltype
                         , CASE LENGTH(h.callnumber) WHEN 11 THEN CONCAT(LEFT(h.callnumber, 3), '-', MID(h.callnumber, 4, 4), '-', RIGHT(h.callnumber, 4))WHEN 10 THEN CONCAT(LEFT(h.callnumber, 3), '-', MID(h.callnumber, 4, 3), '-', RIGHT(h.callnumber, 4))ELSE h.callnumber END AS callnumber
                         , CASE LENGTH(h.mynumber)   WHEN 11 THEN CONCAT(LEFT(h.mynumber, 3), '-', MID(h.mynumber, 4, 4), '-', RIGHT(h.mynumber, 4))WHEN 10 THEN CONCAT(LEFT(h.mynumber, 3), '-', MID(h.mynumber, 4, 3), '-', RIGHT(h.mynumber, 4))ELSE h.mynumber END AS mynumber
                         , SEC_TO_TIME(ifnull(TIMESTAMPDIFF(SECOND, callstrdate, callenddate), 0)) AS calltime 
                         , c.code1, CASE WHEN c.biztype=0 THEN '매입처' WHEN c.biztype=1 THEN '매출처' WHEN c.biztype=2 then '매입매출' END AS biztype
                         , c.comp_name, c.ceo_name, c.telno, c.hpno, CONCAT(c.addr_m, c.addr_d) AS addr, e.name AS charge_name ";
            sql += " FROM callhistory AS h";
            // Left joins keep calls whose ccode matches no customer; for those calls the customer
            // columns, biztype included, come back null.
            sql += " LEFT JOIN customers AS c ON h.ccode=c.code";
            sql += " LEFT JOIN employees AS e ON c.charge_code=e.code";
            // The filter compares only the day part of data_created, so both ends of the picker
            // range count as whole, inclusive days.
            sql += string.Format(" WHERE DATE(h.data_created) BETWEEN '{0}' AND '{1}'", EscapeSqlText(this.dtpDate.Text1), EscapeSqlText(this.dtpDate.Text2));

            if (this.cmbCallType.SelectedIndex > 0)
            {
                // Index 0 means all types; any other index maps to calltype index minus one, so
                // index 1 filters calltype 0.
                sql += string.Format(" AND h.calltype={0}", this.cmbCallType.SelectedIndex - 1);
            }

            // Index 1 keeps connected calls and index 2 keeps missed ones, judged by whether
            // callstrdate is set; any other index adds no filter.
            switch (cmbCallYN.SelectedIndex)
            {
                case 1:
                    sql += " AND h.callstrdate IS NOT NULL";
                    break;
                case 2:
                    sql += " AND h.callstrdate IS NULL";
                    break;
            }


            if (this.txtTelNo.Text != string.Empty)
            {
                // Phone filters match any substring of the stored number, not the hyphenated
                // display form.
                sql += string.Format(" AND h.callnumber like '%{0}%'", EscapeSqlText(this.txtTelNo.Text));
            }
            if (this.txtMyTelNo.Text != string.Empty)
            {
                sql += string.Format(" AND h.mynumber like '%{0}%'", EscapeSqlText(this.txtMyTelNo.Text));
            }

            // 거래처
            if (this.fbCustomers.ResultMutiCode != null && this.fbCustomers.ResultMutiCode != "")
            {
                // A multi-selection takes precedence over a single code. Its text is appended
                // directly after c.code, so it must already contain the comparison operator and
                // the values.
                sql += string.Format(" AND c.code {0}", this.fbCustomers.ResultMutiCode);
            }
            else if (this.fbCustomers.Code != null && this.fbCustomers.Code != string.Empty)
            {
                sql += string.Format(" AND c.code='{0}'", EscapeSqlText(this.fbCustomers.Code));
            }

            // Newest calls come first.
            sql += " ORDER BY h.data_created DESC";

            try
            {
                // The previous result is disposed before being replaced. If the query fails, the
                // exception is reported and the method returns without rebinding the grid.
                if (m_dtTable != null)
                {
                    m_dtTable.Dispose();
                }

                m_dtTable = GVar.Db.GetDataTable(sql, true, false);
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex, true, "");
                return;
            }

            this.dataGrid1.ItemsSource = m_dtTable;
        }
        #region DB Control Event

        private void txtTelNo_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                J3Main.Modules.ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;

                // If m_dtTable is still null after the query click, no query has succeeded, so
                // focus goes back to the box for another try.
                if (m_dtTable == null)
                {
                    this.txtTelNo.Focus();
                    return;
                }
            }
        }

        private void txtMyTelNo_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                J3Main.Modules.ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;

                if (m_dtTable == null)
                {
                    this.txtMyTelNo.Focus();
                    return;
                }
            }
        }

        private void fbCustomers_AfterFind(object sender, bool succ)
        {

        }


        #endregion

        private void dataview1_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Click-to-call is offered only when the AddonCID_DCS setting is on and the current
            // column is one of the three phone columns.
            if (GVar.ConfigDB.AddonCID_DCS)
            {
                string sColname = this.dataGrid1.CurrentColumn.FieldName;
                if ((sColname == "telno" || sColname == "hpno" || sColname == "callnumber"))
                {
                    // The number comes from the focused row and the current column; callnumber
                    // holds the hyphenated form produced by the query, and that form is what gets
                    // dialed.
                    int iHandle = this.dataview1.FocusedRowHandle;
                    DataRowView dr = this.dataGrid1.GetRow(iHandle) as DataRowView;
                    string sTelno = string.Empty;

                    sTelno = dr[sColname].ToString();
                    if (sTelno == string.Empty)
                    {
                        return;
                    }

                    if (MsgBox.ShowYesNo(string.Format("전화번호 '{0}'로 전화를 걸겠습니까?", sTelno), "발신확인") == MessageBoxResult.No)
                    {
                        return;
                    }

                    // The call is placed by the main window's ClickToCall_DCS, and only after the
                    // user confirms.
                    MainWindow mainWindow = (MainWindow)Application.Current.MainWindow;

                    mainWindow.ClickToCall_DCS(sTelno);
                }
            }
        }

        private void dataview1_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            // Only left-button double-clicks act.
            if (e.ChangedButton != MouseButton.Left)
            {
                return;
            }

            DataRowView rdr = this.dataGrid1.GetRow(this.dataGrid1.View.FocusedRowHandle) as DataRowView;

            // Only the purchase-customer label yields BUY; sales customers, two-way customers and
            // calls without a customer all map to SALE.
            BizMode bizMode = (rdr.Row["biztype"].ToString() == "매입처" ? BizMode.BUY : BizMode.SALE);
            int iCode = GMod.ConvertToInt(rdr.Row["ccode"]);
            string sCName = rdr.Row["comp_name"].ToString();
            // Today's date becomes the slip date, kept as text so it can be passed as an argument
            // or converted back to a DateTime.
            string sDealDate = DateTime.Now.ToString("yyyy-MM-dd");
            string sCallNumber = rdr.Row["callnumber"].ToString();

            // A double-click on the company name always offers the customer window. That window
            // edits the existing customer when ccode is positive and registers a new one
            // otherwise.
            if (this.dataGrid1.CurrentColumn.FieldName == "comp_name")
            {
                if (MsgBox.ShowYesNo(string.Format("[{0}]는 등록된 거래처가 없는 전화번호입니다. \n거래처를 등록하시겠습니까?", sCallNumber), "거래처 미등록 전화번호") == MessageBoxResult.No)
                {
                    return;
                }
                this.ShowCustomerSaveWindow(bizMode, iCode, sCallNumber);
            }
            else if (this.dataGrid1.CurrentColumn.FieldName == "addr")
            {
                // On the address column, a call without a positive customer code leads to
                // registration; otherwise a sales slip form opens for that customer.
                if (iCode <= 0)
                {
                    if (MsgBox.ShowYesNo(string.Format("[{0}]는 등록된 거래처가 없는 전화번호입니다. \n거래처를 등록하시겠습니까?", sCallNumber), "거래처 미등록 전화번호") == MessageBoxResult.No)
                    {
                        return;
                    }
                    this.ShowCustomerSaveWindow(bizMode, iCode, sCallNumber);
                }
                else
                {
                    MainWindow mainWindow = (MainWindow)Application.Current.MainWindow;

                    //전표 등록 방식을 판단
                    if (GVar.ConfigPC.GetValue("매출전표등록방식", "0") == "0")
                    {
                        // The PC setting picks the slip form: the value 0 uses SaleSaveUC, and any
                        // other value uses SaleSaveUC2.
                        MdiChildCommon UCPurcharse1 = new SaleSaveUC(bizMode);

                        SaleSaveUC UCPurcharse;


                        //신규창이던 것을 보여줌
                        UCPurcharse = mainWindow.MdiChildShow(UCPurcharse1, false, true) as SaleSaveUC;

                        
                        // MdiChildShow returns either the instance passed in or a different one; a
                        // null result ends the handler.
                        if (UCPurcharse == null)
                        {
                            return;
                        }

                        //신규창 표시
                        if (UCPurcharse == UCPurcharse1)
                        {
                                // When the new instance itself was shown, the date, customer code
                                // and name are handed over as named arguments for its setup.
                                Dictionary<string, object> sendedValues = new Dictionary<string, object>();
                                sendedValues.Add("dealdate", sDealDate);
                                sendedValues.Add("custcode", iCode);
                                sendedValues.Add("custname", sCName);

                                UCPurcharse.SetArgs(sendedValues);
                        }
                        //기존 창을 Show함
                        else
                        {
                            // When a different instance came back, it is told to start a new slip
                            // directly, with the date converted back from its text form.
                            UCPurcharse.DoNewSlip(Convert.ToDateTime(sDealDate), iCode, sCName);
                        }
                    }
                    else
                    {
                        MdiChildCommon UCPurcharse1 = new SaleSaveUC2(bizMode);

                        SaleSaveUC2 UCPurcharse;

                        //신규창이던 것을 보여줌
                        UCPurcharse = mainWindow.MdiChildShow(UCPurcharse1, false, true) as SaleSaveUC2;

                        if (UCPurcharse == null)
                        {
                            return;
                        }

                        //신규창 표시
                        if (UCPurcharse == UCPurcharse1)
                        {
                            Dictionary<string, object> sendedValues = new Dictionary<string, object>();
                            sendedValues.Add("dealdate", sDealDate);
                            sendedValues.Add("custcode", iCode);
                            sendedValues.Add("custname", sCName);

                            UCPurcharse.SetArgs(sendedValues);
                        }
                        //기존 창을 Show함
                        else
                        {
                            // SaleSaveUC2 starts its new slip from the customer code and name
                            // only, without a date.
                            UCPurcharse.DoNewSlip(iCode, sCName);
                        }
                    }
                }
            }

            
        }

        /// <summary>
        /// 거래처 등록/수정 창 표시
        /// </summary>
        private bool ShowCustomerSaveWindow(BizMode _biztype, int _ccode, string _telno)
        {
            // A positive code means an existing customer to edit. Zero or a negative code means a
            // new registration, which starts as a sales customer with the call's number prefilled.
            SaveMode eSaveMode = SaveMode.NONE;

            //신규, 수정 인지 판단
            if (_ccode > 0)
            {
                eSaveMode = SaveMode.EDIT;
            }
            else
            {
                eSaveMode = SaveMode.ADDNEW;
            }

            CustomersSaveWindow cumtomerSave = new CustomersSaveWindow(eSaveMode, false);
                        
            if (_ccode > 0)
            {
                cumtomerSave.Code = _ccode.ToString();
                cumtomerSave.BizType = _biztype;
            }
            else
            {
                cumtomerSave.BizType = BizMode.SALE;
                cumtomerSave.m_sCIDTelNo = _telno;
            }
            cumtomerSave.Owner = this.Owner;
            cumtomerSave.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // The grid is reloaded only when the dialog returns true, so a saved customer's
            // details appear on its calls; the return value reports whether that happened.
            if (cumtomerSave.ShowDialog().Value == true)
            {
                RefreshSheet();

                return true;
            }

            return false;
        }
    }
}
