/*
 * Keeps the product_loadplace rows, keyed by ocode, pcode and scode, in step with grid DataTables,
 * and copies a summary into product_d. The public batch methods walk the table rows in order.
 * IsNewYN sends each row either to InsertLoadPlaces or to UpdateRow_New, and IsDeleteYN sends each
 * existing row either to a narrowed update or to Mutil_Delete_New. Every write path takes
 * before/after snapshots through the m_dbObject instance and ProductTable's static members,
 * compares them, writes log rows, and then resets that shared state. SaveLoadPlace runs on chosen
 * rows to copy one storehouse's values into product_d for the office and product.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using MjLib.DB;

namespace J3Main.DbObject
{
    /// <summary>
    /// Row-level writes go through the Mutil_* batch methods; the single-row overrides below write
    /// nothing.
    /// </summary>
    class ProductLoadTable : TableBase
    {
        const string TABLE_NAME = "product_loadplace";                      // 상품적재위치테이블명
        const string CODE_FIELD1 = "ocode";                                 // 키필드1
        const string CODE_FIELD2 = "pcode";                                 // 키필드2
        const string CODE_FIELD3 = "scode";                                 // 키필드3

        /// <summary>
        /// Holds the before, after and log tables between the snapshot, compare and log steps. It
        /// is built on GVar.Db, not on the _db given to the constructor.
        /// </summary>
        ProductTable m_dbObject = new ProductTable(GVar.Db);
        /// <summary>
        /// Registers the three-part key ocode, pcode, scode with the base class.
        /// </summary>
        public ProductLoadTable(Database _db) : base(_db, TABLE_NAME, CODE_FIELD1, true, CODE_FIELD2, true, CODE_FIELD3, true)
        {
        }
        /// <summary>
        /// Returns success without touching the database; inserts happen only through the batch
        /// methods.
        /// </summary>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            return true;
        }
        // 수정
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // Returns success without touching the database; updates go through UpdateRow_New.
            return true;
        }
        /// <summary>
        /// Returns success without touching the database; deletes go through Mutil_Delete and
        /// Mutil_Delete_New.
        /// </summary>
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            return true;
        }
        /// <summary>
        /// Calls InsertLoadPlaces with no office filter, so each row is inserted for every office
        /// linked to its storehouse. It stops at the first failing row, and rows already written
        /// stay written. The row index is passed so that the last row triggers the product_d sync.
        /// </summary>
        public bool Mutil_Insert(DataTable _dtTable)
        {
            for (int i = 0; i < _dtTable.Rows.Count; i++)
            {
                DataRow dtRow = _dtTable.Rows[i];
                if (!InsertLoadPlaces(dtRow, i))
                {
                    return false;                    
                }
            }      
            return true;
        }
        /// <summary>
        /// Replaces the whole set for one product and office: the pcode and ocode of row 0 are used
        /// to delete every scode row for that pair, then each row is reinserted for that office
        /// only. Rows[0] needs at least one row, and the (int) casts need int-typed key columns.
        /// </summary>
        public bool Mutil_Update(DataTable _dtTable)
        {
            int ipcode = (int)_dtTable.Rows[0][CODE_FIELD2];
            int iocode = (int)_dtTable.Rows[0][CODE_FIELD1];

            Mutil_Delete(ipcode, iocode);

            for (int i = 0; i < _dtTable.Rows.Count; i++)
            {
                DataRow dtRow = _dtTable.Rows[i];
                if (!InsertLoadPlaces(dtRow, i, iocode))
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Builds the list of target offices: every distinct office code, or only _iOcode when it
        /// is not -1. It returns false when that list is empty. For each office it inserts the row
        /// with that office as ocode, but only if office_x_storehouse pairs the office with the
        /// row's scode. Example: offices 1 and 2, with scode 5 linked only to office 2, gives one
        /// insert with ocode 2. It returns true when every insert succeeds or when every office is
        /// skipped.
        /// </summary>
        private bool InsertLoadPlaces(DataRow _dtRow, int _iRow, int _iOcode = -1)
        {
            DataTable offices;
            string strsql = string.Empty;
            bool isreturn = true;

            strsql = " select code from offices ";
            if (_iOcode != -1)
            {
                strsql = strsql + " where code = " + _iOcode.ToString();
            }
            strsql = strsql + " group by code";
            offices = m_db.GetDataTable(strsql);
            if (offices.Rows.Count == 0)
            {
                return false;
            }
            for (int i = 0; i < offices.Rows.Count; i++)
            {
                DataRow dtRow = offices.Rows[i];

                // A count of zero means this office does not use the storehouse, so no row is
                // written for it.
                var strCount = string.Format("select count(*) as cnt from office_x_storehouse where ocode = {0} and scode = {1}", dtRow["code"], _dtRow[CODE_FIELD3]);
                int count = int.Parse(GVar.Db.ExecuteScalar(strCount, false).ToString());
                if (count <= 0)
                {
                    continue;
                }


                string qry;
                StringBuilder sb = new StringBuilder();

                qry = "INSERT INTO product_loadplace (ocode, pcode, scode, loadplace, min_optimum_qty, ";
                qry += "max_optimum_qty , data_created, data_creator, data_updater) VALUES (";
                
                m_db.InsertAppendN(sb, dtRow["code"]);
                m_db.InsertAppendN(sb, _dtRow[CODE_FIELD2]);
                m_db.InsertAppendN(sb, _dtRow[CODE_FIELD3]);
                m_db.InsertAppendA(sb, _dtRow["loadplace"]);
                // Blank quantities are written back into the caller's DataRow as 0, so both the
                // insert and any later read of the row see 0.
                if (string.IsNullOrEmpty(_dtRow["min_optimum_qty"].ToString()))
                {
                    _dtRow["min_optimum_qty"] = 0;
                }
                if (string.IsNullOrEmpty(_dtRow["max_optimum_qty"].ToString()))
                {
                    _dtRow["max_optimum_qty"] = 0;
                }
                m_db.InsertAppendA(sb, _dtRow["min_optimum_qty"]);
                m_db.InsertAppendA(sb, _dtRow["max_optimum_qty"]);
                m_db.InsertAppendN(sb, "NOW()");
                m_db.InsertAppendN(sb, _dtRow["data_creator"]);
                m_db.InsertAppendN(sb, _dtRow["data_updater"]);
                sb.Append(")");

                qry += sb.ToString();
                // A failed insert ends the loop with false; offices already inserted in this call
                // are not rolled back.
                if (m_db.ExecuteNonQuery(qry) <= 0)
                {
                    isreturn = false;
                    break;
                }

                isreturn = true;

                // The product detail record is refreshed only after the last row of the table, so
                // it reflects the whole batch. It is refreshed for each office the row was written to.
                if (_iRow == _dtRow.Table.Rows.Count - 1)
                {
                    SaveLoadPlace(int.Parse(dtRow["code"].ToString()), int.Parse(_dtRow[CODE_FIELD2].ToString()), 2);
                }

                // The after snapshot is keyed by the row's own CODE_FIELD1 value, not by the
                // office code just inserted.
                m_dbObject.GetAfterTable = ProductTable.GetUpdateQueryResult(TABLE_NAME, int.Parse(_dtRow[CODE_FIELD2].ToString()), int.Parse(_dtRow[CODE_FIELD1].ToString()), int.Parse(_dtRow[CODE_FIELD3].ToString()));

                // 로그테이블 작성
                if (m_dbObject.GetAfterTable != null && m_dbObject.GetAfterTable.Rows.Count > 0)
                {
                    // DataTable.Clone copies only the schema, so the comparison runs against an
                    // empty table with the same columns as the new row.
                    m_dbObject.GetBeforeTable = m_dbObject.GetAfterTable.Clone();
                    m_dbObject.GetProductLogTable = ProductTable.CompareBeforeAfter(m_dbObject.GetBeforeTable, m_dbObject.GetAfterTable, int.Parse(_dtRow[CODE_FIELD2].ToString()), int.Parse(_dtRow[CODE_FIELD1].ToString()), false, TABLE_NAME, int.Parse(_dtRow[CODE_FIELD3].ToString()));
                }
                //로그 기록
                if (m_dbObject.GetProductLogTable != null && m_dbObject.GetProductLogTable.Rows.Count > 0)
                {
                    foreach (DataRow row in m_dbObject.GetProductLogTable.Rows)
                    {
                        ProductTable.WriteUpdatedLog(row, TABLE_NAME, ProductTable.window_name, ProductTable.remarks);
                    }
                }
                // Clearing the shared snapshot and log tables keeps stale data out of the next
                // office or row.
                m_dbObject.GetBeforeTable = null;
                m_dbObject.GetAfterTable = null;
                m_dbObject.GetProductLogTable = null;
                ProductTable.remarks = string.Empty;

                ProductTable.remarks = string.Empty;
            }
            return isreturn;
        }

        //창고별 재고 그리드용 일괄저장
        public bool Mutil_Update_All(DataTable _dtTable)
        {
            int ipcode = (int)_dtTable.Rows[0][CODE_FIELD1];

            for (int i = 0; i < _dtTable.Rows.Count; i++)
            {
                DataRow dtRow = _dtTable.Rows[i];

                if (IsNewYN(dtRow))
                {
                    if (!InsertLoadPlaces(dtRow, i, ipcode))
                    {
                        return false;
                    }
                }
                else
                {
                    if (!UpdateRow_New(dtRow, 2, i))
                    {
                        return false;
                    }
                }              
            }
            return true;
        }

        //창고별재고 로케이션
        public bool Mutil_Update_LoadPlace(DataTable _dtTable)
        {
            int ipcode = (int)_dtTable.Rows[0][CODE_FIELD1];

            DataTable beforeTable = ProductTable.GetUpdateQueryResult(TableName, int.Parse(_dtTable.Rows[0][CODE_FIELD2].ToString()), ipcode, int.Parse(_dtTable.Rows[0][CODE_FIELD3].ToString()));
            if (beforeTable != null && beforeTable.Rows.Count > 0)
            {
                // This shared flag is set before the comparison: 1 on this loadplace path and 2 on
                // the optimum path.
                ProductTable.isOptimum = 1;
                m_dbObject.GetProductLogTable = ProductTable.CompareBeforeAfter(beforeTable, _dtTable, int.Parse(_dtTable.Rows[0][CODE_FIELD2].ToString()), ipcode, false, TableName, 0);
            }

            for (int i = 0; i < _dtTable.Rows.Count; i++)
            {
                DataRow dtRow = _dtTable.Rows[i];
                if (IsNewYN(dtRow))
                {
                    if (!InsertLoadPlaces(dtRow, i, ipcode))
                    {
                        return false;
                    }
                }
                else
                {
                    if (!UpdateRow_New(dtRow, 0, i))
                    {
                        return false;
                    }
                }
            }

            if (m_dbObject.GetProductLogTable != null && m_dbObject.GetProductLogTable.Rows.Count > 0)
            {
                foreach (DataRow row in m_dbObject.GetProductLogTable.Rows)
                {
                    ProductTable.WriteUpdatedLog(row, TableName, ProductTable.window_name, ProductTable.remarks);
                }
            }
            m_dbObject.GetProductLogTable = null;
            ProductTable.remarks = string.Empty;

            return true;
        }
        //창고최적재고 최소/최대
        public bool Mutil_Update_Optimum(DataTable _dtTable)
        {
            List<int> codeLists = new List<int>();

            //해당상품 글로벌 오피스 코드 또는 사용하는 오피스 코드 조회
            foreach (DataRow row in _dtTable.Rows)
            {
                // Find returns int's default 0 when no element matches, so a code is added only
                // when it is not already in the list. Example: ocodes 3, 3, 7 give the list [3,
                // 7].
                if (codeLists.Find(t => t == (int)row[CODE_FIELD1]) == 0)
                {
                    codeLists.Add((int)row[CODE_FIELD1]);
                }
            }

            for (int i = 0; i < codeLists.Count; i++)
            {
                for (int j = 0; j < _dtTable.Rows.Count; j++)
                {
                    DataRow dtRow = _dtTable.Rows[j];
                    if ((int)dtRow[CODE_FIELD1] == codeLists[i])
                    {
                        //로그비교 beforeTable
                        DataTable beforeTable = ProductTable.GetUpdateQueryResult(TableName, int.Parse(_dtTable.Rows[0][CODE_FIELD2].ToString()), int.Parse(codeLists[i].ToString()), int.Parse(_dtTable.Rows[0][CODE_FIELD3].ToString()));
                        if (beforeTable != null && beforeTable.Rows.Count > 0)
                        {
                            ProductTable.isOptimum = 2;
                            m_dbObject.GetProductLogTable = ProductTable.CompareBeforeAfter(beforeTable, _dtTable, int.Parse(_dtTable.Rows[0][CODE_FIELD2].ToString()), int.Parse(codeLists[i].ToString()), false, TableName, 0);
                        }

                        if (IsNewYN(dtRow))
                        {
                            if (!InsertLoadPlaces(dtRow, j, codeLists[i]))
                            {
                                return false;
                            }
                        }
                        else
                        {
                            if (!UpdateRow_New(dtRow, 1, j))
                            {
                                return false;
                            }
                        }
                    }
                }
            }

            if (m_dbObject.GetProductLogTable != null && m_dbObject.GetProductLogTable.Rows.Count > 0)
            {
                foreach (DataRow row in m_dbObject.GetProductLogTable.Rows)
                {
                    ProductTable.WriteUpdatedLog(row, TableName, ProductTable.window_name, ProductTable.remarks);
                }
            }

            m_dbObject.GetProductLogTable = null;
            ProductTable.remarks = string.Empty;

            return true;
        }
        /// <summary>
        /// The _iType argument picks the columns: 0 updates loadplace, 1 updates min_optimum_qty
        /// and max_optimum_qty, and 2 updates all three. Any other value updates only data_updater
        /// and takes no snapshot. The sequence is: before snapshot of those columns, UPDATE,
        /// optional product_d sync, after snapshot, compare, log, then reset of the shared state.
        /// </summary>
        private bool UpdateRow_New(DataRow _dtRow, int _iType, int _iRow)
        {
            string qry = string.Empty;
            StringBuilder sb = new StringBuilder();

            // columnList is static and shared, so it is cleared here and again at the end to keep
            // one call's columns out of the next.
            ProductTable.columnList.Clear();

            if (_iType == 0)
            {
                ProductTable.columnList.Add("loadplace");
            }
            else if (_iType == 1)
            {
                ProductTable.columnList.Add("min_optimum_qty");
                ProductTable.columnList.Add("max_optimum_qty");
            }
            else if (_iType == 2)
            {
                ProductTable.columnList.Add("loadplace");
                ProductTable.columnList.Add("min_optimum_qty");
                ProductTable.columnList.Add("max_optimum_qty");
            }


            if (ProductTable.columnList.Count > 0)
            {
                m_dbObject.GetBeforeTable = ProductTable.GetUpdateQueryResult(TableName, ProductTable.columnList, int.Parse(_dtRow[CODE_FIELD2].ToString()), int.Parse(_dtRow[CODE_FIELD1].ToString()), int.Parse(_dtRow[CODE_FIELD3].ToString()));
            }

            qry = "UPDATE product_loadplace SET ";


            if (_iType == 0)
            {
                m_db.UpdateAppendA(sb, _dtRow, "loadplace");                
            }
            else if (_iType == 1)
            {
                m_db.UpdateAppendN(sb, _dtRow, "min_optimum_qty");
                m_db.UpdateAppendN(sb, _dtRow, "max_optimum_qty");                
            }
            else if (_iType == 2)
            {
                m_db.UpdateAppendA(sb, _dtRow, "loadplace");
                m_db.UpdateAppendN(sb, _dtRow, "min_optimum_qty");
                m_db.UpdateAppendN(sb, _dtRow, "max_optimum_qty");
            }

            m_db.UpdateAppendN(sb, _dtRow, "data_updater");

            // Matches exactly one key triple taken from the row itself.
            sb.AppendFormat(" WHERE {0}={1} and {2} = {3} and {4} = {5}", CODE_FIELD2, _dtRow[CODE_FIELD2], CODE_FIELD1, _dtRow[CODE_FIELD1], CODE_FIELD3, _dtRow[CODE_FIELD3]);
            qry += sb.ToString();

            // When no row is affected it returns false before any sync or logging.
            if (m_db.ExecuteNonQuery(qry) <= 0)
            {
                return false;
            }

            // product_d is synced only for the batch's last row. Mutil_Delete_LoadPlace passes
            // Count-1 as the index, so every update on that path syncs.
            if (_iRow == _dtRow.Table.Rows.Count - 1)
            {
                SaveLoadPlace(int.Parse(_dtRow[CODE_FIELD1].ToString()), int.Parse(_dtRow[CODE_FIELD2].ToString()), _iType);
            }

            // The after snapshot is read only when a before snapshot exists, so the two can be
            // compared.
            if (ProductTable.columnList.Count > 0 && m_dbObject.GetBeforeTable != null)
            {
                m_dbObject.GetAfterTable = ProductTable.GetUpdateQueryResult(TableName, ProductTable.columnList, int.Parse(_dtRow[CODE_FIELD2].ToString()), int.Parse(_dtRow[CODE_FIELD1].ToString()), int.Parse(_dtRow[CODE_FIELD3].ToString()));
            }

            //로그 작성
            if (m_dbObject.GetBeforeTable != null && m_dbObject.GetBeforeTable.Rows.Count > 0 && m_dbObject.GetAfterTable != null && m_dbObject.GetAfterTable.Rows.Count > 0)
            {
                // Here the comparison flag is true, while the insert and batch paths pass false.
                m_dbObject.GetProductLogTable = ProductTable.CompareBeforeAfter(m_dbObject.GetBeforeTable, m_dbObject.GetAfterTable, int.Parse(_dtRow[CODE_FIELD2].ToString()), int.Parse(_dtRow[CODE_FIELD1].ToString()), true, TableName, int.Parse(_dtRow[CODE_FIELD3].ToString()));
            }

            if (m_dbObject.GetProductLogTable != null && m_dbObject.GetProductLogTable.Rows.Count > 0)
            {
                foreach (DataRow row in m_dbObject.GetProductLogTable.Rows)
                {
                    ProductTable.WriteUpdatedLog(row, TableName, ProductTable.window_name, ProductTable.remarks);
                }
            }
            m_dbObject.GetBeforeTable = null;
            m_dbObject.GetAfterTable = null;
            m_dbObject.GetProductLogTable = null;

            ProductTable.columnList.Clear();
            ProductTable.remarks = string.Empty;

            return true;
        }
        /// <summary>
        /// Returns true when no product_loadplace row has this ocode, pcode and scode. It counts
        /// the matches through GVar.Db.
        /// </summary>
        private bool IsNewYN(DataRow _nRow)
        {
            string strQ = string.Empty;
            bool isnew = false;
            int ipcode = (int)_nRow[CODE_FIELD2];
            int iocode = (int)_nRow[CODE_FIELD1];
            int iscode = (int)_nRow[CODE_FIELD3];

            strQ = "";
            strQ += " select count(*) as cnt from product_loadplace as a ";
            strQ += " where  ";
            strQ += " a.ocode = " + iocode.ToString();
            strQ += " and a.pcode = " + ipcode.ToString();
            strQ += " and a.scode = " + iscode.ToString();

            if (int.Parse(GVar.Db.ExecuteScalar(strQ, false).ToString()) > 0)
            {
                isnew = false;
            }
            else
            {
                isnew = true;
            }
            return isnew;
        }
        /// <summary>
        /// Rows with no stored counterpart are skipped. For the others, a stored row that still has
        /// a loadplace or a nonzero quantity gets a type 0 update, and an otherwise empty stored
        /// row is deleted.
        /// </summary>
        public bool Mutil_Delete_LoadPlace(DataTable _dtTable)
        {
            int iocode = (int)_dtTable.Rows[0][CODE_FIELD1];

            for (int i = 0; i < _dtTable.Rows.Count; i++)
            {
                DataRow dtRow = _dtTable.Rows[i];
                if (!IsNewYN(dtRow))
                {
                    if (!IsDeleteYN(dtRow, 0))
                    {
                        if (!UpdateRow_New(dtRow, 0, dtRow.Table.Rows.Count - 1))
                        {
                            return false;
                        }
                    }
                    else
                    {
                        Mutil_Delete_New(dtRow, i);
                    }
                }
            }

            return true;
        }
        /// <summary>
        /// For each row that already exists, the stored row is updated with type 1 when it still
        /// has a non-empty loadplace, and deleted otherwise. New rows are skipped.
        /// </summary>
        public bool Mutil_Delete_Optimum(DataTable _dtTable)
        {
            int iocode = (int)_dtTable.Rows[0][CODE_FIELD1];

            for (int i = 0; i < _dtTable.Rows.Count; i++)
            {
                DataRow dtRow = _dtTable.Rows[i];
                if (!IsNewYN(dtRow))
                {
                    if (!IsDeleteYN(dtRow, 1))
                    {
                        if (!UpdateRow_New(dtRow, 1, i))
                        {
                            return false;
                        }
                    }
                    else
                    {
                        Mutil_Delete_New(dtRow, i);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns true when the stored row fails the type's condition. Type 0 keeps it if
        /// loadplace is non-empty or either quantity is nonzero; other types keep it only if
        /// loadplace is non-empty. Example: stored loadplace '' and min 5 gives false (keep) for
        /// type 0 and true (delete) for type 1.
        /// </summary>
        private bool IsDeleteYN(DataRow _nRow, int _iType)
        {
            string strQ = string.Empty;
            bool isDelete = false;
            int ipcode = (int)_nRow[CODE_FIELD2];
            int iocode = (int)_nRow[CODE_FIELD1];
            int iscode = (int)_nRow[CODE_FIELD3];

            strQ = "";
            strQ += " select count(*) as cnt from product_loadplace as a ";
            strQ += " where  ";

            strQ += " a.ocode = " + iocode.ToString();
            strQ += " and a.pcode = " + ipcode.ToString();
            strQ += " and a.scode = " + iscode.ToString();
            if (_iType == 0)
            {
                strQ += " and (loadplace <> '' or min_optimum_qty <> 0 or max_optimum_qty <> 0)";
            }
            else
            {
                strQ += " and loadplace <> ''";
            }

            if (int.Parse(GVar.Db.ExecuteScalar(strQ, false).ToString()) > 0)
            {
                isDelete = false;
            }
            else
            {
                isDelete = true;
            }
            return isDelete;
        }

        public override DataRow GetNewRow(DataTable _dtTable)
        {
            return base.GetNewRow(_dtTable);
        }

        /// <summary>
        /// Deletes every scode row for the product and office pair without writing a log or syncing
        /// product_d.
        /// </summary>
        public void Mutil_Delete(int _iPcode, int _iOcode)
        {
            string qry = string.Empty;
            qry = string.Format("DELETE FROM {0} WHERE pcode = {1} and ocode = {2}", TABLE_NAME, _iPcode, _iOcode);
            m_db.ExecuteNonQuery(qry);
        }
        /// <summary>
        /// Takes the snapshot through GetDeleteQueryResult before the DELETE, because the row is
        /// gone afterwards. The deleted log is written only when a row was actually removed.
        /// </summary>
        public void Mutil_Delete_New(DataRow _nRow, int _iRow)
        {
            m_dbObject.GetBeforeTable = ProductTable.GetDeleteQueryResult(TABLE_NAME, int.Parse(_nRow[CODE_FIELD2].ToString()), int.Parse(_nRow[CODE_FIELD1].ToString()), int.Parse(_nRow[CODE_FIELD3].ToString()));

            string qry = string.Empty;
            qry = string.Format("DELETE FROM {0} WHERE pcode = {1} and ocode = {2} and scode = {3}", TABLE_NAME, _nRow[CODE_FIELD2], _nRow[CODE_FIELD1], _nRow[CODE_FIELD3]);

            if (m_db.ExecuteNonQuery(qry) > 0)
            {
                if (m_dbObject.GetBeforeTable != null && m_dbObject.GetBeforeTable.Rows.Count > 0)
                {
                    m_dbObject.WriteDeletedLog(m_dbObject.GetBeforeTable, TABLE_NAME);
                }
                m_dbObject.GetProductLogTable = null;
            }

            // Unlike the update paths, the detail sync here runs on the first and the last row, with
            // type 2, so all three columns are refreshed.
            if (_iRow == 0 || _iRow == _nRow.Table.Rows.Count - 1)
            {
                SaveLoadPlace(int.Parse(_nRow[CODE_FIELD1].ToString()), int.Parse(_nRow[CODE_FIELD2].ToString()));
            }
        }
        /// <summary>
        /// An ocode of -1 falls back to the logged-in user's office. The query picks the
        /// lowest-scode row that has any value set (joined to office_x_storehouse on ocode),
        /// limited to one row. It copies the columns chosen by _type into product_d. Example: scode
        /// 2 empty, scode 4 with loadplace 'A', scode 9 set gives scode 4.
        /// </summary>
        void SaveLoadPlace(int _ocode, int _pcode, int _type = 2)
        {
            string qry = string.Empty;

            if (_ocode == -1)
            {
                _ocode = GVar.LoginUser.OfficeCode;
            }


            string strQ = string.Empty;
            strQ = "SELECT a.*";
            strQ += " FROM product_loadplace AS a";
            strQ += " INNER JOIN office_x_storehouse AS b ON a.ocode = b.ocode";
            strQ += " WHERE a.pcode = " + _pcode.ToString();
            strQ += " AND a.ocode = " + _ocode.ToString();
            strQ += " AND (a.loadplace <> '' OR a.min_optimum_qty <> 0 OR a.max_optimum_qty <> 0)";
            strQ += " ORDER BY a.scode";
            //06.20 속도개선 상품창고표시여부 1개
            strQ = GVar.Db.MakeSqlLimit(strQ, 1);
            DataRow lRow = m_db.GetDataRow(strQ);

            qry = "update product_d set";
            if (lRow != null)
            {
                if (_type == 0)
                {
                    // Single quotes are doubled so the loadplace text stays inside the SQL string
                    // literal.
                    qry += " loadplace = '" + lRow["loadplace"].ToString().Replace("'", "''") + "'"; 
                }
                else if (_type == 1)
                {
                    qry += " min_optimum_qty = " + lRow["min_optimum_qty"].ToString();
                    qry += " ,max_optimum_qty = " + lRow["max_optimum_qty"].ToString(); 
                }
                else if (_type == 2)
                {
                    qry += " loadplace = '" + lRow["loadplace"].ToString().Replace("'", "''") + "'";
                    qry += " ,min_optimum_qty = " + lRow["min_optimum_qty"].ToString();
                    qry += " ,max_optimum_qty = " + lRow["max_optimum_qty"].ToString();
                }
            }
            else 
            {
                // When no storehouse row has any value, product_d is reset on all three columns,
                // whatever _type is.
                qry += " loadplace = '', min_optimum_qty = 0, max_optimum_qty = 0";
            }
            qry += " where";
            qry += " ocode = " + _ocode.ToString();
            qry += " and pcode = " + _pcode.ToString();


            m_db.ExecuteNonQuery(qry);
        }
    }
}
