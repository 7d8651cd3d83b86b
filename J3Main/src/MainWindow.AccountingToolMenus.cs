/*
 * Handles the main window's menu clicks for sales and purchase reports, accounting, production and
 * tool menus. Most handlers build one child view and pass it to MdiChildShow, often with a
 * BizMode.BUY or BizMode.SALE argument, or BomMode and MakeType, so one view class serves several
 * menus. Tool handlers that act on the data set first call CloseAllWindows and stop if it returns
 * false, then open a modal dialog owned by this window. Handlers that leave or restart the
 * application set m_isForceExit before calling Close. The POS and SMS menus look for an open
 * window of the same type and activate it instead of creating a second one.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using DevExpress.Xpf.Docking;

using MjLib;
using MjLib.DB;
using MjWpfForms;
using MjWpfControls;

using J3Main.Properties;
using System.Diagnostics.CodeAnalysis;

using DevExpress.Xpf.Grid;
using DevExpress.Xpf.LayoutControl;
using MjWpfForms.ZipCode;

using J3Main.Modules;
using System.Windows.Media.Animation;

namespace J3Main
{
	public partial class MainWindow : Window
	{
		#region 매출/매입
		/// <summary>
		/// BizMode.BUY selects the purchase side of TaxReportUC; no sale-side entry for this view
		/// is opened from this file.
		/// </summary>
		private void mnuBuyTaxReport_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon win = new TaxReportUC(BizMode.BUY);
			MdiChildShow(win);
		}
		/// <summary>
		/// This handler and the next one differ only in the BizMode passed, so changes to one menu
		/// usually belong in both.
		/// </summary>
		private void mnuTaxReportTotal_Buy_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon win = new TaxReportTotalUC(BizMode.BUY);
			MdiChildShow(win);
		}
		private void mnuTaxReportTotal_Sale_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon win = new TaxReportTotalUC(BizMode.SALE);
			MdiChildShow(win);
		}

		private void mnuProfitReport_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon win = new ProfitReportUC();
			MdiChildShow(win);
		}
		private void mnuCustLastPriceReport_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon win = new CustLastPriceReportUC();
			MdiChildShow(win);
		}

		/// <summary>
		/// Daily order report, purchase side; mnuSaleOrderDaily_Click opens the same view with
		/// BizMode.SALE.
		/// </summary>
		private void mnuBuyOrderDaily_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon win = new OrderDailyReportUC(BizMode.BUY);
			MdiChildShow(win);
		}
		private void mnuSaleOrderDaily_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon win = new OrderDailyReportUC(BizMode.SALE);
			MdiChildShow(win);
		}
		/// <summary>
		/// The inner braces only limit the scope of win and do not change behaviour; the same shape
		/// appears in several handlers below.
		/// </summary>
		private void mnuBuyBillnoteReport_Click(object sender, RoutedEventArgs e)
		{
			{
				MdiChildCommon win = new BillnoteReportUC(BizMode.BUY);
				MdiChildShow(win);
			}
		}
		private void mnuSaleBillnoteReport_Click(object sender, RoutedEventArgs e)
		{
			{
				MdiChildCommon win = new BillnoteReportUC(BizMode.SALE);
				MdiChildShow(win);
			}
		}
		private void mnuSaleBuyTotalReport_Click(object sender, RoutedEventArgs e)
		{
			{
				MdiChildCommon win = new SaleBuyTotalReportUC();
				MdiChildShow(win);
			}
		}
		private void mnuDailySumReport_Click(object sender, RoutedEventArgs e)
		{
			{
				MdiChildCommon win = new DailySumReportUC();
				MdiChildShow(win);
			}
		}
		#endregion

		#region 회계
		private void mnuAcntManage_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon win = new AcntManageUC();
			MdiChildShow(win);
		}

		/// <summary>
		/// Order product balance: BUY here, SALE in the next handler, same view class.
		/// </summary>
		private void mnuBuyOrderProduct_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon win = new OrderProductBalanceReportUC(BizMode.BUY);
			MdiChildShow(win);
		}
		private void mnuSaleOrderProduct_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon win = new OrderProductBalanceReportUC(BizMode.SALE);
			MdiChildShow(win);
		}

		/// <summary>
		/// Slip imports use SaleImportUC for both sides and OrderImportUC for orders, each selected
		/// by BizMode.
		/// </summary>
		private void mnuBuyImport_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon win = new SaleImportUC(BizMode.BUY);
			MdiChildShow(win);
		}
		private void mnuBuyOrderImport_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon win = new OrderImportUC(BizMode.BUY);
			MdiChildShow(win);
		}
		private void mnuSaleImport_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon win = new SaleImportUC(BizMode.SALE);
			MdiChildShow(win);
		}
		private void mnuSaleOrderImport_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon win = new OrderImportUC(BizMode.SALE);
			MdiChildShow(win);
		}
		/// <summary>
		/// The first receive/pay import menu opens the SALE side and mnuRecvPayImport2_Click opens
		/// the BUY side; keep this mapping in step with the menu captions.
		/// </summary>
		private void mnuRecvPayImport_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon win = new RecvPayImportUC(BizMode.SALE);
			MdiChildShow(win);
		}
		private void mnuRecvPayImport2_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon win = new RecvPayImportUC(BizMode.BUY);
			MdiChildShow(win);
		}

		private void mnuAcntBookManage_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon win = new AcntBookManageUC();
			MdiChildShow(win);
		}
		private void mnuAcntBookSave_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon win = new AcntBookSaveUC();
			MdiChildShow(win);
		}
		private void mnuAcntBookImport_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon win = new AcntBookImportUC();
			MdiChildShow(win);
		}

		private void mnuSaleOrderRemaining_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon win = new SaleOrderRemainingReportUC();
			MdiChildShow(win);
		}
		private void mnuOrderBalance_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon win = new OrderBalanceReportUC();
			MdiChildShow(win);
		}

		private void mnuAcntDailyBalanceSheet_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon win = new AcntDailyBalanceSheetUC();
			MdiChildShow(win);
		}
		private void mnuAcntMonthlyBalanceSheet_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon win = new AcntMonthlyBalanceSheetUC();
			MdiChildShow(win);
		}

		/// <summary>
		/// Electronic tax management opens without a BizMode, while the HomeTax report below is
		/// split into SALE and BUY menus.
		/// </summary>
		private void mnuETaxV3Manage_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon win = new ETaxV3ManageUC();
			MdiChildShow(win);
		}
		private void mnuHomeTaxReport_Sale_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon win = new HomeTaxReportUC(BizMode.SALE);
			MdiChildShow(win);
		}
		private void mnuHomeTaxReport_Buy_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon win = new HomeTaxReportUC(BizMode.BUY);
			MdiChildShow(win);
		}

		private void mnuAcntGeneralLedger_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon win = new AcntGeneralLedgerUC();
			MdiChildShow(win);
		}
		private void mnuBillPrint_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon win = new BillPrintReportUC();
			MdiChildShow(win);
		}
		private void mnuAcntTotalTrialBalance_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon win = new AcntTotalTrialBalanceUC();
			MdiChildShow(win);
		}
		private void mnuAcntClosing_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon win = new AcntClosingUC();
			MdiChildShow(win);
		}
		private void mnuAcntEarnings_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon win = new AcntEarningsUC();
			MdiChildShow(win);
		}
		private void mnuAcntYearlyBs_Click(object sender, RoutedEventArgs e)
		{
			// The view type lives in the CallaVel namespace, so it is qualified here; the same
			// applies at 397 and 866.
			MdiChildCommon win = new CallaVel.AcntYearlyBsUC();
			MdiChildShow(win);
		}
		private void mnuAcntBalanceSheet_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon win = new AcntBalanceSheetUC();
			MdiChildShow(win);
		}
		private void mnuAcntAccountLedger_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon win = new AcntAccountLedgerUC();
			MdiChildShow(win);
		}
		#endregion

		#region 회계 > 거래처별원장
		private void mnuAcntCustomerLedger_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon win = new AcntCustomerLedgerUC();
			MdiChildShow(win);
		}
		#endregion

		#region 회계 > 현금출납부
		private void mnuAcntCashTeller_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon win = new AcntCashTellerUC();
			MdiChildShow(win);
		}
		#endregion

		#region 회계 > 손익계산서
		private void mnuAcntYearlyIs_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon win = new AcntYearlyIsUC();
			MdiChildShow(win);
		}
		private void mnuAcntIncomeStatement_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon win = new AcntIncomeStatementUC();
			MdiChildShow(win);
		}
		#endregion

		#region 회계 > 제조원가명세서
		private void mnuAcntManufacturingCostSheet_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon win = new AcntManufacturingCostSheetUC();
			MdiChildShow(win);
		}
		#endregion



		#region 생산
		/// <summary>
		/// BomMode.JEONG and BomMode.YEO pick which BOM variant the shared BomListManageUC works
		/// on.
		/// </summary>
		private void mnuJeongBomListManage_Click(object sender, RoutedEventArgs e)
		{
			var win = new BomListManageUC(BomMode.JEONG);
			MdiChildShow(win);
		}

		private void mnuYeoBomListManage_Click(object sender, RoutedEventArgs e)
		{
			var win = new BomListManageUC(BomMode.YEO);
			MdiChildShow(win);
		}

		private void mnuMakeProcessInfoManage_Click(object sender, RoutedEventArgs e)
		{
			var win = new MakeProcessInfoManageUC();
			MdiChildShow(win);
		}

		private void mnuMakeMapManage_Click(object sender, RoutedEventArgs e)
		{
			var win = new MakeMapManageUC();
			MdiChildShow(win);
		}

		private void mnuMakeRequestManage_Click(object sender, RoutedEventArgs e)
		{
			var win = new MakeRequestManageUC();
			MdiChildShow(win);
		}
		private void mnuMakeConfirmManage_Click(object sender, RoutedEventArgs e)
		{
			var win = new MakeConfirmManageUC();
			MdiChildShow(win);
		}
		
		private void mnuMakePlanManage_Click(object sender, RoutedEventArgs e)
		{
			var win = new MakePlanManageUC();
			MdiChildShow(win);
		}

		private void mnuMakeProdPathManage_Click(object sender, RoutedEventArgs e)
		{
			var win = new MakeProdPathManageUC();
			MdiChildShow(win);
		}

		/// <summary>
		/// MakeOrdManageUC takes a BomMode and a MakeType; the four combinations JEONG/YEO with
		/// NORMAL/OUT are opened at 329, 354, 403 and 415.
		/// </summary>
		private void mnuJeongMakeOrdManage_Click(object sender, RoutedEventArgs e)
		{
			var win = new MakeOrdManageUC(BomMode.JEONG, MakeType.NORMAL);
			MdiChildShow(win);
		}

		private void mnuJeongMakeOrdResultManage_Click(object sender, RoutedEventArgs e)
		{
			var win = new MakeOrdResultNewManageUC(BomMode.JEONG);
			MdiChildShow(win);
		}

		private void mnuMesLinkManageUC_Click(object sender, RoutedEventArgs e)
		{
			var win = new MesLinkManageUC();
			MdiChildShow(win);
		}

		/// <summary>
		/// Slips for JEONG orders use MakeSlipManageUC with a MakeType, while the YEO counterpart
		/// is the separate class MakeYeoSlipManageUC at 408 and 421.
		/// </summary>
		private void mnuMakeSlipManage_NORMAL_Click(object sender, RoutedEventArgs e)
		{
			var win = new MakeSlipManageUC(MakeType.NORMAL);
			MdiChildShow(win);
		}

		
		private void mnuJeongMakeOutOrdManage_Click(object sender, RoutedEventArgs e)
		{
			var win = new MakeOrdManageUC(BomMode.JEONG, MakeType.OUT);
			MdiChildShow(win);
		}

		private void mnuMakeSlipManage_OUT_Click(object sender, RoutedEventArgs e)
		{
			var win = new MakeSlipManageUC(MakeType.OUT);
			MdiChildShow(win);
		}

		private void mnuJeongMakeOutOrdResultManage_Click(object sender, RoutedEventArgs e)
		{
			MessageBox.Show("준비중입니다.");
		}

		private void mnuMakeProcessReportUC_Click(object sender, RoutedEventArgs e)
		{
			var win = new MakeProcessReportUC();
			MdiChildShow(win);
		}

		private void mnuMakeProductReportUC_Click(object sender, RoutedEventArgs e)
		{
			var win = new MakeProductReportUC();
			MdiChildShow(win);
		}

		private void mnuJeongMakeOrdStoreHouseReport_Click(object sender, RoutedEventArgs e)
		{
			// The storehouse report takes only BomMode; 429 opens the YEO side.
			var win = new MakeOrdStoreHouseReportUC(BomMode.JEONG);
			MdiChildShow(win);
		}

		private void mnuMakeProdBuyPlan_Click(object sender, RoutedEventArgs e)
		{
			var win = new MakeProdBuyPlanManageUC();
			MdiChildShow(win);
		}

		private void mnuMakeProdDispense_Click(object sender, RoutedEventArgs e)
		{
			var win = new CallaVel.MakeProdDispenseManageUC();
			MdiChildShow(win);
		}



		private void mnuYeoMakeOrdManage_Click(object sender, RoutedEventArgs e)
		{
			var win = new MakeOrdManageUC(BomMode.YEO, MakeType.NORMAL);
			MdiChildShow(win);
		}
		private void mnuMakeYeoSlipManage_NORMAL_Click(object sender, RoutedEventArgs e)
		{
			var win = new MakeYeoSlipManageUC(MakeType.NORMAL);
			MdiChildShow(win);
		}

		
		private void mnuYeoMakeOutOrdManage_Click(object sender, RoutedEventArgs e)
		{
			var win = new MakeOrdManageUC(BomMode.YEO, MakeType.OUT);
			MdiChildShow(win);
		}

		private void mnuMakeYeoSlipManage_OUT_Click(object sender, RoutedEventArgs e)
		{
			var win = new MakeYeoSlipManageUC(MakeType.OUT);
			MdiChildShow(win);
		}

		private void mnuYeoMakeOrdStoreHouseReport_Click(object sender, RoutedEventArgs e)
		{
			var win = new MakeOrdStoreHouseReportUC(BomMode.YEO);
			MdiChildShow(win);
		}
		
		private void mnuMakeLineInfoManage_Click(object sender, RoutedEventArgs e)
		{
			var win = new MakeLineInfoManageUC();
			MdiChildShow(win);
		}
		#endregion


		/// <summary>
		/// Product set report for sales; the next handler opens the purchase side with the same
		/// view.
		/// </summary>
		private void mnuSaleProductSetReport_Click(object sender, RoutedEventArgs e)
		{
			var win = new ProductSetReportUC(BizMode.SALE);
			MdiChildShow(win);
		}

		private void mnuBuyProductSetReport_Click(object sender, RoutedEventArgs e)
		{
			var win = new ProductSetReportUC(BizMode.BUY);
			MdiChildShow(win);
		}
		
		private void mnuAllalorDailySalesGraph_Click(object sender, RoutedEventArgs e)
		{
			var win = new AllalorDailySalesGraphUC(BizMode.SALE);
			MdiChildShow(win);
		}

		private void mnuSchedules_Click(object sender, RoutedEventArgs e)
		{
			var win = new ScheduleManageUC();
			MdiChildShow(win);
		}
		private void mnuProjectManage_Click(object sender, RoutedEventArgs e)
		{
			var win = new ProjectManageUC();
			MdiChildShow(win);
		}
		/// <summary>
		/// Opened as a modal window rather than an MDI child; the Owner keeps it above the main
		/// window, and the call blocks until it closes.
		/// </summary>
		private void mnuProfitCalc_Click(object sender, RoutedEventArgs e)
		{
			var win = new ProfitCalcWindow();
			win.Owner = Window.GetWindow(this);
			win.ShowDialog();
		}

		/// <summary>
		/// The repair dialog opens only after CloseAllWindows reports success; a false result ends
		/// the click with nothing opened.
		/// </summary>
		private void mnuDataRepair_Click(object sender, RoutedEventArgs e)
		{
			if (!CloseAllWindows())
				return;

			DataRepairWindow win = new DataRepairWindow();
			win.Owner = Window.GetWindow(this);
			win.ShowDialog();
		}
		private void mnuDataClear_Click(object sender, RoutedEventArgs e)
		{
			if (!CloseAllWindows())
				return;

			var win = new DataClearWindow();
			win.Owner = Window.GetWindow(this);
			// Only a true dialog result leads to exit: m_isForceExit is set before Close(), the
			// same order used by the offline, update and login-switch handlers.
			if (win.ShowDialog() == true)
			{
				m_isForceExit = true;
				Close();
			}
		}
		/// <summary>
		/// The partial clear follows the same close-first pattern but never exits, whatever the
		/// dialog returns.
		/// </summary>
		private void mnuDataClearPart_Click(object sender, RoutedEventArgs e)
		{
			if (!CloseAllWindows())
				return;

			var win = new DataClearPartWindow();
			win.Owner = Window.GetWindow(this);
			win.ShowDialog();
		}

		private void mnuPointReport_Click(object sender, RoutedEventArgs e)
		{
			var win = new PointReportUC();
			MdiChildShow(win);
		}

		private void mnuEditedLog_Click(object sender, RoutedEventArgs e)
		{
			var win = new EditedLogManageUC();
			MdiChildShow(win);
		}

		private void mnuUserLog_Click(object sender, RoutedEventArgs e)
		{
			var win = new UserlogUC();
			MdiChildShow(win);
		}

		private void mnuReceiptPrint_Click(object sender, RoutedEventArgs e)
		{
			var win = new ReceiptManageUC(BizMode.SALE);
			MdiChildShow(win);
		}

		private void mnuAcntYearlyCust_Click(object sender, RoutedEventArgs e)
		{
			{
				var win = new AcntYearlyCustUC();
				MdiChildShow(win);
			}
		}

		private void mnuAcntYearlyRe_Click(object sender, RoutedEventArgs e)
		{
			{
				var win = new AcntYearlyReUC();
				MdiChildShow(win);
			}
		}

		private void mnuPOSWindow_Click(object sender, RoutedEventArgs e)
		{
			// Demo users only see an informational message; execution continues and the POS still
			// opens.
			if (GVar.License.IsDemoUser)
				MessageBox.Show(Properties.Resources.Str06543, Properties.Resources.Str01055);

			// With the 64-bit POS option on and a 64-bit process, POS handling goes to
			// Call64bitDealWithPos and none of the window logic below runs.
			if (GVar.ConfigDB.Opt64BitSyncPosUseYn && GVar.is64Bit)
			{
				Call64bitDealWithPos();
				return;
			}

			// GetExistWindow searches by type, so at most one PosWindow is created through this
			// menu; both branches minimize the main window first.
			Window existWindow = ControlsUtil.GetExistWindow(typeof(PosWindow));
			if (existWindow == null)
			{
				(Application.Current.MainWindow as MainWindow).WindowState = WindowState.Minimized;
				var win = new PosWindow(-1); // -1: a new slip
				// win.Owner is the main window's own Owner, not this window; a window owned by the
				// main window would be minimized along with it by the line above.
				win.Owner = Owner;
				win.Show();
				win.Activate();
			}
			else
			{
				(Application.Current.MainWindow as MainWindow).WindowState = WindowState.Minimized;
				existWindow.Activate();
			}
		}

		private void mnuPOSReportWindow_Click(object sender, RoutedEventArgs e)
		{
			var win = new PosReportUC();
			MdiChildShow( win );
		}
		
		private void mnuSendMessage_Click(object sender, RoutedEventArgs e)
		{
			Window existWindow;
			// Three specific database user names get SmsSendWindow_talbenix and every other user
			// gets SmsSendWindow; the same test is repeated at 595, so both checks must change
			// together.
			if (GVar.Db.DbUser == "talbenix" || GVar.Db.DbUser == "demo_user1" || GVar.Db.DbUser == "demo_user2")
			{
				existWindow = ControlsUtil.GetExistWindow(typeof(SmsSendWindow_talbenix));
			}
			else
			{
				existWindow = ControlsUtil.GetExistWindow(typeof(SmsSendWindow));
			}

			if (existWindow == null)
			{
				if (GVar.Db.DbUser == "talbenix" || GVar.Db.DbUser == "demo_user1" || GVar.Db.DbUser == "demo_user2")
				{
					var win = new SmsSendWindow_talbenix();
					// As in the POS handler, the SMS window takes this window's Owner rather than
					// this window.
					win.Owner = Owner;
					win.Show();
					win.Activate();
				}
				else
				{
					var win = new SmsSendWindow();
					win.Owner = Owner;
					win.Show();
					win.Activate();
				}
			}
			else
			{
				existWindow.Activate();
			}
		}

		/// <summary>
		/// Builds a daily key and opens the management web page in the default browser with it as a
		/// query parameter.
		/// </summary>
		private void mnuASManagement_Click(object sender, RoutedEventArgs e)
		{
			string sURL = string.Empty;
			string sENC = string.Empty;
			string sHash = string.Empty;

			// The hash input depends only on local month and day; on 5 March the input is "03",
			// the fixed text, then "05", so the key changes daily and repeats on the same date
			// each year.
			sHash = Crypto.GetSHA1Hash(DateTime.Now.ToString("MM") + "^HASH_SALT_PLACEHOLDER^" + DateTime.Now.ToString("dd"));
			
			Process.Start("http://ord.vendor.example/weblink/adm?enckey=" + sHash);

		}

		private void mnuRemote_Click(object sender, RoutedEventArgs e)
		{
			ElvevanFunc.GoRemoteAS();
		}

		private void mnuCashBookSave_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon win = new CashBookSaveUC();
			MdiChildShow(win);
		}

		private void mnuDataBackUp_Clcik(object sender, RoutedEventArgs e)
		{
			// The confirmation comes before CloseAllWindows, so answering No leaves every open
			// child view untouched.
			if (MsgBox.ShowYesNo(Window.GetWindow(this), Properties.Resources.Str06630 + "\n\n" + Properties.Resources.Str06547, GMod.GetApplicationProductName()) == MessageBoxResult.No)
				return;

			if (!CloseAllWindows())
				return;

			DataBackUpWindow win = new DataBackUpWindow();
			win.Owner = Window.GetWindow(this);
			win.ShowDialog();
		}

		private void mnuDataRestore_Clcik(object sender, RoutedEventArgs e)
		{
		}

		/// <summary>
		/// Offline sync needs no confirmation and does not close open views before the modal window
		/// opens.
		/// </summary>
		private void mnuOffLine_Clcik(object sender, RoutedEventArgs e)
		{
			OffLineSyncWindow oWin = new OffLineSyncWindow();
			oWin.Owner = Window.GetWindow( this );
			oWin.ShowDialog();
		}

		private void mnuOffLineStart_Clcik(object sender, RoutedEventArgs e)
		{
			// Order here is confirm, close all views, switch to offline mode for the current
			// database user, then force the exit.
			if (MsgBox.ShowYesNo(Properties.Resources.Str06568 + "\n" + Properties.Resources.Str06636, Properties.Resources.Str06548) == MessageBoxResult.No)
				return;

			if (!CloseAllWindows())
				return;

			GMod.StartOffLineMode(GVar.Db.DbUser);
			m_isForceExit = true;
			Close();
		}

		private void mnuNewVerUpdate_Click(object sender, RoutedEventArgs e)
		{
			if (MsgBox.ShowYesNo(Properties.Resources.Str06634 + "\n" + Properties.Resources.Str06547, Properties.Resources.Str03614) == MessageBoxResult.No)
				return;

			if (!CloseAllWindows())
				return;

			// If ShowUpdateWindow returns false the application keeps running, though the child
			// views closed at 681 stay closed.
			AppUpdate appUpdate = new AppUpdate();
			if (!appUpdate.ShowUpdateWindow(this, false, false))
				return;

			m_isForceExit = true;
			Close();
		}

		private void mnuClosingBooks_Click(object sender, RoutedEventArgs e)
		{
			// Book closing and mnuDataBoltUp_Click use the same confirmation text, and both need
			// every view closed first.
			if (MsgBox.ShowYesNo(Properties.Resources.Str06635 + "\n\n" + Properties.Resources.Str06547) == MessageBoxResult.No)
				return;
			
			if (!CloseAllWindows())
				return;

			ClosingBooksWindow win = new ClosingBooksWindow();
			win.Owner = this;
			win.ShowDialog();
		}
		
		private void mnuDataBoltUp_Click(object sender, RoutedEventArgs e)
		{
			if (MsgBox.ShowYesNo(Properties.Resources.Str06635 + "\n\n" + Properties.Resources.Str06547) == MessageBoxResult.No)
				return;

			if (!CloseAllWindows())
				return;

			DataBoltUpWindow win = new DataBoltUpWindow();
			win.Owner = this;
			win.ShowDialog();
		}

		private void mnuBuySaleCombineReport_Click(object sender, RoutedEventArgs e)
		{
			var win = new BuySaleCombineReportUC();
			MdiChildShow( win );
		}

		private void mnuProductWasteManageUC_Click(object sender, RoutedEventArgs e)
		{
			var win = new ProductWasteManageUC(BizMode.SALE);
			MdiChildShow(win);
		}
		
		private void mnuOrderNoticeManageUC_Click(object sender, RoutedEventArgs e)
		{
			var win = new OrderNoticeManageUC();
			MdiChildShow(win);
		}

		private void mnuBuyOrderLIstReportUC_Click(object sender, RoutedEventArgs e)
		{
			var win = new OrderLIstReportUC(BizMode.BUY);
			// m_bOrder_Today is static and set after the constructor runs, so the constructor
			// cannot see it; only code running at or after MdiChildShow does, and the value is
			// shared by every OrderLIstReportUC.
			OrderLIstReportUC.m_bOrder_Today = true;
			MdiChildShow(win);
		}

		private void mnuSaleOrderLIstReportUC_Click(object sender, RoutedEventArgs e)
		{
			var win = new OrderLIstReportUC(BizMode.SALE);
			OrderLIstReportUC.m_bOrder_Today = true;
			MdiChildShow(win);
		}

		private void mnuOrderBuyReportUC_Click(object sender, RoutedEventArgs e)
		{
			var win = new OrderBuyReportUC();
			MdiChildShow(win);
		}

		private void mnuStockMoveReceipt_Click(object sender, RoutedEventArgs e)
		{
			var win = new StockMoveReceiptUC( "", "", "", "", "", "", false, true );
			MdiChildShow(win);
		}

		private void mnuLoginFree_Click(object sender, RoutedEventArgs e)
		{
			if (!CloseAllWindows())
				return;

			// The main window is disabled while the login dialog is open and is enabled again only
			// when the dialog does not return true.
			this.IsEnabled = false;

			var win = new LoginFreeWindow();
			win.Owner = this;

			bool? dialog = win.ShowDialog();
			if (dialog != true)
			{
				this.IsEnabled = true;
				return;
			}

			// On success a new MainWindow replaces this one; it is shown before this window is
			// closed.
			var newWindow = new MainWindow();

			// The Tag value "ForceVisible" is set on the new window's mnuLoginFree menu item
			// before it is shown.
			newWindow.mnuLoginFree.Tag = "ForceVisible";
			// Position and size are copied only from a Normal window; if this one is maximized,
			// the new window keeps its own defaults.
			if (WindowState == WindowState.Normal)
			{
				newWindow.WindowState = WindowState;
				newWindow.Left = this.Left;
				newWindow.Top = this.Top;
				newWindow.Width = this.Width;
				newWindow.Height = this.Height;
			}

			newWindow.Show();

			m_isForceExit = true;
			Close();
        }

		private void mnuRegBaseWindow_Click(object sender, RoutedEventArgs e)
		{
			var win = new RegManageWindow(RegManageWindow.RegMode.BASIC);
			win.Owner = this;
			win.ShowDialog();
		}
		private void mnuRegNetWorkWindow_Click(object sender, RoutedEventArgs e)
		{

			var win = new RegManageWindow(RegManageWindow.RegMode.NETWORK);
			win.Owner = this;
			// The setup tool follows only when the dialog returns true and the "ulimit" value is
			// above 1; "5" opens it, while a missing key falls back to "1" and does not. Because
			// && short-circuits, the value is not parsed unless the dialog returns true.
			if (win.ShowDialog() == true && int.Parse(GVar.ConfigDB.GetValue("ulimit", "1")) > 1)
			{
				var toolWin = new ToolNtSetupWindow();
				toolWin.Owner = this;
				toolWin.ShowDialog();
			}
		}
		/// <summary>
		/// Opens the same network setup tool directly, without registration or the ulimit check.
		/// </summary>
		private void mnuRegNetWorkManageWindow_Click(object sender, RoutedEventArgs e)
		{
			var toolWin = new ToolNtSetupWindow();
			toolWin.Owner = this;
			toolWin.ShowDialog();
		}
		private void mnuRegPdaWindow_Click(object sender, RoutedEventArgs e)
		{
			var win = new RegManageWindow(RegManageWindow.RegMode.PDA);
			win.Owner = this;
			win.ShowDialog();
		}

		private void mnuRegPosWindow_Click(object sender, RoutedEventArgs e)
		{
			// After the registration window closes, the license decides the saved UsePosMac
			// setting: "1" plus a CheckPosList call when POS is registered, otherwise "0".
			ShowRegistrationWindow(47);

			if (GVar.License.PosRegYn())
			{
				Properties.Settings.Default.UsePosMac = "1";
				Properties.Settings.Default.Save();

				CheckPosList();
			}
			else
			{
				Properties.Settings.Default.UsePosMac = "0";
				Properties.Settings.Default.Save();
			}
		}

		private void mnuRegAcntWindow_Click(object sender, RoutedEventArgs e)
		{
			ShowRegistrationWindow(48);
		}

		private void mnuAcntBoltup_Click(object sender, RoutedEventArgs e)
		{
			// Accounting bolt-up uses the same confirm, close-all and modal-dialog sequence as the
			// data tools above.
			if (MsgBox.ShowYesNo(Properties.Resources.Str06629 + "\n\n" + Properties.Resources.Str06547) == MessageBoxResult.No)
				return;

			if (!CloseAllWindows())
				return;

			AcntBoltUpWindow win = new AcntBoltUpWindow();
			win.Owner = this;
			win.ShowDialog();
		}

		private void mnuAmaranth10_Click(object sender, RoutedEventArgs e)
		{
			var win = new CallaVel.Amaranth10ManageUC();
			MdiChildShow(win);
		}

		private void mnuRequest_Click(object sender, RoutedEventArgs e)
		{
			// Each web menu asks first; declining opens nothing. This link adds the current
			// database user name as the id parameter.
			if (MsgBox.ShowYesNo(this, Properties.Resources.Str06626, Properties.Resources.Str06550) == MessageBoxResult.No)
				return;
			
			Process.Start("http://www.vendor.example/html/millennium/cs3_request.php?id=" + GVar.Db.DbUser);
		}

		private void mnumnuUseAfter_Click(object sender, RoutedEventArgs e)
		{
			// Confirmed, then opens the page in the default browser through Process.Start.
			if (MsgBox.ShowYesNo(this, Properties.Resources.Str06625, Properties.Resources.Str06550) == MessageBoxResult.No)
				return;

			Process.Start("http://www.vendor.example/html/millennium/use_after.php");
		}

		private void mnuHomepage_Click(object sender, RoutedEventArgs e)
		{
			if (MsgBox.ShowYesNo(this, Properties.Resources.Str06551, Properties.Resources.Str06550) == MessageBoxResult.No)
				return;
			
			Process.Start("http://www.vendor.example/");
		}

		private void mnuAsFileUpload_Click(object sender, RoutedEventArgs e)
		{
		}

		private void mnuSaleChangePriceWindow_Click(object sender, RoutedEventArgs e)
		{
			if (MsgBox.ShowYesNo(Properties.Resources.Str06627 + "\n\n" + Properties.Resources.Str06547) == MessageBoxResult.No)
				return;

			if (!CloseAllWindows())
				return;

			// One handler serves more than one menu: a sender equal to mnuSaleChangePriceWindow
			// gives SALE, and any other menu item wired here gives BUY.
			SaleChangePriceWindow win = new SaleChangePriceWindow((sender == mnuSaleChangePriceWindow) ? BizMode.SALE : BizMode.BUY);
			win.Owner = this;
			win.ShowDialog();
		
		}

		private void mnuSaleChangeProductWindow_Click(object sender, RoutedEventArgs e)
		{
			if (MsgBox.ShowYesNo(Properties.Resources.Str09265 + "\n\n" + Properties.Resources.Str06547) == MessageBoxResult.No)
				return;

			if (!CloseAllWindows())
				return;

			// Same sender test as the price change: mnuSaleChangeProductWindow gives SALE and any
			// other sender gives BUY.
			SaleChangeProductWindow win = new SaleChangeProductWindow((sender == mnuSaleChangeProductWindow) ? BizMode.SALE : BizMode.BUY);
			win.Owner = this;
			win.ShowDialog();

		}


		/// <summary>
		/// Acceptance check management opens as an ordinary MDI child with no mode argument.
		/// </summary>
		private void mnuAcceptanceCheckManage_Click(object sender, RoutedEventArgs e)
		{
			var win = new AcceptanceCheckManageUC();
			MdiChildShow(win);

		}
		
	}
}
