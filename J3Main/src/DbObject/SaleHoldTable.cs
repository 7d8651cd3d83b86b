/*
 * Writes sale-hold lines into the salehold table, keyed by holdno and seq. InsertTable validates
 * every row, unless the caller has already done so, and then sends all rows as one multi-row
 * INSERT. InsertRow writes a single row, UpdateRow rewrites the non-key fields by key, and the
 * static DeleteHold removes every line of a hold number. Optional columns depend on GVar.ConfigDB
 * add-on flags and on which columns the DataTable has. The column list and the value list must be
 * extended under the same conditions and in the same order.
 */
using MjLib.DB;
using System;
using System.Data;
using System.Linq;
using System.Text;

namespace J3Main.DbObject
{
    class SaleHoldTable : TableBase
    {
        const string TABLE_NAME = "salehold";         // 보류테이블명
        const string CODE_FIELD1 = "holdno";              // 보류번호필드
        const string CODE_FIELD2 = "seq";                             // 순번필드

        public SaleHoldTable(Database _db) : base(_db, TABLE_NAME, CODE_FIELD1, true, CODE_FIELD2, true) { }

        /// <summary>
        /// The whole validation loop runs before any SQL is built, so one invalid row fails the
        /// batch with nothing written.
        /// </summary>
        public bool InsertTable(DataTable _dt, bool _isCheckedValidity = false)
        {
            foreach (DataRow row in _dt.Rows)
            {
                if (_isCheckedValidity == false && IsValidInput(SaveMode.ADDNEW, row) == false)
                {
                    return false;
                }
            }
            
            StringBuilder sb = new StringBuilder();
            string qry = string.Empty;
            string qryValues = string.Empty;
            string datetime = string.Empty;

            // The bundle columns are listed only when AddonBundleDisCount is on. The value loop
            // checks the same flag, so both lists have the same number of entries.
            if (GVar.ConfigDB.AddonBundleDisCount)
            {
                qry = string.Format("INSERT INTO {0} (holdno, seq, holddatetime, ccode, ocode, pcode, scode, qty, price, sup_amt, vat, dc, tot_amt, tax_type, data_created, data_creator, data_updater, sale_remarks, pname, bundle, bigo, bundle_midx, bundle_total, bundle_seq", TABLE_NAME);
            }
            else
            {
                qry = string.Format("INSERT INTO {0} (holdno, seq, holddatetime, ccode, ocode, pcode, scode, qty, price, sup_amt, vat, dc, tot_amt, tax_type, data_created, data_creator, data_updater, sale_remarks, pname", TABLE_NAME);
            }

            // This needs both the add-on flag and the column in the table, and the value loop
            // repeats the same check.
            if (GVar.ConfigDB.AddonHanForYu && _dt.Columns.Contains("han_eventdc_name"))
            {
                qry += ", han_eventdc_name";
            }

            // pricetype is always the last column, which matches the last value appended in the
            // loop.
            qry += ", pricetype";

            qry += " ) VALUES ";

            int iCount = 0;            
            foreach (DataRow row in _dt.Rows)
            {
                datetime = string.Empty;
                datetime = row["holddatetime"].ToString();
                // Parsed values are rewritten as yyyy-MM-dd HH:mm:ss. A value equal to
                // DateTime.MinValue is passed on as its original text.
                DateTime format = Convert.ToDateTime(datetime);
                if (format != DateTime.MinValue)
                {
                    datetime = format.ToString("yyyy-MM-dd HH:mm:ss");
                }

                // Every tuple except the first is preceded by a comma, which gives "(…),(…),(…)".
                if (iCount > 0)
                {
                    qryValues += ",";
                }
                qryValues += "(";

                // The builder is reused for each row, so it is cleared before each row's values.
                sb.Clear();
                m_db.InsertAppendA(sb, row[CODE_FIELD1]);//holdno
                m_db.InsertAppendN(sb, row[CODE_FIELD2]);//seq
                m_db.InsertAppendA(sb, datetime);
                m_db.InsertAppendN(sb, row["ccode"]);
                m_db.InsertAppendN(sb, row["ocode"]);
                m_db.InsertAppendN(sb, row["pcode"]);
                m_db.InsertAppendN(sb, row["scode"]);
                m_db.InsertAppendN(sb, row["qty"]);
                m_db.InsertAppendN(sb, row["price"]);
                m_db.InsertAppendN(sb, row["sup_amt"]);
                m_db.InsertAppendN(sb, row["vat"]);
                m_db.InsertAppendN(sb, row["dc"]);
                m_db.InsertAppendN(sb, row["tot_amt"]);
                m_db.InsertAppendN(sb, row["tax_type"]);
                m_db.InsertAppendN(sb, "NOW()");
                m_db.InsertAppendN(sb, row["data_creator"]);
                m_db.InsertAppendN(sb, row["data_updater"]);
                // sale_remarks comes before pname here, in the same order as this method's column
                // list.
                m_db.InsertAppendA(sb, row["sale_remarks"]);
                m_db.InsertAppendA(sb, row["pname"]);

                if (GVar.ConfigDB.AddonBundleDisCount)
                {
                    m_db.InsertAppendA(sb, row["bundle"]);
                    m_db.InsertAppendA(sb, row["bigo"]);
                    m_db.InsertAppendA(sb, row["bundle_midx"]);
                    m_db.InsertAppendA(sb, row["bundle_total"]);
                    m_db.InsertAppendA(sb, row["bundle_seq"]);
                }

                if (GVar.ConfigDB.AddonHanForYu && _dt.Columns.Contains("han_eventdc_name"))
                {
                    m_db.InsertAppendA(sb, row["han_eventdc_name"]);
                }

                m_db.InsertAppendA(sb, row["pricetype"]);

                qryValues += sb.ToString();
                qryValues += ")";
                iCount++;
            }
            
            qry += qryValues;
            // The batch goes out as a single statement, and it returns false when no row is
            // affected.
            if (m_db.ExecuteNonQuery(qry) <= 0)
            {
                return false;
            }  
          
            return true;
    }

    // 추가
    public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !this.IsValidInput(SaveMode.ADDNEW, _dtRow))
            {
                return false;
            }

            string qry;
            StringBuilder sb = new StringBuilder();

            qry = "INSERT INTO salehold (holdno, seq, holddatetime, ccode, ocode, pcode, scode, qty, ";
            qry += " price, sup_amt, vat, dc, tot_amt, tax_type, data_created, data_creator, data_updater, pname, sale_remarks";

            if (GVar.ConfigDB.AddonHanForYu && _dtRow.Table.Columns.Contains("han_eventdc_name"))
            {
                qry += " , han_eventdc_name";
            }

            qry += ", pricetype";

            qry += " ) VALUES (";

            string datetime = string.Empty;
            datetime = _dtRow["holddatetime"].ToString();
            DateTime format = Convert.ToDateTime(datetime);
            if (format != DateTime.MinValue)
            {
                datetime = format.ToString("yyyy-MM-dd HH:mm:ss");
            }

            m_db.InsertAppendA(sb, _dtRow[CODE_FIELD1]);//holdno
            m_db.InsertAppendN(sb, _dtRow[CODE_FIELD2]);//seq
            m_db.InsertAppendA(sb, datetime);
            m_db.InsertAppendN(sb, _dtRow["ccode"]);
            m_db.InsertAppendN(sb, _dtRow["ocode"]);
            m_db.InsertAppendN(sb, _dtRow["pcode"]);
            m_db.InsertAppendN(sb, _dtRow["scode"]);
            m_db.InsertAppendN(sb, _dtRow["qty"]);
            m_db.InsertAppendN(sb, _dtRow["price"]);
            m_db.InsertAppendN(sb, _dtRow["sup_amt"]);
            m_db.InsertAppendN(sb, _dtRow["vat"]);
            m_db.InsertAppendN(sb, _dtRow["dc"]);
            m_db.InsertAppendN(sb, _dtRow["tot_amt"]);
            m_db.InsertAppendN(sb, _dtRow["tax_type"]);
            m_db.InsertAppendN(sb, "NOW()");            
            m_db.InsertAppendN(sb, _dtRow["data_creator"]);
            m_db.InsertAppendN(sb, _dtRow["data_updater"]);
            m_db.InsertAppendA(sb, _dtRow["pname"]);
            m_db.InsertAppendA(sb, _dtRow["sale_remarks"]);           

            if (GVar.ConfigDB.AddonHanForYu && _dtRow.Table.Columns.Contains("han_eventdc_name"))
            {
                m_db.InsertAppendA(sb, _dtRow["han_eventdc_name"]);
            }

            m_db.InsertAppendA(sb, _dtRow["pricetype"]);

            sb.Append(")");

            qry += sb.ToString();
            if (m_db.ExecuteNonQuery(qry) <= 0)
            {
                return false;
            }
            
            return true;
        }

        // 수정
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !this.IsValidInput(SaveMode.EDIT, _dtRow))
            {
                return false;
            }

            string qry;
            StringBuilder sb = new StringBuilder();

            qry = "UPDATE salehold SET ";
                        
            
            m_db.UpdateAppendD(sb, _dtRow, "holddatetime");
            m_db.UpdateAppendN(sb, _dtRow, "ccode");
            m_db.UpdateAppendN(sb, _dtRow, "ocode");
            m_db.UpdateAppendN(sb, _dtRow, "pcode");
            m_db.UpdateAppendN(sb, _dtRow, "scode");
            m_db.UpdateAppendN(sb, _dtRow, "qty");
            m_db.UpdateAppendN(sb, _dtRow, "price");
            m_db.UpdateAppendN(sb, _dtRow, "sup_amt");
            m_db.UpdateAppendN(sb, _dtRow, "vat");            
            m_db.UpdateAppendN(sb, _dtRow, "dc");
            m_db.UpdateAppendN(sb, _dtRow, "tot_amt");
            m_db.UpdateAppendN(sb, _dtRow, "tax_type");
            m_db.UpdateAppendA(sb, _dtRow, "sale_remarks");
            m_db.UpdateAppendA(sb, _dtRow, "pname");

            m_db.UpdateAppendN(sb, _dtRow, "data_updater");
            
            // holdno is quoted as text with single quotes doubled, and seq is written as a number.
            sb.AppendFormat(" WHERE {0}='{1}' AND {2}={3}", KeyField, _dtRow[KeyField].ToString().Replace("'", "''"), KeyField2, _dtRow[KeyField2]);
            qry += sb.ToString();

            if (m_db.ExecuteNonQuery(qry) <= 0)
            {
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Returns success without deleting; hold lines are removed with the static DeleteHold.
        /// </summary>
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            return true;
        }

        /// <summary>
        /// A null hold number is treated as an empty string. Every seq under the hold number is
        /// deleted. It returns false when no row is removed, including when the hold number does
        /// not exist.
        /// </summary>
        public static bool DeleteHold(Database _db, string _sHold)
        {
            string qry = string.Empty;
            qry = " delete from salehold where  holdno = '" + (_sHold ?? string.Empty).Replace("'", "''") + "'";

            if (qry != string.Empty && _db.ExecuteNonQuery(qry) <= 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Adds no checks of its own; the result is decided by the base class alone.
        /// </summary>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (!base.IsValidInput(_saveMode, _dtRow))
            {
                return false;
            }
            return true;
        }

        public override bool IsValidDelete(string _code)
        {
            if (!base.IsValidDelete(_code))
            {
                return false;
            }
            return true;
        }

        public override DataRow GetNewRow(DataTable _dtTable)
        {
            return base.GetNewRow(_dtTable);
        }
    }

    
}
