/*
 * Schema upgrade steps for a MySQL database, each building SQL text in a string and sending it
 * through GVar.Db. One step creates code-dictionary tables, seeds them and adds two order/sales
 * link tables. One adds a flag column to offices. Another creates inspection and lot-stock tables
 * and extends buy_d and product_m to point at them, and the last adds a customer column and writes
 * a configuration value. Inside each step the statements run top to bottom, and that order matters
 * because later tables and constraints point at tables made earlier. The steps share nothing
 * beyond GVar.Db and GVar.ConfigDB, and none reads data back before writing.
 */
using MjLib;

namespace J3Main
{
    public partial class AddonRegisterWindow
    {
        /// <summary>
        /// Creates the category and dictionary tables, fills both in one insert each, then creates
        /// the two link tables. It returns nothing, and unlike the other steps it sends its
        /// statements through ExecuteNonQuery rather than ExecuteNonQuerySilent. It expects none of
        /// the four tables to exist yet, since every CREATE TABLE here lacks IF NOT EXISTS.
        /// </summary>
        private void DbUpdate_MjOpenMarket_11st()
        {
            var sqlCommand = string.Empty;
            // The category table comes first because the dictionary table created next declares a
            // foreign key to its code column, and MySQL refuses a foreign key to a table that does
            // not exist. Category codes are supplied by the insert below rather than generated,
            // since code has no AUTO_INCREMENT.
            sqlCommand = "CREATE TABLE `11st_code_dict_category` (";
            sqlCommand += " `code` INT(11) NOT NULL COMMENT '카테고리 코드',";
            sqlCommand += " `name` VARCHAR(100) NOT NULL COMMENT '코드명',";
            sqlCommand += " `remarks` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '비고',";
            sqlCommand += " PRIMARY KEY(`code`)";
            sqlCommand += " )";
            sqlCommand += " COMMENT = '오픈마켓[11번가] 코드사전 카테고리'";
            sqlCommand += " COLLATE = 'utf8_general_ci'";
            sqlCommand += " ENGINE = INNODB";
            GVar.Db.ExecuteNonQuery(sqlCommand);

            // Rows are keyed by the pair (cate_code, code), so one code string may recur across
            // categories: '101' is both a category 0 row and a category 7 row without clashing.
            // code is VARCHAR so leading zeros survive, keeping '00002' and '01' distinct from 2
            // and 1.
            sqlCommand = "CREATE TABLE `11st_code_dictionary` (";
            sqlCommand += " `cate_code` INT(11) NOT NULL COMMENT '카테고리 코드',";
            sqlCommand += " `code` VARCHAR(100) NOT NULL COMMENT '코드',";
            sqlCommand += " `name` VARCHAR(100) NOT NULL COMMENT '코드명',";
            sqlCommand += " `line` INT(11) NOT NULL COMMENT '정렬',";
            sqlCommand += " `remarks` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '비고',";
            sqlCommand += " PRIMARY KEY(`cate_code`, `code`) USING BTREE,";
            // ON UPDATE CASCADE carries a changed category code into its dictionary rows; ON
            // DELETE RESTRICT makes deleting a category fail while any dictionary row still refers
            // to it.
            sqlCommand += " CONSTRAINT `fk_11st_code_dictionary__cate_code` FOREIGN KEY(`cate_code`) REFERENCES `11st_code_dict_category` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT";
            sqlCommand += " )";
            sqlCommand += " COMMENT = '오픈마켓[11번가] 코드사전'";
            sqlCommand += " COLLATE = 'utf8_general_ci'";
            sqlCommand += " ENGINE = INNODB";
            GVar.Db.ExecuteNonQuery(sqlCommand);

            // Categories are inserted before the dictionary rows because each dictionary cate_code
            // must match an existing category code, or the foreign key rejects the row. remarks is
            // left out, so every row takes its '' default. Codes here run 0 to 11, the same
            // numbers used as cate_code below.
            sqlCommand = "INSERT INTO `11st_code_dict_category` (`code`, `name`) VALUES";
            sqlCommand += " (0, '판매상태'),";
            sqlCommand += " (1, '단일상품여부'),";
            sqlCommand += " (2, '판매형태'),";
            sqlCommand += " (3, '대행업체여부'),";
            sqlCommand += " (4, '즉시할인쿠폰적용여부'),";
            sqlCommand += " (5, '전세계배송이용여부'),";
            sqlCommand += " (6, '재고상태'),";
            sqlCommand += " (7, '주문상태'),";
            sqlCommand += " (8, '배송지착불여부'),";
            sqlCommand += " (9, '택배사코드'),";
            sqlCommand += " (10, '배송방식'),";
            sqlCommand += " (11, '문의유형')";
            GVar.Db.ExecuteNonQuery(sqlCommand);

            // A single multi-row INSERT: every value row but the last ends with ", ", so appending
            // a row means adding a comma to the current last one. line is the display order inside
            // a category, kept apart from code, and remarks again falls back to ''.
            sqlCommand = "INSERT INTO `11st_code_dictionary` (`cate_code`, `code`, `name`, `line`) ";
            sqlCommand += " VALUES";
            // Category 0 holds two numbering ranges, 101 to 110 and 201 to 209. Names repeat
            // across them, as '승인전' for both '102' and '201', and '승인거부' for '109' and '208'; the
            // key allows this because the codes differ.
            sqlCommand += "(0, '101', '승인대기', 1), ";
            sqlCommand += "(0, '102', '승인전', 2), ";
            sqlCommand += "(0, '103', '판매중', 3), ";
            sqlCommand += "(0, '104', '품절', 4), ";
            sqlCommand += "(0, '105', '판매중지', 5), ";
            sqlCommand += "(0, '106', '판매정상종료', 6), ";
            sqlCommand += "(0, '107', '판매강제종료', 7), ";
            sqlCommand += "(0, '108', '판매금지', 8), ";
            sqlCommand += "(0, '109', '승인거부', 9), ";
            sqlCommand += "(0, '110', '승인완료', 10), ";
            sqlCommand += "(0, '201', '승인전', 11), ";
            sqlCommand += "(0, '202', '진행예정', 12), ";
            sqlCommand += "(0, '203', '진행중', 13), ";
            sqlCommand += "(0, '204', '경매낙찰종료', 14), ";
            sqlCommand += "(0, '205', '경매유찰종료', 15), ";
            sqlCommand += "(0, '206', '경매중지', 16), ";
            sqlCommand += "(0, '207', '경매강제종료', 17), ";
            sqlCommand += "(0, '208', '승인거부', 18), ";
            sqlCommand += "(0, '209', '승인완료', 19), ";
            // Single-letter codes N, R and Y for category 1; the letters N and Y come back in
            // categories 3, 4 and 5 with other names, which the composite key permits.
            sqlCommand += "(1, 'N', '일반', 1), ";
            sqlCommand += "(1, 'R', '전환가능', 2), ";
            sqlCommand += "(1, 'Y', '단일', 3), ";
            sqlCommand += "(2, '01', '고정가판매', 1), ";
            sqlCommand += "(2, '02', '공동구매', 2), ";
            sqlCommand += "(3, 'N', '대행업체아님', 2), ";
            sqlCommand += "(3, 'Y', '대행업체', 1), ";
            sqlCommand += "(4, 'N', '적용안함', 2), ";
            sqlCommand += "(4, 'Y', '적용함', 1), ";
            sqlCommand += "(5, 'N', '이용안함', 2), ";
            sqlCommand += "(5, 'Y', '이용', 1), ";
            sqlCommand += "(6, '01', '사용', 1), ";
            sqlCommand += "(6, '02', '품절', 2), ";
            sqlCommand += "(7, '101', '주문완료', 1), ";
            sqlCommand += "(7, '102', '입금대기', 2), ";
            sqlCommand += "(7, '103', '예약대기', 3), ";
            sqlCommand += "(7, '200', '배송지입력대기', 4), ";
            sqlCommand += "(7, '201', '예약결제완료', 5), ";
            sqlCommand += "(7, '202', '결제완료', 6), ";
            sqlCommand += "(7, '301', '발주확인', 7), ";
            sqlCommand += "(7, '401', '발송완료', 8), ";
            sqlCommand += "(7, '501', '배송완료', 9), ";
            sqlCommand += "(7, '601', '클레임진행중', 10), ";
            sqlCommand += "(7, '701', '취소처리중', 11), ";
            sqlCommand += "(7, '801', '재승인대기중', 12), ";
            sqlCommand += "(7, '901', '수취확인', 13), ";
            sqlCommand += "(7, 'A01', '반품완료', 14), ";
            sqlCommand += "(7, 'B01', '주문취소', 15), ";
            sqlCommand += "(7, 'C01', '수취확인후주문취소', 16), ";
            sqlCommand += "(8, '01', '선불', 1), ";
            sqlCommand += "(8, '02', '착불', 2), ";
            sqlCommand += "(8, '03', '무료', 3), ";
            sqlCommand += "(9, '00002', '로젠택배', 5), ";
            sqlCommand += "(9, '00007', '우체국택배/등기', 4), ";
            sqlCommand += "(9, '00011', '한진택배', 3), ";
            sqlCommand += "(9, '00012', '롯데(현대)택배', 2), ";
            sqlCommand += "(9, '00021', '대신택배', 50), ";
            sqlCommand += "(9, '00022', '일양로지스', 80), ";
            sqlCommand += "(9, '00023', 'ACI', 8), ";
            sqlCommand += "(9, '00025', 'WIZWA', 38), ";
            sqlCommand += "(9, '00026', '경동택배', 44), ";
            sqlCommand += "(9, '00027', '천일택배', 84), ";
            sqlCommand += "(9, '00034', 'CJ대한통운', 1), ";
            sqlCommand += "(9, '00035', '합동택배', 94), ";
            sqlCommand += "(9, '00036', '삼성전자물류', 61), ";
            sqlCommand += "(9, '00037', '건영택배', 43), ";
            sqlCommand += "(9, '00038', 'LG전자물류', 28), ";
            sqlCommand += "(9, '00039', 'DHL (해외)', 14), ";
            sqlCommand += "(9, '00040', '롯데글로벌 (해외)', 56), ";
            sqlCommand += "(9, '00041', '범한판토스 (국제특송)', 58), ";
            sqlCommand += "(9, '00042', '에어보이익스프레스 (국제특송)', 68), ";
            sqlCommand += "(9, '00044', 'APEX(ECMS Express) (해외)', 9), ";
            sqlCommand += "(9, '00045', 'CJ대한통운 국제특송(해외)', 11), ";
            sqlCommand += "(9, '00046', 'DHL Global Mail (해외)', 15), ";
            sqlCommand += "(9, '00047', 'Fedex (해외)', 18), ";
            sqlCommand += "(9, '00048', 'GSI익스프레스 (해외)', 20), ";
            sqlCommand += "(9, '00049', 'GSM NtoN (국제특송)', 21), ";
            sqlCommand += "(9, '00050', 'i-Parcel (해외)', 25), ";
            sqlCommand += "(9, '00051', 'TNT Express (해외)', 34), ";
            sqlCommand += "(9, '00052', 'TPL', 35), ";
            sqlCommand += "(9, '00053', 'UPS (해외)', 36), ";
            sqlCommand += "(9, '00054', 'USPS (해외)', 37), ";
            sqlCommand += "(9, '00056', 'GPS LOGIX (해외)', 19), ";
            sqlCommand += "(9, '00057', '성원글로벌 (국제특송)', 62), ";
            sqlCommand += "(9, '00058', 'EMS (해외)', 16), ";
            sqlCommand += "(9, '00060', 'CVSnet편의점택배', 13), ";
            sqlCommand += "(9, '00061', 'CU편의점택배', 12), ";
            sqlCommand += "(9, '00062', '우리택배', 73), ";
            sqlCommand += "(9, '00063', 'SLX택배', 33), ";
            sqlCommand += "(9, '00064', '한의사랑택배', 93), ";
            sqlCommand += "(9, '00065', '용마로지스', 72), ";
            sqlCommand += "(9, '00066', '세방택배', 64), ";
            sqlCommand += "(9, '00067', '농협택배', 48), ";
            sqlCommand += "(9, '00068', 'HI택배', 23), ";
            sqlCommand += "(9, '00069', '원더스퀵', 75), ";
            sqlCommand += "(9, '00070', '홈픽택배', 98), ";
            sqlCommand += "(9, '00071', '대운글로벌 (국제특송)', 51), ";
            sqlCommand += "(9, '00072', 'KGL 네트웍스 (국제특송)', 27), ";
            sqlCommand += "(9, '00073', 'LineExpress (해외)', 29), ";
            sqlCommand += "(9, '00074', '2fast익스프레스 (해외)', 42), ";
            sqlCommand += "(9, '00077', '시알로지텍 (국제특송)', 66), ";
            sqlCommand += "(9, '00079', 'cway express (국제특송)', 41), ";
            sqlCommand += "(9, '00080', 'ACE Express (해외)', 7), ";
            sqlCommand += "(9, '00081', '퍼레버택배', 88), ";
            sqlCommand += "(9, '00082', '홈이노베이션로지스', 96), ";
            sqlCommand += "(9, '00083', '자이언트', 81), ";
            sqlCommand += "(9, '00085', '위니아딤채 본사설치', 76), ";
            sqlCommand += "(9, '00086', '고려택배', 45), ";
            sqlCommand += "(9, '00087', '애니트랙', 67), ";
            sqlCommand += "(9, '00088', '우리한방택배', 74), ";
            sqlCommand += "(9, '00089', '대림통운', 49), ";
            sqlCommand += "(9, '00090', 'IK 물류', 26), ";
            sqlCommand += "(9, '00091', '성훈 물류', 63), ";
            sqlCommand += "(9, '00092', 'YJS글로벌(영국)', 39), ";
            sqlCommand += "(9, '00094', '은하쉬핑', 77), ";
            sqlCommand += "(9, '00095', 'YJS글로벌(월드)', 40), ";
            sqlCommand += "(9, '00096', 'LOTOS CORPORATION', 30), ";
            sqlCommand += "(9, '00097', '제니엘시스템', 82), ";
            sqlCommand += "(9, '00098', 'Euro Parcel (해외)', 17), ";
            sqlCommand += "(9, '00099', '기타', 46), ";
            sqlCommand += "(9, '00100', '엘서비스', 69), ";
            sqlCommand += "(9, '00101', '로지스밸리택배', 54), ";
            sqlCommand += "(9, '00102', '프레시솔루션', 90), ";
            sqlCommand += "(9, '00103', '풀앳홈', 89), ";
            sqlCommand += "(9, '00104', '제이로지스트', 83), ";
            sqlCommand += "(9, '00105', '스마트로지스', 65), ";
            sqlCommand += "(9, '00106', '이투마스(ETOMARS)', 79), ";
            sqlCommand += "(9, '00107', '큐런택배', 85), ";
            sqlCommand += "(9, '00108', '큐익스프레스', 86), ";
            sqlCommand += "(9, '00109', '오늘의픽업', 70), ";
            sqlCommand += "(9, '00111', 'SB GLS', 32), ";
            sqlCommand += "(9, '00112', '롯데칠성', 57), ";
            sqlCommand += "(9, '00113', 'LTL', 31), ";
            sqlCommand += "(9, '00114', 'GTS로지스', 22), ";
            sqlCommand += "(9, '00115', '홈픽 오늘도착', 97), ";
            sqlCommand += "(9, '00116', '(주)팀프레시', 6), ";
            sqlCommand += "(9, '00117', '브릿지 로지스', 59), ";
            sqlCommand += "(9, '00118', '하이브시티', 92), ";
            sqlCommand += "(9, '00119', '두발히어로', 53), ";
            sqlCommand += "(9, '00120', '로지스파트너', 55), ";
            sqlCommand += "(9, '00121', '투데이', 87), ";
            sqlCommand += "(9, '00122', '현대글로비스', 95), ";
            sqlCommand += "(9, '00123', 'ARGO', 10), ";
            sqlCommand += "(9, '00124', '더바오', 52), ";
            sqlCommand += "(9, '00125', '핑퐁', 91), ";
            sqlCommand += "(9, '00126', 'HY', 24), ";
            sqlCommand += "(9, '00127', '삼다수 가정배송', 60), ";
            sqlCommand += "(9, '00128', '와이드테크', 71), ";
            sqlCommand += "(9, '00129', '이스트라', 78), ";
            sqlCommand += "(9, '00130', '나은물류', 47), ";
            // Delivery methods use codes '01', '04', '05', '06' and '99'; the gaps are harmless
            // because a code is just a string unique within its category.
            sqlCommand += "(10, '01', '택배', 1), ";
            sqlCommand += "(10, '04', '우편(소포/등기)', 2), ";
            sqlCommand += "(10, '05', '직접전달(화물배달)', 3), ";
            sqlCommand += "(10, '06', '퀵서비스', 4), ";
            sqlCommand += "(10, '99', '배송없음', 5), ";
            sqlCommand += "(11, '01', '상품', 1), ";
            sqlCommand += "(11, '02', '배송', 2), ";
            sqlCommand += "(11, '03', '반품/환불/취소', 3), ";
            sqlCommand += "(11, '04', '교환/변경', 4), ";
            // The final row ends without a comma; a trailing comma here would leave the statement
            // with a dangling separator and MySQL would reject it.
            sqlCommand += "(11, '05', '기타', 5) ";
            GVar.Db.ExecuteNonQuery(sqlCommand);

            // Links a site key and a sale_m master row to an order number string. All three
            // columns form the primary key, so one midx can carry several ordNo values and one
            // ordNo can appear under another midx or site key; ordNo defaults to ''.
            sqlCommand = "CREATE TABLE `om_11st_sale_m` (";
            sqlCommand += " `om_key` INT(11) NOT NULL COMMENT '사이트키',";
            sqlCommand += " `midx` INT(11) NOT NULL COMMENT '마스터번호',";
            sqlCommand += " `ordNo` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '주문번호',";
            sqlCommand += " PRIMARY KEY(`om_key`, `midx`, `ordNo` ),";
            // Separate indexes on midx and ordNo serve lookups by either column alone, which the
            // primary key cannot serve because om_key leads it.
            sqlCommand += " INDEX `idx_om_11st_sale_m__midx` (`midx`),";
            sqlCommand += " INDEX `idx_om_11st_sale_m__orderid` (`ordNo`),";
            // Both foreign keys cascade: deleting an om_sitekey row or a sale_m master removes its
            // link rows, and changed code or midx values are carried over. om_sitekey and sale_m
            // must already exist when this statement runs.
            sqlCommand += " CONSTRAINT `fk_om_11st_sale_m__om_key` FOREIGN KEY(`om_key`) REFERENCES `om_sitekey` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,";
            sqlCommand += " CONSTRAINT `fk_om_11st_sale_m__midx` FOREIGN KEY(`midx`) REFERENCES `sale_m` (`midx`) ON UPDATE CASCADE ON DELETE CASCADE";
            sqlCommand += " )";
            sqlCommand += " COMMENT = '오픈마켓[11번가] 매출동기화'";
            sqlCommand += " COLLATE = 'utf8_general_ci'";
            sqlCommand += " ENGINE = INNODB";
            GVar.Db.ExecuteNonQuery(sqlCommand);

            // Same layout as om_11st_sale_m, except midx refers to sale_ord_m instead of sale_m,
            // so these link rows follow order masters rather than sale masters.
            sqlCommand = "CREATE TABLE `om_11st_ord_m` (";
            sqlCommand += " `om_key` INT(11) NOT NULL COMMENT '사이트키',";
            sqlCommand += " `midx` INT(11) NOT NULL COMMENT '마스터번호',";
            sqlCommand += " `ordNo` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '주문번호',";
            sqlCommand += " PRIMARY KEY(`om_key`, `midx`, `ordNo`),";
            sqlCommand += " INDEX `idx_om_11st_ord_m__orderid` (`ordNo`),";
            sqlCommand += " INDEX `idx_om_11st_ord_m__midx` (`midx`),";
            sqlCommand += " CONSTRAINT `fk_om_11st_ord_m__om_key` FOREIGN KEY(`om_key`) REFERENCES `om_sitekey` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,";
            // Deleting a sale_ord_m master cascades into this table, removing every link row with
            // that midx for all site keys and order numbers.
            sqlCommand += " CONSTRAINT `fk_om_11st_ord_m__midx` FOREIGN KEY(`midx`) REFERENCES `sale_ord_m` (`midx`) ON UPDATE CASCADE ON DELETE CASCADE";
            sqlCommand += " )";
            sqlCommand += " COMMENT = '오픈마켓[11번가] 주문동기화'";
            sqlCommand += " COLLATE = 'utf8_general_ci'";
            sqlCommand += " ENGINE = INNODB";
            GVar.Db.ExecuteNonQuery(sqlCommand);
        }

        /// <summary>
        /// Adds the special_Price_hidden flag to offices; NOT NULL DEFAULT '0' gives every existing
        /// office row the value 0. The method returns true on every path without reading any
        /// result.
        /// </summary>
        private bool DbUpdate_SpecialPriceHidden()
        {
            var sqlCommand = string.Empty;
            sqlCommand = "ALTER TABLE `offices` ADD COLUMN `special_Price_hidden` TINYINT(1) NOT NULL DEFAULT '0' COMMENT '특별단가 지정 사용여부'";
            GVar.Db.ExecuteNonQuerySilent(sqlCommand);

            return true;
        }
        /// <summary>
        /// Creates acceptance_trials_category, acceptance_inspection and lot_stock, then alters
        /// buy_d and product_m to reference them. The creates must come before the alters, because
        /// the added foreign keys point at these tables. Every statement goes through
        /// ExecuteNonQuerySilent and the method returns true without inspecting any result.
        /// </summary>
        private bool DbUpdate_Belnenor()
        {
            var sqlCommand = string.Empty;
            #region acceptance_trials_category - 인수검사 카테고리
            // Category codes are supplied by whoever inserts rows, since code has no
            // AUTO_INCREMENT. Both acceptance_inspection.acc_code and product_m.accept_code
            // reference this code column.
            sqlCommand = "CREATE TABLE `acceptance_trials_category` (";
            sqlCommand += " `code` INT(11) NOT NULL COMMENT '카테고리 코드',";
            sqlCommand += " `name` VARCHAR(100) NOT NULL COMMENT '인수검사명',";
            sqlCommand += " `remarks` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '비고',";
            sqlCommand += " PRIMARY KEY(`code`)";
            sqlCommand += " )";
            sqlCommand += " COMMENT = '인수검사 카테고리'";
            sqlCommand += " COLLATE = 'utf8_general_ci'";
            sqlCommand += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuerySilent(sqlCommand);
            #endregion

            #region acceptance_inspection - 인수검사
            // One row per inspection: check flags are TINYINT(1) values and measurements are
            // DOUBLE, all defaulting to 0. An insert only has to supply checkdate, acc_code and
            // data_created, the NOT NULL columns without defaults; midx is generated.
            sqlCommand = "CREATE TABLE `acceptance_inspection` (";
            sqlCommand += " `midx` INT(11) NOT NULL AUTO_INCREMENT COMMENT '마스터번호',";
            sqlCommand += " `checkdate` DATE NOT NULL COMMENT '검사일자',";
            sqlCommand += " `acc_code` INT(11) NOT NULL COMMENT '인수검사코드',";
            sqlCommand += " `appearance_check` TINYINT(1) NOT NULL DEFAULT '0' COMMENT '겉모양',";
            sqlCommand += " `exterior_check` TINYINT(1) NOT NULL DEFAULT '0' COMMENT '외관',";
            sqlCommand += " `judgment_check` TINYINT(1) NOT NULL DEFAULT '0' COMMENT '판정',";
            sqlCommand += " `basesize_blank` DOUBLE NOT NULL DEFAULT '0' COMMENT '치수(공백)',";
            sqlCommand += " `basesize_range` DOUBLE NOT NULL DEFAULT '0' COMMENT '치수(폭)',";
            sqlCommand += " `basesize_height` DOUBLE NOT NULL DEFAULT '0' COMMENT '치수(높이)',";
            sqlCommand += " `basesize_length` DOUBLE NOT NULL DEFAULT '0' COMMENT '치수(길이)',";
            sqlCommand += " `basesize_thickness` DOUBLE NOT NULL DEFAULT '0' COMMENT '치수(두께)',";
            sqlCommand += " `ch_cover` DOUBLE NOT NULL DEFAULT '0' COMMENT '원통손잡이(커버)',";
            sqlCommand += " `ch_handle` DOUBLE NOT NULL DEFAULT '0' COMMENT '원통손잡이(손잡이)',";
            sqlCommand += " `mortis_width` DOUBLE NOT NULL DEFAULT '0' COMMENT '모티스(너비)',";
            sqlCommand += " `mortis_range` DOUBLE NOT NULL DEFAULT '0' COMMENT '모티스(폭)',";
            sqlCommand += " `mortis_height` DOUBLE NOT NULL DEFAULT '0' COMMENT '모티스(높이)',";
            sqlCommand += " `fc_diameter` DOUBLE NOT NULL DEFAULT '0' COMMENT '방화캡(지름)',";
            sqlCommand += " `fc_depth` DOUBLE NOT NULL DEFAULT '0' COMMENT '방화캡(깊이)',";
            sqlCommand += " `fc_head` DOUBLE NOT NULL DEFAULT '0' COMMENT '방화캡(머리크기)',";
            sqlCommand += " `fc_length` DOUBLE NOT NULL DEFAULT '0' COMMENT '방화캡(나사길이)',";
            sqlCommand += " `fc_m6` DOUBLE NOT NULL DEFAULT '0' COMMENT '방화캡(나사탭)',";
            sqlCommand += " `dl_a` DOUBLE NOT NULL DEFAULT '0' COMMENT '문짝상하부(A)',";
            sqlCommand += " `dl_b` DOUBLE NOT NULL DEFAULT '0' COMMENT '문짝상하부(B)',";
            sqlCommand += " `dl_c` DOUBLE NOT NULL DEFAULT '0' COMMENT '문짝상하부(C)',";
            sqlCommand += " `dl_length` DOUBLE NOT NULL DEFAULT '0' COMMENT '문짝상하부(길이)',";
            sqlCommand += " `dl_width` DOUBLE NOT NULL DEFAULT '0' COMMENT '문짝상하부(나비)',";
            sqlCommand += " `dl_thickness` DOUBLE NOT NULL DEFAULT '0' COMMENT '문짝상하부(두께)',";
            sqlCommand += " `dfu_a` DOUBLE NOT NULL DEFAULT '0' COMMENT '문틀상부(A)',";
            sqlCommand += " `dfu_c` DOUBLE NOT NULL DEFAULT '0' COMMENT '문틀상부(B)',";
            sqlCommand += " `dfu_length` DOUBLE NOT NULL DEFAULT '0' COMMENT '문틀상부(길이)',";
            sqlCommand += " `dfu_thickness` DOUBLE NOT NULL DEFAULT '0' COMMENT '문틀상부(두께)',";
            sqlCommand += " `dfd_a` DOUBLE NOT NULL DEFAULT '0' COMMENT '문틀하부(A)',";
            sqlCommand += " `dfd_b` DOUBLE NOT NULL DEFAULT '0' COMMENT '문틀하부(B)',";
            sqlCommand += " `dfd_c` DOUBLE NOT NULL DEFAULT '0' COMMENT '문틀하부(C)',";
            sqlCommand += " `dfd_length` DOUBLE NOT NULL DEFAULT '0' COMMENT '문틀하부(길이)',";
            sqlCommand += " `dfd_width` DOUBLE NOT NULL DEFAULT '0' COMMENT '문틀하부(나비)',";
            sqlCommand += " `dfd_thickness` DOUBLE NOT NULL DEFAULT '0' COMMENT '문틀하부(두께)',";
            sqlCommand += " `heat_total` DOUBLE NOT NULL DEFAULT '0' COMMENT '총방출열량',";
            sqlCommand += " `heat_over` DOUBLE NOT NULL DEFAULT '0' COMMENT '열방출률200Kw/m2 초과 시간',";
            sqlCommand += " `density` DOUBLE NOT NULL DEFAULT '0' COMMENT '밀도',";
            sqlCommand += " `temp_70` DOUBLE NOT NULL DEFAULT '0' COMMENT '열전도율 W (m·K) ',";
            sqlCommand += " `temp_20` DOUBLE NOT NULL DEFAULT '0' COMMENT '열전도율 (20℃)',";
            sqlCommand += " `hotshrink` DOUBLE NOT NULL DEFAULT '0' COMMENT '열간수축온도',";
            sqlCommand += " `compression` DOUBLE NOT NULL DEFAULT '0' COMMENT '압축강도',";
            sqlCommand += " `w_compress` DOUBLE NOT NULL DEFAULT '0' COMMENT '습압축강도',";
            sqlCommand += " `basis_weight` DOUBLE NOT NULL DEFAULT '0' COMMENT '평량',";
            sqlCommand += " `cas_hazard` DOUBLE NOT NULL DEFAULT '0' COMMENT '가스유해성',";
            sqlCommand += " `sop_num` DOUBLE NOT NULL DEFAULT '0' COMMENT '항복강도',";
            sqlCommand += " `tensile_num` DOUBLE NOT NULL DEFAULT '0' COMMENT '인장강도',";
            sqlCommand += " `elongation_num` DOUBLE NOT NULL DEFAULT '0' COMMENT '연신율',";
            sqlCommand += " `sop_check` TINYINT(1) NOT NULL DEFAULT '0' COMMENT '항복강도(체크)',";
            sqlCommand += " `tensile_check` TINYINT(1) NOT NULL DEFAULT '0' COMMENT '인장강도(체크)',";
            sqlCommand += " `elongation_check` TINYINT(1) NOT NULL DEFAULT '0' COMMENT '연신율(체크)',";
            sqlCommand += " `after_check` TINYINT(1) NOT NULL DEFAULT '0' COMMENT '시험후 시험체 관통유무',";
            sqlCommand += " `durability_check` TINYINT(1) NOT NULL DEFAULT '0' COMMENT '내구성',";
            sqlCommand += " `quality_check` TINYINT(1) NOT NULL DEFAULT '0' COMMENT '구분(품질기준)',";
            // data_created has no default and must be given on insert, while data_updated is kept
            // by MySQL itself: set to the current time on insert and refreshed whenever the row
            // changes.
            sqlCommand += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            sqlCommand += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            sqlCommand += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            sqlCommand += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            sqlCommand += " PRIMARY KEY(`midx`),";
            sqlCommand += " INDEX `fk_acceptance_inspection__ac_ccode` (`acc_code`),";
            // acc_code links each inspection to a category. ON DELETE CASCADE means deleting a
            // category deletes its inspections, and that whole delete fails if
            // buy_d.accept_ins_midx still points at any of them, because that key uses RESTRICT.
            sqlCommand += " CONSTRAINT `fk_acceptance_inspection__midx` FOREIGN KEY(`acc_code`) REFERENCES `acceptance_trials_category` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
            sqlCommand += " )";
            sqlCommand += " COMMENT = '인수검사'";
            sqlCommand += " COLLATE = 'utf8_general_ci'";
            sqlCommand += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuerySilent(sqlCommand);

            #endregion

            #region lot_stock - 제품 입고내역
            // Lot receipt ledger: each row records a product received at an office and storehouse
            // under an aggregate and an individual lot number. f_qty and c_qty hold the first
            // received quantity and the current quantity separately. midx is generated, and
            // buy_d.lot_midx refers to it.
            sqlCommand = "CREATE TABLE `lot_stock` (";
            sqlCommand += " `midx` INT(11) NOT NULL AUTO_INCREMENT COMMENT '마스터번호',";
            sqlCommand += " `dealdate` DATE NOT NULL COMMENT '입고일자',";
            sqlCommand += " `pcode` INT(11) NOT NULL COMMENT '상품코드',";
            // ocode and scode default to 1, so a row inserted without them lands on office 1 and
            // storehouse 1, which must then exist for the foreign keys below to accept it.
            sqlCommand += " `ocode` INT(11) NOT NULL DEFAULT '1' COMMENT '사업장코드',";
            sqlCommand += " `scode` INT(11) NOT NULL DEFAULT '1' COMMENT '창고코드',";
            sqlCommand += " `lot_num` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '로트번호[집계 로트번호]',";
            sqlCommand += " `lot_num_real` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '로트번호[개별 로트번호]',";
            sqlCommand += " `f_qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '최초입고수량',";
            sqlCommand += " `c_qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '현수량',";
            sqlCommand += " `in_type` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '입고구분[0:기초, 1:매입, 2:창고이동...]',";
            // link_key_mast and link_key_det default to '' and are each indexed, so lookups from a
            // source record by either key string stay indexed.
            sqlCommand += " `link_key_mast` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '입고key_mast(툭정자료는 없음)',";
            sqlCommand += " `link_key_det` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '입고key_det(특정자료는 없음)',";
            sqlCommand += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            sqlCommand += " PRIMARY KEY(`midx`),";
            sqlCommand += " INDEX `fk_lot_stock__ocode` (`ocode`),";
            sqlCommand += " INDEX `fk_lot_stock__pcode` (`pcode`),";
            sqlCommand += " INDEX `fk_lot_stock__scode` (`scode`),";
            sqlCommand += " INDEX `idx_lot_stock__dealdate` (`dealdate`),";
            sqlCommand += " INDEX `idx_lot_stock__lot_num` (`lot_num`),";
            sqlCommand += " INDEX `idx_lot_stock__lot_num_real` (`lot_num_real`),";
            sqlCommand += " INDEX `idx_lot_stock__link_key_mast` (`link_key_mast`),";
            sqlCommand += " INDEX `idx_lot_stock__link_key_det` (`link_key_det`),";
            // All three foreign keys RESTRICT deletes, so an office, product or storehouse that
            // still has lot rows cannot be deleted; a changed code cascades into lot_stock.
            sqlCommand += " CONSTRAINT `fk_lot_stock__ocode` FOREIGN KEY(`ocode`) REFERENCES `offices` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            sqlCommand += " CONSTRAINT `fk_lot_stock__pcode` FOREIGN KEY(`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            sqlCommand += " CONSTRAINT `fk_lot_stock__scode` FOREIGN KEY(`scode`) REFERENCES `storehouses` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT";
            sqlCommand += " )";
            sqlCommand += " COMMENT = '(가나상사주문개발)[로트관리]제품 입고내역'";
            sqlCommand += " COLLATE = 'utf8_general_ci'";
            sqlCommand += " ENGINE = INNODB";
            GVar.Db.ExecuteNonQuerySilent(sqlCommand);

            #endregion

            #region buy_d - 매입 상세
            // Runs after lot_stock and acceptance_inspection exist, since it adds foreign keys to
            // both. The new columns, indexes and constraints are all clauses of one ALTER
            // statement on buy_d.
            sqlCommand = "ALTER TABLE `buy_d`";
            sqlCommand += " ADD COLUMN `lot_seq` INT(11) NOT NULL DEFAULT '0' COMMENT '(가나상사주문개발)일별 로트순번',";
            sqlCommand += " ADD COLUMN `lot_num` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '(가나상사주문개발)로트번호[집계 로트번호]',";
            sqlCommand += " ADD COLUMN `lot_num_real` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '(가나상사주문개발)로트번호[개별 로트번호]',";
            // lot_midx and accept_ins_midx are nullable with a NULL default, so existing buy_d
            // rows satisfy the new foreign keys without pointing at any lot or inspection; lot_seq
            // and accept_yn start at 0 and the lot number columns at ''.
            sqlCommand += " ADD COLUMN `lot_midx` INT(11) NULL DEFAULT NULL COMMENT '(가나상사주문개발)로트입고KEY',";
            sqlCommand += " ADD COLUMN `accept_yn` TINYINT(1) NOT NULL DEFAULT '0' COMMENT '(가나상사주문개발)인수검사여부(0:미검사,1:검사완료)',";
            sqlCommand += " ADD COLUMN `accept_ins_midx` INT(11) NULL DEFAULT NULL COMMENT '(가나상사주문개발) 인수검사결과코드',";
            sqlCommand += " ADD INDEX `idx_buy_d__lot_num` (`lot_num`),";
            sqlCommand += " ADD INDEX `idx_buy_d__lot_num_real` (`lot_num_real`),";
            // Both links RESTRICT deletes, so a lot_stock or acceptance_inspection row referenced
            // by a purchase line cannot be removed, while a changed midx cascades into buy_d.
            sqlCommand += " ADD CONSTRAINT `fk_buy_d__lot_midx` FOREIGN KEY(`lot_midx`) REFERENCES `lot_stock` (`midx`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            sqlCommand += " ADD CONSTRAINT `fk_buy_d__accept_ins_midx` FOREIGN KEY(`accept_ins_midx`) REFERENCES `acceptance_inspection` (`midx`) ON UPDATE CASCADE ON DELETE RESTRICT";
            GVar.Db.ExecuteNonQuerySilent(sqlCommand);

            #endregion

            #region product_m - 제품
            // Adds lot and acceptance settings to product_m, after acceptance_trials_category has
            // been created. Existing products get lot_yn 0, certificate_yn 0 and accept_code 0.
            sqlCommand = "ALTER TABLE `product_m`";
            sqlCommand += " ADD COLUMN `lot_yn` TINYINT(1) NOT NULL DEFAULT '0' COMMENT '(가나상사주문개발)로트관리상품여부(0:관리안함,1:관리함)',";
            sqlCommand += " ADD COLUMN `accept_code` INT(11) NOT NULL DEFAULT '0' COMMENT '(가나상사주문개발) 인수검사항목',";
            sqlCommand += " ADD COLUMN `certificate_yn` TINYINT(1) NOT NULL DEFAULT '0' COMMENT '(가나상사주문개발) 인정관리여부(0:관리안함,1:관리함)',";
            sqlCommand += " ADD INDEX `fk_product_m__accept_code` (`accept_code`),";
            // accept_code is NOT NULL with default 0, so every existing product row refers to
            // category code 0; the constraint can only be added and hold when
            // acceptance_trials_category has a row with code 0.
            sqlCommand += " ADD CONSTRAINT `fk_product_m__accept_code` FOREIGN KEY(`accept_code`) REFERENCES `acceptance_trials_category` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT";
            GVar.Db.ExecuteNonQuerySilent(sqlCommand);

            #endregion

            // Returns true on every path; the result of each silent call is never read.
            return true;
        }

        /// <summary>
        /// Adds stockgroup to customers, with 0 filled into existing rows, then stores a fixed
        /// value under a configuration key through GVar.ConfigDB. The two actions do not depend on
        /// each other, and the method returns true without reading any result.
        /// </summary>
        private bool DbUpdate_Alrovex()
        {
            var sqlCommand = string.Empty;
            // The column comment lists 0, 1 and 2 as the values in use, but the INT column itself
            // accepts any integer; nothing in this step enforces that range.
            sqlCommand = "ALTER TABLE `customers` ADD COLUMN `stockgroup` INT(11) NOT NULL DEFAULT '0' COMMENT '재고그룹(0:직영, 1:대리점, 2:다온)'";
            GVar.Db.ExecuteNonQuerySilent(sqlCommand);

            // Stores the literal string "240110" under this key, passed as text rather than as a
            // number.
            GVar.ConfigDB.SetValue("addon_입금엑셀가져오기", "240110");
            return true;
        }


    }
}
