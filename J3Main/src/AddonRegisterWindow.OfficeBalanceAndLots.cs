/*
 * Schema upgrade steps for the add-on register window. Each of the four private methods builds
 * MySQL statements piece by piece in one strSql string and passes each finished statement to
 * GVar.Db to run. The steps add, in turn: per-office customer balance tables seeded from every
 * office and customer pair, MES production link storage, lot-number stock and detail tables, and
 * courier invoice tables with order columns. Within a method the statements run in sequence, and
 * later ones depend on earlier ones, such as foreign keys that reference a table created just
 * before. Each method returns true once it reaches its end, without reading the outcome of any
 * statement.
 */
using System.Windows;
using System.Windows.Controls;
using MjLib;
using Devs = DevExpress.Xpf.Core;
using Controls = System.Windows.Controls;
using DevExpress.Xpf.Grid;

namespace J3Main
{
    /// <summary>
    /// AddonRegisterWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class AddonRegisterWindow : Window
    {
        #region 상자정보 > 2015.11.30 > 사무실별 업체 월마감 잔액 관리
        /// <summary>
        /// 상자정보 : 2015.11.30 : 사무실별 업체 월마감 잔액 관리
        /// </summary>
        private bool DbUpdate_OfficeCustomerBalanceManage()
        {
            #region office_x_customer_begin_balance 테이블 만들기

            // Builds the per-office balance schema in a fixed order: the three tables, then seed
            // rows for the begin and current tables, then the new receive column and its backfill.
            // Each seeding INSERT must follow its CREATE TABLE, and the UPDATE on receive must
            // follow the ALTER that adds the column it writes.
            string strSql = string.Empty;

            // Begin balances are keyed by month, customer and office, so a customer holds a
            // separate opening arrear, receivable and point figure for each office and month. Both
            // foreign keys cascade, so deleting a customer or office removes its rows, and a
            // changed code is carried into them.
            strSql += "CREATE TABLE `office_x_customer_begin_balance` (";
            strSql += " `yyyymm` INT(11) NOT NULL COMMENT '년월',";
            strSql += " `ccode` INT(11) NOT NULL COMMENT '업체코드',";
            // ocode defaults to 1, so an insert that omits the office lands on office code 1.
            strSql += " `ocode` INT(11) NOT NULL DEFAULT '1' COMMENT '사업장코드',";
            strSql += " `begin_arrear` DOUBLE NOT NULL DEFAULT '0' COMMENT '기초 미불금',";
            strSql += " `begin_recvbl` DOUBLE NOT NULL DEFAULT '0' COMMENT '기초 미수금',";
            strSql += " `begin_pt` DOUBLE NOT NULL DEFAULT '0' COMMENT '기초 포인트',";
            // data_created has no default, so every insert must supply it; the seed below passes
            // NOW().
            strSql += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            strSql += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            strSql += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            strSql += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            strSql += " PRIMARY KEY (`yyyymm`, `ccode`, `ocode`),";
            strSql += " INDEX `fk_office_x_customer_begin_balance__ccode` (`ccode`),";
            strSql += " INDEX `fk_office_x_customer_begin_balance__ocode` (`ocode`),";
            strSql += " CONSTRAINT `fk_office_x_customer_begin_balance__ccode` FOREIGN KEY (`ccode`) REFERENCES `customers` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,";
            strSql += " CONSTRAINT `fk_office_x_customer_begin_balance__ocode` FOREIGN KEY (`ocode`) REFERENCES `offices` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
            strSql += " )";
            strSql += " COMMENT = '사업장별 거래처 기초잔액'";
            strSql += " COLLATE = 'utf8_general_ci'";
            // There is no IF NOT EXISTS, so on a database where the table already exists MySQL
            // rejects this CREATE.
            strSql += " ENGINE = INNODB";

            GVar.Db.ExecuteNonQuerySilent(strSql);

            #endregion

            #region office_x_customer_current_balance 테이블 만들기

            strSql = string.Empty;

            // Current balances have no month in the key, so there is at most one row per customer
            // and office pair. bef_date is the only nullable column, and data_updated is refreshed
            // on every update through ON UPDATE CURRENT_TIMESTAMP.
            strSql += "CREATE TABLE `office_x_customer_current_balance` (";
            strSql += " `ccode` INT(11) NOT NULL COMMENT '업체코드',";
            strSql += " `ocode` INT(11) NOT NULL DEFAULT '1' COMMENT '사업장코드',";
            strSql += " `cur_arrear` DOUBLE NOT NULL DEFAULT '0' COMMENT '현재 미불금',";
            strSql += " `cur_recvbl` DOUBLE NOT NULL DEFAULT '0' COMMENT '현재 미수금',";
            strSql += " `cur_pt` DOUBLE NOT NULL DEFAULT '0' COMMENT '현재 포인트',";
            strSql += " `bef_arrear` DOUBLE NOT NULL DEFAULT '0' COMMENT '이전 미불금',";
            strSql += " `bef_recvbl` DOUBLE NOT NULL DEFAULT '0' COMMENT '이전 미수금',";
            strSql += " `bef_date` DATE NULL DEFAULT NULL COMMENT '이전 잔액일자',";
            strSql += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            strSql += " PRIMARY KEY (`ccode`, `ocode`),";
            strSql += " INDEX `fk_office_x_customer_current_balance__ccode` (`ccode`),";
            strSql += " INDEX `fk_office_x_customer_current_balance__ocode` (`ocode`),";
            strSql += " CONSTRAINT `fk_office_x_customer_current_balance__ccode` FOREIGN KEY (`ccode`) REFERENCES `customers` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,";
            strSql += " CONSTRAINT `fk_office_x_customer_current_balance__ocode` FOREIGN KEY (`ocode`) REFERENCES `offices` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
            strSql += " )";
            strSql += " COMMENT = '사업장별 거래처 현잔액'";
            strSql += " COLLATE = 'utf8_general_ci'";
            strSql += " ENGINE = INNODB";
            GVar.Db.ExecuteNonQuerySilent(strSql);

            #endregion

            #region office_x_customer_move_balance 테이블 만들기

            strSql = string.Empty;

            // Each move names an outgoing office ocode_o and an incoming office ocode_i, both
            // referencing offices. nidx is auto-numbered, so a customer may have any number of
            // moves, and dealdate is indexed for lookups by date.
            strSql += "CREATE TABLE `office_x_customer_move_balance` (";
            strSql += " `nidx` INT(11) NOT NULL AUTO_INCREMENT COMMENT '자동번호',";
            strSql += " `dealdate` DATE NOT NULL COMMENT '이동일자',";
            strSql += " `ocode_o` INT(11) NOT NULL DEFAULT '1' COMMENT '(출)사업장코드',";
            strSql += " `ocode_i` INT(11) NOT NULL DEFAULT '1' COMMENT '(입)사업장코드',";
            strSql += " `ccode` INT(11) NOT NULL COMMENT '업체코드',";
            strSql += " `arrear` DOUBLE NOT NULL DEFAULT '0' COMMENT '미불금',";
            strSql += " `recvbl` DOUBLE NOT NULL DEFAULT '0' COMMENT '미수금',";
            strSql += " `pt` DOUBLE NOT NULL DEFAULT '0' COMMENT '포인트',";
            strSql += " `remarks` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '비고',";
            strSql += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            strSql += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            strSql += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            strSql += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            strSql += " PRIMARY KEY (`nidx`),";
            strSql += " INDEX `idx_office_x_customer_move_balance__dealdate` (`dealdate`),";
            strSql += " INDEX `fk_office_x_customer_move_balance__ccode` (`ccode`),";
            strSql += " INDEX `fk_office_x_customer_current_move__ocode_o` (`ocode_o`),";
            strSql += " INDEX `fk_office_x_customer_current_move__ocode_i` (`ocode_i`),";
            strSql += " CONSTRAINT `fk_office_x_customer_current_move__ccode` FOREIGN KEY (`ccode`) REFERENCES `customers` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,";
            strSql += " CONSTRAINT `fk_office_x_customer_current_move__ocode_o` FOREIGN KEY (`ocode_o`) REFERENCES `offices` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,";
            strSql += " CONSTRAINT `fk_office_x_customer_current_move__ocode_i` FOREIGN KEY (`ocode_i`) REFERENCES `offices` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
            strSql += " )";
            strSql += " COMMENT = '사업장별 거래처 잔액 이동'";
            strSql += " COLLATE = 'utf8_general_ci'";
            strSql += " ENGINE = INNODB";
            GVar.Db.ExecuteNonQuerySilent(strSql);

            #endregion

            #region office_x_customer_begin_balance 기초데이터 강제로 넣기

            // FROM offices o, customers c is a cross join, so one row is written per
            // office-customer pair. With 3 offices and 200 customers that is 600 rows, each with
            // yyyymm 0 and all balances 0. Customers or offices added after this step get no row
            // from it.
            strSql = string.Empty;
            strSql += "INSERT INTO `office_x_customer_begin_balance` (`yyyymm`, `ccode`, `ocode`, `begin_arrear`, `begin_recvbl`, `begin_pt`, `data_created`, `data_creator`, `data_updater`)";
            strSql += " SELECT 0, c.code, o.code, 0, 0, 0, NOW(), 0, 0";
            strSql += " FROM offices o, customers c";
            // ORDER BY only sets the insertion order. Because the primary key is (yyyymm, ccode,
            // ocode), running the seed a second time collides with the rows keyed (0, ccode,
            // ocode).
            strSql += " ORDER BY c.code, o.code";
            GVar.Db.ExecuteNonQuerySilent(strSql);

            #endregion

            #region office_x_customer_current_balance 기초데이터 강제로 넣기

            // This is the same cross join for current balances, but only the key and the three
            // cur_ columns are given. The bef_ amounts take their default 0, bef_date stays NULL,
            // and data_updated takes the current timestamp.
            strSql = string.Empty;
            strSql += "INSERT INTO `office_x_customer_current_balance` (`ccode`, `ocode`, `cur_arrear`, `cur_recvbl`, `cur_pt`)";
            strSql += " SELECT c.code, o.code, 0, 0, 0";
            strSql += " FROM offices o, customers c";
            strSql += " ORDER BY c.code, o.code";
            GVar.Db.ExecuteNonQuerySilent(strSql);

            #endregion

            #region 기존 receive 테이블 안에 bf_recvbl_back_office 추가하기

            strSql = "";
            // The new column defaults to -1, but the UPDATE that follows has no WHERE clause and
            // overwrites it with bf_recvbl_back on every existing row. Only rows inserted later
            // without a value keep -1. These two statements use ExecuteNonQuery, not the Silent
            // variant used above.
            strSql = " ALTER TABLE `receive`";
            strSql += " ADD COLUMN `bf_recvbl_back_office` DOUBLE NOT NULL DEFAULT '-1' COMMENT 'POS입금시 전미수(사업장별)'";
            GVar.Db.ExecuteNonQuery(strSql);

            strSql = string.Empty;
            strSql += " UPDATE receive";
            strSql += " SET bf_recvbl_back_office = bf_recvbl_back";
            GVar.Db.ExecuteNonQuery(strSql);
            #endregion

            // True is returned regardless of what the statements above did.
            return true;
        }
        #endregion

        #region 상자정보 > 2015.12.20 > MES 연동 
        /// <summary>
        /// 상자정보 : 2015.12.20 : MES 연동 
        /// </summary>
        private bool DbUpdate_MesLink()
        {
            // Adds, in this order, a link table between production masters and MES lot keys, three
            // MES text columns on makelist_m, and an access-list entry for MesLinkManageUC.
            string strSql = string.Empty;

            #region MES 연동 코드 링크 테이블
            strSql = string.Empty;
            // The composite key (midx, lidx) lets one production record link to several MES keys,
            // and one MES key to several records, but blocks a repeated pair. Only midx has a
            // foreign key, so lidx is not tied to any table. Deleting a makelist_m row removes its
            // links.
            strSql = "CREATE TABLE `mes_make_link` (";
            strSql += " `midx` INT(11) NOT NULL COMMENT '생산코드',";
            strSql += " `lidx` INT(11) NOT NULL COMMENT 'MES로크마스터KEY',";
            strSql += " PRIMARY KEY (`midx`, `lidx`),";
            strSql += " INDEX `fk_mes_make_link__midx` (`midx`),";
            strSql += " CONSTRAINT `fk_mes_make_link__midx` FOREIGN KEY (`midx`) REFERENCES `makelist_m` (`midx`) ON UPDATE CASCADE ON DELETE CASCADE";
            strSql += " )";
            strSql += " COMMENT = 'MES 생산동기화'";
            strSql += " COLLATE = 'utf8_general_ci'";
            strSql += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuery(strSql);
            #endregion

            #region MES연동 추가 필드 만들기
            // Each AFTER clause names the column added just before it in the same statement, so
            // the columns end up in the order mes_lot_code, mes_mft_name, mes_line_name, directly
            // after data_updater. All three default to an empty string, so existing rows need no
            // values.
            strSql = "ALTER TABLE `makelist_m`";
            strSql += " ADD COLUMN `mes_lot_code` VARCHAR(20) NOT NULL DEFAULT '' COMMENT 'mes연동 로트코드' AFTER `data_updater`,";
            strSql += " ADD COLUMN `mes_mft_name` VARCHAR(50) NOT NULL DEFAULT '' COMMENT 'mes연동 공정명' AFTER `mes_lot_code`,";
            strSql += " ADD COLUMN `mes_line_name` VARCHAR(50) NOT NULL DEFAULT '' COMMENT 'mes 연동 라인명' AFTER `mes_mft_name`";
            GVar.Db.ExecuteNonQuery(strSql);
            #endregion

            #region 접근 리스트에 'MES 연동자료 관리'를 등록하기.
            // Adds MesLinkManageUC to the access list with the caption shown, the number 91 and
            // all five flags false. This runs after both schema statements.
            UpdateAuthorityItem("MesLinkManageUC", "MES 연동자료 관리", 91, false, false, false, false, false, string.Empty, "");
            #endregion
            //2015.12.20
            return true;
        }
        #endregion

        #region 상자정보 > 2018-02-21 > 로트번호 관리.
        /// <summary>
        /// 상자정보 : 2018-02-21 : 로트번호 관리
        /// </summary>
        private bool DbUpdate_LotManage()
        {
            // Adds lot-number tracking: a product flag, the lot stock table, lot columns and
            // per-lot detail tables for purchases, sales and stock moves, plus production lot
            // tables when AddonJejoPro is set. mj_lot_stock must exist before any statement that
            // adds a foreign key to mj_lot_stock.midx, which is why it is created second.
            string strSql = string.Empty;

            #region ○ [mj_lot_yn] 필드 추가
            strSql = "ALTER TABLE `product_m`";
            // The default 0 leaves every existing product outside lot tracking until its flag is
            // set to 1.
            strSql += " ADD COLUMN `mj_lot_yn` TINYINT(1) NOT NULL DEFAULT '0' COMMENT '로트번호관리상품여부(0:관리안함, 1:관리함)'";
            GVar.Db.ExecuteNonQuerySilent(strSql);
            #endregion

            #region ○ 로트번호 입고내역 테이블 만들기
            // Each row is one incoming lot: f_qty holds the first received quantity and c_qty the
            // current quantity, both 0 by default. midx is auto-numbered and is the value the
            // detail tables store as mj_lot_midx.
            strSql = "CREATE TABLE `mj_lot_stock` (";
            strSql += " `midx` INT(11) NOT NULL AUTO_INCREMENT COMMENT '마스터번호',";
            strSql += " `dealdate` DATE NOT NULL COMMENT '입고일자',";
            strSql += " `pcode` INT(11) NOT NULL COMMENT '상품코드',";
            strSql += " `ocode` INT(11) NOT NULL DEFAULT '1' COMMENT '사업장코드',";
            strSql += " `scode` INT(11) NOT NULL DEFAULT '1' COMMENT '창고코드',";
            // When AddonWms is set, rack and rack-case columns are added here, their indexes
            // further down and their foreign keys after that. The three checks read the same flag
            // and must stay in step, since a foreign key naming rcode without the column makes the
            // CREATE invalid.
            if (GVar.ConfigDB.AddonWms == true) // '창고랙 배치' 구매전용
            {
                strSql += " `rcode` INT(11) NOT NULL DEFAULT '0' COMMENT 'WMS랙코드',";
                strSql += " `rccode` INT(11) NOT NULL DEFAULT '0' COMMENT 'WMS랙케이스코드',";
            }
            // lot_code is nullable and only has a plain index, not a unique one, so the same lot
            // number may appear on several stock rows.
            strSql += " `lot_code` VARCHAR(50) NULL DEFAULT NULL COMMENT '로트번호(필드명을 구분짓기 위해 lot_code로 표기)',";
            strSql += " `f_qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '최초입고수량',";
            strSql += " `c_qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '현수량',";
            strSql += " `in_type` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '입고구분[0:기초, 1:매입, 2:창고이동...]',";
            // - 입고구분이란?
            // 0.기초자료 등록
            // 1.일반매입 등록
            // 2.창고이동건에서 로트입고[MES 연동 버전에서만 사용 가능, 일반 버전에서는 불가]
            strSql += " `link_key_mast` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '입고key_mast(툭정자료는 없음)',";
            // 1.입력타입에 따른 로트번호 등록시 재고이동키(nidx), MES 연동에서 로트키(midx)
            // 2.만약 특정자료에서 임시가 아닌 실제로 연동되는 자료에서는 
            //   주로 (창고이동, 제품생산) 전표에서 상품별로 하나의 자료만 입력되기 때문에, 
            //   마스터키와 디테일키(MES 로트정보코드)를 참조하도록 만든 필드이다.
            // 3.각각의 필드가 참조할 자료는 매우 독특하기 때문에, 
            //   다수가 사용하기보다는 한가지의 참조 자료기준으로 필드자료를 구분짓기 위해 만든 필드이다.
            strSql += " `link_key_det` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '입고key_det(특정자료는 없음)',";
            // 위와 동일한 자료이다. 
            // 사용타입이 다수이면 두개의 필드가 사용될 수 있다라는 의미로, 
            // midx는 자동증가 증번(정수)이기 때문에 구분을 위한 필드로 사용했다.
            strSql += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            strSql += " PRIMARY KEY (`midx`),";
            strSql += " INDEX `fk_mj_lot_stock__ocode` (`ocode`),";
            strSql += " INDEX `fk_mj_lot_stock__pcode` (`pcode`),";
            strSql += " INDEX `fk_mj_lot_stock__scode` (`scode`),";
            if (GVar.ConfigDB.AddonWms == true) // '창고랙 배치' 구매전용
            {
                strSql += " INDEX `fk_mj_lot_stock__rcode` (`rcode`),";
                strSql += " INDEX `fk_mj_lot_stock__rccode` (`rccode`),";
            }
            strSql += " INDEX `idx_mj_lot_stock__dealdate` (`dealdate`),";
            strSql += " INDEX `idx_mj_lot_stock__lot_code` (`lot_code`),";
            strSql += " INDEX `idx_mj_lot_stock__link_key_mast` (`link_key_mast`),";
            strSql += " INDEX `idx_mj_lot_stock__link_key_det` (`link_key_det`),";
            // The ocode and pcode keys use ON DELETE RESTRICT, so an office or product that still
            // has lot stock rows cannot be deleted, while code changes cascade into this table.
            strSql += " CONSTRAINT `fk_mj_lot_stock__ocode` FOREIGN KEY (`ocode`) REFERENCES `offices` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            strSql += " CONSTRAINT `fk_mj_lot_stock__pcode` FOREIGN KEY (`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            // The WMS constraints are placed before the scode constraint because every clause up
            // to that point ends with a comma and the scode line is the one without. Appending
            // them after scode would leave no comma before them and a stray one before the closing
            // parenthesis.
            if (GVar.ConfigDB.AddonWms == true) // '창고랙 배치' 구매전용
            {
                strSql += " CONSTRAINT `fk_mj_lot_stock__rccode` FOREIGN KEY (`rccode`) REFERENCES `wms_rack_case` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
                strSql += " CONSTRAINT `fk_mj_lot_stock__rcode` FOREIGN KEY (`rcode`) REFERENCES `wms_rack` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            }
            strSql += " CONSTRAINT `fk_mj_lot_stock__scode` FOREIGN KEY (`scode`) REFERENCES `storehouses` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT";
            strSql += " )";
            strSql += " COMMENT = '[로트번호]제품 입고내역'";
            strSql += " COLLATE = 'utf8_general_ci'";
            strSql += " ENGINE = INNODB";
            GVar.Db.ExecuteNonQuerySilent(strSql);
            #endregion

            #region ○ 매입입고 상차에 로트번호 등록키 필드 만들기
            // buy_d gains the lot number and the key of its lot stock row. RESTRICT here means a
            // lot stock row referenced by a purchase line cannot be deleted, unlike the sale, move
            // and production detail tables below, whose references cascade.
            strSql = "ALTER TABLE `buy_d`";
            strSql += " ADD COLUMN `lot_code` VARCHAR(50) NULL DEFAULT NULL COMMENT '로트번호',";
            strSql += " ADD COLUMN `mj_lot_midx` INT(11) NULL DEFAULT NULL COMMENT '로트입고KEY',";
            strSql += " ADD CONSTRAINT `fk_buy_d__mj_lot_midx` FOREIGN KEY (`mj_lot_midx`) REFERENCES `mj_lot_stock` (`midx`) ON UPDATE CASCADE ON DELETE RESTRICT";
            GVar.Db.ExecuteNonQuerySilent(strSql);
            #endregion

            #region ○ 매출출고 상차에 로트번호 등록키 필드 만들기
            // sale_d gets only the lot number text. The link to mj_lot_stock for sales is kept in
            // sale_d_mj_lot, where one sale line can be split across lots.
            strSql = "ALTER TABLE `sale_d` ADD COLUMN `lot_code` VARCHAR(50) NULL DEFAULT NULL COMMENT '로트번호'";
            GVar.Db.ExecuteNonQuerySilent(strSql);
            #endregion

            #region ○ 매출출고 로트번호 매출내역 테이블 만들기
            // The key (midx, seq, pcode, lot_code_seq) lets one sale line carry several lots told
            // apart by lot_code_seq. For example, line midx 10, seq 1, taking 3 units from one lot
            // and 2 from another, needs two rows with different lot_code_seq values. Deleting the
            // sale_d line or the mj_lot_stock row removes these rows.
            strSql = "CREATE TABLE `sale_d_mj_lot` (";
            strSql += " `midx` INT(11) NOT NULL COMMENT '마스터번호',";
            strSql += " `seq` INT(11) NOT NULL COMMENT '디테일순번',";
            strSql += " `pcode` INT(11) NOT NULL COMMENT '상품코드',";
            strSql += " `lot_code_seq` INT(11) NOT NULL DEFAULT '0' COMMENT '로트순번',";
            strSql += " `lot_code`  VARCHAR(50)  NOT NULL COMMENT '로트번호',";
            strSql += " `qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '수량',";
            strSql += " `mj_lot_midx` INT(11) NULL DEFAULT NULL COMMENT '로트입고KEY',";
            strSql += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            strSql += " PRIMARY KEY (`midx`, `seq`, `pcode`, `lot_code_seq`),";
            strSql += " INDEX `fk_sale_d_mj_lot__pcode` (`pcode`),";
            strSql += " INDEX `fk_sale_d_mj_lot__mj_lot_midx` (`mj_lot_midx`),";
            strSql += " CONSTRAINT `fk_sale_d_mj_lot__midx_seq` FOREIGN KEY (`midx`, `seq`) REFERENCES `sale_d` (`midx`, `seq`) ON UPDATE CASCADE ON DELETE CASCADE,";
            strSql += " CONSTRAINT `fk_sale_d_mj_lot__pcode` FOREIGN KEY (`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            strSql += " CONSTRAINT `fk_sale_d_mj_lot__mj_lot_midx` FOREIGN KEY (`mj_lot_midx`) REFERENCES `mj_lot_stock` (`midx`) ON UPDATE CASCADE ON DELETE CASCADE";
            strSql += " )";
            strSql += " COMMENT = '[로트번호]제품 매출내역'";
            strSql += " COLLATE = 'utf8_general_ci'";
            strSql += " ENGINE = INNODB";
            GVar.Db.ExecuteNonQuerySilent(strSql);
            #endregion

            #region ○ 창고이동 로트번호 이동내역 테이블 만들기
            // Stock-move lots hang off stock_move.nidx and have no seq column, so within one move
            // a product's lots are told apart only by lot_code_seq. Deleting the move removes
            // them.
            strSql = "CREATE TABLE `stock_move_mj_lot` (";
            strSql += " `midx` INT(11) NOT NULL COMMENT '재고이동마스터',";
            strSql += " `pcode` INT(11) NOT NULL COMMENT '상품코드',";
            strSql += " `lot_code_seq` INT(11) NOT NULL DEFAULT '0' COMMENT '로트순번',";
            strSql += " `lot_code`  VARCHAR(50)  NOT NULL COMMENT '로트번호',";
            strSql += " `qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '수량',";
            strSql += " `mj_lot_midx` INT(11) NULL DEFAULT NULL COMMENT '로트입고KEY',";
            strSql += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            strSql += " PRIMARY KEY (`midx`, `pcode`, `lot_code_seq`),";
            strSql += " INDEX `fk_stock_move_mj_lot__pcode` (`pcode`),";
            strSql += " INDEX `fk_stock_move_mj_lot__mj_lot_midx` (`mj_lot_midx`),";
            strSql += " CONSTRAINT `fk_stock_move_mj_lot__midx` FOREIGN KEY (`midx`) REFERENCES `stock_move` (`nidx`) ON UPDATE CASCADE ON DELETE CASCADE,";
            strSql += " CONSTRAINT `fk_stock_move_mj_lot__pcode` FOREIGN KEY (`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            strSql += " CONSTRAINT `fk_stock_move_mj_lot__mj_lot_midx` FOREIGN KEY (`mj_lot_midx`) REFERENCES `mj_lot_stock` (`midx`) ON UPDATE CASCADE ON DELETE CASCADE";
            strSql += " )";
            strSql += " COMMENT = '[로트번호]제품 창고이동내역'";
            strSql += " COLLATE = 'utf8_general_ci'";
            strSql += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuerySilent(strSql);
            #endregion

            #region ○ [제조버전 - 로트번호생산 불출내역] 테이블
            // These statements run only when AddonJejoPro is set. Without it, makelist_m gets no
            // lot columns and makelist_d_mj_lot is not created.
            if (GVar.ConfigDB.AddonJejoPro == true)
            {
                #region ■ 생산완료 정보 안에 로트번호 등록키 필드 만들기
                // mj_lot_midx is added here without a foreign key, so on makelist_m it is not tied
                // to mj_lot_stock at the database level.
                strSql = "ALTER TABLE `makelist_m`";
                strSql += " ADD COLUMN `lot_code`  VARCHAR(50)  NOT NULL COMMENT '로트번호',";
                strSql += " ADD COLUMN `mj_lot_midx` INT(11) NULL DEFAULT NULL COMMENT '로트입고KEY'";
                GVar.Db.ExecuteNonQuerySilent(strSql);

                #endregion

                #region ■ 로트번호 생산내역 테이블
                // This table has the same shape as sale_d_mj_lot but hangs off makelist_d, so each
                // production detail line can draw from several lots keyed by lot_code_seq. Rows go
                // away with their makelist_d line or their lot stock row.
                strSql = "CREATE TABLE `makelist_d_mj_lot` (";
                strSql += " `midx` INT(11) NOT NULL COMMENT '마스터번호',";
                strSql += " `seq` INT(11) NOT NULL COMMENT '디테일순번',";
                strSql += " `pcode` INT(11) NOT NULL COMMENT '상품코드',";
                strSql += " `lot_code_seq` INT(11) NOT NULL DEFAULT '0' COMMENT '로트순번',";
                strSql += " `lot_code`  VARCHAR(50)  NOT NULL COMMENT '로트번호',";
                strSql += " `qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '수량',";
                strSql += " `mj_lot_midx` INT(11) NULL DEFAULT NULL COMMENT '로트입고KEY',";
                strSql += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
                strSql += " PRIMARY KEY (`midx`, `seq`, `pcode`, `lot_code_seq`),";
                strSql += " INDEX `fk_makelist_d_mj_lot__pcode` (`pcode`),";
                strSql += " INDEX `fk_makelist_d_mj_lot__mj_lot_midx` (`mj_lot_midx`),";
                strSql += " CONSTRAINT `fk_makelist_d_mj_lot__midx_seq` FOREIGN KEY (`midx`, `seq`) REFERENCES `makelist_d` (`midx`, `seq`) ON UPDATE CASCADE ON DELETE CASCADE,";
                strSql += " CONSTRAINT `fk_makelist_d_mj_lot__pcode` FOREIGN KEY (`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
                strSql += " CONSTRAINT `fk_makelist_d_mj_lot__mj_lot_midx` FOREIGN KEY (`mj_lot_midx`) REFERENCES `mj_lot_stock` (`midx`) ON UPDATE CASCADE ON DELETE CASCADE";
                strSql += " )";
                strSql += " COMMENT = '[로트번호제품] 원재료 불출내역'";
                strSql += " COLLATE = 'utf8_general_ci'";
                strSql += " ENGINE = INNODB";
                GVar.Db.ExecuteNonQuerySilent(strSql);
                #endregion
            }
            #endregion

            // True is returned whether or not the optional production block ran.
            return true;
        }
        #endregion

        #region 상자정보 >  2018-09-20 > 롯데택배 API연동
        /// <summary>
        /// 상자정보 : 2018-09-20 : 롯데택배 API연동
        /// </summary>
        private bool DbUpdate_ObroraDelivery()
        {
            // Adds courier invoice storage and order columns. Only the two invoiceno_det_moto
            // columns are guarded by an existence check; both table creations and the later fare
            // type and box type ALTERs are issued on every run.
            string strSql = string.Empty;

            #region obrora_invoice_key 테이블 생성 [송장대역/롯데정보]
            // Holds per-office courier settings: a six-character customer code, an API key, and an
            // invoice number range from strinvoice to endinvoice stored as DOUBLE. ocode is
            // nullable, and deleting an office removes its rows.
            strSql = "CREATE TABLE `obrora_invoice_key` (";
            strSql += " `code` INT(11) NOT NULL AUTO_INCREMENT COMMENT '고유번호',";
            strSql += " `ocode` INT(11) NULL DEFAULT NULL COMMENT '사업장코드',";
            strSql += " `jobcustcd` VARCHAR(6) NOT NULL DEFAULT '' COMMENT '롯데택배 거래처코드(6자리 택배코드)',";
            strSql += " `api_key` VARCHAR(300) NOT NULL DEFAULT '' COMMENT 'API키',";
            strSql += " `strinvoice` DOUBLE NOT NULL DEFAULT '0' COMMENT '운송장대역시작번호',";
            strSql += " `endinvoice` DOUBLE NOT NULL DEFAULT '0' COMMENT '운송장대역종료번호',";
            strSql += " PRIMARY KEY (`code`),";
            strSql += " INDEX `fk_obrora_invoice_key__ocode` (`ocode`),";
            strSql += " CONSTRAINT `fk_obrora_invoice_key__ocode` FOREIGN KEY (`ocode`) REFERENCES `offices` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
            strSql += " )";
            strSql += " COMMENT = '롯데택배 기본정보 관리'";
            strSql += " COLLATE = 'utf8_general_ci'";
            strSql += " ENGINE = INNODB";
            GVar.Db.ExecuteNonQuerySilent(strSql);
            #endregion

            #region sale_ord_d 테이블에 필드 추가 : invoiceno_det_moto (전표별 송장번호), 송장회수 기능에서만 사용하는 필드
            // 2019-11-19 : 기존 sale_ord_d 테이블에 필드가 없는 경우에만 추가
            string strWhere = "";
            // SHOW COLUMNS ... LIKE returns one row when the column exists and none when it does
            // not. The ALTER therefore runs only on a zero row count, so repeating this step does
            // not add the column twice.
            strWhere = "SHOW COLUMNS FROM sale_ord_d LIKE 'invoiceno_det_moto'";
            if (GVar.Db.GetDataTable(strWhere, true, false).Rows.Count == 0)
            {
                strSql = "ALTER TABLE `sale_ord_d`";
                strSql += " ADD COLUMN `invoiceno_det_moto` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '송장번호'";
                GVar.Db.ExecuteNonQuerySilent(strSql);
            }
            #endregion

            #region buy_ord_d 테이블에 필드 추가 : invoiceno_det_moto (전표별 송장번호), 송장회수 기능에서만 사용하는 필드
            // 2019-11-19 : 기존 buy_ord_d 테이블에 필드가 없는 경우에만 추가
            strWhere = "SHOW COLUMNS FROM buy_ord_d LIKE 'invoiceno_det_moto'";
            // This is the same existence check for buy_ord_d, reusing strWhere.
            if (GVar.Db.GetDataTable(strWhere, true, false).Rows.Count == 0)
            {
                strSql = "ALTER TABLE `buy_ord_d`";
                strSql += " ADD COLUMN `invoiceno_det_moto` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '송장번호'";
                GVar.Db.ExecuteNonQuerySilent(strSql);
            }
            #endregion

            #region obrora_invoice 테이블 생성 [송장회수]
            // Invoice rows are keyed by courier customer code and invoice number, so one invoice
            // number may appear under different customer codes but only once per code. Most
            // columns are NOT NULL with no default, so inserts must supply them. The exceptions
            // are state and sumFare, which default to 0, and the nullable orglInvNo, snperCpno and
            // acperCpno.
            strSql = "CREATE TABLE `obrora_invoice` (";
            strSql += " `jobCustCd` VARCHAR(6) NOT NULL COMMENT '롯데택배 거래처코드(6자리 택배코드)',";
            strSql += " `pickReqYmd` VARCHAR(8) NOT NULL COMMENT '집하요청일',";
            strSql += " `ustRtgSctCd` VARCHAR(2) NOT NULL COMMENT '출고반품구분(01:출고, 02:반품)',";
            strSql += " `ordSct` VARCHAR(1) NOT NULL COMMENT '오더구분(1:일반, 2:교환, 3:AS)',";
            strSql += " `fareSctCd` VARCHAR(2) NOT NULL COMMENT '운임구분분(01:현불,02:착불,03:신용,04:복합)',";
            strSql += " `ordNo` VARCHAR(50) NOT NULL COMMENT '주문번호',";
            strSql += " `invNo` VARCHAR(12) NOT NULL COMMENT '운송장번호',";
            strSql += " `orglInvNo` VARCHAR(12) NULL DEFAULT NULL COMMENT '원송장번호',";
            strSql += " `state` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '전송상태(0:미전송, 1:전송)',";
            strSql += " `snperNm` VARCHAR(100) NOT NULL COMMENT '송하인명',";
            strSql += " `snperTel` VARCHAR(14) NOT NULL COMMENT '송하인전화번호',";
            strSql += " `snperCpno` VARCHAR(14) NULL DEFAULT NULL COMMENT '송하인휴대전화번호',";
            strSql += " `snperZipcd` VARCHAR(6) NOT NULL COMMENT '송하인우편번호',";
            strSql += " `snperAdr` VARCHAR(600) NOT NULL COMMENT '송하인주소(기본주소+상세주소)',";
            strSql += " `acperNm` VARCHAR(100) NOT NULL COMMENT '수하인명',";
            strSql += " `acperTel` VARCHAR(14) NOT NULL COMMENT '수하인전화번호',";
            strSql += " `acperCpno` VARCHAR(14) NULL DEFAULT NULL COMMENT '수하인휴대전화번호',";
            strSql += " `acperZipcd` VARCHAR(6) NOT NULL COMMENT '수하인우편번호',";
            strSql += " `acperAdr` VARCHAR(600) NOT NULL COMMENT '수하인주소(기본주소+상세주소)',";
            strSql += " `boxTypCd` VARCHAR(1) NOT NULL COMMENT '박스크기(A,B,C,D,E,F)',";
            strSql += " `sumFare` DOUBLE NOT NULL DEFAULT '0' COMMENT '현/착불 기본운임 ex(2500)-현/착불 시사용',";
            strSql += " `dlvMsgCont` VARCHAR(200) NOT NULL COMMENT '배달메세지내용',";
            strSql += " `cusMsgCont` VARCHAR(200) NOT NULL COMMENT '고객메세지내용',";
            strSql += " `city_gun_gu` VARCHAR(100) NOT NULL COMMENT '시군구',";
            strSql += " `dong` VARCHAR(100) NOT NULL COMMENT '읍면동',";
            strSql += " `area_no` VARCHAR(5) NOT NULL COMMENT '정제된 5자리 우편번호',";
            strSql += " `zip_no` VARCHAR(6) NOT NULL COMMENT '정제된 6자리 우편번호',";
            strSql += " `ship_fare` VARCHAR(15) NOT NULL COMMENT '도선료',";
            strSql += " `air_fare` VARCHAR(15) NOT NULL COMMENT '항공료',";
            strSql += " `tml_cd` VARCHAR(50) NOT NULL COMMENT '노선구분',";
            strSql += " `tml_nm` VARCHAR(50) NOT NULL COMMENT '분류코드',";
            strSql += " `filt_cd` VARCHAR(50) NOT NULL COMMENT '도착지 코드',";
            strSql += " `brnshp_nm` VARCHAR(100) NOT NULL COMMENT '주소지 집배달 대리점명',";
            strSql += " `bld_annm` VARCHAR(200) NOT NULL COMMENT '주소지 건물별칭',";
            strSql += " `emp_nm` VARCHAR(100) NOT NULL COMMENT '주소지 집배송사원명',";
            strSql += " `lgtd` VARCHAR(20) NOT NULL COMMENT '주소지 경도',";
            strSql += " `lttd` VARCHAR(20) NOT NULL COMMENT '주소지 위도',";
            strSql += " `dlv_msg` VARCHAR(600) NOT NULL COMMENT '배달가능여부메세지(값이 있을때는 배달불가)',";
            strSql += " `bdpkSctCd` VARCHAR(1) NOT NULL COMMENT '합포장여부(Y/N)',";
            strSql += " `bdpkKey` VARCHAR(200) NOT NULL COMMENT '합포장KEY',";
            strSql += " `bdpkRpnSeq` VARCHAR(6) NOT NULL COMMENT '합포장순번',";
            strSql += " PRIMARY KEY (`jobCustCd`, `invNo`)";
            strSql += " )";
            strSql += " COMMENT = '롯데택배 송장번호'";
            strSql += " COLLATE = 'utf8_general_ci'";
            strSql += " ENGINE = INNODB";
            GVar.Db.ExecuteNonQuerySilent(strSql);
            #endregion

            #region sale_ord_d 테이블에 필드 추가 : invoiceno_fareSctCd(운임구분-롯데택배에서 받아옴 - 현재 '신용' 기본설정)
            // Order lines that do not give these values get '03' as the fare type and 'A' as the
            // box type, and existing rows receive the same values when the columns are added.
            strSql = "ALTER TABLE `sale_ord_d`";
            strSql += " ADD COLUMN `invoiceno_fareSctCd` VARCHAR(2) NOT NULL DEFAULT '03' COMMENT '롯데택배 운임구분[01:현불, 02:착불, 03:신용]',";
            strSql += " ADD COLUMN `invoiceno_oxTypCd` VARCHAR(1) NOT NULL DEFAULT 'A' COMMENT '택배 박스타입[A~F]'";
            GVar.Db.ExecuteNonQuerySilent(strSql);
            #endregion

            #region buy_ord_d 테이블에 필드 추가 : invoiceno_fareSctCd(운임구분-롯데택배에서 받아옴 - 현재 '신용' 기본설정)
            // Adds the same two columns with the same defaults to buy_ord_d, so sale and purchase
            // order lines carry matching courier fields.
            strSql = "ALTER TABLE `buy_ord_d`";
            strSql += " ADD COLUMN `invoiceno_fareSctCd` VARCHAR(2) NOT NULL DEFAULT '03' COMMENT '롯데택배 운임구분[01:현불, 02:착불, 03:신용]',";
            strSql += " ADD COLUMN `invoiceno_oxTypCd` VARCHAR(1) NOT NULL DEFAULT 'A' COMMENT '택배 박스타입[A~F]'";
            GVar.Db.ExecuteNonQuerySilent(strSql);
            #endregion

            // True is returned without any check of the courier statements' outcome.
            return true;
        }
        #endregion
    }
}
