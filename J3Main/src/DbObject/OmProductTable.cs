/*
 * Maps internal product codes to external product and option codes, kept in a link table
 * (om_prod_link) and a sync table (om_prod_sync), by building SQL text and running it through the
 * Database helpers. Single-row saves go through InsertRow and UpdateRow, which validate and then
 * call the private InsertProduct and UpdateProductTable; the Mutil_ methods apply those same
 * helpers to every row of a DataTable. ProdSync and UpdateProdLink first remove conflicting
 * mappings and then insert a fresh one, and ProdSync may ask the user how to resolve a conflict.
 * String values are passed through EscapeSql before they go into quoted SQL literals; integer keys
 * are formatted in directly.
 */
using System;
using System.Linq;
using System.Text;
using MjLib.DB;
using System.Windows;
using System.Data;
using System.Security.Cryptography;

namespace J3Main.DbObject
{
    class OmProductTable : TableBase
    {
        private const string TABLE_NAME = "om_prod_link";
        private const string CODE_FIELD = "om_key";
        private const string CODE_FIELD2 = "pcode";
        private const string CODE_FIELD3 = "key_code";

        private const string SYNC_TABLE_NAME = "om_prod_sync";

        /// <summary>
        /// The two key columns, om_key and pcode, are passed to the base class; the base class's
        /// KeyField, KeyField2 and KeyField3 supply the WHERE keys used by UpdateProductTable.
        /// </summary>
        public OmProductTable(Database _db) : base(_db, TABLE_NAME, CODE_FIELD, true, CODE_FIELD2, true)
        {
        }

        /// <summary>
        /// Doubles each backslash and each single quote so the value can sit inside a '...'
        /// literal, and turns null into an empty string. For example, it's becomes it''s and a\b
        /// becomes a\\b.
        /// </summary>
        private static string EscapeSql(string _sValue)
        {
            if (_sValue == null)
                return string.Empty;
            return _sValue.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Validation is skipped when the caller has already done it. A row whose primary key is
        /// DBNull is rejected before any SQL runs.
        /// </summary>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow))
                return false;

            if (_dtRow[KeyField] == DBNull.Value)
                return false;
            
            if(!InsertProduct(_dtRow))
            {
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Returns true without writing anything when both om_pcode and om_opcode are empty. A
        /// DBNull value gives an empty string from ToString, so a blank mapping counts as done.
        /// Otherwise success means the INSERT reported at least one affected row.
        /// </summary>
        private bool InsertProduct(DataRow _dtRow)
        {
            bool bRec = false;

            StringBuilder sbRow = new StringBuilder();
            if (string.IsNullOrEmpty(_dtRow["om_pcode"].ToString()) &&
                string.IsNullOrEmpty(_dtRow["om_opcode"].ToString()))
            {
                return true;
            }

            string strSql = "INSERT INTO om_prod_link (om_key, key_code, pcode, om_pcode, om_opcode, data_created, data_creator, data_updater) VALUES (";
            // Columns are appended in the same order as the column list above. The key columns go
            // through InsertAppendN and the two external codes go through InsertAppendA.
            m_db.InsertAppendN(sbRow, _dtRow[CODE_FIELD]);
            m_db.InsertAppendN(sbRow, _dtRow[CODE_FIELD3]);
            m_db.InsertAppendN(sbRow, _dtRow[CODE_FIELD2]);
            m_db.InsertAppendA(sbRow, _dtRow["om_pcode"]);
            m_db.InsertAppendA(sbRow, _dtRow["om_opcode"]);
            // The timestamp comes from the server's NOW(), not the client clock.
            m_db.InsertAppendN(sbRow, "NOW()");
            m_db.InsertAppendN(sbRow, _dtRow["data_creator"]);
            // data_creator is written again into data_updater, so a new row starts with the same
            // user as its creator and updater.
            m_db.InsertAppendN(sbRow, _dtRow["data_creator"]);
            sbRow.Append(")");
            strSql += sbRow.ToString();
            if (m_db.ExecuteNonQuery(strSql) <= 0)
            {
                bRec = false;
            }
            else
            {
                bRec = true;
            }
            return bRec;
        }

        /// <summary>
        /// Unlike InsertRow, there is no DBNull check on the key here; the row goes straight to
        /// UpdateProductTable after validation.
        /// </summary>
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow))
                return false;

            if(!UpdateProductTable(_dtRow))
            {
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Changes only the two external codes, the updater and the update timestamp.
        /// </summary>
        private bool UpdateProductTable(DataRow _dtRow)
        {
            string strSql = "UPDATE om_prod_link SET ";

            StringBuilder sbRow = new StringBuilder();
            m_db.UpdateAppendA(sbRow, _dtRow, "om_pcode");
            m_db.UpdateAppendA(sbRow, _dtRow, "om_opcode");
            m_db.UpdateAppendN(sbRow, _dtRow, "data_updater");
            m_db.UpdateAppendN(sbRow, "data_updated", "NOW()");
            // The three key values are formatted into the WHERE clause without quotes, so they are
            // expected to be numeric. Every key must match for the row to change.
            sbRow.AppendFormat(" WHERE {0}={1} AND {2} = {3} AND {4} = {5}", KeyField, _dtRow[KeyField], KeyField2, _dtRow[KeyField2], KeyField3, _dtRow[KeyField3]);
            strSql = strSql + sbRow.ToString();

            // An update that matches no row counts as failure, the same as an error.
            if (m_db.ExecuteNonQuery(strSql) <= 0)
            {
                return false;
            }
            return true;
        }

        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            return true;
        }

        /// <summary>
        /// Adds no rules of its own beyond the base validation.
        /// </summary>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (base.IsValidInput(_saveMode, _dtRow) == false)
                return false;

            return true;
        }

        public override bool IsValidDelete(string _code)
        {
            if (base.IsValidDelete(_code) == false)
                return false;
            return true;
        }

        public override DataRow GetNewRow(DataTable _dtTable)
        {
            return base.GetNewRow(_dtTable);
        }

        /// <summary>
        /// Stops at the first row that fails. Rows inserted before it stay in the table, because
        /// this method does not undo them.
        /// </summary>
        public bool Mutil_Insert(DataTable _dtTable)
        {
            for (int iCount = 0; iCount < _dtTable.Rows.Count; iCount++)
            {
                DataRow row = _dtTable.Rows[iCount];

                if(!InsertProduct(row))
                {
                    return false;
                }
            }

            return true;
        }

        public bool Mutil_Update(DataTable _dtTable)
        {
            // Each key column is cast to int, so a DBNull or non-int value throws here before
            // anything is deleted. Distinct compares anonymous objects by value: three rows
            // sharing pcode 5, om_key 2 and key_code 7 produce one delete.
            var distinctRows = _dtTable.AsEnumerable().Select(row => new
            {
                PCode = (int)row[CODE_FIELD2],
                OmKey = (int)row[CODE_FIELD],
                KeyCode = (int)row[CODE_FIELD3]
            }).Distinct().ToList();

            // All matching link rows are deleted before any insert. If a later insert fails, the
            // deleted rows stay deleted.
            foreach (var distinctRecode in distinctRows)
            {
                Mutil_Delete(distinctRecode.PCode, distinctRecode.OmKey, distinctRecode.KeyCode);
            }

            for (int iCount = 0; iCount < _dtTable.Rows.Count; iCount++)
            {
                DataRow row = _dtTable.Rows[iCount];

                if (!InsertProduct(row))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// A value of -1 means the filter is left off. Mutil_Delete(10) removes every link for
        /// pcode 10, while Mutil_Delete(10, 3, 7) also requires om_key = 3 and key_code = 7. The
        /// affected-row count is ignored.
        /// </summary>
        public void Mutil_Delete(int _iPcode, int _iSiteKey = -1, int _iOmKey = -1)
        {
            string query = string.Empty;

            query = string.Format("DELETE FROM {0} WHERE pcode = {1}", TABLE_NAME, _iPcode);
            if (_iSiteKey != -1)
            {
                query += string.Format(" AND om_key = {0}", _iSiteKey);
            }
            if (_iOmKey != -1)
            {
                query += string.Format(" AND key_code = {0}", _iOmKey);
            }

            m_db.ExecuteNonQuery(query);
        }

        /// <summary>
        /// Works row by row. A row with no stored link for its om_key and pcode is inserted. An
        /// existing row is updated only when its external codes differ from the stored ones, so
        /// unchanged rows cost a SELECT but no write. The method stops at the first failed write.
        /// </summary>
        public bool Mutil_Update_All(DataTable _dtTable)
        {
            for (int iCount = 0; iCount < _dtTable.Rows.Count; iCount++)
            {
                DataRow row = _dtTable.Rows[iCount];

                if (IsNewYN(row))
                {
                    if(!InsertProduct(row))
                        return false;
                }
                else
                {
                    if(IsUpdateYn(row))
                    {
                        if(!UpdateProductTable(row))
                            return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Existence is judged on om_key and pcode only; key_code is ignored. The count is read
        /// through GVar.Db rather than m_db. Returns true when the count is zero.
        /// </summary>
        private bool IsNewYN(DataRow _nRow)
        {
            string query = string.Empty;
            bool bYn = false;

            int iCode = (int)_nRow[CODE_FIELD2];
            int iSiteCode = (int)_nRow[CODE_FIELD];

            query += " SELECT count(*) as cnt ";
            query += " FROM om_prod_link as a ";
            query += " WHERE  ";
            query = query + " a.om_key = " + iSiteCode.ToString();
            query = query + " AND a.pcode = " + iCode.ToString();

            // ExecuteScalar's result is turned into text and parsed, so a null result would throw
            // here.
            if (int.Parse(GVar.Db.ExecuteScalar(query, false).ToString()) > 0)
            {
                bYn = false;
            }
            else
            {
                bYn = true;
            }

            return bYn;
        }

        /// <summary>
        /// Returns true only when a stored link exists and its om_pcode or om_opcode differs from
        /// the row. When no stored row is found it returns false, so the caller skips the update.
        /// </summary>
        private bool IsUpdateYn(DataRow _nRow)
        {
            string query = string.Empty;
            DataTable dt = null;

            int iCode = (int)_nRow[CODE_FIELD2];
            int iSiteCode = (int)_nRow[CODE_FIELD];
            bool bYn = false;

            query = " SELECT * ";
            query += " FROM om_prod_link as a ";
            query += " WHERE  ";
            query = query + " a.om_key = " + iSiteCode.ToString();
            query = query + " AND a.pcode = " + iCode.ToString();

            dt = m_db.GetDataTable(query);

            if (dt == null || dt.Rows.Count == 0)
            {
                return false;
            }

            // This repeats the SQL filter in memory. Only the first match is compared when several
            // links share om_key and pcode.
            DataRow[] rows = dt.Select(string.Format("om_key = {0} AND pcode = {1}", iSiteCode, iCode));

            if (rows == null || rows.Length == 0)
            {
                return false;
            }

            bYn = (rows[0]["om_pcode"].ToString() == _nRow["om_pcode"].ToString() && rows[0]["om_opcode"].ToString() == _nRow["om_opcode"].ToString());

            if (bYn)
                return false;
            return true;
        }

        /// <summary>
        /// Replaces the sync-table mapping for one site and internal product code. First it looks
        /// for existing sync rows for the pair, then clears conflicts according to the
        /// multiple-mapping setting and the user's answer, and finally inserts the new sync row.
        /// Returns false when the user declines or cancels, or when any exception is raised. _sMsg
        /// is always left empty.
        /// </summary>
        public bool ProdSync(Database _db, DataRow _dtRow, int _SiteKeyCode, string _sPcode, out string _sMsg, bool _bOtpionYn = false, bool _bMsgYn = true, bool _bAuto = true)
        {
            _sMsg = string.Empty;

            try
            {
                string query = string.Empty;

                int iAutoYn = 0;
                // The autoyn column gets 0 when _bAuto is true and 1 when it is false.
                if (_bAuto)
                {
                    iAutoYn = 0;
                }
                else
                {
                    iAutoYn = 1;
                }

                query = string.Format(" SELECT * FROM {0} WHERE om_key = {1} and pcode = '{2}'", SYNC_TABLE_NAME, _SiteKeyCode, EscapeSql(_sPcode));
                DataTable dsTable = GVar.Db.GetDataTable(query);

                if (dsTable != null && dsTable.Rows.Count > 0)
                {
                    // The setting is parsed with bool.Parse and defaults to "False". A value that
                    // is not a boolean throws, and the catch below turns that into false.
                    bool bMultipleAllow = bool.Parse(GVar.ConfigDB.GetValue("상품다중매핑허용", "False"));
                    string sMsg = string.Empty;

                    // Conflict handling runs only when sync rows already exist for this site and
                    // pcode. With no existing rows, the method goes straight to the insert.
                    if (_bMsgYn)
                    {
                        // With a single mapping allowed, a Yes/No prompt names the first existing
                        // mapping. No aborts; Yes clears every mapping that conflicts.
                        if (!bMultipleAllow)
                        {
                            sMsg = "이미 매핑된 상품입니다.\r\n기존 매핑 정보를 삭제 후 현재 상품으로 매핑 등록하시겠습니까?\r\n(상품명 : ";
                            sMsg += dsTable.Rows[0]["om_pname"].ToString() + " " + dsTable.Rows[0]["om_opname"].ToString() + ")";

                            if (MjLib.MsgBox.ShowYesNo(sMsg, "매핑상품", false) == MessageBoxResult.Yes)
                            {
                                // Four deletes clear sync and link rows keyed by the internal
                                // pcode, and then sync and link rows keyed by the external codes.
                                // Both the old mapping of this product and any other product
                                // mapped to the same external item are removed.
                                _db.ExecuteNonQuery(string.Format(" DELETE FROM {0} WHERE om_key = {1} and pcode = '{2}'", SYNC_TABLE_NAME, _SiteKeyCode, EscapeSql(_sPcode)));
                                _db.ExecuteNonQuery(string.Format(" DELETE FROM {0} WHERE key_code = {1} and pcode = '{2}'", TABLE_NAME, _SiteKeyCode, EscapeSql(_sPcode)));

                                _db.ExecuteNonQuery(string.Format(" DELETE FROM {0} WHERE om_key = {1} and om_pcode = '{2}' and om_opcode = '{3}'", SYNC_TABLE_NAME, _SiteKeyCode, EscapeSql(_dtRow["om_pcode"].ToString()), EscapeSql(_dtRow["om_opcode"].ToString())));
                                _db.ExecuteNonQuery(string.Format(" DELETE FROM {0} WHERE key_code = {1} and om_pcode = '{2}' and om_opcode = '{3}'", TABLE_NAME, _SiteKeyCode, EscapeSql(_dtRow["om_pcode"].ToString()), EscapeSql(_dtRow["om_opcode"].ToString())));
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            sMsg  = "이미 매핑된 상품입니다.\r\n기존 매핑 정보를 삭제 후 현재 상품으로 매핑 등록하시겠습니까?\n\n";
                            sMsg += "삭제 후 매핑하려면 [예]를\n\n";
                            sMsg += "중복 매핑하려면 [아니오]를\n\n";
                            sMsg += "매핑을 취소하실려면 [취소]를 누르세요.\n\n";
                            sMsg += "(상품명 : " + dsTable.Rows[0]["om_pname"].ToString() + " " + dsTable.Rows[0]["om_opname"].ToString() + ")";

                            // Three outcomes are offered: Yes deletes as in the single-mapping
                            // case; No removes only rows using the same external codes, so other
                            // mappings of this pcode survive; Cancel aborts. Any other result
                            // deletes nothing and falls through to the insert.
                            var ret = MjLib.MsgBox.ShowYesNoCancel(sMsg, "매핑상품", 2);

                            if (ret == MessageBoxResult.Yes)
                            {
                                _db.ExecuteNonQuery(string.Format(" DELETE FROM {0} WHERE om_key = {1} and pcode = '{2}'", SYNC_TABLE_NAME, _SiteKeyCode, EscapeSql(_sPcode)));
                                _db.ExecuteNonQuery(string.Format(" DELETE FROM {0} WHERE key_code = {1} and pcode = '{2}'", TABLE_NAME, _SiteKeyCode, EscapeSql(_sPcode)));

                                _db.ExecuteNonQuery(string.Format(" DELETE FROM {0} WHERE om_key = {1} and om_pcode = '{2}' and om_opcode = '{3}'", SYNC_TABLE_NAME, _SiteKeyCode, EscapeSql(_dtRow["om_pcode"].ToString()), EscapeSql(_dtRow["om_opcode"].ToString())));
                                _db.ExecuteNonQuery(string.Format(" DELETE FROM {0} WHERE key_code = {1} and om_pcode = '{2}' and om_opcode = '{3}'", TABLE_NAME, _SiteKeyCode, EscapeSql(_dtRow["om_pcode"].ToString()), EscapeSql(_dtRow["om_opcode"].ToString())));

                            }
                            else if (ret == MessageBoxResult.No)
                            {
                                _db.ExecuteNonQuery(string.Format(" DELETE FROM {0} WHERE om_key = {1} and om_pcode = '{2}' and om_opcode = '{3}'", SYNC_TABLE_NAME, _SiteKeyCode, EscapeSql(_dtRow["om_pcode"].ToString()), EscapeSql(_dtRow["om_opcode"].ToString())));
                                _db.ExecuteNonQuery(string.Format(" DELETE FROM {0} WHERE key_code = {1} and om_pcode = '{2}' and om_opcode = '{3}'", TABLE_NAME, _SiteKeyCode, EscapeSql(_dtRow["om_pcode"].ToString()), EscapeSql(_dtRow["om_opcode"].ToString())));
                            }
                            else if (ret == MessageBoxResult.Cancel)
                            {
                                return false;
                            }
                        }
                    }
                    else
                    {
                        // Without prompts only the sync table is cleared, while link rows stay in
                        // place. The pcode-based delete runs only when a single mapping is
                        // allowed.
                        if(!bMultipleAllow)
                        {
                            _db.ExecuteNonQuery(string.Format(" DELETE FROM {0} WHERE om_key = {1} and pcode = '{2}'", SYNC_TABLE_NAME, _SiteKeyCode, EscapeSql(_sPcode)));
                            _db.ExecuteNonQuery(string.Format(" DELETE FROM {0} WHERE om_key = {1} and om_pcode = '{2}' and om_opcode = '{3}'", SYNC_TABLE_NAME, _SiteKeyCode, EscapeSql(_dtRow["om_pcode"].ToString()), EscapeSql(_dtRow["om_opcode"].ToString())));
                        }
                        else
                        {
                            _db.ExecuteNonQuery(string.Format(" DELETE FROM {0} WHERE om_key = {1} and om_pcode = '{2}' and om_opcode = '{3}'", SYNC_TABLE_NAME, _SiteKeyCode, EscapeSql(_dtRow["om_pcode"].ToString()), EscapeSql(_dtRow["om_opcode"].ToString())));
                        }
                    }
                }

                // With options, the option code and option name are stored as well; without them,
                // both columns are left out of the insert.
                if (_bOtpionYn)
                {
                    query = string.Format("INSERT INTO {0} (`om_key`, `pcode`, `om_pcode`, `om_opcode`, `om_pname`, `om_opname`, `autoyn`,`data_created`, `data_creator`, `data_updater`) VALUES (", SYNC_TABLE_NAME);
                    query += string.Format("{0}, '{1}', '{2}', '{3}', '{4}', '{5}', {6}, now(), {7}, {8})", _SiteKeyCode, EscapeSql(_sPcode), EscapeSql(_dtRow["om_pcode"].ToString()), EscapeSql(_dtRow["om_opcode"].ToString()), EscapeSql(_dtRow["om_pname"].ToString()), EscapeSql(_dtRow["om_opname"].ToString()), iAutoYn, GVar.LoginUser.UserCode, GVar.LoginUser.UserCode);
                    // The silent call's result is not checked, so success here means only that no
                    // exception was raised.
                    _db.ExecuteNonQuerySilent(query);
                }
                else
                {
                    query = string.Format("INSERT INTO {0} (`om_key`, `pcode`, `om_pcode`, `om_pname`, `autoyn`,`data_created`, `data_creator`, `data_updater`) VALUES (", SYNC_TABLE_NAME);
                    query += string.Format("{0}, '{1}', '{2}', '{3}', {4}, now(), {5}, {6})", _SiteKeyCode, EscapeSql(_sPcode), EscapeSql(_dtRow["om_pcode"].ToString()), EscapeSql(_dtRow["om_pname"].ToString()), iAutoYn, GVar.LoginUser.UserCode, GVar.LoginUser.UserCode);
                    _db.ExecuteNonQuerySilent(query);
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Replaces the link row for one external code. Any existing row with key_code _iOmKey and
        /// the same om_pcode is deleted first, and when _bOtpionYn is set the om_opcode must match
        /// as well. A new row is then inserted with om_key _SiteKeyCode, key_code _iOmKey and pcode
        /// iPcode.
        /// </summary>
        public bool UpdateProdLink(int iPcode, DataRow _dtRow, int _SiteKeyCode, int _iOmKey, bool _bOtpionYn = false)
        {
            string query = string.Empty;

            query = string.Format(" SELECT * FROM {0} WHERE key_code = {1} and om_pcode = '{2}' ", TABLE_NAME, _iOmKey, EscapeSql(_dtRow["om_pcode"].ToString()));
            
            if(_bOtpionYn)
            {
                query += string.Format(" AND om_opcode = '{0}' ", EscapeSql(_dtRow["om_opcode"].ToString()));
            }
            DataTable dsTable = GVar.Db.GetDataTable(query);

            // The delete uses the same filters as the SELECT above, so it removes exactly the rows
            // that were found.
            if (dsTable != null && dsTable.Rows.Count > 0)
            {
                if(!_bOtpionYn)
                {
                    GVar.Db.ExecuteNonQuery(string.Format(" DELETE FROM {0} WHERE key_code = {1} and om_pcode = '{2}' ", TABLE_NAME, _iOmKey, EscapeSql(_dtRow["om_pcode"].ToString())));
                }
                else
                {
                    GVar.Db.ExecuteNonQuery(string.Format(" DELETE FROM {0} WHERE key_code = {1} and om_pcode = '{2}' and om_opcode = '{3}' ", TABLE_NAME, _iOmKey, EscapeSql(_dtRow["om_pcode"].ToString()), EscapeSql(_dtRow["om_opcode"].ToString())));
                }

            }

            query = string.Format("INSERT INTO {0} (`om_key`, `key_code`, `pcode`, `om_pcode`, `om_opcode`, `data_created`, `data_creator`, `data_updater`) VALUES (", TABLE_NAME);
            // om_opcode is written even when _bOtpionYn is false, taking whatever the row holds,
            // which is empty text for DBNull.
            query += string.Format("{0}, {1}, {2}, '{3}', '{4}', now(), {5}, {6})", _SiteKeyCode, _iOmKey, iPcode, EscapeSql(_dtRow["om_pcode"].ToString()), EscapeSql(_dtRow["om_opcode"].ToString()), GVar.LoginUser.UserCode, GVar.LoginUser.UserCode);
            // Only a negative result counts as failure, so an insert that reports zero rows still
            // returns true.
            if (GVar.Db.ExecuteNonQuerySilent(query) < 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Deletes the sync row only when all four values match: site, internal pcode, external
        /// product code and option code. Zero matched rows still returns true; false comes only
        /// from an exception.
        /// </summary>
        public bool ProdSyncDel(Database _db, int _SiteKeyCode, string _sPcode, string _sOmPcode, string _sOmOpcode)
        {
            try
            {
                string query = string.Empty;
                query = string.Format("DELETE FROM {0} ", SYNC_TABLE_NAME);
                query += string.Format(" WHERE om_key  ={0}", _SiteKeyCode);
                query = query + "   AND pcode = '" + EscapeSql(_sPcode) + "'";
                query = query + "   AND om_pcode = '" + EscapeSql(_sOmPcode) + "'";
                query = query + "   AND om_opcode = '" + EscapeSql(_sOmOpcode) + "'";
                _db.ExecuteNonQuerySilent(query);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Same as ProdSyncDel but for the link table, where the numeric key is matched against
        /// key_code instead of om_key.
        /// </summary>
        public bool ProdLinkcDel(Database _db, int _iOmKey, string _sPcode, string _sOmPcode, string _sOmOpcode)
        {
            try
            {
                string query = string.Empty;
                query = string.Format("DELETE FROM {0} ", TABLE_NAME);
                query += string.Format(" WHERE key_code  ={0}", _iOmKey);
                query = query + "   AND pcode = '" + EscapeSql(_sPcode) + "'";
                query = query + "   AND om_pcode = '" + EscapeSql(_sOmPcode) + "'";
                query = query + "   AND om_opcode = '" + EscapeSql(_sOmOpcode) + "'";
                _db.ExecuteNonQuerySilent(query);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
