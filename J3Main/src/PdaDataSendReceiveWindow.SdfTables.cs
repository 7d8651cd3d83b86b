/*
 * Creates the whole table and index layout of a local database file in one pass. A single DbSqlCe
 * connection is opened on pcSdfFile, each table is written as CREATE TABLE text in one reused
 * StringBuilder and run through ExecuteNonQuery, and the indexes for that table are added right
 * after it through CreateSdfIndex, which receives the same open connection. Control runs straight
 * down the list with no branches, so the first statement that throws skips everything after it and
 * lands in the single catch. The connection is closed once at the end on every path, and the
 * caller gets back only a bool saying whether all statements ran.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Text;


using System.Web;
using System.Net.Http;

using System.Security.Cryptography;

using MjLib;

using MjLib.DB;


using MjWpfForms;

using MjWpfForms.ZipCode;

using System.Speech;
using System.Speech.Synthesis;

using System.Windows.Interop;

using OpenNETCF.Desktop.Communication;


using DevExpress.Xpf.Core; 	// DXSplashScreen
using DevExpress.XtraPrinting; // PrintingSystem
using DevExpress.XtraReports.UI; // XtraReport
using DevExpress.Xpf.Printing;

namespace J3Main
{
    /// <summary>
    /// 간편하게 PDA 연결과 데이터 송수신에 대한 logic 을 제공함.
    /// </summary>
    public partial class PdaDataSendReceiveWindow : Window
    {
       /// <summary>
       /// Creates every table and index in the handheld database file at pcSdfFile. Returns true
       /// only if every statement ran without an exception. On the first exception the remaining
       /// tables and indexes are not created and the method returns false, but the tables already
       /// made stay in the file. A second run against the same file would therefore meet tables
       /// that already exist.
       /// </summary>
       private bool CreateSdfTables()
        {
            // bResult is the single value returned at the end. It is written in exactly two
            // places, the last statement inside the try and the catch. A run that stops anywhere
            // in between therefore returns false, and a run that gets through every statement
            // returns true.
            bool bResult = false;
            // Created outside the try so the close after the catch can reach it even when an
            // exception is thrown.
            DbSqlCe dbSqlCe = new DbSqlCe();
            // The try covers the open, every CREATE TABLE and every index call. Its catch takes
            // any Exception and does not rethrow, so control always reaches the close below. There
            // is no finally block; the close sits after the catch and is reached only because
            // nothing in the catch can leave the method. An exception thrown by the close itself
            // is outside the try and would reach the caller.
            try
            {
                // The four empty arguments after the file path are passed as they stand. Every
                // statement below runs on this one open connection, so a failure here skips all
                // table creation and the method returns false.
                dbSqlCe.OpenDB(this.pcSdfFile, "", "", "", "");

                // One builder is reused for every statement. Each block clears it with Remove(0,
                // Length) before appending, so a statement never carries text left over from the
                // previous table.
                StringBuilder sbQuery = new StringBuilder();

                // -------------------------------------------------------------------------------
                // 테이블 생성 쿼리
                // -------------------------------------------------------------------------------

                // 송수신 정보
                sbQuery.Remove(0, sbQuery.Length);
                // sendinfo is the first table built. It keeps one row per code, since code alone
                // is the key, and stores a value of up to 100 characters with a last_send_date
                // DATETIME beside it. Writing again for a code that already has a row has to
                // update that row; inserting the same code a second time would break the key.
                sbQuery.AppendLine(" CREATE TABLE sendinfo ( ");
                sbQuery.AppendLine(" code INT  DEFAULT '' NOT NULL, ");
                sbQuery.AppendLine(" value NVARCHAR(100) DEFAULT '' NOT NULL, ");
                sbQuery.AppendLine(" last_send_date  DATETIME default '' NOT NULL, ");
                sbQuery.AppendLine(" Primary Key(code) ) ");

                // The int that ExecuteNonQuery returns is not read here or after any of the
                // statements below. The run therefore notices a failed statement only when the
                // call throws. Every table block ends this same way, and the next block empties
                // the builder before it writes its own text.
                dbSqlCe.ExecuteNonQuery(sbQuery.ToString());

                // employees
                sbQuery.Remove(0, sbQuery.Length);
                // employees is keyed by code alone. ocode and scode start at 1 and deptcode at 0
                // when an insert leaves them out, so a row written without those columns is stored
                // with these values rather than rejected. Five index calls follow this table, on
                // name, login_id, ocode, scode and deptcode.
                sbQuery.AppendLine(" CREATE TABLE employees(");
                sbQuery.AppendLine(" code INT  DEFAULT '' NOT NULL, ");
                sbQuery.AppendLine(" name NVARCHAR(30) DEFAULT '' NOT NULL, ");
                sbQuery.AppendLine(" empl_no NVARCHAR(20)  DEFAULT '' NOT NULL, ");
                sbQuery.AppendLine(" ocode  INT DEFAULT 1  NOT NULL, ");
                sbQuery.AppendLine(" scode  INT DEFAULT 1  NOT NULL, ");
                sbQuery.AppendLine(" deptcode  INT DEFAULT 0  NOT NULL, ");
                sbQuery.AppendLine(" addr_m   NVARCHAR(150) DEFAULT '' NOT NULL, ");
                sbQuery.AppendLine(" addr_d   NVARCHAR(100) DEFAULT '' NOT NULL, ");
                sbQuery.AppendLine(" telno NVARCHAR(20) DEFAULT '' NOT NULL, ");
                sbQuery.AppendLine(" hpno   NVARCHAR(20) DEFAULT '' NOT NULL, ");
                sbQuery.AppendLine(" hidden   INT DEFAULT '' NOT NULL, ");
                sbQuery.AppendLine(" login_id NVARCHAR(20) DEFAULT '' NOT NULL, ");
                sbQuery.AppendLine(" login_passwd NVARCHAR(100) DEFAULT '' NOT NULL, ");
                // auth_group_code has the same name and INT type as the first key column of
                // authority_set, which is created further down. When an insert leaves it out it is
                // stored as 0.
                sbQuery.AppendLine(" auth_group_code  INT          DEFAULT 0 NOT NULL, ");
                sbQuery.AppendLine(" email   NVARCHAR(30) DEFAULT '' NOT NULL, ");
                sbQuery.AppendLine(" Primary Key(code) ) ");
                dbSqlCe.ExecuteNonQuery(sbQuery.ToString());

                // Each index is created right after its own table, because an index cannot be
                // built on a table that does not exist yet. Moving an index call above its CREATE
                // TABLE would throw and end the whole run.
                CreateSdfIndex(dbSqlCe, "employees", "name", "idx_employees__name");
                CreateSdfIndex(dbSqlCe, "employees", "login_id", "idx_employees__login_id");
                // The fk_ prefix is only part of the index name handed on. No CREATE TABLE in this
                // method has a FOREIGN KEY or REFERENCES clause, so the database never checks that
                // a stored code matches a row in another table. Keeping such codes consistent is
                // left to whatever writes the data. For the same reason the table blocks do not
                // depend on one another's order; only each index has to follow its own table.
                CreateSdfIndex(dbSqlCe, "employees", "ocode", "fk_employees__ocode");
                CreateSdfIndex(dbSqlCe, "employees", "scode", "fk_employees__scode");
                CreateSdfIndex(dbSqlCe, "employees", "deptcode", "fk_employees__deptcode");

                // options
                sbQuery.Remove(0, sbQuery.Length);
                // options is a name and value store keyed by optname, so each name holds exactly
                // one value of up to 100 characters. Both columns are text. A number kept here is
                // stored in its text form, and whatever reads it back has to convert it.
                sbQuery.AppendLine(" CREATE TABLE options (");
                sbQuery.AppendLine(" optname NVARCHAR(40) DEFAULT '' NOT NULL, ");
                sbQuery.AppendLine(" optvalue NVARCHAR(100) DEFAULT '' NOT NULL, ");
                sbQuery.AppendLine(" Primary Key(optname) ) ");
                dbSqlCe.ExecuteNonQuery(sbQuery.ToString());

                // 권한 메뉴
                sbQuery.Remove(0, sbQuery.Length);
                // authority_item uses a text key, code NVARCHAR(50). authority_set below keeps
                // auth_item_code with the same NVARCHAR(50) type, so values from the two tables
                // compare as like types. use_pda and use_android are INT columns that are stored
                // as 0 when an insert leaves them out.
                sbQuery.AppendLine(" CREATE TABLE authority_item (");
                sbQuery.AppendLine(" code NVARCHAR(50) DEFAULT '' NOT NULL, ");
                sbQuery.AppendLine(" name NVARCHAR(50) DEFAULT '' NOT NULL, ");
                sbQuery.AppendLine(" use_pda  INT DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" use_android INT DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" Primary Key(code) ) ");
                dbSqlCe.ExecuteNonQuery(sbQuery.ToString());

                // 권한 설정
                sbQuery.Remove(0, sbQuery.Length);
                // authority_set holds four INT columns besides its key, and all four start at 0
                // when omitted. For example, an insert that gives only auth_group_code 5,
                // auth_item_code 'A01' and view_auth_allow 1 stores 0 in input_auth_allow,
                // edit_auth_allow and del_auth_allow.
                sbQuery.AppendLine(" CREATE TABLE authority_set (");
                sbQuery.AppendLine(" auth_group_code INT DEFAULT '' NOT NULL,  ");
                sbQuery.AppendLine(" auth_item_code NVARCHAR(50) DEFAULT '' NOT NULL,  ");
                sbQuery.AppendLine(" view_auth_allow INT DEFAULT 0 NOT NULL, ");
                sbQuery.AppendLine(" input_auth_allow INT DEFAULT 0 NOT NULL, ");
                sbQuery.AppendLine(" edit_auth_allow INT  DEFAULT 0 NOT NULL, ");
                sbQuery.AppendLine(" del_auth_allow INT DEFAULT 0 NOT NULL, ");
                // One permission row per group and item. The item index below serves lookups by
                // item alone, because the key begins with the group.
                sbQuery.AppendLine(" Primary Key(auth_group_code, auth_item_code) ) ");
                dbSqlCe.ExecuteNonQuery(sbQuery.ToString());

                CreateSdfIndex(dbSqlCe, "authority_set", "auth_item_code", "fk_authority_set__auth_item_code");

                // offices
                sbQuery.Remove(0, sbQuery.Length);
                // offices is keyed by code alone and has the longest column list of the tables
                // built so far. office_cate_code is stored as 0 when left out and is the only
                // column given an extra index. Searches by comp_name, comp_sn or the telephone
                // columns therefore have only the key to work with.
                sbQuery.AppendLine(" CREATE TABLE offices ( ");
                sbQuery.AppendLine(" code  INT  DEFAULT '' NOT NULL , ");
                sbQuery.AppendLine(" office_cate_code INT   NOT NULL DEFAULT '0' , ");
                sbQuery.AppendLine(" comp_name NVARCHAR(70) DEFAULT '' NOT NULL , ");
                sbQuery.AppendLine(" ceo_name NVARCHAR(30) DEFAULT '' NOT NULL , ");
                // comp_sn, sub_comp_sn and zipcode are text columns with short limits of 14, 4 and
                // 7 characters. Because they are text, any leading zeros are kept as written, and
                // every value stored in them has to fit its length.
                sbQuery.AppendLine(" comp_sn NVARCHAR(14) DEFAULT '' NOT NULL , ");
                sbQuery.AppendLine(" sub_comp_sn NVARCHAR(4) DEFAULT '' NOT NULL , ");
                sbQuery.AppendLine(" zipcode NVARCHAR(7) DEFAULT '' NOT NULL , ");
                sbQuery.AppendLine(" addr_m  NVARCHAR(150) DEFAULT '' NOT NULL , ");
                sbQuery.AppendLine(" addr_d NVARCHAR(100) DEFAULT '' NOT NULL  , ");
                sbQuery.AppendLine(" biz_status NVARCHAR(40) DEFAULT '' NOT NULL , ");
                sbQuery.AppendLine(" biz_item  NVARCHAR(40) DEFAULT '' NOT NULL , ");
                sbQuery.AppendLine(" telno1  NVARCHAR(20) DEFAULT '' NOT NULL , ");
                sbQuery.AppendLine(" telno2  NVARCHAR(20) DEFAULT '' NOT NULL , ");
                sbQuery.AppendLine(" faxno NVARCHAR(20) DEFAULT '' NOT NULL , ");
                sbQuery.AppendLine(" hpno NVARCHAR(20) DEFAULT '' NOT NULL , ");
                // opendate is text, not a date.
                sbQuery.AppendLine(" opendate NVARCHAR(20) DEFAULT '' NOT NULL , ");
                sbQuery.AppendLine(" hidden INT  DEFAULT '0' NOT NULL , ");
                sbQuery.AppendLine(" remarks  NVARCHAR(100) DEFAULT '' NOT NULL , ");
                sbQuery.AppendLine(" email  NVARCHAR(50) DEFAULT '' NOT NULL , ");
                sbQuery.AppendLine(" tax_charge_name  NVARCHAR(30) DEFAULT '' NOT NULL , ");
                sbQuery.AppendLine(" tax_charge_hpno  NVARCHAR(20) DEFAULT '' NOT NULL , ");
                sbQuery.AppendLine(" tax_charge_email  NVARCHAR(50) DEFAULT '' NOT NULL , ");
                // Unlike data_updated two lines below, data_created has no GETDATE() default. The
                // database never fills in the current time for it, so the creation time is
                // whatever the insert supplies. The same pairing, data_created without GETDATE()
                // and data_updated with it, is repeated in most tables below.
                sbQuery.AppendLine(" data_created DATETIME default '' NOT NULL ,");
                sbQuery.AppendLine(" data_creator INT  DEFAULT '0' NOT NULL ,");
                // data_updated is filled by GETDATE() when an insert omits it. Updates have to set
                // it themselves, since a column default applies only on insert.
                sbQuery.AppendLine(" data_updated DATETIME DEFAULT GETDATE() NOT NULL ,");
                sbQuery.AppendLine(" data_updater INT  DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" Primary Key(code) ) ");
                dbSqlCe.ExecuteNonQuery(sbQuery.ToString());

                CreateSdfIndex(dbSqlCe, "offices", "office_cate_code", "fk_offices__office_cate_code");

                // office_x_storehouse
                sbQuery.Remove(0, sbQuery.Length);
                sbQuery.AppendLine(" CREATE TABLE office_x_storehouse (");
                // office_x_storehouse keys each row by the pair of codes. For example, rows (ocode
                // 1, scode 2) and (ocode 1, scode 3) can both be stored, while a second (1, 2) is
                // rejected. An insert that leaves out both columns writes (1, 0).
                sbQuery.AppendLine(" ocode INT DEFAULT '1' NOT NULL, ");
                sbQuery.AppendLine(" scode INT  NOT NULL DEFAULT '0', ");
                // The key begins with ocode, so lookups by scode alone rely on the index below.
                sbQuery.AppendLine(" Primary Key(ocode, scode) ) ");
                dbSqlCe.ExecuteNonQuery(sbQuery.ToString());

                CreateSdfIndex(dbSqlCe, "office_x_storehouse", "scode", "fk_office_x_storehouse__scode");

                // office_x_product_category
                sbQuery.Remove(0, sbQuery.Length);
                sbQuery.AppendLine(" CREATE TABLE office_x_product_category (");
                // ocode and prod_cate_code here are declared NOT NULL with no default at all.
                // Every insert into this table has to name both columns, or the row is rejected.
                sbQuery.AppendLine(" ocode INT  NOT NULL, ");
                sbQuery.AppendLine(" prod_cate_code INT  NOT NULL , ");
                sbQuery.AppendLine(" data_created DATETIME default '' NOT NULL,  ");
                sbQuery.AppendLine(" data_creator INT  DEFAULT '0' NOT NULL, ");
                // The key begins with ocode, so lookups by prod_cate_code alone rely on the index
                // below.
                sbQuery.AppendLine(" Primary Key(ocode, prod_cate_code) ) ");
                dbSqlCe.ExecuteNonQuery(sbQuery.ToString());

                CreateSdfIndex(dbSqlCe, "office_x_product_category", "prod_cate_code", "fk_office_x_product_category__scode");

                // storehouses
                sbQuery.Remove(0, sbQuery.Length);
                // storehouses is keyed by code alone, and no index call follows it, so lookups by
                // any other column rely on the key alone. Its timestamp and user columns follow
                // the same pattern as offices: data_updated fills itself on insert, while the
                // other three take what the insert gives or their defaults.
                sbQuery.AppendLine(" CREATE TABLE storehouses (");
                sbQuery.AppendLine(" code  INT  DEFAULT '' NOT NULL, ");
                sbQuery.AppendLine(" name  NVARCHAR(70) DEFAULT '' NOT NULL,  ");
                sbQuery.AppendLine(" zipcode  NVARCHAR(7) DEFAULT '' NOT NULL,  ");
                sbQuery.AppendLine(" addr_m  NVARCHAR(150) DEFAULT '' NOT NULL,  ");
                sbQuery.AppendLine(" addr_d  NVARCHAR(100) DEFAULT '' NOT NULL, ");
                sbQuery.AppendLine(" telno NVARCHAR(20) DEFAULT '' NOT NULL, ");
                sbQuery.AppendLine(" faxno  NVARCHAR(20) DEFAULT '' NOT NULL, ");
                sbQuery.AppendLine(" hpno  NVARCHAR(20) DEFAULT '' NOT NULL, ");
                sbQuery.AppendLine(" hidden INT  DEFAULT '0' NOT NULL,  ");
                sbQuery.AppendLine(" remarks NVARCHAR(100) DEFAULT '' NOT NULL,  ");
                sbQuery.AppendLine(" data_created DATETIME default '' NOT NULL,  ");
                sbQuery.AppendLine(" data_creator INT  DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" data_updated DATETIME DEFAULT GETDATE() NOT NULL, ");
                sbQuery.AppendLine(" data_updater INT  DEFAULT '0' NOT NULL ,");
                sbQuery.AppendLine(" Primary Key(code) ) ");
                dbSqlCe.ExecuteNonQuery(sbQuery.ToString());

                // customers
                sbQuery.Remove(0, sbQuery.Length);
                // customers is keyed by code alone and is the widest table in this method. Its
                // nine index calls below cover the company text columns, the three category codes,
                // ocode and both charge codes. Its name is also the value the CUSTOMERS_TABLE_NAME
                // constant has to match.
                sbQuery.AppendLine(" CREATE TABLE customers ( ");
                sbQuery.AppendLine(" code INT DEFAULT '' NOT NULL , ");
                sbQuery.AppendLine(" code1  NVARCHAR(6) DEFAULT '' NOT NULL ,");
                // cust_cate_code, cust_cate2_code and cust_cate3_code are INT columns of the same
                // type as the code keys of customer_category, customer_category2 and
                // customer_category3 created below. Each is stored as 0 when an insert leaves it
                // out, and each gets its own index.
                sbQuery.AppendLine(" cust_cate_code INT  DEFAULT '0' NOT NULL ,");
                sbQuery.AppendLine(" cust_cate2_code INT  DEFAULT '0' NOT NULL ,");
                sbQuery.AppendLine(" cust_cate3_code INT  DEFAULT '0' NOT NULL ,");
                sbQuery.AppendLine(" biztype INT  DEFAULT '' NOT NULL ,");
                sbQuery.AppendLine(" code2 NVARCHAR(20) DEFAULT '' NOT NULL ,");
                sbQuery.AppendLine(" ocode INT  DEFAULT '0' NOT NULL ,");
                // charge_code and charge_code2 are two separate INT columns, each stored as 0 when
                // omitted and each indexed on its own. A search that must match either column
                // needs both conditions.
                sbQuery.AppendLine(" charge_code INT  DEFAULT '0' NOT NULL ,");
                sbQuery.AppendLine(" charge_code2 INT  DEFAULT '0' NOT NULL ,");
                sbQuery.AppendLine(" comp_name  NVARCHAR(70) DEFAULT '' NOT NULL ,");
                sbQuery.AppendLine(" comp_alias NVARCHAR(70) DEFAULT '' NOT NULL ,");
                sbQuery.AppendLine(" ceo_name NVARCHAR(30) DEFAULT '' NOT NULL ,");
                sbQuery.AppendLine(" comp_sn NVARCHAR(14) DEFAULT '' NOT NULL ,");
                sbQuery.AppendLine(" sub_comp_sn NVARCHAR(4) DEFAULT '' NOT NULL ,");
                sbQuery.AppendLine(" zipcode NVARCHAR(7) DEFAULT '' NOT NULL ,");
                sbQuery.AppendLine(" addr_m NVARCHAR(150) DEFAULT '' NOT NULL ,");
                sbQuery.AppendLine(" addr_d NVARCHAR(100) DEFAULT '' NOT NULL ,");
                sbQuery.AppendLine(" telno NVARCHAR(20) DEFAULT '' NOT NULL ,");
                sbQuery.AppendLine(" telno2 NVARCHAR(20) DEFAULT '' NOT NULL ,");
                sbQuery.AppendLine(" telno3 NVARCHAR(20) DEFAULT '' NOT NULL ,");
                sbQuery.AppendLine(" telno4 NVARCHAR(20) DEFAULT '' NOT NULL ,");
                sbQuery.AppendLine(" hpno NVARCHAR(20) DEFAULT '' NOT NULL ,");
                sbQuery.AppendLine(" faxno NVARCHAR(20) DEFAULT '' NOT NULL ,");
                sbQuery.AppendLine(" email NVARCHAR(50) DEFAULT '' NOT NULL ,");
                sbQuery.AppendLine(" vattype INT  DEFAULT '' NOT NULL ,");
                sbQuery.AppendLine(" buy_price_no INT  DEFAULT '' NOT NULL ,");
                // buy_dcrate and sale_dcrate are FLOAT and can hold fractions, while buy_price_no
                // and sale_price_no beside them are INT and cannot. A value written to an INT
                // column has to be a whole number.
                sbQuery.AppendLine(" buy_dcrate FLOAT  DEFAULT '0' NOT NULL ,");
                sbQuery.AppendLine(" sale_price_no INT  DEFAULT '0' NOT NULL ,");
                sbQuery.AppendLine(" sale_dcrate FLOAT  DEFAULT '0' NOT NULL ,");
                // limit_amt and limit_amt_off_yn are independent columns. Nothing in the table
                // ties one to the other, so any rule between them is kept by the code that reads
                // and writes the row.
                sbQuery.AppendLine(" limit_amt FLOAT  DEFAULT '0' NOT NULL ,");
                sbQuery.AppendLine(" limit_amt_off_yn INT  DEFAULT '0' NOT NULL ,");
                sbQuery.AppendLine(" hidden INT  DEFAULT '0' NOT NULL ,");
                sbQuery.AppendLine(" tradestop_yn INT  DEFAULT '0' NOT NULL ,");
                sbQuery.AppendLine(" custshare INT  DEFAULT '0' NOT NULL ,");
                sbQuery.AppendLine(" new_added_data INT  DEFAULT '0' NOT NULL ,");
                sbQuery.AppendLine(" cur_recvbl FLOAT  DEFAULT '0' NOT NULL ,");
                sbQuery.AppendLine(" cur_arrear FLOAT  DEFAULT '0' NOT NULL ,");
                sbQuery.AppendLine(" data_created DATETIME default '' NOT NULL,  ");
                sbQuery.AppendLine(" data_creator INT  DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" data_updated DATETIME DEFAULT GETDATE() NOT NULL, ");
                sbQuery.AppendLine(" data_updater INT  DEFAULT '0' NOT NULL ,");
                // A trans_yn INT column stored as 0 when omitted appears only on some tables:
                // customers, stock_check, stock_move, product_m, buy_m, buy_d_set, buy_ord_m,
                // receive, payment, sale_m, sale_d_set and sale_ord_m. Code that sets or filters
                // on trans_yn cannot use it on the other tables built here.
                sbQuery.AppendLine(" trans_yn INT  DEFAULT '0' NOT NULL ,");
                sbQuery.AppendLine(" Primary Key(code) ) ");
                dbSqlCe.ExecuteNonQuery(sbQuery.ToString());

                // These calls use the CUSTOMERS_TABLE_NAME constant instead of a literal. That
                // constant has to hold the same name as the table created just above, or these
                // indexes would be built on a different table or fail.
                CreateSdfIndex(dbSqlCe, CUSTOMERS_TABLE_NAME, "comp_name", "idx_customers__comp_name");
                CreateSdfIndex(dbSqlCe, CUSTOMERS_TABLE_NAME, "comp_alias", "idx_customers__comp_alias");
                CreateSdfIndex(dbSqlCe, CUSTOMERS_TABLE_NAME, "comp_sn", "idx_customers__comp_sn");
                CreateSdfIndex(dbSqlCe, CUSTOMERS_TABLE_NAME, "cust_cate_code", "fk_customers__cust_cate_code");
                CreateSdfIndex(dbSqlCe, CUSTOMERS_TABLE_NAME, "cust_cate2_code", "fk_customers__cust_cate2_code");
                CreateSdfIndex(dbSqlCe, CUSTOMERS_TABLE_NAME, "cust_cate3_code", "fk_customers__cust_cate3_code");
                CreateSdfIndex(dbSqlCe, CUSTOMERS_TABLE_NAME, "ocode", "fk_customers__ocode");
                CreateSdfIndex(dbSqlCe, CUSTOMERS_TABLE_NAME, "charge_code", "fk_customers__charge_code");
                CreateSdfIndex(dbSqlCe, CUSTOMERS_TABLE_NAME, "charge_code2", "fk_customers__charge_code2");

                // 부서
                sbQuery.Remove(0, sbQuery.Length);
                // depart is keyed by code alone, and its ocode is stored as 0 when omitted. No
                // index call follows it. employees.deptcode above is the INT column of the same
                // type as this code.
                sbQuery.AppendLine(" CREATE TABLE depart ( ");
                sbQuery.AppendLine(" code INT DEFAULT '' NOT NULL , ");
                sbQuery.AppendLine(" name  NVARCHAR(50) DEFAULT '' NOT NULL ,");
                sbQuery.AppendLine(" ocode INT  DEFAULT '0' NOT NULL ,");
                sbQuery.AppendLine(" hidden INT  DEFAULT '0' NOT NULL ,");
                sbQuery.AppendLine(" remarks NVARCHAR(100) DEFAULT '' NOT NULL ,");
                sbQuery.AppendLine(" data_created DATETIME default '' NOT NULL,  ");
                sbQuery.AppendLine(" data_creator INT  DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" data_updated DATETIME DEFAULT GETDATE() NOT NULL, ");
                sbQuery.AppendLine(" data_updater INT  DEFAULT '0' NOT NULL ,");
                sbQuery.AppendLine(" Primary Key(code) ) ");
                dbSqlCe.ExecuteNonQuery(sbQuery.ToString());


                // customer_category
                sbQuery.Remove(0, sbQuery.Length);
                // customer_category, customer_category2 and customer_category3 are built with the
                // identical column list, each in its own table with its own key. Code 1 in
                // customer_category and code 1 in customer_category2 are therefore unrelated rows,
                // and the same code may be used in all three.
                sbQuery.AppendLine(" CREATE TABLE customer_category ( ");
                sbQuery.AppendLine(" code INT  DEFAULT '' NOT NULL ,");
                sbQuery.AppendLine(" name NVARCHAR(50) DEFAULT '' NOT NULL ,");
                sbQuery.AppendLine(" data_created DATETIME default '' NOT NULL,  ");
                sbQuery.AppendLine(" data_creator INT  DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" data_updated DATETIME DEFAULT GETDATE() NOT NULL, ");
                sbQuery.AppendLine(" data_updater INT  DEFAULT '0' NOT NULL ,");
                sbQuery.AppendLine(" Primary Key(code) ) ");
                dbSqlCe.ExecuteNonQuery(sbQuery.ToString());

                // customer_category2
                sbQuery.Remove(0, sbQuery.Length);
                sbQuery.AppendLine(" CREATE TABLE customer_category2 ( ");
                sbQuery.AppendLine(" code INT  DEFAULT '' NOT NULL ,");
                sbQuery.AppendLine(" name NVARCHAR(50) DEFAULT '' NOT NULL ,");
                sbQuery.AppendLine(" data_created DATETIME default '' NOT NULL,  ");
                sbQuery.AppendLine(" data_creator INT  DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" data_updated DATETIME DEFAULT GETDATE() NOT NULL, ");
                sbQuery.AppendLine(" data_updater INT  DEFAULT '0' NOT NULL ,");
                sbQuery.AppendLine(" Primary Key(code) ) ");
                dbSqlCe.ExecuteNonQuery(sbQuery.ToString());

                // customer_category3
                sbQuery.Remove(0, sbQuery.Length);
                sbQuery.AppendLine(" CREATE TABLE customer_category3 ( ");
                sbQuery.AppendLine(" code INT  DEFAULT '' NOT NULL ,");
                sbQuery.AppendLine(" name NVARCHAR(50) DEFAULT '' NOT NULL ,");
                sbQuery.AppendLine(" data_created DATETIME default '' NOT NULL,  ");
                sbQuery.AppendLine(" data_creator INT  DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" data_updated DATETIME DEFAULT GETDATE() NOT NULL, ");
                sbQuery.AppendLine(" data_updater INT  DEFAULT '0' NOT NULL ,");
                sbQuery.AppendLine(" Primary Key(code) ) ");
                dbSqlCe.ExecuteNonQuery(sbQuery.ToString());

                // customer_x_product
                sbQuery.Remove(0, sbQuery.Length);
                sbQuery.AppendLine(" CREATE TABLE customer_x_product ( ");
                sbQuery.AppendLine(" ccode INT  DEFAULT '' NOT NULL , ");
                sbQuery.AppendLine(" pcode INT  DEFAULT '' NOT NULL , ");
                sbQuery.AppendLine(" biztype INT  DEFAULT '' NOT NULL , ");
                sbQuery.AppendLine(" data_created DATETIME default '' NOT NULL , ");
                sbQuery.AppendLine(" data_creator INT  DEFAULT '0' NOT NULL, ");
                // biztype is part of the key, so the same customer and product may appear once per
                // biztype value.
                sbQuery.AppendLine(" Primary Key( ccode, pcode, biztype ) ) ");
                dbSqlCe.ExecuteNonQuery(sbQuery.ToString());
                // The key of customer_x_product begins with ccode, so this index on pcode serves
                // lookups by product alone.
                CreateSdfIndex(dbSqlCe, "customer_x_product", "pcode", "fk_customer_x_product__pcode");

                // customer_x_product_category
                sbQuery.Remove(0, sbQuery.Length);
                // customer_x_product_category is keyed only by nidx, so the same ccode,
                // prod_cate_code and biztype may be stored more than once. For example, nidx 1 and
                // nidx 2 can both hold ccode 4, prod_cate_code 9 and biztype 1. In contrast,
                // customer_x_product above rejects a repeated ccode, pcode and biztype.
                sbQuery.AppendLine(" CREATE TABLE customer_x_product_category ( ");
                // Unlike stock_check, this nidx is a plain INT key with no identity. Whatever
                // inserts rows here has to supply a value that is unique across the table.
                sbQuery.AppendLine(" nidx INT DEFAULT '' NOT NULL , ");
                sbQuery.AppendLine(" ccode INT DEFAULT '' NOT NULL , ");
                sbQuery.AppendLine(" prod_cate_code INT  DEFAULT '' NOT NULL ,  ");
                sbQuery.AppendLine(" biztype INT DEFAULT '' NOT NULL , ");
                sbQuery.AppendLine(" data_created DATETIME default '' NOT NULL,  ");
                sbQuery.AppendLine(" data_creator INT  DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" Primary Key (nidx)  ) ");
                dbSqlCe.ExecuteNonQuery(sbQuery.ToString());
                CreateSdfIndex(dbSqlCe, "customer_x_product_category", "prod_cate_code", "fk_customer_x_product_category__prod_cate_code");

                // stock_check
                sbQuery.Remove(0, sbQuery.Length);
                // stock_check has no key over its data columns. Two checks of the same product,
                // branch and warehouse on the same dealdate are both kept, each under its own
                // generated nidx.
                sbQuery.AppendLine(" CREATE TABLE stock_check ( ");
                // This table uses an identity key that the database fills in itself, counting 1,
                // 2, 3 and so on. Inserts must leave nidx out rather than supply a value.
                sbQuery.AppendLine(" nidx int identity(1,1) NOT NULL, ");
                sbQuery.AppendLine(" dealdate DATETIME default '' NOT NULL , ");
                sbQuery.AppendLine(" pcode INT DEFAULT '' NOT NULL , ");
                sbQuery.AppendLine(" ocode INT DEFAULT '' NOT NULL , ");
                sbQuery.AppendLine(" scode INT DEFAULT '' NOT NULL , ");
                // qty is FLOAT, so it can hold fractional quantities. An insert that leaves it out
                // stores 0.
                sbQuery.AppendLine(" qty FLOAT DEFAULT '0' NOT NULL , ");
                sbQuery.AppendLine(" remarks NVARCHAR(100) DEFAULT '' NOT NULL , ");
                sbQuery.AppendLine(" data_created DATETIME default '' NOT NULL , ");
                sbQuery.AppendLine(" data_creator INT  DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" data_updated DATETIME DEFAULT GETDATE() NOT NULL, ");
                sbQuery.AppendLine(" data_updater INT  DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" trans_yn INT  DEFAULT '0' NOT NULL ,");
                sbQuery.AppendLine(" Primary Key (nidx) ) ");
                dbSqlCe.ExecuteNonQuery(sbQuery.ToString());

                // These four single-column indexes cover the columns a check is usually looked up
                // by. None of them is declared unique here, so they do not block the repeated rows
                // allowed above.
                CreateSdfIndex(dbSqlCe, "stock_check", "dealdate", "idx_stock_check__dealdate");
                CreateSdfIndex(dbSqlCe, "stock_check", "pcode", "fk_stock_check__pcode");
                CreateSdfIndex(dbSqlCe, "stock_check", "ocode", "fk_stock_check__ocode");
                CreateSdfIndex(dbSqlCe, "stock_check", "scode", "fk_stock_check__scode");


                // stock_current
                sbQuery.Remove(0, sbQuery.Length);
                // stock_current has no identity column and no trans_yn column, unlike stock_check.
                // For example, pcode 7, ocode 1 and scode 2 can have exactly one row, holding one
                // qty value.
                sbQuery.AppendLine(" CREATE TABLE stock_current ( ");
                sbQuery.AppendLine(" pcode INT DEFAULT '' NOT NULL , ");
                sbQuery.AppendLine(" ocode INT DEFAULT '' NOT NULL , ");
                sbQuery.AppendLine(" scode INT DEFAULT '' NOT NULL , ");
                sbQuery.AppendLine(" qty FLOAT DEFAULT '0' NOT NULL , ");
                sbQuery.AppendLine(" data_created DATETIME default '' NOT NULL,  ");
                sbQuery.AppendLine(" data_creator INT  DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" data_updated DATETIME DEFAULT GETDATE() NOT NULL, ");
                sbQuery.AppendLine(" data_updater INT  DEFAULT '0' NOT NULL ,");
                // This table holds one row per product, branch and warehouse combination. Writes
                // for a combination that already exists must update that row, since inserting it
                // again would break the key.
                sbQuery.AppendLine(" Primary Key (pcode, ocode, scode) )");
                dbSqlCe.ExecuteNonQuery(sbQuery.ToString());

                // pcode is already the leading column of the key, while ocode and scode on their
                // own are not. The two indexes after this one serve lookups by branch or by
                // warehouse alone.
                CreateSdfIndex(dbSqlCe, "stock_current", "pcode", "fk_stock_edit_pcode");
                CreateSdfIndex(dbSqlCe, "stock_current", "ocode", "fk_stock_edit_ocode");
                CreateSdfIndex(dbSqlCe, "stock_current", "scode", "fk_stock_edit_scode");

                // stock_move
                sbQuery.Remove(0, sbQuery.Length);
                // stock_move records each row under a generated nidx, so nothing stops two rows
                // with the same dealnum. Out and in sides are kept as separate column pairs,
                // ocode_o with ocode_i and scode_o with scode_i, and each of the six columns gets
                // its own index below.
                sbQuery.AppendLine(" CREATE TABLE stock_move (  ");
                sbQuery.AppendLine(" nidx int identity(1,1) NOT NULL, ");
                sbQuery.AppendLine(" dealdate DATETIME default '' NOT NULL, ");
                sbQuery.AppendLine(" dealnum  NVARCHAR(30) DEFAULT '' NOT NULL, ");
                sbQuery.AppendLine(" ocode_o INT  DEFAULT '' NOT NULL, ");
                sbQuery.AppendLine(" ocode_i INT  DEFAULT '' NOT NULL, ");
                sbQuery.AppendLine(" scode_o INT  DEFAULT '' NOT NULL, ");
                sbQuery.AppendLine(" scode_i INT  DEFAULT '' NOT NULL, ");
                sbQuery.AppendLine(" pcode INT  DEFAULT '' NOT NULL, ");
                // qty_box, qty_ea and qty are separate FLOAT columns, and the database does not
                // compute any one from the others. For example, an insert that gives qty_box 2 and
                // qty_ea 3 but leaves out qty stores qty as 0. The totals have to be worked out
                // before the insert.
                sbQuery.AppendLine(" qty_box FLOAT  DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" qty_ea FLOAT  DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" qty FLOAT  DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" price  FLOAT  DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" remarks NVARCHAR(100) DEFAULT '' NOT NULL, ");
                sbQuery.AppendLine(" data_created DATETIME default '' NOT NULL,  ");
                sbQuery.AppendLine(" data_creator INT  DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" data_updated DATETIME DEFAULT GETDATE() NOT NULL, ");
                sbQuery.AppendLine(" data_updater INT  DEFAULT '0' NOT NULL ,");
                // qty_bowl is placed after the timestamp and user columns rather than beside the
                // other quantities. Position matters only to statements that depend on column
                // order, such as SELECT * or an INSERT that gives no column list. stock_move_plan
                // places it the same way.
                sbQuery.AppendLine(" qty_bowl   FLOAT DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" trans_yn INT  DEFAULT '0' NOT NULL ,");    
                sbQuery.AppendLine(" Primary Key (nidx)) ");
                dbSqlCe.ExecuteNonQuery(sbQuery.ToString());

                CreateSdfIndex(dbSqlCe, "stock_move", "dealdate", "idx_stock_move__dealdate");
                CreateSdfIndex(dbSqlCe, "stock_move", "ocode_o", "fk_stock_move__ocode_o");
                CreateSdfIndex(dbSqlCe, "stock_move", "ocode_i", "fk_stock_move__ocode_i");
                CreateSdfIndex(dbSqlCe, "stock_move", "scode_o", "fk_stock_move__scode_o");
                CreateSdfIndex(dbSqlCe, "stock_move", "scode_i", "fk_stock_move__scode_i");
                CreateSdfIndex(dbSqlCe, "stock_move", "pcode", "fk_stock_move__pcode");

                // stock_move_plan
                sbQuery.Remove(0, sbQuery.Length);
                // stock_move_plan has the same out and in column pairs and quantity columns as
                // stock_move. It lacks dealnum and trans_yn and adds ismoved. Its rows are also
                // keyed by a generated nidx.
                sbQuery.AppendLine(" CREATE TABLE stock_move_plan (  ");
                sbQuery.AppendLine(" nidx int identity(1,1) NOT NULL, ");
                sbQuery.AppendLine(" dealdate DATETIME default '' NOT NULL , ");
                sbQuery.AppendLine(" ocode_o INT  DEFAULT '' NOT NULL , ");
                sbQuery.AppendLine(" ocode_i INT  DEFAULT '' NOT NULL , ");
                sbQuery.AppendLine(" scode_o INT  DEFAULT '' NOT NULL , ");
                sbQuery.AppendLine(" scode_i INT  DEFAULT '' NOT NULL , ");
                sbQuery.AppendLine(" pcode INT  DEFAULT '' NOT NULL ,\t ");
                sbQuery.AppendLine(" qty_box FLOAT  DEFAULT '0' NOT NULL , ");
                sbQuery.AppendLine(" qty_ea FLOAT  DEFAULT '0' NOT NULL , ");
                sbQuery.AppendLine(" qty FLOAT  DEFAULT '0' NOT NULL , ");
                sbQuery.AppendLine(" price  FLOAT  DEFAULT '0' NOT NULL , ");
                sbQuery.AppendLine(" remarks  NVARCHAR(100) DEFAULT '' NOT NULL , ");
                // ismoved is an INT with no check on its range, so any whole number can be stored.
                // Its meaning is decided entirely by the code that sets and reads it.
                sbQuery.AppendLine(" ismoved INT  DEFAULT '' NOT NULL , ");
                sbQuery.AppendLine(" data_created DATETIME default '' NOT NULL,  ");
                sbQuery.AppendLine(" data_creator INT  DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" data_updated DATETIME DEFAULT GETDATE() NOT NULL, ");
                sbQuery.AppendLine(" data_updater INT  DEFAULT '0' NOT NULL ,");
                sbQuery.AppendLine(" qty_bowl   FLOAT DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" Primary Key (nidx)) ");
                dbSqlCe.ExecuteNonQuery(sbQuery.ToString());

                CreateSdfIndex(dbSqlCe, "stock_move_plan", "dealdate", "fk_product_d_ocode");
                CreateSdfIndex(dbSqlCe, "stock_move_plan", "ocode_o", "fk_stock_move_plan__ocode_o");
                CreateSdfIndex(dbSqlCe, "stock_move_plan", "ocode_i", "fk_stock_move_plan__ocode_i");
                CreateSdfIndex(dbSqlCe, "stock_move_plan", "scode_o", "fk_stock_move_plan__scode_o");
                CreateSdfIndex(dbSqlCe, "stock_move_plan", "scode_i", "fk_stock_move_plan__scode_i");
                CreateSdfIndex(dbSqlCe, "stock_move_plan", "pcode", "fk_stock_move_plan__pcode");

                // product_m
                sbQuery.Remove(0, sbQuery.Length);
                // product_m is keyed by code alone, with code1 NVARCHAR(6) and code2 NVARCHAR(30)
                // as additional text columns. code2 gets an index below, while code1 does not.
                sbQuery.AppendLine(" CREATE TABLE product_m ( ");
                sbQuery.AppendLine(" code INT  DEFAULT '' NOT NULL , ");
                sbQuery.AppendLine(" code1 NVARCHAR(6) DEFAULT '' NOT NULL , ");
                sbQuery.AppendLine(" code2 NVARCHAR(30) DEFAULT '' NOT NULL , ");
                // prod_cate_code defaults to 3 rather than 0 when no category is given.
                sbQuery.AppendLine(" prod_cate_code INT DEFAULT '3' NOT NULL , ");
                sbQuery.AppendLine(" prod_cate_code2 INT DEFAULT '0' NOT NULL , ");
                sbQuery.AppendLine(" prod_cate_code3 INT DEFAULT '0' NOT NULL , ");
                sbQuery.AppendLine(" name NVARCHAR(100) DEFAULT '' NOT NULL , ");
                sbQuery.AppendLine(" norm NVARCHAR(100) DEFAULT '' NOT NULL , ");
                // tax_yn is stored as 1 and packqty as 0 when an insert leaves them out. A product
                // written without tax_yn therefore carries 1, not 0.
                sbQuery.AppendLine(" tax_yn INT  DEFAULT '1' NOT NULL , ");
                sbQuery.AppendLine(" packqty INT  DEFAULT '0' NOT NULL , ");
                sbQuery.AppendLine(" unit NVARCHAR(10) DEFAULT '' NOT NULL , ");
                sbQuery.AppendLine(" cust_buy_code INT  DEFAULT '' NOT NULL , ");
                sbQuery.AppendLine(" set_yn INT  DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" pce_bcode1 NVARCHAR(50) DEFAULT '' NOT NULL , ");
                sbQuery.AppendLine(" pce_bcode2  NVARCHAR(50) DEFAULT '' NOT NULL , ");
                sbQuery.AppendLine(" pce_bcode3  NVARCHAR(50) DEFAULT '' NOT NULL , ");
                sbQuery.AppendLine(" box_bcode1  NVARCHAR(50) DEFAULT '' NOT NULL , ");
                sbQuery.AppendLine(" box_bcode2  NVARCHAR(50) DEFAULT '' NOT NULL , ");
                sbQuery.AppendLine(" box_bcode3  NVARCHAR(50) DEFAULT '' NOT NULL , ");
                sbQuery.AppendLine(" hidden INT  DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" remarks NVARCHAR(100) DEFAULT '' NOT NULL , ");
                sbQuery.AppendLine(" new_added_data INT  DEFAULT '0' NOT NULL ,");
                sbQuery.AppendLine(" data_created DATETIME default '' NOT NULL,  ");
                sbQuery.AppendLine(" data_creator INT  DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" data_updated DATETIME DEFAULT GETDATE() NOT NULL, ");
                sbQuery.AppendLine(" data_updater INT  DEFAULT '0' NOT NULL ,");
                // bowlpackqty and the three bowl barcode columns are placed near the end, after
                // the timestamp and user columns. The index calls below cover the pce and box
                // barcode slots but none of the three bowl slots.
                sbQuery.AppendLine(" bowlpackqty INT  DEFAULT '0' NOT NULL , ");
                sbQuery.AppendLine(" bowl_bcode1 NVARCHAR(50) DEFAULT '' NOT NULL , ");
                sbQuery.AppendLine(" bowl_bcode2 NVARCHAR(50) DEFAULT '' NOT NULL , ");
                sbQuery.AppendLine(" bowl_bcode3 NVARCHAR(50) DEFAULT '' NOT NULL , ");
                sbQuery.AppendLine(" trans_yn INT  DEFAULT '0' NOT NULL ,");
                sbQuery.AppendLine(" Primary Key (code)) ");
                dbSqlCe.ExecuteNonQuery(sbQuery.ToString());

                // Eleven indexes follow: code2, the six pce and box barcode columns, cust_buy_code
                // and all three category codes. None is declared unique here, so the same barcode
                // text can be stored on two products.
                CreateSdfIndex(dbSqlCe, "product_m", "code2", "idx_product_m__code2");
                CreateSdfIndex(dbSqlCe, "product_m", "pce_bcode1", "idx_product_m__pce_bcode1");
                CreateSdfIndex(dbSqlCe, "product_m", "pce_bcode2", "idx_product_m__pce_bcode2");
                CreateSdfIndex(dbSqlCe, "product_m", "pce_bcode3", "idx_product_m__pce_bcode3");
                CreateSdfIndex(dbSqlCe, "product_m", "box_bcode1", "idx_product_m__box_bcode1");
                CreateSdfIndex(dbSqlCe, "product_m", "box_bcode2", "idx_product_m__box_bcode2");
                CreateSdfIndex(dbSqlCe, "product_m", "box_bcode3", "idx_product_m__box_bcode3");
                CreateSdfIndex(dbSqlCe, "product_m", "cust_buy_code", "fk_product_m__cust_buy_code");
                CreateSdfIndex(dbSqlCe, "product_m", "prod_cate_code", "fk_product_m__prod_cate_code");
                CreateSdfIndex(dbSqlCe, "product_m", "prod_cate_code2", "fk_product_m__prod_cate_code2");
                CreateSdfIndex(dbSqlCe, "product_m", "prod_cate_code3", "fk_product_m__prod_cate_code3");


                // product_d
                sbQuery.Remove(0, sbQuery.Length);
                // product_d is keyed by the pair pcode and ocode. An insert without ocode stores
                // it as 1, so two inserts for the same pcode that both leave out ocode collide on
                // (pcode, 1).
                sbQuery.AppendLine(" CREATE TABLE product_d (");
                sbQuery.AppendLine(" pcode INT DEFAULT '' NOT NULL,");
                sbQuery.AppendLine(" ocode INT DEFAULT 1  NOT NULL,");
                sbQuery.AppendLine(" buyprice FLOAT DEFAULT '0' NOT NULL,");
                // buypriceHiddenYn defaults to 1 and hidden defaults to 1, so rows inserted
                // without these values start hidden.
                sbQuery.AppendLine(" buypriceHiddenYn INT DEFAULT '1' NOT NULL,");
                sbQuery.AppendLine(" saleprice FLOAT DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" baseprice FLOAT DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" hidden INT DEFAULT 1  NOT NULL,");
                sbQuery.AppendLine(" new_added_data INT  DEFAULT '0' NOT NULL ,");
                // product_d keeps data_updater but has no data_created, data_creator or
                // data_updated columns. An insert or update that names any of those three columns
                // fails on this table.
                sbQuery.AppendLine(" data_updater INT  DEFAULT '0' NOT NULL ,");
                sbQuery.AppendLine(" loadplace NVARCHAR(50) DEFAULT '' NOT NULL ,");
                // This table holds one price row per product and branch. A second row for the same
                // pair would break the key.
                sbQuery.AppendLine(" Primary Key (pcode, ocode) ) ");
                dbSqlCe.ExecuteNonQuery(sbQuery.ToString());

                // The key begins with pcode, so this index on ocode serves lookups of all prices
                // for one branch.
                CreateSdfIndex(dbSqlCe, "product_d", "ocode", "fk_product_d_ocode");

                // product_category
                sbQuery.Remove(0, sbQuery.Length);
                // product_category is the only one of the three product category tables with code2
                // NVARCHAR(9) and lv. lv is an INT stored as 0 when omitted, and nothing here
                // limits its range.
                sbQuery.AppendLine(" CREATE TABLE product_category (");
                sbQuery.AppendLine(" code INT DEFAULT '' NOT NULL,");
                sbQuery.AppendLine(" code2 NVARCHAR(9) DEFAULT '' NOT NULL,");
                sbQuery.AppendLine(" name NVARCHAR(50) DEFAULT '' NOT NULL ,");
                sbQuery.AppendLine(" lv INT DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" data_created  DATETIME default '' NOT NULL , ");
                sbQuery.AppendLine(" data_creator  INT  DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" data_updated  DATETIME DEFAULT GETDATE() NOT NULL, ");
                sbQuery.AppendLine(" data_updater  INT  DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" Primary Key (code) )  ");
                dbSqlCe.ExecuteNonQuery(sbQuery.ToString());

                sbQuery.Remove(0, sbQuery.Length);
                // product_category2 allows remarks up to 1000 characters, while product_category3
                // below allows only 100. Text that fits one of these tables may be too long for
                // the other.
                sbQuery.AppendLine(" CREATE TABLE product_category2 (");
                sbQuery.AppendLine(" code INT DEFAULT '' NOT NULL,");
                sbQuery.AppendLine(" name NVARCHAR(50) DEFAULT '' NOT NULL ,");
                sbQuery.AppendLine(" remarks NVARCHAR(1000) DEFAULT '' NOT NULL ,");
                sbQuery.AppendLine(" data_created  DATETIME default '' NOT NULL , ");
                sbQuery.AppendLine(" data_creator  INT  DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" data_updated  DATETIME DEFAULT GETDATE() NOT NULL, ");
                sbQuery.AppendLine(" data_updater  INT  DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" Primary Key (code) )  ");
                dbSqlCe.ExecuteNonQuery(sbQuery.ToString());

                sbQuery.Remove(0, sbQuery.Length);
                sbQuery.AppendLine(" CREATE TABLE product_category3 (");
                sbQuery.AppendLine(" code INT DEFAULT '' NOT NULL,");
                sbQuery.AppendLine(" name NVARCHAR(50) DEFAULT '' NOT NULL ,");
                sbQuery.AppendLine(" remarks NVARCHAR(100) DEFAULT '' NOT NULL ,");
                sbQuery.AppendLine(" data_created  DATETIME default '' NOT NULL , ");
                sbQuery.AppendLine(" data_creator  INT  DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" data_updated  DATETIME DEFAULT GETDATE() NOT NULL, ");
                sbQuery.AppendLine(" data_updater  INT  DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" Primary Key (code) )  ");
                dbSqlCe.ExecuteNonQuery(sbQuery.ToString());

                sbQuery.Remove(0, sbQuery.Length);
                sbQuery.AppendLine(" CREATE TABLE product_category_dc (");
                sbQuery.AppendLine(" ccode INT DEFAULT '' NOT NULL,");
                sbQuery.AppendLine(" prod_cate_code INT DEFAULT '' NOT NULL,");
                // dc is a FLOAT stored as 0 when omitted. With the key above there is one dc per
                // customer and category pair.
                sbQuery.AppendLine(" dc FLOAT  DEFAULT '0' NOT NULL , ");
                sbQuery.AppendLine(" remarks NVARCHAR(100) DEFAULT '' NOT NULL ,");
                sbQuery.AppendLine(" data_created  DATETIME default '' NOT NULL , ");
                sbQuery.AppendLine(" data_creator  INT  DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" data_updated  DATETIME DEFAULT GETDATE() NOT NULL, ");
                sbQuery.AppendLine(" data_updater  INT  DEFAULT '0' NOT NULL, ");
                // One dc value per customer and product category.
                sbQuery.AppendLine(" Primary Key (ccode, prod_cate_code) )  ");
                dbSqlCe.ExecuteNonQuery(sbQuery.ToString());
                // The key begins with ccode, so this index on prod_cate_code serves lookups by
                // category alone.
                CreateSdfIndex(dbSqlCe, "product_category_dc", "prod_cate_code", "fk_category_dc__prod_cate_code");

                // buy_m
                sbQuery.Remove(0, sbQuery.Length);
                sbQuery.AppendLine(" CREATE TABLE buy_m ( ");
                // midx is generated by the database here and is the value the buy_d and buy_d_set
                // rows carry as their own midx. The header row therefore has to be inserted first
                // so its generated midx can be read back for the detail rows.
                sbQuery.AppendLine(" midx INT NOT NULL IDENTITY(1,1) , ");
                sbQuery.AppendLine(" dealdate DATETIME default '' NOT NULL ,");
                // dealseq and dealnum are stored beside midx, but only midx is the key, and the
                // dealnum index is not declared unique here. Two headers can therefore carry the
                // same dealnum or dealseq.
                sbQuery.AppendLine(" dealseq  INT  DEFAULT '' NOT NULL,");
                sbQuery.AppendLine(" dealnum NVARCHAR(30)  DEFAULT '' NOT NULL,");
                sbQuery.AppendLine(" ccode INT  DEFAULT '' NOT NULL,");
                sbQuery.AppendLine(" ocode INT  DEFAULT '' NOT NULL,");
                sbQuery.AppendLine(" input_type INT  DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" receipt_yn INT  DEFAULT '0' NOT NULL,");
                // receipt_date has no NOT NULL, so it may be null. Code that reads it has to allow
                // for that.
                sbQuery.AppendLine(" receipt_date DATETIME DEFAULT '', ");
                sbQuery.AppendLine(" remarks  NVARCHAR(100)  DEFAULT '' NOT NULL,");
                sbQuery.AppendLine(" data_created  DATETIME default '' NOT NULL , ");
                sbQuery.AppendLine(" data_creator  INT  DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" data_updated  DATETIME DEFAULT GETDATE() NOT NULL, ");
                sbQuery.AppendLine(" data_updater  INT  DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" trans_yn INT  DEFAULT '0' NOT NULL ,");
                sbQuery.AppendLine(" Primary Key (midx) ) ");
                dbSqlCe.ExecuteNonQuery(sbQuery.ToString());
                CreateSdfIndex(dbSqlCe, "buy_m", "dealdate", "idx_buy_m__dealdate ");
                CreateSdfIndex(dbSqlCe, "buy_m", "dealnum", "idx_buy_m__dealnum");
                CreateSdfIndex(dbSqlCe, "buy_m", "ccode", "fk_buy_m__ccode");
                CreateSdfIndex(dbSqlCe, "buy_m", "ocode", "fk_buy_m__ocode");


                // buy_d
                sbQuery.Remove(0, sbQuery.Length);
                sbQuery.AppendLine(" CREATE TABLE buy_d ( ");
                sbQuery.AppendLine(" midx  INT  DEFAULT '' NOT NULL,");
                // seq has no identity and is stored as 0 when omitted. Two lines inserted under
                // midx 10 that both leave out seq collide on (10, 0), so each line has to be given
                // its own seq.
                sbQuery.AppendLine(" seq  INT  DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" slip_type  INT  DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" pcode  INT  DEFAULT '' NOT NULL,");
                sbQuery.AppendLine(" pname NVARCHAR(100)  DEFAULT '' NOT NULL,");
                sbQuery.AppendLine(" pnorm NVARCHAR(100)  DEFAULT '' NOT NULL,");
                sbQuery.AppendLine(" qty FLOAT  DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" price FLOAT  DEFAULT '0' NOT NULL,");
                // sup_amt, vat, dc and tot_amt are separate FLOAT columns, and the database does
                // not compute any of them. For example, a line inserted with sup_amt 1000 and vat
                // 100 but no tot_amt stores tot_amt as 0.
                sbQuery.AppendLine(" sup_amt FLOAT  DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" vat FLOAT  DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" dc FLOAT  DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" tot_amt FLOAT  DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" tax_type  INT  DEFAULT '1' NOT NULL,");
                // scode is stored as 1 and charge_code and gcode as 0 when an insert leaves them
                // out, matching the tax_type default of 1 above. sale_d below has the same
                // defaults.
                sbQuery.AppendLine(" scode  INT  DEFAULT '1' NOT NULL,");
                sbQuery.AppendLine(" charge_code  INT  DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" gcode  INT  DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" box_qty FLOAT  DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" pce_qty FLOAT  DEFAULT '0' NOT NULL,");
                // cost_amt starts at -1 rather than 0 when no value is given, so a cost of 0 stays
                // distinct from one that was never set.
                sbQuery.AppendLine(" cost_amt FLOAT  DEFAULT '-1' NOT NULL,");
                sbQuery.AppendLine(" remarks NVARCHAR(100)  DEFAULT '' NOT NULL,");
                sbQuery.AppendLine(" taxno  INT  DEFAULT '' NOT NULL,");
                sbQuery.AppendLine(" data_created  DATETIME default '' NOT NULL , ");
                sbQuery.AppendLine(" data_creator  INT  DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" data_updated  DATETIME DEFAULT GETDATE() NOT NULL, ");
                sbQuery.AppendLine(" data_updater  INT  DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" bowl_qty   FLOAT DEFAULT '0' NOT NULL,");
                // pricetype is a text column of up to 50 characters. The same column appears in
                // buy_d, buy_ord_d, sale_d and sale_ord_d.
                sbQuery.AppendLine(" pricetype   NVARCHAR(50) DEFAULT '' NOT NULL,"); // 20130304 - 단가 타입 추가
                // Each detail line is identified by its header midx plus seq, so seq must be
                // unique within one header. For example, lines 1, 2 and 3 of midx 10 are keyed
                // (10,1), (10,2) and (10,3).
                sbQuery.AppendLine(" Primary Key (midx, seq) ) ");
                dbSqlCe.ExecuteNonQuery(sbQuery.ToString());
                CreateSdfIndex(dbSqlCe, "buy_d", "pcode", "fk_buy_d__pcode");
                CreateSdfIndex(dbSqlCe, "buy_d", "taxno", "fk_buy_d_taxno");

                // buy_d_set
                sbQuery.Remove(0, sbQuery.Length);
                // buy_d_set has a cost_amt stored as 0 when omitted, while buy_d above uses -1. It
                // has data_created and trans_yn but no data_creator, data_updated or data_updater.
                // No index call follows this table, whereas sale_d_set gets a pcode index.
                sbQuery.AppendLine(" CREATE TABLE buy_d_set ( ");
                sbQuery.AppendLine(" midx INT DEFAULT '' NOT NULL ,");
                sbQuery.AppendLine(" seq INT DEFAULT '' NOT NULL ,");
                sbQuery.AppendLine(" pcode INT DEFAULT '' NOT NULL,");
                sbQuery.AppendLine(" qty FLOAT  DEFAULT '0' NOT NULL,");
                // qty and unitqty are separate FLOAT columns. The database does not derive one
                // from the other, so both have to be written.
                sbQuery.AppendLine(" unitqty  FLOAT  DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" cost_amt FLOAT  DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" data_created  DATETIME default '' NOT NULL , ");
                sbQuery.AppendLine(" trans_yn INT  DEFAULT '0' NOT NULL ,");
                // A set row is keyed by the detail line (midx, seq) plus a component product. Each
                // component therefore appears at most once per line.
                sbQuery.AppendLine(" Primary Key (midx, seq, pcode) )");
                dbSqlCe.ExecuteNonQuery(sbQuery.ToString());

                // buy_ord_m
                sbQuery.Remove(0, sbQuery.Length);
                // buy_ord_m keeps orddate and deliverydate as two separate DATETIME columns, both
                // NOT NULL. Nothing here requires deliverydate to come after orddate. orddate,
                // ccode, ocode and charge_code get indexes below.
                sbQuery.AppendLine(" CREATE TABLE buy_ord_m ( ");
                // midx is generated here and used as the midx of the buy_ord_d lines.
                sbQuery.AppendLine(" midx INT NOT NULL IDENTITY(1,1) , ");
                sbQuery.AppendLine(" orddate  DATETIME default '' NOT NULL , ");
                sbQuery.AppendLine(" deliverydate  DATETIME default '' NOT NULL , ");
                // route and ordstate are INT columns stored as 0 when omitted. No check limits
                // their values.
                sbQuery.AppendLine(" route INT  DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" ordstate INT  DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" ccode INT  DEFAULT '' NOT NULL,");
                sbQuery.AppendLine(" ocode INT  DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" charge_code INT  DEFAULT '' NOT NULL,");
                sbQuery.AppendLine(" input_type INT  DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" remarks NVARCHAR(100)  DEFAULT '' NOT NULL,");
                sbQuery.AppendLine(" gcode  INT  DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" data_created DATETIME default '' NOT NULL,  ");
                sbQuery.AppendLine(" data_creator INT  DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" data_updated DATETIME DEFAULT GETDATE() NOT NULL, ");
                sbQuery.AppendLine(" data_updater INT  DEFAULT '0' NOT NULL ,");
                sbQuery.AppendLine(" trans_yn INT  DEFAULT '0' NOT NULL ,");
                sbQuery.AppendLine(" Primary Key (midx) ) ");
                dbSqlCe.ExecuteNonQuery(sbQuery.ToString());
                CreateSdfIndex(dbSqlCe, "buy_ord_m", "orddate", "idx_buy_ord_m__orddate ");
                CreateSdfIndex(dbSqlCe, "buy_ord_m", "ccode", "fk_buy_ord_m__ccode");
                CreateSdfIndex(dbSqlCe, "buy_ord_m", "ocode", "fk_buy_ord_m__ocode");
                CreateSdfIndex(dbSqlCe, "buy_ord_m", "charge_code", "fk_buy_ord_m__charge_code");

                // buy_ord_d
                sbQuery.Remove(0, sbQuery.Length);
                // buy_ord_d shares the (midx, seq) key and most amount columns with buy_d, but it
                // has no slip_type, scode, charge_code, gcode, cost_amt or taxno. Code that copies
                // lines between the two tables has to skip or supply those columns.
                sbQuery.AppendLine(" CREATE TABLE buy_ord_d ( ");
                sbQuery.AppendLine(" midx  INT  DEFAULT '' NOT NULL,");
                sbQuery.AppendLine(" seq  INT  DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" pcode  INT  DEFAULT '' NOT NULL,");
                sbQuery.AppendLine(" pname NVARCHAR(100)  DEFAULT '' NOT NULL,");
                sbQuery.AppendLine(" pnorm NVARCHAR(100)  DEFAULT '' NOT NULL,");
                sbQuery.AppendLine(" qty FLOAT  DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" price FLOAT  DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" sup_amt FLOAT  DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" vat FLOAT  DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" dc FLOAT  DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" tot_amt FLOAT  DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" tax_type  INT  DEFAULT '1' NOT NULL,");
                sbQuery.AppendLine(" box_qty FLOAT  DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" pce_qty FLOAT  DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" remarks NVARCHAR(100)  DEFAULT '' NOT NULL,");
                // out_tot_qty, delivery_qty, cancel_qty, keep_qty and delay_qty are five separate
                // FLOAT columns, each stored as 0 when omitted. No constraint relates any of them
                // to qty.
                sbQuery.AppendLine(" out_tot_qty FLOAT  DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" delivery_qty FLOAT  DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" cancel_qty FLOAT  DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" keep_qty FLOAT  DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" delay_qty FLOAT  DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" data_created  DATETIME default '' NOT NULL , ");
                sbQuery.AppendLine(" data_creator  INT  DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" data_updated  DATETIME DEFAULT GETDATE() NOT NULL, ");
                sbQuery.AppendLine(" data_updater  INT  DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" bowl_qty   FLOAT DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" pricetype   NVARCHAR(50) DEFAULT '' NOT NULL,"); // 20130304 - 단가 타입 추가
                sbQuery.AppendLine(" Primary Key (midx, seq) )");
                dbSqlCe.ExecuteNonQuery(sbQuery.ToString());
                CreateSdfIndex(dbSqlCe, "buy_ord_d", "pcode", "fk_buy_ord_d__pcode ");

                // receive
                sbQuery.Remove(0, sbQuery.Length);
                // receive and payment are built with the same column names, defaults and index
                // calls. The only declared difference between them is the type of dealdate.
                sbQuery.AppendLine(" CREATE TABLE receive ( ");
                sbQuery.AppendLine(" nidx INT NOT NULL IDENTITY(1,1), ");
                sbQuery.AppendLine(" ocode INT DEFAULT '1' NOT NULL ,");
                // dealdate is stored as text in this table, while payment stores it as DATETIME.
                // Date filters on this column therefore compare strings, not dates.
                sbQuery.AppendLine(" dealdate NVARCHAR(20) DEFAULT '' NOT NULL ,");
                sbQuery.AppendLine(" ccode INT DEFAULT '1' NOT NULL ,");
                sbQuery.AppendLine(" dealtype INT DEFAULT '' NOT NULL ,");
                // amount, dc, total, fee, savepoint and usepoint are separate FLOAT columns that
                // the database never recomputes. For example, a row inserted with amount 1000 and
                // dc 100 but no total stores total as 0.
                sbQuery.AppendLine(" amount FLOAT DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" dc FLOAT DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" total FLOAT DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" fee FLOAT DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" savepoint FLOAT DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" usepoint FLOAT DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" subcode  NVARCHAR(30) DEFAULT '' NOT NULL ,");
                sbQuery.AppendLine(" submemo  NVARCHAR(30) DEFAULT '' NOT NULL ,");
                // These columns default to NULL and accept it. A row can leave card, bank book and
                // bill-note details empty when they do not apply to it.
                sbQuery.AppendLine(" billnote_code NVARCHAR(30) DEFAULT NULL ,");
                sbQuery.AppendLine(" card_code INT DEFAULT NULL ,");
                sbQuery.AppendLine(" bankbook_code INT DEFAULT NULL ,");
                sbQuery.AppendLine(" expiredate DATETIME DEFAULT NULL ,");
                sbQuery.AppendLine(" charge_code INT DEFAULT '0' NOT NULL ,");
                sbQuery.AppendLine(" remarks  NVARCHAR(100) DEFAULT '' NOT NULL ,");
                sbQuery.AppendLine(" input_type INT DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" data_created DATETIME default '' NOT NULL , ");
                sbQuery.AppendLine(" data_creator INT  DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" data_updated DATETIME DEFAULT GETDATE() NOT NULL, ");
                sbQuery.AppendLine(" data_updater INT  DEFAULT '0' NOT NULL, ");
                // userstype is a text column of up to 50 characters, stored as an empty string
                // when omitted. payment has the same column.
                sbQuery.AppendLine(" userstype   NVARCHAR(50) DEFAULT '' NOT NULL," );
                sbQuery.AppendLine(" trans_yn INT  DEFAULT '0' NOT NULL ,");
                sbQuery.AppendLine(" Primary Key (nidx) )");
                dbSqlCe.ExecuteNonQuery(sbQuery.ToString());
                CreateSdfIndex(dbSqlCe, "receive", "dealdate", "idx_receive__dealdate");
                CreateSdfIndex(dbSqlCe, "receive", "ccode", "fk_receive__ccode");
                CreateSdfIndex(dbSqlCe, "receive", "ocode", "fk_receive__ocode");
                // card_code and bankbook_code may be NULL. Their indexes are not declared unique
                // here, so any number of rows can share the same code or a NULL.
                CreateSdfIndex(dbSqlCe, "receive", "card_code", "fk_receive__card_code");
                CreateSdfIndex(dbSqlCe, "receive", "bankbook_code", "fk_receive__bankbook_code");


                // payment
                sbQuery.Remove(0, sbQuery.Length);
                // payment keeps its own identity counter, separate from receive. The first row
                // inserted into each table gets nidx 1, so an nidx value alone does not tell which
                // table a row came from.
                sbQuery.AppendLine(" CREATE TABLE payment ( ");
                sbQuery.AppendLine(" nidx INT NOT NULL IDENTITY(1,1), ");
                sbQuery.AppendLine(" ocode  INT DEFAULT '1' NOT NULL ,");
                sbQuery.AppendLine(" dealdate  DATETIME default '' NOT NULL ,");
                sbQuery.AppendLine(" ccode INT DEFAULT '1' NOT NULL ,");
                sbQuery.AppendLine(" dealtype  INT DEFAULT '' NOT NULL ,");
                sbQuery.AppendLine(" amount FLOAT  DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" dc FLOAT  DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" total FLOAT  DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" fee FLOAT  DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" savepoint FLOAT  DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" usepoint FLOAT  DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" subcode  NVARCHAR(30) DEFAULT '' NOT NULL ,");
                sbQuery.AppendLine(" submemo  NVARCHAR(30) DEFAULT '' NOT NULL ,");
                // These columns default to NULL and accept it. A row can leave card, bank book and
                // bill-note details empty when they do not apply to it.
                sbQuery.AppendLine(" billnote_code NVARCHAR(30) DEFAULT NULL ,");
                sbQuery.AppendLine(" card_code INT DEFAULT NULL ,");
                sbQuery.AppendLine(" bankbook_code INT DEFAULT NULL ,");
                sbQuery.AppendLine(" expiredate DATETIME DEFAULT NULL ,");
                sbQuery.AppendLine(" charge_code INT DEFAULT '0' NOT NULL ,");
                sbQuery.AppendLine(" remarks  NVARCHAR(100) DEFAULT '' NOT NULL ,");
                sbQuery.AppendLine(" input_type INT DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" data_created  DATETIME default '' NOT NULL , ");
                sbQuery.AppendLine(" data_creator  INT  DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" data_updated  DATETIME DEFAULT GETDATE() NOT NULL, ");
                sbQuery.AppendLine(" data_updater  INT  DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" userstype   NVARCHAR(50) DEFAULT '' NOT NULL," );
                sbQuery.AppendLine(" trans_yn INT  DEFAULT '0' NOT NULL ,");
                sbQuery.AppendLine(" Primary Key (nidx) )");
                dbSqlCe.ExecuteNonQuery(sbQuery.ToString());

                CreateSdfIndex(dbSqlCe, "payment", "dealdate", "idx_payment__dealdate");
                CreateSdfIndex(dbSqlCe, "payment", "ccode", "fk_payment__ccode");
                CreateSdfIndex(dbSqlCe, "payment", "ocode", "fk_payment__ocode");
                CreateSdfIndex(dbSqlCe, "payment", "card_code", "fk_payment__card_code");
                CreateSdfIndex(dbSqlCe, "payment", "bankbook_code", "fk_payment__bankbook_code");


                // sale_m
                sbQuery.Remove(0, sbQuery.Length);
                sbQuery.AppendLine(" CREATE TABLE sale_m ( ");
                // midx is generated here and referenced by the sale_d and sale_d_set rows. The
                // header is inserted first and its generated value is then reused on every line of
                // that sale.
                sbQuery.AppendLine(" midx INT NOT NULL IDENTITY(1,1) , ");
                sbQuery.AppendLine(" dealdate DATETIME default '' NOT NULL ,");
                // As in buy_m, dealseq and dealnum sit outside the key. Nothing in the schema
                // stops two sale headers from sharing them.
                sbQuery.AppendLine(" dealseq  INT  DEFAULT '' NOT NULL,");
                sbQuery.AppendLine(" dealnum NVARCHAR(30)  DEFAULT '' NOT NULL,");
                sbQuery.AppendLine(" ccode INT DEFAULT '' NOT NULL,");
                sbQuery.AppendLine(" ocode INT DEFAULT '' NOT NULL,");
                sbQuery.AppendLine(" input_type INT  DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" receipt_yn INT  DEFAULT '0' NOT NULL,");
                // receipt_date may be null here as well.
                sbQuery.AppendLine(" receipt_date DATETIME DEFAULT '', ");
                sbQuery.AppendLine(" remarks  NVARCHAR(100)  DEFAULT '' NOT NULL,");
                sbQuery.AppendLine(" data_created DATETIME default '' NOT NULL , ");
                sbQuery.AppendLine(" data_creator INT  DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" data_updated DATETIME DEFAULT GETDATE() NOT NULL, ");
                sbQuery.AppendLine(" data_updater  INT  DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" trans_yn INT  DEFAULT '0' NOT NULL ,");
                sbQuery.AppendLine(" Primary Key (midx) ) ");
                dbSqlCe.ExecuteNonQuery(sbQuery.ToString());
                CreateSdfIndex(dbSqlCe, "sale_m", "dealdate", "idx_sale_m__dealdate ");
                CreateSdfIndex(dbSqlCe, "sale_m", "dealnum", "idx_sale_m__dealnum");
                CreateSdfIndex(dbSqlCe, "sale_m", "ccode", "fk_sale_m__ccode");
                CreateSdfIndex(dbSqlCe, "sale_m", "ocode", "fk_sale_m__ocode");

                // sale_d
                sbQuery.Remove(0, sbQuery.Length);
                // sale_d has the same (midx, seq) key and amount columns as buy_d. It adds
                // origin_midx and origin_seq and gets two more index calls, on scode and
                // charge_code.
                sbQuery.AppendLine(" CREATE TABLE sale_d (");
                sbQuery.AppendLine(" midx  INT  DEFAULT '' NOT NULL ,");
                sbQuery.AppendLine(" seq  INT  DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" slip_type  INT  DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" pcode  INT  DEFAULT '' NOT NULL,");
                sbQuery.AppendLine(" pname   NVARCHAR(100)  DEFAULT '' NOT NULL,");
                sbQuery.AppendLine(" pnorm   NVARCHAR(100)  DEFAULT '' NOT NULL,");
                sbQuery.AppendLine(" qty FLOAT  DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" price  FLOAT  DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" sup_amt  FLOAT  DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" vat  FLOAT  DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" dc  FLOAT  DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" tot_amt  FLOAT  DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" tax_type  INT  DEFAULT '1' NOT NULL,");
                sbQuery.AppendLine(" scode  INT  DEFAULT '1' NOT NULL,");
                sbQuery.AppendLine(" charge_code  INT  DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" gcode  INT  DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" box_qty   FLOAT DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" pce_qty   FLOAT DEFAULT '0' NOT NULL,");
                // cost_amt starts at -1 here too, matching buy_d.
                sbQuery.AppendLine(" cost_amt   FLOAT DEFAULT '-1' NOT NULL,");
                sbQuery.AppendLine(" remarks  NVARCHAR(100)  DEFAULT '' NOT NULL,");
                // taxno allows NULL here, while the same column in buy_d is declared NOT NULL.
                sbQuery.AppendLine(" taxno  INT  NULL,");
                // origin_midx and origin_seq form a second midx and seq pair beside the key. No
                // key or index created in this method covers them.
                sbQuery.AppendLine(" origin_midx  INT  DEFAULT '' NOT NULL ,");
                sbQuery.AppendLine(" origin_seq  INT  DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" data_created  DATETIME default '' NOT NULL , ");
                sbQuery.AppendLine(" data_creator  INT  DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" data_updated  DATETIME DEFAULT GETDATE() NOT NULL, ");
                sbQuery.AppendLine(" data_updater  INT  DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" bowl_qty   FLOAT DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" pricetype   NVARCHAR(50) DEFAULT '' NOT NULL,"); // 20130304 - 단가 타입 추가
                sbQuery.AppendLine(" Primary Key (midx, seq) )");
                dbSqlCe.ExecuteNonQuery(sbQuery.ToString());
                CreateSdfIndex(dbSqlCe, "sale_d", "pcode", "fk_sale_d__pcode");
                CreateSdfIndex(dbSqlCe, "sale_d", "scode", "fk_sale_d__scode");
                CreateSdfIndex(dbSqlCe, "sale_d", "charge_code", "fk_sale_d__charge_code");
                CreateSdfIndex(dbSqlCe, "sale_d", "taxno", "fk_sale_d_taxno");

                // sale_d_set
                sbQuery.Remove(0, sbQuery.Length);
                // sale_d_set matches buy_d_set column for column, with cost_amt stored as 0 when
                // omitted. Unlike buy_d_set, it gets a pcode index right after it.
                sbQuery.AppendLine(" CREATE TABLE sale_d_set ( ");
                sbQuery.AppendLine(" midx INT DEFAULT '' NOT NULL ,");
                sbQuery.AppendLine(" seq INT DEFAULT '' NOT NULL ,");
                sbQuery.AppendLine(" pcode INT DEFAULT '' NOT NULL,");
                sbQuery.AppendLine(" qty FLOAT  DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" unitqty  FLOAT  DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" cost_amt FLOAT  DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" data_created  DATETIME default '' NOT NULL , ");
                sbQuery.AppendLine(" trans_yn INT  DEFAULT '0' NOT NULL ,");
                // A set row is keyed by the detail line (midx, seq) plus a component product. Each
                // component therefore appears at most once per line.
                sbQuery.AppendLine(" Primary Key (midx, seq, pcode) )");
                dbSqlCe.ExecuteNonQuery(sbQuery.ToString());
                CreateSdfIndex(dbSqlCe, "sale_d_set", "pcode", "fk_sale_d_set__pcode");

                // sale_ord_m
                sbQuery.Remove(0, sbQuery.Length);
                // sale_ord_m has the same columns, defaults and index calls as buy_ord_m. Code
                // written for one order header table carries over to the other column for column.
                sbQuery.AppendLine(" CREATE TABLE sale_ord_m ( ");
                // midx is generated here and used as the midx of the sale_ord_d lines.
                sbQuery.AppendLine(" midx INT NOT NULL IDENTITY(1,1) , ");
                sbQuery.AppendLine(" orddate  DATETIME default '' NOT NULL , ");
                sbQuery.AppendLine(" deliverydate  DATETIME default '' NOT NULL , ");
                sbQuery.AppendLine(" route INT  DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" ordstate INT  DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" ccode INT  DEFAULT '' NOT NULL,");
                sbQuery.AppendLine(" ocode INT  DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" charge_code INT  DEFAULT '' NOT NULL,");
                sbQuery.AppendLine(" input_type INT  DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" remarks NVARCHAR(100)  DEFAULT '' NOT NULL,");
                sbQuery.AppendLine(" gcode  INT  DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" data_created DATETIME default '' NOT NULL,  ");
                sbQuery.AppendLine(" data_creator INT  DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" data_updated DATETIME DEFAULT GETDATE() NOT NULL, ");
                sbQuery.AppendLine(" data_updater INT  DEFAULT '0' NOT NULL ,");
                sbQuery.AppendLine(" trans_yn INT  DEFAULT '0' NOT NULL ,");
                sbQuery.AppendLine(" Primary Key (midx) ) ");
                dbSqlCe.ExecuteNonQuery(sbQuery.ToString());
                CreateSdfIndex(dbSqlCe, "sale_ord_m", "orddate", "idx_sale_ord_m__orddate ");
                CreateSdfIndex(dbSqlCe, "sale_ord_m", "ccode", "fk_sale_ord_m__ccode");
                CreateSdfIndex(dbSqlCe, "sale_ord_m", "ocode", "fk_sale_ord_m__ocode");
                CreateSdfIndex(dbSqlCe, "sale_ord_m", "charge_code", "fk_sale_ord_m__charge_code");

                // sale_ord_d
                sbQuery.Remove(0, sbQuery.Length);
                // sale_ord_d has the same columns and key as buy_ord_d, including the five order
                // quantity columns. Its only index call is on pcode.
                sbQuery.AppendLine(" CREATE TABLE sale_ord_d ( ");
                sbQuery.AppendLine(" midx  INT  DEFAULT '' NOT NULL,");
                sbQuery.AppendLine(" seq  INT  DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" pcode  INT  DEFAULT '' NOT NULL,");
                sbQuery.AppendLine(" pname NVARCHAR(100)  DEFAULT '' NOT NULL,");
                sbQuery.AppendLine(" pnorm NVARCHAR(100)  DEFAULT '' NOT NULL,");
                sbQuery.AppendLine(" qty FLOAT  DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" price FLOAT  DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" sup_amt FLOAT  DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" vat FLOAT  DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" dc FLOAT  DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" tot_amt FLOAT  DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" tax_type  INT  DEFAULT '1' NOT NULL,");
                sbQuery.AppendLine(" box_qty FLOAT  DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" pce_qty FLOAT  DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" remarks NVARCHAR(100)  DEFAULT '' NOT NULL,");
                sbQuery.AppendLine(" out_tot_qty FLOAT  DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" delivery_qty FLOAT  DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" cancel_qty FLOAT  DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" keep_qty FLOAT  DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" delay_qty FLOAT  DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" data_created  DATETIME default '' NOT NULL , ");
                sbQuery.AppendLine(" data_creator  INT  DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" data_updated  DATETIME DEFAULT GETDATE() NOT NULL, ");
                sbQuery.AppendLine(" data_updater  INT  DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" bowl_qty   FLOAT DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" pricetype   NVARCHAR(50) DEFAULT '' NOT NULL,"); // 20130304 - 단가 타입 추가
                sbQuery.AppendLine(" Primary Key (midx, seq) )");
                dbSqlCe.ExecuteNonQuery(sbQuery.ToString());

                CreateSdfIndex(dbSqlCe, "sale_ord_d", "pcode", "fk_sale_ord_d__pcode ");

                // product_set
                sbQuery.Remove(0, sbQuery.Length);
                sbQuery.AppendLine(" CREATE TABLE product_set ( ");
                sbQuery.AppendLine(" parent_pcode  INT DEFAULT '' NOT NULL, ");
                sbQuery.AppendLine(" child_pcode  INT DEFAULT '' NOT NULL, ");
                // child_seq is not part of the key and is stored as 0 when omitted. Two components
                // under the same parent can therefore share a child_seq value.
                sbQuery.AppendLine(" child_seq  INT DEFAULT '0' NOT NULL, ");
                // child_qty is a FLOAT stored as 0 when omitted. The database does not check that
                // it is above zero.
                sbQuery.AppendLine(" child_qty  FLOAT DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" data_created  DATETIME default '' NOT NULL , ");
                sbQuery.AppendLine(" data_creator  INT  DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" data_updated  DATETIME DEFAULT GETDATE() NOT NULL, ");
                sbQuery.AppendLine(" data_updater  INT  DEFAULT '0' NOT NULL, ");
                // A component can appear only once under a given parent product. A second quantity
                // for the same pair would have to change the existing row.
                sbQuery.AppendLine(" Primary Key (parent_pcode, child_pcode) )");
                dbSqlCe.ExecuteNonQuery(sbQuery.ToString());
                CreateSdfIndex(dbSqlCe, "product_set", "child_pcode", "fk_product_set__child_pcode");

                // product_buy
                sbQuery.Remove(0, sbQuery.Length);
                sbQuery.AppendLine(" CREATE TABLE product_buy ( ");
                sbQuery.AppendLine(" ocode  INT DEFAULT 1 NOT NULL, ");
                sbQuery.AppendLine(" pcode  INT DEFAULT '' NOT NULL, ");
                sbQuery.AppendLine(" ccode  INT DEFAULT '' NOT NULL, ");
                // main_yn is stored as 0 when omitted. Nothing in the schema limits how many rows
                // for one ocode and pcode may carry main_yn 1.
                sbQuery.AppendLine(" main_yn  INT DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" data_created  DATETIME default '' NOT NULL , ");
                sbQuery.AppendLine(" data_creator  INT  DEFAULT '0' NOT NULL, ");
                // One row per branch, product and customer. The same pairing cannot be stored
                // twice.
                sbQuery.AppendLine(" Primary Key (ocode, pcode, ccode) )");
                dbSqlCe.ExecuteNonQuery(sbQuery.ToString());
                CreateSdfIndex(dbSqlCe, "product_buy", "pcode", "idx_product_buy__pcode");
                CreateSdfIndex(dbSqlCe, "product_buy", "ccode", "idx_product_buy__ccode");

                // product_loadplace
                sbQuery.Remove(0, sbQuery.Length);
                sbQuery.AppendLine(" CREATE TABLE product_loadplace ( ");
                sbQuery.AppendLine(" ocode  INT DEFAULT 1 NOT NULL, ");
                sbQuery.AppendLine(" pcode  INT DEFAULT '' NOT NULL, ");
                sbQuery.AppendLine(" scode  INT DEFAULT '' NOT NULL, ");
                sbQuery.AppendLine(" loadplace NVARCHAR(50) DEFAULT '' NOT NULL, ");
                // min_optimum_qty and max_optimum_qty are separate FLOAT columns, each stored as 0
                // when omitted. No check requires the minimum to stay at or below the maximum.
                sbQuery.AppendLine(" min_optimum_qty FLOAT  DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" max_optimum_qty FLOAT  DEFAULT '0' NOT NULL,");
                sbQuery.AppendLine(" data_created  DATETIME default '' NOT NULL , ");
                sbQuery.AppendLine(" data_creator  INT  DEFAULT '0' NOT NULL, ");
                // One row per branch, product and warehouse.
                sbQuery.AppendLine(" Primary Key (ocode, pcode, scode) )");
                dbSqlCe.ExecuteNonQuery(sbQuery.ToString());
                CreateSdfIndex(dbSqlCe, "product_loadplace", "pcode", "idx_product_loadplace__pcode");
                CreateSdfIndex(dbSqlCe, "product_loadplace", "scode", "idx_product_loadplace__scode");

                // special_dc
                sbQuery.Remove(0, sbQuery.Length);
                sbQuery.AppendLine(" CREATE TABLE special_dc ( ");
                // nidx here has no identity, so rows must arrive with their own unique key.
                sbQuery.AppendLine(" nidx  INT DEFAULT '' NOT NULL, ");
                sbQuery.AppendLine(" pcode INT  DEFAULT '' NOT NULL,");
                sbQuery.AppendLine(" biztype INT  DEFAULT '' NOT NULL,");
                sbQuery.AppendLine(" ccode INT  DEFAULT '' NOT NULL,");
                sbQuery.AppendLine(" dc FLOAT  DEFAULT '0' NOT NULL,");
                // start_date and end_date are both NOT NULL, and no check requires start_date to
                // come before end_date. Nothing in the schema stops two rows for the same pcode
                // and ccode from having ranges that overlap.
                sbQuery.AppendLine(" start_date  DATETIME default '' NOT NULL , ");    
                sbQuery.AppendLine(" end_date  DATETIME default '' NOT NULL , ");
                sbQuery.AppendLine(" remarks NVARCHAR(100)  DEFAULT '' NOT NULL,");
                sbQuery.AppendLine(" data_created  DATETIME default '' NOT NULL , ");
                sbQuery.AppendLine(" data_creator  INT  DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" data_updated  DATETIME DEFAULT GETDATE() NOT NULL, ");
                sbQuery.AppendLine(" data_updater  INT  DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" Primary Key (nidx) ) ");
                dbSqlCe.ExecuteNonQuery(sbQuery.ToString());

                CreateSdfIndex(dbSqlCe, "special_dc", "pcode", "fk_special_dc__pcode ");

                // special_price
                sbQuery.Remove(0, sbQuery.Length);
                // special_price has no data_created, data_creator, data_updated or data_updater
                // columns. Statements that set those columns on other tables cannot be reused here
                // unchanged.
                sbQuery.AppendLine(" CREATE TABLE special_price ( ");
                // nidx here has no identity, so rows must arrive with their own unique key.
                sbQuery.AppendLine(" nidx   INT DEFAULT '' NOT NULL, ");
                sbQuery.AppendLine(" pcode INT  DEFAULT '' NOT NULL,");
                sbQuery.AppendLine(" ccode INT  DEFAULT '' NOT NULL,");
                sbQuery.AppendLine(" biztype INT  DEFAULT '' NOT NULL,");
                sbQuery.AppendLine(" price FLOAT DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" start_date DATETIME default '' NOT NULL , ");
                sbQuery.AppendLine(" end_date DATETIME default '' NOT NULL , ");
                sbQuery.AppendLine(" remarks NVARCHAR(100)  DEFAULT '' NOT NULL,");
                sbQuery.AppendLine(" Primary Key (nidx)) ");
                dbSqlCe.ExecuteNonQuery(sbQuery.ToString());

                CreateSdfIndex(dbSqlCe, "special_price", "pcode", "fk_special_price__pcode ");
                CreateSdfIndex(dbSqlCe, "special_price", "ccode", "fk_special_price__ccode ");

                // code_dictionary
                sbQuery.Remove(0, sbQuery.Length);
                sbQuery.AppendLine(" CREATE TABLE code_dictionary ( ");
                sbQuery.AppendLine(" cate_code  INT  DEFAULT '' NOT NULL,");
                sbQuery.AppendLine(" code  INT  DEFAULT '' NOT NULL,");
                sbQuery.AppendLine(" name NVARCHAR(100)  DEFAULT '' NOT NULL,");
                sbQuery.AppendLine(" remarks NVARCHAR(100)  DEFAULT '' NOT NULL,");
                // code is unique only within its cate_code, so the same code can exist under
                // different categories.
                sbQuery.AppendLine(" Primary Key (cate_code, code) ) ");
                // For example, (cate_code 1, code 10) and (cate_code 2, code 10) can both be
                // stored, while a second (1, 10) is rejected.
                dbSqlCe.ExecuteNonQuery(sbQuery.ToString());

                // multi_price
                sbQuery.Remove(0, sbQuery.Length);
                sbQuery.AppendLine(" CREATE TABLE multi_price ( ");
                // nidx here has no identity, so rows must arrive with their own unique key.
                sbQuery.AppendLine(" nidx INT DEFAULT '' NOT NULL, ");
                sbQuery.AppendLine(" ocode INT DEFAULT '1' NOT NULL, ");
                sbQuery.AppendLine(" biztype INT DEFAULT '' NOT NULL, ");
                sbQuery.AppendLine(" pcode INT DEFAULT '' NOT NULL, ");
                // seq is not part of the key, and only nidx is. The same ocode, biztype, pcode and
                // seq can therefore appear in more than one row.
                sbQuery.AppendLine(" seq INT DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" price FLOAT  DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" price_type INT DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" remarks NVARCHAR(100) DEFAULT '' NOT NULL, ");
                sbQuery.AppendLine(" data_created  DATETIME default '' NOT NULL, ");
                sbQuery.AppendLine(" data_creator  INT  DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" data_updated  DATETIME DEFAULT GETDATE() NOT NULL, ");
                sbQuery.AppendLine(" data_updater  INT  DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" Primary Key (nidx)) ");
                dbSqlCe.ExecuteNonQuery(sbQuery.ToString());

                CreateSdfIndex(dbSqlCe, "multi_price", "pcode", "fk_multi_price__pcode");
                CreateSdfIndex(dbSqlCe, "multi_price", "ocode", "fk_multi_price__ocode");

                // event_price
                sbQuery.Remove(0, sbQuery.Length);
                sbQuery.AppendLine(" CREATE TABLE event_price ( ");
                // nidx here has no identity, so rows must arrive with their own unique key.
                sbQuery.AppendLine(" nidx INT DEFAULT '' NOT NULL, ");
                sbQuery.AppendLine(" ocode INT DEFAULT '1' NOT NULL, ");
                sbQuery.AppendLine(" name NVARCHAR(100) DEFAULT '' NOT NULL, ");
                // start_date and end_date in this table accept NULL.
                sbQuery.AppendLine(" start_date  DATETIME default '' NULL, ");
                sbQuery.AppendLine(" end_date  DATETIME default '' NULL, ");
                // e_base_price and e_type are INT and e_price is FLOAT, each stored as 0 when
                // omitted. hidden is also stored as 0, so a new event row is not hidden unless the
                // insert says so.
                sbQuery.AppendLine(" e_base_price INT DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" e_type INT DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" e_price FLOAT  DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" remarks NVARCHAR(100) DEFAULT '' NOT NULL, ");
                sbQuery.AppendLine(" hidden INT DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" data_created  DATETIME default '' NOT NULL, ");
                sbQuery.AppendLine(" data_creator  INT  DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" data_updated  DATETIME DEFAULT GETDATE() NOT NULL, ");
                sbQuery.AppendLine(" data_updater  INT  DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" Primary Key (nidx)) ");
                dbSqlCe.ExecuteNonQuery(sbQuery.ToString());

                // event_x_customer
                sbQuery.Remove(0, sbQuery.Length);
                sbQuery.AppendLine(" CREATE TABLE event_x_customer ( ");
                // nidx here has the same INT type as the event_price key. For example, (nidx 3,
                // ccode 8) and (nidx 3, ccode 9) can both be stored, while a second (3, 8) is
                // rejected.
                sbQuery.AppendLine(" nidx INT DEFAULT '' NOT NULL, ");
                sbQuery.AppendLine(" ccode INT DEFAULT '' NOT NULL, ");
                sbQuery.AppendLine(" data_created  DATETIME default '' NOT NULL, ");
                sbQuery.AppendLine(" data_creator  INT  DEFAULT '0' NOT NULL, ");
                // One row per event and customer.
                sbQuery.AppendLine(" Primary Key (nidx, ccode)) ");
                dbSqlCe.ExecuteNonQuery(sbQuery.ToString());

                // event_x_product
                sbQuery.Remove(0, sbQuery.Length);
                sbQuery.AppendLine(" CREATE TABLE event_x_product ( ");
                sbQuery.AppendLine(" nidx INT DEFAULT '' NOT NULL, ");
                // pcode is stored as 1 when an insert leaves it out. Two such inserts for the same
                // nidx would collide on (nidx, 1).
                sbQuery.AppendLine(" pcode INT DEFAULT '1' NOT NULL, ");
                sbQuery.AppendLine(" price FLOAT  DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" data_created  DATETIME default '' NOT NULL, ");
                sbQuery.AppendLine(" data_creator  INT  DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" data_updated  DATETIME DEFAULT GETDATE() NOT NULL, ");
                sbQuery.AppendLine(" data_updater  INT  DEFAULT '0' NOT NULL, ");
                // One row per event and product.
                sbQuery.AppendLine(" Primary Key (nidx, pcode)) ");
                dbSqlCe.ExecuteNonQuery(sbQuery.ToString());

                // pdacard
                sbQuery.Remove(0, sbQuery.Length);
                sbQuery.AppendLine(" CREATE TABLE pdacard( ");
                // code is an identity column here, so the database assigns it and inserts must
                // leave it out.
                sbQuery.AppendLine(" code        INT         NOT NULL identity(1,1) , ");
                sbQuery.AppendLine(" accepttype  INT DEFAULT 0 NOT NULL, ");
                // All of the card columns except appamount are text with short limits, such as 16
                // for appdate, 10 for appno and 2 for install and usercode. Values written here
                // have to fit those lengths.
                sbQuery.AppendLine(" appdate     NVARCHAR(16)   DEFAULT ''  NOT NULL, ");
                sbQuery.AppendLine(" appno       NVARCHAR(10)   DEFAULT ''  NOT NULL, ");
                sbQuery.AppendLine(" appamount   FLOAT          DEFAULT 0   NOT NULL, ");
                sbQuery.AppendLine(" install     NVARCHAR(2)    DEFAULT ''  NOT NULL, ");
                sbQuery.AppendLine(" cardno      NVARCHAR(30)   DEFAULT ''  NOT NULL, ");
                sbQuery.AppendLine(" affno       NVARCHAR(4)    DEFAULT ''  NOT NULL, ");
                sbQuery.AppendLine(" cardkind    NVARCHAR(30)   DEFAULT ''  NOT NULL, ");
                sbQuery.AppendLine(" cardoffname NVARCHAR(30)   DEFAULT ''  NOT NULL, ");
                sbQuery.AppendLine(" deviceno    NVARCHAR(10)   DEFAULT ''  NOT NULL, ");
                sbQuery.AppendLine(" usercode    NVARCHAR(2)    DEFAULT ''  NOT NULL, ");
                sbQuery.AppendLine(" username    NVARCHAR(30)   DEFAULT ''  NOT NULL, ");
                sbQuery.AppendLine(" data_created  DATETIME default '' NOT NULL , ");
                sbQuery.AppendLine(" data_creator  INT  DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" data_updated  DATETIME DEFAULT GETDATE() NOT NULL, ");
                sbQuery.AppendLine(" data_updater  INT  DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" Primary Key (code) ) ");
                dbSqlCe.ExecuteNonQuery(sbQuery.ToString());

                // user_config
                sbQuery.Remove(0, sbQuery.Length);
                sbQuery.AppendLine(" CREATE TABLE user_config( ");
                // user_code is the first key column. Its default of '' cannot give distinct rows,
                // so each row needs a real user_code.
                sbQuery.AppendLine(" user_code   INT DEFAULT '' NOT NULL, ");
                sbQuery.AppendLine(" menu_name   NVARCHAR(100)   DEFAULT ''  NOT NULL, ");
                sbQuery.AppendLine(" config_key  NVARCHAR(100)   DEFAULT ''  NOT NULL, ");
                // config_val is NTEXT, so it is not bounded by an NVARCHAR length the way the
                // other columns are.
                sbQuery.AppendLine(" config_val  NTEXT   DEFAULT ''   NOT NULL, ");
                // A setting is unique per user, menu and key. Saving a setting again for the same
                // three values must overwrite the existing row.
                sbQuery.AppendLine(" Primary Key (user_code, menu_name, config_key) ) ");
                dbSqlCe.ExecuteNonQuery(sbQuery.ToString());

                // creditcard
                sbQuery.Remove(0, sbQuery.Length);
                // The table is created under the name credit_card. Queries have to use that name,
                // not the spelling in the comment above the block.
                sbQuery.AppendLine(" CREATE TABLE credit_card( ");
                // nidx here has no identity, so rows must arrive with their own unique key.
                sbQuery.AppendLine(" nidx          INT           DEFAULT '' NOT NULL, ");
                sbQuery.AppendLine(" ocode         INT           DEFAULT '1' NOT NULL, ");
                sbQuery.AppendLine(" biztype       INT           DEFAULT '' NOT NULL ,");
                sbQuery.AppendLine(" name          NVARCHAR(50)  DEFAULT '' NOT NULL,");
                sbQuery.AppendLine(" cardnumber    NVARCHAR(30)  DEFAULT '' NOT NULL,");
                // fee is a FLOAT and setday an INT, both stored as 0 when omitted. Nothing here
                // limits setday to any range.
                sbQuery.AppendLine(" fee           FLOAT         DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" setday        INT           DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" hidden        INT           DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" remarks       NVARCHAR(100) DEFAULT '' NOT NULL,");
                sbQuery.AppendLine(" data_created  DATETIME      DEFAULT '' NOT NULL , ");
                sbQuery.AppendLine(" data_creator  INT           DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" data_updated  DATETIME      DEFAULT GETDATE() NOT NULL, ");
                sbQuery.AppendLine(" data_updater  INT           DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" Primary Key (nidx) ) ");
                dbSqlCe.ExecuteNonQuery(sbQuery.ToString());

                // bankbook
                sbQuery.Remove(0, sbQuery.Length);
                sbQuery.AppendLine(" CREATE TABLE bankbook( ");
                // nidx here has no identity, so rows must arrive with their own unique key.
                sbQuery.AppendLine(" nidx          INT           DEFAULT '' NOT NULL, ");
                sbQuery.AppendLine(" ocode         INT           DEFAULT '1' NOT NULL, ");
                // bankcode is text limited to 3 characters, and acntnumber to 20. Longer values do
                // not fit these columns.
                sbQuery.AppendLine(" bankcode      NVARCHAR(3)   DEFAULT '' NOT NULL ,");
                sbQuery.AppendLine(" name          NVARCHAR(50)  DEFAULT '' NOT NULL,");
                sbQuery.AppendLine(" acntnumber    NVARCHAR(20)  DEFAULT '' NOT NULL,");
                sbQuery.AppendLine(" accountholder NVARCHAR(100) DEFAULT '' NOT NULL, ");
                sbQuery.AppendLine(" hidden        INT           DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" remarks       NVARCHAR(100) DEFAULT '' NOT NULL,");
                sbQuery.AppendLine(" data_created  DATETIME      DEFAULT '' NOT NULL , ");
                sbQuery.AppendLine(" data_creator  INT           DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" data_updated  DATETIME      DEFAULT GETDATE() NOT NULL, ");
                sbQuery.AppendLine(" data_updater  INT           DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" Primary Key (nidx) ) ");
                dbSqlCe.ExecuteNonQuery(sbQuery.ToString());

                // stock_begin
                sbQuery.Remove(0, sbQuery.Length);
                sbQuery.AppendLine(" CREATE TABLE stock_begin( ");
                // nidx here has no identity, so rows must arrive with their own unique key.
                sbQuery.AppendLine(" nidx          INT           DEFAULT ''  NOT NULL, ");
                // yyyymm is a plain INT, and no statement here limits its range. Because only nidx
                // is the key, the same yyyymm, pcode, ocode and scode may appear under two
                // different nidx values.
                sbQuery.AppendLine(" yyyymm        INT           DEFAULT ''  NOT NULL, ");
                sbQuery.AppendLine(" pcode         INT           DEFAULT ''  NOT NULL, ");
                sbQuery.AppendLine(" ocode         INT           DEFAULT '1' NOT NULL, ");
                sbQuery.AppendLine(" scode         INT           DEFAULT ''  NOT NULL , ");
                sbQuery.AppendLine(" qty           FLOAT         DEFAULT '0' NOT NULL , ");
                sbQuery.AppendLine(" price         FLOAT         DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" remarks       NVARCHAR(100) DEFAULT ''  NOT NULL,");
                sbQuery.AppendLine(" data_created  DATETIME      DEFAULT ''  NOT NULL , ");
                sbQuery.AppendLine(" data_creator  INT           DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" data_updated  DATETIME      DEFAULT GETDATE() NOT NULL, ");
                sbQuery.AppendLine(" data_updater  INT           DEFAULT '0' NOT NULL, ");
                sbQuery.AppendLine(" Primary Key (nidx) ) ");
                dbSqlCe.ExecuteNonQuery(sbQuery.ToString());
                // This is the last statement in the try. If it throws, every table above already
                // exists in the file, but the method still returns false.
                CreateSdfIndex(dbSqlCe, "stock_begin", "yyyymm", "idx_stock_begin__yyyymm");


                // Reached only when every statement above ran without throwing.
                bResult = true;
            }
            catch(Exception)
            {
                // Any exception from opening, a CREATE TABLE or an index call ends up here. The
                // caller learns only that creation failed, not which table or index it stopped at.
                bResult = false;
            }
            // Runs after both the success path and the catch, so the file is closed whether
            // creation finished or not. The result is decided before this call, so it does not
            // reflect how the close goes.
            dbSqlCe.CloseDB(true);
            // The value returned is the one set inside the try or the catch. The close above does
            // not change it.
            return bResult;
        }
    }
}
