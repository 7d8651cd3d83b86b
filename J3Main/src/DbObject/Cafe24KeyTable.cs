/*
 * Manages cafe24_key rows, which hold per-office connection settings (shop number, name, mall id,
 * redirect URI, client id, secret key) plus ccode, ocode and sync_type. Inserts and updates are
 * validated first, through IsValidInput, unless the caller has already done so. After an insert,
 * the generated key is written back into the row. The static helpers build combo box query
 * definitions, either from cafe24_key filtered by the logged-in office or from cafe24_code or a
 * fixed list. They also read a key's ccode.
 */
using System;
using System.Text;
using System.Data;
using MjLib.DB;
using System.Windows;
using J3Main.Modules;

namespace J3Main.DbObject
{
    class Cafe24KeyTable : TableBase
    {
        /// <summary>Column of the office the key belongs to (cafe24_key.ocode), as the product save window joins on it.</summary>
        public const string ocode = "ocode";

        private const string TABLE_NAME = "cafe24_key";
        private const string CODE_FIELD = "code";

        /// <summary>
        /// The key column is code, passed to the base class with the table name.
        /// </summary>
        public Cafe24KeyTable(Database _db) : base(_db, TABLE_NAME, CODE_FIELD, true) { }

        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow))
                return false;

            // The SQL work is in InsertKey, so validation and the write stay separate.
            if (!InsertKey(_dtRow))
                return false;

            return true;
        }

        private bool InsertKey(DataRow _dtRow)
        {
            string sql;
            StringBuilder sbValues = new StringBuilder();

            sql = string.Format
            (
                "INSERT INTO {0} (shop_no, name, mall_id, redirect, client_id, secret_key, ccode, ocode, sync_type) VALUES (",
                TABLE_NAME
            );

            // The six text columns use the A append, and ccode, ocode and sync_type use the N
            // append.
            m_db.InsertAppendA(sbValues, _dtRow["shop_no"]);
            m_db.InsertAppendA(sbValues, _dtRow["name"]);
            m_db.InsertAppendA(sbValues, _dtRow["mall_id"]);
            m_db.InsertAppendA(sbValues, _dtRow["redirect"]);
            m_db.InsertAppendA(sbValues, _dtRow["client_id"]);
            m_db.InsertAppendA(sbValues, _dtRow["secret_key"]);
            m_db.InsertAppendN(sbValues, _dtRow["ccode"]);
            m_db.InsertAppendN(sbValues, _dtRow["ocode"]);
            m_db.InsertAppendN(sbValues, _dtRow["sync_type"]);

            sbValues.Append(")");
            sql += sbValues.ToString();
            if (m_db.ExecuteNonQuery(sql) <= 0)
                return false;

            // insert 성공했으면 방금 insert한 idx를 취득하여 dtRow에 셋팅.
            int newIdx = m_db.GetLastInsertID();
            // The row is marked unchanged after it receives its key, so it no longer reads as a
            // pending insert.
            _dtRow[KeyField] = newIdx;
            _dtRow.AcceptChanges();

            return true;
        }

        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow))
                return false;

            string sql;
            StringBuilder sbValues = new StringBuilder();

            sql = string.Format("UPDATE {0} SET ", TABLE_NAME);

            m_db.UpdateAppendA(sbValues, _dtRow, "shop_no");
            m_db.UpdateAppendA(sbValues, _dtRow, "name");
            m_db.UpdateAppendA(sbValues, _dtRow, "mall_id");
            m_db.UpdateAppendA(sbValues, _dtRow, "redirect");
            m_db.UpdateAppendA(sbValues, _dtRow, "client_id");
            m_db.UpdateAppendA(sbValues, _dtRow, "secret_key");
            m_db.UpdateAppendN(sbValues, _dtRow, "ccode");
            m_db.UpdateAppendN(sbValues, _dtRow, "ocode");
            m_db.UpdateAppendN(sbValues, _dtRow, "sync_type");

            // The row is located by its own key value, so it must already hold the code from an
            // insert or load.
            sbValues.AppendFormat(" WHERE {0}={1}", KeyField, _dtRow[KeyField]);
            sql += sbValues.ToString();

            // A successful update leaves the row's change state untouched.
            if (m_db.ExecuteNonQuery(sql) <= 0)
                return false;
            return true;
        }

        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidDelete(_code))
                return false;

            // A delete that removes no row shows a message box and returns false.
            if (m_db.ExecuteDeleteN(TableName, KeyField, _code) <= 0)
            {
                System.Windows.MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                return false;
            }

            return true;
        }

        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (!base.IsValidInput(_saveMode, _dtRow))
                return false;

            // Limits: name and mall_id 100 characters; redirect, client_id and secret_key 200
            // characters.
            if (!IsValidCaseMaxLength("사이트명", "name", _dtRow, 100))
                return false;
            if (!IsValidCaseMaxLength("아이디", "mall_id", _dtRow, 100))
                return false;
            if (!IsValidCaseMaxLength("리다이렉트URI", "redirect", _dtRow, 200))
                return false;
            if (!IsValidCaseMaxLength("client_id", "client_id", _dtRow, 200))
                return false;
            if (!IsValidCaseMaxLength("secret_key", "secret_key", _dtRow, 200))
                return false;

            // On insert the key is checked for uniqueness only when the row already carries one. A
            // DBNull key is left for the database, and the new value is read back in InsertKey.
            if (_saveMode == SaveMode.ADDNEW)
            {
                if (_dtRow[KeyField] != System.DBNull.Value)
                {
                    if (!IsValidCaseUniq(Properties.Resources.Str00270, KeyField, _dtRow, false, false, _saveMode, "", false, false))
                        return false;
                }
            }

            return true;
        }

        public override bool IsValidDelete(string _code)
        {
            // Deletion here relies only on the base class checks.
            if (!base.IsValidDelete(_code))
                return false;

            return true;
        }

        public override DataRow GetNewRow(DataTable _dtTable)
        {
            return base.GetNewRow(_dtTable);
        }

        /// <summary>
        /// Lists keys of the logged-in user's office ordered by code, each shown as "[code] name".
        /// For example, code 3 named Shop displays as "[3] Shop".
        /// </summary>
        public static FillComboBoxUtil.FillComboBoxData GetFillComboBoxData()
        {
            string sSql = string.Empty;
            FillComboBoxUtil.FillComboBoxData data = new FillComboBoxUtil.FillComboBoxData();
            
            sSql = "";
            sSql = "SELECT a.code, CONCAT('[', a.code, '] ', a.name) AS name";
            sSql += " FROM cafe24_key AS a";
            sSql += " WHERE";
            // The office filter comes from the login, not from a parameter, so other offices' keys
            // are not listed.
            sSql += " ocode = " + GVar.LoginUser.OfficeCode.ToString();
            sSql += " ORDER BY a.code";
            data.FullSql = sSql;
            data.ValueField = CODE_FIELD;
            data.DisplayField = "name";
            return data;
        }

        public static FillComboBoxUtil.FillComboBoxData GetFillComboBoxData_Code(int _iCateCode)
        {
            string sSql = string.Empty;
            FillComboBoxUtil.FillComboBoxData data = new FillComboBoxUtil.FillComboBoxData();

            sSql = "";
            // Category 8 returns a fixed list of 13 payment-method codes built with UNION ALL,
            // without reading cafe24_code.
            if (_iCateCode == 8)
            {
                sSql += " SELECT 'cash' AS code, '무통장입금' AS name";
                sSql += " UNION ALL";
                sSql += " SELECT 'card' AS code, '신용카드' AS name";
                sSql += " UNION ALL";
                sSql += " SELECT 'tcash' AS code, '계좌이체' AS name";
                sSql += " UNION ALL";
                sSql += " SELECT 'icash' AS code, '가상계좌' AS name";
                sSql += " UNION ALL";
                sSql += " SELECT 'cell' AS code, '휴대폰' AS name";
                sSql += " UNION ALL";
                sSql += " SELECT 'deferpay' AS code, '후불' AS name";
                sSql += " UNION ALL";
                sSql += " SELECT 'cvs' AS code, '편의점' AS name";
                sSql += " UNION ALL";
                sSql += " SELECT 'point' AS code, '선불금' AS name";
                sSql += " UNION ALL";
                sSql += " SELECT 'mileage' AS code, '적립금' AS name";
                sSql += " UNION ALL";
                sSql += " SELECT 'deposit' AS code, '예치금' AS name";
                sSql += " UNION ALL";
                sSql += " SELECT 'giftcard' AS code, '제휴상품권' AS name";
                sSql += " UNION ALL";
                sSql += " SELECT 'pointcard' AS code, '제휴포인트' AS name";
                sSql += " UNION ALL";
                sSql += " SELECT 'etc' AS code, '기타' AS name";
            }
            else
            {
                // Any other category lists cafe24_code rows with that cate_code, ordered by code.
                sSql = "SELECT a.code, a.name AS name";
                sSql += " FROM cafe24_code AS a";
                sSql += " WHERE a.cate_code = " + _iCateCode;
                sSql += " ORDER BY a.code";
            }            
            
            data.FullSql = sSql;
            // Both branches produce code and name columns, matching the value and display fields
            // set here.
            data.ValueField = CODE_FIELD;
            data.DisplayField = "name";
            return data;
        }

        /// <summary>
        /// The parameter is matched against cafe24_key.code. Returns an empty string when the query
        /// yields no table or no row; otherwise the first row's ccode as text.
        /// </summary>
        public static string GetCate24KeyCcode(int _iCateCode)
        {
            string sSql;
            sSql = "SELECT a.ccode FROM cafe24_key AS a WHERE a.code = " + _iCateCode.ToString();

            DataTable dtbl = GVar.Db.GetDataTable(sSql);

            if (dtbl == null)
                return "";

            if (dtbl.Rows.Count == 0)
                return "";
            
            return dtbl.Rows[0]["ccode"].ToString();
        }
    }
}
