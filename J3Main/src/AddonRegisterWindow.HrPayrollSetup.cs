/*
 * Builds the payroll add-on's database objects through GVar.Db in a fixed order. The order is:
 * master tables, column patches for tables that already exist, reference seed data, staff-table
 * columns, operational tables, precision and tax-version changes, views, stored procedures and a
 * finalize event. DbUpdate_HRPay drives the sequence and calls ValidateHrPayrollTables at two
 * points. Any failed table, routine or event check returns false before the db_version and
 * authority_item rows are written. CREATE TABLE IF NOT EXISTS, information_schema column checks
 * and silent ALTERs let the sequence be run again over a partly built schema.
 */
using MjLib;
using System;
using System.Collections.Generic;
using System.Windows;

namespace J3Main
{
    /// <summary>
    /// AddonRegisterWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class AddonRegisterWindow : Window
    {
        /// <summary>
        /// 급여관리 회원 확장기능의 1차 DB 구조를 준비한다.
        /// 3CS 모듈 번호 확장이 아닌 권한항목(authority_item)만 사용한다.
        /// </summary>
        private bool DbUpdate_HRPay()
        {
            // 1. 기준 테이블 생성
            CreateHrPayrollMasterTables();
            // First checkpoint, covering only the eight tables this step should have created. If
            // one is missing, nothing later runs, including the column patching and seeding.
            if (!ValidateHrPayrollTables(new string[] {
                "hr_empGroup",
                "hr_emptype",
                "hr_gejung",
                "hr_tax_income_table",
                "hr_tax_income_table_backup",
                "hr_payroll_period_setting",
                "hr_work_type",
                "hr_leave_type"
            }, "기준 테이블"))
            {
                // An early false leaves whatever tables were created in place. Because every
                // CREATE uses IF NOT EXISTS, a later rerun picks up from the existing objects.
                return false;
            }

            // 1-1. 이미 생성된 빈 테이블에 최신 필드를 보강한다.
            // 새 DB는 CREATE 문이 이미 최신이므로 이 처리는 기존 DB의 부분 생성을 복구하기 위한 안전장치이다.
            EnsureHrPayrollSchemaColumns();

            // 2. 고정 참조데이터와 표준 근로소득 간이세액표 시드
            SeedHrPayrollFixedMasterData();

            // 3. 기존 직원마스터(mem_staff) 확장
            AddHrPayrollEmployeeColumns();

            // 4. 근태·급여·휴가 기본 테이블
            // 직원별 급여항목(hr_employee_pay_item)도 이 단계에서 함께 생성한다.
            CreateHrPayrollOperationalTables();
            // This must run after CreateHrPayrollOperationalTables, because it alters hr_paylist
            // and hr_attendance_monthly only if they already exist. Run earlier on a new database,
            // those branches would be skipped. It also creates hr_tax_income_table_version, which
            // is why that table appears in the second list but not the first.
            ApplyHrPayrollPrecisionAndTaxVersionSchema();
            // Second checkpoint covering 23 tables. It rechecks the nine base tables, including
            // the tax version table, and adds the fourteen operational tables. Views are created
            // only after it passes.
            if (!ValidateHrPayrollTables(new string[] {
                "hr_empGroup",
                "hr_emptype",
                "hr_gejung",
                "hr_tax_income_table",
                "hr_tax_income_table_backup",
                "hr_tax_income_table_version",
                "hr_payroll_period_setting",
                "hr_work_type",
                "hr_leave_type",
                "hr_employee_connection",
                "hr_employee_pay_item",
                "hr_employee_work_type",
                "hr_attendance",
                "hr_attendance_edit_log",
                "hr_attendance_log",
                "hr_attendance_monthly",
                "hr_calendar_holiday",
                "hr_leave_balance",
                "hr_leave_request",
                "hr_paylist",
                "hr_gejunglist",
                "hr_pay_change_log",
                "hr_pay_status_log"
            }, "급여관리 전체 테이블"))
            {
                // Returning here means the views, procedures and event are never attempted against
                // an incomplete table set.
                return false;
            }

            // 5. 조회 View
            CreateHrPayrollViews();

            // 6. 계산·확정·확정취소 저장프로시저
            if (!CreateHrPayrollStoredProcedures())
            {
                // Routine creation reports its own success. False here stops before the event is
                // created, since the event is created after the procedures.
                return false;
            }

            // 7. 정산 잠금 후 자동 확정 Event
            if (!CreateHrPayrollFinalizeEvent())
            {
                // A failed event creation also blocks registration, even though the scheduler
                // state below is only advisory.
                return false;
            }

            // 프로시저/EVENT 생성 결과를 필수 조건으로 검증한다.
            // 어느 하나라도 실패하면 false를 반환해 상위 흐름이 db_version/authority_item 등록을 수행하지 않게 한다.
            if (!ValidateHrPayrollRoutinesAndEvent())
            {
                // This third check verifies what actually exists in the database after creation,
                // not just the return values of the two create calls above.
                return false;
            }

            // EVENT_SCHEDULER는 관리자 권한이 필요할 수 있으므로 생성의 성공조건에는 넣지 않고 상태만 안내한다.
            WarnIfHrPayrollEventSchedulerDisabled();

            // These three seed steps run only after every validation has passed. None of them
            // returns a value, so their outcome does not change the result of this method.
            SeedHrPayrollOfficeDefaults();
            SeedHrPayrollTaxTable();
            SeedHrPayrollTaxTableVersion();

            // 급여관리 추가등록번호 등록
            string sql = "";
            // This insert and the authority_item insert below are reached only when all checks
            // succeeded. Their ExecuteNonQuery results are not examined.
            sql = "INSERT INTO `db_version` (`code`, `ver`) VALUES ('hr', '1')";
            GVar.Db.ExecuteNonQuery(sql);

            // Registers the permission item with code 'UseHR', auth_cate_code '0' and
            // view_auth_able '1', stamped with the server time by NOW().
            sql = "INSERT INTO `authority_item` (`code`, `name`, `auth_cate_code`, `view_auth_able`, `data_created`) VALUES ('UseHR', '급여관리사용', '0', '1', NOW());";
            GVar.Db.ExecuteNonQuery(sql);

            // A true result means every table, routine and event check passed. It says nothing
            // about the seed steps or the two inserts above.
            return true;
        }

        /// <summary>
        /// Checks each name with IsExistTable and collects every missing one instead of stopping at
        /// the first, so the message lists all gaps at once. An empty array returns true. A
        /// duplicate name that is missing is listed twice. For example, if hr_attendance and
        /// hr_paylist are absent, the body shows "누락 테이블:" followed by " - hr_attendance" and " -
        /// hr_paylist" on separate lines.
        /// </summary>
        private bool ValidateHrPayrollTables(string[] tableNames, string phaseName)
        {
            List<string> missingTables = new List<string>();
            foreach (string tableName in tableNames)
            {
                if (!GVar.Db.IsExistTable(tableName))
                {
                    missingTables.Add(tableName);
                }
            }

            if (missingTables.Count == 0)
            {
                return true;
            }

            // The leading "\n - " plus the same separator in string.Join puts each table on its
            // own bulleted line. The notice that the registration number is not stored holds
            // because the caller returns false right after this.
            MessageBox.Show(phaseName + " 생성에 실패했습니다.\n\n" +
                            "누락 테이블:\n - " + string.Join("\n - ", missingTables.ToArray()) + "\n\n" +
                            "추가기능 등록번호는 저장하지 않습니다.",
                            "급여관리 DB 생성 오류");
            return false;
        }

        #region 급여/근태 최종구조 - 기준 테이블

        /// <summary>
        /// Issues eleven CREATE TABLE IF NOT EXISTS statements and one ALTER, each executed on its
        /// own without checking results. Failures surface only through the caller's table
        /// validation. An existing table is left untouched by IF NOT EXISTS, so new columns for old
        /// tables must come from the ALTER steps.
        /// </summary>
        private void CreateHrPayrollMasterTables()
        {
            string sql = string.Empty;

            // 직급
            sql = "CREATE TABLE IF NOT EXISTS `hr_empGroup` ( ";
            // midx has no AUTO_INCREMENT here or in hr_emptype, so every insert into these two
            // tables must supply its own key, unlike hr_gejung below.
            sql += " `midx` int(11) NOT NULL, ";
            sql += " `empGroup` varchar(50) NOT NULL DEFAULT '' COMMENT '직급명', ";
            sql += " `bigo` varchar(50) NOT NULL DEFAULT '', ";
            // Rows inserted without an ocode fall under office code 1.
            sql += " `ocode` int(11) NOT NULL DEFAULT '1' COMMENT '사업장코드, 기본 1', ";
            sql += " PRIMARY KEY (`midx`) USING BTREE ";
            sql += ") ";
            sql += " COMMENT = '직급관리'";
            sql += " COLLATE = 'utf8_general_ci'";
            sql += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuery(sql);

            // 사원구분
            sql = "CREATE TABLE IF NOT EXISTS `hr_emptype` ( ";
            sql += " `midx` int(11) NOT NULL, ";
            sql += " `emptype` varchar(50) NOT NULL DEFAULT '' COMMENT '사원구분명', ";
            sql += " `bigo` varchar(50) NOT NULL DEFAULT '', ";
            sql += " `ocode` int(11) NOT NULL DEFAULT '1' COMMENT '사업장코드, 기본 1', ";
            sql += " PRIMARY KEY (`midx`) USING BTREE ";
            sql += ") ";
            sql += " COMMENT = '사원구분'";
            sql += " COLLATE = 'utf8_general_ci'";
            sql += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuery(sql);

            // 계정 / 급여항목 기준테이블
            sql = "CREATE TABLE IF NOT EXISTS `hr_gejung` ( ";
            // hr_gejung generates its own midx, so seed rows can omit it.
            sql += " `midx` int(11) NOT NULL AUTO_INCREMENT, ";
            sql += " `slist` varchar(50) NOT NULL DEFAULT '' COMMENT '계정리스트', ";
            sql += " `bigo` varchar(50) NOT NULL DEFAULT '' COMMENT '비고', ";
            sql += " `isection` int(11) NOT NULL DEFAULT '0' COMMENT '구분', ";
            sql += " `freetax` int(11) NOT NULL DEFAULT '0' COMMENT '구분 옆', ";
            sql += " `ipercent` double NOT NULL DEFAULT '0' COMMENT '보험의 적용률', ";
            sql += " `isystem` int(11) NOT NULL DEFAULT '0' COMMENT '공제or수당', ";
            sql += " `iord` int(11) NOT NULL DEFAULT '0' COMMENT '공제항목(1:국민연금, 2:건강보험(아래에 장기요양 자리를 비움), 4:고용보험, 5:소득세, 6:지방세)', ";
            sql += " `regularpay` int(11) NOT NULL DEFAULT '0' COMMENT '통상시급에 수당포함여부', ";
            sql += " `specificationhidden` int(11) NOT NULL DEFAULT '0' COMMENT '급여명세서에서 숨기는 필드', ";
            sql += " `is_fixed` tinyint(1) NOT NULL DEFAULT '0' COMMENT '고정급여항목 여부(1=고정,0=변동/자동)', ";
            sql += " PRIMARY KEY (`midx`) USING BTREE ";
            sql += ") ";
            sql += " COMMENT = '계정관리'";
            sql += " COLLATE = 'utf8_general_ci'";
            sql += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuery(sql);

            // 근로소득 간이세액표
            sql = "CREATE TABLE IF NOT EXISTS `hr_tax_income_table` ( ";
            sql += " `midx` int(11) NOT NULL AUTO_INCREMENT, ";
            // upcost and downcost bound one amount band per row. The two separate indexes let a
            // lookup filter on either bound.
            sql += " `upcost` double NOT NULL, ";
            sql += " `downcost` double NOT NULL, ";
            sql += " `dep1` double NOT NULL DEFAULT '0', ";
            sql += " `dep2` double NOT NULL DEFAULT '0', ";
            sql += " `dep3` double NOT NULL DEFAULT '0', ";
            sql += " `dep4` double NOT NULL DEFAULT '0', ";
            sql += " `dep5` double NOT NULL DEFAULT '0', ";
            sql += " `dep6` double NOT NULL DEFAULT '0', ";
            sql += " `dep7` double NOT NULL DEFAULT '0', ";
            sql += " `dep8` double NOT NULL DEFAULT '0', ";
            sql += " `dep9` double NOT NULL DEFAULT '0', ";
            sql += " `dep10` double NOT NULL DEFAULT '0', ";
            sql += " `dep11` double NOT NULL DEFAULT '0', ";
            sql += " PRIMARY KEY (`midx`) USING BTREE, ";
            sql += " KEY `ix_hr_tax_income_upcost` (`upcost`), ";
            sql += " KEY `ix_hr_tax_income_downcost` (`downcost`) ";
            sql += ") ";
            sql += " COMMENT = '근로소득 간이세액표'";
            sql += " COLLATE = 'utf8_general_ci'";
            sql += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuery(sql);

            // 간이세액표 업로드 시 기존표 백업
            sql = "CREATE TABLE IF NOT EXISTS `hr_tax_income_table_backup` ( ";
            // The backup keeps the live row's key in original_midx and tags every row copied in
            // one run with the same backup_group. The index on backup_group lets one run's rows be
            // selected together.
            sql += " `backup_id` bigint(20) NOT NULL AUTO_INCREMENT, ";
            sql += " `backup_group` varchar(20) NOT NULL, ";
            sql += " `backup_at` datetime NOT NULL, ";
            sql += " `source_file` varchar(255) NOT NULL DEFAULT '', ";
            sql += " `original_midx` int(11) NOT NULL, ";
            sql += " `upcost` double NOT NULL, ";
            sql += " `downcost` double NOT NULL, ";
            sql += " `dep1` double NOT NULL DEFAULT '0', ";
            sql += " `dep2` double NOT NULL DEFAULT '0', ";
            sql += " `dep3` double NOT NULL DEFAULT '0', ";
            sql += " `dep4` double NOT NULL DEFAULT '0', ";
            sql += " `dep5` double NOT NULL DEFAULT '0', ";
            sql += " `dep6` double NOT NULL DEFAULT '0', ";
            sql += " `dep7` double NOT NULL DEFAULT '0', ";
            sql += " `dep8` double NOT NULL DEFAULT '0', ";
            sql += " `dep9` double NOT NULL DEFAULT '0', ";
            sql += " `dep10` double NOT NULL DEFAULT '0', ";
            sql += " `dep11` double NOT NULL DEFAULT '0', ";
            sql += " PRIMARY KEY (`backup_id`), ";
            sql += " KEY `idx_hr_tax_income_backup_group` (`backup_group`) ";
            sql += ") ";
            sql += " COMMENT = '근로소득 간이세액표 업로드 백업'";
            sql += " COLLATE = 'utf8_general_ci'";
            sql += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuery(sql);

            // 지급기간 및 근태 계산기간 설정 (사업장 단위)
            sql = "CREATE TABLE IF NOT EXISTS `hr_payroll_period_setting` ( ";
            // ocode is the whole primary key, so each office has at most one period setting, and
            // an insert must name the office explicitly.
            sql += " `ocode` int(11) NOT NULL, ";
            // Defaults give a same-month period with cutoff day 25, pay month offset 0 and pay day
            // 25.
            sql += " `period_type` varchar(20) NOT NULL DEFAULT 'CURRENT_MONTH', ";
            sql += " `cutoff_day` int(11) NOT NULL DEFAULT '25', ";
            sql += " `pay_month_offset` int(11) NOT NULL DEFAULT '0', ";
            sql += " `pay_day` int(11) NOT NULL DEFAULT '25', ";
            // data_created has no default, unlike data_updated, so inserts must supply it.
            sql += " `data_created` datetime NOT NULL, ";
            sql += " `data_creator` int(11) NOT NULL DEFAULT '0', ";
            sql += " `data_updated` timestamp NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP, ";
            sql += " `data_updater` int(11) NOT NULL DEFAULT '0', ";
            sql += " PRIMARY KEY (`ocode`) ";
            sql += ") ";
            sql += " COMMENT = '사업장별 급여 지급일 및 근태 집계기간'";
            sql += " COLLATE = 'utf8_general_ci'";
            sql += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuery(sql);

            // 근무유형 기준테이블
            sql = "CREATE TABLE IF NOT EXISTS `hr_work_type` ( ";
            sql += " `midx` int(11) NOT NULL AUTO_INCREMENT, ";
            sql += " `ocode` int(11) NOT NULL DEFAULT '1' COMMENT '사업장코드', ";
            sql += " `work_type_name` varchar(50) NOT NULL DEFAULT '' COMMENT '근무유형명', ";
            // The defaults are consistent with each other: 09:00 to 18:00 is 540 minutes, and
            // minus the 60-minute break (12:00 to 13:00) that gives the 480 standard minutes.
            sql += " `start_time` time NOT NULL DEFAULT '09:00:00' COMMENT '기준 출근시간', ";
            sql += " `end_time` time NOT NULL DEFAULT '18:00:00' COMMENT '기준 퇴근시간', ";
            // The two break times are the only nullable time columns. This matches the
            // NULL-allowed columns that EnsureHrPayrollSchemaColumns adds to older tables.
            sql += " `break_start_time` time DEFAULT '12:00:00' COMMENT '휴게 시작시간', ";
            sql += " `break_end_time` time DEFAULT '13:00:00' COMMENT '휴게 종료시간', ";
            sql += " `break_minutes` int(11) NOT NULL DEFAULT '60' COMMENT '기본 점심시간(분)', ";
            sql += " `standard_minutes` int(11) NOT NULL DEFAULT '480' COMMENT '일 기준 근무시간(분)', ";
            sql += " `late_grace_minutes` int(11) NOT NULL DEFAULT '0' COMMENT '지각 유예시간(분)', ";
            sql += " `early_leave_grace_minutes` int(11) NOT NULL DEFAULT '0' COMMENT '조퇴 유예시간(분)', ";
            sql += " `use_yn` tinyint(1) NOT NULL DEFAULT '1' COMMENT '사용여부', ";
            sql += " `iord` int(11) NOT NULL DEFAULT '0' COMMENT '정렬순서', ";
            sql += " `bigo` varchar(255) NOT NULL DEFAULT '' COMMENT '비고', ";
            sql += " `data_created` datetime NOT NULL COMMENT '자료등록일시', ";
            sql += " `data_creator` int(11) NOT NULL DEFAULT '0' COMMENT '자료등록자', ";
            sql += " `data_updated` timestamp NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시', ";
            sql += " `data_updater` int(11) NOT NULL DEFAULT '0' COMMENT '자료수정자', ";
            sql += " PRIMARY KEY (`midx`), ";
            sql += " KEY `idx_hr_work_type_ocode` (`ocode`), ";
            // The composite index matches filtering one office's types by use_yn and ordering by
            // iord.
            sql += " KEY `idx_hr_work_type_use` (`ocode`,`use_yn`,`iord`) ";
            sql += ") ";
            sql += " COMMENT = '근무유형'";
            sql += " COLLATE = 'utf8_general_ci'";
            sql += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuery(sql);

            // 휴가종류 기준테이블
            sql = "CREATE TABLE IF NOT EXISTS `hr_leave_type` ( ";
            sql += " `midx` int(11) NOT NULL AUTO_INCREMENT, ";
            sql += " `ocode` int(11) NOT NULL DEFAULT '1' COMMENT '사업장코드', ";
            sql += " `leave_name` varchar(50) NOT NULL COMMENT '휴가명', ";
            sql += " `leave_unit` varchar(10) NOT NULL DEFAULT 'DAY' COMMENT 'DAY/HALF/HOUR', ";
            // decimal(8,4) allows fractional day amounts such as 0.5 or 0.1250.
            sql += " `default_days` decimal(8,4) NOT NULL DEFAULT '0.0000' COMMENT '기본 사용일수', ";
            sql += " `is_paid` tinyint(1) NOT NULL DEFAULT '1' COMMENT '유급여부', ";
            // decimal(5,2) holds values up to 999.99. The default of 100.00 is the full rate.
            sql += " `pay_rate` decimal(5,2) NOT NULL DEFAULT '100.00' COMMENT '급여인정률', ";
            sql += " `deduct_annual` tinyint(1) NOT NULL DEFAULT '0' COMMENT '연차차감여부', ";
            sql += " `deduct_pay` tinyint(1) NOT NULL DEFAULT '0' COMMENT '급여차감여부', ";
            sql += " `use_yn` tinyint(1) NOT NULL DEFAULT '1' COMMENT '사용여부', ";
            sql += " `iord` int(11) NOT NULL DEFAULT '0' COMMENT '정렬순서', ";
            sql += " `bigo` varchar(255) NOT NULL DEFAULT '' COMMENT '비고', ";
            sql += " `data_created` datetime NOT NULL COMMENT '자료등록일시', ";
            sql += " `data_creator` int(11) NOT NULL DEFAULT '0' COMMENT '자료등록자', ";
            sql += " `data_updated` timestamp NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시', ";
            sql += " `data_updater` int(11) NOT NULL DEFAULT '0' COMMENT '자료수정자', ";
            sql += " PRIMARY KEY (`midx`), ";
            sql += " KEY `idx_hr_leave_type_use` (`ocode`,`use_yn`,`iord`) ";
            sql += ") ";
            sql += " COMMENT = '휴가종류'";
            sql += " COLLATE = 'utf8_general_ci'";
            sql += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuery(sql);

            // ---------------------------------------------------------------
            // 급여 → 회계전표 연결정보. 3CS 회계자료 자동입력
            // ---------------------------------------------------------------
            sql = "";
            // pay_midx is the primary key, so each payroll record has at most one accounting link
            // row. The active_yn and cancel_* columns describe that row's state instead of adding
            // more rows.
            sql += "CREATE TABLE IF NOT EXISTS `hr_pay_account_link` (";
            sql += " `pay_midx` INT(11) NOT NULL COMMENT '급여자료번호(hr_paylist.midx)',";
            sql += " `ocode` INT(11) NOT NULL DEFAULT '0' COMMENT '사업장코드',";
            sql += " `pay_month` VARCHAR(7) NOT NULL DEFAULT '' COMMENT '급여월(yyyy-MM)',";
            sql += " `accountbook_midx` INT(11) NOT NULL DEFAULT '0' COMMENT '회계전표번호(accountbook_m.midx)',";
            // The three amounts are copied at link time, so they can differ from the payroll
            // record after later edits.
            sql += " `gross_pay` DECIMAL(18,2) NOT NULL DEFAULT '0.00' COMMENT '회계처리 당시 지급합계',";
            sql += " `deduction_total` DECIMAL(18,2) NOT NULL DEFAULT '0.00' COMMENT '회계처리 당시 공제합계',";
            sql += " `net_pay` DECIMAL(18,2) NOT NULL DEFAULT '0.00' COMMENT '회계처리 당시 실지급액',";
            sql += " `active_yn` TINYINT(4) NOT NULL DEFAULT '1' COMMENT '연결상태(1=연결,0=해제)',";
            sql += " `data_created` DATETIME NOT NULL COMMENT '최초 연결일시',";
            sql += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '최초 연결자',";
            sql += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '최종 수정일시',";
            sql += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '최종 수정자',";
            sql += " `cancel_at` DATETIME DEFAULT NULL COMMENT '연결 해제일시',";
            sql += " `cancel_by` INT(11) NOT NULL DEFAULT '0' COMMENT '연결 해제자',";
            sql += " `cancel_reason` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '연결 해제사유',";
            sql += " PRIMARY KEY (`pay_midx`),";
            sql += " KEY `idx_hr_pay_account_link_accountbook` (`accountbook_midx`),";
            sql += " KEY `idx_hr_pay_account_link_month` (`ocode`,`pay_month`,`active_yn`)";
            sql += ")";
            sql += " COMMENT='급여 지급자료와 3CS 회계전표 연결정보'";
            sql += " COLLATE='utf8_general_ci'";
            sql += " ENGINE=InnoDB";
            GVar.Db.ExecuteNonQuery(sql);

            // ---------------------------------------------------------------
            // 사업장별 급여항목명 ↔ 회계계정과목 연결설정. 3CS 회계자료 자동입력
            // CODE(hr_gejung)에는 영향을 주지 않는 별도 매핑테이블
            // ---------------------------------------------------------------
            sql = "";
            // The key (ocode, mapping_key) gives each office its own set of mappings, and a given
            // key appears only once per office.
            sql += "CREATE TABLE IF NOT EXISTS `hr_pay_account_mapping` (";
            sql += " `ocode` INT(11) NOT NULL DEFAULT '0' COMMENT '사업장코드',";
            sql += " `mapping_key` VARCHAR(50) NOT NULL COMMENT '급여 회계항목 식별키',";
            sql += " `mapping_name` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '급여 회계항목명',";
            // account_code is limited to five characters and indexed, so all mappings using one
            // account can be found.
            sql += " `account_code` VARCHAR(5) NOT NULL DEFAULT '' COMMENT '연결 회계계정코드(accounts.code)',";
            sql += " `sort_order` INT(11) NOT NULL DEFAULT '0' COMMENT '표시순서',";
            sql += " `active_yn` TINYINT(4) NOT NULL DEFAULT '1' COMMENT '사용여부(1=사용,0=미사용)',";
            sql += " `data_created` DATETIME NOT NULL COMMENT '최초 등록일시',";
            sql += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '최초 등록자',";
            sql += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '최종 수정일시',";
            sql += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '최종 수정자',";
            sql += " PRIMARY KEY (`ocode`,`mapping_key`),";
            sql += " KEY `idx_hr_pay_account_mapping_account` (`account_code`)";
            sql += ")";
            sql += " COMMENT='사업장별 급여항목 회계계정 연결설정'";
            sql += " COLLATE='utf8_general_ci'";
            sql += " ENGINE=InnoDB";
            GVar.Db.ExecuteNonQuery(sql);

            // ---------------------------------------------------------------
            // 급여 → 출금전표(지출경비) 연결정보.
            // 회계처리용 hr_pay_account_link와는 업무가 다르므로 별도 테이블로 관리한다.
            // ---------------------------------------------------------------
            sql = "";
            // Same one-row-per-pay_midx layout as hr_pay_account_link, with payment_nidx in place
            // of the accounting entry number.
            sql += "CREATE TABLE IF NOT EXISTS `hr_pay_expense_link` (";
            sql += " `pay_midx` INT NOT NULL COMMENT '급여자료번호(hr_paylist.midx)',";
            sql += " `ocode` INT NOT NULL DEFAULT 0 COMMENT '사업장코드',";
            sql += " `pay_month` VARCHAR(7) NOT NULL DEFAULT '' COMMENT '급여월(yyyy-MM)',";
            sql += " `payment_nidx` INT NOT NULL DEFAULT 0 COMMENT '출금전표번호(payment.nidx)',";
            sql += " `amount` DECIMAL(18,2) NOT NULL DEFAULT 0 COMMENT '경비처리 당시 실지급액',";
            sql += " `active_yn` TINYINT NOT NULL DEFAULT 1 COMMENT '연결상태(1=연결,0=해제)',";
            sql += " `data_created` DATETIME NOT NULL COMMENT '최초 연결일시',";
            sql += " `data_creator` INT NOT NULL DEFAULT 0 COMMENT '최초 연결자',";
            sql += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '최종 수정일시',";
            sql += " `data_updater` INT NOT NULL DEFAULT 0 COMMENT '최종 수정자',";
            sql += " `cancel_at` DATETIME DEFAULT NULL COMMENT '연결 해제일시',";
            sql += " `cancel_by` INT NOT NULL DEFAULT 0 COMMENT '연결 해제자',";
            sql += " `cancel_reason` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '연결 해제사유',";
            sql += " PRIMARY KEY (`pay_midx`),";
            sql += " KEY `idx_hr_pay_expense_link_payment` (`payment_nidx`),";
            sql += " KEY `idx_hr_pay_expense_link_month` (`ocode`,`pay_month`,`active_yn`)";
            // This table sets DEFAULT CHARSET=utf8 instead of the explicit utf8_general_ci
            // collation used by the other tables.
            sql += ") ENGINE=InnoDB DEFAULT CHARSET=utf8 COMMENT='급여 지급자료와 3CS 출금전표 연결정보'";
            GVar.Db.ExecuteNonQuery(sql);
            sql = "";
            // Runs on every call, not just at creation. It restates every column definition and
            // the table comment, so a hr_pay_expense_link that already existed ends up with the
            // same definitions as the CREATE above.
            sql += "ALTER TABLE `hr_pay_expense_link`";
            sql += " MODIFY COLUMN `pay_midx` INT NOT NULL COMMENT '급여자료번호(hr_paylist.midx)',";
            sql += " MODIFY COLUMN `ocode` INT NOT NULL DEFAULT 0 COMMENT '사업장코드',";
            sql += " MODIFY COLUMN `pay_month` VARCHAR(7) NOT NULL DEFAULT '' COMMENT '급여월(yyyy-MM)',";
            sql += " MODIFY COLUMN `payment_nidx` INT NOT NULL DEFAULT 0 COMMENT '출금전표번호(payment.nidx)',";
            sql += " MODIFY COLUMN `amount` DECIMAL(18,2) NOT NULL DEFAULT 0 COMMENT '경비처리 당시 실지급액',";
            sql += " MODIFY COLUMN `active_yn` TINYINT NOT NULL DEFAULT 1 COMMENT '연결상태(1=연결,0=해제)',";
            sql += " MODIFY COLUMN `data_created` DATETIME NOT NULL COMMENT '최초 연결일시',";
            sql += " MODIFY COLUMN `data_creator` INT NOT NULL DEFAULT 0 COMMENT '최초 연결자',";
            sql += " MODIFY COLUMN `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '최종 수정일시',";
            sql += " MODIFY COLUMN `data_updater` INT NOT NULL DEFAULT 0 COMMENT '최종 수정자',";
            sql += " MODIFY COLUMN `cancel_at` DATETIME DEFAULT NULL COMMENT '연결 해제일시',";
            sql += " MODIFY COLUMN `cancel_by` INT NOT NULL DEFAULT 0 COMMENT '연결 해제자',";
            sql += " MODIFY COLUMN `cancel_reason` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '연결 해제사유',";
            sql += " COMMENT='급여 지급자료와 3CS 출금전표 연결정보'";
            GVar.Db.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// 빈 급여관리 테이블을 다시 실행할 때 최신 컬럼정의를 보강한다.
        /// </summary>
        private void EnsureHrPayrollSchemaColumns()
        {
            // Adds columns that an older hr_work_type may lack and fills empty break times. Every
            // statement goes through ExecuteNonQuerySilent.
            string sql = string.Empty;

            // 이전에 생성된 hr_work_type 테이블이 남아 있으면
            // CREATE TABLE IF NOT EXISTS가 최신 필드를 보강하지 않는다.
            // NULL을 허용하여 기존 행은 그대로 유지한다.
            sql = "ALTER TABLE `hr_work_type` ";
            // ADD COLUMN has no existence check here. On a table that already has the column,
            // MySQL rejects it as a duplicate, and the silent execute is what this step depends on
            // in that case.
            sql += " ADD COLUMN `break_start_time` TIME NULL DEFAULT '12:00:00' ";
            sql += " COMMENT '휴게 시작시간' AFTER `end_time` ";
            GVar.Db.ExecuteNonQuerySilent(sql);

            sql = "ALTER TABLE `hr_work_type` ";
            sql += " ADD COLUMN `break_end_time` TIME NULL DEFAULT '13:00:00' ";
            sql += " COMMENT '휴게 종료시간' AFTER `break_start_time` ";
            GVar.Db.ExecuteNonQuerySilent(sql);

            // 휴게시간이 있는 근무유형 중 기존 표시용 시간이 비어 있는 경우만 보강한다.
            // 이미 관리자가 저장한 값 또는 휴게시간 없음(0분) 유형은 변경하지 않는다.
            sql = "UPDATE `hr_work_type` ";
            sql += " SET `break_start_time` = '12:00:00' ";
            sql += " WHERE `break_minutes` > 0 AND `break_start_time` IS NULL ";
            GVar.Db.ExecuteNonQuerySilent(sql);

            sql = "UPDATE `hr_work_type` ";
            // The end time is the start time plus break_minutes converted to seconds. For example,
            // a start of 12:00:00 with 60 minutes gives 12:00:00 + 3600 s = 13:00:00, and a start
            // of 12:30:00 with 90 minutes gives 14:00:00. IFNULL falls back to 12:00:00 if the
            // start is still NULL.
            sql += " SET `break_end_time` = ADDTIME(IFNULL(`break_start_time`, '12:00:00'), SEC_TO_TIME(`break_minutes` * 60)) ";
            sql += " WHERE `break_minutes` > 0 AND `break_end_time` IS NULL ";
            GVar.Db.ExecuteNonQuerySilent(sql);
        }

        /// <summary>
        /// Widens hr_paylist hour and day columns to DECIMAL and adds holiday and tax-version
        /// columns. Each block depends on its table existing. Added columns are guarded by
        /// HrPayrollColumnExists so a rerun skips them. It ends by creating the tax version table.
        /// </summary>
        private void ApplyHrPayrollPrecisionAndTaxVersionSchema()
        {
            string sql = string.Empty;

            if (GVar.Db.IsExistTable("hr_paylist"))
            {
                // MODIFY is reapplied on every run while the table exists. Restating the same
                // definition leaves the data as it is. DECIMAL(10,2) keeps two decimals, such as
                // 209.50 hours.
                sql = "ALTER TABLE `hr_paylist` MODIFY COLUMN `workday` DECIMAL(10,2) NOT NULL DEFAULT 0 COMMENT '근무일수 또는 시급제 근로시간'";
                GVar.Db.ExecuteNonQuery(sql);
                sql = "ALTER TABLE `hr_paylist` MODIFY COLUMN `working_days` DECIMAL(8,2) NOT NULL DEFAULT 0 COMMENT '근로일수'";
                GVar.Db.ExecuteNonQuery(sql);
                sql = "ALTER TABLE `hr_paylist` MODIFY COLUMN `working_times` DECIMAL(10,2) NOT NULL DEFAULT 0 COMMENT '총근로시간'";
                GVar.Db.ExecuteNonQuery(sql);
                sql = "ALTER TABLE `hr_paylist` MODIFY COLUMN `extension_times` DECIMAL(10,2) NOT NULL DEFAULT 0 COMMENT '연장근로시간'";
                GVar.Db.ExecuteNonQuery(sql);
                sql = "ALTER TABLE `hr_paylist` MODIFY COLUMN `night_times` DECIMAL(10,2) NOT NULL DEFAULT 0 COMMENT '야간근로시간'";
                GVar.Db.ExecuteNonQuery(sql);
                sql = "ALTER TABLE `hr_paylist` MODIFY COLUMN `holiday_times` DECIMAL(10,2) NOT NULL DEFAULT 0 COMMENT '휴일근로시간'";
                GVar.Db.ExecuteNonQuery(sql);
            }

            if (GVar.Db.IsExistTable("hr_attendance_monthly"))
            {
                // Checking before adding keeps a rerun from issuing a duplicate ADD COLUMN, which
                // would go through the non-silent ExecuteNonQuery.
                if (!HrPayrollColumnExists("hr_attendance_monthly", "statutory_overtime_minutes"))
                {
                    sql = "ALTER TABLE `hr_attendance_monthly`";
                    sql += " ADD COLUMN `statutory_overtime_minutes` INT NOT NULL DEFAULT 0";
                    sql += " COMMENT '일 8시간 또는 주 40시간 초과 연장근로(분)' AFTER `overtime_minutes`";
                    GVar.Db.ExecuteNonQuery(sql);
                }
                if (!HrPayrollColumnExists("hr_attendance_monthly", "holiday_under_8_minutes"))
                {
                    sql = "ALTER TABLE `hr_attendance_monthly`";
                    sql += " ADD COLUMN `holiday_under_8_minutes` INT NOT NULL DEFAULT 0";
                    sql += " COMMENT '휴일근로 일 8시간 이내 누계(분)' AFTER `holiday_minutes`";
                    GVar.Db.ExecuteNonQuery(sql);
                }
                // This column is placed AFTER holiday_under_8_minutes, so the check above must run
                // first. On a first run that column is added one statement earlier.
                if (!HrPayrollColumnExists("hr_attendance_monthly", "holiday_over_8_minutes"))
                {
                    sql = "ALTER TABLE `hr_attendance_monthly`";
                    sql += " ADD COLUMN `holiday_over_8_minutes` INT NOT NULL DEFAULT 0";
                    sql += " COMMENT '휴일근로 일 8시간 초과 누계(분)' AFTER `holiday_under_8_minutes`";
                    GVar.Db.ExecuteNonQuery(sql);
                }
            }

            // hr_paylist existence is checked again here. The four additions form a chain: each
            // AFTER clause names the column added just before it, so their order must be kept.
            if (GVar.Db.IsExistTable("hr_paylist"))
            {
                if (!HrPayrollColumnExists("hr_paylist", "holiday_under_8_times"))
                {
                    sql = "ALTER TABLE `hr_paylist` ADD COLUMN `holiday_under_8_times` DOUBLE NOT NULL DEFAULT 0";
                    sql += " COMMENT '휴일근로 일 8시간 이내 시간' AFTER `holiday_times`";
                    GVar.Db.ExecuteNonQuery(sql);
                }
                if (!HrPayrollColumnExists("hr_paylist", "holiday_over_8_times"))
                {
                    sql = "ALTER TABLE `hr_paylist` ADD COLUMN `holiday_over_8_times` DOUBLE NOT NULL DEFAULT 0";
                    sql += " COMMENT '휴일근로 일 8시간 초과 시간' AFTER `holiday_under_8_times`";
                    GVar.Db.ExecuteNonQuery(sql);
                }
                if (!HrPayrollColumnExists("hr_paylist", "tax_table_effective_date"))
                {
                    // Nullable with no default, so payroll rows that predate this column carry no
                    // effective date.
                    sql = "ALTER TABLE `hr_paylist` ADD COLUMN `tax_table_effective_date` DATE NULL";
                    sql += " COMMENT '급여계산 적용 간이세액표 시행일' AFTER `holiday_over_8_times`";
                    GVar.Db.ExecuteNonQuery(sql);
                }
                if (!HrPayrollColumnExists("hr_paylist", "tax_rule_version"))
                {
                    // Defaults to an empty string, so rows calculated before this column existed
                    // have an empty rule version instead of NULL.
                    sql = "ALTER TABLE `hr_paylist` ADD COLUMN `tax_rule_version` VARCHAR(20) NOT NULL DEFAULT ''";
                    sql += " COMMENT '고액구간 소득세 산식 버전' AFTER `tax_table_effective_date`";
                    GVar.Db.ExecuteNonQuery(sql);
                }
            }

            // Created unconditionally with IF NOT EXISTS. New rows default to is_current 1, and
            // the (is_current, applied_at) index lets the current versions be scanned by
            // application time.
            sql = "CREATE TABLE IF NOT EXISTS `hr_tax_income_table_version` (";
            sql += " `midx` INT NOT NULL AUTO_INCREMENT,";
            sql += " `effective_date` DATE NOT NULL,";
            sql += " `source_file` VARCHAR(255) NOT NULL DEFAULT '',";
            sql += " `rule_version` VARCHAR(20) NOT NULL DEFAULT '',";
            sql += " `applied_at` DATETIME NOT NULL,";
            sql += " `applied_by` INT NOT NULL DEFAULT 0,";
            sql += " `is_current` TINYINT(1) NOT NULL DEFAULT 1,";
            sql += " PRIMARY KEY (`midx`),";
            sql += " KEY `idx_hr_tax_version_current` (`is_current`,`applied_at`)";
            sql += ") ENGINE=InnoDB DEFAULT CHARSET=utf8 COMMENT='근로소득 간이세액표 적용 버전'";
            GVar.Db.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// Counts information_schema.COLUMNS rows for the connection's current database
        /// (DATABASE()) and returns true when the count is above zero. Both names go into the SQL
        /// as string literals.
        /// </summary>
        private bool HrPayrollColumnExists(string tableName, string columnName)
        {
            string sql = "SELECT COUNT(*) FROM information_schema.COLUMNS ";
            sql += "WHERE TABLE_SCHEMA = DATABASE() ";
            // Doubling single quotes keeps a quote inside a name within the literal. For example,
            // o'x becomes 'o''x'.
            sql = sql + "AND TABLE_NAME = '" + tableName.Replace("'", "''") + "' ";
            sql = sql + "AND COLUMN_NAME = '" + columnName.Replace("'", "''") + "'";
            object result = GVar.Db.ExecuteScalar(sql, false);
            // A null or DBNull scalar counts as 0, so the caller treats the column as absent and
            // goes on to issue its ADD COLUMN.
            int cnt = (result == null || result == DBNull.Value) ? 0 : Convert.ToInt32(result);
            return cnt > 0;
        }

        #endregion
    }
}
