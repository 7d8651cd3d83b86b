/*
 * Stores acceptance-inspection header records and links each new one to a purchase line. InsertRow
 * validates the row, writes the header with hand-built SQL, reads the generated key back into the
 * row, and then SaveAfterBuy stamps that key onto the matching buy_d line. LoadDataTable finds
 * inspections only through that buy_d link, joined to the detail table and to product_m. UpdateRow
 * and DeleteRow both key on midx, and DeleteRow clears detail rows in acceptance_inspection_d
 * before the header. All SQL runs through the Database instance held by the base class, except
 * LoadDataTable, which queries GVar.Db.
 */
using System;
using System.Data;
using System.Text;

using MjLib.DB;

using J3Main.Properties;

namespace J3Main.DbObject
{
    /// <summary>
    /// TableBase subclass for the header table; the detail table is touched only by DeleteRow and
    /// LoadDataTable.
    /// </summary>
    internal class AcceptanceInspectionMstTable : TableBase
    {
        public const string TABLE_NAME = "acceptance_inspection_m";
        /// <summary>
        /// Detail table name; DeleteRow clears its rows by the same midx column as the header, and
        /// LoadDataTable joins it on m.midx=d.midx.
        /// </summary>
        public const string TABLE_DET_NAME = "acceptance_inspection_d";
        public const string CODE_FIELD = "midx";


        public AcceptanceInspectionMstTable(Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD, true)
        {
        }

        /// <summary>
        /// Returns false, with nothing written, when validation fails or the INSERT reports no
        /// affected rows. Passing _isCheckedValidity as true skips IsValidInput for callers that
        /// already validated. On success the row receives its generated key and timestamps, is
        /// marked unchanged, and its buy_d line is flagged. The row must also carry buy_midx and
        /// buy_seq columns, which SaveAfterBuy reads even though they are not inserted.
        /// </summary>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity)
                if (!IsValidInput(SaveMode.ADDNEW, _dtRow))
                    return false;

            string sQuery;
            StringBuilder sbFieldQuery = new StringBuilder();

            // The column list here and the value appends below are paired purely by position: 50
            // columns and 50 appends. Adding or moving a column means editing both lists in the
            // same order, or values land in the wrong columns.
            sQuery = "INSERT INTO acceptance_inspection_m (checkdate, acc_code, judg_appearance_check, judg_exterior1_check, judg_exterior2_check,";
            sQuery += " judg_basesize_blank, judg_basesize_width, judg_basesize_height, judg_basesize_length, judg_basesize_thickness,";
            sQuery += " judg_ch_cover, judg_ch_handle, judg_mortis_width, judg_mortis_range, judg_mortis_height, judg_fc_diameter, judg_fc_depth,";
            sQuery += " judg_fc_head, judg_fc_length, judg_fc_m6, judg_dl, judg_dfu, judg_dfd,";
            sQuery += " judg_heat_total, judg_heat_over, judg_density, judg_temp_70, judg_temp_20, judg_hotshrink,judg_compression, ";
            sQuery += " judg_w_compress, judg_basis_weight, judg_cas_hazard, judg_sop_num, judg_tensile_num, judg_elongation_num,";
            sQuery += " judg_sop_check, judg_tensile_check, judg_elongation_check, judg_after_check, judg_durability_check, judg_stoptime_check,";
            sQuery += " mineralwool_check, publisher, pubdate, pubnum, result,";
            sQuery += " data_created, data_creator, data_updater) VALUES (";

            // Each column uses the A, N or D append variant chosen for it; checkdate goes through
            // the A variant here but through the D variant in UpdateRow.
            m_db.InsertAppendA(sbFieldQuery, _dtRow["checkdate"]);
            m_db.InsertAppendN(sbFieldQuery, _dtRow["acc_code"]);
            m_db.InsertAppendN(sbFieldQuery, _dtRow["judg_appearance_check"]);
            m_db.InsertAppendN(sbFieldQuery, _dtRow["judg_exterior1_check"]);
            m_db.InsertAppendN(sbFieldQuery, _dtRow["judg_exterior2_check"]);
            m_db.InsertAppendN(sbFieldQuery, _dtRow["judg_basesize_blank"]);
            m_db.InsertAppendN(sbFieldQuery, _dtRow["judg_basesize_width"]);
            m_db.InsertAppendN(sbFieldQuery, _dtRow["judg_basesize_height"]);
            m_db.InsertAppendN(sbFieldQuery, _dtRow["judg_basesize_length"]);
            m_db.InsertAppendN(sbFieldQuery, _dtRow["judg_basesize_thickness"]);
            m_db.InsertAppendN(sbFieldQuery, _dtRow["judg_ch_cover"]);
            m_db.InsertAppendN(sbFieldQuery, _dtRow["judg_ch_handle"]);
            m_db.InsertAppendN(sbFieldQuery, _dtRow["judg_mortis_width"]);
            m_db.InsertAppendN(sbFieldQuery, _dtRow["judg_mortis_range"]);
            m_db.InsertAppendN(sbFieldQuery, _dtRow["judg_mortis_height"]);
            m_db.InsertAppendN(sbFieldQuery, _dtRow["judg_fc_diameter"]);
            m_db.InsertAppendN(sbFieldQuery, _dtRow["judg_fc_depth"]);
            m_db.InsertAppendN(sbFieldQuery, _dtRow["judg_fc_head"]);
            m_db.InsertAppendN(sbFieldQuery, _dtRow["judg_fc_length"]);
            m_db.InsertAppendN(sbFieldQuery, _dtRow["judg_fc_m6"]);
            m_db.InsertAppendN(sbFieldQuery, _dtRow["judg_dl"]);
            m_db.InsertAppendN(sbFieldQuery, _dtRow["judg_dfu"]);
            m_db.InsertAppendN(sbFieldQuery, _dtRow["judg_dfd"]);
            m_db.InsertAppendN(sbFieldQuery, _dtRow["judg_heat_total"]);
            m_db.InsertAppendN(sbFieldQuery, _dtRow["judg_heat_over"]);
            m_db.InsertAppendN(sbFieldQuery, _dtRow["judg_density"]);
            m_db.InsertAppendN(sbFieldQuery, _dtRow["judg_temp_70"]);
            m_db.InsertAppendN(sbFieldQuery, _dtRow["judg_temp_20"]);
            m_db.InsertAppendN(sbFieldQuery, _dtRow["judg_hotshrink"]);
            m_db.InsertAppendN(sbFieldQuery, _dtRow["judg_compression"]);
            m_db.InsertAppendN(sbFieldQuery, _dtRow["judg_w_compress"]);
            m_db.InsertAppendN(sbFieldQuery, _dtRow["judg_basis_weight"]);
            m_db.InsertAppendN(sbFieldQuery, _dtRow["judg_cas_hazard"]);
            m_db.InsertAppendN(sbFieldQuery, _dtRow["judg_sop_num"]);
            m_db.InsertAppendN(sbFieldQuery, _dtRow["judg_tensile_num"]);
            m_db.InsertAppendN(sbFieldQuery, _dtRow["judg_elongation_num"]);
            m_db.InsertAppendN(sbFieldQuery, _dtRow["judg_sop_check"]);
            m_db.InsertAppendN(sbFieldQuery, _dtRow["judg_tensile_check"]);
            m_db.InsertAppendN(sbFieldQuery, _dtRow["judg_elongation_check"]);
            m_db.InsertAppendN(sbFieldQuery, _dtRow["judg_after_check"]);
            m_db.InsertAppendN(sbFieldQuery, _dtRow["judg_durability_check"]);
            m_db.InsertAppendN(sbFieldQuery, _dtRow["judg_stoptime_check"]);
            m_db.InsertAppendN(sbFieldQuery, _dtRow["mineralwool_check"]);
            m_db.InsertAppendA(sbFieldQuery, _dtRow["publisher"]);
            m_db.InsertAppendD(sbFieldQuery, _dtRow["pubdate"]);
            m_db.InsertAppendA(sbFieldQuery, _dtRow["pubnum"]);
            m_db.InsertAppendN(sbFieldQuery, _dtRow["result"]);
            // The data_created slot gets the NOW() expression instead of a row value; data_updated
            // is not in the column list, yet the in-memory row's data_updated is still set after
            // the insert.
            m_db.InsertAppendN(sbFieldQuery, "NOW()");
            m_db.InsertAppendN(sbFieldQuery, _dtRow["data_creator"]);
            m_db.InsertAppendN(sbFieldQuery, _dtRow["data_updater"]);
            sbFieldQuery.Append(")");

            sQuery += sbFieldQuery.ToString();

            // A count of zero or less means nothing was written, so the row gets no key and
            // SaveAfterBuy is skipped.
            if (m_db.ExecuteNonQuery(sQuery) <= 0)
                return false;

            // The generated key is read right after the insert, before any other statement runs
            // here, and copied into the row so SaveAfterBuy can link buy_d to it.
            int lasty_insert_id = m_db.GetLastInsertID();

            _dtRow[KeyField] = lasty_insert_id;

            // One client timestamp fills both created and updated in the row, so the two match
            // each other but need not equal the value stored by NOW().
            DateTime dtCurrnet = DateTime.Now;
            _dtRow["data_created"] = dtCurrnet;
            _dtRow["data_updated"] = dtCurrnet;

            // AcceptChanges marks the row unchanged, so the caller's DataTable no longer treats it
            // as pending.
            _dtRow.AcceptChanges();

            // Runs only after a successful insert, because it needs the new key.
            SaveAfterBuy(_dtRow);


            return true;
        }

        /// <summary>
        /// Marks the purchase line identified by buy_midx and buy_seq as accepted by setting
        /// accept_yn to 1, and stores the inspection key in accept_ins_midx. The outcome of this
        /// update is not checked. InsertRow therefore returns true even when no buy_d line matched,
        /// and such a header cannot then be found by LoadDataTable.
        /// </summary>
        private void SaveAfterBuy(DataRow _dtRow)
        {
            string sSql = string.Empty;

            sSql = "UPDATE buy_d AS a SET";
            sSql = sSql  + " a.accept_yn = 1";
            sSql = sSql + " , a.accept_ins_midx = " + _dtRow[KeyField].ToString();
            sSql = sSql + " WHERE";
            sSql = sSql + " a.midx = " + _dtRow["buy_midx"].ToString();
            sSql = sSql + " AND a.seq = " + _dtRow["buy_seq"].ToString();
            m_db.ExecuteNonQuerySilent(sSql);
        }

        /// <summary>
        /// Rewrites every judgment column plus the publisher fields, result and data_updater for
        /// the row whose key matches. checkdate is updated but acc_code is not, so the code set at
        /// insert stays fixed. Returns false when validation fails or no row is affected, for
        /// example when the key no longer exists. On success only data_updated is refreshed in
        /// memory before AcceptChanges.
        /// </summary>
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity)
                if (!IsValidInput(SaveMode.EDIT, _dtRow))
                    return false;

            string sQuery;
            StringBuilder sbUpdateQuery = new StringBuilder();

            sQuery = string.Format("UPDATE {0} SET ", TABLE_NAME);

            m_db.UpdateAppendD(sbUpdateQuery, _dtRow, "checkdate");
            m_db.UpdateAppendN(sbUpdateQuery, _dtRow, "judg_appearance_check");
            m_db.UpdateAppendN(sbUpdateQuery, _dtRow, "judg_exterior1_check");
            m_db.UpdateAppendN(sbUpdateQuery, _dtRow, "judg_exterior2_check");
            m_db.UpdateAppendN(sbUpdateQuery, _dtRow, "judg_basesize_blank");
            m_db.UpdateAppendN(sbUpdateQuery, _dtRow, "judg_basesize_width");
            m_db.UpdateAppendN(sbUpdateQuery, _dtRow, "judg_basesize_height");
            m_db.UpdateAppendN(sbUpdateQuery, _dtRow, "judg_basesize_length");
            m_db.UpdateAppendN(sbUpdateQuery, _dtRow, "judg_basesize_thickness");
            m_db.UpdateAppendN(sbUpdateQuery, _dtRow, "judg_ch_cover");
            m_db.UpdateAppendN(sbUpdateQuery, _dtRow, "judg_ch_handle");
            m_db.UpdateAppendN(sbUpdateQuery, _dtRow, "judg_mortis_width");
            m_db.UpdateAppendN(sbUpdateQuery, _dtRow, "judg_mortis_range");
            m_db.UpdateAppendN(sbUpdateQuery, _dtRow, "judg_mortis_height");
            m_db.UpdateAppendN(sbUpdateQuery, _dtRow, "judg_fc_diameter");
            m_db.UpdateAppendN(sbUpdateQuery, _dtRow, "judg_fc_depth");
            m_db.UpdateAppendN(sbUpdateQuery, _dtRow, "judg_fc_head");
            m_db.UpdateAppendN(sbUpdateQuery, _dtRow, "judg_fc_length");
            m_db.UpdateAppendN(sbUpdateQuery, _dtRow, "judg_fc_m6");
            m_db.UpdateAppendN(sbUpdateQuery, _dtRow, "judg_dl");
            m_db.UpdateAppendN(sbUpdateQuery, _dtRow, "judg_dfu");
            m_db.UpdateAppendN(sbUpdateQuery, _dtRow, "judg_dfd");
            m_db.UpdateAppendN(sbUpdateQuery, _dtRow, "judg_heat_total");
            m_db.UpdateAppendN(sbUpdateQuery, _dtRow, "judg_heat_over");
            m_db.UpdateAppendN(sbUpdateQuery, _dtRow, "judg_density");
            m_db.UpdateAppendN(sbUpdateQuery, _dtRow, "judg_temp_70");
            m_db.UpdateAppendN(sbUpdateQuery, _dtRow, "judg_temp_20");
            m_db.UpdateAppendN(sbUpdateQuery, _dtRow, "judg_hotshrink");
            m_db.UpdateAppendN(sbUpdateQuery, _dtRow, "judg_compression");
            m_db.UpdateAppendN(sbUpdateQuery, _dtRow, "judg_w_compress");
            m_db.UpdateAppendN(sbUpdateQuery, _dtRow, "judg_basis_weight");
            m_db.UpdateAppendN(sbUpdateQuery, _dtRow, "judg_cas_hazard");
            m_db.UpdateAppendN(sbUpdateQuery, _dtRow, "judg_sop_num");
            m_db.UpdateAppendN(sbUpdateQuery, _dtRow, "judg_tensile_num");
            m_db.UpdateAppendN(sbUpdateQuery, _dtRow, "judg_elongation_num");
            m_db.UpdateAppendN(sbUpdateQuery, _dtRow, "judg_sop_check");
            m_db.UpdateAppendN(sbUpdateQuery, _dtRow, "judg_tensile_check");
            m_db.UpdateAppendN(sbUpdateQuery, _dtRow, "judg_elongation_check");
            m_db.UpdateAppendN(sbUpdateQuery, _dtRow, "judg_after_check");
            m_db.UpdateAppendN(sbUpdateQuery, _dtRow, "judg_durability_check");
            m_db.UpdateAppendN(sbUpdateQuery, _dtRow, "judg_stoptime_check");
            m_db.UpdateAppendN(sbUpdateQuery, _dtRow, "mineralwool_check");
            m_db.UpdateAppendA(sbUpdateQuery, _dtRow, "publisher");
            m_db.UpdateAppendD(sbUpdateQuery, _dtRow, "pubdate");
            m_db.UpdateAppendA(sbUpdateQuery, _dtRow, "pubnum");
            m_db.UpdateAppendN(sbUpdateQuery, _dtRow, "result");
            m_db.UpdateAppendN(sbUpdateQuery, _dtRow, "data_updater");
            // data_updated is set from the NOW() expression, not from the row.
            m_db.UpdateAppendN(sbUpdateQuery, "data_updated", "NOW()");


            // The key value is formatted straight into the WHERE clause, so the row must already
            // carry the key that InsertRow assigned.
            sbUpdateQuery.AppendFormat(" WHERE {0}={1}", KeyField, _dtRow[KeyField]);

            sQuery += sbUpdateQuery.ToString();

            if (m_db.ExecuteNonQuery(sQuery) <= 0)
                return false;

            _dtRow["data_updated"] = DateTime.Now;
            _dtRow.AcceptChanges();

            return true;
        }

        /// <summary>
        /// _code is the midx value shared by the header row and its detail rows.
        /// </summary>
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity)
                if (!IsValidDelete(_code))
                    return false;

            // Detail rows are deleted first and their count is ignored, so a header with no
            // details can still be deleted. If the header delete then fails, the detail rows stay
            // deleted.
            m_db.ExecuteDeleteN(TABLE_DET_NAME, CODE_FIELD, _code);

            if (m_db.ExecuteDeleteN(TableName, KeyField, _code) <= 0)
            {
                // The failure is shown to the user here, so callers receive false after the
                // message has already appeared.
                System.Windows.MessageBox.Show(Resources.MSG_DEL_FAIL);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Adds no checks of its own beyond the base rules.
        /// </summary>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (!base.IsValidInput(_saveMode, _dtRow))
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
        /// Returns the base row unchanged; no creator or updater fields are stamped here, so
        /// data_creator and data_updater hold whatever the caller sets.
        /// </summary>
        public override DataRow GetNewRow(DataTable _dtTable)
        {
            DataRow dtRow = base.GetNewRow(_dtTable);

            return dtRow;
        }

        /// <summary>
        /// Returns one row per detail record of the inspection linked to a buy_d line, with the lot
        /// number, product code, product name and norm alongside the header and detail columns. A
        /// non-numeric argument makes TryParse leave the value at 0, so "abc" queries
        /// accept_ins_midx = 0. Because all joins are inner, an inspection with no detail rows, no
        /// linked buy_d line or a product code missing from product_m yields an empty table. If
        /// several buy_d lines point at the same inspection, each detail row repeats once per line.
        /// </summary>
        public System.Data.DataTable LoadDataTable(string sAcc_Midx)
        {
            DataTable dtD = new DataTable();
            long nAccMidx;
            long.TryParse(sAcc_Midx, out nAccMidx);
            #region [QUERY] 수입검사 조회
            string sQuery = " SELECT b.lot_num, b.pcode, p.name AS pname, p.norm, m.midx, m.checkdate, m.acc_code, m.publisher, m.pubdate, m.pubnum, m.result,";
            sQuery += " m.judg_appearance_check, m.judg_exterior1_check, m.judg_exterior2_check, m.judg_basesize_blank, m.judg_basesize_width, m.judg_basesize_height, m.judg_basesize_length, m.judg_basesize_thickness,";
            sQuery += " m.judg_ch_cover, m.judg_ch_handle, m.judg_mortis_width, m.judg_mortis_range, m.judg_mortis_height, m.judg_fc_diameter, m.judg_fc_depth, m.judg_fc_head, m.judg_fc_length, m.judg_fc_m6, ";
            sQuery += " m.judg_dl, m.judg_dfu, m.judg_dfd, m.judg_heat_total, m.judg_heat_over, m.judg_density, m.judg_temp_70, m.judg_temp_20,";
            sQuery += " m.judg_hotshrink, m.judg_compression, m.judg_w_compress, m.judg_basis_weight, m.judg_cas_hazard, m.judg_sop_num, m.judg_tensile_num, m.judg_elongation_num, m.judg_sop_check,";
            sQuery += " m.judg_tensile_check, m.judg_elongation_check, m.judg_after_check, m.judg_durability_check, m.judg_stoptime_check, m.mineralwool_check, m.firecappin,";
            sQuery += " d.seq, d.appearance_check, d.exterior1_check, d.exterior2_check, d.basesize_width, d.basesize_height, d.basesize_length, d.basesize_thickness,";
            sQuery += " d.basesize_blank1, d.basesize_blank2, d.basesize_blank3, d.basesize_blank4, d.basesize_blank5, d.basesize_blank6,";
            sQuery += " d.ch_cover, d.ch_handle, d.mortis_width, d.mortis_range, d.mortis_height, d.fc_diameter, d.fc_depth, d.fc_head, d.fc_length, d.fc_m6, ";
            sQuery += " d.dl_a, d.dl_b, d.dl_c, d.dl_length, d.dl_width, d.dl_thickness, d.dfu_a, d.dfu_c, d.dfu_length, d.dfu_thickness, ";
            sQuery += " d.dfd_a, d.dfd_b, d.dfd_c, d.dfd_length, d.dfd_width, d.dfd_thickness, d.heat_total, d.heat_over, d.density, d.temp_70, d.temp_20,";
            sQuery += " d.hotshrink, d.compression, d.w_compress, d.basis_weight, d.cas_hazard, d.sop_num, d.tensile_num, d.elongation_num, d.sop_check,";
            sQuery += " d.tensile_check, d.elongation_check, d.after_check, d.durability_check, d.stoptime_check,";
            sQuery += " m.data_created, m.data_creator, m.data_updated, m.data_updater ";
            sQuery += " from acceptance_inspection_m AS m ";
            sQuery += " INNER JOIN acceptance_inspection_d AS d ON m.midx=d.midx";
            // This join relies on the accept_ins_midx link that SaveAfterBuy writes.
            sQuery += " INNER JOIN buy_d AS b ON m.midx=b.accept_ins_midx";
            sQuery += " INNER JOIN product_m AS p ON b.pcode=p.code ";
            sQuery += " WHERE ";
            sQuery += " b.accept_ins_midx = " + nAccMidx.ToString();
            #endregion

            // Uses GVar.Db rather than the instance passed to the constructor; the empty DataTable
            // created above is simply replaced.
            dtD = GVar.Db.GetDataTable(sQuery, true, false);

            return dtD;
        }

    }
}
