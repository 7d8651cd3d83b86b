using DevExpress.Xpf.Editors;
using J3Main.BaseClasses;
using J3Main.Modules;
using MjLib;
using MjWpfControls;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;

namespace J3Main
{
	public partial class SaleSaveUC2 : MdiChildCommon
	{
		private enum TaxIssuedType
		{
			NONE,
			PART_ISSUED,
			ALL_ISSUED
		}

		/// <summary>
		/// Parameter holder whose constructor sets -1 for both index values, zero for the customer
		/// code and empty strings for the text values, so a new instance never carries null
		/// strings.
		/// </summary>
		public class Params
		{
			public int MasterIdx
			{
				get;
				set;
			}
			public int ActiveDetailSeq
			{
				get;
				set;
			}
			public string DealYearMonth
			{
				get;
				set;
			}
			public int CustomerCode
			{
				get;
				set;
			}
			public string CustomerName
			{
				get;
				set;
			}
			public Params()
			{
				MasterIdx = -1;
				ActiveDetailSeq = -1;
				DealYearMonth = string.Empty;
				CustomerCode = 0;
				CustomerName = string.Empty;
			}
		}

		/// <summary>
		/// Consignee column names kept in one shared read-only array so every instance uses the
		/// same list.
		/// </summary>
		private static readonly string[] ShippingCopyFields = new string[]
		{
			"consignee_name",
			"consignee_zipcode",
			"consignee_addr_m",
			"consignee_addr_d",
			"consignee_telno",
			"consignee_hpno"
		};

	}

	[DesignTimeVisible(false)]
	public partial class StockFinalOptionWindow : Window
	{
		private IConfigManager m_cfgForm;

		private MjDataGrid m_Grid;

		private bool isCheckedProdFilterByOffice;

		private bool isCheckedProdCategoryFilterByOffice;

		private bool isCheckedProdEdit;

		private bool isCheckedMultyPrice;

		/// <summary>
		/// Set by the option handlers, cleared on save and read in Window_Closing to decide whether
		/// to ask before discarding changes.
		/// </summary>
		private bool isModified;

		private OptionWindowHelper m_helper;

		private DataTable m_storehousesLoadplaceTable;

		/// <summary>
		/// The grid is kept so the office filter handlers can clear its rows, and the helper is
		/// built over the same config manager that the storehouse selection is written to directly.
		/// </summary>
		public StockFinalOptionWindow(MjDataGrid grid, IConfigManager cfgForm)
		{
			InitializeComponent();
			m_Grid = grid;
			m_cfgForm = cfgForm;
			Title = Title + "(" + Properties.Resources.Str12002 + ")";
			chkProdFilterByOffice.Content = chkProdFilterByOffice.Content?.ToString() + "\n(" + Properties.Resources.Str12001 + ")";
			chkProdCategoryFilterByOffice.Content = chkProdCategoryFilterByOffice.Content?.ToString() + "\n(" + Properties.Resources.Str12001 + ")";
			m_helper = new OptionWindowHelper(m_cfgForm);
		}

		/// <summary>
		/// Each office filter checkbox is loaded from its stored setting only when the matching
		/// global ConfigDB flag is true; otherwise it is disabled and forced unchecked, and its
		/// stored value is left untouched.
		/// </summary>
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			if (bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품만검색", "False")))
			{
				m_helper.LoadSettingCheckBox(chkProdFilterByOffice, "최종재고현황_사업장별지정상품만검색", true, null);
			}
			else
			{
				chkProdFilterByOffice.IsEnabled = false;
				chkProdFilterByOffice.IsChecked = false;
			}

			if (bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품소분류만검색", "False")))
			{
				m_helper.LoadSettingCheckBox(chkProdCategoryFilterByOffice, "최종재고현황_사업장별지정상품소분류만검색", true, null);
			}
			else
			{
				chkProdCategoryFilterByOffice.IsEnabled = false;
				chkProdCategoryFilterByOffice.IsChecked = false;
			}

			m_helper.LoadSettingCheckBox(chkNoProdEdit, "최종재고현황_상품수정설명", false, null);
			m_helper.LoadSettingCheckBox(chkNoMultyPrice, "최종재고현황_다중단가컬럼생략", false, null);
			m_helper.LoadSettingCheckBox(chkFinalExitView, "최종재고현황_최종출고일표기", false, null);

			// Box recalculation can only be changed when box use is enabled, but its stored value
			// is still loaded so it keeps showing.
			chkReCalNewBox.IsEnabled = GVar.IsBoxUse;
			m_helper.LoadSettingCheckBox(chkReCalNewBox, "최종재고현황_박스수량재계산", false, null);

			m_helper.LoadSettingCheckBox(chkIODate, "최종재고현황_수불화면일자변경", false, null);
			// The date combo's enabled state follows the checkbox, so the checkbox must be loaded
			// before this line.
			cmbIODate.IsEnabled = chkIODate.IsChecked == true;
			m_helper.LoadSettingComboBoxIndex(cmbIODate, "최종재고현황_수불화면일자", "0", null);

			m_helper.LoadSettingCheckBox(chkLoadplaceColumnVisible, "최종재고현황_적재위치칼럼표시", false, null);
			// The storehouse list has to be bound to the combo before the saved codes are applied,
			// because the codes are matched against the bound "code" column.
			m_storehousesLoadplaceTable = LoadStoreHouses();
			InitChkListBoxLoadplace(m_storehousesLoadplaceTable);
			cmbLoadplaceColumns.IsEnabled = chkLoadplaceColumnVisible.IsChecked == true;
			SetSelectedStorehousesLoadplace(m_cfgForm.GetValue("최종재고현황_적재위치표시창고", ""));
		}

		/// <summary>
		/// The prompt appears only when the window was not closed by a successful save and
		/// something changed; answering No cancels the close and keeps the storehouse table alive.
		/// </summary>
		private void Window_Closing(object sender, CancelEventArgs e)
		{
			if (DialogResult != true && isModified && MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, GMod.GetApplicationProductName(), false) == MessageBoxResult.No)
			{
				e.Cancel = true;
				return;
			}

			if (m_storehousesLoadplaceTable != null)
			{
				m_storehousesLoadplaceTable.Dispose();
			}
			m_storehousesLoadplaceTable = null;
		}

		private void btnClose_Click(object sender, RoutedEventArgs e)
		{
		}

		/// <summary>
		/// Uses the same keys as Window_Loaded, and the two office filters are saved only under the
		/// same global flags, so a disabled, unchecked box never overwrites its stored value.
		/// </summary>
		private void btnSave_Click(object sender, RoutedEventArgs e)
		{
			if (bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품만검색", "False")))
			{
				m_helper.SaveSettingCheckBox(chkProdFilterByOffice, "최종재고현황_사업장별지정상품만검색", null);
			}
			if (bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품소분류만검색", "False")))
			{
				m_helper.SaveSettingCheckBox(chkProdCategoryFilterByOffice, "최종재고현황_사업장별지정상품소분류만검색", null);
			}
			m_helper.SaveSettingCheckBox(chkNoProdEdit, "최종재고현황_상품수정설명", null);
			m_helper.SaveSettingCheckBox(chkNoMultyPrice, "최종재고현황_다중단가컬럼생략", null);
			m_helper.SaveSettingCheckBox(chkFinalExitView, "최종재고현황_최종출고일표기", null);
			m_helper.SaveSettingCheckBox(chkReCalNewBox, "최종재고현황_박스수량재계산", null);
			m_helper.SaveSettingCheckBox(chkIODate, "최종재고현황_수불화면일자변경", null);
			m_helper.SaveSettingComboBoxIndex(cmbIODate, "최종재고현황_수불화면일자", null);
			m_helper.SaveSettingCheckBox(chkLoadplaceColumnVisible, "최종재고현황_적재위치칼럼표시", null);
			m_cfgForm.SetValue("최종재고현황_적재위치표시창고", GetSelectedStorehousesLoadplace());

			isModified = false;
			MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, Owner, false, 1000);
			// Setting DialogResult to true closes the window, and Window_Closing then skips the
			// unsaved-changes prompt.
			DialogResult = true;
		}

		private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// F2 with no modifier key acts as the Save button; marking the event handled stops the
			// key from reaching the focused control.
			if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
			{
				ControlsUtil.PerformClick(btnSave);
				e.Handled = true;
			}
		}

		private void chkProdFilterByOffice_Click(object sender, RoutedEventArgs e)
		{
			isCheckedProdFilterByOffice = ((CheckBox)sender).IsChecked.Value;
			isModified = true;
			// Clearing ItemsSource empties the owner's grid, so rows loaded under the previous
			// office filter are no longer shown.
			m_Grid.ItemsSource = null;
		}

		private void chkProdCategoryFilterByOffice_Click(object sender, RoutedEventArgs e)
		{
			isCheckedProdCategoryFilterByOffice = ((CheckBox)sender).IsChecked.Value;
			isModified = true;
			m_Grid.ItemsSource = null;
		}

		private void chkNoProdEdit_Click(object sender, RoutedEventArgs e)
		{
			isCheckedProdEdit = ((CheckBox)sender).IsChecked.Value;
			isModified = true;
		}

		private void chkNoMultyPrice_Click(object sender, RoutedEventArgs e)
		{
			isCheckedMultyPrice = ((CheckBox)sender).IsChecked.Value;
			isModified = true;
		}

		private void chkFinalExitView_Click(object sender, RoutedEventArgs e)
		{
			isModified = true;
		}

		private void chkReCalNewBox_Click(object sender, RoutedEventArgs e)
		{
			GMod.MsgDevelopmentNumber(sender, "#21709");
		}

		/// <summary>
		/// Only toggles the date combo and does not mark the window as modified.
		/// </summary>
		private void chkIODate_Click(object sender, RoutedEventArgs e)
		{
			cmbIODate.IsEnabled = chkIODate.IsChecked == true;
		}

		private void chkIODate_MouseMove(object sender, MouseEventArgs e)
		{
			GMod.MsgDevelopmentNumber(sender, "#22336");
		}

		private void chkLoadplaceColumnVisible_Click(object sender, RoutedEventArgs e)
		{
			isModified = true;
			cmbLoadplaceColumns.IsEnabled = chkLoadplaceColumnVisible.IsChecked == true;
		}

		/// <summary>
		/// Any close of the popup counts as a change, even when the selection is the same as
		/// before.
		/// </summary>
		private void cmbLoadplaceColumns_PopupClosed(object sender, ClosePopupEventArgs e)
		{
			isModified = true;
		}

		private void btnLoadplaceColumnVisibleHelp_Click(object sender, RoutedEventArgs e)
		{
			MsgBox.ShowInformation(Properties.Resources.Str14222, "");
		}

		/// <summary>
		/// Returns the storehouses linked to the logged-in user's office, leaving out hidden
		/// storehouses and returning nothing if the office itself is hidden. The office code is
		/// converted to an int before it is placed in the SQL text.
		/// </summary>
		private DataTable LoadStoreHouses()
		{
			string sql = "SELECT s.code, s.name";
			sql += " FROM storehouses s";
			sql += " INNER JOIN office_x_storehouse os ON os.scode = s.code";
			sql += " INNER JOIN offices o ON os.ocode = o.code";
			sql += string.Format(" WHERE os.ocode = {0} AND o.hidden = 0 AND s.hidden = 0", GMod.ConvertToInt(GVar.LoginUser.OfficeCode));
			return GVar.Db.GetDataTable(sql, true, false);
		}

		private void InitChkListBoxLoadplace(DataTable _storehouses)
		{
			cmbLoadplaceColumns.ItemsSource = _storehouses;
			cmbLoadplaceColumns.DisplayMember = "name";
			cmbLoadplaceColumns.ValueMember = "code";
		}

		/// <summary>
		/// Turns the stored comma-separated codes back into a selection. For example, "3,7" becomes
		/// a list holding 3 and 7, matched against the combo's "code" values. A null or empty value
		/// leaves nothing selected.
		/// </summary>
		private void SetSelectedStorehousesLoadplace(string _value)
		{
			if (string.IsNullOrEmpty(_value))
			{
				return;
			}

			string[] codes = _value.Split(',');
			List<object> values = new List<object>();
			for (int i = 0; i < codes.Length; i++)
			{
				values.Add(GMod.ConvertToInt(codes[i]));
			}
			cmbLoadplaceColumns.EditValue = values;
		}

		/// <summary>
		/// Does the reverse of SetSelectedStorehousesLoadplace. Selected rows with codes 3 and 7
		/// give "3,7", and no selection gives an empty string, which loads back as no selection.
		/// </summary>
		private string GetSelectedStorehousesLoadplace()
		{
			List<int> codes = new List<int>();
			for (int i = 0; i < cmbLoadplaceColumns.SelectedItems.Count; i++)
			{
				DataRowView rowView = cmbLoadplaceColumns.SelectedItems[i] as DataRowView;
				codes.Add(GMod.ConvertToInt(rowView.Row["code"]));
			}

			if (codes.Count == 0)
			{
				return string.Empty;
			}
			return string.Join(",", codes);
		}
	}
}
