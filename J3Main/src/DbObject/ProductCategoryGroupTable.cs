using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

using MjLib.DB;
using J3Main.Properties;
using J3Main;


namespace J3Main.DbObject
{
    /// <summary>
    /// 카테고리에서 사용할 DB TABLE : product_category2 => Mapping Class
    /// </summary>
    class ProductCategoryGroupTable : TableBase
    {
        private const string TABLE_NAME = "product_category2";     // 해당 Class에서 사용할 Table명
        private const string CODE_FIELD = "code";           // 해당 Class에서 사용할 PK 필드명
        /// <summary>
        /// The code range is 1 to 9999. Code 0 is reserved as default data, which cannot be edited
        /// or deleted.
        /// </summary>
        private const int CODE_MIN = 1;                     // 코드 최소값
        private const int CODE_MAX = 9999;                  // 코드 최대값

        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="_db">사용할 Database 객체</param>
        public ProductCategoryGroupTable(Database _db) : base(_db, TABLE_NAME, CODE_FIELD) { }


        /// <summary>
        /// 행을 DB에 추가
        /// </summary>
        /// <param name="_dtRow">추가할 행</param>
        /// <param name="_isCheckedValidity">유효성검사를 이미 한 경우 true (중복유효성 처리방지)</param>
        /// <returns>성공여부</returns>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow)) return false;

            // GetNewCode supplies the code that is inserted, capped at CODE_MAX. A result of 0 or
            // less means no code could be issued.
            int nNewCode = GetNewCode(_dtRow, CODE_MAX);
            if (nNewCode <= 0)
            {
                return false;
            }

            StringBuilder sqlVal_dtRow = new StringBuilder();
            string sql = string.Format("INSERT INTO {0} ({1}, name, remarks, data_created, data_creator, data_updater) VALUES (", TableName, CODE_FIELD);
            m_db.InsertAppendN(sqlVal_dtRow, nNewCode);
            m_db.InsertAppendA(sqlVal_dtRow, _dtRow["name"]);
            m_db.InsertAppendA(sqlVal_dtRow, _dtRow["remarks"]);
            m_db.InsertAppendN(sqlVal_dtRow, "NOW()");
            m_db.InsertAppendN(sqlVal_dtRow, _dtRow["data_creator"]);
            m_db.InsertAppendN(sqlVal_dtRow, _dtRow["data_updater"]);
            sqlVal_dtRow.Append(")");
            sql += sqlVal_dtRow.ToString();

            if (m_db.ExecuteNonQuery(sql) <= 0)
            {
                return false;
            }

            // Any insert, update or delete triggers a full rebuild of the static combo cache on
            // the next read.
            m_bComboItemsChanged = true;
            return true;
        }

        /// <summary>
        /// 테이블 Row 1개를 Update
        /// </summary>
        /// <param name="_dtRow">갱신할 Row객체</param>
        /// <param name="_isCheckedValidity">유효성검사를 이미 한 경우 true (중복유효성 처리방지)</param>
        /// <returns>성공여부</returns>
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow)) return false;


            StringBuilder sqlVal_dtRow = new StringBuilder();
            string sql = string.Format("UPDATE {0} SET ", TableName);
            m_db.UpdateAppendA(sqlVal_dtRow, _dtRow, "name");
            m_db.UpdateAppendA(sqlVal_dtRow, _dtRow, "remarks");
            m_db.UpdateAppendN(sqlVal_dtRow, _dtRow, "data_updater");
            sqlVal_dtRow.AppendFormat(" WHERE {0}={1}", KeyField, _dtRow[KeyField]);
            sql += sqlVal_dtRow.ToString();

            if (m_db.ExecuteNonQuery(sql) <= 0)
            {
                return false;
            }

            m_bComboItemsChanged = true;            
            return true;
        }

        /// <summary>
        /// 테이블 Row 1개를 Delete
        /// </summary>
        /// <param name="_code">제거할 Row에 대한 PK필드 값</param>
        /// <param name="_isCheckedValidity">유효성검사를 이미 한 경우 true (중복유효성 처리방지)</param>
        /// <returns>성공여부</returns>
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidDelete(_code)) return false;

            // The same class serves product_category3, which is why the product_m column to clear
            // depends on TableName.
            if (TableName.ToString() == TABLE_NAME)
            {
                // Product rows that reference this category are deleted before the category
                // itself. IsValidDelete normally blocks the delete while such rows exist, so this
                // affects only calls that skip validation.
                m_db.ExecuteDeleteN("product_m", "prod_cate_code2", _code);
            }
            else if (TableName.ToString() == "product_category3")
            {
                m_db.ExecuteDeleteN("product_m", "prod_cate_code3", _code);
            }
            

            if (m_db.ExecuteDeleteN(TableName, KeyField, _code) <= 0)
            {
                System.Windows.MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                return false;
            }
            m_bComboItemsChanged = true;
            return true;
        }

        /// <summary>
        /// 작업 내용과 Row 정보를 이용해 유효성검사 진행
        /// </summary>
        /// <param name="_saveMode">작업내용: 추가, 수정</param>
        /// <param name="_dtRow">Row 정보</param>
        /// <returns>성공여부</returns>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (!base.IsValidInput(_saveMode, _dtRow))
            {
                return false;
            }

            if (!IsValidCaseRequired(Resources.Str02889, "name", _dtRow)) return false;                 // BC카테고리명은(는) 필수 입력입니다.
            if (!IsValidCaseMaxLength(Resources.Str02889, "name", _dtRow, 50)) return false;           // BC카테고리명은(는) 50자을(를) 초과할 수 없습니다.            
            if (!IsValidCaseMaxLength(Resources.Str00126, "remarks", _dtRow, 100)) return false;       // 비고은(는) 100자을(를) 초과할 수 없습니다.
            // Name uniqueness is checked in both add and edit modes.
            if (!IsValidCaseUniq(Resources.Str02889, "name", _dtRow, false, true, _saveMode)) return false;             // 이미 등록된 BC카테고리명 입니다.

            // 유효성검사 
            if (_saveMode == SaveMode.ADDNEW)
            {
                if (_dtRow[KeyField] != DBNull.Value) // 입력되었다면 유효성체크 
                {
                    if (!IsValidCaseRange(Resources.Str00270, KeyField, _dtRow, CODE_MIN, CODE_MAX)) return false;    // 코드은(는) 1에서(부터) 9999 사이의 값을 입력해 주십시요.
                    if (!IsValidCaseUniq(Resources.Str00270, KeyField, _dtRow, false, false, _saveMode, "", true)) return false;             // 이미 등록된 코드 입니다.
                }
            }
            else if (_saveMode == SaveMode.EDIT)
            {
                // Editing the default row with code 0 is refused. The key's text form is compared,
                // so it matches whether the key is held as a string or an integer.
                if (_dtRow[KeyField].ToString().Equals("0"))
                {
                    LastInvalidErrCode = InvalidErrorType.SYSTEM_DATA;
                    LastInvalidErrMessage = Properties.Resources.MSG_DONT_EDIT_DEF_DATA;
                    LastInvalidErrField = KeyField;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 삭제할 Row에 대한 유효성 검사
        /// </summary>
        /// <param name="_code">삭제할 Row에 대한 PK필드 값</param>
        /// <returns>성공여부</returns>
        public override bool IsValidDelete(string _code)
        {
            if (!base.IsValidDelete(_code))
            {
                return false;
            }

            // Code 0 is the default category and can never be deleted.
            if (_code == "0")
            {
                System.Windows.MessageBox.Show(Properties.Resources.MSG_DONT_DEL_DEF_DATA);
                return false;
            }

            if (TableName.ToString() == TABLE_NAME)
            {
                // Deletion is refused while any product_m row still points at this category.
                string[,] arrChkDelete = new string[,] {
                    { "product_m", "prod_cate_code2",       Resources.Str01433 }     // 품류(으)로 정의되어 있으므로                
                };

                if (!IsOkForeignKeyChecks(_code, arrChkDelete)) return false;
            }
            else if(TableName.ToString() == "product_category3")
            {
                string[,] arrChkDelete = new string[,] {
                    { "product_m", "prod_cate_code3", Resources.Str01433 }        // 품류(으)로 정의되어 있으므로                
                };

                if (!IsOkForeignKeyChecks(_code, arrChkDelete)) return false;
            }
            
            return true;
        }
        /// <summary>
        /// 신규 Row를 생성
        /// </summary>
        /// <param name="_dtTable">참조를 위한 테이블</param>
        /// <returns>생성된 객체</returns>
        public override DataRow GetNewRow(DataTable _dtTable)
        {
            return base.GetNewRow(_dtTable);
        }

        /// <summary>
        /// 콤보박스 아이템에 채우기 위한 항목 리스트
        /// </summary>
        public static Modules.FillComboBoxUtil.FillComboBoxData GetFillComboBoxData(string _tableName)
        {
            return new Modules.FillComboBoxUtil.FillComboBoxData()
            {
                TableName = _tableName,
                ValueField = CODE_FIELD,
                DisplayField = "name",
                SqlSelect = "CONCAT('[', code, '] ', name) AS name",
                SqlOrderBy = CODE_FIELD
            };
        }

        /// <summary>
        /// 그리드 컬럼내 콤보박스에 사용할 코드, 이름 항목 리스트를 얻는다(캐시 이용)
        /// </summary>
        private static Dictionary<int, DataTable> m_dtGridComboBoxItems = new Dictionary<int, DataTable>();
        /// <summary>
        /// This flag is shared by every instance, so any change drops the cached lists for both
        /// tables.
        /// </summary>
        private static bool m_bComboItemsChanged = false;
        public static DataTable GetGridComboBoxItemsName(Database _db, int _type=0)
        {
            // _type 0 selects product_category2 and _type 1 selects product_category3; any other
            // value throws IndexOutOfRange.
            string[] sTableName = new string[2] { TABLE_NAME, "product_category3" };
            String tableName = sTableName[_type];
            if (!m_dtGridComboBoxItems.ContainsKey(_type) || m_bComboItemsChanged)
            {
                if (m_bComboItemsChanged)
                {
                    foreach (DataTable dt in m_dtGridComboBoxItems.Values)
                    {
                        if (dt != null)
                        {
                            // Every cached table is disposed, so callers must not keep references
                            // to old tables across a change.
                            dt.Dispose();
                        }
                    }
                    m_dtGridComboBoxItems.Clear();
                    m_bComboItemsChanged = false;
                }
                StringBuilder sqlText = new StringBuilder();
                sqlText.AppendFormat("SELECT {0}, name FROM {1}", CODE_FIELD, tableName);
                sqlText.Append(" ORDER BY code");
                // A null result from the query is cached as well and returned on every later call
                // until something changes.
                m_dtGridComboBoxItems[_type] = _db.GetDataTable(sqlText.ToString());
            }
            return m_dtGridComboBoxItems[_type];
        }
    }
}
