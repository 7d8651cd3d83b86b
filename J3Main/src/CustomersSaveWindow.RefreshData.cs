/*
 * Fills the customer edit window's controls from the first row of m_dtTable and reports success as
 * true, or false once any step throws. Core fields are always read. Optional groups are read only
 * when a GVar.ConfigDB addon flag, a GVar.License flag, a window option flag or a database user
 * name allows it, so the row must carry those columns whenever their flag is on. Besides filling
 * controls, it records the loaded opening balances, old receivable and arrear values and the
 * m_IsRenlevikChk flag in fields. The store list is refilled when the office changes, and the
 * currency unit comes from a separate query rather than from the row.
 */
namespace J3Main {
	public partial class CustomersSaveWindow : System.Windows.Window, System.Windows.Markup.IComponentConnector {
		/// <summary>
		/// Returns true only when every assignment succeeds. An empty table, a missing column, a
		/// DBNull reaching a (bool) cast or a non-numeric text reaching int.Parse throws. The catch
		/// then reports it through GMod.ExceptionCommon and returns false, and any controls filled
		/// before the failure keep their new values.
		/// </summary>
		private bool RefreshData() {
			try {
				// Index 0 throws on an empty table, so an edit or a new entry still needs one row
				// here, even if it only holds defaults.
				System.Data.DataRow row = m_dtTable.Rows[0];
				txtCode1.Text = row["code1"].ToString();
				txtCode2.Text = row["code2"].ToString();
				txtCompName.Text = row["comp_name"].ToString();
				txtCompAlias.Text = row["comp_alias"].ToString();
				// The stored number is used directly as the list position, so "2" selects the
				// third item, and an empty value makes int.Parse throw.
				cmbBiztype.SelectedIndex = int.Parse(row["biztype"].ToString());
				// This has to be worked out before the next line changes cmbOcode, because
				// afterwards the combo already holds the new office and the comparison would
				// always be equal.
				bool officeChanged = GMod.ConvertToInt(cmbOcode.SelectedValue) != GMod.ConvertToInt(row["ocode"]);
				cmbOcode.SelectedValue = row["ocode"];
				// A store code of "0" leaves the store combo untouched, so neither a refill nor a
				// selection happens.
				if (!row["scode"].ToString().Equals("0")) {
					if (officeChanged) {
						// The store list depends on the office, so it is rebuilt for the new
						// office before selecting the store. Otherwise the stored code might not
						// be among the current items.
						J3Main.Modules.FillComboBoxUtil.Fill(cmbScode, J3Main.DbObject.StoreHousesTable.GetFillComboBoxData(GMod.ConvertToInt(cmbOcode.SelectedValue), ""), J3Main.Modules.FillComboBoxUtil.TopItemType.NONE, null);
					}
					cmbScode.SelectedValue = row["scode"];
				}
				fbCharge.SetTextCode(row["charge_code"].ToString(), row["charge_name"].ToString());
				fbCharge2.SetTextCode(row["charge_code2"].ToString(), row["charge_name2"].ToString());
				cmbCustCateCode.SelectedValue = row["cust_cate_code"];
				cmbCustCate2Code.SelectedValue = row["cust_cate2_code"];
				cmbCustCate3Code.SelectedValue = row["cust_cate3_code"];
				// The extra category is read only when the license flag and the category check
				// both hold, so the column is needed only in that case.
				if (GVar.License.bWelrarioAgencyYn && J3Main.BaseClasses.ModValsaLin_Function.GetValsaLinCustCategoryYn()) {
					cmbCustCateCodeValsaLin.SelectedValue = row["cust_cate_code_valsalin"];
				}
				if (GVar.ConfigDB.AddonLebj6307) {
					// The stock group is a list position as well, and Convert.ToInt32 throws on
					// DBNull or on text that is not a number.
					cmbAlrovex.SelectedIndex = System.Convert.ToInt32(row["stockgroup"]);
				}
				txtCeoName.Text = row["ceo_name"].ToString();
				dtpOpendate.EditValue = GMod.ConvertToDateTime(row["opendate"]);
				txtBizItem.Text = row["biz_item"].ToString();
				txtCompSn.Text = row["comp_sn"].ToString();
				txtBizStatus.Text = row["biz_status"].ToString();
				txtSubCompSn.Text = row["sub_comp_sn"].ToString();
				txtZipcode.Text = row["zipcode"].ToString();
				txtAddrM.Text = row["addr_m"].ToString();
				txtAddrD.Text = row["addr_d"].ToString();
				txtTelno.Text = row["telno"].ToString();
				txtHpno.Text = row["hpno"].ToString();
				txtFaxno.Text = row["faxno"].ToString();
				compEmail.address = row["email"].ToString();
				compEmail_add.address = row["email_add"].ToString();
				txtRemarks.Text = row["remarks"].ToString();
				txtMemo.Text = row["memo"].ToString();
				// A direct cast, so this column must be a real boolean. DBNull throws and ends the
				// whole refresh with false.
				chkHidden.IsChecked = (bool)row["hidden"];
				if (m_bJejoOptionYn) {
					chkMakeType.IsChecked = (bool)row["maketype"];
				}
				// The auto cost offset box is filled only in BOTH mode and only when the database
				// user name contains one of the three listed names.
				if (BizType == BizMode.BOTH) {
					if (GVar.Db.DbUser.Contains("custuser01") || GVar.Db.DbUser.Contains("custuser02") || GVar.Db.DbUser.Contains("custuser03")) {
						ChkAutocostoffsetYn.IsChecked = (bool)row["autocostoffset_yn"];
					}
				}
				cmbVattype.SelectedIndex = int.Parse(row["vattype"].ToString());
				if (GVar.ConfigDB.AddonShopOrderManageYn) {
					cmbPrepayment.SelectedIndex = int.Parse(row["prepayment"].ToString());
				}
				if (GVar.ConfigDB.AddonGarmelin) {
					txt_custpricerate.Text = row["custpricerate"].ToString();
				}
				ChkTradestopYn.IsChecked = (bool)row["tradestop_yn"];
				txtCustBankBook.Text = row["cust_bankbook"].ToString();
				txtBeginRecvbl.Text = row["begin_recvbl"].ToString();
				// The opening receivable is read back from the text just assigned, so it matches
				// what GMod.ConvertToDouble makes of the displayed value. The arrear at 92 and the
				// points at 98 follow the same pattern.
				m_fOldBaln_sale = GMod.ConvertToDouble(txtBeginRecvbl.Text);
				txtCurRecvbl.Text = row["cur_recvbl"].ToString();
				cmbSalePriceNo.SelectedIndex = int.Parse(row["sale_price_no"].ToString());
				txtSaleDcrate.Text = row["sale_dcrate"].ToString();
				txtLimitAmt.Text = row["limit_amt"].ToString();
				txtMinOrderAmt.Text = row["min_order_amt"].ToString();
				if (m_bAllalorOptionYn) {
					txtPayment_allalor.Text = row["payment_allalor"].ToString();
					txtForwarding_allalor.Text = row["forwarding_allalor"].ToString();
					txtPackaging_allalor.Text = row["packaging_allalor"].ToString();
					txtPeriod_allalor.Text = row["period_allalor"].ToString();
					txtVolume_allalor.Text = row["volume_allalor"].ToString();
					txtQuality_allalor.Text = row["quality_allalor"].ToString();
					txtFaulty_allalor.Text = row["faulty_allalor"].ToString();
					txtGoalsale_moto.Text = row["goalsale_moto"].ToString();
				}
				cmbPrintRecvbl.SelectedIndex = int.Parse(row["print_recvbl"].ToString());
				txtSettlementDay.Text = row["settlement_day"].ToString();
				chkLimitAmtOffYn.IsChecked = (bool)row["limit_amt_off_yn"];
				fbBankbook.SetTextCode(row["bankbook_code_sale"].ToString(), row["bankbook_name_sale"].ToString());
				// Looks up the deal type in code dictionary group 6. An empty result selects the
				// first entry. Otherwise the combo value is the stored number minus one, so
				// dealtype "3" selects value 2.
				if (J3Main.DbObject.CodeDciotionaryTable.GetNameOrCode(GVar.Db, 6, row["dealtype"].ToString(), false, false) == "") {
					cmbDealType.SelectedIndex = 0;
				} else {
					cmbDealType.SelectedValue = GMod.ConvertToInt(row["dealtype"].ToString()) - 1;
				}
				txtBeginArrear.Text = row["begin_arrear"].ToString();
				m_fOldBaln_buy = GMod.ConvertToDouble(txtBeginArrear.Text);
				txtCurArrear.Text = row["cur_arrear"].ToString();
				cmbBuyPriceNo.SelectedIndex = int.Parse(row["buy_price_no"].ToString());
				txtBuyDcrate.Text = row["buy_dcrate"].ToString();
				fbBankbook2.SetTextCode(row["bankbook_code_buy"].ToString(), row["bankbook_name_buy"].ToString());
				txtBeginPt.Text = row["begin_pt"].ToString();
				m_fOldBaln_pt = GMod.ConvertToDouble(txtBeginPt.Text);
				txtCurPt.Text = row["cur_pt"].ToString();
				cmbPtIndex.SelectedIndex = int.Parse(row["pt_index"].ToString());
				txtPtCash.Text = row["pt_cash"].ToString();
				txtPtCard.Text = row["pt_card"].ToString();
				txtTaxbillChargeName.Text = row["tax_charge_name"].ToString();
				txtTaxbillChargeHpno.Text = row["tax_charge_hpno"].ToString();
				taxBillChargeEmail.address = row["tax_charge_email"].ToString();
				txtTaxbillChargeName2.Text = row["tax_charge_name2"].ToString();
				txtTaxbillChargeHpno2.Text = row["tax_charge_hpno2"].ToString();
				taxBillChargeEmail2.address = row["tax_charge_email2"].ToString();
				txtLoginId.Text = row["login_id"].ToString();
				txtUserDefine1.Text = row["user_define1"].ToString();
				txtUserDefine2.Text = row["user_define2"].ToString();
				txtUserDefine3.Text = row["user_define3"].ToString();
				txtUserDefine4.Text = row["user_define4"].ToString();
				txtUserDefine5.Text = row["user_define5"].ToString();
				txtUserDefine6.Text = row["user_define6"].ToString();
				txtUserDefine7.Text = row["user_define7"].ToString();
				txtUserDefine8.Text = row["user_define8"].ToString();
				// The old opening receivable and arrear are stored as decimals in fields and are
				// not shown in any control.
				dbegin_recvbl_old = GMod.ConvertToDecimal(row["begin_recvbl_old"].ToString());
				dbegin_arrear_old = GMod.ConvertToDecimal(row["begin_arrear_old"].ToString());
				// The audit fields and password indicators apply only to existing records. A new
				// entry leaves them at whatever the window already shows.
				if (m_saveMode != SaveMode.ADDNEW) {
					// Format example: a created time of 5 minutes past 9 in the morning shows as
					// "yyyy-MM-dd 09:05:00". Creator codes are wrapped as " (code)" to follow the
					// name.
					txtDataCreated.Text = string.Format("{0:yyyy-MM-dd HH:mm:ss}", row["data_created"]);
					txtDataCreatorName.Text = row["data_creator_name"].ToString();
					txtDataCreator.Text = string.Format(" ({0})", row["data_creator"]);
					txtDataUpdated.Text = string.Format("{0:yyyy-MM-dd HH:mm:ss}", row["data_updated"]);
					txtDataUpdaterName.Text = row["data_updater_name"].ToString();
					txtDataUpdater.Text = string.Format(" ({0})", row["data_updater"]);
					string passwordHash = row["chkpasswd"].ToString();
					// The password view fields become visible only when the stored hash is
					// non-empty and differs from the fixed hash constant. They are never hidden
					// here, so a prior visible state stays.
					if (!string.IsNullOrEmpty(passwordHash) && !passwordHash.Equals("e3b2604c7e1c53bc5e0279492dab5b69c4db59497b87ad555968de9acb236f75")) {
						txtLoginPasswdView.Visibility = System.Windows.Visibility.Visible;
						txtLoginPasswdConfirmView.Visibility = System.Windows.Visibility.Visible;
					}
				}
				if (GVar.ConfigDB.AddonCMSLink) {
					// The stored bank code is selected first, and the next check can override it
					// with "004" when that addon is also on.
					cmbBankalias.SelectedValue = row["cms_bankcode"].ToString();
					if (GVar.ConfigDB.AddonKookminBaroErp) {
						cmbBankalias.SelectedValue = "004";
					}
					txtCMS_acntnumber.Text = row["cms_acntnumber"].ToString();
					txtCMS_accountholder.Text = row["cms_accountholder"].ToString();
					txtCMS_remarks.Text = row["cms_bank_remarks"].ToString();
				}
				// An empty customer bank code leaves the combo's current selection as it is
				// instead of clearing it.
				if (row["cust_bankcode"].ToString() != "") {
					cmbCustBankCode.SelectedValue = row["cust_bankcode"].ToString();
				}
				txtCustAccountholder.Text = row["cust_accountholder"].ToString();
				txtCustBankRemarks.Text = row["cust_bank_remarks"].ToString();
				chkCustShare.IsChecked = (bool)row["custshare"];
				addTelNo.telNo2 = row["telno2"].ToString();
				addTelNo.telNo3 = row["telno3"].ToString();
				addTelNo.telNo4 = row["telno4"].ToString();
				chkUseSmartPhone.IsChecked = (bool)row["usesmartphone"];
				chkSms.IsChecked = (bool)row["smsnonuse"];
				fbBuyAcntCode.SetTextCode(row["acnt_code_buy"].ToString(), row["account_name_buy"].ToString());
				fbSaleAcntCode.SetTextCode(row["acnt_code_sale"].ToString(), row["account_name_sale"].ToString());
				fbBuyAcntCode_dc.SetTextCode(row["acnt_code_dc_buy"].ToString(), row["account_name_dc_buy"].ToString());
				fbSaleAcntCode_dc.SetTextCode(row["acnt_code_dc_sale"].ToString(), row["account_name_dc_sale"].ToString());
				fbBuyAcntEtax_Code.SetTextCode(row["acnt_etax_buy"].ToString(), row["acnt_etax_buy_name"].ToString());
				// Files are fetched only when image FTP is enabled and ImageDownYn approves this
				// row. Both image slots are refreshed either way, keyed by the row's code.
				if (m_bImageFtp && ImageDownYn(row)) {
					ImageDownload(row);
				}
				Image_Fresh(img1, row["pic1"].ToString(), row["code"].ToString());
				Image_Fresh(img2, row["pic2"].ToString(), row["code"].ToString());
				cmbTaxptype.SelectedIndex = int.Parse(row["taxptype"].ToString());
				if (GVar.ConfigDB.AddonCp2201Yn) {
					txtSl_Commission.Text = row["sl_commission"].ToString();
				}
				if (GVar.ConfigDB.AddonAnimalTrace) {
					// Each lookup passes a default index (0 here) that GetIndexComboBoxData takes
					// as its third argument. Both place combos are filled from the same place_nm
					// column.
					cmbintype_nm.SelectedIndex = J3Main.DbObject.AnimalTraceBuyTable.GetIndexComboBoxData("type_nm", row["type_nm"].ToString(), 0);
					cmbinplace_nm.SelectedIndex = J3Main.DbObject.AnimalTraceBuyTable.GetIndexComboBoxData("place_nm", row["place_nm"].ToString(), 0);
					cmboutplace_nm.SelectedIndex = J3Main.DbObject.AnimalTraceBuyTable.GetIndexComboBoxData("place_nm", row["place_nm"].ToString(), 0);
					// Only "0" to "3" check a radio button. Any other value leaves the animal type
					// buttons as they were. Pig and egg then reselect the type with their own
					// default index, 0 for pig and 1 for egg.
					switch (row["animal_type"].ToString()) {
					case "0":
						radOptBoth.IsChecked = true;
						break;
					case "1":
						radOptCattle.IsChecked = true;
						break;
					case "2":
						radOptPig.IsChecked = true;
						cmbintype_nm.SelectedIndex = J3Main.DbObject.AnimalTraceBuyTable.GetIndexComboBoxData("type_nm", row["type_nm"].ToString(), 0);
						break;
					case "3":
						radOptEgg.IsChecked = true;
						cmbintype_nm.SelectedIndex = J3Main.DbObject.AnimalTraceBuyTable.GetIndexComboBoxData("type_nm", row["type_nm"].ToString(), 1);
						cmbcust_type.SelectedIndex = J3Main.DbObject.AnimalTraceBuyTable.GetIndexComboBoxData("place_nm(chicken)", row["place_nm"].ToString(), 1);
						cmbplace_nm_egg.SelectedIndex = J3Main.DbObject.AnimalTraceBuyTable.GetIndexComboBoxData("cust_type", row["place_nm2"].ToString(), 1);
						txtAuth_no.Text = row["auth_no"].ToString();
						txtFarm_no.Text = row["farm_no"].ToString();
						// Farm check 1 picks farm and 2 picks corporation, and any other number
						// picks none. Text that is not a number throws.
						switch (int.Parse(row["farm_check"].ToString())) {
						case 1:
							radFarm.IsChecked = true;
							break;
						case 2:
							radCorp.IsChecked = true;
							break;
						default:
							radNone.IsChecked = true;
							break;
						}
						// Only empty text and the three listed codes check a button. Any other
						// code leaves the corporation type buttons unchanged.
						switch (row["corp_type"].ToString()) {
						case "":
							radCorp_type_None.IsChecked = true;
							break;
						case "18001":
							radCorp_type_ind.IsChecked = true;
							break;
						case "18002":
							radCorp_type_indCorp.IsChecked = true;
							break;
						case "18003":
							radCorp_type_Corp.IsChecked = true;
							break;
						}
						break;
					}
				}
				if (GVar.ConfigDB.AddonRenlevik) {
					txtbcncCode.Text = row["bcnccode"].ToString();
					labMdeqbcncCobDetailName.Content = row["bcncCobDetailName"].ToString();
					labMdeqbcncCobFlagCodeNm.Content = row["bcncCobFlagCodeNm"].ToString();
					// The flag is only ever set to true here, never reset, so a value left over
					// from earlier loads stays when the code is empty.
					if (!txtbcncCode.Text.Equals("")) {
						m_IsRenlevikChk = true;
					}
					if (!row["suplytypecode"].ToString().Equals("")) {
						// The stored supply type is one-based, so "1" selects index 0. Empty text
						// skips the selection instead of throwing.
						cmbRenlevikSupltypecode.SelectedIndex = int.Parse(row["suplytypecode"].ToString()) - 1;
					}
				}
				// The shipping group loads when the addon is on or the database user exactly
				// matches one of the three names. Here the names must match exactly, unlike the
				// Contains checks used elsewhere.
				if (GVar.ConfigDB.AddonZalletra563Yn || GVar.Db.DbUser.Equals("custuser04") || GVar.Db.DbUser.Equals("custuser05") || GVar.Db.DbUser.Equals("custuser06")) {
					cmbShip_base_type.SelectedIndex = int.Parse(row["ship_base_type"].ToString());
					txtShip_name_1.Text = row["ship_name_1"].ToString();
					txtShip_telno_1.Text = row["ship_telno_1"].ToString();
					txtShip_hpno_1.Text = row["ship_hpno_1"].ToString();
					txtShip_zipcode_1.Text = row["ship_zipcode_1"].ToString();
					txtShip_addr_m_1.Text = row["ship_addr_m_1"].ToString();
					txtShip_addr_d_1.Text = row["ship_addr_d_1"].ToString();
					txtShip_name_2.Text = row["ship_name_2"].ToString();
					txtShip_telno_2.Text = row["ship_telno_2"].ToString();
					txtShip_hpno_2.Text = row["ship_hpno_2"].ToString();
					txtShip_zipcode_2.Text = row["ship_zipcode_2"].ToString();
					txtShip_addr_m_2.Text = row["ship_addr_m_2"].ToString();
					txtShip_addr_d_2.Text = row["ship_addr_d_2"].ToString();
					txtShip_name_3.Text = row["ship_name_3"].ToString();
					txtShip_telno_3.Text = row["ship_telno_3"].ToString();
					txtShip_hpno_3.Text = row["ship_hpno_3"].ToString();
					txtShip_zipcode_3.Text = row["ship_zipcode_3"].ToString();
					txtShip_addr_m_3.Text = row["ship_addr_m_3"].ToString();
					txtShip_addr_d_3.Text = row["ship_addr_d_3"].ToString();
					txtShip_name_4.Text = row["ship_name_4"].ToString();
					txtShip_telno_4.Text = row["ship_telno_4"].ToString();
					txtShip_hpno_4.Text = row["ship_hpno_4"].ToString();
					txtShip_zipcode_4.Text = row["ship_zipcode_4"].ToString();
					txtShip_addr_m_4.Text = row["ship_addr_m_4"].ToString();
					txtShip_addr_d_4.Text = row["ship_addr_d_4"].ToString();
					txtShip_name_5.Text = row["ship_name_5"].ToString();
					txtShip_telno_5.Text = row["ship_telno_5"].ToString();
					txtShip_hpno_5.Text = row["ship_hpno_5"].ToString();
					txtShip_zipcode_5.Text = row["ship_zipcode_5"].ToString();
					txtShip_addr_m_5.Text = row["ship_addr_m_5"].ToString();
					txtShip_addr_d_5.Text = row["ship_addr_d_5"].ToString();
				}
				if (GVar.ConfigDB.AddonWeblink) {
					cmbPayment_Cycle.SelectedIndex = int.Parse(row["payment_cycle"].ToString());
					txtAccess_Path.Text = row["access_path"].ToString();
					txtUserDefine9.Text = row["user_define9"].ToString();
					txtUserDefine10.Text = row["user_define10"].ToString();
					txtUserDefine11.Text = row["user_define11"].ToString();
					txtUserDefine12.Text = row["user_define12"].ToString();
					txtUserDefine13.Text = row["user_define13"].ToString();
					txtUserDefine14.Text = row["user_define14"].ToString();
					txtUserDefine15.Text = row["user_define15"].ToString();
					txtUserDefine16.Text = row["user_define16"].ToString();
					fbWlCharge1.SetTextCode(row["wlcharge_code1"].ToString(), row["wlcharge_name1"].ToString());
					fbWlCharge2.SetTextCode(row["wlcharge_code2"].ToString(), row["wlcharge_name2"].ToString());
					fbWlCharge3.SetTextCode(row["wlcharge_code3"].ToString(), row["wlcharge_name3"].ToString());
					fbWlCharge4.SetTextCode(row["wlcharge_code4"].ToString(), row["wlcharge_name4"].ToString());
					fbWlCharge5.SetTextCode(row["wlcharge_code5"].ToString(), row["wlcharge_name5"].ToString());
					fbWlCharge6.SetTextCode(row["wlcharge_code6"].ToString(), row["wlcharge_name6"].ToString());
					fbWlCharge7.SetTextCode(row["wlcharge_code7"].ToString(), row["wlcharge_name7"].ToString());
					fbWlCharge8.SetTextCode(row["wlcharge_code8"].ToString(), row["wlcharge_name8"].ToString());
				}
				addEmail1.email1 = row["tax_charge_main_add_email1"].ToString();
				addEmail1.email2 = row["tax_charge_main_add_email2"].ToString();
				addEmail1.email3 = row["tax_charge_main_add_email3"].ToString();
				addEmail1.email4 = row["tax_charge_main_add_email4"].ToString();
				addEmail1.bigo1 = row["tax_charge_main_add_bigo1"].ToString();
				addEmail1.bigo2 = row["tax_charge_main_add_bigo2"].ToString();
				addEmail1.bigo3 = row["tax_charge_main_add_bigo3"].ToString();
				addEmail1.bigo4 = row["tax_charge_main_add_bigo4"].ToString();
				// Convert.ToInt32 of the text throws when the main base column is empty, so it
				// must hold a number. The same holds for the sub base at 298.
				addEmail1.emailBase = System.Convert.ToInt32(row["tax_charge_main_base"].ToString());
				addEmail2.email1 = row["tax_charge_sub_add_email1"].ToString();
				addEmail2.email2 = row["tax_charge_sub_add_email2"].ToString();
				addEmail2.email3 = row["tax_charge_sub_add_email3"].ToString();
				addEmail2.email4 = row["tax_charge_sub_add_email4"].ToString();
				addEmail2.bigo1 = row["tax_charge_sub_add_bigo1"].ToString();
				addEmail2.bigo2 = row["tax_charge_sub_add_bigo2"].ToString();
				addEmail2.bigo3 = row["tax_charge_sub_add_bigo3"].ToString();
				addEmail2.bigo4 = row["tax_charge_sub_add_bigo4"].ToString();
				addEmail2.emailBase = System.Convert.ToInt32(row["tax_charge_sub_base"].ToString());
				if (GVar.ConfigDB.AddonAllalor) {
					chkForeign_allalor.IsChecked = (bool)row["foreign_allalor"];
				}
				if (GVar.License.bHillsAgencyYn) {
					chkHeadOfferYn.IsChecked = (bool)row["headofferyn"];
					cmbHillsChannel.SelectedValue = row["hills_channel"];
				}
				chkUseQuickOrder.IsChecked = (bool)row["usequickorder"];
				txtQuickOrderLoginId.Text = row["quickorder_id"].ToString();
				if (GVar.ConfigDB.AddonDeliveryCj || GVar.ConfigDB.AddonDeliveryilogen || GVar.ConfigDB.AddonDeliveryObrora || GVar.ConfigDB.AddonDeliveryHanjin) {
					chkDeliveryCheck.IsChecked = (bool)row["deliverysaleyn"];
				}
				if (GVar.ConfigDB.AddonBrinelix1937Yn || GVar.Db.DbUser == "custuser07" || GVar.Db.DbUser == "custuser08") {
					// Convert.ToBoolean is used here instead of a cast, so a numeric column also
					// works: 0 gives false and anything else gives true.
					chkOrderTime.IsChecked = System.Convert.ToBoolean(row["onlineordertime_yn"]);
					if (!string.IsNullOrEmpty(row["onlineordertime"].ToString())) {
						// The ordering window is stored as "start~end", so "09:00~18:00" gives
						// start "09:00" and end "18:00". Text with no '~' makes index 1 throw, and
						// the catch returns false.
						txtOrderStart.Text = row["onlineordertime"].ToString().Split('~')[0];
						txtOrderEnd.Text = row["onlineordertime"].ToString().Split('~')[1];
					} else {
						// An empty stored window defaults to the whole day.
						txtOrderStart.Text = "00:00";
						txtOrderEnd.Text = "24:00";
					}
				}
				if (GVar.Db.DbUser.Contains("custuser09")) {
					// Loaded only when the database user name contains that name.
					ChkRecCafe24_Yn.IsChecked = (bool)row["rec_cafe24_yn"];
				}
				if (GVar.ConfigDB.AddonHanForYu) {
					txtDepositAmt.Text = row["han_deposit_amt"].ToString();
					txtHanDeliverySeq.Text = row["han_delivery_seq"].ToString();
					cmbHanDeliveryCode.SelectedValue = row["han_delivery_code"];
				}
				if (GVar.ConfigDB.AddonBrinelix1937Yn) {
					chkNoPrintAmt.IsChecked = (bool)row["noprintamt"];
					chkBrinelix_temp_allow.IsChecked = (bool)row["brinelix_temp_allow"];
				}
				if (GVar.ConfigDB.AddonModuSign) {
					txtMs_doc_id.Text = row["ms_doc_id"].ToString();
					// The raw status code is kept in Tag, while the Text shows the name from
					// GMod.ModuSignChangeCodeName. An empty code leaves the Text as it was.
					txtMs_doc_status.Tag = row["ms_doc_status"].ToString();
					if (row["ms_doc_status"].ToString() != "") {
						txtMs_doc_status.Text = GMod.ModuSignChangeCodeName(row["ms_doc_status"].ToString());
					}
					txtMs_doc_time.Text = row["ms_doc_time"].ToString();
					// When the record already has a document ID and the user lacks the
					// BrinelixCustTempAllow view-or-use right, the document ID is made read-only.
					if (GVar.ConfigDB.AddonBrinelix1937Yn && !GVar.Auth.CheckAuth("BrinelixCustTempAllow", J3Main.DbObject.AuthorityType.VIEW_OR_USE, false, true, false) && txtMs_doc_id.Text != "") {
						txtMs_doc_id.IsReadOnly = true;
					}
				}
				if (GVar.ConfigDB.AddonLebj6307) {
					// Only an exact 1 checks the box, so 0, 2 or any other number leaves it
					// unchecked.
					chkLebjAutopricedcYn.IsChecked = System.Convert.ToInt32(row["lebj_autopricedc"]) == 1;
				}
				string currencyUnit = string.Empty;
				// The currency comes from a query by the window's Code and not from the row. A
				// code of zero or below, such as a new record, uses "₩" instead.
				int customerCode = GMod.ConvertToInt(Code);
				if (customerCode > 0) {
					string sql = "SELECT currency_unit FROM customers WHERE code =" + customerCode;
					// The ?. and ?? turn a null scalar result into an empty string, so the combo
					// assignment below never receives null from the query.
					currencyUnit = GVar.Db.ExecuteScalar(sql, false)?.ToString() ?? string.Empty;
				} else {
					currencyUnit = "₩";
				}
				cmbCurrency_Unit.SelectedValue = currencyUnit;
				// A null SelectedValue after the assignment is treated as no matching entry. The
				// combo is then cleared and the unit goes into the enabled free text box, so an
				// unlisted "CHF" shows there instead.
				if (cmbCurrency_Unit.SelectedValue == null) {
					cmbCurrency_Unit.SelectedValue = "";
					txtCurrency_Unit.Text = currencyUnit;
					txtCurrency_Unit.IsEnabled = true;
				}
				// Same rule as the login password at 128, applied to the quick order password
				// columns.
				if (m_saveMode != SaveMode.ADDNEW) {
					string quickPasswordHash = row["chkquickpasswd"].ToString();
					if (!string.IsNullOrEmpty(quickPasswordHash) && !quickPasswordHash.Equals("e3b2604c7e1c53bc5e0279492dab5b69c4db59497b87ad555968de9acb236f75")) {
						txtQuickOrderLoginPasswdView.Visibility = System.Windows.Visibility.Visible;
						txtQuickOrderLoginPasswdConfirmView.Visibility = System.Windows.Visibility.Visible;
					}
				}
			} catch (System.Exception ex) {
				// The error is reported before returning false, so callers only get the boolean
				// and do not see the exception.
				GMod.ExceptionCommon(ex, true, "");
				return false;
			}
			return true;
		}
	}
}
