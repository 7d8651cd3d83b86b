using J3Main.Modules;
using static J3Main.Modules.FillComboBoxUtil;
using MjLib.DB;
using System.Data;
using System.Text;

namespace J3Main.DbObject
{
    /// <summary>
    /// PRODUCT_TYPE 테이블 정보 관리를 위한 클래스
    /// </summary>
    class ProductTypeTable : TableBase
    {
        const string TABLE_NAME = "product_type";
        const string CODE_FIELD = "code";
        const int CODE_MIN = 1;
        const int CODE_MAX = 9999;

        /// <summary>
        /// 생성자, 테이블에 대한 기본적인 정보 설정
        /// </summary>
        /// <param name="_db">DB Object</param>
        public ProductTypeTable(Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD, true) { }

        #region InsertRow => DataRow 정보를 기반으로 한 자료의 입력

        /// <summary>
        /// DataRow 정보를 기반으로 한 자료의 입력
        /// </summary>
        /// <param name="_dtRow">입력 요청하는 DataRow</param>
        /// <param name="_isCheckedValidity">유효성 점검을 했는지 여부. 유효성 점검 했으면 true, 안했으면 false. false이면 내부적으로 유효성 점검 진행</param>
        /// <returns>정상적으로 입력했으면 true, 아니면 false</returns>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)//insert를 수행하기 전에 수행해야 하는 절차를 준수한다.
        {
            if (!_isCheckedValidity)//유효성 검사 시행 요청
            {
                if (!IsValidInput(SaveMode.ADDNEW, _dtRow))//유요성 위반 시
                {
                    return false;//종료
                }
            }
            
            //DB에 저장
            int nCode = GetNewCode(_dtRow, CODE_MAX);//새로운 코드번호 가져온다
            // Zero or less means no free code was left between 1 and 9999, and the insert is
            // abandoned.
            if (nCode <= 0) return false;//만약 오류가 있으면 종료

            StringBuilder sbColums = new StringBuilder();


            string sql = string.Format("INSERT INTO {0} (code, name, img, halfprod_yn, remarks, sort, color_code, data_created, data_creator, data_updater) VALUES (", TableName);
            m_db.InsertAppendN(sbColums, nCode);
            m_db.InsertAppendA(sbColums, _dtRow["name"]);
            m_db.InsertAppendA(sbColums, _dtRow["img"]);
            m_db.InsertAppendA(sbColums, _dtRow["halfprod_yn"]);
            m_db.InsertAppendA(sbColums, _dtRow["remarks"]);
            m_db.InsertAppendN(sbColums, _dtRow["sort"]);
            m_db.InsertAppendN(sbColums, _dtRow["color_code"]);
            m_db.InsertAppendN(sbColums, "NOW()");
            m_db.InsertAppendN(sbColums, _dtRow["data_creator"]);
            m_db.InsertAppendN(sbColums, _dtRow["data_updater"]);
            sbColums.Append(")");

            sql += sbColums.ToString();
            if (m_db.ExecuteNonQuery(sql) <= 0) return false;

            return true;
        }
        #endregion

        #region UpdateRow => DataRow 정보를 기반으로 한 자료의 수정

        /// <summary>
        /// DataRow 정보를 기반으로 한 자료의 수정
        /// </summary>
        /// <param name="_dtRow">수정 요청하는 DataRow</param>
        /// <param name="_isCheckedValidity">유효성 점검을 했는지 여부. 유효성 점검 했으면 true, 안했으면 false. false이면 내부적으로 유효성 점검 진행</param>
        /// <returns>정상적으로 입력했으면 true, 아니면 false</returns>
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)//update를 수행하기 전에 수행해야 하는 절차를 준수한다
        {
            if (!_isCheckedValidity)//유효성 검사 시행 요청하면
            {
                if (!IsValidInput(SaveMode.EDIT, _dtRow))//만약 유효성 점검에 실패했으면
                {
                    return false;//종료
                }
            }
            //DB에 저장
            StringBuilder sbColums = new StringBuilder();

            string sql = string.Format("UPDATE {0} SET ", TableName);
            m_db.UpdateAppendA(sbColums, _dtRow, "name");
            m_db.UpdateAppendA(sbColums, _dtRow, "img");
            m_db.UpdateAppendA(sbColums, _dtRow, "halfprod_yn");
            m_db.UpdateAppendA(sbColums, _dtRow, "remarks");
            m_db.UpdateAppendN(sbColums, _dtRow, "sort");
            m_db.UpdateAppendN(sbColums, _dtRow, "color_code");
            m_db.UpdateAppendN(sbColums, _dtRow, "data_updater");
            sbColums.AppendFormat(" WHERE {0}={1}", KeyField, _dtRow[KeyField]);


            sql += sbColums.ToString();
            if (m_db.ExecuteNonQuery(sql) <= 0) return false;






            return true;
        }
        #endregion

        #region DeleteRow => 입력한 코드에 해당하는 자료 삭제

        /// <summary>
        /// 입력한 코드에 해당하는 자료 삭제
        /// </summary>
        /// <param name="_code">삭제 요청하는 코드</param>
        /// <param name="_isCheckedValidity">유효성 점검을 했는지 여부. 유효성 점검 했으면 true, 안했으면 false. false이면 내부적으로 유효성 점검 진행</param>
        /// <returns>자료 삭제되었으면 true, 실패하면 false</returns>
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity)//유효성 검사 시행 요청
            {
                if (!IsValidDelete(_code)) //유요성 위반 시
                {
                    return false;//종료
                }
            }


            //실제 삭제하기
            //먼저 이 유형을 쓰는 product_m 자료부터 지워주고
            m_db.ExecuteDeleteN("product_m", "prod_type", _code);


            //DB에 삭제 요청한다
            if (m_db.ExecuteDeleteN(TableName, KeyField, _code) <= 0)//삭제 실패 시
            {
                System.Windows.MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                return false;//종료
            }


            return true;//정상 종료
        }
        #endregion


        #region IsValid ~ => 유효성 점검

        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)//입력 자료 유혀성 점검
        {
            if (!base.IsValidInput(_saveMode, _dtRow))//기본 유효성 점검 후 문제 있으면)
            {
                return false;
            }

            if (!IsValidCaseRequired(Properties.Resources.Str02889, "name", _dtRow))
                return false;
            if (!IsValidCaseMaxLength(Properties.Resources.Str02889, "name", _dtRow, 50)) return false;
            if (!IsValidCaseMaxLength(Properties.Resources.Str02917, "img", _dtRow, 250)) return false;
            if (!IsValidCaseMaxLength(Properties.Resources.Str00126, "remarks", _dtRow, 100)) return false;

            if (!IsValidCaseUniq(Properties.Resources.Str02889, "name", _dtRow, false, true, _saveMode)) return false;

            if (_saveMode == SaveMode.ADDNEW)///저장모드가 추가면
            {
                if (_dtRow[KeyField] != System.DBNull.Value)///'코드' 값 있으면
                {
                    if (!IsValidCaseRange(Properties.Resources.Str00270, KeyField, _dtRow, CODE_MIN, CODE_MAX)) return false;
                    if (!IsValidCaseUniq(Properties.Resources.Str00270, KeyField, _dtRow, false, false, _saveMode, "", true)) return false;
                }
            }
            else if (_saveMode == SaveMode.EDIT)///저장모드가 수정이면
            {
                // Codes 0 to 4 are system default types and cannot be edited. As in the category
                // table, the comparison is against string values.
                if (_dtRow[KeyField].Equals("0") || _dtRow[KeyField].Equals("1") || _dtRow[KeyField].Equals("2") || _dtRow[KeyField].Equals("3") || _dtRow[KeyField].Equals("4"))///code 값이 시스템 관리 중이면
                {
                    LastInvalidErrCode = InvalidErrorType.SYSTEM_DATA;
                    LastInvalidErrMessage = Properties.Resources.MSG_DONT_EDIT_DEF_DATA;
                    LastInvalidErrField = KeyField;
                    return false;
                }
            }


            return true;
        }//IsValidInput

        public override bool IsValidDelete(string _code)//지울 수 있는지 여부를 점검함
        {
            if (!base.IsValidDelete(_code))//기본 유효성 점검 후 문제 있으면
            {
                return false;
            }


            // The default types 0 to 4 can never be deleted.
            if (_code == "0" || _code == "1" || _code == "2" || _code == "3" || _code == "4")
            {
                System.Windows.MessageBox.Show(Properties.Resources.MSG_DONT_DEL_DEF_DATA);
                return false;
            }


            // When product_m rows still reference this type, IsOkForeignKeyChecks decides whether
            // the delete may go ahead.
            string[,] checkTable = new string[,] { { "product_m", "prod_type", Properties.Resources.Str01433} };
            if (!IsOkForeignKeyChecks(_code, checkTable, true))
                return false;


            return true;
        }//IsValidDelete
        #endregion


        #region ~ GetNewRow => 새로운 행 받기
        public override DataRow GetNewRow(DataTable _dtTable)//새로운 행 받기
        {
            return base.GetNewRow(_dtTable);//기본 클래스의 함수 쓰도록 한다
        }//GetNewRow

        #endregion




        #region GetFillComboBoxData => 콤보박스 채울 때 사용하는 FilComboBoxData 객체 받기
        /// <summary>
        /// 콤보박스 채울 때 사용하는 FilComboBoxData 객체 받기
        /// </summary>
        /// <returns>FilComboBoxData 객체 반환</returns>
        public static FillComboBoxData GetFillComboBoxData()
        {
            return new FillComboBoxData
            {
                TableName = TABLE_NAME,
                ValueField = CODE_FIELD,
                DisplayField = "name",
                SqlSelect = "CONCAT('[', code, '] ', name) AS name",
                SqlOrderBy = CODE_FIELD
            };
        }
        #endregion


        /// <summary>
        /// sName is not used, and every type is returned without any ordering.
        /// </summary>
        public DataTable GetDataRowsProdType(string sName)
        {
            string sql = string.Empty;

            sql = "SELECT code, name FROM product_type";

            return m_db.GetDataTable(sql, true, false);
        }
        
        //product_type 테이블 db 패치
        public void DbPatch()
        {
            // The halfprod_yn column is added only when it is missing, so running this method more
            // than once does nothing further. Existing rows receive 0 as their value.
            if (!GVar.Db.IsExistColumn(TABLE_NAME, "halfprod_yn"))
            {
                string sql = string.Empty;

                sql = "";
                sql += "ALTER TABLE `product_type`";
                sql += " ADD COLUMN `halfprod_yn` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '반제품여부'";

                GVar.Db.ExecuteNonQuerySilent(sql);

            }
        }
        
        /// <summary>
        /// The grid combo data is cached in a static field and so shared by all instances. It is
        /// reloaded on first use, or after m_bComboItemsChanged has been set.
        /// </summary>
        static DataTable m_dtGridComboBoxItems;
        static bool m_bComboItemsChanged;
        /// <summary>
        /// 그리드 컬럼에서 콤보박스로 사용할 이름과 코드 정보 테이블 가져오기
        /// </summary>
        public static DataTable GetGridComboBoxItemsName(Database _db)
        {
            if (m_dtGridComboBoxItems == null || m_bComboItemsChanged)
            {
                // When a reload is triggered by the flag, the old table is disposed of, and any
                // caller still holding that table keeps a disposed object.
                if (m_bComboItemsChanged)
                {
                    if (m_dtGridComboBoxItems != null)
                        m_dtGridComboBoxItems.Dispose();
                    m_bComboItemsChanged = false;
                }

                StringBuilder sb = new StringBuilder();
                sb.Append("SELECT code, name FROM product_type");
                sb.Append(" ORDER BY code");

                m_dtGridComboBoxItems = _db.GetDataTable(sb.ToString(), true, false);
            }
            return m_dtGridComboBoxItems;
        }


    }//class ProductTypeTable
}
