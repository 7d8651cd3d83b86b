/*
 * Schema upgrade steps v19 to v24 for a MySQL-style database (backtick identifiers, InnoDB
 * engine), run through the shared m_db connection. Each Patch_vNN method sends DDL and data
 * statements in a fixed order and returns true without checking what the calls return. v19 adds
 * real-time cost tables and columns and reworks accounting voucher codes. v20 and v21 add payment
 * and bank fields. v22 adds a connection log table. v23 and v24 add single columns through the
 * AddColumn helper.
 */
using MjLib.DB;
using System.Windows;


namespace J3Main
{
    internal partial class AppDbPatch
    {
        /// <summary>
        /// Prepares storage for real-time cost calculation under two methods, first-in-first-out
        /// and moving average, and reshapes category 7 of code_dictionary.
        /// </summary>
        bool Patch_v19()
        {
            // ALTER TABLE ... COLLATE only changes the table's default collation, so columns that
            // already exist keep their own collation and only columns added later pick up
            // utf8_general_ci.
            string strSql = "ALTER TABLE `repairlist` COLLATE='utf8_general_ci'";
            m_db.ExecuteNonQuery(strSql);

            strSql = "";
            // calctype follows the column comment: 0 is first-in-first-out and 1 is moving
            // average.
            strSql = "CREATE TABLE `calclist_temp` (";
            strSql += " `pcode` INT         NOT NULL DEFAULT '0',";
            strSql += " `ocode` SMALLINT(5) UNSIGNED NOT NULL DEFAULT '1',";
            strSql += " `basem` VARCHAR(10) NOT NULL DEFAULT '',";
            strSql += " `calctype` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '0:선입선출, 1:이동평균',";

            // The four-column key allows one row per pcode, ocode, basem and method, so inserting
            // the same combination twice fails.
            strSql += " PRIMARY KEY (`pcode`, `ocode`, `basem`, `calctype`),";
            strSql += " INDEX `idx_calclist_temp_ocode` (`ocode`),";
            strSql += " INDEX `idx_calclist_temp_pcode` (`pcode`),";
            strSql += " INDEX `idx_calclist_temp_basem` (`basem`),";
            strSql += " INDEX `idx_calclist_temp_calctype` (`calctype`)";
            strSql += " )";
            strSql += " COMMENT='실시간원가완료임시테이블' COLLATE='utf8_general_ci' ENGINE=InnoDB";
            m_db.ExecuteNonQuery(strSql);
            
            strSql = "";
            // Keyed on basem alone, so this table holds at most one calcyn flag per basem value,
            // starting at 0.
            strSql = "CREATE TABLE `calcmonthlist_temp` (";
            strSql += " `basem` VARCHAR(10) NOT NULL,";
            strSql += " `calcyn` SMALLINT(5) UNSIGNED NOT NULL DEFAULT '0',";
            strSql += " PRIMARY KEY (`basem`)";
            strSql += " ) ";
            strSql += " COMMENT='실시간원가년월임시테이블' COLLATE='utf8_general_ci' ENGINE=InnoDB";
            m_db.ExecuteNonQuery(strSql);

            strSql = "";
            // Adds four cost figures to each sale_d row: with VAT and without VAT, for each of the
            // two methods. DEFAULT '0' fills existing rows with 0. The four ADD COLUMN clauses run
            // as one statement, so if any of these columns already exists, none of them are added.
            strSql =  " ALTER TABLE `sale_d`";
            strSql += " ADD COLUMN `cost_amt_backf`       DOUBLE NOT NULL DEFAULT '0' COMMENT '실시간 원가계산 데이터(부가세포함)_선입선출' ,";
            strSql += " ADD COLUMN `cost_amt_backf_novat` DOUBLE NOT NULL DEFAULT '0' COMMENT '실시간 원가계산 데이터(부가세미포함)_선입선출' ,";
            strSql += " ADD COLUMN `cost_amt_backa`       DOUBLE NOT NULL DEFAULT '0' COMMENT '실시간 원가계산 데이터(부가세포함)_이동평균' ,";
            strSql += " ADD COLUMN `cost_amt_backa_novat` DOUBLE NOT NULL DEFAULT '0' COMMENT '실시간 원가계산 데이터(부가세미포함)_이동평균'";
            m_db.ExecuteNonQuery(strSql);

            strSql = "";
            // sale_d_set gets the same four column names and definitions as sale_d.
            strSql =  " ALTER TABLE `sale_d_set`";
            strSql += " ADD COLUMN `cost_amt_backf`       DOUBLE NOT NULL DEFAULT '0' COMMENT '실시간 원가계산 데이터(부가세포함)_선입선출' ,";
            strSql += " ADD COLUMN `cost_amt_backf_novat` DOUBLE NOT NULL DEFAULT '0' COMMENT '실시간 원가계산 데이터(부가세미포함)_선입선출' ,";
            strSql += " ADD COLUMN `cost_amt_backa`       DOUBLE NOT NULL DEFAULT '0' COMMENT '실시간 원가계산 데이터(부가세포함)_이동평균' ,";
            strSql += " ADD COLUMN `cost_amt_backa_novat` DOUBLE NOT NULL DEFAULT '0' COMMENT '실시간 원가계산 데이터(부가세미포함)_이동평균'";
            m_db.ExecuteNonQuery(strSql);

            strSql = "";
            // Stock tables use a price_ prefix where sale tables use cost_amt_, but the split is
            // the same: VAT with and without, for first-in-first-out (f) and moving average (a).
            strSql =  " ALTER TABLE `stock_move`";
            strSql += " ADD COLUMN `price_backf`       DOUBLE NOT NULL DEFAULT '0' COMMENT '실시간 원가계산 데이터(부가세포함)_선입선출' ,";
            strSql += " ADD COLUMN `price_backf_novat` DOUBLE NOT NULL DEFAULT '0' COMMENT '실시간 원가계산 데이터(부가세미포함)_선입선출' ,";
            strSql += " ADD COLUMN `price_backa`       DOUBLE NOT NULL DEFAULT '0' COMMENT '실시간 원가계산 데이터(부가세포함)_이동평균' ,";
            strSql += " ADD COLUMN `price_backa_novat` DOUBLE NOT NULL DEFAULT '0' COMMENT '실시간 원가계산 데이터(부가세미포함)_이동편균' ";
            m_db.ExecuteNonQuery(strSql);

            strSql = "";
            // stock_edit mirrors stock_move column for column.
            strSql =  " ALTER TABLE `stock_edit`";
            strSql += " ADD COLUMN `price_backf`       DOUBLE NOT NULL DEFAULT '0' COMMENT '실시간 원가계산 데이터(부가세포함)_선입선출' ,";
            strSql += " ADD COLUMN `price_backf_novat` DOUBLE NOT NULL DEFAULT '0' COMMENT '실시간 원가계산 데이터(부가세미포함)_선입선출' ,";
            strSql += " ADD COLUMN `price_backa`       DOUBLE NOT NULL DEFAULT '0' COMMENT '실시간 원가계산 데이터(부가세포함)_이동평균' ,";
            strSql += " ADD COLUMN `price_backa_novat` DOUBLE NOT NULL DEFAULT '0' COMMENT '실시간 원가계산 데이터(부가세미포함)_이동편균' ";
            m_db.ExecuteNonQuery(strSql);

            // Code 50 is relabelled as ended, and code 51 is reused for purchase vouchers. Codes
            // 52 to 56 are then inserted for sales, payment, receipt, purchase invoice and sales
            // invoice vouchers. The inserts have no existence check.
            m_db.ExecuteNonQuery("UPDATE `code_dictionary` SET `name` = '자동생성(PC)', `remarks` = '회계전표 자동생성(PC)-사용종결' WHERE `cate_code` = 7 AND `code` = 50");
            m_db.ExecuteNonQuery("UPDATE `code_dictionary` SET `name` = '매입전표', `remarks` = '회계전표 자동생성(PC)-매입전표' WHERE `cate_code` = 7 AND `code` = 51");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`, `remarks`) VALUES (7, 52, '매출전표', '회계전표 자동생성(PC)-매출전표')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`, `remarks`) VALUES (7, 53, '출금', '회계전표 자동생성(PC)-출금전표')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`, `remarks`) VALUES (7, 54, '입금', '회계전표 자동생성(PC)-입금전표')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`, `remarks`) VALUES (7, 55, '매입계산서', '회계전표 자동생성(PC)-매입계산서')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`, `remarks`) VALUES (7, 56, '매출계산서', '회계전표 자동생성(PC)-매출계산서')");

            return true;
        }

        /// <summary>
        /// Adds CMS account fields to customers and creates the approval_details table for payment
        /// records.
        /// </summary>
        bool Patch_v20()
        {
            string strSql = string.Empty;

            strSql = "";
            strSql = " ALTER TABLE `customers`";
            // Existing customer rows get '003' as cms_bankcode, while the account number and
            // holder start empty.
            strSql += "ADD COLUMN `cms_bankcode` VARCHAR(3) NOT NULL DEFAULT '003' COMMENT 'CMS은행코드',";
            strSql += " ADD COLUMN `cms_acntnumber` VARCHAR(20) NOT NULL DEFAULT '' COMMENT 'CMS코드',";
            strSql += " ADD COLUMN `cms_accountholder` VARCHAR(50) NOT NULL DEFAULT '' COMMENT 'CMS예금주'";
            m_db.ExecuteNonQuery(strSql);

            strSql = "";
            // code is an auto-increment surrogate key, and old_code keeps a separate earlier code
            // value, defaulting to 0.
            strSql = "CREATE TABLE `approval_details` (";
            strSql += " `code` INT NOT NULL AUTO_INCREMENT,";
            strSql += " `old_code` INT(11) NOT NULL DEFAULT '0' COMMENT '기존코드값',";
            strSql += " `trade_number` VARCHAR(30) NOT NULL DEFAULT '' COMMENT '거래번호',";
            strSql += " `licensee_name` VARCHAR(70) NOT NULL DEFAULT '' COMMENT '사업자명',";
            strSql += " `licensee_number` VARCHAR(14) NOT NULL DEFAULT '' COMMENT '사업자번호',";
            strSql += " `licensee_owner` VARCHAR(30) NOT NULL DEFAULT '' COMMENT '사업자대표',";
            strSql += " `licensee_address` VARCHAR(250) NOT NULL DEFAULT '' COMMENT '사업자주소',";
            strSql += " `licensee_phone` VARCHAR(40) NOT NULL DEFAULT '' COMMENT '사업자연락처',";
            strSql += " `trade_type` VARCHAR(10) NOT NULL DEFAULT '' COMMENT '구분',";
            strSql += " `card_name` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '카드종류',";
            strSql += " `card_number` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '카드번호',";
            strSql += " `installment` CHAR(2) NOT NULL DEFAULT '' COMMENT '할부개월',";
            strSql += " `auth_number` VARCHAR(10) NOT NULL DEFAULT '' COMMENT '원승인번호',";
            strSql += " `auth_date` VARCHAR(30) NOT NULL DEFAULT '' COMMENT '원승인일자',";
            strSql += " `card_comp` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '매입사명',";
            strSql += " `cancel_flag` CHAR(2) NOT NULL DEFAULT '' COMMENT '취소 여부',";
            strSql += " `franchise_number` VARCHAR(15) NOT NULL DEFAULT '' COMMENT '가맹점번호',";
            // These two columns are nullable and default to -1, unlike the other columns here,
            // which are NOT NULL.
            strSql += " `tax_mode` INT(11) NULL DEFAULT '-1' COMMENT '부가세 구분',";
            strSql += " `auth_sum` INT(11) NULL DEFAULT '-1' COMMENT '금액',";
            strSql += " `remarks` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '비고',";
            // data_created has no DEFAULT, so inserts should supply it. data_updated fills itself
            // and refreshes on every row update.
            strSql += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            strSql += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            strSql += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            strSql += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            strSql += " PRIMARY KEY (`code`)";
            strSql += ") ENGINE=InnoDB CHARSET=utf8 COMMENT='안드로이드 결제내역'";
            m_db.ExecuteNonQuery(strSql);
            
            return true;
        }

        /// <summary>
        /// Adds free-text remarks for the CMS account from v20, plus a separate customer bank code,
        /// holder and remarks. Here cust_bankcode defaults to an empty string rather than '003'.
        /// </summary>
        bool Patch_v21()
        {
            string strSql = string.Empty;

            strSql = "";
            strSql = " ALTER TABLE `customers`";
            strSql += " ADD COLUMN `cms_bank_remarks` VARCHAR(100) NOT NULL DEFAULT '' COMMENT 'CMS비고',";
            strSql += " ADD COLUMN `cust_bankcode` VARCHAR(3) NOT NULL DEFAULT '' COMMENT '거래처은행코드',";
            strSql += " ADD COLUMN `cust_accountholder` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '거래처예금주',";
            strSql += " ADD COLUMN `cust_bank_remarks` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '거래처은행비고'";
            m_db.ExecuteNonQuery(strSql);

            return true;
        }

        /// <summary>
        /// Widens a shipping field and adds a login connection log.
        /// </summary>
        bool Patch_v22()
        {
            // CHANGE COLUMN with the same old and new name keeps consignee_name and only redefines
            // it as VARCHAR(70) with an empty default and a comment.
            string strSql = @" ALTER TABLE `sale_ord_m` CHANGE COLUMN `consignee_name` `consignee_name` VARCHAR(70) NOT NULL DEFAULT '' COMMENT '수화인'";
            m_db.ExecuteNonQuery(strSql);

            // Each row records one login: connection id, employee, time, MAC, IP, PC name and app
            // version. The foreign key needs employees.code to exist with a compatible type.
            // Because of ON DELETE CASCADE, deleting an employee removes their connection rows,
            // and ON UPDATE CASCADE rewrites emp_code when the employee's code changes.
            strSql = @"CREATE TABLE `connection_list` ( `nidx`          INT          NOT NULL AUTO_INCREMENT COMMENT '자동번호', `conn_id`       INT          NOT NULL             COMMENT '커넥션 id', `emp_code`      INT          NOT NULL COMMENT '유저코드', `login_dttm`    DATETIME     NOT NULL             COMMENT '로그인 일시', `pc_mac`        VARCHAR(100) NOT NULL DEFAULT '' COMMENT 'MAC주소', `pc_ip`         VARCHAR(30)  NOT NULL DEFAULT '' COMMENT 'IP정보', `pc_name`       VARCHAR(50)  NOT NULL DEFAULT '' COMMENT 'PC명', `app_ver`       VARCHAR(20)  NOT NULL DEFAULT '' COMMENT '버젼정보', `app_code`      TINYINT      NOT NULL DEFAULT '0' COMMENT '0:미정,53:천년경영3CS....', PRIMARY KEY (`nidx`), INDEX `connection_list__conn_id` (`conn_id`), CONSTRAINT `connection_list__emp_code` FOREIGN KEY (`emp_code`) REFERENCES `employees` (`code`) ON UPDATE CASCADE ON DELETE CASCADE) ENGINE=InnoDB CHARSET=utf8 COMMENT='접속 리스트'";
            m_db.ExecuteNonQuery(strSql);

            return true;
        }

        /// <summary>
        /// Uses the AddColumn helper instead of raw SQL. Per the column comment, shop_hidden 0
        /// means the product is managed by the shopping mall and 1 means it is not.
        /// </summary>
        bool Patch_v23()
        {
            m_db.AddColumn(false, "product_m", "shop_hidden", DB_TYPE_TINYINT1, false, "0", "쇼핑몰관리여부{0:관리함,1:관리안함}");
            return true;
        }

        /// <summary>
        /// Per the comment text, atype 0 marks an individual and 1 a corporation. New bankbook rows
        /// default to 0.
        /// </summary>
        bool Patch_v24()
        {
            m_db.AddColumn(false, "bankbook", "atype", DB_TYPE_TINYINT, false, "0", "고객 구분{0:개인 1:법인}");

            // Renames the authority item whose code is ProfitReportUC to an operating-profit
            // status label. If no row has that code, the UPDATE changes nothing.
            var teststr = "UPDATE `authority_item` SET `name`='영업이익현황' WHERE `code` = 'ProfitReportUC'";
            m_db.ExecuteNonQuery(teststr);
            return true;
        }
    }
}
