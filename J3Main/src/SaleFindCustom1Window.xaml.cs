/*
 * Shows, as a dialog, the sale detail lines whose quantity differs from the nonzero inspected
 * quantity of their linked order detail line. Rows are limited to the logged-in office and a date
 * range, and optionally to one customer. The constructor fixes the sale tables and loads the form
 * and grid settings. Window_Loaded runs the common load step and then InitControls, and
 * ContentRendered runs the first query. The query button, F5, Enter in a text box and a successful
 * customer lookup all rerun RefreshSheet. Double-click, Enter in the grid and the select button
 * all go through DataSelect, which copies the focused row into the result properties and sets
 * DialogResult to true.
 */
using MjLib;
using J3Main.DbObject;
using J3Main.Modules;
using MjWpfControls;
using MjWpfForms;
using System;
using System.Data;
using System.Windows;
using System.Windows.Input;
using System.Linq;
using System.Text;
using System.Windows.Controls;

namespace J3Main
{
    /// <summary>
    /// 주문 검수수량과 수량이 다른 매출 상세 조회화면 - 팝업
    /// </summary>
    public partial class SaleFindCustom1Window : Window
    {
        #region 멤버 변수

        /// <summary>
        /// Set once in the constructor to the sale master and detail tables, and spliced into the
        /// FROM and first JOIN of RefreshSheet.
        /// </summary>
        private readonly string MST_TABLE_NAME;     //마스터 테이블
        private readonly string DET_TABLE_NAME;     //상세 테이블

        /// <summary>
        /// Holds the latest query result bound to the grid; each RefreshSheet disposes it and
        /// replaces it.
        /// </summary>
        private DataTable m_dtMain;                 //데이터소스 Table

        private BizMode m_bizMode;      //입출고 관리 모드

        /// <summary>
        /// Only values above zero trigger the customer lookup in InitControls, so the parameterless
        /// constructor's 0 means no preset customer.
        /// </summary>
        private int m_parmCustCode;     //초기에 세팅할 거래처코드

        private IConfigManager m_cfgForm;           //화면 설정파일
        private IConfigManager m_cfgGrid;           //그리드 설정파일

        #endregion

        #region 외부 속성

        /// <summary>
        /// 검색된 결과 헤더 인덱스.
        /// </summary>
        public int ResultMasterIdx { get; private set; }

        /// <summary>
        /// 검색된 결과 상세 순번.
        /// </summary>
        public int ResultSeq { get; private set; }

        /// <summary>
        /// 그리드에서 선택한 데이터.
        /// </summary>
        public DataRow ResultDataRow { get; private set; }

        #endregion

        #region Constructor, Event Handler, Override

        /// <summary>
        /// 생성자.
        /// </summary>
        public SaleFindCustom1Window()
            : this(0)
        {
            
        }

        /// <summary>
        /// 생성자.
        /// </summary>
        /// <param name="_customerCode">초기에 세팅할 거래처코드</param>
        public SaleFindCustom1Window(int _customerCode)
        {
            InitializeComponent();

            //기본 결과값 설정.
            this.ResultMasterIdx = -1;
            // These defaults remain if the window closes without a selection, so a caller can test
            // ResultMasterIdx against -1 or check DialogResult.
            this.ResultSeq = 0;
            this.ResultDataRow = null;

            //입출고 모드 설정
            m_bizMode = BizMode.SALE;
            this.Name = BizMode.SALE.ToString();

            //기본이 입출고 관리
            MST_TABLE_NAME = "sale_m";
            DET_TABLE_NAME = "sale_d";
            m_parmCustCode = _customerCode;

            //화면 및 그리드 설정파일 설정함.-----
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name + "_" + m_bizMode.ToString(), 1);
            // The form settings key is the type name, an underscore and the mode, e.g.
            // "SaleFindCustom1Window_SALE". The grid settings are keyed by the form settings' ID,
            // so the form settings must be loaded first.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            //---------------------------
        }

        /// <summary>
        /// 화면(Window) 로딩 시 이벤트.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //WindowLoaded 처리.
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                // Returning after Close keeps InitControls from running on a window whose common
                // load step failed.
                this.Close();   //강제로 닫기.
                return;
            }

            //컨트롤 설정.
            if (this.InitControls() == false)
            {
                this.Close();
                return;
            }
        }

        /// <summary>
        /// 내용물이 전부 로드된 후 실행되는 이벤트.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            //화면 갱신.
            RefreshSheet();
        }

        /// <summary>
        /// 창이 닫힐 때 처리.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            //WindowClosing 처리.
            GMod.WindowClosingCommon(this, m_cfgForm);

            //그리드 레이아웃 저장.
            dataGrid1.MjSaveLayout();
        }

        /// <summary>
        /// PreviewKeyDown 이벤트 핸들러
        ///(Private Sub Form_KeyDown(ByVal KeyCode As Integer, ByVal Shift As Integer)  : 컨트롤이 있고 키가눌렸을 때 발생함)
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            //키처리.
            switch (e.Key)
            {
                // Each shortcut fires only with no modifier keys held. It is routed through the
                // matching button's click, so keyboard and mouse run the same handler, and Handled
                // stops further processing of the key.
                case Key.Escape:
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
                case Key.F7:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnPrint);
                        e.Handled = true;
                    }
                    break;
                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnExcel);
                        e.Handled = true;
                    }
                    break;
            }
        }

        #region dataView1_RowDoubleClick (그리드 더블클릭)

        /// <summary>
        /// (DevExpress) 그리드 더블클릭 이벤트 핸들러.
        /// </summary>
        private void dataView1_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
        {
            // Only left-button double-clicks make a selection.
            if (e.ChangedButton != System.Windows.Input.MouseButton.Left)
            {
                return;
            }

            ControlsUtil.PerformClick(btnSelect);
        }

        #endregion

        #region dataGrid1_PreviewKeyDown (그리드 에서 Enter키)

        /// <summary>
        /// (WPF) 그리드 에서 Enter키
        /// </summary>
        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                // Enter is marked handled before the select click, so the grid's own Enter
                // handling does not also run.
                case Key.Return:    //- Enter
                    e.Handled = true;
                    ControlsUtil.PerformClick(btnSelect);
                    break;
            }
        }

        #endregion

        #region (상단) 버튼 이벤트

        /// <summary>
        /// 출력 버튼 클릭.
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            //출력에 대한 권한 체크
            if (GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false, true) == false)
            {
                // Printing needs the "(GV)PrintYn" authority; without it a message is shown and
                // nothing is printed.
                MsgBox.ShowInformation(Properties.Resources.Str11068, "");
                return;
            }

            //MjDataGridPrintContent 만들기.
            MjDataGridPrintContent content = new MjDataGridPrintContent();
            content.Header.Title = this.Title;
            content.Header.LeftText = GVar.LoginUser.OfficeName;
            // The header centre shows the two dates selected in termDate in short date format, and
            // the page is printed landscape.
            content.Header.CenterText = string.Format("( 기간: {0} ~ {1} )",
                                                        termDate.SelectedDate1.ToShortDateString(), termDate.SelectedDate2.ToShortDateString());
            content.IsLandscape = true;

            //인쇄 미리보기창 열기.
            this.dataGrid1.PrintDialog(content);
        }

        /// <summary>
        /// 엑셀 버튼 클릭.
        /// </summary>
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            //그리드 엑셀로 내보내기.
            GMod.ExportToExcel(this.dataGrid1, false, "", false, false, false, true, false, false, "", "", false, null, false);
        }

        /// <summary>
        /// 조회 클릭.
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            //조회
            this.RefreshSheet();
        }

        /// <summary>
        /// 선택 클릭.
        /// </summary>
        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            //데이터 선택하여 종료
            this.DataSelect();
        }

        /// <summary>
        /// 닫기 클릭.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            //창 닫기.
            this.Close();
        }

        #endregion

        #region fb_AfterFind (거래처코드 조회 후 이벤트)

        /// <summary>
        /// 조회 후 이벤트 핸들러
        /// </summary>
        private void fb_AfterFind(object sender, bool succ)
        {
            // The query reruns only after a successful customer lookup; a failed lookup leaves the
            // grid as it was.
            if (succ == false) return;
            ControlsUtil.PerformClick(btnQuery);
        }

        #endregion

        #region TextBox_KeyDown (텍스트 키 다운)

        /// <summary>
        /// (WPF) 텍스트박스 키다운 이벤트 핸들러.
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            System.Windows.Controls.TextBox txtBox = (sender as System.Windows.Controls.TextBox);
            if (e.Key == System.Windows.Input.Key.Return)
            {
                ControlsUtil.PerformClick(this.btnQuery);
                e.Handled = true;
                // Focus goes back to the text box because RefreshSheet moves focus to the grid
                // view whenever rows are found.
                txtBox.Focus();
                return;
            }

            ControlsUtil.MyMoveFocus(sender, e);
        }

        #endregion

        #endregion

        #region 사용자 함수

        #region InitControls (컨트롤 초기화)

        /// <summary>
        /// 컨트롤을 초기화한다.
        /// </summary>
        /// <returns></returns>
        private bool InitControls()
        {
            //고객조회컨트롤
            CustomersFindWindow.Params p = new CustomersFindWindow.Params("");
            // The customer finder's parameters carry the same sale mode as this window.
            p.BizMode = m_bizMode;
            fbCustomer.Parms = p;

            //초기 전달된 거래처코드가 있을 시
            if (m_parmCustCode > 0)
            {
                // This lookup by code runs before the first query in ContentRendered, so the
                // preset customer is already in fbCustomer.Code when that query filters on it.
                fbCustomer.FindNameByCode(m_parmCustCode.ToString(), GVar.Db); ;
            }

            //스프레드 초기화.
            this.InitSpread1();

            //포맷 설정 초기화
            InitFormConfig(false);

            return true;
        }

        /// <summary>
        /// 종합현황 화면 설정 초기화
        /// </summary>
        /// <param name="_isRefresh">Refresh 여부</param>
        private void InitFormConfig(bool _isRefresh)
        {
            //기본검색기간1
            string keyTermFirst = "기본검색기간1";
            // The stored value is read as the enum's number in text form. TODAY is used if the key
            // is missing or the text does not parse.
            TermSettingType defaultTermFirst = TermSettingType.TODAY;
            TermSettingType resultTermFirst;
            if (Enum.TryParse(m_cfgForm.GetValue(keyTermFirst,
                                ((int)defaultTermFirst).ToString("D")), out resultTermFirst) == false)
            {
                resultTermFirst = defaultTermFirst;
            }
            GMod.ApplyTermSetting(resultTermFirst, termDate);

            //Refresh
            if (_isRefresh == true)
            {
                // Only a refresh call reruns the query here; InitControls passes false because
                // ContentRendered runs the first query.
                ControlsUtil.PerformClick(btnQuery);
                return;
            }
        }

        #endregion

        #region InitSpread1

        /// <summary>
        /// 스프레드 초기화.
        /// </summary>
        private void InitSpread1()
        {
            //DataGrid의 스타일적용
            this.dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL);

            //수량관련 소숫점.
            dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
        }

        #endregion

        #region RefreshSheet (내용 조회)

        /// <summary>
        /// 조회
        /// </summary>
        private void RefreshSheet()
        {
            StringBuilder sb = new StringBuilder();
            // The sale detail line is linked to its order detail line through sale_ord_sd, whose
            // dest_midx and dest_seq point at the sale line and whose midx and seq point at the
            // order line.
            sb.Append("SELECT m.midx, m.dealdate, m.ccode");
            sb.Append(", d.seq, d.pname, d.pnorm, d.qty, od.check_qnt");
            sb.Append(", p.code1 AS pcode1, p.code2 AS pcode2");
            sb.Append(", c.comp_alias");
            sb.AppendFormat(" FROM {0} AS m", MST_TABLE_NAME);
            sb.AppendFormat(" INNER JOIN {0} d ON m.midx = d.midx", DET_TABLE_NAME);
            sb.Append(" INNER JOIN customers c ON m.ccode = c.code");
            sb.Append(" INNER JOIN product_m p ON d.pcode=p.code");
            sb.Append(" INNER JOIN sale_ord_sd sd ON sd.dest_midx = d.midx AND sd.dest_seq = d.seq");
            sb.Append(" INNER JOIN sale_ord_d od ON od.midx = sd.midx AND od.seq = sd.seq");

            // The range is inclusive at both ends and is taken from termDate's Text1 and Text2.
            sb.AppendFormat(" WHERE m.dealdate BETWEEN '{0}' AND '{1}'", termDate.Text1, termDate.Text2);
            // An empty customer code means all customers. A numeric code filters on m.ccode.
            // Non-numeric text such as "A1" adds "1 = 0", so the result is empty.
            if (fbCustomer.Code != string.Empty)
            {
                int custCode;
                if (int.TryParse(fbCustomer.Code, out custCode))
                {
                    sb.AppendFormat(" AND m.ccode = {0}", custCode);
                }
                else
                {
                    sb.Append(" AND 1 = 0");
                }
            }
            // Results are always restricted to the login user's office.
            sb.AppendFormat(" AND m.ocode = {0}", GVar.LoginUser.OfficeCode);
            sb.Append(" AND d.pcode = od.pcode");
            // Only same-product lines whose quantity differs from a nonzero inspected quantity are
            // kept. For example, qty 10 with check_qnt 8 is listed, while qty 8 with check_qnt 8,
            // or any line with check_qnt 0, is dropped.
            sb.Append(" AND d.qty <> od.check_qnt AND od.check_qnt <> 0");

            // Lines of the same sale stay together and follow detail sequence order.
            sb.Append(" ORDER BY m.dealdate, m.midx, d.seq");

            string sql = sb.ToString();
            if (m_dtMain != null)
            {
                // The previous table is disposed before the new one is loaded and rebound to the
                // grid on the following lines.
                m_dtMain.Dispose();
            }
            m_dtMain = GVar.Db.GetDataTable(sql, true, false);

            dataGrid1.ItemsSource = m_dtMain;

            if (m_dtMain.Rows.Count == 0)
            {
                // An empty result still rebinds the grid, so the old rows are cleared. It shows a
                // floating message and returns without focusing the grid.
                FloatMsg.Show(Properties.Resources.MSG_FIND_FAIL, false, 1000);
                return;
            }

            //ReDraw
            this.dataGrid1.View.Focus();
        }

        #endregion

        #region DataSelect () 선택 버튼 클릭

        /// <summary>
        /// 선택된 결과를 처리한다.
        /// </summary>
        private void DataSelect()
        {
            // A negative handle means no data row is focused, for example when the grid is empty.
            int focusedRowHandle = this.dataView1.FocusedRowHandle;
            if (focusedRowHandle < 0)
            {
                MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                return;
            }

            DataRowView rowView = dataGrid1.GetRow(focusedRowHandle) as DataRowView;
            if (rowView == null)
            {
                MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                return;
            }

            // The casts expect midx and seq to come back as int columns. Setting DialogResult to
            // true then ends a window shown with ShowDialog.
            this.ResultMasterIdx = (int)rowView.Row["midx"];
            this.ResultSeq = (int)rowView.Row["seq"];
            this.ResultDataRow = rowView.Row;

            //다이얼로그 결과값 설정
            this.DialogResult = true;
        }

        #endregion

        #endregion
    }
}
