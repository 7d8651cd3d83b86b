/*
 * A dialog that, for five payment channels, stores which deal type to record and which bankbook,
 * credit card or bill note goes with it, keeping each setting in the configuration store under a
 * key that ends with m_iCafe24_Key. Window_Loaded runs the common load check, then InitControls
 * fills the five deal-type combos and attaches search parameters to the fifteen FindBoxes, and
 * LoadSettings reads the stored values into snapshot fields and the controls. Saving, by button or
 * F2, first asks IsChanged to compare those snapshots with the controls. SaveSettings then writes
 * the selected values back. Each row's deal-type index decides which one of its three FindBoxes is
 * shown.
 */
using System;
using System.Data;
using System.Linq;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.ComponentModel;
using System.Windows.Input;

using MjLib;
using MjWpfControls;
using MjWpfForms;

using J3Main.DbObject;
using J3Main.BaseClasses;
using J3Main.Modules;
using J3Main.UserControls;

namespace J3Main {
	public partial class Cafe24PayMethodWindow : Window {
		OptionWindowHelper			m_helper;			//옵션 윈도우 공통 처리


		/// <summary>
		/// m_cfgForm is handed to GMod's common load and closing routines. The two grid configs are
		/// looked up by the form ID plus a suffix, for example ID "X" gives "X_Option" and
		/// "X_OptionProd".
		/// </summary>
		IConfigManager				m_cfgForm, m_cfgGrid, m_cfgGrid_Prod;

		DataTable					m_dtTable, m_dtTable_Prod, m_dt;

		/// <summary>
		/// When true, IsChanged reports a change at once, without comparing any controls.
		/// </summary>
		private bool m_ChangeYn;

		/// <summary>
		/// Appended to every configuration key this window reads or writes, and used as the
		/// cafe24_key.code filter in the lookup query. It is read in LoadSettings, not in the
		/// constructor, so it must be set after construction and before the window loads. Otherwise
		/// key 0 is used.
		/// </summary>
		public int m_iCafe24_Key = 0;

		#region ====== 결제방법
		/// <summary>
		/// Snapshot of row 1 as loaded by LoadSettings: deal type, bankbook code, card code and
		/// bill-note code. They stay at -1 or empty until the load runs, and IsChanged compares
		/// them with the live controls. Rows 2 to 5 follow the same pattern.
		/// </summary>
		int m_iDealType1 = -1;
		int m_iBankCode1 = -1;
		int m_iCardCode1 = -1;
		string m_sBillCode1 = string.Empty;

		int m_iDealType2 = -1;
		int m_iBankCode2 = -1;
		int m_iCardCode2 = -1;
		string m_sBillCode2 = string.Empty;

		int m_iDealType3 = -1;
		int m_iBankCode3 = -1;
		int m_iCardCode3 = -1;
		string m_sBillCode3 = string.Empty;

		int m_iDealType4 = -1;
		int m_iBankCode4 = -1;
		int m_iCardCode4 = -1;
		string m_sBillCode4 = string.Empty;

		int m_iDealType5 = -1;
		int m_iBankCode5 = -1;
		int m_iCardCode5 = -1;
		string m_sBillCode5 = string.Empty;
		#endregion
		/// <summary>
		/// Taken from GVar.ConfigDB once. GetValue(key, default) is used for reads and
		/// SetValue(key, text) for writes.
		/// </summary>
		CallaVel.DbObject.Options m_configDB;

		public Cafe24PayMethodWindow( IConfigManager _cfgForm ) {
			InitializeComponent();

			m_helper = new OptionWindowHelper( _cfgForm );

			m_cfgForm = _cfgForm;
			m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Option");
			m_cfgGrid_Prod = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_OptionProd");

			m_ChangeYn = false;

			m_configDB = GVar.ConfigDB;
		}

		/// <summary>
		/// If the common load check fails, the window closes before InitControls, so no setting is
		/// read and no control is filled.
		/// </summary>
		private void Window_Loaded(object sender, RoutedEventArgs e) {

			if ( !GMod.WindowLoadedCommon( this, m_cfgForm ) ) {
				this.Close();
				return;
			}

			BankbookFindWindow.Params param = new BankbookFindWindow.Params( "" );

			param.Ocode = GVar.LoginUser.OfficeCode;
			param.IsAllowAddNew = true;

			InitControls( );
			return;
		}

		private void InitSpread() {
		}

		private void Window_Closing(object sender, CancelEventArgs e) {
			GMod.WindowClosingCommon( this, m_cfgForm );
		}
		//-----------------------------------------------------------------------------
		//F2: 저장
		private void Window_PreviewKeyDown(object sender, KeyEventArgs e) {
			// Only a bare F2 triggers a save, with no Ctrl, Alt or Shift. It goes through a
			// simulated click, so it follows the same checks as btnSave_Click, and marking it
			// handled stops the key from going any further.
			if ( (e.Key == System.Windows.Input.Key.F2) && (e.KeyboardDevice.Modifiers == ModifierKeys.None) ) {
				ControlsUtil.PerformClick(btnSave);
				e.Handled = true;
			}
		}

		/// <summary>
		/// If nothing changed, or SaveSettings returns false, the dialog stays open. On success, a
		/// message floats over the owner for 1000 ms, and setting DialogResult closes a window
		/// opened with ShowDialog.
		/// </summary>
		private void btnSave_Click(object sender, RoutedEventArgs e) {
			if ( !IsChanged() ) {
				MsgBox.ShowInformation( Properties.Resources.Str00813, "" );
				return;
			}

			if ( !SaveSettings() ) {
				return;
			}

			FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner, false, 1000);
			DialogResult = true;
		}

		/// <summary>
		/// Runs the setup in a fixed order: combos first, then FindBox parameters, then
		/// LoadSettings. LoadSettings sets SelectedIndex on combos that must already hold items.
		/// The wait cursor is restored only after loading finishes.
		/// </summary>
		private bool InitControls() {
			this.Cursor = System.Windows.Input.Cursors.Wait;

			#region ====== 유형
			// Each combo gets the same RecvPayTable list with no extra top item. That keeps a
			// combo's SelectedIndex equal to the deal-type number stored in the configuration.
			FillComboBoxUtil.Fill(this.cmbDealType1, RecvPayTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.NONE, null);
			FillComboBoxUtil.Fill(this.cmbDealType2, RecvPayTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.NONE, null);
			FillComboBoxUtil.Fill(this.cmbDealType3, RecvPayTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.NONE, null);
			FillComboBoxUtil.Fill(this.cmbDealType4, RecvPayTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.NONE, null);
			FillComboBoxUtil.Fill(this.cmbDealType5, RecvPayTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.NONE, null);
			#endregion

			#region ====== 카드, 통장, 어음
			// One parameter object is shared by all five card boxes; the same holds for param2 and
			// paramBank below. Changing a field on it later affects every row at once.
			CreditCardFindWindow.Params param1 = new CreditCardFindWindow.Params("");
			param1.Ocode = GVar.LoginUser.OfficeCode;
			param1.BizMode = BizMode.SALE;
			param1.IsAllowAddNew = true;
			fbCreditCard1.Parms = param1;
			fbCreditCard2.Parms = param1;
			fbCreditCard3.Parms = param1;
			fbCreditCard4.Parms = param1;
			fbCreditCard5.Parms = param1;

			BillnoteFindWindow.Params param2 = new BillnoteFindWindow.Params("");
			param2.Ocode = GVar.LoginUser.OfficeCode;
			param2.BizMode = BizMode.SALE;
			fbBillNote1.Parms = param2;
			fbBillNote2.Parms = param2;
			fbBillNote3.Parms = param2;
			fbBillNote4.Parms = param2;
			fbBillNote5.Parms = param2;

			BankbookFindWindow.Params paramBank = new BankbookFindWindow.Params("");
			paramBank.Ocode = GVar.LoginUser.OfficeCode;
			paramBank.IsAllowAddNew = true;
			fbBankbook1.Parms = paramBank;
			fbBankbook2.Parms = paramBank;
			fbBankbook3.Parms = paramBank;
			fbBankbook4.Parms = paramBank;
			fbBankbook5.Parms = paramBank;
			#endregion

			LoadSettings();
			this.Cursor = System.Windows.Input.Cursors.Arrow;
			return true;
		}

		/// <summary>
		/// For each of the five rows in turn, this reads four keys (deal type, bankbook, card, bill
		/// note), stores them in that row's snapshot fields, and sets the row's combo and box
		/// visibility. It then queries the database for display text for the three stored codes.
		/// The rows differ only in key prefix and controls, and iBank, iCard and sBill carry the
		/// current row's codes into the shared query below.
		/// </summary>
		private void LoadSettings() {
			J3Main.UserControls.FindBox fbBankBook = null;
			J3Main.UserControls.FindBox fbCard = null;
			J3Main.UserControls.FindBox fbBillNote = null;
			int iBank = 0, iCard = 0;
			string sBill = "";
			for (int i = 0; i < 5; i++) {
				if (i == 0) {
					fbBankBook = fbBankbook1;
					fbCard = fbCreditCard1;
					fbBillNote = fbBillNote1;
					// A missing key falls back to "0" for the numeric values and "" for the bill
					// note. A channel never saved therefore loads as deal type 0 with codes 0 and
					// "".
					m_iDealType1 = GMod.ConvertToInt(m_configDB.GetValue("카페24_무통장입금_결제방법_"+ m_iCafe24_Key.ToString(), "0"));
					m_iBankCode1 = GMod.ConvertToInt(m_configDB.GetValue("카페24_무통장입금_통장_" + m_iCafe24_Key.ToString(), "0"));
					m_iCardCode1 = GMod.ConvertToInt(m_configDB.GetValue("카페24_무통장입금_카드_" + m_iCafe24_Key.ToString(), "0"));
					m_sBillCode1 = m_configDB.GetValue("카페24_무통장입금_어음_" + m_iCafe24_Key.ToString(), "");
					iBank = m_iBankCode1;
					iCard = m_iCardCode1;
					sBill = m_sBillCode1;
					// Visibility follows the deal type: 0 hides all three boxes, 1 shows the card
					// box, 2 the bankbook box, and 3 the bill-note box. A stored value outside 0
					// to 3 leaves the boxes as they are.
					cmbDealType1.SelectedIndex = m_iDealType1;
					if (m_iDealType1 == 0) { //현금
						fbBankBook.Visibility = Visibility.Collapsed;
						fbCard.Visibility = Visibility.Collapsed;
						fbBillNote.Visibility = Visibility.Collapsed;

					} else if (m_iDealType1 == 1) { //카드
						fbBankBook.Visibility = Visibility.Collapsed;
						fbCard.Visibility = Visibility.Visible;
						fbBillNote.Visibility = Visibility.Collapsed;

					} else if (m_iDealType1 == 2) { //통장
						fbBankBook.Visibility = Visibility.Visible;
						fbCard.Visibility = Visibility.Collapsed;
						fbBillNote.Visibility = Visibility.Collapsed;

					} else if (m_iDealType1 == 3) { //어음
						fbBankBook.Visibility = Visibility.Collapsed;
						fbCard.Visibility = Visibility.Collapsed;
						fbBillNote.Visibility = Visibility.Visible;
					}
				} else if (i == 1) {
					fbBankBook = fbBankbook2;
					fbCard = fbCreditCard2;
					fbBillNote = fbBillNote2;
					m_iDealType2 = GMod.ConvertToInt(m_configDB.GetValue("카페24_신용카드_결제방법_" + m_iCafe24_Key.ToString(), "0"));
					m_iBankCode2 = GMod.ConvertToInt(m_configDB.GetValue("카페24_신용카드_통장_" + m_iCafe24_Key.ToString(), "0"));
					m_iCardCode2 = GMod.ConvertToInt(m_configDB.GetValue("카페24_신용카드_카드_" + m_iCafe24_Key.ToString(), "0"));
					m_sBillCode2 = m_configDB.GetValue("카페24_신용카드_어음_" + m_iCafe24_Key.ToString(), "");
					iBank = m_iBankCode2;
					iCard = m_iCardCode2;
					sBill = m_sBillCode2;
					cmbDealType2.SelectedIndex = m_iDealType2;
					if (m_iDealType2 == 0) { //현금
						fbBankBook.Visibility = Visibility.Collapsed;
						fbCard.Visibility = Visibility.Collapsed;
						fbBillNote.Visibility = Visibility.Collapsed;

					} else if (m_iDealType2 == 1) { //카드
						fbBankBook.Visibility = Visibility.Collapsed;
						fbCard.Visibility = Visibility.Visible;
						fbBillNote.Visibility = Visibility.Collapsed;

					} else if (m_iDealType2 == 2) { //통장
						fbBankBook.Visibility = Visibility.Visible;
						fbCard.Visibility = Visibility.Collapsed;
						fbBillNote.Visibility = Visibility.Collapsed;

					} else if (m_iDealType2 == 3) { //어음
						fbBankBook.Visibility = Visibility.Collapsed;
						fbCard.Visibility = Visibility.Collapsed;
						fbBillNote.Visibility = Visibility.Visible;
					}
				} else if (i == 2) {
					fbBankBook = fbBankbook3;
					fbCard = fbCreditCard3;
					fbBillNote = fbBillNote3;
					m_iDealType3 = GMod.ConvertToInt(m_configDB.GetValue("카페24_계좌이체_결제방법_" + m_iCafe24_Key.ToString(), "0"));
					m_iBankCode3 = GMod.ConvertToInt(m_configDB.GetValue("카페24_계좌이체_통장_" + m_iCafe24_Key.ToString(), "0"));
					m_iCardCode3 = GMod.ConvertToInt(m_configDB.GetValue("카페24_계좌이체_카드_" + m_iCafe24_Key.ToString(), "0"));
					m_sBillCode3 = m_configDB.GetValue("카페24_계좌이체_어음_" + m_iCafe24_Key.ToString(), "");
					iBank = m_iBankCode3;
					iCard = m_iCardCode3;
					sBill = m_sBillCode3;
					cmbDealType3.SelectedIndex = m_iDealType3;
					if (m_iDealType3 == 0) { //현금
						fbBankBook.Visibility = Visibility.Collapsed;
						fbCard.Visibility = Visibility.Collapsed;
						fbBillNote.Visibility = Visibility.Collapsed;

					} else if (m_iDealType3 == 1) { //카드
						fbBankBook.Visibility = Visibility.Collapsed;
						fbCard.Visibility = Visibility.Visible;
						fbBillNote.Visibility = Visibility.Collapsed;

					} else if (m_iDealType3 == 2) { //통장
						fbBankBook.Visibility = Visibility.Visible;
						fbCard.Visibility = Visibility.Collapsed;
						fbBillNote.Visibility = Visibility.Collapsed;

					} else if (m_iDealType3 == 3) { //어음
						fbBankBook.Visibility = Visibility.Collapsed;
						fbCard.Visibility = Visibility.Collapsed;
						fbBillNote.Visibility = Visibility.Visible;
					}
				} else if (i == 3) {
					fbBankBook = fbBankbook4;
					fbCard = fbCreditCard4;
					fbBillNote = fbBillNote4;
					m_iDealType4 = GMod.ConvertToInt(m_configDB.GetValue("카페24_가상계좌_결제방법_" + m_iCafe24_Key.ToString(), "0"));
					m_iBankCode4 = GMod.ConvertToInt(m_configDB.GetValue("카페24_가상계좌_통장_" + m_iCafe24_Key.ToString(), "0"));
					m_iCardCode4 = GMod.ConvertToInt(m_configDB.GetValue("카페24_가상계좌_카드_" + m_iCafe24_Key.ToString(), "0"));
					m_sBillCode4 = m_configDB.GetValue("카페24_가상계좌_어음_" + m_iCafe24_Key.ToString(), "");
					iBank = m_iBankCode4;
					iCard = m_iCardCode4;
					sBill = m_sBillCode4;
					cmbDealType4.SelectedIndex = m_iDealType4;

					if (m_iDealType4 == 0) { //현금
						fbBankBook.Visibility = Visibility.Collapsed;
						fbCard.Visibility = Visibility.Collapsed;
						fbBillNote.Visibility = Visibility.Collapsed;

					} else if (m_iDealType4 == 1) { //카드
						fbBankBook.Visibility = Visibility.Collapsed;
						fbCard.Visibility = Visibility.Visible;
						fbBillNote.Visibility = Visibility.Collapsed;

					} else if (m_iDealType4 == 2) { //통장
						fbBankBook.Visibility = Visibility.Visible;
						fbCard.Visibility = Visibility.Collapsed;
						fbBillNote.Visibility = Visibility.Collapsed;

					} else if (m_iDealType4 == 3) { //어음
						fbBankBook.Visibility = Visibility.Collapsed;
						fbCard.Visibility = Visibility.Collapsed;
						fbBillNote.Visibility = Visibility.Visible;
					}
				} else if (i == 4) {
					fbBankBook = fbBankbook5;
					fbCard = fbCreditCard5;
					fbBillNote = fbBillNote5;
					m_iDealType5 = GMod.ConvertToInt(m_configDB.GetValue("카페24_휴대폰_결제방법_" + m_iCafe24_Key.ToString(), "0"));
					m_iBankCode5 = GMod.ConvertToInt(m_configDB.GetValue("카페24_휴대폰_통장_" + m_iCafe24_Key.ToString(), "0"));
					m_iCardCode5 = GMod.ConvertToInt(m_configDB.GetValue("카페24_휴대폰_카드_" + m_iCafe24_Key.ToString(), "0"));
					m_sBillCode5 = m_configDB.GetValue("카페24_휴대폰_어음_" + m_iCafe24_Key.ToString(), "");
					iBank = m_iBankCode5;
					iCard = m_iCardCode5;
					sBill = m_sBillCode5;
					cmbDealType5.SelectedIndex = m_iDealType5;
					if (m_iDealType5 == 0) { //현금
						fbBankBook.Visibility = Visibility.Collapsed;
						fbCard.Visibility = Visibility.Collapsed;
						fbBillNote.Visibility = Visibility.Collapsed;

					} else if (m_iDealType5 == 1) { //카드
						fbBankBook.Visibility = Visibility.Collapsed;
						fbCard.Visibility = Visibility.Visible;
						fbBillNote.Visibility = Visibility.Collapsed;

					} else if (m_iDealType5 == 2) { //통장
						fbBankBook.Visibility = Visibility.Visible;
						fbCard.Visibility = Visibility.Collapsed;
						fbBillNote.Visibility = Visibility.Collapsed;

					} else if (m_iDealType5 == 3) { //어음
						fbBankBook.Visibility = Visibility.Collapsed;
						fbCard.Visibility = Visibility.Collapsed;
						fbBillNote.Visibility = Visibility.Visible;
					}
				} else {
					break;
				}
				// Builds one UNION ALL query tagged by part: 0 for the bankbook, 1 for the card, 2
				// for the bill note. Each branch joins on ocode to the cafe24_key row whose code
				// is m_iCafe24_Key, so a record belonging to a different ocode returns no row.
				string sQuery = string.Empty;
				sQuery = " SELECT 0 AS part, nidx AS code, concat(a.name, '(', a.name, ')') AS name";
				sQuery += " FROM bankbook AS a";
				sQuery += " INNER JOIN cafe24_key AS b ON a.ocode=b.ocode";
				sQuery += " WHERE a.nidx=" + iBank.ToString();
				sQuery += "   AND b.code=" + m_iCafe24_Key.ToString();
				sQuery += " UNION ALL";
				sQuery += " SELECT 1 AS part, nidx AS code, concat(a.name, '(', a.name, ')') AS name";
				sQuery += " FROM credit_card AS a";
				sQuery += " INNER JOIN cafe24_key AS b ON a.ocode=b.ocode";
				sQuery += " WHERE a.nidx = " + iCard.ToString();
				sQuery += "   AND b.code=" + m_iCafe24_Key.ToString();
				sQuery += " UNION ALL";
				sQuery += " SELECT 2 AS part, a.code, concat(a.code, '(', a.code, ')') AS name";
				sQuery += " FROM billnote AS a";
				sQuery += " INNER JOIN cafe24_key AS b ON a.ocode=b.ocode";
				// The bill code is the only text value in the query. Backslashes are doubled, then
				// single quotes are doubled, so "A'B" becomes 'A''B'. A null code is treated as
				// "".
				sQuery += " WHERE a.code = '" + (sBill ?? "").Replace("\\", "\\\\").Replace("'", "''") + "'";
				sQuery += "   AND b.code=" + m_iCafe24_Key.ToString();
				DataTable dtInfo = GVar.Db.GetDataTable(sQuery, true, false);
				// A box is filled only when its part returns exactly one row. With zero rows, or
				// more than one, the box keeps whatever it held before, and a null table leaves
				// all three untouched.
				if (dtInfo != null) {
					System.Data.DataRow[] drows1 = dtInfo.Select("part=" + 0.ToString());
					if (drows1.Length == 1) {
						fbBankBook.SetTextCode(drows1[0]["code"].ToString(), drows1[0]["name"].ToString());
					}
					System.Data.DataRow[] drows2 = dtInfo.Select("part=" + 1.ToString());
					if (drows2.Length == 1) {
						fbCard.SetTextCode(drows2[0]["code"].ToString(), drows2[0]["name"].ToString());
					}
					System.Data.DataRow[] drows3 = dtInfo.Select("part=" + 2.ToString());
					if (drows3.Length == 1) {
						fbBillNote.SetTextCode(drows3[0]["code"].ToString(), drows3[0]["name"].ToString());
					}
				}
			}
		}

		/// <summary>
		/// Stops at the first difference. It checks the flag, then for each row the deal-type
		/// index, the bankbook and card codes (converted to int), and the bill code (compared as a
		/// string). All three codes are compared whatever the row's deal type is, so a change in a
		/// hidden box still counts.
		/// </summary>
		private bool IsChanged() {
			if (m_ChangeYn) { return true; }
			if (m_iDealType1 != cmbDealType1.SelectedIndex) { return true; }
			if (m_iBankCode1 != GMod.ConvertToInt(fbBankbook1.Code)) { return true; }
			if (m_iCardCode1 != GMod.ConvertToInt(fbCreditCard1.Code)) { return true; }
			if (m_sBillCode1 != fbBillNote1.Code) { return true; }
			if (m_iDealType2 != cmbDealType2.SelectedIndex) { return true; }
			if (m_iBankCode2 != GMod.ConvertToInt(fbBankbook2.Code)) { return true; }
			if (m_iCardCode2 != GMod.ConvertToInt(fbCreditCard2.Code)) { return true; }
			if (m_sBillCode2 != fbBillNote2.Code) { return true; }
			if (m_iDealType3 != cmbDealType3.SelectedIndex) { return true; }
			if (m_iBankCode3 != GMod.ConvertToInt(fbBankbook3.Code)) { return true; }
			if (m_iCardCode3 != GMod.ConvertToInt(fbCreditCard3.Code)) { return true; }
			if (m_sBillCode3 != fbBillNote3.Code) { return true; }
			if (m_iDealType4 != cmbDealType4.SelectedIndex) { return true; }
			if (m_iBankCode4 != GMod.ConvertToInt(fbBankbook4.Code)) { return true; }
			if (m_iCardCode4 != GMod.ConvertToInt(fbCreditCard4.Code)) { return true; }
			if (m_sBillCode4 != fbBillNote4.Code) { return true; }
			if (m_iDealType5 != cmbDealType5.SelectedIndex) { return true; }
			if (m_iBankCode5 != GMod.ConvertToInt(fbBankbook5.Code)) { return true; }
			if (m_iCardCode5 != GMod.ConvertToInt(fbCreditCard5.Code)) { return true; }
			if (m_sBillCode5 != fbBillNote5.Code) { return true; }
			return false;
		}

		/// <summary>
		/// Returns true for every input, so SaveSettings always goes on to write.
		/// </summary>
		private bool IsValid() {
			return true;
		}

		/// <summary>
		/// For each channel, this always writes the deal-type index. It then writes only the one
		/// code that index selects: 1 writes the card, 2 the bankbook, 3 the bill note, and 0
		/// writes no code. For example, row 1 at index 2 with bankbook code 15 stores "2" and "15",
		/// and leaves the card and bill keys as they were. An empty combo stores "-1", which
		/// LoadSettings later puts back as no selection.
		/// </summary>
		private bool SaveSettings() {
			if ( !IsValid() ) { return false; }

			m_configDB.SetValue("카페24_무통장입금_결제방법_" + m_iCafe24_Key.ToString(), this.cmbDealType1.SelectedIndex.ToString());
			if (this.cmbDealType1.SelectedIndex == 1) {
				m_configDB.SetValue("카페24_무통장입금_카드_" + m_iCafe24_Key.ToString(), this.fbCreditCard1.Code.ToString());
			} else if (this.cmbDealType1.SelectedIndex == 2) {
				m_configDB.SetValue("카페24_무통장입금_통장_" + m_iCafe24_Key.ToString(), this.fbBankbook1.Code.ToString());
			} else if (this.cmbDealType1.SelectedIndex == 3) {
				m_configDB.SetValue("카페24_무통장입금_어음_" + m_iCafe24_Key.ToString(), this.fbBillNote1.Code.ToString());
			}

			m_configDB.SetValue("카페24_신용카드_결제방법_" + m_iCafe24_Key.ToString(), this.cmbDealType2.SelectedIndex.ToString());
			if (this.cmbDealType2.SelectedIndex == 1) {
				m_configDB.SetValue("카페24_신용카드_카드_" + m_iCafe24_Key.ToString(), this.fbCreditCard2.Code.ToString());
			} else if (this.cmbDealType2.SelectedIndex == 2) {
				m_configDB.SetValue("카페24_신용카드_통장_" + m_iCafe24_Key.ToString(), this.fbBankbook2.Code.ToString());
			} else if (this.cmbDealType2.SelectedIndex == 3) {
				m_configDB.SetValue("카페24_신용카드_어음_" + m_iCafe24_Key.ToString(), this.fbBillNote2.Code.ToString());
			}

			m_configDB.SetValue("카페24_계좌이체_결제방법_" + m_iCafe24_Key.ToString(), this.cmbDealType3.SelectedIndex.ToString());
			if (this.cmbDealType3.SelectedIndex == 1) {
				m_configDB.SetValue("카페24_계좌이체_카드_" + m_iCafe24_Key.ToString(), this.fbCreditCard3.Code.ToString());
			} else if (this.cmbDealType3.SelectedIndex == 2) {
				m_configDB.SetValue("카페24_계좌이체_통장_" + m_iCafe24_Key.ToString(), this.fbBankbook3.Code.ToString());
			} else if (this.cmbDealType3.SelectedIndex == 3) {
				m_configDB.SetValue("카페24_계좌이체_어음_" + m_iCafe24_Key.ToString(), this.fbBillNote3.Code.ToString());
			}

			m_configDB.SetValue("카페24_가상계좌_결제방법_" + m_iCafe24_Key.ToString(), this.cmbDealType4.SelectedIndex.ToString());
			if (this.cmbDealType4.SelectedIndex == 1) {
				m_configDB.SetValue("카페24_가상계좌_카드_" + m_iCafe24_Key.ToString(), this.fbCreditCard4.Code.ToString());
			} else if (this.cmbDealType4.SelectedIndex == 2) {
				m_configDB.SetValue("카페24_가상계좌_통장_" + m_iCafe24_Key.ToString(), this.fbBankbook4.Code.ToString());
			} else if (this.cmbDealType4.SelectedIndex == 3) {
				m_configDB.SetValue("카페24_가상계좌_어음_" + m_iCafe24_Key.ToString(), this.fbBillNote4.Code.ToString());
			}

			m_configDB.SetValue("카페24_휴대폰_결제방법_" + m_iCafe24_Key.ToString(), this.cmbDealType5.SelectedIndex.ToString());
			if (this.cmbDealType5.SelectedIndex == 1) {
				m_configDB.SetValue("카페24_휴대폰_카드_" + m_iCafe24_Key.ToString(), this.fbCreditCard5.Code.ToString());
			} else if (this.cmbDealType5.SelectedIndex == 2) {
				m_configDB.SetValue("카페24_휴대폰_통장_" + m_iCafe24_Key.ToString(), this.fbBankbook5.Code.ToString());
			} else if (this.cmbDealType5.SelectedIndex == 3) {
				m_configDB.SetValue("카페24_휴대폰_어음_" + m_iCafe24_Key.ToString(), this.fbBillNote5.Code.ToString());
			}


			return true;
		}

		/// <summary>
		/// One handler serves all five combos and finds its row by the sender's Name. The three new
		/// FindBoxes are fallbacks: if the name matches no case, the visibility changes below go to
		/// these detached boxes rather than to null references.
		/// </summary>
		private void cmbDealType_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
			MjComboBox txtCombo = sender as MjComboBox;
			if (txtCombo == null) return;
			J3Main.UserControls.FindBox fbBankBook = new J3Main.UserControls.FindBox { FindTypes = J3Main.UserControls.FindBox.FindBoxFindType.Bankbook };
			J3Main.UserControls.FindBox fbCard = new J3Main.UserControls.FindBox { FindTypes = J3Main.UserControls.FindBox.FindBoxFindType.CreditCard };
			J3Main.UserControls.FindBox fbBillNote = new J3Main.UserControls.FindBox { FindTypes = J3Main.UserControls.FindBox.FindBoxFindType.BillNote };
			switch (txtCombo.Name.ToString()) {
				case "cmbDealType1":
					fbBankBook = fbBankbook1;
					fbCard = fbCreditCard1;
					fbBillNote = fbBillNote1;
					break;
				case "cmbDealType2":
					fbBankBook = fbBankbook2;
					fbCard = fbCreditCard2;
					fbBillNote = fbBillNote2;
					break;
				case "cmbDealType3":
					fbBankBook = fbBankbook3;
					fbCard = fbCreditCard3;
					fbBillNote = fbBillNote3;
					break;
				case "cmbDealType4":
					fbBankBook = fbBankbook4;
					fbCard = fbCreditCard4;
					fbBillNote = fbBillNote4;
					break;
				case "cmbDealType5":
					fbBankBook = fbBankbook5;
					fbCard = fbCreditCard5;
					fbBillNote = fbBillNote5;
					break;
			}

			// Unlike LoadSettings and SaveSettings, this reads SelectedValue rather than
			// SelectedIndex. Both agree only while each item's value equals its position, 0 to 3,
			// with the same show-one-box mapping. Any other value leaves the visibility unchanged.
			if (GMod.ConvertToInt(txtCombo.SelectedValue) == 0) {
				fbCard.Visibility = Visibility.Collapsed;
				fbBankBook.Visibility = Visibility.Collapsed;
				fbBillNote.Visibility = Visibility.Collapsed;
			} else if (GMod.ConvertToInt(txtCombo.SelectedValue) == 1) {
				fbCard.Visibility = Visibility.Visible;
				fbBankBook.Visibility = Visibility.Collapsed;
				fbBillNote.Visibility = Visibility.Collapsed;
			} else if (GMod.ConvertToInt(txtCombo.SelectedValue) == 2) {
				fbCard.Visibility = Visibility.Collapsed;
				fbBankBook.Visibility = Visibility.Visible;
				fbBillNote.Visibility = Visibility.Collapsed;
			} else if (GMod.ConvertToInt(txtCombo.SelectedValue) == 3) {
				fbCard.Visibility = Visibility.Collapsed;
				fbBankBook.Visibility = Visibility.Collapsed;
				fbBillNote.Visibility = Visibility.Visible;
			}
		}
	}
	
}
