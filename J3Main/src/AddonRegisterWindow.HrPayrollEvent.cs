/*
 * Installs and checks the MySQL objects behind payroll attendance clean-up for the add-on
 * registration window. CreateHrPayrollFinalizeEvent replaces a scheduled server event that calls
 * sp_hr_finalize_pending_attendance every five minutes under a named lock.
 * ValidateHrPayrollRoutinesAndEvent confirms through information_schema that this event and seven
 * procedures exist in the current schema, and reports any gaps in one dialog.
 * WarnIfHrPayrollEventSchedulerDisabled reads the global scheduler flag, because the event never
 * fires while it is off. SeedHrPayrollOfficeDefaults inserts a default work type, eight leave
 * types and a payroll period setting for each visible office, skipping rows already present.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using MjLib;
using MjWpfControls;

namespace J3Main
{
    public partial class AddonRegisterWindow : Window
    {
        /// <summary>
        /// Returns true unconditionally once both statements have been issued, so the result does
        /// not confirm that the event exists; ValidateHrPayrollRoutinesAndEvent checks that against
        /// information_schema.
        /// </summary>
        private bool CreateHrPayrollFinalizeEvent()
        {
            string sql = string.Empty;

            // CREATE EVENT without IF NOT EXISTS fails on an existing event, so dropping first
            // lets this run repeatedly and always replace the definition.
            GVar.Db.ExecuteNonQuery("DROP EVENT IF EXISTS `ev_hr_finalize_pending_attendance`");

            sql = string.Empty;
            // The BEGIN...END body goes to the server as one statement string, so no client-side
            // delimiter change is involved. ON COMPLETION PRESERVE keeps the event definition on
            // the server instead of letting it be dropped when it completes.
            sql += "CREATE EVENT `ev_hr_finalize_pending_attendance` ON SCHEDULE EVERY 5 MINUTE STARTS '2026-07-13 10:18:12' ON COMPLETION PRESERVE ENABLE COMMENT '미퇴근 및 조퇴의심 자료 5분 주기 자동정리' DO BEGIN\r\n";
            sql += "    /* 이전 실행이 끝나지 않은 경우 이번 실행은 건너뛴다. */\r\n";
            // With a timeout of 0, GET_LOCK returns 1 only if the named lock is free at that
            // moment and returns 0 immediately otherwise. Overlapping runs therefore skip instead
            // of queueing behind each other.
            sql += "    IF GET_LOCK('hr_finalize_pending_attendance_event_lock', 0) = 1 THEN\r\n";
            sql += "        CALL sp_hr_finalize_pending_attendance(15);\r\n";
            // Releasing the name here lets the next five-minute run acquire it.
            sql += "        DO RELEASE_LOCK('hr_finalize_pending_attendance_event_lock');\r\n";
            sql += "    END IF;\r\n";
            sql += "END\r\n";

            GVar.Db.ExecuteNonQuery(sql);

            return true;
        }

        /// <summary>
        /// Runs one COUNT(*) query per procedure against ROUTINES, plus one against EVENTS, all
        /// scoped to DATABASE(). It collects every missing name and shows them together in a single
        /// message box, returning false if anything is missing and true otherwise.
        /// </summary>
        private bool ValidateHrPayrollRoutinesAndEvent()
        {
            string[] requiredProcedures = new string[]
            {
                "sp_hr_apply_check_out",
                "sp_hr_auto_check_in",
                "sp_hr_auto_check_out",
                "sp_hr_connection_start",
                "sp_hr_finalize_pending_attendance",
                "sp_hr_heartbeat",
                "sp_hr_record_program_close"
            };

            List<string> missingItems = new List<string>();

            foreach (string procedureName in requiredProcedures)
            {
                string sql = "SELECT COUNT(*) FROM information_schema.ROUTINES ";
                sql += "WHERE ROUTINE_SCHEMA = DATABASE() ";
                sql += "AND ROUTINE_TYPE = 'PROCEDURE' ";
                // Doubling single quotes keeps each name a well-formed SQL string literal.
                sql += "AND ROUTINE_NAME = '" + procedureName.Replace("'", "''") + "'";

                object result = GVar.Db.ExecuteScalar(sql, false);
                // A null or DBNull scalar counts as zero, so the object is treated as missing.
                int count = result == null || result == DBNull.Value ? 0 : Convert.ToInt32(result);

                if (count == 0)
                {
                    missingItems.Add("PROCEDURE " + procedureName);
                }
            }

            {
                string sql = "SELECT COUNT(*) FROM information_schema.EVENTS ";
                sql += "WHERE EVENT_SCHEMA = DATABASE() ";
                sql += "AND EVENT_NAME = 'ev_hr_finalize_pending_attendance'";

                object result = GVar.Db.ExecuteScalar(sql, false);
                int count = result == null || result == DBNull.Value ? 0 : Convert.ToInt32(result);

                if (count == 0)
                {
                    missingItems.Add("EVENT ev_hr_finalize_pending_attendance");
                }
            }

            // Example: if only sp_hr_heartbeat and the event are absent, the dialog lists
            // "PROCEDURE sp_hr_heartbeat" and "EVENT ev_hr_finalize_pending_attendance" on
            // separate " - " lines, and the method returns false.
            if (missingItems.Count > 0)
            {
                MessageBox.Show(
                    "급여관리 프로시저/이벤트 생성에 실패했습니다.\n\n" +
                    "누락 객체:\n - " + string.Join("\n - ", missingItems.ToArray()) + "\n\n" +
                    "DB 계정의 CREATE ROUTINE, ALTER ROUTINE, EVENT 권한을 확인해 주세요.\n" +
                    "추가기능 등록번호는 저장하지 않습니다.",
                    "급여관리 DB 생성 오류");

                return false;
            }

            return true;
        }

        /// <summary>
        /// Only warns and never fails. The event runs only while the global event_scheduler reads
        /// ON, compared case-insensitively. OFF, DISABLED or an unreadable value all show the
        /// dialog, and an empty value is displayed as the placeholder text.
        /// </summary>
        private void WarnIfHrPayrollEventSchedulerDisabled()
        {
            object result = GVar.Db.ExecuteScalar("SELECT @@GLOBAL.event_scheduler", false);
            string schedulerStatus = result == null || result == DBNull.Value ? string.Empty : Convert.ToString(result);

            if (!string.Equals(schedulerStatus, "ON", StringComparison.OrdinalIgnoreCase))
            {
                MessageBox.Show(
                    "급여관리 이벤트는 생성되었지만 MySQL event_scheduler가 켜져 있지 않습니다.\n\n" +
                    "현재값: " + (string.IsNullOrWhiteSpace(schedulerStatus) ? "(확인 불가)" : schedulerStatus) + "\n\n" +
                    "서버 관리자에게 아래 설정을 요청해 주세요.\n" +
                    "SET GLOBAL event_scheduler = ON;\n\n" +
                    "event_scheduler가 OFF이면 미퇴근 자동정리 이벤트가 실행되지 않습니다.",
                    "급여관리 이벤트 실행 안내");
            }
        }

        /// <summary>
        /// Each insert is a SELECT over visible offices, where a NULL hidden value counts as
        /// visible, guarded by NOT EXISTS on office code and name, so rerunning adds only the
        /// missing rows. Example: with three visible offices where one already has the default work
        /// type, the first insert adds two rows.
        /// </summary>
        private void SeedHrPayrollOfficeDefaults()
        {
            string sql = string.Empty;

            sql = "INSERT INTO `hr_work_type` ";
            sql += "(`ocode`, `work_type_name`, `start_time`, `end_time`, `break_start_time`, `break_end_time`, `break_minutes`, `standard_minutes`, `late_grace_minutes`, `early_leave_grace_minutes`, `use_yn`, `iord`, `bigo`, `data_created`, `data_creator`, `data_updater`) ";
            // standard_minutes 480 is the 540 minutes from 09:00 to 18:00 minus the 60-minute
            // break from 12:00 to 13:00. Both grace periods start at zero.
            sql += "SELECT o.`code`, '기본근무', '09:00:00', '18:00:00', '12:00:00', '13:00:00', 60, 480, 0, 0, 1, 1, ";
            sql += "'09:00~18:00 / 점심시간 60분 / 기준 480분', NOW(), 0, 0 ";
            sql += "FROM `offices` o ";
            sql += "WHERE IFNULL(o.`hidden`, 0) = 0 ";
            sql += "AND NOT EXISTS ( ";
            sql += "SELECT 1 FROM `hr_work_type` wt ";
            sql += "WHERE wt.`ocode` = o.`code` AND wt.`work_type_name` = '기본근무' ";
            sql += ") ";
            // Rows are inserted in ascending office-code order.
            sql += "ORDER BY o.`code`; ";

            GVar.Db.ExecuteNonQuerySilent(sql);

            sql = "INSERT INTO `hr_leave_type` ";
            sql += "(`ocode`, `leave_name`, `leave_unit`, `default_days`, `is_paid`, `pay_rate`, `deduct_annual`, `deduct_pay`, `use_yn`, `iord`, `bigo`, `data_created`, `data_creator`, `data_updater`) ";
            // iord numbers the leave types 1 to 8 in the order they are inserted below. DAY types
            // carry default_days 1.0000, HALF types 0.5000 and HOUR types 0.0000.
            sql += "SELECT o.`code`, '연차', 'DAY', 1.0000, 1, 100.00, 1, 0, 1, 1, ";
            sql += "'유급 / 연차 1일 차감', NOW(), 0, 0 ";
            sql += "FROM `offices` o ";
            sql += "WHERE IFNULL(o.`hidden`, 0) = 0 ";
            sql += "AND NOT EXISTS (SELECT 1 FROM `hr_leave_type` lt WHERE lt.`ocode`=o.`code` AND lt.`leave_name`='연차'); ";

            GVar.Db.ExecuteNonQuerySilent(sql);

            sql = "INSERT INTO `hr_leave_type` ";
            sql += "(`ocode`, `leave_name`, `leave_unit`, `default_days`, `is_paid`, `pay_rate`, `deduct_annual`, `deduct_pay`, `use_yn`, `iord`, `bigo`, `data_created`, `data_creator`, `data_updater`) ";
            sql += "SELECT o.`code`, '오전반차', 'HALF', 0.5000, 1, 100.00, 1, 0, 1, 2, ";
            sql += "'유급 / 연차 0.5일 차감', NOW(), 0, 0 ";
            sql += "FROM `offices` o ";
            sql += "WHERE IFNULL(o.`hidden`, 0) = 0 ";
            sql += "AND NOT EXISTS (SELECT 1 FROM `hr_leave_type` lt WHERE lt.`ocode`=o.`code` AND lt.`leave_name`='오전반차'); ";

            GVar.Db.ExecuteNonQuerySilent(sql);

            sql = "INSERT INTO `hr_leave_type` ";
            sql += "(`ocode`, `leave_name`, `leave_unit`, `default_days`, `is_paid`, `pay_rate`, `deduct_annual`, `deduct_pay`, `use_yn`, `iord`, `bigo`, `data_created`, `data_creator`, `data_updater`) ";
            sql += "SELECT o.`code`, '오후반차', 'HALF', 0.5000, 1, 100.00, 1, 0, 1, 3, ";
            sql += "'유급 / 연차 0.5일 차감', NOW(), 0, 0 ";
            sql += "FROM `offices` o ";
            sql += "WHERE IFNULL(o.`hidden`, 0) = 0 ";
            sql += "AND NOT EXISTS (SELECT 1 FROM `hr_leave_type` lt WHERE lt.`ocode`=o.`code` AND lt.`leave_name`='오후반차'); ";

            GVar.Db.ExecuteNonQuerySilent(sql);

            sql = "INSERT INTO `hr_leave_type` ";
            sql += "(`ocode`, `leave_name`, `leave_unit`, `default_days`, `is_paid`, `pay_rate`, `deduct_annual`, `deduct_pay`, `use_yn`, `iord`, `bigo`, `data_created`, `data_creator`, `data_updater`) ";
            // Early leave is HOUR-based with zero default days, yet it stays paid at 100.00 and
            // deducts from annual leave.
            sql += "SELECT o.`code`, '조퇴', 'HOUR', 0.0000, 1, 100.00, 1, 0, 1, 4, ";
            sql += "'조퇴시간만큼 연차 차감 / 급여는 유급 처리', NOW(), 0, 0 ";
            sql += "FROM `offices` o ";
            sql += "WHERE IFNULL(o.`hidden`, 0) = 0 ";
            sql += "AND NOT EXISTS (SELECT 1 FROM `hr_leave_type` lt WHERE lt.`ocode`=o.`code` AND lt.`leave_name`='조퇴'); ";

            GVar.Db.ExecuteNonQuerySilent(sql);

            sql = "INSERT INTO `hr_leave_type` ";
            sql += "(`ocode`, `leave_name`, `leave_unit`, `default_days`, `is_paid`, `pay_rate`, `deduct_annual`, `deduct_pay`, `use_yn`, `iord`, `bigo`, `data_created`, `data_creator`, `data_updater`) ";
            sql += "SELECT o.`code`, '시간연차', 'HOUR', 0.0000, 1, 100.00, 1, 0, 1, 5, ";
            sql += "'시간단위 연차 처리', NOW(), 0, 0 ";
            sql += "FROM `offices` o ";
            sql += "WHERE IFNULL(o.`hidden`, 0) = 0 ";
            sql += "AND NOT EXISTS (SELECT 1 FROM `hr_leave_type` lt WHERE lt.`ocode`=o.`code` AND lt.`leave_name`='시간연차'); ";

            GVar.Db.ExecuteNonQuerySilent(sql);

            sql = "INSERT INTO `hr_leave_type` ";
            sql += "(`ocode`, `leave_name`, `leave_unit`, `default_days`, `is_paid`, `pay_rate`, `deduct_annual`, `deduct_pay`, `use_yn`, `iord`, `bigo`, `data_created`, `data_creator`, `data_updater`) ";
            // Sick leave differs from the paid types: is_paid 0, pay_rate 0.00 and deduct_pay 1,
            // with no annual deduction.
            sql += "SELECT o.`code`, '병가', 'DAY', 1.0000, 0, 0.00, 0, 1, 1, 6, ";
            sql += "'기본 무급 / 필요 시 설정 변경', NOW(), 0, 0 ";
            sql += "FROM `offices` o ";
            sql += "WHERE IFNULL(o.`hidden`, 0) = 0 ";
            sql += "AND NOT EXISTS (SELECT 1 FROM `hr_leave_type` lt WHERE lt.`ocode`=o.`code` AND lt.`leave_name`='병가'); ";

            GVar.Db.ExecuteNonQuerySilent(sql);

            sql = "INSERT INTO `hr_leave_type` ";
            sql += "(`ocode`, `leave_name`, `leave_unit`, `default_days`, `is_paid`, `pay_rate`, `deduct_annual`, `deduct_pay`, `use_yn`, `iord`, `bigo`, `data_created`, `data_creator`, `data_updater`) ";
            sql += "SELECT o.`code`, '무급휴가', 'DAY', 1.0000, 0, 0.00, 0, 1, 1, 7, ";
            sql += "'무급 / 급여 차감', NOW(), 0, 0 ";
            sql += "FROM `offices` o ";
            sql += "WHERE IFNULL(o.`hidden`, 0) = 0 ";
            sql += "AND NOT EXISTS (SELECT 1 FROM `hr_leave_type` lt WHERE lt.`ocode`=o.`code` AND lt.`leave_name`='무급휴가'); ";

            GVar.Db.ExecuteNonQuerySilent(sql);

            sql = "INSERT INTO `hr_leave_type` ";
            sql += "(`ocode`, `leave_name`, `leave_unit`, `default_days`, `is_paid`, `pay_rate`, `deduct_annual`, `deduct_pay`, `use_yn`, `iord`, `bigo`, `data_created`, `data_creator`, `data_updater`) ";
            // Condolence leave is paid at 100.00 but deducts neither annual leave nor pay.
            sql += "SELECT o.`code`, '경조휴가', 'DAY', 1.0000, 1, 100.00, 0, 0, 1, 8, ";
            sql += "'유급 / 연차 미차감', NOW(), 0, 0 ";
            sql += "FROM `offices` o ";
            sql += "WHERE IFNULL(o.`hidden`, 0) = 0 ";
            sql += "AND NOT EXISTS (SELECT 1 FROM `hr_leave_type` lt WHERE lt.`ocode`=o.`code` AND lt.`leave_name`='경조휴가'); ";

            GVar.Db.ExecuteNonQuerySilent(sql);

            // Unlike the inserts above, this one has no NOT EXISTS guard. INSERT IGNORE relies on
            // the table's unique keys to drop rows that already exist, and it also turns other
            // insert errors into warnings.
            sql = "INSERT IGNORE INTO `hr_payroll_period_setting` ";
            sql += "(`ocode`, `period_type`, `cutoff_day`, `pay_month_offset`, `pay_day`, `data_created`, `data_creator`, `data_updater`) ";
            // Every visible office gets period type CURRENT_MONTH with cutoff_day 25,
            // pay_month_offset 0 and pay_day 25.
            sql += "SELECT o.`code`, 'CURRENT_MONTH', 25, 0, 25, NOW(), 0, 0 ";
            sql += "FROM `offices` o ";
            sql += "WHERE IFNULL(o.`hidden`, 0) = 0; ";

            GVar.Db.ExecuteNonQuerySilent(sql);
        }
    }
}
