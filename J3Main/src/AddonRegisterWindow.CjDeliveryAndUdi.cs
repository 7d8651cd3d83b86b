/*
 * Adds CJ courier invoice and medical-device UDI structures to the MySQL schema through two
 * methods of the window's partial class. Each step builds a DDL statement by string concatenation
 * and passes it to GVar.Db.ExecuteNonQuerySilent. Neither method reads what those calls return, so
 * both return true whichever statements took effect. New tables are created before the new tables
 * whose foreign keys point at them. Only the invoiceno_det_moto columns are checked with SHOW
 * COLUMNS before they are added.
 */
using System.Windows;
using System.Windows.Controls;

namespace J3Main
{
    /// <summary>
    /// AddonRegisterWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class AddonRegisterWindow : Window
    {
        /// <summary>
        /// Creates a per-office invoice-number range table and an invoice detail table, and adds
        /// invoice columns to sale_ord_d and buy_ord_d. No statement result is read, so it returns
        /// true on every path.
        /// </summary>
        private bool DbUpdate_CjDelivery()
        {
            string strSql = string.Empty;

            // 테이블 생성
            strSql = "CREATE TABLE `cj_invoice_key` (";
            // `code` is filled by AUTO_INCREMENT, so inserts may leave it out. ocode is nullable,
            // and a NULL ocode is not checked against offices.
            strSql += " `code` INT(11) NOT NULL AUTO_INCREMENT COMMENT '고유번호',";
            strSql += " `ocode` INT(11) NULL DEFAULT NULL COMMENT '사업장코드',";
            strSql += " `custid` VARCHAR(200) NOT NULL DEFAULT '' COMMENT 'cj택배고객id',";
            strSql += " `custname` VARCHAR(200) NOT NULL DEFAULT '' COMMENT 'cj택배계정id',";
            // The range bounds are DOUBLE. Whole numbers up to 2^53 (about 9.0e15) are stored
            // exactly, so a 12-digit value such as 100000000000 comes back unchanged.
            strSql += " `invoicest` DOUBLE NOT NULL DEFAULT '0' COMMENT 'cj운송장대역시작번호',";
            strSql += " `invoiceend` DOUBLE NOT NULL DEFAULT '0' COMMENT 'cj운송장대역종료번호',";
            strSql += " PRIMARY KEY(`code`),";
            strSql += " INDEX `fk_cj_invoice_key__ocode` (`ocode`),";
            // With ON DELETE CASCADE, deleting an offices row removes its range rows. A change to
            // offices.code is copied into ocode.
            strSql += " CONSTRAINT `fk_cj_invoice_key__ocode` FOREIGN KEY(`ocode`) REFERENCES `offices` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
            strSql += " )";
            strSql += " COMMENT = 'CJ택배 기본정보 관리'";
            strSql += " COLLATE = 'utf8_general_ci'";
            strSql += " ENGINE = INNODB";
            // The CREATE has no IF NOT EXISTS, so MySQL rejects it when cj_invoice_key already
            // exists. The outcome is not read, so the method goes on to the column steps either
            // way.
            GVar.Db.ExecuteNonQuerySilent(strSql);


            // sale_ord_d
            //필드 추가
            string strSql2 = "";
            // SHOW COLUMNS ... LIKE returns one row per matching column, so zero rows means the
            // column is absent and the ALTER below runs.
            strSql2 = "SHOW COLUMNS FROM sale_ord_d LIKE 'invoiceno_det_moto'";
            if (GVar.Db.GetDataTable(strSql2, true, false).Rows.Count == 0)
            {
                strSql = "ALTER TABLE `sale_ord_d`";
                strSql += " ADD COLUMN `invoiceno_det_moto` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '송장번호'";
                GVar.Db.ExecuteNonQuerySilent(strSql);
            }

            // buy_ord_d
            //필드 추가
            strSql2 = "SHOW COLUMNS FROM buy_ord_d LIKE 'invoiceno_det_moto'";
            // The same check-then-add guard is repeated for buy_ord_d, so each table gets the
            // column once, whatever state the other table is in.
            if (GVar.Db.GetDataTable(strSql2, true, false).Rows.Count == 0)
            {
                strSql = "ALTER TABLE `buy_ord_d`";
                strSql += " ADD COLUMN `invoiceno_det_moto` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '송장번호'";
                GVar.Db.ExecuteNonQuerySilent(strSql);
            }

            // 테이블 생성("cj_invoice")
            strSql = "CREATE TABLE `cj_invoice` (";
            // cust_id and invc_no are NOT NULL with no default and together form the primary key.
            // An insert must supply both, and an invoice number may appear under several customer
            // ids but only once per customer.
            strSql += " `cust_id` VARCHAR(20) NOT NULL COMMENT '고객ID',";
            strSql += " `invc_no` VARCHAR(20) NOT NULL COMMENT '운송장번호',";
            strSql += " `p_clsfcd` VARCHAR(400) NOT NULL DEFAULT '' COMMENT '주소정제API[도착지서브]',";
            strSql += " `p_subclsfcd` VARCHAR(400) NOT NULL DEFAULT '' COMMENT '주소정제API[도착지서브코드]',";
            strSql += " `p_clsfaddr` VARCHAR(400) NOT NULL DEFAULT '' COMMENT '주소정제API[주소약칭]',";
            strSql += " `p_clldlcbranshortnm` VARCHAR(400) NOT NULL DEFAULT '' COMMENT '주소정제API[배송대리점명]',";
            strSql += " `p_clldlvempnm` VARCHAR(400) NOT NULL DEFAULT '' COMMENT '주소정제API[배송sm명]',";
            strSql += " `p_clldlvempnicknm` VARCHAR(400) NOT NULL DEFAULT '' COMMENT '주소정제API[sm뷴류코드]',";
            strSql += " `p_rspsdiv` VARCHAR(400) NOT NULL DEFAULT '' COMMENT '주소정제API[권역구분]',";
            strSql += " `p_p2pcd` VARCHAR(400) NOT NULL DEFAULT '' COMMENT '주소정제API[P2P코드]',";
            strSql += " `goodsNm` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '상품명',";
            strSql += " `takeDt` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '접수일자',";
            strSql += " `goodscnt` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '상품수량',";
            strSql += " `shipcharge` DOUBLE NOT NULL DEFAULT '0' COMMENT '배송비',";
            strSql += " `freightcode` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '운임구분',";
            strSql += " `boxtypecd` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '박스타입',";
            strSql += " `boxqty` DOUBLE NOT NULL DEFAULT '0' COMMENT '박스수량',";
            strSql += " `remarks` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '비고또는배송메시지',";
            strSql += " `sndCustNm` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '송화인명',";
            strSql += " `sndTelNo` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '송)연락처',";
            strSql += " `sndHandNo` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '송)휴대폰',";
            strSql += " `sndZipCd` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '송)우편번호',";
            strSql += " `sndZipSeq` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '송)우편일련변호',";
            strSql += " `sndCustAddr1` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '송)주소1',";
            strSql += " `sndCustAddr2` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '송)주소2',";
            strSql += " `rcvCustNm` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '수하인명',";
            strSql += " `rcvTelNo` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '수)전화',";
            strSql += " `rcvHandNo` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '수)휴대폰',";
            strSql += " `rcvZipCd` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '수)우편번호',";
            strSql += " `rcvZipSeq` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '수)우편일련번호',";
            strSql += " `rcvCustAddr1` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '수)주소1',";
            strSql += " `rcvCustAddr2` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '수)주소2',";
            // The _Real columns sit beside rcvCustNm, rcvTelNo and rcvHandNo as separate
            // VARCHAR(200) columns, so the masked and unmasked receiver values can both be stored.
            strSql += " `rcvCustNm_Real` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '수하인명(별표제거)',";
            strSql += " `rcvTelNo_Real` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '수)전화(별표제거)',";
            strSql += " `rcvHandNo_Real` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '수)휴대폰(별표제거)',";
            // state defaults to 0, so a row inserted without a state starts at the first value
            // listed in its column comment.
            strSql += " `state` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '상태(0:미전송, 1:전송완료, 2:취소완료)',";
            // custuseno is a VARCHAR whose default is the text '0', not a number.
            strSql += " `custuseno` VARCHAR(50) NOT NULL DEFAULT '0' COMMENT 'EDI 출력 시 메인키값',";
            strSql += " PRIMARY KEY(`cust_id`, `invc_no`)";
            strSql += " )";
            strSql += " COMMENT = 'cj택배 송장번호'";
            strSql += " COLLATE = 'utf8_general_ci'";
            strSql += " ENGINE = INNODB";
            GVar.Db.ExecuteNonQuerySilent(strSql);


            //sale_ord_d
            //필드 추가

            strSql = "ALTER TABLE `sale_ord_d`";
            // Both columns are added in one ALTER, so MySQL adds them together or not at all, and
            // existing rows get the defaults 3 and 2. This ALTER runs without a SHOW COLUMNS
            // check.
            strSql += " ADD COLUMN `invoiceno_frt_dv_cd` INT(11) NOT NULL DEFAULT '3' COMMENT 'cj택배 운임구분[1:선불,2:착불,3:신용]',";
            strSql += " ADD COLUMN `invoiceno_box_type_cd` INT(11) NOT NULL DEFAULT '2' COMMENT 'cj택배 박스타입[1:극소,2:소,3:중,4:대,5:특대]'";
            GVar.Db.ExecuteNonQuerySilent(strSql);

            //buy_ord_d
            //필드 추가

            strSql = "ALTER TABLE `buy_ord_d`";
            // Matches the sale_ord_d change, so purchase order details get the same freight and
            // box codes with the same defaults.
            strSql += " ADD COLUMN `invoiceno_frt_dv_cd` INT(11) NOT NULL DEFAULT '3' COMMENT 'cj택배 운임구분[1:선불,2:착불,3:신용]',";
            strSql += " ADD COLUMN `invoiceno_box_type_cd` INT(11) NOT NULL DEFAULT '2' COMMENT 'cj택배 박스타입[1:극소,2:소,3:중,4:대,5:특대]'";
            GVar.Db.ExecuteNonQuerySilent(strSql);
            // The result does not depend on which statements succeeded, so callers cannot tell
            // from it whether the schema changed.
            return true;
        }

    
        /// <summary>
        /// Builds the UDI receipt master, two issue tables that point at it, and new columns on
        /// customers, offices and product_m. Like the CJ method, it returns true without reading
        /// any statement result.
        /// </summary>
        private bool DbUpdate_RenlevikStdCdInfoService()
        {
            string strSql = "";

            //udi_stock (의료기기 udi 입고 마스터)
            strSql = "CREATE TABLE `udi_stock` (";
            // sale_d_udi.udi_midx and stock_move_udi.udi_midx refer to midx, so udi_stock has to
            // exist before those two tables are created.
            strSql += "`midx` INT(11) NOT NULL AUTO_INCREMENT COMMENT '마스터번호',	";
            strSql += "`dealdate` DATE NOT NULL COMMENT '입고일자',	";
            strSql += "`pcode` INT(11) NOT NULL COMMENT '상품코드',	";
            strSql += "`ocode` INT(11) NOT NULL DEFAULT '1' COMMENT '사업장코드',	";
            strSql += "`scode` INT(11) NOT NULL DEFAULT '1' COMMENT '창고코드',	";
            strSql += "`udi` VARCHAR(100) NOT NULL DEFAULT '' COMMENT 'udi코드' COLLATE 'utf8_general_ci',	";
            // f_qty and c_qty both default to 0. The schema does not link c_qty to f_qty, so any
            // rule between them belongs to the code that writes the rows.
            strSql += "`f_qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '최초입고수량',	";
            strSql += "`c_qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '현수량',	";
            strSql += "`in_type` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '입고구분[0:기초, 1:매입, 2:창고이동...]',	";
            strSql += "`link_key_mast` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '입고key_mast(툭정자료는 없음)' COLLATE 'utf8_general_ci',	";
            strSql += "`link_key_det` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '입고key_det(특정자료는 없음)' COLLATE 'utf8_general_ci',";
            strSql += "`lotno` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '로트번호' COLLATE 'utf8_general_ci', ";
            strSql += "`manufym` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '제조년월' COLLATE 'utf8_general_ci',";
            strSql += "`timelimit` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '사용기한' COLLATE 'utf8_general_ci',";
            strSql += "`itemseq` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '품목 일련번호' COLLATE 'utf8_general_ci',";
            strSql += "`cur_qty_created` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '확정여부(0:미확정, 1:확정)',";
            // MySQL sets data_updated on insert and refreshes it on each update that changes the
            // row, so writers need not supply it.
            strSql += "`data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',	";
            strSql += "PRIMARY KEY (`midx`) USING BTREE,	";
            strSql += "INDEX `fk_udi_stock__ocode` (`ocode`) USING BTREE,	";
            strSql += "INDEX `fk_udi_stock__scode` (`scode`) USING BTREE,	";
            strSql += "INDEX `idx_udi_stock__dealdate` (`dealdate`) USING BTREE,	";
            strSql += "INDEX `idx_udi_stock__udi` (`udi`) USING BTREE,	";
            strSql += "INDEX `idx_udi_stock__link_key_mast` (`link_key_mast`) USING BTREE,	";
            strSql += "INDEX `idx_udi_stock__link_key_det` (`link_key_det`) USING BTREE,	";
            strSql += "INDEX `fk_udi_stock__pcode` (`pcode`) USING BTREE,	";
            // ON DELETE RESTRICT on ocode, pcode and scode blocks deleting an office, product or
            // storehouse that still has UDI receipt rows. Changes to their codes cascade.
            strSql += "CONSTRAINT `fk_udi_stock__ocode` FOREIGN KEY (`ocode`) REFERENCES `offices` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,	";
            strSql += "CONSTRAINT `fk_udi_stock__pcode` FOREIGN KEY (`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT, ";
            strSql += "CONSTRAINT `fk_udi_stock__scode` FOREIGN KEY (`scode`) REFERENCES `storehouses` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT";
            strSql += ")";
            // These fragments join with no space after the parenthesis or between table options.
            // MySQL still parses them, because ')' and a closing quote end a token, and tabs
            // inside other fragments act as whitespace.
            strSql += "COMMENT='의료기기udi 입고내역'";
            strSql += "COLLATE='utf8_general_ci'";
            strSql += "ENGINE=InnoDB;";
            GVar.Db.ExecuteNonQuerySilent(strSql);

            //sale_d_udi (매출 udi 출고내역)
            strSql = "CREATE TABLE `sale_d_udi` (		";
            // midx and seq must match an existing sale_d row through fk_sale_d_udi__midx_seq, and
            // deleting that sale line deletes its UDI rows.
            strSql += "`midx` INT(11) NOT NULL COMMENT '마스터번호',	";
            strSql += "`seq` INT(11) NOT NULL COMMENT '디테일순번',	";
            strSql += "`pcode` INT(11) NOT NULL COMMENT '상품코드',	";
            // udi_seq completes the key (midx, seq, pcode, udi_seq), so one sale detail line can
            // hold several UDI rows, for example udi_seq 0, 1 and 2 for three codes.
            strSql += "`udi_seq` INT(11) NOT NULL DEFAULT '0' COMMENT 'UDI 순번',	";
            strSql += "`qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '수량',	";
            strSql += "`udi` VARCHAR(100) NOT NULL DEFAULT '' COMMENT 'udi코드' COLLATE 'utf8_general_ci',";
            // udi_midx is nullable, and a NULL skips the udi_stock check. A non-NULL value must
            // name an existing receipt, and deleting that receipt deletes this row.
            strSql += "`udi_midx` INT(11) NULL COMMENT 'UDI입고KEY',	";
            strSql += "`data_created` DATETIME NOT NULL COMMENT '자료등록일시',	";
            // VARCHAR(6) fits YYYYMM exactly: four year digits plus two month digits. suplydate's
            // VARCHAR(8) fits YYYYMMDD in the same way.
            strSql += "`suplycontstdmt` VARCHAR(6) NOT NULL DEFAULT '' COMMENT '공급내역 보고 기준 월 YYYYMM' COLLATE 'utf8_general_ci',";
            strSql += "`suplyflagcode` VARCHAR(5) NOT NULL DEFAULT '' COMMENT '공급 구분 코드( 1:출고 2:반품 3:페기 4:임대 5:회수)' COLLATE 'utf8_general_ci',";
            strSql += "`suplytypecode` VARCHAR(5) NOT NULL DEFAULT '' COMMENT '공급 형태 코드( 1:제조수입판매 2:의료기관 3:약국개설자또는의약품도매상 4:견본품, 기부용, 군납용' COLLATE 'utf8_general_ci',";
            strSql += "`bcnccode` VARCHAR(30) NOT NULL DEFAULT '' COMMENT '거래처 코드(출고/반품은 필수)' COLLATE 'utf8_general_ci',";
            strSql += "`isdiffdvyfg` VARCHAR(1) NOT NULL DEFAULT '0' COMMENT '납품장소 다름 여부(출고/반품/회수은 필수)' COLLATE 'utf8_general_ci',";
            strSql += "`dvyfgplacebcnccode` VARCHAR(30) NOT NULL DEFAULT '' COMMENT '납품장소 업체 거래처코드(출고, 납품장소 다름여부가 1이면 필수)' COLLATE 'utf8_general_ci',";
            strSql += "`suplydate` VARCHAR(8) NOT NULL DEFAULT '' COMMENT '출고/반품/폐기/임대/회수 일자형식YYYYMMDD' COLLATE 'utf8_general_ci',";
            // These quantity and amount columns are nullable DOUBLE, so "not given" stays distinct
            // from zero. The column comments describe which are required, but the schema does not
            // enforce that.
            strSql += "`suplyqty` DOUBLE NULL DEFAULT NULL COMMENT '출고/반품/폐기/임대/회수 수량(회수는 suplyQty , indvdlzSuplyQty 둘 중하나는 필수)',";
            strSql += "`indvdlzsuplyqty` DOUBLE NULL DEFAULT NULL COMMENT '포장내수량중 낱개 회수수량(회수는 suplyQty , indvdlzSuplyQty 둘 중하나는 필수)',";
            strSql += "`suplyuntpc` DOUBLE NULL DEFAULT NULL COMMENT '공급단가(VAT포함, 원) (출고, 거래처가 요양기관은 필수) 콤마 제외',";
            strSql += "`suplyamt` DOUBLE NULL DEFAULT NULL COMMENT '공급금액(VAT포함, 원) (출고, 거래처가 요양기관은 필수) 콤마 제외',";
            strSql += "`remark` VARCHAR(650) NULL DEFAULT NULL COMMENT '비고' COLLATE 'utf8_general_ci',";
            strSql += "`transfer_yn` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '전송여부',";
            // suplycontseq is NOT NULL with no default, so every insert into sale_d_udi must
            // provide it.
            strSql += "	`suplycontseq` INT(11) NOT NULL COMMENT '공급내역 보고자료 일련번호',";
            strSql += "PRIMARY KEY (`midx`, `seq`, `pcode`, `udi_seq`) USING BTREE,	";
            strSql += "INDEX `fk_sale_d_udi__pcode` (`pcode`) USING BTREE,	";
            strSql += "INDEX `fk_sale_d_udi__udi_midx` (`udi_midx`) USING BTREE,	";
            strSql += "CONSTRAINT `fk_sale_d_udi__midx_seq` FOREIGN KEY (`midx`, `seq`) REFERENCES `sale_d` (`midx`, `seq`) ON UPDATE CASCADE ON DELETE CASCADE,	";
            strSql += "CONSTRAINT `fk_sale_d_udi__pcode` FOREIGN KEY (`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,	";
            strSql += "CONSTRAINT `fk_sale_d_udi__udi_midx` FOREIGN KEY (`udi_midx`) REFERENCES `udi_stock` (`midx`) ON UPDATE CASCADE ON DELETE CASCADE	";
            strSql += ")	";
            strSql += "COMMENT='매출 udi 출고내역'		";
            strSql += "COLLATE='utf8_general_ci'		";
            strSql += "ENGINE=InnoDB;		";
            GVar.Db.ExecuteNonQuerySilent(strSql);

            //stock_move_udi (창고이동 udi 출고내역)
            strSql = "CREATE TABLE `stock_move_udi` (		";
            // Its key (midx, pcode, udi_seq) lets one stock move hold several UDI rows for each
            // product.
            strSql += "`midx` INT(11) NOT NULL COMMENT '재고이동마스터',	";
            strSql += "`pcode` INT(11) NOT NULL COMMENT '상품코드',	";
            strSql += "`udi_seq` INT(11) NOT NULL DEFAULT '0' COMMENT 'UDI 순번',	";
            strSql += "`qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '수량',	";
            strSql += "`udi_midx` INT(11) NULL COMMENT 'UDI입고KEY',	";
            strSql += "`data_created` DATETIME NOT NULL COMMENT '자료등록일시',	";
            strSql += "PRIMARY KEY (`midx`, `pcode`, `udi_seq`) USING BTREE,	";
            strSql += "INDEX `fk_stock_move_udi__pcode` (`pcode`) USING BTREE,	";
            strSql += "INDEX `fk_stock_move_udi__udi_midx` (`udi_midx`) USING BTREE,	";
            // midx references stock_move.nidx, and deleting that stock move deletes its UDI rows.
            strSql += "CONSTRAINT `fk_stock_move_udi__midx` FOREIGN KEY (`midx`) REFERENCES `stock_move` (`nidx`) ON UPDATE CASCADE ON DELETE CASCADE,	";
            strSql += "CONSTRAINT `fk_stock_move_udi__pcode` FOREIGN KEY (`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,	";
            strSql += "CONSTRAINT `fk_stock_move_udi__udi_midx` FOREIGN KEY (`udi_midx`) REFERENCES `udi_stock` (`midx`) ON UPDATE CASCADE ON DELETE CASCADE	";
            strSql += ")		";
            strSql += "COMMENT='창고이동 udi 출고내역'		";
            strSql += "COLLATE='utf8_general_ci'		";
            strSql += "ENGINE=InnoDB;		";
            GVar.Db.ExecuteNonQuerySilent(strSql);

            //customers 의료기기 거래처 등록
            strSql = "ALTER TABLE `customers`";
            // The three customer columns are added in one statement, so they appear together or
            // not at all. The suplytypecode ALTER below is separate and does not depend on this
            // one.
            strSql += " ADD COLUMN `bcnccode` VARCHAR(30) NOT NULL DEFAULT '' COMMENT '의료기기 공급내역 보고 통합정보시스템 거래처코드',";
            strSql += " ADD COLUMN `bcnccobdetailname` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '의료기기 공급내역 거래처 업종 상세명',";
            strSql += " ADD COLUMN `bcnccobflagcodenm` VARCHAR(1000) NOT NULL DEFAULT '' COMMENT '의료기기 공급내역 거래처 업종 코드'";
            GVar.Db.ExecuteNonQuerySilent(strSql);

            //customers 공급형태코드
            strSql = "ALTER TABLE `customers`";
            // Existing customers get the string '1', since the column is VARCHAR(5).
            strSql += " ADD COLUMN `suplytypecode` VARCHAR(5) NOT NULL DEFAULT '1' COMMENT '공급 형태 코드( 1:제조수입판매 2:의료기관 3:약국개설자또는의약품도매상 4:견본품, 기부용, 군납용'";
            GVar.Db.ExecuteNonQuerySilent(strSql);

            //offices 의료기기통합정보아이디, 비밀번호
            strSql = "ALTER TABLE `offices`";
            // Both columns are VARCHAR(20), so values longer than 20 characters do not fit.
            // Existing offices get empty strings.
            strSql += " ADD COLUMN `renlevik_id` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '의료기기 통합정보시스템 아이디',";
            strSql += " ADD COLUMN `renlevik_pw` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '의료기기 통합정보시스템 비밀번호'";
            GVar.Db.ExecuteNonQuerySilent(strSql);

            //product_m 의료기기
            strSql = "ALTER TABLE `product_m`";
            // All 20 product columns are added in one ALTER, so if any one cannot be added, none
            // of them is.
            strSql += " ADD COLUMN `udi_di` VARCHAR(60) NOT NULL DEFAULT '' COMMENT '의료기기 UDI-DI',";
            // meddevitemseq, seq, udidiseq and packquantity are nullable INT, so an unset value is
            // NULL rather than 0. The use* and *yn flags default to 0.
            strSql += " ADD COLUMN `meddevitemseq` INT(11) NULL DEFAULT NULL COMMENT '의료기기 품목 일련번호',";
            strSql += " ADD COLUMN `seq` INT(11) NULL DEFAULT NULL COMMENT '모델명 일련번호',";
            strSql += " ADD COLUMN `udidiseq` INT(11) NULL DEFAULT NULL COMMENT 'UDI-DI 일련번호',";
            strSql += " ADD COLUMN `entpname` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '업체명',";
            strSql += " ADD COLUMN `cobtypename` VARCHAR(1000) NOT NULL DEFAULT '' COMMENT '업체영업형태',";
            strSql += " ADD COLUMN `itemname` VARCHAR(500) NOT NULL DEFAULT '' COMMENT '품목명',";
            strSql += " ADD COLUMN `typename` VARCHAR(4000) NOT NULL DEFAULT '' COMMENT '모델명',";
            strSql += " ADD COLUMN `brandname` VARCHAR(3000) NOT NULL DEFAULT '' COMMENT '제품명',";
            strSql += " ADD COLUMN `permitno` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '품목 허가번호',";
            strSql += " ADD COLUMN `meaclassno` VARCHAR(10) NOT NULL DEFAULT '' COMMENT '품목 분류번호',";
            strSql += " ADD COLUMN `grade` VARCHAR(1) NOT NULL DEFAULT '' COMMENT '품목 등급',";
            strSql += " ADD COLUMN `uselotno` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '로트번호 사용여부',";
            strSql += " ADD COLUMN `useitemseq` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '일련번호 사용여부',";
            strSql += " ADD COLUMN `usemanufym` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '제조연월 사용여부',";
            strSql += " ADD COLUMN `usetimelimit` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '사용기한 사용여부',";
            strSql += " ADD COLUMN `packquantity` INT(11) NULL DEFAULT NULL COMMENT '포장내 수량',";
            strSql += " ADD COLUMN `usersterilizationyn` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '사용자멸균 정형용품 여부',";
            strSql += " ADD COLUMN `kityn` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '세트화 구성 여부',";
            strSql += " ADD COLUMN `rcpersalarycode` VARCHAR(60) NOT NULL DEFAULT '' COMMENT '보험코드(요양급여코드)'";
            GVar.Db.ExecuteNonQuerySilent(strSql);
            // As in the CJ method, true is returned whatever the database accepted.
            return true;
        }
    }
}
