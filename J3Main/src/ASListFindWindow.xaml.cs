/*
 * Provides a lookup window over A/S records. On load it restores the saved radio and checkbox
 * states, sets up two grids and runs a grouped master query over aslist_m, aslist_d and customers.
 * The query is filtered by date range, customer or employee, office, user rights and detail-line
 * conditions. Moving the current master row loads that master's detail lines into the second grid,
 * using the same detail conditions. Selecting a row by button, double-click or Enter stores its
 * midx in ResultMasterIdx, passes it to CallerHandler and closes the window; the print button
 * prints each selected master through ASListSaveUC's query and grid.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;

using MjLib;
using MjWpfForms;
using MjWpfControls;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Editors;

using J3Main.Modules;
using J3Main.UserControls;
using J3Main.DbObject;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Printing;

namespace J3Main
{
    /// <summary>
    /// AS리스트용 조회창
    /// </summary>
    public partial class ASListFindWindow : Window
    {
        /// <summary>
        /// Set once in the constructor and spliced into the FROM and JOIN clauses of both the
        /// master query and the detail query.
        /// </summary>
        private readonly string MST_TABLE_NAME;
        private readonly string DET_TABLE_NAME;

        /// <summary>
        /// Master result bound to dataGrid1; it is replaced on every RefreshSheet, and DataSelect
        /// looks rows up in it to turn a selected row back into a grid row handle.
        /// </summary>
        private DataTable m_dtMast;
        /// <summary>
        /// Detail rows of the current master, bound to dataGrid2; emptied when there is no current
        /// master and replaced on every RefreshSheet2_1.
        /// </summary>
        private DataTable m_dtDet;

        /// <summary>
        /// 폼 전체에 대한 Config 클래스
        /// </summary>
        private IConfigManager m_cfgForm;

        /// <summary>
        /// Grid에 대한 Config 클래스
        /// </summary>
        private IConfigManager m_cfgGrid;

        /// <summary>
        /// 이전창으로 데이터를 되돌리기 위한 핸들러
        /// </summary>
        public SaveWindowDelegate CallerHandler { private get; set; }

        /// <summary>
        /// 다중선택을 허용할것인지 Flag
        /// </summary>
        public bool IsAllowMultiSelect { get; set; }

        /// <summary>
        /// A/S List : Master 테이블의 Index 최종 값. Master Index가 반환됨..
        /// </summary>
        public int ResultMasterIdx { get; private set; }

        /// <summary>
        /// AS List : Master 테이블의 Index 여러개의 값
        /// </summary>
        public string ResultMultiCode {get; private set;}

        /// <summary>
        /// Constructor
        /// </summary>
        public ASListFindWindow()
        {
            this.InitializeComponent();

            this.IsAllowMultiSelect = false;
            // -1 means nothing was chosen; only DataSelect overwrites it, so a window closed with
            // Esc or the close button still reports -1.
            this.ResultMasterIdx = -1;

            this.MST_TABLE_NAME = "aslist_m";
            this.DET_TABLE_NAME = "aslist_d";

            // The grid config is keyed by the form config's ID, so m_cfgForm must exist before
            // m_cfgGrid is created.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        /// <summary>
        /// 윈도우 최초 로드시 발생함
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Either failure closes the window; InitControls as written always returns true, so
            // only the common load step can trigger this.
            if (GMod.WindowLoadedCommon(this, m_cfgForm) != true)
            {
                this.Close();
                return;
            }

            if (InitControls() != true)
            {
                this.Close();
                return;
            }
        }

        /// <summary>
        /// 윈도우 내용이 표시된 후 자료를 조회함
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Runs after InitControls has restored the radio and checkbox states, which
            // RefreshSheet reads to build its WHERE clause and row limit.
            this.RefreshSheet();
        }

        /// <summary>
        /// 윈도우가 닫힐 때 마무리.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);

            // Both grid layouts are saved on close, after the common form settings.
            this.dataGrid1.MjSaveLayout();
            this.dataGrid2.MjSaveLayout();
        }

        /// <summary>
        /// 윈도우가 로드될 때 생성되며, Controls들이 정상적으로 PreviewKeyDown 이벤트를 발생시키지 못할 경우가 있으므로
        /// Window 자체적으로 별도의 Handler 로 처리함..
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    // Only bare Esc or F5 is handled; with any modifier held, the key passes on to
                    // the focused control.
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnClose);
                        e.Handled = true;
                    }
                    break;

                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnQuery);
                        e.Handled = true;
                    }
                    break;
            }
        }
        
        private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            // With no current row, for example after an empty result, the detail grid is emptied
            // rather than left showing the previous master's lines.
            if (e.NewItem == null)
            {
                this.ClearDetailGrids();
                return;
            }

            this.RefreshSheet2(e.NewItem as DataRowView);
        }

        /// <summary>
        /// 내역에서 항목을 선택했을때
        /// </summary>
        private void dataview_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
        {
            // Only a left-button double-click selects; other buttons are ignored.
            if (e.ChangedButton != System.Windows.Input.MouseButton.Left) return;
            
            //OK버튼 클릭 이벤트를 수행함.
            ControlsUtil.PerformClick(this.btnSelect);
        }

        /// <summary>
        /// 그리드에서 엔터키를 눌렀을 경우에 OK 버튼이 클릭된 것처럼 처리
        /// </summary>
        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Marked handled first so the grid does not also act on Enter before the selection
                // runs.
                e.Handled = true;
                ControlsUtil.PerformClick(this.btnSelect);
            }
        }

        private void dataGrid2_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
        }

        /// <summary>
        /// 조회버튼이 클릭되었을때.
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            this.RefreshSheet();
        }

        /// <summary>
        /// 선택 버튼이 클릭되었을때
        /// </summary>
        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            // Counting stops at 2 because the only question is whether more than one row is
            // selected.
            long cnt = 0;
            foreach (DataRowView row in this.dataGrid1.SelectedItems)
            {
                cnt++;

                if (cnt > 1)
                    break;
            }

            if (cnt > 1)
            {
                MsgBox.ShowInformation("A/S건 조회는 1가지만 선택이 가능합니다.");
                return;
            }
            DataSelect();
        }

        /// <summary>
        /// 닫기버튼이 클릭되었을때
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Focus goes back to the owner window before this one closes.
            if (this.Owner != null) this.Owner.Focus();
            this.Close();
        }

        private void RadioButton_Click(object sender, RoutedEventArgs e)
        {
            // 0 stands for rdoLimit0, which caps the query at 10 rows, and 1 for rdoLimit1, which
            // has no cap; the value is stored so InitControls restores it, and then the query
            // reruns.
            var value = 0;
            if (this.rdoLimit1.IsChecked == true)
                value = 1;

            m_cfgForm.SetValue("rdoLimit_Index", value.ToString());

            ControlsUtil.PerformClick(this.btnQuery);
        }

        private void cmb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An empty RemovedItems means there was no previous selection, as when the combo is
            // first filled, so no query is fired then.
            if (e.RemovedItems.Count == 0) return;

            ControlsUtil.PerformClick(this.btnQuery);
        }

        private void txt_KeyDown(object sender, KeyEventArgs e)
        {
            var txt = sender as TextBox;

            // Enter runs the query and then puts focus back into the same text box, because
            // RefreshSheet moves focus to the grid when it finds rows; any other key goes to
            // MyMoveFocus.
            if (e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(this.btnQuery);
                e.Handled = true;

                txt.Focus();
                return;
            }

            ControlsUtil.MyMoveFocus(sender, e, false);
        }

		//================================================================================================================
		// 실행 환경 구성용 메소드들
		//================================================================================================================
		#region 실행 환경 구성용 메소드들 모음 

		/// <summary>
		/// 업무별로 사용할 컨트롤들을 초기화함.
		/// </summary>
		private bool InitControls()
        {
            //라디오 버튼 Index 0 이면 일반, 1이면 돋보기
            if (m_cfgForm.GetValue("rdoLimit_Index", "0") == "1")
                this.rdoLimit1.IsChecked = true;


            // The click handlers store these as bool.ToString() text and the default is
            // false.ToString(), so bool.Parse only sees values it accepts unless the stored config
            // was changed by other means.
            this.chkOnlyComplete.IsChecked = bool.Parse(m_cfgForm.GetValue("A/S완료된건만보기", false.ToString()));
            this.chkOnlyInComplete.IsChecked = bool.Parse(m_cfgForm.GetValue("A/S진행중인건만보기", false.ToString()));

            //// 전표 기준일란 - 금일
            termDate.ToDay();

            {
                // 거래처 찾기 : 영업 거래처만 검색
                var parms = new J3Main.CustomersFindWindow.Params("");
                // The customer finder is limited to SALE-mode customers.
                parms.BizMode = BizMode.SALE;
                this.fbCustomer.Parms = parms;
            }

            // Both grids take their style from the same m_cfgGrid.
            InitSpread();
            InitSpread2();

            return true;
        }

        /// <summary>
        /// Spread에 대한 초기화
        /// </summary>
        private void InitSpread()
        {
            this.dataGrid1.SetMjStyle(m_cfgGrid, this);

            // The creator and updater combo columns each get their own item list built from the
            // employees table.
            cmbColDataCreator.ItemsSource = J3Main.DbObject.EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater.ItemsSource = J3Main.DbObject.EmployeesTable.GetGridComboBoxItems(GVar.Db);

            dataGrid1.SetColumnTypeNumber("sumcost"  , GVar.ConfigDB.OptAmtDecNum, false, false, true);

            // When AddonToolSmart is on, non-admin users do not see the creation and update time
            // columns.
            if (GVar.ConfigDB.AddonToolSmart == true && GVar.LoginUser.IsAdmin != true)
            {
                dataGrid1.SetColumnHidden("data_created", true);
                dataGrid1.SetColumnHidden("data_updated", true);
            }

            // Adds a footer total of sumcost over the loaded master rows.
            dataGrid1.AddTotalSummary("sumcost", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
        }

        private void InitSpread2()
        {
            this.dataGrid2.SetMjStyle(m_cfgGrid, this);

            dataGrid2.SetColumnTypeNumber("cost", GVar.ConfigDB.OptAmtDecNum, false, false, true);
        }
        #endregion

        //================================================================================================================
        // Grid 및 주요 Control 제어 메소드
        //================================================================================================================
        #region Grid 및 주요 Control 제어 메소드
        /// <summary>
        /// 자료 조회
        /// </summary>
        private void RefreshSheet()
        {
            var sb = new StringBuilder();
            // Aggregates detail lines per master: cnt counts the matching lines and sumcost sums
            // their cost. Because the detail filters sit in the WHERE clause, the totals cover
            // only matching lines. Example: a master with lines costing 100, 200 and 300, where
            // only the first two have asstat 1, yields cnt 2 and sumcost 300 under "completed
            // only". A master with no matching line drops out entirely.
            sb.Append("SELECT m.midx, m.dealdate, m.plandate, m.ccode, m.remarks, m.data_created, m.data_creator, m.data_updated, m.data_updater");
            sb.Append(", c.comp_name, c.comp_alias");
            sb.Append(", COUNT(*) AS cnt, SUM(d.cost) AS sumcost");
            sb.AppendFormat(" FROM {0} AS m", MST_TABLE_NAME);
            sb.AppendFormat(" INNER JOIN {0} d ON m.midx = d.midx", DET_TABLE_NAME);
            sb.Append(" INNER JOIN customers c ON m.ccode = c.code");

            var dateWhereColum = new [] { "m.dealdate", "m.plandate" };
            // Index 0 of cmbDateType filters on dealdate and index 1 on plandate; BETWEEN includes
            // both ends of the range given by termDate.
            sb.AppendFormat(" WHERE {0} BETWEEN '{1}' AND '{2}'", dateWhereColum[cmbDateType.SelectedIndex], GVar.Db.AddSlashes(termDate.Text1), GVar.Db.AddSlashes(termDate.Text2));
            // A chosen customer takes precedence; the fbEmployee2 filter on the customer's
            // charge_code applies only when no customer is set.
            if (this.fbCustomer.Code != string.Empty)
            {
                sb.AppendFormat(" AND m.ccode = {0}", this.fbCustomer.Code);
            }
            else if(this.fbEmployee2.Code != string.Empty)
            {
                sb.AppendFormat(" AND c.charge_code = '{0}'", GVar.Db.AddSlashes(this.fbEmployee2.Code));
            }

            // Rights narrowing: under AddonMarsaYn, users without the all-customers right see only
            // customers whose charge_code is their own. Otherwise, users lacking
            // (GV)OtherCustCharge_3CS see customers where they are the primary or secondary
            // charge.
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                if (!GVar.Auth.IsEnabledTotalCustomerYn)
                {
                    //"거래처조회기능의 거래처 담당자 범위 전체 권한" 없으면 로그인자의 거래처만
                    sb.AppendFormat("  AND c.charge_code = {0}", GVar.LoginUser.UserCode);
                }
            }
            else
            {
                if (!GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", AuthorityType.VIEW_OR_USE))
                {
                    // The parentheses keep this OR inside the chain of AND conditions.
                    sb.AppendFormat("  AND (c.charge_code = {0}", GVar.LoginUser.UserCode);
                    sb.AppendFormat("  OR c.charge_code2 = {0})", GVar.LoginUser.UserCode);
                }
            }

            // Results are always limited to the logged-in user's office.
            sb.AppendFormat(" AND m.ocode = {0}", GVar.LoginUser.OfficeCode);
            if (this.txtMstRemarks.Text != string.Empty)
            {
                sb.AppendFormat(" AND m.remarks LIKE '%{0}%'", GVar.Db.AddSlashes(this.txtMstRemarks.Text));
            }
            if (this.fbEmployee1.Code != string.Empty)
            {
                sb.AppendFormat(" AND m.charge_code = '{0}'", GVar.Db.AddSlashes(this.fbEmployee1.Code));
            }
            // The same detail filters are used by RefreshSheet2_1, so the master list and the
            // detail grid agree on which lines count.
            this.AddDetailConditions(sb);
            // Every non-aggregated column in the SELECT must be listed here; adding a column to
            // the SELECT means adding it to the GROUP BY too.
            sb.Append(" GROUP BY m.midx, m.dealdate, m.plandate, m.ccode, m.remarks, m.data_created, m.data_creator, m.data_updated, m.data_updater");
            sb.Append(", c.comp_name, c.comp_alias");
            // Newest masters come first, so the 10-row limit keeps the most recent ones.
            sb.Append(" ORDER BY m.midx DESC");

            string strQuery = sb.ToString();
            // rdoLimit0 caps the result at 10 rows through the database helper; rdoLimit1 returns
            // every match.
            if (this.rdoLimit0.IsChecked == true)
                strQuery = GVar.Db.MakeSqlLimit(strQuery, 10);

            // The previous table is disposed before the new one replaces it.
            if (this.m_dtMast != null)
                this.m_dtMast.Dispose();
            m_dtMast = GVar.Db.GetDataTable(strQuery);

            this.dataGrid1.ItemsSource = m_dtMast;

            if (this.m_dtMast.Rows.Count == 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_FIND_FAIL, false);
                return;
            }

            // Focus moves to the grid so Enter or double-click can select a row at once.
            this.dataGrid1.View.Focus();
        }

        private void AddDetailConditions(StringBuilder sb)
        {
            // The click handlers keep at most one of the two boxes checked; if both were somehow
            // set, the completed filter wins here.
            if (this.chkOnlyComplete.IsChecked == true)
            { 
                // AppendFormat without arguments just appends the text.
                sb.AppendFormat(" AND d.asstat = 1"); 
            }
            else if (this.chkOnlyInComplete.IsChecked == true)
            {
                sb.AppendFormat(" AND d.asstat = 0"); 
            }

            if (txtDetRemarks.Text != string.Empty)
            {
                sb.AppendFormat(" AND d.remarks LIKE '%{0}%'", GVar.Db.AddSlashes(txtDetRemarks.Text));
            }
            if (this.txtCname.Text != string.Empty)
            {
                sb.AppendFormat(" AND d.cname LIKE '%{0}%'", GVar.Db.AddSlashes(this.txtCname.Text));
            }

            // The product filter matches the exact product code.
            if (this.fbProduct.Code != string.Empty)
            {
                sb.AppendFormat(" AND d.pcode = '{0}'", GVar.Db.AddSlashes(this.fbProduct.Code));
            }
        }

        #region [Grid2]
        private void ClearDetailGrids()
        {
            // Clear leaves the table bound to dataGrid2 but empty; before the first detail query
            // m_dtDet is null and nothing happens.
            if (this.m_dtDet != null)
                this.m_dtDet.Clear();
        }

        /// <summary>
        /// 자료 조회
        /// </summary>
        private void RefreshSheet2(DataRowView _rowv)
        {
            this.ClearDetailGrids();

            if (_rowv == null)
                return;

            // midx is cast straight to int, which throws if the column holds null or another type.
            int masterIdx = (int)_rowv["midx"];
            RefreshSheet2_1(masterIdx);
        }

        private void RefreshSheet2_1(int _midx)
        {
            var sb = new StringBuilder();
            // The inner join with product_m drops any detail line whose pcode has no product row.
            sb.Append("SELECT d.*");
            sb.Append(", p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.packqty");
            sb.AppendFormat (" FROM {0} d", DET_TABLE_NAME);
            sb.Append(" INNER JOIN product_m p ON d.pcode=p.code");
            sb.AppendFormat (" WHERE d.midx = {0}", _midx);
            // Applies the same detail filters, so the grid shows only the lines that made this
            // master match.
            this.AddDetailConditions(sb);
            sb.Append(" ORDER BY d.seq");

            string strQuery = sb.ToString();
            if (this.m_dtDet != null)
                this.m_dtDet.Dispose();
            m_dtDet = GVar.Db.GetDataTable(strQuery);

            this.dataGrid2.ItemsSource = m_dtDet;
        }
        #endregion
        #endregion

        //================================================================================================================
        // 각종 처리 메소드
        //================================================================================================================
        #region 각종 처리 메소드

        private void DataSelect()
        {
            // A negative handle means no data row is focused.
            int iRowIndex = this.dataview.FocusedRowHandle;
            if (iRowIndex < 0) 
            {
                System.Windows.MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                return;
            }

            // Each selected row overwrites iRowIndex; since btnSelect_Click allows at most one
            // selection, the loop ends on that row's handle. With nothing selected, the focused
            // handle stays. The handle is found from the row's position in m_dtMast, so it still
            // points at the right row after the grid is sorted.
            foreach (DataRowView row in this.dataGrid1.SelectedItems)
            {
                //multi select 만해당
                iRowIndex = this.dataGrid1.GetRowHandleByListIndex(this.m_dtMast.Rows.IndexOf(row.Row));
            }

            DataRowView rowv = this.dataGrid1.GetRow(iRowIndex) as DataRowView;
            if ( rowv == null)
            {
                System.Windows.MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                return;
            }

            // The chosen master's midx is stored before the caller is notified.
            this.ResultMasterIdx = (int)rowv.Row["midx"];

            if (CallerHandler != null)
            {
                // The caller receives the midx as a string together with SaveMode.NONE.
                CallerHandler.Invoke(ResultMasterIdx.ToString(), SaveMode.NONE);
            }


            if (this.Owner != null)
                this.Owner.Focus();

            this.Close();
        }

        /// <summary>
        /// 완료건/진행중건 체크박스 중 하나만 선택되도록 처리하고 상태를 저장
        /// </summary>
        private void chkOnlyComplete_Click(object sender, RoutedEventArgs e)
        {
            // Any click on the completed box clears the in-progress box; both states are then
            // saved. The query is not rerun, so the change applies at the next query.
            if (this.chkOnlyInComplete.IsChecked == true)
                this.chkOnlyInComplete.IsChecked = false;

            m_cfgForm.SetValue("A/S완료된건만보기", this.chkOnlyComplete.IsChecked.ToString());
            m_cfgForm.SetValue("A/S진행중인건만보기", this.chkOnlyInComplete.IsChecked.ToString());
        }

        /// <summary>
        /// 거래처 조회창이 확인을 클릭하고 자료를 반환한 후 실행되는 Delegate
        /// </summary>
        private void fb_AfterFind(object sender, bool succ)
        {
            // An unsuccessful find leaves the current results as they are.
            if (succ != true) return;
            ControlsUtil.PerformClick(this.btnQuery);
        }

        /// <summary>
        /// 완료건/진행중건 체크박스 중 하나만 선택되도록 처리하고 상태를 저장
        /// </summary>
        private void chkOnlyInComplete_Click(object sender, RoutedEventArgs e)
        {
            // The completed box is cleared only when the in-progress box ends up checked; both
            // states are then saved without rerunning the query.
            if (this.chkOnlyInComplete.IsChecked == true)
                this.chkOnlyComplete.IsChecked = false;

            m_cfgForm.SetValue("A/S완료된건만보기", this.chkOnlyComplete.IsChecked.ToString());
            m_cfgForm.SetValue("A/S진행중인건만보기", this.chkOnlyInComplete.IsChecked.ToString());
        }
        #endregion

        //================================================================================================================



        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing needs the (GV)PrintYn right.
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068); //"문서 인쇄 권한이 없습니다."
                return;
            }
            if (this.dataGrid1.SelectedItems.Count <= 0)
            {
                MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                return;
            }

            // One print content object and one ASListSaveUC are reused for every selected master;
            // the header texts are overwritten on each pass.
            var _content = new MjWpfControls.MjDataGridPrintContent();
            var gcCaller = new ASListSaveUC();
            var gcPrinter = new MjDataGrid();
            var dialog = new ProgressDialog();


            string _midx = string.Empty;
            string sqlPrint = string.Empty;

            if (dataGrid1 != null)
            {
                // The progress dialog is sized to the number of selected rows and advances once
                // for each master printed.
                dialog.Show(this.Owner, "A/S 건별 인쇄 진행중...", this.dataGrid1.SelectedItems.Count);

                foreach (DataRowView row in this.dataGrid1.SelectedItems)
                {
                    _midx = row.Row["midx"].ToString();

                   
                    //질의 쿼리
                    var sb = new StringBuilder();
                    
                        sb.Append(gcCaller.GetSqlSelect());
                        // The appended WHERE and ORDER BY assume that GetSqlSelect's query names
                        // its table a and exposes midx and seq.
                        sb.AppendFormat(" WHERE a.midx = {0} ", _midx);       //cf)이건 꼭 추가할 것~~~
                        
                        sb.Append(" ORDER BY a.midx, a.seq ");
                    sqlPrint = sb.ToString();

                    // Each pass prints through ASListSaveUC's own grid, which is set up again and
                    // bound to this master's rows.
                    gcPrinter = gcCaller.dataGrid1;
                    gcCaller.InitSpread(gcPrinter);
                    gcPrinter.ItemsSource = GVar.Db.GetDataTable(sqlPrint);

                    //인쇄 타이틀
                    _content.Header.Title = Properties.Resources.Str04991 + GVar.LoginUser.OfficeName;  //타이틀 정의: A/S List.
                    // Substring(0, 10) keeps the first ten characters of the date's string form,
                    // for example "2016-12-01" from "2016-12-01 00:00:00"; the result depends on
                    // how the date converts to text, and it throws if that text is shorter than
                    // ten characters.
                    _content.Header.LeftText = Properties.Resources.Str01466 + " " + row.Row["dealdate"].ToString().Substring(0, 10);    //기준 정의: 접수일: 2016-12-39 
                    _content.Header.LeftText += "          ";    //글자 사이 여백 
                    _content.Header.LeftText += Properties.Resources.Str01487 + " " + row.Row["plandate"].ToString().Substring(0, 10);    //기준 정의: 완료일: 2016-12-39 
                    _content.Header.LeftText += "          ";    //글자 사이 여백 
                    _content.Header.CenterText = Properties.Resources.Str00032 + " " + row.Row["comp_name"].ToString(); //인쇄 타이틀의 3가지 정의 (구분은 탭으로 하며, 순서대로 좌,중,우) : 상호: AAA 등등.


                    _content.IsLandscape = true;
                    
                    //프린트로 인쇄 실행
                    gcPrinter.PrintDialog(_content, false, Window.GetWindow(this), true);

                    gcPrinter.Focus();


                    // The progress advances only after this master's print call returns.
                    dialog.Increase();
                }
                dialog.Close();
               
            }
        }
    }
}
