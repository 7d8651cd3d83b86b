/*
 * Brings the database schema forward one version at a time, from v60 to v94, as part of the
 * partial class AppDbPatch. Each Patch_vNN method builds MySQL statements as strings and runs them
 * in order, mostly through the shared m_db field. The changes add or widen columns, create one
 * table and insert a few fixed reference rows. Later patches assume the changes of earlier ones
 * are in place, so the methods must run in ascending version order. Every method shown returns
 * true; none returns false.
 */
using MjLib.DB;
using MjWpfForms;
using System.Data.Common;
using System.Windows.Controls;

namespace J3Main
{
    /// <summary>
    /// 데이터베이스 버전별 패치구문
    /// </summary>
    partial class AppDbPatch
    {
        /// <summary>
        /// 데이터베이스 Patch v60
        /// </summary>
        bool Patch_v60()
        {
            string sql = string.Empty;

            // Adds a DOUBLE column to purchase detail rows with default 0, so existing rows get 0
            // without any backfill.
            sql = @"ALTER TABLE `buy_d`ADD COLUMN `percentprice` DOUBLE NOT NULL DEFAULT '0' COMMENT '%단가적용치'";
            m_db.ExecuteNonQuery(sql);

            // All six barcode columns are changed in one ALTER TABLE, so the statement is sent
            // once. Each column becomes VARCHAR(60), NOT NULL, with an empty-string default.
            sql = @"ALTER TABLE `product_m`";
            sql += @" MODIFY COLUMN `pce_bcode1` VARCHAR(60) NOT NULL DEFAULT '' COMMENT '낱개 바코드1',";
            sql += @" MODIFY COLUMN `pce_bcode2` VARCHAR(60) NOT NULL DEFAULT '' COMMENT '낱개 바코드2',";
            sql += @" MODIFY COLUMN `pce_bcode3` VARCHAR(60) NOT NULL DEFAULT '' COMMENT '낱개 바코드3',";
            sql += @" MODIFY COLUMN `box_bcode1` VARCHAR(60) NOT NULL DEFAULT '' COMMENT '박스 바코드1',";
            sql += @" MODIFY COLUMN `box_bcode2` VARCHAR(60) NOT NULL DEFAULT '' COMMENT '박스 바코드2',";
            sql += @" MODIFY COLUMN `box_bcode3` VARCHAR(60) NOT NULL DEFAULT '' COMMENT '박스 바코드3'";
            m_db.ExecuteNonQuery(sql);

            // Widens constrt.remarks to 200 characters and keeps the NOT NULL and empty-string
            // default.
            sql = @"ALTER TABLE `constrt`";
            sql += @" MODIFY COLUMN remarks VARCHAR(200) NOT NULL DEFAULT '' COMMENT '비고'";
            m_db.ExecuteNonQuery(sql);

            return true;
        }

        /// <summary>
        /// 데이터베이스 Patch v61
        /// </summary>
        bool Patch_v61()
        {
            string sql = string.Empty;

            // Adds a sales detail column for a cost that is entered by hand. Its default of 0
            // fills existing rows.
            sql = @"ALTER TABLE `sale_d`ADD COLUMN `cost_self` DOUBLE NOT NULL DEFAULT '0' COMMENT '원가수동입력필드'";
            m_db.ExecuteNonQuery(sql);

            return true;
        }

        /// <summary>
        /// 데이터베이스 Patch v62
        /// </summary>
        bool Patch_v62()
        {
            string sql = string.Empty;

            // Inserts one receipt_base row with the fixed code 36, mapped to the sale_dc2 column.
            // The literal values include the creation and update timestamps, so running this
            // insert again gives a second row with the same values unless a key on code rejects
            // it.
            sql = "INSERT INTO `receipt_base` (`code`, `rep_name`, `rep_alias`, `rep_col`, `rep_type`, `data_type`, `data_created`, `data_creator`, `data_updated`, `data_updater`) VALUES";
            sql += @" (36, '할인합계', '할인합계', 'sale_dc2', 0, 1, '2022-02-15 10:34:02', 0, '2022-02-25 15:13:26', 0);";
            m_db.ExecuteNonQuery(sql);

            return true;
        }

        /// <summary>
        /// 데이터베이스 Patch v63
        /// </summary>
        bool Patch_v63()
        {
            string sql = string.Empty;

            // Adds user_define9 and user_define10 right after user_define8 in one statement.
            // Patch_v72 later widens all ten user_define columns and needs these two to exist.
            sql = @"ALTER TABLE `product_m`ADD COLUMN `user_define9` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '사용자 정의 필드9' AFTER `user_define8`,ADD COLUMN `user_define10` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '사용자 정의 필드10' AFTER `user_define9`";
            m_db.ExecuteNonQuery(sql);

            return true;
        }

        /// <summary>
        /// Builds no SQL and returns true without touching the database, so the version number
        /// still advances.
        /// </summary>
        bool Patch_v64()
        {
            string sql = string.Empty;

            return true;
        }

        /// <summary>
        /// 데이터베이스 Patch v65
        /// </summary>
        bool Patch_v65()
        {
            // 고도몰 운영시에는 기존 테이블 구조를 보존하기 위해서 적용되지 않도록 예외처리
            string sql = string.Empty;

            // The ALTER runs only when the configured database user is not the literal
            // "shopuser1". For that user the existing comment says the table structure is kept,
            // and product_m gets neither column.
            if (GVar.Db.DbUser != "shopuser1")
            {
                sql = @"ALTER TABLE `product_m`";
                sql += @" ADD COLUMN `set_saleauto`  TINYINT(1) NOT NULL DEFAULT '1' COMMENT '(세트상품)매출가자동계산여부(0:계산안함,1:계산)',";
                sql += @" ADD COLUMN `set_buyauto`   TINYINT(1) NOT NULL DEFAULT '1' COMMENT '(세트상품)매입가자동계산여부(0:계산안함,1:계산)'";

                // Unlike the other patches here, this one runs through
                // GVar.Db.ExecuteNonQuerySilent and not m_db.ExecuteNonQuery. Both set_saleauto
                // and set_buyauto default to 1, so existing set products start with automatic
                // price calculation on.
                GVar.Db.ExecuteNonQuerySilent(sql);
            }

            return true;
        }

        /// <summary>
        /// 데이터베이스 Patch v66
        /// </summary>
        bool Patch_v66()
        {
            string sql = "";

            //거래처 테이블칼럼 추가
            sql = @" ALTER TABLE `customers`";
            // Each existing customer gets the literal account code '14600' as its default for
            // purchase processing. The VARCHAR(5) length fits this five-character code.
            sql += @" ADD COLUMN `acnt_etax_buy` VARCHAR(5) NOT NULL DEFAULT '14600' COMMENT '[국세청매입]처리시 계정과목코드'";
            m_db.ExecuteNonQuery(sql);
            return true;
        }


        /// <summary>
        /// 데이터베이스 Patch v67
        /// </summary>
        bool Patch_v67()
        {
            string sql = string.Empty;

            // CHANGE COLUMN keeps the name remarks and redefines it as VARCHAR(500), NOT NULL with
            // an empty default. Patch_v69 and Patch_v85 widen the matching remarks columns of
            // other slip tables the same way.
            sql = "ALTER TABLE `estimate_m` CHANGE COLUMN `remarks` `remarks` VARCHAR(500) NOT NULL DEFAULT '' COMMENT '비고'";
            m_db.ExecuteNonQuery(sql);

            return true;
        }

        /// <summary>
        /// 데이터베이스 Patch v68
        /// </summary>
        bool Patch_v68()
        {
            string sql = string.Empty;

            //매출로그 칼럼 추가
            sql = @" ALTER TABLE `sale_log`";
            // The same nullable DATETIME column is added to five log tables: sale, buy, receive,
            // payment and accountbook. It is NULL, not defaulted, so older log rows have no value.
            // Patch_v88 later adds the matching slip_data_creator column to the same five tables.
            sql += @" ADD COLUMN `slip_data_created` DATETIME NULL COMMENT '원전표의 등록일시'";
            m_db.ExecuteNonQuery(sql);

            //매입로그 칼럼 추가
            sql = @" ALTER TABLE `buy_log`";
            sql += @" ADD COLUMN `slip_data_created` DATETIME NULL COMMENT '원전표의 등록일시'";
            m_db.ExecuteNonQuery(sql);

            //수금로그 칼럼 추가
            sql = @" ALTER TABLE `receive_log`";
            sql += @" ADD COLUMN `slip_data_created` DATETIME NULL COMMENT '원전표의 등록일시'";
            m_db.ExecuteNonQuery(sql);

            //지출로그 칼럼 추가
            sql = @" ALTER TABLE `payment_log`";
            sql += @" ADD COLUMN `slip_data_created` DATETIME NULL COMMENT '원전표의 등록일시'";
            m_db.ExecuteNonQuery(sql);

            //회계전표로그 칼럼 추가
            sql = @" ALTER TABLE `accountbook_log`";
            sql += @" ADD COLUMN `slip_data_created` DATETIME NULL COMMENT '원전표의 등록일시'";
            m_db.ExecuteNonQuery(sql);

            return true;
        }

        /// <summary>
        /// 데이터베이스 Patch v69
        /// </summary>
        bool Patch_v69()
        {
            string sql = string.Empty;

            // Three separate statements run in order. The first adds a remarks column to held
            // sales, and the next two widen the remarks columns of the sale and buy slip headers
            // to 500.
            sql = @"ALTER TABLE `salehold`ADD COLUMN `sale_remarks` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '보류 전표비고'";
            m_db.ExecuteNonQuery(sql);

            sql = string.Empty;
            sql = @"ALTER TABLE `sale_m`CHANGE COLUMN `remarks` `remarks` VARCHAR(500) NOT NULL DEFAULT '' COMMENT '비고' ;";
            m_db.ExecuteNonQuery(sql);

            sql = string.Empty;
            sql = @"ALTER TABLE `buy_m`CHANGE COLUMN `remarks` `remarks` VARCHAR(500) NOT NULL DEFAULT '' COMMENT '비고' ;";
            m_db.ExecuteNonQuery(sql);

            return true;
        }

        /// <summary>
        /// 데이터베이스 Patch v70
        /// </summary>
        bool Patch_v70()
        {
            // Makes no database change and returns true, so this version step is a no-op.
            return true;
        }

        /// <summary>
        /// 데이터베이스 Patch v71
        /// </summary>
        bool Patch_v71()
        {
            string sql = string.Empty;

            //sale_d sale_d 테이블에 origin_slip_type 컬럼추가
            sql = @"ALTER TABLE `sale_d` ADD COLUMN `origin_slip_type` VARCHAR(2) NOT NULL DEFAULT '' COMMENT '폐기 원 전표구분[CAT:23]{0:일반, 10:반품, 11:폐기, 20:덤, 21:증정, 22:샘플}'";
            // origin_slip_type holds a code of up to two characters. The column comment lists the
            // values it expects: 0, 10, 11, 20, 21 and 22.
            m_db.ExecuteNonQuery(sql);

            return true;
        }

        /// <summary>
        /// 데이터베이스 Patch v72
        /// </summary>
        bool Patch_v72()
        {
            string sql = string.Empty;
            
            sql = string.Empty;
            // Redefines all ten user_define columns as VARCHAR(200) in one ALTER TABLE. This
            // depends on Patch_v63 having created user_define9 and user_define10, because CHANGE
            // COLUMN on a missing column makes the whole statement fail.
            sql += @"ALTER TABLE `product_m` ";
            sql += @"CHANGE COLUMN `user_define1` `user_define1` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '사용자 정의 필드1' ,";
            sql += @"CHANGE COLUMN `user_define2` `user_define2` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '사용자 정의 필드2' ,";
            sql += @"CHANGE COLUMN `user_define3` `user_define3` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '사용자 정의 필드3' ,";
            sql += @"CHANGE COLUMN `user_define4` `user_define4` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '사용자 정의 필드4' ,";
            sql += @"CHANGE COLUMN `user_define5` `user_define5` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '사용자 정의 필드5' ,";
            sql += @"CHANGE COLUMN `user_define6` `user_define6` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '사용자 정의 필드6' ,";
            sql += @"CHANGE COLUMN `user_define7` `user_define7` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '사용자 정의 필드7' ,";
            sql += @"CHANGE COLUMN `user_define8` `user_define8` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '사용자 정의 필드8' ,";
            sql += @"CHANGE COLUMN `user_define9` `user_define9` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '사용자 정의 필드9' ,";
            sql += @"CHANGE COLUMN `user_define10` `user_define10` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '사용자 정의 필드10';";
            m_db.ExecuteNonQuery(sql);

            // Widens bank_log.dealdate to 20 characters so it can hold a date with a time.
            // Patch_v73 then splits that value into two columns.
            sql = "ALTER TABLE `bank_log` CHANGE COLUMN `dealdate` `dealdate` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '처리일자'";
            m_db.ExecuteNonQuery(sql);

            return true;
        }

        /// <summary>
        /// 데이터베이스 Patch v73
        /// </summary>
        bool Patch_v73()
        {
            string sql = string.Empty;

            // The first of three steps that must stay in this order. It adds dealtime, then copies
            // the time part out of dealdate, then narrows dealdate back to 10 characters.
            sql = "ALTER TABLE `bank_log` ADD COLUMN `dealtime` VARCHAR(10) NOT NULL DEFAULT '' COMMENT '처리시간'";
            m_db.ExecuteNonQuery(sql);

            // Only rows whose dealdate is longer than 10 characters are updated. For a
            // 19-character value such as 'YYYY-MM-DD hh:mm:ss', SUBSTRING from position 12 for up
            // to 9 characters returns 'hh:mm:ss', and that goes into dealtime. Values of 10
            // characters or fewer keep the empty default.
            sql = @"UPDATE bank_log AS s SET s.dealtime = SUBSTRING(s.dealdate, 12, 9) ";
            sql += " WHERE";
            sql += @" LENGTH(s.dealdate) > 10";
            m_db.ExecuteNonQuery(sql);

            // Runs only after the copy above. Narrowing dealdate to VARCHAR(10) leaves room for
            // the date part only, so doing it first would drop the time part before it was saved.
            sql = "ALTER TABLE `bank_log` CHANGE COLUMN `dealdate` `dealdate` VARCHAR(10) NOT NULL DEFAULT '' COMMENT '처리일자'";
            m_db.ExecuteNonQuery(sql);

            return true;
        }

        /// <summary>
        /// 데이터베이스 Patch v74
        /// </summary>
        bool Patch_v74()
        {
            string sql = string.Empty;

            // The same pricetype column, VARCHAR(50) with an empty default, is added to five
            // detail tables: sale, buy, estimate, sale order and buy order. Each table has its own
            // statement.
            sql = "ALTER TABLE `sale_d`ADD COLUMN `pricetype` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '단가 타입'";
            m_db.ExecuteNonQuery(sql);

            sql = "ALTER TABLE `buy_d`ADD COLUMN `pricetype` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '단가 타입'";
            m_db.ExecuteNonQuery(sql);

            sql = "ALTER TABLE `estimate_d`ADD COLUMN `pricetype` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '단가 타입'";
            m_db.ExecuteNonQuery(sql);

            sql = "ALTER TABLE `sale_ord_d`ADD COLUMN `pricetype` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '단가 타입'";
            m_db.ExecuteNonQuery(sql);

            sql = "ALTER TABLE `buy_ord_d`ADD COLUMN `pricetype` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '단가 타입'";
            m_db.ExecuteNonQuery(sql);

            // bank 테이블에 '미지정' 은행 코드 자료 추가
            sql = @" INSERT INTO bank (CODE, NAME, bankalias, hidden, remarks) VALUES ('000', '미지정', '미지정', 0, '')";
            // Inserts the bank row with code '000' before the next statement makes '000' the
            // default for bank.code, so that default matches a row that exists.
            m_db.ExecuteNonQuery(sql);

            // bank.code becomes CHAR(3) with default '000', the code of the row inserted just
            // above.
            sql = "ALTER TABLE `bank` CHANGE COLUMN `code` `code` CHAR(3) NOT NULL DEFAULT '000' COMMENT '은행코드'";
            m_db.ExecuteNonQuery(sql);

            return true;
        }

        /// <summary>
        /// 데이터베이스 Patch v75
        /// </summary>
        bool Patch_v75()
        {
            string sql = string.Empty;

            sql = "ALTER TABLE `estimate_d` ADD COLUMN `dc` DOUBLE NOT NULL DEFAULT '0' COMMENT '할인'";
            m_db.ExecuteNonQuery(sql);

            // Three unrelated columns are added in separate statements: a DOUBLE discount on
            // estimate details, a product name on held sales, and a remarks column on cashbook
            // accounts.
            sql = "ALTER TABLE `salehold` ADD COLUMN `pname` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '상품명'";
            m_db.ExecuteNonQuery(sql);

            sql = "ALTER TABLE `cashbook_accounts` ADD COLUMN `remarks` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '비고'";
            m_db.ExecuteNonQuery(sql);

            return true;
        }

        /// <summary>
        /// 데이터베이스 Patch v76
        /// </summary>
        bool Patch_v76()
        {
            string sql = string.Empty;

            // Adds a second product name to tax invoice detail lines, kept apart from the normal
            // product name and used in the tax office report.
            sql = "ALTER TABLE `sale_tax_d` ADD COLUMN `pname_trans` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '국세청신고상품명'";
            m_db.ExecuteNonQuery(sql);

            return true;
        }

        /// <summary>
        /// 데이터베이스 Patch v77
        /// </summary>
        bool Patch_v77()
        {
            string sql = string.Empty;

            //schedules 테이블에 게시일자 기준 특정개월주기를 포함하는 period컬럼 추가
            sql = "ALTER TABLE `schedules` ADD COLUMN `period` INT(11) NOT NULL DEFAULT '0' COMMENT '게시일자 기준 특정개월주기'";
            // period is an INT with default 0, so existing schedules get 0 in it. Its comment
            // describes it as a repeat cycle in months counted from the posting date.
            m_db.ExecuteNonQuery(sql);

            return true;
        }

        /// <summary>
        /// 데이터베이스 Patch v78
        /// </summary>
        bool Patch_v78()
        {
            string sql = string.Empty;

            // 발주 납품수량(발주수량이 0개 - 주문서페이지에서 신규추가)
            sql = "ALTER TABLE `buy_ord_d` ADD COLUMN `out_zero_qty` double NOT NULL DEFAULT '0' COMMENT '납품수량(발주수량 0개)'";
            // Adds out_zero_qty to buy order details and, in the next statement, to sale order
            // details. Both are DOUBLE with default 0. They hold quantities delivered on lines
            // whose ordered quantity is 0.
            m_db.ExecuteNonQuery(sql);

            // 수주 납품수량(수주수량이 0개 - 주문서페이지에서 신규추가)
            sql = "ALTER TABLE `sale_ord_d` ADD COLUMN `out_zero_qty` double NOT NULL DEFAULT '0' COMMENT '납품수량(수주수량 0개)'";
            m_db.ExecuteNonQuery(sql);

            // 구매사양서(구매서)에 비고 칼럼 추가
            sql = "ALTER TABLE `buy_ord_m` CHANGE COLUMN `remarks` `remarks` VARCHAR(120) NOT NULL DEFAULT '' COMMENT '비고' COLLATE 'utf8_general_ci' AFTER `input_type`";
            // Sets buy_ord_m.remarks to VARCHAR(120), with a utf8_general_ci collation, and moves
            // it after input_type. Patch_v86 later redefines the same column as VARCHAR(500), so
            // v86 must run after this patch or the column would end up at 120 again.
            m_db.ExecuteNonQuery(sql);

            // 명세서(주문서)에 비고 칼럼 추가
            sql = "ALTER TABLE `sale_ord_m` CHANGE COLUMN `remarks` `remarks` VARCHAR(120) NOT NULL DEFAULT '' COMMENT '비고' COLLATE 'utf8_general_ci' AFTER `input_type`";
            m_db.ExecuteNonQuery(sql);

            return true;
        }

        /// <summary>
        /// 데이터베이스 Patch v79
        /// </summary>
        bool Patch_v79()
        {
            string sql = string.Empty;

            // Creates the email send log for statements. logno is the AUTO_INCREMENT primary key.
            // biztype defaults to 1 and data_creator to 0, and cust_email and email_send_date must
            // always be given. There is no IF NOT EXISTS, so the server rejects this statement
            // when the table already exists.
            sql = @" CREATE TABLE `receiptsendemail_log` ( `logno`         INT          NOT NULL AUTO_INCREMENT COMMENT '로그일련번호', `midx`          INT          NOT NULL COMMENT '전표번호', `biztype`       INT(4)       NOT NULL DEFAULT '1'    COMMENT '거래구분', `cust_email`    VARCHAR(50)  NOT NULL COMMENT '받는 사람 이메일', `email_send_date` DATETIME   NOT NULL COMMENT '이메일 전송 일자', `data_creator`  INT          NOT NULL DEFAULT '0'    COMMENT '자료등록자', PRIMARY KEY (`logno`) ) ENGINE=InnoDB CHARSET=utf8 COMMENT='거래명세서 이메일 전송이력'";
            m_db.ExecuteNonQuery(sql);

            return true;
        }

        /// <summary>
        /// 데이터베이스 Patch v80
        /// </summary>
        bool Patch_v80()
        {
            string sql = string.Empty;

            // The logo background colour code is stored as an INT that defaults to 0.
            sql = "ALTER TABLE `offices` ADD COLUMN `color_code` INT(11) NOT NULL DEFAULT '0' COMMENT '로고 배경 색상 코드'";
            m_db.ExecuteNonQuery(sql);

            return true;
        }

        /// <summary>
        /// 데이터베이스 Patch v81
        /// </summary>
        bool Patch_v81()
        {
            string sql = string.Empty;

            // sort is VARCHAR(3), so ordering by it compares text. For example, '10' sorts before
            // '9' unless values are zero-padded, such as '009'.
            sql = "ALTER TABLE `product_category` ADD COLUMN `sort` VARCHAR(3) NOT NULL DEFAULT '' COMMENT '소분류 정렬순서'";
            m_db.ExecuteNonQuery(sql);

            return true;
        }

        /// <summary>
        /// 데이터베이스 Patch v82
        /// </summary>
        bool Patch_v82()
        {
            string sql = string.Empty;

            // Adds two customer columns in one statement. autocostoffset_yn defaults to 1, which
            // turns automatic offsetting on for every existing customer. email_add starts empty.
            sql = @"ALTER TABLE `customers` ADD COLUMN `autocostoffset_yn` TINYINT(1) NOT NULL DEFAULT '1' COMMENT '명세서 자동상계 여부(0:안함, 1:함)'";
            sql += @", ADD COLUMN `email_add` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '메일 전송시 참조 메일주소'";
            m_db.ExecuteNonQuery(sql);

            return true;
        }

        /// <summary>
        /// 데이터베이스 Patch v83
        /// </summary>
        bool Patch_v83()
        {
            string sql = string.Empty;

            {
                // Adds nineteen customer columns in one ALTER TABLE: the minimum order amount,
                // four extra emails and four remarks each for the main and the sub invoice
                // contact, and a TINYINT for each contact that selects its default email, starting
                // at 0.
                sql = @"ALTER TABLE `customers` ";
                sql += @" ADD COLUMN `min_order_amt` DOUBLE NOT NULL DEFAULT '0' COMMENT '최소 주문금액'";
                sql += @", ADD COLUMN `tax_charge_main_add_email1` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '계산서 주담당 이메일1'";
                sql += @", ADD COLUMN `tax_charge_main_add_email2` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '계산서 주담당 이메일2'";
                sql += @", ADD COLUMN `tax_charge_main_add_email3` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '계산서 주담당 이메일3'";
                sql += @", ADD COLUMN `tax_charge_main_add_email4` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '계산서 주담당 이메일4'";
                sql += @", ADD COLUMN `tax_charge_main_add_bigo1` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '계산서 주담당 이메일 비고1'";
                sql += @", ADD COLUMN `tax_charge_main_add_bigo2` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '계산서 주담당 이메일 비고2'";
                sql += @", ADD COLUMN `tax_charge_main_add_bigo3` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '계산서 주담당 이메일 비고3'";
                sql += @", ADD COLUMN `tax_charge_main_add_bigo4` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '계산서 주담당 이메일 비고4'";
                sql += @", ADD COLUMN `tax_charge_main_base` TINYINT(4) NOT NULL DEFAULT '0'  COMMENT '계산서 주담당 기본 이메일'";
                sql += @", ADD COLUMN `tax_charge_sub_add_email1` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '계산서 부담당 이메일1'";
                sql += @", ADD COLUMN `tax_charge_sub_add_email2` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '계산서 부담당 이메일2'";
                sql += @", ADD COLUMN `tax_charge_sub_add_email3` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '계산서 부담당 이메일3'";
                sql += @", ADD COLUMN `tax_charge_sub_add_email4` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '계산서 부담당 이메일4'";
                sql += @", ADD COLUMN `tax_charge_sub_add_bigo1` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '계산서 부담당 이메일 비고1'";
                sql += @", ADD COLUMN `tax_charge_sub_add_bigo2` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '계산서 부담당 이메일 비고2'";
                sql += @", ADD COLUMN `tax_charge_sub_add_bigo3` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '계산서 부담당 이메일 비고3'";
                sql += @", ADD COLUMN `tax_charge_sub_add_bigo4` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '계산서 부담당 이메일 비고4'";
                sql += @", ADD COLUMN `tax_charge_sub_base` TINYINT(4) NOT NULL DEFAULT '0'  COMMENT '계산서 부담당 기본 이메일'";
                m_db.ExecuteNonQuery(sql);
            }

            return true;
        }

        /// <summary>
        /// 데이터베이스 Patch v84
        /// </summary>
        bool Patch_v84()
        {
            string sql = string.Empty;
            // A wait dialog owned by the application's main window is shown before the column
            // checks and closed once all four are done.
            WaitDialog wd = new WaitDialog(System.Windows.Application.Current.MainWindow, Properties.Resources.Str06671);

            // 매출명세서 표준 단위컬럼 추가
            if (!GVar.Db.IsExistColumn("sale_d", "unit"))
            {
                // Each unit column is added only when IsExistColumn reports that it is missing, so
                // this patch can run on tables that already have unit. The checks go through
                // GVar.Db, while the ALTER statements run on m_db.
                sql = "ALTER TABLE `sale_d` ";
                sql += @" ADD COLUMN `unit` VARCHAR(10) NOT NULL DEFAULT '' COMMENT '단위'";
                m_db.ExecuteNonQuery(sql);
            }

            // 매입명세서 표준 단위컬럼 추가
            if (!GVar.Db.IsExistColumn("buy_d", "unit"))
            {
                sql = "ALTER TABLE `buy_d` ";
                sql += @" ADD COLUMN `unit` VARCHAR(10) NOT NULL DEFAULT '' COMMENT '단위'";
                m_db.ExecuteNonQuery(sql);
            }

            // 수주명세서 표준 단위컬럼 추가
            if (!GVar.Db.IsExistColumn("sale_ord_d", "unit"))
            {
                sql = "ALTER TABLE `sale_ord_d` ";
                sql += @" ADD COLUMN `unit` VARCHAR(10) NOT NULL DEFAULT '' COMMENT '단위'";
                m_db.ExecuteNonQuery(sql);
            }

            // 발주명세서 표준 단위컬럼 추가
            if (!GVar.Db.IsExistColumn("buy_ord_d", "unit"))
            {
                sql = "ALTER TABLE `buy_ord_d` ";
                sql += @" ADD COLUMN `unit` VARCHAR(10) NOT NULL DEFAULT '' COMMENT '단위'";
                m_db.ExecuteNonQuery(sql);
            }

            // The dialog is closed only on this path. Every statement above runs before it.
            wd.Close();

            return true;
        }

        /// <summary>
        /// 데이터베이스 Patch v85
        /// 비고 칼럼 길이 증가 및 단위칼럼명 변경(이미 'unit' 칼럼이 존재할 수 있기 때문)
        /// </summary>
        bool Patch_v85()
        {
            string sql = string.Empty;
            WaitDialog wd = new WaitDialog(System.Windows.Application.Current.MainWindow, Properties.Resources.Str06671);

            // 매출명세서 비고, 단위 칼럼 변경
            sql = string.Empty;
            // Widens remarks to 500 and renames unit to unit_det in one statement per table. This
            // relies on Patch_v84 having made sure unit exists in all four detail tables. The
            // summary gives the reason for the rename: a unit column may already exist.
            sql = "ALTER TABLE `sale_d` CHANGE COLUMN `remarks` `remarks` VARCHAR(500) NOT NULL DEFAULT '' COMMENT '비고', "; 
            // CHANGE COLUMN with a new name renames the column and keeps its data. Code that reads
            // unit from sale_d, buy_d, buy_ord_d or sale_ord_d must use unit_det once this patch
            // has run.
            sql += @" CHANGE COLUMN `unit` `unit_det` VARCHAR(10) NOT NULL DEFAULT '' COMMENT '단위' COLLATE 'utf8_general_ci'";
            m_db.ExecuteNonQuery(sql);

            // 매입명세서 비고, 단위 칼럼 변경
            sql = "ALTER TABLE `buy_d` CHANGE COLUMN `remarks` `remarks` VARCHAR(500) NOT NULL DEFAULT '' COMMENT '비고', ";
            sql += @" CHANGE COLUMN `unit` `unit_det` VARCHAR(10) NOT NULL DEFAULT '' COMMENT '단위' COLLATE 'utf8_general_ci'";
            m_db.ExecuteNonQuery(sql);

            // 발주명세서 비고, 단위 칼럼 변경
            sql = "ALTER TABLE `buy_ord_d` CHANGE COLUMN `remarks` `remarks` VARCHAR(500) NOT NULL DEFAULT '' COMMENT '비고', ";
            sql += @" CHANGE COLUMN `unit` `unit_det` VARCHAR(10) NOT NULL DEFAULT '' COMMENT '단위' COLLATE 'utf8_general_ci'";
            m_db.ExecuteNonQuery(sql);

            // 수주명세서 비고, 단위 칼럼 변경
            sql = "ALTER TABLE `sale_ord_d` CHANGE COLUMN `remarks` `remarks` VARCHAR(500) NOT NULL DEFAULT '' COMMENT '비고', ";
            sql += @" CHANGE COLUMN `unit` `unit_det` VARCHAR(10) NOT NULL DEFAULT '' COMMENT '단위' COLLATE 'utf8_general_ci'";
            m_db.ExecuteNonQuery(sql);

            sql = string.Empty;
            // estimate_d has no unit column in these patches, so only its remarks column is
            // widened here.
            sql = "ALTER TABLE `estimate_d`CHANGE COLUMN `remarks` `remarks` VARCHAR(500) NOT NULL DEFAULT '' COMMENT '비고' ;";
            m_db.ExecuteNonQuery(sql);

            wd.Close();

            return true;
        }

        /// <summary>
        /// 데이터베이스 Patch v86
        /// 발주, 수주 전표 비고 칼럼 길이 증가
        /// </summary>
        bool Patch_v86()
        {
            string sql = string.Empty;

            // 발주, 수주 전표 비고 칼럼 변경
            sql = string.Empty;
            // Widens the remarks columns of the buy and sale order headers from the 120 characters
            // set in Patch_v78 to 500.
            sql = "ALTER TABLE `buy_ord_m` CHANGE COLUMN `remarks` `remarks` VARCHAR(500) NOT NULL DEFAULT '' COMMENT '비고'";
            m_db.ExecuteNonQuery(sql);

            sql = "ALTER TABLE `sale_ord_m` CHANGE COLUMN `remarks` `remarks` VARCHAR(500) NOT NULL DEFAULT '' COMMENT '비고'";
            m_db.ExecuteNonQuery(sql);

            return true;
        }

        /// <summary>
        /// 데이터베이스 Patch v87
        /// 변경된 실행모듈명을 처리하기 위해 windowname 칼럼을 추가
        /// </summary>
        bool Patch_v87()
        {
            string sql = string.Empty;

            // windowname starts empty for every existing special_price row.
            sql = "ALTER TABLE `special_price` ADD COLUMN `windowname` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '실행모듈'";
            m_db.ExecuteNonQuery(sql);

            return true;
        }

        /// <summary>
        /// 데이터베이스 Patch v88
        /// 로그테이블에 원본전표의 자료생성일시, 자료생성자를 파라미터로 추가함.
        /// </summary>
        bool Patch_v88()
        {
            string sql = string.Empty;

            // 매출로그에 원본전표 자료생성자 칼럼 추가
            sql = "ALTER TABLE `sale_log` ADD COLUMN `slip_data_creator` INT NOT NULL DEFAULT '0' COMMENT '원전표의 등록자'";
            // Adds slip_data_creator as an INT with default 0 to the same five log tables that got
            // slip_data_created in Patch_v68. Existing log rows therefore show creator 0.
            m_db.ExecuteNonQuery(sql);

            // 매입로그에 원본전표 자료생성자 칼럼 추가
            sql = "ALTER TABLE `buy_log` ADD COLUMN `slip_data_creator` INT NOT NULL DEFAULT '0' COMMENT '원전표의 등록자'";
            m_db.ExecuteNonQuery(sql);

            // 수금로그에 원본전표 자료생성자 칼럼 추가
            sql = "ALTER TABLE `receive_log` ADD COLUMN `slip_data_creator` INT NOT NULL DEFAULT '0' COMMENT '원전표의 등록자'";
            m_db.ExecuteNonQuery(sql);

            // 지출로그에 원본전표 자료생성자 칼럼 추가
            sql = "ALTER TABLE `payment_log` ADD COLUMN `slip_data_creator` INT NOT NULL DEFAULT '0' COMMENT '원전표의 등록자'";
            m_db.ExecuteNonQuery(sql);

            // 회계전표로그에 원본전표 자료생성자 칼럼 추가
            sql = "ALTER TABLE `accountbook_log` ADD COLUMN `slip_data_creator` INT NOT NULL DEFAULT '0' COMMENT '원전표의 등록자'";
            m_db.ExecuteNonQuery(sql);

            return true;
        }

        /// <summary>
        /// 데이터베이스 Patch v89
        /// 상품가격 팝업업차지에서 알림설정시 신규 거래처데이터 자동반영을 설정할 수 있도록 칼럼 추가
        /// </summary>
        bool Patch_v89()
        {
            string sql = string.Empty;

            // 상품가격 팝업업차지에 알림 칼럼 추가
            sql = "ALTER TABLE `event_price` ADD COLUMN `auto_custadd_yn` TINYINT(1)  NOT NULL DEFAULT '0' COMMENT '신규 거래처 자동반영여부'";
            // auto_custadd_yn defaults to 0, so automatic use for new customers is off for all
            // existing event_price rows.
            m_db.ExecuteNonQuery(sql);

            return true;
        }

        /// <summary>
        /// 데이터베이스 Patch v90
        /// POS위치변경 알림기능에서 로고 이미지를 출력하기 위해 이미지, 이미지 타입 칼럼 추가
        /// </summary>
        bool Patch_v90()
        {
            string sql = string.Empty;

            // POS 로고 이미지 칼럼 추가
            sql = "ALTER TABLE `offices` ADD COLUMN `logo_img1` BLOB NULL DEFAULT NULL COMMENT 'POS로고 이미지'";
            // logo_img1 is a nullable BLOB and logo_img1_type is a short text such as png or gif.
            // Both are added in one statement. A plain BLOB holds at most 65,535 bytes.
            sql += @", ADD COLUMN `logo_img1_type` VARCHAR(10) NOT NULL DEFAULT '' COMMENT 'POS로고 이미지 타입(png,gif)'";
            m_db.ExecuteNonQuery(sql);

            return true;
        }

        /// <summary>
        /// 데이터베이스 Patch v91
        /// 발주퀵 연동관련 칼럼 추가
        /// </summary>
        bool Patch_v91()
        {
            string sql = string.Empty;

            // 거래처 테이블에 발주퀵 로그인 ID, 암호, 사용여부 칼럼 추가
            sql = "ALTER TABLE `customers` ADD COLUMN `quickorder_id` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '발주퀵 로그인 id'";
            // Adds the login id, password and use flag for the order integration to customers. The
            // password column is the only nullable one of the three, and usequickorder defaults to
            // 0, so the feature is off for existing customers.
            sql += @", ADD COLUMN `quickorder_passwd` VARCHAR(100) NULL DEFAULT NULL COMMENT '발주퀵 로그인 암호'";
            sql += @", ADD COLUMN `usequickorder` TINYINT(1) NOT NULL DEFAULT '0' COMMENT '발주퀵 사용여부'";
            m_db.ExecuteNonQuery(sql);

            // 전력비 계정 추가
            sql = @" INSERT INTO accounts (code, cate_code, sum_code, balance_side, rel_code, name, remarks, data_created)  VALUES ('81600', '430', '81600', 0, NULL, '전력비', '전기요금', NOW())";
            // Inserts one account row with the literal code '81600' and sets data_created to the
            // server time through NOW(). rel_code is set to NULL.
            m_db.ExecuteNonQuery(sql);

            return true;
        }

        /// <summary>
        /// 데이터베이스 Patch v92
        /// </summary>
        bool Patch_v92()
        {
            // Returns true without any statement, so this version is a no-op.
            return true;
        }

        /// <summary>
        /// 데이터베이스 Patch v93
        /// 은행입출금내역 조회 dealnote 거래유형
        /// </summary>
        bool Patch_v93()
        {
            string sql = string.Empty;

            // 은행입출금내역에 거래유형 칼럼 추가
            sql = "ALTER TABLE `bank_log` ADD COLUMN `dealnote` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '거래유형'";
            // Adds dealnote to bank_log. It sits beside dealdate and dealtime from Patch_v73.
            m_db.ExecuteNonQuery(sql);

            sql = @" INSERT INTO accounts (code, cate_code, sum_code, balance_side, rel_code, name, remarks, data_created)  VALUES ('19800', '121', '19800', 0, NULL, '퇴직연금', '퇴직연금', NOW())";
            // Inserts a second fixed account row in the same form as Patch_v91, with code '19800'
            // and a NOW() creation time.
            m_db.ExecuteNonQuery(sql);

            return true;
        }

        /// <summary>
        /// 데이터베이스 Patch v94
        /// 전표 히스토리 조회시 비고를 조회 가능하도록 patch
        /// </summary>
        bool Patch_v94()
        {
            string sql = string.Empty;

            // Adds the same remarks column, VARCHAR(500), to three of the five log tables: sale,
            // buy and accountbook. receive_log and payment_log do not get it in this patch.
            sql = "ALTER TABLE `sale_log` ADD COLUMN `remarks` VARCHAR(500) NOT NULL DEFAULT '' COMMENT '비고'";
            m_db.ExecuteNonQuery(sql);

            sql = "ALTER TABLE `buy_log` ADD COLUMN `remarks` VARCHAR(500) NOT NULL DEFAULT '' COMMENT '비고'";
            m_db.ExecuteNonQuery(sql);

            sql = "ALTER TABLE `accountbook_log` ADD COLUMN `remarks` VARCHAR(500) NOT NULL DEFAULT '' COMMENT '비고'";
            m_db.ExecuteNonQuery(sql);

            return true;
        }
    }


}
