/*
 * Loads one sale slip, or one customer's slips for a period, as one grid row per product per slip.
 * The operator scans product barcodes to raise each row's inspected quantity, and can mark the
 * slip inspected only when every row's inspected quantity equals its sold quantity. A slip is
 * reached by deal-number barcode or by the search dialog; both call DoRefreshSheet with the master
 * index, which runs RefreshSheet's grouped query and then refreshes the four-row summary through
 * RefreshSumGridAll. Scans and picker results both go through SetInspProdQty, which writes the
 * database first and then the grid row. m_iMasterIndex, set at the end of DoRefreshSheet, decides
 * where SetBarCodeFocus puts the cursor and which slip the confirm and cancel buttons update.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using MjWpfForms;
using NAudio.Wave;
using DataTable = System.Data.DataTable;
using MessageBox = System.Windows.MessageBox;

namespace J3Main
{
	[System.ComponentModel.DesignTimeVisible(false)]
	public partial class SaleInspectionManageUC : MdiChildCommon
	{
		/// <summary>
		/// Start-up values passed to the parameterised constructor. Window_Loaded substitutes an
		/// empty instance when none was given, so InitControls and RefreshSheet can read these
		/// properties without null checks.
		/// </summary>
		public class Params
		{
			/// <summary>
			/// Read by length, not parsed up front: empty means the current month, exactly 10
			/// characters is treated as a "yyyy-MM-dd" day, and anything else as "yyyy-MM".
			/// </summary>
			public string DealYearMonth		// 기본 검색일자 지정
			{
				get; set;
			}

			/// <summary>
			/// A value of 0 means no customer was passed; InitControls then leaves the customer
			/// finder empty.
			/// </summary>
			public int CustomerCode			// 거래처코드
			{
				get; set;
			}

			public string CustomerName		// 거래처명
			{
				get; set;
			}

			public Params()
			{
				DealYearMonth = string.Empty;
				CustomerCode = 0;
				CustomerName = string.Empty;
			}
		}

		/// <summary>
		/// CheckEditable refuses an edit, or asks extra questions, whenever this is anything but
		/// NONE, unless the action type is 2. The constructor starts it at NONE.
		/// </summary>
		private enum TaxIssuedType
		{
			NONE = 0, PART_ISSUED = 1, ALL_ISSUED = 2
		}

		#region 멤버 변수
		/// <summary>
		/// These table names are used in the grouped list query and in the summary queries. They
		/// are assigned once in the constructor, so this screen always reads the sale master, sale
		/// detail and receive tables.
		/// </summary>
		private readonly string MST_TABLE_NAME;
		private readonly string DET_TABLE_NAME;
		private readonly string PAY_TABLE_NAME;

		/// <summary>
		/// Detail-table helper: it supplies the key field names that RefreshSheet uses for the
		/// primary key, and it writes inspected quantities and recalculated rows back to the
		/// database.
		/// </summary>
		private SaleMstTable m_dbMst;
		private SaleDetTable m_dbDet;

		/// <summary>
		/// Replaced by each RefreshSheet query and bound to dataGrid1. SetInspProdQty and the
		/// cancel button edit its rows in place and then call AcceptChanges, so the grid shows the
		/// new values without leaving pending row changes.
		/// </summary>
		private DataTable m_dtTableMain;			// 메인 데이터
		/// <summary>
		/// Holds four fixed rows created in InitSpread2: slip, day, month and year, in that order.
		/// A row's index is the rowHandle that RefreshSumGridAll and RefreshSumGridRow pass around.
		/// </summary>
		private DataTable m_dtTableSum;				// 하단 집계표

		/// <summary>
		/// Customer row loaded by RefreshCustomerInfo and set to null by ClearCustomerInfo.
		/// btnNew_Click reads its tradestop_yn flag.
		/// </summary>
		private DataRow m_dtRowCust;				// 선택된 거래처
		private DataTable m_prodFindedTable;		// 상품검색후 반환테이블
		/// <summary>
		/// Scan results for the current session, one row per event (deal number, ok flag, message),
		/// filled by SetErrDataTable. btnInspectionOk_Click looks for failures and then clears it;
		/// a slip search through the dialog also clears it.
		/// </summary>
		private DataTable m_dtTable_Err;			// 검수로그표시 테이블

		private IConfigManager m_cfgForm;
		private IConfigManager m_cfgGrid;
		private BizMode m_bizMode;

		/// <summary>
		/// Cache keys for the summary rows: the customer, slip, date, month and year whose totals
		/// are currently shown. RefreshSumGridAll re-queries a row only when its key differs, and
		/// ClearSumGridAll resets every key so the next call queries every allowed row.
		/// </summary>
		private int m_oldSumCCode;
		private int m_oldSumGCode;
		private int m_oldSumMidx;
		private DateTime m_oldSumDate;
		private DateTime m_oldSumMonth;
		private int m_oldSumYear;

		/// <summary>
		/// Lets Window_MdiTabActivated ignore the activation that happens when the panel is first
		/// shown.
		/// </summary>
		private bool m_isFirstActivate;
		/// <summary>
		/// Stays true until the first RefreshSheet query. While it is true, a 10-character
		/// DealYearMonth filters on that single day, and dtpDate changes do not trigger a reload.
		/// </summary>
		private bool m_isFirstQuery;				// 첫 쿼리인지 여부

		private bool m_bCostSelfYn;

		private Params m_initParm;

		private DataRow m_dtRowOffice;

		/// <summary>
		/// Set by SetReadOnlyAuth from the edit permission at the start of every CheckEditable
		/// call; when true, CheckEditable refuses the edit.
		/// </summary>
		private bool m_isReadOnlyAuth;				// 매출(건) 권한(조회)여부
		/// <summary>
		/// When true, CheckEditable refuses any edit with the closed-data message.
		/// </summary>
		private bool m_isClosedData;				// 마감일자 또는 마감수량 여부
		/// <summary>
		/// Cleared at the start of reCalcVat and set the first time the user agrees in
		/// CheckEditable, so the question about resetting the issued receipt is asked at most once
		/// per recalculation run.
		/// </summary>
		private bool m_isReceipt;					// 세금계산서 발행구분
		/// <summary>
		/// Master row of the slip being edited, loaded by GetMainRowMst before each CheckEditable
		/// call. CheckEditable reads receipt_yn, acnt_stat and midx from it, and UpdateTableMain
		/// passes it to the detail update.
		/// </summary>
		private DataRow m_dtRowMst;

		private TaxIssuedType m_taxIssuedType;

		/// <summary>
		/// Token for the product picker that is currently open: a new GUID followed by "_PCE" or
		/// "_BOX". ReturnProdDataTable accepts a result only when it carries this same token.
		/// </summary>
		private string m_sProdUuid;					// 상품검색기에 쓰이는 UUID

		//음성메시지 관련
		private System.Speech.Synthesis.SpeechSynthesizer m_Synth;
		/// <summary>
		/// Maps a message key to embedded MP3 bytes that SpeakAsync plays; a key that is not in the
		/// map plays nothing.
		/// </summary>
		private Dictionary<string, byte[]> m_Mp3Resources;
		/// <summary>
		/// The current playback device and reader. They are owned by this panel and are released by
		/// StopPlayback before each new clip starts.
		/// </summary>
		private WaveOutEvent m_WaveOut;
		private Mp3FileReader m_Mp3Reader;

		/// <summary>
		/// 0 means no refresh is pending. SendDataChangedMsg stores a positive value;
		/// Window_MdiTabActivated then reloads on the next activation, and a value of 1 also forces
		/// the summary rows to be queried again.
		/// </summary>
		public int NeedRefreshState 
		{
			get; set;
		}

		#endregion


		// 생성자
		public SaleInspectionManageUC()
		{
			// The constructor fixes the business mode to SALE and prepares the database helpers
			// and user configuration. Real loading waits until Window_Loaded and
			// Window_ContentRendered.
			this.InitializeComponent();

			this.Title = "매출검수관리";
			m_bizMode = BizMode.SALE;
			MST_TABLE_NAME = "sale_m";
			DET_TABLE_NAME = "sale_d";
			PAY_TABLE_NAME = "receive";

			m_taxIssuedType = TaxIssuedType.NONE;

			m_dbMst = new SaleMstTable(GVar.Db, m_bizMode);
			m_dbDet = new SaleDetTable(GVar.Db, m_bizMode);

			// The grid configuration is looked up by the form configuration's ID, so the form
			// configuration must be loaded first.
			m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
			m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

			m_isFirstActivate = true;
			m_isFirstQuery = true;

			NeedRefreshState = 0;
			m_isReadOnlyAuth = false;
			m_isClosedData = false;

			//검수파일로그표시용 테이블
			m_dtTable_Err = null;

		}

		// 파라메터를 받는 생성자
		public SaleInspectionManageUC(BizMode _bizMode, Params _pa)
		{
			// Only stores the parameters; Window_Loaded and InitControls read them later.
			m_initParm = _pa;
		}

		/// <summary>
		/// Looks up the open SaleManageUC panel for the given mode by its tag, for example
		/// "SaleManageUC_SALE", and flags it for a refresh.
		/// </summary>
		public static void SendDataChangedMsg(BizMode _bizMode, int _state)
		{
			MainWindow win = (MainWindow)System.Windows.Application.Current.MainWindow;
			string tagName = $"{typeof(SaleManageUC).Name}_{_bizMode.ToString()}";
			// If that panel is not open, nothing happens; it will load fresh data when it opens.
			SaleManageUC uc = win.GetPanelByTagName(tagName, false) as SaleManageUC;
			if (uc == null)
			{
				return;
			}

			// A refresh state that is already pending is kept, so the first value written wins
			// until the panel consumes it.
			if (uc.NeedRefreshState == 0)
			{
				uc.NeedRefreshState = _state;
			}
		}

		/// <summary>
		/// Runs the common load with the form configuration and then InitControls. If either step
		/// fails, the panel closes before the voice objects are created.
		/// </summary>
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			if (m_initParm == null)
			{
				m_initParm = new Params();
			}

			if (!LoadedCommon(m_cfgForm))
			{
				Close();
				return;
			}

			if (!InitControls())
			{
				Close();
				return;
			}

			//음성메시지 초기화
			m_Synth = new System.Speech.Synthesis.SpeechSynthesizer();
			m_Synth.Volume = 100;
			m_Synth.Rate = +2;
			// SpeakAsync looks clips up in this map by key, so the key must match the one passed
			// from SetInspProdQty.
			m_Mp3Resources = new Dictionary<string, byte[]>
			{
				{ "상품스캔_초과",  Properties.Resources.상품스캔_초과 }
			};
		}

		#region 초기화
		/// <summary>
		/// 폼 컨트롤 초기화
		/// </summary>
		private bool InitControls()
		{
			// Users with the summary-view permission get their saved hide-summary index, which
			// defaults to 3. Everyone else is locked to index 1, which RefreshSumGridAll and
			// RefreshBalance treat as hiding every summary and the balance.
			if (GVar.Auth.GetValue("SaleSaveUC_ShowSum", m_bizMode.ToString(), DbObject.AuthorityType.VIEW_OR_USE))
			{
				int iv;

				// A saved value that is not a number falls back to 3, the same as the default.
				if (!int.TryParse(m_cfgForm.GetValue("집계숨김설정Index", "3"), out iv))
				{
					iv = 3;
				}

				cmbHideSumType.SelectedIndex = iv;
			}
			else
			{
				cmbHideSumType.SelectedIndex = 1;
				cmbHideSumType.IsEnabled = false;
			}

			// 기본 검색일자 설정
			int i1;

			if (!int.TryParse(m_cfgForm.GetValue("cmbDateKind.SelectedIndex", "0"), out i1))
			{
				i1 = 0;
			}

			// If DealYearMonth is empty, the saved date mode is kept and the current month is
			// shown. A "yyyy-MM-dd" value switches to day mode (index 1), with btnDate showing its
			// first 7 characters. Any other value is treated as "yyyy-MM", in monthly mode, with
			// the picker on day 01. DateTime.Parse throws on a value that fits neither form.
			if (m_initParm.DealYearMonth == string.Empty)
			{
				cmbDateKind.SelectedIndex = i1;
				btnDate.Content = DateTime.Today.ToString("yyyy-MM");
				dtpDate.ToDay();
			}
			else if (m_initParm.DealYearMonth.Length == 10)
			{
				cmbDateKind.SelectedIndex = 1;
				btnDate.Content = m_initParm.DealYearMonth.Substring(0, 7);
				dtpDate.DateTime = DateTime.Parse(m_initParm.DealYearMonth);
			}
			else
			{
				cmbDateKind.SelectedIndex = 0;
				btnDate.Content = m_initParm.DealYearMonth;
				dtpDate.DateTime = DateTime.Parse(m_initParm.DealYearMonth + "-01");
			}

			// 거래처찾기
			CustomersFindWindow.Params fpc = new CustomersFindWindow.Params("");
			fpc.BizMode = m_bizMode;
			fpc.IsAllowAddNew = true;
			fbCustomer.Parms = fpc;

			// A preset customer is placed in the finder here. Window_ContentRendered then sees the
			// code and runs the normal lookup path.
			if (m_initParm.CustomerCode != 0)
			{
				fbCustomer.SetTextCode(m_initParm.CustomerCode, m_initParm.CustomerName);
			}

			// 전표검색
			if (!GVar.Auth.CheckAuth("BuySaleSearchSlip", DbObject.AuthorityType.VIEW_OR_USE, false, true, false))
			{
				// Without the slip-search permission, slips can still be loaded by scanning the
				// deal number.
				btnFind.IsEnabled = false;
			}
			else
			{
				btnFind.IsEnabled = true;
			}

			EnabledCustomerInfo(false);
			InitSpread();
			InitFormConfig();

			//바코드 안내문구 표시
			txtDealNum.Uid = "※ 거래번호 바코드를 입력하세요.(F5)";
			// The hint strings name the F5 and F6 keys that Window_PreviewKeyDown binds to these
			// two boxes.
			txtSearchProd.Uid = Properties.Resources.Str08399 + "(F6)";

			//기타 초기화
			m_dtTable_Err = new DataTable();
			m_dtTable_Err.Columns.Add(new DataColumn("dealnum", typeof(string)));		
			m_dtTable_Err.Columns.Add(new DataColumn("isok", typeof(bool)));
			m_dtTable_Err.Columns.Add(new DataColumn("msg", typeof(string)));


			return true;
		}

		/// <summary>
		/// Hides optional columns whose feature is switched off: box price, pack sizes,
		/// box/bowl/piece quantities and delivery fields. Numeric columns get the configured
		/// decimal places. RefreshSheet selects box_price and the delivery fields only when the
		/// same flags are on, so the columns the grid shows stay in line with the query.
		/// </summary>
		private void InitSpread()
		{
			dataGrid1.SetMjStyle(
				m_cfgGrid,
				this,
				MjDataGrid.MjDataGridStyle.VIEW,
				MjDataGrid.CustomSummaryType.SUM,
				true
			);

			// Category 4 of the code dictionary supplies the display values for the tax-type
			// column.
			cmbColTaxType.ItemsSource = GMod.GetCodeDictionary(4);

			if (!GVar.ConfigDB.AddonBoxPrice)
			{
				dataGrid1.SetColumnHidden("box_price", true);
			}
			else
			{
				dataGrid1.SetColumnTypeNumber("box_price", GVar.ConfigDB.OptPriceDecNum);
				dataGrid1.Columns.GetColumnByFieldName("box_price").ShowInColumnChooser = true;
			}

			// These columns are hidden only when they are currently visible and the unit is not in
			// use.
			if (!GVar.IsBoxUse && dataGrid1.Columns["packqty"].Visible)
			{
				dataGrid1.SetColumnHidden("packqty", true);
			}

			if (!GVar.IsBowlUse && dataGrid1.Columns["bowlpackqty"].Visible)
			{
				dataGrid1.SetColumnHidden("bowlpackqty", true);
			}

			dataGrid1.SetColumnHidden("box_qty", !GVar.IsBoxUse);
			dataGrid1.SetColumnHidden("bowl_qty", !GVar.IsBowlUse);
			dataGrid1.SetColumnHidden("pce_qty", !GVar.IsBoxUse);
			dataGrid1.SetColumnTypeNumber("box_qty", 0);
			dataGrid1.SetColumnTypeNumber("bowl_qty", 0);
			dataGrid1.SetColumnTypeNumber("pce_qty", 0);

			if (!GVar.ConfigDB.AddonSaleDelivery)
			{
				dataGrid1.SetColumnHidden("consignee_name", true);
				dataGrid1.SetColumnHidden("consignee_zipcode", true);
				dataGrid1.SetColumnHidden("consignee_addr_m", true);
				dataGrid1.SetColumnHidden("consignee_addr_d", true);
				dataGrid1.SetColumnHidden("consignee_telno", true);
				dataGrid1.SetColumnHidden("consignee_hpno", true);
				dataGrid1.SetColumnHidden("transport_msg", true);
				dataGrid1.SetColumnHidden("tracking_number", true);
			}

			dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
			dataGrid1.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum);
			dataGrid1.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptAmtDecNum);
			dataGrid1.SetColumnTypeNumber("vat", GVar.ConfigDB.OptAmtDecNum);
			dataGrid1.SetColumnTypeNumber("dc", GVar.ConfigDB.OptAmtDecNum);
			dataGrid1.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum);
			dataGrid1.SetColumnTypeNumber("buyprice", GVar.ConfigDB.OptPriceDecNum);
			dataGrid1.SetColumnTypeNumber("jqty", GVar.ConfigDB.OptQtyDecNum);

			dataGrid1.SetColumnHidden("autobuy_yn", !GVar.ConfigDB.AddonSoltelio);
			dataGrid1.SetColumnHidden("color_name", !GVar.ConfigDB.AddonSoltelio);

			if (m_bizMode == BizMode.BUY)
			{
				dataGrid1.SetColumnTypeNumber("saleprice", 0, false, true);
				dataGrid1.Columns["saleprice"].ShowInColumnChooser = true;
			}

			//하단 거래처 집계 표시영역
			InitSpread2();
		}

		/// <summary>
		/// Runs again after the options dialog closes with OK, so settings changed there take
		/// effect without reopening the panel.
		/// </summary>
		private void InitFormConfig()
		{
			if (m_bizMode == BizMode.SALE)
			{
				m_bCostSelfYn = Convert.ToBoolean(GVar.ConfigDB.GetValue("수동원가변경", GVar.IsDefaultCostSelfValue.ToString()));
			}

			// The configuration stores "True" or "False" text, and only an exact "True" makes the
			// VAT combo a tab stop.
			cmbVattype.IsTabStop = (m_cfgForm.GetValue("TabStop_세액구분", "False") == "True");
		}

		#endregion

		#region 창 기본 이벤트
		/// <summary>
		/// 창이 처음 표시될 때 발생합니다. 실질적인 초기화 함수 역할입니다.
		/// </summary>
		private void Window_ContentRendered(object sender, EventArgs e)
		{
			// Checks permission against this form's configuration ID before any query runs;
			// without it, the panel closes.
			if (!GVar.Auth.CheckAuth(m_cfgForm.GetID().ToString(), DbObject.AuthorityType.VIEW_OR_USE, false, true, true))
			{
				Close();
				return;
			}

			// Without force, this only fills the summary rows whose cache keys are unset. With no
			// customer and the default all-customer skip setting, it just clears them.
			RefreshSumGridAll(false, false);
			SetBarCodeFocus();

			// A customer preset from Params goes through the same path as a manual lookup, which
			// loads the customer details and the slip list. Otherwise only the overall balance is
			// shown.
			if (fbCustomer.Code != String.Empty)
			{
				fbCustomer_AfterFind(fbCustomer, true);
			}
			else
			{
				RefreshBalance();
			}

		}

		/// <summary>
		/// 첫 포커스 지정
		/// </summary>
		private void DoFirstFocus()
		{
			fbCustomer.Focus();
		}

		/// <summary>
		/// Saves the date mode so InitControls restores it next time, then saves both grid layouts.
		/// </summary>
		private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
		{
			m_cfgForm.SetValue("cmbDateKind.SelectedIndex", cmbDateKind.SelectedIndex.ToString());
			ClosingCommon(m_cfgForm);

			dataGrid1.MjSaveLayout();
			dataGridSum.MjSaveLayout();
		}

		/// <summary>
		/// The first activation comes with showing the panel, so it is skipped; later activations
		/// consume any pending refresh request.
		/// </summary>
		private void Window_MdiTabActivated(object sender, DevExpress.Xpf.Docking.Base.DockItemActivatedEventArgs e)
		{
			if (m_isFirstActivate)
			{
				m_isFirstActivate = false;
				return;
			}

			// 다른 폼에서 데이터 변경이 있었을 경우 데이터를 갱신한다.
			if (NeedRefreshState > 0)
			{
				// State 1 forces all summary rows to be queried again; other positive states
				// reload the list but keep cached summary rows whose keys did not change. The
				// state is reset afterwards so SendDataChangedMsg can set it again.
				DoRefreshSheet((NeedRefreshState == 1));
				RefreshBalance();
				NeedRefreshState = 0;
			}
		}

		/// <summary>
		/// These shortcuts work only without modifier keys: Esc closes, F4 cancels the inspection
		/// through the cancel button, F5 focuses the deal-number box and F6 focuses the
		/// product-barcode box. PerformClick goes through the button handlers, so their checks
		/// still apply.
		/// </summary>
		private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			switch (e.Key)
			{
				case Key.Escape:
					if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
					{
						ControlsUtil.PerformClick(this.btnClose);
						e.Handled = true;
					}
					break;

				case Key.F4:
					if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
					{
						ControlsUtil.PerformClick(btnCancel);
						e.Handled = true;
					}
					break;

				case Key.F5:
					if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
					{
						txtDealNum.Focus();
						e.Handled = true;
					}
					break;

				case Key.F6:
					if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
					{
						txtSearchProd.Focus();
						e.Handled = true;
					}
					break;
			}
		}
		#endregion

		#region 입력창 이벤트

		/// <summary>
		/// Index 0 shows the month panel and any other index shows the day panel.
		/// </summary>
		private void cmbDateKind_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (cmbDateKind.SelectedIndex == 0)
			{
				pnlDateKind0.Visibility = Visibility.Visible;
				pnlDateKind1.Visibility = Visibility.Collapsed;
			}
			else
			{
				pnlDateKind1.Visibility = Visibility.Visible;
				pnlDateKind0.Visibility = Visibility.Collapsed;
			}

			// RemovedItems is empty for the first selection made in InitControls, so only later
			// changes of date mode reload the list.
			if (e.RemovedItems.Count == 0)
			{
				return;
			}

			DoRefreshSheet(false);
		}

		/// <summary>
		/// In day mode, btnDate follows the picker's month so that the month summary row tracks the
		/// chosen day.
		/// </summary>
		private void dtpDate_EditValueChanged(object sender, EditValueChangedEventArgs e)
		{
			if (cmbDateKind.SelectedIndex == 1)
			{
				btnDate.Content = dtpDate.DateTime.ToString("yyyy-MM");

				// No reload before the first query, or while Tag is set. RefreshSheet sets Tag
				// when it moves the picker to a found slip's date; without it, the change would
				// reload the list by date and customer and replace the single slip just loaded.
				if (m_isFirstQuery || dtpDate.Tag != null)
				{
					return;
				}

				DoRefreshSheet(false);
			}
		}

		/// <summary>
		/// Asks for a date, starting from the current one. Cancelling, or choosing a date in the
		/// same year and month, leaves everything unchanged; otherwise the label and picker move
		/// and the list reloads.
		/// </summary>
		private void btnDate_Click(object sender, RoutedEventArgs e)
		{
			DateTime dtOrg = GetDate1();
			DateTime? dt = InputBox.ShowDate(this.Owner, Properties.Resources.Str04219, dtOrg, Properties.Resources.Str00448);

			if (!dt.HasValue)
			{
				return;
			}
			else if (dtOrg.Year == dt.Value.Year && dtOrg.Month == dt.Value.Month)
			{
				return;
			}

			btnDate.Content = dt.Value.ToString("yyyy-MM");
			dtpDate.DateTime = dt.Value;
			DoRefreshSheet(false);
		}

		/// <summary>
		/// btnDate is written first because GetDate1 reads it in monthly mode. For example,
		/// "yyyy-05" becomes "yyyy-04", and the second GetDate1 call then returns day 01 of month
		/// 04 for the picker.
		/// </summary>
		private void btnMonthPrev_Click(object sender, RoutedEventArgs e)
		{
			btnDate.Content = GetDate1().AddMonths(-1).ToString("yyyy-MM");
			dtpDate.DateTime = GetDate1();
			DoRefreshSheet(false);
		}

		private void btnMonthNext_Click(object sender, RoutedEventArgs e)
		{
			btnDate.Content = GetDate1().AddMonths(1).ToString("yyyy-MM");
			dtpDate.DateTime = GetDate1();
			DoRefreshSheet(false);
		}

		/// <summary>
		/// Opens the sale entry panel for a new slip for today and the current customer. A customer
		/// with trade stop set asks CustomersTable.IsSaleStopYn first, and a true result stops
		/// here.
		/// </summary>
		private void btnNew_Click(object sender, RoutedEventArgs e)
		{
			// 거래처의 거래를 중지해야 제품을 추가할 수 있는지 확인
			if (fbCustomer.Code != String.Empty)
			{
				if ((bool)m_dtRowCust["tradestop_yn"])
				{
					if (CustomersTable.IsSaleStopYn(fbCustomer.Text, true))
					{
						return;
					}
				}
			}

			// 신규
			SaleSaveUC uc = new SaleSaveUC(m_bizMode);
			// MdiChildShow can return an instance that is already open instead of the one just
			// created.
			SaleSaveUC uc2 = ((MainWindow)System.Windows.Application.Current.MainWindow).MdiChildShow(uc, false, true) as SaleSaveUC;
			if (uc2 == null)
			{
				return;
			}

			DateTime dtNew = DateTime.Today;

			// A new instance receives its start values through SetArgs, while an existing one is
			// told to start a new slip directly.
			if (uc2 == uc)
			{
				Dictionary<string, object> sa = new Dictionary<string, object>();
				sa.Add("dealdate", dtNew);
				sa.Add("custcode", fbCustomer.GetCodeToInt());
				sa.Add("custname", fbCustomer.Text);

				uc2.SetArgs(sa);
			}
			else
			{
				uc2.DoNewSlip(dtNew, fbCustomer.GetCodeToInt(), fbCustomer.Text);
			}
		}

		/// <summary>
		/// With the keep-customer option on and a customer selected, the search dialog is limited
		/// to that customer; otherwise it searches all customers of the login office.
		/// </summary>
		private void btnFind_Click(object sender, RoutedEventArgs e)
		{
			// 거래처유지
			bool isKeep = (m_cfgForm.GetValue("전표검색거래처유지", "False") == "True");

			// 전표검색
			SaleFindWindow f;

			txtSearchProd.Text = "";
			// The product box is cleared before the dialog opens so that a leftover barcode is not
			// carried over to the next slip.
			if (fbCustomer.Code == string.Empty || isKeep == false)
			{
				f = new SaleFindWindow(m_bizMode, GVar.LoginUser.OfficeCode);
			}
			else
			{
				f = new SaleFindWindow(m_bizMode, fbCustomer.GetCodeToInt(), GVar.LoginUser.OfficeCode);
			}

			f.Owner = this.Owner;
			bool? d1 = f.ShowDialog();

			// A positive result loads that slip with the summary forced and clears the session
			// scan list; any other result only returns focus.
			if (d1 == true && f.ResultMasterIdx > 0)
			{
				DoRefreshSheet(true, f.ResultMasterIdx);
				txtDealNum.Text = "";
				SetBarCodeFocus();

				//에러리스트 초기화
				m_dtTable_Err.Clear();
			}
			else
			{
				SetBarCodeFocus();
			}
		}

		private void btnExcel_Click(object sender, RoutedEventArgs e)
		{
			GMod.ExportToExcel(dataGrid1);
		}

		private void btnOption_Click(object sender, RoutedEventArgs e)
		{
			SaleManageOptionWindow win = new SaleManageOptionWindow(m_cfgForm, m_bizMode);
			win.Owner = this.Owner;

			bool? dr = win.ShowDialog();

			if (dr == true)
			{
				InitFormConfig();
			}
		}

		private void btnClose_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}

		private void btnMemo_Click(object sender, RoutedEventArgs e)
		{
		}

		private void btnRefreshSum_Click(object sender, RoutedEventArgs e)
		{
			this.Cursor = Cursors.Wait;
			RefreshSumGridAll(true, false);
			RefreshBalance();
			this.Cursor = Cursors.Arrow;
		}

		/// <summary>
		/// Filters the grid by a product-name substring. Single quotes are doubled to keep the
		/// input literal inside LIKE, so O'Neil becomes '%O''Neil%'. An empty result shows a
		/// message and removes the filter; blank input removes the filter without saving it.
		/// </summary>
		private void btnProdFilter_Click(object sender, RoutedEventArgs e)
		{
			if (fbCustomer.Code == String.Empty || m_dtTableMain.Rows.Count == 0)
			{
				MsgBox.ShowInformation(Properties.Resources.Str04222);
				return;
			}

			string sgComp = InputBox.Show(this.Owner, Properties.Resources.Str04221, m_cfgForm.GetValue("상품필터_TEXT", string.Empty), Properties.Resources.Str00058);
			
			if (!string.IsNullOrWhiteSpace(sgComp))
			{
				m_cfgForm.SetValue("상품필터_TEXT", sgComp);

				// The filter text is saved only when it is not blank, so it becomes the default
				// the next time the box is shown.
				dataGrid1.FilterString = "[pname] LIKE '%" + sgComp.Replace("'", "''") + "%'";

				if (dataGrid1.VisibleRowCount == 0)
				{
					MsgBox.ShowInformation(Properties.Resources.Str04220 + " " + sgComp);
					dataGrid1.FilterString = String.Empty;
				}
			}
			else
			{
				dataGrid1.FilterString = String.Empty;
			}
		}

		#endregion

		#region 그리드 목록 컨트롤
		/// <summary>
		/// 목록을 조회합니다.
		/// </summary>
		private void DoRefreshSheet(bool _isForceSum, int _midx = -1, bool _keepSelectedItems = false)
		{
			// Clears the per-load flags, so CheckEditable asks its admin question again for the
			// new list. Then it captures the selection if asked to, clears the rows and filter,
			// queries, reselects rows whose keys still exist, refreshes the summaries and records
			// _midx as the current slip.
			Array.Clear(m_isAsked, 0, m_isAsked.Length);

			// Selection is saved as key pairs, not row objects, because RefreshSheet replaces the
			// whole table.
			int[,] selected = null;
			if (_keepSelectedItems)
			{
				selected = GetSelectedSeqs();
			}

			// Clearing first empties the grid even if the new query returns nothing.
			if (m_dtTableMain != null)
			{
				m_dtTableMain.Clear();
			}

			dataGrid1.FilterString = String.Empty;

			this.Cursor = Cursors.Wait;
			RefreshSheet(_midx);

			if (_keepSelectedItems && selected != null)
			{
				for (int i = 0; i < selected.GetLength(0); i++)
				{
					// Rows.Find works because RefreshSheet sets the primary key on the same two
					// detail key fields; keys that no longer exist are skipped.
					DataRow dr = m_dtTableMain.Rows.Find(new object[] { selected[i, 0], selected[i, 1] });

					if (dr != null)
					{
						int listIndex = m_dtTableMain.Rows.IndexOf(dr);

						if (listIndex >= 0)
						{
							int rowHandle = dataGrid1.GetRowHandleByListIndex(listIndex);

							if (rowHandle >= 0)
							{
								dataGrid1.SelectItem(rowHandle);
							}
						}
					}
				}
			}
			RefreshSumGridAll(_isForceSum, false);
			// Set after the query, so a customer or date reload leaves it at -1; SetBarCodeFocus
			// then sends focus to the deal-number box instead of the product box.
			m_iMasterIndex = _midx;
			this.Cursor = Cursors.Arrow;
		}

		/// <summary>
		/// 그리드 목록을 조회만 합니다.
		/// </summary>
		private void RefreshSheet(int _midx = -1)
		{
			// With no customer text and no slip index there is nothing to filter on, so the
			// previous table stays.
			if (fbCustomer.Text == String.Empty && _midx == -1)
			{
				return;
			}

			// Groups detail lines by slip and product, so one grid row stands for every line of
			// that product on that slip. Quantities and amounts are summed, seq is the lowest seq
			// in the group, and issucc and inspstatus are turned into display text in SQL.
			StringBuilder s = new StringBuilder();
			s.Append("select m.dealdate, m.dealnum, m.receipt_yn, m.ocode, m.ccode, m.acnt_stat, m.remarks AS m_remarks");
			s.Append(", d.slip_type");
			s.AppendFormat(", if(c23.name = '일반', '{0}', c23.name) AS slip_typename", GVar.BizModeTitle[(int)m_bizMode]);
			s.Append(", d.pcode, d.pname, d.pnorm");
			s.Append(", MIN(d.seq) AS seq");
			// MAX, not SUM: the group has one inspected quantity, and SetInspProdQty writes the
			// new total back for the whole row.
			s.Append(", MAX(d.inspqty) AS inspqty");
			s.Append(", SUM(d.box_qty) AS box_qty");
			s.Append(", SUM(d.bowl_qty) AS bowl_qty");
			s.Append(", SUM(d.pce_qty) AS pce_qty");
			s.Append(", SUM(d.qty) AS qty");
			s.Append(", SUM(d.price) AS price");
			s.Append(", SUM(d.sup_amt) AS sup_amt");
			s.Append(", SUM(d.vat) AS vat");
			s.Append(", SUM(d.dc) AS dc");
			s.Append(", SUM(d.tot_amt) AS tot_amt");
			s.Append(", MIN(pd.loadplace) AS loadplace");
			s.Append(", d.tax_type, d.midx");
			if (GVar.ConfigDB.AddonSaleDelivery)
			{
				s.Append(", d.consignee_name, d.consignee_zipcode, d.consignee_addr_m, d.consignee_addr_d, d.consignee_telno, d.consignee_hpno, d.transport_msg, d.tracking_number");
				s.Append(", d.freight_term");
			}

			s.Append(", p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.packqty, p.bowlpackqty, p.unit, p.prod_wt, k.name AS maker_name");
			s.Append(", p.stock_mng_yn");
			s.Append(" , pd.saleprice ");
			if (GVar.ConfigDB.AddonBoxPrice)
			{
				s.Append(", d.box_price");
			}

			s.Append(", p.set_yn");
			s.Append(", c2.vattype , p.tax_yn, pd.baseprice ");
			s.Append(", CASE WHEN d.unit_det <> '' THEN d.unit_det ELSE p.unit END AS unit_det");
			s.Append(", d.office_copy_count");
			s.Append(", CASE WHEN d.office_copy_count = '0' THEN '' WHEN d.office_copy_count = '1' THEN '○' ELSE d.office_copy_count END AS office_copy_count_display");
			// Example: lines of 3 and 2 units with inspqty 5 give SUM(qty) 5, which equals
			// MAX(inspqty) 5, so the row shows "일치" (match); any other pair shows "불일치"
			// (mismatch).
			s.Append(", CASE WHEN SUM(d.qty)=MAX(d.inspqty) THEN '일치' ELSE '불일치' END AS issucc");
			s.Append(", CASE WHEN m.inspstatus = 1 THEN '검수완료' ELSE '미검수' END AS inspstatus");
			s.Append(", inspdt");
			s.Append(", MAX(d.data_updater) AS data_updater");
			s.AppendFormat(" from {0} m", MST_TABLE_NAME);
			s.AppendFormat(" inner join {0} d on m.midx = d.midx", DET_TABLE_NAME);
			s.Append(" inner JOIN " + GMod.GetTransTable("code_dictionary") + " c23 on (d.slip_type=c23.code and c23.cate_code=23" + GMod.GetTransWhr("c23") + ")");
			s.Append(" inner join product_m p on d.pcode=p.code");
			s.AppendFormat(" inner join product_d pd on (p.code=pd.pcode and pd.ocode={0})", GVar.LoginUser.OfficeCode);
			s.Append(" inner join storehouses s on d.scode=s.code");
			s.Append(" inner join product_maker k on p.maker_code=k.code");
			s.Append(" inner join customers c2 on m.ccode = c2.code ");
			s.Append(" left join customers c on pd.cust_buy_code_d = c.code");

			// A positive slip index loads that slip regardless of customer or date; otherwise the
			// query filters on the date range, or on the initial exact day, plus the selected
			// customer.
			if (_midx > 0)
			{
				s.AppendFormat(" WHERE m.midx = {0}", _midx);
			}
			else
			{
				// The exact-day filter applies only to the first query, when a full "yyyy-MM-dd"
				// was passed in.
				if (m_isFirstQuery && m_initParm.DealYearMonth.Length == 10)
				{
					s.AppendFormat(" WHERE m.dealdate = '{0}'", m_initParm.DealYearMonth);
				}
				else
				{
					s.AppendFormat(" WHERE m.dealdate BETWEEN '{0}' AND '{1}'", GetDateText1(), GetDateText2());
				}

				s.AppendFormat(" AND m.ccode = {0}", fbCustomer.GetCodeToInt());
			}

			s.Append(" AND d.pcode <> 1");
			s.Append(" GROUP BY m.dealdate, m.dealnum, m.receipt_yn, m.ocode, m.ccode, m.acnt_stat, m.remarks, d.slip_type, c23.name");
			s.Append(" , d.pcode, d.pname, d.pnorm, d.cost_amt, d.midx, p.code1, p.code2, p.pce_bcode1, p.packqty, p.bowlpackqty, p.unit");
			s.Append(" , p.prod_wt, k.name, c.comp_name, pd.buyprice, pd.saleprice, d.unit_det, p.unit, d.office_copy_count, m.inspstatus");
			s.Append(" , p.stock_mng_yn");
			s.Append(" , inspdt");
			s.Append(" ORDER BY m.dealdate, d.midx, d.seq");

			string query = s.ToString();
			// Cleared before the query runs, so the initial exact-day filter is used only once
			// even if this query returns nothing.
			m_isFirstQuery = false;
			m_dtTableMain = GVar.Db.GetDataTable(query);

			if (m_dtTableMain == null)
			{
				return;
			}

			// When a slip is loaded by index, the header follows that slip: customer finder,
			// customer details (without clearing the list), midx and the formatted deal number.
			if (_midx > 0 && m_dtTableMain.Rows.Count > 0)
			{
				this.fbCustomer.FindNameByCode(m_dtTableMain.Rows[0]["ccode"].ToString(), GVar.Db);
				RefreshCustomerInfo(fbCustomer.GetCodeToInt(), false);
				txtMidx.Text = m_dtTableMain.Rows[0]["midx"].ToString();
				// Splits the deal number 6-4-2, so "AAAAAABBBBCC" becomes "AAAAAA-BBBB-CC"; the
				// number must be at least 12 characters long.
				txtDeal.Text = m_dtTableMain.Rows[0]["dealnum"].ToString().Substring(0, 6) + "-" + m_dtTableMain.Rows[0]["dealnum"].ToString().Substring(6, 4) + "-" + m_dtTableMain.Rows[0]["dealnum"].ToString().Substring(10, 2);

				txtDealNum.Text = m_dtTableMain.Rows[0]["dealnum"].ToString();
				btnDate.Content = ((DateTime)m_dtTableMain.Rows[0]["dealdate"]).ToString("yyyy-MM");
				// Tag marks the picker change as coming from code, so dtpDate_EditValueChanged
				// does not reload.
				dtpDate.Tag = "R";
				this.dtpDate.DateTime = (DateTime)m_dtTableMain.Rows[0]["dealdate"];
				dtpDate.Tag = null;
			}

			// The key on the detail key fields is what lets DoRefreshSheet find rows again by
			// their saved selection.
			GVar.Db.CreateTablePrimaryKey(m_dtTableMain, new string[] { m_dbDet.KeyField, m_dbDet.KeyField2 });

			// 재고수량 컬럼 추가
			if (m_dtTableMain.Columns.IndexOf("jqty") == -1)
			{
				m_dtTableMain.Columns.Add(new DataColumn("jqty", typeof(double)));
			}

			dataGrid1.ItemsSource = m_dtTableMain;

			// jqty is not part of the query; it is added empty and filled from current stock only
			// when its column is visible.
			if (col_jqty.Visible)
			{
				RefreshSheetStock();
			}
			// An empty result sends focus back to the deal-number box; otherwise focus goes to the
			// product box, ready for scanning.
			if (m_dtTableMain.Rows.Count == 0)
			{
				FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false);
				txtDealNum.Text = "";
				txtDealNum.Focus();
			}
			else
			{
				txtSearchProd.Text = "";
				txtSearchProd.Focus();
			}

		}

		/// <summary>
		/// Collects the distinct product codes, queries current stock for all of them at once, and
		/// copies each stock-managed row's quantity into jqty. Rows with no stock record get
		/// DBNull. AcceptChanges stops this fill from counting as a pending row edit.
		/// </summary>
		private void RefreshSheetStock()
		{
			if (m_dtTableMain == null || m_dtTableMain.Rows.Count == 0)
			{
				return;
			}

			List<string> pcodeList = new List<string>();

			foreach (DataRow dr in m_dtTableMain.Rows)
			{
				string s1 = dr["pcode"].ToString();

				if (!pcodeList.Contains(s1))
				{
					pcodeList.Add(s1);
				}
			}

			if (pcodeList.Count == 0)
			{
				return;
			}

			// For example, codes 101 and 205 become the IN list "101,205".
			string sp1 = String.Join(",", pcodeList);
			StringBuilder s = new StringBuilder();

			// With stock sharing on, stock is totalled across all offices; otherwise it is split
			// by office and matched to each row's ocode.
			if (GVar.ConfigDB.OptUseStockShare)
			{
				s.Append("select s.pcode, SUM(s.qty) AS qty");
				s.Append(" from stock_current s");
				s.AppendFormat(" where s.pcode IN ({0})", sp1);
				s.Append(" group by s.pcode");
			}
			else
			{
				s.Append("select s.pcode, s.ocode, SUM(s.qty) AS qty");
				s.Append(" from stock_current s");
				s.AppendFormat(" where s.pcode IN ({0})", sp1);
				s.Append(" group by s.pcode, s.ocode");
			}

			DataTable df = GVar.Db.GetDataTable(s.ToString());

			if (df == null)
			{
				return;
			}

			foreach (DataRow dr in m_dtTableMain.Rows)
			{
				if ((bool)dr["stock_mng_yn"])
				{
					DataRow[] ds;

					if (GVar.ConfigDB.OptUseStockShare)
					{
						ds = df.Select(string.Format("pcode={0}", dr["pcode"]));
					}
					else
					{
						ds = df.Select(string.Format("pcode={0} AND ocode={1}", dr["pcode"], dr["ocode"]));
					}

					dr["jqty"] = ds.Length > 0 ? ds[0]["qty"] : DBNull.Value;
				}
			}

			m_dtTableMain.AcceptChanges();
			df.Dispose();
		}

		/// <summary>
		/// Returns an n-by-2 array holding (KeyField, KeyField2) for each selected row, or null
		/// when nothing is selected.
		/// </summary>
		private int[,] GetSelectedSeqs()
		{
			if (dataGrid1.SelectedItems.Count == 0)
			{
				return null;
			}

			int[,] result = new int[dataGrid1.SelectedItems.Count, 2];

			int c = -1;
			foreach (DataRowView dv in dataGrid1.SelectedItems)
			{
				// Rows with KeyField2 of 0 or less are skipped, which leaves zero pairs at the
				// end; Rows.Find then finds nothing for them.
				if ((int)dv[m_dbDet.KeyField2] > 0)
				{
					c++;
					result[c, 0] = (int)dv[m_dbDet.KeyField];
					result[c, 1] = (int)dv[m_dbDet.KeyField2];
				}
			}

			return result;
		}

		/// <summary>
		/// In monthly mode this is the first day of btnDate's month, so "yyyy-07" becomes
		/// "yyyy-07-01". In day mode it is the picker's date, and GetDateText2 returns the same
		/// day.
		/// </summary>
		private string GetDateText1()
		{
			if (cmbDateKind.SelectedIndex == 0)
			{
				return btnDate.Content.ToString() + "-01";
			}

			return dtpDate.DateText;
		}

		private DateTime GetDate1()
		{
			if (cmbDateKind.SelectedIndex == 0)
			{
				return DateTime.Parse(btnDate.Content.ToString() + "-01");
			}

			return dtpDate.DateTime;
		}

		/// <summary>
		/// In monthly mode this is the last day of btnDate's month, for example day 29 for February
		/// of a leap year.
		/// </summary>
		private string GetDateText2()
		{
			if (cmbDateKind.SelectedIndex == 0)
			{
				return DateTimeUtil.LastDayOfMonth(DateTime.Parse(btnDate.Content.ToString() + "-01")).ToString("yyyy-MM-dd");
			}
			else
			{
				return dtpDate.DateText;
			}
		}

		private DateTime GetDate2()
		{
			if (cmbDateKind.SelectedIndex == 0)
			{
				return DateTimeUtil.LastDayOfMonth(DateTime.Parse(btnDate.Content.ToString() + "-01"));
			}
			else
			{
				return dtpDate.DateTime;
			}
		}

		#endregion

		#region 거래처 컨트롤
		/// <summary>
		/// 거래처 텍스트박스 입력 이벤트 : 거래처를 변경하면 제품을 재조회하고 이전 합계를 기억하고 있던 변수를 초기화한다.
		/// </summary>
		private void fbCustomer_AfterFind(object sender, bool succ)
		{
			// A failed lookup clears the header, the summaries and the list. A successful one
			// loads the customer with list clearing, then reloads the list for that customer and
			// period with the summary forced.
			if (!succ)
			{
				ClearCustomerInfo(true);
				return;
			}

			RefreshCustomerInfo(fbCustomer.GetCodeToInt(), true);
			DoRefreshSheet(true);
		}

		/// <summary>
		/// Pressing Enter again in the customer box reloads the list for the same customer.
		/// </summary>
		private void fbCustomer_ReTryEnterKeyDown(object sender, int extra1)
		{
			DoRefreshSheet(true);
		}

		/// <summary>
		/// 거래처 정보를 조회합니다.
		/// </summary>
		private void RefreshCustomerInfo(int _customerCode, bool _isClearDetail)
		{
			// Clears first, so a failed query leaves the header blank instead of showing the
			// previous customer.
			ClearCustomerInfo(_isClearDetail);

			// A code of 0 or less shows only the balance, which is the all-customer total when the
			// finder is empty.
			if (_customerCode <= 0)
			{
				RefreshBalance();
				return;
			}

			StringBuilder s = new StringBuilder();
			s.Append("select c.code, c.comp_alias, c.charge_code, c.charge_code2, c.ceo_name, c.comp_sn, c.telno, c.hpno, c.faxno, c.tradestop_yn, c.vattype, c.limit_amt, limit_amt_off_yn, LEFT(c.memo, 1) AS `memo`");

			// Price tier, discount rate and balance columns are chosen by mode and aliased to one
			// set of names, so the code below reads the same fields in either mode.
			if (m_bizMode == BizMode.BUY)
			{
				s.Append(", c.buy_price_no AS price_no, c.buy_dcrate AS dcrate, c.cur_arrear AS cur_baln");
			}
			else
			{
				s.Append(", c.sale_price_no AS price_no, c.sale_dcrate AS dcrate, c.cur_recvbl AS cur_baln");
			}

			if (GVar.ConfigDB.AddonMarsaYn)
			{
				s.Append(", c.ocode");
			}

			s.Append(", e1.name AS charge_name");
			if (GVar.ConfigDB.AddonHanForYu)
			{
				s.Append(", c.han_deposit_amt");
			}

			s.Append(" from customers c");
			s.Append(" left join employees e1 on c.charge_code = e1.code");
			s.AppendFormat(" where c.code = {0}", _customerCode);

			string query = s.ToString();

			DataTable dt = GVar.Db.GetDataTable(query);

			if (dt == null)
			{
				return;
			}

			// Only the first row is used, so the customer code is expected to exist.
			this.m_dtRowCust = dt.Rows[0];

			txtCustName.Text = this.m_dtRowCust["comp_alias"].ToString();
			txtCeoName.Text = this.m_dtRowCust["ceo_name"].ToString();
			txtTelNo1.Text = this.m_dtRowCust["telno"].ToString();
			txtHpNo.Text = this.m_dtRowCust["hpno"].ToString();
			txtFaxNo.Text = this.m_dtRowCust["faxno"].ToString();
			txtCharge.Text = this.m_dtRowCust["charge_name"].ToString();
			txtMultiPriceName.Text = MultiPriceNameTable.GetMultiPriceName(GVar.Db, m_bizMode, (int)this.m_dtRowCust["price_no"]);
			txtDcRate.Text = this.m_dtRowCust["dcrate"].ToString();
			// Setting the index fires cmbVattype_SelectionChanged. After ClearCustomerInfo sets it
			// to -1, RemovedItems is empty, so no database update or question follows.
			cmbVattype.SelectedIndex = Convert.ToInt32(m_dtRowCust["vattype"]);
			// When this is called from RefreshSheet for a slip, the rows are already loaded and
			// their status is shown in blue (complete) or red. When it is called with clearing,
			// the list has just been emptied and the status stays blank.
			if (m_dtTableMain != null && m_dtTableMain.Rows.Count > 0)
			{
				txtInspStatus.Text = m_dtTableMain.Rows[0]["inspstatus"].ToString();
				if (m_dtTableMain.Rows[0]["inspstatus"].ToString() == "검수완료")
				{
					txtInspStatus.Foreground = Brushes.Blue;
				} else
					txtInspStatus.Foreground = Brushes.Red;
			}
			EnabledCustomerInfo(true);

			// Index 1 hides the balance; any other index shows it.
			if (cmbHideSumType.SelectedIndex != 1)
			{
				double bal;

				// The real-balance setting takes the balance from RepairListTable.LastValue
				// instead of the stored receivable column.
				if (GVar.ConfigDB.OptRealBalanceYn)		// 실 잔액 기준일 경우
				{
					bal = RepairListTable.LastValue(_customerCode, m_bizMode, -1);
				}
				else
				{
					bal = (double)this.m_dtRowCust["cur_baln"];
				}

				txtBalance.Content = string.Format("{0:#,##0.#####}", bal);
			}
		}

		/// <summary>
		/// 거래처 정보를 초기화
		/// </summary>
		private void ClearCustomerInfo(bool _isClearDetail)
		{
			// Also resets the summary cache through ClearSumGridAll; the list is cleared only when
			// the caller asks for it.
			this.m_dtRowCust = null;

			txtMidx.Text = string.Empty;
			txtDeal.Text = string.Empty;
			txtDealNum.Text = string.Empty;
			txtCustName.Text = string.Empty;
			txtInspStatus.Text = string.Empty;
			txtCeoName.Text = string.Empty;
			txtTelNo1.Text = string.Empty;
			txtHpNo.Text = string.Empty;
			txtFaxNo.Text = string.Empty;
			txtCharge.Text = string.Empty;
			txtMultiPriceName.Text = string.Empty;
			txtDcRate.Text = "0";
			txtBalance.Content = string.Empty;
			cmbVattype.SelectedIndex = -1;

			ClearSumGridAll();

			// RefreshSheet passes false here so the slip it has just loaded is not emptied.
			if (_isClearDetail && m_dtTableMain != null)
			{
				m_dtTableMain.Clear();
			}
		}

		/// <summary>
		/// 잔액정보 표시
		/// </summary>
		private void RefreshBalance()
		{
			// Shows the receivable balance in txtBalance, or nothing when summaries are hidden.
			if (cmbHideSumType.SelectedIndex == 1)
			{
				return;
			}

			// With no customer and the default skip setting, the all-customer total is not
			// queried.
			if (this.fbCustomer.Code == string.Empty && m_cfgForm.GetValue("전체거래처집계생략", "True") == "True")
			{
				return;
			}

			StringBuilder s = new StringBuilder();
			s.Append("SELECT");

			if (m_bizMode == BizMode.BUY)
			{
				s.Append(" SUM(c.cur_arrear) AS cur_baln");
			}
			else
			{
				s.Append(" SUM(c.cur_recvbl) AS cur_baln");
			}

			s.Append(" FROM customers c");

			// With a customer selected, the sum covers that customer alone.
			if (fbCustomer.Code != string.Empty)
			{
				s.AppendFormat(" WHERE c.code = {0}", fbCustomer.GetCodeToInt());
			}

			string query = s.ToString();
			object val = GVar.Db.ExecuteScalarObject(query);

			if (val == null || val == DBNull.Value)
			{
				return;
			}

			// For a single customer, the figure shown comes from RepairListTable.LastValue, and
			// the summed value only confirms that a result exists; the summed value is shown only
			// for all customers.
			if (fbCustomer.Code != String.Empty)
			{
				txtBalance.Content = string.Format("{0:#,##0.#####}", RepairListTable.LastValue(fbCustomer.GetCodeToInt(), m_bizMode, -1));
				return;
			}
			else
			{
				txtBalance.Content = string.Format("{0:#,##0.#####}", val);
			}
		}
		#endregion

		#region 합계 그리드 컨트롤

		/// <summary>
		/// 합계 그리드를 초기화 합니다.
		/// </summary>
		private void InitSpread2()
		{
			// Builds the summary grid. In BUY mode the receipt columns are relabelled.
			dataGridSum.SetMjStyle(
				m_cfgGrid,
				this,
				MjDataGrid.MjDataGridStyle.VIEW,
				MjDataGrid.CustomSummaryType.SUM,
				true
			);


			if (m_bizMode == BizMode.BUY)
			{
				dataGridSum.Columns["sum_recv"].Header = Properties.Resources.Str01501;
				dataGridSum.Columns["sum_recvdc"].Header = Properties.Resources.Str04223;
				dataGridSum.Columns["sum_recvtot"].Header = Properties.Resources.Str02153;
			}

			dataGridSum.SetColumnTypeNumber("sum_sup", GVar.ConfigDB.OptAmtDecNum);
			dataGridSum.SetColumnTypeNumber("sum_vat", GVar.ConfigDB.OptAmtDecNum);
			dataGridSum.SetColumnTypeNumber("sum_dc", GVar.ConfigDB.OptAmtDecNum);
			dataGridSum.SetColumnTypeNumber("sum_tot", GVar.ConfigDB.OptAmtDecNum);
			dataGridSum.SetColumnTypeNumber("sum_tot2", GVar.ConfigDB.OptAmtDecNum);
			dataGridSum.SetColumnTypeNumber("sum_tot3", GVar.ConfigDB.OptAmtDecNum);
			dataGridSum.SetColumnTypeNumber("sum_qty", GVar.ConfigDB.OptQtyDecNum);
			dataGridSum.SetColumnTypeNumber("sum_recv", GVar.ConfigDB.OptAmtDecNum);
			dataGridSum.SetColumnTypeNumber("sum_recvdc", GVar.ConfigDB.OptAmtDecNum);
			dataGridSum.SetColumnTypeNumber("sum_recvtot", GVar.ConfigDB.OptAmtDecNum);

			
			// Every value column is double, because RefreshSumGridRow casts them to double when it
			// adds to them.
			m_dtTableSum = new DataTable();
			m_dtTableSum.Columns.Add("sum_type", typeof(string));
			m_dtTableSum.Columns.Add("sum_sup", typeof(double));
			m_dtTableSum.Columns.Add("sum_vat", typeof(double));
			m_dtTableSum.Columns.Add("sum_dc", typeof(double));
			m_dtTableSum.Columns.Add("sum_tot", typeof(double));
			m_dtTableSum.Columns.Add("sum_tot2", typeof(double));
			m_dtTableSum.Columns.Add("sum_tot3", typeof(double));
			m_dtTableSum.Columns.Add("sum_qty", typeof(double));
			m_dtTableSum.Columns.Add("sum_recv", typeof(double));
			m_dtTableSum.Columns.Add("sum_recvdc", typeof(double));
			m_dtTableSum.Columns.Add("sum_recvtot", typeof(double));

			// Only the label column is filled here. The row order (slip, day, month, year) must
			// match the rowHandle values 0 to 3 used by the refresh code.
			m_dtTableSum.Rows.Add(new object[] { "건" });
			m_dtTableSum.Rows.Add(new object[] { "일" });
			m_dtTableSum.Rows.Add(new object[] { "월" });
			m_dtTableSum.Rows.Add(new object[] { "년" });


			dataGridSum.ItemsSource = m_dtTableSum;
		}

		/// <summary>
		/// 현재 거래처 정보에 대하여 합계를 완료합니다.
		/// _isForceSum = true 이면 강제로 새로 조회합니다.
		/// _isRecvOnly = true 이면 입금관련만 조회합니다.
		/// </summary>
		private void RefreshSumGridAll(bool _isForceSum, bool _isRecvOnly)
		{
			// Takes the slip and date from the focused row, then refreshes each of the four layers
			// whose cache key changed and whose mode allows it. The slip and day rows need a mode
			// other than 1, the month row needs mode 0 or 3, and the year row needs mode 0. A
			// layer that its mode hides is cleared.
			int customerCode = fbCustomer.GetCodeToInt();
			if (customerCode == 0 && m_cfgForm.GetValue("전체거래처집계생략", "True") == "True")
			{
				ClearSumGridAll();
				return;
			}

			if (_isForceSum)
			{
				ClearSumGridAll();
			}

			//현재 보여지는 라인에서 거래처, 거래일을 구함
			DateTime dt;

			DateTime dtNow = GetDate1();

			int midx = 0;

			// With no rows, the day row uses today when the viewed month is the current month, and
			// otherwise MinValue, which leaves the day row cleared.
			if (m_dtTableMain == null || m_dtTableMain.Rows.Count == 0)
			{
				if (dtNow.Year == DateTime.Today.Year && dtNow.Month == DateTime.Today.Month)
				{
					dt = DateTime.Today;
				}
				else
				{
					dt = DateTime.MinValue;
				}

			}
			else
			{
				// If no row view can be found for the focus, every summary row keeps its current
				// values.
				DataRowView dr = GetFocusedRowView();
				if (dr == null)
				{
					return;
				}

				dt = (DateTime)dr["dealdate"];
				midx = (int)dr["midx"];
			}

			// Example: moving between two rows of the same slip and day leaves midx and dt
			// unchanged, so no layer is queried again; moving to a different slip on the same day
			// queries only the slip row.
			int rowHandle = 0;

			// 1층 전표별
			if (midx != m_oldSumMidx)
			{
				if (cmbHideSumType.SelectedIndex != 1 && midx > 0)
				{
					RefreshSumGridRow(rowHandle, customerCode, dt, midx, _isRecvOnly);
					m_oldSumMidx = midx;
				}
				else
				{
					ClearSumGridRow(rowHandle);
					m_oldSumMidx = 0;
				}
			}
			else if (cmbHideSumType.SelectedIndex == 1 && m_oldSumMidx > 0)
			{
				ClearSumGridRow(rowHandle);
				m_oldSumMidx = 0;
			}

			// 2층 일별
			rowHandle = 1;
			// The day row is compared against the previous customer as well, because m_oldSumCCode
			// is updated only at the end.
			if (customerCode != m_oldSumCCode || dt != m_oldSumDate)
			{
				if (cmbHideSumType.SelectedIndex != 1 && dt > DateTime.MinValue)
				{
					RefreshSumGridRow(rowHandle, customerCode, dt, midx, _isRecvOnly);
					m_oldSumDate = dt;
				}
				else
				{
					ClearSumGridRow(rowHandle);
					m_oldSumDate = DateTime.MinValue;
				}
			}
			else if (cmbHideSumType.SelectedIndex == 1 && m_oldSumDate > DateTime.MinValue)
			{
				ClearSumGridRow(rowHandle);
				m_oldSumDate = DateTime.MinValue;
			}

			// 3층 월별
			rowHandle = 2;
			// The month and year rows use the viewed period from GetDate1, not the focused row's
			// date.
			if (customerCode != m_oldSumCCode || dtNow.Year != m_oldSumMonth.Year || dtNow.Month != m_oldSumMonth.Month)
			{
				if (cmbHideSumType.SelectedIndex == 0 || cmbHideSumType.SelectedIndex == 3)
				{
					RefreshSumGridRow(rowHandle, customerCode, dtNow, midx, _isRecvOnly);
					m_oldSumMonth = dtNow;
				}
				else
				{
					ClearSumGridRow(rowHandle);
					m_oldSumMonth = DateTime.MinValue;
				}
			}
			else if ((cmbHideSumType.SelectedIndex != 0 && cmbHideSumType.SelectedIndex != 3) && m_oldSumMonth > DateTime.MinValue)
			{
				ClearSumGridRow(rowHandle);
				m_oldSumMonth = DateTime.MinValue;
			}

			// 4층 년별
			rowHandle = 3;
			if (customerCode != m_oldSumCCode || dtNow.Year != m_oldSumYear)
			{
				if (cmbHideSumType.SelectedIndex == 0)
				{
					RefreshSumGridRow(rowHandle, customerCode, dtNow, midx, _isRecvOnly);
					m_oldSumYear = dtNow.Year;
				}
				else
				{
					ClearSumGridRow(rowHandle);
					m_oldSumYear = 0;
				}
			}
			else if (cmbHideSumType.SelectedIndex != 0 && m_oldSumYear > 0)
			{
				ClearSumGridRow(rowHandle);
				m_oldSumYear = 0;
			}

			// Stored last, so that every layer above compared against the previous customer.
			m_oldSumCCode = customerCode;
		}

		/// <summary>
		/// 이전 합계를 초기화 합니다.
		/// </summary>
		private void ClearSumGridAll()
		{
			// Resetting every key forces the next RefreshSumGridAll to query each row its mode
			// allows.
			m_oldSumCCode = 0;
			m_oldSumGCode = 0;
			m_oldSumMidx = 0;
			m_oldSumDate = DateTime.MinValue;
			m_oldSumMonth = DateTime.MinValue;
			m_oldSumYear = 0;

			// 출력 중인 합계만 초기화한다.
			for (int row = 0; row < m_dtTableSum.Rows.Count; row++)
			{
				// Clears all four rows whatever the hide mode is.
				ClearSumGridRow(row);
			}
		}

		private void ClearSumGridRow(int _rowidx)
		{
			// Column 0 holds the row label, so clearing starts at column 1.
			for (int col = 1; col < m_dtTableSum.Columns.Count; col++)
			{
				m_dtTableSum.Rows[_rowidx][col] = DBNull.Value;
			}
		}

		/// <summary>
		/// 합계를 한 줄씩 조회합니다.
		/// </summary>
		private void RefreshSumGridRow(int _rowidx, int _customerCode, DateTime _date, int _midx, bool _isRecvOnly)
		{
			// Fills one summary row with two queries: sales by tax type (skipped when _isRecvOnly
			// is true) and receipts for the same scope. A customer code of 0 means all customers.
			string fn;
			string[] taxSumFields = { "sum_sup", "sum_vat", "sum_dc", "sum_tot", "sum_qty" };
			DataRow dr;

			StringBuilder s = new StringBuilder();

			// Example: a tax_type 0 group totalling 1,100 and a tax_type 1 group totalling 500
			// give sum_tot 1,600, sum_tot3 1,100 and sum_tot2 500.
			if (!_isRecvOnly)
			{
				s.Append("SELECT tax_type, SUM(d.qty) AS sum_qty, SUM(d.sup_amt) AS sum_sup, SUM(d.vat) AS sum_vat, SUM(d.dc) AS sum_dc, SUM(d.tot_amt) AS sum_tot");
				s.AppendFormat(" FROM {0} AS m", MST_TABLE_NAME);
				s.AppendFormat(" INNER JOIN {0} AS d ON m.midx = d.midx", DET_TABLE_NAME);
				s.Append(" WHERE 1 = 1");

				// The sale and receipt queries use the same customer filter and the same period
				// filter, chosen by row index.
				if (_customerCode > 0)
				{
					s.AppendFormat(" AND m.ccode = {0}", _customerCode);
				}

				switch (_rowidx)
				{
					case 0:		// 전표별
						s.AppendFormat(" AND m.midx = {0}", _midx);
						break;
					case 1:		// 일별
						s.AppendFormat(" AND m.dealdate = '{0}'", DateTimeUtil.GetDate(_date));
						break;
					case 2:		// 월별
						s.AppendFormat(" AND m.dealdate BETWEEN '{0}' AND '{1}'", DateTimeUtil.FirstDayOfMonthToString(_date), DateTimeUtil.LastDayOfMonthToString(_date));
						break;
					case 3:		// 년별
						// The literal month and day in these format strings produce the first and
						// last day of the date's year.
						s.AppendFormat(" AND m.dealdate BETWEEN '{0}' AND '{1}'", _date.ToString("yyyy-01-01"), _date.ToString("yyyy-12-31"));
						break;
				}

				s.Append(" GROUP BY tax_type");

				string query = s.ToString();
				DataTable dt = GVar.Db.GetDataTable(query);

				for (int i = 0; i < taxSumFields.Length; i++)
				{
					fn = taxSumFields[i];
					// Fields start at 0, so a period with no sales shows 0 rather than an empty
					// cell, and the double casts below always have a value to read.
					m_dtTableSum.Rows[_rowidx][fn] = 0;
				}

				m_dtTableSum.Rows[_rowidx]["sum_tot2"] = 0;
				m_dtTableSum.Rows[_rowidx]["sum_tot3"] = 0;

				// With no rows returned, sum_tot and sum_tot3 stay at 0, so sum_tot2 becomes 0.
				foreach (DataRow vat_sum_dr in dt.Rows)
				{
					for (int i = 0; i < taxSumFields.Length; i++)
					{
						fn = taxSumFields[i];

						if (vat_sum_dr[fn] != DBNull.Value)
						{
							m_dtTableSum.Rows[_rowidx][fn] = (double)m_dtTableSum.Rows[_rowidx][fn] + (double)vat_sum_dr[fn];
						}
					}

					// Convert.ToSByte accepts any integer type the database returns for tax_type.
					if (Convert.ToSByte(vat_sum_dr["tax_type"]) == 0 && vat_sum_dr["sum_tot"] != DBNull.Value)
					{
						m_dtTableSum.Rows[_rowidx]["sum_tot3"] = (double)m_dtTableSum.Rows[_rowidx]["sum_tot3"] + (double)vat_sum_dr["sum_tot"];
					}
				}

				dt.Dispose();

				// sum_tot2 is the total for every tax type other than 0.
				m_dtTableSum.Rows[_rowidx]["sum_tot2"] = (double)m_dtTableSum.Rows[_rowidx]["sum_tot"] - (double)m_dtTableSum.Rows[_rowidx]["sum_tot3"];
			}

			s.Clear();
			// Receipts are linked to the slip through dealidx, and to the other rows through their
			// dates.
			s.Append("SELECT SUM(m.amount) AS sum_recv, SUM(m.dc) AS sum_recvdc, SUM(m.total) AS sum_recvtot");
			s.AppendFormat(" FROM {0} AS m", PAY_TABLE_NAME);
			s.Append(" WHERE 1 = 1");

			if (_customerCode > 0)
			{
				s.AppendFormat(" AND m.ccode = {0}", _customerCode);
			}

			switch (_rowidx)
			{
				case 0:		// 전표별
					s.AppendFormat(" AND m.dealidx = {0}", _midx);
					break;
				case 1:		// 일별
					s.AppendFormat(" AND m.dealdate = '{0}'", DateTimeUtil.GetDate(_date));
					break;
				case 2:		// 월별
					s.AppendFormat(" AND m.dealdate BETWEEN '{0}' AND '{1}'", DateTimeUtil.FirstDayOfMonthToString(_date), DateTimeUtil.LastDayOfMonthToString(_date));
					break;
				case 3:		// 년별
					s.AppendFormat(" AND m.dealdate BETWEEN '{0}' AND '{1}'", _date.ToString("yyyy-01-01"), _date.ToString("yyyy-12-31"));
					break;
			}

			string query2 = s.ToString();
			dr = GVar.Db.GetDataRow(query2);

			string[] fsb = { "sum_recv", "sum_recvdc", "sum_recvtot" };
			for (int i = 0; i < fsb.Length; i++)
			{
				fn = fsb[i];
				// A receipt field that is null becomes 0, so every row shows a number after a
				// refresh.
				m_dtTableSum.Rows[_rowidx][fn] = (dr[fn] == DBNull.Value) ? 0 : dr[fn];
			}
		}
		#endregion


		#region 집계숨김설정

		private void cmbHideSumType_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Skips the first selection made in InitControls.
			if (e.RemovedItems.Count == 0)
			{
				return;
			}

			m_cfgForm.SetValue("집계숨김설정Index", cmbHideSumType.SelectedIndex.ToString());

			// Without force, rows that are still allowed keep their cached values, and rows the
			// new mode hides are cleared.
			RefreshSumGridAll(false, false);

			// Index 1 blanks the balance; other modes fetch it again only if it is currently
			// blank.
			if (cmbHideSumType.SelectedIndex == 1)
			{
				txtBalance.Content = string.Empty;
			}
			else
			{
				if (txtBalance.Content.ToString() == String.Empty)
				{
					RefreshBalance();
				}
			}
		}
		#endregion

		#region 공통 부분
		private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
		{
			// int.MinValue is the grid's invalid row handle; it appears when no row has focus.
			if (tableView1.FocusedRowHandle == int.MinValue)
			{
				return;
			}

			RefreshSumGridAll(false, false);
		}

		private void dataGrid1_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
		{
			//수익율 계산
			bool bProfitAmt = false;
			double cost_amt = 0;
			double sale_amt = 0;

			if (e.IsSetData)
			{
				return;
			}

			if (bProfitAmt)
			{
				object num = null;

				switch (GVar.ConfigDB.OptProfitFormulaType)
				{
					case 0:		// 판가 대비 이익금
						if (sale_amt != 0)
						{
							num = (sale_amt - cost_amt) / sale_amt;
						}
						break;
					case 1:		// 매입가 대비 이익금
						if (cost_amt != 0)
						{
							num = (sale_amt - cost_amt) / cost_amt;
						}
						break;
					case 2:		// 매입가 대비 판매가
						if (cost_amt != 0)
						{
							num = sale_amt / cost_amt;
						}
						break;
					case 3:		// 판매가 대비 매입가
						if (sale_amt != 0)
						{
							num = cost_amt / sale_amt;
						}
						break;
				}

				if (num != null)
				{
					e.Value = (double)num * 100;
				}
			}
		}

		private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
		{
		}

		private void DataEdit()
		{
			// Opens the sale entry panel on the focused row's slip and line. If a panel is already
			// open, it is told to reload at that slip and seq.
			DataRowView dr = GetFocusedRowView();

			if (dr == null)
			{
				return;
			}

			int midx = (int)dr["midx"];
			int seq = (int)dr["seq"];

			SaleSaveUC uc = new SaleSaveUC(m_bizMode, midx, seq);
			SaleSaveUC uc2 = ((MainWindow)System.Windows.Application.Current.MainWindow).MdiChildShow(uc) as SaleSaveUC;

			if (uc2 == null)
			{
				return;
			}

			if (uc2 != uc)
			{
				uc2.RefreshDataTable(midx, seq);
			}
		}

		private int GetFocusedRowMidx()
		{
			// A negative handle, such as a group row or no focus, returns -1.
			int handle = dataGrid1.View.FocusedRowHandle;

			if (handle < 0)
			{
				return -1;
			}

			DataRowView rv = dataGrid1.GetRow(handle) as DataRowView;

			if (rv == null)
			{
				return -1;
			}

			return (int)rv.Row["midx"];
		}

		private DataRowView GetFocusedRowView()
		{
			int handle = dataGrid1.View.FocusedRowHandle;

			// A group row holds no data, so its handle is turned into a data row handle inside
			// that group before the row is read.
			if (handle == int.MinValue)
			{
				return null;
			}
			//그룹핑시 핸들을 읽어오지 못하여 추가
			if (dataGrid1.IsGroupRowHandle(handle))
			{
				handle = dataGrid1.GetDataRowHandleByGroupRowHandle(handle);
			}
			return dataGrid1.GetRow(handle) as DataRowView;
		}

		private int GetRowMidx(int _rowHandle)
		{
			if (_rowHandle < 0)
			{
				return -1;
			}

			DataRowView rv = dataGrid1.GetRow(_rowHandle) as DataRowView;

			if (rv == null)
			{
				return -1;
			}

			return (int)rv.Row["midx"];
		}

		private DataRowView GetRowView(int _rowHandle)
		{
			if (_rowHandle < 0)
			{
				return null;
			}

			return dataGrid1.GetRow(_rowHandle) as DataRowView;
		}

		private void MinMaxDateSelectedRows(out DateTime _minDate, out DateTime _maxDate)
		{
			if (dataGrid1.SelectedItems.Count == 0)
			{
				_minDate = GetFocusedRowDate();
				_maxDate = _minDate;
				return;
			}

			// Scans the selected rows for the earliest and latest dealdate. With no selection,
			// both come from the focused row, or today when nothing has focus.
			_minDate = (DateTime)((DataRowView)dataGrid1.SelectedItems[0])["dealdate"];
			_maxDate = _minDate;

			for (int r = 1; r < dataGrid1.SelectedItems.Count; r++)
			{
				DateTime dt = (DateTime)((DataRowView)dataGrid1.SelectedItems[r])["dealdate"];

				// A date earlier than the minimum cannot also be later than the maximum, so
				// else-if is enough.
				if (_minDate.CompareTo(dt) > 0)
				{
					_minDate = dt;
				}
				else if (_maxDate.CompareTo(dt) < 0)
				{
					_maxDate = dt;
				}
			}
		}

		private DateTime GetFocusedRowDate()
		{
			DataRowView dr = (DataRowView)dataGrid1.GetFocusedRow();

			if (dr == null)
			{
				return DateTime.Today;
			}

			return (DateTime)dr["dealdate"];
		}

		#endregion

		#region 공통팝업

		private void btnCustInfo_Click(object sender, RoutedEventArgs e)
		{
			if (fbCustomer.Code == "")
			{
				System.Windows.MessageBox.Show(Properties.Resources.Str05026);
				return;
			}

			this.ShowCustomerInfoWindow(fbCustomer.GetCodeToInt());
		}

		private void ShowCustomerInfoWindow(int _ccode)
		{
			// Opens the customer editor modally for the given code; a code of 0 shows a message
			// instead.
			if (_ccode == 0)
			{
				MsgBox.ShowInformation(Properties.Resources.Str04056);
				return;
			}

			CustomersSaveWindow cs = new CustomersSaveWindow(SaveMode.EDIT, false);
			cs.Code = _ccode.ToString();
			cs.Owner = this.Owner;
			cs.BizType = m_bizMode;
			cs.ShowDialog();
		}

		#endregion

		#region 부가세구분 행추가 및 부가세 재계산

		private void cmbVattype_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			ComboBox _cmb = sender as ComboBox;

			// Records whether the change came without the dropdown open. cmbVattype_DropDownClosed
			// uses it to avoid a second recalculation after a change made through the dropdown.
			m_bHandleCmbVattype = !_cmb.IsDropDownOpen;

			// Ignores the first selection or a cleared selection, such as the ones made by
			// ClearCustomerInfo and RefreshCustomerInfo.
			if (e.RemovedItems.Count == 0 || e.AddedItems.Count == 0)
			{
				return;
			}

			if (fbCustomer.Code == String.Empty)
			{
				return;
			}

			// On No, the previous item is restored with this handler detached, so the restore does
			// not ask again.
			if (MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04332, ((ComboBoxItem)(e.AddedItems[0])).Content.ToString()), Properties.Resources.Str04067) == MessageBoxResult.No)
			{
				cmbVattype.SelectionChanged -= this.cmbVattype_SelectionChanged;
				cmbVattype.SelectedItem = e.RemovedItems[0];
				cmbVattype.SelectionChanged += this.cmbVattype_SelectionChanged;
				return;
			}

			// Writes the new VAT mode to the customer record, then recalculates the selected rows
			// without asking again.
			GVar.Db.ExecuteNonQuery("UPDATE customers SET vattype = {0} WHERE code = {1}", cmbVattype.SelectedIndex, fbCustomer.Code);

			try
			{
				// Takes the text after ':' in the old and new items; if that fails, only a message
				// is shown and the database update stays.
				CustomersTable.WriteUpdatedLogRow("부가세구분", e.RemovedItems[0].ToString().Split(':')[1].Trim(), cmbVattype.SelectedItem.ToString().Split(':')[1].Trim(), fbCustomer.Code, "전표관리_콤보박스수정");
			}
			catch (Exception)
			{
				MsgBox.ShowInformation("거래처 수정로그 작성에 실패하였습니다.");
			}

			reCalcVat(false);
		}

		private void reCalcVat(bool _isAsk)
		{
			// Cleared so CheckEditable asks about resetting the issued receipt once for this run.
			m_isReceipt = false;

			if (m_dtTableMain.Rows.Count < 1)
			{
				return;
			}

			if (dataGrid1.SelectedItems.Count == 0)
			{
				return;
			}

			if (_isAsk && MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04335, ((ComboBoxItem)(cmbVattype.SelectedItem)).Content.ToString()), Properties.Resources.Str04333) == MessageBoxResult.No)
			{
				return;
			}

			// Works only on the selected rows. Each row loads its master, passes CheckEditable,
			// and is recalculated and saved by UpdateTableMain. The first failure stops the loop,
			// and rows saved before it stay saved.
			foreach (DataRowView dr in dataGrid1.SelectedItems)
			{
				int ind = m_dtTableMain.Rows.IndexOf(dr.Row);

				// CheckEditable reads m_dtRowMst, so the row's master must be loaded first.
				GetMainRowMst(dr.Row["midx"].ToString());

				if (!CheckEditable(0, true, true))
				{
					return;
				}
				else if (UpdateTableMain(dr.Row, "c.vattype", ind) == false)
				{
					// Undoes this row's in-memory changes after a failed save so the grid matches
					// the database.
					m_dtTableMain.Rows[ind].RejectChanges();
					return;
				}
			}

			// Reselects the focused row and reports that the recalculation is finished.
			dataGrid1.SelectItem(dataGrid1.View.FocusedRowHandle);
			MessageBox.Show(Properties.Resources.Str04069);
			dataGrid1.View.Focus();
		}

		private bool CheckEditable(int _actionType, bool _changeReceiptState, bool _dbUpdateReceiptState)
		{
			string title = Properties.Resources.Str01779;

			// Action type 1 is delete: it needs DEL permission and uses a different title in
			// messages. Type 2 skips the tax-issued check, and every other value needs EDIT
			// permission. Checks run in this order: permission, read-only, closed data, office
			// ownership, tax issued, receipt closed, accounting slip, sign-up in progress. The
			// first failure returns false.
			SetReadOnlyAuth(!GVar.Auth.GetValue("SaleSaveUC", m_bizMode.ToString(), DbObject.AuthorityType.EDIT));

			if (_actionType == 1)
			{
				if (!GVar.Auth.CheckAuth("SaleSaveUC", m_bizMode.ToString(), DbObject.AuthorityType.DEL, false, true, true))
				{
					return false;
				}

				title = Properties.Resources.Str00321;
			}
			else
			{
				if (!GVar.Auth.CheckAuth("SaleSaveUC", m_bizMode.ToString(), DbObject.AuthorityType.EDIT, false, true, true))
				{
					return false;
				}
			}

			if (m_isReadOnlyAuth)
			{
				MsgBox.ShowInformation(string.Format(Properties.Resources.Str04343, title));
				return false;
			}

			if (m_isClosedData)
			{
				MsgBox.ShowInformation(Properties.Resources.MSG_DATA_CLOSED);
				return false;
			}


			// 오너이면서 오너가 아닌 경우
			if ((int)m_dtRowOffice["code"] != GVar.LoginUser.OfficeCode)
			{
				if (GVar.LoginUser.IsAdmin)
				{
					// 관리자로서 매장으로 수정하는 경우
					if (m_isAsked[0] == false)
					{
						if (MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04369, title)) == MessageBoxResult.No)
						{
							return false;
						}

						m_isAsked[0] = true;
					}
				}
				else
				{
					// 매장으로서 다른 매장의 데이터를 수정하는 경우
					MsgBox.ShowInformation(string.Format(Properties.Resources.Str04366, title));
					return false;
				}
			}

			// 세금계산서를 발행했는지 검사
			if (m_taxIssuedType != TaxIssuedType.NONE && _actionType != 2)
			{
				// The lock-taxed setting refuses the edit outright. Otherwise a separate
				// permission is required, and a delete also asks for confirmation.
				if (GVar.ConfigDB.OptLockTaxedSale)
				{
					MsgBox.ShowInformation(Properties.Resources.Str04367);
					return false;
				}
				else
				{
					if (!GVar.Auth.GetValue("SaleSaveUC_TAXED_EDIT_SALE", DbObject.AuthorityType.VIEW_OR_USE))
					{
						MsgBox.ShowInformation(Properties.Resources.Str04345);
						return false;
					}

					if (_actionType == 1)
					{
						if (MsgBox.ShowYesNo(Properties.Resources.Str04344) == MessageBoxResult.No)
						{
							return false;
						}
					}
				}
			}

			// 마감(거래내역서발행) 확인
			if ((bool)m_dtRowMst["receipt_yn"] && m_bizMode == BizMode.SALE)
			{
				// For a sale slip with a receipt issued: the closed-edit permission is required.
				if (!GVar.Auth.GetValue("SaleSaveUC_CLOSED_EDIT", DbObject.AuthorityType.VIEW_OR_USE))
				{
					MsgBox.ShowInformation(Properties.Resources.Str04368);
					return false;
				}
				
				if (GVar.ConfigDB.AddonSaleOutResult && m_bizMode == BizMode.SALE)       // 출고전표인 경우 
				{
					
					// With the sale-out add-on, a slip that has rows in sale_out is refused until
					// the shipment is cancelled.
					if (GVar.Db.GetRowCount("sale_out","midx = " + m_dtRowMst["midx"]?.ToString() , true) > 0) // 출하처리된 경우만 출하취소 처리후 다시 수정 삭제가능
					{
						MessageBox.Show("출고확정된 건은 출고취소 후 수정 및 삭제가 가능합니다.", Properties.Resources.Str01055);
						return false;
					}
				}

				// 발행 건 수정 시 미발행 처리(세금계산서)
				if (_changeReceiptState && bool.Parse(GVar.ConfigDB.GetValue("발행건수정시미발행", "True")))
				{
					// Asks once per m_isReceipt cycle; after the user agrees, later rows in the
					// same run clear the receipt without asking again.
					if (m_isReceipt == false)
					{
						if (MsgBox.ShowYesNo(Properties.Resources.Str04365, Properties.Resources.Str04346, true) == MessageBoxResult.Yes)
						{
							m_isReceipt = true;
						}
						else
						{
							return false;
						}
					}

					// Clears the receipt flag, date and publisher on the master row. The database
					// is updated only when _dbUpdateReceiptState is set.
					TableBase.ChangedAssign(m_dtRowMst, "receipt_yn", false);
					TableBase.ChangedAssign(m_dtRowMst, "receipt_date", DBNull.Value);
					TableBase.ChangedAssign(m_dtRowMst, "receipt_publisher", 0);

					if (_dbUpdateReceiptState)
					{
						if (!m_dbMst.UpdateField(m_dtRowMst, "receipt_yn", true, false))
						{
							return false;
						}
					}
				}
			}

			// 회계전표확인
			if (int.Parse(m_dtRowMst["acnt_stat"].ToString()) > 0 && m_bizMode == BizMode.SALE)
			{
				// A slip with acnt_stat above 0 needs the accounting-edit permission.
				if (!GVar.Auth.GetValue("SaleSaveUC_ACNT_EDIT_SALE", DbObject.AuthorityType.VIEW_OR_USE))
				{
					MsgBox.ShowInformation("회계전표 발행 된 자료를 수정/삭제할 권한이 없습니다.");
					return false;
				}
			}

			// With that add-on, a master whose sign-up validation fails cannot be changed.
			if (GVar.ConfigDB.AddonMelsavia && !m_dbMst.IsValidChanged_SignupIng(m_dtRowMst))
			{
				MessageBox.Show("매출처리가 진행중이여서 수정 및 삭제가 불가능합니다.");
				return false;
			}

			return true;
		}

		private void SetReadOnlyAuth(bool _isReadOnly)
		{
			if (m_isReadOnlyAuth == _isReadOnly)
			{
				return;
			}

			m_isReadOnlyAuth = _isReadOnly;
		}

		/// <summary>
		/// Starts true. cmbVattype_SelectionChanged sets it, and cmbVattype_DropDownClosed sets it
		/// back to true after skipping once.
		/// </summary>
		private bool m_bHandleCmbVattype = true;
		/// <summary>
		/// Question-asked flags, cleared by DoRefreshSheet; index 0 is the admin cross-office
		/// confirmation in CheckEditable.
		/// </summary>
		private bool[] m_isAsked = new bool[2];
		/// <summary>
		/// The loaded slip's master index, or -1 when the list was loaded by customer and date.
		/// </summary>
		private int m_iMasterIndex = -1;

		private void cmbVattype_DropDownClosed(object sender, EventArgs e)
		{
			// After a change made through the dropdown, SelectionChanged has already recalculated
			// and cleared this flag, so here the flag is only reset. Closing the dropdown without
			// a change runs the recalculation again, this time with a confirmation.
			if (!m_bHandleCmbVattype)
			{
				m_bHandleCmbVattype = true;
				return;
			}

			if (fbCustomer.Code == String.Empty)
			{
				return;
			}

			reCalcVat(true);
		}

		private void EnabledCustomerInfo(bool _isEnabled)
		{
			GVar.Auth.GetValue("CustomersManageUC", DbObject.AuthorityType.INPUT);
		}

		#endregion

		#region 그 외 기능
		/// <summary>
		/// 현재 _dtRow를 이용하여 dataGrid1특정 행을 변경합니다.
		/// </summary>
		private bool UpdateTableMain(DataRow _dtRow, string _fieldName, int _listindex)
		{
			// Recalculates one row after a change to _fieldName and saves it together with
			// m_dtRowMst. It sets the updater, syncs the box price, adjusts the tax type to the
			// VAT mode, recomputes the amounts, validates, and writes the row.
			int rh = dataGrid1.GetRowHandleByListIndex(_listindex);

			int loadPcode = (int)_dtRow["pcode", DataRowVersion.Original];
			double loadTotAmt = (double)_dtRow["tot_amt", DataRowVersion.Original];
			double loadSupAmt = (double)_dtRow["sup_amt", DataRowVersion.Original];
			double loadQty = (double)_dtRow["qty", DataRowVersion.Original];
			int pack = (int)_dtRow["packqty"];
			int bowlpack = (int)_dtRow["bowlpackqty"];
			double boxqty = (double)_dtRow["box_qty"];
			double bowlqty = (double)_dtRow["bowl_qty"];
			double pceqty = (double)_dtRow["pce_qty"];
			double qty = (double)_dtRow["qty"];

			// Records the logged-in user as the row's last updater before saving.
			_dtRow["data_updater"] = GVar.LoginUser.UserCode;

			// When the price changes, the box price follows: 1,250 times a pack of 12 gives
			// 15,000, rounded away from zero. A pack of 0 uses the unit price.
			if (GVar.ConfigDB.AddonBoxPrice && _fieldName == "price")
			{
				if ((int)_dtRow["packqty"] > 0)
				{
					_dtRow["box_price"] = Math.Round((double)_dtRow["price"] * (int)_dtRow["packqty"], GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
				}
				else
				{
					_dtRow["box_price"] = (double)_dtRow["price"];
				}
			}

			TaxType tax_type = (TaxType)Convert.ToSByte(_dtRow["tax_type"]);
			TaxType tax_yn = (TaxType)Convert.ToSByte(_dtRow["tax_yn"]); // 기본 부가세 : 세액/영세/면세

			// VAT mode index 3 turns normally taxed rows into zero-rated rows. Other modes return
			// a zero-rated row to the product's default tax_yn, unless that default is zero-rated
			// too.
			if (cmbVattype.SelectedIndex == 3)
			{
				if (tax_type == TaxType.NORMAL_TAX)
				{
					_dtRow["tax_type"] = TaxType.ZERO_TAX;
				}
			}
			else
			{
				if (tax_type == TaxType.ZERO_TAX && tax_yn != TaxType.ZERO_TAX)
				{
					_dtRow["tax_type"] = tax_yn;
				}
			}

			CellValueChanged_QtyOrPrice(_dtRow, _fieldName);

			double amtDif = (double)_dtRow["tot_amt"] - loadTotAmt;
			double supAmtDif = (double)_dtRow["sup_amt"] - loadSupAmt;
			double qtyDif = qty - loadQty;

			// The validator's message is shown when it has one; otherwise a generic message is
			// shown.
			if (!m_dbDet.IsValidInput(SaveMode.EDIT, _dtRow))
			{
				if (m_dbDet.LastInvalidErrMessage != string.Empty)
				{
					MessageBox.Show(m_dbDet.LastInvalidErrMessage);
				}
				else
				{
					MessageBox.Show(Properties.Resources.Str03985);
				}

				return false;
			}

			if (!m_dbDet.UpdateRow(_dtRow, m_dtRowMst, true, DataInputPath.BASIC_MANAGE))
			{
				return false;
			}
			// Notifies the SaleManageUC panel with state 1, so its summaries are queried again on
			// its next activation.
			SaleManageUC.SendDataChangedMsg(m_bizMode, 1);

			int pcode = (int)_dtRow["pcode"];
			double xqty = (double)_dtRow["qty"];

			return true;
		}

		/// <summary>
		/// 수량 또는 단가 변경 시 공급가 부가세를 다시 계산합니다.
		/// </summary>
		private bool CellValueChanged_QtyOrPrice(DataRow _dtRow, string _columnName)
		{
			// Recalculates a row's amounts from its quantity and price, or, on the special path,
			// recalculates the price from the total.
			bool bSpecialFormatP = false;

			// The special path runs only with the Marsa add-on, a qty change and the matching form
			// setting.
			if (GVar.ConfigDB.AddonMarsaYn && _columnName == "qty")
			{
				bSpecialFormatP = (m_cfgForm.GetValue("수정특수기능사용", "False") == "True");
			}

			if (bSpecialFormatP == false)
			{
				double sup_amt = 0;
				double vat = 0;
				double dc = 0;
				double tot_amt = 0;

				// single table edit
				double price = (double)_dtRow["price"];

				// A price of 0 leaves supply, VAT, discount and total all at 0.
				if (price != 0)
				{
					int ccode = fbCustomer.GetCodeToInt();
					int pcode = (int)_dtRow["pcode"];
					double qty = (double)_dtRow["qty"];

					double amt = 0;



					// With box pricing, amount = box_qty × box_price + bowlpackqty × bowl_qty ×
					// price + pce_qty × price. Example: 2 boxes at 15,000 plus 3 pieces at 1,250
					// gives 33,750.
					if (GVar.ConfigDB.AddonBoxPrice)
					{
						int packqty = (int)_dtRow["packqty"];
						int bowlpackqty = (int)_dtRow["bowlpackqty"];

						double box_qty = (double)_dtRow["box_qty"];
						double bowl_qty = (double)_dtRow["bowl_qty"];
						double pce_qty = (double)_dtRow["pce_qty"];

						double rre1 = 0;
						double ure1 = 0;

						double rre2 = (box_qty * (double)_dtRow["box_price"]);
						rre1 = (bowlpackqty * bowl_qty * price);
						ure1 = pce_qty * price;
						amt = Math.Round(rre2 + rre1 + ure1, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
					}
					else
					{
						// Rounded away from zero: qty 1.5 × price 3 = 4.5 becomes 5 with 0
						// decimals.
						amt = Math.Round(qty * price, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
					}

					TaxType typeu = (TaxType)Convert.ToSByte(_dtRow["tax_type"]);
					TaxCalculateType typec = (TaxCalculateType)cmbVattype.SelectedIndex;

					// FnPrice splits the amount into supply, VAT and total, according to the row's
					// tax type and the VAT mode selected in the combo.
					FnPrice.GetAmtVatTot(amt, typeu, typec, out sup_amt, out vat, out tot_amt, 0, m_bizMode);

					// The price counts as special or multi-tier when it equals that lookup
					// exactly; both flags go into the discount calculation.
					double spPrice = FnPrice.GetSpecialPrice(GVar.Db, pcode, ccode, m_bizMode, (DateTime)_dtRow["dealdate"], true);
					bool bIsSpecial = (price == spPrice);

					double mpPrice = 0d;
					bool bIsMultiPrice = false;

					mpPrice = FnPrice.GetMultiPrice(
						GVar.Db,
						pcode,
						(int)_dtRow["price_no"],
						m_bizMode,
						GVar.LoginUser.OfficeCode,
						GMod.ConvertDbToDouble(_dtRow["buyprice"]),
						GMod.ConvertDbToDouble(_dtRow["saleprice"]),
						GMod.ConvertDbToDouble(_dtRow["baseprice"]),
						false,
						false
					);
					
					bIsMultiPrice = (price == mpPrice);

					// 할인
					bool isComputed;
					// txtDcRate must hold a number; ClearCustomerInfo sets it to "0" and
					// RefreshCustomerInfo fills it from the customer.
					double discount = FnPrice.GetAllDiscount(GVar.Db, m_bizMode, (DateTime)_dtRow["dealdate"], ccode, pcode, Convert.ToDouble(txtDcRate.Text), qty, price, bIsSpecial, tot_amt, out isComputed, bIsMultiPrice);

					// A discount that is not flagged as already computed is stored, and the
					// amounts are split again with it taken off.
					if (isComputed == false)
					{
						dc = discount;

						if (dc != 0)
						{
							FnPrice.GetAmtVatTot(amt, typeu, typec, out sup_amt, out vat, out tot_amt, dc, m_bizMode);
						}
					}
				}

				_dtRow["sup_amt"] = sup_amt;
				_dtRow["vat"] = vat;
				_dtRow["dc"] = dc;
				_dtRow["tot_amt"] = tot_amt;
			}
			else
			{
				// Special path: the discount is zeroed, and the price, supply and VAT are
				// calculated back from the existing total and quantity. The box price is updated
				// from the new price.
				double qty = (double)_dtRow["qty"];
				double price = 0;
				double sup_amt = 0;
				double vat = 0;

				double tot_amt = (double)_dtRow["tot_amt"];
				int pcode = (int)_dtRow["pcode"];

				if ((double)_dtRow["dc"] != 0)
				{
					_dtRow["dc"] = 0;
				}

				TaxType typeu = (TaxType)Convert.ToSByte(_dtRow["tax_type"]);
				TaxCalculateType typec = (TaxCalculateType)cmbVattype.SelectedIndex;

				FnPrice.GetPriceAmtVatByTotal(tot_amt, qty, typeu, typec, out price, out sup_amt, out vat);

				_dtRow["price"] = price;
				_dtRow["sup_amt"] = sup_amt;
				_dtRow["vat"] = vat;

				if (GVar.ConfigDB.AddonBoxPrice)
				{
					if ((int)_dtRow["packqty"] > 0)
					{
						_dtRow["box_price"] = Math.Round(price * (int)_dtRow["packqty"], GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
					}
					else
					{
						_dtRow["box_price"] = price;
					}
				}
			}

			return true;
		}

		#endregion

		#region 과거 코드

		private void GetMainRowMst(string _midx)
		{
			string table_name = string.Empty;
			string query = string.Empty;

			if (m_bizMode == BizMode.BUY)
			{
				table_name = "buy_m";
			}
			else
			{
				table_name = "sale_m";
			}

			// Loads the whole master row for the slip into m_dtRowMst, from the buy or sale master
			// table according to the mode.
			query = string.Format("select * from {0} where midx = {1}", table_name, _midx);
			m_dtRowMst = GVar.Db.GetDataRow(query);
		}
		#endregion

		private void txtSearchProd_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
			string query = string.Empty;
			string where = string.Empty;
			DataTable dt = null;

			if (e.Key == Key.Return)
			{
				// On Enter, a scan without a customer or without loaded rows is refused with a
				// beep and logged as a scan before any slip was found.
				if (fbCustomer.Code == String.Empty || m_dtTableMain.Rows.Count == 0)
				{
					System.Media.SystemSounds.Beep.Play();
					SetErrDataTable("거래번호 미검색", false, "상품바코드:"+ GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false));
					WriteInspLog("거래번호 미검색", "상품바코드:" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false));
					SetBarCodeFocus();
					return;
				}

				if (this.m_dtTableMain == null)
				{
					txtSearchProd.Text = "";
					txtSearchProd.Focus();
					return;
				}

				if (m_dtTableMain.Rows.Count == 0)
				{
					txtSearchProd.Text = "";
					txtSearchProd.Focus();
					return;
				}

				// The trimmed barcode passes through GMod.CnvSQLData before it is placed in the
				// product query.
				string bcode = GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false);

				if (bcode == "")
				{
					SetBarCodeFocus();
					return;
				}


				if (txtSearchProd.Text.ToString() != string.Empty)
				{
					#region 상품정보 조회
					query = "";
					query = "SELECT a.code, a.name ";
					query += " , a.pce_bcode1, a.pce_bcode2, a.pce_bcode3";
					query += " , a.box_bcode1, a.box_bcode2, a.box_bcode3";
					query += " , a.packqty";
					query += " FROM product_m AS a";
					query += " WHERE";
					query += " 1 = 1";

					where = "";
					// Matches piece and box barcodes 1 to 3; when bowl units are used, bowl
					// barcodes are matched as well.
					if (GVar.IsBowlUse == false)
					{
						where += " AND ( a.pce_bcode1 = '" + bcode + "'";
						where += " OR a.pce_bcode2 = '" + bcode + "'";
						where += " OR a.pce_bcode3 = '" + bcode + "'";
						where += " OR a.box_bcode1 = '" + bcode + "'";
						where += " OR a.box_bcode2 = '" + bcode + "'";
						where += " OR a.box_bcode3 = '" + bcode + "'";
						where += ")";
					}
					else  // 식자재 인경우
					{
						where += " AND ( a.pce_bcode1 = '" + bcode + "'";
						where += " OR a.pce_bcode2 = '" + bcode + "'";
						where += " OR a.pce_bcode3 = '" + bcode + "'";
						where += " OR a.box_bcode1 = '" + bcode + "'";
						where += " OR a.box_bcode2 = '" + bcode + "'";
						where += " OR a.box_bcode3 = '" + bcode + "'";
						where += " OR a.bowl_bcode1 = '" + bcode + "'";
						where += " OR a.bowl_bcode2 = '" + bcode + "'";
						where += " OR a.bowl_bcode3 = '" + bcode + "'";
						where += ")";
					}
					query += where;
					dt = GVar.Db.GetDataTable(query);

					if (dt == null)
					{
						txtSearchProd.Text = "";
						txtSearchProd.Focus();
						return;
					}
					#endregion

					// Passing the barcode lets SetInspProdQty tell box scans from piece scans and
					// stop after the first matching product.
					SetInspProdQty( dt, bcode);
					SetBarCodeFocus();
					

				}
			}
		}
		#region 검수수량 연계
		private void SetInspProdQty( DataTable _dt, string _bcode ="", bool _isBox = false)
		{
			string filter = string.Empty;

			// For each product found, adds the counted quantity to its grid row. The database is
			// written first and the grid second, and every outcome is logged.
			if (_dt.Rows.Count > 0)
			{
				foreach (DataRow dr in _dt.Rows)
				{
					filter = string.Empty;
					filter = filter + " pcode = " + dr["code"].ToString();

					DataRow[] drs = m_dtTableMain.Select(filter);

					if (drs.Length > 0)
					{
						// Quantity to add: 1 for a piece scan. For a box barcode, or when _isBox
						// is set, it is packqty; from the picker it is packqty × the picked qty,
						// or just the picked qty for pieces. Example: a box barcode with a pack of
						// 12 adds 12, and picking 2 boxes adds 24.
						double addqty = 1;
						if ((_bcode != string.Empty && (_bcode == dr["box_bcode1"].ToString() || _bcode == dr["box_bcode2"].ToString() || _bcode == dr["box_bcode3"].ToString())) || _isBox)
						{
							addqty = GMod.ConvertToDouble(dr["packqty"]);
							if (_bcode == "" && GMod.ConvertToDouble(dr["qty"]) > 0)
							{
								addqty = GMod.ConvertToDouble(dr["packqty"]) * GMod.ConvertToDouble(dr["qty"]);
							}
						}
						else if (_bcode == "")
						{
							addqty = GMod.ConvertToDouble(dr["qty"]);
						}

						// When a product appears on several rows, the last matching row receives
						// the count.
						DataRow dr1 = drs[(drs.Length - 1)];

						// Converts the table index to a grid row handle so the row can be focused
						// even when the grid is sorted.
						int tempcnt = dataGrid1.GetRowHandleByListIndex(m_dtTableMain.Rows.IndexOf(dr1));
						

						//초과 체크
						if (GMod.ConvertToDouble(dr1["inspqty"]) + addqty > GMod.ConvertToDouble(dr1["qty"]))
						{	//음성안내 알림
							// Over-count example: qty 10, inspqty 9, a box of 12 gives 21 > 10, so
							// the warning plays and the row is marked as a mismatch, but the scan
							// is still saved below.
							SpeakAsync("상품스캔_초과");
							dr1["issucc"] = "불일치";
							dr1.AcceptChanges();
							SetBarCodeFocus();
						}

						// Focuses and selects the counted row, with the inspected-quantity column
						// current, so the operator sees which line changed.
						tableView1.FocusedRowHandle = tempcnt;
						dataGrid1.Focus();

						dataGrid1.UnselectAll();
						dataGrid1.SelectItem(dataGrid1.View.FocusedRowHandle);
						dataGrid1.CurrentColumn = col_inspqty;

						double upqty = GMod.ConvertToDouble(dr1["inspqty"]) + addqty ;
						// If the database write fails, the grid row keeps its old quantity.
						if (!m_dbDet.UpdateRowInspQty(dr1, upqty))
							return;

						// The row is marked as a match only when the inspected quantity equals the
						// sold quantity exactly.
						dr1["inspqty"] = upqty;
						if (GMod.ConvertToDouble(dr1["qty"]) == GMod.ConvertToDouble(dr1["inspqty"]))
							dr1["issucc"] = "일치";

						//로그기록
						SetErrDataTable(this.txtDeal.Text, true, "[상품바코드:" + _bcode + "] 검수수량:" + string.Format("{0:#,##0}", addqty) + " ->  " + string.Format("{0:#,##0}", (upqty)));
						WriteInspLog(this.txtDeal.Text, "[상품바코드:" + _bcode + "] 검수수량:" + string.Format("{0:#,##0}", GMod.ConvertToDouble(dr1["inspqty"]) - addqty) + " ->  " + string.Format("{0:#,##0}", (upqty)));

						// AcceptChanges keeps these display-only edits from counting as pending
						// row changes.
						dr1.AcceptChanges();
						SetBarCodeFocus();
					}
					else
					{
						System.Media.SystemSounds.Beep.Play();
						SetErrDataTable(this.txtDeal.Text, false, "[상품바코드:" + _bcode + ", 상품명:" + dr["name"].ToString() + "]는 검수목록에 없는 상품입니다!");
						WriteInspLog(this.txtDeal.Text, "[상품바코드:" + _bcode + ", 상품명:" + dr["name"].ToString() + "]는 검수목록에 없는 상품입니다!");
						SetBarCodeFocus();
					}

					// A barcode scan handles only the first product found, even if several
					// products share the barcode; picker results handle every row.
					if (_bcode != string.Empty)
						break;
				}
			}
			else
			{
				// No product with this barcode exists, so nothing changes and only a beep and a
				// log entry follow.
				System.Media.SystemSounds.Beep.Play();
				SetErrDataTable(this.txtDeal.Text, false, "[상품바코드:" + _bcode + "]는 등록되지 않는 상품바코드입니다!");
				WriteInspLog(this.txtDeal.Text, "[상품바코드:" + _bcode + "]는 등록되지 않는 상품바코드입니다!");
			}
		}
		#endregion
		private void btnInspectionOk_Click(object sender, RoutedEventArgs e)
		{
			// Marks the loaded slip inspected only when every row's inspected quantity equals its
			// sold quantity.
			if (this.txtInspStatus.Text == "검수완료")
			{
				MessageBox.Show("이미 검수완료 처리된 매출전표입니다!", Properties.Resources.Str01055);
				SetBarCodeFocus();
				return;
			}

			if (InValidInspQty())
			{
				string query = string.Empty;

				// Updates the master by m_iMasterIndex, which points to the slip loaded by scan or
				// search.
				query = string.Format("UPDATE sale_m SET inspstatus= 1, inspdate=now() WHERE midx={0}", m_iMasterIndex);
				if (GVar.Db.ExecuteNonQuery(query) > 0)
				{
					this.txtInspStatus.Text = "검수완료";
					//검수상태값 표시형태 지정
					if (this.txtInspStatus.Text == "검수완료") {
						txtInspStatus.Foreground = Brushes.Blue;
					}
					else
						txtInspStatus.Foreground = Brushes.Red;

					SetErrDataTable(this.txtDeal.Text, true, "검수완료 처리성공");
					WriteInspLog(this.txtDeal.Text, "검수완료 처리성공");

					FloatMsg.Show("검수완료 처리되었습니다.", this, false);
				}
			}

			// DataTable.Select reads "isok=False" here; if any failure was logged this session,
			// the log file opens in Notepad.
			if (m_dtTable_Err.Select("isok=" + false.ToString()).Length > 0)
			{
				string envfilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Log\검수관리", "매출검수.txt");

				if (File.Exists(envfilePath))
					Process.Start("notepad.exe", envfilePath);
			}
			// The session list is cleared whether or not the inspection succeeded.
			m_dtTable_Err.Clear();
		}

		/// <summary>
		/// 검수수량 체크함
		/// </summary>
		private bool InValidInspQty()
		{
			// Returns true only when rows are loaded and every row's qty equals its inspqty; the
			// first mismatch is reported, logged and returns false.
			if (m_dtTableMain == null || m_dtTableMain.Rows.Count == 0)
			{
				MessageBox.Show("검색된 전표가 없습니다. [전표검색] 후 다시 시도하세요.", Properties.Resources.Str01055);
				SetBarCodeFocus();
				return false;
			}

			for (int i = 0; i < m_dtTableMain.Rows.Count; i++)
			{
				DataRow drTemp = m_dtTableMain.Rows[i];

				if (GMod.ConvertToDouble(drTemp["qty"]) != GMod.ConvertToDouble(drTemp["inspqty"]))
				{
					MessageBox.Show("매출수량과 검수수량의 불일치 내역이 존재합니다!", Properties.Resources.Str01055);

					SetErrDataTable(this.txtDeal.Text, true, "[검수완료실패] 매출수량과 검수수량의 불일치 내역이 존재합니다!");
					WriteInspLog(this.txtDeal.Text, "[검수완료실패] 매출수량과 검수수량의 불일치 내역이 존재합니다!");
					SetBarCodeFocus();
					return false;
				}
			}

			return true;
		}
		/// <summary>
		/// 검수 바코드 입력위치 유지
		/// </summary>
		private void SetBarCodeFocus()
		{
			// With a slip loaded, focus goes to the product box; otherwise the deal-number box is
			// cleared and focused.
			this.txtSearchProd.Text = "";
			if (m_iMasterIndex > 0)
				this.txtSearchProd.Focus();
			else
			{
				this.txtDealNum.Text = "";
				this.txtDealNum.Focus();
			}
		}
		private void txtDealNum_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
			// On Enter, loads the slip with this deal number, with the summary forced.
			if (e.Key == Key.Return)
			{
				string dealnum = string.Empty;
				string query = string.Empty;
				DataTable dt = null;

				// Dashes are removed, so the "AAAAAA-BBBB-CC" form shown in txtDeal works the same
				// as the plain number.
				dealnum = GMod.CnvSQLData(txtDealNum.Text.ToString().Trim().Replace("-", ""), false);

				if (dealnum == "")
				{
					return;
				}

				query = string.Format("SELECT midx FROM sale_m WHERE dealnum='{0}'", dealnum);

				dt = GVar.Db.GetDataTable(query);

				if (dt == null)
				{
					SetBarCodeFocus();
					return;
				}

				if (dt.Rows.Count == 0)
				{
					SetBarCodeFocus();
					return;
				}

				// If several masters share the deal number, only the first one returned is loaded.
				if (GMod.ConvertToInt(dt.Rows[0]["midx"]) > 0)
				{
					DoRefreshSheet(true, GMod.ConvertToInt(dt.Rows[0]["midx"]));
					txtDealNum.Text = "";
					SetBarCodeFocus();
				}
				else
				{
					txtDealNum.Text = "";
					SetBarCodeFocus();
				}
			}
		}

		private void btnCancel_Click(object sender, RoutedEventArgs e)
		{
			// Needs a loaded slip.
			if (m_iMasterIndex <= 0)
			{
				MsgBox.ShowInformation("먼저 [전표검색] 후 다시 시도하세요.", Properties.Resources.Str01055);
				SetBarCodeFocus();
				return;
			}

			//검수완료값 취소부터 처리
			if (this.txtInspStatus.Text == "검수완료")
			{
				// A completed slip is first set back to not inspected, which needs confirmation,
				// and is then reloaded.
				if (MsgBox.ShowYesNo("검수완료 된 전표입니다. \n 검수취소 처리하시겠습니까?", Properties.Resources.Str01055) == MessageBoxResult.Yes)
				{
					string query = string.Empty;

					query = string.Format("UPDATE sale_m SET inspstatus= 0, inspdate=null WHERE midx={0}", m_iMasterIndex);
					if (GVar.Db.ExecuteNonQuery(query) > 0)
					{
						this.txtInspStatus.Text = "미검수";
						if (this.txtInspStatus.Text == "검수완료")
						{
							txtInspStatus.Foreground = Brushes.Blue;
						}
						else
							txtInspStatus.Foreground = Brushes.Red;

						FloatMsg.Show("검수취소 처리되었습니다.", this, false);
						DoRefreshSheet(false, m_iMasterIndex);
					}
				}
			}

			// Then every selected row has its inspected quantity reset to 0. The database comes
			// first; the row and log change only when the write succeeds.
			foreach (DataRowView dt in dataGrid1.SelectedItems)
			{
				DataRow dr1 = ((DataRowView)dt).Row;
				double oldqty = GMod.ConvertToDouble(dr1["inspqty"]);

				if (m_dbDet.UpdateRowInspQty(dr1, 0))
				{
					dr1["issucc"] = "불일치";
					dr1["inspqty"] = 0;
					dr1.AcceptChanges();

					SetErrDataTable(this.txtDeal.Text, true, string.Format("[검수취소처리] 상품명:{0} 규격:{1} 검수수량:{2} -> 0", dr1["pname"].ToString(), dr1["pnorm"].ToString(), oldqty));
					WriteInspLog(this.txtDeal.Text, string.Format("[검수취소처리] 상품명:{0} 규격:{1} 검수수량:{2} -> 0", dr1["pname"].ToString(), dr1["pnorm"].ToString(), oldqty));
				}
			}

			// The completion message is shown even when no rows were selected.
			FloatMsg.Show("선택내역 검수취소 완료", this, false);

		}

		/// <summary>
		/// Public callback for the product picker; it applies picked products to the inspected
		/// quantities.
		/// </summary>
		public void ReturnProdDataTable(System.Data.DataTable _dtTable, string sUuid)
		{
			bool boxch = false;

			// Results whose token does not match the latest picker call are ignored.
			if (this.m_sProdUuid != sUuid)
			{
				return;
			}
			// A token ending in "BOX" makes SetInspProdQty count whole boxes.
			if (this.m_sProdUuid.Substring(m_sProdUuid.Length - 3, 3) == "BOX")
			{
				boxch = true;
			}

			// The token is cleared before the result is applied, so a repeated callback with the
			// same token is ignored.
			this.m_sProdUuid = String.Empty;

			if ( _dtTable != null && _dtTable.Rows.Count > 0 )
			{
				this.m_prodFindedTable = null;
				// Works on a copy of the caller's table; the empty barcode makes SetInspProdQty
				// take quantities from each picked row.
				this.m_prodFindedTable = _dtTable.Copy();
				SetInspProdQty(m_prodFindedTable, "", boxch);	
			}

			SetBarCodeFocus();
		}

		private void btnPceProd_Click(object sender, RoutedEventArgs e)
		{
			// Opens the product picker for piece counting. The result comes back through
			// ReturnProdDataTable and is matched by the "_PCE" token.
			IFindBox fb = new ProductTable.DataFind();

			bool isCancel = false;
			this.m_sProdUuid = Guid.NewGuid().ToString() + "_PCE";

			// The PC setting chooses the informal picker or the standard one; both are set up the
			// same way.
			if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
			{
				ProductFindWindow_Quick.Params fp = new ProductFindWindow_Quick.Params("");
				fp.IsAllowMultiSelect = true;
				fp.IsMultiQtyView = true;
				// The token rides at the end of sCallType; ReturnProdDataTable compares it with
				// m_sProdUuid.
				fp.sCallType = "10|1|" + 0.ToString() + "|" + m_sProdUuid;
				fp.IsShowBoxData = false;

				this.m_prodFindedTable = TableBase.ShowMuitiFindWindow_Quick(fb, fp, Window.GetWindow(this), out isCancel, true);
			}
			else
			{
				ProductInformalFindWindow_Quick.Params fp = new ProductInformalFindWindow_Quick.Params("");
				fp.IsAllowMultiSelect = true;
				fp.IsMultiQtyView = true;
				fp.IsShowBoxData = false;
				fp.sCallType = "10|1|" + 0.ToString() + "|" + m_sProdUuid;

				this.m_prodFindedTable = TableBase.ShowMuitiFindWindow_Quick(fb, fp, Window.GetWindow(this), out isCancel, true);
			}

		}

		private void btnBoxProd_Click(object sender, RoutedEventArgs e)
		{
			IFindBox fb = new ProductTable.DataFind();

			bool isCancel = false;
			// Same as the piece picker, but with box data shown and a "_BOX" token, so the picked
			// quantities are multiplied by pack size.
			this.m_sProdUuid = Guid.NewGuid().ToString() + "_BOX";

			if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
			{
				ProductFindWindow_Quick.Params fp = new ProductFindWindow_Quick.Params("");
				fp.IsAllowMultiSelect = true;
				fp.IsMultiQtyView = true;
				fp.IsShowBoxData = true;
				fp.sCallType = "10|1|" + 0.ToString() + "|" + m_sProdUuid;

				this.m_prodFindedTable = TableBase.ShowMuitiFindWindow_Quick(fb, fp, Window.GetWindow(this), out isCancel, true);
			}
			else
			{
				ProductInformalFindWindow_Quick.Params fp = new ProductInformalFindWindow_Quick.Params("");
				fp.IsAllowMultiSelect = true;
				fp.IsMultiQtyView = true;
				fp.IsShowBoxData = true;
				fp.sCallType = "10|1|" + 0.ToString() + "|" + m_sProdUuid;

				this.m_prodFindedTable = TableBase.ShowMuitiFindWindow_Quick(fb, fp, Window.GetWindow(this), out isCancel, true);
			}

		}

		/// <summary>
		/// Adds one entry to the session list; its success flag decides whether the log opens in
		/// btnInspectionOk_Click.
		/// </summary>
		private void SetErrDataTable(string _dealnum, bool _isOK, string _sMsg)
		{
			DataRow newRow = m_dtTable_Err.NewRow();

			newRow["dealnum"] = _dealnum;
			newRow["isok"] = _isOK;
			newRow["msg"] = _sMsg;

			m_dtTable_Err.Rows.Add(newRow);
		}

		private void ShowErrDataTable(string _sMsg)
		{
			// The dialog receives the session table itself, not a copy, along with a summary
			// message.
			SLinkerErrDialog win = new SLinkerErrDialog(17);
			win.m_dtTable = m_dtTable_Err;
			win.m_TotalMsg = _sMsg;
			win.Owner = this.Owner;

			win.ShowDialog();
		}
		
		/// <summary>
		/// 검수로그기록
		/// </summary>
		private void WriteInspLog(string _dealnum, string _msg)
		{
			// Appends "<now> 거래번호: <deal> => <message>" to Log\검수관리\매출검수.txt under the application
			// folder, creating the folder if needed.
			try
			{
				string envfilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Log\검수관리", "매출검수.txt");
				string folderPath = Path.GetDirectoryName(envfilePath);

				if (!Directory.Exists(folderPath))
				{
					Directory.CreateDirectory(folderPath);
				}

				// The file is opened in append mode for each entry and closed by using, so every
				// line is written before the next scan.
				using (StreamWriter sw = new StreamWriter(envfilePath, true))
				{
					sw.WriteLine(string.Format("{0} 거래번호: {1} => {2}", DateTime.Now, _dealnum, _msg));
				}
			}
			catch (System.Exception ex)
			{
				// A write failure shows its message, and scanning continues.
				MessageBox.Show(ex.Message);
			}
		}

		/// <summary>
		/// Creates the folder, and an empty log file if none exists, so Notepad always opens an
		/// existing file.
		/// </summary>
		private void btnOpenLog_Click(object sender, RoutedEventArgs e)
		{
			string envfilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Log\검수관리", "매출검수.txt");
			string folderPath = Path.GetDirectoryName(envfilePath);

			if (!Directory.Exists(folderPath))
			{
				Directory.CreateDirectory(folderPath);
			}

			// Opening in append mode creates the file without writing anything to it.
			using (StreamWriter sw = new StreamWriter(envfilePath, true))
			{
			}

			Process.Start("notepad.exe", envfilePath);
		}
		#region 음성메시지
		/// <summary>
		/// Plays an embedded clip by key without waiting for it to finish.
		/// </summary>
		private void SpeakAsync(string _sMsg)
		{
			try
			{
				// Any clip still playing is stopped and released, so warnings never overlap.
				StopPlayback();
				if (m_Mp3Resources.TryGetValue(_sMsg, out var data))
				{
					m_Mp3Reader = new Mp3FileReader(new MemoryStream(data));
					// WaveOutEvent plays in the background, so Play returns at once and the scan
					// continues.
					m_WaveOut = new WaveOutEvent
					{
						Volume = 1.0f
					};
					m_WaveOut.Init(m_Mp3Reader);
					m_WaveOut.Play();
				}
			}
			catch (Exception)
			{
			}
		}
		/// <summary>
		/// Stops and disposes the output, then the reader it reads from. The fields are set to
		/// null, so repeated calls do nothing.
		/// </summary>
		private void StopPlayback()
		{
			try
			{
				if (m_WaveOut != null)
				{
					m_WaveOut.Stop();
					m_WaveOut.Dispose();
					m_WaveOut = null;
				}
				if (m_Mp3Reader != null)
				{
					m_Mp3Reader.Dispose();
					m_Mp3Reader = null;
				}
			}
			catch (Exception)
			{
			}
		}
		#endregion
	}
}
