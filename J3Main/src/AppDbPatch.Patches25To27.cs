/*
 * Schema upgrade steps for versions 25 through 27, each a private method on AppDbPatch that sends
 * DDL statements one after another through ExecuteNonQuery and then returns true. Version 25
 * widens authority names, adds per-language translation tables, creates master/detail tables for
 * sales and purchase tax invoices plus two name-mapping tables, and adds three image columns to
 * customers. Version 26 adds translation tables for accounts and receipt print items, and version
 * 27 adds a table for custom statement layouts. No method checks the outcome of a statement, so a
 * true return only means every statement ran without throwing. The statements use plain CREATE
 * TABLE and ADD COLUMN, so a step cannot be repeated on a database that already has its tables or
 * columns.
 */
using System.Windows;

namespace J3Main
{
    partial class AppDbPatch
    {
        /// <returns>
        /// false일 경우 이후 Patch를 무조건 수행하지 말아야 함(치명적인 Error 발생)
        /// true일 경우 아래 Patch 계속 수행해도 됨(간단한 Error 무시함)
        /// WPF 메모리에서 일어나는 에러는 어차피 수행 안함, 데이터 처리하는 경우에만 수행할 것 
        /// XML 파일 수정하는 건 윈도우가 이미 떠서 XML 정보 손상되니 수행하면 안됨
        /// </returns>
        private bool Patch_v25()
        {
            // 권한명 길이 확장
            var sql = @" ALTER TABLE `authority_item` CHANGE COLUMN `name` `name` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '권한명'";
            // Widening to VARCHAR(100) matches the name column of authority_item_translation
            // created below, so a base name and a translated name share the same length limit.
            // CHANGE COLUMN replaces the whole column definition, which is why NOT NULL, DEFAULT
            // and COMMENT are restated; leaving any of them out would drop it from the column.
            m_db.ExecuteNonQuery(sql);

            // 코드사전 번역
            sql = @"CREATE TABLE `code_dictionary_translation` (
              `cate_code`    INT          NOT NULL COMMENT '카테고리 코드',
              `code`         TINYINT      NOT NULL COMMENT '코드',
              `lang_code`    VARCHAR(10)  NOT NULL COMMENT '언어코드',
              `name`         VARCHAR(100) NOT NULL COMMENT '코드명',
              PRIMARY KEY (`cate_code`, `code`, `lang_code`),
              INDEX `idx_code_dictionary_translation__lang_code` (`lang_code`)
            ) ENGINE=InnoDB CHARSET=utf8 COMMENT='코드사전 번역'";
            // The key (cate_code, code, lang_code) allows one name per code entry and language:
            // category 11, code 0, language "en" is one row, and a second insert with the same
            // three values is rejected. The separate lang_code index serves queries that load
            // every translation for one language.
            m_db.ExecuteNonQuery(sql);

            // 권한 분류 번역
            sql = @"CREATE TABLE `authority_category_translation` (
              `code`         INT         NOT NULL COMMENT '코드',
              `lang_code`    VARCHAR(10) NOT NULL COMMENT '언어코드',
              `name`         VARCHAR(50) NOT NULL COMMENT '분류명',
              PRIMARY KEY (`code`, `lang_code`),
              INDEX `idx_authority_category_translation__lang_code` (`lang_code`)
            ) ENGINE=InnoDB CHARSET=utf8 COMMENT='권한 분류 번역'";
            // Same layout for authority categories: one row per (code, lang_code), with the
            // translated name limited to 50 characters.
            m_db.ExecuteNonQuery(sql);

            // 권한항목 번역
            sql = @"CREATE TABLE `authority_item_translation` (
              `code`            VARCHAR(50)  NOT NULL COMMENT '코드',
              `lang_code`       VARCHAR(10)  NOT NULL COMMENT '언어코드',
              `name`            VARCHAR(100) NOT NULL COMMENT '권한명',
              PRIMARY KEY (`code`, `lang_code`),
              INDEX `idx_authority_item_translation__lang_code` (`lang_code`)
            ) ENGINE=InnoDB CHARSET=utf8 COMMENT='권한 항목 번역'";
            // Keyed by the authority item's string code plus language; the 100-character name
            // matches the widened authority_item.name.
            m_db.ExecuteNonQuery(sql);

            // 계산서 데이터 베이스 생성

            sql = "";
            // Master table for sales invoices, one row per approval number, because h_appv_no (up
            // to 24 characters) is the primary key. By the column comments, the plain columns
            // describe the receiving party and the _add columns the supplier; the purchase table
            // below swaps these roles. h_recved_yn defaults to 1 here but to 0 in buy_h_tax_m, and
            // h_taxno is nullable and indexed with no foreign key declared.
            sql = 
            @"CREATE TABLE `sale_h_tax_m` (
             `h_appv_no` VARCHAR(24) NOT NULL COMMENT '전자계산서 승인번호',
             `h_tax_type` TINYINT(4) NOT NULL DEFAULT '1' COMMENT '세금계산서구분{0:전자계산서[면세], 1:전자세금계산서[과세]}',
             `h_writedate` DATE NOT NULL COMMENT '작성일자',
             `h_issuedate` DATE NOT NULL COMMENT '발행일자',
             `h_transdate` DATE NOT NULL COMMENT '전송일자',
             `h_comp_name` VARCHAR(70) NOT NULL DEFAULT '' COMMENT '공급받는자 상호',
             `h_ceo_name` VARCHAR(30) NOT NULL DEFAULT '' COMMENT '공급받는자 대표자명',
             `h_comp_sn` VARCHAR(14) NOT NULL DEFAULT '' COMMENT '공급받는자 사업자번호',
             `h_sub_comp_sn` VARCHAR(4) NOT NULL DEFAULT '' COMMENT '공급받는자 종사업장번호',
             `h_addr` VARCHAR(150) NOT NULL DEFAULT '' COMMENT '공급받는자 주소',
             `h_email` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '공급받는자 이메일',
             `h_biz_status` VARCHAR(40) NOT NULL DEFAULT '' COMMENT '공급받는자 업태',
             `h_biz_item` VARCHAR(40) NOT NULL DEFAULT '' COMMENT '공급받는자 종목',
             `h_comp_name_add` VARCHAR(70) NOT NULL DEFAULT '' COMMENT '공급자 상호',
             `h_ceo_name_add` VARCHAR(30) NOT NULL DEFAULT '' COMMENT '공급자 대표자명',
             `h_comp_sn_add` VARCHAR(14) NOT NULL DEFAULT '' COMMENT '공급자 사업자번호',
             `h_sub_comp_sn_add` VARCHAR(4) NOT NULL DEFAULT '' COMMENT '공급자 종사업장번호',
             `h_addr_add` VARCHAR(150) NOT NULL DEFAULT '' COMMENT '공급자 주소',
             `h_email_add` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '공급자 이메일',
             `h_biz_status_add` VARCHAR(40) NOT NULL DEFAULT '' COMMENT '공급자 업태',
             `h_biz_item_add` VARCHAR(40) NOT NULL DEFAULT '' COMMENT '공급자 종목',
             `h_clsnm` VARCHAR(10) NOT NULL DEFAULT '' COMMENT '세금계산서 종류(일반, 수정)',
             `h_kndnm` VARCHAR(10) NOT NULL DEFAULT '' COMMENT '일반인지수정인지여부(일반, 일반(수정))',
             `h_kind` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '수정세금계산서 여부(0:일반, 1:수정)',
             `h_appv_no_t` VARCHAR(24) NOT NULL DEFAULT '' COMMENT '당초세금계산서 승인번호',
             `h_isntype` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '발급유형(ASP등등)',
             `h_recved_yn` TINYINT(4) NOT NULL DEFAULT '1' COMMENT '입금여부[CAT:11]{0:청구, 1:영수}',
             `h_pname` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '대표 상품명',
             `h_sup_amt` DOUBLE NOT NULL DEFAULT '0' COMMENT '공급가액 합계',
             `h_vat` DOUBLE NOT NULL DEFAULT '0' COMMENT '부가세 합계',
             `h_tot_amt` DOUBLE NOT NULL DEFAULT '0' COMMENT '합계금액',
             `h_remarks` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '비고',
             `h_changereason` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '수정사유',
             `h_taxno` INT(11) NULL DEFAULT NULL COMMENT '세금계산서 번호',
             `data_created` DATETIME NOT NULL COMMENT '자료등록일시',
             `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',
             `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',
             `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',
             PRIMARY KEY (`h_appv_no`),
             INDEX `idx_sale_h_tax_m__h_tax_type` (`h_tax_type`),
             INDEX `idx_sale_h_tax_m__h_writedate` (`h_writedate`),
             INDEX `idx_sale_h_tax_m__h_issuedate` (`h_issuedate`),
             INDEX `idx_sale_h_tax_m__h_transdate` (`h_transdate`),
             INDEX `idx_sale_h_tax_m__h_kind` (`h_kind`),
             INDEX `fk_sale_h_tax_m_h_taxno` (`h_taxno`)
             ) ENGINE=InnoDB CHARSET=utf8 COMMENT='[국세청 홈텍스]매출 계산서 마스터'";

            // Runs through GVar.Db instead of the m_db field used by the earlier statements; the
            // next five CREATE TABLE statements go the same way.
            GVar.Db.ExecuteNonQuery(sql);

            sql = "";
            // Detail lines of a sales invoice, keyed by (h_appv_no, seq), so seq only has to be
            // unique within one invoice. The foreign key needs sale_h_tax_m to exist, which is why
            // the master is created first. ON DELETE CASCADE removes all lines when their master
            // row is deleted, and ON UPDATE CASCADE carries a changed approval number down to the
            // lines.
            sql = @"CREATE TABLE `sale_h_tax_d` (
             `h_appv_no` VARCHAR(24) NOT NULL COMMENT '전자계산서 승인번호',
             `seq` INT(11) NOT NULL DEFAULT '0' COMMENT '순번',
             `dealdate` DATE NULL DEFAULT NULL COMMENT '거래일자',
             `pname` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '상품명',
             `qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '수량',
             `price` DOUBLE NOT NULL DEFAULT '0' COMMENT '단가',
             `sup_amt` DOUBLE NOT NULL DEFAULT '0' COMMENT '공급가액',
             `vat` DOUBLE NOT NULL DEFAULT '0' COMMENT '부가세',
             `remarks` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '비고',
             `data_created` DATETIME NOT NULL COMMENT '자료등록일시',
             `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',
             `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',
             `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',
             PRIMARY KEY (`h_appv_no`, `seq`),
             CONSTRAINT `fk_sale_h_tax_d__h_appv_no` FOREIGN KEY (`h_appv_no`) REFERENCES `sale_h_tax_m` (`h_appv_no`) ON UPDATE CASCADE ON DELETE CASCADE
             ) ENGINE=InnoDB CHARSET=utf8 COMMENT='[국세청 홈텍스]매출 계산서 디테일'";

            GVar.Db.ExecuteNonQuery(sql);

            sql = "";
            // Purchase counterpart of sale_h_tax_m with the same columns, indexes and key. Here
            // the plain columns describe the supplier and the _add columns the receiving party,
            // and h_recved_yn defaults to 0.
            sql = @"CREATE TABLE `buy_h_tax_m` (
             `h_appv_no` VARCHAR(24) NOT NULL COMMENT '전자계산서 승인번호',
             `h_tax_type` TINYINT(4) NOT NULL DEFAULT '1' COMMENT '세금계산서구분{0:전자계산서[면세], 1:전자세금계산서[과세]}',
             `h_writedate` DATE NOT NULL COMMENT '작성일자',
             `h_issuedate` DATE NOT NULL COMMENT '발행일자',
             `h_transdate` DATE NOT NULL COMMENT '전송일자',
             `h_comp_name` VARCHAR(70) NOT NULL DEFAULT '' COMMENT '공급자 상호',
             `h_ceo_name` VARCHAR(30) NOT NULL DEFAULT '' COMMENT '공급자 대표자명',
             `h_comp_sn` VARCHAR(14) NOT NULL DEFAULT '' COMMENT '공급자 사업자번호',
             `h_sub_comp_sn` VARCHAR(4) NOT NULL DEFAULT '' COMMENT '공급자 종사업장번호',
             `h_addr` VARCHAR(150) NOT NULL DEFAULT '' COMMENT '공급자 주소',
             `h_email` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '공급자 이메일',
             `h_biz_status` VARCHAR(40) NOT NULL DEFAULT '' COMMENT '공급자 업태',
             `h_biz_item` VARCHAR(40) NOT NULL DEFAULT '' COMMENT '공급자 종목',
             `h_comp_name_add` VARCHAR(70) NOT NULL DEFAULT '' COMMENT '공급받는자 상호',
             `h_ceo_name_add` VARCHAR(30) NOT NULL DEFAULT '' COMMENT '공급받는자 대표자명',
             `h_comp_sn_add` VARCHAR(14) NOT NULL DEFAULT '' COMMENT '공급받는자 사업자번호',
             `h_sub_comp_sn_add` VARCHAR(4) NOT NULL DEFAULT '' COMMENT '공급받는자 종사업장번호',
             `h_addr_add` VARCHAR(150) NOT NULL DEFAULT '' COMMENT '공급받는자 주소',
             `h_email_add` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '공급받는자 이메일',
             `h_biz_status_add` VARCHAR(40) NOT NULL DEFAULT '' COMMENT '공급받는자 업태',
             `h_biz_item_add` VARCHAR(40) NOT NULL DEFAULT '' COMMENT '공급받는자 종목',
             `h_clsnm` VARCHAR(10) NOT NULL DEFAULT '' COMMENT '세금계산서 종류(일반, 수정)',
             `h_kndnm` VARCHAR(10) NOT NULL DEFAULT '' COMMENT '일반인지수정인지여부(일반, 일반(수정))',
             `h_kind` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '수정세금계산서 여부(0:일반, 1:수정)',
             `h_appv_no_t` VARCHAR(24) NOT NULL DEFAULT '' COMMENT '당초세금계산서 승인번호',
             `h_isntype` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '발급유형(ASP등등)',
             `h_recved_yn` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '입금여부[CAT:11]{0:청구, 1:영수}',
             `h_pname` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '대표 상품명',
             `h_sup_amt` DOUBLE NOT NULL DEFAULT '0' COMMENT '공급가액 합계',
             `h_vat` DOUBLE NOT NULL DEFAULT '0' COMMENT '부가세 합계',
             `h_tot_amt` DOUBLE NOT NULL DEFAULT '0' COMMENT '합계금액',
             `h_remarks` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '비고',
             `h_changereason` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '수정사유',
             `h_taxno` INT(11) NULL DEFAULT NULL COMMENT '세금계산서 번호',
             `data_created` DATETIME NOT NULL COMMENT '자료등록일시',
             `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',
             `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',
             `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',
             PRIMARY KEY (`h_appv_no`),
             INDEX `idx_buy_h_tax_m__h_tax_type` (`h_tax_type`),
             INDEX `idx_buy_h_tax_m__h_writedate` (`h_writedate`),
             INDEX `idx_buy_h_tax_m__h_issuedate` (`h_issuedate`),
             INDEX `idx_buy_h_tax_m__h_transdate` (`h_transdate`),
             INDEX `idx_buy_h_tax_m__h_kind` (`h_kind`),
             INDEX `fk_buy_h_tax_m_h_taxno` (`h_taxno`)
             ) ENGINE=InnoDB CHARSET=utf8 COMMENT='[국세청 홈텍스]매입 계산서 마스터'";

            GVar.Db.ExecuteNonQuery(sql);

            sql = "";
            // Purchase detail lines, with the same key and cascade rules as sale_h_tax_d but
            // pointing at buy_h_tax_m, which therefore has to be created first.
            sql = @"CREATE TABLE `buy_h_tax_d` (
             `h_appv_no` VARCHAR(24) NOT NULL COMMENT '전자계산서 승인번호',
             `seq` INT(11) NOT NULL DEFAULT '0' COMMENT '순번',
             `dealdate` DATE NULL DEFAULT NULL COMMENT '거래일자',
             `pname` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '상품명',
             `qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '수량',
             `price` DOUBLE NOT NULL DEFAULT '0' COMMENT '단가',
             `sup_amt` DOUBLE NOT NULL DEFAULT '0' COMMENT '공급가액',
             `vat` DOUBLE NOT NULL DEFAULT '0' COMMENT '부가세',
             `remarks` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '비고',
             `data_created` DATETIME NOT NULL COMMENT '자료등록일시',
             `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',
             `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',
             `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',
             PRIMARY KEY (`h_appv_no`, `seq`),
             CONSTRAINT `fk_buy_h_tax_d__h_appv_no` FOREIGN KEY (`h_appv_no`) REFERENCES `buy_h_tax_m` (`h_appv_no`) ON UPDATE CASCADE ON DELETE CASCADE
             ) ENGINE=InnoDB CHARSET=utf8 COMMENT='[국세청 홈텍스]매입 계산서 디테일'";

            GVar.Db.ExecuteNonQuery(sql);

            sql = "";
            // Links a product code to a name. The composite key (pcode, pname) lets one product
            // carry several names while blocking an exact duplicate pair. The foreign key needs
            // product_m with a code column to exist already, and deleting or renumbering a product
            // deletes or updates its mappings with it.
            sql = @"CREATE TABLE `product_h_sync` (
             `pcode` INT(11) NOT NULL COMMENT '상품코드',
             `pname` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '상호명',
             PRIMARY KEY (`pcode`, `pname`),
             CONSTRAINT `fk_product_h_sync__pcode` FOREIGN KEY (`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE CASCADE
             ) ENGINE=InnoDB CHARSET=utf8 COMMENT='홈텍스 상품 매핑'";

            GVar.Db.ExecuteNonQuery(sql);

            sql = "";
            // Same pattern for business partners: (ccode, custname) pairs that reference
            // customers.code and are removed along with the customer row.
            sql = @"CREATE TABLE `customers_h_sync` (
             `ccode` INT(11) NOT NULL COMMENT '업체코드',
             `custname` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '상호명',
             PRIMARY KEY (`ccode`, `custname`),
             CONSTRAINT `fk_customers_h_sync__ccode` FOREIGN KEY (`ccode`) REFERENCES `customers` (`code`) ON UPDATE CASCADE ON DELETE CASCADE
             ) ENGINE=InnoDB CHARSET=utf8 COMMENT='홈텍스 거래처 매핑'";

            GVar.Db.ExecuteNonQuery(sql);

            
            // The three ADD COLUMN clauses are joined into one ALTER statement. Commas end the
            // first two pieces, and the last has none because it closes the list. Each piece
            // starts with a space so the joined text stays separated, e.g. "ALTER TABLE
            // `customers` ADD COLUMN `pic1` ...". If any of pic1 to pic3 already exists, MySQL
            // rejects the statement.
            sql = "ALTER TABLE `customers`";
            sql += " ADD COLUMN `pic1` VARCHAR(250) NOT NULL DEFAULT '' COMMENT '이미지1',";
            sql += " ADD COLUMN `pic2` VARCHAR(250) NOT NULL DEFAULT '' COMMENT '이미지2',";
            sql += " ADD COLUMN `pic3` VARCHAR(250) NOT NULL DEFAULT '' COMMENT '이미지3'";
            m_db.ExecuteNonQuery(sql);

            // Reached only when every statement above has run without throwing; no path in this
            // method returns false.
            return true;
        }

        /// <summary>
        /// 다국어지원을 위한 번역 테이블 생성 (계정과목, 영수증 출력 항목)
        /// </summary>
        private bool Patch_v26()
        {
            /****계정과목 테이블*****/
            string sql = @"CREATE TABLE `account_category_translation` (
                                                          `code`         VARCHAR(5)     NOT NULL COMMENT '분류코드',
                                                          `lang_code`    VARCHAR(10)    NOT NULL COMMENT '언어코드',
                                                          `name`         VARCHAR(50)    NOT NULL COMMENT '분류명',
                                                          
                                                          PRIMARY KEY (`code`, `lang_code`),
                                                          INDEX `idx_account_category_translation__lang_code` (`lang_code`)
                                                        )
                                                        ENGINE=InnoDB
                                                        CHARSET=utf8
                                                        COMMENT='계정과목 분류 번역'";

            // Category translations keyed by the five-character category code plus language, with
            // one name per pair.
            m_db.ExecuteNonQuery(sql);

            // Same shape for the accounts themselves: a five-character account code, a language
            // and a 50-character name.
            sql = @"CREATE TABLE `accounts_translation` (
                                                  `code`          VARCHAR(5)      NOT NULL COMMENT '계정과목코드',
                                                  `lang_code`     VARCHAR(10)     NOT NULL COMMENT '언어코드',
                                                  `name`          VARCHAR(50)     NOT NULL COMMENT '계정과목명',
                                                  
                                                  PRIMARY KEY (`code`, `lang_code`),
                                                  INDEX `idx_accounts_translation__lang_code` (`lang_code`)
                                                )
                                                ENGINE=InnoDB
                                                CHARSET=utf8
                                                COMMENT='계정과목 번역'";
            m_db.ExecuteNonQuery(sql);

            // Unlike the lighter translation tables, this one copies every display attribute of a
            // receipt item per language (name, alias, column, item type and data type) and carries
            // the audit columns. data_created has no default, so each insert must supply it, while
            // the server sets data_updated on insert and on each update.
            sql = @"CREATE TABLE `receipt_base_translation` ( `code`          INT(11)  NOT NULL COMMENT '항목코드', `lang_code`     VARCHAR(10)  NOT NULL COMMENT '언어코드', `rep_name`      VARCHAR(30)  NOT NULL DEFAULT '' COMMENT '항목명', `rep_alias`     VARCHAR(30) NOT NULL DEFAULT '' COMMENT '항목약칭', `rep_col`       VARCHAR(30) NOT NULL DEFAULT '' COMMENT '항목칼럼', `rep_type`      TINYINT(4) NOT NULL DEFAULT '0' COMMENT '항목구분{0:일반, 1:상품, 2:발행일시 담당자 등, 3:결제관련, 4:기타}', `data_type`     TINYINT(4) NOT NULL DEFAULT '0' COMMENT '데이터타입{0:문자,1:숫자}', `data_created`  DATETIME   NOT NULL COMMENT '자료등록일시', `data_creator`  INT  NOT NULL DEFAULT '0' COMMENT '자료등록자', `data_updated`  TIMESTAMP  NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시', `data_updater`  INT  NOT NULL DEFAULT '0' COMMENT '자료수정자',  PRIMARY KEY (`code`, `lang_code`) ) ENGINE=InnoDB CHARSET=utf8 COMMENT='영수증 출력 항목 번역'";
            m_db.ExecuteNonQuery(sql);

            
            // True after all three creates complete; as in Patch_v25, nothing here produces false.
            return true;
        }

        /// <summary>
        /// 210704 거래명세서 커스텀양식 추가
        /// </summary>
        private bool Patch_v27()
        {
            // JSON은 MariaDB 10.2 에서만 지원되므로 TEXT 형태로 저장
            string sql = "";
            // The statement is assembled piece by piece. Every piece starts with a space and every
            // column piece ends with a comma, so the joined text reads as one CREATE TABLE with
            // PRIMARY KEY as its last element.
            sql = " CREATE TABLE `receipt_custom` (";
            // nidx is generated by the server, so inserts leave it out and each new row receives
            // the next number.
            sql += " `nidx` INT(11) NOT NULL AUTO_INCREMENT COMMENT '자동번호',";
            sql += " `name` VARCHAR(30) NOT NULL DEFAULT '' COMMENT '영수증명',";
            // The column comment gives 0 and 1 as the two kinds, but the schema itself accepts any
            // TINYINT value.
            sql += " `r_type` TINYINT NOT NULL DEFAULT '0' COMMENT '거래명세표 구분 (0:반지 1:전지)',";
            // By the column comment, the layout is stored as compressed, base64-encoded XML text.
            // It is NOT NULL with no default, so every insert must provide a value.
            sql += " `layout_xml` TEXT NOT NULL COMMENT '그리드 레이아웃 XML(zip압축후 base64인코딩)',";
            // top_type and bottom_type are plain integers defaulting to 0 with no foreign key, so
            // the database does not check them against any other table.
            sql += " `top_type` INT(11) NOT NULL DEFAULT '0' COMMENT '상단양식',";
            sql += " `bottom_type` INT(11) NOT NULL DEFAULT '0' COMMENT '하단양식',";
            sql += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            sql += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            // The server fills data_updated on insert and refreshes it on every update;
            // data_created has no default and must be given by the caller.
            sql += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            sql += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            sql += " PRIMARY KEY (`nidx`)";
            sql += " ) ENGINE=InnoDB CHARSET=utf8 COMMENT='거래명세표 커스텀 양식'";
            m_db.ExecuteNonQuery(sql);

            // As in the other steps, true is returned whenever the single create did not throw.
            return true;
        }
    }
}
