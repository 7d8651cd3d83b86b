// GVar: J3Main's global state, written from its callers (the first commit has none).
// The database handles, the company options (ConfigDB), the PC and user configs, the logged-in
// user, his authority and the licence are set by the start (App, GMod.LoadLoginUserInfo).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using CallaVel.DbObject;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib.DB;

namespace J3Main
{
	/// <summary>
	/// 이 어플리케이션에서 쓰는 모든 전역변수는 이 클래스의 멤버변수와
	/// 멤버메소드를 통해 액세스하도록 한다.
	/// </summary>
	static class GVar
	{
		static GVar()
		{
			CRYPT_KEY = "<CRYPT_KEY>";
			BIZMOA_PW = "<ENCRYPTED_BIZMOA_PW>";

			AppVer = Assembly.GetExecutingAssembly().GetName().Version.ToString();
			ver = Assembly.GetExecutingAssembly().GetName().Version;
			is64Bit = Environment.Is64BitProcess;
			ServerData = new ServerDataInfo();

			TermSettingItems = new List<KeyValuePair<int, string>>();
			foreach (TermSettingType t in Enum.GetValues(typeof(TermSettingType)))
				TermSettingItems.Add(new KeyValuePair<int, string>((int)t, t.ToString()));

			LoadBizModeTitle();
		}

		#region DB / 설정 / 사용자
		public static Database Db { get; set; }
		/// <summary>온라인 주문 알림용 두 번째 접속(App.OpenMainDb2)</summary>
		public static Database Db2 { get; set; }
		public static Database Db_Mes { get; set; }
		public static Database Db_Brinelix { get; set; }

		/// <summary>회사 옵션(options 테이블)</summary>
		public static Options ConfigDB { get; set; }
		/// <summary>사용자별 PC 설정(user_config, "AppConfig")</summary>
		public static UserConfig ConfigPC { get; set; }
		/// <summary>사용자별 메일 설정(user_config, "EmailOptionWindow")</summary>
		public static UserConfig ConfigEmail { get; set; }

		public static LoginUserInfo LoginUser { get; set; }
		public static Authority Auth { get; set; }
		public static LicenseInfo License { get; set; }
		public static ConnectManager ConnectMng { get; set; }

		/// <summary>메인 창(Application.Current.MainWindow)</summary>
		public static MainWindow MainWindow { get { return (MainWindow)System.Windows.Application.Current.MainWindow; } }

		public static string DbVer { get; set; }
		public static string DbCurVer { get; set; }
		#endregion

		#region 프로그램
		public static readonly string CRYPT_KEY;
		public static readonly string BIZMOA_PW;

		public static string AppVer { get; private set; }
		public static Version ver { get; private set; }
		public static bool is64Bit { get; set; }
		/// <summary>LastRunDate가 기본값(최초 실행)인지</summary>
		public static bool IsFirstRunThisApp { get; set; }
		/// <summary>0: 서버, 1: 클라이언트 (오프라인 DB 공유 방식)</summary>
		public static int NetworkSvType { get; set; }
		public static string ExcelFileName { get; set; }

		public static Process ProPos { get; set; }
		public static Process ProOffice { get; set; }

		/// <summary>전표 master가 없을 때의 midx</summary>
		public const int NONE_TRANSACTION_INDEX = 0;
		/// <summary>"수동원가변경" 옵션이 없을 때의 값: Options.LoadAllOptions sets it (true for databases made after 2024-07-31).</summary>
		public static bool IsDefaultCostSelfValue = false;

		/// <summary>박스 수량 관리(신박스관리)</summary>
		public static bool IsBoxUse { get { return ConfigDB != null && ConfigDB.AddonBoxManage2; } }
		/// <summary>볼(bowl) 수량 관리(볼박스관리, 신박스관리 위에서만)</summary>
		public static bool IsBowlUse { get { return IsBoxUse && ConfigDB.AddonIsProdSetMulti_BoxManage2; } }

		/// <summary>기간 기본값 콤보(Key: TermSettingType, Value: 이름)</summary>
		public static List<KeyValuePair<int, string>> TermSettingItems { get; private set; }

		/// <summary>BizMode별 제목((int)BizMode 순)</summary>
		public static string[] BizModeTitle { get; private set; }

		public static void LoadBizModeTitle()
		{
			BizModeTitle = Enum.GetNames(typeof(BizMode));
		}

		/// <summary>
		/// Excel 가져오기에서 OLEDB(ACE) 공급자가 없을 때: 실행 폴더의 Access Database Engine 설치 파일을 실행한다.
		/// </summary>
		public static void SetUpAccessDataBaseX64()
		{
			string setup = AppDomain.CurrentDomain.BaseDirectory + (Environment.Is64BitProcess ? "AccessDatabaseEngine_X64.exe" : "AccessDatabaseEngine.exe");
			if (System.IO.File.Exists(setup) == false)
			{
				MjLib.MsgBox.ShowError(setup, "Microsoft.ACE.OLEDB.12.0");
				return;
			}
			Process.Start(setup);
		}

		public static class GConst
		{
			// 영업이익현황 이익율 콤보(cmbPriPCT)의 순서
			public const int PriProfitPCT_Indexof_Sell = 0;
			public const int PriProfitPCT_Indexof_Buy = 1;
			public const int PriProfitPCT_Indexof_SellBuy = 2;
			public const int PriProfitPCT_Indexof_BuySell = 3;
		}

		/// <summary>Settings.Default.POS_Van 값(ModVan.VanKind와 같은 순서)</summary>
		public enum eVanType
		{
			KSNET = 0,
			KsnetPay_IC = 1,
			KIPS_NICE = 2,
			Kicc_IC = 3,
			FDK = 4,
			Nicepay = 5,
			NicePay_IC = 6,
			TPay = 7,
			Kocespay = 8,
			Kocespay_IC = 9,
			TheBestPaySimple = 10,
			TosspaySimple = 11,
			KIS = 12,
			KIS_READER = 13,
		}

		/// <summary>repairlist.repair_type (0:없음, 1:재고점검, 2:잔액점검, 3:기타)</summary>
		public enum RepairType
		{
			Cust = 2,
		}

		public static class Inst
		{
			public static DateTime ServerDateTime { get { return GMod.GetSeverTime(); } }
		}

		public static class MyPC
		{
			public static MjLib.MyPC.OsKind OS { get; private set; }
			public static bool Is64bitOS { get; private set; }
			public static string MacAddress { get; private set; }
			public static string MacAddressList { get; private set; }
			public static string MyComputerName { get; private set; }

			static string m_externalIPAddress = string.Empty;
			public static string ExternalIPAddress
			{
				get
				{
					// 처음 읽을 때 조회; 실패하면 내부 IP를 쓴다.
					if (m_externalIPAddress == string.Empty)
					{
						m_externalIPAddress = MjLib.MyPC.GetExternalIPAddress();
						if (m_externalIPAddress == string.Empty)
							m_externalIPAddress = MjLib.MyPC.GetLocalIPAddress();
					}
					return m_externalIPAddress;
				}
			}

			static MyPC()
			{
				OS = MjLib.MyPC.GetOS();
				Is64bitOS = MjLib.MyPC.Is64BitOperatingSystem();
				MacAddress = MjLib.MyPC.GetMacAddress();
				MacAddressList = MjLib.MyPC.GetMacAddressList();
				MyComputerName = MjLib.MyPC.GetMyComputerName();
			}
		}
		#endregion

		#region 서버 주소
		// The hosts are not in the sources: each one keeps its placeholder until the server address
		// file (Modules/ServerAddressUtil, server_address_setting.json) has an entry of the same name.
		public static string WAS_MJSOFT_URL = "<WAS_MJSOFT_URL>";
		public static string WAS_TEST_MJSOFT_URL = "<WAS_TEST_MJSOFT_URL>";
		public static string MWAS_MJSOFT_URL = "<MWAS_MJSOFT_URL>";
		public static string RALNETIA_URL = "<RALNETIA_URL>";
		public static string WAS_RALNETIA_URL = "<WAS_RALNETIA_URL>";
		public static string MWAS_RALNETIA_URL = "<MWAS_RALNETIA_URL>";
		public static string WEB_WWW_RALNETIA_URL = "<WEB_WWW_RALNETIA_URL>";
		public static string SHOP2_RALNETIA_URL = "<SHOP2_RALNETIA_URL>";
		public static string IMAGE_VELMETOR_URL = "<IMAGE_VELMETOR_URL>";
		public static string IMAGE2_VELMETOR_URL = "<IMAGE2_VELMETOR_URL>";
		public static string OPENMARKET_VELMETOR_URL = "<OPENMARKET_VELMETOR_URL>";
		/// <summary>회사 사무실 외부 IP (접속 수 계산에서 제외)</summary>
		public static string SEOUL_OFFICE = "<SEOUL_OFFICE>";
		public static string DAEGU_OFFICE = "<DAEGU_OFFICE>";
		/// <summary>접속 수 계산에서 회사 사무실 접속을 제외할지</summary>
		public static bool MJ_CONNECT_EXCLUDE = true;
		/// <summary>국민은행 바로ERP 서비스제공자ID (암호화된 값)</summary>
		public static string KB_BAROERP_SVC_ID = string.Empty;

		public static ServerDataInfo ServerData { get; set; }

		/// <summary>
		/// 단순히 서버 URL을 재설정합니다.(서버정보 소스 수정)
		/// </summary>
		public static void UpdateServerURL()
		{
			WAS_MJSOFT_URL = ServerHost("WAS_MJSOFT_URL", WAS_MJSOFT_URL);
			WAS_TEST_MJSOFT_URL = ServerHost("WAS_TEST_MJSOFT_URL", WAS_TEST_MJSOFT_URL);
			MWAS_MJSOFT_URL = ServerHost("MWAS_MJSOFT_URL", MWAS_MJSOFT_URL);
			RALNETIA_URL = ServerHost("RALNETIA_URL", RALNETIA_URL);
			WAS_RALNETIA_URL = ServerHost("WAS_RALNETIA_URL", WAS_RALNETIA_URL);
			MWAS_RALNETIA_URL = ServerHost("MWAS_RALNETIA_URL", MWAS_RALNETIA_URL);
			WEB_WWW_RALNETIA_URL = ServerHost("WEB_WWW_RALNETIA_URL", WEB_WWW_RALNETIA_URL);
			SHOP2_RALNETIA_URL = ServerHost("SHOP2_RALNETIA_URL", SHOP2_RALNETIA_URL);
			IMAGE_VELMETOR_URL = ServerHost("IMAGE_VELMETOR_URL", IMAGE_VELMETOR_URL);
			IMAGE2_VELMETOR_URL = ServerHost("IMAGE2_VELMETOR_URL", IMAGE2_VELMETOR_URL);
			OPENMARKET_VELMETOR_URL = ServerHost("OPENMARKET_VELMETOR_URL", OPENMARKET_VELMETOR_URL);
			SEOUL_OFFICE = ServerHost("SEOUL_OFFICE", SEOUL_OFFICE);
			DAEGU_OFFICE = ServerHost("DAEGU_OFFICE", DAEGU_OFFICE);
		}

		/// <summary>
		/// 국민은행 바로ERP: 서버정보를 다시 받아 서비스제공자ID를 갱신한다.
		/// </summary>
		public static void UpdateServerURL_KookminBaroErp()
		{
			ServerAddressUtil.UpdateSettingFile(string.Empty);
			ServerData = ServerAddressUtil.LoadServerData();
			KB_BAROERP_SVC_ID = ServerHost("KB_BAROERP_SVC_ID", KB_BAROERP_SVC_ID);
		}

		private static string ServerHost(string _name, string _current)
		{
			ServerInfo si = ServerData == null ? null : ServerData.GetServerByName(_name);
			return (si != null && string.IsNullOrEmpty(si.host) == false) ? si.host : _current;
		}
		#endregion
	}
}
