/*
 * Builds the progress combo's data source, applies per-form settings to tab stops, toolbar
 * buttons, print options and row heights, and handles the window's opening, closing, keys and
 * toolbar clicks. InitFormConfig reads keys from m_cfgForm that Window_Closing writes back: the
 * layout version, the row heights, the detail panel tab index and the expander state. Both methods
 * therefore must agree on key names and on the "-1" and "-2" sentinels. Window_ContentRendered
 * checks authority before any other step, then sets focus and may start a new slip from m_args.
 * Function keys are routed to the toolbar buttons so shortcuts run the same click handlers.
 */
using DevExpress.Data;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using FluentFTP;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using J3Main.UserControls;
using MjLib.DB;
using MjLib.Email;
using MjWpfForms;
using MjWpfForms.ZipCode;
using NAudio.CoreAudioApi;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Oracle.ManagedDataAccess.Client;
using OpenNETCF.Desktop.Communication;
using System;
using System.Data;
using System.Linq;
using System.Media;
using System.Net.Http;
using System.Runtime.Caching;
using System.Speech.Synthesis;
using System.Timers;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using WinForm = System.Windows.Forms;
using forms = System.Drawing;
using BCrypt.Net;
using DevExpress.Xpf.LayoutControl;
using DevExpress.Xpf.Grid.LookUp;
using DevExpress.Xpf.Core;
using Microsoft.CSharp.RuntimeBinder;

namespace J3Main
{
    public partial class SaleOrderSaveUC : MdiChildCommon
    {
        /// <summary>
        /// 진행상황 콤보 항목 표시용 데이터테이블 생성
        /// </summary>
        /// <returns></returns>
        private DataTable GetProgress()
        {
            // A new table is built on every call, so each caller gets its own instance with eight
            // rows in a fixed order and two string columns.
            DataTable dt = new DataTable();
            DataColumn colCode = new DataColumn("code", typeof(string));
            dt.Columns.Add(colCode);
            DataColumn colName = new DataColumn("name", typeof(string));
            dt.Columns.Add(colName);

            //코드에 저장하는 값은 별도정의 없으므로 이름 두 칸 모두에 같은 값을 넣어줌
            DataRow row0 = dt.NewRow();
            row0["code"] = "○";
            row0["name"] = "○";
            dt.Rows.Add(row0);
            DataRow row1 = dt.NewRow();
            row1["code"] = "◎";
            row1["name"] = "◎";
            dt.Rows.Add(row1);
            DataRow row2 = dt.NewRow();
            row2["code"] = "▣";
            row2["name"] = "▣";
            dt.Rows.Add(row2);
            DataRow row3 = dt.NewRow();
            row3["code"] = "●";
            row3["name"] = "●";
            dt.Rows.Add(row3);
            DataRow row4 = dt.NewRow();
            row4["code"] = "◎●";
            row4["name"] = "◎●";
            dt.Rows.Add(row4);
            DataRow row5 = dt.NewRow();
            row5["code"] = "▣●";
            row5["name"] = "▣●";
            dt.Rows.Add(row5);
            DataRow row6 = dt.NewRow();
            row6["code"] = "◎◑";
            row6["name"] = "◎◑";
            dt.Rows.Add(row6);
            DataRow row7 = dt.NewRow();
            row7["code"] = "미지정";
            row7["name"] = "미지정";
            dt.Rows.Add(row7);

            return dt;
        }

        /// <summary>
        /// Settings are matched as strings against bool.TrueString, which is "True", and the match
        /// is case-sensitive. A stored "true" in lowercase therefore counts as off. Values read
        /// with bool.Parse, int.Parse or double.Parse throw on malformed text. _isFirst restricts
        /// the row-height and detail-panel restore to the first call, while the other settings are
        /// reapplied on every call.
        /// </summary>
        private void InitFormConfig(bool _isFirst)
        {
            //TabStop 설정
            ControlsUtil.SetTabStop(dtpOrdDate, m_cfgForm.GetValue("TabStop_주문일자", bool.FalseString) == bool.TrueString);
            // DoFirstFocus reads dtpOrdDate.IsTabStop and dtpDlivDate.IsTabStop, so these two
            // settings also decide which control gets focus when the window opens.
            ControlsUtil.SetTabStop(dtpDlivDate, m_cfgForm.GetValue("TabStop_납품예정일", bool.FalseString) == bool.TrueString);
            fbProject.IsTabStop = m_cfgForm.GetValue("TabStop_프로젝트", bool.FalseString) == bool.TrueString;
            fbEmployee.IsTabStop = m_cfgForm.GetValue("TabStop_담당자", bool.FalseString) == bool.TrueString;
            txtRemarks.IsTabStop = m_cfgForm.GetValue("TabStop_주문비고", bool.FalseString) == bool.TrueString;
            // When the addon is off, these four fields are not touched and keep whatever IsTabStop
            // value they already have.
            if (GVar.ConfigDB.AddonBelnenor)
            {
                txtBelnenor_Memo.IsTabStop = m_cfgForm.GetValue("TabStop_우리메모", bool.FalseString) == bool.TrueString;
                txtBelnenor_DocNo.IsTabStop = m_cfgForm.GetValue("TabStop_우리문서번호", bool.FalseString) == bool.TrueString;
                txtBelnenor_CustNm.IsTabStop = m_cfgForm.GetValue("TabStop_우리거래처명", bool.FalseString) == bool.TrueString;
                txtBelnenor_Addr.IsTabStop = m_cfgForm.GetValue("TabStop_우리현장주소", bool.FalseString) == bool.TrueString;
            }
            fbCustomer2.IsTabStop = m_cfgForm.GetValue("TabStop_받는사람", bool.FalseString) == bool.TrueString;
            txtTrackingNumber.IsTabStop = m_cfgForm.GetValue("TabStop_운송장번호", bool.FalseString) == bool.TrueString;
            txtConsigneeTelno.IsTabStop = m_cfgForm.GetValue("TabStop_전화번호", bool.FalseString) == bool.TrueString;
            txtConsigneeHpno.IsTabStop = m_cfgForm.GetValue("TabStop_휴대전화", bool.FalseString) == bool.TrueString;
            txtConsigneeZipcode.IsTabStop = m_cfgForm.GetValue("TabStop_우편번호", bool.FalseString) == bool.TrueString;
            txtConsigneeAddrD.IsTabStop = m_cfgForm.GetValue("TabStop_배송지주소", bool.FalseString) == bool.TrueString;
            // The second address box copies the first box's setting, so the single "배송지주소" key
            // controls both boxes.
            txtConsigneeAddrM.IsTabStop = txtConsigneeAddrD.IsTabStop;
            txtTransportMsg.IsTabStop = m_cfgForm.GetValue("TabStop_배송메모", bool.FalseString) == bool.TrueString;
            // With the default, the split gives three grid column names. A stored empty string
            // gives an array holding one empty entry, not an empty array.
            m_gridTabStops = m_cfgForm.GetValue("MainGrid_TabStop", "pname;qty;price").Split(';');
            
            // 재고보기
            pnlStock.Visibility = m_cfgForm.GetValue("기본창고_재고보기", bool.FalseString) == bool.TrueString ? Visibility.Visible : Visibility.Collapsed;
            // The stock display is cleared each time the panel is hidden, including when the
            // settings are applied again.
            if (pnlStock.Visibility != Visibility.Visible) ClearStock();

            // Exactly one of the two complete-delivery buttons is left visible. The account check
            // further down may hide btnExportToSaleSel again.
            if (m_cfgForm.GetValue("선택자료만일괄완납", bool.FalseString) == bool.TrueString)
            {
                btnExportToSaleAll.Visibility = Visibility.Collapsed;
                btnExportToSaleSel.Visibility = Visibility.Visible;
            }
            else
            {
                btnExportToSaleAll.Visibility = Visibility.Visible;
                btnExportToSaleSel.Visibility = Visibility.Collapsed;
            }

            // 지정 계정 한정 선택자료만 일괄미납 사용
            if (GVar.Db.DbUser == "user_a01" || GVar.Db.DbUser == "user_a02" || GVar.Db.DbUser == "user_a03")
            {
                // These buttons can only appear for a fixed list of database accounts and only in
                // SALE mode. Every other case hides both buttons.
                if (m_bizMode == BizMode.SALE)
                {
                    if (m_cfgForm.GetValue("선택자료만일괄미납", bool.FalseString) == bool.TrueString)
                    {
                        btnNoExportToSaleAll.Visibility = Visibility.Collapsed;
                        btnNoExportToSaleSel.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        btnNoExportToSaleAll.Visibility = Visibility.Visible;
                        btnNoExportToSaleSel.Visibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    btnNoExportToSaleAll.Visibility = Visibility.Collapsed;
                    btnNoExportToSaleSel.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                btnNoExportToSaleAll.Visibility = Visibility.Collapsed;
                btnNoExportToSaleSel.Visibility = Visibility.Collapsed;
            }

            // 지정 계정 한정 지정수량, 부분수량 완납 버튼 표시
            if (GVar.Db.DbUser == "user_b01" || GVar.Db.DbUser == "user_b02" || GVar.Db.DbUser == "user_b03" || GVar.Db.DbUser == "user_b04")
            {
                // For this account list, btnExportToSaleSel is hidden even if the setting above
                // showed it, and btnExportToSaleAll keeps its state. For the test accounts, only
                // btnExportToSale2 is shown. No branch hides btnExportToSale2, so otherwise it
                // keeps its current visibility.
                btnExportToSale2.Visibility = Visibility.Visible;
                btnExportToSaleSel.Visibility = Visibility.Collapsed;
            }
            //테스트 계정에도 추가
            else if (GVar.Db.DbUser == "tester01" || GVar.Db.DbUser == "tester02")
            {
                btnExportToSale2.Visibility = Visibility.Visible;
            }

            // 이익률
            m_bIsProfitRateUseBuyPrice = bool.Parse(m_cfgForm.GetValue("수발주등록_이익률_단가기준_계산", false.ToString()));

            // 초기화셋팅
            m_bIsReportHeader = bool.Parse(m_cfgForm.GetValue("수주등록_수주정보첫장보기", false.ToString()));
            // The parse calls from here on use the current culture and throw on malformed stored
            // text, so a hand-edited setting can stop the form from loading.
            m_isPrintSeal = bool.Parse(m_cfgForm.GetValue("발주서인쇄_도장인쇄", false.ToString()));
            m_PrintSealPath = m_cfgForm.GetValue("발주서인쇄_도장파일경로", string.Empty);
            m_PrintDateFormat = m_cfgForm.GetValue("발주서인쇄_일자설정", "yyyy-MM-dd");
            // Only an exact match with the default literal selects the resource title. Any other
            // stored value uses the custom text, which may be empty.
            if (m_cfgForm.GetValue("발주서인쇄_제목설정", "발주서") == "발주서")
            {
                m_PrintTitle = Properties.Resources.Str04295;
            }
            else
            {
                // 직접 입력 이게 맞음
                m_PrintTitle = m_cfgForm.GetValue("발주서인쇄_제목텍스트", string.Empty);
            }
            // By default the login user's office is used. m_PrintOfficeName is then looked up from
            // whichever code was chosen.
            if (m_cfgForm.GetValue("발주서인쇄_로그인사업장", true.ToString()) == true.ToString())
            {
                m_PrintOfficeCode = GVar.LoginUser.OfficeCode.ToString();
            }
            else
            {
                m_PrintOfficeCode = m_cfgForm.GetValue("발주서인쇄_사업장설정", GVar.LoginUser.OfficeCode.ToString());
            }
            m_PrintOfficeName = J3Main.DbObject.OfficesTable.GetName(m_PrintOfficeCode, GVar.Db);
            m_isPrintEstiNum = bool.Parse(m_cfgForm.GetValue("발주서인쇄_견적번호인쇄", true.ToString()));
            m_isPrintNorm = bool.Parse(m_cfgForm.GetValue("발주서인쇄_규격인쇄", true.ToString()));
            m_PrintName = m_cfgForm.GetValue("발주서_프린터설정", "");
            m_isPrintCode = bool.Parse(m_cfgForm.GetValue("발주서인쇄_코드인쇄", true.ToString()));
            m_iPrintCodeKind = int.Parse(m_cfgForm.GetValue("발주서인쇄_코드설정", "0"));
            m_isPrintProvider = bool.Parse(m_cfgForm.GetValue("발주서인쇄_공급자정보인쇄", true.ToString()));
            m_isPrintTotal = bool.Parse(m_cfgForm.GetValue("발주서인쇄_합계인쇄", true.ToString()));
            m_isPrintDeliverydate = bool.Parse(m_cfgForm.GetValue("발주서인쇄_납품예정일인쇄", true.ToString()));
            m_isPrintConvertBox = bool.Parse(m_cfgForm.GetValue("발주서인쇄_수량을박스낱개로", false.ToString()));
            m_PrintConvertBox = int.Parse(m_cfgForm.GetValue("발주서인쇄_수량표시type", "0"));
            m_PrintFontSize = int.Parse(m_cfgForm.GetValue("발주서인쇄_폰트크기", "8"));
            // This maps to three modes. A stored "부가세포함" gives m_isPrintVat true and
            // m_isPrintSetVat 1. "부가세별도" gives false and 2. Any other value, including a default
            // resource text that matches neither literal, gives false and 3.
            if (m_cfgForm.GetValue("발주서인쇄_부가세설정", Properties.Resources.Str04055) == "부가세포함")
            {
                m_isPrintVat = true;
                m_isPrintSetVat = 1;
            }
            else if (m_cfgForm.GetValue("발주서인쇄_부가세설정", Properties.Resources.Str04055) == "부가세별도")
            {
                m_isPrintVat = false;
                m_isPrintSetVat = 2;
            }
            else
            {
                m_isPrintVat = false;
                m_isPrintSetVat = 3;
            }
            m_isPrintConsignee = bool.Parse(m_cfgForm.GetValue("발주서인쇄_배송정보인쇄", true.ToString()));
            m_isPrintPriceAmt = bool.Parse(m_cfgForm.GetValue("발주서인쇄_단가금액인쇄", true.ToString()));
            m_isPrintRefer = bool.Parse(m_cfgForm.GetValue("발주서인쇄_참조인쇄", false.ToString()));
            m_PrintRefer = m_cfgForm.GetValue("발주서인쇄_참조텍스트", string.Empty);
            m_PrintSealKInd = int.Parse(m_cfgForm.GetValue("발주서인쇄_도장종류", "0"));
            m_PrintSealSize = double.Parse(m_cfgForm.GetValue("발주서인쇄_도장사이즈", "1.8"));
            m_sPrintMungu = m_cfgForm.GetValue("발주서인쇄_발주문구", Properties.Resources.Str04271);
            m_isPrintRemarks = bool.Parse(m_cfgForm.GetValue("발주서인쇄_주문비고인쇄", false.ToString()));
            m_PrintRemarksType = m_cfgForm.GetValue("발주서인쇄_비고종류", "0");
            m_isPrintfbEmployee = bool.Parse(m_cfgForm.GetValue("발주서인쇄_담당자인쇄", false.ToString()));
            // When the addon is off, these two fields are not assigned here and keep their earlier
            // values.
            if (GVar.ConfigDB.AddonAllalor)
            {
                m_isAllalorQnaYn = bool.Parse(m_cfgForm.GetValue("발주서인쇄_무토매번묻기", false.ToString()));

                // Only the exact default literal gives print type 0, and any other stored value
                // gives 1.
                if (m_cfgForm.GetValue("발주서인쇄_무토발주서", "한글발주서") == "한글발주서")
                {
                    m_isAllalorPrintType = 0;
                }
                else
                {
                    m_isAllalorPrintType = 1;
                }
            }
            m_IsPrintComplias = bool.Parse(m_cfgForm.GetValue("발주서인쇄_거래처약칭인쇄", true.ToString()));

            // 매입가 바로 적용
            if (m_bizMode == BizMode.SALE)
            {
                // In SALE mode the buyprice column becomes editable and borrows the price column's
                // cell style, or it becomes read-only with the disabled style. Checking the
                // current ReadOnly first means a repeated call changes nothing. Other modes leave
                // the column as it is.
                if (m_cfgForm.GetValue("수주등록매입가바로적용", bool.FalseString) == bool.TrueString)
                {
                    if (dataGrid1.Columns["buyprice"].ReadOnly == true)
                    {
                        dataGrid1.Columns["buyprice"].ReadOnly = false;
                        dataGrid1.Columns["buyprice"].CellStyle = dataGrid1.Columns["price"].CellStyle;
                    }
                }
                else
                {
                    if (dataGrid1.Columns["buyprice"].ReadOnly == false)
                    {
                        dataGrid1.Columns["buyprice"].ReadOnly = true;
                        dataGrid1.Columns["buyprice"].CellStyle = Application.Current.FindResource("MjDataGrid_DisabledCellStyle") as Style;
                    }
                }
            }

            // Restores the detail panel and the saved row heights once, when the form is first set
            // up.
            if (_isFirst)
            {
                int detail_panel_tabindex;
                // "-1" means no detail panel was open at the last close, because Window_Closing
                // writes it when pnlProdDetail is hidden. An index of 0 checks btnPriceInfo and
                // raises its Click event so the button's own handler opens the panel. Other
                // indexes skip the click but still restore the heights.
                if (int.TryParse(m_cfgForm.GetValue("detailPanelTabIndex", "-1"), out detail_panel_tabindex) && detail_panel_tabindex != -1)
                {
                    if (detail_panel_tabindex == 0)
                    {
                        btnPriceInfo.IsChecked = true;
                        btnPriceInfo.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
                    }
                    string version = m_cfgForm.GetValue("grid1.LayoutVer", "");
                    // With no stored version, the key is only written as "1" and no heights are
                    // restored, so the default layout stays for this session.
                    if (version == string.Empty)
                    {
                        m_cfgForm.SetValue("grid1.LayoutVer", "1");
                    }
                    else if (version == "1")
                    {
                        // "-2" comes back only when Row[4] was never saved, because Window_Closing
                        // writes "-1" or a real height.
                        bool autoHeightDetail = m_cfgForm.GetValue("grid1.Row[4].Height", "-2") == "-2";
                        // Only rows 0, 2 and 4 are read, and an unparsable or non-positive value
                        // such as "-1" is skipped. In auto mode each saved height lands two rows
                        // lower as a star value: saved Row[0] goes to RowDefinitions[2], Row[2] to
                        // [4] and Row[4] to [6]. Otherwise Row[0] is restored in pixels and rows 2
                        // and 4 as stars at their own index.
                        for (int i = 0; i < 5; i++)
                        {
                            if(i == 1 || i == 3) continue;
                            double row;
                            if (double.TryParse(m_cfgForm.GetValue(string.Format("grid1.Row[{0}].Height", i), "-1"), out row) && row > 0)
                            {
                                if (autoHeightDetail)
                                {
                                    grid1.RowDefinitions[i + 2].Height = new GridLength(row, GridUnitType.Star);
                                }
                                else
                                {
                                    if (i == 0)
                                    {
                                        grid1.RowDefinitions[i].Height = new GridLength(row);
                                    }
                                    else
                                    {
                                        grid1.RowDefinitions[i].Height = new GridLength(row, GridUnitType.Star);
                                    }
                                }
                            }
                        }
                        if (autoHeightDetail)
                        {
                            UpdateMstRowHeight();
                        }
                        // The reference height is taken after the restore, so it reflects the
                        // saved layout rather than the XAML default.
                        m_oldGridLen = rowDef1.Height;
                    }
                }
                else
                {
                    // 상세설정 x
                    if (m_cfgForm.GetValue("grid1.Row[4].Height", "-2") != "-2")
                    {
                        // With no detail panel, only the header row's pixel height is restored
                        // when Row[4] was saved. If Row[4] was never saved, UpdateMstRowHeight
                        // sizes the rows instead.
                        double row;
                        // 헤더높이 조절있을때
                        if (double.TryParse(m_cfgForm.GetValue("grid1.Row[0].Height", "-1"), out row) && row > 0)
                        {
                            grid1.RowDefinitions[0].Height = new GridLength(row);
                        }
                    }
                    else
                    {
                        // 자동조절
                        UpdateMstRowHeight();
                    }
                }
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The view check runs first. Failing it closes the window and returns, so no focus
            // change or slip creation follows.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, m_sCheckAuthName, AuthorityType.VIEW_OR_USE, false, true, true))
            {
                this.Close();
                return;
            }
            if (!GVar.Auth.GetValue(this.GetType().Name, m_sCheckAuthName, AuthorityType.INPUT, false, true))
            {
                // Without input authority the document becomes read-only, and New and Copy are
                // disabled on top of the input lock.
                SetReadOnlyAuth(true, true);
                btnNew.IsEnabled = false;
                btnCopy.IsEnabled = false;
            }
            DoFirstFocus();

            // The "custcode" value is unboxed with a cast, so it must be stored as a boxed int or
            // an InvalidCastException follows. A value of 0 or below is ignored, and a missing
            // "custname" becomes an empty name. Grid focus for an existing master applies only
            // when m_args is null.
            if (m_args != null)
            {
                if (m_args.ContainsKey("custcode"))
                {
                    int customerCode = (int)m_args["custcode"];
                    if(customerCode > 0)
                    {
                        string strCustomerName = m_args.ContainsKey("custname") ? m_args["custname"].ToString() : string.Empty;
                        NewSlipArgs(customerCode, strCustomerName);
                    }
                }
            }
            else if (MasterIndex > 0)
            {
                dataGrid1.Focus();
            }
        }

        private void Window_MdiTabActivated(object sender, DockItemActivatedEventArgs ea)
        {
            BugFixGridFocus(dataGrid1, txtMidx);
        }

        /// <summary>
        /// 이 문서에 대해 읽기전용 권한인지 설정
        /// </summary>
        /// <param name="_isReadOnly"></param>
        private void SetReadOnlyAuth(bool _isReadOnly, bool _isGridEnable = true)
        {
            // Returns early when the state is unchanged, so SetInputEnabled runs only on a real
            // change and _isGridEnable is ignored in that case.
            if (m_isReadOnlyAuth == _isReadOnly) return;   // 상태가 같으면
            m_isReadOnlyAuth = _isReadOnly;
            SetInputEnabled(!_isReadOnly, _isGridEnable);
        }

        /// <summary>
        /// 이 문서에 대해 첫 컨트롤에 포컬 설정
        /// </summary>
        private void DoFirstFocus()
        {
            // The order date is tried first, then the delivery date. The customer box is the
            // fallback and is focused whatever its own tab stop is.
            if (dtpOrdDate.IsTabStop)
            {
                dtpOrdDate.Focus();
            }
            else if (dtpDlivDate.IsTabStop)
            {
                dtpDlivDate.Focus();
            }
            else
            {
                fbCustomer.Focus();
            }

        }

        /// <summary>
        /// 창 닫힘 되기 전에
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closing(object sender, ItemCancelEventArgs e)
        {
            // Releases the customer lock that btnDel_Click refreshes through CustRefreshLock
            // before deleting.
            CustReleaseLock();

            //최근 레이아웃 버전 지정 (+ 예외)
            m_cfgForm.SetValue("grid1.LayoutVer", "1");
            // Height.Value stores only the number, not the unit, so "2*" is saved as "2".
            // InitFormConfig decides pixel or star from the row index when reading it back.
            m_cfgForm.SetValue("grid1.Row[0].Height", grid1.RowDefinitions[0].Height.Value.ToString());
            // When the panel is hidden, "-1" sentinels are written. InitFormConfig skips these
            // because the tab index is -1 and the heights are not above zero.
            if (pnlProdDetail.Visibility == Visibility.Visible)
            {
                m_cfgForm.SetValue("detailPanelTabIndex", m_detailPanelTabIndex.ToString());
                // 상세창 행 높이
                m_cfgForm.SetValue("grid1.Row[2].Height", grid1.RowDefinitions[2].Height.Value.ToString());
                m_cfgForm.SetValue("grid1.Row[4].Height", grid1.RowDefinitions[4].Height.Value.ToString());
            }
            else
            {
                m_cfgForm.SetValue("detailPanelTabIndex", "-1");
                m_cfgForm.SetValue("grid1.Row[2].Height", "-1");
                m_cfgForm.SetValue("grid1.Row[4].Height", "-1");
            }
            // 마스터가 있는데 그리드에 품목이 하나도 없으면
            if (MasterIndex != -1 && m_dtTableDet != null && m_dtTableDet.Rows.Count <= 1)
            {
                // 빈 마스터 자료를 삭제 시도함
                m_dbMst.DeleteEmptyMaster(MasterIndex);
            }

            // Saved as "True" or "False" through bool.ToString.
            m_cfgForm.SetValue("expander1.IsExpanded", expander1.IsExpanded.ToString());

            // The common closing step runs before the grid's column layout is saved.
            ClosingCommon(m_cfgForm);

            // 컬럼 Layout 저장
            dataGrid1.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Each shortcut fires only with no modifier keys, so Shift, Ctrl or Alt combinations
            // pass through to other handlers. PerformClick sends the key through the same click
            // handler as the button.
            switch (e.Key)
            {
                case Key.F2:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        btnNew.PerformClick();
                        e.Handled = true;
                    }
                    break;
                case Key.F3:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        btnFind.PerformClick();
                        e.Handled = true;
                    }
                    break;
                case Key.F4:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        btnDel.PerformClick();
                        e.Handled = true;
                    }
                    break;
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        btnPay.PerformClick();
                        e.Handled = true;
                    }
                    break;
                case Key.F7:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        btnPrint.PerformClick();
                        e.Handled = true;
                    }
                    break;
                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        btnExcel.PerformClick();
                        e.Handled = true;
                    }
                    break;
                // Escape closes the window only when no grid cell editor is active, so the first
                // Escape during an edit stays with the grid.
                case Key.Escape:
                    if (dataGrid1.View.ActiveEditor == null)
                    {
                        if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                        {
                            btnClose.PerformClick();
                            e.Handled = true;
                        }
                    }
                    break;
            }
        }

        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            DoNewSlip();
        }

        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            // Both flags are read fresh on every click, so settings changes apply without
            // reopening the form.
            bool m_isSaveCustSearchWindow = m_cfgForm.GetValue("전표검색거래처유지", bool.FalseString) == bool.TrueString;       // 거래처 유지
            bool isFindKeepOpen = m_cfgForm.GetValue("검색창유지", bool.FalseString) == bool.TrueString;       // 창 유지
            if (!isFindKeepOpen)
            {
                SaleOrderFindWindow findWindow;
                // A customer code of 0 is passed when no customer is selected or the keep-customer
                // flag is off. The Allalor addon is checked before Belnenor, so it wins if both
                // are on, and each addon passes its own type value.
                if (fbCustomer.Code == String.Empty || !m_isSaveCustSearchWindow)
                {
                    if (GVar.ConfigDB.AddonAllalor)
                    {
                        findWindow = new SaleOrderFindWindow(m_bizMode, 0, m_iCustType);
                    }
                    else if (GVar.ConfigDB.AddonBelnenor)
                    {
                        findWindow = new SaleOrderFindWindow(m_bizMode, 0, m_iBelnenorType);
                    }
                    else
                    {
                        findWindow = new SaleOrderFindWindow(m_bizMode);
                    }
                }
                else
                {
                    if(GVar.ConfigDB.AddonAllalor)
                    {
                        findWindow = new SaleOrderFindWindow(m_bizMode, fbCustomer.GetCodeToInt(), m_iCustType);
                    }
                    else if(GVar.ConfigDB.AddonBelnenor)
                    {
                        findWindow = new SaleOrderFindWindow(m_bizMode, fbCustomer.GetCodeToInt(), m_iBelnenorType);
                    }
                    else
                    {
                        findWindow = new SaleOrderFindWindow(m_bizMode, fbCustomer.GetCodeToInt());
                    }
                    
                }
                // The dialog is owned by this window's owner, and the result is used only when it
                // returns true with a positive master index.
                findWindow.Owner = this.Owner;
                bool? dlg = findWindow.ShowDialog();
                if (dlg == true && findWindow.ResultMasterIdx > 0)
                {
                    RefreshDataTable(findWindow.ResultMasterIdx);
                    dataGrid1.Focus();
                }

            }
            else
            {
                // In keep-open mode an existing find window is looked up by type and bizMode, so
                // one window is reused per mode. A new window is shown modeless and its result is
                // not read here.
                Window findWindow = ControlsUtil.GetExistWindow(typeof(SaleOrderFindWindow), m_bizMode.ToString());
                if (findWindow == null)
                {
                    if (fbCustomer.Code == String.Empty || !m_isSaveCustSearchWindow)
                    {
                        if (GVar.ConfigDB.AddonAllalor)
                        {
                            findWindow = new SaleOrderFindWindow(m_bizMode, 0, m_iCustType);
                        }
                        else if (GVar.ConfigDB.AddonBelnenor)
                        {
                            findWindow = new SaleOrderFindWindow(m_bizMode, 0, m_iBelnenorType);
                        }
                        else
                        {
                            findWindow = new SaleOrderFindWindow(m_bizMode);
                        }
                    }
                    else
                    {
                        if(GVar.ConfigDB.AddonAllalor)
                        {
                            findWindow = new SaleOrderFindWindow(m_bizMode, fbCustomer.GetCodeToInt(), m_iCustType);
                        }
                        else if(GVar.ConfigDB.AddonBelnenor)
                        {
                            findWindow = new SaleOrderFindWindow(m_bizMode, fbCustomer.GetCodeToInt(), m_iBelnenorType);
                        }
                        else
                        {
                            findWindow = new SaleOrderFindWindow(m_bizMode, fbCustomer.GetCodeToInt());
                        }
                    }
                    findWindow.Show();
                }
                else
                {
                    // An open find window gets the current customer only when a customer is
                    // selected and the keep flag is on. The Allalor customer type is always
                    // pushed, while the Belnenor type is not updated.
                    if (fbCustomer.Code != String.Empty)
                    {
                        if (m_isSaveCustSearchWindow)
                        {
                            ((SaleOrderFindWindow)findWindow).ChangeCustomer(fbCustomer.GetCodeToInt(), fbCustomer.Text);
                        }
                    }
                    
                    if (GVar.ConfigDB.AddonAllalor)
                    {
                        ((SaleOrderFindWindow)findWindow).ChangeCustType_Allalor(m_iCustType);
                    }
                    findWindow.Focus();
                }
            }
            
        }

        private void btnDelAll_Click(object sender, RoutedEventArgs e)
        {
            // A new slip starts only when something was deleted and at most one row remains in the
            // detail table.
            if (DeleteDetail(true) > 0 && m_dtTableDet.Rows.Count <= 1)
            {
                FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false, 1000);
                DoNewSlip();
            }
        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            // If the lock refresh fails, the handler returns before deleting and without moving
            // focus back to the grid.
            if (!CustRefreshLock()) return;

            if (DeleteDetail(false) > 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false, 1000);
                // The master is updated only when it already exists. Each addon's stock figures
                // are refreshed only when its column is visible.
                if (!m_isNewMaster)
                {
                    UpdateMaster("data_updated");

                }

                if (GVar.ConfigDB.AddonAllalor && col_keepqty.Visible)
                {
                    RefreshSheetStock_Allalor();
                }
                
                if (GVar.ConfigDB.AddonChltmdans && col_keepqty_ch.Visible)
                {
                    RefreshSheetStock_Ch();
                }

                if(GVar.ConfigDB.AddonCp2201Yn && col_blqty.Visible)
                {
                    RefreshSheetBLStock_Cp2201();
                }

            }
            // Focus returns to the grid whether or not anything was deleted.
            dataGrid1.View.Focus();
        }

        private void btnPay_Click(object sender, RoutedEventArgs e)
        {
            // This flag comes from the per-PC config, not m_cfgForm. Any open modeless payment
            // window is closed and looked up again, and if it is still open the handler stops.
            // With no customer, the code is -1 and no project code is set. With a customer, the
            // project code is set only under the project addon and is -1 when empty.
            if (GVar.ConfigPC.GetValue("입금모달리스", bool.FalseString) == bool.TrueString)
            {
                Window existWindow = ControlsUtil.GetExistWindow(typeof(CallaVel.RecvPaySaveWindow_modeless));
                if (existWindow != null)
                {
                    existWindow.Close();
                    existWindow = ControlsUtil.GetExistWindow(typeof(CallaVel.RecvPaySaveWindow_modeless));
                }

                if (existWindow != null) return;
                
                CallaVel.RecvPaySaveWindow_modeless recvPaySaveWindow = new CallaVel.RecvPaySaveWindow_modeless(SaveMode.ADDNEW, m_bizMode);
                recvPaySaveWindow.Owner = this.Owner;
                recvPaySaveWindow.IsShowContinue = false;
                recvPaySaveWindow.m_bSaleYn = false;
                if(fbCustomer.Code != "")
                {
                    recvPaySaveWindow.m_SaleBuyCode = int.Parse(fbCustomer.Code);

                    if (GVar.ConfigDB.AddonProjectManage)
                    {
                        if (fbProject.Code != "")
                        {
                            recvPaySaveWindow.m_ProjectCode = int.Parse(fbProject.Code);
                        }
                        else
                        {
                            recvPaySaveWindow.m_ProjectCode = -1;
                        }
                    }
                }
                else
                {
                    recvPaySaveWindow.m_SaleBuyCode = -1;
                }
                // The modeless window is only shown, and no refresh follows when it is saved.
                recvPaySaveWindow.Show();
            }
            else
            {
                RecvPaySaveWindow recvPaySaveWindow = new RecvPaySaveWindow(SaveMode.ADDNEW, m_bizMode);
                recvPaySaveWindow.Owner = this.Owner;
                recvPaySaveWindow.IsShowContinue = false;
                recvPaySaveWindow.m_bSaleYn = false;
                if (fbCustomer.Code != "")
                {
                    recvPaySaveWindow.m_SaleBuyCode = int.Parse(fbCustomer.Code);

                    if (GVar.ConfigDB.AddonProjectManage)
                    {
                        if (fbProject.Code != "")
                        {
                            recvPaySaveWindow.m_ProjectCode = int.Parse(fbProject.Code);
                        }
                        else
                        {
                            recvPaySaveWindow.m_ProjectCode = -1;
                        }
                    }
                }
                else
                {
                    recvPaySaveWindow.m_SaleBuyCode = -1;
                }

                // The modal path refreshes the sheet only when the dialog returns true.
                bool? dlg = recvPaySaveWindow.ShowDialog();
                if (dlg == true)
                {
                    RefreshSheet();
                }
            }
        }

        private void btnMultiPrint_Click(object sender, RoutedEventArgs e)
        {
            // The grid's column layout is saved before the multi-print dialog opens. The selected
            // customer's code and text are passed to it.
            dataGrid1.MjSaveLayout();
            SaleOrderMultiPrintWindow saleMultiPrintWindow = new SaleOrderMultiPrintWindow(m_bizMode, GMod.ConvertToInt(fbCustomer.Code), fbCustomer.Text);
            saleMultiPrintWindow.ShowDialog();
           
        }

        private void btnSendEmail_Click(object sender, RoutedEventArgs e)
        {
            SendEmail();
        }
    }
}
