/*
 * Copies customer, product, tiered-price, category and image data from the main database (GVar.Db)
 * into a second store reached through GVar.Db_Brinelix, building each SQL statement as a string
 * with text values passed through EscapeSql. Rows are matched across the two stores by mjCode,
 * which holds the main-side code. The *SyncRow methods first look up the target id by mjCode and
 * then call the matching Update method. Every product insert or update then recomputes that
 * product's tier prices and rewrites its image list, optionally uploading changed pictures through
 * ModS3FileManager and a local cache folder. The category tree is kept as one JSON document in the
 * Misc table; it is read into a DataTable for combo boxes and written back from an edited
 * DataTable.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Windows.Controls;

using System.Data.SqlClient;
using System.Windows;
using Newtonsoft.Json;

using System.IO;
using System.Windows.Controls.Primitives;
using MjLib;
using MjWpfForms;
using J3Main.DbObject;
using J3Main.Properties;

namespace J3Main.BaseClasses
{
    /// <summary>
    /// Holds no state besides the image cache root, so each public method stands on its own and
    /// works through the GVar connections directly; nothing has to be called first.
    /// </summary>
    public static class ModBrinelixProc
    {
        /// <summary>
        /// Mysql User Table 입력처리
        /// </summary>
        /// <param name="_nRow"></param>
        /// <returns></returns>
        public static bool InsertCustSync(DataRow _nRow)
        {
            // Any exception ends in the catch and returns false, so callers learn only success or
            // failure. This includes a double.Parse or int.Parse failing on an empty sale_dcrate
            // or sale_price_no.
            try
            {
                string sSql = string.Empty;
                string sAddr = string.Empty;

                // The eighteen columns listed here must stay in the same order as the eighteen
                // values appended below. Password and status are filled with constants rather than
                // taken from the row.
                sSql = @"INSERT INTO `User` (mjCode, businessName, ceoName, businessType, ";
                sSql += @" businessSector, bizNum, SpecifiedOrganization, zipCode, address, phone, fax, ";
                sSql += @" email, salesDiscountRate, accountId, password, ";
                sSql += @" multiPriceGroupId, `status`, usesmartphone ) VALUES (";

                // The source code column becomes mjCode, the key that UpdateCustSyncRow and
                // DelCustSync later use to find this row again.
                sSql += @"'" + EscapeSql(_nRow["code"].ToString()) + @"'";
                sSql += @" ,'" + EscapeSql(_nRow["comp_name"].ToString()) + @"'";
                sSql += @" ,'" + EscapeSql(_nRow["ceo_name"].ToString()) + @"'";
                sSql += @" ,'" + EscapeSql(_nRow["biz_status"].ToString()) + @"'";
                sSql += @" ,'" + EscapeSql(_nRow["biz_item"].ToString()) + @"'";
                sSql += @" ,'" + EscapeSql(_nRow["comp_sn"].ToString()) + @"'";
                sSql += @" ,'" + EscapeSql(_nRow["sub_comp_sn"].ToString()) + @"'";
                sSql += @" ,'" + EscapeSql(_nRow["zipcode"].ToString()) + @"'";

                // Main and detail address are joined with one space only when the detail part is
                // non-empty. For example, 'Main St 1' and 'Apt 2' give 'Main St 1 Apt 2', while an
                // empty detail leaves 'Main St 1' with no trailing space.
                sAddr = _nRow["addr_m"].ToString();
                if (_nRow["addr_d"].ToString() != "")
                {
                    sAddr = sAddr + " " + _nRow["addr_d"].ToString();
                }
                sSql += @" ,'" + EscapeSql(sAddr) + @"'";

                sSql += @" ,'" + EscapeSql(_nRow["hpno"].ToString()) + @"'";
                sSql += @" ,'" + EscapeSql(_nRow["faxno"].ToString()) + @"'";
                sSql += @" ,'" + EscapeSql(_nRow["email"].ToString()) + @"'";
                // Numeric columns are parsed and written back without quotes, so they go in as
                // number literals. A cell that is not a number throws, and the whole insert is
                // abandoned through the catch.
                sSql += @" ," + double.Parse(_nRow["sale_dcrate"].ToString()).ToString();
                sSql += @" ,'" + EscapeSql(_nRow["login_id"].ToString()) + @"'";

                // Password is inserted as an empty string and status as EXISTING; UpdateApproval
                // is the method that later switches status to ACTIVE.
                sSql += @" ,''";
                sSql += @" ," + int.Parse(_nRow["sale_price_no"].ToString()).ToString();
                sSql += @" ,'EXISTING'";
                // usesmartphone goes through GMod.ConvertToInt instead of int.Parse, so how blank
                // or odd values convert depends on that helper.
                sSql += @" ," + GMod.ConvertToInt(_nRow["usesmartphone"].ToString()).ToString();
                sSql += @")";

                // Zero or a negative affected count is treated as failure, the same rule the
                // update methods use.
                if (GVar.Db_Brinelix.ExecuteNonQuerySilent(sSql) <= 0)
                {
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Mysql User Table 수정처리
        /// </summary>
        /// <param name="_nRow"></param>
        /// <param name="_nShopRow"></param>
        /// <returns></returns>
        public static bool UpdateCustSync(DataRow _nRow, DataRow _nShopRow)
        {
            // Uses the same field mapping as InsertCustSync, except that mjCode, accountId,
            // password and status are left untouched by an update.
            try
            {
                string sSql = string.Empty;
                string sAddr = string.Empty;

                sSql = @"UPDATE `User` AS a SET";
                sSql += @" businessName = '" + EscapeSql(_nRow["comp_name"].ToString()) + @"'";
                sSql += @" , ceoName = '" + EscapeSql(_nRow["ceo_name"].ToString()) + @"'";
                sSql += @" , businessType = '" + EscapeSql(_nRow["biz_status"].ToString()) + @"'";
                sSql += @" , businessSector = '" + EscapeSql(_nRow["biz_item"].ToString()) + @"'";
                sSql += @" , bizNum = '" + EscapeSql(_nRow["comp_sn"].ToString()) + @"'";
                sSql += @" , SpecifiedOrganization = '" + EscapeSql(_nRow["sub_comp_sn"].ToString()) + @"'";
                sSql += @" , zipCode = '" + EscapeSql(_nRow["zipcode"].ToString()) + @"'";

                sAddr = _nRow["addr_m"].ToString();
                if (_nRow["addr_d"].ToString() != "")
                {
                    sAddr = sAddr + " " + _nRow["addr_d"].ToString();
                }
                sSql += @" , address = '" + EscapeSql(sAddr) + @"'";

                sSql += @" , phone = '" + EscapeSql(_nRow["hpno"].ToString()) + @"'";
                sSql += @" , fax = '" + EscapeSql(_nRow["faxno"].ToString()) + @"'";
                sSql += @" , email = '" + EscapeSql(_nRow["email"].ToString()) + @"'";
                sSql += @" , salesDiscountRate = " + double.Parse(_nRow["sale_dcrate"].ToString()).ToString();
                sSql += @" , multiPriceGroupId = " + int.Parse(_nRow["sale_price_no"].ToString()).ToString();
                sSql += @" , usesmartphone = " + GMod.ConvertToInt(_nRow["usesmartphone"].ToString()).ToString();
                // The target row is chosen by the id in _nShopRow, normally the row
                // UpdateCustSyncRow found by mjCode, so _nShopRow must carry an id column.
                sSql += @" WHERE";
                sSql += @" a.id = " + _nShopRow["id"].ToString();

                // Zero affected rows counts as failure, so an id that no longer exists on the
                // target side returns false.
                if (GVar.Db_Brinelix.ExecuteNonQuerySilent(sSql) <= 0)
                {
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Mysql User Table 수정/입력 Row 처리
        /// </summary>
        /// <param name="_nRow"></param>
        /// <returns></returns>
        public static bool UpdateCustSyncRow(DataRow _nRow)
        {
            // Looks up the target User row by mjCode and only updates it. When there is no match,
            // or the lookup query returns null, it returns false without inserting; insertion is
            // left to InsertCustSync.
            bool bFlag = false;
            string sSql = string.Empty;
            DataTable dt = null;

            sSql = @"SELECT a.id, a.mjCode";
            sSql += @" FROM `User` AS a";
            sSql += @" WHERE";
            // With the null-conditional, a null cell value reaches EscapeSql as null, which passes
            // it through, and string concatenation turns it into an empty literal.
            sSql += @" a.mjCode = '" + EscapeSql(_nRow["code"]?.ToString()) + @"'";
            dt = GVar.Db_Brinelix.GetDataTable(sSql, true, false);
            if (dt == null)
            {
                return bFlag;
            }
            if (dt.Rows.Count == 0)
            {
                return bFlag;
            }
            // Only the first matching row is updated, even if several User rows share the same
            // mjCode.
            if (UpdateCustSync(_nRow, dt.Rows[0]))
            {
                bFlag = true;
            }
            else
            {
                bFlag = false;
            }
            return bFlag;
        }

        /// <summary>
        /// 승인처리
        /// </summary>
        /// <param name="_iShopKey"></param>
        /// <param name="_sMainKey"></param>
        public static void UpdateApproval(int _iShopKey, string _sMainKey)
        {
            // Links the shop-side row, identified by its numeric id, to the main-side key and sets
            // it ACTIVE. Exceptions are swallowed and the affected count is ignored, so the caller
            // gets no signal in either case.
            try
            {
                string sSql = string.Empty;

                sSql = @"UPDATE `User` AS a SET";
                sSql += @" mjCode = '" + EscapeSql(_sMainKey) + @"'";
                sSql += @" , `status` = 'ACTIVE'";
                sSql += @" WHERE";
                sSql += @" a.id = " + _iShopKey.ToString();
                GVar.Db_Brinelix.ExecuteNonQuerySilent(sSql);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// 거래처 등록 취소
        /// </summary>
        /// <param name="_sCcode"></param>
        public static void DelCustSync(string _sCcode)
        {
            try
            {
                string sSql = string.Empty;

                // Unregistering keeps the User row and only sets its mjCode to null. Every row
                // carrying that code is affected, and later lookups by the code no longer find
                // them.
                sSql = @"UPDATE `User` AS a SET";
                sSql += @" mjCode = null";
                sSql += @" WHERE";
                sSql += @" a.mjCode = '" + EscapeSql(_sCcode) + @"'";
                GVar.Db_Brinelix.ExecuteNonQuerySilent(sSql);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Mysql Product Table 입력처리
        /// </summary>
        /// <param name="_nRow"></param>
        /// <param name="_bRealQtyYn"></param>
        /// <returns></returns>
        public static bool InsertProdSync(DataRow _nRow, bool _bRealQtyYn = false, bool _bMutilYn = false)
        {
            try
            {
                // Stock comes from StockCurrentTable.GetBrinelixProdQty when _bRealQtyYn is set.
                // Otherwise it comes from the row's jqty column, which must then be present and
                // numeric or the insert fails through the catch.
                string sSql = string.Empty;
                double dQty;
                if (_bRealQtyYn)
                {
                    // The product code must parse as an int here, because the stock lookup is
                    // keyed by the numeric code, while mjCode below stores the same code as text.
                    dQty = StockCurrentTable.GetBrinelixProdQty(int.Parse(_nRow["code"].ToString()));
                }
                else
                {
                    dQty = double.Parse(_nRow["jqty"].ToString());
                }

                // Eight columns, matched in order by the values below; the last one, isShown, is
                // the inverse of eord_hidden.
                sSql = @"INSERT INTO `Product` (mjCode, stock, price,";
                sSql += @" name, franchise, mainCategory, subCategory, isShown) VALUES (";

                sSql += @"'" + EscapeSql(_nRow["code"].ToString()) + @"'";
                sSql += @" ," + dQty.ToString();
                sSql += @" ," + double.Parse(_nRow["saleprice"].ToString()).ToString();
                sSql += @" ,'" + EscapeSql(_nRow["name"].ToString()) + @"'";
                // franchise is appended exactly as the cell prints, without quotes, so the cell
                // must already hold a literal the target column accepts as written.
                sSql += @" ," + _nRow["franchise"]?.ToString();
                sSql += @" ,'" + EscapeSql(_nRow["mainCategory"].ToString()) + @"'";
                sSql += @" ,'" + EscapeSql(_nRow["subCategory"].ToString()) + @"'";
                // eord_hidden is compared with the text True, which is how a boolean cell prints.
                // True gives isShown 0; anything else, including an empty cell, gives 1.
                if (_nRow["eord_hidden"].ToString() == "True")
                {
                    sSql += @" , 0";
                }
                else
                {
                    sSql += @" , 1";
                }
                sSql += @")";

                if (GVar.Db_Brinelix.ExecuteNonQuerySilent(sSql) <= 0)
                {
                    return false;
                }
                // Only after the row exists are its tier prices recomputed for ocode 1 across all
                // seq values, and then the images column rewritten. Neither outcome affects the
                // value returned.
                UpdateMutilPrice_Mst(int.Parse(_nRow["code"].ToString()), 1, -1, false);
                UploadImageMast(_nRow, _bMutilYn);

                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Mysql Product Table 수정처리
        /// </summary>
        /// <param name="_nRow"></param>
        /// <param name="_nShopRow"></param>
        /// <param name="_bRealQtyYn"></param>
        /// <returns></returns>
        public static bool UpdateProdSync(DataRow _nRow, DataRow _nShopRow, bool _bRealQtyYn = false, bool _bMutilYn = false)
        {
            try
            {
                string sSql = string.Empty;
                double dQty;
                if (_bRealQtyYn)
                {
                    // Same stock rule as InsertProdSync; UpdateProdSyncRow always passes true
                    // here, so rows arriving through it need no jqty column.
                    dQty = StockCurrentTable.GetBrinelixProdQty(int.Parse(_nRow["code"].ToString()));
                }
                else
                {
                    dQty = double.Parse(_nRow["jqty"].ToString());
                }

                sSql = @"UPDATE `Product` AS a SET";
                sSql += @" name = '" + EscapeSql(_nRow["name"].ToString()) + @"'";
                sSql += @" , stock = " + dQty.ToString();
                sSql += @" , price = " + double.Parse(_nRow["saleprice"].ToString()).ToString();
                // franchise and eord_hidden are optional in the source row. DoesFieldExist leaves
                // those assignments out, so callers passing narrower tables still update the other
                // columns.
                if (DoesFieldExist(_nRow, "franchise"))
                {
                    sSql += @" , franchise = " + _nRow["franchise"]?.ToString();
                }
                sSql += @" , mainCategory = '" + EscapeSql(_nRow["mainCategory"].ToString()) + @"'";
                sSql += @" , subCategory = '" + EscapeSql(_nRow["subCategory"].ToString()) + @"'";
                if (DoesFieldExist(_nRow, "eord_hidden"))
                {
                    if (_nRow["eord_hidden"].ToString() == "True")
                    {
                        sSql += @" , isShown = 0";
                    }
                    else
                    {
                        sSql += @" , isShown = 1";
                    }
                }
                sSql += @" WHERE";
                // The id from _nShopRow selects the row. When zero rows are affected, the later
                // price and image steps are skipped and false is returned.
                sSql += @" a.id = " + _nShopRow["id"].ToString();
                if (GVar.Db_Brinelix.ExecuteNonQuerySilent(sSql) <= 0)
                {
                    return false;
                }
                // These are the same follow-up steps as after an insert. UploadImageMast matches
                // by mjCode, so the images column is rewritten for every row sharing the code, not
                // only the id updated above.
                UpdateMutilPrice_Mst(int.Parse(_nRow["code"].ToString()), 1, -1, false);
                UploadImageMast(_nRow, _bMutilYn);

                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// _nRow에 fieldName 포함 되었는지
        /// </summary>
        /// <param name="dataRow"></param>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        private static bool DoesFieldExist(DataRow dataRow, string fieldName)
        {
            // Checks the row's table schema, not the cell value, so a column that is present but
            // holds DBNull still counts as existing.
            return dataRow.Table.Columns.Contains(fieldName);
        }

        /// <summary>
        /// Mysql Product Table 수정/등록 Row 처리
        /// </summary>
        /// <param name="_nRow"></param>
        /// <returns></returns>
        public static bool UpdateProdSyncRow(DataRow _nRow)
        {
            // Works like UpdateCustSyncRow but for products. It always asks UpdateProdSync for
            // live stock, and it returns false when the code has no Product row on the target
            // side.
            bool bFlag = false;
            string sSql = string.Empty;
            DataTable dt = null;

            sSql = @"SELECT a.id, a.mjCode";
            sSql += @" FROM `Product` AS a";
            sSql += @" WHERE";
            sSql += @" a.mjCode = '" + EscapeSql(_nRow["code"]?.ToString()) + @"'";
            dt = GVar.Db_Brinelix.GetDataTable(sSql, true, false);
            if (dt == null)
            {
                return bFlag;
            }
            if (dt.Rows.Count == 0)
            {
                return bFlag;
            }
            if (UpdateProdSync(_nRow, dt.Rows[0], true))
            {
                bFlag = true;
            }
            else
            {
                bFlag = false;
            }
            return bFlag;
        }

        /// <summary>
        /// 가격 변경시 처리
        /// </summary>
        /// <param name="_iPcode"></param>
        public static void UpdateProdPriceSync(int _iPcode)
        {
            string sSql = string.Empty;
            DataTable dt = null;

            // Reads the product together with its ocode 1 detail price and hands that single row
            // to UpdateProdSyncRow, which finds the target by code. A missing product or missing
            // ocode 1 detail row ends silently.
            sSql = @"SELECT m.code, m.name, m.franchise, d.saleprice, m.eord_hidden FROM product_m AS m";
            sSql += @" INNER JOIN product_d AS d ON m.code = d.pcode AND d.ocode = 1";
            sSql += @" WHERE";
            sSql += @" m.code = " + _iPcode.ToString();
            dt = GVar.Db.GetDataTable(sSql, true, true);
            if (dt == null)
            {
                return;
            }
            if (dt.Rows.Count == 0)
            {
                return;
            }
            UpdateProdSyncRow(dt.Rows[0]);
        }

        /// <summary>
        /// 재고 변경
        /// </summary>
        /// <param name="_iPcode"></param>
        public static void UpdateProdQty(int _iPcode)
        {
            string sSql = string.Empty;
            DataTable dataTable = null;
            double dQty = 0;

            sSql = @"SELECT a.id, a.mjCode";
            sSql += @" FROM `Product` AS a";
            sSql += @" WHERE";
            // The int code is formatted as text to match mjCode; only stock is rewritten, and only
            // on the first matching row.
            sSql += @" a.mjCode = '" + _iPcode.ToString() + @"'";
            dataTable = GVar.Db_Brinelix.GetDataTable(sSql, true, false);
            if (dataTable == null)
            {
                return;
            }
            if (dataTable.Rows.Count == 0)
            {
                return;
            }

            // Stock is fetched only after confirming the product exists on the target side, so no
            // quantity lookup runs for codes that were never synced.
            dQty = StockCurrentTable.GetBrinelixProdQty(_iPcode);

            sSql = @"UPDATE `Product` AS a SET";
            sSql += @" stock = " + dQty.ToString();
            sSql += @" WHERE";
            sSql += @" a.id = " + dataTable.Rows[0]["id"].ToString();
            GVar.Db_Brinelix.ExecuteNonQuerySilent(sSql);
        }
        /// <summary>
        /// Recomputes tier prices for every product present on the target side, using ocode 1 and
        /// all seq values. Each mjCode must parse as an int, and the per-product results are
        /// discarded.
        /// </summary>
        public static void TotalUpdateMutilPrice()
        {
            string sSql = string.Empty;
            DataTable dataTable = null;
            sSql = @"SELECT a.mjCode FROM `Product` AS a";

            dataTable = GVar.Db_Brinelix.GetDataTable(sSql, true, true);
            foreach (DataRow row in dataTable.Rows)
            {
                UpdateMutilPrice_Mst(int.Parse(row["mjCode"].ToString()), 1);
            }
        }
        /// <summary>
        /// 다중 단가 Mst 업데이트/등록
        /// </summary>
        /// <param name="_iPcode"></param>
        /// <param name="_iOcode"></param>
        /// <returns></returns>
        public static bool UpdateMutilPrice_Mst(int _iPcode, int _iOcode, int _iseq = -1, bool _bCheckShopProd = false)
        {
            bool bFlag = false;
            string sSql = string.Empty;
            DataTable dt = null;

            // With _bCheckShopProd set, a product absent from the target Product table counts as
            // success and nothing is written, so callers can run this for any code.
            if (_bCheckShopProd)
            {
                sSql = @"SELECT COUNT(*) as cnt FROM `Product` AS a WHERE a.mjCode = '" + _iPcode.ToString() + @"'";
                if (int.Parse(GVar.Db_Brinelix.ExecuteScalar(sSql, true)) == 0)
                {
                    return true;
                }
            }

            // Joins each tier with the product's detail prices for the same ocode, so
            // UpdateMutilPrice_Det can build from buy, sale or base price. Only biztype 1 tiers
            // are read, ordered by seq.
            sSql = @"SELECT a.pcode, a.seq, a.price, a.price_type, b.buyprice, b.saleprice, b.baseprice";
            sSql += @" FROM multi_price AS a";
            sSql += @" INNER JOIN product_d AS b ON a.pcode = b.pcode AND b.ocode = " + _iOcode.ToString();
            sSql += @" WHERE";
            sSql += @" a.biztype = 1";
            sSql += @" AND a.ocode = " + _iOcode.ToString();
            sSql += @" AND a.pcode = " + _iPcode.ToString();
            // An _iseq of -1 means all tiers; any other value limits the work to that one seq.
            if (_iseq != -1)
            {
                sSql += @" AND a.seq = " + _iseq.ToString();
            }
            sSql += @" ORDER BY a.seq";
            dt = GVar.Db.GetDataTable(sSql, true, true);
            // A failed query returns false, while a product with no tiers returns true because
            // there is nothing to sync.
            if (dt == null)
            {
                return false;
            }
            if (dt.Rows.Count == 0)
            {
                return true;
            }
            // bFlag is overwritten on each pass, so the result reflects only the last tier
            // processed, and earlier failures do not stop the loop.
            foreach (DataRow dr in dt.Rows)
            {
                bFlag = UpdateMutilPrice_Det(dr);
            }
            return bFlag;
        }

        /// <summary>
        /// 다중 단가 Det 업데이트/등록
        /// </summary>
        /// <param name="_nRow"></param>
        /// <returns></returns>
        private static bool UpdateMutilPrice_Det(DataRow _nRow)
        {
            string sSql = string.Empty;
            string sKey = string.Empty;

            bool bInsert = false;
            double dPrice = 0;
            double dBasePrice = 0;
            double dMutilPrice = 0;
            int iMutilBase = 1;

            // Looks for an existing MultiPrice row for this product and tier, where groupId
            // carries seq. An empty scalar means none exists, so an insert follows instead of an
            // update.
            sSql = @"SELECT a.id FROM MultiPrice AS a";
            sSql += @" WHERE";
            sSql += @" a.productMjCode = '" + _nRow["pcode"].ToString() + @"'";
            sSql += @" AND a.groupId = " + _nRow["seq"].ToString();
            sKey = GVar.Db_Brinelix.ExecuteScalar(sSql, true);
            if (sKey == "")
            {
                bInsert = true;
            }

            dMutilPrice = double.Parse(_nRow["price"].ToString());
            int iType = int.Parse(_nRow["price_type"].ToString());

            // The configured base chooses which detail price the tiers build on: 0 is buyprice, 1
            // is saleprice and 2 is baseprice. Any other value leaves the base at 0.
            iMutilBase = int.Parse(GVar.ConfigDB.GetValue("다중단가계산기준Sale", "0"));
            switch (iMutilBase)
            {
                case 0:
                    dBasePrice = double.Parse(_nRow["buyprice"].ToString());
                    break;
                case 1:
                    dBasePrice = double.Parse(_nRow["saleprice"].ToString());
                    break;
                case 2:
                    dBasePrice = double.Parse(_nRow["baseprice"].ToString());
                    break;
            }

            /* 다중 단가 이익율 & 마진율 계산 */
            if (iType == 0)
            {
                // price_type decides how the tier value is applied. Type 0 uses it as the final
                // price. Type 1 adds it to the base, so a base of 1000 and 200 give 1200. Type 2
                // treats it as a percent of the base, so 1000 and 85 give 850, rounded half away
                // from zero to OptPriceDecNum decimals. Any other type leaves the price at 0.
                dPrice = dMutilPrice;
            }
            else if (iType == 1)
            {
                dPrice = dBasePrice + dMutilPrice;
            }
            else if (iType == 2)
            {
                dPrice = Math.Round(dBasePrice * (dMutilPrice / 100), GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero);
            }

            /* 다중 단가 원단위 처리 */
            int iMee;

            // Rounding mode and digit count come from config, each falling back to 0 when the
            // value is missing or not an integer; mode 0 turns unit rounding off.
            int intOneSeqType = 0;
            int intOneLen = 0;
            if (int.TryParse(GVar.ConfigDB.GetValue("원단위처리", "0"), out iMee))
            {
                intOneSeqType = iMee;
            }
            if (int.TryParse(GVar.ConfigDB.GetValue("원단위자리수", "0"), out iMee))
            {
                intOneLen = iMee;
            }

            // Unit rounding is skipped for fixed prices (type 0), so only prices derived from a
            // base are snapped to the step.
            if (iType != 0 && intOneSeqType != 0)
            {
                // The step is ten to the power of the digit count plus one, ignoring the count's
                // sign: a count of 1 gives 100 and a count of 0 gives 10. For 12345 with a step of
                // 100, mode 1 yields 12300, mode 2 yields 12400 and mode 3 yields 12300.
                double dMul = Math.Pow(10, Math.Abs(intOneLen) + 1);
                switch (intOneSeqType)
                {
                    case 1:
                        //사사오입 ROUND
                        dPrice = Math.Round(dPrice / dMul, MidpointRounding.AwayFromZero) * dMul;
                        break;
                    case 2:
                        //올림처리
                        dPrice = Math.Ceiling(dPrice / dMul) * dMul;
                        break;
                    case 3:
                        //내림처리
                        dPrice = Math.Floor(dPrice / dMul) * dMul;
                        break;
                    default:
                        break;
                }
            }

            // An insert writes the product code into both productMjCode and mjCode and stores seq
            // as groupId. An update changes only the price, on the id found earlier.
            if (bInsert)
            {
                sSql = @"INSERT INTO MultiPrice (productMjCode, mjCode, groupId,";
                sSql += @" price) VALUES (";
                sSql += @"'" + _nRow["pcode"].ToString() + @"'";
                sSql += @" ,'" + _nRow["pcode"].ToString() + @"'";
                sSql += @" ," + int.Parse(_nRow["seq"].ToString()).ToString();
                sSql += @" ," + dPrice.ToString();
                sSql += @")";

                // Unlike the customer and product writes, zero affected rows is accepted here;
                // only a negative result reports failure.
                if (GVar.Db_Brinelix.ExecuteNonQuerySilent(sSql) < 0)
                {
                    return false;
                }
            }
            else
            {
                sSql = @"UPDATE MultiPrice AS a SET";
                sSql += @" a.price = " + dPrice.ToString();
                sSql += @" WHERE";
                sSql += @" a.id = " + sKey;
                if (GVar.Db_Brinelix.ExecuteNonQuerySilent(sSql) < 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns null when the Misc query fails, an empty two-column table when no CATEGORY row
        /// exists, and otherwise one row per main category.
        /// </summary>
        public static DataTable GetBrinelixMiscTable()
        {
            string sSql = string.Empty;
            DataTable dt = null;
            DataTable dtResult = null;

            sSql = @"SELECT";
            // The JSON paths gather every category's name into one array and every subCategories
            // list into an array of arrays, so index i in both refers to the same category.
            sSql += @" JSON_UNQUOTE(JSON_EXTRACT(a.`value`, '$.mainCategory[*].name')) AS main_category_name,";
            sSql += @" JSON_UNQUOTE(JSON_EXTRACT(a.`value`, '$.mainCategory[*].subCategories')) AS sub_categories";
            sSql += @" FROM `Misc` AS a WHERE a.`key` = 'CATEGORY'";

            dtResult = GVar.Db_Brinelix.GetDataTable(sSql, true, true);
            if (dtResult != null)
            {
                if (dtResult.Rows.Count > 0)
                {
                    DataTable dtNew = new DataTable();

                    dtNew.Columns.Add("main_category_name");
                    dtNew.Columns.Add("sub_categories");

                    foreach (DataRow row in dtResult.Rows)
                    {
                        // For example, names ["Tops","Shoes"] with lists
                        // [["Shirt","Knit"],["Boots"]] give a row Tops with 'Shirt, Knit' and a
                        // row Shoes with 'Boots'. The combo filler and UpdateBrinelixMiscTable
                        // split on that comma separator again.
                        string[] mainCategoryNames = JsonConvert.DeserializeObject<string[]>(row["main_category_name"].ToString());
                        string[][] subCategories = JsonConvert.DeserializeObject<string[][]>(row["sub_categories"].ToString());

                        if (mainCategoryNames != null && mainCategoryNames.Length > 0)
                        {
                            for (int i = 0; i < mainCategoryNames.Length; i++)
                            {

                                DataRow newRow = dtNew.NewRow();
                                newRow["main_category_name"] = mainCategoryNames[i];
                                newRow["sub_categories"] = string.Join(", ", subCategories[i]);
                                dtNew.Rows.Add(newRow);
                            }
                        }
                    }
                    dt = dtNew.Copy();
                }
                else if (dtResult.Rows.Count == 0)
                {
                    DataTable dtNew = new DataTable();
                    
                    dtNew.Columns.Add("main_category_name");
                    dtNew.Columns.Add("sub_categories");

                    dt = dtNew.Copy();
                }
            }
            return dt;
        }

        public static int UpdateBrinelixMiscTable(DataTable _dtTable)
        {
            // A null or empty table skips the JSON building and leaves result empty, so the
            // CATEGORY value is then overwritten with an empty string.
            bool bFlag = true;
            string sSql = string.Empty;
            string result = "";
            if (_dtTable == null)
            {
                bFlag = false;
            }
            else if (_dtTable.Rows.Count == 0)
            {
                bFlag = false;
            }

            if (bFlag)
            {
                StringBuilder json = new StringBuilder();
                json.Append("{\"mainCategory\":[");
                foreach (DataRow row in _dtTable.Rows)
                {
                    string mainCategoryName = row["main_category_name"].ToString();
                    // Sub-categories are split on commas with empty pieces dropped, then trimmed
                    // in SerializeStrings, so 'Shirt, Knit,' becomes Shirt and Knit.
                    string[] subCategories = row["sub_categories"].ToString().Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                    // Each category becomes an object with an escaped name and a quoted array, for
                    // example {"name":"Tops","subCategories":["Shirt","Knit"]}. A comma follows
                    // each object, and the check below removes the last one.
                    string categoryJson = $"{{\"name\":\"{EscapeString(mainCategoryName)}\",\"subCategories\":[{string.Join(",",SerializeStrings(subCategories))}]}}";
                    json.Append(categoryJson);

                    json.Append(",");
                }
                // A length above the prefix length means at least one object was appended, so the
                // final character is a trailing comma that must go before the closing brackets.
                if (json.Length > "{\"mainCategory\":[".Length)
                {
                    // 마지막 쉼표 제거
                    json.Length -= 1;
                }

                json.Append("]}");

                result = json.ToString();
            }

            sSql = @"UPDATE `Misc` SET `value` = '" + EscapeSql(result) + "' WHERE `key` = 'CATEGORY'";
            // Returns the affected row count. The statement only updates, so a missing CATEGORY
            // row is not created.
            return GVar.Db_Brinelix.ExecuteNonQuery(sSql);
        }

        /// <summary>
        /// Trims, escapes and wraps each entry in double quotes in place, so the caller's array is
        /// modified and returned as the same instance.
        /// </summary>
        private static string[] SerializeStrings(string[] strings)
        {
            for (int i = 0; i < strings.Length; i++)
            {
                strings[i] = $"\"{EscapeString(strings[i].Trim())}\"";
            }
            return strings;
        }

        /// <summary>
        /// Escapes double quotes, carriage return, line feed and tab so the text can sit inside a
        /// JSON string literal built by hand.
        /// </summary>
        private static string EscapeString(string str)
        {
            return str.Replace("\"", "\\\"").Replace("\r", "\\r").Replace("\n", "\\n").Replace("\t", "\\t");
        }

        /// <summary>
        /// Null passes through unchanged. Backslashes are doubled, then single quotes are doubled,
        /// so it's a\b becomes it''s a\\b inside a quoted SQL literal.
        /// </summary>
        private static string EscapeSql(string str)
        {
            if (str == null)
            {
                return str;
            }
            return str.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// The combo is always cleared and always gets one leading placeholder: empty in input
        /// style, a catch-all label otherwise. One item per main category name follows when any
        /// categories exist.
        /// </summary>
        public static void GetFillComboBoxDataBrinelixMst(ComboBox _cmb, bool bInputStyleYn = true)
        {
            bool bFlag = true;
            DataTable dt = null;

            dt = GetBrinelixMiscTable();
            if (dt == null)
            {
                bFlag = false;
            }
            if (bFlag && dt.Rows.Count == 0)
            {
                bFlag = false;
            }
            _cmb.Items.Clear();
            if (bFlag)
            {
                if (bInputStyleYn)
                    _cmb.Items.Add("");
                else
                    _cmb.Items.Add("[전체]");

                foreach (DataRow dr in dt.Rows)
                {
                    _cmb.Items.Add(dr["main_category_name"].ToString());
                }
            }
            else
            {
                if (bInputStyleYn)
                    _cmb.Items.Add("");
                else
                    _cmb.Items.Add("[전체]");
            }
        }

        /// <summary>
        /// Fills the sub-category combo for the named main category. An empty name or no categories
        /// leave only the placeholder, and so does a name with no match.
        /// </summary>
        public static void GetFillComboBoxDataBrinelixDet(ComboBox _cmb, string _sMstName, bool bInputStyleYn = true)
        {
            bool bFlag = true;
            DataTable dt = null;

            dt = GetBrinelixMiscTable();
            if (dt == null)
            {
                bFlag = false;
            }
            if (bFlag && dt.Rows.Count == 0)
            {
                bFlag = false;
            }

            if (_sMstName == "")
            {
                bFlag = false;
            }

            _cmb.Items.Clear();
            if (bFlag)
            {
                if (bInputStyleYn)
                    _cmb.Items.Add("");
                else
                    _cmb.Items.Add("[전체]");

                // Single quotes in the name are doubled for DataTable.Select filter syntax, and
                // only the first matching row is used.
                DataRow[] existingRow = dt.Select(" main_category_name = '" + _sMstName?.Replace("'", "''") + "'");
                if (existingRow.Length > 0)
                {
                    string strSubCategory = existingRow[0]["sub_categories"].ToString();
                    if (strSubCategory != "")
                    {
                        // Splits the comma-joined list built by GetBrinelixMiscTable back into
                        // items and trims the space that followed each comma.
                        string[] strArrayBek = strSubCategory.Split(',');
                        for (int i = 0; i < strArrayBek.Length; i++)
                        {
                            _cmb.Items.Add(strArrayBek[i].Trim());
                        }
                    }
                }
            }
            else
            {
                if (bInputStyleYn)
                    _cmb.Items.Add("");
                else
                    _cmb.Items.Add("[전체]");
            }
        }

        #region Upload Images

        /// <summary>
        /// 이미지 업로드 처리
        /// </summary>
        /// <param name="_dtRow"></param>
        private static void UploadImageMast(DataRow _dtRow, bool _bMutilSaveYn = false)
        {
            bool bSave = false;
            bool bChange = false;

            string sStr = string.Empty;
            string sData;
            string[] strarray = new string[6];

            string data = string.Empty;
            string sSql = string.Empty;




            // In multi-save mode UploadImageDet always runs. Otherwise it runs only when the row
            // has change-flag columns and at least one of pic1_change to pic6_change equals 1;
            // once bSave is set, the later flags are not checked.
            if (_bMutilSaveYn)
            {
                UploadImageDet(_dtRow, _bMutilSaveYn);
            }
            else if (_dtRow.Table.Columns.Contains("pic1_change"))
            {
                if (!bSave)
                {
                    if (int.Parse(_dtRow["pic1_change"].ToString()) == 1)
                    {
                        bSave = true;
                    }
                }
                if (!bSave)
                {
                    if (int.Parse(_dtRow["pic2_change"].ToString()) == 1)
                    {
                        bSave = true;
                    }
                }
                if (!bSave)
                {
                    if (int.Parse(_dtRow["pic3_change"].ToString()) == 1)
                    {
                        bSave = true;
                    }
                }
                if (!bSave)
                {
                    if (int.Parse(_dtRow["pic4_change"].ToString()) == 1)
                    {
                        bSave = true;
                    }
                }
                if (!bSave)
                {
                    if (int.Parse(_dtRow["pic5_change"].ToString()) == 1)
                    {
                        bSave = true;
                    }
                }
                if (!bSave)
                {
                    if (int.Parse(_dtRow["pic6_change"].ToString()) == 1)
                    {
                        bSave = true;
                    }
                }

                if (bSave)
                {
                    UploadImageDet(_dtRow, _bMutilSaveYn);
                }
            }
            // Whether or not anything was uploaded, the images column is rebuilt from the six pic
            // columns, keeping only the text after the last slash. So '.../img/a.jpg' gives
            // 'a.jpg', and a value with no slash is kept whole because LastIndexOf returns -1.
            sStr = string.Empty;
            sData = _dtRow["pic1"].ToString();
            if (sData == "")
            {
                sStr = "";
            }
            else
            {
                sStr = sData.Substring(sData.LastIndexOf('/') + 1, sData.Length - sData.LastIndexOf('/') - 1);
                bChange = true;
            }
            strarray[0] = sStr;

            sStr = string.Empty;
            sData = _dtRow["pic2"].ToString();
            if (sData == "")
            {
                sStr = "";
            }
            else
            {
                sStr = sData.Substring(sData.LastIndexOf('/') + 1, sData.Length - sData.LastIndexOf('/') - 1);
                bChange = true;
            }
            strarray[1] = sStr;

            sStr = string.Empty;
            sData = _dtRow["pic3"].ToString();
            if (sData == "")
            {
                sStr = "";
            }
            else
            {
                sStr = sData.Substring(sData.LastIndexOf('/') + 1, sData.Length - sData.LastIndexOf('/') - 1);
                bChange = true;
            }
            strarray[2] = sStr;

            sStr = string.Empty;
            sData = _dtRow["pic4"].ToString();
            if (sData == "")
            {
                sStr = "";
            }
            else
            {
                sStr = sData.Substring(sData.LastIndexOf('/') + 1, sData.Length - sData.LastIndexOf('/') - 1);
                bChange = true;
            }
            strarray[3] = sStr;

            sStr = string.Empty;
            sData = _dtRow["pic5"].ToString();
            if (sData == "")
            {
                sStr = "";
            }
            else
            {
                sStr = sData.Substring(sData.LastIndexOf('/') + 1, sData.Length - sData.LastIndexOf('/') - 1);
                bChange = true;
            }
            strarray[4] = sStr;

            sStr = string.Empty;
            sData = _dtRow["pic6"].ToString();
            if (sData == "")
            {
                sStr = "";
            }
            else
            {
                sStr = sData.Substring(sData.LastIndexOf('/') + 1, sData.Length - sData.LastIndexOf('/') - 1);
                bChange = true;
            }
            strarray[5] = sStr;

            // If any slot is non-empty, the six names are stored as a JSON array with empty
            // strings in unused slots, for example ["a.jpg","","","","",""]. If all six are empty,
            // the text null is stored instead.
            if (bChange)
            {
                data = JsonConvert.SerializeObject(strarray);
            }
            else
            {
                data = "null";
            }
            // Matched by mjCode rather than id, so this runs even when the caller never looked up
            // the target id.
            sSql = @"UPDATE `Product` SET `images` = '" + EscapeSql(data) + "' WHERE `mjCode` = '" + EscapeSql(_dtRow["code"].ToString()) + "'";
            GVar.Db_Brinelix.ExecuteNonQuery(sSql);
        }
        /// <summary>
        /// 이미지 업로드 처리
        /// </summary>
        /// <param name="_dtRow"></param>
        private static void UploadImageDet(DataRow _dtRow, bool _bMutilSaveYn = false)
        {
            // Single-product mode creates a WaitDialog over the main window and works in two
            // passes. First it deletes the old backup files of changed slots, then it uploads the
            // new local files; the dialog is closed before returning.
            if (!_bMutilSaveYn)
            {
                WaitDialog wd = new WaitDialog(Application.Current.MainWindow, Resources.Str03710);

                //파일 삭제 Flag 설정
                if (int.Parse(_dtRow["pic1_change"].ToString()) == 1)
                {
                    fileDeleteYn(1, _dtRow);
                }
                if (int.Parse(_dtRow["pic2_change"].ToString()) == 1)
                {
                    fileDeleteYn(2, _dtRow);
                }
                if (int.Parse(_dtRow["pic3_change"].ToString()) == 1)
                {
                    fileDeleteYn(3, _dtRow);
                }
                if (int.Parse(_dtRow["pic4_change"].ToString()) == 1)
                {
                    fileDeleteYn(4, _dtRow);
                }
                if (int.Parse(_dtRow["pic5_change"].ToString()) == 1)
                {
                    fileDeleteYn(5, _dtRow);
                }
                if (int.Parse(_dtRow["pic6_change"].ToString()) == 1)
                {
                    fileDeleteYn(6, _dtRow);
                }

                // A slot is uploaded only if it changed, holds a value, and
                // ProductTable.GetImageUri resolves it to a local file that exists. When the new
                // value equals the backup, the first pass did not delete it, so the old copy is
                // deleted here before the upload replaces it.
                if (int.Parse(_dtRow["pic1_change"].ToString()) == 1)
                {
                    if (_dtRow["pic1"].ToString() != "")
                    {
                        var fileUri = new Uri(ProductTable.GetImageUri(_dtRow["pic1"].ToString()));
                        if (File.Exists(fileUri.LocalPath))
                        {
                            if (_dtRow["pic1"].ToString() == _dtRow["pic1_back"].ToString())
                            {
                                FileDelete(_dtRow["pic1_back"].ToString(), _dtRow["code"].ToString(), 1);
                            }
                            ModS3FileManager.Upload(fileUri.LocalPath.ToString(), _dtRow["code"].ToString(), 1);
                        }
                    }
                }
                if (int.Parse(_dtRow["pic2_change"].ToString()) == 1)
                {
                    if (_dtRow["pic2"].ToString() != "")
                    {
                        var fileUri = new Uri(ProductTable.GetImageUri(_dtRow["pic2"].ToString()));
                        if (File.Exists(fileUri.LocalPath))
                        {
                            if (_dtRow["pic2"].ToString() == _dtRow["pic2_back"].ToString())
                            {
                                FileDelete(_dtRow["pic2_back"].ToString(), _dtRow["code"].ToString(), 2);
                            }
                            ModS3FileManager.Upload(fileUri.LocalPath.ToString(), _dtRow["code"].ToString(), 2);
                        }
                    }
                }
                if (int.Parse(_dtRow["pic3_change"].ToString()) == 1)
                {
                    if (_dtRow["pic3"].ToString() != "")
                    {
                        var fileUri = new Uri(ProductTable.GetImageUri(_dtRow["pic3"].ToString()));
                        if (File.Exists(fileUri.LocalPath))
                        {
                            if (_dtRow["pic3"].ToString() == _dtRow["pic3_back"].ToString())
                            {
                                FileDelete(_dtRow["pic3_back"].ToString(), _dtRow["code"].ToString(), 3);
                            }
                            ModS3FileManager.Upload(fileUri.LocalPath.ToString(), _dtRow["code"].ToString(), 3);
                        }
                    }
                }
                if (int.Parse(_dtRow["pic4_change"].ToString()) == 1)
                {
                    if (_dtRow["pic4"].ToString() != "")
                    {
                        var fileUri = new Uri(ProductTable.GetImageUri(_dtRow["pic4"].ToString()));
                        if (File.Exists(fileUri.LocalPath))
                        {
                            if (_dtRow["pic4"].ToString() == _dtRow["pic4_back"].ToString())
                            {
                                FileDelete(_dtRow["pic4_back"].ToString(), _dtRow["code"].ToString(), 4);
                            }
                            ModS3FileManager.Upload(fileUri.LocalPath.ToString(), _dtRow["code"].ToString(), 4);
                        }
                    }
                }
                if (int.Parse(_dtRow["pic5_change"].ToString()) == 1)
                {
                    if (_dtRow["pic5"].ToString() != "")
                    {
                        var fileUri = new Uri(ProductTable.GetImageUri(_dtRow["pic5"].ToString()));
                        if (File.Exists(fileUri.LocalPath))
                        {
                            if (_dtRow["pic5"].ToString() == _dtRow["pic5_back"].ToString())
                            {
                                FileDelete(_dtRow["pic5_back"].ToString(), _dtRow["code"].ToString(), 5);
                            }
                            ModS3FileManager.Upload(fileUri.LocalPath.ToString(), _dtRow["code"].ToString(), 5);
                        }
                    }
                }
                if (int.Parse(_dtRow["pic6_change"].ToString()) == 1)
                {
                    if (_dtRow["pic6"].ToString() != "")
                    {
                        var fileUri = new Uri(ProductTable.GetImageUri(_dtRow["pic6"].ToString()));
                        if (File.Exists(fileUri.LocalPath))
                        {
                            if (_dtRow["pic6"].ToString() == _dtRow["pic6_back"].ToString())
                            {
                                FileDelete(_dtRow["pic6_back"].ToString(), _dtRow["code"].ToString(), 6);
                            }
                            ModS3FileManager.Upload(fileUri.LocalPath.ToString(), _dtRow["code"].ToString(), 6);
                        }
                    }
                }
                wd?.Close();
                wd = null;
                return;
            }


            //mut upload
            string sStr = string.Empty;
            // Multi-save mode ignores the change flags and re-uploads every non-empty slot. It
            // tries the GetImageUri path first and the local cache path second; the remote file is
            // deleted before each upload, and slots with neither file are skipped.
            string sStrr = string.Empty;
            string localFIlePath = string.Empty;
            if (_dtRow["pic1"].ToString() != "")
            {
                var fileUri = new Uri(ProductTable.GetImageUri(_dtRow["pic1"].ToString()));
                sStrr = _dtRow["pic1"].ToString();
                sStr = sStrr.Substring(sStrr.LastIndexOf('/') + 1, sStrr.Length - sStrr.LastIndexOf('/') - 1);
                // For example, code 1001 and a pic value ending in '/a.jpg' give the cache root,
                // then folder 1001, then file a.jpg.
                localFIlePath = m_sLocalFilePath + @"\" + _dtRow["code"].ToString() + @"\" + sStr;
                if (File.Exists(fileUri.LocalPath))
                {
                    ModS3FileManager.FileDelete(sStr, _dtRow["code"].ToString(), 1);
                    ModS3FileManager.Upload(fileUri.LocalPath.ToString(), _dtRow["code"].ToString(), 1);
                }
                else if (File.Exists(localFIlePath))
                {
                    ModS3FileManager.FileDelete(sStr, _dtRow["code"].ToString(), 1);
                    ModS3FileManager.Upload(localFIlePath, _dtRow["code"].ToString(), 1);
                }
            }
            if (_dtRow["pic2"].ToString() != "")
            {
                var fileUri = new Uri(ProductTable.GetImageUri(_dtRow["pic2"].ToString()));
                sStrr = _dtRow["pic2"].ToString();
                sStr = sStrr.Substring(sStrr.LastIndexOf('/') + 1, sStrr.Length - sStrr.LastIndexOf('/') - 1);
                localFIlePath = m_sLocalFilePath + @"\" + _dtRow["code"].ToString() + @"\" + sStr;
                if (File.Exists(fileUri.LocalPath))
                {
                    ModS3FileManager.FileDelete(sStr, _dtRow["code"].ToString(), 2);
                    ModS3FileManager.Upload(fileUri.LocalPath.ToString(), _dtRow["code"].ToString(), 2);
                }
                else if (File.Exists(localFIlePath))
                {
                    ModS3FileManager.FileDelete(sStr, _dtRow["code"].ToString(), 2);
                    ModS3FileManager.Upload(localFIlePath, _dtRow["code"].ToString(), 2);
                }
            }
            if (_dtRow["pic3"].ToString() != "")
            {
                var fileUri = new Uri(ProductTable.GetImageUri(_dtRow["pic3"].ToString()));
                sStrr = _dtRow["pic3"].ToString();
                sStr = sStrr.Substring(sStrr.LastIndexOf('/') + 1, sStrr.Length - sStrr.LastIndexOf('/') - 1);
                localFIlePath = m_sLocalFilePath + @"\" + _dtRow["code"].ToString() + @"\" + sStr;
                if (File.Exists(fileUri.LocalPath))
                {
                    ModS3FileManager.FileDelete(sStr, _dtRow["code"].ToString(), 3);
                    ModS3FileManager.Upload(fileUri.LocalPath.ToString(), _dtRow["code"].ToString(), 3);
                }
                else if (File.Exists(localFIlePath))
                {
                    ModS3FileManager.FileDelete(sStr, _dtRow["code"].ToString(), 3);
                    ModS3FileManager.Upload(localFIlePath, _dtRow["code"].ToString(), 3);
                }
            }
            if (_dtRow["pic4"].ToString() != "")
            {
                var fileUri = new Uri(ProductTable.GetImageUri(_dtRow["pic4"].ToString()));
                sStrr = _dtRow["pic4"].ToString();
                sStr = sStrr.Substring(sStrr.LastIndexOf('/') + 1, sStrr.Length - sStrr.LastIndexOf('/') - 1);
                localFIlePath = m_sLocalFilePath + @"\" + _dtRow["code"].ToString() + @"\" + sStr;
                if (File.Exists(fileUri.LocalPath))
                {
                    ModS3FileManager.FileDelete(sStr, _dtRow["code"].ToString(), 4);
                    ModS3FileManager.Upload(fileUri.LocalPath.ToString(), _dtRow["code"].ToString(), 4);
                }
                else if (File.Exists(localFIlePath))
                {
                    ModS3FileManager.FileDelete(sStr, _dtRow["code"].ToString(), 4);
                    ModS3FileManager.Upload(localFIlePath, _dtRow["code"].ToString(), 4);
                }
            }
            if (_dtRow["pic5"].ToString() != "")
            {
                var fileUri = new Uri(ProductTable.GetImageUri(_dtRow["pic5"].ToString()));
                sStrr = _dtRow["pic5"].ToString();
                sStr = sStrr.Substring(sStrr.LastIndexOf('/') + 1, sStrr.Length - sStrr.LastIndexOf('/') - 1);
                localFIlePath = m_sLocalFilePath + @"\" + _dtRow["code"].ToString() + @"\" + sStr;
                if (File.Exists(fileUri.LocalPath))
                {
                    ModS3FileManager.FileDelete(sStr, _dtRow["code"].ToString(), 5);
                    ModS3FileManager.Upload(fileUri.LocalPath.ToString(), _dtRow["code"].ToString(), 5);
                }
                else if (File.Exists(localFIlePath))
                {
                    ModS3FileManager.FileDelete(sStr, _dtRow["code"].ToString(), 5);
                    ModS3FileManager.Upload(localFIlePath, _dtRow["code"].ToString(), 5);
                }
            }
            if (_dtRow["pic6"].ToString() != "")
            {
                var fileUri = new Uri(ProductTable.GetImageUri(_dtRow["pic6"].ToString()));
                sStrr = _dtRow["pic6"].ToString();
                sStr = sStrr.Substring(sStrr.LastIndexOf('/') + 1, sStrr.Length - sStrr.LastIndexOf('/') - 1);
                localFIlePath = m_sLocalFilePath + @"\" + _dtRow["code"].ToString() + @"\" + sStr;
                if (File.Exists(fileUri.LocalPath))
                {
                    ModS3FileManager.FileDelete(sStr, _dtRow["code"].ToString(), 6);
                    ModS3FileManager.Upload(fileUri.LocalPath.ToString(), _dtRow["code"].ToString(), 6);
                }
                else if (File.Exists(localFIlePath))
                {
                    ModS3FileManager.FileDelete(sStr, _dtRow["code"].ToString(), 6);
                    ModS3FileManager.Upload(localFIlePath, _dtRow["code"].ToString(), 6);
                }
            }
        }

        /// <summary>
        /// 파일 삭제 Flag
        /// </summary>
        /// <param name="_iType"></param>
        /// <param name="_nRow"></param>
        private static void fileDeleteYn(int _iType, DataRow _nRow)
        {
            string sSql = string.Empty;
            string sSql2 = string.Empty;
            // Maps slot numbers 1 to 6 to their current and backup column names. Any other value
            // leaves both names empty, and indexing the row by an empty column name throws.
            switch (_iType)
            {
                case 1:
                    sSql = "pic1";
                    sSql2 = "pic1_back";
                    break;
                case 2:
                    sSql = "pic2";
                    sSql2 = "pic2_back";
                    break;
                case 3:
                    sSql = "pic3";
                    sSql2 = "pic3_back";
                    break;
                case 4:
                    sSql = "pic4";
                    sSql2 = "pic4_back";
                    break;
                case 5:
                    sSql = "pic5";
                    sSql2 = "pic5_back";
                    break;
                case 6:
                    sSql = "pic6";
                    sSql2 = "pic6_back";
                    break;
            }
            // The backup is deleted only when one exists and differs from the current value,
            // meaning the picture was replaced; an unchanged name is handled in UploadImageDet
            // instead.
            if (_nRow[sSql2].ToString() != "")
            {
                if (_nRow[sSql].ToString() != _nRow[sSql2].ToString())
                {
                    FileDelete(_nRow[sSql2].ToString(), _nRow["code"].ToString(), _iType);
                }
            }
        }

        /// <summary>
        /// 파일 삭제
        /// </summary>
        /// <param name="_data"></param>
        /// <param name="_code"></param>
        /// <param name="_iType"></param>
        private static void FileDelete(string _data, string _code, int _iType)
        {
            // Extracts the file name after the last slash and removes the cached local copy in the
            // product's folder if present. It then asks ModS3FileManager to delete the slot's
            // remote file by name, code and slot.
            string sStr = _data.Substring(_data.LastIndexOf('/') + 1, _data.Length - _data.LastIndexOf('/') - 1);
            string filePath = m_sLocalFilePath + @"\" + _code + @"\" + sStr;
            if (File.Exists(filePath))
            {
                FileInfo oFile = new FileInfo(filePath);
                oFile.Delete();
            }
            ModS3FileManager.FileDelete(sStr, _code, _iType);
        }

        public static bool FileDownload(string[] _data, string _code)
        {
            //데이터가 배열로 들어와서 배열만큼 반복
            int i = 0;
            // The counter i runs one ahead of t, so array position t maps to slot t+1. An empty
            // entry at index 1 skips slot 2, and the next entry still goes to slot 3.
            for (int t = 0; t < _data.Length; t++)
            {
                i ++;
                // Interpolating a null entry yields an empty string, so both null and empty
                // entries are caught by the first comparison and skipped.
                if ($"{_data[t]}" == "" || $"{_data[t]}" == null)
                {
                    continue;
                }
                FileDownload_Det($"{_data[t]}", _code, i);
            }

            // Always returns true; the outcome of each download is not checked.
            return true;
        }
        public static bool FileDownload_Det(string _data, string _code, int _iType)
        {
            // The local target is the cache root, then a folder named by the product code, then
            // the file name after the last slash.
            string sStr = _data.Substring(_data.LastIndexOf('/') + 1, _data.Length - _data.LastIndexOf('/') - 1);
            string filePath = m_sLocalFilePath + @"\" + _code + @"\" + sStr;
            
            // The product folder is created before the download so ModS3FileManager has a
            // directory to write filePath into.
            FileDir.CreateDirectoryIfNotExist(m_sLocalFilePath + @"\" + _code);
            ModS3FileManager.FileDownload(filePath, _code, _iType);

            return true;
        }
        #endregion
        /// <summary>
        /// Root of the local image cache, set under the application's base directory when the class
        /// is first used; each product gets a subfolder named by its code.
        /// </summary>
        static string m_sLocalFilePath = AppDomain.CurrentDomain.BaseDirectory + @"\" + "Amazon";
    }
}
