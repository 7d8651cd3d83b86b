/*
 * Edits the options for the shop order sync and manages the customer and product mapping tables
 * shown in its two grids. Window_Loaded fills the office and storehouse combos first, because
 * every find box, storehouse list and per-office config key is derived from the selected office.
 * LoadSettings then fills the controls from GVar.ConfigDB and loads both grids. Plain option edits
 * are written to ConfigDB only when btnSave runs SaveSettings, while grid edits and deletes go to
 * the database at once through UPDATE and DELETE statements. Every edit path sets m_ChangeYn,
 * which is the only state Window_Closing and btnSave consult to decide whether anything changed.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;

namespace J3Main
{
	/// <summary>
	/// SollazoOrderOptionWindow.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class SollazoOrderOptionWindow : Window
	{
		/// <summary>
		/// Built from the same form config in the constructor and not read again by any method
		/// here.
		/// </summary>
		private OptionWindowHelper m_helper;
		private MjLib.IConfigManager m_cfgForm;
		private MjLib.IConfigManager m_cfgGrid_Cust;
		private MjLib.IConfigManager m_cfgGrid_Prod;

		/// <summary>
		/// Backing table for the customer grid. It is replaced on every refresh and keyed on
		/// "code", which lets DeleteCustMain remove rows by key without reloading.
		/// </summary>
		private DataTable m_dtTable_Cust = null;
		/// <summary>
		/// Backing table for the product grid, replaced on every refresh. Unlike the customer side,
		/// DeleteProdMain reloads it rather than removing rows by key.
		/// </summary>
		private DataTable m_dtTable_Prod = null;

		/// <summary>
		/// Single dirty flag for the whole window. It is set by option edits and by successful grid
		/// saves and deletes, and is never cleared, so once set it stays true until the window
		/// closes.
		/// </summary>
		private bool m_ChangeYn = false;

		/// <summary>
		/// Office and storehouse codes read from ConfigDB at load. They are used only to preselect
		/// the combos; after that the combos' SelectedValue is the source of truth.
		/// </summary>
		private int m_iOcode = 0;
		private int m_iScode = 0;

		/// <summary>
		/// Radio buttons for the customer mapping method, in index order. The checked index is what
		/// SaveSettings stores, so reordering this array changes the meaning of saved values.
		/// </summary>
		private RadioButton[] m_CustSync;

		/// <summary>
		/// Column pickers for the quick-search text boxes. Each turns the typed text into a SQL
		/// condition over the columns registered in Window_Loaded.
		/// </summary>
		private MjWpfForms.FindSetupWindow m_FindSetupWindow_Cust = null;
		private MjWpfForms.FindSetupWindow m_FindSetupWindow_Prod = null;

		public SollazoOrderOptionWindow(MjLib.IConfigManager _cfgForm)
		{
			InitializeComponent();

			m_helper = new OptionWindowHelper(_cfgForm);

			m_cfgForm = _cfgForm;
			// Grid layouts and find setups are stored under the form ID plus a fixed suffix, which
			// keeps each grid's layout separate from the form's own config.
			m_cfgGrid_Cust = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_OptionCust");
			m_cfgGrid_Prod = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_OptionProd");
			m_FindSetupWindow_Cust = new MjWpfForms.FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup_Cust", 1));
			m_FindSetupWindow_Prod = new MjWpfForms.FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup_Prod", 1));

			// Order here fixes the index mapping: rdoCustSync1 is index 0 and rdoCustSync2 is
			// index 1.
			m_CustSync = new RadioButton[] { rdoCustSync1, rdoCustSync2 };
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// If the common load step fails, the window closes before any control is filled.
			if (GMod.WindowLoadedCommon(this, m_cfgForm) == false) { Close(); return; }

			//--관할사업장 설정
			m_iOcode = int.Parse(GVar.ConfigDB.GetValue("벨벳_관할사업장", "1").ToString());
			m_iScode = int.Parse(GVar.ConfigDB.GetValue("벨벳_관할창고", "1").ToString());
			// The office combo has to be filled first, because the storehouse list and every find
			// box parameter below read cmbOffice.SelectedValue.
			FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 0), FillComboBoxUtil.TopItemType.NONE, m_iOcode);
			FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(int.Parse(cmbOffice.SelectedValue.ToString())), FillComboBoxUtil.TopItemType.NONE, m_iScode);
			// Non-admin users see the office and storehouse but cannot change them. Because of
			// that, cmbOffice_SelectionChanged only fires for admins.
			if (GVar.LoginUser.IsAdmin == false)
			{
				cmbOffice.IsEnabled = false;
				cmbStoreHouses.IsEnabled = false;
			}

			// A PC-level setting picks which product find window type the filter box opens.
			// GridColumnPname_Validate makes the same choice for in-grid edits.
			if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == false)
			{
				fbProduct.Parms = new ProductFindWindow.Params("") { IsAllowMultiSelect = true, IsMultiQtyView = false };
			}
			else
			{
				fbProduct.Parms = new ProductInformalFindWindow.Params("") { IsAllowMultiSelect = true, IsMultiQtyView = false };
			}
			//--거래처 관련초기화
			CustomersFindWindow.Params pCust = new CustomersFindWindow.Params("") { Ocode = int.Parse(cmbOffice.SelectedValue.ToString()), BizMode = BizMode.SALE };
			fbCustomer.Parms = pCust;
			fbCustSync.Parms = pCust;

			//--계좌 관련초기화
			BankbookFindWindow.Params pBank = new BankbookFindWindow.Params("") { Ocode = int.Parse(cmbOffice.SelectedValue.ToString()) };
			fbAccount.Parms = pBank;
			fbBank.Parms = pBank;
			fbImagine.Parms = pBank;

			//--신용카드 관련 초기화
			CreditCardFindWindow.Params pCard = new CreditCardFindWindow.Params("") { Ocode = int.Parse(cmbOffice.SelectedValue.ToString()), BizMode = BizMode.SALE };
			fbCard.Parms = pCard;

			// The final argument marks whether a column is selected by default. For example,
			// typing text with only the first two columns selected builds a condition over the
			// customer code and the customer name, and LoadRecentSetting can then override the
			// selection with the user's last choice.
			m_FindSetupWindow_Cust.AddA("b.code1", "거래처코드", MjWpfForms.FindSetupWindow.OperatorType.StartsWith, true);
			m_FindSetupWindow_Cust.AddA("b.comp_name", "거래처명", MjWpfForms.FindSetupWindow.OperatorType.LIKE, true);
			m_FindSetupWindow_Cust.AddA("a.mb_id", "회원ID", MjWpfForms.FindSetupWindow.OperatorType.LIKE, false);
			m_FindSetupWindow_Cust.AddA("a.od_name", "회원명", MjWpfForms.FindSetupWindow.OperatorType.LIKE, false);
			m_FindSetupWindow_Cust.LoadRecentSetting();
			// The pickers are owned by this window's owner, not by this window.
			m_FindSetupWindow_Cust.Owner = this.Owner;

			m_FindSetupWindow_Prod.AddA("b.code1", "상품코드", MjWpfForms.FindSetupWindow.OperatorType.StartsWith, true);
			m_FindSetupWindow_Prod.AddA("b.name", "상품명", MjWpfForms.FindSetupWindow.OperatorType.LIKE, true);
			m_FindSetupWindow_Prod.AddA("b.norm", "규격", MjWpfForms.FindSetupWindow.OperatorType.LIKE, false);
			m_FindSetupWindow_Prod.AddA("a.it_id", "쇼핑몰상품코드", MjWpfForms.FindSetupWindow.OperatorType.LIKE, false);
			m_FindSetupWindow_Prod.AddA("a.it_name", "쇼핑몰상품명", MjWpfForms.FindSetupWindow.OperatorType.LIKE, false);
			m_FindSetupWindow_Prod.AddA("a.io_id", "쇼핑몰옵션명", MjWpfForms.FindSetupWindow.OperatorType.LIKE, false);
			m_FindSetupWindow_Prod.LoadRecentSetting();
			m_FindSetupWindow_Prod.Owner = this.Owner;

			// Grid styles must be applied before InitControls loads data into the grids.
			InitSpread();
			InitControls();
		}

		private void InitSpread()
		{
			dataGrid_Cust.SetMjStyle(m_cfgGrid_Cust, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL);
			dataGrid_Prod.SetMjStyle(m_cfgGrid_Prod, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL);
		}

		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// The prompt appears only when closing without a successful save. btnSave sets
			// DialogResult to true, so a saved close skips it. Answering No cancels the close
			// before any cleanup runs.
			if (this.DialogResult != true && IsChanged() == true)
			{
				if (MjLib.MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, "") == MessageBoxResult.No)
				{
					e.Cancel = true;
					return;
				}
			}

			// The picker windows are long-lived and are only closed here. If closing was cancelled
			// above, they stay open for reuse.
			m_FindSetupWindow_Cust.Close();
			m_FindSetupWindow_Prod.Close();

			GMod.WindowClosingCommon(this, m_cfgForm);
			dataGrid_Cust.MjSaveLayout();
			dataGrid_Prod.MjSaveLayout();
		}

		private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// F2 with no modifiers acts as the save button. Handled keeps the key from reaching
			// the focused control.
			if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
			{
				ControlsUtil.PerformClick(btnSave);
				e.Handled = true;
				return;
			}
		}

		private void btnSave_Click(object sender, RoutedEventArgs e)
		{
			// With nothing flagged as changed, the user gets an information message and the window
			// stays open.
			if (IsChanged() == false)
			{
				MjLib.MsgBox.ShowInformation(Properties.Resources.Str00813, "");
				return;
			}

			if (SaveSettings() == false)
			{
				return;
			}

			MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner);
			// Setting DialogResult to true marks the close as saved, which stops Window_Closing
			// from asking about unsaved changes.
			this.DialogResult = true;
		}

		/// <summary>
		/// Always returns true. The wait cursor covers the config reads and both grid queries in
		/// LoadSettings.
		/// </summary>
		private bool InitControls()
		{
			this.Cursor = Cursors.Wait;
			LoadSettings();
			this.Cursor = Cursors.Arrow;
			return true;
		}

		private void LoadSettings()
		{
			int iRadioIndex = 0;
			// An unparseable value, or an index at or beyond the number of radios, leaves the
			// radio state as the XAML defined it.
			if ((int.TryParse(GVar.ConfigDB.GetValue("벨벳_거래처매핑적용방식", "0"), out iRadioIndex) == true) && (iRadioIndex < m_CustSync.Length))
			{
				ControlsUtil.SetRadioButtonCheckedIndex(m_CustSync, iRadioIndex);
			}

			LoadSettings_Sub();
			RefreshSheet_Cust();
			RefreshSheet_Prod();
		}

		/// <summary>
		/// Fills the mapping customer box and the four payment boxes for the currently selected
		/// office. It runs at load and again on every office change, so it overwrites whatever the
		/// boxes held before.
		/// </summary>
		private void LoadSettings_Sub()
		{
			string scCode = string.Empty;
			string scAccount = string.Empty;
			string scBank = string.Empty;
			string scImagine = string.Empty;
			string scCard = string.Empty;
			int iOfficeCode = int.Parse(cmbOffice.SelectedValue.ToString());

			// Keys end in the office code. For example, office 3 reads the key with suffix "_3",
			// so each office keeps its own mapping customer and payment accounts.
			scCode = GVar.ConfigDB.GetValue("벨벳_거래처매핑코드_" + iOfficeCode.ToString(), "");
			if (scCode != "")
			{
				// The stored value is the customer code. The box shows the customer's alias, which
				// is fetched by a scalar query. int.Parse throws if the stored code is not
				// numeric.
				fbCustSync.SetTextCode(scCode, GVar.Db.ExecuteScalar("SELECT comp_alias FROM customers WHERE code = " + int.Parse(scCode).ToString()));
			}
			else
			{
				fbCustSync.ClearTextAndCode();
			}

			// Office 1 has non-empty fallback codes for the four payment boxes. Other offices fall
			// back to empty strings, which clears those boxes below.
			if (iOfficeCode == 1)
			{
				scAccount = GVar.ConfigDB.GetValue("벨벳쇼핑몰계좌이체_" + iOfficeCode.ToString(), "100").ToString();
				scBank = GVar.ConfigDB.GetValue("벨벳쇼핑몰무통장_" + iOfficeCode.ToString(), "47").ToString();
				scImagine = GVar.ConfigDB.GetValue("벨벳쇼핑몰가상계좌_" + iOfficeCode.ToString(), "112").ToString();
				scCard = GVar.ConfigDB.GetValue("벨벳쇼핑몰신용카드_" + iOfficeCode.ToString(), "22").ToString();
			}
			else
			{
				scAccount = GVar.ConfigDB.GetValue("벨벳쇼핑몰계좌이체_" + iOfficeCode.ToString(), "").ToString();
				scBank = GVar.ConfigDB.GetValue("벨벳쇼핑몰무통장_" + iOfficeCode.ToString(), "").ToString();
				scImagine = GVar.ConfigDB.GetValue("벨벳쇼핑몰가상계좌_" + iOfficeCode.ToString(), "").ToString();
				scCard = GVar.ConfigDB.GetValue("벨벳쇼핑몰신용카드_" + iOfficeCode.ToString(), "").ToString();
			}

			if (scAccount != "")
			{
				// Each non-empty code is shown with its bankbook name. An empty code clears the
				// box so that no code from a previous office remains.
				fbAccount.SetTextCode(scAccount, GVar.Db.ExecuteScalar("SELECT name FROM bankbook WHERE nidx = " + int.Parse(scAccount).ToString()));
			}
			else
			{
				fbAccount.ClearTextAndCode();
			}

			if (scBank != "")
			{
				fbBank.SetTextCode(scBank, GVar.Db.ExecuteScalar("SELECT name FROM bankbook WHERE nidx = " + int.Parse(scBank).ToString()));
			}
			else
			{
				fbBank.ClearTextAndCode();
			}

			if (scImagine != "")
			{
				fbImagine.SetTextCode(scImagine, GVar.Db.ExecuteScalar("SELECT name FROM bankbook WHERE nidx = " + int.Parse(scImagine).ToString()));
			}
			else
			{
				fbImagine.ClearTextAndCode();
			}
			if (scCard != "")
			{
				// Card codes look up names in the credit card table instead of the bankbook table.
				fbCard.SetTextCode(scCard, GVar.Db.ExecuteScalar("SELECT name FROM credit_card WHERE nidx = " + int.Parse(scCard).ToString()));
			}
			else
			{
				fbCard.ClearTextAndCode();
			}
		}

		/// <summary>
		/// Reports only the dirty flag. No control values are compared.
		/// </summary>
		private bool IsChanged()
		{
			if (m_ChangeYn == true) return true;

			return false;
		}

		private bool IsValid()
		{
			return true;
		}

		/// <summary>
		/// The four payment keys and the mapping customer key use the office selected at save time.
		/// Only that office's values are written, and the values are the ones LoadSettings_Sub
		/// loaded for it, plus any later edits.
		/// </summary>
		private bool SaveSettings()
		{
			if (IsValid() == false) return false;

			GVar.ConfigDB.SetValue("벨벳_거래처매핑적용방식", ControlsUtil.GetRadioButtonCheckedIndex(m_CustSync).ToString());
			GVar.ConfigDB.SetValue("벨벳_관할사업장", cmbOffice.SelectedValue.ToString());
			GVar.ConfigDB.SetValue("벨벳_관할창고", cmbStoreHouses.SelectedValue.ToString());
			// An empty box stores an empty code. On the next load that clears the box instead of
			// applying office 1's fallbacks.
			GVar.ConfigDB.SetValue("벨벳_거래처매핑코드_" + int.Parse(cmbOffice.SelectedValue.ToString()).ToString(), fbCustSync.Code);
			GVar.ConfigDB.SetValue("벨벳쇼핑몰계좌이체_" + int.Parse(cmbOffice.SelectedValue.ToString()).ToString(), fbAccount.Code);
			GVar.ConfigDB.SetValue("벨벳쇼핑몰무통장_" + int.Parse(cmbOffice.SelectedValue.ToString()).ToString(), fbBank.Code);
			GVar.ConfigDB.SetValue("벨벳쇼핑몰가상계좌_" + int.Parse(cmbOffice.SelectedValue.ToString()).ToString(), fbImagine.Code);
			GVar.ConfigDB.SetValue("벨벳쇼핑몰신용카드_" + int.Parse(cmbOffice.SelectedValue.ToString()).ToString(), fbCard.Code);
			return true;
		}

		private void RefreshSheet_Cust()
		{
			string sSQL = GetSqlSelect_Cust();
			string sSqlWhere = string.Empty;

			// The quick-search condition is added only when there is text and at least one picker
			// column is selected.
			if (txtFindCust.Text != string.Empty && m_FindSetupWindow_Cust.SelCount() > 0) sSqlWhere += " AND (" + m_FindSetupWindow_Cust.GetSQL(txtFindCust.Text) + ")";

			if (fbCustomer.Code != "")
			{
				// Each condition starts with " AND " so they can be chained. The code goes in
				// unquoted, so it has to be numeric.
				sSqlWhere += string.Format(" AND a.ccode = {0}", fbCustomer.Code);
			}

			// Substring(4) drops the leading " AND". For example, " AND a.ccode = 7" becomes "
			// WHERE a.ccode = 7".
			if (sSqlWhere != string.Empty) sSQL += " WHERE" + sSqlWhere.Substring(4);

			sSQL += " ORDER BY a.od_name";

			// The previous table is disposed before the new one replaces it as the grid source.
			if (m_dtTable_Cust != null) m_dtTable_Cust.Dispose();
			m_dtTable_Cust = GVar.Db.GetDataTable(sSQL);

			// A primary key on "code" is what DeleteCustMain relies on to remove rows from the
			// table by key.
			GVar.Db.CreateTablePrimaryKey(m_dtTable_Cust, "code");

			dataGrid_Cust.ItemsSource = m_dtTable_Cust;
		}

		private string GetSqlSelect_Cust()
		{
			string sSQL = string.Empty;

			// Inner join, so mapping rows whose customer code matches no customer are not listed.
			sSQL = @"SELECT a.code, a.ccode, a.mb_id, a.od_name, b.code1, b.comp_name"
								+ @" FROM sollazosync_cust AS a"
								+ @" INNER JOIN customers AS b ON a.ccode = b.code";

			return sSQL;
		}

		/// <summary>
		/// Picking or clearing a customer in the filter box reloads the grid with the new filter.
		/// </summary>
		private void fbCustomer_AfterFind(object sender, bool succ)
		{
			this.Cursor = Cursors.Wait;
			RefreshSheet_Cust();
			this.Cursor = Cursors.Arrow;
		}

		private void RefreshSheet_Prod()
		{
			string sSQL = GetSqlSelect_Prod();
			string sSqlWhere = string.Empty;

			if (txtFindProd.Text != string.Empty && m_FindSetupWindow_Prod.SelCount() > 0) sSqlWhere += " AND (" + m_FindSetupWindow_Prod.GetSQL(txtFindProd.Text) + ")";

			if (fbProduct.Code != "")
			{
				sSqlWhere += string.Format(" AND a.pcode = {0}", fbProduct.Code);
			}

			if (sSqlWhere != string.Empty) sSQL += " WHERE" + sSqlWhere.Substring(4);

			// Rows are ordered by the shop's product name, not by the internal product name.
			sSQL += " ORDER BY a.it_name";

			if (m_dtTable_Prod != null) m_dtTable_Prod.Dispose();
			m_dtTable_Prod = GVar.Db.GetDataTable(sSQL);

			// Keyed on "code" like the customer table, although product deletes reload instead of
			// removing by key.
			GVar.Db.CreateTablePrimaryKey(m_dtTable_Prod, "code");

			dataGrid_Prod.ItemsSource = m_dtTable_Prod;
		}

		private string GetSqlSelect_Prod()
		{
			string sSQL = string.Empty;

			// The internal product name is aliased to pname_real. That column is the one edited in
			// the grid, and DataView_Prod_CellValueChanged watches it.
			sSQL = @"SELECT a.code, a.it_id, a.it_name, a.io_id, a.pcode, b.code1, b.name AS pname_real, b.norm, b.unit"
						 + @" FROM sollazosync_prod AS a"
						 + @" INNER JOIN product_m AS b ON a.pcode = b.code";

			return sSQL;
		}

		private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// No removed items means the change came from the initial fill and not from the user,
			// so nothing is reloaded or flagged.
			if (e.RemovedItems.Count == 0) return;

			// The storehouse list is rebuilt for the new office with nothing preselected.
			FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(int.Parse(cmbOffice.SelectedValue.ToString())), FillComboBoxUtil.TopItemType.NONE, null);

			// The mapping customer, account and card find boxes follow the selected branch.
			fbCustSync.Parms = new CustomersFindWindow.Params("") { Ocode = int.Parse(cmbOffice.SelectedValue.ToString()), BizMode = BizMode.SALE };
			BankbookFindWindow.Params pBank = new BankbookFindWindow.Params("") { Ocode = int.Parse(cmbOffice.SelectedValue.ToString()) };
			fbAccount.Parms = pBank;
			fbBank.Parms = pBank;
			fbImagine.Parms = pBank;
			fbCard.Parms = new CreditCardFindWindow.Params("") { Ocode = int.Parse(cmbOffice.SelectedValue.ToString()), BizMode = BizMode.SALE };

			// Reloads the mapping customer and payment boxes from the new office's keys, replacing
			// their current contents.
			LoadSettings_Sub();
			m_ChangeYn = true;
		}

		private void cmbStoreHouses_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Ignores the selection set by a refill, including the one done in
			// cmbOffice_SelectionChanged.
			if (e.RemovedItems.Count == 0) return;
			m_ChangeYn = true;
		}

		/// <summary>
		/// Any find result, successful or not, flags the options as changed.
		/// </summary>
		private void fbCustSync_AfterFind(object sender, bool succ)
		{
			m_ChangeYn = true;
		}

		private void fbAccount_AfterFind(object sender, bool succ)
		{
			m_ChangeYn = true;
		}

		private void fbBank_AfterFind(object sender, bool succ)
		{
			m_ChangeYn = true;
		}

		private void fbImagine_AfterFind(object sender, bool succ)
		{
			m_ChangeYn = true;
		}

		private void fbCard_AfterFind(object sender, bool succ)
		{
			m_ChangeYn = true;
		}

		private void rdoCustSync_Click(object sender, RoutedEventArgs e)
		{
			m_ChangeYn = true;
		}

		/// <summary>
		/// Enter runs the quick search. Handled stops Enter from also reaching other handlers.
		/// </summary>
		private void txtFindCust_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				this.Cursor = Cursors.Wait;
				RefreshSheet_Cust();
				this.Cursor = Cursors.Arrow;
				e.Handled = true;
			}
		}

		private void btnFindSetupCust_Click(object sender, RoutedEventArgs e)
		{
			m_FindSetupWindow_Cust.ShowDialog(btnFindSetupCust, HorizontalAlignment.Center);
		}

		private void txtFindProd_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				this.Cursor = Cursors.Wait;
				RefreshSheet_Prod();
				this.Cursor = Cursors.Arrow;
				e.Handled = true;
			}
		}

		private void btnFindSetupProd_Click(object sender, RoutedEventArgs e)
		{
			m_FindSetupWindow_Prod.ShowDialog(btnFindSetupProd, HorizontalAlignment.Center);
		}

		/// <summary>
		/// Only rows compared against the table's last row get a custom result, and the sign flips
		/// with the sort direction. For example, with 5 rows icount is 4, and comparing list index
		/// 4 to index 2 in ascending order returns 1. Every other pair falls back to the grid's
		/// default comparison because Handled is reset to false.
		/// </summary>
		private void dataGrid_Cust_CustomColumnSort(object sender, DevExpress.Xpf.Grid.CustomColumnSortEventArgs e)
		{
			int icount = m_dtTable_Cust.Rows.Count - 1;
			e.Handled = true;
			if (e.ListSourceRowIndex1 == icount)
			{
				e.Result = (e.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending) ? 1 : -1;
				return;
			}

			if (e.ListSourceRowIndex2 == icount)
			{
				e.Result = (e.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending) ? -1 : 1;
				return;
			}

			e.Handled = false;
		}

		/// <summary>
		/// Opens the customer find window seeded with the typed text. On a pick, it writes the name
		/// into the editor and the customer code and number into the row, so RecSave_Cust later
		/// reads the new ccode from the table.
		/// </summary>
		private void GridColumnCname_Validate1(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
		{
			CustomersFindWindow.Params p = new CustomersFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString())
			{
				IsAllowAddNew = true,
				IsAllowMultiSelect = false,
				BizMode = BizMode.SALE,
				Ocode = int.Parse(cmbOffice.SelectedValue.ToString())
			};
			DataRow item = CustomersTable.ShowFindWindow(new CustomersTable.DataFind(), p, Window.GetWindow(this));
			if (item != null)
			{
				dataGrid_Cust.View.ActiveEditor.EditValue = item["comp_name"];
				dataGrid_Cust.SetFocusedRowCellValue("ccode", item["code"]);
				dataGrid_Cust.SetFocusedRowCellValue("code1", item["code1"]);
			}
			else
			{
				// With no pick, the edit is dropped. If Enter triggered the validation, focus
				// stays on the same cell.
				dataGrid_Cust.View.HideEditor();
				if (dataGrid_Cust.IsEnterKeyPressed == true)
				{
					dataGrid_Cust.StayCurrentCell(e);
				}
			}

		}

		/// <summary>
		/// On Enter in the customer name column, when both the cell and the editor are empty, the
		/// editor value is set to 1 and then back to empty. The editor therefore sees a value
		/// change even though the text was already empty.
		/// </summary>
		private void DataView_Cust_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key != Key.Return) return;

			string[] arrsText = { "comp_name" };
			if (arrsText.Contains(dataGrid_Cust.CurrentColumn.FieldName) == false) return;

			string stext1 = string.Empty;
			string stext2 = string.Empty;

			if (dataGrid_Cust.GetFocusedValue() != null) stext1 = dataGrid_Cust.GetFocusedValue().ToString();
			if (dataGrid_Cust.View.ActiveEditor != null && dataGrid_Cust.View.ActiveEditor.EditValue != null) stext2 = dataGrid_Cust.View.ActiveEditor.EditValue.ToString();

			if (stext1 == string.Empty && stext2 == string.Empty)
			{
				if (dataGrid_Cust.View.ActiveEditor != null)
				{
					dataGrid_Cust.View.ActiveEditor.EditValue = 1;
					dataGrid_Cust.View.ActiveEditor.EditValue = string.Empty;
				}
			}
		}

		private void DataView_Cust_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
		{
			// Reference comparison on boxed values. Only edits to the customer name column go on
			// to save.
			if (e.OldValue == e.Value) return;

			string sFieldname = e.Column.FieldName;
			if (sFieldname != "comp_name") return;

			var slistrow = dataGrid_Cust.GetRow(e.RowHandle);

			// The row handle is converted to its index in the data table, so saving reads the
			// right DataRow even when the grid is sorted or filtered.
			if (RecSave_Cust(dataGrid_Cust.GetListIndexByRowHandle(e.RowHandle)) == true)
			{
				MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this);
				DataView_Cust.MoveNextRow();
				dataGrid_Cust.View.Focus();
				return;
			}

			// On failure the grid is reloaded from the database, which discards the in-grid edit.
			MjWpfForms.FloatMsg.Show("매핑정보 수정이 실패하였습니다.", this);
			this.Cursor = Cursors.Wait;
			RefreshSheet_Cust();
			this.Cursor = Cursors.Arrow;
		}

		/// <summary>
		/// Writes only the row's customer code, which the find window set in
		/// GridColumnCname_Validate1. A negative result from the silent execute counts as failure.
		/// </summary>
		private bool RecSave_Cust(int _iRow)
		{
			string sSQL = string.Empty;
			DataRow dr = m_dtTable_Cust.Rows[_iRow];

			sSQL = "UPDATE sollazosync_cust SET";
			sSQL += " ccode = " + dr["ccode"]?.ToString();
			sSQL += " WHERE ";
			sSQL += " code = " + dr["code"]?.ToString();
			if (GVar.Db.ExecuteNonQuerySilent(sSQL) < 0)
			{
				return false;
			}
			// Saving a mapping also marks the window dirty, so closing afterwards without pressing
			// save still brings up the unsaved prompt.
			m_ChangeYn = true;
			return true;
		}

		/// <summary>
		/// Requires at least one selected row. The confirmation and the deletes happen in
		/// DeleteCustMain.
		/// </summary>
		private void btnDel_Click(object sender, RoutedEventArgs e)
		{
			if (dataGrid_Cust.SelectedItems.Count == 0)
			{
				MessageBox.Show("삭제할 매핑자료를 선택하여 주십시오!", Properties.Resources.Str01055);
				return;
			}

			this.Cursor = Cursors.Wait;
			DeleteCustMain();
			this.Cursor = Cursors.Arrow;
			dataGrid_Cust.View.Focus();
		}

		/// <summary>
		/// Deletes selected mappings one at a time and stops at the first failure. Rows already
		/// deleted in the database are then removed from the table by key, which avoids a full
		/// reload.
		/// </summary>
		private bool DeleteCustMain()
		{
			bool bResult = true;
			string sList = string.Empty;
			string sRecords = string.Empty;

			if (MjLib.MsgBox.ShowYesNo("정말 매핑된 자료를 삭제하시겠습니까?", "매핑 삭제") == MessageBoxResult.No) return false;

			double dMaxStep = double.Parse(dataGrid_Cust.SelectedItems.Count.ToString());
			MjWpfForms.ProgressDialog dlg_progr = new MjWpfForms.ProgressDialog();
			// The progress maximum is the number of selected rows, and each row advances it by one
			// before its delete runs.
			dlg_progr.Show(this.Owner, "매핑삭제중...", dMaxStep);

			foreach (var item in dataGrid_Cust.SelectedItems)
			{
				sRecords = ((DataRowView)item).Row["code"].ToString();
				dlg_progr.Increase();

				if (DelCust(sRecords) == false)
				{
					this.Cursor = Cursors.Arrow;
					dlg_progr.Close();
					bResult = false;
					break;
				}
				else
				{
					// Successful codes are collected as a comma-prefixed list. For example, codes
					// 12 and 15 give ",12,15".
					sList += string.Format(",{0}", sRecords);
				}
			}
			dlg_progr.Close();

			if (sList != string.Empty)
			{
				// Dropping the leading comma and splitting gives {"12", "15"}. Each code is then
				// removed from the keyed table, including after a failure stopped the loop.
				string[] ssValues = sList.Substring(1).Split(',');
				dlg_progr = new MjWpfForms.ProgressDialog();
				dlg_progr.Show(this.Owner, "거래처매핑 그리드에 적용중..", double.Parse(ssValues.Length.ToString()));
				for (int i = 0; i < ssValues.Length; i++)
				{
					dlg_progr.Increase();
					GVar.Db.DataRowDelete(m_dtTable_Cust, ssValues[i]);
				}
				dlg_progr.Close();
			}

			// The success message is shown only when every selected row was deleted.
			if (bResult == true)
			{
				MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this);
			}

			return bResult;
		}

		/// <summary>
		/// Deletes one customer mapping by code. The code is placed unquoted into the statement.
		/// </summary>
		private bool DelCust(string _scode)
		{
			string sSQL = string.Empty;

			sSQL = "DELETE FROM";
			sSQL += " sollazosync_cust";
			sSQL += " WHERE";
			sSQL += " code = " + _scode;
			if (GVar.Db.ExecuteNonQuerySilent(sSQL) < 0)
			{
				return false;
			}
			m_ChangeYn = true;
			return true;
		}

		/// <summary>
		/// When the grid gains focus and has rows, an editor opens on the current cell so typing
		/// goes straight into it.
		/// </summary>
		private void DataView_Cust_GotFocus(object sender, RoutedEventArgs e)
		{
			if (m_dtTable_Cust != null && m_dtTable_Cust.Rows.Count >= 1 && DataView_Cust.ActiveEditor == null) DataView_Cust.ShowEditor();
		}

		private void DataView_Cust_ShownEditor(object sender, DevExpress.Xpf.Grid.EditorEventArgs e)
		{
			var gridRow = (DataRowView)e.Row;

			// SelectAll is queued on the dispatcher, so it runs after the editor has finished
			// showing and the typed text replaces the whole value.
			this.Dispatcher.BeginInvoke(new Action(() =>
			{
				e.Editor.SelectAll();
			}));
		}

		/// <summary>
		/// Picking or clearing a product in the filter box reloads the product grid.
		/// </summary>
		private void fbProduct_AfterFind(object sender, bool succ)
		{
			this.Cursor = Cursors.Wait;
			RefreshSheet_Prod();
			this.Cursor = Cursors.Arrow;
		}

		/// <summary>
		/// Same pairing logic as the customer sort, applied to the product table's last row.
		/// </summary>
		private void dataGrid_Prod_CustomColumnSort(object sender, DevExpress.Xpf.Grid.CustomColumnSortEventArgs e)
		{
			int icount = m_dtTable_Prod.Rows.Count - 1;
			e.Handled = true;
			if (e.ListSourceRowIndex1 == icount)
			{
				e.Result = (e.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending) ? 1 : -1;
				return;
			}

			if (e.ListSourceRowIndex2 == icount)
			{
				e.Result = (e.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending) ? -1 : 1;
				return;
			}

			e.Handled = false;
		}

		/// <summary>
		/// The PC setting picks the same find window type as the filter box. Both branches look up
		/// products the same way, search by barcode, and on a pick write the name into the editor
		/// and the product code and number into the row.
		/// </summary>
		private void GridColumnPname_Validate(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
		{
			if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == false)
			{
				ProductFindWindow.Params p = new ProductFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString())
				{
					IsShowBoxData = false,
					IsGetByBarCode = true,
					IsAllowMultiSelect = false,
					Ocode = int.Parse(cmbOffice.SelectedValue.ToString())
				};
				DataRow item = ProductTable.ShowFindWindow(new ProductTable.DataFind(), p, Window.GetWindow(this));
				if (item != null)
				{
					dataGrid_Prod.View.ActiveEditor.EditValue = item["name"];
					dataGrid_Prod.SetFocusedRowCellValue("pcode", item["code"]);
					dataGrid_Prod.SetFocusedRowCellValue("code1", item["code1"]);
				}
				else
				{
					dataGrid_Prod.View.HideEditor();
					if (dataGrid_Prod.IsEnterKeyPressed == true)
					{
						dataGrid_Prod.StayCurrentCell(e);
					}
				}
			}
			else
			{
				ProductInformalFindWindow.Params p = new ProductInformalFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString())
				{
					IsShowBoxData = false,
					IsGetByBarCode = true,
					IsAllowMultiSelect = false,
					Ocode = int.Parse(cmbOffice.SelectedValue.ToString())
				};
				DataRow item = ProductTable.ShowFindWindow(new ProductTable.DataFind(), p, Window.GetWindow(this));
				if (item != null)
				{
					dataGrid_Prod.View.ActiveEditor.EditValue = item["name"];
					dataGrid_Prod.SetFocusedRowCellValue("pcode", item["code"]);
					dataGrid_Prod.SetFocusedRowCellValue("code1", item["code1"]);
				}
				else
				{
					dataGrid_Prod.View.HideEditor();
					if (dataGrid_Prod.IsEnterKeyPressed == true)
					{
						dataGrid_Prod.StayCurrentCell(e);
					}
				}
			}
		}

		/// <summary>
		/// Same empty-Enter handling as the customer grid, applied to the pname_real column.
		/// </summary>
		private void DataView_Prod_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key != Key.Return) return;

			string[] arrsText = { "pname_real" };
			if (arrsText.Contains(dataGrid_Prod.CurrentColumn.FieldName) == false) return;

			string stext1 = string.Empty;
			string stext2 = string.Empty;

			if (dataGrid_Prod.GetFocusedValue() != null) stext1 = dataGrid_Prod.GetFocusedValue().ToString();
			if (dataGrid_Prod.View.ActiveEditor != null && dataGrid_Prod.View.ActiveEditor.EditValue != null) stext2 = dataGrid_Prod.View.ActiveEditor.EditValue.ToString();

			if (stext1 == string.Empty && stext2 == string.Empty)
			{
				if (dataGrid_Prod.View.ActiveEditor != null)
				{
					dataGrid_Prod.View.ActiveEditor.EditValue = 1;
					dataGrid_Prod.View.ActiveEditor.EditValue = string.Empty;
				}
			}
		}

		/// <summary>
		/// Only edits to pname_real save. The product code that RecSave_Prod writes was placed in
		/// the row by GridColumnPname_Validate.
		/// </summary>
		private void DataView_Prod_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
		{
			if (e.OldValue == e.Value) return;

			string sFieldname = e.Column.FieldName;
			if (sFieldname != "pname_real") return;

			var slistrow = dataGrid_Prod.GetRow(e.RowHandle);

			if (RecSave_Prod(dataGrid_Prod.GetListIndexByRowHandle(e.RowHandle)) == true)
			{
				MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this);
				DataView_Prod.MoveNextRow();
				dataGrid_Prod.View.Focus();
				return;
			}

			MjWpfForms.FloatMsg.Show("매핑정보 수정이 실패하였습니다.", this);
			this.Cursor = Cursors.Wait;
			RefreshSheet_Prod();
			this.Cursor = Cursors.Arrow;
		}

		/// <summary>
		/// Writes only the product code for the row at the given data table index. A negative
		/// result means failure, and the dirty flag is left as it was.
		/// </summary>
		private bool RecSave_Prod(int _iRow)
		{
			string sSQL = string.Empty;
			DataRow dr = m_dtTable_Prod.Rows[_iRow];

			sSQL = "UPDATE sollazosync_prod SET";
			sSQL += " pcode = " + dr["pcode"]?.ToString();
			sSQL += " WHERE ";
			sSQL += " code = " + dr["code"]?.ToString();
			if (GVar.Db.ExecuteNonQuerySilent(sSQL) < 0)
			{
				return false;
			}
			m_ChangeYn = true;
			return true;
		}

		private void DataView_Prod_GotFocus(object sender, RoutedEventArgs e)
		{
			if (m_dtTable_Prod != null && m_dtTable_Prod.Rows.Count >= 1 && DataView_Prod.ActiveEditor == null) DataView_Prod.ShowEditor();
		}

		private void DataView_Prod_ShownEditor(object sender, DevExpress.Xpf.Grid.EditorEventArgs e)
		{
			var gridRow = (DataRowView)e.Row;

			this.Dispatcher.BeginInvoke(new Action(() =>
			{
				e.Editor.SelectAll();
			}));
		}

		private void btnDel_Prod_Click(object sender, RoutedEventArgs e)
		{
			if (dataGrid_Prod.SelectedItems.Count == 0)
			{
				MessageBox.Show("삭제할 매핑자료를 선택하여 주십시오!", Properties.Resources.Str01055);
				return;
			}

			this.Cursor = Cursors.Wait;
			DeleteProdMain();
			this.Cursor = Cursors.Arrow;
			dataGrid_Prod.View.Focus();
		}

		/// <summary>
		/// Deletes selected product mappings one at a time and stops at the first failure. The grid
		/// is reloaded from the database only when every delete succeeded.
		/// </summary>
		private bool DeleteProdMain()
		{
			bool bResult = true;
			string sRecords = string.Empty;

			if (MjLib.MsgBox.ShowYesNo("정말 매핑된 상품자료를 삭제하시겠습니까?", "매핑 삭제") == MessageBoxResult.No) return false;

			double dMaxStep = double.Parse(dataGrid_Prod.SelectedItems.Count.ToString());
			MjWpfForms.ProgressDialog dlg_progr = new MjWpfForms.ProgressDialog();
			dlg_progr.Show(this.Owner, "매핑삭제중...", dMaxStep);

			foreach (var item in dataGrid_Prod.SelectedItems)
			{
				sRecords = ((DataRowView)item).Row["code"].ToString();
				dlg_progr.Increase();

				if (Del_Prod(sRecords) == false)
				{
					this.Cursor = Cursors.Arrow;
					dlg_progr.Close();
					bResult = false;
					break;
				}
			}
			dlg_progr.Close();

			if (bResult == true)
			{
				MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this);
				RefreshSheet_Prod();
			}

			return bResult;
		}

		/// <summary>
		/// Deletes one product mapping by code. On success it marks the window dirty, like the
		/// other grid writes.
		/// </summary>
		private bool Del_Prod(string _code)
		{
			string sSQL = string.Empty;

			sSQL = "DELETE FROM";
			sSQL += " sollazosync_prod";
			sSQL += " WHERE";
			sSQL += " code = " + _code;
			if (GVar.Db.ExecuteNonQuerySilent(sSQL) < 0)
			{
				return false;
			}
			m_ChangeYn = true;
			return true;

		}
	}
}
