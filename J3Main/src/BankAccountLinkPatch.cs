/*
 * Creates the `link` table and raises the 'bank' version in db_version to 1, using a
 * db_version_history row with code 'bank_' as a lock so only one PC patches at a time. CheckPatch
 * reads or seeds the current version and returns early when it is already current. It refuses to
 * run while another PC holds the lock; otherwise it inserts the lock with this PC's name and runs
 * PatchStart. It then stores the new version and renames the lock row to release it.
 */
namespace J3Main
{
    /// <summary>
    /// 계좌 연결(link) 테이블 DB 패치
    /// </summary>
    class BankAccountLinkPatch
    {
        /// <summary>
        /// Target version: PatchStart runs each Patch_vN whose N is above the stored version, so a
        /// stored 0 runs Patch_v1.
        /// </summary>
        private const int LAST_BANK_DB_VER_NO = 1;
        private const string LAST_BANK_DB_VER_NAME = "22.01.26";
		private MjLib.DB.Database m_db;

		public BankAccountLinkPatch(MjLib.DB.Database _db)
		{
			m_db = _db;
		}
		public bool CheckPatch()
		{
			string strQuery;

			int bankDbCurVer = 0;
			strQuery = "SELECT ver FROM db_version WHERE code='bank'";
			System.Data.DataRow row = m_db.GetDataRow(strQuery);
			if (row == null)
			{
				// A missing row is seeded as version 0, leaving bankDbCurVer at 0 so the full
				// patch runs.
				strQuery = string.Format("INSERT INTO db_version (code, ver) VALUES ('{0}', {1})", "bank", "0");
				if (m_db.ExecuteNonQuery(strQuery) <= 0)
				{
					return false;
				}
			}
			else
			{
				bankDbCurVer = (int)row["ver"];
			}
			//-1.b. 이미 최신 버전 또는 상위 버전인지 확인
			if (bankDbCurVer >= LAST_BANK_DB_VER_NO)
			{
				return true;
			}
			//1. 업그레이드 실행 여부 확인
			string strPcName = m_db.ExecuteScalar("SELECT worker_pc_name FROM db_version_history WHERE code='bank_'");
			// A leftover 'bank_' row means another PC has started the patch; the message names
			// that PC and CheckPatch returns false.
			if (strPcName != string.Empty)
			{
				System.Windows.MessageBox.Show(string.Format(J3Main.Properties.Resources.Str06681, strPcName));
				return false;
			}

			//2. DB Update 시작 처리
			strPcName = MjLib.MyPC.GetMyComputerName();
			// The PC name is cut to 50 characters before being stored as worker_pc_name.
			if (strPcName.Length > 50)
			{
				strPcName = strPcName.Substring(0, 50);
			}
			strQuery = string.Format("INSERT INTO db_version_history (code, ver, ver_name, worker_pc_name, data_created) VALUES ('{0}', {1}, '{2}', '{3}', {4})", "bank_", LAST_BANK_DB_VER_NO.ToString(), LAST_BANK_DB_VER_NAME, m_db.AddSlashes(strPcName), "NOW()");

			if (m_db.ExecuteNonQuery(strQuery) <= 0)
			{
				System.Windows.MessageBox.Show(J3Main.Properties.Resources.Str06672);
				return false;
			}

			//3. 패치 시작
			if (PatchStart(bankDbCurVer) == false)
			{
				// On failure the 'bank_' row remains, so later runs stop at the lock check.
				return false;
			}

			//4. 정상적으로 패치되었으면, DB 버전 갱신
			strQuery = "UPDATE db_version SET ver = " + LAST_BANK_DB_VER_NO.ToString() + " WHERE code = 'bank'";
			m_db.ExecuteNonQuery(strQuery);

			//5. DB Update 처리 완료, Lock 해제
			strQuery = "UPDATE db_version_history SET code = 'bank' WHERE code = 'bank_'";
			// Renaming 'bank_' to 'bank' releases the lock and keeps the row as history.
			m_db.ExecuteNonQuery(strQuery);

			return true;
		}

		/// <summary>
		/// 버전별로 패치 함수를 불러들임
		/// </summary>
		/// <param name="_curVer">현재 DB 버전 번호</param>
		/// <returns>정상처리 여부</returns>
		private bool PatchStart(int _curVer)
		{
			if (_curVer < 1 && Patch_v1() == false) return false;

			return true;
		}

		private bool Patch_v1()
		{
			string strQuery = string.Empty;

			strQuery = "CREATE TABLE `link` (";
			strQuery += "`midx` INT(11) NOT NULL AUTO_INCREMENT, ";
			strQuery += "`gubun` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '의뢰인/수취인' COLLATE 'utf8_general_ci',";
			strQuery += "`linkccode` INT(11) NOT NULL DEFAULT '0' COMMENT '연결된 거래처', ";
			strQuery += "`data_created` DATETIME NOT NULL COMMENT '자료등록일시', ";
			strQuery += "`data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자', ";
			strQuery += "`data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시', ";
			strQuery += "`data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자', ";
			strQuery += "PRIMARY KEY (`midx`)) ";
			strQuery += "COLLATE='utf8_general_ci' ";
			strQuery += "ENGINE=InnoDB ";
			m_db.ExecuteNonQuery(strQuery);

			return true;
		}
	}
}
