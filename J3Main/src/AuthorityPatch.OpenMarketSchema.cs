/*
 * Brings the open-market part of the database schema forward by running, in order, each numbered
 * upgrade step whose threshold is above the version passed in. Each step builds SQL text in the
 * shared query string and sends it through m_db one statement at a time, so later statements can
 * rely on tables, columns and rows made by earlier ones. Steps are cumulative: a database at
 * version 2 gets steps 3 through 6, one at 0 gets all six, and one at 6 or higher gets none. The
 * work is adding columns to existing tables, creating code-dictionary, sync-link and
 * invoice-layout tables, and seeding them with fixed lookup rows.
 */
using System.Resources;
using System.Windows;
using MjLib;
using DevExpress.Xpf.Grid;
using MjLib.DB;
using MjWpfControls;

namespace J3Main {
    partial class AuthorityPatch {
        /// <summary>
        /// _iCur_Ver is the version the database is already at; each if below compares against it
        /// on its own instead of using else-if, which lets one call apply several steps in a row.
        /// The comparisons are strict, so a value of 3 means steps 1 to 3 count as applied and only
        /// the &lt; 4, &lt; 5 and &lt; 6 blocks run. Nothing here records the new version; the
        /// caller gets only the returned flag.
        /// </summary>
        private bool MjOpenMarket_Det(int _iCur_Ver) {
            // Reused by every step; each block assigns a fresh statement before its first append,
            // so text never carries over from one statement into the next.
            string query = string.Empty;

            // Step 1. NOT NULL DEFAULT '' fills every existing om_sitekey row with an empty key3,
            // so the ALTER works on a populated table; AFTER key2 needs key2 to exist or the ALTER
            // is rejected.
            if (_iCur_Ver < 1) {
				query = @"ALTER TABLE `om_sitekey` ADD COLUMN `key3` VARCHAR(200) NOT NULL DEFAULT '' COMMENT 'key3' AFTER `key2`";
                m_db.ExecuteNonQuery(query);
            }

            // Step 2 creates a code dictionary pair, seeds it, then creates two link tables. Order
            // inside the block matters: the category table must exist before the dictionary
            // table's foreign key can reference it, and category rows must be inserted before
            // dictionary rows, because InnoDB checks each dictionary row's cate_code against
            // coupang_code_dict_category at insert time.
            if (_iCur_Ver < 2) {
                // Each appended piece begins with a space so words from consecutive pieces stay
                // separated once concatenated; dropping that leading space would glue tokens
                // together into invalid SQL.
                query = @"CREATE TABLE `coupang_code_dict_category` (";
                query += @" `code` INT(11) NOT NULL COMMENT '카테고리 코드',";
                query += @" `name` VARCHAR(100) NOT NULL COMMENT '코드명',";
                query += @" `remarks` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '비고',";
                // Category codes are the whole key, so each number can appear once; the seed below
                // uses 0 through 59 exactly once each.
                query += @" PRIMARY KEY(`code`)";
                query += @" )";
                query += @" COMMENT = '오픈마켓[쿠팡] 코드사전 카테고리'";
                query += @" COLLATE = 'utf8_general_ci'";
                query += @" ENGINE = INNODB";
                m_db.ExecuteNonQuery(query);

                // The composite key (cate_code, code) lets the same code string appear in several
                // categories while a repeat inside one category is rejected. ON DELETE RESTRICT
                // blocks deleting a category that still has entries, and ON UPDATE CASCADE carries
                // a changed category code over to its entries.
                query = @"CREATE TABLE `coupang_code_dictionary` (";
                query += @" `cate_code` INT(11) NOT NULL COMMENT '카테고리 코드',";
                query += @" `code` VARCHAR(100) NOT NULL COMMENT '코드',";
                query += @" `name` VARCHAR(100) NOT NULL COMMENT '코드명',";
                // line has no default, so every insert into this table must give it explicitly.
                query += @" `line` INT(11) NOT NULL COMMENT '정렬',";
                query += @" `remarks` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '비고',";
                query += @" PRIMARY KEY(`cate_code`, `code`) USING BTREE,";
                query += @" CONSTRAINT `fk_coupang_code_dictionary__cate_code` FOREIGN KEY(`cate_code`) REFERENCES `coupang_code_dict_category` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT";
                query += @" )";
                query += @" COMMENT = '오픈마켓[쿠팡] 코드사전'";
                query += @" COLLATE = 'utf8_general_ci'";
                query += @" ENGINE = INNODB";

                m_db.ExecuteNonQuery(query);

                // Seeds the 60 categories 0 to 59 in one multi-row INSERT; these code values are
                // what dictionary rows point at. When adding a category, put a comma after the
                // current last tuple and none after the new one, since a trailing comma makes the
                // whole statement fail.
                query = @"INSERT INTO `coupang_code_dict_category` (`code`, `name`) VALUES";
                query += @" (0, '상품_등록상품상태'),";
                query += @" (1, '상품_배송방법'),";
                query += @" (2, '상품_배송비종류'),";
                query += @" (3, '상품_도서산간_배송여부'),";
                query += @" (4, '상품_묶음_배송여부'),";
                query += @" (5, '상품_19세이상'),";
                query += @" (6, '상품_과세여부'),";
                query += @" (7, '상품_병행수입여부'),";
                query += @" (8, '상품_해외구매대행여부'),";
                query += @" (9, '상품_이미지타입'),";
                query += @" (10, '상품_컨텐츠타입'),";
                query += @" (11, '상품_컨텐츠_세부타입'),";
                query += @" (12, '상품_카테고리_상품상태'),";
                query += @" (13, '물류_주소타입'), ";
                query += @" (14, '물류_반품_택배사코드'), ";
                query += @" (15, '물류_반품_주소타입'),";
                query += @" (16, '물류_송장업로드결과'),";
                query += @" (17, '물류_택배사코드'),";
                query += @" (18, '카테고리_필수여부'),";
                query += @" (19, '카테고리_데이터형식'),";
                query += @" (20, '카테고리_구매옵션검색옵션'),";
                query += @" (21, '카테고리_상품인증_필수여부'),";
                query += @" (22, '카테고리_노출카테고리상태'),";
                query += @" (23, '배송_교환_발주서상태'),";
                query += @" (24, '배송_주문서_상품취소사유_중_대분류사유코드'),";
                query += @" (25, '배송_주문서_상품취소사유_중_중분류사유코드'),";
                query += @" (26, '반품_반품상태'),";
                query += @" (27, '반품_취소상태'),";
                query += @" (28, '반품_취소진행상태'),";
                query += @" (29, '반품_교환_귀책타입'),";
                query += @" (30, '반품_완료확인종류'),";
                query += @" (31, '반품_상품출고여부'),";
                query += @" (32, '반품_반품귀책'),";
                query += @" (33, '교환_진행상태'),";
                query += @" (34, '교환_주문배송상태'),";
                query += @" (35, '교환_접수경로'),";
                query += @" (36, '교환_최초등록자유형'),";
                query += @" (37, '교환_수정자'),";
                query += @" (38, '교환_배송타입'),";
                query += @" (39, '교환_재배송상태'),";
                query += @" (40, '교환_회수상태'),";
                query += @" (41, '교환_반품상태코드'),";
                query += @" (42, '교환_출고상태'),";
                query += @" (43, '교환_확인유형'),";
                query += @" (44, '교환_회수상태2'),";
                query += @" (45, '교환_안심번호상태'),";
                query += @" (46, '쿠폰_발행처리상태'),";
                query += @" (47, '쿠폰_요청타입'),";
                query += @" (48, '쿠폰_상태1'),";
                query += @" (49, '쿠폰_상태2'),";
                query += @" (50, '쿠폰_정책유형'),";
                query += @" (51, '쿠폰할인금액또는비율'),";
                query += @" (52, 'CS_답변상태'),";
                query += @" (53, 'CS_고객센터문의상태'),";
                query += @" (54, 'CS_판매자이관글_완료사유'),";
                query += @" (55, '정산_매출내역_항목구분'),";
                query += @" (56, '정산_정산유형'),";
                query += @" (57, '정산_지급상태'),";
                query += @" (58, '반품_VOC'),";
                query += @" (59, '배송방법')";
                m_db.ExecuteNonQuery(query);

                // One INSERT carries every dictionary entry for categories 0 to 59. Within a
                // category, line gives display order starting at 1, e.g. category 0 runs from
                // IN_REVIEW at 1 to DELETED at 7. Because this is a single statement on InnoDB,
                // one bad tuple, such as a repeated (cate_code, code) pair or a cate_code with no
                // category row, undoes the whole insert, not just that row.
                query = @"INSERT INTO `coupang_code_dictionary` (`cate_code`, `code`, `name`, `line`) ";
                query += @" VALUES";
                query += @" (0, 'IN_REVIEW', '심사중', 1),(0, 'SAVED', '임시저장', 2),";
                query += @" (0, 'APPROVING', '승인대기중', 3),(0, 'APPROVED', '승인완료', 4),";
                query += @" (0, 'PARTIAL_APPROVED', '부분승인완료', 5),(0, 'DENIED', '승인반려', 6),(0, 'DELETED', '상품삭제', 7),";
                query += @" (1, 'SEQUENCIAL', '일반배송(순차배송)', 1),(1, 'COLD_FRESH', '신선냉동', 2),(1, 'MAKE_ORDER', '주문제작', 3),";
                query += @" (1, 'AGENT_BUY', '구매대행', 4),(1, 'VENDOR_DIRECT', '설치배송 또는 판매자 직접 전달', 5),";
                query += @" (2, 'FREE', '무료배송', 1),(2, 'NOT_FREE', '유료배송', 2),";
                query += @" (2, 'CHARGE_RECEIVED', '착불배송', 3),(2, 'CONDITIONAL_FREE', '조건부 무료배송', 4),";
                query += @" (3, 'Y', '도서산간 배송', 1),(3, 'N', '도서산간 배송안함', 2),";
                query += @" (4, 'UNION_DELIVERY', '묶음 배송 가능', 1),(4, 'NOT_UNION_DELIVERY', '묶음 배송 불가능', 2),";
                query += @" (5, 'ADULT_ONLY', '19세이상 구입 가능 상품', 1),(5, 'EVERYONE', '전연령 구입 가능 상품', 2),";
                // Category 6 reuses the code 'FREE' already given to category 2; this is accepted
                // only because cate_code is part of the primary key.
                query += @" (6, 'TAX', '과세', 1),(6, 'FREE', '비과세', 2),";
                query += @" (7, 'PARALLEL_IMPORTED', '병행수입', 1),(7, 'NOT_PARALLEL_IMPORTED', '병행수입 아님', 2),";
                query += @" (8, 'OVERSEAS_PURCHASED', '구매대행', 1),(8, 'NOT_OVERSEAS_PURCHASED', '구매대행 아님', 2),";
                query += @" (9, 'REPRESENTATION', '대표이미지', 1),(9, 'DETAIL', '기타이미지', 2),(9, 'USED_PRODUCT', '중고상태 이미지', 3),";
                query += @" (10, 'IMAGE', '이미지', 1),(10, 'IMAGE_NO_SPACE', '이미지(공백없음)', 2),(10, 'TEXT', '텍스트', 3),";
                query += @" (10, 'IMAGE_TEXT', '이미지-텍스트', 4),(10, 'TEXT_IMAGE', '텍스트-이미지', 5),(10, 'IMAGE_IMAGE', '이미지-이미지', 6),";
                query += @" (10, 'TEXT_TEXT', '텍스트-텍스트', 7),(10, 'TITLE', '제목', 8),(10, 'HTML', 'HTML', 9),";
                query += @" (11, 'IMAGE', '이미지', 1),(11, 'TEXT', '텍스트', 2),";
                query += @" (12, 'NEW', '새 상품', 1),(12, 'REFURBISHED', '리퍼', 2),";
                query += @" (12, 'USED_BEST', '중고(최상)', 3),(12, 'USED_GOOD', '중고(상)', 4),(12, 'USED_NORMAL', '중고(중)', 5),";
                query += @" (13, 'JIBUN', '지번', 1),(13, 'ROADNAME', '도로명', 2),(13, 'OVERSEA', '해외', 3),";
                // Category 14 shares many codes with category 17 below but numbers them on its
                // own, so the same code can carry a different line value in each category.
                query += @" (14, 'HYUNDAI', '롯데택배', 1),(14, 'KGB', '로젠택배', 2),(14, 'EPOST', '우체국', 3),";
                query += @" (14, 'HANJIN', '한진택배', 4),(14, 'CJGLS', 'CJ대한통운', 5),(14, 'ILYANG', '일양택배', 6),";
                query += @" (15, 'JIBUN', '지번', 1),(15, 'ROADNAME', '도로명', 2),";
                query += @" (16, 'OK', '성공', 1),(16, 'NOT_FOUND_SHIPMENT_BOX', '존재하지 않는 송장번호입니다.', 2),(16, 'INVALID_STATUS', '배송진행상태가 유효하지 않습니다.', 3),";
                query += @" (16, 'PERMISSION_DENIED', '권한이 없습니다.', 4),(16, 'DUPLICATE_INVOICE_NUMBER', '이미 저장된 송장번호가 있습니다.', 5),(16, 'INVALID_INVOICE_NUMBER', '송장번호가 유효하지 않습니다.', 6),";
                query += @" (16, 'ORDER_DELIVERY_CANCELED', '취소된 주문건입니다. or 출고 준비중 상태인경우-> 출고중지 요청건입니다.', 7),(16, 'ORDER_DELIVERY_PARTIAL_STOP_REQUESTED', '출고중지 요청건입니다.', 8),(16, 'ORDER_DELIVERY_CANCELED_HOLDING_FOR_CANCEL', '취소대기상태의 주문건입니다.', 9),";
                query += @" (16, 'UNDEFINED_ERROR_OCCUR', '알수없는 오류', 10),(16, 'NOT_ALLOW_INVOICE_NUMBER_RE_UPLOAD', '이미 저장된 송장번호가 있어, 송장번호 등록이 불가능합니다. (동일송장번호 업로드 조건 : 주문자/수취인정보 동일)', 11),(16, 'NOT_FOUND_INVOICE_NUMBER', '이미 출고 예정일이 등록된 상품이어서 운송장 번호를 입력하셔야 합니다.', 12),";
                query += @" (16, 'NOT_FOUND_VENDOR_ITEM', '합포장건 중 누락된 상품이 있습니다.', 13),(16, 'NOT_ALLOW_VENDOR_DIRECT', '업체직송은 분리배송 할 수 없습니다.', 14),(16, 'PSD_NOT_ALLOW_TO_CHANGE', '출고예정일은 최초 등록 이후 변경 할 수 없습니다.', 15),";
                query += @" (16, 'NOT_ALLOW_SEPARATE_AFTER_NORMAL_DELIVERY', '일반배송 접수 후 분리배송을 다시 할 수 없습니다.', 16),(16, 'IS_SEPARATE_MUST_BE_TRUE_WHEN_SEPARATE_DELIVERY', '분리배송 접수 후 일반배송으로 처리 할 수 없습니다. 분리배송 여부를 Y로 수정하시기 바랍니다.', 17),(16, 'NOT_ALLOW_SEPARATE_WHEN_ONE_VENDOR_ITEM', '상품이 한가지인 경우 분리배송 할 수 없습니다.', 18),";
                // Category 17 is the longest list, with line going from 1 on its first entry to
                // 161 on ICS at the end; nothing in the schema makes line unique, so the ordering
                // is held only by these literal numbers.
                query += @" (17,'HYUNDAI','롯데택배',1),(17,'KGB','로젠택배',2),(17,'EPOST','우체국',3),";
                query += @" (17,'HANJIN','한진택배',4),(17,'CJGLS','CJ대한통운',5),(17,'KDEXP','경동택배',6),";
                query += @" (17,'DIRECT','업체직송',7),(17,'ILYANG','일양택배',8),(17,'CHUNIL','천일특송',9),";
                query += @" (17,'AJOU','아주택배',10),(17,'CSLOGIS','SC로지스',11),(17,'DAESIN','대신택배',12),";
                query += @" (17,'CVS','CVS택배',13),(17,'HDEXP','합동택배',14),(17,'DHL','DHL',15),";
                query += @" (17,'UPS','UPS',16),(17,'FEDEX','FEDEX',17),(17,'REGISTPOST','우편등기',18),";
                query += @" (17,'EMS','우체국EMS',19),(17,'TNT','TNT',20),(17,'USPS','USPS',21),";
                query += @" (17,'IPARCEL','i-parcel',22),(17,'GSMNTON','GSMNtoN',23),(17,'SWGEXP','성원글로벌',24),";
                query += @" (17,'PANTOS','범한판토스',25),(17,'ACIEXPRESS','ACIExpress',26),(17,'DAEWOON','대운글로벌',27),";
                query += @" (17,'AIRBOY','에어보이익스프레스',28),(17,'KGLNET','KGL네트웍스',29),(17,'KUNYOUNG','건영택배',30),";
                query += @" (17,'SLX','SLX택배',31),(17,'HONAM','호남택배',32),(17,'LINEEXPRESS','LineExpress',33),";
                query += @" (17,'TWOFASTEXP','2FastsExpress',34),(17,'HPL','한의사랑택배',35),(17,'GOODSTOLUCK','굿투럭',36),";
                query += @" (17,'KOREXG','CJ대한통운특',37),(17,'HANDEX','한덱스',38),(17,'BGF','BGF',39),";
                query += @" (17,'ECMS','ECMS익스프레스',40),(17,'WONDERS','원더스퀵',41),(17,'YONGMA','용마로지스',42),";
                query += @" (17,'SEBANG','세방택배',43),(17,'NHLOGIS','농협택배',44),(17,'LOTTEGLOBAL','롯데글로벌',45),";
                query += @" (17,'GSIEXPRESS','GSI익스프레스',46),(17,'EFS','EFS',47),(17,'DHLGLOBALMAIL','DHLGlobalMail',48),";
                query += @" (17,'GPSLOGIX','GPS로직',49),(17,'CRLX','시알로지텍',50),(17,'BRIDGE','브리지로지스',51),";
                query += @" (17,'HOMEINNOV','홈이노베이션로지스',52),(17,'CWAY','씨웨이',53),(17,'GNETWORK','자이언트',54),";
                query += @" (17,'ACEEXP','ACEExpress',55),(17,'WEVILL','우리동네택배',56),(17,'FOREVERPS','퍼레버택배',57),";
                query += @" (17,'WARPEX','워펙스',58),(17,'QXPRESS','큐익스프레스',59),(17,'SMARTLOGIS','스마트로지스',60),";
                query += @" (17,'HOMEPICK','홈픽택배',61),(17,'GTSLOGIS','GTS로지스',62),(17,'ESTHER','에스더쉬핑',63),";
                query += @" (17,'INTRAS','로토스',64),(17,'EUNHA','은하쉬핑',65),(17,'UFREIGHT','유프레이트코리아',66),";
                query += @" (17,'LSERVICE','엘서비스',67),(17,'TPMLOGIS','로지스밸리',68),(17,'ZENIELSYSTEM','제니엘시스템',69),";
                query += @" (17,'ANYTRACK','애니트랙',70),(17,'JLOGIST','제이로지스트',71),(17,'CHAINLOGIS','두발히어로(4시간당일택배)',72),";
                query += @" (17,'QRUN','큐런',73),(17,'FRESHSOLUTIONS','프레시솔루션',74),(17,'HIVECITY','하이브시티',75),";
                query += @" (17,'HANSSEM','한샘',76),(17,'SFC','SFC(Santai)',77),(17,'JNET','J-NET',78),";
                query += @" (17,'GENIEGO','지니고',79),(17,'PANASIA','판아시아',80),(17,'ELIAN','elianpost',81),";
                query += @" (17,'LOTTECHILSUNG','롯데칠성',82),(17,'SBGLS','SBGLS',83),(17,'ALLTAKOREA','올타코리아',84),";
                query += @" (17,'YUNDA','yundaexpress',85),(17,'VALEX','발렉스',86),(17,'KOKUSAI','국제익스프레스',87),";
                query += @" (17,'XINPATEK','윈핸드해운항공',88),(17,'HEREWEGO','탱고앤고',89),(17,'WOONGJI','웅지익스프레스',90),";
                query += @" (17,'PINGPONG','핑퐁',91),(17,'YDH','YDH',92),(17,'CARGOPLEASE','화물부탁해',93),";
                query += @" (17,'LOGISPOT','로지스팟',94),(17,'FRESHMATES','프레시메이트',95),(17,'VROONG','부릉',96),";
                query += @" (17,'NKLS','NK로지솔루션',97),(17,'DODOFLEX','도도플렉스',98),(17,'ETOMARS','이투마스',99),";
                query += @" (17,'SHIPNERGY','배송하기좋은날',100),(17,'VENDORPIA','에이스물류',101),(17,'COSHIP','캐나다쉬핑',102),";
                query += @" (17,'GDAKOREA','지디에이코리아',103),(17,'BABABA','바바바로지스',104),(17,'TEAMFRESH','팀프레시',105),";
                query += @" (17,'HOME1004','1004홈',106),(17,'NAEUN','나은물류',107),(17,'ACCCARGO','acccargo',108),";
                // (char)0xa0 is the no-break space character U+00A0. The verbatim string stops
                // right after the name, the character is appended, and the next verbatim string
                // resumes with the quote that closes the SQL literal, so the stored name ends with
                // that character; it is not an ordinary space, so text comparisons treat it as
                // part of the value.
                query += @" (17,'NTLPS','엔티엘피스',109),(17,'EKDP','삼다수가정배송',110),(17,'HOTSINGCARGO','허싱카고코리아" + (char)0xa0 + "',111),";
                query += @" (17,'SINOEX','SINOTRANSEXPRESS" + (char)0xa0 + "',112),(17,'DRABBIT','딜리래빗',113),(17,'HOMEPICKTODAY','홈픽오늘도착',114),";
                query += @" (17,'DAERIM','대림통운',115),(17,'LOGISPARTNER','로지스파트너',116),(17,'GOBOX','고박스',117),";
                query += @" (17,'FASTBOX','패스트박스',118),(17,'PANSTAR','팬스타국제특송',119),(17,'ACTCORE','에이씨티앤코아물류',120),";
                query += @" (17,'KJT','케이제이티',121),(17,'THEBAO','더바오',122),(17,'RUSH','오늘회러쉬',123),";
                query += @" (17,'KT','ktexpress',124),(17,'IBP','ibpcorp',125),(17,'HY','한국야구르트',126),";
                query += @" (17,'LOGISVALLEY','로지스밸리',127),(17,'TODAY','투데이',128),(17,'ONEDAYLOGIS','라스트마일시스템즈',129),";
                query += @" (17,'HKHOLDINGS','에이치케이홀딩스',130),(17,'JIKGUMOON','직구문',131),(17,'CUBEFLOW','큐브플로우" + (char)0xa0 + "',132),";
                query += @" (17,'SHFLY','성훈물류" + (char)0xa0 + "',133),(17,'GBS','지비에스',134),(17,'BANPOOM','반품구조대',135),";
                query += @" (17,'GLOVIS','현대글로비스',136),(17,'ARGO','아르고',137),(17,'JMNP','딜리박스',138),";
                query += @" (17,'SELC','삼성로지텍',139),(17,'MTINTER','엠티인터네셔널',140),(17,'GDSP','골드스넵스',141),";
                query += @" (17,'TODAYPICKUP','오늘의픽업',142),(17,'YJSGLOBAL','yjs글로벌',143),(17,'DUXGLOBAL','유로택배',144),";
                query += @" (17,'INTERLOGIS','인터로지스',145),(17,'WOOJIN','우진인터로지스',146),(17,'GHSPEED','지에이치스피드',147),";
                query += @" (17,'WIDETECH','와이드테크',148),(17,'ECOHAI','에코하이',149),(17,'TONAMI','토나미',150),";
                query += @" (17,'DAIICHI','제1화물',151),(17,'FUKUYAMA','후쿠야마통운',152),(17,'KURLYNEXTMILE','컬리넥스트마일',153),";
                query += @" (17,'ARAMEX','ARAMEX',154),(17,'BISNZ','BISNZ',155),(17,'INNOS','이노스',156),";
                query += @" (17,'SEORIM','서림물류',157),(17,'WEMOVE','위무브',158),(17,'POOLATHOME','풀앳홈',159),";
                query += @" (17,'SPARKLE','스파클직배송',160),(17,'ICS','ICS',161),";
                query += @" (18,'MANDATORY', '필수', 1),(18, 'OPTIONAL', '선택', 2),";
                query += @" (19,'STRING', '문자열', 1),(19, 'NUMBER', '숫자', 2),(19, 'DATE', '날짜', 3),";
                query += @" (20,'EXPOSED', '구매옵션', 1),(20, 'NONE', '검색옵션', 2),";
                query += @" (21,'MANDATORY', '필수', 1),(21, 'RECOMMEND', '추천', 2),(21, 'OPTIONAL', '선택', 3),";
                query += @" (22,'ACTIVE','서비스중',1),(22,'READY','서비스준비중',2),(22,'DISABLED','사용안함',3),";
                query += @" (23,'ACCEPT','결제완료',1),(23,'INSTRUCT','상품준비중',2),(23,'DEPARTURE','배송지시',3),";
                query += @" (23,'DELIVERING','배송중',4),(23,'FINAL_DELIVERY','배송완료',5),(23,'NONE_TRACKING','업체직접배송(배송연동미적용),추적불가',6),";
                query += @" (24,'CANERR', '취소', 1),";
                // Here U+00A0 is appended to the code rather than the name, so it becomes part of
                // the (cate_code, code) primary key; a lookup using the code text without that
                // trailing character will not find these three rows.
                query += @" (25,'CCTTER" + (char)0xa0 + "','재고연동오류',1),(25,'CCPNER" + (char)0xa0 + "','제휴사이트오류',2),(25,'CCPRER" + (char)0xa0 + "','가격등재오류',3),";
                query += @" (26,'RU','출고중지요청',1),(26,'UC','반품접수',2),(26,'CC','반품완료',3),";
                query += @" (26,'PR','쿠팡확인요청',4),";
                query += @" (27,'RETURN','반품주문조회',1),(27,'CANCEL','취소주문조회',2),";
                query += @" (28,'RELEASE_STOP_UNCHECKED','출고중지요청',1),(28,'RETURNS_UNCHECKED','반품접수',2),(28,'VENDOR_WAREHOUSE_CONFIRM','입고완료',3),";
                query += @" (28,'REQUEST_COUPANG_CHECK','쿠팡확인요청',4),(28,'RETURNS_COMPLETED','반품완료',5),";
                query += @" (29,'COUPANG','쿠팡과실',1),(29,'VENDOR','업체과실',2),(29,'CUSTOMER','고객과실',3),";
                query += @" (29,'WMS','물류과실',4),(29,'GENERAL','일반',5),";
                query += @" (30,'VENDOR_CONFIRM','파트너확인',1),(30,'UNDEFINED','미확인',2),(30,'CS_CONFIRM','CS대리확인',3),";
                query += @" (30,'CS_LOSS_CONFIRM','CS손실확인',4),";
                query += @" (31,'Y','출고됨',1),(31,'N','미출고',2),(31,'S','출고중지됨',3),";
                query += @" (31,'A','이미출고됨',4),";
                query += @" (32,'COM','업체',1),(32,'CUS','고객',2),(32,'COU','쿠팡',3),";
                query += @" (33,'RECEIPT','접수',1),(33,'PROGRESS','진행',2),(33,'SUCCESS','완료',3),";
                // Category 33 ends with a code '0' named '0'; like every code here it is stored as
                // text and matched as the string '0', not as a number.
                query += @" (33,'REJECT','불가',4),(33,'CANCEL','철회',5),(33,'0','0',6),";
                query += @" (34,'ACCEPT','결재완료',1),(34,'INSTRUCT','상품준비중',2),(34,'DEPARTURE','배송지시',3),";
                query += @" (34,'DELIVERING','배송중',4),(34,'FINAL_DELIVERY','배송완료',5),(34,'NONE_TRACKING','업체직접배송(배송연동미적용),추적불가',6),";
                query += @" (35,'VENDOR','벤더',1),(35,'CS_CENTER','CS',2),(35,'WEB_PC','웹PC',3),";
                query += @" (35,'WEB_MOBILE','웹모바일',4),";
                query += @" (36,'CUSTOMER','고객',1),(36,'COUNSELOR','상담사',2),(36,'COUPANG','내부직원',3),";
                query += @" (36,'VENDOR','업체',4),(36,'ETC','기타',5),";
                query += @" (37,'CUSTOMER','고객',1),(37,'COUNSELOR','상담사',2),(37,'COUPANG','내부직원',3),";
                query += @" (37,'VENDOR','업체',4),(37,'ETC','기타',5),(37,'TRACKING','배송추적',6),";
                query += @" (38,'DELIVERY','일반배송',1),(38,'EXCHANGE_DELIVERY','교환배송',2),(38,'FORCED_DELIVERY','추가출고배송',3),";
                // Categories 39 and 40 use mixed-case codes; under the utf8_general_ci collation
                // declared on the table, comparisons on code ignore letter case, so 'delivering'
                // would match 'Delivering'.
                query += @" (39,'BeforeDirection','배송연동전',1),(39,'CompleteDirection','배송연동',2),(39,'Delivering','배송중',3),";
                query += @" (39,'CompleteDelivery','배송완료',4),(39,'DirectionFail','배송연동실패',5),(39,'VendorDirect','업체직송',6),";
                query += @" (39,'Fail','배송실패',7),(39,'Withdraw','교환배송철회',8),(39,'NoneData','정보없음',9),";
                query += @" (40,'BeforeDirection','회수연동전',1),(40,'CompleteDirection','회수연동',2),(40,'Delivering','회수중',3),";
                query += @" (40,'CompleteCollect','업체전달완료',4),(40,'DirectionFail','회수연동실패',5),(40,'Fail','회수실패',6),";
                query += @" (40,'Withdraw','교환회수철회',7),(40,'NoCollect','회수불필요',8),(40,'NoneData','정보없음',9),";
                query += @" (41,'RETURN_SEND_READY','접수',1),(41,'RETURN_SEND_COMPLETE','전송완료',2),(41,'RETURN_COLLECT_OK','정상반품완료',3),";
                query += @" (41,'RETURN_COLLECT_NOT_OK','비정상반품완료',4),(41,'CHANGE_SEND_READY','교환확정',5),(41,'CHANGE_SEND_HOLD','교환확정홀드',6),";
                query += @" (41,'CHANGE_SEND_COMPLETE','교환정보전송완료',7),(41,'CHANGE_SEND_FAIL','교환재고없음(미발송)',8),(41,'COLLECT_FAIL','회수실패',9),";
                query += @" (42,'RELEASED','이미출고',1),(42,'NOT_RELEASED','미출고',2),";
                query += @" (43,'RELEASED','이미출고',1),(43,'STOPPED','출고중지완료',2),";
                query += @" (44,'NONE','값없음',1),(44,'RETURN','회수진행',2),(44,'NO_RETURN','회수안함',3),";
                query += @" (44,'ALREADY_RETURN','이미회수',4),(44,'CANCEL_REQUEST_WHEN_DEPARTURE','출고시철회요청',5),";
                query += @" (45,'WAIT','대기',1),(45,'ENABLE','사용가능',2),(45,'DEPOSE','폐기',3),";
                query += @" (45,'DISABLE','사용불가',4),(45,'ERROR','오류',5),(45,'RESERVE','보류',6),";
                query += @" (46,'REQUESTED','요청됨',1),(46,'FAIL','실패',2),(46,'DONE','성공',3),";
                query += @" (47,'COUPON_PUBLISH','쿠폰생성',1),(47,'COUPON_EXPIRE','쿠폰파기',2),(47,'COUPON_ITEM_PUBLISH','쿠폰아이템생성',3),";
                query += @" (47,'COUPON_ITEM_EXPIRE','쿠폰아이템파기',4),";
                query += @" (48,'STANDBY','대기중',1),(48,'APPLIED','사용중',2),(48,'PAUSED','발행중지',3),";
                query += @" (48,'EXPIRED','사용종료',4),(48,'DETACHED','아이템파기',5),";
                query += @" (49,'STANDBY','대기중',1),(49,'APPLIED','사용중',2),(49,'PAUSED','발행중지',3),";
                query += @" (49,'EXPIRED','사용종료',4),";
                query += @" (50,'RATE','정률할인',1),(50,'PRICE','정액할인',2),";
                query += @" (51,'RATE','정률할인(1~99)',1),(51,'PRICE','정액할인',2),";
                query += @" (52,'ALL','전체보기',1),(52,'ANSWERED','답변완료',2),(52,'NOANSWER','미답변',3),";
                query += @" (53,'NONE','전체',1),(53,'ANSWER','답변완료',2),(53,'NO_ANSWER','미답변',3),";
                query += @" (53,'TRANSFER','미확인',4),";
                query += @" (54,'NONE','없음',1),(54,'DISPUTE_PROCESS','직권처리',2),(54,'DISPUTE_PROCESS_COMPLETE','판매자확인',3),";
                query += @" (54,'CANCEL','이관취소',4),";
                query += @" (55,'SALE','주문건',1),(55,'REFUND','반품건',2),";
                query += @" (56,'MONTHLY','월정산내역',1),(56,'WEEKLY','주정산내역',2),(56,'ADDITIONAL','추가지급',3),";
                query += @" (56,'RESERVE','최종액지급',4),";
                query += @" (57,'DONE','지급완료',1),(57,'SUBJECT','지급예정',2),";
                query += @" (58,'CHANGEMIND','필요없어짐(단순변심)',1),(58,'DIFFERENTOPT','색상/사이즈가 기대와 다름(같은상품의 다른옵션으로 교환)',2),(58,'DONTLIKESIZECOLOR','색상,사이즈가 기대와 다름',3),";
                query += @" (58,'CHEAPER','다른사이트의 가격이 더 저렴함',4),(58,'WRONGOPT','상품의 옵션선택을 잘못함',5),(58,'DELIVERYLATER','배송예정일이 예상 보다 늦음',6),";
                query += @" (58,'WRONGADDRESS','배송지 입력 실수',7),(58,'REORDER','상품을 추가하여 재주문',8),(58,'OTHERS','기타',9),";
                query += @" (58,'DELIVERYSTOP','배송 흐름이 멈춤',10),(58,'CARRIERLOST','택배사 상품분실',11),(58,'LOST','배송주소 오배송(원인파악불가포함)',12),";
                query += @" (58,'PARTIALMISS','주문상품 중 일부가 배송되지 않음',13),(58,'COMPOMISS','상품의 구성품,부속품이 제대로 들어있지 않음',14),(58,'LATEDELIVERED','상품이 늦게 배송됨',15),";
                query += @" (58,'SKUOOSRESHIP','SKUOOS로 나머지 상품 재출고',16),(58,'DELIVERYSTUCK','배송상태가 멈춰있음',17),(58,'LIKELYDELAY','배송지연이 예상됨',18),";
                query += @" (58,'DAMAGED','상품이 파손되어 배송됨',19),(58,'DEFECT','상품결함/기능에 이상이 있음',20),(58,'INACCURATE','실제상품이 상품설명에 써있는것과 다름',21),";
                query += @" (58,'BOTHDAMAGED','포장과 상품 모두 훼손됨',22),(58,'SHIPBOXOK','포장은 괜찮으나 상품이 파손됨',23),(58,'UNABLEBOOK','티켓상품 예약불가능',24),";
                query += @" (58,'TICKETNOUSE','티켓상품 지점휴업/폐점으로 사용불가능',25),(58,'PRICEERROR','잘못된 가격기재',26),(58,'ITEMNAMEERR','잘못된 상품명기재',27),";
                query += @" (58,'WRONGDELIVERY','내가 주문한상품과 아예 다른상품이 배송됨',28),(58,'WRONGSIZECOL','내가 주문한상품과 다른색상/사이즈의 상품이 배송됨',29),(58,'OOSSELLER','업체로부터 품절되었다고 연락받음',30),";
                query += @" (58,'UNUSEDTICKET','티켓상품의 미사용 환불취소',31),(58,'DUPLICATE','Abusing의심중복구매취소',32),(58,'SKUOOSCAN','SKUOOS취소',33),";
                query += @" (58,'SYSTEMERROR','시스템오류',34),(58,'SYSTEMINFO_ERROR','상품정보가 잘못노출됨(쿠팡시스템오류)',35),(58,'EXITERROR','주문이탈',36),";
                query += @" (58,'PAYERROR','결제오류',37),(58,'PARTNERERROR','제휴사이트오류',38),";
                query += @" (58,'REGISTERROR','쿠폰등록오류',39),(58,'NOTPURCHASABLE','구매불가능',40),";
                // Last tuple of the statement, so it carries no trailing comma; further entries go
                // before it or need a comma added here.
                query += @" (59,'DELIVERYCOMPANY','택배',1)";
                m_db.ExecuteNonQuery(query);

                // Link table tying a site key (om_sitekey.code) to a sale_m row by midx and to an
                // order id string. The primary key begins with om_key, so searches by midx alone
                // or orderid alone cannot use it; the two extra indexes cover those. Both foreign
                // keys cascade, so deleting a site key or a sale_m row removes its link rows, and
                // sale_m and om_sitekey must already exist for this CREATE to succeed.
                query = @"CREATE TABLE `om_coupang_sale_m` (";
                query += @" `om_key` INT(11) NOT NULL COMMENT '사이트키',";
                query += @" `midx` INT(11) NOT NULL COMMENT '마스터번호',";
                // orderid is part of the primary key with default '', so a row inserted without an
                // order id stores '' and only one such row fits per (om_key, midx) pair.
                query += @" `orderid` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '주문번호',";
                query += @" PRIMARY KEY(`om_key`, `midx`, `orderid` ),";
                query += @" INDEX `idx_om_coupang_sale_m__midx` (`midx`),";
                query += @" INDEX `idx_om_coupang_sale_m__orderid` (`orderid`),";
                query += @" CONSTRAINT `fk_om_coupang_sale_m__om_key` FOREIGN KEY(`om_key`) REFERENCES `om_sitekey` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,";
                query += @" CONSTRAINT `fk_om_coupang_sale_m__midx` FOREIGN KEY(`midx`) REFERENCES `sale_m` (`midx`) ON UPDATE CASCADE ON DELETE CASCADE";
                query += @" )";
                query += @" COMMENT = '오픈마켓[쿠팡] 매출동기화'";
                query += @" COLLATE = 'utf8_general_ci'";
                query += @" ENGINE = INNODB";
                m_db.ExecuteNonQuery(query);

                // Same shape as om_coupang_sale_m, but midx references sale_ord_m, so it links
                // site keys to order rows instead of sales rows; the same cascade and index
                // reasoning holds.
                query = @"CREATE TABLE `om_coupang_ord_m` (";
                query += @" `om_key` INT(11) NOT NULL COMMENT '사이트키',";
                query += @" `midx` INT(11) NOT NULL COMMENT '마스터번호',";
                query += @" `orderid` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '주문번호',";
                query += @" PRIMARY KEY(`om_key`, `midx`, `orderid`),";
                query += @" INDEX `idx_om_coupang_ord_m__orderid` (`orderid`),";
                query += @" INDEX `idx_om_coupang_ord_m__midx` (`midx`),";
                query += @" CONSTRAINT `fk_om_coupang_ord_m__om_key` FOREIGN KEY(`om_key`) REFERENCES `om_sitekey` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,";
                query += @" CONSTRAINT `fk_om_coupang_ord_m__midx` FOREIGN KEY(`midx`) REFERENCES `sale_ord_m` (`midx`) ON UPDATE CASCADE ON DELETE CASCADE";
                query += @" )";
                query += @" COMMENT = '오픈마켓[쿠팡] 주문동기화'";
                query += @" COLLATE = 'utf8_general_ci'";
                query += @" ENGINE = INNODB";
                m_db.ExecuteNonQuery(query);
            }

            // Step 3 creates two invoice-layout tables with default column rows, then a dictionary
            // pair whose names are not tied to one market.
            if (_iCur_Ver < 3) {
                // base_code is AUTO_INCREMENT, which InnoDB accepts here because it is the first
                // column of the primary key. The seed rows give base_code explicitly, as does step
                // 6 with 16 and 17; after explicit values the next generated number follows the
                // largest one used.
                query = @"CREATE TABLE `om_invoice_base` (";
                query += @" `base_code` INT(11) NOT NULL AUTO_INCREMENT,";
                // Per the column comment, base_type 0 marks an export column and 1 an import
                // column; the type is in the key, so one base_col can be listed for each
                // direction.
                query += @" `base_type` TINYINT(2) UNSIGNED NOT NULL DEFAULT '0' COMMENT '송장구분(0:내보내기,1:가져오기)',";
                query += @" `base_col` VARCHAR(50) NOT NULL DEFAULT 'orderId' COMMENT '송장출력항목',";
                query += @" `base_colname` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '송장출력항목명',";
                query += @" PRIMARY KEY (`base_code`, `base_type`, `base_col`)";
                query += @" )";
                query += @" COMMENT='오픈마켓 송장출력정보 기본항목'";
                // These two tables use euckr_korean_ci, while the other tables created in this
                // method use utf8_general_ci.
                query += @" COLLATE='euckr_korean_ci'";
                query += @" ENGINE=InnoDB";
                m_db.ExecuteNonQuery(query);

                // The key (invoice_type, invoice_code, invoice_seq, invoice_col) lets one
                // invoice_code hold several columns per direction. The column comment ties
                // invoice_code to category 0, which in om_code_dictionary below lists couriers,
                // but no foreign key is declared, so the schema does not check the value against
                // that dictionary.
                query = @"CREATE TABLE `om_invoice_setup` (";
                query += @" `invoice_type` TINYINT(2) UNSIGNED NOT NULL DEFAULT '0' COMMENT '송장구분(0:내보내기,1:가져오기)',";
                query += @" `invoice_code` TINYINT(4) NOT NULL COMMENT '배송업체[CAT:0]',";
                query += @" `invoice_seq` INT(11) NOT NULL DEFAULT '1' COMMENT '시퀀스',";
                query += @" `invoice_col` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '송장출력항목',";
                query += @" `invoice_colname` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '송장출력항목명',";
                // Per the column comment, 0 marks a basic column and 1 an added one; it is not
                // part of the key, so it cannot tell two otherwise identical rows apart.
                query += @" `invoice_addtype` TINYINT(2) NOT NULL DEFAULT '0' COMMENT '내보내기항목구분(0 : 기본, 1: 추가항목)',";
                query += @" PRIMARY KEY (`invoice_type`, `invoice_code`, `invoice_seq`, `invoice_col`)";
                query += @" )";
                query += @" COMMENT='오픈마켓 송장출력정보설정'";
                query += @" COLLATE='euckr_korean_ci'";
                query += @" ENGINE=InnoDB";
                m_db.ExecuteNonQuery(query);

                // Seeds 15 default columns: base_code 1 to 11 with base_type 0 and 12 to 15 with
                // base_type 1. orderId, ordererName, receiverName and deliveryAddr1 appear under
                // both types, which the key permits since base_code and base_type differ.
                query = @"INSERT INTO `om_invoice_base` (`base_code`, `base_type`, `base_col`, `base_colname`) VALUES";
                query += @" (1, 0, 'orderId', '주문번호')";
                query += @" ,(2, 0, 'ordererName', '주문자명')";
                query += @" ,(3, 0, 'ordererTel', '주문자전화번호')";
                query += @" ,(4, 0, 'receiverName', '수취인명')";
                query += @" ,(5, 0, 'receiverTel', '수취인전화번호')";
                query += @" ,(6, 0, 'deliveryPostCode', '배송지우편번호')";
                query += @" ,(7, 0, 'deliveryAddr1', '배송지주소')";
                query += @" ,(8, 0, 'deliveryAddr2', '배송지주소상세')";
                query += @" ,(9, 0, 'deliveryMemo', '배송시요청사항')";
                query += @" ,(10, 0, 'pname', '상품명')";
                query += @" ,(11, 0, 'qty', '상품수량')";
                query += @" ,(12, 1, 'orderId', '주문번호')";
                query += @" ,(13, 1, 'ordererName', '주문자명')";
                query += @" ,(14, 1, 'receiverName', '수취인명')";
                query += @" ,(15, 1, 'deliveryAddr1', '배송지주소')";
                m_db.ExecuteNonQuery(query);

                // Same columns, key and foreign key rules as the pair built in step 2; again the
                // category table is created and filled before the dictionary that references it.
                query = @"CREATE TABLE `om_code_dict_category` (";
                query += @" `code` INT(11) NOT NULL COMMENT '카테고리 코드',";
                query += @" `name` VARCHAR(100) NOT NULL COMMENT '코드명',";
                query += @" `remarks` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '비고',";
                query += @" PRIMARY KEY(`code`)";
                query += @" )";
                query += @" COMMENT = '오픈마켓[공통] 코드사전 카테고리'";
                query += @" COLLATE = 'utf8_general_ci'";
                query += @" ENGINE = INNODB";
                m_db.ExecuteNonQuery(query);

                query = @"CREATE TABLE `om_code_dictionary` (";
                query += @" `cate_code` INT(11) NOT NULL COMMENT '카테고리 코드',";
                query += @" `code` VARCHAR(100) NOT NULL COMMENT '코드',";
                query += @" `name` VARCHAR(100) NOT NULL COMMENT '코드명',";
                query += @" `line` INT(11) NOT NULL COMMENT '정렬',";
                query += @" `remarks` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '비고',";
                query += @" PRIMARY KEY(`cate_code`, `code`) USING BTREE,";
                query += @" CONSTRAINT `fk_om_code_dictionary__cate_code` FOREIGN KEY(`cate_code`) REFERENCES `om_code_dict_category` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT";
                query += @" )";
                query += @" COMMENT = '오픈마켓[공통] 코드사전'";
                query += @" COLLATE = 'utf8_general_ci'";
                query += @" ENGINE = INNODB";
                m_db.ExecuteNonQuery(query);

                // Only categories 0 and 1 exist here, so every dictionary row below must use one
                // of those cate_code values or the foreign key rejects the whole insert.
                query = @"INSERT INTO `om_code_dict_category` (`code`, `name`) VALUES";
                query += @" (0, '택배사')";
                query += @",(1, '배송방법')";
                m_db.ExecuteNonQuery(query);

                // Codes are number-like strings in a VARCHAR column, so they sort as text: '10'
                // would come before '2'. The line column, equal to the code here (1 to 8 for
                // category 0, 1 to 5 for category 1), is what gives numeric order.
                query = @"INSERT INTO `om_code_dictionary` (`cate_code`, `code`, `name`, `line`) ";
                query += @" VALUES";
                query += @" (0, '1', '경동택배', 1),(0, '2', '대신택배', 2)";
                query += @",(0, '3', '로젠택배', 3),(0, '4', '우체국', 4)";
                query += @",(0, '5', '한진택배', 5),(0, '6', '롯데택배', 6)";
                query += @",(0, '7', 'CJ대한통운', 7),(0, '8', '직접전달', 8)";
                query += @",(1, '1', '택배', 1),(1, '2', '우편', 2)";
                query += @",(1, '3', '직접전달', 3),(1, '4', '퀵서비스', 4)";
                query += @",(1, '5', '배송없음', 5)";
                m_db.ExecuteNonQuery(query);

            }

            // Step 4 creates none of the tables it touches, so 11st_code_dict_category and
            // 11st_code_dictionary must already exist, and category 10 must exist for the rename
            // to change anything; an UPDATE matching no row is not an error and simply changes
            // nothing.
            if (_iCur_Ver < 4) {
                query = @"UPDATE 11st_code_dict_category SET";
                query += @" name = '배송방식(조회용)'";
                query += @"WHERE code = 10 ";
                // The only statement in the method sent through ExecuteNonQuerySilent; every other
                // one uses ExecuteNonQuery.
                m_db.ExecuteNonQuerySilent(query);

                // Adds category 12 next to the renamed category 10 and runs before the dictionary
                // insert below, so the rows carrying cate_code 12 have a category to belong to.
                query = @"INSERT INTO `11st_code_dict_category` (`code`, `name`) ";
                query += @" VALUES";
                query += @" (12, '배송방식(발송처리용)')";
                m_db.ExecuteNonQuery(query);

                query = @"INSERT INTO `11st_code_dictionary` (`cate_code`, `code`, `name`, `line`) ";
                query += @" VALUES";
                // Codes keep their leading zeros ('01', '03') because they are quoted strings;
                // there is no '02', while line still runs 1 to 4 without a gap.
                query += @" (12, '01', '택배', 1),(12, '03', '직접(화물배달)', 2),";
                query += @" (12, '04', '퀵서비스', 3),(12, '05', '배송없음', 4)";
                m_db.ExecuteNonQuery(query);
            }

            // Step 5 adds a store name to site keys and a key_code to product links. The
            // om_prod_link statements depend on their order: the column must exist before it can
            // join the key, the old primary key must be dropped before a new one is added, and
            // key_code is filled from om_sitekey last.
            if (_iCur_Ver < 5) {
                // Placed after sync_type, which must already exist in om_sitekey or the ALTER is
                // rejected.
                query = @"ALTER TABLE `om_sitekey` ADD COLUMN `store_name` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '스토어명' AFTER `sync_type`";
                m_db.ExecuteNonQuery(query);

                // No WHERE clause: every site key present at upgrade time gets the same store
                // name, while rows inserted later fall back to the column default ''.
                query = @"UPDATE om_sitekey SET store_name = '기본스토어'";
                m_db.ExecuteNonQuery(query);


                // DEFAULT 1 gives every existing link row key_code 1 until the join update below
                // overwrites it.
                query = @"ALTER TABLE `om_prod_link` ADD COLUMN `key_code` INT NOT NULL DEFAULT 1 COMMENT '인증키' AFTER `om_key`";
                m_db.ExecuteNonQuery(query);

                // Dropping fails if the table has no primary key; between this statement and the
                // next the table has no primary key at all.
                query = @"ALTER TABLE `om_prod_link` DROP PRIMARY KEY ";
                m_db.ExecuteNonQuery(query);

                // With key_code in the key, one mapping of (om_key, pcode, om_pcode, om_opcode)
                // can be stored once per key_code, e.g. under key_code 1 and key_code 2. Right
                // after the ALTER above every row has key_code 1, so the ADD succeeds only if the
                // other four columns are already unique together.
                query = @" ALTER TABLE `om_prod_link` ADD PRIMARY KEY(`om_key`, `key_code`, `pcode`, `om_pcode`, `om_opcode` ) ";
                m_db.ExecuteNonQuery(query);

                // Each link row whose om_key equals some om_sitekey.omcode takes that site key's
                // code as key_code; rows with no match keep 1. For example a row with om_key 3 and
                // a site key with omcode 3 and code 7 ends up with key_code 7.
                query = @" UPDATE om_prod_link AS a ";
                query += @" inner JOIN  om_sitekey AS b ON a.om_key = b.omcode";
                query += @" SET a.key_code = b.code ";
                m_db.ExecuteNonQuery(query);
            }

            // Step 6 adds productOrderId for both directions, continuing the explicit base_code
            // numbering after the 15 rows from step 3; the key (base_code, base_type, base_col)
            // rejects a second insert of 16 or 17 with the same type and column.
            if (_iCur_Ver < 6) {
                query = @"INSERT INTO `om_invoice_base` (`base_code`, `base_type`, `base_col`, `base_colname`) VALUES";
                query += @" (16, 0, 'productOrderId', '상품주문번호'),";
                query += @" (17, 1, 'productOrderId', '상품주문번호')";
                m_db.ExecuteNonQuery(query);
            }
            
            // Reached after the applicable steps, or at once when _iCur_Ver is 6 or more; this is
            // the method's only return statement, so the result is true whenever control gets
            // here.
            return true;
        }
    }
}
