/*
 * Stores shop sales requests in sale_request, with a numeric status and the orderer and receiver
 * contact details. An insert writes every column, and the database stamps the creation time;
 * afterwards the generated code and local creation and update times are put into the DataRow,
 * which is then committed. There are two update paths, one by order_no and one by group_no, and
 * both rewrite only the confirm date, status and updater. Deletion always passes its check.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using MjLib.DB;

namespace J3Main.DbObject
{
    class SaleRequestTable : TableBase
    {
        // 구분
        private BizMode m_bizMode;

        // TABLE
        private const string TABLE_NAME = "sale_request";

        // KEY
        private const string CODE_FIELD = "code";

        /// <summary>
        /// sale_request.status (진행상태)
        /// </summary>
        public enum SlipStatus { SALE_REQUEST = 0, SALE_CONFIRM = 1, PACK_START = 2, PACK_DONE = 3, SALE_FINISH = 4 }

        // 생성자 (TableName, KeyFieldName, IsIdentityKey)
        public SaleRequestTable(Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD, true)
        {
        }

        /// <summary>
        /// 판매요청를 추가한다.
        /// </summary>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // 입력값 검증처리
            if (!_isCheckedValidity && !this.IsValidInput(SaveMode.ADDNEW, _dtRow))
            {
                return false;
            }

            string sQry;
            StringBuilder sbQry = new StringBuilder();

            sQry = string.Format("INSERT INTO {0} ", TABLE_NAME);
            // The column list is built in two parts, and the appends below must follow the same
            // combined order.
            sQry += "(shop_type, shop_key, group_no, order_no, dealdate, confdate, ccode, pcode, qty, status, remarks, data_created, data_creator";

            // 판매요청 정보 추가
            sQry += ", order_name, order_tel, order_hp, receiver_name, receiver_tel, receiver_hp";

            sQry += ") VALUES (";
            m_db.InsertAppendN(sbQry, _dtRow["shop_type"]);
            m_db.InsertAppendN(sbQry, _dtRow["shop_key"]);
            m_db.InsertAppendA(sbQry, _dtRow["group_no"]);
            m_db.InsertAppendA(sbQry, _dtRow["order_no"]);
            m_db.InsertAppendD(sbQry, _dtRow["dealdate"]);
            m_db.InsertAppendD(sbQry, _dtRow["confdate"]);
            m_db.InsertAppendN(sbQry, _dtRow["ccode"]);
            m_db.InsertAppendN(sbQry, _dtRow["pcode"]);
            m_db.InsertAppendN(sbQry, _dtRow["qty"]);
            m_db.InsertAppendN(sbQry, _dtRow["status"]);
            m_db.InsertAppendA(sbQry, _dtRow["remarks"]);
            // data_created receives the database's NOW(), while data_creator comes from the row.
            m_db.InsertAppendN(sbQry, "NOW()");
            m_db.InsertAppendN(sbQry, _dtRow["data_creator"]);

            // 판매요청 정보 추가
            m_db.InsertAppendA(sbQry, _dtRow["order_name"]);
            m_db.InsertAppendA(sbQry, _dtRow["order_tel"]);
            m_db.InsertAppendA(sbQry, _dtRow["order_hp"]);
            m_db.InsertAppendA(sbQry, _dtRow["receiver_name"]);
            m_db.InsertAppendA(sbQry, _dtRow["receiver_tel"]);
            m_db.InsertAppendA(sbQry, _dtRow["receiver_hp"]);

            sbQry.Append(")");

            sQry += sbQry.ToString();

            // DB insert 처리
            if (m_db.ExecuteNonQuery(sQry) <= 0)
            {
                return false;
            }

            // 자동생성 코드>> 데이터셋에 반영
            int nCode = m_db.GetLastInsertID();
            // The generated code is written back before AcceptChanges, so the committed row
            // carries its key.
            _dtRow[this.KeyField] = nCode;

            // 등록일/수정일
            DateTime dtNow = DateTime.Now;

            // Both times use the local clock and are set only in the DataRow. data_updated is not
            // part of the insert.
            _dtRow["data_created"] = dtNow;
            _dtRow["data_updated"] = dtNow;

            // 데이터셋에 DB 반영됨을 알려줌
            _dtRow.AcceptChanges();

            return true;
        }

        /// <summary>
        /// 판매요청를 수정한다.
        /// </summary>
        public override bool UpdateRow(DataRow _dtRow, object _parm, bool _isCheckedValidity = false, DataInputPath _dataInputPath = DataInputPath.NONE)
        {
            // 입력값 검증처리
            if (!_isCheckedValidity && !this.IsValidInput(SaveMode.EDIT, _dtRow))
            {
                return false;
            }

            string sQry;
            StringBuilder sbQry = new StringBuilder();

            // Only confdate, status and data_updater are written, and data_updated is changed only
            // in the DataRow.
            sQry = string.Format("UPDATE {0} SET ", TABLE_NAME);

            m_db.UpdateAppendA(sbQry, _dtRow, "confdate");              //확정일

            m_db.UpdateAppendN(sbQry, _dtRow, "status");                //진행상태
            m_db.UpdateAppendN(sbQry, _dtRow, "data_updater");          //수정자
            // The row is matched by order_no, not by code, so every row sharing that order number
            // is updated. The value is escaped because it is placed inside quotes.
            sbQry.AppendFormat(" WHERE order_no='{0}'", EscapeSql(_dtRow["order_no"]));

            sQry += sbQry.ToString();

            // DB update 처리
            if (m_db.ExecuteNonQuery(sQry) <= 0)
            {
                return false;
            }

            // 수정일자
            _dtRow["data_updated"] = DateTime.Now;

            // 데이터셋에 DB 반영됨을 알려줌
            _dtRow.AcceptChanges();

            return true;
        }

        /// <summary>
        /// 그룹번호로 판매요청를 수정한다.
        /// </summary>
        public bool UpdateRow_GroupNo(DataRow _dtRow, object _parm, bool _isCheckedValidity = false, DataInputPath _dataInputPath = DataInputPath.NONE)
        {
            // 입력값 검증처리
            if (!_isCheckedValidity && !this.IsValidInput(SaveMode.EDIT, _dtRow))
            {
                return false;
            }

            string sQry;
            StringBuilder sbQry = new StringBuilder();

            // Sets the same three columns as UpdateRow, but for every row whose group_no matches
            // this row's group_no.
            sQry = string.Format("UPDATE {0} SET ", TABLE_NAME);

            m_db.UpdateAppendA(sbQry, _dtRow, "confdate");              //확정일

            m_db.UpdateAppendN(sbQry, _dtRow, "status");                //진행상태

            m_db.UpdateAppendN(sbQry, _dtRow, "data_updater");          //수정자
            sbQry.AppendFormat(" WHERE group_no='{0}'", EscapeSql(_dtRow["group_no"]));

            sQry += sbQry.ToString();

            // DB update 처리
            if (m_db.ExecuteNonQuery(sQry) <= 0)
            {
                // Zero affected rows, for example when no row carries that group number, returns
                // false and leaves the DataRow uncommitted.
                return false;
            }

            // 수정일자
            _dtRow["data_updated"] = DateTime.Now;

            // 데이터셋에 DB 반영됨을 알려줌
            _dtRow.AcceptChanges();

            return true;
        }

        /// <summary>
        /// 판매요청를 삭제한다.
        /// </summary>
        /// <param name="_mastCode"></param>
        /// <returns></returns>
        public override bool DeleteRow(string _mastCode, bool _isCheckedValidity = false)
        {
            // 삭제제한 처리
            if (!_isCheckedValidity && !this.IsValidDelete(_mastCode))
            {
                return false;
            }

            // DB 처리
            if (m_db.ExecuteDeleteN(this.TableName, this.KeyField, _mastCode) <= 0)
            {
                // Rows are deleted by code; a failure shows the generic message.
                System.Windows.MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 입력값 검증처리
        /// </summary>
        /// <param name="_saveMode"></param>
        /// <param name="_dtRow"></param>
        /// <returns></returns>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            // Only the inherited checks apply to sales requests.
            if (!base.IsValidInput(_saveMode, _dtRow))
            {
                return false;
            }

            // OK
            return true;
        }

        /// <summary>
        /// 판매요청 마스터 삭제제한 조건처리
        /// </summary>
        /// <param name="_mastCode"></param>
        /// <param name="_detCode"></param>
        /// <param name="_subDetCode"></param>
        /// <returns></returns>
        public override bool IsValidDelete(string _mastCode, string _detCode = null, string _subDetCode = null)
        {
            // 삭제가능
            return true;
        }

        /// <summary>
        /// 마스터 레코드 추가
        /// </summary>
        /// <returns></returns>
        public override DataRow GetNewRow(DataTable _dtTable)
        {
            // No defaults are set here beyond those of the inherited method.
            DataRow dr = base.GetNewRow(_dtTable);

            return dr;
        }

        /// <summary>
        /// SQL 문자열 값 이스케이프
        /// </summary>
        /// <param name="_value"></param>
        /// <returns></returns>
        private static string EscapeSql(object _value)
        {
            // Null gives an empty string, which is returned unchanged.
            string sValue = Convert.ToString(_value);

            if (string.IsNullOrEmpty(sValue))
            {
                return string.Empty;
            }

            // Backslashes and single quotes are doubled, so a'b\c becomes a''b\\c.
            return sValue.Replace("\\", "\\\\").Replace("'", "''");
        }
    }
}
