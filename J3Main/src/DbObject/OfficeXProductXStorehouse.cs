/*
 * Maintains rows of office_x_product_x_storehouse, each linking a pcode and an ocode to an scode
 * with optional start and end dates, and writes change logs for bulk edits through ProductTable's
 * static helpers. Single-row saves go through Mutil_Update(DataRow), which picks InsertRow or
 * UpdateRow by whether a pcode/ocode row already exists. Bulk saves delete and reinsert a
 * product's rows through Mutil_Delete and InsertProductScode. Before and after snapshots are kept
 * in the shared m_dbObject so that CompareBeforeAfter can produce log rows. Those snapshots and
 * ProductTable.remarks are cleared at the end of every bulk run that reaches logging, so the next
 * run starts from empty state.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using MjLib.DB;

namespace J3Main.DbObject
{
    internal class OfficeXProductXStorehouse : TableBase
    {
        #region 07. 컬럼 ===========================================================================================
        /// <summary>
        /// The constructor passes this name and KEY_FIELD to TableBase, and every query in the
        /// class builds its SQL against it.
        /// </summary>
        const string TABLE_NAME     = "office_x_product_x_storehouse";   // 07-01. 테이블명
        /// <summary>
        /// nidx is the key UpdateRow matches in its WHERE clause and DeleteRow passes to
        /// ExecuteDeleteN.
        /// </summary>
        const string KEY_FIELD      = "nidx";           // 07-02. 유니크 키
        /// <summary>
        /// pcode, ocode and scode together identify a link: IsValidInput requires all three, and
        /// IsValidInsertCheck refuses a second row with the same three values.
        /// </summary>
        const string CODE_FIELD1    = "pcode";          // 07-03. 기능별 Key 필드
        const string CODE_FIELD2    = "ocode";          // 07-04. 기능별 Key 필드
        const string CODE_FIELD3    = "scode";          // 07-05. 기능별 Key 필드
        #endregion ==================================================================================================

        #region 11. 멤버 변수 =======================================================================================
        /// <summary>
        /// Holds the before, after and log tables that Mutil_Insert and Mutil_Update fill in turn
        /// and set back to null at their end; it is built on GVar.Db rather than on the database
        /// passed to the constructor.
        /// </summary>
        private ProductTable    m_dbObject    = new ProductTable(GVar.Db);
        #endregion ==================================================================================================

        #region 18-01. -- 전역 함수 [ OfficeXProductXStorehouse(MjLib.DB.Database _db) ] --------------------------
        public OfficeXProductXStorehouse(MjLib.DB.Database _db) : base(_db, TABLE_NAME, KEY_FIELD, true)
        {
        }
        #endregion ==================================================================================================

        #region 19-01. -- 전역 함수 [ InsertRow ] -------------------------------------------------------------------
        /// <summary>
        /// Inserts one link row and, on success, writes the creation time into the row and calls
        /// AcceptChanges so the DataRow is no longer marked as added. Returns false when validation
        /// fails or no row was affected, and the row is left untouched in both cases.
        /// </summary>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            string          stm;

            StringBuilder   strQry = new StringBuilder();
            System.DateTime dtDate;

            // Validation runs only when the caller has not already done it; passing true skips
            // IsValidInput entirely.
            if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow)) return false;

            stm = string.Format("INSERT INTO {0} (pcode, ocode, scode, ", TABLE_NAME);
            stm += " start_date, end_date, ";
            stm += " data_created, data_creator) VALUES (";

            // Values are appended in the same order as the column list above: pcode, ocode, scode,
            // start_date, end_date, then creation time and creator.
            m_db.InsertAppendN (strQry, _dtRow[CODE_FIELD1]);
            m_db.InsertAppendN (strQry, _dtRow[CODE_FIELD2]);
            m_db.InsertAppendN (strQry, _dtRow[CODE_FIELD3]);
            m_db.InsertAppendN (strQry, _dtRow["start_date"]);
            m_db.InsertAppendN (strQry, _dtRow["end_date"]);

            // NOW() is passed as text so the database sets data_created; data_creator comes from
            // the logged-in user, not from the row.
            m_db.InsertAppendN (strQry, "NOW()");
            m_db.InsertAppendN (strQry, GVar.LoginUser.UserCode);
            strQry.Append(")");     
            stm += strQry.ToString();
            
            if (m_db.ExecuteNonQuery (stm) <= 0)
            {
                return false;
            }

            // The row gets the client's current time, which can differ slightly from the
            // database's NOW() stored by the insert.
            dtDate                  = System.DateTime.Now;
            _dtRow["data_created"]  = dtDate;
            _dtRow.AcceptChanges();

            return true;
        }
        #endregion =======================================================================================

        #region 19-02. -- 전역 함수 [ UpdateRow ] -------------------------------------------------------
        /// <summary>
        /// Rewrites ocode, scode, both dates and data_updater for the row whose nidx matches, and
        /// pcode is never changed here. IsValidInput is not called, and the caller gets false when
        /// no row was affected.
        /// </summary>
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            StringBuilder strQry = new StringBuilder();
            string stm      = string.Empty;
            string startdate = string.Empty;
            string enddate   = string.Empty;

            stm = string.Format("UPDATE {0} SET ", TABLE_NAME);

            m_db.UpdateAppendN(strQry, CODE_FIELD2, _dtRow[CODE_FIELD2]);
            m_db.UpdateAppendN(strQry, CODE_FIELD3, _dtRow[CODE_FIELD3]);
            
            // An empty value is written as null. Otherwise the text is parsed and, unless it
            // parses to DateTime.MinValue, reformatted as yyyy-MM-dd so any time part is dropped;
            // Convert.ToDateTime throws on text it cannot parse.
            if (_dtRow["start_date"].ToString() != string.Empty)
            {
                startdate       = _dtRow["start_date"].ToString();
                DateTime dtDate = Convert.ToDateTime(startdate);
                if (dtDate != DateTime.MinValue)
                    startdate   = dtDate.ToString("yyyy-MM-dd");

                m_db.UpdateAppendA(strQry, "start_date", startdate);
            }
            else
            {
                m_db.UpdateAppendA(strQry, "start_date", null);
            }

            // Same handling as start_date: empty becomes null, anything else is parsed and reduced
            // to yyyy-MM-dd.
            if (_dtRow["end_date"].ToString() != string.Empty)
            {
                enddate         = _dtRow["end_date"].ToString();
                DateTime dtDate = Convert.ToDateTime(enddate);
                if (dtDate != DateTime.MinValue)
                    enddate     = dtDate.ToString("yyyy-MM-dd");

                m_db.UpdateAppendA (strQry, "end_date"     , enddate);
            }
            else
            {
                m_db.UpdateAppendA(strQry, "end_date", null);
            }

            // The updater is taken from the row, unlike InsertRow, which uses the logged-in user.
            m_db.UpdateAppendN    (strQry, "data_updater", _dtRow["data_updater"]);

            strQry.AppendFormat(" WHERE nidx={0}", _dtRow[KEY_FIELD]);

            stm += strQry.ToString();

            if (m_db.ExecuteNonQuery(stm) <= 0)
            {
                return false;
            }

            // Only the in-memory row gets the update time. Unlike InsertRow, AcceptChanges is not
            // called, so the row keeps its modified state.
            _dtRow["data_updated"] = DateTime.Now;

            return true;
        }
        #endregion ================================================================================================================

        #region 19-03. -- 전역 함수 [ DeleteRow ] ----------------------------------------------------------------------------------------
        /// <summary>
        /// Deletes by nidx, with _code as the key value; false means either the delete check failed
        /// or nothing was removed.
        /// </summary>
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidDelete(_code)) return false;
            if (m_db.ExecuteDeleteN(TABLE_NAME, KEY_FIELD, _code) <= 0)
            {
                return false;
            }

            return true;
        }
        #endregion ====================================================================================================

        #region 20-01. -- 전역 함수 [ IsValidInput ] -------------------------------------------------
        /// <summary>
        /// Runs the base checks first, then requires pcode, ocode and scode in that order. The
        /// first missing field stops the check, and the resource string passed with it identifies
        /// that field to IsValidCaseRequired.
        /// </summary>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (!base.IsValidInput(_saveMode, _dtRow)) return false;
            if (!IsValidCaseRequired(Properties.Resources.Str00081, CODE_FIELD1, _dtRow)) return false;
            if (!IsValidCaseRequired(Properties.Resources.Str00758, CODE_FIELD2, _dtRow)) return false;
            if (!IsValidCaseRequired(Properties.Resources.Str00075, CODE_FIELD3, _dtRow)) return false;

            return true;
        }
        #endregion ============================================================================================

        #region 20-02. -- 전역 함수 [ IsValidDelete ] ----------------------------------------------------
        /// <summary>
        /// Returns exactly the base result, with no rules of its own.
        /// </summary>
        public override bool IsValidDelete(string _nidx, string _pcode)
        {
            if (!base.IsValidDelete(_nidx, _pcode)) return false;

            return true;
        }
        #endregion ================================================================================================

        #region 21-01. -- 전역 함수 [ GetNewRow ] ---------------------------------------------------
        public override DataRow GetNewRow(DataTable _dtTable)
        {
            return base.GetNewRow(_dtTable);
        }
        #endregion ===========================================================================================

        /// <summary>
        /// Passes only when the pcode names a product_m row with set_yn = 0 and no link row with
        /// the same pcode, ocode and scode exists yet. A null or empty product result fails the
        /// check, and so does an existing duplicate, so a rerun with the same rows inserts nothing.
        /// </summary>
        private bool IsValidInsertCheck(DataRow _dtRow)
        {
            string          stm;            
            DataTable       dt;

            
            stm = "";
            stm += " SELECT * ";
            stm += " FROM product_m AS a ";
            stm +=   " WHERE a.code = " + _dtRow[CODE_FIELD1].ToString();
            stm += " AND a.set_yn = 0 ";

            dt = GVar.Db.GetDataTable(stm, true, false);
            if (dt == null || dt.Rows.Count == 0) return false;

            stm  = " SELECT * ";
            stm += string.Format(" FROM {0} AS a ", TABLE_NAME);
            stm += " WHERE a.pcode = " + _dtRow[CODE_FIELD1].ToString();
            stm += " AND a.ocode = " + _dtRow[CODE_FIELD2].ToString();
            stm += " AND a.scode = " + _dtRow[CODE_FIELD3].ToString();

            dt = GVar.Db.GetDataTable(stm, true, false);
            if (dt != null && dt.Rows.Count > 0) return false;

            return true;
        }
        /// <summary>
        /// Inserts one link row for a bulk save. After IsValidInsertCheck passes, the insert
        /// happens only when some row already has the same ocode and scode; when that count is
        /// zero, nothing is written and true is returned. The creator is read from the row's
        /// data_creator column.
        /// </summary>
        private bool InsertProductScode(DataRow _dtRow)
        {
            bool        bResult = true;
            int         hwa;
            string      stm;
            StringBuilder   strQry = new StringBuilder();

            if (!IsValidInsertCheck(_dtRow)) return false;

            stm = string.Format("select count(*) as cnt from {0} where ocode = {1} and scode = {2}", TABLE_NAME, _dtRow[CODE_FIELD2], _dtRow[CODE_FIELD3]);
            // count(*) comes back as text and is parsed; for example, two existing rows give hwa =
            // 2 and the insert proceeds.
            hwa = int.Parse(GVar.Db.ExecuteScalar(stm, false).ToString());
            if (hwa > 0)
            {
                stm = string.Format("INSERT INTO {0} (ocode, pcode, scode, data_created, data_creator) VALUES (", TABLE_NAME);
                m_db.InsertAppendN(strQry, _dtRow[CODE_FIELD2]);
                m_db.InsertAppendN(strQry, _dtRow[CODE_FIELD1]);
                m_db.InsertAppendN(strQry, _dtRow[CODE_FIELD3]);
                m_db.InsertAppendN(strQry, "NOW()");
                m_db.InsertAppendN(strQry, _dtRow["data_creator"]);
                strQry.Append(")");
                stm += strQry.ToString();

                if (m_db.ExecuteNonQuery(stm) <= 0)
                {
                    bResult = false;
                }
                else
                {
                    bResult = true;
                }
            }

            return bResult;
        }

        /// <summary>
        /// Deletes all links of a product, or only those of one ocode when _iOcode is positive; the
        /// default -1 and zero both mean every ocode. The affected row count is not returned.
        /// </summary>
        public void Mutil_Delete(int _iPcode, int _iOcode = -1)
        {
            string stm;

            stm = string.Format("DELETE FROM {0} WHERE pcode = {1}", TABLE_NAME, _iPcode);
            if (_iOcode > 0)
            {
                // Only the second format argument is placed, so this appends the ocode value;
                // TABLE_NAME fills the {0} slot that the text does not contain.
                stm += string.Format(" AND ocode = {1}", TABLE_NAME, _iOcode);
            }
            m_db.ExecuteNonQuery(stm);
        }

        /// <summary>
        /// Inserts every row of _dtTable, stopping with false at the first row InsertProductScode
        /// rejects; rows inserted before that stay in the database. It then logs the product's
        /// current links against an empty before table. The pcode for logging is read from the
        /// first row, so the table must hold at least one row.
        /// </summary>
        public bool Mutil_Insert(DataTable _dtTable)
        {
            DataRow dtrow;
            
            for (int i = 0; i < _dtTable.Rows.Count; i++)
            {
                dtrow = _dtTable.Rows[i];

                if (!InsertProductScode(dtrow))
                {
                    return false;
                }
            }

            m_dbObject.GetAfterTable = ProductTable.GetUpdateQueryResult(TABLE_NAME, int.Parse(_dtTable.Rows[0][CODE_FIELD1].ToString()), 0, 0);
            if (m_dbObject.GetAfterTable != null && m_dbObject.GetAfterTable.Rows.Count > 0)
            {
                // Clone copies only the columns, so the before table is empty and every row of the
                // after table is compared against nothing, as an addition.
                m_dbObject.GetBeforeTable = m_dbObject.GetAfterTable.Clone();
                m_dbObject.GetProductLogTable = ProductTable.CompareBeforeAfter(m_dbObject.GetBeforeTable, m_dbObject.GetAfterTable,
                                                int.Parse(_dtTable.Rows[0][CODE_FIELD1].ToString()), 0, false, TABLE_NAME, 0);
            }

            if (m_dbObject.GetProductLogTable != null && m_dbObject.GetProductLogTable.Rows.Count > 0)
            {
                foreach (DataRow dr in m_dbObject.GetProductLogTable.Rows)
                {
                    // Each compare result row is written as one log entry with the shared window
                    // name and remarks.
                    ProductTable.WriteUpdatedLog(dr, TABLE_NAME, ProductTable.window_name, ProductTable.remarks, true);
                }
            }

            // Clearing the shared tables and remarks keeps the next bulk run from comparing
            // against, or reusing, this run's data.
            m_dbObject.GetBeforeTable = null;
            m_dbObject.GetAfterTable = null;
            m_dbObject.GetProductLogTable = null;
            ProductTable.remarks = string.Empty;

            return true;
        }

        /// <summary>
        /// Replaces the links of one product and logs the difference. The pcode comes from the
        /// first row of _dtTable, or from _pcode when the table is null or empty, so a call with
        /// only _pcode removes every link of that product. With _bOcode set, only the ocodes
        /// present in the table are deleted before reinsertion; otherwise all links of the product
        /// are deleted first.
        /// </summary>
        public bool Mutil_Update(DataTable _dtTable = null, int _pcode = -1, bool _bOcode = false)
        {
            DataRow         dtrow;
            int             iPcode;

            // The (int) cast unboxes directly, so the pcode column must hold an Int32; any other
            // numeric type throws.
            if (_dtTable != null && _dtTable.Rows.Count > 0)
                iPcode = (int)_dtTable.Rows[0][CODE_FIELD1];
            else
                iPcode = _pcode;

            // The before snapshot is taken ahead of any delete, so it reflects the stored state.
            m_dbObject.GetBeforeTable = ProductTable.GetUpdateQueryResult(TableName, iPcode, 0, 0);

            if (_bOcode && _dtTable != null && _dtTable.Rows.Count > 0)
            {
                // Null ocodes are dropped and duplicates merged, so each ocode is deleted once;
                // for rows with ocodes 3, 3 and 5, the loop deletes for 3 and for 5. Field<int?>
                // requires the column to hold Int32 or DBNull.
                var uniqueOcode = _dtTable.AsEnumerable().Select(r => r.Field<int?>(CODE_FIELD2))
                                              .Where(v => v.HasValue)
                                              .Select(v => v.Value)
                                              .Distinct();
                foreach (int iOcode in uniqueOcode)
                {
                    Mutil_Delete(iPcode, iOcode);
                }
            }
            else
            {
                // The snapshot is read again here, and it gives the same state as above because
                // nothing has been deleted yet.
                m_dbObject.GetBeforeTable = ProductTable.GetUpdateQueryResult(TableName, iPcode, 0, 0);
                Mutil_Delete(iPcode, -1);
            }
            

            if (_dtTable != null && _dtTable.Rows.Count > 0)
            {
                for (int i = 0; i < _dtTable.Rows.Count; i++)
                {
                    dtrow = _dtTable.Rows[i];

                    // A rejected row returns false before any logging, after the deletes above
                    // have already run.
                    if (!InsertProductScode(dtrow))
                    {
                        return false;
                    }
                }
            }
            
            // When no links remain after the save, the after table becomes a copy of the before
            // table with every scode set to 0. The compare then records each link as cleared
            // instead of finding nothing to compare.
            m_dbObject.GetAfterTable = ProductTable.GetUpdateQueryResult(TABLE_NAME, iPcode, 0, 0);
            if (m_dbObject.GetAfterTable == null || m_dbObject.GetAfterTable.Rows.Count == 0)
            {
                m_dbObject.GetAfterTable = m_dbObject.GetBeforeTable.Copy();
                foreach (DataRow dtRow in m_dbObject.GetAfterTable.Rows)
                {
                    dtRow[CODE_FIELD3] = 0;
                }
            }

            if (m_dbObject.GetAfterTable != null && m_dbObject.GetAfterTable.Rows.Count > 0)
            {
                // With no before rows, an empty clone is used, so every after row compares as an
                // addition.
                if (m_dbObject.GetBeforeTable == null || m_dbObject.GetBeforeTable.Rows.Count == 0)
                {
                    m_dbObject.GetBeforeTable = m_dbObject.GetAfterTable.Clone();
                }

                m_dbObject.GetProductLogTable = ProductTable.CompareBeforeAfter(m_dbObject.GetBeforeTable, m_dbObject.GetAfterTable, iPcode, 0, false, TABLE_NAME, 0);
            }

            if (m_dbObject.GetProductLogTable != null && m_dbObject.GetProductLogTable.Rows.Count > 0)
            {
                foreach (DataRow dr in m_dbObject.GetProductLogTable.Rows)
                {
                    ProductTable.WriteUpdatedLog(dr, TABLE_NAME, ProductTable.window_name, ProductTable.remarks, true);
                }
            }

            m_dbObject.GetBeforeTable = null;
            m_dbObject.GetAfterTable = null;
            m_dbObject.GetProductLogTable = null;
            ProductTable.remarks = string.Empty;

            return true;
        }

        /// <summary>
        /// Saves one row by inserting it when IsNewYN finds no link for its pcode and ocode, and by
        /// updating it otherwise. Both calls pass false, so InsertRow runs IsValidInput, while
        /// UpdateRow never calls it.
        /// </summary>
        public bool Mutil_Update(DataRow _drRow)
        {
            if (IsNewYN(_drRow))
            {
                if (!InsertRow(_drRow, false)) return false;
            }
            else
            {
                if (!UpdateRow(_drRow, false)) return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the scode linked to the given pcode and ocode, or 0 when none is stored, and
        /// fills _storehouseName through StoreHousesTable.GetName only for a positive code. The
        /// query reads through _db, while the name lookup uses GVar.Db.
        /// </summary>
        public int GetProductStoreHouse(MjLib.DB.Database _db, BizMode _bizMode, int _iPcode, int _iOcode, int _iCcode, out string _storehouseName)
        {
            string      stm             = string.Empty;
            int         iRetCode        = 0;
            _storehouseName             = string.Empty;

            stm  = "SELECT scode ";
            stm += string.Format(" FROM {0} ", TABLE_NAME);
            stm += " WHERE pcode = " + _iPcode.ToString();
            stm += " AND ocode = " + _iOcode.ToString();            

            object obj = _db.ExecuteScalarObject(stm);
            if (obj != null)
            {
                // The direct cast requires the scalar to be an Int32; a DBNull or another numeric
                // type throws here.
                iRetCode          = (int)obj;
            }

            if (iRetCode > 0)
            {
                _storehouseName   = StoreHousesTable.GetName(iRetCode.ToString(), GVar.Db);
            }

            return iRetCode;
        }

        /// <summary>
        /// Returns true when no link row exists for the row's pcode and ocode. The query returns an
        /// nidx, so any existing row gives a positive value and false; scode is not part of the
        /// match.
        /// </summary>
        private bool IsNewYN(DataRow _nRow)
        {
            string stm      = string.Empty;
            bool   bResult  = false;

            // Both keys are unboxed directly, so the row must hold Int32 values in pcode and
            // ocode.
            int iPcode          = (int)_nRow[CODE_FIELD1];
            int iOcode          = (int)_nRow[CODE_FIELD2];

            stm = "";
            stm += " SELECT nidx AS cnt";
            stm += " FROM office_x_product_x_storehouse AS a";
            stm += " WHERE  ";
            stm +=   " a.ocode = " + iOcode.ToString();
            stm +=   " AND a.pcode = " + iPcode.ToString();

            if (GMod.ConvertToInt(GVar.Db.ExecuteScalar(stm, false).ToString()) > 0)
            {
                bResult = false;
            }
            else
            {
                bResult = true;
            }

            return bResult;
        }
    }
}
