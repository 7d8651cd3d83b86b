/*
 * Lists bill notes (billpart 1, not hidden) and either discounts the selected ones or cancels a
 * discount, optionally posting or removing a matching cashbook entry. The constructor opens the
 * saved form, grid and search settings; Window_Loaded fills the combos and restores saved choices;
 * Window_ContentRendered checks view rights and runs the first query. RefreshSheet builds the SQL
 * from GetSqlSelect plus filters chosen by the rdoTake/rdoStand mode, and binds the result to
 * m_dtTable. ProcessDc sets each selected note to status 3 with its net amount, ProcessDc_Cancel
 * restores it from its latest payment, and Delete_Selected then removes the handled rows from the
 * grid. Most control changes are written straight back to m_cfgForm so they come back on the next
 * opening.
 */
using DevExpress.Xpf.Printing;
using MjLib;
using MjWpfForms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using J3Main.DbObject;
using J3Main.Modules;
using System.ComponentModel;
using DevExpress.Xpf.Docking.Base;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using System.Windows;
using MjWpfControls;
using System.Windows.Threading;
using J3Main.Properties;

namespace J3Main
{
    /// <summary>
    /// BillnoteDcManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class BillnoteDcManageUC : MdiChildCommon
    {
        #region 템플릿 변수
        /// <summary>
        /// Used here only for its KeyField in GetRowKey and for saving edited remarks in
        /// dataview_CellValueChanged.
        /// </summary>
        BillnoteTable m_dbObject;
        /// <summary>
        /// Rows currently shown in the grid; null until the first query, which btnSave_Click and
        /// btnDel_Click check for, and replaced and disposed on each refresh.
        /// </summary>
        DataTable m_dtTable;
        /// <summary>
        /// Form settings stored under this class name; every saved control value below is read from
        /// and written to it.
        /// </summary>
        IConfigManager m_cfgForm;
        /// <summary>
        /// Grid layout settings, keyed by the form settings' ID so they stay paired with this form.
        /// </summary>
        IConfigManager m_cfgGrid;
        private string m_Title_Name = string.Empty;
        /// <summary>
        /// Search field setup whose settings are stored under the form ID plus "_FindSetup"; its
        /// SQL is added to the query when txtFind has text.
        /// </summary>
        private FindSetupWindow m_FindSetupWindow;
        #endregion
        public BillnoteDcManageUC()
        {
            InitializeComponent();
            m_dbObject = new BillnoteTable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            //-----돋보기1----
            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup", 1));
        }

        #region 폼 전반 관련
        /// <summary>
        /// Restores the saved state before InitSpread runs, so the grid is styled only after all
        /// filters and options hold their values.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load step fails, the form closes before any combo is filled or any
            // query runs.
            if (!LoadedCommon(m_cfgForm))
            {
                this.Close();
                return;
            }
            // Moves the start date to the first of its month; for 17 March, AddDays(1 - 17) gives
            // 1 March.
            this.dtpDate.SelectedDate1 = dtpDate.SelectedDate1.AddDays(1 - dtpDate.SelectedDate1.Day);
            // Moves the end date to the last day of its month; for 17 March, AddMonths(1) is 17
            // April and subtracting 17 days gives 31 March.
            this.dtpDate.SelectedDate2 = dtpDate.SelectedDate2.AddMonths(1).AddDays(-dtpDate.SelectedDate2.AddMonths(1).Day);

            // The same AddonOfficesDirector flag adds the office_x_office join in GetSqlSelect, so
            // the combo source and the query agree on which offices are reachable.
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 1), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            }
            else
            {
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false,0), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            }
            // Index 0 is the ALL item, which RefreshSheet treats as no bill type filter.
            FillComboBoxUtil.Fill(cmbBilltype, BillnoteTable.GetFillComboBoxData13(), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbBilltype", "-1"));
            // btnSave_Click treats a selected value of "-1" as no account chosen when chkKyungBi
            // is checked.
            FillComboBoxUtil.Fill(cmbAcnt, CashBookAccountsTable.GetFillComboBoxDataWithParam(BizMode.BUY), Properties.Resources.Str05313, FillComboBoxUtil.TopItemType.MANUAL);
            // A saved value of "0" makes ProcessDc write cashbook ctype 0 and subcode 0; any other
            // value gives ctype 2 with that value as subcode.
            FillComboBoxUtil.Fill(cmbSubcode, BankbookTable.GetFillComboBoxData_Detail(true), FillComboBoxUtil.TopItemType.NONE, m_cfgForm.GetValue("cmbSubcode", "0"));
            dtpDcdate.DateTime = DateTime.Today;
            // The keys match the indices ProcessDc tests: 0 rounds the charge, 1 rounds it up, 2
            // rounds it down.
            List<KeyValuePair<int, string>> dataItems = new List<KeyValuePair<int, string>>();
            dataItems.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str05596));
            dataItems.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str05597));
            dataItems.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str05598));
            cmbWonUp.ItemsSource = dataItems;
            // The saved value is the index string written by cmbWonUp_SelectionChanged; int.Parse
            // throws if it is not numeric.
            cmbWonUp.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbWonUp", "0").ToString());
            // Flags are saved as bool.ToString() text, so only an exact "True" checks the button;
            // if neither flag is saved the XAML default stays.
            if (m_cfgForm.GetValue("rdoTake", false.ToString()) == true.ToString())
            {
                this.rdoTake.IsChecked = true;
                
            }
            if (m_cfgForm.GetValue("rdoStand", false.ToString()) == true.ToString())
            {
                this.rdoStand.IsChecked = true;

            }
            txtDcBank.Text = m_cfgForm.GetValue("txtDcBank","");
            // The default "0" is the one rate text btnSave_Click refuses.
            txtDcRate.Text = m_cfgForm.GetValue("txtDcRate","0");
            // Must follow the radio restore above, because Set_Form reads rdoTake and rdoStand to
            // switch buttons and labels.
            Set_Form();
            // Search on note code by LIKE and on amount; LoadRecentSetting then restores which
            // fields the user last selected.
            m_FindSetupWindow.AddA("a.code", Properties.Resources.Str02387, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddN("a.amount", Properties.Resources.Str02386, FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow.LoadRecentSetting();
            m_FindSetupWindow.Owner = this.Owner;

            // The account and subcode combos are enabled together with the checkbox, matching
            // chkKyungBi_Click.
            if (m_cfgForm.GetValue("chkKyungBi", false.ToString()) == true.ToString())
            {
                this.chkKyungBi.IsChecked = true;
                cmbAcnt.IsEnabled = true;
                cmbSubcode.IsEnabled = true;
            }
            else
            {
                this.chkKyungBi.IsChecked = false;
                cmbAcnt.IsEnabled = false;
                cmbSubcode.IsEnabled = false;
            }
            this.InitSpread();
        }

        private void InitSpread()
        {
            // Applies view style and saved layout to the grid before the column formats below are
            // set.
            this.dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW, default(MjDataGrid.CustomSummaryType));

            cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);

            // Both money columns use the configured price decimal count.
            this.dataGrid1.SetColumnTypeNumber("amount", GVar.ConfigDB.OptPriceDecNum, false, false, true, false);
            this.dataGrid1.SetColumnTypeNumber("outamount", GVar.ConfigDB.OptPriceDecNum, false, false, true, false);
        }

        /// <summary>
        /// Runs after the first render; without view rights the form closes, otherwise it fires the
        /// first query.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true))
            {
                this.Close();
                return;
            }
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// Saves form settings and the grid layout so the next opening restores them.
        /// </summary>
        private void Window_Closing(object sender, ItemCancelEventArgs e)
        {
            ClosingCommon(m_cfgForm);
            this.dataGrid1.MjSaveLayout();
        }

        /// <summary>
        /// Maps function keys to buttons: F2 save, F4 cancel discount, F5 query, F7 print, F8
        /// Excel, Escape close; any modifier key leaves the key unhandled.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F2:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnSave);
                        e.Handled = true;
                    }
                    break;
                case Key.F4:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnDel);
                        e.Handled = true;
                    }
                    break;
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
        #endregion

        #region 폼 컨트롤 이벤트
        /// <summary>
        /// Printing needs the "(GV)PrintYn" right; the header centre text joins the mode label set
        /// by Set_Form with the date range.
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false, true))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }
            var content = new MjDataGridPrintContent();
            content.Header.Title = this.Title;
            content.Header.LeftText = GVar.LoginUser.OfficeName;
            content.Header.CenterText = "( " + labdate.Content?.ToString() + dtpDate.Text1 + " ~ " + dtpDate.Text2 + Properties.Resources.Str05599;
            content.IsLandscape = true;
            this.dataGrid1.PrintDialog(content, false);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(this.dataGrid1, false, string.Empty, false, false, false, true, false, false, string.Empty, string.Empty, false, null, false);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet();
        }

        /// <summary>
        /// Inner joins drop any note lacking a bill type code (category 13), a bank, a customer or
        /// a status code (category 14); the second customer is a left join, so back_name may be
        /// null.
        /// </summary>
        private string GetSqlSelect()
        {
            string Str_SQL;
            Str_SQL = " SELECT ";
            Str_SQL += " a.code, a.ocode, a.billpart, ";
            Str_SQL += " a.billtype, b.name AS billtype_name, ";
            Str_SQL += " a.bankcode, c.bankalias AS bankname,";
            Str_SQL += " a.amount, a.publisher, a.issuedate, a.expiredate, ";
            Str_SQL += " a.backsign, a.ccode, ";
            Str_SQL += " d.comp_name AS deal_name,";
            Str_SQL += " a.dealdate, a.hidden, a.remarks, ";
            Str_SQL += " a.billstat, e.name AS billstat_name, ";
            Str_SQL += " a.ccode2, f.comp_name AS back_name, ";
            Str_SQL += " a.outdate, a.outamount, a.outbigo, ";
            Str_SQL += " a.data_created, ";
            Str_SQL += " a.data_creator, ";
            Str_SQL += " a.data_updated, ";
            Str_SQL += " a.data_updater ";
            Str_SQL += " FROM billnote AS a";
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                // Limits notes to offices linked under the login office.
                Str_SQL += " INNER JOIN office_x_office ox ON (a.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";
            }
            Str_SQL += " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " AS b ON (a.billtype = b.code AND b.cate_code = 13" + GMod.GetTransWhr("b") + ")";
            Str_SQL += " INNER JOIN bank AS c ON a.bankcode = c.code";
            Str_SQL += " INNER JOIN customers AS d ON a.ccode = d.code";
            Str_SQL += " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " AS e ON (a.billstat = e.code AND e.cate_code = 14" + GMod.GetTransWhr("e") + ")";
            Str_SQL += " LEFT JOIN customers AS f ON a.ccode2 = f.code";
            return Str_SQL;
        }

        /// <summary>
        /// Every condition is appended with a leading four-character " AND" or " and", and the
        /// first four characters are cut before adding " WHERE"; " AND a.ocode = 5" becomes " WHERE
        /// a.ocode = 5".
        /// </summary>
        private void RefreshSheet()
        {
            this.dataGrid1.SelectedItems.Clear();
            string strSql = GetSqlSelect();

            string strWhere = string.Empty;

            // Index 0 is the ALL item, so no office filter is added.
            if (cmbOffice.SelectedIndex > 0)
                strWhere += string.Format(" AND a.ocode = {0}", cmbOffice.SelectedValue);

            if (cmbBilltype.SelectedIndex > 0)
                strWhere += string.Format(" AND a.billtype = {0}", cmbBilltype.SelectedValue);

            //-----돋보기1----
            if (txtFind.Text != string.Empty && m_FindSetupWindow.SelCount() > 0)
                strWhere += " AND (" + m_FindSetupWindow.GetSQL(txtFind.Text, false, false) + ")";

             // Take mode filters on the out date, Stand mode on the expiry date; the status filter
             // below follows the same mode.
             if (rdoTake.IsChecked == true)
             {
                strWhere += string.Format(" and a.outdate between '{0}' and '{1}'", dtpDate.Text1, dtpDate.Text2);
            }
            else
            {
                strWhere += string.Format(" and a.expiredate between '{0}' and '{1}'", dtpDate.Text1, dtpDate.Text2);
            }
            //---------구조 1인것만 표시한다.-------------------2016.03.21
            strWhere += string.Format(" AND a.billpart = {0}", 1);
            // Status 3 is what ProcessDc writes, so Take mode lists discounted notes to cancel and
            // Stand mode lists status 0 notes that can be discounted.
            if (rdoTake.IsChecked == true)//지급어음에서는 지급상태 인것만 나타나게한다.
            {
                strWhere += string.Format(" AND a.billstat = {0}", "3");
            }
            else
            {
                strWhere += string.Format(" AND a.billstat = {0}", "0");
            }
            strWhere += string.Format(" AND a.hidden = {0}", "0");

            // Always true, because the billpart, status and hidden conditions are always appended.
            if (strWhere != string.Empty)
                strSql += " WHERE" + strWhere.Substring(4);

            strSql += " ORDER BY a.code ";

            // 테이블 생성
            if (m_dtTable != null) m_dtTable.Dispose();
            // The primary key on code lets Delete_Selected remove rows by their code value
            // afterwards.
            m_dtTable = GVar.Db.GetDataTable(strSql, true, false);
            GVar.Db.CreateTablePrimaryKey(m_dtTable, "code");
            this.dataGrid1.ItemsSource = m_dtTable;

            // The no-rows message appears only when a search text was used.
            if (m_dtTable.Rows.Count == 0 && txtFind.Text != string.Empty)
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
            }

            // 레코드가 있으면 포커스를 시트에 이동
            if (m_dtTable.Rows.Count > 0)
            {
                this.dataGrid1.View.Focus();
            }
        }

        /// <summary>
        /// Checks run in order and the first failure stops with a message; failing the input right
        /// closes the form.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT, false, true, true))
            {
                this.Close();
                return;
            }
            // No query has run yet, so there is no row set to work on.
            if (m_dtTable == null)
            {
                MessageBox.Show(Properties.Resources.Str05619, Properties.Resources.Str01055);
                return;
            }

            if (dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show(Properties.Resources.Str05622, Properties.Resources.Str01055);
                return;
            }
            if (chkKyungBi.IsChecked == true)
            {
                if (cmbAcnt.SelectedValue.ToString() == "-1" || cmbSubcode.SelectedValue.ToString() == "-1")
                {
                    MessageBox.Show(Properties.Resources.Str05620, Properties.Resources.Str01055);
                    return;
                }
            }
            if (txtDcBank.Text == "")
            {
                MessageBox.Show(Properties.Resources.Str05621, Properties.Resources.Str01055);
                return;
            }
            // Only the exact text "0" is refused here.
            if (txtDcRate.Text == "0")
            {
                MessageBox.Show(Properties.Resources.Str05623, Properties.Resources.Str01055);
                return;
            }
            // One selected note that expires on or before the discount date cancels the whole save
            // before any update, which keeps the day count used in ProcessDc above zero.
            foreach (DataRowView row in dataGrid1.SelectedItems)
            {
                DateTime? expiredate = GMod.ConvertToDateTime(row.Row["expiredate"]);
                DateTime? outdate = GMod.ConvertToDateTime(dtpDcdate.DateTime);
                if (expiredate <= outdate)
                {
                    MessageBox.Show(Properties.Resources.Str05624, Properties.Resources.Str01055);
                    return;
                }
            }
            if (MessageBox.Show(Properties.Resources.Str05625, Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                return;

            this.Cursor = Cursors.Wait;

            // On success the handled rows are removed from the grid instead of re-querying, since
            // their new status no longer matches the Stand filter.
            if (!ProcessDc())
                FloatMsg.Show(Properties.Resources.Str05629, this);
            else
            {
                FloatMsg.Show(Properties.Resources.Str05632, this);
                Delete_Selected();
            }
            this.Cursor = Cursors.Arrow;
        }
        /// <summary>
        /// Reverses discounts for the selected rows; unlike save, missing delete rights only
        /// returns without closing.
        /// </summary>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.DEL, false, true, true))
            {
                return;
            }
            if (m_dtTable == null)
            {
                MessageBox.Show(Properties.Resources.Str05626, Properties.Resources.Str01055);
                return;
            }
            if (dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show(Properties.Resources.Str05653, Properties.Resources.Str01055);
                return;
            }

            if (MessageBox.Show(Properties.Resources.Str05627, Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                return;

            this.Cursor = Cursors.Wait;

            // On success the handled rows leave the grid, since they are no longer status 3.
            if (!ProcessDc_Cancel())
                FloatMsg.Show(Properties.Resources.Str05630, this);
            else
            {
                FloatMsg.Show(Properties.Resources.Str05628, this);
                Delete_Selected();
            }

            this.Cursor = Cursors.Arrow;
        }
        /// <summary>
        /// Per selected note it computes the charge, writes status 3 with the net amount and a text
        /// note, and may insert a cashbook income row. Example: amount 1,000,000, rate 6, 90 days
        /// gives 1,000,000 × 6 / 100 × 90 / 365 = 14794.52, rounded to 14794.5; mode 0 Math.Round
        /// gives 14794 (halves go to the even number), mode 1 gives 14795, mode 2 gives 14794, and
        /// the net amount written is 985,206 in mode 0.
        /// </summary>
        private bool ProcessDc()
        {
            bool bolProcess = false;
            string Str_SQL = string.Empty;
            string Str_SQL2 = string.Empty;
            string strCode = string.Empty;
            string strOutAmount = string.Empty;
            int jCtype = 0;
            double dAmount = 0, dDcRate = 0, dOutAmount = 0,dRest = 0;
            double dDCRest = 0;

            DateTime dtOut, dtExpire;
            int iSubctype = 0, iProfitYn = 0,iIn = 0;
            // This one date sets the day count, the note's out date and the cashbook date.
            DateTime dt = (DateTime)dtpDcdate.DateTime;
            dtOut = DateTime.Parse(dt.ToString());
            // 할인율
            dDcRate = double.Parse(txtDcRate.Text);
            // Same rule for every row: subcode "0" gives ctype 0, any other value gives ctype 2
            // with that subcode.
            if (cmbSubcode.SelectedValue.ToString() == "0")
            {
                jCtype = 0;
                iSubctype = 0;
            }
            else
            {
                jCtype = 2;
                iSubctype = int.Parse(cmbSubcode.SelectedValue.ToString());
            }

            // Only a returned text of "False" gives 0; any other result, including no row, gives
            // 1.
            Str_SQL = "select profits_yn from cashbook_accounts where code = " + cmbAcnt.SelectedValue.ToString();
            if (GVar.Db.ExecuteScalar(Str_SQL)?.ToString() == "False")
            {
                iProfitYn = 0;
            }
            else
            {
                iProfitYn = 1;
            }
            //-------------------------------------------------- 2012.12.17 현금흐름에 입력금액을 만기금액에서 할인 금액을 빼서 입력한다.
            //----------------- 해당 레코드에 해당하는 금액만 넣지 말고(미결제된 금액이 있는경우가 발생됨)
            //-------그 해당 레코드에 정리된 결제금액을 끌어다가 계산을 해서 넣도록 한다. -- 2012.12.21
            foreach (DataRowView row in this.dataGrid1.SelectedItems)
            {
                dtExpire = DateTime.Parse(row.Row["expiredate"].ToString());
                // Re-read on every row because the branch below may overwrite the rate for the
                // previous note.
                dDcRate = double.Parse(txtDcRate.Text);
                strCode = row.Row["code"].ToString();
                dAmount = double.Parse(row.Row["amount"].ToString());
                // Whole days from the discount date to expiry; btnSave_Click has already ensured
                // expiry is later.
                TimeSpan ts = dtExpire - dtOut;
                iIn = ts.Days;
                dOutAmount = double.Parse(row.Row["outamount"].ToString());
                // When an amount is already recorded, the charge is face value minus that amount
                // and the rate is derived from it: 1,000,000 less 990,000 over 73 days gives
                // 10,000 and (10,000 / 1,000,000 × 100) / 73 × 365 = 5.
                if (dOutAmount > 0)
                {
                    dRest = Math.Round(dAmount - dOutAmount);
                    dDcRate = Math.Round((dRest / dAmount * 100) / iIn * 365, 3);

                }
                else
                {
                    dRest = Math.Round(dAmount * dDcRate / 100 * iIn / 365, 1);
                }
                //-------절상, 절하, 반올림
                if (cmbWonUp.SelectedIndex == 0)
                {
                    //--- 수수료의 0 원 단위까지 계산
                    dRest = Math.Round(dRest);

                }
                else if (cmbWonUp.SelectedIndex == 1)
                {
                    //--- 수수료의 0 원 단위 절상
                    dRest = Math.Ceiling(dRest);

                }
                else if (cmbWonUp.SelectedIndex == 2)
                {
                    //--- 수수료의 0 원 단위 절하
                    dRest = Math.Floor(dRest);
                }
                // Net amount after the charge; it becomes both the note's outamount and the
                // cashbook income.
                dDCRest = dAmount - dRest;

                // The text note holds the formatted charge, then the rate, days and bank text
                // filled into the resource format.
                strOutAmount = Properties.Resources.Str03186+" " + SetComma(dRest.ToString())  + string.Format(Properties.Resources.Str05631, dDcRate.ToString(), iIn.ToString(), txtDcBank.Text);
                Str_SQL = string.Empty;
                Str_SQL = " update billnote set ";
                Str_SQL += " billstat = 3  ";
                Str_SQL += " ,outdate = '" + dtOut.ToString("yyyy-MM-dd") + "'";
                Str_SQL += " ,outamount = " + dDCRest.ToString();
                Str_SQL += " ,outbigo = '" + strOutAmount.Replace("'", "''") + "'";
                Str_SQL += " where  ";
                Str_SQL += " code = '" + strCode.Replace("'", "''") + "'";
                // The cashbook row stores the note code as detail, with the chosen account;
                // ProcessDc_Cancel finds it again by those two values.
                if (chkKyungBi.IsChecked == true)
                {
                    Str_SQL2 = string.Empty;
                    Str_SQL2 = " INSERT INTO cashbook ";
                    Str_SQL2 += " (ocode, sdate, ctype, subcode, ";
                    Str_SQL2 += " acntcode, detail, income, outlay,  ";
                    Str_SQL2 += " uname, cname, transfer, profit_yn,  ";
                    Str_SQL2 += " input1_type, b_logcode,  ";
                    Str_SQL2 += " data_created, data_creator, data_updater)  ";
                    Str_SQL2 += " VALUES ( ";
                    Str_SQL2 += GVar.LoginUser.OfficeCode.ToString();
                    Str_SQL2 += " ,'" + dtOut.ToString("yyyy-MM-dd")+"'";
                    Str_SQL2 += " ," + jCtype.ToString();
                    Str_SQL2 += " ," + iSubctype.ToString();
                    Str_SQL2 += " ," + cmbAcnt.SelectedValue.ToString();
                    Str_SQL2 += " ,'" + strCode.Replace("'", "''") + "'";
                    Str_SQL2 += " ," + dDCRest.ToString();
                    Str_SQL2 += " , 0";
                    Str_SQL2 += " , ''";
                    Str_SQL2 += " , ''";
                    Str_SQL2 += " , 0";
                    Str_SQL2 += " , " + iProfitYn.ToString();
                    Str_SQL2 += " , 3";
                    Str_SQL2 += " , 0";
                    Str_SQL2 += " , NOW()";
                    Str_SQL2 += " , " + GVar.LoginUser.UserCode.ToString();
                    Str_SQL2 += " , " + GVar.LoginUser.UserCode.ToString();
                    Str_SQL2 += ")";
                }
                // An update that touches no row ends the loop with false; rows handled before it
                // keep their changes, and the caller then shows the failure message without
                // removing any grid rows.
                if (GVar.Db.ExecuteNonQuery(Str_SQL) <= 0)
                {
                    return bolProcess;
                }
                else
                {
                    bolProcess = true;
                    // The cashbook insert runs only after the note update has affected a row.
                    if (chkKyungBi.IsChecked == true && Str_SQL2 != "")
                    {
                        GVar.Db.ExecuteNonQuery(Str_SQL2);
                    }
                }
            }
            return bolProcess;
        }
        /// <summary>
        /// Puts each selected note back to the state given by its latest payment, then may delete
        /// the cashbook row that ProcessDc inserted.
        /// </summary>
        private bool ProcessDc_Cancel()
        {
            bool bolProcess = false;
            string Str_SQL = string.Empty;
            string Str_SQL2 = string.Empty;
            string strCode = string.Empty;
            int jCtype = 0;
            string dealdate = string.Empty;
            string comp = string.Empty;
            double total = 0;
            DateTime outdate;
            DataTable dtExpire;

            foreach (DataRowView row in this.dataGrid1.SelectedItems)
            {
                strCode = row.Row["code"].ToString();

                //취소할떄 바로직전 입력된 레코드만 만 찾는다.
                Str_SQL = string.Empty;
                // Takes only the newest payment by deal date for this note, limited to one row.
                Str_SQL = " select p.dealdate, p.total, c.comp_name from payment AS p";
                Str_SQL += " INNER JOIN customers AS c ON p.ccode = c.code ";
                Str_SQL += " where  ";
                Str_SQL += " p.billnote_code = '" + strCode.Replace("'", "''") + "'";
                Str_SQL += " ORDER BY p.dealdate DESC ";
                Str_SQL = GVar.Db.MakeSqlLimit(Str_SQL, 1);
                dtExpire = GVar.Db.GetDataTable(Str_SQL);
                if (dtExpire.Rows.Count != 0) {

                    var row2 = dtExpire.Rows[0];
                    outdate = Convert.ToDateTime(row2["dealdate"].ToString());
                    dealdate = outdate.ToString("yyyy-MM-dd");
                    comp = row2["comp_name"].ToString();
                    total = GMod.ConvertToDouble(row2["total"].ToString());
                }
                else
                {
                    dealdate = string.Empty;
                    comp = string.Empty;
                    total = 0;
                }
                
                // Without a payment the note returns to status 0 with an empty out date, empty
                // text and zero amount; with one it gets status 2 and that payment's date,
                // customer name and total.
                if (dealdate == string.Empty)
                {
                    jCtype = 0;
                }
                else
                {
                    jCtype = 2;
                }
                Str_SQL = string.Empty;
                Str_SQL = " update billnote set ";
                Str_SQL += " billstat = "+jCtype.ToString();
                if (dealdate != "")
                {
                    Str_SQL += " ,outdate = '" + dealdate + "'";
                }
                else
                {
                    Str_SQL += " ,outdate = null";
                }
                Str_SQL += " ,outbigo = '" + comp.Replace("'", "''") + "'";
                Str_SQL += " ,outamount = " + total.ToString();
                Str_SQL += " where  ";
                Str_SQL += " code = '" + strCode.Replace("'", "''") + "'";
                // The cashbook row is found by account and note code, so the same account chosen
                // when discounting must be chosen here or no row matches.
                if (chkKyungBi.IsChecked == true && cmbAcnt.SelectedValue.ToString() != "-1")
                {
                    Str_SQL2 = string.Empty;
                    Str_SQL2 = "";
                    Str_SQL2 += " delete from cashbook ";
                    Str_SQL2 += " where ";
                    // The entry was written under the login office of whoever discounted the note:
                    // this login office, or the note's own office.
                    Str_SQL2 += " ocode IN (" + GVar.LoginUser.OfficeCode.ToString() + ", " + row.Row["ocode"].ToString() + ")";
                    Str_SQL2 += " and acntcode = "+cmbAcnt.SelectedValue.ToString();
                    Str_SQL2 += " and detail = '" + strCode.Replace("'", "''") + "'";
                }
                // As in ProcessDc, the first update that touches no row returns false, and rows
                // handled before it stay changed.
                if (GVar.Db.ExecuteNonQuery(Str_SQL) <= 0)
                {
                    return bolProcess;
                }
                else
                {
                    bolProcess = true;
                    if (chkKyungBi.IsChecked == true && Str_SQL2 != "")
                    {
                        GVar.Db.ExecuteNonQuery(Str_SQL2);
                    }
                }
            }
            return bolProcess;
        }
        #endregion
        /// <summary>
        /// Removes the selected rows from m_dtTable by code after a successful save or cancel, so
        /// the grid matches the filter without a new query.
        /// </summary>
        private void Delete_Selected()
        {
            string strKeys = string.Empty;
            int ix = 0;

            if (this.dataGrid1.SelectedItems.Count == 0)
                return;
            // Builds a comma-joined list of codes with no trailing comma, then splits it again for
            // removal.
            foreach (DataRowView dr in this.dataGrid1.SelectedItems)
            {
                ix++;
                if (ix == this.dataGrid1.SelectedItems.Count)
                {
                    strKeys += string.Format("{0}", dr.Row["code"].ToString());
                }
                else
                {
                    strKeys += string.Format("{0},", dr.Row["code"].ToString());
                }
            }
            string[] arrKeys = strKeys.Split(',');
            for (int i = 0; i < arrKeys.Length; i++)
            {
                GVar.Db.DataRowDelete(m_dtTable, arrKeys[i]);
            }
        }
        private void searchManageBox_Query(object sender, EventArgs e)
        {
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }
        /// <summary>
        /// Returns the key field value of the grid row at the handle, or null for a negative
        /// handle.
        /// </summary>
        private string GetRowKey(int _rowHandle)
        {
            if (_rowHandle < 0) return null;
            var row = this.dataGrid1.GetRow(_rowHandle) as DataRowView;
            return row.Row[m_dbObject.KeyField].ToString();
        }

        /// <summary>
        /// The check on removed items skips the selection made by the initial fill, so loading does
        /// not run an extra query.
        /// </summary>
        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            if (cmbOffice.Items.Count == 0)
                return;

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void txtFind_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
            }
        }

        private void btnFindSetup_Click(object sender, RoutedEventArgs e)
        {
            m_FindSetupWindow.ShowDialog(btnFindSetup);
        }

        /// <summary>
        /// Enables or disables the account and subcode combos with the checkbox and saves its
        /// state.
        /// </summary>
        private void chkKyungBi_Click(object sender, RoutedEventArgs e)
        {
            bool b = (chkKyungBi.IsChecked == true) ? true : false;
            cmbAcnt.IsEnabled = b;
            cmbSubcode.IsEnabled = b;
            m_cfgForm.SetValue(chkKyungBi.Name, chkKyungBi.IsChecked.ToString());
        }

        private void cmbBilltype_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            // If nothing is selected, the previously saved value is written back unchanged.
            m_cfgForm.SetValue("cmbBilltype", cmbBilltype.SelectedValue != null ? cmbBilltype.SelectedValue.ToString() : m_cfgForm.GetValue("cmbBilltype", "-1"));

            ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// Skips the initial fill selection, as the other combos do.
        /// </summary>
        private void cmbSubcode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;
            m_cfgForm.SetValue("cmbSubcode", cmbSubcode.SelectedValue.ToString());
        }

        private void cmbWonUp_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;
            m_cfgForm.SetValue("cmbWonUp", cmbWonUp.SelectedIndex.ToString());
        }

        /// <summary>
        /// Adds thousands separators to the whole-number part and keeps any fraction text as it is;
        /// "14794.5" becomes "14,794.5" and "985206" becomes "985,206".
        /// </summary>
        public string SetComma(string argNum)
        {
            string strNum = string.Empty;
            if (argNum.Contains("."))
            {
                char[] separator = new char[] { '.' };
                string[] split = argNum.Split(separator);
                string val1 = string.Format("{0:#,0}", double.Parse(split[0]));
                strNum = string.Format("{0}.{1}", val1, split[1]);
            }
            else
            {
                string num = string.Format("{0:#,0}", double.Parse(argNum));
                strNum = string.Format("{0}", num);
            }
            return strNum;
        }

        private void txtDcBank_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (txtDcBank != null)
            m_cfgForm.SetValue("txtDcBank", txtDcBank.Text);
        }

        private void txtDcRate_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Only nonzero rates are saved, so clearing the field to zero keeps the last nonzero
            // rate for the next opening.
            if (txtDcRate.Value != 0)
                m_cfgForm.SetValue("txtDcRate", double.Parse(txtDcRate.Text.ToString()).ToString());
        }

        /// <summary>
        /// Saves both radio flags as opposites, switches the form layout and re-queries in the new
        /// mode.
        /// </summary>
        private void rdoTake_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("rdoTake", this.rdoTake.IsChecked.ToString());
            if (this.rdoTake.IsChecked == true)
            {
                m_cfgForm.SetValue("rdoStand", false.ToString());
            }
            else
            {
                m_cfgForm.SetValue("rdoStand", true.ToString());
            }
            Set_Form();
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// Mirror of rdoTake_Click with the flags reversed.
        /// </summary>
        private void rdoStand_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("rdoStand", this.rdoStand.IsChecked.ToString());
            if (this.rdoStand.IsChecked == true)
            {
                m_cfgForm.SetValue("rdoTake", false.ToString());
            }
            else
            {
                m_cfgForm.SetValue("rdoTake", true.ToString());
            }
            Set_Form();
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }
        /// <summary>
        /// Take mode shows the BUY background, allows only cancel and hides wrp1; Stand mode shows
        /// the SALE background, allows only save and shows wrp1. In both modes outbigo stays
        /// read-only and takes the code column's cell style. If neither button is checked, nothing
        /// changes.
        /// </summary>
        private void Set_Form()
        {
            GridColumn col = this.dataGrid1.Columns["outbigo"];
            GridColumn c = this.dataGrid1.Columns["code"];
            Style s = c.CellStyle;
            if (rdoTake.IsChecked == true)
            {
                ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.BUY);
                this.btnSave.IsEnabled = false;
                this.btnDel.IsEnabled = true;
                wrp1.Visibility = Visibility.Collapsed;
                labdate.Content = Properties.Resources.Str02404;
                col.AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                col.CellStyle = s;
            }
            if (rdoStand.IsChecked == true)
            {
                ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.SALE);
                this.btnSave.IsEnabled = true;
                this.btnDel.IsEnabled = false;
                wrp1.Visibility = Visibility.Visible;
                labdate.Content = Properties.Resources.Str02377;
                col.AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                col.CellStyle = s;
            }
        }
        /// <summary>
        /// Only remarks edits are saved; a pending proposed value on an unchanged row is committed
        /// first so UpdateRow saves the new text.
        /// </summary>
        private void dataview_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            if (e.Column.FieldName == "remarks")
            {
                DataRow dr = (e.Row as DataRowView).Row;
                if (dr.RowState == DataRowState.Unchanged && dr.HasVersion(DataRowVersion.Proposed))
                {
                    dr.EndEdit();
                }
                this.m_dbObject.UpdateRow(dr, false);
            }
            
        }
    }
}
