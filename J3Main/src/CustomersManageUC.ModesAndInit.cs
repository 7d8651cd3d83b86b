/*
 * Switches the customer grid between buy, sale and combined views, wires grid shortcuts to the
 * edit and query buttons, and prepares the form's controls on load. Each mode handler first calls
 * BizModChange and ResetColumnsChoose, which re-exposes every mode-dependent column in the column
 * chooser. It then hides the balance, price-plan and account columns that belong to the other
 * side. Finally it saves which radio button is selected into m_cfgForm. InitControls fills the
 * combo boxes, registers search fields and shows or hides buttons according to add-on flags,
 * licence and login user; it returns false and stops early when LoadedCommon fails.
 */
using System.Collections.Generic;
using System.Data;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using DevExpress.Xpf.Editors;

namespace J3Main
{
    /// <summary>
    /// CustomersManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CustomersManageUC : MdiChildCommon
    {
        #region ★★★★★★★★★★★★★ 내부 메소드 ★★★★★★★★★★★★★

        /// <summary>
        /// Buy mode hides the sale-side columns: current balance, sale price plan, receivables and
        /// the sale and sale-discount account columns. The CMS bank columns are hidden only when
        /// the CMS add-on is off.
        /// </summary>
        private void rdoBuy_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            BizModChange(m_bizMode, BizMode.BUY);
            // Runs before the hides below, so columns hidden by an earlier mode become selectable
            // again first, and only this mode's exclusions are reapplied.
            ResetColumnsChoose();
            dataGrid1.SetColumnHidden("cur_bal", true);             // 잔고
            dataGrid1.SetColumnHidden("sale_price_no", true);       // 판매요금제
            dataGrid1.SetColumnHidden("cur_recvbl", true);          // 현재미수
            dataGrid1.SetColumnHidden("begin_recvbl", true);		 // 기초미수(회사)
            dataGrid1.SetColumnHidden("acnt_code_sale", true);
            dataGrid1.SetColumnHidden("account_name_sale", true);
            dataGrid1.SetColumnHidden("acnt_code_dc_sale", true);
            dataGrid1.SetColumnHidden("account_name_dc_sale", true);
            if (!GVar.ConfigDB.AddonCMSLink)
            {
                dataGrid1.SetColumnHidden("cms_bankname", true);
                dataGrid1.SetColumnHidden("cms_acntnumber", true);
                dataGrid1.SetColumnHidden("cms_accountholder", true);
                dataGrid1.SetColumnHidden("cms_bank_remarks", true);
            }
            if (!GVar.ConfigDB.AddonAnimalTrace)
            {
                dataGrid1.SetColumnHidden("place_nm", false);
                dataGrid1.SetColumnHidden("type_nm", false);
            }
            dataGrid1.SetColumnHidden("print_recvbl", true);

            // Exactly one of the three keys is stored as "True", recording buy as the selected
            // mode in the form configuration.
            m_cfgForm.SetValue("rdoBuy", bool.TrueString);
            m_cfgForm.SetValue("rdoSale", bool.FalseString);
            m_cfgForm.SetValue("rdoBoth", bool.FalseString);
        }

        /// <summary>
        /// Sale mode mirrors buy mode. It hides the buy price plan, payables and the buy and
        /// buy-discount account columns instead, plus the shared current balance column.
        /// </summary>
        private void rdoSale_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            BizModChange(m_bizMode, BizMode.SALE);
            ResetColumnsChoose();
            dataGrid1.SetColumnHidden("cur_bal", true);             // 잔고
            dataGrid1.SetColumnHidden("buy_price_no", true);
            dataGrid1.SetColumnHidden("cur_arrear", true);          // 현재미지급
            dataGrid1.SetColumnHidden("begin_arrear", true);	     // 기초미지급
            dataGrid1.SetColumnHidden("acnt_code_buy", true);
            dataGrid1.SetColumnHidden("account_name_buy", true);
            dataGrid1.SetColumnHidden("acnt_code_dc_buy", true);
            dataGrid1.SetColumnHidden("account_name_dc_buy", true);
            if (!GVar.ConfigDB.AddonCMSLink)
            {
                dataGrid1.SetColumnHidden("cms_bankname", true);
                dataGrid1.SetColumnHidden("cms_acntnumber", true);
                dataGrid1.SetColumnHidden("cms_accountholder", true);
                dataGrid1.SetColumnHidden("cms_bank_remarks", true);
            }
            // With the animal-trace add-on off, sale mode hides the place and type name columns.
            if (!GVar.ConfigDB.AddonAnimalTrace)
            {
                dataGrid1.SetColumnHidden("place_nm", true);
                dataGrid1.SetColumnHidden("type_nm", true);
            }

            // Stores sale as the only selected mode.
            m_cfgForm.SetValue("rdoBuy", bool.FalseString);
            m_cfgForm.SetValue("rdoSale", bool.TrueString);
            m_cfgForm.SetValue("rdoBoth", bool.FalseString);
        }

        /// <summary>
        /// Combined mode hides no balance or account columns of its own. Apart from what
        /// ResetColumnsChoose does, only the add-on dependent CMS and place/type columns are hidden
        /// here.
        /// </summary>
        private void rdoBoth_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            BizModChange(m_bizMode, BizMode.BOTH);
            ResetColumnsChoose();
            if (!GVar.ConfigDB.AddonCMSLink)
            {
                dataGrid1.SetColumnHidden("cms_bankname", true);
                dataGrid1.SetColumnHidden("cms_acntnumber", true);
                dataGrid1.SetColumnHidden("cms_accountholder", true);
                dataGrid1.SetColumnHidden("cms_bank_remarks", true);
            }
            if (!GVar.ConfigDB.AddonAnimalTrace)
            {
                dataGrid1.SetColumnHidden("place_nm", true);
                dataGrid1.SetColumnHidden("type_nm", true);
            }

            // Stores combined as the only selected mode.
            m_cfgForm.SetValue("rdoBuy", bool.FalseString);
            m_cfgForm.SetValue("rdoSale", bool.FalseString);
            m_cfgForm.SetValue("rdoBoth", bool.TrueString);
        }

        /// <summary>
        /// Sets ShowInColumnChooser to true on the seven balance, arrear, receivable and price-plan
        /// columns that the mode handlers hide. It does not set these columns visible; that is left
        /// to the user or the caller. All named columns must exist in dataGrid1.Columns, since the
        /// indexer is used directly.
        /// </summary>
        private void ResetColumnsChoose()
        {
            dataGrid1.Columns["cur_bal"].ShowInColumnChooser = true;
            dataGrid1.Columns["buy_price_no"].ShowInColumnChooser = true;
            dataGrid1.Columns["cur_arrear"].ShowInColumnChooser = true;

            dataGrid1.Columns["sale_price_no"].ShowInColumnChooser = true;
            dataGrid1.Columns["cur_recvbl"].ShowInColumnChooser = true;
            dataGrid1.Columns["begin_arrear"].ShowInColumnChooser = true;
            dataGrid1.Columns["begin_recvbl"].ShowInColumnChooser = true;

            // 회계
            if (GVar.License.IsAcntLicensed)
            {
                dataGrid1.Columns["acnt_code_sale"].ShowInColumnChooser = true;
                dataGrid1.Columns["account_name_sale"].ShowInColumnChooser = true;
                dataGrid1.Columns["acnt_code_buy"].ShowInColumnChooser = true;
                dataGrid1.Columns["account_name_buy"].ShowInColumnChooser = true;
                dataGrid1.Columns["acnt_code_dc_sale"].ShowInColumnChooser = true;
                dataGrid1.Columns["account_name_dc_sale"].ShowInColumnChooser = true;
                dataGrid1.Columns["acnt_code_dc_buy"].ShowInColumnChooser = true;
                dataGrid1.Columns["account_name_dc_buy"].ShowInColumnChooser = true;
            }
            else 
            {
                dataGrid1.SetColumnHidden("acnt_code_sale", true);
                dataGrid1.SetColumnHidden("account_name_sale", true);
                dataGrid1.SetColumnHidden("acnt_code_buy", true);
                dataGrid1.SetColumnHidden("account_name_buy", true);
                dataGrid1.SetColumnHidden("acnt_code_dc_sale", true);
                dataGrid1.SetColumnHidden("account_name_dc_sale", true);
                dataGrid1.SetColumnHidden("acnt_code_dc_buy", true);
                dataGrid1.SetColumnHidden("account_name_dc_buy", true);
            }
        }

        /// <summary>
        /// Only a left-button double click opens the selected customer. It does this by simulating
        /// a click on btnEdit, so the edit logic stays in that button's handler.
        /// </summary>
        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            if (e.ChangedButton != System.Windows.Input.MouseButton.Left) return;
            ControlsUtil.PerformClick(btnEdit);
        }

        /// <summary>
        /// Pressing Enter on the grid also triggers the edit button.
        /// </summary>
        private void dataGrid1_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                ControlsUtil.PerformClick(btnEdit);
                // Marking the tunnelling PreviewKeyDown as handled stops the Enter key from
                // reaching the grid's own KeyDown handling.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Saves the chosen sort index and immediately re-runs the query through btnQuery.
        /// </summary>
        private void cmbOrderBY_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // A selection change with no removed items means there was no previous selection, as
            // on the first fill. That case neither saves the setting nor queries.
            if (e.RemovedItems.Count == 0) return;
            m_cfgForm.SetValue("거래처관리_정렬구분", cmbOrderBY.SelectedIndex.ToString());
            ControlsUtil.PerformClick(btnQuery);
        }

        #region ★★★★ 컨트롤 초기화 ★★★★

        /// <summary>
        /// Called during form load. A false return tells the caller that LoadedCommon failed and
        /// nothing else was initialised.
        /// </summary>
        private bool InitControls()
        {
            // 폼 로드
            if (LoadedCommon(m_cfgForm) == false) return false;

            // bool.Parse accepts only "True" or "False" (case-insensitive). Any other stored value
            // for this setting throws FormatException here. A missing value falls back to "False"
            // and leaves the upload button as it is.
            if (bool.Parse(GVar.ConfigDB.GetValue("거래처이미지웹공유", bool.FalseString)))
                btnFtpImgUpload.Visibility = System.Windows.Visibility.Visible;

            //지점
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                // With the offices add-on the office list is requested with argument 1, otherwise
                // with 0. Both fills add an "all" top item and preselect the login user's office
                // code.
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 1), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            }
            else
            {
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 0), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            }
            // For the database user "hq_user" the office combo is disabled only when the auth flag
            // forbids it. For every other database user it is disabled unless the login user is an
            // admin.
            if (GVar.Db.DbUser == "hq_user")
            {
                if(GVar.Auth.IsEnabledOfficeComboBox == false)
                {
                    cmbOffice.IsEnabled = false;
                }
            }
            else if(GVar.LoginUser.IsAdmin == false)
            {
                cmbOffice.IsEnabled = false;
            }

            // 거래처구분
            if (GVar.ConfigDB.AddonWeblink)
            {
                // Each of the three category combos is filled from its own category key. The
                // Weblink and non-Weblink branches issue the same three calls.
                FillComboBoxUtil.Fill(cmbCustomerCategory, CustomerCategoryTable.GetFillComboBoxData("customer_category"), null);
                FillComboBoxUtil.Fill(cmbCustomerCategory2, CustomerCategoryTable.GetFillComboBoxData("customer_category2"), null);
                FillComboBoxUtil.Fill(cmbCustomerCategory3, CustomerCategoryTable.GetFillComboBoxData("customer_category3"), null);
            }
            else
            {
                FillComboBoxUtil.Fill(cmbCustomerCategory, CustomerCategoryTable.GetFillComboBoxData("customer_category"), null);
                FillComboBoxUtil.Fill(cmbCustomerCategory2, CustomerCategoryTable.GetFillComboBoxData("customer_category2"), null);
                FillComboBoxUtil.Fill(cmbCustomerCategory3, CustomerCategoryTable.GetFillComboBoxData("customer_category3"), null);
            }


            // 검색 조건 설정
            m_FindSetupWindow.AddA("a.code1", Properties.Resources.Str00270, FindSetupWindow.OperatorType.EQUAL, true);
            // Customer codes are matched with EQUAL, while name, alias and most of the following
            // text fields use LIKE. The fourth argument is true only for the first four fields.
            m_FindSetupWindow.AddA("a.code2", Properties.Resources.Str00085, FindSetupWindow.OperatorType.EQUAL, true);
            m_FindSetupWindow.AddA("a.comp_name", Properties.Resources.Str03200, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("a.comp_alias", Properties.Resources.Str01636, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("a.ceo_name", Properties.Resources.Str01156, FindSetupWindow.OperatorType.LIKE, false);
            // 업태
            m_FindSetupWindow.AddA("e.name", Properties.Resources.Str01665, FindSetupWindow.OperatorType.LIKE, false);
            // 종목
            m_FindSetupWindow.AddA("f.name", Properties.Resources.Str01666, FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow.AddA("a.telno", Properties.Resources.Str00185, FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow.AddA("a.hpno", Properties.Resources.Str00294, FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow.AddA("a.faxno", Properties.Resources.Str00189, FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow.AddA("a.comp_sn", Properties.Resources.Str00295, FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow.AddA("a.addr_m", Properties.Resources.Str00770, FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow.AddA("a.addr_d", Properties.Resources.Str00762, FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow.AddA("a.remarks", Properties.Resources.Str00126, FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow.AddA("a.memo", Properties.Resources.Str00034, FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow.AddA("a.cust_accountholder", Properties.Resources.Str01520, FindSetupWindow.OperatorType.LIKE, false);
            // The CMS account number becomes searchable only when the CMS add-on is enabled.
            if (GVar.ConfigDB.AddonCMSLink)
            {
                // CMS계좌번호
                m_FindSetupWindow.AddA("a.cms_acntnumber", CallaVel.Properties.Resources.Str01502, FindSetupWindow.OperatorType.LIKE, false);
            }
            // The cc-prefixed phone and mobile fields are searched alongside the a-prefixed ones.
            m_FindSetupWindow.AddA("cc.telno", CallaVel.Properties.Resources.Str10065, FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow.AddA("cc.hpno", CallaVel.Properties.Resources.Str10066, FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow.AddA("a.login_id", CallaVel.Properties.Resources.Str01658, FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow.AddA("a.quickorder_id", CallaVel.Properties.Resources.Str10226, FindSetupWindow.OperatorType.LIKE, false);
            // Registers search fields user_define1 through user_define8, always all eight. Each
            // label is the configured custom name for that slot. When the configured name is
            // empty, the label is the resource text followed by the slot number; for slot 3 that
            // is the resource text plus "3".
            for (int i = 1; i <= 8; i++)
            {
                string userDefine1 = GVar.ConfigDB.GetValue("거래처추가항목명칭_" + i.ToString(), "");
                if (userDefine1 != string.Empty)
                    m_FindSetupWindow.AddA("user_define" + i.ToString(), userDefine1, FindSetupWindow.OperatorType.LIKE, false);
                else
                    m_FindSetupWindow.AddA("user_define" + i.ToString(), Properties.Resources.Str01794 + i.ToString(), FindSetupWindow.OperatorType.LIKE, false);
            }
            // Runs after every AddA call, so the complete field list is registered before recent
            // settings are loaded.
            m_FindSetupWindow.LoadRecentSetting();
            // The search window gets the same owner as this form.
            m_FindSetupWindow.Owner = this.Owner;

            // 출력제한 설정
            searchLimitBox.Setting(m_cfgForm);

            // 그리드 초기화
            this.InitSpread();

            // 포인트관리
            if (GVar.ConfigDB.AddonPointManage)
                btnBasePoint.Visibility = System.Windows.Visibility.Visible;

            // 거래처일괄 등록
            if (GVar.ConfigDB.AddonToolSmart)
                btnImport.Visibility = System.Windows.Visibility.Collapsed;

            // 거래처복사
            btnCopy.Visibility = System.Windows.Visibility.Visible;

            //과세구분
            var taxPTypeList = new List<KeyValuePair<sbyte, string>>();
            // Tax-type keys are sbyte values 0 through 5, so the bound value of cmbTaxptype is one
            // of these six codes.
            taxPTypeList.Add(new KeyValuePair<sbyte, string>(0, Properties.Resources.Str00396));
            taxPTypeList.Add(new KeyValuePair<sbyte, string>(1, Properties.Resources.Str02435));
            taxPTypeList.Add(new KeyValuePair<sbyte, string>(2, Properties.Resources.Str08041));
            taxPTypeList.Add(new KeyValuePair<sbyte, string>(3, Properties.Resources.Str08042));
            taxPTypeList.Add(new KeyValuePair<sbyte, string>(4, Properties.Resources.Str08064));
            taxPTypeList.Add(new KeyValuePair<sbyte, string>(5, Properties.Resources.Str14089));
            cmbTaxptype.ItemsSource = taxPTypeList;

            //담당자
            var chargeList = new List<KeyValuePair<int, string>>();
            // Keys 0 and 1 are fixed. With Weblink enabled, configured contact slot i is added
            // with key i + 1: slot 1 gets key 2 and slot 8 gets key 9. A slot whose name is not
            // configured is labelled "담당자" plus its number.
            chargeList.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str00239));
            chargeList.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str01728));
            if (GVar.ConfigDB.AddonWeblink)
            {
                for (int i = 1; i <= 8; i++)
                {
                    string chargeName = GVar.ConfigDB.GetValue("거래처담당자명칭_" + i.ToString(), "담당자" + i.ToString());
                    chargeList.Add(new KeyValuePair<int, string>(i + 1, chargeName));
                }
            }

            cmbCharge.ItemsSource = chargeList;
            // The first entry, key 0, is selected by default.
            cmbCharge.SelectedIndex = 0;

            // 모바일견적 Enable
            if (GVar.ConfigDB.AddonRenlevik)
            {
                // When the add-on is off, both the match button and the view checkbox are
                // collapsed; when it is on, only the checkbox is made visible here.
                this.chkViewRenlevik.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.btnRenlevikCustMatch.Visibility = System.Windows.Visibility.Collapsed;
                this.chkViewRenlevik.Visibility = System.Windows.Visibility.Collapsed;
            }

            // The checkbox state is restored from form settings. Only a stored value equal to
            // "False" leaves it unchecked; "True" or any other text checks it. A missing value
            // defaults to "False", so it starts unchecked.
            if (GVar.License.bHillsAgencyYn == true)
            {
                if (m_cfgForm.GetValue("chkHeadofferyn", false.ToString())  == false.ToString())
                    this.chkHeadofferyn.IsChecked = false;
                else 
                    this.chkHeadofferyn.IsChecked = true;

                this.chkHeadofferyn.Visibility = System.Windows.Visibility.Visible;
            }

            //한경 연동
            if (GVar.ConfigDB.AddonBrinelix1937Yn == true && GVar.LoginUser.OfficeCode == 1)
            {
                // The separator and sync button appear only when the add-on is enabled and the
                // login user's office code is 1.
                this.sepBrinelix.Visibility = System.Windows.Visibility.Visible;
                this.btnBrinelixCustSync.Visibility = System.Windows.Visibility.Visible;
            }


            if (GVar.ConfigDB.AddonModuSign == true)
            {
                // The separator and button are shown together, so the toolbar keeps its divider
                // only when the button is present.
                this.sepModuSign.Visibility = System.Windows.Visibility.Visible;
                this.btnModuSign.Visibility = System.Windows.Visibility.Visible;
            }


            //회원전용 몰
            if (GVar.ConfigDB.AddonShopManage == true)
            {
                // Member levels 1 to 5 are always offered.
                var cmbMb_lvList = new List<KeyValuePair<int, string>>();
                cmbMb_lvList.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str01826));
                cmbMb_lvList.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str01824));
                cmbMb_lvList.Add(new KeyValuePair<int, string>(3, Properties.Resources.Str01821));
                cmbMb_lvList.Add(new KeyValuePair<int, string>(4, Properties.Resources.Str01825));
                cmbMb_lvList.Add(new KeyValuePair<int, string>(5, Properties.Resources.Str01823));
                // Three specific database users also get levels 6 to 10, labelled by number.
                if (GVar.Db.DbUser == "tenant_a" || GVar.Db.DbUser == "tenant_b" || GVar.Db.DbUser == "tenant_c")
                {
                    cmbMb_lvList.Add(new KeyValuePair<int, string>(6, "6(회원)"));
                    cmbMb_lvList.Add(new KeyValuePair<int, string>(7, "7(회원)"));
                    cmbMb_lvList.Add(new KeyValuePair<int, string>(8, "8(회원)"));
                    cmbMb_lvList.Add(new KeyValuePair<int, string>(9, "9(회원)"));
                    cmbMb_lvList.Add(new KeyValuePair<int, string>(10, "10(회원)"));
                }
                cmbMb_lv.ItemsSource = cmbMb_lvList;

                // The personal/business type combo offers keys 0 and 1.
                var cmbPer_biz_type = new List<KeyValuePair<int, string>>();
                cmbPer_biz_type.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str01819));
                cmbPer_biz_type.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str01813));
                this.cmbPer_biz_type.ItemsSource = cmbPer_biz_type;

                // Sets the cur_point column's number format. It runs after InitSpread, like the
                // column changes below.
                this.dataGrid1.SetColumnTypeNumber("cur_point", 0, true, false, true);

                // Reads the mode in effect at initialisation. In buy mode the shop columns are not
                // made visible here, and the mode handlers do not make them visible later either.
                if (m_bizMode != BizMode.BUY)
                {
                    // Each shop column is both shown and listed in the column chooser, so the user
                    // can hide it again.
                    dataGrid1.Columns["sms_ok"].Visible = true;
                    dataGrid1.Columns["sms_ok"].ShowInColumnChooser = true;

                    dataGrid1.Columns["mail_ok"].Visible = true;
                    dataGrid1.Columns["mail_ok"].ShowInColumnChooser = true;

                    dataGrid1.Columns["deli_free"].Visible = true;
                    dataGrid1.Columns["deli_free"].ShowInColumnChooser = true;
                    dataGrid1.Columns["per_biz_type"].Visible = true;
                    dataGrid1.Columns["per_biz_type"].ShowInColumnChooser = true;
                    dataGrid1.Columns["mb_lv"].Visible = true;
                    dataGrid1.Columns["mb_lv"].ShowInColumnChooser = true;

                    dataGrid1.Columns["cur_point"].Visible = true;
                    dataGrid1.Columns["cur_point"].ShowInColumnChooser = true;
                }
            }

            //관리자 거래처매출금 일괄이동
            if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage == true && GVar.LoginUser.IsAdmin == true)
            {
                // The bulk balance-move button requires both the add-on flag and an admin login.
                btnOfficeXCustomerMoveBalanceManage.Visibility = System.Windows.Visibility.Visible;
            }

            // True signals that the controls, search fields and grid are ready.
            return true;
        }
        #endregion
        #endregion
    }
}
