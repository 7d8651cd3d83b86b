/*
 * Stores branch notices in the ordnotice table and can copy one notice to every visible office,
 * keeping the copies linked by their noticegroup value. InsertRow adds a single row, and
 * InsertRowAllOffice fans a notice out to the other offices. UpdateRow and DeleteRow act on either
 * one row or a whole group, depending on the noticegroup value and the login role. When the
 * AddonAllalor or AddonHanForYu setting is on, each write is followed by an FTP upload or delete
 * of the attached file for the affected rows. A static cached row count is refreshed after each
 * insert and delete.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Windows;

using MjLib.DB;

namespace J3Main.DbObject
{
    /// <summary>
    /// 지사공지 테이블
    /// </summary>
    class OrdNoticeTable : TableBase
    {
        /// <summary>
        /// Table and key column names are used both in the built SQL text and in the base-class
        /// constructor call.
        /// </summary>
        private const string TABLE_NAME = "ordnotice";
        private const string CODE_FIELD = "nidx";
        private const int CODE_MIN = 1;
        private const int CODE_MAX = 9999;

        /// <summary>
        /// Registers the table name and the key column nidx with TableBase; KeyField, used in the
        /// WHERE clauses below, comes from there.
        /// </summary>
        public OrdNoticeTable(Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD, true)
        { 
        }

        #region " 데이터베이스 관련: 입출력 "
        /// <summary>
        /// Inserts one notice built from the row, writes the new key back into the row, and then
        /// uploads its attachment. It returns false on failed validation or when no row was
        /// inserted.
        /// </summary>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity)
                if (!IsValidInput(SaveMode.ADDNEW, _dtRow))
                    return false;

            string sql;
            StringBuilder sbVal = new StringBuilder();

            // The column list and the values appended to sbVal below must stay in the same order
            // and be gated by matching addon checks, or values land in the wrong columns.
            sql = "INSERT INTO " + TABLE_NAME;
            sql += " (ocode, biztype, title, cont, ccode, noticegroup, data_created, data_creator, data_updater";

            if (GVar.ConfigDB.AddonAllalor || GVar.ConfigDB.AddonHanForYu || GVar.ConfigDB.AddonHanForYu)
            {
                sql += ", attachment_moto";
            }

            if (GVar.ConfigDB.AddonHanForYu)
            {
                sql += ", start_date";
                sql += ", end_date";
            }

            // The values start right after "VALUES (", and the closing parenthesis is added once
            // every value has been appended.
            sql += ") VALUES (";

            m_db.InsertAppendN(sbVal, _dtRow["ocode"]);
            m_db.InsertAppendA(sbVal, _dtRow["biztype"]);
            m_db.InsertAppendA(sbVal, _dtRow["title"]);
            m_db.InsertAppendA(sbVal, _dtRow["cont"]);
            m_db.InsertAppendA(sbVal, _dtRow["ccode"]);
            m_db.InsertAppendA(sbVal, _dtRow["noticegroup"]);
            // The creation time comes from the database clock through the NOW() text rather than
            // from a row value.
            m_db.InsertAppendN(sbVal, "NOW()");
            m_db.InsertAppendN(sbVal, _dtRow["data_creator"]);
            m_db.InsertAppendN(sbVal, _dtRow["data_updater"]);

            if (GVar.ConfigDB.AddonAllalor || GVar.ConfigDB.AddonHanForYu)
            {
                m_db.InsertAppendA(sbVal, _dtRow["attachment_moto"]);
            }

            if (GVar.ConfigDB.AddonHanForYu)
            {
                m_db.InsertAppendD(sbVal, _dtRow["start_date"]);
                m_db.InsertAppendD(sbVal, _dtRow["end_date"]);
            }

            sbVal.Append(")");
            sql += sbVal.ToString();

            // A result of zero or fewer affected rows counts as failure, and nothing after this
            // point runs.
            if (m_db.ExecuteNonQuery(sql) <= 0)
                return false;

            // The generated key must be in the row before UpLoadFile runs, because the upload
            // reads it from _dtRow.
            _dtRow[CODE_FIELD] = GVar.Db.GetLastInsertID();

            // Refreshes the shared cached count so that screens reading GetCountAll see the new
            // row.
            GetCountAll(m_db, true);

            if (GVar.ConfigDB.AddonAllalor || GVar.ConfigDB.AddonHanForYu)
            {
                this.UpLoadFile(_dtRow);
            }

            return true;
        }

        /// <summary>
        /// Copies a notice to every visible office except the row's own ocode. With no attachment,
        /// or with both addons off, this is one INSERT ... SELECT. Otherwise it inserts one row per
        /// office so that each copy gets its own key for the file upload.
        /// </summary>
        public bool InsertRowAllOffice(DataRow _dtRow, bool _isCheckedValidity = false, bool _allOffice = false)
        {
            bool bAllOfficeNotHave = true;
            if (!_isCheckedValidity)
                if (!IsValidInput(SaveMode.ADDNEW, _dtRow))
                    return false;

            // Any non-empty attachment_moto text switches to the per-office path.
            if (GVar.ConfigDB.AddonAllalor || GVar.ConfigDB.AddonHanForYu)
            {
                if (_dtRow["attachment_moto"].ToString() != "")
                {
                    bAllOfficeNotHave = false;
                }
            }

            string sql = string.Empty;

            // A single statement creates every copy, and no file upload happens on this path.
            if (bAllOfficeNotHave)
            {
                StringBuilder sbVal = new StringBuilder();
                sql = "INSERT INTO " + TABLE_NAME;
                sql += " (ocode, biztype, title, cont, ccode, noticegroup, data_created, data_creator, data_updater";

                if (GVar.ConfigDB.AddonHanForYu)
                {
                    sql += ", start_date";
                    sql += ", end_date";
                }

                sql += " )";
                // The SELECT list takes the place of VALUES. Its first column, offices.code, fills
                // ocode, and the remaining values are constant text repeated for each selected
                // office.
                sql += " SELECT code, ";

                m_db.InsertAppendA(sbVal, _dtRow["biztype"]);
                m_db.InsertAppendA(sbVal, _dtRow["title"]);
                m_db.InsertAppendA(sbVal, _dtRow["cont"]);
                m_db.InsertAppendA(sbVal, _dtRow["ccode"]);
                m_db.InsertAppendA(sbVal, _dtRow["noticegroup"]);
                m_db.InsertAppendN(sbVal, "NOW()");
                m_db.InsertAppendN(sbVal, _dtRow["data_creator"]);
                m_db.InsertAppendN(sbVal, _dtRow["data_updater"]);

                if (GVar.ConfigDB.AddonHanForYu)
                {
                    m_db.InsertAppendD(sbVal, _dtRow["start_date"]);
                    m_db.InsertAppendD(sbVal, _dtRow["end_date"]);
                }

                // Excludes the sending office, so with offices 1, 2 and 3 visible and ocode 1,
                // copies are made for 2 and 3 only.
                sbVal.Append(" FROM offices WHERE hidden = 0 AND code <> ");
                sbVal.Append(ToSqlKey(_dtRow["ocode"]));

                sql += sbVal.ToString();

                if (m_db.ExecuteNonQuery(sql) <= 0)
                    return false;
            }
            else
            {
                // Keeps the caller's key so it can be put back after the loop overwrites the row's
                // key with each copy's key.
                string sNidx = _dtRow[CODE_FIELD].ToString();
                DataTable dtTmp = null;
                sql = "SELECT a.code FROM offices AS a WHERE a.hidden = 0 AND a.code <> " + ToSqlKey(_dtRow["ocode"]);

                dtTmp = m_db.GetDataTable(sql);

                if (dtTmp != null)
                {
                    if (dtTmp.Rows.Count > 0)
                    {
                        // Runs one INSERT and one upload for each target office, and stops with
                        // false at the first insert that affects no rows.
                        for (int j = 0; j < dtTmp.Rows.Count; j++)
                        {
                            StringBuilder sbVal = new StringBuilder();
                            sql = "INSERT INTO " + TABLE_NAME;
                            // Unlike the single-statement path, attachment_moto is always in this
                            // column list, because this path is only taken when the row has an
                            // attachment.
                            sql += " (ocode, biztype, title, cont, ccode, noticegroup, data_created, data_creator, data_updater, attachment_moto";

                            if (GVar.ConfigDB.AddonHanForYu)
                            {
                                sql += ", start_date";
                                sql += ", end_date";
                            }

                            sql += " )";
                            sql += " SELECT code, ";

                            m_db.InsertAppendA(sbVal, _dtRow["biztype"]);
                            m_db.InsertAppendA(sbVal, _dtRow["title"]);
                            m_db.InsertAppendA(sbVal, _dtRow["cont"]);
                            m_db.InsertAppendA(sbVal, _dtRow["ccode"]);
                            m_db.InsertAppendA(sbVal, _dtRow["noticegroup"]);
                            m_db.InsertAppendN(sbVal, "NOW()");
                            m_db.InsertAppendN(sbVal, _dtRow["data_creator"]);
                            m_db.InsertAppendN(sbVal, _dtRow["data_updater"]);
                            m_db.InsertAppendA(sbVal, _dtRow["attachment_moto"]);

                            if (GVar.ConfigDB.AddonHanForYu)
                            {
                                m_db.InsertAppendD(sbVal, _dtRow["start_date"]);
                                m_db.InsertAppendD(sbVal, _dtRow["end_date"]);
                            }

                            // Limits the SELECT to the one office of this loop pass, so each
                            // statement inserts a single copy.
                            sbVal.Append(" FROM offices WHERE hidden = 0 AND code = ");
                            sbVal.Append(dtTmp.Rows[j]["code"]);

                            sql += sbVal.ToString();
                            if (m_db.ExecuteNonQuery(sql) <= 0)
                                return false;

                            // UpLoadFile reads the row's key, so the key is set to this copy's
                            // generated key right before the upload.
                            _dtRow[CODE_FIELD] = GVar.Db.GetLastInsertID();

                            if (GVar.ConfigDB.AddonAllalor || GVar.ConfigDB.AddonHanForYu)
                            {
                                this.UpLoadFile(_dtRow);
                            }
                        }
                    }
                }

                // Puts back the caller's key so the row no longer holds the key of the last copy.
                _dtRow[CODE_FIELD] = sNidx;
            }

            // Refreshes the cached count once after all copies are inserted, on both paths.
            GetCountAll(m_db, true);

            return true;
        }

        /// <summary>
        /// Saves an edited notice. The first branch is a single UPDATE covering the row and every
        /// row whose noticegroup equals its key. The second branch looks up the group's copies and
        /// updates them one at a time, so each copy keeps its own ocode and gets its own upload.
        /// </summary>
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            bool bAllOfficeNotHave = true;
            if (!_isCheckedValidity)
                if (!IsValidInput(SaveMode.EDIT, _dtRow))
                    return false;

            if (GVar.ConfigDB.AddonAllalor || GVar.ConfigDB.AddonHanForYu)
            {
                if (_dtRow["noticegroup"].ToString() != "" || _dtRow["noticegroup"].ToString() != "0")
                {
                    bAllOfficeNotHave = false;
                }
            }

            // noticegroup이 0일때 내용이 바뀌지않니까 _dtRow["noticegroup"] = 0 으로 초기화
            if (_dtRow["noticegroup"].ToString().Equals(string.Empty))
            {
                // An empty noticegroup is stored as 0, so the comparisons with "0" further down
                // and the SET value both see a number.
                _dtRow["noticegroup"] = 0;
            }

            string sql;

            // 공지보내기 판별
            if (bAllOfficeNotHave)
            {
                // Single-statement path: the row and all its copies receive the same values,
                // including the same noticegroup.
                StringBuilder sbVal = new StringBuilder();

                sql = "UPDATE ordnotice SET ";

                m_db.UpdateAppendA(sbVal, _dtRow, "biztype");
                m_db.UpdateAppendA(sbVal, _dtRow, "title");
                m_db.UpdateAppendA(sbVal, _dtRow, "cont");
                m_db.UpdateAppendA(sbVal, _dtRow, "ccode");
                m_db.UpdateAppendA(sbVal, _dtRow, "noticegroup");
                m_db.UpdateAppendN(sbVal, _dtRow, "data_updater");

                if (GVar.ConfigDB.AddonAllalor || GVar.ConfigDB.AddonHanForYu)
                {
                    m_db.UpdateAppendA(sbVal, _dtRow, "attachment_moto");
                }

                if (GVar.ConfigDB.AddonHanForYu)
                {
                    m_db.UpdateAppendD(sbVal, _dtRow, "start_date");
                    m_db.UpdateAppendD(sbVal, _dtRow, "end_date");
                }

                // Matches the edited row by key and its copies by noticegroup; with key 10, rows
                // 10, 11 and 12 whose noticegroup is 10 all change.
                sbVal.AppendFormat(" WHERE {0}={1}", KeyField, _dtRow[KeyField]);
                sbVal.AppendFormat(" OR noticegroup = {0}", _dtRow[KeyField]);

                sql += sbVal.ToString();

                if (m_db.ExecuteNonQuery(sql) <= 0)
                    return false;

                if (GVar.ConfigDB.AddonAllalor || GVar.ConfigDB.AddonHanForYu)
                {
                    this.UpLoadFile(_dtRow);
                }
            }
            else
            {
                // Saved so the key can be restored after the loop writes each copy's key into the
                // row.
                string sNidx = _dtRow[CODE_FIELD].ToString();
                DataTable dtTmp = null;
                // Finds the copies grouped under this key, with their office codes, so each copy
                // can be updated on its own row.
                sql = "SELECT a.nidx, a.ocode FROM ordnotice AS a WHERE a.noticegroup = " + ToSqlKey(sNidx);

                dtTmp = m_db.GetDataTable(sql);
                if (dtTmp != null)
                {
                    if (dtTmp.Rows.Count > 0)
                    {
                        //공지보내기 데이터
                        for (int i = 0; i < dtTmp.Rows.Count; i++)
                        {
                            // Every copy gets a fresh builder and statement, so no SET text
                            // carries over between passes.
                            StringBuilder sbVal = new StringBuilder();
                            sql = "UPDATE ordnotice SET ";

                            // 선택 nidx와 공지보내기 되어있는 nidx 가 다르면서 그룹핑 0 첫게시물인것만 업데이트
                            if (_dtRow["noticegroup"].ToString() == "0")
                            {
                                // With group 0, only the copy whose key equals the row's current
                                // key gets the full update. Every other copy gets only its
                                // noticegroup set.
                                if (_dtRow[CODE_FIELD].ToString() == dtTmp.Rows[i][CODE_FIELD].ToString())
                                {
                                    // Puts the copy's own ocode first in the SET list, so the
                                    // shared field values never move a copy to another office.
                                    sql = sql + " ocode = " + dtTmp.Rows[i]["ocode"] + " , ";
                                    m_db.UpdateAppendA(sbVal, _dtRow, "biztype");
                                    m_db.UpdateAppendA(sbVal, _dtRow, "title");
                                    m_db.UpdateAppendA(sbVal, _dtRow, "cont");
                                    m_db.UpdateAppendA(sbVal, _dtRow, "ccode");
                                    m_db.UpdateAppendA(sbVal, _dtRow, "noticegroup");
                                    m_db.UpdateAppendN(sbVal, _dtRow, "data_updater");

                                    if (GVar.ConfigDB.AddonAllalor || GVar.ConfigDB.AddonHanForYu)
                                    {
                                        m_db.UpdateAppendA(sbVal, _dtRow, "attachment_moto");
                                    }

                                    if (GVar.ConfigDB.AddonHanForYu)
                                    {
                                        m_db.UpdateAppendD(sbVal, _dtRow, "start_date");
                                        m_db.UpdateAppendD(sbVal, _dtRow, "end_date");
                                    }

                                    // Aims at a single copy by its key, unlike the group-wide
                                    // WHERE of the first branch.
                                    sbVal.AppendFormat(" WHERE {0}={1}", KeyField, dtTmp.Rows[i][CODE_FIELD]);

                                    sql += sbVal.ToString();

                                    if (m_db.ExecuteNonQuery(sql) <= 0)
                                        return false;

                                    // Sets the row's key to this copy before uploading, so the
                                    // file is stored under the copy's key.
                                    _dtRow[CODE_FIELD] = dtTmp.Rows[i][CODE_FIELD];

                                    if (GVar.ConfigDB.AddonAllalor || GVar.ConfigDB.AddonHanForYu)
                                    {
                                        this.UpLoadFile(_dtRow);
                                    }
                                }
                                else 
                                {
                                    // 공지보내기 되어있는 nidx만 noticegroup 업데이트
                                    m_db.UpdateAppendA(sbVal, _dtRow, "noticegroup");
                                    // The noticegroup value comes from the edited row, here 0, so
                                    // this copy's noticegroup is set to 0 as well.
                                    sbVal.AppendFormat(" WHERE {0}={1}", KeyField, dtTmp.Rows[i][CODE_FIELD]);


                                    sql += sbVal.ToString();

                                    if (m_db.ExecuteNonQuery(sql) <= 0)
                                        return false;

                                    // The row's key now holds this copy's key, and that is the
                                    // value the next pass compares against.
                                    _dtRow[CODE_FIELD] = dtTmp.Rows[i][CODE_FIELD];
                                }
                            }
                            else
                            {
                                // Non-zero group: every copy gets the full update while keeping
                                // its own ocode.
                                sql = sql + " ocode = " + dtTmp.Rows[i]["ocode"] + " , ";
                                m_db.UpdateAppendA(sbVal, _dtRow, "biztype");
                                m_db.UpdateAppendA(sbVal, _dtRow, "title");
                                m_db.UpdateAppendA(sbVal, _dtRow, "cont");
                                m_db.UpdateAppendA(sbVal, _dtRow, "ccode");
                                m_db.UpdateAppendA(sbVal, _dtRow, "noticegroup");
                                m_db.UpdateAppendN(sbVal, _dtRow, "data_updater");

                                if (GVar.ConfigDB.AddonAllalor || GVar.ConfigDB.AddonHanForYu)
                                {
                                    m_db.UpdateAppendA(sbVal, _dtRow, "attachment_moto");
                                }

                                if (GVar.ConfigDB.AddonHanForYu)
                                {
                                    m_db.UpdateAppendD(sbVal, _dtRow, "start_date");
                                    m_db.UpdateAppendD(sbVal, _dtRow, "end_date");
                                }

                                sbVal.AppendFormat(" WHERE {0}={1}", KeyField, dtTmp.Rows[i][CODE_FIELD]);

                                sql += sbVal.ToString();

                                if (m_db.ExecuteNonQuery(sql) <= 0)
                                    return false;

                                // Set before the upload, as in the branch above, so each copy's
                                // file goes under its own key.
                                _dtRow[CODE_FIELD] = dtTmp.Rows[i][CODE_FIELD];

                                if (GVar.ConfigDB.AddonAllalor || GVar.ConfigDB.AddonHanForYu)
                                {
                                    this.UpLoadFile(_dtRow);
                                }
                            }
                        }
                    }
                    else 
                    {
                        // 공지보내기 되어있지 않을때
                        StringBuilder sbVal = new StringBuilder();

                        // No copies are grouped under this key, so a single statement updates the
                        // row itself.
                        sql = "UPDATE ordnotice SET ";

                        // Only this path writes ocode from the edited row, because no copies exist
                        // whose own offices must be kept.
                        m_db.UpdateAppendN(sbVal, _dtRow, "ocode");
                        m_db.UpdateAppendA(sbVal, _dtRow, "biztype");
                        m_db.UpdateAppendA(sbVal, _dtRow, "title");
                        m_db.UpdateAppendA(sbVal, _dtRow, "cont");
                        m_db.UpdateAppendA(sbVal, _dtRow, "ccode");
                        m_db.UpdateAppendA(sbVal, _dtRow, "noticegroup");
                        m_db.UpdateAppendN(sbVal, _dtRow, "data_updater");

                        if (GVar.ConfigDB.AddonAllalor || GVar.ConfigDB.AddonHanForYu)
                        {
                            m_db.UpdateAppendA(sbVal, _dtRow, "attachment_moto");
                        }

                        if (GVar.ConfigDB.AddonHanForYu)
                        {
                            m_db.UpdateAppendD(sbVal, _dtRow, "start_date");
                            m_db.UpdateAppendD(sbVal, _dtRow, "end_date");
                        }

                        // The noticegroup clause is kept even though the lookup found no rows with
                        // this group.
                        sbVal.AppendFormat(" WHERE {0}={1}", KeyField, _dtRow[KeyField]);
                        sbVal.AppendFormat(" OR noticegroup = {0}", _dtRow[KeyField]);

                        sql += sbVal.ToString();

                        if (m_db.ExecuteNonQuery(sql) <= 0)
                            return false;

                        if (GVar.ConfigDB.AddonAllalor || GVar.ConfigDB.AddonHanForYu)
                        {
                            this.UpLoadFile(_dtRow);
                        }
                    }
                }

                // Restores the caller's key after the per-copy loop.
                _dtRow[CODE_FIELD] = sNidx;
            }

            return true;
        }

        /// <summary>
        /// Deletes a notice. An admin or office admin deleting a group's head row also removes
        /// every copy, and any other caller removes only the given row. Attached files are deleted
        /// before the rows, because DeleteMotoFile reads their names from the table.
        /// </summary>
        public override bool DeleteRow(string _nidx, bool _isCheckedValidity = false)
        {
            string sql = string.Empty;
            string sNoticegroup = string.Empty;

            // Normalizes the key to digits or NULL before it goes into the SQL text.
            _nidx = ToSqlKey(_nidx);

            // 해당 항목의 NoticeGroup 값을 단지 조회만 해서 가져가기 위한용도일 뿐, 업데이트는 없었음.
            sql = String.Empty;
            sql = String.Format("SELECT noticegroup FROM {0} WHERE {1} = {2}", TABLE_NAME, CODE_FIELD, _nidx);
            // The noticegroup is read as text so it can be compared with the normalized key text.
            sNoticegroup = GVar.Db.GetDataRow(sql)["noticegroup"].ToString();

            // A row is a group head when its noticegroup equals its own key; only then are its
            // copies deleted with it.
            if (GVar.LoginUser.IsAdminOrOfficeAdmin && sNoticegroup == _nidx)
            {
                sql = string.Empty;
                // The {2} placeholder appears twice, so one key matches the row and all rows
                // grouped under it.
                sql = String.Format("DELETE FROM {0} WHERE {1} = {2} OR noticegroup = {2}", TABLE_NAME, CODE_FIELD, _nidx);

                // 해당지점 공지사항 모토파일 삭제처리
                this.DeleteMotoFile(1, _nidx);
            }
            else
            {
                sql = string.Empty;
                // Deletes only this row, and DeleteMotoFile(0, ...) likewise limits file removal
                // to this row.
                sql = String.Format("DELETE FROM {0} WHERE {1} = {2}", TABLE_NAME, CODE_FIELD, _nidx);

                this.DeleteMotoFile(0, _nidx);
            }

            // Shows the failure message here, so callers only need to check the returned false.
            if (m_db.ExecuteNonQuery(sql) <= 0)
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                return false;
            }

            // Refreshes the shared cached count after a successful delete.
            GetCountAll(m_db, true);

            return true;
        }
        #endregion //데이터베이스 관련: 입출력

        #region " 데이터베이스 관련: 입력 "
        /// <summary>
        /// Adds this table's field checks to the base checks and stops at the first failure.
        /// </summary>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (!base.IsValidInput(_saveMode, _dtRow))
                return false;

            // 제목
            if (!IsValidCaseRequired(Properties.Resources.Str01069, "title", _dtRow))
                return false;

            // 거래명칭
            if (!IsValidCaseMaxLength(Properties.Resources.Str01069, "comp_name", _dtRow, 100))
                return false;

            // The input passed the base checks, the required title, and the 100-character limit on
            // comp_name.
            return true;
        }

        /// <summary>
        /// Always allows deletion, with no check on the key.
        /// </summary>
        public override bool IsValidDelete(string _code)
        {
            return true;
        }
        #endregion //데이터베이스 관련: 입력

        #region " 화면관련 "
        /// <summary>
        /// Adds nothing to the base new row.
        /// </summary>
        public override DataRow GetNewRow(DataTable _dtTable)
        {
            DataRow _dtRow = base.GetNewRow(_dtTable);

            return _dtRow;
        }

        /// <summary>
        /// The value -1 means not loaded yet. The field is static, so every instance and every
        /// caller share one count.
        /// </summary>
        private static int m_countAll = -1; //전체 레코드 수
        /// <summary>
        /// Returns the cached total row count, querying the table only on the first call or when
        /// _isRefresh is true.
        /// </summary>
        public static int GetCountAll(Database _db, bool _isRefresh = false)
        {
            // Insert and delete pass true here, so the count is read again from the database after
            // each of them.
            if (_isRefresh || m_countAll == -1)
                m_countAll = _db.GetRowCount(TABLE_NAME, "");
            return m_countAll;
        }
        #endregion //화면관련

        /// <summary>
        /// 모토 파일 업로드
        /// </summary>
        private void UpLoadFile(DataRow _dtRow, bool _bMutilSaveYn = false)
        {
            // The upload only happens when the row has an attachment_moto_change column whose
            // value is 1.
            if (GVar.ConfigDB.AddonAllalor || GVar.ConfigDB.AddonHanForYu)
            {
                bool _isChanged = false;
                // Rows from tables without this column are skipped, so callers may pass rows that
                // were not built for upload.
                if (_dtRow.Table.Columns.Contains("attachment_moto_change"))
                {
                    if (!_isChanged) 
                    {
                        // int.Parse throws on text that is not an integer, such as an empty value.
                        if (int.Parse(_dtRow["attachment_moto_change"].ToString()) == 1)
                            _isChanged = true;
                    }
                    
                    if (_isChanged)
                    {
                        // biztype is parsed from the row's text and cast to BizMode, so it must
                        // hold an integer.
                        J3Main.BaseClasses.ModFtpFile.Upload(_dtRow, _bMutilSaveYn, 2, (BizMode)int.Parse(_dtRow["biztype"].ToString()));
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the attached files of one row (type 0) or of a row and all its copies (any other
        /// type). It needs to run before the rows are deleted, because it reads the file names from
        /// the table.
        /// </summary>
        private void DeleteMotoFile(int _iDelType, string _nidx)
        {
            if (GVar.ConfigDB.AddonAllalor || GVar.ConfigDB.AddonHanForYu)
            {
                string sql2 = string.Empty;
                int i;
                DataTable dt;
                DataRow _dtrow;

                // DeleteRow passes an already normalized key, and normalizing it again here leaves
                // it unchanged.
                _nidx = ToSqlKey(_nidx);

                // 본인 게시물 해당지점 업로드 파일 삭제 처리
                if (_iDelType == 0)
                {
                    // Type 0 selects only the given row, as used by a plain delete.
                    sql2 = "SELECT * FROM " + this.TableName + " WHERE " + this.KeyField + " = " + _nidx;
                }
                else
                {
                    // Any other type also selects the copies grouped under the key, matching the
                    // group DELETE.
                    sql2 = "SELECT * FROM " + this.TableName + " WHERE " + this.KeyField + " = " + _nidx + " OR noticegroup = " + _nidx;
                }

                dt = m_db.GetDataTable(sql2);

                // A null result means there is nothing to remove, so no file is deleted.
                if (dt == null)
                {
                    return;
                }

                if (dt.Rows.Count > 0)
                {
                    for (i = 0; i < dt.Rows.Count; i++)
                    {
                        _dtrow = dt.Rows[i];

                        // Rows with an empty attachment_moto are skipped; the others are deleted
                        // under their own key and biztype.
                        if (_dtrow["attachment_moto"].ToString() != "")
                        {
                            J3Main.BaseClasses.ModFtpFile.FileDelete(_dtrow["attachment_moto"].ToString(), _dtrow[KeyField].ToString(), 2, (BizMode)int.Parse(_dtrow["biztype"].ToString()));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// SQL 문에 넣을 숫자 키 값
        /// </summary>
        private static string ToSqlKey(object _value)
        {
            // Only text that parses as a long is kept. For example, "0042" becomes "42".
            long lValue;
            if (_value != null && long.TryParse(_value.ToString(), out lValue))
                return lValue.ToString();
            // A null or non-numeric value becomes the SQL word NULL, so a WHERE clause such as
            // "nidx = NULL" matches no rows.
            return "NULL";
        }
    }
}
