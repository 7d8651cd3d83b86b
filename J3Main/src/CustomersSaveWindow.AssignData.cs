/*
 * Copies every field of the customer edit window into the first row of m_dtTable, one column at a
 * time, through TableBase.ChangedAssign. Many groups of columns are written only when a config
 * addon flag, a license flag or the current database user enables them. Current receivable, arrear
 * and point balances are derived by adding the change in the matching opening balance to the
 * amount shown on screen. When per-office balance management is on, two per-office balance tables
 * are rebuilt from m_officeXCustomerOldBalanceTable after the main row is filled, because that
 * step reads the office code and opening balances back from the row. The method returns true when
 * every step completes; any exception is reported through GMod.ExceptionCommon and the method
 * returns false.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using J3Main.DbObject;

namespace J3Main
{
    /// <summary>
    /// CustomersSaveWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CustomersSaveWindow : System.Windows.Window
    {
        /// <summary>
        /// Form To DB
        /// </summary>
        bool AssignData()
        {
            // Stays false for the whole method and is only returned from the catch block; success
            // is signalled by the literal true at the end.
            bool bRetValue = false;
            DataRow dr;
            string sCharge_code;
            string sCharge_code2;
            int iSalePriceNo = 0;
            bool optionSaleIndex;
            object objSalePriceNo;
            string currencyUnit = string.Empty;
            ComboBoxItem selectedItem;
            try
            {
                // Assumes the table already holds the row being edited (a new blank row in add
                // mode, the loaded customer otherwise); with an empty table this throws and the
                // method returns false through the catch.
                dr = m_dtTable.Rows[0];

                // BizType is cast straight from the combo index, so the combo items must stay in
                // the same order as the BizMode values; it is read again further down for the
                // price rule, the cost-offset flag and the shop step.
                BizType = (BizMode)cmbBiztype.SelectedIndex;
                if (m_saveMode == SaveMode.ADDNEW)
                {
                    // code1 is written only for new records, so an existing customer's code1 never
                    // changes here; an empty box becomes DBNull rather than an empty string.
                    if (txtCode1.Text == string.Empty)
                        TableBase.ChangedAssign(dr, "code1", DBNull.Value);
                    else
                        TableBase.ChangedAssign(dr, "code1", txtCode1.Text);
                }
                TableBase.ChangedAssign(dr, "code2", txtCode2.Text);
                TableBase.ChangedAssign(dr, "comp_name", txtCompName.Text);
                // An empty alias is filled from the company name, and the text box is updated too,
                // so the window shows the value that was saved.
                if (string.IsNullOrEmpty(txtCompAlias.Text))
                    txtCompAlias.Text = txtCompName.Text;
                TableBase.ChangedAssign(dr, "comp_alias", txtCompAlias.Text);
                TableBase.ChangedAssign(dr, "biztype", cmbBiztype.SelectedIndex);
                if (GVar.ConfigDB.AddonSpecialPriceSetHidden)
                {
                    // Reads ocode from the row before the line below overwrites it with the newly
                    // selected office, so mGetOcode keeps the office code the row had before this
                    // save.
                    mGetOcode = GMod.ConvertToInt(dr["ocode"].ToString());
                }

                // From here on dr["ocode"] holds the selected office; the per-office balance loop
                // near the end depends on this value being written first.
                TableBase.ChangedAssign(dr, "ocode", cmbOcode.SelectedValue);
                TableBase.ChangedAssign(dr, "scode", cmbScode.SelectedValue);

                // An empty charge code is stored as the string "0" rather than an empty string;
                // the second charge code and the eight wlcharge codes follow the same rule.
                sCharge_code = fbCharge.Code.Equals(string.Empty) ? "0" : fbCharge.Code;
                TableBase.ChangedAssign(dr, "charge_code", sCharge_code);

                sCharge_code2 = fbCharge2.Code.Equals(string.Empty) ? "0" : fbCharge2.Code;
                TableBase.ChangedAssign(dr, "charge_code2", sCharge_code2);

                TableBase.ChangedAssign(dr, "cust_cate_code", cmbCustCateCode.SelectedValue);
                TableBase.ChangedAssign(dr, "cust_cate2_code", cmbCustCate2Code.SelectedValue);
                TableBase.ChangedAssign(dr, "cust_cate3_code", cmbCustCate3Code.SelectedValue);
                // The extra category column is written only when both the license flag and the
                // result of ModValsaLin_Function.GetValsaLinCustCategoryYn are true.
                if (GVar.License.bWelrarioAgencyYn && BaseClasses.ModValsaLin_Function.GetValsaLinCustCategoryYn())
                {
                    TableBase.ChangedAssign(dr, "cust_cate_code_valsalin", cmbCustCateCodeValsaLin.SelectedValue);
                }

                // stockgroup stores the selected index of cmbAlrovex, not a value, so the combo
                // item order decides the stored number.
                if (GVar.ConfigDB.AddonLebj6307)
                    TableBase.ChangedAssign(dr, "stockgroup", cmbAlrovex.SelectedIndex);

                TableBase.ChangedAssign(dr, "ceo_name", txtCeoName.Text);
                // GetSelectedDateDbNull is used so that the open date column gets its value
                // through that helper rather than from a raw date property.
                TableBase.ChangedAssign(dr, "opendate", dtpOpendate.GetSelectedDateDbNull());

                TableBase.ChangedAssign(dr, "biz_item", txtBizItem.Text);
                TableBase.ChangedAssign(dr, "comp_sn", txtCompSn.Text);
                TableBase.ChangedAssign(dr, "biz_status", txtBizStatus.Text);
                TableBase.ChangedAssign(dr, "sub_comp_sn", txtSubCompSn.Text);
                TableBase.ChangedAssign(dr, "zipcode", txtZipcode.Text);
                TableBase.ChangedAssign(dr, "addr_m", txtAddrM.Text);
                TableBase.ChangedAssign(dr, "addr_d", txtAddrD.Text);
                TableBase.ChangedAssign(dr, "telno", txtTelno.Text);
                TableBase.ChangedAssign(dr, "hpno", txtHpno.Text);
                TableBase.ChangedAssign(dr, "faxno", txtFaxno.Text);
                TableBase.ChangedAssign(dr, "email", compEmail.address);
                TableBase.ChangedAssign(dr, "remarks", txtRemarks.Text);
                TableBase.ChangedAssign(dr, "memo", txtMemo.Text);
                TableBase.ChangedAssign(dr, "hidden", chkHidden.IsChecked);
                TableBase.ChangedAssign(dr, "email_add", compEmail_add.address);
                TableBase.ChangedAssign(dr, "smsnonuse", this.chkSms.IsChecked);
                TableBase.ChangedAssign(dr, "vattype", this.cmbVattype.SelectedIndex);
                // prepayment is written only when the shop order addon is on; otherwise the column
                // keeps whatever value the row already had.
                if (GVar.ConfigDB.AddonShopOrderManageYn)
                    TableBase.ChangedAssign(dr, "prepayment", this.cmbPrepayment.SelectedIndex);
                TableBase.ChangedAssign(dr, "tradestop_yn", this.ChkTradestopYn.IsChecked);

                TableBase.ChangedAssign(dr, "cust_bankbook", txtCustBankBook.Text);

                // dBeginRecvbl is kept in a field as well as written to the row, so it outlives
                // this call.
                dBeginRecvbl = (decimal)txtBeginRecvbl.Value;
                TableBase.ChangedAssign(dr, "begin_recvbl", dBeginRecvbl);
                // The current receivable moves by the same amount as the opening receivable: for
                // example, shown current 400, new opening 150 and old opening 100 give 400 + 150 -
                // 100 = 450.
                TableBase.ChangedAssign(dr, "cur_recvbl", (decimal)txtCurRecvbl.Value + dBeginRecvbl - dbegin_recvbl_old);
                // The selected sale price level; index 0 can be replaced below by a configured
                // default for new sales customers.
                iSalePriceNo = cmbSalePriceNo.SelectedIndex;
                // 특정 사용자만 적용
                optionSaleIndex = GVar.ConfigDB.AddonZalletra563Yn || GVar.Db.DbUser == "tenant01" || GVar.Db.DbUser == "tenant02" || GVar.Db.DbUser == "tenant03";
                // The default price level is looked up only when the option applies (addon flag or
                // one of three listed database users), the record is new, the type is sales, both
                // login id and password are filled in and no level other than index 0 was chosen.
                if (optionSaleIndex && m_saveMode == SaveMode.ADDNEW && BizType == BizMode.SALE && !string.IsNullOrEmpty(txtLoginId.Text) && !string.IsNullOrEmpty(txtLoginPasswd.Password) && iSalePriceNo == 0)
                {
                    // Reads the shared default from user_config, with user_code 0 marking the
                    // global row; the query returns a single scalar value.
                    objSalePriceNo = GVar.Db.ExecuteScalarObject(" SELECT config_val FROM user_config WHERE config_key = 'memreg_multi_price' AND user_code = 0 ");
                    // A missing row (null) or a NULL config value both leave the level at 0, so
                    // index 0 is stored unchanged.
                    if (objSalePriceNo == null || objSalePriceNo == DBNull.Value)
                    {
                        iSalePriceNo = 0;
                    }
                    else
                    {
                        iSalePriceNo = GMod.ConvertToInt(objSalePriceNo);
                    }
                }
                // Whichever level was chosen, typed or looked up, ends up in sale_price_no.
                TableBase.ChangedAssign(dr, "sale_price_no", iSalePriceNo);
                TableBase.ChangedAssign(dr, "sale_dcrate", txtSaleDcrate.Value);
                TableBase.ChangedAssign(dr, "limit_amt", txtLimitAmt.Value);

                // The Allalor block is written only while m_bAllalorOptionYn is true; when off,
                // those columns keep their loaded values.
                if (m_bAllalorOptionYn == true)
                {
                    TableBase.ChangedAssign(dr, "payment_allalor", txtPayment_allalor.Text);
                    TableBase.ChangedAssign(dr, "forwarding_allalor", txtForwarding_allalor.Text);
                    TableBase.ChangedAssign(dr, "packaging_allalor", txtPackaging_allalor.Text);
                    TableBase.ChangedAssign(dr, "period_allalor", txtPeriod_allalor.Text);
                    TableBase.ChangedAssign(dr, "volume_allalor", txtVolume_allalor.Text);
                    TableBase.ChangedAssign(dr, "quality_allalor", txtQuality_allalor.Text);
                    TableBase.ChangedAssign(dr, "faulty_allalor", txtFaulty_allalor.Text);
                    TableBase.ChangedAssign(dr, "goalsale_moto", txtGoalsale_moto.Value);
                }

                // print_recvbl, like vattype and taxptype, stores a combo index, so reordering the
                // combo items changes the stored meaning.
                TableBase.ChangedAssign(dr, "print_recvbl", cmbPrintRecvbl.SelectedIndex);
                TableBase.ChangedAssign(dr, "settlement_day", txtSettlementDay.Value);
                TableBase.ChangedAssign(dr, "limit_amt_off_yn", chkLimitAmtOffYn.IsChecked);
                TableBase.ChangedAssign(dr, "bankbook_code_sale", fbBankbook.Code);

                // The arrear balances follow the same rule as receivables: the current arrear
                // shifts by the new opening arrear minus dbegin_arrear_old.
                dBeginArrear = (decimal)txtBeginArrear.Value;
                TableBase.ChangedAssign(dr, "begin_arrear", dBeginArrear);
                TableBase.ChangedAssign(dr, "cur_arrear", (decimal)txtCurArrear.Value + dBeginArrear - dbegin_arrear_old);

                TableBase.ChangedAssign(dr, "buy_price_no", cmbBuyPriceNo.SelectedIndex);
                TableBase.ChangedAssign(dr, "buy_dcrate", txtBuyDcrate.Value);
                TableBase.ChangedAssign(dr, "bankbook_code_buy", fbBankbook2.Code);

                // The point balance uses the same delta rule, but takes the old opening points
                // from the row's begin_pt_old column instead of a field; a value there that
                // decimal.Parse cannot read throws and makes the method return false.
                TableBase.ChangedAssign(dr, "begin_pt", txtBeginPt.Value);
                TableBase.ChangedAssign(dr, "cur_pt", (decimal)txtCurPt.Value + (decimal)txtBeginPt.Value - decimal.Parse(dr["begin_pt_old"].ToString()));
                // An index of -1 means nothing is selected; it is stored as 0 so the column never
                // gets a negative index.
                if (cmbPtIndex.SelectedIndex == -1)
                {
                    TableBase.ChangedAssign(dr, "pt_index", 0);
                }
                else
                {
                    TableBase.ChangedAssign(dr, "pt_index", cmbPtIndex.SelectedIndex);
                }
                TableBase.ChangedAssign(dr, "pt_cash", txtPtCash.Value);
                TableBase.ChangedAssign(dr, "pt_card", txtPtCard.Value);
                // 기본 설정 적용 여부 확인
                if (chkTaxBasicSet.IsChecked == true)
                {
                    // 세금계산서 담당자 IO
                    if (txtTaxbillChargeName.Text == string.Empty && txtCeoName.Text != string.Empty)
                        TableBase.ChangedAssign(dr, "tax_charge_name", txtCeoName.Text);
                    else
                        TableBase.ChangedAssign(dr, "tax_charge_name", txtTaxbillChargeName.Text);
                    // 세금계산서 연락처 I0
                    if (txtTaxbillChargeHpno.Text == string.Empty && txtHpno.Text != string.Empty)
                        TableBase.ChangedAssign(dr, "tax_charge_hpno", txtHpno.Text);
                    else
                        TableBase.ChangedAssign(dr, "tax_charge_hpno", txtTaxbillChargeHpno.Text);
                    // 세금계산서 이메일  IO
                    if (taxBillChargeEmail.address == string.Empty && compEmail.address != string.Empty)
                        TableBase.ChangedAssign(dr, "tax_charge_email", compEmail.address);
                    else
                        TableBase.ChangedAssign(dr, "tax_charge_email", taxBillChargeEmail.address);
                    // 세금계산서 담당자 2 IO
                    if (txtTaxbillChargeName2.Text == string.Empty && GMod.ConvertToInt(fbCharge2.Code) > 0)
                        TableBase.ChangedAssign(dr, "tax_charge_name2", fbCharge2.Text);
                    else
                        TableBase.ChangedAssign(dr, "tax_charge_name2", txtTaxbillChargeName2.Text);
                }
                else
                {
                    // Without the basic-settings checkbox the tax invoice contacts are stored
                    // exactly as typed; with it checked, the block above fills an empty tax name,
                    // phone or email from the CEO name, mobile number or company email, and an
                    // empty second name from fbCharge2.Text when that charge code is above 0.
                    TableBase.ChangedAssign(dr, "tax_charge_name", txtTaxbillChargeName.Text);
                    TableBase.ChangedAssign(dr, "tax_charge_hpno", txtTaxbillChargeHpno.Text);
                    TableBase.ChangedAssign(dr, "tax_charge_email", taxBillChargeEmail.address);

                    TableBase.ChangedAssign(dr, "tax_charge_name2", txtTaxbillChargeName2.Text);
                }

                // 세금계산서 휴대전화 부담당자 I0
                TableBase.ChangedAssign(dr, "tax_charge_hpno2", txtTaxbillChargeHpno2.Text);
                // 세금계산서 이메일 부담당자 I0
                TableBase.ChangedAssign(dr, "tax_charge_email2", taxBillChargeEmail2.address);

                // Login id and password are stored as entered; their being non-empty is also one
                // of the conditions for the default price lookup above.
                TableBase.ChangedAssign(dr, "login_id", txtLoginId.Text);
                TableBase.ChangedAssign(dr, "login_passwd", txtLoginPasswd.Password);

                TableBase.ChangedAssign(dr, "user_define1", txtUserDefine1.Text);
                TableBase.ChangedAssign(dr, "user_define2", txtUserDefine2.Text);
                TableBase.ChangedAssign(dr, "user_define3", txtUserDefine3.Text);
                TableBase.ChangedAssign(dr, "user_define4", txtUserDefine4.Text);
                TableBase.ChangedAssign(dr, "user_define5", txtUserDefine5.Text);
                TableBase.ChangedAssign(dr, "user_define6", txtUserDefine6.Text);
                TableBase.ChangedAssign(dr, "user_define7", txtUserDefine7.Text);
                TableBase.ChangedAssign(dr, "user_define8", txtUserDefine8.Text);
                TableBase.ChangedAssign(dr, "custshare", chkCustShare.IsChecked);
                TableBase.ChangedAssign(dr, "telno2", addTelNo.telNo2);
                TableBase.ChangedAssign(dr, "telno3", addTelNo.telNo3);
                TableBase.ChangedAssign(dr, "telno4", addTelNo.telNo4);
                TableBase.ChangedAssign(dr, "usesmartphone", chkUseSmartPhone.IsChecked);

                TableBase.ChangedAssign(dr, "acnt_code_sale", fbSaleAcntCode.Code);    // 매출계정 매칭
                TableBase.ChangedAssign(dr, "acnt_code_buy", fbBuyAcntCode.Code);    // 매입계정 매칭
                TableBase.ChangedAssign(dr, "acnt_code_dc_sale", fbSaleAcntCode_dc.Code);    // 매출할인계정 매칭
                TableBase.ChangedAssign(dr, "acnt_code_dc_buy", fbBuyAcntCode_dc.Code);    // 매입할인계정 매칭
                TableBase.ChangedAssign(dr, "acnt_etax_buy", fbBuyAcntEtax_Code.Code);    // 국세청매입계정 매칭

                //cms 계좌정보
                if (GVar.ConfigDB.AddonCMSLink == true)
                {
                    // The CMS account columns are written only when the CMS link addon is on; the
                    // bank code is stored as the string form of the selected value.
                    TableBase.ChangedAssign(dr, "cms_bankcode", cmbBankalias.SelectedValue.ToString());
                    TableBase.ChangedAssign(dr, "cms_acntnumber", txtCMS_acntnumber.Text);
                    TableBase.ChangedAssign(dr, "cms_accountholder", txtCMS_accountholder.Text);
                    TableBase.ChangedAssign(dr, "cms_bank_remarks", txtCMS_remarks.Text);
                }

                // Index 0 is treated the same as no selection, so only an index above 0 stores a
                // bank code; otherwise an empty string is stored.
                if (cmbCustBankCode.SelectedIndex > 0)
                {
                    TableBase.ChangedAssign(dr, "cust_bankcode", cmbCustBankCode.SelectedValue.ToString());
                }
                else
                {
                    TableBase.ChangedAssign(dr, "cust_bankcode", "");
                }
                TableBase.ChangedAssign(dr, "cust_accountholder", txtCustAccountholder.Text);
                TableBase.ChangedAssign(dr, "cust_bank_remarks", txtCustBankRemarks.Text);

                // Each picture column receives whatever Image_Save_Check returns for the matching
                // image control.
                TableBase.ChangedAssign(dr, "pic1", Image_Save_Check(img1));
                TableBase.ChangedAssign(dr, "pic2", Image_Save_Check(img2));

                TableBase.ChangedAssign(dr, "taxptype", cmbTaxptype.SelectedIndex);

                // 특정 아이디만 적용
                if (BizType == BizMode.BOTH && (GVar.Db.DbUser.Contains("tenant04") || GVar.Db.DbUser.Contains("tenant05") || GVar.Db.DbUser.Contains("tenant06")))
                {
                    // The auto cost offset flag is written only for customers of type BOTH and
                    // only when the database user name contains one of three listed tenant names.
                    TableBase.ChangedAssign(dr, "autocostoffset_yn", this.ChkAutocostoffsetYn.IsChecked);

                }

                // 쇼핑몰조회 사용 시 Save
                if (GVar.ConfigDB.AddonShopManage == true && (int)BizType != 0)
                {
                    // Shop fields are assigned by AssignData_Shop, which runs only with the shop
                    // addon on and a business type whose index is not 0.
                    AssignData_Shop();
                }

                // maketype is written only when m_bJejoOptionYn is set, and sl_commission below
                // only under its own addon flag.
                if (m_bJejoOptionYn == true)
                {
                    TableBase.ChangedAssign(dr, "maketype", chkMakeType.IsChecked);
                }

                if (GVar.ConfigDB.AddonCp2201Yn)
                {
                    TableBase.ChangedAssign(dr, "sl_commission", txtSl_Commission.Value);
                }

                //축산물_s
                if (GVar.ConfigDB.AddonAnimalTrace == true)
                {
                    // The animal-trace fields depend on the business type index: 0 (sales) also
                    // writes type_nm and uses the "in" place list, 1 (purchase) uses the "out"
                    // place list; any other index writes none of them.
                    if (cmbBiztype.SelectedIndex == 0)//매출
                    {
                        // The stored text comes from the "value" column of the combo's source
                        // table at the selected position, not from the displayed text.
                        TableBase.ChangedAssign(dr, "type_nm", ((DataView)cmbintype_nm.ItemsSource).Table.Rows[cmbintype_nm.SelectedIndex]["value"].ToString());
                        if (radOptCattle.IsChecked == true)//축종선택- 한우
                        {
                            // animal_type codes: 1 for the first radio button, 2 for the second, 3
                            // for the third (egg), and 0 when none is checked.
                            TableBase.ChangedAssign(dr, "animal_type", 1);

                            TableBase.ChangedAssign(dr, "place_nm", ((DataView)cmbinplace_nm.ItemsSource).Table.Rows[cmbinplace_nm.SelectedIndex]["value"].ToString());

                        }
                        else if (radOptPig.IsChecked == true)
                        {
                            TableBase.ChangedAssign(dr, "animal_type", 2);

                            TableBase.ChangedAssign(dr, "place_nm", ((DataView)cmbinplace_nm.ItemsSource).Table.Rows[cmbinplace_nm.SelectedIndex]["value"].ToString());
                        }
                        else if (radOptEgg.IsChecked == true)
                        {
                            TableBase.ChangedAssign(dr, "animal_type", 3);  //축종 : 계란


                            // For the egg type place_nm comes from the customer-type list and
                            // place_nm2 from the egg place list, together with the authorisation
                            // number.
                            TableBase.ChangedAssign(dr, "place_nm", ((DataView)cmbcust_type.ItemsSource).Table.Rows[cmbcust_type.SelectedIndex]["value"].ToString());
                            TableBase.ChangedAssign(dr, "place_nm2", ((DataView)cmbplace_nm_egg.ItemsSource).Table.Rows[cmbplace_nm_egg.SelectedIndex]["value"].ToString());
                            TableBase.ChangedAssign(dr, "auth_no", txtAuth_no.Text);

                            // iVal is 1 when radFarm is checked (the farm number is then kept), 2
                            // when radCorp is checked, and 0 otherwise; the farm number stays
                            // empty unless radFarm is checked.
                            int iVal = 0;
                            string strFarmno = string.Empty;

                            if (radFarm.IsChecked == true)
                            {
                                iVal = 1;
                                strFarmno = txtFarm_no.Text;
                            }
                            else if (radCorp.IsChecked == true)
                            {
                                iVal = 2;
                            }
                            else
                            {
                                iVal = 0;
                            }

                            // The farm check is padded to three digits, so 1 is stored as "001", 2
                            // as "002" and 0 as "000".
                            TableBase.ChangedAssign(dr, "farm_check", iVal.ToString().PadLeft(3, '0'));
                            TableBase.ChangedAssign(dr, "farm_no", strFarmno);

                            //법인여부
                            string strCorp_type = string.Empty;
                            // Each corporation-type radio button maps to a fixed six-character
                            // code; with none checked an empty string is stored.
                            if (radCorp_type_ind.IsChecked == true)
                            {
                                strCorp_type = "018001";
                            }
                            else if (radCorp_type_indCorp.IsChecked == true)
                            {
                                strCorp_type = "018002";
                            }
                            else if (radCorp_type_Corp.IsChecked == true)
                            {
                                strCorp_type = "018003";
                            }
                            else
                            {
                                strCorp_type = "";
                            }

                            TableBase.ChangedAssign(dr, "corp_type", strCorp_type);
                        }
                        else
                        {
                            // No animal radio checked stores animal_type 0 and leaves the place,
                            // farm and corporation columns as they were.
                            TableBase.ChangedAssign(dr, "animal_type", 0);
                        }
                    }
                    else if (cmbBiztype.SelectedIndex == 1)//매입
                    {
                        // The purchase branch repeats the sales logic except that cattle and pig
                        // take their place from cmboutplace_nm and type_nm is not written.
                        if (radOptCattle.IsChecked == true)
                        {
                            TableBase.ChangedAssign(dr, "animal_type", 1);

                            TableBase.ChangedAssign(dr, "place_nm", ((DataView)cmboutplace_nm.ItemsSource).Table.Rows[cmboutplace_nm.SelectedIndex]["value"].ToString());
                        }
                        else if (radOptPig.IsChecked == true)
                        {
                            TableBase.ChangedAssign(dr, "animal_type", 2);

                            TableBase.ChangedAssign(dr, "place_nm", ((DataView)cmboutplace_nm.ItemsSource).Table.Rows[cmboutplace_nm.SelectedIndex]["value"].ToString());
                        }
                        else if (radOptEgg.IsChecked == true)
                        {
                            TableBase.ChangedAssign(dr, "animal_type", 3);  //축종 : 계란


                            TableBase.ChangedAssign(dr, "place_nm", ((DataView)cmbcust_type.ItemsSource).Table.Rows[cmbcust_type.SelectedIndex]["value"].ToString());
                            TableBase.ChangedAssign(dr, "place_nm2", ((DataView)cmbplace_nm_egg.ItemsSource).Table.Rows[cmbplace_nm_egg.SelectedIndex]["value"].ToString());
                            TableBase.ChangedAssign(dr, "auth_no", txtAuth_no.Text);

                            int iVal = 0;
                            string strFarmno = string.Empty;

                            if (radFarm.IsChecked == true)
                            {
                                iVal = 1;
                                strFarmno = txtFarm_no.Text;
                            }
                            else if (radCorp.IsChecked == true)
                            {
                                iVal = 2;
                            }
                            else
                            {
                                iVal = 0;
                            }

                            // Same three-digit padding as in the sales branch, so "001", "002" or
                            // "000".
                            TableBase.ChangedAssign(dr, "farm_check", iVal.ToString().PadLeft(3, '0'));
                            TableBase.ChangedAssign(dr, "farm_no", strFarmno);

                            //법인여부
                            string strCorp_type = string.Empty;
                            // Same code mapping as the sales branch; a change to one branch must
                            // be repeated in the other.
                            if (radCorp_type_ind.IsChecked == true)
                            {
                                strCorp_type = "018001";
                            }
                            else if (radCorp_type_indCorp.IsChecked == true)
                            {
                                strCorp_type = "018002";
                            }
                            else if (radCorp_type_Corp.IsChecked == true)
                            {
                                strCorp_type = "018003";
                            }
                            else
                            {
                                strCorp_type = "";
                            }

                            TableBase.ChangedAssign(dr, "corp_type", strCorp_type);
                        }
                        else
                        {
                            TableBase.ChangedAssign(dr, "animal_type", 0);
                        }
                    }
                }
                //축산물_e

                if (GVar.ConfigDB.AddonGarmelin)
                {
                    // custpricerate is stored as the raw text of the box, with no numeric
                    // conversion here.
                    TableBase.ChangedAssign(dr, "custpricerate", this.txt_custpricerate.Text);
                }

                /* 배송지 정보추가 s*/
                if (GVar.ConfigDB.AddonZalletra563Yn || GVar.Db.DbUser.Equals("tenant03") || GVar.Db.DbUser.Equals("tenant07") || GVar.Db.DbUser.Equals("tenant08"))
                {
                    // The five shipping addresses and ship_base_type are written only for the
                    // addon flag or three listed database users; ship_base_type stores a combo
                    // index.
                    TableBase.ChangedAssign(dr, "ship_base_type", this.cmbShip_base_type.SelectedIndex);
                    TableBase.ChangedAssign(dr, "ship_name_1", this.txtShip_name_1.Text);
                    TableBase.ChangedAssign(dr, "ship_telno_1", this.txtShip_telno_1.Text);
                    TableBase.ChangedAssign(dr, "ship_hpno_1", this.txtShip_hpno_1.Text);
                    TableBase.ChangedAssign(dr, "ship_zipcode_1", this.txtShip_zipcode_1.Text);
                    TableBase.ChangedAssign(dr, "ship_addr_m_1", this.txtShip_addr_m_1.Text);
                    TableBase.ChangedAssign(dr, "ship_addr_d_1", this.txtShip_addr_d_1.Text);

                    TableBase.ChangedAssign(dr, "ship_name_2", this.txtShip_name_2.Text);
                    TableBase.ChangedAssign(dr, "ship_telno_2", this.txtShip_telno_2.Text);
                    TableBase.ChangedAssign(dr, "ship_hpno_2", this.txtShip_hpno_2.Text);
                    TableBase.ChangedAssign(dr, "ship_zipcode_2", this.txtShip_zipcode_2.Text);
                    TableBase.ChangedAssign(dr, "ship_addr_m_2", this.txtShip_addr_m_2.Text);
                    TableBase.ChangedAssign(dr, "ship_addr_d_2", this.txtShip_addr_d_2.Text);

                    TableBase.ChangedAssign(dr, "ship_name_3", this.txtShip_name_3.Text);
                    TableBase.ChangedAssign(dr, "ship_telno_3", this.txtShip_telno_3.Text);
                    TableBase.ChangedAssign(dr, "ship_hpno_3", this.txtShip_hpno_3.Text);
                    TableBase.ChangedAssign(dr, "ship_zipcode_3", this.txtShip_zipcode_3.Text);
                    TableBase.ChangedAssign(dr, "ship_addr_m_3", this.txtShip_addr_m_3.Text);
                    TableBase.ChangedAssign(dr, "ship_addr_d_3", this.txtShip_addr_d_3.Text);

                    TableBase.ChangedAssign(dr, "ship_name_4", this.txtShip_name_4.Text);
                    TableBase.ChangedAssign(dr, "ship_telno_4", this.txtShip_telno_4.Text);
                    TableBase.ChangedAssign(dr, "ship_hpno_4", this.txtShip_hpno_4.Text);
                    TableBase.ChangedAssign(dr, "ship_zipcode_4", this.txtShip_zipcode_4.Text);
                    TableBase.ChangedAssign(dr, "ship_addr_m_4", this.txtShip_addr_m_4.Text);
                    TableBase.ChangedAssign(dr, "ship_addr_d_4", this.txtShip_addr_d_4.Text);

                    TableBase.ChangedAssign(dr, "ship_name_5", this.txtShip_name_5.Text);
                    TableBase.ChangedAssign(dr, "ship_telno_5", this.txtShip_telno_5.Text);
                    TableBase.ChangedAssign(dr, "ship_hpno_5", this.txtShip_hpno_5.Text);
                    TableBase.ChangedAssign(dr, "ship_zipcode_5", this.txtShip_zipcode_5.Text);
                    TableBase.ChangedAssign(dr, "ship_addr_m_5", this.txtShip_addr_m_5.Text);
                    TableBase.ChangedAssign(dr, "ship_addr_d_5", this.txtShip_addr_d_5.Text);
                }
                /* 배송지 정보추가 e*/

                //의료기기
                if (GVar.ConfigDB.AddonRenlevik)
                {
                    // The medical device fields take two columns from label Content objects, so
                    // they hold whatever the labels currently display.
                    TableBase.ChangedAssign(dr, "bcnccode", txtbcncCode.Text);
                    TableBase.ChangedAssign(dr, "bcnccobdetailname", this.labMdeqbcncCobDetailName.Content);
                    TableBase.ChangedAssign(dr, "bcnccobflagcodenm", this.labMdeqbcncCobFlagCodeNm.Content);
                    // The supply type is stored as the index plus one, as text: index 0 becomes
                    // "1", and no selection (-1) becomes "0".
                    TableBase.ChangedAssign(dr, "suplytypecode", (this.cmbRenlevikSupltypecode.SelectedIndex + 1).ToString());
                }

                if (GVar.ConfigDB.AddonWeblink)
                {
                    // payment_cycle stores a combo index; the web link block also writes
                    // user_define9 through user_define16.
                    TableBase.ChangedAssign(dr, "payment_cycle", cmbPayment_Cycle.SelectedIndex);
                    TableBase.ChangedAssign(dr, "access_path", this.txtAccess_Path.Text);
                    TableBase.ChangedAssign(dr, "user_define9", this.txtUserDefine9.Text);
                    TableBase.ChangedAssign(dr, "user_define10", this.txtUserDefine10.Text);
                    TableBase.ChangedAssign(dr, "user_define11", this.txtUserDefine11.Text);
                    TableBase.ChangedAssign(dr, "user_define12", this.txtUserDefine12.Text);
                    TableBase.ChangedAssign(dr, "user_define13", this.txtUserDefine13.Text);
                    TableBase.ChangedAssign(dr, "user_define14", this.txtUserDefine14.Text);
                    TableBase.ChangedAssign(dr, "user_define15", this.txtUserDefine15.Text);
                    TableBase.ChangedAssign(dr, "user_define16", this.txtUserDefine16.Text);

                    // Each of the eight web link charge codes uses the same empty-to-"0" rule as
                    // the charge codes near the top.
                    TableBase.ChangedAssign(dr, "wlcharge_code1", fbWlCharge1.Code.Equals(string.Empty) ? "0" : fbWlCharge1.Code);
                    TableBase.ChangedAssign(dr, "wlcharge_code2", fbWlCharge2.Code.Equals(string.Empty) ? "0" : fbWlCharge2.Code);
                    TableBase.ChangedAssign(dr, "wlcharge_code3", fbWlCharge3.Code.Equals(string.Empty) ? "0" : fbWlCharge3.Code);
                    TableBase.ChangedAssign(dr, "wlcharge_code4", fbWlCharge4.Code.Equals(string.Empty) ? "0" : fbWlCharge4.Code);
                    TableBase.ChangedAssign(dr, "wlcharge_code5", fbWlCharge5.Code.Equals(string.Empty) ? "0" : fbWlCharge5.Code);
                    TableBase.ChangedAssign(dr, "wlcharge_code6", fbWlCharge6.Code.Equals(string.Empty) ? "0" : fbWlCharge6.Code);
                    TableBase.ChangedAssign(dr, "wlcharge_code7", fbWlCharge7.Code.Equals(string.Empty) ? "0" : fbWlCharge7.Code);
                    TableBase.ChangedAssign(dr, "wlcharge_code8", fbWlCharge8.Code.Equals(string.Empty) ? "0" : fbWlCharge8.Code);
                }

                // The minimum order amount is stored as raw text, not as a parsed number.
                TableBase.ChangedAssign(dr, "min_order_amt", txtMinOrderAmt.Text);

                // The main tax contact's four extra emails, their four notes and the base email
                // selection all come from addEmail1.
                TableBase.ChangedAssign(dr, "tax_charge_main_add_email1", addEmail1.email1);
                TableBase.ChangedAssign(dr, "tax_charge_main_add_email2", addEmail1.email2);
                TableBase.ChangedAssign(dr, "tax_charge_main_add_email3", addEmail1.email3);
                TableBase.ChangedAssign(dr, "tax_charge_main_add_email4", addEmail1.email4);
                TableBase.ChangedAssign(dr, "tax_charge_main_add_bigo1", addEmail1.bigo1);
                TableBase.ChangedAssign(dr, "tax_charge_main_add_bigo2", addEmail1.bigo2);
                TableBase.ChangedAssign(dr, "tax_charge_main_add_bigo3", addEmail1.bigo3);
                TableBase.ChangedAssign(dr, "tax_charge_main_add_bigo4", addEmail1.bigo4);
                TableBase.ChangedAssign(dr, "tax_charge_main_base", addEmail1.emailBase);
                // The sub tax contact gets the same nine columns from addEmail2.
                TableBase.ChangedAssign(dr, "tax_charge_sub_add_email1", addEmail2.email1);
                TableBase.ChangedAssign(dr, "tax_charge_sub_add_email2", addEmail2.email2);
                TableBase.ChangedAssign(dr, "tax_charge_sub_add_email3", addEmail2.email3);
                TableBase.ChangedAssign(dr, "tax_charge_sub_add_email4", addEmail2.email4);
                TableBase.ChangedAssign(dr, "tax_charge_sub_add_bigo1", addEmail2.bigo1);
                TableBase.ChangedAssign(dr, "tax_charge_sub_add_bigo2", addEmail2.bigo2);
                TableBase.ChangedAssign(dr, "tax_charge_sub_add_bigo3", addEmail2.bigo3);
                TableBase.ChangedAssign(dr, "tax_charge_sub_add_bigo4", addEmail2.bigo4);
                TableBase.ChangedAssign(dr, "tax_charge_sub_base", addEmail2.emailBase);

                if (GVar.ConfigDB.AddonAllalor)
                {
                    // foreign_allalor is written under the AddonAllalor config flag, separately
                    // from the m_bAllalorOptionYn block above.
                    TableBase.ChangedAssign(dr, "foreign_allalor", chkForeign_allalor.IsChecked);
                }

                if (GVar.License.bHillsAgencyYn)
                {
                    // The head-office flag and channel are written only when the license flag
                    // bHillsAgencyYn is set.
                    TableBase.ChangedAssign(dr, "headofferyn", this.chkHeadOfferYn.IsChecked);
                    TableBase.ChangedAssign(dr, "hills_channel", this.cmbHillsChannel.SelectedValue);
                }

                // Quick order credentials and the use flag are always written, whatever options
                // are on.
                TableBase.ChangedAssign(dr, "quickorder_id", this.txtQuickOrderLoginId.Text);
                TableBase.ChangedAssign(dr, "quickorder_passwd", this.txtQuickOrderLoginPasswd.Password);
                TableBase.ChangedAssign(dr, "usequickorder", this.chkUseQuickOrder.IsChecked);

                if (GVar.ConfigDB.AddonDeliveryCj || GVar.ConfigDB.AddonDeliveryilogen || GVar.ConfigDB.AddonDeliveryObrora || GVar.ConfigDB.AddonDeliveryHanjin)
                {
                    // The delivery flag is written when any of the four delivery addons is on.
                    TableBase.ChangedAssign(dr, "deliverysaleyn", this.chkDeliveryCheck.IsChecked);
                }

                // dealtype is stored as the converted selected value plus one, so a selected value
                // of 0 is stored as 1.
                TableBase.ChangedAssign(dr, "dealtype", GMod.ConvertToInt(cmbDealType.SelectedValue) + 1);

                if (GVar.ConfigDB.AddonBrinelix1937Yn || GVar.Db.DbUser == "tenant09" || GVar.Db.DbUser == "tenant10")
                {
                    // A checked box stores 1; unchecked or indeterminate (null) stores 0.
                    TableBase.ChangedAssign(dr, "onlineordertime_yn", chkOrderTime.IsChecked == true ? 1 : 0);
                    // Start and end text are joined with "~", for example "09:00" and "18:00" give
                    // "09:00~18:00"; empty boxes give just "~".
                    TableBase.ChangedAssign(dr, "onlineordertime", txtOrderStart.Text.ToString() + "~" + txtOrderEnd.Text.ToString());
                }

                if(GVar.Db.DbUser.Contains("tenant11"))
                {
                    // This flag is written only when the database user name contains the listed
                    // tenant name.
                    TableBase.ChangedAssign(dr, "rec_cafe24_yn", this.ChkRecCafe24_Yn.IsChecked);
                }

                if (GVar.ConfigDB.AddonHanForYu)
                {
                    // Deposit amount and delivery sequence are written from numeric boxes, the
                    // delivery code from the combo's selected value.
                    TableBase.ChangedAssign(dr, "han_deposit_amt", this.txtDepositAmt.Value);
                    TableBase.ChangedAssign(dr, "han_delivery_seq", this.txtHanDeliverySeq.Value);
                    TableBase.ChangedAssign(dr, "han_delivery_code", this.cmbHanDeliveryCode.SelectedValue);
                }

                if (GVar.ConfigDB.AddonBrinelix1937Yn)
                {
                    // Both flags are written only under the AddonBrinelix1937Yn flag; the
                    // order-time columns above also accept two listed database users.
                    TableBase.ChangedAssign(dr, "noprintamt", this.chkNoPrintAmt.IsChecked);
                    TableBase.ChangedAssign(dr, "brinelix_temp_allow", this.chkBrinelix_temp_allow.IsChecked);
                }

                if (GVar.ConfigDB.AddonModuSign)
                {
                    // An empty document id clears the id, status and time columns to DBNull
                    // together.
                    if (this.txtMs_doc_id.Text == "")
                    {
                        TableBase.ChangedAssign(dr, "ms_doc_id", DBNull.Value);
                        TableBase.ChangedAssign(dr, "ms_doc_status", DBNull.Value); // 41682 모두싸인 인터페이스 추가 작업
                        TableBase.ChangedAssign(dr, "ms_doc_time", DBNull.Value);
                    }
                    else
                    {
                        // With a document id, the status is taken from the status box's Tag rather
                        // than its text; the time column is set to DBNull only when the time box
                        // is empty.
                        TableBase.ChangedAssign(dr, "ms_doc_id", this.txtMs_doc_id.Text);
                        TableBase.ChangedAssign(dr, "ms_doc_status", this.txtMs_doc_status.Tag); // 41682 모두싸인 인터페이스 추가 작업
                        if (this.txtMs_doc_time.Text == "")
                        {
                            TableBase.ChangedAssign(dr, "ms_doc_time", DBNull.Value);
                        }
                    }
                }

                // A checked box stores 1; unchecked or null stores 0.
                if (GVar.ConfigDB.AddonLebj6307)
                    TableBase.ChangedAssign(dr, "lebj_autopricedc", chkLebjAutopricedcYn.IsChecked == true ? 1 : 0);


                // 지점별 잔액관리 - 멀티일 경우만
                if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage == true)
                {
                    // Clearing and then replacing both tables means each call rebuilds them from
                    // nothing, so saving twice does not leave rows from the first call.
                    if (this.m_officeXCustomerBeginBalanceTable != null)
                        this.m_officeXCustomerBeginBalanceTable.Clear();
                    if (this.m_officeXCustomerCurrentBalanceTable != null)
                        this.m_officeXCustomerCurrentBalanceTable.Clear();

                    // Fresh empty tables are taken from the database schema of the two balance
                    // tables, so the columns set below must exist there.
                    this.m_officeXCustomerBeginBalanceTable = GVar.Db.GetEmptyDataTable("office_x_customer_begin_balance");
                    this.m_officeXCustomerCurrentBalanceTable = GVar.Db.GetEmptyDataTable("office_x_customer_current_balance");

                    //임시테이블에서 불러온 기존 금액들
                    int iOcode;
                    // Doubles are used here, while the main row's balances above were computed as
                    // decimals.
                    double dBegin_arrear, dBegin_recvbl, dBegin_pt;
                    double dBegin_arrear_old, dBegin_recvbl_old, dBegin_pt_old;
                    double dCur_arrear, dCur_recvbl, dCur_pt;

                    // Because ocode was assigned above, this is the office the user has now
                    // selected, not the one the customer was loaded with.
                    int iOcodeCurrent = GMod.ConvertToInt(dr["ocode"]);//현재 선택된 지점

                    // One begin row and one current row are produced for each row of the old
                    // balance table, so offices missing there get no rows.
                    for (int r = 0; r < this.m_officeXCustomerOldBalanceTable.Rows.Count; r++)
                    {
                        iOcode = GMod.ConvertToInt(this.m_officeXCustomerOldBalanceTable.Rows[r]["ocode"]);
                        // All amounts are reset for every row so values from the previous office
                        // never carry over.
                        dBegin_arrear = 0;
                        dBegin_recvbl = 0;
                        dBegin_pt = 0;
                        dBegin_arrear_old = 0;
                        dBegin_recvbl_old = 0;
                        dBegin_pt_old = 0;
                        dCur_arrear = 0;
                        dCur_recvbl = 0;
                        dCur_pt = 0;

                        // Only the selected office takes the new opening balances from the main
                        // row; every other office gets opening balances of 0.
                        if (iOcode == iOcodeCurrent)
                        {
                            dBegin_arrear = GMod.ConvertToDouble(dr["begin_arrear"]);
                            dBegin_recvbl = GMod.ConvertToDouble(dr["begin_recvbl"]);
                            dBegin_pt = GMod.ConvertToDouble(dr["begin_pt"]);
                        }

                        // The old opening and current amounts come from the old balance table for
                        // every office, including the selected one.
                        dBegin_arrear_old = GMod.ConvertToDouble(this.m_officeXCustomerOldBalanceTable.Rows[r]["begin_arrear_old"]);
                        dCur_arrear = GMod.ConvertToDouble(this.m_officeXCustomerOldBalanceTable.Rows[r]["cur_arrear"]);
                        dBegin_recvbl_old = GMod.ConvertToDouble(this.m_officeXCustomerOldBalanceTable.Rows[r]["begin_recvbl_old"]);
                        dCur_recvbl = GMod.ConvertToDouble(this.m_officeXCustomerOldBalanceTable.Rows[r]["cur_recvbl"]);
                        dBegin_pt_old = GMod.ConvertToDouble(this.m_officeXCustomerOldBalanceTable.Rows[r]["begin_pt_old"]);
                        dCur_pt = GMod.ConvertToDouble(this.m_officeXCustomerOldBalanceTable.Rows[r]["cur_pt"]);

                        // The begin row holds the office code and the three opening balances
                        // computed above.
                        DataRow dr_office_customerBeginBalance = this.m_officeXCustomerBeginBalanceTable.NewRow();
                        dr_office_customerBeginBalance["ocode"] = iOcode;
                        dr_office_customerBeginBalance["begin_arrear"] = dBegin_arrear;
                        dr_office_customerBeginBalance["begin_recvbl"] = dBegin_recvbl;
                        dr_office_customerBeginBalance["begin_pt"] = dBegin_pt;
                        this.m_officeXCustomerBeginBalanceTable.Rows.Add(dr_office_customerBeginBalance);
                        // AcceptChanges moves the new row from the Added state to Unchanged right
                        // after it is added.
                        dr_office_customerBeginBalance.AcceptChanges();

                        DataRow dr_office_customerCurrentBalance = this.m_officeXCustomerCurrentBalanceTable.NewRow();
                        dr_office_customerCurrentBalance["ocode"] = iOcode;
                        // Each current balance shifts by the change in its opening balance: an
                        // office other than the selected one with old opening 50 and current 200
                        // gets 200 + 0 - 50 = 150.
                        dr_office_customerCurrentBalance["cur_arrear"] = dCur_arrear + dBegin_arrear - dBegin_arrear_old;
                        dr_office_customerCurrentBalance["cur_recvbl"] = dCur_recvbl + dBegin_recvbl - dBegin_recvbl_old;
                        dr_office_customerCurrentBalance["cur_pt"] = dCur_pt + dBegin_pt - dBegin_pt_old;
                        this.m_officeXCustomerCurrentBalanceTable.Rows.Add(dr_office_customerCurrentBalance);
                        dr_office_customerCurrentBalance.AcceptChanges();
                    }
                }
                // currencyUnit stays empty when the currency combo has no selected ComboBoxItem,
                // so an empty string is stored.
                currencyUnit = string.Empty;
                selectedItem = cmbCurrency_Unit.SelectedItem as ComboBoxItem;
                if (selectedItem != null)
                {
                    // For the direct-entry item the trimmed text box is used; any other item
                    // stores its Tag, not its displayed content.
                    if (selectedItem.Content.ToString() == "직접입력")
                    {
                        // An empty direct entry falls back to "₩", and the combo's selected value
                        // is set to match.
                        if (txtCurrency_Unit.Text.Trim() == string.Empty)
                        {
                            cmbCurrency_Unit.SelectedValue = "₩";
                            currencyUnit = "₩";
                        }
                        else currencyUnit = txtCurrency_Unit.Text.Trim();
                    }
                    else currencyUnit = selectedItem.Tag.ToString();
                }
                // The currency unit is the last column written before the method reports success.
                TableBase.ChangedAssign(dr, "currency_unit", currencyUnit);

            }
            catch (Exception ex)
            {
                // Any exception from the steps above, such as a failed parse, a bad index or a
                // cast, is reported here; columns already assigned before the failure stay in the
                // row.
                GMod.ExceptionCommon(ex);
                return bRetValue;
            }

            // Reached only when every step above has finished without throwing.
            return true;
        }
    }
}
