/*
 * Saves detail lines of marsa_sale_invoiceno_d, each identified by a master index midx and a line
 * number seq, as SQL text run on the shared Database. InsertRow fills a missing midx from the
 * master row passed as _parm and gets a new seq from the base class. It may call InsertMidRow with
 * that seq, then inserts the line and writes the seq back into the row. UpdateRow rewrites the
 * line's product, quantity, price and amount columns plus the midx_sale and seq_sale link columns,
 * matching on the current midx and seq. The underscore-prefixed methods give outside callers the
 * same base helpers InsertRow uses.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;

using MjLib.DB;

namespace J3Main.DbObject
{
    /// <summary>
    /// Marsa매출전표No(상세)
    /// </summary> 
    class MarsaSaleInvoicenoDetTable : TableBase
    {
        #region 변수
        public const string MST_TABLE_NAME = "marsa_sale_invoiceno_m";
        public const string TABLE_NAME = "marsa_sale_invoiceno_d";

        private const string MAST_CODE = "midx";
        private const string DET_SEQ = "seq";
        #endregion 변수

        #region 생성자
        /// <summary>
        /// midx and seq go to TableBase as the two key fields, each with true.
        /// </summary>
        public MarsaSaleInvoicenoDetTable(Database _db)
            : base(_db, TABLE_NAME, MAST_CODE, true, DET_SEQ, true)
        {
        }
        #endregion 생성자

        #region 공개 메서드
        /// <summary>
        /// Gets the next seq for the row's master through GetNewDtlSeq with two empty extra
        /// arguments, the same call InsertRow makes.
        /// </summary>
        public int _GetNewCode(DataRow _dtRow)
        {
            return GetNewDtlSeq(_dtRow, "", "");
        }
        public bool _IsMidInsertedRow(DataRow _dtRow)
        {
            return IsMidInsertedRow(_dtRow);
        }
        /// <summary>
        /// Always passes 1 as InsertMidRow's third argument, as InsertRow does.
        /// </summary>
        public bool _InsertMidRow(int _newCode, DataRow _dtRow)
        {
            return InsertMidRow(_newCode, _dtRow, 1);
        }
        /// <summary>
        /// Insert
        /// </summary>
        public override bool InsertRow(DataRow _dtRow, object _parm = null, bool _isCheckedValidity = false, bool _isCreatedTime = false)
        {
            // When the detail row has no midx yet, _parm must be the master DataRow; it is cast
            // with as, so any other type yields null.
            if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow))
            {
                return false;
            }
            DataRow parmRow = _parm as DataRow;

            // Only an empty midx is filled; a row that already carries one keeps it.
            if (_dtRow[MAST_CODE] == DBNull.Value)
            {
                _dtRow[MAST_CODE] = parmRow[MAST_CODE];
            }
            // IsMidInsertedRow is checked before a seq is assigned, and its answer decides whether
            // InsertMidRow is called with the new seq.
            bool isMst = IsMidInsertedRow(_dtRow);

            int newCode = GetNewDtlSeq(_dtRow, "", "");
            // A seq of zero or less stops the insert before any SQL runs, so nothing is written.
            if (newCode <= 0)
            {
                return false;
            }

            if (isMst)
            {
                InsertMidRow(newCode, _dtRow, 1);
            }

            // InsertRow
            string sql;
            StringBuilder body = new StringBuilder();

            // The column list is split across two strings and must stay in step with the append
            // calls: 18 data columns, then data_created, data_creator and data_updater, 21 values
            // in all.
            sql = string.Format("INSERT INTO {0} (midx, seq, pcode, pname, pnorm, qty, price, box_price, sup_amt, vat, dc, tot_amt, tax_type", TABLE_NAME);

            sql += ", scode, box_qty, pce_qty, bowl_qty, pricetype" +
                   ",data_created, data_creator,data_updater) VALUES (";

            m_db.InsertAppendN(body, _dtRow[MAST_CODE]);
            // seq is taken from newCode and not from the row, so any seq already in the row is
            // ignored.
            m_db.InsertAppendN(body, newCode);
            m_db.InsertAppendN(body, _dtRow["pcode"]);
            m_db.InsertAppendA(body, _dtRow["pname"]);
            m_db.InsertAppendA(body, _dtRow["pnorm"]);
            m_db.InsertAppendN(body, _dtRow["qty"]);
            m_db.InsertAppendN(body, _dtRow["price"]);
            m_db.InsertAppendN(body, _dtRow["box_price"]);
            m_db.InsertAppendN(body, _dtRow["sup_amt"]);
            m_db.InsertAppendN(body, _dtRow["vat"]);
            m_db.InsertAppendN(body, _dtRow["dc"]);
            m_db.InsertAppendN(body, _dtRow["tot_amt"]);
            m_db.InsertAppendN(body, _dtRow["tax_type"]);

            m_db.InsertAppendN(body, _dtRow["scode"]);
            m_db.InsertAppendN(body, _dtRow["box_qty"]);
            m_db.InsertAppendN(body, _dtRow["pce_qty"]);
            m_db.InsertAppendN(body, _dtRow["bowl_qty"]);
            // pname, pnorm and pricetype use InsertAppendA and the rest InsertAppendN, the same
            // helpers UpdateRow uses for these columns.
            m_db.InsertAppendA(body, _dtRow["pricetype"]);

            m_db.InsertAppendN(body, "NOW()");
            m_db.InsertAppendN(body, _dtRow["data_creator"]);
            m_db.InsertAppendN(body, _dtRow["data_updater"]);

            body.Append(")");

            sql += body.ToString();

            if (m_db.ExecuteNonQuery(sql) <= 0)
            {
                return false;
            }

            // Writing the seq back gives the row its full key, which UpdateRow and DeleteRow need
            // to reach this line later.
            _dtRow[KeyField2] = newCode;

            // Both timestamps come from the local clock, not from the server's NOW().
            DateTime now = System.DateTime.Now;
            _dtRow["data_created"] = now;
            _dtRow["data_updated"] = now;

            _dtRow.AcceptChanges();

            return true;
        }

        /// <summary>
        /// Update
        /// </summary>
        public override bool UpdateRow(DataRow _dtRow, object _parm, bool _isCheckedValidity = false, DataInputPath _dataInputPath = DataInputPath.NONE)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow))
            {
                return false;
            }
            string sql;
            StringBuilder body = new StringBuilder();

            // Only non-key columns are in the SET list, so midx and seq stay fixed, and the WHERE
            // clause matches their current values unquoted.
            sql = string.Format("UPDATE {0} SET ", TABLE_NAME);

            m_db.UpdateAppendN(body, _dtRow, "pcode");
            m_db.UpdateAppendA(body, _dtRow, "pname");
            m_db.UpdateAppendA(body, _dtRow, "pnorm");
            m_db.UpdateAppendN(body, _dtRow, "qty");
            m_db.UpdateAppendN(body, _dtRow, "price");
            m_db.UpdateAppendN(body, _dtRow, "box_price");
            m_db.UpdateAppendN(body, _dtRow, "sup_amt");
            m_db.UpdateAppendN(body, _dtRow, "vat");
            m_db.UpdateAppendN(body, _dtRow, "dc");
            m_db.UpdateAppendN(body, _dtRow, "tot_amt");
            m_db.UpdateAppendN(body, _dtRow, "tax_type");

            m_db.UpdateAppendN(body, _dtRow, "scode");
            m_db.UpdateAppendN(body, _dtRow, "box_qty");
            m_db.UpdateAppendN(body, _dtRow, "pce_qty");
            m_db.UpdateAppendN(body, _dtRow, "bowl_qty");
            m_db.UpdateAppendA(body, _dtRow, "pricetype");

            // midx_sale and seq_sale are written only through this method; InsertRow's column list
            // does not include them.
            m_db.UpdateAppendN(body, _dtRow, "midx_sale");
            m_db.UpdateAppendN(body, _dtRow, "seq_sale");

            m_db.UpdateAppendN(body, _dtRow, "data_updater");

            body.AppendFormat(" WHERE {0}={1} AND {2}={3}",
                KeyField, _dtRow[KeyField],
                KeyField2, _dtRow[KeyField2]);

            sql += body.ToString();

            // Zero affected rows returns false and leaves the row's state and timestamp as they
            // were.
            if (m_db.ExecuteNonQuery(sql) <= 0)
            {
                return false;
            }

            _dtRow["data_updated"] = System.DateTime.Now;

            _dtRow.AcceptChanges();

            return true;
        }

        public override bool DeleteRow(string _mastCode, string _detSeq, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity)
            {
                if (!IsValidDelete(_mastCode, _detSeq))
                {
                    return false;
                }
            }
            // Deletes by both keys; when nothing is deleted, the delete-failure message box is
            // shown and false is returned.
            int v = m_db.ExecuteDeleteN(TableName, KeyField, _mastCode, KeyField2, _detSeq);
            
            if (v <= 0) 
            { 
                MessageBox.Show(Properties.Resources.MSG_DEL_FAIL); 
                return false; 
            }

            return true;
        }
        #endregion 공개 메서드

        #region 오버라이딩
        /// <summary>
        /// Adds no checks beyond the base validation.
        /// </summary>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (!base.IsValidInput(_saveMode, _dtRow))
            {
                return false;
            }

            if (_saveMode != SaveMode.ADDNEW)
            {
                
            }

            return true;
        }

        public override bool IsValidDelete(string _mastCode, string _detCode)
        {
            // Only the master code goes to the base delete check; the line number plays no part in
            // it.
            if (!base.IsValidDelete(_mastCode))
                return false;

            return true;
        }
        public override DataRow GetNewRow(DataTable _dtTable)
        {
            return base.GetNewRow(_dtTable);
        }
        #endregion
    }
}
