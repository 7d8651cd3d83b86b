/*
 * Builds and runs schema-change SQL for card purchase and deposit logs, a card-company lookup
 * table, extra login and lookup columns on credit_card, and an inspected-quantity column on order
 * detail tables. Each method assembles a MySQL statement as a string and sends it through GVar.Db,
 * then returns true whatever the database did. DBAlter_CreditCard adds a foreign key to
 * cardtype(nidx), so DbUpdate_CardType must have created cardtype first. DbInsert_CardType also
 * needs that table to exist.
 */
using System.Windows;

namespace J3Main
{
    /// <summary>
    /// AddonRegisterWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class AddonRegisterWindow : Window
    {
        /// <summary>
        /// Creates card_buy_log, the card purchase log (per its table comment). It has no IF NOT
        /// EXISTS, so it only succeeds on a database that does not have the table yet.
        /// </summary>
        private bool DbUpdate_CardBuyReport()
        {
            #region 커리 셋팅
            string sQry = string.Empty;

            // The auto-increment code column is the row key, declared by the PRIMARY KEY clause at
            // the end of the column list.
            sQry = "CREATE TABLE `card_buy_log` (";
            sQry += "    `code` INT(11) NOT NULL AUTO_INCREMENT COMMENT '코드',";

            sQry += "	`usedate` DATE NOT NULL COMMENT '승인일자',";
            sQry += "	`usetime` TIME NOT NULL COMMENT '승인시간',";
            sQry += "	`usedis` VARCHAR(30) NOT NULL DEFAULT '' COMMENT '이용구분',";
            sQry += "	`instrmmon` VARCHAR(30) NOT NULL DEFAULT '' COMMENT '할부기간',";

            sQry += "	`useamt` DOUBLE NOT NULL DEFAULT '0' COMMENT '원화금액',";
            sQry += "	`franname` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '가맹점명',";
            sQry += "	`regnum` VARCHAR(30) NOT NULL DEFAULT '' COMMENT '가맹점사업자번호',";
            sQry += "	`tip` DOUBLE NOT NULL DEFAULT '0' COMMENT '봉사료',";

            sQry += "	`fxuse` VARCHAR(30) NOT NULL DEFAULT '' COMMENT '국내/국외 구분',";
            sQry += "	`purdis` VARCHAR(30) NOT NULL DEFAULT '' COMMENT '매입구분',";
            // 1900-01-01 is the stored billing date when an insert leaves reqdate out, because the
            // column is NOT NULL.
            sQry += "	`reqdate` DATE NOT NULL DEFAULT '1900-01-01' COMMENT '청구일자',";
            sQry += "	`regno` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '가맹점번호',";

            sQry += "	`surtax` DOUBLE NOT NULL DEFAULT '0' COMMENT '부가세',";
            sQry += "	`fxamt` DOUBLE NOT NULL DEFAULT '0' COMMENT '현지금액',";
            sQry += "	`fxkoramt` DOUBLE NOT NULL DEFAULT '0' COMMENT '해외사용금액',";
            sQry += "	`workkind` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '가맹점업종',";

            sQry += "	`regnum2` VARCHAR(30) NOT NULL DEFAULT '' COMMENT '가맹점사업자번호2',";
            sQry += "	`addr1` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '주소1',";
            // addr2, tel, fxname, prename, fxdate, appnum, cardnum and linktype are the nullable
            // columns. Every other column is NOT NULL and either has a default or must be given on
            // insert.
            sQry += "	`addr2` VARCHAR(100) NULL DEFAULT NULL COMMENT '주소2',";
            sQry += "	`tel` VARCHAR(30) NULL DEFAULT NULL COMMENT '전화번호',";

            sQry += "	`fxname` VARCHAR(50) NULL DEFAULT NULL COMMENT '거래국가명',";
            sQry += "	`workcode` INT(11) NOT NULL DEFAULT '0' COMMENT '가맹점업종코드',";
            sQry += "	`prename` VARCHAR(50) NULL DEFAULT NULL COMMENT '대표자명',";
            sQry += "	`fxcode` INT(11) NOT NULL DEFAULT '0' COMMENT '현지화폐코드',";

            sQry += "	`fxdate` VARCHAR(50) NULL DEFAULT NULL COMMENT '거래일자환율',";
            sQry += "	`appnum` VARCHAR(30) NULL DEFAULT NULL COMMENT '승인번호',";
            sQry += "	`cardnum` VARCHAR(30) NULL DEFAULT NULL COMMENT '입력받은 카드번호',";
            sQry += "	`instrmnm` INT(11) NOT NULL DEFAULT '0' COMMENT '할부기간(해외)',";

            sQry += "	`credit_card_code` INT(11) NOT NULL DEFAULT '0' COMMENT '카드코드',";
            // linkcode and linktype tie a log row to a voucher. A linkcode of 0 is what an insert
            // stores when it gives no link.
            sQry += "	`linkcode` INT(11) NOT NULL DEFAULT '0' COMMENT '연결된 전표코드',";
            sQry += "	`linktype` TINYINT(4) NULL DEFAULT NULL COMMENT '연결된 전표type',";

            // data_created has no default, so every INSERT must supply it. data_updated is filled
            // and refreshed by MySQL itself on each row update.
            sQry += "	`data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            sQry += "	`data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            sQry += "	`data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            sQry += "	`data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";

            sQry += "    PRIMARY KEY(`code`)";
            sQry += ")";
            // The table options follow the closing parenthesis with no separating spaces in the
            // concatenated text.
            sQry += "COMMENT = '카드매입내역LOG'";
            sQry += "COLLATE = 'utf8_general_ci'";
            sQry += "ENGINE = InnoDB";

            #endregion

            GVar.Db.ExecuteNonQuerySilent(sQry);

            // Returns true no matter what the execute call did, so callers cannot use the result
            // to detect a failed CREATE.
            return true;
        }
        
        /// <summary>
        /// Creates card_sale_log, the card deposit history. It uses the same code key, link columns
        /// and audit columns as card_buy_log.
        /// </summary>
        private bool DbUpdate_CardSaleReport()        
        {
            #region 커리 셋팅
            string sQry = string.Empty;

            sQry = "CREATE TABLE `card_sale_log` (";
            sQry += "	`code` INT(11) NOT NULL AUTO_INCREMENT COMMENT '코드',";
            sQry += "	`pymdate` DATE NOT NULL COMMENT '입금일자',";
            sQry += "	`cardco` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '카드사',";
            sQry += "	`merno` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '가맹점번호',";

            sQry += "	`stlbankcd` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '결제은행',";
            sQry += "	`stlacctno` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '결제계좌',";
            sQry += "	`pcacnt` INT(11) NOT NULL DEFAULT '0' COMMENT '매출건수',";
            // Unlike card_buy_log's DOUBLE amounts, the amount columns here are VARCHAR text with
            // an empty-string default. Only the count in pcacnt is numeric, so totals need a
            // conversion when read.
            sQry += "	`pcaamt` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '매출금액',";

            sQry += "	`rsvamt` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '보류금액',";
            sQry += "	`etcamt` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '기타입금',";
            sQry += "	`rcpscdamt` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '실입금',";
            sQry += "	`linkcode` INT(11) NOT NULL DEFAULT '0' COMMENT '연결된 전표코드',";

            sQry += "	`linktype` TINYINT(4) NULL DEFAULT NULL COMMENT '연결된 전표 type',";
            sQry += "	`data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            sQry += "	`data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            sQry += "	`data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            sQry += "	`data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            sQry += "    PRIMARY KEY(`code`)";
            sQry += ")";
            sQry += "COMMENT = '카드입금내역'";
            sQry += "COLLATE = 'utf8_general_ci'";
            sQry += "ENGINE = InnoDB";
            #endregion

            GVar.Db.ExecuteNonQuerySilent(sQry);

            return true;
        }

        /// <summary>
        /// Creates the card-company lookup. nidx is the auto-increment key, while code holds the
        /// company number that DbInsert_CardType writes.
        /// </summary>
        private bool DbUpdate_CardType()
        {
            #region 커리 셋팅
            string sQry = string.Empty;

            sQry = "CREATE TABLE `cardtype` (";
            sQry += "	`nidx` INT(11) NOT NULL AUTO_INCREMENT,";
            // code has no unique constraint, so the table itself does not stop duplicate company
            // codes.
            sQry += "	`code` INT(11) NOT NULL COMMENT '코드',";
            sQry += "	`creditcomp` VARCHAR(50) NOT NULL COMMENT '카드사명',";
            sQry += "	`hidden` TINYINT(1) NOT NULL DEFAULT '0' COMMENT '숨김여부',";
            sQry += "	PRIMARY KEY (`nidx`)";
            sQry += ")";
            sQry += "COMMENT='신용카드'";
            sQry += "COLLATE='utf8_general_ci'";
            sQry += "ENGINE = InnoDB";
            #endregion

            GVar.Db.ExecuteNonQuerySilent(sQry);

            return true;
        }

        /// <summary>
        /// Seeds cardtype with fourteen visible companies (hidden = 0), codes 501 to 517 with 507,
        /// 513 and 516 left out.
        /// </summary>
        private bool DbInsert_CardType()
        {
            #region 커리 셋팅
            string sQry = string.Empty;

            // All fourteen INSERTs are joined with semicolons into a single string and sent in one
            // call. Running the method twice adds a second set of rows with new nidx values.
            sQry = "INSERT INTO cardtype(code, creditcomp, hidden) VALUES (501, '시티카드', 0);";
            sQry += "INSERT INTO cardtype(code, creditcomp, hidden) VALUES (502, '국민카드', 0);";
            sQry += "INSERT INTO cardtype(code, creditcomp, hidden) VALUES (503, 'BC카드', 0);";
            sQry += "INSERT INTO cardtype(code, creditcomp, hidden) VALUES (504, '삼성카드', 0);";
            sQry += "INSERT INTO cardtype(code, creditcomp, hidden) VALUES (505, '현대카드', 0);";
            sQry += "INSERT INTO cardtype(code, creditcomp, hidden) VALUES (506, '신한카드', 0);";
            sQry += "INSERT INTO cardtype(code, creditcomp, hidden) VALUES (508, '롯데카드', 0);";
            sQry += "INSERT INTO cardtype(code, creditcomp, hidden) VALUES (509, '하나카드', 0);";
            sQry += "INSERT INTO cardtype(code, creditcomp, hidden) VALUES (510, '수협카드', 0);";
            sQry += "INSERT INTO cardtype(code, creditcomp, hidden) VALUES (511, '우리카드', 0);";
            sQry += "INSERT INTO cardtype(code, creditcomp, hidden) VALUES (512, '광주카드', 0);";
            sQry += "INSERT INTO cardtype(code, creditcomp, hidden) VALUES (514, '농협카드', 0);";
            sQry += "INSERT INTO cardtype(code, creditcomp, hidden) VALUES (515, '제주카드', 0);";
            sQry += "INSERT INTO cardtype(code, creditcomp, hidden) VALUES (517, '전북카드', 0);";
            #endregion

            GVar.Db.ExecuteNonQuerySilent(sQry);

            return true;
        }

        /// <summary>
        /// Extends credit_card with the login, certificate and lookup-date columns. It then links
        /// the table to cardtype. Both statements go through ExecuteNonQuery rather than the Silent
        /// variant used elsewhere in this class.
        /// </summary>
        private bool DBAlter_CreditCard()
        {
            #region 커리 셋팅
            string sQry = string.Empty;

            sQry = "";
            sQry += "ALTER TABLE `credit_card`";
            // aType, loginType and sbType are NOT NULL with no default, so later inserts into
            // credit_card must supply them.
            sQry += " ADD COLUMN `aType` TINYINT(4) NOT NULL COMMENT '고객구분',";
            sQry += " ADD COLUMN `loginType` TINYINT(4) NOT NULL COMMENT '로그인구분',";
            sQry += " ADD COLUMN `abCert` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '인증서명',";
            sQry += " ADD COLUMN `abCertPass` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '인증서 암호',";
            sQry += " ADD COLUMN `abID` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '로그인 아이디',";
            sQry += " ADD COLUMN `abPwd` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '로그인 비밀번호',";
            sQry += " ADD COLUMN `uIDNum` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '주민/사업자번호',";
            sQry += " ADD COLUMN `sToMemo` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '롯데카드 법인 전용',";
            sQry += " ADD COLUMN `drive` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '인증서 위치',";
            sQry += " ADD COLUMN `sbType` TINYINT(4) NOT NULL COMMENT '롯데카드 법인 로그인 타입',";
            sQry += " ADD COLUMN `resultType` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '결과내역 구분',";
            sQry += " ADD COLUMN `edate` VARCHAR(10) NOT NULL DEFAULT '' COMMENT '카드 최종 조회일',";
            // cardcode is a nullable INT, matching the INT type of cardtype.nidx that the foreign
            // key points to. A credit card with no company stays NULL.
            sQry += " ADD COLUMN `cardcode` INT(11) NULL COMMENT '카드코드'";
            GVar.Db.ExecuteNonQuery(sQry);

            // The key must be added after the column exists, which is why it is a second ALTER. It
            // targets nidx, not the 501-style code column. ON DELETE CASCADE removes credit_card
            // rows when their cardtype row is deleted.
            sQry = "ALTER TABLE `credit_card` ADD CONSTRAINT `fk_credit_card__cardcode` FOREIGN KEY (`cardcode`) REFERENCES `cardtype` (`nidx`) ON UPDATE CASCADE ON DELETE CASCADE";
            #endregion

            GVar.Db.ExecuteNonQuery(sQry);

            return true;
        }

        /// <summary>
        /// Adds a checkqty inspected-quantity column, defaulting to 0, to both sale_d and buy_d.
        /// </summary>
        private bool DbUpdate_OrdCheck()
        {
            string sQry = "";

            // Each table gets its own ALTER statement and call, so the two columns are added by
            // separate executions rather than one combined statement.
            sQry = "ALTER TABLE `sale_d`";
            sQry += " ADD COLUMN `checkqty` DOUBLE NOT NULL DEFAULT '0' COMMENT '검수 수량'";
            GVar.Db.ExecuteNonQuerySilent(sQry);

            sQry = "ALTER TABLE `buy_d`";
            sQry += " ADD COLUMN `checkqty` DOUBLE NOT NULL DEFAULT '0' COMMENT '검수 수량'";
            GVar.Db.ExecuteNonQuerySilent(sQry);

            return true;
        }

    }
}
