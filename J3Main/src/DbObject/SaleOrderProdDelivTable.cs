/*
 * Saves consignee and shipping details for order lines into one of two tables, chosen at
 * construction from the business mode, with each row identified by the midx and seq pair.
 * InsertRow validates the row, may shift later lines through InsertMidRow when the row was placed
 * between existing ones, writes the row, then stamps and accepts the local DataRow. UpdateRow
 * rewrites the editable columns and stamps and accepts the row in the same way. IsValidInput caps
 * text lengths, bounds freight_term, and refuses to add a row whose consignee fields are all
 * empty. Unless _isCheckedValidity is true, both writes run validation first.
 */
using System;
using System.Linq;
using System.Text;
using MjLib;
using System.Data;
using MjLib.DB;
using MjWpfControls;
using System.Windows;

namespace J3Main.DbObject
{
    /// <summary>
    /// Consignee details for one order line; the mode picks the buy tables when it is 0 and the
    /// sale tables otherwise, keyed by midx and seq.
    /// </summary>
    class SaleOrderProdDelivTable : TableBase
    {
        /// <summary>
        /// Set in the constructor from the same TABLE_NAMES entry that is passed to the base
        /// constructor.
        /// </summary>
        private readonly string TABLE_NAME;
        private readonly string DET_TABLE_NAME;
        private const string MAST_CODE = "midx";
        private const string DET_SEQ = "seq";
        BizMode m_bizMode;
        /// <summary>
        /// Indexed by the mode value, so the mode order must match this array.
        /// </summary>
        private static String[] TABLE_NAMES = { "buy_ord_p", "sale_ord_p" };
        /// <summary>
        /// The mode's integer value indexes TABLE_NAMES, so only 0 and 1 are usable; any other
        /// value throws before the base constructor runs. For example, mode 1 selects sale_ord_p
        /// and sale_ord_d, and mode 0 selects buy_ord_p and buy_ord_d.
        /// </summary>
        public SaleOrderProdDelivTable(Database _db, BizMode _bizMode)
            : base(_db, TABLE_NAMES[(int)_bizMode], MAST_CODE, true, DET_SEQ, true)
        {
            m_bizMode = _bizMode;
            TABLE_NAME = TABLE_NAMES[(int)m_bizMode];
            DET_TABLE_NAME = (int)m_bizMode == 0 ? "buy_ord_d" : "sale_ord_d";
        }
        public override bool InsertRow(DataRow _dtRow, Object _parm, bool _isCheckedValidity = false, bool _isCreatedTime = false)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow))
                return false;

            // The check for a newly inserted middle row must run before the insert so the later
            // sequence is shifted first.
            bool isMidInserted = IsMidInsertedRow(_dtRow);
            // seq is read once as an int, and that value is used for the shift, the insert and the
            // write-back below, so all three agree.
            int seq = GMod.ConvertToInt(_dtRow[DET_SEQ]);
            // A row without a positive seq is rejected without writing anything.
            if (seq <= 0)
                return false;
            if (isMidInserted)
                InsertMidRow(seq, _dtRow, 1);

            string DmlStat;
            System.Text.StringBuilder VValue = new System.Text.StringBuilder();

            // The column list must match the order of the append calls below, because values are
            // placed by position. Text columns use the A helper, while midx, seq, freight_term and
            // the creator fields use the N helper.
            DmlStat = "INSERT INTO " + TABLE_NAME + " (";
            DmlStat += "midx, seq";
            DmlStat += ", consignee_name, consignee_zipcode, consignee_addr_m, consignee_addr_d";
            DmlStat += ", consignee_telno, consignee_hpno, transport_msg, freight_term, tracking_number";
            DmlStat += ", data_created, data_creator, data_updater";
            DmlStat += ") VALUES (";
            m_db.InsertAppendN(VValue, _dtRow[MAST_CODE]);
            m_db.InsertAppendN(VValue, seq);
            m_db.InsertAppendA(VValue, _dtRow["consignee_name"]);
            m_db.InsertAppendA(VValue, _dtRow["consignee_zipcode"]);
            m_db.InsertAppendA(VValue, _dtRow["consignee_addr_m"]);
            m_db.InsertAppendA(VValue, _dtRow["consignee_addr_d"]);
            m_db.InsertAppendA(VValue, _dtRow["consignee_telno"]);
            m_db.InsertAppendA(VValue, _dtRow["consignee_hpno"]);
            m_db.InsertAppendA(VValue, _dtRow["transport_msg"]);
            m_db.InsertAppendN(VValue, _dtRow["freight_term"]);
            m_db.InsertAppendA(VValue, _dtRow["tracking_number"]);
            m_db.InsertAppendN(VValue, "NOW()");
            m_db.InsertAppendN(VValue, _dtRow["data_creator"]);
            m_db.InsertAppendN(VValue, _dtRow["data_updater"]);
            VValue.Append(")");
            DmlStat += VValue.ToString();

            // On a zero-row or failed insert the method returns before AcceptChanges, so the
            // DataRow stays marked as added. InsertMidRow has already been called by this point
            // and is not undone here.
            if (m_db.ExecuteNonQuery(DmlStat) <= 0)
                return false;

            // The local copy gets seq and an updated time close to the database value, then is
            // accepted so it no longer counts as changed.
            _dtRow[KeyField2] = seq;
            DateTime nowDateTime = DateTime.Now;
            _dtRow["data_updated"] = nowDateTime;
            _dtRow.AcceptChanges();

            return true;
        }
        public override bool UpdateRow(DataRow _dtRow, Object _parm, bool _isCheckedValidity = false, DataInputPath _dataInputPath = DataInputPath.NONE)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow))
                return false;

            string DmlStat;
            System.Text.StringBuilder SetColumns = new System.Text.StringBuilder();

            DmlStat = string.Format("UPDATE {0} SET ", TABLE_NAME);
            m_db.UpdateAppendA(SetColumns, _dtRow, "consignee_name");
            m_db.UpdateAppendA(SetColumns, _dtRow, "consignee_zipcode");
            m_db.UpdateAppendA(SetColumns, _dtRow, "consignee_addr_m");
            m_db.UpdateAppendA(SetColumns, _dtRow, "consignee_addr_d");
            m_db.UpdateAppendA(SetColumns, _dtRow, "consignee_telno");
            m_db.UpdateAppendA(SetColumns, _dtRow, "consignee_hpno");
            m_db.UpdateAppendA(SetColumns, _dtRow, "transport_msg");
            m_db.UpdateAppendN(SetColumns, _dtRow, "freight_term");
            m_db.UpdateAppendA(SetColumns, _dtRow, "tracking_number");
            m_db.UpdateAppendN(SetColumns, _dtRow, "data_updater");

            // Both keys are converted to int and the row is matched on the midx and seq pair.
            SetColumns.AppendFormat(" WHERE {0}={1} AND {2}={3}", KeyField, GMod.ConvertToInt(_dtRow[KeyField]), KeyField2, GMod.ConvertToInt(_dtRow[KeyField2]));
            DmlStat += SetColumns.ToString();

            // If no row matches the midx and seq pair, false is returned and the DataRow keeps its
            // pending changes, because AcceptChanges is skipped.
            if (m_db.ExecuteNonQuery(DmlStat) <= 0)
                return false;

            // Unlike InsertRow, seq is not written back here, since the keys are not part of the
            // SET list.
            DateTime nowDateTime = DateTime.Now;
            _dtRow["data_updated"] = nowDateTime;
            _dtRow.AcceptChanges();
            return true;
        }
        public override bool DeleteRow(string _mastCode, string _detSeq, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidDelete(_mastCode, _detSeq))
                return false;

            // Both key strings are passed to the numeric delete helper. IsValidDelete here always
            // returns true, so a delete is refused only by a failed or zero-row statement, which
            // shows the delete-failure message.
            if (m_db.ExecuteDeleteN(TableName, KeyField, _mastCode, KeyField2, _detSeq) <= 0)
            {
                System.Windows.MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                return false;
            }

            return true;
        }
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (!base.IsValidInput(_saveMode, _dtRow))
                return false;
            // The checks run in order and the first failure returns false. For example, a
            // consignee_zipcode of 8 characters fails its limit of 7 before any address length is
            // checked.
            if (!IsValidCaseMaxLength(Properties.Resources.Str00086, "consignee_name", _dtRow, 70))
                return false;
            if (!IsValidCaseMaxLength(Properties.Resources.Str03674, "consignee_zipcode", _dtRow, 7))
                return false;
            if (!IsValidCaseMaxLength(Properties.Resources.Str03674, "consignee_addr_m", _dtRow, 150))
                return false;
            if (!IsValidCaseMaxLength(Properties.Resources.Str03674, "consignee_addr_d", _dtRow, 100))
                return false;
            if (!IsValidCaseMaxLength(Properties.Resources.Str03674, "consignee_telno", _dtRow, 20))
                return false;
            if (!IsValidCaseMaxLength(Properties.Resources.Str03674, "consignee_hpno", _dtRow, 20))
                return false;
            if (!IsValidCaseMaxLength(Properties.Resources.Str03674, "transport_msg", _dtRow, 100))
                return false;
            if (!IsValidCaseMaxLength(Properties.Resources.Str03674, "tracking_number", _dtRow, 50))
                return false;
            // freight_term must lie from 0 (미정) to 2 (착불): 운임조건[CAT:16] {0:미정, 1:선불, 2:착불}.
            if (!IsValidCaseRange(Properties.Resources.Str00092, "freight_term", _dtRow, 0, 2))
                return false;

            // An added row whose text fields are all empty and whose freight_term reads "0" is
            // rejected, so blank consignee lines are not stored. Edits skip this test and can
            // clear every field.
            if (_saveMode == SaveMode.ADDNEW)
            {
                // insert...
                if (_dtRow["consignee_name"].ToString() == string.Empty &&
                    _dtRow["consignee_zipcode"].ToString() == string.Empty &&
                    _dtRow["consignee_addr_m"].ToString() == string.Empty &&
                    _dtRow["consignee_addr_d"].ToString() == string.Empty &&
                    _dtRow["consignee_telno"].ToString() == string.Empty &&
                    _dtRow["consignee_hpno"].ToString() == string.Empty &&
                    _dtRow["transport_msg"].ToString() == string.Empty &&
                    _dtRow["tracking_number"].ToString() == string.Empty &&
                    _dtRow["freight_term"].ToString() == "0" /* freight_term 0: 미정 */
                    )
                    return false;
            }
            else
            {
                // edit...
            }

            return true;
        }
        /// <summary>
        /// Deletion is never blocked.
        /// </summary>
        public override bool IsValidDelete(string _mastCode, string _detCode)
        {
            return true;
        }
        public override DataRow GetNewRow(DataTable _dtTable)
        {
            // -1 is passed as the insert position.
            return GetNewRow(_dtTable, -1);
        }
        /// <summary>
        /// Overridden only to forward the position to the base implementation, which the
        /// one-argument overload also reaches.
        /// </summary>
        public override DataRow GetNewRow(DataTable _dtTable, int _insertPos)
        {
            return base.GetNewRow(_dtTable, _insertPos);
        }
    }
}
