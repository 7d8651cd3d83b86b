/*
 * Database upgrade steps for three add-on features of this window: courier invoice data, split
 * bank-payment links, and OCR document storage. Each method builds MySQL DDL in one StringBuilder,
 * clearing it before every statement, and sends each statement through
 * GVar.Db.ExecuteNonQuerySilent. Added columns are guarded by a SHOW COLUMNS probe, so they are
 * applied only while a marker column is missing. CREATE TABLE statements carry no IF NOT EXISTS
 * guard. Statement order is fixed because foreign keys and column probes need tables created
 * earlier, and each method returns true once it reaches its end without checking any statement's
 * outcome.
 */
using System.Runtime.Caching;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using J3Main.BaseClasses;
using MjLib;
using MjLib.DB;
using MjLib.Email;
using MjWpfControls;
using MjWpfForms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace J3Main
{
    /// <summary>
    /// AddonRegister.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class AddonRegisterWindow : Window
    {
        #region 한진택배

        /// <summary>
        /// Sets up courier data in four steps: the key table, invoice columns on the sale and
        /// purchase slip detail tables, the shipment table, and the routing columns on that table.
        /// The shipment table is created before it is probed for hub_cod.
        /// </summary>
        bool DbUpdate_HanjinDelivery()
        {
            // One builder serves every statement in this method. Each statement begins with Clear
            // so that no earlier DDL text is sent a second time.
            StringBuilder SQL = new StringBuilder(string.Empty);

            //한진택배 
            SQL.Clear();
            // This is a plain CREATE TABLE, so it leaves an existing table unchanged. That is why
            // columns added later in this method go through guarded ALTER TABLE steps instead.
            SQL.AppendLine("CREATE TABLE `hanjin_invoice_key` (");
            SQL.AppendLine(" `code` INT(11) NOT NULL AUTO_INCREMENT COMMENT '고유번호',");
            // ocode is nullable. With the foreign key below, any non-null value must match an
            // existing offices.code, while rows with a NULL ocode are not checked against offices.
            SQL.AppendLine(" `ocode` INT(11) NULL DEFAULT NULL COMMENT '사업장코드',");
            SQL.AppendLine(" `client_id` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '한진 고객사 EDI 코드',");
            SQL.AppendLine(" `api_key` VARCHAR(300) NOT NULL DEFAULT '' COMMENT 'API 인증키',");
            SQL.AppendLine(" `secret_key` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '시크릿키',");
            SQL.AppendLine(" `contract_no` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '계약번호(신용번호)',");
            // The invoice number range is stored as text of up to 15 characters, not as integers.
            // As text, values compare character by character, so '9' sorts after '10' unless both
            // numbers have the same length.
            SQL.AppendLine(" `start_no` VARCHAR(15) NULL DEFAULT NULL COMMENT '운송장 시작번호',");
            SQL.AppendLine(" `end_no` VARCHAR(15) NULL DEFAULT NULL COMMENT '운송장 종료번호',");
            SQL.AppendLine(" `current_no` VARCHAR(15) NULL DEFAULT NULL COMMENT '현재 운송장번호',");
            SQL.AppendLine(" PRIMARY KEY(`code`),");
            SQL.AppendLine(" INDEX `fk_hanjin_invoice_key__ocode` (`ocode`),");
            // The offices table must already exist for this constraint to be accepted. Deleting an
            // office deletes its key rows, and changing offices.code rewrites ocode in the
            // matching rows.
            SQL.AppendLine(" CONSTRAINT `fk_hanjin_invoice_key__ocode` FOREIGN KEY(`ocode`) REFERENCES `offices` (`code`) ON UPDATE CASCADE ON DELETE CASCADE");
            SQL.AppendLine(" )");
            SQL.AppendLine(" COMMENT = '한진택배 기본정보 관리'");
            // utf8_general_ci compares case-insensitively, so lookups on client_id treat
            // upper-case and lower-case letters as equal.
            SQL.AppendLine(" COLLATE = 'utf8_general_ci'");
            SQL.AppendLine(" ENGINE = INNODB");
            // The result is not inspected, so the method moves on to the column step whether or
            // not the table was created.
            GVar.Db.ExecuteNonQuerySilent(SQL.ToString());

            //전표에 운송장번호 컬럼 추가
            string QuerySQL = "";
            // SHOW COLUMNS ... LIKE returns one row when the column exists and none otherwise.
            // invoiceno_det_moto stands in for all four columns. On the first run it returns 0
            // rows and the ALTER adds the four columns; on later runs it returns 1 row and the
            // ALTER is skipped.
            QuerySQL = "SHOW COLUMNS FROM sale_ord_d LIKE 'invoiceno_det_moto'";
            if (GVar.Db.GetDataTable(QuerySQL, true, false).Rows.Count == 0)
            {
                SQL.Clear();
                // All four columns come from one statement, which is why a single marker column
                // can represent them. NOT NULL with DEFAULT '' fills every existing detail row
                // with an empty string, so no existing row is left NULL.
                SQL.AppendLine("ALTER TABLE `sale_ord_d`");
                SQL.AppendLine(" ADD COLUMN `invoiceno_det_moto` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '한진택배 운송장번호',");
                // Width 2 fits the two-letter freight codes named in the column comment, and width
                // 1 fits the single-letter box types.
                SQL.AppendLine(" ADD COLUMN `invoiceno_payTypCd` VARCHAR(2) NOT NULL DEFAULT '' COMMENT '운임구분[CD:발지신용, CT:착지신용, PP:선불, CC:착불]',");
                SQL.AppendLine(" ADD COLUMN `invoiceno_boxTypCd` VARCHAR(1) NOT NULL DEFAULT '' COMMENT '박스타입[S,A,B,C,D,E]',");
                SQL.AppendLine(" ADD COLUMN `invoiceno_rcvrAskCntent` VARCHAR(150) NOT NULL DEFAULT '' COMMENT '수하인 배송메세지'");
                GVar.Db.ExecuteNonQuerySilent(SQL.ToString());
            }

            // The purchase detail table is probed separately from the sale detail table. Either
            // table can therefore receive the columns on a run where the other already has them.
            QuerySQL = "SHOW COLUMNS FROM buy_ord_d LIKE 'invoiceno_det_moto'";
            if (GVar.Db.GetDataTable(QuerySQL, true, false).Rows.Count == 0)
            {
                SQL.Clear();
                // The column names and types match those added to sale_ord_d; only the column
                // comments are shorter. Code that reads these fields can treat both detail tables
                // alike.
                SQL.AppendLine("ALTER TABLE `buy_ord_d`");
                SQL.AppendLine(" ADD COLUMN `invoiceno_det_moto` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '한진택배 운송장번호',");
                SQL.AppendLine(" ADD COLUMN `invoiceno_payTypCd` VARCHAR(2) NOT NULL DEFAULT '' COMMENT '운임구분[CD,CT,PP,CC]',");
                SQL.AppendLine(" ADD COLUMN `invoiceno_boxTypCd` VARCHAR(1) NOT NULL DEFAULT '' COMMENT '박스타입[S~E]',");
                SQL.AppendLine(" ADD COLUMN `invoiceno_rcvrAskCntent` VARCHAR(150) NOT NULL DEFAULT '' COMMENT '수하인 배송메세지'");
                GVar.Db.ExecuteNonQuerySilent(SQL.ToString());
            }

            //운송장 코드와 연결정보 저장컬럼
            SQL.Clear();
            // The composite key (client_id, wblNo) lets one waybill number appear once per client
            // id. ordNo is not part of any key, so a single order may own several waybill rows.
            SQL.AppendLine("CREATE TABLE `hanjin_invoice` (");    // 배송 기록 저장용 추가
            SQL.AppendLine(" `client_id` VARCHAR(50) NOT NULL COMMENT '한진 고객사 EDI 코드',");
            SQL.AppendLine(" `ordNo` VARCHAR(50) NOT NULL COMMENT '주문번호',");
            SQL.AppendLine(" `wblNo` VARCHAR(15) NOT NULL COMMENT '운송장번호',");
            // state is the only original column here with a default. A newly inserted row
            // therefore counts as untransmitted (0) until something sets it to 1.
            SQL.AppendLine(" `state` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '전송상태(0:미전송,1:전송)',");
            SQL.AppendLine(" `svcCatCd` VARCHAR(1) NOT NULL COMMENT '배송구분(S/E/R/F)',");
            SQL.AppendLine(" `payTypCd` VARCHAR(2) NOT NULL COMMENT '운임구분(CD,CT,PP,CC)',");
            SQL.AppendLine(" `boxTypCd` VARCHAR(1) NOT NULL COMMENT '박스타입(S,A,B,C,D,E)',");
            SQL.AppendLine(" `comodityNm` VARCHAR(250) NOT NULL COMMENT '상품명',");
            // The pickup date is eight digit characters of year, month and day stored as text
            // rather than DATE. The database does not check it as a calendar date.
            SQL.AppendLine(" `pickupAskDt` VARCHAR(8) NOT NULL COMMENT '집하요청일자(YYYYMMDD)',");
            SQL.AppendLine(" `sndrNm` VARCHAR(100) NOT NULL COMMENT '송하인명',");
            SQL.AppendLine(" `sndrTelNo` VARCHAR(20) NOT NULL COMMENT '송하인전화번호',");
            SQL.AppendLine(" `sndrZip` VARCHAR(6) NOT NULL COMMENT '송하인우편번호',");
            SQL.AppendLine(" `sndrBaseAddr` VARCHAR(200) NOT NULL COMMENT '송하인 기본주소',");
            SQL.AppendLine(" `sndrDtlAddr` VARCHAR(200) NOT NULL COMMENT '송하인 상세주소',");
            SQL.AppendLine(" `rcvrNm` VARCHAR(100) NOT NULL COMMENT '수하인명',");
            SQL.AppendLine(" `rcvrTelNo` VARCHAR(20) NOT NULL COMMENT '수하인전화번호',");
            SQL.AppendLine(" `rcvrZip` VARCHAR(6) NOT NULL COMMENT '수하인우편번호',");
            SQL.AppendLine(" `rcvrBaseAddr` VARCHAR(200) NOT NULL COMMENT '수하인 기본주소',");
            SQL.AppendLine(" `rcvrDtlAddr` VARCHAR(200) NOT NULL COMMENT '수하인 상세주소',");
            // rcvrAskCntent is the only nullable original column. Apart from state, every other
            // original column is NOT NULL with no DEFAULT, so inserts are meant to supply each of
            // them.
            SQL.AppendLine(" `rcvrAskCntent` VARCHAR(150) NULL DEFAULT NULL COMMENT '수하인 배송메세지',");
            SQL.AppendLine(" PRIMARY KEY(`client_id`, `wblNo`)");
            SQL.AppendLine(" )");
            SQL.AppendLine(" COMMENT = '한진택배 송장정보'");
            SQL.AppendLine(" COLLATE = 'utf8_general_ci'");
            SQL.AppendLine(" ENGINE = INNODB");
            // This must run before the hub_cod probe below, so that SHOW COLUMNS targets a table
            // that already exists.
            GVar.Db.ExecuteNonQuerySilent(SQL.ToString());

            // hub_cod is the marker for the block of thirteen routing columns added together. All
            // thirteen are nullable with a NULL default, so existing shipment rows receive NULL in
            // each new column.
            QuerySQL = "SHOW COLUMNS FROM hanjin_invoice LIKE 'hub_cod'";
            if (GVar.Db.GetDataTable(QuerySQL, true, false).Rows.Count == 0)
            {
                SQL.Clear();
                SQL.AppendLine("ALTER TABLE `hanjin_invoice`");
                SQL.AppendLine(" ADD COLUMN `hub_cod` VARCHAR(10) NULL DEFAULT NULL COMMENT '허브코드(대분류)',");
                SQL.AppendLine(" ADD COLUMN `tml_cod` VARCHAR(10) NULL DEFAULT NULL COMMENT '도착지터미널코드',");
                SQL.AppendLine(" ADD COLUMN `tml_nam` VARCHAR(50) NULL DEFAULT NULL COMMENT '도착지터미널명',");
                SQL.AppendLine(" ADD COLUMN `dom_mid` VARCHAR(10) NULL DEFAULT NULL COMMENT '중분류코드',");
                SQL.AppendLine(" ADD COLUMN `cen_cod` VARCHAR(10) NULL DEFAULT NULL COMMENT '도착지집배점코드',");
                SQL.AppendLine(" ADD COLUMN `cen_nam` VARCHAR(50) NULL DEFAULT NULL COMMENT '도착지집배점명',");
                SQL.AppendLine(" ADD COLUMN `s_tml_cod` VARCHAR(10) NULL DEFAULT NULL COMMENT '발송지터미널코드',");
                SQL.AppendLine(" ADD COLUMN `s_tml_nam` VARCHAR(50) NULL DEFAULT NULL COMMENT '발송지터미널명',");
                SQL.AppendLine(" ADD COLUMN `prt_add` VARCHAR(200) NULL DEFAULT NULL COMMENT '주소출력정보',");
                SQL.AppendLine(" ADD COLUMN `dom_rgn` VARCHAR(4) NULL DEFAULT NULL COMMENT '권역구분',");
                SQL.AppendLine(" ADD COLUMN `es_cod` VARCHAR(10) NULL DEFAULT NULL COMMENT '배송사원분류코드',");
                SQL.AppendLine(" ADD COLUMN `grp_rnk` VARCHAR(10) NULL DEFAULT NULL COMMENT '소분류코드',");
                SQL.AppendLine(" ADD COLUMN `es_nam` VARCHAR(30) NULL DEFAULT NULL COMMENT '배송사원명'");
                GVar.Db.ExecuteNonQuerySilent(SQL.ToString());
            }
            // The method reaches this return whether or not any statement above took effect.
            return true;
        }
        #endregion

        #region 입금 분할처리
        /// <summary>
        /// Creates bank_log_link, which ties a bank log entry (nidx) to slip codes. The key (nidx,
        /// linkcode) lets one entry link to several slips, each at most once. For example, nidx 7
        /// can hold linkcode 101 and 102 as two rows, but a second row for 101 is rejected.
        /// </summary>
        bool DbUpdate_SplitReceivePayment()
        {
            StringBuilder SQL = new StringBuilder(string.Empty);

            SQL.Clear();
            SQL.AppendLine("CREATE TABLE `bank_log_link` ( ");
            SQL.AppendLine(" `nidx` INT(11) NOT NULL COMMENT '코드', ");
            SQL.AppendLine(" `linkcode` INT(11) NOT NULL DEFAULT '0' COMMENT '연결된 전표코드', ");
            // linktype is not part of the key. For one nidx, the same linkcode therefore cannot be
            // stored once as type 10 and again as type 11: (7, 101, 10) and (7, 101, 11) collide.
            SQL.AppendLine(" `linktype` TINYINT(4) NOT NULL COMMENT '연결된 전표type(10:매입, 11:매출)', ");
            // data_created has no default, so every insert must provide the registration time.
            SQL.AppendLine(" `data_created` DATETIME NOT NULL COMMENT '자료등록일시', ");
            SQL.AppendLine(" `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자', ");
            SQL.AppendLine(" PRIMARY KEY (`nidx`, `linkcode`) ");
            SQL.AppendLine(") ");
            SQL.AppendLine(" COMMENT = '은행계좌사용분할처리LOG'");
            SQL.AppendLine(" COLLATE = 'utf8_general_ci'");
            SQL.AppendLine(" ENGINE = InnoDB ");
            GVar.Db.ExecuteNonQuerySilent(SQL.ToString());

            // Returns true after the single CREATE, regardless of its outcome.
            return true;
        }
        #endregion

        #region OCR
        /// <summary>
        /// Creates six OCR tables in order, then calls ModFtpFile.InitOCR. ocr_m must come before
        /// ocr_d because of the foreign key between them, and the other tables stand alone.
        /// </summary>
        bool DbUpdate_OCR()
        {
            StringBuilder SQL = new StringBuilder(string.Empty);

            //ocr_m
            SQL.Clear();
            // midx is the auto-numbered master id. d_midx defaults to 0 until the master is linked
            // to a slip, and it is indexed so slips can find their OCR master.
            SQL.AppendLine("CREATE TABLE `ocr_m` (");
            SQL.AppendLine(" `midx` INT(11) NOT NULL AUTO_INCREMENT,");
            SQL.AppendLine(" `d_midx` INT(11) NOT NULL DEFAULT '0' COMMENT '전표코드',");
            SQL.AppendLine(" `slip_type` INT(11) NOT NULL DEFAULT '0' COMMENT '1매입, 2:매출, 3:매입(바로전송), 4:매출(바로전송)',");
            SQL.AppendLine(" `ccode` INT(11) NOT NULL DEFAULT '0' COMMENT '거래처코드',");
            SQL.AppendLine(" `ocr_cname` VARCHAR(200) NOT NULL DEFAULT '' COMMENT 'OCR 원본 거래처명' COLLATE 'utf8_general_ci',");
            SQL.AppendLine(" `dealdate` DATE NOT NULL COMMENT '거래일자',");
            SQL.AppendLine(" `data_created` DATETIME NOT NULL,");
            SQL.AppendLine(" `data_creator` INT(11) NOT NULL DEFAULT '0',");
            // MySQL sets data_updated automatically on insert and on every row change.
            // data_created has no default, so the inserting code must supply it.
            SQL.AppendLine(" `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP,");
            SQL.AppendLine(" `data_updater` INT(11) NOT NULL DEFAULT '0',");
            SQL.AppendLine(" PRIMARY KEY (`midx`) USING BTREE,");
            SQL.AppendLine(" INDEX `d_code` (`d_midx`) USING BTREE,");
            SQL.AppendLine(" INDEX `idx_ocr_m_ocr_cname` (`ocr_cname`) USING BTREE");
            SQL.AppendLine(" )");
            SQL.AppendLine(" COMMENT='ocr로 읽은 자료 마스터'");
            SQL.AppendLine(" COLLATE='utf8_general_ci'");
            SQL.AppendLine(" ENGINE=InnoDB");
            GVar.Db.ExecuteNonQuerySilent(SQL.ToString());

            //ocr_d
            SQL.Clear();
            // Detail rows are keyed by (midx, ocr_seq). ocr_seq defaults to 0, so two rows for the
            // same master that both omit ocr_seq collide: (5, 0) twice is rejected.
            SQL.AppendLine("CREATE TABLE `ocr_d` (");
            SQL.AppendLine(" `midx` INT(11) NOT NULL COMMENT 'OCR 마스터코드',");
            SQL.AppendLine(" `ocr_seq` INT(11) NOT NULL DEFAULT '0',");
            SQL.AppendLine(" `d_midx` INT(11) NOT NULL DEFAULT '0' COMMENT '전표코드',");
            // d_seq has no default, unlike d_midx, so every detail insert must name the slip line
            // number.
            SQL.AppendLine(" `d_seq` INT(11) NOT NULL COMMENT '전표순번',");
            SQL.AppendLine(" `pcode` INT(11) NOT NULL DEFAULT '0' COMMENT '상품코드',");
            SQL.AppendLine(" `pname` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '상품명' COLLATE 'utf8_general_ci',");
            SQL.AppendLine(" `pnorm` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '상품규격' COLLATE 'utf8_general_ci',");
            // The amount columns here are DOUBLE, which is binary floating point, so a value like
            // 0.1 is stored approximately. The receipt tables further down use exact
            // DECIMAL(18,2).
            SQL.AppendLine(" `price` DOUBLE NOT NULL DEFAULT '0' COMMENT '단가',");
            SQL.AppendLine(" `amount` DOUBLE NOT NULL DEFAULT '0' COMMENT '공급가액',");
            SQL.AppendLine(" `vat` DOUBLE NOT NULL DEFAULT '0' COMMENT '부가세',");
            SQL.AppendLine(" `qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '수량',");
            SQL.AppendLine(" `total` DOUBLE NOT NULL DEFAULT '0' COMMENT '합계',");
            // ocr_pname and ocr_pnorm keep the recognised text beside pname and pnorm, so the
            // original reading survives after the row is mapped to a product code.
            SQL.AppendLine(" `ocr_pname` VARCHAR(200) NOT NULL DEFAULT '' COMMENT 'OCR 상품명' COLLATE 'utf8_general_ci',");
            SQL.AppendLine(" `ocr_pnorm` VARCHAR(200) NOT NULL DEFAULT '' COMMENT 'OCR 상품규격' COLLATE 'utf8_general_ci',");
            SQL.AppendLine(" `data_created` DATETIME NOT NULL,");
            SQL.AppendLine(" `data_creator` INT(11) NOT NULL DEFAULT '0',");
            SQL.AppendLine(" `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP,");
            SQL.AppendLine(" `data_updater` INT(11) NOT NULL DEFAULT '0',");
            SQL.AppendLine(" PRIMARY KEY (`midx`, `ocr_seq`) USING BTREE,");
            SQL.AppendLine(" INDEX `idx_ocr_d_d_code` (`d_midx`) USING BTREE,");
            SQL.AppendLine(" INDEX `idx_ocr_d_d_seq` (`d_seq`) USING BTREE,");
            // ocr_m must already exist, which is why this statement follows it. Deleting a master
            // row deletes all of its detail rows, and renumbering a master's midx carries over to
            // them.
            SQL.AppendLine(" CONSTRAINT `fk_ocr_d_midx` FOREIGN KEY (`midx`) REFERENCES `ocr_m` (`midx`) ON UPDATE CASCADE ON DELETE CASCADE");
            SQL.AppendLine(" )");
            SQL.AppendLine(" COMMENT='ocr로 읽은 자료 디테일'");
            SQL.AppendLine(" COLLATE='utf8_general_ci'");
            SQL.AppendLine(" ENGINE=InnoDB");
            GVar.Db.ExecuteNonQuerySilent(SQL.ToString());

            //ocr_map
            SQL.Clear();
            // Remembers how a recognised name (and, for products, its spec) maps to a customer or
            // product code, so the same text can be resolved again.
            SQL.AppendLine("CREATE TABLE `ocr_map` (");
            SQL.AppendLine(" `midx` INT(11) NOT NULL AUTO_INCREMENT,");
            SQL.AppendLine(" `type` TINYINT(1) NOT NULL DEFAULT '0' COMMENT '0:거래처, 1:상품',");
            SQL.AppendLine(" `ocr_name` VARCHAR(50) NOT NULL DEFAULT '' COMMENT 'OCR로 읽은 이름' COLLATE 'utf8_general_ci',");
            SQL.AppendLine(" `ocr_norm` VARCHAR(50) NOT NULL DEFAULT '' COMMENT 'OCR로 읽은 규격(상품만)' COLLATE 'utf8_general_ci',");
            SQL.AppendLine(" `connect_name` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '매핑한 이름' COLLATE 'utf8_general_ci',");
            SQL.AppendLine(" `connect_norm` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '매핑한 규격(상품만)' COLLATE 'utf8_general_ci',");
            SQL.AppendLine(" `connect_code` INT(11) NOT NULL DEFAULT '0' COMMENT '매핑한 코드',");
            SQL.AppendLine(" `isAutoMapping` TINYINT(2) NULL DEFAULT '0' COMMENT '0:자동매핑, 1:수동매핑',");
            SQL.AppendLine(" `data_created` DATETIME NOT NULL,");
            SQL.AppendLine(" `data_creator` INT(11) NOT NULL DEFAULT '0',");
            SQL.AppendLine(" `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP,");
            SQL.AppendLine(" `data_updator` INT(11) NOT NULL DEFAULT '0',");
            SQL.AppendLine(" PRIMARY KEY (`midx`) USING BTREE,");
            // Each recognised name and spec pair maps to at most one row per type. Customer rows
            // (type 0) leave ocr_norm as '', so the name alone must be unique among customers.
            // Product rows "Milk"/"1L" and "Milk"/"500ml" can coexist, but "MILK"/"1L" collides
            // with "Milk"/"1L" because the collation ignores case.
            SQL.AppendLine(" UNIQUE INDEX `ux_ocr_map_type_name_norm` (`type`, `ocr_name`, `ocr_norm`) USING BTREE,");
            // Supports the reverse lookup from a mapped code back to every OCR spelling that
            // points at it, within one type.
            SQL.AppendLine(" INDEX `ix_ocr_map_connect_code` (`type`, `connect_code`) USING BTREE");
            SQL.AppendLine(" )");
            SQL.AppendLine(" COMMENT='ocr 맵핑 테이블'");
            SQL.AppendLine(" COLLATE='utf8_general_ci'");
            SQL.AppendLine(" ENGINE=InnoDB");
            GVar.Db.ExecuteNonQuerySilent(SQL.ToString());

            //ocr_receive
            SQL.Clear();
            // Stores card and cash receipts read by OCR for incoming payments. Each row carries
            // the parsed values, image details and hashes, and its processing status, together
            // with the link to the payment-received slip it produced.
            SQL.AppendLine("CREATE TABLE `ocr_receive` (");
            SQL.AppendLine(" `midx` INT(11) NOT NULL AUTO_INCREMENT COMMENT '입금 OCR 자료 고유번호',");
            SQL.AppendLine(" `ocode` INT(11) NOT NULL DEFAULT '0' COMMENT '사업장 코드',");
            SQL.AppendLine(" `ocr_type` TINYINT(4) NOT NULL DEFAULT '6' COMMENT '처리유형: 5=앱 즉시등록, 6=PC 처리용 저장',");
            SQL.AppendLine(" `ccode` VARCHAR(30) NOT NULL DEFAULT '' COMMENT '선택된 매출 거래처 코드, 미선택은 빈 값 또는 0' COLLATE 'utf8_general_ci',");
            SQL.AppendLine(" `dealdate` DATE NULL DEFAULT NULL COMMENT '전표 거래일자',");
            // HH:mm:ss is exactly eight characters: two digits for each of three parts plus two
            // colons.
            SQL.AppendLine(" `dealtime` VARCHAR(8) NOT NULL DEFAULT '' COMMENT 'OCR에서 인식한 승인시간 HH:mm:ss' COLLATE 'utf8_general_ci',");
            SQL.AppendLine(" `approval_datetime` DATETIME NULL DEFAULT NULL COMMENT '영수증 승인일시',");
            SQL.AppendLine(" `receipt_type` TINYINT(4) NOT NULL DEFAULT '1' COMMENT '영수증구분: 1=카드, 2=현금영수증',");
            SQL.AppendLine(" `dealtype` TINYINT(4) NOT NULL DEFAULT '1' COMMENT '실전표 결제구분: 0=현금, 1=카드, 2=통장',");
            SQL.AppendLine(" `card_code` VARCHAR(30) NOT NULL DEFAULT '' COMMENT '프로그램 카드코드, 미확정은 빈 값 또는 0' COLLATE 'utf8_general_ci',");
            SQL.AppendLine(" `card_name` VARCHAR(100) NOT NULL DEFAULT '' COMMENT 'OCR 카드사명 또는 현금영수증 구분' COLLATE 'utf8_general_ci',");
            // supply_amount and vat_amount keep what OCR read, while amount, vat and total hold
            // the slip values. DECIMAL(18,2) stores up to 16 integer digits and two decimals
            // exactly, so 12345.67 is stored as written.
            SQL.AppendLine(" `supply_amount` DECIMAL(18,2) NOT NULL DEFAULT '0.00' COMMENT 'OCR에서 인식한 공급가',");
            SQL.AppendLine(" `vat_amount` DECIMAL(18,2) NOT NULL DEFAULT '0.00' COMMENT 'OCR에서 인식한 부가세',");
            SQL.AppendLine(" `amount` DECIMAL(18,2) NOT NULL DEFAULT '0.00' COMMENT '공급가액',");
            SQL.AppendLine(" `vat` DECIMAL(18,2) NOT NULL DEFAULT '0.00' COMMENT '부가세',");
            SQL.AppendLine(" `total` DECIMAL(18,2) NOT NULL DEFAULT '0.00' COMMENT '최종 결제금액',");
            SQL.AppendLine(" `discount_amount` DECIMAL(18,2) NOT NULL DEFAULT '0.00' COMMENT '할인금액',");
            SQL.AppendLine(" `auth_number` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '카드 또는 현금영수증 승인번호' COLLATE 'utf8_general_ci',");
            SQL.AppendLine(" `card_number` VARCHAR(80) NOT NULL DEFAULT '' COMMENT '마스킹 카드번호 또는 현금영수증 식별번호' COLLATE 'utf8_general_ci',");
            SQL.AppendLine(" `installment_months` VARCHAR(10) NOT NULL DEFAULT '0' COMMENT '카드 할부개월, 일시불 또는 현금영수증은 0' COLLATE 'utf8_general_ci',");
            SQL.AppendLine(" `merchant_name` VARCHAR(150) NOT NULL DEFAULT '' COMMENT '영수증 가맹점명' COLLATE 'utf8_general_ci',");
            SQL.AppendLine(" `biz_num` VARCHAR(30) NOT NULL DEFAULT '' COMMENT '영수증 가맹점 사업자등록번호' COLLATE 'utf8_general_ci',");
            SQL.AppendLine(" `remarks` VARCHAR(500) NOT NULL DEFAULT '' COMMENT '고정 비고: OCR카드영수증' COLLATE 'utf8_general_ci',");
            // raw_json is NOT NULL with no default, so every insert must include the server's JSON
            // text, even when it is empty.
            SQL.AppendLine(" `raw_json` MEDIUMTEXT NOT NULL COMMENT 'OCR 서버 원본 JSON' COLLATE 'utf8_general_ci',");
            SQL.AppendLine(" `image_path` VARCHAR(500) NOT NULL DEFAULT '' COMMENT 'FTP 이미지 상대경로 또는 공개 URL' COLLATE 'utf8_general_ci',");
            SQL.AppendLine(" `image_mime` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '이미지 MIME 형식' COLLATE 'utf8_general_ci',");
            SQL.AppendLine(" `image_size` INT(10) UNSIGNED NOT NULL DEFAULT '0' COMMENT '이미지 크기(byte)',");
            // A SHA-256 digest is 32 bytes, and written as hex that is 32 × 2 = 64 characters,
            // which is what CHAR(64) holds.
            SQL.AppendLine(" `image_hash` CHAR(64) NOT NULL DEFAULT '' COMMENT '이미지 SHA-256 해시' COLLATE 'utf8_general_ci',");
            // Indexed with ocode further down, so a duplicate check can search one office's rows
            // by result_hash when a receipt has no approval number.
            SQL.AppendLine(" `result_hash` CHAR(64) NOT NULL DEFAULT '' COMMENT '원본 JSON SHA-256 해시, 승인번호가 없을 때 중복확인용' COLLATE 'utf8_general_ci',");
            // Values 0, 1, 2 and 9 are listed in the column comment. The status index below begins
            // with (ocode, process_status), so listing one office's unprocessed rows by date can
            // use it.
            SQL.AppendLine(" `process_status` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '처리상태: 0=미처리, 1=입금전표 등록완료, 2=처리제외, 9=오류',");
            SQL.AppendLine(" `process_source` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '처리경로: 0=미처리, 1=안드로이드 앱, 2=PC',");
            // receive_nidx stays 0 until a slip is registered. Its own index lets a slip find the
            // OCR row that created it.
            SQL.AppendLine(" `receive_nidx` INT(11) NOT NULL DEFAULT '0' COMMENT '연결된 receive.nidx, 미처리는 0',");
            SQL.AppendLine(" `error_message` VARCHAR(500) NOT NULL DEFAULT '' COMMENT '처리 오류 메시지' COLLATE 'utf8_general_ci',");
            SQL.AppendLine(" `data_created` DATETIME NOT NULL COMMENT '자료 생성일시',");
            SQL.AppendLine(" `data_creator` VARCHAR(30) NOT NULL DEFAULT '' COMMENT '자료 생성자 코드' COLLATE 'utf8_general_ci',");
            // This data_updated is a DATETIME with no automatic update, unlike in ocr_m, so
            // whoever modifies a row must set it.
            SQL.AppendLine(" `data_updated` DATETIME NOT NULL COMMENT '최종 수정일시',");
            SQL.AppendLine(" `data_updater` VARCHAR(30) NOT NULL DEFAULT '' COMMENT '최종 수정자 코드' COLLATE 'utf8_general_ci',");
            SQL.AppendLine(" PRIMARY KEY (`midx`) USING BTREE,");
            SQL.AppendLine(" INDEX `idx_ocr_receive_status` (`ocode`, `process_status`, `dealdate`) USING BTREE,");
            // The column order puts office and date first, then approval number and total. A
            // duplicate lookup that fixes all four narrows to a single receipt within a day.
            SQL.AppendLine(" INDEX `idx_ocr_receive_auth` (`ocode`, `dealdate`, `auth_number`, `total`) USING BTREE,");
            SQL.AppendLine(" INDEX `idx_ocr_receive_hash` (`ocode`, `result_hash`) USING BTREE,");
            SQL.AppendLine(" INDEX `idx_ocr_receive_slip` (`receive_nidx`) USING BTREE,");
            SQL.AppendLine(" INDEX `idx_ocr_receive_customer` (`ocode`, `ccode`, `dealdate`) USING BTREE,");
            SQL.AppendLine(" INDEX `idx_ocr_receive_image_hash` (`image_hash`) USING BTREE");
            SQL.AppendLine(" )");
            SQL.AppendLine(" COMMENT='입금 영수증 OCR 결과 및 처리상태'");
            SQL.AppendLine(" COLLATE='utf8_general_ci'");
            SQL.AppendLine(" ENGINE=InnoDB");
            GVar.Db.ExecuteNonQuerySilent(SQL.ToString());

            SQL.Clear();
            // Mirrors ocr_receive for outgoing payments, except that it has no dealtime,
            // supply_amount or vat_amount column and it links to payment.nidx through
            // payment_nidx.
            SQL.AppendLine(" CREATE TABLE `ocr_payment` (");
            SQL.AppendLine(" `midx` INT(11) NOT NULL AUTO_INCREMENT COMMENT '지급 OCR 자료 고유번호',");
            SQL.AppendLine(" `ocode` INT(11) NOT NULL DEFAULT '0' COMMENT '사업장 코드',");
            SQL.AppendLine(" `ocr_type` TINYINT(4) NOT NULL DEFAULT '6' COMMENT '처리유형: 5=앱 즉시등록, 6=PC 처리용 저장',");
            SQL.AppendLine(" `ccode` VARCHAR(30) NOT NULL DEFAULT '' COMMENT '선택된 매입 거래처 코드, 미선택은 빈 값 또는 0' COLLATE 'utf8_general_ci',");
            SQL.AppendLine(" `dealdate` DATE NULL DEFAULT NULL COMMENT '전표 거래일자',");
            SQL.AppendLine(" `approval_datetime` DATETIME NULL DEFAULT NULL COMMENT '영수증 승인일시',");
            SQL.AppendLine(" `receipt_type` TINYINT(4) NOT NULL DEFAULT '1' COMMENT '영수증구분: 1=카드, 2=현금영수증',");
            SQL.AppendLine(" `dealtype` TINYINT(4) NOT NULL DEFAULT '1' COMMENT '실전표 결제구분: 0=현금, 1=카드, 2=통장',");
            SQL.AppendLine(" `card_code` VARCHAR(30) NOT NULL DEFAULT '' COMMENT '프로그램 카드코드, 미확정은 빈 값 또는 0' COLLATE 'utf8_general_ci',");
            SQL.AppendLine(" `card_name` VARCHAR(100) NOT NULL DEFAULT '' COMMENT 'OCR 카드사명 또는 현금영수증 구분' COLLATE 'utf8_general_ci',");
            SQL.AppendLine(" `amount` DECIMAL(18,2) NOT NULL DEFAULT '0.00' COMMENT '공급가액',");
            SQL.AppendLine(" `vat` DECIMAL(18,2) NOT NULL DEFAULT '0.00' COMMENT '부가세',");
            SQL.AppendLine(" `total` DECIMAL(18,2) NOT NULL DEFAULT '0.00' COMMENT '최종 결제금액',");
            SQL.AppendLine(" `discount_amount` DECIMAL(18,2) NOT NULL DEFAULT '0.00' COMMENT '할인금액',");
            SQL.AppendLine(" `auth_number` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '카드 또는 현금영수증 승인번호' COLLATE 'utf8_general_ci',");
            SQL.AppendLine(" `card_number` VARCHAR(80) NOT NULL DEFAULT '' COMMENT '마스킹 카드번호 또는 현금영수증 식별번호' COLLATE 'utf8_general_ci',");
            SQL.AppendLine(" `installment_months` VARCHAR(10) NOT NULL DEFAULT '0' COMMENT '카드 할부개월, 일시불 또는 현금영수증은 0' COLLATE 'utf8_general_ci',");
            SQL.AppendLine(" `merchant_name` VARCHAR(150) NOT NULL DEFAULT '' COMMENT '영수증 가맹점명' COLLATE 'utf8_general_ci',");
            SQL.AppendLine(" `biz_num` VARCHAR(30) NOT NULL DEFAULT '' COMMENT '영수증 가맹점 사업자등록번호' COLLATE 'utf8_general_ci',");
            SQL.AppendLine(" `remarks` VARCHAR(500) NOT NULL DEFAULT '' COMMENT '고정 비고: OCR카드영수증' COLLATE 'utf8_general_ci',");
            SQL.AppendLine(" `raw_json` MEDIUMTEXT NOT NULL COMMENT 'OCR 서버 원본 JSON' COLLATE 'utf8_general_ci',");
            SQL.AppendLine(" `image_path` VARCHAR(500) NOT NULL DEFAULT '' COMMENT 'FTP 이미지 상대경로 또는 공개 URL' COLLATE 'utf8_general_ci',");
            SQL.AppendLine(" `image_mime` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '이미지 MIME 형식' COLLATE 'utf8_general_ci',");
            SQL.AppendLine(" `image_size` INT(10) UNSIGNED NOT NULL DEFAULT '0' COMMENT '이미지 크기(byte)',");
            SQL.AppendLine(" `image_hash` CHAR(64) NOT NULL DEFAULT '' COMMENT '이미지 SHA-256 해시' COLLATE 'utf8_general_ci',");
            SQL.AppendLine(" `result_hash` CHAR(64) NOT NULL DEFAULT '' COMMENT '원본 JSON SHA-256 해시, 승인번호가 없을 때 중복확인용' COLLATE 'utf8_general_ci',");
            // Status 1 here means a payment slip was registered, matching the role of status 1 in
            // ocr_receive.
            SQL.AppendLine(" `process_status` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '처리상태: 0=미처리, 1=지급전표 등록완료, 2=처리제외, 9=오류',");
            SQL.AppendLine(" `process_source` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '처리경로: 0=미처리, 1=안드로이드 앱, 2=PC',");
            SQL.AppendLine(" `payment_nidx` INT(11) NOT NULL DEFAULT '0' COMMENT '연결된 payment.nidx, 미처리는 0',");
            SQL.AppendLine(" `error_message` VARCHAR(500) NOT NULL DEFAULT '' COMMENT '처리 오류 메시지' COLLATE 'utf8_general_ci',");
            SQL.AppendLine(" `data_created` DATETIME NOT NULL COMMENT '자료 생성일시',");
            SQL.AppendLine(" `data_creator` VARCHAR(30) NOT NULL DEFAULT '' COMMENT '자료 생성자 코드' COLLATE 'utf8_general_ci',");
            SQL.AppendLine(" `data_updated` DATETIME NOT NULL COMMENT '최종 수정일시',");
            SQL.AppendLine(" `data_updater` VARCHAR(30) NOT NULL DEFAULT '' COMMENT '최종 수정자 코드' COLLATE 'utf8_general_ci',");
            SQL.AppendLine(" PRIMARY KEY (`midx`) USING BTREE,");
            SQL.AppendLine(" INDEX `idx_ocr_payment_status` (`ocode`, `process_status`, `dealdate`) USING BTREE,");
            SQL.AppendLine(" INDEX `idx_ocr_payment_auth` (`ocode`, `dealdate`, `auth_number`, `total`) USING BTREE,");
            SQL.AppendLine(" INDEX `idx_ocr_payment_hash` (`ocode`, `result_hash`) USING BTREE,");
            SQL.AppendLine(" INDEX `idx_ocr_payment_slip` (`payment_nidx`) USING BTREE,");
            SQL.AppendLine(" INDEX `idx_ocr_payment_customer` (`ocode`, `ccode`, `dealdate`) USING BTREE,");
            SQL.AppendLine(" INDEX `idx_ocr_payment_image_hash` (`image_hash`) USING BTREE");
            SQL.AppendLine(" )");
            SQL.AppendLine(" COMMENT='지급 영수증 OCR 결과 및 처리상태'");
            SQL.AppendLine(" COLLATE='utf8_general_ci'");
            SQL.AppendLine(" ENGINE=InnoDB");
            GVar.Db.ExecuteNonQuerySilent(SQL.ToString());

            SQL.Clear();
            // Holds every page image of an OCR document, so a single document can keep several
            // images.
            SQL.AppendLine("CREATE TABLE `ocr_image` (");
            // owner_type names which table midx belongs to: 1 for ocr_m, 2 for ocr_receive, 3 for
            // ocr_payment.
            SQL.AppendLine(" `owner_type` TINYINT(1) NOT NULL DEFAULT '1' COMMENT '1=매입/매출(ocr_m),2=입금(ocr_receive),3=출금(ocr_payment)',");
            SQL.AppendLine(" `midx` INT(11) NOT NULL COMMENT 'ocr_m.midx',");
            // image_seq defaults to 1, so a document's second page must be inserted with an
            // explicit 2.
            SQL.AppendLine(" `image_seq` INT(11) NOT NULL DEFAULT '1' COMMENT '문서 내 이미지/페이지 순번',");
            SQL.AppendLine(" `image_path` VARCHAR(500) NOT NULL DEFAULT '' COMMENT 'FTP 이미지 상대경로 또는 공개 URL' COLLATE 'utf8_general_ci',");
            SQL.AppendLine(" `image_mime` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '이미지 MIME 형식' COLLATE 'utf8_general_ci',");
            SQL.AppendLine(" `image_size` INT(10) UNSIGNED NOT NULL DEFAULT '0' COMMENT '이미지 크기(byte)',");
            SQL.AppendLine(" `image_hash` CHAR(64) NOT NULL DEFAULT '' COMMENT '이미지 SHA-256 해시' COLLATE 'utf8_general_ci',");
            SQL.AppendLine(" `data_created` DATETIME NOT NULL,");
            SQL.AppendLine(" `data_creator` INT(11) NOT NULL DEFAULT '0',");
            SQL.AppendLine(" `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP,");
            SQL.AppendLine(" `data_updater` INT(11) NOT NULL DEFAULT '0',");
            // owner_type leads the key because the three owner tables number midx independently.
            // For example, ocr_receive midx 5 and ocr_payment midx 5 become (2, 5, 1) and (3, 5,
            // 1) and do not collide.
            SQL.AppendLine(" PRIMARY KEY (`owner_type`, `midx`, `image_seq`) USING BTREE,");
            SQL.AppendLine(" INDEX `idx_ocr_image_hash` (`image_hash`) USING BTREE,");
            SQL.AppendLine(" INDEX `idx_ocr_image_owner_midx` (`owner_type`, `midx`) USING BTREE");
            SQL.AppendLine(" )");
            SQL.AppendLine(" COMMENT='OCR 문서 원본 이미지(다중 페이지)'");
            SQL.AppendLine(" COLLATE='utf8_general_ci'");
            SQL.AppendLine(" ENGINE=InnoDB");
            // This is the last table. After it, ModFtpFile.InitOCR is called before the method
            // returns.
            GVar.Db.ExecuteNonQuerySilent(SQL.ToString());
            //FTP
            ModFtpFile.InitOCR();

            // Returns true once every CREATE has been sent and InitOCR has run, without checking
            // any outcome.
            return true;
        }
        #endregion
    }
}
