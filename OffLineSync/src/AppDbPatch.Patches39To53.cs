/*
 * Upgrades the application database schema one version at a time, from patch 39 through patch 53,
 * by issuing SQL DDL and seed-data statements. Each Patch_vNN method is a private member of the
 * partial AppDbPatch class and runs its statements in sequence, mostly through the m_db field,
 * with some statements going through GVar.Db instead. Every method shown returns true after its
 * last statement; none checks a result or catches an exception, so a failing statement is reported
 * only in whatever way ExecuteNonQuery or AddColumn report it. Within each patch the order
 * matters: tables are created before the constraints or rows that name them, and constraints are
 * dropped before the columns they cover are retyped.
 */
using System.Windows;

using MjLib;
using MjLib.DB;

namespace J3Main
{
    /*
    /// \brief 프로그램 그램의 스키마 버전별 패치를 수행하는 클래스
    */
    partial class AppDbPatch
    {
        /// <summary>
        /// Creates the two invoice-layout tables, seeds them, then registers a new code dictionary
        /// category with its entries. shop_invoice_base lists the selectable columns per invoice
        /// type, and shop_invoice_setup holds an ordered column list keyed by type, invoice code
        /// and sequence.
        /// </summary>
        private bool Patch_v39()
        {
            // base_code is AUTOINCREMENT yet part of a three-column key with base_type and
            // base_col; the seed rows below supply base_code explicitly, 1 to 19, rather than
            // letting it be generated.
            string sql = "CREATE TABLE `shop_invoice_base` (";
            sql += " `base_code` AUTOINCREMENT,";
            sql += " `base_type` SMALLINT NOT NULL DEFAULT 0,";
            sql += " `base_col` VARCHAR(50) NOT NULL DEFAULT \"\",";
            sql += " `base_colname` VARCHAR(100) NOT NULL DEFAULT \"\",";
            sql += " PRIMARY KEY (`base_code`, `base_type`, `base_col`)";
            sql += " )";
            m_db.ExecuteNonQuery(sql);

            // The primary key spans type, code, seq and col, so seq 1 can appear under type 0 and
            // again under type 1 for the same invoice_code 7 without colliding.
            sql = "CREATE TABLE `shop_invoice_setup` (";
            sql += " `invoice_type` SMALLINT NOT NULL DEFAULT 0,";
            sql += " `invoice_code` SMALLINT NOT NULL,";
            sql += " `invoice_seq` INT NOT NULL DEFAULT 1,";
            sql += " `invoice_col` VARCHAR(50) NOT NULL DEFAULT \"\",";
            sql += " `invoice_colname` VARCHAR(100) NOT NULL DEFAULT \"\",";
            sql += " `invoice_addtype` SMALLINT NOT NULL DEFAULT 0,";
            sql += " PRIMARY KEY (`invoice_type`, `invoice_code`, `invoice_seq`, `invoice_col`)";
            sql += " )";
            m_db.ExecuteNonQuery(sql);


            // shop_invoice_base
            // type : 0 - 매출전표, 1 - 매출묶음전표
            m_db.ExecuteNonQuery("INSERT INTO `shop_invoice_base` (`base_code`, `base_type`, `base_col`, `base_colname`) VALUES (1, 0, 'od_id', '주문번호')");
            m_db.ExecuteNonQuery("INSERT INTO `shop_invoice_base` (`base_code`, `base_type`, `base_col`, `base_colname`) VALUES (2, 0, 's_name', '주문자명')");
            m_db.ExecuteNonQuery("INSERT INTO `shop_invoice_base` (`base_code`, `base_type`, `base_col`, `base_colname`) VALUES (3, 0, 's_telno', '주문자번화번호')");
            m_db.ExecuteNonQuery("INSERT INTO `shop_invoice_base` (`base_code`, `base_type`, `base_col`, `base_colname`) VALUES (4, 0, 's_hpno', '주문자HP')");
            m_db.ExecuteNonQuery("INSERT INTO `shop_invoice_base` (`base_code`, `base_type`, `base_col`, `base_colname`) VALUES (5, 0, 's_zipcode', '주문자우편번호1')");
            m_db.ExecuteNonQuery("INSERT INTO `shop_invoice_base` (`base_code`, `base_type`, `base_col`, `base_colname`) VALUES (6, 0, 's_addr_m', '주문자주소1')");
            m_db.ExecuteNonQuery("INSERT INTO `shop_invoice_base` (`base_code`, `base_type`, `base_col`, `base_colname`) VALUES (7, 0, 's_addr_d', '주문자주소2')");

            m_db.ExecuteNonQuery("INSERT INTO `shop_invoice_base` (`base_code`, `base_type`, `base_col`, `base_colname`) VALUES (8, 0, 'consignee_name', '배송자명')");
            m_db.ExecuteNonQuery("INSERT INTO `shop_invoice_base` (`base_code`, `base_type`, `base_col`, `base_colname`) VALUES (9, 0, 'consignee_telno', '배송지전화번호')");
            m_db.ExecuteNonQuery("INSERT INTO `shop_invoice_base` (`base_code`, `base_type`, `base_col`, `base_colname`) VALUES (10, 0, 'consignee_hpno', '배송지HP')");
            m_db.ExecuteNonQuery("INSERT INTO `shop_invoice_base` (`base_code`, `base_type`, `base_col`, `base_colname`) VALUES (11, 0, 'consignee_zipcode', '배송지우편번호1')");
            m_db.ExecuteNonQuery("INSERT INTO `shop_invoice_base` (`base_code`, `base_type`, `base_col`, `base_colname`) VALUES (12, 0, 'consignee_addr_m', '배송지주소1')");
            m_db.ExecuteNonQuery("INSERT INTO `shop_invoice_base` (`base_code`, `base_type`, `base_col`, `base_colname`) VALUES (13, 0, 'consignee_addr_d', '배송지주소2')");
            m_db.ExecuteNonQuery("INSERT INTO `shop_invoice_base` (`base_code`, `base_type`, `base_col`, `base_colname`) VALUES (14, 0, 'transport_msg', '배송시요청사항')");

            m_db.ExecuteNonQuery("INSERT INTO `shop_invoice_base` (`base_code`, `base_type`, `base_col`, `base_colname`) VALUES (15, 0, 'pname', '상품명')");
            m_db.ExecuteNonQuery("INSERT INTO `shop_invoice_base` (`base_code`, `base_type`, `base_col`, `base_colname`) VALUES (16, 0, 'qty', '상품수량')");

            // The type 1 rows (codes 17 to 19) store their column names with a. and b. prefixes,
            // unlike the bare names of the 16 type 0 rows, so any reader of base_col for type 1
            // gets the prefixed text as stored.
            m_db.ExecuteNonQuery("INSERT INTO `shop_invoice_base` (`base_code`, `base_type`, `base_col`, `base_colname`) VALUES (17, 1, 'b.od_id', '주문번호')");
            m_db.ExecuteNonQuery("INSERT INTO `shop_invoice_base` (`base_code`, `base_type`, `base_col`, `base_colname`) VALUES (18, 1, 'a.consignee_name', '배송자명')");
            m_db.ExecuteNonQuery("INSERT INTO `shop_invoice_base` (`base_code`, `base_type`, `base_col`, `base_colname`) VALUES (19, 1, 'b.s_name', '주문자명')");

            // shop_invoice_setup
            // type : 0 - 매출전표, 1 - 매출묶음전표
            m_db.ExecuteNonQuery("INSERT INTO `shop_invoice_setup` (`invoice_type`, `invoice_code`, `invoice_seq`, `invoice_col`, `invoice_colname`, `invoice_addtype`) VALUES (0, 7, 1, 'od_id', '주문번호', 0)");
            // The setup rows mirror the base rows one for one: type 0 gets seq 1 to 16 in the same
            // order as base codes 1 to 16, all under invoice_code 7 with invoice_addtype 0.
            m_db.ExecuteNonQuery("INSERT INTO `shop_invoice_setup` (`invoice_type`, `invoice_code`, `invoice_seq`, `invoice_col`, `invoice_colname`, `invoice_addtype`) VALUES (0, 7, 2, 's_name', '주문자명', 0)");
            m_db.ExecuteNonQuery("INSERT INTO `shop_invoice_setup` (`invoice_type`, `invoice_code`, `invoice_seq`, `invoice_col`, `invoice_colname`, `invoice_addtype`) VALUES (0, 7, 3, 's_telno', '주문자번화번호', 0)");
            m_db.ExecuteNonQuery("INSERT INTO `shop_invoice_setup` (`invoice_type`, `invoice_code`, `invoice_seq`, `invoice_col`, `invoice_colname`, `invoice_addtype`) VALUES (0, 7, 4, 's_hpno', '주문자HP', 0)");
            m_db.ExecuteNonQuery("INSERT INTO `shop_invoice_setup` (`invoice_type`, `invoice_code`, `invoice_seq`, `invoice_col`, `invoice_colname`, `invoice_addtype`) VALUES (0, 7, 5, 's_zipcode', '주문자우편번호1', 0)");
            m_db.ExecuteNonQuery("INSERT INTO `shop_invoice_setup` (`invoice_type`, `invoice_code`, `invoice_seq`, `invoice_col`, `invoice_colname`, `invoice_addtype`) VALUES (0, 7, 6, 's_addr_m', '주문자주소1', 0)");
            m_db.ExecuteNonQuery("INSERT INTO `shop_invoice_setup` (`invoice_type`, `invoice_code`, `invoice_seq`, `invoice_col`, `invoice_colname`, `invoice_addtype`) VALUES (0, 7, 7, 's_addr_d', '주문자주소2', 0)");

            m_db.ExecuteNonQuery("INSERT INTO `shop_invoice_setup` (`invoice_type`, `invoice_code`, `invoice_seq`, `invoice_col`, `invoice_colname`, `invoice_addtype`) VALUES (0, 7, 8, 'consignee_name', '배송자명', 0)");
            m_db.ExecuteNonQuery("INSERT INTO `shop_invoice_setup` (`invoice_type`, `invoice_code`, `invoice_seq`, `invoice_col`, `invoice_colname`, `invoice_addtype`) VALUES (0, 7, 9, 'consignee_telno', '배송지전화번호', 0)");
            m_db.ExecuteNonQuery("INSERT INTO `shop_invoice_setup` (`invoice_type`, `invoice_code`, `invoice_seq`, `invoice_col`, `invoice_colname`, `invoice_addtype`) VALUES (0, 7, 10, 'consignee_hpno', '배송지HP', 0)");
            m_db.ExecuteNonQuery("INSERT INTO `shop_invoice_setup` (`invoice_type`, `invoice_code`, `invoice_seq`, `invoice_col`, `invoice_colname`, `invoice_addtype`) VALUES (0, 7, 11, 'consignee_zipcode', '배송지우편번호1', 0)");
            m_db.ExecuteNonQuery("INSERT INTO `shop_invoice_setup` (`invoice_type`, `invoice_code`, `invoice_seq`, `invoice_col`, `invoice_colname`, `invoice_addtype`) VALUES (0, 7, 12, 'consignee_addr_m', '배송지주소1', 0)");
            m_db.ExecuteNonQuery("INSERT INTO `shop_invoice_setup` (`invoice_type`, `invoice_code`, `invoice_seq`, `invoice_col`, `invoice_colname`, `invoice_addtype`) VALUES (0, 7, 13, 'consignee_addr_d', '배송지주소2', 0)");
            m_db.ExecuteNonQuery("INSERT INTO `shop_invoice_setup` (`invoice_type`, `invoice_code`, `invoice_seq`, `invoice_col`, `invoice_colname`, `invoice_addtype`) VALUES (0, 7, 14, 'transport_msg', '배송시요청사항', 0)");

            m_db.ExecuteNonQuery("INSERT INTO `shop_invoice_setup` (`invoice_type`, `invoice_code`, `invoice_seq`, `invoice_col`, `invoice_colname`, `invoice_addtype`) VALUES (0, 7, 15, 'pname', '상품명', 0)");
            m_db.ExecuteNonQuery("INSERT INTO `shop_invoice_setup` (`invoice_type`, `invoice_code`, `invoice_seq`, `invoice_col`, `invoice_colname`, `invoice_addtype`) VALUES (0, 7, 16, 'qty', '상품수량', 0)");

            // Type 1 restarts seq at 1; its three rows match base codes 17 to 19 in order.
            m_db.ExecuteNonQuery("INSERT INTO `shop_invoice_setup` (`invoice_type`, `invoice_code`, `invoice_seq`, `invoice_col`, `invoice_colname`, `invoice_addtype`) VALUES (1, 7, 1, 'b.od_id', '주문번호', 0)");
            m_db.ExecuteNonQuery("INSERT INTO `shop_invoice_setup` (`invoice_type`, `invoice_code`, `invoice_seq`, `invoice_col`, `invoice_colname`, `invoice_addtype`) VALUES (1, 7, 2, 'a.consignee_name', '배송자명', 0)");
            m_db.ExecuteNonQuery("INSERT INTO `shop_invoice_setup` (`invoice_type`, `invoice_code`, `invoice_seq`, `invoice_col`, `invoice_colname`, `invoice_addtype`) VALUES (1, 7, 3, 'b.s_name', '주문자명', 0)");

            // code dictionary
            m_db.ExecuteNonQuery("INSERT INTO `code_dict_category` (`code`, `name`, `remarks`) VALUES (26, '택배사', '')");

            // The category row for code 26 is inserted just above, before these entries that name
            // cate_code 26; the category holds courier names, with codes 0 through 13 giving
            // fourteen entries.
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`, `remarks`) VALUES (26, 0, '자체배송', '')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`, `remarks`) VALUES (26, 1, '경동택배', '')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`, `remarks`) VALUES (26, 2, '대신택배', '')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`, `remarks`) VALUES (26, 3, '동부택배', '')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`, `remarks`) VALUES (26, 4, '로젠택배', '')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`, `remarks`) VALUES (26, 5, '우체국', '')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`, `remarks`) VALUES (26, 6, '이노지스택배', '')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`, `remarks`) VALUES (26, 7, '한진택배', '')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`, `remarks`) VALUES (26, 8, '현대택배', '')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`, `remarks`) VALUES (26, 9, '대한통운', '')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`, `remarks`) VALUES (26, 10, 'CVSnet편의점택배', '')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`, `remarks`) VALUES (26, 11, 'KG옐로우캡택배', '')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`, `remarks`) VALUES (26, 12, 'KGB택배', '')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`, `remarks`) VALUES (26, 13, 'KGBKG로지스', '')");

            // Returns true unconditionally, so the caller cannot tell from the return value
            // whether any insert was rejected.
            return true;
        }

        // 쇼핑몰 관련 주문상세테이블 자동삭제여부 추가
        private bool Patch_v40()
        {
            // Both AddColumn calls give sale_log and buy_log the same TINYINT flag with default 0
            // and the same description text, keeping the two log tables in step.
            m_db.AddColumn(false, "sale_log", "autodelyn", DB_TYPE_TINYINT, false, "0", "자동삭제여부(0:일반, 1:자동)");
            m_db.AddColumn(false, "buy_log", "autodelyn", DB_TYPE_TINYINT, false, "0", "자동삭제여부(0:일반, 1:자동)");

            return true;
        }

        /// <summary>
        /// Creates a link table holding pairs of customer codes, then adds its two foreign keys as
        /// separate ALTER statements once the table exists.
        /// </summary>
        private bool Patch_v41()
        {
            // data_created and data_updated are NOT NULL with no default, so every insert must
            // supply both timestamps; the creator and updater columns default to 0.
            string sql = "CREATE TABLE `shop_cust_sync` (";
            sql += " `code` AUTOINCREMENT,";
            sql += " `sccode` INT NOT NULL,";
            sql += " `bccode` INT NOT NULL,";
            sql += " `data_created` DATETIME NOT NULL,";
            sql += " `data_creator` INT NOT NULL DEFAULT 0,";
            sql += " `data_updated` DATETIME NOT NULL,";
            sql += " `data_updater` INT NOT NULL DEFAULT 0,";
            sql += " PRIMARY KEY (`code`)";
            sql += " )";
            m_db.ExecuteNonQuery(sql);

            // Both sccode and bccode reference customers.code with cascading update and delete, so
            // deleting or renumbering either customer removes or rewrites the link row.
            sql = " ALTER TABLE `shop_cust_sync` ADD CONSTRAINT `fk_shop_cust_sync__sccode` FOREIGN KEY (`sccode`) REFERENCES `customers` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
            m_db.ExecuteNonQuery(sql);

            sql = " ALTER TABLE `shop_cust_sync` ADD CONSTRAINT `fk_shop_cust_sync__bccode` FOREIGN KEY (`bccode`) REFERENCES `customers` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
            m_db.ExecuteNonQuery(sql);

            return true;
        }

        private bool Patch_v42()
        {
            string sql = " ALTER TABLE `customers`";
            sql += " ADD COLUMN `taxptype` INT NOT NULL DEFAULT 0 ";
            m_db.ExecuteNonQuery(sql);

            // The UPDATE has no WHERE clause, so after the ALTER every existing customer row is
            // explicitly set to 0, whatever the ALTER left in the new column for old rows.
            sql = " UPDATE `customers` SET `taxptype` = 0";
            m_db.ExecuteNonQuery(sql);

            return true;
        }

        private bool Patch_v43()
        {
            // Same add-then-backfill pattern as Patch_v42, but the default and backfill value is
            // 1, so every existing price name ends with viewyn 1.
            string sql = " ALTER TABLE `multi_price_name`";
            sql += " ADD COLUMN `viewyn` INT NOT NULL DEFAULT 1 ";
            m_db.ExecuteNonQuery(sql);

            sql = " UPDATE `multi_price_name` SET `viewyn` = 1";
            m_db.ExecuteNonQuery(sql);

            return true;
        }

        private bool Patch_v44()
        {
            // The default is passed as the literal text '' with its own quotes, whereas Patch_v47
            // passes DB_DEFAULT_EMPTY for an empty text default.
            m_db.AddColumn(false, "sale_ord_m", "shopexport_code", "VARCHAR(15)", false, "''", "쇼핑몰완납처리시 매출전표코드");
            return true;
        }

        private bool Patch_v45()
        {
            // Adds a nullable INT with NULL default to both tax header tables, so existing rows
            // start with no linked value.
            string sql = "ALTER TABLE `buy_h_tax_m` ADD COLUMN `h_accountbook_code` INT NULL DEFAULT NULL";
            m_db.ExecuteNonQuery(sql);

            sql = "ALTER TABLE `sale_h_tax_m` ADD COLUMN `h_accountbook_code` INT NULL DEFAULT NULL";
            m_db.ExecuteNonQuery(sql);

            // The index statements go through GVar.Db rather than m_db, and they must follow the
            // ALTER statements because the indexed column has to exist first.
            sql = "CREATE INDEX idx_buy_h_tax_m__h_accountbook_code ON buy_h_tax_m(h_accountbook_code)";
            GVar.Db.ExecuteNonQuery(sql);

            sql = "CREATE INDEX idx_sale_h_tax_m__h_accountbook_code ON sale_h_tax_m(h_accountbook_code)";
            GVar.Db.ExecuteNonQuery(sql);

            return true;
        }

        private bool Patch_v46()
        {
            // Applies the Patch_v42 add-then-backfill pattern twice, once to sale_tax_m and once
            // to buy_tax_m, each ending with batch_immd_yn = 0 on every existing row.
            string sql = " ALTER TABLE `sale_tax_m`";
            sql += " ADD COLUMN `batch_immd_yn` INT NOT NULL DEFAULT 0 ";
            m_db.ExecuteNonQuery(sql);

            sql = " UPDATE `sale_tax_m` SET `batch_immd_yn` = 0";
            m_db.ExecuteNonQuery(sql);

            sql = " ALTER TABLE `buy_tax_m`";
            sql += " ADD COLUMN `batch_immd_yn` INT NOT NULL DEFAULT 0 ";
            m_db.ExecuteNonQuery(sql);

            sql = " UPDATE `buy_tax_m` SET `batch_immd_yn` = 0";
            m_db.ExecuteNonQuery(sql);

            return true;
        }

        /*
        /// \brief 회계결산 작업을 하기 위해 accountbook_m에 전표순번, 회계관리번호 추가
        /// \date 2016-10-17
        /// \return 성공여부
        */
        private bool Patch_v47()
        {
            m_db.AddColumn(false, "accountbook_m", "dealseq", "INT", false, "0", "일별 사업장별 전표순번");
            // The description for dealnum packs 6 + 4 + 2 = 12 characters of day, sequence and
            // user parts; VARCHAR(30) leaves room beyond that, and the default comes from
            // DB_DEFAULT_EMPTY.
            m_db.AddColumn(false, "accountbook_m", "dealnum", "VARCHAR(30)", false, DB_DEFAULT_EMPTY, "회계관리번호:총12자=일자(6)-순번(4)-유저코드(2)");
            return true;
        }


        /*
        /// \brief 회계결산을 위하여 테이블 추가 및 계정과목 정리
        /// \date 2016-10-17
        /// \return 성공여부
        */
        private bool Patch_v48()
        {
            // 전표생성경로 코드
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`, `remarks`) VALUES (7, 57, '회계결산', '회계전표 자동생성(PC)-회계결산')");

            // 대차구분			
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`, `remarks`) VALUES (20, 5, '결차', '결산차변')");
            // Codes 5 and 6 extend category 20, alongside the single category 7 entry above; each
            // row carries a short name plus a longer remark.
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`, `remarks`) VALUES (20, 6, '결대', '결산대변')");

            // 계정과목 코드, 이름 정리
            m_db.ExecuteNonQuery("UPDATE accounts SET rel_code = '10800' WHERE code = '10900'");
            // Each of the sixteen updates in this run points an account at the code exactly 100
            // below it, for example code 11100 gets rel_code 11000; codes are written and compared
            // as strings.
            m_db.ExecuteNonQuery("UPDATE accounts SET rel_code = '11000' WHERE code = '11100'");
            m_db.ExecuteNonQuery("UPDATE accounts SET rel_code = '11400' WHERE code = '11500'");
            m_db.ExecuteNonQuery("UPDATE accounts SET rel_code = '11600' WHERE code = '11700'");
            m_db.ExecuteNonQuery("UPDATE accounts SET rel_code = '11800' WHERE code = '11900'");
            m_db.ExecuteNonQuery("UPDATE accounts SET rel_code = '12000' WHERE code = '12100'");
            m_db.ExecuteNonQuery("UPDATE accounts SET rel_code = '13100' WHERE code = '13200'");
            m_db.ExecuteNonQuery("UPDATE accounts SET rel_code = '17900' WHERE code = '18000'");
            m_db.ExecuteNonQuery("UPDATE accounts SET rel_code = '20200' WHERE code = '20300'");
            m_db.ExecuteNonQuery("UPDATE accounts SET rel_code = '20400' WHERE code = '20500'");
            m_db.ExecuteNonQuery("UPDATE accounts SET rel_code = '20600' WHERE code = '20700'");
            m_db.ExecuteNonQuery("UPDATE accounts SET rel_code = '20800' WHERE code = '20900'");
            m_db.ExecuteNonQuery("UPDATE accounts SET rel_code = '21000' WHERE code = '21100'");
            m_db.ExecuteNonQuery("UPDATE accounts SET rel_code = '21200' WHERE code = '21300'");
            m_db.ExecuteNonQuery("UPDATE accounts SET rel_code = '21500' WHERE code = '21600'");
            m_db.ExecuteNonQuery("UPDATE accounts SET rel_code = '21900' WHERE code = '22000'");

            // Two accounts are inserted with sum_code equal to their own code and balance_side 1
            // and 0 respectively; data_created is taken from NOW() when the patch runs.
            m_db.ExecuteNonQuery("INSERT INTO `accounts` (`code`, `cate_code`, `sum_code`, `balance_side`, `name`, `remarks`, `data_created`) VALUES ('37700', '330', '37700', 1, '미처분이익잉여금', '결산시 사용되는 계정과목', NOW())");
            m_db.ExecuteNonQuery("INSERT INTO `accounts` (`code`, `cate_code`, `sum_code`, `balance_side`, `name`, `remarks`, `data_created`) VALUES ('40000', '400', '40000', 0, '손익', '결산시 사용되는 계정과목', NOW())");
            

            // Creates three header/detail table pairs; each header's midx is AUTOINCREMENT and
            // each detail table keys on midx plus a second column, but no foreign key between
            // header and detail is declared here, so the database does not enforce that link.
            string sql = "CREATE TABLE `account_yearly_sare_m` ( `midx` AUTOINCREMENT, `yyyy` INT NOT NULL, `ocode` INT NOT NULL DEFAULT 1, `dealdate`  DATE NOT NULL, PRIMARY KEY (`midx`))";
            m_db.ExecuteNonQuery(sql);

            // data_updated defaults to NOW() while data_created has no default, so inserts must
            // supply data_created; the same holds for the other two detail tables.
            sql = "CREATE TABLE `account_yearly_sare_d` (";
            sql += "  `midx`         INT        NOT NULL,";
            sql += "  `seq`          INT        NOT NULL,";
            sql += "  `amt`          DOUBLE     NOT NULL DEFAULT 0,";
            sql += "  `data_created` DATETIME   NOT NULL,";
            sql += "  `data_creator` INT        NOT NULL DEFAULT 0,";
            sql += "  `data_updated` DATETIME   NOT NULL DEFAULT NOW(),";
            sql += "  `data_updater` INT        NOT NULL DEFAULT 0,";
            sql += "  PRIMARY KEY (`midx`,`seq`))";
            m_db.ExecuteNonQuery(sql);

            // accountbook_code is nullable with a NULL default, so a closing header can be created
            // without a linked account book entry.
            sql = "CREATE TABLE `account_closing_m` (";
            sql += "  `midx`         AUTOINCREMENT,";
            sql += "  `yyyymm`       INT        NOT NULL,";
            sql += "  `ocode`        INT        NOT NULL DEFAULT 1,";
            sql += "  `accountbook_code` INT        NULL DEFAULT NULL,";
            sql += "  PRIMARY KEY (`midx`))";
            m_db.ExecuteNonQuery(sql);

            // Keyed by midx and account_code, so one closing header holds at most one amount row
            // per account, with balance_side stored on each row.
            sql = "CREATE TABLE `account_closing_d` (";
            sql += "  `midx`         INT         NOT NULL,";
            sql += "  `account_code` VARCHAR(10) NOT NULL,";
            sql += "  `amt`          DOUBLE      NOT NULL DEFAULT 0,";
            sql += "  `balance_side` SMALLINT    NOT NULL DEFAULT 0,";
            sql += "  `data_created` DATETIME    NOT NULL,";
            sql += "  `data_creator` INT         NOT NULL DEFAULT 0,";
            sql += "  `data_updated`  DATETIME     NOT NULL DEFAULT NOW(),";
            sql += "  `data_updater` INT         NOT NULL DEFAULT 0,";
            sql += "  PRIMARY KEY (`midx`,`account_code`))";
            m_db.ExecuteNonQuery(sql);

            // Same shape as account_closing_m but adds a NOT NULL dealdate with no default, which
            // every insert must supply.
            sql = "CREATE TABLE `account_earnings_m` (";
            sql += "  `midx`         AUTOINCREMENT,";
            sql += "  `yyyymm`       INT        NOT NULL,";
            sql += "  `ocode`        INT        NOT NULL DEFAULT 1,";
            sql += "  `accountbook_code` INT    NULL DEFAULT NULL,";
            sql += "  `dealdate`     DATE       NOT NULL,";
            sql += "  PRIMARY KEY (`midx`))";
            m_db.ExecuteNonQuery(sql);

            sql = "CREATE TABLE `account_earnings_d` (";
            sql += "  `midx`         INT        NOT NULL,";
            sql += "  `seq`          INT        NOT NULL,";
            sql += "  `amt`          DOUBLE     NOT NULL DEFAULT 0,";
            sql += "  `data_created` DATETIME   NOT NULL,";
            sql += "  `data_creator` INT        NOT NULL DEFAULT 0,";
            sql += "  `data_updated`  DATETIME     NOT NULL DEFAULT NOW(),";
            sql += "  `data_updater` INT        NOT NULL DEFAULT 0,";
            sql += "  PRIMARY KEY (`midx`,`seq`))";
            m_db.ExecuteNonQuery(sql);

            return true;
        }

        /*
        /// \brief billnote.code 컬럼을 증가형 INT 에서 문자형 VARCHAR(30)로 변경
        /// \date 2016-10-17
        /// \return 성공여부
        */
        private bool Patch_v49()
        {
            // Drops the four foreign keys that involve billnote.code (from payment, receive,
            // accountbook_d and billnote_begin) before any type change, so the key and referencing
            // columns can be retyped while no constraint ties them; the same names are recreated
            // at the end.
            m_db.ExecuteNonQuery("ALTER TABLE payment DROP CONSTRAINT fk_payment__billnote_code");
            m_db.ExecuteNonQuery("ALTER TABLE receive DROP CONSTRAINT fk_receive__billnote_code");
            m_db.ExecuteNonQuery("ALTER TABLE accountbook_d DROP CONSTRAINT fk_accountbook_d__billnote_code");
            m_db.ExecuteNonQuery("ALTER TABLE billnote_begin DROP CONSTRAINT fk_billnote_begin__code");

            // The referenced column and billnote_begin.code are retyped first, and every column in
            // a re-added key ends up VARCHAR(30), so each recreated foreign key joins columns of
            // matching type.
            m_db.ExecuteNonQuery("ALTER TABLE `billnote` ALTER COLUMN `code` VARCHAR(30) NOT NULL");
            m_db.ExecuteNonQuery("ALTER TABLE `billnote_begin` ALTER COLUMN `code` VARCHAR(30) NOT NULL");

            // The subcode columns in payment, receive and their log tables become VARCHAR(30) with
            // an empty default, alongside billnote_code, which becomes nullable with a NULL
            // default.
            m_db.ExecuteNonQuery("ALTER TABLE `payment` ALTER COLUMN `subcode` VARCHAR(30) NOT NULL DEFAULT \"\"");
            m_db.ExecuteNonQuery("ALTER TABLE `payment` ALTER COLUMN `billnote_code` VARCHAR(30) NULL DEFAULT NULL");
            // The log tables get the same column changes, but no foreign key is dropped or added
            // for them in this patch.
            m_db.ExecuteNonQuery("ALTER TABLE `payment_log` ALTER COLUMN `subcode` VARCHAR(30) NOT NULL DEFAULT \"\"");
            m_db.ExecuteNonQuery("ALTER TABLE `payment_log` ALTER COLUMN `billnote_code` VARCHAR(30) NULL DEFAULT NULL");

            m_db.ExecuteNonQuery("ALTER TABLE `receive` ALTER COLUMN `subcode` VARCHAR(30) NOT NULL DEFAULT \"\"");
            m_db.ExecuteNonQuery("ALTER TABLE `receive` ALTER COLUMN `billnote_code` VARCHAR(30) NULL DEFAULT NULL");
            m_db.ExecuteNonQuery("ALTER TABLE `receive_log` ALTER COLUMN `subcode` VARCHAR(30) NOT NULL DEFAULT \"\"");
            m_db.ExecuteNonQuery("ALTER TABLE `receive_log` ALTER COLUMN `billnote_code` VARCHAR(30) NULL DEFAULT NULL");

            m_db.ExecuteNonQuery("ALTER TABLE `accountbook_d` ALTER COLUMN `billnote_code` VARCHAR(30) NULL DEFAULT NULL");

            
            // Recreated with cascading update and delete: deleting a billnote row removes matching
            // payment, receive and accountbook_d rows and the billnote_begin row with that code.
            m_db.ExecuteNonQuery("ALTER TABLE `payment` ADD CONSTRAINT `fk_payment__billnote_code` FOREIGN KEY (`billnote_code`) REFERENCES `billnote` (`code`) ON UPDATE CASCADE ON DELETE CASCADE");
            m_db.ExecuteNonQuery("ALTER TABLE `receive` ADD CONSTRAINT `fk_receive__billnote_code` FOREIGN KEY (`billnote_code`) REFERENCES `billnote` (`code`) ON UPDATE CASCADE ON DELETE CASCADE");
            m_db.ExecuteNonQuery("ALTER TABLE `accountbook_d` ADD CONSTRAINT `fk_accountbook_d__billnote_code` FOREIGN KEY (`billnote_code`) REFERENCES `billnote` (`code`) ON UPDATE CASCADE ON DELETE CASCADE");
            m_db.ExecuteNonQuery("ALTER TABLE `billnote_begin` ADD CONSTRAINT `fk_billnote_begin__code` FOREIGN KEY (`code`) REFERENCES `billnote` (`code`) ON UPDATE CASCADE ON DELETE CASCADE");

            return true;
        }

        private bool Patch_v50()
        {
            string sql = string.Empty;

            m_db.ExecuteNonQuery("ALTER TABLE `estimate_m` ALTER COLUMN `remarks` VARCHAR(200) NOT NULL DEFAULT \"\"");

            // fixyn is a BIT with default 0, so bankbook rows inserted without it get 0.
            sql = " ALTER TABLE `bankbook` ADD COLUMN `fixyn` BIT NOT NULL DEFAULT 0";
            m_db.ExecuteNonQuery(sql);

            return true;
        }

        private bool Patch_v51()
        {
            // The fifth argument is true here, where every other AddColumn call in these patches
            // passes false, and the default is the text NULL rather than a value.
            m_db.AddColumn(false, "customers", "email_send_date", "DATETIME", true, "NULL", "최근 메일전송일(원장)");

            string sql = string.Empty;
            // q is a double-quote character, so q + q inserts two double quotes as the empty text
            // default, the same form written with escaped quotes in earlier patches.
            char q = '"';

            sql = "";
            sql = "CREATE TABLE `import_prod_sync` (";
            sql += " `pcode` INT NOT NULL,";
            sql += " `pname` VARCHAR(100) NOT NULL DEFAULT " + q + q + ",";
            sql += " `pnorm` VARCHAR(100) NOT NULL DEFAULT " + q + q + ",";
            // The key includes pname and pnorm along with pcode, so one product code can appear
            // many times with different name and norm pairs.
            sql += " PRIMARY KEY (`pcode`, `pname`, `pnorm`)";
            sql += " ) ";
            // Runs on GVar.Db, as does the constraint below, while the AddColumn call above goes
            // through m_db.
            GVar.Db.ExecuteNonQuery(sql);

            // Cascading delete removes a product's mapping rows when its product_m row is deleted,
            // and a changed product code is carried into them.
            sql = " ALTER TABLE `import_prod_sync` ADD CONSTRAINT `fk_import_prod_sync__pcode` FOREIGN KEY (`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
            GVar.Db.ExecuteNonQuery(sql);

            return true;
        }

        private bool Patch_v52()
        {
            string sql = string.Empty;
            char q = '"';

            // The whole table definition is one string; remarks gets an empty default built from q
            // + q, while ecode and logdate have no default and must be supplied on insert.
            sql = " CREATE TABLE `userlog` ( `nidx`          AUTOINCREMENT, `ecode`         INT          NOT NULL              , `logdate`       DATETIME     NOT NULL              , `remarks`       VARCHAR(100) NOT NULL DEFAULT " + q + q + ", PRIMARY KEY (`nidx`) ) ";
            m_db.ExecuteNonQuery(sql);

            // ecode references employees.code with cascade, so an employee's log rows are deleted
            // with that employee and follow any change of code.
            sql = " ALTER TABLE `userlog` ADD CONSTRAINT `fk_userlog_ecode` FOREIGN KEY (`ecode`) REFERENCES `employees` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
            m_db.ExecuteNonQuery(sql);

            return true;
        }

    /// <summary>
    /// Creates two planning tables through GVar.Db; weeklyplanadd differs from weeklyplan only by
    /// the extra plancol column.
    /// </summary>
    private bool Patch_v53()
        {
            string sql = string.Empty;

            sql = "CREATE TABLE `weeklyplan` (";
            sql += "`nidx` AUTOINCREMENT, ";
            // INT defaults are written as quoted '0' here, unlike the bare 0 used in earlier
            // patches, and charge_code has no foreign key.
            sql += "`charge_code` INT NOT NULL DEFAULT '0', ";
            sql += "`plandate` DATE NOT NULL, ";
            sql += "`planrow` INT  NOT NULL DEFAULT '0', ";
            // note is TEXT NOT NULL with no default, as are plandate and data_created, so inserts
            // must give all three.
            sql += "`note` TEXT NOT NULL, ";
            sql += "`data_created` DATETIME NOT NULL , ";
            sql += "`data_creator` INT NOT NULL DEFAULT '0' , ";
            sql += "`data_updated` DATETIME     NOT NULL DEFAULT NOW(),  ";
            sql += "`data_updater` INT NOT NULL DEFAULT '0' , ";
            sql += "PRIMARY KEY (`nidx`))";
            GVar.Db.ExecuteNonQuery(sql);

            sql = "CREATE TABLE `weeklyplanadd` (";
            sql += "`nidx` AUTOINCREMENT, ";
            sql += "`charge_code` INT NOT NULL DEFAULT '0', ";
            sql += "`plandate` DATE NOT NULL, ";
            sql += "`planrow` INT  NOT NULL DEFAULT '0', ";
            sql += "`plancol` INT  NOT NULL DEFAULT '0', ";
            sql += "`note` TEXT NOT NULL, ";
            sql += "`data_created` DATETIME NOT NULL , ";
            sql += "`data_creator` INT NOT NULL DEFAULT '0' , ";
            sql += "`data_updated` DATETIME     NOT NULL DEFAULT NOW(), ";
            sql += "`data_updater` INT NOT NULL DEFAULT '0' , ";
            sql += "PRIMARY KEY (`nidx`))";
            GVar.Db.ExecuteNonQuery(sql);

            return true;
        }
    }
}
