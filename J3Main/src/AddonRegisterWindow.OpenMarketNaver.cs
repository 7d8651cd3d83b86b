/*
 * Builds the open-market part of the database schema by sending hand-built MySQL CREATE TABLE and
 * seed INSERT statements, one at a time, to GVar.Db.ExecuteNonQuery. DbUpdate_MjOpenMarket creates
 * the shared tables for market categories, per-office market keys and product and customer
 * mappings, then calls DbUpdate_MjOpenMarket_Naver and DbUpdate_MjOpenMarket_11st in that order.
 * The Naver step adds a code dictionary with its seed rows and two tables that tie market order
 * numbers to sale and order masters. Each statement reuses one sSql string. The call order matters
 * because later tables declare foreign keys to earlier ones.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using MjLib;
using System.Net.Http;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// AddonRegisterWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class AddonRegisterWindow : Window
    {
        /// <summary>
        /// Runs the shared open-market DDL and seed data, then the market-specific steps. It always
        /// returns true once it reaches the end. The results of the ExecuteNonQuery calls are not
        /// inspected, so the boolean does not show whether any statement succeeded. The statements
        /// use plain CREATE TABLE without IF NOT EXISTS, so the method assumes none of these tables
        /// exist yet. On a database that already has them, MySQL rejects the statement, and what
        /// that means here depends on how GVar.Db reports errors.
        /// </summary>
        private bool DbUpdate_MjOpenMarket()
        {
            string sSql = string.Empty;

            #region [ DB Table Create ]

            // om_category is created first because om_sitekey references its code column. Every
            // appended fragment starts with a space, so pieces such as the closing parenthesis and
            // the COMMENT clause stay separate tokens in the joined statement.
            sSql = "CREATE TABLE `om_category` (";
            sSql += " `code` INT(11) NOT NULL AUTO_INCREMENT COMMENT '고유번호',";
            sSql += " `name` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '오픈마켓명',";
            sSql += " PRIMARY KEY(`code`)";
            sSql += " )";
            sSql += " COMMENT = '오픈마켓 카테고리'";
            sSql += " COLLATE = 'utf8_general_ci'";
            sSql += " ENGINE = INNODB";

            GVar.Db.ExecuteNonQuery(sSql);
            
            // Seeds the six market names in one multi-row INSERT and lets AUTO_INCREMENT assign
            // the codes. On a newly created table with the default increment of 1, codes follow
            // listing order: '스마트스토어' gets 1 and '쿠팡' gets 6. om_sitekey.omcode stores these
            // numbers, so reordering this list changes which market each code means.
            sSql = "INSERT INTO `om_category` (`name`) VALUES ('스마트스토어'),('G마켓/옥션'),('11번가'),('인터파크'),('위메프'),('쿠팡')";
            GVar.Db.ExecuteNonQuery(sSql);

            // Holds one row per set of market credentials for an office: ocode points to offices,
            // omcode to om_category, and the optional ccode to customers. All three foreign keys
            // use ON DELETE RESTRICT, so an office, category or customer cannot be deleted while a
            // key row references it. ON UPDATE CASCADE carries code changes through to these rows.
            // The offices and customers tables must already exist when this runs.
            sSql = "CREATE TABLE `om_sitekey` (";
            sSql += " `code` INT(11) NOT NULL AUTO_INCREMENT COMMENT '고유번호',";
            sSql += " `ocode` INT(11) NOT NULL COMMENT '사업장코드',";
            sSql += " `omcode` INT(11) NOT NULL COMMENT '오픈마켓카테고리',";
            sSql += " `key1` VARCHAR(200) NOT NULL DEFAULT '' COMMENT 'key1',";
            sSql += " `key2` VARCHAR(200) NOT NULL DEFAULT '' COMMENT 'key2',";
            sSql += " `ccode` INT(11) NULL DEFAULT NULL COMMENT '거래처코드',";
            // Per the column comment, 0 syncs orders at the market's unit price and 1 at the
            // program's own product price; new rows default to 0.
            sSql += " `sync_type` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '주문동기화구분(0:오픈마켓 상품단가, 1:천년상품단가)',";
            // accesstoken defaults to an empty string and expires_at to NULL, so a new key row has
            // no token until one is stored together with its expiry time.
            sSql += " `accesstoken` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '인증토큰' ,";
            sSql += " `expires_at` DATETIME NULL DEFAULT NULL COMMENT '인증토큰만료일시',";
            // data_created is NOT NULL and has no default, so every INSERT into this table must
            // supply it. data_updated is a TIMESTAMP that MySQL fills on insert and refreshes on
            // each update of the row; the later tables repeat this pattern.
            sSql += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            sSql += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            sSql += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            sSql += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            sSql += " PRIMARY KEY(`code`),";
            sSql += " INDEX `idx_om_sitekey__ocode` (`ocode`),";
            sSql += " INDEX `idx_om_sitekey__omcode` (`omcode`),";
            sSql += " INDEX `idx_om_sitekey__ccode` (`ccode`),";
            sSql += " CONSTRAINT `fk_om_sitekey__ocode` FOREIGN KEY(`ocode`) REFERENCES `offices` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            sSql += " CONSTRAINT `fk_om_sitekey__omcode` FOREIGN KEY(`omcode`) REFERENCES `om_category` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            sSql += " CONSTRAINT `fk_om_sitekey__ccode` FOREIGN KEY(`ccode`) REFERENCES `customers` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT";
            sSql += " )";
            sSql += " COMMENT = '오픈마켓 인증키 관리'";
            sSql += " COLLATE = 'utf8_general_ci'";
            sSql += " ENGINE = INNODB";

            GVar.Db.ExecuteNonQuery(sSql);

            // Maps a site key to an internal product (pcode), together with the market's product
            // and option numbers and names. It needs om_sitekey, created just above, and
            // product_m, which must already exist. Both foreign keys cascade on delete, so
            // removing a site key or a product removes its mapping rows as well.
            sSql = "CREATE TABLE `om_prod_sync` (";
            sSql += " `code` INT(11) NOT NULL AUTO_INCREMENT COMMENT '고유번호',";
            sSql += " `om_key` INT(11) NOT NULL COMMENT '사이트키',";
            sSql += " `pcode` INT(11) NOT NULL COMMENT '상품코드',";
            sSql += " `om_pcode` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '사이트 상품번호',";
            sSql += " `om_opcode` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '사이트 옵션번호',";
            sSql += " `om_pname` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '사이트 상품명',";
            sSql += " `om_opname` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '사이트 옵션명',";
            // Per its column comment, 0 means automatic and 1 means manual; new rows default to 0.
            sSql += " `autoyn` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '미정(0:자동, 1:수동)',";
            sSql += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            sSql += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            sSql += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            sSql += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            sSql += " PRIMARY KEY(`code`),";
            sSql += " INDEX `idx_om_prod_sync__om_key` (`om_key`),";
            sSql += " INDEX `idx_om_prod_sync__pcode` (`pcode`),";
            // Separate indexes let a query filter by the market product number or the option
            // number alone.
            sSql += " INDEX `idx_om_prod_sync__om_pcode` (`om_pcode`),";
            sSql += " INDEX `idx_om_prod_sync__om_opcode` (`om_opcode`),";
            sSql += " CONSTRAINT `fk_om_prod_sync__om_key` FOREIGN KEY(`om_key`) REFERENCES `om_sitekey` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,";
            sSql += " CONSTRAINT `fk_om_prod_sync__pcode` FOREIGN KEY(`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
            sSql += " )";
            sSql += " COMMENT = '오픈마켓 상품 매핑 테이블'";
            sSql += " COLLATE = 'utf8_general_ci'";
            sSql += " ENGINE = INNODB";

            GVar.Db.ExecuteNonQuery(sSql);

            // Maps a site key to an internal customer through the orderer name, member number and
            // member id seen on the market; each of the three has its own index, so any one can be
            // used to find the customer. Unlike the ccode reference in om_sitekey, this one
            // cascades on delete, so deleting a customer removes its mappings instead of being
            // blocked.
            sSql = "CREATE TABLE `om_cust_sync` (";
            sSql += " `code` INT(11) NOT NULL AUTO_INCREMENT COMMENT '고유번호',";
            sSql += " `om_key` INT(11) NOT NULL COMMENT '사이트키',";
            sSql += " `ccode` INT(11) NOT NULL COMMENT '거래처코드',";
            sSql += " `ordername` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '오픈마켓 주문자명',";
            sSql += " `memno` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '오픈마켓 회원번호',";
            sSql += " `memid` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '오픈마켓 회원아이디',";
            sSql += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            sSql += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            sSql += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            sSql += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            sSql += " PRIMARY KEY(`code`),";
            sSql += " INDEX `idx_om_cust_sync__om_key` (`om_key`),";
            sSql += " INDEX `idx_om_cust_sync__ccode` (`ccode`),";
            sSql += " INDEX `idx_om_cust_sync__ordername` (`ordername`),";
            sSql += " INDEX `idx_om_cust_sync__memno` (`memno`),";
            sSql += " INDEX `idx_om_cust_sync__memid` (`memid`),";
            sSql += " CONSTRAINT `fk_om_cust_sync__om_key` FOREIGN KEY(`om_key`) REFERENCES `om_sitekey` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,";
            sSql += " CONSTRAINT `fk_om_cust_sync__ccode` FOREIGN KEY(`ccode`) REFERENCES `customers` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
            sSql += " )";
            sSql += " COMMENT = '오픈마켓 거래처 매핑 테이블'";
            sSql += " COLLATE = 'utf8_general_ci'";
            sSql += " ENGINE = INNODB";

            GVar.Db.ExecuteNonQuery(sSql);

            // Links a market product and option pair to an internal product without a surrogate
            // key; the four-column primary key is the row's identity. Because om_opcode defaults
            // to an empty string rather than NULL, a product with no option still gets a complete
            // key, for example (1, 42, '12345', ''). A second insert with the same four values is
            // rejected as a duplicate.
            sSql = "CREATE TABLE `om_prod_link` (";
            sSql += " `om_key` INT(11) NOT NULL COMMENT '사이트키',";
            sSql += " `pcode` INT(11) NOT NULL COMMENT '상품코드',";
            sSql += " `om_pcode` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '사이트 상품번호',";
            sSql += " `om_opcode` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '사이트 옵션번호',";
            sSql += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            sSql += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            sSql += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            sSql += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            sSql += " PRIMARY KEY(`om_key`, `pcode`, `om_pcode`, `om_opcode`),";
            sSql += " INDEX `idx_om_prod_link__om_key` (`om_key`),";
            sSql += " INDEX `idx_om_prod_link__pcode` (`pcode`),";
            sSql += " INDEX `idx_om_prod_link__om_pmcode` (`om_pcode`),";
            sSql += " INDEX `idx_om_prod_link__om_pdcode` (`om_opcode`),";
            sSql += " CONSTRAINT `fk_om_prod_link__om_key` FOREIGN KEY(`om_key`) REFERENCES `om_category` (`code`) ON UPDATE CASCADE ON DELETE CASCADE, ";
            sSql += " CONSTRAINT `fk_om_prod_link__pcode` FOREIGN KEY(`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
            sSql += " )";
            sSql += " COMMENT = '오픈마켓-천년상품 코드 연계 테이블'";
            sSql += " COLLATE = 'utf8_general_ci'";
            sSql += " ENGINE = INNODB";

            GVar.Db.ExecuteNonQuery(sSql);

            // The Naver step must run after om_sitekey exists, because its om_naver_sale_m and
            // om_naver_ord_m tables reference om_sitekey.code; the 11st step follows it.
            DbUpdate_MjOpenMarket_Naver();
            DbUpdate_MjOpenMarket_11st();
            #endregion

            return true;
        }
        /// <summary>
        /// Creates the Naver code dictionary, seeds it, and adds the two tables that tie Naver
        /// order numbers to internal sale and order masters. It returns nothing, so a caller cannot
        /// tell from it whether the statements succeeded.
        /// </summary>
        private void DbUpdate_MjOpenMarket_Naver()
        {
            string sSql = string.Empty;

            #region [ DB Table Create ]

            // Category codes are a plain INT, not AUTO_INCREMENT, so the explicit values in the
            // seed INSERT, including 0, are stored as written. With AUTO_INCREMENT, MySQL by
            // default would replace an inserted 0 with the next sequence value.
            sSql = "CREATE TABLE `naver_code_dict_category` (";
            sSql += " `code` INT(11) NOT NULL COMMENT '카테고리 코드',";
            sSql += " `name` VARCHAR(100) NOT NULL COMMENT '코드명',";
            sSql += " `remarks` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '비고',";
            sSql += " PRIMARY KEY(`code`)";
            sSql += " )";
            sSql += " COMMENT = '오픈마켓[스마트스토어] 코드사전 카테고리'";
            sSql += " COLLATE = 'utf8_general_ci'";
            sSql += " ENGINE = INNODB";

            GVar.Db.ExecuteNonQuery(sSql);

            sSql = "CREATE TABLE `naver_code_dictionary` (";
            sSql += " `cate_code` INT(11) NOT NULL COMMENT '카테고리 코드',";
            sSql += " `code` VARCHAR(100) NOT NULL COMMENT '코드',";
            sSql += " `name` VARCHAR(100) NOT NULL COMMENT '코드명',";
            sSql += " `line` INT(11) NOT NULL COMMENT '정렬',";
            sSql += " `remarks` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '비고',";
            // The key is the pair (cate_code, code), so one code string can appear in several
            // categories: 'DELIVERY' is in both 0 and 2, and 'PAYED' in both 7 and 8. Within a
            // category codes must be unique, and utf8_general_ci compares without regard to case,
            // so 'ETC' and 'etc' would collide.
            sSql += " PRIMARY KEY(`cate_code`, `code`) USING BTREE,";
            // ON DELETE RESTRICT stops a category from being deleted while dictionary rows still
            // use it.
            sSql += " CONSTRAINT `fk_naver_code_dictionary__cate_code` FOREIGN KEY(`cate_code`) REFERENCES `naver_code_dict_category` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT";
            sSql += " )";
            sSql += " COMMENT = '오픈마켓[스마트스토어] 코드사전'";
            sSql += " COLLATE = 'utf8_general_ci'";
            sSql += " ENGINE = INNODB";

            GVar.Db.ExecuteNonQuery(sSql);

            // Categories must be inserted before the dictionary rows, because the foreign key
            // checks each row's cate_code against this table. After this statement the table holds
            // the sixteen codes 0 through 15, so only those are valid cate_code values below.
            sSql = "INSERT INTO `naver_code_dict_category` (`code`, `name`) VALUES";
            sSql += " (0, '상품문의템플릿유형'),";
            sSql += " (1, '상품판매상태코드'),";
            sSql += " (2, '배송방법코드'),";
            sSql += " (3, '배송상세상태'),";
            sSql += " (4, '택배사코드'),";
            sSql += " (5, '보류유형'),";
            sSql += " (6, '클레임요청사유'),";
            sSql += " (7, '최종변경구분'),";
            sSql += " (8, '상품주문상태'),";
            sSql += " (9, '클레임구분'),";
            sSql += " (10, '클레임상태'),";
            sSql += " (11, '선물수락상태구분'),";
            sSql += " (12, '수거상태'),";
            sSql += " (13, '발송지연사유코드'), ";
            sSql += " (14, '발주상태'), ";
            sSql += " (15, '수수료선결제상태구분')";

            GVar.Db.ExecuteNonQuery(sSql);

            // All entries go in as one multi-row INSERT. InnoDB rolls back the whole statement on
            // an error such as a duplicate key, so no rows from it would be stored. The line
            // column restarts at 1 in each category and gives the display order within it; for
            // example, category 1 runs from 'WAIT' at 1 to 'PROHIBITION' at 8.
            sSql = "INSERT INTO `naver_code_dictionary` (`cate_code`, `code`, `name`, `line`) ";
            sSql += " VALUES";
            sSql += " (0, 'PRODUCT', '상품', 1),(0, 'DELIVERY', '배송', 2),";
            sSql += " (0, 'RETURN', '반품', 3),(0, 'EXCHANGE', '교환', 4),";
            sSql += " (0, 'REFUND', '환불', 5),(0, 'ETC', '기타', 6),";
            sSql += " (1, 'WAIT', '판매대기', 1),(1, 'SALE', '판매중', 2),";
            sSql += " (1, 'OUTOFSTOCK', '품절', 3),(1, 'UNADMISSION', '승인대기', 4),";
            sSql += " (1, 'REJECTION', '승인거부', 5),(1, 'SUSPENSION', '판매중지', 6),";
            sSql += " (1, 'CLOSE', '판매종료', 7),(1, 'PROHIBITION', '판매금지', 8),";
            sSql += " (2, 'DELIVERY', '택배,등기,소포', 1),(2, 'GDFW_ISSUE_SVC', '굿스플로송장출력', 2),";
            sSql += " (2, 'VISIT_RECEIPT', '방문수령', 3),(2, 'DIRECT_DELIVERY', '직접전달', 4),";
            sSql += " (2, 'QUICK_SVC', '퀵서비스', 5),(2, 'NOTHING', '배송없음', 6),";
            sSql += " (2, 'RETURN_DESIGNATED', '지정반품택배', 7),(2, 'RETURN_DELIVERY', '일반반품택배', 8),";
            sSql += " (2, 'RETURN_INDIVIDUAL', '직접반송', 9),(2, 'RETURN_MERCHANT', '판매자직접수거', 10),";
            sSql += " (2, 'UNKNOWN', '알수없음', 11),";
            sSql += " (3, 'COLLECT_REQUEST', '수거요청', 1), (3, 'COLLECT_WAIT', '수거대기', 2),";
            sSql += " (3, 'COLLECT_CARGO', '집화', 3), (3, 'DELIVERY_COMPLETION', '배송완료', 4),";
            sSql += " (3, 'DELIVERY_FAIL', '배송실패', 5), (3, 'WRONG_INVOICE', '오류송장', 6),";
            sSql += " (3, 'COLLECT_CARGO_FAIL', '집화실패', 7), (3, 'COLLECT_CARGO_CANCEL', '집화취소', 8),";
            sSql += " (3, 'NOT_TRACKING', '배송추적없음', 9),";
            sSql += " (4, 'CJGLS', 'CJ대한통운', 1), (4, 'KGB', '로젠택배', 2), (4, 'EPOST', '우체국택배', 3),";
            sSql += " (4, 'REGISTPOST', '우편등기', 4), (4, 'HANJIN', '한진택배', 5),";
            sSql += " (4, 'HYUNDAI', '롯데택배', 6), (4, 'DAESIN', '대신택배', 7), (4, 'ILYANG', '일양로지스', 8),";
            sSql += " (4, 'KDEXP', '경동택배', 9), (4, 'CHUNIL', '천일택배', 10), (4, 'CH1', '기타택배', 11),";
            sSql += " (4, 'HDEXP', '합동택배', 12), (4, 'CVSNET', 'GSPostbox택배', 13), (4, 'DHL', 'DHL', 14),";
            sSql += " (4, 'FEDEX', 'FEDEX', 15), (4, 'GSMNTON', 'GSMNTON', 16), (4, 'WARPEX', '워펙스코리아', 17),";
            sSql += " (4, 'WIZWA', 'WIZWA', 18), (4, 'EMS', 'EMS', 19), (4, 'DHLDE', 'DHL(독일)', 20),";
            sSql += " (4, 'ACIEXPRESS', 'ACI', 21), (4, 'EZUSA', 'EZUSA', 22), (4, 'PANTOS', '범한판토스', 23),";
            sSql += " (4, 'UPS', 'UPS', 24), (4, 'HLCGLOBAL', '롯데글로벌로지스(국제택배)', 25), (4, 'KOREXG', 'CJ대한통운(국제택배)', 26),";
            sSql += " (4, 'TNT', 'TNT', 27), (4, 'SWGEXP', '성원글로벌', 28), (4, 'DAEWOON', '대운글로벌', 29),";
            sSql += " (4, 'USPS', 'USPS', 30), (4, 'IPARCEL', 'i-parcel', 31), (4, 'KUNYOUNG', '건영택배', 32),";
            sSql += " (4, 'HPL', '한의사랑택배', 33), (4, 'SLX', 'SLX택배', 34), (4, 'HONAM', '호남택배', 35),";
            sSql += " (4, 'GSIEXPRESS', 'GSI익스프레스', 36), (4, 'SEBANG', '세방택배', 37), (4, 'NONGHYUP', '농협택배', 38),";
            sSql += " (4, 'CUPARCEL', 'CU편의점택배', 39), (4, 'AIRWAY', 'AIRWAY익스프레스', 40),";
            sSql += " (4, 'HOMEPICK', '홈픽택배', 41), (4, 'APEX', 'APEX', 42), (4, 'CWAYEXPRESS', 'CwayExpress', 43),";
            sSql += " (4, 'YONGMA', '용마로지스', 44), (4, 'EUROPARCEL', 'EuroParcel', 45), (4, 'KGSL', '로젝스', 46),";
            sSql += " (4, 'GOS', 'GOS당일택배', 47), (4, 'GSPOSTBOX', 'GSPostbox퀵', 48), (4, 'ADCAIR', 'ADC항운택배', 49),";
            sSql += " (4, 'DONGGANG', '동강물류', 50), (4, 'KIN', '경인택배', 51), (4, 'HANWOORI', '한우리물류', 52),";
            sSql += " (4, 'LGLOGISTICS', 'LG전자물류', 53), (4, 'GENERALPOST', '일반우편', 54), (4, 'HANDALUM', '한달음택배', 55),";
            sSql += " (4, 'HOWSER', '하우저택배', 56), (4, 'WEVILL', '우리동네택배', 57), (4, 'ACE', 'ACEExpress', 58),";
            sSql += " (4, 'QXPRESS', '큐익스프레스', 59), (4, 'LINEEXP', '라인익스프레스', 60), (4, 'SMARTLOGIS', '스마트로지스', 61),";
            sSql += " (4, 'DAELIM', '대림통운', 62), (4, 'EUNHA', '은하쉬핑', 63), (4, 'HOMEINNO', '홈이노베이션로지스', 64),";
            sSql += " (4, 'HYBRID', 'HI택배', 65), (4, 'WOORIHB', '우리한방택배', 66), (4, 'YJSWORLD', 'YJS글로벌', 67),";
            sSql += " (4, 'YJS', 'YJS글로벌(영국)', 68), (4, 'CRLX', '시알로지텍', 69), (4, 'ANYTRACK', '애니트랙', 70),";
            sSql += " (4, 'BRIDGE', '브릿지로지스', 71), (4, 'GPSLOGIX', 'GPSLOGIX', 72), (4, 'ESTHER', '에스더쉬핑', 73),";
            sSql += " (4, 'LOTOS', '로토스', 74), (4, 'UFREIGHT', '유프레이트코리아', 75),";
            sSql += " (4, 'IK', 'IK물류', 76), (4, 'SUNGHUN', '성훈물류', 77),";
            sSql += " (5, 'RETURN_DELIVERYFEE', '반품배송비청구', 1), (5, 'EXTRAFEEE', '추가비용청구', 2),";
            sSql += " (5, 'RETURN_DELIVERYFEE_AND_EXTRAFEEE', '반품배송비+추가비용청구', 3), (5, 'RETURN_PRODUCT_NOT_DELIVERED', '반품상품미입고', 4),";
            sSql += " (5, 'ETC', '기타사유', 5), (5, 'EXCHANGE_DELIVERYFEE', '교환배송비청구', 6),";
            sSql += " (5, 'EXCHANGE_EXTRAFEE', '추가교환비용청구', 7), (5, 'EXCHANGE_PRODUCT_READY', '교환상품준비중', 8),";
            sSql += " (5, 'EXCHANGE_PRODUCT_NOT_DELIVERED', '교환상품미입고', 9), (5, 'EXCHANGE_HOLDBACK', '교환구매확정보류', 10),";
            sSql += " (5, 'SELLER_CONFIRM_NEED', '판매자확인필요', 11), (5, 'PURCHASER_CONFIRM_NEED', '구매자확인필요', 12),";
            sSql += " (5, 'SELLER_REMIT', '판매자직접송금', 13), (5, 'ETC2', '기타', 14),";
            sSql += " (6, 'INTENT_CHANGED', '구매의사취소', 1), (6, 'COLOR_AND_SIZE', '색상및사이즈변경', 2),";
            sSql += " (6, 'WRONG_ORDER', '다른상품잘못주문', 3), (6, 'PRODUCT_UNSATISFIED', '서비스불만족', 4),";
            sSql += " (6, 'DELAYED_DELIVERY', '배송지연', 5), (6, 'SOLD_OUT', '상품품절', 6),";
            sSql += " (6, 'DROPPED_DELIVERY', '배송누락', 7), (6, 'NOT_YET_DELIVERY', '미배송', 8),";
            sSql += " (6, 'BROKEN', '상품파손', 9), (6, 'INCORRECT_INFO', '상품정보상이', 10),";
            sSql += " (6, 'WRONG_DELIVERY', '오배송', 11), (6, 'WRONG_OPTION', '색상등다른상품잘못배송', 12),";
            sSql += " (6, 'SIMPLE_INTENT_CHANGED', '단순변심', 13), (6, 'MISTAKE_ORDER', '주문실수', 14),";
            // Names need not be unique, because only (cate_code, code) forms the key: '배송지연' is
            // stored both for DELAYED_DELIVERY and for DELAYED_DELIVERY_BY_PURCHASER.
            sSql += " (6, 'ETC', '기타', 15), (6, 'DELAYED_DELIVERY_BY_PURCHASER', '배송지연', 16),";
            sSql += " (6, 'INCORRECT_INFO_BY_PURCHASER', '상품정보상이', 17), (6, 'PRODUCT_UNSATISFIED_BY_PURCHASER', '서비스불만족', 18),";
            sSql += " (6, 'NOT_YET_DISCUSSION', '상호협의가완료되지않은주문건', 19), (6, 'OUT_OF_STOCK', '재고부족으로인한판매불가', 20),";
            sSql += " (6, 'SALE_INTENT_CHANGED', '판매의사변심으로인한거부', 21), (6, 'NOT_YET_PAYMENT', '구매자의미결제로인한거부', 22),";
            sSql += " (6, 'NOT_YET_RECEIVE', '상품미수취', 23), (6, 'WRONG_DELAYED_DELIVERY', '오배송및지연', 24),";
            sSql += " (6, 'BROKEN_AND_BAD', '파손및불량', 25), (6, 'RECEIVING_DUE_DATE_OVER', '수락기한만료', 26),";
            sSql += " (6, 'RECEIVER_MISMATCHED', '수신인불일치', 27), (6, 'GIFT_INTENT_CHANGED', '보내기취소', 28),";
            sSql += " (6, 'GIFT_REFUSAL', '선물거절', 29), (6, 'MINOR_RESTRICTED', '상품수신불가', 30),";
            sSql += " (6, 'RECEIVING_BLOCKED', '상품수신불가', 31), (6, 'UNDER_QUANTITY', '주문수량미달', 32),";
            sSql += " (6, 'ASYNC_FAIL_PAYMENT', '결제승인실패', 33), (6, 'ASYNC_LONG_WAIT_PAYMENT', '결제승인실패', 34),";
            sSql += " (7, 'PAY_WAITING', '결제대기', 1), (7, 'PAYED', '결제완료', 2),";
            sSql += " (7, 'EXCHANGE_OPTION', '옵션변경', 3), (7, 'DELIVERY_ADDRESS_CHANGED', '배송지변경', 4),";
            sSql += " (7, 'GIFT_RECEIVED', '선물수락', 5), (7, 'CLAIM_REJECTED', '클레임철회', 6),";
            sSql += " (7, 'DISPATCHED', '발송처리', 7), (7, 'CLAIM_REQUESTED', '클레임요청', 8),";
            sSql += " (7, 'COLLECT_DONE', '수거완료', 9), (7, 'CLAIM_HOLDBACK_RELEASED', '클레임보류해제', 10),";
            sSql += " (7, 'CLAIM_COMPLETED', '클레임완료', 11), (7, 'PURCHASE_DECIDED', '구매확정', 12),";
            sSql += " (7, 'HOPE_DELIVERY_INFO_CHANGED', '배송희망일변경', 13),";
            sSql += " (8, 'PAYMENT_WAITING', '결제대기', 1), (8, 'PAYED', '결제완료', 2),";
            sSql += " (8, 'DELIVERING', '배송중', 3), (8, 'DELIVERED', '배송완료', 4),";
            sSql += " (8, 'PURCHASE_DECIDED', '구매확정', 5), (8, 'EXCHANGED', '교환', 6),";
            sSql += " (8, 'CANCELED', '취소', 7), (8, 'RETURNED', '반품', 8),";
            sSql += " (8, 'CANCELED_BY_NOPAYMENT', '미결제취소', 9),";
            sSql += " (9, 'CANCEL', '취소', 1), (9, 'RETURN', '반품', 2),";
            sSql += " (9, 'EXCHANGE', '교환', 3), (9, 'PURCHASE_DECISION_HOLDBACK', '구매확정보류', 4),";
            sSql += " (9, 'ADMIN_CANCEL', '직권취소', 5),";
            sSql += " (10, 'CANCEL_REQUEST', '취소요청', 1), (10, 'CANCELING', '취소처리중', 2),";
            sSql += " (10, 'CANCEL_DONE', '취소처리완료', 3), (10, 'CANCEL_REJECT', '취소철회', 4),";
            sSql += " (10, 'RETURN_REQUEST', '반품요청', 5), (10, 'EXCHANGE_REQUEST', '교환요청', 6),";
            sSql += " (10, 'COLLECTING', '수거처리중', 7), (10, 'COLLECT_DONE', '수거완료', 8),";
            sSql += " (10, 'EXCHANGE_REDELIVERING', '교환재배송중', 9), (10, 'RETURN_DONE', '반품완료', 10),";
            sSql += " (10, 'EXCHANGE_DONE', '교환완료', 11), (10, 'RETURN_REJECT', '반품철회', 12),";
            sSql += " (10, 'EXCHANGE_REJECT', '교환철회', 13), (10, 'PURCHASE_DECISION_HOLDBACK', '구매확정보류', 14),";
            sSql += " (10, 'PURCHASE_DECISION_REQUEST', '구매확정요청', 15), (10, 'PURCHASE_DECISION_HOLDBACK_RELEASE', '구매확정보류해제', 16),";
            sSql += " (10, 'ADMIN_CANCELING', '직권취소중', 17), (10, 'ADMIN_CANCEL_DONE', '직권취소완료', 18),";
            sSql += " (10, 'ADMIN_CANCEL_REJECT', '직권취소철회', 19),";
            sSql += " (11, 'WAIT_FOR_RECEIVING', '수락대기', 1), (11, 'RECEIVED', '수락완료', 2),";
            sSql += " (12, 'NOT_REQUESTED', '수거미요청', 1), (12, 'COLLECT_REQUEST_TO_AGENT', '수거지시완료', 2),";
            sSql += " (12, 'COLLECT_REQUEST_TO_DELIVERY_COMPANY', '수거요청', 3), (12, 'COLLECT_WAITING', '택배사수거예정', 4),";
            sSql += " (12, 'DELIVERING', '수거진행중', 5), (12, 'DELIVERED', '수거완료', 6),";
            sSql += " (12, 'DELIVERY_FAILED', '배송실패', 7), (12, 'COLLECT_FAILED', '수거실패', 8),";
            sSql += " (12, 'WRONG_INVOICE', '오류송장', 9), (12, 'COLLECT_CANCELED', '수거취소', 10),";
            sSql += " (13, 'PRODUCT_PREPARE', '상품준비중', 1), (13, 'CUSTOMER_REQUEST', '고객요청', 2),";
            sSql += " (13, 'CUSTOM_BUILD', '주문제작', 3), (13, 'RESERVED_DISPATCH', '예약발송', 4),";
            sSql += " (13, 'OVERSEA_DELIVERY', '해외배송', 5), (13, 'ETC', '기타', 6),";
            sSql += " (14, 'NOT_YET', '발주미확인', 1), (14, 'OK', '발주확인', 2),";
            sSql += " (14, 'CANCEL', '발주확인해제', 3),";
            sSql += " (15, 'GENERAL_PRD', '일반상품', 1), (15, 'PRE_PAY_PRD_NO_PAY', '선차감(차감전)', 2),";
            sSql += " (15, 'PRE_PAY_PRD_PAYED', '선차감(차감후)', 3)";

            GVar.Db.ExecuteNonQuery(sSql);

            // Ties a Naver order number to an internal sale master (sale_m.midx) for one site key.
            // The primary key (om_key, midx, orderid) lets one master link to several order
            // numbers and one order number link to several masters; only the exact triple must be
            // unique. Because om_key leads the key, the separate midx and orderid indexes serve
            // lookups by either value alone.
            sSql = "CREATE TABLE `om_naver_sale_m` (";
            sSql += " `om_key` INT(11) NOT NULL COMMENT '사이트키',";
            sSql += " `midx` INT(11) NOT NULL COMMENT '마스터번호',";
            sSql += " `orderid` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '주문번호',";
            sSql += " PRIMARY KEY(`om_key`, `midx`, `orderid` ),";
            sSql += " INDEX `idx_om_naver_sale_m__midx` (`midx`),";
            sSql += " INDEX `idx_om_naver_sale_m__orderid` (`orderid`),";
            sSql += " CONSTRAINT `fk_om_naver_sale_m__om_key` FOREIGN KEY(`om_key`) REFERENCES `om_sitekey` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,";
            // Both foreign keys cascade on delete, so removing the site key or the sale master
            // also removes these link rows. sale_m must already exist when this runs.
            sSql += " CONSTRAINT `fk_om_naver_sale_m__midx` FOREIGN KEY(`midx`) REFERENCES `sale_m` (`midx`) ON UPDATE CASCADE ON DELETE CASCADE";
            sSql += " )";
            sSql += " COMMENT = '오픈마켓[스마트스토어] 매출동기화'";
            sSql += " COLLATE = 'utf8_general_ci'";
            sSql += " ENGINE = INNODB";

            GVar.Db.ExecuteNonQuery(sSql);

            // Has the same layout as om_naver_sale_m, but midx points to sale_ord_m, so these rows
            // link Naver order numbers to order masters rather than sale masters. Deleting the
            // order master or the site key cascades to them.
            sSql = "CREATE TABLE `om_naver_ord_m` (";
            sSql += " `om_key` INT(11) NOT NULL COMMENT '사이트키',";
            sSql += " `midx` INT(11) NOT NULL COMMENT '마스터번호',";
            sSql += " `orderid` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '주문번호',";
            sSql += " PRIMARY KEY(`om_key`, `midx`, `orderid`),";
            sSql += " INDEX `idx_om_naver_ord_m__orderid` (`orderid`),";
            sSql += " INDEX `idx_om_naver_ord_m__midx` (`midx`),";
            sSql += " CONSTRAINT `fk_om_naver_ord_m__om_key` FOREIGN KEY(`om_key`) REFERENCES `om_sitekey` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,";
            sSql += " CONSTRAINT `fk_om_naver_ord_m__midx` FOREIGN KEY(`midx`) REFERENCES `sale_ord_m` (`midx`) ON UPDATE CASCADE ON DELETE CASCADE";
            sSql += " )";
            sSql += " COMMENT = '오픈마켓[스마트스토어] 주문동기화'";
            sSql += " COLLATE = 'utf8_general_ci'";
            sSql += " ENGINE = INNODB";

            GVar.Db.ExecuteNonQuery(sSql);

            #endregion
        }
    }
}
