/*
 * Maps the offices table to insert, update, delete and validation steps, and offers static helpers
 * for office names, combo-box queries, seal and watermark images and office_x_office links.
 * InsertRow validates the row, takes a new code and writes the row with its images bound as
 * parameters. It then refreshes the cached row count and seeds product_d prices and a default
 * storehouse, plus office_x_office and customer-balance rows when those add-ons are on. DeleteRow
 * removes storehouses used only by this office, clears per-office rows in many tables and deletes
 * the office row last. Two values are shared process-wide: the static count m_countAll and a
 * code-to-name dictionary kept ten minutes in MemoryCache.Default under OfficesTable.Names, which
 * GetName fills and UpdateRow patches.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Runtime.Caching;
using System.Text;
using System.Windows;
using J3Main.BaseClasses;
using J3Main.Modules;
using static J3Main.Modules.FillComboBoxUtil;
using J3Main.Properties;
using MjLib;
using MjLib.DB;
using MjWpfForms;

#endregion

namespace J3Main.DbObject
{
    /// <summary>
    /// Office code 1 acts as the default office throughout: new offices copy its product_d rows, it
    /// cannot be deleted, and with the director add-on it is linked as parent of every new office.
    /// </summary>
    internal class OfficesTable : TableBase
    {
        /// <summary>
        /// Cached row count of offices, where -1 means not loaded yet, so the first GetCountAll
        /// call queries the database. It is static, so every caller shares it, and InsertRow and
        /// DeleteRow force a refresh after they change the table.
        /// </summary>
        private static int m_countAll = -1;
        private const string TABLE_NAME = "offices";
        private const string CODE_FIELD = "code";
        /// <summary>
        /// Allowed range for a code that the user types in on insert; CODE_MAX is also the upper
        /// bound handed to GetNewCode.
        /// </summary>
        private const int CODE_MIN = 1;
        private const int CODE_MAX = 9999;

        public OfficesTable(Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD, true)
        {
        }

        //새코드 추가
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // Callers that already ran IsValidInput pass true to skip a second check; otherwise an
            // ADDNEW validation runs, and a failure stops the insert before any SQL is built.
            if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow))
            {
                return false;
            }

            // GetNewCode picks the code for the new row, bounded by CODE_MAX; a result of zero or
            // less means no code was assigned, and nothing is written.
            int newCode = GetNewCode(_dtRow, CODE_MAX, string.Empty);
            if (newCode <= 0)
            {
                return false;
            }

            string sql;
            var sbColumn = new StringBuilder();
            // The column list here and the VALUES list built below must keep the same order and
            // the same add-on blocks. Each GVar.ConfigDB flag is tested once for the columns and
            // once for the values, so a new column has to be added in both places at the matching
            // position.
            sql = "INSERT INTO offices (code, office_cate_code, comp_name, ceo_name, comp_sn, sub_comp_sn, zipcode, addr_m, addr_d,";
            sql += "biz_status, biz_item, telno1, telno2, faxno, hpno, opendate, hidden, remarks, email, tax_charge_name, tax_charge_hpno,";
            sql += "tax_charge_email, seal_img1, seal_img1_type, data_created, data_creator, data_updater";
            // officestype exists in the statement only with the director add-on; its value is
            // appended in the same position further down.
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                sql += ", officestype";
            }
            // The animal-trace block adds nineteen columns, and the values block further down
            // lists the same nineteen in the same order.
            if (GVar.ConfigDB.AddonAnimalTrace)
            {
                sql += ", animal_sale_category_cattle ";
                sql += ", animal_sale_category_pig ";
                sql += ", animal_trace_id_cattle ";
                sql += ", animal_trace_id_pig ";
                sql += ", animal_trace_id_chicken ";
                sql += ", animal_trace_id_egg ";
                sql += ", animal_trace_pw_cattle ";
                sql += ", animal_trace_pw_pig ";
                sql += ", animal_trace_pw_chicken ";
                sql += ", animal_trace_pw_egg ";
                sql += ", animal_auto_no_chicken ";
                sql += ", animal_auto_no_egg ";
                sql += ", animal_farm_id_no_chicken ";
                sql += ", animal_farm_id_no_egg ";
                sql += ", animal_type ";
                sql += ", animal_sysid_cattle ";
                sql += ", animal_bplcmanageno_cattle ";
                sql += ", animal_sysid_pig ";
                sql += ", animal_bplcmanageno_pig ";
            }
            if (GVar.ConfigDB.AddonRenlevik) //배출권
            {
                sql += ", renlevik_id";
                sql += ", renlevik_pw";
            }
            // color_code is written whether or not any add-on is enabled, so it must sit between
            // the Renlevik and special-price blocks in both lists.
            sql += ", color_code";
            if (GVar.ConfigDB.AddonSpecialPriceSetHidden)
            {
                sql += ", special_Price_hidden"; //할인판매가
            }
            if (GVar.ConfigDB.AddonGoldentr)
            {
                // Six sender columns are added as one group, matching the six values appended
                // under the same flag below.
                sql += ", sndCustNm, sndTelNo, sndHandNo, sndZipCd, sndCustAddr1, sndCustAddr2"; //롯데택배 보내는사람정보 추가
            }
            // The watermark columns close the list, matching the last two values appended before
            // the closing parenthesis.
            sql += ", watermark_img1, watermark_img1_type";
            sql += ") VALUES (";
            // sbColumn collects the VALUES part. Each InsertAppend call adds one value for the
            // column at the same position in the list above, read from the DataRow by column name,
            // except the code, which comes from GetNewCode.
            m_db.InsertAppendN(sbColumn, newCode);
            m_db.InsertAppendN(sbColumn, _dtRow["office_cate_code"]);
            m_db.InsertAppendA(sbColumn, _dtRow["comp_name"]);
            m_db.InsertAppendA(sbColumn, _dtRow["ceo_name"]);
            m_db.InsertAppendA(sbColumn, _dtRow["comp_sn"]);
            m_db.InsertAppendA(sbColumn, _dtRow["sub_comp_sn"]);
            m_db.InsertAppendA(sbColumn, _dtRow["zipcode"]);
            m_db.InsertAppendA(sbColumn, _dtRow["addr_m"]);
            m_db.InsertAppendA(sbColumn, _dtRow["addr_d"]);
            m_db.InsertAppendA(sbColumn, _dtRow["biz_status"]);
            m_db.InsertAppendA(sbColumn, _dtRow["biz_item"]);
            m_db.InsertAppendA(sbColumn, _dtRow["telno1"]);
            m_db.InsertAppendA(sbColumn, _dtRow["telno2"]);
            m_db.InsertAppendA(sbColumn, _dtRow["faxno"]);
            m_db.InsertAppendA(sbColumn, _dtRow["hpno"]);
            m_db.InsertAppendD(sbColumn, _dtRow["opendate"]);
            m_db.InsertAppendN(sbColumn, _dtRow["hidden"]);
            m_db.InsertAppendA(sbColumn, _dtRow["remarks"]);
            m_db.InsertAppendA(sbColumn, _dtRow["email"]);
            m_db.InsertAppendA(sbColumn, _dtRow["tax_charge_name"]);
            m_db.InsertAppendA(sbColumn, _dtRow["tax_charge_hpno"]);
            m_db.InsertAppendA(sbColumn, _dtRow["tax_charge_email"]);
            // @seal_img1 is a parameter placeholder, not data; the image bytes are bound through
            // the parameters array below, so they never enter the SQL text.
            m_db.InsertAppendN(sbColumn, "@seal_img1");
            m_db.InsertAppendA(sbColumn, _dtRow["seal_img1_type"]);
            // NOW() is passed as text, so data_created takes the database clock at insert time
            // rather than a value from the row.
            m_db.InsertAppendN(sbColumn, "NOW()");
            m_db.InsertAppendN(sbColumn, _dtRow["data_creator"]);
            m_db.InsertAppendN(sbColumn, _dtRow["data_updater"]);
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                m_db.InsertAppendN(sbColumn, _dtRow["officestype"]);
            }
            if (GVar.ConfigDB.AddonAnimalTrace)
            {
                m_db.InsertAppendN(sbColumn, _dtRow["animal_sale_category_cattle"]);
                m_db.InsertAppendN(sbColumn, _dtRow["animal_sale_category_pig"]);
                m_db.InsertAppendA(sbColumn, _dtRow["animal_trace_id_cattle"]);
                m_db.InsertAppendA(sbColumn, _dtRow["animal_trace_id_pig"]);
                m_db.InsertAppendA(sbColumn, _dtRow["animal_trace_id_chicken"]);
                m_db.InsertAppendA(sbColumn, _dtRow["animal_trace_id_egg"]);
                m_db.InsertAppendA(sbColumn, _dtRow["animal_trace_pw_cattle"]);
                m_db.InsertAppendA(sbColumn, _dtRow["animal_trace_pw_pig"]);
                m_db.InsertAppendA(sbColumn, _dtRow["animal_trace_pw_chicken"]);
                m_db.InsertAppendA(sbColumn, _dtRow["animal_trace_pw_egg"]);
                m_db.InsertAppendA(sbColumn, _dtRow["animal_auto_no_chicken"]);
                m_db.InsertAppendA(sbColumn, _dtRow["animal_auto_no_egg"]);
                m_db.InsertAppendA(sbColumn, _dtRow["animal_farm_id_no_chicken"]);
                m_db.InsertAppendA(sbColumn, _dtRow["animal_farm_id_no_egg"]);
                m_db.InsertAppendA(sbColumn, _dtRow["animal_type"]);
                m_db.InsertAppendA(sbColumn, _dtRow["animal_sysid_cattle"]);
                m_db.InsertAppendA(sbColumn, _dtRow["animal_bplcmanageno_cattle"]);
                m_db.InsertAppendA(sbColumn, _dtRow["animal_sysid_pig"]);
                m_db.InsertAppendA(sbColumn, _dtRow["animal_bplcmanageno_pig"]);
            }
            if (GVar.ConfigDB.AddonRenlevik)
            {
                m_db.InsertAppendA(sbColumn, _dtRow["renlevik_id"]);
                m_db.InsertAppendA(sbColumn, _dtRow["renlevik_pw"]);
            }
            m_db.InsertAppendA(sbColumn, _dtRow["color_code"]);
            if (GVar.ConfigDB.AddonSpecialPriceSetHidden)
            {
                m_db.InsertAppendA(sbColumn, _dtRow["special_Price_hidden"]);
            }
            if (GVar.ConfigDB.AddonGoldentr)
            {
                m_db.InsertAppendA(sbColumn, _dtRow["sndCustNm"]);
                m_db.InsertAppendA(sbColumn, _dtRow["sndTelNo"]);
                m_db.InsertAppendA(sbColumn, _dtRow["sndHandNo"]);
                m_db.InsertAppendA(sbColumn, _dtRow["sndZipCd"]);
                m_db.InsertAppendA(sbColumn, _dtRow["sndCustAddr1"]);
                m_db.InsertAppendA(sbColumn, _dtRow["sndCustAddr2"]);
            }
            m_db.InsertAppendN(sbColumn, "@watermark_img1");
            m_db.InsertAppendA(sbColumn, _dtRow["watermark_img1_type"]);
            sbColumn.Append(")");
            sql += sbColumn.ToString();

            // Both image parameters are bound on every insert, even when the row has no image;
            // their names must match the placeholders appended into the VALUES list.
            DbParameter[] parameters =
            {
                m_db.CreateDbParameter("@seal_img1", _dtRow["seal_img1"]),
                m_db.CreateDbParameter("@watermark_img1", _dtRow["watermark_img1"])
            };

            // Zero affected rows counts as failure, the same as an error, so the follow-up rows
            // are only created once the office row exists.
            if (m_db.ExecuteNonQuery(sql, parameters) <= 0)
            {
                return false;
            }

            // Refreshes the shared count now that the new row is stored.
            GetCountAll(m_db, true);

            // InsertRow returns true once the office row is written. The follow-up steps report
            // problems on their own, for example CreateDefaultStoreHouse shows a message, and
            // their return values do not change the result.
            CreateProductDetail(newCode);
            CreateDefaultStoreHouse(newCode, _dtRow);
            // With the director add-on, the new office is linked in office_x_office both to itself
            // and under office 1.
            if (GVar.ConfigDB.AddonOfficesDirector) //대표조직만 사용
            {
                CreateOfficeXOffice(newCode); //신규사업장 추가시 office_x_office table 도 추가                
            }

            // With the customer-balance add-on, OfficeXCustomerBalanceTable is asked to create its
            // rows for the new office code.
            if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
            {
                OfficeXCustomerBalanceTable.CreateOfficeXCustomerBalance(m_db, newCode);
            }
            return true;
        }

        /// <summary>
        /// Copies every product_d row of office 1 to the new office with one INSERT ... SELECT. The
        /// new office starts with office 1's buy, sale and base prices, sale charge code and hidden
        /// flag for each product. Only a negative result counts as failure, so if office 1 has no
        /// product_d rows, zero rows are copied and true is still returned.
        /// </summary>
        private bool CreateProductDetail(int _newCode)
        {
            string sql = "INSERT INTO product_d (pcode, ocode, buyprice, saleprice, baseprice, sale_charge_code, hidden, data_updater) SELECT pcode, " + _newCode + ", buyprice, saleprice, baseprice, sale_charge_code, hidden, data_updater FROM product_d WHERE ocode = 1";
            if (m_db.ExecuteNonQuery(sql) < 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Creates one storehouse for the new office through StoreHousesTable, so that class's
        /// validation and insert logic apply. The name is comp_name, a space and a resource suffix;
        /// comp_name "A" with suffix S gives "A S". On validation failure a message box shows a
        /// resource text plus the validator's own message, when there is one, and false is
        /// returned.
        /// </summary>
        private bool CreateDefaultStoreHouse(int _officeCode, DataRow _officeDtRow)
        {
            var tbl = new StoreHousesTable(m_db);
            var dtTable = m_db.GetEmptyDataTable("storehouses");
            // GetNewRow places the new row in dtTable, and the row is then read back as Rows[0],
            // which relies on the freshly fetched empty table holding no other row.
            tbl.GetNewRow(dtTable);
            // Sets the table object's Office_code to the new office before validating and
            // inserting.
            tbl.Office_code = _officeCode;

            var dr = dtTable.Rows[0];
            TableBase.ChangedAssign(dr, "name", _officeDtRow["comp_name"] + " " + Resources.Str00984);
            if (!tbl.IsValidInput(SaveMode.ADDNEW, dr))
            {
                string errmsg = Resources.Str03750;
                if (tbl.LastInvalidErrMessage != string.Empty)
                {
                    errmsg += "\n\n" + tbl.LastInvalidErrMessage;
                }

                MessageBox.Show(errmsg);
                return false;
            }

            // Creator and updater are filled after validation, and both take the office's
            // data_creator, so the storehouse records the same user who created the office.
            dr["data_creator"] = _officeDtRow["data_creator"].ToString(); //생성자와 수정자를 동일하게 한다.
            dr["data_updater"] = _officeDtRow["data_creator"].ToString();

            // true skips a second validation, because IsValidInput already passed above.
            if (!tbl.InsertRow(dr, true))
            {
                return false;
            }

            return true;
        }

        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // Same validation contract as InsertRow, in EDIT mode.
            if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow))
            {
                return false;
            }

            string sql;
            var sbSet = new StringBuilder();

            // Builds the SET list column by column, with add-on blocks mirroring InsertRow, so
            // columns of a disabled add-on keep their stored values. data_created and data_creator
            // are not in the list, so the creation fields stay as inserted.
            sql = "UPDATE offices SET ";
            m_db.UpdateAppendN(sbSet, _dtRow, "office_cate_code");
            m_db.UpdateAppendA(sbSet, _dtRow, "comp_name");
            m_db.UpdateAppendA(sbSet, _dtRow, "ceo_name");
            m_db.UpdateAppendA(sbSet, _dtRow, "comp_sn");
            m_db.UpdateAppendA(sbSet, _dtRow, "sub_comp_sn");
            m_db.UpdateAppendA(sbSet, _dtRow, "zipcode");
            m_db.UpdateAppendA(sbSet, _dtRow, "addr_m");
            m_db.UpdateAppendA(sbSet, _dtRow, "addr_d");
            m_db.UpdateAppendA(sbSet, _dtRow, "biz_status");
            m_db.UpdateAppendA(sbSet, _dtRow, "biz_item");
            m_db.UpdateAppendA(sbSet, _dtRow, "telno1");
            m_db.UpdateAppendA(sbSet, _dtRow, "telno2");
            m_db.UpdateAppendA(sbSet, _dtRow, "faxno");
            m_db.UpdateAppendA(sbSet, _dtRow, "hpno");
            m_db.UpdateAppendD(sbSet, _dtRow, "opendate");
            m_db.UpdateAppendN(sbSet, _dtRow, "hidden");
            m_db.UpdateAppendA(sbSet, _dtRow, "remarks");
            m_db.UpdateAppendA(sbSet, _dtRow, "email");
            m_db.UpdateAppendA(sbSet, _dtRow, "tax_charge_name");
            m_db.UpdateAppendA(sbSet, _dtRow, "tax_charge_hpno");
            m_db.UpdateAppendA(sbSet, _dtRow, "tax_charge_email");
            // seal_img1 is assigned from the @seal_img1 parameter on every update, so the stored
            // image is replaced by whatever the row holds in seal_img1.
            m_db.UpdateAppendN(sbSet, "seal_img1", "@seal_img1");
            m_db.UpdateAppendA(sbSet, _dtRow, "seal_img1_type");
            m_db.UpdateAppendN(sbSet, _dtRow, "data_updater");
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                m_db.UpdateAppendN(sbSet, _dtRow, "officestype");
            }
            if (GVar.ConfigDB.AddonAnimalTrace)
            {
                m_db.UpdateAppendN(sbSet, _dtRow, "animal_sale_category_cattle");
                m_db.UpdateAppendN(sbSet, _dtRow, "animal_sale_category_pig");
                m_db.UpdateAppendA(sbSet, _dtRow, "animal_trace_id_cattle");
                m_db.UpdateAppendA(sbSet, _dtRow, "animal_trace_id_pig");
                m_db.UpdateAppendA(sbSet, _dtRow, "animal_trace_id_chicken");
                m_db.UpdateAppendA(sbSet, _dtRow, "animal_trace_id_egg");
                m_db.UpdateAppendA(sbSet, _dtRow, "animal_trace_pw_cattle");
                m_db.UpdateAppendA(sbSet, _dtRow, "animal_trace_pw_pig");
                m_db.UpdateAppendA(sbSet, _dtRow, "animal_trace_pw_chicken");
                m_db.UpdateAppendA(sbSet, _dtRow, "animal_trace_pw_egg");
                m_db.UpdateAppendA(sbSet, _dtRow, "animal_auto_no_chicken");
                m_db.UpdateAppendA(sbSet, _dtRow, "animal_auto_no_egg");
                m_db.UpdateAppendA(sbSet, _dtRow, "animal_farm_id_no_chicken");
                m_db.UpdateAppendA(sbSet, _dtRow, "animal_farm_id_no_egg");
                m_db.UpdateAppendA(sbSet, _dtRow, "animal_type");
                m_db.UpdateAppendA(sbSet, _dtRow, "animal_sysid_cattle");
                m_db.UpdateAppendA(sbSet, _dtRow, "animal_bplcmanageno_cattle");
                m_db.UpdateAppendA(sbSet, _dtRow, "animal_sysid_pig");
                m_db.UpdateAppendA(sbSet, _dtRow, "animal_bplcmanageno_pig");
            }
            if (GVar.ConfigDB.AddonRenlevik)
            {
                m_db.UpdateAppendA(sbSet, _dtRow, "renlevik_id");
                m_db.UpdateAppendA(sbSet, _dtRow, "renlevik_pw");
            }
            // color_code is updated whatever add-ons are enabled, as on insert.
            m_db.UpdateAppendA(sbSet, _dtRow, "color_code");
            if (GVar.ConfigDB.AddonSpecialPriceSetHidden)
            {
                m_db.UpdateAppendN(sbSet, _dtRow, "special_Price_hidden");
            }
            if (GVar.ConfigDB.AddonGoldentr)
            {
                m_db.UpdateAppendA(sbSet, _dtRow, "sndCustNm");
                m_db.UpdateAppendA(sbSet, _dtRow, "sndTelNo");
                m_db.UpdateAppendA(sbSet, _dtRow, "sndHandNo");
                m_db.UpdateAppendA(sbSet, _dtRow, "sndZipCd");
                m_db.UpdateAppendA(sbSet, _dtRow, "sndCustAddr1");
                m_db.UpdateAppendA(sbSet, _dtRow, "sndCustAddr2");
            }
            m_db.UpdateAppendN(sbSet, "watermark_img1", "@watermark_img1");
            m_db.UpdateAppendA(sbSet, _dtRow, "watermark_img1_type");
            // The WHERE clause formats the row's key value straight into the text; for code 12 it
            // reads WHERE code=12.
            sbSet.AppendFormat(" WHERE {0}={1}", KeyField, _dtRow[KeyField]);
            sql += sbSet.ToString();

            DbParameter[] parameters =
            {
                m_db.CreateDbParameter("@seal_img1", _dtRow["seal_img1"]),
                m_db.CreateDbParameter("@watermark_img1", _dtRow["watermark_img1"])
            };

            // Zero affected rows counts as failure, and the cached names are then left alone.
            if (m_db.ExecuteNonQuery(sql, parameters) <= 0)
            {
                return false;
            }

            // Keeps the cached name dictionary in step with a changed comp_name. An entry is
            // patched only when the dictionary is cached and already holds this code; otherwise
            // GetName will read the name from the database later. The dictionary is changed in
            // place and stored again with Set, which also restarts its ten-minute expiration.
            ObjectCache cache = MemoryCache.Default;
            var offices = cache["OfficesTable.Names"] as Dictionary<int, string>;
            string cache_companynm;
            // The (int) cast unboxes the key, so the key column must hold an Int32 value; another
            // numeric type would throw here.
            if (offices != null && offices.TryGetValue((int)_dtRow[KeyField], out cache_companynm))
            {
                string updatedNm = _dtRow["comp_name"].ToString();

                if (cache_companynm != updatedNm)
                {
                    offices[(int)_dtRow[KeyField]] = updatedNm;

                    CacheItemPolicy policy = new CacheItemPolicy();
                    policy.AbsoluteExpiration = DateTimeOffset.UtcNow.AddMinutes(10);

                    cache.Set("OfficesTable.Names", offices, policy);
                }
            }


            return true;
        }

        /// <summary>
        /// Deletes an office together with rows that belong only to it. IsValidDelete runs first
        /// unless the caller has already run it. That check also validates each storehouse that
        /// will be removed here, which is why the storehouse deletes below pass true to skip their
        /// own checks.
        /// </summary>
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidDelete(_code))
            {
                return false;
            }

            //먼저창고 삭제
            int officeCode;
            // A non-numeric code leaves officeCode at 0, so the storehouse query below then looks
            // for ocode 0.
            int.TryParse(_code, out officeCode);
            // Selects storehouses linked to this office and to no other: the subquery keeps scodes
            // that appear exactly once in office_x_storehouse. Storehouse 6, linked only to office
            // 3, is returned for office 3 and deleted. Storehouse 5, linked to offices 3 and 7,
            // has a count of 2 and is not returned; only its link row for office 3 goes away with
            // the office_x_storehouse delete below.
            string sql = "SELECT a.scode" +
                         " FROM office_x_storehouse a INNER JOIN" +
                         " (SELECT scode FROM office_x_storehouse GROUP BY scode HAVING COUNT(*) = 1) b ON a.scode = b.scode" +
                         " WHERE a.ocode = " + officeCode;
            DataTable dt = m_db.GetDataTable(sql);
            if (dt != null)
            {
                var tbl = new StoreHousesTable(m_db);
                foreach (DataRow dr in dt.Rows)
                {
                    // The first storehouse that cannot be deleted stops the whole operation with a
                    // message before any other table is touched; storehouses already deleted
                    // earlier in the loop stay deleted.
                    if (!tbl.DeleteRow(dr["scode"].ToString(), true))
                    {
                        MessageBox.Show(Resources.Str03899);
                        dt.Dispose();
                        return false;
                    }
                }
                dt.Dispose();
            }

            // Clears per-office rows across the dependent tables before deleting the office row
            // itself. ocustlink is cleared in both directions, as source (ocode_from) and as
            // target (ocode_to). The affected-row counts of these deletes are not used, so a table
            // with no rows for the office passes silently.
            m_db.ExecuteDeleteN("stock_begin", "ocode", _code);
            m_db.ExecuteDeleteN("stock_current", "ocode", _code);
            m_db.ExecuteDeleteN("product_d", "ocode", _code);
            m_db.ExecuteDeleteN("office_x_storehouse", "ocode", _code);
            m_db.ExecuteDeleteN("multi_price", "ocode", _code);
            m_db.ExecuteDeleteN("stock_check", "ocode", _code);
            m_db.ExecuteDeleteN("stock_edit", "ocode", _code);
            m_db.ExecuteDeleteN("account_cust", "ocode", _code);
            m_db.ExecuteDeleteN("account_yearly_bs", "ocode", _code);
            m_db.ExecuteDeleteN("account_yearly_cust", "ocode", _code);
            m_db.ExecuteDeleteN("account_yearly_is", "ocode", _code);
            m_db.ExecuteDeleteN("account_yearly_salecost", "ocode", _code);
            m_db.ExecuteDeleteN("credit_card", "ocode", _code);
            m_db.ExecuteDeleteN("event_price", "ocode", _code);
            m_db.ExecuteDeleteN("ocustlink", "ocode_from", _code);
            m_db.ExecuteDeleteN("ocustlink", "ocode_to", _code);
            m_db.ExecuteDeleteN("office_x_product_category", "ocode", _code);
            m_db.ExecuteDeleteN("ordnotice", "ocode", _code);
            m_db.ExecuteDeleteN("point_edit", "ocode", _code);
            m_db.ExecuteDeleteN("posmoney", "ocode", _code);
            m_db.ExecuteDeleteN("product_buy", "ocode", _code);
            m_db.ExecuteDeleteN("product_loadplace", "ocode", _code);
            m_db.ExecuteDeleteN("salehold", "ocode", _code);

            // Only this last delete decides the result: zero affected rows shows the
            // delete-failure message and returns false.
            if (m_db.ExecuteDeleteN(TableName, KeyField, _code) <= 0)
            {
                MessageBox.Show(Resources.MSG_DEL_FAIL);
                return false;
            }

            // Refreshes the shared count after the office row is gone.
            GetCountAll(m_db, true);

            return true;
        }

        /// <summary>
        /// Checks run in a fixed order, and the first failure returns false, so the user sees one
        /// message, for the earliest problem. The order is: base checks, required and maximum
        /// lengths, add-on lengths, formats, uniqueness, and on insert the code range.
        /// </summary>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (!base.IsValidInput(_saveMode, _dtRow))
            {
                return false;
            }

            if (!IsValidCaseRequired(Resources.Str00288, "comp_name", _dtRow))
            {
                return false;
            }

            if (!IsValidCaseMaxLength(Resources.Str00288, "comp_name", _dtRow, 70))
            {
                return false;
            }

            if (!IsValidCaseMaxLength(Resources.Str01156, "ceo_name", _dtRow, 30))
            {
                return false;
            }

            // comp_sn may be up to 20 characters when OptOverCompSn is on and up to 14 otherwise;
            // a 15-character value passes only with the option on.
            if (!GVar.ConfigDB.OptOverCompSn)
            {
                if (!IsValidCaseMaxLength(Resources.Str00295, "comp_sn", _dtRow, 14))
                {
                    return false;
                }
            }
            else
            {
                if(!IsValidCaseMaxLength(Resources.Str00295, "comp_sn", _dtRow, 20))
                {
                    return false;
                }
            }
            
            if (!IsValidCaseMaxLength(Resources.Str00302, "sub_comp_sn", _dtRow, 4))
            {
                return false;
            }

            if (!IsValidCaseMaxLength(Resources.Str00292, "zipcode", _dtRow, 7))
            {
                return false;
            }

            if (!IsValidCaseMaxLength(Resources.Str00293, "addr_m", _dtRow, 150))
            {
                return false;
            }

            if (!IsValidCaseMaxLength(Resources.Str00296, "addr_d", _dtRow, 100))
            {
                return false;
            }

            if (!IsValidCaseMaxLength(Resources.Str00297, "biz_status", _dtRow, 40))
            {
                return false;
            }

            if (!IsValidCaseMaxLength(Resources.Str00298, "biz_item", _dtRow, 40))
            {
                return false;
            }

            if (!IsValidCaseMaxLength(Resources.Str03735, "telno1", _dtRow, 20))
            {
                return false;
            }

            if (!IsValidCaseMaxLength(Resources.Str01712, "telno2", _dtRow, 20))
            {
                return false;
            }

            if (!IsValidCaseMaxLength(Resources.Str00189, "faxno", _dtRow, 20))
            {
                return false;
            }

            if (!IsValidCaseMaxLength(Resources.Str00294, "hpno", _dtRow, 20))
            {
                return false;
            }

            if (!IsValidCaseMaxLength(Resources.Str00126, "remarks", _dtRow, 100))
            {
                return false;
            }

            if (!IsValidCaseMaxLength(Resources.Str00191, "email", _dtRow, 50))
            {
                return false;
            }

            if (!IsValidCaseMaxLength(Resources.Str00307, "tax_charge_name", _dtRow, 30))
            {
                return false;
            }

            if (!IsValidCaseMaxLength(Resources.Str03737, "tax_charge_hpno", _dtRow, 20))
            {
                return false;
            }

            if (!IsValidCaseMaxLength(Resources.Str03736, "tax_charge_email", _dtRow, 50))
            {
                return false;
            }
            // Animal-trace lengths are checked only with that add-on on, matching when its columns
            // are written.
            if (GVar.ConfigDB.AddonAnimalTrace)
            {
                if (!IsValidCaseMaxLength("축산물 이력관리시스템 아이디", "animal_trace_id_cattle", _dtRow, 20))
                {
                    return false;
                }
                if (!IsValidCaseMaxLength("축산물 이력관리시스템 아이디", "animal_trace_id_pig", _dtRow, 20))
                {
                    return false;
                }
                if (!IsValidCaseMaxLength("축산물 이력관리시스템 아이디", "animal_trace_id_chicken", _dtRow, 20))
                {
                    return false;
                }
                if (!IsValidCaseMaxLength("축산물 이력관리시스템 아이디", "animal_trace_id_egg", _dtRow, 20))
                {
                    return false;
                }
                if (!IsValidCaseMaxLength("축산물 이력관리시스템 비밀번호", "animal_trace_pw_cattle", _dtRow, 20))
                {
                    return false;
                }
                if (!IsValidCaseMaxLength("축산물 이력관리시스템 비밀번호", "animal_trace_pw_pig", _dtRow, 20))
                {
                    return false;
                }
                if (!IsValidCaseMaxLength("축산물 이력관리시스템 비밀번호", "animal_trace_pw_chicken", _dtRow, 20))
                {
                    return false;
                }
                if (!IsValidCaseMaxLength("축산물 이력관리시스템 비밀번호", "animal_trace_pw_egg", _dtRow, 20))
                {
                    return false;
                }
                if (!IsValidCaseMaxLength("축산물 이력관리시스템 신고인 인허가번호", "animal_auto_no_chicken", _dtRow, 11))
                {
                    return false;
                }
                if (!IsValidCaseMaxLength("축산물 이력관리시스템 신고인 인허가번호", "animal_auto_no_egg", _dtRow, 11))
                {
                    return false;
                }
                if (!IsValidCaseMaxLength("축산물 이력관리시스템 신고인 농장식별번호", "animal_farm_id_no_chicken", _dtRow, 6))
                {
                    return false;
                }
                if (!IsValidCaseMaxLength("축산물 이력관리시스템 신고인 농장식별번호", "animal_farm_id_no_egg", _dtRow, 6))
                {
                    return false;
                }
                if (!IsValidCaseMaxLength("축산물 이력관리시스템 신고인 인허가번호", "animal_sysid_cattle", _dtRow, 20))
                {
                    return false;
                }
                if (!IsValidCaseMaxLength("축산물 이력관리시스템 신고인 인허가번호", "animal_bplcmanageno_cattle", _dtRow, 20))
                {
                    return false;
                }
                if (!IsValidCaseMaxLength("축산물 이력관리시스템 신고인 인허가번호", "animal_sysid_pig", _dtRow, 20))
                {
                    return false;
                }
                if (!IsValidCaseMaxLength("축산물 이력관리시스템 신고인 인허가번호", "animal_bplcmanageno_pig", _dtRow, 20))
                {
                    return false;
                }
            }
            // 지역배출권 거래제
            if (GVar.ConfigDB.AddonRenlevik)
            {
                if (!IsValidCaseMaxLength(Resources.Str03737, "renlevik_id", _dtRow, 20))
                {
                    return false;
                }
                if (!IsValidCaseMaxLength(Resources.Str03737, "renlevik_pw", _dtRow, 20))
                {
                    return false;
                }
            }
            // The comp_sn format check through DataVerify.IsValidSaUpJuMinNumb can be switched off
            // by IsSkipValidation for this field; the length check above still applies either way.
            if (!IsSkipValidation("comp_sn"))
            {
                if (!IsValidFormat(MjLib.DataVerify.IsValidSaUpJuMinNumb, Resources.Str00295, "comp_sn", _dtRow, true))
                {
                    return false;
                }
            }

            //종사업장일경우는 값이 채워져 있는지 확인해준다.
            if (!IsValidFormatSubCompSn(Resources.Str00302, "sub_comp_sn", _dtRow))
            {
                return false;
            }

            // zipcode, email and tax_charge_email are checked against DataVerify format rules only
            // after their lengths have passed.
            if (!IsValidFormat(MjLib.DataVerify.IsValidZipCode, Resources.Str00292, "zipcode", _dtRow, true))
            {
                return false;
            }

            if (!IsValidFormat(DataVerify.IsValidEmail, Resources.Str00191, "email", _dtRow, true))
            {
                return false;
            }

            if (!IsValidFormat(DataVerify.IsValidEmail, Resources.Str03736, "tax_charge_email", _dtRow, true))
            {
                return false;
            }

            // comp_name and comp_sn must each pass a uniqueness check across offices, run with the
            // current save mode.
            if (!IsValidCaseUniq(Resources.Str00288, "comp_name", _dtRow, true, true, _saveMode, "", false, false))
            {
                return false;
            }

            if (!IsValidCaseUniq(Resources.Str00295, "comp_sn", _dtRow, true, true, _saveMode, "", false, false))
            {
                return false;
            }

            // A code is checked only when the user supplied one on insert: it must lie within 1 to
            // 9999 and must not be in use. A DBNull code passes here and is assigned later by
            // GetNewCode in InsertRow. For example, 10000 fails the range check, while an empty
            // code passes. On edit no code check is made.
            if (_saveMode == SaveMode.ADDNEW)
            {
                if (_dtRow[KeyField] != DBNull.Value)
                {
                    if (!IsValidCaseRange(Resources.Str00270, KeyField, _dtRow, CODE_MIN, CODE_MAX))
                    {
                        return false;
                    }
                    if (!IsValidCaseUniq(Resources.Str00270, KeyField, _dtRow, false, false, _saveMode, "", false, false))
                    {
                        return false;
                    }
                }
            }
            else // EDIT
            {
            }

            return true;
        }

        public override bool IsValidDelete(string _code)
        {
            if (!base.IsValidDelete(_code))
            {
                return false;
            }

            // Office 1 is the default office and cannot be deleted. The comparison is on text, so
            // exactly "1" is blocked.
            if (_code == "1")
            {
                MessageBox.Show(Resources.MSG_DONT_DEL_DEF_DATA);
                return false;
            }

            // Each row holds a table, the column in it that refers to an office, and a resource
            // label for the message. stock_move and stock_move_plan appear twice because they
            // refer to offices through both ocode_o and ocode_i. IsOkForeignKeyChecks receives the
            // whole list with the office code.
            string[,] sqls =
            {
                {"accountbook_m", "ocode", Resources.Str00739}, {"bankbook", "ocode", Resources.Str03740},
                {"billnote", "ocode", Resources.Str00247}, {"buy_m", "ocode", Resources.Str01035},
                {"buy_ord_m", "ocode", Resources.Str01924}, {"buy_tax_m", "ocode", Resources.Str03738},
                {"cashbook", "ocode", Resources.Str03739}, {"customers", "ocode", Resources.Str00705},
                {"employees", "ocode", Resources.Str00792}, {"estimate_m", "ocode", Resources.Str00211},
                {"payment", "ocode", Resources.Str00804}, {"receive", "ocode", Resources.Str00803},
                {"sale_m", "ocode", Resources.Str01036}, {"sale_ord_m", "ocode", Resources.Str01923},
                {"sale_tax_m", "ocode", Resources.Str03744}, {"stock_move", "ocode_o", Resources.Str03743},
                {"stock_move", "ocode_i", Resources.Str03746}, {"stock_move_plan", "ocode_o", Resources.Str03745},
                {"stock_move_plan", "ocode_i", Resources.Str03741}, {"constrt", "ocode", Resources.Str03742},
                {"depart", "ocode", Resources.Str01781}
            };

            if (!IsOkForeignKeyChecks(_code, sqls, true))
            {
                return false;
            }

            //창고는따로 삭제 체크해준다
            int officeCode;
            int.TryParse(_code, out officeCode);
            // Uses the same single-link storehouse query as DeleteRow and asks
            // StoreHousesTable.IsValidDelete about each result, so DeleteRow can later remove them
            // with validation skipped.
            string sql = "SELECT a.scode" +
                         " FROM office_x_storehouse a INNER JOIN" +
                         " (SELECT scode FROM office_x_storehouse GROUP BY scode HAVING COUNT(*) = 1) b ON a.scode = b.scode" +
                         " WHERE a.ocode = " + officeCode;
            DataTable dt = m_db.GetDataTable(sql);
            if (dt != null)
            {
                var tbl = new StoreHousesTable(m_db);
                foreach (DataRow dr in dt.Rows)
                {
                    if (!tbl.IsValidDelete(dr["scode"].ToString()))
                    {
                        MessageBox.Show(Resources.Str03899);
                        dt.Dispose();
                        return false;
                    }
                }
                dt.Dispose();
            }

            return true;
        }

        public override DataRow GetNewRow(DataTable _dtTable)
        {
            DataRow dr = base.GetNewRow(_dtTable);
            // New offices default their open date to today, set after the base class has created
            // the row.
            dr["opendate"] = DateTime.Today;
            return dr;
        }

        /// <summary>
        /// Returns comp_name for an office code from the shared OfficesTable.Names dictionary,
        /// loading it on demand. When no dictionary is cached, all offices are read through
        /// GVar.Db, not the _db argument, and cached for ten minutes. When a dictionary is cached
        /// but lacks the code, only that office is read through _db and added. int.Parse throws for
        /// a non-numeric _code.
        /// </summary>
        public static string GetName(string _code, Database _db)
        {
            ObjectCache cache = MemoryCache.Default;
            var offices = cache["OfficesTable.Names"] as Dictionary<int, string>;
            string retName = string.Empty;
            if (offices == null)
            {
                string sql = $"SELECT code, comp_name FROM {TABLE_NAME}";

                DataTable dt = GVar.Db.GetDataTable(sql, true);

                offices = new Dictionary<int, string>();

                foreach (DataRow dr in dt.Rows)
                {
                    offices.Add((int)dr[CODE_FIELD], dr["comp_name"].ToString());
                }

                CacheItemPolicy policy = new CacheItemPolicy();
                policy.AbsoluteExpiration = DateTimeOffset.UtcNow.AddMinutes(10);

                // MemoryCache.Add leaves an entry already stored by another caller in place, while
                // Set below replaces it; either way later calls share the same dictionary object.
                cache.Add("OfficesTable.Names", offices, policy);

                // TryGetValue sets retName to null when the code is missing, so after a full load
                // an unknown code returns null, whereas the branch below returns an empty string
                // for a code not in the table.
                offices.TryGetValue(int.Parse(_code), out retName);
            }
            else
            {
                if (offices.TryGetValue(int.Parse(_code), out retName))
                {
                    return retName;
                }


                string sql = $"select comp_name from {TABLE_NAME} where code = {_code}";
                object value = _db.ExecuteScalarObject(sql);
                if (value != null)
                {
                    retName = value.ToString();

                    // The name is added to the cached dictionary in place, and Set then stores it
                    // again with a fresh ten-minute expiration.
                    offices.Add(int.Parse(_code), retName);


                    CacheItemPolicy policy = new CacheItemPolicy();
                    policy.AbsoluteExpiration = DateTimeOffset.UtcNow.AddMinutes(10);

                    cache.Set("OfficesTable.Names", offices, policy);
                }
            }



            return retName;
        }

        #region ======== Support Function Of FillComboBoxUtil ========

        /// <summary>
        /// GetFillComboBoxData의 _iType (0: 모든 사업장, 1: 주사업장 내사업장만)
        /// </summary>
        public enum OfficeKindType { Offices = 0, OfficesDirector = 1 }

        /// <summary>offices.officestype (AddonRegisterWindow.ShopLinkerAndPoints's column comment, officessavewindow's combo order): 0 본사, 1 총판, 2 지점.</summary>
        public enum OfficesType { HEAD = 0, AGENCY = 1, OFFICE = 2 }

        /// <summary>Column names of offices as the office save window indexes its row (data_creator_name / data_updater_name come from its join).</summary>
        public const string FLD_ADDR_D = "addr_d";
        public const string FLD_ADDR_M = "addr_m";
        public const string FLD_BIZ_ITEM = "biz_item";
        public const string FLD_BIZ_STATUS = "biz_status";
        public const string FLD_CEO_NAME = "ceo_name";
        public const string FLD_CODE = "code";
        public const string FLD_COLOR_CODE = "color_code";
        public const string FLD_COMP_NAME = "comp_name";
        public const string FLD_COMP_SN = "comp_sn";
        public const string FLD_DATA_CREATED = "data_created";
        public const string FLD_DATA_CREATOR = "data_creator";
        public const string FLD_DATA_CREATOR_NAME = "data_creator_name";
        public const string FLD_DATA_UPDATED = "data_updated";
        public const string FLD_DATA_UPDATER = "data_updater";
        public const string FLD_DATA_UPDATER_NAME = "data_updater_name";
        public const string FLD_EMAIL = "email";
        public const string FLD_HIDDEN = "hidden";
        public const string FLD_OPENDATE = "opendate";
        public const string FLD_REMARKS = "remarks";
        public const string FLD_SUB_COMP_SN = "sub_comp_sn";
        public const string FLD_TAX_CHARGE_EMAIL = "tax_charge_email";
        public const string FLD_TAX_CHARGE_HPNO = "tax_charge_hpno";
        public const string FLD_TAX_CHARGE_NAME = "tax_charge_name";
        public const string FLD_ZIPCODE = "zipcode";

        /// <summary>
        /// Describes the office list for a combo box, with _iType selecting the query. Type 0 lets
        /// FillComboBoxUtil assemble the query from table, select, where and order parts, while
        /// types 1 and 2 set a complete FullSql. Any other type returns an empty FillComboBoxData.
        /// Items use code as the value and show "[code] name"; code 12 with name X gives "[12] X".
        /// </summary>
        public static FillComboBoxData GetFillComboBoxData(bool _isFillHiddenData = false, int _iType = 0, string _where = "")
        {
            string sql = string.Empty;

            var rc = new FillComboBoxData();

            if (_iType == 0)
            {
                rc.TableName = TABLE_NAME;
                rc.ValueField = CODE_FIELD;
                rc.DisplayField = "comp_name";
                rc.SqlSelect = "CONCAT('[', code, '] ', comp_name) AS comp_name";

                // Hidden offices are left out unless requested. An extra _where filter is joined
                // with AND, as in hidden = 0 AND office_cate_code = 2, or stands alone when hidden
                // rows are included.
                if (!_isFillHiddenData)
                {
                    rc.SqlWhere = "hidden = 0";
                }
                if (!string.IsNullOrEmpty(_where))
                {
                    if (string.IsNullOrEmpty(rc.SqlWhere))
                    {
                        rc.SqlWhere = _where;
                    }
                    else
                    {
                        rc.SqlWhere += " AND " + _where;
                    }
                }
                rc.SqlOrderBy = CODE_FIELD;
            }
            else if (_iType == 1) //주사업장 내사업장만
            {
                // Type 1 lists offices linked as sub_ocode under the logged-in user's office in
                // office_x_office. That includes the office itself when CreateOfficeXOffice has
                // added its self link.
                sql = "";
                sql = "SELECT a.code, CONCAT('[', a.code, '] ', a.comp_name) AS comp_name";
                sql += " FROM offices AS a";
                sql += " INNER JOIN office_x_office AS b ON a.code = b.sub_ocode";
                sql += " WHERE";
                sql += " b.ocode = " + GVar.LoginUser.OfficeCode;
                if (!_isFillHiddenData)
                {
                    sql += " AND a.hidden = 0";
                }
                // In this branch and in type 2, the _where text is stored in SqlWhere while the
                // query itself is taken from FullSql.
                if (!string.IsNullOrEmpty(_where))
                {
                    if (string.IsNullOrEmpty(rc.SqlWhere))
                    {
                        rc.SqlWhere = _where;
                    }
                    else
                    {
                        rc.SqlWhere += " AND " + _where;
                    }
                }
                sql += " ORDER BY a.code";

                rc.FullSql = sql;

                rc.ValueField = CODE_FIELD;
                rc.DisplayField = "comp_name";
            }
            else if (_iType == 2) //관리사무소 조직만
            {
                // Type 2 lists offices whose officestype is 1, the AGENCY value of OfficesType.
                sql = "";
                sql = "SELECT a.code, CONCAT('[', a.code, '] ', a.comp_name) AS comp_name";
                sql += " FROM offices AS a";
                sql += " WHERE";
                sql += " a.officestype = 1";
                if (!_isFillHiddenData)
                {
                    sql += " AND a.hidden = 0";
                }
                if (!string.IsNullOrEmpty(_where))
                {
                    if (string.IsNullOrEmpty(rc.SqlWhere))
                    {
                        rc.SqlWhere = _where;
                    }
                    else
                    {
                        rc.SqlWhere += " AND " + _where;
                    }
                }
                sql += " ORDER BY a.code";

                rc.FullSql = sql;

                rc.ValueField = CODE_FIELD;
                rc.DisplayField = "comp_name";
            }
            return rc;
        }
        #endregion ======== Support Function Of FillComboBoxUtil ========

        #region ======== Find Support Functions ========

        /// <summary>
        /// Connects offices to the generic find box: it opens OfficesFindWindow with the given
        /// parameters, reads code and comp_name from the chosen row, and resolves a code to a name
        /// through the cached GetName.
        /// </summary>
        internal class DataFind : IFindBox
        {
            public System.Windows.Window GetFindWindow(object _parms)
            {
                return new OfficesFindWindow(_parms);
            }

            public FindWindowParamsBase GetFindParams()
            {
                return new OfficesFindWindow.Params(string.Empty);
            }

            public void SetFindedData(out string _code, out string _name, DataRow _dtRow)
            {
                _code = _dtRow[CODE_FIELD].ToString();
                _name = _dtRow["comp_name"].ToString();
            }

            public string GetNameByCode(string _code, Database _db)
            {
                return GetName(_code, _db);
            }
        }

        #endregion ======== Find Support Functions ========

        /// <summary>
        /// Queries only on the first call, while m_countAll is -1, or when _isRefresh is true.
        /// Because the value is static, rows added or removed outside InsertRow and DeleteRow are
        /// not seen until a refresh.
        /// </summary>
        public static int GetCountAll(Database _db, bool _isRefresh = false)
        {
            if (_isRefresh || m_countAll == -1)
            {
                m_countAll = _db.GetRowCount(TABLE_NAME);
            }
            return m_countAll;
        }

        // 도장 파일을 저장한다.
        //
        // 반환값
        //  - 파일이 없으면 string.Empty
        //  - 파일이 있으면 파일 경로
        public static string GetSealFilePath(Database _db, DataRow _dtRow)
        {
            // The row must carry seal_img1 as bytes together with seal_img1_type, code and a
            // non-null data_updated. GetFileFromBlob receives the bytes with data_updated, and a
            // false result also yields an empty string.
            if (_dtRow["seal_img1"] == DBNull.Value)
            {
                return string.Empty;
            }

            string filePath = GetDownloadFileFullPath(_dtRow["seal_img1_type"].ToString(), _db.DbName, TABLE_NAME, "seal_img1", _dtRow[CODE_FIELD].ToString());
            if (GetFileFromBlob((byte[])_dtRow["seal_img1"], filePath, (DateTime)_dtRow["data_updated"]))
            {
                return filePath;
            }
            return string.Empty;
        }

        // 도장 파일을 저장한다.
        //
        // 반환값
        //  - 파일이 없으면 null
        //  - 파일이 있으면 파일 경로
        public static string GetSealFilePath(Database _db, int _officeCode)
        {
            // Unlike the row overload, this one returns null rather than an empty string when
            // there is no file. It first reads only the type and data_updated, leaving the blob
            // out, and returns the existing file when IsLastUpdatedFile reports it current for
            // that time.
            string sql = $"SELECT seal_img1_type, data_updated FROM offices WHERE code = {_officeCode} AND seal_img1 IS NOT NULL";
            var dr = _db.GetDataRow(sql);
            if (dr == null)
            {
                return null;
            }
            // A seal with no stored type yields no path, since the type is passed to
            // GetDownloadFileFullPath to build the path.
            if (dr["seal_img1_type"].ToString() == string.Empty)
            {
                return null;
            }

            // data_updated must hold a DateTime; the cast would throw on DBNull.
            DateTime updatedTime = (DateTime) dr["data_updated"];

            string filePath = GetDownloadFileFullPath(dr["seal_img1_type"].ToString(), _db.DbName, TABLE_NAME, "seal_img1", _officeCode.ToString());
            if (IsLastUpdatedFile(filePath, updatedTime))
            {
                return filePath;
            }

            // 가장 최근에 갱신되지 않은 경우만 blob에서 파일을 내려받는다.
            sql = $"SELECT seal_img1 FROM offices WHERE code = {_officeCode}";
            // This query has no IS NOT NULL filter, so a seal removed between the two queries
            // comes back as DBNull and yields null.
            object blob = _db.ExecuteScalarObject(sql);
            if (dr == null || blob == DBNull.Value)
            {
                return null;
            }
            if (GetFileFromBlob((byte[])blob, filePath, updatedTime))
            {
                return filePath;
            }
            return null;
        }

        // 도장 이미지를 컨트롤에 표시한다.
        public static void GetSealToImage(Database _db, int _officeCode, System.Windows.Controls.Image _imgControl)
        {
            // The control is cleared first, so an office without a readable seal shows nothing
            // rather than the previous image.
            _imgControl.Source = null;
            byte[] buff = GetSealArray(_db, _officeCode);
            if (buff == null)
            {
                return;
            }
            BlobToImage(buff, _imgControl);
        }

        // 도장 파일을 읽어 바이트 배열로 반환한다.
        public static byte[] GetSealArray(Database _db, int _officeCode)
        {
            // Goes through GetSealFilePath(int), so the file is written or refreshed from the
            // database as needed before it is read. A read error is passed to
            // GMod.ExceptionCommon, and null is returned.
            string filePath = GetSealFilePath(_db, _officeCode);
            if (filePath == null)
            {
                return null;
            }
            byte[] buff = null;
            try
            {
                buff = File.ReadAllBytes(filePath);
            }
            catch (Exception exception)
            {
                GMod.ExceptionCommon(exception);
                return null;
            }
            return buff;
        }



        /// <summary>
        /// Adds two office_x_office rows for a new office, both with maintype 0: one linking the
        /// office to itself and one placing it under office 1. For new code 12 the rows are (12,
        /// 12, 0) and (1, 12, 0). DeleteOfficeXOffice removes only maintype 1 rows, so these links
        /// stay. Both inserts run through GVar.Db rather than an instance connection.
        /// </summary>
        private static void CreateOfficeXOffice(int _newCode)
        {
            string sql = string.Empty;
            sql = "";
            sql += "INSERT INTO `office_x_office` (`ocode`, `sub_ocode`, `maintype`)";
            sql += "VALUES (";
            sql += " " + _newCode;
            sql += ", " + _newCode;
            sql += ", 0)";
            GVar.Db.ExecuteNonQuerySilent(sql);

            sql = "";
            sql += "INSERT INTO `office_x_office` (`ocode`, `sub_ocode`, `maintype`)";
            sql += "VALUES (";
            sql += " 1";
            sql += ", " + _newCode;
            sql += ", 0)";
            GVar.Db.ExecuteNonQuerySilent(sql);

        }

        /// <summary>
        /// Removes maintype 1 links where the office is the parent (_iType 0, matched on ocode) or
        /// the child (_iType 1, matched on sub_ocode). Rows with maintype 0, such as those
        /// CreateOfficeXOffice writes, are kept, and any other _iType does nothing. Rows are
        /// counted first, so the DELETE runs only when there is something to remove.
        /// </summary>
        public static void DeleteOfficeXOffice(int _iCode, int _iType)
        {
            string sql = string.Empty;
            if (_iType == 0)
            {
                sql = "ocode = " + _iCode;
                sql += " AND maintype = 1"; // 주사업장은 삭제안함
                if (GVar.Db.GetRowCount("office_x_office", sql) > 0)
                {
                    sql = "DELETE";
                    sql += " FROM office_x_office";
                    sql += " WHERE";
                    sql += " ocode = " + _iCode;
                    sql += " AND maintype = 1"; // 주사업장은 삭제안함
                    GVar.Db.ExecuteNonQuerySilent(sql);
                }
            }
            else if (_iType == 1)
            {
                sql = "sub_ocode = " + _iCode;
                sql += " AND maintype = 1"; // 주사업장은 삭제안함
                if (GVar.Db.GetRowCount("office_x_office", sql) > 0)
                {
                    sql = "DELETE";
                    sql += " FROM office_x_office";
                    sql += " WHERE";
                    sql += " sub_ocode = " + _iCode;
                    sql += " AND maintype = 1"; // 주사업장은 삭제안함
                    GVar.Db.ExecuteNonQuerySilent(sql);
                }
            }
        }
        /// <summary>
        /// Reads the animal-trace columns of office 1 only, returned as a single DataRow from
        /// GVar.Db; the office code is fixed in the query.
        /// </summary>
        public static DataRow GetAnimal_Trace_ID()
        {
            string sql = string.Empty;
            sql = "SELECT CODE, animal_sale_category, animal_trace_id, animal_trace_pw FROM offices WHERE CODE= 1 ";

            return GVar.Db.GetDataRow(sql);
        }

        // 조직의 오므시앗키를 불러온다.
        public static FillComboBoxData GetFillOmSiteKeyData(int _iOcode = 1)
        {
            // Lists the om_sitekey entries of one office, office 1 by default, for a combo box.
            // The value is om_sitekey.code and the text is "[category code] category name" from
            // om_category, sorted by category code. The inner join to offices means an unknown
            // office code gives an empty list.
            string sql = string.Empty;

            var rc = new FillComboBoxData();

            sql = "";
            sql = "SELECT a.code, CONCAT('[', b.code, '] ', b.name) AS omname";
            sql += " FROM om_sitekey AS a";
            sql += " INNER JOIN om_category AS b ON a.omcode = b.code";
            sql += " INNER JOIN offices AS o ON a.ocode = o.code";
            sql += " WHERE";
            sql += " o.code = " + _iOcode;

            sql += " ORDER BY b.code";

            rc.FullSql = sql;

            rc.ValueField = CODE_FIELD;
            rc.DisplayField = "omname";
            return rc;
        }

        // 조직의 OmSiteKey를 불러온다.
        public static DataTable GetOmSiteKeyDataTable(int _iOcode = 1)
        {
            // Returns the raw om_sitekey rows of one office with store_name, sorted by omcode,
            // without the category join used by GetFillOmSiteKeyData.
            string sql = string.Empty;

            sql = "";
            sql = "SELECT a.code, a.ocode, a.omcode";
            sql += " , a.store_name ";
            sql += " FROM om_sitekey AS a";
            sql += " WHERE";
            sql += " a.ocode = " + _iOcode;
            sql += " ORDER BY a.omcode";

            return GVar.Db.GetDataTable(sql);
        }
        //거래처 콤보박스 data GetFillComboBoxData_ValriNor
        public static FillComboBoxData GetFillComboBoxData_ValriNor()
        {
            // Lists customers linked from office 1 in ocustlink (ocode_from = 1). Each item shows
            // "[code] comp_name" with the customer code as value, and the list is sorted by name
            // rather than by code.
            string sql = string.Empty;

            var rc = new FillComboBoxData();

            sql = "SELECT b.code, CONCAT('[', b.code, '] ', b.comp_name) AS comp_name";
            sql += " FROM ocustlink AS a";
            sql += " INNER JOIN customers AS b ON a.ccode = b.code";
            sql += " WHERE";
            sql += " a.ocode_from = 1";
            sql += " ORDER BY b.comp_name";

            rc.FullSql = sql;

            rc.ValueField = CODE_FIELD;
            rc.DisplayField = "comp_name";

            return rc;
        }

        /// <summary>
        /// 워터마크 파일을 저장하고 경로를 리턴한다.
        /// </summary>
        /// <returns>파일 경로</returns>
        public static string GetWatermarkFilePath(Database _db, DataRow _dtRow)
        {
            // Mirrors the seal row overload for watermark_img1. It returns an empty string when
            // the row has no watermark or GetFileFromBlob fails, and the path otherwise; the row's
            // data_updated is passed along with the bytes.
            if (_dtRow["watermark_img1"] == DBNull.Value)
            {
                return string.Empty;
            }
            // 가장 최근에 갱신되지 않은 경우만 blob에서 파일을 내려받는다.
            string filePath = GetDownloadFileFullPath(_dtRow["watermark_img1_type"].ToString(), _db.DbName, TABLE_NAME, "watermark_img1", _dtRow[CODE_FIELD].ToString());
            if (GetFileFromBlob((byte[])_dtRow["watermark_img1"], filePath, (DateTime)_dtRow["data_updated"]))
            {
                return filePath;
            }
            return string.Empty;
        }

        /// <summary>
        /// db에서 사업장 워터마크 정보를 가져온 후 최신 파일이 없으면 blob에서 파일을 만든다.
        /// </summary>
        /// <returns>파일 경로</returns>
        public static string GetWatermarkFilePath(Database _db, int _officeCode)
        {
            // 이미지가 오래된 경우 파일을 내려받기 위해서 최종 갱신시간 정보를 먼저 가져온다.
            string sql = $"SELECT watermark_img1_type, data_updated FROM offices WHERE code = {_officeCode} AND watermark_img1 IS NOT NULL";
            var dr = _db.GetDataRow(sql);
            // Returns null, not an empty string, when the office has no watermark or no type, or
            // when the file cannot be produced, matching GetSealFilePath(int).
            if (dr == null)
            {
                return null;
            }
            if (dr["watermark_img1_type"].ToString() == string.Empty)
            {
                return null;
            }

            // data_updated must hold a DateTime; the cast would throw on DBNull.
            DateTime updatedTime = (DateTime)dr["data_updated"];

            string filePath = GetDownloadFileFullPath(dr["watermark_img1_type"].ToString(), _db.DbName, TABLE_NAME, "watermark_img1", _officeCode.ToString());
            if (IsLastUpdatedFile(filePath, updatedTime))
            {
                return filePath;
            }

            // 가장 최근에 갱신되지 않은 경우만 blob에서 파일을 내려받는다.
            sql = $"SELECT watermark_img1 FROM offices WHERE code = {_officeCode}";
            object blob = _db.ExecuteScalarObject(sql);
            // The blob query has no IS NOT NULL filter, so a watermark removed between the two
            // queries comes back as DBNull and yields null.
            if (dr == null || blob == DBNull.Value)
            {
                return null;
            }
            if (GetFileFromBlob((byte[])blob, filePath, updatedTime))
            {
                return filePath;
            }
            return null;
        }
    }
}
