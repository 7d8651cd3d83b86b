/*
 * Persists the detail lines of an estimate in estimate_d, each line identified by the estimate's
 * midx plus a per-estimate seq number. InsertRow validates the row and gets a new seq from
 * GetNewDtlSeq. When IsMidInsertedRow returns true, it calls InsertMidRow with that seq before
 * building and running its INSERT. UpdateRow and DeleteRow address the same record by both key
 * fields. After each successful write the DataRow gets the generated seq and local timestamps and
 * is marked unchanged. The AddonBoxPrice setting adds box_price to insert, update and validation
 * alike.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Windows;
using System.Windows.Controls;

using MjLib.DB;
using MjLib;
using MjWpfControls;


namespace J3Main.DbObject
{
    /// <summary>
    /// Detail-table gateway keyed on midx and seq; the midx values come from the header rows that
    /// EstimateMstTable writes to estimate_m.
    /// </summary>
    class EstimateDetTable : TableBase
    {
        #region CONST
        
        private const string TABLE_NAME = "estimate_d";
        private const string MST_TABLE_NAME = "estimate_m";

        private const string MAST_CODE = "midx";
        private const string DET_SEQ = "seq";

        #endregion CONST

        #region CONSTRUCTOR

        /// <summary>
        /// Hands the table name and the midx and seq key column names to the base class.
        /// </summary>
        public EstimateDetTable(Database _db)
            : base(_db, TABLE_NAME, MAST_CODE, true, DET_SEQ, true)
        {
        }

        #endregion CONSTRUCTOR

        #region INTERFACE_FUNCTION

        /// <summary>
        /// Returns false without writing if validation fails, no positive sequence is obtained, or
        /// the INSERT affects no rows. Pass _isCheckedValidity as true only when IsValidInput has
        /// already run on this row, since the check is then skipped.
        /// </summary>
        public override bool InsertRow(DataRow _dtRow, object _parm, bool _isCheckedValidity = false, bool _isCreatedTime = false)
        {
            if (!_isCheckedValidity && !this.IsValidInput(SaveMode.ADDNEW, _dtRow))
            {
                return false;
            }

            // Evaluated before the sequence is computed; the result decides whether InsertMidRow
            // runs ahead of the detail INSERT.
            bool bMidInsert = this.IsMidInsertedRow(_dtRow);

            // 시퀀스 계산
            int iDtlSeq = GetNewDtlSeq(_dtRow, "", "");
            // A sequence of zero or less counts as failure, so nothing is written and InsertMidRow
            // is not called either.
            if (iDtlSeq <= 0)
            {
                return false;
            }

            if (bMidInsert)
            {
                // Receives the same iDtlSeq that the detail row is inserted with below.
                this.InsertMidRow(iDtlSeq, _dtRow, 1);
            }

            // Detail Record Insert
            string sQry;
            StringBuilder insertQry = new StringBuilder();

            // The column list and the value appends below must stay in the same order and count.
            // box_price is added to both under the same AddonBoxPrice flag; a mismatch would make
            // the INSERT fail or shift values into the wrong columns.
            sQry = "INSERT INTO estimate_d (midx, seq, pcode, pname, pnorm, unit, qty, price, sup_amt, vat, tot_amt, tax_type, box_qty, bowl_qty, pce_qty, remarks,";
            sQry += " input_type, data_created, data_creator, data_updater";
            if (GVar.ConfigDB.AddonBoxPrice)
                sQry += " , box_price";
            sQry += ", dc";
            sQry += " , pricetype";
            sQry += " ) VALUES (";            
            // The N appender is used for numeric columns and the A appender for text columns such
            // as pname, pnorm, unit, remarks and pricetype.
            m_db.InsertAppendN(insertQry, _dtRow[MAST_CODE]);
            m_db.InsertAppendN(insertQry, iDtlSeq);
            m_db.InsertAppendN(insertQry, _dtRow["pcode"]);
            m_db.InsertAppendA(insertQry, _dtRow["pname"]);
            m_db.InsertAppendA(insertQry, _dtRow["pnorm"]);
            m_db.InsertAppendA(insertQry, _dtRow["unit"]);
            m_db.InsertAppendN(insertQry, _dtRow["qty"]);
            m_db.InsertAppendN(insertQry, _dtRow["price"]);
            m_db.InsertAppendN(insertQry, _dtRow["sup_amt"]);
            m_db.InsertAppendN(insertQry, _dtRow["vat"]);
            m_db.InsertAppendN(insertQry, _dtRow["tot_amt"]);
            m_db.InsertAppendN(insertQry, _dtRow["tax_type"]);
            m_db.InsertAppendN(insertQry, _dtRow["box_qty"]);
            m_db.InsertAppendN(insertQry, _dtRow["bowl_qty"]);
            m_db.InsertAppendN(insertQry, _dtRow["pce_qty"]);
            m_db.InsertAppendA(insertQry, _dtRow["remarks"]);
            m_db.InsertAppendN(insertQry, _dtRow["input_type"]);
            // data_created takes the database expression NOW() rather than a client value. The
            // DataRow later gets the local DateTime.Now, so the two can differ slightly.
            m_db.InsertAppendN(insertQry, "NOW()");
            m_db.InsertAppendN(insertQry, _dtRow["data_creator"]);
            m_db.InsertAppendN(insertQry, _dtRow["data_updater"]);
            if (GVar.ConfigDB.AddonBoxPrice)
                m_db.InsertAppendN(insertQry, _dtRow["box_price"]);
            m_db.InsertAppendN(insertQry, _dtRow["dc"]);
            m_db.InsertAppendA(insertQry, _dtRow["pricetype"]);
            insertQry.Append(")");

            sQry += insertQry.ToString();

            // Zero affected rows counts as failure and leaves the DataRow untouched, with no seq
            // written back.
            if (m_db.ExecuteNonQuery(sQry) <= 0)
            {
                return false;
            }

            // Writes the generated seq back so later UpdateRow and DeleteRow calls on this row
            // address the record just inserted.
            _dtRow[KeyField2] = iDtlSeq;
            
            DateTime dtNow = DateTime.Now;
            _dtRow["data_created"] = dtNow;
            _dtRow["data_updated"] = dtNow;
            // AcceptChanges marks the row Unchanged, so DataTable change tracking no longer
            // reports it as added.
            _dtRow.AcceptChanges();
            
            return true;
        }

        /// <summary>
        /// Rewrites every editable column from the row, not only the changed ones; midx, seq,
        /// input_type and data_created are left as they are.
        /// </summary>
        public override bool UpdateRow(DataRow _dtRow, object _parm, bool _isCheckedValidity = false, DataInputPath _dataInputPath = DataInputPath.NONE)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow))
            {
                return false;
            }

            string sQry;
            StringBuilder updateQry = new StringBuilder();

            sQry = string.Format("UPDATE {0} SET ", TABLE_NAME);
            m_db.UpdateAppendN(updateQry, _dtRow, "pcode");
            m_db.UpdateAppendA(updateQry, _dtRow, "pname");
            m_db.UpdateAppendA(updateQry, _dtRow, "pnorm");
            m_db.UpdateAppendA(updateQry, _dtRow, "unit");
            m_db.UpdateAppendN(updateQry, _dtRow, "qty");
            m_db.UpdateAppendN(updateQry, _dtRow, "price");
            m_db.UpdateAppendN(updateQry, _dtRow, "dc");
            m_db.UpdateAppendN(updateQry, _dtRow, "sup_amt");
            m_db.UpdateAppendN(updateQry, _dtRow, "vat");
            m_db.UpdateAppendN(updateQry, _dtRow, "tot_amt");
            m_db.UpdateAppendN(updateQry, _dtRow, "box_qty");
            m_db.UpdateAppendN(updateQry, _dtRow, "bowl_qty");
            m_db.UpdateAppendN(updateQry, _dtRow, "pce_qty");
            m_db.UpdateAppendA(updateQry, _dtRow, "remarks");
            m_db.UpdateAppendN(updateQry, _dtRow, "data_updater");
            if (GVar.ConfigDB.AddonBoxPrice)
                m_db.UpdateAppendN(updateQry, _dtRow, "box_price");
            m_db.UpdateAppendA(updateQry, _dtRow, "pricetype");
            m_db.UpdateAppendA(updateQry, _dtRow, "tax_type");

            // Both keys target exactly one detail line; with midx alone, every line of the
            // estimate would be overwritten.
            updateQry.AppendFormat(" WHERE {0}={1} AND {2}={3}", KeyField, _dtRow[KeyField], KeyField2, _dtRow[KeyField2]);

            sQry += updateQry.ToString();

            if (m_db.ExecuteNonQuery(sQry) <= 0)
            {
                return false;
            }

            // Local timestamp only; the UPDATE statement sets no data_updated column.
            _dtRow["data_updated"] = DateTime.Now;
            _dtRow.AcceptChanges();

            return true;
        }
        
        /// <summary>
        /// Deletes one line by master code and sequence. A zero-row delete shows the MSG_DEL_FAIL
        /// message box and returns false.
        /// </summary>
        public override bool DeleteRow(string _mastCode, string _detSeq, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidDelete(_mastCode, _detSeq))
            {
                return false;
            }

            if (m_db.ExecuteDeleteN(TableName, KeyField, _mastCode, KeyField2, _detSeq) <= 0)
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs the base checks, then each field check in turn, stopping at the first failure; each
        /// check receives the resource label for its field.
        /// </summary>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (!base.IsValidInput(_saveMode, _dtRow))
            {
                return false;
            }

            // 품번.
            if (!IsValidCaseRequired(Properties.Resources.Str00081, "pcode", _dtRow))
            {
                return false;
            }

            // 품명.
            if (!IsValidCaseMaxLength(Properties.Resources.Str00086, "pname", _dtRow, 100))
            {
                return false;
            }

            // 규격.
            if (!IsValidCaseMaxLength(Properties.Resources.Str03674, "pnorm", _dtRow, 100))
            {
                return false;
            }

            // 단위.
            if (GVar.Db.DbUser.Contains("tenant0001"))
            {
                if (!IsValidCaseMaxLength(Properties.Resources.Str00070, "unit", _dtRow, 20))
                {
                    return false;
                }
            }
            else
            {
                if (!IsValidCaseMaxLength(Properties.Resources.Str00070, "unit", _dtRow, 10))
                {
                    return false;
                }
            }

            // 비고.
            if (!IsValidCaseMaxLength(Properties.Resources.Str00126, "remarks", _dtRow, 500))
            {
                return false;
            }


            // 수량.
            if (!IsValidCaseRange(Properties.Resources.Str00092, "qty", _dtRow, -9.99999999 * 100000000, 9.99999999 * 100000000))
            {
                return false;
            }

            // 단가.
            if (!IsValidCaseRange(Properties.Resources.Str00087, "price", _dtRow, -9.99999999999 * 100000000000, 9.99999999999 * 100000000000))
            {
                return false;
            }

            // 금액.
            if (!IsValidCaseRange(Properties.Resources.Str00120, "tot_amt", _dtRow, -9.99999999999 * 100000000000, 9.99999999999 * 100000000000))
            {
                return false;
            }

            // 박스단가.
            if (GVar.ConfigDB.AddonBoxPrice)
            {
                if (!IsValidCaseRange("박스단가", "box_price", _dtRow, -9.99999999999 * 100000000000, 9.99999999999 * 100000000000))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Detail lines have no delete preconditions of their own.
        /// </summary>
        public override bool IsValidDelete(string _mastCode, string _detCode)
        {
            return true;
        }

        /// <summary>
        /// Forwards -1 as the insert position to the overload below.
        /// </summary>
        public override DataRow GetNewRow(DataTable _dtTable)
        {
            return GetNewRow(_dtTable, -1);
        }

        public override DataRow GetNewRow(DataTable _dtTable, int _insertPos)
        {
            DataRow dtRow = base.GetNewRow(_dtTable, _insertPos);
            // tax_type starts as DBNull on every new detail row, replacing whatever base.GetNewRow
            // assigned.
            dtRow["tax_type"] = DBNull.Value;
            return dtRow;
        }

        #endregion INTERFACE_FUNCTION
    }
}
