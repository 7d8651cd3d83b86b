/*
 * Brings the shared database schema up to the version this build expects by running numbered patch
 * steps in order. CheckDBpatch is the entry point and must run first: it stores the connection and
 * this PC's name in the fields the other methods use. It then reads the current version and asks
 * the user to confirm. It also inspects the 'main_' marker row in db_version_history to detect a
 * patch left unfinished on this PC or on another one. DbPatchStart waits until no other connection
 * is open, writes that marker, and calls each Patch_vN paired with UpdateVerValue. CheckDBpatch
 * turns the marker into a normal history row only after every step succeeds. The static flags
 * IsAppUpgrading and IsPreAppUpgrading report the outcome of a refused or failed patch to callers.
 */
using System;
using System.Windows;
using WinForm = System.Windows.Forms;
using System.Windows.Controls;
using System.Windows.Resources;
using System.Data;
using MjLib;
using MjWpfForms;
using Microsoft.Win32;
using System.Web;
using System.Net.Mail;
using MjLib.DB;
using MjLib.Email;

namespace J3Main
{
    partial class AppDbPatch
    {
        // tinyint => 고정으로 해도 매용 가능
        private const string DB_DEFAULT_EMPTY = "''";
        private const string DB_TYPE_TINYINT = "TINYINT";
        private const string DB_TYPE_TINYINT1 = "TINYINT(1)";

        /// <summary>
        /// Set to true only when the database is newer than this build and the user answers Yes to
        /// the prompt; nothing in the code shown here resets it.
        /// </summary>
        public static bool  IsAppUpgrading;
        /// <summary>
        /// True unless the office close button skipped the update (then false): every other failed
        /// patch (a newer database, a cancel, another PC's marker, a failed step) keeps it true.
        /// </summary>
        public static bool  IsPreAppUpgrading = true;

        // 최종 버전 번호
        public const int    LAST_DB_VER_NO = 133;                   // '24.06.20 db정보 갱신
        /// <summary>
        /// Stored as ver_name in the marker row and shown in the prompts beside LAST_DB_VER_NO; the
        /// final history entry for the target version carries this name.
        /// </summary>
        private const string LAST_DB_VER_NAME = "26.11.25";         // '26.11.25 행사단가 추가

        /// <summary>
        /// Assigned in CheckDBpatch and used for every version query, marker write and Patch_vN
        /// statement. The connection-count check in DbPatchStart goes through GVar.Db instead.
        /// </summary>
        private MjLib.DB.Database m_db;
        /// <summary>
        /// Set in CheckDBpatch; it is written as worker_pc_name and compared with an existing
        /// marker row to tell this PC's unfinished run from another PC's.
        /// </summary>
        private string m_myPCName;
        /// <summary>
        /// Becomes true when the marker row already names this PC; DbPatchStart then reuses that
        /// marker instead of inserting a second one.
        /// </summary>
        private bool m_bReTryMode = false;

        /// <summary>
        /// Returns true only when the database ends at LAST_DB_VER_NO: it was already there, a
        /// recheck found it there, or all steps ran. Every prompt refusal, newer database, foreign
        /// marker or failed step returns false.
        /// </summary>
        public bool CheckDBpatch( MjLib.DB.Database _db )
        {
            // 1. SELECT - db_version.ver parse int
            // 2. > last version apply
            string sSql = string.Empty;
            int iVerValue = 0;
            string sVerName = string.Empty;
            bool bNeedToSysvarUpdate = false;
            string msg = string.Empty;

            // 버전 갱신
            GVar.DbVer = LAST_DB_VER_NO.ToString();

            // DB 연결
            m_db = _db;

            // 0. 발주서폼 패치
            OrderDevPatch();

            // 1. 자신의 PC 정보
            m_myPCName = MjLib.MyPC.GetMyComputerName();
            // Caps the name at 50 characters, so the stored worker_pc_name and the later equality
            // check use the same value; a 60-character name keeps its first 50.
            if( m_myPCName.Length > 50 )
                m_myPCName = m_myPCName.Substring(0, 50);

            // 2. db_version
            sSql = "SELECT a.ver, b.ver_name ";
            sSql += " FROM db_version a ";
            // The LEFT JOIN keeps the version row even when no history row matches its ver;
            // ver_name then comes back as DBNull and is shown as "(UNKNOWN)".
            sSql += " LEFT JOIN db_version_history b ON a.code = b.code AND a.ver = b.ver ";
            sSql += " WHERE a.code='main'";
            DataRow drVer = m_db.GetDataRow(sSql);
            // With no 'main' row in db_version there is no version to compare against, so the
            // method stops after a message.
            if( drVer == null) {
                MessageBox.Show(J3Main.Properties.Resources.Str06668);
                return false;
            } else {
                // Unboxing with (int) requires the ver column to come back as a 32-bit integer
                // value.
                iVerValue = (int)drVer["ver"];
                sVerName = (drVer["ver_name"] == DBNull.Value) ? "(UNKNOWN)" : drVer["ver_name"].ToString();
            }

            // Records the version found before any patch runs, while GVar.DbVer above already
            // holds the target version.
            GVar.DbCurVer = iVerValue.ToString();

            // Runs whenever the versions differ, including when the database is newer, because it
            // comes before the version branch.
            if (iVerValue != LAST_DB_VER_NO && GMod.IsRalnetiaOffice())
            {
                AddonRegisterWindow addonWindow = new AddonRegisterWindow();
                addonWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                addonWindow.ShowDialog();
            }

            // 3. DB patch
            if( iVerValue == LAST_DB_VER_NO )
                return true;
            else if( iVerValue > LAST_DB_VER_NO ) // 앱 버전이 DB 버전보다 낮은 경우
            {
                if( MsgBox.ShowYesNo( J3Main.Properties.Resources.Str06680 + "\n" +
                                        J3Main.Properties.Resources.Str06673+ "\n\n" +
                                        string.Format( J3Main.Properties.Resources.Str06679 + "\n", sVerName, iVerValue ) +
                                        string.Format( J3Main.Properties.Resources.Str06674 + "\n\n", LAST_DB_VER_NAME, LAST_DB_VER_NO ) + 
                                        J3Main.Properties.Resources.Str06670, J3Main.Properties.Resources.Str06669, false)
                                        == MessageBoxResult.Yes)
                {
                    IsAppUpgrading = true;
                }

                return false;
            }   

            msg = string.Empty;
            msg += string.Format(J3Main.Properties.Resources.Str08036, sVerName, iVerValue, LAST_DB_VER_NAME, LAST_DB_VER_NO);
            // Dialog type 0 is the confirmation prompt; its message carries the current name and
            // number and the target name and number.
            DbUpdateCurDialog dlg = new DbUpdateCurDialog(0);
            dlg.m_sMsg = msg;
            dlg.WindowStartupLocation = WindowStartupLocation.CenterScreen;

            // 사내 사무실인 경우 최소, 닫기 버튼 출력
            if (GMod.IsRalnetiaOffice())
            {
                // A single-border window gives the prompt a normal title bar, which is how the
                // close-button path checked below becomes reachable.
                dlg.WindowStyle = WindowStyle.SingleBorderWindow;
            }

            // ShowDialog returns a nullable bool; false and null are both treated as a refusal.
            bool? bCheck = dlg.ShowDialog();
            if (bCheck != true)
            {
                // Only when the office check in GMod holds and the dialog's close button was used
                // does IsPreAppUpgrading become false; every other refusal sets it true.
                if (GMod.IsRalnetiaOffice() && dlg.b_MjCloseBtn==true) //// 사내 사무실인 경우 닫기 클릭하면 업데이트 없이 DB 버전 현재로 인식하고 넘어가기
                {
                    IsPreAppUpgrading = false;
                } else
                {
                    IsPreAppUpgrading = true;
                }


                return false;
            }

            // 중간에 실패한 경우
            sSql = "SELECT worker_pc_name FROM db_version_history WHERE code='main_'";
            string sWorkerPC = m_db.ExecuteScalar(sSql);
            // The marker names this PC, so the run resumes in retry mode. db_version holds the
            // last completed step, so the run continues after it instead of starting over.
            if( sWorkerPC == m_myPCName ) {
                // 같은 PC에서 실패 -> 일단 회피해서 시도
                MessageBox.Show( "[DB업데이트] 중 비정상적으로 종료되었습니다." );
                m_bReTryMode = true;
                m_db.MsgLogWrite("[DB PATCH ERR] 비정상 종료후 재시도!");
            } else {
                // 다른 PC에서 실패 -> 그만 안내 및 종료
                if( sWorkerPC != string.Empty ) {
                    MessageBox.Show( string.Format( J3Main.Properties.Resources.Str07017, sWorkerPC ) );
                    return false;
                }

                // 중간에 실패한 게 아니라면, 현재 버전 다시 한번 체크
                sSql = "SELECT ver FROM db_version WHERE code='main'";
                // Re-reads the version after the dialog, because another PC may have finished the
                // patch in the meantime. The scalar is compared as text, so a current version of
                // 133 matches "133" and nothing is run.
                if( LAST_DB_VER_NO.ToString() == m_db.ExecuteScalar(sSql) )
                    return true;
            }

            // Passes the version read at the start, so only the steps numbered above it run.
            if (!DbPatchStart(iVerValue))
                return false;

            // ... code='main_'
            sSql = "UPDATE db_version_history SET code = 'main' WHERE code = 'main_'";
            m_db.ExecuteNonQuery(sSql);

            if( bNeedToSysvarUpdate )
                MessageBox.Show("프로그램이 종료됩니다. 재시작 해주세요.");

            return true;
        }

        // db_version.ver 갱신용 전역함수
        private bool UpdateVerValue(int _verValue) {
            // 버전업
            string sSql = "UPDATE db_version SET ver = " + _verValue.ToString() + " WHERE code = 'main'";
            m_db.ExecuteNonQuery(sSql);

            // '00.00.00' 버전업 항목으로 로깅
            if (_verValue < LAST_DB_VER_NO) {
                sSql = string.Format( "INSERT INTO db_version_history (code, ver, ver_name, worker_pc_name, data_created) VALUES ('{0}', {1}, '{2}', '{3}', {4})",
                    "main", _verValue, "00.00.00", m_db.AddSlashes(m_myPCName), "NOW()");
                m_db.ExecuteNonQuery( sSql );
            }

            return true;
        }

        /// <summary>
        /// First waits until no other connection is open or the user cancels, then writes the
        /// marker unless retrying. After that it runs every step above _curVer in ascending order
        /// and stops at the first one that returns false.
        /// </summary>
        private bool DbPatchStart(int _curVer){
            string sSql = string.Empty;
            string msg = string.Empty;
            bool bRecheck;
            // The loop repeats the connection check each time the user confirms the warning, until
            // at most one connection is counted or the user cancels.
            do
            {
                bRecheck = false;

                // 커넥션 수 체크 (OWNER = mj 에서는 모르는 척 해준다.)
                if (GVar.Db.DbUser != "mj")
                {
                    int connCount = GVar.Db.GetConnectUsersCount(0, true);
                    // A count above 1 is treated as connections other than this one, so the user
                    // is shown who is connected.
                    if (connCount > 1)
                    { // 현재 PC 외에 다른 PC가 접속돼 있는 경우
                        string sSql2 = string.Empty;
                        sSql2 += "SELECT `id`, `Host`, `Command`, `Time`";
                        sSql2 += " FROM information_schema.`PROCESSLIST`";
                        // Lists the processes of this database and user, leaving out killed ones.
                        // PROCESSLIST reports Host as host:port, so the two LIKE patterns drop
                        // connections whose host part equals either office constant in GVar.
                        sSql2 += " WHERE `DB` = '" + GVar.Db.AddSlashes(GVar.Db.DbName) + "'";
                        sSql2 += " AND `USER` = '" + GVar.Db.AddSlashes(GVar.Db.DbUser) + "'";
                        sSql2 += " AND `COMMAND` <> 'Killed'";
                        sSql2 += " AND `HOST` NOT LIKE ('" + GVar.DAEGU_OFFICE + ":%%')";
                        sSql2 += " AND `HOST` NOT LIKE ('" + GVar.SEOUL_OFFICE + ":%%')";
                        DataTable table = GVar.Db.GetDataTable(sSql2, true);
                        GVar.Db.CreateTablePrimaryKey(table, "id");
                        // These columns start as DBNull and are filled below from connection_list
                        // for each process that has a matching entry.
                        table.Columns.Add("login_dttm", typeof(DateTime));
                        table.Columns.Add("user_id", typeof(string));
                        table.Columns.Add("user_name", typeof(string));
                        table.Columns.Add("pc_name", typeof(string));
                        table.Columns.Add("pc_mac", typeof(string));
                        sSql2 = string.Empty;
                        sSql2 += "SELECT c.conn_id, u.login_id AS user_id, u.name AS user_name, c.login_dttm, c.pc_mac, c.pc_ip, c.pc_name";
                        sSql2 += " FROM connection_list c";
                        sSql2 += " INNER JOIN employees u ON c.emp_code = u.code";
                        DataTable addtable = GVar.Db.GetDataTable(sSql2, true);
                        if (addtable != null && addtable.Rows.Count > 0)
                        {
                            foreach (DataRow tr in table.Rows)
                            {
                                // Process ids are matched against connection_list.conn_id; when
                                // several rows share an id, the last one returned supplies the
                                // values.
                                DataRow[] rows = addtable.Select(string.Format("conn_id = {0}", tr["id"]));
                                if (rows != null && rows.Length > 0)
                                {
                                    tr["login_dttm"] = rows[rows.Length - 1]["login_dttm"];
                                    tr["user_id"] = rows[rows.Length - 1]["user_id"];
                                    tr["user_name"] = rows[rows.Length - 1]["user_name"];
                                    tr["pc_name"] = rows[rows.Length - 1]["pc_name"];
                                    tr["pc_mac"] = rows[rows.Length - 1]["pc_mac"];
                                }
                            }
                        }
                        // Processes without a match keep DBNull in the added columns, so their
                        // name and user parts print as empty text beside the host.
                        msg = string.Empty;
                        msg += string.Format(J3Main.Properties.Resources.Str08037, connCount) + "\n\n";
                        msg += "----------------------------\n";
                        msg += J3Main.Properties.Resources.Str14088 + "\n";
                        foreach (DataRow tr in table.Rows)
                        {
                            msg += string.Format("{0} ({1}) - {2} ({3})\n", tr["pc_name"], tr["Host"], tr["user_name"], tr["user_id"]);
                        }
                        msg += "----------------------------\n";
                        DbUpdateCurDialog dlg1 = new DbUpdateCurDialog(1);
                        dlg1.m_sMsg = msg;
                        dlg1.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                        // Dialog type 1 is the connection warning; cancelling it ends the patch
                        // before any marker or schema change is written.
                        bool? bCheck1 = dlg1.ShowDialog();
                        if (bCheck1 != true)
                        {
                            IsPreAppUpgrading = true;
                            return false;
                        }

                        // 접속 현황 다시 확인
                        bRecheck = true;
                    }
                }
            } while (bRecheck);

            // In retry mode the marker from the interrupted run is already present, so no new row
            // is inserted.
            if (!m_bReTryMode)
            {
                // ... code='main_'
                sSql = string.Format( "INSERT INTO db_version_history (code, ver, ver_name, worker_pc_name, data_created) VALUES ('{0}', {1}, '{2}', '{3}', {4})",
                    "main_", LAST_DB_VER_NO, LAST_DB_VER_NAME, m_db.AddSlashes(m_myPCName), "NOW()");

                // 확정 시점 이후에는 롤백하지 않으므로 트랜잭션을 사용하지 않는다.
                if( m_db.ExecuteNonQuery( sSql ) <= 0 ) {
                    MessageBox.Show( J3Main.Properties.Resources.Str06672 );
                    return false;
                }
            }

            // Each block runs step N and records N only when the starting version is below N.
            // Starting at 131 skips every block up to 132, then runs Patch_v132 and
            // UpdateVerValue(132), then Patch_v133 with LAST_DB_VER_NO. A step returning false
            // ends the method with db_version at the last completed step.
            if (_curVer < 2)
            {
                if (!Patch_v2() || !UpdateVerValue(2))
                    return false;
            }

            if (_curVer < 3)
            {
                if (!Patch_v3() || !UpdateVerValue(3))
                    return false;
            }

            if (_curVer < 4)
            {
                if (!Patch_v4() || !UpdateVerValue(4))
                    return false;
            }

            if (_curVer < 5)
            {
                if (!Patch_v5() || !UpdateVerValue(5))
                    return false;

            }

            if (_curVer < 6)
            {
                if (!Patch_v6() || !UpdateVerValue(6))
                    return false;
            }

            if (_curVer < 7)
            {
                if (!Patch_v7() || !UpdateVerValue(7))
                    return false;
            }

            if (_curVer < 8)
            {
                if (!Patch_v8() || !UpdateVerValue(8))
                    return false;
            }

            if (_curVer < 9)
            {
                if (!Patch_v9() || !UpdateVerValue(9))
                    return false;
            }

            if (_curVer < 10)
            {
                if (!Patch_v10() || !UpdateVerValue(10))
                    return false;
            }

            if (_curVer < 11)
            {
                if (!Patch_v11() || !UpdateVerValue(11))
                    return false;
            }

            if (_curVer < 12)
            {
                if (!Patch_v12() || !UpdateVerValue(12))
                    return false;
            }

            if (_curVer < 13)
            {
                if (!Patch_v13() || !UpdateVerValue(13))
                    return false;
            }

            if (_curVer < 14)
            {
                if (!Patch_v14() || !UpdateVerValue(14))
                    return false;
            }

            if (_curVer < 15)
            {
                if (!Patch_v15() || !UpdateVerValue(15))
                    return false;
            }

            if (_curVer < 16)
            {
                if (!Patch_v16() || !UpdateVerValue(16))
                    return false;
            }

            if (_curVer < 17)
            {
                if (!Patch_v17() || !UpdateVerValue(17))
                    return false;
            }

            if(_curVer < 18)
            {
                if (!Patch_v18() || !UpdateVerValue(18))
                    return false;
            }

            if (_curVer < 19)
            {
                if (!Patch_v19() || !UpdateVerValue(19))
                    return false;
            }

            if (_curVer < 20)
            {
                if (!Patch_v20() || !UpdateVerValue(20))
                    return false;
            }

            if (_curVer < 21)
            {
                if (!Patch_v21() || !UpdateVerValue(21))
                    return false;
            }

            if (_curVer < 22)
            {
                if (!Patch_v22() || !UpdateVerValue(22))
                    return false;
            }

            if (_curVer < 23)
            {
                if (!Patch_v23() || !UpdateVerValue(23))
                    return false;
            }
            // The blocks continue in strict ascending order because each step may rely on the
            // schema left by the steps before it.
            if (_curVer < 24)
            {
                if (!Patch_v24() || !UpdateVerValue(24))
                    return false;
            }

            if (_curVer < 25)
            {
                if (!Patch_v25() || !UpdateVerValue(25))
                    return false;
            }
            if (_curVer < 26)
            {
                if (!Patch_v26() || !UpdateVerValue(26))
                    return false;
            }
            if (_curVer < 27)
            {
                if (!Patch_v27() || !UpdateVerValue(27))
                    return false;
            }
            if (_curVer < 28)
            {
                if (!Patch_v28() || !UpdateVerValue(28))
                    return false;
            }
            if (_curVer < 29)
            {
                if (!Patch_v29() || !UpdateVerValue(29))
                    return false;
            }
            if (_curVer < 30)
            {
                if (!Patch_v30() || !UpdateVerValue(30))
                    return false;
            }
            if (_curVer < 31)
            {
                if (!Patch_v31() || !UpdateVerValue(31))
                    return false;
            }
            if (_curVer < 32)
            {
                if (!Patch_v32() || !UpdateVerValue(32))
                    return false;
            }
            if (_curVer < 33)
            {
                if (!Patch_v33() || !UpdateVerValue(33))
                    return false;
            }
            if (_curVer < 34)
            {
                if (!Patch_v34() || !UpdateVerValue(34))
                    return false;
            }
            if (_curVer < 35)
            {
                if (!Patch_v35() || !UpdateVerValue(35))
                    return false;
            }
            if (_curVer < 36)
            {
                if (!Patch_v36() || !UpdateVerValue(36))
                    return false;
            }
            if (_curVer < 37)
            {
                if (!Patch_v37() || !UpdateVerValue(37))
                    return false;
            }
            if (_curVer < 38)
            {
                if (!Patch_v38() || !UpdateVerValue(38))
                    return false;
            }
            if (_curVer < 39)
            {
                if (!Patch_v39() || !UpdateVerValue(39))
                    return false;
            }
            if (_curVer < 40)
            {
                if (!Patch_v40() || !UpdateVerValue(40))
                    return false;
            }
            if (_curVer < 41)
            {
                if (!Patch_v41() || !UpdateVerValue(41))
                    return false;
            }
            if (_curVer < 42)
            {
                if (!Patch_v42() || !UpdateVerValue(42))
                    return false;
            }
            if (_curVer < 43)
            {
                if (!Patch_v43() || !UpdateVerValue(43))
                    return false;
            }
            if (_curVer < 44)
            {
                if (!Patch_v44() || !UpdateVerValue(44))
                    return false;
            }
            if (_curVer < 45)
            {
                if (!Patch_v45() || !UpdateVerValue(45))
                    return false;
            }
            if (_curVer < 46)
            {
                if (!Patch_v46() || !UpdateVerValue(46))
                    return false;
            }
            if (_curVer < 47)
            {
                if (!Patch_v47() || !UpdateVerValue(47))
                    return false;
            }
            if (_curVer < 48)
            {
                if (!Patch_v48() || !UpdateVerValue(48))
                    return false;
            }
            if (_curVer < 49)
            {
                if (!Patch_v49() || !UpdateVerValue(49))
                    return false;
            }
            if (_curVer < 50)
            {
                if (!Patch_v50() || !UpdateVerValue(50))
                    return false;
            }
            if (_curVer < 51)
            {
                if (!Patch_v51() || !UpdateVerValue(51))
                    return false;
            }
            if (_curVer < 52)
            {
                if (!Patch_v52() || !UpdateVerValue(52))
                    return false;
            }
            if (_curVer < 53)
            {
                if (!Patch_v53() || !UpdateVerValue(53))
                    return false;
            }
            if (_curVer < 54)
            {
                if (!Patch_v54() || !UpdateVerValue(54))
                    return false;
            }
            if (_curVer < 55)
            {
                if (!Patch_v55() || !UpdateVerValue(55))
                    return false;
            }
            if (_curVer < 56)
            {
                if (!Patch_v56() || !UpdateVerValue(56))
                    return false;
            }
            if (_curVer < 57)
            {
                if (!Patch_v57() || !UpdateVerValue(57))
                    return false;
            }
            if (_curVer < 58)
            {
                if (!Patch_v58() || !UpdateVerValue(58))
                    return false;
            }
            if (_curVer < 59)
            {
                if (!Patch_v59() || !UpdateVerValue(59))
                    return false;
            }
            if (_curVer < 60)
            {
                if (!Patch_v60() || !UpdateVerValue(60))
                    return false;
            }
            if (_curVer < 61)
            {
                if (!Patch_v61() || !UpdateVerValue(61))
                    return false;
            }
            if (_curVer < 62)
            {
                if (!Patch_v62() || !UpdateVerValue(62))
                    return false;
            }
            if (_curVer < 63)
            {
                if (!Patch_v63() || !UpdateVerValue(63))
                    return false;
            }
            if (_curVer < 64)
            {
                if (!Patch_v64() || !UpdateVerValue(64))
                    return false;
            }
            if (_curVer < 65)
            {
                if (!Patch_v65() || !UpdateVerValue(65))
                    return false;
            }
            if (_curVer < 66)
            {
                if (!Patch_v66() || !UpdateVerValue(66))
                    return false;
            }
            if (_curVer < 67)
            {
                if (!Patch_v67() || !UpdateVerValue(67))
                    return false;
            }
            if (_curVer < 68)
            {
                if (!Patch_v68() || !UpdateVerValue(68))
                    return false;
            }
            if (_curVer < 69)
            {
                if (!Patch_v69() || !UpdateVerValue(69))
                    return false;
            }
            if (_curVer < 70)
            {
                if (!Patch_v70() || !UpdateVerValue(70))
                    return false;
            }
            if (_curVer < 71)
            {
                if (!Patch_v71() || !UpdateVerValue(71))
                    return false;
            }
            if (_curVer < 72)
            {
                if (!Patch_v72() || !UpdateVerValue(72))
                    return false;
            }
            if (_curVer < 73)
            {
                if (!Patch_v73() || !UpdateVerValue(73))
                    return false;
            }
            if (_curVer < 74)
            {
                if (!Patch_v74() || !UpdateVerValue(74))
                    return false;
            }
            if (_curVer < 75)
            {
                if (!Patch_v75() || !UpdateVerValue(75))
                    return false;
            }
            if (_curVer < 76)
            {
                if (!Patch_v76() || !UpdateVerValue(76))
                    return false;
            }
            if (_curVer < 77)
            {
                if (!Patch_v77() || !UpdateVerValue(77))
                    return false;
            }
            if (_curVer < 78)
            {
                if (!Patch_v78() || !UpdateVerValue(78))
                    return false;
            }
            if (_curVer < 79)
            {
                if (!Patch_v79() || !UpdateVerValue(79))
                    return false;
            }
            if (_curVer < 80)
            {
                if (!Patch_v80() || !UpdateVerValue(80))
                    return false;
            }
            if (_curVer < 81)
            {
                if (!Patch_v81() || !UpdateVerValue(81))
                    return false;
            }
            if (_curVer < 82)
            {
                if (!Patch_v82() || !UpdateVerValue(82))
                    return false;
            }
            if (_curVer < 83)
            {
                if (!Patch_v83() || !UpdateVerValue(83))
                    return false;
            }
            if (_curVer < 84)
            {
                if (!Patch_v84() || !UpdateVerValue(84))
                    return false;
            }
            if (_curVer < 85)
            {
                if (!Patch_v85() || !UpdateVerValue(85))
                    return false;
            }
            if (_curVer < 86)
            {
                if (!Patch_v86() || !UpdateVerValue(86))
                    return false;
            }
            if (_curVer < 87)
            {
                if (!Patch_v87() || !UpdateVerValue(87))
                    return false;
            }
            if (_curVer < 88)
            {
                if (!Patch_v88() || !UpdateVerValue(88))
                    return false;
            }
            if (_curVer < 89)
            {
                if (!Patch_v89() || !UpdateVerValue(89))
                    return false;
            }
            if (_curVer < 90)
            {
                if (!Patch_v90() || !UpdateVerValue(90))
                    return false;
            }
            if (_curVer < 91)
            {
                if (!Patch_v91() || !UpdateVerValue(91))
                    return false;
            }
            if (_curVer < 92)
            {
                if (!Patch_v92() || !UpdateVerValue(92))
                    return false;
            }
            if (_curVer < 93)
            {
                if (!Patch_v93() || !UpdateVerValue(93))
                    return false;
            }
            if (_curVer < 94)
            {
                if (!Patch_v94() || !UpdateVerValue(94))
                    return false;
            }
            if (_curVer < 95)
            {
                if (!Patch_v95() || !UpdateVerValue(95))
                    return false;
            }
            if (_curVer < 96)
            {
                if (!Patch_v96() || !UpdateVerValue(96))
                    return false;
            }
            if (_curVer < 97)
            {
                if (!Patch_v97() || !UpdateVerValue(97))
                    return false;
            }
            if (_curVer < 98)
            {
                if (!Patch_v98() || !UpdateVerValue(98))
                    return false;
            }
            if (_curVer < 99)
            {
                if (!Patch_v99() || !UpdateVerValue(99))
                    return false;
            }
            if (_curVer < 100)
            {
                if (!Patch_v100() || !UpdateVerValue(100))
                    return false;
            }
            if (_curVer < 101)
            {
                if (!Patch_v101() || !UpdateVerValue(101))
                    return false;
            }
            if (_curVer < 102)
            {
                if (!Patch_v102() || !UpdateVerValue(102))
                    return false;
            }
            if (_curVer < 103)
            {
                if (!Patch_v103() || !UpdateVerValue(103))
                    return false;
            }
            if (_curVer < 104)
            {
                if (!Patch_v104() || !UpdateVerValue(104))
                    return false;
            }
            if (_curVer < 105)
            {
                if (!Patch_v105() || !UpdateVerValue(105))
                    return false;
            }
            if (_curVer < 106)
            {
                if (!Patch_v106() || !UpdateVerValue(106))
                    return false;
            }
            if (_curVer < 107)
            {
                if (!Patch_v107() || !UpdateVerValue(107))
                    return false;
            }
            if (_curVer < 108)
            {
                if (!Patch_v108() || !UpdateVerValue(108))
                    return false;
            }
            if (_curVer < 109)
            {
                if (!Patch_v109() || !UpdateVerValue(109))
                    return false;
            }
            if (_curVer < 110)
            {
                if (!Patch_v110() || !UpdateVerValue(110))
                    return false;
            }
            if (_curVer < 111)
            {
                if (!Patch_v111() || !UpdateVerValue(111))
                    return false;
            }
            if (_curVer < 112)
            {
                if (!Patch_v112() || !UpdateVerValue(112))
                    return false;
            }
            if (_curVer < 113)
            {
                if (!Patch_v113() || !UpdateVerValue(113))
                    return false;
            }
            if (_curVer < 114)
            {
                if (!Patch_v114() || !UpdateVerValue(114))
                    return false;
            }
            if (_curVer < 115)
            {
                if (!Patch_v115() || !UpdateVerValue(115))
                    return false;
            }
            if (_curVer < 116)
            {
                if (!Patch_v116() || !UpdateVerValue(116))
                    return false;
            }
            if (_curVer < 117)
            {
                if (!Patch_v117() || !UpdateVerValue(117))
                    return false;
            }
            if (_curVer < 118)
            {
                if (!Patch_v118() || !UpdateVerValue(118))
                    return false;
            }
            if (_curVer < 119)
            {
                if (!Patch_v119() || !UpdateVerValue(119))
                    return false;
            }
            if (_curVer < 120)
            {
                if (!Patch_v120() || !UpdateVerValue(120))
                    return false;
            }
            if (_curVer < 121)
            {
                if (!Patch_v121() || !UpdateVerValue(121))
                    return false;
            }
            if (_curVer < 122)
            {
                if (!Patch_v122() || !UpdateVerValue(122))
                    return false;
            }
            if (_curVer < 123)
            {
                if (!Patch_v123() || !UpdateVerValue(123))
                    return false;
            }
            if (_curVer < 124)
            {
                if (!Patch_v124() || !UpdateVerValue(124))
                    return false;
            }
            if (_curVer < 125)
            {
                if (!Patch_v125() || !UpdateVerValue(125))
                    return false;
            }
            if (_curVer < 126)
            {
                if (!Patch_v126() || !UpdateVerValue(126))
                    return false;
            }
            if (_curVer < 127)
            {
                if (!Patch_v127() || !UpdateVerValue(127))
                    return false;
            }
            if (_curVer < 128)
            {
                if (!Patch_v128() || !UpdateVerValue(128))
                    return false;
            }
            if (_curVer < 129)
            {
                if (!Patch_v129() || !UpdateVerValue(129))
                    return false;
            }
            if (_curVer < 130)
            {
                if (!Patch_v130() || !UpdateVerValue(130))
                    return false;
            }
            if (_curVer < 131)
            {
                if (!Patch_v131() || !UpdateVerValue(131))
                    return false;
            }
            if (_curVer < 132)
            {
                if (!Patch_v132() || !UpdateVerValue(132))
                    return false;
            }
            // This block compares against LAST_DB_VER_NO instead of a literal and records that
            // constant. With the constant at 133 it matches the numbering of the blocks above, and
            // completing it brings the database to the target version.
            if (_curVer < LAST_DB_VER_NO)
            {
                if (!Patch_v133() || !UpdateVerValue(LAST_DB_VER_NO))
                    return false;
            }

            // Reaching this point means every step needed from _curVer has run; the marker is
            // still in place until CheckDBpatch renames it.
            return true;
        }

        // `sale_tax_m`.`immd_yn`, `buy_tax_m`.`immd_yn` 
        private bool Patch_v2()
        {
            string sSql = string.Empty;

            // `sale_tax_m`.`immd_yn` 
            sSql = " ALTER TABLE `sale_tax_m` CHANGE COLUMN `immd_yn` `immd_yn` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '임의발행여부[CAT:10]{0:일반, 1:임의, 2:입금}' AFTER `bookno2`";
            // The ExecuteNonQuery results are not inspected, so this step returns true once both
            // statements have been issued.
            m_db.ExecuteNonQuery(sSql);
            sSql = " ALTER TABLE `buy_tax_m` CHANGE COLUMN `immd_yn` `immd_yn` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '임의발행여부[CAT:10]{0:일반, 1:임의, 2:출금(사용안함)}' AFTER `ocode`";
            m_db.ExecuteNonQuery(sSql);

            return true;
        }

        // 행사 단가 테이블 추가
        private bool Patch_v3() {
            string sSql = string.Empty;

            // `event_price`
            sSql = " CREATE TABLE `event_price` ( " +
" `nidx`          INT          NOT NULL AUTO_INCREMENT COMMENT '자동번호', " +
" `ocode`         INT          NOT NULL DEFAULT '1'    COMMENT '사업장코드', " +
" `name`          VARCHAR(100) NOT NULL DEFAULT ''     COMMENT '행사명', " +
" `start_date`    DATE             NULL DEFAULT NULL   COMMENT '시작 일자', " +
" `end_date`      DATE             NULL DEFAULT NULL   COMMENT '종료 일자', " +
" `e_base_price`  TINYINT(4)   NOT NULL DEFAULT '0'    COMMENT '기본가 구분{0:매입단가, 1:매출단가, 2:기준단가}', " +
" `e_type`        TINYINT(4)   NOT NULL DEFAULT '0'    COMMENT '이벤트 구분{0:직접, 1:기본가+, 2:기본가%}', " +
" `e_price`       DOUBLE       NOT NULL DEFAULT '0'    COMMENT '적용값', " +
" `remarks`       VARCHAR(100) NOT NULL DEFAULT ''     COMMENT '비고', " +
" `hidden`        TINYINT(1)   NOT NULL DEFAULT '0'    COMMENT '자료종결', " +
" `data_created`  DATETIME     NOT NULL                COMMENT '자료등록일시', " +
" `data_creator`  INT          NOT NULL DEFAULT '0'    COMMENT '자료등록자', " +
" `data_updated`  TIMESTAMP    NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시', " +
" `data_updater`  INT          NOT NULL DEFAULT '0'    COMMENT '자료수정자', " +
" PRIMARY KEY (`nidx`), " +
" CONSTRAINT `fk_event_price__ocode` FOREIGN KEY (`ocode`) REFERENCES `offices` (`code`) ON UPDATE CASCADE ON DELETE CASCADE " +
") ENGINE=InnoDB CHARSET=utf8 COMMENT='행사 단가'"; 
            // The foreign key on ocode cascades, so updating or deleting an offices row updates or
            // deletes the event_price rows that point to it.
            m_db.ExecuteNonQuery(sSql);


            // `event_x_customer`
            sSql = " CREATE TABLE `event_x_customer` ( " +
" `nidx`          INT          NOT NULL                COMMENT '행사코드', " +
" `ccode`         INT          NOT NULL                COMMENT '거래처코드', " +
" `data_created`  DATETIME     NOT NULL                COMMENT '자료등록일시', " +
" `data_creator`  INT          NOT NULL DEFAULT '0'    COMMENT '자료등록자', " +
" PRIMARY KEY (`nidx`, `ccode`), " +
" CONSTRAINT `fk_event_x_customer__nidx` FOREIGN KEY (`nidx`) REFERENCES `event_price` (`nidx`) ON UPDATE CASCADE ON DELETE CASCADE, " +
" CONSTRAINT `fk_event_x_customer__ccode` FOREIGN KEY (`ccode`) REFERENCES `customers` (`code`) ON UPDATE CASCADE ON DELETE CASCADE " +
") ENGINE=InnoDB CHARSET=utf8 COMMENT='행사별 거래처지정'";
            m_db.ExecuteNonQuery(sSql);


            // `event_x_product`
            sSql = " CREATE TABLE `event_x_product` ( " +
" `nidx`          INT          NOT NULL                COMMENT '행사코드', " +
" `pcode`         INT          NOT NULL                COMMENT '상품코드', " +
" `price`         DOUBLE       NOT NULL DEFAULT '0'    COMMENT '이벤트적용가', " +
" `data_created`  DATETIME     NOT NULL                COMMENT '자료등록일시', " +
" `data_creator`  INT          NOT NULL DEFAULT '0'    COMMENT '자료등록자', " +
" `data_updated`  TIMESTAMP    NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시', " +
" `data_updater`  INT          NOT NULL DEFAULT '0'    COMMENT '자료수정자', " +
" PRIMARY KEY (`nidx`, `pcode`), " +
" CONSTRAINT `fk_event_x_product__nidx` FOREIGN KEY (`nidx`) REFERENCES `event_price` (`nidx`) ON UPDATE CASCADE ON DELETE CASCADE, " +
" CONSTRAINT `fk_event_x_product__pcode` FOREIGN KEY (`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE CASCADE " +
") ENGINE=InnoDB CHARSET=utf8 COMMENT='행사별 상품지정'";
            m_db.ExecuteNonQuery(sSql);


            // The statement results are not inspected here either; the step reports success once
            // all three tables have been requested.
            return true;
        }

        // 수발주 발행 여부 컬럼 추가
        private bool Patch_v4() {
            string sSql = string.Empty;

            // `sale_ord_m`.`print_yn`, `buy_ord_m`.`print_yn`
            sSql = " ALTER TABLE `sale_ord_m` ADD COLUMN `print_yn` TINYINT(1) NOT NULL DEFAULT '0' COMMENT '수발주 발행 여부{0:미발행, 1:발행}'";
            m_db.ExecuteNonQuery(sSql);
            sSql = " ALTER TABLE `buy_ord_m` ADD COLUMN `print_yn` TINYINT(1) NOT NULL DEFAULT '0' COMMENT '수발주 발행 여부{0:미발행, 1:발행}'";
            m_db.ExecuteNonQuery(sSql);

            return true;
        }
    }
}
