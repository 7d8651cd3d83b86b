/*
 * Sets up the shop mall management screen: docking panels, search controls, the order-processing
 * buttons and a few toolbar actions. The Init methods and dockFindSetting read saved values from
 * m_cfgForm and apply them to combo boxes, date pickers, search-setup windows and panel heights.
 * CloseDockSetting writes panel heights and hidden flags back to the same store. Between those two
 * points, the SizeChanged handlers keep the customer and product heights in m_CustH and m_ProdH.
 * The docking handlers use those values to restore a panel's height after it is hidden or
 * re-docked. Parts of the layout change with the database user and config add-ons.
 */
using System;
using System.Collections.Generic;

namespace J3Main
{
    public partial class ShopMallManageUC : MdiChildCommon, System.Windows.Markup.IComponentConnector
    {
        /// <summary>
        /// Starts the updater only if its executable sits in the application base directory;
        /// otherwise a message is shown and nothing else happens.
        /// </summary>
        private void btnBrowserUp_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (System.IO.File.Exists(System.AppDomain.CurrentDomain.BaseDirectory + "MJBrowserUp.exe"))
            {
                try
                {
                    // The app closes only after a Yes answer and a successful start. An exception,
                    // including one from Process.Start when elevation is refused, is shown in the
                    // catch block and the app stays open.
                    if (MjLib.MsgBox.ShowYesNo(Properties.Resources.Str05821, Properties.Resources.Str05839, true) == System.Windows.MessageBoxResult.Yes)
                    {
                        var procInfo = new System.Diagnostics.ProcessStartInfo();
                        // Shell execute must be on for the "runas" verb to request elevation;
                        // without it the verb is ignored.
                        procInfo.UseShellExecute = true;
                        procInfo.FileName = System.AppDomain.CurrentDomain.BaseDirectory + "MJBrowserUp.exe";
                        procInfo.WorkingDirectory = System.Environment.CurrentDirectory;
                        procInfo.Verb = "runas";
                        procInfo.Arguments = "Jego3CS";
                        System.Diagnostics.Process.Start(procInfo);

                        // Owner is cast to MainWindow, so this screen must be owned by the main
                        // window for the exit sequence to run. The force-exit flag is set before
                        // the closing routine and Close are called.
                        MainWindow mainWindow = (MainWindow)Owner;
                        mainWindow.m_isForceExit = true;
                        mainWindow.DoWindowClosing();
                        mainWindow.Close();
                    }
                }
                catch (System.Exception ex)
                {
                    System.Windows.MessageBox.Show(ex.Message.ToString(), Properties.Resources.Str01055);
                }
            }
            else
            {
                System.Windows.MessageBox.Show(Properties.Resources.Str05865, Properties.Resources.Str01055);
            }
        }

        private void btnClose_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Opens the shop site in the embedded browser at most once. m_bWebOpenYn stays true after
        /// the first navigation, so later calls do nothing.
        /// </summary>
        private void OpenShopOpen()
        {
            string sCustomUrl = string.Empty;

            if (!m_bWebOpenYn)
            {
                // Null user or pass values become empty strings first, because
                // Uri.EscapeDataString throws on null. Both values are escaped before they go into
                // the query string.
                sCustomUrl = string.Format("https://ord.shopmall.example/otms/cs_login.php?mid={0}&pw={1}",
                                                                                                Uri.EscapeDataString(GVar.Db.DbUser ?? string.Empty), Uri.EscapeDataString(GVar.License.sLoginPass ?? string.Empty));
                webOpen.Navigate(new System.Uri(sCustomUrl));
                m_bWebOpenYn = true;
            }
        }

        /// <summary>
        /// A cancelled options dialog changes nothing. After OK, two particular database users get
        /// the product-name search panel re-enabled or disabled from the current config, which is
        /// the same rule InitControls_Ord applies at start.
        /// </summary>
        private void btnOption_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            ShopMallOptionWindow optionWindow = new ShopMallOptionWindow();
            optionWindow.Owner = Owner;

            if (optionWindow.ShowDialog() != true)
            {
                return;
            }

            if (GVar.Db.DbUser == "welvebex" || GVar.Db.DbUser == "selrilix")
            {
                if (GVar.ConfigDB.GetValue("쇼핑몰_주문검색시상품명검색", "0") == "1")
                {
                    spFindPname.IsEnabled = true;
                    txtPname.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White);
                }
                else
                {
                    spFindPname.IsEnabled = false;
                    txtPname.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.LightGray);
                }
            }
        }

        #region [＞ 도킹 컨트롤 설정]
        /// <summary>
        /// Heights are restored before the hidden flags. With no saved value the default "1" leaves
        /// each of the three panels auto-hidden.
        /// </summary>
        private void dockFindSetting()
        {
            dockFindSetting_Cust();
            dockFindSetting_Prod();
            dockFindSetting_Order();

            if (m_cfgForm.GetValue("lap_Cust_Hidden", "1") == "1")
            {
                lap_Cust.AutoHidden = true;
            }
            else
            {
                lap_Cust.AutoHidden = false;
            }

            if (m_cfgForm.GetValue("lap_Prod_Hidden", "1") == "1")
            {
                lap_Prod.AutoHidden = true;
            }
            else
            {
                lap_Prod.AutoHidden = false;
            }

            if (m_cfgForm.GetValue("lap_Order_Hidden", "1") == "1")
            {
                lap_Order.AutoHidden = true;
            }
            else
            {
                lap_Order.AutoHidden = false;
            }
        }

        /// <summary>
        /// Only the customer and product heights are saved, because the order panel always uses
        /// Auto height. The cast truncates, so a height of 80.6 is stored as "80" and read back as
        /// 80 pixels.
        /// </summary>
        private void CloseDockSetting()
        {
            m_cfgForm.SetValue("lap_Cust", ((int)lap_Cust.ItemHeight.Value).ToString());
            m_cfgForm.SetValue("lap_Prod", ((int)lap_Prod.ItemHeight.Value).ToString());

            if (lap_Cust.AutoHidden == true)
            {
                m_cfgForm.SetValue("lap_Cust_Hidden", "1");
            }
            else
            {
                m_cfgForm.SetValue("lap_Cust_Hidden", "0");
            }

            if (lap_Prod.AutoHidden == true)
            {
                m_cfgForm.SetValue("lap_Prod_Hidden", "1");
            }
            else
            {
                m_cfgForm.SetValue("lap_Prod_Hidden", "0");
            }

            if (lap_Order.AutoHidden == true)
            {
                m_cfgForm.SetValue("lap_Order_Hidden", "1");
            }
            else
            {
                m_cfgForm.SetValue("lap_Order_Hidden", "0");
            }


            // The order-area visibility key is written only as "1" when the panel is visible; a
            // collapsed panel leaves any earlier stored value unchanged.
            if (wpOrder.Visibility == System.Windows.Visibility.Visible)
            {
                m_cfgForm.SetValue("wpOrder_Visibility", "1");
            }
        }

        /// <summary>
        /// The saved value must be an integer string because it goes through int.Parse; the default
        /// is 80 pixels. The same string seeds m_CustH, so re-docking before any resize restores
        /// the saved height.
        /// </summary>
        private void dockFindSetting_Cust()
        {
            string sSettingValue = string.Empty;

            sSettingValue = m_cfgForm.GetValue("lap_Cust", "80");
            lap_Cust.ItemHeight = new System.Windows.GridLength(int.Parse(sSettingValue), System.Windows.GridUnitType.Pixel);
            m_CustH = sSettingValue;
        }
        /// <summary>
        /// The height is recorded only while the panel is not hidden. Sizes reported while it is
        /// hidden therefore cannot replace the last real height.
        /// </summary>
        private void lap_Cust_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            if (e.HeightChanged && lap_Cust.IsHidden == false)
            {
                m_CustH = ((int)e.NewSize.Height).ToString();
            }
        }
        /// <summary>
        /// When docking starts, the last recorded height is reapplied. An empty m_CustH skips this
        /// and leaves the framework's height in place.
        /// </summary>
        private void dockManager_Cust_DockItemStartDocking(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            if (m_CustH != "")
            {
                lap_Cust.ItemHeight = new System.Windows.GridLength(int.Parse(m_CustH), System.Windows.GridUnitType.Pixel);
            }
        }
        /// <summary>
        /// The same height restore runs when the panel is hidden, so it reopens at its last visible
        /// height.
        /// </summary>
        private void dockManager_Cust_DockItemHidden(object sender, DevExpress.Xpf.Docking.Base.ItemEventArgs e)
        {
            if (m_CustH != "")
            {
                lap_Cust.ItemHeight = new System.Windows.GridLength(int.Parse(m_CustH), System.Windows.GridUnitType.Pixel);
            }
        }

        /// <summary>
        /// Mirrors the customer panel: default 80 pixels, an integer string is required, and
        /// m_ProdH is seeded for later restores.
        /// </summary>
        private void dockFindSetting_Prod()
        {
            string sSettingValue = string.Empty;

            sSettingValue = m_cfgForm.GetValue("lap_Prod", "80");
            lap_Prod.ItemHeight = new System.Windows.GridLength(int.Parse(sSettingValue), System.Windows.GridUnitType.Pixel);
            m_ProdH = sSettingValue;
        }
        /// <summary>
        /// As for the customer panel, only heights seen while the panel is visible are kept.
        /// </summary>
        private void lap_Prod_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            if (e.HeightChanged && lap_Prod.IsHidden == false)
            {
                m_ProdH = ((int)e.NewSize.Height).ToString();
            }
        }
        private void dockManager_Prod_DockItemStartDocking(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            if (m_ProdH != "")
            {
                lap_Prod.ItemHeight = new System.Windows.GridLength(int.Parse(m_ProdH), System.Windows.GridUnitType.Pixel);
            }
        }
        private void dockManager_Prod_DockItemHidden(object sender, DevExpress.Xpf.Docking.Base.ItemEventArgs e)
        {
            if (m_ProdH != "")
            {
                lap_Prod.ItemHeight = new System.Windows.GridLength(int.Parse(m_ProdH), System.Windows.GridUnitType.Pixel);
            }
        }

        /// <summary>
        /// The order panel has no stored height. Each handler below forces Auto so that the panel
        /// follows the size of its search area.
        /// </summary>
        private void dockFindSetting_Order()
        {
            lap_Order.ItemHeight = System.Windows.GridLength.Auto;
        }
        /// <summary>
        /// Auto is set again whenever the search area's height changes while the panel is shown, so
        /// added or removed search rows resize the panel.
        /// </summary>
        private void spOrderSearchArea_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            if (e.HeightChanged && lap_Order.IsHidden == false)
            {
                lap_Order.ItemHeight = System.Windows.GridLength.Auto;
            }
        }
        private void dockManager_Order_DockItemStartDocking(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            lap_Order.ItemHeight = System.Windows.GridLength.Auto;
        }
        private void dockManager_Order_DockItemHiding(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            lap_Order.ItemHeight = System.Windows.GridLength.Auto;
        }
        #endregion

        #region [＞ 컨트롤 Init]
        /// <summary>
        /// Runs the per-area initializers in a fixed order: customer, product, order, invoice, then
        /// invoice import.
        /// </summary>
        private void InitControls_Main()
        {
            InitControls_Cust();
            InitControls_Prod();
            InitControls_Ord();
            InitControls_Invoice();
            InitControls_Invoice_ImPort();
        }

        /// <summary>
        /// The business-type keys run from 0 to 2, with 0 meaning all; index 0 is selected. Each
        /// category combo restores its saved value and defaults to "-1" when none is stored.
        /// </summary>
        private void InitControls_Cust()
        {
            //-- [거래처구분]
            System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<int, string>> dtsBizType = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<int, string>>();
            dtsBizType.Add(new System.Collections.Generic.KeyValuePair<int, string>(0, Properties.Resources.Str00428));    //--전체
            dtsBizType.Add(new System.Collections.Generic.KeyValuePair<int, string>(1, Properties.Resources.Str01819));   //--일반
            dtsBizType.Add(new System.Collections.Generic.KeyValuePair<int, string>(2, Properties.Resources.Str01813));   //--특수
            cmbPerBizType.ItemsSource = dtsBizType;
            cmbPerBizType.SelectedIndex = 0;
            //-- [거래처분류 1,2,3]
            //--거래처 분류 1
            Modules.FillComboBoxUtil.Fill(cmbCustCateCode, DbObject.CustomerCategoryTable.GetFillComboBoxData("customer_category"), Properties.Resources.Str01661
                                                        , m_cfgForm.GetValue("쇼핑몰관리_회원분류변경", "-1"));
            //--거래처 분류 2
            Modules.FillComboBoxUtil.Fill(cmbCustCate2Code, DbObject.CustomerCategoryTable.GetFillComboBoxData("customer_category2"), Properties.Resources.Str01663
                                                        , m_cfgForm.GetValue("쇼핑몰관리_회원분류2변경", "-1"));
            //--거래처 분류 3
            Modules.FillComboBoxUtil.Fill(cmbCustCate3Code, DbObject.CustomerCategoryTable.GetFillComboBoxData("customer_category3"), Properties.Resources.Str01664
                                                        , m_cfgForm.GetValue("쇼핑몰관리_회원분류3변경", "-1"));

            //-- [검색 설정 창 거래처 초기화]
            m_FindSetupWindow_Cust.AddA("a.code1", Properties.Resources.Str00270, MjWpfForms.FindSetupWindow.OperatorType.EQUAL);
            // Each entry pairs a query column with its label and match operator; equality is used
            // for codes and LIKE for free text. LoadRecentSetting runs after every column has been
            // added.
            m_FindSetupWindow_Cust.AddA("a.code2", Properties.Resources.Str00085, MjWpfForms.FindSetupWindow.OperatorType.EQUAL);
            m_FindSetupWindow_Cust.AddA("a.comp_name", Properties.Resources.Str03200, MjWpfForms.FindSetupWindow.OperatorType.LIKE);
            m_FindSetupWindow_Cust.AddA("a.comp_alias", Properties.Resources.Str01636, MjWpfForms.FindSetupWindow.OperatorType.LIKE);
            m_FindSetupWindow_Cust.AddA("a.ceo_name", Properties.Resources.Str01156, MjWpfForms.FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow_Cust.AddA("e.name", Properties.Resources.Str01665, MjWpfForms.FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow_Cust.AddA("f.name", Properties.Resources.Str01666, MjWpfForms.FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow_Cust.AddA("a.telno", Properties.Resources.Str00185, MjWpfForms.FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow_Cust.AddA("a.hpno", Properties.Resources.Str00294, MjWpfForms.FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow_Cust.AddA("a.comp_sn", Properties.Resources.Str00295, MjWpfForms.FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow_Cust.AddA("a.addr_m", Properties.Resources.Str00770, MjWpfForms.FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow_Cust.AddA("a.addr_d", Properties.Resources.Str00762, MjWpfForms.FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow_Cust.AddA("a.remarks", Properties.Resources.Str00126, MjWpfForms.FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow_Cust.AddA("a.memo", Properties.Resources.Str00034, MjWpfForms.FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow_Cust.LoadRecentSetting();
            m_FindSetupWindow_Cust.Owner = Owner;

            //-- [데이터 표시 수]
            searchLimitBox_Cust.Setting(m_cfgForm);
        }

        /// <summary>
        /// The product category combo defaults to the category table's minimum value when nothing
        /// is saved.
        /// </summary>
        private void InitControls_Prod()
        {
            //--제품 카테고리
            Modules.FillComboBoxUtil.Fill(cmbProduct, DbObject.ProductCategoryTable.GetFillComboBoxData(true, -1),
                                            Modules.FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbProduct", DbObject.ProductCategoryTable.GetCateGoryMinValue()));

            //-- [검색 설정 창 제품 초기화]
            m_FindSetupWindow_Prod.AddA("a.code1", Properties.Resources.Str00270, MjWpfForms.FindSetupWindow.OperatorType.EQUAL);
            m_FindSetupWindow_Prod.AddA("a.code2", Properties.Resources.Str00085, MjWpfForms.FindSetupWindow.OperatorType.EQUAL);
            m_FindSetupWindow_Prod.AddA("a.name", Properties.Resources.Str00086, MjWpfForms.FindSetupWindow.OperatorType.EQUAL);
            m_FindSetupWindow_Prod.AddA("a.norm", Properties.Resources.Str00083, MjWpfForms.FindSetupWindow.OperatorType.LIKE);
            m_FindSetupWindow_Prod.AddA("a.unit", Properties.Resources.Str00070, MjWpfForms.FindSetupWindow.OperatorType.EQUAL);
            m_FindSetupWindow_Prod.AddA("a.pce_bcode1", Properties.Resources.Str00082, MjWpfForms.FindSetupWindow.OperatorType.EQUAL);
            m_FindSetupWindow_Prod.LoadRecentSetting();
            m_FindSetupWindow_Prod.Owner = Owner;

            //-- [데이터 표시 수]
            searchLimitBox_Prod.Setting(m_cfgForm);

            // The saved hide-data index defaults to 1 and must parse as an integer.
            cmbHideData.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbHideData", "1"));
        }

        private void InitControls_Ord()
        {
            //-- 주문 상태
            int iOrderCbx = 0;
            // A saved order-state value that does not parse falls back to 0. SetOrdButton runs
            // right after the index is set, so the process buttons match the restored state.
            if (int.TryParse(m_cfgForm.GetValue("쇼핑몰관리_주문상태", "0"), out iOrderCbx) == false)
            {
                iOrderCbx = 0;
            }
            cmbOrdState.SelectedIndex = iOrderCbx;
            SetOrdButton();

            //-- 결제 구분
            iOrderCbx = 0;
            if (int.TryParse(m_cfgForm.GetValue("쇼핑몰관리_결제구분", "0"), out iOrderCbx) == false)
            {
                iOrderCbx = 0;
            }
            // Membership level and paid-in-full use Convert.ToInt32 with no fallback, so their
            // saved values must be numeric.
            cmbPayType.SelectedIndex = iOrderCbx;

            //-- 회원 권한
            cmbMb_Lv.SelectedIndex = Convert.ToInt32(m_cfgForm.GetValue("쇼핑몰관리_회원권한", "0"));

            //-- 완납여부
            cmbSaleState.SelectedIndex = Convert.ToInt32(m_cfgForm.GetValue("쇼핑몰관리_완납여부", "0"));

            //-- 배송 구분
            List<KeyValuePair<int, string>> dtsVisitTake = new List<KeyValuePair<int, string>>();
            // Key -1 means all delivery types. With the add-on, key 3 becomes one label and key 4
            // is added, giving six items; otherwise key 3 has a different label and there are
            // five.
            dtsVisitTake.Add(new KeyValuePair<int, String>(-1, Properties.Resources.Str00428));
            dtsVisitTake.Add(new KeyValuePair<int, String>(0, "택배"));
            dtsVisitTake.Add(new KeyValuePair<int, string>(1, "방문"));
            dtsVisitTake.Add(new KeyValuePair<int, string>(2, "직배송"));
            if (GVar.ConfigDB.AddonZalletra563Yn)
            {
                dtsVisitTake.Add(new KeyValuePair<int, string>(3, "퀵"));
                dtsVisitTake.Add(new KeyValuePair<int, string>(4, "배달"));
            }
            else
                dtsVisitTake.Add(new KeyValuePair<int, string>(3, "용달"));

            cmbVisitTake_Ord.ItemsSource = dtsVisitTake;
            // The saved value is an index into this list, not one of its keys. An index saved
            // under the six-item list can therefore point past the end of the five-item list.
            cmbVisitTake_Ord.SelectedIndex = int.Parse(m_cfgForm.GetValue("쇼핑몰관리_배송구분", "0"));

            cmbDateType_Ord.SelectedIndex = (int.Parse(m_cfgForm.GetValue("쇼핑몰주문조회_날짜검색Type", "0")));
            // SelectedDate1 moves to the first day of its month; from the 17th, AddDays(1 - 17)
            // goes back 16 days to the 1st. SelectedDate2 moves to the last day of its month. From
            // the 10th, one month ahead is the 10th, and subtracting 10 days lands on the last day
            // of the original month.
            dtpOrdDate.SelectedDate1 = dtpOrdDate.SelectedDate1.AddDays((1 - dtpOrdDate.SelectedDate1.Day));
            dtpOrdDate.SelectedDate2 = dtpOrdDate.SelectedDate2.AddMonths(1).AddDays(-dtpOrdDate.SelectedDate2.AddMonths(1).Day);

            //-- [검색 설정 창 주문 초기화]
            m_FindSetupWindow_Ord.AddA("s.s_name", Properties.Resources.Str03294, MjWpfForms.FindSetupWindow.OperatorType.LIKE);
            m_FindSetupWindow_Ord.AddA("s.od_id", Properties.Resources.Str00486, MjWpfForms.FindSetupWindow.OperatorType.LIKE);
            m_FindSetupWindow_Ord.AddA("c.login_id", Properties.Resources.Str03293, MjWpfForms.FindSetupWindow.OperatorType.LIKE);
            m_FindSetupWindow_Ord.AddA("s.s_hpno", "주문자휴대전화", MjWpfForms.FindSetupWindow.OperatorType.LIKE);
            m_FindSetupWindow_Ord.AddA("s.income_name", Properties.Resources.Str09262, MjWpfForms.FindSetupWindow.OperatorType.LIKE);
            m_FindSetupWindow_Ord.AddA("m.consignee_name", "배송자명", MjWpfForms.FindSetupWindow.OperatorType.LIKE);
            m_FindSetupWindow_Ord.LoadRecentSetting();
            m_FindSetupWindow_Ord.Owner = Owner;

            // [담당구분]
            List<KeyValuePair<int, string>> dtsChType = new List<KeyValuePair<int, string>>();
            dtsChType.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str05645));
            dtsChType.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str05646));
            dtsChType.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str04983));
            cmbChType.ItemsSource = dtsChType;
            // The saved charge-type index defaults to 0 across three entries.
            cmbChType.SelectedIndex = int.Parse(m_cfgForm.GetValue("쇼핑몰주문조회_담당구분", "0").ToString());

            //-- [FindBox EmployeesFindBox Filter 지정]
            EmployeesFindWindow.Params empFindParam = new EmployeesFindWindow.Params("");
            // The employee find box allows several employees to be picked at once.
            empFindParam.IsAllowMultiSelect = true;
            fbEmployees.Parms = empFindParam;

            // Two particular database users get the order area, the amount-type filter and the
            // product-name filter. For every other user these stay at their default layout.
            if (GVar.Db.DbUser == "welvebex" || GVar.Db.DbUser == "selrilix")
            {
                wpOrder.Visibility = System.Windows.Visibility.Visible;

                List<KeyValuePair<int, string>> dtsAmtType = new List<KeyValuePair<int, string>>();
                dtsAmtType.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str03308));    //--품목
                dtsAmtType.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str03312));    //--배송비
                cmbAmtType.ItemsSource = dtsAmtType;
                cmbAmtType.SelectedIndex = int.Parse(m_cfgForm.GetValue("쇼핑몰주문조회_금액구분", "0").ToString());
                spFindAmt.Visibility = System.Windows.Visibility.Visible;

                List<KeyValuePair<int, string>> dtsPnameType = new List<KeyValuePair<int, string>>();
                dtsPnameType.Add(new KeyValuePair<int, string>(0, "장바구니내역 기준"));    
                dtsPnameType.Add(new KeyValuePair<int, string>(1, "주문내역 기준"));    
                cmbPnameType.ItemsSource = dtsPnameType;
                cmbPnameType.SelectedIndex = int.Parse(m_cfgForm.GetValue("쇼핑몰주문조회_상품명검색구분", "0").ToString());
                spFindPname.Visibility = System.Windows.Visibility.Visible;

                // No default is passed here, unlike the call in btnOption_Click. Any value other
                // than "1" disables the product-name panel and greys its text box.
                if (GVar.ConfigDB.GetValue("쇼핑몰_주문검색시상품명검색") == "1")
                {
                    spFindPname.IsEnabled = true;
                    txtPname.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White);
                }
                else
                {
                    spFindPname.IsEnabled = false;
                    txtPname.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.LightGray);
                }
            }
        }

        private void InitControls_Invoice()
        {
            // The carrier combo is filled from code group 26, and the saved carrier defaults to
            // "-1".
            Modules.FillComboBoxUtil.Fill(cmbDelivery_type, GMod.GetCodeDictionary_Dt(26), Properties.Resources.Str00581, m_cfgForm.GetValue("쇼핑몰관리_택배사선택1", "-1"));
            cmbDateType_Invoice.SelectedIndex = int.Parse(m_cfgForm.GetValue("쇼핑몰송장조회_날짜검색Type", "0"));

            // Same month-bounding rule as the order dates: first day of SelectedDate1's month
            // through last day of SelectedDate2's month.
            dtpDate_Invoice.SelectedDate1 = dtpDate_Invoice.SelectedDate1.AddDays((1 - dtpDate_Invoice.SelectedDate1.Day));
            dtpDate_Invoice.SelectedDate2 = dtpDate_Invoice.SelectedDate2.AddMonths(1).AddDays(-dtpDate_Invoice.SelectedDate2.AddMonths(1).Day);

            int hcbx = 0;
            // A saved invoice order state that does not parse falls back to 0.
            if (int.TryParse(m_cfgForm.GetValue("쇼핑몰송장조회_주문상태", "0"), out hcbx) == false)
            {
                hcbx = 0;
            }

            cmbOrdState_Invoice.SelectedIndex = hcbx;

            System.Windows.GridLengthConverter gridLengthConverter = new System.Windows.GridLengthConverter();
            // The GridLengthConverter accepts saved strings such as "200", "Auto" or "2*"; the
            // default is 200 pixels.
            rdf_Invoice1.Height = (System.Windows.GridLength)gridLengthConverter.ConvertFromString(m_cfgForm.GetValue("rdf_Invoice1", "200"));

            // bool.Parse needs "True" or "False"; the default is "False".
            chkExMakeProdFull.IsChecked = bool.Parse(m_cfgForm.GetValue("chkExMakeProdFull", "False"));

            // The delivery-type panel is collapsed for every user except two. Only those two users
            // get its saved index restored.
            if (GVar.Db.DbUser != "drarenex" && GVar.Db.DbUser != "welvebex")
            {
                dpDeliveryType.Visibility = System.Windows.Visibility.Collapsed;
            }

            if (GVar.Db.DbUser == "drarenex" || GVar.Db.DbUser == "welvebex")
            {
                cmbDeliveryType.SelectedIndex = System.Convert.ToInt32(m_cfgForm.GetValue("쇼핑몰송장조회_배송구분", "0"));
            }

            //-- 수출양식 리스트 로드
            FillExport();
        }

        private void InitControls_Invoice_ImPort()
        {
            //-- 택배사 선택
            Modules.FillComboBoxUtil.Fill(cmbDelivery_type_ImPort, GMod.GetCodeDictionary_Dt(26), Properties.Resources.Str00581, m_cfgForm.GetValue("쇼핑몰관리_택배사선택2", "-1"));

            //-- 양식 변경.
            FillImport();
            
            //-- 중복 처리 방식
            cmbOverwrite.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbOverwrite", "0"));

            // Index 0 of the duplicate-handling combo turns bold off, and any other index turns it
            // on.
            if (cmbOverwrite.SelectedIndex == 0)
            {
                ChangeBold(false);
            }
            else
            {
                ChangeBold(true);
            }

            //-- 변경가능한 항목.
            InitComboBox();

            // The multi-update panel is shown only for two particular database users; for everyone
            // else its visibility is left as it was.
            if (GVar.Db.DbUser == "drarenex" || GVar.Db.DbUser == "welvebex")
            {
                dpMultiUpdate.Visibility = System.Windows.Visibility.Visible;
            }

        }

        /// <summary>
        /// Sets the process button's visibility, caption and icon from the order-state index. The
        /// indexes are 0 all, 1 unpaid, 2 received, 3 shipping started, 4 delivered, 5 sold and 6
        /// cancelled. btnShopOrderManage is only ever made visible here, so once shown it stays
        /// shown.
        /// </summary>
        private void SetOrdButton()
        {
            int iSelectedIndex = 0;
            iSelectedIndex = cmbOrdState.SelectedIndex;

            switch (iSelectedIndex)
            {
                case 0:     //전체
                    bor_OrdProc.Visibility = System.Windows.Visibility.Visible;
                    btnOrdFunction.Visibility = System.Windows.Visibility.Collapsed;
                    dckExportToSale.Visibility = System.Windows.Visibility.Visible;

                    // The order-manage button appears only with the add-on enabled and for a user
                    // whose office code is 1.
                    if (GVar.ConfigDB.AddonShopOrderManageYn && GVar.LoginUser.OfficeCode == 1)
                    {
                        btnShopOrderManage.Visibility = System.Windows.Visibility.Visible;
                    }
                    //--else처리는 안한다. 항상 보여야된다.
                    txt_OrdProd.Text = "";
                    break;
                case 1:     //미입금
                    bor_OrdProc.Visibility = System.Windows.Visibility.Visible;
                    btnOrdFunction.Visibility = System.Windows.Visibility.Visible;
                    // For unpaid orders, the export-to-sale dock is shown only when the
                    // unpaid-order completion config is "1".
                    if (GVar.ConfigDB.GetValue("쇼핑몰_미입금주문완납처리") == "1")
                    {
                        dckExportToSale.Visibility = System.Windows.Visibility.Visible;
                    }
                    else
                    {
                        dckExportToSale.Visibility = System.Windows.Visibility.Collapsed;
                    }
                    if (GVar.ConfigDB.AddonShopOrderManageYn && GVar.LoginUser.OfficeCode == 1)
                    {
                        btnShopOrderManage.Visibility = System.Windows.Visibility.Visible;
                    }
                    //--else처리는 안한다. 항상 보여야된다.
                    txt_OrdProd.Text = "입금처리";
                    // Cases 1 to 4 change the icon along with the caption. Cases 0 and 5 clear the
                    // caption but leave the previous icon in place.
                    imgOrdProd.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(@"/Images/쇼핑몰_입금처리_32.png", System.UriKind.Relative));
                    break;
                case 2:     //접수
                    bor_OrdProc.Visibility = System.Windows.Visibility.Visible;
                    btnOrdFunction.Visibility = System.Windows.Visibility.Visible;
                    dckExportToSale.Visibility = System.Windows.Visibility.Visible;

                    if (GVar.ConfigDB.AddonShopOrderManageYn && GVar.LoginUser.OfficeCode == 1)
                    {
                        btnShopOrderManage.Visibility = System.Windows.Visibility.Visible;
                    }
                    //--else처리는 안한다. 항상 보여야된다.
                    txt_OrdProd.Text = "배송준비처리";
                    imgOrdProd.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(@"/Images/쇼핑몰_배송준비_32.png", System.UriKind.Relative));
                    break;
                case 3:     //배송시작
                    bor_OrdProc.Visibility = System.Windows.Visibility.Visible;
                    btnOrdFunction.Visibility = System.Windows.Visibility.Visible;
                    dckExportToSale.Visibility = System.Windows.Visibility.Visible;

                    if (GVar.ConfigDB.AddonShopOrderManageYn && GVar.LoginUser.OfficeCode == 1)
                    {
                        btnShopOrderManage.Visibility = System.Windows.Visibility.Visible;
                    }
                    //--else처리는 안한다. 항상 보여야된다.
                    txt_OrdProd.Text = "배송처리";
                    imgOrdProd.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(@"/Images/쇼핑몰_배송처리_32.png", System.UriKind.Relative));
                    break;
                case 4:     //배송완료
                    bor_OrdProc.Visibility = System.Windows.Visibility.Visible;
                    btnOrdFunction.Visibility = System.Windows.Visibility.Visible;
                    dckExportToSale.Visibility = System.Windows.Visibility.Visible;

                    if (GVar.ConfigDB.AddonShopOrderManageYn && GVar.LoginUser.OfficeCode == 1)
                    {
                        btnShopOrderManage.Visibility = System.Windows.Visibility.Visible;
                    }
                    //--else처리는 안한다. 항상 보여야된다.
                    txt_OrdProd.Text = "배송완료처리";
                    imgOrdProd.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(@"/Images/쇼핑몰_배송완료_32.png", System.UriKind.Relative));
                    break;
                case 5:     //판매완료
                    bor_OrdProc.Visibility = System.Windows.Visibility.Visible;
                    btnOrdFunction.Visibility = System.Windows.Visibility.Collapsed;
                    dckExportToSale.Visibility = System.Windows.Visibility.Visible;

                    if (GVar.ConfigDB.AddonShopOrderManageYn && GVar.LoginUser.OfficeCode == 1)
                    {
                        btnShopOrderManage.Visibility = System.Windows.Visibility.Visible;
                    }
                    //--else처리는 안한다. 항상 보여야된다.
                    txt_OrdProd.Text = "";
                    break;
                // Cancelled orders hide only the process border. The function button and the
                // export dock keep whatever state the previous case left them in.
                case 6:     //취소
                    bor_OrdProc.Visibility = System.Windows.Visibility.Collapsed;
                    txt_OrdProd.Text = "";
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region [＞ Spread]
        /// <summary>
        /// Grid setup runs in this order: customer, product, order, order print, product order
        /// print, then invoice.
        /// </summary>
        private void InitSpread_Main()
        {
            InitSpread_Cust();
            InitSpread_Prod();
            InitSpread_Ord();
            InitSpread_OrdPrint();
            InitSpread_ProdOrdPrint();
            InitSpread_Invoice1();
        }
        #endregion
    }
}
