/*
 * Applies custom schema changes and permission entries to the database. Each schema group pairs a
 * _Main method with a _Det method. The _Main method reads an integer version from GVar.ConfigDB
 * under its own key and returns if the stored value is already at or above its target. Otherwise
 * it calls _Det, which runs every numbered step whose number is greater than the stored version,
 * and then writes the target version back. The Patch_vNN methods and SELLEZOAuth_Main register
 * authority items through UpdateAuthorityItem, insert a code row or seed a config value, and each
 * returns true.
 */
using MjWpfForms;
using System;
using System.Data;
using MjLib;
using MjLib.DB;

namespace J3Main
{
    partial class AuthorityPatch
    {
        /// <summary>
        /// gartador - 비제이무역사용자정의DB
        /// </summary>
        private void AlrovexAuthority_Main()
        {
            // The stored version is read as text with a default of "0", so a database that has
            // never recorded this key runs every step. int.Parse throws FormatException on a
            // non-integer value, which stops the method before any DDL runs.
            int iCurVer = int.Parse(GVar.ConfigDB.GetValue("비제이무역DB_VER", "0"));
            // Together with the next line, this returns for any stored version of 3 or more. For
            // example, a stored 3 or 4 returns here, and a stored 1 falls through to _Det.
            if (iCurVer == 3) return;//최신 버전이므로 처리함수 종료
            else if (iCurVer > 3) return;//현재 DB가 최신 버전보다 높으므로 처리함수 종료
                                         //순서 상관없이 모두 처리 완료하였을 경우만 변경
            if (AlrovexAuthority_Det(iCurVer))
            {
                // The target 3 is written no matter where the run started. Because _Det always
                // returns true, a start from 1 runs steps v2 and v3 and then records 3.
                GVar.ConfigDB.SetValue("비제이무역DB_VER", 3.ToString());//Main Table DB 버전
            }
        }

        /// <summary>
        /// The version guards are cumulative, so a step runs only when _iCur_Ver is below its
        /// number. For example, _iCur_Ver = 1 skips v1 and runs v2 and v3, and a value of 0 or
        /// below runs all three. The method returns true unconditionally, so the caller always
        /// records the new version.
        /// </summary>
        private bool AlrovexAuthority_Det(int _iCur_Ver)
        {
            string s_Query = string.Empty;

            //[v1] 자동할인 - 거래처
            if (_iCur_Ver < 1)
            {
                // The statement is built by concatenation. The leading space in each appended
                // fragment separates it from the table name.
                s_Query = "ALTER TABLE `customers`";
                s_Query += " ADD COLUMN `lebj_autopricedc` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '비제이무역주문개발건(자동할인여부)'";
                m_db.ExecuteNonQuerySilent(s_Query);
            }

            //[v2] 자동할인제외 - 상품등록
            if (_iCur_Ver < 2)
            {
                s_Query = "ALTER TABLE `product_m`";
                s_Query += " ADD COLUMN `lebj_autoexclyn` TINYINT(1) NOT NULL DEFAULT '0' COMMENT '비제이무역주문개발건(자동할인제외)'";
                m_db.ExecuteNonQuerySilent(s_Query);
            }

            //[v3] 최초거래타Csutomers테이블에 컬럼없는경우
            if (_iCur_Ver < 3)
            {
                // This step adds a nullable DATE column with no default, so existing customers
                // rows get NULL.
                s_Query = "ALTER TABLE `customers`";
                s_Query += " ADD COLUMN `first_trading_date` DATE NULL DEFAULT NULL COMMENT 'gartador 주문개발건(최초거래일)'";
                m_db.ExecuteNonQuerySilent(s_Query);
            }
            //성공적으로 처리 완료하였을 경우 true 반환
            return true;
        }

        /// <summary>
        /// solvolin - 대성활어사용자정의DB
        /// </summary>
        private void WeblinkDB_Main()
        {
            // This is the same version gate with a target of 2 and its own config key, so this
            // group's progress is tracked independently of the others.
            int iCurVer = int.Parse(GVar.ConfigDB.GetValue("대성활어DB_VER", "0"));
            if (iCurVer == 2) return;//최신 버전이므로 처리함수 종료
            else if (iCurVer > 2) return;//현재 DB가 최신 버전보다 높으므로 처리함수 종료
                                         //순서 상관없이 모두 처리 완료하였을 경우만 변경
            if (WeblinkDB_Det(iCurVer))
            {
                GVar.ConfigDB.SetValue("대성활어DB_VER", 2.ToString());//Main Table DB 버전
            }
        }

        /// <summary>
        /// From version 0 both steps run. From version 1 only the v2 block runs. The method always
        /// returns true.
        /// </summary>
        private bool WeblinkDB_Det(int _iCur_Ver)
        {
            string s_Query;
            //[v1] 입금 테이블
            if (_iCur_Ver < 1)
            {
                s_Query = "ALTER TABLE `receive`";
                s_Query += " ADD COLUMN `cms_yn` TINYINT(1) NOT NULL DEFAULT '0' COMMENT '대성활어주문개발건(cms입금여부)'";
                m_db.ExecuteNonQuerySilent(s_Query);
            }
            //[v2] 사용자 테이블
            if (_iCur_Ver < 2)
            {
                // Step v2 issues two separate statements, employees first and then customers. Each
                // is a single ALTER against one table.
                s_Query = "ALTER TABLE `employees`";
                s_Query += " ADD COLUMN `weblinknotiyn` TINYINT(1) NOT NULL DEFAULT '0' COMMENT 'solvolin 주문개발건(알림창 호출여부)'";
                m_db.ExecuteNonQuerySilent(s_Query);

                // A single ALTER adds eight wlcharge_code columns (1–8), eight user_define columns
                // numbered 9 to 16, and one index per wlcharge_code column. Every fragment except
                // the last ends with a comma, so a new clause must keep the commas on all but the
                // final one.
                s_Query = "ALTER TABLE `customers`";
                s_Query += " ADD COLUMN `wlcharge_code1` INT(11) NOT NULL DEFAULT '0' COMMENT 'solvolin 주문개발건(전용 담당자1)',";
                s_Query += " ADD COLUMN `wlcharge_code2` INT(11) NOT NULL DEFAULT '0' COMMENT 'solvolin 주문개발건(전용 담당자2)',";
                s_Query += " ADD COLUMN `wlcharge_code3` INT(11) NOT NULL DEFAULT '0' COMMENT 'solvolin 주문개발건(전용 담당자3)',";
                s_Query += " ADD COLUMN `wlcharge_code4` INT(11) NOT NULL DEFAULT '0' COMMENT 'solvolin 주문개발건(전용 담당자4)',";
                s_Query += " ADD COLUMN `wlcharge_code5` INT(11) NOT NULL DEFAULT '0' COMMENT 'solvolin 주문개발건(전용 담당자5)',";
                s_Query += " ADD COLUMN `wlcharge_code6` INT(11) NOT NULL DEFAULT '0' COMMENT 'solvolin 주문개발건(전용 담당자6)',";
                s_Query += " ADD COLUMN `wlcharge_code7` INT(11) NOT NULL DEFAULT '0' COMMENT 'solvolin 주문개발건(전용 담당자7)',";
                s_Query += " ADD COLUMN `wlcharge_code8` INT(11) NOT NULL DEFAULT '0' COMMENT 'solvolin 주문개발건(전용 담당자8)',";
                s_Query += " ADD COLUMN `user_define9` VARCHAR(100) NOT NULL DEFAULT '' COMMENT 'solvolin 주문개발건(사용자 정의 필드9)',";
                s_Query += " ADD COLUMN `user_define10` VARCHAR(100) NOT NULL DEFAULT '' COMMENT 'solvolin 주문개발건(사용자 정의 필드10)',";
                s_Query += " ADD COLUMN `user_define11` VARCHAR(100) NOT NULL DEFAULT '' COMMENT 'solvolin 주문개발건(사용자 정의 필드11)',";
                s_Query += " ADD COLUMN `user_define12` VARCHAR(100) NOT NULL DEFAULT '' COMMENT 'solvolin 주문개발건(사용자 정의 필드12)',";
                s_Query += " ADD COLUMN `user_define13` VARCHAR(100) NOT NULL DEFAULT '' COMMENT 'solvolin 주문개발건(사용자 정의 필드13)',";
                s_Query += " ADD COLUMN `user_define14` VARCHAR(100) NOT NULL DEFAULT '' COMMENT 'solvolin 주문개발건(사용자 정의 필드14)',";
                s_Query += " ADD COLUMN `user_define15` VARCHAR(100) NOT NULL DEFAULT '' COMMENT 'solvolin 주문개발건(사용자 정의 필드15)',";
                s_Query += " ADD COLUMN `user_define16` VARCHAR(100) NOT NULL DEFAULT '' COMMENT 'solvolin 주문개발건(사용자 정의 필드16)',";
                s_Query += " ADD INDEX `idx_customers__wlcharge_code1` (`wlcharge_code1`),";
                s_Query += " ADD INDEX `idx_customers__wlcharge_code2` (`wlcharge_code2`),";
                s_Query += " ADD INDEX `idx_customers__wlcharge_code3` (`wlcharge_code3`),";
                s_Query += " ADD INDEX `idx_customers__wlcharge_code4` (`wlcharge_code4`),";
                s_Query += " ADD INDEX `idx_customers__wlcharge_code5` (`wlcharge_code5`),";
                s_Query += " ADD INDEX `idx_customers__wlcharge_code6` (`wlcharge_code6`),";
                s_Query += " ADD INDEX `idx_customers__wlcharge_code7` (`wlcharge_code7`),";
                s_Query += " ADD INDEX `idx_customers__wlcharge_code8` (`wlcharge_code8`)";

                // The whole customers change above is sent as one statement here, after the
                // employees column has been added.
                m_db.ExecuteNonQuerySilent(s_Query);
            }

            //성공적으로 처리 완료하였을 경우 true 반환
            return true;
        }

        /// <summary>
        /// 은행계좌연동 DB
        /// </summary>
        private void BankAccountLinkDB_Main()
        {
            // This gate has a target of 1, so only a stored value of 0 or below reaches _Det.
            int iCurVer = int.Parse(GVar.ConfigDB.GetValue("은행계좌연동DB_VER", "0"));
            if (iCurVer == 1) return;//최신 버전이므로 처리함수 종료
            else if (iCurVer > 1) return;//현재 DB가 최신 버전보다 높으므로 처리함수 종료
                                         //순서 상관없이 모두 처리 완료하였을 경우만 변경
            if (BankAccountLinkDB_Det(iCurVer))
            {
                GVar.ConfigDB.SetValue("은행계좌연동DB_VER", 1.ToString());//Main Table DB 버전
            }
        }

        private bool BankAccountLinkDB_Det(int _iCur_Ver)
        {
            //[v1] 중복처리방지 키 테이블
            if (_iCur_Ver < 1)
            {
                // IF NOT EXISTS lets this statement run against a database that already has the
                // table without raising a duplicate-table error.
                string s_Query = "CREATE TABLE IF NOT EXISTS `bank_log_key` (";
                s_Query += "  `midx`          INT(11)      NOT NULL AUTO_INCREMENT,";
                s_Query += "  `bankbook_code` INT(11)      NOT NULL DEFAULT '0'    COMMENT '계좌코드',";
                s_Query += "  `dealdate`      DATE         NOT NULL                COMMENT '거래일자',";
                s_Query += "  `bkorder`       INT(11)      NOT NULL DEFAULT '0'    COMMENT '거래순번',";
                s_Query += "  `dealtime`      VARCHAR(10)  NOT NULL DEFAULT ''     COMMENT '거래시간',";
                s_Query += "  `data_created`  DATETIME     NOT NULL                COMMENT '자료등록일시',";
                s_Query += "  PRIMARY KEY (`midx`),";
                // The unique key spans account code, deal date, order and time. A second row with
                // the same four values is rejected, so the same bank transaction cannot be stored
                // twice. Because dealtime defaults to '', rows without a time still count toward
                // uniqueness.
                s_Query += "  UNIQUE KEY `uix_bank_log_key` (`bankbook_code`, `dealdate`, `bkorder`, `dealtime`)";
                // The collation and engine are fixed here. InnoDB is the engine that supports
                // transactions and foreign keys.
                s_Query += ") COLLATE='utf8_general_ci' ENGINE=InnoDB";

                m_db.ExecuteNonQuerySilent(s_Query);
            }

            //성공적으로 처리 완료하였을 경우 true 반환
            return true;
        }
        /// <summary>
        /// 회계자동생성 입금 코드 추가, 거래처 복사 시 사업장 선택 권한 추가
        /// </summary>
        bool Patch_v86()
        {
            // This uses ExecuteNonQuery rather than the Silent variant used by the schema steps.
            // The category and code numbers are inserted literally.
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`, `remarks`) VALUES (7, 58, '입금', '회계자동생성 - 스마트발주')");
            // The label and the numeric and flag arguments are passed as literals. The same call
            // shape recurs in every later permission patch.
            UpdateAuthorityItem("CustomersCopyWindow_OfficesChanged", "거래처 복사 시 사업장 선택", 10, false, false, false, false, false, String.Empty, "");
            return true;
        }
        /// <summary>
        /// [전역설정]다중단가계산기준 추가
        /// </summary>
        bool Patch_v87()
        {
            // s_정보 is the config key and s_기준 is both the lookup default and the value written.
            string s_정보 = "다중단가계산기준Sale";
            string s_기준 = "0";

            // GetValue returns "0" both when the key is absent and when it already holds "0", so
            // either case writes "0". Any other stored value, such as "1", is left unchanged.
            if (GVar.ConfigDB.GetValue(s_정보, s_기준) == s_기준)
            {       // 최초등록
                GVar.ConfigDB.SetValue(s_정보, s_기준);
            }
            return true;
        }
        /// <summary>
        /// 간편매출,신속매입에서 매입매출상품 임의등록제한 권한 추가
        /// </summary>
        bool Patch_v88()
        {
            // These two items differ only in key, label and number. Both pass "ALL_USERS" as the
            // final argument.
            UpdateAuthorityItem("SaleSaveUC_AllowProdAddNew_BUY", "매입 임의상품등록 가능", 20, false, false, false, false, false, String.Empty, "ALL_USERS");
            UpdateAuthorityItem("SaleSaveUC_AllowProdAddNew_SALE", "매출 임의상품등록 가능", 30, false, false, false, false, false, String.Empty, "ALL_USERS");

            return true;
        }
        /// <summary>
        /// 발주퀵즐겨찾기 상품목록관리, 수/발주 복사 시 사업장 선택
        /// </summary>
        bool Patch_v89()
        {
            // Both items pass an empty final argument, unlike the "ALL_USERS" entries in
            // Patch_v88.
            UpdateAuthorityItem("UsedOrdersManageUC", "발주퀵 즐겨찾기 상품목록 관리", 40, false, false, false, false, false, String.Empty, "");
            UpdateAuthorityItem("SaleOrderCopyDialog_Select_Office", "수/발주 복사 시 사업장 선택", 10, false, false, false, false, false, String.Empty, "");
            return true;
        }
        /// <summary>
        /// gardeza
        /// </summary>
        private void EvtaVikDB_Main()
        {
            // This gate has a target of 1 under its own config key.
            int iCurVer = int.Parse(GVar.ConfigDB.GetValue("원푸드시스템DB_VER", "0"));
            if (iCurVer == 1) return;                      //최신 버전이므로 처리함수 종료
            else if (iCurVer > 1) return;      //현재 DB가 최신 버전보다 높으므로 처리함수 종료

            //순서 상관없이 모두 처리 완료하였을 경우만 변경
            if (EvtaVikDB_Det(iCurVer))
            {
                // This runs only when _Det returns true, which it always does here.
                GVar.ConfigDB.SetValue("원푸드시스템DB_VER", 1.ToString());            //정보 Table DB 버전
            }
        }

        private bool EvtaVikDB_Det(int _iCur_Ver)
        {
            //[v1] 사업장-상품별 수수료
            if (_iCur_Ver < 1)
            {
                // The table has a composite primary key on (ocode, pcode), so each office–product
                // pair holds one fee. This step runs through GVar.Db.ExecuteNonQuery rather than
                // m_db.
                string s_Query = "CREATE TABLE `office_x_product_fee` (";
                // ocode defaults to 1 when an insert omits it.
                s_Query += " `ocode` INT NOT NULL DEFAULT '1' COMMENT '사업장코드',";
                s_Query += " `pcode` INT(11) NOT NULL COMMENT '상품코드',";
                s_Query += " `fee` DOUBLE NOT NULL DEFAULT '0' COMMENT '수수료',";
                s_Query += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
                s_Query += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
                // data_updated is maintained by MySQL on every row update. data_created must be
                // supplied by the caller because it has no default.
                s_Query += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
                s_Query += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
                s_Query += " PRIMARY KEY (`ocode`, `pcode`),";
                // Both foreign keys cascade. Deleting or renumbering an office or product deletes
                // or updates its fee rows with it.
                s_Query += " CONSTRAINT `fk_office_x_product_fee__ocode` FOREIGN KEY (`ocode`) REFERENCES `offices` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,";
                s_Query += " CONSTRAINT `fk_office_x_product_fee__pcode` FOREIGN KEY (`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
                s_Query += " ) ENGINE=InnoDB CHARSET=utf8 COMMENT='[gardeza 주문개발] 사업장별 상품 수수료'";
                GVar.Db.ExecuteNonQuery(s_Query);
            }
            //성공적으로 처리 완료하였을 경우 true 반환
            return true;
        }
        /// <summary>
        /// torvenex
        /// </summary>
        private void FendedexDB_Main()
        {
            // This gate has a target of 1 under its own config key.
            int iCurVer = int.Parse(GVar.ConfigDB.GetValue("엠케이씨푸드DB_VER", "0"));
            if (iCurVer == 1) return;                      //최신 버전이므로 처리함수 종료
            else if (iCurVer > 1) return;      //현재 DB가 최신 버전보다 높으므로 처리함수 종료

            //순서 상관없이 모두 처리 완료하였을 경우만 변경
            if (FendedexDB_Det(iCurVer))
            {
                GVar.ConfigDB.SetValue("엠케이씨푸드DB_VER", 1.ToString());            //정보 Table DB 버전
            }
        }

        private bool FendedexDB_Det(int _iCur_Ver)
        {
            //[v1] 대분류별 주문마감시간
            if (_iCur_Ver < 1)
            {
                // IF NOT EXISTS keeps a re-run from failing when the table already exists.
                string s_Query = "CREATE TABLE IF NOT EXISTS `product_category_ordertime` (";
                s_Query += " `code` INT(11) NOT NULL AUTO_INCREMENT COMMENT '코드',";
                s_Query += " `cate_code` INT(11) NOT NULL COMMENT '대분류코드(product_category.code, lv=0)',";
                // "HH:mm~HH:mm" is exactly 11 characters, matching VARCHAR(11). For example,
                // "09:00~17:30" fits, but a longer format would be rejected or truncated depending
                // on the SQL mode.
                s_Query += " `ordertime` VARCHAR(11) NOT NULL DEFAULT '00:00~00:00' COMMENT '주문마감시간(HH:mm~HH:mm, 00:00~00:00은 마감없음)',";
                s_Query += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
                s_Query += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
                s_Query += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
                s_Query += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
                s_Query += " PRIMARY KEY (`code`),";
                // The unique key on cate_code allows one cutoff row per category, so saving a
                // second row for the same category must update rather than insert.
                s_Query += " UNIQUE KEY `uk_product_category_ordertime__cate_code` (`cate_code`),";
                // Deleting a category removes its cutoff row through ON DELETE CASCADE.
                s_Query += " CONSTRAINT `fk_product_category_ordertime__cate_code` FOREIGN KEY (`cate_code`) REFERENCES `product_category` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
                s_Query += " ) ENGINE=InnoDB CHARSET=utf8 COMMENT='[torvenex 주문개발] 대분류별 주문마감시간'";

                m_db.ExecuteNonQuerySilent(s_Query);
            }

            //성공적으로 처리 완료하였을 경우 true 반환
            return true;
        }

        /// <summary>
        /// syvebex
        /// </summary>
        private void WelvebexDB_Main()
        {
            // This gate has a target of 1 under its own config key.
            int iCurVer = int.Parse(GVar.ConfigDB.GetValue("포포리너DB_VER", "0"));
            if (iCurVer == 1) return;                      //최신 버전이므로 처리함수 종료
            else if (iCurVer > 1) return;      //현재 DB가 최신 버전보다 높으므로 처리함수 종료

            //순서 상관없이 모두 처리 완료하였을 경우만 변경
            if (WelvebexDB_Det(iCurVer))
            {
                GVar.ConfigDB.SetValue("포포리너DB_VER", 1.ToString());            //정보 Table DB 버전
            }
        }

        private bool WelvebexDB_Det(int _iCur_Ver)
        {
            //[v1] 자체폐기 유형 추가
            if (_iCur_Ver < 1)
            {
                // This step uses the AddColumn helper instead of raw ALTER text. The default is
                // passed as the SQL literal text "''", so the quotes belong inside the string.
                m_db.AddColumn(false, "stock_edit", "waste_type1", "VARCHAR(100)", false, "''", "syvebex 주문개발 - 자체폐기 유형1");
                m_db.AddColumn(false, "stock_edit", "waste_type2", "VARCHAR(100)", false, "''", "syvebex 주문개발 - 자체폐기 유형2");
            }

            //성공적으로 처리 완료하였을 경우 true 반환
            return true;
        }

        /// <summary>
        /// zendera
        /// </summary>
        private void GarvobexDB_Main()
        {
            // This gate has a target of 1 under its own config key.
            int iCurVer = int.Parse(GVar.ConfigDB.GetValue("야미몰DB_VER", "0"));
            if (iCurVer == 1) return;                      //최신 버전이므로 처리함수 종료
            else if (iCurVer > 1) return;      //현재 DB가 최신 버전보다 높으므로 처리함수 종료

            //순서 상관없이 모두 처리 완료하였을 경우만 변경
            if (GarvobexDB_Det(iCurVer))
            {
                GVar.ConfigDB.SetValue("야미몰DB_VER", 1.ToString());            //정보 Table DB 버전
            }
        }

        private bool GarvobexDB_Det(int _iCur_Ver)
        {
            string s_Query = String.Empty;

            //[v1] 야미몰주문개발건(PAYBOX연동사용여부, 도메인) - 지점customers_s테이블
            if (_iCur_Ver < 1)
            {
                // Both columns are added in one ALTER on customers_s. Only the first fragment
                // carries a trailing comma.
                s_Query = "ALTER TABLE `customers_s`";
                s_Query += " ADD COLUMN `paybox_yn` TINYINT(1) NOT NULL DEFAULT '0' COMMENT '야미몰주문개발건(PAYBOX연동사용여부)',";
                s_Query += " ADD COLUMN `paybox_domain` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '야미몰주문개발건(PAYBOX도메인)'";
                m_db.ExecuteNonQuerySilent(s_Query);
            }

            //성공적으로 처리 완료하였을 경우 true 반환
            return true;
        }

        /// <summary>
        /// 포인트적립현황
        /// </summary>
        private bool Patch_v90()
        {
            // Like the other Patch_vNN methods, this returns true regardless of what
            // UpdateAuthorityItem does.
            UpdateAuthorityItem("PointReportUC", "포인트내역현황", 30, false, false, false, false, false, String.Empty, "");
            return true;
        }
        /// <summary>
        /// 포인트적립수정 제한추가
        /// </summary>
        private bool Patch_v91()
        {
            // The numeric argument here is 0, where neighbouring items use 10 to 40.
            UpdateAuthorityItem("SavePointEditLimit", "적립포인트 수정제한", 0, false, false, false, false, false, string.Empty, string.Empty);
            return true;
        }
        /// <summary>
        /// 거래처상품 출력명 개별설정
        /// </summary>
        private bool Patch_v92()
        {
            // Unlike the other items, this one passes true for the first three flags.
            UpdateAuthorityItem("CustomerXProductPnameUC", "거래처별 상품 출력명", 10, true, true, true, false, false, String.Empty, "");

            return true;
        }
        /// <summary>
        /// [galterel]
        /// </summary>
        private bool SELLEZOAuth_Main()
        {
            // There is no version check, so each call re-issues UpdateAuthorityItem. Unlike the
            // other _Main methods, it returns bool. "ALL_USERS" sits in the second-to-last string
            // position here, while Patch_v88 passes it last.
            UpdateAuthorityItem("SaleSaveUC_AllowOverSettlementDay", "결제일 초과시 매출등록가능", 30, false, false, false, false, true, "ALL_USERS", "");
            return true;
        }
        /// <summary>
        /// [ALRAVIK]단가수정 제한권한
        /// </summary>
        private bool Patch_v93()
        {
            // The key includes the literal "(GV)" prefix, so any lookup must use the same full
            // string.
            UpdateAuthorityItem("(GV)BuyPriceUpdateLimit", "[DORVILIX] 매입/발주 단가수정제한", 0, false, false, false, false, false, string.Empty, "");
            return true;
        }
    }

}
