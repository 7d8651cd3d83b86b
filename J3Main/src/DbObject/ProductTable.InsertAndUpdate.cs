/*
 * Builds and runs the raw SQL that adds a new product's per-office price rows and its opening
 * stock rows, and that drives a product edit and its change-log text. InsertProdductDetTable reads
 * each office code once and inserts one product_d row per office, picking prices from addon and
 * config flags. InsertRowsStockBegin checks the row unless the caller already did, writes
 * stock_begin and then stock_current, and stops at the first failure. UpdateRow runs the master,
 * detail, name/norm relation and bundle-quantity updates in that order and returns false as soon
 * as one fails; only after all four succeed does it fire the optional sync and price recalculation
 * hooks. The two log writers compare each column's current and original values and pass the joined
 * descriptions to InsertProdLog.
 */
using J3Main.BaseClasses;
using J3Main.DbObject;
using MjLib.DB;
using Newtonsoft.Json;
using System;
using System.Data;
using System.Linq;
using System.Text;

namespace J3Main.DbObject
{
    partial class ProductTable : TableBase
    {
        /// <summary>
        /// Inserts one product_d row per distinct office code. The column list and the VALUES list
        /// are built side by side, so each optional column added to the first list needs exactly
        /// one value in the same position of the second. Returns false when there is no office or
        /// when an insert affects no row. On such a failure the loop stops, and rows already
        /// written for earlier offices stay in place.
        /// </summary>
        private bool InsertProdductDetTable(DataRow _dtRow)
        {
            // 무조건 전체 오피스 상품 입력
            DataTable dtProdRs;
            string strQuery = string.Empty;
            bool isValid = false;

            // Grouping by code gives each office once, so a repeated code in offices still yields
            // only one product_d row for that office.
            strQuery = "select code from offices group by code";
            dtProdRs = m_db.GetDataTable(strQuery, true, false);

            // With no office there is nothing to insert, so the caller gets a failure instead of a
            // product with no detail rows.
            if (dtProdRs.Rows.Count == 0)
            {
                return false;
            }

            bool isGoodsBuyPriceInsert = false;
            if (GVar.ConfigDB.AddonAllalor)
            {
                isGoodsBuyPriceInsert = true;
            }

            bool isSubmainProdAllApplyNot = false;
            // True only when the HanForYu addon is off, the all-offices general setting is not
            // "True" and the current-office-only price setting is "True". It makes every office
            // other than the product's own ocode get zero prices below.
            if ((!GVar.ConfigDB.AddonHanForYu && GVar.ConfigDB.GetValue("상품모든사업장적용(일반)", false.ToString()) != true.ToString()) && GVar.ConfigDB.GetValue("상품등록시현사업장에만단가적용", false.ToString()) == true.ToString())
            {
                isSubmainProdAllApplyNot = true;
            }

            // isValid is set again on every pass, so a full run returns the result of the last
            // office. A break leaves it false.
            for (int officeIdx = 0; officeIdx < dtProdRs.Rows.Count; officeIdx++)
            {
                DataRow dtOfficeCode = dtProdRs.Rows[officeIdx];

                string strFieldData = string.Empty;
                
                StringBuilder strFieldInsert = new StringBuilder();
                strFieldData = "INSERT INTO product_d (";
                strFieldData += "pcode, ocode, buyprice, saleprice, baseprice,";
                strFieldData += "sale_charge_code, pointrate, cust_buy_code_d, acnt_code_sale, acnt_code_buy, acnt_tax_non, data_updater, hidden";
                // These four database users get two extra auto-price columns. The same test is
                // repeated where the values are appended, and the two tests must stay identical or
                // the column and value counts will differ.
                if (GVar.Db.DbUser == "custdb01" || GVar.Db.DbUser == "custdb02" || GVar.Db.DbUser == "custdb03" || GVar.Db.DbUser == "custdb04")
                {
                    strFieldData += ", salepriceauto, buypriceauto";
                }
                if (GVar.License.bWelrarioAgencyYn && ModValsaLin_Function.GetValsaLinProdBuyYn())
                {
                    strFieldData += ", buyprice_sg";
                }
                if (isGoodsBuyPriceInsert)
                {
                    strFieldData += ", goods_buyprice";
                }
                if (GVar.ConfigDB.AddonJejoPro)
                {
                    strFieldData += ", makeprice";
                }
                if (_dtRow.Table.Columns.Contains("ordmaxqty"))
                {
                    strFieldData += ", ordmaxqty";
                }
                if (_dtRow.Table.Columns.Contains("ordminqty"))
                {
                    strFieldData += ", ordminqty";
                }

                strFieldData += ") VALUES (";

                // Values must follow the column order built above: pcode and ocode first, then
                // buyprice, saleprice and baseprice.
                m_db.InsertAppendN(strFieldInsert, _dtRow["code"]);
                m_db.InsertAppendN(strFieldInsert, dtOfficeCode["code"]);

                // Under the HanForYu addon, every office except code 1 takes the row's saleprice
                // as buyprice and baseprice as both saleprice and baseprice. Office 1 drops to the
                // branches below. For example, saleprice 1000 and baseprice 800 give office 2
                // buyprice 1000, saleprice 800 and baseprice 800.
                if (GVar.ConfigDB.AddonHanForYu && GMod.ConvertToInt(dtOfficeCode["code"]) != 1)
                {
                    m_db.InsertAppendN(strFieldInsert, _dtRow["saleprice"]);
                    m_db.InsertAppendN(strFieldInsert, _dtRow["baseprice"]);
                    m_db.InsertAppendN(strFieldInsert, _dtRow["baseprice"]);
                }
                else if (isSubmainProdAllApplyNot && GMod.ConvertToInt(dtOfficeCode["code"]) != GMod.ConvertToInt(_dtRow["ocode"]))
                {
                    // Offices other than the product's own office get zero prices when
                    // current-office-only pricing is on. For example, a product with ocode 1
                    // inserted for offices 1, 2 and 3 carries its prices only on office 1.
                    m_db.InsertAppendN(strFieldInsert, 0);
                    m_db.InsertAppendN(strFieldInsert, 0);
                    m_db.InsertAppendN(strFieldInsert, 0);
                }
                else
                {
                    m_db.InsertAppendN(strFieldInsert, _dtRow["buyprice"]);
                    m_db.InsertAppendN(strFieldInsert, _dtRow["saleprice"]);
                    m_db.InsertAppendN(strFieldInsert, _dtRow["baseprice"]);
                }

                m_db.InsertAppendN(strFieldInsert, _dtRow["sale_charge_code"]);
                m_db.InsertAppendN(strFieldInsert, _dtRow["pointrate"]);

                // The direct int casts need both code columns to hold boxed int values, or they
                // throw. Only the product's own office receives the purchase customer, and a "0"
                // there is stored as null rather than as customer 0.
                if ((int)dtOfficeCode["code"] == (int)_dtRow["ocode"])
                {
                    if (_dtRow["cust_buy_code_d"].ToString() != "0")
                    {
                        m_db.InsertAppendN(strFieldInsert, _dtRow["cust_buy_code_d"]);
                    }
                    else
                    {
                        m_db.InsertAppendN(strFieldInsert, null);
                    }
                }
                else
                {
                    m_db.InsertAppendN(strFieldInsert, null);
                }

                m_db.InsertAppendA(strFieldInsert, _dtRow["acnt_code_sale"]);
                m_db.InsertAppendA(strFieldInsert, _dtRow["acnt_code_buy"]);
                m_db.InsertAppendN(strFieldInsert, _dtRow["acnt_tax_non"]);

                m_db.InsertAppendN(strFieldInsert, _dtRow["data_updater"]);
                // Fills the hidden column. With login-office-only on, the logged-in user's office
                // gets 0 and every other office gets 1; otherwise every office gets 0. bool.Parse
                // throws if the stored setting is not a boolean string.
                if (bool.Parse(GVar.ConfigDB.GetValue("로그인한사업장만지정", "False")))
                {
                    if (GMod.ConvertToInt(dtOfficeCode["code"].ToString()) == GVar.LoginUser.OfficeCode)
                    {
                        m_db.InsertAppendN(strFieldInsert, 0);
                    }
                    else
                    {
                        m_db.InsertAppendN(strFieldInsert, 1);
                    }
                }
                else
                {
                    m_db.InsertAppendN(strFieldInsert, 0);
                }

                if (GVar.Db.DbUser == "custdb01" || GVar.Db.DbUser == "custdb02" || GVar.Db.DbUser == "custdb03" || GVar.Db.DbUser == "custdb04")
                {
                    // When the source row lacks an auto-price column, the string "0" is appended
                    // so the value list still lines up with the column list.
                    if (_dtRow.Table.Columns.Contains("salepriceauto"))
                    {
                        m_db.InsertAppendN(strFieldInsert, _dtRow["salepriceauto"]);
                    }
                    else
                    {
                        m_db.InsertAppendN(strFieldInsert, "0");
                    }

                    if (_dtRow.Table.Columns.Contains("buypriceauto"))
                    {
                        m_db.InsertAppendN(strFieldInsert, _dtRow["buypriceauto"]);
                    }
                    else
                    {
                        m_db.InsertAppendN(strFieldInsert, "0");
                    }
                }

                // This condition must match the one that added buyprice_sg to the column list,
                // value for value.
                if (GVar.License.bWelrarioAgencyYn && ModValsaLin_Function.GetValsaLinProdBuyYn())
                {
                    m_db.InsertAppendN(strFieldInsert, _dtRow["buyprice_sg"]);
                }

                if (isGoodsBuyPriceInsert)
                {
                    m_db.InsertAppendN(strFieldInsert, _dtRow["goods_buyprice"]);
                }

                if (GVar.ConfigDB.AddonJejoPro)
                {
                    m_db.InsertAppendN(strFieldInsert, _dtRow["makeprice"]);
                }

                if (_dtRow.Table.Columns.Contains("ordmaxqty"))
                {
                    m_db.InsertAppendN(strFieldInsert, _dtRow["ordmaxqty"]);
                }
                if (_dtRow.Table.Columns.Contains("ordminqty"))
                {
                    m_db.InsertAppendN(strFieldInsert, _dtRow["ordminqty"]);
                }

                // Closes the VALUES list. The column text and the value text are joined into one
                // statement only after this.
                strFieldInsert.Append(")");

                strFieldData += strFieldInsert.ToString();

                // An insert that affects no row counts as a failure and ends the loop. Rows
                // already inserted for earlier offices are not removed.
                if (m_db.ExecuteNonQuery(strFieldData) <= 0)
                {
                    isValid = false;
                    break;
                }
                else
                {
                    isValid = true;
                }
            }
            return isValid;
        }

        /// <summary>
        /// Writes opening stock and then current stock for a new product. Validation in ADDNEW mode
        /// is skipped when the caller passes true. If the second insert fails, the stock_begin row
        /// from the first insert stays written.
        /// </summary>
        public bool InsertRowsStockBegin(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // 유효성 체크 확인
            if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow))
                return false;

            //기초재고 입력하기
            if (!InsertStockBeginTable(_dtRow))
            {
                return false;
            }

            //현재재고 입력하기
            if (!InsertStockCurrentTable(_dtRow))
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// Inserts the opening-stock row. It uses yyyymm 0, the logged-in user's office, scode 1,
        /// quantity 0 and the product's buy price, and stamps the user code as both creator and
        /// updater.
        /// </summary>
        private bool InsertStockBeginTable(DataRow _dtRow)
        {
            // 기초재고변동 데이타 Row 추가.
            string strQuery = string.Empty;
            bool isValid = false;

            strQuery = string.Empty;
            strQuery = "INSERT INTO stock_begin (yyyymm, pcode, ocode, scode, qty, price,";
            strQuery += "data_created, data_creator,data_updater) VALUES (";
            strQuery += "  0";
            strQuery += ", " + _dtRow["code"]?.ToString();
            strQuery += ", " + GVar.LoginUser.OfficeCode.ToString();
            strQuery += ", 1";
            strQuery += ", " + 0.ToString();
            // double.Parse throws when buyprice is empty or DBNull. A zero price is written as the
            // literal 0; any other price is written as its ToString text, e.g. 1500 gives ",
            // 1500".
            if (double.Parse(_dtRow["buyprice"].ToString()) != 0)
            {
                strQuery += ", " + _dtRow["buyprice"]?.ToString();
            }
            else
                strQuery += ", 0";

            strQuery += ", NOW()";
            strQuery += ", " + GVar.LoginUser.UserCode.ToString();
            strQuery += ", " + GVar.LoginUser.UserCode.ToString();
            strQuery += " )";

            // Success means the insert affected at least one row.
            if (m_db.ExecuteNonQuery(strQuery) <= 0)
            {
                isValid = false;
            }
            else
            {
                isValid = true;
            }

            return isValid;
        }

        /// <summary>
        /// Inserts the matching stock_current row for the same product, office and scode 1 with
        /// quantity 0. Together with stock_begin, this gives the new product a starting stock of
        /// zero.
        /// </summary>
        private bool InsertStockCurrentTable(DataRow _dtRow)
        {
            // 현재재고변동 데이타 Row 추가.
            string strQuery = string.Empty;
            bool isValid = false;

            strQuery = string.Empty;
            strQuery = "INSERT INTO stock_current (pcode, ocode, scode, qty, data_updated)";
            strQuery += " VALUES (";
            strQuery += " " + _dtRow["code"]?.ToString();
            strQuery += ", " + GVar.LoginUser.OfficeCode.ToString();
            strQuery += ", 1";
            strQuery += ", " + 0.ToString();
            strQuery += ", NOW()";
            strQuery += " )";
            if (m_db.ExecuteNonQuery(strQuery) <= 0)
            {
                isValid = false;
            }
            else
            {
                isValid = true;
            }

            return isValid;
        }

        /// <summary>
        /// Runs the four update steps in a fixed order and returns false at the first failure,
        /// without undoing earlier steps. The later hooks (image upload, external goods update, box
        /// price and set price recalculation) run only after all four succeed, and their outcome
        /// never changes the true result.
        /// </summary>
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // 유효성 체크 확인
            if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow))
                return false;

            if (!UpdateProductMastTable(_dtRow))
            {
                return false;
            }
            if (!UpdateProductDetTable(_dtRow))
            {
                return false;
            }
            if (!UpdateRelationTable(_dtRow))
            {
                return false;
            }
            if (!UpdateRelationBorn_X_Box(_dtRow))
            {
                return false;
            }
            // bool.Parse throws if this setting holds anything other than a boolean string.
            if (bool.Parse(GVar.ConfigDB.GetValue("상품이미지웹공유", "False")))
            {
                UpLoadProd(_dtRow);
            }

            if (GVar.ConfigDB.AddonGodo5)
            {
                bool check = false;
                // An external goods update is sent only when one of these columns exists and its
                // current value differs from its original. Columns missing from the table are
                // skipped. For example, a change to remarks alone sends nothing, while saleprice
                // going from 1000 to 1200 sends one update.
                var targets = new string[] { "name", "godo5_code", "hidden", "saleprice" };

                foreach (var target in targets)
                {
                    if (_dtRow.Table.Columns.Contains(target) == false)
                    {
                        continue;
                    }

                    // Comparing the ToString forms treats DBNull and an empty string as equal, so
                    // clearing an empty field does not count as a change.
                    if (_dtRow[target, DataRowVersion.Current].ToString() != _dtRow[target, DataRowVersion.Original].ToString())
                    {
                        check = true;
                        break;
                    }
                }

                if (check == true)
                {
                    ModGodo5.GodoGoodsUpdate(int.Parse(_dtRow["code"].ToString()));
                }
            }

            // Box price recalculation needs both the addon and the setting to be on. The product
            // code and office are passed as text.
            if (GVar.ConfigDB.AddonBoxManage2 && bool.Parse(GVar.ConfigDB.GetValue("신박스단가자동계산여부", "False")))
            {
                AutoUpdateProductPrice_Boru_Box(_dtRow["code"].ToString(), _dtRow["ocode"].ToString());
            }

            if (GVar.ConfigDB.AddonProductSet || GVar.ConfigDB.AddonMarsaYn)
            {
                if (bool.Parse(GVar.ConfigDB.GetValue("세트상품단가자동계산여부", "False")))
                {
                    // Recalculates set product prices for this product and its office through the
                    // same m_db connection used for the updates.
                    SetAutoCal(m_db, int.Parse(_dtRow["code"].ToString()), int.Parse(_dtRow["ocode"].ToString().ToString()));
                }
            }

            return true;
        }

        /// <summary>
        /// Builds a description for every column whose current value differs from its original and
        /// writes them as one comma-joined log entry for the product. If the first changed column
        /// yields an empty description, the next changed column takes the first slot, so the text
        /// never starts with a comma. Nothing is logged when every description is empty.
        /// </summary>
        public void WriteUpdatedLog_Main(DataRow _dtRow)
        {
            // 제품 상세 Log
            string strWriteText = string.Empty;
            string strAppendText = string.Empty;
            for (int columnIdx = 0; columnIdx < _dtRow.Table.Columns.Count; columnIdx++)
            {
                if (!_dtRow[_dtRow.Table.Columns[columnIdx].ColumnName, DataRowVersion.Current].Equals(_dtRow[_dtRow.Table.Columns[columnIdx].ColumnName, DataRowVersion.Original]))
                {
                    if (strWriteText == string.Empty)
                    {
                        // The office passed along is the row's own ocode. int.Parse throws if
                        // ocode is empty.
                        strWriteText = this.GetRowColumnName_Main(_dtRow, int.Parse(_dtRow["ocode"].ToString()), _dtRow.Table.Columns[columnIdx].ColumnName);
                    }
                    else
                    {
                        strAppendText = string.Empty;
                        strAppendText = this.GetRowColumnName_Main(_dtRow, int.Parse(_dtRow["ocode"].ToString()), _dtRow.Table.Columns[columnIdx].ColumnName);
                        if (strAppendText != "")
                        {
                            strWriteText = strWriteText + ", " + strAppendText;
                        }
                    }
                }
            }
            if (strWriteText != "")
            {
                this.InsertProdLog(_dtRow["code"].ToString(), strWriteText);
            }
        }

        /// <summary>
        /// Same column walk as WriteUpdatedLog_Main, except that the first description comes from
        /// GetRowColumnName_TotalOffice with the given _iOcode. Every later description comes from
        /// GetRowColumnName_Main with the row's ocode.
        /// </summary>
        public void WriteUpdatedLog_TotalOffice(DataRow _dtRow, int _iOcode)
        {
            // 제품 상세 Log
            string strWriteText = string.Empty;
            string strAppendText = string.Empty;
            for (int columnIdx = 0; columnIdx < _dtRow.Table.Columns.Count; columnIdx++)
            {
                if (!_dtRow[_dtRow.Table.Columns[columnIdx].ColumnName, DataRowVersion.Current].Equals(_dtRow[_dtRow.Table.Columns[columnIdx].ColumnName, DataRowVersion.Original]))
                {
                    if (strWriteText == string.Empty)
                    {
                        strWriteText = this.GetRowColumnName_TotalOffice(_dtRow, _iOcode, _dtRow.Table.Columns[columnIdx].ColumnName);
                    }
                    else
                    {
                        strAppendText = string.Empty;
                        strAppendText = this.GetRowColumnName_Main(_dtRow, int.Parse(_dtRow["ocode"].ToString()), _dtRow.Table.Columns[columnIdx].ColumnName);
                        if (strAppendText != "")
                        {
                            strWriteText = strWriteText + ", " + strAppendText;
                        }
                    }
                }
            }
            if (strWriteText != "")
            {
                this.InsertProdLog(_dtRow["code"].ToString(), strWriteText);
            }
        }
    }
}
