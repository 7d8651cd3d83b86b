/*
 * Brings the database schema forward through patches 41 to 59. Each is a private method of the
 * partial AppDbPatch class that sends MySQL statements, mostly DDL plus a few data fixes, and
 * returns true once every statement has run; no path returns false. Most patches add NOT NULL
 * columns with defaults, so existing rows get a defined value without a separate UPDATE. The
 * others create tables whose foreign keys point at customers, offices, product_m, employees or
 * tables made earlier in the same patch, so the referenced tables must already exist. No statement
 * uses IF NOT EXISTS, so each patch is meant to run once per database.
 */
using System;
using MjLib.DB;
using J3Main.DbObject;

namespace J3Main
{
    partial class AppDbPatch
    {
        /// <summary>
        ///  2012.11.26 '쇼핑몰 전송 매핑 일대다 매핑' 기능 수정
        ///  T_shop_cust_sync 테이블 생성
        /// </summary>
        private bool Patch_v41()
        {
            // Creates a table that links one customer row (sccode) to any number of other customer
            // rows (bccode), going by the column comments. Both columns reference customers.code
            // with cascading update and delete, so deleting either customer removes the mapping
            // rows. No unique key covers the (sccode, bccode) pair, so the same pair can be stored
            // twice. customers must exist before this runs, or MySQL rejects the foreign keys.
            string sql = "CREATE TABLE `shop_cust_sync` (";
            sql += " `code` INT(11) NOT NULL AUTO_INCREMENT COMMENT '고유번호',";
            sql += " `sccode` INT(11) NOT NULL COMMENT '거래처코드(매핑될거래처)',";
            sql += " `bccode` INT(11) NOT NULL COMMENT '거래처코드(매핑할거래처)',";
            sql += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            sql += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            // MySQL maintains data_updated itself: it is set on insert and refreshed on every
            // update. data_created has no default, so every insert must supply it.
            sql += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            sql += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            sql += " PRIMARY KEY (`code`),";
            sql += " INDEX `idx_shop_cust_sync__sccode` (`sccode`),";
            sql += " INDEX `idx_shop_cust_sync__bccode` (`bccode`),";
            sql += " CONSTRAINT `fk_shop_cust_sync__sccode` FOREIGN KEY (`sccode`) REFERENCES `customers` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,";
            sql += " CONSTRAINT `fk_shop_cust_sync__bccode` FOREIGN KEY (`bccode`) REFERENCES `customers` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
            sql += " )";
            sql += " COMMENT='쇼핑몰 거래처 일대다 매핑테이블'";
            sql += " COLLATE='utf8_general_ci'";
            sql += " ENGINE=InnoDB;";
            m_db.ExecuteNonQuery(sql);
            return true;
        }

        /// <summary>
        ///  2012.12.04 '계산서형태 거래처원장에 보임' 기능 수정
        /// </summary>
        private bool Patch_v42()
        {
            // Every existing customer gets taxptype 0, which the column comment lists as
            // unspecified; values 1 to 3 are the issue forms.
            string sql = " ALTER TABLE `customers`";
            sql += " ADD COLUMN `taxptype` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '계산서형태(0:미지정, 1:종이발행, 2:이메일발행, 3:국세청전송)'";
            m_db.ExecuteNonQuery(sql);
            return true;
        }

        /// <summary>
        ///  2012.12.04 '상품관리창보기설정 추가' 기능 수정
        /// </summary>
        private bool Patch_v43()
        {
            // Existing multi_price_name rows get viewyn 1, defined as shown. Nothing visible
            // changes until a row is set to 0.
            string sql = " ALTER TABLE `multi_price_name`";
            sql += " ADD COLUMN `viewyn` TINYINT(4) NOT NULL DEFAULT '1' COMMENT '상품관리창보기설정(0:안보임, 1:보임)'";
            m_db.ExecuteNonQuery(sql);
            return true;
        }

        /// <summary>
        ///  2012.01.07 '쇼핑몰완납처리시 매출전표코드연결' 기능 수정
        /// </summary>
        private bool Patch_v44()
        {
            // shopexport_code defaults to the empty string, so existing orders read as having no
            // linked sales slip rather than NULL. Any stored slip code is limited to 15
            // characters.
            string sql = "ALTER TABLE `sale_ord_m`";
            sql += " ADD COLUMN `shopexport_code` VARCHAR(15) NOT NULL DEFAULT '' COMMENT '쇼핑몰완납처리시 매출전표코드'";
            m_db.ExecuteNonQuery(sql);
            return true;
        }

        /// <summary>
        ///  2012.01.09 '계산서번호 기준 탐색전환' 기능 수정
        /// </summary>
        private bool Patch_v45()
        {
            // Column and index are added in one ALTER per table, so the index exists as soon as
            // the column does. Unlike most columns added here, h_accountbook_code is nullable with
            // default NULL, so existing tax rows carry no accounting number.
            string sql = "ALTER TABLE `buy_h_tax_m` ADD COLUMN `h_accountbook_code` INT(11) NULL DEFAULT NULL COMMENT '회계처리 번호',";
            sql += " ADD INDEX `idx_buy_h_tax_m__h_accountbook_code` (`h_accountbook_code`)";
            m_db.ExecuteNonQuery(sql);
            // The sales-side table gets the same change; the two statements differ only in table
            // and index name.
            sql = "ALTER TABLE `sale_h_tax_m` ADD COLUMN `h_accountbook_code` INT(11) NULL DEFAULT NULL COMMENT '회계처리 번호',";
            sql += " ADD INDEX `idx_sale_h_tax_m__h_accountbook_code` (`h_accountbook_code`)";
            m_db.ExecuteNonQuery(sql);
            return true;
        }

        /// <summary>
        ///  2012.01.15 '홈텍스 전송일괄발행구분 추가' 기능 수정
        /// </summary>
        private bool Patch_v46()
        {
            // batch_immd_yn goes into both sale_tax_m and buy_tax_m with default 0, which the
            // comment defines as individual issue, so existing records count as individual.
            string sql = "ALTER TABLE `sale_tax_m`";
            sql += " ADD COLUMN `batch_immd_yn` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '일괄임의발행여부(0:개별, 1:일괄)'";
            m_db.ExecuteNonQuery(sql);
            sql = "ALTER TABLE `buy_tax_m`";
            sql += " ADD COLUMN `batch_immd_yn` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '일괄임의발행여부(0:개별, 1:일괄)'";
            m_db.ExecuteNonQuery(sql);
            return true;
        }

        /// <summary>
        /// Adds two columns to accountbook_m, indexes dealnum, and then fills the new columns for
        /// existing slips. The order matters: the index cannot be built until AddColumn has created
        /// dealnum, and AllUpdatesDealNum writes into columns that must already exist.
        /// </summary>
        private bool Patch_v47()
        {
            //회계관리번호, 일별 사업장별 전표순번 필드추가 및 기존 데이터 업데이트
            m_db.AddColumn(false, "accountbook_m", "dealseq", "INT", false, "0", "일별 사업장별 전표순번");
            // The column comment describes dealnum as date(6)-sequence(4)-user code(2). dealseq
            // starts at 0 on every existing row until the update below runs.
            m_db.AddColumn(false, "accountbook_m", "dealnum", "VARCHAR(30)", false, DB_DEFAULT_EMPTY, "회계관리번호:총12자=일자(6)-순번(4)-유저코드(2)");
            
            // This runs only after both AddColumn calls, because the index needs the dealnum
            // column to exist.
            m_db.ExecuteNonQuery("ALTER TABLE `accountbook_m` ADD INDEX `idx_accountbook_m__dealnum` (`dealnum`)");

            // The table object is built on the same m_db that added the columns, so its update
            // runs on that connection.
            AccountBookMstTable table = new AccountBookMstTable(m_db);
            // Passes null first, then a window from ten days before today to 100 days after. For
            // example, running on day D covers D-10 through D+100.
            table.AllUpdatesDealNum(null, DateTime.Today.AddDays(-10), DateTime.Today.AddDays(100));

            return true;
        }

        /// <summary>
        /// 회계결산 및 잉여금처분계산서 추가
        /// - 코드사전(회계결산), 결산차변/대변 추가
        /// - 관련계정 계정과목 변경시 rel_code 추가
        /// - 미처분이익잉여금(37700), 손익(40000) 계정과목 추가
        /// - 잉여금처분계산서 마스터/디테일 테이블 생성
        /// - 결산자료 마스터/디테일 테이블 생성
        /// - 이익잉여금처분계산서 마스터/디테일 테이블 생성
        /// </summary>
        private bool Patch_v48()
        {
            // 코드사전(회계결산), 결산차변/대변 추가
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`, `remarks`) VALUES (7, 57, '회계결산', '회계전표 자동생성(PC)-회계결산')");
            // Category 20 gains codes 5 and 6 for closing debit and closing credit. These are
            // plain INSERTs, so a second run either repeats them or fails, depending on the keys
            // of code_dictionary.
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`, `remarks`) VALUES (20, 5, '결차', '결산차변')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`, `remarks`) VALUES (20, 6, '결대', '결산대변')");
            
            // 관련계정 계정과목 변경시 rel_code 추가
            m_db.ExecuteNonQuery("UPDATE accounts SET rel_code = '10800' WHERE code = '10900'");
            // Each UPDATE stores a related account in rel_code; for example, 10900 gets 10800. In
            // every pair here the related code is exactly 100 lower. A code missing from accounts
            // matches no row, and its UPDATE changes nothing.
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
            
            // 미처분이익잉여금(37700), 손익(40000) 계정과목 추가
            m_db.ExecuteNonQuery("INSERT INTO `accounts` (`code`, `cate_code`, `sum_code`, `balance_side`, `name`, `remarks`, `data_created`) "
                               + "VALUES ('37700', '330', '37700', 1, '미처분이익잉여금', '결산시 사용되는 계정과목', NOW())");
            // Like the 37700 row above, the 40000 row gets sum_code equal to its own code.
            // balance_side is 1 for 37700 and 0 for 40000. By the balance_side comment on
            // account_closing_d below (0 debit, 1 credit), 37700 sits on the credit side and 40000
            // on the debit side.
            m_db.ExecuteNonQuery("INSERT INTO `accounts` (`code`, `cate_code`, `sum_code`, `balance_side`, `name`, `remarks`, `data_created`) "
                               + "VALUES ('40000', '400', '40000', 0, '손익', '결산시 사용되는 계정과목', NOW())");
            
            // 잉여금처분계산서 마스터/디테일 테이블 생성
            string sql = "CREATE TABLE `account_yearly_sare_m` ( "
                       + "`midx` INT NOT NULL AUTO_INCREMENT COMMENT '마스터번호', "
                       + "`yyyy` INT NOT NULL COMMENT '년도(기말)', "
                       + "`ocode` INT NOT NULL DEFAULT '1' COMMENT '사업장코드', "
                       + "`dealdate`  DATE NOT NULL COMMENT '처분예정일', "
                       + "PRIMARY KEY (`midx`), "
                       + "UNIQUE INDEX `uniq_account_yearly_sare_m__1` (`yyyy`, `ocode`), "
                       + "CONSTRAINT `fk_account_yearly_sare_m__ocode` FOREIGN KEY (`ocode`) REFERENCES `offices` (`code`) ON UPDATE CASCADE) "
                       + "ENGINE=InnoDB CHARSET=utf8 COMMENT='전기분 잉여금처분계산서 마스터(Statement of Appropriation of Retained Earnings)'";
            // The unique index on (yyyy, ocode) allows one master row per year and office; a
            // second row for the same pair is rejected. ocode defaults to 1 and references
            // offices.code, so an insert that omits ocode needs an office with code 1. The office
            // link cascades on update only, so InnoDB refuses to delete an office that still has
            // rows here.
            m_db.ExecuteNonQuery(sql);
            
            // Created after its master because the midx foreign key needs account_yearly_sare_m to
            // exist. Deleting a master deletes all of its detail rows. The (midx, seq) key allows
            // one amount per sequence number per master.
            sql = "CREATE TABLE `account_yearly_sare_d` ( "
                + "  `midx`         INT        NOT NULL             COMMENT '마스터번호', "
                + "  `seq`          INT        NOT NULL             COMMENT '순번', "
                + "  `amt`          DOUBLE     NOT NULL DEFAULT '0' COMMENT '금액', "
                + "  `data_created` DATETIME   NOT NULL             COMMENT '자료등록일시', "
                + "  `data_creator` INT        NOT NULL DEFAULT '0' COMMENT '자료등록자', "
                + "  `data_updated` TIMESTAMP  NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시', "
                + "  `data_updater` INT        NOT NULL DEFAULT '0' COMMENT '자료수정자', "
                + "  PRIMARY KEY (`midx`,`seq`), "
                + "  CONSTRAINT `fk_account_yearly_sare_d__midx` FOREIGN KEY (`midx`) REFERENCES `account_yearly_sare_m` (`midx`) ON UPDATE CASCADE ON DELETE CASCADE) "
                + "ENGINE=InnoDB CHARSET=utf8 COMMENT='전기분 잉여금처분계산서 디테일'";
            m_db.ExecuteNonQuery(sql);
            
            // 결산자료 마스터/디테일 테이블 생성            
            sql = "CREATE TABLE `account_closing_m` ( "
                + "  `midx`         INT        NOT NULL AUTO_INCREMENT COMMENT '마스터번호', "
                + "  `yyyymm`       INT        NOT NULL             COMMENT '년월', "
                + "  `ocode`        INT        NOT NULL DEFAULT '1' COMMENT '사업장코드', "
                + "  `accountbook_code` INT        NULL DEFAULT NULL COMMENT '회계전표코드', "
                + "  PRIMARY KEY (`midx`), "
                + "  UNIQUE INDEX `uniq_account_closing_m__1` (`yyyymm`, `ocode`), "
                + "  CONSTRAINT `fk_account_closing_m__ocode` FOREIGN KEY (`ocode`) REFERENCES `offices` (`code`) ON UPDATE CASCADE) "
                + "ENGINE=InnoDB CHARSET=utf8 COMMENT='회계 결산자료 마스터'";
            // The unique (yyyymm, ocode) index lets each office store a month's closing once.
            // accountbook_code is nullable and has no foreign key, so the database does not
            // enforce the link to a slip.
            m_db.ExecuteNonQuery(sql);
            
            // Created after account_closing_m, which its midx foreign key references. Deleting a
            // closing master removes its detail rows.
            sql = "CREATE TABLE `account_closing_d` ( "
                + "  `midx`         INT         NOT NULL             COMMENT '마스터번호', "
                + "  `account_code` VARCHAR(10) NOT NULL             COMMENT '계정과목코드', "
                + "  `amt`          DOUBLE      NOT NULL DEFAULT '0' COMMENT '금액', "
                + "  `balance_side` TINYINT     NOT NULL DEFAULT '0' COMMENT '대차구분[CAT:19]{0:차변, 1:대변}', "
                + "  `data_created` DATETIME    NOT NULL             COMMENT '자료등록일시', "
                + "  `data_creator` INT         NOT NULL DEFAULT '0' COMMENT '자료등록자', "
                + "  `data_updated` TIMESTAMP  NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시', "
                + "  `data_updater` INT         NOT NULL DEFAULT '0' COMMENT '자료수정자', "
                + "  PRIMARY KEY (`midx`,`account_code`), "
                + "  CONSTRAINT `fk_account_closing_d__midx` FOREIGN KEY (`midx`) REFERENCES `account_closing_m` (`midx`) ON UPDATE CASCADE ON DELETE CASCADE) "
                + "ENGINE=InnoDB CHARSET=utf8 COMMENT='회계 결산자료 디테일'";
            // The (midx, account_code) key lets each account appear at most once per closing. Each
            // row holds one amount and its side in balance_side.
            m_db.ExecuteNonQuery(sql);
            
            // 이익잉여금처분계산서 마스터/디테일 테이블 생성
            sql = "CREATE TABLE `account_earnings_m` ( "
                + "  `midx`         INT        NOT NULL AUTO_INCREMENT COMMENT '마스터번호', "
                + "  `yyyymm`       INT        NOT NULL             COMMENT '년월', "
                + "  `ocode`        INT        NOT NULL DEFAULT '1' COMMENT '사업장코드', "
                + "  `accountbook_code` INT    NULL DEFAULT NULL    COMMENT '회계전표코드', "
                + "  `dealdate`     DATE       NOT NULL             COMMENT '처분예정일', "
                + "  PRIMARY KEY (`midx`), "
                + "  UNIQUE INDEX `uniq_account_earnings_m__1` (`yyyymm`, `ocode`), "
                + "  CONSTRAINT `fk_account_earnings_m__ocode` FOREIGN KEY (`ocode`) REFERENCES `offices` (`code`) ON UPDATE CASCADE) "
                + "ENGINE=InnoDB CHARSET=utf8 COMMENT='이익잉여금처분계산서 마스터(Statement of Appropriation of Retained Earnings)'";
            // account_earnings_m follows account_yearly_sare_m, but it is keyed by yyyymm instead
            // of yyyy and carries a nullable accountbook_code. The same office default of 1 and
            // refusal to delete a referenced office apply.
            m_db.ExecuteNonQuery(sql);
            
            sql = "CREATE TABLE `account_earnings_d` ( "
                + "  `midx`         INT        NOT NULL             COMMENT '마스터번호', "
                + "  `seq`          INT        NOT NULL             COMMENT '순번', "
                + "  `amt`          DOUBLE     NOT NULL DEFAULT '0' COMMENT '금액', "
                + "  `data_created` DATETIME   NOT NULL             COMMENT '자료등록일시', "
                + "  `data_creator` INT        NOT NULL DEFAULT '0' COMMENT '자료등록자', "
                + "  `data_updated` TIMESTAMP  NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시', "
                + "  `data_updater` INT        NOT NULL DEFAULT '0' COMMENT '자료수정자', "
                + "  PRIMARY KEY (`midx`,`seq`), "
                + "  CONSTRAINT `fk_account_earnings_d__midx` FOREIGN KEY (`midx`) REFERENCES `account_earnings_m` (`midx`) ON UPDATE CASCADE ON DELETE CASCADE) "
                + "ENGINE=InnoDB CHARSET=utf8 COMMENT='이익잉여금처분계산서 디테일'";
            // The earnings detail table is created last because its foreign key references
            // account_earnings_m. Swapping the two CREATE statements would make MySQL reject this
            // one.
            m_db.ExecuteNonQuery(sql);
            
            return true;
        }

        /// <summary>
        /// 어음코드 길이 수정
        /// </summary>
        private bool Patch_v49()
        {
            // CHANGE COLUMN replaces the whole column definition, so each statement restates NOT
            // NULL, DEFAULT and COMMENT; leaving any of them out would drop it. The bill number
            // becomes 30 characters wide in billnote, billnote_begin and every other column here
            // that stores it, so all copies can hold the same values.
            m_db.ExecuteNonQuery("ALTER TABLE `billnote` CHANGE COLUMN `code` `code` VARCHAR(30) NOT NULL COMMENT '어음번호'");
            m_db.ExecuteNonQuery("ALTER TABLE `billnote_begin` CHANGE COLUMN `code` `code` VARCHAR(30) NOT NULL COMMENT '어음번호'");
            // In payment, receive and their log tables, both subcode and billnote_code are
            // widened. subcode stays NOT NULL with default '', while billnote_code stays nullable
            // with default NULL.
            m_db.ExecuteNonQuery("ALTER TABLE `payment` CHANGE COLUMN `subcode` `subcode` VARCHAR(30) NOT NULL DEFAULT '' COMMENT '어음번호코드, 계좌코드, 신용카드코드등'");
            m_db.ExecuteNonQuery("ALTER TABLE `payment` CHANGE COLUMN `billnote_code` `billnote_code` VARCHAR(30) NULL DEFAULT NULL COMMENT '어음번호'");
            m_db.ExecuteNonQuery("ALTER TABLE `payment_log` CHANGE COLUMN `subcode` `subcode` VARCHAR(30) NOT NULL DEFAULT '' COMMENT '어음번호코드, 계좌코드, 신용카드코드등'");
            m_db.ExecuteNonQuery("ALTER TABLE `payment_log` CHANGE COLUMN `billnote_code` `billnote_code` VARCHAR(30) NULL DEFAULT NULL COMMENT '어음번호'");
            m_db.ExecuteNonQuery("ALTER TABLE `receive` CHANGE COLUMN `subcode` `subcode` VARCHAR(30) NOT NULL DEFAULT '' COMMENT '어음번호코드, 계좌코드, 신용카드코드등'");
            m_db.ExecuteNonQuery("ALTER TABLE `receive` CHANGE COLUMN `billnote_code` `billnote_code` VARCHAR(30) NULL DEFAULT NULL COMMENT '어음번호'");
            m_db.ExecuteNonQuery("ALTER TABLE `receive_log` CHANGE COLUMN `subcode` `subcode` VARCHAR(30) NOT NULL DEFAULT '' COMMENT '어음번호코드, 계좌코드, 신용카드코드등'");
            m_db.ExecuteNonQuery("ALTER TABLE `receive_log` CHANGE COLUMN `billnote_code` `billnote_code` VARCHAR(30) NULL DEFAULT NULL COMMENT '어음번호'");
            // accountbook_d is the last table widened. Any column that stores a bill number must
            // match this VARCHAR(30) width to hold every value.
            m_db.ExecuteNonQuery("ALTER TABLE `accountbook_d` CHANGE COLUMN `billnote_code` `billnote_code` VARCHAR(30) NULL DEFAULT NULL COMMENT '어음번호'");
            return true;
        }

        /// <summary>
        /// 프로젝트설정시 '적요'부분 200자로 변경
        /// </summary>
        private bool Patch_v50()
        {
            // sql starts empty; the first statement below is passed directly, and sql is only
            // assigned afterwards.
            string sql = string.Empty;

            // remarks is widened to 200 characters. The statement restates NOT NULL, the ''
            // default and the comment, which CHANGE COLUMN would otherwise drop.
            m_db.ExecuteNonQuery("ALTER TABLE `estimate_m` CHANGE COLUMN `remarks` `remarks` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '비고'");

            // fixyn defaults to 0, defined as not fixed, so every existing bankbook row starts
            // unfixed.
            sql = " ALTER TABLE `bankbook` ADD COLUMN `fixyn` TINYINT(1) NOT NULL DEFAULT '0' COMMENT '입/출금시 고정여부(0:미고정 1:고정)'";
            m_db.ExecuteNonQuery(sql);
            return true;
        }

        /// <summary>
        /// 견적서 메일 보내기
        /// </summary>
        private bool Patch_v51()
        {
            //최종메일발송일   customers.email_send_date
            m_db.AddColumn(false, "customers", "email_send_date", "DATETIME", true, "NULL", "최근 메일전송일(원장)");

            //전표엑셀가져오기 상품매핑
            string sql = string.Empty;

            // Maps an imported product name and spec pair to a product_m code. The primary key
            // covers all three columns, so one name and spec may map to several product codes, but
            // each exact triple is stored once. Name and spec default to '', so a missing spec is
            // stored as the empty string rather than NULL. Deleting a product removes its mappings
            // through the cascade.
            sql = "CREATE TABLE `import_prod_sync` (";
            sql += " `pcode` INT(11) NOT NULL COMMENT '상품코드',";
            sql += " `pname` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '상품명',";
            sql += " `pnorm` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '규격명',";
            sql += " PRIMARY KEY (`pcode`, `pname`, `pnorm`),";
            sql += " CONSTRAINT `fk_import_prod_sync__pcode` FOREIGN KEY (`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
            sql += " ) ENGINE=InnoDB CHARSET=utf8 COMMENT='전표엑셀가져오기 상품매핑'";

            // This table is created through GVar.Db, while the customers column above is added
            // through m_db.
            GVar.Db.ExecuteNonQuery(sql);
            return true;
        }

        /// <summary>
        /// userlog 테이블 신규 작성
        /// </summary>
        private bool Patch_v52()
        {
            string sql = string.Empty;

            // ecode defaults to 0 and references employees.code, so an insert that omits ecode
            // succeeds only if an employee with code 0 exists. Deleting an employee deletes that
            // employee's log rows.
            sql = "CREATE TABLE `userlog` (";
            sql += " `nidx` INT NOT NULL AUTO_INCREMENT COMMENT '자동번호',";
            sql += " `ecode` INT NOT NULL DEFAULT '0' COMMENT '사원코드',";
            // The \t here and on the next line is a C# tab escape; MySQL reads it as whitespace
            // between the column name and its type.
            sql += " `logdate`\tDATETIME NOT NULL COMMENT '로그일시',";
            sql += " `remarks`\tVARCHAR(100) NOT NULL DEFAULT '' COMMENT '비고',";
            sql += " PRIMARY KEY (`nidx`),";
            sql += " INDEX `idx_userlog_ecode` (`ecode`),";
            sql += " CONSTRAINT `fk_userlog_ecode` FOREIGN KEY (`ecode`) REFERENCES `employees` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
            sql += ") ENGINE=INNODB CHARSET=utf8 COMMENT='사용자 로그'";

            GVar.Db.ExecuteNonQuery(sql);
            return true;
        }

        /// <summary>
        /// weeklyplan 테이블 신규 작성
        /// </summary>
        private bool Patch_v53()
        {
            string sql = string.Empty;

            #region 주간계획표 테이블
            // weeklyplan has no foreign keys and no index besides nidx. charge_code is not checked
            // against any table, and lookups by charge_code or plandate have no index to use.
            sql = "CREATE TABLE `weeklyplan` (";
            sql += "`nidx` INT(11) NOT NULL AUTO_INCREMENT, ";
            sql += "`charge_code` INT(11) NOT NULL DEFAULT '0', ";
            sql += "`plandate` DATE NOT NULL, ";
            // TINYINT UNSIGNED limits planrow to 0 through 255.
            sql += "`planrow` TINYINT(3) UNSIGNED NOT NULL DEFAULT '0', ";
            // note is TEXT NOT NULL with no default, so every insert must supply it.
            sql += "`note` TEXT NOT NULL COLLATE 'utf8_general_ci', ";
            sql += "`data_created` DATETIME NOT NULL COMMENT '자료등록일시', ";
            sql += "`data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자', ";
            sql += "`data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시', ";
            sql += "`data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자', ";
            sql += "PRIMARY KEY (`nidx`)) ";
            sql += "COLLATE='utf8_general_ci' ";
            sql += "ENGINE=InnoDB ";
            GVar.Db.ExecuteNonQuery(sql);
            #endregion

            #region 주간계획추가 테이블
            // weeklyplanadd repeats the weeklyplan layout and adds plancol, so a row is placed by
            // plandate, planrow and plancol. No key covers those columns, so two rows may share a
            // position.
            sql = "CREATE TABLE `weeklyplanadd` (";
            sql += "`nidx` INT(11) NOT NULL AUTO_INCREMENT, ";
            sql += "`charge_code` INT(11) NOT NULL DEFAULT '0', ";
            sql += "`plandate` DATE NOT NULL, ";
            sql += "`planrow` TINYINT(3) UNSIGNED NOT NULL DEFAULT '0', ";
            sql += "`plancol` TINYINT(3) UNSIGNED NOT NULL DEFAULT '0', ";
            sql += "`note` TEXT NOT NULL COLLATE 'utf8_general_ci', ";
            sql += "`data_created` DATETIME NOT NULL COMMENT '자료등록일시', ";
            sql += "`data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자', ";
            sql += "`data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시', ";
            sql += "`data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자', ";
            sql += "PRIMARY KEY (`nidx`)) ";
            sql += "COLLATE='utf8_general_ci' ";
            sql += "ENGINE=InnoDB ";
            GVar.Db.ExecuteNonQuery(sql);
            #endregion

            return true;
        }

        /// <summary>
        /// 전표상세에 배송지정보 추가
        /// 배송지설정 전환중 상세전표 적용설정 ADD COLUMN 
        /// </summary>
        private bool Patch_v54()
        {
            // Adds nine delivery columns to sale_d in one ALTER. All are NOT NULL with defaults:
            // '' for text and 0 for freight_term, which the comment defines as undecided. Existing
            // detail lines therefore get empty delivery data rather than NULL.
            string sql = "ALTER TABLE `sale_d` ADD COLUMN `consignee_name`     VARCHAR(70)  NOT NULL DEFAULT ''  COMMENT '수화인', ADD COLUMN `consignee_zipcode`  VARCHAR(7)   NOT NULL DEFAULT ''  COMMENT '배송지 우편번호', ADD COLUMN `consignee_addr_m`   VARCHAR(150) NOT NULL DEFAULT ''  COMMENT '배송지 주소동명', ADD COLUMN `consignee_addr_d`   VARCHAR(100) NOT NULL DEFAULT ''  COMMENT '배송지 주소번지', ADD COLUMN `consignee_telno`    VARCHAR(20)  NOT NULL DEFAULT ''  COMMENT '수화인 전화번호', ADD COLUMN `consignee_hpno`     VARCHAR(20)  NOT NULL DEFAULT ''  COMMENT '수화인 휴대전화번호', ADD COLUMN `transport_msg`      VARCHAR(100) NOT NULL DEFAULT ''  COMMENT '배송 메모', ADD COLUMN `freight_term`       TINYINT NOT NULL DEFAULT '0' COMMENT '운임조건[CAT:16]{0:미정, 1:선불, 2:착불}', ADD COLUMN `tracking_number`    VARCHAR(50)  NOT NULL DEFAULT ''  COMMENT '운송장번호'";
            m_db.ExecuteNonQuery(sql);

            // buy_d gets the same nine column definitions; the two strings differ only in the
            // table name, so a change to one definition belongs in both.
            sql = "ALTER TABLE `buy_d` ADD COLUMN `consignee_name`     VARCHAR(70)  NOT NULL DEFAULT ''  COMMENT '수화인', ADD COLUMN `consignee_zipcode`  VARCHAR(7)   NOT NULL DEFAULT ''  COMMENT '배송지 우편번호', ADD COLUMN `consignee_addr_m`   VARCHAR(150) NOT NULL DEFAULT ''  COMMENT '배송지 주소동명', ADD COLUMN `consignee_addr_d`   VARCHAR(100) NOT NULL DEFAULT ''  COMMENT '배송지 주소번지', ADD COLUMN `consignee_telno`    VARCHAR(20)  NOT NULL DEFAULT ''  COMMENT '수화인 전화번호', ADD COLUMN `consignee_hpno`     VARCHAR(20)  NOT NULL DEFAULT ''  COMMENT '수화인 휴대전화번호', ADD COLUMN `transport_msg`      VARCHAR(100) NOT NULL DEFAULT ''  COMMENT '배송 메모', ADD COLUMN `freight_term`       TINYINT NOT NULL DEFAULT '0' COMMENT '운임조건[CAT:16]{0:미정, 1:선불, 2:착불}', ADD COLUMN `tracking_number`    VARCHAR(50)  NOT NULL DEFAULT ''  COMMENT '운송장번호'";
            m_db.ExecuteNonQuery(sql);
            return true;
        }

        /// <summary>
        /// 테이블 신규 작성
        /// pos_receive_proc
        /// </summary>
        private bool Patch_v55()
        {
            string sql = string.Empty;

            // By the column comments, the _p columns hold the keys of a normal payment, or the
            // original payment for a return, and the _r columns hold the keys of the return
            // itself. Every key column is nullable with no foreign key, so a row can leave any key
            // unset, and nothing checks that the keys point at existing rows.
            sql = "CREATE TABLE `pos_receive_proc` (";
            sql += " `nidx` INT(11) NOT NULL AUTO_INCREMENT COMMENT '자동번호',";
            // saletype and dealtype default to 0, general and normal payment per the comments.
            // Both van update flags also start at 0, not yet updated.
            sql += " `saletype` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '미수구분(0:일반, 1:미수결제)',";
            sql += " `dealtype` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '구분(0:일반결제, 1:반품결제, 2:복합결제시단순삭제)',";
            sql += " `sale_key_p` INT(11) NULL DEFAULT NULL COMMENT '일반결제 매출번호 또는 반품시 원매출번호',";
            sql += " `vanin_key_p` INT(11) NULL DEFAULT NULL COMMENT '일반결제 vanin번호 또는 반품시 원vanin번호',";
            sql += " `vanout_key_p` INT(11) NULL DEFAULT NULL COMMENT '일반결제 vanout번호 또는 반품시 원vanout번호',";
            sql += " `vanin_p_updateyn` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '일반결제 van정보업데이트 여부(0:안됨,1:됨)',";
            sql += " `receive_key_p` INT(11) NULL DEFAULT NULL COMMENT '일반결제 입금번호 또는 반품시 원입금번호',";
            sql += " `sale_key_r` INT(11) NULL DEFAULT NULL COMMENT '반품 매출번호',";
            sql += " `vanin_key_r` INT(11) NULL DEFAULT NULL COMMENT '반품 vanin번호',";
            sql += " `vanout_key_r` INT(11) NULL DEFAULT NULL COMMENT '반품 vanout번호',";
            sql += " `vanin_r_updateyn` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '반품시 van정보업데이트 여부(0:안됨,1:됨)',";
            sql += " `receive_key_r` INT(11) NULL DEFAULT NULL COMMENT '반품 입금번호',";
            sql += " PRIMARY KEY(`nidx`)";
            sql += " )";
            sql += " COMMENT = 'POS입금처리 절차'";
            sql += " COLLATE = 'utf8_general_ci'";
            sql += " ENGINE = InnoDB";
            m_db.ExecuteNonQuery(sql);
            
            return true;
        }

        /// <summary>
        /// 사인처리
        /// </summary>
        private bool Patch_v56()
        {
            string sql = string.Empty;

            // buy_m, sale_m and receive each get the same sign_nidx column, INT NOT NULL with
            // default 0. No foreign key links it to sign_img. sign_img.nidx is AUTO_INCREMENT,
            // which MySQL starts at 1 by default, so 0 on existing rows matches no stored image.
            sql = "ALTER TABLE `buy_m`";
            sql += "ADD COLUMN `sign_nidx` INT NOT NULL DEFAULT '0' COMMENT '사인이미지 등록번호'";
            m_db.ExecuteNonQuery(sql);

            sql = "ALTER TABLE `sale_m`";
            sql += "ADD COLUMN `sign_nidx` INT NOT NULL DEFAULT '0' COMMENT '사인이미지 등록번호'";
            m_db.ExecuteNonQuery(sql);

            sql = "ALTER TABLE `receive`";
            sql += "ADD COLUMN `sign_nidx` INT NOT NULL DEFAULT '0' COMMENT '사인이미지 등록번호'";
            m_db.ExecuteNonQuery(sql);

            // sign_img is created after the three ALTERs. No foreign key links them, so this order
            // is not required.
            sql = "CREATE TABLE `sign_img` (";
            sql += " `nidx` INT(11) NOT NULL AUTO_INCREMENT COMMENT '자동번호',";
            // The signature is stored as MEDIUMTEXT, which MySQL caps at 16,777,215 bytes per
            // value, so the image has to be in a text form; the comment names BMP.
            sql += " sign MEDIUMTEXT NOT NULL COMMENT '사인 이미지(BMP)',";
            sql += "`data_created` DATETIME NOT NULL COMMENT '자료등록일시', ";
            sql += "`data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자', ";
            sql += "`data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시', ";
            sql += "`data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자', ";
            sql += "PRIMARY KEY (`nidx`)) ";
            sql += "COLLATE='utf8_general_ci' ";
            sql += "ENGINE=InnoDB ";
            m_db.ExecuteNonQuery(sql);

            return true;
        }

        /// <summary>
        /// 매출 자동계산여부 저장 1/24 UP
        /// </summary>
        private bool Patch_v57()
        {
            string sql = string.Empty;
            // Adds four flags to product_m in one ALTER: sale and buy price auto-calculation for
            // two units, per the comments. Each defaults to 1, calculate, so every existing
            // product starts with all four calculations on.
            sql = "ALTER TABLE `product_m`";
            sql += " ADD COLUMN `boru_saleauto` TINYINT(1) NOT NULL DEFAULT '1' COMMENT '(볼)매출가자동계산여부(0:계산안함,1:계산)',";
            sql += " ADD COLUMN `boru_buyauto`  TINYINT(1) NOT NULL DEFAULT '1' COMMENT '(볼)매입가자동계산여부(0:계산안함,1:계산)',";
            sql += " ADD COLUMN `box_saleauto`  TINYINT(1) NOT NULL DEFAULT '1' COMMENT '(박스)매출가자동계산여부(0:계산안함,1:계산)',";
            sql += " ADD COLUMN `box_buyauto`   TINYINT(1) NOT NULL DEFAULT '1' COMMENT '(박스)매입가자동계산여부(0:계산안함,1:계산)'";
            m_db.ExecuteNonQuery(sql);

            return true;
        }

        /// <summary>
        /// CMS자동수집
        /// </summary>
        private bool Patch_v58()
        {
            string sql = string.Empty;

            // autoyn and automsg are added together. autoyn 0 means automatic collection is
            // possible and 1 means it is not, so by default every existing bankbook row is
            // collectable with an empty reason.
            sql = "ALTER TABLE `bankbook`";
            sql += " ADD COLUMN `autoyn` TINYINT(1) NOT NULL DEFAULT '0' COMMENT 'CMS자동수집(자동수집불가여부) - 0:가능, 1:불가',";
            sql += " ADD COLUMN `automsg` VARCHAR(200) NOT NULL DEFAULT '' COMMENT 'CMS자동수집불가사유'";
            m_db.ExecuteNonQuery(sql);
            return true;
        }

        /// <summary>
        ///  1.29  '매출전표 %단가적용치 컬럼 추가' 기능 수정
        /// </summary>
        private bool Patch_v59()
        {
            string sql = string.Empty;             
            // percentprice is DOUBLE with default 0, so every existing sale_d line reads 0 until a
            // value is written.
            sql = "ALTER TABLE `sale_d`ADD COLUMN `percentprice` DOUBLE NOT NULL DEFAULT '0' COMMENT '%단가적용치'";
            m_db.ExecuteNonQuery(sql);
            return true;
        }       
    }
}
