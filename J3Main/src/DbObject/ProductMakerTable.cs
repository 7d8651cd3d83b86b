/*
 * Maintains product makers in the product_maker table on top of TableBase: validation, insert with
 * a generated code, update, delete, and a combo box query. InsertRow, UpdateRow and DeleteRow each
 * run IsValidInput or IsValidDelete first unless the caller passes true. Code 0 is a default row:
 * validation keeps it from being edited or deleted, and the combo query always lists it first. A
 * static DataTable caches the code and name list for grid combos and is shared by every instance.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Data;
using MjLib.DB;
using J3Main.BaseClasses;


namespace J3Main.DbObject
{
    /*
    상품메이커
     */
    class ProductMakerTable : TableBase
    {
        /// <summary>
        /// Typed codes on insert must lie within 1..9999, and the upper bound is also passed to
        /// GetNewCode. 0 stays outside the range because it is the default row.
        /// </summary>
        const string TABLE_NAME = "product_maker";
        const string CODE_FIELD = "code";
        const int CODE_MIN = 1;
        const int CODE_MAX = 9999;

        public ProductMakerTable(Database _db) : base(_db, TABLE_NAME, CODE_FIELD, true)
        {
        }

        /// <summary>
        /// DataRow한건을 DB에 Insert 한다.
        /// </summary>
        /// <param name="_dtRow">Insert할자료</param>
        /// <returns>정상수행된경우: true, 입력값오류 또는 DB오류: false</returns>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity)
            {
                if (!IsValidInput(SaveMode.ADDNEW, _dtRow))
                {
                    return false;
                }
            }

            // Zero or less means no code was produced, and nothing is inserted.
            int code = GetNewCode(_dtRow, CODE_MAX);
            if(code <= 0)
            {
                return false;
            }

            StringBuilder sbValues = new StringBuilder();
            // The values below must follow this column order exactly: code, name, remarks,
            // creation time, creator, updater.
            string strSql = string.Format("INSERT INTO {0} (code, name, remarks, data_created, data_creator, data_updater) VALUES (", TableName);

            // The generated code is written, not any code typed into the row.
            m_db.InsertAppendN(sbValues, code);
            m_db.InsertAppendA(sbValues, _dtRow["name"]);
            m_db.InsertAppendA(sbValues, _dtRow["remarks"]);
            m_db.InsertAppendN(sbValues, "NOW()");
            m_db.InsertAppendN(sbValues, _dtRow["data_creator"]);
            m_db.InsertAppendN(sbValues, _dtRow["data_updater"]);

            sbValues.Append(")");

            strSql += sbValues.ToString();
            // Zero affected rows is treated as failure.
            if (m_db.ExecuteNonQuery(strSql) <= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// DataRow한건을 DB에 Update 한다.
        /// </summary>
        /// <param name="_dtRow">Update할자료</param>
        /// <returns>정상수행된경우: true, 입력값오류 또는 DB오류: false</returns>
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity)
            {
                if (!IsValidInput(SaveMode.EDIT, _dtRow))
                {
                    return false;
                }
            }

            StringBuilder sbWhere = new StringBuilder();
            string strSql = string.Format("UPDATE {0} SET ", TableName);

            // Only name, remarks and updater change. The code stays as it was inserted.
            m_db.UpdateAppendA(sbWhere, _dtRow, "name");
            m_db.UpdateAppendA(sbWhere, _dtRow, "remarks");
            m_db.UpdateAppendN(sbWhere, _dtRow, "data_updater");

            // The key value is formatted without quotes after the SET list.
            sbWhere.AppendFormat(" WHERE {0}={1}", KeyField, _dtRow[KeyField]);

            strSql += sbWhere.ToString();

            if (m_db.ExecuteNonQuery(strSql) <= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// DB에서 PK에 해당하는 DataRow한건을 삭제한다.
        /// </summary>
        /// <param name="_code">PK필드의 값</param>
        /// <returns>정상수행된경우: true, DB오류: false</returns>
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity)
            {
                if (!IsValidDelete(_code))
                {
                    return false;
                }
            }

            // Rows in product_m with this maker_code are deleted before the maker itself, and the
            // count is ignored. When the caller passes true for _isCheckedValidity, no reference
            // check runs before this delete.
            m_db.ExecuteDeleteN("product_m", "maker_code", _code);

            // Only the maker delete decides success. On failure the message is shown here.
            if (m_db.ExecuteDeleteN(TableName, KeyField, _code) <= 0)
            {
                MessageBox.Show(global::J3Main.Properties.Resources.MSG_DEL_FAIL);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 입력이 올바른지 검사한다.
        /// </summary>
        /// <param name="_saveMode">저장모드</param>
        /// <param name="_dtRow">자료가 있는 DataRow</param>
        /// <returns>입력이 모두 올바르면 true, 그렇지 않으면 false</returns>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            //---------------------------------------------------
            // 기본 입력검사 각종사항
            //---------------------------------------------------
            if (!base.IsValidInput(_saveMode, _dtRow))
            {
                return false;
            }

            //---------------------------------------------------
            // 메이커명
            //---------------------------------------------------
            if (!IsValidCaseRequired(J3Main.Properties.Resources.Str02994, "name", _dtRow))
            {
                return false;
            }
            if (!IsValidCaseMaxLength(J3Main.Properties.Resources.Str02994, "name", _dtRow, 50))
            {
                return false;
            }
            if (!IsValidCaseMaxLength(J3Main.Properties.Resources.Str00126, "remarks", _dtRow, 100))
            {
                return false;
            }
            // Uniqueness is checked after the required and length checks, so an empty or too long
            // name is reported first.
            if (!IsValidCaseUniq(J3Main.Properties.Resources.Str02994, "name", _dtRow, false, true, _saveMode))
            {
                return false;
            }
            //---------------------------------------------------
            // 기본키
            //---------------------------------------------------
            //메이커코드 
            
            if (_saveMode == SaveMode.ADDNEW)
            {
                // An empty key is left to GetNewCode. A typed key must be 1..9999 and unused, so
                // code 0 cannot be added by hand.
                if (_dtRow[KeyField] != DBNull.Value)
                {
                    if (!IsValidCaseRange(J3Main.Properties.Resources.Str00270, KeyField, _dtRow, CODE_MIN, CODE_MAX))
                    {
                        return false;
                    }
                    if (!IsValidCaseUniq(J3Main.Properties.Resources.Str00270, KeyField, _dtRow, false, false, _saveMode))
                    {
                        return false;
                    }
                }
            }
            else if (_saveMode == SaveMode.EDIT)
            {
                // code 0 은 기본 데이터라서 수정하면 안됨
                if(Convert.ToString(_dtRow[KeyField]) == "0")
                {
                    // An edit rejection sets the LastInvalid fields instead of showing a message,
                    // which leaves the reporting to the caller, unlike IsValidDelete.
                    LastInvalidErrCode = InvalidErrorType.SYSTEM_DATA;
                    LastInvalidErrMessage = global::J3Main.Properties.Resources.MSG_DONT_EDIT_DEF_DATA;
                    LastInvalidErrField = KeyField;
                    return false;
                }
            }
            //---------------------------------------------------

            return true;
        }

        /// <summary>
        /// 주어진 코드를 삭제해도 되는지 여부를 반환한다.
        /// </summary>
        /// <param name="_code">코드</param>
        /// <returns>주어진 코드가 삭제 가능하면 true, 불가능하면 false</returns>
        public override bool IsValidDelete(string _code)
        {
            if (!base.IsValidDelete(_code))
            {
                return false;
            }

            //코드가  0 일때는 기본 데이터이므로 지울수 없다.
            if (_code == "0")
            {
                System.Windows.MessageBox.Show(global::J3Main.Properties.Resources.MSG_DONT_DEL_DEF_DATA);
                return false;
            }

            string[,] arrTables = new string[,]
            { 
                { "product_m", "maker_code", J3Main.Properties.Resources.Str01433 } 
            };
            // References from product_m.maker_code are checked before a delete is allowed to go
            // ahead.
            if (!IsOkForeignKeyChecks(_code, arrTables, true))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 새로운 DataRow를 생성하고, Insert모드와 부모Table의 ReadOnly기본필드들을 복사해온다.
        /// </summary>
        /// <param name="_dtTable">새로운 row의 원조 Table</param>
        /// <returns>Insert모드 및 부모테이블필드가 복사된 새로운 DataRow</returns>
        public override DataRow GetNewRow(DataTable _dtTable)
        {
            // Adds nothing to the row the base class creates.
            DataRow dr = base.GetNewRow(_dtTable);

            return dr;
        }

        #region 호출UI에 표시하기위한 문자열 가공 반환

        /// <summary>
        /// 데이타베이스에서 상품메이커테이블에 해당한 코드,메이커명에 대해 FillComboBoxUtil.FillComboBoxData를 반환한다
        /// </summary>
        /// <returns>상품메이커테이블에 대해 FillComboBoxUtil.FillComboBoxData Class의 object로 반환한다</returns>
        public static J3Main.Modules.FillComboBoxUtil.FillComboBoxData GetFillComboBoxData()
        {
            J3Main.Modules.FillComboBoxUtil.FillComboBoxData oc = new Modules.FillComboBoxUtil.FillComboBoxData();

            // A setting of 0, which is also the default, sorts by code. Any other number sorts by
            // name. int.Parse throws on non-numeric text.
            int i = int.Parse(GVar.ConfigPC.GetValue("상품메이커정렬", "0"));

            // torder is 0 for the default row and 1 for all others, and ORDER BY 1 sorts on it
            // first, so code 0 always heads the list. The display text looks like [5] name, while
            // real_name keeps the bare name for sorting.
            string sql = "SELECT 0 AS torder, code, name as real_name, ";
            sql += " CONCAT('[', code, '] ', name) AS name ";
            sql += " FROM product_maker ";
            sql += " WHERE ";
            sql += " code = 0 UNION ALL ";
            sql += " SELECT 1 AS torder, code, name as real_name, ";
            sql += " CONCAT('[', code, '] ', name) AS name ";
            sql += " FROM product_maker ";
            sql += " WHERE ";
            sql += " code <> 0 ";
            if (i == 0)
            {
                sql += " ORDER BY 1, code ";
            }
            else
            {
                sql += " ORDER BY 1, real_name ";
            }

            oc.FullSql = sql;
            oc.ValueField = CODE_FIELD;
            oc.DisplayField = "name";

            return oc;
        }

        #endregion

        #region 조회하는 여러 컨트롤에 표시하려고 선언하는 변수 & 매서드

        /// <summary>
        /// 상품메이커 이름 가져오기 (grid control)
        /// </summary>
        private static DataTable m_dtGridComboBoxItems;
        /// <summary>
        /// When true, the next GetGridComboBoxItemsName call disposes the cached table and loads it
        /// again.
        /// </summary>
        private static bool m_bComboItemsChanged = false;

        public static DataTable GetGridComboBoxItemsName(Database _db)
        {
            // The table is loaded on first use and then reused. _db is used only when loading, so
            // later calls with a different Database get the cached rows.
            if (m_dtGridComboBoxItems == null || m_bComboItemsChanged)
            {
                if (m_bComboItemsChanged)
                {
                    if (m_dtGridComboBoxItems != null)
                    {
                        // The old table is disposed before it is replaced, so a caller still
                        // holding it should not use it after a reload.
                        m_dtGridComboBoxItems.Dispose();
                    }
                    m_bComboItemsChanged = false;
                }

                StringBuilder sbSql = new StringBuilder();
                sbSql.Append("SELECT code, name FROM product_maker");
                sbSql.Append(" ORDER BY code");
                // If GetDataTable returns null, the null check above makes the next call try the
                // load again.
                m_dtGridComboBoxItems = _db.GetDataTable(sbSql.ToString(), true, false);
            }

            return m_dtGridComboBoxItems;
        }

        #endregion

    }
}
