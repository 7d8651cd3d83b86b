/*
 * Static helpers for the edit rows in so_unpaid_current_edit, whose qty values are mirrored into
 * SoUnpaidCurrentTable through UpdateQty. New rows get zero or empty defaults and nidx -1 until
 * DBInsert replaces it with the generated id. DBInsert adds a row and then adds its qty.
 * DBUpdateField writes one field and, for qty, takes away the original quantity and adds the new
 * one. DBDeleteMain deletes by nidx and takes the quantity away. DBUpdateField needs the row's
 * Original qty to equal the last saved value, which the AcceptChanges calls after each save
 * provide.
 */
namespace J3Main.DbObject
{
    using System;
    using System.Linq;
    using System.Data;
    using System.Text;
    using MjLib.DB;

    /// <summary>
    /// 미결 임시저장 정보 테이블
    /// </summary>
    class SoUnpaidEditTable
    {
        // 테이블명
        private static string TABLE_NAME = "so_unpaid_current_edit";

        // 코드키
        private const string CODE_FIELD = "nidx";

        #region GetNewRow - 새 행 반환(필수 필드 초기화)
        /// <summary>
        /// 행 단위 추가시 새 행 반환
        /// </summary>
        /// <param name="_dtTable">상세정보 폼 데이터 테이블</param>
        public static DataRow GetNewRow_Each(DataTable _dtTable)
        {
            // -1 makes GetNewRow_Base append the row to the table.
            return GetNewRow(_dtTable, -1);
        }

        /// <summary>
        /// 새 행 반환
        /// NOT NULL 컬럼은 기본값이 반영되지 않으므로 기본값 리턴함
        /// </summary>
        /// <param name="_dtTable"></param>
        private static DataRow GetNewRow(DataTable _dtTable, int _insertPos)
        {
            DataRow dr = GetNewRow_Base(_dtTable, _insertPos);

            return dr;
        }
        #endregion GetNewRow - 새 행 반환(필수 필드 초기화)


        #region GetNewRow_Base - 새 행 반환(디폴트 필드 초기화)

        /// <summary>
        /// 디폴트 새 행 반환
        /// </summary>
        /// <param name="_dtTable">상세정보 폼 데이터 테이블</param>
        private static DataRow GetNewRow_Base(DataTable _dtTable, int _insertPos)
        {
            DataRow dr = _dtTable.NewRow();
            // Columns of these types get 0 and string columns get an empty string; any other type,
            // such as decimal or DateTime, keeps what NewRow gave it.
            Type[] numericsTypeHash = { typeof(long), typeof(int), typeof(short), typeof(sbyte), typeof(bool), typeof(double), typeof(byte) };
            Type stringType = typeof(string);

            foreach (DataColumn dc in _dtTable.Columns)
            {
                if (numericsTypeHash.Contains(dc.DataType))
                {
                    dr[dc.ColumnName] = 0;
                }
                else if (dc.DataType == stringType)
                {
                    dr[dc.ColumnName] = string.Empty;
                }
            }

            // -1로 ID속성 부여
            dr[CODE_FIELD] = -1;

            // 행 추가
            if (_insertPos == -1)
            {
                // Only -1 attaches the row to the table; any other position returns a detached
                // row.
                _dtTable.Rows.Add(dr);
            }

            return dr;
        }
        #endregion GetNewRow_Base - 새 행 반환(디폴트 필드 초기화)


        #region DBInsert - 마스터 DB저장

        /// <summary>
        /// DB 저장
        /// </summary>
        /// <param name="_db">db</param>
        /// <param name="_nRow">새 행</param>
        public static bool DBInsert(Database _db, DataRow _nRow)
        {
            StringBuilder sbValue = new StringBuilder();
            string sQuery = string.Empty;

            // 입력하기
            sQuery = "INSERT INTO " + TABLE_NAME + " (dealdate, pcode, ocode, qty, remarks, data_created, data_creator, data_updater";
            // Eight columns are listed, filled below in the same order.
            sQuery += " ) VALUES (";

            // dealdate
            _db.InsertAppendA(sbValue, _nRow["dealdate"]);

            // pcode
            _db.InsertAppendN(sbValue, _nRow["pcode"]);

            // ocode
            _db.InsertAppendN(sbValue, _nRow["ocode"]);

            // qty
            _db.InsertAppendN(sbValue, _nRow["qty"]);

            // remarks
            _db.InsertAppendA(sbValue, _nRow["remarks"]);

            // data_created
            _db.InsertAppendN(sbValue, "NOW()");

            // data_creator
            _db.InsertAppendN(sbValue, _nRow["data_creator"]);

            // data_updater
            _db.InsertAppendN(sbValue, _nRow["data_updater"]);

            sbValue.Append(")");

            sQuery += sbValue.ToString();

            // On failure the row keeps nidx -1 and no quantity is applied.
            if (_db.ExecuteNonQuery(sQuery) <= 0)
            {
                return false;
            }

            // Auto_increment Key 리턴
            int iKey = _db.GetLastInsertID();
            // The generated id replaces the -1 placeholder.
            _nRow[CODE_FIELD] = iKey;
            DateTime dtTime = DateTime.Now;
            _nRow["data_created"] = dtTime;
            _nRow["data_updated"] = dtTime;
            // AcceptChanges makes the saved qty the row's Original version, which DBUpdateField
            // later reads as the value before the edit. The UpdateQty call then parses pcode, qty
            // and ocode from text, so they must be numeric.
            _nRow.AcceptChanges();

            // 미결 현황 수량 반영
            SoUnpaidCurrentTable.UpdateQty(_db, int.Parse(_nRow["pcode"].ToString()), double.Parse(_nRow["qty"].ToString()), int.Parse(_nRow["ocode"].ToString()));
            return true;
        }

        #endregion DBInsert - 마스터 DB저장


        #region DBUpdateFiled - 단일 필드값 주문수 수정 등

        /// <summary>
        /// DB 저장
        /// </summary>
        /// <param name="_db">db</param>
        /// <param name="_nRow">새 행</param>
        public static bool DBUpdateField(Database _db, DataRow _nRow, string _sField)
        {
            // 수정전 값을 미리 가져옴 - 수량 반영시 차이를 구하기 위함
            double dQty_Before = (double)_nRow["qty", DataRowVersion.Original];
            // The casts unbox directly, so qty must be stored as double and ocode and pcode as
            // int. The row also needs an Original version.
            int iOcode = (int)_nRow["ocode"];
            int iPcode = (int)_nRow["pcode"];

            StringBuilder sbValue = new StringBuilder();
            string sQuery = string.Empty;

            // 수정하기
            sQuery = string.Format("UPDATE {0} SET ", TABLE_NAME);

            // Only dealdate, qty and remarks are handled. Any other name falls through, and only
            // data_updater is written.
            switch (_sField)
            {
                case "dealdate":
                    _db.UpdateAppendA(sbValue, "dealdate", _nRow["dealdate"]);
                    break;

                case "qty":
                    _db.UpdateAppendN(sbValue, "qty", _nRow["qty"]);
                    break;
                case "remarks":
                    _db.UpdateAppendA(sbValue, "remarks", _nRow["remarks"]);
                    break;

                default:
                    break;
            }

            _db.UpdateAppendN(sbValue, "data_updater", _nRow["data_updater"]);

            // nidx is matched as a quoted value.
            sbValue.AppendFormat(" WHERE nidx = '{0}'", _nRow[CODE_FIELD].ToString());

            sQuery += sbValue.ToString();

            if (_db.ExecuteNonQuery(sQuery) <= 0)
            {
                return false;
            }

            // After this the current values become the new Original, ready for the next edit.
            _nRow.AcceptChanges();

            // 수정후 값
            double dQty_After = (double)_nRow["qty"];

            // db 저장완료시 수량 반영
            if (_sField == "qty")
            {
                // Runs only for qty. Example: an original of 5 and a new value of 8 give -5 then
                // +8, a net +3.
                SoUnpaidCurrentTable.UpdateQty(_db, iPcode, dQty_Before * -1, iOcode);  // 기존 분을 빼고
                SoUnpaidCurrentTable.UpdateQty(_db, iPcode, dQty_After, iOcode);    // 수정이후 분을 더한다.
            }

            return true;
        }

        #endregion DBUpdateFiled - 단일 필드값 주문수 수정 등

        #region Delete - 분류삭제 후 마스터 리턴

        /// <summary>
        /// 입금처리분 삭제
        /// </summary>
        /// <param name="_db">db</param>
        /// <param name="_nRow">새 행</param>
        public static bool DBDeleteMain(Database _db, int _iMidx, DataRow _nRow)
        {
            string sQuery = string.Empty;

            // 수정전이 필요하므로 미리 정보를 받아둔다.
            int iOcode = (int)_nRow["ocode"];
            // The row supplies only ocode, pcode and qty for the adjustment; the delete itself
            // targets _iMidx.
            int iPcode = (int)_nRow["pcode"];
            double dQty = (double)_nRow["qty"];

            // 삭제하기
            sQuery = "DELETE FROM " + TABLE_NAME;
            sQuery += " WHERE";
            sQuery = sQuery + " " + CODE_FIELD + " = " + _iMidx.ToString();

            // No matching row returns false and leaves the current quantity unchanged.
            if (_db.ExecuteNonQuerySilent(sQuery) <= 0)
            {
                return false;
            }

            // 정상처리시 삭제분 수량 차감
            SoUnpaidCurrentTable.UpdateQty(_db, iPcode, dQty * -1, iOcode);
            // The deleted quantity is subtracted only after the delete has succeeded.
            return true;
        }
        #endregion Delete - 분류삭제 후 마스터 리턴
    }
}
