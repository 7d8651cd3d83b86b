using MjLib.DB;
using System;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace J3Main.DbObject
{
    /// <summary>
    /// Moves of product categories in the category tree (productcategorymanagewindow).
    /// product_category.code2 holds three 3-digit groups, one per level (lv 0: "ggg000000",
    /// lv 1: "gggmmm000", lv 2: "gggmmmsss"); the tree is ordered by code2 and, inside the small
    /// categories, by sort. cate1_name / cate2_name hold the names of the upper levels (the
    /// category path). Products refer to a category by code, which no move changes.
    /// </summary>
    internal class ProductCategoryMoveTable : TableBase
    {
        public const string TABLE_NAME = "product_category";
        public const string CODE_FIELD = "code";
        const int GROUP_LEN = 3;
        const int MAX_LV = 2;

        public ProductCategoryMoveTable(Database _db) : base(_db, TABLE_NAME, CODE_FIELD, false)
        {
        }

        /// <summary>
        /// Swaps two categories of the same parent and level in the tree order: their code2 groups
        /// of that level change places (with the code2 of everything under them), and so do their
        /// sort values. Runs in one transaction.
        /// </summary>
        public bool SwapCategoryHierarchyDirect(DataRow _dtRow1, DataRow _dtRow2)
        {
            int lv1 = Convert.ToInt32(_dtRow1["lv"]);
            int lv2 = Convert.ToInt32(_dtRow2["lv"]);
            string code2_1 = Convert.ToString(_dtRow1["code2"]);
            string code2_2 = Convert.ToString(_dtRow2["code2"]);
            if (lv1 != lv2 || lv1 < 0 || lv1 > MAX_LV) return false;

            int len = GROUP_LEN * (lv1 + 1);
            if (!IsCode2(code2_1) || !IsCode2(code2_2) || code2_1.Length < len || code2_2.Length < len) return false;
            string p1 = code2_1.Substring(0, len);
            string p2 = code2_2.Substring(0, len);
            if (p1 == p2) return false;
            string tmp = new string('#', len);

            DbTransaction trans = m_db.BeginTransaction();
            if (trans == null) return false;
            try
            {
                bool ok =
                    ReplacePrefix(p1, tmp, len, trans) &&
                    ReplacePrefix(p2, p1, len, trans) &&
                    ReplacePrefix(tmp, p2, len, trans) &&
                    m_db.ExecuteNonQuery(string.Format("UPDATE product_category SET sort = '{0}' WHERE code = {1}",
                        SqlText(Convert.ToString(_dtRow2["sort"])), Convert.ToInt32(_dtRow1["code"])), trans) >= 0 &&
                    m_db.ExecuteNonQuery(string.Format("UPDATE product_category SET sort = '{0}' WHERE code = {1}",
                        SqlText(Convert.ToString(_dtRow1["sort"])), Convert.ToInt32(_dtRow2["code"])), trans) >= 0;
                if (ok) trans.Commit(); else trans.Rollback();
                return ok;
            }
            catch
            {
                trans.Rollback();
                throw;
            }
        }

        /// <summary>
        /// Puts category _code at level _newLv under parent _parentCode (0: top level): it gets the
        /// next free code2 group under that parent (as a new category there would, see
        /// ProductCategorySaveWindow), the parent's path in cate1_name / cate2_name, and the new
        /// lv and parent_code. Callers move a category first and then each child with the moved
        /// category as parent, so the children's code2 follow the parent's new one.
        /// </summary>
        public bool DragDropMoveWithLevelChange(int _code, int _newLv, int _parentCode)
        {
            if (_newLv < 0 || _newLv > MAX_LV) return false;

            string newCode2;
            string cate1 = string.Empty, cate2 = string.Empty;
            if (_newLv == 0 || _parentCode == 0)
            {
                if (_newLv != 0) return false;
                string max = m_db.ExecuteScalar(string.Format(
                    "SELECT MAX(LEFT(code2,3)) FROM product_category WHERE lv = 0 AND code <> {0}", _code));
                if (max == null) return false;
                newCode2 = NextGroup(max) + "000000";
            }
            else
            {
                DataTable parent = m_db.GetDataTable(string.Format(
                    "SELECT code2, lv, name, cate1_name FROM product_category WHERE code = {0}", _parentCode));
                if (parent == null || parent.Rows.Count == 0) return false;
                DataRow pr = parent.Rows[0];
                string pCode2 = Convert.ToString(pr["code2"]);
                if (Convert.ToInt32(pr["lv"]) != _newLv - 1 || !IsCode2(pCode2)) return false;

                int len = GROUP_LEN * _newLv;
                if (pCode2.Length < len) return false;
                string prefix = pCode2.Substring(0, len);
                string max = m_db.ExecuteScalar(string.Format(
                    "SELECT MAX(MID(code2,{0},3)) FROM product_category WHERE lv = {1} AND LEFT(code2,{2}) = '{3}' AND code <> {4}",
                    len + 1, _newLv, len, prefix, _code));
                if (max == null) return false;
                newCode2 = prefix + NextGroup(max) + new string('0', GROUP_LEN * (MAX_LV - _newLv));

                if (_newLv == 1)
                {
                    cate1 = Convert.ToString(pr["name"]);
                }
                else
                {
                    cate1 = Convert.ToString(pr["cate1_name"]);
                    cate2 = Convert.ToString(pr["name"]);
                }
            }
            if (newCode2.Length != GROUP_LEN * (MAX_LV + 1)) return false;

            DbParameter[] parms =
            {
                m_db.CreateDbParameter("@parent", _parentCode == 0 ? (object)DBNull.Value : _parentCode),
                m_db.CreateDbParameter("@lv", _newLv),
                m_db.CreateDbParameter("@code2", newCode2),
                m_db.CreateDbParameter("@cate1", cate1),
                m_db.CreateDbParameter("@cate2", cate2),
                m_db.CreateDbParameter("@code", _code),
            };
            return m_db.ExecuteNonQuery("UPDATE product_category SET parent_code = @parent, lv = @lv, code2 = @code2, cate1_name = @cate1, cate2_name = @cate2 WHERE code = @code", parms) > 0;
        }

        bool ReplacePrefix(string _from, string _to, int _len, DbTransaction _trans)
        {
            return m_db.ExecuteNonQuery(string.Format(
                "UPDATE product_category SET code2 = CONCAT('{0}', SUBSTRING(code2, {1})) WHERE LEFT(code2, {2}) = '{3}'",
                _to, _len + 1, _len, _from), _trans) >= 0;
        }

        /// <summary>The next 3-digit group after _max ("" or NULL: 001).</summary>
        static string NextGroup(string _max)
        {
            int n;
            int.TryParse(_max, out n);
            return (n + 1).ToString().PadLeft(GROUP_LEN, '0');
        }

        static bool IsCode2(string _code2)
        {
            return !string.IsNullOrEmpty(_code2) && _code2.All(char.IsDigit);
        }
    }
}
