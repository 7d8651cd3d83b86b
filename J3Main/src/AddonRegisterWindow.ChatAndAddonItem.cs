/*
 * Holds schema-update routines of the add-on registration window, plus the item class for its
 * add-on list. DbUpdate_Chat creates eight tables for taking orders from chat channels: channel
 * setup, raw messages, analysed sessions, extracted order lines, customer and product mappings,
 * order registrations and a review log. It then registers rights for three screens.
 * DbUpdate_CustxProdBigo creates a per-customer, per-product remark table, adds a remark column to
 * the sales and purchase detail tables, and registers one screen. Each statement is built in
 * _query and run alone through GVar.Db.ExecuteNonQuerySilent, with no result read.
 */
using System;
using System.Diagnostics.Contracts;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using MjLib;

namespace J3Main
{
    public partial class AddonRegisterWindow : Window, System.Windows.Markup.IComponentConnector
    {
        // 톡채팅주문 AI 관련 테이블 생성
        private bool DbUpdate_Chat()
        {
            // _query is reassigned at the start of each table instead of appended across tables,
            // so each call carries exactly one statement.
            string _query = string.Empty;

            // chat_accounts
            _query = "CREATE TABLE `chat_accounts` (";
            // Every table keys on its own auto-increment midx. The chat tables refer to sessions
            // and lines through these midx values rather than through foreign keys.
            _query += " `midx` INT(11) NOT NULL AUTO_INCREMENT,";
            // The unique index on hook_key below makes one incoming hook key resolve to exactly
            // one channel row.
            _query += " `hook_key` VARCHAR(64) NOT NULL COMMENT '공통 DB webhook_routes.hook_key 와 동일' COLLATE 'utf8_general_ci',";
            _query += " `ocode` INT(11) NOT NULL DEFAULT '1' COMMENT '사업장코드',";
            _query += " `channel_id` VARCHAR(64) NOT NULL COMMENT '톡 채널 ID' COLLATE 'utf8_general_ci',";
            // Only the second platform value is described as using the signature secret and JWT
            // token columns that follow. Both columns are nullable, so rows for the first value
            // can leave them empty.
            _query += " `platform` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '채팅 플랫폼 (0:channeltalk / 1:senomix)',";
            _query += " `channel_secret` VARCHAR(200) NULL DEFAULT NULL COMMENT 'Senomix X-Signature 검증용 Channel Secret' COLLATE 'utf8_general_ci',";
            _query += " `jwt_token` VARCHAR(500) NULL DEFAULT NULL COMMENT 'Senomix 발신 API X-JwtToken 헤더값' COLLATE 'utf8_general_ci',";
            _query += " `channel_name` VARCHAR(100) NULL DEFAULT NULL COMMENT '채널 표시명 (관리 화면용)' COLLATE 'utf8_general_ci',";
            _query += " `access_key_enc` VARCHAR(512) NULL DEFAULT NULL COMMENT '톡 Open API 액세스 키 (암호화 저장, 폴링 보조 수집용)' COLLATE 'utf8_general_ci',";
            _query += " `access_secret_enc` VARCHAR(512) NULL DEFAULT NULL COMMENT '톡 Open API 시크릿 키 (암호화 저장)' COLLATE 'utf8_general_ci',";
            // Together with session_max_min, this decides when a session closes. With the defaults
            // 20 and 120, a customer writing every 15 minutes never leaves a 20-minute gap, so the
            // session closes 120 minutes after it began.
            _query += " `session_idle_min` INT(11) NOT NULL DEFAULT '20' COMMENT '세션 확정 기준: 마지막 메시지 후 N분간 추가 메시지 없으면 확정',";
            _query += " `session_max_min` INT(11) NOT NULL DEFAULT '120' COMMENT '세션 강제 확정 기준: 세션 시작 후 N분 경과 시 메시지가 계속 와도 확정',";
            // Automatic registration needs this flag plus a confidence of at least
            // auto_min_confidence. With the default 0.85, a session judged 0.85 can register
            // automatically, and one judged 0.84 goes to manual review.
            _query += " `auto_register_yn` TINYINT(1) NOT NULL DEFAULT '0' COMMENT '자동 주문 등록 사용 여부 (1: 조건 충족 시 자동 등록, 0: 전부 수동 검토)',";
            _query += " `auto_min_confidence` DECIMAL(3, 2) NOT NULL DEFAULT '0.85' COMMENT '자동 등록 최소 AI 신뢰도 (0.00~1.00, 미만이면 수동 검토)',";
            // Serves as the lower bound of the next poll. Messages fetched again are kept out of
            // chat_messages by its unique channel-and-message key.
            _query += " `last_polled_at` DATETIME NULL DEFAULT NULL COMMENT '폴링 보조 수집 마지막 실행 시각 (다음 폴링은 이 시각 이후 메시지부터 조회)',";
            _query += " `use_yn` TINYINT(1) NOT NULL DEFAULT '1' COMMENT '채널 사용 여부 (1: 사용, 0: 웹훅 수신 및 처리 중단)',";
            // data_created has no default, so every insert must supply it. MySQL sets data_updated
            // on insert and refreshes it on every update.
            _query += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            _query += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            _query += " PRIMARY KEY(`midx`) USING BTREE,";
            _query += " UNIQUE INDEX `uk_chat_accounts__hook_key` (`hook_key`) USING BTREE,";
            _query += " UNIQUE INDEX `uk_chat_accounts__channel_id` (`channel_id`) USING BTREE,";
            // A unique ocode limits each office to one channel. The foreign key follows office
            // code changes and blocks deleting an office that still has a channel.
            _query += " UNIQUE INDEX `uk_chat_accounts__ocode` (`ocode`) USING BTREE,";
            _query += " CONSTRAINT `fk_chat_accounts__ocode` FOREIGN KEY(`ocode`) REFERENCES `offices` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT";
            _query += " )";
            _query += " COMMENT = '톡채널 기본셋팅'";
            _query += " COLLATE = 'utf8_general_ci'";
            _query += " ENGINE = InnoDB";
            // The statement has no IF NOT EXISTS, so MySQL rejects it on a database that already
            // has the table. The call's result is not read, and the routine moves on.
            GVar.Db.ExecuteNonQuerySilent(_query);

            // chat_messages
            _query = "CREATE TABLE `chat_messages` (";
            _query += " `midx` INT(11) NOT NULL AUTO_INCREMENT,";
            _query += " `channel_id` VARCHAR(64) NOT NULL COMMENT '톡 채널 ID' COLLATE 'utf8_general_ci',";
            _query += " `message_id` VARCHAR(64) NOT NULL COMMENT '톡 메시지 ID' COLLATE 'utf8_general_ci',";
            _query += " `chat_id` VARCHAR(64) NOT NULL COMMENT '톡 대화방(userChat) ID' COLLATE 'utf8_general_ci',";
            _query += " `person_type` TINYINT(3) NOT NULL COMMENT '발신자 유형 (1: 고객, 2: 상담원, 3: 봇, 9: 기타)',";
            _query += " `person_id` VARCHAR(64) NULL DEFAULT NULL COMMENT '고객 ID 또는 상담원 ID' COLLATE 'utf8_general_ci',";
            // plain_text is the cleaned body used for reading, while raw_json keeps the payload
            // exactly as received.
            _query += " `plain_text` TEXT(65535) NULL DEFAULT NULL COMMENT '메시지 본문 (이모지는 공백으로 치환)' COLLATE 'utf8_general_ci',";
            _query += " `has_file_yn` TINYINT(1) NOT NULL DEFAULT '0' COMMENT '첨부파일/이미지 포함 여부 (1: 포함, 0: 없음)',";
            _query += " `raw_json` MEDIUMTEXT NOT NULL COMMENT '수신한 원본 JSON 문자열 (이모지는 이스케이프 보존)' COLLATE 'utf8_general_ci',";
            _query += " `source` TINYINT(3) NOT NULL DEFAULT '1' COMMENT '수집 경로 (1: 웹훅, 2: 폴링)',";
            _query += " `message_at` DATETIME NOT NULL COMMENT '톡 기준 메시지 작성 시각',";
            // NULL until the message is attached to a session. The last index of this table finds
            // a session's messages.
            _query += " `session_midx` INT(11) NULL DEFAULT NULL COMMENT 'chat_sessions.midx (세션에 묶이면 채워짐)',";
            _query += " `received_at` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP COMMENT '우리 서버 수신 시각',";
            _query += " PRIMARY KEY(`midx`) USING BTREE,";
            // A message is identified by channel and message id together. The same message
            // arriving by webhook and again by polling is stored once, because the second insert
            // fails on this key.
            _query += " UNIQUE INDEX `uk_chat_messages__id` (`channel_id`, `message_id`) USING BTREE,";
            // Serves reading one chat room's messages in time order.
            _query += " INDEX `idx_chat_messages__chat_message_at` (`chat_id`, `message_at`) USING BTREE,";
            _query += " INDEX `idx_chat_messages__session_midx` (`session_midx`) USING BTREE";
            _query += " )";
            _query += " COMMENT = '톡 원본 메시지'";
            _query += " COLLATE = 'utf8_general_ci'";
            _query += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuerySilent(_query);

            // chat_sessions
            _query = "CREATE TABLE `chat_sessions` (";
            _query += " `midx` INT(11) NOT NULL AUTO_INCREMENT,";
            // Copied from the channel when the session is created, so filtering sessions by office
            // needs no join to chat_accounts.
            _query += " `ocode` INT(11) NOT NULL DEFAULT '1' COMMENT '사업장코드 (세션 생성 시 chat_accounts.ocode 복사)',";
            _query += " `channel_id` VARCHAR(64) NOT NULL COMMENT '톡 채널 ID (chat_accounts.channel_id)' COLLATE 'utf8_general_ci',";
            _query += " `chat_id` VARCHAR(64) NOT NULL COMMENT '톡 대화방 ID' COLLATE 'utf8_general_ci',";
            _query += " `ext_session_id` BIGINT(20) NULL DEFAULT NULL COMMENT 'Senomix session_id',";
            // Points at an earlier chat_sessions.midx for the same customer. The customer-and-midx
            // index at the end of this table supports finding that earlier session.
            _query += " `prev_session_midx` INT(11) NULL DEFAULT NULL COMMENT 'AI 문맥으로 사용한 직전 세션 (같은 고객 기준, 없으면 NULL)',";
            _query += " `customer_person_id` VARCHAR(64) NULL DEFAULT NULL COMMENT '톡 고객 ID' COLLATE 'utf8_general_ci',";
            _query += " `customer_link_code` INT(11) NULL DEFAULT NULL COMMENT '매핑된 거래처 코드',";
            // customer_link_code is nullable, so it can stay empty while the mapping is waiting or
            // has failed.
            _query += " `customer_map_status` TINYINT(3) NOT NULL DEFAULT '0' COMMENT '거래처 매핑 상태 (0: 대기, 1: 자동매핑, 2: 매핑실패, 3: 수동지정)',";
            _query += " `first_message_at` DATETIME NOT NULL COMMENT '세션 첫 메시지 시각',";
            _query += " `last_message_at` DATETIME NOT NULL COMMENT '세션 마지막 메시지 시각',";
            _query += " `message_count` INT(11) NOT NULL DEFAULT '0' COMMENT '세션 전체 메시지 수',";
            _query += " `user_message_count` INT(11) NOT NULL DEFAULT '0' COMMENT '고객 메시지 수 (인사만 있는 세션 거르기용)',";
            _query += " `has_file_yn` TINYINT(1) NOT NULL DEFAULT '0' COMMENT '첨부파일 포함 세션 여부 (1: 포함, 0: 없음)',";
            // Statuses are spaced by ten in processing order. The (status, midx) index below
            // serves fetching sessions of one status oldest first, for example all rows at 20.
            _query += " `status` TINYINT(3) NOT NULL DEFAULT '10' COMMENT '처리 상태 (10: 수집중, 20: 분석대기, 30: 분석중, 40: 주문아님, 50: 주문판정, 60: 검토필요, 70: 등록완료, 80: 검토제외, 90: 처리실패)',";
            // This and the analysis columns below are nullable because a session row exists before
            // it is closed or analysed.
            _query += " `close_reason` TINYINT(3) NULL DEFAULT NULL COMMENT '세션 확정 사유 (1: 대기시간 경과, 2: 상담종료, 3: 최대시간 경과, 4: 마감시각, 5: 수동)',";
            _query += " `closed_at` DATETIME NULL DEFAULT NULL COMMENT '분석대기(20)로 확정된 시각',";
            _query += " `category` TINYINT(3) NULL DEFAULT NULL COMMENT 'AI 판정 분류 (1: 주문, 2: 주문변경/취소, 3: 문의, 4: 인사, 5: 잡담, 6: 불만, 9: 기타)',";
            // DECIMAL(3, 2) keeps two decimal places, so a confidence of 0.876 is stored as 0.88.
            _query += " `confidence` DECIMAL(3, 2) NULL DEFAULT NULL COMMENT 'AI 판정 신뢰도 (0.00~1.00)',";
            _query += " `summary` VARCHAR(500) NULL DEFAULT NULL COMMENT 'AI 한 줄 요약' COLLATE 'utf8_general_ci',";
            _query += " `ai_request` MEDIUMTEXT NULL DEFAULT NULL COMMENT 'AI 에 보낸 입력 (디버깅용)' COLLATE 'utf8_general_ci',";
            _query += " `ai_response` MEDIUMTEXT NULL DEFAULT NULL COMMENT 'AI 응답 원문 JSON (이모지는 이스케이프 보존)' COLLATE 'utf8_general_ci',";
            _query += " `model_name` VARCHAR(50) NULL DEFAULT NULL COMMENT '사용한 AI 모델명' COLLATE 'utf8_general_ci',";
            _query += " `prompt_version` VARCHAR(20) NULL DEFAULT NULL COMMENT '사용한 프롬프트 버전' COLLATE 'utf8_general_ci',";
            _query += " `input_tokens` INT(11) NULL DEFAULT NULL COMMENT 'AI 입력 토큰 수 (과금/모니터링용)',";
            _query += " `output_tokens` INT(11) NULL DEFAULT NULL COMMENT 'AI 출력 토큰 수 (과금/모니터링용)',";
            // retry_count counts the AI retries, while error_message holds only the latest failure
            // text.
            _query += " `retry_count` INT(11) NOT NULL DEFAULT '0' COMMENT 'AI 처리 재시도 횟수',";
            _query += " `error_message` TEXT(65535) NULL DEFAULT NULL COMMENT '마지막 처리 오류 내용' COLLATE 'utf8_general_ci',";
            // The gap between analyzing_started_at and analyzed_at is the time one analysis took.
            _query += " `analyzing_started_at` DATETIME NULL DEFAULT NULL COMMENT 'AI 분석 시작 시각',";
            _query += " `analyzed_at` DATETIME NULL DEFAULT NULL COMMENT 'AI 분석 완료 시각',";
            _query += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            _query += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            _query += " PRIMARY KEY(`midx`) USING BTREE,";
            _query += " INDEX `idx_chat_sessions__status_midx` (`status`, `midx`) USING BTREE,";
            _query += " INDEX `idx_chat_sessions__chat_status` (`chat_id`, `status`) USING BTREE,";
            // Supports listing one office's sessions of a given status, ordered by last message
            // time.
            _query += " INDEX `idx_chat_sessions__ocode_status` (`ocode`, `status`, `last_message_at`) USING BTREE,";
            _query += " INDEX `idx_chat_sessions__customer_midx` (`customer_person_id`, `midx`) USING BTREE";
            _query += " )";
            _query += " COMMENT = 'AI 분석 단위 세션'";
            _query += " COLLATE = 'utf8_general_ci'";
            _query += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuerySilent(_query);

            // session_order_lines
            _query = "CREATE TABLE `session_order_lines` (";
            _query += " `midx` INT(11) NOT NULL AUTO_INCREMENT,";
            // The unique pair (session_midx, line_no) below means line numbers are counted per
            // session and cannot repeat within one.
            _query += " `session_midx` INT(11) NOT NULL COMMENT 'chat_sessions.midx',";
            _query += " `line_no` INT(11) NOT NULL COMMENT '세션 내 상품 라인 순번',";
            _query += " `origin` TINYINT(3) NOT NULL DEFAULT '1' COMMENT '라인 출처 (1: AI 추출, 2: 검토자 추가)',";
            // For change and cancel lines, ref_sale_ord_m_key names the existing order; it is
            // nullable so new lines can leave it empty.
            _query += " `action` TINYINT(3) NOT NULL DEFAULT '1' COMMENT '주문 구분 (1: 신규, 2: 변경, 3: 취소)',";
            _query += " `ref_sale_ord_m_key` INT(11) NULL DEFAULT NULL COMMENT '변경/취소 대상 기존 주문 (sale_ord_m PK)',";
            // The ai_ columns keep what was extracted and the final_ columns what was settled, so
            // both remain available side by side.
            _query += " `ai_product_text` VARCHAR(200) NULL DEFAULT NULL COMMENT 'AI 추출: 고객이 말한 상품명 표현 그대로' COLLATE 'utf8_general_ci',";
            _query += " `ai_spec_text` VARCHAR(100) NULL DEFAULT NULL COMMENT 'AI 추출: 규격 표현 (예: 3kg, 대, 특대)' COLLATE 'utf8_general_ci',";
            _query += " `ai_quantity` DECIMAL(10, 2) NULL DEFAULT NULL COMMENT 'AI 추출: 수량',";
            _query += " `ai_unit` VARCHAR(20) NULL DEFAULT NULL COMMENT 'AI 추출: 단위' COLLATE 'utf8_general_ci',";
            _query += " `ai_delivery_date` DATE NULL DEFAULT NULL COMMENT 'AI 추출: 납품일',";
            _query += " `ai_memo` VARCHAR(500) NULL DEFAULT NULL COMMENT 'AI 추출: 특이사항' COLLATE 'utf8_general_ci',";
            _query += " `source_message_ids` VARCHAR(1000) NULL DEFAULT NULL COMMENT '근거 톡 message_id (콤마 구분)' COLLATE 'utf8_general_ci',";
            _query += " `product_link_code` INT(11) NULL DEFAULT NULL COMMENT '시스템 매핑: 상품 코드',";
            // Refers to the product_aliases row through which product_link_code was found.
            _query += " `matched_alias_midx` INT(11) NULL DEFAULT NULL COMMENT '시스템 매핑: 사용된 product_aliases.midx',";
            _query += " `product_map_status` TINYINT(3) NOT NULL DEFAULT '0' COMMENT '상품 매핑 상태 (0: 대기, 1: 자동매핑, 2: 매핑실패, 3: 수동지정)',";
            _query += " `final_product_link_code` INT(11) NULL DEFAULT NULL COMMENT '최종: 상품 코드',";
            _query += " `final_quantity` DECIMAL(10, 2) NULL DEFAULT NULL COMMENT '최종: 수량',";
            _query += " `final_unit` VARCHAR(20) NULL DEFAULT NULL COMMENT '최종: 단위' COLLATE 'utf8_general_ci',";
            // Lines are grouped into orders by this final delivery date. Each group's ord_m_seq
            // matches a row in order_registrations.
            _query += " `final_delivery_date` DATE NULL DEFAULT NULL COMMENT '최종: 납품일 (주문서 묶음 기준)',";
            _query += " `final_memo` VARCHAR(500) NULL DEFAULT NULL COMMENT '최종: 특이사항' COLLATE 'utf8_general_ci',";
            _query += " `ord_m_seq` INT(11) NULL DEFAULT NULL COMMENT '등록된 주문서 순번 (order_registrations.ord_m_seq)',";
            // Indexed so a registered order detail can be traced back to its chat line.
            _query += " `sale_ord_d_key` INT(11) NULL DEFAULT NULL COMMENT '등록된 sale_ord_d PK',";
            // Deleted lines are flagged rather than removed, so line numbers and review_logs
            // entries still point at existing rows.
            _query += " `deleted_yn` TINYINT(1) NOT NULL DEFAULT '0' COMMENT '검토자 삭제 여부 (1: 삭제, 0: 정상)',";
            _query += " `reviewed_at` DATETIME NULL DEFAULT NULL COMMENT '검토 일시',";
            _query += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            _query += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            // Per its comment, this is filled when product mapping fails, holding candidates for
            // the reviewer.
            _query += " `product_candidates` TEXT(65535) NULL DEFAULT NULL COMMENT '상품 후보 목록 JSON 형태 (매핑실패 시 저장)' COLLATE 'utf8_general_ci',";
            _query += " `reviewed_by` INT(11) NOT NULL DEFAULT '0' COMMENT '검토자 코드',";
            _query += " PRIMARY KEY(`midx`) USING BTREE,";
            _query += " UNIQUE INDEX `uk_session_order_lines__session_line` (`session_midx`, `line_no`) USING BTREE,";
            _query += " INDEX `idx_session_order_lines__map_status` (`product_map_status`) USING BTREE,";
            _query += " INDEX `idx_session_order_lines__final_product` (`final_product_link_code`) USING BTREE,";
            _query += " INDEX `idx_session_order_lines__sale_ord_d_key` (`sale_ord_d_key`) USING BTREE";
            _query += " )";
            _query += " COMMENT = '세션별 추출 주문 라인'";
            _query += " COLLATE = 'utf8_general_ci'";
            _query += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuerySilent(_query);

            // customer_mappings
            _query = "CREATE TABLE `customer_mappings` (";
            _query += " `midx` INT(11) NOT NULL AUTO_INCREMENT,";
            _query += " `channel_id` VARCHAR(64) NOT NULL COMMENT '톡 채널 ID' COLLATE 'utf8_general_ci',";
            _query += " `person_id` VARCHAR(64) NOT NULL COMMENT '톡 고객 ID' COLLATE 'utf8_general_ci',";
            // customer_code has no foreign key, so removing a customer does not remove its
            // mappings.
            _query += " `customer_code` INT(11) NOT NULL COMMENT '거래처 코드',";
            _query += " `person_name_cache` VARCHAR(100) NULL DEFAULT NULL COMMENT '매핑 당시 톡 고객 이름 (화면 표시용)' COLLATE 'utf8_general_ci',";
            _query += " `created_by` VARCHAR(50) NULL DEFAULT NULL COMMENT '등록자' COLLATE 'utf8_general_ci',";
            _query += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            _query += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            _query += " PRIMARY KEY(`midx`) USING BTREE,";
            // Each chat customer maps to at most one customer per channel. The non-unique index on
            // customer_code lets several chat customers share one customer.
            _query += " UNIQUE INDEX `uk_customer_mappings__person` (`channel_id`, `person_id`) USING BTREE,";
            _query += " INDEX `idx_customer_mappings__customer_code` (`customer_code`) USING BTREE";
            _query += " )";
            _query += " COMMENT = '톡 고객 → 거래처 매핑'";
            _query += " COLLATE = 'utf8_general_ci'";
            _query += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuerySilent(_query);

            // product_aliases
            _query = "CREATE TABLE `product_aliases` (";
            _query += " `midx` INT(11) NOT NULL AUTO_INCREMENT,";
            // alias_norm is unique across all products, so one normalised expression can point to
            // only one product.
            _query += " `alias_norm` VARCHAR(150) NOT NULL COMMENT '정규화된 표현 (조회 키)' COLLATE 'utf8_general_ci',";
            _query += " `alias_text` VARCHAR(200) NOT NULL COMMENT '원래 표현' COLLATE 'utf8_general_ci',";
            _query += " `product_code` INT(11) NOT NULL COMMENT '상품 코드',";
            // Source 3 marks aliases learned during review.
            _query += " `source` TINYINT(3) NOT NULL DEFAULT '1' COMMENT '등록 경로 (1: 수동등록, 2: 초기등록, 3: 검토학습)',";
            _query += " `use_yn` TINYINT(1) NOT NULL DEFAULT '1' COMMENT '사용 여부 (1: 사용, 0: 중단)',";
            _query += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            _query += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            _query += " `created_by` INT(11) NOT NULL DEFAULT '0' COMMENT '등록자 코드',";
            _query += " PRIMARY KEY(`midx`) USING BTREE,";
            _query += " UNIQUE INDEX `uk_product_aliases__alias_norm` (`alias_norm`) USING BTREE,";
            _query += " INDEX `idx_product_aliases__product_code` (`product_code`) USING BTREE";
            _query += " )";
            _query += " COMMENT = '상품 별칭'";
            _query += " COLLATE = 'utf8_general_ci'";
            _query += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuerySilent(_query);

            // order_registrations
            _query = "CREATE TABLE `order_registrations` (";
            _query += " `midx` INT(11) NOT NULL AUTO_INCREMENT,";
            _query += " `session_midx` INT(11) NOT NULL COMMENT 'chat_sessions.midx',";
            // A session with lines for two delivery dates becomes two orders, with seq 1 and 2.
            // The unique (session_midx, ord_m_seq) key below keeps either one from being recorded
            // twice.
            _query += " `ord_m_seq` INT(11) NOT NULL DEFAULT '1' COMMENT '세션 내 주문서(sale_ord_m) 순번 (납기일별 1, 2, ...)',";
            _query += " `delivery_date` DATE NULL DEFAULT NULL COMMENT '이 주문서의 납기예정일 (라인 묶음 기준)',";
            _query += " `status` TINYINT(3) NOT NULL DEFAULT '0' COMMENT '등록 상태 (0: 대기, 1: 성공, 2: 실패)',";
            _query += " `register_type` TINYINT(3) NOT NULL COMMENT '등록 구분 (1: 자동, 2: 수동)',";
            // Nullable, so a row can exist before any sale_ord_m does.
            _query += " `sale_ord_m_key` INT(11) NULL DEFAULT NULL COMMENT '등록된 sale_ord_m PK',";
            _query += " `error_message` TEXT(65535) NULL DEFAULT NULL COMMENT '실패 사유' COLLATE 'utf8_general_ci',";
            _query += " `registered_at` DATETIME NULL DEFAULT NULL COMMENT '등록 성공 일시',";
            _query += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            _query += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            _query += " `registered_by` INT(11) NOT NULL DEFAULT '0' COMMENT '등록자 코드',";
            _query += " PRIMARY KEY(`midx`) USING BTREE,";
            _query += " UNIQUE INDEX `uk_order_registrations__session_seq` (`session_midx`, `ord_m_seq`) USING BTREE,";
            _query += " INDEX `idx_order_registrations__sale_ord_m_key` (`sale_ord_m_key`) USING BTREE,";
            _query += " INDEX `idx_order_registrations__status` (`status`) USING BTREE";
            _query += " )";
            _query += " COMMENT = '주문 등록 기록 (세션 → sale_ord_m 연결, 중복 등록 방지)'";
            _query += " COLLATE = 'utf8_general_ci'";
            _query += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuerySilent(_query);

            // review_logs
            _query = "CREATE TABLE `review_logs` (";
            _query += " `midx` INT(11) NOT NULL AUTO_INCREMENT,";
            _query += " `session_midx` INT(11) NOT NULL COMMENT 'chat_sessions.midx',";
            // NULL when the change concerns the whole session, such as choosing the customer or
            // excluding the session from review.
            _query += " `line_midx` INT(11) NULL DEFAULT NULL COMMENT '라인 단위 변경이면 session_order_lines.midx',";
            _query += " `action` TINYINT(3) NOT NULL COMMENT '변경 구분 (1: 거래처지정, 2: 상품지정, 3: 라인수정, 4: 라인추가, 5: 라인삭제, 6: 검토제외, 7: 주문등록)',";
            // before_value and after_value are free text, so every action in the list above can be
            // logged the same way.
            _query += " `before_value` TEXT(65535) NULL DEFAULT NULL COMMENT '변경 전 값' COLLATE 'utf8_general_ci',";
            _query += " `after_value` TEXT(65535) NULL DEFAULT NULL COMMENT '변경 후 값' COLLATE 'utf8_general_ci',";
            _query += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            _query += " `actor` INT(11) NOT NULL DEFAULT '0' COMMENT '처리자 코드',";
            _query += " PRIMARY KEY(`midx`) USING BTREE,";
            _query += " INDEX `idx_review_logs__session_midx` (`session_midx`) USING BTREE";
            _query += " )";
            _query += " COMMENT = '검토 화면 변경 이력'";
            _query += " COLLATE = 'utf8_general_ci'";
            _query += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuerySilent(_query);

            // 신규 UC 3건 권한 등록
            UpdateAuthorityItem("ChatSessionManageUC", "톡채팅상담관리", 40, true, false, false, false, false, string.Empty, string.Empty);
            // Rights for the three new screens are registered after the tables, all with 40 as the
            // third argument. Only ChatOrderReviewUC passes true in the second and third flags,
            // and ChatOrderReportUC passes false in all of them.
            UpdateAuthorityItem("ChatOrderReviewUC", "톡채널주문관리", 40, true, true, true, false, false, string.Empty, string.Empty);
            UpdateAuthorityItem("ChatOrderReportUC", "톡채널주문보고서", 40, false, false, false, false, false, string.Empty, string.Empty);

            // Returns true whatever each statement did, since no result above is read.
            return true;
        }

        // 거래처별 상품 전용비고
        private bool DbUpdate_CustxProdBigo()
        {
            // Follows the same pattern: each statement is built in _query and run on its own.
            string _query = string.Empty;

            // 거래처별 상품별 전용 비고 테이블
            _query = "CREATE TABLE `customer_x_product_bigo` (";
            // Keyed by its own nidx, since no unique index covers the customer-and-product pair.
            _query += " `nidx` INT(11) NOT NULL AUTO_INCREMENT COMMENT '자동번호',";
            _query += " `pcode` INT(11) NOT NULL COMMENT '상품코드',";
            _query += " `ccode` INT(11) NOT NULL COMMENT '업체코드',";
            _query += " `remarks` VARCHAR(500) NOT NULL DEFAULT '' COMMENT '전용비고',";
            _query += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            _query += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            _query += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            _query += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            _query += " PRIMARY KEY(`nidx`) USING BTREE,";
            // Each foreign-key column gets its own index. Both foreign keys cascade, so deleting a
            // customer or product removes its remarks, and code changes carry over.
            _query += " INDEX `fk_customer_x_product_bigo__pcode` (`pcode`) USING BTREE,";
            _query += " INDEX `fk_customer_x_product_bigo__ccode` (`ccode`) USING BTREE,";
            _query += " CONSTRAINT `fk_customer_x_product_bigo__ccode` FOREIGN KEY(`ccode`) REFERENCES `customers` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,";
            _query += " CONSTRAINT `fk_customer_x_product_bigo__pcode` FOREIGN KEY(`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
            _query += " )";
            _query += " COMMENT = '거래처상품별전용비고(샘플상사 주문개발건)'";
            _query += " COLLATE = 'utf8_general_ci'";
            _query += " ENGINE = INNODB";
            GVar.Db.ExecuteNonQuerySilent(_query);

            // 전표(영업판매/구매) 상세에 거래처상품별전용비고 컬럼 추가
            _query = "ALTER TABLE sale_d ADD COLUMN cust_product_bigo VARCHAR(500) NOT NULL DEFAULT '' COMMENT '거래처상품별전용비고(샘플상사 주문개발건)'";
            // NOT NULL DEFAULT '' gives every existing sales detail row an empty remark when the
            // column is added.
            GVar.Db.ExecuteNonQuerySilent(_query);

            // Adds the same column to purchase details, so both kinds of slip can carry the
            // remark.
            _query = "ALTER TABLE buy_d ADD COLUMN cust_product_bigo VARCHAR(500) NOT NULL DEFAULT '' COMMENT '거래처상품별전용비고(샘플상사 주문개발건)'";
            GVar.Db.ExecuteNonQuerySilent(_query);

            // 신규 UC(CustomerProductBigoManageUC) 권한 부여
            UpdateAuthorityItem("CustomerProductBigoManageUC", "거래처별상품비고설정", 10, true, true, true, false, false, string.Empty, string.Empty);

            // Returns true without checking the statements or the rights call, which passed 10 as
            // its third argument and true in the first three flags.
            return true;
        }

        /// <summary>
        /// One entry of the add-on list: display text, key name, registration number, and hidden,
        /// removable and custom flags.
        /// </summary>
        private class AddonItem
        {
            public string Text { get; set; }

            public string KeyName { get; set; }

            public string RegNum { get; set; }

            public bool IsHidden { get; set; }

            public bool IsRemoveable { get; set; }

            public bool IsCustom { get; set; }

            public AddonItem()
            {
                // Entries are removable unless set otherwise, while IsHidden and IsCustom start
                // false.
                IsRemoveable = true;
            }
        }
    }
}
