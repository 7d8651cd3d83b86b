using System;
using System.Configuration;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Text;
using System.Threading;
using System.Windows;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using MjLib.Properties;
using MjWpfForms;
using System.Web.UI.WebControls;
using System.Diagnostics;
using System.Linq;

namespace J3Main
{
	/// <summary>
	/// App.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class App : Application
	{
		/// <summary>
		/// 인스턴스 검사용 mutax
		/// </summary>
		private Mutex _mtx = null;
		private Mutex _mtx2 = null;

		/// <summary>
		/// 어플리케이션 시작 공통 처리
		/// </summary>
		/// <param name="sender">object</param>
		/// <param name="e">StartupEventArgs</param>
		bool Application_Startup_Common(object sender, StartupEventArgs e)
		{
			// 프로그램 시작하면서 Setting Upgrade 여부 체크.
			bool bIsSettingsUpgrade = true;
			try
			{
				// If user.config cannot be parsed, reading a setting throws here. The catch
				// deletes the file named by the inner exception and kills the process, so the next
				// start begins from default settings instead of running on unreadable ones.
				bIsSettingsUpgrade = J3Main.Properties.Settings.Default.UpgradeRequired;
			}
			catch (ConfigurationErrorsException confexcep)
			{
				System.IO.File.Delete(((System.Configuration.ConfigurationErrorsException)confexcep.InnerException).Filename);
				MsgBox.ShowError(J3Main.Properties.Resources.Str06403, "");
				System.Diagnostics.Process.GetCurrentProcess().Kill();
				return false;
			}

			try
			{
				if (bIsSettingsUpgrade)
				{
					// Upgrade copies values from the previous version's settings. Clearing
					// UpgradeRequired and saving stops this from running again on later starts.
					J3Main.Properties.Settings.Default.Upgrade();
					J3Main.Properties.Settings.Default.UpgradeRequired = false;
					J3Main.Properties.Settings.Default.Save();
				}
			}
			catch (Exception excep)
			{
				GMod.ExceptionCommon(excep);
			}

			// 이중 실행 검사
			if (J3Main.Properties.Settings.Default.IsAllowMultipleInstances == false)
			{
				// The name is the same for every launch of this client, so the named Mutex is
				// shared across processes. It is kept in a field so ownership lasts for the life
				// of the process. A second launch gets isNew false and shuts down.
				string mutaxName = Application.Current.GetType().Assembly.GetName().Name + AppKinds.CS.ToString() + "_MutaxCheck";
				bool isNew = true;

				_mtx = new Mutex(true, mutaxName, out isNew);
				if (!isNew)
				{
					MsgBox.ShowInformation(J3Main.Properties.Resources.Str06692, GMod.GetApplicationProductName());
					this.Shutdown();
					return false;
				}
			}

			// 사용자가 첫 실행 여부 확인(DefaultSetting에서 이용)
			GVar.IsFirstRunThisApp = (J3Main.Properties.Settings.Default.LastRunDate == new DateTime(2014, 2, 6) ? true : false);

			// 서버 IP 갱신(프로그램 실행시마다 확인하도록)
			J3Main.Modules.ServerAddressUtil.UpdateSettingFile(string.Empty);

			// 서버 IP 값 읽기
			GVar.ServerData = J3Main.Modules.ServerAddressUtil.LoadServerData();

			// 단순히 서버 URL을 재설정합니다.(서버정보 소스 수정)
			GVar.UpdateServerURL();
			DbMySQL.RalnetiaHosts = new string[] { GVar.DAEGU_OFFICE, GVar.SEOUL_OFFICE };

			// 언어 설정값이 있는지 최초 확인
			if (Settings.Default.Language == string.Empty)
			{
				// This block runs only while Language is empty, and its result is saved, so the
				// probe happens once. tryParents is false, so only an exact culture match is
				// accepted. For example, en-US with only an "en" resource set stays ko-KR. Errors
				// also leave ko-KR.
				string UI_LANGUAGE = "ko-KR";
				System.Globalization.CultureInfo ci = System.Threading.Thread.CurrentThread.CurrentCulture;
				if (ci.Name != UI_LANGUAGE)
				{
					System.Resources.ResourceManager rm = new System.Resources.ResourceManager(typeof(J3Main.Properties.Resources));
					try
					{
						System.Resources.ResourceSet rs = rm.GetResourceSet(ci, true, false);
						if (rs != null)
						{
							UI_LANGUAGE = ci.Name;
						}
					}
					catch (Exception)
					{ }
				}
				Settings.Default.Language = UI_LANGUAGE;
				Settings.Default.Save();
			}

			// 설정된 UI 언어로 표시
			if (Settings.Default.Language != System.Threading.Thread.CurrentThread.CurrentCulture.Name)
			{
				// ChangeResourceCulture sets only the resource cultures, not the thread culture.
				// So this comparison is true on every start whose system culture differs from the
				// saved language.
				ChangeResourceCulture(Settings.Default.Language);
			}

			// 장애프로그램 버젼이면 업데이트 강제
			if (BugVerCheck())
			{
				// A forced update ends startup here, before logging handlers or the database are
				// set up.
				AppUpdate updateWnd = new AppUpdate();
				updateWnd.ShowUpdateWindow(null, false, true);
				this.Shutdown();
				return false;
			}

			// 처리하지 않은 예외를 잡아서 오류 메시지를 출력한다.
			string filePath = System.AppDomain.CurrentDomain.BaseDirectory + "UnHandledException";
			// The handlers below only append to files, so the folder must exist before they are
			// registered.
			if (!System.IO.Directory.Exists(filePath))
			{
				System.IO.Directory.CreateDirectory(filePath);
			}

			//1. 예외 발생 전: 창이 사라지는 시점에 Dispatcher가 객체를 해제하려다 터지는 현상
			System.AppDomain.CurrentDomain.FirstChanceException += (senders, error) =>
			{
				// This fires for every thrown exception, including ones caught later, so handled
				// exceptions are logged too. Anything thrown inside this handler raises the event
				// again. The empty catch keeps such exceptions from escaping.
				try
				{
					// "레이아웃을 사용할 수 없습니다" 예외는 기록하지 않고 무시 (루프 발생 원인)
					if (error.Exception is System.Runtime.InteropServices.COMException &&
						error.Exception.Message.Contains("레이아웃을 사용할 수 없습니다"))
					{
						// The match is on Korean message text, so it only filters this
						// COMException when the system reports it in Korean.
						return;
					}

					// The file name has one-second resolution plus the thread ID. Exceptions on
					// the same thread within the same second append to one file.
					string logFile = System.IO.Path.Combine(filePath, DateTime.Now.ToString("yyyyMMdd_HHmmss(") + Thread.CurrentThread.ManagedThreadId + ")_logFile.txt");
					StringBuilder sb = new StringBuilder();

					sb.AppendLine("=============== FirstChanceException ===============");
					sb.AppendLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"));
					sb.AppendFormat("Thread ID: {0}\n", Thread.CurrentThread.ManagedThreadId);

					// 분석을 위해 StackTrace 기록
					var ex = error.Exception;
					if (ex != null)
					{
						sb.AppendLine("Exception Type: " + ex.GetType().FullName);
						sb.AppendLine("Message: " + (ex.Message ?? "(No Message)"));
						if (ex.InnerException != null) sb.AppendLine("InnerException: " + ex.InnerException.Message);

						sb.AppendLine("--------------------------------------------------");
						// 예외 객체 내부(ex.StackTrace)에 있는 경로 정보를 사용합니다.
						sb.AppendLine(ex.StackTrace ?? "(No StackTrace available)");
						sb.AppendLine("--------------------------------------------------");
					}

					// 핸들러 자신이 누구인지에 대한 위치 정보도 남겨 추적을 돕습니다.
					sb.AppendLine("Handler Location StackTrace:");
					sb.AppendLine(new System.Diagnostics.StackTrace(true).ToString());
					sb.AppendLine("==================================================");
					sb.AppendLine();

					System.IO.File.AppendAllText(logFile, sb.ToString());
				}
				catch (Exception) { }
				// 여기서 MessageBox를 띄우면 더 복잡해질 수 있으니 기록만 하고 넘어갑니다.
			};

			//2. 예외 발생 후(치명적): 메모리 부족이나 메인 스레드 사망 시
			System.AppDomain.CurrentDomain.UnhandledException += (senders, error) =>
			{
				// This uses the same file-name pattern as the first-chance log. The terminating
				// entry can therefore land in the same file as the first-chance record of the same
				// exception.
				try
				{
					string logFile = System.IO.Path.Combine(filePath, DateTime.Now.ToString("yyyyMMdd_HHmmss(") + Thread.CurrentThread.ManagedThreadId + ")_logFile.txt");
					StringBuilder sb = new StringBuilder();
					// The thrown object need not be an Exception. In that case ex is null and the
					// memory check below is skipped.
					Exception ex = error.ExceptionObject as Exception;

					sb.AppendLine(string.Format("IsTerminating(프로그램 종료여부): {0}", error.IsTerminating));
					sb.AppendLine("==================================================");
					sb.AppendLine();

					System.IO.File.AppendAllText(logFile, sb.ToString());

					// OutOfMemoryException 발생 시 사용자에게 원인과 해결 방법을 안내
					if (ex is OutOfMemoryException)
					{
						MessageBox.Show(
							"메모리 부족으로 프로그램이 종료됩니다.\n\n" +
							"[발생 원인]\n" +
							"인쇄 미리보기를 반복 사용하면 화면을 구성하는 메모리가 누적됩니다.\n" +
							"현재 설치된 버전은 32비트 프로그램으로 사용 가능한 메모리가\n" +
							"최대 2GB로 제한되어 있어, 반복 인쇄 시 이 한계를 초과하게 됩니다.\n\n" +
							"[해결 방법]\n\n" +
							"① 즉시 해결 (재시작)\n" +
							"   프로그램을 다시 시작하면 정상 사용 가능합니다.\n\n" +
							"② 근본 해결 (64비트 버전 설치 권장)\n" +
							"   64비트 버전은 메모리 제한이 없어 이 현상이 발생하지 않습니다.\n" +
							"   Windows 10/11 64비트 PC를 사용 중이시라면\n" +
							"   64비트 버전으로 재설치하시기 바랍니다.\n\n" +
							"③ 64비트 설치가 어려운 경우\n" +
							"   인쇄 작업이 많은 날에는 주기적으로 프로그램을 재시작하여\n" +
							"   메모리를 초기화한 후 사용하세요.",
							"메모리 부족",
							MessageBoxButton.OK,
							MessageBoxImage.Warning);
					}
				}
				catch (Exception) { }
			};

			return true;
		}

		public bool CheckMultipleInstances2(string _dbID)
		{
			// This check is the complement of the one in Application_Startup_Common. It runs only
			// when multiple instances are allowed, and then it limits launches to one per database
			// ID by appending _dbID to the mutex name.
			if (J3Main.Properties.Settings.Default.IsAllowMultipleInstances == true)
			{
				// 이중 실행 검사
				string mutaxName = Application.Current.GetType().Assembly.GetName().Name + AppKinds.CS.ToString() + "_MutaxCheck_" + _dbID;
				bool isNew = true;

				_mtx2 = new Mutex(true, mutaxName, out isNew);
				if (!isNew)
				{
					MsgBox.ShowInformation("(" + _dbID + ") " + J3Main.Properties.Resources.Str06692, GMod.GetApplicationProductName());
					this.Shutdown();
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// (어플) 프로그램 종료시 OnExit Event
		/// MainWindow에서도 Closing 발생시 호출함
		/// </summary>
		/// <param name="e">ExitEventArgs</param>
		protected override void OnExit(ExitEventArgs e)
		{
			base.OnExit(e);

			if (DXSplashScreen.IsActive == true)
			{
				DXSplashScreen.Close();
			}

			GMod.WriteUserLog("로그아웃");

			// Exit can happen before AppInitDb has loaded options, for example after the instance
			// check shuts down. ConfigDB is null then.
			if (GVar.ConfigDB != null && GVar.ConfigDB.Opt64BitSyncPosUseYn && GVar.is64Bit == true)
			{
				SycnPosClosing();
			}

			AppDbClose();
		}

		/// <summary>
		/// (어플) DB Close 처리
		/// </summary>
		public void AppDbClose()
		{
			// Db is still null when the app exits before login.
			if (GVar.Db == null)
			{
				return;
			}

			// The connection-list entry needs a live connection ID, so it is removed only while
			// the database is open. CloseDB runs either way.
			if (GVar.Db.IsOpenedDB == true)
			{
				GVar.ConnectMng.DeleteConnectionList(GVar.Db.GetConnectionID());
			}

			GVar.Db.CloseDB(true);
			J3Main.Modules.DeadConnetionManager.RemoveConnectionInfo();
		}

		/// <summary>
		/// (어플) 시작시 초기화(if false shutdown app) 
		/// </summary>
		/// <returns>초기화 성공 여부</returns> 
		public bool AppInit(string _dbIP, string _dbName, string _dbUserID, bool _isReadOnly = false)
		{

			MjLib.FileDir.CreateDirectoryIfNotExist(AppDomain.CurrentDomain.BaseDirectory + "DBS");

			// 실행 연월이 바뀌었는지 검사
			if (J3Main.Properties.Settings.Default.LastRunDate.Year != DateTime.Today.Year || J3Main.Properties.Settings.Default.LastRunDate.Month != DateTime.Today.Month)
			{
				// This runs at most once per calendar month, or when the year changes. A run in
				// March followed by one in April triggers it. The "mj" account is excluded, so its
				// runs never move LastRunDate. LastRunDate is also what sets IsFirstRunThisApp.
				if (_dbUserID != "mj")
				{
					// 실행 날짜 기록
					J3Main.Properties.Settings.Default.LastRunDate = System.DateTime.Today;
					J3Main.Properties.Settings.Default.Save();

					string appAssistPath = AppDomain.CurrentDomain.BaseDirectory + "AppAssistNet.exe";
					if (System.IO.File.Exists(appAssistPath))
					{
						System.Diagnostics.Process.Start(appAssistPath, "/exec;p=" + 53.ToString());
					}
				}
			}

			if (!OpenMainDb(_dbIP, _dbName, _dbUserID, _isReadOnly))
			{
				return false;
			}

			// (고객사 변경) 외부 DB 연결: 그 고객사의 쇼핑몰 DB (ModBrinelixProc, 상품/거래처 동기화)
			if (GVar.ConfigDB.AddonBrinelix1937Yn)
			{
				OpenMainDb_Brinelix();
			}

			if (J3Main.Properties.Settings.Default.Order_Alert)
			{
				// 계약이 없으면 무시
				if (GVar.License.SmartOrderLicenseNum > 0 || GVar.License.QuirkOrderLicenseNum > 0)
				{
					// The second connection uses the same user ID with "_tmp" appended. On
					// failure, the alert is turned off only in memory, because this method does
					// not call Save.
					if (!OpenMainDb2(_dbIP, _dbName, _dbUserID + "_tmp", _isReadOnly))
					{
						J3Main.Properties.Settings.Default.Order_Alert = false;
						MessageBox.Show("온라인 주문 알림을 사용하기 위한 계정이 필요합니다.\n고객센터에 문의해주시기 바랍니다.");
					}
				}
			}

			// AppInitDb runs inside OpenMainDb and may reset Language to ko-KR. That reset is
			// already visible here. Other languages keep DevExpress's built-in strings.
			if (J3Main.Properties.Settings.Default.Language == "ko-KR")
			{
				//GridLocalizationCS
				DevExpress.Utils.Localization.XtraLocalizer<DevExpress.Xpf.Grid.GridControlStringId>.Active = (DevExpress.Utils.Localization.XtraLocalizer<DevExpress.Xpf.Grid.GridControlStringId>)new MjWpfControls.CustomDXGridLocalizer();
				//Docking Localize 
				DevExpress.Utils.Localization.XtraLocalizer<DevExpress.Xpf.Docking.Base.DockingStringId>.Active = (DevExpress.Utils.Localization.XtraLocalizer<DevExpress.Xpf.Docking.Base.DockingStringId>)new MjWpfControls.CustomDockingLocalizer();
				//Printing Localization  
				DevExpress.Utils.Localization.XtraLocalizer<DevExpress.Xpf.Printing.PrintingStringId>.Active = (DevExpress.Utils.Localization.XtraLocalizer<DevExpress.Xpf.Printing.PrintingStringId>)new MjWpfControls.CustomPrintingLocalizer();
			}

			return true;
		}

		/// <summary>
		/// (어플) 시작시 초기화 - main DB 여는 처리
		/// </summary>
		/// <returns>Open 성공 여부</returns> 
		public bool OpenMainDb(string _dbIP, string _dbName, string _dbUserID, bool _isReadOnly)
		{
			GVar.Db = new DbMySQL();

			string strDbPW = J3Main.Properties.Settings.Default.DB_PASSWD;
			// An empty setting falls back to the built-in value. Either form is stored encrypted
			// and is decrypted with CRYPT_KEY.
			if (strDbPW == string.Empty)
			{
				strDbPW = "<ENCRYPTED_DB_PASSWORD>";
			}

			strDbPW = MjLib.Crypto.DecryptAES128(strDbPW, GVar.CRYPT_KEY);

			// A command timeout of 0 means statements on the main connection never time out.
			// OpenMainDb2 uses 3600 seconds instead.
			if (GVar.Db.OpenDB(_dbIP, _dbName, _dbUserID, strDbPW, ";allow user variables=true;CharSet=utf8;default command timeout=0;") == false)
			{
				return false;
			}

			// 접속 로그에서 제외할 계정
			((DbMySQL)GVar.Db).ExcludeRalnetiaIP = GVar.MJ_CONNECT_EXCLUDE;

			// 접속 기록 : 검사 시작 처리
			GVar.ConnectMng = new ConnectManager(GVar.License, GVar.Db, GVar.MJ_CONNECT_EXCLUDE);
			GVar.ConnectMng.InsertConnectionList();

			// 접속 상태 확인용
			DeadConnetionManager.SaveConnectionInfo();

			// DB 자동 Ping
			GVar.Db.StartAutoDbPing(TimeSpan.FromMinutes(3), TimeSpan.FromMinutes(30));

			if (AppInitDb() == false)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// (어플) 용량 업그레이드와 같이 DB이전시 DB를 다시 여는 처리
		/// </summary>
		/// <param name="_dbIP">DB IP</param>
		/// <param name="_dbName">DB명</param>
		/// <param name="_dbUserID">DB계정</param>
		/// <param name="_isReadOnly"></param>
		/// <returns>Open 성공 여부</returns> 
		public bool ReOpenMainDb(string _dbIP, string _dbName, string _dbUserID, bool _isReadOnly)
		{
			// An empty IP reuses the current host. It must be read before OpenMainDb replaces
			// GVar.Db with a new object.
			if (_dbIP == string.Empty)
			{
				_dbIP = GVar.Db.DbHost;
			}
			AppDbClose();

			return OpenMainDb(_dbIP, _dbName, _dbUserID, _isReadOnly);
		}

		/// <summary>
		/// DB 초기화 처리
		/// </summary>
		/// <returns></returns> 
		private bool AppInitDb()
		{
			int nDbTimeout;
			SqlLogWriteType eSQLLogWriteType = SqlLogWriteType.File;
			string strOptValue;
			bool bVisibleMsg;

			// SQL 로그파일 남기기
			nDbTimeout = 3;
			bVisibleMsg = true;

			// No stored option leaves the File default in place. Otherwise the stored number is
			// cast straight to SqlLogWriteType.
			strOptValue = GVar.Db.ExecuteScalar("SELECT optvalue FROM options WHERE optname = 'LogWriteType'");
			if (strOptValue != string.Empty)
			{
				eSQLLogWriteType = (SqlLogWriteType)GMod.ConvertToInt(strOptValue);
				GVar.Db.InitLogWriter(eSQLLogWriteType, nDbTimeout, bVisibleMsg);
			}
			else
			{
				GVar.Db.InitLogWriter(eSQLLogWriteType, nDbTimeout, bVisibleMsg);
			}

			GVar.ConfigDB = new CallaVel.DbObject.Options(GVar.Db);
			// AppBlockYn reads ConfigDB, so options must load first. Schema patches run only after
			// the block check passes.
			if (GVar.ConfigDB.LoadAllOptions() == false)
			{
				return false;
			}

			// 시스템 차단 여부 확인
			if (AppBlockYn())
			{
				return false;
			}

			//외국어팩에 따라 추가된 DB mj_string, ko-KR용 DB, mj_language 및 다항목 처리를 위해 추가된
			//인쇄물관리, 전자세금(jsonRequest 값, 상태정보) 테이블 부분 업그레이드 하는 처리
			// 사내 사무실에서 창 닫기로 업데이트를 건너뛰면(IsPreAppUpgrading false) DB 버전을 현재로 보고 계속한다.
			AppDbPatch appDbPatch = new AppDbPatch();
			if (appDbPatch.CheckDBpatch(GVar.Db) == false && (AppDbPatch.IsPreAppUpgrading || AppDbPatch.IsAppUpgrading || !GMod.IsRalnetiaOffice()))
			{
				return false;
			}

			// "외국어팩 적용 DB를 사용해 주시기 바랍니다" 부분 때문에 추가됨.
			TranslationPatch trP = new TranslationPatch(GVar.Db, Settings.Default.Language);
			if (trP.IsExistTranslationData())
			{
				if (!trP.CheckPatch()) // Language DB 패치 할 부분 체크.
				{
					return false;
				}
			}
			else
			{
				// If the database has no translation data, the UI is forced back to ko-KR and the
				// setting is saved.
				Settings.Default.Language = "ko-KR";
				Settings.Default.Save();
				ChangeResourceCulture(Settings.Default.Language);
			}

			return true;
		}

		public void ChangeResourceCulture(string cultureName)
		{
			var ci = CultureInfo.GetCultureInfo(cultureName);

			J3Main.Properties.Resources.Culture = ci;
			MjLib.Properties.Resources.Culture = ci;
			MjLib.DB.Properties.Resources.Culture = ci;
			MjLib.Email.Properties.Resources.Culture = ci;
			MjWpfControls.Properties.Resources.Culture = ci;
			MjWpfForms.Properties.Resources.Culture = ci;

			GVar.LoadBizModeTitle();
		}


		/// <summary>
		/// (어플) 시스템 차단 여부 반환
		/// </summary>
		/// <returns></returns> 
		private bool AppBlockYn()
		{
			bool bResult = false;

			string strBlockReason = string.Empty;
			string strBlockMsg = string.Empty;
			string strBlockPC = string.Empty;
			string strBlockTime = string.Empty;
			string strMyPCName = string.Empty;

			strBlockReason = GVar.ConfigDB.GetValue("시스템차단사유", "0");
			// "0" means no block. The value must parse as an integer, or int.Parse throws.
			if (int.Parse(strBlockReason) != 0)
			{
				strBlockPC = GVar.ConfigDB.GetValue("시스템차단자리", "");

				// 본인컴퓨터 차단인지 검사
				strMyPCName = MjLib.MyPC.GetMyComputerName().ToString();

				// Names are compared case-insensitively. The PC that set the lock is told so,
				// SystemLock(0) runs, and it continues because bResult stays false. Every other PC
				// is refused.
				if (strMyPCName .ToLower() == strBlockPC.ToLower())
				{
					switch (int.Parse(strBlockReason))
					{
						case 1:
							System.Windows.MessageBox.Show(J3Main.Properties.Resources.Str06413, GMod.GetApplicationProductName());
							GMod.SystemLock(0);
							break;

						case 2:
							System.Windows.MessageBox.Show(J3Main.Properties.Resources.Str06414, GMod.GetApplicationProductName());
							GMod.SystemLock(0);
							break;

						case 3:
							System.Windows.MessageBox.Show(J3Main.Properties.Resources.Str06412, GMod.GetApplicationProductName());
							GMod.SystemLock(0);
							break;
					}
				}
				else
				{
					strBlockTime = GVar.ConfigDB.GetValue("시스템차단시간", "");
					// A reason outside 1–3 still blocks other PCs. The message then starts without
					// reason text.
					switch (int.Parse(strBlockReason))
					{
						case 1:
							strBlockMsg = J3Main.Properties.Resources.Str06405;
							break;

						case 2:
							strBlockMsg = J3Main.Properties.Resources.Str06406;
							break;

						case 3:
							strBlockMsg = J3Main.Properties.Resources.Str06407;
							break;
					}

					strBlockMsg += "\n" + J3Main.Properties.Resources.Str06408 + "\n\n";
					strBlockMsg += J3Main.Properties.Resources.Str06410 + " " + strBlockPC + "\n";
					strBlockMsg += J3Main.Properties.Resources.Str06411 + " " + strBlockTime + "\n\n";
					strBlockMsg += J3Main.Properties.Resources.Str06416;

					System.Windows.MessageBox.Show(strBlockMsg, GMod.GetApplicationProductName());
					bResult = true;
				}
			}

			return bResult;
		}

		private bool BugVerCheck()
		{
			string url = "http://" + GVar.WAS_RALNETIA_URL + "/api/get_bug_ver_check.php";

			bool bVal = false;

			string strRet = string.Empty;
			string strQuery = string.Empty;
			string strAppCode = string.Empty;
			string strAppVer = string.Empty;

			try
			{
				strAppCode = ((int)AppKinds.CS).ToString();
				// The app code is zero-padded to three digits, so a value of 7 is sent as "007".
				strAppCode = strAppCode.PadLeft(3, '0');
				strAppVer = GVar.AppVer.ToString();

				strQuery = string.Format("&appcode={0}&appver={1}", strAppCode, strAppVer);

				// Only a reply of exactly "1" forces the update. Any error or other reply lets
				// startup continue.
				if (NetUtil.GetWebPostResult(url, strQuery, Encoding.UTF8, Encoding.UTF8).ToString() == "1")
					bVal = true;
			}
			catch (Exception) { }

			return bVal;
		}

		/// <summary>
		/// (어플) main DB2 여는 처리
		/// </summary>
		/// <returns>Open 성공 여부</returns> 
		public static bool OpenMainDb2(string _dbIP, string _dbName, string _dbUserID, bool _isReadOnly)
		{
			string strDbPW = string.Empty;
			string strDbAdditionalOption;

			GVar.Db2 = new DbMySQL();

			strDbPW = "<ENCRYPTED_DB_PASSWORD>"; // DB PW Encording String
			strDbPW = MjLib.Crypto.DecryptAES128(strDbPW, GVar.CRYPT_KEY);

			strDbAdditionalOption = ";allow user variables=true;CharSet=utf8;default command timeout=3600;";

			if (GVar.Db2.OpenDB(_dbIP, _dbName, _dbUserID, strDbPW, true, strDbAdditionalOption) == false)
			{
				return false;
			}

			// 접속 로그에서 제외할 계정
			((DbMySQL)GVar.Db2).ExcludeRalnetiaIP = GVar.MJ_CONNECT_EXCLUDE;

			// 접속 기록 : 검사 시작 처리
			GVar.ConnectMng = new ConnectManager(GVar.License, GVar.Db2, GVar.MJ_CONNECT_EXCLUDE);
			// This replaces the GVar.ConnectMng that OpenMainDb created for the main connection.
			GVar.ConnectMng.InsertConnectionList();

			// 접속 상태 확인용
			DeadConnetionManager.SaveConnectionInfo();

			// DB 자동 Ping
			GVar.Db2.StartAutoDbPing(TimeSpan.FromMinutes(3), TimeSpan.FromMinutes(30));

			return true;
		}

		/// <summary>
		/// (고객사 변경) 외부 DB 연결
		/// </summary>
		public void OpenMainDb_Brinelix()
		{
			try
			{
				GVar.Db_Brinelix = new DbMySQL();
				GVar.Db_Brinelix.OpenDB("partner-db.example",
								   MjLib.Crypto.DecryptAES128("<ENCRYPTED_DB_NAME>", GVar.CRYPT_KEY),
								   MjLib.Crypto.DecryptAES128("<ENCRYPTED_DB_NAME>", GVar.CRYPT_KEY),
								   MjLib.Crypto.DecryptAES128("<ENCRYPTED_PARTNER_DB_PASSWORD>", GVar.CRYPT_KEY),
								   ";allow user variables=true;CharSet=utf8;default command timeout=0;");

			}
			catch (Exception excep)
			{
				GMod.ExceptionCommon(excep);
			}
		}

		/// <summary>
		/// (POS) 64비트에서만 실행
		/// 포스 프로그램 실행중이면 종료 처리함
		/// </summary>
		public void SycnPosClosing()
		{
			// 포스 프로그램 실행중이면 종료 처리함
			if (GVar.ProPos != null && GVar.ProPos.HasExited == false)
			{
				GVar.ProPos.CloseMainWindow();
			}
		}

		/// <summary>
		/// 어플리케이션 시작 (Startup 이벤트 핸들러)
		/// </summary>
		/// <param name="sender">object</param>
		/// <param name="e">StartupEventArgs</param>
		private void Application_Startup(object sender, StartupEventArgs e)
		{
			try
			{
				// Loading this assembly is best effort. Failure does not stop startup.
				System.Reflection.Assembly.Load("DevExpress.Spreadsheet.v15.2.Core, Version=15.2.17.0, Culture=neutral, PublicKeyToken=b88d1754d700e49a");
			}
			catch
			{

			}

			// Every Shutdown path after this relies on OnExit to close the splash.
			DevExpress.Xpf.Core.DXSplashScreen.Show<SplashScreenView1>();

			// 프로그램 초기화
			if (!this.Application_Startup_Common(sender, e))
				return;

			LoginFirstWindow wndLoginFirst = new LoginFirstWindow();
			wndLoginFirst.Show();
		}

	}
}
