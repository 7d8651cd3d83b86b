/*
 * Sets up and tears down the deposit/withdrawal slip entry window. Window_Loaded reads add-on
 * flags and per-form settings, gives every find box its office code and business mode, and loads
 * the slip row. It then fills a new row in add mode or changes the title in edit mode, turns the
 * saved skip checkboxes into tab-stop rules, and calls SetTotalDisPlay, InitSpread and
 * ApplyOcrReceiveDefaults in a fixed order after the data exists. Window_Closing asks before
 * throwing away a modified row and then stores window settings. btnClose_Click sets DialogResult
 * when complex slips changed, and that result makes Window_Closing skip its prompt.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Docking;
using MjLib;
using MjWpfControls;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using WpfAnimatedGif;
using System.Windows.Interop;
using DevExpress.Xpf.Printing;
using DevExpress.XtraPrinting;
using DevExpress.Xpf.Editors;
using System.Windows.Threading;
using Newtonsoft.Json;
using System.Net.Http;
using System.Drawing.Imaging;
using DevExpress.Data;
using DevExpress.Xpf.Grid;
using System.Xml.Linq;
using System.Web;


namespace J3Main {
	/// <summary>
	/// RecvPaySaveWindow.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class RecvPaySaveWindow : Window {
		#region Window/Control Event Handler
		/// <summary>
		/// Order matters here: LoadDataTable must run before the ADDNEW branch writes into
		/// m_dtTable.Rows[0]. A false result from WindowLoadedCommon, LoadDataTable or RefreshData
		/// closes the window and stops the rest of the setup.
		/// </summary>
		private void Window_Loaded(object sender, RoutedEventArgs e) {
			dBfUsePoint = 0;  //22.01.24 ADD

			dBFSavePoint = 0;
			txtRemarks.MaxLength = 100;

			// These add-on flags are copied into fields because later blocks and other handlers
			// test them again.
			m_bPointUseYn = GVar.ConfigDB.AddonPointManage;
			m_bProjectUseYn = GVar.ConfigDB.AddonProjectManage;
			SetToDay();

			//포인트관리사용일시 처리(입금일시 활성화 , 출금일시 비활성화)
			if (m_bPointUseYn == true) {
				// Index 0 is the purchase default, and the save-point box stays disabled until
				// sale handling changes it.
				m_iPointIndex = 0; //매출관련시에만 포인트 발생하니까 기본은 매입으로...저신 매출양식에서 처리합니다.
				txtSavepoint.IsEnabled = false;
			}

			// 프로젝트 관리
			if (m_bProjectUseYn == true) {
				m_parm_Project = new ProjectFindWindow.Params("");
				// The same office rule is repeated for projects, customers, cards, bills and
				// bankbooks: with AddonMarsaYn or AddonCustShare the window's own m_iOcode is
				// used, otherwise the login user's office.
				if (GVar.ConfigDB.AddonMarsaYn || GVar.ConfigDB.AddonCustShare)
				{
					m_parm_Project.Ocode = m_iOcode;
				}
				else
				{
					m_parm_Project.Ocode = GVar.LoginUser.OfficeCode;
				}
				m_parm_Project.IsAllowAddNew = true;
				m_parm_Project.IsMustCustomerSearch = true;
				fbProject.Parms = m_parm_Project;
				pnlFbProject.Visibility = Visibility.Visible;
			}

			if (!GMod.WindowLoadedCommon(this, m_cfgForm)) { Close(); return; }
            FillComboBoxUtil.Fill(cmbDealType, RecvPayTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.NONE);

			CustomersFindWindow.Params parm_cust = new CustomersFindWindow.Params("");
            if (GVar.ConfigDB.AddonMarsaYn || GVar.ConfigDB.AddonCustShare)
            {
                parm_cust.Ocode = m_iOcode;
            }
            else
            {
                parm_cust.Ocode = GVar.LoginUser.OfficeCode;
            }
			parm_cust.BizMode = m_BizMode;
			fbCustomers.Parms = parm_cust;

			CreditCardFindWindow.Params parm_crcard_find = new CreditCardFindWindow.Params("");
            if (GVar.ConfigDB.AddonMarsaYn || GVar.ConfigDB.AddonCustShare)
            {
                parm_crcard_find.Ocode = m_iOcode;
            }
            else
            {
                parm_crcard_find.Ocode = GVar.LoginUser.OfficeCode;
            }
            parm_crcard_find.BizMode = m_BizMode;
			parm_crcard_find.IsAllowAddNew = true;
			fbCRCard.Parms = parm_crcard_find;

            if (GVar.ConfigDB.AddonMarsaYn || GVar.ConfigDB.AddonCustShare)
            {
                m_parm_bill.Ocode = m_iOcode;
            }
            else
            {
                m_parm_bill.Ocode = GVar.LoginUser.OfficeCode;
            }
            // The bill search keeps SALE only for sale slips; every other mode searches BOTH
            // directions.
            if (m_BizMode == BizMode.SALE) //20200715 고객關 탭/매출장/입출금전표 일경우 매출로 처리하고 매입장/입출금전표  매입장관련 창(기타매입장/입출금전표 포함) 일경우 매입으로 처리.
            {
                m_parm_bill.BizMode = m_BizMode;
            }
            else
            {
                m_parm_bill.BizMode = BizMode.BOTH;
            }

            BankbookFindWindow.Params parm_banobook_find = new BankbookFindWindow.Params("");
            if (GVar.ConfigDB.AddonMarsaYn || GVar.ConfigDB.AddonCustShare)
            {
                parm_banobook_find.Ocode = m_iOcode;
            }
            else
            {
                parm_banobook_find.Ocode = GVar.LoginUser.OfficeCode;
            }
			parm_banobook_find.IsAllowAddNew = true;
			fbBankbook.Parms = parm_banobook_find;

            // fbBNote gets the shared m_parm_bill object, so the Ocode and BizMode set just above
            // are what it searches with.
            fbBNote.Parms = m_parm_bill;

            // Every amount box uses the configured amount decimal count. If that count is 0, the
            // boxes show whole numbers only.
            txtAmount.DecimalPlaces = GVar.ConfigDB.OptAmtDecNum;
            txtDc.DecimalPlaces = GVar.ConfigDB.OptAmtDecNum;
            txtBefore.DecimalPlaces = GVar.ConfigDB.OptAmtDecNum;
            txtTotal.DecimalPlaces = GVar.ConfigDB.OptAmtDecNum;
            txtPresent.DecimalPlaces = GVar.ConfigDB.OptAmtDecNum;
            txtDealPrice.DecimalPlaces = GVar.ConfigDB.OptAmtDecNum;
			
			// 【 유저유형 】 세팅
            FillComboBoxUtil.Fill(cmbUsersType, RecvPayTable.GetFillComboBoxDataUsersType(m_BizMode), FillComboBoxUtil.TopItemType.NONE);

			// 【 입력유지 】 세팅
			if (m_cfgForm.GetValue("chkKeepData", false.ToString()) == false.ToString()) chkKeepData.IsChecked = false; else chkKeepData.IsChecked = true;

			//62608 J3 매출/매입자료 저장시 원본 데이타 셋팅하기전에 정상적인 데이타 입력된거 확인하기 위해 셋팅시점 이동..
			if (!LoadDataTable(Nidx)) { Close(); return; }

			// 최초 포커스 세팅
			cmbStartLocation.SelectedIndex = int.Parse(m_cfgForm.GetValue("시작위치", "0"));
			// The stored start location picks the first focus: 0 is the customer, 1 is the deal
			// type, and any other value is the amount. The stored text is passed to int.Parse, so
			// a non-numeric value throws.
			if (cmbStartLocation.SelectedIndex == 0) fbCustomers.Focus();
			else if (cmbStartLocation.SelectedIndex == 1) cmbDealType.Focus();
			else txtAmount.Focus();

			#region 기타 세팅
			// In ADDNEW the title changes by business mode and a default row is built. EDIT only
			// changes the title, because the row already came from LoadDataTable.
			switch (m_saveMode) {
				case SaveMode.ADDNEW:
					switch (m_BizMode) {
						case BizMode.BUY: Title = Title.Replace(Properties.Resources.Str01513, Properties.Resources.Str00749); break;
						case BizMode.SALE: Title = Title.Replace(Properties.Resources.Str01513, Properties.Resources.Str00744); break;
					}
					Title += Properties.Resources.Str04012;  // 신규 입력
					
					// GetNewRow is expected to leave the new row at index 0, and every assignment
					// below writes to Rows[0].
					m_dbObject.GetNewRow(m_dtTable);

					// Today's date is stored as yyyy-MM-dd, whatever the machine's short date format.
					m_dtTable.Rows[0]["dealdate"] = DateTime.Today.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);

					// 【 결제방법고정 】 세팅
					if (m_cfgForm.GetValue("chkDealTypeFix", false.ToString()) == true.ToString()) cmbDealType.SelectedValue = m_cfgForm.GetValue("cmbDealType", "0");
					else {
						//22.06.08 ADD START 입력유지 영향 아님(chkDealTypeFix 우선 영향)
						if (m_cfgForm.GetValue("chkDealTypeUse", true.ToString()) == true.ToString()) cmbDealType.SelectedValue = m_cfgForm.GetValue("cmbDealType", "0");
						else
						{    //신용카드. 미수금의 인덱스 변동으로 인하여 신규모드 바로 오픈시 오류남~ 해당 루틴에서 예외처리 하도록 코드추가 22.04.18
							// The deal type is chosen in this order: a fixed deal type uses
							// cmbDealType; otherwise chkDealTypeUse (default true) uses
							// cmbDealType; otherwise the last used method is used. A blank last
							// method, or one with no name in code dictionary group 6, falls back
							// to cmbDealType before the int.Parse.
							if (m_cfgForm.GetValue("마지막결제방법", "") == "") cmbDealType.SelectedValue = m_cfgForm.GetValue("cmbDealType", "0");               //최초에 값이 없으면 건너뜀
							else if (CodeDciotionaryTable.GetNameOrCode(GVar.Db, 6, m_cfgForm.GetValue("마지막결제방법", ""), false, true) == "") cmbDealType.SelectedValue = m_cfgForm.GetValue("cmbDealType", "0");    //최초에 값이 없으면 건너뜀
							else cmbDealType.SelectedValue = int.Parse(m_cfgForm.GetValue("마지막결제방법", ""));
						}  //22.06.08 ADD END
					}

					// The combo's chosen value is copied into the row, so the saved slip and the
					// screen start with the same deal type.
					m_dtTable.Rows[0]["dealtype"] = cmbDealType.SelectedValue;

					m_dtTable.Rows[0]["input_type"] = DataInputPath.BASIC;
					m_dtTable.Rows[0]["ccode"] = DBNull.Value;
					m_dtTable.Rows[0]["charge_code"] = 0;
					m_dtTable.Rows[0]["charge_name"] = Properties.Resources.Str00396;
					m_dtTable.Rows[0]["gcode"] = 0;
					m_dtTable.Rows[0]["const_name"] = Properties.Resources.Str00396;
					// AcceptChanges makes these defaults the row's unchanged baseline.
					// Window_Closing only prompts for a Modified row, so an untouched new slip
					// closes without asking.
					m_dtTable.Rows[0].AcceptChanges();

					// m_dtTable_Copy is a snapshot of the table right after the defaults were
					// accepted.
					m_dtTable_Copy = m_dtTable.Copy();

					// Deal type 3 is the only value that opens the bill find box.
					if (int.Parse(cmbDealType.SelectedValue.ToString()) == 3) fbBNote.IsEnabled = true;

					break;
				case SaveMode.EDIT:
					switch (m_BizMode)
					{
						case BizMode.BUY: Title = Title.Replace(Properties.Resources.Str01513, Properties.Resources.Str00749); break;
						case BizMode.SALE: Title = Title.Replace(Properties.Resources.Str01513, Properties.Resources.Str00744); break;
					}
					Title += Properties.Resources.Str04013;  // 수정
					break;
			}

			//입력후 새로등록버튼 보이게하고 처리하기...
			if (m_saveMode == SaveMode.ADDNEW && IsShowContinue)
			{
				// The continue-save and keep-data options only appear for a new slip opened with
				// IsShowContinue. In every other case both are collapsed.
				chkContinueSave.Visibility = Visibility.Visible;
				string showbutton = m_cfgForm.GetValue("chkContinueSave", false.ToString());
				if (showbutton == false.ToString()) chkContinueSave.IsChecked = false;
				else chkContinueSave.IsChecked = true;
				chkKeepData.Visibility = Visibility.Visible;
			}
			else
			{
				chkContinueSave.Visibility = Visibility.Collapsed;
                chkKeepData.Visibility = Visibility.Collapsed;
			}

			// Missing settings default to "False", and bool.Parse turns them into the popup flags
			// for future and past dates.
			m_bNotPopupOnFuture = bool.Parse(m_cfgForm.GetValue("입출금전표_미래일자팝업제외", false.ToString()));
			m_bShowPopupOnPast = bool.Parse(GMod.GetUserConfig(m_cfgSetting.GetID().ToString()).GetValue("입출금전표_과거일자팝업표시", false.ToString()));



			if (!RefreshData()) { Close(); return; }

			// 【 전일잔액 】 세팅
			if (m_cfgForm.GetValue("chkBaseDay", false.ToString()) == false.ToString()) chkBaseDay.IsChecked = false; else chkBaseDay.IsChecked = true;

			// 【 당일잔액 】 세팅
			if (m_cfgForm.GetValue("chkPrevBaln", false.ToString()) == false.ToString()) chkPrevBaln.IsChecked = false; else chkPrevBaln.IsChecked = true;

			// 【 결제방법고정 】 세팅
			if (m_cfgForm.GetValue("chkDealTypeFix", false.ToString()) == false.ToString()) chkDealTypeFix.IsChecked = false; else chkDealTypeFix.IsChecked = true;

			// Each skip block below restores a saved checkbox and removes its inputs from the tab
			// order when it is checked, so Tab jumps past those fields. An unchecked box puts them
			// back.
			ControlsUtil.SetTabStop(dtpDealdate, true, KeyboardNavigationMode.Once);

			// 【 금액 SKIP 】 세팅
			if (m_cfgForm.GetValue("chkAmountSkip", false.ToString()) == false.ToString()) {
				chkAmountSkip.IsChecked = false;
				txtAmount.IsTabStop = true;
			} else {
				chkAmountSkip.IsChecked = true;
				txtAmount.IsTabStop = false;
			}

			// 【 할인 SKIP 】 세팅
			if (m_cfgForm.GetValue("chkDcSkip", false.ToString()) == false.ToString()) {
				chkDcSkip.IsChecked = false;
				txtDc.IsTabStop = true;
				txtDc_rate.IsTabStop = true;
			} else {
				chkDcSkip.IsChecked = true;
				txtDc.IsTabStop = false;
				txtDc_rate.IsTabStop = false;
			}

			// 【 적요 SKIP 】 세팅
			if (m_cfgForm.GetValue("chkRemarksSkip", false.ToString()) == false.ToString()) {
				chkRemarksSkip.IsChecked = false;
				txtRemarks.IsTabStop = true;
			} else {
				chkRemarksSkip.IsChecked = true;
				txtRemarks.IsTabStop = false;
			}

			// 【 유저유형 SKIP 】 세팅
			if (m_cfgForm.GetValue("chkUsersTypeSkip", false.ToString()) == false.ToString()) {
				chkUsersTypeSkip.IsChecked = false;
				ControlsUtil.SetTabStop(cmbUsersType, true, KeyboardNavigationMode.Once);
			} else {
				chkUsersTypeSkip.IsChecked = true;
				ControlsUtil.SetTabStop(cmbUsersType, false, KeyboardNavigationMode.Once);
			}

			// 【 수표,어음번호 SKIP 】 세팅
			if (m_cfgForm.GetValue("chkNoneSkip", false.ToString()) == false.ToString()) {
				chkNoneSkip.IsChecked = false;
				txtDealNum.IsTabStop = true;
				txtSaleNum.IsTabStop = true;
			} else {
				chkNoneSkip.IsChecked = true;
				txtDealNum.IsTabStop = false;
				txtSaleNum.IsTabStop = false;
			}

			// 【 상계처리용 SKIP 】 세팅
			if (m_cfgForm.GetValue("chkOffsetSkip", false.ToString()) == false.ToString()) {
				chkOffsetSkip.IsChecked = false;
				btnOffset.IsTabStop = true;
				txtOffset.IsTabStop = true;
			} else {
				chkOffsetSkip.IsChecked = true;
				btnOffset.IsTabStop = false;
				txtOffset.IsTabStop = false;
			}

			// 【 사원명 SKIP 】 세팅
			if (m_cfgForm.GetValue("chkEmployeesSkip", false.ToString()) == false.ToString()) {
				chkEmployeesSkip.IsChecked = false;
				fbEmployees.IsTabStop = true;
			} else {
				chkEmployeesSkip.IsChecked = true;
				fbEmployees.IsTabStop = false;
			}

			// 【 매출포함 】 세팅 
			if (m_cfgForm.GetValue("chkIncludeSale", false.ToString()) == false.ToString())  chkIncludeSale.IsChecked = false;
			else chkIncludeSale.IsChecked = true;

			// 수정시 불필요한 컨트롤 보이기/숨기기 처리 
			if (m_saveMode == SaveMode.EDIT) {
				// Previous balance, include-sale and category controls only make sense when
				// entering a new slip, so edit mode hides them.
				chkPrevBaln.Visibility = Visibility.Collapsed;
				chkIncludeSale.Visibility = Visibility.Collapsed;
				btnCate.Visibility = Visibility.Collapsed;
			} else {
				chkPrevBaln.Visibility = Visibility.Visible;
				chkIncludeSale.Visibility = Visibility.Visible;
				btnCate.Visibility = Visibility.Visible;
			}

			//포인트관리사용일시 처리(입금일시 활성화 , 출금일시 비활성화)
			if (m_bPointUseYn == true) {
				// Points only apply to sales: the sale form swaps the amount-skip option for the
				// point button and point box. Purchases, and any form with points turned off, keep
				// the plain layout.
				if (m_BizMode == BizMode.SALE) {
					chkAmountSkip.Visibility = Visibility.Collapsed;
					btnPoint.Visibility = Visibility.Visible;
					txtSavepoint.Visibility = Visibility.Visible;
				} else {
					chkAmountSkip.Visibility = Visibility.Visible;
					btnPoint.Visibility = Visibility.Collapsed;
					txtSavepoint.Visibility = Visibility.Collapsed;

				}
			} else {
				chkAmountSkip.Visibility = Visibility.Visible;
				btnPoint.Visibility = Visibility.Collapsed;
				txtSavepoint.Visibility = Visibility.Collapsed;
			}

			dpTaxRefund.Visibility = Visibility.Collapsed;
			if (GVar.ConfigDB.AddonTaxRefund) {
				dpTaxRefund.Visibility = Visibility.Visible;
			}

			// A sale/buy code other than -1 or 0 is applied once through SetResult, kept in
			// tempcode for the close check, and then reset to -1 so it does not run again.
			if (m_SaleBuyCode != -1 && m_SaleBuyCode != 0) {
				tempcode = m_SaleBuyCode;
				SetResult(m_SaleBuyCode, m_bSaleYn);
				m_SaleBuyCode = -1;
				btnMoveMain.Visibility = Visibility.Visible;
			}
			else
			{
				if (m_saveMode == SaveMode.ADDNEW)
				{
					// A default DateTime formats as 0001-01-01 and means no date was passed in.
					// Any other date goes into the date picker once and is then cleared.
					if (m_bDealdateParam.ToString("yyyy-MM-dd") != "0001-01-01")
					{
						dtpDealdate.EditValue = m_bDealdateParam; //23.01.16 함수를 어디로 이동할지 몰라서 위에서 주석처리 하고 대입만 해줌
						m_bDealdateParam = new DateTime();
					}

					ComplexView(false);
				}
				else
				{
					// In edit mode the complex view opens only when CheckComplex finds complex
					// data for Nidx.
					if (CheckComplex(Nidx) == true) ComplexView(true);
					else ComplexView(false);
				}
				btnMoveMain.Visibility = Visibility.Collapsed;
			}

			//spread 초기화
			InitSpread();

			//복합전표데이터 세팅하기
			if (m_saveMode == SaveMode.EDIT)
			{
				// Complex rows are loaded only in edit mode. A row is moved to and selected only
				// when there are two or more of them.
				LoadDataComplexTable();
				
				if (m_dtTable_Complex != null && m_dtTable_Complex.Rows.Count > 1) {
					MoveComplexSelectRow();
				}
			}

			// This flag is set only after the complex rows are loaded and a row is selected.
			m_bComplexSelectYn = true;

			//마감일자 변경 못하게 처리
			if (DateTime.Compare(dtpDealdate.DateTime, GVar.ConfigDB.LastClosingDate) <= 0)
			{
				btnSave.IsEnabled = false;
				lblClosingCaption.Visibility = Visibility.Visible;
				dtpDealdate.IsEnabled = false;
			}

			// These steps run after the row, the complex data and the closing lock are in place.
			// The OCR defaults come last, so their deal type, amount, card and remarks overwrite
			// earlier values.
			SetTotalDisPlay();

			Setting_DealTypeFix();

			AutoBankcode();

			AutoCardcode();

			ApplyOcrReceiveDefaults(); //인식 데이터 전용: 기본값 1회 셋팅

			// The starting amount and card fee are remembered, with an empty box counting as 0, so
			// later handlers can compare against them.
			if (!string.IsNullOrEmpty(txtAmount.Text)) m_fOldAmount = double.Parse(txtAmount.Text);
			else m_fOldAmount = 0;

            if (!string.IsNullOrEmpty(txtChargeCard.Text)) m_fOldFee = double.Parse(txtChargeCard.Text);
            else m_fOldFee = 0;

			// The user-config key is the window title name with its underscores removed, and a
			// missing value means the close prompt is shown.
			m_bNoCancelMsgYn = bool.Parse(GMod.GetUserConfig(m_Title_Name.Replace("_", "")).GetValue("입출금전표_닫기확인메시지생략", "False"));

			//매칭기능 사용시 매출인경우 표시하게 함.
			if (m_BizMode == BizMode.SALE && m_saveMode == SaveMode.EDIT)
			{
				// The print button is only offered when editing a sale slip.
				btnPrint.Visibility = Visibility.Visible;

				if (btnMoveMain.Visibility == Visibility)
				{
					btnPrint.Margin = new Thickness(5, 0, 0, 0);
				}
			}
			else
			{
				btnPrint.Visibility = Visibility.Collapsed;
			}

			if (m_saveMode == SaveMode.EDIT)
			{
				// In edit mode the customer's balance is fetched and the present balance is
				// recalculated from the total. The fixed deal type option is then forced on.
				GetRecvPayPrice(fbCustomers.Code); //고객 마지막 안넘겨줬기 때문에 에러로그 발생함~ 22.03.09 UPD
				DispPresent(GMod.ConvertToDouble(txtTotal.Text));
				//19.02.01 추가: 수정모드시 "결제고정"이 자동꺼지는 버그 손봄.
				chkDealTypeFix.IsChecked = true;
			}

			#endregion
		}

		/// <summary>
		/// Fills OCR-recognised values only for a new SALE or BUY slip opened as an OCR
		/// registration, and does nothing otherwise. Deal types 0 to 2 are applied and any other
		/// value keeps the current choice. A positive amount goes into both the row and the box.
		/// </summary>
		private void ApplyOcrReceiveDefaults()
		{
			if (!IsOcrReceiveRegister)
			{
				return;
			}

			if (m_saveMode != SaveMode.ADDNEW)
			{
				return;
			}

			if (!(m_BizMode == BizMode.SALE || m_BizMode == BizMode.BUY))
			{
				return;
			}

			if (OcrReceiveDealType >= 0 && OcrReceiveDealType <= 2)
			{
				cmbDealType.SelectedValue = OcrReceiveDealType;
			}

			if (OcrReceiveAmount > 0)
			{
				if (m_dtTable != null && m_dtTable.Rows.Count > 0 && m_dtTable.Columns.Contains("amount"))
				{
					m_dtTable.Rows[0]["amount"] = OcrReceiveAmount;
				}

				txtAmount.Text = OcrReceiveAmount.ToString();
			}

			string sCardCode = OcrReceiveCardCode == null ? string.Empty : OcrReceiveCardCode.Trim();
			string sCardName = OcrReceiveCardName == null ? string.Empty : OcrReceiveCardName.Trim();
			// A card company is set only when the deal type is 1 and the trimmed code is neither
			// empty nor "0".
			if (OcrReceiveDealType == 1 && sCardCode != string.Empty && sCardCode != "0")
			{
				// OCR프로그램에서 결제구분(신용카드), 카드사 코드가 넘어옴
				fbCRCard.SetTextCode(sCardCode, sCardName);
			}

			string sRemarks = OcrReceiveRemarks == null ? string.Empty : OcrReceiveRemarks.Trim();
			// Remarks are cut to the box's MaxLength, which Window_Loaded sets to 100, so 130
			// recognised characters become the first 100. Empty remarks leave the box as it is.
			if (sRemarks.Length > txtRemarks.MaxLength && txtRemarks.MaxLength > 0)
			{
				sRemarks = sRemarks.Substring(0, txtRemarks.MaxLength);
			}

			if (sRemarks != string.Empty)
			{
				txtRemarks.Text = sRemarks;
			}
		}

		/// <summary>
		/// Sets which controls are enabled for the save mode and the complex-slip state. With no
		/// complex table, or one with zero rows, it is a single slip that can be saved directly.
		/// With one or more complex rows, the customer and Save are locked and complex add/delete
		/// are enabled.
		/// </summary>
		private void SetTotalDisPlay() {
			switch (m_saveMode) {
				case SaveMode.ADDNEW:	
					// A new slip enables bill search only for deal type 3 and resets the
					// tax-receipt type to NONE.
					if (int.Parse(cmbDealType.SelectedValue.ToString()) == 3) fbBNote.IsEnabled = true; else fbBNote.IsEnabled = false;

					cmbDealType.IsEnabled = true;

					chkDealTypeFix.IsEnabled = true;

					dcp_Taxbill.Visibility = Visibility.Collapsed;
					dcp_StartLocation.Visibility = Visibility.Visible;

					m_ReceiveTaxType = ReceiveTaxType.NONE;

					break;
				case SaveMode.EDIT:
					if (m_BizMode == BizMode.SALE) {
						dcp_Taxbill.Visibility = Visibility.Visible;
						dcp_StartLocation.Visibility = Visibility.Collapsed;
					}
					break;
			}

			// A saved fixed deal type locks the combo even after the add-mode branch enabled it.
			if (m_cfgForm.GetValue("chkDealTypeFix", false.ToString()) == true.ToString()) {
				cmbDealType.IsEnabled = false;
			}

			btnFindSaleNum.IsEnabled = true;
			btnFindSaleCancel.IsEnabled = true;

			// The customer box is editable only when m_iMasterIndex is -1. The complex-table
			// checks below can still override this.
			if (m_iMasterIndex == -1) fbCustomers.IsEnabled = true;
			else fbCustomers.IsEnabled = false;

			if (m_dtTable_Complex == null) {
				btnComplexNew.IsEnabled = false;
				btnComplexDelete.IsEnabled = false;
				btnSaveView.IsEnabled = true;
				fbCustomers.IsEnabled = true;
				btnSave.IsEnabled = true;

				//복합전표가 없을때 EDIT시 금액을 비교하여 보기버튼을 비활성화 한다
				if (m_bSaleYn && m_saveMode == SaveMode.EDIT)
				{
					// When editing a sale slip without complex rows, a deal price different from
					// the entered amount clicks save-view and then complex-new to start a split.
					// For example, a price of 50,000 with an amount of 30,000 triggers it.
					double dTotal = Convert.ToDouble(txtDealPrice.Text.ToString());
					double dAmount = Convert.ToDouble(txtAmount.Text.ToString());

					if (dTotal != dAmount)
					{
						btnSaveView.Visibility = Visibility.Visible;

						btnComplexNew.IsEnabled = true;

						ControlsUtil.PerformClick(btnSaveView);
						ControlsUtil.PerformClick(btnComplexNew);
					}
				}

			} else {
				if (m_dtTable_Complex.Rows.Count == 0) {
					btnComplexNew.IsEnabled = false;
					btnComplexDelete.IsEnabled = false;
					btnSaveView.IsEnabled = true;
					fbCustomers.IsEnabled = true;
					btnSave.IsEnabled = true;
				} else if (m_dtTable_Complex.Rows.Count == 1) {
					btnComplexNew.IsEnabled = true;
					btnComplexDelete.IsEnabled = true;
					btnSaveView.IsEnabled = false;
					fbCustomers.IsEnabled = false;
					btnSave.IsEnabled = false;
				} else if (m_dtTable_Complex.Rows.Count > 1) {
					btnComplexNew.IsEnabled = true;
					btnComplexDelete.IsEnabled = true;
					btnSaveView.IsEnabled = false;
					fbCustomers.IsEnabled = false;
					btnSave.IsEnabled = false;

					if (m_bSaleYn && m_saveMode == SaveMode.EDIT) {
						double dTotal = Convert.ToDouble(txtDealPrice.Text.ToString());
						// Compute("Sum(total)", "") adds up the total column of every complex row,
						// and that sum is compared with the deal price the same way as the
						// single-slip case.
						double dCMPTotal = Convert.ToDouble(m_dtTable_Complex.Compute("Sum(total)", "").ToString());

						if (dTotal != dCMPTotal) {
							btnSaveView.Visibility = Visibility.Visible;

							btnComplexNew.IsEnabled = true;

							ControlsUtil.PerformClick(btnSaveView);
							ControlsUtil.PerformClick(btnComplexNew);
						}
					}
				}
			}
		}

		/// <summary>
		/// Applies the grid style and the amount decimal places to the amount, dc and total
		/// columns, and adds a sum footer for each of them.
		/// </summary>
		private void InitSpread() {
			dataGrid1.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);
			dataGrid1.SetColumnTypeNumber("amount", GVar.ConfigDB.OptAmtDecNum);
			dataGrid1.SetColumnTypeNumber("dc", GVar.ConfigDB.OptAmtDecNum);
			dataGrid1.SetColumnTypeNumber("total", GVar.ConfigDB.OptAmtDecNum);

			//세자리 숫자에 쉼표 넣기
			dataGrid1.AddTotalSummary("amount", GVar.ConfigDB.OptAmtDecNum, DevExpress.Data.SummaryItemType.Sum);
			dataGrid1.AddTotalSummary("dc", GVar.ConfigDB.OptAmtDecNum, DevExpress.Data.SummaryItemType.Sum);
			dataGrid1.AddTotalSummary("total", GVar.ConfigDB.OptAmtDecNum, DevExpress.Data.SummaryItemType.Sum);
		}

		/// <summary>
		/// Users without INPUT rights (add mode) or EDIT rights (edit mode) close without any
		/// prompt, and only the window settings are saved. Both branches below use the same prompt
		/// rule. The complex-number branch also runs DeleteComplexNum after saving settings when
		/// exactly one complex row is left.
		/// </summary>
		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
			if (m_saveMode == SaveMode.ADDNEW) {
				if (!GVar.Auth.CheckAuth(m_Title_Name, AuthorityType.INPUT, false, true)) {
					GMod.WindowClosingCommon(this, m_cfgForm);
					return;
				}
			} else if (m_saveMode == SaveMode.EDIT) {
				if (!GVar.Auth.CheckAuth(m_Title_Name, AuthorityType.EDIT, false, true)) {
					GMod.WindowClosingCommon(this, m_cfgForm);
					return;
				}
			}

			if (m_sComplexNum == "")
			{
				if (!m_bCloseCompulsoin && DialogResult != true)  //기본 메시지창 체크 X
				{ 
					// The checks short-circuit, so AssignData runs only when the table has a row.
					// A prompt appears only for a Modified row where the customer differs from
					// tempcode or the amount or discount is nonzero.
					if (m_dtTable != null && m_dtTable.Rows.Count > 0 && AssignData() == true && m_dtTable.Rows[0].RowState == DataRowState.Modified)
					{
						if (fbCustomers.Code != tempcode.ToString() || txtAmount.Value != 0 || txtDc.Value != 0)
						{
							//201910878 카드결제에 대한 체신처 조정으로 발행된 데이터의 경우 메시지 미출력
							if (m_ReceiveTaxType != ReceiveTaxType.ISSUED)
							{
								if (!m_bNoCancelMsgYn)
								{
									if (MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, Properties.Resources.Str04011, false) == MessageBoxResult.No)
									{
										// Answering No cancels the close and returns before the
										// window settings are saved.
										e.Cancel = true;
										return;
									}
								}
							}
						}
					}
				}
				GMod.WindowClosingCommon(this, m_cfgForm);
			}
			else
			{
				if (!m_bCloseCompulsoin && DialogResult != true)  //기본 메시지창 체크 X
				{
					if (m_dtTable != null && m_dtTable.Rows.Count > 0 && AssignData() == true && m_dtTable.Rows[0].RowState == DataRowState.Modified)
					{
						if (fbCustomers.Code != tempcode.ToString() || txtAmount.Value != 0 || txtDc.Value != 0)
						{
							//201910878 카드결제에 대한 체신처 조정으로 발행된 데이터의 경우 메시지 미출력
							if (m_ReceiveTaxType != ReceiveTaxType.ISSUED)
							{
								if (!m_bNoCancelMsgYn)
								{
									if (MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, Properties.Resources.Str04011, false) == MessageBoxResult.No)
									{
										e.Cancel = true;
										return;
									}
								}
							}
						}
					}
				}
				GMod.WindowClosingCommon(this, m_cfgForm);

				//복합전표 셀렉트 2개 이상 실패시 금액 다시 셋팅
				if (m_dtTable_Complex.Rows.Count == 1)
				{
					DeleteComplexNum();
				}
			}
		}

		/// <summary>
		/// Setting DialogResult to true closes a dialog window and makes Window_Closing skip the
		/// unsaved-data prompt. Without a complex change this handler does nothing.
		/// </summary>
		private void btnClose_Click(object sender, RoutedEventArgs e) {

			if (m_bComplexChangeYn == true)
			{
				DialogResult = true;
			}
		}
		#endregion
	}
}
