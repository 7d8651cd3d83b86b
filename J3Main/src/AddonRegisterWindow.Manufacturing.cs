/*
 * Builds the database schema, seed rows and permission entries that the manufacturing screens
 * depend on, by sending a fixed sequence of MySQL statements through GVar.Db one call at a time.
 * Order matters throughout: a table named by a foreign key is created first, and seeded first
 * where a column default points at it. Three flags on GVar.ConfigDB add WMS rack columns,
 * expiration-date tracking and lot tracking. A final section registers screen codes under
 * authority category 91 and copies full rights to the existing permission groups. No state is kept
 * beyond the local query string.
 */
using System.Windows;
using System.Windows.Threading;
using System.Windows.Controls;

using MjLib;
using MjLib.DB;
using FluentFTP;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// AddonRegisterWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class AddonRegisterWindow : System.Windows.Window
    {
    
        #region UPDATE_NUM:13   Update_DB__생산 사용 위한 테이블, 권한 등록. 
        /// <summary>
        /// Runs every statement in the order written. Each CREATE TABLE and ALTER TABLE is
        /// committed implicitly by MySQL, so tables made before a later statement stops remain in
        /// place. The plain INSERTs into code_dict_category, authority_category and most of
        /// authority_item have no existence check, and the CREATE TABLEs have no IF NOT EXISTS. A
        /// second run against an already upgraded schema would therefore meet tables and rows that
        /// already exist.
        /// </summary>
        public bool DbUpdate_JejoManage()
        {
            // One string is reused for every statement. Each block either assigns a new string
            // outright or clears it to empty before appending its pieces, so no text carries over
            // from the previous statement.
            string sQuery = string.Empty;

            #region 'BOM 타입' 컬럼 추가(CAT:28)
            // Category 28 has to exist before its three code_dictionary rows. Codes 0, 1 and 2
            // match the bomtype values used by bomlist, bomlist_yeo, the two link tables,
            // makeord_d and makelist_m, whose column comments map 0 to bomlist, 1 to setlist and 2
            // to boxlist.
            sQuery = "INSERT INTO `code_dict_category` (`code`, `name`) VALUES (28, 'BOM타입')";
            GVar.Db.ExecuteNonQuery(sQuery);

            sQuery = "INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES (28, 0, 'BOM')";
            GVar.Db.ExecuteNonQuery(sQuery);
            // The three dictionary rows differ only in code and name. Reordering them has no
            // effect, but each must come after the category insert above if
            // code_dictionary.cate_code is constrained to code_dict_category.
            sQuery = "INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES (28, 1, 'SET')";
            GVar.Db.ExecuteNonQuery(sQuery);
            sQuery = "INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES (28, 2, 'BOX')";
            GVar.Db.ExecuteNonQuery(sQuery);
            #endregion

            #region '상품구분' 컬럼 추가
            // product_type lists the product classifications. Its code is supplied by the caller
            // rather than generated, which is what lets the seed rows below fix codes 0 to 4 that
            // product_m.prod_type can refer to.
            sQuery = "";
            sQuery += "CREATE TABLE `product_type` (";
            sQuery += " `code` INT(11) NOT NULL COMMENT '코드',";
            sQuery += " `name` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '구분명',";
            sQuery += " `remarks` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '비고',";
            sQuery += " `img` VARCHAR(250) NOT NULL DEFAULT '' COMMENT '이미지(사용안할수도 있음)',";
            // halfprod_yn is a numeric flag defaulting to 0, and sort controls display order with
            // a default of 0. Neither is set by the seed rows below, so all five classifications
            // start unflagged and share sort value 0.
            sQuery += " `halfprod_yn` TINYINT(4) NOT NULL DEFAULT 0 COMMENT '반제품여부',";
            sQuery += " `sort` smallint NOT NULL DEFAULT 0 COMMENT '정렬순서',";
            // data_created is a DATETIME with no default, so every insert must pass a value, which
            // is why each seed row supplies NOW(). data_updated is a TIMESTAMP that MySQL fills on
            // insert and refreshes on every update, so writers do not need to set it.
            sQuery += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            sQuery += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            sQuery += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            sQuery += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            sQuery += " PRIMARY KEY(`code`)";
            sQuery += " )";
            sQuery += " COMMENT = '상품구분'";
            // MySQL's utf8 charset stores at most three bytes per character. That is enough for
            // the Korean names and column comments used here, but not for four-byte characters.
            sQuery += " CHARSET = utf8";
            // InnoDB is needed for the foreign keys declared throughout this method to be
            // enforced. Every table created here names it, in mixed letter case, which MySQL
            // treats the same.
            sQuery += " ENGINE = INNODB";
            GVar.Db.ExecuteNonQuery(sQuery);

            // Code 0 '(미지정)' must exist before the ALTER on product_m adds its foreign key.
            // Existing product_m rows receive prod_type 0 from the new column default, and with
            // foreign key checks on, the constraint can only be added when every such value has a
            // parent row.
            sQuery = "INSERT INTO `product_type` (`code`, `name`, `remarks`, `img`, `data_created`, `data_creator`, `data_updated`, `data_updater`) VALUES(0, '(미지정)', '', '', NOW(), 0, NOW(), 0)";
            GVar.Db.ExecuteNonQuery(sQuery);
            sQuery = "INSERT INTO `product_type` (`code`, `name`, `remarks`, `img`, `data_created`, `data_creator`, `data_updated`, `data_updater`) VALUES(1, '원재료', '', '', NOW(), 0, NOW(), 0)";
            GVar.Db.ExecuteNonQuery(sQuery);
            sQuery = "INSERT INTO `product_type` (`code`, `name`, `remarks`, `img`, `data_created`, `data_creator`, `data_updated`, `data_updater`) VALUES(2, '부재료', '', '', NOW(), 0, NOW(), 0)";
            GVar.Db.ExecuteNonQuery(sQuery);
            // Codes 1 to 4 complete the list. The row named 반제품 is stored with halfprod_yn 0 like
            // the others, because none of the five inserts names that column.
            sQuery = "INSERT INTO `product_type` (`code`, `name`, `remarks`, `img`, `data_created`, `data_creator`, `data_updated`, `data_updater`) VALUES(3, '반제품', '', '', NOW(), 0, NOW(), 0)";
            GVar.Db.ExecuteNonQuery(sQuery);
            sQuery = "INSERT INTO `product_type` (`code`, `name`, `remarks`, `img`, `data_created`, `data_creator`, `data_updated`, `data_updater`) VALUES(4, '완제품', '', '', NOW(), 0, NOW(), 0)";
            GVar.Db.ExecuteNonQuery(sQuery);
            #endregion

            // Adds two separate classifications to product_m. ptype is a plain TINYINT whose
            // comment lists 0, 1 and 2 and has no foreign key; prod_type is tied to product_type.
            // Because of RESTRICT, a product_type row cannot be deleted while a product uses its
            // code, and ON UPDATE CASCADE rewrites product_m when a type code changes.
            sQuery = "";
            sQuery += "ALTER TABLE `product_m`";
            sQuery += " ADD COLUMN `ptype` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '제조상품구분(0:완제품,1:반제품,2:원재료)',";
            sQuery += " ADD COLUMN `prod_type` INT(11) NOT NULL DEFAULT '0' COMMENT '제조상품타입',";
            // The index and the constraint share the name fk_product_m__prod_type. MySQL keeps
            // index and constraint names in separate namespaces, and InnoDB uses this index for
            // the constraint's lookups.
            sQuery += " ADD INDEX `fk_product_m__prod_type` (`prod_type`),";
            sQuery += " ADD CONSTRAINT `fk_product_m__prod_type` FOREIGN KEY(`prod_type`) REFERENCES `product_type` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT";
            GVar.Db.ExecuteNonQuery(sQuery);

            // mft_process_m is the process category list that the BOM, work order and job path
            // tables refer to through mft_code. Because its code is generated, the first seeded
            // row decides which code the DEFAULT '1' on those columns points at.
            sQuery = "";
            sQuery += "CREATE TABLE `mft_process_m` (";
            sQuery += " `code` INT(11) NOT NULL AUTO_INCREMENT COMMENT '코드',";
            sQuery += " `name` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '공정카테고리명',";
            sQuery += " `remarks` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '비고',";
            // hidden defaults to 0. It is only a flag column, so a hidden category still satisfies
            // foreign keys that point at it.
            sQuery += " `hidden` TINYINT(1) NOT NULL DEFAULT '0' COMMENT '숨김여부',";
            sQuery += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            sQuery += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            sQuery += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            sQuery += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            sQuery += " PRIMARY KEY(`code`)";
            sQuery += " )";
            sQuery += " COMMENT = '생산공정카테고리'";
            sQuery += " CHARSET = utf8";
            sQuery += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuery(sQuery);

            // With MySQL's default auto-increment settings, the first row of a new table gets code
            // 1. This '조립공정' row therefore becomes the code that mft_code defaults to in bomlist,
            // bomlist_yeo, makeord_d and both link tables. It must be inserted before any of those
            // tables stores a row relying on that default.
            sQuery = "INSERT INTO `mft_process_m` (`name`, `remarks`, `hidden`, `data_created`, `data_creator`, `data_updated`, `data_updater`) VALUES ('조립공정', '기본값', 0, NOW(), 0, NOW(), 0)";
            GVar.Db.ExecuteNonQuery(sQuery);


            // bomlist_seq names the alternative sets of the forward BOM, with code supplied by the
            // caller. Its code 0 seed is inserted much further down, just before the link tables.
            // bomlist.seq defaults to 0, so that seed has to be present before any forward BOM
            // line is stored without an explicit seq.
            sQuery = "CREATE TABLE `bomlist_seq` (";
            sQuery += " `code` INT(11) NOT NULL COMMENT '코드',";
            sQuery += " `name` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '셋팅명',";
            sQuery += " `remarks` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '비고',";
            sQuery += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            sQuery += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            sQuery += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            sQuery += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            sQuery += " PRIMARY KEY(`code`)";
            sQuery += " )";
            sQuery += " COMMENT = '정BOM 다중셋팅기본테이블'";
            sQuery += " CHARSET = utf8";
            sQuery += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuery(sQuery);

            sQuery = "";
            // bomlist stores forward BOM lines, with pcode and pscode both pointing into product_m
            // and qty as a DOUBLE, so fractional amounts fit. The key (bomtype, pcode, pscode,
            // seq) lets the same pair repeat across BOM types and across sets. For example,
            // products 100 and 200 may be paired at qty 2 in set 0 and at qty 3 in set 1, but not
            // twice in set 0 of the same type.
            sQuery += "CREATE TABLE `bomlist` (";
            sQuery += " `bomtype` TINYINT(4) NOT NULL DEFAULT '0' COMMENT 'bomtype(0:bomlist, 1:setlist, 2:boxlist)',";
            sQuery += " `pcode` INT(11) NOT NULL COMMENT '상품코드',";
            sQuery += " `pscode` INT(11) NOT NULL COMMENT '상품코드',";
            sQuery += " `qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '수량',";
            sQuery += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            sQuery += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            sQuery += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            sQuery += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            // seq links each line to a set in bomlist_seq. mft_code defaults to 1, the process
            // category seeded above, and the column comment treats any other value as a machining
            // process.
            sQuery += " `seq` INT(11) NOT NULL DEFAULT '0' COMMENT '다중BOM코드',";
            // A NULL ord_ccode means the line has no outsourcing customer. Foreign keys skip NULL
            // values, so only non-NULL values need a matching customers row.
            sQuery += " `ord_ccode` INT(11) NULL DEFAULT NULL COMMENT '외주처',";
            sQuery += " `mft_code` INT(11) NOT NULL DEFAULT '1' COMMENT '1:조립공정, 그외 가공공정',";
            sQuery += " PRIMARY KEY(`bomtype`, `pcode`, `pscode`, `seq`),";
            sQuery += " INDEX `fk_bomlist__pcode` (`pcode`),";
            sQuery += " INDEX `fk_bomlist__pscode` (`pscode`),";
            sQuery += " INDEX `fk_bomlist__seq` (`seq`),";
            sQuery += " INDEX `fk_bomlist__ccode` (`ord_ccode`),";
            sQuery += " INDEX `fk_bomlist__mft_code` (`mft_code`),";
            sQuery += " CONSTRAINT `fk_bomlist__ccode` FOREIGN KEY(`ord_ccode`) REFERENCES `customers` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            sQuery += " CONSTRAINT `fk_bomlist__mft_code` FOREIGN KEY(`mft_code`) REFERENCES `mft_process_m` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            // ON DELETE CASCADE on both product columns means deleting a product removes every
            // bomlist line that names it on either side. A customer, process category or set in
            // bomlist_seq, by contrast, cannot be deleted while any line refers to it.
            sQuery += " CONSTRAINT `fk_bomlist__pcode` FOREIGN KEY(`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,";
            sQuery += " CONSTRAINT `fk_bomlist__pscode` FOREIGN KEY(`pscode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,";
            sQuery += " CONSTRAINT `fk_bomlist__seq` FOREIGN KEY(`seq`) REFERENCES `bomlist_seq` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT";
            sQuery += " )";
            sQuery += " COMMENT = 'BOM리스트'";
            sQuery += " CHARSET = utf8";
            sQuery += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuery(sQuery);

            // The reverse BOM repeats the forward layout in its own tables, so forward and reverse
            // sets are numbered independently. Here the code 0 seed follows immediately after the
            // table is created.
            sQuery = "CREATE TABLE `bomlist_yeo_seq` (";
            sQuery += " `code` INT(11) NOT NULL COMMENT '코드',";
            sQuery += " `name` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '셋팅명',";
            sQuery += " `remarks` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '비고',";
            sQuery += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            sQuery += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            sQuery += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            sQuery += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            sQuery += " PRIMARY KEY(`code`)";
            sQuery += " )";
            sQuery += " COMMENT = '역BOM 다중셋팅기본테이블'";
            sQuery += " CHARSET = utf8";
            sQuery += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuery(sQuery);

            sQuery = "INSERT INTO `bomlist_yeo_seq` (`code`, `name`, `remarks`, `data_created`, `data_creator`, `data_updated`, `data_updater`) VALUES(0, '(미지정)', '', NOW(), 0, NOW(), 0)";
            GVar.Db.ExecuteNonQuery(sQuery);

            // Category 29 and its codes 0 and 1 are written with quoted values. If those columns
            // are numeric, MySQL converts '29', '0' and '1' to numbers, so these rows end up
            // stored the same way as the unquoted category 28 rows above.
            sQuery = "INSERT INTO `code_dict_category` (`code`, `name`) VALUES('29', '생산구분')";
            GVar.Db.ExecuteNonQuery(sQuery);
            sQuery = "INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES('29', '0', '일반')";
            GVar.Db.ExecuteNonQuery(sQuery);
            sQuery = "INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES('29', '1', '외주')";
            GVar.Db.ExecuteNonQuery(sQuery);

            sQuery = "";
            // Same columns, key and delete rules as bomlist, except that seq references
            // bomlist_yeo_seq. A reverse set therefore cannot be attached to a forward set that
            // happens to share its number.
            sQuery += "CREATE TABLE `bomlist_yeo` (";
            sQuery += " `bomtype` TINYINT(4) NOT NULL DEFAULT '0' COMMENT 'bomtype(0:bomlist, 1:setlist, 2:boxlist)',";
            sQuery += " `pcode` INT(11) NOT NULL COMMENT '상품코드',";
            sQuery += " `pscode` INT(11) NOT NULL COMMENT '상품코드',";
            sQuery += " `qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '수량',";
            sQuery += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            sQuery += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            sQuery += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            sQuery += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            sQuery += " `seq` INT(11) NOT NULL DEFAULT '0' COMMENT '다중BOM코드',";
            sQuery += " `ord_ccode` INT(11) NULL DEFAULT NULL COMMENT '외주처',";
            sQuery += " `mft_code` INT(11) NOT NULL DEFAULT '1' COMMENT '1:조립공정, 그외 가공공정',";
            sQuery += " PRIMARY KEY(`bomtype`, `pcode`, `pscode`, `seq`),";
            sQuery += " INDEX `fk_bomlist_yeo__pcode` (`pcode`),";
            sQuery += " INDEX `fk_bomlist_yeo__pscode` (`pscode`),";
            sQuery += " INDEX `fk_bomlist_yeo__seq` (`seq`),";
            sQuery += " INDEX `fk_bomlist_yeo__ccode` (`ord_ccode`),";
            sQuery += " INDEX `fk_bomlist_yeo__mft_code` (`mft_code`),";
            sQuery += " CONSTRAINT `fk_bomlist_yeo__ccode` FOREIGN KEY(`ord_ccode`) REFERENCES `customers` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            sQuery += " CONSTRAINT `fk_bomlist_yeo__mft_code` FOREIGN KEY(`mft_code`) REFERENCES `mft_process_m` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            sQuery += " CONSTRAINT `fk_bomlist_yeo__pcode` FOREIGN KEY(`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,";
            sQuery += " CONSTRAINT `fk_bomlist_yeo__pscode` FOREIGN KEY(`pscode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,";
            sQuery += " CONSTRAINT `fk_bomlist_yeo__seq` FOREIGN KEY(`seq`) REFERENCES `bomlist_yeo_seq` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT";
            sQuery += " )";
            sQuery += " COMMENT = 'BOM리스트(역)'";
            sQuery += " CHARSET = utf8";
            sQuery += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuery(sQuery);

            sQuery = "";
            // Individual processes inside a category. The key (mft_code, code) makes code unique
            // only within its category, so categories 1 and 2 can each have a process with code 1.
            // code is not generated, and an insert that omits it gets 0. A category cannot be
            // deleted while processes remain under it.
            sQuery += "CREATE TABLE `mft_process_d` (";
            sQuery += " `mft_code` INT(11) NOT NULL COMMENT '공정 카테고리 코드',";
            sQuery += " `code` INT(11) NOT NULL DEFAULT '0' COMMENT '코드',";
            sQuery += " `name` VARCHAR(100) NOT NULL COMMENT '공정명',";
            sQuery += " `remarks` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '비고',";
            sQuery += " `hidden` TINYINT(1) NOT NULL DEFAULT '0' COMMENT '숨김여부',";
            sQuery += " `out_yn` TINYINT(1) NOT NULL DEFAULT '0' COMMENT '외주처리여부(0:일반, 1:외주)',";
            sQuery += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            sQuery += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            sQuery += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            sQuery += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            sQuery += " PRIMARY KEY(`mft_code`, `code`),";
            sQuery += " CONSTRAINT `fk_mft_process_d__mft_code` FOREIGN KEY(`mft_code`) REFERENCES `mft_process_m` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT";
            sQuery += " )";
            sQuery += " COMMENT = '생산공정코드'";
            sQuery += " CHARSET = utf8";
            sQuery += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuery(sQuery);

            #region '작업지시서'
            // Work order header. midx is generated and becomes the first half of every makeord_d
            // key. makemode separates forward from reverse production and maketype normal from
            // outsourced work; both are indexed for filtering. ord_code is a nullable plain
            // integer with no foreign key, so the schema does not check it.
            sQuery = "";
            sQuery += "CREATE TABLE `makeord_m` (";
            sQuery += " `midx` INT(11) NOT NULL AUTO_INCREMENT COMMENT '마스터번호',";
            sQuery += " `dealdate` DATE NOT NULL COMMENT '지시일자',";
            sQuery += " `dlvdate` DATE NOT NULL COMMENT '납기일자',";
            sQuery += " `ccode` INT(11) NULL DEFAULT NULL COMMENT '업체코드',";
            // ocode defaults to 1 and is a foreign key to offices. An insert that omits ocode
            // therefore only passes if offices holds a row with code 1; the same applies to every
            // other ocode or scode default of 1 in this method.
            sQuery += " `ocode` INT(11) NOT NULL DEFAULT '1' COMMENT '사업장코드',";
            sQuery += " `remarks` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '비고',";
            sQuery += " `makemode` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '생산구분(0:정생산, 1:역생산)',";
            sQuery += " `maketype` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '외주생산구분(0:일반생산, 1:외주생산)',";
            sQuery += " `ord_code` INT(11) NULL DEFAULT NULL COMMENT '주문번호',";
            sQuery += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            sQuery += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            sQuery += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            sQuery += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            sQuery += " PRIMARY KEY(`midx`),";
            sQuery += " INDEX `idx_makeord_m__dealdate` (`dealdate`),";
            sQuery += " INDEX `idx_makeord_m__makemode` (`makemode`),";
            sQuery += " INDEX `fk_makeord_m__ccode` (`ccode`),";
            sQuery += " INDEX `fk_makeord_m__ocode` (`ocode`),";
            sQuery += " INDEX `idx_makeord_m__maketype` (`maketype`),";
            sQuery += " CONSTRAINT `fk_makeord_m__ccode` FOREIGN KEY(`ccode`) REFERENCES `customers` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            sQuery += " CONSTRAINT `fk_makeord_m__ocode` FOREIGN KEY(`ocode`) REFERENCES `offices` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT";
            sQuery += " )";
            sQuery += " COMMENT = '작업지시서 마스트'";
            sQuery += " CHARSET = utf8";
            sQuery += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuery(sQuery);

            // Production lines. code is AUTO_INCREMENT, yet the seed below passes code 1
            // explicitly, so the '(미지정)' line holds code 1 whatever the auto-increment settings
            // are. makeord_d.line_code and makelist_m.line_code both default to 1 and depend on
            // that row.
            sQuery = " CREATE TABLE `makeline_m` (";
            sQuery += " `code` INT(11) NOT NULL AUTO_INCREMENT COMMENT '라인코드',";
            sQuery += " `ocode` INT(11) NOT NULL DEFAULT '1' COMMENT '사업장코드',";
            sQuery += " `name` VARCHAR(100) NOT NULL COMMENT '라인명',";
            sQuery += " `sname` VARCHAR(100) NOT NULL COMMENT '라인명_약칭',";
            sQuery += " `hidden` TINYINT(1) NOT NULL DEFAULT '0' COMMENT '자료종결',";
            sQuery += " `remarks` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '비고',";
            sQuery += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            sQuery += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            sQuery += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            sQuery += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            sQuery += " PRIMARY KEY(`code`)";
            sQuery += " )";
            sQuery += " COMMENT = '생산라인'";
            sQuery += " CHARSET = utf8";
            sQuery += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuery(sQuery);
            // This seed is sent through ExecuteNonQuerySilent, the variant also used for the
            // config-dependent statements further down. ocode is omitted and takes its default of
            // 1; makeline_m has no foreign key on ocode.
            GVar.Db.ExecuteNonQuerySilent("INSERT INTO makeline_m(code, name, sname, data_created, data_creator, data_updated, data_updater) VALUES (1, '(미지정)', '(미지정)', NOW(), 0, NOW(), 0)");

            sQuery = "";
            // Work order lines, keyed by (midx, seq) under a makeord_m header; deleting the header
            // removes its lines. Each line carries its own product, warehouse, process category,
            // production line, BOM type and BOM set, so one order can mix products and routes.
            // Unlike the BOM tables, pcode here is RESTRICT, so a product with work order lines
            // cannot be deleted.
            sQuery += "CREATE TABLE `makeord_d` (";
            sQuery += " `midx` INT(11) NOT NULL COMMENT '마스터번호',";
            sQuery += " `seq` INT(11) NOT NULL DEFAULT '0' COMMENT '순번',";
            sQuery += " `scode` INT(11) NOT NULL DEFAULT '1' COMMENT '창고코드',";
            sQuery += " `pcode` INT(11) NOT NULL COMMENT '상품코드',";
            sQuery += " `ord_ccode` INT(11) NULL DEFAULT NULL COMMENT '외주처',";
            sQuery += " `qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '지시수량',";
            sQuery += " `makeqty` DOUBLE NOT NULL DEFAULT '0' COMMENT '생산수량',";
            sQuery += " `remarks` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '비고',";
            sQuery += " `mft_code` INT(11) NOT NULL DEFAULT '1' COMMENT '1:조립공정, 그외 가공공정',";
            sQuery += " `line_code` INT(11) NOT NULL DEFAULT '1' COMMENT '라인코드',";
            sQuery += " `bomtype` TINYINT(4) NOT NULL DEFAULT '0' COMMENT 'bomtype(0:bomlist, 1:setlist, 2:boxlist)',";
            // bomtype_seq and bundlenum have no foreign keys. bundlenum is text whose default is
            // the string '0', so comparisons against it are string comparisons.
            sQuery += " `bomtype_seq` INT(11) NOT NULL DEFAULT '0' COMMENT '다중BOM순번',";
            sQuery += " `bundlenum` VARCHAR(20) NOT NULL DEFAULT '0' COMMENT '작업지시 묶음번호',";
            sQuery += " `maketype` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '작지구분(0:일반, 1:외주)',";
            sQuery += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            sQuery += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            sQuery += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            sQuery += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            sQuery += " PRIMARY KEY(`midx`, `seq`),";
            sQuery += " INDEX `fk_makeord_d__pcode` (`pcode`),";
            sQuery += " INDEX `fk_makeord_d__scode` (`scode`),";
            sQuery += " INDEX `fk_makeord_d__mft_code` (`mft_code`),";
            sQuery += " INDEX `fk_makeord_d__line_code` (`line_code`),";
            sQuery += " INDEX `fk_makeord_d__ord_ccode` (`ord_ccode`),";
            sQuery += " INDEX `idx_makeord_d__bomtype` (`bomtype`),";
            sQuery += " CONSTRAINT `fk_makeord_d__mft_code` FOREIGN KEY(`mft_code`) REFERENCES `mft_process_m` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            sQuery += " CONSTRAINT `fk_makeord_d__line_code` FOREIGN KEY(`line_code`) REFERENCES `makeline_m` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            sQuery += " CONSTRAINT `fk_makeord_d__midx` FOREIGN KEY(`midx`) REFERENCES `makeord_m` (`midx`) ON UPDATE CASCADE ON DELETE CASCADE,";
            sQuery += " CONSTRAINT `fk_makeord_d__ord_ccode` FOREIGN KEY(`ord_ccode`) REFERENCES `customers` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            sQuery += " CONSTRAINT `fk_makeord_d__pcode` FOREIGN KEY(`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            sQuery += " CONSTRAINT `fk_makeord_d__scode` FOREIGN KEY(`scode`) REFERENCES `storehouses` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT";
            sQuery += " )";
            sQuery += " COMMENT = '작업지시서 디테일'";
            sQuery += " CHARSET = utf8";
            sQuery += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuery(sQuery);

            sQuery = "";
            // Materials for each work order line. (midx, seq) must match an existing makeord_d
            // row, and wseq numbers the materials within that line. The two-column foreign key
            // relies on makeord_d's primary key, which starts with the same two columns, so
            // makeord_d must already exist here. Deleting a line deletes its materials.
            sQuery += "CREATE TABLE `makeord_w` (";
            sQuery += " `midx` INT(11) NOT NULL COMMENT '마스터번호',";
            sQuery += " `seq` INT(11) NOT NULL COMMENT '디테일순번',";
            sQuery += " `wseq` INT(11) NOT NULL DEFAULT '0' COMMENT '순번',";
            sQuery += " `pcode` INT(11) NOT NULL COMMENT '원재료 상품코드',";
            sQuery += " `ocode` INT(11) NOT NULL DEFAULT '1' COMMENT '사업장코드',";
            sQuery += " `scode` INT(11) NOT NULL DEFAULT '1' COMMENT '창고코드',";
            // qty and unitqty are stored side by side with no constraint linking them, so the
            // schema does not keep them consistent when one changes.
            sQuery += " `qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '재료총수량',";
            sQuery += " `unitqty` DOUBLE NOT NULL DEFAULT '0' COMMENT '단위수량',";
            sQuery += " `remarks` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '비고',";
            sQuery += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            sQuery += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            sQuery += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            sQuery += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            sQuery += " PRIMARY KEY(`midx`, `seq`, `wseq`),";
            sQuery += " INDEX `fk_makeord_w__pcode` (`pcode`),";
            sQuery += " INDEX `fk_makeord_w__scode` (`scode`),";
            sQuery += " INDEX `fk_makeord_w__ocode` (`ocode`),";
            sQuery += " CONSTRAINT `fk_makeord_w__midx_seq` FOREIGN KEY(`midx`, `seq`) REFERENCES `makeord_d` (`midx`, `seq`) ON UPDATE CASCADE ON DELETE CASCADE,";
            sQuery += " CONSTRAINT `fk_makeord_w__ocode` FOREIGN KEY(`ocode`) REFERENCES `offices` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            sQuery += " CONSTRAINT `fk_makeord_w__pcode` FOREIGN KEY(`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            sQuery += " CONSTRAINT `fk_makeord_w__scode` FOREIGN KEY(`scode`) REFERENCES `storehouses` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT";
            sQuery += " )";
            sQuery += " COMMENT = '작업지시서 원재료'";
            sQuery += " CHARSET = utf8";
            sQuery += " ENGINE = INNODB";
            GVar.Db.ExecuteNonQuery(sQuery);
            #endregion

            #region '생산설계도면'
            // Drawing categories, with codes chosen by the caller. The code 0 seed below is what
            // makemap_m.makemap_cate_code falls back to, because that column defaults to 0 and is
            // a foreign key.
            sQuery = "";
            sQuery += "CREATE TABLE `makemap_category` (";
            sQuery += " `code` INT(11) NOT NULL COMMENT '코드',";
            sQuery += " `name` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '분류명',";
            sQuery += " `remarks` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '비고',";
            sQuery += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            sQuery += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            sQuery += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            sQuery += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            sQuery += " PRIMARY KEY(`code`)";
            sQuery += " )";
            sQuery += " COMMENT = '생산설계도면분류'";
            sQuery += " CHARSET = utf8";
            sQuery += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuery(sQuery);
            sQuery = "INSERT INTO `makemap_category` (`code`, `name`, `remarks`, `data_created`, `data_creator`, `data_updated`, `data_updater`) VALUES(0, '(미지정)', '', NOW(), 0, NOW(), 0)";
            GVar.Db.ExecuteNonQuery(sQuery);

            sQuery = "";
            // Drawing entries. code is generated, the category cannot be deleted while drawings
            // use it, and pic is a 250-character text column, so only a string is stored, not
            // image data.
            sQuery += "CREATE TABLE `makemap_m` (";
            sQuery += " `code` INT(11) NOT NULL AUTO_INCREMENT COMMENT '고유번호',";
            sQuery += " `makemap_cate_code` INT(11) NOT NULL DEFAULT '0' COMMENT '도면분류코드',";
            sQuery += " `name` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '도면명',";
            sQuery += " `pic` VARCHAR(250) NOT NULL DEFAULT '' COMMENT '도면이미지',";
            sQuery += " `remarks` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '비고',";
            sQuery += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            sQuery += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            sQuery += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            sQuery += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            sQuery += " PRIMARY KEY(`code`),";
            sQuery += " INDEX `fk_makemap_m__makemap_cate_code` (`makemap_cate_code`),";
            sQuery += " CONSTRAINT `fk_makemap_m__makemap_cate_code` FOREIGN KEY(`makemap_cate_code`) REFERENCES `makemap_category` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT";
            sQuery += " )";
            sQuery += " COMMENT = '생산설계도면정보마스터'";
            sQuery += " CHARSET = utf8";
            sQuery += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuery(sQuery);
            #endregion

            sQuery = "";
            // Job path header for one product within one process category and one production mode.
            // No unique key covers (makemode, mft_code, pcode), so several headers for the same
            // product can exist side by side. Products and categories referenced here cannot be
            // deleted.
            sQuery += "CREATE TABLE `makejobpath_m` (";
            sQuery += " `midx` INT(11) NOT NULL AUTO_INCREMENT COMMENT '마스터번호',";
            sQuery += " `makemode` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '생산구분(0:정생산, 1:역생산)',";
            sQuery += " `mft_code` INT(11) NOT NULL COMMENT '공정 카테고리 코드',";
            sQuery += " `pcode` INT(11) NOT NULL COMMENT '상품코드',";
            sQuery += " `remarks` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '비고',";
            sQuery += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            sQuery += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            sQuery += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            sQuery += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            sQuery += " PRIMARY KEY(`midx`),";
            sQuery += " INDEX `idx_makejobpath_m__makemode` (`makemode`),";
            sQuery += " INDEX `fk_makejobpath_m__mft_code` (`mft_code`),";
            sQuery += " INDEX `fk_makejobpath_m__pcode` (`pcode`),";
            sQuery += " CONSTRAINT `fk_makejobpath_m__mft_code` FOREIGN KEY(`mft_code`) REFERENCES `mft_process_m` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            sQuery += " CONSTRAINT `fk_makejobpath_m__pcode` FOREIGN KEY(`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT";
            sQuery += " )";
            sQuery += " COMMENT = '생산품작업경로설정_마스터'";
            sQuery += " CHARSET = utf8";
            sQuery += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuery(sQuery);

            sQuery = "";
            // Job path steps. The key (midx, seq, pcode) lets one step hold several products: for
            // example, step 1 of path 5 may list products 200 and 300, each with its own qty,
            // while a second row for product 200 at step 1 is rejected. Deleting the header
            // deletes its steps.
            sQuery += "CREATE TABLE `makejobpath_d` (";
            sQuery += " `midx` INT(11) NOT NULL COMMENT '마스터번호',";
            sQuery += " `seq` INT(11) NOT NULL DEFAULT '0' COMMENT '공정순번',";
            sQuery += " `pcode` INT(11) NOT NULL COMMENT '상품코드',";
            sQuery += " `qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '수량',";
            sQuery += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            sQuery += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            sQuery += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            sQuery += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            sQuery += " PRIMARY KEY(`midx`, `seq`, `pcode`),";
            sQuery += " INDEX `fk_makejobpath_d__pcode` (`pcode`),";
            sQuery += " CONSTRAINT `fk_makejobpath_d__midx` FOREIGN KEY(`midx`) REFERENCES `makejobpath_m` (`midx`) ON UPDATE CASCADE ON DELETE CASCADE,";
            sQuery += " CONSTRAINT `fk_makejobpath_d__pcode` FOREIGN KEY(`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT";
            sQuery += " )";
            sQuery += " COMMENT = '생산품작업경로설정_디테일'";
            sQuery += " CHARSET = utf8";
            sQuery += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuery(sQuery);

            #region '+ [생산의뢰등록] 지시서 등록 시스템'
            sQuery = "";
            // One header table serves both production requests and production plans, with
            // input_mode telling them apart. Each role has its own date, number and sequence
            // columns. The two date columns are nullable, so a row can fill only the set that
            // matches its role.
            sQuery += "CREATE TABLE `makerequest_m` (";
            sQuery += " `midx` INT(11) NOT NULL AUTO_INCREMENT COMMENT '마스터번호',";
            sQuery += " `input_mode` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '의뢰생산구분(0:생산의뢰, 1:생산계획)',";
            sQuery += " `makemode` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '생산구분(0:정생산, 1:역생산)',";
            sQuery += " `reqdate` DATE NULL DEFAULT NULL COMMENT '의뢰일자',";
            // reqnum and makenum are VARCHAR(30) strings kept beside the integers reqseq and
            // makeseq. Both strings are indexed but not unique, so the schema does not stop two
            // headers from sharing a number.
            sQuery += " `reqnum` VARCHAR(30) NOT NULL DEFAULT '' COMMENT '의뢰번호:총12 ~ 자=일자(6)-순번(4)-유저코드',";
            sQuery += " `reqseq` INT(11) NOT NULL DEFAULT '0' COMMENT '의뢰번호순번',";
            sQuery += " `makedate` DATE NULL DEFAULT NULL COMMENT '생산계왹일자',";
            sQuery += " `makenum` VARCHAR(30) NOT NULL DEFAULT '' COMMENT '생산번호:총12 ~ 자=일자(6)-순번(4)-유저코드',";
            sQuery += " `makeseq` INT(11) NOT NULL DEFAULT '0' COMMENT '생산계획순번',";
            sQuery += " `ccode` INT(11) NULL DEFAULT NULL COMMENT '업체코드',";
            sQuery += " `ocode` INT(11) NOT NULL DEFAULT '1' COMMENT '사업장코드',";
            // charge_code, confirm_code and make_charge_code default to 0 and are foreign keys to
            // employees. An insert that leaves any of them at 0 passes only if employees has a row
            // with code 0.
            sQuery += " `charge_code` INT(11) NOT NULL DEFAULT '0' COMMENT '의뢰자',";
            // confirm_yn, confirm_date and confirm_code record confirmation; makefrim_yn and
            // make_charge_code record closing of the plan. The flags are indexed for filtering and
            // their default 0 applies to new rows.
            sQuery += " `confirm_yn` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '확정여부',";
            sQuery += " `confirm_date` DATETIME NULL DEFAULT NULL COMMENT '확정일시',";
            sQuery += " `confirm_code` INT(11) NOT NULL DEFAULT '0' COMMENT '확정자',";
            sQuery += " `makefrim_yn` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '생산계획마감여부',";
            sQuery += " `make_charge_code` INT(11) NOT NULL DEFAULT '0' COMMENT '생산계획마감자',";
            sQuery += " `remarks` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '특이사항',";
            // input_type reuses the code list of dictionary category 7, as its column comment
            // states. It is a plain TINYINT with no foreign key.
            sQuery += " `input_type` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '입력 구분[CAT:7]{0:미정, 1:기본화면, 10:POS, 20:PDA...}',";
            sQuery += " `ord_code` INT(11) NULL DEFAULT NULL COMMENT '주문번호',";
            sQuery += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            sQuery += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            sQuery += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            sQuery += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            sQuery += " PRIMARY KEY(`midx`),";
            sQuery += " INDEX `idx_makerequest_m__input_mode` (`input_mode`),";
            sQuery += " INDEX `idx_makerequest_m__makemode` (`makemode`),";
            sQuery += " INDEX `idx_makerequest_m__reqdate` (`reqdate`),";
            sQuery += " INDEX `idx_makerequest_m__reqnum` (`reqnum`),";
            sQuery += " INDEX `idx_makerequest_m__confirm_yn` (`confirm_yn`),";
            sQuery += " INDEX `idx_makerequest_m__makedate` (`makedate`),";
            sQuery += " INDEX `idx_makerequest_m__makenum` (`makenum`),";
            sQuery += " INDEX `idx_makerequest_m__makefrim_yn` (`makefrim_yn`),";
            sQuery += " INDEX `fk_makerequest_m__ccode` (`ccode`),";
            sQuery += " INDEX `fk_makerequest_m__ocode` (`ocode`),";
            sQuery += " INDEX `fk_makerequest_m__charge_code` (`charge_code`),";
            sQuery += " INDEX `fk_makerequest_m__confirm_code` (`confirm_code`),";
            sQuery += " INDEX `fk_makerequest_m__make_charge_code` (`make_charge_code`),";
            sQuery += " CONSTRAINT `fk_makerequest_m__ccode` FOREIGN KEY(`ccode`) REFERENCES `customers` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            sQuery += " CONSTRAINT `fk_makerequest_m__charge_code` FOREIGN KEY(`charge_code`) REFERENCES `employees` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            sQuery += " CONSTRAINT `fk_makerequest_m__confirm_code` FOREIGN KEY(`confirm_code`) REFERENCES `employees` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            sQuery += " CONSTRAINT `fk_makerequest_m__make_charge_code` FOREIGN KEY(`make_charge_code`) REFERENCES `employees` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            sQuery += " CONSTRAINT `fk_makerequest_m__ocode` FOREIGN KEY(`ocode`) REFERENCES `offices` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT";
            sQuery += " )";
            sQuery += " COMMENT = '생산의뢰/계획 마스터'";
            sQuery += " CHARSET = utf8";
            sQuery += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuery(sQuery);

            sQuery = "";
            sQuery += "CREATE TABLE `makerequest_d` (";
            sQuery += " `midx` INT(11) NOT NULL COMMENT '마스터번호',";
            sQuery += " `seq` INT(11) NOT NULL DEFAULT '0' COMMENT '순번',";
            sQuery += " `progress_type` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '진행상태(0 : 의뢰, 1 : 생산계획, 2 생산완료 등등..)',";
            sQuery += " `pcode` INT(11) NOT NULL COMMENT '상품코드',";
            sQuery += " `pname` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '상품명',";
            sQuery += " `pnorm` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '상품규격',";
            sQuery += " `qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '주문수량',";
            // qty and ordqty are separate DOUBLE columns. progress_type, indexed and defaulting to
            // 0, marks how far each line has moved along.
            sQuery += " `ordqty` DOUBLE NOT NULL DEFAULT '0' COMMENT '지시수량',";
            sQuery += " `remarks` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '비고',";
            sQuery += " `input_type` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '입력 구분[CAT:7]{0:미정, 1:기본화면, 10:POS, 20:PDA...}',";
            sQuery += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            sQuery += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            sQuery += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            sQuery += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            // The key is (midx, seq) rather than the product. pname and pnorm are stored as text
            // on the line itself with no link to product_m's own columns, so they keep whatever
            // was written even if the product changes later.
            sQuery += " PRIMARY KEY(`midx`, `seq`),";
            sQuery += " INDEX `fk_makerequest_d__pcode` (`pcode`),";
            sQuery += " INDEX `idx_makerequest_d__progress_type` (`progress_type`),";
            sQuery += " CONSTRAINT `fk_makerequest_d__midx` FOREIGN KEY(`midx`) REFERENCES `makerequest_m` (`midx`) ON UPDATE CASCADE ON DELETE CASCADE,";
            sQuery += " CONSTRAINT `fk_makerequest_d__pcode` FOREIGN KEY(`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT"; // 상품코드 중복이 가능한점에 주의
            sQuery += " )";
            sQuery += " COMMENT = '생산의뢰/계획 디테일'";
            sQuery += " CHARSET = utf8";
            sQuery += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuery(sQuery);

            sQuery = "";
            // Records each processing step taken against a request line, with subseq numbering
            // them per (midx, seq). Deleting the request line removes these rows.
            sQuery += "CREATE TABLE `makerequest_sd` (";
            sQuery += " `midx` INT(11) NOT NULL COMMENT '마스터번호',";
            sQuery += " `seq` INT(11) NOT NULL COMMENT '디테일순번',";
            sQuery += " `subseq` INT(11) NOT NULL COMMENT '처리순번',";
            sQuery += " `makeord_date` DATE NOT NULL COMMENT '처리일자',";
            sQuery += " `makeord_type` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '처리구분[0:조립처리, 1:가공처리]',";
            // makeord_midx and makeord_seq hold a work order position as plain integers defaulting
            // to 0, with no foreign key. Deleting or renumbering a work order therefore leaves
            // these rows untouched.
            sQuery += " `makeord_midx` INT(11) NOT NULL DEFAULT '0' COMMENT '작업지시서의 마스터번호',";
            sQuery += " `makeord_seq` INT(11) NOT NULL DEFAULT '0' COMMENT '작업지시서의 디테일순번',";
            sQuery += " `remarks` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '비고',";
            sQuery += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            sQuery += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            sQuery += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            sQuery += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            sQuery += " PRIMARY KEY(`midx`, `seq`, `subseq`),";
            sQuery += " INDEX `idx_makerequest_sd__makeord_date` (`makeord_date`),";
            sQuery += " CONSTRAINT `fk_makerequest_sd__midx_seq` FOREIGN KEY(`midx`, `seq`) REFERENCES `makerequest_d` (`midx`, `seq`) ON UPDATE CASCADE ON DELETE CASCADE";
            sQuery += " )";
            sQuery += " COMMENT = '생산계획작업지시처리'";
            sQuery += " CHARSET = utf8";
            sQuery += " ENGINE = INNODB";
            GVar.Db.ExecuteNonQuery(sQuery);
            #endregion

            #region '생산소요원재료'
            sQuery = "";
            // Production record header, one produced product per row together with its quantities,
            // costs and links. makeord_midx and makeord_seq are NOT NULL without a default, so
            // every insert must name them; they are indexed but not foreign keys. buy_midx and
            // buy_seq are also unchecked and default to 0.
            sQuery += "CREATE TABLE `makelist_m` (";
            sQuery += " `midx` INT(11) NOT NULL AUTO_INCREMENT COMMENT '마스터번호',";
            sQuery += " `dealdate` DATE NOT NULL COMMENT '생산일자',";
            sQuery += " `ocode` INT(11) NOT NULL DEFAULT '1' COMMENT '사업장코드',";
            sQuery += " `scode` INT(11) NOT NULL DEFAULT '1' COMMENT '창고코드',";
            sQuery += " `ccode` INT(11) NULL DEFAULT NULL COMMENT '매입처 코드',";
            sQuery += " `pcode` INT(11) NOT NULL COMMENT '상품코드',";
            sQuery += " `line_code` INT(11) NOT NULL DEFAULT '1' COMMENT '생산라인코드',";
            // qty_box, qty_bowl, qty_ea and qty are independent DOUBLE columns. The schema does
            // not derive qty from the other three.
            sQuery += " `qty_box` DOUBLE NOT NULL DEFAULT '0' COMMENT '생산박스수',";
            sQuery += " `qty_bowl` DOUBLE NOT NULL DEFAULT '0' COMMENT '생산볼수량',";
            sQuery += " `qty_ea` DOUBLE NOT NULL DEFAULT '0' COMMENT '생산낱개수',";
            sQuery += " `qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '생산수량',";
            sQuery += " `pcucost` DOUBLE NOT NULL DEFAULT '0' COMMENT '가공단가',";
            sQuery += " `pccost` DOUBLE NOT NULL DEFAULT '0' COMMENT '가공금액',";
            sQuery += " `badqty` DOUBLE NOT NULL DEFAULT '0' COMMENT '불량수량',";
            sQuery += " `recyleqty` DOUBLE NOT NULL DEFAULT '0' COMMENT '불량재활용',";
            sQuery += " `price` DOUBLE NOT NULL DEFAULT '0' COMMENT '단위원가',";
            sQuery += " `remarks` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '비고',";
            sQuery += " `maketype` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '0:일반, 1:외주',";
            sQuery += " `makeno` INT(11) NOT NULL DEFAULT '0',";
            sQuery += " `makeord_midx` INT(11) NOT NULL COMMENT '작업지시서마스터번호',";
            sQuery += " `makeord_seq` INT(11) NOT NULL COMMENT '작업지시서디테일번호',";
            sQuery += " `makemode` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '생산구분(0:정생산, 1:역생산)',";
            sQuery += " `buy_midx` INT(11) NOT NULL DEFAULT '0' COMMENT '매입전표 마스터번호',";
            sQuery += " `buy_seq` INT(11) NOT NULL DEFAULT '0' COMMENT '매출전표의 디테일순번',";
            sQuery += " `ord_ccode` INT(11) NULL DEFAULT NULL COMMENT '외주처',";
            // The four stored cost figures, with and without VAT under first-in-first-out and
            // under moving average, are plain columns. Nothing in the schema recalculates them
            // when stock changes.
            sQuery += " `price_backf` DOUBLE NOT NULL DEFAULT '0' COMMENT '실시간 원가계산 데이터(부가세포함)_선입선출',";
            sQuery += " `price_backf_novat` DOUBLE NOT NULL DEFAULT '0' COMMENT '실시간 원가계산 데이터(부가세미포함)_선입선출',";
            sQuery += " `price_backa` DOUBLE NOT NULL DEFAULT '0' COMMENT '실시간 원가계산 데이터(부가세포함)_이동평균',";
            sQuery += " `price_backa_novat` DOUBLE NOT NULL DEFAULT '0' COMMENT '실시간 원가계산 데이터(부가세미포함)_이동편균',";
            // bomtype and bomtype_seq record which BOM produced the row. Neither column is a
            // foreign key, so removing a BOM set does not affect existing production records.
            sQuery += " `bomtype` TINYINT(4) NOT NULL DEFAULT '0' COMMENT 'bomtype(0:bomlist, 1:setlist, 2:boxlist)',";
            sQuery += " `bomtype_seq` INT(11) NOT NULL DEFAULT '0' COMMENT '다중BOM코드',";
            sQuery += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            sQuery += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            sQuery += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            sQuery += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            sQuery += " PRIMARY KEY(`midx`),";
            sQuery += " INDEX `idx_makelist_m__dealdate` (`dealdate`),";
            sQuery += " INDEX `idx_makelist_m__makemode` (`makemode`),";
            sQuery += " INDEX `idx_makelist_m__makeord_midx` (`makeord_midx`),";
            sQuery += " INDEX `idx_makelist_m__makeord_seq` (`makeord_seq`),";
            sQuery += " INDEX `fk_makelist_m__ocode` (`ocode`),";
            sQuery += " INDEX `fk_makelist_m__scode` (`scode`),";
            sQuery += " INDEX `fk_makelist_m__ccode` (`ccode`),";
            sQuery += " INDEX `fk_makelist_m__pcode` (`pcode`),";
            sQuery += " INDEX `fk_makelist_m__line_code` (`line_code`),";
            sQuery += " INDEX `idx_makelist_m__buy_midx` (`buy_midx`),";
            sQuery += " INDEX `idx_makelist_m__buy_seq` (`buy_seq`),";
            sQuery += " INDEX `fk_makelist_m__ord_ccode` (`ord_ccode`),";
            // Several keys here cascade on delete. Deleting an office, warehouse, production line
            // or product removes the production headers that use it, and through makelist_d.midx
            // their detail rows too. Customers referenced by ccode or ord_ccode are RESTRICT and
            // block such a delete instead.
            sQuery += " CONSTRAINT `fk_makelist_m__ccode` FOREIGN KEY(`ccode`) REFERENCES `customers` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            sQuery += " CONSTRAINT `fk_makelist_m__ocode` FOREIGN KEY(`ocode`) REFERENCES `offices` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,";
            sQuery += " CONSTRAINT `fk_makelist_m__ord_ccode` FOREIGN KEY(`ord_ccode`) REFERENCES `customers` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
            sQuery += " CONSTRAINT `fk_makelist_m__pcode` FOREIGN KEY(`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,";
            sQuery += " CONSTRAINT `fk_makelist_m__line_code` FOREIGN KEY(`line_code`) REFERENCES `makeline_m` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,";
            sQuery += " CONSTRAINT `fk_makelist_m__scode` FOREIGN KEY(`scode`) REFERENCES `storehouses` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
            sQuery += " )";
            sQuery += " COMMENT = '생산 마스트'";
            sQuery += " CHARSET = utf8";
            sQuery += " ENGINE = INNODB";
            GVar.Db.ExecuteNonQuery(sQuery);

            sQuery = "";
            // Materials row per production header, keyed by (midx, seq); deleting the header
            // deletes its rows. badqty and recyleqty come after the audit columns, so the column
            // order differs from makelist_m. Any insert that does not name its columns must follow
            // this order.
            sQuery += "CREATE TABLE `makelist_d` (";
            sQuery += " `midx` INT(11) NOT NULL COMMENT '마스터번호',";
            sQuery += " `seq` INT(11) NOT NULL DEFAULT '0' COMMENT '순번',";
            sQuery += " `pcode` INT(11) NOT NULL COMMENT '상품코드',";
            sQuery += " `ocode` INT(11) NOT NULL DEFAULT '1' COMMENT '사업장코드',";
            sQuery += " `scode` INT(11) NOT NULL DEFAULT '1' COMMENT '창고코드',";
            sQuery += " `unitqty` DOUBLE NOT NULL DEFAULT '0' COMMENT '단위소요수량',";
            sQuery += " `qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '소요수량',";
            sQuery += " `price` DOUBLE NOT NULL DEFAULT '0' COMMENT '소요단가',";
            sQuery += " `price_backf` DOUBLE NOT NULL DEFAULT '0' COMMENT '실시간 원가계산 데이터(부가세포함)_선입선출',";
            sQuery += " `price_backf_novat` DOUBLE NOT NULL DEFAULT '0' COMMENT '실시간 원가계산 데이터(부가세미포함)_선입선출',";
            sQuery += " `price_backa` DOUBLE NOT NULL DEFAULT '0' COMMENT '실시간 원가계산 데이터(부가세포함)_이동평균',";
            sQuery += " `price_backa_novat` DOUBLE NOT NULL DEFAULT '0' COMMENT '실시간 원가계산 데이터(부가세미포함)_이동편균',";
            sQuery += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            sQuery += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            sQuery += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            sQuery += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            sQuery += " `badqty` DOUBLE NOT NULL DEFAULT '0' COMMENT '불량수량',";
            sQuery += " `recyleqty` DOUBLE NOT NULL DEFAULT '0' COMMENT '불량재활용',";
            sQuery += " PRIMARY KEY(`midx`, `seq`),";
            sQuery += " INDEX `fk_makelist_d__midx` (`midx`),";
            sQuery += " INDEX `fk_makelist_d__pcode` (`pcode`),";
            sQuery += " INDEX `fk_makelist_d__ocode` (`ocode`),";
            sQuery += " INDEX `fk_makelist_d__scode` (`scode`),";
            // Like the header, the detail cascades from offices, warehouses and products. Deleting
            // a product therefore also removes the consumption rows of other products' headers
            // that used it as a material.
            sQuery += " CONSTRAINT `fk_makelist_d__midx` FOREIGN KEY(`midx`) REFERENCES `makelist_m` (`midx`) ON UPDATE CASCADE ON DELETE CASCADE,";
            sQuery += " CONSTRAINT `fk_makelist_d__ocode` FOREIGN KEY(`ocode`) REFERENCES `offices` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,";
            sQuery += " CONSTRAINT `fk_makelist_d__pcode` FOREIGN KEY(`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,";
            sQuery += " CONSTRAINT `fk_makelist_d__scode` FOREIGN KEY(`scode`) REFERENCES `storehouses` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
            sQuery += " )";
            sQuery += " COMMENT = '생산 디테일'";
            sQuery += " CHARSET = utf8";
            sQuery += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuery(sQuery);
            #endregion

            #region '생산가공실적'
            sQuery = "";
            // Processing results per work order line. (midx, seq) must exist in makeord_d, wseq
            // numbers the processes, and trun defaults to 1 and has its own index. wname is NOT
            // NULL with no default, so every insert must supply it.
            sQuery += "CREATE TABLE `makeordlist_m` (";
            sQuery += " `midx` INT(11) NOT NULL COMMENT '마스터번호',";
            sQuery += " `seq` INT(11) NOT NULL COMMENT '디테일순번',";
            sQuery += " `wseq` INT(11) NOT NULL DEFAULT '0' COMMENT '공정순번',";
            sQuery += " `trun` INT(11) NOT NULL DEFAULT '1' COMMENT '공정생산순번',";
            sQuery += " `wname` VARCHAR(100) NOT NULL COMMENT '공정명',";
            sQuery += " `qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '지시수량',";
            sQuery += " `badqty` DOUBLE NOT NULL DEFAULT '0' COMMENT '불량수량',";
            sQuery += " `recyleqty` DOUBLE NOT NULL DEFAULT '0' COMMENT '불량재활용',";
            sQuery += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            sQuery += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            sQuery += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            sQuery += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            sQuery += " PRIMARY KEY(`midx`, `seq`, `wseq`),";
            sQuery += " INDEX `idx_makeordlist_m__trun` (`trun`),";
            sQuery += " CONSTRAINT `fk_makeordlist_m__midx_seq` FOREIGN KEY(`midx`, `seq`) REFERENCES `makeord_d` (`midx`, `seq`) ON UPDATE CASCADE ON DELETE CASCADE";
            sQuery += " )";
            sQuery += " COMMENT = '작업지시서 가공생산실적 마스터'";
            sQuery += " CHARSET = utf8";
            sQuery += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuery(sQuery);

            sQuery = "";
            // The foreign key names only (midx, seq), the first two of makeordlist_m's three key
            // columns. InnoDB accepts an index prefix as the referenced key, so a row here needs
            // at least one makeordlist_m row with that midx and seq, whatever its wseq. The key
            // (midx, seq, pcode) allows one row per product per work order line.
            sQuery += "CREATE TABLE `makeordlist_d` (";
            sQuery += " `midx` INT(11) NOT NULL COMMENT '마스터번호',";
            sQuery += " `seq` INT(11) NOT NULL COMMENT '디테일순번',";
            sQuery += " `pcode` INT(11) NOT NULL COMMENT '상품코드',";
            sQuery += " `qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '수량',";
            sQuery += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            sQuery += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            sQuery += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            sQuery += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            sQuery += " PRIMARY KEY(`midx`, `seq`, `pcode`),";
            sQuery += " CONSTRAINT `fk_makeordlist_d__midx_seq` FOREIGN KEY(`midx`, `seq`) REFERENCES `makeordlist_m` (`midx`, `seq`) ON UPDATE CASCADE ON DELETE CASCADE";
            sQuery += " )";
            sQuery += " COMMENT = '작업지시서 가공생산실적 디테일'";
            sQuery += " CHARSET = utf8";
            sQuery += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuery(sQuery);
            #endregion

            // These ALTERs add manufacturing columns to existing tables. Each new NOT NULL column
            // gets its default on every existing row, so current warehouses, customers and product
            // detail rows all start at 0.
            sQuery = "ALTER TABLE `storehouses` ADD COLUMN `gubun` TINYINT(1) NOT NULL DEFAULT '0' COMMENT '제조관련 - 구분(0:일반, 1:외주)'";
            GVar.Db.ExecuteNonQuery(sQuery);

            sQuery = "ALTER TABLE `customers` ADD COLUMN `maketype` TINYINT(1) NOT NULL DEFAULT '0' COMMENT '제조관련 - 외주처구분(0:일반, 1:외주처)'";
            GVar.Db.ExecuteNonQuery(sQuery);

            // makeprice is added to product_d rather than product_m, so the processing unit price
            // sits with the detail rows of a product.
            sQuery = "ALTER TABLE `product_d` ADD COLUMN `makeprice` DOUBLE NOT NULL DEFAULT '0' COMMENT '제조관련 - 가공단가'";
            GVar.Db.ExecuteNonQuery(sQuery);

            // 불출을 이동에 넣기
            sQuery = "ALTER TABLE `stock_move` ADD COLUMN `movetype` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '재고이동구분(0:일반창고이동, 1:생산불출)'";
            // Existing stock_move rows receive movetype 0, so every transfer recorded before this
            // step reads as a general warehouse move rather than a production issue.
            GVar.Db.ExecuteNonQuery(sQuery);

            // The bomlist_seq code 0 seed is inserted here, after bomlist already references
            // bomlist_seq. No bomlist row is inserted before this point. The row must also exist
            // before bomlist_link, whose seq defaults to 0 as well, receives any data.
            sQuery = "INSERT INTO `bomlist_seq` (`code`, `name`, `remarks`, `data_created`, `data_creator`, `data_updated`, `data_updater`) VALUES(0, '(미지정)', '', NOW(), 0, NOW(), 0)";
            GVar.Db.ExecuteNonQuery(sQuery);

            #region '정 BOM'
            // 정 BOM 부가정보테이블
            sQuery = "CREATE TABLE `bomlist_link` (";
            // Per-set extra data for a forward BOM: one row per (bomtype, pcode, seq), carrying an
            // outsourcing customer and a process category for the whole set, alongside the same
            // two columns on each bomlist line.
            sQuery += " `bomtype` TINYINT(4) NOT NULL DEFAULT '0' COMMENT 'bomtype(0:bomlist, 1:setlist, 2:boxlist)',";
            sQuery += " `pcode` INT(11) NOT NULL COMMENT '상품코드',";
            sQuery += " `seq` INT(11) NOT NULL DEFAULT '0' COMMENT '다중BOM코드',";
            sQuery += " `ord_ccode` INT(11) NULL DEFAULT NULL COMMENT '외주처',";
            sQuery += " `mft_code` INT(11) NOT NULL DEFAULT '1' COMMENT '1:조립공정, 그외 가공공정',";
            sQuery += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            sQuery += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            sQuery += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            sQuery += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            sQuery += " PRIMARY KEY(`bomtype`, `pcode`, `seq`),";
            sQuery += " INDEX `fk_bomlist_link__pcode` (`pcode`),";
            sQuery += " INDEX `fk_bomlist_link__seq` (`seq`),";
            sQuery += " INDEX `fk_bomlist_link__ccode` (`ord_ccode`),";
            sQuery += " INDEX `fk_bomlist_link__mft_code` (`mft_code`),";
            // All four keys here cascade on delete. Deleting a customer would remove link rows
            // naming it, but that delete still fails while any bomlist line names the same
            // customer, because those keys are RESTRICT.
            sQuery += " CONSTRAINT `fk_bomlist_link__ccode` FOREIGN KEY(`ord_ccode`) REFERENCES `customers` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,";
            sQuery += " CONSTRAINT `fk_bomlist_link__mft_code` FOREIGN KEY(`mft_code`) REFERENCES `mft_process_m` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,";
            sQuery += " CONSTRAINT `fk_bomlist_link__pcode` FOREIGN KEY(`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,";
            sQuery += " CONSTRAINT `fk_bomlist_link__seq` FOREIGN KEY(`seq`) REFERENCES `bomlist_seq` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
            sQuery += " )";
            sQuery += " COMMENT = 'BOM리스트 추가정보'";
            sQuery += " CHARSET = utf8";
            sQuery += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuery(sQuery);
            #endregion

            #region '역 BOM'
            // 역 BOM 부가정보테이블
            sQuery = "CREATE TABLE `bomlist_yeo_link` (";
            // Mirror of bomlist_link for the reverse BOM, tied to bomlist_yeo_seq, whose code 0
            // seed was inserted right after that table was created. The cascade rules are the
            // same.
            sQuery += " `bomtype` TINYINT(4) NOT NULL DEFAULT '0' COMMENT 'bomtype(0:bomlist, 1:setlist, 2:boxlist)',";
            sQuery += " `pcode` INT(11) NOT NULL COMMENT '상품코드',";
            sQuery += " `seq` INT(11) NOT NULL DEFAULT '0' COMMENT '다중BOM코드',";
            sQuery += " `ord_ccode` INT(11) NULL DEFAULT NULL COMMENT '외주처',";
            sQuery += " `mft_code` INT(11) NOT NULL DEFAULT '1' COMMENT '1:조립공정, 그외 가공공정',";
            sQuery += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            sQuery += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            sQuery += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            sQuery += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            sQuery += " PRIMARY KEY(`bomtype`, `pcode`, `seq`),";
            sQuery += " INDEX `fk_bomlist_yeo_link__pcode` (`pcode`),";
            sQuery += " INDEX `fk_bomlist_yeo_link__seq` (`seq`),";
            sQuery += " INDEX `fk_bomlist_yeo_link__ccode` (`ord_ccode`),";
            sQuery += " INDEX `fk_bomlist_yeo_link__mft_code` (`mft_code`),";
            sQuery += " CONSTRAINT `fk_bomlist_yeo_link__ccode` FOREIGN KEY(`ord_ccode`) REFERENCES `customers` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,";
            sQuery += " CONSTRAINT `fk_bomlist_yeo_link__mft_code` FOREIGN KEY(`mft_code`) REFERENCES `mft_process_m` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,";
            sQuery += " CONSTRAINT `fk_bomlist_yeo_link__pcode` FOREIGN KEY(`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,";
            sQuery += " CONSTRAINT `fk_bomlist_yeo_link__seq` FOREIGN KEY(`seq`) REFERENCES `bomlist_yeo_seq` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
            sQuery += " )";
            sQuery += " COMMENT = '역BOM리스트 추가정보'";
            sQuery += " CHARSET = utf8";
            sQuery += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuery(sQuery);

            #endregion

            #region '생산외주처리'

            // Outsourcing records per processing result. Like makeordlist_d, it references
            // makeordlist_m by the (midx, seq) prefix and allows one row per product per work
            // order line. makeyn defaults to 0, and a customer cannot be deleted while a row names
            // it.
            sQuery = "CREATE TABLE `makeordlist_w` (";
            sQuery += " `midx` INT(11) NOT NULL COMMENT '마스터번호',";
            sQuery += " `seq` INT(11) NOT NULL COMMENT '디테일순번',";
            sQuery += " `pcode` INT(11) NOT NULL COMMENT '상품코드',";
            sQuery += " `ord_ccode` INT(11) NULL DEFAULT NULL COMMENT '외주처',";
            sQuery += " `qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '수량',";
            sQuery += " `makeyn` TINYINT(1) NOT NULL DEFAULT '0' COMMENT '외주처리여부(0:처리안함, 1:처리함)',";
            sQuery += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            sQuery += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            sQuery += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            sQuery += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            sQuery += " PRIMARY KEY(`midx`, `seq`, `pcode`),";
            sQuery += " INDEX `fk_makeordlist_w__ord_ccode` (`ord_ccode`),";
            sQuery += " CONSTRAINT `fk_makeordlist_w__midx_seq` FOREIGN KEY(`midx`, `seq`) REFERENCES `makeordlist_m` (`midx`, `seq`) ON UPDATE CASCADE ON DELETE CASCADE,";
            sQuery += " CONSTRAINT `fk_makeordlist_w__ord_ccode` FOREIGN KEY(`ord_ccode`) REFERENCES `customers` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT";
            sQuery += " )";
            sQuery += " COMMENT = '작업지시서 가공생산실적 외주처리'";
            sQuery += " CHARSET = utf8";
            sQuery += " ENGINE = InnoDB";
            GVar.Db.ExecuteNonQuery(sQuery);

            #endregion

            // Runs only when the WMS add-on flag is set; wms_rack and wms_rack_case must already
            // exist for the constraints to be created. makelist_m and makelist_d were created
            // earlier in this method with no rows, so adding the default-0 columns passes the
            // existing-row check. Later inserts that keep 0 need a row with code 0 in both rack
            // tables.
            if (GVar.ConfigDB.AddonWms)
            {
                #region '생산 -  랙 / 케이스 연산 추가 [WMS 모듈]'
                // Each statement adds two columns, two indexes and two foreign keys in one ALTER,
                // and goes through ExecuteNonQuerySilent, like the expiration and lot statements
                // below. Index and constraint again share names.
                sQuery = "ALTER TABLE `makelist_m`";
                sQuery += " ADD COLUMN `rcode` INT(11) NOT NULL DEFAULT '0' COMMENT 'WMS랙코드',";
                sQuery += " ADD COLUMN `rccode` INT(11) NOT NULL DEFAULT '0' COMMENT 'WMS랙케이스코드',";
                sQuery += " ADD INDEX `fk_makelist_m__rcode` (`rcode`),";
                sQuery += " ADD INDEX `fk_makelist_m__rccode` (`rccode`),";
                sQuery += " ADD CONSTRAINT `fk_makelist_m__rcode` FOREIGN KEY(`rcode`) REFERENCES `wms_rack` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
                sQuery += " ADD CONSTRAINT `fk_makelist_m__rccode` FOREIGN KEY(`rccode`) REFERENCES `wms_rack_case` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT";
                GVar.Db.ExecuteNonQuerySilent(sQuery);

                // The detail table gets the same two rack columns, so each consumed material can
                // record its own rack and case, separately from the header's.
                sQuery = "ALTER TABLE `makelist_d`";
                sQuery += " ADD COLUMN `rcode` INT(11) NOT NULL DEFAULT '0' COMMENT 'WMS랙코드',";
                sQuery += " ADD COLUMN `rccode` INT(11) NOT NULL DEFAULT '0' COMMENT 'WMS랙케이스코드',";
                sQuery += " ADD INDEX `fk_makelist_d__rcode` (`rcode`),";
                sQuery += " ADD INDEX `fk_makelist_d__rccode` (`rccode`),";
                sQuery += " ADD CONSTRAINT `fk_makelist_d__rcode` FOREIGN KEY(`rcode`) REFERENCES `wms_rack` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
                sQuery += " ADD CONSTRAINT `fk_makelist_d__rccode` FOREIGN KEY(`rccode`) REFERENCES `wms_rack_case` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT";
                GVar.Db.ExecuteNonQuerySilent(sQuery);
                #endregion
            }

            #region '생산관리 권한 추가'
            // Category 91 groups every manufacturing permission item inserted below. It has no
            // existence check, and it has to exist before those items if
            // authority_item.auth_cate_code is a foreign key.
            sQuery = "";
            sQuery += "INSERT INTO `authority_category` (`code`, `name`, `data_created`)";
            sQuery += " VALUES";
            sQuery += " (91, '생산관리', NOW())";
            GVar.Db.ExecuteNonQuery(sQuery);

            // [정 BOM 입력 시스템]
            sQuery = "";
            // Each screen gets two statements. The first is an authority_item row declaring which
            // rights the screen supports: view, input, edit and delete set to 1, PDA and Android
            // set to 0, under category 91. The second is the grant in authority_set. These item
            // inserts have no existence check.
            sQuery += "INSERT INTO `authority_item` (`view_auth_able`, `input_auth_able`, `edit_auth_able`, `del_auth_able`, `use_pda`, `use_android`, `data_created`, `auth_cate_code`, `code`, `name`)";
            sQuery += " VALUES";
            sQuery += " (1, 1, 1, 1, 0, 0, NOW(), 91, 'BomListManageUC_JEONG', 'BOM 정보관리 (정방향)')";
            GVar.Db.ExecuteNonQuery(sQuery);
            sQuery = "";
            // INSERT ... SELECT DISTINCT from the same table grants full rights on the new item to
            // every group that already owns at least one authority_set row. MySQL reads the source
            // rows before writing, so the new rows are not read back. For example, 400 rows spread
            // over groups 1, 2 and 5 produce three new rows, and a group with no rows gets
            // nothing.
            sQuery += "INSERT INTO `authority_set` (auth_group_code, auth_item_code, view_auth_allow, input_auth_allow, edit_auth_allow, del_auth_allow, data_created)";
            sQuery += " SELECT DISTINCT auth_group_code, 'BomListManageUC_JEONG', 1, 1, 1, 1, NOW() FROM authority_set";
            GVar.Db.ExecuteNonQuery(sQuery);

            // [역 BOM 입력 시스템]
            sQuery = "";
            sQuery += "INSERT INTO `authority_item` (`view_auth_able`, `input_auth_able`, `edit_auth_able`, `del_auth_able`, `use_pda`, `use_android`, `data_created`, `auth_cate_code`, `code`, `name`)";
            sQuery += " VALUES";
            // The reverse BOM screen follows the same pattern. Groups are read again from
            // authority_set, but the previous grant only added rows for groups already present, so
            // the set of groups stays the same for every grant in this section.
            sQuery += " (1, 1, 1, 1, 0, 0, NOW(), 91, 'BomListManageUC_YEO', 'BOM 정보관리 (역방향)')";
            GVar.Db.ExecuteNonQuery(sQuery);
            sQuery = "";
            sQuery += "INSERT INTO `authority_set` (auth_group_code, auth_item_code, view_auth_allow, input_auth_allow, edit_auth_allow, del_auth_allow, data_created)";
            sQuery += " SELECT DISTINCT auth_group_code, 'BomListManageUC_YEO', 1, 1, 1, 1, NOW() FROM authority_set";
            GVar.Db.ExecuteNonQuery(sQuery);

            // [생산공정 정보관리]
            sQuery = "";
            sQuery += "INSERT INTO `authority_item` (`view_auth_able`, `input_auth_able`, `edit_auth_able`, `del_auth_able`, `use_pda`, `use_android`, `data_created`, `auth_cate_code`, `code`, `name`)";
            sQuery += " VALUES";
            // Item codes are string literals written twice, once in the authority_item row and
            // once in its authority_set grant. The two must match exactly, because the grant
            // refers to the item only through this text.
            sQuery += " (1, 1, 1, 1, 0, 0, NOW(), 91, 'MakeProcessInfoManageUC', '생산공정 정보관리')";
            GVar.Db.ExecuteNonQuery(sQuery);
            sQuery = "";
            sQuery += "INSERT INTO `authority_set` (auth_group_code, auth_item_code, view_auth_allow, input_auth_allow, edit_auth_allow, del_auth_allow, data_created)";
            sQuery += " SELECT DISTINCT auth_group_code, 'MakeProcessInfoManageUC', 1, 1, 1, 1, NOW() FROM authority_set";
            GVar.Db.ExecuteNonQuery(sQuery);

            // [생산 라인 관리]
            sQuery = "";
            sQuery += "INSERT INTO `authority_item` (`view_auth_able`, `input_auth_able`, `edit_auth_able`, `del_auth_able`, `use_pda`, `use_android`, `data_created`, `auth_cate_code`, `code`, `name`)";
            sQuery += " VALUES";
            // Production line screen, registered with the same four rights and copied to the same
            // groups as the items above.
            sQuery += " (1, 1, 1, 1, 0, 0, NOW(), 91, 'MakeLineInfoManageUC', '생산 라인 관리')";
            GVar.Db.ExecuteNonQuery(sQuery);
            sQuery = "";
            sQuery += "INSERT INTO `authority_set` (auth_group_code, auth_item_code, view_auth_allow, input_auth_allow, edit_auth_allow, del_auth_allow, data_created)";
            sQuery += " SELECT DISTINCT auth_group_code, 'MakeLineInfoManageUC', 1, 1, 1, 1, NOW() FROM authority_set";
            GVar.Db.ExecuteNonQuery(sQuery);

            // [생산설계도면 정보관리]
            sQuery = "";
            sQuery += "INSERT INTO `authority_item` (`view_auth_able`, `input_auth_able`, `edit_auth_able`, `del_auth_able`, `use_pda`, `use_android`, `data_created`, `auth_cate_code`, `code`, `name`)";
            sQuery += " VALUES";
            sQuery += " (1, 1, 1, 1, 0, 0, NOW(), 91, 'MakeMapManageUC', '생산설계도면 정보관리')";
            GVar.Db.ExecuteNonQuery(sQuery);
            sQuery = "";
            sQuery += "INSERT INTO `authority_set` (auth_group_code, auth_item_code, view_auth_allow, input_auth_allow, edit_auth_allow, del_auth_allow, data_created)";
            sQuery += " SELECT DISTINCT auth_group_code, 'MakeMapManageUC', 1, 1, 1, 1, NOW() FROM authority_set";
            GVar.Db.ExecuteNonQuery(sQuery);

            // [생산품작업경로설정]
            sQuery = "";
            sQuery += "INSERT INTO `authority_item` (`view_auth_able`, `input_auth_able`, `edit_auth_able`, `del_auth_able`, `use_pda`, `use_android`, `data_created`, `auth_cate_code`, `code`, `name`)";
            sQuery += " VALUES";
            // Job path screen. Its grant copies to existing groups, like every grant in this
            // section.
            sQuery += " (1, 1, 1, 1, 0, 0, NOW(), 91, 'MakeProdPathManageUC', '생산품작업경로설정')";
            GVar.Db.ExecuteNonQuery(sQuery);
            sQuery = "";
            sQuery += "INSERT INTO `authority_set` (auth_group_code, auth_item_code, view_auth_allow, input_auth_allow, edit_auth_allow, del_auth_allow, data_created)";
            sQuery += " SELECT DISTINCT auth_group_code, 'MakeProdPathManageUC', 1, 1, 1, 1, NOW() FROM authority_set";
            GVar.Db.ExecuteNonQuery(sQuery);

            // [생산의뢰등록]
            sQuery = "";
            sQuery += "INSERT INTO `authority_item` (`view_auth_able`, `input_auth_able`, `edit_auth_able`, `del_auth_able`, `use_pda`, `use_android`, `data_created`, `auth_cate_code`, `code`, `name`)";
            sQuery += " VALUES";
            // Request, confirmation and plan screens follow in turn. Each item row precedes its
            // grant, so the grant never names an item code that has not been inserted yet.
            sQuery += " (1, 1, 1, 1, 0, 0, NOW(), 91, 'MakeRequestManageUC', '생산의뢰등록관리')";
            GVar.Db.ExecuteNonQuery(sQuery);
            sQuery = "";
            sQuery += "INSERT INTO `authority_set` (auth_group_code, auth_item_code, view_auth_allow, input_auth_allow, edit_auth_allow, del_auth_allow, data_created)";
            sQuery += " SELECT DISTINCT auth_group_code, 'MakeRequestManageUC', 1, 1, 1, 1, NOW() FROM authority_set";
            GVar.Db.ExecuteNonQuery(sQuery);

            // [생산확정관리]
            sQuery = "";
            sQuery += "INSERT INTO `authority_item` (`view_auth_able`, `input_auth_able`, `edit_auth_able`, `del_auth_able`, `use_pda`, `use_android`, `data_created`, `auth_cate_code`, `code`, `name`)";
            sQuery += " VALUES";
            sQuery += " (1, 1, 1, 1, 0, 0, NOW(), 91, 'MakeConfirmManageUC', '생산의뢰확정관리')";
            GVar.Db.ExecuteNonQuery(sQuery);
            sQuery = "";
            sQuery += "INSERT INTO `authority_set` (auth_group_code, auth_item_code, view_auth_allow, input_auth_allow, edit_auth_allow, del_auth_allow, data_created)";
            sQuery += " SELECT DISTINCT auth_group_code, 'MakeConfirmManageUC', 1, 1, 1, 1, NOW() FROM authority_set";
            GVar.Db.ExecuteNonQuery(sQuery);

            // [생산계획등록관리]
            sQuery = "";
            sQuery += "INSERT INTO `authority_item` (`view_auth_able`, `input_auth_able`, `edit_auth_able`, `del_auth_able`, `use_pda`, `use_android`, `data_created`, `auth_cate_code`, `code`, `name`)";
            sQuery += " VALUES";
            sQuery += " (1, 1, 1, 1, 0, 0, NOW(), 91, 'MakePlanManageUC', '생산계획등록관리')";
            GVar.Db.ExecuteNonQuery(sQuery);
            sQuery = "";
            sQuery += "INSERT INTO `authority_set` (auth_group_code, auth_item_code, view_auth_allow, input_auth_allow, edit_auth_allow, del_auth_allow, data_created)";
            sQuery += " SELECT DISTINCT auth_group_code, 'MakePlanManageUC', 1, 1, 1, 1, NOW() FROM authority_set";
            GVar.Db.ExecuteNonQuery(sQuery);

            // [작업지시서 등록]
            sQuery = "";
            sQuery += "INSERT INTO `authority_item` (`view_auth_able`, `input_auth_able`, `edit_auth_able`, `del_auth_able`, `use_pda`, `use_android`, `data_created`, `auth_cate_code`, `code`, `name`)";
            sQuery += " VALUES";
            // The work order screen code keeps its _JEONG_NORMAL suffix as written. The same
            // string appears in the grant below.
            sQuery += " (1, 1, 1, 1, 0, 0, NOW(), 91, 'MakeOrdManageUC_JEONG_NORMAL', '작업지시 등록')";
            GVar.Db.ExecuteNonQuery(sQuery);
            sQuery = "";
            sQuery += "INSERT INTO `authority_set` (auth_group_code, auth_item_code, view_auth_allow, input_auth_allow, edit_auth_allow, del_auth_allow, data_created)";
            sQuery += " SELECT DISTINCT auth_group_code, 'MakeOrdManageUC_JEONG_NORMAL', 1, 1, 1, 1, NOW() FROM authority_set";
            GVar.Db.ExecuteNonQuery(sQuery);

            // [생산계획별 발주처리]
            sQuery = "";
            sQuery += "INSERT INTO `authority_item` (`view_auth_able`, `input_auth_able`, `edit_auth_able`, `del_auth_able`, `use_pda`, `use_android`, `data_created`, `auth_cate_code`, `code`, `name`)";
            sQuery += " VALUES";
            sQuery += " (1, 1, 1, 1, 0, 0, NOW(), 91, 'MakeProdBuyPlanManageUC', '지시대발주처리')";
            GVar.Db.ExecuteNonQuery(sQuery);
            sQuery = "";
            sQuery += "INSERT INTO `authority_set` (auth_group_code, auth_item_code, view_auth_allow, input_auth_allow, edit_auth_allow, del_auth_allow, data_created)";
            sQuery += " SELECT DISTINCT auth_group_code, 'MakeProdBuyPlanManageUC', 1, 1, 1, 1, NOW() FROM authority_set";
            GVar.Db.ExecuteNonQuery(sQuery);

            // [생산계획별 생산처리]
            sQuery = "";
            sQuery += "INSERT INTO `authority_item` (`view_auth_able`, `input_auth_able`, `edit_auth_able`, `del_auth_able`, `use_pda`, `use_android`, `data_created`, `auth_cate_code`, `code`, `name`)";
            sQuery += " VALUES";
            // Processing-against-order screen, registered with full rights like the rest of this
            // section.
            sQuery += " (1, 1, 1, 1, 0, 0, NOW(), 91, 'MakeSlip2ManageUC', '지시대생산처리')";
            GVar.Db.ExecuteNonQuery(sQuery);
            sQuery = "";
            sQuery += "INSERT INTO `authority_set` (auth_group_code, auth_item_code, view_auth_allow, input_auth_allow, edit_auth_allow, del_auth_allow, data_created)";
            sQuery += " SELECT DISTINCT auth_group_code, 'MakeSlip2ManageUC', 1, 1, 1, 1, NOW() FROM authority_set";
            GVar.Db.ExecuteNonQuery(sQuery);

            // [생산불출관리(원재료)]
            sQuery = "";
            sQuery += "INSERT INTO `authority_item` (`view_auth_able`, `input_auth_able`, `edit_auth_able`, `del_auth_able`, `use_pda`, `use_android`, `data_created`, `auth_cate_code`, `code`, `name`)";
            sQuery += " VALUES";
            // Two separate issue screens follow, one for raw materials and one for issuing against
            // work orders. Each has its own item code and grant.
            sQuery += " (1, 1, 1, 1, 0, 0, NOW(), 91, 'MakeProdDispenseManageUC', '생산불출관리(원재료)')";
            GVar.Db.ExecuteNonQuery(sQuery);
            sQuery = "";
            sQuery += "INSERT INTO `authority_set` (auth_group_code, auth_item_code, view_auth_allow, input_auth_allow, edit_auth_allow, del_auth_allow, data_created)";
            sQuery += " SELECT DISTINCT auth_group_code, 'MakeProdDispenseManageUC', 1, 1, 1, 1, NOW() FROM authority_set";
            GVar.Db.ExecuteNonQuery(sQuery);

            // [지시대불출처리]
            sQuery = "";
            sQuery += "INSERT INTO `authority_item` (`view_auth_able`, `input_auth_able`, `edit_auth_able`, `del_auth_able`, `use_pda`, `use_android`, `data_created`, `auth_cate_code`, `code`, `name`)";
            sQuery += " VALUES";
            sQuery += " (1, 1, 1, 1, 0, 0, NOW(), 91, 'MakeProdDispense2ManageUC', '지시대불출처리')";
            GVar.Db.ExecuteNonQuery(sQuery);
            sQuery = "";
            sQuery += "INSERT INTO `authority_set` (auth_group_code, auth_item_code, view_auth_allow, input_auth_allow, edit_auth_allow, del_auth_allow, data_created)";
            sQuery += " SELECT DISTINCT auth_group_code, 'MakeProdDispense2ManageUC', 1, 1, 1, 1, NOW() FROM authority_set";
            GVar.Db.ExecuteNonQuery(sQuery);

            // [작업지시 실적등록]
            sQuery = "";
            sQuery += "INSERT INTO `authority_item` (`view_auth_able`, `input_auth_able`, `edit_auth_able`, `del_auth_able`, `use_pda`, `use_android`, `data_created`, `auth_cate_code`, `code`, `name`)";
            sQuery += " VALUES";
            sQuery += " (1, 1, 1, 1, 0, 0, NOW(), 91, 'MakeOrdResultManageUC_JEONG', '작업지시 실적등록')";
            GVar.Db.ExecuteNonQuery(sQuery);
            sQuery = "";
            sQuery += "INSERT INTO `authority_set` (auth_group_code, auth_item_code, view_auth_allow, input_auth_allow, edit_auth_allow, del_auth_allow, data_created)";
            sQuery += " SELECT DISTINCT auth_group_code, 'MakeOrdResultManageUC_JEONG', 1, 1, 1, 1, NOW() FROM authority_set";
            GVar.Db.ExecuteNonQuery(sQuery);

            // [생산등록]
            sQuery = "";
            sQuery += "INSERT INTO `authority_item` (`view_auth_able`, `input_auth_able`, `edit_auth_able`, `del_auth_able`, `use_pda`, `use_android`, `data_created`, `auth_cate_code`, `code`, `name`)";
            sQuery += " VALUES";
            // Production entry screen with full rights. Its reverse counterpart comes after the
            // reverse work order item below.
            sQuery += " (1, 1, 1, 1, 0, 0, NOW(), 91, 'MakeSlipManageUC_NORMAL', '생산등록')";
            GVar.Db.ExecuteNonQuery(sQuery);
            sQuery = "";
            sQuery += "INSERT INTO `authority_set` (auth_group_code, auth_item_code, view_auth_allow, input_auth_allow, edit_auth_allow, del_auth_allow, data_created)";
            sQuery += " SELECT DISTINCT auth_group_code, 'MakeSlipManageUC_NORMAL', 1, 1, 1, 1, NOW() FROM authority_set";
            GVar.Db.ExecuteNonQuery(sQuery);




            // [작업지시 등록(역생산)]
            sQuery = "";
            sQuery += "INSERT INTO `authority_item` (`view_auth_able`, `input_auth_able`, `edit_auth_able`, `del_auth_able`, `use_pda`, `use_android`, `data_created`, `auth_cate_code`, `code`, `name`)";
            sQuery += " VALUES";
            // The reverse work order item's code contains ResultNew, unlike the forward work order
            // code above; the grant below repeats the same string.
            sQuery += " (1, 1, 1, 1, 0, 0, NOW(), 91, 'MakeOrdResultNewManageUC_YEO_NORMAL', '작업지시 등록(역생산)')";
            GVar.Db.ExecuteNonQuery(sQuery);
            sQuery = "";
            sQuery += "INSERT INTO `authority_set` (auth_group_code, auth_item_code, view_auth_allow, input_auth_allow, edit_auth_allow, del_auth_allow, data_created)";
            sQuery += " SELECT DISTINCT auth_group_code, 'MakeOrdResultNewManageUC_YEO_NORMAL', 1, 1, 1, 1, NOW() FROM authority_set";
            GVar.Db.ExecuteNonQuery(sQuery);

            // [생산등록(역생산)]
            sQuery = "";
            sQuery += "INSERT INTO `authority_item` (`view_auth_able`, `input_auth_able`, `edit_auth_able`, `del_auth_able`, `use_pda`, `use_android`, `data_created`, `auth_cate_code`, `code`, `name`)";
            sQuery += " VALUES";
            sQuery += " (1, 1, 1, 1, 0, 0, NOW(), 91, 'MakeYeoSlipManageUC_NORMAL', '생산등록(역생산)')";
            GVar.Db.ExecuteNonQuery(sQuery);
            sQuery = "";
            sQuery += "INSERT INTO `authority_set` (auth_group_code, auth_item_code, view_auth_allow, input_auth_allow, edit_auth_allow, del_auth_allow, data_created)";
            sQuery += " SELECT DISTINCT auth_group_code, 'MakeYeoSlipManageUC_NORMAL', 1, 1, 1, 1, NOW() FROM authority_set";
            GVar.Db.ExecuteNonQuery(sQuery);


            // [생산공정별 진행현황]
            sQuery = "";
            sQuery += "INSERT INTO `authority_item` (`view_auth_able`, `input_auth_able`, `edit_auth_able`, `del_auth_able`, `use_pda`, `use_android`, `data_created`, `auth_cate_code`, `code`, `name`)";
            sQuery += " VALUES";
            // This progress report is registered with all four rights set to 1 and a grant, unlike
            // the three report items after it.
            sQuery += " (1, 1, 1, 1, 0, 0, NOW(), 91, 'MakeProcessReportUC', '생산공정별 진행현황')";
            GVar.Db.ExecuteNonQuery(sQuery);
            sQuery = "";
            sQuery += "INSERT INTO `authority_set` (auth_group_code, auth_item_code, view_auth_allow, input_auth_allow, edit_auth_allow, del_auth_allow, data_created)";
            sQuery += " SELECT DISTINCT auth_group_code, 'MakeProcessReportUC', 1, 1, 1, 1, NOW() FROM authority_set";
            GVar.Db.ExecuteNonQuery(sQuery);

            // [제품별 생산원가]
            sQuery = "";
            sQuery += "INSERT INTO `authority_item` (`view_auth_able`, `input_auth_able`, `edit_auth_able`, `del_auth_able`, `use_pda`, `use_android`, `data_created`, `auth_cate_code`, `code`, `name`)";
            // The report items from here on use INSERT ... SELECT FROM dual WHERE NOT EXISTS, so
            // each is skipped when its code is already present. They allow viewing only:
            // view_auth_able is 1 and the rest are 0. No authority_set grant follows them in this
            // method.
            sQuery += " SELECT ";
            sQuery += " 1, 0, 0, 0, 0, 0, NOW(), 91, 'MakeProductPriceReportUC', '제품별 생산원가' FROM dual ";
            sQuery += " WHERE NOT EXISTS ( SELECT * FROM authority_item WHERE code = 'MakeProductPriceReportUC') ";
            GVar.Db.ExecuteNonQuery(sQuery);

            //AddonExpriation == 1 이면 생산에서도 소비기한 입력받도록
            if(GVar.ConfigDB.AddonExpriation)
            {
                #region 생산디테일,마스터 소비기한 컬럼 추가
                // Runs only when the expiration add-on flag is set. Both new makelist_m columns
                // are nullable with default NULL, so no row needs a value. expriation_midx is not
                // a foreign key on makelist_m, unlike on the detail table below.
                sQuery = "ALTER TABLE `makelist_m`";
                sQuery += " ADD COLUMN `expriation_date` DATE NULL DEFAULT NULL COMMENT '소비기한',";
                sQuery += " ADD COLUMN `expriation_midx` INT(11) NULL DEFAULT NULL COMMENT '소비기한입고KEY'";

                GVar.Db.ExecuteNonQuerySilent(sQuery);
                #endregion
                #region 생산디테일별 소비기한 입력 테이블
                // Splits a makelist_d row into expiration-dated portions. (midx, seq) must match
                // makelist_d, and expriation_seq numbers the portions per product. A material row
                // of qty 30 could be stored as two portions of 10 and 20; nothing in the schema
                // checks that portions add up to the detail qty.
                sQuery = "CREATE TABLE `makelist_d_expriation` (";
                sQuery += " `midx` INT(11) NOT NULL COMMENT '마스터번호',";
                sQuery += " `seq` INT(11) NOT NULL COMMENT '디테일순번',";
                sQuery += " `pcode` INT(11) NOT NULL COMMENT '상품코드',";
                sQuery += " `expriation_seq` INT(11) NOT NULL DEFAULT '0' COMMENT '소비기한 순번',";
                sQuery += " `expriation_date` DATE NOT NULL COMMENT '소비기한/제조일자',";
                sQuery += " `qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '수량',";
                sQuery += " `expriation_midx` INT(11) NULL DEFAULT NULL COMMENT '소비기한입고KEY',";
                sQuery += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
                sQuery += " PRIMARY KEY(`midx`, `seq`, `pcode`, `expriation_seq`),";
                sQuery += " INDEX `fk_makelist_d_expriation__pcode` (`pcode`),";
                sQuery += " INDEX `fk_makelist_d_expriation__udi_midx` (`expriation_midx`),";
                sQuery += " CONSTRAINT `fk_makelist_d_expriation__midx_seq` FOREIGN KEY(`midx`, `seq`) REFERENCES `makelist_d` (`midx`, `seq`) ON UPDATE CASCADE ON DELETE CASCADE,";
                sQuery += " CONSTRAINT `fk_makelist_d_expriation__pcode` FOREIGN KEY(`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
                // expriation_stock must exist for this constraint. Deleting one of its rows
                // deletes the portions linked to it, while a product with portions cannot be
                // deleted.
                sQuery += " CONSTRAINT `fk_makelist_d_expriation__expriation_midx` FOREIGN KEY(`expriation_midx`) REFERENCES `expriation_stock` (`midx`) ON UPDATE CASCADE ON DELETE CASCADE";
                sQuery += " )";
                sQuery += " COMMENT = '[소비기한]생산 원재료 불출내역'";
                // COLLATE utf8_general_ci without a CHARSET clause implies the utf8 character set,
                // matching the CHARSET utf8 of the other tables.
                sQuery += " COLLATE = 'utf8_general_ci'";
                sQuery += " ENGINE = INNODB";

                GVar.Db.ExecuteNonQuerySilent(sQuery);
                #endregion
            }

            //AddonLotManage == 1 이면 생산에서도 로트번호 입력받도록
            if(GVar.ConfigDB.AddonLotManage)
            {
                #region 생산디테일,마스터 로트번호 컬럼 추가
                // Runs only when the lot add-on flag is set. lot_code is NOT NULL with no default.
                // makelist_m has no rows yet, so the ALTER goes through, but later inserts under
                // strict SQL mode must name lot_code or fail; non-strict mode stores an empty
                // string.
                sQuery = "ALTER TABLE `makelist_m`";
                sQuery += " ADD COLUMN `lot_code`  VARCHAR(50)  NOT NULL COMMENT '로트번호',";
                sQuery += " ADD COLUMN `mj_lot_midx` INT(11) NULL DEFAULT NULL COMMENT '로트입고KEY'";

                GVar.Db.ExecuteNonQuerySilent(sQuery);
                #endregion
                #region 생산디테일별 로트번호 입력 테이블
                // Same shape as the expiration table, with lot_code_seq numbering the lots per
                // product on a makelist_d row. mj_lot_stock must exist for the constraint, and
                // deleting a lot stock row removes the rows linked to it.
                sQuery = "CREATE TABLE `makelist_d_mj_lot` (";
                sQuery += " `midx` INT(11) NOT NULL COMMENT '마스터번호',";
                sQuery += " `seq` INT(11) NOT NULL COMMENT '디테일순번',";
                sQuery += " `pcode` INT(11) NOT NULL COMMENT '상품코드',";
                sQuery += " `lot_code_seq` INT(11) NOT NULL DEFAULT '0' COMMENT '로트순번',";
                sQuery += " `lot_code`  VARCHAR(50)  NOT NULL COMMENT '로트번호',";
                sQuery += " `qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '수량',";
                sQuery += " `mj_lot_midx` INT(11) NULL DEFAULT NULL COMMENT '로트입고KEY',";
                sQuery += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
                // The key includes pcode even though (midx, seq) already names a single makelist_d
                // row. The schema does not check that this pcode equals the detail row's pcode.
                sQuery += " PRIMARY KEY(`midx`, `seq`, `pcode`, `lot_code_seq`),";
                sQuery += " INDEX `fk_makelist_d_mj_lot__pcode` (`pcode`),";
                sQuery += " INDEX `fk_makelist_d_mj_lot__mj_lot_midx` (`mj_lot_midx`),";
                sQuery += " CONSTRAINT `fk_makelist_d_mj_lot__midx_seq` FOREIGN KEY(`midx`, `seq`) REFERENCES `makelist_d` (`midx`, `seq`) ON UPDATE CASCADE ON DELETE CASCADE,";
                sQuery += " CONSTRAINT `fk_makelist_d_mj_lot__pcode` FOREIGN KEY(`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
                sQuery += " CONSTRAINT `fk_makelist_d_mj_lot__mj_lot_midx` FOREIGN KEY(`mj_lot_midx`) REFERENCES `mj_lot_stock` (`midx`) ON UPDATE CASCADE ON DELETE CASCADE";
                sQuery += " )";
                sQuery += " COMMENT = '[로트번호제품] 원재료 불출내역'";
                sQuery += " COLLATE = 'utf8_general_ci'";
                sQuery += " ENGINE = INNODB";

                GVar.Db.ExecuteNonQuerySilent(sQuery);
                #endregion
            }

            // [월별 생산 보고서]
            sQuery = "";
            // Guarded like the cost report item, so this view-only item is added at most once and
            // left untouched on later runs.
            sQuery += "INSERT INTO `authority_item` (`view_auth_able`, `input_auth_able`, `edit_auth_able`, `del_auth_able`, `use_pda`, `use_android`, `data_created`, `auth_cate_code`, `code`, `name`)";
            sQuery += " SELECT ";
            sQuery += " 1, 0, 0, 0, 0, 0, NOW(), 91, 'MakeMonthProductReportUC', '월별 생산 보고서' FROM dual ";
            sQuery += " WHERE NOT EXISTS ( SELECT * FROM authority_item WHERE code = 'MakeMonthProductReportUC') ";
            GVar.Db.ExecuteNonQuery(sQuery);

            // [원재료 사용현황 조회]
            sQuery = "";
            // Last view-only item, with the same NOT EXISTS guard and no grant. It is inserted
            // after the config-dependent blocks, so it is added whatever the flags are.
            sQuery += "INSERT INTO `authority_item` (`view_auth_able`, `input_auth_able`, `edit_auth_able`, `del_auth_able`, `use_pda`, `use_android`, `data_created`, `auth_cate_code`, `code`, `name`)";
            sQuery += " SELECT ";
            sQuery += " 1, 0, 0, 0, 0, 0, NOW(), 91, 'MakeMaterialUsageReportUC', '원재료 사용현황 조회' FROM dual ";
            sQuery += " WHERE NOT EXISTS ( SELECT * FROM authority_item WHERE code = 'MakeMaterialUsageReportUC') ";
            GVar.Db.ExecuteNonQuery(sQuery);
            #endregion

            // true is returned unconditionally after the last statement, so the caller cannot tell
            // from it whether the config-dependent blocks ran.
            return true;

        } // end of Update_DB__생산 사용 위한 테이블, 권한 등록. 
        #endregion

    }
}
