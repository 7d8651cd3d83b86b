/*
 * Keeps a running quantity per pcode and ocode in so_unpaid_current, adding deltas in place and
 * reading totals back. UpdateQty is the public entry point: it updates the existing row or creates
 * one when none exists, and GetQty sums the stored quantities.
 */
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using MjLib;
using MjLib.DB;

namespace J3Main.DbObject
{
    internal class SoUnpaidCurrentTable 
    {
        #region 19-01. -- 전역 함수 [ UpdateQty ] -------------------------------------------------------
        /// <summary>
        /// Adds _addQty, which may be negative, to the stored quantity; with _bShopYn true,
        /// shop_qty gets the same delta.
        /// </summary>
        public static void UpdateQty(Database _db, int _pcode, double _addQty, int _ocode, bool _bShopYn = false)
        {
            UpdateQty_Base(_db, _pcode, _addQty, _ocode, _bShopYn);
        }

        private static void UpdateQty_Base(Database _db, int _pcode, double _addQty, int _ocode, bool _bShopYn)
        {
            // Every exception is caught and discarded, so callers receive no sign of a failed
            // update.
            try
            {
                // A zero delta and a pcode of 1 both return without touching the table.
                if (_addQty == 0)
                {
                    return;
                }

                if (_pcode == 1)
                {
                    return;
                }

                bool        bResult         = false;
                bool        bExits          = true;
                string      stm             = string.Empty;
                StringBuilder   strQry      = new StringBuilder();

                ////조회
                if (_db.GetRowCount("so_unpaid_current", string.Format("pcode = {0} AND ocode = {1}", _pcode, _ocode), false) == 0)
                    bExits      = false;
                else
                    bExits      = true;

                //Update
                if (bExits)
                {
                    strQry.Clear();

                    stm = string.Format("UPDATE {0} SET ", "so_unpaid_current");
                    // The sum is computed in SQL as ROUND(qty + delta, 5), so the increment
                    // applies to the stored value and keeps five decimal places; for example, qty
                    // 2.5 with a delta of -1.25 becomes 1.25.
                    _db.UpdateAppendN(strQry, "qty", "ROUND((qty + " + _addQty.ToString() + "), 5)");
                    if (_bShopYn)
                        _db.UpdateAppendN(strQry, "shop_qty", "ROUND((shop_qty + " + _addQty.ToString() + "), 5)");
                    
                    strQry.AppendFormat(" WHERE pcode = {0} AND ocode = {1}", _pcode, _ocode);

                    stm += strQry.ToString();
                
                    if (_db.ExecuteNonQuerySilent(stm) <= 0)
                    {
                        bResult = false;
                    }
                    else
                        bResult = true;
                }
                //Insert
                else
                {
                    strQry.Clear();
                    // A new row starts at the delta itself, since there is no prior quantity;
                    // shop_qty is listed only when _bShopYn is set, and its value is appended
                    // under the same condition.
                    stm = "INSERT INTO so_unpaid_current (pcode, ocode, qty";
                    if (_bShopYn)
                        stm += ", shop_qty";
                    stm += ") VALUES (";

                    _db.InsertAppendN(strQry, _pcode);
                    _db.InsertAppendN(strQry, _ocode);
                    _db.InsertAppendN(strQry, _addQty);
                    if (_bShopYn)
                        _db.InsertAppendN(strQry, _addQty);
                    strQry.Append(")");
                    stm += strQry.ToString();
                
                    if (_db.ExecuteNonQuerySilent(stm) <= 0)
                    {
                        bResult         = false;
                    }
                    else
                        bResult         = true;
                }                
            }
            catch
            {
            }
        }
        #endregion ================================================================================================
        #region 19-01. -- 전역 함수 [ GetQty ] -------------------------------------------------------
        /// <summary>
        /// Sums qty for the pcode across every ocode when _ocode is zero or negative, or for one
        /// ocode otherwise; for example, two rows of 3 and 1.5 give 4.5. An empty result or any
        /// exception yields 0.
        /// </summary>
        public static double GetQty(Database _db, int _pcode, int _ocode)
        {
            try
            {
                string          stm         = string.Empty;

                stm = " SELECT SUM(qty) FROM so_unpaid_current ";
                stm += " WHERE pcode = " + _pcode;
                if(_ocode > 0)
                    stm += " AND ocode = " + _ocode;

                string strResult    = _db.ExecuteScalar(stm, false);
                if (strResult != null && strResult.Length > 0)
                    return double.Parse(strResult);
                else
                    return 0;
            }
            catch
            {
                return 0;
            }
        }
        #endregion ================================================================================================
    }
}
