/*
 * Upgrades the application's database schema one version at a time, from 54 through 91, with one
 * private method per version. Each method works through m_db, either by sending raw SQL to
 * ExecuteNonQuery or by calling the AddColumn helper, and some also fix existing data with UPDATE
 * or INSERT. Each method returns true unconditionally, and none checks the result of any statement
 * it issues. Several steps build on earlier ones, so the methods assume they run in ascending
 * order. Patch_v64 and Patch_v72 alter the user_define9/10 columns that Patch_v63 adds. Patch_v85
 * copies and then drops the unit columns from Patch_v84, and Patch_v73 narrows the
 * bank_log.dealdate column that Patch_v72 widened.
 */
using System;

using MjLib;
using MjLib.DB;

namespace J3Main
{
    partial class AppDbPatch
    {
        #region 패치 리스트

        #region 버전 54
        /// <summary>
        /// Adds the same nine shipping-related columns to sale_d and then to buy_d using raw ALTER
        /// TABLE statements. Every column is NOT NULL with a default (empty text, or 0 for
        /// freight_term), so rows that already exist receive a value instead of NULL.
        /// </summary>
        private bool Patch_v54()
        {
            m_db.ExecuteNonQuery("ALTER TABLE `sale_d` ADD COLUMN `consignee_name`     VARCHAR(70)  NOT NULL DEFAULT \"\"");
            m_db.ExecuteNonQuery("ALTER TABLE `sale_d` ADD COLUMN `consignee_zipcode`  VARCHAR(7)   NOT NULL DEFAULT \"\"");
            m_db.ExecuteNonQuery("ALTER TABLE `sale_d` ADD COLUMN `consignee_addr_m`   VARCHAR(150) NOT NULL DEFAULT \"\"");
            m_db.ExecuteNonQuery("ALTER TABLE `sale_d` ADD COLUMN `consignee_addr_d`   VARCHAR(100) NOT NULL DEFAULT \"\"");
            m_db.ExecuteNonQuery("ALTER TABLE `sale_d` ADD COLUMN `consignee_telno`    VARCHAR(20)  NOT NULL DEFAULT \"\"");
            m_db.ExecuteNonQuery("ALTER TABLE `sale_d` ADD COLUMN `consignee_hpno`     VARCHAR(20)  NOT NULL DEFAULT \"\"");
            m_db.ExecuteNonQuery("ALTER TABLE `sale_d` ADD COLUMN `transport_msg`      VARCHAR(100) NOT NULL DEFAULT \"\"");
            m_db.ExecuteNonQuery("ALTER TABLE `sale_d` ADD COLUMN `freight_term`       SMALLINT NOT NULL DEFAULT 0");
            m_db.ExecuteNonQuery("ALTER TABLE `sale_d` ADD COLUMN `tracking_number`    VARCHAR(50)  NOT NULL DEFAULT \"\"");

            // The buy_d block repeats the sale_d block column for column, with identical types and
            // lengths, so code can read either detail table through the same column names; a
            // change to one list should be mirrored in the other.
            m_db.ExecuteNonQuery("ALTER TABLE `buy_d` ADD COLUMN `consignee_name`     VARCHAR(70)  NOT NULL DEFAULT \"\"");
            m_db.ExecuteNonQuery("ALTER TABLE `buy_d` ADD COLUMN `consignee_zipcode`  VARCHAR(7)   NOT NULL DEFAULT \"\"");
            m_db.ExecuteNonQuery("ALTER TABLE `buy_d` ADD COLUMN `consignee_addr_m`   VARCHAR(150) NOT NULL DEFAULT \"\"");
            m_db.ExecuteNonQuery("ALTER TABLE `buy_d` ADD COLUMN `consignee_addr_d`   VARCHAR(100) NOT NULL DEFAULT \"\"");
            m_db.ExecuteNonQuery("ALTER TABLE `buy_d` ADD COLUMN `consignee_telno`    VARCHAR(20)  NOT NULL DEFAULT \"\"");
            m_db.ExecuteNonQuery("ALTER TABLE `buy_d` ADD COLUMN `consignee_hpno`     VARCHAR(20)  NOT NULL DEFAULT \"\"");
            m_db.ExecuteNonQuery("ALTER TABLE `buy_d` ADD COLUMN `transport_msg`      VARCHAR(100) NOT NULL DEFAULT \"\"");
            m_db.ExecuteNonQuery("ALTER TABLE `buy_d` ADD COLUMN `freight_term`       SMALLINT NOT NULL DEFAULT 0");
            m_db.ExecuteNonQuery("ALTER TABLE `buy_d` ADD COLUMN `tracking_number`    VARCHAR(50)  NOT NULL DEFAULT \"\"");

            return true;
        }
        #endregion

        #region 버전 55
        /// <summary>
        /// Creates pos_receive_proc with one CREATE TABLE statement built by string concatenation.
        /// The statement has no existence guard, so it runs as is every time this method is called.
        /// </summary>
        private bool Patch_v55()
        {
            String strSql = String.Empty;

            strSql = "CREATE TABLE `pos_receive_proc` (";
            // nidx is AUTOINCREMENT and becomes the primary key in the final fragment, so inserts
            // should leave it out and let the database number the rows.
            strSql += "`nidx` AUTOINCREMENT, ";
            // Each fragment ends with ", " so the pieces join into one column list. Only the
            // PRIMARY KEY fragment closes the parenthesis, so a new column must go before it with
            // the same trailing comma.
            strSql += "`saletype` INT NOT NULL DEFAULT '0', ";                  //매출구분(0:판매, 1:반품)
            strSql += "`dealtype` INT NOT NULL DEFAULT '0', ";                  //거래구분(0:신용,1:수금,2:선/후불)
            // The columns from sale_key_p to receive_key_p and from sale_key_r to receive_key_r
            // form two parallel sets of five with matching types. In each set the key columns are
            // nullable with no default, while the updateyn flag is NOT NULL with default 0.
            strSql += "`sale_key_p` INT NULL, ";                                //당일 마지막 매출키
            strSql += "`vanin_key_p` INT NULL, ";							    //bankbook 의 테이블키
            strSql += "`vanout_key_p` INT NULL, ";							    //accountbook_m 의 테이블키
            strSql += "`vanin_p_updateyn` INT NOT NULL DEFAULT '0', ";		    //vanin 의 updateyn(변경됐는지여부)
            strSql += "`receive_key_p` INT NULL, ";							    //receive 의 테이블키
            strSql += "`sale_key_r` INT NULL, ";							    //당일 마지막 매출키
            strSql += "`vanin_key_r` INT NULL, ";							    //bankbook 의 테이블키
            strSql += "`vanout_key_r` INT NULL, ";							    //accountbook_m 의 테이블키
            strSql += "`vanin_r_updateyn` INT NOT NULL DEFAULT '0', ";			//vanin 의 updateyn(변경됐는지여부)
            strSql += "`receive_key_r` INT NULL, ";							    //receive 의 테이블키
            strSql += "PRIMARY KEY (`nidx`))";

            m_db.ExecuteNonQuery(strSql);

            return true;
        }
        #endregion

        #region 버전 56
        /// <summary>
        /// Adds sign_nidx to buy_m, sale_m and receive through AddColumn as non-null INT with
        /// default "0", so existing rows read 0. It then creates the sign_img table.
        /// </summary>
        private bool Patch_v56()
        {
            String strSql = String.Empty;

            //컬럼 추가
            m_db.AddColumn(false, "buy_m", "sign_nidx", "INT", false						, "0", "사인이미지 등록번호");
            // Differs from the call above only in the table name; the fifth argument is false
            // here, as in every AddColumn call in these patches whose default is not NULL.
            m_db.AddColumn(false, "sale_m", "sign_nidx", "INT", false						, "0", "사인이미지 등록번호");
            m_db.AddColumn(false, "receive", "sign_nidx", "INT", false						, "0", "사인이미지 등록번호");

            //사인이미지등록 테이블 추가
            strSql = "CREATE TABLE `sign_img` (";
            // sign is NOT NULL with no default, so every insert into sign_img must supply it.
            strSql += "`nidx` AUTOINCREMENT, ";                  //테이블 키
            strSql += "`sign` VARCHAR(255) NOT NULL, ";          //sign 이미지(sign.bmp)    
            // data_created also has no default and must be given on insert. data_updated falls
            // back to NOW(), and both the creator and updater columns fall back to 0.
            strSql += "`data_created` DATETIME NOT NULL , ";
            strSql += "`data_creator` INT NOT NULL DEFAULT '0' , ";
            strSql += "`data_updated` DATETIME     NOT NULL DEFAULT NOW(),  ";
            strSql += "`data_updater` INT NOT NULL DEFAULT '0' , ";
            strSql += "PRIMARY KEY (`nidx`))";

            m_db.ExecuteNonQuery(strSql);

            return true;
        }
        #endregion

        #region 버전 57
        /// <summary>
        /// Adds four product_m flags of type DB_TYPE_TINYINT1, one for each unit (boru, box) and
        /// direction (sale, buy). Each defaults to "0", so existing products start with the value
        /// 0.
        /// </summary>
        private bool Patch_v57()
        {
            String strSql = String.Empty;

            m_db.AddColumn(false, "product_m", "boru_saleauto", DB_TYPE_TINYINT1, false, "0", "(볼)매출가자동계산여부(0:계산안함,1:계산)");
            m_db.AddColumn(false, "product_m", "boru_buyauto", DB_TYPE_TINYINT1, false, "0", "(볼)매입가자동계산여부(0:계산안함,1:계산)");
            m_db.AddColumn(false, "product_m", "box_saleauto", DB_TYPE_TINYINT1, false, "0", "(박스)매출가자동계산여부(0:계산안함,1:계산)");
            m_db.AddColumn(false, "product_m", "box_buyauto", DB_TYPE_TINYINT1, false, "0", "(박스)매입가자동계산여부(0:계산안함,1:계산)");
           
            return true;
        }
        #endregion

        #region 버전 58
        /// <summary>
        /// Adds autoyn through AddColumn and automsg through a raw ALTER with a NOT NULL empty-text
        /// default, so both new columns get a value on existing bankbook rows.
        /// </summary>
        private bool Patch_v58()
        {
            //은행권 CMS카드수집잔액TABBOOK 에 자동수집가능여부의 사유를 표시하기위해서 필드를 추가한다.
            //초기값 0:자동수집가능
            String strSql = String.Empty;
            m_db.AddColumn(false, "bankbook", "autoyn", DB_TYPE_TINYINT1, false, "0", "CMS자동수집(자동수집불가여부) - 0:가능, 1:불가'");
            m_db.ExecuteNonQuery("ALTER TABLE `bankbook` ADD COLUMN `automsg` VARCHAR(200)  NOT NULL DEFAULT \"\"");
            return true;
        }
        #endregion

        #region 버전 59
        /// <summary>
        /// Adds sale_d.percentprice as a non-null DOUBLE with default 0; Patch_v60 adds the
        /// matching column to buy_d.
        /// </summary>
        private bool Patch_v59()
        {
            //%단가적용치 필드추가(sale_d)
            String strSql = String.Empty;
            m_db.AddColumn(false, "sale_d", "percentprice", "DOUBLE", false, "0", "%단가적용치");
            return true;
        }
        #endregion

        #region 버전 60
        /// <summary>
        /// Adds buy_d.percentprice to match the sale_d column from Patch_v59. It then widens six
        /// product_m barcode columns and constrt.remarks in place with ALTER COLUMN.
        /// </summary>
        private bool Patch_v60()
        {
            //%단가적용치 필드추가(buy_d)
            String strSql = String.Empty;
            m_db.AddColumn(false, "buy_d", "percentprice", "DOUBLE", false, "0", "%단가적용치");

            //바코드 길이를 60으로 늘린다 (상품/소분류/중분류/대분류)
            m_db.ExecuteNonQuery("ALTER TABLE `product_m` ALTER COLUMN `pce_bcode1` VARCHAR(60) NOT NULL DEFAULT \"\"");
            // The six barcode columns are pce_bcode1–3 and box_bcode1–3. Each statement restates
            // NOT NULL and the empty-text default together with the new length of 60.
            m_db.ExecuteNonQuery("ALTER TABLE `product_m` ALTER COLUMN `pce_bcode2` VARCHAR(60) NOT NULL DEFAULT \"\"");
            m_db.ExecuteNonQuery("ALTER TABLE `product_m` ALTER COLUMN `pce_bcode3` VARCHAR(60) NOT NULL DEFAULT \"\"");
            m_db.ExecuteNonQuery("ALTER TABLE `product_m` ALTER COLUMN `box_bcode1` VARCHAR(60) NOT NULL DEFAULT \"\"");
            m_db.ExecuteNonQuery("ALTER TABLE `product_m` ALTER COLUMN `box_bcode2` VARCHAR(60) NOT NULL DEFAULT \"\"");
            m_db.ExecuteNonQuery("ALTER TABLE `product_m` ALTER COLUMN `box_bcode3` VARCHAR(60) NOT NULL DEFAULT \"\"");

            //계약서 필드 길이를 200으로 늘린다
            m_db.ExecuteNonQuery("ALTER TABLE `constrt` ALTER COLUMN `remarks` VARCHAR(200) NOT NULL DEFAULT \"\"");
            
            return true;
        }
        #endregion

        #region 버전 61
        /// <summary>
        /// Adds sale_d.cost_self as a non-null DOUBLE with default 0, so existing sale lines read 0
        /// for it.
        /// </summary>
        private bool Patch_v61()
        {
            //원가수동입력필드 sale_d 추가
            String strSql = String.Empty;
            m_db.AddColumn(false, "sale_d", "cost_self", "DOUBLE", false, "0", "원가수동입력필드");
            return true;
        }
        #endregion

        #region 버전 62
        /// <summary>
        /// Inserts one fixed receipt_base row with code 36 and literal timestamps. Nothing checks
        /// whether the row exists, so running this method again attempts the same insert a second
        /// time.
        /// </summary>
        private bool Patch_v62()
        {
            m_db.ExecuteNonQuery("INSERT INTO `receipt_base` (`code`, `rep_name`, `rep_alias`, `rep_col`, `rep_type`, `data_type`, `data_created`, `data_creator`, `data_updated`, `data_updater`) VALUES (36, '할인합계', '할인합계', 'sale_dc2', 0, 1, '2022-02-15 10:34:02', 0, '2022-02-25 15:13:26', 0);");
            return true;
        }
        #endregion

        #region 버전 63
        /// <summary>
        /// Adds user_define9 and user_define10 to product_m as VARCHAR(100) with an empty default.
        /// Patch_v64 then redefines these two columns, and Patch_v72 widens them to 200.
        /// </summary>
        private bool Patch_v63()
        {
            //품목 사용자정의 필드 2개를 추가한다
            String strSql = String.Empty;
            m_db.AddColumn(false, "product_m", "user_define9", "VARCHAR(100)", false, "", "사용자 정의 필드9");
            m_db.AddColumn(false, "product_m", "user_define10", "VARCHAR(100)", false, "", "사용자 정의 필드10");
            return true;
        }
        #endregion

        #region 버전 64
        /// <summary>
        /// Reapplies NOT NULL with an empty-text default to the two columns from Patch_v63. It then
        /// replaces any NULL values with '' using one UPDATE per column.
        /// </summary>
        private bool Patch_v64()
        {
            //product_m 의 user_define9/user_define10 알터테이블
            String strSql = String.Empty;
            m_db.ExecuteNonQuery("ALTER TABLE `product_m` ALTER COLUMN `user_define9` VARCHAR(100) NOT NULL DEFAULT \"\"");
            m_db.ExecuteNonQuery("ALTER TABLE `product_m` ALTER COLUMN `user_define10` VARCHAR(100) NOT NULL DEFAULT \"\"");

            // Only rows where the column IS NULL are touched; rows that already hold text keep it.
            strSql = "UPDATE product_m SET user_define9 = '' WHERE user_define9 IS NULL";
            m_db.ExecuteNonQuery(strSql);

            strSql = "UPDATE product_m SET user_define10 = '' WHERE user_define10 IS NULL";
            m_db.ExecuteNonQuery(strSql);

            return true;
        }
        #endregion

        #region 버전 65
        /// <summary>
        /// Adds the two set-product flags only when GVar.Db.DbUser differs from the literal in the
        /// condition. For that user the method changes nothing, yet it still returns true, the same
        /// result as when the columns are added.
        /// </summary>
        private bool Patch_v65()
        {
            //세트의 단가자동계산을 위해서 컬럼 2개를 추가한다
            //product_m - set_saleauto, set_buyauto

            if (GVar.Db.DbUser != "sampleuser")
            {
                String strSql = String.Empty;
                m_db.AddColumn(false, "product_m", "set_saleauto", DB_TYPE_TINYINT1, false, "0", "(세트상품)매출가자동계산여부(0:계산안함,1:계산)");
                m_db.AddColumn(false, "product_m", "set_buyauto", DB_TYPE_TINYINT1, false, "0", "(세트상품)매입가자동계산여부(0:계산안함,1:계산)");
            }

            return true;
        }
        #endregion

        #region 버전 66
        /// <summary>
        /// Adds customers.acnt_etax_buy as VARCHAR(5) with the default "14600", so every existing
        /// customer row receives that value.
        /// </summary>
        private bool Patch_v66()
        {
            //국세청신고시 세금계산서 매입분 처리를 위해서 필드를 추가한다
            m_db.AddColumn(false, "customers", "acnt_etax_buy", "VARCHAR(5)", false, "14600", "[국세청매입]처리시 계정과목코드");
            return true;
        }
        #endregion

        #region 버전 67
        /// <summary>
        /// Redefines estimate_m.remarks as LONGTEXT, keeping it NOT NULL with an empty-text
        /// default; Patch_v69 makes the same change to the remarks columns of sale_m and buy_m.
        /// </summary>
        private bool Patch_v67()
        {
            String strSql = String.Empty;

            //estimate_m
            m_db.ExecuteNonQuery("ALTER TABLE `estimate_m` ALTER COLUMN `remarks` LONGTEXT NOT NULL DEFAULT \"\"");

            return true;
        }
        #endregion

        #region 버전 68
        /// <summary>
        /// Adds slip_data_created to five log tables: sale, buy, receive, payment and accountbook.
        /// Unlike most AddColumn calls here, the fifth argument is true and the default is "NULL",
        /// so existing log rows hold NULL rather than a date.
        /// </summary>
        private bool Patch_v68()
        {
            String strSql = String.Empty;

            //2022.05.27 원전표 등록일시 추가
            m_db.AddColumn(false, "sale_log", "slip_data_created", "DATETIME", true, "NULL", "원전표의 등록일시");
            m_db.AddColumn(false, "buy_log", "slip_data_created", "DATETIME", true, "NULL", "원전표의 등록일시");
            m_db.AddColumn(false, "receive_log", "slip_data_created", "DATETIME", true, "NULL", "원전표의 등록일시");
            m_db.AddColumn(false, "payment_log", "slip_data_created", "DATETIME", true, "NULL", "원전표의 등록일시");
            m_db.AddColumn(false, "accountbook_log", "slip_data_created", "DATETIME", true, "NULL", "원전표의 등록일시");

            return true;
        }
        #endregion

        #region 버전 69
        /// <summary>
        /// Adds salehold.sale_remarks with a raw ALTER whose default is written as a single-quoted
        /// '', unlike the escaped double quotes used in the other raw ALTERs. It then redefines
        /// remarks on sale_m and buy_m as LONGTEXT.
        /// </summary>
        private bool Patch_v69()
        {
            String strSql = String.Empty;
            strSql = " ALTER TABLE `salehold` ADD COLUMN `sale_remarks` VARCHAR(100) NOT NULL DEFAULT ''";
            m_db.ExecuteNonQuery(strSql);

            //sale_m 의 remarks 칼럼
            m_db.ExecuteNonQuery("ALTER TABLE `sale_m` ALTER COLUMN `remarks` LONGTEXT NOT NULL DEFAULT \"\"");
            m_db.ExecuteNonQuery("ALTER TABLE `buy_m` ALTER COLUMN `remarks` LONGTEXT NOT NULL DEFAULT \"\"");

            return true;
        }
        #endregion

        #region 버전 70
        private bool Patch_v70()
        {
            return true;
        }
        #endregion

        #region 버전 71
        /// <summary>
        /// Adds sale_d.origin_slip_type as a two-character NOT NULL column that defaults to empty
        /// text.
        /// </summary>
        private bool Patch_v71()
        {
            String strSql = String.Empty;
            m_db.ExecuteNonQuery("ALTER TABLE `sale_d` ADD COLUMN `origin_slip_type` VARCHAR(2) NOT NULL DEFAULT \"\"");
            return true;
        }
        #endregion

        #region 버전 72
        /// <summary>
        /// Widens all ten product_m user_define columns to VARCHAR(200), including user_define9 and
        /// user_define10 from Patch_v63. It also widens bank_log.dealdate to VARCHAR(20); Patch_v73
        /// later splits that column and narrows it back to 10.
        /// </summary>
        private bool Patch_v72()
        {
            //2022.06.11 product_m 의 user_define 필드의 길이를 늘림
            String strSql = String.Empty;
            m_db.ExecuteNonQuery("ALTER TABLE `product_m` ALTER COLUMN `user_define1` VARCHAR(200) NOT NULL DEFAULT \"\"");
            m_db.ExecuteNonQuery("ALTER TABLE `product_m` ALTER COLUMN `user_define2` VARCHAR(200) NOT NULL DEFAULT \"\"");
            m_db.ExecuteNonQuery("ALTER TABLE `product_m` ALTER COLUMN `user_define3` VARCHAR(200) NOT NULL DEFAULT \"\"");
            m_db.ExecuteNonQuery("ALTER TABLE `product_m` ALTER COLUMN `user_define4` VARCHAR(200) NOT NULL DEFAULT \"\"");
            m_db.ExecuteNonQuery("ALTER TABLE `product_m` ALTER COLUMN `user_define5` VARCHAR(200) NOT NULL DEFAULT \"\"");
            m_db.ExecuteNonQuery("ALTER TABLE `product_m` ALTER COLUMN `user_define6` VARCHAR(200) NOT NULL DEFAULT \"\"");
            m_db.ExecuteNonQuery("ALTER TABLE `product_m` ALTER COLUMN `user_define7` VARCHAR(200) NOT NULL DEFAULT \"\"");
            m_db.ExecuteNonQuery("ALTER TABLE `product_m` ALTER COLUMN `user_define8` VARCHAR(200) NOT NULL DEFAULT \"\"");
            m_db.ExecuteNonQuery("ALTER TABLE `product_m` ALTER COLUMN `user_define9` VARCHAR(200) NOT NULL DEFAULT \"\"");
            m_db.ExecuteNonQuery("ALTER TABLE `product_m` ALTER COLUMN `user_define10` VARCHAR(200) NOT NULL DEFAULT \"\"");
            m_db.ExecuteNonQuery("ALTER TABLE `bank_log` ALTER COLUMN `dealdate` VARCHAR(20) NOT NULL DEFAULT \"\"");  //2022.06.20

            return true;
        }
        #endregion

        #region 버전 73
        /// <summary>
        /// Moves the time part of bank_log.dealdate into a new dealtime column and shrinks dealdate
        /// to 10 characters. The steps must run in this order. The column must exist before it is
        /// filled, and the copy must run before dealdate is cut. The cut must happen before
        /// narrowing to VARCHAR(10), so that no stored value is longer than the new size.
        /// </summary>
        private bool Patch_v73()
        {
            String strSql = String.Empty;
            m_db.ExecuteNonQuery("ALTER TABLE `bank_log` ADD COLUMN `dealtime` VARCHAR(10) NOT NULL DEFAULT \"\"");

            //데이터 정리
            m_db.ExecuteNonQuery("update bank_log as s set s.dealtime = mid(s.dealdate,12,9) where len(s.dealdate) > 10");
            // Keeps the first 10 characters of the same rows. If this ran before the UPDATE above,
            // the time text would already be gone and dealtime would stay empty.
            m_db.ExecuteNonQuery("update bank_log as s set s.dealdate = mid(s.dealdate,1,10) where len(s.dealdate) > 10");

            //칼럼 사이즈 변경
            m_db.ExecuteNonQuery("ALTER TABLE `bank_log` ALTER COLUMN `dealdate` VARCHAR(10) NOT NULL DEFAULT \"\"");

            return true;
        }
        #endregion

        #region 버전 74
        /// <summary>
        /// Adds a pricetype VARCHAR(50) column with an empty default to five detail tables: sale_d,
        /// buy_d, estimate_d, sale_ord_d and buy_ord_d. It then inserts one bank row.
        /// </summary>
        private bool Patch_v74()
        {
            String strSql = String.Empty;

            m_db.AddColumn(false, "sale_d", "pricetype", "VARCHAR(50)", false, "", "단가 타입");
            m_db.AddColumn(false, "buy_d", "pricetype", "VARCHAR(50)", false, "", "단가 타입");
            m_db.AddColumn(false, "estimate_d", "pricetype", "VARCHAR(50)", false, "", "단가 타입");
            m_db.AddColumn(false, "sale_ord_d", "pricetype", "VARCHAR(50)", false, "", "단가 타입");
            m_db.AddColumn(false, "buy_ord_d", "pricetype", "VARCHAR(50)", false, "", "단가 타입");

            // The bank insert has no existence check, so a repeated run attempts to add the same
            // code again.
            strSql = " INSERT INTO bank (CODE, NAME, bankalias, hidden, remarks) VALUES ('000', '미지정', '미지정', 0, '')";
            m_db.ExecuteNonQuery(strSql);

            return true;
        }
        #endregion

        #region 버전 75
        /// <summary>
        /// Runs three independent raw ALTERs. estimate_d.dc is added as DOUBLE with default 0, and
        /// salehold.pname and cashbook_accounts.remarks as VARCHAR(100) with empty defaults.
        /// </summary>
        private bool Patch_v75()
        {
            String strSql = String.Empty;
            m_db.ExecuteNonQuery("ALTER TABLE `estimate_d` ADD COLUMN `dc` DOUBLE NOT NULL DEFAULT 0");


            //시간차로 인해 발생하는 품목명 누락 문제(판매시 적용은 되나 임시보류등록시에 품명이 누락되는 문제) 해결
            strSql = "ALTER TABLE `salehold` ADD COLUMN `pname` VARCHAR(100) NOT NULL DEFAULT \"\"";
            m_db.ExecuteNonQuery(strSql);


            //2022.07.20 계정과목등록시 메모를 할수 있게함(새로 규칙에 의해서 코드를 부여하기 때문에 어떤 추가계정과목인지 알기어렵기 위해서)
            strSql = "ALTER TABLE `cashbook_accounts` ADD COLUMN `remarks` VARCHAR(100) NOT NULL DEFAULT \"\"";
            m_db.ExecuteNonQuery(strSql);

            return true;
        }
        #endregion

        #region 버전 76
        /// <summary>
        /// Adds sale_tax_d.pname_trans, a VARCHAR(100) NOT NULL column that defaults to empty text,
        /// so existing tax detail rows start with no stored name.
        /// </summary>
        private bool Patch_v76()
        {
            //2022.07.27 계산증명서 품명을 고정시키기 위해서 필드를 추가한다
            String strSql = String.Empty;
            strSql = "ALTER TABLE `sale_tax_d` ADD COLUMN `pname_trans` VARCHAR(100) NOT NULL DEFAULT \"\"";
            m_db.ExecuteNonQuery(strSql);
            return true;
        }
        #endregion

        #region 버전 77
        /// <summary>
        /// Adds schedules.period as a non-null INT with default 0, so existing schedules read 0.
        /// </summary>
        private bool Patch_v77()
        {
            //게시일자 기준으로 특정 개월수를 주기로 보여주기 위해서 필드추가
            m_db.AddColumn(false, "schedules", "period", "INT", false, "0", "게시일자 기준 특정개월주기");

            return true;
        }
        #endregion

        #region 버전 78
        /// <summary>
        /// Adds out_zero_qty (DOUBLE, default 0) to both order detail tables and widens remarks on
        /// both order master tables to VARCHAR(120). Patch_v86 later changes those same remarks
        /// columns to TEXT(255).
        /// </summary>
        private bool Patch_v78()
        {
            m_db.AddColumn(false, "buy_ord_d", "out_zero_qty", "DOUBLE", false, "0", "납품수량(발주수량 0개)");
            m_db.AddColumn(false, "sale_ord_d", "out_zero_qty", "DOUBLE", false, "0", "납품수량(발주수량 0개)");
            m_db.ExecuteNonQuery("ALTER TABLE `buy_ord_m` ALTER COLUMN `remarks` VARCHAR(120) NOT NULL DEFAULT \"\"");
            m_db.ExecuteNonQuery("ALTER TABLE `sale_ord_m` ALTER COLUMN `remarks` VARCHAR(120) NOT NULL DEFAULT \"\"");

            return true;
        }
        #endregion

        #region 버전 79
        /// <summary>
        /// Creates receiptsendemail_log with one literal statement. logno is the AUTOINCREMENT
        /// primary key, biztype defaults to 1 and data_creator to 0. midx, cust_email and
        /// email_send_date are NOT NULL with no default, so every insert must supply them.
        /// </summary>
        private bool Patch_v79()
        {
            //2022.08.25 영수증전송이력테이블 추가
            String strSql = String.Empty;
            strSql = " CREATE TABLE `receiptsendemail_log` ( `logno`          AUTOINCREMENT, `midx`           INT          NOT NULL              , `biztype`        SMALLINT NOT NULL DEFAULT 1, `cust_email`     VARCHAR(50) NOT NULL , `email_send_date` DATETIME NOT NULL , `data_creator`   INT NOT NULL DEFAULT 0    , PRIMARY KEY (`logno`) ) ";

            m_db.ExecuteNonQuery(strSql);
            return true;
        }
        #endregion

        #region 버전 80
        /// <summary>
        /// Adds offices.color_code as a non-null INT with default 0.
        /// </summary>
        private bool Patch_v80()
        {
            //2022.08.29 포스의 로고 뒷배경색상을 넣기 위해서 필드 추가
            m_db.AddColumn(false, "offices", "color_code", "INT", false, "0", "로고 배경 색상 코드");
            return true;
        }
        #endregion

        #region 버전 81
        /// <summary>
        /// Adds product_category.sort as a three-character text column with an empty default.
        /// Because the values are text, ordering by this column compares strings, so '10' comes
        /// before '9' unless the values are padded.
        /// </summary>
        private bool Patch_v81()
        {
            //2022.08.30 품목분류상 중분류이하 분류 소트 정렬처리 필드 추가
            m_db.AddColumn(false, "product_category", "sort", "VARCHAR(3)", false, "", "소분류 정렬순서");
            return true;
        }
        #endregion

        #region 버전 82
        /// <summary>
        /// Adds customers.autocostoffset_yn with default "1", unlike the other flags in these
        /// patches, which default to 0, so existing customers start with 1. It also adds email_add
        /// as VARCHAR(50) with an empty default.
        /// </summary>
        private bool Patch_v82()
        {
            m_db.AddColumn(false, "customers", "autocostoffset_yn", DB_TYPE_TINYINT1, false, "1",	"COMMENT '명세서 자동상계 여부(0:안함, 1:함)");
            m_db.AddColumn(false, "customers", "email_add", "VARCHAR(50)", false, "", "메일 전송시 참조 메일주소");
            return true;
        }
        #endregion

        #region 버전 83
        /// <summary>
        /// Adds min_order_amt (DOUBLE, default 0) and then eighteen tax-invoice contact columns to
        /// customers. Both main and sub get four email columns, four bigo columns and one base
        /// column.
        /// </summary>
        private bool Patch_v83()
        {
            m_db.AddColumn(false, "customers", "min_order_amt", "DOUBLE", false, "0", "최소 주문금액");

            //거래처에 계산서 담당 메일등록 필드 추가
            m_db.AddColumn(false, "customers", "tax_charge_main_add_email1", "VARCHAR(50)", false, "", "계산서 주담당 이메일1");
            m_db.AddColumn(false, "customers", "tax_charge_main_add_email2", "VARCHAR(50)", false, "", "계산서 주담당 이메일2");
            m_db.AddColumn(false, "customers", "tax_charge_main_add_email3", "VARCHAR(50)", false, "", "계산서 주담당 이메일3");
            m_db.AddColumn(false, "customers", "tax_charge_main_add_email4", "VARCHAR(50)", false, "", "계산서 주담당 이메일4");
            m_db.AddColumn(false, "customers", "tax_charge_main_add_bigo1", "VARCHAR(50)", false, "", "계산서 주담당 이메일 비고1");
            m_db.AddColumn(false, "customers", "tax_charge_main_add_bigo2", "VARCHAR(50)", false, "", "계산서 주담당 이메일 비고2");
            m_db.AddColumn(false, "customers", "tax_charge_main_add_bigo3", "VARCHAR(50)", false, "", "계산서 주담당 이메일 비고3");
            m_db.AddColumn(false, "customers", "tax_charge_main_add_bigo4", "VARCHAR(50)", false, "", "계산서 주담당 이메일 비고4");
            // The two base columns, main and sub, are the only INT columns in this group and
            // default to 0; the other sixteen are VARCHAR(50) with empty defaults.
            m_db.AddColumn(false, "customers", "tax_charge_main_base", "INT", false, "0", "계산서 주담당 기본 이메일");
            m_db.AddColumn(false, "customers", "tax_charge_sub_add_email1", "VARCHAR(50)", false, "", "계산서 부담당 이메일1");
            m_db.AddColumn(false, "customers", "tax_charge_sub_add_email2", "VARCHAR(50)", false, "", "계산서 부담당 이메일2");
            m_db.AddColumn(false, "customers", "tax_charge_sub_add_email3", "VARCHAR(50)", false, "", "계산서 부담당 이메일3");
            m_db.AddColumn(false, "customers", "tax_charge_sub_add_email4", "VARCHAR(50)", false, "", "계산서 부담당 이메일4");
            m_db.AddColumn(false, "customers", "tax_charge_sub_add_bigo1", "VARCHAR(50)", false, "", "계산서 부담당 이메일 비고1");
            m_db.AddColumn(false, "customers", "tax_charge_sub_add_bigo2", "VARCHAR(50)", false, "", "계산서 부담당 이메일 비고2");
            m_db.AddColumn(false, "customers", "tax_charge_sub_add_bigo3", "VARCHAR(50)", false, "", "계산서 부담당 이메일 비고3");
            m_db.AddColumn(false, "customers", "tax_charge_sub_add_bigo4", "VARCHAR(50)", false, "", "계산서 부담당 이메일 비고4");
            m_db.AddColumn(false, "customers", "tax_charge_sub_base", "INT", false, "0", "계산서 부담당 기본 이메일");
            return true;
        }
        #endregion

        #region 버전 84
        /// <summary>
        /// Adds a unit column to four detail tables, passing the default as "''" rather than the ""
        /// used elsewhere. Patch_v85 copies these columns into unit_det and drops them.
        /// </summary>
        private bool Patch_v84()
        {
            //2022.09.23 단위 필드 추가
            m_db.AddColumn(false, "sale_d", "unit", "VARCHAR(10)", false, "''", "단위");
            m_db.AddColumn(false, "buy_d", "unit", "VARCHAR(10)", false, "''", "단위");
            m_db.AddColumn(false, "sale_ord_d", "unit", "VARCHAR(10)", false, "''", "단위");
            m_db.AddColumn(false, "buy_ord_d", "unit", "VARCHAR(10)", false, "''", "단위");
            return true;
        }
        #endregion

        #region 버전 85
        /// <summary>
        /// Changes remarks on five detail tables to TEXT(255), then replaces unit with unit_det on
        /// the four tables that received unit in Patch_v84. The steps must run in this order: add
        /// unit_det, copy unit into it, and only then drop unit. Dropping first would lose the
        /// values and leave the UPDATE naming a column that no longer exists.
        /// </summary>
        private bool Patch_v85()
        {
            String strSql = string.Empty;
            //2022.09.23 비고 길이 수정 및 단위 필드 교체
            m_db.ExecuteNonQuery("ALTER TABLE `sale_d` ALTER COLUMN `remarks` TEXT(255) NOT NULL DEFAULT \"\"");
            m_db.ExecuteNonQuery("ALTER TABLE `buy_d` ALTER COLUMN `remarks` TEXT(255) NOT NULL DEFAULT \"\"");
            m_db.ExecuteNonQuery("ALTER TABLE `sale_ord_d` ALTER COLUMN `remarks` TEXT(255) NOT NULL DEFAULT \"\"");
            m_db.ExecuteNonQuery("ALTER TABLE `buy_ord_d` ALTER COLUMN `remarks` TEXT(255) NOT NULL DEFAULT \"\"");
            m_db.ExecuteNonQuery("ALTER TABLE `estimate_d` ALTER COLUMN `remarks` TEXT(255) NOT NULL DEFAULT \"\"");
            // estimate_d is in the remarks list above but not here, matching Patch_v84, which
            // never gave it a unit column.
            m_db.AddColumn(false, "buy_d", "unit_det", "VARCHAR(10)", false, "''", "단위");
            m_db.AddColumn(false, "sale_d", "unit_det", "VARCHAR(10)", false, "''", "단위");
            m_db.AddColumn(false, "buy_ord_d", "unit_det", "VARCHAR(10)", false, "''", "단위");
            m_db.AddColumn(false, "sale_ord_d", "unit_det", "VARCHAR(10)", false, "''", "단위");

            // Each UPDATE has no WHERE clause, so unit_det ends up equal to unit on every existing
            // row of its table.
            m_db.ExecuteNonQuery("UPDATE buy_d SET unit_det = unit");
            m_db.ExecuteNonQuery("UPDATE sale_d SET unit_det = unit");
            m_db.ExecuteNonQuery("UPDATE buy_ord_d SET unit_det = unit");
            m_db.ExecuteNonQuery("UPDATE sale_ord_d SET unit_det = unit");

            // The old columns are dropped only after all four copies above have run.
            m_db.ExecuteNonQuery("alter table buy_d drop column unit");
            m_db.ExecuteNonQuery("alter table sale_d drop column unit");
            m_db.ExecuteNonQuery("alter table buy_ord_d drop column unit");
            m_db.ExecuteNonQuery("alter table sale_ord_d drop column unit");

            return true;
        }
        #endregion

        #region 버전 86
        /// <summary>
        /// Changes remarks on sale_ord_m and buy_ord_m to TEXT(255), replacing the VARCHAR(120)
        /// definition set in Patch_v78.
        /// </summary>
        private bool Patch_v86()
        {
            String strSql = string.Empty;
            //2022.09.25 발주 비고 길이 수정
            m_db.ExecuteNonQuery("ALTER TABLE `sale_ord_m` ALTER COLUMN `remarks` TEXT(255) NOT NULL DEFAULT \"\"");
            m_db.ExecuteNonQuery("ALTER TABLE `buy_ord_m` ALTER COLUMN `remarks` TEXT(255) NOT NULL DEFAULT \"\"");

            return true;
        }
        #endregion

        #region 버전 87
        /// <summary>
        /// Adds special_price.windowname as VARCHAR(100), passing its default as "''".
        /// </summary>
        private bool Patch_v87()
        {
            String strSql = string.Empty;
            //2022.10.11 특별단가템플릿의 종류에 따라서 사용 모듈을 기억했다가 다시 오픈해 주기 위해서 필드를 추가한다
            m_db.AddColumn(false, "special_price", "windowname", "VARCHAR(100)", false, "''", "실행모듈");

            return true;
        }
        #endregion

        #region 버전 88
        private bool Patch_v88()
        {
            String strSql = string.Empty;
            //2022.10.12 전표이관자 필드를 추가한다
            m_db.AddColumn(false, "sale_log", "slip_data_creator"		, "INT", false, "0", "원전표의 등록자");
            // Adds slip_data_creator (INT, default 0) to the same five log tables that received
            // slip_data_created in Patch_v68. Unlike that column it is not nullable, so existing
            // rows read 0 for it.
            m_db.AddColumn(false, "buy_log", "slip_data_creator"		, "INT", false, "0", "원전표의 등록자");
            m_db.AddColumn(false, "receive_log", "slip_data_creator"	, "INT", false, "0", "원전표의 등록자");
            m_db.AddColumn(false, "payment_log", "slip_data_creator"	, "INT", false, "0", "원전표의 등록자");
            m_db.AddColumn(false, "accountbook_log", "slip_data_creator", "INT", false, "0", "원전표의 등록자");

            return true;
        }
        #endregion

        #region 버전 89
        /// <summary>
        /// Adds event_price.auto_custadd_yn as a non-null INT with default 0, so existing rows read
        /// 0.
        /// </summary>
        private bool Patch_v89()
        {
            String strSql = string.Empty;

            //이벤트관리에서 신규 거래처에 자동으로 반영해줄수 있는 옵션을 추가한다
            m_db.AddColumn(false, "event_price", "auto_custadd_yn", "INT", false, "0", "신규 거래처 자동반영여부");
            return true;
        }
        #endregion

        #region 버전 90
        /// <summary>
        /// Adds the image column logo_img1 as a nullable OLEObject through a raw ALTER, then adds
        /// logo_img1_type through AddColumn as VARCHAR(10) with an empty default. Existing offices
        /// rows therefore get NULL for the image and empty text for its type.
        /// </summary>
        private bool Patch_v90()
        {
            String strSql = string.Empty;

            //포스 회사로고 이미지 추가
            strSql = "ALTER TABLE `offices` ADD COLUMN `logo_img1` OLEObject NULL DEFAULT NULL";
            m_db.ExecuteNonQuery(strSql);
            m_db.AddColumn(false, "offices", "logo_img1_type", "VARCHAR(10)", false, "", "POS로고 이미지 타입(png,gif)");

            return true;
        }
        #endregion

        #region 버전 91
        /// <summary>
        /// Adds three customers columns and inserts one accounts row. quickorder_passwd is the only
        /// nullable one (fifth argument true, default "NULL"); quickorder_id defaults to empty text
        /// and usequickorder to 0.
        /// </summary>
        private bool Patch_v91()
        {
            String strSql = string.Empty;

            //발주퀵 정보 추가
            m_db.AddColumn(false, "customers", "quickorder_id", "VARCHAR(20)"                       , false,   ""   , "발주퀵 로그인 id");
            m_db.AddColumn(false, "customers", "quickorder_passwd", "VARCHAR(100)"                  , true ,  "NULL", "발주퀵 로그인 암호");
            m_db.AddColumn(false, "customers", "usequickorder", DB_TYPE_TINYINT1, false             ,  "0"    , "발주퀵 사용여부");

            // The accounts row takes data_created from NOW() and a NULL rel_code. Nothing checks
            // whether the same code already exists, so a repeated run attempts a second insert.
            strSql = " INSERT INTO accounts (code, cate_code, sum_code, balance_side, rel_code, name, remarks, data_created)  VALUES ('81600', '430', '81600', 0, NULL, '전력비', '전기요금', NOW())";
            m_db.ExecuteNonQuery(strSql);

            return true;
        }
        #endregion

        #endregion 패치 리스트
    }
}
