namespace J3Main.DbObject
{
    using System;
    using System.Text;
    using System.Data;
    using MjLib.DB;
    using J3Main.Properties;
    using System.Windows;

    class MakeOrdBelnenorDetTable : TableBase
    {
        public const string MST_TABLE_NAME = "makeord_belnenor_m";
        public const string TABLE_NAME = "makeord_belnenor_d";
        public const string TABLE_DET_NAME = "makeord_belnenor_w";

        const string MAST_CODE = "midx";
        const string DET_SEQ = "seq";

        BelnenorMakeType m_MakeType;

        /// <summary>
        /// Hands the table name and the midx/seq key names to TableBase, which supplies the
        /// KeyField and KeyField2 used below.
        /// </summary>
        public MakeOrdBelnenorDetTable(Database _db, BelnenorMakeType _MakeType)
            : base(_db, TABLE_NAME, MAST_CODE, true, DET_SEQ, true)
        {
            m_MakeType = _MakeType;
        }

        #region ▶ Save ◀
        /// <summary>
        /// Inserts one detail line under a master whose midx is already in the row. Unless
        /// _isCheckedValidity is true, IsValidInput runs in ADDNEW mode, and a failure returns
        /// false before any SQL.
        /// </summary>
        public override bool InsertRow(DataRow _dtRow, object _parm, bool _isCheckedValidity = false, bool _isCreatedTime = false)
        {
            if (!_isCheckedValidity)
                if (!this.IsValidInput(SaveMode.ADDNEW, _dtRow))
                    return false;

            // Decided from the row before anything is written; when true, InsertMidRow receives
            // the same seq that this insert then uses.
            bool bMid = this.IsMidInsertedRow(_dtRow);

            // A result of 0 or less aborts with false before anything is written, including by
            // InsertMidRow.
            int iDetSeq = this.GetNewDtlSeq(_dtRow, "", "");

            if (iDetSeq <= 0)
                return false;

            if (bMid)
                this.InsertMidRow(iDetSeq, _dtRow, 1);

            string strSql;
            StringBuilder strCols = new StringBuilder();
            // The column list and the appended values must line up one to one, 36 each, in the
            // same order.
            strSql = string.Format(@"INSERT INTO {0} (
                                midx
                                , seq
                                , scode
                                , pcode
                                , qty
                                , makeqty
                                , belnenor_front
                                , belnenor_back 
                                , belnenor_thickness 
                                , belnenor_width 
                                , belnenor_height 
                                , belnenor_left_qty 
                                , belnenor_right_qty 
                                , belnenor_both_qty 
                                , belnenor_door_norm
                                , belnenor_hingebar
                                , belnenor_habu
                                , belnenor_gap
                                , belnenor_pin_p
                                , belnenor_key_k 
                                , belnenor_key_p 
                                , belnenor_anka_k
                                , belnenor_pin_f 
                                , belnenor_cover 
                                , belnenor_paint 
                                , belnenor_lacquer 
                                , belnenor_baegob
                                , belnenor_condens
                                , remarks 
                                , release_num
                                , sitename 
                                , ord_midx
                                , ord_seq
                                , data_created
                                , data_creator
                                ,data_updater
                                ) VALUES
                            (", TABLE_NAME);

            // midx comes from the row, so the master key must already be set. seq is the freshly
            // allocated iDetSeq, not the row's own value.
            m_db.InsertAppendN(strCols, _dtRow[MAST_CODE]);
            m_db.InsertAppendN(strCols, iDetSeq);
            m_db.InsertAppendN(strCols, _dtRow["scode"]);
            m_db.InsertAppendN(strCols, _dtRow["pcode"]);
            m_db.InsertAppendN(strCols, _dtRow["qty"]);
            m_db.InsertAppendN(strCols, _dtRow["makeqty"]);
            // Columns appended with the A variant here use UpdateAppendA in UpdateRow, and N
            // columns use UpdateAppendN; keep that pairing when adding fields.
            m_db.InsertAppendA(strCols, _dtRow["belnenor_front"]);
            m_db.InsertAppendA(strCols, _dtRow["belnenor_back"]);
            m_db.InsertAppendN(strCols, _dtRow["belnenor_thickness"]);
            m_db.InsertAppendN(strCols, _dtRow["belnenor_width"]);
            m_db.InsertAppendN(strCols, _dtRow["belnenor_height"]);
            m_db.InsertAppendN(strCols, _dtRow["belnenor_left_qty"]);
            m_db.InsertAppendN(strCols, _dtRow["belnenor_right_qty"]);
            m_db.InsertAppendN(strCols, _dtRow["belnenor_both_qty"]);
            m_db.InsertAppendA(strCols, _dtRow["belnenor_door_norm"]);
            m_db.InsertAppendA(strCols, _dtRow["belnenor_hingebar"]);
            m_db.InsertAppendA(strCols, _dtRow["belnenor_habu"]);
            m_db.InsertAppendA(strCols, _dtRow["belnenor_gap"]);
            m_db.InsertAppendA(strCols, _dtRow["belnenor_pin_p"]);
            m_db.InsertAppendA(strCols, _dtRow["belnenor_key_k"]);
            m_db.InsertAppendA(strCols, _dtRow["belnenor_key_p"]);
            m_db.InsertAppendA(strCols, _dtRow["belnenor_anka_k"]);
            m_db.InsertAppendN(strCols, _dtRow["belnenor_pin_f"]);
            m_db.InsertAppendN(strCols, _dtRow["belnenor_cover"]);
            m_db.InsertAppendN(strCols, _dtRow["belnenor_paint"]);
            m_db.InsertAppendN(strCols, _dtRow["belnenor_lacquer"]);
            m_db.InsertAppendN(strCols, _dtRow["belnenor_baegob"]);
            m_db.InsertAppendN(strCols, _dtRow["belnenor_condens"]);
            m_db.InsertAppendA(strCols, _dtRow["remarks"]);
            m_db.InsertAppendA(strCols, _dtRow["release_num"]);
            m_db.InsertAppendA(strCols, _dtRow["sitename"]);

            // A DBNull in ord_midx or ord_seq is replaced by a C# null before appending, so a line
            // with no source order passes null for both.
            if (_dtRow["ord_midx"] == DBNull.Value)
                m_db.InsertAppendN(strCols, null);
            else
                m_db.InsertAppendN(strCols, _dtRow["ord_midx"]);

            if (_dtRow["ord_seq"] == DBNull.Value)
                m_db.InsertAppendN(strCols, null);
            else
                m_db.InsertAppendN(strCols, _dtRow["ord_seq"]);

            // NOW() fills data_created from the database clock.
            m_db.InsertAppendN(strCols, "NOW()");
            m_db.InsertAppendN(strCols, _dtRow["data_creator"]);
            m_db.InsertAppendN(strCols, _dtRow["data_updater"]);

            strCols.Append(")");

            strSql += strCols.ToString();

            // On failure the seq is not written back and the row keeps its pending changes.
            if (m_db.ExecuteNonQuery(strSql) <= 0)
                return false;

            // Storing the seq in the second key lets later updates and deletes address exactly
            // this line, e.g. midx 7 with seq 3.
            _dtRow[KeyField2] = iDetSeq;

            // Local timestamps stand in for the server values in memory, and AcceptChanges then
            // marks the row as saved.
            DateTime dtToday = DateTime.Now;
            _dtRow["data_created"] = dtToday;
            _dtRow["data_updated"] = dtToday;
            _dtRow.AcceptChanges();

            return true;
        }

        /// <summary>
        /// Updates a line identified by midx and seq after EDIT-mode validation. midx, seq,
        /// ord_midx, ord_seq and data_created are not rewritten, so the order link set at insert
        /// time stays fixed.
        /// </summary>
        public override bool UpdateRow(DataRow _dtRow, object _parm, bool _isCheckedValidity = false, DataInputPath _dataInputPath = DataInputPath.NONE)
        {
            if (!_isCheckedValidity)
                if (!this.IsValidInput(SaveMode.EDIT, _dtRow))
                    return false;

            string strSql;
            StringBuilder strCols = new StringBuilder();

            strSql = string.Format(@"UPDATE {0} SET ", TABLE_NAME);
            m_db.UpdateAppendN(strCols, _dtRow, "scode");
            m_db.UpdateAppendN(strCols, _dtRow, "pcode");
            m_db.UpdateAppendN(strCols, _dtRow, "qty");
            m_db.UpdateAppendN(strCols, _dtRow, "makeqty");

            m_db.UpdateAppendA(strCols, _dtRow, "belnenor_front");
            m_db.UpdateAppendA(strCols, _dtRow, "belnenor_back");
            m_db.UpdateAppendN(strCols, _dtRow, "belnenor_thickness");
            m_db.UpdateAppendN(strCols, _dtRow, "belnenor_width");
            m_db.UpdateAppendN(strCols, _dtRow, "belnenor_height");
            m_db.UpdateAppendN(strCols, _dtRow, "belnenor_left_qty");
            m_db.UpdateAppendN(strCols, _dtRow, "belnenor_right_qty");
            m_db.UpdateAppendN(strCols, _dtRow, "belnenor_both_qty");
            m_db.UpdateAppendA(strCols, _dtRow, "belnenor_door_norm");
            m_db.UpdateAppendA(strCols, _dtRow, "belnenor_hingebar");
            m_db.UpdateAppendA(strCols, _dtRow, "belnenor_habu");
            m_db.UpdateAppendA(strCols, _dtRow, "belnenor_gap");
            m_db.UpdateAppendA(strCols, _dtRow, "belnenor_pin_p");
            m_db.UpdateAppendA(strCols, _dtRow, "belnenor_key_k");
            m_db.UpdateAppendA(strCols, _dtRow, "belnenor_key_p");
            m_db.UpdateAppendA(strCols, _dtRow, "belnenor_anka_k");
            m_db.UpdateAppendN(strCols, _dtRow, "belnenor_pin_f");
            m_db.UpdateAppendN(strCols, _dtRow, "belnenor_cover");
            m_db.UpdateAppendN(strCols, _dtRow, "belnenor_paint");
            m_db.UpdateAppendN(strCols, _dtRow, "belnenor_lacquer");
            m_db.UpdateAppendN(strCols, _dtRow, "belnenor_baegob");
            m_db.UpdateAppendN(strCols, _dtRow, "belnenor_condens");
            m_db.UpdateAppendA(strCols, _dtRow, "remarks");
            m_db.UpdateAppendA(strCols, _dtRow, "release_num");
            m_db.UpdateAppendA(strCols, _dtRow, "sitename");

            m_db.UpdateAppendN(strCols, _dtRow, "data_updater");
            // Both keys are formatted straight from the row, so with midx 7 and seq 3 only that
            // single line matches.
            strCols.AppendFormat(" WHERE {0}={1} AND {2}={3}", KeyField, _dtRow[KeyField], KeyField2, _dtRow[KeyField2]);

            strSql += strCols.ToString();

            // When no line matches, the method returns false and leaves data_updated and the row
            // state untouched.
            if (m_db.ExecuteNonQuery(strSql) <= 0)
                return false;

            _dtRow["data_updated"] = DateTime.Now;
            _dtRow.AcceptChanges();

            return true;
        }
        #endregion

        #region ▶ Delete ◀
        public override bool DeleteRow(string _mastCode, string _detSeq, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity)
                if (!this.IsValidDelete(_mastCode, _detSeq))
                    return false;

            // Lot stock for this make detail goes first, then the makeord_belnenor_w rows with the
            // same midx and seq. Neither result is checked, so a line with no such rows still
            // deletes.
            LotStockTable.DeleteMakeDetLot(m_db, _mastCode, _detSeq);

            m_db.ExecuteDeleteN(TABLE_DET_NAME, KeyField, _mastCode, KeyField2, _detSeq);

            // Only this final count decides the outcome: zero rows shows MSG_DEL_FAIL and returns
            // false, and the dependent deletes above have already run by then.
            if (m_db.ExecuteDeleteN(TableName, KeyField, _mastCode, KeyField2, _detSeq) <= 0)
            {
                MessageBox.Show(Resources.MSG_DEL_FAIL);
                return false;
            }

            return true;
        }
        #endregion

        #region ▶ Valid ◀
        /// <summary>
        /// Runs the base checks, then per-field limits in a fixed order, returning false at the
        /// first failure so later fields are not checked. The first argument of each call is the
        /// label for that field.
        /// </summary>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (!base.IsValidInput(_saveMode, _dtRow))
                return false;

            // The limits passed are 20 for the front and back panels, 40 for the model, 30 for
            // hinge bar through anchor type, and 100 for remarks.
            if (!this.IsValidCaseMaxLength("전판", "belnenor_front", _dtRow, 20))
                return false;
            if (!this.IsValidCaseMaxLength("후판", "belnenor_back", _dtRow, 20))
                return false;
            if (!this.IsValidCaseMaxLength("모델", "belnenor_door_norm", _dtRow, 40))
                return false;
            if (!this.IsValidCaseMaxLength("힌지바", "belnenor_hingebar", _dtRow, 30))
                return false;
            if (!this.IsValidCaseMaxLength("하부", "belnenor_habu", _dtRow, 30))
                return false;
            if (!this.IsValidCaseMaxLength("사춤", "belnenor_gap", _dtRow, 30))
                return false;
            if (!this.IsValidCaseMaxLength("핀위치", "belnenor_pin_p", _dtRow, 30))
                return false;
            if (!this.IsValidCaseMaxLength("키종류", "belnenor_key_k", _dtRow, 30))
                return false;
            if (!this.IsValidCaseMaxLength("키위치", "belnenor_key_p", _dtRow, 30))
                return false;
            if (!this.IsValidCaseMaxLength("앙카종류", "belnenor_anka_k", _dtRow, 30))
                return false;
            if (!this.IsValidCaseMaxLength("비고", "remarks", _dtRow, 100))
                return false;
            // The left, right and both quantities are each checked against the range -999999999.0
            // to 999999999.0.
            if (!this.IsValidCaseRange("좌", "belnenor_left_qty", _dtRow, -999999999.0, 999999999.0))
                return false;
            if (!this.IsValidCaseRange("우", "belnenor_right_qty", _dtRow, -999999999.0, 999999999.0))
                return false;
            if (!this.IsValidCaseRange("양", "belnenor_both_qty", _dtRow, -999999999.0, 999999999.0))
                return false;

            return true;
        }

        /// <summary>
        /// Adds nothing to the base delete check.
        /// </summary>
        public override bool IsValidDelete(string _mastCode, string _detCode)
        {
            if (!base.IsValidDelete(_mastCode, _detCode))
                return false;

            return true;
        }
        #endregion

        #region ▶ Etc ◀
        /// <summary>
        /// Returns the base class's new row without setting any detail defaults.
        /// </summary>
        public override DataRow GetNewRow(DataTable _dtTable)
        {
            DataRow newRow = base.GetNewRow(_dtTable);

            return newRow;
        }
        #endregion
    }
}
