/*
 * Maintains product_s, the per-shop settings of a product, keyed by a pcode that already exists
 * before the insert. InsertRow and UpdateRow validate and then hand off to private helpers, each
 * of which builds a single SQL statement. Which p_type columns are used depends on the connected
 * database user: one pair of users gets p_type5 to p_type7, another pair gets only p_type5, and
 * all others stop at p_type4. Unlike the other tables, these helpers neither set timestamps nor
 * call AcceptChanges, so the DataRow state is left to the caller.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using MjLib.DB;
using System.Windows;
using MjLib;
using System.Security;

namespace J3Main.DbObject
{
    class ProductShopTable : TableBase
    {
        private const string TABLE_NAME = "product_s";
        private const string CODE_FIELD = "pcode";

        public ProductShopTable(Database _db) : base(_db, TABLE_NAME, CODE_FIELD, true)
        { }

        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow))
                return false;

            // The database does not generate this key, so a row without a pcode cannot be
            // inserted. This check runs after validation.
            if (_dtRow[KeyField] == DBNull.Value)
                return false;

            if (!InsertProductTable(_dtRow))
                return false;

            return true;
        }

        private bool InsertProductTable(DataRow _dtRow)
        {
            string sSql;
            StringBuilder sbValues = new StringBuilder();

            // This is the base column list. The branches below widen it, and the values appended
            // afterwards must follow the same branching.
            sSql = "INSERT INTO " + TABLE_NAME + " (pcode, p_sort, p_type1, p_type2, p_type3, p_type4, p_naver, p_soldout, p_use, p_min_buy, p_max_buy, p_deli_type, marketprice, multi_keyword, p_bigo, opt_yn, rep_yn, p_origin"
                + ", item_explain, item_mobile_explain"
                + ", prod_cate_code_s, p_pack_buy, p_jegomax, p_price_tel, p_sell_tel, p_deli_price, p_deli_mm"
                + ") VALUES (";
            
            // Extra columns are spliced in by replacing the text "p_type4, ". For the first pair
            // of users the list then reads p_type4, p_type5, p_type6, p_type7, p_naver.
            if (GVar.Db.DbUser == "tenant_a" || GVar.Db.DbUser == "tenant_b")
            {
                sSql = sSql.Replace("p_type4, ", "p_type4, p_type5, p_type6, p_type7, ");
            }
            else if (GVar.Db.DbUser == "tenant_c" || GVar.Db.DbUser == "tenant_d")
            {
                sSql = sSql.Replace("p_type4, ", "p_type4, p_type5, ");
            }

            m_db.InsertAppendN(sbValues, _dtRow[CODE_FIELD]);
            m_db.InsertAppendN(sbValues, _dtRow["p_sort"]);
            m_db.InsertAppendN(sbValues, _dtRow["p_type1"]);
            m_db.InsertAppendN(sbValues, _dtRow["p_type2"]);
            m_db.InsertAppendN(sbValues, _dtRow["p_type3"]);
            m_db.InsertAppendN(sbValues, _dtRow["p_type4"]);
            // Uses the same user test as above, so the number of values matches the widened column
            // list.
            if (GVar.Db.DbUser == "tenant_a" || GVar.Db.DbUser == "tenant_b")
            {
                m_db.InsertAppendN(sbValues, _dtRow["p_type5"]);
                m_db.InsertAppendN(sbValues, _dtRow["p_type6"]);
                m_db.InsertAppendN(sbValues, _dtRow["p_type7"]);
            }
            else if (GVar.Db.DbUser == "tenant_c" || GVar.Db.DbUser == "tenant_d")
            {
                m_db.InsertAppendN(sbValues, _dtRow["p_type5"]);
            }
            m_db.InsertAppendN(sbValues, _dtRow["p_naver"]);
            m_db.InsertAppendN(sbValues, _dtRow["p_soldout"]);
            m_db.InsertAppendN(sbValues, _dtRow["p_use"]);
            m_db.InsertAppendN(sbValues, _dtRow["p_min_buy"]);
            m_db.InsertAppendN(sbValues, _dtRow["p_max_buy"]);
            m_db.InsertAppendN(sbValues, _dtRow["p_deli_type"]);
            m_db.InsertAppendN(sbValues, _dtRow["marketprice"]);
            m_db.InsertAppendA(sbValues, _dtRow["multi_keyword"]);
            m_db.InsertAppendA(sbValues, _dtRow["p_bigo"]);
            m_db.InsertAppendN(sbValues, _dtRow["opt_yn"]);
            m_db.InsertAppendN(sbValues, _dtRow["rep_yn"]);
            m_db.InsertAppendA(sbValues, _dtRow["p_origin"]);
            // item_explain and item_mobile_explain always start as empty strings, whatever the row
            // holds.
            m_db.InsertAppendA(sbValues, "");
            m_db.InsertAppendA(sbValues, "");
            m_db.InsertAppendN(sbValues, _dtRow["prod_cate_code_s"]);
            m_db.InsertAppendN(sbValues, _dtRow["p_pack_buy"]);
            m_db.InsertAppendN(sbValues, _dtRow["p_jegomax"]);
            m_db.InsertAppendN(sbValues, _dtRow["p_price_tel"]);
            m_db.InsertAppendN(sbValues, _dtRow["p_sell_tel"]);
            m_db.InsertAppendN(sbValues, _dtRow["p_deli_price"]);
            m_db.InsertAppendN(sbValues, _dtRow["p_deli_mm"]);
            
            sbValues.Append(")");

            sSql += sbValues.ToString();

            // If no row is affected, the method returns false and the row is left as it was.
            if (m_db.ExecuteNonQuery(sSql) <= 0)
                return false;

            return true;
        }

        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow))
                return false;

            if (!UpdateProductSTable(_dtRow))
                return false;

            return true;
        }

        private bool UpdateProductSTable(DataRow _dtRow)
        {
            string sSql;
            StringBuilder sbValues = new StringBuilder();

            sSql = "UPDATE " + TABLE_NAME + " SET ";

            // Only the columns below are updated. pcode, the two explain texts, prod_cate_code_s,
            // p_pack_buy, p_price_tel, p_sell_tel, p_deli_price and p_deli_mm are not changed
            // here.
            m_db.UpdateAppendN(sbValues, _dtRow, "p_sort");
            m_db.UpdateAppendN(sbValues, _dtRow, "p_type1");
            m_db.UpdateAppendN(sbValues, _dtRow, "p_type2");
            m_db.UpdateAppendN(sbValues, _dtRow, "p_type3");
            m_db.UpdateAppendN(sbValues, _dtRow, "p_type4");
            // Must use the same user test as InsertProductTable, so each user updates exactly the
            // p_type columns its table has.
            if (GVar.Db.DbUser == "tenant_a" || GVar.Db.DbUser == "tenant_b")
            {
                m_db.UpdateAppendN(sbValues, _dtRow, "p_type5");
                m_db.UpdateAppendN(sbValues, _dtRow, "p_type6");
                m_db.UpdateAppendN(sbValues, _dtRow, "p_type7");
            }
            else if (GVar.Db.DbUser == "tenant_c" || GVar.Db.DbUser == "tenant_d")
            {
                m_db.UpdateAppendN(sbValues, _dtRow, "p_type5");
            }
            m_db.UpdateAppendN(sbValues, _dtRow, "p_naver");
            m_db.UpdateAppendN(sbValues, _dtRow, "p_soldout");
            m_db.UpdateAppendN(sbValues, _dtRow, "p_use");
            m_db.UpdateAppendN(sbValues, _dtRow, "p_min_buy");
            m_db.UpdateAppendN(sbValues, _dtRow, "p_max_buy");
            m_db.UpdateAppendN(sbValues, _dtRow, "p_deli_type");
            m_db.UpdateAppendN(sbValues, _dtRow, "marketprice");
            m_db.UpdateAppendA(sbValues, _dtRow, "multi_keyword");
            m_db.UpdateAppendA(sbValues, _dtRow, "p_bigo");
            m_db.UpdateAppendN(sbValues, _dtRow, "opt_yn");
            m_db.UpdateAppendN(sbValues, _dtRow, "rep_yn");
            m_db.UpdateAppendA(sbValues, _dtRow, "p_origin");
            m_db.UpdateAppendN(sbValues, _dtRow, "p_jegomax");

            // Only the row with this pcode changes. If none matches, false is returned.
            sbValues.AppendFormat(" WHERE {0}={1}", KeyField, _dtRow[KeyField]);

            sSql += sbValues.ToString();

            if (m_db.ExecuteNonQuery(sSql) <= 0)
                return false;

            return true;
        }

        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            return true;
        }

        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (!base.IsValidInput(_saveMode, _dtRow))
                return false;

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
            DataRow row = base.GetNewRow(_dtTable);

            // New rows start with opt_yn set to false.
            row["opt_yn"] = false;

            return row;
        }
    }
}
