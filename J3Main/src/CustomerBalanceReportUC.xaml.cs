/*
 * Customer balance report screen for purchases or sales, chosen by the BizMode passed to the
 * constructor. That choice fixes the table names, field name and title used for the rest of the
 * form's life. The constructor loads the form and grid settings. The Loaded handler then runs
 * InitControls, which fills the combo boxes and search boxes and restores the option flags from
 * those settings, and closes the form if that fails. Query, print, Excel, payment and transfer
 * actions, also reachable by F5, F7, F8 and Alt+I, work on the grid rows. After a completed
 * payment or transfer, DispPrevMonText and RefreshSheet(false) run in the same order as for a
 * plain query.
 */
#region

#pragma warning disable 1587    // '#pragma warning restore' is missing for warning in the code
#pragma warning disable 1633    // Unrecognized pragma warning number

using System;
using System.Linq;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.Generic;
using DevExpress.Xpf.Grid;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using J3Main.UserControls;
using MjLib;

#endregion

namespace J3Main
{
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class CustomerBalanceReportUC
    {
        /// <summary>
        /// Read by btnKbIp_Click as the current result set: each row's code and remainamount decide
        /// who becomes a transfer target, and a null or empty table stops that action at once.
        /// </summary>
        private DataTable m_dtTable;
        private DataTable m_dtTable_a;
        private DataTable m_dtTable_b;
        private DataTable m_dtTable_c;
        private DataTable m_dtTable_c1;
        private DataTable m_dtTable_c2;
        private DataTable m_dtTable_d;
        private DataTable m_dtTable_e;
        private DataTable m_dtTable_recv_c;
        private DataTable m_dtTable_recv_e;
        private DataTable m_dtTable_recv_g;
        private DataTable m_dtTable_recv_f;
        private DataTable m_dtTable_recv_h;
        private DataTable m_dtTable_b_s;
        private DataTable m_dtTable_c1_s;
        private DataTable m_dtTable_c2_s;
        private DataTable m_dtTable_c_s;
        private DataTable m_dtTable_d_s;
        private DataTable m_dtTable_e_s;
        private DataTable m_dtTable_recv_c_s;
        private DataTable m_dtTable_recv_e_s;
        private DataTable m_dtTable_recv_g_s;
        private DataTable m_dtTable_recv_f_s;
        private DataTable m_dtTable_recv_h_s;

        private bool[] isChecked = new bool[10];    // 체크박스 옵션 (인덱스순서 중요.) 0~9            
        /// <summary>
        /// Single slot holding the month-split query method, parsed as an integer from the form
        /// settings in InitControls (default 0).
        /// </summary>
        private int[] isOption = new int[1];

        private DataTable m_PreTable;
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;

        /// <summary>
        /// These four names are set only in the constructor, from the BizMode: buy_m, buy_d,
        /// payment and begin_arrear for BUY, and the sale_m, sale_d, receive and begin_recvbl set
        /// otherwise.
        /// </summary>
        private string m_TableName_M;
        private string m_TableName_D;
        private string m_TableName2;
        private string m_sFieldName;
        private BizMode m_BizMode;
        /// <summary>
        /// Replaced in InitControls with a params object that carries the selected office, the mode
        /// and multi-select, so this initial value only matters before the form loads.
        /// </summary>
        private CustomersFindWindow.Params m_parm = new CustomersFindWindow.Params("");
        
        private ProjectFindWindow.Params m_parm_project;
        private EmployeesFindWindow.Params m_param_Employees =  new EmployeesFindWindow.Params("");


        /// <summary>
        /// Both start as the query period's from and to texts right after dtpDate.ThisMonth() in
        /// InitControls.
        /// </summary>
        private string m_sPrevFromDate, m_sPrevToDate;

        public CustomerBalanceReportUC(BizMode _bizMode)
        {
            InitializeComponent();

            m_BizMode = _bizMode;
            // The mode name becomes the control's Name, so the purchase and sale instances of this
            // form carry different names.
            Name = m_BizMode.ToString();

            if (m_BizMode == BizMode.BUY)
            {
                m_TableName_M = "buy_m";
                m_TableName_D = "buy_d";
                m_TableName2 = "payment";
                m_sFieldName = "begin_arrear";
                Title = J3Main.Properties.Resources.Str03548; // "미불현황";
                // Only the BUY branch changes the pay label; in sale mode it keeps whatever
                // content the markup gives it.
                this.lblPay.Content = J3Main.Properties.Resources.Str00804; // "출 금";
            }
            else
            {
                m_TableName_M = "sale_m";
                m_TableName_D = "sale_d";
                m_TableName2 = "receive";
                m_sFieldName = "begin_recvbl";
                Title = J3Main.Properties.Resources.Str02190; // "미수금기초잔액";
            }
            
            // Order matters here: the grid settings are looked up by the ID of the form settings,
            // so m_cfgForm must be loaded first.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name,1); // 폼 정보 가져오기
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID()); // 그리드 정보 가져오기
        }

        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            // When initialization fails, for example because LoadedCommon rejects the form
            // settings, the form closes instead of showing half-filled controls.
            if (!InitControls())
            {
                Close();
            }
        }

        private void MdiChildCommon_Closing(object sender,DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Form settings are saved before the grid layout; both run on every close, whatever
            // the state of the query.
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();    // 그리드 환경 저장
        }

        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F5:
                    // Function keys act only with no modifier held, so Shift+F5 and similar
                    // combinations fall through untouched and are not marked handled.
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        J3Main.Modules.ControlsUtil.PerformClick(this.btnQuery);
                    }
                    break;
                case Key.F7:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        J3Main.Modules.ControlsUtil.PerformClick(this.btnPrint);
                    }
                    break;
                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        J3Main.Modules.ControlsUtil.PerformClick(this.btnExcel);
                    }
                    break;
                case Key.System:
                    if (e.SystemKey == Key.I && e.KeyboardDevice.Modifiers == ModifierKeys.Alt)
                    {
                        // The customer info window opens only when exactly one row is selected;
                        // with none or several, the key press is left unhandled.
                        if (this.dataGrid1.SelectedItems.Count == 1)
                        {
                            DataRowView dv = this.dataGrid1.SelectedItem as DataRowView;
                            this.ShowCustomerInfoWindow(Convert.ToInt32(dv["code"]));
                            e.Handled = true;
                        }
                    }
                    break;
            }
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // The print permission is checked before any print content is built, so users without
            // it see only the information message.
            if (!GVar.Auth.GetValue("(GV)PrintYn", J3Main.DbObject.AuthorityType.VIEW_OR_USE, false))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068, "");
                return;
            }
            MjWpfControls.MjDataGridPrintContent content = new MjWpfControls.MjDataGridPrintContent();
            content.Header.Title = this.Title;
            content.Header.LeftText = GVar.LoginUser.OfficeName;
            // The centre header is the resource text followed by both selected dates, e.g. "<text>
            // 2/1/2024 ~ 2/29/2024)", with dates in the current culture's short format.
            content.Header.CenterText = Properties.Resources.Str04545 + " " + this.dtpDate.SelectedDate1.ToShortDateString()
                                       + " ~ " + this.dtpDate.SelectedDate2.ToShortDateString() + ")";
            content.IsLandscape = true;

            this.dataGrid1.PrintDialog(content, false, null, true);
        }

        private void btnPay_Click(object sender, RoutedEventArgs e)
        {
            DataRowView drv = null;
           
            //모달리스 모드
            if (GVar.ConfigPC.GetValue("입금모달리스", "False") == "True")
            {
                //저장화면이 모달리스로 열려있으면 닫는다.
                System.Windows.Window existWindow = J3Main.Modules.ControlsUtil.GetExistWindow(typeof(CallaVel.RecvPaySaveWindow_modeless));

                // An open modeless save window is closed and then looked up again; if it is still
                // present, its close did not take effect and no second window is opened.
                if (existWindow != null)
                {
                    existWindow.Close();
                    existWindow = J3Main.Modules.ControlsUtil.GetExistWindow(typeof(CallaVel.RecvPaySaveWindow_modeless));
                }

                if (existWindow != null)      // 이미 열려 있는 경우.
                {
                    return;
                }

                var f = new CallaVel.RecvPaySaveWindow_modeless(SaveMode.ADDNEW, this.m_BizMode, -1);
                f.Owner = Owner;
                f.IsShowContinue = false;
                f.m_bSaleYn = false;
                // The customer code comes from the focused row, not the selection; with no focused
                // row the window gets -1 as its code.
                drv = this.dataGrid1.GetRow(this.dataGrid1.View.FocusedRowHandle) as DataRowView;
                if (drv != null)
                {
                    f.m_SaleBuyCode = GMod.ConvertToInt(drv["code"]);

                    // The project code is passed only when project management is on and a row is
                    // focused: a chosen project's code, or -1 when the project box is empty.
                    if (GVar.ConfigDB.AddonProjectManage)
                    {
                        if (this.fbProject.Code != "")
                        {
                            f.m_ProjectCode = int.Parse(this.fbProject.Code);
                        }
                        else
                        {
                            f.m_ProjectCode = -1;
                        }
                    }
                }
                else
                {
                    f.m_SaleBuyCode = -1;
                }

                // Show returns immediately, so this modeless path does not refresh the grid after
                // saving.
                f.Show();
            }
            else
            {
                var f = new RecvPaySaveWindow(SaveMode.ADDNEW, this.m_BizMode, -1);
                f.Owner = Owner;
                f.IsShowContinue = false;
                f.m_bSaleYn = false;
                drv = this.dataGrid1.GetRow(this.dataGrid1.View.FocusedRowHandle) as DataRowView;
                if (drv != null)
                {
                    f.m_SaleBuyCode = GMod.ConvertToInt(drv["code"]);

                    if (GVar.ConfigDB.AddonProjectManage)
                    {
                        if (this.fbProject.Code != "")
                        {
                            f.m_ProjectCode = int.Parse(this.fbProject.Code);
                        }
                        else
                        {
                            f.m_ProjectCode = -1;
                        }
                    }
                }
                else
                {
                    f.m_SaleBuyCode = -1;
                }

                // The modal path refreshes only when the dialog returns true; cancelling leaves
                // the current grid as it is.
                if (f.ShowDialog() == true)
                {
                    this.DispPrevMonText();
                    this.RefreshSheet(false);
                }
            }
        }

        private void btnKbIp_Click(object sender, RoutedEventArgs e)
        {
            if (m_dtTable == null || m_dtTable.Rows.Count == 0)
            {
                MsgBox.ShowExclamation("조회된 자료가 없습니다.", "국민은행 바로ERP");
                return;
            }

            // 이체대상: 현재 조회된 거래처 중 잔액(remainamount) > 0
            var codeToBal = new System.Collections.Generic.Dictionary<string, decimal>();
            // Rows are keyed by their code text, and only balances above zero are kept. For
            // example, code 12 with 5000, code 15 with 0 and code 20 with -300 leave just {12:
            // 5000}. A repeated code keeps its last positive balance.
            foreach (DataRow dr in m_dtTable.Rows)
            {
                decimal remain = GetDec(dr, "remainamount");
                if (remain <= 0) continue;
                codeToBal[dr["code"].ToString()] = remain;
            }
            if (codeToBal.Count == 0)
            {
                MsgBox.ShowExclamation("이체 대상(잔액이 0보다 큰 거래처)이 없습니다.", "국민은행 바로ERP");
                return;
            }

            // 거래처 계좌정보 조회 (cust_bankcode/cust_bankbook/cust_accountholder)
            string sqlCust = "SELECT code, comp_name, cust_bankcode, cust_bankbook, cust_accountholder FROM customers";
            // Only keys that parse as whole numbers go into the IN list, so the customer lookup
            // receives plain numeric literals.
            sqlCust += " WHERE code IN (" + string.Join(",", codeToBal.Keys.Where(k => { long n; return long.TryParse(k, out n); })) + ")";
            DataTable dtCust = GVar.Db.GetDataTable(sqlCust, true);

            DataTable dtItem = J3Main.BaseClasses.ModKookminBank.CreateTransferItemTable();
            List<string> skipped = new List<string>();

            // Each found customer needs both a bank code and an account number to become a
            // transfer item; otherwise its company name is collected for the notice shown
            // afterwards.
            foreach (DataRow cr in dtCust.Rows)
            {
                string code = cr["code"].ToString();
                string bankCode = cr["cust_bankcode"].ToString();
                string acctNo = cr["cust_bankbook"].ToString();
                if (string.IsNullOrEmpty(bankCode) || string.IsNullOrEmpty(acctNo))
                {
                    skipped.Add(cr["comp_name"].ToString());
                    continue;
                }

                DataRow item = dtItem.NewRow();
                item["code"] = code;
                item["comp_name"] = cr["comp_name"];
                item["mnrcv_bankcode"] = bankCode;
                item["mnrcv_bankname"] = J3Main.DbObject.BankTable.GetName(bankCode, GVar.Db);
                item["mnrcv_acctno"] = acctNo;
                item["mnrcv_accountholder"] = cr["cust_accountholder"];
                // The amount is taken from the balance dictionary by the customer's code text, so
                // the transfer amount is the remaining balance shown in the grid.
                item["remainamount"] = codeToBal[code];
                // The transfer memo starts empty for every item.
                item["tran_ip_naeyong"] = "";
                dtItem.Rows.Add(item);
            }

            if (dtItem.Rows.Count == 0)
            {
                MsgBox.ShowExclamation("이체 대상(잔액이 0보다 크고 계좌정보가 등록된 거래처)이 없습니다.", "국민은행 바로ERP");
                return;
            }
            // The skipped customers are listed only after at least one valid item exists; when
            // none exists the earlier message is shown instead.
            if (skipped.Count > 0)
            {
                MsgBox.ShowInformation("계좌정보가 없어 이체 대상에서 제외된 거래처: " + string.Join(", ", skipped), "국민은행 바로ERP");
            }

            var f = new KbTransferWindow(dtItem);
            f.Owner = Owner;
            // The grid also refreshes when the window reports IsRequested, even if the dialog
            // itself did not return true.
            if (f.ShowDialog() == true || f.IsRequested)
            {
                DispPrevMonText();
                RefreshSheet(false);
            }
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(this.dataGrid1, false);
        }
        
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            DispPrevMonText();
            RefreshSheet(false);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void searchManageBox_Query(object sender, EventArgs e)
        {
            J3Main.Modules.ControlsUtil.PerformClick(this.btnQuery);
        }

        private bool InitControls()
        {
            // Nothing else is initialized when the shared load step fails, and the caller then
            // closes the form.
            if (!LoadedCommon(m_cfgForm))
            {
                return false;
            }

            #region 국민은행 바로ERP USB 이체 버튼 (미불현황 전용)

            // The transfer button appears only in purchase mode with the add-on enabled; otherwise
            // it keeps its markup visibility.
            if (m_BizMode == BizMode.BUY && GVar.ConfigDB.AddonKookminBaroErp)
            {
                btnKbIp.Visibility = System.Windows.Visibility.Visible;
            }

            #endregion

            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                // The two branches differ only in the second argument passed to the office list
                // query; both preselect the login user's office under an "all" top item.
                J3Main.Modules.FillComboBoxUtil.Fill(cmbOffice, J3Main.DbObject.OfficesTable.GetFillComboBoxData(false, 1, ""), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            }
            else
            {
                J3Main.Modules.FillComboBoxUtil.Fill(cmbOffice, J3Main.DbObject.OfficesTable.GetFillComboBoxData(false, 0, ""), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            }
            if (!GVar.LoginUser.IsAdmin)
            {
                this.cmbOffice.IsEnabled = false;
            }

            #region 마르샤 사용 시. 사업장 콤보 활성화
            // This runs after the non-admin lock above, so the add-on permission can re-enable the
            // office box for a non-admin user.
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                if (GVar.Auth.IsEnabledOfficeComboBox)
                {
                    cmbOffice.IsEnabled = true;
                }
            }
            #endregion

            J3Main.Modules.FillComboBoxUtil.Fill(this.cmbCustomerCategory, J3Main.DbObject.CustomerCategoryTable.GetFillComboBoxData("customer_category"), null);
            J3Main.Modules.FillComboBoxUtil.Fill(this.cmbCustomerCategory2, J3Main.DbObject.CustomerCategoryTable.GetFillComboBoxData("customer_category2"), null);
            J3Main.Modules.FillComboBoxUtil.Fill(this.cmbCustomerCategory3, J3Main.DbObject.CustomerCategoryTable.GetFillComboBoxData("customer_category3"), null);

            #region GET CONIFG

            //체크박스별 정보 가져오기
            this.isChecked[0] = true;
            // bool.Parse accepts only "True" or "False" in any letter case, so a stored setting
            // holding any other text throws here and stops initialization.
            this.isChecked[1] = bool.Parse(this.m_cfgForm.GetValue("미수_미불금현황_잔액0포함", "False"));
            this.isChecked[2] = bool.Parse(this.m_cfgForm.GetValue("미수_미불금현황_매입매출처제외", "False"));
            this.isChecked[3] = bool.Parse(this.m_cfgForm.GetValue("미수_미불금현황_숨김업체제외", "False"));
            this.isChecked[4] = bool.Parse(this.m_cfgForm.GetValue("미수_미불금현황_무거래업체제외", "False"));
            this.isChecked[5] = bool.Parse(this.m_cfgForm.GetValue("미수_미불금현황_연락처숨김", "False"));
            this.isOption[0] = int.Parse(this.m_cfgForm.GetValue("미수_미불금현황_개월분할시조회방법", "0"));
            this.isChecked[7] = bool.Parse(this.m_cfgForm.GetValue("미수_미불금현황_프로젝트별조회", "False"));
            this.isChecked[8] = bool.Parse(this.m_cfgForm.GetValue("미수_미불금현황_기간입금포함적용", "False"));

            //공유거래처 타사업장 내역보기 여부 체크박스 초기화 : 디폴트 true
            isChecked[9] = bool.Parse(this.m_cfgForm.GetValue("미수_미불금현황_공유거래처타사업장내역보기", "True")); // 공유거래처 타사업장 내역보기 여부

            #region 웹링크 관련

            if (GVar.ConfigDB.AddonWeblink == true)
            {
                wrp_weblink.Visibility = Visibility.Visible;

                // Each web-link checkbox that has a companion input enables that input only when
                // the checkbox is restored as checked.
                chkLimitdate.IsChecked = bool.Parse(this.m_cfgForm.GetValue("미수금현황_약속기한검색", false.ToString()));
                if (chkLimitdate.IsChecked == true)
                {
                    dtpLimitdate.IsEnabled = true;

                }
                else
                {
                    dtpLimitdate.IsEnabled = false;
                }

                chkLimitCheck.IsChecked = bool.Parse(this.m_cfgForm.GetValue("미수금현황_한도초과여부", false.ToString()));
                chkDepositCheck.IsChecked = bool.Parse(this.m_cfgForm.GetValue("미수금현황_입금부족여부", false.ToString()));
                chkSettlementDay.IsChecked = bool.Parse(this.m_cfgForm.GetValue("미수금현황_결제일여부", false.ToString()));

                if (chkSettlementDay.IsChecked == true)
                {
                    txtSettlementDay.IsEnabled = true;

                }
                else
                {
                    txtSettlementDay.IsEnabled = false;
                }

                chkPayment_Cycle.IsChecked = bool.Parse(this.m_cfgForm.GetValue("미수금현황_결제주기여부", false.ToString()));

                if (chkPayment_Cycle.IsChecked == true)
                {
                    cmbPayment_Cycle.IsEnabled = true;

                }
                else
                {
                    cmbPayment_Cycle.IsEnabled = false;
                }

                // The payment cycle index is restored even when its checkbox is off; the combo is
                // then shown disabled with that value.
                cmbPayment_Cycle.SelectedIndex = int.Parse(this.m_cfgForm.GetValue("미수금현황_결제주기", "0"));
            }
            else
            {
                wrp_weblink.Visibility = Visibility.Collapsed;
            }
            #endregion
            
            // 그리드 스프레드 초기화
            this.InitSpread();

            // 조회순서 초기화
            var list2 = new List<KeyValuePair<int, string>>();
            list2.Add(new KeyValuePair<int, string>(0, J3Main.Properties.Resources.Str00909));  // "등록순"
            list2.Add(new KeyValuePair<int, string>(1, J3Main.Properties.Resources.Str03448));  // "거래처명"
            this.cmbOrderBY.ItemsSource = list2;
            this.cmbOrderBY.SelectedIndex = Int32.Parse(this.m_cfgForm.GetValue("미수금현황_정렬구분", "0"));
            
            // 초기 날짜 값 설정
            this.dtpDate.ThisMonth();
            m_sPrevFromDate = dtpDate.Text1;            // 이전월 잔액일자(from)는 조회기간(from)의 월 1일
            m_sPrevToDate = dtpDate.Text2;
            
            var list3 = new List<KeyValuePair<int, string>>();
            // The combo gets 19 items whose keys equal their positions, 0 to 18, so the stored
            // index also serves as the month count.
            for(int i=0; i<19; i++)
            {
                list3.Add(new KeyValuePair<int, string>(i, i.ToString()));
            }
            this.cmbDivide.ItemsSource = list3;
            this.cmbDivide.SelectedIndex = Int32.Parse(this.m_cfgForm.GetValue("미수금현황_개월분할", "0"));


            //거래처 속성 searchBox
            m_parm = new CustomersFindWindow.Params(String.Empty);
            // The office code is read from the office combo filled above, so this step depends on
            // that combo already having a selected value.
            m_parm.Ocode = Int32.Parse(this.cmbOffice.SelectedValue.ToString());
            m_parm.BizMode = this.m_BizMode;
            m_parm.IsAllowMultiSelect = true;

            this.fbCustomersBuy.Parms = m_parm;


            //수금/지급 매입매출선택: 초기 라벨 세팅
            var list4 = new List<KeyValuePair<int, string>>();
            list4.Add(new KeyValuePair<int, string>(0, J3Main.Properties.Resources.Str00239)); // "거 래 처"
            list4.Add(new KeyValuePair<int, string>(1, J3Main.Properties.Resources.Str01666));  // "실거래처"
            this.cmbCharge.ItemsSource = list4;
            this.cmbCharge.SelectedIndex = 0;
            
            //프로젝트별 미수금리스트
            if (GVar.ConfigDB.AddonProjectManage)
            {
                m_parm_project = new ProjectFindWindow.Params(String.Empty);
                // The project search is bound to the login user's office, not to the office chosen
                // in the combo.
                m_parm_project.Ocode = GVar.LoginUser.OfficeCode;
                this.fbProject.Parms = m_parm_project;
                pnlFbProject.Visibility = Visibility.Visible;
            }
            else
            {
                pnlFbProject.Visibility = Visibility.Collapsed;
            }

            //담당자 초기화
            m_param_Employees.Ocode = (int)this.cmbOffice.SelectedValue;
            m_param_Employees.IsAllowMultiSelect = true;
            fbEmployees.Parms = m_param_Employees;

            //2019.01.30 사업장별 미수미불금 내역보기 체크박스 옵션
            if(GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
            {
                dpOfficeCustomerBalanceShow.Visibility = Visibility.Visible;
                chkOfficeCustomerBalanceShow.IsChecked = bool.Parse(this.m_cfgForm.GetValue("미수미불현황_사업장별_거래처_잔액_보기", false.ToString()));
            }
            #endregion

            return true;
        }
    }
}
