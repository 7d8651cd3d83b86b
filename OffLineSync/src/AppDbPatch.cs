/*
 * Brings the main database schema up to the version this build targets. It compares the stored
 * version in db_version with LAST_DB_VER_NO and runs every numbered schema step between them.
 * CheckDBpatch is the entry point: it reads the stored version, then stops or asks the user
 * depending on whether the database is equal, newer or older, and it keeps two PCs from patching
 * at once through a marker row in db_version_history whose code is 'main_'. DbPatchStart waits
 * until this session is the only connection (unless the database user is mj), writes the marker,
 * then calls each Patch_vN in ascending order, each followed by UpdateVerValue so the stored
 * version advances one step at a time. After the whole chain succeeds, CheckDBpatch renames the
 * marker row to 'main', and it becomes the history entry for the final version. Because the stored
 * version moves after every step, a run that stops part-way can be resumed at the next step by the
 * same PC.
 */
using System;
using System.Linq;
using System.Windows;
using System.Data;
using MjLib.DB;
using MjLib;

namespace J3Main
{
    partial class AppDbPatch
    {
        /// <summary>
        /// Two double-quote characters, which the DDL here uses as an empty-string DEFAULT literal;
        /// Patch_v3 and Patch_v5 build the same text from chw.
        /// </summary>
        private const string DB_DEFAULT_EMPTY = "\"\"";
        private const string DB_TYPE_TINYINT = "SMALLINT";
        private const string DB_TYPE_TINYINT1 = "BIT";

        /// <summary>
        /// Set to true by CheckDBpatch only when the database is newer than this build and the user
        /// answers Yes; it is static, so it outlives this instance, and CheckDBpatch still returns
        /// false in that case.
        /// </summary>
        public static bool IsAppUpgrading = false;
        public static bool IsPreAppUpgrading = false;
        /// <summary>
        /// Target schema version. The last block in DbPatchStart is written against this constant,
        /// so raising it means adding a matching Patch_vN call, and UpdateVerValue skips its
        /// history insert for exactly this value.
        /// </summary>
        public const int LAST_DB_VER_NO = 133; // MAIN 버젼 번호 입력 최종 = 132 + 연락처 통합 = 133
        /// <summary>
        /// Shown in the version messages and written as ver_name of the 'main_' marker row, which
        /// after renaming becomes the history row the version query joins to.
        /// </summary>
        private const string LAST_DB_VER_NAME = "26.11.25"; // MAIN 버젼 번호 이름 (★패치프로그램 xml 파일의 버젼과 반드시 일치 시키어야함)

        /// <summary>
        /// Connection assigned by CheckDBpatch; every other method here goes through it, so
        /// CheckDBpatch must run first.
        /// </summary>
        private Database m_db = null;
        /// <summary>
        /// This PC's name, cut to 50 characters; it identifies which PC owns the 'main_' marker
        /// row.
        /// </summary>
        private string m_myPCName = string.Empty;
        /// <summary>
        /// True when the marker row already belongs to this PC, meaning an earlier run on it
        /// stopped part-way; DbPatchStart then reuses that marker instead of inserting another.
        /// </summary>
        private bool m_bReTryMode = false;
        
        //-----------------------------------------------------------------------------

        public bool CheckDBpatch(Database _db)
        {
            // Returns true when the schema is at LAST_DB_VER_NO on return, either already or after
            // patching. Returns false when the database is missing or newer, the user declines,
            // another PC holds the marker, or a step fails. Example: a stored ver of 131 runs
            // Patch_v132 and Patch_v133, then renames the marker.
            string szSql;

            int nVerValue = 0;
            string sVerName = string.Empty;

            bool bPatchStart = false;
            string sCurrWorker = string.Empty;

            var nLastVerNo = LAST_DB_VER_NO;
            // GVar.DbVer is set to the target before any check, so it holds LAST_DB_VER_NO even
            // when this method returns false.
            GVar.DbVer = nLastVerNo.ToString();

            // Must be assigned before the queries below, all of which go through m_db.
            m_db = _db;

            // 발주쪽 패치 코드 호출.
            OrderDevPatch();

            m_myPCName = MyPC.GetMyComputerName();
            // The same cut value is both written to worker_pc_name and compared against it, so the
            // later sCurrWorker == m_myPCName test can recognise this PC's own marker.
            if (m_myPCName.Length > 50)
            {
                m_myPCName = m_myPCName.Substring(0, 50);
            }

            // 현재버전 확인
            szSql = "SELECT a.ver, b.ver_name FROM db_version a LEFT JOIN db_version_history b ON a.code = b.code AND a.ver = b.ver WHERE a.code='main'";
            // The LEFT JOIN keeps the version row even when no history entry matches the current
            // version; ver_name then comes back as DBNull.
            DataRow dr = m_db.GetDataRow(szSql);
            // No 'main' row in db_version means there is no usable database at all, so nothing
            // else is attempted.
            if (dr == null)
            {
                MessageBox.Show(Properties.Resources.Str06668);
                return false; // ㅇㅖ기서는 DB가 아예 없는거
            }

            // ver is cast straight to int, so the column must hold an integer value.
            nVerValue = (int)dr["ver"];
            // History rows written by UpdateVerValue carry the name 00.00.00, so an intermediate
            // version shows that name here rather than (UNKNOWN).
            sVerName = (dr["ver_name"] == DBNull.Value) ? "(UNKNOWN)" : dr["ver_name"].ToString();
            // Equal versions need no work, and no dialog is shown.
            if (nVerValue == nLastVerNo)
                return true;

            // 서버의 DB 버젼이 앱에 지정된 버젼보다 높을때 => 에러 메시지
            if (nVerValue > nLastVerNo)
            {
                // This build cannot use a newer database. A Yes answer only records that an
                // upgrade was chosen; either way the method returns false so the caller does not
                // go on.
                if (MsgBox.ShowYesNo(Properties.Resources.Str06680 + "\n" +
                        Properties.Resources.Str06673 + "\n\n" +
                        String.Format(Properties.Resources.Str06679 + "\n", sVerName, nVerValue) +
                        String.Format(Properties.Resources.Str06674 + "\n\n", LAST_DB_VER_NAME, LAST_DB_VER_NO) +
                        Properties.Resources.Str06670, Properties.Resources.Str06669) == MessageBoxResult.Yes)
                {
                    IsAppUpgrading = true; // 업그레이드 할수 있는 경우가 있음. (패치 프로그램이 있을 경우)
                }
                return false;
            }

            // 서버의 DB 버젼이 앱에 지정된 버젼보다 낮을때 => 패치 실행
            if (MsgBox.ShowYesNo(
                    "▣▣▣ " + Properties.Resources.Str06682 + " ▣▣▣\n\n" +
                    Properties.Resources.Str06675 + "\n\n" +
                    Properties.Resources.Str06677 + "\n\n" +
                   String.Format(Properties.Resources.Str06679 + "\n", sVerName, nVerValue) +
                    String.Format(Properties.Resources.Str06674 + "\n\n", LAST_DB_VER_NAME, LAST_DB_VER_NO) +
                    Properties.Resources.Str06678, Properties.Resources.Str06682) == MessageBoxResult.No)
            {
                // Declining leaves the database untouched, since no marker row has been written
                // yet.
                return false;
            }

            // 패치중인 상태인지 사전 확인. 정상종료 못하고 비정상 종료됐으면 중단.
            // 진행중인 패치 작업중 인지 사전 확인. 쌍방 접속안되도록
            sCurrWorker = m_db.ExecuteScalar("SELECT worker_pc_name FROM db_version_history WHERE code='main_'", false);
            // Three cases on the marker owner: this PC (resume), another PC (refuse), or an empty
            // result, which is treated as no run in progress.
            if (sCurrWorker == m_myPCName)
            {
                MessageBox.Show("[DB업데이트] 중 비정상적으로 종료되었습니다.");
                // The version read above already reflects the last step that UpdateVerValue
                // recorded before the stop, so the chain resumes right after it.
                m_bReTryMode = true;
                m_db.MsgLogWrite("[DB PATCH ERR] 비정상 종료후 재시도!");
            }
            else if (sCurrWorker != string.Empty)
            {
                // Another PC owns the marker, and patching here as well would run the same steps
                // twice at once.
                MessageBox.Show(string.Format(Properties.Resources.Str07017, sCurrWorker));
                return false;
            }
            else // 정상종료 여부 확인후 다시 시도하라는것!! 즉 비정상 종료된 경우만 재시도 허용. 정상종료의 경우는 재시도 하지 않아도됨.
            {
                // Re-reads the version as text and compares it with the target's text. For
                // example, if the stored version reached the target after the first read, nothing
                // is left to do.
                szSql = "SELECT ver FROM db_version WHERE code='main'";
                nLastVerNo = LAST_DB_VER_NO;
                if (nLastVerNo.ToString() == m_db.ExecuteScalar(szSql, false))
                    return true; // 이미 정상 완료된 상황
            }

            // Passes the version read at the start, not the re-read text; every step at or below
            // it is skipped.
            if (DbPatchStart(nVerValue) == false)
            {
                // 비정상적으로 종료
                return false;
            }

            // 정상종료시 패치중 플래그 초기화 처리. 이제부터 재시도할 필요가 없음. 이제 부터는 재시작전에 체크 통과될 것임.
            szSql = "UPDATE db_version_history SET code = 'main' WHERE code = 'main_'";
            // Turns the marker into a normal 'main' history row whose ver and ver_name are
            // LAST_DB_VER_NO and LAST_DB_VER_NAME, so the joined query at startup finds the real
            // version name. Until this rename, a later patch attempt from another PC stops with
            // the 'in progress' message.
            m_db.ExecuteNonQuery(szSql);

            if (bPatchStart)
                MessageBox.Show("프로그램이 종료됩니다. 재시작 해주세요.");

            // The stored version now equals LAST_DB_VER_NO.
            return true;
        }

        // 버전 번호 업데이트 함수. 기존 버전 중간에 이력 배치작업이 있을수 있으므로 최종적재(버전값이 낮을때만 LAST_DB_VER_NO와 같을때는 여기서 이력 INSERT는 하지 않음)
        private bool UpdateVerValue(int _verValue)
        {
            // Moves the stored version forward after each step, so an interrupted chain restarts
            // after the last recorded step. _verValue is an int, so the concatenated SQL can only
            // contain digits here.
            string szSql = "UPDATE db_version SET ver = " + _verValue.ToString() + " WHERE code = 'main'";
            m_db.ExecuteNonQuery(szSql);

            // 작업이력에 최종본 버전 값이 없을때만 insert 시킴.(위에 Update 후에 값이 있는것임 Insert 하려면 값이 없어야함)
            if (_verValue < LAST_DB_VER_NO)
            {
                // Intermediate versions get their own history row with the placeholder name
                // 00.00.00. The final version gets none here because the 'main_' marker row,
                // renamed by CheckDBpatch, supplies it. Example: patching from 131 adds a history
                // row for 132 only, while 133 comes from the marker.
                szSql = String.Format("INSERT INTO db_version_history (code, ver, ver_name, worker_pc_name, data_created) " +
                    "VALUES ('{0}', {1}, '{2}', '{3}', {4})", "main", _verValue, "00.00.00", m_db.AddSlashes(m_myPCName), "NOW()");
                m_db.ExecuteNonQuery(szSql);
            }
            // Returns true regardless of how many rows either statement affected.
            return true;
        }

        // 패치 시작하기전에 필요한 체크 할일을 수행
        private bool DbPatchStart(int _curVer)
        {
            // Returns false if the user stops waiting for other connections, if the marker cannot
            // be written, or if a step or its version update returns false; otherwise it runs
            // every step above _curVer and returns true.
            string szSql = string.Empty;

            // MJ이면 DB에 낄수 없지~
            if (GVar.Db.DbUser != "mj")
            {
                // 대표님 접속 허용해주기 위해
                while (GVar.Db.GetConnectUsersCount(0, true) > 1)
                {
                    // For database user mj this whole wait is skipped. Otherwise the loop runs
                    // while more than one connection is counted, and the count is re-read on each
                    // pass. The list of connected users lets the operator see who still has the
                    // database open, and a Yes answer simply checks again.
                    string[] users = DbMDB.GetLdbUsers(GVar.Db.DbHost);
                    string str = string.Join("\n", users);
                    
                    if (MsgBox.ShowYesNo(Properties.Resources.Str06685 + "\n\n" + 
                        Properties.Resources.Str04030 + "\n----------------------------\n" + Properties.Resources.Str06686 + " \n " + 
                        str + "\n----------------------------\n\n" +
                        Properties.Resources.Str06687, "", false) == MessageBoxResult.No)
                    {
                        // No abandons the patch before the marker is written, so nothing needs
                        // undoing.
                        return false;
                    }
                }
            }

            // 패치 시작이 성공할때까지 진행하지 않도록.
            if (m_bReTryMode == false)
            {
                // The marker row with code 'main_' records which PC is patching and the target
                // version and name; CheckDBpatch on any other PC reads it and refuses to start.
                szSql = String.Format("INSERT INTO db_version_history (code, ver, ver_name, worker_pc_name, data_created) " +
                    "VALUES ('{0}', {1}, '{2}', '{3}', {4})", "main_", LAST_DB_VER_NO, LAST_DB_VER_NAME, m_db.AddSlashes(m_myPCName), "NOW()");

                // Zero affected rows is taken to mean the marker was not written, and patching
                // does not start.
                if (m_db.ExecuteNonQuery(szSql) <= 0)
                {
                    MessageBox.Show(Properties.Resources.Str06672);
                    return false; // 패치 시작할수 없는 상태라고 판단.
                }
            }

            // 패치 시작.
            if (_curVer < 2)
            {
                // Each block compares against the version read before patching, which does not
                // change, so every step above it runs in ascending order. Example: _curVer 5 skips
                // steps 2 to 5 and starts at Patch_v6. A false from either call stops the chain,
                // with the stored version left at the last completed step.
                if (Patch_v2() == false || UpdateVerValue(2) == false) { return false; }
            }

            if (_curVer < 3)
            {
                if (Patch_v3() == false || UpdateVerValue(3) == false) { return false; }
            }

            if (_curVer < 4)
            {
                if (Patch_v4() == false || UpdateVerValue(4) == false) { return false; }
            }

            if (_curVer < 5)
            {
                if (Patch_v5() == false || UpdateVerValue(5) == false) { return false; }
            }

            if (_curVer < 6)
            {
                if (Patch_v6() == false || UpdateVerValue(6) == false) { return false; }
            }

            if (_curVer < 7)
            {
                if (Patch_v7() == false || UpdateVerValue(7) == false) { return false; }
            }
            if (_curVer < 8)
            {
                if (Patch_v8() == false || UpdateVerValue(8) == false) { return false; }
            }
            if (_curVer < 9)
            {
                if (Patch_v9() == false || UpdateVerValue(9) == false) { return false; }
            }
            if (_curVer < 10)
            {
                if (Patch_v10() == false || UpdateVerValue(10) == false) { return false; }
            }
            if (_curVer < 11)
            {
                if (Patch_v11() == false || UpdateVerValue(11) == false) { return false; }
            }
            if (_curVer < 12)
            {
                if (Patch_v12() == false || UpdateVerValue(12) == false) { return false; }
            }
            if (_curVer < 13)
            {
                if (Patch_v13() == false || UpdateVerValue(13) == false) { return false; }
            }
            if (_curVer < 14)
            {
                if (Patch_v14() == false || UpdateVerValue(14) == false) { return false; }
            }
            if (_curVer < 15)
            {
                if (Patch_v15() == false || UpdateVerValue(15) == false) { return false; }
            }
            if (_curVer < 16)
            {
                if (Patch_v16() == false || UpdateVerValue(16) == false) { return false; }
            }
            if (_curVer < 17)
            {
                if (Patch_v17() == false || UpdateVerValue(17) == false) { return false; }
            }
            if (_curVer < 18)
            {
                if (Patch_v18() == false || UpdateVerValue(18) == false) { return false; }
            }
            if (_curVer < 19)
            {
                if (Patch_v19() == false || UpdateVerValue(19) == false) { return false; }
            }
            if (_curVer < 20)
            {
                if (Patch_v20() == false || UpdateVerValue(20) == false) { return false; }
            }
            if (_curVer < 21)
            {
                if (Patch_v21() == false || UpdateVerValue(21) == false) { return false; }
            }
            if (_curVer < 22)
            {
                if (Patch_v22() == false || UpdateVerValue(22) == false) { return false; }
            }
            if (_curVer < 23)
            {
                if (Patch_v23() == false || UpdateVerValue(23) == false) { return false; }
            }
            if (_curVer < 24)
            {
                if (Patch_v24() == false || UpdateVerValue(24) == false) { return false; }
            }
            if (_curVer < 25)
            {
                if (Patch_v25() == false || UpdateVerValue(25) == false) { return false; }
            }
            if (_curVer < 26)
            {
                if (Patch_v26() == false || UpdateVerValue(26) == false) { return false; }
            }
            if (_curVer < 27)
            {
                if (Patch_v27() == false || UpdateVerValue(27) == false) { return false; }
            }
            if (_curVer < 28)
            {
                if (Patch_v28() == false || UpdateVerValue(28) == false) { return false; }
            }
            if (_curVer < 29)
            {
                if (Patch_v29() == false || UpdateVerValue(29) == false) { return false; }
            }
            if (_curVer < 30)
            {
                if (Patch_v30() == false || UpdateVerValue(30) == false) { return false; }
            }
            if (_curVer < 31)
            {
                if (Patch_v31() == false || UpdateVerValue(31) == false) { return false; }
            }
            if (_curVer < 32)
            {
                if (Patch_v32() == false || UpdateVerValue(32) == false) { return false; }
            }
            if (_curVer < 33)
            {
                if (Patch_v33() == false || UpdateVerValue(33) == false) { return false; }
            }
            if (_curVer < 34)
            {
                if (Patch_v34() == false || UpdateVerValue(34) == false) { return false; }
            }
            if (_curVer < 35)
            {
                if (Patch_v35() == false || UpdateVerValue(35) == false) { return false; }
            }
            if (_curVer < 36)
            {
                if (Patch_v36() == false || UpdateVerValue(36) == false) { return false; }
            }
            if (_curVer < 37)
            {
                if (Patch_v37() == false || UpdateVerValue(37) == false) { return false; }
            }
            if (_curVer < 38)
            {
                if (Patch_v38() == false || UpdateVerValue(38) == false) { return false; }
            }
            if (_curVer < 39)
            {
                if (Patch_v39() == false || UpdateVerValue(39) == false) { return false; }
            }
            if (_curVer < 40)
            {
                if (Patch_v40() == false || UpdateVerValue(40) == false) { return false; }
            }
            if (_curVer < 41)
            {
                if (Patch_v41() == false || UpdateVerValue(41) == false) { return false; }
            }
            if (_curVer < 42)
            {
                if (Patch_v42() == false || UpdateVerValue(42) == false) { return false; }
            }
            if (_curVer < 43)
            {
                if (Patch_v43() == false || UpdateVerValue(43) == false) { return false; }
            }
            if (_curVer < 44)
            {
                if (Patch_v44() == false || UpdateVerValue(44) == false) { return false; }
            }
            if (_curVer < 45)
            {
                if (Patch_v45() == false || UpdateVerValue(45) == false) { return false; }
            }
            if (_curVer < 46)
            {
                if (Patch_v46() == false || UpdateVerValue(46) == false) { return false; }
            }
            if (_curVer < 47)
            {
                if (Patch_v47() == false || UpdateVerValue(47) == false) { return false; }
            }
            if (_curVer < 48)
            {
                if (Patch_v48() == false || UpdateVerValue(48) == false) { return false; }
            }
            if (_curVer < 49)
            {
                if (Patch_v49() == false || UpdateVerValue(49) == false) { return false; }
            }
            if (_curVer < 50)
            {
                if (Patch_v50() == false || UpdateVerValue(50) == false) { return false; }
            }
            if (_curVer < 51)
            {
                if (Patch_v51() == false || UpdateVerValue(51) == false) { return false; }
            }
            if (_curVer < 52)
            {
                if (Patch_v52() == false || UpdateVerValue(52) == false) { return false; }
            }
            if (_curVer < 53)
            {
                if (Patch_v53() == false || UpdateVerValue(53) == false) { return false; }
            }
            if (_curVer < 54)
            {
                if (Patch_v54() == false || UpdateVerValue(54) == false) { return false; }
            }
            if (_curVer < 55)
            {
                if (Patch_v55() == false || UpdateVerValue(55) == false) { return false; }
            }
            if (_curVer < 56)
            {
                if (Patch_v56() == false || UpdateVerValue(56) == false) { return false; }
            }
            if (_curVer < 57)
            {
                if (Patch_v57() == false || UpdateVerValue(57) == false) { return false; }
            }
            if (_curVer < 58)
            {
                if (Patch_v58() == false || UpdateVerValue(58) == false) { return false; }
            }
            if (_curVer < 59)
            {
                if (Patch_v59() == false || UpdateVerValue(59) == false) { return false; }
            }
            if (_curVer < 60)
            {
                if (Patch_v60() == false || UpdateVerValue(60) == false) { return false; }
            }
            if (_curVer < 61)
            {
                if (Patch_v61() == false || UpdateVerValue(61) == false) { return false; }
            }
            if (_curVer < 62)
            {
                if (Patch_v62() == false || UpdateVerValue(62) == false) { return false; }
            }
            if (_curVer < 63)
            {
                if (Patch_v63() == false || UpdateVerValue(63) == false) { return false; }
            }
            if (_curVer < 64)
            {
                if (Patch_v64() == false || UpdateVerValue(64) == false) { return false; }
            }
            if (_curVer < 65)
            {
                if (Patch_v65() == false || UpdateVerValue(65) == false) { return false; }
            }
            if (_curVer < 66)
            {
                if (Patch_v66() == false || UpdateVerValue(66) == false) { return false; }
            }
            if (_curVer < 67)
            {
                if (Patch_v67() == false || UpdateVerValue(67) == false) { return false; }
            }
            if (_curVer < 68)
            {
                if (Patch_v68() == false || UpdateVerValue(68) == false) { return false; }
            }
            if (_curVer < 69)
            {
                if (Patch_v69() == false || UpdateVerValue(69) == false) { return false; }
            }
            if (_curVer < 70)
            {
                if (Patch_v70() == false || UpdateVerValue(70) == false) { return false; }
            }
            if (_curVer < 71)
            {
                if (Patch_v71() == false || UpdateVerValue(71) == false) { return false; }
            }
            if (_curVer < 72)
            {
                if (Patch_v72() == false || UpdateVerValue(72) == false) { return false; }
            }
            if (_curVer < 73)
            {
                if (Patch_v73() == false || UpdateVerValue(73) == false) { return false; }
            }
            if (_curVer < 74)
            {
                if (Patch_v74() == false || UpdateVerValue(74) == false) { return false; }
            }
            if (_curVer < 75)
            {
                if (Patch_v75() == false || UpdateVerValue(75) == false) { return false; }
            }
            if (_curVer < 76)
            {
                if (Patch_v76() == false || UpdateVerValue(76) == false) { return false; }
            }
            if (_curVer < 77)
            {
                if (Patch_v77() == false || UpdateVerValue(77) == false) { return false; }
            }
            if (_curVer < 78)
            {
                if (Patch_v78() == false || UpdateVerValue(78) == false) { return false; }
            }
            if (_curVer < 79)
            {
                if (Patch_v79() == false || UpdateVerValue(79) == false) { return false; }
            }
            if (_curVer < 80)
            {
                if (Patch_v80() == false || UpdateVerValue(80) == false) { return false; }
            }
            if (_curVer < 81)
            {
                if (Patch_v81() == false || UpdateVerValue(81) == false) { return false; }
            }
            if (_curVer < 82)
            {
                if (Patch_v82() == false || UpdateVerValue(82) == false) { return false; }
            }
            if (_curVer < 83)
            {
                if (Patch_v83() == false || UpdateVerValue(83) == false) { return false; }
            }
            if (_curVer < 84)
            {
                if (Patch_v84() == false || UpdateVerValue(84) == false) { return false; }
            }
            if (_curVer < 85)
            {
                if (Patch_v85() == false || UpdateVerValue(85) == false) { return false; }
            }
            if (_curVer < 86)
            {
                if (Patch_v86() == false || UpdateVerValue(86) == false) { return false; }
            }
            if (_curVer < 87)
            {
                if (Patch_v87() == false || UpdateVerValue(87) == false) { return false; }
            }
            if (_curVer < 88)
            {
                if (Patch_v88() == false || UpdateVerValue(88) == false) { return false; }
            }
            if (_curVer < 89)
            {
                if (Patch_v89() == false || UpdateVerValue(89) == false) { return false; }
            }
            if (_curVer < 90)
            {
                if (Patch_v90() == false || UpdateVerValue(90) == false) { return false; }
            }
            if (_curVer < 91)
            {
                if (Patch_v91() == false || UpdateVerValue(91) == false) { return false; }
            }
            if (_curVer < 92)
            {
                if (Patch_v92() == false || UpdateVerValue(92) == false) { return false; }
            }
            if (_curVer < 93)
            {
                if (Patch_v93() == false || UpdateVerValue(93) == false) { return false; }
            }
            if (_curVer < 94)
            {
                if (Patch_v94() == false || UpdateVerValue(94) == false) { return false; }
            }
            if (_curVer < 95)
            {
                if (Patch_v95() == false || UpdateVerValue(95) == false) { return false; }
            }
            if (_curVer < 96)
            {
                if (Patch_v96() == false || UpdateVerValue(96) == false) { return false; }
            }
            if (_curVer < 97)
            {
                if (Patch_v97() == false || UpdateVerValue(97) == false) { return false; }
            }
            if (_curVer < 98)
            {
                if (Patch_v98() == false || UpdateVerValue(98) == false) { return false; }
            }
            if (_curVer < 99)
            {
                if (Patch_v99() == false || UpdateVerValue(99) == false) { return false; }
            }
            if (_curVer < 100)
            {
                if (Patch_v100() == false || UpdateVerValue(100) == false) { return false; }
            }
            if (_curVer < 101)
            {
                if (Patch_v101() == false || UpdateVerValue(101) == false) { return false; }
            }
            if (_curVer < 102)
            {
                if (Patch_v102() == false || UpdateVerValue(102) == false) { return false; }
            }
            if (_curVer < 103)
            {
                if (Patch_v103() == false || UpdateVerValue(103) == false) { return false; }
            }
            if (_curVer < 104)
            {
                if (Patch_v104() == false || UpdateVerValue(104) == false) { return false; }
            }
            if (_curVer < 105)
            {
                if (Patch_v105() == false || UpdateVerValue(105) == false) { return false; }
            }

            // Blocks stay in strictly ascending order; a step placed out of order would run before
            // the versions it builds on.
            if (_curVer < 106)
            {
                if (Patch_v106() == false || UpdateVerValue(106) == false) { return false; }
            }
            if (_curVer < 107)
            {
                if (Patch_v107() == false || UpdateVerValue(107) == false) { return false; }
            }

            if (_curVer < 108)
            {
                if (Patch_v108() == false || UpdateVerValue(108) == false) { return false; }
            }

            if (_curVer < 109)
            {
                if (Patch_v109() == false || UpdateVerValue(109) == false) { return false; }
            }

            if (_curVer < 110)
            {
                if (Patch_v110() == false || UpdateVerValue(110) == false) { return false; }
            }
            
            if (_curVer < 111)
            {
                if (Patch_v111() == false || UpdateVerValue(111) == false) { return false; }
            }
            
            if (_curVer < 112)
            {
                if (Patch_v112() == false || UpdateVerValue(112) == false) { return false; }
            }
            
            if (_curVer < 113)
            {
                if (Patch_v113() == false || UpdateVerValue(113) == false) { return false; }
            }
            
            if (_curVer < 114)
            {
                if (Patch_v114() == false || UpdateVerValue(114) == false) { return false; }
            }
            
            if (_curVer < 115)
            {
                if (Patch_v115() == false || UpdateVerValue(115) == false) { return false; }
            }
            
            if (_curVer < 116)
            {
                if (Patch_v116() == false || UpdateVerValue(116) == false) { return false; }
            }
            
            if (_curVer < 117)
            {
                if (Patch_v117() == false || UpdateVerValue(117) == false) { return false; }
            }
            
            if (_curVer < 118)
            {
                if (Patch_v118() == false || UpdateVerValue(118) == false) { return false; }
            }

            if (_curVer < 119)
            {
                if (Patch_v119() == false || UpdateVerValue(119) == false) { return false; }
            }
            
            if (_curVer < 120)
            {
                if (Patch_v120() == false || UpdateVerValue(120) == false) { return false; }
            }

            if (_curVer < 121)
            {
                if (Patch_v121() == false || UpdateVerValue(121) == false) { return false; }
            }

            if (_curVer < 122)
            {
                if (Patch_v122() == false || UpdateVerValue(122) == false) { return false; }
            }
            if (_curVer < 123)
            {
                if (Patch_v123() == false || UpdateVerValue(123) == false) { return false; }
            }
            
            if (_curVer < 124)
            {
                if (Patch_v124() == false || UpdateVerValue(124) == false) { return false; }
            }
            
            if (_curVer < 125)
            {
                if (Patch_v125() == false || UpdateVerValue(125) == false) { return false; }
            }
            if (_curVer < 126)
            {
                if (Patch_v126() == false || UpdateVerValue(126) == false) { return false; }
            }
            
            if (_curVer < 127)
            {
                if (Patch_v127() == false || UpdateVerValue(127) == false) { return false; }
            }

            if (_curVer < 128)
            {
                if (Patch_v128() == false || UpdateVerValue(128) == false) { return false; }
            }

            if (_curVer < 129)
            {
                if (Patch_v129() == false || UpdateVerValue(129) == false) { return false; }
            }
            
            if (_curVer < 130)
            {
                if (Patch_v130() == false || UpdateVerValue(130) == false) { return false; }
            }
            
            if (_curVer < 131)
            {
                if (Patch_v131() == false || UpdateVerValue(131) == false) { return false; }
            }
            
            if (_curVer < 132)
            {
                if (Patch_v132() == false || UpdateVerValue(132) == false) { return false; }
            }

            // 연락처 통합
            if (_curVer < LAST_DB_VER_NO)
            {
                // Steps up to 132 use literal numbers, and only this last one uses LAST_DB_VER_NO.
                // Adding a version therefore means turning this block into a literal 133 block and
                // appending the new step under the raised constant. UpdateVerValue writes no
                // history row for this value.
                if (Patch_v133() == false || UpdateVerValue(LAST_DB_VER_NO) == false) { return false; }
            }

            // Reached only when every needed step and version update returned true.
            return true;
        }

        //-----------------------------------------------------------------------------
        // 패치 코드 추가하는 곳

        #region 버전 패치를 위한 각 Patch_v# 함수 정의용
        
        private bool Patch_v2()
        {
            string szSql = string.Empty;

            // Changes immd_yn in both tax master tables to INT NOT NULL DEFAULT 0. The
            // ExecuteNonQuery results are not checked, and the method returns true whatever the
            // statements did.
            szSql = " ALTER TABLE `buy_tax_m` ALTER COLUMN `immd_yn` INT NOT NULL DEFAULT 0";
            m_db.ExecuteNonQuery(szSql);

            szSql = " ALTER TABLE `sale_tax_m` ALTER COLUMN `immd_yn` INT NOT NULL DEFAULT 0";
            m_db.ExecuteNonQuery(szSql);

            return true;
        }


        private bool Patch_v3()
        {
            // Creates event_price and two link tables that attach customers and product_m rows to
            // it; each table is followed by its foreign keys.
            string szSql = string.Empty;

            //-- SQL 문 작성방법
            //-- 용도에 따라 구분 ( table명 및 alias는 한글은 사용 안함 - 실수 방지 )

            //-- 품목군별 견적가
            char chw = '\"';
            // nidx is an AUTOINCREMENT key that both link tables below reference, so this table
            // must exist before their constraints are added.
            szSql = " CREATE TABLE `event_price` ( ";
            szSql += " `nidx`          AUTOINCREMENT, ";
            szSql += " `ocode`         INT          NOT NULL              , ";
            // chw written twice gives two double-quote characters, an empty string literal, as the
            // default for this text column.
            szSql += " `name`          VARCHAR(100) NOT NULL DEFAULT " + chw.ToString() + chw.ToString() + " , ";
            szSql += " `start_date`    DATE             NULL DEFAULT NULL , ";
            szSql += " `end_date`      DATE             NULL DEFAULT NULL , ";
            szSql += " `e_base_price`  SMALLINT     NOT NULL DEFAULT 0    , ";
            szSql += " `e_type`        SMALLINT     NOT NULL DEFAULT 0    , ";
            szSql += " `e_price`       DOUBLE       NOT NULL DEFAULT 0    , ";
            szSql += " `remarks`       VARCHAR(100) NOT NULL DEFAULT " + chw.ToString() + chw.ToString() + " , ";
            szSql += " `hidden`        BIT          NOT NULL DEFAULT 0    , ";
            // data_created has no default, so every insert must supply it, while data_updated
            // falls back to NOW().
            szSql += " `data_created`  DATETIME     NOT NULL              , ";
            szSql += " `data_creator`  INT          NOT NULL DEFAULT 0    , ";
            szSql += " `data_updated`  DATETIME     NOT NULL DEFAULT NOW(), ";
            szSql += " `data_updater`  INT          NOT NULL DEFAULT 0    , ";
            szSql += " PRIMARY KEY (`nidx`) ";
            szSql += " ) ";
            m_db.ExecuteNonQuery(szSql);

            szSql = " ALTER TABLE `event_price` ";
            // Deleting an office cascades to its event_price rows, and through the constraints
            // below on to their customer and product link rows.
            szSql += " ADD CONSTRAINT `fk_event_price__ocode` FOREIGN KEY (`ocode`) REFERENCES `offices` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
            m_db.ExecuteNonQuery(szSql);


            //-- 품목군별 견적가 적용 고객
            szSql = " CREATE TABLE `event_x_customer` ( ";
            // nidx here is a plain INT holding an event_price key; the composite primary key lets
            // each customer appear only once per event_price row.
            szSql += " `nidx`          INT          NOT NULL              , ";
            szSql += " `ccode`         INT          NOT NULL              , ";
            szSql += " `data_created`  DATETIME     NOT NULL              , ";
            szSql += " `data_creator`  INT          NOT NULL DEFAULT 0    , ";
            szSql += " PRIMARY KEY (`nidx`, `ccode`) ";
            szSql += " ) ";
            m_db.ExecuteNonQuery(szSql);

            szSql = " ALTER TABLE `event_x_customer` ";
            szSql += " ADD CONSTRAINT `fk_event_x_customer__nidx` FOREIGN KEY (`nidx`) REFERENCES `event_price` (`nidx`) ON UPDATE CASCADE ON DELETE CASCADE ";
            m_db.ExecuteNonQuery(szSql);

            szSql = " ALTER TABLE `event_x_customer` ";
            szSql += " ADD CONSTRAINT `fk_event_x_customer__ccode` FOREIGN KEY (`ccode`) REFERENCES `customers` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
            m_db.ExecuteNonQuery(szSql);


            //-- 품목군별 견적가 적용 품목군
            szSql = " CREATE TABLE `event_x_product` ( ";
            szSql += " `nidx`          INT          NOT NULL              , ";
            szSql += " `pcode`         INT          NOT NULL              , ";
            // price defaults to the text '0', while the other numeric defaults in this method are
            // written without quotes.
            szSql += " `price`         DOUBLE       NOT NULL DEFAULT '0'  , ";
            szSql += " `data_created`  DATETIME     NOT NULL              , ";
            szSql += " `data_creator`  INT          NOT NULL DEFAULT 0    , ";
            szSql += " `data_updated`  DATETIME     NOT NULL DEFAULT NOW(), ";
            szSql += " `data_updater`  INT          NOT NULL DEFAULT 0    , ";
            szSql += " PRIMARY KEY (`nidx`, `pcode`) ";
            szSql += " ) ";
            m_db.ExecuteNonQuery(szSql);

            szSql = " ALTER TABLE `event_x_product` ";
            szSql += " ADD CONSTRAINT `fk_event_x_product__nidx` FOREIGN KEY (`nidx`) REFERENCES `event_price` (`nidx`) ON UPDATE CASCADE ON DELETE CASCADE";
            m_db.ExecuteNonQuery(szSql);

            szSql = " ALTER TABLE `event_x_product` ";
            // Deleting a product_m row removes its event_x_product rows, and changing its code
            // updates them.
            szSql += " ADD CONSTRAINT `fk_event_x_product__pcode` FOREIGN KEY (`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
            m_db.ExecuteNonQuery(szSql);



            return true;
        }

        private bool Patch_v4()
        {
            string szSql = string.Empty;


            // Adds print_yn to sale_ord_m and buy_ord_m, with 0 as the default for rows inserted
            // without a value.
            szSql = " ALTER TABLE `sale_ord_m` ADD COLUMN `print_yn` BIT NOT NULL DEFAULT 0 ";
            m_db.ExecuteNonQuery(szSql);

            szSql = " ALTER TABLE `buy_ord_m` ADD COLUMN `print_yn` BIT NOT NULL DEFAULT 0 ";
            m_db.ExecuteNonQuery(szSql);


            
            return true;
        }

        private bool Patch_v5()
        {
            string szSql = string.Empty;

            // Builds four tables from the names and columns below: IP entries, MAC entries,
            // MAC-to-employee links, and per-employee start and end times; chw again supplies the
            // empty-string defaults.
            char chw = '\"';


            //-- IP 정책 관리
            szSql = " CREATE TABLE `security_ip` ( ";
            szSql += " `nidx`          AUTOINCREMENT, ";
            // VARCHAR(15) fits a dotted IPv4 address at its longest, 255.255.255.255.
            szSql += " `ipv4`          VARCHAR(15)  NOT NULL DEFAULT " + chw.ToString() + chw.ToString() + ", ";
            szSql += " `isuse`         BIT          NOT NULL DEFAULT 0 , ";
            szSql += " `memo`          VARCHAR(255) NOT NULL DEFAULT " + chw.ToString() + chw.ToString() + ", ";
            szSql += " `aprvucode`     INT          NOT NULL DEFAULT 0 , ";
            szSql += " `aprvdate`      DATETIME     NOT NULL           , ";
            szSql += " `data_created`  DATETIME     NOT NULL           , ";
            szSql += " `data_creator`  INT          NOT NULL DEFAULT 0 , ";
            szSql += " PRIMARY KEY (`nidx`) ";
            szSql += " ) ";
            m_db.ExecuteNonQuery(szSql);


            //-- Mac Address 정책 관리
            szSql = " CREATE TABLE `security_mac` ( ";
            // mac alone is the primary key, at most 12 characters, the length of a 48-bit MAC
            // written as hex digits without separators.
            szSql += " `mac`           VARCHAR(12)  NOT NULL DEFAULT " + chw.ToString() + chw.ToString() + ", ";
            szSql += " `pcname`        VARCHAR(255) NOT NULL DEFAULT " + chw.ToString() + chw.ToString() + ", ";
            szSql += " `isapproval`    BIT          NOT NULL DEFAULT 0 , ";
            szSql += " `aprvucode`     INT          NOT NULL DEFAULT 0 , ";
            szSql += " `aprvdate`      DATETIME     NOT NULL           , ";
            szSql += " `data_created`  DATETIME     NOT NULL           , ";
            szSql += " `data_creator`  INT          NOT NULL DEFAULT 0 , ";
            szSql += " PRIMARY KEY (`mac`) ";
            szSql += " ) ";
            m_db.ExecuteNonQuery(szSql);


            //-- EMP Mac Address 정책 관리
            szSql = " CREATE TABLE `securitymac_x_employees` ( ";
            // The composite key (mac, user_code) lets one MAC link to many employees and one
            // employee to many MACs, with each pair stored once.
            szSql += " `mac`           VARCHAR(12)  NOT NULL DEFAULT " + chw.ToString() + chw.ToString() + ", ";
            szSql += " `user_code`     INT          NOT NULL DEFAULT 0 , ";
            szSql += " `isapproval`    BIT          NOT NULL DEFAULT 0 , ";
            szSql += " `aprvucode`     INT          NOT NULL DEFAULT 0 , ";
            szSql += " `aprvdate`      DATETIME     NOT NULL           , ";
            szSql += " `memo`          VARCHAR(255) NOT NULL DEFAULT " + chw.ToString() + chw.ToString() + ", ";
            szSql += " `lastdate`      DATETIME     NOT NULL           , ";
            szSql += " `data_created`  DATETIME     NOT NULL           , ";
            szSql += " `data_creator`  INT          NOT NULL DEFAULT 0 , ";
            szSql += " PRIMARY KEY (`mac`, `user_code`) ";
            szSql += " ) ";
            m_db.ExecuteNonQuery(szSql);

            szSql = " ALTER TABLE `securitymac_x_employees` ";
            szSql += " ADD CONSTRAINT `fk_securitymac_x_employees__mac` FOREIGN KEY (`mac`) REFERENCES `security_mac` (`mac`) ON UPDATE CASCADE ON DELETE CASCADE";
            // Both constraints need security_mac and employees to exist already. They cascade, so
            // deleting a MAC or an employee removes its links.
            m_db.ExecuteNonQuery(szSql);

            szSql = " ALTER TABLE `securitymac_x_employees` ";
            szSql += " ADD CONSTRAINT `fk_securitymac_x_employees__user_code` FOREIGN KEY (`user_code`) REFERENCES `employees` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
            m_db.ExecuteNonQuery(szSql);


            //-- Emp 출퇴근 시간 정책 관리
            szSql = " CREATE TABLE `security_time` ( ";
            // user_code is the whole primary key, so each employee has at most one row here, and
            // both start and end pairs default to '00:00'.
            szSql += " `user_code`     INT          NOT NULL DEFAULT 0 , ";
            szSql += " `stime1`        TIME         NOT NULL DEFAULT '00:00' , ";
            szSql += " `etime1`        TIME         NOT NULL DEFAULT '00:00' , ";
            szSql += " `stime2`        TIME         NOT NULL DEFAULT '00:00' , ";
            szSql += " `etime2`        TIME         NOT NULL DEFAULT '00:00' , ";
            // isuse here is TINYINT, while the flags in the other tables of this method are BIT.
            szSql += " `isuse`         TINYINT      NOT NULL DEFAULT 0 , ";
            szSql += " `aprvucode`     INT          NOT NULL DEFAULT 0 , ";
            szSql += " `aprvdate`      DATETIME     NOT NULL , ";
            szSql += " `data_created`  DATETIME     NOT NULL , ";
            szSql += " `data_creator`  INT          NOT NULL DEFAULT 0 , ";
            szSql += " PRIMARY KEY (`user_code`) ";
            szSql += " ) ";
            m_db.ExecuteNonQuery(szSql);

            szSql = " ALTER TABLE `security_time` ";
            szSql += " ADD CONSTRAINT `fk_security_time__user_code` FOREIGN KEY (`user_code`) REFERENCES `employees` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
            // Ties each time row to an employee; deleting the employee deletes the row.
            m_db.ExecuteNonQuery(szSql);

            return true;
        }
        #endregion
    }
}
