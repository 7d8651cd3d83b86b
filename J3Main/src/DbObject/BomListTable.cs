/*
 * Reads and writes bill-of-materials link rows, each identified by bomtype, pcode, pscode and seq,
 * in one of two tables picked by a BomMode value, and rolls product costs up those links. Instance
 * methods build INSERT, UPDATE and DELETE text from DataRow values and run it on the shared m_db
 * connection. The static helpers use GVar.Db instead. NodeRepeatCheck and GetCost query from a
 * parent code toward its child codes, while GetCost_NEW walks a DataTable the caller already
 * holds. Leaf products in both cost methods are priced through ProductTable.GetPrice.
 */
using System;
using System.Linq;
using System.Text;
using MjLib.DB;
using System.Data;
using J3Main.Modules;
using System.Windows;
using static J3Main.Modules.FillComboBoxUtil;

namespace J3Main.DbObject
{
    class BomListTable : TableBase
    {
        // 테이블명
        readonly string TABLE_NAME;
        // 코드 필드명
        const string CODE_FIELD1 = "bomtype";
        const string CODE_FIELD2 = "pcode";
        const string CODE_FIELD3 = "pscode";
        /// <summary>
        /// The integer value of a BomMode is used as an index here: the constructor indexes with
        /// its own mode, and DeleteRow_Bom picks entry 1 for BomMode.YEO and entry 0 for any other
        /// mode.
        /// </summary>
        private static string[] TABLE_NAMES = { "bomlist" , "bomlist_yeo" };

        /// <summary>
        /// Kept from the constructor, which also stores the selected table name in TABLE_NAME;
        /// DeleteRow_Bom takes its own mode argument instead of reading this field.
        /// </summary>
        private BomMode m_BomMode;

        /// <summary>
        /// The mode is cast to int and used as an array index, both for the base table name and for
        /// TABLE_NAME, so a mode outside the bounds of TABLE_NAMES throws IndexOutOfRangeException
        /// before the object exists.
        /// </summary>
        public BomListTable(Database _db, BomMode _BomMode) : 
            base(_db, TABLE_NAMES[(int)_BomMode], CODE_FIELD1, true, CODE_FIELD2, true, CODE_FIELD3, true)
        {
            m_BomMode = _BomMode;
            TABLE_NAME = TABLE_NAMES[(int)m_BomMode];
        }

        /// <summary>
        /// 쿼리에 넣을 코드가 정수 형식인지 점검
        /// </summary>
        /// <param name="_sValue"></param>
        /// <returns></returns>
        private static bool IsNumericCode(string _sValue)
        {
            // Accepts any text long.TryParse reads as a 64-bit integer under the default integer
            // style, such as "-12" or " 42"; null, empty text, decimals and values past long range
            // fail. Callers check codes with it before concatenating them unquoted into SQL text.
            long lValue;
            return long.TryParse(_sValue, out lValue);
        }

        #region public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)

        /// <summary>
        /// 등록
        /// </summary>
        /// <param name="_dtRow"></param>
        /// <param name="_isCheckedValidity"></param>
        /// <returns></returns>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // Callers that have already run IsValidInput can pass true to skip the second check.
            if (!_isCheckedValidity)
                if (!IsValidInput(SaveMode.ADDNEW, _dtRow))
                    return false;

            // Query
            string sQuery;
            StringBuilder sbField = new StringBuilder();

            // The column list and the value list are built separately, so the nine InsertAppendN
            // calls below must stay in the same order as these column names.
            sQuery = String.Format("INSERT INTO {0} ", TABLE_NAME);
            sQuery += "(" + CODE_FIELD1 + ", ";
            sQuery += CODE_FIELD2 + ", ";
            sQuery += CODE_FIELD3 + ", ";
            sQuery += "seq, ";
            sQuery += "qty, ";
            sQuery += "scode, ";
            sQuery += "data_created, ";
            sQuery += "data_creator, ";
            sQuery += "data_updater) ";
            sQuery += "VALUES (";

            m_db.InsertAppendN(sbField, _dtRow[CODE_FIELD1]);
            m_db.InsertAppendN(sbField, _dtRow[CODE_FIELD2]);
            m_db.InsertAppendN(sbField, _dtRow[CODE_FIELD3]);
            m_db.InsertAppendN(sbField, _dtRow["seq"]);
            m_db.InsertAppendN(sbField, _dtRow["qty"]);
            m_db.InsertAppendN(sbField, _dtRow["scode"]);
            // data_created receives the expression NOW() instead of a value from the row, while
            // data_creator and data_updater are copied from the row.
            m_db.InsertAppendN(sbField, "NOW()");
            m_db.InsertAppendN(sbField, _dtRow["data_creator"]);
            m_db.InsertAppendN(sbField, _dtRow["data_updater"]);

            sbField.Append(")");

            sQuery += sbField.ToString();

            // Any affected-row count of zero or below is treated as failure.
            if (m_db.ExecuteNonQuery(sQuery) <= 0)
                return false;

            return true;
        }
        #endregion

        #region public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)

        /// <summary>
        /// 수정
        /// </summary>
        /// <param name="_dtRow"></param>
        /// <param name="_isCheckedValidity"></param>
        /// <returns></returns>
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // Only qty and scode can change. The three code fields and seq appear only in the
            // WHERE clause, so moving a link to another parent or child takes a delete and an
            // insert.
            if(!_isCheckedValidity)
                if(!IsValidInput(SaveMode.EDIT, _dtRow))
                    return false;
            
            // Query
            string sQuery;
            StringBuilder sbField = new StringBuilder();

            sQuery = "UPDATE " + TABLE_NAME + " SET ";
            m_db.UpdateAppendN(sbField, _dtRow, "qty");
            m_db.UpdateAppendN(sbField, _dtRow, "scode");

            // data_updater comes from the logged-in user rather than from the row, so any
            // data_updater value in the row is ignored here.
            m_db.UpdateAppendN(sbField, "data_updater", GVar.LoginUser.UserCode);

            // All four key parts must be present in the row. If they match nothing, zero rows are
            // affected and the method returns false.
            sbField.AppendFormat(   " WHERE {0}={1} and {2} = {3} and {4} = {5} and {6} = {7}",
                                    KeyField, _dtRow[KeyField],
                                    KeyField2, _dtRow[KeyField2],
                                    KeyField3, _dtRow[KeyField3],
                                    "seq", _dtRow["seq"]);

            sQuery += sbField.ToString();
            // 쿼리 실행
            if (m_db.ExecuteNonQuery(sQuery) <= 0)
                return false;

            return true;
        }
        #endregion

        #region public override bool DeleteRow(string _code, bool _isCheckedValidity = false)

        /// <summary>
        /// 삭제
        /// </summary>
        /// <param name="_code"></param>
        /// <param name="_isCheckedValidity"></param>
        /// <returns></returns>
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            // Returns true without issuing any statement. The delete SQL in this class is built
            // only by DeleteRow_Bom, which takes the full key.
            return true;
        }
        #endregion

        #region public bool DeleteRow_Bom(int _bomtype, BomMode _bommode, string _pcode, string _pscode = "", int _iseq = 0)
        
        /// <summary>
        /// 삭제
        /// </summary>
        /// <param name="_bomtype"></param>
        /// <param name="_pcode"></param>
        /// <param name="_pscode"></param>
        /// <returns></returns>
        public bool DeleteRow_Bom(int _bomtype, BomMode _bommode, string _pcode, string _pscode = "", int _iseq = 0)
        {
            string sQuery = string.Empty;
            string _tname = string.Empty;

            // Both codes are concatenated unquoted into the SQL text, so each must parse as an
            // integer first. An empty pscode skips its own check and selects the broader delete
            // below.
            if (!IsNumericCode(_pcode) || (_pscode != "" && !IsNumericCode(_pscode)))
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                return false;
            }

            // The table comes from the _bommode argument, not from the mode this instance was
            // built with, so one instance can delete from either table.
            _tname = (_bommode == BomMode.YEO) ? TABLE_NAMES[1] : TABLE_NAMES[0];

            // With no pscode, every child row under pcode for this bomtype and seq is deleted. For
            // example, bomtype 1, pcode 100 and seq 0 removes all of 100's links at once.
            if (_pscode == "")
            {
                sQuery = "DELETE FROM " + _tname;
                sQuery += " WHERE";
                sQuery += " " + KeyField + " = " + _bomtype.ToString();
                sQuery += " AND " + KeyField2 + " = " + _pcode;
                sQuery += " AND seq = " + _iseq.ToString();
                        
            }
            else
            {
                sQuery = "DELETE FROM " + _tname;
                sQuery += " WHERE";
                sQuery += " " + KeyField + " = " + _bomtype.ToString();
                sQuery += " AND " + KeyField2 + " = " + _pcode;
                sQuery += " AND " + KeyField3 + " = " + _pscode;
                sQuery += " AND seq = " + _iseq.ToString();
            }
           
            // Only a negative result counts as failure here, so deleting zero rows still returns
            // true, whereas InsertRow and UpdateRow also reject zero.
            if (m_db.ExecuteNonQuery(sQuery) < 0)
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                return false;
            }
            return true;
        }
        #endregion

        #region public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)

        /// <summary>
        /// 저장 시 데이터 점검
        /// </summary>
        /// <returns></returns>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            // Only the base-class checks decide the result; both switch branches end in success.
            if (!base.IsValidInput(_saveMode, _dtRow))
                return false;
            switch (_saveMode)
            {
                case SaveMode.ADDNEW:
                 
                    break;
                default:
                    break;

            }

            return true;
        }
        #endregion

        #region  public override bool IsValidDelete(string _bomtype, string _pcode, string _pscode)

        /// <summary>
        /// 품목 삭제시 점검
        /// </summary>
        /// <param name="_bomtype"></param>
        /// <param name="_pcode"></param>
        /// <param name="_pscode"></param>
        /// <returns></returns>
        public override bool IsValidDelete(string _bomtype, string _pcode, string _pscode)
        {
            // Accepts every delete request.
            return true;
        }
        #endregion

        #region public override DataRow GetNewRow(DataTable _dtTable)

        /// <summary>
        /// 새로운 Row를 리턴
        /// </summary>
        /// <returns></returns>
        public override DataRow GetNewRow(DataTable _dtTable)
        {
            // Returns the base row unchanged, with no BOM-specific defaults set.
            DataRow NewRow = base.GetNewRow(_dtTable);

            return NewRow;
        }
        #endregion

        
        /// <summary>
        /// Looks for a link row in the table named by _sTable where _iBaseCode is the parent and
        /// _iPivotCode the child, under the given bomtype and seq. The query already requires
        /// pscode to equal _iPivotCode, so any returned row passes the pscode test. The method
        /// therefore returns true as soon as such a link exists and false when none does.
        /// </summary>
        public static bool NodeRepeatCheck(int _iBaseCode, int _iPivotCode, string _sTable, BomType _bomType, int _iSeq = 0)
        {
            string sQuery = string.Empty;
            DataTable dt = null;

            sQuery = "SELECT a.pcode, a.pscode ";
            sQuery += " FROM " + _sTable + " AS a";
            sQuery += " WHERE";
            sQuery += " a.bomtype = " + ((int)_bomType).ToString();
            sQuery += " AND a.pcode = " + _iBaseCode.ToString();
            sQuery += " AND a.pscode = " + _iPivotCode.ToString();
            sQuery += " AND a.seq = " + _iSeq.ToString();

            // A null table and an empty table are both treated as no link.
            dt = GVar.Db.GetDataTable(sQuery, true, false);

            if (dt != null && dt.Rows.Count > 0)
            {
                for (var i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow dr = dt.Rows[i];
                    // Values are parsed with int.Parse, so a non-integer or DBNull value in pcode
                    // or pscode throws FormatException instead of returning.
                    if (int.Parse(dr[CODE_FIELD2].ToString()) == _iPivotCode)
                        return true; 
                    else if (int.Parse(dr[CODE_FIELD3].ToString()) == _iPivotCode)
                        return true;
                    else
                    {
                        // 하위노드 반복 점검.
                        if (NodeRepeatCheck(int.Parse(dr[CODE_FIELD2].ToString()), _iPivotCode, _sTable, _bomType, _iSeq))
                            return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Rolls up the cost of product _sPcode for one bomtype and seq, reading only the bomlist
        /// table. A product with no child rows is priced with ProductTable.GetPrice; otherwise each
        /// child's cost is computed recursively and multiplied by its qty. Example: 100 has
        /// children 200 (qty 2, leaf price 5) and 300 (qty 3, leaf price 4), so 100 costs 2×5 + 3×4
        /// = 22. Each level runs its own query with no depth limit, so the links must not form a
        /// cycle.
        /// </summary>
        public static double GetCost(string _sPcode, int _iType, int _iThisLevel = 1, int _iSeq = 0)
        {
            double returnValue = 0;

            string sQuery = string.Empty;
            DataTable vTable = null;

            // A non-numeric code yields 0, so a child with a bad pscode adds nothing to its
            // parent's total.
            if (!IsNumericCode(_sPcode))
                return returnValue;

            sQuery = "SELECT a.pscode, a.qty FROM bomlist AS a";
            sQuery += " WHERE";
            sQuery += " a.bomtype = " + _iType.ToString();
            sQuery += " AND a.pcode = " + _sPcode;
            sQuery += " AND a.seq = " + _iSeq.ToString();

            vTable = GVar.Db.GetDataTable(sQuery, true, false);

            // A null result yields 0 rather than falling back to the product price.
            if (vTable == null)
                return returnValue;

            if (vTable.Rows.Count == 0)
                returnValue = ProductTable.GetPrice(GVar.Db, int.Parse(_sPcode), GVar.LoginUser.OfficeCode, 0); // 0: buyprice (a BOM leaf costs its purchase price)
            else
            {
                double dQty = 0;
                for (var i = 0; i < vTable.Rows.Count; i++)
                {
                    DataRow vRow = vTable.Rows[i];
                    // qty is parsed with double.Parse under the current culture. A fractional
                    // quantity such as 0.5 scales the child cost proportionally.
                    dQty = GetCost(vRow[CODE_FIELD3].ToString(), _iType, (_iThisLevel + 1), _iSeq) * double.Parse(vRow["qty"].ToString());
                    returnValue += dQty;
                }
            }

            return returnValue;
        }


        /// <summary>
        /// 동적 DataTable 파라미터 전달받아 원가 계산.
        /// </summary>
        /// <param name="_dtBom"></param>
        /// <param name="_sPcode"></param>
        /// <param name="_iType"></param>
        /// <param name="_iThisLevel"></param>
        /// <param name="_iSeq"></param>
        /// <returns></returns>
        public static double GetCost_NEW(DataTable _dtBom, string _sPcode, int _iType, int _iThisLevel = 1, int _iSeq = 0)
        {
            double returnValue = 0;

            if (!IsNumericCode(_sPcode))
                return returnValue;
            
            // Filters the caller's DataTable in memory instead of querying, so the table must hold
            // bomtype, pcode, pscode, seq and qty rows for the whole tree; only leaf prices still
            // go to the database. _sPcode is inserted into the filter expression as text after the
            // numeric check above.
            DataRow[] vRowArr = _dtBom.Select(" bomtype = " + _iType.ToString() + " AND pcode = " + _sPcode + " AND seq = " + _iSeq.ToString(), "bomtype, pcode, seq ");
            
            // A code with no child rows in the passed table is treated as a leaf. If the table
            // lacks part of the tree, those parts are priced at their own price rather than by
            // their components.
            if (vRowArr.Length == 0)
                returnValue = ProductTable.GetPrice(GVar.Db, int.Parse(_sPcode), GVar.LoginUser.OfficeCode, 0); // 0: buyprice (a BOM leaf costs its purchase price)
            else
            {
                double dQty = 0;
                for (var i = 0; i < vRowArr.Length; i++)
                {
                    DataRow vRow = vRowArr[i];
                    dQty = GetCost_NEW(_dtBom, vRow[CODE_FIELD3].ToString(), _iType, (_iThisLevel + 1), _iSeq) * double.Parse(vRow["qty"].ToString());
                    returnValue += dQty;
                }
            }

            return returnValue;
        }

        #region public static FillComboBoxUtil.FillComboBoxData GetFillBoxList()

        /// <summary>
        /// 콤보 박스에 공급일수를 넣기 위한 소스
        /// </summary>
        /// <returns></returns>
        public static FillComboBoxUtil.FillComboBoxData GetFillBoxList()
        {
            // Only describes the query: the caller runs FullSql and binds the code column as the
            // value and the name column as the displayed text.
            FillComboBoxData vResult = new FillComboBoxData();
            string sQuery = " SELECT";
            sQuery += " a.code, a.name";
            sQuery += " FROM code_dictionary AS a";
            sQuery += " WHERE";
            sQuery += " a.cate_code = 28";
            sQuery += " ORDER BY a.code";

            vResult.FullSql = sQuery;
            vResult.ValueField = "code";
            vResult.DisplayField = "name";

            return vResult;
        }
        #endregion
    }
}
