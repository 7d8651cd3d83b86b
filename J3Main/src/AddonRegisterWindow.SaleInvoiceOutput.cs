/*
 * Extends the database for a courier add-on. It adds shipping columns to the sale and purchase
 * detail tables and creates a sale_d_invoice detail table, picking one courier layout from flags
 * in GVar.ConfigDB. Every statement is built as text in one local string and sent through
 * GVar.Db.ExecuteNonQuerySilent, and that call's result is never read, so the method's return
 * value reports only whether a flag was set. Within the chosen branch the order is sale_d, then
 * buy_d, then the new table. The CREATE relies on sale_d and product_m being present because of
 * its foreign keys. After the schema work it registers an authority item; with no flag set it only
 * shows a message and returns false.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using MjWpfForms;

namespace J3Main
{
    public partial class AddonRegisterWindow : Window
    {

        /// <summary>
        /// Returns true when at least one delivery flag is set, even if statements fail, because no
        /// execution result feeds into b. It returns false only on the message path, where no SQL
        /// is sent. For example, all four flags false gives the message and false, while
        /// AddonDeliveryCj true with a failing CREATE still gives true.
        /// </summary>
        private bool DbUpdate_SaleInvoiceOutPut()
        {
            // Starts as success and is cleared only in the else branch at the bottom; nothing in
            // the schema branches changes it.
            bool b = true;

            // Each statement below begins with a plain assignment rather than +=, which discards
            // the previous statement's text; this empty start value is never executed.
            string sql = string.Empty;

            // All four flags are checked here, but the branches below are an if/else-if chain.
            // Only one schema is applied, and the order Cj, ilogen, Obrora, Hanjin decides which
            // one wins when several flags are set. For example, with both AddonDeliveryObrora and
            // AddonDeliveryHanjin true, only the Obrora columns are created.
            if ( GVar.ConfigDB.AddonDeliveryCj ||
                 GVar.ConfigDB.AddonDeliveryilogen ||
                 GVar.ConfigDB.AddonDeliveryObrora||
                 GVar.ConfigDB.AddonDeliveryHanjin )
            {
                // Each branch repeats the same three-step shape (extend sale_d, extend buy_d,
                // create sale_d_invoice) with courier-specific columns, so a change to the shared
                // shape has to be made in all four branches.
                if (GVar.ConfigDB.AddonDeliveryCj)
                {
                    #region /* CJ택배 */
                    /* [매출] 디테일에 CJ택배 컬럼추가 */
                    sql = " ALTER TABLE `sale_d`";
                    // The fragments are joined with no separator, so each one begins with a space
                    // and every ADD COLUMN but the last ends with a comma; dropping either breaks
                    // the statement's syntax. All columns in one ALTER form a single MySQL
                    // statement, so if any one of them already exists the whole statement fails
                    // and none of its columns are added.
                    sql += " ADD COLUMN `invoiceno_det_moto` VARCHAR(100) NOT NULL DEFAULT '' COMMENT 'cj택배 송장번호',";
                    // This is an INT code with default 3. The Obrora and Hanjin branches store the
                    // same freight idea as a two-character string with default '03'. Code that
                    // reads this column has to know which add-on created the schema, because the
                    // column name and its type differ between branches.
                    sql += " ADD COLUMN `invoiceno_frt_dv_cd` INT(11) NOT NULL DEFAULT '3' COMMENT 'cj택배 운임구분[1:선불,2:착불,3:신용]',";
                    sql += " ADD COLUMN `invoiceno_box_type_cd` INT(11) NOT NULL DEFAULT '2' COMMENT 'cj택배 박스타입[1:극소,2:소,3:중,4:대,5:특대]',";
                    // The last ADD COLUMN has no trailing comma; adding another column after it
                    // means putting a comma here first.
                    sql += " ADD COLUMN `shipcharge` DOUBLE NOT NULL DEFAULT '0' COMMENT '배송비'";

                    // NOT NULL columns with a DEFAULT can be added to a table that already holds
                    // rows, because MySQL fills existing rows with the default: 3 for the freight
                    // code, 2 for the box type, 0 for the charge and an empty string for the
                    // invoice number.
                    GVar.Db.ExecuteNonQuerySilent(sql);

                    /* [매입] 디테일에 CJ택배 컬럼추가 */
                    sql = " ALTER TABLE `buy_d`";
                    // buy_d receives the same four columns, with the same types and defaults, as
                    // sale_d above.
                    sql += " ADD COLUMN `invoiceno_det_moto` VARCHAR(100) NOT NULL DEFAULT '' COMMENT 'cj택배 송장번호',";
                    sql += " ADD COLUMN `invoiceno_frt_dv_cd` INT(11) NOT NULL DEFAULT '3' COMMENT 'cj택배 운임구분[1:선불,2:착불,3:신용]',";
                    sql += " ADD COLUMN `invoiceno_box_type_cd` INT(11) NOT NULL DEFAULT '2' COMMENT 'cj택배 박스타입[1:극소,2:소,3:중,4:대,5:특대]',";
                    sql += " ADD COLUMN `shipcharge` DOUBLE NOT NULL DEFAULT '0' COMMENT '배송비'";

                    // Runs whether or not the sale_d statement succeeded, since no result is
                    // checked between the two calls.
                    GVar.Db.ExecuteNonQuerySilent(sql);

                    /* [매출](송장추가전용) 디테일 CJ택배 컬럼포함*/
                    sql = "CREATE TABLE `sale_d_invoice` (";
                    // midx has no default, so every insert has to supply it; together with seq it
                    // must match an existing sale_d row because of the foreign key at the end of
                    // this statement.
                    sql += " `midx` INT(11) NOT NULL COMMENT '마스터번호',";
                    sql += " `seq` INT(11) NOT NULL DEFAULT '0' COMMENT '순번',";
                    // subseq is the third primary key column, so one sale_d line (midx, seq) can
                    // own several invoice rows, for example (100, 1, 1) and (100, 1, 2).
                    sql += " `subseq` INT(11) NOT NULL COMMENT '디테일순번',";
                    sql += " `slip_type` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '전표구분[CAT:23]{0:일반, 10:반품, 11:폐기, 20:덤, 21:증정, 22:샘플}',";
                    sql += " `pcode` INT(11) NOT NULL COMMENT '상품코드',";
                    sql += " `pname` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '상품명',";
                    sql += " `pnorm` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '상품규격',";
                    sql += " `qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '수량',";
                    sql += " `price` DOUBLE NOT NULL DEFAULT '0' COMMENT '단가',";
                    // Amount columns are DOUBLE, so values are stored as binary floating point;
                    // for example 0.1 plus 0.2 is not stored as exactly 0.3.
                    sql += " `sup_amt` DOUBLE NOT NULL DEFAULT '0' COMMENT '공급가액',";
                    sql += " `vat` DOUBLE NOT NULL DEFAULT '0' COMMENT '부가세',";
                    sql += " `dc` DOUBLE NOT NULL DEFAULT '0' COMMENT '할인액',";
                    sql += " `tot_amt` DOUBLE NOT NULL DEFAULT '0' COMMENT '합계금액',";
                    sql += " `tax_type` TINYINT(4) NOT NULL DEFAULT '1' COMMENT '과세구분[CAT:4]{0:면세, 1:과세, 2:영세}',";
                    sql += " `scode` INT(11) NOT NULL DEFAULT '1' COMMENT '창고코드',";
                    sql += " `charge_code` INT(11) NOT NULL DEFAULT '0' COMMENT '담당자코드',";
                    sql += " `gcode` INT(11) NOT NULL DEFAULT '0' COMMENT '프로젝트 코드',";
                    sql += " `box_qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '박스 수량',";
                    sql += " `pce_qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '낱개 수량',";
                    // cost_amt defaults to -1, while the other amount columns here default to 0.
                    sql += " `cost_amt` DOUBLE NOT NULL DEFAULT '-1' COMMENT '원가금액',";
                    sql += " `remarks` VARCHAR(500) NOT NULL DEFAULT '' COMMENT '비고',";
                    sql += " `input_type` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '입력 구분[CAT:7]{0:미정, 1:기본화면, 10:POS, 20:PDA...}',";
                    sql += " `savepoint` DOUBLE NOT NULL DEFAULT '0' COMMENT '적립포인트',";
                    // taxno is the only nullable column in this table; rows inserted without it
                    // hold NULL rather than 0.
                    sql += " `taxno` INT(11) NULL DEFAULT NULL COMMENT '세금계산서번호',";
                    sql += " `origin_midx` INT(11) NOT NULL DEFAULT '0' COMMENT '반품 원 전표번호',";
                    sql += " `origin_seq` INT(11) NOT NULL DEFAULT '0' COMMENT '반품 원 순번',";
                    // data_created has no DEFAULT clause, so its value comes only from what an
                    // insert supplies, whereas data_updated below is kept by MySQL itself.
                    sql += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
                    sql += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
                    // MySQL sets this TIMESTAMP to the current time on insert and refreshes it
                    // whenever an UPDATE changes a value in the row; an UPDATE that writes
                    // identical values leaves it unchanged.
                    sql += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
                    sql += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
                    sql += " `bowl_qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '볼 수량',";
                    sql += " `cost_amt_backf` DOUBLE NOT NULL DEFAULT '0' COMMENT '실시간 원가계산 데이터(부가세포함)_선입선출',";
                    sql += " `cost_amt_backf_novat` DOUBLE NOT NULL DEFAULT '0' COMMENT '실시간 원가계산 데이터(부가세미포함)_선입선출',";
                    sql += " `cost_amt_backa` DOUBLE NOT NULL DEFAULT '0' COMMENT '실시간 원가계산 데이터(부가세포함)_이동평균',";
                    sql += " `cost_amt_backa_novat` DOUBLE NOT NULL DEFAULT '0' COMMENT '실시간 원가계산 데이터(부가세미포함)_이동평균',";
                    sql += " `consignee_name` VARCHAR(70) NOT NULL DEFAULT '' COMMENT '수화인',";
                    sql += " `consignee_zipcode` VARCHAR(7) NOT NULL DEFAULT '' COMMENT '배송지 우편번호',";
                    sql += " `consignee_addr_m` VARCHAR(150) NOT NULL DEFAULT '' COMMENT '배송지 주소동명',";
                    sql += " `consignee_addr_d` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '배송지 주소번지',";
                    sql += " `consignee_telno` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '수화인 전화번호',";
                    sql += " `consignee_hpno` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '수화인 휴대전화번호',";
                    sql += " `transport_msg` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '배송 메모',";
                    // freight_term is a general freight column present in every branch, separate
                    // from the courier-specific freight code at the end of the list.
                    sql += " `freight_term` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '운임조건[CAT:16]{0:미정, 1:선불, 2:착불}',";
                    sql += " `tracking_number` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '운송장번호',";
                    sql += " `checkqty` DOUBLE NOT NULL DEFAULT '0' COMMENT '검수 수량',";
                    sql += " `percentprice` DOUBLE NOT NULL DEFAULT '0' COMMENT '%단가적용치',";
                    sql += " `cost_self` DOUBLE NOT NULL DEFAULT '0' COMMENT '원가수동입력필드',";
                    sql += " `pricetype` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '단가 타입',";
                    sql += " `origin_slip_type` VARCHAR(2) NOT NULL DEFAULT '' COMMENT '폐기 원 전표구분[CAT:23]{0:일반, 10:반품, 11:폐기, 20:덤, 21:증정, 22:샘플}',";
                    sql += " `unit_det` VARCHAR(10) NOT NULL DEFAULT '' COMMENT '단위',";
                    // Columns above this one are identical in all four CREATE statements; from
                    // here on each courier defines its own set.
                    sql += " `invoiceno_det_moto` VARCHAR(100) NOT NULL DEFAULT '' COMMENT 'CJ택배_송장번호',";
                    sql += " `invoiceno_frt_dv_cd` INT(11) NOT NULL DEFAULT '3' COMMENT 'cj택배 운임구분[1:선불,2:착불,3:신용]',";
                    sql += " `invoiceno_box_type_cd` INT(11) NOT NULL DEFAULT '1' COMMENT 'cj택배 박스타입[1:극소,2:소,3:중,4:대,5:특대]',";
                    sql += " `shipcharge` DOUBLE NOT NULL DEFAULT '0' COMMENT 'cj택배 배송비',";
                    // The composite key (midx, seq, subseq) rejects a second row with the same
                    // three values; inserting such a duplicate fails with a key error.
                    sql += " PRIMARY KEY(`midx`, `seq`, `subseq`),";
                    // Secondary index on the invoice number, so rows can be found by that value
                    // without scanning the whole table.
                    sql += " INDEX `idx_sale_d_invoice__moto` (`invoiceno_det_moto`),";
                    // InnoDB needs an index whose leading column is the foreign key column; this
                    // explicit index, named like the constraint on the next line, provides it for
                    // pcode.
                    sql += " INDEX `fk_sale_d_invoice__pcode` (`pcode`),";
                    // ON DELETE RESTRICT blocks deleting a product_m row while any invoice row
                    // still references its code; ON UPDATE CASCADE rewrites pcode here when
                    // product_m.code changes.
                    sql += " CONSTRAINT `fk_sale_d_invoice__pcode` FOREIGN KEY(`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
                    // The pair (midx, seq) must exist in sale_d. Deleting that sale_d line deletes
                    // all its invoice rows, and changing its midx or seq updates them here. sale_d
                    // needs an index starting with midx, seq for this constraint to be created.
                    sql += " CONSTRAINT `fk_sale_d_invoice__midx_seq` FOREIGN KEY(`midx`, `seq`) REFERENCES `sale_d` (`midx`, `seq`) ON UPDATE CASCADE ON DELETE CASCADE";
                    // The last constraint has no trailing comma because the closing parenthesis
                    // follows; table options come after it, separated only by spaces.
                    sql += " )";
                    sql += " COMMENT = '매출 디테일(송장추가전용)'";
                    // utf8_general_ci makes text comparisons case-insensitive, so a lookup on the
                    // invoice number index for 'ab12' also matches 'AB12'.
                    sql += " COLLATE = 'utf8_general_ci'";
                    // InnoDB is the engine that enforces the foreign keys declared above.
                    sql += " ENGINE = InnoDB";

                    // The CREATE has no IF NOT EXISTS, so if sale_d_invoice already exists this
                    // statement fails and the existing table keeps its columns, whichever courier
                    // they were made for.
                    GVar.Db.ExecuteNonQuerySilent(sql);
                    #endregion
                }
                else if (GVar.ConfigDB.AddonDeliveryilogen)
                {
                    #region /* 로젠택배 */
                    /* [매출] 디테일에 로젠택배 컬럼추가 */
                    sql = " ALTER TABLE `sale_d`";
                    // This branch adds only the invoice number and shipping charge, with no
                    // freight or box code columns.
                    sql += " ADD COLUMN `invoiceno_det_moto` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '송장번호',";
                    sql += " ADD COLUMN `shipcharge` DOUBLE NOT NULL DEFAULT '0' COMMENT '배송비'";

                    // As in the other branches, sale_d is altered first; the three statements do
                    // not read each other's new columns, so each one stands on its own.
                    GVar.Db.ExecuteNonQuerySilent(sql);

                    /* [매입] 디테일에 로젠택배 컬럼추가 */
                    sql = " ALTER TABLE `buy_d`";
                    sql += " ADD COLUMN `invoiceno_det_moto` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '송장번호',";
                    sql += " ADD COLUMN `shipcharge` DOUBLE NOT NULL DEFAULT '0' COMMENT '배송비'";

                    GVar.Db.ExecuteNonQuerySilent(sql);

                    /* [매출](송장추가전용) 디테일 로젠택배 컬럼포함*/
                    sql = "CREATE TABLE `sale_d_invoice` (";
                    // The Logen CREATE repeats the shared columns from the CJ statement unchanged.
                    sql += " `midx` INT(11) NOT NULL COMMENT '마스터번호',";
                    sql += " `seq` INT(11) NOT NULL DEFAULT '0' COMMENT '순번',";
                    sql += " `subseq` INT(11) NOT NULL COMMENT '디테일순번',";
                    sql += " `slip_type` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '전표구분[CAT:23]{0:일반, 10:반품, 11:폐기, 20:덤, 21:증정, 22:샘플}',";
                    sql += " `pcode` INT(11) NOT NULL COMMENT '상품코드',";
                    sql += " `pname` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '상품명',";
                    sql += " `pnorm` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '상품규격',";
                    sql += " `qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '수량',";
                    sql += " `price` DOUBLE NOT NULL DEFAULT '0' COMMENT '단가',";
                    sql += " `sup_amt` DOUBLE NOT NULL DEFAULT '0' COMMENT '공급가액',";
                    sql += " `vat` DOUBLE NOT NULL DEFAULT '0' COMMENT '부가세',";
                    sql += " `dc` DOUBLE NOT NULL DEFAULT '0' COMMENT '할인액',";
                    sql += " `tot_amt` DOUBLE NOT NULL DEFAULT '0' COMMENT '합계금액',";
                    sql += " `tax_type` TINYINT(4) NOT NULL DEFAULT '1' COMMENT '과세구분[CAT:4]{0:면세, 1:과세, 2:영세}',";
                    sql += " `scode` INT(11) NOT NULL DEFAULT '1' COMMENT '창고코드',";
                    sql += " `charge_code` INT(11) NOT NULL DEFAULT '0' COMMENT '담당자코드',";
                    sql += " `gcode` INT(11) NOT NULL DEFAULT '0' COMMENT '프로젝트 코드',";
                    sql += " `box_qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '박스 수량',";
                    sql += " `pce_qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '낱개 수량',";
                    sql += " `cost_amt` DOUBLE NOT NULL DEFAULT '-1' COMMENT '원가금액',";
                    sql += " `remarks` VARCHAR(500) NOT NULL DEFAULT '' COMMENT '비고',";
                    sql += " `input_type` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '입력 구분[CAT:7]{0:미정, 1:기본화면, 10:POS, 20:PDA...}',";
                    sql += " `savepoint` DOUBLE NOT NULL DEFAULT '0' COMMENT '적립포인트',";
                    sql += " `taxno` INT(11) NULL DEFAULT NULL COMMENT '세금계산서번호',";
                    sql += " `origin_midx` INT(11) NOT NULL DEFAULT '0' COMMENT '반품 원 전표번호',";
                    sql += " `origin_seq` INT(11) NOT NULL DEFAULT '0' COMMENT '반품 원 순번',";
                    sql += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
                    sql += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
                    sql += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
                    sql += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
                    sql += " `bowl_qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '볼 수량',";
                    sql += " `cost_amt_backf` DOUBLE NOT NULL DEFAULT '0' COMMENT '실시간 원가계산 데이터(부가세포함)_선입선출',";
                    sql += " `cost_amt_backf_novat` DOUBLE NOT NULL DEFAULT '0' COMMENT '실시간 원가계산 데이터(부가세미포함)_선입선출',";
                    sql += " `cost_amt_backa` DOUBLE NOT NULL DEFAULT '0' COMMENT '실시간 원가계산 데이터(부가세포함)_이동평균',";
                    sql += " `cost_amt_backa_novat` DOUBLE NOT NULL DEFAULT '0' COMMENT '실시간 원가계산 데이터(부가세미포함)_이동평균',";
                    sql += " `consignee_name` VARCHAR(70) NOT NULL DEFAULT '' COMMENT '수화인',";
                    sql += " `consignee_zipcode` VARCHAR(7) NOT NULL DEFAULT '' COMMENT '배송지 우편번호',";
                    sql += " `consignee_addr_m` VARCHAR(150) NOT NULL DEFAULT '' COMMENT '배송지 주소동명',";
                    sql += " `consignee_addr_d` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '배송지 주소번지',";
                    sql += " `consignee_telno` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '수화인 전화번호',";
                    sql += " `consignee_hpno` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '수화인 휴대전화번호',";
                    sql += " `transport_msg` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '배송 메모',";
                    sql += " `freight_term` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '운임조건[CAT:16]{0:미정, 1:선불, 2:착불}',";
                    sql += " `tracking_number` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '운송장번호',";
                    sql += " `checkqty` DOUBLE NOT NULL DEFAULT '0' COMMENT '검수 수량',";
                    sql += " `percentprice` DOUBLE NOT NULL DEFAULT '0' COMMENT '%단가적용치',";
                    sql += " `cost_self` DOUBLE NOT NULL DEFAULT '0' COMMENT '원가수동입력필드',";
                    sql += " `pricetype` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '단가 타입',";
                    sql += " `origin_slip_type` VARCHAR(2) NOT NULL DEFAULT '' COMMENT '폐기 원 전표구분[CAT:23]{0:일반, 10:반품, 11:폐기, 20:덤, 21:증정, 22:샘플}',";
                    sql += " `unit_det` VARCHAR(10) NOT NULL DEFAULT '' COMMENT '단위',";
                    // The Logen table ends with just these two courier columns, two fewer than the
                    // CJ table.
                    sql += " `invoiceno_det_moto` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '송장번호',";
                    sql += " `shipcharge` DOUBLE NOT NULL DEFAULT '0' COMMENT '배송비',";
                    // Key, indexes and constraint names are identical to the CJ table; since the
                    // table name is shared as well, only one branch's version of sale_d_invoice
                    // can exist at a time.
                    sql += " PRIMARY KEY(`midx`, `seq`, `subseq`),";
                    sql += " INDEX `idx_sale_d_invoice__moto` (`invoiceno_det_moto`),";
                    sql += " INDEX `fk_sale_d_invoice__pcode` (`pcode`),";
                    sql += " CONSTRAINT `fk_sale_d_invoice__pcode` FOREIGN KEY(`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
                    sql += " CONSTRAINT `fk_sale_d_invoice__midx_seq` FOREIGN KEY(`midx`, `seq`) REFERENCES `sale_d` (`midx`, `seq`) ON UPDATE CASCADE ON DELETE CASCADE";
                    sql += " )";
                    sql += " COMMENT = '매출 디테일(송장추가전용)'";
                    sql += " COLLATE = 'utf8_general_ci'";
                    sql += " ENGINE = InnoDB";

                    GVar.Db.ExecuteNonQuerySilent(sql);
                    #endregion
                }
                else if (GVar.ConfigDB.AddonDeliveryObrora)
                {
                    #region /* 롯데택배 */
                    /* [매출] 디테일에 롯데택배 컬럼추가 */
                    sql = " ALTER TABLE `sale_d`";
                    // invoiceno_det_moto and shipcharge are added under the same names in all four
                    // branches, so those two columns exist in sale_d whichever branch ran.
                    sql += " ADD COLUMN `invoiceno_det_moto` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '롯데택배 송장번호',";
                    // Stored as text so leading zeros survive: the default '03' keeps both
                    // characters, whereas a numeric column would hold only 3.
                    sql += " ADD COLUMN `invoiceno_fareSctCd` VARCHAR(2) NOT NULL DEFAULT '03' COMMENT '롯데택배 운임구분[01:현불, 02:착불, 03:신용]',";
                    // The box type is a single character with default 'A'; this column name is
                    // created only by this branch.
                    sql += " ADD COLUMN `invoiceno_oxTypCd` VARCHAR(1) NOT NULL DEFAULT 'A' COMMENT '택배 박스타입[A~F]',";
                    sql += " ADD COLUMN `shipcharge` DOUBLE NOT NULL DEFAULT '0' COMMENT '배송비'";

                    // This statement adds four columns, and its freight and box codes are text
                    // where the CJ branch uses two INT codes.
                    GVar.Db.ExecuteNonQuerySilent(sql);

                    /* [매입] 디테일에 롯데택배 컬럼추가 */
                    sql = " ALTER TABLE `buy_d`";
                    sql += " ADD COLUMN `invoiceno_det_moto` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '롯데택배 송장번호',";
                    sql += " ADD COLUMN `invoiceno_fareSctCd` VARCHAR(2) NOT NULL DEFAULT '03' COMMENT '롯데택배 운임구분[01:현불, 02:착불, 03:신용]',";
                    sql += " ADD COLUMN `invoiceno_oxTypCd` VARCHAR(1) NOT NULL DEFAULT 'A' COMMENT '택배 박스타입[A~F]',";
                    sql += " ADD COLUMN `shipcharge` DOUBLE NOT NULL DEFAULT '0' COMMENT '배송비'";

                    // buy_d gets the same four columns and defaults as sale_d in this branch.
                    GVar.Db.ExecuteNonQuerySilent(sql);

                    /* [매출](송장추가전용) 디테일 롯데택배 컬럼포함*/
                    sql = "CREATE TABLE `sale_d_invoice` (";
                    sql += " `midx` INT(11) NOT NULL COMMENT '마스터번호',";
                    sql += " `seq` INT(11) NOT NULL DEFAULT '0' COMMENT '순번',";
                    sql += " `subseq` INT(11) NOT NULL COMMENT '디테일순번',";
                    sql += " `slip_type` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '전표구분[CAT:23]{0:일반, 10:반품, 11:폐기, 20:덤, 21:증정, 22:샘플}',";
                    sql += " `pcode` INT(11) NOT NULL COMMENT '상품코드',";
                    sql += " `pname` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '상품명',";
                    sql += " `pnorm` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '상품규격',";
                    sql += " `qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '수량',";
                    sql += " `price` DOUBLE NOT NULL DEFAULT '0' COMMENT '단가',";
                    sql += " `sup_amt` DOUBLE NOT NULL DEFAULT '0' COMMENT '공급가액',";
                    sql += " `vat` DOUBLE NOT NULL DEFAULT '0' COMMENT '부가세',";
                    sql += " `dc` DOUBLE NOT NULL DEFAULT '0' COMMENT '할인액',";
                    sql += " `tot_amt` DOUBLE NOT NULL DEFAULT '0' COMMENT '합계금액',";
                    sql += " `tax_type` TINYINT(4) NOT NULL DEFAULT '1' COMMENT '과세구분[CAT:4]{0:면세, 1:과세, 2:영세}',";
                    sql += " `scode` INT(11) NOT NULL DEFAULT '1' COMMENT '창고코드',";
                    sql += " `charge_code` INT(11) NOT NULL DEFAULT '0' COMMENT '담당자코드',";
                    sql += " `gcode` INT(11) NOT NULL DEFAULT '0' COMMENT '프로젝트 코드',";
                    sql += " `box_qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '박스 수량',";
                    sql += " `pce_qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '낱개 수량',";
                    sql += " `cost_amt` DOUBLE NOT NULL DEFAULT '-1' COMMENT '원가금액',";
                    sql += " `remarks` VARCHAR(500) NOT NULL DEFAULT '' COMMENT '비고',";
                    sql += " `input_type` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '입력 구분[CAT:7]{0:미정, 1:기본화면, 10:POS, 20:PDA...}',";
                    sql += " `savepoint` DOUBLE NOT NULL DEFAULT '0' COMMENT '적립포인트',";
                    sql += " `taxno` INT(11) NULL DEFAULT NULL COMMENT '세금계산서번호',";
                    sql += " `origin_midx` INT(11) NOT NULL DEFAULT '0' COMMENT '반품 원 전표번호',";
                    sql += " `origin_seq` INT(11) NOT NULL DEFAULT '0' COMMENT '반품 원 순번',";
                    sql += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
                    sql += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
                    sql += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
                    sql += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
                    sql += " `bowl_qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '볼 수량',";
                    sql += " `cost_amt_backf` DOUBLE NOT NULL DEFAULT '0' COMMENT '실시간 원가계산 데이터(부가세포함)_선입선출',";
                    sql += " `cost_amt_backf_novat` DOUBLE NOT NULL DEFAULT '0' COMMENT '실시간 원가계산 데이터(부가세미포함)_선입선출',";
                    sql += " `cost_amt_backa` DOUBLE NOT NULL DEFAULT '0' COMMENT '실시간 원가계산 데이터(부가세포함)_이동평균',";
                    sql += " `cost_amt_backa_novat` DOUBLE NOT NULL DEFAULT '0' COMMENT '실시간 원가계산 데이터(부가세미포함)_이동평균',";
                    sql += " `consignee_name` VARCHAR(70) NOT NULL DEFAULT '' COMMENT '수화인',";
                    sql += " `consignee_zipcode` VARCHAR(7) NOT NULL DEFAULT '' COMMENT '배송지 우편번호',";
                    sql += " `consignee_addr_m` VARCHAR(150) NOT NULL DEFAULT '' COMMENT '배송지 주소동명',";
                    sql += " `consignee_addr_d` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '배송지 주소번지',";
                    sql += " `consignee_telno` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '수화인 전화번호',";
                    sql += " `consignee_hpno` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '수화인 휴대전화번호',";
                    sql += " `transport_msg` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '배송 메모',";
                    sql += " `freight_term` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '운임조건[CAT:16]{0:미정, 1:선불, 2:착불}',";
                    sql += " `tracking_number` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '운송장번호',";
                    sql += " `checkqty` DOUBLE NOT NULL DEFAULT '0' COMMENT '검수 수량',";
                    sql += " `percentprice` DOUBLE NOT NULL DEFAULT '0' COMMENT '%단가적용치',";
                    sql += " `cost_self` DOUBLE NOT NULL DEFAULT '0' COMMENT '원가수동입력필드',";
                    sql += " `pricetype` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '단가 타입',";
                    sql += " `origin_slip_type` VARCHAR(2) NOT NULL DEFAULT '' COMMENT '폐기 원 전표구분[CAT:23]{0:일반, 10:반품, 11:폐기, 20:덤, 21:증정, 22:샘플}',";
                    sql += " `unit_det` VARCHAR(10) NOT NULL DEFAULT '' COMMENT '단위',";
                    // The freight and box columns in this table use the same types and defaults as
                    // in sale_d and buy_d above.
                    sql += " `invoiceno_det_moto` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '롯데택배_송장번호',";
                    sql += " `invoiceno_fareSctCd` VARCHAR(2) NOT NULL DEFAULT '03' COMMENT '롯데택배 운임구분[01:현불, 02:착불, 03:신용]',";
                    sql += " `invoiceno_oxTypCd` VARCHAR(1) NOT NULL DEFAULT 'A' COMMENT '택배 박스타입[A~F]',";
                    sql += " `shipcharge` DOUBLE NOT NULL DEFAULT '0' COMMENT '롯데택배 배송비',";
                    sql += " PRIMARY KEY(`midx`, `seq`, `subseq`),";
                    sql += " INDEX `idx_sale_d_invoice__moto` (`invoiceno_det_moto`),";
                    sql += " INDEX `fk_sale_d_invoice__pcode` (`pcode`),";
                    sql += " CONSTRAINT `fk_sale_d_invoice__pcode` FOREIGN KEY(`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
                    sql += " CONSTRAINT `fk_sale_d_invoice__midx_seq` FOREIGN KEY(`midx`, `seq`) REFERENCES `sale_d` (`midx`, `seq`) ON UPDATE CASCADE ON DELETE CASCADE";
                    sql += " )";
                    sql += " COMMENT = '매출 디테일(송장추가전용)'";
                    sql += " COLLATE = 'utf8_general_ci'";
                    sql += " ENGINE = InnoDB";

                    GVar.Db.ExecuteNonQuerySilent(sql);
                    #endregion
                }
                else if (GVar.ConfigDB.AddonDeliveryHanjin)
                {
                    #region /* 한진택배 */
                    /* [매출] 디테일에 한진택배 컬럼추가 */
                    sql = " ALTER TABLE `sale_d`";
                    // This branch declares the invoice number as VARCHAR(20), so its sale_d
                    // accepts at most 20 characters there, against 100 in the other branches.
                    sql += " ADD COLUMN `invoiceno_det_moto` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '한진택배 운송장번호',";
                    // contract_no is added only in this branch; existing rows receive an empty
                    // string.
                    sql += " ADD COLUMN `contract_no` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '한진택배 계약번호',";
                    sql += " ADD COLUMN `invoiceno_fareSctCd` VARCHAR(2) NOT NULL DEFAULT '03' COMMENT '운임구분[01:현불, 02:착불, 03:신용]',";
                    sql += " ADD COLUMN `invoiceno_boxTypCd` VARCHAR(1) NOT NULL DEFAULT 'A' COMMENT '박스타입[A~F]',";
                    sql += " ADD COLUMN `shipcharge` DOUBLE NOT NULL DEFAULT '0' COMMENT '배송비'";

                    GVar.Db.ExecuteNonQuerySilent(sql);

                    /* [매입] 디테일에 한진택배 컬럼추가 */
                    sql = " ALTER TABLE `buy_d`";
                    sql += " ADD COLUMN `invoiceno_det_moto` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '한진택배 운송장번호',";
                    sql += " ADD COLUMN `contract_no` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '한진택배 계약번호',";
                    sql += " ADD COLUMN `invoiceno_payTypCd` VARCHAR(2) NOT NULL DEFAULT '03' COMMENT '운임구분[01:현불, 02:착불, 03:신용]',";
                    sql += " ADD COLUMN `invoiceno_boxTypCd` VARCHAR(1) NOT NULL DEFAULT 'A' COMMENT '박스타입[A~F]',";
                    sql += " ADD COLUMN `shipcharge` DOUBLE NOT NULL DEFAULT '0' COMMENT '배송비'";

                    // buy_d receives its own five columns in one statement, sent regardless of how
                    // the sale_d statement ended.
                    GVar.Db.ExecuteNonQuerySilent(sql);

                    /* [매출](송장추가전용) 디테일 한진택배 컬럼포함*/
                    sql = "CREATE TABLE `sale_d_invoice` (";
                    sql += " `midx` INT(11) NOT NULL COMMENT '마스터번호',";
                    sql += " `seq` INT(11) NOT NULL DEFAULT '0' COMMENT '순번',";
                    sql += " `subseq` INT(11) NOT NULL COMMENT '디테일순번',";
                    sql += " `slip_type` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '전표구분[CAT:23]{0:일반, 10:반품, 11:폐기, 20:덤, 21:증정, 22:샘플}',";
                    sql += " `pcode` INT(11) NOT NULL COMMENT '상품코드',";
                    sql += " `pname` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '상품명',";
                    sql += " `pnorm` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '상품규격',";
                    sql += " `qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '수량',";
                    sql += " `price` DOUBLE NOT NULL DEFAULT '0' COMMENT '단가',";
                    sql += " `sup_amt` DOUBLE NOT NULL DEFAULT '0' COMMENT '공급가액',";
                    sql += " `vat` DOUBLE NOT NULL DEFAULT '0' COMMENT '부가세',";
                    sql += " `dc` DOUBLE NOT NULL DEFAULT '0' COMMENT '할인액',";
                    sql += " `tot_amt` DOUBLE NOT NULL DEFAULT '0' COMMENT '합계금액',";
                    sql += " `tax_type` TINYINT(4) NOT NULL DEFAULT '1' COMMENT '과세구분[CAT:4]{0:면세, 1:과세, 2:영세}',";
                    sql += " `scode` INT(11) NOT NULL DEFAULT '1' COMMENT '창고코드',";
                    sql += " `charge_code` INT(11) NOT NULL DEFAULT '0' COMMENT '담당자코드',";
                    sql += " `gcode` INT(11) NOT NULL DEFAULT '0' COMMENT '프로젝트 코드',";
                    sql += " `box_qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '박스 수량',";
                    sql += " `pce_qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '낱개 수량',";
                    sql += " `cost_amt` DOUBLE NOT NULL DEFAULT '-1' COMMENT '원가금액',";
                    sql += " `remarks` VARCHAR(500) NOT NULL DEFAULT '' COMMENT '비고',";
                    sql += " `input_type` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '입력 구분[CAT:7]{0:미정, 1:기본화면, 10:POS, 20:PDA...}',";
                    sql += " `savepoint` DOUBLE NOT NULL DEFAULT '0' COMMENT '적립포인트',";
                    sql += " `taxno` INT(11) NULL DEFAULT NULL COMMENT '세금계산서번호',";
                    sql += " `origin_midx` INT(11) NOT NULL DEFAULT '0' COMMENT '반품 원 전표번호',";
                    sql += " `origin_seq` INT(11) NOT NULL DEFAULT '0' COMMENT '반품 원 순번',";
                    sql += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
                    sql += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
                    sql += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
                    sql += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
                    sql += " `bowl_qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '볼 수량',";
                    sql += " `cost_amt_backf` DOUBLE NOT NULL DEFAULT '0' COMMENT '실시간 원가계산 데이터(부가세포함)_선입선출',";
                    sql += " `cost_amt_backf_novat` DOUBLE NOT NULL DEFAULT '0' COMMENT '실시간 원가계산 데이터(부가세미포함)_선입선출',";
                    sql += " `cost_amt_backa` DOUBLE NOT NULL DEFAULT '0' COMMENT '실시간 원가계산 데이터(부가세포함)_이동평균',";
                    sql += " `cost_amt_backa_novat` DOUBLE NOT NULL DEFAULT '0' COMMENT '실시간 원가계산 데이터(부가세미포함)_이동평균',";
                    sql += " `consignee_name` VARCHAR(70) NOT NULL DEFAULT '' COMMENT '수화인',";
                    sql += " `consignee_zipcode` VARCHAR(7) NOT NULL DEFAULT '' COMMENT '배송지 우편번호',";
                    sql += " `consignee_addr_m` VARCHAR(150) NOT NULL DEFAULT '' COMMENT '배송지 주소동명',";
                    sql += " `consignee_addr_d` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '배송지 주소번지',";
                    sql += " `consignee_telno` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '수화인 전화번호',";
                    sql += " `consignee_hpno` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '수화인 휴대전화번호',";
                    sql += " `transport_msg` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '배송 메모',";
                    sql += " `freight_term` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '운임조건[CAT:16]{0:미정, 1:선불, 2:착불}',";
                    sql += " `tracking_number` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '운송장번호',";
                    sql += " `checkqty` DOUBLE NOT NULL DEFAULT '0' COMMENT '검수 수량',";
                    sql += " `percentprice` DOUBLE NOT NULL DEFAULT '0' COMMENT '%단가적용치',";
                    sql += " `cost_self` DOUBLE NOT NULL DEFAULT '0' COMMENT '원가수동입력필드',";
                    sql += " `pricetype` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '단가 타입',";
                    sql += " `origin_slip_type` VARCHAR(2) NOT NULL DEFAULT '' COMMENT '폐기 원 전표구분[CAT:23]{0:일반, 10:반품, 11:폐기, 20:덤, 21:증정, 22:샘플}',";
                    sql += " `unit_det` VARCHAR(10) NOT NULL DEFAULT '' COMMENT '단위',";
                    // The courier columns here begin with contract_no, giving five
                    // courier-specific columns, against four for CJ and Lotte and two for Logen.
                    sql += " `contract_no` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '한진택배 계약번호',";
                    sql += " `invoiceno_det_moto` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '한진택배_송장번호',";
                    sql += " `invoiceno_fareSctCd` VARCHAR(2) NOT NULL DEFAULT '03' COMMENT '한진택배 지불조건[CD:발지신용, CT:착지신용, PP:선불, CC:착불]',";
                    sql += " `invoiceno_boxTypCd` VARCHAR(1) NOT NULL DEFAULT 'A' COMMENT '박스타입[S(~60cm), A(~80cm), B(~100cm), C(~120cm), D(~140cm), E(~160cm)',";
                    // This line ends with a comma because the key and constraint clauses follow.
                    sql += " `shipcharge` DOUBLE NOT NULL DEFAULT '0' COMMENT '한진택배 배송비',";
                    sql += " PRIMARY KEY(`midx`, `seq`, `subseq`),";
                    sql += " INDEX `idx_sale_d_invoice__moto` (`invoiceno_det_moto`),";
                    sql += " INDEX `fk_sale_d_invoice__pcode` (`pcode`),";
                    sql += " CONSTRAINT `fk_sale_d_invoice__pcode` FOREIGN KEY(`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
                    sql += " CONSTRAINT `fk_sale_d_invoice__midx_seq` FOREIGN KEY(`midx`, `seq`) REFERENCES `sale_d` (`midx`, `seq`) ON UPDATE CASCADE ON DELETE CASCADE";
                    sql += " )";
                    sql += " COMMENT = '매출 디테일(송장추가전용)'";
                    sql += " COLLATE = 'utf8_general_ci'";
                    sql += " ENGINE = InnoDB";

                    // The last schema statement of the chain; control then leaves the if/else-if
                    // and reaches the authority registration, whichever branch ran.
                    GVar.Db.ExecuteNonQuerySilent(sql);
                    #endregion
                }

                // Called once whenever any flag is set, after the chosen branch's three statements
                // and regardless of whether they succeeded; the arguments are the same for every
                // courier.
                UpdateAuthorityItem("SaleInvoiceOutputManageUC_SALE", "매출전표 송장출력", 90, true, false, false, false, false, string.Empty, "");
            }
            else
            {
                // The fully qualified name is needed because System.Windows and
                // System.Windows.Forms are both imported and each defines a MessageBox class, so
                // the bare name would be ambiguous. Show blocks until the user closes the box, so
                // false is returned only after that.
                System.Windows.MessageBox.Show("로젠택배/CJ택배/롯데택배/한진택배 등 배송옵션을 먼저 등록하여 주십시오.", "확인");
                // This is the only place b becomes false, and no SQL has been sent on this path.
                b = false;
            }
            
            // True means a courier layout was chosen and its statements were sent, not that every
            // statement succeeded.
            return b;
        }
    }
}
