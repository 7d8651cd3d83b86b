/*
 * Fills a handheld device's local database from the head office. InsertSdfData opens the file
 * named by the window's pcSdfFile member, stamps two sendinfo rows, then copies thirty-six server
 * tables in a fixed sequence; one of them is copied only when chkPclsDC is checked. For each table
 * the SELECT text is built in sb and the rows come back through GVar.Db.GetDataTable. Every row
 * then becomes its own INSERT, whose value list is formatted in sbQry by GVar.Db's InsertAppendN
 * and InsertAppendA and then executed on dbsc. The window's controls steer what is sent:
 * optCusSendAll and optCusSendCharge narrow customers and events to the login user, optSelf turns
 * on a product category list from the PC configuration, and chkCompalias, chkBuyPriceHide and
 * chkPclsDC change written values or add a table. The method only inserts and never deletes, so
 * each run adds to whatever the file already holds.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using MjLib;
using MjWpfForms;
using Oracle.ManagedDataAccess.Client;

using MjLib.DB;
using ICSharpCode.SharpZipLib.Zip;

namespace J3Main
{
    /// <summary>
    /// PdaDataSendReceiveWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PdaDataSendReceiveWindow : Window
    {

        /// <summary>
        /// Copies the head office's master tables into the local database file at pcSdfFile. Each
        /// table follows the same pattern: read the rows through GVar.Db, log a heading, insert the
        /// rows one at a time, then log the row count and a blank line. The tables are written in a
        /// fixed order. A read that returns null closes the local database and ends the method,
        /// so none of the later tables are written.
        /// </summary>
        private void InsertSdfData()
        {
            // One local connection serves every insert in this method. Every exit path, whether
            // the early returns or the normal end, closes it through CloseDB.
            DbSqlCe dbsc = new DbSqlCe();
            // pcSdfFile is a member of the window that is set outside this method, so it must
            // already name the target file when InsertSdfData is called. This method neither
            // checks the path nor creates the file.
            dbsc.OpenDB(pcSdfFile);
            
            // This builder holds the SELECT text for the head-office reads. It is cleared before
            // each table so that no clause carries over from the previous query.
            StringBuilder sb = new StringBuilder();
            
            // Send Info 


            sb.Remove(0, sb.Length);
            // Row code 1 records only when this copy ran.
            sb.AppendLine(" INSERT INTO sendinfo (code, last_send_date) ");
            // The timestamp is written as text in a four-digit-year, month, day, 24-hour clock
            // pattern. Any code that reads it back as a date must parse that same pattern.
            sb.AppendLine(" VALUES (1,  '" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "' ) ");
            // Both sendinfo rows go in before the first server read, so they are in the file even
            // when that read returns null and the method stops at its first check.
            dbsc.ExecuteNonQuery(sb.ToString());


            sb.Remove(0, sb.Length);
            // Row code 2 stores a fixed text value alongside the send time. The value is quoted,
            // so it stays a string and keeps its leading zero.
            sb.AppendLine(" INSERT INTO sendinfo (code, value, last_send_date ) ");
            // The clock is read a second time here, so this row can carry a timestamp a moment
            // later than row code 1.
            sb.AppendLine(" VALUES ( 2, '010', '" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "' ) ");
            // The two sendinfo codes are inserted without first looking for rows that already
            // carry them. Nothing in this method deletes, so a second run against the same file
            // issues these inserts again.
            dbsc.ExecuteNonQuery(sb.ToString());
            
            // employees
            sb.Remove(0, sb.Length);
            // The column list below must line up with the ordinal reads in the loop. Columns are
            // fetched by name, so a column renamed on the server shows up as a missing-column
            // error at the read, not here.
            sb.AppendLine(" SELECT   code, name, ocode, scode, deptcode, addr_m, addr_d, telno, hpno, ");
            // Any non-zero hidden value on the server becomes 1, so the local column only ever
            // holds 0 or 1.
            sb.AppendLine(" CASE WHEN hidden = 0 then 0 else 1 end as hidden,");
            sb.AppendLine(" login_id, login_passwd, auth_group_code, email");
            // There is no WHERE clause, so employees of every office are copied, hidden ones
            // included, with hidden folded to 0 or 1 by the CASE above.
            sb.AppendLine(" FROM employees  ");

            // Every table in this method is read with the same two flags, and a null return is the
            // only failure tested. A table with zero rows is not treated as a failure.
            DataTable dt = GVar.Db.GetDataTable(sb.ToString(), true, false);
            // A read that returns null closes the local database and ends the method. The heading
            // is logged only when a table came back.
            if (dt == null)
            {
                dbsc.CloseDB();
                return;
            }
            // A table with no rows still logs this heading, runs the loop zero times, logs a count
            // of 0 and moves on to the next table.
            AddLog(Properties.Resources.Str04654);

            // Reused for every table. It holds the fixed "INSERT ... VALUES (" prefix, and the
            // value list built in sbQry is appended to it.
            string strQuery = string.Empty;
            // Accumulates the comma-separated value list for one row. It is cleared at the top of
            // every iteration so that values from the previous row do not leak in.
            StringBuilder sbQry = new StringBuilder();

            // Rows are inserted one statement at a time, so the time taken grows linearly with the
            // server's row count.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // strQuery is emptied here and given its fixed INSERT prefix a few lines down, so
                // only that prefix plus this row's value list reaches ExecuteNonQuery.
                strQuery = string.Empty;
                sbQry.Remove(0, sbQry.Length);

                // Numeric columns pass through GMod.ConvertToInt on their string form. The value
                // that results from an empty or DBNull cell is whatever that helper returns.
                int code = GMod.ConvertToInt(dt.Rows[i]["code"].ToString());
                // Text columns take DataRow's ToString, which turns a DBNull cell into an empty
                // string, so InsertAppendA is never handed a null from these reads.
                String name = dt.Rows[i]["name"].ToString(); 
                int ocode = GMod.ConvertToInt(dt.Rows[i]["ocode"].ToString());
                int scode = GMod.ConvertToInt(dt.Rows[i]["scode"].ToString());
                int deptcode = GMod.ConvertToInt(dt.Rows[i]["deptcode"].ToString());
                String addr_m = dt.Rows[i]["addr_m"].ToString();
                String addr_d = dt.Rows[i]["addr_d"].ToString();
                String telno = dt.Rows[i]["telno"].ToString();
                String hpno = dt.Rows[i]["hpno"].ToString();
                int hidden = GMod.ConvertToInt(dt.Rows[i]["hidden"].ToString());
                String login_id = dt.Rows[i]["login_id"].ToString();
                string login_passwd = dt.Rows[i]["login_passwd"].ToString();
                int auth_group_code = GMod.ConvertToInt(dt.Rows[i]["auth_group_code"].ToString());
                string email = dt.Rows[i]["email"].ToString();
                            
                // The order of the InsertAppend calls must match this column list position by
                // position. InsertAppendN writes a numeric literal and InsertAppendA a text
                // literal. Swapping either one misplaces or mistypes a column.
                strQuery = "INSERT INTO employees (code, name, ocode, scode, deptcode, addr_m, addr_d, telno, hpno, hidden, login_id, login_passwd, auth_group_code, email ) VALUES (";

                // InsertAppendN and InsertAppendA are called on GVar.Db, the head-office object,
                // only to format values into sbQry; the finished statement runs on the local dbsc.
                GVar.Db.InsertAppendN(sbQry, code);
                GVar.Db.InsertAppendA(sbQry, name);
                GVar.Db.InsertAppendN(sbQry, ocode);
                GVar.Db.InsertAppendN(sbQry, scode);
                GVar.Db.InsertAppendN(sbQry, deptcode);
                GVar.Db.InsertAppendA(sbQry, addr_m);
                GVar.Db.InsertAppendA(sbQry, addr_d);
                GVar.Db.InsertAppendA(sbQry, telno);
                GVar.Db.InsertAppendA(sbQry, hpno);
                GVar.Db.InsertAppendN(sbQry, hidden);
                GVar.Db.InsertAppendA(sbQry, login_id);
                GVar.Db.InsertAppendA(sbQry, login_passwd);
                GVar.Db.InsertAppendN(sbQry, auth_group_code);
                GVar.Db.InsertAppendA(sbQry, email);

                // This closes the VALUES list opened at the end of the INSERT prefix.
                sbQry.Append(")");
                
                // For each row the finished statement is the prefix, then fourteen values in the
                // column order above, then the closing parenthesis. A missing or extra append call
                // leaves the value count different from the column count, and the local insert
                // fails.
                strQuery += sbQry.ToString();
				// Each row is executed on its own and no transaction is opened in this method, so
				// rows already executed stay in the file when a later read returns null and the
				// method stops.
				dbsc.ExecuteNonQuery(strQuery);
            }
            // Str04652 is formatted with the row count as its only argument, so the log shows how
            // many rows were read for this table.
            AddLog(" > " + string.Format(Properties.Resources.Str04652, dt.Rows.Count.ToString()));

            // The blank line separates the log block of one table from the next.
            AddLog("");
            
            // options
            sb.Remove(0, sb.Length);
            // The options are copied as name/value text pairs with no filter. Every server option
            // reaches the device.
            sb.AppendLine(" SELECT   optname, optvalue");
            sb.AppendLine("  FROM options  ");

            // dt is reassigned for every table and the previous table's rows are dropped, so
            // references between tables, such as item codes used by authority_set, are never
            // checked here.
            dt = GVar.Db.GetDataTable(sb.ToString(), true, false);
            if (dt == null)
            {
                dbsc.CloseDB();
                return;
            }
            // This heading is logged only when the read returned a table.
            AddLog(Properties.Resources.Str04653);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                strQuery = string.Empty;
                sbQry.Remove(0, sbQry.Length);

                // optname and optvalue are taken as text; a DBNull optvalue reaches InsertAppendA
                // as an empty string.
                String optname = dt.Rows[i]["optname"].ToString();
                String optvalue = dt.Rows[i]["optvalue"].ToString();
   
                // Both columns are written as text literals, even when an option value looks
                // numeric.
                strQuery = "INSERT INTO options (  optname, optvalue ) VALUES (";
                
                GVar.Db.InsertAppendA(sbQry, optname);
                GVar.Db.InsertAppendA(sbQry, optvalue);
                
                sbQry.Append(")");

                strQuery += sbQry.ToString();
				dbsc.ExecuteNonQuery(strQuery);
            }
            // The count printed is dt.Rows.Count, the number of rows read. Because the loop issues
            // one insert per row, it equals the number of inserts issued whenever the loop runs to
            // its end.
            AddLog(" > " + string.Format(Properties.Resources.Str04652, dt.Rows.Count.ToString()));

            AddLog("");

            // authority_item
            sb.Remove(0, sb.Length);
            sb.AppendLine(" SELECT  code, name,  ");
            // CASE turns any non-zero flag into 1, so the device sees only 0 or 1 for use_pda and
            // use_android.
            sb.AppendLine(" CASE WHEN use_pda = 0 then 0 else 1 end as use_pda,  CASE WHEN use_android = 0 then 0 else 1 end as use_android ");
            sb.AppendLine(" FROM authority_item ");
            // Only the items flagged for the handheld are copied. Items used only on other clients
            // never reach the device.
            sb.AppendLine(" WHERE use_pda = 1 ");

            dt = GVar.Db.GetDataTable(sb.ToString(), true, false);
            if (dt == null)
            {
                dbsc.CloseDB();
                return;
            }
            AddLog(Properties.Resources.Str04655);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                strQuery = string.Empty;
                sbQry.Remove(0, sbQry.Length);

                // The authority item code is kept as a string here, unlike most codes in this
                // method. It is written with InsertAppendA to match.
                string code = dt.Rows[i]["code"].ToString();                             
                String name = dt.Rows[i]["name"].ToString();                            
                // The query keeps only rows with use_pda = 1, so the CASE makes use_pda 1 for
                // every row read here, while use_android may be 0 or 1.
                int use_pda = GMod.ConvertToInt(dt.Rows[i]["use_pda"].ToString());                                 
                int use_android = GMod.ConvertToInt(dt.Rows[i]["use_android"].ToString());
                            
                strQuery = "INSERT INTO authority_item ( code, name, use_pda, use_android ) VALUES (";

                GVar.Db.InsertAppendA(sbQry, code);
                GVar.Db.InsertAppendA(sbQry, name);
                GVar.Db.InsertAppendN(sbQry, use_pda);
                GVar.Db.InsertAppendN(sbQry, use_android);
                
                sbQry.Append(")");
                
                strQuery += sbQry.ToString();
				dbsc.ExecuteNonQuery(strQuery);
            }
            AddLog(" > " + string.Format(Properties.Resources.Str04652, dt.Rows.Count.ToString()));

            AddLog("");

            // authority_set
            sb.Remove(0, sb.Length);
            // The permission rows are copied without filtering by item. Rows may therefore refer
            // to items that the use_pda filter above left out.
            sb.AppendLine(" SELECT  auth_group_code, auth_item_code, view_auth_allow, input_auth_allow, edit_auth_allow, del_auth_allow ");
            sb.AppendLine("  FROM authority_set  ");

            dt = GVar.Db.GetDataTable(sb.ToString(), true, false);
            if (dt == null)
            {
                dbsc.CloseDB();
                return;
            }
            AddLog(Properties.Resources.Str04656);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                strQuery = string.Empty;
                sbQry.Remove(0, sbQry.Length);

                // The group code is numeric and the item code is text. This mirrors the types used
                // when the items were written above.
                int auth_group_code = GMod.ConvertToInt(dt.Rows[i]["auth_group_code"].ToString()); 
                string auth_item_code = dt.Rows[i]["auth_item_code"].ToString();
                // The four allow flags are copied as the server stores them. Unlike hidden,
                // use_pda and use_android, they do not pass through a CASE, so values other than 0
                // and 1 reach the device unchanged.
                int view_auth_allow = GMod.ConvertToInt(dt.Rows[i]["view_auth_allow"].ToString());
                int input_auth_allow = GMod.ConvertToInt(dt.Rows[i]["input_auth_allow"].ToString());
                int edit_auth_allow = GMod.ConvertToInt(dt.Rows[i]["edit_auth_allow"].ToString());
                int del_auth_allow = GMod.ConvertToInt(dt.Rows[i]["del_auth_allow"].ToString());
                            
                strQuery = "INSERT INTO authority_set (  auth_group_code, auth_item_code, view_auth_allow, input_auth_allow, edit_auth_allow, del_auth_allow  ) VALUES (";

                // The group code is appended as a number, the same form used for auth_group_code
                // in the employees insert above.
                GVar.Db.InsertAppendN(sbQry, auth_group_code);
                GVar.Db.InsertAppendA(sbQry, auth_item_code);
                GVar.Db.InsertAppendN(sbQry, view_auth_allow);
                GVar.Db.InsertAppendN(sbQry, input_auth_allow);
                GVar.Db.InsertAppendN(sbQry, edit_auth_allow);
                GVar.Db.InsertAppendN(sbQry, del_auth_allow);
                
                sbQry.Append(")");
                
                strQuery += sbQry.ToString();
				dbsc.ExecuteNonQuery(strQuery);
            }
            AddLog(" > " + string.Format(Properties.Resources.Str04652, dt.Rows.Count.ToString()));

            AddLog("");


            // offices
            sb.Remove(0, sb.Length);
            // Offices are copied in full, without any office filter. The device therefore knows
            // every office, even though customers are limited to the login user's office further
            // on.
            sb.AppendLine(" SELECT  code, office_cate_code, comp_name, ceo_name, comp_sn, sub_comp_sn, zipcode, addr_m, addr_d, biz_status, biz_item, ");
            // The offices SELECT lists hidden without a CASE, so office rows keep the stored
            // hidden value instead of the 0-or-1 form used for employees.
            sb.AppendLine(" telno1, telno2, faxno, hpno, opendate, hidden, remarks, email, tax_charge_name, tax_charge_hpno, tax_charge_email, ");
            sb.AppendLine(" data_created, data_creator, data_updated, data_updater ");
            sb.AppendLine(" FROM offices  ");

            dt = GVar.Db.GetDataTable(sb.ToString(), true, false);
            if (dt == null)
            {
                dbsc.CloseDB();
                return;
            }
            AddLog(Properties.Resources.Str04665);
            
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                strQuery = string.Empty;
                sbQry.Remove(0, sbQry.Length);

                // The office code is converted to a number, the same form used for ocode in
                // employees, depart, the link tables and the customer filter.
                int code = GMod.ConvertToInt(dt.Rows[i]["code"].ToString());
                int office_cate_code = GMod.ConvertToInt(dt.Rows[i]["office_cate_code"].ToString());                            
                string comp_name = dt.Rows[i]["comp_name"].ToString();
                string ceo_name = dt.Rows[i]["ceo_name"].ToString();
                string comp_sn = dt.Rows[i]["comp_sn"].ToString();
                string sub_comp_sn = dt.Rows[i]["sub_comp_sn"].ToString();                             
                string zipcode = dt.Rows[i]["zipcode"].ToString();                             
                string addr_m = dt.Rows[i]["addr_m"].ToString();
                string addr_d = dt.Rows[i]["addr_d"].ToString();
                string biz_status = dt.Rows[i]["biz_status"].ToString();
                string biz_item = dt.Rows[i]["biz_item"].ToString();
                string telno1 = dt.Rows[i]["telno1"].ToString();
                string telno2 = dt.Rows[i]["telno2"].ToString();
                string faxno = dt.Rows[i]["faxno"].ToString();                             
                string hpno = dt.Rows[i]["hpno"].ToString();                             
                // The date columns are normalised to text through GMod.ConvertToDateTimeString and
                // written with InsertAppendA, so they reach the device as quoted strings.
                string opendate = GMod.ConvertToDateTimeString(dt.Rows[i]["opendate"].ToString());
                // Unlike the neighbouring reads, this converts the raw cell and not its string
                // form. A DBNull in hidden makes Convert.ToInt16 throw instead of falling back to
                // a default.
                int hidden = System.Convert.ToInt16(dt.Rows[i]["hidden"]);                             
                string remarks = dt.Rows[i]["remarks"].ToString();
                string email = dt.Rows[i]["email"].ToString();
                string tax_charge_name = dt.Rows[i]["tax_charge_name"].ToString();
                string tax_charge_hpno = dt.Rows[i]["tax_charge_hpno"].ToString();                             
                string tax_charge_email = dt.Rows[i]["tax_charge_email"].ToString();                             
                // Audit columns follow one pattern throughout the method: data_created and
                // data_updated go through ConvertToDateTimeString and are quoted, while
                // data_creator and data_updater go through ConvertToInt and are appended as
                // numbers.
                string data_created = GMod.ConvertToDateTimeString(dt.Rows[i]["data_created"].ToString());                             
                int data_creator = GMod.ConvertToInt(dt.Rows[i]["data_creator"].ToString());
                string data_updated = GMod.ConvertToDateTimeString(dt.Rows[i]["data_updated"].ToString());
                int data_updater = GMod.ConvertToInt(dt.Rows[i]["data_updater"].ToString());

                // The column list is split across several concatenations. Each piece must keep a
                // separating space or comma where it joins the next.
                strQuery = " INSERT INTO offices (   code, office_cate_code, comp_name, ceo_name, comp_sn, sub_comp_sn, zipcode, addr_m, addr_d, biz_status, biz_item,  ";
                strQuery += " telno1, telno2, faxno, hpno, opendate, hidden, remarks, email, tax_charge_name, tax_charge_hpno, tax_charge_email,";
                strQuery += " data_created, data_creator, data_updated, data_updater ";
                // This piece both ends the column list and opens the value list; the matching
                // closing parenthesis is appended to sbQry after the last value.
                strQuery += ") VALUES (";
                
                GVar.Db.InsertAppendN(sbQry, code);
                GVar.Db.InsertAppendN(sbQry, office_cate_code);
                GVar.Db.InsertAppendA(sbQry, comp_name);
                GVar.Db.InsertAppendA(sbQry, ceo_name);
                GVar.Db.InsertAppendA(sbQry, comp_sn);
                GVar.Db.InsertAppendA(sbQry, sub_comp_sn);
                GVar.Db.InsertAppendA(sbQry, zipcode);
                GVar.Db.InsertAppendA(sbQry, addr_m);
                GVar.Db.InsertAppendA(sbQry, addr_d);
                GVar.Db.InsertAppendA(sbQry, biz_status);
                GVar.Db.InsertAppendA(sbQry, biz_item);
                GVar.Db.InsertAppendA(sbQry, telno1);
                GVar.Db.InsertAppendA(sbQry, telno2);
                GVar.Db.InsertAppendA(sbQry, faxno);
                GVar.Db.InsertAppendA(sbQry, hpno);
                GVar.Db.InsertAppendA(sbQry, opendate);
                // hidden comes from the Convert.ToInt16 call above and is appended as a number. A
                // stored value outside the Int16 range makes that conversion throw
                // OverflowException before this line is reached.
                GVar.Db.InsertAppendN(sbQry, hidden);
                GVar.Db.InsertAppendA(sbQry, remarks);
                GVar.Db.InsertAppendA(sbQry, email);
                GVar.Db.InsertAppendA(sbQry, tax_charge_name);
                GVar.Db.InsertAppendA(sbQry, tax_charge_hpno);
                GVar.Db.InsertAppendA(sbQry, tax_charge_email);
                GVar.Db.InsertAppendA(sbQry, data_created);
                GVar.Db.InsertAppendN(sbQry, data_creator);
                GVar.Db.InsertAppendA(sbQry, data_updated);
                GVar.Db.InsertAppendN(sbQry, data_updater);

                sbQry.Append(")");
                
                strQuery += sbQry.ToString();
				dbsc.ExecuteNonQuery(strQuery);
            }
            AddLog(" > " + string.Format(Properties.Resources.Str04652, dt.Rows.Count.ToString()));

            AddLog("");


            // depart
            sb.Remove(0, sb.Length);
            // Departments of every office are read, hidden ones included, and hidden is copied as
            // stored rather than folded to 0 or 1.
            sb.AppendLine(" SELECT  code, name, ocode, hidden, remarks, ");
            sb.AppendLine(" data_created, data_creator, data_updated, data_updater ");
            sb.AppendLine(" FROM depart  ");

            dt = GVar.Db.GetDataTable(sb.ToString(), true, false);
            // From this table onward, a null read closes the local database and returns at once.
            // The tables already written stay in the file, and everything after this point is
            // skipped.
            if (dt == null)
            {
                dbsc.CloseDB();
                return;
            }
            // The heading comes after the null check here, so it is logged only once the read has
            // succeeded.
            AddLog(Properties.Resources.Str04666);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                strQuery = string.Empty;
                sbQry.Remove(0, sbQry.Length);

                int code = GMod.ConvertToInt(dt.Rows[i]["code"].ToString());
                String name = dt.Rows[i]["name"].ToString();
                int ocode = GMod.ConvertToInt(dt.Rows[i]["ocode"].ToString());
                int hidden = GMod.ConvertToInt(dt.Rows[i]["hidden"].ToString());
                String remarks = dt.Rows[i]["remarks"].ToString();
                String data_created = GMod.ConvertToDateTimeString(dt.Rows[i]["data_created"].ToString());
                int data_creator = GMod.ConvertToInt(dt.Rows[i]["data_creator"].ToString());
                String data_updated = GMod.ConvertToDateTimeString(dt.Rows[i]["data_updated"].ToString());
                int data_updater = GMod.ConvertToInt(dt.Rows[i]["data_updater"].ToString());
                            
                strQuery = " INSERT INTO depart (code, name, ocode, hidden, remarks, ";
                strQuery += " data_created, data_creator, data_updated, data_updater ";
                strQuery += ") VALUES (";

                GVar.Db.InsertAppendN(sbQry, code);
                GVar.Db.InsertAppendA(sbQry, name);
                GVar.Db.InsertAppendN(sbQry, ocode);
                GVar.Db.InsertAppendN(sbQry, hidden);
                GVar.Db.InsertAppendA(sbQry, remarks);
                GVar.Db.InsertAppendA(sbQry, data_created);
                GVar.Db.InsertAppendN(sbQry, data_creator);
                GVar.Db.InsertAppendA(sbQry, data_updated);
                GVar.Db.InsertAppendN(sbQry, data_updater);

                sbQry.Append(")");
                
                strQuery += sbQry.ToString();
				dbsc.ExecuteNonQuery(strQuery);
            }
            AddLog(" > " + string.Format(Properties.Resources.Str04652, dt.Rows.Count.ToString()));

            AddLog("");

            // office_x_storehouse
            sb.Remove(0, sb.Length);
            // This is a link table between offices and warehouses. It is copied whole, and both
            // codes are numeric.
            sb.AppendLine(" SELECT ocode, scode ");
            sb.AppendLine(" FROM office_x_storehouse ");

            dt = GVar.Db.GetDataTable(sb.ToString(), true, false);
            if (dt == null)
            {
                dbsc.CloseDB();
                return;
            }
            AddLog(Properties.Resources.Str04658);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                strQuery = string.Empty;
                sbQry.Remove(0, sbQry.Length);
                
                int ocode = GMod.ConvertToInt(dt.Rows[i]["ocode"].ToString());
                int scode = GMod.ConvertToInt(dt.Rows[i]["scode"].ToString());

                // Both values are appended with InsertAppendN, so a link row is two numbers. An
                // empty or DBNull cell still produces whatever value ConvertToInt returns, rather
                // than leaving the column out.
                strQuery = "INSERT INTO office_x_storehouse ( ocode, scode ) VALUES (";

                GVar.Db.InsertAppendN(sbQry, ocode);
                GVar.Db.InsertAppendN(sbQry, scode);
                
                sbQry.Append(")");
                
                strQuery += sbQry.ToString();
				dbsc.ExecuteNonQuery(strQuery);
            }
            AddLog(" > " + string.Format(Properties.Resources.Str04652, dt.Rows.Count.ToString()));

            AddLog("");

            // office_x_product_category
            sb.Remove(0, sb.Length);
            // This is a link table between offices and product categories. It is copied whole,
            // with no category filter applied.
            sb.AppendLine(" SELECT ocode, prod_cate_code ");
            sb.AppendLine(" FROM office_x_product_category ");

            // office_x_product_category is not narrowed by pcls, while product_category is
            // narrowed further on. With a category filter set, the device can therefore hold links
            // to categories that were not copied.
            dt = GVar.Db.GetDataTable(sb.ToString(), true, false);
            if (dt == null)
            {
                dbsc.CloseDB();
                return;
            }
            AddLog(Properties.Resources.Str04657);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                strQuery = string.Empty;
                sbQry.Remove(0, sbQry.Length);

                int ocode = GMod.ConvertToInt(dt.Rows[i]["ocode"].ToString());
                int prod_cate_code = GMod.ConvertToInt(dt.Rows[i]["prod_cate_code"].ToString());

                strQuery = "INSERT INTO office_x_product_category ( ocode, prod_cate_code ) VALUES (";

                GVar.Db.InsertAppendN(sbQry, ocode);
                GVar.Db.InsertAppendN(sbQry, prod_cate_code);
                
                sbQry.Append(")");
                
                strQuery += sbQry.ToString();
				dbsc.ExecuteNonQuery(strQuery);
            }
            AddLog(" > " + string.Format(Properties.Resources.Str04652, dt.Rows.Count.ToString()));

            AddLog("");

            // storehouses
            sb.Remove(0, sb.Length);
            // Warehouses are copied in full. Stock rows further on refer to them by scode.
            sb.AppendLine(" SELECT   code, name, zipcode, addr_m,  addr_d, telno, faxno, hpno, hidden, remarks,  ");
            sb.AppendLine(" data_created, data_creator, data_updated, data_updater ");
            sb.AppendLine("  FROM storehouses  ");

            dt = GVar.Db.GetDataTable(sb.ToString(), true, false);
            if (dt == null)
            {
                dbsc.CloseDB();
                return;
            }
            AddLog(Properties.Resources.Str04659);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                strQuery = string.Empty;
                sbQry.Remove(0, sbQry.Length);

                int code = GMod.ConvertToInt(dt.Rows[i]["code"].ToString());
                string name = dt.Rows[i]["name"].ToString();
                string zipcode = dt.Rows[i]["zipcode"].ToString();
                string addr_m = dt.Rows[i]["addr_m"].ToString();
                string addr_d = dt.Rows[i]["addr_d"].ToString();
                string telno = dt.Rows[i]["telno"].ToString();
                string faxno = dt.Rows[i]["faxno"].ToString();
                string hpno = dt.Rows[i]["hpno"].ToString();
                // Warehouses are not filtered on hidden, and hidden is copied as stored.
                int hidden = GMod.ConvertToInt(dt.Rows[i]["hidden"].ToString());
                string remarks = dt.Rows[i]["remarks"].ToString();
                string data_created = GMod.ConvertToDateTimeString(dt.Rows[i]["data_created"].ToString());
                int data_creator = GMod.ConvertToInt(dt.Rows[i]["data_creator"].ToString());
                string data_updated = GMod.ConvertToDateTimeString(dt.Rows[i]["data_updated"].ToString());
                int data_updater = GMod.ConvertToInt(dt.Rows[i]["data_updater"].ToString());

                // Unlike the customer and product inserts, this column list follows the SELECT
                // order one for one, so the reads, the column list and the appends share a single
                // sequence.
                strQuery = "INSERT INTO storehouses (  code, name, zipcode, addr_m,  addr_d, telno, faxno, hpno, hidden, remarks,  data_created, data_creator, data_updated, data_updater ) VALUES (";

                GVar.Db.InsertAppendN(sbQry, code);
                GVar.Db.InsertAppendA(sbQry, name);
                GVar.Db.InsertAppendA(sbQry, zipcode);
                GVar.Db.InsertAppendA(sbQry, addr_m);
                GVar.Db.InsertAppendA(sbQry, addr_d);
                GVar.Db.InsertAppendA(sbQry, telno);
                GVar.Db.InsertAppendA(sbQry, faxno);
                GVar.Db.InsertAppendA(sbQry, hpno);
                GVar.Db.InsertAppendN(sbQry, hidden);
                GVar.Db.InsertAppendA(sbQry, remarks);
                GVar.Db.InsertAppendA(sbQry, data_created);
                GVar.Db.InsertAppendN(sbQry, data_creator);
                GVar.Db.InsertAppendA(sbQry, data_updated);
                GVar.Db.InsertAppendN(sbQry, data_updater);

                sbQry.Append(")");

                strQuery += sbQry.ToString();
				dbsc.ExecuteNonQuery(strQuery);
            }
            AddLog(" > " + string.Format(Properties.Resources.Str04652, dt.Rows.Count.ToString()));

            AddLog("");
            
            // customers
            sb.Remove(0, sb.Length);
            // The customer column list must stay in step with both the reads in the loop and the
            // INSERT column list below.
            sb.AppendLine(" SELECT   code, code1, cust_cate_code, cust_cate2_code, cust_cate3_code, biztype, code2, ocode,  charge_code, charge_code2,  ");
            // The customers query uses no table alias, so the WHERE conditions added below name
            // the columns bare.
            sb.AppendLine(" comp_name, comp_alias, ceo_name, comp_sn, sub_comp_sn, zipcode, addr_m, addr_d, telno, hpno, faxno, email, vattype, ");
            sb.AppendLine(" buy_price_no, buy_dcrate,  sale_price_no, sale_dcrate, limit_amt, limit_amt_off_yn, hidden, tradestop_yn, cur_recvbl, cur_arrear, data_created, data_creator, data_updated, data_updater ");
            sb.AppendLine(" FROM customers  ");

            // "1=1" lets every filter that follows begin with AND, whatever combination is
            // appended.
            sb.AppendLine(" WHERE 1=1 ");
            // Only customers of the login user's office are copied. The office code is spliced
            // directly into the SQL text.
            sb.AppendLine(" AND ocode = " + GVar.LoginUser.OfficeCode );
            // Hidden customers never reach the device.
            sb.AppendLine(" AND hidden = 0 ");
                        
            // The salesperson filter applies only when "send all" is not checked and "send charge"
            // is. If both are checked, all customers of the office are sent.
            if (optCusSendAll.IsChecked != true && optCusSendCharge.IsChecked == true)
            {
                // This narrows the list to customers whose primary salesperson is the login user.
                // The charge_code2 column is not considered.
                sb.AppendLine(" AND charge_code = " + GVar.LoginUser.UserCode );
            }

            // The null check is the same whichever filters were added, so a failed customer read
            // also skips every table after it, from customer_category on.
            dt = GVar.Db.GetDataTable(sb.ToString(), true, false);
            if (dt == null)
            {
                dbsc.CloseDB();
                return;
            }
            AddLog(Properties.Resources.Str04660);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                strQuery = string.Empty;
                sbQry.Remove(0, sbQry.Length);

                int code = GMod.ConvertToInt(dt.Rows[i]["code"].ToString());
                // code1 and code2 are kept as text and quoted, so any leading zeros the server
                // stores survive, while code is converted to a number.
                string code1 = dt.Rows[i]["code1"].ToString();
                int cust_cate_code = GMod.ConvertToInt(dt.Rows[i]["cust_cate_code"].ToString());
                int cust_cate2_code = GMod.ConvertToInt(dt.Rows[i]["cust_cate2_code"].ToString());
                int cust_cate3_code = GMod.ConvertToInt(dt.Rows[i]["cust_cate3_code"].ToString());
                int biztype = GMod.ConvertToInt(dt.Rows[i]["biztype"].ToString());
                string code2 = dt.Rows[i]["code2"].ToString();
                int ocode = GMod.ConvertToInt(dt.Rows[i]["ocode"].ToString());
                // With the charge filter on, every selected row has a charge_code equal to the
                // login user's code, so that is the value written here. charge_code2 is always
                // copied as stored.
                int charge_code = GMod.ConvertToInt(dt.Rows[i]["charge_code"].ToString());
                int charge_code2 = GMod.ConvertToInt(dt.Rows[i]["charge_code2"].ToString());
                string comp_name = dt.Rows[i]["comp_name"].ToString();
                string comp_alias = dt.Rows[i]["comp_alias"].ToString();
                string ceo_name = dt.Rows[i]["ceo_name"].ToString();
                string comp_sn = dt.Rows[i]["comp_sn"].ToString();
                string sub_comp_sn = dt.Rows[i]["sub_comp_sn"].ToString();
                string zipcode = dt.Rows[i]["zipcode"].ToString();
                string addr_m = dt.Rows[i]["addr_m"].ToString();
                string addr_d = dt.Rows[i]["addr_d"].ToString();
                string telno = dt.Rows[i]["telno"].ToString();
                string hpno = dt.Rows[i]["hpno"].ToString();
                string faxno = dt.Rows[i]["faxno"].ToString();
                string email = dt.Rows[i]["email"].ToString();
                int vattype = GMod.ConvertToInt(dt.Rows[i]["vattype"].ToString());
                int buy_price_no = GMod.ConvertToInt(dt.Rows[i]["buy_price_no"].ToString());
                double buy_dcrate = System.Convert.ToDouble(dt.Rows[i]["buy_dcrate"]);
                // sale_price_no is read as a double, while buy_price_no is read as an int.
                double sale_price_no = System.Convert.ToDouble(dt.Rows[i]["sale_price_no"]);
                double sale_dcrate = System.Convert.ToDouble(dt.Rows[i]["sale_dcrate"]);
                double limit_amt = System.Convert.ToDouble(dt.Rows[i]["limit_amt"]);
                int limit_amt_off_yn = GMod.ConvertToInt(dt.Rows[i]["limit_amt_off_yn"].ToString());
                // hidden is always 0 for these rows, because the query keeps only hidden = 0.
                int hidden = GMod.ConvertToInt(dt.Rows[i]["hidden"].ToString());
                int tradestop_yn = GMod.ConvertToInt(dt.Rows[i]["tradestop_yn"].ToString());
                // The receivable and arrears balances go through GMod.ConvertToDouble on their
                // string form, so empty cells are handled by that helper.
                double cur_recvbl = GMod.ConvertToDouble(dt.Rows[i]["cur_recvbl"].ToString());
                double cur_arrear = GMod.ConvertToDouble(dt.Rows[i]["cur_arrear"].ToString());
                string data_created = GMod.ConvertToDateTimeString(dt.Rows[i]["data_created"].ToString());
                int data_creator = GMod.ConvertToInt(dt.Rows[i]["data_creator"].ToString());
                string data_updated = GMod.ConvertToDateTimeString(dt.Rows[i]["data_updated"].ToString());
                int data_updater = GMod.ConvertToInt(dt.Rows[i]["data_updater"].ToString());
                            
                // The column list continues over several concatenations, and the order must match
                // the InsertAppend sequence. The comp_name column receives whichever value the
                // alias checkbox selects.
                strQuery = "INSERT INTO customers (   code, code1, cust_cate_code, cust_cate2_code, cust_cate3_code, biztype, code2, ocode,  charge_code, charge_code2, ";
                strQuery += " comp_name, comp_alias, ceo_name, comp_sn, sub_comp_sn, zipcode, addr_m, addr_d, telno, hpno, faxno, email, vattype, ";
                strQuery += " buy_price_no, buy_dcrate,  sale_price_no, sale_dcrate, limit_amt, limit_amt_off_yn, hidden, tradestop_yn, cur_recvbl, cur_arrear, data_created, data_creator, data_updated, data_updater";
                strQuery += " ) VALUES (";

                // The appends begin with code and follow the first line of the column list through
                // charge_code2, before the comp_name choice below.
                GVar.Db.InsertAppendN(sbQry, code);
                GVar.Db.InsertAppendA(sbQry, code1);
                GVar.Db.InsertAppendN(sbQry, cust_cate_code);
                GVar.Db.InsertAppendN(sbQry, cust_cate2_code);
                GVar.Db.InsertAppendN(sbQry, cust_cate3_code);
                GVar.Db.InsertAppendN(sbQry, biztype);
                GVar.Db.InsertAppendA(sbQry, code2);
                GVar.Db.InsertAppendN(sbQry, ocode);
                GVar.Db.InsertAppendN(sbQry, charge_code);
                GVar.Db.InsertAppendN(sbQry, charge_code2);
                // When the alias option is checked, the device's comp_name column holds the
                // customer's alias in place of the registered name.
                if (chkCompalias.IsChecked == true)
                    GVar.Db.InsertAppendA(sbQry, comp_alias);
                else
                    GVar.Db.InsertAppendA(sbQry, comp_name);
                // The comp_alias column always receives the alias, whichever value went into
                // comp_name.
                GVar.Db.InsertAppendA(sbQry, comp_alias);
                // From ceo_name onward, the appends follow the second line of the column list
                // through vattype and then the third line from buy_price_no.
                GVar.Db.InsertAppendA(sbQry, ceo_name);
                GVar.Db.InsertAppendA(sbQry, comp_sn);
                GVar.Db.InsertAppendA(sbQry, sub_comp_sn);
                GVar.Db.InsertAppendA(sbQry, zipcode);
                GVar.Db.InsertAppendA(sbQry, addr_m);
                GVar.Db.InsertAppendA(sbQry, addr_d);
                GVar.Db.InsertAppendA(sbQry, telno);
                GVar.Db.InsertAppendA(sbQry, hpno);
                GVar.Db.InsertAppendA(sbQry, faxno);
                GVar.Db.InsertAppendA(sbQry, email);
                GVar.Db.InsertAppendN(sbQry, vattype);
                GVar.Db.InsertAppendN(sbQry, buy_price_no);
                // InsertAppendN is also given double values here, so the same helper formats both
                // the int and the double columns of this insert.
                GVar.Db.InsertAppendN(sbQry, buy_dcrate);
                GVar.Db.InsertAppendN(sbQry, sale_price_no);
                GVar.Db.InsertAppendN(sbQry, sale_dcrate);
                GVar.Db.InsertAppendN(sbQry, limit_amt);
                GVar.Db.InsertAppendN(sbQry, limit_amt_off_yn);
                GVar.Db.InsertAppendN(sbQry, hidden);
                GVar.Db.InsertAppendN(sbQry, tradestop_yn);
                GVar.Db.InsertAppendN(sbQry, cur_recvbl);
                GVar.Db.InsertAppendN(sbQry, cur_arrear);
                GVar.Db.InsertAppendA(sbQry, data_created);
                GVar.Db.InsertAppendN(sbQry, data_creator);
                GVar.Db.InsertAppendA(sbQry, data_updated);
                GVar.Db.InsertAppendN(sbQry, data_updater);

                sbQry.Append(")");

                strQuery += sbQry.ToString();
				dbsc.ExecuteNonQuery(strQuery);
            }
            AddLog(" > " + string.Format(Properties.Resources.Str04652, dt.Rows.Count.ToString()));

            AddLog("");


            // customer_category
            sb.Remove(0, sb.Length);
            // The three customer category tables are copied whole. They are not limited by office
            // or by salesperson.
            sb.AppendLine(" SELECT   code, name, data_created, data_creator, data_updated, data_updater  ");
            // The three customer category tables share one column layout and one insert pattern;
            // only the table name and the log heading differ.
            sb.AppendLine(" FROM customer_category  ");

            dt = GVar.Db.GetDataTable(sb.ToString(), true, false);
            if (dt == null)
            {
                dbsc.CloseDB();
                return;
            }
            AddLog(Properties.Resources.Str04661);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                strQuery = string.Empty;
                sbQry.Remove(0, sbQry.Length);

                int code = GMod.ConvertToInt(dt.Rows[i]["code"].ToString());
                string name = dt.Rows[i]["name"].ToString();
                string data_created = GMod.ConvertToDateTimeString(dt.Rows[i]["data_created"].ToString());
                int data_creator = GMod.ConvertToInt(dt.Rows[i]["data_creator"].ToString());
                string data_updated = GMod.ConvertToDateTimeString(dt.Rows[i]["data_updated"].ToString());
                int data_updater = GMod.ConvertToInt(dt.Rows[i]["data_updater"].ToString());
                            
                strQuery = "INSERT INTO customer_category (   code, name, data_created, data_creator, data_updated, data_updater  ";
                strQuery += " ) VALUES (";  

                GVar.Db.InsertAppendN(sbQry, code);
                GVar.Db.InsertAppendA(sbQry, name);
                GVar.Db.InsertAppendA(sbQry, data_created);
                GVar.Db.InsertAppendN(sbQry, data_creator);
                GVar.Db.InsertAppendA(sbQry, data_updated);
                GVar.Db.InsertAppendN(sbQry, data_updater);

                sbQry.Append(")");

                strQuery += sbQry.ToString();
				dbsc.ExecuteNonQuery(strQuery);
            }
            AddLog(" > " + string.Format(Properties.Resources.Str04652, dt.Rows.Count.ToString()));

            AddLog("");


            // customer_category2
            sb.Remove(0, sb.Length);
            sb.AppendLine(" SELECT   code, name, data_created, data_creator, data_updated, data_updater  ");
            // customer_category2 is read whole, like customer_category, so categories used only by
            // customers that were filtered out are copied too.
            sb.AppendLine(" FROM customer_category2  ");

            dt = GVar.Db.GetDataTable(sb.ToString(), true, false);
            if (dt == null)
            {
                dbsc.CloseDB();
                return;
            }
            AddLog(Properties.Resources.Str04662);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                strQuery = string.Empty;
                sbQry.Remove(0, sbQry.Length);

                int code = GMod.ConvertToInt(dt.Rows[i]["code"].ToString());
                string name = dt.Rows[i]["name"].ToString();
                string data_created = GMod.ConvertToDateTimeString(dt.Rows[i]["data_created"].ToString());
                int data_creator = GMod.ConvertToInt(dt.Rows[i]["data_creator"].ToString());
                string data_updated = GMod.ConvertToDateTimeString(dt.Rows[i]["data_updated"].ToString());
                int data_updater = GMod.ConvertToInt(dt.Rows[i]["data_updater"].ToString());
                            
                strQuery = "INSERT INTO customer_category2 (   code, name, data_created, data_creator, data_updated, data_updater  ";
                strQuery += " ) VALUES (";  

                GVar.Db.InsertAppendN(sbQry, code);
                GVar.Db.InsertAppendA(sbQry, name);
                GVar.Db.InsertAppendA(sbQry, data_created);
                GVar.Db.InsertAppendN(sbQry, data_creator);
                GVar.Db.InsertAppendA(sbQry, data_updated);
                GVar.Db.InsertAppendN(sbQry, data_updater);

                sbQry.Append(")");

                strQuery += sbQry.ToString();
				dbsc.ExecuteNonQuery(strQuery);
            }
            AddLog(" > " + string.Format(Properties.Resources.Str04652, dt.Rows.Count.ToString()));

            AddLog("");


            // customer_category3
            sb.Remove(0, sb.Length);
            sb.AppendLine(" SELECT   code, name, data_created, data_creator, data_updated, data_updater  ");
            sb.AppendLine(" FROM customer_category3  ");

            dt = GVar.Db.GetDataTable(sb.ToString(), true, false);
            if (dt == null)
            {
                dbsc.CloseDB();
                return;
            }
            AddLog(Properties.Resources.Str04663);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                strQuery = string.Empty;
                sbQry.Remove(0, sbQry.Length);

                int code = GMod.ConvertToInt(dt.Rows[i]["code"].ToString());
                string name = dt.Rows[i]["name"].ToString();
                string data_created = GMod.ConvertToDateTimeString(dt.Rows[i]["data_created"].ToString());
                int data_creator = GMod.ConvertToInt(dt.Rows[i]["data_creator"].ToString());
                string data_updated = GMod.ConvertToDateTimeString(dt.Rows[i]["data_updated"].ToString());
                int data_updater = GMod.ConvertToInt(dt.Rows[i]["data_updater"].ToString());
                          
                strQuery = "INSERT INTO customer_category3 (   code, name, data_created, data_creator, data_updated, data_updater  ";
                strQuery += " ) VALUES (";  

                GVar.Db.InsertAppendN(sbQry, code);
                GVar.Db.InsertAppendA(sbQry, name);
                GVar.Db.InsertAppendA(sbQry, data_created);
                GVar.Db.InsertAppendN(sbQry, data_creator);
                GVar.Db.InsertAppendA(sbQry, data_updated);
                GVar.Db.InsertAppendN(sbQry, data_updater);

                sbQry.Append(")");

                strQuery += sbQry.ToString();
				dbsc.ExecuteNonQuery(strQuery);
            }
            AddLog(" > " + string.Format(Properties.Resources.Str04652, dt.Rows.Count.ToString()));

            AddLog("");
            
            // This stays empty unless the "self" option is selected. An empty value means that no
            // product-category filter is added to any query below.
            string pcls = string.Empty;
            // If optSelf is checked but the configuration entry is missing, or none of its entries
            // is all digits (for example "a,b"), pcls ends empty and every query below runs as if
            // optSelf were off.
            if (optSelf.IsChecked == true)
            {
                // The category list comes from the PC configuration entry given here, with an
                // empty string as the default when the entry is absent.
                pcls = GVar.ConfigPC.GetValue("PDA자료송수신_상품분류전송자료", "");
                // Each comma-separated entry is trimmed, and only non-empty, all-digit entries are
                // kept. For example, " 12, a3 ,,7 " becomes "12,7". This list is spliced into IN
                // (...) clauses, so only digits and commas ever reach the SQL text.
                pcls = string.Join(",", pcls.Split(',').Select(x => x.Trim()).Where(x => x.Length > 0 && x.All(ch => ch >= '0' && ch <= '9')).ToArray());
            }


            // customer_x_product
            sb.Remove(0, sb.Length);
            // The a alias is needed because the filtered form joins product_m as p.
            sb.AppendLine(" SELECT a.ccode,  a.pcode,  a.biztype,  a.data_created,  a.data_creator ");
            // Without a filter the FROM holds only customer_x_product and no WHERE is added, so
            // every link row is copied.
            sb.AppendLine("  FROM customer_x_product  AS a ");
            // When a category filter is set, the product table is joined in the FROM list, and the
            // category condition goes in WHERE.
            if (pcls.Length > 0)
            {
                // The comma joins product_m into the FROM list, the next line supplies the join
                // condition, and the IN list narrows the result. For pcls "12,7" the query gains
                // AND p.prod_cate_code in (12,7).
                sb.AppendLine(" , product_m as p ");
                // Without this equality the comma join would pair every link with every product
                // row, returning one row for each link and product combination.
                sb.AppendLine(" WHERE a.pcode =  p.code");
                sb.AppendLine(" AND p.prod_cate_code in (" + pcls + ")");
            }

            // Customer-product links are not limited to the customers copied above. They can name
            // customers that are absent on the device.
            dt = GVar.Db.GetDataTable(sb.ToString(), true, false);
            if (dt == null)
            {
                dbsc.CloseDB();
                return;
            }
            AddLog(Properties.Resources.Str04667);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                strQuery = string.Empty;
                sbQry.Remove(0, sbQry.Length);

                // ccode and pcode are converted to numbers and written with InsertAppendN, the
                // same form used for customers.code and product_m.code above.
                int ccode = GMod.ConvertToInt(dt.Rows[i]["ccode"].ToString());
                int pcode = GMod.ConvertToInt(dt.Rows[i]["pcode"].ToString());
                int biztype = GMod.ConvertToInt(dt.Rows[i]["biztype"].ToString());
                string data_created = GMod.ConvertToDateTimeString(dt.Rows[i]["data_created"].ToString());
                int data_creator = GMod.ConvertToInt(dt.Rows[i]["data_creator"].ToString());
                            
                strQuery = "INSERT INTO customer_x_product (    ccode, pcode, biztype, data_created, data_creator   ";
                strQuery += " ) VALUES (";

                GVar.Db.InsertAppendN(sbQry, ccode);
                GVar.Db.InsertAppendN(sbQry, pcode);
                GVar.Db.InsertAppendN(sbQry, biztype);
                GVar.Db.InsertAppendA(sbQry, data_created);
                GVar.Db.InsertAppendN(sbQry, data_creator);

                sbQry.Append(")");

                strQuery += sbQry.ToString();
				dbsc.ExecuteNonQuery(strQuery);
            }
            AddLog(" > " + string.Format(Properties.Resources.Str04652, dt.Rows.Count.ToString()));

            AddLog("");


            // customer_x_product_category
            sb.Remove(0, sb.Length);
            // Customer-category links are copied whole. They are not narrowed by pcls.
            sb.AppendLine(" SELECT   nidx, ccode, prod_cate_code, biztype, data_created, data_creator  ");
            sb.AppendLine("  FROM customer_x_product_category  ");

            dt = GVar.Db.GetDataTable(sb.ToString(), true, false);
            if (dt == null)
            {
                dbsc.CloseDB();
                return;
            }
            AddLog(Properties.Resources.Str04668);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                strQuery = string.Empty;
                sbQry.Remove(0, sbQry.Length);

                // nidx is copied from the server rather than generated locally, so the device
                // keeps the server's row numbers for these links.
                int nidx = GMod.ConvertToInt(dt.Rows[i]["nidx"].ToString());
                int ccode = GMod.ConvertToInt(dt.Rows[i]["ccode"].ToString());
                int prod_cate_code = GMod.ConvertToInt(dt.Rows[i]["prod_cate_code"].ToString());
                int biztype = GMod.ConvertToInt(dt.Rows[i]["biztype"].ToString());
                string data_created = GMod.ConvertToDateTimeString(dt.Rows[i]["data_created"].ToString());
                int data_creator = GMod.ConvertToInt(dt.Rows[i]["data_creator"].ToString());
                
                strQuery = "INSERT INTO customer_x_product_category (   nidx, ccode, prod_cate_code, biztype, data_created, data_creator   ";
                strQuery += " ) VALUES (";

                GVar.Db.InsertAppendN(sbQry, nidx);
                GVar.Db.InsertAppendN(sbQry, ccode);
                GVar.Db.InsertAppendN(sbQry, prod_cate_code);
                GVar.Db.InsertAppendN(sbQry, biztype);
                GVar.Db.InsertAppendA(sbQry, data_created);
                GVar.Db.InsertAppendN(sbQry, data_creator);

                sbQry.Append(")");

                strQuery += sbQry.ToString();
				dbsc.ExecuteNonQuery(strQuery);
            }
            AddLog(" > " + string.Format(Properties.Resources.Str04652, dt.Rows.Count.ToString()));
            AddLog("");


            // stock_current
            sb.Remove(0, sb.Length);
            // When no category filter is set, the stock of every office and warehouse is copied.
            sb.AppendLine(" SELECT s.pcode, s.ocode, s.scode, s.qty, s.data_updated   ");
            // All selected columns are qualified with s, because product_m, which may be joined
            // below, also has a data_updated column.
            sb.AppendLine("  FROM stock_current AS s");
            if (pcls.Length > 0)
            {
                // The inner join both drops stock for products outside the chosen categories and
                // drops stock whose pcode has no product_m row.
                sb.AppendLine(" INNER JOIN product_m AS m");
                sb.AppendLine(" ON ( s.pcode = m.code");
                // The category condition sits inside the ON clause. For an inner join this filters
                // the same rows that a WHERE condition would.
                sb.AppendLine(" AND m.prod_cate_code in (" + pcls + ") )");
            }

            // stock_current is not filtered by office, warehouse or hidden, so with no category
            // filter every stock row on the server is copied.
            dt = GVar.Db.GetDataTable(sb.ToString(), true, false);
            if (dt == null)
            {
                dbsc.CloseDB();
                return;
            }
            AddLog(Properties.Resources.Str04664);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                strQuery = string.Empty;
                sbQry.Remove(0, sbQry.Length);

                int pcode = GMod.ConvertToInt(dt.Rows[i]["pcode"].ToString());
                int ocode = GMod.ConvertToInt(dt.Rows[i]["ocode"].ToString());
                int scode = GMod.ConvertToInt(dt.Rows[i]["scode"].ToString());
                // qty is read through ConvertToDouble and appended as a number, so fractional
                // quantities are passed on rather than converted to an int.
                double qty = GMod.ConvertToDouble(dt.Rows[i]["qty"].ToString());
                // data_updated is the only audit column read for stock, and it is quoted like the
                // other date values.
                string data_updated = GMod.ConvertToDateTimeString(dt.Rows[i]["data_updated"].ToString());
                
                strQuery = "INSERT INTO stock_current (   pcode, ocode, scode, qty, data_updated   ";
                strQuery += " ) VALUES (";

                GVar.Db.InsertAppendN(sbQry, pcode);
                GVar.Db.InsertAppendN(sbQry, ocode);
                GVar.Db.InsertAppendN(sbQry, scode);
                GVar.Db.InsertAppendN(sbQry, qty);
                GVar.Db.InsertAppendA(sbQry, data_updated);

                sbQry.Append(")");

                strQuery += sbQry.ToString();
				dbsc.ExecuteNonQuery(strQuery);
            }
            AddLog(" > " + string.Format(Properties.Resources.Str04652, dt.Rows.Count.ToString()));

            AddLog("");

            // product_m
            sb.Remove(0, sb.Length);
            // The product master is limited to visible products that have a detail row for the
            // login user's office, and optionally to the chosen categories.
            sb.AppendLine(" SELECT   m.code, m.code1, m.code2, m.name, m.norm, m.tax_yn, m.packqty, m.cust_buy_code, m.set_yn, ");
            sb.AppendLine(" m.pce_bcode1, m.pce_bcode2, m.pce_bcode3, m.box_bcode1, m.box_bcode2, m.box_bcode3, m.hidden, m.unit, m.remarks, m.prod_cate_code, m.prod_cate_code2, m.prod_cate_code3, ");
            sb.AppendLine(" m.data_created, m.data_creator, m.data_updated, m.data_updater ");
            // Joining product_d here is what ties each product to the office. A product with no
            // product_d row for this office never reaches the device.
            sb.AppendLine(" FROM product_m AS m, product_d AS d ");
            // Hidden products are dropped on the server, so every product_m row written below
            // carries hidden 0.
            sb.AppendLine(" WHERE m.hidden = 0 ");
            // This equality joins product_m to product_d in the comma-separated FROM, so a product
            // appears once for each product_d row it has for the login office.
            sb.AppendLine(" AND m.code =  d.pcode ");
            // The office code is spliced directly into the SQL text, as in the customer query.
            sb.AppendLine(" AND d.ocode = " + GVar.LoginUser.OfficeCode);

            if (pcls.Length > 0)
            {
                // product_m is already in the FROM list here, so the category filter is a plain
                // AND on m.prod_cate_code and needs no extra join.
                sb.AppendLine(" AND m.prod_cate_code in (" + pcls + ")");
            }

            dt = GVar.Db.GetDataTable(sb.ToString(), true, false);
            if (dt == null)
            {
                dbsc.CloseDB();
                return;
            }
            AddLog(Properties.Resources.Str04669);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                strQuery = string.Empty;
                sbQry.Remove(0, sbQry.Length);

                int code = GMod.ConvertToInt(dt.Rows[i]["code"].ToString());
                string code1 = dt.Rows[i]["code1"].ToString();
                string code2 = dt.Rows[i]["code2"].ToString();
                int prod_cate_code = GMod.ConvertToInt(dt.Rows[i]["prod_cate_code"].ToString());
                int prod_cate_code2 = GMod.ConvertToInt(dt.Rows[i]["prod_cate_code2"].ToString());
                int prod_cate_code3 = GMod.ConvertToInt(dt.Rows[i]["prod_cate_code3"].ToString());
                string name = dt.Rows[i]["name"].ToString();
                string unit = dt.Rows[i]["unit"].ToString();
                string norm = dt.Rows[i]["norm"].ToString();
                int tax_yn = GMod.ConvertToInt(dt.Rows[i]["tax_yn"].ToString());
                int packqty = GMod.ConvertToInt(dt.Rows[i]["packqty"].ToString());
                int cust_buy_code = GMod.ConvertToInt(dt.Rows[i]["cust_buy_code"].ToString());
                int set_yn = GMod.ConvertToInt(dt.Rows[i]["set_yn"].ToString());
                // The six barcode columns are read as text and quoted, so barcodes with leading
                // zeros keep them.
                string pce_bcode1 = dt.Rows[i]["pce_bcode1"].ToString();
                string pce_bcode2 = dt.Rows[i]["pce_bcode2"].ToString();
                string pce_bcode3 = dt.Rows[i]["pce_bcode3"].ToString();
                string box_bcode1 = dt.Rows[i]["box_bcode1"].ToString();
                string box_bcode2 = dt.Rows[i]["box_bcode2"].ToString();
                string box_bcode3 = dt.Rows[i]["box_bcode3"].ToString();
                int hidden = GMod.ConvertToInt(dt.Rows[i]["hidden"].ToString());
                string remarks = dt.Rows[i]["remarks"].ToString();
                string data_created = GMod.ConvertToDateTimeString(dt.Rows[i]["data_created"].ToString());
                int data_creator = GMod.ConvertToInt(dt.Rows[i]["data_creator"].ToString());
                string data_updated = GMod.ConvertToDateTimeString(dt.Rows[i]["data_updated"].ToString());
                int data_updater = GMod.ConvertToInt(dt.Rows[i]["data_updater"].ToString());

                // The column order of the local product_m differs from the SELECT order. What
                // matters is that it matches the InsertAppend sequence below.
                strQuery = "INSERT INTO product_m (    code, code1, code2, prod_cate_code, prod_cate_code2, prod_cate_code3, name, unit, norm, tax_yn, packqty, cust_buy_code, set_yn,   ";
                strQuery += " pce_bcode1, pce_bcode2, pce_bcode3, box_bcode1, box_bcode2, box_bcode3, hidden, remarks, ";
                strQuery += " data_created, data_creator, data_updated, data_updater  ";
                strQuery += " ) VALUES (";

                GVar.Db.InsertAppendN(sbQry, code);
                GVar.Db.InsertAppendA(sbQry, code1);
                GVar.Db.InsertAppendA(sbQry, code2);
                GVar.Db.InsertAppendN(sbQry, prod_cate_code);
                GVar.Db.InsertAppendN(sbQry, prod_cate_code2);
                GVar.Db.InsertAppendN(sbQry, prod_cate_code3);
                GVar.Db.InsertAppendA(sbQry, name);
                GVar.Db.InsertAppendA(sbQry, unit);
                GVar.Db.InsertAppendA(sbQry, norm);
                GVar.Db.InsertAppendN(sbQry, tax_yn);
                GVar.Db.InsertAppendN(sbQry, packqty);
                GVar.Db.InsertAppendN(sbQry, cust_buy_code);
                GVar.Db.InsertAppendN(sbQry, set_yn);
                GVar.Db.InsertAppendA(sbQry, pce_bcode1);
                GVar.Db.InsertAppendA(sbQry, pce_bcode2);
                GVar.Db.InsertAppendA(sbQry, pce_bcode3);
                GVar.Db.InsertAppendA(sbQry, box_bcode1);
                GVar.Db.InsertAppendA(sbQry, box_bcode2);
                GVar.Db.InsertAppendA(sbQry, box_bcode3);
                // hidden is 0 for every row here because of the m.hidden = 0 filter, and it is
                // still written so that the local column is filled.
                GVar.Db.InsertAppendN(sbQry, hidden);
                GVar.Db.InsertAppendA(sbQry, remarks);
                GVar.Db.InsertAppendA(sbQry, data_created);
                GVar.Db.InsertAppendN(sbQry, data_creator);
                GVar.Db.InsertAppendA(sbQry, data_updated);
                GVar.Db.InsertAppendN(sbQry, data_updater);

                sbQry.Append(")");

                strQuery += sbQry.ToString();
				dbsc.ExecuteNonQuery(strQuery);
            }
            AddLog(" > " + string.Format(Properties.Resources.Str04652, dt.Rows.Count.ToString()));

            AddLog("");


            // product_d
            sb.Remove(0, sb.Length);
            // The detail rows are copied for every office, not only for the login user's. The
            // master rows above, however, are limited to this office.
            sb.AppendLine(" SELECT   d.pcode, d.ocode, d.baseprice, d.saleprice, ");
            sb.AppendLine(" d.buyprice, ");
            sb.AppendLine(" d.hidden, d.loadplace, d.data_updater ");
            // product_d is aliased d because product_m, which is joined in both branches below,
            // also has hidden and data_updater columns.
            sb.AppendLine(" FROM product_d AS d ");

            // Both branches join product_m so that the hidden filter below can test m.hidden. Only
            // the category condition differs between them.
            if (pcls.Length > 0)
            {
                // With the category condition inside ON, products outside the list produce no
                // detail rows at all.
                sb.AppendLine(" INNER JOIN product_m AS m");
                sb.AppendLine(" ON ( d.pcode = m.code");
                sb.AppendLine(" AND m.prod_cate_code in (" + pcls + ") )");
            }
            else
            {
                // With no category filter the join still runs, only to make m.hidden available to
                // the WHERE below. In both branches, detail rows that have no product_m row are
                // dropped.
                sb.AppendLine(" INNER JOIN product_m AS m");
                sb.AppendLine(" ON (d.pcode = m.code)");
            }
            // This filters on the master's hidden flag, so the details of hidden products are
            // skipped. The detail row's own hidden value is still copied as is.
            sb.AppendLine(" WHERE m.hidden = 0");

            dt = GVar.Db.GetDataTable(sb.ToString(), true, false);
            if (dt == null)
            {
                dbsc.CloseDB();
                return;
            }
            AddLog(Properties.Resources.Str04670);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                strQuery = string.Empty;
                sbQry.Remove(0, sbQry.Length);

                int pcode = GMod.ConvertToInt(dt.Rows[i]["pcode"].ToString());
                int ocode = GMod.ConvertToInt(dt.Rows[i]["ocode"].ToString());
                // The SELECT lists baseprice, saleprice and buyprice in that order, but the reads
                // go by column name, so that order does not matter; the insert below puts buyprice
                // first.
                double buyprice = GMod.ConvertToDouble(dt.Rows[i]["buyprice"].ToString());
                double saleprice = GMod.ConvertToDouble(dt.Rows[i]["saleprice"].ToString());
                double baseprice = GMod.ConvertToDouble(dt.Rows[i]["baseprice"].ToString());
                int hidden = GMod.ConvertToInt(dt.Rows[i]["hidden"].ToString());
                int data_updater = GMod.ConvertToInt(dt.Rows[i]["data_updater"].ToString());
                string loadplace = dt.Rows[i]["loadplace"].ToString();

                // This flag is the same for every row and depends only on the checkbox. It is
                // stored in buypricehideYn next to the real buy price, which is itself still
                // copied.
                int buypricehide = 0;
                // IsChecked is a nullable bool, so an indeterminate checkbox counts as unchecked
                // here and leaves the flag at 0.
                if (chkBuyPriceHide.IsChecked == true)
                    buypricehide = 1;

                // buypriceHiddenYn has no source column on the server and takes its value from the
                // checkbox above.
                strQuery = "INSERT INTO product_d (pcode, ocode, buyprice, buypriceHiddenYn, saleprice, baseprice, hidden, loadplace, data_updater ";
                strQuery += " ) VALUES (";

                GVar.Db.InsertAppendN(sbQry, pcode);
                GVar.Db.InsertAppendN(sbQry, ocode);
                // buyprice is followed directly by the hide flag in both the column list and the
                // append order. Moving either one shifts every later value by one column.
                GVar.Db.InsertAppendN(sbQry, buyprice);
                GVar.Db.InsertAppendN(sbQry, buypricehide);
                GVar.Db.InsertAppendN(sbQry, saleprice);
                GVar.Db.InsertAppendN(sbQry, baseprice);
                GVar.Db.InsertAppendN(sbQry, hidden);
                GVar.Db.InsertAppendA(sbQry, loadplace);
                GVar.Db.InsertAppendN(sbQry, data_updater);

                sbQry.Append(")");

                strQuery += sbQry.ToString();
				dbsc.ExecuteNonQuery(strQuery);
            }
            AddLog(" > " + string.Format(Properties.Resources.Str04652, dt.Rows.Count.ToString()));

            AddLog("");

            // product_category
            sb.Remove(0, sb.Length);
            // The category table is filtered on its own code, so only the chosen categories are
            // copied when the filter is set.
            sb.AppendLine(" SELECT code, code2, name, lv, data_created, data_creator, data_updated, data_updater ");
            sb.AppendLine(" FROM product_category ");
            if (pcls.Length > 0)
            {
                // Here the category table is filtered on its own code. For pcls "12,7", only
                // categories 12 and 7 are written, using the same IN list as the product tables.
                sb.AppendLine(" WHERE code in (" + pcls + ") ");
            }
            
            dt = GVar.Db.GetDataTable(sb.ToString(), true, false);
            if (dt == null)
            {
                dbsc.CloseDB();
                return;
            }
            AddLog(Properties.Resources.Str04671);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                strQuery = string.Empty;
                sbQry.Remove(0, sbQry.Length);

                int code = GMod.ConvertToInt(dt.Rows[i]["code"].ToString());
                string code2 = dt.Rows[i]["code2"].ToString();
                string name = dt.Rows[i]["name"].ToString();
                int lv = GMod.ConvertToInt(dt.Rows[i]["lv"].ToString());
                string data_created = GMod.ConvertToDateTimeString(dt.Rows[i]["data_created"].ToString());
                int data_creator = GMod.ConvertToInt(dt.Rows[i]["data_creator"].ToString());
                string data_updated = GMod.ConvertToDateTimeString(dt.Rows[i]["data_updated"].ToString());
                int data_updater = GMod.ConvertToInt(dt.Rows[i]["data_updater"].ToString());
                            
                strQuery = "INSERT INTO product_category ( code, code2, name, lv, data_created, data_creator, data_updated, data_updater ";
                strQuery += " ) VALUES (";

                GVar.Db.InsertAppendN(sbQry, code);
                GVar.Db.InsertAppendA(sbQry, code2);
                GVar.Db.InsertAppendA(sbQry, name);
                GVar.Db.InsertAppendN(sbQry, lv);
                GVar.Db.InsertAppendA(sbQry, data_created);
                GVar.Db.InsertAppendN(sbQry, data_creator);
                GVar.Db.InsertAppendA(sbQry, data_updated);
                GVar.Db.InsertAppendN(sbQry, data_updater);

                sbQry.Append(")");

                strQuery += sbQry.ToString();
				dbsc.ExecuteNonQuery(strQuery);
            }
            AddLog(" > " + string.Format(Properties.Resources.Str04652, dt.Rows.Count.ToString()));

            AddLog("");

            // product_category2
            sb.Remove(0, sb.Length);
            // The second- and third-level category tables are not narrowed by pcls.
            sb.AppendLine(" SELECT   code,  name, remarks, data_created, data_creator, data_updated, data_updater ");
            sb.AppendLine(" FROM product_category2 ");

            dt = GVar.Db.GetDataTable(sb.ToString(), true, false);
            if (dt == null)
            {
                dbsc.CloseDB();
                return;
            }
            AddLog(Properties.Resources.Str04672);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                strQuery = string.Empty;
                sbQry.Remove(0, sbQry.Length);

                int code = GMod.ConvertToInt(dt.Rows[i]["code"].ToString());
                string name = dt.Rows[i]["name"].ToString();
                // This is read from the name column, so the local remarks column receives the
                // category name. The server's remarks value is selected but not used.
                string B_name = dt.Rows[i]["name"].ToString();
                string data_created = GMod.ConvertToDateTimeString(dt.Rows[i]["data_created"].ToString());
                int data_creator = GMod.ConvertToInt(dt.Rows[i]["data_creator"].ToString());
                string data_updated = GMod.ConvertToDateTimeString(dt.Rows[i]["data_updated"].ToString());
                int data_updater = GMod.ConvertToInt(dt.Rows[i]["data_updater"].ToString());

                strQuery = "INSERT INTO product_category2 ( code, name, remarks, data_created, data_creator, data_updated, data_updater ";
                strQuery += " ) VALUES (";

                GVar.Db.InsertAppendN(sbQry, code);
                GVar.Db.InsertAppendA(sbQry, name);
                // B_name always equals name, so for every row the local name and remarks columns
                // hold the same text.
                GVar.Db.InsertAppendA(sbQry, B_name);
                GVar.Db.InsertAppendA(sbQry, data_created);
                GVar.Db.InsertAppendN(sbQry, data_creator);
                GVar.Db.InsertAppendA(sbQry, data_updated);
                GVar.Db.InsertAppendN(sbQry, data_updater);

                sbQry.Append(")");

                strQuery += sbQry.ToString();
                dbsc.ExecuteNonQuery(strQuery);
            }
            AddLog(" > " + string.Format(Properties.Resources.Str04652, dt.Rows.Count.ToString()));

            AddLog("");

            // product_category3
            sb.Remove(0, sb.Length);
            sb.AppendLine(" SELECT   code,  name, remarks, data_created, data_creator, data_updated, data_updater ");
            sb.AppendLine(" FROM product_category3 ");

            dt = GVar.Db.GetDataTable(sb.ToString(), true, false);
            if (dt == null)
            {
                dbsc.CloseDB();
                return;
            }
            AddLog(Properties.Resources.Str04673);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                strQuery = string.Empty;
                sbQry.Remove(0, sbQry.Length);

                int code = GMod.ConvertToInt(dt.Rows[i]["code"].ToString());
                string name = dt.Rows[i]["name"].ToString();
                // The same applies here: the local remarks column receives the category name.
                string B_name = dt.Rows[i]["name"].ToString();
                string data_created = GMod.ConvertToDateTimeString(dt.Rows[i]["data_created"].ToString());
                int data_creator = GMod.ConvertToInt(dt.Rows[i]["data_creator"].ToString());
                string data_updated = GMod.ConvertToDateTimeString(dt.Rows[i]["data_updated"].ToString());
                int data_updater = GMod.ConvertToInt(dt.Rows[i]["data_updater"].ToString());

                strQuery = "INSERT INTO product_category3 ( code, name, remarks, data_created, data_creator, data_updated, data_updater ";
                strQuery += " ) VALUES (";

                GVar.Db.InsertAppendN(sbQry, code);
                GVar.Db.InsertAppendA(sbQry, name);
                // As in product_category2, the third value is B_name, which duplicates name.
                GVar.Db.InsertAppendA(sbQry, B_name);
                GVar.Db.InsertAppendA(sbQry, data_created);
                GVar.Db.InsertAppendN(sbQry, data_creator);
                GVar.Db.InsertAppendA(sbQry, data_updated);
                GVar.Db.InsertAppendN(sbQry, data_updater);

                sbQry.Append(")");

                strQuery += sbQry.ToString();
                dbsc.ExecuteNonQuery(strQuery);
            }
            AddLog(" > " + string.Format(Properties.Resources.Str04652, dt.Rows.Count.ToString()));

            AddLog("");

            // The category discount table is copied only when its checkbox is set. Otherwise the
            // local table is left untouched.
            if (chkPclsDC.IsChecked == true)
            {
                    // product_category_dc
                sb.Remove(0, sb.Length);
                sb.AppendLine(" SELECT ccode,  prod_cate_code, dc, remarks, data_created, data_creator, data_updated, data_updater ");
                sb.AppendLine(" FROM product_category_dc ");
                // Only the category is filtered. Discounts for customers absent on the device are
                // still copied.
                if (pcls.Length > 0)
                {
                    sb.AppendLine(" WHERE prod_cate_code in (" + pcls + ")");
                }

                // A null read inside this block closes the file and returns just like the reads
                // outside it. With the checkbox on, a failed discount read therefore also skips
                // product_set and every table after it.
                dt = GVar.Db.GetDataTable(sb.ToString(), true, false);
                if (dt == null)
                {
                    dbsc.CloseDB();
                    return;
                }
                // With the checkbox off, this heading and its count are never logged, and the log
                // moves straight on to product_set.
                AddLog(Properties.Resources.Str04674);

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    strQuery = string.Empty;
                    sbQry.Remove(0, sbQry.Length);

                    int ccode = GMod.ConvertToInt(dt.Rows[i]["ccode"].ToString());
                    int prod_cate_code = GMod.ConvertToInt(dt.Rows[i]["prod_cate_code"].ToString());
                    // dc is read through ConvertToDouble, so fractional discount values are
                    // written as they come.
                    double dc = GMod.ConvertToDouble(dt.Rows[i]["dc"].ToString());
                    string remarks = dt.Rows[i]["remarks"].ToString();
                    string data_created = GMod.ConvertToDateTimeString(dt.Rows[i]["data_created"].ToString());
                    int data_creator = GMod.ConvertToInt(dt.Rows[i]["data_creator"].ToString());
                    string data_updated = GMod.ConvertToDateTimeString(dt.Rows[i]["data_updated"].ToString());
                    int data_updater = GMod.ConvertToInt(dt.Rows[i]["data_updater"].ToString());

                    strQuery = "INSERT INTO product_category_dc ( ccode,  prod_cate_code, dc, remarks, data_created, data_creator, data_updated, data_updater ";
                    strQuery += " ) VALUES (";

                    GVar.Db.InsertAppendN(sbQry, ccode);
                    GVar.Db.InsertAppendN(sbQry, prod_cate_code);
                    GVar.Db.InsertAppendN(sbQry, dc);
                    GVar.Db.InsertAppendA(sbQry, remarks);
                    GVar.Db.InsertAppendA(sbQry, data_created);
                    GVar.Db.InsertAppendN(sbQry, data_creator);
                    GVar.Db.InsertAppendA(sbQry, data_updated);
                    GVar.Db.InsertAppendN(sbQry, data_updater);

                    sbQry.Append(")");

                    strQuery += sbQry.ToString();
                    dbsc.ExecuteNonQuery(strQuery);
                }
                AddLog(" > " + string.Format(Properties.Resources.Str04652, dt.Rows.Count.ToString()));

                AddLog("");
            }

            // product_set
            sb.Remove(0, sb.Length);
            // Set compositions are copied whole. They can name products that the category or
            // office filters left out.
            sb.AppendLine(" SELECT parent_pcode, child_pcode, child_seq, child_qty, data_created, data_creator, data_updated, data_updater ");
            sb.AppendLine(" FROM product_set ");

            dt = GVar.Db.GetDataTable(sb.ToString(), true, false);
            if (dt == null)
            {
                dbsc.CloseDB();
                return;
            }
            AddLog(Properties.Resources.Str04676);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                strQuery = string.Empty;
                sbQry.Remove(0, sbQry.Length);

                int parent_pcode = GMod.ConvertToInt(dt.Rows[i]["parent_pcode"].ToString());
                int child_pcode = GMod.ConvertToInt(dt.Rows[i]["child_pcode"].ToString());
                int child_seq = GMod.ConvertToInt(dt.Rows[i]["child_seq"].ToString());
                // child_qty is read as a double and child_seq as an int; all of the set's numeric
                // columns are appended with InsertAppendN.
                double child_qty = GMod.ConvertToDouble(dt.Rows[i]["child_qty"].ToString());
                string data_created = GMod.ConvertToDateTimeString(dt.Rows[i]["data_created"].ToString());
                int data_creator = GMod.ConvertToInt(dt.Rows[i]["data_creator"].ToString());
                string data_updated = GMod.ConvertToDateTimeString(dt.Rows[i]["data_updated"].ToString());
                int data_updater = GMod.ConvertToInt(dt.Rows[i]["data_updater"].ToString());

                strQuery = "INSERT INTO product_set ( parent_pcode, child_pcode, child_seq, child_qty, data_created, data_creator, data_updated, data_updater ";
                strQuery += " ) VALUES (";

                GVar.Db.InsertAppendN(sbQry, parent_pcode);
                GVar.Db.InsertAppendN(sbQry, child_pcode);
                GVar.Db.InsertAppendN(sbQry, child_seq);
                GVar.Db.InsertAppendN(sbQry, child_qty);
                GVar.Db.InsertAppendA(sbQry, data_created);
                GVar.Db.InsertAppendN(sbQry, data_creator);
                GVar.Db.InsertAppendA(sbQry, data_updated);
                GVar.Db.InsertAppendN(sbQry, data_updater);

                sbQry.Append(")");

                strQuery += sbQry.ToString();
				dbsc.ExecuteNonQuery(strQuery);
            }
            AddLog(" > " + string.Format(Properties.Resources.Str04652, dt.Rows.Count.ToString()));

            AddLog("");

            // product_buy
            sb.Remove(0, sb.Length);
            // Purchase-source links are filtered by category when the filter is set, but not by
            // office.
            sb.AppendLine(" SELECT s.ocode, s.pcode, s.ccode, s.main_yn, s.data_created, s.data_creator ");
            sb.AppendLine(" FROM product_buy AS s");
            if (pcls.Length > 0)
            {
                sb.AppendLine(" INNER JOIN product_m AS m");
                sb.AppendLine(" ON ( s.pcode = m.code");
                sb.AppendLine(" AND m.prod_cate_code in (" + pcls + ") )");
            }
            // The read follows the join block directly. With no filter, the query is just the
            // SELECT and FROM, so every purchase-source row of every office is copied.
            dt = GVar.Db.GetDataTable(sb.ToString(), true, false);
            if (dt == null)
            {
                dbsc.CloseDB();
                return;
            }
            AddLog(Properties.Resources.Str04675);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                strQuery = string.Empty;
                sbQry.Remove(0, sbQry.Length);

                int ocode = GMod.ConvertToInt(dt.Rows[i]["ocode"].ToString());
                int pcode = GMod.ConvertToInt(dt.Rows[i]["pcode"].ToString());
                int ccode = GMod.ConvertToInt(dt.Rows[i]["ccode"].ToString());
                int main_yn = GMod.ConvertToInt(dt.Rows[i]["main_yn"].ToString());
                string data_created = GMod.ConvertToDateTimeString(dt.Rows[i]["data_created"].ToString());
                int data_creator = GMod.ConvertToInt(dt.Rows[i]["data_creator"].ToString());
                // product_buy carries only creation audit columns; no data_updated or data_updater
                // is selected or written.
                strQuery = "INSERT INTO product_buy ( ocode, pcode, ccode, main_yn, data_created, data_creator ";
                strQuery += " ) VALUES (";

                GVar.Db.InsertAppendN(sbQry, ocode);
                GVar.Db.InsertAppendN(sbQry, pcode);
                GVar.Db.InsertAppendN(sbQry, ccode);
                GVar.Db.InsertAppendN(sbQry, main_yn);
                GVar.Db.InsertAppendA(sbQry, data_created);
                GVar.Db.InsertAppendN(sbQry, data_creator);

                sbQry.Append(")");

                strQuery += sbQry.ToString();
                dbsc.ExecuteNonQuery(strQuery);
            }
            AddLog(" > " + string.Format(Properties.Resources.Str04652, dt.Rows.Count.ToString()));

            AddLog("");

            // product_loadplace
            sb.Remove(0, sb.Length);
            // Load-place rows are copied for every office and warehouse, and are optionally
            // limited to the chosen categories.
            sb.AppendLine(" SELECT s.ocode, s.pcode, s.scode, s.loadplace, s.min_optimum_qty, s.max_optimum_qty, s.data_created, s.data_creator ");
            sb.AppendLine(" FROM product_loadplace AS s");
            if (pcls.Length > 0)
            {
                sb.AppendLine(" INNER JOIN product_m AS m");
                sb.AppendLine(" ON ( s.pcode = m.code");
                sb.AppendLine(" AND m.prod_cate_code in (" + pcls + ") )");
            }

            dt = GVar.Db.GetDataTable(sb.ToString(), true, false);
            if (dt == null)
            {
                dbsc.CloseDB();
                return;
            }
            AddLog(Properties.Resources.Str04677);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                strQuery = string.Empty;
                sbQry.Remove(0, sbQry.Length);

                int ocode = GMod.ConvertToInt(dt.Rows[i]["ocode"].ToString());
                int pcode = GMod.ConvertToInt(dt.Rows[i]["pcode"].ToString());
                int scode = GMod.ConvertToInt(dt.Rows[i]["scode"].ToString());
                string loadplace = dt.Rows[i]["loadplace"].ToString();
                // The two optimum quantities are doubles and are appended as numbers, while
                // loadplace is text and is quoted.
                double min_optimum_qty = GMod.ConvertToDouble(dt.Rows[i]["min_optimum_qty"].ToString());
                double max_optimum_qty = GMod.ConvertToDouble(dt.Rows[i]["max_optimum_qty"].ToString());
                string data_created = GMod.ConvertToDateTimeString(dt.Rows[i]["data_created"].ToString());
                int data_creator = GMod.ConvertToInt(dt.Rows[i]["data_creator"].ToString());

                strQuery = "INSERT INTO product_loadplace ( ocode, pcode, scode, loadplace, min_optimum_qty, max_optimum_qty, data_created, data_creator  ";
                strQuery += " ) VALUES (";

                GVar.Db.InsertAppendN(sbQry, ocode);
                GVar.Db.InsertAppendN(sbQry, pcode);
                GVar.Db.InsertAppendN(sbQry, scode);
                GVar.Db.InsertAppendA(sbQry, loadplace);
                GVar.Db.InsertAppendN(sbQry, min_optimum_qty);
                GVar.Db.InsertAppendN(sbQry, max_optimum_qty);
                GVar.Db.InsertAppendA(sbQry, data_created);
                GVar.Db.InsertAppendN(sbQry, data_creator);

                sbQry.Append(")");

                strQuery += sbQry.ToString();
				dbsc.ExecuteNonQuery(strQuery);
            }
            AddLog(" > " + string.Format(Properties.Resources.Str04652, dt.Rows.Count.ToString()));

            AddLog("");

            // special_dc
            sb.Remove(0, sb.Length);
            // Special discounts are filtered only by the product category, not by customer or date
            // range. Expired entries are copied as well.
            sb.AppendLine(" SELECT s.nidx, s.pcode, s.biztype, s.ccode, s.dc, s.start_date, s.end_date, s.remarks, s.data_created, s.data_creator, s.data_updated, s.data_updater ");
            // As with stock_current and the other product-linked tables, this join narrows only by
            // category and does not test m.hidden, so entries for hidden products are still
            // copied.
            sb.AppendLine(" FROM special_dc AS s");
            if (pcls.Length > 0)
            {
                sb.AppendLine(" INNER JOIN product_m AS m");
                sb.AppendLine(" ON ( s.pcode = m.code");
                sb.AppendLine(" AND m.prod_cate_code in (" + pcls + ") )");
            }

            dt = GVar.Db.GetDataTable(sb.ToString(), true, false);
            if (dt == null)
            {
                dbsc.CloseDB();
                return;
            }
            // This reuses the same log heading string as the category discount table.
            AddLog(Properties.Resources.Str04674);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                strQuery = string.Empty;
                sbQry.Remove(0, sbQry.Length);

                int nidx = GMod.ConvertToInt(dt.Rows[i]["nidx"].ToString());
                int pcode = GMod.ConvertToInt(dt.Rows[i]["pcode"].ToString());
                int biztype = GMod.ConvertToInt(dt.Rows[i]["biztype"].ToString());
                int ccode = GMod.ConvertToInt(dt.Rows[i]["ccode"].ToString());
                double dc = GMod.ConvertToDouble(dt.Rows[i]["dc"].ToString());
                // start_date and end_date go through the same date conversion as the audit columns
                // and are written as quoted text.
                string start_date = GMod.ConvertToDateTimeString(dt.Rows[i]["start_date"].ToString());
                string end_date = GMod.ConvertToDateTimeString(dt.Rows[i]["end_date"].ToString());
                string remarks = dt.Rows[i]["remarks"].ToString();
                string data_created = GMod.ConvertToDateTimeString(dt.Rows[i]["data_created"].ToString());
                int data_creator = GMod.ConvertToInt(dt.Rows[i]["data_creator"].ToString());
                string data_updated = GMod.ConvertToDateTimeString(dt.Rows[i]["data_updated"].ToString());
                int data_updater = GMod.ConvertToInt(dt.Rows[i]["data_updater"].ToString());

                strQuery = "INSERT INTO special_dc ( nidx, pcode, biztype, ccode, dc, start_date, end_date, remarks, data_created, data_creator, data_updated, data_updater ";
                strQuery += " ) VALUES (";

                GVar.Db.InsertAppendN(sbQry, nidx);
                GVar.Db.InsertAppendN(sbQry, pcode);
                GVar.Db.InsertAppendN(sbQry, biztype);
                GVar.Db.InsertAppendN(sbQry, ccode);
                GVar.Db.InsertAppendN(sbQry, dc);
                GVar.Db.InsertAppendA(sbQry, start_date);
                GVar.Db.InsertAppendA(sbQry, end_date);
                GVar.Db.InsertAppendA(sbQry, remarks);
                GVar.Db.InsertAppendA(sbQry, data_created);
                GVar.Db.InsertAppendN(sbQry, data_creator);
                GVar.Db.InsertAppendA(sbQry, data_updated);
                GVar.Db.InsertAppendN(sbQry, data_updater);

                sbQry.Append(")");

                strQuery += sbQry.ToString();
				dbsc.ExecuteNonQuery(strQuery);
            }
            AddLog(" > " + string.Format(Properties.Resources.Str04652, dt.Rows.Count.ToString()));

            AddLog("");

            // special_price
            sb.Remove(0, sb.Length);
            // Only special prices whose customer is visible are copied. The customer join applies
            // whether or not a category filter is set.
            sb.AppendLine(" SELECT s.nidx, s.pcode,  s.ccode, s.biztype, s.price, s.start_date, s.end_date, s.remarks, s.data_created, s.data_creator, s.data_updated, s.data_updater ");
            sb.AppendLine(" FROM ");
            // The parentheses group the customer join, so that the optional product join can be
            // added after it.
            sb.AppendLine(" (special_price AS s");
            // This join drops prices whose customer is hidden or missing from customers. It does
            // not apply the office or salesperson filters used for the customer copy, so prices
            // for customers absent on the device can still be copied.
            sb.AppendLine(" INNER JOIN customers AS c ON ( s.ccode = c.code AND c.hidden = 0)) ");
            if (pcls.Length > 0)
            {
                // With a filter, the product join is appended after the parenthesised customer
                // join, giving (s JOIN c) JOIN m. The select list reads only through s, so the
                // joins add no columns.
                sb.AppendLine(" INNER JOIN product_m AS m");
                sb.AppendLine(" ON ( s.pcode = m.code");
                sb.AppendLine(" AND m.prod_cate_code in (" + pcls + ") )");
            }

            dt = GVar.Db.GetDataTable(sb.ToString(), true, false);
            if (dt == null)
            {
                dbsc.CloseDB();
                return;
            }
            // This reuses the same log heading string as the category discount table.
            AddLog(Properties.Resources.Str04674);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                strQuery = string.Empty;
                sbQry.Remove(0, sbQry.Length);

                int nidx = GMod.ConvertToInt(dt.Rows[i]["nidx"].ToString());
                int pcode = GMod.ConvertToInt(dt.Rows[i]["pcode"].ToString());
                int ccode = GMod.ConvertToInt(dt.Rows[i]["ccode"].ToString());
                int biztype = GMod.ConvertToInt(dt.Rows[i]["biztype"].ToString());
                double price = GMod.ConvertToDouble(dt.Rows[i]["price"].ToString());
                string start_date = GMod.ConvertToDateTimeString(dt.Rows[i]["start_date"].ToString());
                string end_date = GMod.ConvertToDateTimeString(dt.Rows[i]["end_date"].ToString());
                string remarks = dt.Rows[i]["remarks"].ToString();
              
                // The audit columns are selected on the server but not written for special prices.
                strQuery = "INSERT INTO special_price ( nidx, pcode,  ccode, biztype, price, start_date, end_date, remarks ";
                strQuery += " ) VALUES (";

                // Eight values go into eight columns. The audit values are not read in this loop,
                // so nothing is appended for them.
                GVar.Db.InsertAppendN(sbQry, nidx);
                GVar.Db.InsertAppendN(sbQry, pcode);
                GVar.Db.InsertAppendN(sbQry, ccode);
                GVar.Db.InsertAppendN(sbQry, biztype);
                GVar.Db.InsertAppendN(sbQry, price);
                GVar.Db.InsertAppendA(sbQry, start_date);
                GVar.Db.InsertAppendA(sbQry, end_date);
                GVar.Db.InsertAppendA(sbQry, remarks);
                
                sbQry.Append(")");

                strQuery += sbQry.ToString();
				dbsc.ExecuteNonQuery(strQuery);
            }
            AddLog(" > " + string.Format(Properties.Resources.Str04652, dt.Rows.Count.ToString()));

            AddLog("");


            // code_dictionary
            sb.Remove(0, sb.Length);
            // The code dictionary is copied whole. Both the category and the code are numeric.
            sb.AppendLine(" SELECT cate_code, code, name, remarks ");
            sb.AppendLine(" FROM code_dictionary ");

            dt = GVar.Db.GetDataTable(sb.ToString(), true, false);
            if (dt == null)
            {
                dbsc.CloseDB();
                return;
            }
            AddLog(Properties.Resources.Str04678);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                strQuery = string.Empty;
                sbQry.Remove(0, sbQry.Length);

                int cate_code = GMod.ConvertToInt(dt.Rows[i]["cate_code"].ToString());
                int code = GMod.ConvertToInt(dt.Rows[i]["code"].ToString());
                string name = dt.Rows[i]["name"].ToString();
                string remarks = dt.Rows[i]["remarks"].ToString();

                strQuery = "INSERT INTO code_dictionary ( cate_code, code, name, remarks ";
                strQuery += " ) VALUES (";

                GVar.Db.InsertAppendN(sbQry, cate_code);
                GVar.Db.InsertAppendN(sbQry, code);
                GVar.Db.InsertAppendA(sbQry, name);
                GVar.Db.InsertAppendA(sbQry, remarks);

                sbQry.Append(")");

                strQuery += sbQry.ToString();
                dbsc.ExecuteNonQuery(strQuery);
            }
            AddLog(" > " + string.Format(Properties.Resources.Str04652, dt.Rows.Count.ToString()));

            AddLog("");


            // multi_price
            sb.Remove(0, sb.Length);
            // Multi-level prices are copied for every office, and are optionally limited to the
            // chosen categories.
            sb.AppendLine(" SELECT s.nidx, s.ocode, s.biztype, s.pcode, s.seq, s.price, s.price_type, s.remarks, s.data_created, s.data_creator, s.data_updated, s.data_updater ");
            sb.AppendLine(" FROM multi_price AS s");
            if (pcls.Length > 0)
            {
                sb.AppendLine(" INNER JOIN product_m AS m");
                sb.AppendLine(" ON ( s.pcode = m.code");
                sb.AppendLine(" AND m.prod_cate_code in (" + pcls + ") )");
            }

            dt = GVar.Db.GetDataTable(sb.ToString(), true, false);
            if (dt == null)
            {
                dbsc.CloseDB();
                return;
            }
            AddLog(Properties.Resources.Str04680);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                strQuery = string.Empty;
                sbQry.Remove(0, sbQry.Length);

                int nidx = GMod.ConvertToInt(dt.Rows[i]["nidx"].ToString());
                int ocode = GMod.ConvertToInt(dt.Rows[i]["ocode"].ToString());
                int biztype = GMod.ConvertToInt(dt.Rows[i]["biztype"].ToString());
                int pcode = GMod.ConvertToInt(dt.Rows[i]["pcode"].ToString());
                // price is the only double in this row, while seq and price_type are ints; all
                // three are appended with InsertAppendN.
                int seq = GMod.ConvertToInt(dt.Rows[i]["seq"].ToString());
                double price = GMod.ConvertToDouble(dt.Rows[i]["price"].ToString());
                int price_type = GMod.ConvertToInt(dt.Rows[i]["price_type"].ToString());
                string remarks = dt.Rows[i]["remarks"].ToString();
                string data_created = GMod.ConvertToDateTimeString(dt.Rows[i]["data_created"].ToString());
                int data_creator = GMod.ConvertToInt(dt.Rows[i]["data_creator"].ToString());
                string data_updated = GMod.ConvertToDateTimeString(dt.Rows[i]["data_updated"].ToString());
                int data_updater = GMod.ConvertToInt(dt.Rows[i]["data_updater"].ToString());

                strQuery = "INSERT INTO multi_price ( nidx, ocode, biztype, pcode, seq, price, price_type, remarks, data_created, data_creator, data_updated, data_updater ";
                strQuery += " ) VALUES (";

                GVar.Db.InsertAppendN(sbQry, nidx);
                GVar.Db.InsertAppendN(sbQry, ocode);
                GVar.Db.InsertAppendN(sbQry, biztype);
                GVar.Db.InsertAppendN(sbQry, pcode);
                GVar.Db.InsertAppendN(sbQry, seq);
                GVar.Db.InsertAppendN(sbQry, price);
                GVar.Db.InsertAppendN(sbQry, price_type);
                GVar.Db.InsertAppendA(sbQry, remarks);
                GVar.Db.InsertAppendA(sbQry, data_created);
                GVar.Db.InsertAppendN(sbQry, data_creator);
                GVar.Db.InsertAppendA(sbQry, data_updated);
                GVar.Db.InsertAppendN(sbQry, data_updater);

                sbQry.Append(")");

                strQuery += sbQry.ToString();
                dbsc.ExecuteNonQuery(strQuery);
            }
            AddLog(" > " + string.Format(Properties.Resources.Str04652, dt.Rows.Count.ToString()));

            AddLog("");


            // event_price
            sb.Remove(0, sb.Length);
            // DISTINCT keeps each event to a single row. With the product or customer joins
            // active, an event with several qualifying products or customers is still returned,
            // and inserted, only once.
            sb.AppendLine(" SELECT DISTINCT s.nidx, s.ocode, s.name, s.start_date, s.end_date, s.e_base_price, s.e_type, s.e_price, s.remarks, s.hidden, s.data_created, s.data_creator, s.data_updated, s.data_updater ");
            // The optional joins below refer to the alias s, and the select list reads every
            // column through it, so the joined tables add no columns.
            sb.AppendLine(" FROM event_price AS s");
            // The category join and the salesperson join are independent, so the query takes one
            // of four shapes: neither, category only, salesperson only, or both.
            if (pcls.Length > 0)
            {
                // With a category filter, only events that include at least one product in the
                // chosen categories are copied.
                sb.AppendLine(" INNER JOIN event_x_product AS ep ON ( s.nidx = ep.nidx )");
                sb.AppendLine(" INNER JOIN product_m AS m ON ( ep.pcode = m.code  ");
                sb.AppendLine(" AND m.prod_cate_code in (" + pcls + ") )");
            }
            // The salesperson restriction here depends only on the charge option, without the
            // "send all" check used for the customer query.
            if (optCusSendCharge.IsChecked == true)
            {
                // Joining event_x_customer and customers keeps only events linked to at least one
                // customer of the login user. An event with no customer link is not copied while
                // this option is on.
                sb.AppendLine(" INNER JOIN event_x_customer AS ec ON ( s.nidx = ec.nidx )");
                sb.AppendLine(" INNER JOIN customers AS c ON ( ec.ccode = c.code  ");
                // The user code is spliced directly into the SQL text.
                sb.AppendLine(" AND c.charge_code = " + GVar.LoginUser.UserCode + " ) ");
            }

            // With both joins active, an event is copied only when it has a product in the chosen
            // categories and also a customer of the login user.
            dt = GVar.Db.GetDataTable(sb.ToString(), true, false);
            if (dt == null)
            {
                dbsc.CloseDB();
                return;
            }
            AddLog(Properties.Resources.Str04679);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                strQuery = string.Empty;
                sbQry.Remove(0, sbQry.Length);

                int nidx = GMod.ConvertToInt(dt.Rows[i]["nidx"].ToString());
                int ocode = GMod.ConvertToInt(dt.Rows[i]["ocode"].ToString());
                string name = dt.Rows[i]["name"].ToString();
                string start_date = GMod.ConvertToDateTimeString(dt.Rows[i]["start_date"].ToString());
                string end_date = GMod.ConvertToDateTimeString(dt.Rows[i]["end_date"].ToString());
                // The base price selector is read as an int, while e_price is read as a double.
                int e_base_price = GMod.ConvertToInt(dt.Rows[i]["e_base_price"].ToString());
                int e_type = GMod.ConvertToInt(dt.Rows[i]["e_type"].ToString());
                double e_price = GMod.ConvertToDouble(dt.Rows[i]["e_price"].ToString());
                string remarks = dt.Rows[i]["remarks"].ToString();
                // Events are not filtered on hidden, so hidden events are copied with their stored
                // hidden value.
                int hidden = GMod.ConvertToInt(dt.Rows[i]["hidden"].ToString());
                string data_created = GMod.ConvertToDateTimeString(dt.Rows[i]["data_created"].ToString());
                int data_creator = GMod.ConvertToInt(dt.Rows[i]["data_creator"].ToString());
                string data_updated = GMod.ConvertToDateTimeString(dt.Rows[i]["data_updated"].ToString());
                int data_updater = GMod.ConvertToInt(dt.Rows[i]["data_updater"].ToString());
                
                // The insert writes the fourteen selected columns in SELECT order, so the reads,
                // the column list and the appends share a single sequence.
                strQuery = "INSERT INTO event_price ( nidx, ocode, name, start_date, end_date, e_base_price, e_type, e_price, remarks, hidden, data_created, data_creator, data_updated, data_updater ";
                strQuery += " ) VALUES (";

                GVar.Db.InsertAppendN(sbQry, nidx);
                GVar.Db.InsertAppendN(sbQry, ocode);
                GVar.Db.InsertAppendA(sbQry, name);
                GVar.Db.InsertAppendA(sbQry, start_date);
                GVar.Db.InsertAppendA(sbQry, end_date);
                GVar.Db.InsertAppendN(sbQry, e_base_price);
                GVar.Db.InsertAppendN(sbQry, e_type);
                GVar.Db.InsertAppendN(sbQry, e_price);
                GVar.Db.InsertAppendA(sbQry, remarks);
                GVar.Db.InsertAppendN(sbQry, hidden);
                GVar.Db.InsertAppendA(sbQry, data_created);
                GVar.Db.InsertAppendN(sbQry, data_creator);
                GVar.Db.InsertAppendA(sbQry, data_updated);
                GVar.Db.InsertAppendN(sbQry, data_updater);
                
                sbQry.Append(")");

                strQuery += sbQry.ToString();
                dbsc.ExecuteNonQuery(strQuery);
            }
            AddLog(" > " + string.Format(Properties.Resources.Str04652, dt.Rows.Count.ToString()));

            AddLog("");
            

            // event_x_customer
            sb.Remove(0, sb.Length);
            sb.AppendLine(" SELECT s.nidx, s.ccode, s.data_created, s.data_creator ");
            sb.AppendLine(" FROM event_x_customer AS s");
            // Event-customer links are limited to the login user's customers under the same
            // condition as the events above.
            if (optCusSendCharge.IsChecked == true)
            {
                // With the option on, this join also drops links whose customer has no customers
                // row. With it off, every link of every event is copied, including links to events
                // that the event query left out.
                sb.AppendLine(" INNER JOIN customers AS c ON ( s.ccode = c.code  ");
                sb.AppendLine(" AND c.charge_code = " + GVar.LoginUser.UserCode + " ) ");
            }
            dt = GVar.Db.GetDataTable(sb.ToString(), true, false);
            if (dt == null)
            {
                dbsc.CloseDB();
                return;
            }
            AddLog(Properties.Resources.Str04681);


            for (int i = 0; i < dt.Rows.Count; i++)
            {
                strQuery = string.Empty;
                sbQry.Remove(0, sbQry.Length);

                int nidx = GMod.ConvertToInt(dt.Rows[i]["nidx"].ToString());
                int ccode = GMod.ConvertToInt(dt.Rows[i]["ccode"].ToString());
                string data_created = GMod.ConvertToDateTimeString(dt.Rows[i]["data_created"].ToString());
                int data_creator = GMod.ConvertToInt(dt.Rows[i]["data_creator"].ToString());

                strQuery = "INSERT INTO event_x_customer ( nidx, ccode, data_created, data_creator ";
                strQuery += " ) VALUES (";

                GVar.Db.InsertAppendN(sbQry, nidx);
                GVar.Db.InsertAppendN(sbQry, ccode);
                GVar.Db.InsertAppendA(sbQry, data_created);
                GVar.Db.InsertAppendN(sbQry, data_creator);

                sbQry.Append(")");

                strQuery += sbQry.ToString();
                dbsc.ExecuteNonQuery(strQuery);
            }
            AddLog(" > " + string.Format(Properties.Resources.Str04652, dt.Rows.Count.ToString()));

            AddLog("");


            // event_x_product
            sb.Remove(0, sb.Length);
            // Event-product links are limited by category only.
            sb.AppendLine(" SELECT s.nidx, s.pcode, s.price, s.data_created, s.data_creator, s.data_updated, s.data_updater ");
            sb.AppendLine(" FROM event_x_product AS s");
            // event_x_product is not narrowed by the salesperson join, so the links of events that
            // the event query dropped under optCusSendCharge are still copied.
            if (pcls.Length > 0)
            {
                sb.AppendLine(" INNER JOIN product_m AS m ON ( s.pcode = m.code  ");
                sb.AppendLine(" AND m.prod_cate_code in (" + pcls + ") )");
            }

            dt = GVar.Db.GetDataTable(sb.ToString(), true, false);
            if (dt == null)
            {
                dbsc.CloseDB();
                return;
            }
            AddLog(Properties.Resources.Str04683);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                strQuery = string.Empty;
                sbQry.Remove(0, sbQry.Length);

                int nidx = GMod.ConvertToInt(dt.Rows[i]["nidx"].ToString());
                int pcode = GMod.ConvertToInt(dt.Rows[i]["pcode"].ToString());
                // price belongs to each link row and is read as a double, separately from the
                // event's own e_price.
                double price = GMod.ConvertToDouble(dt.Rows[i]["price"].ToString());
                string data_created = GMod.ConvertToDateTimeString(dt.Rows[i]["data_created"].ToString());
                int data_creator = GMod.ConvertToInt(dt.Rows[i]["data_creator"].ToString());
                string data_updated = GMod.ConvertToDateTimeString(dt.Rows[i]["data_updated"].ToString());
                int data_updater = GMod.ConvertToInt(dt.Rows[i]["data_updater"].ToString());

                strQuery = "INSERT INTO event_x_product ( nidx, pcode, price, data_created, data_creator, data_updated, data_updater ";
                strQuery += " ) VALUES (";

                GVar.Db.InsertAppendN(sbQry, nidx);
                GVar.Db.InsertAppendN(sbQry, pcode);
                GVar.Db.InsertAppendN(sbQry, price);
                GVar.Db.InsertAppendA(sbQry, data_created);
                GVar.Db.InsertAppendN(sbQry, data_creator);
                GVar.Db.InsertAppendA(sbQry, data_updated);
                GVar.Db.InsertAppendN(sbQry, data_updater);

                sbQry.Append(")");

                strQuery += sbQry.ToString();
                dbsc.ExecuteNonQuery(strQuery);
            }
            AddLog(" > " + string.Format(Properties.Resources.Str04652, dt.Rows.Count.ToString()));

            AddLog("");

            
            // user_config
            sb.Remove(0, sb.Length);
            // The user settings of every user are copied, not only those of the login user.
            sb.AppendLine(" SELECT user_code, menu_name, config_key, config_val");
            sb.AppendLine(" FROM user_config ");

            dt = GVar.Db.GetDataTable(sb.ToString(), true, false);
            if (dt == null)
            {
                dbsc.CloseDB();
                return;
            }
            AddLog(Properties.Resources.Str04682);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                strQuery = string.Empty;
                sbQry.Remove(0, sbQry.Length);

                // user_code is numeric, while menu_name, config_key and config_val are all text,
                // so every setting value arrives as text whatever it holds.
                int user_code = GMod.ConvertToInt(dt.Rows[i]["user_code"].ToString());
                string menu_name = dt.Rows[i]["menu_name"].ToString();
                string config_key = dt.Rows[i]["config_key"].ToString();
                string config_val = dt.Rows[i]["config_val"].ToString();

                strQuery = "INSERT INTO user_config ( user_code, menu_name, config_key, config_val ";
                strQuery += " ) VALUES (";

                GVar.Db.InsertAppendN(sbQry, user_code);
                GVar.Db.InsertAppendA(sbQry, menu_name);
                GVar.Db.InsertAppendA(sbQry, config_key);
                GVar.Db.InsertAppendA(sbQry, config_val);

                sbQry.Append(")");

                strQuery += sbQry.ToString();
                dbsc.ExecuteNonQuery(strQuery);
            }
            AddLog(" > " + string.Format(Properties.Resources.Str04652, dt.Rows.Count.ToString()));

            AddLog("");


            // 신용카드정보
            sb.Remove(0, sb.Length);
            // The card rows are copied for every office, without a hidden filter.
            sb.AppendLine(" SELECT nidx, ocode, biztype, name, cardnumber, fee, setday, hidden, remarks, data_created, data_creator, data_updated, data_updater");
            sb.AppendLine(" FROM credit_card ");
            dt = GVar.Db.GetDataTable(sb.ToString(), true, false);
            if (dt == null)
            {
                dbsc.CloseDB();
                return;
            }
            AddLog(Properties.Resources.Str04685);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                strQuery = string.Empty;
                sbQry.Remove(0, sbQry.Length);

                int nidx = GMod.ConvertToInt(dt.Rows[i]["nidx"].ToString());
                int ocode = GMod.ConvertToInt(dt.Rows[i]["ocode"].ToString());
                int biztype = GMod.ConvertToInt(dt.Rows[i]["biztype"].ToString());
                string name = dt.Rows[i]["name"].ToString();
                // cardnumber is kept as text and quoted, so it is written exactly in its stored
                // text form.
                string cardnumber = dt.Rows[i]["cardnumber"].ToString();
                // fee is read as a double and setday as an int, and both are appended as numbers.
                double fee = GMod.ConvertToDouble(dt.Rows[i]["fee"].ToString());
                int setday = GMod.ConvertToInt(dt.Rows[i]["setday"].ToString());
                int hidden = GMod.ConvertToInt(dt.Rows[i]["hidden"].ToString());
                string remarks = dt.Rows[i]["remarks"].ToString();
                string data_created = GMod.ConvertToDateTimeString(dt.Rows[i]["data_created"].ToString());
                int data_creator = GMod.ConvertToInt(dt.Rows[i]["data_creator"].ToString());
                string data_updated = GMod.ConvertToDateTimeString(dt.Rows[i]["data_updated"].ToString());
                int data_updater = GMod.ConvertToInt(dt.Rows[i]["data_updater"].ToString());

                strQuery = "INSERT INTO credit_card ( nidx, ocode, biztype, name, cardnumber, fee, setday, hidden, remarks, data_created, data_creator, data_updated, data_updater ";
                strQuery += " ) VALUES (";

                GVar.Db.InsertAppendN(sbQry, nidx);
                GVar.Db.InsertAppendN(sbQry, ocode);
                GVar.Db.InsertAppendN(sbQry, biztype);
                GVar.Db.InsertAppendA(sbQry, name);
                GVar.Db.InsertAppendA(sbQry, cardnumber);
                GVar.Db.InsertAppendN(sbQry, fee);
                GVar.Db.InsertAppendN(sbQry, setday);
                GVar.Db.InsertAppendN(sbQry, hidden);
                GVar.Db.InsertAppendA(sbQry, remarks);
                GVar.Db.InsertAppendA(sbQry, data_created);
                GVar.Db.InsertAppendN(sbQry, data_creator);
                GVar.Db.InsertAppendA(sbQry, data_updated);
                GVar.Db.InsertAppendN(sbQry, data_updater);
                
                sbQry.Append(")");

                strQuery += sbQry.ToString();
                dbsc.ExecuteNonQuery(strQuery);
            }
            AddLog(" > " + string.Format(Properties.Resources.Str04652, dt.Rows.Count.ToString()));

            AddLog("");

            // 통장정보
            sb.Remove(0, sb.Length);
            // The bank account rows are copied for every office, without a hidden filter.
            sb.AppendLine(" SELECT nidx, ocode, bankcode, name, acntnumber, accountholder, hidden, remarks, data_created, data_creator, data_updated, data_updater");
            sb.AppendLine(" FROM bankbook ");

            dt = GVar.Db.GetDataTable(sb.ToString(), true, false);
            if (dt == null)
            {
                dbsc.CloseDB();
                return;
            }
            AddLog(Properties.Resources.Str04684);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                strQuery = string.Empty;
                sbQry.Remove(0, sbQry.Length);

                int nidx = GMod.ConvertToInt(dt.Rows[i]["nidx"].ToString());
                int ocode = GMod.ConvertToInt(dt.Rows[i]["ocode"].ToString());
                // bankcode is text here, unlike most codes in this method, and is written with
                // InsertAppendA to match. acntnumber and accountholder are quoted text as well.
                string bankcode = dt.Rows[i]["bankcode"].ToString();
                string name = dt.Rows[i]["name"].ToString();
                string acntnumber = dt.Rows[i]["acntnumber"].ToString();
                string accountholder = dt.Rows[i]["accountholder"].ToString();
                int hidden = GMod.ConvertToInt(dt.Rows[i]["hidden"].ToString());
                string remarks = dt.Rows[i]["remarks"].ToString();
                string data_created = GMod.ConvertToDateTimeString(dt.Rows[i]["data_created"].ToString());
                int data_creator = GMod.ConvertToInt(dt.Rows[i]["data_creator"].ToString());
                string data_updated = GMod.ConvertToDateTimeString(dt.Rows[i]["data_updated"].ToString());
                int data_updater = GMod.ConvertToInt(dt.Rows[i]["data_updater"].ToString());


                strQuery = "INSERT INTO bankbook ( nidx, ocode, bankcode, name, acntnumber, accountholder, hidden, remarks, data_created, data_creator, data_updated, data_updater";
                strQuery += " ) VALUES (";

                GVar.Db.InsertAppendN(sbQry, nidx);
                GVar.Db.InsertAppendN(sbQry, ocode);
                GVar.Db.InsertAppendA(sbQry, bankcode);
                GVar.Db.InsertAppendA(sbQry, name);
                GVar.Db.InsertAppendA(sbQry, acntnumber);
                GVar.Db.InsertAppendA(sbQry, accountholder);
                GVar.Db.InsertAppendN(sbQry, hidden);
                GVar.Db.InsertAppendA(sbQry, remarks);
                GVar.Db.InsertAppendA(sbQry, data_created);
                GVar.Db.InsertAppendN(sbQry, data_creator);
                GVar.Db.InsertAppendA(sbQry, data_updated);
                GVar.Db.InsertAppendN(sbQry, data_updater);

                sbQry.Append(")");

                strQuery += sbQry.ToString();
                dbsc.ExecuteNonQuery(strQuery);
            }
            AddLog(" > " + string.Format(Properties.Resources.Str04652, dt.Rows.Count.ToString()));

            AddLog("");

            //stock_begin
            sb.Remove(0, sb.Length);
            // Opening stock is copied whole, for every period, product and warehouse. yyyymm is
            // stored as a number.
            sb.AppendLine(" SELECT nidx, yyyymm, pcode, ocode, scode, qty, price, remarks, data_created, data_creator, data_updated, data_updater");
            sb.AppendLine(" FROM stock_begin ");

            dt = GVar.Db.GetDataTable(sb.ToString(), true, false);
            if (dt == null)
            {
                dbsc.CloseDB();
                return;
            }
            AddLog(Properties.Resources.Str04686);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                strQuery = string.Empty;
                sbQry.Remove(0, sbQry.Length);

                int nidx = GMod.ConvertToInt(dt.Rows[i]["nidx"].ToString());
                // yyyymm goes through ConvertToInt and is written with InsertAppendN, so the
                // device column receives a number rather than text.
                int yyyymm = GMod.ConvertToInt(dt.Rows[i]["yyyymm"].ToString());
                int pcode = GMod.ConvertToInt(dt.Rows[i]["pcode"].ToString());
                int ocode = GMod.ConvertToInt(dt.Rows[i]["ocode"].ToString());
                int scode = GMod.ConvertToInt(dt.Rows[i]["scode"].ToString());
                // qty and price are doubles here, as qty is in stock_current.
                double qty = GMod.ConvertToDouble(dt.Rows[i]["qty"].ToString());
                double price = GMod.ConvertToDouble(dt.Rows[i]["price"].ToString());
                string remarks = dt.Rows[i]["remarks"].ToString();
                string data_created = GMod.ConvertToDateTimeString(dt.Rows[i]["data_created"].ToString());
                int data_creator = GMod.ConvertToInt(dt.Rows[i]["data_creator"].ToString());
                string data_updated = GMod.ConvertToDateTimeString(dt.Rows[i]["data_updated"].ToString());
                int data_updater = GMod.ConvertToInt(dt.Rows[i]["data_updater"].ToString());

                strQuery = "INSERT INTO stock_begin ( nidx, yyyymm, pcode, ocode, scode, qty, price, remarks, data_created, data_creator, data_updated, data_updater";
                strQuery += " ) VALUES (";

                GVar.Db.InsertAppendN(sbQry, nidx);
                GVar.Db.InsertAppendN(sbQry, yyyymm);
                GVar.Db.InsertAppendN(sbQry, pcode);
                GVar.Db.InsertAppendN(sbQry, ocode);
                GVar.Db.InsertAppendN(sbQry, scode);
                GVar.Db.InsertAppendN(sbQry, qty);
                GVar.Db.InsertAppendN(sbQry, price);
                GVar.Db.InsertAppendA(sbQry, remarks);
                GVar.Db.InsertAppendA(sbQry, data_created);
                GVar.Db.InsertAppendN(sbQry, data_creator);
                GVar.Db.InsertAppendA(sbQry, data_updated);
                GVar.Db.InsertAppendN(sbQry, data_updater);

                sbQry.Append(")");

                strQuery += sbQry.ToString();
                dbsc.ExecuteNonQuery(strQuery);
            }
            AddLog(" > " + string.Format(Properties.Resources.Str04652, dt.Rows.Count.ToString()));

            AddLog("");

            // This is the normal end. The early returns above close the database the same way, so
            // every exit releases the local file.
            dbsc.CloseDB();

        }

    }
}
