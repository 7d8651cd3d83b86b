/*
 * A POS sale slip search window. The constructor binds it to the sale master and detail tables and
 * loads per-user form and grid settings. Window_Loaded builds the filter controls from those
 * settings and from permission flags. Window_ContentRendered pre-fills the customer, sets the
 * starting focus and runs the first RefreshSheet query. Moving the grid cursor loads the detail
 * and receipt grids for that slip. Enter or a left double-click goes through btnSelect to
 * DataSelect, and closing the window saves the layouts of all three grids.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;
using J3Main.BaseClasses;
using MjLib;
using MjWpfControls;

namespace J3Main
{
	/// <summary>
	/// PosSaleFindWindow.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class PosSaleFindWindow : Window
	{
		#region 멤버변수정의
		/// <summary>
		/// Set by the caller before showing the window; Window_ContentRendered uses them to
		/// pre-fill the customer finder unless the empty-default-customer option is on.
		/// </summary>
		public int M_Ccode { get; set; }
		public string M_Cname { get; set; }
		/// <summary>
		/// Assigned only in the constructor ("sale_m" / "sale_d"), which readonly enforces.
		/// </summary>
		private readonly string MST_TABLE_NAME;
		private readonly string DET_TABLE_NAME;
		private DataTable m_dtTable;
		/// <summary>
		/// The detail and receipt tables for the currently selected master row; they are disposed
		/// and replaced each time the grid cursor moves.
		/// </summary>
		private DataTable m_dtTable_det;
		private DataTable m_dtTable_receipt;
		private DataTable m_dtTable_M_SaleMst;
		private DataTable m_dtTable_M_SaleDet;
		private DataTable m_dtTable_M_Receipt;
		private J3Main.DbObject.SaleMstTable m_dbSaleMst;
		private J3Main.DbObject.SaleDetTable m_dbSaleDet;
		private J3Main.DbObject.RecvPayTable m_dbReceipt;
		private BizMode m_bizMode;
		/// <summary>
		/// Per-user settings store keyed by this window's type name; it is read during both Loaded
		/// and ContentRendered, and written back on closing.
		/// </summary>
		private MjLib.IConfigManager m_cfgForm;
		private MjLib.IConfigManager m_cfgGrid;
		private bool m_bPointUseYn;
		#endregion
		public PosFindSlipReturnType returnType = new PosFindSlipReturnType();

		/// <summary>
		/// 바코드 반품 시 마스터 JOINT 
		/// </summary>
		public int ResultMasterIdx { get; private set; }

		/// <summary>
		/// 매입 등록 시 수금/지불 리턴값 설정
		/// </summary>
		public int M_iReceiveType { get; private set; }

		public int ResultMinusMasterIdx { get; private set; }

		#region 초기화
		public PosSaleFindWindow()
		{
			InitializeComponent();
			ConnectEvents();
			// Starts at -1 and is not changed by any code shown here.
			ResultMasterIdx = -1;
			M_iReceiveType = 0;
			m_bizMode = BizMode.SALE;
			this.Name = BizMode.SALE.ToString();
			MST_TABLE_NAME = "sale_m";
			DET_TABLE_NAME = "sale_d";
			m_dbSaleMst = new J3Main.DbObject.SaleMstTable(GVar.Db, BizMode.SALE);
			m_dbSaleDet = new J3Main.DbObject.SaleDetTable(GVar.Db, BizMode.SALE);
			m_dbReceipt = new RecvPayTable(GVar.Db);

			// The form config must load first because the grid config is looked up by the form
			// config's ID.
			m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
			m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{

			// If the shared load routine fails, the window closes before any control is set up.
			if (!GMod.WindowLoadedCommon(this, m_cfgForm))
			{
				this.Close();
				return;
			}
			// Reset to 1 on every load.
			m_iPayType = 1;
			m_bPointUseYn = GVar.ConfigDB.AddonPointManage;
			if (!InitControls())
			{
				Close();
				return;
			}

			// The box is left unchecked only when the stored text equals "False" exactly; any
			// other stored text, such as "True" or "1", checks it.
			if (m_cfgForm.GetValue("chkMisuReceive", false.ToString()) == false.ToString()) chkMisuReceive.IsChecked = false;
			else chkMisuReceive.IsChecked = true;

			if (m_cfgForm.GetValue("chkNoReceipt", false.ToString()) == false.ToString()) chkNoReceipt.IsChecked = false;
			else chkNoReceipt.IsChecked = true;

			sp_3S.Visibility = Visibility.Visible;
			List<KeyValuePair<int, string>> list1 = new List<KeyValuePair<int, string>>();
			list1.Add(new KeyValuePair<int, string>(0, "제외"));
			list1.Add(new KeyValuePair<int, string>(1, "건만"));
			list1.Add(new KeyValuePair<int, string>(2, global::J3Main.Properties.Resources.Str00042));
			this.CmbInClusion3S.ItemsSource = list1;

			int icombo3S = 0;
			// Stored text that is not numeric, such as "abc", falls back to index 0.
			if (int.TryParse(m_cfgForm.GetValue("CmbInClusion3S", "0"), out icombo3S) == false) icombo3S = 0;
			this.CmbInClusion3S.SelectedIndex = icombo3S;


			List<KeyValuePair<int, string>> list = new List<KeyValuePair<int, string>>();
			list.Add(new KeyValuePair<int, string>(0, global::J3Main.Properties.Resources.Str02132));
			list.Add(new KeyValuePair<int, string>(1, global::J3Main.Properties.Resources.Str04982));
			this.CmbUserType.ItemsSource = list;
			CmbUserType.SelectedIndex = 0;

			List<KeyValuePair<int, string>> SearchTypeList = new System.Collections.Generic.List<KeyValuePair<int, string>>();
			SearchTypeList.Add(new KeyValuePair<int, string>(0, global::J3Main.Properties.Resources.Str00050));
			SearchTypeList.Add(new KeyValuePair<int, string>(1, global::J3Main.Properties.Resources.Str00035));
			SearchTypeList.Add(new KeyValuePair<int, string>(1, global::J3Main.Properties.Resources.Str00168));
			this.CmbSearchType.ItemsSource = SearchTypeList;

			CmbSearchType.SelectedIndex = 0;

			// The online/offline radio buttons are made visible only when the offline setting is
			// on; otherwise they keep their XAML visibility.
			if (Properties.Settings.Default.OffLineUse)
			{
				rdoAll.Visibility = Visibility.Visible;
				rdoOnLine.Visibility = Visibility.Visible;
				rdoOffLine.Visibility = Visibility.Visible;
			}

			// The total summary follows the POS setup window's settings, not this window's
			// settings.
			if (GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_합계보기", false.ToString()) == false.ToString())
			{
				dataview.ShowTotalSummary = false;
			}
			else
			{
				dataview.ShowTotalSummary = true;
			}




			// Permission limits apply only with this addon. They can disable the customer and
			// slip-number filters, and can hide totals even when the POS setting above showed
			// them.
			if (GVar.ConfigDB.AddonToolSmart)
			{
				if (GVar.Auth.CustomerSearchLimit == true)
				{
					fbCustomer.IsEnabled = false;
					txtDealListNum.IsEnabled = false;
				}

				if (GVar.Auth.SumTotalInVisible == true)
				{
					dataview.ShowTotalSummary = false;
				}
			}

			// 기본거래처 공란 및 현재단가복사, 숨김상품 복사안함, 담당자/직원 기본값 const변수(DevCentral-443)
			m_bIsEmptyCustomer = bool.Parse(m_cfgForm.GetValue("판매전표검색_기본거래처공란", bool.FalseString));
			// bool.Parse accepts only "True" or "False" (case-insensitive), so any other stored
			// value throws here.
			m_bIsCopyNowPrice = bool.Parse(m_cfgForm.GetValue("판매전표검색_판매복사시현재단가로복사", bool.FalseString));
			// Without the addon flag, this option keeps its default of false.
			if (GVar.ConfigDB.AddonZalletra563Yn)
				m_bIsHideProdCopyNo = bool.Parse(m_cfgForm.GetValue("판매전표검색_판매복사시숨김상품복사안함", bool.FalseString));
			m_bIsDefaultCharge = bool.Parse(m_cfgForm.GetValue("판매전표검색_기본값담당자직원", bool.FalseString));

			// The user type switches to the employee entry before the logged-in user's code is
			// looked up.
			if (m_bIsDefaultCharge == true)
			{
				CmbUserType.SelectedIndex = 1;
				fbEmployees.FindNameByCode(GVar.LoginUser.UserCode.ToString(), GVar.Db);
			}
		}

		private void Window_ContentRendered(object sender, EventArgs e)
		{
			// The customer is pre-filled here rather than in Loaded, so it is already in place
			// when RefreshSheet runs below.
			if (M_Cname != "" && m_bIsEmptyCustomer == false) fbCustomer.SetTextCode(M_Ccode, M_Cname);

			// 시작커서 위치(DevCentral-559)
			if (bool.Parse(m_cfgForm.GetValue("포스전표검색_기본커서사용여부", bool.FalseString)))
			{
				// int.Parse throws on non-numeric text; 1 focuses the slip-number box, and every
				// other number focuses the date range.
				switch (int.Parse(m_cfgForm.GetValue("포스전표검색_기본커서위치", "0")))
				{
					case 0:
						termDate.Focus();
						break;
					case 1:
						txtDealListNum.Focus();
						break;
					default:
						termDate.Focus();
						break;
				}
			}
			else
				termDate.Focus();

			// The first query runs after rendering, once Loaded has applied every filter setting.
			RefreshSheet();
		}

		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			GMod.WindowClosingCommon(this, m_cfgForm);

			dataGrid1.MjSaveLayout();
			dataGrid_P.MjSaveLayout();
			dataGrid_R.MjSaveLayout();
		}

		#endregion

		#region 이벤트 핸들러

		/// <summary>
		/// F5, F8 and Esc act only with no modifier held. Alt+P arrives as Key.System with
		/// SystemKey P, and it prints only while the print button is enabled.
		/// </summary>
		private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			switch (e.Key)
			{
				case Key.F5: // 조회
					if (Keyboard.Modifiers != ModifierKeys.None) break;
					ControlsUtil.PerformClick(btnQuery);
					e.Handled = true;
					break;
				case Key.F8: // 엑셀
					if (Keyboard.Modifiers != ModifierKeys.None) break;
					ControlsUtil.PerformClick(btnExcel);
					e.Handled = true;
					break;
				case Key.Escape: // 닫기
					if (Keyboard.Modifiers != ModifierKeys.None) break;
					ControlsUtil.PerformClick(btnClose);
					e.Handled = true;
					break;
				case Key.System:
					if (e.SystemKey == Key.P) // 출력 미리보기
					{
						if (btnPrint.IsEnabled)
						{
							ControlsUtil.PerformClick(btnPrint);
							e.Handled = true;
						}
					}
					break;

			}
		}

		/// <summary>
		/// Only a left-button double-click selects the row.
		/// </summary>
		private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
		{
			if (e.ChangedButton != MouseButton.Left)
				return;
			ControlsUtil.PerformClick(btnSelect);
		}

		private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				// The key is marked handled first, so Enter selects the slip instead of letting
				// the grid move to the next row.
				e.Handled = true;
				ControlsUtil.PerformClick(btnSelect);
			}
		}

		private void dataGrid1_CurrentItemChanged(object sender, DevExpress.Xpf.Grid.CurrentItemChangedEventArgs e)
		{
			// Events with no RoutedEvent, or with no DataRowView as the new item, are ignored.
			if (e.RoutedEvent == null)
				return;
			DataRowView drv = e.NewItem as DataRowView;
			if (drv == null)
				return;

			if (m_dtTable_det != null)
				m_dtTable_det.Dispose();
			if (m_dtTable_receipt != null)
				m_dtTable_receipt.Dispose();
			int midx = int.Parse(drv.Row["midx"].ToString());

			// A receivetype of 0 means a slip with item lines, so details and receipts both load.
			// For any other value, such as 1, the detail grid is cleared and only receipts load,
			// with the flag set to true.
			if (int.Parse(drv.Row["receivetype"].ToString()) == 0)
			{
				RefreshSheet_Det(midx);
				RefreshSheet_Receive(midx, false);
			}
			else
			{
				m_dtTable_det = null;
				dataGrid_P.ItemsSource = m_dtTable_det;
				RefreshSheet_Receive(midx, true);
			}
		}

		private void btnQuery_Click(object sender, RoutedEventArgs e)
		{
			RefreshSheet();
		}

		private void btnSelect_Click(object sender, RoutedEventArgs e)
		{
			DataSelect();
		}

		private void btnClose_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}

		#endregion

		#region 서식 관련
		/// <summary>
		/// m_iPayType is set to 1 in Window_Loaded; m_iReceipt is not assigned anywhere shown.
		/// </summary>
		private int m_iPayType;
		private int m_iReceipt;

		#endregion

		#region 기타 메서드

		/// <summary>
		/// Created in InitControls, so RadioButton_Click depends on InitControls having run first.
		/// </summary>
		private RadioButton[] posSearchLimit;
		private OptionWindowHelper m_helper;
		private bool m_bIsEmptyCustomer = false;
		private int m_iNewRcode = 0;
		private DataTable m_dtTableReceipt;
		private bool m_bIsCopyNowPrice;
		private bool m_DcFieldUse;
		private bool m_bIsHideProdCopyNo;
		private bool m_bIsDefaultCharge;
		private bool m_bSearchAll;
		private bool m_bIsTaxRefundState;
		private double m_dReturnPrice;
		private DataTable m_dtTaxRefund;
		private string tb_url = "http://127.0.0.1:8090/";
		private string cb = "callback=jsonp12345678983543342";
		private string m_sPassPortNumber = "";
		private string m_sPassPortCountry = "";
		private string m_sPassPortName = "";
		private List<string> m_ListTaxRefundReturnData = new List<string>();

		private void RadioButton_Click(object sender, RoutedEventArgs e)
		{
			// The chosen row limit is saved before the query runs again.
			m_helper.SaveSettingRadioButton(posSearchLimit, "POS_자료검색수");
			ControlsUtil.PerformClick(btnQuery);
		}

		private void fbCustomer_AfterFind(object sender, bool succ)
		{
			if (!succ)
				return;
			// A new query runs only after a successful customer lookup.
			ControlsUtil.PerformClick(btnQuery);
		}

		private void txtDealListNum_KeyDown(object sender, KeyEventArgs e)
		{
			// Enter runs the query and returns focus to the slip-number box; other keys go to the
			// shared focus-movement helper.
			if (e.Key == Key.Return)
			{
				ControlsUtil.PerformClick(btnQuery);
				e.Handled = true;
				txtDealListNum.Focus();
			}
			else
			{
				ControlsUtil.MyMoveFocus(sender, e);
			}
		}

		private void txtDealListNum_TextChanged(object sender, TextChangedEventArgs e)
		{
			// With search type 0, typing a slip number disables the date and customer filters, and
			// clearing it enables them again. Example: "123" makes bIsEmpty false, so both filters
			// are disabled. The early return skips the work when termDate already matches.
			bool bIsEmpty = txtDealListNum.Text == string.Empty;
			if (termDate.IsEnabled == bIsEmpty)
				return;
			if (CmbSearchType.SelectedIndex == 0)
			{
				termDate.IsEnabled = bIsEmpty;
				fbCustomer.IsEnabled = bIsEmpty;
			}
		}

		private void btnExcel_Click(object sender, RoutedEventArgs e)
		{
			GMod.ExportToExcel(dataGrid1);
		}

		#endregion

		private void cmbReceiptYn_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// An empty RemovedItems means the initial selection, which does not trigger a query.
			if (e.RemovedItems.Count == 0)
				return;
			this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
		}

		private void cmbTaxYn_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.RemovedItems.Count == 0)
				return;
			this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
		}

		private void CmbUserType_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.RemovedItems.Count == 0)
				return;

			// Switching the user type only matters once an employee has been chosen.
			if (fbEmployees.Code == string.Empty)
				return;

			ControlsUtil.PerformClick(btnQuery);
		}

		private void fbEmployees_AfterFind(object sender, bool succ)
		{
			// Unlike the customer finder, this runs the query whether or not the lookup succeeded.
			ControlsUtil.PerformClick(btnQuery);
		}


		private bool InitControls()
		{
			// The date range is set to today before the first query.
			termDate.ToDay();
			CustomersFindWindow.Params param = new CustomersFindWindow.Params(string.Empty);
			param.BizMode = m_bizMode;
			fbCustomer.Parms = param;

			m_helper = new OptionWindowHelper(m_cfgForm);
			posSearchLimit = new RadioButton[] { rdoLimit0, rdoLimit1 };
			// The saved row limit is restored, with a default of "50".
			m_helper.LoadSettingRadioButton(posSearchLimit, "POS_자료검색수", "50");

			// Each grid combo column gets its own item list from a separate call.
			cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
			cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);


			// InitSpread runs before the column visibility changes below touch dataGrid1's
			// columns.
			InitSpread();

			// 일괄 DC적용방식 설정에 따른 그리드 옵션 처리
			if (GVar.ConfigDB.GetValue("일괄DC적용방식", "0").ToString() == "0")
				m_DcFieldUse = true;
			else
				m_DcFieldUse = false;

			#region SerialPrint Columns
			// SerialPrint Columns
			if (Properties.Settings.Default.POS_OpenMultiPort && GVar.ConfigDB.AddonZalletra563Yn)
			{
				// The serial print columns are shown and offered in the column chooser only when
				// both the multi-port setting and the addon flag are on.
				dataGrid1.Columns["SerialPrint1"].ShowInColumnChooser = true;
				dataGrid1.Columns["SerialPrint1"].Visible = true;
				dataGrid1.Columns["SerialPrint2"].ShowInColumnChooser = true;
				dataGrid1.Columns["SerialPrint2"].Visible = true;
				dataGrid1.Columns["SerialPrint3"].ShowInColumnChooser = true;
				dataGrid1.Columns["SerialPrint3"].Visible = true;
			}
			else
			{
				dataGrid1.Columns["SerialPrint1"].ShowInColumnChooser = false;
				dataGrid1.Columns["SerialPrint1"].Visible = false;
				dataGrid1.Columns["SerialPrint2"].ShowInColumnChooser = false;
				dataGrid1.Columns["SerialPrint2"].Visible = false;
				dataGrid1.Columns["SerialPrint3"].ShowInColumnChooser = false;
				dataGrid1.Columns["SerialPrint3"].Visible = false;
			}
			#endregion

			#region 세금환급 Columns 표시 여부
			// The tax refund column is hidden by default and shown only with the tax refund addon.
			dataGrid1.Columns["taxRefund"].Visible = false;
			dataGrid1.Columns["taxRefund"].ShowInColumnChooser = false;
			if (GVar.ConfigDB.AddonTaxRefund)
			{
				dataGrid1.Columns["taxRefund"].Visible = true;
				dataGrid1.Columns["taxRefund"].ShowInColumnChooser = true;
			}
			#endregion

			// Every path shown returns true, so the Close call in Window_Loaded runs only if
			// InitControls throws or is changed.
			return true;
		}
	}
}
