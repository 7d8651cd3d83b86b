/*
 * Lists bill notes with billpart 1 whose expiry date is in a chosen range, and lets the user mark
 * selected notes as dishonored (billstat 4) or undo that. Loading restores the filters from
 * per-user config and fills the combos and search fields. Rendering then checks view authority and
 * starts the first query. RefreshSheet joins GetSqlSelect with the filter conditions and binds the
 * result, m_dtTable, to dataGrid1. Save runs ProcessBudo and Delete runs ProcessBudo_Cancel on the
 * selected rows; on success Delete_Selected drops those rows from the grid. The rdoTake and
 * rdoStand radios choose which statuses are listed, and Set_Form enables only the matching action
 * button.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Data;
using DevExpress.Xpf.Grid;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;

namespace J3Main
{
    /// <summary>
    /// BillnoteBudoManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class BillnoteBudoManageUC : MdiChildCommon
    {
        #region 변수

        private string m_Title_Name = string.Empty;

        /// <summary>
        /// Only its KeyField is read, in GetRowKey, to pick a grid row's key column.
        /// </summary>
        private BillnoteTable m_dbObject;
        /// <summary>
        /// Result of the last query, bound to dataGrid1. It is null until the first query, which
        /// Save and Delete check, and each refresh disposes and replaces it.
        /// </summary>
        private DataTable m_dtTable;

        /// <summary>
        /// Per-user settings: the form config holds cmbBilltype, rdoTake and rdoStand, and the grid
        /// config is keyed by the form config's ID.
        /// </summary>
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;

        /// <summary>
        /// Search-field chooser used by RefreshSheet to turn txtFind's text into a SQL condition.
        /// </summary>
        private FindSetupWindow m_FindSetupWindow;

        #endregion


        /// <summary>
        /// 생성자
        /// </summary>
        public BillnoteBudoManageUC()
        {
            // 화면 initialize
            InitializeComponent();

            // DB Object 인스턴스 생성
            m_dbObject = new BillnoteTable(GVar.Db);

            // The form config is keyed by this class's name, so each screen type keeps its own
            // settings.
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            // The chooser gets the database kind and its own config, stored under the form ID with
            // the suffix "_FindSetup".
            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup", 1));
        }

        /// <summary>
        /// 초기화
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load step fails, the window closes before any combo, date or grid
            // setup runs.
            if (!LoadedCommon(m_cfgForm))
            {
                Close();
                return;
            }

            //금일기준으로 당월
            dtpDate.SelectedDate1 = dtpDate.SelectedDate1.AddDays(1 - dtpDate.SelectedDate1.Day);
            // Moves the range to the whole month. Date1 on day 15 gets AddDays(-14) and lands on
            // day 1. Date2 on day 15 is pushed a month ahead, still day 15, then moved back 15
            // days to the last day of its original month.
            dtpDate.SelectedDate2 = dtpDate.SelectedDate2.AddMonths(1).AddDays(-dtpDate.SelectedDate2.AddMonths(1).Day);
            
            
            // With AddonOfficesDirector on, the office list is fetched with 1 instead of 0,
            // matching the office_x_office join in GetSqlSelect. Both branches put an ALL item on
            // top and preselect the login user's office.
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 1, ""), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            }else {
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 0, ""), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            }
            // The bill type combo restores the last saved choice, defaulting to "-1" when nothing
            // is stored.
            FillComboBoxUtil.Fill(cmbBilltype, BillnoteTable.GetFillComboBoxData13(), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbBilltype", "-1"));

            dtpBudodate.DateTime = DateTime.Today;

            // Radio states are stored as the strings "True" and "False". If neither was saved as
            // "True", neither radio is checked and the query falls back to statuses 0 and 2.
            if (m_cfgForm.GetValue("rdoTake", false.ToString()) == true.ToString())
                rdoTake.IsChecked = true;

            if (m_cfgForm.GetValue("rdoStand", false.ToString()) == true.ToString())
                rdoStand.IsChecked = true;

            // Runs after the radios are restored so the enabled buttons and the panel background
            // match the restored mode.
            Set_Form();


            // The free-text search can target note code and amount, both with LIKE.
            // LoadRecentSetting then restores which fields were last selected.
            m_FindSetupWindow.AddA("a.code", Properties.Resources.Str02387, FindSetupWindow.OperatorType.LIKE);   
            m_FindSetupWindow.AddN("a.amount", Properties.Resources.Str02386, FindSetupWindow.OperatorType.LIKE);
            m_FindSetupWindow.LoadRecentSetting();
            m_FindSetupWindow.Owner = Owner;

            // Grid setup comes last, after combos and filters are ready.
            InitSpread();
        }

        /// <summary>
        /// Applies the stored grid layout and view style. It gives the creator and updater columns
        /// the employee list as their combo source and formats amount with the configured price
        /// decimal count.
        /// </summary>
        void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);
 
            cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);

            dataGrid1.SetColumnTypeNumber("amount", GVar.ConfigDB.OptPriceDecNum, false, false, true);
        }

        /// <summary>
        /// 권한 검사
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Authority is checked only once content has rendered. Failure closes the window;
            // success runs the first query by raising the query button's click.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE))
            {
                Close();
                return;
            }

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Saves form settings first, then the grid layout.
            ClosingCommon(m_cfgForm);

            dataGrid1.MjSaveLayout();
        }

        /// <summary>
        /// 폼 전체 키보드 처리
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Each shortcut fires only with no modifier keys and marks the key handled. F2 runs
            // Save (mark dishonored) and F4 runs Delete (cancel dishonor).
            switch (e.Key)
            {
                case Key.F2:   // 저장,입력
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnSave);
                        e.Handled = true;
                    }

                    break;

                case Key.F4:   // 삭제
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnDel);
                        e.Handled = true;
                    }

                    break;

                case Key.F5:   // 조회
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnQuery);
                        e.Handled = true;
                    }

                    break;

                case Key.F7:   // 인쇄
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnPrint);
                        e.Handled = true;
                    }

                    break;

                case Key.F8:   // 엑셀
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnExcel);
                        e.Handled = true;
                    }

                    break;

                case Key.Escape:   // 닫기
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }

                    break;
            }
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing needs the separate (GV)PrintYn permission on top of screen access.
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }

            MjWpfControls.MjDataGridPrintContent contents = new MjWpfControls.MjDataGridPrintContent();
            contents.Header.Title = Title;
            contents.Header.LeftText = GVar.LoginUser.OfficeName;
            // The header's center text shows the expiry-date range used as the filter.
            contents.Header.CenterText = Properties.Resources.Str05608 + " " + dtpDate.Text1 + " ~ " + dtpDate.Text2 + Properties.Resources.Str05599;
            
            contents.IsLandscape = true;

            dataGrid1.PrintDialog(contents);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1);
        }

        /// <summary>
        /// 닫기
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// 조회
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet();
        }


        #region User 생성 메서드
        /// <summary>
        /// SELECT SQL
        /// </summary>
        private string GetSqlSelect()
        {
            // Because bank, customer and both dictionary lookups are INNER JOINs, a note with no
            // matching row in any of them is not returned. Bill type uses dictionary category 13
            // and status uses category 14; only the endorsed customer (ccode2) is a LEFT JOIN.
            string t_SQL = " SELECT ";
            //어음코드, 대비
            t_SQL += " a.code, a.ocode, a.billpart, ";
            //어음종류, 구분
            t_SQL += " a.billtype, b.name AS billtype_name, ";
            //은행, 은행명
            t_SQL += " a.bankcode, c.bankalias AS bankname,";
            //어음금액, 발행인, 발행일, 만기일
            t_SQL += " a.amount, a.publisher, a.issuedate, a.expiredate, ";
            //배서여부, 영업장
            t_SQL += " a.backsign, a.ccode, ";
            //거래처, 거래일자
            t_SQL += " d.comp_name AS deal_name,";
            t_SQL += " a.dealdate, a.hidden, a.remarks, ";
            //처리, 처리명, 비고
            t_SQL += " a.billstat, e.name AS billstat_name, ";
            //배서거래처, 배서거래처명
            t_SQL += " a.ccode2, f.comp_name AS back_name, ";
            //처리일자, 처리금액, 적요
            t_SQL += " a.outdate, a.outamount, a.outbigo, ";
            //생성일시, 생성자, 수정일시, 수정자
            t_SQL += " a.data_created, ";
            t_SQL += " a.data_creator, ";
            t_SQL += " a.data_updated, ";
            t_SQL += " a.data_updater ";
            t_SQL += " FROM billnote AS a";
            if (GVar.ConfigDB.AddonOfficesDirector) {
                // Limits the notes to offices linked to the login user's office in
                // office_x_office.
                t_SQL += " INNER JOIN office_x_office ox ON (a.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + ")";
            }
            // The dictionary table name and an extra join condition come from GMod.GetTransTable
            // and GetTransWhr.
            t_SQL += " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " AS b ON (a.billtype = b.code AND b.cate_code = 13" + GMod.GetTransWhr("b") + ")";
            t_SQL += " INNER JOIN bank AS c ON a.bankcode = c.code";
            t_SQL += " INNER JOIN customers AS d ON a.ccode = d.code";
            t_SQL += " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " AS e ON (a.billstat = e.code AND e.cate_code = 14" + GMod.GetTransWhr("e") + ")";
            t_SQL += " LEFT JOIN customers AS f ON a.ccode2 = f.code";

            return t_SQL;
        }

        /// <summary>
        /// 화면 새로고침
        /// </summary>
        private void RefreshSheet()
        {
            // Clears the selection before the data source is replaced.
            dataGrid1.SelectedItems.Clear();

            // 기본 SQL
            string t_SQL = GetSqlSelect();

            // 조건절
            string t_WHERE = string.Empty;

            // 영업장
            if (cmbOffice.SelectedIndex > 0)
                t_WHERE += string.Format(" AND a.ocode = {0}", cmbOffice.SelectedValue);
            
            // 어음종류
            if (cmbBilltype.SelectedIndex > 0)
                t_WHERE += string.Format(" AND a.billtype = {0}", cmbBilltype.SelectedValue);

            // 찾아보기
            if (txtFind.Text != string.Empty && m_FindSetupWindow.SelCount() > 0)
                t_WHERE += " AND (" + m_FindSetupWindow.GetSQL(txtFind.Text) + ")";

            // Every condition starts with a four-character " AND" or " and". The expiry range,
            // billpart and hidden conditions are always added.
            t_WHERE += string.Format(" and a.expiredate between '{0}' and '{1}'", dtpDate.Text1, dtpDate.Text2);

            // 수표구분
            t_WHERE += string.Format(" AND a.billpart = {0}", 1);

            // rdoTake lists notes already in status 4; otherwise notes in status 0 or 2 are
            // listed, which are the ones ProcessBudo can move to 4.
            if (rdoTake.IsChecked == true)
                t_WHERE += string.Format(" AND a.billstat = {0} ", "4");
            else
                t_WHERE += string.Format(" AND (a.billstat = {0} or a.billstat = {1})", "0", "2");

            // 숨김
            t_WHERE += string.Format(" AND a.hidden = {0}", "0");

            // Substring(4) strips the leading " AND" of the first condition, so " AND a.ocode = 3
            // ..." becomes " WHERE a.ocode = 3 ...".
            if (t_WHERE != string.Empty)
                t_SQL += " WHERE" + t_WHERE.Substring(4);

            t_SQL += " ORDER BY a.code ";

           
            // 데이터 조회
            if (m_dtTable != null)
                m_dtTable.Dispose();

            // The previous table is disposed just before this. A primary key on code is added to
            // the new table, and Delete_Selected later removes rows from it by code.
            m_dtTable = GVar.Db.GetDataTable(t_SQL);
            GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { "code" });

            // 그리드 연결
            dataGrid1.ItemsSource = m_dtTable;

            // The "no rows" message appears only when search text was used; with rows present,
            // focus moves to the grid.
            if (m_dtTable.Rows.Count == 0 && txtFind.Text != string.Empty)
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);

            if (m_dtTable.Rows.Count > 0) dataGrid1.View.Focus();
        }
        #endregion

        /// <summary>
        /// 저장
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Save needs INPUT authority, a loaded table, at least one selected row and a Yes
            // confirmation.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT))
                return;

            if (m_dtTable == null)
            {
                MessageBox.Show(Properties.Resources.Str05615, Properties.Resources.Str01055);
                return;
            }

            if (dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show(Properties.Resources.Str05612, Properties.Resources.Str01055);
                return;
            }

            if (MessageBox.Show(Properties.Resources.Str05610, Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                return;

            Cursor = Cursors.Wait;

            // Each row is updated by its own statement and the loop stops at the first failure. On
            // failure some rows may already be changed, yet the grid keeps all of them. On success
            // the processed rows are removed, since their new status no longer matches the current
            // filter.
            if (!ProcessBudo())
                FloatMsg.Show(Properties.Resources.Str05609, this);
            else
            {
                FloatMsg.Show(Properties.Resources.Str05614, this);

                Delete_Selected();
            }

            Cursor = Cursors.Arrow;
        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            // Delete follows the same checks as Save but needs DEL authority and runs the cancel
            // process.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.DEL))
                return;

            if (m_dtTable == null)
            {
                MessageBox.Show(Properties.Resources.Str05613, Properties.Resources.Str01055);
                return;
            }

            if (dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show(Properties.Resources.Str05616, Properties.Resources.Str01055);
                return;
            }

            if (MessageBox.Show(Properties.Resources.Str05617, Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                return;

            Cursor = Cursors.Wait;

            if (!ProcessBudo_Cancel())
                FloatMsg.Show(Properties.Resources.Str05611, this);
            else
            {
                FloatMsg.Show(Properties.Resources.Str05618, this);

                Delete_Selected();
            }

            Cursor = Cursors.Arrow;
        }

        //어음부도처리
        private bool ProcessBudo()
        {
            // Sets each selected note to status 4, with outdate copied from its own expiredate and
            // outbigo and outamount cleared. Quotes in the code are doubled. Returns false at the
            // first update that affects no rows, and true only after at least one row succeeds;
            // with nothing selected it returns false.
            bool t_Result = false;
            string t_SQL = string.Empty;
            string code = string.Empty;
            foreach (DataRowView av in dataGrid1.SelectedItems)
            {
                code =
                    av.Row["code"].ToString();
 
                t_SQL = string.Empty;
                t_SQL = " update billnote set ";
                t_SQL += " billstat = 4  ";//부도처리
                t_SQL += " ,outdate = expiredate  ";//처리일자
                t_SQL += " ,outbigo = '' ";
                t_SQL += " ,outamount = 0 ";
                t_SQL += " where  ";
                t_SQL += " code = '" + code.Replace("'", "''") + "'";
                if (GVar.Db.ExecuteNonQuery(t_SQL) <= 0)
                    return false;

                t_Result = true;
            }

            return t_Result;
        }


        //어음부도처리취소
        private bool ProcessBudo_Cancel()
        {
            // For each selected note, looks up the most recent payment that references it. If one
            // exists, the note returns to status 2 with that payment's date, customer name and
            // total. If none exists, it returns to status 0 with outdate null, empty outbigo and
            // amount 0.
            bool t_Result = false;
            string t_SQL = string.Empty;
            DataTable t_DataTable;
            string ccode = string.Empty;
            int billstat;
            string dealdate = string.Empty;
            DateTime outdate = DateTime.Today;
            string outbigo = string.Empty;
            double outamount = 0;

            foreach (DataRowView av in dataGrid1.SelectedItems)
            {
                ccode =
                    av.Row["code"].ToString();

                t_SQL = string.Empty;
                t_SQL = " select p.dealdate, p.total, c.comp_name from payment AS p";
                t_SQL += " INNER JOIN customers AS c ON p.ccode = c.code ";
                t_SQL += " where  ";
                t_SQL += " p.billnote_code = '" + ccode.Replace("'", "''") + "'";
                t_SQL += " ORDER BY p.dealdate DESC ";
                // Limits the query to one row, so after the DESC order only the latest payment by
                // dealdate is read.
                t_SQL = GVar.Db.MakeSqlLimit(t_SQL, 1);
                t_DataTable = GVar.Db.GetDataTable(t_SQL, true, false);
                if (t_DataTable.Rows.Count != 0)
                {
                    DataRow dr = t_DataTable.Rows[0];
                    dealdate = dr["dealdate"].ToString();
                    // The date text is parsed here and written back below in yyyy-MM-dd form.
                    outdate = Convert.ToDateTime(dealdate);
                    outbigo = dr["comp_name"].ToString();
                    outamount = GMod.ConvertToDouble(dr["total"].ToString());
                }
                else
                {
                    dealdate = string.Empty;
                    outbigo = string.Empty;
                    outamount = 0;
                }

                //처리상태
                if (dealdate == string.Empty)
                    billstat = 0;
                else
                    billstat = 2;

                // The no-payment case is detected by the empty dealdate string, which decides both
                // the status and whether outdate is set to null.
                t_SQL = string.Empty;
                t_SQL = " update billnote set ";
                t_SQL += " billstat = " + billstat.ToString();//부도처리취소
                if (dealdate != "")
                    t_SQL += " ,outdate = '" + outdate.ToString("yyyy-MM-dd") + "'";//처리일자
                else
                    t_SQL += " ,outdate = null";
                t_SQL += " ,outbigo = '" + outbigo.Replace("'", "''") + "'";//거래처
                t_SQL += " ,outamount = " + outamount.ToString();//금액
                t_SQL += " where  ";
                t_SQL += " code = '" + ccode.Replace("'", "''") + "'";
                if (GVar.Db.ExecuteNonQuery(t_SQL) <= 0)
                    return false;

                t_Result = true;
            }


            return t_Result;
        }

        /// <summary>
        /// Removes the selected rows from m_dtTable by code after a successful process. The codes
        /// are first joined with commas (A1 and B2 give "A1,B2") and then split back, and all are
        /// gathered before any row is deleted.
        /// </summary>
        private void Delete_Selected()
        {
            string t_SQL = string.Empty;
            int t_Cnt = 0;
            if (dataGrid1.SelectedItems.Count == 0) return;

            foreach (DataRowView av in dataGrid1.SelectedItems)
            {
                t_Cnt++;

                if (t_Cnt == dataGrid1.SelectedItems.Count)
                    t_SQL += string.Format("{0}", av.Row["code"].ToString());
                else
                    t_SQL += string.Format("{0},", av.Row["code"].ToString());
            }

            string[] t_sCode = t_SQL.Split(Convert.ToChar(","));

            for (int iRow = 0; iRow < t_sCode.Length; iRow++)
                GVar.Db.DataRowDelete(m_dtTable, t_sCode[iRow]);

        }

        /// <summary>
        /// A query request from the search box reruns the list query.
        /// </summary>
        private void searchManageBox_Query(object sender, EventArgs e)
        {
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// Spread의 행번호로 선택된 행의 코드를 구함
        /// </summary>
        private string GetRowKey(int _rowHandle)
        {
            // A negative row handle returns null. Otherwise the KeyField column is read from the
            // grid row's DataRowView.
            if (_rowHandle < 0) return null;
            
            return (dataGrid1.GetRow(_rowHandle) as DataRowView).Row[m_dbObject.KeyField].ToString();
        }

        /// <summary>
        /// 영업장 콤보
        /// 영업장이 바뀌면 자동으로 조회한다.
        /// </summary>
        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores events with no removed item, such as the first fill during load, and events
            // on an empty list, so loading does not start extra queries.
            if (e.RemovedItems.Count == 0 || cmbOffice.Items.Count == 0) return;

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

        private void cmbBilltype_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same guard as the office combo. The chosen value is saved; when it is null, the
            // stored value is written back unchanged, then the list is requeried.
            if (e.RemovedItems.Count == 0) return;

            //어음종류의 상태가 변경되었을 때 저장
            if (cmbBilltype.SelectedValue != null)
                m_cfgForm.SetValue("cmbBilltype", cmbBilltype.SelectedValue.ToString());
            else
                m_cfgForm.SetValue("cmbBilltype", m_cfgForm.GetValue("cmbBilltype", "-1"));

            ControlsUtil.PerformClick(btnQuery);
        }

        private void rdoTake_Click(object sender, RoutedEventArgs e)
        {
            // Saves this radio's state and the opposite for rdoStand, so exactly one of the two is
            // restored as "True" on the next load. It then updates the form and requeries.
            m_cfgForm.SetValue("rdoTake", rdoTake.IsChecked.ToString());

            if (rdoTake.IsChecked == true)
                m_cfgForm.SetValue("rdoStand", false.ToString());
            else
                m_cfgForm.SetValue("rdoStand", true.ToString());

            Set_Form();
           
            //어음 리스트 조회
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void rdoStand_Click(object sender, RoutedEventArgs e)
        {
            // Mirror of rdoTake_Click with the roles swapped.
            m_cfgForm.SetValue("rdoStand", rdoStand.IsChecked.ToString());

            if (rdoStand.IsChecked == true)
                m_cfgForm.SetValue("rdoTake", false.ToString());
            else
                m_cfgForm.SetValue("rdoTake", true.ToString());

            Set_Form();

            //어음 리스트 조회
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// rdoTake shows the BUY background, disables Save and enables Delete; rdoStand shows SALE
        /// and does the reverse. In both modes outbigo is editable and takes the code column's cell
        /// style. If neither radio is checked, nothing changes.
        /// </summary>
        private void Set_Form()
        {
            DevExpress.Xpf.Grid.GridColumn Col_One;
            DevExpress.Xpf.Grid.GridColumn Col_Four;
            Col_One = dataGrid1.Columns["outbigo"];
            Col_Four = dataGrid1.Columns["code"];
            Style one = dataGrid1.Columns["billpart"].CellStyle;
            Style two = Col_Four.CellStyle;

            if (rdoTake.IsChecked == true)
            {
                ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.BUY);
                btnSave.IsEnabled = false;
                btnDel.IsEnabled = true;
                Col_One.AllowEditing = DevExpress.Utils.DefaultBoolean.True;
                Col_One.CellStyle = two;
            }

            if (rdoStand.IsChecked == true)
            {
                ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.SALE);
                btnSave.IsEnabled = true;
                btnDel.IsEnabled = false;
                Col_One.AllowEditing = DevExpress.Utils.DefaultBoolean.True;
                Col_One.CellStyle = two;
            }

        }
    }
}
