/*
 * Runs the quotation entry screen, an MDI child that edits one estimate master row and its detail
 * rows through EstimateMstTable and EstimateDetTable. The constructor records the requested index
 * and per-user configs, Loaded restores the layout and applies settings through InitFormConfig
 * before RefreshDataTable loads the slip, and ContentRendered then checks authority and sets first
 * focus. Button and key handlers share m_cfgForm, m_dtRowMst, m_dtRowCust and m_dtTableDet, and
 * printing reads the print flags that InitFormConfig caches. btnPrint_Click validates the
 * selection, then routes to HasReport, EstimatePrint_Base or EstimatePrint_Britetia.
 * Window_Closing writes the panel layout back and removes a master left without details.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Resources;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using J3Main.BaseClasses.Report;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using J3Main.UserControls;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using MjWpfForms;
using ZXing;
using ZXing.Common;

namespace J3Main
{
    public partial class EstimateSaveUC : MdiChildCommon
    {
        #region 생성자, 소멸자, 화면 초기화
        /// <summary>A new quotation (메뉴: 거래 견적서).</summary>
        public EstimateSaveUC() : this(-1)
        {
        }

        /// <summary>Opens the quotation _masterIndex (-1: a new one).</summary>
        public EstimateSaveUC(int _masterIndex)
        {
            // Builds the XAML controls first, because the lines below and fbProject.Parms touch
            // controls that exist only after this call.
            InitializeComponent();

            // Only stored here; Loaded moves it into a local and resets it to -1 before the slip
            // is loaded.
            MasterIndex = _masterIndex;
            m_dbMst = new EstimateMstTable(GVar.Db);
            m_dbDet = new EstimateDetTable(GVar.Db);
            // The form config is keyed by the runtime type name, so every setting read later
            // through m_cfgForm belongs to this screen and user.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            // The mail grid keeps its own layout under the form ID plus "_Mail", separate from the
            // main grid's config.
            m_cfgGridMail = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Mail");
            // The project finder's params, which ClearScreen and the customer change narrow to the customer
            fbProject.Parms = new ProjectFindWindow.Params();
        }

        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load step fails, the screen closes at once and none of the setup below
            // runs.
            if (!LoadedCommon(m_cfgForm))
            {
                Close();
                return;
            }

            // Fills the multi-price combo with the sale-side price list.
            MultpriceTable.GetFillComboBoxMultiPrice(cmbMultiPrice, BizMode.SALE);
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.DETAIL);
            InitFormConfig();

            // 품목 상세 패널: Window_Closing 이 저장한 탭과 높이를 되살린다 (-1: 닫혀 있었음).
            int tabIndex = int.Parse(m_cfgForm.GetValue("detailPanelTabIndex", "-1"));
            // Both heights are "-1" when Window_Closing found the detail panel closed, so a closed
            // panel skips the restore below and keeps the XAML heights.
            double row0 = double.Parse(m_cfgForm.GetValue("grid1.Row[0].Height", "-1"));
            double row2 = double.Parse(m_cfgForm.GetValue("grid1.Row[2].Height", "-1"));
            // Both saved heights must be positive. Row 0 gets its star height right away, while
            // row 2's is only kept in m_oldGridLen here.
            if (row0 > 0 && row2 > 0)
            {
                grid1.RowDefinitions[0].Height = new GridLength(row0, GridUnitType.Star);
                m_oldGridLen = new GridLength(row2, GridUnitType.Star);
            }
            // A saved index of -1 opens nothing: the call becomes ShowDetailPanel(0, false). A
            // saved 2 gives ShowDetailPanel(2, true).
            ShowDetailPanel(tabIndex < 0 ? 0 : tabIndex, tabIndex >= 0);

            // The index is handed to RefreshDataTable with MasterIndex at -1, as the sibling slip screens load:
            // only LoadMaster makes the master table, and ClearScreen must not take a saved slip for an open one.
            int nMasterIdx = MasterIndex;
            MasterIndex = -1;
            RefreshDataTable(nMasterIdx);
        }

        /// <summary>
        /// Reads every screen option from m_cfgForm into control states and cached m_… print
        /// fields. Each GetValue carries its own default, so a missing key never fails, but
        /// bool.Parse and int.Parse throw on stored text they cannot parse. It runs during Loaded
        /// before the slip is loaded, so the per-customer and per-slip VAT branches below see
        /// whatever m_dtRowCust and m_dtRowMst hold at that point.
        /// </summary>
        private void InitFormConfig()
        {
            // 제어 내용 설정 TabStop, 포커스(SET...)등
            ControlsUtil.SetTabStop(this.dtpEstiDate, m_cfgForm.GetValue("TabStop_견적일자", "False") == "True", System.Windows.Input.KeyboardNavigationMode.Once);
            // Date pickers and combos go through ControlsUtil.SetTabStop with
            // KeyboardNavigationMode.Once, while plain text boxes set IsTabStop directly. The
            // email box further down uses Local instead.
            ControlsUtil.SetTabStop(this.dtpDlivDate, m_cfgForm.GetValue("TabStop_납품예정일", "False") == "True", System.Windows.Input.KeyboardNavigationMode.Once);

            // 프로젝트
            fbProject.IsTabStop = (m_cfgForm.GetValue("TabStop_프로젝트", "False") == "True") ? true : false;

            fbEmployee.IsTabStop = (m_cfgForm.GetValue("TabStop_담당자", "False") == "True") ? true : false;
            cmbVattype.IsTabStop = (m_cfgForm.GetValue("TabStop_세액구분", "False") == "True") ? true : false;
            txtRefer.IsTabStop = (m_cfgForm.GetValue("TabStop_참조", "True") == "True") ? true : false;

            ControlsUtil.SetTabStop(this.cmbValidate, m_cfgForm.GetValue("TabStop_유효기간", "True") == "True", System.Windows.Input.KeyboardNavigationMode.Once);

            // 견적내용
            txtTitle.IsTabStop = (m_cfgForm.GetValue("TabStop_견적내용", "True") == "True") ? true : false;

            ControlsUtil.SetTabStop(this.cmbPaytype, m_cfgForm.GetValue("TabStop_결제조건", "True") == "True", System.Windows.Input.KeyboardNavigationMode.Once);

            txtRemarks.IsTabStop = (m_cfgForm.GetValue("TabStop_견적비고", "False") == "True") ? true : false;
            txtExtra1.IsTabStop = (m_cfgForm.GetValue("TabStop_기타사항1", "False") == "True") ? true : false;
            txtExtra2.IsTabStop = (m_cfgForm.GetValue("TabStop_기타사항2", "False") == "True") ? true : false;
            txtEstiTelNo.IsTabStop = (m_cfgForm.GetValue("TabStop_전화번호", "False") == "True") ? true : false;
            txtEstiFaxNo.IsTabStop = (m_cfgForm.GetValue("TabStop_팩스번호", "False") == "True") ? true : false;
            // Only this control uses KeyboardNavigationMode.Local.
            ControlsUtil.SetTabStop(this.txtEstiEmail, m_cfgForm.GetValue("TabStop_이메일", "False") == "True", System.Windows.Input.KeyboardNavigationMode.Local);

            // 메인 그리드
            m_gridTabStops = m_cfgForm.GetValue("MainGrid_TabStop", "pname;qty;price").Split(';');

            // 재고 보기
            pnlStock.Visibility = m_cfgForm.GetValue("기본창고_재고보기", "False") == "True" ? Visibility.Visible : Visibility.Collapsed;
            // When stock viewing is off, the stock panel's contents are cleared as well as hidden.
            if (pnlStock.Visibility != Visibility.Visible)
            {
                ClearStock();
            }

            // 매출넘김 사용안함
            if (m_cfgForm.GetValue("매출넘김_사용안함", "False") == "True")
            {
                btnExportToSale.Visibility = Visibility.Collapsed;
            }
            else
            {
                btnExportToSale.Visibility = Visibility.Visible;
            }


            // The total-amount column is locked unless the setting is stored as something other
            // than "True". With no stored value, the default "True" locks it.
            if (m_cfgForm.GetValue("견적서_합계입력잠금", true.ToString()) == "True")
            {
                dataGrid1.Columns["tot_amt"].CellStyle = (Style)FindResource("MjDataGrid_DisabledCellStyle");
                dataGrid1.Columns["tot_amt"].ReadOnly = true;
            }
            else
            {
                dataGrid1.Columns["tot_amt"].CellStyle = null;
                dataGrid1.Columns["tot_amt"].ReadOnly = false;
            }

            // The seal flag and path are only cached here; they are read when printing.
            m_isPrintSeal = bool.Parse(m_cfgForm.GetValue("견적서인쇄_도장인쇄", false.ToString()));
            m_PrintSealPath = m_cfgForm.GetValue("견적서인쇄_도장파일경로", string.Empty);

            m_PrintDateFormat = m_cfgForm.GetValue("견적서인쇄_일자설정", "yyyy-MM-dd");
            // The built-in resource title is used only while the setting still holds its default
            // text, and any other choice takes the custom title text.
            if (m_cfgForm.GetValue("견적서인쇄_제목설정", "견적서") == "견적서")
            {
                m_PrintTitle = Properties.Resources.Str04051; // 견적서
            }
            else
            {
                m_PrintTitle = m_cfgForm.GetValue("견적서인쇄_제목텍스트", string.Empty);
            }

            // The comparison is against "True", the text true.ToString() produces. Any other
            // stored value switches to the configured office code, which itself defaults to the
            // login office.
            if (m_cfgForm.GetValue("견적서인쇄_로그인사업장", true.ToString()) == true.ToString())
                m_PrintOfficeCode = GVar.LoginUser.OfficeCode.ToString();
            else
                m_PrintOfficeCode = m_cfgForm.GetValue("견적서인쇄_사업장설정", GVar.LoginUser.OfficeCode.ToString());

            // The office name is resolved once here from the chosen code, not at print time.
            m_PrintOfficeName = OfficesTable.GetName(m_PrintOfficeCode, GVar.Db);

            m_isPrintEstiNum = bool.Parse(m_cfgForm.GetValue("견적서인쇄_견적번호인쇄", true.ToString()));
            m_isPrintNorm = bool.Parse(m_cfgForm.GetValue("견적서인쇄_규격인쇄", true.ToString()));
            m_isPrintBarcode = bool.Parse(m_cfgForm.GetValue("견적서인쇄_바코드인쇄", true.ToString()));
            m_IsPrintComplias = bool.Parse(m_cfgForm.GetValue("견적서인쇄_견적약칭인쇄", true.ToString()));
            m_PrintBarcodeType = int.Parse(m_cfgForm.GetValue("견적서인쇄_바코드인쇄Type", "0"));
            m_isPrintProvider = bool.Parse(m_cfgForm.GetValue("견적서인쇄_공급자정보인쇄", true.ToString()));
            m_isPrintTotal = bool.Parse(m_cfgForm.GetValue("견적서인쇄_합계인쇄", true.ToString()));
            m_isPrintCustNameBold = bool.Parse(m_cfgForm.GetValue("견적서인쇄_거래처명굵게", false.ToString()));
            m_isPrintDeliverydate = bool.Parse(m_cfgForm.GetValue("견적서인쇄_납품예정일인쇄", true.ToString()));
            m_isPrintConvertBox = bool.Parse(m_cfgForm.GetValue("견적서인쇄_수량을박스낱개로", false.ToString()));
            m_PrintConvertBox = int.Parse(m_cfgForm.GetValue("견적서인쇄_수량표시type", "0"));
            m_PrintFontSize = int.Parse(m_cfgForm.GetValue("견적서인쇄_폰트크기", "8"));

            // Maps the VAT setting to the pair (m_isPrintVat, m_isPrintSetVat): included gives
            // (true,1), separate gives (false,2), and zero-rated gives (false,4). Per-customer and
            // per-slip read vattype 1/2/3 and map it to 1/2/4 in the same way. Any other vattype,
            // or any unmatched setting, gives (false,3). For example, per-customer with a customer
            // vattype of 3 yields (false,4).
            if (m_cfgForm.GetValue("견적서인쇄_부가세설정", "부가세포함") == "부가세포함")
            {
                m_isPrintVat = true;
                m_isPrintSetVat = 1;
            }
            else if (m_cfgForm.GetValue("견적서인쇄_부가세설정", "부가세포함") == "부가세별도")
            {
                m_isPrintVat = false;
                m_isPrintSetVat = 2;
            }
            else if (m_cfgForm.GetValue("견적서인쇄_부가세설정", "부가세포함") == "영세율")
            {
                m_isPrintVat = false;
                m_isPrintSetVat = 4;
            }
            else if (m_cfgForm.GetValue("견적서인쇄_부가세설정", "부가세포함") == "거래처별" && m_dtRowCust != null)
            {
                if (GMod.ConvertToInt(m_dtRowCust["vattype"]) == 1)
                {
                    m_isPrintVat = true;
                    m_isPrintSetVat = 1;
                }
                else if (GMod.ConvertToInt(m_dtRowCust["vattype"]) == 2)
                {
                    m_isPrintVat = false;
                    m_isPrintSetVat = 2;
                }
                else if (GMod.ConvertToInt(m_dtRowCust["vattype"]) == 3)
                {
                    m_isPrintVat = false;
                    m_isPrintSetVat = 4;
                }
                else
                {
                    m_isPrintVat = false;
                    m_isPrintSetVat = 3;
                }
            }
            else if (m_cfgForm.GetValue("견적서인쇄_부가세설정", "부가세포함") == "전표별" && m_dtRowMst != null)
            {
                if (GMod.ConvertToInt(m_dtRowMst["vattype"]) == 1)
                {
                    m_isPrintVat = true;
                    m_isPrintSetVat = 1;
                }
                else if (GMod.ConvertToInt(m_dtRowMst["vattype"]) == 2)
                {
                    m_isPrintVat = false;
                    m_isPrintSetVat = 2;
                }
                else if (GMod.ConvertToInt(m_dtRowMst["vattype"]) == 3)
                {
                    m_isPrintVat = false;
                    m_isPrintSetVat = 4;
                }
                else
                {
                    m_isPrintVat = false;
                    m_isPrintSetVat = 3;
                }
            }
            else
            {
                m_isPrintVat = false;
                m_isPrintSetVat = 3;
            }

            m_PrintSealKInd = int.Parse(m_cfgForm.GetValue("견적서인쇄_도장종류", "0"));
            m_PrintSealSize = double.Parse(m_cfgForm.GetValue("견적서인쇄_도장사이즈", "1.8"));

            // The default quotation sentence comes from resources, so a stored empty string
            // replaces it with nothing.
            m_sEstimateMungu = m_cfgForm.GetValue("견적서인쇄_견적문구", Properties.Resources.Str04053); // 아래와 같이 견적서를 제출하오니 검토 바랍니다.
            m_isPrintPageSumView = bool.Parse(m_cfgForm.GetValue("견적서인쇄_페이지마다합계인쇄", false.ToString()));

            m_IsPrintBankbook = bool.Parse(m_cfgForm.GetValue("견적서인쇄_계좌번호인쇄", false.ToString()));
            m_sBankbook = m_cfgForm.GetValue("견적서인쇄_계좌번호", string.Empty);
            m_isPrintfbEmployee = bool.Parse(m_cfgForm.GetValue("견적서인쇄_담당자인쇄", false.ToString()));

            // Number type and the blank-space option are cached as raw int and bool for the print
            // routines.
            m_PrintNoType = int.Parse(m_cfgForm.GetValue("견적서인쇄_번호종류", "0"));
            m_UseBlank = bool.Parse(m_cfgForm.GetValue("견적서인쇄_이하여백생략", false.ToString()));

            m_isDelPrintTotal = bool.Parse(m_cfgForm.GetValue("견적서인쇄_합계금액인쇄제외", false.ToString()));

            m_isProjectInfoView = bool.Parse(m_cfgForm.GetValue("견적서인쇄_프로젝트정보인쇄", false.ToString()));
            m_isProjectAddrView = bool.Parse(m_cfgForm.GetValue("견적서인쇄_프로젝트주소인쇄", false.ToString()));
            m_IsPrintZeroAmount = bool.Parse(m_cfgForm.GetValue("견적서인쇄_금액0인쇄", false.ToString()));
            m_IsShowZeroAmount = bool.Parse(m_cfgForm.GetValue("견적서인쇄_금액0표시", false.ToString()));
            m_IsPrintZeroQty = bool.Parse(m_cfgForm.GetValue("견적서인쇄_수량0발행제한", false.ToString()));
            m_IsPrintRemarks = bool.Parse(m_cfgForm.GetValue("견적서인쇄_견적비고인쇄", true.ToString()));
            m_IsLastPageReportFooter = bool.Parse(m_cfgForm.GetValue("견적서인쇄_마지막장총합계", false.ToString()));
            m_bLongRemarkAutoHeight = bool.Parse(m_cfgForm.GetValue("견적서인쇄_비고길면_비고높이_자동", false.ToString()));
            m_IsPrintPriceAmount = bool.Parse(m_cfgForm.GetValue("견적서인쇄_단가/금액인쇄", true.ToString()));
        }
        /// <summary>
        /// Runs after the first render. Lacking view/use authority closes the screen, and lacking
        /// input authority makes it read-only and disables the four buttons that create or export
        /// slips.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true))
            {
                Close();
                return;
            }

            // if not INPUT authority  then 수정 불가
            if (!GVar.Auth.GetValue(this.GetType().Name, AuthorityType.INPUT, false, true))
            {
                // SetReadOnlyAuth only turns input off; the buttons below are disabled separately.
                SetReadOnlyAuth(true);
                btnNew.IsEnabled = false;
                btnCopy.IsEnabled = false;
                btnExportToSale.IsEnabled = false;
                btnExportToOrder.IsEnabled = false;
            }

            // Focus is set after the authority check, so a screen that closes never takes focus.
            DoFirstFocus();
        }

        private void Window_MdiTabActivated(object sender, DockItemActivatedEventArgs ea)
        {
            // Re-syncs focus between the grid and txtMidx when this tab becomes active.
            BugFixGridFocus(dataGrid1, txtMidx);
        }

        private void SetReadOnlyAuth(bool _isReadOnly)
        {
            // Returns early when the state is unchanged, so SetInputEnabled runs only on a real
            // change.
            if (m_isReadOnlyAuth == _isReadOnly)
                return;

            m_isReadOnlyAuth = _isReadOnly;


            SetInputEnabled(!_isReadOnly);
        }

        /// <summary>
        /// 제일 처음 포커스 될 컨트롤 지정
        /// </summary>
        private void DoFirstFocus()
        {
            // Focus order follows the tab-stop settings: estimate date if it is a tab stop, then
            // delivery date, and otherwise the customer finder.
            if (dtpEstiDate.IsTabStop)
            {
                dtpEstiDate.Focus();
                return;
            }
            else if (dtpDlivDate.IsTabStop)
            {
                dtpDlivDate.Focus();
                return;
            }
            else
            {
                fbCustomer.Focus();
                return;
            }
        }

        // 소멸자
        private void Window_Closing(object sender, ItemCancelEventArgs e)
        {
            // Stamps layout version "1" on every close.
            m_cfgForm.SetValue("grid1.LayoutVer", "1");

            // 품목 상세 패널
            if (pnlProdDetail.Visibility == Visibility.Visible)
            {
                // The tab index and both row heights are saved only while the detail panel is
                // visible. Otherwise "-1" is written, and Loaded reads that as a closed panel.
                m_cfgForm.SetValue("detailPanelTabIndex", m_detailPanelTabIndex.ToString());
                m_cfgForm.SetValue("grid1.Row[0].Height", this.grid1.RowDefinitions[0].Height.Value.ToString());
                m_cfgForm.SetValue("grid1.Row[2].Height", this.grid1.RowDefinitions[2].Height.Value.ToString());
            }
            else
            {
                m_cfgForm.SetValue("detailPanelTabIndex", "-1");
                m_cfgForm.SetValue("grid1.Row[0].Height", "-1");
                m_cfgForm.SetValue("grid1.Row[2].Height", "-1");
            }

            // A saved slip whose detail table has one row or fewer counts as empty here, and its
            // master row is deleted on close. A new slip (index -1) is left alone.
            if (MasterIndex != -1)
            {
                if (m_dtTableDet.Rows.Count <= 1)
                    m_dbMst.DeleteEmptyMaster(MasterIndex);
            }

            // Common close handling runs after the form values are set, and the grid layout is
            // saved last.
            ClosingCommon(m_cfgForm);

            this.dataGrid1.MjSaveLayout();
        }

        /// <summary>
        /// Window PreviewKeyDown 핸들러
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Each function key fires only with no modifier held and is then marked handled. F2
            // new, F3 find, F4 delete, F7 print, F8 Excel.
            switch (e.Key)
            {
                case Key.F2:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnNew);
                        e.Handled = true;
                    }
                    break;

                case Key.F3:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnFind);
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
                    // While a grid cell editor is open, Escape is left unhandled and goes to the
                    // editor instead of closing the screen.
                    if (dataGrid1.View.ActiveEditor != null)
                        break;

                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
            }
        }

        #endregion

        #region 버튼 클릭 핸들러

        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            // Resets to a new slip. The two sale print and email buttons are then disabled unless
            // the database user is the one named here.
            DoNewSlip();

            if (GVar.Db.DbUser != "demo_user01")
            {
                btnPrnSale.IsEnabled = false;
                btnSendEmail_Sale.IsEnabled = false;
            }
        }

        // 찾기 버튼
        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            // Reuses an open EstimateFindWindow if there is one, so repeated F3 presses do not
            // stack windows.
            var exWin = ControlsUtil.GetExistWindow(typeof(EstimateFindWindow));

            bool b견적검색거래처유지 = m_cfgForm.GetValue("견적서검색거래처유지", "False") == "True";
            // A manually edited total, marked by the "EDIT" tag, is saved before the search window
            // takes over.
            if (txtTotAmt.Tag.ToString() == "EDIT") // 수기 조정으로 그대로
            {
                SaveManualTotAmt();
            }

            if (exWin == null)
            {
                exWin = new EstimateFindWindow();
                exWin.Show();

                EstimateFindWindow w = exWin as EstimateFindWindow;

                // With the keep-customer setting on and a customer chosen, the search is narrowed
                // to that customer. With no customer it is cleared to 0. With a customer chosen
                // but the setting off, m_Ccode keeps whatever the window already held.
                if (!string.IsNullOrEmpty(fbCustomer.Code) && b견적검색거래처유지 == true)
                {
                    w.m_Ccode = fbCustomer.GetCodeToInt(0);
                }
                else
                {
                    if (string.IsNullOrEmpty(fbCustomer.Code))
                    {
                        w.m_Ccode = 0;
                    }
                }

                w.FindCustEstimate();
                w.Focus();
            }
            else
            {
                EstimateFindWindow w = exWin as EstimateFindWindow;

                // Same customer rule as above, applied to the window that is already open before
                // it searches again.
                if (!string.IsNullOrEmpty(fbCustomer.Code) && b견적검색거래처유지 == true)
                {
                    w.m_Ccode = fbCustomer.GetCodeToInt(0);
                }
                else
                {
                    if (string.IsNullOrEmpty(fbCustomer.Code))
                    {
                        w.m_Ccode = 0;
                    }
                }

                w.FindCustEstimate();
                w.Focus();
            }
        }

        // 전체 삭제 버튼
        private void btnDelAll_Click(object sender, RoutedEventArgs e)
        {
            // Deletes all details. If at most one row is left, the slip counts as empty, so a
            // message is shown and the screen resets to a new slip.
            if (DeleteDetail(true) > 0)
            {
                if (m_dtTableDet.Rows.Count <= 1)
                {
                    FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false, 1000);
                    DoNewSlip();
                }
            }
        }

        // 삭제 버튼
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {

            // DeleteDetail(false) returns how many rows it removed. The follow-up runs only when
            // at least one row went.
            if (DeleteDetail(false) > 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false, 1000);

                // Only an already saved master gets its "data_updated" field touched. A new master
                // has no stored row yet.
                if (!m_isNewMaster)
                {
                    // update master
                    UpdateMasterField("data_updated");
                }

                // Add-on stock columns are refreshed only when the add-on is enabled and its
                // column is visible.
                if (GVar.ConfigDB.AddonAllalor)
                {
                    if (this.col_keepqty.Visible == true)
                        RefreshSheetStock_Allalor();
                }

                if (GVar.ConfigDB.AddonCp2201Yn)
                {
                    if (this.col_blqty.Visible == true)
                        RefreshSheetBLStock_Cp2201();
                }
            }

            // The grid regains focus whether or not anything was deleted.
            this.dataGrid1.View.Focus();
        }

        // 웹이메일
        private void btnSendEmail_Click(object sender, RoutedEventArgs e)
        {
            // false sends the quotation mail, and the sale button's handler passes true.
            SendEmail(false);
        }
        private void btnSendEmail_Sale_Click(object sender, RoutedEventArgs e)
        {
            SendEmail(true);
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            //체크 상태인지 확인
            if (dataGrid1.SelectedItems.Count == 1)
            {
                foreach (object item in dataGrid1.SelectedItems)
                {
                    DataRow row = ((System.Data.DataRowView)item).Row;

                    if (!row["seq"].ToString().Equals("0"))
                    {
                        if (!bool.Parse(m_cfgForm.GetValue("견적서인쇄_금액0인쇄", false.ToString())))
                        {
                            if ((double)row["tot_amt"] == 0)
                            {
                                MsgBox.ShowInformation(string.Format(Properties.Resources.Str05320, "내역"));
                                return;
                            }
                        }
                    }
                }
            }

            //수량 등록 > 0 이어야 인쇄
            if (bool.Parse(m_cfgForm.GetValue("견적서인쇄_수량0발행제한", false.ToString())))
            {
                foreach (object item in dataGrid1.SelectedItems)
                {
                    DataRow row = ((System.Data.DataRowView)item).Row;

                    if (!string.IsNullOrEmpty(row["qty"].ToString()))
                    {
                        if ((double)row["qty"] == 0)
                        {
                            MsgBox.ShowInformation(string.Format(Properties.Resources.Str13038, "내역"));
                            return;
                        }
                    }
                }
            }

            // The dedicated-form setting sends printing to EstimatePrint_Britetia; otherwise the
            // studio setting picks HasReport over the base print.
            if (!bool.Parse(m_cfgForm.GetValue("견적서인쇄_전용양식사용", false.ToString()))) // 전용양식만 사용
            {
                if (bool.Parse(m_cfgForm.GetValue("하스스튜디오_견적서", false.ToString())))
                {
                    HasReport();
                    return;
                }
                else
                {
                    // The clicked button's name is passed on to the base print routine.
                    EstimatePrint_Base(((Button)sender).Name);
                }
            }
            else
            {
                EstimatePrint_Britetia();
            }
            return;

        }

        /// <summary>
        /// Prints through HasConTractReport in a modal preview. It stops when there is no print
        /// queue, no customer text or no detail rows. It then writes display values (date text,
        /// hpno, comp_name) into m_dtRowMst itself, so those changes remain in the master row after
        /// the preview closes.
        /// </summary>
        private void HasReport()
        {
            #region 프린터 연결 확인

            var printServer = new PrintServer();
            // A print server with zero queues means no printer is installed, so a message is shown
            // and nothing is built.
            if (printServer.GetPrintQueues().Count() == 0)
            {
                MessageBox.Show(Properties.Resources.Str04062, Properties.Resources.Str01055);
                return;
            }

            #endregion

            if (fbCustomer.Text == string.Empty)
            {
                MsgBox.ShowExclamation(Properties.Resources.Str04056);
                return;
            }

            // Unlike the close and delete-all checks, a single detail row is enough to print here.
            if (m_dtTableDet.Rows.Count < 1)
            {
                MsgBox.ShowError(Properties.Resources.Str04054);
                return;
            }

            // Print settings are applied before the master row is reformatted and the report is
            // built.
            PrintSetting();

            // The formatted text replaces the value in the master row, not in a copy.
            m_dtRowMst["deliverydate"] = string.Format("{0:yyyy-MM-dd}", m_dtRowMst["deliverydate"]); // sql기본 Date이므로 형식을 바꿈
            m_dtRowMst["estidate"] = string.Format("{0:yyyy-MM-dd}", m_dtRowMst["estidate"]); // sql기본 Date이므로 형식을 바꿈

            #region 거래처코드로 거래처명 처리
            string compname = "";
            try
            {
                // Customer-derived fields are filled only when a customer code is set. Any
                // exception inside this block is swallowed, and printing goes on with the row as
                // it is.
                if (!string.IsNullOrEmpty(fbCustomer.Code))
                {
                    m_dtRowMst["hpno"] = m_dtRowCust["hpno"].ToString();

                    // The alias setting picks the column: with m_IsPrintComplias true the query
                    // selects c.comp_alias, otherwise c.comp_name.
                    if (!m_IsPrintComplias)
                        compname = "c.comp_name";
                    else
                        compname = "c.comp_alias";

                    // The customer code is inserted as an integer from GetCodeToInt(0), so only a
                    // number reaches the SQL text.
                    string sql = string.Format(@"SELECT {0} AS name FROM customers AS c WHERE c.code = {1}", compname, fbCustomer.GetCodeToInt(0));
                    DataRow dt = GVar.Db.GetDataRow(sql);

                    if (dt != null)
                    {
                        m_dtRowMst["comp_name"] = dt["name"];

                        if (GVar.ConfigDB.AddonProjectManage)
                        {
                            // With project management on and item "견적서_인쇄상호명" equal to "1", the
                            // project is appended. Name "A" with project "P" prints as "A(P)".
                            if (m_Items["견적서_인쇄상호명"].ToString() == "1")
                            {
                                m_dtRowMst["comp_name"] = dt["name"].ToString() + "(" + fbProject.Text + ")";
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
            #endregion

            // Restores the resource title only while the title setting is still at its default,
            // after PrintSetting has run. A custom title is kept as it stands.
            if (m_cfgForm.GetValue("견적서인쇄_제목설정", "견적서") == "견적서")
            {
                m_PrintTitle = Properties.Resources.Str04051; // 견적서
            }

            XtraReport report = null;

            // The report receives the master row, the detail table, the title and m_Items by
            // reference to the screen's own objects.
            report = new HasConTractReport(m_dtRowMst, m_dtTableDet, m_PrintTitle, m_Items);

            // Image export writes all pages into one file, page by page, and Excel exports keep
            // cell values as text.
            report.ExportOptions.Image.ExportMode = ImageExportMode.SingleFilePageByPage;
            report.ExportOptions.Xls.TextExportMode = TextExportMode.Text;
            report.ExportOptions.Xlsx.TextExportMode = TextExportMode.Text;

            // 항목 숨김
            report.PrintingSystem.SetCommandVisibility(new DevExpress.XtraPrinting.PrintingSystemCommand[] {
                DevExpress.XtraPrinting.PrintingSystemCommand.DocumentMap,
                DevExpress.XtraPrinting.PrintingSystemCommand.ExportXls,
                DevExpress.XtraPrinting.PrintingSystemCommand.ExportRtf,
                DevExpress.XtraPrinting.PrintingSystemCommand.Search,
                DevExpress.XtraPrinting.PrintingSystemCommand.Customize,
                DevExpress.XtraPrinting.PrintingSystemCommand.ExportFile,
                DevExpress.XtraPrinting.PrintingSystemCommand.ExportXlsx,
                DevExpress.XtraPrinting.PrintingSystemCommand.ExportDocx,
                DevExpress.XtraPrinting.PrintingSystemCommand.Zoom,
                DevExpress.XtraPrinting.PrintingSystemCommand.ExportMht,
                DevExpress.XtraPrinting.PrintingSystemCommand.ExportTxt,
                DevExpress.XtraPrinting.PrintingSystemCommand.ExportCsv,
                DevExpress.XtraPrinting.PrintingSystemCommand.Send,
                DevExpress.XtraPrinting.PrintingSystemCommand.None, //이건 자리채우기
                DevExpress.XtraPrinting.PrintingSystemCommand.Print,
                DevExpress.XtraPrinting.PrintingSystemCommand.PrintDirect,
                DevExpress.XtraPrinting.PrintingSystemCommand.FillBackground,
                DevExpress.XtraPrinting.PrintingSystemCommand.Conditional}, DevExpress.XtraPrinting.CommandVisibility.None);

            // The preview is owned by the window hosting this control and opens maximized.
            DocumentPreviewWindow window = new DocumentPreviewWindow() { Owner = Window.GetWindow(this), WindowState = WindowState.Maximized };
            // The preview model hides the open, save, document-map and send buttons.
            MjWpfControls.MjXtraReportPreviewModel previewModel = new MjWpfControls.MjXtraReportPreviewModel(report, window);
            previewModel.IsOpenButtonVisible = false;
            previewModel.IsSaveButtonVisible = false;
            previewModel.IsDocumentMapVisible = false;
            previewModel.IsSendVisible = false;
            window.Model = previewModel;

            // Passing false builds the pages before the call returns, and ShowDialog then blocks
            // until the preview closes.
            report.CreateDocument(false);
            window.ShowDialog();
        }

        #endregion
    }
}
