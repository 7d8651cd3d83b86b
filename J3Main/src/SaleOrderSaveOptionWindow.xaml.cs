/*
 * Shows and stores the options dialog for order entry and order-sheet printing, in a BUY or SALE
 * variant chosen when it is built. The constructor and InitControls decide which controls and grid
 * columns appear for the mode, the add-ons and the database user. LoadSettings then fills every
 * control from m_cfgForm, with two checkboxes read from GVar.ConfigDB, and the loaded values
 * become the baseline that IsChanged compares against. Saving, by button or F2, runs IsChanged,
 * then SaveSettings and SavePrintSettings, which write the same keys back, and then sets
 * DialogResult. Closing with unsaved edits asks the user first, and a one-row print preview
 * reflects the VAT and column-width choices.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using MjLib;
using MjWpfControls;
using DevExpress.Xpf.Grid;
using System.ComponentModel;
using System.Printing;
using J3Main.Modules;
using J3Main.DbObject;
using MjWpfForms;
using J3Main.BaseClasses;
using System.Windows.Interop;
using DevExpress.Xpf.Printing;

namespace J3Main
{
    /// <summary>
    /// saleorderslipsaveoptionwindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SaleOrderSaveOptionWindow : Window
    {
        //!<summary>인쇄설정 초기화 관련 객체</summary>
        OptionWindowHelper m_helper;

        //!<summary>환경설정</summary>
        IConfigManager m_cfgForm;

        //!<summary>탭순서용 데이타테이블</summary>
        DataTable m_dtTableTabStop;

        //!<summary>출력샘플DataTable</summary>
        DataTable m_PrintSample;

        //!<summary>날짜설정 - 라디오버튼들</summary>
        RadioButton[] m_DateRadioArr;

        //!<summary>발주서인쇄 제목설정 - 라디오버튼들</summary>
        RadioButton[] m_TitleRadioArr;

        //!<summary>부가세설정 - 라디오버튼들</summary>
        RadioButton[] m_VatRadioArr;

        //!<summary>발주서 언어선택 - 라디오버튼들</summary>
        RadioButton[] m_AllalorPrintRadioArr;

        //!<summary>발주서인쇄 완납처리 그리드용</summary>
        IConfigManager m_cfgGrid;

        /// <summary>
        /// Kept after construction because InitControls reads it again to pick the extra dataGrid1
        /// columns; the default 0 adds none.
        /// </summary>
        int m_iBelnenorType = 0;

        /// <summary>
        /// Builds the dialog for one business mode; _m_iBelnenorType only matters when the Belnenor add-on
        /// is on and the mode is SALE (1 and 2 pick different extra columns and panel backgrounds,
        /// other values add nothing).
        /// </summary>
        public SaleOrderSaveOptionWindow(IConfigManager _cfgForm, BizMode _bizMode, DataTable _PrintSample, int _m_iBelnenorType = 0)
        {
            // InitializeComponent has to run first, because every statement below touches controls
            // declared in XAML, and those are null until it has run.
            InitializeComponent();

            // m_helper is built over the same _cfgForm object that m_cfgForm holds, and both are
            // used to read and write this window's keys.
            m_helper = new OptionWindowHelper(_cfgForm);
            m_cfgForm = _cfgForm;
            m_bizMode = _bizMode;
            m_iBelnenorType = _m_iBelnenorType;

            // The mode decides which controls the user ever sees: BUY hides pnlOrdstate2 and the
            // checkboxes that only apply to sales, and SALE hides tabPrnSetting and
            // chkReorderAlert.
            switch (m_bizMode)
            {
                case BizMode.BUY:
                    this.Title = Properties.Resources.Str06664;
                    pnlOrdstate2.Visibility = Visibility.Collapsed;
                    chkTotalPriceHide.Visibility = Visibility.Collapsed;
                    chkAutoBuyPrice.Visibility = Visibility.Collapsed;

                    //발주에서는 미사용
                    chkExcelAddDeliveryInfo.Visibility = Visibility.Collapsed;
                    chkUseDeliveryMsg.Visibility = Visibility.Collapsed;
                    chkProfitPrice.Visibility = Visibility.Collapsed;
                    chkUseReportHeader.Visibility = Visibility.Collapsed;
                    chkSalePrintRemarkAll.Visibility = Visibility.Collapsed;
                    dpNoExportSelRows.Visibility = Visibility.Collapsed;
                    break;

                case BizMode.SALE:
                    tabPrnSetting.Visibility = Visibility.Collapsed;
                    chkReorderAlert.Visibility = Visibility.Collapsed;

                    //수주에서는 표시
                    chkUseDeliveryMsg.Visibility = Visibility.Visible;
                    chkSalePrintRemarkAll.Visibility = Visibility.Visible;
                    break;

                // Any other mode only shows a message and construction carries on, so the window
                // still opens with the mode-specific controls left as the XAML declares them.
                default:
                    System.Windows.MessageBox.Show(Properties.Resources.Str04250);
                    break;
            }

            // For a fixed list of database user names, tabPrnSetting_PrineLor is shown in SALE
            // mode, and every other combination collapses it. The same user list also gates the
            // bank account combo in InitControls, LoadSettings, IsChanged and SaveSettings, so all
            // five checks must keep the same names and the same SALE condition.
            if (GVar.Db.DbUser == "welnenia99" ||
                GVar.Db.DbUser == "dalvalia" ||
                GVar.Db.DbUser == "prinelor")
            {
                if (m_bizMode == BizMode.SALE)
                {
                    tabPrnSetting_PrineLor.Visibility = Visibility.Visible;
                }
                else
                {
                    tabPrnSetting_PrineLor.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                tabPrnSetting_PrineLor.Visibility = Visibility.Collapsed;
            }

            // Background colour marks which Belnenor variant is open: type 1 uses the current mode's
            // colour, type 2 reuses the BOTH colour.
            if(GVar.ConfigDB.AddonBelnenor && m_bizMode == BizMode.SALE)
            {
                //자동개폐용
                if (m_iBelnenorType == 1)
                {
                    ControlsUtil.SetDocumentPanelBackground(backPanel, m_bizMode, true);
                }
                //기성장 품목
                else if (m_iBelnenorType == 2)
                {
                    ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.BOTH, true);
                }
            }

            //그리드 레이아웃 저장 관련
            m_cfgGrid = GMod.GetUserGridConfig(this.GetType().Name);

            //라디오버튼 배열
            m_DateRadioArr = new RadioButton[] { radioDate1, radioDate2, radioDate3, radioDate4 };
            // Each radio array is passed whole to the m_helper radio load and save methods and to
            // ControlsUtil.GetCheckedRadioButtonTag. IsChanged compares the stored string with the
            // Tag of the checked button, so each button's Tag is the value saved for it.
            m_TitleRadioArr = new RadioButton[] { radioTitle1, radioTitle2 };
            m_VatRadioArr = new RadioButton[] { radioVatType1, radioVatType2, radioVatType3 };

            // m_AllalorPrintRadioArr stays null without the Allalor add-on; every use of it is
            // guarded by the same AddonAllalor check.
            if (GVar.ConfigDB.AddonAllalor)
            {
                m_AllalorPrintRadioArr = new RadioButton[] { radioOrderKr, radioOrderEng };
            }

            //출력샘플 데이타테이블
            m_PrintSample = _PrintSample;

            // This is appended after the mode switch has set the base title, so BUY and SALE get
            // the same suffix; in the default case the suffix goes onto the XAML title.
            this.Title += "(" + Properties.Resources.Str12002 + ")";

            // chkDeliveryView is only made visible for a few database users, but its value is
            // still loaded, compared and saved for every user.
            if (GVar.Db.DbUser == "demo_user1" || GVar.Db.DbUser == "dalvalia")
            {
                chkDeliveryView.Visibility = Visibility.Visible;
            }
            // BUY collapses dpNoExportSelRows in the switch above; here it is made visible in
            // SALE, and only for a few database users.
            if (GVar.Db.DbUser == "demo_user1" || GVar.Db.DbUser == "forforeigner" || GVar.Db.DbUser == "demo_user2")
            {
                if (m_bizMode == BizMode.SALE)
                {
                    dpNoExportSelRows.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Runs once the XAML tree has loaded; both failure paths close the window before any
        /// setting is loaded into the controls.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                this.Close();
                return;
            }

            // Adds a second line, taken from resources, under the printer label text.
            cmbPrinter_lb.Content += Environment.NewLine + "(" + Properties.Resources.Str12003 + ")";

            // InitControls fills the combo boxes and then calls LoadSettings, and IsChanged
            // depends on the control state this path sets up.
            if (InitControls() == false)
            {
                this.Close();
                return;
            }
        }

        /// <summary>
        /// The prompt is skipped when DialogResult is true, which btnSave_Click sets after a
        /// successful save. Otherwise, if IsChanged finds an edit, the user is asked yes or no, and
        /// answering No cancels the close; the &amp;&amp; order means IsChanged only runs for an
        /// unsaved close.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (DialogResult != true &&
                IsChanged() &&
                MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, "", false) == MessageBoxResult.No)
            {
                e.Cancel = true;
                return;
            }

            // The shared close handling runs only once the close is certain, after the cancel
            // check above.
            GMod.WindowClosingCommon(this, m_cfgForm);

            // When the print grid's layout saving is initialised, the layout is saved through
            // MjSaveLayout and the per-index width keys are deleted, one per current column; for
            // example, three columns remove the suffixes 1, 2 and 3.
            if (dataGrid_print.m_bGridInited)
            {
                dataGrid_print.MjSaveLayout();

                //컬럼개수만큼...
                for (int arI = 0; arI < dataGrid_print.Columns.Count; arI++)
                {
                    m_cfgForm.DeleteKey("발주서_칼럼길이" + (arI + 1).ToString());
                }
            }
        }

        /// <summary>
        /// F2 with no modifier key acts as the save button, and Handled stops the key from reaching
        /// the focused control.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }
        }

        /// <summary>
        /// IsChanged returns false both when nothing differs and when the printer combo is empty,
        /// in which case it has already warned; either way nothing is written and this information
        /// message is shown.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            //저장계획이 없으면 
            if (IsChanged() == false)
            {
                MsgBox.ShowInformation(Properties.Resources.Str00813, "");
                return;
            }

            // SaveSettings can only fail through IsValid; in that case the window stays open and
            // no message is shown.
            if (SaveSettings() == false)
            {
                return;
            }

            // The confirmation floats over the owner window rather than this one, because this
            // dialog closes right after.
            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner, false, 1000);

            // Setting DialogResult to true ends the dialog, and Window_Closing then skips its
            // unsaved-changes prompt.
            DialogResult = true;
        }

        #region 변수들
        ///<summary>사업장의 모드</summary>
        BizMode m_bizMode;
        #endregion

        #region 프로퍼티들
        /// <summary>
        /// The printer chosen in the dialog. LoadSettings sets it from the saved printer and
        /// IsChanged later sets it from the combo text, so callers can read it after the dialog
        /// closes.
        /// </summary>
        public string PrinterName { get; set; }
        #endregion

        #region private 메서드들
        /// <summary>
        /// 컨트롤들을 초기화
        /// return값 :  true(성공), false(실패)
        /// </summary>
        private bool InitControls()
        {
            // Every path returns true. The order matters: LoadSettings needs the combo
            // ItemsSources that are filled above it, and the printer selection and preview steps
            // after it use what LoadSettings produced.
            if (!GVar.ConfigDB.AddonProjectManage)
            {
                chkTabStop_Project.Visibility = Visibility.Collapsed;
            }

            if (GVar.ConfigDB.AddonAllalor)
            {
                // With the Allalor add-on in BUY mode the standard print groups and the sample grid
                // are replaced by the Allalor order-sheet group; their values are still loaded and
                // saved.
                if (m_bizMode == BizMode.BUY)
                {
                    grb_Allalor_Order.Visibility = Visibility.Visible;
                    grb_prn1.Visibility = Visibility.Collapsed;
                    grb_prn2.Visibility = Visibility.Collapsed;
                    grb_prn3.Visibility = Visibility.Collapsed;
                    grb_prn4.Visibility = Visibility.Collapsed;
                    grb_prn5.Visibility = Visibility.Collapsed;
                    grb_prn6.Visibility = Visibility.Collapsed;
                    stp_prn1.Visibility = Visibility.Collapsed;
                }
                else
                {
                    grb_Allalor_Order.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                grb_Allalor_Order.Visibility = Visibility.Collapsed;
            }

            //컬럼 숨김상태 세팅
            dataGrid1.SetColumnHidden("box_qty", !GVar.IsBoxUse);
            // pce_qty follows the box flag rather than a flag of its own, so the box and piece
            // columns appear and disappear together.
            dataGrid1.SetColumnHidden("bowl_qty", !GVar.IsBowlUse);
            dataGrid1.SetColumnHidden("pce_qty", !GVar.IsBoxUse);

            // 숫자표시 타입관련 적용
            dataGrid_print.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false, false);  //수량
            // The preview's number columns take their decimal counts from the global options:
            // quantity and price each have their own setting, while supply amount, VAT and total
            // share the amount setting.
            dataGrid_print.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum, false, false);    //단가
            dataGrid_print.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptAmtDecNum, false, false);    //공급가
            dataGrid_print.SetColumnTypeNumber("vat", GVar.ConfigDB.OptAmtDecNum, false, false);    //부가세
            dataGrid_print.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum, false, false);    //합계
            // 숫자표시 타입관련 적용끝 //


            //옵션설정
            if (!GVar.ConfigDB.AddonBoxPrice)
            {
                // Columns tied to an add-on are hidden when that add-on is off; nothing here shows
                // them when it is on.
                dataGrid1.SetColumnHidden("box_price", true);
            }

            if (!GVar.ConfigDB.AddonWeblink)
            {
                dataGrid1.SetColumnHidden("fish_qty", true);
            }
            
            // The Belnenor columns need a nonzero type as well as the add-on and SALE mode. Eight
            // columns are shared, type 1 adds three more and type 2 adds thirteen; any other
            // positive type shows only the eight shared ones.
            if(GVar.ConfigDB.AddonBelnenor && m_iBelnenorType > 0 && m_bizMode == BizMode.SALE)
            {
                // AutoWidth is turned off so that the many extra columns keep their own widths
                // instead of being squeezed into the grid's width.
                tableView1.AutoWidth = false;

                // GetColumnByFieldName returns null for an unknown field, so each field name here
                // has to match a column declared on dataGrid1.
                dataGrid1.Columns.GetColumnByFieldName("release_num").Visible = true;
                dataGrid1.Columns.GetColumnByFieldName("sitename").Visible = true;
                dataGrid1.Columns.GetColumnByFieldName("belnenor_width").Visible = true;
                dataGrid1.Columns.GetColumnByFieldName("belnenor_height").Visible = true;
                dataGrid1.Columns.GetColumnByFieldName("belnenor_left_qty").Visible = true;
                dataGrid1.Columns.GetColumnByFieldName("belnenor_right_qty").Visible = true;
                dataGrid1.Columns.GetColumnByFieldName("belnenor_both_qty").Visible = true;
                dataGrid1.Columns.GetColumnByFieldName("belnenor_key_p").Visible = true;
                
                //자동개폐용
                if (m_iBelnenorType == 1)
                {
                    dataGrid1.Columns.GetColumnByFieldName("belnenor_front").Visible = true;
                    dataGrid1.Columns.GetColumnByFieldName("belnenor_back").Visible = true;
                    dataGrid1.Columns.GetColumnByFieldName("belnenor_door_norm").Visible = true;
                }
                //기성장 품목 
                else if (m_iBelnenorType == 2)
                {
                    dataGrid1.Columns.GetColumnByFieldName("belnenor_thickness").Visible = true;
                    dataGrid1.Columns.GetColumnByFieldName("belnenor_hingebar").Visible = true;
                    dataGrid1.Columns.GetColumnByFieldName("belnenor_habu").Visible = true;
                    dataGrid1.Columns.GetColumnByFieldName("belnenor_gap").Visible = true;
                    dataGrid1.Columns.GetColumnByFieldName("belnenor_pin_p").Visible = true;
                    dataGrid1.Columns.GetColumnByFieldName("belnenor_key_k").Visible = true;
                    dataGrid1.Columns.GetColumnByFieldName("belnenor_anka_k").Visible = true;
                    dataGrid1.Columns.GetColumnByFieldName("belnenor_pin_f").Visible = true;
                    dataGrid1.Columns.GetColumnByFieldName("belnenor_cover").Visible = true;
                    dataGrid1.Columns.GetColumnByFieldName("belnenor_paint").Visible = true;
                    dataGrid1.Columns.GetColumnByFieldName("belnenor_lacquer").Visible = true;
                    dataGrid1.Columns.GetColumnByFieldName("belnenor_baegob").Visible = true;
                    dataGrid1.Columns.GetColumnByFieldName("belnenor_condens").Visible = true;
                }
            }

            //탭순서 콤보박스 초기화
            m_dtTableTabStop = new DataTable();
            // Builds m_dtTableTabStop from dataGrid1's columns. IsChanged reads its first row, so
            // the table must have at least one row after this call.
            m_helper.InitColumnTabStop(dataGrid1, m_dtTableTabStop);

            // Key is the value that is saved and restored; Value is only the label shown in the
            // combo.
            List<KeyValuePair<string, string>> arPrintCodeList = new List<KeyValuePair<string, string>>();
            arPrintCodeList.Add(new KeyValuePair<string, string>("0", "바코드 인쇄"));
            arPrintCodeList.Add(new KeyValuePair<string, string>("1", "관리코드 인쇄"));
            cmbPrintCode.DisplayMemberPath = "Value";
            cmbPrintCode.SelectedValuePath = "Key";
            cmbPrintCode.ItemsSource = arPrintCodeList;

            // Lists every printer installed on this machine by name; these are the strings the
            // saved printer setting and PrinterName are matched against.
            foreach (string printer in System.Drawing.Printing.PrinterSettings.InstalledPrinters)
            {
                cmbPrinter.Items.Add(printer);
            }

            string arDefPrinter = string.Empty;
            // The default printer is looked up only when GMod.DrivePrintYn() allows it; otherwise
            // arDefPrinter stays empty and no printer is preselected unless a saved one matches.
            if (GMod.DrivePrintYn())
            {
                // The ?. and ?? turn a missing default queue into an empty string instead of a
                // null.
                arDefPrinter = new LocalPrintServer().DefaultPrintQueue?.FullName ?? string.Empty;
            }

            //도장콤보박스 초기화
            List<KeyValuePair<string, string>> arSealKind = new List<KeyValuePair<string, string>>();
            // Uses the same Key and Value pattern as the print-code combo, and key "0" is also
            // this combo's load default.
            arSealKind.Add(new KeyValuePair<string, string>("0", "사업장 도장"));
            arSealKind.Add(new KeyValuePair<string, string>("1", "발주서 옵션 도장"));
            cmbSealKind.DisplayMemberPath = "Value";
            cmbSealKind.SelectedValuePath = "Key";
            cmbSealKind.ItemsSource = arSealKind;

            //발주서인쇄_완납시진행상태
            cmbOrdstate2.Items.Add(new KeyValuePair<string, string>("1", Properties.Resources.Str00470));
            // Two fixed entries keyed "1" and "2"; "1" is the default LoadSettings uses when
            // nothing is stored.
            cmbOrdstate2.Items.Add(new KeyValuePair<string, string>("2", Properties.Resources.Str00477));

            // The bank account list is only filled for the same database users who get the special
            // tab in the constructor, and only in SALE mode.
            if (GVar.Db.DbUser == "welnenia99" ||
                GVar.Db.DbUser == "dalvalia" ||
                GVar.Db.DbUser == "prinelor")
            {
                if (m_bizMode == BizMode.SALE)
                {
                    string strSql = "";
                    strSql = "SELECT b.nidx, CONCAT('(',bb.name, ')', b.acntnumber, ' 예금주 : ', b.accountholder) AS name";
                    strSql += " FROM bankbook AS b";
                    strSql += " INNER JOIN bank AS bb ON b.bankcode = bb.code";
                    strSql += " WHERE";
                    // Limits the list to bank accounts of the logged-in user's office; each row
                    // joins to its bank to build the display text.
                    strSql += string.Format(" b.ocode = {0}", GVar.LoginUser.OfficeCode);

                    // Each row gives nidx as the saved key and a display name made of the bank
                    // name in parentheses, the account number and the account holder.
                    DataTable arDataTableBank = GVar.Db.GetDataTable(strSql);

                    List<KeyValuePair<string, string>> arBanbks= new List<KeyValuePair<string,string>>();
                    foreach (DataRow arDataRow in arDataTableBank.Rows)
                    {
                        // Only non-null rows become combo entries, and their key and label are
                        // converted to strings.
                        if (arDataRow != null)
                        {
                            arBanbks.Add(new KeyValuePair<string, string>(arDataRow["nidx"].ToString(), arDataRow["name"].ToString()));
                        }
                    }

                    cmbBanks.DisplayMemberPath = "Value";
                    cmbBanks.SelectedValuePath = "Key";
                    cmbBanks.ItemsSource = arBanbks;
                }
            }

            //11. 설정값 불러오기
            LoadSettings();
            
            // An empty PrinterName after LoadSettings means there is no usable saved printer, so
            // the default printer found above is selected instead; if that is empty too, nothing
            // is selected.
            if (this.PrinterName == "" || this.PrinterName == null)
            {
                cmbPrinter.SelectedItem = arDefPrinter;
            }
            else
            {
                cmbPrinter.SelectedItem = this.PrinterName;
            }

            // The preview grid gets a one-row copy: Clone copies only the schema and ImportRow
            // brings over the first sample row, so a 50-row sample still shows a single row. With
            // an empty sample the grid gets no ItemsSource at all.
            if (m_PrintSample.Rows.Count > 0)
            {
                //한줄만 항상 보이개..
                DataTable arPrt = new DataTable();
                arPrt = m_PrintSample.Clone();

                //한줄만 append.
                for (int arI = 0; arI < 1; arI++)
                {
                    // The loop runs exactly once, for index 0.
                    arPrt.ImportRow(m_PrintSample.Rows[arI]);
                }

                dataGrid_print.ItemsSource = arPrt;
            }

            return true;
        }

        /// <summary>
        /// 설정값 불러오기
        /// </summary>
        private void LoadSettings()
        {
            #region 0. 컬럼 탭순서

            //0-0. TABSTOP 정보를 콤보박스에서 사용하기 쉽게 변환해서 콤보박스에 표시
            m_helper.LoadSettingCheckBox(chkTabStop_OrderDate, "TabStop_주문일자");
            // Each LoadSetting call reads one key, with a given or built-in default, into a
            // control. IsChanged later casts these controls' Tag values to bool, int or string, so
            // they must hold the loaded baseline once this method ends.
            m_helper.LoadSettingCheckBox(chkTabStop_DlivDate, "TabStop_납품예정일");
            m_helper.LoadSettingCheckBox(chkTabStop_Project, "TabStop_프로젝트");
            m_helper.LoadSettingCheckBox(chkTabStop_Charge, "TabStop_담당자");
            m_helper.LoadSettingCheckBox(chkTabStop_Bigo, "TabStop_주문비고");
            m_helper.LoadSettingCheckBox(chkTabStop_ConsigneeName, "TabStop_받는사람");
            m_helper.LoadSettingCheckBox(chkTabStop_TrackingNumber, "TabStop_운송장번호");
            m_helper.LoadSettingCheckBox(chkTabStop_ConsigneeTelno, "TabStop_전화번호");
            m_helper.LoadSettingCheckBox(chkTabStop_ConsigneeHpno, "TabStop_휴대전화");
            m_helper.LoadSettingCheckBox(chkTabStop_ConsigneeZipcode, "TabStop_우편번호");
            m_helper.LoadSettingCheckBox(chkTabStop_ConsigneeAddr, "TabStop_배송지주소");
            m_helper.LoadSettingCheckBox(chkTabStop_TransportMsg, "TabStop_배송메모");
            // 추가 완료 2015.02.27

            //0-1. dataGrid에 등록할 때 기준 탭순서. dataGrid가 dataTabletableTabStop에 변경사항 저장할때 호출됨
            m_helper.LoadSettingColumnTabStop(dataGrid1, m_dtTableTabStop, "MainGrid_TabStop", "pname;qty;price");

            //0-2. 다중등록 후 새 줄로 포커스가기
            m_helper.LoadSettingCheckBox(chkMultiSelFocus, "발주서_다중등록후새줄포커스");

            //0-3. 프린터 설정 LoadSettingComboBox
            m_helper.LoadSettingComboBox(cmbPrinter, "발주서_프린터설정");
            // When the saved printer is not in cmbPrinter, SelectedValue is null and PrinterName
            // is left empty so the default-printer fallback applies.
            PrinterName = Convert.ToString(cmbPrinter.SelectedValue);

            //0-4. 재고보기
            m_helper.LoadSettingCheckBox(chkViewStock, "기본창고_재고보기");
            // The index-based variants restore and compare SelectedIndex, so reordering a combo's
            // XAML items changes what an already saved value means.
            m_helper.LoadSettingComboBoxIndex(cmbStoreHouseType, "재고보기_창고구분");
            // The true argument is the default used when no value is stored for this key.
            m_helper.LoadSettingCheckBox(chkCustClear, "거래처변경시_새전표", true);
            m_helper.LoadSettingCheckBox(chkFindKeepCust, "전표검색거래처유지");
            m_helper.LoadSettingCheckBox(chkKeepFindWin, "검색창유지");
            m_helper.LoadSettingCheckBox(chkExportSelRows, "선택자료만일괄완납");
            // Index-based with "1" as the default when nothing is stored.
            m_helper.LoadSettingComboBoxIndex(cmbDefOrdstate, "기본주문상태", "1");

            //0-13. 완납시진행상태
            m_helper.LoadSettingComboBox(cmbOrdstate2, "완납시진행상태", "1");

            //0-5. 중복발주알림
            m_helper.LoadSettingCheckBox(chkReorderAlert, "중복발주알림");

            //0-6. 납품예정일 유지
            m_helper.LoadSettingCheckBox(chkDelivDate, "납품예정일유지");

            //0-7. 수주상품중복알림
            m_helper.LoadSettingCheckBox(chkPNameAlert, "수주상품중복알림");

            //0-8. 수주서인쇄_수주정보출력안함
            m_helper.LoadSettingCheckBox(chkPrtOrdInfo, "수주서인쇄_수주정보출력안함");
            // chkUseReportHeader can only be used while chkPrtOrdInfo is unchecked, and
            // chkPrtOrdInfo_Click keeps this rule when the user toggles it.
            if (chkPrtOrdInfo.IsChecked == true)
            {
                chkUseReportHeader.IsEnabled = false;
            }
            else
            {
                chkUseReportHeader.IsEnabled = true;
            }

            //0-9. 수량0개완납처리
            m_helper.LoadSettingCheckBox(chkZeroQty, "수량0개완납처리");

            //0-10. 수주납품내역조회
            m_helper.LoadSettingCheckBox(chkDeliveryView, "수주납품내역조회");

            //0-11. 거래처배송정보연동
            m_helper.LoadSettingCheckBox(chkConnectCustomer, "거래처배송정보연동");

            //0-12. 수주정보 연동 파일생성 시 배송정보 추가
            m_helper.LoadSettingCheckBox(chkExcelAddDeliveryInfo, "수주등록_엑셀내보내기_배송정보추가");

            // These delivery checkboxes are loaded in both modes even when BUY collapses them, so
            // their stored values are written back unchanged by a save from the other mode.
            m_helper.LoadSettingCheckBox(chkUseDeliveryMsg, "수주등록_배송처리시확인메시지");

            //수주등록 이익률 단가 기준 계산
            m_helper.LoadSettingCheckBox(chkProfitPrice, "수발주등록_이익률_단가기준_계산");

            //수주등록 수주정보 첫장보기
            m_helper.LoadSettingCheckBox(chkUseReportHeader, "수주등록_수주정보첫장보기");

            // Index-based sort-order choice, shared by the order and purchase print paths through
            // one key.
            m_helper.LoadSettingComboBoxIndex(cmbSort, "수발주인쇄순서");

            #endregion 0. 컬럼 탭순서

            #region 1. 발주서인쇄

            //발주서 도장이미지파일 지정
            btnSeal.Tag = m_cfgForm.GetValue("발주서인쇄_도장파일경로", "");
            // chkSeal must be loaded before Image_Fresh below, which only warns about a missing
            // seal file when this box is checked.
            m_helper.LoadSettingCheckBox(chkSeal, "발주서인쇄_도장인쇄");
            m_helper.LoadSettingComboBox(cmbSealKind, "발주서인쇄_도장종류", "0");
            // cmbSealKind is enabled only while seal printing is on, and chkSeal_SelectionChanged
            // applies the same rule later.
            if (chkSeal.IsChecked == true)
            {
                cmbSealKind.IsEnabled = true;
            }
            else
            {
                cmbSealKind.IsEnabled = false;
            }

            // The seal size is free text with "1.8" as its default; IsChanged tracks it through
            // IsModified and SavePrintSettings stores the text as typed.
            txtSealSize.Text = m_cfgForm.GetValue("발주서인쇄_도장사이즈", "1.8");

            // Reads the same stored path again to show the seal image; an empty path leaves
            // imgSeal empty.
            Image_Fresh(imgSeal, m_cfgForm.GetValue("발주서인쇄_도장파일경로", ""));

            // Each radio default is the Tag value of the button to check when nothing is stored,
            // here a date format string.
            m_helper.LoadSettingRadioButton(m_DateRadioArr, "발주서인쇄_일자설정", "yyyy-MM-dd");
            m_helper.LoadSettingRadioButton(m_TitleRadioArr, "발주서인쇄_제목설정", "발주서");

            m_helper.LoadSettingRadioButton(m_VatRadioArr, "발주서인쇄_부가세설정", "부가세포함");  //Default:부가세포함

            // The preview follows the VAT choice: type 1 shows separate VAT and total columns
            // under a supply-amount header, and types 2 and 3 hide both columns and relabel the
            // amount column.
            if (radioVatType1.IsChecked == true)
            {
                dataGrid_print.Columns["sup_amt"].Header = "공급가액";
                dataGrid_print.Columns["vat"].Visible = true;
                dataGrid_print.Columns["tot_amt"].Visible = true;
            }
            else if (radioVatType2.IsChecked == true || radioVatType3.IsChecked == true)
            {
                dataGrid_print.Columns["sup_amt"].Header = "금액";
                dataGrid_print.Columns["vat"].Visible = false;
                dataGrid_print.Columns["tot_amt"].Visible = false;
            }

            // UpdateLayout and RefreshData make the preview redraw at once with the new header and
            // column visibility.
            this.dataGrid_print.UpdateLayout();
            this.dataGrid_print.RefreshData();

            // txtTitle is editable only for the custom-title radio, so it starts disabled when the
            // stored choice is the default title or nothing is stored, as in RadioTitle_Click.
            if (m_cfgForm.GetValue("발주서인쇄_제목설정", "발주서") == "발주서")
            {
                txtTitle.IsEnabled = false;
            }

            // The custom title text is loaded directly here. SavePrintSettings writes it through
            // SaveSettingTextBox, and IsChanged uses the box's IsModified flag.
            txtTitle.Text = m_cfgForm.GetValue("발주서인쇄_제목텍스트", "");
            // true is the default when nothing is stored, so printing starts out using the login
            // office.
            m_helper.LoadSettingCheckBox(chkIsUserOffice, "발주서인쇄_로그인사업장", true);
            int userOffice = Int32.Parse(m_cfgForm.GetValue("발주서인쇄_사업장설정", GVar.LoginUser.OfficeCode.ToString()));

            // The office list comes from OfficesTable with argument 1 when the offices-director
            // add-on is on and 0 when it is off; it must be filled before the saved office is
            // selected below.
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 1));
            }
            else
            {
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 0));
            }
            
            // The saved office is selected, with the login office code as the default when nothing
            // is stored.
            m_helper.LoadSettingComboBox(cmbOffice, "발주서인쇄_사업장설정", GVar.LoginUser.OfficeCode.ToString());

            // When printing uses the login office, the office combo is disabled but keeps its
            // saved value; chkIsUserOffice_Click toggles the same state.
            if (chkIsUserOffice.IsChecked == true)
            {
                cmbOffice.IsEnabled = false;
            }

            // This and the checkboxes that follow default to printed, apart from the explicit
            // false defaults further down.
            m_helper.LoadSettingCheckBox(chkPrintEstiNum, "발주서인쇄_견적번호인쇄", true);

            m_helper.LoadSettingCheckBox(chkPrintNorm, "발주서인쇄_규격인쇄", true);
            
            m_helper.LoadSettingCheckBox(chkPrintCode, "발주서인쇄_코드인쇄", true);
            // cmbPrintCode holds "0" or "1" from the list built in InitControls, and it is enabled
            // only while code printing is checked.
            m_helper.LoadSettingComboBox(cmbPrintCode, "발주서인쇄_코드설정", "0");
            if (chkPrintCode.IsChecked == true)
            {
                cmbPrintCode.IsEnabled = true;
            }
            else
            {
                cmbPrintCode.IsEnabled = false;
            }

            m_helper.LoadSettingCheckBox(chkPrintProvider, "발주서인쇄_공급자정보인쇄", true);
            
            m_helper.LoadSettingCheckBox(chkPrintTotal, "발주서인쇄_합계인쇄", true);
            
            m_helper.LoadSettingCheckBox(chkPrintDeliveryDate, "발주서인쇄_납품예정일인쇄", true);

            // This checkbox controls whether cmbConvertBox is enabled, but that combo's items are
            // only set just below, before the saved choice is applied to it.
            m_helper.LoadSettingCheckBox(chkConvertBox, "발주서인쇄_수량을박스낱개로", false);
            if (chkConvertBox.IsChecked == true)
            {
                cmbConvertBox.IsEnabled = true;
            }
            else
            {
                cmbConvertBox.IsEnabled = false;
            }

            // The three display modes keep the keys 0 to 2 in both lists; only the labels change
            // with the bowl unit, so a saved choice means the same mode either way.
            List<KeyValuePair<int, string>> arConverBoxList = new List<KeyValuePair<int, string>>();
            if (GVar.IsBowlUse == true)
            {
                arConverBoxList.Add(new KeyValuePair<int, string>(0, "박스/볼/낱개"));
                arConverBoxList.Add(new KeyValuePair<int, string>(1, "박스/볼/낱개(총수량)"));
                arConverBoxList.Add(new KeyValuePair<int, string>(2, "박스/볼/낱개(낱개0 미표기)"));
            }
            else
            {
                arConverBoxList.Add(new KeyValuePair<int, string>(0, "박스/낱개"));
                arConverBoxList.Add(new KeyValuePair<int, string>(1, "박스/낱개(총수량)"));
                arConverBoxList.Add(new KeyValuePair<int, string>(2, "박스/낱개(낱개0 미표기)"));
            }
            cmbConvertBox.ItemsSource = arConverBoxList;
            // Applied after ItemsSource is set so that the stored key can find a matching item.
            m_helper.LoadSettingComboBox(cmbConvertBox, "발주서인쇄_수량표시type", "0");

            m_helper.LoadSettingCheckBox(chkPrintConsignee, "발주서인쇄_배송정보인쇄", false);
            
            m_helper.LoadSettingCheckBox(chkPrintPriceAmt, "발주서인쇄_단가금액인쇄", true);

            m_helper.LoadSettingCheckBox(chkRefer, "발주서인쇄_참조인쇄");

            //주문비고인쇄
            m_helper.LoadSettingCheckBox(chkPrintRemarks, "발주서인쇄_주문비고인쇄");

            if (chkRefer.IsChecked == true)
            {
                txtRefer.IsEnabled = true;
            }
            else
            {
                txtRefer.IsEnabled = false;
            }
            txtRefer.Text = m_cfgForm.GetValue("발주서인쇄_참조텍스트", "");

            // txtMungu falls back to a fixed sentence when nothing is stored.
            txtMungu.Text = m_cfgForm.GetValue("발주서인쇄_발주문구", "아래와 같이 발주합니다.");

            //폰트크기...
            int arFontSize = Int32.Parse(m_cfgForm.GetValue("발주서인쇄_폰트크기", "8"));

            // The font sizes offered are 8 through 12, from arI 0 to 4 plus 8.
            List<KeyValuePair<int, int>> arFontList = new List<KeyValuePair<int, int>>();
            for (int arI = 0; arI < 5; arI++)
            {
                arFontList.Add(new KeyValuePair<int, int>(arI + 8, arI + 8));
            }

            cmbFontSize.ItemsSource = arFontList;
            // Selects the stored size, with 8 as the default.
            m_helper.LoadSettingComboBox(cmbFontSize, "발주서인쇄_폰트크기", "8");

            //발주서 인쇄 그리드

            dataGrid_print.SetMjStyle(m_cfgGrid, this,
                MjDataGrid.MjDataGridStyle.VIEW);

            //발주서 인쇄 - 컬럼 폭
            for (int arI = 0; arI < dataGrid_print.Columns.Count; arI++)
            {
                // Widths are restored by column position from keys with the suffixes 1 to N and a
                // default of 100, after SetMjStyle has applied the grid style; for example, the
                // fourth column reads suffix 4.
                dataGrid_print.Columns[arI].Width = Double.Parse(m_cfgForm.GetValue("발주서_칼럼길이" + (arI + 1).ToString(), "100"));
            }

            // The Allalor controls are only loaded with the add-on, because m_AllalorPrintRadioArr
            // is null without it; chkAlwaysAsk disables both language radios while it is checked.
            if (GVar.ConfigDB.AddonAllalor)
            {
                m_helper.LoadSettingCheckBox(chkAlwaysAsk, "발주서인쇄_무토매번묻기");

                //매번묻기 체크시 비활성, 체크해제시 활성화
                if (chkAlwaysAsk.IsChecked == true)
                {
                    radioOrderKr.IsEnabled = false;
                    radioOrderEng.IsEnabled = false;
                }
                else
                {
                    radioOrderKr.IsEnabled = true;
                    radioOrderEng.IsEnabled = true;
                }

                // The default checks the radio whose Tag matches the stored default text.
                m_helper.LoadSettingRadioButton(m_AllalorPrintRadioArr, "발주서인쇄_무토발주서", "한글발주서");

                m_helper.LoadSettingCheckBox(chkOrderNewYn, "발주서인쇄_신규발주서출력");
            }

            #endregion 1. 발주서인쇄

            #region 2. 기타설정

            // These two checkboxes pass GVar.ConfigDB as the settings store instead of the form
            // config, and SaveSettings passes the same store, so each one loads and saves in the
            // same place.
            m_helper.LoadSettingCheckBox(chkAndroidChargecode, "천3S_수발주담당자를처리자로등록", true, GVar.ConfigDB);

            //2-1. 합계금액숨김
            m_helper.LoadSettingCheckBox(chkTotalPriceHide, "합계금액숨김", true, GVar.ConfigDB);

            //2-2. 수주등록매입가바로적용
            m_helper.LoadSettingCheckBox(chkAutoBuyPrice, "수주등록매입가바로적용", false);

            //3-2. 은행계좌 선택
            if (GVar.Db.DbUser == "welnenia99" ||
                GVar.Db.DbUser == "dalvalia" ||
                GVar.Db.DbUser == "prinelor")
            {
                if (m_bizMode == BizMode.SALE)
                {
                    // Default key "0" when nothing is stored; cmbBanks only has items when
                    // InitControls ran the bank query under the same condition.
                    m_helper.LoadSettingComboBox(cmbBanks, "굿텍_은행계좌선택", "0");
                }
            }

            #endregion 2. 기타설정

            #region 3. 엑셀인쇄

            //3-1. 엑셀인쇄 - 거래처약칭인쇄
            m_helper.LoadSettingCheckBox(chkPrintComplias, "발주서인쇄_거래처약칭인쇄");

            //3-2. 엑셀인쇄 - 품목라인수
            int arProdLine = Int32.Parse(m_cfgForm.GetValue("발주서인쇄_상품라인수", "20"));

            // The line counts offered are 15 through 20, from arI 0 to 5 plus 15, with 20 as the
            // default.
            List<KeyValuePair<int, int>> arLineList = new List<KeyValuePair<int, int>>();
            for (int arI = 0; arI < 6; arI++)
            {
                arLineList.Add(new KeyValuePair<int, int>(arI + 15, arI + 15));
            }

            cmbProdLine.ItemsSource = arLineList;
            // Applied after ItemsSource so that the stored count can match an item.
            m_helper.LoadSettingComboBox(cmbProdLine, "발주서인쇄_상품라인수", "20");
            
            //3-3. 엑셀인쇄 - 비고항목
            List<KeyValuePair<int, string>> arRemarkType = new List<KeyValuePair<int, string>>();
            // Remark types keyed 0 and 1, with their labels taken from resources.
            arRemarkType.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str01956));
            arRemarkType.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str00106));
            cmbRemarkType.ItemsSource = arRemarkType;
            m_helper.LoadSettingComboBox(cmbRemarkType, "발주서인쇄_비고종류", "0");

            //수주서 인쇄 - 주문비고 배송메모 모두 인쇄
            if (m_bizMode == BizMode.SALE)
            {
                // Loaded only in SALE, in line with the SALE-only compare in IsChanged and the
                // SALE-only save in SavePrintSettings.
                m_helper.LoadSettingCheckBox(chkSalePrintRemarkAll, "수주서인쇄_주문비고배송메모_모두_인쇄");
            }

            //담당자 인쇄
            m_helper.LoadSettingCheckBox(chkPrintfbEmployee, "발주서인쇄_담당자인쇄", false);

            //완납처리 미납 처리
            m_helper.LoadSettingCheckBox(chkNoExportSelRows, "선택자료만일괄미납");

            //전표비고처리
            m_helper.LoadSettingComboBoxIndex(cmbRemarksType, "완납시전표비고처리");

            #endregion 3. 엑셀인쇄
        }

        /// <summary>
        /// 변경여부
        /// </summary>
        private bool IsChanged()
        {
            // Returns true at the first control that differs from its loaded baseline, checking in
            // a fixed order, so the later checks, including the printer warning and the
            // PrinterName update, only run when nothing earlier differs. A (bool) cast throws if a
            // Tag is null, so this must only run after LoadSettings.
            if ((bool)this.chkTabStop_OrderDate.Tag != chkTabStop_OrderDate.IsChecked)
            {
                return true;
            }
            if ((bool)this.chkTabStop_DlivDate.Tag != chkTabStop_DlivDate.IsChecked)
            {
                return true;
            }
            if ((bool)this.chkTabStop_Project.Tag != chkTabStop_Project.IsChecked)
            {
                return true;
            }
            if ((bool)this.chkTabStop_Charge.Tag != chkTabStop_Charge.IsChecked)
            {
                return true;
            }
            if ((bool)this.chkTabStop_Bigo.Tag != chkTabStop_Bigo.IsChecked)
            {
                return true;
            }
            if ((bool)this.chkTabStop_ConsigneeName.Tag != chkTabStop_ConsigneeName.IsChecked)
            {
                return true;
            }
            if ((bool)this.chkTabStop_TrackingNumber.Tag != chkTabStop_TrackingNumber.IsChecked)
            {
                return true;
            }
            if ((bool)this.chkTabStop_ConsigneeTelno.Tag != chkTabStop_ConsigneeTelno.IsChecked)
            {
                return true;
            }
            if ((bool)this.chkTabStop_ConsigneeHpno.Tag != chkTabStop_ConsigneeHpno.IsChecked)
            {
                return true;
            }
            if ((bool)this.chkTabStop_ConsigneeZipcode.Tag != chkTabStop_ConsigneeZipcode.IsChecked)
            {
                return true;
            }
            if ((bool)this.chkTabStop_ConsigneeAddr.Tag != chkTabStop_ConsigneeAddr.IsChecked)
            {
                return true;
            }
            if ((bool)this.chkTabStop_TransportMsg.Tag != chkTabStop_TransportMsg.IsChecked)
            {
                return true;
            }
            // Tab-order edits show up as a Modified state on the first row of m_dtTableTabStop; an
            // empty table would make this index fail.
            if (m_dtTableTabStop.Rows[0].RowState == System.Data.DataRowState.Modified)
            {
                return true;
            }
            if ((bool)this.chkMultiSelFocus.Tag != chkMultiSelFocus.IsChecked)
            {
                return true;
            }
            if ((bool)this.chkViewStock.Tag != chkViewStock.IsChecked)
            {
                return true;
            }
            // Index-based combos keep an int baseline in Tag and are compared by SelectedIndex.
            if ((int)cmbStoreHouseType.Tag != cmbStoreHouseType.SelectedIndex)
            {
                return true;
            }
            if ((bool)this.chkCustClear.Tag != chkCustClear.IsChecked)
            {
                return true;
            }
            if ((bool)this.chkFindKeepCust.Tag != chkFindKeepCust.IsChecked)
            {
                return true;
            }
            if ((bool)this.chkKeepFindWin.Tag != chkKeepFindWin.IsChecked)
            {
                return true;
            }
            if ((bool)this.chkExportSelRows.Tag != chkExportSelRows.IsChecked)
            {
                return true;
            }
            if ((int)cmbDefOrdstate.Tag != cmbDefOrdstate.SelectedIndex)
            {
                return true;
            }

            // Value-based combos are compared as strings; SelectedValue.ToString() needs a
            // selection, so these combos must have one by this point.
            if (cmbOrdstate2.Tag.ToString() != cmbOrdstate2.SelectedValue.ToString())
            {
                return true;
            }

            if ((bool)this.chkReorderAlert.Tag != chkReorderAlert.IsChecked)
            {
                return true;
            }
            if ((bool)this.chkDelivDate.Tag != chkDelivDate.IsChecked)
            {
                return true;
            }
            if ((bool)this.chkPNameAlert.Tag != chkPNameAlert.IsChecked)
            {
                return true;
            }
            if ((bool)this.chkPrtOrdInfo.Tag != chkPrtOrdInfo.IsChecked)
            {
                return true;
            }
            if ((bool)this.chkZeroQty.Tag != chkZeroQty.IsChecked)
            {
                return true;
            }
            if ((bool)this.chkDeliveryView.Tag != chkDeliveryView.IsChecked)
            {
                return true;
            }
            if ((bool)this.chkConnectCustomer.Tag != chkConnectCustomer.IsChecked)
            {
                return true;
            }
            if ((bool)this.chkExcelAddDeliveryInfo.Tag != chkExcelAddDeliveryInfo.IsChecked)
            {
                return true;
            }
            if ((bool)this.chkUseDeliveryMsg.Tag != chkUseDeliveryMsg.IsChecked)
            {
                return true;
            }
            if ((bool)this.chkProfitPrice.Tag != chkProfitPrice.IsChecked)
            {
                return true;
            }
            if ((bool)this.chkUseReportHeader.Tag != chkUseReportHeader.IsChecked)
            {
                return true;
            }
            if ((int)cmbSort.Tag != cmbSort.SelectedIndex)
            {
                return true;
            }

            //발주서 도장이미지파일 경로
            if ((bool)this.chkSeal.Tag != chkSeal.IsChecked)
            {
                return true;
            }
            // The seal path is compared with the stored key rather than with a Tag baseline,
            // because btnSeal.Tag is itself the value the seal button changes.
            if (m_cfgForm.GetValue("발주서인쇄_도장파일경로", "").ToString() != btnSeal.Tag.ToString())
            {
                return true;
            }
            // Text boxes are judged by their IsModified flag rather than by comparing them with
            // the stored text.
            if (txtSealSize.IsModified)
            {
                return true;
            }
            if (cmbSealKind.Tag.ToString() != cmbSealKind.SelectedValue.ToString())
            {
                return true;
            }

            // Radio groups compare the stored string, using the same default LoadSettings used,
            // with the checked button's Tag; with nothing stored, a checked button tagged
            // yyyy-MM-dd counts as unchanged.
            if (m_cfgForm.GetValue("발주서인쇄_일자설정", "yyyy-MM-dd") != ControlsUtil.GetCheckedRadioButtonTag(m_DateRadioArr))
            {
                return true;
            }
            if (m_cfgForm.GetValue("발주서인쇄_제목설정", "발주서") != ControlsUtil.GetCheckedRadioButtonTag(m_TitleRadioArr))
            {
                return true;
            }
            if (m_cfgForm.GetValue("발주서인쇄_부가세설정", "부가세포함") != ControlsUtil.GetCheckedRadioButtonTag(m_VatRadioArr))
            {
                return true;
            }

            if (txtTitle.IsModified)
            {
                return true;
            }
            if ((bool)chkIsUserOffice.Tag != chkIsUserOffice.IsChecked)
            {
                return true;
            }
            if (cmbOffice.Tag.ToString() != cmbOffice.SelectedValue.ToString())
            {
                return true;
            }
            if (cmbPrintCode.Tag.ToString() != cmbPrintCode.SelectedValue.ToString())
            {
                return true;
            }
            if ((bool)chkPrintEstiNum.Tag != chkPrintEstiNum.IsChecked)
            {
                return true;
            }

            // An empty printer text stops the comparison with a warning and reports no change, so
            // no save happens without a printer.
            if (cmbPrinter.Text.ToString().Trim() == string.Empty)
            {
                System.Windows.MessageBox.Show(Properties.Resources.Str06907, Properties.Resources.Str01055);
                return false;
            }

            // The printer choice itself only counts as a change in BUY mode.
            if (m_bizMode == BizMode.BUY)
            {
                if (Convert.ToString(cmbPrinter.Tag) != Convert.ToString(cmbPrinter.SelectedValue))
                {
                    return true;
                }
            }

            // PrinterName is refreshed from the combo text only when none of the checks above
            // found a difference.
            PrinterName = cmbPrinter.Text.ToString();

            if ((bool)this.chkPrintNorm.Tag != chkPrintNorm.IsChecked)
            {
                return true;
            }
            if ((bool)chkPrintCode.Tag != chkPrintCode.IsChecked)
            {
                return true;
            }
            if ((bool)this.chkPrintProvider.Tag != chkPrintProvider.IsChecked)
            {
                return true;
            }
            if ((bool)this.chkPrintTotal.Tag != chkPrintTotal.IsChecked)
            {
                return true;
            }
            if ((bool)this.chkPrintDeliveryDate.Tag != chkPrintDeliveryDate.IsChecked)
            {
                return true;
            }
            if ((bool)this.chkConvertBox.Tag != chkConvertBox.IsChecked)
            {
                return true;
            }
            if (cmbConvertBox.Tag.ToString() != cmbConvertBox.SelectedValue.ToString())
            {
                return true;
            }
            if ((bool)chkPrintConsignee.Tag != chkPrintConsignee.IsChecked)
            {
                return true;
            }
            if ((bool)this.chkPrintPriceAmt.Tag != chkPrintPriceAmt.IsChecked)
            {
                return true;
            }
            if ((bool)this.chkRefer.Tag != chkRefer.IsChecked)
            {
                return true;
            }
            if ((bool)this.chkPrintRemarks.Tag != chkPrintRemarks.IsChecked)
            {
                return true;
            }
            if (txtRefer.IsModified)
            {
                return true;
            }
            if (txtMungu.IsModified)
            {
                return true;
            }

            if (this.cmbFontSize.Tag.ToString() != cmbFontSize.SelectedValue.ToString())
            {
                return true;
            }

            //발주서인쇄 - 폭 넓이
            for (int arI = 0; arI < dataGrid_print.Columns.Count; arI++)
            {
                // Each width is compared as the stored string against ActualWidth.ToString(): a
                // stored "100" matches a 100-pixel column, while a resize to 100.5 counts as a
                // change. With no stored keys, "100" is used for every column.
                if (m_cfgForm.GetValue("발주서_칼럼길이" + (arI + 1).ToString(), "100") != dataGrid_print.Columns[arI].ActualWidth.ToString())
                {
                    return true;
                }
            }

            // Allalor controls are only loaded under this flag, so they are only compared under it.
            if (GVar.ConfigDB.AddonAllalor)
            {
                //매번묻기
                if ((bool)chkAlwaysAsk.Tag != chkAlwaysAsk.IsChecked)
                {
                    // Compared only under the add-on flag, matching where these controls are
                    // loaded.
                    return true;
                }

                if (m_cfgForm.GetValue("발주서인쇄_무토발주서", "한글발주서") != ControlsUtil.GetCheckedRadioButtonTag(m_AllalorPrintRadioArr))
                {
                    return true;
                }

                if ((bool)chkOrderNewYn.Tag != chkOrderNewYn.IsChecked)
                {
                    return true;
                }
            }

            if ((bool)this.chkAndroidChargecode.Tag != chkAndroidChargecode.IsChecked)
            {
                return true;
            }
            if ((bool)this.chkTotalPriceHide.Tag != chkTotalPriceHide.IsChecked)
            {
                return true;
            }
            if ((bool)this.chkAutoBuyPrice.Tag != chkAutoBuyPrice.IsChecked)
            {
                return true;
            }

            // Compared only for the same database users and the same mode in which the bank combo
            // was filled.
            if (GVar.Db.DbUser == "welnenia99" ||
                GVar.Db.DbUser == "dalvalia" ||
                GVar.Db.DbUser == "prinelor")
            {
                if (m_bizMode == BizMode.SALE)
                {
                    if (cmbBanks.Tag.ToString() != cmbBanks.SelectedValue.ToString())
                    {
                        return true;
                    }
                }
            }

            if ((bool)this.chkPrintComplias.Tag != chkPrintComplias.IsChecked)
            {
                return true;
            }
            if (cmbProdLine.Tag.ToString() != cmbProdLine.SelectedValue.ToString())
            {
                return true;
            }

            if (cmbRemarkType.Tag.ToString() != cmbRemarkType.SelectedValue.ToString())
            {
                return true;
            }
            // chkSalePrintRemarkAll is compared only in SALE, as it is loaded and saved only in
            // SALE.
            if (m_bizMode == BizMode.SALE)
            {
                if ((bool)this.chkSalePrintRemarkAll.Tag != chkSalePrintRemarkAll.IsChecked)
                {
                    return true;
                }
            }

            //담당자 인쇄
            if ((bool)this.chkPrintfbEmployee.Tag != chkPrintfbEmployee.IsChecked)
            {
                return true;
            }

            //선택자료 미납 처리
            if ((bool)this.chkNoExportSelRows.Tag != chkNoExportSelRows.IsChecked)
            {
                return true;
            }

            //전표완납비고처리
            if((int)cmbRemarksType.Tag != cmbRemarksType.SelectedIndex)
            {
                return true;
            }
            // No control differs from its baseline.
            return false;
        }

        /// <summary>
        /// 변경값 검증
        /// </summary>
        private bool IsValid()
        {
            // Always returns true, so SaveSettings never stops at its validity check.
            return true;
        }

        /// <summary>
        /// 설정값 저장
        /// </summary>
        private bool SaveSettings()
        {
            //0. 유효성 체크
            if (IsValid() == false)
            {
                return false;
            }

            #region 0. 컬럼 탭순서

            //0.0. TABSTOP 정보를 콤보박스에서 사용하기 쉽게 변환해서 콤보박스에 표시
            m_helper.SaveSettingCheckBox(chkTabStop_OrderDate, "TabStop_주문일자");
            // Each SaveSetting call uses the same key as its LoadSetting partner; a key spelled
            // differently on one side would load one value and save another.
            m_helper.SaveSettingCheckBox(chkTabStop_DlivDate, "TabStop_납품예정일");
            m_helper.SaveSettingCheckBox(chkTabStop_Project, "TabStop_프로젝트");
            m_helper.SaveSettingCheckBox(chkTabStop_Charge, "TabStop_담당자");
            m_helper.SaveSettingCheckBox(chkTabStop_Bigo, "TabStop_주문비고");
            m_helper.SaveSettingCheckBox(chkTabStop_ConsigneeName, "TabStop_받는사람");
            m_helper.SaveSettingCheckBox(chkTabStop_TrackingNumber, "TabStop_운송장번호");
            m_helper.SaveSettingCheckBox(chkTabStop_ConsigneeTelno, "TabStop_전화번호");
            m_helper.SaveSettingCheckBox(chkTabStop_ConsigneeHpno, "TabStop_휴대전화");
            m_helper.SaveSettingCheckBox(chkTabStop_ConsigneeZipcode, "TabStop_우편번호");
            m_helper.SaveSettingCheckBox(chkTabStop_ConsigneeAddr, "TabStop_배송지주소");
            m_helper.SaveSettingCheckBox(chkTabStop_TransportMsg, "TabStop_배송메모");
            // 추가 완료 2015.02.27

            //0.1. dataGrid에 등록할 때 기준 탭순서. dataGrid가 dataTabletableTabStop에 변경사항 저장할때 호출됨
            m_helper.SaveSettingColumnTabStop(m_dtTableTabStop, "MainGrid_TabStop");

            //0.2. 다중등록 후 새 줄로 포커스가기
            m_helper.SaveSettingCheckBox(chkMultiSelFocus, "발주서_다중등록후새줄포커스");

            //0.4. 재고보기
            m_helper.SaveSettingCheckBox(chkViewStock, "기본창고_재고보기");
            // Saves SelectedIndex, matching the index-based load.
            m_helper.SaveSettingComboBoxIndex(cmbStoreHouseType, "재고보기_창고구분");
            m_helper.SaveSettingCheckBox(chkCustClear, "거래처변경시_새전표");
            m_helper.SaveSettingCheckBox(chkFindKeepCust, "전표검색거래처유지");
            m_helper.SaveSettingCheckBox(chkKeepFindWin, "검색창유지");
            m_helper.SaveSettingCheckBox(chkExportSelRows, "선택자료만일괄완납");
            m_helper.SaveSettingComboBoxIndex(cmbDefOrdstate, "기본주문상태");

            //완납시진행상태
            m_helper.SaveSettingComboBox(cmbOrdstate2, "완납시진행상태");

            //0.5. 중복발주알림
            m_helper.SaveSettingCheckBox(chkReorderAlert, "중복발주알림");

            //0.6. 납품예정일 유지
            m_helper.SaveSettingCheckBox(chkDelivDate, "납품예정일유지");

            //0.7. 수주상품중복알림
            m_helper.SaveSettingCheckBox(chkPNameAlert, "수주상품중복알림");

            // Written to GVar.ConfigDB, the same store it was loaded from.
            m_helper.SaveSettingCheckBox(chkAndroidChargecode, "천3S_수발주담당자를처리자로등록", GVar.ConfigDB);

            //2.1 합계금액숨김
            m_helper.SaveSettingCheckBox(chkTotalPriceHide, "합계금액숨김", GVar.ConfigDB);

            //2.3 수주등록매입가바로적용
            m_helper.SaveSettingCheckBox(chkAutoBuyPrice, "수주등록매입가바로적용");

            // Besides the form config, this choice is also copied into
            // Properties.Settings.Default.Printer_OrdInfo.
            m_helper.SaveSettingCheckBox(chkPrtOrdInfo, "수주서인쇄_수주정보출력안함");
            //수주서인쇄 - 수주정보 출력안함 설정변경시 8세대 수주서 인쇄에 변경내용 반영
            J3Main.Properties.Settings.Default.Printer_OrdInfo = chkPrtOrdInfo.IsChecked.Value;

            //수량 0개 완납처리
            m_helper.SaveSettingCheckBox(chkZeroQty, "수량0개완납처리");

            //0.10. 수주납품내역조회
            m_helper.SaveSettingCheckBox(chkDeliveryView, "수주납품내역조회");

            //0.11. 거래처배송정보연동
            m_helper.SaveSettingCheckBox(chkConnectCustomer, "거래처배송정보연동");

            //0.12. 수주정보 연동 파일생성 시 배송정보 추가
            m_helper.SaveSettingCheckBox(chkExcelAddDeliveryInfo, "수주등록_엑셀내보내기_배송정보추가");

            m_helper.SaveSettingCheckBox(chkUseDeliveryMsg, "수주등록_배송처리시확인메시지");

            //수주등록 이익률 단가 기준 계산
            m_helper.SaveSettingCheckBox(chkProfitPrice, "수발주등록_이익률_단가기준_계산");

            //수주등록 수주정보 첫장보기
            m_helper.SaveSettingCheckBox(chkUseReportHeader, "수주등록_수주정보첫장보기");

            // Index-based, like its load.
            m_helper.SaveSettingComboBoxIndex(cmbSort, "수발주인쇄순서");

            //담당자 인쇄
            m_helper.SaveSettingCheckBox(chkPrintfbEmployee, "발주서인쇄_담당자인쇄");

            //선택자료 미납 처리
            m_helper.SaveSettingCheckBox(chkNoExportSelRows, "선택자료만일괄미납");

            //전표비고처리
            m_helper.SaveSettingComboBoxIndex(cmbRemarksType, "완납시전표비고처리");
            #endregion 0. 컬럼 탭순서

            // The print options are written by SavePrintSettings, and its result is not checked.
            SavePrintSettings();

            //3-2. 은행계좌 선택
            if (GVar.Db.DbUser == "welnenia99" || GVar.Db.DbUser == "dalvalia" || GVar.Db.DbUser == "prinelor")
            {
                if (m_bizMode == BizMode.SALE)
                {
                  // Saved under the same user and mode condition under which it was loaded.
                  m_helper.SaveSettingComboBox(cmbBanks, "굿텍_은행계좌선택");
                }
            }

            // Reached once every key is written; only IsValid can make this method return false.
            return true;
        }

        /// <summary>
        /// 출력설정 저장
        /// </summary>
        private bool SavePrintSettings()
        {
            #region 2. 출력설정

            //발주서 도장이미지파일 경로
            m_helper.SaveSettingCheckBox(chkSeal, "발주서인쇄_도장인쇄");

            // The path written is the button Tag, so a deleted seal clears it.
            m_cfgForm.SetValue("발주서인쇄_도장파일경로", Convert.ToString(btnSeal.Tag));
            // The seal-kind key and the seal checkbox are saved in both modes.
            m_helper.SaveSettingComboBox(cmbSealKind, "발주서인쇄_도장종류");
            // Stored exactly as typed, with no number check.
            m_cfgForm.SetValue("발주서인쇄_도장사이즈", txtSealSize.Text.ToString());

            m_helper.SaveSettingCheckBox(chkIsUserOffice, "발주서인쇄_로그인사업장");
            m_helper.SaveSettingComboBox(cmbOffice, "발주서인쇄_사업장설정");

            m_helper.SaveSettingComboBox(cmbPrintCode, "발주서인쇄_코드설정");

            m_helper.SaveSettingComboBox(cmbFontSize, "발주서인쇄_폰트크기");

            //발주서인쇄 출력 체크박스
            m_helper.SaveSettingCheckBox(chkPrintEstiNum, "발주서인쇄_견적번호인쇄");
            m_helper.SaveSettingCheckBox(chkPrintNorm, "발주서인쇄_규격인쇄");
            m_helper.SaveSettingCheckBox(chkPrintCode, "발주서인쇄_코드인쇄");
            m_helper.SaveSettingCheckBox(chkPrintProvider, "발주서인쇄_공급자정보인쇄");
            m_helper.SaveSettingCheckBox(chkPrintTotal, "발주서인쇄_합계인쇄");
            m_helper.SaveSettingCheckBox(chkPrintDeliveryDate, "발주서인쇄_납품예정일인쇄");


            // The printer is saved in both modes, even though IsChanged only compares it in BUY.
            m_helper.SaveSettingComboBox(cmbPrinter, "발주서_프린터설정");

            m_helper.SaveSettingCheckBox(chkConvertBox, "발주서인쇄_수량을박스낱개로");
            m_helper.SaveSettingComboBox(cmbConvertBox, "발주서인쇄_수량표시type");

            m_helper.SaveSettingCheckBox(chkPrintConsignee, "발주서인쇄_배송정보인쇄");
            
            m_helper.SaveSettingCheckBox(chkPrintPriceAmt, "발주서인쇄_단가금액인쇄");

            m_helper.SaveSettingCheckBox(chkRefer, "발주서인쇄_참조인쇄");
            m_helper.SaveSettingCheckBox(chkPrintRemarks, "발주서인쇄_주문비고인쇄");
            // The reference text is saved whether or not chkRefer has the box enabled.
            m_helper.SaveSettingTextBox(txtRefer, "발주서인쇄_참조텍스트");

            // Each radio group saves the Tag of its checked button, the same value IsChanged
            // compares against.
            m_helper.SaveSettingRadioButton(m_DateRadioArr, "발주서인쇄_일자설정");
            m_helper.SaveSettingRadioButton(m_TitleRadioArr, "발주서인쇄_제목설정");
            m_helper.SaveSettingRadioButton(m_VatRadioArr, "발주서인쇄_부가세설정");

            m_helper.SaveSettingTextBox(txtTitle, "발주서인쇄_제목텍스트");

            m_helper.SaveSettingTextBox(txtMungu, "발주서인쇄_발주문구");

            //발주서 인쇄
            dataGrid_print.MjSaveLayout();

            // 데이터 그리드 저장 초기화가 안될시 로그인 그리드 저장 무시
            if (dataGrid_print.m_bGridInited == false)
            {
                //발주서인쇄 - 폭 넓이
                for (int arI = 0; arI < dataGrid_print.Columns.Count; arI++)
                {
                    // Per-index widths are only written when the grid's layout saving is not
                    // initialised. A width of 5 or less is stored as 0, so 3.5 becomes "0" while
                    // 120 stays "120".
                    double arColumnWidth = dataGrid_print.Columns[arI].ActualWidth;
                    if (arColumnWidth <= 5)
                    {
                        arColumnWidth = 0;
                    }

                    m_cfgForm.SetValue("발주서_칼럼길이" + (arI + 1).ToString(), arColumnWidth.ToString());
                }
            }
            else
            {
                //컬럼개수만큼...
                for (int arI = 0; arI < dataGrid_print.Columns.Count; arI++)
                {
                    // With layout saving initialised, the per-index keys are removed instead, one
                    // per current column, as Window_Closing also does.
                    m_cfgForm.DeleteKey("발주서_칼럼길이" + (arI + 1).ToString());
                }
            }

            // The Allalor keys are only written with the add-on, because m_AllalorPrintRadioArr is
            // null without it.
            if (GVar.ConfigDB.AddonAllalor)
            {
                m_helper.SaveSettingCheckBox(chkAlwaysAsk, "발주서인쇄_무토매번묻기");
                m_helper.SaveSettingRadioButton(m_AllalorPrintRadioArr, "발주서인쇄_무토발주서");
                m_helper.SaveSettingCheckBox(chkOrderNewYn, "발주서인쇄_신규발주서출력");
            }
            #endregion 2. 출력설정

            #region 인쇄설정

            //3.0. 엑셀인쇄 - 거래처약칭인쇄
            m_helper.SaveSettingCheckBox(chkPrintComplias, "발주서인쇄_거래처약칭인쇄");

            //3.1. 엑셀인쇄 - 품목라인수
            m_helper.SaveSettingComboBox(cmbProdLine, "발주서인쇄_상품라인수");

            //3.2. 엑셀인쇄 - 비고항목
            m_helper.SaveSettingComboBox(cmbRemarkType, "발주서인쇄_비고종류");

            //수주서 인쇄 - 주문비고 배송메모 모두 인쇄
            if (m_bizMode == BizMode.SALE)
            {
                m_helper.SaveSettingCheckBox(chkSalePrintRemarkAll, "수주서인쇄_주문비고배송메모_모두_인쇄");
            }

            #endregion 인쇄설정

            // Every path returns true.
            return true;
        }

        /// <summary>
        /// 도장
        /// </summary>
        private void btnSeal_Click(object sender, RoutedEventArgs e)
        {
            // Opens the seal popup modally and acts only on an OK result.
            SealSavePopUpWindow win = new SealSavePopUpWindow(4);

            win.Owner = this;
            win.ShowDialog();

            if (win.DialogResult == true)
            {
                // A delete request clears the image and empties btnSeal.Tag, so the next save
                // writes an empty seal path.
                if (win.m_DelYn == true)
                {
                    TableBase.BlobToImage(null, imgSeal);
                    imgSeal.Source = null;

                    btnSeal.Tag = string.Empty;
                }
                else
                {
                    // Otherwise the file picker runs, and btnSeal.Tag takes the image's source
                    // string. If the picker is cancelled or rejects the file, that string is the
                    // previous image's, or empty if there was none.
                    Image_Serch(imgSeal);

                    btnSeal.Tag = Image_Save_Check(imgSeal);
                }
            }
        }

        private void btnSeal_View_Click(object sender, RoutedEventArgs e)
        {
            // There is nothing to open without an image.
            if (imgSeal.Source == null)
            {
                return;
            }
            // The source string is the file URI built in Image_Serch or Image_Fresh, and
            // Process.Start hands it to the program associated with it.
            Image_expand(imgSeal.Source.ToString());
        }
        ///<summary>
        /// 이미지 검색
        /// </summary>
        private void Image_Serch(System.Windows.Controls.Image _img)
        {
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();

            // The picker starts with a placeholder file name and .gif as the default extension.
            dlg.FileName = "Images";
            dlg.DefaultExt = ".gif";
            dlg.Filter = "Pictures (*.jpg;*.gif;*.png;*.bmp)|*.jpg;*.gif;*png;*bmp";

            if (dlg.ShowDialog() == true)
            {
                string filename = dlg.FileName;   //선택한 파일을 filename에 저장
                string strErr;
                {
                    // Files over 16384 bytes are refused: ReadFileAllBytes returns null with the
                    // reason in strErr, that reason is shown, and the image stays as it was.
                    const long MAX_SIZE = 16384; //16kb

                    if (FileDir.ReadFileAllBytes(filename, out strErr, MAX_SIZE) == null)
                    {
                        System.Windows.MessageBox.Show(strErr);
                        return;
                    }
                }

                // The bitmap loads from a file URI; Image_Save_Check later turns that URI's string
                // into the stored seal path.
                BitmapImage src = new BitmapImage();
                src.BeginInit();
                src.UriSource = new System.Uri(filename);
                src.EndInit();

                //Freeze 한상태에서 수정불가능. clone을 떠서 수정가능케함 
                src.Freeze();

                // The frozen bitmap replaces whatever the Image control showed before.
                _img.Source = src;
            }
        }

        ///<summary>
        /// 파일경로 확장
        /// </summary>
        private void Image_expand(string _path)
        {
            //연결된 프로그램으로 이미지 열기
            System.Diagnostics.Process.Start("" + _path);
        }

        ///<summary>
        /// 이미지 경로 확인
        /// </summary>
        private string Image_Save_Check(System.Windows.Controls.Image _img)
        {
            string retVal;

            // Returns an empty string when there is no image, and otherwise the source's URI
            // string; this is what btnSeal.Tag and the stored path hold.
            if (_img.Source == null)
            {
                retVal = string.Empty;
            }
            else
            {
                retVal = _img.Source.ToString();
            }

            return retVal;
        }

        ///<summary>
        /// 이미지 경로
        /// </summary>
        private void Image_Fresh(System.Windows.Controls.Image _img, string _path)
        {
            // An empty stored path means there is no seal, so the image is left untouched.
            if (_path == String.Empty)
            {
                return;
            }

            string arPath = _path.Substring(8);

            // A missing file only produces a warning, showing the local path, while seal printing
            // is checked; the image stays empty either way.
            if (System.IO.File.Exists(arPath) == false)
            {
                if (chkSeal.IsChecked == true)
                {
                    MessageBox.Show(Properties.Resources.Str04727 + " " + arPath + "\n\n" + Properties.Resources.Str06655, Properties.Resources.Str06654);
                }
                
                return;
            }

            try
            {
                // The full URI, not the shortened path, is used to load the image; a load failure
                // is passed to GMod.ExceptionCommon and leaves the image as it was.
                BitmapImage src = new BitmapImage(new System.Uri(_path));
              _img.Source = src;
            }
            catch (Exception ee)
            {
                GMod.ExceptionCommon(ee);
            }
        }

        private void RadioTitle_Click(object sender, RoutedEventArgs e)
        {
            // The clicked radio's Tag decides: the tag that is also the stored default disables
            // txtTitle, the custom tag enables it, and any other tag leaves it unchanged.
            switch ((sender as RadioButton).Tag.ToString())
            {
                case "발주서":
                    txtTitle.IsEnabled = false;
                    break;

                case "사용자_정의":
                    txtTitle.IsEnabled = true;
                    break;
            }
        }

        #endregion

        //로그인 사업장
        private void chkIsUserOffice_Click(object sender, RoutedEventArgs e)
        {
            // Same rule as in LoadSettings: the office combo is editable only when the login
            // office is not used.
            if (chkIsUserOffice.IsChecked == true)
            {
                cmbOffice.IsEnabled = false;
            }
            else
            {
                cmbOffice.IsEnabled = true;
            }
        }

        private void cmbFontSize_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count <= 0)
            {
                return;
            }
        }

        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count <= 0)
            {
                return;
            }
        }

        private void radioVat_Click(object sender, RoutedEventArgs e)
        {
            // Applies the same VAT rule as LoadSettings when a VAT radio is clicked, and also
            // moves remarks and maker_name. They take visible indexes 8 and 9 while the VAT and
            // total columns are shown, and 6 and 7, two lower, while those two columns are hidden.
            if (radioVatType1.IsChecked == true)
            {
                dataGrid_print.Columns["sup_amt"].Header = "공급가액";
                dataGrid_print.Columns["vat"].Visible = true;
                dataGrid_print.Columns["tot_amt"].Visible = true;
                dataGrid_print.Columns["remarks"].VisibleIndex = 8;
                dataGrid_print.Columns["maker_name"].VisibleIndex = 9;
            }
            else if (radioVatType2.IsChecked == true || radioVatType3.IsChecked == true)
            {
                dataGrid_print.Columns["sup_amt"].Header = "금액";
                dataGrid_print.Columns["vat"].Visible = false;
                dataGrid_print.Columns["tot_amt"].Visible = false;
                dataGrid_print.Columns["remarks"].VisibleIndex = 6;
                dataGrid_print.Columns["maker_name"].VisibleIndex = 7;
            }
        }

        private void chkRefer_Click(object sender, RoutedEventArgs e)
        {
            // txtRefer is editable only while reference printing is on; its text is kept while it
            // is disabled and is still saved.
            if (chkRefer.IsChecked == true)
            {
                txtRefer.IsEnabled = true;
            }
            else
            {
                txtRefer.IsEnabled = false;
            }
        }

        //바코드/관리코드 중 선택으로 출력
        private void cmbPrintCode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count <= 0)
            {
                return;
            }
        }

        private void chkPrintCode_Click(object sender, RoutedEventArgs e)
        {
            // cmbPrintCode can only be changed while code printing is checked, the same rule
            // LoadSettings applies.
            if (chkPrintCode.IsChecked == true)
            {
                cmbPrintCode.IsEnabled = true;
            }
            else
            {
                cmbPrintCode.IsEnabled = false;
            }
        }

        private void cmbSealKind_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count <= 0)
            {
                return;
            }
        }

        private void chkSeal_SelectionChanged(object sender, RoutedEventArgs e)
        {
            // Keeps cmbSealKind enabled only while seal printing is checked, the same rule
            // LoadSettings applies.
            if (chkSeal.IsChecked == true)
            {
                cmbSealKind.IsEnabled = true;
            }
            else
            {
                cmbSealKind.IsEnabled = false;
            }
        }

        private void chkConvertBox_Click(object sender, RoutedEventArgs e)
        {
            // A call whose event args carry no RoutedEvent changes nothing.
            if (e.RoutedEvent == null)
            {
                return;
            }

            if (chkConvertBox.IsChecked == true)
            {
                cmbConvertBox.IsEnabled = true;
            }
            else
            {
                cmbConvertBox.IsEnabled = false;
            }
        }

        private void chkAlwaysAsk_Click(object sender, RoutedEventArgs e)
        {
            // The Allalor radios only exist in the lists when the add-on is on, so the handler does
            // nothing otherwise.
            if (GVar.ConfigDB.AddonAllalor == false)
            {
                return;
            }
            //매번묻기 체크시 비활성, 체크해제시 활성화
            if (chkAlwaysAsk.IsChecked == true)
            {
                radioOrderKr.IsEnabled = false;
                radioOrderEng.IsEnabled = false;
            }
            else
            {
                radioOrderKr.IsEnabled = true;
                radioOrderEng.IsEnabled = true;
            }
        }

        private void cmbProdLine_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count <= 0)
            {
                return;
            }
        }

        private void cmbRemarkType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count <= 0)
            {
                return;
            }
        }

        private void chkUseDeliveryMsg_MouseMove(object sender, MouseEventArgs e)
        {
            // Every mouse move over the checkbox passes it and a fixed reference string to
            // GMod.MsgDevelopmentNumber.
            GMod.MsgDevelopmentNumber(chkUseDeliveryMsg, "#20670");
        }

        private void chkPrtOrdInfo_Click(object sender, RoutedEventArgs e)
        {
            // Repeats the rule applied in LoadSettings so that the enabled state stays consistent
            // after each click.
            if (chkPrtOrdInfo.IsChecked == true)
            {
                chkUseReportHeader.IsEnabled = false;
            }
            else
            {
                chkUseReportHeader.IsEnabled = true;
            }
        }

        private void chkUseReportHeader_Click(object sender, RoutedEventArgs e)
        {
            // Clicking passes the checkbox and a fixed reference string to
            // GMod.MsgDevelopmentNumber; the check state itself changes as usual.
            GMod.MsgDevelopmentNumber(sender, "#21250");
        }
        private void chkPrintfbEmployee_MouseMove(object sender, MouseEventArgs e)
        {
            // Same GMod call as on the other checkboxes, run on every mouse move over
            // chkPrintfbEmployee.
            GMod.MsgDevelopmentNumber(chkPrintfbEmployee, "#22312");
        }
    }
}
