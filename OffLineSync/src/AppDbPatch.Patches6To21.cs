/*
 * Upgrades the local database schema in steps 6 through 21, one private method per step, all run
 * through the shared m_db helper. Each step creates tables, adds columns, seeds code_dictionary
 * and other lookup rows, or reshapes existing data to fit the new columns. Statements inside a
 * step are ordered so a table or column exists before any statement writes to it. Every step ends
 * by returning true; no shown path returns false.
 */
namespace J3Main
{
    using System;
    using System.Data;

    internal partial class AppDbPatch
    {
        /// <summary>
        /// Adds a load-place column and minimum/maximum quantity columns to product_d, then fills
        /// them from product_loadplace, taking one source row per ocode and pcode pair.
        /// </summary>
        private bool Patch_v6()
        {

            // ◆ 거래처 상품 : 출고지 항목 추가.
            string sql = string.Empty;
            // Two double-quote characters written back to back form an empty string literal inside
            // the generated SQL, so the new column's default is the empty string.
            char dq = '\"';
            // The loadplace column is NOT NULL, so a default is required for existing product_d
            // rows to take a value.
            sql = " ALTER TABLE `product_d` ADD COLUMN `loadplace` VARCHAR(50) NOT NULL DEFAULT " + dq.ToString() + dq.ToString();
            m_db.ExecuteNonQuery(sql);

            // ◆ 거래처 상품 단가 : 최소 ~ 최대 미결수량.
            sql = " ALTER TABLE `product_d` ADD COLUMN `min_optimum_qty` DOUBLE NOT NULL DEFAULT 0 ";
            m_db.ExecuteNonQuery(sql);
            // The maximum column is added right after the minimum one; both must exist before the
            // reset and copy statements below touch them.
            sql = " ALTER TABLE `product_d` ADD COLUMN `max_optimum_qty` DOUBLE NOT NULL DEFAULT 0 ";
            m_db.ExecuteNonQuery(sql);

            // Sets every existing product_d row to zero first, so products with no matching
            // product_loadplace row keep 0 after the copy loop.
            sql = "UPDATE product_d SET min_optimum_qty = 0, max_optimum_qty = 0";
            m_db.ExecuteNonQuery(sql);

            // Remains null when GetDataTable returns null, and the copy step is then skipped.
            DataTable dt = null;
            int chk_row_cnt = 0;

            // For each ocode and pcode pair, the inner subquery finds the smallest scode and the
            // join keeps only the row with that scode. Example: rows (ocode 1, pcode 10, scode 3)
            // and (1, 10, 5) give b.scode = 3, so only the scode 3 row's values are copied. If two
            // rows share the smallest scode, both come back and the later UPDATE overwrites the
            // earlier one.
            sql = "SELECT a.ocode, a.pcode, a.scode, a.loadplace, a.min_optimum_qty, a.max_optimum_qty ";
            sql += " FROM product_loadplace as a ";
            sql += " inner join(SELECT a.ocode, a.pcode, MIN(a.scode) as scode ";
            sql += " FROM product_loadplace AS a ";
            sql += " GROUP BY a.ocode, a.pcode) as b on a.ocode = b.ocode and a.pcode = b.pcode and a.scode = b.scode ";
            dt = m_db.GetDataTable(sql, true, false);
            if( dt != null )
            {
                // When the query returns no rows, the loop body never runs and product_d keeps the
                // zeros and empty defaults.
                chk_row_cnt = dt.Rows.Count;
                if( chk_row_cnt > 0 )
                {
                    // Runs one UPDATE per selected product_loadplace row, matched to product_d by
                    // pcode and ocode.
                    for( int i = 0; i < chk_row_cnt; i++ )
                    {
                        DataRow row = dt.Rows[ i ];
                        sql = "UPDATE product_d SET";
                        // Single quotes inside the load-place text are doubled so the value stays
                        // a valid quoted SQL string literal.
                        sql += " loadplace = '" + row["loadplace"].ToString().Replace("'", "''") + "'";
                        // The quantity values are written into the SQL unquoted, as numbers.
                        sql += " ,min_optimum_qty = " + row["min_optimum_qty"]?.ToString();
                        sql += " ,max_optimum_qty = " + row["max_optimum_qty"]?.ToString();
                        sql += " WHERE ";
                        // The key values are also written unquoted, so pcode and ocode are
                        // compared as numbers.
                        sql += " pcode = " + row["pcode"]?.ToString();
                        sql += " AND ocode = " + row["ocode"]?.ToString();
                        m_db.ExecuteNonQuery(sql);
                    }
                }
            }

            // Returns true whether or not any rows were copied.
            return true;
        }

        /// <summary>
        /// Adds a total_length column to receipt_m with a default of 42.
        /// </summary>
        private bool Patch_v7()
        {

            // ◆ 전표 출력 폭 항목 추가.
            string sql = string.Empty;
            sql = " ALTER TABLE `receipt_m` ADD COLUMN `total_length` TINYINT NOT NULL DEFAULT 42 "; m_db.ExecuteNonQuery(sql);
            // Sets 42 on every existing receipt_m row as well, so old and new rows carry the same
            // width.
            sql = " UPDATE `receipt_m` SET `total_length` = 42"; m_db.ExecuteNonQuery(sql);

            return true;
        }

        /// <summary>
        /// Adds an email text column to constrt that defaults to an empty string.
        /// </summary>
        private bool Patch_v8()
        {

            string sql = string.Empty;
            sql = "";
            sql = " ALTER TABLE `constrt`";
            sql += " ADD COLUMN `email` VARCHAR(50) NOT NULL DEFAULT '' ";
            m_db.ExecuteNonQuery(sql);

            return true;
        }

        /// <summary>
        /// Creates the aslist_m and aslist_d tables. It adds account and login columns to bankbook,
        /// creates the bank_log table and registers one code_dictionary entry.
        /// </summary>
        private bool Patch_v9()
        {
            string sql = string.Empty;

            sql = "";
            // aslist_m is keyed by its auto-numbered midx alone, so each header row gets its own
            // number.
            sql = "CREATE TABLE `aslist_m` (";
            sql += "`midx`          AUTOINCREMENT ,"; // 글번호
            sql += "`dealdate`      DATE         NOT NULL             ,"; // 거래일
            sql += "`plandate`      DATE         NOT NULL             ,"; // 계획일
            sql += "`ccode`         INT          NOT NULL             ,"; // 거래처코드
            sql += "`ocode`         INT          NOT NULL DEFAULT 1 ,"; // 사업장코드
            sql += "`charge_code`   INT          NOT NULL DEFAULT 0 ,"; // 담당자
            sql += "`input_type`    TINYINT      NOT NULL DEFAULT 0 ,"; // 입력구분 사용안함
            sql += "`remarks`       VARCHAR(100) NOT NULL DEFAULT ''  ,"; // 비고
            sql += "`data_created`  DATETIME     NOT NULL             ,"; // 자료생성날짜.
            sql += "`data_creator`  INT          NOT NULL DEFAULT 0 ,"; // 자료생성자
            sql += "`data_updated`  DATETIME     NOT NULL DEFAULT NOW(),"; // 자료수정날짜
            sql += "`data_updater`  INT          NOT NULL DEFAULT 0 ,"; // 자료수정자
            sql += "PRIMARY KEY (`midx`)";
            sql += ") ";
            m_db.ExecuteNonQuery(sql);

            sql = "";
            // aslist_d is keyed by midx plus seq, so several detail rows can hang off one midx,
            // each with a distinct seq.
            sql = "CREATE TABLE `aslist_d` (";
            sql += "`midx`          INT          NOT NULL             ,";
            sql += "`seq`           INT          NOT NULL DEFAULT '0' ,";
            sql += "`pcode`         INT          NOT NULL             ,"; // 제품코드
            sql += "`pname`         VARCHAR(100) NOT NULL DEFAULT ''  ,"; // 시설명
            sql += "`pnorm`         VARCHAR(100) NOT NULL DEFAULT ''  ,"; // 규격
            sql += "`asmemo`        TEXT                              ,"; // 작업내용
            sql += "`cost`          DOUBLE       NOT NULL DEFAULT '0' ,"; // 수가
            sql += "`cname`         VARCHAR(30)  NOT NULL DEFAULT ''  ,"; // 고객명
            sql += "`ctel`          VARCHAR(20)  NOT NULL DEFAULT ''  ,"; // 고객전화
            sql += "`remarks`       VARCHAR(100) NOT NULL DEFAULT ''  ,"; // 비고
            sql += "`asstat`        TINYINT      NOT NULL DEFAULT '0' ,"; // AS진행상태
            sql += "`input_type`    TINYINT      NOT NULL DEFAULT '0' ,"; // 입력구분
            sql += "`data_created`  DATETIME     NOT NULL             ,"; // 자료생성날짜.
            sql += "`data_creator`  INT          NOT NULL DEFAULT '0' ,"; // 자료생성자
            sql += "`data_updated`  DATETIME     NOT NULL DEFAULT NOW(),"; // 자료수정날짜
            sql += "`data_updater`  INT          NOT NULL DEFAULT '0' ,"; // 자료수정자
            sql += "PRIMARY KEY (`midx`,`seq`)";
            sql += ");";
            m_db.ExecuteNonQuery(sql);

            // 계좌관리프로그램 보안및 로그기능추가 (2019-04-19)
            sql = " ALTER TABLE `bankbook` ADD COLUMN `pwd` VARCHAR(100) NOT NULL DEFAULT ''"; m_db.ExecuteNonQuery(sql);
            // Each bankbook column is added by its own statement, and all of them except
            // dealdatetime are NOT NULL with a default, so existing bankbook rows take valid
            // values.
            sql = " ALTER TABLE `bankbook` ADD COLUMN `bid` VARCHAR(50) NOT NULL DEFAULT '' "; m_db.ExecuteNonQuery(sql);
            sql = " ALTER TABLE `bankbook` ADD COLUMN `bpwd` VARCHAR(100) NOT NULL DEFAULT '' "; m_db.ExecuteNonQuery(sql);
            sql = " ALTER TABLE `bankbook` ADD COLUMN `idnum` VARCHAR(100) NOT NULL DEFAULT '' "; m_db.ExecuteNonQuery(sql);
            sql = " ALTER TABLE `bankbook` ADD COLUMN `buse` TINYINT NOT NULL DEFAULT 0"; m_db.ExecuteNonQuery(sql);
            sql = " ALTER TABLE `bankbook` ADD COLUMN `dealdatetime` DATETIME NULL "; m_db.ExecuteNonQuery(sql);
            sql = " ALTER TABLE `bankbook` ADD COLUMN `ipwd` VARCHAR(100) NOT NULL DEFAULT '' "; m_db.ExecuteNonQuery(sql);
            sql = " ALTER TABLE `bankbook` ADD COLUMN `part` TINYINT NOT NULL DEFAULT 0"; m_db.ExecuteNonQuery(sql);
            sql = " ALTER TABLE `bankbook` ADD COLUMN `wid` VARCHAR(50) NOT NULL DEFAULT '' "; m_db.ExecuteNonQuery(sql);
            sql = " ALTER TABLE `bankbook` ADD COLUMN `wpwd` VARCHAR(100) NOT NULL DEFAULT '' "; m_db.ExecuteNonQuery(sql);
            sql = " ALTER TABLE `bankbook` ADD COLUMN `edate` VARCHAR(10) NOT NULL DEFAULT '' "; m_db.ExecuteNonQuery(sql);

            sql = "";
            // bank_log is keyed by its auto-numbered code. linktype is the one nullable column and
            // defaults to NULL.
            sql = "CREATE TABLE `bank_log` (";
            sql += "`code`            AUTOINCREMENT ,";// 코드
            sql += "`bkname`          VARCHAR(30)  NOT NULL DEFAULT ''     ,";// 통장별칭
            sql += "`number`          VARCHAR(20)  NOT NULL DEFAULT ''     ,";
            sql += "`dealdate`        VARCHAR(10)  NOT NULL DEFAULT ''     ,";
            sql += "`gubun`           VARCHAR(50)  NOT NULL DEFAULT ''     ,";
            sql += "`save`            DOUBLE       NOT NULL DEFAULT 0    ,";
            sql += "`pay`             DOUBLE       NOT NULL DEFAULT 0    ,";
            sql += "`bkorder`         INT          NOT NULL DEFAULT 0    ,";
            sql += "`bankbook_code`   INT          NOT NULL DEFAULT 0    ,";
            sql += "`linkcode`        INT          NOT NULL DEFAULT 0    ,";
            sql += "`linktype`        TINYINT      NULL     DEFAULT NULL ,";
            sql += "`data_created`    DATETIME     NOT NULL             ,"; // 자료생성날짜.
            sql += "`data_creator`    INT          NOT NULL DEFAULT 0 ,"; // 자료생성자
            sql += "`data_updated`    DATETIME     NOT NULL DEFAULT NOW(),"; // 자료수정날짜
            sql += "`data_updater`    INT          NOT NULL DEFAULT 0 ,"; // 자료수정자
            sql += "PRIMARY KEY(code)";
            sql += ") ";
            m_db.ExecuteNonQuery(sql);

            sql = "";
            // Adds code 80 under category 7 of code_dictionary. Running this again would insert
            // the same pair a second time.
            sql += "INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`, `remarks`) VALUES (7, 80, '계좌연동', '은행계좌 연계관리에서 넘김')";
            m_db.ExecuteNonQuery(sql);
            return true;
        }

        /// <summary>
        /// Adds a b_logcode integer column, default 0, to both the receive and payment tables.
        /// </summary>
        private bool Patch_v10()
        {

            //◆ receive테이블서 bank_logcode 생성 
            string sql = string.Empty;
            sql = "";
            sql = " ALTER TABLE `receive`";
            sql += " ADD COLUMN `b_logcode` INT NOT NULL DEFAULT 0";
            m_db.ExecuteNonQuery(sql);

            sql = "";
            sql = " ALTER TABLE `payment`";
            sql += " ADD COLUMN `b_logcode` INT NOT NULL DEFAULT 0";
            m_db.ExecuteNonQuery(sql);

            return true;
        }


        /// <summary>
        /// Creates code category 24 with its three values, then adds an acnt_stat and an
        /// accountbook_code column to buy_m and sale_m.
        /// </summary>
        private bool Patch_v11()
        {
            // The category row and its codes 0, 1 and 2 are inserted before the columns whose
            // descriptive text refers to CAT:24 with those same three values.
            m_db.ExecuteNonQuery("INSERT INTO `code_dict_category` (`code`, `name`) VALUES (24, '회계반영 상태')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES (24, 0, '미반영')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES (24, 1, '계산서기준')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`) VALUES (24, 2, '전표기준')");

            m_db.AddColumn(false, "buy_m", "acnt_stat", DB_TYPE_TINYINT, false, "0", "회계반영 상태[CAT:24]{0:미반영, 1:계산서기준, 2:전표기준}");
            // accountbook_code is passed true and "NULL" as its default, unlike acnt_stat, which
            // is passed false and "0".
            m_db.AddColumn(false, "buy_m", "accountbook_code", "INT", true, "NULL", "회계전표코드");
            m_db.AddColumn(false, "sale_m", "acnt_stat", DB_TYPE_TINYINT, false, "0", "회계반영 상태[CAT:24]{0:미반영, 1:계산서기준, 2:전표기준}");
            m_db.AddColumn(false, "sale_m", "accountbook_code", "INT", true, "NULL", "회계전표코드");

            return true;
        }

        /// <summary>
        /// Adds a smsnonuse flag to customers; its descriptive text gives 0 and 1 as the allowed
        /// values.
        /// </summary>
        private bool Patch_v12()
        {
            m_db.AddColumn(false, "customers", "smsnonuse", DB_TYPE_TINYINT1, false, "0", "문자발송안함 {0:발송함,1:안함}");

            return true;
        }

        /// <summary>
        /// Adds account code, bowl quantity and bowl barcode columns to several tables. It then
        /// exchanges the etax_appv_no and etax_srvc_no values in sale_tax_m, using a column that
        /// exists only for the length of this step.
        /// </summary>
        private bool Patch_v13()
        {
            //거래처 매출, 매입 계정과목코드 필드 추가
            m_db.AddColumn(false, "customers", "acnt_code_sale", "VARCHAR(5)", false, "10800", "매출 계정과목코드");
            // Default account codes are given as text: customers get 10800 and 25100, and
            // product_d further down gets 40100 and 14600.
            m_db.AddColumn(false, "customers", "acnt_code_buy", "VARCHAR(5)", false, "25100", "매입 계정과목코드");

            //제품 볼수량 필드 추가
            m_db.AddColumn(false, "product_m", "bowlpackqty", "INT", false, "0", "볼내품수량");

            //제품 바코드 필드 추가
            m_db.AddColumn(false, "product_m", "bowl_bcode1", "VARCHAR(50)", true, "NULL", "볼 바코드1");
            // The three bowl barcode columns are passed true with a "NULL" default, the same
            // pairing used elsewhere for nullable columns.
            m_db.AddColumn(false, "product_m", "bowl_bcode2", "VARCHAR(50)", true, "NULL", "볼 바코드2");
            m_db.AddColumn(false, "product_m", "bowl_bcode3", "VARCHAR(50)", true, "NULL", "볼 바코드3");

            //거래상품 매출, 매입 계정과목코드 필드 추가
            m_db.AddColumn(false, "product_d", "acnt_code_sale", "VARCHAR(5)", false, "40100", "매출 계정과목코드");
            m_db.AddColumn(false, "product_d", "acnt_code_buy", "VARCHAR(5)", false, "14600", "매입 계정과목코드");
            m_db.AddColumn(false, "product_d", "acnt_tax_non", DB_TYPE_TINYINT, false, "0", "부가세 불공제(경비처리) 여부");

            //각 트랜의 볼 수량 필드 추가
            m_db.AddColumn(false, "sale_d", "bowl_qty", "DOUBLE", false, "0", "볼 수량");
            // The same bowl_qty column, DOUBLE with default 0, goes onto each order, estimate and
            // trade detail table. The two stock-move tables name it qty_bowl instead.
            m_db.AddColumn(false, "buy_d", "bowl_qty", "DOUBLE", false, "0", "볼 수량");
            m_db.AddColumn(false, "estimate_d", "bowl_qty", "DOUBLE", false, "0", "볼 수량");
            m_db.AddColumn(false, "sale_ord_d", "bowl_qty", "DOUBLE", false, "0", "볼 수량");
            m_db.AddColumn(false, "buy_ord_d", "bowl_qty", "DOUBLE", false, "0", "볼 수량");
            m_db.AddColumn(false, "stock_move", "qty_bowl", "DOUBLE", false, "0", "볼 수량");
            m_db.AddColumn(false, "stock_move_plan", "qty_bowl", "DOUBLE", false, "0", "볼 수량");

            //전표 출금, 입금테이블에 관리구분(userstype)레코드 추가
            m_db.AddColumn(false, "receive", "userstype", "VARCHAR(50)", false, "''", "관리구분");
            // These defaults are passed as "''", a quoted empty string, where v14 below passes ""
            // for its default.
            m_db.AddColumn(false, "payment", "userstype", "VARCHAR(50)", false, "''", "관리구분");

            //전자세금계산서 임시승인번호 추가해서 모두 한칸씩 위로
            m_db.AddColumn(false, "sale_tax_m", "etax_temp_no", "VARCHAR(24)", false, "''", "임시");

            // Runs first so that an empty approval number is filled from the service number before
            // the swap. Example: appv '' and srvc 'S1' end up as appv 'S1' and srvc 'S1'.
            string sql = " update sale_tax_m set etax_appv_no = etax_srvc_no where etax_appv_no = ''";
            m_db.ExecuteNonQuery(sql);

            // Keeps the approval number in the temporary column, because the next statement
            // overwrites etax_appv_no.
            sql = " update sale_tax_m set etax_temp_no = etax_appv_no";
            m_db.ExecuteNonQuery(sql);

            // Example: appv 'A1' and srvc 'S1' become appv 'S1' here, while temp still holds 'A1'.
            sql = " update sale_tax_m set etax_appv_no = etax_srvc_no";
            m_db.ExecuteNonQuery(sql);

            // Completes the swap: srvc becomes 'A1', so the example row ends with appv 'S1' and
            // srvc 'A1'.
            sql = " update sale_tax_m set etax_srvc_no = etax_temp_no";
            m_db.ExecuteNonQuery(sql);

            // The temporary column is dropped only after all four updates have read from it.
            sql = " ALTER TABLE `sale_tax_m` DROP COLUMN `etax_temp_no`";
            m_db.ExecuteNonQuery(sql);

            return true;
        }

        /// <summary>
        /// Adds an acnt_code text column to bankbook.
        /// </summary>
        private bool Patch_v14()
        {
            m_db.AddColumn(false, "bankbook", "acnt_code", "VARCHAR(5)", false, "", "회계계정과목코드");

            return true;
        }

        /// <summary>
        /// Adds a stockuseup column to product_m and registers codes 46 and 47 under category 7 of
        /// code_dictionary.
        /// </summary>
        private bool Patch_v15()
        {
            m_db.AddColumn(false, "product_m", "stockuseup", DB_TYPE_TINYINT, false, "0", "재고소진예상일");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`, `remarks`) VALUES  (7, 46, '온주자동등록', '온라인 주문자료 매출 자동 등록 기능')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`, `remarks`) VALUES (7, 47, '자동매입등록', '매출에서 자동매입등록 처리')");
            return true;
        }

        /// <summary>
        /// Creates the product_unit table and seeds five units. It then carries over unit names
        /// already typed into product_m, adds a receipt_base row and creates the accountbook_log
        /// table.
        /// </summary>
        private bool Patch_v16()
        {
            string sql;
            char dq = '\"';

            // 단위 테이블
            sql = " CREATE TABLE `product_unit` ( `code`          INT          NOT NULL              , `name`          VARCHAR(50)  NOT NULL DEFAULT " + dq.ToString() + dq.ToString() + ", `remarks`       VARCHAR(100) NOT NULL DEFAULT " + dq.ToString() + dq.ToString() + ", `use_stop_yn`   TINYINT      NOT NULL DEFAULT 0    , `data_created`  DATETIME     NOT NULL              , `data_creator`  INT          NOT NULL DEFAULT 0    , `data_updated`  DATETIME     NOT NULL DEFAULT NOW(), `data_updater`  INT          NOT NULL DEFAULT 0    , PRIMARY KEY (`code`) ) ";
            m_db.ExecuteNonQuery(sql);

            // The seeded codes run from 0 to 4, with code 0 holding the unassigned entry.
            m_db.ExecuteNonQuery("INSERT INTO `product_unit` (`code`, `name`, `data_created`) VALUES (0, '(미지정)', NOW())");
            m_db.ExecuteNonQuery("INSERT INTO `product_unit` (`code`, `name`, `data_created`) VALUES (1, '세트', NOW())");
            m_db.ExecuteNonQuery("INSERT INTO `product_unit` (`code`, `name`, `data_created`) VALUES (2, 'EA', NOW())");
            m_db.ExecuteNonQuery("INSERT INTO `product_unit` (`code`, `name`, `data_created`) VALUES (3, 'kg', NOW())");
            m_db.ExecuteNonQuery("INSERT INTO `product_unit` (`code`, `name`, `data_created`) VALUES (4, 'mm', NOW())");

            // 상품일람에서 단위에 기입해 두었던 단위 항목 추가 처리
            sql = " SELECT unit AS unitvalue FROM product_m WHERE unit NOT IN ( '', '세트', 'EA' , 'kg', 'mm')  GROUP BY unit";
            // GROUP BY returns each leftover unit text once. The NOT IN list must match the seeded
            // names above, or those names would be carried over a second time.
            DataTable dtu = m_db.GetDataTable(sql, true, false);

            sql = " SELECT code, name FROM product_unit ";
            // Takes a snapshot of product_unit once, before the loop, for the duplicate check.
            // Rows inserted inside the loop are not added to it, but the GROUP BY already makes
            // each unit text distinct.
            DataTable dtu2 = m_db.GetDataTable(sql, true, false);

            // For example, product_m units 'EA', 'box', 'box' and 'pack' leave 'box' and 'pack' in
            // dtu, each inserted once.
            foreach( DataRow row in dtu.Rows ) {
                // A new code is asked for on every pass, after any insert made by an earlier pass.
                // The value is used only when the name is not found in the snapshot.
                int seq = m_db.GetNextSeq("product_unit", "code", "", -1);

                // Single quotes are doubled so the name can sit inside the DataTable.Select filter
                // string. This also catches product_m units equal to the unassigned seed name,
                // which the NOT IN list does not exclude.
                DataRow[] chkRow = dtu2.Select(" name = '" + row["unitvalue"].ToString().Replace("'", "''") + "'");
                if( chkRow.Length == 0 ) {
                    sql = " INSERT INTO product_unit ( code, name, data_created) VALUES (";
                    sql += seq.ToString() + ", '" + row["unitvalue"].ToString().Replace("'", "''") + "', NOW() )";
                    m_db.ExecuteNonQuery(sql);
                }
            }

            // 전표출력에서 전표비고 추가.
            m_db.ExecuteNonQuery("INSERT INTO `receipt_base` (`code`, `rep_name`, `rep_alias`, `rep_col`, `rep_type`, `data_type`, `data_created`) VALUES (35, '전표비고', '비고', 'remarks', 0, 0, NOW())");

            //거래전표 분개 분개 로그 테이블 추가
            sql = "CREATE TABLE `accountbook_log` ("
                  + "  `logno`         AUTOINCREMENT,"
                  + "  `part`          SMALLINT     NOT NULL,"
                  + "  `midx`          INT          NOT NULL,"
                  + "  `seq`           INT          NOT NULL,"
                  + "  `dealdate`      DATE         NOT NULL,"
                  + "  `ocode`         INT          NOT NULL DEFAULT 1,"
                  + "  `account_code`  VARCHAR(5)   NOT NULL,"  // 전표계정과목
                  + "  `ac_ccode`      VARCHAR(6)       NULL,"  // 외상처리처 부서코드
                  + "  `brief_no`      SMALLINT          NULL,"  // 적요코드
                  + "  `brief_cont`    VARCHAR(100) NOT NULL DEFAULT " + dq.ToString() + dq.ToString() + ","  // 적요내용
                  + "  `dr_amt`        DOUBLE           NULL,"   // 차변금액
                  + "  `cr_amt`        DOUBLE           NULL,"   // 대변금액
                  + "  `charge_code`   INT          NOT NULL DEFAULT 0,"  // 담당자코드
                  + "  `dept_code`     INT          NOT NULL DEFAULT 0,"  // 부서명
                  + "  `pc_mac`        VARCHAR(100) NOT NULL DEFAULT " + dq.ToString() + dq.ToString() + ","
                  + "   `pc_ip`         VARCHAR(30)  NOT NULL DEFAULT " + dq.ToString() + dq.ToString() + ","
                  + "   `pc_name`       VARCHAR(50)  NOT NULL DEFAULT " + dq.ToString() + dq.ToString() + ","
                  + "   `app_ver`       VARCHAR(20)  NOT NULL DEFAULT " + dq.ToString() + dq.ToString() + ","
                  + "   `app_code`      SMALLINT      NOT NULL DEFAULT 0,"
                  + "  `data_created`  DATETIME     NOT NULL,"
                  + "  `data_creator`  INT          NOT NULL DEFAULT 0,"
                  + "  PRIMARY KEY (`logno`, `part`))";
            // accountbook_log is keyed by logno together with part.
            m_db.ExecuteNonQuery(sql);

            return true;
        }

        /// <summary>
        /// Adds a nullable dealnum_recv column to payment and receive, then creates the repairlist
        /// table with three indexes.
        /// </summary>
        private bool Patch_v17()
        {
            string sql = string.Empty;

            // 입출금전표에 명세서 번호 추가.
            m_db.AddColumn(false, "payment", "dealnum_recv", "VARCHAR(30)", true, "NULL", "입출금 명세서 번호");
            m_db.AddColumn(false, "receive", "dealnum_recv", "VARCHAR(30)", true, "NULL", "입출금 명세서 번호");

            sql = "";
            // repairlist is keyed by an auto-numbered code.
            sql = "CREATE TABLE `repairlist` (";
            sql += " `code`          AUTOINCREMENT,";
            sql += " `key_code`      VARCHAR(100) NOT NULL, ";
            sql += " `repair_type`   INT          NOT NULL DEFAULT 0,";
            sql += " `repair_state`  INT          NOT NULL DEFAULT 0,";
            sql += " `cale_date`     DATETIME     NULL,";
            sql += " `data_created`  DATETIME     NOT NULL,";
            sql += " PRIMARY KEY (`code`)";
            sql += " )";
            m_db.ExecuteNonQuery(sql);
            // The indexes on key_code, repair_type and repair_state are created after the table,
            // since each CREATE INDEX needs repairlist to exist.
            sql = "CREATE INDEX idx_repairlist_key_code ON repairlist(key_code)";
            m_db.ExecuteNonQuery(sql);
            sql = "CREATE INDEX idx_repairlist__repair_type ON repairlist(repair_type)";
            m_db.ExecuteNonQuery(sql);
            sql = "CREATE INDEX idx_repairlist__repair_state ON repairlist(repair_state)";
            m_db.ExecuteNonQuery(sql);

            return true;
        }

        /// <summary>
        /// Adds two previous-balance amounts and a nullable date to customers, then sets both
        /// amounts to 0 on every existing row.
        /// </summary>
        private bool Patch_v18()
        {
            m_db.AddColumn(false, "customers", "bef_arrear", "DOUBLE", false, "0", "이전 미불금");
            m_db.AddColumn(false, "customers", "bef_recvbl", "DOUBLE", false, "0", "이전 미수금");
            m_db.AddColumn(false, "customers", "bef_date", "DATE", true, "NULL", "이전 잔액일자");

            string sql = " update customers set bef_arrear = 0, bef_recvbl = 0";
            m_db.ExecuteNonQuery(sql);

            return true;
        }

        /// <summary>
        /// Creates the calclist_temp and calcmonthlist_temp tables. It adds four cost columns to
        /// sale_d and sale_d_set and four price columns to stock_move and stock_edit, zeroes them,
        /// and revises category 7 of code_dictionary.
        /// </summary>
        private bool Patch_v19()
        {
            string sql;
            char dq = '\"';

            sql = "";

            // calclist_temp allows one row per pcode, ocode, basem and calctype combination.
            sql = "CREATE TABLE `calclist_temp`( ";
            sql += " `pcode`         INT          NOT NULL  DEFAULT 0,";
            sql += " `ocode`         SMALLINT     NOT NULL  DEFAULT 1,";
            sql += " `basem`         VARCHAR(10)  NOT NULL  DEFAULT " + dq.ToString() + dq.ToString() + ",";
            sql += " `calctype`      SMALLINT     NOT NULL  DEFAULT 0,";
            sql += " PRIMARY KEY (`pcode`, `ocode`, `basem`, `calctype`))";
            m_db.ExecuteNonQuery(sql);

            // calcmonthlist_temp allows one row per basem value.
            sql = "CREATE TABLE `calcmonthlist_temp`( ";
            sql += " `basem`         VARCHAR(10)  NOT NULL  DEFAULT " + dq.ToString() + dq.ToString() + ",";
            sql += " `calcyn`        SMALLINT     NOT NULL  DEFAULT 0,";
            sql += " PRIMARY KEY (`basem`))";
            m_db.ExecuteNonQuery(sql);

            //sale_d  cost_amt_backf(실시간 원가계산 데이터(부가세포함)_선입선출),cost_amt_backf_novat(실시간 원가계산 데이터(부가세미포함)_선입선출),cost_amt_backa(실시간 원가계산 데이터(부가세포함)_이동평균),cost_amt_backa_novat(실시간 원가계산 데이터(부가세미포함)_이동평균) 생성
            m_db.AddColumn(false, "sale_d", "cost_amt_backf", "DOUBLE", false, "0", "실시간 원가계산 데이터(부가세포함)_선입선출");
            m_db.AddColumn(false, "sale_d", "cost_amt_backf_novat", "DOUBLE", false, "0", "실시간 원가계산 데이터(부가세미포함)_선입선출");
            m_db.AddColumn(false, "sale_d", "cost_amt_backa", "DOUBLE", false, "0", "실시간 원가계산 데이터(부가세포함)_이동평균");
            m_db.AddColumn(false, "sale_d", "cost_amt_backa_novat", "DOUBLE", false, "0", "실시간 원가계산 데이터(부가세미포함)_이동평균");

            // Each table's four new columns get an explicit zero on all rows right after they are
            // added. The same add-then-zero pattern repeats for sale_d_set, stock_move and
            // stock_edit.
            sql = "UPDATE sale_d SET cost_amt_backf = 0, cost_amt_backf_novat = 0, cost_amt_backa = 0, cost_amt_backa_novat = 0";
            m_db.ExecuteNonQuery(sql);

            //sale_d_set  cost_amt_backf(실시간 원가계산 데이터(부가세포함)_선입선출),cost_amt_backf_novat(실시간 원가계산 데이터(부가세미포함)_선입선출),cost_amt_backa(실시간 원가계산 데이터(부가세포함)_이동평균),cost_amt_backa_novat(실시간 원가계산 데이터(부가세미포함)_이동평균) 생성
            m_db.AddColumn(false, "sale_d_set", "cost_amt_backf", "DOUBLE", false, "0", "실시간 원가계산 데이터(부가세포함)_선입선출");
            m_db.AddColumn(false, "sale_d_set", "cost_amt_backf_novat", "DOUBLE", false, "0", "실시간 원가계산 데이터(부가세미포함)_선입선출");
            m_db.AddColumn(false, "sale_d_set", "cost_amt_backa", "DOUBLE", false, "0", "실시간 원가계산 데이터(부가세포함)_이동평균");
            m_db.AddColumn(false, "sale_d_set", "cost_amt_backa_novat", "DOUBLE", false, "0", "실시간 원가계산 데이터(부가세미포함)_이동평균");

            sql = "UPDATE sale_d_set SET cost_amt_backf = 0, cost_amt_backf_novat = 0, cost_amt_backa = 0, cost_amt_backa_novat = 0";
            m_db.ExecuteNonQuery(sql);

            //stock_move price_backf(실시간 원가계산 데이터(부가세포함)_선입선출),price_backf_novat(실시간 원가계산 데이터(부가세미포함)_선입선출),price_backa(실시간 원가계산 데이터(부가세포함)_이동평균),price_backa_novat(실시간 원가계산 데이터(부가세미포함)_이동평균 추가
            m_db.AddColumn(false, "stock_move", "price_backf", "DOUBLE", false, "0", "실시간 원가계산 데이터(부가세포함)_선입선출");
            m_db.AddColumn(false, "stock_move", "price_backf_novat", "DOUBLE", false, "0", "실시간 원가계산 데이터(부가세미포함)_선입선출");
            m_db.AddColumn(false, "stock_move", "price_backa", "DOUBLE", false, "0", "실시간 원가계산 데이터(부가세포함)_이동평균");
            m_db.AddColumn(false, "stock_move", "price_backa_novat", "DOUBLE", false, "0", "실시간 원가계산 데이터(부가세미포함)_이동평균");

            sql = "UPDATE stock_move SET price_backf = 0, price_backf_novat = 0, price_backa = 0, price_backa_novat = 0";
            m_db.ExecuteNonQuery(sql);

            //stock_edit price_backf(실시간 원가계산 데이터(부가세포함)_선입선출),price_backf_novat(실시간 원가계산 데이터(부가세미포함)_선입선출),price_backa(실시간 원가계산 데이터(부가세포함)_이동평균),price_backa_novat(실시간 원가계산 데이터(부가세미포함)_이동평균 추가
            m_db.AddColumn(false, "stock_edit", "price_backf", "DOUBLE", false, "0", "실시간 원가계산 데이터(부가세포함)_선입선출");
            m_db.AddColumn(false, "stock_edit", "price_backf_novat", "DOUBLE", false, "0", "실시간 원가계산 데이터(부가세미포함)_선입선출");
            m_db.AddColumn(false, "stock_edit", "price_backa", "DOUBLE", false, "0", "실시간 원가계산 데이터(부가세포함)_이동평균");
            m_db.AddColumn(false, "stock_edit", "price_backa_novat", "DOUBLE", false, "0", "실시간 원가계산 데이터(부가세미포함)_이동평균");

            sql = "UPDATE stock_edit SET price_backf = 0, price_backf_novat = 0, price_backa = 0, price_backa_novat = 0";
            m_db.ExecuteNonQuery(sql);

            /// 코드사전
            m_db.ExecuteNonQuery("UPDATE `code_dictionary` SET `name` = '자동생성(PC)', `remarks` = '회계전표 자동생성(PC)-사용종결' WHERE `cate_code` = 7 AND `code` = 50");
            m_db.ExecuteNonQuery("UPDATE `code_dictionary` SET `name` = '매입전표', `remarks` = '회계전표 자동생성(PC)-매입전표' WHERE `cate_code` = 7 AND `code` = 51");
            // Codes 52 through 56 are new inserts under category 7.
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`, `remarks`) VALUES (7, 52, '매출전표', '회계전표 자동생성(PC)-매출전표')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`, `remarks`) VALUES (7, 53, '출금', '회계전표 자동생성(PC)-출금전표')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`, `remarks`) VALUES (7, 54, '입금', '회계전표 자동생성(PC)-입금전표')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`, `remarks`) VALUES (7, 55, '매입계산서', '회계전표 자동생성(PC)-매입계산서')");
            m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`, `remarks`) VALUES (7, 56, '매출계산서', '회계전표 자동생성(PC)-매출계산서')");

            return true;
        }

        // 거래처 CMS정보추가- 2019-10-08
        private bool Patch_v20()
        {
            string sql = string.Empty;
            char dq = '\"';

            // Adds three CMS columns to customers, where the bank code defaults to the text '003',
            // then creates the approval_details table.
            m_db.AddColumn(false, "customers", "cms_bankcode", "VARCHAR(3)", false, "'003'", "CMS은행코드");
            m_db.AddColumn(false, "customers", "cms_acntnumber", "VARCHAR(20)", false, "''", "CMS코드");
            m_db.AddColumn(false, "customers", "cms_accountholder", "VARCHAR(50)", false, "''", "CMS예금주");

            sql = "";
            // approval_details is keyed by an auto-numbered code. Apart from old_code and
            // data_created, every column has a default.
            sql = "CREATE TABLE `approval_details` (";
            sql += "`code`             AUTOINCREMENT ,";
            sql += "`old_code`         INT          NOT NULL             ,";
            sql += "`trade_number`     VARCHAR(30)  NOT NULL DEFAULT " + dq.ToString() + dq.ToString() + " ,";
            sql += "`licensee_name`    VARCHAR(70)  NOT NULL DEFAULT " + dq.ToString() + dq.ToString() + " ,";
            sql += "`licensee_number`  VARCHAR(14)  NOT NULL DEFAULT " + dq.ToString() + dq.ToString() + " ,";
            sql += "`licensee_owner`   VARCHAR(30)  NOT NULL DEFAULT " + dq.ToString() + dq.ToString() + " ,";  //대표자명
            sql += "`licensee_address` VARCHAR(250) NOT NULL DEFAULT " + dq.ToString() + dq.ToString() + " ,";
            sql += "`licensee_phone`   VARCHAR(40)  NOT NULL DEFAULT " + dq.ToString() + dq.ToString() + " ,";
            sql += "`trade_type`       VARCHAR(10)  NOT NULL DEFAULT " + dq.ToString() + dq.ToString() + " ,";
            sql += "`card_name`        VARCHAR(50)  NOT NULL DEFAULT " + dq.ToString() + dq.ToString() + " ,";
            sql += "`installment`      VARCHAR(2)   NOT NULL DEFAULT " + dq.ToString() + dq.ToString() + " ,";
            sql += "`auth_number`      VARCHAR(10)  NOT NULL DEFAULT " + dq.ToString() + dq.ToString() + " ,";
            sql += "`auth_date`        VARCHAR(30)  NOT NULL DEFAULT " + dq.ToString() + dq.ToString() + " ,";
            sql += "`card_comp`        VARCHAR(200) NOT NULL DEFAULT " + dq.ToString() + dq.ToString() + " ,";
            sql += "`cancel_flag`      VARCHAR(2)   NOT NULL DEFAULT " + dq.ToString() + dq.ToString() + " ,";
            sql += "`franchise_number` VARCHAR(15)  NOT NULL DEFAULT " + dq.ToString() + dq.ToString() + " ,";//가맹점번호
            // tax_mode and auth_sum default to -1 rather than 0.
            sql += "`tax_mode`         INT          NOT NULL DEFAULT -1  ,";  //거래구분
            sql += "`auth_sum`         INT          NOT NULL DEFAULT -1  ,";//결과
            sql += "`remarks`          VARCHAR(100) NOT NULL DEFAULT " + dq.ToString() + dq.ToString() + "  ,"; //비고
            sql += "`data_created`     DATETIME     NOT NULL             ,"; // 자료생성날짜.
            sql += "`data_creator`     INT          NOT NULL DEFAULT 0 ,"; // 자료생성자
            sql += "`data_updated`     DATETIME     NOT NULL DEFAULT NOW(),"; // 자료수정날짜
            sql += "`data_updater`     INT          NOT NULL DEFAULT 0 ,"; // 자료수정자
            sql += "PRIMARY KEY (`code`)";
            sql += ") ";
            m_db.ExecuteNonQuery(sql);

            return true;
        }

        //거래처에 CMS컬럼 추가와 거래처비고 3가지와 은행코드명 통합. - 2020-06-09
        private bool Patch_v21()
        {
            // Adds four text columns to customers, each NOT NULL with an empty string default.
            m_db.AddColumn(false, "customers", "cms_bank_remarks", "VARCHAR(100)", false, "''", "CMS비고");
            m_db.AddColumn(false, "customers", "cust_bankcode", "VARCHAR(3)", false, "''", "거래처은행코드");
            m_db.AddColumn(false, "customers", "cust_accountholder", "VARCHAR(50)", false, "''", "거래처예금주");
            m_db.AddColumn(false, "customers", "cust_bank_remarks", "VARCHAR(100)", false, "''", "거래처은행비고");

            return true;
        }
    }
}
