/*
 * Builds and runs SQL for the lines of an acceptance inspection, where each line is a row of
 * measurements and check flags that belongs to one master row. Each write first runs IsValidInput
 * or IsValidDelete, unless the caller passes _isCheckedValidity = true to show the row was already
 * checked. InsertRow builds one INSERT from the row's values and then stamps and accepts the local
 * DataRow. UpdateRow rewrites the same measurement columns for the line matched by midx and seq.
 * DeleteRow removes lines by midx alone. Validation adds nothing beyond the TableBase checks.
 */
using System;
using System.Data;
using System.Globalization;
using System.Text;
using System.Windows;
using MjLib.DB;
using J3Main.Modules;

namespace J3Main.DbObject
{
     /**********************************************************************************************************
    * @class    : AcceptanceInspectionDetTable
    * @date     : 2017.11.09
    * @brief    : 입고검사 상세 테이블
    * --------------------------------------------------------
    * @history
    *   1) 2016.11.09 : 신규작성
    **********************************************************************************************************/
    internal class AcceptanceInspectionDetTable : TableBase
    {
        /// <summary>
        /// Master table of the inspection; each detail row belongs to one master row through midx.
        /// </summary>
        public const string MST_TABLE_NAME = "acceptance_inspection_m";
        /// <summary>
        /// Passed to the base constructor, and the queries below take the name from the TableName
        /// property rather than from this constant, so both must name the same table.
        /// </summary>
        public const string TABLE_NAME = "acceptance_inspection_d";

        /// <summary>
        /// Given to the base constructor as the first key column. InsertRow also reads the master
        /// code from the row through this constant, so the row must already carry it.
        /// </summary>
        private const string MAST_CODE = "midx";
        /// <summary>
        /// Second key column given to the base constructor. Nothing in this class assigns seq,
        /// unlike the category table, which issues its code with GetNewCode, so the caller must set
        /// the line number before InsertRow.
        /// </summary>
        private const string DET_SEQ = "seq";

        /// <summary>
        /// The key is two columns: midx (master) plus seq (line number within the master).
        /// </summary>
        public AcceptanceInspectionDetTable(Database _db) : base(_db, AcceptanceInspectionDetTable.TABLE_NAME, AcceptanceInspectionDetTable.MAST_CODE, true, AcceptanceInspectionDetTable.DET_SEQ, true) { }

        /// <summary>
        /// 입고검사 상세 테이블에 새로운 Row를 추가한다.
        /// </summary>
        public override bool InsertRow(System.Data.DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // 입력값 체크
            if (false == _isCheckedValidity && false == IsValidInput(SaveMode.ADDNEW, _dtRow))
            {
                // Nothing is sent to the database on this path, and the DataRow keeps its pending
                // added state, so the caller can correct it and try again.
                return false;
            }

            string strQuery;

            // The VALUES part is collected in its own builder and joined to the column list only
            // after the last value, so the two halves can be read side by side.
            StringBuilder insertClause = new StringBuilder();

            // The column list must stay in the same order as the append calls below; adding a
            // column needs a matching append in the same place.
            strQuery = string.Format("INSERT INTO {0} (midx, seq, appearance_check, exterior1_check, exterior2_check,", this.TableName);
            strQuery += " basesize_blank1, basesize_blank2, basesize_blank3, basesize_blank4, basesize_blank5, basesize_blank6,";
            strQuery += " basesize_width, basesize_height, basesize_length, basesize_thickness,";
            strQuery += " ch_cover, ch_handle, mortis_width, mortis_range, mortis_height, fc_diameter, fc_depth, fc_head, fc_length, fc_m6,";
            strQuery += " dl_a, dl_b, dl_c, dl_length, dl_width, dl_thickness, dfu_a, dfu_c, dfu_length, dfu_thickness, dfd_a, dfd_b, dfd_c, dfd_length,";
            strQuery += " dfd_width, dfd_thickness, heat_total, heat_over, density, temp_70, temp_20, hotshrink,";
            strQuery += " compression, w_compress, basis_weight, cas_hazard, sop_num, tensile_num, elongation_num,";
            strQuery += " sop_check, tensile_check, elongation_check, after_check, durability_check, stoptime_check,";
            // data_updated is not in this column list, so on insert the database gives it whatever
            // default the table defines; only the local copy is set further down.
            strQuery += " data_created, data_creator, data_updater) VALUES (";
            // midx is appended through the quoted variant while seq and the measurements use the
            // numeric variant, so the two are formatted differently in the SQL.
            m_db.InsertAppendA(insertClause, _dtRow[AcceptanceInspectionDetTable.MAST_CODE]);
            m_db.InsertAppendN(insertClause, _dtRow[AcceptanceInspectionDetTable.DET_SEQ]);
            // Each name must be a column of the row's DataTable. The DataRow indexer throws
            // ArgumentException for an unknown name, and it does so before any SQL is sent.
            m_db.InsertAppendN(insertClause, _dtRow["appearance_check"]);
            m_db.InsertAppendN(insertClause, _dtRow["exterior1_check"]);
            m_db.InsertAppendN(insertClause, _dtRow["exterior2_check"]);
            m_db.InsertAppendN(insertClause, _dtRow["basesize_blank1"]);
            m_db.InsertAppendN(insertClause, _dtRow["basesize_blank2"]);
            m_db.InsertAppendN(insertClause, _dtRow["basesize_blank3"]);
            m_db.InsertAppendN(insertClause, _dtRow["basesize_blank4"]);
            m_db.InsertAppendN(insertClause, _dtRow["basesize_blank5"]);
            m_db.InsertAppendN(insertClause, _dtRow["basesize_blank6"]);
            m_db.InsertAppendN(insertClause, _dtRow["basesize_width"]);
            m_db.InsertAppendN(insertClause, _dtRow["basesize_height"]);
            m_db.InsertAppendN(insertClause, _dtRow["basesize_length"]);
            m_db.InsertAppendN(insertClause, _dtRow["basesize_thickness"]);
            m_db.InsertAppendN(insertClause, _dtRow["ch_cover"]);
            m_db.InsertAppendN(insertClause, _dtRow["ch_handle"]);
            m_db.InsertAppendN(insertClause, _dtRow["mortis_width"]);
            m_db.InsertAppendN(insertClause, _dtRow["mortis_range"]);
            m_db.InsertAppendN(insertClause, _dtRow["mortis_height"]);
            m_db.InsertAppendN(insertClause, _dtRow["fc_diameter"]);
            m_db.InsertAppendN(insertClause, _dtRow["fc_depth"]);
            m_db.InsertAppendN(insertClause, _dtRow["fc_head"]);
            m_db.InsertAppendN(insertClause, _dtRow["fc_length"]);
            m_db.InsertAppendN(insertClause, _dtRow["fc_m6"]);
            m_db.InsertAppendN(insertClause, _dtRow["dl_a"]);
            m_db.InsertAppendN(insertClause, _dtRow["dl_b"]);
            m_db.InsertAppendN(insertClause, _dtRow["dl_c"]);
            m_db.InsertAppendN(insertClause, _dtRow["dl_length"]);
            m_db.InsertAppendN(insertClause, _dtRow["dl_width"]);
            m_db.InsertAppendN(insertClause, _dtRow["dl_thickness"]);
            // The dfu group has no _b or _width columns, unlike dl and dfd. The UPDATE list below
            // follows the same gap, so a column added to one group has to be added in both
            // methods.
            m_db.InsertAppendN(insertClause, _dtRow["dfu_a"]);
            m_db.InsertAppendN(insertClause, _dtRow["dfu_c"]);
            m_db.InsertAppendN(insertClause, _dtRow["dfu_length"]);
            m_db.InsertAppendN(insertClause, _dtRow["dfu_thickness"]);
            m_db.InsertAppendN(insertClause, _dtRow["dfd_a"]);
            m_db.InsertAppendN(insertClause, _dtRow["dfd_b"]);
            m_db.InsertAppendN(insertClause, _dtRow["dfd_c"]);
            m_db.InsertAppendN(insertClause, _dtRow["dfd_length"]);
            m_db.InsertAppendN(insertClause, _dtRow["dfd_width"]);
            m_db.InsertAppendN(insertClause, _dtRow["dfd_thickness"]);
            m_db.InsertAppendN(insertClause, _dtRow["heat_total"]);
            m_db.InsertAppendN(insertClause, _dtRow["heat_over"]);
            m_db.InsertAppendN(insertClause, _dtRow["density"]);
            m_db.InsertAppendN(insertClause, _dtRow["temp_70"]);
            m_db.InsertAppendN(insertClause, _dtRow["temp_20"]);
            m_db.InsertAppendN(insertClause, _dtRow["hotshrink"]);
            m_db.InsertAppendN(insertClause, _dtRow["compression"]);
            m_db.InsertAppendN(insertClause, _dtRow["w_compress"]);
            m_db.InsertAppendN(insertClause, _dtRow["basis_weight"]);
            m_db.InsertAppendN(insertClause, _dtRow["cas_hazard"]);
            m_db.InsertAppendN(insertClause, _dtRow["sop_num"]);
            m_db.InsertAppendN(insertClause, _dtRow["tensile_num"]);
            m_db.InsertAppendN(insertClause, _dtRow["elongation_num"]);
            m_db.InsertAppendN(insertClause, _dtRow["sop_check"]);
            m_db.InsertAppendN(insertClause, _dtRow["tensile_check"]);
            m_db.InsertAppendN(insertClause, _dtRow["elongation_check"]);
            m_db.InsertAppendN(insertClause, _dtRow["after_check"]);
            m_db.InsertAppendN(insertClause, _dtRow["durability_check"]);
            m_db.InsertAppendN(insertClause, _dtRow["stoptime_check"]);
            // data_created comes from the server clock; the local row copy below uses the client
            // clock, so the two can differ.
            m_db.InsertAppendN(insertClause, "NOW()");
            // Creator and updater are taken from the row as they are supplied; this method does
            // not fill them in.
            m_db.InsertAppendN(insertClause, _dtRow["data_creator"]);
            m_db.InsertAppendN(insertClause, _dtRow["data_updater"]);
            // There are 63 names in the column list, and 63 values are appended: 60 row fields,
            // NOW() and the two user fields. A count mismatch makes the server reject the
            // statement.
            insertClause.Append(")");

            // 완성된 Query
            strQuery += insertClause.ToString();
            // Success depends on the affected-row count. A one-row insert returns 1, and zero or
            // less is treated as failure, which leaves the local row unstamped and still pending.
            if (0 >= m_db.ExecuteNonQuery(strQuery))
            {
                return false;
            }

            // The timestamps are filled in locally so the grid shows them without reloading.
            // AcceptChanges then marks the row unchanged, so it is not saved again as a new row.
            System.DateTime dtNow = System.DateTime.Now;
            // One timestamp is used for both fields, so a new line shows the same created and
            // updated time until it is reloaded.
            _dtRow["data_created"] = dtNow;
            _dtRow["data_updated"] = dtNow;
            _dtRow.AcceptChanges();

            return true;
        }

        /// <summary>
        /// 입고검사 상세 테이블을 수정한다.
        /// </summary>
        public override bool UpdateRow(System.Data.DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // 입력값 체크
            if (false == _isCheckedValidity && false == IsValidInput(SaveMode.EDIT, _dtRow))
            {
                return false;
            }

            string strQuery;

            // Despite its name, this builder holds the SET assignments and then the WHERE clause
            // of the UPDATE.
            StringBuilder insertClause = new StringBuilder();
            strQuery = string.Format("UPDATE {0} SET ", this.TableName);
            // midx, seq and data_created are not in the SET list, so an update never moves a line
            // to another master or renumbers it.
            m_db.UpdateAppendN(insertClause, _dtRow, "appearance_check");
            m_db.UpdateAppendN(insertClause, _dtRow, "exterior1_check");
            m_db.UpdateAppendN(insertClause, _dtRow, "exterior2_check");
            m_db.UpdateAppendN(insertClause, _dtRow, "basesize_blank1");
            m_db.UpdateAppendN(insertClause, _dtRow, "basesize_blank2");
            m_db.UpdateAppendN(insertClause, _dtRow, "basesize_blank3");
            m_db.UpdateAppendN(insertClause, _dtRow, "basesize_blank4");
            m_db.UpdateAppendN(insertClause, _dtRow, "basesize_blank5");
            m_db.UpdateAppendN(insertClause, _dtRow, "basesize_blank6");
            m_db.UpdateAppendN(insertClause, _dtRow, "basesize_width");
            m_db.UpdateAppendN(insertClause, _dtRow, "basesize_height");
            m_db.UpdateAppendN(insertClause, _dtRow, "basesize_length");
            m_db.UpdateAppendN(insertClause, _dtRow, "basesize_thickness");
            m_db.UpdateAppendN(insertClause, _dtRow, "ch_cover");
            m_db.UpdateAppendN(insertClause, _dtRow, "ch_handle");
            m_db.UpdateAppendN(insertClause, _dtRow, "mortis_width");
            m_db.UpdateAppendN(insertClause, _dtRow, "mortis_range");
            m_db.UpdateAppendN(insertClause, _dtRow, "mortis_height");
            m_db.UpdateAppendN(insertClause, _dtRow, "fc_diameter");
            m_db.UpdateAppendN(insertClause, _dtRow, "fc_depth");
            m_db.UpdateAppendN(insertClause, _dtRow, "fc_head");
            m_db.UpdateAppendN(insertClause, _dtRow, "fc_length");
            m_db.UpdateAppendN(insertClause, _dtRow, "fc_m6");
            m_db.UpdateAppendN(insertClause, _dtRow, "dl_a");
            m_db.UpdateAppendN(insertClause, _dtRow, "dl_b");
            m_db.UpdateAppendN(insertClause, _dtRow, "dl_c");
            m_db.UpdateAppendN(insertClause, _dtRow, "dl_length");
            m_db.UpdateAppendN(insertClause, _dtRow, "dl_width");
            m_db.UpdateAppendN(insertClause, _dtRow, "dl_thickness");
            m_db.UpdateAppendN(insertClause, _dtRow, "dfu_a");
            m_db.UpdateAppendN(insertClause, _dtRow, "dfu_c");
            m_db.UpdateAppendN(insertClause, _dtRow, "dfu_length");
            m_db.UpdateAppendN(insertClause, _dtRow, "dfu_thickness");
            m_db.UpdateAppendN(insertClause, _dtRow, "dfd_a");
            m_db.UpdateAppendN(insertClause, _dtRow, "dfd_b");
            m_db.UpdateAppendN(insertClause, _dtRow, "dfd_c");
            m_db.UpdateAppendN(insertClause, _dtRow, "dfd_length");
            m_db.UpdateAppendN(insertClause, _dtRow, "dfd_width");
            m_db.UpdateAppendN(insertClause, _dtRow, "dfd_thickness");
            m_db.UpdateAppendN(insertClause, _dtRow, "heat_total");
            m_db.UpdateAppendN(insertClause, _dtRow, "heat_over");
            m_db.UpdateAppendN(insertClause, _dtRow, "density");
            m_db.UpdateAppendN(insertClause, _dtRow, "temp_70");
            m_db.UpdateAppendN(insertClause, _dtRow, "temp_20");
            m_db.UpdateAppendN(insertClause, _dtRow, "hotshrink");
            m_db.UpdateAppendN(insertClause, _dtRow, "compression");
            m_db.UpdateAppendN(insertClause, _dtRow, "w_compress");
            m_db.UpdateAppendN(insertClause, _dtRow, "basis_weight");
            m_db.UpdateAppendN(insertClause, _dtRow, "cas_hazard");
            m_db.UpdateAppendN(insertClause, _dtRow, "sop_num");
            m_db.UpdateAppendN(insertClause, _dtRow, "tensile_num");
            m_db.UpdateAppendN(insertClause, _dtRow, "elongation_num");
            m_db.UpdateAppendN(insertClause, _dtRow, "sop_check");
            m_db.UpdateAppendN(insertClause, _dtRow, "tensile_check");
            m_db.UpdateAppendN(insertClause, _dtRow, "elongation_check");
            m_db.UpdateAppendN(insertClause, _dtRow, "after_check");
            m_db.UpdateAppendN(insertClause, _dtRow, "durability_check");
            m_db.UpdateAppendN(insertClause, _dtRow, "stoptime_check");
            // data_updater is set here, but data_updated is not in the SET list. This method
            // therefore leaves that column, and the local row's copy of it, as they were, unlike
            // InsertRow, which stamps both times.
            m_db.UpdateAppendN(insertClause, _dtRow, "data_updater");

            // Both key parts are needed in WHERE; with midx alone, every line of the inspection
            // would be overwritten with this row's values.
            insertClause.AppendFormat(CultureInfo.InvariantCulture, " WHERE {0}={1} AND {2}={3}",
                this.KeyField, Convert.ToInt64(_dtRow[this.KeyField], CultureInfo.InvariantCulture),
                this.KeyField2, Convert.ToInt64(_dtRow[this.KeyField2], CultureInfo.InvariantCulture));
            // 완성된 Query
            strQuery += insertClause.ToString();

            // Zero affected rows, for example when the midx and seq pair no longer matches a
            // stored line, returns false. The row is not accepted on either path here, so it stays
            // marked as modified for the caller to handle.
            if (0 >= m_db.ExecuteNonQuery(strQuery))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 입고검사 상세 테이블 Row를 삭제한다.
        /// </summary>
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            // 삭제시 입력값 체크
            if (true != _isCheckedValidity && true != IsValidDelete(_code))
            {
                return false;
            }

            // The delete filters on midx only, so it removes every detail line of that inspection,
            // not a single seq.
            if (0 >= m_db.ExecuteDeleteN(this.TableName, this.KeyField, _code))
            {
                // Only this failure raises a message from this method itself. A false result from
                // IsValidDelete returns silently here.
                MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 입력 상태의 유효성을 체크한다.
        /// </summary>
        public override bool IsValidInput(SaveMode _saveMode, System.Data.DataRow _dtRow)
        {
            // No field rules apply beyond the base checks; the measured values are saved as
            // entered.
            if (false == base.IsValidInput(_saveMode, _dtRow))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 삭제시 유효성을 확인한다.
        /// </summary>
        public override bool IsValidDelete(string _code)
        {
            // Delete validation is only the base check. Unlike the category table, there is no
            // protected default code and no reference check before every line of the master is
            // removed.
            if (false == base.IsValidDelete(_code))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Adds no defaults of its own, so a new row comes straight from the base class, and midx
        /// and seq still have to be filled in before InsertRow can use them.
        /// </summary>
        public override DataRow GetNewRow(DataTable _dtTable)
        {
            return base.GetNewRow(_dtTable);
        }
    }
}
