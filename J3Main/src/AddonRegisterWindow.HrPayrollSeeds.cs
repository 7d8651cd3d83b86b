/*
 * Prepares an HR payroll database by adding payroll columns to the employees table, inserting
 * fixed master rows into three lookup tables, and recording a first tax-table version when one is
 * needed. The three private methods share no fields and do not call each other. Each one works
 * only through GVar.Db, using SQL written as literal strings. Every statement is written to
 * tolerate a database that was already partly set up: the inserts use INSERT IGNORE, and the
 * version seed checks table existence and row counts before writing.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace J3Main
{
	/// <summary>
	/// AddonRegisterWindow.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class AddonRegisterWindow : Window
	{
		/// <summary>
		/// Writes one version row only when the tax table already has rows but the version table is
		/// empty, so existing tax data gets a current version record.
		/// </summary>
		private void SeedHrPayrollTaxTableVersion()
		{
			// Both tables must exist; if either is missing the method returns before running the
			// COUNT queries, which would otherwise reference a missing table.
			if(!GVar.Db.IsExistTable("hr_tax_income_table") || !GVar.Db.IsExistTable("hr_tax_income_table_version"))
			{
				return;
			}

			object 버전수Obj = GVar.Db.ExecuteScalar("SELECT COUNT(*) FROM `hr_tax_income_table_version`", false);
			// A null or DBNull scalar counts as zero rows, so Convert.ToInt32 only ever receives a
			// real count.
			int 버전수 = 버전수Obj == null || 버전수Obj == DBNull.Value ? 0 : Convert.ToInt32(버전수Obj);

			object 세액표수Obj = GVar.Db.ExecuteScalar("SELECT COUNT(*) FROM `hr_tax_income_table`", false);
			int 세액표수 = 세액표수Obj == null || 세액표수Obj == DBNull.Value ? 0 : Convert.ToInt32(세액표수Obj);

			// Worked cases: 0 versions and 500 tax rows inserts the row; 1 version and 500 tax
			// rows skips; 0 versions and 0 tax rows also skips, so an empty tax table gets no
			// version.
			if(버전수 <= 0 && 세액표수 > 0)
			{
				string SQL명령 = "INSERT INTO `hr_tax_income_table_version`";
				SQL명령 += " (`effective_date`,`source_file`,`rule_version`,`applied_at`,`applied_by`,`is_current`)";
				// applied_at comes from the database clock through NOW(), applied_by is 0, and
				// is_current is 1, which marks this row as the current version.
				SQL명령 += " VALUES ('2026-03-01','기존 DB 세액표','2026-03-01',NOW(),0,1)";
				GVar.Db.ExecuteNonQuery(SQL명령);
			}
		}

		/// <summary>
		/// Each lookup table is seeded with fixed midx keys in a single multi-row INSERT IGNORE;
		/// rows that collide with an existing unique key are skipped rather than updated.
		/// </summary>
		private void SeedHrPayrollFixedMasterData()
		{
			string SQL명령 = string.Empty;

			SQL명령 = "INSERT IGNORE INTO `hr_empGroup` (`midx`, `empGroup`, `bigo`, `ocode`) VALUES ";
			SQL명령 += "(0, '(미지정)', '', 1), ";
			SQL명령 += "(1, '사장', '', 1), ";
			SQL명령 += "(2, '부장', '', 1), ";
			SQL명령 += "(3, '과장', '', 1), ";
			SQL명령 += "(4, '대리', '', 1), ";
			SQL명령 += "(5, '사원', '', 1), ";
			SQL명령 += "(6, '주임', '', 1); ";
			GVar.Db.ExecuteNonQuerySilent(SQL명령);

			SQL명령 = "INSERT IGNORE INTO `hr_emptype` (`midx`, `emptype`, `bigo`, `ocode`) VALUES ";
			SQL명령 += "(0, '(미지정)', '', 1), ";
			SQL명령 += "(1, '일반사원', '', 1), ";
			SQL명령 += "(2, '임시사원', '', 1); ";
			GVar.Db.ExecuteNonQuerySilent(SQL명령);

			// Each tuple follows the eleven-column list in order; for example, row 9 sets freetax
			// 1 and is_fixed 1, while rows 2 to 6 and 13 set both isection and isystem to 1.
			SQL명령 = "INSERT IGNORE INTO `hr_gejung` (`midx`, `slist`, `bigo`, `isection`, `freetax`, `ipercent`, `isystem`, `iord`, `regularpay`, `specificationhidden`, `is_fixed`) VALUES ";
			SQL명령 += "(2, '국민연금', '기준소득월액 × 적용률 (4.5%)', 1, 0, 4.5, 1, 0, 0, 0, 0), ";
			SQL명령 += "(3, '건강보험', '과세임금*3.43%', 1, 0, 3.035, 1, 2, 0, 0, 0), ";
			SQL명령 += "(4, '고용보험', '과세임금*0.8%', 1, 0, 0.65, 1, 4, 0, 0, 0), ";
			SQL명령 += "(5, '소득세', '간이세액표 기준', 1, 0, 0, 1, 5, 0, 0, 0), ";
			SQL명령 += "(6, '지방소득세', '근로소득세*10%', 1, 0, 0, 1, 6, 0, 0, 0), ";
			SQL명령 += "(7, '직책수당', '', 0, 0, 0, 0, 0, 0, 0, 1), ";
			SQL명령 += "(8, '정근수당', '', 0, 0, 0, 0, 0, 0, 0, 1), ";
			SQL명령 += "(9, '교통비', '비과세', 0, 1, 0, 0, 0, 0, 0, 1), ";
			SQL명령 += "(10, '식대', '비과세', 0, 1, 0, 0, 0, 0, 0, 1), ";
			SQL명령 += "(11, '출장비', '경비(출장비)', 0, 2, 0, 0, 0, 0, 0, 1), ";
			SQL명령 += "(12, '숙박비', '경비(출장비)', 0, 2, 0, 0, 0, 0, 0, 1), ";
			SQL명령 += "(13, '요양보험', '건강보험*11.52%', 1, 0, 6.55, 1, 3, 0, 0, 0), ";
			SQL명령 += "(14, '연장근로수당', '연장근로시간수*통상시급*1.5', 0, 0, 0, 0, 0, 0, 0, 0), ";
			SQL명령 += "(15, '야간근로가산수당', '야간근로시간수*통상시급*0.5', 0, 0, 0, 0, 0, 0, 0, 0), ";
			SQL명령 += "(16, '휴일근로시간수', '휴일근로시간수*통상시급*1.5', 0, 0, 0, 0, 0, 1, 0, 0), ";
			// Rows 17 to 21 use iord values from 80 to 92, well above the 0 to 6 used by rows 2 to
			// 16.
			SQL명령 += "(17, '무급휴가 공제', '근태마감 무급휴가/결근 차감액 연동용', 0, 0, 0, 1, 90, 0, 0, 0), ";
			SQL명령 += "(18, '야간근로수당', '근태마감 야간근로시간 연동용', 0, 0, 0, 0, 91, 1, 0, 0), ";
			SQL명령 += "(19, '휴일근로수당', '근태마감 휴일근로시간 연동용', 0, 0, 0, 0, 92, 1, 0, 0), ";
			SQL명령 += "(20, '상여금', '월별 변동수당', 0, 0, 0, 0, 80, 0, 0, 0), ";
			SQL명령 += "(21, '추가 인센티브', '월별 변동수당(기본 0원)', 0, 0, 0, 0, 81, 0, 0, 0); ";
			GVar.Db.ExecuteNonQuerySilent(SQL명령);
		}

		/// <summary>
		/// Each column is added by its own ALTER statement, so a column that already exists does
		/// not block the others; MySQL rejects adding a column that is already present, so the
		/// outcome of a rerun depends on how ExecuteNonQuerySilent treats that failure.
		/// </summary>
		private void AddHrPayrollEmployeeColumns()
		{
			string SQL명령 = string.Empty;

			// The paytype codes follow the column comment: 0 for annual, 1 for monthly and 2 for
			// hourly pay.
			SQL명령 = "ALTER TABLE `employees` ADD COLUMN `paytype` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '급여구분(0:연봉, 1:월급, 2:시급)'";
			GVar.Db.ExecuteNonQuerySilent(SQL명령);
			SQL명령 = "ALTER TABLE `employees` ADD COLUMN `annual_salary` DOUBLE NOT NULL DEFAULT '0' COMMENT '연봉'";
			GVar.Db.ExecuteNonQuerySilent(SQL명령);
			SQL명령 = "ALTER TABLE `employees` ADD COLUMN `monthly_salary` DOUBLE NOT NULL DEFAULT '0' COMMENT '월급'";
			GVar.Db.ExecuteNonQuerySilent(SQL명령);
			SQL명령 = "ALTER TABLE `employees` ADD COLUMN `hourly_wage` DOUBLE NOT NULL DEFAULT '0' COMMENT '시급'";
			GVar.Db.ExecuteNonQuerySilent(SQL명령);
			SQL명령 = "ALTER TABLE `employees` ADD COLUMN `nps_recur_yn` TINYINT(1) NOT NULL DEFAULT '0' COMMENT '국민연금 재계산 유무'";
			GVar.Db.ExecuteNonQuerySilent(SQL명령);
			SQL명령 = "ALTER TABLE `employees` ADD COLUMN `prorated_monthly_salary` DOUBLE NOT NULL DEFAULT '0' COMMENT '연봉에서 계산한 기본급'";
			GVar.Db.ExecuteNonQuerySilent(SQL명령);
			// Existing employee rows receive 12 here, while the other count columns start at 0.
			SQL명령 = "ALTER TABLE `employees` ADD COLUMN `annual_work_months` INT(11) NOT NULL DEFAULT '12' COMMENT '연간 근무개월'";
			GVar.Db.ExecuteNonQuerySilent(SQL명령);
			SQL명령 = "ALTER TABLE `employees` ADD COLUMN `monthly_work_hours` INT(11) NOT NULL DEFAULT '0' COMMENT '월간 근무시간'";
			GVar.Db.ExecuteNonQuerySilent(SQL명령);
			SQL명령 = "ALTER TABLE `employees` ADD COLUMN `nps_grade` INT(11) NOT NULL DEFAULT '0' COMMENT '국민연금등급'";
			GVar.Db.ExecuteNonQuerySilent(SQL명령);
			SQL명령 = "ALTER TABLE `employees` ADD COLUMN `nps_std_income` DOUBLE NOT NULL DEFAULT '0' COMMENT '국민연금 기준소득월액'";
			GVar.Db.ExecuteNonQuerySilent(SQL명령);
			SQL명령 = "ALTER TABLE `employees` ADD COLUMN `nhis_card_no` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '건강보험증번호'";
			GVar.Db.ExecuteNonQuerySilent(SQL명령);
			// The four coverage flags nps_yn, nhis_yn, eins_yn and income_tax_yn default to 1 for
			// existing rows, unlike nps_recur_yn and spouse_deduction_yn, which default to 0.
			SQL명령 = "ALTER TABLE `employees` ADD COLUMN `nps_yn` TINYINT(1) NOT NULL DEFAULT '1' COMMENT '국민연금 적용유무'";
			GVar.Db.ExecuteNonQuerySilent(SQL명령);
			SQL명령 = "ALTER TABLE `employees` ADD COLUMN `nhis_yn` TINYINT(1) NOT NULL DEFAULT '1' COMMENT '건강보험 적용유무'";
			GVar.Db.ExecuteNonQuerySilent(SQL명령);
			SQL명령 = "ALTER TABLE `employees` ADD COLUMN `eins_yn` TINYINT(1) NOT NULL DEFAULT '1' COMMENT '고용보험 적용유무'";
			GVar.Db.ExecuteNonQuerySilent(SQL명령);
			SQL명령 = "ALTER TABLE `employees` ADD COLUMN `income_tax_yn` TINYINT(1) NOT NULL DEFAULT '1' COMMENT '소득세 대상유무'";
			GVar.Db.ExecuteNonQuerySilent(SQL명령);
			SQL명령 = "ALTER TABLE `employees` ADD COLUMN `spouse_deduction_yn` TINYINT(1) NOT NULL DEFAULT '0' COMMENT '배우자(공제대상자) 유무'";
			GVar.Db.ExecuteNonQuerySilent(SQL명령);
			SQL명령 = "ALTER TABLE `employees` ADD COLUMN `dependent_child_u20_cnt` INT(11) NOT NULL DEFAULT '0' COMMENT '20세이하 부양가족(공제대상자)'";
			GVar.Db.ExecuteNonQuerySilent(SQL명령);
			SQL명령 = "ALTER TABLE `employees` ADD COLUMN `other_dependent_cnt` INT(11) NOT NULL DEFAULT '0' COMMENT '기타 부양가족수(공제대상자)'";
			GVar.Db.ExecuteNonQuerySilent(SQL명령);
			// total_dependent_cnt is stored on its own, with no constraint tying it to the spouse
			// and dependent counts above.
			SQL명령 = "ALTER TABLE `employees` ADD COLUMN `total_dependent_cnt` INT(11) NOT NULL DEFAULT '0' COMMENT '총부양가족수(공제대상자)'";
			GVar.Db.ExecuteNonQuerySilent(SQL명령);
			SQL명령 = "ALTER TABLE `employees` ADD COLUMN `pay_bankname` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '급여은행명'";
			GVar.Db.ExecuteNonQuerySilent(SQL명령);
			SQL명령 = "ALTER TABLE `employees` ADD COLUMN `pay_acntnumber` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '급여계좌번호'";
			GVar.Db.ExecuteNonQuerySilent(SQL명령);
			SQL명령 = "ALTER TABLE `employees` ADD COLUMN `pay_accountholder` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '급여계좌예금주'";
			GVar.Db.ExecuteNonQuerySilent(SQL명령);
			SQL명령 = "ALTER TABLE `employees` ADD COLUMN `employment_type` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '고용형태(0:정규직, 1:비정규직)'";
			GVar.Db.ExecuteNonQuerySilent(SQL명령);
			SQL명령 = "ALTER TABLE `employees` ADD COLUMN `employee_type` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '사원구분'";
			GVar.Db.ExecuteNonQuerySilent(SQL명령);
			SQL명령 = "ALTER TABLE `employees` ADD COLUMN `empgroup_code` INT(11) NOT NULL DEFAULT '0' COMMENT '직급코드'";
			GVar.Db.ExecuteNonQuerySilent(SQL명령);
			// The index has to follow the statement that adds empgroup_code, because creating it
			// earlier would fail on a missing column; on a rerun, MySQL also rejects a duplicate
			// index name.
			SQL명령 = "ALTER TABLE `employees` ADD INDEX `idx_employees_empgroup_code` (`empgroup_code`)";
			GVar.Db.ExecuteNonQuerySilent(SQL명령);
		}
	}
}
