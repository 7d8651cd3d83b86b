/*
 * Installs the MySQL stored procedures that handle automatic attendance. Each one is dropped if
 * present and then created again from a SQL string assembled line by line in s, so running this
 * again replaces the definitions in place. sp_hr_auto_check_in creates the day's attendance row.
 * sp_hr_connection_start binds a session id to an open row from today or yesterday.
 * sp_hr_heartbeat and sp_hr_record_program_close keep last_seen and close_at current for that
 * session. Check-out goes through sp_hr_auto_check_out, or through
 * sp_hr_finalize_pending_attendance for sessions that went silent, and both hand the minute
 * calculations to sp_hr_apply_check_out. The procedures share state only through the
 * hr_attendance, hr_attendance_log, hr_employee_connection and hr_attendance_monthly tables.
 */
using Newtonsoft.Json;
using System.Windows;
using System.Windows.Controls;
using System.Media;
using System.Windows.Threading;
using MjLib;
using AxKisPosAgentLib;
using Microsoft.Win32;

namespace J3Main
{
    /// <summary>
    /// AddonRegisterWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class AddonRegisterWindow : Window
    {
        /// <summary>
        /// Issues every DROP and CREATE through GVar.Db.ExecuteNonQuery, one after another. Each
        /// procedure body, including its inner semicolons, is sent as one string in a single call.
        /// </summary>
        private bool CreateHrPayrollStoredProcedures()
        {
            // s is one buffer reused for every procedure body. It is reset to empty before each
            // CREATE is built, so text from one procedure never leaks into the next.
            string s = string.Empty;

            // IF EXISTS lets this drop and the drops below succeed on a schema where the object is
            // absent, so the method can run on a fresh database as well as an installed one.
            GVar.Db.ExecuteNonQuery("DROP EVENT IF EXISTS `ev_hr_finalize_pending_attendance`");
            // sp_hr_apply_check_out is built first. sp_hr_auto_check_out and
            // sp_hr_finalize_pending_attendance both CALL it at run time, so all check-out
            // arithmetic lives in this one body.
            GVar.Db.ExecuteNonQuery("DROP PROCEDURE IF EXISTS `sp_hr_apply_check_out`");

            s = string.Empty;
            // Parameters: p_check_out_at may be NULL, meaning now. p_pending only decides whether
            // an early leave is labelled EARLY_LEAVE_PENDING or EARLY_LEAVE. p_reason goes into
            // bigo and the log row. p_data_updater falls back to 0 when NULL. The procedure
            // returns no result set, so callers re-read hr_attendance to learn the outcome.
            s += "CREATE PROCEDURE `sp_hr_apply_check_out`(\r\n";
            s += "    IN p_attendance_midx INT,\r\n";
            s += "    IN p_check_out_at DATETIME,\r\n";
            s += "    IN p_pending TINYINT,\r\n";
            s += "    IN p_reason VARCHAR(255),\r\n";
            s += "    IN p_data_updater INT\r\n";
            s += ")\r\n";
            // The proc label is what LEAVE proc targets for the early exit below.
            s += "proc: BEGIN\r\n";
            // Every minute counter defaults to 0. Any counter the branches below never set, such
            // as late_minutes on a holiday, is therefore written as 0 rather than NULL.
            s += "    DECLARE v_ocode INT DEFAULT 0;\r\n";
            s += "    DECLARE v_ecode INT DEFAULT 0;\r\n";
            s += "    DECLARE v_work_date DATE DEFAULT NULL;\r\n";
            s += "    DECLARE v_check_in DATETIME DEFAULT NULL;\r\n";
            s += "    DECLARE v_old_check_out DATETIME DEFAULT NULL;\r\n";
            s += "    DECLARE v_check_out DATETIME DEFAULT NULL;\r\n";
            s += "    DECLARE v_start_time TIME DEFAULT NULL;\r\n";
            s += "    DECLARE v_end_time TIME DEFAULT NULL;\r\n";
            s += "    DECLARE v_break_minutes INT DEFAULT 0;\r\n";
            s += "    DECLARE v_standard_minutes INT DEFAULT 0;\r\n";
            s += "    DECLARE v_late_grace INT DEFAULT 0;\r\n";
            s += "    DECLARE v_early_grace INT DEFAULT 0;\r\n";
            s += "    DECLARE v_outside_minutes INT DEFAULT 0;\r\n";
            s += "    DECLARE v_is_holiday TINYINT DEFAULT 0;\r\n";
            s += "    DECLARE v_shift_start DATETIME DEFAULT NULL;\r\n";
            s += "    DECLARE v_shift_end DATETIME DEFAULT NULL;\r\n";
            s += "    DECLARE v_gross_minutes INT DEFAULT 0;\r\n";
            s += "    DECLARE v_applied_break INT DEFAULT 0;\r\n";
            s += "    DECLARE v_work_minutes INT DEFAULT 0;\r\n";
            s += "    DECLARE v_overtime_minutes INT DEFAULT 0;\r\n";
            s += "    DECLARE v_night_minutes INT DEFAULT 0;\r\n";
            s += "    DECLARE v_holiday_minutes INT DEFAULT 0;\r\n";
            s += "    DECLARE v_late_minutes INT DEFAULT 0;\r\n";
            s += "    DECLARE v_early_leave_minutes INT DEFAULT 0;\r\n";
            s += "    DECLARE v_status VARCHAR(20) DEFAULT 'NORMAL';\r\n";
            s += "    DECLARE v_day DATE DEFAULT NULL;\r\n";
            s += "    DECLARE v_last_day DATE DEFAULT NULL;\r\n";
            s += "    DECLARE v_night_start DATETIME DEFAULT NULL;\r\n";
            s += "    DECLARE v_night_end DATETIME DEFAULT NULL;\r\n";
            s += "    DECLARE v_overlap_start DATETIME DEFAULT NULL;\r\n";
            s += "    DECLARE v_overlap_end DATETIME DEFAULT NULL;\r\n";
            s += "    DECLARE v_log_count INT DEFAULT 0;\r\n";
            s += "\r\n";
            // The inner join requires a hr_work_type row with the same midx and ocode. If the
            // attendance row is missing, or has no matching work type, SELECT INTO finds no row
            // and the variables keep their defaults, which leaves v_check_in NULL.
            s += "    SELECT\r\n";
            s += "        a.ocode,\r\n";
            s += "        a.ecode,\r\n";
            s += "        a.work_date,\r\n";
            s += "        a.check_in,\r\n";
            s += "        a.check_out,\r\n";
            s += "        a.outside_minutes,\r\n";
            s += "        a.is_holiday,\r\n";
            s += "        wt.start_time,\r\n";
            s += "        wt.end_time,\r\n";
            s += "        wt.break_minutes,\r\n";
            s += "        wt.standard_minutes,\r\n";
            s += "        wt.late_grace_minutes,\r\n";
            s += "        wt.early_leave_grace_minutes\r\n";
            s += "    INTO\r\n";
            s += "        v_ocode,\r\n";
            s += "        v_ecode,\r\n";
            s += "        v_work_date,\r\n";
            s += "        v_check_in,\r\n";
            s += "        v_old_check_out,\r\n";
            s += "        v_outside_minutes,\r\n";
            s += "        v_is_holiday,\r\n";
            s += "        v_start_time,\r\n";
            s += "        v_end_time,\r\n";
            s += "        v_break_minutes,\r\n";
            s += "        v_standard_minutes,\r\n";
            s += "        v_late_grace,\r\n";
            s += "        v_early_grace\r\n";
            s += "    FROM hr_attendance AS a\r\n";
            s += "    INNER JOIN hr_work_type AS wt\r\n";
            s += "            ON wt.midx = a.work_type\r\n";
            s += "           AND wt.ocode = a.ocode\r\n";
            s += "    WHERE a.midx = p_attendance_midx\r\n";
            s += "    LIMIT 1;\r\n";
            s += "\r\n";
            // This exits without writing anything when there is no usable row, no check-in, or an
            // existing check-out. A second call for the same attendance is therefore a no-op, and
            // an earlier check-out time is never overwritten.
            s += "    IF v_check_in IS NULL OR v_old_check_out IS NOT NULL THEN\r\n";
            s += "        LEAVE proc;\r\n";
            s += "    END IF;\r\n";
            s += "\r\n";
            // The clamps run in a fixed order: first up to check-in, then down to now, so the
            // second one wins. With a check-in in the future, check-out becomes NOW(), which lies
            // before check-in; gross minutes then go negative and are reset to 0 below.
            s += "    SET v_check_out = IFNULL(p_check_out_at, NOW());\r\n";
            s += "    IF v_check_out < v_check_in THEN\r\n";
            s += "        SET v_check_out = v_check_in;\r\n";
            s += "    END IF;\r\n";
            s += "    IF v_check_out > NOW() THEN\r\n";
            s += "        SET v_check_out = NOW();\r\n";
            s += "    END IF;\r\n";
            s += "\r\n";
            // A shift whose end is not after its start is treated as crossing midnight. For
            // example, with start 22:00 and end 06:00 on work date D, the shift runs from D 22:00
            // to D+1 06:00. An equal start and end gives a 24-hour shift.
            s += "    SET v_shift_start = TIMESTAMP(v_work_date, v_start_time);\r\n";
            s += "    SET v_shift_end = TIMESTAMP(v_work_date, v_end_time);\r\n";
            s += "    IF v_end_time <= v_start_time THEN\r\n";
            s += "        SET v_shift_end = DATE_ADD(v_shift_end, INTERVAL 1 DAY);\r\n";
            s += "    END IF;\r\n";
            s += "\r\n";
            // Late and early-leave minutes are only counted on non-holidays. Grace decides whether
            // they count at all, but the count runs from the shift boundary. Example: shift
            // 09:00–18:00, both graces 10. Check-in 09:15 is after 09:10, so late is 15. Check-out
            // 17:30 is before 17:50, so early leave is 30.
            s += "    IF v_is_holiday = 0 THEN\r\n";
            s += "        IF v_check_in > DATE_ADD(v_shift_start, INTERVAL v_late_grace MINUTE) THEN\r\n";
            s += "            SET v_late_minutes = GREATEST(TIMESTAMPDIFF(MINUTE, v_shift_start, v_check_in), 0);\r\n";
            s += "        END IF;\r\n";
            s += "\r\n";
            s += "        IF v_check_out < DATE_SUB(v_shift_end, INTERVAL v_early_grace MINUTE) THEN\r\n";
            s += "            SET v_early_leave_minutes = GREATEST(TIMESTAMPDIFF(MINUTE, v_check_out, v_shift_end), 0);\r\n";
            s += "        END IF;\r\n";
            s += "    END IF;\r\n";
            s += "\r\n";
            // TIMESTAMPDIFF truncates to whole minutes. Continuing the example, 09:15 to 17:30
            // gives 495 gross minutes.
            s += "    SET v_gross_minutes = TIMESTAMPDIFF(MINUTE, v_check_in, v_check_out);\r\n";
            s += "    IF v_gross_minutes < 0 THEN\r\n";
            s += "        SET v_gross_minutes = 0;\r\n";
            s += "    END IF;\r\n";
            s += "\r\n";
            // The break is only deducted once gross time reaches standard_minutes. With a
            // 60-minute break and a 480-minute standard, a gross of 495 loses 60, while a gross of
            // 300 keeps all 300.
            s += "    IF v_break_minutes > 0 AND v_gross_minutes >= v_standard_minutes THEN\r\n";
            s += "        SET v_applied_break = v_break_minutes;\r\n";
            s += "    END IF;\r\n";
            s += "\r\n";
            // Outside minutes stored on the attendance row are subtracted too, with NULL counted
            // as 0. Example: 495 − 60 − 0 = 435 work minutes. The floor at 0 covers a break plus
            // outside time that exceeds the gross time.
            s += "    SET v_work_minutes = v_gross_minutes - v_applied_break - IFNULL(v_outside_minutes, 0);\r\n";
            s += "    IF v_work_minutes < 0 THEN\r\n";
            s += "        SET v_work_minutes = 0;\r\n";
            s += "    END IF;\r\n";
            s += "\r\n";
            // Overtime is only the part of work time above the standard. 540 work minutes against
            // a 480 standard gives 60; 435 gives 0.
            s += "    IF v_work_minutes > v_standard_minutes THEN\r\n";
            s += "        SET v_overtime_minutes = v_work_minutes - v_standard_minutes;\r\n";
            s += "    END IF;\r\n";
            s += "\r\n";
            s += "    /* 22:00~익일 06:00 중 실제 근무와 겹치는 시간을 계산한다. */\r\n";
            // The loop walks one 22:00–06:00 window per day, starting the day before check-in so
            // that a window opening the previous evening is included. Example: check-in D 21:00,
            // check-out D+1 07:00. The windows starting D−1 and D+1 don't overlap the work, while
            // the one from D 22:00 to D+1 06:00 adds 480 minutes.
            s += "    SET v_day = DATE_SUB(DATE(v_check_in), INTERVAL 1 DAY);\r\n";
            s += "    SET v_last_day = DATE(v_check_out);\r\n";
            s += "\r\n";
            s += "    WHILE v_day <= v_last_day DO\r\n";
            s += "        SET v_night_start = TIMESTAMP(v_day, '22:00:00');\r\n";
            s += "        SET v_night_end = DATE_ADD(TIMESTAMP(v_day, '06:00:00'), INTERVAL 1 DAY);\r\n";
            s += "        SET v_overlap_start = IF(v_check_in > v_night_start, v_check_in, v_night_start);\r\n";
            s += "        SET v_overlap_end = IF(v_check_out < v_night_end, v_check_out, v_night_end);\r\n";
            s += "\r\n";
            s += "        IF v_overlap_end > v_overlap_start THEN\r\n";
            s += "            SET v_night_minutes = v_night_minutes + TIMESTAMPDIFF(MINUTE, v_overlap_start, v_overlap_end);\r\n";
            s += "        END IF;\r\n";
            s += "\r\n";
            s += "        SET v_day = DATE_ADD(v_day, INTERVAL 1 DAY);\r\n";
            s += "    END WHILE;\r\n";
            s += "\r\n";
            // Night minutes come from raw check-in to check-out, with no break or outside time
            // removed, so they are capped at work_minutes to keep them inside the worked total.
            s += "    IF v_night_minutes > v_work_minutes THEN\r\n";
            s += "        SET v_night_minutes = v_work_minutes;\r\n";
            s += "    END IF;\r\n";
            s += "\r\n";
            // Holiday status takes priority, and all work minutes become holiday minutes. On other
            // days, early leave is tested before lateness. In the earlier example (in at 09:15,
            // out at 17:30) the status is therefore EARLY_LEAVE or EARLY_LEAVE_PENDING, never
            // LATE, although late_minutes still holds 15.
            s += "    IF v_is_holiday = 1 THEN\r\n";
            s += "        SET v_status = 'HOLIDAY_WORK';\r\n";
            s += "        SET v_holiday_minutes = v_work_minutes;\r\n";
            s += "    ELSEIF v_check_out < DATE_SUB(v_shift_end, INTERVAL v_early_grace MINUTE) THEN\r\n";
            s += "        IF p_pending = 1 THEN\r\n";
            s += "            SET v_status = 'EARLY_LEAVE_PENDING';\r\n";
            s += "        ELSE\r\n";
            s += "            SET v_status = 'EARLY_LEAVE';\r\n";
            s += "        END IF;\r\n";
            s += "    ELSEIF v_check_in > DATE_ADD(v_shift_start, INTERVAL v_late_grace MINUTE) THEN\r\n";
            s += "        SET v_status = 'LATE';\r\n";
            s += "    ELSE\r\n";
            s += "        SET v_status = 'NORMAL';\r\n";
            s += "    END IF;\r\n";
            s += "\r\n";
            // The extra check_out IS NULL condition means that if another call filled check_out
            // after the guard above, this UPDATE changes nothing. The reason is appended to any
            // existing bigo with a separator, and the result is cut to 255 characters.
            s += "    UPDATE hr_attendance\r\n";
            s += "       SET check_out = v_check_out,\r\n";
            s += "           break_minutes = v_applied_break,\r\n";
            s += "           work_minutes = v_work_minutes,\r\n";
            s += "           overtime_minutes = v_overtime_minutes,\r\n";
            s += "           night_minutes = v_night_minutes,\r\n";
            s += "           holiday_minutes = v_holiday_minutes,\r\n";
            s += "           status = v_status,\r\n";
            s += "           late_minutes = v_late_minutes,\r\n";
            s += "           early_leave_minutes = v_early_leave_minutes,\r\n";
            s += "           bigo = LEFT(\r\n";
            s += "               CASE\r\n";
            s += "                   WHEN IFNULL(bigo, '') = '' THEN CONCAT('자동퇴근: ', IFNULL(p_reason, ''))\r\n";
            s += "                   ELSE CONCAT(bigo, ' / 자동퇴근: ', IFNULL(p_reason, ''))\r\n";
            s += "               END,\r\n";
            s += "               255\r\n";
            s += "           ),\r\n";
            s += "           data_updater = IFNULL(p_data_updater, 0)\r\n";
            s += "     WHERE midx = p_attendance_midx\r\n";
            s += "       AND check_out IS NULL;\r\n";
            s += "\r\n";
            // This looks for an existing OUT log for the same ocode, ecode and work_date, so that
            // at most one OUT row is added per employee and work date by this procedure.
            s += "    SELECT COUNT(*)\r\n";
            s += "      INTO v_log_count\r\n";
            s += "      FROM hr_attendance_log\r\n";
            s += "     WHERE ocode = v_ocode\r\n";
            s += "       AND ecode = v_ecode\r\n";
            s += "       AND work_date = v_work_date\r\n";
            s += "       AND event_type = 'OUT';\r\n";
            s += "\r\n";
            s += "    IF v_log_count = 0 THEN\r\n";
            // The log row reuses the computed check-out time as event_time. device_id and ip_addr
            // are empty strings, and the reason or a default text becomes bigo, cut to 255
            // characters.
            s += "        INSERT INTO hr_attendance_log\r\n";
            s += "        (\r\n";
            s += "            ocode,\r\n";
            s += "            ecode,\r\n";
            s += "            work_date,\r\n";
            s += "            event_type,\r\n";
            s += "            event_time,\r\n";
            s += "            device_type,\r\n";
            s += "            device_id,\r\n";
            s += "            ip_addr,\r\n";
            s += "            is_manual,\r\n";
            s += "            bigo,\r\n";
            s += "            data_creator\r\n";
            s += "        )\r\n";
            s += "        VALUES\r\n";
            s += "        (\r\n";
            s += "            v_ocode,\r\n";
            s += "            v_ecode,\r\n";
            s += "            v_work_date,\r\n";
            s += "            'OUT',\r\n";
            s += "            v_check_out,\r\n";
            s += "            'JEGO3CS',\r\n";
            s += "            '',\r\n";
            s += "            '',\r\n";
            s += "            0,\r\n";
            s += "            LEFT(IFNULL(p_reason, '자동퇴근'), 255),\r\n";
            s += "            IFNULL(p_data_updater, 0)\r\n";
            s += "        );\r\n";
            s += "    END IF;\r\n";
            s += "END\r\n";
            // The CREATE runs only after the DROP above; otherwise it would fail on a schema that
            // already has the procedure.
            GVar.Db.ExecuteNonQuery(s);

            GVar.Db.ExecuteNonQuery("DROP PROCEDURE IF EXISTS `sp_hr_auto_check_in`");
            
            s = string.Empty;
            // Returns exactly one row with result_code, result_message and check_in_time. Each
            // early exit produces its own code (INVALID_EMPLOYEE, ALREADY, MONTH_CLOSED,
            // NO_WORK_TYPE), and only SUCCESS means a row was inserted.
            s += "CREATE PROCEDURE `sp_hr_auto_check_in`(\r\n";
            s += "    IN p_ocode INT,\r\n";
            s += "    IN p_ecode INT\r\n";
            s += ")\r\n";
            s += "proc: BEGIN\r\n";
            s += "\r\n";
            s += "    DECLARE v_now DATETIME;\r\n";
            s += "    DECLARE v_work_date DATE;\r\n";
            s += "    DECLARE v_work_type INT DEFAULT NULL;\r\n";
            s += "    DECLARE v_start_time TIME DEFAULT '09:00:00';\r\n";
            s += "    DECLARE v_late_grace_minutes INT DEFAULT 0;\r\n";
            s += "    DECLARE v_is_holiday TINYINT DEFAULT 0;\r\n";
            s += "    DECLARE v_status VARCHAR(20) DEFAULT 'NORMAL';\r\n";
            s += "    DECLARE v_late_minutes INT DEFAULT 0;\r\n";
            s += "    DECLARE v_count INT DEFAULT 0;\r\n";
            s += "    DECLARE v_inserted INT DEFAULT 0;\r\n";
            s += "\r\n";
            // The clock is read once. The same v_now becomes check_in, the log event_time, the
            // reference for lateness and the returned time, so all four agree. The work date is
            // the server's current date.
            s += "    SET v_now = NOW();\r\n";
            s += "    SET v_work_date = CURDATE();\r\n";
            s += "\r\n";
            s += "    /* 로그인 직원 유효성 확인 */\r\n";
            // The employee must exist under this ocode and must not be hidden, with a NULL hidden
            // flag counted as visible.
            s += "    SELECT COUNT(*)\r\n";
            s += "      INTO v_count\r\n";
            s += "      FROM employees\r\n";
            s += "     WHERE code = p_ecode\r\n";
            s += "       AND ocode = p_ocode\r\n";
            s += "       AND IFNULL(hidden, 0) = 0;\r\n";
            s += "\r\n";
            s += "    IF v_count = 0 THEN\r\n";
            s += "        SELECT\r\n";
            s += "            'INVALID_EMPLOYEE' AS result_code,\r\n";
            s += "            '로그인한 직원 정보를 찾을 수 없습니다.' AS result_message,\r\n";
            s += "            NULL AS check_in_time;\r\n";
            s += "\r\n";
            s += "        LEAVE proc;\r\n";
            s += "    END IF;\r\n";
            s += "\r\n";
            s += "    /* 오늘 이미 출근했는지 확인 */\r\n";
            // Only rows with a check-in count here. The ALREADY reply reads check_in back from the
            // first row for the date.
            s += "    SELECT COUNT(*)\r\n";
            s += "      INTO v_count\r\n";
            s += "      FROM hr_attendance\r\n";
            s += "     WHERE ocode = p_ocode\r\n";
            s += "       AND ecode = p_ecode\r\n";
            s += "       AND work_date = v_work_date\r\n";
            s += "       AND check_in IS NOT NULL;\r\n";
            s += "\r\n";
            s += "    IF v_count > 0 THEN\r\n";
            s += "        SELECT\r\n";
            s += "            'ALREADY' AS result_code,\r\n";
            s += "            '오늘은 이미 출근 처리되었습니다.' AS result_message,\r\n";
            s += "            check_in AS check_in_time\r\n";
            s += "          FROM hr_attendance\r\n";
            s += "         WHERE ocode = p_ocode\r\n";
            s += "           AND ecode = p_ecode\r\n";
            s += "           AND work_date = v_work_date\r\n";
            s += "         LIMIT 1;\r\n";
            s += "\r\n";
            s += "        LEAVE proc;\r\n";
            s += "    END IF;\r\n";
            s += "\r\n";
            s += "    /* 해당 월이 마감됐는지 확인 */\r\n";
            // pay_month is compared in the 'YYYY-MM' text form that DATE_FORMAT produces. A CLOSED
            // monthly row for this employee blocks check-in for the whole month.
            s += "    SELECT COUNT(*)\r\n";
            s += "      INTO v_count\r\n";
            s += "      FROM hr_attendance_monthly\r\n";
            s += "     WHERE ocode = p_ocode\r\n";
            s += "       AND ecode = p_ecode\r\n";
            s += "       AND pay_month = DATE_FORMAT(v_work_date, '%Y-%m')\r\n";
            s += "       AND status = 'CLOSED';\r\n";
            s += "\r\n";
            s += "    IF v_count > 0 THEN\r\n";
            s += "        SELECT\r\n";
            s += "            'MONTH_CLOSED' AS result_code,\r\n";
            s += "            '해당 월의 근태가 마감되어 자동출근할 수 없습니다.' AS result_message,\r\n";
            s += "            NULL AS check_in_time;\r\n";
            s += "\r\n";
            s += "        LEAVE proc;\r\n";
            s += "    END IF;\r\n";
            s += "\r\n";
            s += "    /* 직원에게 지정된 근무유형 조회 */\r\n";
            // This picks the employee's assignment that is active on the work date and whose work
            // type is enabled. The latest start_date wins, then the highest midx. As a scalar
            // subquery, it yields NULL rather than an error when nothing matches.
            s += "    SET v_work_type =\r\n";
            s += "    (\r\n";
            s += "        SELECT ewt.work_type\r\n";
            s += "          FROM hr_employee_work_type AS ewt\r\n";
            s += "          INNER JOIN hr_work_type AS wt\r\n";
            s += "                  ON wt.midx = ewt.work_type\r\n";
            s += "         WHERE ewt.ocode = p_ocode\r\n";
            s += "           AND ewt.ecode = p_ecode\r\n";
            s += "           AND ewt.use_yn = 1\r\n";
            s += "           AND wt.use_yn = 1\r\n";
            s += "           AND ewt.start_date <= v_work_date\r\n";
            s += "           AND (\r\n";
            s += "                ewt.end_date IS NULL\r\n";
            s += "                OR ewt.end_date >= v_work_date\r\n";
            s += "           )\r\n";
            s += "         ORDER BY ewt.start_date DESC, ewt.midx DESC\r\n";
            s += "         LIMIT 1\r\n";
            s += "    );\r\n";
            s += "\r\n";
            s += "    /* 직원 지정 근무유형이 없으면 사업장 기본 근무유형 사용 */\r\n";
            // The fallback is the first enabled work type of the ocode by iord, then midx. Only
            // when both lookups are empty does the procedure stop with NO_WORK_TYPE.
            s += "    IF v_work_type IS NULL THEN\r\n";
            s += "\r\n";
            s += "        SET v_work_type =\r\n";
            s += "        (\r\n";
            s += "            SELECT midx\r\n";
            s += "              FROM hr_work_type\r\n";
            s += "             WHERE ocode = p_ocode\r\n";
            s += "               AND use_yn = 1\r\n";
            s += "             ORDER BY iord, midx\r\n";
            s += "             LIMIT 1\r\n";
            s += "        );\r\n";
            s += "\r\n";
            s += "    END IF;\r\n";
            s += "\r\n";
            s += "    IF v_work_type IS NULL THEN\r\n";
            s += "        SELECT\r\n";
            s += "            'NO_WORK_TYPE' AS result_code,\r\n";
            s += "            '사용 가능한 근무유형이 없습니다.' AS result_message,\r\n";
            s += "            NULL AS check_in_time;\r\n";
            s += "\r\n";
            s += "        LEAVE proc;\r\n";
            s += "    END IF;\r\n";
            s += "\r\n";
            s += "    /* 기준 출근시간과 지각 유예시간 */\r\n";
            // This lookup also filters on ocode. If it finds no row, the declared defaults remain,
            // so lateness is then measured from 09:00 with no grace.
            s += "    SELECT start_time,\r\n";
            s += "           late_grace_minutes\r\n";
            s += "      INTO v_start_time,\r\n";
            s += "           v_late_grace_minutes\r\n";
            s += "      FROM hr_work_type\r\n";
            s += "     WHERE midx = v_work_type\r\n";
            s += "       AND ocode = p_ocode\r\n";
            s += "     LIMIT 1;\r\n";
            s += "\r\n";
            s += "    /* 토요일·일요일 또는 등록된 휴일 확인 */\r\n";
            // DAYOFWEEK returns 1 for Sunday and 7 for Saturday, so weekends count as holidays
            // without a lookup. hr_calendar_holiday is only consulted for weekdays.
            s += "    IF DAYOFWEEK(v_work_date) IN (1, 7) THEN\r\n";
            s += "\r\n";
            s += "        SET v_is_holiday = 1;\r\n";
            s += "\r\n";
            s += "    ELSE\r\n";
            s += "\r\n";
            s += "        SELECT COUNT(*)\r\n";
            s += "          INTO v_count\r\n";
            s += "          FROM hr_calendar_holiday\r\n";
            s += "         WHERE ocode = p_ocode\r\n";
            s += "           AND holiday_date = v_work_date;\r\n";
            s += "\r\n";
            s += "        IF v_count > 0 THEN\r\n";
            s += "            SET v_is_holiday = 1;\r\n";
            s += "        END IF;\r\n";
            s += "\r\n";
            s += "    END IF;\r\n";
            s += "\r\n";
            s += "    /* 출근 상태 계산 */\r\n";
            // Lateness is counted from the start time, not from the end of grace. Example: start
            // 09:00, grace 10. At 09:12 the status is LATE with 12 minutes; at 09:08 it is NORMAL
            // with 0.
            s += "    IF v_is_holiday = 1 THEN\r\n";
            s += "\r\n";
            s += "        SET v_status = 'HOLIDAY_WORK';\r\n";
            s += "\r\n";
            s += "    ELSEIF v_now >\r\n";
            s += "        DATE_ADD(\r\n";
            s += "            TIMESTAMP(v_work_date, v_start_time),\r\n";
            s += "            INTERVAL v_late_grace_minutes MINUTE\r\n";
            s += "        ) THEN\r\n";
            s += "\r\n";
            s += "        SET v_status = 'LATE';\r\n";
            s += "        SET v_late_minutes = GREATEST(\r\n";
            s += "            TIMESTAMPDIFF(MINUTE, TIMESTAMP(v_work_date, v_start_time), v_now),\r\n";
            s += "            0\r\n";
            s += "        );\r\n";
            s += "\r\n";
            s += "    ELSE\r\n";
            s += "\r\n";
            s += "        SET v_status = 'NORMAL';\r\n";
            s += "\r\n";
            s += "    END IF;\r\n";
            s += "\r\n";
            // The transaction makes the attendance row and its IN log row commit together, or
            // neither.
            s += "    START TRANSACTION;\r\n";
            s += "\r\n";
            s += "    /*\r\n";
            s += "     * 일자별 근태 생성\r\n";
            s += "     * UNIQUE KEY(ocode, ecode, work_date)로 중복출근 방지\r\n";
            s += "     */\r\n";
            s += "    INSERT IGNORE INTO hr_attendance\r\n";
            s += "    (\r\n";
            s += "        ocode,\r\n";
            s += "        ecode,\r\n";
            s += "        work_date,\r\n";
            s += "        work_type,\r\n";
            s += "        check_in,\r\n";
            s += "        check_out,\r\n";
            s += "        outside_minutes,\r\n";
            s += "        break_minutes,\r\n";
            s += "        work_minutes,\r\n";
            s += "        overtime_minutes,\r\n";
            s += "        night_minutes,\r\n";
            s += "        holiday_minutes,\r\n";
            s += "        is_holiday,\r\n";
            s += "        status,\r\n";
            s += "        late_minutes,\r\n";
            s += "        early_leave_minutes,\r\n";
            s += "        leave_offset_minutes,\r\n";
            s += "        is_closed,\r\n";
            s += "        bigo,\r\n";
            s += "        data_creator,\r\n";
            s += "        data_updater\r\n";
            s += "    )\r\n";
            s += "    VALUES\r\n";
            s += "    (\r\n";
            s += "        p_ocode,\r\n";
            s += "        p_ecode,\r\n";
            s += "        v_work_date,\r\n";
            s += "        v_work_type,\r\n";
            s += "        v_now,\r\n";
            s += "        NULL,\r\n";
            s += "        0,\r\n";
            s += "        0,\r\n";
            s += "        0,\r\n";
            s += "        0,\r\n";
            s += "        0,\r\n";
            s += "        0,\r\n";
            s += "        v_is_holiday,\r\n";
            s += "        v_status,\r\n";
            s += "        v_late_minutes,\r\n";
            s += "        0,\r\n";
            s += "        0,\r\n";
            s += "        0,\r\n";
            s += "        '로그인 자동출근',\r\n";
            s += "        p_ecode,\r\n";
            s += "        p_ecode\r\n";
            s += "    );\r\n";
            s += "\r\n";
            // After INSERT IGNORE, ROW_COUNT() is 1 when a new row went in and 0 when an existing
            // row with the same key caused the insert to be skipped.
            s += "    SET v_inserted = ROW_COUNT();\r\n";
            s += "\r\n";
            s += "    IF v_inserted = 1 THEN\r\n";
            s += "\r\n";
            s += "        /* 출퇴근 원본 로그 기록 */\r\n";
            s += "        INSERT INTO hr_attendance_log\r\n";
            s += "        (\r\n";
            s += "            ocode,\r\n";
            s += "            ecode,\r\n";
            s += "            work_date,\r\n";
            s += "            event_type,\r\n";
            s += "            event_time,\r\n";
            s += "            device_type,\r\n";
            s += "            device_id,\r\n";
            s += "            ip_addr,\r\n";
            s += "            is_manual,\r\n";
            s += "            bigo,\r\n";
            s += "            data_creator\r\n";
            s += "        )\r\n";
            s += "        VALUES\r\n";
            s += "        (\r\n";
            s += "            p_ocode,\r\n";
            s += "            p_ecode,\r\n";
            s += "            v_work_date,\r\n";
            s += "            'IN',\r\n";
            s += "            v_now,\r\n";
            s += "            'HRPAYROLL_LOGIN',\r\n";
            s += "            '',\r\n";
            s += "            '',\r\n";
            s += "            0,\r\n";
            s += "            '로그인 자동출근',\r\n";
            s += "            p_ecode\r\n";
            s += "        );\r\n";
            s += "\r\n";
            s += "        COMMIT;\r\n";
            s += "\r\n";
            s += "        SELECT\r\n";
            s += "            'SUCCESS' AS result_code,\r\n";
            s += "            '자동출근이 완료되었습니다.' AS result_message,\r\n";
            s += "            v_now AS check_in_time;\r\n";
            s += "\r\n";
            s += "    ELSE\r\n";
            s += "\r\n";
            // Nothing was inserted, so the transaction is rolled back and ALREADY is reported. If
            // the existing row for the date has no check_in, the first ALREADY check above passed,
            // and check_in_time comes back NULL here.
            s += "        ROLLBACK;\r\n";
            s += "\r\n";
            s += "        SELECT\r\n";
            s += "            'ALREADY' AS result_code,\r\n";
            s += "            '오늘은 이미 출근 처리되었습니다.' AS result_message,\r\n";
            s += "            (\r\n";
            s += "                SELECT check_in\r\n";
            s += "                  FROM hr_attendance\r\n";
            s += "                 WHERE ocode = p_ocode\r\n";
            s += "                   AND ecode = p_ecode\r\n";
            s += "                   AND work_date = v_work_date\r\n";
            s += "                 LIMIT 1\r\n";
            s += "            ) AS check_in_time;\r\n";
            s += "\r\n";
            s += "    END IF;\r\n";
            s += "\r\n";
            s += "END\r\n";
            GVar.Db.ExecuteNonQuery(s);
        
            GVar.Db.ExecuteNonQuery("DROP PROCEDURE IF EXISTS `sp_hr_auto_check_out`");
            s = string.Empty;
            // Returns one row with result_code, result_message and check_out_time. Only SUCCESS
            // and ALREADY carry a time. A NULL p_session_id is matched as an empty string, as in
            // the other session procedures.
            s += "CREATE PROCEDURE `sp_hr_auto_check_out`(\r\n";
            s += "    IN p_ocode       INT,\r\n";
            s += "    IN p_ecode       INT,\r\n";
            s += "    IN p_session_id  VARCHAR(64),\r\n";
            s += "    IN p_reason      VARCHAR(255)\r\n";
            s += ")\r\n";
            s += "proc: BEGIN\r\n";
            s += "    DECLARE v_attendance_midx INT DEFAULT NULL;\r\n";
            s += "    DECLARE v_work_date DATE DEFAULT NULL;\r\n";
            s += "    DECLARE v_check_out DATETIME DEFAULT NULL;\r\n";
            s += "    DECLARE v_is_closed TINYINT DEFAULT 0;\r\n";
            s += "    DECLARE v_month_closed INT DEFAULT 0;\r\n";
            s += "\r\n";
            // The transaction, with the FOR UPDATE reads below, locks the connection row and then
            // the attendance row. Concurrent check-outs for the same session therefore wait
            // instead of both passing the checks.
            s += "    START TRANSACTION;\r\n";
            s += "\r\n";
            // The session id must match exactly. If no connection row carries it, the session
            // counts as replaced and nothing is changed.
            s += "    SELECT c.attendance_midx\r\n";
            s += "      INTO v_attendance_midx\r\n";
            s += "      FROM hr_employee_connection AS c\r\n";
            s += "     WHERE c.ocode = p_ocode\r\n";
            s += "       AND c.ecode = p_ecode\r\n";
            s += "       AND c.session_id = IFNULL(p_session_id, '')\r\n";
            s += "     LIMIT 1\r\n";
            s += "     FOR UPDATE;\r\n";
            s += "\r\n";
            s += "    IF v_attendance_midx IS NULL THEN\r\n";
            s += "        ROLLBACK;\r\n";
            s += "        SELECT\r\n";
            s += "            'SESSION_REPLACED' AS result_code,\r\n";
            s += "            '다른 로그인 세션이 사용 중이므로 현재 세션에서는 퇴근 처리하지 않았습니다.' AS result_message,\r\n";
            s += "            NULL AS check_out_time;\r\n";
            s += "        LEAVE proc;\r\n";
            s += "    END IF;\r\n";
            s += "\r\n";
            // v_is_closed marks a day-level close. It is read in the same locked statement as
            // check_out.
            s += "    SELECT work_date, check_out, is_closed\r\n";
            s += "      INTO v_work_date, v_check_out, v_is_closed\r\n";
            s += "      FROM hr_attendance\r\n";
            s += "     WHERE midx = v_attendance_midx\r\n";
            s += "     LIMIT 1\r\n";
            s += "     FOR UPDATE;\r\n";
            s += "\r\n";
            // Even when check-out already happened, the connection is stamped with that time and
            // CHECKED_OUT and then committed. This keeps the connection state in line with the
            // attendance row.
            s += "    IF v_check_out IS NOT NULL THEN\r\n";
            s += "        UPDATE hr_employee_connection\r\n";
            s += "           SET last_seen = NOW(),\r\n";
            s += "               close_at = v_check_out,\r\n";
            s += "               close_type = 'CHECKED_OUT'\r\n";
            s += "         WHERE ocode = p_ocode\r\n";
            s += "           AND ecode = p_ecode\r\n";
            s += "           AND session_id = IFNULL(p_session_id, '');\r\n";
            s += "\r\n";
            s += "        COMMIT;\r\n";
            s += "\r\n";
            s += "        SELECT\r\n";
            s += "            'ALREADY' AS result_code,\r\n";
            s += "            '이미 퇴근 처리되었습니다.' AS result_message,\r\n";
            s += "            v_check_out AS check_out_time;\r\n";
            s += "        LEAVE proc;\r\n";
            s += "    END IF;\r\n";
            s += "\r\n";
            // A closed day or a closed month rolls back, which releases the locks. The attendance
            // row is left as it is.
            s += "    IF v_is_closed = 1 THEN\r\n";
            s += "        ROLLBACK;\r\n";
            s += "        SELECT\r\n";
            s += "            'DAY_CLOSED' AS result_code,\r\n";
            s += "            '해당 일자의 근태가 마감되어 자동퇴근할 수 없습니다.' AS result_message,\r\n";
            s += "            NULL AS check_out_time;\r\n";
            s += "        LEAVE proc;\r\n";
            s += "    END IF;\r\n";
            s += "\r\n";
            s += "    SELECT COUNT(*)\r\n";
            s += "      INTO v_month_closed\r\n";
            s += "      FROM hr_attendance_monthly\r\n";
            s += "     WHERE ocode = p_ocode\r\n";
            s += "       AND ecode = p_ecode\r\n";
            s += "       AND pay_month = DATE_FORMAT(v_work_date, '%Y-%m')\r\n";
            s += "       AND status = 'CLOSED';\r\n";
            s += "\r\n";
            s += "    IF v_month_closed > 0 THEN\r\n";
            s += "        ROLLBACK;\r\n";
            s += "        SELECT\r\n";
            s += "            'MONTH_CLOSED' AS result_code,\r\n";
            s += "            '해당 월의 근태가 마감되어 자동퇴근할 수 없습니다.' AS result_message,\r\n";
            s += "            NULL AS check_out_time;\r\n";
            s += "        LEAVE proc;\r\n";
            s += "    END IF;\r\n";
            s += "\r\n";
            // Pending is passed as 0, so an early check-out here is labelled EARLY_LEAVE, never
            // EARLY_LEAVE_PENDING. The employee is recorded as data_updater. The CALL runs inside
            // this transaction, so its UPDATE and log insert commit with the connection update
            // below.
            s += "    CALL sp_hr_apply_check_out(\r\n";
            s += "        v_attendance_midx,\r\n";
            s += "        NOW(),\r\n";
            s += "        0,\r\n";
            s += "        IFNULL(p_reason, '자동퇴근'),\r\n";
            s += "        p_ecode\r\n";
            s += "    );\r\n";
            s += "\r\n";
            // sp_hr_apply_check_out returns nothing, so the stored check_out is read back. It may
            // differ from NOW() because of the clamps inside that procedure.
            s += "    SELECT check_out\r\n";
            s += "      INTO v_check_out\r\n";
            s += "      FROM hr_attendance\r\n";
            s += "     WHERE midx = v_attendance_midx\r\n";
            s += "     LIMIT 1;\r\n";
            s += "\r\n";
            // close_at records the attendance check-out time rather than NOW(), while last_seen
            // records the moment of this call.
            s += "    UPDATE hr_employee_connection\r\n";
            s += "       SET last_seen = NOW(),\r\n";
            s += "           close_at = v_check_out,\r\n";
            s += "           close_type = 'CHECKED_OUT'\r\n";
            s += "     WHERE ocode = p_ocode\r\n";
            s += "       AND ecode = p_ecode\r\n";
            s += "       AND session_id = IFNULL(p_session_id, '');\r\n";
            s += "\r\n";
            s += "    COMMIT;\r\n";
            s += "\r\n";
            s += "    SELECT\r\n";
            s += "        'SUCCESS' AS result_code,\r\n";
            s += "        '자동퇴근이 완료되었습니다.' AS result_message,\r\n";
            s += "        v_check_out AS check_out_time;\r\n";
            s += "END\r\n";
            GVar.Db.ExecuteNonQuery(s);

            GVar.Db.ExecuteNonQuery("DROP PROCEDURE IF EXISTS `sp_hr_connection_start`");
            s = string.Empty;
            // Returns one row with result_code, result_message, server_now, work_date,
            // shift_end_at and check_out_time. Both branches use the same six columns, so the
            // result always has the same shape.
            s += "CREATE PROCEDURE `sp_hr_connection_start`(\r\n";
            s += "    IN p_ocode       INT,\r\n";
            s += "    IN p_ecode       INT,\r\n";
            s += "    IN p_session_id  VARCHAR(64),\r\n";
            s += "    IN p_device_id   VARCHAR(100),\r\n";
            s += "    IN p_ip_addr     VARCHAR(50)\r\n";
            s += ")\r\n";
            s += "proc: BEGIN\r\n";
            s += "    DECLARE v_attendance_midx INT DEFAULT NULL;\r\n";
            s += "    DECLARE v_work_date DATE DEFAULT NULL;\r\n";
            s += "    DECLARE v_check_out DATETIME DEFAULT NULL;\r\n";
            s += "    DECLARE v_shift_end DATETIME DEFAULT NULL;\r\n";
            s += "\r\n";
            s += "    /*\r\n";
            s += "     * 야간근무 재접속을 고려하여 오늘 또는 전날의 미퇴근 자료를 우선한다.\r\n";
            s += "     * 자동출근 프로시저가 먼저 실행되므로 일반적으로 오늘 자료가 조회된다.\r\n";
            s += "     */\r\n";
            // Only checked-in rows dated yesterday or today are considered. Open rows sort first,
            // then the newer date, then the higher midx. For example, an open night shift from
            // yesterday is chosen over a finished row from today. shift_end is worked out the same
            // way as in sp_hr_apply_check_out.
            s += "    SELECT\r\n";
            s += "        a.midx,\r\n";
            s += "        a.work_date,\r\n";
            s += "        a.check_out,\r\n";
            s += "        IF(\r\n";
            s += "            wt.end_time <= wt.start_time,\r\n";
            s += "            DATE_ADD(TIMESTAMP(a.work_date, wt.end_time), INTERVAL 1 DAY),\r\n";
            s += "            TIMESTAMP(a.work_date, wt.end_time)\r\n";
            s += "        )\r\n";
            s += "    INTO\r\n";
            s += "        v_attendance_midx,\r\n";
            s += "        v_work_date,\r\n";
            s += "        v_check_out,\r\n";
            s += "        v_shift_end\r\n";
            s += "    FROM hr_attendance AS a\r\n";
            s += "    INNER JOIN hr_work_type AS wt\r\n";
            s += "            ON wt.midx = a.work_type\r\n";
            s += "           AND wt.ocode = a.ocode\r\n";
            s += "    WHERE a.ocode = p_ocode\r\n";
            s += "      AND a.ecode = p_ecode\r\n";
            s += "      AND a.check_in IS NOT NULL\r\n";
            s += "      AND a.work_date BETWEEN DATE_SUB(CURDATE(), INTERVAL 1 DAY) AND CURDATE()\r\n";
            s += "    ORDER BY\r\n";
            s += "        IF(a.check_out IS NULL, 0, 1),\r\n";
            s += "        a.work_date DESC,\r\n";
            s += "        a.midx DESC\r\n";
            s += "    LIMIT 1;\r\n";
            s += "\r\n";
            // With no candidate row, NO_ATTENDANCE is returned and no connection row is written.
            s += "    IF v_attendance_midx IS NULL THEN\r\n";
            s += "        SELECT\r\n";
            s += "            'NO_ATTENDANCE' AS result_code,\r\n";
            s += "            '오늘 출근자료를 찾을 수 없어 접속상태 확인을 시작하지 못했습니다.' AS result_message,\r\n";
            s += "            NOW() AS server_now,\r\n";
            s += "            NULL AS work_date,\r\n";
            s += "            NULL AS shift_end_at,\r\n";
            s += "            NULL AS check_out_time;\r\n";
            s += "        LEAVE proc;\r\n";
            s += "    END IF;\r\n";
            s += "\r\n";
            // A connection row is only written while the chosen attendance is open. If every
            // candidate is already checked out, SUCCESS is still returned with check_out_time set,
            // and nothing is stored.
            s += "    IF v_check_out IS NULL THEN\r\n";
            s += "        INSERT INTO hr_employee_connection\r\n";
            s += "        (\r\n";
            s += "            ocode,\r\n";
            s += "            ecode,\r\n";
            s += "            attendance_midx,\r\n";
            s += "            work_date,\r\n";
            s += "            session_id,\r\n";
            s += "            device_id,\r\n";
            s += "            ip_addr,\r\n";
            s += "            login_at,\r\n";
            s += "            last_seen,\r\n";
            s += "            close_at,\r\n";
            s += "            close_type\r\n";
            s += "        )\r\n";
            s += "        VALUES\r\n";
            s += "        (\r\n";
            s += "            p_ocode,\r\n";
            s += "            p_ecode,\r\n";
            s += "            v_attendance_midx,\r\n";
            s += "            v_work_date,\r\n";
            s += "            IFNULL(p_session_id, ''),\r\n";
            s += "            IFNULL(p_device_id, ''),\r\n";
            s += "            IFNULL(p_ip_addr, ''),\r\n";
            s += "            NOW(),\r\n";
            s += "            NOW(),\r\n";
            s += "            NULL,\r\n";
            s += "            ''\r\n";
            s += "        )\r\n";
            // On a duplicate key, the existing row is taken over by this login: the session,
            // device and attendance link are replaced, and close_at and close_type are cleared.
            // The other session procedures match session_id, so they report SESSION_REPLACED to
            // the session that lost its row.
            s += "        ON DUPLICATE KEY UPDATE\r\n";
            s += "            attendance_midx = VALUES(attendance_midx),\r\n";
            s += "            work_date = VALUES(work_date),\r\n";
            s += "            session_id = VALUES(session_id),\r\n";
            s += "            device_id = VALUES(device_id),\r\n";
            s += "            ip_addr = VALUES(ip_addr),\r\n";
            s += "            login_at = VALUES(login_at),\r\n";
            s += "            last_seen = VALUES(last_seen),\r\n";
            s += "            close_at = NULL,\r\n";
            s += "            close_type = '';\r\n";
            s += "    END IF;\r\n";
            s += "\r\n";
            // server_now lets the caller compare its own clock with the database's when using
            // shift_end_at.
            s += "    SELECT\r\n";
            s += "        'SUCCESS' AS result_code,\r\n";
            s += "        '접속상태 확인을 시작했습니다.' AS result_message,\r\n";
            s += "        NOW() AS server_now,\r\n";
            s += "        v_work_date AS work_date,\r\n";
            s += "        v_shift_end AS shift_end_at,\r\n";
            s += "        v_check_out AS check_out_time;\r\n";
            s += "END\r\n";
            GVar.Db.ExecuteNonQuery(s);

            GVar.Db.ExecuteNonQuery("DROP PROCEDURE IF EXISTS `sp_hr_finalize_pending_attendance`");
            s = string.Empty;
            // p_grace_minutes is how long a connection must have been silent, and a shift must
            // have ended, before a row is finalised. The procedure returns one row with the
            // processed count.
            s += "CREATE PROCEDURE `sp_hr_finalize_pending_attendance`(\r\n";
            s += "    IN p_grace_minutes INT\r\n";
            s += ")\r\n";
            s += "proc: BEGIN\r\n";
            s += "    DECLARE v_done INT DEFAULT 0;\r\n";
            s += "    DECLARE v_attendance_midx INT DEFAULT 0;\r\n";
            s += "    DECLARE v_ocode INT DEFAULT 0;\r\n";
            s += "    DECLARE v_ecode INT DEFAULT 0;\r\n";
            s += "    DECLARE v_candidate_check_out DATETIME DEFAULT NULL;\r\n";
            s += "    DECLARE v_shift_end DATETIME DEFAULT NULL;\r\n";
            s += "    DECLARE v_early_grace INT DEFAULT 0;\r\n";
            s += "    DECLARE v_pending TINYINT DEFAULT 0;\r\n";
            s += "    DECLARE v_processed INT DEFAULT 0;\r\n";
            s += "\r\n";
            // A row is selected only when all of these hold: the attendance is open and not
            // day-closed; its connection's last_seen is older than the grace period; its shift end
            // is older than the grace period; and its month has no CLOSED monthly row.
            s += "    DECLARE cur_pending CURSOR FOR\r\n";
            s += "        SELECT\r\n";
            s += "            a.midx,\r\n";
            s += "            a.ocode,\r\n";
            s += "            a.ecode,\r\n";
            // The WHERE clause requires last_seen, so this yields close_at when it is set, for
            // example by sp_hr_record_program_close, and last_seen otherwise.
            s += "            COALESCE(c.close_at, c.last_seen, a.check_in) AS candidate_check_out,\r\n";
            s += "            IF(\r\n";
            s += "                wt.end_time <= wt.start_time,\r\n";
            s += "                DATE_ADD(TIMESTAMP(a.work_date, wt.end_time), INTERVAL 1 DAY),\r\n";
            s += "                TIMESTAMP(a.work_date, wt.end_time)\r\n";
            s += "            ) AS shift_end_at,\r\n";
            s += "            wt.early_leave_grace_minutes\r\n";
            s += "        FROM hr_employee_connection AS c\r\n";
            s += "        INNER JOIN hr_attendance AS a\r\n";
            s += "                ON a.midx = c.attendance_midx\r\n";
            s += "        INNER JOIN hr_work_type AS wt\r\n";
            s += "                ON wt.midx = a.work_type\r\n";
            s += "               AND wt.ocode = a.ocode\r\n";
            s += "        WHERE a.check_in IS NOT NULL\r\n";
            s += "          AND a.check_out IS NULL\r\n";
            s += "          AND a.is_closed = 0\r\n";
            s += "          AND c.last_seen IS NOT NULL\r\n";
            s += "          AND c.last_seen <= DATE_SUB(NOW(), INTERVAL p_grace_minutes MINUTE)\r\n";
            s += "          AND IF(\r\n";
            s += "                wt.end_time <= wt.start_time,\r\n";
            s += "                DATE_ADD(TIMESTAMP(a.work_date, wt.end_time), INTERVAL 1 DAY),\r\n";
            s += "                TIMESTAMP(a.work_date, wt.end_time)\r\n";
            s += "              ) <= DATE_SUB(NOW(), INTERVAL p_grace_minutes MINUTE)\r\n";
            s += "          AND NOT EXISTS\r\n";
            s += "          (\r\n";
            s += "              SELECT 1\r\n";
            s += "                FROM hr_attendance_monthly AS am\r\n";
            s += "               WHERE am.ocode = a.ocode\r\n";
            s += "                 AND am.ecode = a.ecode\r\n";
            s += "                 AND am.pay_month = DATE_FORMAT(a.work_date, '%Y-%m')\r\n";
            s += "                 AND am.status = 'CLOSED'\r\n";
            s += "          );\r\n";
            s += "\r\n";
            // MySQL requires handlers to be declared after cursors. This handler sets v_done once
            // FETCH runs out of rows, and execution then continues to the check after the FETCH.
            s += "    DECLARE CONTINUE HANDLER FOR NOT FOUND SET v_done = 1;\r\n";
            s += "\r\n";
            // The cursor's query is evaluated at OPEN, so this clamp takes effect in its WHERE
            // clause. A NULL or 3 becomes 15, while a 5 or a 30 stays as given.
            s += "    IF p_grace_minutes IS NULL OR p_grace_minutes < 5 THEN\r\n";
            s += "        SET p_grace_minutes = 15;\r\n";
            s += "    END IF;\r\n";
            s += "\r\n";
            s += "    OPEN cur_pending;\r\n";
            s += "\r\n";
            s += "    read_loop: LOOP\r\n";
            // v_done is tested right after FETCH so that the last row's values are not processed a
            // second time once the cursor is empty.
            s += "        FETCH cur_pending\r\n";
            s += "         INTO v_attendance_midx,\r\n";
            s += "              v_ocode,\r\n";
            s += "              v_ecode,\r\n";
            s += "              v_candidate_check_out,\r\n";
            s += "              v_shift_end,\r\n";
            s += "              v_early_grace;\r\n";
            s += "\r\n";
            s += "        IF v_done = 1 THEN\r\n";
            s += "            LEAVE read_loop;\r\n";
            s += "        END IF;\r\n";
            s += "\r\n";
            // The candidate time is kept at or before now. sp_hr_apply_check_out clamps it to now
            // as well.
            s += "        IF v_candidate_check_out IS NULL THEN\r\n";
            s += "            SET v_candidate_check_out = NOW();\r\n";
            s += "        END IF;\r\n";
            s += "\r\n";
            s += "        IF v_candidate_check_out > NOW() THEN\r\n";
            s += "            SET v_candidate_check_out = NOW();\r\n";
            s += "        END IF;\r\n";
            s += "\r\n";
            // Example: shift end 18:00, early grace 10. Last seen 17:00 is before 17:50, so the
            // row is pending, and the status becomes EARLY_LEAVE_PENDING. Last seen 17:55 is not
            // pending, so it is a plain check-out.
            s += "        SET v_pending = IF(\r\n";
            s += "            v_candidate_check_out < DATE_SUB(v_shift_end, INTERVAL v_early_grace MINUTE),\r\n";
            s += "            1,\r\n";
            s += "            0\r\n";
            s += "        );\r\n";
            s += "\r\n";
            // The employee is passed as data_updater. The reason text differs between the pending
            // and non-pending cases, and it ends up in bigo and in the OUT log row.
            s += "        CALL sp_hr_apply_check_out(\r\n";
            s += "            v_attendance_midx,\r\n";
            s += "            v_candidate_check_out,\r\n";
            s += "            v_pending,\r\n";
            s += "            IF(v_pending = 1, '재접속 없음 - 조퇴의심 자동기록', '접속종료 감지 자동퇴근'),\r\n";
            s += "            v_ecode\r\n";
            s += "        );\r\n";
            s += "\r\n";
            // This updates every connection row of this employee that points at the same
            // attendance. The close_type mirrors the pending decision.
            s += "        UPDATE hr_employee_connection\r\n";
            s += "           SET close_at = v_candidate_check_out,\r\n";
            s += "               close_type = IF(v_pending = 1, 'EARLY_LEAVE_PENDING', 'AUTO_CHECKED_OUT')\r\n";
            s += "         WHERE ocode = v_ocode\r\n";
            s += "           AND ecode = v_ecode\r\n";
            s += "           AND attendance_midx = v_attendance_midx;\r\n";
            s += "\r\n";
            // The counter goes up once per fetched row, whether or not sp_hr_apply_check_out
            // changed that attendance.
            s += "        SET v_processed = v_processed + 1;\r\n";
            s += "    END LOOP;\r\n";
            s += "\r\n";
            s += "    CLOSE cur_pending;\r\n";
            s += "\r\n";
            s += "    SELECT\r\n";
            s += "        'SUCCESS' AS result_code,\r\n";
            s += "        v_processed AS processed_count,\r\n";
            s += "        NOW() AS processed_at;\r\n";
            s += "END\r\n";
            GVar.Db.ExecuteNonQuery(s);

            GVar.Db.ExecuteNonQuery("DROP PROCEDURE IF EXISTS `sp_hr_heartbeat`");

            s = string.Empty;
            // Returns one row with result_code, result_message, server_now, shift_end_at and
            // check_out_time, so the client can notice that its shift has ended or that it was
            // checked out.
            s += "CREATE PROCEDURE `sp_hr_heartbeat`(\r\n";
            s += "    IN p_ocode       INT,\r\n";
            s += "    IN p_ecode       INT,\r\n";
            s += "    IN p_session_id  VARCHAR(64)\r\n";
            s += ")\r\n";
            s += "proc: BEGIN\r\n";
            s += "    DECLARE v_exists INT DEFAULT 0;\r\n";
            s += "\r\n";
            // A count of 0 means another login has taken over this employee's connection row, or
            // that none was started. In that case SESSION_REPLACED is returned and last_seen is
            // not touched.
            s += "    SELECT COUNT(*)\r\n";
            s += "      INTO v_exists\r\n";
            s += "      FROM hr_employee_connection\r\n";
            s += "     WHERE ocode = p_ocode\r\n";
            s += "       AND ecode = p_ecode\r\n";
            s += "       AND session_id = IFNULL(p_session_id, '');\r\n";
            s += "\r\n";
            s += "    IF v_exists = 0 THEN\r\n";
            s += "        SELECT\r\n";
            s += "            'SESSION_REPLACED' AS result_code,\r\n";
            s += "            '다른 로그인 세션이 시작되어 현재 하트비트를 중지합니다.' AS result_message,\r\n";
            s += "            NOW() AS server_now,\r\n";
            s += "            NULL AS shift_end_at,\r\n";
            s += "            NULL AS check_out_time;\r\n";
            s += "        LEAVE proc;\r\n";
            s += "    END IF;\r\n";
            s += "\r\n";
            // Refreshing last_seen keeps this connection out of
            // sp_hr_finalize_pending_attendance's grace-period filter.
            s += "    UPDATE hr_employee_connection\r\n";
            s += "       SET last_seen = NOW()\r\n";
            s += "     WHERE ocode = p_ocode\r\n";
            s += "       AND ecode = p_ecode\r\n";
            s += "       AND session_id = IFNULL(p_session_id, '');\r\n";
            s += "\r\n";
            // If the linked attendance or work type row is missing, the inner joins match nothing
            // and this SUCCESS reply comes back as an empty result set.
            s += "    SELECT\r\n";
            s += "        'SUCCESS' AS result_code,\r\n";
            s += "        '' AS result_message,\r\n";
            s += "        NOW() AS server_now,\r\n";
            s += "        IF(\r\n";
            s += "            wt.end_time <= wt.start_time,\r\n";
            s += "            DATE_ADD(TIMESTAMP(a.work_date, wt.end_time), INTERVAL 1 DAY),\r\n";
            s += "            TIMESTAMP(a.work_date, wt.end_time)\r\n";
            s += "        ) AS shift_end_at,\r\n";
            s += "        a.check_out AS check_out_time\r\n";
            s += "    FROM hr_employee_connection AS c\r\n";
            s += "    INNER JOIN hr_attendance AS a\r\n";
            s += "            ON a.midx = c.attendance_midx\r\n";
            s += "    INNER JOIN hr_work_type AS wt\r\n";
            s += "            ON wt.midx = a.work_type\r\n";
            s += "           AND wt.ocode = a.ocode\r\n";
            s += "    WHERE c.ocode = p_ocode\r\n";
            s += "      AND c.ecode = p_ecode\r\n";
            s += "      AND c.session_id = IFNULL(p_session_id, '')\r\n";
            s += "    LIMIT 1;\r\n";
            s += "END\r\n";
            GVar.Db.ExecuteNonQuery(s);

            GVar.Db.ExecuteNonQuery("DROP PROCEDURE IF EXISTS `sp_hr_record_program_close`");
            s = string.Empty;
            // Returns one row with result_code, result_message and close_time. p_close_type is
            // stored, cut to 30 characters.
            s += "CREATE PROCEDURE `sp_hr_record_program_close`(\r\n";
            s += "    IN p_ocode       INT,\r\n";
            s += "    IN p_ecode       INT,\r\n";
            s += "    IN p_session_id  VARCHAR(64),\r\n";
            s += "    IN p_close_type  VARCHAR(30)\r\n";
            s += ")\r\n";
            s += "proc: BEGIN\r\n";
            s += "    DECLARE v_exists INT DEFAULT 0;\r\n";
            s += "\r\n";
            // The same session test as the heartbeat: a session that has been replaced cannot
            // overwrite the close time of the newer session.
            s += "    SELECT COUNT(*)\r\n";
            s += "      INTO v_exists\r\n";
            s += "      FROM hr_employee_connection\r\n";
            s += "     WHERE ocode = p_ocode\r\n";
            s += "       AND ecode = p_ecode\r\n";
            s += "       AND session_id = IFNULL(p_session_id, '');\r\n";
            s += "\r\n";
            s += "    IF v_exists = 0 THEN\r\n";
            s += "        SELECT\r\n";
            s += "            'SESSION_REPLACED' AS result_code,\r\n";
            s += "            '다른 로그인 세션이 사용 중이므로 현재 종료기록은 반영하지 않았습니다.' AS result_message,\r\n";
            s += "            NOW() AS close_time;\r\n";
            s += "        LEAVE proc;\r\n";
            s += "    END IF;\r\n";
            s += "\r\n";
            // close_at set here is what sp_hr_finalize_pending_attendance takes first as the
            // check-out time. Closing the program therefore fixes the check-out moment even if
            // finalisation runs later.
            s += "    UPDATE hr_employee_connection\r\n";
            s += "       SET last_seen = NOW(),\r\n";
            s += "           close_at = NOW(),\r\n";
            s += "           close_type = LEFT(IFNULL(p_close_type, ''), 30)\r\n";
            s += "     WHERE ocode = p_ocode\r\n";
            s += "       AND ecode = p_ecode\r\n";
            s += "       AND session_id = IFNULL(p_session_id, '');\r\n";
            s += "\r\n";
            s += "    SELECT\r\n";
            s += "        'SUCCESS' AS result_code,\r\n";
            s += "        '프로그램 종료시각을 기록했습니다.' AS result_message,\r\n";
            s += "        NOW() AS close_time;\r\n";
            s += "END\r\n";
            GVar.Db.ExecuteNonQuery(s);
 
            // true is returned once the last statement has been issued. The results of the
            // ExecuteNonQuery calls are not read.
            return true;
        }
    }
}
