/*
 * Shows sales or purchase statements in a grid and publishes the selected ones, either straight to
 * print or through an options dialog. The constructor picks the master, detail and payment tables
 * from BizMode, loads the form and grid configs, and works out the office code used for lookups.
 * Loaded initializes the controls, and ContentRendered checks the view permission, then runs the
 * query when a customer code was passed in. Publish checks the selected rows against a chain of
 * rules, each able to abort, then hands the chosen option to ReceiptOptionResult. Depending on how
 * the panel was opened, it may then bring the sale-entry panel back to the front.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Data;
using MjLib;
using System.Windows.Input;
using System.Linq;
using System.Windows.Interop;
using J3Main;
using DevExpress;
using MjLib.DB;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Grid.LookUp;
using DevExpress.Xpf.Printing;
using MjWpfForms.ZipCode;
using J3Main.Modules;
using MjWpfControls;
using J3Main.BaseClasses;
using Newtonsoft.Json;
using System.Net.NetworkInformation;
using System.Net.Mime;
using mosaValue = System.Collections.Generic.KeyValuePair<int, string>;
using MjLib.Email;
using System.Net.Http;
using System.Net.Http.Headers;
using J3Main.DbObject;

namespace J3Main
{
	public partial class ReceiptManageUC : MdiChildCommon
	{
		#region 멤버

		#region "Work Layout"
		private bool m_bProductReceipt   = false;            //품목명과 차량번호 동시 출력
		private string m_tradeDateFrom;
		private string m_tradeDateTo;
		private string m_ccode;
		private string m_compName;
		private int m_midx;
		private bool m_isPrint;
		private IConfigManager m_cfgForm;
		private IConfigManager m_cfgGrid;
		private IConfigManager m_cfgGridMail;
		private BizMode m_bizMode;
		private List<KeyValuePair<int, string>> m_NidxList = new List<KeyValuePair<int, string>>();
        private DataTable m_dtTable;
        private DataTable[] m_DT_Report;
		private bool m_isCreated;
		private bool m_isPos;
		private DataRow[] m_officeRow;
		private bool m_IsWinClose;
		private bool m_bDirectPublish;
		/// <summary>
		/// Set only by the constructor: master, detail and payment table names
		/// ("sale_m"/"sale_d"/"receive" for SALE, the buy_ and payment names otherwise). m_table1M
		/// is used in the office-code lookup.
		/// </summary>
		private string m_table1M, m_table1D, m_table2;
		/// <summary>
		/// Created fresh on every Publish call and only read for its zero-amount and zero-quantity
		/// flags. It is closed after the dialog path.
		/// </summary>
		private ReceiptOptionWindow m_receiptOptions;
		private ProjectFindWindow.Params m_parm;
		private bool m_bSelectionChanged;

		private List<ToInfo>      m_ListToInfo    = new  List<ToInfo>();
		private List<ProductInfo> m_ProductList   = new  List<ProductInfo>();
		private TotalInfo         m_TotalInfo     = new  TotalInfo();

		DataTable     m_dtReceiptType;
		DataTable m_dtTableDet = null;
		DataRow m_dtRowMst = null;
		DataRow m_dtRowOffice = null;
		int m_estMstIdx = 0;
		private string m_PrintOfficeCode;

		private bool   m_isPrintVat;      //세액제외 표시 YN
		private int    m_isPrintSetVat;   //세액제외 표시 옵션[0.기본 1.단가[홈] 2.단가[부가세] 3.합계금액[홈] 4.합계금액[부가세]]
		private int    m_PrintSealKInd;   //상호표시YN[0.미체크 1.대표 2.지점 3.본점]
		private double m_DataGridPrintWith;
		private double m_DataGridPrintWith_Custom;
		private string m_sMidx_Total;
		/// <summary>
		/// Starts as the logged-in user's office. With the Marsa or Unique addons it is replaced by
		/// the customer's or the master row's office, and it is passed to the option window in
		/// Publish.
		/// </summary>
		public int m_iOcode;
		private bool m_isOmission;
		private string m_sCustEmail;
		private bool m_bLabelPrint;
		private int m_iLabelType;
		private double[] m_total = new double[4];
		private double[] columnWidth = new double[12];
		/// <summary>
		/// Constructor flag. It decides where focus goes in ContentRendered and whether Publish
		/// returns to the sale-entry panel afterwards.
		/// </summary>
		private bool m_bCalled;
		Dictionary<string, string> m_dicCustProdName = new Dictionary<string, string>();
		private int m_nCustProdNameCcode = -1;
		private bool m_bUniqueYn;
		private bool m_bAldarixYn;
		/// <summary>
		/// Defaults to true. It is overwritten from the "내부발행후선처리" config only when Publish skips
		/// the options dialog.
		/// </summary>
		private bool m_isFirstInternal = true;
		bool b_reptDate;
		#endregion "Work Layout"


		/// <summary>
		/// When true, Publish skips the checks that require a queried table and at least one
		/// selected grid row.
		/// </summary>
		private bool m_bOnlyPrintForm = false;
		private Dictionary<string, object> m_Items = new Dictionary<string, object>();
		private SaleMstTable m_saleMstDbObject;
		/// <summary>
		/// Built lazily by Publish from a copy of the ShopLinker empty error table, and cleared at
		/// the start of every publish.
		/// </summary>
		private DataTable m_dtTable_Err;
		private bool bIsReceiptPublisherVisible;
		private int i_VisibleIndex_reptDate = -1;
		private int iReceiptPublisherVisibleIndex = -1;


		#endregion 멤버


		#region 생성자&초기화&소멸자

		/// <summary>
		/// 명세표용 생성자
		/// </summary>
		public ReceiptManageUC(BizMode _bizMode, string _tradeDateFrom = "", string _ccode = "", string _compName = "", int _midx = -1, bool _isPrint = false, bool _isPos = false, bool _isWinClose = false,string _tradeDateTo="" , string _smidx_total = "", bool _isLabelPrint = false, bool _isCalled = false)
		{
			InitializeComponent();

			// The form config is keyed by the type name. Both grid configs take their ids from the
			// form config id, the mail grid with an extra suffix, so the form config must load
			// first.
			this.m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
			m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
			m_cfgGridMail = GMod.GetUserGridConfig(m_cfgForm.GetID()+ "_mail_cust_user_grid");

			m_bizMode = _bizMode;
            // Any mode other than SALE is treated as purchase. The Name gets the mode appended, so
            // the sale and purchase instances carry different names.
            if (m_bizMode.Equals(BizMode.SALE))
            {
                m_table1M = "sale_m";
                m_table1D = "sale_d";
                m_table2 = "receive";
                this.Title = Properties.Resources.Str05327/*매출 명세표*/;
                this.Name = this.Name + BizMode.SALE.ToString();
            }
            else
            {
                m_table1M = "buy_m";
                m_table1D = "buy_d";
                m_table2 = "payment";
                this.Title = Properties.Resources.Str05324/*매입 명세표*/;
                this.Name = this.Name + BizMode.BUY.ToString();
                // In purchase mode the deposit-print option and the receipt date and publisher
                // columns are hidden.
                this.chkPrnDeposit.Visibility = Visibility.Hidden;
                this.dataGrid1.SetColumnHidden("receipt_date", true);
                this.dataGrid1.SetColumnHidden("receipt_publisher", true);
            }
            // The label buttons appear only for these database users. PreviewKeyDown repeats the
            // same check for Ctrl+F7 and Ctrl+F9.
            if (GVar.Db.DbUser.Contains("customer01") ||
                    GVar.Db.DbUser.Contains("customer02") ||
                    GVar.Db.DbUser.Contains("customer03"))
            {
                this.btnPublishLabel.Visibility = Visibility.Visible;
                this.btnPrintLabelSettings.Visibility = Visibility.Visible;
            }
            if (GVar.ConfigDB.AddonUniqueSilver)
            {
                m_bUniqueYn = true;
            }

			m_tradeDateFrom = _tradeDateFrom;
			m_tradeDateTo = _tradeDateTo;
			m_ccode = _ccode;
			m_compName = _compName;
			m_midx = _midx;
			m_isPrint = _isPrint;
			m_isPos = _isPos;
			m_IsWinClose = _isWinClose;
			m_bLabelPrint = _isLabelPrint;
            m_sMidx_Total = _smidx_total;
            m_iOcode = GVar.LoginUser.OfficeCode;

			//<-- 2018.08.20 병원진료시 무조건 수의사 소속 지점으로 검색하기 위한 코드
			if (GVar.ConfigDB.AddonMarsaYn || m_bUniqueYn)
			{
				// Office lookup order: the customer's office first, then the master row's office,
				// else the login office stays. Example: with m_ccode "123", customers row 123 is
				// read. If that yields "" and _midx is 45, m_table1M row 45 is read instead.
				string sSql = string.Empty;
				string sOcode = string.Empty;
				if (m_ccode != "")
				{
					long lCcode;
					// A non-numeric customer code skips the customer query entirely and falls
					// through to the midx lookup.
					if (long.TryParse(m_ccode, out lCcode))
					{
						sSql = "SELECT a.ocode FROM customers AS a WHERE a.code = " + lCcode.ToString();
						sOcode = GVar.Db.ExecuteScalar(sSql, true);
					}
				}
				if (sOcode == "" && _midx != -1)
				{
					sSql = "SELECT a.ocode FROM " + m_table1M + " AS a WHERE a.midx = " + _midx.ToString();
					sOcode = GVar.Db.ExecuteScalar(sSql, true);
				}
				// A non-empty result is parsed with Int32.Parse, so it must be an integer string.
				if (sOcode != "")
				{
					m_iOcode = Int32.Parse(sOcode);
				}
			}
			//<-- 2018.08.20
			m_bCalled = _isCalled;
			// The master table object exists only under this exact condition. Publish uses it
			// under the same condition, so the two checks must stay identical.
			if (GVar.ConfigDB.AddonMelsavia && m_bizMode == BizMode.SALE)
			{
				m_saleMstDbObject = new SaleMstTable(GVar.Db, m_bizMode);
			}
			if (GVar.ConfigDB.AddonMesLink)
			{
				this.btnPrintQualityControlReport.Visibility = Visibility.Visible;
			}
			// Left null so that the first Publish builds the error table.
			m_dtTable_Err = null;
		}




		private void MdiChildCommon_Loaded(object sender, System.Windows.RoutedEventArgs e)
		{
			// If control setup fails, the panel closes before it is ever shown.
			if (!this.InitControls())              // Edit 컨트롤을 초기화한다.
				this.Close();
		}




		private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
		{
			// The permission check runs before any automatic query. On failure the panel closes
			// and returns, so no query is made.
			if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, _isShowMsg: true))
			{
				this.Close();
				return;
			}

			// When the panel is opened with a customer code, Query is clicked automatically so the
			// grid fills on open.
			if (this.m_ccode != null && !m_ccode.Equals(string.Empty))
			{
				ControlsUtil.PerformClick(this.btnQuery);
			}

            // For this database user, the customer box gets focus unless the panel was called. In
            // that case m_bCalled is cleared instead, which also turns off Publish's return to the
            // entry panel later. Other users get focus only when the panel was called.
            if (GVar.Db.DbUser == "customer04")
            {
                if (!m_bCalled) 
					fbCustomers.Focus();
				else
					m_bCalled = false; 
            }
            else if(this.m_bCalled)
            {
                this.fbCustomers.Focus();
            }
            
		}


		private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
		{
			// The include-returns checkbox is saved under its own key before ClosingCommon, so it
			// is stored with the rest of the form config.
			this.m_cfgForm.SetValue("기간전반품내역포함", this.chkContainReturns.IsChecked.ToString());

			this.ClosingCommon(this.m_cfgForm);
			dataGrid1.MjSaveLayout();
		}


		private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// Each key fires its button only with no modifiers, except Ctrl+F7 and Ctrl+F9 for the
			// label database users. Handled is set so the key does not reach other handlers.
			switch (e.Key)
			{
				case Key.F7:
					if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
					{
						ControlsUtil.PerformClick(this.btnPublish);
						e.Handled = true;
					}
					else if (e.KeyboardDevice.Modifiers == ModifierKeys.Control && (
                               GVar.Db.DbUser.Contains("customer01") ||
                               GVar.Db.DbUser.Contains("customer02") ||
                               GVar.Db.DbUser.Contains("customer03")))
					{
						ControlsUtil.PerformClick(this.btnPublishLabel);
						e.Handled = true;
					}
					break;

				case Key.F4:
					if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
					{
						ControlsUtil.PerformClick(this.btnCancelPublish);
						e.Handled = true;
					}
					break;

				case Key.F8:
					if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
					{
						ControlsUtil.PerformClick(this.btnExcel);
						e.Handled = true;
					}
					break;

				case Key.F9:
					if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
					{
						ControlsUtil.PerformClick(this.btnPrintSettings);
						e.Handled = true;
					}
					else if (e.KeyboardDevice.Modifiers == ModifierKeys.Control && (
                               GVar.Db.DbUser.Contains("customer01") ||
                               GVar.Db.DbUser.Contains("customer02") ||
                               GVar.Db.DbUser.Contains("customer03")))
					{
						ControlsUtil.PerformClick(this.btnPrintLabelSettings);
						e.Handled = true;
					}
					break;

				case Key.F5:
					if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
					{
						ControlsUtil.PerformClick(this.btnQuery);
						e.Handled = true;
					}
					break;

				case Key.Escape:
					if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
					{
						ControlsUtil.PerformClick(this.btnClose);
						e.Handled = true;
					}
					break;
			}
		}
		#endregion 생성자&초기화&소멸자
		#region 메뉴 핸들러
		private void Publish() // 발행
		{
            // Counts selected rows whose out-result is already confirmed. Any count above zero
            // blocks publishing.
            int a = 0;
            string sTitle = "";
			// The title depends on the print-standard radio and is filled into the messages shown
			// below.
			sTitle = (this.rdoPrnStand.IsChecked == true) ? Properties.Resources.Str01930/*일반*/ : Properties.Resources.Str01932;/*주문서*/
			if (this.m_dtTable == null && !m_bOnlyPrintForm)
			{
				MsgBox.ShowInformation(String.Format(Properties.Resources.Str05322, sTitle/*일반*/), "");
				return;
			}
			if (this.dataGrid1.SelectedItems.Count == 0 && !m_bOnlyPrintForm)
			{
				MsgBox.ShowInformation(String.Format(Properties.Resources.Str05326, sTitle/*일반*/), "");
				return;
			}

            // For these users without project view: Yes turns on project view and continues, No
            // continues unchanged, and Cancel aborts.
            if (GVar.Db.DbUser == "customer05" || GVar.Db.DbUser == "customer06")
            {
                if (this.chkShowProject.IsChecked == false)
                {
                    var result = MsgBox.ShowYesNoCancel("주문개발 기능을 사용하기 위해선 프로젝트별 조회에 체크해주시기 바랍니다.\n체크 후 진행하시려면 Yes, 미체크 후 진행하시려면 No를 클릭해주시기 바랍니다.");
                    if(result == MessageBoxResult.Yes)
                    {
                        this.chkShowProject.IsChecked = true;
                    }
                    else if(result == MessageBoxResult.Cancel)
                    {
                        return;
                    }
                }
            }

            if (GVar.ConfigDB.AddonMelsavia && m_bizMode == BizMode.SALE)
			{
				// Several rows can share one master, so midx values are deduplicated. For example,
				// rows with midx 10, 10 and 12 give "10,12".
				List<string> lsMidxs = new List<string>();
				for (int i = 0
					; i < this.dataGrid1.SelectedItems.Count
					; i++)
				{
					var Midx = (this.dataGrid1.SelectedItems[i] as DataRowView).Row["midx"].ToString();
					if (lsMidxs.Contains(Midx)) continue;
					lsMidxs.Add(Midx);
				}
				string joinMidx = string.Join(",", lsMidxs); 
				if (!m_saleMstDbObject.IsValidChanged_SignupIng(joinMidx))
				{
					MsgBox.ShowInformation("매출처리가 진행중이여서 발행할 수 없습니다.\n조회를 다시 해주세요.");
					return;
				}
			}
			// Built here only so the saved option flags can be read. -1 and the sum-company
			// checkbox are its constructor arguments.
			this.m_receiptOptions = new ReceiptOptionWindow(-1, this.chkSumCom.IsChecked.Value);
			// The zero-amount check runs only when exactly one row is selected, so a multi-row
			// selection skips it. The cast expects tot_amt to hold a double.
			if (this.dataGrid1.SelectedItems.Count == 1)
			{
				foreach (var item in dataGrid1.SelectedItems)
				{
					DataRow datarow = ((DataRowView)item).Row;
					if (!this.m_receiptOptions.IsPrintZeroAmount
					   && (double)datarow["tot_amt"] == 0)
					{
						MsgBox.ShowInformation(String.Format(Properties.Resources.Str05320, sTitle), "");
						return;
					}
				}
			}
			// When this flag is set, any selected row with quantity 0 aborts. Rows with an empty
			// qty are skipped before the cast.
			if (this.m_receiptOptions.IsPrintZeroQty)
			{
				foreach (var item in dataGrid1.SelectedItems)
				{
					DataRow datarow = ((DataRowView)item).Row;
                    if (!String.IsNullOrEmpty(datarow["qty"].ToString()))
                    {
                        if ((double)datarow["qty"] == 0)
                        {
                            MsgBox.ShowInformation(String.Format(Properties.Resources.Str13038, sTitle), "");
                            return;
                        }
                    }
				}
			}

            // With the SaleOutResult addon in sale mode, rows marked "출고확정" block publishing while
            // rdoPrnTake is checked.
            if (GVar.ConfigDB.AddonSaleOutResult && m_bizMode == BizMode.SALE)
            {
                if (rdoPrnTake.IsChecked == true)
                {
                    foreach (var item in dataGrid1.SelectedItems)
                    {
                        DataRow datarow = ((DataRowView)item).Row;

                        if (datarow["saleoutresult"].ToString() == "출고확정") a++;
                    }

                    if (a > 0)
                    {
                        System.Windows.MessageBox.Show("출고확정된 건이 포함되어 있습니다.\n\n출고확정건은 발행 될 수 없습니다.", Properties.Resources.Str01055);
                        return;
                    }
                }
            }

            // Without the past-day permission, any selected row whose deal date GetPastDayYN
            // reports as before the closing date aborts the whole publish.
            if (!GVar.Auth.GetValue("ReceiptManageUC_PastDay_SALE", AuthorityType.VIEW_OR_USE, false, true))
			{
				foreach (var item in dataGrid1.SelectedItems)
				{
					DataRow datarow = ((DataRowView)item).Row;
					if (GMod.GetPastDayYN((DateTime)datarow["dealdate"]))
					{
						MsgBox.ShowInformation(Properties.Resources.Str05321/*"결산일 이전인 거래분은 명세표발행을 할 수 없습니다."*/, "");
						return;
					}
				}
			}
			// A sale master entered through POS is refused while it has no receive row with a
			// matching dealidx.
			if (this.m_bizMode == BizMode.SALE && GVar.ConfigDB.AddonZalletra563Yn)
			{
				foreach (var item in dataGrid1.SelectedItems)
				{
					DataRow datarow = ((DataRowView)item).Row;

					if (datarow != null && datarow["midx"] != null && datarow["midx"] != System.DBNull.Value)
					{
                        if (GVar.Db.ExecuteScalar(String.Format("SELECT m.input_type FROM sale_m AS m WHERE m.midx = {0}", datarow["midx"].ToString())) == ((int)DataInputPath.POS).ToString())
                        {
                            if (GVar.Db.GetRowCount("receive", String.Format("dealidx = {0}", datarow["midx"].ToString())) <= 0)
                            {
                                MsgBox.ShowInformation("입금되지 않은 포스 매출 내역입니다.");
                                return;
                            }
                        }
					}
				}
			}

            // Paper types 8 and 9 with print type 0 skip the printer-driver check. Every other
            // combination needs a driver, or publishing stops.
            if ((this.m_receiptOptions.PrintPapaerType == 8 || this.m_receiptOptions.PrintPapaerType == 9) && Properties.Settings.Default.Receipt_PrintType == 0)
            {
                // 프린을 연결하지 않고 조회만 가능
            }
			else
			{
				if (!GMod.DrivePrintYn())
				{
					System.Windows.MessageBox.Show(J3Main.Properties.Resources.Str04062, Properties.Resources.Str01055);
					return;
				}
			}

			// The entry panel is chosen by the PC setting: "0" means SaleSaveUC, otherwise
			// SaleSaveUC2. The tag name joins the panel name and the mode, e.g. "SaleSaveUC_SALE".
			// Execution continues through the rest of Publish after Close.
			if (m_IsWinClose)
			{
				string strTagName = String.Empty;
				if (GVar.ConfigPC.GetValue("매출전표등록방식", "0") == "0")
				{
					strTagName = string.Format("{0}_{1}", "SaleSaveUC", m_bizMode.ToString());
					SaleSaveUC suc = ((MainWindow)System.Windows.Application.Current.MainWindow).GetPanelByTagName(strTagName, false) as SaleSaveUC;
					if (suc != null)
					{
						((MainWindow)System.Windows.Application.Current.MainWindow).MdiChildShow(suc);
					}
				}
				else
				{
					strTagName = string.Format("{0}_{1}", "SaleSaveUC2", m_bizMode.ToString());
					SaleSaveUC2 suc = ((MainWindow)System.Windows.Application.Current.MainWindow).GetPanelByTagName(strTagName, false) as SaleSaveUC2;
					if (suc != null)
					{
						((MainWindow)System.Windows.Application.Current.MainWindow).MdiChildShow(suc);
					}

				}
				this.Close();
			}

			// The error table is created once from a copied template and then only cleared, so
			// each publish starts with no error rows.
			if (m_dtTable_Err == null)
			{
				m_dtTable_Err = ModShopLinker.GetSLErrEmptyTable().Copy();
				m_dtTable_Err.Clear();
			}
			else
			{
				m_dtTable_Err.Clear();
			}

			// Label-only mode loads the form config and clicks the label button. It then clears
			// the flag so later publishes take the normal path.
			if (this.m_bLabelPrint)			// 라벨만 출력해야 하는 경우
			{
				InitFormConfig();
				ControlsUtil.PerformClick(this.btnPublishLabel);
				m_bLabelPrint = false;
				return;
			}

			{
				// The option to skip the dialog is read from the SaleSaveUC config for the same
				// mode, not from this panel's config.
				IConfigManager cfg = GMod.GetUserConfig(typeof(SaleSaveUC).Name + "_" + m_bizMode.ToString(), 1);
				if (Boolean.Parse(cfg.GetValue("명세표인쇄옵션생략", "False")))
				{
					// The dialog is skipped and the result is treated as publish-and-print, with
					// the internal-first setting taken from the same config.
					this.m_isOmission = true;
					m_isFirstInternal = Boolean.Parse(cfg.GetValue("내부발행후선처리", "True"));
					ReceiptOptionResult(ReceiptOptionWindow.Result.PUBLISH_PRINT);
                    // && binds tighter than ||, so this reads as: (this user and called) or (other
                    // users, called and m_IsWinClose). When the entry panel is found, it is shown,
                    // focused, and the method returns.
                    if (GVar.Db.DbUser == "customer04" && m_bCalled || (GVar.Db.DbUser != "customer04" && m_bCalled && m_IsWinClose))
                    {
                        string strTagName = String.Empty;
                        if (GVar.ConfigPC.GetValue("매출전표등록방식", "0") == "0")
                        {
                            strTagName = string.Format("{0}_{1}", "SaleSaveUC", m_bizMode.ToString());
                            SaleSaveUC suc = ((MainWindow)System.Windows.Application.Current.MainWindow).GetPanelByTagName(strTagName, false) as SaleSaveUC;
                            if (suc != null)
                            {
                                ((MainWindow)System.Windows.Application.Current.MainWindow).MdiChildShow(suc);
                                suc.Focus();
                                return;
                            }
                        }
                        else
                        {
                            strTagName = string.Format("{0}_{1}", "SaleSaveUC2", m_bizMode.ToString());
                            SaleSaveUC2 suc = ((MainWindow)System.Windows.Application.Current.MainWindow).GetPanelByTagName(strTagName, false) as SaleSaveUC2;
                            if (suc != null)
                            {
                                ((MainWindow)System.Windows.Application.Current.MainWindow).MdiChildShow(suc);
                                suc.Focus();
                                return;
                            }
                        }
                    }
				}
				else
				{
					// The dialog receives the rdoPrnTake state, the office code, the mode and the
					// sum-company visibility. Its result is applied only when it closes with true.
					bool bSaleOutYN = (rdoPrnTake.IsChecked == true);
					ReceiptOptionWindow optWin = new ReceiptOptionWindow(ReceiptManageUC.Mode.PUBLISH, bSaleOutYN, _iOcode: m_iOcode);
					optWin.Owner = this.Owner;
					optWin.IsBizMode = m_bizMode;
					optWin.m_bComHidden = this.chkSumCom.IsChecked.Value;

					if (optWin.ShowDialog() == true)
					{
						ReceiptOptionResult(optWin.m_Result);
					}

					// Closes the window created at the start of Publish, which was used only for
					// its flags.
					m_receiptOptions.Close();

                    // Same return-to-entry rule as the direct path, applied after the dialog
                    // whatever its result.
                    if (GVar.Db.DbUser == "customer04" && m_bCalled || (GVar.Db.DbUser != "customer04" && m_bCalled && m_IsWinClose))
                    {
                        string strTagName = String.Empty;
                        if (GVar.ConfigPC.GetValue("매출전표등록방식", "0") == "0")
                        {
                            strTagName = string.Format("{0}_{1}", "SaleSaveUC", m_bizMode.ToString());
                            SaleSaveUC suc = ((MainWindow)System.Windows.Application.Current.MainWindow).GetPanelByTagName(strTagName, false) as SaleSaveUC;
                            if (suc != null)
                            {
                                ((MainWindow)System.Windows.Application.Current.MainWindow).MdiChildShow(suc);
                                suc.Focus();
                                return;
                            }
                        }
                        else
                        {
                            strTagName = string.Format("{0}_{1}", "SaleSaveUC2", m_bizMode.ToString());
                            SaleSaveUC2 suc = ((MainWindow)System.Windows.Application.Current.MainWindow).GetPanelByTagName(strTagName, false) as SaleSaveUC2;
                            if (suc != null)
                            {
                                ((MainWindow)System.Windows.Application.Current.MainWindow).MdiChildShow(suc);
                                suc.Focus();
                            }

                        }
                    }
                }
            }
        }
		#endregion 메뉴 핸들러
	}
}
