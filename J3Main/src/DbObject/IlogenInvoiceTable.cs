/*
 * Writes shipping invoice rows, keyed by the invoice string, to the ilogen_invoice table, building
 * each INSERT and UPDATE from a DataRow through the shared Database helpers. Two optional columns
 * are added under the same conditions to both the column list and the values, so their counts stay
 * aligned. shipcharge is added for two named database users, and printname_allalor is added when
 * the AddonAllalor setting is on. The static BackInvoice marks an invoice unused again without
 * needing an instance.
 */
using MjLib.DB;
using System;
using System.Data;
using System.Text;
using System.Windows;
using J3Main.BaseClasses;

namespace J3Main.DbObject
{
    class IlogenInvoiceTable : TableBase
    {
        private const string TABLE_NAME = "ilogen_invoice";
        private const string CODE_FIELD = "invoice";

        public IlogenInvoiceTable(Database _db) :
            base(_db, TABLE_NAME, CODE_FIELD, true)
        {
        }

        /// <summary>
        /// Validates unless the caller already did, then hands the whole insert to InsertInvoice.
        /// </summary>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow))
                return false;

            if (!InsertInvoice(_dtRow))
                return false;

            return true;
        }

        private bool InsertInvoice(DataRow _dtRow)
        {
            string sSql;
            StringBuilder sbSql = new StringBuilder();
            sSql = "INSERT INTO ilogen_invoice (invoice, useyn, sndCustNm, sndTelNo, sndHandNo, sndZipCd, sndZipSeq, sndCustAddr1, sndCustAddr2, rcvCustNm,";
            sSql += "rcvTelNo, rcvHandNo, rcvZipCd, rcvZipSeq, rcvCustAddr1, rcvCustAddr2, goodsNm, a1, a2, a3, a4, a5, a6, a7, freightcode, takeDt, remarks,";
            sSql += "rcvCustNm_Real, rcvTelNo_Real, rcvHandNo_Real, goodscnt, takesn, salesnm, bran_cd, bran_nm, sales_cd, sales_nm";
            // shipcharge is included only for these two database users and only when the row has
            // that column with a non-null value; the same test guards the value below.
            if (GVar.Db.DbUser.Equals("lanbevan") || GVar.Db.DbUser.Equals("cyrirel"))
            {
                if (_dtRow.Table.Columns.Contains("shipcharge") && !(_dtRow["shipcharge"] is System.DBNull))
                    sSql += ", shipcharge";
            }
            // When this setting is on, the name of the logged-in user is stored in
            // printname_allalor.
            if(GVar.ConfigDB.AddonAllalor)
                sSql += ", printname_allalor";
            sSql += ") VALUES (";

            // Values must follow the column list above one for one; a new column needs its value
            // added at the same position.
            m_db.InsertAppendA(sbSql, _dtRow[CODE_FIELD]);
            m_db.InsertAppendN(sbSql, _dtRow["useyn"]);
            m_db.InsertAppendA(sbSql, _dtRow["sndCustNm"]);
            m_db.InsertAppendA(sbSql, _dtRow["sndTelNo"]);
            m_db.InsertAppendA(sbSql, _dtRow["sndHandNo"]);
            m_db.InsertAppendA(sbSql, _dtRow["sndZipCd"]);
            m_db.InsertAppendA(sbSql, _dtRow["sndZipSeq"]);
            m_db.InsertAppendA(sbSql, _dtRow["sndCustAddr1"]);
            m_db.InsertAppendA(sbSql, _dtRow["sndCustAddr2"]);
            m_db.InsertAppendA(sbSql, _dtRow["rcvCustNm"]);
            m_db.InsertAppendA(sbSql, _dtRow["rcvTelNo"]);
            m_db.InsertAppendA(sbSql, _dtRow["rcvHandNo"]);
            m_db.InsertAppendA(sbSql, _dtRow["rcvZipCd"]);
            m_db.InsertAppendA(sbSql, _dtRow["rcvZipSeq"]);
            m_db.InsertAppendA(sbSql, _dtRow["rcvCustAddr1"]);
            m_db.InsertAppendA(sbSql, _dtRow["rcvCustAddr2"]);
            m_db.InsertAppendA(sbSql, _dtRow["goodsNm"]);
            m_db.InsertAppendA(sbSql, _dtRow["a1"]);
            m_db.InsertAppendA(sbSql, _dtRow["a2"]);
            m_db.InsertAppendA(sbSql, _dtRow["a3"]);
            m_db.InsertAppendA(sbSql, _dtRow["a4"]);
            m_db.InsertAppendA(sbSql, _dtRow["a5"]);
            m_db.InsertAppendA(sbSql, _dtRow["a6"]);
            m_db.InsertAppendA(sbSql, _dtRow["a7"]);
            m_db.InsertAppendA(sbSql, _dtRow["freightcode"]);
            m_db.InsertAppendA(sbSql, _dtRow["takeDt"]);
            m_db.InsertAppendA(sbSql, _dtRow["remarks"]);
            m_db.InsertAppendA(sbSql, _dtRow["rcvCustNm_Real"]);
            m_db.InsertAppendA(sbSql, _dtRow["rcvTelNo_Real"]);
            m_db.InsertAppendA(sbSql, _dtRow["rcvHandNo_Real"]);
            m_db.InsertAppendA(sbSql, _dtRow["goodscnt"]);
            m_db.InsertAppendN(sbSql, _dtRow["takesn"]);
            m_db.InsertAppendA(sbSql, _dtRow["salesnm"]);
            m_db.InsertAppendA(sbSql, _dtRow["bran_cd"]);
            m_db.InsertAppendA(sbSql, _dtRow["bran_nm"]);
            m_db.InsertAppendA(sbSql, _dtRow["sales_cd"]);
            m_db.InsertAppendA(sbSql, _dtRow["sales_nm"]);
            // Repeats the column-list test exactly, so the value is appended only when the
            // shipcharge column was.
            if (GVar.Db.DbUser.Equals("lanbevan") || GVar.Db.DbUser.Equals("cyrirel"))
            {
                if (_dtRow.Table.Columns.Contains("shipcharge") && !(_dtRow["shipcharge"] is System.DBNull))
                    m_db.InsertAppendN(sbSql, _dtRow["shipcharge"]);
            }

            // Matches the printname_allalor column added to the list above.
            if (GVar.ConfigDB.AddonAllalor)
                m_db.InsertAppendA(sbSql, GVar.LoginUser.UserName);
            sbSql.Append(")");
            sSql += sbSql.ToString();

            if (m_db.ExecuteNonQuery(sSql) <= 0)
                return false;

            return true;
        }

        /// <summary>
        /// The invoice key is never in the SET list, so an update cannot change which invoice a row
        /// is.
        /// </summary>
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow))
                return false;

            string sSql;

            StringBuilder sbSql = new StringBuilder();
            sSql = "UPDATE ilogen_invoice SET ";
            m_db.UpdateAppendN(sbSql, _dtRow, "useyn");
            m_db.UpdateAppendA(sbSql, _dtRow, "sndCustNm");
            m_db.UpdateAppendA(sbSql, _dtRow, "sndTelNo");
            m_db.UpdateAppendA(sbSql, _dtRow, "sndHandNo");
            m_db.UpdateAppendA(sbSql, _dtRow, "sndZipCd");
            m_db.UpdateAppendA(sbSql, _dtRow, "sndZipSeq");
            m_db.UpdateAppendA(sbSql, _dtRow, "sndCustAddr1");
            m_db.UpdateAppendA(sbSql, _dtRow, "sndCustAddr2");
            m_db.UpdateAppendA(sbSql, _dtRow, "rcvCustNm");
            m_db.UpdateAppendA(sbSql, _dtRow, "rcvTelNo");
            m_db.UpdateAppendA(sbSql, _dtRow, "rcvHandNo");
            m_db.UpdateAppendA(sbSql, _dtRow, "rcvZipCd");
            m_db.UpdateAppendA(sbSql, _dtRow, "rcvZipSeq");
            m_db.UpdateAppendA(sbSql, _dtRow, "rcvCustAddr1");
            m_db.UpdateAppendA(sbSql, _dtRow, "rcvCustAddr2");
            m_db.UpdateAppendA(sbSql, _dtRow, "goodsNm");
            m_db.UpdateAppendA(sbSql, _dtRow, "a1");
            m_db.UpdateAppendA(sbSql, _dtRow, "a2");
            m_db.UpdateAppendA(sbSql, _dtRow, "a3");
            m_db.UpdateAppendA(sbSql, _dtRow, "a4");
            m_db.UpdateAppendA(sbSql, _dtRow, "a5");
            m_db.UpdateAppendA(sbSql, _dtRow, "a6");
            m_db.UpdateAppendA(sbSql, _dtRow, "a7");
            m_db.UpdateAppendA(sbSql, _dtRow, "freightcode");
            m_db.UpdateAppendA(sbSql, _dtRow, "takeDt");
            m_db.UpdateAppendA(sbSql, _dtRow, "remarks");
            m_db.UpdateAppendA(sbSql, _dtRow, "rcvCustNm_Real");
            m_db.UpdateAppendA(sbSql, _dtRow, "rcvTelNo_Real");
            m_db.UpdateAppendA(sbSql, _dtRow, "rcvHandNo_Real");
            m_db.UpdateAppendA(sbSql, _dtRow, "goodscnt");
            m_db.UpdateAppendN(sbSql, _dtRow, "takesn");
            m_db.UpdateAppendA(sbSql, _dtRow, "salesnm");
            m_db.UpdateAppendA(sbSql, _dtRow, "bran_cd");
            m_db.UpdateAppendA(sbSql, _dtRow, "bran_nm");
            m_db.UpdateAppendA(sbSql, _dtRow, "sales_cd");
            m_db.UpdateAppendA(sbSql, _dtRow, "sales_nm");
            if (GVar.Db.DbUser.Equals("lanbevan") || GVar.Db.DbUser.Equals("cyrirel"))
            {
                if (_dtRow.Table.Columns.Contains("shipcharge") && !(_dtRow["shipcharge"] is System.DBNull))
                    m_db.UpdateAppendN(sbSql, _dtRow, "shipcharge");
            }

            if (GVar.ConfigDB.AddonAllalor)
                m_db.UpdateAppendA(sbSql, "printname_allalor", GVar.LoginUser.UserName);
            // Backslashes are doubled before quotes, so the added escapes are not doubled a second
            // time; for example, the key O'1 becomes WHERE invoice='O''1'.
            string sKey = Convert.ToString(_dtRow[KeyField]).Replace("\\", "\\\\").Replace("'", "''");
            sbSql.AppendFormat(" WHERE {0}='{1}'", KeyField, sKey);
            sSql += sbSql.ToString();

            if (m_db.ExecuteNonQuery(sSql) <= 0)
                return false;

            return true;
        }

        /// <summary>
        /// Deletes by key after IsValidDelete unless the caller has already checked; a delete that
        /// fails or affects zero rows shows MSG_DEL_FAIL and returns false.
        /// </summary>
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidDelete(_code))
                return false;

            if (m_db.ExecuteDeleteN(TableName, KeyField, _code) <= 0)
            {
                MessageBox.Show(J3Main.Properties.Resources.MSG_DEL_FAIL);
                return false;
            }

            return true;
        }

        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (!base.IsValidInput(_saveMode, _dtRow))
                return false;

            if (_saveMode == SaveMode.ADDNEW)
            {
                // On insert, the key is checked for uniqueness only when it is set; a DBNull key
                // skips the check.
                if (_dtRow[KeyField] != DBNull.Value)
                    if (!IsValidCaseUniq(J3Main.Properties.Resources.Str00270, KeyField, _dtRow))
                        return false;
            }

            return true;
        }

        public override bool IsValidDelete(string _code)
        {
            if (!base.IsValidDelete(_code))
                return false;

            return true;
        }

        public override DataRow GetNewRow(DataTable _dtTable)
        {
            return base.GetNewRow(_dtTable);
        }
        #region 일로젠 송장 사용안함으로 설정
        /// <summary>
        /// An empty string returns at once; null passes that test, becomes an empty string, and
        /// runs the UPDATE with invoice = ''. Only a row with useyn = 1 is reset to 0, and the
        /// affected row count is not checked.
        /// </summary>
        public static void BackInvoice(string _sInvoice)
        {
            if (_sInvoice == "")
                return;

            // Escapes the same way as UpdateRow, backslashes first and then single quotes, because
            // the value is placed inside quotes in the SQL text.
            string sInvoice = (_sInvoice ?? "").Replace("\\", "\\\\").Replace("'", "''");
            string sSql = "UPDATE ilogen_invoice SET";
            sSql += " useyn = 0";
            sSql += " WHERE";
            sSql += " invoice = '" + sInvoice + "'";
            sSql += " AND useyn = 1";
            GVar.Db.ExecuteNonQuery(sSql);
        }
        #endregion
    }
}
