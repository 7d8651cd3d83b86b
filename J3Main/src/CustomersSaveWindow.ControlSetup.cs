/*
 * Prepares the partner save window before it is shown. InitControls runs one ordered sequence: the
 * shared window load, table loads keyed by Code, option-driven panel visibility, combo fills,
 * default values for a new row, the data refresh, then focus and permissions. InitComboBox and
 * InitSpread are helpers it calls at a fixed point: after the tables load and before the new-row
 * defaults. The methods share m_dtTable, m_saveMode and the two form configs. A false return from
 * a required load stops the sequence, and steps already applied are not undone.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Controls.Ribbon;
using System.Windows.Documents;
using System.Windows.Input;

using FluentFTP;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using Microsoft.Win32;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using MjWpfForms;
using Newtonsoft.Json;

namespace J3Main
{
	public partial class CustomersSaveWindow : Window, System.Windows.Markup.IComponentConnector
	{
		/// <summary>
		/// Returns true only when the shared load, every required table load and RefreshData
		/// succeed; any earlier false return leaves the window only partly configured.
		/// </summary>
		private bool InitControls()
		{
			// The shared window-load routine gets the form config; if it fails, none of the
			// controls below are touched.
			if (!J3Main.GMod.WindowLoadedCommon(this, m_cfgForm))
			{
				return false;
			}

			// Only these two register IDs enable the bank alias combo here; for any other ID its
			// enabled state is not changed by this method.
			if (GVar.License.RegisterID == "brinelix1937" || GVar.License.RegisterID == "user0002")
				this.cmbBankalias.IsEnabled = true;

			// Hidden, not Collapsed, so the account tab keeps its slot in the tab strip layout.
			if (GVar.License.IsAcntLicensed)
				this.tbAcnt.Visibility = Visibility.Visible;
			else
				this.tbAcnt.Visibility = Visibility.Hidden;

			this.txtCode2.MaxLength = GVar.ConfigDB.g_iCCode2MAXLength;

			// Sale and buy price combos come from the same multi-price source, told apart only by
			// the BizMode argument.
			MultpriceTable.GetFillComboBoxMultiPrice(this.cmbSalePriceNo, BizMode.SALE);
			MultpriceTable.GetFillComboBoxMultiPrice(this.cmbBuyPriceNo, BizMode.BUY);
			J3Main.Modules.FillComboBoxUtil.Fill(this.cmbDealType, J3Main.DbObject.RecvPayTable.GetFillComboBoxData(), J3Main.Modules.FillComboBoxUtil.TopItemType.UNKNOWN);

			// Each LoadDataTable call fills its out table for this.Code. m_dtTable is the main
			// record that the ADDNEW branch below writes into.
			if (!this.m_dbObject.LoadDataTable(out this.m_dtTable, this.Code))
			{
				return false;
			}

			if (!this.m_dbObject2.LoadDataTable(out this.m_dtTable2, this.Code))
			{
				return false;
			}

			// The shop table is loaded only with the shop add-on; RefreshDataShop near the end is
			// gated by the same flag, so the two stay paired.
			if (GVar.ConfigDB.AddonShopManage)
			{
				if (!this.m_dbObject_Shop.LoadDataTable(out this.m_dtTable_Shop, this.Code))
				{
					return false;
				}
			}


			// 추가기능사용여부;
			this.m_bAllalorOptionYn = J3Main.GVar.ConfigDB.AddonAllalor;
			// Tab control height follows the visible panels: 650 with the goal-sale row, 620
			// without it, 680 when the web-link fields are added. The web-link panels are turned
			// on only in the else branch, so with AddonAllalor on they stay as they were, while
			// LoadWebLinkTable below still runs.
			if (this.m_bAllalorOptionYn)
			{
				this.dck_Goalsale.Visibility = Visibility.Visible;
				this.TbaControl1.Height = 650;
				this.txtGoalsale_moto.DecimalPlaces = J3Main.GVar.ConfigDB.OptAmtDecNum;
			}
			else
			{
				this.dck_Goalsale.Visibility = Visibility.Collapsed;
				this.TbaControl1.Height = 620;
				if (GVar.ConfigDB.AddonWeblink)
				{
					this.TbaControl1.Height = 680;
					this.pnlUserDefine9to16.Visibility = Visibility.Visible;
					this.tbWlCharge.Visibility = Visibility.Visible;
				}
			}

			this.m_bJejoOptionYn = J3Main.GVar.ConfigDB.AddonJejoPro;
			if (this.m_bJejoOptionYn)
			{
				this.chkMakeType.Visibility = Visibility.Visible;
			}

			if (GVar.ConfigDB.AddonCp2201Yn)
			{
				this.dcp_Slc.Visibility = Visibility.Visible;
			}

			if (GVar.ConfigDB.AddonGarmelin)
			{
				this.dck_Custpricerate.Visibility = Visibility.Visible;
				this.txt_custpricerate.DecimalPlaces = 0;
			}

			// All five balance boxes share the amount decimal setting, so opening and current
			// balances always show the same precision.
			this.txtBeginArrear.DecimalPlaces = J3Main.GVar.ConfigDB.OptAmtDecNum;
			this.txtCurArrear.DecimalPlaces = J3Main.GVar.ConfigDB.OptAmtDecNum;
			this.txtLimitAmt.DecimalPlaces = J3Main.GVar.ConfigDB.OptAmtDecNum;
			this.txtBeginRecvbl.DecimalPlaces = J3Main.GVar.ConfigDB.OptAmtDecNum;
			this.txtCurRecvbl.DecimalPlaces = J3Main.GVar.ConfigDB.OptAmtDecNum;

			txtCode1.MaxLength = 6;

			// InitComboBox must run after m_dtTable is loaded. Its animal-trace branch reads
			// animal_type from Rows[0], and for a new partner it finds that row only because the
			// load has already filled the table. It must also run before the Brameza branch at the
			// end, which reads cmbOcode.SelectedValue.
			this.InitComboBox();

			// Grid styling runs after InitComboBox; the event grid it styles depends on m_saveMode
			// being set already.
			this.InitSpread();

			// 약재사용여부
			if (GVar.ConfigDB.AddonHanForYu)
			{
				this.txtDepositAmt.DecimalPlaces = GVar.ConfigDB.OptAmtDecNum;
				J3Main.Modules.FillComboBoxUtil.Fill(this.cmbHanDeliveryCode, J3Main.DbObject.HanDeliveryCategoryTable.GetFillComboBoxData(), J3Main.Modules.FillComboBoxUtil.TopItemType.NONE);
			}


			// These tables load whenever the web-link add-on is on, whether or not its panels were
			// made visible above.
			if (GVar.ConfigDB.AddonWeblink)
			{
				this.LoadWebLinkTable();
				this.LoadWebLimitTable();
			}

			// Restores the last right-hand tab from the form config. The default "0" selects the
			// first tab, and int.Parse throws if the stored text is not a number.
			this.TbaControl1.SelectedIndex = int.Parse(m_cfgForm.GetValue("거래처등록_우측탭", "0"));
			// 전자계산서 기본정보(매입/매출) 등록여부 chkTaxBasicSet
			this.chkTaxBasicSet.IsChecked = bool.Parse(m_cfgForm.GetValue("거래처_기본정로전자계산서정보등록", false.ToString()));

			// 추가항목 명칭 표시
			int iMaxLen = 0;
			// Fields 1–8 take their caption from config. An empty name leaves the label's existing
			// text, but every name, empty or not, is measured for the widest caption.
			for (int i = 1; i <= 8; i++)
			{
				Label lbl = (Label)this.FindName("lblUserDefine" + i.ToString());
				string sCustAddName = GVar.ConfigDB.GetValue("거래처추가항목명칭_" + i.ToString(), "");
				if (iMaxLen < sCustAddName.Length) iMaxLen = sCustAddName.Length;
				if (sCustAddName != string.Empty)
				{
					lbl.Content = sCustAddName + ":";
				}
			}

			//5글자 넘으면 라벨 길이 확장
			if (iMaxLen > 5)
			{
				for (int i = 1; i <= 8; i++)
				{
					Label lbl = (Label)this.FindName("lblUserDefine" + i.ToString());
					// Width is 14 per character of the longest name; a 7-character name gives 98
					// for all eight labels, so the captions stay aligned.
					lbl.Width = iMaxLen * 14;
				}
			}

			// 웹링크 담당자 추가항목명칭 표시
			if (GVar.ConfigDB.AddonWeblink)
			{
				// Fields 9–16 keep their own maximum, so their label width does not depend on the
				// first group of eight.
				int iMaxLen8 = 0;
				for (int i = 9; i <= 16; i++)
				{
					Label lbl = (Label)this.FindName("lblUserDefine" + i.ToString());
					string sCustAddName = GVar.ConfigDB.GetValue("거래처추가항목명칭_" + i.ToString(), "");
					if (iMaxLen8 < sCustAddName.Length) iMaxLen8 = sCustAddName.Length;
					if (sCustAddName != string.Empty)
					{
						lbl.Content = sCustAddName + ":";
					}
				}
				//5글자 넘으면 라벨 길이 확장
				if (iMaxLen8 > 5)
				{
					for (int i = 9; i <= 16; i++)
					{
						Label lbl = (Label)this.FindName("lblUserDefine" + i.ToString());
						lbl.Width = iMaxLen8 * 14;
					}
				}

				// 담당자 라벨 표시
				for (int i = 1; i <= 8; i++)
				{
					Label lbl = (Label)this.FindName("lblWlCharge" + i.ToString());
					// Unlike the user-defined labels, the charge labels are always overwritten; a
					// missing name falls back to the default text plus its number.
					string sCustAddName = GVar.ConfigDB.GetValue("거래처담당자명칭_" + i.ToString(), "담당자" + i.ToString());
					lbl.Content = sCustAddName + ":";
				}

			}

			// ADDNEW seeds a blank record with defaults. EDIT only adjusts captions and locks,
			// because its values come from the loaded table.
			switch (this.m_saveMode)
			{
				case SaveMode.ADDNEW:
					this.Title = this.Title + J3Main.Properties.Resources.Str04012;//" [신규]"
					// Every write below targets Rows[0], so the new row must sit at index 0 of
					// m_dtTable.
					this.m_dbObject.GetNewRow(this.m_dtTable);
					this.m_dtTable.Rows[0]["biztype"] = (int)this.BizType;
					this.m_dtTable.Rows[0]["charge_name"] = J3Main.Properties.Resources.Str03961;//"담당" 
					this.m_dtTable.Rows[0]["charge_name2"] = J3Main.Properties.Resources.Str03961;//"담당"
					if (!string.IsNullOrEmpty(this.AddNewDefaultText))
					{
						this.m_dtTable.Rows[0]["comp_name"] = AddNewDefaultText;
						this.m_dtTable.Rows[0]["comp_alias"] = AddNewDefaultText;

					}
					// The VAT type default comes from the second form config, with "1" when unset;
					// it is parsed with int.Parse before it is stored.
					this.m_dtTable.Rows[0]["vattype"] = int.Parse(m_cfgForm2.GetValue("거래처관리설정_VAT구분", "1").ToString());
					if (GVar.ConfigDB.AddonShopOrderManageYn)
					{
						this.m_dtTable.Rows[0]["prepayment"] = 0;
					}
					if (GVar.ConfigDB.AddonAnimalTrace)
					{
						this.m_dtTable.Rows[0]["place_nm"] = 0;
						this.m_dtTable.Rows[0]["type_nm"] = 0;
					}
					if (GVar.ConfigDB.AddonGarmelin)
					{
						this.m_dtTable.Rows[0]["custpricerate"] = 0;
					}
					// Default buy, sale, discount and e-tax account codes are written as strings,
					// each paired with the display name stored beside it.
					this.m_dtTable.Rows[0]["acnt_code_buy"] = "25100";
					this.m_dtTable.Rows[0]["account_name_buy"] = J3Main.Properties.Resources.Str05220; // "외상매입금";
					this.m_dtTable.Rows[0]["acnt_code_sale"] = "10800";
					this.m_dtTable.Rows[0]["account_name_sale"] = J3Main.Properties.Resources.Str05221;//"외상매출금";
					this.m_dtTable.Rows[0]["acnt_code_dc_buy"] = "14700";
					this.m_dtTable.Rows[0]["account_name_dc_buy"] = "매입환출및에누리";
					this.m_dtTable.Rows[0]["acnt_code_dc_sale"] = "40200";
					this.m_dtTable.Rows[0]["account_name_dc_sale"] = "매출환입및에누리";
					this.m_dtTable.Rows[0]["acnt_etax_buy"] = "14600";	//상품
					this.m_dtTable.Rows[0]["acnt_etax_buy_name"] = "상품";

					if (GVar.ConfigDB.AddonCMSLink)
					{
						this.m_dtTable.Rows[0]["cms_bankcode"] = "003";
					}

					//당일출고 특정고객.
					if (GVar.ConfigDB.AddonDeliveryCj || GVar.ConfigDB.AddonDeliveryilogen || GVar.ConfigDB.AddonDeliveryObrora || GVar.ConfigDB.AddonDeliveryHanjin)
					{
						// The row column and the check box are both set here, so the flag is
						// recorded in the data and shown on screen.
						this.m_dtTable.Rows[0]["deliverysaleyn"] = 1;
						this.chkDeliveryCheck.IsChecked = true;
					}

					if (GVar.ConfigDB.AddonBrinelix1937Yn || GVar.Db.DbUser == "user0003" || GVar.Db.DbUser == "user0004")
					{
						// 특정고객 주문시간 기본 00:00 ~ 24:00
						this.m_dtTable.Rows[0]["onlineordertime_yn"] = 0;
						// The order-time window is stored as one "start~end" string. The two text
						// boxes get the same bounds separately.
						this.m_dtTable.Rows[0]["onlineordertime"] = "00:00~24:00";

						chkOrderTime.IsChecked = false;
						txtOrderStart.Text = "00:00";
						txtOrderEnd.Text = "24:00";
					}

					// 특정 접속 사용자에만 설정
					if (GVar.Db.DbUser.Contains("user0005"))
					{
						m_dtTable.Rows[0]["rec_cafe24_yn"] = 0;
						ChkRecCafe24_Yn.IsChecked = false;
					}

					// 특정사용자 고객 공유 체크
					if (GVar.ConfigDB.AddonUniqueSilver)
					{
						m_dtTable.Rows[0]["custshare"] = 1;
						chkCustShare.IsChecked = true;
					}

					// Runs before AcceptChanges, so any value it puts in the row becomes part of
					// the baseline too.
					this.SetDefaultSettlementDay();
					// AcceptChanges marks the defaulted row Unchanged, so RowState and GetChanges
					// report only what the user edits afterwards, not these defaults.
					this.m_dtTable.Rows[0].AcceptChanges();

					break;
				case SaveMode.EDIT:
					this.Title = this.Title + J3Main.Properties.Resources.Str04013;
					this.lblLoginPasswd.Content = J3Main.Properties.Resources.Str00811;
					this.chkCode1Auto.Visibility = Visibility.Hidden;
					// When the config value "부가세구분고정" is "1", the VAT type of an existing partner
					// cannot be changed.
					if (GVar.ConfigDB.GetValue("부가세구분고정", "0").ToString() == "1")
					{
						this.cmbVattype.IsEnabled = false;
					}
					this.lblQuirkOrderLoginPasswd.Content = J3Main.Properties.Resources.Str00811;

					break;
			}


			if (GVar.ConfigDB.AddonPointManage)
			{
				this.tbPoint.Visibility = Visibility.Visible;
				// With PointEditLimit set, the point tab is still shown, but both accrual-rate
				// boxes become read-only.
				if (GVar.Auth.PointEditLimit) {
					this.txtPtCash.IsEnabled = false;
					this.txtPtCard.IsEnabled = false;
				}
			}
			else
			{
				this.tbPoint.Visibility = Visibility.Hidden;
			}


			if (GVar.ConfigDB.AddonCustShare)
			{
				this.chkCustShare.Visibility = Visibility.Visible;
			}
			else
			{
				// The box is unchecked as well as hidden, so a share flag cannot stay set on a
				// control the user cannot see.
				this.chkCustShare.IsChecked = false;
				this.chkCustShare.Visibility = Visibility.Hidden;
			}

			J3Main.Modules.FillComboBoxUtil.Fill(this.cmbBankalias, J3Main.DbObject.BankTable.GetFillComboBoxData(), J3Main.Modules.FillComboBoxUtil.TopItemType.NONE);
            if (GVar.ConfigDB.AddonKookminBaroErp)
            { // 기본값 국민은행
		        this.cmbBankalias.SelectedValue = "004";
            }

			// The partner's own bank combo uses a MANUAL top item, unlike the bank alias combo
			// above, which uses NONE.
			J3Main.Modules.FillComboBoxUtil.Fill(this.cmbCustBankCode, J3Main.DbObject.BankTable.GetFillComboBoxData(), J3Main.Modules.FillComboBoxUtil.TopItemType.MANUAL);

			if (GVar.ConfigDB.AddonCMSLink)
			{
				this.tbCMS.Visibility = Visibility.Visible;
			}
			else
			{
				this.tbCMS.Visibility = Visibility.Hidden;
			}
			if (GVar.ConfigDB.AddonShopOrderManageYn)
			{
				this.dck_Prepayment.Visibility = Visibility.Visible;
			}
			else
			{
				this.dck_Prepayment.Visibility = Visibility.Collapsed;
			}

			// Continue-save applies only when adding a new partner and the caller allowed it; in
			// EDIT it is always collapsed.
			if (m_saveMode == SaveMode.ADDNEW && IsShowContinue)
			{
				this.chkContinueSave.Visibility = Visibility.Visible;
			}
			else
			{
				this.chkContinueSave.Visibility = Visibility.Collapsed;
			}

			// 온라인정보 무조건 보이게
			this.gbOnLine.Visibility = Visibility.Visible;
			// 간편주문정보 무조건 보이게
			this.gbQuickOrder.Visibility = Visibility.Visible;

			// 다중사업장 1:1 설정
			if (GVar.ConfigDB.AddonMarsaYn && m_saveMode == SaveMode.ADDNEW)
			{
				this.dck_MutilOffice.Visibility = Visibility.Visible;
				// The last argument preselects the logged-in user's office in the multi-office
				// combo.
				J3Main.Modules.FillComboBoxUtil.Fill(this.cmbOfficeMutil, J3Main.DbObject.OfficesTable.GetFillComboBoxData(false, 0), J3Main.Modules.FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
			}

			// RefreshData runs after the new-row defaults and all combo fills. A false result
			// skips the shop refresh, focus, permission and point setup.
			if (!this.RefreshData())
			{
				return false;
			}
			this.RefreshSheet();

			if (GVar.ConfigDB.AddonShopManage)
			{
				this.RefreshDataShop();
			}

			// With Brameza the employee finders are not restricted by office (Ocode -1). Otherwise
			// they are filtered by the selected office, and Ocode is left at the Params default
			// when no office is selected.
			if (GVar.ConfigDB.AddonMarsaYn)
			{
				EmployeesFindWindow.Params params2 = new EmployeesFindWindow.Params("");
				params2.Ocode = -1;
				// Both finders get the same Params instance, so any later change to its Ocode
				// affects both of them.
				this.fbCharge.Parms = params2;
				this.fbCharge2.Parms = params2;
			}
			else
			{
				EmployeesFindWindow.Params params2 = new EmployeesFindWindow.Params("");
				if (this.cmbOcode.SelectedValue != null)
				{
					params2.Ocode = (int)this.cmbOcode.SelectedValue;
				}

				this.fbCharge.Parms = params2;
				this.fbCharge2.Parms = params2;
			}

			// Local tab navigation makes Tab follow each email control's own inner order before
			// moving on to the next control.
			this.compEmail.SetValue(KeyboardNavigation.TabNavigationProperty, KeyboardNavigationMode.Local);
			this.compEmail_add.SetValue(KeyboardNavigation.TabNavigationProperty, KeyboardNavigationMode.Local);
			this.taxBillChargeEmail.SetValue(KeyboardNavigation.TabNavigationProperty, KeyboardNavigationMode.Local);
			this.taxBillChargeEmail2.SetValue(KeyboardNavigation.TabNavigationProperty, KeyboardNavigationMode.Local);

			// A preset company name fills both name and alias text boxes after RefreshData, so it
			// replaces whatever the refresh put there.
			if (comp_name != null && comp_name != string.Empty)
			{
				this.txtCompAlias.Text = comp_name;
				this.txtCompName.Text = comp_name;
			}

			if (code2 != null && code2 != string.Empty)
			{
				this.txtCode2.Text = code2;
			}

			// Memo focus is one-shot: the flag is cleared, so the next initialization uses the
			// normal focus rules.
			if (IsSetMemoFocus)
			{
				this.Tab_Basic.SelectedIndex = 2;
				this.txtMemo.Focus();
				IsSetMemoFocus = false;
			}
			else
			{
				bool bIsSetFocus = false;
				// Focus goes to the control bound to FirstFocusFieldName if it exists and is
				// focusable; otherwise it falls back to the company name box.
				if (!string.IsNullOrWhiteSpace(FirstFocusFieldName))
				{
					System.Windows.Controls.Control ctrlFocused = ControlsUtil.GetControlByFieldName(FirstFocusFieldName, this);
					if (ctrlFocused != null && ctrlFocused.Focusable == true)
					{
						ctrlFocused.Focus();
						bIsSetFocus = true;
					}
				}

				if (!bIsSetFocus)
					this.txtCompName.Focus();
			}



			//미수금, 매입금을 사용자의 편집 권한에 따라 편집여부가 정해지도록함
			if (!GVar.Auth.CustomerEditBalance)
			{
				// Opening receivable and payable balances can be edited only with the
				// CustomerEditBalance permission; both boxes are set in either case.
				this.txtBeginRecvbl.IsEnabled = false;
				this.txtBeginArrear.IsEnabled = false;
			}
			else
			{
				this.txtBeginRecvbl.IsEnabled = true;
				this.txtBeginArrear.IsEnabled = true;
			}

			if (GVar.ConfigDB.AddonHomeTax)
			{
				this.dck_EtaxAcnt.Visibility = Visibility.Visible;
			}
			if (GVar.ConfigDB.AddonRenlevik)
			{
				this.dpRenlevik.Visibility = Visibility.Visible;
			}

			if (m_saveMode == SaveMode.ADDNEW)
			{
				// Point defaults apply only to new partners. The config value is an index into
				// cmbPtIndex, and the two rates are copied as text.
				int nVal = Convert.ToInt32(GVar.ConfigDB.GetValue("거래처포인트기본적립방식", "0"));
				this.cmbPtIndex.SelectedIndex = nVal;
				this.txtPtCash.Text = GVar.ConfigDB.GetValue("거래처포인트기본적립률_현금", "0");
				this.txtPtCard.Text = GVar.ConfigDB.GetValue("거래처포인트기본적립률_카드", "0");
			}


			//사업자번호 14 20%추가
			if (!J3Main.GVar.ConfigDB.OptOverCompSn)
			{
				// Registration numbers are limited to 14 characters normally and 20 when
				// OptOverCompSn is on; IsOverCompSn is switched with the limit.
				this.txtCompSn.MaxLength = 14;
				this.txtCompSn.IsOverCompSn = false;
			}
			else
			{
				this.txtCompSn.MaxLength = 20;
				this.txtCompSn.IsOverCompSn = true;
			}

			//자동계산적용여부 옵션 특정 사용자인경우 추가
			if (BizType == BizMode.BOTH)
			{
				// The auto-offset option appears only for BOTH-type partners and DB users whose
				// names contain one of these three strings.
				if (GVar.Db.DbUser.Contains("user0006") || GVar.Db.DbUser.Contains("user0007") || GVar.Db.DbUser.Contains("user0008"))
				{
					this.ChkAutocostoffsetYn.Visibility = Visibility.Visible;
				}
				else
				{
					this.ChkAutocostoffsetYn.Visibility = Visibility.Collapsed;
				}
			}
			else
			{
				this.ChkAutocostoffsetYn.Visibility = Visibility.Collapsed;
			}

			if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
			{
				LoadOfficeXCustomerBalance();
			}

			if (GVar.ConfigDB.AddonModuSign && m_saveMode == SaveMode.EDIT)
			{
				// The sign table is loaded only for an existing partner; a new record has nothing
				// to load.
				LoadMudoSignTable();
			}

			return true;
		}

		/// <summary>
		/// Fills and shows the combos that depend on license and add-on flags. cmbOcode must be
		/// filled before cmbScode, and cmbScode's list is filtered by the selected office.
		/// </summary>
		private void InitComboBox()
		{
			if (this.m_isCalledFindWindow)
			{
				// When opened from a find window, a BUY or SALE partner hides the opposite item
				// combo; any other BizType shows both.
				if (this.BizType.Equals(BizMode.BUY))
				{
					this.cmbItemSale.Visibility = Visibility.Hidden;
				}
				else if (this.BizType.Equals(BizMode.SALE))
				{
					this.cmbItemBuy.Visibility = Visibility.Hidden;
				}
				else
				{
					this.cmbItemSale.Visibility = Visibility.Visible;
					this.cmbItemBuy.Visibility = Visibility.Visible;
				}
			}

			J3Main.Modules.FillComboBoxUtil.Fill(this.cmbCustCateCode, J3Main.DbObject.CustomerCategoryTable.GetFillComboBoxData("customer_category"), J3Main.Modules.FillComboBoxUtil.TopItemType.NONE);
			J3Main.Modules.FillComboBoxUtil.Fill(this.cmbCustCate2Code, J3Main.DbObject.CustomerCategoryTable.GetFillComboBoxData("customer_category2"), J3Main.Modules.FillComboBoxUtil.TopItemType.NONE);
			J3Main.Modules.FillComboBoxUtil.Fill(this.cmbCustCate3Code, J3Main.DbObject.CustomerCategoryTable.GetFillComboBoxData("customer_category3"), J3Main.Modules.FillComboBoxUtil.TopItemType.NONE);

			if (GVar.License.bWelrarioAgencyYn && ModValsaLin_Function.GetValsaLinCustCategoryYn())
			{
				dck_SgCate.Visibility = Visibility.Visible;
				J3Main.Modules.FillComboBoxUtil.Fill(this.cmbCustCateCodeValsaLin, J3Main.DbObject.CustomerCategoryTable.GetFillComboBoxData_ValsaLin(), J3Main.Modules.FillComboBoxUtil.TopItemType.NONE);
			}

			if (GVar.ConfigDB.AddonLebj6307)
			{
				this.dck_Valvoza6307.Visibility = Visibility.Visible;
				// The auto price-DC check is shown only for one register ID, and never for BUY
				// partners.
				if (GVar.License.RegisterID == "valvoza6307" && this.BizType != BizMode.BUY)
				{
					this.chkValvozaAutopricedcYn.Visibility = Visibility.Visible;
				}
			}

			if (GVar.License.bHillsAgencyYn)
			{
				this.chkHeadOfferYn.Visibility = Visibility.Visible;
				this.dck_Hills.Visibility = Visibility.Visible;
				J3Main.Modules.FillComboBoxUtil.Fill(this.cmbHillsChannel, GMod.GetCodeDictionary_Dt(100), J3Main.Modules.FillComboBoxUtil.TopItemType.NONE);
			}


			// 가축인식  국내/수입 구분 Radio 버튼
			if (GVar.ConfigDB.AddonAnimalTrace)
			{
				J3Main.Modules.FillComboBoxUtil.Fill(this.cmbinplace_nm, J3Main.DbObject.AnimalTraceBuyTable.GetFillComboBoxData("place_nm", -1, 0, ""), J3Main.Modules.FillComboBoxUtil.TopItemType.NONE);
				J3Main.Modules.FillComboBoxUtil.Fill(this.cmbintype_nm, J3Main.DbObject.AnimalTraceBuyTable.GetFillComboBoxData("type_nm", -1, 0, ""), J3Main.Modules.FillComboBoxUtil.TopItemType.NONE);
				J3Main.Modules.FillComboBoxUtil.Fill(this.cmboutplace_nm, J3Main.DbObject.AnimalTraceBuyTable.GetFillComboBoxData("place_nm", -1, 0, ""), J3Main.Modules.FillComboBoxUtil.TopItemType.NONE);

				// With no loaded row, the "both" radio is chosen and all three trace combos are
				// locked at their first item.
				if (m_dtTable == null || m_dtTable.Rows.Count == 0)
				{
					radOptBoth.IsChecked = true;
					cmbintype_nm.SelectedIndex = 0;
					cmbintype_nm.IsEnabled = false;
					cmbinplace_nm.SelectedIndex = 0;
					cmbinplace_nm.IsEnabled = false;
					cmboutplace_nm.IsEnabled = false;
					cmboutplace_nm.SelectedIndex = 0;
				}
				else
				{
					// animal_type "1" and "2" refill the place combos with filter "0" and "1". Any
					// value other than "1" to "3" sets no radio and keeps the unfiltered lists.
					if (m_dtTable.Rows[0]["animal_type"].ToString() == "1")
					{
						radOptCattle.IsChecked = true;
						cmbintype_nm.IsEnabled = true;
						cmbintype_nm.SelectedIndex = 0;
						J3Main.Modules.FillComboBoxUtil.Fill(this.cmbinplace_nm, J3Main.DbObject.AnimalTraceBuyTable.GetFillComboBoxData("place_nm", -1, 0, "0"), J3Main.Modules.FillComboBoxUtil.TopItemType.NONE);
						J3Main.Modules.FillComboBoxUtil.Fill(this.cmboutplace_nm, J3Main.DbObject.AnimalTraceBuyTable.GetFillComboBoxData("place_nm", -1, 0, "0"), J3Main.Modules.FillComboBoxUtil.TopItemType.NONE);
					}
					else if (m_dtTable.Rows[0]["animal_type"].ToString() == "2")
					{
						radOptPig.IsChecked = true;
						cmbintype_nm.IsEnabled = true;
						J3Main.Modules.FillComboBoxUtil.Fill(this.cmbintype_nm, J3Main.DbObject.AnimalTraceBuyTable.GetFillComboBoxData("type_nm", -1, 0, ""), J3Main.Modules.FillComboBoxUtil.TopItemType.NONE);
						J3Main.Modules.FillComboBoxUtil.Fill(this.cmbinplace_nm, J3Main.DbObject.AnimalTraceBuyTable.GetFillComboBoxData("place_nm", -1, 0, "1"), J3Main.Modules.FillComboBoxUtil.TopItemType.NONE);
						J3Main.Modules.FillComboBoxUtil.Fill(this.cmboutplace_nm, J3Main.DbObject.AnimalTraceBuyTable.GetFillComboBoxData("place_nm", -1, 0, "1"), J3Main.Modules.FillComboBoxUtil.TopItemType.NONE);
					}
					else if (m_dtTable.Rows[0]["animal_type"].ToString() == "3")
					{
						radOptEgg.IsChecked = true;
						cmbintype_nm.IsEnabled = true;
						J3Main.Modules.FillComboBoxUtil.Fill(this.cmbintype_nm, J3Main.DbObject.AnimalTraceBuyTable.GetFillComboBoxData("type_nm", -1, 1, ""), J3Main.Modules.FillComboBoxUtil.TopItemType.NONE);
						J3Main.Modules.FillComboBoxUtil.Fill(this.cmbplace_nm_egg, J3Main.DbObject.AnimalTraceBuyTable.GetFillComboBoxData("cust_type", -1, 1, ""), J3Main.Modules.FillComboBoxUtil.TopItemType.NONE);
						J3Main.Modules.FillComboBoxUtil.Fill(this.cmbcust_type, J3Main.DbObject.AnimalTraceBuyTable.GetFillComboBoxData("place_nm(chicken)", -1, 1, ""), J3Main.Modules.FillComboBoxUtil.TopItemType.NONE);
					}
				}
			}

			if (GVar.ConfigDB.AddonBrinelix1937Yn)
			{
				this.chkNoPrintAmt.Visibility = Visibility.Visible;
				this.dcpTempAllow.Visibility = Visibility.Visible;

				// Without VIEW_OR_USE on this authority key, the temp-allow box is still shown but
				// cannot be changed.
				if (GVar.Auth.CheckAuth("BrinelixCustTempAllow", AuthorityType.VIEW_OR_USE) == false)
				{
					this.chkBrinelix_temp_allow.IsEnabled = false;
				}
			}

			if( GVar.ConfigDB.AddonModuSign )
			{
				tbModuSign.Visibility = Visibility.Visible;
			}

			// AddonOfficesDirector changes the second argument of the office list query from 0 to
			// 1.
			if (GVar.ConfigDB.AddonOfficesDirector)
				J3Main.Modules.FillComboBoxUtil.Fill(this.cmbOcode, J3Main.DbObject.OfficesTable.GetFillComboBoxData(false, 1), J3Main.Modules.FillComboBoxUtil.TopItemType.NONE);
			else
				J3Main.Modules.FillComboBoxUtil.Fill(this.cmbOcode, J3Main.DbObject.OfficesTable.GetFillComboBoxData(false, 0), J3Main.Modules.FillComboBoxUtil.TopItemType.NONE);

			// This expects cmbOcode to have a selected value after its fill, and parses it as int
			// to pick the warehouse list. cmbScode's current value is passed so it can stay
			// selected.
			J3Main.Modules.FillComboBoxUtil.Fill(this.cmbScode, J3Main.DbObject.StoreHousesTable.GetFillComboBoxData(int.Parse(this.cmbOcode.SelectedValue.ToString())), J3Main.Modules.FillComboBoxUtil.TopItemType.NONE, this.cmbScode.SelectedValue);
			// Membership levels bind Key as the stored value and Value as the caption; picking
			// "6(회원)" gives SelectedValue 5.
			System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<int, string>> list = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<int, string>>();
			list.Add(new System.Collections.Generic.KeyValuePair<int, string>(0, J3Main.Properties.Resources.Str01826));
			list.Add(new System.Collections.Generic.KeyValuePair<int, string>(1, J3Main.Properties.Resources.Str01824));
			list.Add(new System.Collections.Generic.KeyValuePair<int, string>(2, J3Main.Properties.Resources.Str01821));
			list.Add(new System.Collections.Generic.KeyValuePair<int, string>(3, J3Main.Properties.Resources.Str01825));
			list.Add(new System.Collections.Generic.KeyValuePair<int, string>(4, J3Main.Properties.Resources.Str01823));
			// Only these three DB users get levels with keys 5–9; all other users see keys 0–4
			// only.
			if (GVar.Db.DbUser == "user0004" || GVar.Db.DbUser == "user0009" || GVar.Db.DbUser == "user0003")
			{
				list.Add(new System.Collections.Generic.KeyValuePair<int, string>(5, "6(회원)"));
				list.Add(new System.Collections.Generic.KeyValuePair<int, string>(6, "7(회원)"));
				list.Add(new System.Collections.Generic.KeyValuePair<int, string>(7, "8(회원)"));
				list.Add(new System.Collections.Generic.KeyValuePair<int, string>(8, "9(회원)"));
				list.Add(new System.Collections.Generic.KeyValuePair<int, string>(9, "10(회원)"));
			}
			this.cmbMb_lv.DisplayMemberPath = "Value";
			this.cmbMb_lv.SelectedValuePath = "Key";
			this.cmbMb_lv.ItemsSource = list;
			// Non-admins cannot change the office. That also fixes the warehouse filter above and
			// the office filter the employee finders read later.
			if (!J3Main.GVar.LoginUser.IsAdmin)
			{
				this.cmbOcode.IsEnabled = false;
			}
		}

		/// <summary>
		/// Styles the window's grids with the shared grid config. The event grid is styled only for
		/// new partners, and its e_price column uses the price decimal setting.
		/// </summary>
		private void InitSpread()
		{
			this.dataGrid1.SetMjStyle(this.m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.SUM);
			this.dataGrid_Web.SetMjStyle(this.m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL, MjDataGrid.CustomSummaryType.SUM);
			if (this.m_saveMode == SaveMode.ADDNEW)
			{
				this.dataGrid_Event.SetMjStyle(this.m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL, MjDataGrid.CustomSummaryType.SUM);
				// 행사가격 자릿수
				this.dataGrid_Event.SetColumnTypeNumber("e_price", J3Main.GVar.ConfigDB.OptPriceDecNum, false, false, true, false);
			}

			// The sign grid is styled under the same add-on flag that shows its tab in
			// InitComboBox.
			if (GVar.ConfigDB.AddonModuSign)
			{
				this.dataGrid_ModuSign.SetMjStyle(this.m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL, MjDataGrid.CustomSummaryType.SUM);
			}
		}
	}
}
