/*
 * Updates, deletes and validates product data held in a master table, product_m, and a per-office
 * detail table, product_d. Most update methods build an UPDATE from a DataRow with the m_db append
 * helpers and run it. They then snapshot the rows before and after into the shared GetBeforeTable
 * and GetAfterTable fields, compare them with CompareBeforeAfter, write the change log and clear
 * those fields. DeleteRow validates, detaches the product from products whose boru_code or
 * box_code point at it, deletes dependent rows and then the master row. IsValidInput chains
 * required, length and uniqueness checks and returns false at the first one that fails.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Data.SqlClient;
using System.Data;
using MjWpfForms;
using MjWpfForms.ZipCode;
using J3Main.DbObject;
using J3Main.BaseClasses;

namespace J3Main.DbObject
{
    partial class ProductTable : TableBase
    {
        /// <summary>
        ///  A사업장 상품 수정 -> 전체사업장 상품 수정 
        /// </summary>
        /// <param name="_dtRow"></param>
        /// <param name="_isCheckedValidity"></param>
        /// <returns></returns>
        public bool UpdateProductDetTable_TotalOffice(DataRow _dtRow, bool _isCheckedValidity = false)
        {

            // Callers that have already validated the row pass true to skip IsValidInput.
            // Otherwise an invalid row ends the method before any SQL runs.
            if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow))
            {
                return false;
            }

            string sql = string.Empty;
            bool isReturn = false;

            DataTable officeTable = null;
            // The office codes come from the offices table, grouped so each appears once. With no
            // offices there is nothing to update, so the method returns false without touching
            // product_d.
            sql = "select code from offices group by code";
            officeTable = m_db.GetDataTable(sql);
            if (officeTable.Rows.Count == 0)
            {
                return false;
            }

            // The before snapshot is read by the row's pcode with 0 for both remaining arguments.
            // It must come before any UPDATE so that CompareBeforeAfter sees the old values.
            GetBeforeTable = GetUpdateQueryResult(DET_TABLE_NAME, int.Parse(_dtRow["pcode"].ToString()), 0, 0);

            // Under any of these add-on settings each office row gets its own UPDATE. This lets
            // per-office price rules and per-office recalculation run. Otherwise a single
            // statement updates the product for every office at once.
            if ((GVar.ConfigDB.AddonBoxManage2) 
                || (GVar.ConfigDB.AddonProductSet && bool.Parse(GVar.ConfigDB.GetValue("세트상품단가자동계산여부", "False"))) 
                || (GVar.ConfigDB.AddonMarsaYn) || (GVar.ConfigDB.AddonHanForYu))             // 신박스권역용
            {
                for (int i = 0; i < officeTable.Rows.Count; i++)
                {
                    DataRow dr = officeTable.Rows[i];

                    sql = string.Empty;
                    // A new StringBuilder for each office keeps SET clauses built for an earlier
                    // office out of this statement.
                    StringBuilder sb = new StringBuilder();

                    sql = "UPDATE product_d SET ";

                    // Under AddonHanForYu every office except office 1 gets a shifted price set:
                    // buyprice takes the row's saleprice, and both saleprice and baseprice take
                    // the row's baseprice. Office 1 keeps the row's prices as they are.
                    if (GVar.ConfigDB.AddonHanForYu && GMod.ConvertToInt(dr["code"]) != 1)
                    {
                        // Worked example for an office other than 1, with a row of buyprice 100,
                        // saleprice 120 and baseprice 150: the office gets buyprice 120, saleprice
                        // 150 and baseprice 150.
                        m_db.UpdateAppendN(sb, "buyprice", _dtRow["saleprice"]);
                        m_db.UpdateAppendN(sb, "saleprice", _dtRow["baseprice"]);
                        m_db.UpdateAppendN(sb, "baseprice", _dtRow["baseprice"]);
                    }
                    else
                    {
                        m_db.UpdateAppendN(sb, _dtRow, "buyprice");
                        m_db.UpdateAppendN(sb, _dtRow, "saleprice");
                        m_db.UpdateAppendN(sb, _dtRow, "baseprice");
                    }

                    m_db.UpdateAppendN(sb, _dtRow, "sale_charge_code");
                    m_db.UpdateAppendN(sb, _dtRow, "data_updater");

                    if (GVar.ConfigDB.AddonJejoPro)
                    {
                        m_db.UpdateAppendN(sb, _dtRow, "makeprice");
                    }

                    // where
                    sb.AppendFormat(" WHERE {0} = {1} and {2} = {3}", DET_TABLE_PK, _dtRow["code"], "ocode", dr["code"]);

                    // The WHERE pairs the row's product key with this office's code. Each
                    // statement can therefore change at most the product_d rows of one office.
                    sql += sb.ToString();

                    // If any office's UPDATE changes no rows, the loop stops and the method
                    // returns false. Offices later in the table are then not updated, and a true
                    // left by earlier offices is overwritten.
                    if (m_db.ExecuteNonQuery(sql) <= 0)
                    {
                        isReturn = false;
                        break;
                    }

                    // 자동계산
                    if (GVar.ConfigDB.AddonBoxManage2 && bool.Parse(GVar.ConfigDB.GetValue("신박스단가자동계산여부", "False")))
                    {
                        // Recalculation runs after this office's UPDATE so that
                        // AutoUpdateProductPrice_Boru_Box reads the new buyprice and saleprice
                        // from product_d for the same office.
                        AutoUpdateProductPrice_Boru_Box(_dtRow["code"].ToString(), dr["code"].ToString());
                    }

                    if ((GVar.ConfigDB.AddonProductSet && bool.Parse(GVar.ConfigDB.GetValue("세트상품단가자동계산여부", "False"))) || GVar.ConfigDB.AddonMarsaYn)
                    {
                        // Both codes go through int.Parse, so a product or office code that is not
                        // an integer throws FormatException here.
                        SetAutoCal(m_db, int.Parse(_dtRow["code"].ToString()), int.Parse(dr["code"].ToString().ToString()));
                    }
                    // isReturn is set to true only after an office's update has changed rows. A
                    // loop that finishes therefore returns true, and a break leaves it false.
                    isReturn = true;
                } // end for
            }
            else
            {
                string sqlUP = string.Empty;
                StringBuilder sbb = new StringBuilder();

                sqlUP = "UPDATE product_d SET ";

                m_db.UpdateAppendN(sbb, _dtRow, "buyprice");
                m_db.UpdateAppendN(sbb, _dtRow, "saleprice");
                m_db.UpdateAppendN(sbb, _dtRow, "baseprice");

                m_db.UpdateAppendN(sbb, _dtRow, "sale_charge_code");
                m_db.UpdateAppendN(sbb, _dtRow, "data_updater");

                if (GVar.ConfigDB.AddonJejoPro)
                {
                    m_db.UpdateAppendN(sbb, _dtRow, "makeprice");
                }

                // where
                sbb.AppendFormat(" WHERE {0} = {1} ", DET_TABLE_PK, _dtRow["code"]);

                // This WHERE filters only on the product key, so one statement sets the same
                // prices on that product's rows for every office.
                sqlUP += sbb.ToString();

                // Zero affected rows counts as failure, for example when no product_d row has this
                // key.
                if (m_db.ExecuteNonQuery(sqlUP) <= 0)
                {
                    isReturn = false;
                }
                else
                {
                    isReturn = true;
                }
            } // end if

            // The after snapshot is read only if a before snapshot exists. Logging runs whether or
            // not the update succeeded, and CompareBeforeAfter is called only when both snapshots
            // have rows.
            if (GetBeforeTable != null)
            {
                GetAfterTable = GetUpdateQueryResult(DET_TABLE_NAME, int.Parse(_dtRow[DET_TABLE_PK].ToString()), 0, 0);
            }

            if (GetBeforeTable != null && GetBeforeTable.Rows.Count > 0 && GetAfterTable != null && GetAfterTable.Rows.Count > 0)
            {
                GetProductLogTable = CompareBeforeAfter(GetBeforeTable, GetAfterTable, int.Parse(_dtRow[DET_TABLE_PK].ToString()), 0);
            }

            if (GetProductLogTable != null && GetProductLogTable.Rows.Count > 0)
            {
                // The whole log table goes to WriteUpdatedLog_TotalOffice in one call, rather than
                // row by row as in the single-office methods.
                WriteUpdatedLog_TotalOffice(GetProductLogTable, DET_TABLE_NAME, ProductTable.window_name, ProductTable.remarks);
            }

            // These fields are shared with the other update and delete methods. Clearing them
            // stops the next call from comparing against stale snapshots.
            GetBeforeTable = null;
            GetAfterTable = null;
            GetProductLogTable = null;

            if (isReturn)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes only pce_bcode1 and data_updater to product_m for the row's code. It takes no
        /// before and after snapshot: the DataRow itself is passed to WriteUpdatedLog, with false
        /// as the last argument.
        /// </summary>
        public bool UpdateProductDetTable_BcodeTotal(DataRow _dtRow, bool _isCheckedValidity = false)
        {

            if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow))
            {
                return false;
            }

            string sql = string.Empty;
            StringBuilder sb = new StringBuilder();

            sql = "UPDATE product_m SET ";

            m_db.UpdateAppendA(sb, _dtRow, "pce_bcode1");
            m_db.UpdateAppendN(sb, _dtRow, "data_updater");

            sb.AppendFormat(" WHERE {0}={1}", "code", _dtRow["code"]);

            sql += sb.ToString();

            // An UPDATE that changes no rows returns false, and nothing is logged.
            if (m_db.ExecuteNonQuery(sql) <= 0)
            {
                return false;
            }

            WriteUpdatedLog(_dtRow, ProductTable.MAST_TABLE_NAME, ProductTable.window_name, ProductTable.remarks, false);

            return true;
        }

        /// <summary>
        /// Changes a product's prod_cate_code in product_m. The log covers only that one column, as
        /// seen for the logged-in user's office code.
        /// </summary>
        public bool UpdateRow_Move(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow))
            {
                return false;
            }

            string sql = string.Empty;
            StringBuilder sb = new StringBuilder();

            // columnList is a shared field. Clearing it first keeps columns left by an earlier
            // caller out of the snapshot, and it is cleared again before returning.
            columnList.Clear();
            columnList.Add("prod_cate_code");
            if (columnList.Count > 0)
                GetBeforeTable = GetUpdateQueryResult(ProductTable.MAST_TABLE_NAME, columnList, int.Parse(_dtRow["code"].ToString()), GVar.LoginUser.OfficeCode);

            sql = "UPDATE product_m SET ";

            m_db.UpdateAppendN(sb, _dtRow, "prod_cate_code");
            m_db.UpdateAppendN(sb, _dtRow, "data_updater");

            sb.AppendFormat(" WHERE {0}={1}", "code", _dtRow["code"]);

            sql += sb.ToString();

            // Zero affected rows returns false before any after snapshot or log is written.
            if (m_db.ExecuteNonQuery(sql) <= 0)
            {
                return false;
            }

            if (columnList.Count > 0 && GetBeforeTable != null)
                GetAfterTable = GetUpdateQueryResult(ProductTable.MAST_TABLE_NAME, columnList, int.Parse(_dtRow["code"].ToString()), GVar.LoginUser.OfficeCode);

            if (GetBeforeTable != null && GetBeforeTable.Rows.Count > 0 && GetAfterTable != null && GetAfterTable.Rows.Count > 0)
            {
                GetProductLogTable = CompareBeforeAfter(GetBeforeTable, GetAfterTable, int.Parse(_dtRow["code"].ToString()), GVar.LoginUser.OfficeCode, true, ProductTable.MAST_TABLE_NAME);
            }

            if (GetProductLogTable != null && GetProductLogTable.Rows.Count > 0)
            {
                // Each differing row is logged on its own, with true as the last WriteUpdatedLog
                // argument.
                for (int i = 0; i < GetProductLogTable.Rows.Count; i++)
                {
                    WriteUpdatedLog(GetProductLogTable.Rows[i], ProductTable.MAST_TABLE_NAME, ProductTable.window_name, ProductTable.remarks, true);
                }
            }

            GetBeforeTable = null;
            GetAfterTable = null;
            GetProductLogTable = null;

            columnList.Clear();

            // The result depends only on the UPDATE having changed rows. How the logging went does
            // not change it.
            return true;
        }

        /// <summary>
        /// Updates one office's product_d row, matched by the row's code and ocode. Besides the
        /// prices it writes pointrate and the hidden flag, with before and after snapshots taken
        /// for that same office.
        /// </summary>
        public bool UpdateProductHidden(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow))
            {
                return false;
            }

            string sql = string.Empty;
            StringBuilder sb = new StringBuilder();

            // The snapshot uses both code and ocode, so only this office's row is compared.
            GetBeforeTable = GetUpdateQueryResult(ProductTable.DET_TABLE_NAME, int.Parse(_dtRow["code"].ToString()), int.Parse(_dtRow["ocode"].ToString()), 0);

            sql = "UPDATE product_d SET ";

            m_db.UpdateAppendN(sb, _dtRow, "buyprice");
            m_db.UpdateAppendN(sb, _dtRow, "saleprice");
            m_db.UpdateAppendN(sb, _dtRow, "baseprice");

            m_db.UpdateAppendN(sb, _dtRow, "sale_charge_code");
            m_db.UpdateAppendN(sb, _dtRow, "pointrate");
            
            m_db.UpdateAppendN(sb, _dtRow, "hidden");           //숨김처리

            m_db.UpdateAppendN(sb, _dtRow, "data_updater");

            if (GVar.ConfigDB.AddonJejoPro)
            {
                m_db.UpdateAppendN(sb, _dtRow, "makeprice");
            }

            // where
            sb.AppendFormat(" WHERE {0} = {1} and {2} = {3}", DET_TABLE_PK, _dtRow["code"], "ocode", _dtRow["ocode"]);

            sql += sb.ToString();

            // A zero row count returns false before the after snapshot is read.
            if (m_db.ExecuteNonQuery(sql) <= 0)
            {
                return false;
            }

            // The after snapshot is read only once the UPDATE has succeeded. A change log row is
            // written for each difference that CompareBeforeAfter reports.
            GetAfterTable = GetUpdateQueryResult(ProductTable.DET_TABLE_NAME, int.Parse(_dtRow["code"].ToString()), int.Parse(_dtRow["ocode"].ToString()), 0);

            if (GetBeforeTable != null && GetBeforeTable.Rows.Count > 0 && GetAfterTable != null && GetAfterTable.Rows.Count > 0)
            {
                GetProductLogTable = CompareBeforeAfter(GetBeforeTable, GetAfterTable, int.Parse(_dtRow["code"].ToString()), int.Parse(_dtRow["ocode"].ToString()));
            }

            if (GetProductLogTable != null && GetProductLogTable.Rows.Count > 0)
            {
                foreach (DataRow dr in GetProductLogTable.Rows)
                {
                    WriteUpdatedLog(dr, ProductTable.DET_TABLE_NAME, ProductTable.window_name, ProductTable.remarks, true);
                }
            }

            return true;
        }

        /// <summary>
        /// Only IsValidDelete can be skipped by the caller. The boru and box checks below always
        /// run.
        /// </summary>
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidDelete(_code))
            {
                return false;
            }

            // 보루
            if (!IsValidDeleteBoru(_code)) return false;

            // 박스
            if (!IsValidDeleteBox(_code)) return false;

            // Before any row is deleted, products that point at this one through boru_code or
            // box_code are cleared. If that fails, a message is shown and nothing is deleted.
            if (!UpdateMainProductBoru_Box(_code))
            {
                MessageBox.Show(Properties.Resources.Str03904, Properties.Resources.Str01055);
                return false;
            }

            // Dependent rows keyed by the product are removed before the master row. Their row
            // counts are ignored, so a table with no matching rows does not stop the delete.
            m_db.ExecuteDeleteN("multi_price", DET_TABLE_PK, _code);

            m_db.ExecuteDeleteN("special_dc", DET_TABLE_PK, _code);
            m_db.ExecuteDeleteN("special_price", DET_TABLE_PK, _code);
            m_db.ExecuteDeleteN("stock_check", DET_TABLE_PK, _code);
            
            //saleprocess
            m_db.ExecuteDeleteN("event_x_product", DET_TABLE_PK, _code);
            m_db.ExecuteDeleteN("stock_begin", DET_TABLE_PK, _code);
            m_db.ExecuteDeleteN("stock_current", DET_TABLE_PK, _code);

            // Set rows where this product is the parent are snapshotted before deletion, because
            // they cannot be read afterwards. They are logged only if the delete removed at least
            // one row. Rows where the product is a child have already blocked the delete in
            // IsValidDelete.
            GetBeforeTable = GetDeleteQueryResult("product_set", int.Parse(_code));
            if (m_db.ExecuteDeleteN("product_set", "parent_pcode", _code) > 0)
            {
                if (GetBeforeTable != null && GetBeforeTable.Rows.Count > 0)
                {
                    WriteDeletedLog(GetBeforeTable, "product_set");       // 삭제시 로그기록을 남긴다
                }
            }

            m_db.ExecuteDeleteN("salehold", DET_TABLE_PK, _code);
            m_db.ExecuteDeleteN("customer_x_product", DET_TABLE_PK, _code);
            // The detail rows for every office are removed once all other per-product tables are
            // cleared.
            m_db.ExecuteDeleteN(DET_TABLE_NAME, DET_TABLE_PK, _code);

            // code1 must be read while the master row still exists, because repairlist rows are
            // matched on it. The value is quoted with single quotes doubled, so O'K becomes
            // 'O''K'. A null result is replaced by string.Empty before quoting.
            string str_sql_barcode = string.Format("SELECT code1 FROM {0} WHERE code = {1}", MAST_TABLE_NAME, _code);
            string str_barcode_code = m_db.ExecuteScalar(str_sql_barcode);
            m_db.ExecuteDeleteN("repairlist", "key_code", "'" + (str_barcode_code ?? string.Empty).Replace("'", "''") + "'", "repair_type IN (1,4)");

            // The master row is snapshotted and then deleted. This is the only delete whose
            // failure is reported to the user.
            GetBeforeTable = GetDeleteQueryResult(MAST_TABLE_NAME, int.Parse(_code));
            if (m_db.ExecuteDeleteN(MAST_TABLE_NAME, "code", _code) <= 0)
            {

                MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                return false;
            }

            WriteDeletedLog(GetBeforeTable, ProductTable.MAST_TABLE_NAME);       // 삭제시 로그기록을 남긴다

            // 상품이미지웹공유
            if (bool.Parse(GVar.ConfigDB.GetValue("상품이미지웹공유", "False")))
            {
                // bool.Parse accepts only true or false text, in any case, so any other stored
                // value for this setting throws. Image files are removed only after the master row
                // is gone.
                ModProdImage.FileAllDelete(_code);
            }

            return true;
        }

        /// <summary>
        /// 보루상품 삭제시 체크
        /// </summary>
        private bool IsValidDeleteBoru(string _code)
        {
            // Reads this product's boru_code. An empty scalar result passes the check at once.
            string sql = string.Format("SELECT boru_code FROM product_m WHERE code = {0}", _code);

            if (m_db.ExecuteScalar(sql) == "")
            {
                return true;
            }

            // The query is run again to get the value. That value is passed to
            // IsOkForeignKeyChecks, together with a single child entry: product_m, matched on
            // column code, titled by Str03901.
            string _boru_code = m_db.ExecuteScalar(sql);

            // Each row of this table gives a child table, the child column and the title shown to
            // the user.
            string[,] foreign_keys = new string[,]{
               // child_Table                        // child_pk                               //child_title      
                {ProductTable.MAST_TABLE_NAME,        "code",                                 Properties.Resources.Str03901}//"보루"
            };

            if (!IsOkForeignKeyChecks(_boru_code, foreign_keys, true))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 박스상품 삭제시 체크
        /// </summary>
        private bool IsValidDeleteBox(string _code)
        {
            // Works the same way as IsValidDeleteBoru, using box_code and the Str03094 title
            // instead.
            string sql = string.Format("SELECT box_code FROM product_m WHERE code = {0}", _code);

            if (m_db.ExecuteScalar(sql) == "")
            {
                return true;
            }

            string _box_code = m_db.ExecuteScalar(sql);

            string[,] foreign_keys = new string[,]{
               // child_Table                        // child_pk                               //child_title      
                {ProductTable.MAST_TABLE_NAME,        "code",                                 Properties.Resources.Str03094}//"박스"
            };

            if (!IsOkForeignKeyChecks(_box_code, foreign_keys, true))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 보루나 박스의 메인상품 보루와 박스 정보 삭제 처리
        /// </summary>
        private bool UpdateMainProductBoru_Box(string _code)
        {
            // int.Parse needs set_yn to come back as integer text. Only the value 2 goes on to
            // clear references; any other value returns true with no change.
            string str_sql = string.Format("SELECT set_yn FROM product_m WHERE code = {0}", _code);

            int int_set_yn = int.Parse(m_db.ExecuteScalar(str_sql).ToString());

            if (int_set_yn != 2) return true;   // 보루, 박스가 아니면 나간다

            // 보루정보의 메인상품의 보루정보 삭제처리
            DataTable GetBeforeTable1 = null, GetAfterTable1 = null, GetProductLogTable1 = null;

            // The snapshot comes from GetSearchChildResult for this code and is taken before the
            // boru references are cleared.
            GetBeforeTable1 = GetSearchChildResult(_code);

            str_sql = string.Empty;
            str_sql = " UPDATE product_m SET ";
            // Every product whose boru_code equals this code gets boru_code set to null and
            // boru_qty set to 0. Only a negative result fails, so clearing zero products still
            // succeeds.
            str_sql = str_sql + " boru_code = null, boru_qty = 0 where boru_code = " + _code;

            if (m_db.ExecuteNonQuery(str_sql) < 0)
            {
                return false;
            }

            GetAfterTable1 = GetSearchChildResult(_code);

            if (GetBeforeTable1 != null && GetBeforeTable1.Rows.Count > 0 && GetAfterTable1 != null && GetAfterTable1.Rows.Count > 0)
            {
                GetProductLogTable1 = CompareBeforeAfter(GetBeforeTable1, GetAfterTable1, int.Parse(_code), GVar.LoginUser.OfficeCode);
            }

            if (GetProductLogTable1 != null && GetProductLogTable1.Rows.Count > 0)
            {
                for (int i = 0; i < GetProductLogTable1.Rows.Count; i++)
                {
                    // The boru log rows are written with an empty remarks string. The box log rows
                    // below use ProductTable.remarks.
                    WriteUpdatedLog(GetProductLogTable1.Rows[i], ProductTable.MAST_TABLE_NAME, ProductTable.window_name, string.Empty, true);
                }
            }


            // 박스정보의 메인상품 박스정보 삭제처리
            GetBeforeTable1 = null;
            GetAfterTable1 = null;
            GetProductLogTable1 = null;

            // The box part snapshots with GetUpdateQueryResult for this code and the user's
            // office, not with GetSearchChildResult.
            GetBeforeTable1 = GetUpdateQueryResult(MAST_TABLE_NAME, int.Parse(_code), GVar.LoginUser.OfficeCode);

            str_sql = string.Empty;
            str_sql = " UPDATE product_m SET ";
            // Clears box_code and box_qty on every product pointing at this code. As with the boru
            // step, zero affected rows is not a failure.
            str_sql = str_sql + " box_code = null, box_qty = 0 where box_code = " + _code;

            if (m_db.ExecuteNonQuery(str_sql) < 0)
            {
                return false;
            }

            GetAfterTable1 = GetUpdateQueryResult(MAST_TABLE_NAME, int.Parse(_code), GVar.LoginUser.OfficeCode);

            if (GetBeforeTable1 != null && GetBeforeTable1.Rows.Count > 0 && GetAfterTable1 != null && GetAfterTable1.Rows.Count > 0)
            {
                GetProductLogTable1 = CompareBeforeAfter(GetBeforeTable1, GetAfterTable1, int.Parse(_code), GVar.LoginUser.OfficeCode);
            }

            if (GetProductLogTable1 != null && GetProductLogTable1.Rows.Count > 0)
            {
                for (int i = 0; i < GetProductLogTable1.Rows.Count; i++)
                {
                    WriteUpdatedLog(GetProductLogTable1.Rows[i], ProductTable.MAST_TABLE_NAME, ProductTable.window_name, ProductTable.remarks, true);
                }
            }

            return true;
        }

        /// <summary>
        /// 보루나 박스 매입, 매출가 자동계산
        /// </summary>
        private void AutoUpdateProductPrice_Boru_Box(string _code, string _ocode)
        {
            // Copies a product's per-office prices up to its boru and box products for the same
            // office. Each target price becomes this product's price times boru_qty or box_qty.
            // This happens only where the target product's matching auto flag is set.
            string sql = string.Empty;

            DataTable GetBoruBoxTable = null;
            DataTable GetOldBoruTable = null, GetOldBoruTable_log = null;
            DataTable GetOldBoxTable = null, GetOldBoxTable_log = null;
            DataTable GetNewBoruTable_log = null;
            DataTable GetNewBoxTable_log = null;
            DataTable GetBoruBoxLogTable = null;


            string strBoruCode = string.Empty;
            string strBoxCode = string.Empty;

            if (!GVar.ConfigDB.AddonBoxManage2) return;

            sql = string.Format("SELECT set_yn FROM product_m WHERE code = {0}", _code);

            // Only a product whose set_yn is 0 pushes prices upward. Any other value returns with
            // nothing changed.
            if (int.Parse(m_db.ExecuteScalar(sql).ToString()) != 0)
            {
                return;
            }

            // Worked example: with buyprice 450, saleprice 500, boru_qty 10 and box_qty 50, the
            // results are 4500 and 5000 for the boru and 22500 and 25000 for the box. A row comes
            // back only when product_d has this office and at least one code is not null.
            sql = "SELECT";
            sql += " a.boru_code, a.boru_qty,";
            sql += " a.box_code, a.box_qty,";
            sql += " (b.buyprice * a.boru_qty) AS boru_buyprice,";
            sql += " (b.saleprice * a.boru_qty) AS boru_saleprice,";
            sql += " (b.buyprice * a.box_qty) AS box_buyprice,";
            sql += " (b.saleprice * a.box_qty) AS box_saleprice";
            sql += " FROM product_m AS a";
            sql += " INNER JOIN product_d AS b ON a.code = b.pcode";
            sql += " WHERE";
            sql += " a.code = " + _code;
            sql += " AND b.ocode = " + _ocode;
            sql += " AND (a.boru_code IS NOT NULL OR a.box_code IS NOT NULL)";

            GetBoruBoxTable = m_db.GetDataTable(sql);

            if (GetBoruBoxTable == null) return;
            if (GetBoruBoxTable.Rows.Count == 0) return;

            // ToString on a DBNull column gives an empty string, so a null code skips that
            // section.
            strBoruCode = GetBoruBoxTable.Rows[0]["boru_code"].ToString();
            strBoxCode = GetBoruBoxTable.Rows[0]["box_code"].ToString();

            ///////// 보루자동계산
            if (strBoruCode != "")
            {
                // The auto flags are read from the boru product itself. The (bool) casts throw
                // InvalidCastException if a flag is null.
                sql = "SELECT";
                sql += " a.boru_buyauto, a.boru_saleauto";
                sql += " FROM product_m AS a";
                sql += " WHERE";
                sql += " a.code = " + GetBoruBoxTable.Rows[0]["boru_code"].ToString();

                GetOldBoruTable = m_db.GetDataTable(sql);

                if (GetOldBoruTable != null && GetOldBoruTable.Rows.Count > 0)
                {
                    // Only columns whose auto flag is set go into columnList, so the snapshots and
                    // log cover just those prices.
                    columnList.Clear();

                    if ((bool)GetOldBoruTable.Rows[0]["boru_buyauto"])
                    {
                        columnList.Add("buyprice");
                    }

                    if ((bool)GetOldBoruTable.Rows[0]["boru_saleauto"])
                    {
                        columnList.Add("saleprice");
                    }

                    if (columnList.Count > 0)
                        GetOldBoruTable_log = GetUpdateQueryResult(ProductTable.DET_TABLE_NAME, columnList, int.Parse(strBoruCode), int.Parse(_ocode));

                    sql = "UPDATE product_d SET";
                    // baseprice = baseprice changes nothing but gives the SET list a first item,
                    // so each optional clause can start with a comma. With both flags false the
                    // statement still runs and changes no value.
                    sql += " baseprice = baseprice";

                    if ((bool)GetOldBoruTable.Rows[0]["boru_buyauto"])
                    {
                        sql += " , buyprice = " + GMod.ConvertToDouble(GetBoruBoxTable.Rows[0]["boru_buyprice"].ToString());
                    }

                    if ((bool)GetOldBoruTable.Rows[0]["boru_saleauto"])
                    {
                        sql += " , saleprice = " + GMod.ConvertToDouble(GetBoruBoxTable.Rows[0]["boru_saleprice"].ToString());
                    }

                    sql += " WHERE";
                    sql += " pcode = " + strBoruCode;
                    sql += " AND ocode = " + _ocode;

                    // The silent execute's result is not checked. A failed UPDATE shows up only as
                    // no difference in the log.
                    m_db.ExecuteNonQuerySilent(sql);

                    // The after snapshot is read only if a before snapshot was taken, which
                    // requires at least one auto column.
                    if (columnList.Count > 0 && GetOldBoruTable_log != null)
                        GetNewBoruTable_log = GetUpdateQueryResult(ProductTable.DET_TABLE_NAME, columnList, int.Parse(strBoruCode), int.Parse(_ocode));

                    if (GetOldBoruTable_log != null && GetOldBoruTable_log.Rows.Count > 0 && GetNewBoruTable_log != null && GetNewBoruTable_log.Rows.Count > 0)
                    {
                        GetBoruBoxLogTable = CompareBeforeAfter(GetOldBoruTable_log, GetNewBoruTable_log, int.Parse(strBoruCode), int.Parse(_ocode), true);
                    }

                    if (GetBoruBoxLogTable != null && GetBoruBoxLogTable.Rows.Count > 0)
                    {
                        for (int i = 0; i < GetBoruBoxLogTable.Rows.Count; i++)
                        {
                            WriteUpdatedLog(GetBoruBoxLogTable.Rows[i], ProductTable.DET_TABLE_NAME, ProductTable.window_name, ProductTable.remarks, true);
                        }
                    }

                    // The locals and columnList are reset for the box section, which adds to
                    // columnList without clearing it first.
                    GetOldBoruTable_log = null;
                    GetNewBoruTable_log = null;
                    GetBoruBoxLogTable = null;
                    columnList.Clear();
                }
            } // end if (strBoruCode != "")


            //////////////박스자동계산
            if (strBoxCode != "")
            {
                // Works like the boru section, using the box product's box_buyauto and
                // box_saleauto flags and the box price columns from the first query.
                sql = "SELECT";
                sql += " a.box_buyauto, a.box_saleauto";
                sql += " FROM product_m AS a";
                sql += " WHERE";
                sql += " a.code = " + GetBoruBoxTable.Rows[0]["box_code"].ToString();

                GetOldBoxTable = m_db.GetDataTable(sql);

                if (GetOldBoxTable != null && GetOldBoxTable.Rows.Count > 0)
                {
                    if ((bool)GetOldBoxTable.Rows[0]["box_buyauto"])
                    {
                        columnList.Add("buyprice");
                    }

                    if ((bool)GetOldBoxTable.Rows[0]["box_saleauto"])
                    {
                        columnList.Add("saleprice");
                    }

                    if (columnList.Count > 0)
                        GetOldBoxTable_log = GetUpdateQueryResult(ProductTable.DET_TABLE_NAME, columnList, int.Parse(strBoxCode), int.Parse(_ocode));

                    sql = "UPDATE product_d SET";
                    sql += " baseprice = baseprice";

                    if ((bool)GetOldBoxTable.Rows[0]["box_buyauto"])
                    {
                        // box_buyprice is the product's buyprice times box_qty from the first
                        // query.
                        sql += " , buyprice = " + GMod.ConvertToDouble(GetBoruBoxTable.Rows[0]["box_buyprice"].ToString());
                    }

                    if ((bool)GetOldBoxTable.Rows[0]["box_saleauto"])
                    {
                        sql += " , saleprice = " + GMod.ConvertToDouble(GetBoruBoxTable.Rows[0]["box_saleprice"].ToString());
                    }

                    sql += " WHERE";
                    sql += " pcode = " + strBoxCode;
                    sql += " AND ocode = " + _ocode;

                    // The UPDATE targets the box product's row for the same office that was passed
                    // in.
                    m_db.ExecuteNonQuerySilent(sql);

                    if (columnList.Count > 0 && GetOldBoxTable_log != null)
                        GetNewBoxTable_log = GetUpdateQueryResult(ProductTable.DET_TABLE_NAME, columnList, int.Parse(strBoxCode), int.Parse( _ocode));

                    if (GetOldBoxTable_log != null && GetOldBoxTable_log.Rows.Count > 0 && GetNewBoxTable_log != null && GetNewBoxTable_log.Rows.Count > 0)
                    {
                        GetBoruBoxLogTable = CompareBeforeAfter(GetOldBoxTable_log, GetNewBoxTable_log, int.Parse(strBoxCode), int.Parse(_ocode), true);
                    }

                    if (GetBoruBoxLogTable != null && GetBoruBoxLogTable.Rows.Count > 0)
                    {
                        for (int i = 0; i < GetBoruBoxLogTable.Rows.Count; i++)
                        {
                            WriteUpdatedLog(GetBoruBoxLogTable.Rows[i], ProductTable.DET_TABLE_NAME, ProductTable.window_name, ProductTable.remarks, true);
                        }
                    }

                    GetOldBoxTable_log = null;
                    GetNewBoxTable_log = null;
                    GetBoruBoxLogTable = null;
                    columnList.Clear();
                }
            } // end if (strBoxCode != "")
        }

        /// <summary>
        /// The base class check runs first. Code "1" is then refused with MSG_DONT_DEL_DEF_DATA,
        /// and any row in the listed tables that refers to the product blocks the delete.
        /// </summary>
        public override bool IsValidDelete(string _code)
        {
            if (!base.IsValidDelete(_code)) { return false; }

            if (_code == "1")
            {
                MessageBox.Show(Properties.Resources.MSG_DONT_DEL_DEF_DATA);
                return false;
            }

            // Every entry matches on the detail key except product_set, which matches on
            // child_pcode. A product used inside a set therefore cannot be deleted, while set rows
            // where it is the parent are deleted by DeleteRow.
            string[,] foreign_keys = new string[,]{
               // child_Table                        // child_pk           //child_title      
                {"buy_d",                           ProductTable.DET_TABLE_PK,      Properties.Resources.Str03907},
                {"buy_ord_d",                       ProductTable.DET_TABLE_PK,      Properties.Resources.Str03908},
                {"estimate_d",                      ProductTable.DET_TABLE_PK,      Properties.Resources.Str03910},     //견적
                {"sale_d",                          ProductTable.DET_TABLE_PK,      Properties.Resources.Str00005},                  //매출
                {"sale_ord_d",                      ProductTable.DET_TABLE_PK,      Properties.Resources.Str03909},      //일반주문
                {"stock_edit",                      ProductTable.DET_TABLE_PK,      Properties.Resources.Str03906},    //재고조정
                {"stock_move",                      ProductTable.DET_TABLE_PK,      Properties.Resources.Str03905},        //창고이동
                {"product_set",                     "child_pcode",                  Properties.Resources.Str03095}    //세트상품
            };

            if (!IsOkForeignKeyChecks(_code, foreign_keys, true))
            {
                return false;
            }

            return true;
        }

        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            bool isUseSlinkerField = false;
            // The ShopLinker code is checked only when that add-on is on and the mapping-field
            // setting, which defaults to code1, reads slinkercode. This check runs before the
            // base-class validation.
            if (GVar.ConfigDB.AddonShopLinker && GVar.ConfigDB.GetValue("샵링커매핑상품필드", "code1") == "slinkercode")
            {
                isUseSlinkerField = true;
            }

            if (isUseSlinkerField && !IsValidCaseUniq("전용코드", "slinkercode", _dtRow, false, true, _saveMode, "", false, false)) 
            {
                return false;
            }

            bool isJejoPro = false;
            if (GVar.ConfigDB.AddonJejoPro)
            {
                isJejoPro = true;
            }

            // The base validation and the field-length check run before the required-field checks.
            // Their messages therefore take priority.
            if (!base.IsValidInput(_saveMode, _dtRow)) { return false; }
            if (!IsValidFieldMaxLength(_dtRow)) { return false; }

            if (!IsValidCaseRequired(Properties.Resources.Str00081, "code1", _dtRow)) { return false; }
            if (!IsValidCaseRequired(Properties.Resources.Str00086, "name", _dtRow)) { return false; }

            if (!IsValidCaseRequired(Properties.Resources.Str02895, "prod_cate_code", _dtRow)) { return false; }
            if (!IsValidCaseRequired(Properties.Resources.Str03912, "prod_cate_code2", _dtRow)) { return false; }
            if (!IsValidCaseRequired(Properties.Resources.Str03911, "prod_cate_code3", _dtRow)) { return false; }

            if (!IsValidCaseRequired(Properties.Resources.Str01365, "buyprice", _dtRow)) { return false; }
            if (!IsValidCaseRequired(Properties.Resources.Str01368, "saleprice", _dtRow)) { return false; }

            // The sale and buy account codes are required only when the account license is active.
            if (GVar.License.IsAcntLicensed)
            {
                if (!IsValidCaseRequired(Properties.Resources.Str03903, "acnt_code_sale", _dtRow)) { return false; }
                if (!IsValidCaseRequired(Properties.Resources.Str03902, "acnt_code_buy", _dtRow)) { return false; }
            }

            if (GVar.ConfigDB.AddonBritetiaCST)
            {
                // These two fields have fixed maximum lengths of 50 and 100, checked only under
                // the AddonBritetiaCST setting.
                if (!IsValidCaseMaxLength("대일CST_배합물", "cst_mix", _dtRow, 50)) { return false; }
                if (!IsValidCaseMaxLength("대일CST_앵글규격", "cst_angle_norm", _dtRow, 100)) { return false; }
            }

            if (isJejoPro && !IsValidCaseRequired(Properties.Resources.Str08096, "prod_type", _dtRow))       // 상품 구분(판매, 생산) 제조원가
            { return false; }



            // code1 must be unique across products. The two boolean arguments differ from those
            // used for code2.
            if (!IsValidCaseUniq(Properties.Resources.Str00081, "code1", _dtRow, false, true, _saveMode)) { return false; }

            // When AddonSoltelio is on, the code2 uniqueness check is skipped, because the comment
            // says barcodes are generated automatically in that case.
            if (!GVar.ConfigDB.AddonSoltelio && !IsValidCaseUniq(Properties.Resources.Str00085, "code2", _dtRow, true, true, _saveMode)) { return false; }    // 피플피시는 바코드 자동생성

            // The barcode check can let a duplicate through if the user answers Yes to its prompt.
            if (!IsValidCaseUniqBarcode(_dtRow, _saveMode)) { return false; }

            // IsStopValidCaseUniqName turns off the name uniqueness check completely. In COPY mode
            // the fifth argument is false, where the other modes pass true.
            if (!IsStopValidCaseUniqName)
            {
                if (_saveMode == SaveMode.COPY)
                {
                    if (!IsValidCaseUniq(Properties.Resources.Str00086, "name", _dtRow, true, false, _saveMode)) { return false; }  // 복사로 등록시 체크하지 않음                    
                }
                else
                {
                    if (!IsValidCaseUniq(Properties.Resources.Str00086, "name", _dtRow, true, true, _saveMode)) { return false; }    // 명칭 중복체크 
                }
            }

            // A key is checked only when adding a new row and one has been supplied. It must lie
            // between 1 and CODE_MAX and must not already exist; a DBNull key skips both checks.
            if (_saveMode == SaveMode.ADDNEW)
            {
                if (_dtRow[KeyField] != DBNull.Value)
                { 
                    if (!IsValidCaseRange(Properties.Resources.Str00270, KeyField, _dtRow, 1, CODE_MAX)) { return false; } // PK 범위체크                    
                    if (!IsValidCaseUniq(Properties.Resources.Str00270, KeyField, _dtRow, false, false, _saveMode)) { return false; }               // PK 중복체크
                }
            }
            
            return true;
        }

        private bool IsValidCaseUniqBarcode(DataRow _dtRow, SaveMode _saveMode)
        {


            // The titles and columns are paired by index, six entries each. Changing one array
            // means changing the other in the same position.
            string[] str_title_array =
            {
                Properties.Resources.Str02921,
                Properties.Resources.Str01344,
                Properties.Resources.Str01345,
                Properties.Resources.Str01346,
                Properties.Resources.Str01347,
                Properties.Resources.Str01348
            };
            string[] str_column_array =
            {
                "pce_bcode1",
                "pce_bcode2", 
                "pce_bcode3",
                "box_bcode1", 
                "box_bcode2", 
                "box_bcode3"
            };

            // The loop stops at the first barcode the user does not accept, and the method returns
            // false.
            for (int i = 0; i < str_title_array.Length; i++)
            {
                if (!IsValidCaseUniq(str_title_array[i].ToString(), str_column_array[i].ToString(), _dtRow, _saveMode))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Checks one barcode value against all six barcode columns of every product. In EDIT mode
        /// the row's own product is left out. Returns true if no match is found or the user chooses
        /// to accept the duplicate.
        /// </summary>
        private bool IsValidCaseUniq(string _title, string _field, DataRow _dtRow, SaveMode _saveMode)
        {
           // Outside COPY mode, a field that IsModifiedRowItem reports as unchanged passes without
           // a query. In COPY mode the check always runs.
           if (_saveMode != SaveMode.COPY)
            {
                if (!IsModifiedRowItem(_dtRow, _field)) { return true; }
            }

            string str_value = _dtRow[_field].ToString();
            string str_sqlValue = str_value.Replace("'", "''");

            // A value found in any barcode column counts as a match. For example, a new pce_bcode2
            // of 880123 clashes with another product whose box_bcode1 is 880123.
            string str_whereDefault = " ( pce_bcode1 = '" + str_sqlValue + "'" + " OR " +
                "pce_bcode2 = '" + str_sqlValue + "'" + " OR " + "pce_bcode3 = '" + str_sqlValue + "'" + " OR " +
                "box_bcode1 = '" + str_sqlValue + "'" + " OR " + "box_bcode2 = '" + str_sqlValue + "'" + " OR " +
                "box_bcode3 = '" + str_sqlValue + "'" + ")";
            
            string str_addWhere = string.Empty;

            if (_saveMode == SaveMode.EDIT)
            {
                // Worked example of EDIT mode: with key 42 the filter reads "KeyField <> 42 AND
                // (pce_bcode1 = '...' OR ...)". The product's own barcodes are therefore not
                // counted.
                str_addWhere = string.Format("{0} <> {1}", KeyField, _dtRow[KeyField]);
                str_addWhere += string.Format(" AND {0}", str_whereDefault);
            }

            if (_saveMode == SaveMode.ADDNEW)
            {
                str_addWhere += string.Format("{0}", str_whereDefault);
            }

            if (_saveMode == SaveMode.COPY)
            {
                str_addWhere += string.Format("{0}", str_whereDefault);
            }
            
            // An empty value passes. The WHERE text is built before this check, but no query is
            // run for an empty value.
            if (string.IsNullOrEmpty(str_value))
            {
                return true;
            }

            if (GVar.Db.IsExistRow(TableName, str_addWhere))
            {
                // The prompt defaults to No. Only an explicit Yes accepts the duplicate; No or
                // closing the dialog returns false.
                if (MessageBox.Show(string.Format(Properties.Resources.Str03913, str_value, _title), string.Format(Properties.Resources.Str03914, _title), MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.Yes)
                {
                    return true;
                }
            }
            else
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true for a null or empty fieldValue. Otherwise the result depends only on
        /// whether any row of the table matches sqlWhere; with a blank sqlWhere an empty filter is
        /// passed to IsExistRow.
        /// </summary>
        private bool IsUniq(string table, string fieldName, string fieldValue, string sqlWhere)
        {
            if (string.IsNullOrEmpty(fieldValue))
            {
                return true;
            }

            string strWhere = string.Empty;

            if (!string.IsNullOrWhiteSpace(sqlWhere))
            {
                strWhere += sqlWhere;
            }

            if (GVar.Db.IsExistRow(table, strWhere))
            {
                return false;
            }

            return true;
        }
    }
}
