/*
 * Implements a WPF window that wipes transaction data from the connected MySQL database and,
 * depending on which boxes are checked, also resets master data: customers, products, categories,
 * cards, bank books, storehouses, employees, prices, accounting totals, contracts, departments,
 * settings and offices. btnDelete_Click drives the whole run in order: it checks the admin flag
 * and the ADMIN password, then takes a mysqldump backup through IsBackUpValid and DBBackup_MySql
 * unless one was already made today. It then enforces dependencies between the checkboxes, asks
 * for confirmation, and issues a long fixed sequence of TRUNCATE, DELETE, UPDATE and INSERT
 * statements through GVar.Db with foreign key checks switched off. The per-window config object
 * m_cfgForm is shared by window placement and by the daily backup marker. A progress bar advances
 * as steps finish, and the control panels stay disabled until a finally block restores them.
 */
using DevExpress.Xpf.Printing;
using J3Main.Modules;
using MjLib;
using MjWpfForms;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace J3Main
{
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class DataClearWindow : System.Windows.Window
    {
        /// <summary>
        /// Counts wrong ADMIN passwords entered in btnDelete_Click for the life of this window
        /// instance; the third miss ends the dialog. A correct password does not reset it.
        /// </summary>
        private int m_pwdCheckCnt = 0;
        /// <summary>
        /// Settings store for this window, keyed by the class name. It holds the window placement
        /// and the DataClear_Last date string that limits the pre-delete backup to once per
        /// calendar day.
        /// </summary>
        private IConfigManager m_cfgForm;
        /// <summary>
        /// When true, IsBackUpValid skips the backup check and the dump entirely.
        /// </summary>
        private bool m_bDebugMode;

        /// <summary>
        /// Loads this window's stored configuration before Loaded fires, so Window_Loaded,
        /// Window_Closing and IsBackUpValid all work on the same config object.
        /// </summary>
        public DataClearWindow()
        {
            InitializeComponent();

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
        }

        #region 창 이벤트 처리

        /// <summary>
        /// Runs three gates in order: view/use authority for this window's class name, restoring
        /// the saved placement, then filling the log label. Any gate that returns false closes the
        /// window at once, and the later gates do not run.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GVar.Auth.CheckAuth(this.GetType().Name, DbObject.AuthorityType.VIEW_OR_USE, false))
            {
                this.Close();
                return;
            }

            // 창 설정을 로딩하고 창 위치 및 크기를 조정
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                this.Close();
                return;
            }

            // 컨트롤 리스트 초기화
            if (!InitControls())
            {
                this.Close();
                return;
            }
        }

        /// <summary>
        /// Saves window position and size through the config object loaded in the constructor.
        /// Closing also fires for the closes triggered by failed gates in Window_Loaded and by
        /// setting DialogResult, so placement is saved in those cases as well.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // 창위치 저장
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        #endregion
        #region 닫기버튼 이벤트 처리

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {

        }

        #endregion

        #region 컨트롤 초기화

        /// <summary>
        /// Shows a single resource string in logLabel. The StringBuilder itself becomes the label
        /// content, so WPF renders it through ToString, including the trailing line break that
        /// AppendLine adds. The method returns true on every path, so this gate does not close the
        /// window.
        /// </summary>
        private bool InitControls()
        {
            StringBuilder buf = new StringBuilder();
            buf.AppendLine(Properties.Resources.Str04823);
            logLabel.Content = buf;

            return true;
        }

        #endregion
        /// <summary>
        /// Copies the state of the select-all box to every other CheckBox that is a direct child of
        /// a DockPanel in CheckboxGrid. Panels are not filtered by visibility here, unlike in
        /// GetCheckedCount.
        /// </summary>
        private void chkAll_Click(object sender, RoutedEventArgs e)
        {
            bool isChecked = chkAll.IsChecked.Value;

            // 모든 체크박스 조작
            foreach (var dock in CheckboxGrid.Children.OfType<DockPanel>())
            {
                foreach (var checkBox in dock.Children)
                {
                    var chk = checkBox as CheckBox;
                    // Skipping the box named chkAll keeps the select-all box from being
                    // overwritten. Only direct children of each DockPanel are visited, so check
                    // boxes nested inside further containers are left alone.
                    if (chk != null && chk.Name != "chkAll")
                    {
                        chk.IsChecked = isChecked;
                    }
                }
            }
        }

        /// <summary>
        /// Performs the whole reset on the UI thread in one pass. The order is: admin flag, ADMIN
        /// password, daily backup, checkbox dependency rules, a yes/no confirmation whose text
        /// depends on the database user, and then the statements. Transaction tables are cleared
        /// regardless of the boxes; master data is touched only for checked boxes. Every early
        /// return before foreign key checks are disabled leaves the database unchanged. If a step
        /// throws, the exception goes to GMod.ExceptionCommon, and the finally block still restores
        /// foreign key checks and the controls.
        /// </summary>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            // Only a logged-in admin may proceed. The password below is checked against the ADMIN
            // account whoever is logged in, so an admin other than ADMIN must still type ADMIN's
            // password.
            if (GVar.LoginUser.IsAdmin == false)
            {
                MsgBox.ShowExclamation(Properties.Resources.Str04034);
                return;
            }

            // Builds a WHERE clause that matches the ADMIN row whose stored login_passwd equals
            // the value Crypto.GetSHA256Hash returns for the typed password. A count of zero or
            // less means the password did not match.
            string sWhere = string.Format("login_id = 'ADMIN' AND login_passwd = '{0}'", Crypto.GetSHA256Hash(txtPassword.Password));
            if (GVar.Db.GetRowCount("employees", sWhere, false) <= 0)
            {
                MsgBox.ShowError(Properties.Resources.Str04037);
                this.txtPassword.Focus();

                m_pwdCheckCnt++;

                // Each miss refocuses the password box and increments the counter. On exactly the
                // third miss an information box is shown and DialogResult is set to true, which
                // closes a window opened with ShowDialog; earlier misses only return.
                if (m_pwdCheckCnt == 3)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str04035);
                    DialogResult = true;
                    return;
                }
                return;
            }

            // Stops here if the backup was required today and failed; IsBackUpValid has already
            // shown the message, and no data has changed yet.
            if (IsBackUpValid() == false)
            {
                return;
            }

            // Dependency rules between boxes, checked before anything changes. Deleting customers
            // needs special prices and special discounts checked. Deleting products needs
            // multi-price, special prices and special discounts. Deleting product categories needs
            // products, and deleting employees needs customers. Each violated rule shows its own
            // resource message and returns.
            if (chkDelCustomer.IsChecked == true && (chkDelSpecialPrice.IsChecked != true || chkDelSpecialDC.IsChecked != true))
            {
                MsgBox.ShowExclamation(Properties.Resources.Str04832);
                return;
            }

            if (chkDelProduct.IsChecked == true && (chkDelMultiPrice.IsChecked != true || chkDelSpecialPrice.IsChecked != true || chkDelSpecialDC.IsChecked != true))
            {
                MsgBox.ShowExclamation(Properties.Resources.Str04836);
                return;
            }

            if (chkDelProdCate.IsChecked == true && chkDelProduct.IsChecked != true)
            {
                MsgBox.ShowExclamation(Properties.Resources.Str04838);
                return;
            }

            // Example: employees checked with customers unchecked stops here even when every
            // earlier rule passes.
            if (chkDelEmployees.IsChecked == true && chkDelCustomer.IsChecked != true)
            {
                MsgBox.ShowExclamation(Properties.Resources.Str04837);
                return;
            }


            bool isDeleteAllCustomer = false;
            // The connecting database user decides the scope. For the user named mj, customers and
            // products with codes up to 10 survive (partial mode). For any other user,
            // isDeleteAllCustomer is true: customers are truncated and products keep only code 1.
            // Each mode shows its own confirmation text, and No returns before any change.
            if (GVar.Db.DbUser == "mj")
            {
                isDeleteAllCustomer = false;
                if (MsgBox.ShowYesNo(this, Properties.Resources.Str04825) == MessageBoxResult.No)
                {
                    return;
                }
            }
            else
            {
                isDeleteAllCustomer = true;
                if (MsgBox.ShowYesNo(this, Properties.Resources.Str04826) == MessageBoxResult.No)
                {
                    return;
                }
            }

            this.Cursor = Cursors.Wait;
            // Disabling the checkbox grid, info grid and bottom panel blocks another click or a
            // checkbox change while the statements run on this thread.
            this.SetEnableControls(false);

            // Progress maximum is 45, plus one for each checked box in a visible panel, plus one
            // when office-customer balance management is on. Example: 4 boxes checked with that
            // addon on gives 45 + 4 + 1 = 50. The steps below add one each as they finish.
            int iMaxProgess = 45 + this.GetCheckedCount();
            if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
            {
                iMaxProgess += 1;
            }

            UpdateProgressUtil.SetMaximum(this.m_totalProgressBar, iMaxProgess);
            UpdateProgressUtil.SetValue(this.m_totalProgressBar, 0);

            // Foreign key checks are turned off for this MySQL session because MySQL refuses to
            // TRUNCATE a table referenced by a foreign key while checks are on, and this lets
            // parent and child tables be emptied in any order. This call sits outside the try; the
            // finally block turns the checks back on.
            GVar.Db.ExecuteNonQuery("SET FOREIGN_KEY_CHECKS = 0");
            // Becomes true only after the last step. The finally block uses it to choose between
            // reporting success and only cleaning up.
            bool bSuccess = false;

            try
            {
                // 매출관련 - 시작
                if (GVar.Db.IsExistRow("sale_d_set"))
                {
                    // Each table is truncated only when IsExistRow reports a row, so an empty
                    // table costs just the check.
                    GVar.Db.ExecuteNonQuery("TRUNCATE sale_d_set");
                }
                // The bar advances after each table whether or not it had rows. The new value is
                // read back from the bar itself, so the bar serves as the step counter.
                UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);

                if (GVar.Db.IsExistRow("sale_m"))
                {
                    GVar.Db.ExecuteNonQuery("TRUNCATE sale_m");
                }
                UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);

                if (GVar.Db.IsExistRow("sale_d"))
                {
                    GVar.Db.ExecuteNonQuery("TRUNCATE sale_d");
                }
                UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);

                // Expiration-date tables are handled only with that addon. The buy-side table is
                // also checked for existence first, and neither table advances the progress bar.
                if (GVar.ConfigDB.AddonExpriation)
                {
                    if (GVar.Db.IsExistRow("sale_d_expriation"))
                    {
                        GVar.Db.ExecuteNonQuery("TRUNCATE sale_d_expriation");
                    }
                    if (GVar.Db.IsExistTable("buy_d_expriation"))
                    {
                        if (GVar.Db.IsExistRow("buy_d_expriation"))
                        {
                            GVar.Db.ExecuteNonQuery("TRUNCATE buy_d_expriation");
                        }
                    }

                }

                // Lot tables are cleared only with the lot addon, and they add no progress step.
                if (GVar.ConfigDB.AddonLotManage)
                {
                    if (GVar.Db.IsExistRow("sale_d_mj_lot"))
                    {
                        GVar.Db.ExecuteNonQuery("TRUNCATE sale_d_mj_lot");
                    }
                }

                // 매입관련 - 시작
                if (GVar.Db.IsExistRow("buy_d_set"))
                {
                    GVar.Db.ExecuteNonQuery("TRUNCATE buy_d_set");
                }
                UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);

                if (GVar.Db.IsExistRow("buy_m"))
                {
                    GVar.Db.ExecuteNonQuery("TRUNCATE buy_m");
                }
                UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);

                if (GVar.Db.IsExistRow("buy_d"))
                {
                    GVar.Db.ExecuteNonQuery("TRUNCATE buy_d");
                }
                UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);
                
                if (GVar.Db.IsExistRow("buy_log"))
                {
                    GVar.Db.ExecuteNonQuery("TRUNCATE buy_log");
                }
                UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);

                // Tables for this addon are cleared without any progress step.
                if (GVar.ConfigDB.AddonSoltelio == true)
                {
                    if (GVar.Db.IsExistRow("sale_buy_sd"))
                    {
                        GVar.Db.ExecuteNonQuery("TRUNCATE sale_buy_sd");
                    }

                    if (GVar.Db.IsExistRow("sale_cargoinvoice"))
                    {
                        GVar.Db.ExecuteNonQuery("TRUNCATE sale_cargoinvoice");
                    }

                    if (GVar.Db.IsExistRow("sale_factory_referral"))
                    {
                        GVar.Db.ExecuteNonQuery("TRUNCATE sale_factory_referral");
                    }
                }

                // 입출금관련
                if (GVar.Db.IsExistRow("payment"))
                {
                    GVar.Db.ExecuteNonQuery("TRUNCATE payment");
                }
                UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);

                if (GVar.Db.IsExistRow("payment_log"))
                {
                    GVar.Db.ExecuteNonQuery("TRUNCATE payment_log");
                }
                UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);

                if (GVar.Db.IsExistRow("receive"))
                {
                    GVar.Db.ExecuteNonQuery("TRUNCATE receive");
                }
                UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);

                // 경감세율 데이터정보
                if (GVar.ConfigDB.AddonTaxRefund)
                {
                    if (GVar.Db.IsExistRow("taxrefunddata"))
                    {
                        GVar.Db.ExecuteNonQuery("TRUNCATE taxrefunddata");
                    }
                    UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);
                }

                if (GVar.Db.IsExistRow("receive_log"))
                {
                    GVar.Db.ExecuteNonQuery("TRUNCATE receive_log");
                }
                UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);

                if (GVar.Db.IsExistRow("accountbook_m"))
                {
                    GVar.Db.ExecuteNonQuery("TRUNCATE accountbook_m");
                }
                UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);

                if (GVar.Db.IsExistRow("accountbook_d"))
                {
                    GVar.Db.ExecuteNonQuery("TRUNCATE accountbook_d");
                }
                UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);

                if (GVar.Db.IsExistRow("billnote"))
                {
                    GVar.Db.ExecuteNonQuery("TRUNCATE billnote");
                }
                UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);

                if (GVar.Db.IsExistRow("billnote_begin"))
                {
                    GVar.Db.ExecuteNonQuery("TRUNCATE billnote_begin");
                }
                UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);

                if (GVar.Db.IsExistRow("cashbook"))
                {
                    GVar.Db.ExecuteNonQuery("TRUNCATE cashbook");
                }
                UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);

                if (GVar.Db.IsExistRow("point_edit"))
                {
                    GVar.Db.ExecuteNonQuery("TRUNCATE point_edit");
                }
                UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);

                if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
                {
                    if (GVar.Db.IsExistRow("office_x_customer_move_balance"))
                    {
                        GVar.Db.ExecuteNonQuery("TRUNCATE office_x_customer_move_balance");
                    }
                    UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);
                }

                //
                // 3-1. 거래처 미수/미지급/포인트 기초잔액 삭제
                //
                // 숍관리 사용시 거래처는 미수 포인트 기초잔액 0으로 갱신해야함. -- 
                if (chkDelCustomer.IsChecked == true)
                {
                    // With customers being deleted, customer opening balances are emptied
                    // outright, as are the office opening balances and shop customer rows when
                    // their addons are on.
                    if (GVar.Db.IsExistRow("customer_begin_balance"))
                    {
                        GVar.Db.ExecuteNonQuery("TRUNCATE customer_begin_balance");
                    }
                    if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
                    {
                        if (GVar.Db.IsExistRow("office_x_customer_begin_balance"))
                        {
                            GVar.Db.ExecuteNonQuery("TRUNCATE office_x_customer_begin_balance");
                        }
                    }
                    if (GVar.ConfigDB.AddonShopManage)
                    {
                        if (GVar.Db.IsExistRow("customers_s"))
                        {
                            GVar.Db.ExecuteNonQuery("TRUNCATE customers_s");
                        }
                    }
                }
                else
                {
                    // Customers stay, so only opening rows with yyyymm 0 are kept, and their
                    // arrear and receivable amounts are zeroed. Shop customers keep their rows but
                    // lose their current points.
                    GVar.Db.ExecuteNonQuery("DELETE FROM customer_begin_balance WHERE yyyymm <> 0");
                    GVar.Db.ExecuteNonQuery("UPDATE customer_begin_balance SET begin_arrear = 0, begin_recvbl = 0");
                    if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
                    {
                        GVar.Db.ExecuteNonQuery("DELETE FROM office_x_customer_begin_balance WHERE yyyymm <> 0");
                        GVar.Db.ExecuteNonQuery("UPDATE office_x_customer_begin_balance SET begin_arrear = 0, begin_recvbl = 0");
                    }
                    if (GVar.ConfigDB.AddonShopManage)
                    {
                        GVar.Db.ExecuteNonQuery("UPDATE customers_s SET cur_point = 0");
                    }

                }
                UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);

                //
                // 3-2. 기초잔액(미수/미지급) 0으로 초기화.
                //
                GVar.Db.ExecuteNonQuery("UPDATE customers SET cur_arrear = 0, cur_recvbl = 0, cur_pt = 0, data_updated = data_updated");
                // 위의 1단계 쿼리에서 기초미수금액은 모두 삭제한다.
                // 이후 2단계 쿼리에서 기초잔액 미수 -> 미수금 미지급 -> 미지급금 insert후에
                // update 쿼리에서 begin_balance 값을 읽어온다. 
                // 따라서 0으로 초기화한다.
                GVar.Db.ExecuteNonQuery("UPDATE customer_begin_balance SET begin_arrear = 0, begin_recvbl = 0, begin_pt = 0");
                // The same zeroing is mirrored on the per-office balance tables when the
                // office-customer balance addon is on. Assigning data_updated to itself, here and
                // in the customers update above, keeps its stored value; in MySQL an explicit
                // assignment stops an ON UPDATE timestamp from being refreshed.
                if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
                {
                    GVar.Db.ExecuteNonQuery("UPDATE office_x_customer_current_balance SET cur_arrear = 0, cur_recvbl = 0, cur_pt = 0, data_updated = data_updated");
                    GVar.Db.ExecuteNonQuery("UPDATE office_x_customer_begin_balance SET begin_arrear = 0, begin_recvbl = 0, begin_pt = 0");
                }
                UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);

                // Writes one customer change-log row that covers the three zeroed opening fields,
                // with 0 as the new value. The call is not inside its own try, so if it throws,
                // the outer catch ends the run.
                DbObject.CustomersTable.WriteUpdatedLogRow("기초미수금, 기초미불금, 기초포인트",
                                                                                "-",
                                                                                "-",
                                                                                "0",
                                                                                "전표 초기화");

                //
                // 4. 초기이월 재고 삭제
                //
                if (GVar.Db.IsExistRow("stock_begin"))
                {
                    // Opening-stock rows are emptied here. Current stock follows, and expiration
                    // and lot stock are emptied only with their addons; none of the three addon
                    // tables advances the bar.
                    GVar.Db.ExecuteNonQuery("TRUNCATE stock_begin");
                }
                UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);

                //
                // 5. 현재재고 삭제
                //
                if (GVar.Db.IsExistRow("stock_current"))
                {
                    GVar.Db.ExecuteNonQuery("TRUNCATE stock_current");
                }
                UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);

                if (GVar.ConfigDB.AddonExpriation)
                {
                    if (GVar.Db.IsExistRow("expriation_stock"))
                    {
                        GVar.Db.ExecuteNonQuery("TRUNCATE expriation_stock");
                    }
                }

                if (GVar.ConfigDB.AddonLotManage)
                {
                    if (GVar.Db.IsExistRow("mj_lot_stock"))
                    {
                        GVar.Db.ExecuteNonQuery("TRUNCATE mj_lot_stock");
                    }
                }

                //
                // 7. 견적관련 삭제
                //
                if (GVar.Db.IsExistRow("estimate_m"))
                {
                    GVar.Db.ExecuteNonQuery("TRUNCATE estimate_m");
                }
                UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);
                if (GVar.Db.IsExistRow("estimate_d"))
                {
                    GVar.Db.ExecuteNonQuery("TRUNCATE estimate_d");
                }
                UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);

                //
                // 8. 주문관련 삭제
                //
                if (GVar.Db.IsExistRow("sale_ord_m"))
                {
                    GVar.Db.ExecuteNonQuery("TRUNCATE sale_ord_m");
                }
                UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);
                if (GVar.Db.IsExistRow("sale_ord_d"))
                {
                    GVar.Db.ExecuteNonQuery("TRUNCATE sale_ord_d");
                }
                UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);
                if (GVar.Db.IsExistRow("sale_ord_sd"))
                {
                    GVar.Db.ExecuteNonQuery("TRUNCATE sale_ord_sd");
                }
                UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);
                if (GVar.Db.IsExistRow("buy_ord_m"))
                {
                    GVar.Db.ExecuteNonQuery("TRUNCATE buy_ord_m");
                }
                UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);
                if (GVar.Db.IsExistRow("buy_ord_d"))
                {
                    GVar.Db.ExecuteNonQuery("TRUNCATE buy_ord_d");
                }
                UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);
                if (GVar.Db.IsExistRow("buy_ord_sd"))
                {
                    GVar.Db.ExecuteNonQuery("TRUNCATE buy_ord_sd");
                }
                UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);

                if (GVar.Db.IsExistRow("stock_edit"))
                {
                    GVar.Db.ExecuteNonQuery("TRUNCATE stock_edit");
                }
                UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);

                if (GVar.Db.IsExistRow("ordnotice"))
                {
                    GVar.Db.ExecuteNonQuery("TRUNCATE ordnotice");
                }
                UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);

                if (GVar.Db.IsExistRow("sale_log"))
                {
                    GVar.Db.ExecuteNonQuery("TRUNCATE sale_log");
                }
                UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);

                // 11. 세금계산서 관련 삭제
                if (GVar.Db.IsExistRow("sale_tax_m"))
                {
                    GVar.Db.ExecuteNonQuery("TRUNCATE sale_tax_m");
                }
                UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);
                if (GVar.Db.IsExistRow("sale_tax_d"))
                {
                    GVar.Db.ExecuteNonQuery("TRUNCATE sale_tax_d");
                }
                UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);
                if (GVar.Db.IsExistRow("sale_tax_dumy"))
                {
                    GVar.Db.ExecuteNonQuery("TRUNCATE sale_tax_dumy");
                }
                UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);
                if (GVar.Db.IsExistRow("buy_tax_m"))
                {
                    GVar.Db.ExecuteNonQuery("TRUNCATE buy_tax_m");
                }
                UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);
                if (GVar.Db.IsExistRow("buy_tax_d"))
                {
                    GVar.Db.ExecuteNonQuery("TRUNCATE buy_tax_d");
                }
                UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);

                //
                // 이동관련 삭제
                //
                if (GVar.Db.IsExistRow("stock_move"))
                {
                    // Stock moves, their log, the addon-specific move tables and the move plans
                    // share one progress step, taken after the group.
                    GVar.Db.ExecuteNonQuery("TRUNCATE stock_move");
                }
                if (GVar.Db.IsExistRow("stock_move_log"))
                {
                    GVar.Db.ExecuteNonQuery("TRUNCATE stock_move_log");
                }

                if (GVar.ConfigDB.AddonExpriation)
                {
                    if (GVar.Db.IsExistRow("stock_move_expriation"))
                    {
                        GVar.Db.ExecuteNonQuery("TRUNCATE stock_move_expriation");
                    }
                }

                if (GVar.ConfigDB.AddonLotManage)
                {
                    if (GVar.Db.IsExistRow("stock_move_mj_lot"))
                    {
                        GVar.Db.ExecuteNonQuery("TRUNCATE stock_move_mj_lot");
                    }
                }

                if (GVar.Db.IsExistRow("stock_move_plan"))
                {
                    GVar.Db.ExecuteNonQuery("TRUNCATE stock_move_plan");
                }
                UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);

                // 18. 반입반출
                if (GVar.Db.IsExistRow("vanindata"))
                {
                    GVar.Db.ExecuteNonQuery("TRUNCATE vanindata");
                }
                UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);
                if (GVar.Db.IsExistRow("vanoutdata"))
                {
                    GVar.Db.ExecuteNonQuery("TRUNCATE vanoutdata");
                }
                UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);

                //
                // 12. 토더렌탈관련 테이블 삭제
                //
                if (GVar.Db.IsExistRow("salehold"))
                {
                    GVar.Db.ExecuteNonQuery("TRUNCATE salehold");
                }
                UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);
                if (GVar.Db.IsExistRow("posmoney"))
                {
                    GVar.Db.ExecuteNonQuery("TRUNCATE posmoney");
                }
                UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);
                if (GVar.Db.IsExistRow("workshift"))
                {
                    GVar.Db.ExecuteNonQuery("TRUNCATE workshift");
                }
                UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);

                //
                // 13. 실사대조관련 테이블 삭제
                // 
                if (GVar.Db.IsExistRow("stock_check"))
                {
                    GVar.Db.ExecuteNonQuery("TRUNCATE stock_check");
                }
                UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);

                //
                // 14. 영수증 내역 삭제
                //
                if (GVar.Db.IsExistRow("receipt_d", "nidx > 1"))
                {
                    // Receipt rows with nidx 1 are kept and only nidx 2 and up are deleted, so one
                    // base row survives in each receipt table.
                    GVar.Db.ExecuteNonQuery("DELETE FROM receipt_d WHERE nidx > 1");
                }
                UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);
                if (GVar.Db.IsExistRow("receipt_m", "nidx > 1"))
                {
                    GVar.Db.ExecuteNonQuery("DELETE FROM receipt_m WHERE nidx > 1");
                }
                UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);

                // 15 고정자산 삭제
                if (GVar.Db.IsExistRow("aslist_d"))
                {
                    // Fixed-asset detail rows are removed before the master rows. With foreign key
                    // checks off the order does not matter to MySQL, and one progress step covers
                    // both.
                    GVar.Db.ExecuteNonQuery("TRUNCATE aslist_d");
                }
                if (GVar.Db.IsExistRow("aslist_m"))
                {
                    GVar.Db.ExecuteNonQuery("TRUNCATE aslist_m");
                }
                UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);

                // 20. 생산관련
                if (GVar.ConfigDB.AddonJejoPro)
                {
                    // 제주프로용
                    if (GVar.Db.IsExistRow("makerequest_sd"))
                    {
                        // Each production table gets its own progress step, but only when the
                        // production addon is on.
                        GVar.Db.ExecuteNonQuery("TRUNCATE makerequest_sd");
                    }
                    UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);

                    if (GVar.Db.IsExistRow("makerequest_d"))
                    {
                        GVar.Db.ExecuteNonQuery("TRUNCATE makerequest_d");
                    }
                    UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);

                    if (GVar.Db.IsExistRow("makerequest_m"))
                    {
                        GVar.Db.ExecuteNonQuery("TRUNCATE makerequest_m");
                    }
                    UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);

                    if (GVar.Db.IsExistRow("makeord_w"))
                    {
                        GVar.Db.ExecuteNonQuery("TRUNCATE makeord_w");
                    }
                    UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);

                    if (GVar.Db.IsExistRow("makeord_d"))
                    {
                        GVar.Db.ExecuteNonQuery("TRUNCATE makeord_d");
                    }
                    UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);

                    if (GVar.Db.IsExistRow("makeord_m"))
                    {
                        GVar.Db.ExecuteNonQuery("TRUNCATE makeord_m");
                    }
                    UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);

                    if (GVar.Db.IsExistRow("makeordlist_d"))
                    {
                        GVar.Db.ExecuteNonQuery("TRUNCATE makeordlist_d");
                    }
                    UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);

                    if (GVar.Db.IsExistRow("makeordlist_m"))
                    {
                        GVar.Db.ExecuteNonQuery("TRUNCATE makeordlist_m");
                    }
                    UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);

                    if (GVar.Db.IsExistRow("makelist_d"))
                    {
                        GVar.Db.ExecuteNonQuery("TRUNCATE makelist_d");
                    }
                    UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);

                    if (GVar.Db.IsExistRow("makelist_m"))
                    {
                        GVar.Db.ExecuteNonQuery("TRUNCATE makelist_m");
                    }
                    UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);
                    if (GVar.Db.IsExistRow("makemap_m"))
                    {
                        GVar.Db.ExecuteNonQuery("TRUNCATE makemap_m");
                    }
                    UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);

                    if (GVar.Db.IsExistRow("makemap_category"))
                    {
                        GVar.Db.ExecuteNonQuery("TRUNCATE makemap_category");
                    }
                    UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);
                    // 제주프로용
                }
                ////////////////////////////////////////////////////////////////////////////

                ////////////////////////////////////////////////////////////////////////////
                // 1. 거래처 테이블 및 연결관련 테이블 삭제
                //
                if (chkDelCustomer.IsChecked == true)
                {
                    //account_cust
                    if (GVar.Db.IsExistRow("account_cust", "NOT (code LIKE 'XB%' OR code LIKE 'XC%')"))
                    {
                        // XB(은행), XC(카드사) 통장은 유지
                        GVar.Db.ExecuteNonQuery("DELETE FROM account_cust WHERE NOT (code LIKE 'XB%' OR code LIKE 'XC%')");
                    }
                    //
                    //customer_x_const
                    if (GVar.Db.IsExistRow("customer_x_constrt"))
                    {
                        // Customer links, contract balances, contacts and customer-category links
                        // are emptied before the customer rows themselves.
                        GVar.Db.ExecuteNonQuery("DELETE FROM customer_x_constrt");
                    }
                    //
                    //constrt_begin_balance
                    if (GVar.Db.IsExistRow("constrt_begin_balance"))
                    {
                        GVar.Db.ExecuteNonQuery("DELETE FROM constrt_begin_balance");
                    }
                    //
                    //customer_contact
                    if (GVar.Db.IsExistRow("customer_contact"))
                    {
                        GVar.Db.ExecuteNonQuery("DELETE FROM customer_contact");
                    }
                    //
                    //customer_x_product_category
                    if (GVar.Db.IsExistRow("customer_x_product_category"))
                    {
                        GVar.Db.ExecuteNonQuery("DELETE FROM customer_x_product_category");
                    }
                    
                    // 일부만 삭제 사용시(하자만 관리용, 공장 등)
                    if (isDeleteAllCustomer == false)
                    {
                        if (GVar.Db.IsExistRow("customers"))
                        {
                            // 기본 거래처는 삭제 하지 않음 (ID 10 이하)
                            // 따라서 product_m, product_d 에 생성된 거래처(ID 10 이하)는 참조 유지해야함
                            GVar.Db.ExecuteNonQuery("UPDATE product_m set cust_buy_code = NULL WHERE cust_buy_code > 10");
                            GVar.Db.ExecuteNonQuery("UPDATE product_d set cust_buy_code_d = NULL WHERE cust_buy_code_d > 10");
                            // Example: a product bought from customer 12 gets cust_buy_code NULL
                            // and customer 12 is deleted, while a product bought from customer 7
                            // keeps both the reference and the customer.
                            GVar.Db.ExecuteNonQuery("DELETE FROM customers WHERE code > 10");
                        }
                    }
                    // 모두삭제 사용시(전 거래처 모두 삭제)
                    else
                    {
                        if (GVar.Db.IsExistRow("customers"))
                        {
                            // 전체 거래처 삭제됨.
                            // 따라서 product_m, product_d 에 생성된 거래처(ID 10 이하)는 참조 무시함
                            GVar.Db.ExecuteNonQuery("UPDATE product_m set cust_buy_code = NULL ");
                            GVar.Db.ExecuteNonQuery("UPDATE product_d set cust_buy_code_d = NULL ");

                            // If the code column is AUTO_INCREMENT, TRUNCATE restarts its counter
                            // in MySQL. The partial-mode DELETE leaves the counter where it was.
                            GVar.Db.ExecuteNonQuery("TRUNCATE customers"); 
                        }
                    }
                    //
                    //customer_category
                    if (GVar.Db.IsExistRow("customer_category", "code <> 0"))
                    {
                        // Rows with code 0 survive in each of the three customer category tables;
                        // all other rows are removed.
                        GVar.Db.ExecuteNonQuery("DELETE FROM customer_category WHERE code <> 0");
                    }
                    //
                    //customer_category2
                    if (GVar.Db.IsExistRow("customer_category2", "code <> 0"))
                    {
                        GVar.Db.ExecuteNonQuery("DELETE FROM customer_category2 WHERE code <> 0");
                    }
                    //
                    //customer_category3
                    if (GVar.Db.IsExistRow("customer_category3", "code <> 0"))
                    {
                        GVar.Db.ExecuteNonQuery("DELETE FROM customer_category3 WHERE code <> 0");
                    }
                    //
                    //product_category_dc
                    if (GVar.Db.IsExistRow("product_category_dc"))
                    {
                        GVar.Db.ExecuteNonQuery("TRUNCATE product_category_dc");
                    }

                    // Both office balance tables are emptied here when the addon is on, including
                    // the begin-balance table that may already have been truncated above; a second
                    // pass simply finds no rows.
                    if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage == true)
                    {
                        if (GVar.Db.IsExistRow("office_x_customer_begin_balance"))
                        {
                            // 및 거래처별 전지점 b/s
                            GVar.Db.ExecuteNonQuery("TRUNCATE office_x_customer_begin_balance");
                        }

                        if (GVar.Db.IsExistRow("office_x_customer_current_balance"))
                        {
                            // 및 거래처별 전지점 b/s
                            GVar.Db.ExecuteNonQuery("TRUNCATE office_x_customer_current_balance");
                        }
                    }

                    UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);
                }
                ////////////////////////////////////////////////////////////////////////////

                //
                // 2. 상품 테이블 삭제
                //
                if (chkDelProduct.IsChecked == true)
                {
                    // Product scope follows the customer scope chosen from the database user.
                    // Partial mode keeps product and product-detail rows with codes up to 10; full
                    // mode keeps only product 1.
                    if (isDeleteAllCustomer == false)
                    {
                        // product_d
                        if (GVar.Db.IsExistRow("product_d", "pcode > 10"))
                        {
                            // Detail rows are keyed by pcode with 10 as the limit: product 10 and
                            // its detail rows stay, while 11 and above are deleted.
                            GVar.Db.ExecuteNonQuery("DELETE FROM product_d WHERE pcode > 10");
                        }
                        // product_m
                        if (GVar.Db.IsExistRow("product_m", "code > 10"))
                        {
                            GVar.Db.ExecuteNonQuery("DELETE FROM product_m WHERE code > 10");
                        }
                    }
                    else
                    {
                        // With the production addon, routing, bill-of-material and process tables
                        // are emptied too. The process master keeps code 1.
                        if (GVar.ConfigDB.AddonJejoPro)
                        {
                            // 추가된 적용창고 코드 삭제
                            // 제주프로 사용시
                            if (GVar.Db.IsExistRow("makejobpath_d"))
                                GVar.Db.ExecuteNonQuery("DELETE FROM makejobpath_d");
                            if (GVar.Db.IsExistRow("makejobpath_m"))
                                GVar.Db.ExecuteNonQuery("DELETE FROM makejobpath_m");
                            if (GVar.Db.IsExistRow("bomlist"))
                                GVar.Db.ExecuteNonQuery("DELETE FROM bomlist");
                            if (GVar.Db.IsExistRow("bomlist_yeo"))
                                GVar.Db.ExecuteNonQuery("DELETE FROM bomlist_yeo");
                            if (GVar.Db.IsExistRow("mft_process_d"))
                                GVar.Db.ExecuteNonQuery("DELETE FROM mft_process_d");
                            if (GVar.Db.IsExistRow("mft_process_m"))
                                GVar.Db.ExecuteNonQuery("DELETE FROM mft_process_m WHERE code <> 1");
                        }

                        // When offices are deleted too, product_d keeps only the row for product 1
                        // at office 1; otherwise every office's rows for product 1 stay. Example:
                        // a row with pcode 1 and ocode 2 is deleted in the first case and kept in
                        // the second.
                        if (chkDelOffices.IsChecked == true)
                        {
                            if (GVar.Db.IsExistRow("product_d", "( pcode <> 1 OR ocode <> 1 )"))
                            {
                                GVar.Db.ExecuteNonQuery("DELETE FROM product_d WHERE ( pcode <> 1 OR ocode <> 1 ) ");
                            }
                        }
                        else
                        {
                            if (GVar.Db.IsExistRow("product_d", "pcode <> 1"))
                            {
                                GVar.Db.ExecuteNonQuery("DELETE FROM product_d WHERE pcode <> 1 ");
                            }
                        }

                        // product_m
                        if (GVar.Db.IsExistRow("product_m", "code <> 1"))
                        {
                            // Every product except code 1 is deleted. The load-place, purchase and
                            // set tables are then emptied without any code filter.
                            GVar.Db.ExecuteNonQuery("DELETE FROM product_m WHERE code <> 1");
                        }

                        if (GVar.Db.IsExistRow("product_loadplace"))
                        {
                            GVar.Db.ExecuteNonQuery("DELETE FROM product_loadplace");
                        }

                        if (GVar.Db.IsExistRow("product_buy"))
                        {
                            GVar.Db.ExecuteNonQuery("DELETE FROM product_buy");
                        }
                        if (GVar.Db.IsExistRow("product_set"))
                        {
                            GVar.Db.ExecuteNonQuery("DELETE FROM product_set");
                        }
                    }
                    UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);
                }

                //
                // 숍 - 외부링크 인터페이스 초기화함
                //
                if (chkDelCustomer.IsChecked == true || chkDelOffices.IsChecked == true)
                {
                    // The external link table is cleared when either customers or offices are
                    // reset. The customer-product link table is cleared when either customers or
                    // products are reset.
                    if (GVar.Db.IsExistRow("ocustlink"))
                    {
                        GVar.Db.ExecuteNonQuery("DELETE FROM ocustlink");
                    }
                }

                if (chkDelCustomer.IsChecked == true || chkDelProduct.IsChecked == true)
                {
                    if (GVar.Db.IsExistRow("customer_x_product"))
                    {
                        GVar.Db.ExecuteNonQuery("DELETE FROM customer_x_product");
                    }
                }
               
                //
                // 3. 상품분류 초기화(대/중/소없음)
                //
                if (chkDelProdCate.IsChecked == true)
                {
                    // DeleteProductCategory rebuilds a default three-level category and points
                    // every remaining product at it.
                    DeleteProductCategory();
                    UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);
                }

                //
                // 4. 카드사 초기화(기존 카드사 삭제후 기본 카드사 추가) + 사업장 X
                //
                if (chkDelCard.IsChecked == true)
                {
                    // 카드사 테이블 삭제
                    if (GVar.Db.IsExistRow("credit_card"))
                    {
                        // Card companies are rebuilt from a fixed list. Existing cards and their
                        // XC account rows are removed first, then 21 default cards are inserted
                        // and mirrored into account_cust.
                        GVar.Db.ExecuteNonQuery("TRUNCATE credit_card");
                    }

                    // 계좌 - 카드사 삭제
                    if (GVar.Db.IsExistRow("account_cust", "code LIKE 'XC%'"))
                    {
                        GVar.Db.ExecuteNonQuery("DELETE FROM account_cust WHERE code LIKE 'XC%'");
                    }

                    //신용카드 데이터 삽입
                    StringBuilder sbquery = new StringBuilder();

                    // Explicit nidx values 1 to 21 go into the just-truncated table, all for
                    // office 1 with zero fee and zero settlement day. NOW() stamps the creation
                    // time on the server, and creator and updater are both 1.
                    sbquery.AppendLine(" INSERT INTO `credit_card` (`nidx`, `ocode`, `biztype`, `name`, `cardnumber`, `fee`, `setday`, `hidden`, `remarks`, `data_created`, `data_creator`, `data_updater`) VALUES ");
                    sbquery.AppendLine(" (1, 1, 1, '신한카드', '', 0, 0, 0, '', NOW(), 1,1),");
                    sbquery.AppendLine(" (2, 1, 1, '비씨카드', '', 0, 0, 0, '', NOW(), 1,1),");
                    sbquery.AppendLine(" (3, 1, 1, '삼성카드', '', 0, 0, 0, '', NOW(), 1,1),");
                    sbquery.AppendLine(" (4, 1, 1, 'KB국민카드', '', 0, 0, 0, '', NOW(), 1,1),");
                    sbquery.AppendLine(" (5, 1, 1, '현대카드', '', 0, 0, 0, '', NOW(), 1,1),");
                    sbquery.AppendLine(" (6, 1, 1, '롯데카드', '', 0, 0, 0, '', NOW(), 1,1),");
                    sbquery.AppendLine(" (7, 1, 1, '하나[구 하나SK]카드', '', 0, 0, 0, '', NOW(), 1,1),");
                    sbquery.AppendLine(" (8, 1, 1, '하나[구 외환]카드', '', 0, 0, 0, '', NOW(), 1,1),");
                    sbquery.AppendLine(" (9, 1, 1, 'NH농협카드', '', 0, 0, 0, '', NOW(), 1,1),");
                    sbquery.AppendLine(" (10, 1, 1, '씨티카드', '', 0, 0, 0, '', NOW(), 1,1),");
                    sbquery.AppendLine(" (11, 1, 1, 'SC은행리워드카드', '', 0, 0, 0, '', NOW(), 1,1),");
                    sbquery.AppendLine(" (12, 1, 1, '우리카드', '', 0, 0, 0, '', NOW(), 1,1),");
                    sbquery.AppendLine(" (13, 1, 1, '제주카드', '', 0, 0, 0, '', NOW(), 1,1),");
                    sbquery.AppendLine(" (14, 1, 1, '신협체크카드', '', 0, 0, 0, '', NOW(), 1,1),");
                    sbquery.AppendLine(" (15, 1, 1, '광주카드', '', 0, 0, 0, '', NOW(), 1,1),");
                    sbquery.AppendLine(" (16, 1, 1, '수협카드', '', 0, 0, 0, '', NOW(), 1,1),");
                    sbquery.AppendLine(" (17, 1, 1, '전북카드', '', 0, 0, 0, '', NOW(), 1,1),");
                    sbquery.AppendLine(" (18, 1, 1, '우체국카드', '', 0, 0, 0, '', NOW(), 1,1),");
                    sbquery.AppendLine(" (19, 1, 1, 'KDB카드', '', 0, 0, 0, '', NOW(), 1,1),");
                    sbquery.AppendLine(" (20, 1, 1, 'IBK기업은행카드', '', 0, 0, 0, '', NOW(), 1,1),");
                    sbquery.AppendLine(" (21, 1, 1, '현대증권체크카드', '', 0, 0, 0, '', NOW(), 1,1);");

                    GVar.Db.ExecuteNonQuery(sbquery.ToString());

                    // Clearing the builder lets it hold the second statement with no text left
                    // over from the first.
                    sbquery.Remove(0, sbquery.Length);
                    
                    //account_cust 테이블로 카드정보 데이터 insert
                    sbquery.AppendLine("INSERT INTO account_cust");
                    sbquery.AppendLine("(code, ocode, co_name, comp_sn, biztype, hidden, ccode_type, card_code)");
                    // Each card becomes an account row coded XC plus its nidx left-padded to four
                    // digits, with ccode_type 3 and card_code set to nidx. Example: nidx 7 gives
                    // code XC0007 and card_code 7.
                    sbquery.AppendLine("SELECT CONCAT('XC', LPAD(nidx, 4, '0')), ocode, name, cardnumber, biztype, hidden, 3, nidx FROM credit_card;");

                    GVar.Db.ExecuteNonQuery(sbquery.ToString());
                    UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);
                }

                //
                // 5. 계좌 초기화(기본 통장삭제)
                // 
                if (chkDelBankbook.IsChecked == true)
                {
                    //거래처의 통장계좌를 모두 NULL로 초기화
                    GVar.Db.ExecuteNonQuery("UPDATE account_cust SET bankbook_code = NULL");
                    if (GVar.Db.IsExistRow("bankbook_begin"))//통장 기초잔액 --> 초기화
                    {
                        //기초잔액관리 화면 상, 해당 통장이 없을때는 표시되지 않음 --> 최초 입력일자, 잔액은 문제되지 않음
                        GVar.Db.ExecuteNonQuery("TRUNCATE bankbook_begin");
                    }

                    // 거래처를 삭제하지 않을 경우 거래처의 통장 연결 초기화
                    if (chkDelCustomer.IsChecked == false)
                    {
                        // Customers stay, so their purchase and sale bank book links are nulled
                        // and logged. A failed log write only shows a message, and the reset
                        // carries on.
                        GVar.Db.ExecuteNonQuery("UPDATE customers SET bankbook_code_buy = NULL,  bankbook_code_sale = NULL");

                        try
                        {
                            DbObject.CustomersTable.WriteUpdatedLogRow("수금통장계좌, 지불통장계좌",
                                                                                        "-",
                                                                                        "-",
                                                                                        "0",
                                                                                        "전표 초기화");
                        }
                        catch (Exception)
                        {
                            MsgBox.ShowInformation("거래처 수정로그 작성에 실패하였습니다.");
                        }
                    }

                    // Bank book links on account rows are nulled again before the XB account rows
                    // and the bank book table itself are removed.
                    GVar.Db.ExecuteNonQuery("UPDATE account_cust SET bankbook_code = NULL");
                    //통장정보 데이터 삭제
                    if (GVar.Db.IsExistRow("account_cust", "code LIKE 'XB%'"))
                    {
                        GVar.Db.ExecuteNonQuery("DELETE FROM account_cust WHERE code LIKE 'XB%'");
                    }

                    if (GVar.Db.IsExistRow("bankbook"))
                    {
                        GVar.Db.ExecuteNonQuery("TRUNCATE bankbook");
                    }
                    UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);
                }

                //
                // 7,8. 창고정보 초기화(기본 창고 하나 추가) + 사업장 창고 링크 재설정
                //
                if (chkDelStoreHouses.IsChecked == true)
                {
                    // With offices also deleted, only storehouse 1 and its links survive. Every
                    // employee is pointed at storehouse 1, and storehouse 1's name is set to a
                    // default while its other descriptive fields are blanked.
                    if (chkDelOffices.IsChecked == true)
                    {
                        if (GVar.Db.IsExistRow("storehouses", "code <> 1"))
                        {
                            GVar.Db.ExecuteNonQuery("DELETE FROM storehouses WHERE code <> 1");
                        }
                        if (GVar.Db.IsExistRow("office_x_storehouse", "scode <> 1"))
                        {
                            GVar.Db.ExecuteNonQuery("DELETE FROM office_x_storehouse WHERE scode <> 1");
                        }
                        // 창고 변경으로 인해 부서 창고 변경
                        GVar.Db.ExecuteNonQuery("UPDATE employees SET scode = 1");
                        // The logged-in user's code is concatenated into the statement as
                        // data_updater.
                        GVar.Db.ExecuteNonQuery("UPDATE storehouses SET name = '기본창고', zipcode = '', addr_m = '', addr_d = '', telno = '', faxno = '', hpno = '', hidden = 0, remarks = '', data_updater = " + GVar.LoginUser.UserCode.ToString() + " WHERE code = 1");

                        UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);
                    }
                    else if (chkDelOffices.IsChecked == false)
                    {
                        // 기본 사업장만 남겨지므로, 연결된 창고외 모두 삭제(기본 사업장 창고 1개는 남겨짐)
                        if (GVar.Db.IsExistRow("storehouses", "code NOT IN ( SELECT MIN(scode) FROM office_x_storehouse GROUP BY ocode)"))
                        {
                            // Offices stay, so each office keeps the lowest storehouse code linked
                            // to it. Example: office 1 linked to 1 and 4 and office 2 linked to 2
                            // and 5 keep storehouses 1 and 2; 4 and 5 are deleted along with their
                            // links. An offices box in the indeterminate state matches neither
                            // branch and changes nothing.
                            GVar.Db.ExecuteNonQuery("DELETE FROM storehouses WHERE code NOT IN ( SELECT MIN(scode) FROM office_x_storehouse GROUP BY ocode)");
                        }

                        if (GVar.Db.IsExistRow("office_x_storehouse", "scode NOT IN (SELECT * from (SELECT MIN(scode) FROM office_x_storehouse GROUP BY ocode) as temp)"))
                        {
                            // The subquery is wrapped in a derived table because MySQL will not
                            // read, in a plain subquery, the table that a DELETE is modifying. The
                            // derived table is materialized first.
                            GVar.Db.ExecuteNonQuery("DELETE FROM office_x_storehouse where scode NOT IN (SELECT * from (SELECT MIN(scode) FROM office_x_storehouse GROUP BY ocode) as temp) ");
                        }
                    }
                }

                //
                // 9. 거래처 매입/매출 제한 복원(전체 허용)
                // 부서/거래처 초기화
                //
                if (chkDelEmployees.IsChecked == true)
                {
                    // 초기 사원(code 0, 1) 제외 삭제
                    if (GVar.Db.IsExistRow("employees", "code NOT IN (0, 1)"))
                    {
                        // Employees with code 0 and 1 are kept, all authority settings are
                        // emptied, and user groups 0 to 3 remain.
                        GVar.Db.ExecuteNonQuery("DELETE FROM employees WHERE code NOT IN (0, 1)");
                    }
                    //
                    // 권한 삭제
                    if (GVar.Db.IsExistRow("authority_set"))
                    {
                        GVar.Db.ExecuteNonQuery("TRUNCATE authority_set");
                    }
                    //
                    // 템플릿1,2,3 이외 삭제
                    if (GVar.Db.IsExistRow("authority_user_group", "code NOT IN (0,1,2,3)"))
                    {
                        GVar.Db.ExecuteNonQuery("DELETE FROM authority_user_group WHERE code NOT IN (0,1,2,3)");
                    }
                    //
                    // Grid 화면 초기화
                    //
                    GVar.Db.ExecuteNonQuery("TRUNCATE user_config");
                    // User and grid settings are emptied here without an existence check. The
                    // options box empties the same tables again if it is checked.
                    GVar.Db.ExecuteNonQuery("TRUNCATE user_grid_config");

                    //
                    // 거래처 담당자 정보도 초기화(거래처 삭제하지 않고, 거래처 화면에서 담당자가 있을 경우 전표가 찍히지 않느 다는 버그재현 용)
                    //
                    if (chkDelCustomer.IsChecked == false)
                    {
                        // Customers stay, so their primary and secondary contact employee codes
                        // are set to 0. If the log write after it throws, the outer catch ends the
                        // run.
                        GVar.Db.ExecuteNonQuery("UPDATE customers SET charge_code = 0, charge_code2 = 0");
                        DbObject.CustomersTable.WriteUpdatedLogRow("주담당자, 부담당자",
                                                                                "-",
                                                                                "-",
                                                                                "0",
                                                                                "전표 초기화");
                    }
                    UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);
                }

                //
                // 10. 거래처 매입/매출 다중단가 설정 삭제
                // 거래처 기본 다중단가 삭제
                //
                if (chkDelMultiPrice.IsChecked == true)
                {
                    if (GVar.Db.IsExistRow("multi_price"))
                    {
                        GVar.Db.ExecuteNonQuery("TRUNCATE multi_price");
                    }

                    if (GVar.Db.IsExistRow("multi_price_name"))
                    {
                        GVar.Db.ExecuteNonQuery("TRUNCATE multi_price_name");
                    }

                    // After the multi-price tables are emptied, customers fall back to price
                    // number 0 for both purchase and sale.
                    GVar.Db.ExecuteNonQuery("UPDATE customers SET buy_price_no = 0, sale_price_no = 0");
                    // As in the bank book branch, a failed customer log write is reported in a
                    // message box and does not stop the reset.
                    try
                    {
                        DbObject.CustomersTable.WriteUpdatedLogRow("매입다중단가, 매출다중단가",
                                                                                    "-",
                                                                                    "-",
                                                                                    "0",
                                                                                    "전표 초기화");
                    }
                    catch (Exception)
                    {
                        MsgBox.ShowInformation("거래처 수정로그 작성에 실패하였습니다.");
                    }

                    UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);
                }

                //
                // 11. 특별가격표
                //
                // 기 변경 적용된 특별가격표에 대하여 전표 및 재고 재계산해야함
                if (chkDelSpecialPrice.IsChecked == true)
                {
                    if (GVar.Db.IsExistRow("special_price"))
                    {
                        GVar.Db.ExecuteNonQuery("TRUNCATE special_price");
                    }

                    UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);
                }

                //
                // 12. 특별할인율
                //
                // 기 변경 적용된 특별할인율에 대하여 전표 및 재고 재계산해야함
                if (chkDelSpecialDC.IsChecked == true)
                {
                    if (GVar.Db.IsExistRow("special_dc"))
                    {
                        GVar.Db.ExecuteNonQuery("TRUNCATE special_dc");

                    }

                    UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);
                }

                //
                // 13. 매출 예정표 
                //
                if (chkDelSchedules.IsChecked == true)
                {
                    if (GVar.Db.IsExistRow("schedules"))
                    {
                        GVar.Db.ExecuteNonQuery("TRUNCATE schedules");

                    }

                    UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);
                }

                //
                // 14. 제조사 테이블과 연결 reset
                //

                if (chkProdMaker.IsChecked == true)
                {
                    if (GVar.Db.IsExistRow("product_maker", "code <> 0"))
                    {
                        // Makers other than code 0 are deleted and every product is reset to maker
                        // 0, but only when at least one such maker existed; otherwise product
                        // maker codes are left unchanged.
                        GVar.Db.ExecuteNonQuery("DELETE FROM product_maker WHERE code <> 0");
                        GVar.Db.ExecuteNonQuery("UPDATE product_m SET maker_code = 0");
                    }

                    UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);
                }

                //
                // 15. 회계자료삭제
                //
                if (chkAccount.IsChecked == true)
                {
                    // 회계연도별 B/S
                    if (GVar.Db.IsExistRow("account_yearly_bs"))
                    {
                        GVar.Db.ExecuteNonQuery("TRUNCATE account_yearly_bs");
                    }
                    // 회계연도별 거래처집계
                    if (GVar.Db.IsExistRow("account_yearly_cust"))
                    {
                        GVar.Db.ExecuteNonQuery("TRUNCATE account_yearly_cust");
                    }
                    // 회계연도별 I/S
                    if (GVar.Db.IsExistRow("account_yearly_is"))
                    {
                        GVar.Db.ExecuteNonQuery("TRUNCATE account_yearly_is");
                    }
                    // 회계연도별 매출원가
                    if (GVar.Db.IsExistRow("account_yearly_salecost"))
                    {
                        GVar.Db.ExecuteNonQuery("TRUNCATE account_yearly_salecost");
                    }

                    UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);
                }

                //
                // 계약관련 삭제
                //
                if (chkConstr.IsChecked == true)
                {
                    // 거래처 계약 연결
                    if (GVar.Db.IsExistRow("customer_x_constrt"))
                    {
                        GVar.Db.ExecuteNonQuery("DELETE FROM customer_x_constrt");
                    }

                    // 계약 기초잔액
                    if (GVar.Db.IsExistRow("constrt_begin_balance"))
                    {
                        GVar.Db.ExecuteNonQuery("DELETE FROM constrt_begin_balance");
                    }

                    // 계약건
                    if (GVar.Db.IsExistRow("constrt", "code <> 0"))
                    {
                        GVar.Db.ExecuteNonQuery("DELETE FROM constrt WHERE code <> 0");
                    }

                    UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);
                }

                //
                // 16. depart 테이블 reset
                //
                if (chkDepart.IsChecked == true)
                {
                    if (GVar.Db.IsExistRow("depart", "code <> 0"))
                    {
                        GVar.Db.ExecuteNonQuery("DELETE FROM depart WHERE code <> 0");
                        // Same pattern for departments: code 0 survives, and every employee's
                        // department is set to 0 only when another department existed.
                        GVar.Db.ExecuteNonQuery("UPDATE employees SET deptcode = 0");
                    }

                    UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);
                }

                //
                // 17 환경설정 초기화
                // 
                if (chkOptions.IsChecked == true)
                {
                    // Resets one ConfigDB key to "1", then empties the user and grid settings.
                    GVar.ConfigDB.SetValue("기본매출방식", "1");

                    // 사용자 환경설정 초기화 
                    if (GVar.Db.IsExistRow("user_config"))
                    {
                        GVar.Db.ExecuteNonQuery("TRUNCATE user_config");
                    }

                    // 그리드 환경설정 초기화 
                    if (GVar.Db.IsExistRow("user_grid_config"))
                    {
                        GVar.Db.ExecuteNonQuery("TRUNCATE user_grid_config");
                    }

                    UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);
                }

                // 
                // 19 사업장을 초기화한다.
                // 모두 삭제
                // 본사 사업장 추가
                // 
                if (chkDelOffices.IsChecked == true)
                {
                    // Offices other than code 1 are deleted one by one through
                    // OfficesTable.DeleteRow, so that method's own handling runs for each. The
                    // office tables are then emptied and office 1 is inserted again.
                    DataTable pDataTable = null;
                    DbObject.OfficesTable offices = new DbObject.OfficesTable(GVar.Db);

                    string ocode = String.Empty;  // 오피스 코드

                    // 기본 사업장을 제외한 모든 사업장을 삭제한다. (본사 사업장은 추가로 생성됨.)
                    pDataTable = GVar.Db.GetDataTable("SELECT code FROM offices WHERE code <> 1", true);

                    if (pDataTable.Rows.Count > 0)
                    {
                        foreach (DataRow drow in pDataTable.Rows)
                        {
                            ocode = drow["code"].ToString();
                            // A failed DeleteRow aborts the rest of the reset. Foreign key checks,
                            // controls, cursor and progress are restored here, and after the
                            // return the finally block repeats that cleanup without reporting
                            // success, because bSuccess is still false. Offices deleted before the
                            // failure stay deleted, as do all earlier steps.
                            if (!offices.DeleteRow(ocode, false))
                            {
                                // 사업장 삭제 실패시 취소 처리한다.
                                GVar.Db.ExecuteNonQuery("SET FOREIGN_KEY_CHECKS = 1");
                                this.SetEnableControls(true);
                                this.Cursor = System.Windows.Input.Cursors.Arrow;
                                UpdateProgressUtil.SetValue(this.m_totalProgressBar, 0);
                                return;
                            }
                        }
                    }

                    // 사업장 초기화 
                    if (GVar.Db.IsExistRow("offices"))
                    {
                        // TRUNCATE removes office 1 as well; the INSERT below recreates it with a
                        // fixed name and the current time.
                        GVar.Db.ExecuteNonQuery("TRUNCATE offices");
                    }

                    if (GVar.Db.IsExistRow("office_category", "code <> 0"))
                    {
                        GVar.Db.ExecuteNonQuery("DELETE FROM office_category WHERE code <> 0");
                    }

                    if (GVar.Db.IsExistRow("office_x_storehouse", "ocode <> 1"))
                    {
                        GVar.Db.ExecuteNonQuery("DELETE FROM office_x_storehouse WHERE ocode <> 1");
                    }

                    // 본사 사업장 추가
                    GVar.Db.ExecuteNonQuery("INSERT INTO `offices` (`code`, `comp_name`, `data_created`) VALUES (1, '우리회사 본사', NOW())");

                    // Per-office customer balances are rebuilt as a cross join of every office
                    // with every customer, with yyyymm 0 and all amounts 0. Example: 5 customers
                    // and the single office 1 give 5 rows in each table.
                    if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage == true)
                    {
                        // 사업장 기초잔액 초기화
                        if (GVar.Db.IsExistRow("office_x_customer_begin_balance"))
                        {
                            GVar.Db.ExecuteNonQuery("TRUNCATE office_x_customer_begin_balance");
                        }

                        if (GVar.Db.IsExistRow("office_x_customer_current_balance"))
                        {
                            GVar.Db.ExecuteNonQuery("TRUNCATE office_x_customer_current_balance");
                        }

                        if (GVar.Db.IsExistRow("customers"))
                        {
                            string query = string.Empty;

                            // 거래처 기초잔액을 연결한다.
                            // 사업장 기초잔액
                            query = string.Empty;
                            query += "INSERT INTO `office_x_customer_begin_balance` (`yyyymm`, `ccode`, `ocode`, `begin_arrear`, `begin_recvbl`, `begin_pt`, `data_created`, `data_creator`, `data_updater`)";
                            query += " SELECT 0, c.code, o.code, 0, 0, 0, NOW(), 0, 0";
                            query += " FROM offices o, customers c";
                            query += " ORDER BY c.code, o.code";

                            GVar.Db.ExecuteNonQuerySilent(query);

                            // 사업장 잔액
                            query = string.Empty;
                            // Current balances get one row per customer and office, with zero
                            // arrear, receivable and points, matching the begin-balance rows just
                            // inserted.
                            query += "INSERT INTO `office_x_customer_current_balance` (`ccode`, `ocode`, `cur_arrear`, `cur_recvbl`, `cur_pt`)";
                            query += " SELECT c.code, o.code, 0, 0, 0";
                            query += " FROM offices o, customers c";
                            query += " ORDER BY c.code, o.code";
                            GVar.Db.ExecuteNonQuerySilent(query);
                        }
                    }

                    UpdateProgressUtil.SetValue(this.m_totalProgressBar, (int)(m_totalProgressBar.Value) + 1);
                }

                // Reached only when every step above finished without an exception or an early
                // return.
                bSuccess = true;
            }
            catch (Exception ex)
            {
                // The exception is passed to GMod.ExceptionCommon. The return does not skip the
                // finally block, which still restores foreign key checks and the controls but
                // reports no success.
                GMod.ExceptionCommon(ex);
                return;
            }
            finally
            {
                // Runs after success, after an exception and after the office-deletion return, so
                // the session is not left with foreign key checks off.
                GVar.Db.ExecuteNonQuery("SET FOREIGN_KEY_CHECKS = 1");
                this.SetEnableControls(true);
                this.Cursor = Cursors.Arrow;
                // Setting DialogResult closes the window and reports success to the owner, only
                // when every step above completed.
                if (bSuccess)
                {
                    DialogResult = true;

                    MsgBox.ShowInformation(this, Properties.Resources.Str04845, GMod.GetApplicationProductName());
                }
                // The bar is reset to 0 in every outcome.
                UpdateProgressUtil.SetValue(this.m_totalProgressBar, 0);
            }
        }

        #region 상품분류 초기화(대/중/소없음)

        /// <summary>
        /// Replaces all product categories with one default chain. Code 1 (level 0) is the parent
        /// of code 2 (level 1), which is the parent of code 3 (level 2); code2 holds the level
        /// path, and the parent names are copied into cate1_name and cate2_name. The secondary and
        /// tertiary category tables keep only code 0 and below, every product moves to category 3
        /// with the other two category codes set to 0, and category discounts are emptied.
        /// </summary>
        private void DeleteProductCategory()
        {
            //
            // product_category 테이블 리셋
            //
            // 좌측 트리의 기본 대/중/소분류는 숨김으로 하며,
            // 조회하는 쿼리는 모두 소분류 보이기 false 조건이 존재함.
            GVar.Db.ExecuteNonQuery("TRUNCATE product_category");
            // The rows keep explicit codes 1, 2 and 3 because every product is pointed at code 3
            // right after.
            GVar.Db.ExecuteNonQuery("INSERT INTO product_category (code, parent_code, code2, name, lv, cate1_name, cate2_name, data_created) VALUES (1, NULL, '001000000', '기본 대분류', 0, '', '', NOW()), (2, 1, '001001000', '기본 중분류', 1, '기본 대분류', '', NOW()), (3, 2, '001001001', '기본 소분류', 2, '기본 대분류', '기본 중분류', NOW())");

            if (GVar.Db.IsExistRow("product_category2", "code > 0"))
            {
                GVar.Db.ExecuteNonQuery("DELETE FROM product_category2 WHERE code > 0");
            }
            if (GVar.Db.IsExistRow("product_category3", "code > 0"))
            {
                GVar.Db.ExecuteNonQuery("DELETE FROM product_category3 WHERE code > 0");
            }

            // product_m, product_category 의 연결 갱신(3소분류 선택됨)
            GVar.Db.ExecuteNonQuery("UPDATE product_m SET prod_cate_code = 3, prod_cate_code2 = 0, prod_cate_code3 = 0");

            //product_category_dc
            if (GVar.Db.IsExistRow("product_category_dc"))
            {
                // Category discounts are emptied as part of this reset; the customer branch
                // empties the same table when customers are deleted.
                GVar.Db.ExecuteNonQuery("TRUNCATE product_category_dc");
            }
        }

        #endregion

        /// <summary>
        /// Counts checked boxes, excluding the select-all box, in DockPanels that are visible.
        /// Boxes in collapsed or hidden panels do not count. The result only sizes the progress
        /// bar. Example: two visible panels with 3 and 1 checked boxes and a hidden panel with 2
        /// give 4.
        /// </summary>
        private int GetCheckedCount()
        {
            int ret = 0;

            // 모든 체크박스 조작
            foreach (var dock in CheckboxGrid.Children.OfType<DockPanel>())
            {
                if(dock.Visibility == Visibility.Visible)
                {
                    foreach (var checkBox in dock.Children)
                    {
                        var chk = checkBox as CheckBox;
                        if (chk != null && chk.Name != "chkAll")
                        {
                            if (chk.IsChecked == true)
                            {
                                ret += 1;
                            }
                        }
                    }
                }
            }

            return ret;
        }

        #region 컨트롤 설정

        /// <summary>
        /// Toggles the three containers that hold the checkboxes, info fields and bottom buttons.
        /// btnDelete_Click turns them off before the statements and back on in its finally block
        /// and on the office-deletion abort.
        /// </summary>
        private void SetEnableControls(bool _isEnable)
        {
            CheckboxGrid.IsEnabled = _isEnable;
            infoGrid.IsEnabled = _isEnable;
            bottomDockPnl.IsEnabled = _isEnable;
        }

        #endregion

        #region 백업 관련

        /// <summary>
        /// 삭제전 백업여부를 확인 및 실행한다.
        /// </summary>
        /// <returns></returns>
        private bool IsBackUpValid()
        {
            // 백업 파일명 생성
            string sBkFileName = string.Empty;

            // The backup runs only when the stored DataClear_Last date differs from today's date
            // in yyyy-MM-dd form and debug mode is off, so a second clear on the same day skips
            // it. The date is written only after a successful dump, so a failed backup is tried
            // again on the next attempt.
            if (m_cfgForm.GetValue("DataClear_Last", "") != DateTime.Now.ToString("yyyy-MM-dd") && !m_bDebugMode)
            {
                System.Windows.MessageBox.Show(Properties.Resources.Str05763);

                this.Cursor = Cursors.Wait;

                // A wait dialog owned by the application's main window stays up while the dump
                // runs synchronously on this thread.
                WaitDialog wd = new WaitDialog(System.Windows.Application.Current.MainWindow, Properties.Resources.Str05764);

                // The name carries a yyyyMMddHHmmss stamp, so backups taken in different seconds
                // do not collide. This is only a file name; DBBackup_MySql places it under BK_DB.
                sBkFileName = "dbMain_Del_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".dat";

                bool bBackupResult = DBBackup_MySql(sBkFileName);

                if (wd != null) { wd.Close(); wd = null; }
                
                this.Cursor = Cursors.Arrow;

                // On failure the user is told, and false stops btnDelete_Click before any data
                // changes.
                if(bBackupResult == false)
                {
                    System.Windows.MessageBox.Show(Properties.Resources.Str05771, GMod.GetApplicationProductName());
                    return false;
                }

                m_cfgForm.SetValue("DataClear_Last", DateTime.Now.ToString("yyyy-MM-dd"));
            }

            return true;
        }

        /// <summary>
        /// mysql 백업처리. 임시적으로 mysqldump.exe를 이용
        /// </summary>
        /// <param name="_sBkFileName"></param>
        /// <returns></returns>
        private bool DBBackup_MySql(string _sBkFileName)
        {
            string tmpCmd = string.Empty;
            string MySqlDumpPath = string.Empty;
            string FileNamePath = string.Empty;
            string ChkOk = string.Empty;

            // Picks the mysqldump executable that matches the server. The first four characters of
            // the version variable must be 5.5. or 5.7., which select mysqldump_55.exe or
            // mysqldump_57.exe in the application folder. Any other prefix shows a message that
            // includes the detected prefix, and the method returns false.
            tmpCmd = "SHOW VARIABLES LIKE 'version'";
            DataTable pDataTable = GVar.Db.GetDataTable(tmpCmd, true);

            if (pDataTable.Rows.Count >= 1)
            {
                switch (pDataTable.Rows[0]["Value"].ToString().Substring(0, 4))
                {
                    case "5.5.":
                        MySqlDumpPath = System.Windows.Forms.Application.StartupPath + "\\\\mysqldump_55.exe";
                        break;
                    case "5.7.":
                        MySqlDumpPath = System.Windows.Forms.Application.StartupPath + "\\\\mysqldump_57.exe";
                        break;

                    default:
                        MsgBox.ShowInformation(Properties.Resources.Str04456 + pDataTable.Rows[0]["Value"].ToString().Substring(0, 4) + ")");
                        return false;
                }
            }

            // If the version query returned no row, the path is still empty and this existence
            // check fails, so the method returns false with a message instead of starting a
            // process.
            if (!(System.IO.File.Exists(MySqlDumpPath)))
            {
                MsgBox.ShowInformation(Properties.Resources.Str04458);
                return false;
            }

            // Backups go to a BK_DB folder under the application startup path, which is created on
            // first use.
            FileNamePath = System.Windows.Forms.Application.StartupPath + "\\\\BK_DB";

            if (!System.IO.Directory.Exists(FileNamePath))
            {
                System.IO.Directory.CreateDirectory(FileNamePath);
            }
            DateTime pDateTime = System.DateTime.Now;

            // The database password is stored in application settings in encrypted form. An empty
            // setting falls back to a built-in encrypted value, and either value is decrypted with
            // GVar.CRYPT_KEY.
            string sDbPass = Properties.Settings.Default.DB_PASSWD;
            if (sDbPass == string.Empty)
            {
                sDbPass = "ENCRYPTED_DEFAULT_DB_PASSWORD";
            }
            sDbPass = MjLib.Crypto.DecryptAES128(sDbPass, GVar.CRYPT_KEY);

            // Arguments: -q streams rows without buffering, -e writes multi-row INSERT statements
            // and -c includes column names. Database, host and user follow, and --result-file
            // writes the dump straight to the backup path. QuoteArgument quotes each value, so
            // spaces or quotes in names or paths stay within one argument.
            tmpCmd = "-q -e -c " + QuoteArgument(GVar.Db.DbName) + " -h" + QuoteArgument(GVar.Db.DbHost) + " -u" + QuoteArgument(GVar.Db.DbUser) + " --result-file=" + QuoteArgument(FileNamePath + "\\" + _sBkFileName);

            System.Diagnostics.ProcessStartInfo pProcessStartInfo = new System.Diagnostics.ProcessStartInfo();
            System.Diagnostics.Process pProcess = new System.Diagnostics.Process();

            pProcessStartInfo.FileName = MySqlDumpPath;
            pProcessStartInfo.Arguments = tmpCmd;
            pProcessStartInfo.CreateNoWindow = true;
            pProcessStartInfo.UseShellExecute = false;
            pProcessStartInfo.RedirectStandardOutput = true;
            pProcessStartInfo.RedirectStandardInput = true;
            pProcessStartInfo.RedirectStandardError = true;
            // The password reaches mysqldump through the child process's MYSQL_PWD environment
            // variable rather than the command line. Setting environment variables requires
            // UseShellExecute to be false, as set above.
            pProcessStartInfo.EnvironmentVariables["MYSQL_PWD"] = sDbPass;

            pProcess.StartInfo = pProcessStartInfo;
            // The process runs while the UI thread blocks in the read loop and WaitForExit, so the
            // window does not respond until the dump ends.
            pProcess.Start();

            string tmpMsg = string.Empty;

            showMessage("", 1);

            // Standard output is read line by line to the end of the stream before waiting, so a
            // full redirected output pipe cannot stall the child. With --result-file, the dump
            // itself does not come through this stream.
            while (true)
            {
                tmpMsg = pProcess.StandardOutput.ReadLine();
                if (tmpMsg == null)
                {
                    break;
                }
            }

            pProcess.WaitForExit();
            int iExitCode = pProcess.ExitCode;
            pProcess.Close();

            // A non-zero exit code means mysqldump failed; the caller shows the failure message.
            if (iExitCode != 0)
            {
                return false;
            }

            showMessage(Properties.Resources.Str04470 + " " + System.DateTime.Now.ToString("G"), 1);

            return true;
        }

        /// <summary>
        /// Wraps a value in double quotes for a Windows command line, escaping embedded quotes with
        /// a backslash; null becomes an empty quoted string. Example: ab"c becomes "ab\"c".
        /// </summary>
        private static string QuoteArgument(string value)
        {
            return "\"" + (value ?? string.Empty).Replace("\"", "\\\"") + "\"";
        }

        /// <summary>
        /// mdb 백업처리
        /// </summary>
        /// <param name="_sBkFileName"></param>
        /// <returns></returns>
        private bool DBBackup_Mdb(string _sBkFileName)
        {
            // Copies an Access database file instead of dumping MySQL. In network mode 0 the
            // source folder is DBS under the application base directory; otherwise it is the
            // folder returned by modNetWork.GetServerDBPath.
            int NetworkMode = Properties.Settings.Default.DB_NetworkSvType;

            bool bNetWorkResult = false;
            string tmpMdbPath = string.Empty;
            string tmpFileNamePath = string.Empty;

            if (NetworkMode == 0)
            {
                tmpMdbPath = AppDomain.CurrentDomain.BaseDirectory + "DBS";
            }
            else
            {
                tmpMdbPath = J3Main.BaseClasses.modNetWork.GetServerDBPath(out bNetWorkResult);
            }

            tmpFileNamePath = System.Windows.Forms.Application.StartupPath + "\\\\BK_DB";

            if (!System.IO.Directory.Exists(tmpFileNamePath))
            {
                System.IO.Directory.CreateDirectory(tmpFileNamePath);
            }

            // The file name dbMain.mdb is appended to whichever folder was chosen.
            tmpMdbPath = tmpMdbPath + "\\dbMain.mdb";

            DateTime pDateTime = System.DateTime.Now;

            // File.Copy does not overwrite, so an existing backup with the same name raises an
            // exception.
            System.IO.File.Copy(tmpMdbPath, tmpFileNamePath + "\\" + _sBkFileName);

            // Waits in 5-second steps until the copied file is visible at the target, then returns
            // true. The loop has no timeout, so it keeps waiting until the file appears.
            while (true)
            {
                if (System.IO.File.Exists(tmpFileNamePath + "\\" + _sBkFileName))
                {
                    showMessage(Properties.Resources.Str05823, 1);
                    break;
                }
                else
                {
                    System.Threading.Thread.Sleep(5000);
                }
            }

            showMessage(Properties.Resources.Str04470 + " " + System.DateTime.Now.ToString("G"), 1);

            return true;
        }

        private void showMessage(string msg, int newline = 1)
        {
        }

        #endregion 
    }
}
