/*
 * Stores acceptance inspection records. InsertRow validates a DataRow and writes its measurement
 * and check values into acceptance_inspection. It then reads back the generated key, stamps local
 * timestamps into the row and marks the matching buy_d line as accepted through SaveAfterBuy.
 * UpdateRow rewrites the same fields by key, and DeleteRow removes a record by key, showing a
 * message when nothing is deleted. Validation and new-row creation defer entirely to TableBase,
 * and all SQL runs through the base class's m_db handle.
 */
namespace J3Main.DbObject
{
    using System;
    using System.Text;
    using System.Data;
    using MjLib.DB;
    using J3Main.Properties;
    using System.Windows;

    /// <summary>
    /// Table wrapper over acceptance_inspection; the base constructor receives the table name plus
    /// the midx and seq key column names.
    /// </summary>
    class AcceptanceInspectionTable : TableBase
    {
        public const string MST_TABLE_NAME = "acceptance_inspection_m";
        public const string TABLE_NAME = "acceptance_inspection";
        const string MAST_CODE = "midx";
        const string DET_SEQ = "seq";

        /// <summary>
        /// The key names and the two true flags go straight to TableBase, which exposes the
        /// KeyField used by the insert, update and delete below.
        /// </summary>
        public AcceptanceInspectionTable(Database _db)
            : base(_db, TABLE_NAME, MAST_CODE, true, DET_SEQ, true)
        {
        }

        #region ▶ Save ◀
        /// <summary>
        /// Inserts one inspection record. When _isCheckedValidity is false, IsValidInput runs first
        /// in ADDNEW mode, and a failure returns false before the database is touched. The key
        /// column is not in the column list, so its value comes from GetLastInsertID after the
        /// statement runs.
        /// </summary>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity)
                if (!this.IsValidInput(SaveMode.ADDNEW, _dtRow))
                    return false;

            string strSql;
            StringBuilder strCols = new StringBuilder();

            // The column list and the append calls below must stay in the same order and count, 58
            // each; a new column needs both a name here and an append call at the matching
            // position.
            strSql = @"INSERT INTO " + TableName + " (checkdate, acc_code, appearance_check, exterior_check,";
            strSql += " judgment_check, basesize_blank, basesize_range, basesize_height, basesize_length, basesize_thickness,";
            strSql += " ch_cover, ch_handle, mortis_width, mortis_range, mortis_height, fc_diameter, fc_depth, fc_head, fc_length, fc_m6,";
            strSql += " dl_a, dl_b, dl_c, dl_length, dl_width, dl_thickness, dfu_a, dfu_c, dfu_length, dfu_thickness, dfd_a, dfd_b, dfd_c, dfd_length,";
            strSql += " dfd_width, dfd_thickness, heat_total, heat_over, density, temp_70, temp_20, hotshrink,";
            strSql += " compression, w_compress, basis_weight, cas_hazard, sop_num, tensile_num, elongation_num,";
            strSql += " sop_check, tensile_check, elongation_check, after_check, durability_check,";
            strSql += " quality_check, data_created, data_creator, data_updater) VALUES (";
            
            // checkdate is the only value appended with the A variant; every other value uses the
            // N variant.
            m_db.InsertAppendA(strCols, _dtRow["checkdate"]);
            m_db.InsertAppendN(strCols, _dtRow["acc_code"]);
            m_db.InsertAppendN(strCols, _dtRow["appearance_check"]);
            m_db.InsertAppendN(strCols, _dtRow["exterior_check"]);
            m_db.InsertAppendN(strCols, _dtRow["judgment_check"]);
            m_db.InsertAppendN(strCols, _dtRow["basesize_blank"]);
            m_db.InsertAppendN(strCols, _dtRow["basesize_range"]);
            m_db.InsertAppendN(strCols, _dtRow["basesize_height"]);
            m_db.InsertAppendN(strCols, _dtRow["basesize_length"]);
            m_db.InsertAppendN(strCols, _dtRow["basesize_thickness"]);
            m_db.InsertAppendN(strCols, _dtRow["ch_cover"]);
            m_db.InsertAppendN(strCols, _dtRow["ch_handle"]);
            m_db.InsertAppendN(strCols, _dtRow["mortis_width"]);
            m_db.InsertAppendN(strCols, _dtRow["mortis_range"]);
            m_db.InsertAppendN(strCols, _dtRow["mortis_height"]);
            m_db.InsertAppendN(strCols, _dtRow["fc_diameter"]);
            m_db.InsertAppendN(strCols, _dtRow["fc_depth"]);
            m_db.InsertAppendN(strCols, _dtRow["fc_head"]);
            m_db.InsertAppendN(strCols, _dtRow["fc_length"]);
            m_db.InsertAppendN(strCols, _dtRow["fc_m6"]);
            m_db.InsertAppendN(strCols, _dtRow["dl_a"]);
            m_db.InsertAppendN(strCols, _dtRow["dl_b"]);
            m_db.InsertAppendN(strCols, _dtRow["dl_c"]);
            m_db.InsertAppendN(strCols, _dtRow["dl_length"]);
            m_db.InsertAppendN(strCols, _dtRow["dl_width"]);
            m_db.InsertAppendN(strCols, _dtRow["dl_thickness"]);
            m_db.InsertAppendN(strCols, _dtRow["dfu_a"]);
            m_db.InsertAppendN(strCols, _dtRow["dfu_c"]);
            m_db.InsertAppendN(strCols, _dtRow["dfu_length"]);
            m_db.InsertAppendN(strCols, _dtRow["dfu_thickness"]);
            m_db.InsertAppendN(strCols, _dtRow["dfd_a"]);
            m_db.InsertAppendN(strCols, _dtRow["dfd_b"]);
            m_db.InsertAppendN(strCols, _dtRow["dfd_c"]);
            m_db.InsertAppendN(strCols, _dtRow["dfd_length"]);
            m_db.InsertAppendN(strCols, _dtRow["dfd_width"]);
            m_db.InsertAppendN(strCols, _dtRow["dfd_thickness"]);
            m_db.InsertAppendN(strCols, _dtRow["heat_total"]);
            m_db.InsertAppendN(strCols, _dtRow["heat_over"]);
            m_db.InsertAppendN(strCols, _dtRow["density"]);
            m_db.InsertAppendN(strCols, _dtRow["temp_70"]);
            m_db.InsertAppendN(strCols, _dtRow["temp_20"]);
            m_db.InsertAppendN(strCols, _dtRow["hotshrink"]);
            m_db.InsertAppendN(strCols, _dtRow["compression"]);
            m_db.InsertAppendN(strCols, _dtRow["w_compress"]);
            m_db.InsertAppendN(strCols, _dtRow["basis_weight"]);
            m_db.InsertAppendN(strCols, _dtRow["cas_hazard"]);
            m_db.InsertAppendN(strCols, _dtRow["sop_num"]);
            m_db.InsertAppendN(strCols, _dtRow["tensile_num"]);
            m_db.InsertAppendN(strCols, _dtRow["elongation_num"]);
            m_db.InsertAppendN(strCols, _dtRow["sop_check"]);
            m_db.InsertAppendN(strCols, _dtRow["tensile_check"]);
            m_db.InsertAppendN(strCols, _dtRow["elongation_check"]);
            m_db.InsertAppendN(strCols, _dtRow["after_check"]);
            m_db.InsertAppendN(strCols, _dtRow["durability_check"]);
            m_db.InsertAppendN(strCols, _dtRow["quality_check"]);
            // The literal NOW() fills data_created, so the stored creation time comes from the
            // database server rather than from the row.
            m_db.InsertAppendN(strCols, "NOW()");
            m_db.InsertAppendN(strCols, _dtRow["data_creator"]);
            m_db.InsertAppendN(strCols, _dtRow["data_updater"]);
            strCols.Append(")");

            strSql += strCols.ToString();

            // When no row is affected the method returns before the key lookup, so the row keeps
            // its pending changes and buy_d is not touched.
            if (m_db.ExecuteNonQuery(strSql) <= 0)
                return false;

            // The generated key is read immediately after the insert, before SaveAfterBuy issues
            // another statement.
            int iMidx = m_db.GetLastInsertID();
            _dtRow[KeyField] = iMidx;

            // Local time is copied into data_created and data_updated so the in-memory row shows
            // timestamps without a reload; it can differ slightly from the server's NOW().
            DateTime dtToday = DateTime.Now;
            _dtRow["data_created"] = dtToday;
            _dtRow["data_updated"] = dtToday;
            // AcceptChanges marks the row as unchanged, so later change tracking starts from the
            // saved state.
            _dtRow.AcceptChanges();

            // Runs only after the key has been stored in the row, because SaveAfterBuy reads it
            // from _dtRow[KeyField].
            this.SaveAfterBuy(_dtRow);

            return true;
        }

        /// <summary>
        /// Flags the purchase line this inspection belongs to. It sets accept_yn to 1 and
        /// accept_ins_midx to the new inspection key on the buy_d row whose midx and seq equal the
        /// row's buy_midx and buy_seq. Those two fields are read from the row but are not inserted
        /// into acceptance_inspection.
        /// </summary>
        private void SaveAfterBuy(DataRow _dtRow)
        {
            string strSQL = string.Empty;

            strSQL = @"UPDATE buy_d AS a SET";
            strSQL += @" a.accept_yn = 1";
            strSQL += @" , a.accept_ins_midx = " + _dtRow[KeyField].ToString();
            strSQL += @" WHERE";
            strSQL += @" a.midx = " + _dtRow["buy_midx"].ToString();
            strSQL += @" AND a.seq = " + _dtRow["buy_seq"].ToString();

            // The result is discarded, so InsertRow still returns true when no buy_d line matches,
            // e.g. buy_midx 12 with buy_seq 3 and no such line.
            m_db.ExecuteNonQuerySilent(strSQL);
        }

        /// <summary>
        /// Updates a record by key after validating in EDIT mode. The insert's measurement and
        /// check columns are rewritten, and among the audit fields only data_updater changes;
        /// data_created and data_creator are left as stored.
        /// </summary>
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity)
                if (!this.IsValidInput(SaveMode.EDIT, _dtRow))
                    return false;

            string strSql;
            StringBuilder sbCols = new StringBuilder();

            strSql = @"UPDATE " + TableName + " SET ";
            m_db.UpdateAppendA(sbCols, _dtRow, "checkdate");
            m_db.UpdateAppendN(sbCols, _dtRow, "acc_code");
            m_db.UpdateAppendN(sbCols, _dtRow, "appearance_check");
            m_db.UpdateAppendN(sbCols, _dtRow, "exterior_check");
            m_db.UpdateAppendN(sbCols, _dtRow, "judgment_check");
            m_db.UpdateAppendN(sbCols, _dtRow, "basesize_blank");
            m_db.UpdateAppendN(sbCols, _dtRow, "basesize_range");
            m_db.UpdateAppendN(sbCols, _dtRow, "basesize_height");
            m_db.UpdateAppendN(sbCols, _dtRow, "basesize_length");
            m_db.UpdateAppendN(sbCols, _dtRow, "basesize_thickness");
            m_db.UpdateAppendN(sbCols, _dtRow, "ch_cover");
            m_db.UpdateAppendN(sbCols, _dtRow, "ch_handle");
            m_db.UpdateAppendN(sbCols, _dtRow, "mortis_width");
            m_db.UpdateAppendN(sbCols, _dtRow, "mortis_range");
            m_db.UpdateAppendN(sbCols, _dtRow, "mortis_height");
            m_db.UpdateAppendN(sbCols, _dtRow, "fc_diameter");
            m_db.UpdateAppendN(sbCols, _dtRow, "fc_depth");
            m_db.UpdateAppendN(sbCols, _dtRow, "fc_head");
            m_db.UpdateAppendN(sbCols, _dtRow, "fc_length");
            m_db.UpdateAppendN(sbCols, _dtRow, "fc_m6");
            m_db.UpdateAppendN(sbCols, _dtRow, "dl_a");
            m_db.UpdateAppendN(sbCols, _dtRow, "dl_b");
            m_db.UpdateAppendN(sbCols, _dtRow, "dl_c");
            m_db.UpdateAppendN(sbCols, _dtRow, "dl_length");
            m_db.UpdateAppendN(sbCols, _dtRow, "dl_width");
            m_db.UpdateAppendN(sbCols, _dtRow, "dl_thickness");
            m_db.UpdateAppendN(sbCols, _dtRow, "dfu_a");
            m_db.UpdateAppendN(sbCols, _dtRow, "dfu_c");
            m_db.UpdateAppendN(sbCols, _dtRow, "dfu_length");
            m_db.UpdateAppendN(sbCols, _dtRow, "dfu_thickness");
            m_db.UpdateAppendN(sbCols, _dtRow, "dfd_a");
            m_db.UpdateAppendN(sbCols, _dtRow, "dfd_b");
            m_db.UpdateAppendN(sbCols, _dtRow, "dfd_c");
            m_db.UpdateAppendN(sbCols, _dtRow, "dfd_length");
            m_db.UpdateAppendN(sbCols, _dtRow, "dfd_width");
            m_db.UpdateAppendN(sbCols, _dtRow, "dfd_thickness");
            m_db.UpdateAppendN(sbCols, _dtRow, "heat_total");
            m_db.UpdateAppendN(sbCols, _dtRow, "heat_over");
            m_db.UpdateAppendN(sbCols, _dtRow, "density");
            m_db.UpdateAppendN(sbCols, _dtRow, "temp_70");
            m_db.UpdateAppendN(sbCols, _dtRow, "temp_20");
            m_db.UpdateAppendN(sbCols, _dtRow, "hotshrink");
            m_db.UpdateAppendN(sbCols, _dtRow, "compression");
            m_db.UpdateAppendN(sbCols, _dtRow, "w_compress");
            m_db.UpdateAppendN(sbCols, _dtRow, "basis_weight");
            m_db.UpdateAppendN(sbCols, _dtRow, "cas_hazard");
            m_db.UpdateAppendN(sbCols, _dtRow, "sop_num");
            m_db.UpdateAppendN(sbCols, _dtRow, "tensile_num");
            m_db.UpdateAppendN(sbCols, _dtRow, "elongation_num");
            m_db.UpdateAppendN(sbCols, _dtRow, "sop_check");
            m_db.UpdateAppendN(sbCols, _dtRow, "tensile_check");
            m_db.UpdateAppendN(sbCols, _dtRow, "elongation_check");
            m_db.UpdateAppendN(sbCols, _dtRow, "after_check");
            m_db.UpdateAppendN(sbCols, _dtRow, "durability_check");
            m_db.UpdateAppendN(sbCols, _dtRow, "quality_check");
            m_db.UpdateAppendN(sbCols, _dtRow, "data_updater");

            // The WHERE clause is appended to the same builder after the last SET item, with the
            // key value formatted directly into the text; a key of 42 yields the key column name
            // followed by =42.
            sbCols.AppendFormat(" WHERE {0}={1}", KeyField, _dtRow[KeyField]);

            strSql += sbCols.ToString();

            // Returns false when no row matched the key, e.g. a record that was already deleted.
            if (m_db.ExecuteNonQuery(strSql) <= 0)
                return false;

            return true;
        }
        #endregion

        #region ▶ Delete ◀
        /// <summary>
        /// Deletes the record whose key equals _code, running IsValidDelete first unless the caller
        /// has already validated.
        /// </summary>
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity)
                if (!this.IsValidDelete(_code))
                    return false;

            // Zero affected rows means nothing matched the key; the user sees MSG_DEL_FAIL and the
            // call returns false.
            if (m_db.ExecuteDeleteN(TableName, KeyField, _code) <= 0)
            {
                MessageBox.Show(Resources.MSG_DEL_FAIL);
                return false;
            }

            return true;
        }
        #endregion

        #region ▶ Valid ◀
        /// <summary>
        /// Adds no checks of its own, so the result is exactly the base class's verdict for the
        /// given save mode.
        /// </summary>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (!base.IsValidInput(_saveMode, _dtRow))
                return false;

            return true;
        }

        /// <summary>
        /// Delegates entirely to the base delete check.
        /// </summary>
        public override bool IsValidDelete(string _code)
        {
            if (!base.IsValidDelete(_code))
                return false;

            return true;
        }
        #endregion

        #region ▶ Etc ◀
        /// <summary>
        /// Returns the base class's new row unchanged, with no table-specific defaults.
        /// </summary>
        public override DataRow GetNewRow(DataTable _dtTable)
        {
            DataRow newRow = base.GetNewRow(_dtTable);

            return newRow;
        }
        #endregion
    }
}
