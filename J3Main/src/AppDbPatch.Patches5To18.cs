/*
 * Schema upgrade steps 5 through 18 for the application database, each a private method of the
 * partial AppDbPatch class that sends MySQL DDL and data fix-ups through the shared m_db
 * connection and returns true. Most steps create tables, add columns or insert code-dictionary
 * rows. A few also migrate existing data: v6 copies storage settings into product_d, v11 marks
 * already-posted purchases and sales, v13 swaps two tax-invoice number columns, and v16 turns
 * free-text units into code rows. Steps lean on tables that earlier steps or the base schema
 * created, and plain CREATE TABLE and ADD COLUMN statements expect the object to be absent, so
 * each step is meant to run once.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using MjLib;
using MjLib.DB;
using MjWpfForms;

namespace J3Main
{
	partial class AppDbPatch
	{
		#region ----- PRIVATE METHODS -----

		/// <summary>
		/// Creates four access-control tables: allowed IPv4 addresses, allowed MAC addresses, a
		/// MAC-to-employee mapping, and per-user blocked time windows. The last two have foreign
		/// keys to employees.code, so that table must already exist.
		/// </summary>
		private bool Patch_v5()	// 기초작업
		{
			string sSql = string.Empty;

			sSql = " CREATE TABLE `security_ip` ( `nidx`          INT          NOT NULL AUTO_INCREMENT COMMENT '자동번호', `ipv4`          VARCHAR(15)  NOT NULL DEFAULT ''     COMMENT 'IPv4 주소', `memo`          VARCHAR(255) NOT NULL DEFAULT ''     COMMENT '메모', `isuse`         TINYINT      NOT NULL DEFAULT '0'    COMMENT '사용여부', `aprvucode`     INT          NOT NULL DEFAULT '0'    COMMENT '처리자', `aprvdate`      DATETIME     NOT NULL                COMMENT '처리일자', `data_created`  DATETIME     NOT NULL                COMMENT '자료등록일시', `data_creator`  INT          NOT NULL DEFAULT '0'    COMMENT '자료등록자', PRIMARY KEY (`nidx`) ) ENGINE=InnoDB CHARSET=utf8 COMMENT='접속허용 IP 관리'";
			m_db.ExecuteNonQuery(sSql);

			sSql = " CREATE TABLE `security_mac` ( `mac`           VARCHAR(12)  NOT NULL DEFAULT ''	  COMMENT 'MAC 주소', `pcname`        VARCHAR(255) NOT NULL DEFAULT ''	  COMMENT 'PC이름', `isapproval`    TINYINT      NOT NULL DEFAULT '0'    COMMENT '승인여부', `aprvucode`     INT          NOT NULL DEFAULT '0'    COMMENT '처리자', `aprvdate`      DATETIME     NOT NULL                COMMENT '처리일자', `data_created`  DATETIME     NOT NULL                COMMENT '자료등록일시', `data_creator`  INT          NOT NULL DEFAULT '0'    COMMENT '자료등록자', PRIMARY KEY (`mac`) ) ENGINE=InnoDB CHARSET=utf8 COMMENT='접속허용 MAC 관리'";
			m_db.ExecuteNonQuery(sSql);

			// This has to run after security_mac is created, because its foreign key references
			// security_mac.mac. The cascades remove a mapping row when either its MAC or its
			// employee is deleted.
			sSql = " CREATE TABLE `securitymac_x_employees` ( `mac`           VARCHAR(12)  NOT NULL DEFAULT ''	  COMMENT 'MAC 주소', `user_code`     INT          NOT NULL DEFAULT '0'	  COMMENT '사용자코드', `isapproval`    TINYINT      NOT NULL DEFAULT '0'    COMMENT '승인여부', `aprvucode`     INT          NOT NULL DEFAULT '0'    COMMENT '처리자', `aprvdate`      DATETIME     NOT NULL                COMMENT '처리일자', `memo`          VARCHAR(255) NOT NULL DEFAULT ''	  COMMENT '메모', `lastdate`      DATETIME     NOT NULL                COMMENT '최종접속일시',	 `data_created`  DATETIME     NOT NULL                COMMENT '자료등록일시', `data_creator`  INT          NOT NULL DEFAULT '0'    COMMENT '자료등록자', PRIMARY KEY (`mac`, `user_code`), INDEX `fk_securitymac_x_employees__user_code` (`user_code`), CONSTRAINT `fk_securitymac_x_employees__mac` FOREIGN KEY (`mac`) REFERENCES `security_mac` (`mac`) ON UPDATE CASCADE ON DELETE CASCADE, CONSTRAINT `fk_securitymac_x_employees__user_code` FOREIGN KEY (`user_code`) REFERENCES `employees` (`code`) ON UPDATE CASCADE ON DELETE CASCADE ) ENGINE=InnoDB CHARSET=utf8 COMMENT='MAC별 사용자지정'";
			m_db.ExecuteNonQuery(sSql);

			// The primary key is user_code alone, so each employee has at most one row, holding
			// two start/end windows that both default to 00:00.
			sSql = " CREATE TABLE `security_time` ( `user_code`     INT          NOT NULL DEFAULT '0'     COMMENT '유저코드', `stime1`        TIME         NOT NULL DEFAULT '00:00' COMMENT '제한시작시간1', `etime1`        TIME         NOT NULL DEFAULT '00:00' COMMENT '제한종료시간1', `stime2`        TIME         NOT NULL DEFAULT '00:00' COMMENT '제한시작시간2', `etime2`        TIME         NOT NULL DEFAULT '00:00' COMMENT '제한종료시간2', `isuse`         TINYINT      NOT NULL DEFAULT '0'     COMMENT '제한시간사용 여부', `aprvucode`     INT          NOT NULL DEFAULT '0'     COMMENT '설정유저', `aprvdate`      DATETIME     NOT NULL                 COMMENT '설정일자', `data_created`  DATETIME     NOT NULL                 COMMENT '자료등록일시', `data_creator`  INT          NOT NULL DEFAULT '0'     COMMENT '자료등록자', PRIMARY KEY (`user_code`), CONSTRAINT `fk_security_time__user_code` FOREIGN KEY (`user_code`) REFERENCES `employees` (`code`) ON UPDATE CASCADE ON DELETE CASCADE ) ENGINE=InnoDB CHARSET=utf8 COMMENT='접속차단 시간 관리'";
			m_db.ExecuteNonQuery(sSql);

			return true;
		}

		/// <summary>
		/// Adds storage-place and min/max optimum-quantity columns to product_d, then fills them
		/// from product_loadplace while a wait dialog is shown.
		/// </summary>
		private bool Patch_v6()	//  출고등록 개편
		{
			string sSql = string.Empty;

			// The columns must exist before either UPDATE below can write to them; existing rows
			// start at '' and 0.
			sSql = " ALTER TABLE `product_d`";
			sSql += " ADD COLUMN `loadplace` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '적재위치' ,";
			sSql += " ADD COLUMN `min_optimum_qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '최소적정수량' ,";
			sSql += " ADD COLUMN `max_optimum_qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '최대적정수량' ";
			m_db.ExecuteNonQuery(sSql);

			// The dialog stays open only for the copy step and is closed after whichever branch
			// runs.
			WaitDialog ds = new WaitDialog(Application.Current.MainWindow, J3Main.Properties.Resources.Str06671);

			// The copy query depends on the connected database user name, so the two branches
			// issue different joins.
			if (GVar.Db.DbUser == "weblink")
			{
				// Joins only on (ocode, pcode), so every product_loadplace row with that pair is a
				// candidate for the same product_d row.
				sSql = "UPDATE product_d as a";
				sSql += " inner join product_loadplace as b on (a.pcode = b.pcode and a.ocode = b.ocode) set";
				sSql += " a.loadplace = b.loadplace";
				sSql += " ,a.min_optimum_qty = b.min_optimum_qty";
				sSql += " ,a.max_optimum_qty = b.max_optimum_qty";
				m_db.ExecuteNonQuery(sSql);
			}
			else
			{
				// Restricts product_loadplace to one row per (ocode, pcode): the inner GROUP BY
				// finds the smallest scode, and the tuple IN keeps only that row. For example, if
				// a product has rows with scode 3 and 5, only the scode 3 values are copied.
				sSql = "UPDATE product_d AS a";
				sSql += " INNER JOIN";
				sSql += " (SELECT ocode, pcode, loadplace, min_optimum_qty, max_optimum_qty";
				sSql += " FROM product_loadplace";
				sSql += " WHERE";
				sSql += " (ocode, pcode, scode) IN (";
				sSql += " SELECT a.ocode, a.pcode, MIN(a.scode)";
				sSql += " FROM product_loadplace AS a";
				sSql += " GROUP BY a.ocode, a.pcode)) AS b ON (a.pcode = b.pcode AND a.ocode = b.ocode) SET";
				sSql += " a.loadplace = b.loadplace";
				sSql += " ,a.min_optimum_qty = b.min_optimum_qty";
				sSql += " ,a.max_optimum_qty = b.max_optimum_qty";
				m_db.ExecuteNonQuery(sSql);
			}

			ds.Close();

			return true;
		}

		/// <summary>
		/// Existing receipt_m rows receive the column default of 42 for total_length.
		/// </summary>
		private bool Patch_v7()	// 영수증 인쇄 길이 변경
		{
			string sSql = string.Empty;

			sSql = " ALTER TABLE `receipt_m`";
			sSql += " ADD COLUMN `total_length` TINYINT(4) NOT NULL DEFAULT '42' COMMENT '영수증 총 길이' ";
			m_db.ExecuteNonQuery(sSql);
			return true;
		}

		/// <summary>
		/// Adds an email column to constrt; existing rows get an empty string.
		/// </summary>
		private bool Patch_v8()	// 공사 이메일 컬럼 추가
		{
			string sSql = string.Empty;
			sSql = "";
			sSql = " ALTER TABLE `constrt`";
			sSql += " ADD COLUMN `email` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '이메일' ";
			m_db.ExecuteNonQuery(sSql);

			return true;
		}

		/// <summary>
		/// Creates the A/S master and detail tables, adds banking credential and lookup columns to
		/// bankbook, creates the bank_log table and registers one code-dictionary entry.
		/// </summary>
		private bool Patch_v9()	// A/S관리 테이블, 은행계좌 연계관리
		{
			string sSql = string.Empty;

			sSql = "";
			sSql = "CREATE TABLE `aslist_m` (";
			sSql += "`midx`          INT          NOT NULL AUTO_INCREMENT COMMENT '마스터번호',";
			sSql += "`dealdate`      DATE         NOT NULL             COMMENT '접수일자',";
			sSql += "`plandate`      DATE         NOT NULL             COMMENT '예정일자',";
			sSql += "`ccode`         INT          NOT NULL             COMMENT '업체코드',";
			sSql += "`ocode`         INT          NOT NULL DEFAULT '1' COMMENT '사업장코드',";
			sSql += "`charge_code`   INT          NOT NULL DEFAULT '0' COMMENT '담당자코드',";
			sSql += "`input_type`    TINYINT      NOT NULL DEFAULT '0' COMMENT '입력 구분[CAT:7]{0:미정, 1:기본화면, 10:POS, 20:PDA...}',";
			sSql += "`remarks`       VARCHAR(100) NOT NULL DEFAULT ''  COMMENT '비고',";
			sSql += "`data_created`  DATETIME     NOT NULL             COMMENT '자료등록일시',";
			sSql += "`data_creator`  INT          NOT NULL DEFAULT '0' COMMENT '자료등록자',";
			sSql += "`data_updated`  TIMESTAMP    NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
			sSql += "`data_updater`  INT          NOT NULL DEFAULT '0' COMMENT '자료수정자',";
			sSql += "PRIMARY KEY (`midx`),";
			sSql += "INDEX `idx_aslist_m__dealdate` (`dealdate`),";
			sSql += "CONSTRAINT `fk_aslist_m__ccode` FOREIGN KEY (`ccode`) REFERENCES `customers` (`code`) ON UPDATE CASCADE,";
			sSql += "CONSTRAINT `fk_aslist_m__ocode` FOREIGN KEY (`ocode`) REFERENCES `offices` (`code`) ON UPDATE CASCADE,";
			sSql += "CONSTRAINT `fk_aslist_m__charge_code` FOREIGN KEY (`charge_code`) REFERENCES `employees` (`code`) ON UPDATE CASCADE";
			sSql += ") ENGINE=InnoDB CHARSET=utf8 COMMENT='A/S관리 마스터'";
			m_db.ExecuteNonQuery(sSql);
			sSql = "";
			// Must follow aslist_m because of the midx foreign key. Details are keyed by (midx,
			// seq), and deleting a master cascades to its details, while product_m deletions are
			// not cascaded.
			sSql = "CREATE TABLE `aslist_d` (";
			sSql += "`midx`          INT          NOT NULL             COMMENT '마스터번호',";
			sSql += "`seq`           INT          NOT NULL DEFAULT '0' COMMENT '순번',";
			sSql += "`pcode`         INT          NOT NULL             COMMENT '상품코드',";
			sSql += "`pname`         VARCHAR(100) NOT NULL DEFAULT ''  COMMENT '상품명',";
			sSql += "`pnorm`         VARCHAR(100) NOT NULL DEFAULT ''  COMMENT '상품규격',";
			sSql += "`asmemo`        TEXT                              COMMENT 'A/S내용',";
			sSql += "`cost`          DOUBLE       NOT NULL DEFAULT '0' COMMENT 'A/S비용',";
			sSql += "`cname`         VARCHAR(30)  NOT NULL DEFAULT ''  COMMENT '고객명',";
			sSql += "`ctel`          VARCHAR(20)  NOT NULL DEFAULT ''  COMMENT '고객연락처',";
			sSql += "`remarks`       VARCHAR(100) NOT NULL DEFAULT ''  COMMENT '비고',";
			sSql += "`asstat`        TINYINT      NOT NULL DEFAULT '0' COMMENT '처리상태(완료구분)',";	// 0:미정, 1:입고, 10:출고, 20:수리완료, 30:스킵
			sSql += "`input_type`    TINYINT      NOT NULL DEFAULT '0' COMMENT '입력 구분[CAT:7]{0:미정, 1:기본화면, 10:POS, 20:PDA...}',";
			sSql += "`data_created`  DATETIME     NOT NULL             COMMENT '자료등록일시',";
			sSql += "`data_creator`  INT          NOT NULL DEFAULT '0' COMMENT '자료등록자',";
			sSql += "`data_updated`  TIMESTAMP    NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
			sSql += "`data_updater`  INT          NOT NULL DEFAULT '0' COMMENT '자료수정자',";
			sSql += "PRIMARY KEY (`midx`,`seq`),";
			sSql += "CONSTRAINT `fk_aslist_d__midx` FOREIGN KEY (`midx`) REFERENCES `aslist_m` (`midx`) ON UPDATE CASCADE ON DELETE CASCADE,";
			sSql += "CONSTRAINT `fk_aslist_d__pcode` FOREIGN KEY (`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE";
			sSql += ") ENGINE=InnoDB CHARSET=utf8 COMMENT='A/S관리 디테일';";

			m_db.ExecuteNonQuery(sSql);

			sSql = "";
			// Each AFTER clause names the column added just before it, so the eleven new columns
			// follow data_updater in exactly this order.
			sSql = "ALTER TABLE `bankbook`";
			sSql += "ADD COLUMN `pwd`   VARCHAR(100) NOT NULL DEFAULT ''   COMMENT '비밀번호' AFTER `data_updater`,";
			sSql += "ADD COLUMN `bid`   VARCHAR(50)  NOT NULL DEFAULT ''   COMMENT '뱅킹ID' AFTER `pwd`,";
			sSql += "ADD COLUMN `bpwd`  VARCHAR(100) NOT NULL DEFAULT ''   COMMENT '뱅킹비밀번호' AFTER `bid`,";
			sSql += "ADD COLUMN `idnum` VARCHAR(100) NOT NULL DEFAULT ''   COMMENT '계좌정보(주민번호, 사업자번호)' AFTER `bpwd`,";
			sSql += "ADD COLUMN `buse`  TINYINT(1)   NOT NULL DEFAULT '0'  COMMENT '은행계좌조회 사용유무' AFTER `idnum`,";
			sSql += "ADD COLUMN `dealdatetime` DATETIME NULL  DEFAULT NULL COMMENT '계좌사용일시' AFTER `buse`,";
			sSql += "ADD COLUMN `ipwd`  VARCHAR(100) NOT NULL DEFAULT ''   COMMENT '인터넷뱅킹 비밀번호' AFTER `dealdatetime`,";
			sSql += "ADD COLUMN `part`  TINYINT      NOT NULL DEFAULT '0'  COMMENT '0:빠른조회, 1:인증서조회' AFTER `ipwd`,";
			sSql += "ADD COLUMN `wid`   VARCHAR(50)  NOT NULL DEFAULT ''   COMMENT '웹ID' AFTER `part`,";
			sSql += "ADD COLUMN `wpwd`  VARCHAR(100) NOT NULL DEFAULT ''   COMMENT '웹 비밀번호' AFTER `wid`,";
			sSql += "ADD COLUMN `edate` VARCHAR(10)  NOT NULL DEFAULT ''   COMMENT '은행최종조회일' AFTER `wpwd`";
			m_db.ExecuteNonQuery(sSql);

			sSql = "";
			// Unlike the other CREATE statements here, this one uses IF NOT EXISTS, so an existing
			// bank_log table is left as it is.
			sSql = "CREATE TABLE IF NOT EXISTS `bank_log` (";
			sSql += "`code`            INT          NOT NULL AUTO_INCREMENT COMMENT '코드',";
			sSql += "`bkname`          VARCHAR(30)  NOT NULL DEFAULT ''     COMMENT '은행명',";
			sSql += "`number`          VARCHAR(20)  NOT NULL DEFAULT ''     COMMENT '계좌번호',";
			sSql += "`dealdate`        VARCHAR(10)  NOT NULL DEFAULT ''     COMMENT '처리일자',";
			sSql += "`gubun`           VARCHAR(50)  NOT NULL DEFAULT ''     COMMENT '의뢰인/수취인',";
			sSql += "`save`            DOUBLE       NOT NULL DEFAULT '0'    COMMENT '입금액',";
			sSql += "`pay`             DOUBLE       NOT NULL DEFAULT '0'    COMMENT '출금액',";
			sSql += "`bkorder`         INT          NOT NULL DEFAULT '0'    COMMENT '은행모듈ORDER',";
			sSql += "`bankbook_code`   INT          NOT NULL DEFAULT '0'    COMMENT '계좌코드',";
			sSql += "`linkcode`        INT          NOT NULL DEFAULT '0'    COMMENT '연결된 전표코드',";
			sSql += "`linktype`        TINYINT(4)   NULL     DEFAULT NULL   COMMENT '연결된 전표type',";
			sSql += "`data_created`  DATETIME     NOT NULL             COMMENT '자료등록일시',";
			sSql += "`data_creator`  INT          NOT NULL DEFAULT '0' COMMENT '자료등록자',";
			sSql += "`data_updated`  TIMESTAMP    NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
			sSql += "`data_updater`  INT          NOT NULL DEFAULT '0' COMMENT '자료수정자',";
			sSql += "PRIMARY KEY(code)";
			sSql += ") ENGINE=InnoDB CHARSET=utf8 COMMENT='은행계좌사용LOG'";
			m_db.ExecuteNonQuery(sSql);

			sSql = "";
			// Adds code 80 to category 7, the category that the input_type column comments above
			// refer to with [CAT:7].
			sSql += "INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`, `remarks`) VALUES (7, 80, '계좌연동', '은행계좌 연계관리에서 넘김')";
			m_db.ExecuteNonQuery(sSql);
			return true;
		}

		/// <summary>
		/// Adds b_logcode to both receive and payment so a receipt or payment row can hold a
		/// bank_log code; existing rows get 0.
		/// </summary>
		private bool Patch_v10()	// 은행계좌 연계관리
		{
			string sSql = string.Empty;
			sSql = "";
			sSql = " ALTER TABLE `receive`";
			sSql += " ADD COLUMN `b_logcode` INT NOT NULL DEFAULT '0' COMMENT '은행계좌사용log code' ";
			m_db.ExecuteNonQuery(sSql);

			sSql = "";
			sSql = " ALTER TABLE `payment`";
			sSql += " ADD COLUMN `b_logcode` INT NOT NULL DEFAULT '0' COMMENT '은행계좌사용log code' ";
			m_db.ExecuteNonQuery(sSql);

			return true;
		}

		/// <summary>
		/// Registers category 24 with codes 0, 1 and 2, then adds acnt_stat and a nullable
		/// accountbook_code to buy_m and sale_m. Only when the accounting licence flag is set does
		/// it back-fill which documents already reached accounting.
		/// </summary>
		private bool Patch_v11()	// 매매, 매출 전표연동 상태 구분
		{
			// The category row is inserted before its three entries, and the same three codes
			// appear in the acnt_stat column comments below.
			m_db.ExecuteNonQuery("INSERT INTO `code_dict_category` (`code`, `name`) VALUES (24, '회계반영 상태')");
			m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES (24, 0, '미반영')");
			m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES (24, 1, '계산서기준')");
			m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES (24, 2, '전표기준')");

			string sSql = "ALTER TABLE `buy_m`"
						+ "ADD COLUMN `acnt_stat` TINYINT NOT NULL DEFAULT '0' COMMENT '회계반영 상태[CAT:24]{0:미반영, 1:계산서기준, 2:전표기준}',"
						+ "ADD COLUMN `accountbook_code` INT NULL DEFAULT NULL COMMENT '회계전표코드'";
			m_db.ExecuteNonQuery(sSql);

			sSql = "ALTER TABLE `sale_m`"
				 + "ADD COLUMN `acnt_stat` TINYINT NOT NULL DEFAULT '0' COMMENT '회계반영 상태[CAT:24]{0:미반영, 1:계산서기준, 2:전표기준}',"
				 + "ADD COLUMN `accountbook_code` INT NULL DEFAULT NULL COMMENT '회계전표코드'";
			m_db.ExecuteNonQuery(sSql);

			// Without this licence flag every existing row keeps acnt_stat = 0.
			if (GVar.License.IsAcntDbLicensed)	// ERP
			{
				// A purchase master is set to 1 when any of its detail lines points by taxno to a
				// buy_tax_m row with a positive accountbook_code. For example, with midx 10, a
				// line with taxno 7 and buy_tax_m 7 having accountbook_code 55, the update sets
				// acnt_stat to 1. The acnt_stat = 0 condition limits the update to rows that are
				// still unposted.
				sSql = "UPDATE buy_m AS m INNER JOIN buy_d AS d ON m.midx = d.midx INNER JOIN buy_tax_m AS t ON d.taxno = t.midx SET m.acnt_stat = 1 WHERE t.accountbook_code IS NOT NULL AND t.accountbook_code > 0 AND m.acnt_stat = 0";
				m_db.ExecuteNonQuery(sSql);

				// Does the same for sales, using sale_d and sale_tax_m.
				sSql = "UPDATE sale_m AS m INNER JOIN sale_d AS d ON m.midx = d.midx INNER JOIN sale_tax_m AS t ON d.taxno = t.midx SET m.acnt_stat = 1 WHERE t.accountbook_code IS NOT NULL AND t.accountbook_code > 0 AND m.acnt_stat = 0";
				m_db.ExecuteNonQuery(sSql);
			}

			return true;
		}

		/// <summary>
		/// Adds customers.smsnonuse through the AddColumn helper with default "0"; the comment text
		/// describes 0 as sending SMS and 1 as not sending.
		/// </summary>
		private bool Patch_v12()    // 문자 커스터마이징 사항(거래처 '문자' 발송관 제외)
		{
			m_db.AddColumn(false, "customers", "smsnonuse", DB_TYPE_TINYINT1, false, "0", "문자발송안함 {0:발송함,1:안함}");
			return true;
		}

		/// <summary>
		/// Adds account-code columns to customers and product_d, bowl pack and barcode columns to
		/// product_m, bowl quantity columns to the document and stock tables, and userstype to
		/// receive and payment. It then swaps two number columns in sale_tax_m.
		/// </summary>
		private bool Patch_v13()    //	전표연동 확인관련 컬럼 추가(거래처, 상품)
		{
			string sSql = "";
			sSql = " ALTER TABLE `customers`";
			sSql += " ADD COLUMN `acnt_code_sale` VARCHAR(5) NOT NULL DEFAULT '10800' COMMENT '매출 계정과목코드' ,";
			sSql += " ADD COLUMN `acnt_code_buy` VARCHAR(5) NOT NULL DEFAULT '25100' COMMENT '매입 계정과목코드' ";
			// Existing customers receive the default codes given in the DDL, and product_d below
			// likewise.
			m_db.ExecuteNonQuery(sSql);

			sSql = "";
			sSql = " ALTER TABLE `product_m`";
			sSql += " ADD COLUMN `bowlpackqty`  INT         NOT NULL DEFAULT '0'  COMMENT '볼내품수량',";
			sSql += " ADD COLUMN `bowl_bcode1`  VARCHAR(50) NULL     DEFAULT NULL COMMENT '볼 바코드1',";
			sSql += " ADD COLUMN `bowl_bcode2`  VARCHAR(50) NULL     DEFAULT NULL COMMENT '볼 바코드2', ";
			sSql += " ADD COLUMN `bowl_bcode3`  VARCHAR(50) NULL     DEFAULT NULL COMMENT '볼 바코드3'";
			m_db.ExecuteNonQuery(sSql);

			sSql = "";
			sSql = " ALTER TABLE `product_d`";
			sSql += " ADD COLUMN `acnt_code_sale` VARCHAR(5)  NOT NULL DEFAULT '40100' COMMENT '매출 계정과목코드',";
			sSql += " ADD COLUMN `acnt_code_buy`  VARCHAR(5)  NOT NULL DEFAULT '14600' COMMENT '매입 계정과목코드',";
			sSql += " ADD COLUMN `acnt_tax_non`   TINYINT     NOT NULL DEFAULT '0'     COMMENT '부가세 불공제(경비처리) 여부'";
			m_db.ExecuteNonQuery(sSql);

			// 볼내품수량 컬럼 추가
			m_db.AddColumn(false, "sale_d", "bowl_qty", "DOUBLE", false, "0", "볼 수량");
			// Every document detail table gets bowl_qty, while stock_move and stock_move_plan use
			// the column name qty_bowl; all of them are DOUBLE and default to 0.
			m_db.AddColumn(false, "buy_d", "bowl_qty", "DOUBLE", false, "0", "볼 수량");
			m_db.AddColumn(false, "estimate_d", "bowl_qty", "DOUBLE", false, "0", "볼 수량");
			m_db.AddColumn(false, "sale_ord_d", "bowl_qty", "DOUBLE", false, "0", "볼 수량");
			m_db.AddColumn(false, "buy_ord_d", "bowl_qty", "DOUBLE", false, "0", "볼 수량");
			m_db.AddColumn(false, "stock_move", "qty_bowl", "DOUBLE", false, "0", "볼 수량");
			m_db.AddColumn(false, "stock_move_plan", "qty_bowl", "DOUBLE", false, "0", "볼 수량");

			// 관리구분 컬럼 추가
			m_db.AddColumn(false, "receive", "userstype", "VARCHAR(50)", false, DB_DEFAULT_EMPTY, "관리구분");
			// Same userstype column as on receive, so receipts and payments share one schema for
			// this field.
			m_db.AddColumn(false, "payment", "userstype", "VARCHAR(50)", false, DB_DEFAULT_EMPTY, "관리구분");

			// 이피 컬럼 값 바꿔서 사용...
			m_db.AddColumn(false, "sale_tax_m", "etax_temp_no", "VARCHAR(24)", false, DB_DEFAULT_EMPTY, "임시");
			// Rows with an empty etax_appv_no are first given their etax_srvc_no. The next three
			// updates then swap the two columns using etax_temp_no as scratch space. Example: appv
			// 'A', srvc 'S' ends as appv 'S', srvc 'A'. With appv '' and srvc 'S', both columns
			// end as 'S'.
			sSql = " update sale_tax_m set etax_appv_no = etax_srvc_no where etax_appv_no = ''";
			m_db.ExecuteNonQuery(sSql);
			// Each of these updates has no WHERE clause, so it touches every row of sale_tax_m.
			// The order of the four updates is what produces the swap.
			sSql = " update sale_tax_m set etax_temp_no = etax_appv_no";
			m_db.ExecuteNonQuery(sSql);
			sSql = " update sale_tax_m set etax_appv_no = etax_srvc_no";
			m_db.ExecuteNonQuery(sSql);
			sSql = " update sale_tax_m set etax_srvc_no = etax_temp_no";
			m_db.ExecuteNonQuery(sSql);
			// The scratch column is only needed for the swap, so it is dropped straight away.
			sSql = " ALTER TABLE `sale_tax_m` DROP COLUMN `etax_temp_no`";
			m_db.ExecuteNonQuery(sSql);
			return true;
		}

		/// <summary>
		/// Adds an account code to bankbook, a table that was already extended in Patch_v9;
		/// existing accounts get an empty code.
		/// </summary>
		private bool Patch_v14()   // 은행계좌 회계연계(계정 컬럼 추가)
		{
			string sSql = "";
			sSql = " ALTER TABLE `bankbook`";
			sSql += " ADD COLUMN `acnt_code` VARCHAR(5) NOT NULL DEFAULT '' COMMENT '회계계정과목코드'";
			m_db.ExecuteNonQuery(sSql);
			return true;
		}

		/// <summary>
		/// Adds product_m.stockuseup (SMALLINT, default 0) and inserts codes 46 and 47 into
		/// category 7 with a single multi-row INSERT.
		/// </summary>
		private bool Patch_v15()	// 스피드-미니 최종 패치
		{
			string sSql = "";
			sSql = " ALTER TABLE `product_m`";
			sSql += " ADD COLUMN `stockuseup` SMALLINT NOT NULL DEFAULT 0 COMMENT '재고소진예상일'";
			m_db.ExecuteNonQuery(sSql);

			sSql = "";
			sSql = "INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`, `remarks`) VALUES";
			sSql += " (7, 46, '온주자동등록', '온라인 주문자료 매출 자동 등록 기능')";
			sSql += ", (7, 47, '자동매입등록', '매출에서 자동매입등록 처리')";
			m_db.ExecuteNonQuery(sSql);

			return true;
		}

		/// <summary>
		/// Creates the product_unit code table, seeds five fixed units, then adds a row for each
		/// other distinct non-empty product_m.unit text. It also registers a receipt designer field
		/// and creates the accountbook_log table.
		/// </summary>
		private bool Patch_v16()    // 제품 단위 코드표 추가
		{
			string sSql = " CREATE TABLE `product_unit` ( `code`         INT          NOT NULL             COMMENT '코드', `name`         VARCHAR(50)  NOT NULL DEFAULT ''  COMMENT '단위명', `remarks`      VARCHAR(100) NOT NULL DEFAULT ''  COMMENT '비고', `use_stop_yn`  TINYINT(4)   NOT NULL DEFAULT '0' COMMENT '사용중지여부{0:사용, 1:중지}', `data_created` DATETIME     NOT NULL             COMMENT '자료등록일시', `data_creator` INT(11)      NOT NULL DEFAULT '0' COMMENT '자료등록자', `data_updated` TIMESTAMP    NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시', `data_updater` INT(11)      NOT NULL DEFAULT '0' COMMENT '자료수정자', PRIMARY KEY (`code`)) ENGINE=InnoDB CHARSET=utf8 COMMENT='상품 단위'";
			m_db.ExecuteNonQuery(sSql);


			// Code 0 is the unassigned unit, and codes 1 to 4 match the names excluded by the
			// SELECT below.
			m_db.ExecuteNonQuery("INSERT INTO `product_unit` (`code`, `name`, `data_created`) VALUES (0, '(미지정)', NOW())");
			m_db.ExecuteNonQuery("INSERT INTO `product_unit` (`code`, `name`, `data_created`) VALUES (1, '세트', NOW())");
			m_db.ExecuteNonQuery("INSERT INTO `product_unit` (`code`, `name`, `data_created`) VALUES (2, 'EA', NOW())");
			m_db.ExecuteNonQuery("INSERT INTO `product_unit` (`code`, `name`, `data_created`) VALUES (3, 'kg', NOW())");
			m_db.ExecuteNonQuery("INSERT INTO `product_unit` (`code`, `name`, `data_created`) VALUES (4, 'mm', NOW())");

			// Returns the distinct unit texts that are neither empty nor one of the four seeded
			// names. For example, units 'EA', 'box' and '' yield only 'box'.
			sSql = " SELECT unit AS unitvalue FROM product_m WHERE unit NOT IN ( '', '세트', 'EA' , 'kg', 'mm')  GROUP BY unit";
			DataTable dt1 = m_db.GetDataTable(sSql, true, false);

			// The table is read once, before the loop, so rows inserted inside the loop do not
			// appear in dt2.
			sSql = " SELECT code, name FROM product_unit ";
			DataTable dt2 = m_db.GetDataTable(sSql, true, false);

			foreach (DataRow row in dt1.Rows)
			{
				// The code for a possible new row comes from m_db.GetNextSeq on product_unit.code.
				int ncode = m_db.GetNextSeq("product_unit", "code", "", -1);
				string sUnit = row["unitvalue"].ToString();
				// DataTable.Select expressions delimit strings with single quotes, so each quote
				// is doubled. For example, O'Ring becomes name = 'O''Ring'.
				DataRow[] rows = dt2.Select(" name = '" + sUnit.Replace("'", "''") + "'");
				if (rows.Length == 0)
				{
					sSql = " INSERT INTO product_unit ( code, name, data_created) VALUES (";
					// For the MySQL literal, backslashes are doubled first and quotes second, so
					// a\'b becomes a\\''b and is stored as a\'b again.
					sSql = sSql + ncode.ToString() + ", '" + sUnit.Replace("\\", "\\\\").Replace("'", "''") + "', NOW() )";
					m_db.ExecuteNonQuery(sSql);
				}

			}

			// 디자이너용 문자열 추가
			m_db.ExecuteNonQuery("INSERT INTO `receipt_base` (`code`, `rep_name`, `rep_alias`, `rep_col`, `rep_type`, `data_type`, `data_created`) VALUES (35, '전표비고', '비고', 'remarks', 0, 0, NOW())");

			// 수정 로그 테이블... 설계 후 부터는 이거 사용.
			sSql = "CREATE TABLE `accountbook_log` (  `logno`         INT          NOT NULL AUTO_INCREMENT COMMENT '로그일련번호',  `part`          TINYINT      NOT NULL             COMMENT '로그구분{0:수정전, 1:수정후, 2:삭제}',  `midx`          INT          NOT NULL             COMMENT '회계 마스터번호',  `seq`           INT          NOT NULL             COMMENT '회계 순번',  `dealdate`      DATE         NOT NULL             COMMENT '전표일자',  `ocode`         INT          NOT NULL DEFAULT '1' COMMENT '사업장코드',  `account_code`  VARCHAR(5)   NOT NULL             COMMENT '계정과목코드',  `ac_ccode`      VARCHAR(6)       NULL             COMMENT '회계 거래처 코드',  `brief_no`      TINYINT          NULL             COMMENT '적요번호',  `brief_cont`    VARCHAR(100) NOT NULL DEFAULT ''  COMMENT '적요내용',  `dr_amt`        DOUBLE           NULL             COMMENT '차변금액',  `cr_amt`        DOUBLE           NULL             COMMENT '대변금액',  `charge_code`   INT          NOT NULL DEFAULT '0' COMMENT '직원코드',  `dept_code`     INT          NOT NULL DEFAULT '0' COMMENT '부서코드',  `pc_mac`        VARCHAR(100) NOT NULL DEFAULT ''	COMMENT 'MAC주소',  `pc_ip`         VARCHAR(30)  NOT NULL DEFAULT '' 	COMMENT 'IP정보',  `pc_name`       VARCHAR(50)  NOT NULL DEFAULT '' 	COMMENT 'PC명',  `app_ver`       VARCHAR(20)  NOT NULL DEFAULT '' 	COMMENT '버젼정보',  `app_code`      TINYINT      NOT NULL DEFAULT '0' COMMENT '0:미정,53:천년경영3CS....',  `data_created`  DATETIME     NOT NULL             COMMENT '자료등록일시',  `data_creator`  INT          NOT NULL DEFAULT '0' COMMENT '자료등록자',  PRIMARY KEY (`logno`, `part`),  INDEX `idx_accountbook_log__data_created` (`data_created`)) ENGINE=InnoDB CHARSET=utf8 COMMENT='회계 수정 로그'";
			// The accountbook_log table is keyed by (logno, part), so one log number can hold a
			// before row, an after row and a delete row, each with a different part value. The
			// data_created index supports lookups by time.
			m_db.ExecuteNonQuery(sSql);

			return true;
		}

		/// <summary>
		/// Adds a nullable statement-number column to payment and receipt, then creates the
		/// repairlist table of items to check.
		/// </summary>
		private bool Patch_v17()    // 입출금 명세서 번호 추가, 점검내용 등록
		{
			string sSql = string.Empty;

			sSql = "ALTER TABLE `payment`";
			sSql += "ADD COLUMN `dealnum_recv` VARCHAR(30) NULL DEFAULT NULL COMMENT '입출금 명세서 번호'";
			m_db.ExecuteNonQuery(sSql);

			sSql = "";
			sSql = "ALTER TABLE `receive`";
			sSql += "ADD COLUMN `dealnum_recv` VARCHAR(30) NULL DEFAULT NULL COMMENT '입출금 명세서 번호'";
			m_db.ExecuteNonQuery(sSql);

			sSql = "";
			// No ENGINE or CHARSET clause is given here, so the server defaults apply, unlike the
			// InnoDB/utf8 tables above. key_code is free text, and three secondary indexes cover
			// type, state and key.
			sSql = "CREATE TABLE `repairlist` (";
			sSql += " `code` INT(11) NOT NULL AUTO_INCREMENT COMMENT '고유번호',";
			sSql += " `key_code` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '상품, 거래처 코드 등등',";
			sSql += " `repair_type` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '0:없음, 1:재고점검,  2:잔액점검, 3: 기타',";
			sSql += " `repair_state` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '0:대기, 1:진행중, 2:완료',";
			sSql += " `cale_date` DATE NULL DEFAULT NULL COMMENT '영업이익계산시 사용일자',";
			sSql += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
			sSql += " PRIMARY KEY (`code`),";
			sSql += " INDEX `idx_repairlist__repair_type` (`repair_type`),";
			sSql += " INDEX `idx_repairlist__repair_state` (`repair_state`),";
			sSql += " INDEX `idx_repairlist_key_code` (`key_code`)";
			sSql += " )";
			sSql += " COMMENT='데이터점검항목'";
			m_db.ExecuteNonQuery(sSql);

			return true;
		}

		/// <summary>
		/// Adds previous unpaid and receivable balances to customers, both defaulting to 0, plus a
		/// nullable date for those balances.
		/// </summary>
		private bool Patch_v18()    // 거래처 수금관리에서 사용하는 전월잔액 컬럼 추가
		{
			string sSql = "";
			sSql = " ALTER TABLE `customers`";
			sSql += " ADD COLUMN `bef_arrear` DOUBLE NOT NULL DEFAULT '0' COMMENT '이전 미불금' ,";
			sSql += " ADD COLUMN `bef_recvbl` DOUBLE NOT NULL DEFAULT '0' COMMENT '이전 미수금' ,";
			sSql += " ADD COLUMN `bef_date` DATE NULL DEFAULT NULL COMMENT '이전 잔액일자'";
			m_db.ExecuteNonQuery(sSql);

			return true;
		}

		#endregion
	}
}
