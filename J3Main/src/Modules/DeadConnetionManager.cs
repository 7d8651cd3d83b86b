// DeadConnetionManager: keeps a note of the open main connection in the DBS folder while it is open
// ("접속 상태 확인용"), removed when it closes; written from its callers (App.OpenMainDb, AppDbClose).
using System;
using System.IO;

namespace J3Main.Modules
{
	static class DeadConnetionManager
	{
		private static string InfoPath
		{
			get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DBS", "connection.info"); }
		}

		/// <summary>
		/// 현재 접속 정보(DB 서버, DB, 계정, 커넥션 ID)를 기록
		/// </summary>
		public static void SaveConnectionInfo()
		{
			try
			{
				Directory.CreateDirectory(Path.GetDirectoryName(InfoPath));
				File.WriteAllLines(InfoPath, new string[] {
					GVar.Db.DbHost, GVar.Db.DbName, GVar.Db.DbUser, GVar.Db.GetConnectionID().ToString(), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") });
			}
			catch (Exception) { }
		}

		/// <summary>
		/// 정상 종료 시 접속 정보 삭제
		/// </summary>
		public static void RemoveConnectionInfo()
		{
			try
			{
				if (File.Exists(InfoPath))
					File.Delete(InfoPath);
			}
			catch (Exception) { }
		}
	}
}
