/*
 * Creates, when missing, the MySQL tables behind employee sessions, attendance, leave, holidays
 * and payroll, one `CREATE TABLE IF NOT EXISTS` statement at a time. Each statement is built up in
 * one reused string and passed to GVar.Db.ExecuteNonQuery before the next is built, so the string
 * holds one full statement at each call. Only hr_attendance_monthly declares real foreign keys,
 * and they point at `employees` and `offices`, which are not created here. The other `fk_` names
 * are plain indexes. A table that already exists is left as it is, so new or changed columns here
 * never reach it.
 */
using MjLib;
using MjWpfForms;
using System.Data.Common;
using System.Dynamic;
using System.Net.Http;
using System.Net.Mail;
using System.Printing;
using System.Windows;
using System.Windows.Controls;

namespace J3Main
{
    public partial class AddonRegisterWindow : Window
    {
        /// <summary>
        /// Runs its statements in a fixed order, but none of them depends on a table made earlier
        /// in this method, so the order could change. The exception is hr_attendance_monthly, which
        /// needs `employees` and `offices` with a `code` column to exist already. Each fragment
        /// starts with a space, so the joined string keeps keywords apart, as in ") " followed by "
        /// COMMENT=...". Calling it twice changes nothing, because IF NOT EXISTS skips existing
        /// tables.
        /// </summary>
        private void CreateHrPayrollOperationalTables()
        {
            string sql = string.Empty;
            // Keyed on (ocode, ecode) alone, so each employee has at most one row per workplace. A
            // new login must overwrite that row rather than add a second one.
            sql = "CREATE TABLE IF NOT EXISTS `hr_employee_connection` (";
            sql += " `ocode` int(11) NOT NULL COMMENT '사업장코드',";
            sql += " `ecode` int(11) NOT NULL COMMENT '사원코드',";
            // 0 is the default here and means no linked attendance row, since NOT NULL rules out
            // NULL for that case.
            sql += " `attendance_midx` int(11) NOT NULL DEFAULT '0' COMMENT '현재 근태 hr_attendance.midx',";
            sql += " `work_date` date DEFAULT NULL COMMENT '현재 근무일자',";
            sql += " `session_id` varchar(64) NOT NULL DEFAULT '' COMMENT '프로그램 로그인 세션',";
            sql += " `device_id` varchar(100) NOT NULL DEFAULT '' COMMENT 'PC명/장치명',";
            sql += " `ip_addr` varchar(50) NOT NULL DEFAULT '' COMMENT '접속 IP',";
            sql += " `login_at` datetime DEFAULT NULL COMMENT '현재 세션 로그인시각',";
            sql += " `last_seen` datetime DEFAULT NULL COMMENT '마지막 하트비트 시각',";
            sql += " `close_at` datetime DEFAULT NULL COMMENT '정상 프로그램 종료시각',";
            sql += " `close_type` varchar(30) NOT NULL DEFAULT '' COMMENT '종료/후처리 구분',";
            // data_created has no default, so under strict SQL mode an insert that leaves it out
            // is rejected. data_updated below is filled in and refreshed by MySQL on every change
            // to the row.
            sql += " `data_created` datetime NOT NULL COMMENT '자료등록일시',";
            sql += " `data_updated` timestamp NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            sql += " PRIMARY KEY (`ocode`,`ecode`),";
            // last_seen gets an index of its own, so rows can be filtered by heartbeat time across
            // all workplaces without giving ocode first.
            sql += " KEY `idx_hr_employee_connection_last_seen` (`last_seen`),";
            sql += " KEY `idx_hr_employee_connection_work_date` (`ocode`,`work_date`,`close_type`),";
            sql += " KEY `idx_hr_employee_connection_attendance` (`attendance_midx`),";
            sql += " KEY `fk_hr_employee_connection_ecode` (`ecode`)";
            sql += ") ";
            sql += " COMMENT='직원 프로그램 접속상태'";
            sql += " COLLATE='utf8_general_ci'";
            sql += " ENGINE=InnoDB";

            // The statement runs as soon as it is complete. The same variable is then reassigned
            // from scratch with `=`, not `+=`, for the next table.
            GVar.Db.ExecuteNonQuery(sql);

            // Links employees to pay items. gcode holds the item code, which the column comment
            // ties to hr_gejung.midx; no constraint enforces that link.
            sql = "CREATE TABLE IF NOT EXISTS `hr_employee_pay_item` (";
            sql += " `midx` int(11) NOT NULL AUTO_INCREMENT,";
            sql += " `ocode` int(11) NOT NULL DEFAULT '1' COMMENT '사업장코드',";
            sql += " `ecode` int(11) NOT NULL COMMENT '직원코드',";
            sql += " `gcode` int(11) NOT NULL COMMENT 'hr_gejung.midx',";
            // decimal(15,2) stores exact amounts up to 13 digits before the point, so the largest
            // value is 9999999999999.99.
            sql += " `default_amount` decimal(15,2) NOT NULL DEFAULT '0.00' COMMENT '기본금액',";
            sql += " `use_yn` tinyint(1) NOT NULL DEFAULT '1' COMMENT '사용여부',";
            sql += " `iord` int(11) NOT NULL DEFAULT '0' COMMENT '정렬순서',";
            // Kept separate from use_yn, so an item can be active (use_yn 1) and still not marked
            // as configured by the user (is_configured 0).
            sql += " `is_configured` tinyint(1) NOT NULL DEFAULT '0' COMMENT '사용자가 실제 기본수당으로 설정했는지 여부',";
            sql += " `data_created` datetime NOT NULL,";
            sql += " `data_creator` int(11) NOT NULL DEFAULT '0',";
            sql += " `data_updated` timestamp NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP,";
            sql += " `data_updater` int(11) NOT NULL DEFAULT '0',";
            sql += " PRIMARY KEY (`midx`),";
            // The unique key allows one row per employee per pay item in a workplace. Adding the
            // same gcode twice for an employee fails with a duplicate-key error unless the insert
            // is written as an upsert.
            sql += " UNIQUE KEY `uk_hr_employee_pay_item` (`ocode`,`ecode`,`gcode`),";
            // Ends with use_yn and iord, so an employee's active items can be read in display
            // order from this index alone.
            sql += " KEY `ix_hr_employee_pay_item_emp` (`ocode`,`ecode`,`use_yn`,`iord`),";
            sql += " KEY `ix_hr_employee_pay_item_gcode` (`gcode`),";
            sql += " KEY `fk_hr_employee_pay_item_ecode` (`ecode`)";
            sql += ") ";
            sql += " COMMENT='직원별 기본 급여항목'";
            sql += " COLLATE='utf8_general_ci'";
            sql += " ENGINE=InnoDB";

            GVar.Db.ExecuteNonQuery(sql);

            // Has no unique key, so the table does not reject overlapping date ranges for the same
            // employee; any such check has to happen in code.
            sql = "CREATE TABLE IF NOT EXISTS `hr_employee_work_type` (";
            sql += " `midx` int(11) NOT NULL AUTO_INCREMENT,";
            sql += " `ocode` int(11) NOT NULL DEFAULT '1' COMMENT '사업장코드',";
            sql += " `ecode` int(11) NOT NULL COMMENT '사원코드',";
            sql += " `work_type` int(11) NOT NULL COMMENT '근무유형코드',";
            sql += " `start_date` date NOT NULL COMMENT '적용시작일',";
            // end_date may be NULL, which the schema allows for an assignment with no end.
            // start_date is required.
            sql += " `end_date` date DEFAULT NULL COMMENT '적용종료일',";
            sql += " `use_yn` tinyint(1) NOT NULL DEFAULT '1' COMMENT '사용여부',";
            sql += " `bigo` varchar(255) NOT NULL DEFAULT '' COMMENT '비고',";
            sql += " `data_created` datetime NOT NULL COMMENT '자료등록일시',";
            sql += " `data_creator` int(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            sql += " `data_updated` timestamp NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            sql += " `data_updater` int(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            sql += " PRIMARY KEY (`midx`),";
            sql += " KEY `idx_hr_employee_work_type_emp` (`ocode`,`ecode`,`start_date`,`end_date`),";
            sql += " KEY `fk_hr_employee_work_type_work_type` (`work_type`),";
            sql += " KEY `fk_hr_employee_work_type_emp` (`ecode`)";
            sql += ") ";
            sql += " COMMENT='사원별 근무유형 적용'";
            sql += " COLLATE='utf8_general_ci'";
            sql += " ENGINE=InnoDB";

            GVar.Db.ExecuteNonQuery(sql);

            // Holds one summary row per employee per day, with all durations in whole minutes as
            // int, so 1 hour 30 minutes is stored as 90.
            sql = "CREATE TABLE IF NOT EXISTS `hr_attendance` (";
            sql += " `midx` int(11) NOT NULL AUTO_INCREMENT,";
            sql += " `ocode` int(11) NOT NULL DEFAULT '1' COMMENT '사업장코드',";
            sql += " `ecode` int(11) NOT NULL COMMENT '사원코드',";
            sql += " `work_date` date NOT NULL COMMENT '근무일자',";
            sql += " `work_type` int(11) NOT NULL DEFAULT '1' COMMENT '근무유형코드',";
            sql += " `check_in` datetime DEFAULT NULL COMMENT '출근시간',";
            sql += " `check_out` datetime DEFAULT NULL COMMENT '퇴근시간',";
            sql += " `outside_minutes` int(11) NOT NULL DEFAULT '0' COMMENT '외출시간(분)',";
            sql += " `break_minutes` int(11) NOT NULL DEFAULT '0' COMMENT '점심시간(분)',";
            sql += " `work_minutes` int(11) NOT NULL DEFAULT '0' COMMENT '실근무시간(분)',";
            sql += " `overtime_minutes` int(11) NOT NULL DEFAULT '0' COMMENT '연장근무시간(분)',";
            sql += " `night_minutes` int(11) NOT NULL DEFAULT '0' COMMENT '야간근무시간(분)',";
            sql += " `holiday_minutes` int(11) NOT NULL DEFAULT '0' COMMENT '휴일근무시간(분)',";
            sql += " `is_holiday` tinyint(1) NOT NULL DEFAULT '0' COMMENT '휴일여부',";
            // status is a free varchar(20), not an ENUM, so the listed values are not enforced.
            // The longest one listed, HOLIDAY_WORK at 12 characters, fits.
            sql += " `status` varchar(20) NOT NULL DEFAULT 'NORMAL' COMMENT 'NORMAL/LATE/EARLY_LEAVE/ABSENT/HOLIDAY_WORK/LEAVE/MANUAL',";
            sql += " `late_minutes` int(11) NOT NULL DEFAULT '0' COMMENT '실제 지각시간(분)',";
            sql += " `early_leave_minutes` int(11) NOT NULL DEFAULT '0' COMMENT '실제 조퇴시간(분)',";
            // Stored apart from late_minutes and early_leave_minutes rather than subtracted from
            // them, so the raw late and early figures stay as recorded.
            sql += " `leave_offset_minutes` int(11) NOT NULL DEFAULT '0' COMMENT '지각/조퇴 중 시간연차로 보전한 시간(분)',";
            sql += " `is_closed` tinyint(1) NOT NULL DEFAULT '0' COMMENT '일근태마감여부',";
            sql += " `bigo` varchar(255) NOT NULL DEFAULT '' COMMENT '비고',";
            sql += " `data_created` datetime NOT NULL COMMENT '자료등록일시',";
            sql += " `data_creator` int(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            sql += " `data_updated` timestamp NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            sql += " `data_updater` int(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            sql += " PRIMARY KEY (`midx`),";
            // The unique key on (ocode, ecode, work_date) allows only one attendance row per
            // employee per date. A second insert for the same day fails instead of adding a row.
            sql += " UNIQUE KEY `uk_hr_attendance_emp_date` (`ocode`,`ecode`,`work_date`),";
            sql += " KEY `idx_hr_attendance_date` (`ocode`,`work_date`,`status`),";
            sql += " KEY `fk_hr_attendance_work_type` (`work_type`),";
            sql += " KEY `fk_hr_attendance_emp` (`ecode`)";
            sql += ") ";
            sql += " COMMENT='일자별 근태'";
            sql += " COLLATE='utf8_general_ci'";
            sql += " ENGINE=InnoDB";

            GVar.Db.ExecuteNonQuery(sql);

            // Stores before and after copies of a punch record, so a manual change can be traced
            // back.
            sql = "CREATE TABLE IF NOT EXISTS `hr_attendance_edit_log` (";
            sql += " `midx` int(11) NOT NULL AUTO_INCREMENT,";
            sql += " `ocode` int(11) NOT NULL DEFAULT '1' COMMENT '사업장코드',";
            sql += " `ecode` int(11) NOT NULL COMMENT '사원코드',";
            sql += " `work_date` date NOT NULL COMMENT '근무일자',";
            // log_midx defaults to 0 when no punch row is named. The column comment ties it to
            // hr_attendance_log.midx, but no constraint does.
            sql += " `log_midx` int(11) NOT NULL DEFAULT '0' COMMENT '수정대상 hr_attendance_log.midx',";
            sql += " `action_type` varchar(20) NOT NULL COMMENT 'INSERT/UPDATE/DELETE',";
            // The before and after columns are nullable, so a row can leave one side empty: an
            // added punch has no before values and a deleted one has no after values.
            sql += " `event_type_before` varchar(20) DEFAULT NULL COMMENT '수정 전 처리구분',";
            sql += " `event_time_before` datetime DEFAULT NULL COMMENT '수정 전 처리일시',";
            sql += " `bigo_before` varchar(255) DEFAULT NULL COMMENT '수정 전 비고',";
            sql += " `event_type_after` varchar(20) DEFAULT NULL COMMENT '수정 후 처리구분',";
            sql += " `event_time_after` datetime DEFAULT NULL COMMENT '수정 후 처리일시',";
            sql += " `bigo_after` varchar(255) DEFAULT NULL COMMENT '수정 후 비고',";
            sql += " `reason` varchar(255) NOT NULL DEFAULT '' COMMENT '수정/삭제 사유',";
            sql += " `data_created` datetime NOT NULL COMMENT '수정일시',";
            sql += " `data_creator` int(11) NOT NULL DEFAULT '0' COMMENT '수정자',";
            sql += " PRIMARY KEY (`midx`),";
            sql += " KEY `idx_hr_attendance_edit_emp_date` (`ocode`,`ecode`,`work_date`),";
            sql += " KEY `idx_hr_attendance_edit_log_midx` (`log_midx`)";
            sql += ") ";
            sql += " COMMENT='출퇴근 수동수정 이력'";
            sql += " COLLATE='utf8_general_ci'";
            sql += " ENGINE=InnoDB";

            GVar.Db.ExecuteNonQuery(sql);

            // Unlike hr_attendance, this table has no unique key, so any number of raw events can
            // be stored for one employee and date.
            sql = "CREATE TABLE IF NOT EXISTS `hr_attendance_log` (";
            sql += " `midx` int(11) NOT NULL AUTO_INCREMENT,";
            sql += " `ocode` int(11) NOT NULL DEFAULT '1' COMMENT '사업장코드',";
            sql += " `ecode` int(11) NOT NULL COMMENT '사원코드',";
            sql += " `work_date` date NOT NULL COMMENT '근무일자',";
            // event_type is varchar(20) with no check constraint, so the listed values are only
            // what the column comment documents.
            sql += " `event_type` varchar(20) NOT NULL COMMENT 'IN/OUT/OUTSIDE_IN/OUTSIDE_OUT/MANUAL',";
            sql += " `event_time` datetime NOT NULL COMMENT '처리일시',";
            sql += " `device_type` varchar(20) NOT NULL DEFAULT '' COMMENT '처리장치/프로그램',";
            sql += " `device_id` varchar(50) NOT NULL DEFAULT '' COMMENT '장치ID',";
            sql += " `ip_addr` varchar(50) NOT NULL DEFAULT '' COMMENT 'IP',";
            sql += " `is_manual` tinyint(1) NOT NULL DEFAULT '0' COMMENT '수동처리여부',";
            sql += " `bigo` varchar(255) NOT NULL DEFAULT '' COMMENT '비고',";
            sql += " `data_created` datetime NOT NULL COMMENT '자료등록일시',";
            sql += " `data_creator` int(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            sql += " PRIMARY KEY (`midx`),";
            // The index ends with event_time, so one employee's events for a day can be read in
            // time order through the index.
            sql += " KEY `idx_hr_attendance_log_emp_date` (`ocode`,`ecode`,`work_date`,`event_time`),";
            sql += " KEY `fk_hr_attendance_log_emp` (`ecode`)";
            sql += ") ";
            sql += " COMMENT='출퇴근 원본 로그'";
            sql += " COLLATE='utf8_general_ci'";
            sql += " ENGINE=InnoDB";

            GVar.Db.ExecuteNonQuery(sql);


            // This statement is written differently from the others. It ends with DEFAULT
            // CHARSET=utf8 instead of an explicit COLLATE, so the collation is the charset's
            // default, and it declares foreign keys.
            sql = "CREATE TABLE IF NOT EXISTS `hr_attendance_monthly` (";
            sql += " `midx` int(11) NOT NULL AUTO_INCREMENT,";
            sql += " `ocode` int(11) NOT NULL DEFAULT '1' COMMENT '사업장코드',";
            sql += " `ecode` int(11) NOT NULL COMMENT '사원코드',";
            // char(7) fits exactly a four-digit year, a dash and a two-digit month. Month values
            // are compared as text, which orders correctly only while they keep that zero-padded
            // form.
            sql += " `pay_month` char(7) NOT NULL COMMENT '급여년월 yyyy-MM',";
            sql += " `period_start` date DEFAULT NULL COMMENT '급여반영 근태 시작일',";
            sql += " `period_end` date DEFAULT NULL COMMENT '급여반영 근태 종료일',";
            sql += " `pay_date` date DEFAULT NULL COMMENT '급여 지급예정일',";
            // Day counts are decimals, so partial days can be stored. decimal(6,2) goes up to
            // 9999.99, while the leave columns use decimal(8,4) for four decimal places, down to
            // 0.0001 of a day.
            sql += " `work_days` decimal(6,2) NOT NULL DEFAULT '0.00' COMMENT '근로일수',";
            sql += " `paid_leave_days` decimal(8,4) NOT NULL DEFAULT '0.0000' COMMENT '유급휴가일수',";
            sql += " `unpaid_leave_days` decimal(8,4) NOT NULL DEFAULT '0.0000' COMMENT '무급휴가일수',";
            sql += " `absent_days` decimal(6,2) NOT NULL DEFAULT '0.00' COMMENT '결근일수',";
            sql += " `late_count` int(11) NOT NULL DEFAULT '0' COMMENT '지각횟수',";
            sql += " `early_leave_count` int(11) NOT NULL DEFAULT '0' COMMENT '조퇴횟수',";
            sql += " `leave_offset_minutes` int(11) NOT NULL DEFAULT '0' COMMENT '해당 월 지각/조퇴 시간연차 보전시간(분)',";
            sql += " `work_minutes` int(11) NOT NULL DEFAULT '0' COMMENT '총근로시간(분)',";
            sql += " `overtime_minutes` int(11) NOT NULL DEFAULT '0' COMMENT '일 기준 연장근무시간(분)',";
            // Stored alongside overtime_minutes rather than replacing it, so the daily figure and
            // the figure that also counts the weekly limit can both be read.
            sql += " `statutory_overtime_minutes` int(11) NOT NULL DEFAULT '0' COMMENT '일 8시간 또는 주 40시간 초과 연장근로(분)',";
            sql += " `night_minutes` int(11) NOT NULL DEFAULT '0' COMMENT '야간근무시간(분)',";
            sql += " `holiday_minutes` int(11) NOT NULL DEFAULT '0' COMMENT '휴일근무시간(분)',";
            // Holiday work is split at 8 hours per day. A 10-hour holiday shift would add 480 to
            // the first column and 120 to the next.
            sql += " `holiday_under_8_minutes` int(11) NOT NULL DEFAULT '0' COMMENT '휴일근로 일 8시간 이내 누계(분)',";
            sql += " `holiday_over_8_minutes` int(11) NOT NULL DEFAULT '0' COMMENT '휴일근로 일 8시간 초과 누계(분)',";
            sql += " `unpaid_deduct_amount` decimal(15,2) NOT NULL DEFAULT '0.00' COMMENT '무급휴가/결근 급여차감액',";
            sql += " `status` varchar(20) NOT NULL DEFAULT 'OPEN' COMMENT 'OPEN/CLOSED',";
            sql += " `closed_at` datetime DEFAULT NULL COMMENT '마감일시',";
            sql += " `closed_by` int(11) NOT NULL DEFAULT '0' COMMENT '마감자',";
            sql += " `bigo` varchar(255) NOT NULL DEFAULT '' COMMENT '비고',";
            sql += " `data_created` datetime NOT NULL COMMENT '자료등록일시',";
            sql += " `data_creator` int(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            sql += " `data_updated` timestamp NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            sql += " `data_updater` int(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            sql += " PRIMARY KEY (`midx`),";
            // One monthly row per employee per pay month in each workplace. Recomputing a month
            // must update the existing row, because inserting a new one fails on this key.
            sql += " UNIQUE KEY `uk_hr_attendance_monthly` (`ocode`,`ecode`,`pay_month`),";
            sql += " KEY `idx_hr_attendance_monthly_status` (`ocode`,`pay_month`,`status`),";
            sql += " KEY `fk_hr_attendance_monthly_emp` (`ecode`),";
            // InnoDB checks both references on insert, so a row whose ecode or ocode is missing
            // from `employees` or `offices` is rejected. With no ON DELETE clause, InnoDB refuses
            // to delete a referenced employee or workplace. ON UPDATE CASCADE rewrites these rows
            // when the referenced code changes.
            sql += " CONSTRAINT `fk_hr_attendance_monthly_emp` FOREIGN KEY (`ecode`) REFERENCES `employees` (`code`) ON UPDATE CASCADE,";
            sql += " CONSTRAINT `fk_hr_attendance_monthly_ocode` FOREIGN KEY (`ocode`) REFERENCES `offices` (`code`) ON UPDATE CASCADE";
            sql += " ) ENGINE=InnoDB DEFAULT CHARSET=utf8 COMMENT='월 근태 마감'";
            GVar.Db.ExecuteNonQuery(sql);

            // The unique key below allows one holiday entry per date per workplace; different
            // workplaces can keep their own calendars.
            sql = "CREATE TABLE IF NOT EXISTS `hr_calendar_holiday` (";
            sql += " `midx` int(11) NOT NULL AUTO_INCREMENT,";
            sql += " `ocode` int(11) NOT NULL DEFAULT '1' COMMENT '사업장코드',";
            sql += " `holiday_date` date NOT NULL COMMENT '휴일자',";
            sql += " `holiday_name` varchar(50) NOT NULL DEFAULT '' COMMENT '휴일명',";
            // Defaults to 1, so a holiday inserted without this column counts as paid.
            sql += " `is_paid_holiday` tinyint(1) NOT NULL DEFAULT '1' COMMENT '유급휴일여부',";
            sql += " `bigo` varchar(255) NOT NULL DEFAULT '' COMMENT '비고',";
            sql += " `data_created` datetime NOT NULL COMMENT '자료등록일시',";
            sql += " `data_creator` int(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            sql += " `data_updated` timestamp NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            sql += " `data_updater` int(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            sql += " PRIMARY KEY (`midx`),";
            sql += " UNIQUE KEY `uk_hr_calendar_holiday` (`ocode`,`holiday_date`)";
            sql += ") ";
            sql += " COMMENT='급여/근태 휴일 달력'";
            sql += " COLLATE='utf8_general_ci'";
            sql += " ENGINE=InnoDB";

            GVar.Db.ExecuteNonQuery(sql);

            // One balance row per employee per year, enforced by the unique key below.
            sql = "CREATE TABLE IF NOT EXISTS `hr_leave_balance` (";
            sql += " `midx` int(11) NOT NULL AUTO_INCREMENT,";
            sql += " `ocode` int(11) NOT NULL DEFAULT '1' COMMENT '사업장코드',";
            sql += " `ecode` int(11) NOT NULL COMMENT '사원코드',";
            sql += " `yyyy` int(11) NOT NULL COMMENT '기준년도',";
            sql += " `granted_days` decimal(8,4) NOT NULL DEFAULT '0.0000' COMMENT '부여일수',";
            sql += " `used_days` decimal(8,4) NOT NULL DEFAULT '0.0000' COMMENT '사용일수',";
            sql += " `expired_days` decimal(8,4) NOT NULL DEFAULT '0.0000' COMMENT '소멸일수',";
            sql += " `adjust_days` decimal(8,4) NOT NULL DEFAULT '0.0000' COMMENT '조정일수',";
            // remain_days is an ordinary stored column. The table does not derive it from granted,
            // used, expired and adjusted days, so any code that changes those must update it as
            // well.
            sql += " `remain_days` decimal(8,4) NOT NULL DEFAULT '0.0000' COMMENT '잔여일수',";
            sql += " `bigo` varchar(255) NOT NULL DEFAULT '' COMMENT '비고',";
            sql += " `data_created` datetime NOT NULL COMMENT '자료등록일시',";
            sql += " `data_creator` int(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            sql += " `data_updated` timestamp NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            sql += " `data_updater` int(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            sql += " PRIMARY KEY (`midx`),";
            sql += " UNIQUE KEY `uk_hr_leave_balance` (`ocode`,`ecode`,`yyyy`),";
            sql += " KEY `fk_hr_leave_balance_emp` (`ecode`)";
            sql += ") ";
            sql += " COMMENT='연차 잔여일수'";
            sql += " COLLATE='utf8_general_ci'";
            sql += " ENGINE=InnoDB";

            GVar.Db.ExecuteNonQuery(sql);

            // The flags and rates from is_paid to deduct_pay_amount store values taken when the
            // request was made, per their column comments, so a later change to a leave type does
            // not alter past requests.
            sql = "CREATE TABLE IF NOT EXISTS `hr_leave_request` (";
            sql += " `midx` int(11) NOT NULL AUTO_INCREMENT,";
            sql += " `ocode` int(11) NOT NULL DEFAULT '1' COMMENT '사업장코드',";
            sql += " `ecode` int(11) NOT NULL COMMENT '사원코드',";
            sql += " `leave_type` int(11) NOT NULL COMMENT '휴가종류코드',";
            sql += " `start_date` date NOT NULL COMMENT '시작일',";
            sql += " `end_date` date NOT NULL COMMENT '종료일',";
            sql += " `start_time` time DEFAULT NULL COMMENT '시작시간',";
            sql += " `end_time` time DEFAULT NULL COMMENT '종료시간',";
            // use_days has four decimal places and use_hours uses decimal(10,4). A half day is
            // stored as 0.5000.
            sql += " `use_days` decimal(8,4) NOT NULL DEFAULT '0.0000' COMMENT '사용일수',";
            sql += " `use_hours` decimal(10,4) NOT NULL DEFAULT '0.0000' COMMENT '사용시간',";
            sql += " `reason` varchar(255) NOT NULL DEFAULT '' COMMENT '사유',";
            sql += " `approval_status` varchar(20) NOT NULL DEFAULT 'REQUEST' COMMENT 'REQUEST/APPROVED/REJECTED/CANCEL',";
            sql += " `approved_by` int(11) NOT NULL DEFAULT '0' COMMENT '승인자',";
            sql += " `approved_at` datetime DEFAULT NULL COMMENT '승인일시',";
            sql += " `reject_reason` varchar(255) NOT NULL DEFAULT '' COMMENT '반려사유',";
            sql += " `is_paid` tinyint(1) NOT NULL DEFAULT '1' COMMENT '신청시점 유급여부',";
            // decimal(5,2) holds values up to 999.99, with 100.00 as the default.
            sql += " `pay_rate` decimal(5,2) NOT NULL DEFAULT '100.00' COMMENT '신청시점 급여인정률',";
            sql += " `deduct_annual` tinyint(1) NOT NULL DEFAULT '0' COMMENT '신청시점 연차차감여부',";
            sql += " `deduct_pay` tinyint(1) NOT NULL DEFAULT '0' COMMENT '신청시점 급여차감여부',";
            sql += " `deduct_pay_amount` decimal(15,2) NOT NULL DEFAULT '0.00' COMMENT '급여차감액',";
            sql += " `source_type` varchar(20) NOT NULL DEFAULT 'MANUAL' COMMENT 'MANUAL/LATE/EARLY_LEAVE',";
            // 0 marks a request entered directly; a nonzero value ties a request made from a late
            // arrival or early leave to its attendance row.
            sql += " `attendance_midx` int(11) NOT NULL DEFAULT '0' COMMENT '연결된 hr_attendance.midx, 직접등록은 0',";
            sql += " `source_minutes` int(11) NOT NULL DEFAULT '0' COMMENT '지각/조퇴에서 연차로 전환한 시간(분)',";
            sql += " `bigo` varchar(255) NOT NULL DEFAULT '' COMMENT '비고',";
            sql += " `data_created` datetime NOT NULL COMMENT '자료등록일시',";
            sql += " `data_creator` int(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            sql += " `data_updated` timestamp NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            sql += " `data_updater` int(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            sql += " PRIMARY KEY (`midx`),";
            sql += " KEY `idx_hr_leave_request_emp_date` (`ocode`,`ecode`,`start_date`,`end_date`),";
            sql += " KEY `idx_hr_leave_request_status` (`ocode`,`approval_status`,`start_date`),";
            sql += " KEY `fk_hr_leave_request_leave_type` (`leave_type`),";
            sql += " KEY `fk_hr_leave_request_emp` (`ecode`),";
            // The column order (workplace, attendance row, source, approval status) supports
            // finding the requests already made from a given attendance row with a given status.
            sql += " KEY `idx_hr_leave_request_attendance_source` (`ocode`,`attendance_midx`,`source_type`,`approval_status`)";
            sql += ") ";
            sql += " COMMENT='휴가 신청/승인/사용 내역'";
            sql += " COLLATE='utf8_general_ci'";
            sql += " ENGINE=InnoDB";

            GVar.Db.ExecuteNonQuery(sql);

            // Unlike most tables here, hr_paylist has no ocode column. Rows are tied to a month
            // and an employee through sdate and ecode.
            sql = "CREATE TABLE IF NOT EXISTS `hr_paylist` (";
            sql += " `midx` int(11) NOT NULL AUTO_INCREMENT,";
            sql += " `sdate` datetime NOT NULL COMMENT '지급년월',";
            // cost is stored as text with the default '0', while the amount columns after it are
            // double, so they are binary floating point rather than exact decimals.
            sql += " `cost` varchar(50) NOT NULL DEFAULT '0' COMMENT '급여(작성당시)',";
            sql += " `workday` int(11) NOT NULL DEFAULT '0' COMMENT '근무일수',";
            sql += " `basicost` double NOT NULL DEFAULT '0' COMMENT '기본급',";
            sql += " `sacost` double NOT NULL DEFAULT '0' COMMENT '상여금',";
            sql += " `bocost` double NOT NULL DEFAULT '0' COMMENT '보너스',";
            sql += " `sucost` double NOT NULL DEFAULT '0' COMMENT '수당',";
            sql += " `tocost` double NOT NULL DEFAULT '0' COMMENT '합계',";
            sql += " `bagocost` double NOT NULL DEFAULT '0' COMMENT '기본급-공제',";
            sql += " `sugocost` double NOT NULL DEFAULT '0' COMMENT '수당-공제',";
            sql += " `gocost` double NOT NULL DEFAULT '0' COMMENT '고용',";
            sql += " `freecost` double NOT NULL DEFAULT '0' COMMENT '비과세',";
            sql += " `comcost` double NOT NULL DEFAULT '0' COMMENT '회사적립',";
            sql += " `recost` double NOT NULL DEFAULT '0' COMMENT '실지급액',";
            sql += " `bigo` varchar(1000) NOT NULL DEFAULT '' COMMENT '비고',";
            sql += " `ecode` int(11) NOT NULL DEFAULT '0' COMMENT '사원코드',";
            // sdate and spaydate are NOT NULL datetimes with no default, so every insert must
            // supply both.
            sql += " `spaydate` datetime NOT NULL COMMENT '지급일자',";
            sql += " `paycheck` tinyint(1) NOT NULL DEFAULT '0' COMMENT '지급여부',";
            // pay_status is plain text defaulting to DRAFT. The confirm, cancel and paid columns
            // below record who made each change and when, and they stay NULL or 0 until that step
            // happens.
            sql += " `pay_status` varchar(20) NOT NULL DEFAULT 'DRAFT' COMMENT '급여상태(DRAFT/CONFIRMED/PAID)',";
            sql += " `confirmed_at` datetime DEFAULT NULL COMMENT '급여확정일시',";
            sql += " `confirmed_by` int(11) NOT NULL DEFAULT '0' COMMENT '급여확정자',";
            sql += " `confirm_cancel_at` datetime DEFAULT NULL COMMENT '급여확정취소일시',";
            sql += " `confirm_cancel_by` int(11) NOT NULL DEFAULT '0' COMMENT '급여확정취소자',";
            sql += " `confirm_cancel_reason` varchar(200) NOT NULL DEFAULT '' COMMENT '급여확정취소사유',";
            sql += " `paid_at` datetime DEFAULT NULL COMMENT '지급완료일시',";
            sql += " `paid_by` int(11) NOT NULL DEFAULT '0' COMMENT '지급처리자 코드',";
            sql += " `pay_cancel_at` datetime DEFAULT NULL COMMENT '지급취소일시',";
            sql += " `pay_cancel_by` int(11) NOT NULL DEFAULT '0' COMMENT '지급취소자 코드',";
            sql += " `pay_cancel_reason` varchar(255) NOT NULL DEFAULT '' COMMENT '지급취소 사유',";
            sql += " `payselect` varchar(50) NOT NULL DEFAULT '',";
            sql += " `sa_bigo` varchar(50) NOT NULL DEFAULT '',";
            sql += " `emaildate` datetime DEFAULT NULL COMMENT '메일전송일자',";
            sql += " `working_days` int(11) NOT NULL DEFAULT '0',";
            sql += " `working_times` int(11) NOT NULL DEFAULT '0',";
            sql += " `extension_times` int(11) NOT NULL DEFAULT '0',";
            sql += " `night_times` int(11) NOT NULL DEFAULT '0',";
            sql += " `holiday_times` int(11) NOT NULL DEFAULT '0',";
            // Apart from the primary key, every key here starts with pay_status, ecode or sdate,
            // which lets rows be looked up by status, by employee and by month.
            sql += " PRIMARY KEY (`midx`) USING BTREE,";
            sql += " KEY `FK_paylist_employees` (`ecode`) USING BTREE,";
            sql += " KEY `IX_hr_paylist_status` (`pay_status`,`sdate`,`ecode`),";
            sql += " KEY `ix_hr_paylist_ecode_sdate` (`ecode`,`sdate`),";
            sql += " KEY `idx_hr_paylist_month_status` (`sdate`,`pay_status`)";
            sql += ") ";
            sql += " COMMENT='급여내역'";
            sql += " COLLATE='utf8_general_ci'";
            sql += " ENGINE=InnoDB";

            GVar.Db.ExecuteNonQuery(sql);

            // Holds no table comment and no AUTO_INCREMENT column: midx is supplied by the caller,
            // and with seq it forms the primary key, so one midx can hold many rows, one for each
            // seq.
            sql = "CREATE TABLE IF NOT EXISTS `hr_gejunglist` (";
            sql += " `midx` int(11) NOT NULL,";
            sql += " `seq` int(11) NOT NULL,";
            sql += " `gcode` int(11) NOT NULL DEFAULT '0' COMMENT '계정코드',";
            sql += " `gcost` double NOT NULL DEFAULT '0',";
            sql += " `listper` double NOT NULL DEFAULT '0',";
            // seq comes first in the primary key, so the separate index on midx below is what lets
            // all rows for one midx be found without knowing seq.
            sql += " PRIMARY KEY (`seq`,`midx`) USING BTREE,";
            sql += " KEY `FK_gejunglist_paylist` (`midx`) USING BTREE,";
            sql += " KEY `FK_gejunglist_gejung` (`gcode`) USING BTREE";
            sql += ") ";
            sql += " COLLATE='utf8_general_ci'";
            sql += " ENGINE=InnoDB";

            GVar.Db.ExecuteNonQuery(sql);

            // Each change takes one row: value_kind says, per its column comment, whether the
            // amount pair or the text pair holds the change. The other pair keeps its default of
            // 0.00 or ''.
            sql = "CREATE TABLE IF NOT EXISTS `hr_pay_change_log` (";
            // midx here is bigint, unlike the int keys elsewhere, so this log can hold more rows
            // than an int key would allow.
            sql += " `midx` bigint(20) NOT NULL AUTO_INCREMENT,";
            sql += " `pay_midx` int(11) NOT NULL DEFAULT '0' COMMENT 'hr_paylist.midx',";
            sql += " `ocode` int(11) NOT NULL DEFAULT '0' COMMENT '사업장코드',";
            sql += " `ecode` int(11) NOT NULL DEFAULT '0' COMMENT '직원코드',";
            // pay_month here is varchar(7), while hr_attendance_monthly and hr_pay_status_log use
            // char(7). Both hold the same 7-character year-dash-month text.
            sql += " `pay_month` varchar(7) NOT NULL DEFAULT '' COMMENT 'yyyy-MM',";
            sql += " `change_type` varchar(30) NOT NULL DEFAULT '' COMMENT 'CREATE/UPDATE/BATCH_UPDATE/RECALCULATE/ATTENDANCE/BASE_PAY/DELETE',";
            sql += " `item_group` varchar(30) NOT NULL DEFAULT '' COMMENT '급여/지급항목/공제항목/합계/근태/기본정보/상태',";
            sql += " `item_name` varchar(100) NOT NULL DEFAULT '' COMMENT '변경 항목명',";
            sql += " `value_kind` varchar(10) NOT NULL DEFAULT 'AMOUNT' COMMENT 'AMOUNT/TEXT',";
            sql += " `old_amount` decimal(18,2) NOT NULL DEFAULT '0.00',";
            sql += " `new_amount` decimal(18,2) NOT NULL DEFAULT '0.00',";
            sql += " `old_text` varchar(500) NOT NULL DEFAULT '',";
            sql += " `new_text` varchar(500) NOT NULL DEFAULT '',";
            sql += " `reason` varchar(500) NOT NULL DEFAULT '',";
            sql += " `data_created` datetime NOT NULL,";
            sql += " `data_creator` int(11) NOT NULL DEFAULT '0',";
            // The creator's name is stored next to the code, so a log row still shows the name as
            // it was when the change was made.
            sql += " `data_creator_name` varchar(100) NOT NULL DEFAULT '',";
            sql += " PRIMARY KEY (`midx`),";
            sql += " KEY `idx_hr_pay_change_log_pay_midx` (`pay_midx`,`data_created`),";
            sql += " KEY `idx_hr_pay_change_log_employee` (`ecode`,`pay_month`,`data_created`),";
            sql += " KEY `idx_hr_pay_change_log_office_month` (`ocode`,`pay_month`,`data_created`)";
            sql += ") ";
            sql += " COMMENT='급여 금액 및 근태 변경이력'";
            sql += " COLLATE='utf8_general_ci'";
            sql += " ENGINE=InnoDB";

            GVar.Db.ExecuteNonQuery(sql);

            // Records each status change of a pay row, in the order given by the (pay_midx,
            // data_created) index. Unlike hr_pay_change_log, pay_midx has no default, so every
            // insert must name the pay row.
            sql = "CREATE TABLE IF NOT EXISTS `hr_pay_status_log` (";
            sql += " `midx` bigint(20) NOT NULL AUTO_INCREMENT,";
            sql += " `pay_midx` int(11) NOT NULL COMMENT 'hr_paylist.midx',";
            sql += " `ocode` int(11) NOT NULL DEFAULT '0' COMMENT '사업장코드',";
            sql += " `ecode` int(11) NOT NULL DEFAULT '0' COMMENT '직원코드',";
            sql += " `pay_month` char(7) NOT NULL DEFAULT '' COMMENT '급여년월 yyyy-MM',";
            sql += " `old_status` varchar(20) NOT NULL DEFAULT '',";
            sql += " `new_status` varchar(20) NOT NULL DEFAULT '',";
            sql += " `reason` varchar(200) NOT NULL DEFAULT '',";
            sql += " `data_created` datetime NOT NULL,";
            sql += " `data_creator` int(11) NOT NULL DEFAULT '0',";
            sql += " PRIMARY KEY (`midx`),";
            sql += " KEY `IX_hr_pay_status_log_pay` (`pay_midx`,`data_created`),";
            sql += " KEY `IX_hr_pay_status_log_emp` (`ocode`,`ecode`,`pay_month`)";
            sql += ") ";
            sql += " COMMENT='급여상태 변경이력'";
            sql += " COLLATE='utf8_general_ci'";
            sql += " ENGINE=InnoDB";

            // Last statement. Once it returns, every table this method declares exists, unless an
            // earlier call failed; whether a failure stops the remaining calls depends on
            // ExecuteNonQuery.
            GVar.Db.ExecuteNonQuery(sql);
        }
    }
}//namespace
