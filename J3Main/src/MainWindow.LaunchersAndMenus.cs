/*
 * Part of the main window that opens feature screens from menu clicks and runs several background
 * chores: a polling thread that counts new store orders and shows a toast, an idle timer that
 * closes the app after inactivity, and a memory check that forces garbage collection. Most menu
 * handlers create a new MdiChildCommon screen and pass it to MdiChildShow, while a few open
 * browser pages, modal windows or separate executables. The POS and office executables are tracked
 * in GVar.ProPos and GVar.ProOffice: a live process is brought forward through a named event, and
 * the field is disposed and cleared when the process exits. The idle timer relies on
 * m_lastInputTime, which the class handlers registered by UserInputEvents refresh on every mouse
 * button or key press in any window. DoWindowLoaded runs the window's setup steps in order and
 * then subscribes Db_DbOpend, which kills the previous server connection after a reconnect and
 * rechecks the licensed user count.
 */
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using J3Main.Modules;
using MjLib;
using MjLib.DB;
using MjWpfForms;
using Newtonsoft.Json;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Data;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace J3Main
{
    public partial class MainWindow : System.Windows.Window
    {
		#region 매장 주문 알림

		#region CALL (UI ON)

		// 화면 실행
		private void Alert_Order_DoEvent()
		{
			// One polling pass: count recent unprocessed store orders, show a toast if there are
			// any, wait, then start a new thread that runs this same method for the next pass. Any
			// exception skips the rescheduling below and hands control to Alert_Order_DoThread
			// instead.
			try
			{
				string _selSQL = string.Empty;
				int _ordCNT = 0;
				// 주문 DB 조회

				#region < 조회 >

				_selSQL = string.Empty;

				// The query is built by appending fragments, so each fragment starts with a space
				// to keep the keywords separated.
				_selSQL += " SELECT";
				_selSQL += " " + "m.midx";
				_selSQL += " , " + "c.comp_name";
				_selSQL += " , " + "SUM(d.tot_amt) AS tot_amt";
				_selSQL += " , " + "m.route_online";
				_selSQL += " , " + "m.ocode";

				_selSQL += " FROM sale_ord_m AS m";
				_selSQL += " INNER JOIN sale_ord_d AS d ON m.midx = d.midx";
				_selSQL += " INNER JOIN customers AS c ON m.ccode = c.code";

				// The window is the last g_iOrder_Alert_Minutes minutes up to now, for example 5
				// at 10:05:00 gives 10:00:00 to 10:05:00. BETWEEN includes both ends. Only rows
				// with route = 1 and ordstate = 0 are matched.
				_selSQL += " WHERE " + string.Format("m.data_created BETWEEN '{0}' AND '{1}' AND m.route = 1 AND m.ordstate = 0", DateTime.Now.AddMinutes(g_iOrder_Alert_Minutes * -1).ToString("yyyy-MM-dd HH:mm:ss"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));

				// Grouping by m.midx sums the detail amounts per order, so each result row is one
				// order and the row count is the order count.
				_selSQL += " GROUP BY m.midx";

				// Only this result is used below; the count of its rows drives the toast.
				DataTable _dt = GVar.Db2.GetDataTable(_selSQL);

				_selSQL = string.Empty;

				_selSQL += " SELECT";
				_selSQL += " " + "e.ocode";
				_selSQL += " , " + "e.hpno";

				_selSQL += " FROM employees AS e";

				_selSQL += " WHERE " + "e.newordsmsalert = 1";

				// This employee query runs, but its table is not kept.
				GVar.Db2.GetDataTable(_selSQL);

				#endregion

				// With no matching orders no toast is shown, but the next pass is still scheduled.
				if (_dt.Rows.Count > 0)
				{
					_ordCNT = _dt.Rows.Count;
					// The toast belongs to the UI, so it is created on the window's dispatcher
					// thread. The count is put in front of the Korean message, and the toast
					// result is passed to ProcessToastNotificaionClicked when ShowAsync completes.
					if (_ordCNT > 0)
						this.Dispatcher.Invoke(() =>
						{
							service.CreatePredefinedNotification(_ordCNT.ToString() + "건이 주문되었습니다.", "", "", bitmapImage).ShowAsync().ContinueWith(resultTask => ProcessToastNotificaionClicked(resultTask, null));
							return;
						});
				}

				// The timeout is 60000 ms per configured minute, so 5 minutes blocks for up to
				// 300000 ms before the next pass begins. This sets the polling interval.
				alert_order.Join(60000 * g_iOrder_Alert_Minutes);
				// Each pass replaces alert_order with a fresh background thread, so the field
				// always refers to the newest pass. Because the thread is a background thread, it
				// does not keep the process alive at shutdown.
				alert_order = new System.Threading.Thread(Alert_Order_DoEvent);
				alert_order.IsBackground = true;
				alert_order.Start();

			}
			catch
			{
				Alert_Order_DoThread();
			}
		}

		// thread 종료
		private void Alert_Order_StopThread()
		{
			// The Background flag is masked off so a background thread's state matches the plain
			// cases below. States not listed, such as Stopped, are left alone.
			switch (alert_order.ThreadState & ~System.Threading.ThreadState.Background)
			{
				// { Unstarted }
				case System.Threading.ThreadState.Unstarted:
					// { 시작 전 }
					break;

				// { WaitSleepJoin }
				case System.Threading.ThreadState.WaitSleepJoin:
					// { 대기 중 }
					alert_order.Abort();
					// A thread blocked in its Join wait is aborted directly, which ends the wait
					// early.
					break;

				// { Running }
				case System.Threading.ThreadState.Running:
					// A running pass is first allowed to finish through Join, and Abort is called
					// afterwards.
					alert_order.Join();
					//Thread를 종료하려면 Abort를 호출해야 함
					alert_order.Abort();
					break;
			}
		}
		#endregion

		#endregion

        /// <summary>
        /// Asks for confirmation first and opens the page in the default browser only on Yes.
        /// </summary>
        private void mnuBuyPaper_Click(object sender, RoutedEventArgs e)
		{
			if (MsgBox.ShowYesNo(this, Properties.Resources.Str09297, Properties.Resources.Str09296, true) == MessageBoxResult.No)
			{
				return;
			}

			System.Diagnostics.Process.Start("https://www.vendor.example/html/millennium/buypaper.php");
		}

		/// <summary>
		/// Each handler of this form creates a new screen instance on every click and leaves
		/// opening it to MdiChildShow.
		/// </summary>
		private void mnuBonusEventManage_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon _mdiChild = new BonusEventManageUC();
			MdiChildShow(_mdiChild);
		}

		private void mnuAnimalStockReportUC_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon _mdiChild = new AnimalStockReportUC();
			MdiChildShow(_mdiChild);
		}

		private void mnuAnimalStockEditManageUC_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon _mdiChild = new AnimalStockEditManageUC();
			MdiChildShow(_mdiChild);
		}

		private void mnuProdManage_dalvazo_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon _mdiChild = new Dalvazo_ProductManageUC();
			MdiChildShow(_mdiChild);
		}

		/// <summary>
		/// Opens the point purchase page with a key derived from the database user name, after the
		/// user confirms.
		/// </summary>
		private void mnuPointCharge_Click(object sender, RoutedEventArgs e)
		{
			string _sql = string.Empty;
			string _key = string.Empty;

			if (MsgBox.ShowYesNo(this, Properties.Resources.Str10191, Properties.Resources.Str06550, true) == MessageBoxResult.No)
			{
				return;
			}

			// Backslashes are doubled and single quotes doubled so that the user name fits inside
			// the SQL string literal. A null DbUser becomes an empty string. The database server
			// computes SHA1 over the MD5 of the name.
			_sql = string.Format("SELECT SHA1(MD5('{0}')) FROM DUAL", (GVar.Db.DbUser ?? string.Empty).Replace("\\", "\\\\").Replace("'", "''"));

			// The hash text returned by the server is appended as-is to the query string of the
			// page URL.
			_key = GVar.Db.ExecuteScalar(_sql);

			System.Diagnostics.Process.Start("https://www.vendor.example/html/millennium/pointbuynow_sub.php?fromcs3=Y&fromcs3_id=" + _key);
		}

		private void mnuSpecialpriceImportManage_Click(object sender, RoutedEventArgs e)
		{
			// BizMode.BOTH is passed to open this import screen in its combined mode. Other
			// screens below pass SALE or BUY.
			MdiChildCommon _mdiChild = new SpecialPriceImportUC(BizMode.BOTH);
			MdiChildShow(_mdiChild);
		}

		/// <summary>
		/// Runs OPTIMIZE TABLE on sale_d after confirmation. The statement runs synchronously on
		/// the UI thread, so the wait dialog stays up until it returns.
		/// </summary>
		private void mnuBramezaOptimizeManage_Click(object sender, RoutedEventArgs e)
		{
			if (MsgBox.ShowYesNo("정말 Optimze를 진행하시겠습니까?\nDB용량에 따라 시간이 다소 걸립니다.", "", false) == MessageBoxResult.No)
			{
				return;
			}

			WaitDialog _dialog = new WaitDialog(Application.Current.MainWindow, "DB OPTIMIZE 진행중...");
			// Runs through the Silent variant of the call, and the dialog is closed right after it
			// returns.
			GVar.Db.ExecuteNonQuerySilent("OPTIMIZE TABLE sale_d");
			_dialog.Close();
		}

		private void mnuVideoLecture_Click(object sender, RoutedEventArgs e)
		{
			if (MsgBox.ShowYesNo(this, "동영상 강의로 이동하시겠습니까?", Properties.Resources.Str09333, true) == MessageBoxResult.No)
			{
				return;
			}

			System.Diagnostics.Process.Start("https://www.vendor.example/html/millennium/customermovie.php");
		}

		/// <summary>
		/// Shows the data-transfer consent prompt only when the consent flag is 0 and the asked
		/// flag is 1. The default button is No, and answering Yes stores 1 so the prompt is not
		/// shown again.
		/// </summary>
		private void HillsConsentStatus()
		{
			// int.Parse throws if either config value is not a whole number. The defaults of "0"
			// make a missing key mean not asked and not consented.
			if (int.Parse(GVar.ConfigDB.GetValue("힐스펫동의여부", "0")) == 0 && int.Parse(GVar.ConfigDB.GetValue("힐스펫질의여부", "0")) == 1 && MessageBox.Show("힐스펫본사에서 지정한 상품관리코드가\n일치하는 상품의 매출과\n재고 및 거래처 정보 전송에\n동의하는 것입니다.", "전송동의여부", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.Yes)
				GVar.ConfigDB.SetValue("힐스펫동의여부", "1");
		}

		private void mnuPlayAuto20ProductManageUC_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon _mdiChild = new PlayAuto20ProductManageUC();
			MdiChildShow(_mdiChild);
		}

		private void mnuPlayAuto20OrderManageUC_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon _mdiChild = new PlayAuto20OrderManageUC();
			MdiChildShow(_mdiChild);
		}

		private void mnuBritetiaProdPrintManageUC_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon _mdiChild = new BritetiaProdPrintManageUC();
			MdiChildShow(_mdiChild);
		}

		private void mnuSaleOrdMakeReport_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon _mdiChild = new SaleOrdMakeReportUC();
			MdiChildShow(_mdiChild);
		}

		private void mnuBrinelixCustManageUC_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon _mdiChild = new BrinelixCustManageUC();
			MdiChildShow(_mdiChild);
		}

		private void mnuBrinelixOrderManageUC_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon _mdiChild = new BrinelixOrderManageUC();
			MdiChildShow(_mdiChild);
		}

		private void mmnuBrinelixShipMentListManageUC_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon _mdiChild = new BrinelixShipMentListManageUC();
			MdiChildShow(_mdiChild);
		}

		private void mnuProjectCustomerBalanceReportUC_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon _mdiChild = new ProjectCustomerBalanceReportUC();
			MdiChildShow(_mdiChild);
		}

		private void mnuCallHistoryReportUC_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon _mdiChild = new CallHistoryReportUC();
			MdiChildShow(_mdiChild);
		}

		private void mnuMakeProcessPriceReportUC_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon _mdiChild = new MakeProductPriceReportUC();
			MdiChildShow(_mdiChild);
		}

		private void mnuCustProdInterestCopyUC_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon _mdiChild = new CustProdInterestCopyUC();
			MdiChildShow(_mdiChild);
		}

		private void mnuRequestFunc_Click(object sender, RoutedEventArgs e)
		{
			if (MsgBox.ShowYesNo(this, Properties.Resources.Str10239, Properties.Resources.Str10238, true) == MessageBoxResult.No)
				return;

			System.Diagnostics.Process.Start("https://www.vendor.example/html/millennium/customerbuild.php?pcver=1");
		}

		private void mnuBatchCustProdInterestUC_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon _mdiChild = new BatchCustProdInterestUC();
			MdiChildShow(_mdiChild);
		}

		private void mnuUsedOrdersManageUC_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon _mdiChild = new UsedOrdersManageUC();
			MdiChildShow(_mdiChild);
		}

		private void mnuAcntYearlyMc_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon _mdiChild = new AcntYearlyMcUC();
			MdiChildShow(_mdiChild);
		}

		private void mnuPOSMoneyReportUC_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon _mdiChild = new PosMoneyReportUC();
			MdiChildShow(_mdiChild);
		}

		//셀프POS창
		private void mnuPOSSelfWindow_Click(object sender, RoutedEventArgs e)
		{
			// Reuses an open self-service POS window if there is one, and otherwise creates one.
			// In both cases the main window is minimized so the POS window is in front.
			Window _window = Modules.ControlsUtil.GetExistWindow(typeof(PosClientWindow));

			if (_window == null)
			{
				((MainWindow)System.Windows.Application.Current.MainWindow).WindowState = System.Windows.WindowState.Minimized;

				// The new window takes the main window's own Owner, not the main window itself.
				PosClientWindow _child = new PosClientWindow() { Owner = Owner };
				_child.Show();
				_child.Activate();
				return;
			}
			((MainWindow)System.Windows.Application.Current.MainWindow).WindowState = System.Windows.WindowState.Minimized;
			_window.Activate();
		}

		private void mnuOpenMarketSaleImport_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon _mdiChild = new OpenMarketSaleImportUC(BizMode.SALE);
			MdiChildShow(_mdiChild);
		}

		private void mnuShipAskOrdListManageUC_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon _mdiChild = new ShipAskOrdListManageUC();
			MdiChildShow(_mdiChild);
		}

		private void mnuLorsarixPinkingOrderReportUC_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon _mdiChild = new LorsarixPinkingOrderReportUC();
			MdiChildShow(_mdiChild);
		}

		private void mnuLorsarixStockShortageReportUC_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon _mdiChild = new LorsarixStockShortageReportUC();
			MdiChildShow(_mdiChild);
		}

		private void mnuPeldeZoOrderManageUC_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon _mdiChild = new PeldeZoOrderManageUC();
			MdiChildShow(_mdiChild);
		}

		private void mnuChatSessionManageUC_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon _mdiChild = new ChatSessionManageUC();
			MdiChildShow(_mdiChild);
		}

		private void mnuChatOrderReviewUC_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon _mdiChild = new ChatOrderReviewUC();
			MdiChildShow(_mdiChild);
		}

		private void mnuChatOrderReportUC_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon _mdiChild = new ChatOrderReportUC();
			MdiChildShow(_mdiChild);
		}

		private void mnuHanOrderPolicyManageUC_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon _mdiChild = new HanOrderPolicyManageUC();
			MdiChildShow(_mdiChild);
		}

		private void mnuHanOrderEventManageUC_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon _mdiChild = new HanEventDcManageUC();
			MdiChildShow(_mdiChild);
		}

		private void mnuHanOrderScheduleManageUC_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon _mdiChild = new HanSchedulesManageUC();
			MdiChildShow(_mdiChild);
		}

		private void mnuHanShipApprovalManageUC_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon _mdiChild = new HanShipApprovalManageUC();
			MdiChildShow(_mdiChild);
		}

		private void mnuHanShipDistributionManageUC_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon _mdiChild = new HanShipDistributionManageUC();
			MdiChildShow(_mdiChild);
		}

		private void mnuHanOrderListReportUC_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon _mdiChild = new HanOrderListReportUC();
			MdiChildShow(_mdiChild);
		}

		private void mnuHanOrdHouseHoldManageUC_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon _mdiChild = new HanOrdHouseHoldManageUC();
			MdiChildShow(_mdiChild);
		}

		private void HanOrdHouseHoldAdminManageUC_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon _mdiChild = new HanOrdHouseHoldAdminManageUC();
			MdiChildShow(_mdiChild);
		}

		private void mnuHanHeadOrderManageUC_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon _mdiChild = new HanHeadOrderManageUC();
			MdiChildShow(_mdiChild);
		}

		private void mnuHanHeadOrderListReportUC_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon _mdiChild = new HanHeadOrderListReportUC();
			MdiChildShow(_mdiChild);
		}

		private void mnuHanOrderInspectionManageUC_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon _mdiChild = new HanOrderInspectionManageUC();
			MdiChildShow(_mdiChild);
		}

		private void mnuHanSaleRtnManageUC_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon _mdiChild = new HanSaleRtnManageUC();
			MdiChildShow(_mdiChild);
		}

		private void mnuHanSaleRtnUC_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon _mdiChild = new HanSaleRtnUC();
			MdiChildShow(_mdiChild);
		}

		private void mnuSaleDcBatchManage_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon _mdiChild = new SaleDcBatchManageUC();
			MdiChildShow(_mdiChild);
		}

        private void mnuBaseBomSymbolNoUC_Click(object sender, RoutedEventArgs e)
        {
            MdiChildCommon _mdiChild = new BaseBomSymbolNoUC();
            MdiChildShow(_mdiChild);
        }

        private void mnuStockTypeList_Click(object sender, RoutedEventArgs e)
        {
			// The stock type report is opened in SALE mode.
			MdiChildCommon _mdiChild = new ZALRORIA.JegoTypeReportUC(BizMode.SALE);
			MdiChildShow(_mdiChild);
        }

        private void mnuSaleInspectionManage_Click(object sender, RoutedEventArgs e)
        {
			MdiChildCommon _mdiChild = new SaleInspectionManageUC();
			MdiChildShow(_mdiChild);
		}

		//자동로그아웃
		public void AutoLogOut()
		{
			// Checks for inactivity once a minute. AutoReset keeps the timer firing until
			// timerLogout_Elapsed stops it.
			System.Timers.Timer _timer = new System.Timers.Timer
			{
				AutoReset = true,
				Interval = 60000,
			};

			_timer.Elapsed += timerLogout_Elapsed;
			_timer.Start();
		}

		private void timerLogout_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			var _timer = (System.Timers.Timer)sender;
			// The idle limit is read again on every tick, so a change to the setting applies
			// without a restart. The setting is in minutes, so the default 10 gives 600 seconds.
			int _txtSeconds = GMod.ConvertToInt(GVar.ConfigPC.GetValue("미사용시자동로그아웃_시간", "10")) * 60;

			// m_lastInputTime is refreshed by the handlers from UserInputEvents. For example, with
			// a last input at 09:00:00 and a 10-minute limit, the first tick at or after 09:10:00
			// triggers the exit.
			if ((DateTime.Now - m_lastInputTime).TotalSeconds >= _txtSeconds)
			{
				// The timer is stopped and disposed before the close is queued, so later ticks
				// cannot queue the exit a second time.
				_timer.Stop();
				_timer.Dispose();

				// Elapsed is raised off the UI thread, so the message and the window close are
				// marshaled to the dispatcher. m_isForceExit is set before DoWindowClosing and
				// Close run.
				this.Dispatcher.BeginInvoke(new Action(() =>
				{
					MsgBox.ShowInformation("일정 시간 동안 사용하지 않아 프로그램을 종료합니다.", "");
					m_isForceExit = true;
					DoWindowClosing();
					Close();
				}
				));
			}
		}

		private void UserInputEvents()
		{
			// A class handler applies to every Window instance in the app. Any mouse button or key
			// press, caught in the preview phase before child controls handle it, counts as
			// activity.
			EventManager.RegisterClassHandler(typeof(System.Windows.Window), Window.PreviewMouseDownEvent, new RoutedEventHandler(delegate (object s, RoutedEventArgs e) { m_lastInputTime = DateTime.Now; }));
			EventManager.RegisterClassHandler(typeof(System.Windows.Window), Window.PreviewKeyDownEvent, new RoutedEventHandler(delegate (object s, RoutedEventArgs e) { m_lastInputTime = DateTime.Now; }));
		}

		/// <summary>
		/// Opens the separate MES database into GVar.Db_Mes. Any earlier connection is closed
		/// first, and the field is left null whenever settings are missing or the connection fails,
		/// so null means MES features are unavailable.
		/// </summary>
		private void OpenMainDb_Mes()//타사 MES를 사용하기 위해 Mes Db오픈
		{
			try
			{

				if (GVar.Db_Mes != null)
				{
					GVar.Db_Mes.CloseDB();
					GVar.Db_Mes = null;
				}

				GVar.Db_Mes = new DbMySQL();
				string _mesIp = string.Empty;
				string _mesId = string.Empty;
				string _mesDb = string.Empty;
				string _mesPass = string.Empty;
				string _mesPort = string.Empty;

				_mesIp = GVar.ConfigDB.GetValue("타사MES_IP", "");
				_mesId = GVar.ConfigDB.GetValue("타사MES_ID", "");
				_mesDb = GVar.ConfigDB.GetValue("타사MES_DB명", "");
				_mesPass = GVar.ConfigDB.GetValue("타사MES_PASS", "");
				_mesPort = GVar.ConfigDB.GetValue("타사MES_PORT", "");

				// All five settings must be present. If any of them is empty, no connection is
				// attempted.
				if (_mesIp == "" || _mesId == "" || _mesDb == "" || _mesPass == "" || _mesPort == "")
				{
					MessageBox.Show("MES DB접속정보를 가져오지 못하였습니다.\nMES 관련 기능이 제한됩니다.", "확인");
					GVar.Db_Mes = null;
					return;
				}

				if (!GVar.Db_Mes.OpenDB(_mesIp, _mesDb, _mesId, _mesPass, false, "", false, _mesPort))
				{
					MessageBox.Show("MES DB접속에 실패하였습니다.\nMES 관련 기능이 제한됩니다.", "확인");
					GVar.Db_Mes = null;
					return;
				}
			}
			catch (Exception ex)
			{
				// Exceptions are passed to the common handler instead of being shown by the checks
				// above.
				GMod.ExceptionCommon(ex, true);
			}
		}

		#region 입매장 막출력
		private void mnuWmsEnBloc_Click(object sender, RoutedEventArgs e)
		{
			// Modal dialog owned by the window that contains this control. The handler returns
			// only after the dialog closes.
			new J3Main.WmsEnBlocCreatWindow()
			{
				Owner = Window.GetWindow(this),
			}.ShowDialog();
		}
		#endregion

		#region 골든 출고

		private void mnuGoldenOrdInvoiceOutputManageUC_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon _mdiChild = new GoldenOrdInvoiceOutputManageUC();
			MdiChildShow(_mdiChild);
		}

		private void mnuGoldenOrdDeilCalManageUC_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon _mdiChild = new GoldenOrdDeilCalManageUC();
			MdiChildShow(_mdiChild);
		}

		private void mnuGoldenInspectionManageUC_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon _mdiChild = new GoldenInspectionManageUC();
			MdiChildShow(_mdiChild);
		}

		private void mnuGoldenStockCheckUserManageUC_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon _mdiChild = new GoldenStockCheckUserManageUC();
			MdiChildShow(_mdiChild);
		}
		#endregion

		#region 마사지로인한 코드 추가
		#region 마이렛츠주문담기
		#endregion
		#endregion

		#region 2024-07-04 마사지로인한 코드 추가

		#region 환경설정(재고 정보 관리)

		private void mnuMjLotStockEditManageUC_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon _mdiChild = new CallaVel.MjLotStockEditManageUC();
			MdiChildShow(_mdiChild);
		}

		#endregion

		#region 재고 정보관리(LOT)

		private void mnuMjLotStockReportUC_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon _mdiChild = new MjLotStockReportUC();
			MdiChildShow(_mdiChild);
		}

		#endregion

		#region 무게 검수프로그램

		private void mnuBramezaSaleInvoiceProdWtAddProdManageUC_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon _mdiChild = new BramezaSaleInvoiceProdWtAddProdManageUC();
			MdiChildShow(_mdiChild);
		}
		#endregion
		#endregion

		#region Web API Call

		/// <summary>
		/// Sends _postData form-encoded to the API path _url and returns the response text, decoded
		/// with _readEncode.
		/// </summary>
		private string GetWebPostResultSt(string _url, string _postData, System.Text.Encoding _writeEncode, System.Text.Encoding _readEncode)
		{
			string _ret = string.Empty;

			try
			{
				// The body is encoded with _writeEncode before sending, and ContentLength is set
				// from the encoded byte count, not the string length.
				byte[] _byteArray = _writeEncode.GetBytes(_postData);

				System.Net.WebRequest _req = System.Net.WebRequest.Create("http://psms.vendor.example/api/" + _url);
				_req.Method = "POST";
				_req.ContentType = "application/x-www-form-urlencoded";
				_req.ContentLength = _byteArray.Length;

				// The request body must be written and its stream closed before GetResponse sends
				// the request.
				System.IO.Stream _stream = _req.GetRequestStream();
				_stream.Write(_byteArray, 0, _byteArray.Length);
				_stream.Close();

				System.Net.WebResponse _res = _req.GetResponse();
				System.IO.Stream _rStream = _res.GetResponseStream();
				System.IO.StreamReader _srRead = new System.IO.StreamReader(_rStream, _readEncode);
				_ret = _srRead.ReadToEnd();

				_srRead.Close();
				_rStream.Close();
				_res.Close();
			}
			catch (Exception e)
			{
				// On any failure the exception text is returned in place of a response body, so
				// callers receive a string in both cases.
				return e.ToString();
			}

			return _ret;
		}
		#endregion

		//도킹 이벤트
		private void dockManager_DockItemClosed(object sender, DockItemClosedEventArgs e)
		{
			// Only DocumentPanel items are handled. Setting Content to null detaches the hosted
			// screen from the closed panel.
			var _item = e.Item as DocumentPanel;

			if (_item != null)
			{
				//Frame에서 MdiChild 제거
				_item.Content = null;
			}
		}

		private void gcTimer_Tick(object sender, EventArgs e)
		{
			// PrivateMemorySize64 is in bytes, and dividing by 1048576 gives whole MiB with
			// truncation. A collection is forced only above 700, which means at least 701 MiB.
			if (System.Diagnostics.Process.GetCurrentProcess().PrivateMemorySize64 / 1048576 > 700)
			{
				// The first collection queues finalizers, the wait lets them run, and the second
				// collection reclaims the objects they released.
				GC.Collect();
				GC.WaitForPendingFinalizers();
				GC.Collect();
			}
		}
		#region 외주수급조정
		private void mnuASDetailReportUC_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon _mdiChild = new ASDetailReportUC();
			MdiChildShow(_mdiChild);
		}
		#endregion

		#region 가공품목별 생산량 집계
		private void mnuMakeMonthProductReportUC_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon _mdiChild = new MakeMonthProductReportUC();
			MdiChildShow(_mdiChild);
		}
		#endregion

		private void mnuMakeMaterialUsageReportUC_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon _mdiChild = new MakeMaterialUsageReportUC();
			MdiChildShow(_mdiChild);
		}

		#region 소속사업소별 창고별 상품 설정
		private void mnuOfficeXStorehouseXProduct_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon _mdiChild = new OfficeXStorehouseXProductUC();
			MdiChildShow(_mdiChild);
		}
		#endregion
		#region 거래처별 상품별 메모
		private void mnuCustomerProductBigoManageUC_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon _mdiChild = new CustomerProductBigoManageUC();
			MdiChildShow(_mdiChild);
		}
		#endregion

		#region 2025-05-12 BrameZa 된답_외상매출금 
		private void mnuSoUnpaidEditManageUC_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon _mdiChild = new SoUnpaidEditManageUC();
			MdiChildShow(_mdiChild);
		}
		#endregion

		#region 2025-06-24 전통된장 특이사항 기능
		private void mnuJhProductImportQuirkUC_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon _mdiChild = new JhProductImportQuirkUC();
			MdiChildShow(_mdiChild);
		}
		private void mnuJhProductQtyQuirkUC_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon _mdiChild = new JhProductQtyQuirkUC();
			MdiChildShow(_mdiChild);
		}
		#endregion
		#region 2025-06-24 매입 폐기 기능
		private void mnuBuyProductWasteManageUC_Click(object sender, RoutedEventArgs e)
		{
			// The waste screen is opened in BUY mode.
			ProductWasteManageUC _mdiChild = new ProductWasteManageUC(BizMode.BUY);
			MdiChildShow(_mdiChild);
		}
		#endregion

		#region NAS 전자주문(라이브 티 트리) 기능
		private void mnuSollazoOrderManageUC_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon _mdiChild = new SollazoOrderManageUC();
			MdiChildShow(_mdiChild);
		}
		#endregion

		#region 2025-08-27 POS 64Bit 전환
		/// <summary>
		/// If the tracked POS process is still running it is brought forward; otherwise a new one
		/// is launched.
		/// </summary>
		private void Call64bitDealWithPos()
		{
			if (GVar.ProPos != null && !GVar.ProPos.HasExited)
			{
				ActivateExistingBInstance();
				return;
			}
			StartJego3Pos();
		}

		private void StartJego3Pos()
		{
			// The executable is looked up in the application base directory, and its working
			// directory is the current directory of this process.
			string _3bitPrecessName = "Jego3POS.exe";

			// The license and the logged-in user are serialized to JSON and joined with "|". The
			// UTF-8 bytes are Base64-encoded into one argument, so no spaces or quotes reach the
			// command line.
			var license = JsonConvert.SerializeObject(GVar.License);
			var user = JsonConvert.SerializeObject(GVar.LoginUser);

			if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + _3bitPrecessName))
			{
				GVar.ProPos = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
				{
					UseShellExecute = false,
					FileName = AppDomain.CurrentDomain.BaseDirectory + _3bitPrecessName,
					WorkingDirectory = Environment.CurrentDirectory,
					Arguments = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(license + "|" + user)),
				});

				((MainWindow)System.Windows.Application.Current.MainWindow).WindowState = System.Windows.WindowState.Minimized;
			}

			// If the executable file is missing, nothing is started and the method stops here with
			// no exit handler attached.
			if (GVar.ProPos == null)
			{
				return;
			}

			// EnableRaisingEvents must be set for Exited to fire. OnBExited then clears
			// GVar.ProPos so the next click starts a new process.
			GVar.ProPos.EnableRaisingEvents = true;
			GVar.ProPos.Exited += OnBExited;
		}

		private void ActivateExistingBInstance()
		{
			try
			{
				// Signals the named event that the running POS process opens. If that event does
				// not exist, the catch below starts a new process instead.
				using (EventWaitHandle eventHandle = EventWaitHandle.OpenExisting("J3_POS_ACTIVATE_EVENT"))
				{
					eventHandle.Set();
					((MainWindow)System.Windows.Application.Current.MainWindow).WindowState = System.Windows.WindowState.Minimized;
				}
			}
			catch (WaitHandleCannotBeOpenedException)
			{
				StartJego3Pos();
			}
		}

		/// <summary>
		/// Exited may be raised on a worker thread. The process object is disposed and the field
		/// cleared, so Call64bitDealWithPos treats the POS as not running.
		/// </summary>
		private void OnBExited(object sender, EventArgs e)
		{
			if (GVar.ProPos != null)
			{
				GVar.ProPos.Dispose();
				GVar.ProPos = null;
			}
		}
		#endregion


		#region JH 리뉴얼: 발주화면(재고관리 중 발주 표시 대체하여 구현)
		private void mnuSaleRequestUC_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon _mdiChild = new CallaVel.SaleRequestManageUC();
			MdiChildShow(_mdiChild);
		}
		#endregion

		#region KbBank Web Agent 이체 관련 연동
		private void mnuKbTransResultReportUC_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon _mdiChild = new KbTransResultReportUC();
			MdiChildShow(_mdiChild);
		}

		private void mnuKbTransferWindow_Click(object sender, RoutedEventArgs e)
		{
			// Modal transfer dialog owned by this window.
			new KbTransferWindow
			{
				Owner = this
			}.ShowDialog();
		}
		#endregion

		#region 골든 재고 점검_시재계산_
		private void mnuGoldenStockFinal_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon _mdiChild = new GoldenStockFinalReportUC();
			MdiChildShow(_mdiChild);
		}
			
		#endregion
		#region 2025-10-10 대일 재고 이동
		private void mnuBritetiaStockMoveManageUC_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon _mdiChild = new BritetiaStockMoveManageUC();
			MdiChildShow(_mdiChild);
		}
		#endregion

		#region 2025-10-14 오피스넷 제품별 지급수수료 설정
		private void mnuOfficeXProdctFee_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon _mdiChild = new OfficeXProductFeeUC();
			MdiChildShow(_mdiChild);
		}
		#endregion

		#region 2025-10-31 OCR Mapping
		private void mnuOCRReport_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon _mdiChild = new OCRMapManageUC();
			MdiChildShow(_mdiChild);
		}
		#endregion

		#region J3 Office 실행
		/// <summary>
		/// Same launch-or-activate flow as the POS, applied to the office executable and tracked in
		/// GVar.ProOffice.
		/// </summary>
		private void mnuHR_Click(object sender, RoutedEventArgs e)
		{
			if (GVar.ProOffice != null && !GVar.ProOffice.HasExited)
			{
				ActivateExistingBInstanceHR();
				return;
			}
			StartJego3Office();
		}

		private void ActivateExistingBInstanceHR()
		{
			try
			{
				// Uses its own event name, so signaling the office process does not wake the POS,
				// and the other way round.
				using (EventWaitHandle eventHandle = EventWaitHandle.OpenExisting("J3_OFFICE_ACTIVATE_EVENT"))
				{
					eventHandle.Set();
					((MainWindow)System.Windows.Application.Current.MainWindow).WindowState = System.Windows.WindowState.Minimized;
				}
			}
			catch (WaitHandleCannotBeOpenedException)
			{
				StartJego3Office();
			}
		}

		private void StartJego3Office()
		{
			string _3bitPrecessName = "J3MainHRPayRoll.exe";

			var license = JsonConvert.SerializeObject(GVar.License);
			var user = JsonConvert.SerializeObject(GVar.LoginUser);

			// Built from the same JSON, "|" and Base64 argument as the POS launch, so both
			// executables receive the license and user in one format.
			if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + _3bitPrecessName))
			{
				GVar.ProOffice = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
				{
					UseShellExecute = false,
					FileName = AppDomain.CurrentDomain.BaseDirectory + _3bitPrecessName,
					WorkingDirectory = Environment.CurrentDirectory,
					Arguments = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(license + "|" + user)),
				});

				((MainWindow)System.Windows.Application.Current.MainWindow).WindowState = System.Windows.WindowState.Minimized;
			}

			if (GVar.ProOffice == null)
			{
				return;
			}

			// Without EnableRaisingEvents, OnOfficeExited would never run and GVar.ProOffice would
			// keep a stale process.
			GVar.ProOffice.EnableRaisingEvents = true;
			GVar.ProOffice.Exited += OnOfficeExited;
		}

		private void OnOfficeExited(object sender, EventArgs e)
		{
			if (GVar.ProOffice != null)
			{
				GVar.ProOffice.Dispose();
				GVar.ProOffice = null;
			}
		}
		#endregion


		#region 시작 시 공통 : 각종 화면 환경(설정 등) 변경에 따른 정상화 세팅 및 창 앞으로 활성화, 각종 제어 정리 

		/// <summary>
		/// Runs once the window has loaded. Title, status, menus, authority, visibility checks,
		/// layout and the settings backup run in this order before the reconnect handler is
		/// attached.
		/// </summary>
		private void DoWindowLoaded()
		{
			SetTitle();
			RefreshStatus();
			InitAppMenu();
			RefreshRegistedDesign();
			SetAuthority();
			CheckOptionMenuVisibility();
			CheckGlobalizationMenuVisibility();
			CheckTotalMenu();
			LoadTreeViewMenu();
			LoadToolbarMenu();
			LoadUserLogoImage();
			LoadOfficeLogoColor();
			CustomDockLayoutManager();
			CreateSettingsBackManager();

			//로그인 직후 1회차 db 커넥션 아이디(un) 추출 후 강제 종료 처리
			GVar.Db.DbOpend += Db_DbOpend;
		}

		/// <summary>
		/// On the first run of the app the saved settings are restored before the observer starts,
		/// so the restore is not itself observed as a change.
		/// </summary>
		private void CreateSettingsBackManager()
		{
			mainSettingsBackupManager = new Modules.SettingsBackupManager(GVar.Db);
			if (GVar.IsFirstRunThisApp)
			{
				mainSettingsBackupManager.Restore(true);
			}
			mainSettingsBackupManager.StartObserver();
		}

		#endregion

		#region 마감제품 시리얼번호
		#endregion

		/// <summary>
		/// Runs after each database open. On the first open OldConnectionID is not positive and
		/// nothing happens, and on a reopen the old server connection is killed and the new one
		/// registered.
		/// </summary>
		private void Db_DbOpend(object sender, Database.DbOpendEventArgs e)
		{
			//로그인 직후 1회차 db 커넥션 아이디(un) 추출 후 강제 종료 처리
			if (e.OldConnectionID <= 0)
			{
				return;
			}

			GVar.ConnectMng.KillConnection(e.OldConnectionID);
			GVar.ConnectMng.InsertConnectionList();
			// The flag prevents overlapping license checks. It is cleared only when the check
			// passes, so after a failed check later reopens skip the check.
			if (isCheckingLicenseUserCount)
			{
				return;
			}
			isCheckingLicenseUserCount = true;
			if (!GVar.ConnectMng.CheckLicenseUserCount(this))
			{
				return;
			}
			isCheckingLicenseUserCount = false;
		}
	}
}
