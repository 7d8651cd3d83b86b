/*
 * Holds the schema migration steps for schema versions 95 to 116 of the partial AppDbPatch class.
 * Each Patch_vN method sends MySQL DDL and seed statements through m_db and returns true. The
 * steps run strictly in sequence, and several later statements need an earlier one to have run
 * first, such as adding a column before filling it or inserting a category before its entries.
 * OrderDevPatch is separate from this numbering: it applies an add-on patch only when a config
 * flag is set, and it records its progress in a config value.
 */
using System;
using System.Data;
using System.Windows;


namespace J3Main
{
    /// <summary>
    /// 데이터베이스 패치 선언
    /// </summary>
    partial class AppDbPatch
    {
        /// <summary>
        /// 계정과목 범위 추가
        /// </summary>
        private bool Patch_v95()
        {
            string sql = string.Empty;

            // 계정과목 범위 추가
            sql = "ALTER TABLE accounts DROP FOREIGN KEY fk_accounts__sum_code";
            // The old self-referencing key is dropped first because MySQL cannot alter a foreign
            // key in place, and re-adding the constraint under the same name on the next line
            // fails while the old one still exists.
            m_db.ExecuteNonQuery(sql);
            // sum_code points at another row's code in the same accounts table. With cascading,
            // renaming a code rewrites the sum_code of its child rows, and deleting an account
            // deletes every row summing into it, level by level down the chain.
            sql = "ALTER TABLE accounts ADD CONSTRAINT fk_accounts__sum_code FOREIGN KEY(sum_code) REFERENCES accounts(code) On Update Cascade On Delete Cascade; ";
            m_db.ExecuteNonQuery(sql);

            // 계정과목범위 칼럼추가
            sql = "ALTER TABLE `account_category` ADD COLUMN `start_range` VARCHAR(5) NULL DEFAULT NULL COMMENT '시작범위'";
            // The two range columns must exist before the UPDATE statements below run. Bounds are
            // stored as VARCHAR(5), so comparisons are textual. Because every bound here has five
            // digits, text order matches numeric order; for example, '14500' sorts before '16300'.
            m_db.ExecuteNonQuery(sql);
            sql = "ALTER TABLE `account_category` ADD COLUMN `end_range` VARCHAR(5) NULL DEFAULT NULL COMMENT '종료범위'";
            m_db.ExecuteNonQuery(sql);

            // 자산개별 계정코드 범위 업데이트
            m_db.ExecuteNonQuery("UPDATE account_category SET start_range = '10100', end_range = '25000' WHERE code = '100'");
            // The ranges nest by category code. Category '111' (10100–14500) lies inside '110'
            // (10100–16300), which lies inside '100' (10100–25000).
            m_db.ExecuteNonQuery("UPDATE account_category SET start_range = '10100', end_range = '16300' WHERE code = '110'");
            m_db.ExecuteNonQuery("UPDATE account_category SET start_range = '10100', end_range = '14500' WHERE code = '111'");
            m_db.ExecuteNonQuery("UPDATE account_category SET start_range = '14600', end_range = '17500' WHERE code = '112'");
            m_db.ExecuteNonQuery("UPDATE account_category SET start_range = '17600', end_range = '25000' WHERE code = '120'");
            m_db.ExecuteNonQuery("UPDATE account_category SET start_range = '17600', end_range = '20000' WHERE code = '121'");
            m_db.ExecuteNonQuery("UPDATE account_category SET start_range = '20100', end_range = '23000' WHERE code = '122'");
            m_db.ExecuteNonQuery("UPDATE account_category SET start_range = '23100', end_range = '25000' WHERE code = '123'");
            // Sibling ranges are not exclusive. Category '124' gets the same bounds as '121', so a
            // code such as 18000 falls in both.
            m_db.ExecuteNonQuery("UPDATE account_category SET start_range = '17600', end_range = '20000' WHERE code = '124'");

            // 부채개별 계정코드 범위 업데이트
            m_db.ExecuteNonQuery("UPDATE account_category SET start_range = '25100', end_range = '33000' WHERE code = '200'");
            m_db.ExecuteNonQuery("UPDATE account_category SET start_range = '25100', end_range = '29000' WHERE code = '210'");
            m_db.ExecuteNonQuery("UPDATE account_category SET start_range = '29100', end_range = '33000' WHERE code = '220'");

            // 자본개별 계정코드 범위 업데이트
            m_db.ExecuteNonQuery("UPDATE account_category SET start_range = '33100', end_range = '39900' WHERE code = '300'");
            m_db.ExecuteNonQuery("UPDATE account_category SET start_range = '33100', end_range = '39900' WHERE code = '310'");
            m_db.ExecuteNonQuery("UPDATE account_category SET start_range = '34100', end_range = '35000' WHERE code = '320'");
            m_db.ExecuteNonQuery("UPDATE account_category SET start_range = '35100', end_range = '38000' WHERE code = '330'");
            m_db.ExecuteNonQuery("UPDATE account_category SET start_range = '38100', end_range = '39900' WHERE code = '340'");
            m_db.ExecuteNonQuery("UPDATE account_category SET start_range = '38100', end_range = '39900' WHERE code = '350'");

            // 수익개별 계정코드 범위 업데이트
            m_db.ExecuteNonQuery("UPDATE account_category SET start_range = '40100', end_range = '99900' WHERE code = '400'");
            m_db.ExecuteNonQuery("UPDATE account_category SET start_range = '40100', end_range = '42000' WHERE code = '410'");
            m_db.ExecuteNonQuery("UPDATE account_category SET start_range = '45100', end_range = '47000' WHERE code = '420'");
            // The parent range of '400' (40100–99900) is wider than the union of its children. A
            // code such as 43000 lies in '400' but in no child from '410' to '460'.
            m_db.ExecuteNonQuery("UPDATE account_category SET start_range = '80100', end_range = '90000' WHERE code = '430'");
            m_db.ExecuteNonQuery("UPDATE account_category SET start_range = '90100', end_range = '93000' WHERE code = '440'");
            m_db.ExecuteNonQuery("UPDATE account_category SET start_range = '93100', end_range = '96000' WHERE code = '450'");
            m_db.ExecuteNonQuery("UPDATE account_category SET start_range = '99800', end_range = '99900' WHERE code = '460'");

            // 비용개별 계정코드 범위 업데이트
            m_db.ExecuteNonQuery("UPDATE account_category SET start_range = '50000', end_range = '60000' WHERE code = '500'");
            // All four expense categories '500' to '530' receive identical bounds 50000–60000, so
            // the range alone cannot tell the children apart.
            m_db.ExecuteNonQuery("UPDATE account_category SET start_range = '50000', end_range = '60000' WHERE code = '510'");
            m_db.ExecuteNonQuery("UPDATE account_category SET start_range = '50000', end_range = '60000' WHERE code = '520'");
            m_db.ExecuteNonQuery("UPDATE account_category SET start_range = '50000', end_range = '60000' WHERE code = '530'");


            // The column is nullable with no default, so existing sale_tax_m rows read NULL rather
            // than any of the 0/1/2 values listed in its comment.
            sql = "ALTER TABLE `sale_tax_m` ADD COLUMN `immd_vattype` TINYINT(4) NULL DEFAULT NULL COMMENT '(임의계산서)부가세구분[CAT:1]{0:안함, 1:포함, 2:별도}'";
            m_db.ExecuteNonQuery(sql);

            return true;
        }
        /// <summary>
        /// 거래처 결제방법 추가, 부가세구분 추가, 통장 거래기록위치 추가
        /// </summary>
        private bool Patch_v96()
        {
            string sql = string.Empty;

            // 결제방법 추가
            sql = "ALTER TABLE `customers` ADD COLUMN `dealtype` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '결제방법(0:미지정, 1:현금, 2:카드, 3:통장, 4:어음)'";
            // Because the column is NOT NULL DEFAULT '0', every existing customer is filled with
            // 0, the unassigned value in the column comment.
            m_db.ExecuteNonQuery(sql);
            sql = "ALTER TABLE `buy_tax_m` ADD COLUMN `immd_vattype` TINYINT(4) NULL DEFAULT NULL COMMENT '(임의계산서)부가세구분[CAT:1]{0:안함, 1:포함, 2:별도}'";
            // This gives buy_tax_m the same immd_vattype definition that Patch_v95 gave
            // sale_tax_m.
            m_db.ExecuteNonQuery(sql);

            sql = "ALTER TABLE `bank_log` ADD COLUMN `position` VARCHAR(40) NOT NULL DEFAULT '' COMMENT '위치'";
            m_db.ExecuteNonQuery(sql);

            return true;
        }
        /// <summary>
        /// 수발주 주문 유형 추가
        /// </summary>
        private bool Patch_v97()
        {
            string sql = string.Empty;

            // 주문유형 추가
            sql = "ALTER TABLE `sale_ord_m` ADD COLUMN `route_online` INT NULL DEFAULT NULL COMMENT '온라인주문유형{0:온라인수발주, 1:스마트발주, 2:발주퀵(웹), 3:발주퀵(앱)}'";
            // The column is nullable with no default, so orders that existed before this patch
            // read NULL, which is kept distinct from type 0.
            m_db.ExecuteNonQuery(sql);

            return true;
        }
        /// <summary>
        /// 홈텍스 거래처 매핑 테이블 추가
        /// </summary>
        private bool Patch_v98()
        {
            string sql = string.Empty;

            sql = "";
            // This assignment replaces the empty string set on the line above, and the CREATE
            // statement is then built by appending fragments.
            sql = "CREATE TABLE `customers_h_sync2` (";
            sql += " `midx` INT(11) NOT NULL AUTO_INCREMENT COMMENT '순번',";
            sql += " `ccode` INT(11) NOT NULL DEFAULT '0' COMMENT '업체코드',";
            sql += " `custname` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '상호명' COLLATE 'utf8_general_ci',";
            sql += " `comp_sn` VARCHAR(14) NOT NULL DEFAULT '' COMMENT '사업자번호' COLLATE 'utf8_general_ci',";
            sql += " PRIMARY KEY (`midx`) USING BTREE,";
            sql += " INDEX `ccode` (`ccode`) USING BTREE,";
            sql += " INDEX `custname` (`custname`) USING BTREE,";
            sql += " INDEX `copm_sn` (`comp_sn`) USING BTREE,";
            // With cascading on ccode, deleting or renumbering a customer deletes or renumbers its
            // mapping rows as well.
            sql += " CONSTRAINT `fk_customers_h_sync2__ccode` FOREIGN KEY (`ccode`) REFERENCES `customers` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
            sql += " ) ENGINE=InnoDB CHARSET=utf8 COMMENT='홈텍스 거래처 매핑'";
            // This patch executes through GVar.Db, while the neighbouring patches use m_db.
            GVar.Db.ExecuteNonQuery(sql);           

            return true;
        }

        /// <summary>
        /// 전표내역 인쇄횟수 컬럼 추가
        /// </summary>
        private bool Patch_v99()
        {
            string sql = string.Empty;

            // 판매전표 출고인쇄 횟수
            sql = "ALTER TABLE `sale_d` ADD COLUMN `office_copy_count` INT(11) NOT NULL DEFAULT '0' COMMENT '사업장입고횟수'";
            // The counter starts at 0 for every existing sale_d row.
            m_db.ExecuteNonQuery(sql);

            // 구매전표 입고인쇄 횟수
            sql = "ALTER TABLE `buy_d` ADD COLUMN `office_copy_count` INT(11) NOT NULL DEFAULT '0' COMMENT '사업장출고횟수'";
            // The matching counter for buy_d also starts at 0 for existing rows.
            m_db.ExecuteNonQuery(sql);

            return true;
        }

        /// <summary>
        /// 출력형태 부가세칸 길이 및 전표내역 규격명 추가
        /// </summary>
        private bool Patch_v100()
        {
            string sql = string.Empty;

            // 출력형태 부가세칸 길이
            sql = "ALTER TABLE `receipt_d`";
            // A single ALTER carries two ADD COLUMN clauses. The trailing comma here joins them,
            // and the tab characters are only whitespace.
            sql += "\tADD COLUMN `vat_lenght` INT(11) NOT NULL DEFAULT '0' COMMENT '부가세칸 길이',";
            sql += "\tADD COLUMN `vat_printyn` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '부가세 인쇄여부'";
            m_db.ExecuteNonQuery(sql);

            // 전표내역 규격명
            sql = "ALTER TABLE `sale_log` ADD COLUMN `pnorm` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '상품규격'";
            m_db.ExecuteNonQuery(sql);
            // The same pnorm definition is applied to both sale_log and buy_log, so both logs can
            // carry the product spec text.
            sql = "ALTER TABLE `buy_log` ADD COLUMN `pnorm` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '상품규격'";
            m_db.ExecuteNonQuery(sql);

            return true;
        }

        /// <summary>
        /// 발주 주문서 발송일자 컬럼추가
        /// </summary>
        private bool Patch_v101()
        {
            string sql;

            // 발주 주문서 발송일자 컬럼추가
            m_db.AddColumn(false, "buy_ord_m", "email_send_date", "DATETIME", true, "NULL", "최근 메일전송일");

            // 회계 세무구분
            m_db.ExecuteNonQuery("INSERT INTO `code_dict_category` (`code`, `name`) VALUES (30, '회계 세무구분')");
            // Category 30 is inserted just above, before any of its entries. The entry codes are
            // grouped: 0 is unspecified, 11–19 are sales kinds, 21–29 are purchase kinds, 31–36
            // are cash and zero-rated kinds, and 41 is card other.
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES (30, 0, '미지정')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES (30, 11, '과세매출')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES (30, 12, '영세매출')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES (30, 13, '면세매출')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES (30, 14, '건별매출')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES (30, 15, '종합매출')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES (30, 16, '수출')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES (30, 17, '카드매출')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES (30, 18, '매출카드매출')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES (30, 19, '면세건별')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES (30, 21, '과세매입')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES (30, 22, '영세매입')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES (30, 23, '면세매입')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES (30, 24, '매입불공제')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES (30, 25, '수입')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES (30, 26, '의제매입세액등')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES (30, 27, '카드매입')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES (30, 28, '현금영수증매입')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES (30, 29, '과세매입 매입자발행세금계산서분')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES (30, 31, '현금과세')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES (30, 32, '현금면세')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES (30, 33, '과세매출 매입자발행세금계산서분')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES (30, 34, '카드영세')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES (30, 35, '현금영세')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES (30, 36, '기타영세')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES (30, 41, '카드기타')");

            // The column defaults to 0, which matches the code-30 entry 0 inserted above. Existing
            // ledger detail rows therefore resolve to that entry.
            sql = "ALTER TABLE `accountbook_d`";
            sql += " ADD COLUMN `taxclassification` INT(11) NOT NULL DEFAULT '0' COMMENT '세무구분'";
            m_db.ExecuteNonQuery(sql);

            return true;
        }

        /// <summary>
        /// 전자세금계산서 발행횟수 체크
        /// </summary>
        private bool Patch_v102()
        {
            string sql = string.Empty;

            sql = "ALTER TABLE `sale_tax_m`";
            // The column is nullable but has a default of 0, so rows inserted without a value get
            // 0 and only an explicit NULL yields NULL.
            sql += " ADD COLUMN `etax_inner` TINYINT(4) NULL DEFAULT '0' COMMENT '전자세금계산서 발행 시 생성되는 내부발행건'";
            m_db.ExecuteNonQuery(sql);

            return true;
        }

        /// <summary>
        /// 반품건 폐기 시 숨김여부
        /// </summary>
        private bool Patch_v103()
        {
            string sql = string.Empty;

            // 판매전표 숨김여부
            sql = "ALTER TABLE `sale_d`";
            // Existing sale_d rows take the default 0. The same column is then added to buy_d with
            // the same definition.
            sql += " ADD COLUMN `viewreturnslip` TINYINT(1) NULL DEFAULT '0' COMMENT '반품건 폐기 시 숨김여부'";
            m_db.ExecuteNonQuery(sql);

            // 구매전표 숨김여부
            sql = "ALTER TABLE `buy_d`";
            sql += " ADD COLUMN `viewreturnslip` TINYINT(1) NULL DEFAULT '0' COMMENT '반품건 폐기 시 숨김여부'";
            m_db.ExecuteNonQuery(sql);

            return true;
        }
        /// <summary>
        /// 입금내역 거래처 성능 개선
        /// </summary>
        private bool Patch_v104()
        {
            string sql = string.Empty;

            // Appending to the empty string has the same effect as a plain assignment here.
            sql += "ALTER TABLE `bank_log` ADD INDEX `idx_bank_log__linkcode` (`linkcode`);";
            // This index on bank_log.linkcode is sent through ExecuteNonQuerySilent, unlike most
            // statements in the neighbouring patches.
            m_db.ExecuteNonQuerySilent(sql);

            return true;
        }

        /// <summary>
        /// 출력화면 결제수단 우선순위 설정 / 상품최대수량설정
        /// </summary>
        private bool Patch_v105()
        {
            string sql = string.Empty;

            // 결제수단 우선순위
            m_db.AddColumn(false, "bankbook", "line", "SMALLINT", false, "999", "정렬우선순위 기본값 : 999, 범위 : 1~999");

            // 상품최대수량
            sql = "ALTER TABLE `product_d`";
            // Existing products get 0 for ordmaxqty.
            sql += " ADD COLUMN `ordmaxqty` DOUBLE NOT NULL DEFAULT '0' COMMENT '최대 주문수량'";
            m_db.ExecuteNonQuery(sql);


            // 입력구분
            sql = "ALTER TABLE `sale_log`";
            // An identical input_type definition is added to sale_log, buy_log and
            // accountbook_log, so entries from all three logs share one set of values.
            sql += " ADD COLUMN `input_type` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '입력 구분{0:미정, 1:기본화면, 10:POS, 20:PDA...}'";
            m_db.ExecuteNonQuery(sql);

            sql = "ALTER TABLE `buy_log`";
            sql += " ADD COLUMN `input_type` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '입력 구분{0:미정, 1:기본화면, 10:POS, 20:PDA...}'";
            m_db.ExecuteNonQuery(sql);

            sql = "ALTER TABLE `accountbook_log`";
            sql += " ADD COLUMN `input_type` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '입력 구분{0:미정, 1:기본화면, 10:POS, 20:PDA...}'";
            m_db.ExecuteNonQuery(sql);

            return true;
        }
        /// <summary>
        /// 재고조정 비고2 및 입출고 쇼핑몰 구분 추가
        /// </summary>
        private bool Patch_v106()
        {
            // 비고2
            m_db.AddColumn(false, "stock_edit", "remarks2", "VARCHAR(100)", false, DB_DEFAULT_EMPTY, "비고2");

            // 쇼핑몰 구분
            string sql = string.Empty;

            // 출고 쇼핑몰 구분
            sql = " ALTER TABLE `sale_d`";
            // Both sale_d and buy_d receive shop_type as INT NOT NULL with a default of 0, so
            // existing rows are filled with 0.
            sql += " ADD COLUMN `shop_type` INT NOT NULL DEFAULT '0' COMMENT '쇼핑몰 구분' ";
            m_db.ExecuteNonQuery(sql);

            // 입고 쇼핑몰 구분
            sql = " ALTER TABLE `buy_d`";
            sql += " ADD COLUMN `shop_type` INT NOT NULL DEFAULT '0' COMMENT '쇼핑몰 구분' ";
            m_db.ExecuteNonQuery(sql);

            return true;
        }
        /// <summary>
        /// 출력형태 설정잠금 구분
        /// </summary>
        private bool Patch_v107()
        {
            // 출력형태 설정잠금 구분
            m_db.AddColumn(false, "receipt_custom", "setting_lock", DB_TYPE_TINYINT1, false, "0", "설정잠금{0:미잠금 1:잠금}");

            string sql = string.Empty;

            // 판매 세금계산서 쇼핑몰 주문건 여부
            sql = " ALTER TABLE `sale_tax_m`";
            // The same shop_yn definition is added to sale_tax_m here and to buy_tax_m next, with
            // existing rows set to 0.
            sql += " ADD COLUMN `shop_yn` TINYINT(1) NOT NULL DEFAULT '0' COMMENT '쇼핑몰주문건여부{0:일반, 1:쇼핑몰주문건}'";
            m_db.ExecuteNonQuery(sql);

            // 구매 세금계산서 쇼핑몰 주문건 여부
            sql = " ALTER TABLE `buy_tax_m`";
            sql += " ADD COLUMN `shop_yn` TINYINT(1) NOT NULL DEFAULT '0' COMMENT '쇼핑몰주문건여부{0:일반, 1:쇼핑몰주문건}'";
            m_db.ExecuteNonQuery(sql);

            // 통장 내역 cmscode 컬럼 추가
            sql = " ALTER TABLE `bank_log`";
            // Existing bank_log rows receive an empty cmscode through the default.
            sql += " ADD COLUMN `cmscode` VARCHAR(20) NOT NULL DEFAULT '' COMMENT 'CMS 코드'";
            m_db.ExecuteNonQuery(sql);
            return true;
        }
        /// <summary>
        /// 거래처상담 선행
        /// </summary>
        private bool Patch_v108()
        {
            string sql = string.Empty;
            sql += "ALTER TABLE `constrt` ";
            // MODIFY COLUMN replaces the whole column definition, so the type, nullability and
            // comment are all restated here.
            sql += "MODIFY COLUMN `remarks` TEXT NOT NULL COMMENT '비고'";
            m_db.ExecuteNonQuery(sql);

            return true;
        }

        /// <summary>
        /// 출력형태 거래일시 칸 추가 및 코드 숨김여부 추가
        /// </summary>
        private bool Patch_v109()
        {
            // [Global 값 설정][S] - 출력형태 설정
            m_db.ExecuteNonQuery("INSERT INTO `receipt_base` (`code`, `rep_name`, `rep_alias`, `rep_col`, `rep_type`, `data_type`, `data_created`) VALUES (37, '거래일시', '*거래일시:', '', 2, 0, NOW())");
            // [Global 값 설정][E] - 출력형태 설정

            string sql = string.Empty;

            // The hidden column is added to both code_dictionary and code_dictionary_translation,
            // each with a default of 0 for existing rows.
            sql = " ALTER TABLE `code_dictionary`";
            sql += " ADD COLUMN `hidden` TINYINT(1) NOT NULL DEFAULT '0' COMMENT '숨김여부'";
            m_db.ExecuteNonQuery(sql);

            sql = " ALTER TABLE `code_dictionary_translation`";
            sql += " ADD COLUMN `hidden` TINYINT(1) NOT NULL DEFAULT '0' COMMENT '숨김여부'";
            m_db.ExecuteNonQuery(sql);

            return true;
        }

        /// <summary>
        /// 소비자영수증 전화번호 칸 추가
        /// </summary>
        private bool Patch_v110()
        {
            // [Global 값 설정][S] - 출력형태 설정
            // 소비자영수증 전화번호 칸 추가

            m_db.ExecuteNonQuery("INSERT INTO `receipt_base` (`code`, `rep_name`, `rep_alias`, `rep_col`, `rep_type`, `data_type`, `data_created`) VALUES (38, '공급받는자 휴대전화', '*휴대전화:', 'c_hpno', 0, 0, NOW())");
            // [Global 값 설정][E] - 출력형태 설정

            return true;
        }

        /// <summary>
        /// 재고 이동 시 변경 로그
        /// </summary>
        private bool Patch_v111()
        {
            // stock_move_log
            string sql = string.Empty;

            // The primary key is (logno, part), with logno auto-incremented as its first column.
            // The table sets no ENGINE clause, so the server's default engine applies. The slip_
            // columns keep the creation time and creator of the original record, while
            // data_created and data_creator describe the log row itself.
            sql = "CREATE TABLE `stock_move_log` ("
                + "\t`logno` INT(11) NOT NULL AUTO_INCREMENT COMMENT '로그일련번호', "
                + "\t`part` TINYINT(4) NOT NULL COMMENT '로그구분{0:수정전, 1:수정후, 2:삭제}', "
                + "\t`nidx` INT(11) NOT NULL COMMENT '재고이동번호', "
                + "\t`dealdate` DATE NOT NULL COMMENT '이동일자', "
                + "\t`dealnum` VARCHAR(30) NOT NULL DEFAULT '' COMMENT '거래번호' COLLATE 'utf8_general_ci', "
                + "\t`ocode_o` INT(11) NOT NULL COMMENT '출고 사업장코드', "
                + "\t`ocode_i` INT(11) NOT NULL COMMENT '입고 사업장코드', "
                + "\t`scode_o` INT(11) NOT NULL COMMENT '출고 창고코드', "
                + "\t`scode_i` INT(11) NOT NULL COMMENT '입고 창고코드', "
                + "\t`pcode` INT(11) NOT NULL COMMENT '상품코드', "
                + "\t`qty_box` DOUBLE NOT NULL DEFAULT '0' COMMENT '박스수', "
                + "\t`qty_ea` DOUBLE NOT NULL DEFAULT '0' COMMENT '낱개수', "
                + "\t`qty_bowl` DOUBLE NOT NULL DEFAULT '0' COMMENT '볼 수량', "
                + "\t`qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '수량', "
                + "\t`price` DOUBLE NOT NULL DEFAULT '0' COMMENT '단가(원가)', "
                + "\t`remarks` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '비고' COLLATE 'utf8_general_ci', "
                + "\t`pc_mac` VARCHAR(100) NOT NULL DEFAULT '' COMMENT 'MAC주소' COLLATE 'utf8_general_ci', "
                + "\t`pc_ip` VARCHAR(30) NOT NULL DEFAULT '' COMMENT 'IP정보' COLLATE 'utf8_general_ci', "
                + "\t`pc_name` VARCHAR(50) NOT NULL DEFAULT '' COMMENT 'PC명' COLLATE 'utf8_general_ci', "
                + "\t`app_ver` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '버젼정보' COLLATE 'utf8_general_ci', "
                + "\t`app_code` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '0:미정,53:천년경영3CS....', "
                + "\t`data_created` DATETIME NOT NULL COMMENT '자료등록일시', "
                + "\t`data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자', "
                + "\t`slip_data_created` DATETIME NULL DEFAULT NULL COMMENT '원전표의 등록일시', "
                + "\t`slip_data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '원전표의 등록자', "
                + "\tPRIMARY KEY (`logno`, `part`) , "
                + "\tINDEX `idx_stock_move_log__data_created` (`data_created`) "
                + "\t) "
                + "\tCOMMENT='재고 이동 수정 로그' ";
            // A single index on data_created is declared in addition to the key, so lookups by log
            // time can use it.
            m_db.ExecuteNonQuery(sql);

            return true;
        }
        /// <summary>
        /// 계좌별 사용자 지정
        /// </summary>
        private bool Patch_v112()
        {
            string sql = string.Empty;

            // bankbook_x_employees
            sql = "CREATE TABLE `bankbook_x_employees` ("
                + "\t`nidx` INT(11) NOT NULL COMMENT '은행계좌코드', "
                + "\t`ecode` INT(11) NOT NULL COMMENT '사용자코드', "
                + "\t`data_created` DATETIME NOT NULL COMMENT '자료등록일시', "
                + "\t`data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자', "
                + "\tPRIMARY KEY (`nidx`, `ecode`) , "
                + "\tINDEX `bankbook_x_employees__ecode` (`ecode`), "
                + "\tCONSTRAINT `fk_bankbook_x_employees__ecode` FOREIGN KEY (`ecode`) REFERENCES `employees` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,"
                + "\tCONSTRAINT `fk_bankbook_x_employees__nidx` FOREIGN KEY (`nidx`) REFERENCES `bankbook` (`nidx`) ON UPDATE CASCADE ON DELETE CASCADE "
                + "\t) "
                + "\tCOMMENT='계좌별 사용자 지정' ";
            // The composite key (nidx, ecode) allows each account–user pair only once. Because
            // that key leads with nidx, the separate ecode index serves lookups by user. Both
            // foreign keys cascade, so deleting an account or a user removes its pairings.
            m_db.ExecuteNonQuery(sql);

            // origin_slip_type 의 기본값이 없을 경우 alter table 기본값 쿼리 호출
            sql = "SELECT COLUMN_DEFAULT ";
            // INFORMATION_SCHEMA.COLUMNS gives the current default of sale_d.origin_slip_type, so
            // the ALTER below runs only when it is needed.
            sql += " FROM INFORMATION_SCHEMA.COLUMNS ";
            // The lookup is limited to the sale_d table of the current database.
            sql += " WHERE TABLE_SCHEMA = DATABASE() ";
            sql += " AND TABLE_NAME = 'sale_d' ";
            sql += " AND COLUMN_NAME = 'origin_slip_type'";
            // GetDataRow fetches the single matching row, and its COLUMN_DEFAULT field drives the
            // decision.
            var dr = m_db.GetDataRow(sql);
            // The null check covers the case where no row comes back. The ALTER runs only when the
            // column is found and its reported default is DBNull, meaning no default value is
            // defined.
            if(dr != null && dr["COLUMN_DEFAULT"] == DBNull.Value)
            {
                // VARCHAR(2) fits the two-digit codes in the column comment, such as 22, and the
                // empty default applies to later inserts that omit the column.
                sql = "ALTER TABLE `sale_d` MODIFY COLUMN `origin_slip_type` VARCHAR(2) NOT NULL DEFAULT '' COMMENT '폐기 원 전표구분[CAT:23]{0:일반, 10:반품, 11:폐기, 20:덤, 21:증정, 22:샘플}'";
                m_db.ExecuteNonQuery(sql);
            }

            // 상품유형 순서 정렬(제주프로에서만 사용)
            if (GVar.ConfigDB.AddonJejoPro)
            {
                // The sort column is added only when GVar.ConfigDB.AddonJejoPro is set, and it is
                // sent through the Silent variant.
                sql = " ALTER TABLE `product_type` ADD COLUMN `sort` smallint NOT NULL DEFAULT '0' COMMENT '정렬순서'";
                m_db.ExecuteNonQuerySilent(sql);
            }
            return true;
        }
        /// <summary>
        /// 상품비고 추가
        /// </summary>
        private bool Patch_v113()
        {
            // The note column is passed as a nullable TEXT column with NULL as its default.
            m_db.AddColumn(false, "product_m", "note", "TEXT", true, "NULL", "긴글비고");
            return true;
        }
        /// <summary>
        /// 입금/지급 내역에 입금자 명 컬럼 추가
        /// </summary>
        private bool Patch_v114()
        {
            // receive and payment get the same depositor_name definition, with DB_DEFAULT_EMPTY as
            // the default.
            m_db.AddColumn(false, "receive", "depositor_name", "VARCHAR(50)", false, DB_DEFAULT_EMPTY, "입금자명(의뢰인/수취인)");
            m_db.AddColumn(false, "payment", "depositor_name", "VARCHAR(50)", false, DB_DEFAULT_EMPTY, "입금자명(의뢰인/수취인)");
            return true;
        }

        /// <summary>
        /// The add-on patch chain is gated by GVar.ConfigDB.AddonSionsa8904. When the flag is off,
        /// nothing runs and no config value is read.
        /// </summary>
        private void OrderDevPatch()
        {
            // The flag is checked on every call, so enabling it later lets the add-on patch run on
            // the next call.
            if (GVar.ConfigDB.AddonSionsa8904)
            {
                BrimenoDB_Main();
            }
        }

        #region [ renvilin ]
        /// <summary>
        /// The add-on version lives in config under its own key, separate from the numbered
        /// Patch_vN sequence.
        /// </summary>
        private void BrimenoDB_Main()
        {
            // A missing key yields "0" and therefore version 0. A stored value that is not an
            // integer makes int.Parse throw FormatException.
            int nCurVer = int.Parse(GVar.ConfigDB.GetValue("시온산업DB_VER", "0"));
            // Versions 1 and above are already applied; only 0 or a negative value falls through
            // to BrimenoDB_Det.
            if (nCurVer == 1) { return; }
            if (nCurVer > 1) { return; }

            // Trace for a stored value of "0": BrimenoDB_Det(0) adds the employees column, returns
            // true, and the key is then set to "1". The next call returns early at the check
            // above.
            if (BrimenoDB_Det(nCurVer))
            {
                // In the shown code BrimenoDB_Det always returns true, so the version is written
                // as 1 right after the attempt.
                GVar.ConfigDB.SetValue("시온산업DB_VER", 1.ToString());
            }
        }
        /// <summary>
        /// The method takes the stored version and applies each step newer than it. Only one step
        /// exists, guarded by the version being below 1.
        /// </summary>
        private bool BrimenoDB_Det(int _iCur_Ver)
        {
            if (_iCur_Ver < 1)
            {
                string sql;
                sql = " ALTER TABLE `employees`";
                sql += " ADD COLUMN `price_info_limit` TINYINT(1) NOT NULL DEFAULT '0'  COMMENT '단가정보제한여부'";
                // The price_info_limit column is added through the Silent variant, and existing
                // employees get 0.
                m_db.ExecuteNonQuerySilent(sql);
            }


            // True is returned whether or not the step above ran.
            return true;
        }
        #endregion

        /// <summary>
        /// 전자세금계산서 및 상품별 사용 창고 pack 추가대응
        /// </summary>
        private bool Patch_v115()
        {
            string sql = string.Empty;

            // eord_Infinite_stock is added to product_m as DB_TYPE_TINYINT1 with a default of 0.
            m_db.AddColumn(false, "product_m", "eord_Infinite_stock", DB_TYPE_TINYINT1, false, "0", "e수발주 무한재고");
            // The issue_state values listed in its comment run from 0 to 3, and existing
            // sale_tax_m rows get 0.
            m_db.AddColumn(false, "sale_tax_m", "issue_state", "TINYINT(4)", false, "0", "전자세금계산서 발행상태(0:내부발행, 1:전자발행(진행중), 2:전자발행(완료), 3:전자발행(취소))");

            // Each row records one issuing run: its count, its first and last number, the issuing
            // PC and the start time.
            sql  = " CREATE TABLE `sale_tax_log` ( ";
            sql += " \t`midx` INT(11) NOT NULL AUTO_INCREMENT COMMENT '자동번호', ";
            sql += " \t`issue_cnt` INT(11) NOT NULL DEFAULT '0' COMMENT '계산서 발행 건수', ";
            sql += " \t`start_no` INT(11) NOT NULL DEFAULT '0' COMMENT '계산서 발행 시작번호', ";
            sql += " \t`end_no` INT(11) NOT NULL DEFAULT '0' COMMENT '계산서 발행 종료번호', ";
            sql += " \t`pc_mac` VARCHAR(100) NOT NULL DEFAULT '' COMMENT 'MAC주소', ";
            sql += " \t`pc_ip` VARCHAR(30) NOT NULL DEFAULT '' COMMENT 'IP정보', ";
            sql += " \t`pc_name` VARCHAR(50) NOT NULL DEFAULT '' COMMENT 'PC명', ";
            sql += " \t`issue_dttime` DATETIME NOT NULL COMMENT '발행시작일시', ";
            // As a TIMESTAMP with ON UPDATE CURRENT_TIMESTAMP, data_created is set at insert and
            // is also reset by MySQL whenever the row is updated.
            sql += " \t`data_created` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '등록일시', ";
            sql += " \t`data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '발행자', ";
            sql += " \tPRIMARY KEY (`midx`) USING BTREE, ";
            sql += " \tINDEX `idx_tax_log__issue_dttime` (`issue_dttime`), ";
            sql += " \tINDEX `idx_tax_log__data_created` (`data_created`) ";
            sql += " ) ";
            sql += " COMMENT='매출 세금계산서 발행 로그(내부발행)' ";
            // The sale_tax_log table is created through ExecuteNonQuerySilent.
            m_db.ExecuteNonQuerySilent(sql);

            // 상품별 주창고 지정
            sql  = " CREATE TABLE `product_x_storehouse` ( ";
            // The column defaults of 1 for pcode and ocode apply when an insert omits them. scode
            // has no default and must always be given.
            sql += "\t`pcode` INT(11) NOT NULL DEFAULT '1' COMMENT '사업장코드', ";
            sql += "\t`ocode` INT(11) NOT NULL DEFAULT '1' COMMENT '사업장코드', ";
            sql += "\t`scode` INT(11) NOT NULL COMMENT '창고코드', ";
            sql += "\t`data_created` DATETIME NOT NULL COMMENT '자료등록일시', ";
            sql += "\t`data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자', ";
            // The key (pcode, ocode, scode) lets a product have several storehouses per office,
            // but each triple only once. Separate indexes on ocode and scode back those foreign
            // keys, since the key leads with pcode.
            sql += "\tPRIMARY KEY (`pcode`, `ocode`, `scode`), ";
            sql += "\tINDEX `idx_product_x_storehouse__ocode` (`ocode`), ";
            sql += "\tINDEX `idx_product_x_storehouse__scode` (`scode`), ";
            // The foreign keys use ON DELETE RESTRICT, so an office, product or storehouse
            // referenced here cannot be deleted while rows point at it. Renumbering one of them
            // still cascades into this table.
            sql += "\tCONSTRAINT `fk_product_x_storehouse__ocode` FOREIGN KEY (`ocode`) REFERENCES `offices` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT, ";
            sql += "\tCONSTRAINT `fk_product_x_storehouse__pcode` FOREIGN KEY (`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT, ";
            sql += "\tCONSTRAINT `fk_product_x_storehouse__scode` FOREIGN KEY (`scode`) REFERENCES `storehouses` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT ";
            sql += ") ";
            sql += "COMMENT='상품별 주창고 지정'";
            m_db.ExecuteNonQuerySilent(sql);

            // 쇼핑몰완납처리 상태 컬럼 추가
            m_db.AddColumn(false, "sale_ord_d", "shopexport_state", DB_TYPE_TINYINT, false, "0", "쇼핑몰완납처리 상태값");

            // 사용자별 수주sms 알림 여부
            m_db.AddColumn(false, "employees", "newordsmsalert", DB_TYPE_TINYINT1, false, "0", "주문sms알림여부");
            return true;
        }

        /// <summary>
        /// e수발주 견적관련 패치
        /// </summary>
        private bool Patch_v116()
        {
            // CHANGE COLUMN keeps the name remarks and restates the column as VARCHAR(1000) NOT
            // NULL with an empty default.
            m_db.ExecuteNonQuery("ALTER TABLE `estimate_m` CHANGE COLUMN `remarks` `remarks` VARCHAR(1000) NOT NULL DEFAULT '' COMMENT '비고'");

            return true;
        }
    }
}
