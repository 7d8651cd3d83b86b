/*
 * Keeps the links between a product code and PlayAuto sale and SKU codes in playauto20_prod_link,
 * one row per pt_kcode, pcode, sale_cd and sku_cd, and writes matching rows into the
 * playauto20_prod sync table. Single-row saves validate through the base class, then build SQL
 * with the Database append helpers. The bulk methods take a DataTable: Mutil_Update deletes every
 * link for the first row's pt_kcode and pcode and re-inserts all rows. Mutil_Update_All checks
 * each row against the database and inserts it, updates it or leaves it. UpdateProdLink, ProdSync,
 * ProdSyncDel and ProdLinkcDel write or remove link and sync rows one at a time.
 */
using CallaVel.BaseClasses;
using MjLib.DB;
using System;
using System.Data;
using System.Linq;
using System.Text;
using J3Main;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.BaseClasses;

namespace CallaVel.DbObject
{
    class PlayAuto20ProductLinkTable : TableBase
    {
        /// <summary>Column names, for callers that build SQL or grids over the links.</summary>
        public const string pt_kcode = "pt_kcode";
        public const string pcode = "pcode";
        public const string saleCode = "sale_cd";
        public const string skuCode = "sku_cd";
        /// <summary>The link grid's delete-button column (no table column).</summary>
        public const string pt_codeDel = "pt_code_del";
        private const string TABLE_NAME = "playauto20_prod_link";
        private const string CODE_FIELD = "pcode";                      // 제품코드
        private const string CODE_FIELD2 = "sale_cd";                   // 제품코드
        private const string CODE_FIELD3 = "sku_cd";                    // 제품코드

        /// <summary>
        /// Sync rows go to this table, separate from the link table; ProdSync and ProdSyncDel are
        /// the methods that use it.
        /// </summary>
        private const string SYNC_TABLE_NAME = "playauto20_prod";

        /// <summary>
        /// Constructor
        /// </summary>
        public PlayAuto20ProductLinkTable(Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD, true, CODE_FIELD2, true)
        {
        }

        /// <summary>
        /// SQL 문자열 값 이스케이프
        /// </summary>
        private static string EscapeSql(object _value)
        {
            // Doubles backslashes and single quotes for a single-quoted SQL literal, so O'Neil
            // becomes O''Neil; null and DBNull become an empty string.
            return Convert.ToString(_value).Replace("\\", "\\\\").Replace("'", "''");
        }

        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity)
            {
                // A caller that has already validated the row passes true to skip this check.
                if (!IsValidInput(SaveMode.ADDNEW, _dtRow))
                {
                    return false;
                }
            }

            // A row with no value in its key column is refused before any SQL is built.
            if (_dtRow[KeyField] == System.DBNull.Value)
                return false;

            //? 온라인 매칭
            if (!InsertProduct(_dtRow))
            {
                return false;
            }

            return true;
        }

        private bool InsertProduct(DataRow _dtRow)
        {
            bool bReturn = false;
            string sSql = string.Empty;
            StringBuilder sb = new StringBuilder();

            // A row is skipped, still returning true, only when pcode, sale_cd and sku_cd are all
            // empty; one filled value is enough for an insert.
            if (string.IsNullOrEmpty(_dtRow["pcode"].ToString()) && 
                string.IsNullOrEmpty(_dtRow["sale_cd"].ToString()) && 
                string.IsNullOrEmpty(_dtRow["sku_cd"].ToString()))
            {
                return true;
            }
        
            sSql =  "INSERT INTO playauto20_prod_link (pt_kcode, pcode, sale_cd, sku_cd, data_created, data_creator, data_updater) VALUES (";
            m_db.InsertAppendN(sb, _dtRow["pt_kcode"]);
            m_db.InsertAppendN(sb, _dtRow["pcode"]);
            m_db.InsertAppendA(sb, _dtRow["sale_cd"]);
            m_db.InsertAppendA(sb, _dtRow["sku_cd"]);
            m_db.InsertAppendN(sb, "NOW()");
            m_db.InsertAppendN(sb, _dtRow["data_creator"]);
            // data_creator fills data_updater as well, so a new link starts out last updated by
            // its creator.
            m_db.InsertAppendN(sb, _dtRow["data_creator"]);
            sb.Append(")");
            
            sSql += sb.ToString();

            // Success means at least one affected row; zero or a negative result gives false.
            if (m_db.ExecuteNonQuery(sSql) <= 0)
            {
                bReturn = false;
            }
            else
            {
                bReturn = true;
            }

            return bReturn;
        }

        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity)
            {
                if (!IsValidInput(SaveMode.EDIT, _dtRow))
                {
                    return false;
                }
            }
            if(!UpdateProductTable(_dtRow))
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// 제품관련 테이블 업데이트 처리
        /// </summary>
        /// <param name="_dtRow"></param>
        /// <returns></returns>
        private bool UpdateProductTable(DataRow _dtRow)
        {
            string sSql;
            StringBuilder sb = new System.Text.StringBuilder();

            sSql = "UPDATE playauto20_prod_link SET ";
            m_db.UpdateAppendA(sb, _dtRow, "pcode");
            m_db.UpdateAppendA(sb, _dtRow, "sale_cd");
            m_db.UpdateAppendA(sb, _dtRow, "sku_cd");
            m_db.UpdateAppendN(sb, _dtRow, "data_updater");
            m_db.UpdateAppendN(sb, "data_updated", "NOW()");
            sb.AppendFormat(" WHERE pt_kcode={0}", _dtRow["pt_kcode"]);
            // The WHERE clause takes pt_kcode and the three key columns from the same row, quoting
            // and escaping the two text keys; if no stored row matches, the method returns false.
            sb.AppendFormat(" AND {0}={1} AND {2} = '{3}' AND {4} = '{5}'", KeyField, _dtRow[KeyField], KeyField2, EscapeSql(_dtRow[KeyField2]), KeyField3, EscapeSql(_dtRow[KeyField3]));

            sSql += sb.ToString();

            if (m_db.ExecuteNonQuery(sSql) <= 0)
            {
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// 로그가 남기 위해서 미사용
        /// 로그 테이블 중복 증가로 인한 디비서버 부하로 인함
        /// </summary>
        /// <param name="_code"></param>
        /// <param name="_isCheckedValidity"></param>
        /// <returns></returns>
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            return true;
        }



        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (!base.IsValidInput(_saveMode, _dtRow))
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



        /// <summary>
        /// 다량 데이터 추가
        /// </summary>
        /// <param name="_dtTable"></param>
        /// <returns></returns>
        public bool Mutil_Insert(DataTable _dtTable)
        {
            // Rows go in order, and the first failed insert returns false with earlier rows
            // already stored.
            for(int i = 0; i < _dtTable.Rows.Count; i++)
            {
                DataRow row = _dtTable.Rows[i];
                if (!InsertProduct(row))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 일단 기존데이타 삭제
        /// 추가
        /// </summary>
        /// <param name="_dtTable"></param>
        /// <returns></returns>
        public bool Mutil_Update(DataTable _dtTable)
        {
            // An empty table deletes nothing, so the existing links stay as they are.
            if (_dtTable.Rows.Count == 0)
            {
                return true;
            }

            var query = _dtTable.AsEnumerable()
                                 .Select(row => new {
                                     pt_kcode = (int)row["pt_kcode"],
                                     pcode = (int)row["pcode"],
                                     sale_cd = row["sale_cd"].ToString(),
                                     sku_cd = row["sku_cd"].ToString()
                                 })
                                 .Distinct();

            query.ToList();

            //? 일단 지우고
            Mutil_Delete(GMod.ConvertToInt(_dtTable.Rows[0]["pt_kcode"]), GMod.ConvertToInt(_dtTable.Rows[0]["pcode"]), "", "");

            for (int i = 0; i < _dtTable.Rows.Count; i++)
            {
                DataRow row = _dtTable.Rows[i];

                // A failed insert stops the loop and returns false; the delete above has already
                // run.
                if (!InsertProduct(row))
                {
                    return false;
                }
            }
            return true;
        }

        //? 벌크 액션 끝나고 테이블 지우기 목적
        public void Mutil_Delete(DataTable _dt)
        {
            for (int i = 0; i < _dt.Rows.Count; i++)
            {
                DataRow row = _dt.Rows[i];

                string sSql = string.Empty;
                // Each row deletes only the link matching all four of its columns, and the result
                // of ExecuteNonQuery is not checked.
                sSql = string.Format("DELETE FROM {0} WHERE pt_kcode = {1}", TABLE_NAME, row["pt_kcode"]);
                sSql += string.Format(" AND pcode = {0}", row["pcode"]);
                sSql += string.Format(" AND sale_cd = '{0}'", EscapeSql(row["sale_cd"]));
                sSql += string.Format(" AND sku_cd = '{0}'", EscapeSql(row["sku_cd"]));
                m_db.ExecuteNonQuery(sSql);
            }
        }

        /// <summary>
        /// 특정 행 지우기 - 벌크용
        /// </summary>
        public void Mutil_Delete(int _pt_kcode = -1, int _pcode = -1, string _sale_cd = "", string _sku_cd = "")
        {
            string sSql = string.Empty;
            // Only pt_kcode and pcode filter this delete, so every link of that pair is removed
            // whatever sale_cd and sku_cd hold; the -1 defaults target pt_kcode -1 and pcode -1.
            sSql = string.Format("DELETE FROM {0} WHERE pt_kcode = {1}", TABLE_NAME, _pt_kcode);
            sSql += string.Format(" AND pcode = {0}", _pcode);
            m_db.ExecuteNonQuery(sSql);
        }




        



        public bool Mutil_Update_All(DataTable _dtTable)
        {
            for (int i = 0; i < _dtTable.Rows.Count; i++)
            {
                // Each row is routed by what the database holds. No stored link for its pt_kcode
                // and pcode means an insert; a stored link with different codes means an update;
                // an identical one is left alone. For example, stored (7, 10, S1, K1) with
                // incoming (7, 10, S1, K2) gives an update, while incoming (7, 11, S1, K1) is
                // inserted.
                DataRow row = _dtTable.Rows[i];
                //? 기존 데이타가 없는 신규 데이타 insert
                if (IsNewYN(row))
                {
                    //? 인서트
                    if (!InsertProduct(row))
                    {
                        // The first failed write returns false; rows handled before it stay saved.
                        return false;
                    }
                }
                else
                {
                    //? 기존데이타가 있는 업데이트 데이타 비교
                    //? 기존데이타가 업데이트 데이타와 다른지 체크
                    //? pcode, sale_cd, sku_cd 를 비교함
                    if (IsUpdateYn(row))
                    {
                        //? 업데이트
                        if (!UpdateProductLink(row))
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// pt_kcode, pcode 기준으로 연결 코드 업데이트
        /// </summary>
        private bool UpdateProductLink(DataRow _dtRow)
        {
            StringBuilder sb = new StringBuilder();
            m_db.UpdateAppendA(sb, _dtRow, "sale_cd");
            m_db.UpdateAppendA(sb, _dtRow, "sku_cd");
            m_db.UpdateAppendN(sb, _dtRow, "data_updater");
            m_db.UpdateAppendN(sb, "data_updated", "NOW()");
            // The WHERE uses pt_kcode and the key column only, so when a pair has several links,
            // each of them receives the same sale_cd and sku_cd.
            sb.AppendFormat(" WHERE pt_kcode={0} AND {1}={2}", _dtRow["pt_kcode"], KeyField, _dtRow[KeyField]);
            // Returns true only when at least one row was affected.
            return m_db.ExecuteNonQuery("UPDATE playauto20_prod_link SET " + sb.ToString()) > 0;
        }


        /// <summary>
        /// 나한테 있는 데이타인지,
        /// 있다면 새 데이타인지 업데이타인지
        /// 새 데이터면 true, 중복이면 false
        /// </summary>
        /// <returns></returns>
        private bool IsNewYN(DataRow _nRow)
        {
            string cSql = string.Empty;
            bool YN = false;

            // These casts need pcode and pt_kcode to be int columns in the incoming table; DBNull
            // or any other type throws InvalidCastException.
            int code = (int)_nRow["pcode"];
            int om_key = (int)_nRow["pt_kcode"];

            cSql += " SELECT count(*) as cnt ";
            cSql += " FROM playauto20_prod_link as a ";
            cSql += " WHERE a.pt_kcode = " + om_key.ToString();
            cSql += " AND a.pcode = " + code.ToString();

            // The scalar count is parsed from its text form; any count above zero means the pair
            // already exists, so the row is not new.
            if (Int32.Parse(GVar.Db.ExecuteScalar(cSql, false).ToString()) > 0)
            {
                YN = false;
            }
            else
            {
                YN = true;
            }

            return YN;
        }

        /// <summary>
        /// 업데이트 체크
        /// </summary>
        /// <param name="_nRow"></param>
        /// <returns></returns>
        private bool IsUpdateYn(DataRow _nRow)
        {
            string cSql = string.Empty;
            System.Data.DataTable dt = null;

            int code = (int)_nRow["pcode"];
            int om_key = (int)_nRow["pt_kcode"];

            cSql = " SELECT * ";
            cSql += " FROM playauto20_prod_link as a ";
            cSql += " WHERE a.pt_kcode = " + om_key.ToString();
            cSql += " AND a.pcode = " + code.ToString();

            dt = m_db.GetDataTable(cSql, true, false);

            //? 기존데이타가 없다면 업데이트 체크일 수 없음
            if (dt == null || dt.Rows.Count == 0)
            {
                return false;
            }

            // dt.Select applies the same pt_kcode and pcode filter in memory over the rows just
            // read.
            DataRow[] filterRow = dt.Select(string.Format("pt_kcode = {0} AND pcode = {1}", om_key, code));

            //? 기존데이타가 없다면 업데이트 체크일 수 없음
            if (filterRow == null || filterRow.Length == 0)
            {
                return false;
            }

            //? 있는 데이타들과 비교해서 같은지 체크바로 보낸 row와 비교한다
            if (filterRow[0]["pcode"].ToString() == _nRow["pcode"].ToString() &&
                filterRow[0]["sku_cd"].ToString() == _nRow["sku_cd"].ToString() &&
                filterRow[0]["sale_cd"].ToString() == _nRow["sale_cd"].ToString())
            {
                // Reached when the first stored row's pcode, sku_cd and sale_cd all equal the
                // incoming row's as strings; only that first row is compared, even if the pair has
                // more links.
                return false;
            }

            // Any difference in those three values means the stored link needs updating.
            return true;
        }


        public bool ProdSync(MjLib.DB.Database _db, DataRow _dtRow, int _SiteKeyCode, string _sPcode, out string _sMsg, bool _bOtpionYn = false, bool _bMsgYn = true, bool _bAuto = true)
        {
            _sMsg = string.Empty;
            // Any exception from building or running the SQL is caught and turned into false. The
            // result of ExecuteNonQuerySilent is not checked, so a statement that inserts nothing
            // still returns true.
            try
            {
                string sSql = string.Empty;

                //? 가데이타가 있는지 확인
                sSql = string.Format(" SELECT * FROM {0} WHERE pt_kcode = {1} and pcode = '{2}'", SYNC_TABLE_NAME, _SiteKeyCode, EscapeSql(_sPcode));
                GVar.Db.GetDataTable(sSql, true, false);

                sSql = string.Format("INSERT INTO {0} (`pt_kcode`, `pcode`, `sale_cd`, `sku_cd`, `data_created`, `data_creator`, `data_updater`) VALUES (", SYNC_TABLE_NAME);
                // pcode is written as a quoted string, sale_cd and sku_cd come from _dtRow, and
                // the logged-in user code fills both creator and updater; _db runs the insert
                // rather than GVar.Db.
                sSql += string.Format("{0}, '{1}', '{2}', '{3}', now(), {4}, {5})", _SiteKeyCode, EscapeSql(_sPcode), EscapeSql(_dtRow["sale_cd"]), EscapeSql(_dtRow["sku_cd"]), GVar.LoginUser.UserCode, GVar.LoginUser.UserCode);
                _db.ExecuteNonQuerySilent(sSql);
            }
            catch
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// 제품연결 테이블 수정하기
        /// </summary>
        /// <param name="_pt_kcode"></param>
        /// <param name="_dtRow"></param>
        /// <param name="_bOtpionYn"></param>
        /// <returns></returns>
        public bool UpdateProdLink(int _pt_kcode, DataRow _dtRow, bool _bOtpionYn = false)
        {
            string sSql = string.Empty;

            //? 기존에 있는 데이타인가 확인
            sSql = string.Format(" SELECT * FROM {0} WHERE pt_kcode = {1} AND pcode = '{2}' ",
                        TABLE_NAME, _pt_kcode, EscapeSql(_dtRow["pcode"]));
            sSql += string.Format(" AND sale_cd = '{0}' ", EscapeSql(_dtRow["sale_cd"]));
            sSql += string.Format(" AND sku_cd = '{0}' ", EscapeSql(_dtRow["sku_cd"]));
            // The existing-row check and the delete run through GVar.Db and match all four
            // columns, so only an identical link is removed.
            System.Data.DataTable dt = GVar.Db.GetDataTable(sSql, true, false);

            //? 있는 데이타라면 지우고
            if (dt != null && dt.Rows.Count > 0)
            {
                // Deleting and then inserting gives the link a new data_created and sets both
                // creator and updater to the logged-in user.
                GVar.Db.ExecuteNonQuery(string.Format(" DELETE FROM {0} WHERE pt_kcode = {1} AND pcode = '{2}' and sale_cd = '{3}' and sku_cd = '{4}' ",
                    TABLE_NAME, _pt_kcode, EscapeSql(_dtRow["pcode"]), EscapeSql(_dtRow["sale_cd"]), EscapeSql(_dtRow["sku_cd"])));
            }

            //? Insert
            sSql = string.Format("INSERT INTO {0} (`pt_kcode`, `pcode`, `sale_cd`, `sku_cd`, `data_created`, `data_creator`, `data_updater`) VALUES (", TABLE_NAME);
            sSql += string.Format("{0}, '{1}', '{2}', '{3}', now(), {4}, {5})", _pt_kcode, EscapeSql(_dtRow["pcode"]), EscapeSql(_dtRow["sale_cd"]), EscapeSql(_dtRow["sku_cd"]), GVar.LoginUser.UserCode, GVar.LoginUser.UserCode);
                
            // Only a negative result from ExecuteNonQuerySilent counts as failure; zero affected
            // rows still returns true.
            if (GVar.Db.ExecuteNonQuerySilent(sSql) < 0)
                return false;

            return true;
        }
        public bool ProdSyncDel(MjLib.DB.Database _db, int _SiteKeyCode, string _sPcode, string _sOmPcode, string _sale_cd, string _sku_cd)
        {
            try
            {
                string sSql = string.Empty;

                //? 동기화 테이블 삭제하기
                sSql = string.Format("DELETE FROM {0} ", SYNC_TABLE_NAME);
                // A sync row must match all four values, pt_kcode, pcode, sale_cd and sku_cd, to
                // be deleted.
                sSql += string.Format(" WHERE pt_kcode  ={0}", _SiteKeyCode);
                sSql += "   AND pcode = '" + EscapeSql(_sPcode) + "'";
                sSql += "   AND sale_cd = '" + EscapeSql(_sale_cd) + "'";
                sSql += "   AND sku_cd = '" + EscapeSql(_sku_cd) + "'";

                // Exceptions become false; the number of deleted rows is not checked, so a
                // statement that matches nothing still returns true.
                _db.ExecuteNonQuerySilent(sSql);
            }
            catch
            {
                return false;
            }
            return true;
        }


        public bool ProdLinkcDel(MjLib.DB.Database _db, int _SiteKeyCode, string _sPcode, string _sale_cd, string _sku_cd)
        {
            try
            {
                string sSql = string.Empty;

                //? 상품연결 테이블 삭제하기
                sSql = string.Format("DELETE FROM {0} ", TABLE_NAME);
                sSql += string.Format(" WHERE pt_kcode  ={0}", _SiteKeyCode);
                sSql += "   AND pcode = '" + EscapeSql(_sPcode) + "'";
                sSql += "   AND sale_cd = '" + EscapeSql(_sale_cd) + "'";
                sSql += "   AND sku_cd = '" + EscapeSql(_sku_cd) + "'";

                // Uses the same four-value match as ProdSyncDel, here against the link table;
                // exceptions give false and a statement that matches nothing gives true.
                _db.ExecuteNonQuerySilent(sSql);

            }
            catch
            {
                return false;
            }
            return true;
        }
    }
}
