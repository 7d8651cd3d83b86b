using System;
using System.Configuration;
using System.Data;
using System.Windows.Forms;
using MjLib;
using MjLib.DB;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]

namespace ValdeTra
{
	/// <summary>
	/// 프로그램 시작: 로그, 설정(App.config)의 메인 DB와 MES DB 열기, options의 애드온 값 읽기,
	/// 그리고 수집을 돌리는 MainFrom.
	/// </summary>
	static class Program
	{
		public static string G_Today;		//현재일 (yyyy-MM-dd), 수집 때마다 DataCollect가 갱신
		public static string G_Today_Bf;	//수집 시작일 (options의 'MES자동수집기간')
		public static bool G_AddonLotManage;	//로트번호관리
		public static bool G_AddonWms;		//WMS 관리옵션
		public static bool G_AddonMesLink;	//타사MES연동

		[STAThread]
		static void Main()
		{
			GVar.logGlobal = new LogFile(AppDomain.CurrentDomain.BaseDirectory + "ValdeTra.log");

			GVar.Db = OpenDb("DB_");
			GVar.Db_Mes = OpenDb("MES_DB_");
			if (GVar.Db == null || GVar.Db_Mes == null)
			{
				GVar.logGlobal.WriteLineConsole("DB 접속 실패: " + (GVar.Db == null ? "메인 DB" : "MES DB"));
				CloseMainDb_Total();
				return;
			}
			SetAddonOptions();

			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new MainFrom());
			CloseMainDb_Total();
		}

		/// <summary>
		/// 설정의 prefix + IP/PORT/NAME/USER로 DB를 연다. 비밀번호 설정(PASSWD)은 암호화되어 있어
		/// CRYPT_KEY로 풀고, PASSWD_LOCAL(평문)이 있으면 그것을 쓴다.
		/// </summary>
		static Database OpenDb(string prefix)
		{
			var s = ConfigurationManager.AppSettings;
			string pw = s[prefix + "PASSWD_LOCAL"];
			if (string.IsNullOrEmpty(pw))
			{
				pw = Crypto.DecryptAES128(s[prefix + "PASSWD"], GVar.CRYPT_KEY);
			}

			Database db = new DbMySQL();
			string opt = ";Port=" + s[prefix + "PORT"] + ";allow user variables=true;CharSet=utf8;default command timeout=0;";
			if (!db.OpenDB(s[prefix + "IP"], s[prefix + "NAME"], s[prefix + "USER"], pw, opt))
			{
				return null;
			}
			return db;
		}

		/// <summary>
		/// options의 애드온 등록값으로 애드온 사용 여부를 정한다 (J3Main과 같은 이름과 값).
		/// </summary>
		public static void SetAddonOptions()
		{
			G_AddonWms = G_AddonMesLink = G_AddonLotManage = false;
			DataTable dt = GVar.Db.GetDataTable("SELECT optname, optvalue FROM options WHERE optname IN ('addon_WMS관리옵션', 'addon_타사MES연동', 'addon_로트번호관리')", true, true);
			if (dt == null)
			{
				return;
			}
			foreach (DataRow row in dt.Rows)
			{
				int value = GMod.ConvertToInt(row["optvalue"]);
				switch (row["optname"].ToString())
				{
					case "addon_WMS관리옵션": G_AddonWms = value == 202201; break;
					case "addon_타사MES연동": G_AddonMesLink = value == 250429; break;
					case "addon_로트번호관리": G_AddonLotManage = value == 250510; break;
				}
			}
		}

		/// <summary>
		/// 메인 DB와 MES DB를 닫는다.
		/// </summary>
		public static void CloseMainDb_Total()
		{
			if (GVar.Db != null)
			{
				GVar.Db.CloseDB();
			}
			if (GVar.Db_Mes != null)
			{
				GVar.Db_Mes.CloseDB();
			}
		}
	}
}
