/*
 * Keeps the products of a used-orders list in used_orders_product, one row per product with its
 * qty and an auto-assigned code. Inserts and updates first run IsValidInput unless the caller says
 * it already did, then build the SQL text by appending row values with m_db's helpers. An insert
 * writes the new code back into the row, an update changes only qty, and delete takes the code as
 * text and removes that one row.
 */
using System.Linq;
using System.Text;
using System.Data;
using System.Windows;

using MjWpfForms;
using MjLib.DB;
using J3Main.Modules;
using static J3Main.Modules.FillComboBoxUtil;

namespace J3Main.DbObject
{
    /// <summary>
    /// used_orders_product 테이블 객체
    /// </summary>
    internal class UsedOrdersProductTable : TableBase
    {
        #region Field Name

        /// <summary>
        /// DeleteRow uses this constant; insert and update spell the table name out.
        /// </summary>
        private const string TABLE_NAME = "used_orders_product";

        private const string CODE_FIELD = "code";
        #endregion
        /***************************************************************
        * 1. 생성자
        ***************************************************************/
        public UsedOrdersProductTable(Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD, true)
        { }

        /***************************************************************
         * 2. 행단위 편집 메소드
         ***************************************************************/
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (!base.IsValidInput(_saveMode, _dtRow))
                return false;

            // Both the list and the product are required; qty is not checked here.
            if (!IsValidCaseRequired("목록코드", "orders_code", _dtRow))
                return false;

            if (!IsValidCaseRequired(Properties.Resources.Str00081, "pcode", _dtRow))
                return false;

            // The code is required only on edit, since an insert gets it from the database.
            if (_saveMode == SaveMode.EDIT && !IsValidCaseRequired(Properties.Resources.Str00270,CODE_FIELD, _dtRow))
                return false;

            return true;
        }

        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow))
                return false;

            // Values are appended in the order orders_code, pcode, qty, which must match this
            // column list; the closing parenthesis is added after them.
            string sql = "INSERT INTO used_orders_product (orders_code, pcode, qty) VALUES (";
            System.Text.StringBuilder fieldSql = new System.Text.StringBuilder();
            m_db.InsertAppendN(fieldSql, _dtRow["orders_code"]);
            m_db.InsertAppendN(fieldSql, _dtRow["pcode"]);
            m_db.InsertAppendN(fieldSql, _dtRow["qty"]);
            fieldSql.Append(")");
            sql += fieldSql.ToString();

            if (m_db.ExecuteNonQuery(sql) <= 0)
                return false;

            // The new code goes back into the row so a later UpdateRow or DeleteRow can address
            // it.
            _dtRow[KeyField] = m_db.GetLastInsertID();
            return true;
        }

        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow))
                return false;

            string sql = "UPDATE used_orders_product SET ";

            System.Text.StringBuilder fieldSql = new System.Text.StringBuilder();
            // Only qty can be changed; to move a product to another list, delete it and add it
            // again.
            m_db.UpdateAppendN(fieldSql, _dtRow, "qty");            
            // The row is chosen by its code, which is written straight into the WHERE text.
            fieldSql.AppendFormat(" WHERE {0} = {1}", KeyField, _dtRow[KeyField]);

            sql += fieldSql.ToString();

            if (m_db.ExecuteNonQuery(sql) <= 0)
                return false;

            return true;
        }

        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            // Delete runs with no validity check and needs an integer code.
            long code;
            // Text that is not a whole number, such as "abc", returns false without any query, and
            // only the parsed number reaches the SQL.
            if (!long.TryParse(_code, out code))
                return false;

            System.Text.StringBuilder fieldSql = new System.Text.StringBuilder();
            fieldSql.AppendFormat("DELETE FROM {0} ", TABLE_NAME);
            fieldSql.AppendFormat("WHERE {0} = {1}", KeyField, code);
            string sql = fieldSql.ToString();

            if (m_db.ExecuteNonQuery(sql) <= 0)
                return false;

            return true;
        }
    }
}
