/*
 * Handles the buttons, filter controls and first-time setup of the receipt (거래명세서) management
 * screen. Almost every filter change reruns the search by clicking btnQuery through
 * ControlsUtil.PerformClick, so the query logic stays in one handler. Checkbox and combo choices
 * are saved to m_cfgForm as strings, and InitControls reads them back when the screen loads.
 * Publishing can first rerun the query and then reselect the rows the user had picked. The email
 * and print-settings buttons open ReceiptOptionWindow and pass a confirmed result to
 * ReceiptOptionResult.
 */
#region using

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Mail;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;
using DevExpress.Xpf.Grid;
using FluentFTP;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using J3Main.UserControls;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using MjWpfForms.ZipCode;
using DataGrid = DevExpress.Xpf.Grid.GridControl;
using MessageBox = System.Windows.MessageBox;
using Pen = System.Drawing.Pen;

#endregion

namespace J3Main {
    /// <summary>
    /// 거래명세서
    /// </summary>
    public partial class ReceiptManageUC : MdiChildCommon {
        #region enum

        /// <summary>
        /// Tells ReceiptOptionWindow which action it is opened for: the email button passes
        /// SEND_EMAIL and the print-settings button passes PRINT_SETTINGS.
        /// </summary>
        public enum Mode { PUBLISH, SEND_EMAIL, PRINT_SETTINGS };

        #endregion
        
        /// <summary>
        /// Publishes the selected receipts. When chkReRefresh is on, it first saves the selection
        /// as keys, reruns the query, and selects the matching rows in the new result. A Ctrl+Shift
        /// click prints only the blank form.
        /// </summary>
        private void btnPublish_Click(object sender, RoutedEventArgs e) {
            if (chkReRefresh.IsChecked == true) {
                //인쇄전, 조회된거 이전상태로 이미 조회된 내용이 조회된 내용으로 변경되었을 경우 체크를 풀어버릴수있으니 일단 발행할 리스트를 저장해두고 초기화
                var listKeys = new List<RowKey>();
                // Each key holds the row's midx. When deposit printing is on, it also holds the
                // combined-payment id (nidx_com) or the receipt id (nidx_recv), chosen by
                // chkSumCom. Otherwise the second part stays an empty string.
                foreach (DataRowView rowView in dataGrid1.SelectedItems) {
                    DataRow row = rowView.Row;                   
                    var midx = row["midx"];
                    var nidxRecv = (object) string.Empty;
                    if (chkPrnDeposit.IsChecked == true) {
                        if (chkSumCom.IsChecked == true) {
                            nidxRecv = row["nidx_com"];
                        } else {
                            nidxRecv = row["nidx_recv"];
                        }
                    }
                    listKeys.Add(new RowKey
                    {
                        Midx = midx,
                        NidxRecv = nidxRecv
                    });
                }
                // Anonymous-type equality compares the boxed values, so two selected rows with
                // midx 7 and the same NidxRecv become one key. This keeps the reselection loop
                // from selecting the same rows twice.
                var uniqueKeys = listKeys.GroupBy(x => new { x.Midx, x.NidxRecv }).Select(g => g.First()).ToList();
                // The loop below looks rows up in m_dtTable after this click, so it works on
                // whatever table the query leaves there.
                ControlsUtil.PerformClick(btnQuery);
                
                foreach (var key in uniqueKeys) {
                    // A key with a midx selects every row in the new table with that midx. The
                    // filter text is built by concatenation, for example "midx = 7".
                    if (key.Midx.ToString() != "") {
                        var rows = m_dtTable.Select("midx = " + key.Midx);
                        if (rows.Length != 0) {
                            foreach (var row in rows) {
                                // Grid row handles differ from DataTable positions once the grid
                                // is sorted or grouped, so the table index is mapped to a handle
                                // before selecting.
                                var rowHandle = dataGrid1.GetRowHandleByListIndex(m_dtTable.Rows.IndexOf(row));
                                dataGrid1.SelectItem(rowHandle);
                            }
                        }
                    } else {
                        // A key without a midx is matched on the same id column it was read from.
                        // Only the last matching row is selected.
                        if (chkSumCom.IsChecked == true) {
                            var rows = m_dtTable.Select("nidx_com = " + key.NidxRecv);
                            if (rows.Length != 0) {
                                var row = rows[rows.Length - 1];
                                var rowHandle = dataGrid1.GetRowHandleByListIndex(m_dtTable.Rows.IndexOf(row));
                                dataGrid1.SelectItem(rowHandle);
                            }
                        } else {
                            var rows = m_dtTable.Select("nidx_recv = " + key.NidxRecv);
                            if (rows.Length != 0) {
                                var row = rows[rows.Length - 1];
                                var rowHandle = dataGrid1.GetRowHandleByListIndex(m_dtTable.Rows.IndexOf(row));
                                dataGrid1.SelectItem(rowHandle);
                            }
                        }
                    }
                }
            }
            //발행버튼 누르면 ctrl + shift 사용자 인쇄만출력
            if ((System.Windows.Forms.Control.ModifierKeys & Keys.Control) == Keys.Control && (System.Windows.Forms.Control.ModifierKeys & Keys.Shift) == Keys.Shift) {
                if (MsgBox.ShowYesNo("빈 A4용지에 거래명세표 양식을 인쇄하는 기능입니다.\r\n\r\n인쇄매수가 많을 경우 양식지를 구매하는 편이 훨씬 경제적입니다.\r\n\r\n(용지문의:1500-0000)\r\n\r\n정말로 인쇄하시겠습니까?") == MessageBoxResult.Yes) {
                    // Publish reads m_bOnlyPrintForm to print just the form layout. The flag is
                    // reset straight after so the next publish prints normally.
                    m_bOnlyPrintForm = true;
                    Publish();
                    m_bOnlyPrintForm = false;
                }
            }
            else {
                Publish();
            }
        }

        /// <summary>
        /// Cancelling a publish needs delete permission, a loaded table and at least one selected
        /// row. Each failed check shows its own message and stops.
        /// </summary>
        private void btnCancelPublish_Click(object sender, RoutedEventArgs e) {
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.DEL)) {
                return;
            }

            if (m_dtTable == null) {
                MsgBox.ShowInformation(Properties.Resources.Str05323);
                return;
            }
            if (dataGrid1.SelectedItems.Count == 0) {
                MsgBox.ShowInformation(Properties.Resources.Str05325);
                return;
            }
            
            ReceiptPublishCancel();
        }

        #region btnSendEmail_Click

        private void btnSendEmail_Click(object sender, RoutedEventArgs e) {
            if (!IsValidSendEmail()) {
                return;
            }

            // Without the "ReceiptManageUC_PastDay_SALE" right, any selected row whose dealdate
            // GMod.GetPastDayYN flags blocks the whole send. No mail is sent for the other rows.
            if (!GVar.Auth.GetValue("ReceiptManageUC_PastDay_SALE")) {
                foreach (DataRowView rowView in dataGrid1.SelectedItems) {
                    DataRow row = rowView.Row;
                    var dealdate = (DateTime)row["dealdate"];
                    if (GMod.GetPastDayYN(dealdate)) {
                        MsgBox.ShowInformation(Properties.Resources.Str05321);
                        return;
                    }
                }               
            }

            #region 출력설정창

            // The dialog gets the mode, whether the take-side radio is checked, and the office
            // code. The combined-payment flag comes from chkSumCom.
            bool bTake = (rdoPrnTake.IsChecked == true);
            var window = new ReceiptOptionWindow(Mode.SEND_EMAIL, bTake, false, m_iOcode);
            window.Owner = Owner;
            window.m_bComHidden = chkSumCom.IsChecked.Value;
            window.IsBizMode = m_bizMode;
            // The dialog's result is applied only when the user confirms. Cancelling changes
            // nothing.
            if (window.ShowDialog() == true) {
                ReceiptOptionResult(window.m_Result);
            }

            #endregion
        }

        #endregion

        private void btnExcel_Click(object sender, RoutedEventArgs e) {
            GMod.ExportToExcel(dataGrid1, false);
        }

        private void btnPrintSettings_Click(object sender, RoutedEventArgs e) {
            #region 출력설정창

            bool bTake = (rdoPrnTake.IsChecked == true);
            // Same dialog setup as the email button, but in PRINT_SETTINGS mode, so only the
            // printing options are applied.
            var window = new ReceiptOptionWindow(Mode.PRINT_SETTINGS, bTake, false, m_iOcode);
            window.Owner = Owner;
            window.IsBizMode = m_bizMode;
            window.m_bComHidden = chkSumCom.IsChecked.Value;
            if(window.ShowDialog() == true) {
                ReceiptOptionResult(window.m_Result);
            }

            #endregion
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e) {
            DataQuery();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e) {
            Close();
        }

        /// <summary>
        /// With the project add-on, any customer lookup clears the project finder and limits its
        /// search to the customer that was found. A failed lookup resets m_midx and skips the
        /// query.
        /// </summary>
        private void fbCustomers_AfterFind(object sender, bool succ) {
            if (GVar.ConfigDB.AddonProjectManage) {
                fbProject.ClearTextAndCode();
                m_parm.CCode = fbCustomers.GetCodeToInt();
                fbProject.Parms = m_parm;
            }
            if (!succ) {
                m_midx = -1;
                return;
            }
            // This point is reached only when succ is true, so m_midx is always reset to -1 before
            // the requery.
            if (succ || fbCustomers.Text.Equals(string.Empty)) {
                m_midx = -1;
            }
            ControlsUtil.PerformClick(btnQuery);
        }
        
        private void cmbCustCate_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // A selection change that removes nothing, such as the first selection after the combo
            // is filled, does not start a query.
            if (e.RemovedItems.Count == 0) {
                return;
            }
            ControlsUtil.PerformClick(btnQuery);
        }

        private void cmbCustCate2_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (e.RemovedItems.Count == 0) {
                return;
            }
            ControlsUtil.PerformClick(btnQuery);
        }

        private void cmbCustCate3_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (e.RemovedItems.Count == 0) {
                return;
            }
            ControlsUtil.PerformClick(btnQuery);
        }

        private void fbEmployees_AfterFind(object sender, bool succ) {
        }

        /// <summary>
        /// The standard-print view hides and disables the publish-cancel button, uses the sale
        /// background, and requeries.
        /// </summary>
        private void rdoPrnStand_Click(object sender, RoutedEventArgs e) {
            btnCancelPublish.IsEnabled = false;
            btnCancelPublish.Visibility = Visibility.Hidden;

            ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.SALE, true);


            SetSaleOutView();
            ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// The take view shows the publish-cancel button and uses the buy background.
        /// </summary>
        private void rdoPrnTake_Click(object sender, RoutedEventArgs e) {
            btnCancelPublish.IsEnabled = true;
            btnCancelPublish.Visibility = Visibility.Visible;
            
            ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.BUY, true);
            
            SetSaleOutView();
            // With the sale-out add-on in sale mode, it requeries only if rdoPrnStand is still
            // checked. Otherwise it clears the selection and empties the grid, so no rows from the
            // other view remain.
            if (GVar.ConfigDB.AddonSaleOutResult && m_bizMode == BizMode.SALE) {
                if (rdoPrnStand.IsChecked == true) {
                    ControlsUtil.PerformClick(btnQuery);
                }
                else {
                    dataGrid1.SelectedItems.Clear();
                    m_dtTable = null;
                    dataGrid1.ItemsSource = m_dtTable;
                }
            }
            else {
                ControlsUtil.PerformClick(btnQuery);
            }
        }

        private void chkContainReturns_Click(object sender, RoutedEventArgs e) {
            // Code that calls the handler with a plain new RoutedEventArgs() has no RoutedEvent,
            // so only real clicks save settings or requery.
            if (e.RoutedEvent == null) {
                return;
            }
            ControlsUtil.PerformClick(btnQuery);
        }

        private void chkCustomerSearch_Click(object sender, RoutedEventArgs e) {
            if (e.RoutedEvent == null) {
                return;
            }
            // The value is saved as "True" or "False", and InitControls reads it back with
            // bool.Parse.
            m_cfgForm.SetValue("거래명세표_거래처별내역조회", chkCustomerSearch.IsChecked.ToString());

            // The per-customer view shows the deal-number column and hides the company-name
            // column, including in the column chooser. The project checkbox appears only with the
            // project add-on.
            if (chkCustomerSearch.IsChecked == true) {
                col_dealnum.Visible = true;
                col_dealnum.ShowInColumnChooser = true;
                col_comp_name.Visible = false;
                col_comp_name.ShowInColumnChooser = false;
                if (GVar.ConfigDB.AddonProjectManage) {
                    chkShowProject.Visibility = Visibility.Visible;
                }
                chkSameProdCollection.Visibility = Visibility.Hidden;
            }
            else {
                col_dealnum.Visible = false;
                col_dealnum.ShowInColumnChooser = false;
                col_comp_name.Visible = true;
                col_comp_name.ShowInColumnChooser = true;
                // Leaving the per-customer view also turns off the project view and saves that, so
                // the project view is never left on without it.
                if (GVar.ConfigDB.AddonProjectManage) {
                    chkShowProject.Visibility = Visibility.Hidden;
                    chkShowProject.IsChecked = false;
                    m_cfgForm.SetValue("거래명세표_프로젝트별조회", chkShowProject.IsChecked.ToString());
                }
                chkSameProdCollection.Visibility = Visibility.Hidden;
            }
            ControlsUtil.PerformClick(btnQuery);
        }

        private void chkCustEmail_Click(object sender, RoutedEventArgs e) {
            if (e.RoutedEvent == null) {
                return;
            }
            // This only saves the choice. No query runs until the next search.
            m_cfgForm.SetValue("거래명세표_이메일누락거래처제외", chkCustEmail.IsChecked.ToString());
        }

        private void chkShowProject_Click(object sender, RoutedEventArgs e) {
            if (e.RoutedEvent == null) {
                return;
            }
            m_cfgForm.SetValue("거래명세표_프로젝트별조회", chkShowProject.IsChecked.ToString());
            

            // The project view hides the construction-name column, and turning it off brings the
            // column back.
            if (chkShowProject.IsChecked == true) {
                col_const_name.Visible = false;
                col_const_name.ShowInColumnChooser = false;
            }
            else {
                col_const_name.Visible = true;
                col_const_name.ShowInColumnChooser = true;
            }
            ControlsUtil.PerformClick(btnQuery);
        }

        private void chkSameProdCollection_Click(object sender, RoutedEventArgs e) {
            if (e.RoutedEvent == null) {
                return;
            }
            ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// Prepares the screen once and returns false if the shared LoadedCommon setup fails. It
        /// restores saved choices from m_cfgForm, sets up controls that depend on add-on settings,
        /// and then runs InitSpread, InitFormConfig and InitControlsDetail in that order.
        /// </summary>
        private bool InitControls() {
            if (!LoadedCommon(m_cfgForm)) {
                return false;
            }

            m_bAldarixYn = false;

            // m_bAldarixYn is set only for one database user. It adds sort option 11 below.
            if (GVar.Db.DbUser == "sodamcorp") {
                m_bAldarixYn = true;
            }

            if (GVar.ConfigDB.AddonWeblink) {
                m_bProductReceipt = true;
            }

            // The deposit-print checkbox is hidden for any UI language other than ko-KR.
            if (Settings.Default.Language != "ko-KR") {
                chkPrnDeposit.Visibility = Visibility.Collapsed;
            }

            #region cmb

            FillComboBoxUtil.Fill(cmbCustomerCategory, CustomerCategoryTable.GetFillComboBoxData("customer_category"));
            FillComboBoxUtil.Fill(cmbCustomerCategory2, CustomerCategoryTable.GetFillComboBoxData("customer_category2"));
            FillComboBoxUtil.Fill(cmbCustomerCategory3, CustomerCategoryTable.GetFillComboBoxData("customer_category3"));

            #region CmbUserType 고객/담당자/승인자 구분
            var userTypeList = new List<KeyValuePair<int, string>>();
            userTypeList.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str02132));
            userTypeList.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str04983));
            userTypeList.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str04982));
            userTypeList.Add(new KeyValuePair<int, string>(3, Properties.Resources.Str05646));
            CmbUserType.ItemsSource = userTypeList;
            // The saved value is a list position. A non-numeric saved value would make int.Parse
            // throw.
            CmbUserType.SelectedIndex = int.Parse(m_cfgForm.GetValue("거래명세표_담당자구분", "0"));
            #endregion

            #region cmbOrderBy1
            var orderByList1 = new List<KeyValuePair<int, string>>();
            orderByList1.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str00516)); // 적요
            orderByList1.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str00421)); // 상품명
            orderByList1.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str00170)); // 규격
            orderByList1.Add(new KeyValuePair<int, string>(3, Properties.Resources.Str00634)); // 정번호
            orderByList1.Add(new KeyValuePair<int, string>(4, Properties.Resources.Str05328)); // 바로가기
            orderByList1.Add(new KeyValuePair<int, string>(5, Properties.Resources.Str00105)); // 수정일
            cmbOrderBy1.ItemsSource = orderByList1;
            cmbOrderBy1.SelectedIndex = int.Parse(m_cfgForm.GetValue("거래명세표_정렬구분1", "0"));
            #endregion

            #region cmbOrderBy2
            var orderByList2 = new List<KeyValuePair<int, string>>();
            orderByList2.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str00117)); // 동록일
            orderByList2.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str00086)); // 상품
            orderByList2.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str00551)); // 상품타입
            orderByList2.Add(new KeyValuePair<int, string>(3, Properties.Resources.Str00829)); // 시리얼넘버
            orderByList2.Add(new KeyValuePair<int, string>(4, Properties.Resources.Str00085)); // 프로젝트
            orderByList2.Add(new KeyValuePair<int, string>(5, Properties.Resources.Str03674)); // 제조사
            orderByList2.Add(new KeyValuePair<int, string>(6, Properties.Resources.Str01913)); // 바코드
            orderByList2.Add(new KeyValuePair<int, string>(6, Properties.Resources.Str01810)); // 바코드2
            orderByList2.Add(new KeyValuePair<int, string>(8, Properties.Resources.Str13040)); // 원 산지
            orderByList2.Add(new KeyValuePair<int, string>(9, Properties.Resources.Str02258)); // 대표단가
            orderByList2.Add(new KeyValuePair<int, string>(10, "상품코드")); // 상품코드
            // 정렬11 : 임의번호순 : idx_removal
            if (m_bAldarixYn) {
                orderByList2.Add(new KeyValuePair<int, string>(11, "임의번호순")); // 임의번호순
            }
            if (GVar.ConfigDB.AddonMelsavia) {
                orderByList2.Add(new KeyValuePair<int, string>(12, "상품타입순")); // 상품타입순
            }
            cmbOrderBy2.ItemsSource = orderByList2;
            // The saved index is a position, and options 11 and 12 are added only under their
            // flags. For example, with m_bAldarixYn off and the add-on on, "상품타입순" (key 12) is at
            // position 11.
            cmbOrderBy2.SelectedIndex = int.Parse(m_cfgForm.GetValue("거래명세표_정렬구분2", "0"));

            //drarenex : 오름차순 /  내림차순
            if (GVar.Db.DbUser == "drarenex"
                || GVar.Db.DbUser == "calderel"
                || GVar.Db.DbUser == "dalvalia"
            ) {
                // For the listed database users, the ascending/descending combo appears only when
                // position 2, the product-type sort, is selected at load time.
                if (cmbOrderBy2.SelectedIndex == 2) {
                    cmbOrderBy.Visibility = Visibility.Visible;
                }
            }

            #endregion
            #region cmbOrderBy
            var orderByList = new List<KeyValuePair<int, string>>();
            orderByList.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str02433)); // ASC
            orderByList.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str02442)); // DESC
            cmbOrderBy.ItemsSource = orderByList;
            cmbOrderBy.SelectedIndex = int.Parse(m_cfgForm.GetValue("거래명세표_정렬차순", "0"));
            #endregion

            #endregion

            // This add-on forces three filters on, and the other branch restores two of them from
            // saved settings.
            if (GVar.ConfigDB.AddonSoltelio) {
                chkContainReturns.IsChecked = true;
                chkPrnDeposit.IsChecked = true;
                chkCustomerSearch.IsChecked = true;
            } else {
                chkContainReturns.IsChecked = bool.Parse(m_cfgForm.GetValue("기간전반품내역포함", false.ToString()));
                chkPrnDeposit.IsChecked = bool.Parse(m_cfgForm.GetValue("거래명세표_입금내역출력", "False"));
            }
            // This runs after the branch above, so the saved value decides this checkbox in both
            // cases.
            chkCustomerSearch.IsChecked = bool.Parse(m_cfgForm.GetValue("거래명세표_거래처별내역조회", "False"));
            if (GVar.ConfigDB.AddonProjectManage) {
                if (chkCustomerSearch.IsChecked == true) {
                    chkShowProject.Visibility = Visibility.Visible;
                    chkShowProject.IsChecked = bool.Parse(m_cfgForm.GetValue("거래명세표_프로젝트별조회", "False"));
                }
                else {
                    chkShowProject.Visibility = Visibility.Hidden;
                    chkShowProject.IsChecked = false;
                    m_cfgForm.SetValue("거래명세표_프로젝트별조회", chkShowProject.IsChecked.ToString());
                }

                m_parm = new ProjectFindWindow.Params("");
                // The project finder and the storehouse combo use the same office rule. They use
                // this screen's office code when the add-on or m_bUniqueYn is set, and the
                // logged-in user's office otherwise.
                if (GVar.ConfigDB.AddonMarsaYn || m_bUniqueYn) {                    
                    m_parm.Ocode = m_iOcode;
                }
                else {
                    m_parm.Ocode = GVar.LoginUser.OfficeCode;
                }
                // The customer code that was passed in, if any, is applied to the project search
                // in advance.
                if (!String.IsNullOrEmpty(m_ccode)) {
                    m_parm.CCode = GMod.ConvertToInt(m_ccode);
                }
                m_parm.IsAllowMultiSelect = true;
                fbProject.Parms = m_parm;
                pnlFbProject.Visibility = Visibility.Visible;
                // The construction-name column is hidden only while the project view is both
                // checked and enabled.
                if (chkShowProject.IsChecked == true && chkShowProject.IsEnabled) {
                    col_const_name.Visible = false;
                    col_const_name.ShowInColumnChooser = false;
                }
                else {
                    col_const_name.Visible = true;
                    col_const_name.ShowInColumnChooser = true;
                }
            }
            else {
                chkShowProject.Visibility = Visibility.Hidden;
                pnlFbProject.Visibility = Visibility.Hidden;
                col_const_name.Visible = false;
                col_const_name.ShowInColumnChooser = false;
            }

            if (m_bProductReceipt) {
                //웹링크는 상품검색
                dpProduct.Visibility = Visibility.Visible;
                // PC-level settings choose which product finder is used: the DALVAZO finder, then
                // the full finder, then the informal one.
                if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False"))) {
                    var parm = new ProductDalvazoFindWindow.Params("");
                    parm.IsMultiQtyView = false;
                    fbProduct.Parms = parm;
                }
                else {
                    if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False"))) {
                        var parm = new ProductFindWindow.Params("");
                        parm.IsMultiQtyView = false;
                        fbProduct.Parms = parm;
                    }
                    else {
                        var parm = new ProductInformalFindWindow.Params("");
                        parm.IsMultiQtyView = false;
                        fbProduct.Parms = parm;
                    }
                }
            }
            else {
                dpProduct.Visibility = Visibility.Hidden;
            }

            if (GVar.ConfigDB.AddonWeblink) {
                // The email-exclusion checkbox takes this control's own visibility and then
                // restores its saved state.
                chkCustEmail.Visibility = this.Visibility;
                chkCustEmail.IsChecked = bool.Parse(m_cfgForm.GetValue("거래명세표_이메일누락거래처제외", "False"));
            }

            if (chkCustomerSearch.IsChecked == true) {
                chkSameProdCollection.Visibility = Visibility.Hidden;
            }
            else {
                chkSameProdCollection.Visibility = Visibility.Hidden;
            }

            // The sale-out buttons exist only with the sale-out add-on in sale mode. They pair
            // with the take-view handling in rdoPrnTake_Click.
            if (GVar.ConfigDB.AddonSaleOutResult && m_bizMode == BizMode.SALE) {
                btnSaleOut.Visibility = Visibility.Visible;
                btnOutCancel.Visibility = Visibility.Visible;
            }

            if (!GVar.ConfigDB.AddonSerialManager) {
                dataGrid1.SetColumnHidden("serialno", true);
            }

            //창고이동 넣어달라함. 창고 조회조건 추가
            if (GVar.ConfigDB.AddonMarsaYn || m_bUniqueYn) {
                // The storehouse filter lists that office's storehouses with an "ALL" item at the
                // top.
                FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(this.m_iOcode, ""), FillComboBoxUtil.TopItemType.ALL);
            } else {
                FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(GVar.LoginUser.OfficeCode, ""), FillComboBoxUtil.TopItemType.ALL);
            }

            if (GVar.ConfigDB.AddonLebj6307) {
                dcpSearch.Visibility = Visibility.Visible;
                var list = new ArrayList();
                list.Add(new SearchManageBox.SearchItem("b.pnorm", Properties.Resources.Str00083, false));
                // The remarks field is searched in both modes. Only its label differs between sale
                // and buy.
                if (m_bizMode == BizMode.SALE) {
                    list.Add(new SearchManageBox.SearchItem("b.remarks", Properties.Resources.Str01956, false));
                }
                else {
                    list.Add(new SearchManageBox.SearchItem("b.remarks", Properties.Resources.Str05085, false));
                }
                searchManageBox.Setting(list, 2, m_cfgForm);
            }

            //복합결제 묶음조회
            if (chkPrnDeposit.IsChecked == true) {
                // Combined-payment grouping applies only when deposit lines are printed. Otherwise
                // it is hidden and unchecked, so publish keys never use nidx_com.
                chkSumCom.Visibility = Visibility.Visible;
                chkSumCom.IsChecked = bool.Parse(m_cfgForm.GetValue("거래명세표_복합결제묶음조회", "False"));
            } else {
                chkSumCom.Visibility = Visibility.Hidden;
                chkSumCom.IsChecked = false;
            }

            // This restores the choice that decides whether btnPublish_Click reruns the query and
            // reselects rows before publishing.
            chkReRefresh.IsChecked = bool.Parse(m_cfgForm.GetValue("거래명세표_발행시재조회", "False"));

            // These run after the checkboxes and combos above have been restored, so they see the
            // final state of those controls.
            InitSpread();
            InitFormConfig();
            InitControlsDetail();

            // Sale users who may not see buy prices lose the five amount columns and get a short
            // floating notice.
            if (!GVar.Auth.IsShowBuyPrice && m_bizMode == BizMode.SALE) {
                // 권한에 따른 필드 보이기/숨기기
                dataGrid1.SetColumnHidden("price", true);
                dataGrid1.SetColumnHidden("sup_amt", true);
                dataGrid1.SetColumnHidden("vat", true);
                dataGrid1.SetColumnHidden("dc", true);
                dataGrid1.SetColumnHidden("tot_amt", true);
                
                FloatMsg.Show(Properties.Resources.Str04213, this, false, 1000);
            }

            // DataTable.Copy gives this screen its own error table with the template's columns, so
            // changes to it stay out of the shared template.
            m_dtTable_Err = ModShopLinker.GetSLErrEmptyTable().Copy();

            return true;
        }
    }
}
