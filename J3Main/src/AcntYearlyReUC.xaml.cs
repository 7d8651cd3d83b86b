/*
 * A WPF MDI child screen that shows a year-end statement of retained earnings disposition for one
 * office and year. Users with input rights type amounts into the writable rows, and each edit is
 * saved to the database at once through m_dbObject. On load, InitControls fills the office and
 * year combos. ContentRendered then checks authority and fires the first query. RefreshSheet
 * builds a fixed row layout, overlays the stored amounts, computes subtotals locally and binds the
 * table to the grid. Cell edits depend on m_year and m_midx, which only RefreshSheet sets, so a
 * query must run before any edit is saved.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using System.Data;
using DevExpress.Xpf.Grid;
using J3Main.Modules;
using J3Main.DbObject;
using J3Main.Properties;
using DevExpress.Xpf.Docking.Base;
using System.ComponentModel;

namespace J3Main
{
    /// <summary>
    /// 연도말잉여금처분계산서
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class AcntYearlyReUC : MdiChildCommon
    {
        /// <summary> 연도말잉여금 DB오브젝트 </summary>
        AccountYearlySareTable m_dbObject;
        /// <summary> 폼 컨피그 매니저 </summary>
        IConfigManager m_cfgForm;
        /// <summary> 그리드컨트롤의 컨피그 output </summary>
        IConfigManager m_cfgGrid;
        /// <summary> 화면권한(읽기만 가능)여부 </summary>
        bool m_isReadOnlyAuth;
        /// <summary> 연도 </summary>
        int m_year;
        /// <summary> 연도말일계번호 </summary>
        int m_midx;

        /// <summary> 
        /// 생성자 
        /// </summary>
        public AcntYearlyReUC()
        {
            InitializeComponent();

            m_isReadOnlyAuth = false;
            m_dbObject = new AccountYearlySareTable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            // The grid configuration is looked up by the form configuration's ID, so m_cfgForm
            // must be obtained first.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        #region << form 이벤트 - Window_Loaded, InitControls >>

        /// <summary>
        /// 폼로드 이벤트
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If initialization fails, the window is closed at once rather than shown with an
            // empty grid.
            if (!InitControls())
            {
                this.Close();
                return;
            }
        }

        /// <summary>
        /// 컨트롤러 초기화
        /// </summary>
        private bool InitControls()
        {
            // Nothing else is initialized when the common load step fails, and the caller then
            // closes the window.
            if (!LoadedCommon(m_cfgForm)) { return false; }
            InitSpread(dataGrid1);

            //사업장 세팅 (로그인 사용자의 사업장을 선택)
            FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            // Non-admin users stay on the office preselected from their login code, because the
            // combo is disabled.
            if (GVar.LoginUser.IsAdmin == false)
            {
                cmbOffice.IsEnabled = false;
            }

            //연도 (최근 10년)
            int[] ayear = new int[10];
            // Builds the ten most recent years, newest first; for example, in 2024 the list is
            // 2024 down to 2015.
            for (int i = 0; i < ayear.Length; i++)
            {
                ayear[i] = DateTime.Today.Year - i;
            }
            cmbYear.ItemsSource = ayear;
            // Index 1 selects the previous year, e.g. 2023 when today falls in 2024.
            cmbYear.SelectedIndex = 1;            
            return true;
        }

        /// <summary>
        /// 초기화
        /// </summary>
        /// <param name="_grid"></param>
        private void InitSpread(MjDataGrid _grid)
        {
            _grid.SetMjStyle(m_cfgGrid, this);
            // Both the entered amount and the computed subtotal column use the configured amount
            // decimal places.
            _grid.SetColumnTypeNumber("amt", GVar.ConfigDB.OptAmtDecNum, false);
            _grid.SetColumnTypeNumber("amt2", GVar.ConfigDB.OptAmtDecNum, false);
        }
        #endregion

        /// <summary>
        /// 화면을 로딩한 후 호출되는 이벤트
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // 화면권한검사
            if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE) == false) { this.Close(); return; }            

            // 권한이 없다면 읽기만 가능하게 설정
            if(GVar.Auth.GetValue(this.GetType().Name, AuthorityType.INPUT) == false)
            {
                // The flag is checked again in the cell-change handler and in
                // InsertData/UpdateData, as a second guard behind AllowEditing.
                m_isReadOnlyAuth = true;
                tableView1.AllowEditing = false;
            }

            //바로조회
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        /// <summary>
        /// closing 이벤트
        /// </summary>
        private void Window_Closing(object sender, ItemCancelEventArgs e)
        {
            this.ClosingCommon(m_cfgForm);
            this.dataGrid1.MjSaveLayout();            
        }

        /// <summary>
        /// PreviewKeyDown 이벤트 처리.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F5 queries, F7 prints, F8 exports and Esc closes, each only when no modifier key is
            // held; Handled stops further key processing.
            switch (e.Key)
            {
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
                // While a grid editor is active, Esc returns without setting Handled, so the
                // editor can cancel its own edit instead of the window closing.
                case Key.Escape:
                    // 그리드 셀 편집 중이면 ESC로 창을 닫지 않는다.
                    if (dataGrid1.View.ActiveEditor != null)
                        return;
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
            }
        }

        /// <summary>
        /// 조회
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet();
        }

        /// <summary>
        /// 인쇄
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing has its own permission, separate from the screen's view authority.
            if (GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE) == false)
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }
            MjDataGridPrintContent content = new MjDataGridPrintContent();
            content.Header.Title = this.Title;

            // ComboBox Text값에서 ']' 이후의 사업장명
            content.Header.LeftText = cmbOffice.Text.Substring(cmbOffice.Text.IndexOf("]") + 2);
            // m_year is the year set by the last RefreshSheet, so the header matches the loaded
            // data.
            content.Header.CenterText = string.Format(Properties.Resources.Str06898, m_year);
            dataGrid1.PrintDialog(content, false);
        }

        /// <summary>
        /// 엑셀실행
        /// </summary>
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1);
        }

        /// <summary>
        /// 닫기
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips the initial selection (nothing removed) and the case where nothing is added.
            if (e.RemovedItems.Count == 0 || e.AddedItems.Count == 0)
                return;
            // Queries only when the added row's key equals SelectedValue, so the query runs once
            // the selection has settled; the items are expected to be DataRowView rows with an int
            // key.
            if ((int)(e.AddedItems[0] as DataRowView)[cmbOffice.SelectedValuePath] != (int)cmbOffice.SelectedValue)
                return;
            ControlsUtil.PerformClick(btnQuery);
        }

        #region << 그리드 출력 - RefreshSheet, RefreshSheet_LoadData >>

        /// <summary>
        /// 그리드 갱신
        /// </summary>
        private void RefreshSheet()
        {
            this.Cursor = Cursors.Wait;
            // -1 marks "no header record loaded"; if none is found, the first insert passes this
            // value by ref to InsertRow, which can set it.
            m_midx = -1;
            // cmbYear holds boxed ints, so the unboxing cast matches its items.
            m_year = (int)cmbYear.SelectedItem;

            //계정과목 데이타 뎅겨오기
            DataTable dtTable = RefreshSheet_Accounts();
            if (dtTable == null) { return; }
            //계정과목에 기 저장된 데이타 로딩하기
            if (RefreshSheet_LoadData(dtTable) == false) return;

            //합계금액 로컬에서 재계산;
            RefreshSum(dtTable);

            //바인딩 
            dtTable.AcceptChanges();
            this.dataGrid1.ItemsSource = dtTable;

            this.Cursor = Cursors.Arrow;
            if (dtTable.Rows.Count == 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false);
            }
            if (dtTable.Rows.Count > 0)
            {
                // Focus goes to the grid so that keyboard entry can start without a click.
                this.dataGrid1.View.Focus();
            }
        }

        /// <summary>
        /// Dev Grid용 데이터테이블 리턴
        /// </summary>
        private DataTable RefreshSheet_Accounts()
        {
            DataTable dtTable = new DataTable();
            // amt is the entered amount, amt2 the locally computed subtotal, lv the indent level,
            // and is_writeable 1 marks rows the user may edit.
            dtTable.Columns.Add("seq", typeof(int));     //계정고유번호;
            dtTable.Columns.Add("cate", typeof(string));    //구분
            dtTable.Columns.Add("account_code", typeof(string));  //계정코드
            dtTable.Columns.Add("account_name", typeof(string));  //계정과목
            dtTable.Columns.Add("amt", typeof(double));       //금액
            dtTable.Columns.Add("amt2", typeof(double));       //합계

            dtTable.Columns.Add("lv", typeof(int));       //계정레벨
            dtTable.Columns.Add("is_writeable", typeof(int));       //입력가능여부

            // seq is the key that Rows.Find uses in RefreshSheet_LoadData and RefreshSum, and that
            // links each row to stored detail rows.
            GVar.Db.CreateTablePrimaryKey(dtTable, new string[] { "seq" });

            // The seq numbering drives the totals: thousands are sections, hundreds are items, and
            // tens are sub-items of 3300. RefreshSum's range filters depend on it, so new rows
            // must fit those ranges. The 21 rows are added in display order.
            this.AddRow(dtTable, 1000, "I. 미처분이익잉여금", "", "", 1, 0);
            this.AddRow(dtTable, 1100, "  1. 전기이월미처분이익잉여금", "", "", 2, 1);
            this.AddRow(dtTable, 1200, "  2. 회계변경의 누적효과", "36900", "회계변경의누적효과", 2, 1);
            this.AddRow(dtTable, 1300, "  3. 전기오류수정이익", "37000", "전기오류수정이익", 2, 1);
            this.AddRow(dtTable, 1400, "  4. 전기오류수정손실", "37100", "전기오류수정손실", 2, 1);
            this.AddRow(dtTable, 1500, "  5. 중간배당금", "37200", "중간배당금", 2, 1);
            this.AddRow(dtTable, 1600, "  6. 당기순이익", "", "", 2, 1);
            this.AddRow(dtTable, 2000, "II. 임의적립금 등의 이입액", "", "", 1, 0);
            this.AddRow(dtTable, 2100, "  1.", "", "", 2, 0);
            this.AddRow(dtTable, 2200, "  2.", "", "", 2, 0);
            this.AddRow(dtTable, 2900, "합계(I + II)", "", "", 1, 0);
            this.AddRow(dtTable, 3000, "III. 이익잉여금처분액", "", "", 1, 0);
            this.AddRow(dtTable, 3100, "  1. 이익준비금", "35100", "이익준비금", 2, 1);
            this.AddRow(dtTable, 3200, "  2. 기업합리화적립금", "35200", "기업합리화적립금", 2, 1);
            this.AddRow(dtTable, 3300, "  3. 배당금", "", "", 2, 0);
            this.AddRow(dtTable, 3310, "    가. 현금배당", "26500", "미지급배당금", 3, 1);
            this.AddRow(dtTable, 3320, "    나. 주식배당", "38700", "미교부주식배당금", 3, 1);
            this.AddRow(dtTable, 3400, "  4. 사업확장적립금", "35600", "사업확장적립금", 2, 1);
            this.AddRow(dtTable, 3500, "  5. 감채적립금", "35700", "감채적립금", 2, 1);
            this.AddRow(dtTable, 3600, "  6. 배당평균적립금", "35800", "배당평균적립금", 2, 1);
            this.AddRow(dtTable, 4000, "IV.차기이월미처분이익잉여금", "", "", 1, 0);
            return dtTable;

        }

        /// <summary>
        /// amt and amt2 are left DBNull here; DataTable.Compute skips nulls, so untouched rows add
        /// nothing to sums. _isWriteable defaults to 0, which makes the row read-only.
        /// </summary>
        void AddRow(DataTable _dtTable, int _seq, string _cate, string _acntCode, string _acntName, sbyte _lv, int _isWriteable = 0)
        {
            DataRow dr = _dtTable.NewRow();
            dr["seq"] = _seq;
            dr["cate"] = _cate;
            dr["account_code"] = _acntCode;
            dr["account_name"] = _acntName;
            dr["lv"] = _lv;
            dr["is_writeable"] = _isWriteable;
            _dtTable.Rows.Add(dr);
        }

        /// <summary>
        /// 기 저장된 금액 데이타를 그리드 표에 로딩
        /// </summary>
        /// <param name="_dtTableMain">_dtTableMain</param>
        bool RefreshSheet_LoadData(DataTable _dtTableMain)
        {
            StringBuilder sbQuery = new StringBuilder();
            sbQuery.Clear();
            sbQuery.Append("SELECT m.midx, m.dealdate");
            sbQuery.AppendFormat(" FROM account_yearly_sare_m m");
            // The header record is keyed by year and office code, and both values are formatted
            // straight into the SQL text.
            sbQuery.AppendFormat(" WHERE m.yyyy={0}", m_year);
            sbQuery.AppendFormat(" AND m.ocode={0}", cmbOffice.SelectedValue);
            DataRow drow = GVar.Db.GetDataRow(sbQuery.ToString());
            // With no header there is no saved data for this year and office: the method succeeds,
            // every amount stays DBNull and m_midx stays -1.
            if (drow == null) { return true; }
            //(추가 / 수정) -->연도말잉여금 면서코드를 얻어오고, 취득한 idx를 둔다;
            m_midx = (int)drow["midx"];

            sbQuery.Clear();
            sbQuery.Append("SELECT d.seq, d.amt FROM account_yearly_sare_d d");
            sbQuery.AppendFormat(" WHERE d.midx = {0}", m_midx);
            DataTable dtbl = GVar.Db.GetDataTable(sbQuery.ToString(), true, false);
            if (dtbl == null) { return false; }
            foreach (DataRow r in dtbl.Rows)
            {
                // Stored zero amounts are deleted while loading rather than shown. Such rows arise
                // when a zero is typed into an empty cell, which the change handler sends to
                // InsertData.
                if ((double)r["amt"] == 0)
                {
                    m_dbObject.DeleteRow(m_midx, (int)r["seq"]);
                }
                else
                {
                    // Stored seq values that are not in the fixed layout are ignored.
                    DataRow tableRow = _dtTableMain.Rows.Find(r["seq"]);
                    if (tableRow != null)
                    {
                        tableRow["amt"] = (double)r["amt"];
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 합계금액 로컬에서 재계산;
        /// </summary>
        /// <param name="_dtTable"></param>
        private void RefreshSum(DataTable _dtTable)
        {
            DataRow tableRow;
            object sumObj;

            //1.미처분이익잉여금 합계
            double amt2_sum1 = 0;
            double amt2_sum2 = 0;
            double amt2_sum = 0;

            //--------------------
            // 1000 미처분이익잉여금
            //--------------------
            tableRow = _dtTable.Rows.Find(1000);
            sumObj = _dtTable.Compute("Sum(amt)", "seq >= 1100 AND seq <= 1900 AND lv = 2");
            if (sumObj != System.DBNull.Value)
            {
                amt2_sum1 = (double)sumObj;
                tableRow["amt2"] = (double)sumObj;
            }

            //-----------------------
            // 2900 합계(I + II)
            //-----------------------
            tableRow = _dtTable.Rows.Find(2900);
            // The 2900 total takes amt2_sum1 alone; no section II amount enters it.
            tableRow["amt2"] = amt2_sum1;

            //-----------------------
            // 3300 배당금
            //-----------------------
            tableRow = _dtTable.Rows.Find(3300);
            // Dividends are the sum of 3310 cash and 3320 stock, e.g. 50 + 30 = 80.
            sumObj = _dtTable.Compute("Sum(amt)", "seq >= 3310 AND seq <= 3390 AND lv = 3");
            if (sumObj != System.DBNull.Value)
            {
                tableRow["amt2"] = (double)sumObj;
            }

            //-----------------------
            // 3000 III. 이익잉여금처분액
            //-----------------------
            tableRow = _dtTable.Rows.Find(3000);
            // Level-2 and level-3 amounts between 3100 and 3900 count toward section III.
            sumObj = _dtTable.Compute("Sum(amt)", "seq >= 3100 AND seq <= 3900 AND lv >= 2");
            // 3300's own amt is never editable, so it stays DBNull and does not count its
            // sub-items twice; e.g. 3100=100, 3310=50 and 3320=30 give 180.
            if (sumObj != System.DBNull.Value)
            {
                amt2_sum2 = (double)sumObj;
                tableRow["amt2"] = (double)sumObj;
            }

            //-------------------------
            // 4000 차기이월미처분이익잉여금
            //-------------------------
            tableRow = _dtTable.Rows.Find(4000);
            amt2_sum = amt2_sum1 - amt2_sum2;
            tableRow["amt2"] = amt2_sum;
        }
        #endregion

        #region << 컨트롤 이벤트 - cmb_SelectionChanged >>

        /// <summary>
        /// 컴보박스 선택변경 시 조회;
        /// </summary>
        private void cmb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || e.AddedItems.Count == 0)
                return;
            ControlsUtil.PerformClick(btnQuery);
        }
        #endregion

        #region << tableView1 - tableView1_ShowingEditor, tableView1_CellValueChanged, InsertData, UpdateData >>

        /// <summary>
        /// 입력 불가능한 행은 편집을 취소한다.
        /// </summary>
        private void tableView1_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            // Rows with is_writeable 0 (section headers, totals, 2100, 2200 and 3300) cannot open
            // an editor.
            if ((int)((DataRowView)e.Row)["is_writeable"] == 0)
            {
                e.Cancel = true;
                return;
            }
        }

        /// <summary>
        /// 입력 가능한 셀의 경우 값이 변경됐을 시 수정 또는 입력 처리
        /// </summary>
        private void tableView1_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            //1.데이터 바인딩 시 호출되므로 리턴
            if (dataGrid1.isCellValueChangedNotEvent)
                return;

            DataRow currentRow = ((e.Row as DataRowView).Row);

            //2.값이 같면 이벤트 안탐
            if (e.OldValue == e.Value || e.OldValue.Equals(e.Value))
                return;

            //3.읽기만 가능
            if (m_isReadOnlyAuth)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04008);
                // Reverts the cell to the value accepted at load or after the last successful
                // save.
                currentRow.RejectChanges();
                return;
            }

            //4.입력 또는 수정
            bool isInsert = false;
            // A null or zero old value means no detail row exists in the database, because zeros
            // are deleted on load and on update; so 0→500 inserts, 500→700 updates and 500→0 takes
            // the update path, which deletes.
            if (e.OldValue == DBNull.Value || (double)e.OldValue == 0)
            {
                isInsert = true;
            }
            if (isInsert)
            {
                // On a failed save, the row is rejected so the grid keeps matching the database.
                if (this.InsertData(currentRow) == false)
                {
                    currentRow.RejectChanges();
                    return;
                }
            }
            else
            {
                if (this.UpdateData(currentRow) == false)
                {
                    currentRow.RejectChanges();
                    return;
                }
            }

            //5.합계금액 재계산;
            DataTable currentDt = (DataTable)dataGrid1.ItemsSource;
            // Totals are recomputed only after a successful save, from the table bound to the
            // grid.
            RefreshSum(currentDt);
        }

        /// <summary>
        /// 연도 잉여금 데이타를 입력한다.
        /// </summary>
        /// <param name="_dtRow">DataRow</param>
        /// <returns>성공:true, 실패:false</returns>
        bool InsertData(DataRow _dtRow)
        {
            if (m_isReadOnlyAuth)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04008);
                return false;
            }

            // m_midx is passed by ref, so a header created by the first insert is reused by later
            // edits until the next query resets it.
            if (m_dbObject.InsertRow(ref m_midx, m_year, (int)cmbOffice.SelectedValue, _dtRow) == false)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 연도 잉여금 데이타를 수정한다.
        /// </summary>
        /// <param name="_dtRow">DataRow</param>
        /// <returns>성공:true, 실패:false</returns>
        bool UpdateData(DataRow _dtRow)
        {
            if (m_isReadOnlyAuth)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04008);
                return false;
            }

            // A zero amount removes the detail row, so the database holds only non-zero amounts,
            // which is the rule the insert/update choice in the change handler relies on.
            if ((double)_dtRow["amt"] == 0)
            {
                //수정했는데 0이면 삭제
                if (m_dbObject.DeleteRow(m_midx, (int)_dtRow["seq"]) == false)
                {
                    return false;
                }
                else
                {
                    //성공했으면 AcceptChanges
                    _dtRow.AcceptChanges();
                }
            }
            else
            {
                // Non-zero amounts update the existing detail row under the loaded header m_midx.
                if (m_dbObject.UpdateRow(m_midx, _dtRow) == false)
                {
                    return false;
                }
            }
            return true;
        }

        #endregion

        private void dataGrid1_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            // Ignores column changes raised before the control has finished initializing.
            if (!IsInitialized) return;
            if (Keyboard.IsKeyDown(Key.Enter) || dataGrid1.IsEnterKeyPressed)
            {
                // When Enter moves focus out of the amt column, focus goes back a cell and down a
                // row, so repeated Enter walks down the amount column, e.g. from 1200 amt to 1300
                // amt.
                if (e.OldColumn.FieldName == "amt" && e.NewColumn.FieldName != "amt")
                {
                    dataGrid1.View.MovePrevCell();
                    dataGrid1.View.MoveNextRow();
                }
            }
        }
    }
}
