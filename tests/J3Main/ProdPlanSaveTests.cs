// 생산계획 (ProdPlanUC → ProdPlanSaveWindow) saves a new plan through ProdPlanTable.InsertRow, which
// makes the plan its own complex and writes its work order (prod_order) through ProdOrderTable, on the tables as the
// production add-on creates them (AddonRegisterWindow.ProductionPlan).
using System;
using System.Data;
using J3Main;
using J3Main.DbObject;
using Xunit;

namespace Tests.J3MainTests
{
	/// <summary>
	/// The single test needs every foreign-key parent in place before the plan row can be saved.
	/// </summary>
	public class ProdPlanSaveTests
	{
		[Fact]
		public void ASavedPlanHasItsWorkOrder()
		{
			// product_m and employees start with just a key and are widened with ADD COLUMN IF NOT
			// EXISTS, so the statements work whether the tables are new or already exist.
			// Employees 0 and 7, category 0 and processes 1 to 4 are the parents that equip's
			// defaults, its rout_code and the plan's user need.
			J3App.Open("CREATE TABLE IF NOT EXISTS employees (code INT PRIMARY KEY)", "ALTER TABLE employees ADD COLUMN IF NOT EXISTS name VARCHAR(50) NOT NULL DEFAULT ''",
				"CREATE TABLE IF NOT EXISTS product_m (code INT PRIMARY KEY)",
				"ALTER TABLE product_m ADD COLUMN IF NOT EXISTS code1 VARCHAR(30) NOT NULL DEFAULT '', ADD COLUMN IF NOT EXISTS name VARCHAR(100) NOT NULL DEFAULT '', ADD COLUMN IF NOT EXISTS norm VARCHAR(100) NOT NULL DEFAULT '', ADD COLUMN IF NOT EXISTS cst_angle_qty DOUBLE NOT NULL DEFAULT '0', ADD COLUMN IF NOT EXISTS cst_angle_per_qty DOUBLE NOT NULL DEFAULT '0', ADD COLUMN IF NOT EXISTS cst_cycle_time DOUBLE NOT NULL DEFAULT '55', ADD COLUMN IF NOT EXISTS cst_cycle_rate DOUBLE NOT NULL DEFAULT '95', ADD COLUMN IF NOT EXISTS cst_division_qty DOUBLE NOT NULL DEFAULT '0'",
				"CREATE TABLE IF NOT EXISTS mft_process_m (code INT(11) NOT NULL AUTO_INCREMENT, name VARCHAR(50) NOT NULL DEFAULT '', remarks VARCHAR(100) NOT NULL DEFAULT '', hidden TINYINT(1) NOT NULL DEFAULT '0', data_created DATETIME NOT NULL, data_creator INT(11) NOT NULL DEFAULT '0', data_updated TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP, data_updater INT(11) NOT NULL DEFAULT '0', PRIMARY KEY(code))",
				"CREATE TABLE IF NOT EXISTS equip_category (code INT(11) NOT NULL, name VARCHAR(50) NOT NULL DEFAULT '', remarks VARCHAR(100) NOT NULL DEFAULT '', data_created DATETIME NOT NULL, data_creator INT(11) NOT NULL DEFAULT '0', data_updated TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP, data_updater INT(11) NOT NULL DEFAULT '0', PRIMARY KEY(code))",
				"INSERT IGNORE INTO mft_process_m (code, name, data_created, data_creator) VALUES (1, '미정', NOW(), 1), (2, '디핑', NOW(), 1), (3, '컷팅', NOW(), 1), (4, '검사', NOW(), 1)",
				"INSERT IGNORE INTO equip_category (code, name, data_created, data_updated) VALUES (0, '미지정', NOW(), NOW())",
				"INSERT IGNORE INTO employees (code) VALUES (0), (7)",
				"CREATE TABLE IF NOT EXISTS equip (equip_code INT(11) NOT NULL, equip_code2 VARCHAR(15) NOT NULL, equip_name VARCHAR(20) NOT NULL, equip_cate_code INT(11) NOT NULL DEFAULT '0', rout_code INT(11) NOT NULL DEFAULT '2', equip_gbn TINYINT(4) NOT NULL DEFAULT '0', equip_type TINYINT(4) NOT NULL DEFAULT '0', buy_dt DATETIME NULL DEFAULT NULL, disuse_dt DATETIME NULL DEFAULT NULL, equip_model VARCHAR(50) NOT NULL DEFAULT '', equip_no VARCHAR(50) NOT NULL DEFAULT '', equip_man INT(11) NOT NULL DEFAULT '0', remark VARCHAR(100) NOT NULL DEFAULT '', data_created DATETIME NOT NULL, data_creater INT(11) NOT NULL DEFAULT '0', data_updated TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP, data_updater INT(11) NOT NULL DEFAULT '0', PRIMARY KEY(equip_code), UNIQUE INDEX equip_code2 (equip_code2), FOREIGN KEY(equip_cate_code) REFERENCES equip_category (code), FOREIGN KEY(equip_man) REFERENCES employees (code), FOREIGN KEY(rout_code) REFERENCES mft_process_m (code))",
				"CREATE TABLE IF NOT EXISTS prodplan_mmdd (midx INT(11) NOT NULL AUTO_INCREMENT, plandate DATE NOT NULL, plandate_end DATE NOT NULL, code1 INT(11) NOT NULL, equip_code INT(11) NOT NULL, day_qty INT(10) NOT NULL, plan_year VARCHAR(4) NOT NULL, plan_month VARCHAR(2) NOT NULL, plan_day VARCHAR(2) NOT NULL, plan_hour VARCHAR(2) NOT NULL, plan_hour_end VARCHAR(2) NOT NULL, prod_time INT(5) NOT NULL DEFAULT '0', day_state VARCHAR(2) NOT NULL DEFAULT '', user_id INT(11) NOT NULL DEFAULT '0', remark VARCHAR(100) NOT NULL DEFAULT '', plan_time VARCHAR(12) NOT NULL, color_code INT(11) NOT NULL DEFAULT '-1', color_name VARCHAR(50) NOT NULL DEFAULT '#00FFFFFF', complex_midx INT(11) NULL DEFAULT NULL, nightyn TINYINT(4) NOT NULL DEFAULT '0', plan_minute VARCHAR(2) NOT NULL, plan_minute_end VARCHAR(2) NOT NULL, data_created DATETIME NOT NULL, data_creator INT(11) NOT NULL DEFAULT '0', data_updated TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP, data_updater INT(11) NOT NULL DEFAULT '0', PRIMARY KEY(midx), FOREIGN KEY(code1) REFERENCES product_m (code), FOREIGN KEY(equip_code) REFERENCES equip (equip_code), FOREIGN KEY(user_id) REFERENCES employees (code))",
				"CREATE TABLE IF NOT EXISTS prod_order (midx INT(11) NOT NULL AUTO_INCREMENT, order_no VARCHAR(20) NOT NULL, order_no_group VARCHAR(30) NOT NULL DEFAULT '', order_num INT(11) NOT NULL, orderseq INT(11) NOT NULL DEFAULT '1', rout_code INT(2) NOT NULL DEFAULT '2', equip_code INT(11) NOT NULL, code INT(11) NOT NULL DEFAULT '0', order_dt VARCHAR(10) NOT NULL, order_qty INT(11) NOT NULL, order_state INT(1) NOT NULL DEFAULT '0', confirm_yn VARCHAR(1) NOT NULL, last_yn VARCHAR(1) NOT NULL, remark VARCHAR(100) NOT NULL, plan_midx INT(11) NOT NULL, plan_hour_s VARCHAR(2) NOT NULL, plan_hour_e VARCHAR(2) NOT NULL, plan_minute_s VARCHAR(2) NOT NULL, plan_minute_e VARCHAR(2) NOT NULL, nightyn TINYINT(4) NOT NULL DEFAULT '0', data_created DATETIME NOT NULL, data_creator INT(11) NOT NULL DEFAULT '0', data_updated TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP, data_updater INT(11) NOT NULL DEFAULT '0', PRIMARY KEY(midx), FOREIGN KEY(code) REFERENCES product_m (code), FOREIGN KEY(equip_code) REFERENCES equip (equip_code), FOREIGN KEY(plan_midx) REFERENCES prodplan_mmdd (midx) ON DELETE CASCADE, FOREIGN KEY(rout_code) REFERENCES mft_process_m (code))");
			// Product 4701 is the parent of both the plan's code1 and the order's code.
			TestDb.Exec("INSERT INTO product_m (code, code1, name, norm) VALUES (4701, 'P4701', '장갑', 'L')");
			// The machine's rout_code 3 and equip_code2 M47 reappear in the work order below.
			TestDb.Exec("INSERT INTO equip (equip_code, equip_code2, equip_name, rout_code, data_created) VALUES (4701, 'M47', '47호기', 3, NOW())");

			// the plan window's new row: LoadDataTable(-1), GetNewRow, then what Window_Loaded, AssignData and DbInsert set
			DataTable dt = GVar.Db.GetDataTable("SELECT a.*, '' as plan_hour_end, '' as plan_minute_end, p.code1 AS pcode1, p.name AS pname, p.norm AS pnorm, p.cst_division_qty,"
				+ " b.name AS data_updater_name, c.name AS data_creator_name, p.cst_angle_qty, p.cst_angle_per_qty, p.cst_cycle_time, p.cst_cycle_rate"
				+ " FROM prodplan_mmdd AS a INNER JOIN product_m AS p ON a.code1 = p.code LEFT JOIN employees AS b ON a.data_updater = b.code LEFT JOIN employees AS c ON a.data_creator = c.code where a.midx = -1");
			ProdPlanTable plans = new ProdPlanTable(GVar.Db);
			DataRow row = plans.GetNewRow(dt);
			// The chained assignment puts the same day into both plandate and plandate_end.
			row["code1"] = 4701; row["equip_code"] = 4701; row["nightyn"] = 0; row["plandate"] = row["plandate_end"] = new DateTime(2025, 3, 10);
			// Start 09:00 and end 10:59 are given as two-digit strings, matching the VARCHAR(2)
			// hour and minute columns.
			row["plan_hour"] = "09"; row["plan_minute"] = "00"; row["plan_hour_end"] = "10"; row["plan_minute_end"] = "59"; row["day_qty"] = 500;
			// 7 must exist in employees, because user_id references it.
			row["user_id"] = row["data_creator"] = row["data_updater"] = 7;

			// This one call is expected to save the plan, set complex_midx and write the work
			// order.
			Assert.True(plans.InsertRow(row, true));

			// the plan is its own complex, on the row (PrintOrderMain after the save) and in the table (LoadDataTable_Complex, ProdPlanUC's order check)
			Assert.Equal(row["midx"], row["complex_midx"]);
			// The complex id is checked in the table as well as on the row.
			Assert.Equal(row["midx"], TestDb.Scalar("SELECT complex_midx FROM prodplan_mmdd WHERE midx = " + row["midx"]));

			// PrintOrderMain's "first order of the plan", numbered by ProdOrderTable; 작업지시서 and the order grid read it
			DataRow order = GVar.Db.GetDataRow("SELECT a.* FROM prod_order AS a WHERE a.plan_midx = " + row["complex_midx"] + " ORDER BY a.orderseq LIMIT 1");
			// After the leading A come the plan day as two-digit year, month and day, the start
			// hour 09, the machine's equip_code2 M47, and -001 for the first order.
			Assert.Equal("A25031009M47-001", order["order_no"]);
			// The plan day as four-digit year, month and day, followed by the start hour: ten
			// characters, the width of order_dt.
			Assert.Equal("2025031009", order["order_dt"]);
			// The first order has orderseq 1. rout_code 3 matches the machine's rout_code, not the
			// column default 2. The qty of 500 is day_qty, the state is 0 and confirm_yn is "N".
			// Hours and minutes are copied from the plan.
			Assert.Equal(new object[] { 1, 3, 4701, 500, 0, "N", "09", "10", "00", "59" },
				new object[] { order["orderseq"], order["rout_code"], order["code"], order["order_qty"], order["order_state"], order["confirm_yn"], order["plan_hour_s"], order["plan_hour_e"], order["plan_minute_s"], order["plan_minute_e"] });
		}
	}
}
