/*
 * Lists bills and notes whose expiry date falls in a chosen range, either still pending (billstat
 * 0) or already settled (billstat 1), and lets the user settle or un-settle the selected rows.
 * RefreshSheet builds the query from GetSqlSelect plus filters read from the combos, the date
 * picker, the radio buttons and the find box, and binds the result to dataGrid1 through m_dtTable.
 * btnSave_Click runs ProcessDue and btnDel_Click runs ProcessDue_Cancel. Both update billnote row
 * by row and, when chkKyungBi is checked, also write or delete a matching cashbook entry. After
 * either one succeeds, Delete_Selected drops the handled rows from m_dtTable. Form choices are
 * saved in m_cfgForm as they change and restored in Window_Loaded.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Data;
using MjLib;                // 참조파일(함수)을 Include한다.
using MjLib.DB;
using MjWpfForms;
using MjWpfControls;
using DevExpress.Xpf.Grid; 
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;

namespace J3Main 
{
    [System.ComponentModel.DesignTimeVisible(false)]

    public partial class BillnoteDueManageUC : MdiChildCommon
    {
        /// <summary>
        /// Used only by GetRowKey, for its KeyField name.
        /// </summary>
        BillnoteTable m_dbObject;
        /// <summary>
        /// Holds the current query result bound to dataGrid1. It stays null until the first query,
        /// which btnSave_Click and btnDel_Click check before doing anything.
        /// </summary>
        System.Data.DataTable m_dtTable;
        IConfigManager  m_cfgForm;
        IConfigManager  m_cfgGrid;
        /// <summary>
        /// Holds the find-box field setup. RefreshSheet uses it to turn txtFind text into a WHERE
        /// fragment.
        /// </summary>
        private FindSetupWindow m_FindSetupWindow;
        private string m_Title_Name = string.Empty;

        public BillnoteDueManageUC()
        {
            InitializeComponent();
            // The form settings key is the class name. The grid layout key and the find-setup key
            // ("_FindSetup" suffix) are both derived from that form config's ID.
            m_dbObject = new BillnoteTable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup")); //최근검색항목설정(최상단에 사용스럽게 추가함)
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Aborts loading when the shared load routine fails, so none of the combos or config
            // values below are touched.
            if (!LoadedCommon(m_cfgForm)) { this.Close(); return; }

            //조회일자 초기값 이번달 설정
            dtpDate.SelectedDate1 = dtpDate.SelectedDate1.AddDays(1 - dtpDate.SelectedDate1.Day);
            // Moves SelectedDate1 to day 1 of its month; for example, the 17th becomes
            // AddDays(-16), the 1st. It moves SelectedDate2 to its month's last day: from the 15th
            // of a 30-day month, AddMonths(1) gives the 15th of the next month, and subtracting 15
            // days lands on the 30th. If the month is followed by a shorter one, AddMonths clamps,
            // e.g. the 31st becomes the 28th, and minus 28 days is still the 31st.
            dtpDate.SelectedDate2 = dtpDate.SelectedDate2.AddMonths(1).AddDays(-(dtpDate.SelectedDate2.AddMonths(1).Day));

            //2017-10-17 관리자 그룹 직매장 조회 Start
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                // Fills the office list with ALL as item 0, which RefreshSheet skips as a filter.
                // Only the argument passed to GetFillComboBoxData differs between the two
                // branches.
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 1), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            }
            else
            {
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 0), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            }
            //2017-10-17 관리자 그룹 직매장 조회 End

            //2017-07-30 어음수표구분으로 어음/수표조회 Start
            FillComboBoxUtil.Fill(cmbBilltype, BillnoteTable.GetFillComboBoxData13(), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbBilltype",  "-1"));
            //2017-07-30 어음수표구분으로 어음/수표조회 End

            //2015-09-02 경리처리 계정과목,거래처 불러오기 Start
            FillComboBoxUtil.Fill(cmbAcnt, CashBookAccountsTable.GetFillComboBoxDataWithParam(BizMode.BUY), Properties.Resources.Str05313, FillComboBoxUtil.TopItemType.MANUAL);
            // The stored default "0" is the value ProcessDue treats as ctype 0 and subcode 0 when
            // writing cashbook rows.
            FillComboBoxUtil.Fill(cmbSubcode, BankbookTable.GetFillComboBoxData_Detail(true), FillComboBoxUtil.TopItemType.NONE, m_cfgForm.GetValue("cmbSubcode", "0"));
            //2015-09-02 경리처리 계정과목,거래처 불러오기 End

            if (m_cfgForm.GetValue("rdoTake", false.ToString()) == true.ToString()) { rdoTake.IsChecked = true; }
            // Both radio states are restored from config, and rdoTake_Click/rdoStand_Click always
            // save them as a complementary pair. When neither is stored as "True", the XAML
            // defaults apply.
            if (m_cfgForm.GetValue("rdoStand", false.ToString()) == true.ToString()) { rdoStand.IsChecked = true; }

            // Must follow the radio restore, because Set_Form reads the radio state to pick
            // buttons, colours and whether outbigo can be edited.
            Set_Form();

            //2017-12-19 최근검색항목설정 Start
            m_FindSetupWindow.AddA("a.code", Properties.Resources.Str02387, FindSetupWindow.OperatorType.StartsWith, true);   //어음코드
            // The find box matches note codes and amounts with StartsWith. LoadRecentSetting then
            // restores which of these fields were last selected.
            m_FindSetupWindow.AddN("a.amount", Properties.Resources.Str02386, FindSetupWindow.OperatorType.StartsWith);                                     //어음금액
            m_FindSetupWindow.LoadRecentSetting();
            m_FindSetupWindow.Owner = this.Owner;
            //2017-12-19 최근검색항목설정 End

            if (m_cfgForm.GetValue("chkKyungBi", false.ToString()) == true.ToString())
            {
                // The account and sub-account combos are enabled only while bookkeeping is on,
                // mirroring chkKyungBi_Click.
                this.chkKyungBi.IsChecked = true;
                this.cmbAcnt.IsEnabled = true;
                this.cmbSubcode.IsEnabled = true;
            }
            else
            {
                this.chkKyungBi.IsChecked = false;
                this.cmbAcnt.IsEnabled = false;
                this.cmbSubcode.IsEnabled = false;
            }

            // Grid styling comes last, after all filter controls are filled.
            InitSpread();
        }

        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL);
            
            // The creator and updater columns map user codes to names through the same employee
            // list.
            cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);   //시스템 정보 데이터 생성자/수정자 추가
            cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);   //시스템 정보 데이터 생성자/수정자 추가

            // The amount column's decimal places follow the shared price precision setting.
            dataGrid1.SetColumnTypeNumber("amount", GVar.ConfigDB.OptPriceDecNum);
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The permission check runs here rather than in Window_Loaded. The first query is then
            // fired as a simulated click once the window has rendered.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE)) { this.Close(); return; }
            btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }
        
        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Saves the form settings, then the grid's column layout, so both are restored on the
            // next open.
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        /// <summary>
        /// Shortcuts act only with no modifier key held, and mark the key handled so the grid or
        /// the focused control doesn't also process it. F2 triggers btnSave, which settles notes.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
			{
                case Key.F2:    // [F2] - 추가
                    {
                        if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                        {
                            ControlsUtil.PerformClick(btnSave);
                            e.Handled = true;
                        }
                        break;
                    }
                case Key.F4:    // [F4] - 삭제
                    {
                        if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                        {
                            ControlsUtil.PerformClick(btnDel);
                            e.Handled = true;
                        }
                        break;
                    }
                case Key.F5:    // [F5] - 조회
                    {
                        if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                        {
                            ControlsUtil.PerformClick(btnQuery);
                            e.Handled = true;
                        }
                        break;
                    }
                case Key.F7:    // [F7] - 출력
                    {
                        if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                        {
                            ControlsUtil.PerformClick(btnPrint);
                            e.Handled = true;
                        };
                        break;
                    }
                case Key.F8:    // [F8] - 엑셀
                    {
                        if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                        {
                            ControlsUtil.PerformClick(btnExcel);
                            e.Handled = true;
                        }
                        break;
                    }
                case Key.Escape:    // [Esc] - 닫기
                    {
                        if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                        {
                            ControlsUtil.PerformClick(btnClose);
                            e.Handled = true;
                        }
                        break;
                    }
            }
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing requires the separate "(GV)PrintYn" permission, not the form's own view
            // right.
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false)) //2019.01.09 출력여부에 대한 권한이 있는지 확인한다.  
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str11068, "");
                return;
            }
            MjDataGridPrintContent Cnt = new MjDataGridPrintContent();
            Cnt.Header.Title = this.Title;
            Cnt.Header.LeftText = GVar.LoginUser.OfficeName;
            // The centre header shows the queried expiry date range between two resource strings,
            // and the page is printed landscape.
            Cnt.Header.CenterText = Properties.Resources.Str05608 + " " + dtpDate.Text1 + " ~ " + dtpDate.Text2 + Properties.Resources.Str05599;
            Cnt.IsLandscape = true;
            dataGrid1.PrintDialog(Cnt, false);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1);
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
        /// Returns the SELECT and FROM part without WHERE or ORDER BY, which RefreshSheet appends.
        /// The INNER JOINs drop any note lacking a matching bank, customer, or code_dictionary
        /// entry (category 13 for billtype, 14 for billstat). The LEFT JOIN keeps notes with no
        /// ccode2, leaving back_name null.
        /// </summary>
        private string GetSqlSelect()
        {
            string SQL = " SELECT ";
            SQL += " a.code, a.ocode, a.billpart, ";
            SQL += " a.billtype, b.name AS billtype_name, ";
            SQL += " a.bankcode, c.bankalias AS bankname,";
            SQL += " a.amount, a.publisher, a.issuedate, a.expiredate, ";
            SQL += " a.backsign, a.ccode, ";
            SQL += " d.comp_name AS deal_name,";
            SQL += " a.dealdate, a.hidden, a.remarks, ";
            SQL += " a.billstat, e.name AS billstat_name, ";
            SQL += " a.ccode2, f.comp_name AS back_name, ";
            SQL += " a.outdate, a.outamount, a.outbigo, ";

            //2019-03-06 시스템 정보 표시 추가 Start
            SQL += " a.data_created, ";
            SQL += " a.data_creator, ";
            SQL += " a.data_updated, ";
            SQL += " a.data_updater ";
            //2019-03-06 시스템 정보 표시 추가 End

            SQL += " FROM billnote AS a";
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                // With the office-director add-on, only notes whose office is linked to the login
                // office in office_x_office are returned.
                SQL += " INNER JOIN office_x_office ox ON (a.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")"; 
            }
            SQL += " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " AS b ON (a.billtype = b.code AND b.cate_code = 13" + GMod.GetTransWhr("b") + ")";
            SQL += " INNER JOIN bank AS c ON a.bankcode = c.code";
            SQL += " INNER JOIN customers AS d ON a.ccode = d.code";
            SQL += " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " AS e ON (a.billstat = e.code AND e.cate_code = 14" + GMod.GetTransWhr("e") + ")";
            SQL += " LEFT JOIN customers AS f ON a.ccode2 = f.code";
            return SQL;
        }
        private void RefreshSheet()
        {
            // Clears the selection first, so no stale rows stay selected once ItemsSource is
            // replaced.
            dataGrid1.SelectedItems.Clear();

            string SQL = GetSqlSelect();
            string Whrs = string.Empty;

            // Index 0 is the ALL top item, so only a real choice adds an office or bill-type
            // filter.
            if (cmbOffice.SelectedIndex > 0)
            {
                Whrs += string.Format(" AND a.ocode = {0}", cmbOffice.SelectedValue);
            }
            //2017-07-30 어음수표구분으로 어음/수표조회 Start
            if (cmbBilltype.SelectedIndex > 0)
            {
                Whrs += string.Format(" AND a.billtype = {0}", cmbBilltype.SelectedValue);
            }
            //2017-07-30 어음수표구분으로 어음/수표조회 End
            //2017-12-19 최근검색항목설정 Start
            if (txtFind.Text != string.Empty && m_FindSetupWindow.SelCount() > 0)
            {
                Whrs += " AND (" + m_FindSetupWindow.GetSQL(txtFind.Text) + ")";
            }
            //2017-12-19 최근검색항목설정 End

            Whrs += string.Format(" and a.expiredate between '{0}' and '{1}'", dtpDate.Text1, dtpDate.Text2);
            // Only billpart 1 rows are listed.
            Whrs += string.Format(" AND a.billpart = {0}", 1);  //2차어음은 제외(2)
            
            // Settled mode lists billstat 1. Every other case, including neither radio being
            // checked, lists billstat 0.
            if (rdoTake.IsChecked == true) {
                Whrs += string.Format(" AND a.billstat = {0}", "1");
            }
            else {
                Whrs += string.Format(" AND a.billstat = {0}", "0");
            }
            Whrs += string.Format(" AND a.hidden = {0}", "0");

            // Every clause starts with a four-character " AND"/" and", and the date clause is
            // always added, so Whrs is never empty here. Substring(4) strips the first connector,
            // giving e.g. "WHERE a.ocode = 3 AND ...".
            if (Whrs != string.Empty) {
                SQL += " " + "WHERE" + Whrs.Substring(4);

            }
            SQL += " ORDER BY a.code ";

            // Disposes the previous table before replacing it, because each refresh creates a new
            // DataTable.
            if (m_dtTable != null) { m_dtTable.Dispose(); }
            m_dtTable = GVar.Db.GetDataTable(SQL, true);
            // Sets "code" as the primary key on the new table, which Delete_Selected relies on
            // when it removes rows by code.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { "code" });
            dataGrid1.ItemsSource = m_dtTable;

            // The "no rows" message appears only for a search with text, not for an empty date
            // range.
            if (m_dtTable.Rows.Count == 0 && txtFind.Text != string.Empty)
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false);
            }

            if (m_dtTable.Rows.Count > 0)
            {
                dataGrid1.View.Focus();
            }
        }
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // btnSave requires INPUT rights, a completed query and a non-empty selection. With
            // bookkeeping on, it also requires both an account and a sub-account other than "-1".
            // The user must then confirm.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT)) { return; }

            if (m_dtTable == null)
            {
                MessageBox.Show(Properties.Resources.Str05656, Properties.Resources.Str01055);
                return;
            }

            if (dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show(Properties.Resources.Str05654, Properties.Resources.Str01055);
                return;
            }

            if (chkKyungBi.IsChecked == true)
            {
                if ((cmbAcnt.SelectedValue.ToString() == "-1") || (cmbSubcode.SelectedValue.ToString() == "-1"))
                {
                    MessageBox.Show(Properties.Resources.Str05657, Properties.Resources.Str01055);
                    return;
                }
            }

            if (MessageBox.Show(Properties.Resources.Str05634, Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question)
                    != MessageBoxResult.Yes)
            {
                return;
            }

            this.Cursor = Cursors.Wait;
            // On success, the handled rows are removed from the grid, since they no longer match
            // the billstat 0 filter. On failure, the grid stays as is, even though rows handled
            // before the failing one are already updated.
            if (!ProcessDue())
            {
                FloatMsg.Show(Properties.Resources.Str05635, this, false);
            }
            else
            {
                FloatMsg.Show(Properties.Resources.Str05644, this, false);
                Delete_Selected();
            }

            this.Cursor = Cursors.Arrow;
        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            // Cancelling requires DEL rights, a completed query, a selection and confirmation, but
            // doesn't check the bookkeeping combos. ProcessDue_Cancel skips the cashbook delete
            // when the account is "-1".
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.DEL)) { return; }

            if (m_dtTable == null)
            {
                MessageBox.Show(Properties.Resources.Str05655, Properties.Resources.Str01055);
                return;
            }

            if (dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show(Properties.Resources.Str05658, Properties.Resources.Str01055);
                return;
            }

            if (MessageBox.Show(Properties.Resources.Str05647, Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question)
                    != MessageBoxResult.Yes)
            {
                return;
            }

            this.Cursor = Cursors.Wait;
            if (!ProcessDue_Cancel())
            {
                FloatMsg.Show(Properties.Resources.Str05648, this, false);
            }
            else
            {
                FloatMsg.Show(Properties.Resources.Str05651, this, false);
                Delete_Selected();
            }

            this.Cursor = Cursors.Arrow;
        }

        //2015-09-02 경리처리 수불부 저장 추가 Start
        private bool ProcessDue()
        {
            // Returns true once at least one billnote update succeeds. It returns false at the
            // first update that affects no rows, leaving earlier rows updated.
            bool Rtn = false;
            string SQL = string.Empty;
            string cashSQL = string.Empty;
            string BillnoteCode = string.Empty;
            string Settle_bigo = string.Empty;
            string outdate = string.Empty;
            double amount  =0;
            int ctype, subcode, acntcode;

            //거래처 , 직원 , 기타거래처
            if (cmbSubcode.SelectedValue.ToString() == "0")
            {
                subcode = 0;
                ctype = 0;
            }
            else
            {
                ctype = 2;
                subcode = Convert.ToInt32(cmbSubcode.SelectedValue.ToString());
            }
            
            //손익계산서계정유무
            SQL = "select profits_yn from cashbook_accounts where code = " +  cmbAcnt.SelectedValue.ToString();
            // Asks whether the chosen account is a profit-and-loss account. The 0/1 result goes
            // into cashbook.profit_yn, despite the variable name. This query runs even when
            // bookkeeping is off.
            if (Convert.ToString(GVar.Db.ExecuteScalar(SQL)) == "False") //손익계산서계정 유무
            {
                acntcode = 0;
            }
            else
            {
                acntcode =1;
            } 

            foreach (System.Data.DataRowView Rowview in dataGrid1.SelectedItems)
            {
                // Doubles single quotes because the values are pasted into SQL text.
                BillnoteCode = Rowview.Row["code"].ToString().Replace("'", "''");
                // outbigo can be edited in the grid only in pending mode (see Set_Form), so a
                // remark typed by the user is stored here.
                Settle_bigo = Rowview.Row["outbigo"].ToString().Replace("'", "''");
                amount = Convert.ToDouble(Rowview.Row["amount"].ToString());      //결제금액

                // A blank outdate becomes today's date. Otherwise the first 10 characters of the
                // cell's text are used.
                if (Rowview.Row["outdate"].ToString() == string.Empty)
                {
                    outdate = DateTime.Today.ToString("yyyy-MM-dd");
                }
                else
                {
                    outdate = Rowview.Row["outdate"].ToString().Substring(0, 10);
                }

                SQL = string.Empty;
                SQL = " update billnote set ";
                SQL += " billstat = 1  ";
                SQL += " ,outdate = '" + outdate + "'";
                // Copies the note's own amount into outamount within the same row, so the settled
                // amount always equals the face amount.
                SQL += " ,outamount = amount  ";
                SQL += " ,outbigo = '" + Settle_bigo + "'";
                SQL += " where  ";
                SQL += " code = '" + BillnoteCode + "'";
                

                if (chkKyungBi.IsChecked == true)
                {
                    cashSQL = string.Empty;
                    // Column-to-value order: office is the login office, sdate is the note's
                    // expiry date, detail is the note code, income is the amount, and outlay is 0.
                    // input1_type is 3 and the creator and updater are the login user.
                    // ProcessDue_Cancel later finds this row by detail and acntcode.
                    cashSQL = " INSERT INTO cashbook ";
                    cashSQL += " (ocode, sdate, ctype, subcode, ";
                    cashSQL += " acntcode, detail, income, outlay,  ";
                    cashSQL += " uname, cname, transfer, profit_yn,  ";
                    cashSQL += " input1_type, b_logcode,  ";
                    cashSQL += " data_created, data_creator, data_updater)  ";
                    cashSQL += " VALUES ( ";
                    cashSQL += GVar.LoginUser.OfficeCode.ToString();
                    cashSQL += " ,'" + Rowview.Row["expiredate"].ToString() + "'" ;
                    cashSQL += " ," + ctype.ToString() ;
                    cashSQL += " ," + subcode.ToString();

                    cashSQL += " ," + cmbAcnt.SelectedValue.ToString();
                    cashSQL += " ,'" + BillnoteCode + "'";
                    cashSQL += " ," + amount.ToString() ;
                    cashSQL += " , 0" ;
                    cashSQL += " , ''";
                    cashSQL += " , ''";
                    cashSQL += " , 0";

                    cashSQL += " , " + acntcode.ToString();
                    cashSQL += " , 3";
                    cashSQL += " , 0";
                    cashSQL += " , NOW()";
                    cashSQL += " , " + GVar.LoginUser.UserCode.ToString();
                    cashSQL += " , " + GVar.LoginUser.UserCode.ToString();                   
                    cashSQL += ")";
                }

                // The billnote update runs first. The cashbook row is inserted only after it
                // succeeds, and the insert's row count doesn't affect the returned value.
                if (GVar.Db.ExecuteNonQuery(SQL) <= 0) return false;
                
                Rtn = true;

                if ((chkKyungBi.IsChecked == true) && (cashSQL != "")) {
                    GVar.Db.ExecuteNonQuery(cashSQL);
                }
            }

            return Rtn;
        }

        /// <summary>
        /// Reverses ProcessDue for each selected note. If any payment references the note, it takes
        /// the latest payment by dealdate and becomes billstat 2 with that payment's date, company
        /// name and total. Otherwise it returns to billstat 0 with a null outdate, empty outbigo
        /// and zero outamount.
        /// </summary>
        private bool ProcessDue_Cancel()
        {
            bool Rtn = false;
            string SQL = string.Empty;
            string cashSQL = string.Empty;
            string BillnoteCode = string.Empty;
            string outdate = string.Empty;
            int billstat;
            string outbigo = string.Empty;
            double outamount = 0;
            foreach (System.Data.DataRowView Rowview in dataGrid1.SelectedItems)
            {
                BillnoteCode = Rowview.Row["code"].ToString().Replace("'", "''");
                // Reset for each row, so a note without payments doesn't inherit the previous
                // row's payment data.
                outdate = string.Empty; outbigo = string.Empty; outamount = 0;
                SQL = string.Empty;
                SQL = " select p.dealdate, p.total, c.comp_name from payment AS p";
                SQL += " INNER JOIN customers AS c ON p.ccode = c.code ";
                SQL += " where  ";
                SQL += " p.billnote_code = '" + BillnoteCode + "'";
                SQL += " ORDER BY p.dealdate DESC ";

                // Keeps only the newest payment row, using the database-specific limit syntax.
                SQL = GVar.Db.MakeSqlLimit(SQL, 1);
                
                DataTable TempTable = GVar.Db.GetDataTable(SQL,true);

                if (TempTable.Rows.Count != 0)
                {
                    DataRow Tmp_row = TempTable.Rows[0];
                    DateTime temp = Convert.ToDateTime(Tmp_row["dealdate"].ToString());
                    outdate = temp.ToString("yyyy-MM-dd");
                    outbigo = Tmp_row["comp_name"].ToString().Replace("'", "''");
                    outamount = GMod.ConvertToDouble((Tmp_row["total"].ToString()));

                }

                if (outdate == string.Empty)
                {
                    billstat = 0;
                }
                else
                {
                    billstat = 2;
                }

                SQL = string.Empty;
                SQL = " update billnote set ";
                SQL += " billstat = " + billstat.ToString();
                if (outdate != "")
                {
                    SQL += " ,outdate = '" + outdate + "'";
                }
                else
                {
                    SQL += " ,outdate = null";
                }
                SQL += " ,outbigo = '" + outbigo + "'";
                SQL += " ,outamount = " + outamount.ToString();
                SQL += " where  ";
                SQL += " code = '" + BillnoteCode + "'";

                // Deletes cashbook rows only for the account currently chosen in cmbAcnt. It
                // matches the note code in detail, so an entry written under a different account
                // stays.
                if (chkKyungBi.IsChecked == true && cmbAcnt.SelectedValue.ToString() != "-1")
                {
                    cashSQL = string.Empty;
                    cashSQL = "";
                    cashSQL += " delete from cashbook ";
                    cashSQL += " where ";
                    // The entry was written under the login office of whoever processed the note:
                    // this login office, or the note's own office.
                    cashSQL += " ocode IN (" + GVar.LoginUser.OfficeCode.ToString() + ", " + Rowview.Row["ocode"].ToString() + ")";
                    cashSQL += " and acntcode = " + cmbAcnt.SelectedValue.ToString();
                    cashSQL += " and detail = '" + BillnoteCode + "'";
                }

                // Same order and early return as ProcessDue: the billnote update must affect a row
                // before the cashbook delete runs.
                if (GVar.Db.ExecuteNonQuery(SQL) <= 0) return false;
                
                Rtn = true;

                if (chkKyungBi.IsChecked == true && cashSQL != "") {
                    GVar.Db.ExecuteNonQuery(cashSQL);
                }
            }

            return Rtn;
        }

        /// <summary>
        /// Joins the selected codes with commas and splits them again, then passes each code with
        /// m_dtTable to DataRowDelete. The codes are gathered before any deletion, so removing rows
        /// doesn't disturb the loop over SelectedItems.
        /// </summary>
        private void Delete_Selected()
        {
            string del_Array = string.Empty;
            int cnt = 0;

            // Returns early on an empty selection, otherwise the split would yield one empty code.
            if (dataGrid1.SelectedItems.Count == 0) { return; }

            foreach (System.Data.DataRowView row in dataGrid1.SelectedItems)
            {
                cnt++;
                if (cnt == dataGrid1.SelectedItems.Count)
                {
                    del_Array += string.Format("{0}", row.Row["code"].ToString());
                }
                else
                {
                    del_Array += string.Format("{0},", row.Row["code"].ToString());
                }
            }

            string[] Del_Rows = del_Array.Split(',');


            for (int index = 0; index < Del_Rows.Length; index++)
            {
                GVar.Db.DataRowDelete(m_dtTable, Del_Rows[index]);
            }
        }
        //--2015-09-02 경리처리 수불부 저장 추가 End

        private void searchManageBox_Query(object sender, EventArgs e)
        {
            btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }

        private string GetRowKey(int _rowHandle)
        {
            // Treats a negative row handle as having no key.
            if (_rowHandle < 0) { return null; }

            return (dataGrid1.GetRow(_rowHandle) as System.Data.DataRowView).Row[m_dbObject.KeyField].ToString();
        }

        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips the selection set while the combo is being filled, which has no removed item.
            // The first query comes from Window_ContentRendered instead.
            if (e.RemovedItems.Count == 0 || cmbOffice.Items.Count == 0) { return; }
            
            btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }
        private void txtFind_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the find box runs the query, and the key is marked handled.
            if (e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
            }
        }

        private void btnFindSetup_Click(object sender, RoutedEventArgs e)
        {
            // The find-field setup opens as a dialog centred on its button. Its choices take
            // effect at the next query.
            m_FindSetupWindow.ShowDialog(btnFindSetup, HorizontalAlignment.Center);
        }
        //선택에 따른 내용설정
        private void chkKyungBi_Click(object sender, RoutedEventArgs e)
        {
            // Mirrors the check box into both bookkeeping combos and saves the state for the next
            // open.
            bool myBool;
            if (this.chkKyungBi.IsChecked == true)
            {
                myBool = true;
            }
            else
            {
                myBool = false;
            }
            this.cmbAcnt.IsEnabled = myBool;
            this.cmbSubcode.IsEnabled = myBool;
            m_cfgForm.SetValue("chkKyungBi", this.chkKyungBi.IsChecked.ToString());
        }

        //2017-07-30 어음수표구분으로 어음/수표조회 Start
        private void cmbBilltype_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores the initial fill. A null selection rewrites the stored value with itself,
            // leaving it unchanged, and the query is rerun either way.
            if (e.RemovedItems.Count == 0) { return; }
            if (cmbBilltype.SelectedValue != null )
            {
                m_cfgForm.SetValue("cmbBilltype", cmbBilltype.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("cmbBilltype", m_cfgForm.GetValue("cmbBilltype", "-1"));
            }
            ControlsUtil.PerformClick(btnQuery);
        }
        //2017-07-30 어음수표구분으로 어음/수표조회 End

        private void cmbSubcode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Saves the sub-account choice without requerying, since it affects only the cashbook
            // rows written by ProcessDue.
            if (e.RemovedItems.Count == 0) { return; }
            m_cfgForm.SetValue("cmbSubcode", cmbSubcode.SelectedValue.ToString());  //경리처리계정 설정값 저장
        }

        private void rdoTake_Click(object sender, RoutedEventArgs e)
        {
            // Stores both radio keys as opposites, so Window_Loaded never restores both as
            // checked. Set_Form then switches the form mode, and the query reruns with the
            // matching billstat filter.
            m_cfgForm.SetValue("rdoTake", rdoTake.IsChecked.ToString());
            if (rdoTake.IsChecked == true)
            {
                m_cfgForm.SetValue("rdoStand", "False");
            }
            else
            {
                m_cfgForm.SetValue("rdoStand", "True");
            }
            Set_Form();
            btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));  //라디오 버튼 클릭시 조회버튼 누른 효과 추가
        }

        private void rdoStand_Click(object sender, RoutedEventArgs e)
        {
            // Same as rdoTake_Click with the roles swapped.
            m_cfgForm.SetValue("rdoStand", rdoStand.IsChecked.ToString());
            if (rdoStand.IsChecked == true)
            {
                m_cfgForm.SetValue("rdoTake", "False");
            }
            else
            {
                m_cfgForm.SetValue("rdoTake", "True");
            }
            Set_Form();
            btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));  //라디오 버튼 클릭시 조회버튼 누른 효과 추가
        }

        /// <summary>
        /// Switches between settled mode (rdoTake) and pending mode (rdoStand). Settled mode allows
        /// only btnDel, hides wrp1 and makes outbigo read-only with the code column's style.
        /// Pending mode allows only btnSave, shows wrp1 and makes outbigo editable with the
        /// billpart column's style. If neither radio is checked, nothing changes.
        /// </summary>
        private void Set_Form()
        {
            Style temp_style = dataGrid1.Columns["code"].CellStyle;
            Style cell_Style = dataGrid1.Columns["billpart"].CellStyle;

            // Despite its name, this variable holds the outbigo column, whose text ProcessDue
            // writes back to the database.
            GridColumn outdate_Col = dataGrid1.Columns["outbigo"];

            if (rdoTake.IsChecked == true)
            {
                ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.BUY);
                btnSave.IsEnabled = false;
                btnDel.IsEnabled = true;
                wrp1.Visibility = Visibility.Collapsed;
                outdate_Col.AllowEditing = DevExpress.Utils.DefaultBoolean.False;

                outdate_Col.CellStyle = temp_style;
            }

            if (rdoStand.IsChecked == true)
            {
                ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.SALE);
                btnSave.IsEnabled = true;
                btnDel.IsEnabled = false;
                wrp1.Visibility = Visibility.Visible;

                outdate_Col.AllowEditing = DevExpress.Utils.DefaultBoolean.True;
                outdate_Col.CellStyle = cell_Style;
            }

        }
    }
}
