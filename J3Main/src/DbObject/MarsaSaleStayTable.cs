/*
 * Persists rows of a sale staging table through hand-built SQL; the rows carry site, order, buyer,
 * recipient, delivery and price columns. GetNewRow stamps the logged-in user as creator and
 * updater. IsValidInput applies the base rules and then per-column length limits, and InsertRow
 * and UpdateRow run it unless told validation already happened. InsertRow normalizes the date,
 * times and phone numbers before writing and then loads the generated key and timestamps back into
 * the row, while UpdateRow normalizes only the phone numbers. DeleteRow removes a single row by
 * key.
 */
using System;
using System.Data;
using System.Text;
using System.Windows;

using MjLib.DB;

using J3Main.Properties;
using System.Windows.Controls;

namespace J3Main.DbObject
{
    internal class MarsaSaleStayTable : TableBase
    {
        /// <summary>
        /// Both constants are private; CODE_FIELD is handed to the base as the key column and is
        /// also named directly in UpdateRow's WHERE clause.
        /// </summary>
        private const string TABLE_NAME = "marsa_sale_stay";
        private const string CODE_FIELD = "midx";

        public MarsaSaleStayTable(Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD, true)
        {
        }

        /// <summary>
        /// Returns false without writing when validation fails or the INSERT affects no rows. On
        /// success the row gets its generated key and timestamps and is marked unchanged.
        /// </summary>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity)
                if (!IsValidInput(SaveMode.ADDNEW, _dtRow))
                    return false;

            string sQuery;
            StringBuilder sbFieldQuery = new StringBuilder();

            // The columns here and the appends below pair by position, 44 of each, with mk_site_id
            // last in both lists after data_updater.
            sQuery = "INSERT INTO marsa_sale_stay (dealdate, input_type, inflow_type, mk_site, mk_pname, mk_opname,";
            sQuery += " mk_ordtime, mk_paytime, mk_coltime, mk_qnt, mk_total, mk_buyid, mk_buyname, mk_buytelno, mk_buyhpno,";
            sQuery += " mk_receivname, mk_receivtelno, mk_receivhpno, mk_deltype, mk_delprice, mk_delzip, mk_deladdr, mk_deladdr_m, mk_deladdr_d,";
            sQuery += " mk_delmsg, mk_delname, mk_invoice, mk_caution, mk_ordno, mk_pcode, mk_sitecode,";
            sQuery += " mk_siteordno, mk_sitepcode, mk_add, mk_opprice, mk_addprice, mk_price, mk_amount,";
            sQuery += " mk_fixdate, mk_realprodnm, data_created, data_creator, data_updater";
            sQuery += " , mk_site_id";
            sQuery += " ) VALUES (";

            // dealdate is reduced to its date part as yyyy-MM-dd, so any time of day is dropped. A
            // DBNull dealdate becomes an empty string, which Convert.ToDateTime rejects with a
            // FormatException, so this column must be filled before insert.
            m_db.InsertAppendA(sbFieldQuery, Convert.ToDateTime(_dtRow["dealdate"].ToString()).ToString("yyyy-MM-dd"));
            m_db.InsertAppendN(sbFieldQuery, _dtRow["input_type"]);
            m_db.InsertAppendN(sbFieldQuery, _dtRow["inflow_type"]);
            m_db.InsertAppendA(sbFieldQuery, _dtRow["mk_site"]);
            m_db.InsertAppendA(sbFieldQuery, _dtRow["mk_pname"]);
            m_db.InsertAppendA(sbFieldQuery, _dtRow["mk_opname"]);
            // Each of the three order times passes null when its cell is DBNull. Otherwise
            // GMod.ConvertToDateTimeString rewrites it into the yyyy-MM-dd HH:mm:ss pattern.
            m_db.InsertAppendA(sbFieldQuery, _dtRow["mk_ordtime"] == System.DBNull.Value ? null : GMod.ConvertToDateTimeString(_dtRow["mk_ordtime"].ToString(), "yyyy-MM-dd HH:mm:ss"));
            m_db.InsertAppendA(sbFieldQuery, _dtRow["mk_paytime"] == System.DBNull.Value ? null : GMod.ConvertToDateTimeString(_dtRow["mk_paytime"].ToString(), "yyyy-MM-dd HH:mm:ss"));
            m_db.InsertAppendA(sbFieldQuery, _dtRow["mk_coltime"] == System.DBNull.Value ? null : GMod.ConvertToDateTimeString(_dtRow["mk_coltime"].ToString(), "yyyy-MM-dd HH:mm:ss"));
            m_db.InsertAppendN(sbFieldQuery, _dtRow["mk_qnt"]);
            m_db.InsertAppendN(sbFieldQuery, _dtRow["mk_total"]);
            m_db.InsertAppendA(sbFieldQuery, _dtRow["mk_buyid"]);
            m_db.InsertAppendA(sbFieldQuery, _dtRow["mk_buyname"]);
            // Phone numbers go through GMod.FixPhoneNumber; a DBNull cell reaches it as an empty
            // string, because DBNull.ToString returns one.
            m_db.InsertAppendA(sbFieldQuery, GMod.FixPhoneNumber(_dtRow["mk_buytelno"].ToString()));
            m_db.InsertAppendA(sbFieldQuery, GMod.FixPhoneNumber(_dtRow["mk_buyhpno"].ToString()));
            m_db.InsertAppendA(sbFieldQuery, _dtRow["mk_receivname"]);
            m_db.InsertAppendA(sbFieldQuery, GMod.FixPhoneNumber(_dtRow["mk_receivtelno"].ToString()));
            m_db.InsertAppendA(sbFieldQuery, GMod.FixPhoneNumber(_dtRow["mk_receivhpno"].ToString()));
            m_db.InsertAppendA(sbFieldQuery, _dtRow["mk_deltype"]);
            m_db.InsertAppendN(sbFieldQuery, _dtRow["mk_delprice"]);
            m_db.InsertAppendA(sbFieldQuery, _dtRow["mk_delzip"]);
            m_db.InsertAppendA(sbFieldQuery, _dtRow["mk_deladdr"]);
            m_db.InsertAppendA(sbFieldQuery, _dtRow["mk_deladdr_m"]);
            m_db.InsertAppendA(sbFieldQuery, _dtRow["mk_deladdr_d"]);
            m_db.InsertAppendA(sbFieldQuery, _dtRow["mk_delmsg"]);
            m_db.InsertAppendA(sbFieldQuery, _dtRow["mk_delname"]);
            m_db.InsertAppendA(sbFieldQuery, _dtRow["mk_invoice"]);
            m_db.InsertAppendA(sbFieldQuery, _dtRow["mk_caution"]);
            m_db.InsertAppendA(sbFieldQuery, _dtRow["mk_ordno"]);
            m_db.InsertAppendA(sbFieldQuery, _dtRow["mk_pcode"]);
            m_db.InsertAppendA(sbFieldQuery, _dtRow["mk_sitecode"]);
            m_db.InsertAppendA(sbFieldQuery, _dtRow["mk_siteordno"]);
            m_db.InsertAppendA(sbFieldQuery, _dtRow["mk_sitepcode"]);
            m_db.InsertAppendA(sbFieldQuery, _dtRow["mk_add"]);
            m_db.InsertAppendN(sbFieldQuery, _dtRow["mk_opprice"]);
            m_db.InsertAppendN(sbFieldQuery, _dtRow["mk_addprice"]);
            m_db.InsertAppendN(sbFieldQuery, _dtRow["mk_price"]);
            m_db.InsertAppendN(sbFieldQuery, _dtRow["mk_amount"]);
            m_db.InsertAppendA(sbFieldQuery, _dtRow["mk_fixdate"]);
            m_db.InsertAppendA(sbFieldQuery, _dtRow["mk_realprodnm"]);
            // data_created takes the NOW() expression, while data_creator and data_updater come
            // from the row, where GetNewRow normally stamps them.
            m_db.InsertAppendN(sbFieldQuery, "NOW()");
            m_db.InsertAppendN(sbFieldQuery, _dtRow["data_creator"]);
            m_db.InsertAppendN(sbFieldQuery, _dtRow["data_updater"]);
            m_db.InsertAppendA(sbFieldQuery, _dtRow["mk_site_id"]);

            sbFieldQuery.Append(")");

            sQuery += sbFieldQuery.ToString();

            if (m_db.ExecuteNonQuery(sQuery) <= 0)
                return false;

            // The generated key is read right after the insert and written into the row, which
            // UpdateRow and DeleteRow later need.
            int lasty_insert_id = m_db.GetLastInsertID();

            _dtRow[KeyField] = lasty_insert_id;

            // A single client timestamp fills both columns, so the two are equal in memory.
            DateTime dtCurrnet = DateTime.Now;
            _dtRow["data_created"] = dtCurrnet;
            _dtRow["data_updated"] = dtCurrnet;

            _dtRow.AcceptChanges();

            return true;
        }

        /// <summary>
        /// Writes every column back for the row whose key matches. This includes data_created,
        /// data_creator and data_updated exactly as they stand in the row, rather than NOW().
        /// Unlike InsertRow, dealdate and the three order times pass through without reformatting,
        /// while the phone numbers are still normalized. Returns false on failed validation or when
        /// no row matched; on success the row is not marked unchanged and no timestamp is refreshed
        /// in memory.
        /// </summary>
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity)
                if (!IsValidInput(SaveMode.EDIT, _dtRow))
                    return false;

            string sQuery;
            StringBuilder sbUpdateQuery = new StringBuilder();

            sQuery = "UPDATE marsa_sale_stay SET ";

            m_db.UpdateAppendA(sbUpdateQuery, _dtRow, "dealdate");
            m_db.UpdateAppendN(sbUpdateQuery, _dtRow, "input_type");
            m_db.UpdateAppendN(sbUpdateQuery, _dtRow, "inflow_type");
            m_db.UpdateAppendA(sbUpdateQuery, _dtRow, "mk_site");
            m_db.UpdateAppendA(sbUpdateQuery, _dtRow, "mk_pname");
            m_db.UpdateAppendA(sbUpdateQuery, _dtRow, "mk_opname");
            m_db.UpdateAppendA(sbUpdateQuery, _dtRow, "mk_ordtime");
            m_db.UpdateAppendA(sbUpdateQuery, _dtRow, "mk_paytime");
            m_db.UpdateAppendA(sbUpdateQuery, _dtRow, "mk_coltime");
            m_db.UpdateAppendN(sbUpdateQuery, _dtRow, "mk_qnt");
            m_db.UpdateAppendN(sbUpdateQuery, _dtRow, "mk_total");
            m_db.UpdateAppendA(sbUpdateQuery, _dtRow, "mk_buyid");
            m_db.UpdateAppendA(sbUpdateQuery, _dtRow, "mk_buyname");
            // The overload taking a column name and a value is used so that the normalized number,
            // not the raw cell, is written.
            m_db.UpdateAppendA(sbUpdateQuery, "mk_buytelno", GMod.FixPhoneNumber(_dtRow["mk_buytelno"].ToString()));
            m_db.UpdateAppendA(sbUpdateQuery, "mk_buyhpno", GMod.FixPhoneNumber(_dtRow["mk_buyhpno"].ToString()));
            m_db.UpdateAppendA(sbUpdateQuery, _dtRow, "mk_receivname");
            m_db.UpdateAppendA(sbUpdateQuery, "mk_receivtelno", GMod.FixPhoneNumber(_dtRow["mk_receivtelno"].ToString()));
            m_db.UpdateAppendA(sbUpdateQuery, "mk_receivhpno", GMod.FixPhoneNumber(_dtRow["mk_receivhpno"].ToString()));
            m_db.UpdateAppendA(sbUpdateQuery, _dtRow, "mk_deltype");
            m_db.UpdateAppendN(sbUpdateQuery, _dtRow, "mk_delprice");
            m_db.UpdateAppendA(sbUpdateQuery, _dtRow, "mk_delzip");
            m_db.UpdateAppendA(sbUpdateQuery, _dtRow, "mk_deladdr");
            m_db.UpdateAppendA(sbUpdateQuery, _dtRow, "mk_deladdr_m");
            m_db.UpdateAppendA(sbUpdateQuery, _dtRow, "mk_deladdr_d");
            m_db.UpdateAppendA(sbUpdateQuery, _dtRow, "mk_delmsg");
            m_db.UpdateAppendA(sbUpdateQuery, _dtRow, "mk_delname");
            m_db.UpdateAppendA(sbUpdateQuery, _dtRow, "mk_invoice");
            m_db.UpdateAppendA(sbUpdateQuery, _dtRow, "mk_caution");
            m_db.UpdateAppendA(sbUpdateQuery, _dtRow, "mk_ordno");
            m_db.UpdateAppendA(sbUpdateQuery, _dtRow, "mk_pcode");
            m_db.UpdateAppendA(sbUpdateQuery, _dtRow, "mk_sitecode");
            m_db.UpdateAppendA(sbUpdateQuery, _dtRow, "mk_siteordno");
            m_db.UpdateAppendA(sbUpdateQuery, _dtRow, "mk_sitepcode");
            m_db.UpdateAppendA(sbUpdateQuery, _dtRow, "mk_add");
            m_db.UpdateAppendN(sbUpdateQuery, _dtRow, "mk_opprice");
            m_db.UpdateAppendN(sbUpdateQuery, _dtRow, "mk_addprice");
            m_db.UpdateAppendN(sbUpdateQuery, _dtRow, "mk_price");
            m_db.UpdateAppendN(sbUpdateQuery, _dtRow, "mk_amount");
            m_db.UpdateAppendA(sbUpdateQuery, _dtRow, "mk_fixdate");
            m_db.UpdateAppendA(sbUpdateQuery, _dtRow, "mk_realprodnm");
            m_db.UpdateAppendA(sbUpdateQuery, _dtRow, "data_created");
            m_db.UpdateAppendN(sbUpdateQuery, _dtRow, "data_creator");
            m_db.UpdateAppendA(sbUpdateQuery, _dtRow, "data_updated");
            m_db.UpdateAppendN(sbUpdateQuery, _dtRow, "data_updater");
            m_db.UpdateAppendA(sbUpdateQuery, _dtRow, "mk_site_id");
            
            // CODE_FIELD supplies the column name, while KeyField indexes the row's value.
            sbUpdateQuery.AppendFormat(" WHERE {0}={1}", CODE_FIELD, _dtRow[KeyField]);

            sQuery += sbUpdateQuery.ToString();

            if (m_db.ExecuteNonQuery(sQuery) <= 0)
                return false;

            return true;
        }

        /// <summary>
        /// Deletes only the row whose key equals _code; a zero count shows the delete-failure
        /// message and returns false.
        /// </summary>
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity)
                if (!IsValidDelete(_code))
                    return false;

            if (m_db.ExecuteDeleteN(TableName, KeyField, _code) <= 0)
            {
                MessageBox.Show(Resources.MSG_DEL_FAIL);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs the base checks, then caps string columns at lengths of 100, 150 or 200, stopping
        /// at the first column that fails; each call's first argument is that column's label text.
        /// Phone columns are checked on their raw value, before FixPhoneNumber runs in InsertRow or
        /// UpdateRow. Numeric columns, dealdate, the order times and mk_fixdate have no length
        /// check here.
        /// </summary>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (!base.IsValidInput(_saveMode, _dtRow))
                return false;

            if (!IsValidCaseMaxLength("판매사이트명", "mk_site", _dtRow, 100))
                return false;

            // mk_pname and mk_opname get the wider 150 limit.
            if (!IsValidCaseMaxLength("상품명", "mk_pname", _dtRow, 150))
                return false;

            if (!IsValidCaseMaxLength("주문선택사항", "mk_opname", _dtRow, 150))
                return false;

            if (!IsValidCaseMaxLength("구매자ID", "mk_buyid", _dtRow, 100))
                return false;

            if (!IsValidCaseMaxLength("구매자명", "mk_buyname", _dtRow, 100))
                return false;

            if (!IsValidCaseMaxLength("구매자전화번호", "mk_buytelno", _dtRow, 100))
                return false;

            if (!IsValidCaseMaxLength("구매자휴대폰번호", "mk_buyhpno", _dtRow, 100))
                return false;

            if (!IsValidCaseMaxLength("수령자명", "mk_receivname", _dtRow, 100))
                return false;

            if (!IsValidCaseMaxLength("수령자전화번호", "mk_receivtelno", _dtRow, 100))
                return false;

            if (!IsValidCaseMaxLength("수령자휴대폰번호", "mk_receivhpno", _dtRow, 100))
                return false;

            if (!IsValidCaseMaxLength("배송방법", "mk_deltype", _dtRow, 100))
                return false;

            if (!IsValidCaseMaxLength("배송지우편번호", "mk_delzip", _dtRow, 100))
                return false;

            // The address, message and caution columns allow up to 200.
            if (!IsValidCaseMaxLength("배송지주소", "mk_deladdr", _dtRow, 200))
                return false;

            if (!IsValidCaseMaxLength("배송지주소(메인)", "mk_deladdr_m", _dtRow, 200))
                return false;

            if (!IsValidCaseMaxLength("배송지주소(상세)", "mk_deladdr_d", _dtRow, 200))
                return false;

            if (!IsValidCaseMaxLength("배송메세지", "mk_delmsg", _dtRow, 200))
                return false;

            if (!IsValidCaseMaxLength("배송사명", "mk_delname", _dtRow, 100))
                return false;

            if (!IsValidCaseMaxLength("송장번호", "mk_invoice", _dtRow, 100))
                return false;

            if (!IsValidCaseMaxLength("주의메세지", "mk_caution", _dtRow, 200))
                return false;

            if (!IsValidCaseMaxLength("주문고유번호", "mk_ordno", _dtRow, 100))
                return false;

            if (!IsValidCaseMaxLength("마스터상품코드", "mk_pcode", _dtRow, 100))
                return false;

            if (!IsValidCaseMaxLength("판매사이트코드", "mk_sitecode", _dtRow, 100))
                return false;

            if (!IsValidCaseMaxLength("판매사이트 주문번호", "mk_siteordno", _dtRow, 100))
                return false;

            if (!IsValidCaseMaxLength("판매사이트 상품코드", "mk_sitepcode", _dtRow, 100))
                return false;

            if (!IsValidCaseMaxLength("판매사이트 추가구매옵션", "mk_add", _dtRow, 100))
                return false;

            if (!IsValidCaseMaxLength("원상품명", "mk_realprodnm", _dtRow, 100))
                return false;

            if (!IsValidCaseMaxLength("쇼핑몰ID", "mk_site_id", _dtRow, 100))
                return false;

            return true;
        }

        public override bool IsValidDelete(string _code)
        {
            if (!base.IsValidDelete(_code))
                return false;

            return true;
        }

        /// <summary>
        /// Stamps both creator and updater with the logged-in user's code, so an InsertRow of a
        /// fresh row writes that user into both columns.
        /// </summary>
        public override DataRow GetNewRow(DataTable _dtTable)
        {
            DataRow dtRow = base.GetNewRow(_dtTable);

            dtRow["data_creator"] = GVar.LoginUser.UserCode;
            dtRow["data_updater"] = GVar.LoginUser.UserCode;

            return dtRow;
        }
    }
}
