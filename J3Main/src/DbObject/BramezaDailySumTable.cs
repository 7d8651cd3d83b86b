/*
 * Stores notices in brameza_dailysum_notice, where one notice can be copied to every visible
 * office and each copy links back to it through noticegroup. Inserts, updates and deletes build
 * SQL text from a DataRow and run it on the shared Database. Attached files are uploaded or
 * deleted through ModFtpFile under each row's nidx. After each insert or delete that succeeds, the
 * static row count is reloaded, so GetCountAll serves a cached total between changes. Methods that
 * loop over copies overwrite the row's nidx while they work and put the original back before a
 * successful return.
 */
using System;
using System.Data;
using System.Text;
using System.Windows;
using MjLib.DB;
using J3Main.BaseClasses;
using J3Main.Properties;

namespace J3Main.DbObject
{
    class BramezaDailySumTable: TableBase
    {
        private const string TABLE_NAME = "brameza_dailysum_notice";
        private const string CODE_FIELD = "nidx";

        /// <summary>
        /// Cached row count shared by all instances; -1 means not loaded yet, so the first
        /// GetCountAll call queries the table.
        /// </summary>
        private static int m_countAll = -1;

        public BramezaDailySumTable(Database _db)
            :base(_db, TABLE_NAME, CODE_FIELD, true)
        {
        }

        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // Callers that have already validated pass true to skip a second IsValidInput run.
            if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow))
                return false;

            string sSql;

            StringBuilder sbSql = new StringBuilder();
            sSql = "INSERT INTO " + TABLE_NAME;
            sSql += " (ocode, title, cont, noticegroup, addfile, filepwd, data_created, data_creator, data_updater";
            sSql += ") VALUES (";
            m_db.InsertAppendN(sbSql, _dtRow["ocode"]);
            m_db.InsertAppendA(sbSql, _dtRow["title"]);
            m_db.InsertAppendA(sbSql, _dtRow["cont"]);
            m_db.InsertAppendA(sbSql, _dtRow["noticegroup"]);
            m_db.InsertAppendA(sbSql, _dtRow["addfile"]);
            m_db.InsertAppendA(sbSql, _dtRow["filepwd"]);
            // NOW() goes in as SQL text for data_created, so the database sets the creation time.
            m_db.InsertAppendN(sbSql, "NOW()");
            m_db.InsertAppendN(sbSql, _dtRow["data_creator"]);
            m_db.InsertAppendN(sbSql, _dtRow["data_updater"]);
            sbSql.Append(")");
            sSql += sbSql.ToString();

            if (m_db.ExecuteNonQuery(sSql) <= 0)
                return false;

            // The new nidx is written back into the row so that UpLoadFile below stores the file
            // under the id of the row just created.
            _dtRow[CODE_FIELD] = GVar.Db.GetLastInsertID();
            GetCountAll(m_db, true);
            UpLoadFile(_dtRow);
            return true;
        }

        /// <summary>
        /// Copies one notice to every office whose hidden flag is 0, except the office in the row's
        /// ocode; each copy keeps the row's own noticegroup value.
        /// </summary>
        public bool InsertRowAllOffice(DataRow _dtRow, bool _isCheckedValidity = false, bool _allOffice = false)
        {
            bool allOffice = true;
            if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow))
                return false;

            // Without an attachment, one statement copies the notice to all offices; with an
            // attachment, each copy needs its own nidx for its upload, so the copies are inserted
            // one at a time.
            if (_dtRow["addfile"].ToString() != "")
                allOffice = false;

            string sSql = string.Empty;

            if (allOffice)
            {
                StringBuilder sbSql = new StringBuilder();
                sSql = "INSERT INTO " + TABLE_NAME;
                sSql += " (ocode, title, cont, noticegroup, addfile, filepwd, data_created, data_creator, data_updater)";
                // INSERT ... SELECT takes ocode from each matching offices row and every other
                // value as a literal, so one statement writes one copy per office; if no office
                // matches, zero rows are affected and the method returns false.
                sSql += " SELECT code, ";
                m_db.InsertAppendA(sbSql, _dtRow["title"]);
                m_db.InsertAppendA(sbSql, _dtRow["cont"]);
                m_db.InsertAppendA(sbSql, _dtRow["noticegroup"]);
                m_db.InsertAppendA(sbSql, _dtRow["addfile"]);
                m_db.InsertAppendA(sbSql, _dtRow["filepwd"]);
                m_db.InsertAppendN(sbSql, "NOW()");
                m_db.InsertAppendN(sbSql, _dtRow["data_creator"]);
                m_db.InsertAppendN(sbSql, _dtRow["data_updater"]);
                sbSql.Append(" FROM offices WHERE hidden = 0 AND code <> ");
                sbSql.Append(_dtRow["ocode"]);
                sSql += sbSql.ToString();

                if (m_db.ExecuteNonQuery(sSql) <= 0)
                    return false;
            }
            else
            {
                // Keeps the caller's nidx, because each loop pass replaces it with the id of the
                // copy just inserted.
                string MaxField = _dtRow[CODE_FIELD].ToString();
                DataTable dtGrid = null;

                sSql = "SELECT a.code FROM offices AS a WHERE a.hidden = 0 AND a.code <> " + _dtRow["ocode"].ToString();
                dtGrid = m_db.GetDataTable(sSql, true, false);
                if (dtGrid != null && dtGrid.Rows.Count > 0)
                {
                    for (int i = 0; i < dtGrid.Rows.Count; i++)
                    {
                        StringBuilder sbSql = new StringBuilder();
                        sSql = "INSERT INTO " + TABLE_NAME;
                        sSql += " (ocode, title, cont, noticegroup, addfile, filepwd, data_created, data_creator, data_updater)";
                        sSql += " SELECT code, ";
                        m_db.InsertAppendA(sbSql, _dtRow["title"]);
                        m_db.InsertAppendA(sbSql, _dtRow["cont"]);
                        m_db.InsertAppendA(sbSql, _dtRow["noticegroup"]);
                        m_db.InsertAppendA(sbSql, _dtRow["addfile"]);
                        m_db.InsertAppendA(sbSql, _dtRow["filepwd"]);
                        m_db.InsertAppendN(sbSql, "NOW()");
                        m_db.InsertAppendN(sbSql, _dtRow["data_creator"]);
                        m_db.InsertAppendN(sbSql, _dtRow["data_updater"]);
                        // The WHERE matches only this pass's office, so each statement inserts a
                        // single copy.
                        sbSql.Append(" FROM offices WHERE hidden = 0 AND code = ");
                        sbSql.Append(dtGrid.Rows[i]["code"]);
                        sSql += sbSql.ToString();

                        if (m_db.ExecuteNonQuery(sSql) <= 0)
                            return false;

                        _dtRow[CODE_FIELD] = GVar.Db.GetLastInsertID();

                        UpLoadFile(_dtRow);

                    }
                }

                // Restores the nidx the caller passed in, so the row again refers to the notice
                // rather than to the last copy.
                _dtRow[CODE_FIELD] = MaxField;
            }
            GetCountAll(m_db, true);
            return true;
        }

        /// <summary>
        /// Updates a notice and, through noticegroup, the rows grouped under its nidx, uploading
        /// the file for each row that gets the full content.
        /// </summary>
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            bool allOffice = true;
            if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow))
                return false;

            if (_dtRow["noticegroup"].ToString() != "" || _dtRow["noticegroup"].ToString() != "0")
                allOffice = false;

            // An empty noticegroup is stored as 0 before it is written into the SQL.
            if (_dtRow["noticegroup"].ToString().Equals(string.Empty))
                _dtRow["noticegroup"] = 0;

            string sSql;

            if (allOffice)
            {
                StringBuilder sbSql = new StringBuilder();
                sSql = "UPDATE brameza_dailysum_notice SET ";
                
                m_db.UpdateAppendA(sbSql, _dtRow, "title");
                m_db.UpdateAppendA(sbSql, _dtRow, "cont");
                m_db.UpdateAppendA(sbSql, _dtRow, "noticegroup");
                m_db.UpdateAppendA(sbSql, _dtRow, "addfile");
                m_db.UpdateAppendA(sbSql, _dtRow, "filepwd");
                m_db.UpdateAppendN(sbSql, _dtRow, "data_updater");
                sbSql.AppendFormat(" WHERE {0}={1}", KeyField, _dtRow[KeyField]);
                // OR noticegroup matches every row that points at this notice, so one statement
                // updates the notice and all its copies.
                sbSql.AppendFormat(" OR noticegroup = {0}", _dtRow[KeyField]);
                sSql += sbSql.ToString();

                if (m_db.ExecuteNonQuery(sSql) <= 0)
                    return false;

                UpLoadFile(_dtRow);
            }
            else
            {
                string MaxField = _dtRow[CODE_FIELD].ToString();
                DataTable dtGrid = null;

                // Finds the rows grouped under this notice, meaning the rows whose noticegroup is
                // the edited nidx.
                sSql = "SELECT a.nidx, a.ocode FROM " + TABLE_NAME + " AS a WHERE a.noticegroup = " + MaxField;
                dtGrid = m_db.GetDataTable(sSql, true, false);
                if (dtGrid != null)
                {
                    if (dtGrid.Rows.Count > 0)
                    {
                        for (int i = 0; i < dtGrid.Rows.Count; i++)
                        {
                            StringBuilder sbSql = new StringBuilder();
                            sSql = "UPDATE brameza_dailysum_notice SET ";
                            // A noticegroup of 0 in the edited row detaches the group: a row whose
                            // nidx equals the row's current nidx gets the full content, and every
                            // other row only has noticegroup written.
                            if (_dtRow["noticegroup"].ToString() == "0")
                            {
                                if (_dtRow[CODE_FIELD].ToString() == dtGrid.Rows[i][CODE_FIELD].ToString())
                                {
                                    // ocode is taken from the copy's own row, so each copy keeps
                                    // its office while title, cont and the rest come from the
                                    // edited row.
                                    sSql += " ocode = " + dtGrid.Rows[i]["ocode"].ToString() + " , ";
                                    m_db.UpdateAppendA(sbSql, _dtRow, "title");
                                    m_db.UpdateAppendA(sbSql, _dtRow, "cont");
                                    m_db.UpdateAppendA(sbSql, _dtRow, "noticegroup");
                                    m_db.UpdateAppendA(sbSql, _dtRow, "addfile");
                                    m_db.UpdateAppendA(sbSql, _dtRow, "filepwd");
                                    m_db.UpdateAppendN(sbSql, _dtRow, "data_updater");
                                    sbSql.AppendFormat(" WHERE {0}={1}", KeyField, dtGrid.Rows[i][CODE_FIELD]);
                                    sSql += sbSql.ToString();

                                    if (m_db.ExecuteNonQuery(sSql) <= 0)
                                        return false;
                                    // The row's nidx is set to this copy's id so that UpLoadFile
                                    // stores the file under that copy.
                                    _dtRow[CODE_FIELD] = dtGrid.Rows[i][CODE_FIELD];
                                    UpLoadFile(_dtRow);
                                }
                                else
                                {
                                    m_db.UpdateAppendA(sbSql, _dtRow, "noticegroup");
                                    sbSql.AppendFormat(" WHERE {0}={1}", KeyField, dtGrid.Rows[i][CODE_FIELD]);
                                    sSql += sbSql.ToString();

                                    if (m_db.ExecuteNonQuery(sSql) <= 0)
                                        return false;

                                    _dtRow[CODE_FIELD] = dtGrid.Rows[i][CODE_FIELD];

                                }
                            }
                            else
                            {
                                sSql += " ocode = " + dtGrid.Rows[i]["ocode"].ToString() + " , ";
                                m_db.UpdateAppendA(sbSql, _dtRow, "title");
                                m_db.UpdateAppendA(sbSql, _dtRow, "cont");
                                m_db.UpdateAppendA(sbSql, _dtRow, "noticegroup");
                                m_db.UpdateAppendA(sbSql, _dtRow, "addfile");
                                m_db.UpdateAppendA(sbSql, _dtRow, "filepwd");
                                m_db.UpdateAppendN(sbSql, _dtRow, "data_updater");
                                sbSql.AppendFormat(" WHERE {0}={1}", KeyField, dtGrid.Rows[i][CODE_FIELD]);
                                sSql += sbSql.ToString();

                                if (m_db.ExecuteNonQuery(sSql) <= 0)
                                    return false;
                                _dtRow[CODE_FIELD] = dtGrid.Rows[i][CODE_FIELD];
                                UpLoadFile(_dtRow);
                            }
                        }
                    }
                    else
                    {
                        // No grouped rows were found, so one statement updates the row itself
                        // (including its ocode) together with any row whose noticegroup is its
                        // nidx.
                        StringBuilder sbSql = new StringBuilder();
                        sSql = "UPDATE brameza_dailysum_notice SET ";
                        m_db.UpdateAppendN(sbSql, _dtRow, "ocode");
                        m_db.UpdateAppendA(sbSql, _dtRow, "title");
                        m_db.UpdateAppendA(sbSql, _dtRow, "cont");
                        m_db.UpdateAppendA(sbSql, _dtRow, "addfile");
                        m_db.UpdateAppendA(sbSql, _dtRow, "filepwd");
                        m_db.UpdateAppendA(sbSql, _dtRow, "noticegroup");
                        m_db.UpdateAppendN(sbSql, _dtRow, "data_updater");
                        sbSql.AppendFormat(" WHERE {0}={1}", KeyField, _dtRow[KeyField]);

                        sbSql.AppendFormat(" OR noticegroup = {0}", _dtRow[KeyField]);
                        sSql += sbSql.ToString();

                        if (m_db.ExecuteNonQuery(sSql) <= 0)
                            return false;

                        UpLoadFile(_dtRow);
                    }
                }
                
                // Puts back the caller's nidx, which the loop above replaced with the id of each
                // copy in turn.
                _dtRow[CODE_FIELD] = MaxField;
            }
            
            return true;
        }

        public override bool DeleteRow(string _nidx, bool _isCheckedValidity = false)
        {
            long nidxValue;
            // Only a value that parses as a long goes on; anything else returns false before any
            // SQL is built.
            if (!long.TryParse(_nidx, out nidxValue))
                return false;

            string sSql = string.Empty;
            string sNoticeGroup = string.Empty;

            sSql = string.Empty;
            sSql = string.Format("SELECT noticegroup FROM {0} WHERE {1} = {2}", TABLE_NAME, CODE_FIELD, _nidx);
            // Reads the row's noticegroup so the code below can tell whether this row heads a
            // group.
            sNoticeGroup = GVar.Db.GetDataRow(sSql)["noticegroup"].ToString();

            // An admin deleting a row whose noticegroup equals its own nidx removes that row
            // together with every row grouped under it; otherwise only the one row is removed. For
            // example, nidx 12 with noticegroup 12 runs DELETE ... WHERE nidx = 12 OR noticegroup
            // = 12.
            if (GVar.LoginUser.IsAdminOrOfficeAdmin && sNoticeGroup == _nidx)
            {
                sSql = string.Empty;
                sSql = string.Format("DELETE FROM {0} WHERE {1} = {2} OR noticegroup = {2}", TABLE_NAME, CODE_FIELD, _nidx);
                // The files are removed before the rows, because DeleteBramezaFile reads addfile
                // from the rows that are about to be deleted.
                DeleteBramezaFile(1, _nidx);
            }
            else
            {
                sSql = string.Empty;
                sSql = string.Format("DELETE FROM {0} WHERE {1} = {2}", TABLE_NAME, CODE_FIELD, _nidx);
                DeleteBramezaFile(0, _nidx);
            }
            
            if (m_db.ExecuteNonQuery(sSql) <= 0)
            {
                // A delete that fails or affects zero rows shows MSG_DEL_FAIL and leaves the
                // cached count untouched.
                MessageBox.Show(J3Main.Properties.Resources.MSG_DEL_FAIL);
                return false;
            }

            GetCountAll(m_db, true);

            return true;
        }

        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (!base.IsValidInput(_saveMode, _dtRow))
                return false;

            // The title must be present and at most 100 characters, in addition to the base
            // checks.
            if (!IsValidCaseRequired(J3Main.Properties.Resources.Str01069, "title", _dtRow))
                return false;

            if (!IsValidCaseMaxLength(J3Main.Properties.Resources.Str01069, "title", _dtRow, 100))
                return false;

            return true;
        }

        /// <summary>
        /// Accepts every code; DeleteRow in this class does not call it.
        /// </summary>
        public override bool IsValidDelete(string _code)
        {
            return true;
        }

        public override DataRow GetNewRow(DataTable _dtTable)
        {
            return base.GetNewRow(_dtTable);
        }

        /// <summary>
        /// Returns the cached count, querying the table only when asked to refresh or when nothing
        /// has been loaded yet.
        /// </summary>
        public static int GetCountAll(Database _db, bool _isRefresh = false)
        {
            if (_isRefresh || m_countAll == -1)
            {
                m_countAll = _db.GetRowCount(TABLE_NAME);
            }
            return m_countAll;
        }

        private void UpLoadFile(DataRow _dtRow, bool _bMutilSaveYn = false)
        {
            bool bDoFileUpload = false;
            // A file is uploaded only when the row has an addfile_change column whose value parses
            // to 1; int.Parse throws if that value is empty or not a number.
            if (_dtRow.Table.Columns.Contains("addfile_change"))
            {
                if (!bDoFileUpload)
                    if (int.Parse(_dtRow["addfile_change"].ToString()) == 1)
                        bDoFileUpload = true;
                if (bDoFileUpload)
                    ModFtpFile.Upload(_dtRow, _bMutilSaveYn, 3, BizMode.BOTH);
            }
        }

        /// <summary>
        /// Type 0 reads only the given row; any other value also reads the rows grouped under it.
        /// Each row with a non-empty addfile has its file deleted under that row's nidx.
        /// </summary>
        private void DeleteBramezaFile(int _iDelType, string _nidx)
        {
            string sSql = string.Empty;
            int i = 0;
            DataTable dt = null;

            if (_iDelType == 0)
            {
                sSql = "SELECT * FROM " + TableName + " WHERE nidx = " + _nidx;
            }
            else
            {
                sSql = "SELECT * FROM " + TableName + " WHERE nidx = " + _nidx + " OR noticegroup = " + _nidx;
            }
            dt = m_db.GetDataTable(sSql, true, false);
            // If the query returns no table, the method returns without deleting any file.
            if (dt == null) return;

            if (dt.Rows.Count > 0)
            {
                for (i = 0; i < dt.Rows.Count; i++)
                {
                    var dtRow = dt.Rows[i];
                    if (dtRow["addfile"].ToString() != "")
                    {
                        ModFtpFile.FileDelete(dtRow["addfile"].ToString(), dtRow[CODE_FIELD].ToString(), 3, BizMode.BOTH);
                    }
                }
            }
        }
    }
}
