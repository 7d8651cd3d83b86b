using System.ComponentModel;
using MjLib.DB;
using MjLib;

namespace ValdeTra
{
	/// <summary>
	/// 이 어플리케이션에서 쓰는 모든 전역변수는 이 클래스의 멤버변수와
	/// 멤버메소드를 통해 액세스하도록 한다.
	/// </summary>
	static class GVar
	{
		/// <summary>
		/// 프로그램 기동 시에 한 번만 실행되는 생성자. 
		/// 이 부분이 제일 먼저 실행된 다음 다른 멤버 메소드들이 호출된다.
		/// </summary>
		static GVar()
		{
			CRYPT_KEY = "<CRYPT_KEY>";
		}

		public static Database Db { get; set; }
		public static Database Db_Mes { get; set; }
		public static string AppVer { get; set; }
		public static string DbKind { get; set; }
		public static string DbVer { get; set; }

		static public readonly string CRYPT_KEY;

		//-------------------------------------------------------------------
		// 기타 전역변수들
		//-------------------------------------------------------------------
		static public LogFile logGlobal;

		public static class MyPC
		{
			public static MjLib.MyPC.OsKind OS { get; private set; }
			public static bool Is64bitOS { get; private set; }
			public static string MacAddress { get; private set; }
			public static string MyComputerName { get; private set; }
			public static string LocalIPAddress { get; private set; }
			public static string MacAddressList { get; private set; }

			static string m_externalIPAddress = string.Empty;
			public static string ExternalIPAddress
			{
				get
				{
					// The external address is looked up lazily and cached; the empty string marks
					// "not yet known".
					if (m_externalIPAddress == string.Empty)
					{
						m_externalIPAddress = MjLib.MyPC.GetExternalIPAddress();
						// 외부IP 체크 실패 시 에러 방지를 위해 내부IP를 쓴다.
						if (m_externalIPAddress == string.Empty)
							m_externalIPAddress = "127.0.0.1";
					}

					return m_externalIPAddress;
				}
				private set
				{
					m_externalIPAddress = value;
				}
			}

			static MyPC()
			{
				OS = MjLib.MyPC.GetOS();
				Is64bitOS = MjLib.MyPC.Is64BitOperatingSystem();
				MacAddress = MjLib.MyPC.GetMacAddress();
				MyComputerName = MjLib.MyPC.GetMyComputerName();
				LocalIPAddress = MjLib.MyPC.GetLocalIPAddress();
				MacAddressList = MjLib.MyPC.GetMacAddressList();

				// Runs the external lookup in the background so the static constructor does not
				// wait on the network; a result that arrives later replaces the cached value, even
				// with an empty string.
				BackgroundWorker bw = new BackgroundWorker();
				bw.DoWork += (o, args) =>
				{
					ExternalIPAddress = MjLib.MyPC.GetExternalIPAddress();
				};
				bw.RunWorkerAsync();
			}
		}
	}
}
