/*
 * Drives a screen that lists sales or purchase slip detail rows for courier invoice output. Users
 * can filter, print and export the rows, delete selected added-invoice rows, and split one deal's
 * rows into invoice bundle numbers. The constructor picks the master and detail table names from
 * BizMode and loads the user's form and grid settings. The Loaded handler then runs InitControls,
 * which builds the filters and the courier list from add-on flags, and the screen closes if that
 * fails. Queries go through RefreshSheet. Selected grid rows are read as DataRowView and matched
 * to m_dtTable rows by midx, seq and subseq.
 */
#region using
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using System.Collections.Generic;
using System.Collections;

using MjLib;
using MjWpfControls;
using MjWpfForms;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using J3Main.UserControls;
#endregion

namespace J3Main
{
    public partial class SaleInvoiceOutputManageUC : MdiChildCommon
    {
        #region << 멤버 선언부 >>

        /// <summary>
        /// Rows behind the grid. The delete and split actions read and change it in place, and it
        /// is null until a query has filled it.
        /// </summary>
        System.Data.DataTable m_dtTable;
        BizMode m_BizMode;
        /// <summary>
        /// Master and detail table names, set only in the constructor: buy_m/buy_d for BizMode.BUY
        /// and sale_m/sale_d for every other mode.
        /// </summary>
        string m_TableName_M;
        string m_TableName_D;
        /// <summary>
        /// Per-user form settings. They are loaded in the constructor so that InitControls and the
        /// closing handler can read and save values such as the selection mode and the combo
        /// choices.
        /// </summary>
        MjLib.IConfigManager m_cfgForm;
        MjLib.IConfigManager m_cfgGrid;
        ProjectFindWindow.Params m_parm;

        CustomersFindWindow.Params m_CustParams;
        int m_iOcode;

        string m_sInvoiceCompanySno;
        bool m_bAutoInvoicePrint;

        string m_sPrintinvoice;
        string m_sPrintMidx;

        System.Data.DataTable m_dtTable_Err;

        System.Data.DataTable m_dtTable_CjKey; 
        System.Data.DataTable m_dtTable_Cj_Base;
        #endregion

        //택배사 enum
        private DeliveryCompany SelectedDeliveryCompany
        {
            get
            {
                // If nothing is selected, or the item's Tag is not a DeliveryCompany, the result
                // is NONE. This is also the case when no courier add-on is enabled and the combo
                // stays empty.
                ComboBoxItem cbi = cmbDeliveryType.SelectedItem as ComboBoxItem;
                if (null != cbi && cbi.Tag is DeliveryCompany)
                {
                    return (DeliveryCompany)cbi.Tag;
                }
                return DeliveryCompany.NONE;
            }
        }

        // 로젠택배 기본운임 2500 > 2650
        private int GetIlogenDefaultShipCharge()
        {
            // Reads the default iLogen shipping charge from the database config. When the key is
            // missing, the fallback text "2650" is used, so a fresh setup yields 2650.
            return GMod.ConvertToInt(GVar.ConfigDB.GetValue("로젠택배_기본운임", "2650"));
        }
        
        //로젠 ComboBox 입력 리스트 설정
        private DataTable SetComboBox_IlogenFrt()
        {
            // Builds a code/name table for the iLogen freight type: 1 for prepaid, 2 for cash on
            // delivery, 3 for credit. The code column is long-typed, so callers must compare codes
            // as long values.
            DataTable dataTable = new DataTable();

            dataTable.Columns.Add(new DataColumn("code", typeof(long)));
            dataTable.Columns.Add(new DataColumn("name", typeof(string)));

            dataTable.Rows.Add(new object[] { 1, "선불" });
            dataTable.Rows.Add(new object[] { 2, "착불" });
            dataTable.Rows.Add(new object[] { 3, "신용" });

            return dataTable;
        }

        #region << 멤버 선언부 >>
        string m_sPartner_key = string.Empty;
        string m_sApi_key = string.Empty;

        #endregion

        #region << 생성자 >>
        public SaleInvoiceOutputManageUC(BizMode _bizmode)
        {
            InitializeComponent();

            this.m_dtTable_Err = null;
            this.m_BizMode = _bizmode;
            // The control's Name becomes the mode's text, such as "BUY", so different modes of
            // this screen get different names.
            this.Name = this.m_BizMode.ToString();

            switch (this.m_BizMode = _bizmode)
            {
                case BizMode.BUY: //매입전표송장출력
                    this.m_TableName_M = "buy_m";
                    this.m_TableName_D = "buy_d";
                    this.Title = "매입전표 송장출력";
                    break;
                default: //매출전표송장출력
                    this.m_TableName_M = "sale_m";
                    this.m_TableName_D = "sale_d";
                    this.Title = "매출전표 송장출력";
                    break;
            }

            // 설정정보 Load *******************************************
            this.m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            this.m_cfgGrid = GMod.GetUserGridConfig(this.m_cfgForm.GetID());
            // *********************************************************
        }
        #endregion

        #region << 화면 Event >>

        #region [MdiChildCommon_Loaded] - 화면로드
        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            // If control setup fails, for example because LoadedCommon rejects the load, the
            // screen closes at once instead of staying half-initialized.
            if (!this.InitControls())
            {
                this.Close();
                return;
            }
        }
        #endregion

        #region [MdiChildCommon_Closing] - 화면종료
        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // The form settings are saved first and then the grid layout, so column and layout
            // changes from this session persist.
            this.ClosingCommon(this.m_cfgForm);

            dataGrid1.MjSaveLayout();
        }
        #endregion

        #region [MdiChildCommon_PreviewKeyDown] - 단축키 이벤트
        /// <summary>
        /// 단축키 이벤트
        /// </summary>

        private void MdiChildCommon_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Each shortcut fires only when no modifier key is held. Combinations such as Ctrl+F4
            // or Alt+F4 pass through untouched.
            switch (e.Key)
            {
                case Key.F4: // 선택삭제
                    if (Keyboard.Modifiers == ModifierKeys.None)
                        ControlsUtil.PerformClick(this.btnDel);
                    break;

                case Key.F5: // 조회
                    if (Keyboard.Modifiers == ModifierKeys.None)
                        ControlsUtil.PerformClick(this.btnQuery);
                    break;
                case Key.F8: // 엑셀
                    if (Keyboard.Modifiers == ModifierKeys.None)
                        ControlsUtil.PerformClick(this.btnExcel);
                    break;
                case Key.F7: // 출력
                    if (Keyboard.Modifiers == ModifierKeys.None)
                        ControlsUtil.PerformClick(this.btnPrint);
                    break;
            }
        }
        #endregion

        #region [btnPrint_Click] - 출력
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing needs the print permission. Without it, the user gets an information
            // message and no preview opens.
            if (!GVar.Auth.GetValue("(GV)PrintYn", DbObject.AuthorityType.VIEW_OR_USE, false, true))
            {
                MjLib.MsgBox.ShowInformation(Properties.Resources.Str11068, "");
                return;
            }

            // 인쇄미리보기
            var printContent = new MjWpfControls.MjDataGridPrintContent();
            printContent.Header.Title = this.Title;
            printContent.Header.LeftText = GVar.LoginUser.OfficeName;
            // The header centre text is built from pieces: a label, the date range, an optional
            // customer label with the customer text, then a closing " )". With no customer chosen,
            // it reads label, start date, " ~ ", end date, " )".
            printContent.Header.CenterText = Properties.Resources.Str04545 + " " + this.dtpDate.SelectedDate1.ToShortDateString() + " ~ " + this.dtpDate.SelectedDate2.ToShortDateString();
            if (this.fbCustomersBuy.Code != string.Empty)
            {
                printContent.Header.CenterText += Properties.Resources.Str05450 + " " + this.fbCustomersBuy.Text;
            }
            printContent.Header.CenterText += " )";
            printContent.IsLandscape = true;
            this.dataGrid1.PrintDialog(printContent);
        }
        #endregion

        #region [btnExcel_Click] - 엑셀
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(this.dataGrid1);
        }
        #endregion

        #region [btnInvoiceNumSplit_Click] — 송장체결번호(매출상세 seq 단위) 부여
        private void btnInvoiceNumSplit_Click(object sender, RoutedEventArgs e)
        {
            // 1. 유효성 검사: 데이터 및 선택 항목 확인
            if (this.m_dtTable == null || dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show("송장체결번호를 분할할 거래번호를 선택하여 주십시오.", Properties.Resources.Str01055);
                return;
            }

            // 2. 선택한 midx 추출 및 중복 제거
            var selectedMidxList = new List<string>();
            // Several cells of one row can be selected at once, so the same midx can appear
            // repeatedly. The Contains check keeps each deal once, and empty midx values are
            // skipped.
            foreach (DataRowView selectedRow in dataGrid1.SelectedItems)
            {
                string strMidx = selectedRow["midx"].ToString();
                if (strMidx != string.Empty && !selectedMidxList.Contains(strMidx))
                {
                    selectedMidxList.Add(strMidx);
                }
            }

            if (selectedMidxList.Count == 0)
            {
                MessageBox.Show("송장체결번호를 분할할 거래번호를 선택하여 주십시오.", Properties.Resources.Str01055);
                return;
            }

            // Exactly one deal may be split at a time. Selecting rows from two or more deals stops
            // here with a message.
            if (selectedMidxList.Count > 1)
            {
                MessageBox.Show("한 거래번호만 처리 가능합니다.\r\n하나의 거래번호만 선택하여 주십시오.", Properties.Resources.Str01055);
                return;
            }

            // 3. 대상 레코드 선택 및 정렬
            string selectedMidx = selectedMidxList[0];
            // The rows are sorted by seq, then subseq, so the numbers follow the detail order of
            // the slip.
            DataRow[] targetRows = this.m_dtTable.Select("midx = " + selectedMidx, "seq ASC, subseq ASC");
            int totalRows = targetRows.Length;

            // 4. 사용자 입력 요청 (몇 장의 체결송장으로 나눌지)
            string promptMessage = "체결될 송장 수를 입력하여 주십시오.\r\n(거래번호 " + targetRows[0]["dealnum"].ToString() + ", 내역 " + totalRows.ToString() + "건)";
            string userSplitCountStr = InputBox.Show((MainWindow)Application.Current.MainWindow, promptMessage, "", "");

            if (string.IsNullOrEmpty(userSplitCountStr))
            {
                return; // 취소 시 종료
            }

            int targetSplitCount;
            if (!int.TryParse(userSplitCountStr.Trim(), out targetSplitCount) || targetSplitCount < 1)
            {
                MessageBox.Show("1 이상의 숫자를 입력하여 주십시오.", Properties.Resources.Str01055);
                return;
            }

            // 총 건수보다 분할 수가 크면 총 건수로 보정
            if (targetSplitCount > totalRows)
            {
                // The split count is clamped to the row count. For example, asking for 8 bundles
                // on 5 rows gives 5, one row per bundle.
                targetSplitCount = totalRows;
            }

            // 5. 하이브리드 번호 부여 로직 적용
            // 앞부분(1 ~ 나머지 건수)은 전부 "1"
            // 뒷부분은 "2", "3", "4" ... 순차 증가
            int oneNumberRanges = totalRows - targetSplitCount + 1;

            for (int i = 0; i < totalRows; i++)
            {
                // i가 oneNumberRanges보다 작으면 1로 부여
                // 그 이후 부분은 (현재 인덱스 - oneNumberRanges) + 2 로 적용하여 2부터 시작
                int assignedNum = (i < oneNumberRanges) ? 1 : (i - oneNumberRanges + 2);

                // 기존 행 데이터에 송장체결번호(invoicenum) 업데이트 적용
                targetRows[i]["invoicenum"] = assignedNum.ToString();
            }
        }
        #endregion

        #region [btnQuery_Click] - 조회 클릭
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet(false, false, "");
        }
        #endregion

        #region [btnDel_Click] - [추가송장] 삭제
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            if (false == InvoiceDelValid())
            {
                return;
            }

            // The wait cursor covers the whole deletion. The completion message shows only when at
            // least one row was removed.
            this.Cursor = Cursors.Wait;
            int usCnt = this.DelInvoiceMain();
            this.Cursor = Cursors.Arrow;
            if (usCnt > 0)
            {
                FloatMsg.Show("[추가송장] 삭제처리가 완료되었습니다.", this, false, 1000);  // 처리완료
            }
        }
        #endregion

        #region [InvoiceDelValid] - [추가송장] 삭제 유효성
        private bool InvoiceDelValid()
        {
            int rsCnt = 0;
            // A null table means no query has run yet. It is treated the same as an empty
            // selection.
            if (null == m_dtTable)
            {
                MessageBox.Show("삭제할 [추가송장] 자료를 선택하여 주십시오.", Properties.Resources.Str01055);
                return false;
            }

            if (0 == dataGrid1.SelectedItems.Count)
            {
                MessageBox.Show("삭제할 [추가송장] 자료를 선택하여 주십시오.", Properties.Resources.Str01055);
                return false;
            }

            // [추가송장] s_type = 1 송장을 대상으로 송장번호가 생성되지 않는 자료에 대해 삭제 처리
            rsCnt = 0;
            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (DataRowView drv in dataGrid1.SelectedItems)
                {
                    DataRow dr = drv.Row;
                    // A row qualifies only when s_type is "1" and it has no invoice number yet. A
                    // DBNull invoice value turns into empty text, so it also qualifies. Selected
                    // rows that already have an invoice number are ignored, not rejected.
                    if ("1".Equals(dr["s_type"].ToString()) && "".Equals(dr["invoiceno_det_moto"].ToString()))
                    {
                        rsCnt += 1;
                    }
                }
            }

            // Validation passes if at least one selected row qualifies, even if other selected
            // rows do not.
            if (0 == rsCnt)
            {
                MessageBox.Show("[추가송장] 삭제할 자료가 없습니다.\n송장번호가 생성된 자료는 삭제가 불가합니다.", Properties.Resources.Str01055);
                return false;
            }

            return true;
        }
        #endregion        

        #region [DelInvoiceMain] - [추가송장] 삭제
        private int DelInvoiceMain()
        {
            int rsCnt = 0;
            // The first pass only counts qualifying rows so the key arrays can be sized. It uses
            // the same test as InvoiceDelValid.
            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (DataRowView drv in dataGrid1.SelectedItems)
                {
                    DataRow dr = drv.Row;
                    if ("1".Equals(dr["s_type"].ToString()) && "".Equals(dr["invoiceno_det_moto"].ToString()))
                    {
                        rsCnt += 1;
                    }
                }
            }
            int[] rsMidx = new int[rsCnt];
            int[] rsSeq = new int[rsCnt];
            int[] rsSubseq = new int[rsCnt];

            // The index starts at -1 and is incremented before each store, so the first qualifying
            // row lands in slot 0. All keys are collected before any row is removed, so the loops
            // over SelectedItems finish before m_dtTable changes.
            rsCnt = -1;
            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (DataRowView drv in dataGrid1.SelectedItems)
                {
                    DataRow dr = drv.Row;
                    if ("1".Equals(dr["s_type"].ToString()) && "".Equals(dr["invoiceno_det_moto"].ToString()))
                    {
                        rsCnt += 1;
                        // midx and seq are cast directly and must hold int values. subseq is
                        // parsed from its text, so any value whose text is an integer works.
                        rsMidx[rsCnt] = (int)drv["midx"];
                        rsSeq[rsCnt] = (int)drv["seq"];
                        rsSubseq[rsCnt] = int.Parse(drv["subseq"].ToString());
                    }
                }
            }

            ProgressDialog pgDialog = null;
            // The progress dialog appears only when there are two or more rows to delete.
            if (1 < rsSubseq.Length)
            {
                pgDialog = new ProgressDialog();
                pgDialog.Show(this.Owner, "[추가송장] 삭제중...", rsSubseq.Length);
            }

            int usCnt = 0;
            for (int i = 0; i < rsSubseq.Length; i++)
            {
                if (false == this.DelInvoiceDet(
                                    int.Parse(rsMidx[i].ToString()),
                                    int.Parse(rsSeq[i].ToString()),
                                    int.Parse(rsSubseq[i].ToString())
                                    ))
                {
                    // The loop stops at the first failed delete and returns how many rows
                    // succeeded. Rows already deleted stay removed from both the database and
                    // m_dtTable.
                    return usCnt;
                }
                usCnt += 1;
                // The row is removed from the in-memory table only after its database delete
                // succeeded, keeping the grid in step with what was deleted.
                GVar.Db.DataRowDelete(m_dtTable, new object[] { rsMidx[i], rsSeq[i], rsSubseq[i] });

                if (null != pgDialog)
                    pgDialog.Increase();
            }

            if (null != pgDialog)
                pgDialog.Close();

            return usCnt;
        }
        #endregion

        #region [DelInvoiceDet] - [추가송장] 삭제
        /// <summary>
        /// [추가송장] 삭제
        /// </summary>
        /// <param name="_iMidx">전표-거래코드</param>
        /// <param name="_iSeq">전표-순번</param>
        /// <param name="_iSubseq">전표-서브순번</param>

        private bool DelInvoiceDet(int _iMidx, int _iSeq, int _iSubseq)
        {
            string sSql = string.Empty;
            sSql = "DELETE FROM sale_d_invoice";
            sSql += " WHERE";
            sSql = sSql + " midx = " + _iMidx.ToString();
            sSql = sSql + " AND seq = " + _iSeq.ToString();
            sSql = sSql + " AND subseq = " + _iSubseq.ToString();

            // Only a negative result from ExecuteNonQuerySilent counts as failure. Zero affected
            // rows still returns true.
            if (0 > GVar.Db.ExecuteNonQuerySilent(sSql))
            {
                return false;
            }
            return true;
        }
        #endregion
        #endregion

        #region [btnClose_Click] - 종료
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion

        #region [searchManageBox_Query] - 검색창에서의 조회
        private void searchManageBox_Query(object sender, EventArgs e)
        {
            //조회
            ControlsUtil.PerformClick(this.btnQuery);
            // Moving focus into the grid after the query happens only when this add-on is enabled.
            if (GVar.ConfigDB.AddonZalletra563Yn)
            {
                //송장번호 일반에서 조회후 커서 위치하도록 수정
                SetFirstGridFocus();
            }
        }
        #endregion

        #region << SetFirstGridFocus >>
        /// <summary>
        /// 조회후 첫번째 GRID에 포커스를 준다.
        /// </summary>
        ///
        private void SetFirstGridFocus()
        {
            // With no rows, focus stays where it was. Otherwise the search text is cleared, row 0
            // is focused, and an editor is opened in the barcode column so input goes straight
            // into that cell.
            if (null != m_dtTable && m_dtTable.Rows.Count > 0)
            {
                this.searchManageBox.SetEmpty();

                dataGrid1.Focus();
                dataGrid1.View.FocusedRowHandle = 0;

                //송장출력과 송장번호바코드 중에 송장번호바코드 칼럼에 포커스를 준다.
                if(col_invoiceprinter.Visible)
                    dataGrid1.CurrentColumn = col_invoiceprinter;
                else if (col_shipprinter.Visible)
                    dataGrid1.CurrentColumn = col_shipprinter;

                dataview.ShowEditor();
            }
        }
        #endregion

        #region << CurrentColumnChanged >>
        private void dataGrid1_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            // This handler runs only once the control is initialized and the add-on is on, and
            // only for column moves made with Enter.
            if (false == this.IsInitialized)
                return;

            if (!GVar.ConfigDB.AddonZalletra563Yn)
                return;

            if (!Keyboard.IsKeyDown(Key.Return) && false == dataGrid1.IsEnterKeyPressed)
                return;

            // The column being left decides the move. Leaving invoiceprinter goes to shipprinter
            // when it is visible, and otherwise back to the search box. Leaving shipprinter always
            // returns to the search box, which closes the query, scan and search cycle.
            ColumnBase currentCol = e.OldColumn;

            //송장출력나 송장번호바코드에서 커서가 이동하면은 
            //이전 화면으로 이동한다.
            if (currentCol.FieldName == "invoiceprinter")
            {
                if (col_shipprinter.Visible)
                {
                    dataGrid1.CurrentColumn = col_shipprinter;
                }
                else
                {
                    searchManageBox.SetFocusTxt();
                    return;
                }
            }
            else if (currentCol.FieldName == "shipprinter")
            {
                searchManageBox.SetFocusTxt();
                return;
            }

            // For other moves, a column that is not a tab stop is skipped with MoveNextCell. That
            // call raises this handler again, so skipping repeats until an editable column is
            // reached.
            currentCol = e.NewColumn;
            //탭키에서 이동하지 않는 곳은 다음 칼럼으로 포커스를 이동시킨다.
            if (IsTabStopColumn(currentCol.FieldName) == false)
                dataview.MoveNextCell();
        }

        /// <summary>
        /// 특정칼럼이 Tab 멈춘가에 대한 설정
        /// </summary>
        /// <param name="_fieldName"></param>
        /// <returns>칼럼이 Tab 멈춤 칼럼이면 true를 아니면 false를 반환</returns>
        private bool IsTabStopColumn(string _fieldName)
        {
            // A column is a tab stop unless it is missing or its AllowEditing is explicitly False.
            // Default and True both count as tab stops.
            bool rtnVal = true;

            //칼럼이 없는 경우
            if (null == dataGrid1.Columns[_fieldName])
                return false;

            //Edit 가 아닌 경우
            if ((DevExpress.Utils.DefaultBoolean)dataGrid1.Columns[_fieldName].GetValue(ColumnBase.AllowEditingProperty) == DevExpress.Utils.DefaultBoolean.False)
                rtnVal = false;

            return rtnVal;
        }
        #endregion
                
        #region << InitControls >> 

        /// <summary>
        /// 화면 컨트롤 초기화
        /// </summary>
        /// <returns></returns>
        private bool InitControls()
        {
            //로드가 완료되지 않고 InitControls에 들어오는 경우를 제거
            if (false == this.LoadedCommon(this.m_cfgForm))
            {
                return false;
            }

            // Godo5 구분정보
            if (GVar.ConfigDB.AddonGodo5)
            {
                J3Main.Modules.FillComboBoxUtil.Fill(this.cmbGodo5_Key, Godo5KeyTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.NONE, null);
            }
            //송장구분
            this.cmbDeliveryType.Items.Clear();
            // Couriers are added in a fixed order (iLogen, CJ, Lotte, Hanjin), each only when its
            // add-on flag is on. The first one added becomes the default selection.
            if (GVar.ConfigDB.AddonDeliveryilogen) // 로젠택배 연동
            {
                this.cmbDeliveryType.Items.Add(new ComboBoxItem() { Content = "로젠택배", Tag = DeliveryCompany.iLogen });
            }
            if (GVar.ConfigDB.AddonDeliveryCj) // CJ택배 연동
            {
                this.cmbDeliveryType.Items.Add(new ComboBoxItem() { Content = "CJ택배", Tag = DeliveryCompany.CJ });
            }
            if (GVar.ConfigDB.AddonDeliveryObrora) // 롯데택배 연동
            {
                this.cmbDeliveryType.Items.Add(new ComboBoxItem() { Content = "롯데택배", Tag = DeliveryCompany.OBRORA });
            }
            if (GVar.ConfigDB.AddonDeliveryHanjin) // 한진택배 연동
            {
                this.cmbDeliveryType.Items.Add(new ComboBoxItem() { Content = "한진택배", Tag = DeliveryCompany.HANJIN });
            }

            // With no courier, the courier panel is hidden. With one, that courier is selected and
            // the combo is locked. With several, the first is selected and the user may change it.
            if (0 == this.cmbDeliveryType.Items.Count)  
            { 
                this.dck_DeliveryType.Visibility = Visibility.Collapsed;
            }
            else if (1 == this.cmbDeliveryType.Items.Count)
            {
                this.dck_DeliveryType.Visibility = Visibility.Visible;
                this.cmbDeliveryType.SelectedIndex = 0;
                this.cmbDeliveryType.IsEnabled = false;
            }
            else
            {
                this.dck_DeliveryType.Visibility = Visibility.Visible;
                this.cmbDeliveryType.SelectedIndex = 0;
                this.cmbDeliveryType.IsEnabled = true;
            }

            //////송장출력여부
            this.cmbEdiType.SelectedIndex = int.Parse(this.m_cfgForm.GetValue("송장출력여부","0"));
            this.SetEdiState();

            ArrayList alItem = new ArrayList();
            // Each search item pairs a column expression with its alias prefix and a display
            // label. The search box uses them in Like mode, and the user's choice is kept in
            // m_cfgForm.
            alItem.Add(new SearchManageBox.SearchItem("c.addr_m", Properties.Resources.Str05083, false));
            alItem.Add(new SearchManageBox.SearchItem("c.addr_d", Properties.Resources.Str05084, false));
            alItem.Add(new SearchManageBox.SearchItem("d.pname", Properties.Resources.Str00086, false));
            alItem.Add(new SearchManageBox.SearchItem("d.pnorm", Properties.Resources.Str00083, false));
            alItem.Add(new SearchManageBox.SearchItem("m.remarks", "매출비고", false));
            alItem.Add(new SearchManageBox.SearchItem("d.remarks", "매출상세비고", false));
            alItem.Add(new SearchManageBox.SearchItem("m.dealnum", "거래번호", false));
            alItem.Add(new SearchManageBox.SearchItem("d.invoiceno_det_moto", "송장번호", false));

            alItem.Add(new SearchManageBox.SearchItem("d.consignee_addr_m", "배송주소일반", false));
            alItem.Add(new SearchManageBox.SearchItem("d.consignee_addr_d", "배송주수상세", false));
            
            this.searchManageBox.Setting(alItem, (int)SearchManageBox.SearchType.Like, this.m_cfgForm);

            // Spread Init
            this.InitSpread();

            // 상품분류 Load
            J3Main.Modules.FillComboBoxUtil.Fill(this.cmbProductCategory, ProductCategoryTable.GetFillComboBoxData(true, -1), FillComboBoxUtil.TopItemType.ALL, null);

            // 상품그룹1 Load
            J3Main.Modules.FillComboBoxUtil.Fill(this.cmbProductGroup1, ProductCategoryGroupTable.GetFillComboBoxData("product_category2"), Properties.Resources.Str02258, this.m_cfgForm.GetValue("매출송장출력_상품그룹1", "-1"));
            // 상품그룹2 Load
            J3Main.Modules.FillComboBoxUtil.Fill(this.cmbProductGroup2, ProductCategoryGroupTable.GetFillComboBoxData("product_category3"), Properties.Resources.Str02259, this.m_cfgForm.GetValue("매출송장출력_상품그룹2", "-1"));

            // Any stored value other than exactly "False" counts as checked. Unchecked gives cell
            // selection that keeps the selection when clicking outside the checkbox selector;
            // checked gives whole-row selection.
            if (this.m_cfgForm.GetValue("chkShowRectangle", "False") == "False")
            {
                chkShowRectangle.IsChecked = false;
                this.dataGrid1.SelectionMode = MultiSelectMode.Cell;
                this.dataview.RetainSelectionOnClickOutsideCheckBoxSelector = true;
            }
            else
            {
                chkShowRectangle.IsChecked = true;
                this.dataGrid1.SelectionMode = MultiSelectMode.Row;
                this.dataview.RetainSelectionOnClickOutsideCheckBoxSelector = false;
            }

           //펼치기
            if (this.m_cfgForm.GetValue("chkShowExpand", "False") == "False")
            {
                chkShowExpand.IsChecked = false;
            }
            else
            {
                chkShowExpand.IsChecked = true;
            }

            // 기본값
            this.dtpDate.ToDay();
            // SelectedDate1 is moved back one day after ToDay, so the starting date is yesterday.
            this.dtpDate.SelectedDate1 = DateTime.Now.AddDays(-1);

            m_CustParams = new CustomersFindWindow.Params("");
            m_CustParams.Ocode = GVar.LoginUser.OfficeCode;
            m_CustParams.IsAllowMultiSelect = true;
            m_CustParams.BizMode = this.m_BizMode;
            // Customer lookup is limited to the login user's office and to this screen's BizMode,
            // and it allows picking several customers.
            this.fbCustomersBuy.Parms = m_CustParams;

            // The project filter is shown and given office-scoped lookup settings only when
            // project management is enabled.
            if (GVar.ConfigDB.AddonProjectManage)
            {
                m_parm = new ProjectFindWindow.Params("");
                m_parm.Ocode = GVar.LoginUser.OfficeCode;
                this.fbProject.Parms = m_parm;
                this.pnlFbProject.Visibility = Visibility.Visible;
            }
            else
            {
                this.pnlFbProject.Visibility = Visibility.Collapsed;
            }

            //Bug#6684
            if (Convert.ToBoolean(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                ProductDalvazoFindWindow.Params PrdParms = new ProductDalvazoFindWindow.Params("");
                PrdParms.IsAllowMultiSelect = true;
                PrdParms.IsMultiQtyView = false;
                this.fbProduct.Parms = PrdParms;
            }
            else if (Convert.ToBoolean(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                ProductInformalFindWindow.Params PrdParms = new ProductInformalFindWindow.Params("");
                PrdParms.IsAllowMultiSelect = true;
                PrdParms.IsMultiQtyView = false;
                this.fbProduct.Parms = PrdParms;
            }
            else
            {
                ProductFindWindow.Params PrdParms = new ProductFindWindow.Params("");
                PrdParms.IsAllowMultiSelect = true;
                PrdParms.IsMultiQtyView = false; ;
                this.fbProduct.Parms = PrdParms;
            }

            //창고
            J3Main.Modules.FillComboBoxUtil.Fill(this.cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(GVar.LoginUser.OfficeCode, ""), FillComboBoxUtil.TopItemType.ALL, this.m_cfgForm.GetValue("매출송장출력_창고", "-1"));

            //2021-01-07 배송사오류정보
            this.m_dtTable_Err = ModShopLinker.GetSLErrEmptyTable().Copy();

            // The split button is made visible only when this add-on is on. Otherwise it keeps the
            // visibility set in markup.
            if (GVar.ConfigDB.AddYummy5987)
            {
                this.btnInvoiceNumSplit.Visibility = Visibility.Visible;
            }

            return true;
        }
        #endregion
    }
}
