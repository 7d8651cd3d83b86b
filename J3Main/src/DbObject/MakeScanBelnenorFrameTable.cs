/*
 * Saves scan and inspection records for frames into makescan_belnenor_frame, one row per pair of
 * midx and seq that the caller must fill in before inserting. Inserts and deletes work on the
 * whole row, while edits go through the field-name UpdateRow overload, which writes one column
 * plus data_updater per call. IsValidInput runs the base checks and then length limits before any
 * insert or edit unless the caller says it already validated. After each successful write the
 * DataRow gets local timestamps and AcceptChanges, so the in-memory row matches what was just
 * saved and counts as unchanged.
 */
using J3Main.Properties;
using MjLib;
using MjLib.DB;
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;

namespace J3Main.DbObject
{
    class MakeScanBelnenorFrameTable : TableBase
    {
        #region Field
        public const string TABLE_NAME = "makescan_belnenor_frame";
        const string MAST_CODE = "midx";
        const string DET_SEQ = "seq";
        #endregion

        #region Constructor
        /// <summary>
        /// Passes midx and seq to the base as the two key fields; the later WHERE clauses and the
        /// two-key delete rely on that pair naming a single row.
        /// </summary>
        public MakeScanBelnenorFrameTable(Database _db)
            : base(_db, MakeScanBelnenorFrameTable.TABLE_NAME, MAST_CODE, true, DET_SEQ, true)
        {

        }
        #endregion

        #region Base Abstract Method

        /// <summary>
        /// Setting _isCheckedValidity to true skips IsValidInput, so only pass true when the same
        /// row has just been validated.
        /// </summary>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity)
            {
                if (!IsValidInput(SaveMode.ADDNEW, _dtRow))
                {
                    return false;
                }
            }

            string sql = "";
            StringBuilder sbParam = new StringBuilder();

            // The column list and the appends below are matched by position alone. Adding or
            // removing a column means editing both places in the same order, or values land in the
            // wrong columns or the counts stop matching and the statement fails.
            sql = string.Format("INSERT INTO {0} (midx, seq, indate, incondition, remarks, scanresults, " +
                "cut_check_yn, cut_code, cut_look_h, cut_look_m," +
                "cut_look_b, cut_look_j, cut_size1_breadth_h, cut_size1_breadth_m, cut_size1_breadth_b, cut_size1_breadth_j, cut_size1_length_h, cut_size1_length_m," +
                "cut_size1_length_b, cut_size1_length_j, cut_size2_breadth_h, cut_size2_breadth_m, cut_size2_breadth_b, cut_size2_breadth_j," +
                "cut_size2_length_h, cut_size2_length_m, cut_size2_length_b, cut_size2_length_j, cut_mold_change, bend_check_yn," +
                "bend_code, bend_way_h, bend_way_m, bend_way_b, bend_way_j, bend_look_h, bend_look_m, bend_look_b, bend_look_j," +
                "bend_size1_breadth_h, bend_size1_breadth_m, bend_size1_breadth_b, bend_size1_breadth_j, bend_size1_length_h," +
                "bend_size1_length_m, bend_size1_length_b, bend_size1_length_j, bend_size2_breadth_h, bend_size2_breadth_m, bend_size2_breadth_b," +
                "bend_size2_breadth_j, bend_size2_length_h, bend_size2_length_m, bend_size2_length_b, bend_size2_length_j, assem_check_yn," +
                "assem_code, assem_welding, assem_welding_j, assem_mineral, assem_mineral_j, assem_firepin," +
                "assem_firepin_j, assem_size_w, assem_size_a, assem_size_l, assem_size_j, assem_line, assem_line_j," +
                "data_created, data_creator,data_updater) VALUES (", TABLE_NAME);

            // midx and seq are taken straight from the row and no insert ID is read back
            // afterwards, so the caller must set both keys before calling.
            m_db.InsertAppendN(sbParam, _dtRow[MAST_CODE]);               // midx 
            m_db.InsertAppendN(sbParam, _dtRow[DET_SEQ]);               // seq 
            m_db.InsertAppendA(sbParam, _dtRow["indate"]);                // indate 
            m_db.InsertAppendA(sbParam, _dtRow["incondition"]);                // incondition 
            m_db.InsertAppendA(sbParam, _dtRow["remarks"]);                // remarks 
            m_db.InsertAppendN(sbParam, _dtRow["scanresults"]);                // scanresults 
            m_db.InsertAppendN(sbParam, _dtRow["cut_check_yn"]);           // cut_check_yn 
            m_db.InsertAppendN(sbParam, _dtRow["cut_code"]);               // cut_code 
            m_db.InsertAppendN(sbParam, _dtRow["cut_look_h"]);           // cut_look_h 
            m_db.InsertAppendN(sbParam, _dtRow["cut_look_m"]);           // cut_look_m 
            m_db.InsertAppendN(sbParam, _dtRow["cut_look_b"]);           // cut_look_b 
            m_db.InsertAppendN(sbParam, _dtRow["cut_look_j"]);           // cut_look_j 
            m_db.InsertAppendN(sbParam, _dtRow["cut_size1_breadth_h"]);  // cut_size1_breadth_h 
            m_db.InsertAppendN(sbParam, _dtRow["cut_size1_breadth_m"]);  // cut_size1_breadth_m 
            m_db.InsertAppendN(sbParam, _dtRow["cut_size1_breadth_b"]);  // cut_size1_breadth_b 
            m_db.InsertAppendN(sbParam, _dtRow["cut_size1_breadth_j"]);  // cut_size1_breadth_j 
            m_db.InsertAppendN(sbParam, _dtRow["cut_size1_length_h"]);   // cut_size1_length_h 
            m_db.InsertAppendN(sbParam, _dtRow["cut_size1_length_m"]);   // cut_size1_length_m 
            m_db.InsertAppendN(sbParam, _dtRow["cut_size1_length_b"]);   // cut_size1_length_b 
            m_db.InsertAppendN(sbParam, _dtRow["cut_size1_length_j"]);   // cut_size1_length_j 
            m_db.InsertAppendN(sbParam, _dtRow["cut_size2_breadth_h"]);  // cut_size2_breadth_h 
            m_db.InsertAppendN(sbParam, _dtRow["cut_size2_breadth_m"]);  // cut_size2_breadth_m
            m_db.InsertAppendN(sbParam, _dtRow["cut_size2_breadth_b"]);  // cut_size2_breadth_b 
            m_db.InsertAppendN(sbParam, _dtRow["cut_size2_breadth_j"]);  // cut_size2_breadth_j
            m_db.InsertAppendN(sbParam, _dtRow["cut_size2_length_h"]);         // cut_size2_length_h 
            m_db.InsertAppendN(sbParam, _dtRow["cut_size2_length_m"]);         // cut_size2_length_m 
            m_db.InsertAppendN(sbParam, _dtRow["cut_size2_length_b"]);         // cut_size2_length_b 
            m_db.InsertAppendN(sbParam, _dtRow["cut_size2_length_j"]);         // cut_size2_length_j 
            m_db.InsertAppendN(sbParam, _dtRow["cut_mold_change"]);            // cut_mold_change 
            m_db.InsertAppendN(sbParam, _dtRow["bend_check_yn"]);              // bend_check_yn 
            m_db.InsertAppendN(sbParam, _dtRow["bend_code"]);                  // bend_code 
            m_db.InsertAppendN(sbParam, _dtRow["bend_way_h"]);                 // bend_way_h 
            m_db.InsertAppendN(sbParam, _dtRow["bend_way_m"]);                 // bend_way_m  
            m_db.InsertAppendN(sbParam, _dtRow["bend_way_b"]);                 // bend_way_b 
            m_db.InsertAppendN(sbParam, _dtRow["bend_way_j"]);                 // bend_way_j 
            m_db.InsertAppendN(sbParam, _dtRow["bend_look_h"]);                // bend_look_h 
            m_db.InsertAppendN(sbParam, _dtRow["bend_look_m"]);                // bend_look_m 
            m_db.InsertAppendN(sbParam, _dtRow["bend_look_b"]);                // bend_look_b 
            m_db.InsertAppendN(sbParam, _dtRow["bend_look_j"]);                // bend_look_j 
            m_db.InsertAppendN(sbParam, _dtRow["bend_size1_breadth_h"]);          // bend_size1_breadth_h 
            m_db.InsertAppendN(sbParam, _dtRow["bend_size1_breadth_m"]);          // bend_size1_breadth_m 
            m_db.InsertAppendN(sbParam, _dtRow["bend_size1_breadth_b"]);          // bend_size1_breadth_b 
            m_db.InsertAppendN(sbParam, _dtRow["bend_size1_breadth_j"]);          // bend_size1_breadth_j 
            m_db.InsertAppendN(sbParam, _dtRow["bend_size1_length_h"]);           // bend_size1_length_h
            m_db.InsertAppendN(sbParam, _dtRow["bend_size1_length_m"]);           // bend_size1_length_m 
            m_db.InsertAppendN(sbParam, _dtRow["bend_size1_length_b"]);           // bend_size1_length_b 
            m_db.InsertAppendN(sbParam, _dtRow["bend_size1_length_j"]);           // bend_size1_length_j 
            m_db.InsertAppendN(sbParam, _dtRow["bend_size2_breadth_h"]);           // bend_size2_breadth_h 
            m_db.InsertAppendN(sbParam, _dtRow["bend_size2_breadth_m"]);           // bend_size2_breadth_m
            m_db.InsertAppendN(sbParam, _dtRow["bend_size2_breadth_b"]);           // bend_size2_breadth_b 
            m_db.InsertAppendN(sbParam, _dtRow["bend_size2_breadth_j"]);           // bend_size2_breadth_j
            m_db.InsertAppendN(sbParam, _dtRow["bend_size2_length_h"]);           // bend_size2_length_h 
            m_db.InsertAppendN(sbParam, _dtRow["bend_size2_length_m"]);           // bend_size2_length_m 
            m_db.InsertAppendN(sbParam, _dtRow["bend_size2_length_b"]);           // bend_size2_length_b 
            m_db.InsertAppendN(sbParam, _dtRow["bend_size2_length_j"]);           // bend_size2_length_j 
            m_db.InsertAppendN(sbParam, _dtRow["assem_check_yn"]);           // assem_check_yn 
            m_db.InsertAppendN(sbParam, _dtRow["assem_code"]);               // assem_code 
            m_db.InsertAppendN(sbParam, _dtRow["assem_welding"]);          // assem_welding 
            m_db.InsertAppendN(sbParam, _dtRow["assem_welding_j"]);          // assem_welding_j 
            m_db.InsertAppendN(sbParam, _dtRow["assem_mineral"]);          // assem_mineral 
            m_db.InsertAppendN(sbParam, _dtRow["assem_mineral_j"]);          // assem_mineral_j 
            m_db.InsertAppendN(sbParam, _dtRow["assem_firepin"]);          // assem_firepin 
            m_db.InsertAppendN(sbParam, _dtRow["assem_firepin_j"]);          // assem_firepin_j 
            m_db.InsertAppendN(sbParam, _dtRow["assem_size_w"]);          // assem_size_w
            m_db.InsertAppendN(sbParam, _dtRow["assem_size_a"]);          // assem_size_a 
            m_db.InsertAppendN(sbParam, _dtRow["assem_size_l"]);          // assem_size_l 
            m_db.InsertAppendN(sbParam, _dtRow["assem_size_j"]);          // assem_size_j 
            m_db.InsertAppendN(sbParam, _dtRow["assem_line"]);          // assem_line 
            m_db.InsertAppendN(sbParam, _dtRow["assem_line_j"]);          // assem_line_j 
            // data_created takes the server's NOW() rather than a value from the row.
            m_db.InsertAppendN(sbParam, "NOW()");                     // data_created 
            m_db.InsertAppendN(sbParam, _dtRow["data_creator"]);           // data_creator 
            m_db.InsertAppendN(sbParam, _dtRow["data_updater"]);           // data_updater 
            sbParam.Append(")");
            sql += sbParam.ToString();
            // A result of zero or fewer affected rows counts as failure, and the DataRow is left
            // untouched with its pending changes.
            if (m_db.ExecuteNonQuery(sql) <= 0)
            {
                return false;
            }

            // These local times come from the client clock, so they can differ a little from the
            // NOW() the server stored; the row only shows the real stored value after a reload.
            DateTime dt = DateTime.Now;
            _dtRow["data_created"] = dt;
            _dtRow["data_updated"] = dt;
            // AcceptChanges marks the row unchanged, so a later save pass will not insert it a
            // second time.
            _dtRow.AcceptChanges();

            return true;
        }

        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // The whole-row update always reports failure; edits are saved only through the
            // overload below that names one field.
            return false;
        }

        /// <summary>
        /// Updates a single column named by _fieldName along with data_updater. Validation always
        /// runs here because there is no flag to skip it.
        /// </summary>
        public bool UpdateRow(DataRow _dtRow, string _fieldName)
        {
            if (!IsValidInput(SaveMode.EDIT, _dtRow))
            {
                return false;
            }

            string sql = "";
            StringBuilder sbParam = new StringBuilder();

            sql = string.Format("UPDATE {0} SET ", TABLE_NAME);
            // The switch picks how the value is appended: indate uses the date form, incondition
            // and remarks use the A form, data_updated is set to the server's NOW() with no row
            // value, and any other column name falls through to the N form using the row's value.
            switch (_fieldName)
            {
                case "indate": m_db.UpdateAppendD(sbParam, _dtRow, _fieldName); break;
                case "incondition": m_db.UpdateAppendA(sbParam, _dtRow, _fieldName); break;
                case "remarks": m_db.UpdateAppendA(sbParam, _dtRow, _fieldName); break;

                case "data_updated": m_db.UpdateAppendN(sbParam, "data_updated", "NOW()"); break;
                default: m_db.UpdateAppendN(sbParam, _dtRow, _fieldName); break;
            }
            m_db.UpdateAppendN(sbParam, _dtRow, "data_updater");
            // Both key values are put into the WHERE clause without quotes, so they must be
            // numbers for the statement to be valid.
            sbParam.AppendFormat(" WHERE {0}={1} AND {2}={3}", KeyField, _dtRow[KeyField], KeyField2, _dtRow[KeyField2]);
            sql += sbParam.ToString();
            if (m_db.ExecuteNonQuery(sql) <= 0)
            {
                return false;
            }

            // 마지막수정일 변경
            if (_fieldName != "data_updated")
            {
                _dtRow["data_updated"] = DateTime.Now;
            }
            _dtRow.AcceptChanges();

            return true;
        }

        /// <summary>
        /// Deletes by both keys. The base IsValidDelete check runs first unless the caller passes
        /// true for _isCheckedValidity.
        /// </summary>
        public override bool DeleteRow(string _mastCode, string _detSeq, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity)
            {
                if (!IsValidDelete(_mastCode, _detSeq))
                {
                    return false;
                }
            }

            // 1) 데이터 삭제
            if (m_db.ExecuteDeleteN(TableName, KeyField, _mastCode, KeyField2, _detSeq) <= 0)
            {
                // The failure message also shows when the delete affected zero rows, for example
                // when the midx and seq pair no longer exists.
                MessageBox.Show(Resources.MSG_DEL_FAIL);
                return false;
            }

            return true;
        }

        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (!base.IsValidInput(_saveMode, _dtRow))
            {
                return false;
            }
            // 검사조건
            if (!IsValidCaseMaxLength("검사조건", "incondition", _dtRow, 100))
            {
                return false;
            }
            // 비고/특기사항
            if (!IsValidCaseMaxLength("비고/특기사항", "remarks", _dtRow, 100))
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
        #endregion

    }
}
