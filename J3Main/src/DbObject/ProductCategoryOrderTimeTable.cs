/*
 * Keeps an order time window for each product category in product_category_ordertime, stored as
 * one text value "start~end". GetMainCategoryList joins top-level categories (lv = 0) with their
 * window, split into order_start and order_end for a grid. SaveRow joins the edited values back
 * together and upserts them. It looks up the category's existing row by cate_code and then hands
 * off to InsertRow or UpdateRow. The key field is code, which InsertRow fills from the generated
 * id after the insert.
 */
namespace J3Main.DbObject
{
    using System;
    using System.Data;
    using System.Text;
    using J3Main.Properties;
    using MjLib.DB;

    /// <summary>
    /// 카테고리별 주문시간 정보 테이블
    /// </summary>
    class ProductCategoryOrderTimeTable : TableBase
    {
        // 테이블명
        private const string TABLE_NAME = "product_category_ordertime";

        // 코드키
        private const string CODE_FIELD = "code";

        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="_db"></param>
        public ProductCategoryOrderTimeTable(Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD, true)
        {
        }

        #region InsertRow - 한 행 저장 및 반환

        /// <summary>
        /// 한 행 저장
        /// </summary>
        /// <param name="_dtRow">저장할 행</param>
        /// <param name="_isCheckedValidity">입력값 검증 여부</param>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            string sQuery;
            StringBuilder sbValue = new StringBuilder();

            // Passing _isCheckedValidity = true skips IsValidInput, which requires cate_code.
            if (_isCheckedValidity == false && IsValidInput(SaveMode.ADDNEW, _dtRow) == false)
            {
                return false;
            }

            // 입력
            sQuery = string.Format("INSERT INTO {0} (cate_code, ordertime,", TABLE_NAME);

            // Five columns are listed, filled below in the same order; ordertime goes through
            // InsertAppendA and the others through InsertAppendN.
            sQuery += " data_created, data_creator, data_updater) VALUES (";

            // cate_code(카테고리 코드)
            m_db.InsertAppendN(sbValue, _dtRow["cate_code"]);

            // ordertime(주문시간)
            m_db.InsertAppendA(sbValue, _dtRow["ordertime"]);

            // data_created
            m_db.InsertAppendN(sbValue, "NOW()");

            // data_creator
            m_db.InsertAppendN(sbValue, _dtRow["data_creator"]);

            // data_updater
            m_db.InsertAppendN(sbValue, _dtRow["data_updater"]);

            // Closes the VALUES parenthesis opened in sQuery.
            sbValue.Append(")");
            sQuery += sbValue.ToString();

            if (m_db.ExecuteNonQuery(sQuery) <= 0)
            {
                return false;
            }

            // Auto_increment Key 리턴
            _dtRow[KeyField] = m_db.GetLastInsertID();

            // The generated code is written back first, so a later UpdateRow on this same row can
            // find it. The timestamps use the client clock.
            DateTime dtTime = DateTime.Now;
            _dtRow["data_created"] = dtTime;
            _dtRow["data_updated"] = dtTime;
            // AcceptChanges clears the row's pending state after the save.
            _dtRow.AcceptChanges();

            return true;
        }
        #endregion InsertRow - 한 행 저장 및 반환

        #region UpdateRow - 한 행 수정 및 반환

        /// <summary>
        /// 한 행 수정
        /// </summary>
        /// <param name="_dtRow">수정할 행</param>
        /// <param name="_isCheckedValidity">입력값 검증 여부</param>
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (_isCheckedValidity == false && IsValidInput(SaveMode.EDIT, _dtRow) == false)
            {
                return false;
            }

            string sQuery;
            StringBuilder sbSet = new StringBuilder();

            // 수정
            sQuery = string.Format("UPDATE {0} SET ", TABLE_NAME);
            // Only ordertime and the update bookkeeping change; cate_code is never rewritten here.
            m_db.UpdateAppendA(sbSet, _dtRow, "ordertime");
            // data_updated is set by the database's NOW() in the statement, and separately on the
            // DataRow afterwards.
            m_db.UpdateAppendN(sbSet, "data_updated", "NOW()");
            m_db.UpdateAppendN(sbSet, _dtRow, "data_updater");

            // The row is found by code, so the DataRow must carry it; the rows that SaveRow passes
            // come from SELECT * and do.
            sbSet.AppendFormat(" WHERE {0}={1}", KeyField, _dtRow[KeyField]);

            sQuery += sbSet.ToString();

            if (m_db.ExecuteNonQuery(sQuery) <= 0)
            {
                return false;
            }

            // AcceptChanges clears the row's pending state after a successful update.
            _dtRow["data_updated"] = DateTime.Now;
            _dtRow.AcceptChanges();
            return true;
        }
        #endregion UpdateRow - 한 행 수정 및 반환

        #region 입력 값 검증(IsValidInput)

        /// <summary>
        /// 입력값 검증
        /// </summary>
        /// <param name="_saveMode">AddNew/Edit</param>
        /// <param name="_dtRow">폼 데이터 테이블 행</param>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            // Base checks run first, then cate_code is required.
            if (base.IsValidInput(_saveMode, _dtRow) == false)
            {
                return false;
            }

            // 카테고리
            if (IsValidCaseRequired(Resources.Str00902, "cate_code", _dtRow) == false)
            {
                return false;
            }

            return true;
        }
        #endregion 입력 값 검증(IsValidInput)

        #region GetNewRow - 새 행 반환(필수 필드 초기화)

        /// <summary>
        /// 새 행 반환
        /// </summary>
        /// <param name="_dtTable">상세정보 폼 데이터 테이블</param>
        public override DataRow GetNewRow(DataTable _dtTable)
        {
            DataRow dr = base.GetNewRow(_dtTable);

            return dr;
        }
        #endregion GetNewRow - 새 행 반환(필수 필드 초기화)

        /// <summary>
        /// 대표 카테고리 목록 (lv=0) - 그리드 로딩용
        /// </summary>
        public DataTable GetMainCategoryList()
        {
            // SUBSTRING_INDEX with 1 keeps the text before the first '~', and with -1 the text
            // after the last one. "09:00~18:00" gives 09:00 and 18:00. Categories with no row here
            // get '00:00' for both.
            string sQuery = "SELECT c.code, c.code2, c.name, "
                          + "IFNULL(SUBSTRING_INDEX(o.ordertime, '~', 1), '00:00') AS order_start, "
                          + "IFNULL(SUBSTRING_INDEX(o.ordertime, '~', -1), '00:00') AS order_end "
                          + "FROM product_category c"
                          + string.Format(" LEFT JOIN {0} o ON o.cate_code = c.code", TABLE_NAME)
                          + " WHERE c.lv = 0"
                          + " ORDER BY CAST(case when c.sort='' then 999 ELSE c.sort end AS unsigned), c.code2";

            return m_db.GetDataTable(sQuery, true);
        }

        /// <summary>
        /// 카테고리별 주문시간 저장 (UPSERT)
        /// </summary>
        public bool SaveRow(DataRow _gridRow, int _userCode)
        {
            // Rebuilds the single stored text, for example "09:00" and "18:00" become
            // "09:00~18:00", the inverse of the split in GetMainCategoryList.
            string orderTime = _gridRow["order_start"].ToString() + "~" + _gridRow["order_end"].ToString();
            // The grid's code column holds product_category.code, not this table's own key.
            // Convert.ToInt32 throws if the value is not numeric.
            int cateCode = Convert.ToInt32(_gridRow[CODE_FIELD]);

            // 기존 레코드 확인
            string sQuery = string.Format("SELECT * FROM {0} WHERE cate_code = {1}", TABLE_NAME, cateCode);
            DataTable dtExisting = m_db.GetDataTable(sQuery, true);

            // A null or empty lookup result takes the insert path.
            if (dtExisting == null || dtExisting.Rows.Count == 0)
            {
                // INSERT
                DataTable dtEmpty = GetEmptyDataTable();
                DataRow drNew = GetNewRow(dtEmpty);
                drNew["cate_code"] = _gridRow[CODE_FIELD];
                drNew["ordertime"] = orderTime;
                drNew["data_creator"] = _userCode;
                drNew["data_updater"] = _userCode;

                // false means IsValidInput runs, so a missing cate_code is rejected.
                return InsertRow(drNew, false);
            }
            else
            {
                // UPDATE (ordertime만 변경)
                DataRow drExisting = dtExisting.Rows[0];
                // Only the first matching row is changed; its code comes from the SELECT and keys
                // the UPDATE.
                drExisting["ordertime"] = orderTime;
                drExisting["data_updater"] = _userCode;

                return UpdateRow(drExisting, false);
            }
        }
    }
}
