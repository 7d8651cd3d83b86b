/*
 * Writes one imported product row into its stock, purchase, load-place, optimum-stock and shop
 * tables, and builds product category records with their hierarchical codes. The values come from
 * the import DataRow or straight from dataGridExcel cells, using grid columns picked by mapping
 * combo boxes where index 0 means no column is mapped. The save methods build rows on tables
 * fetched with a filter such as pcode = -1, then pass them to the m_dbObject_* helpers, which
 * insert, update or delete them. The category helpers work in a fixed order: GetNewTable prepares
 * the one-row m_dtImport_P, Insert_text works out the next code2 and the parent names, AssignData
 * fills the row, and DbInsert_P inserts it and keeps the new code in iCode_P.
 * Search_ProdCateNameToCode then writes that code into matching m_dtImport rows.
 */
namespace J3Main
{
    using System.Windows;
    using System.Windows.Controls;
    using DevExpress.Xpf.Core;
    using MjLib;
    using MjWpfControls;
    using System;
    using System.Data;
    using System.Data.Common;
    using J3Main.DbObject;

    public partial class ProductImportUC : MdiChildCommon
    {
        #region Stock
        /// <summary>
        /// Sets the opening stock (stock_begin with yyyymm = 0) and the current stock for the
        /// product in the storehouse chosen in cmbStoreHouses, for the login user's office.
        /// _importCnt is the dataGridExcel row index used to read the quantity and price cells.
        /// Returns false as soon as an executed statement reports no affected rows, and true
        /// otherwise, including when nothing was written.
        /// </summary>
        private bool StockInsertAndUpdate(DataRow _row, int _importCnt)
        {
            string sQry;
            bool bIsprodCode = false;
            bool bIsCurrent = false;
            int iIndex = _importCnt;
            int iPcode;
            double dStockCnt = 0, dStockPrice = 0, dNewQty = 0, dOldQty = 0, dBuyPrice = 0;
            // int.Parse throws when the row's code is empty or not an integer, so this must be a
            // saved product code.
            iPcode = int.Parse(_row["code"].ToString());

            #region Insert에 필요한 데이터

            sQry = string.Empty;
            // Opening stock is keyed by office, product and storehouse, with yyyymm = 0. The
            // insert below writes that same 0, so a row it created is found again on a later
            // import.
            sQry = " select nidx, qty from stock_begin ";
            sQry = sQry + " where ocode = " + GVar.LoginUser.OfficeCode.ToString();
            sQry = sQry + " and pcode = " + iPcode.ToString();
            sQry = sQry + " and scode = " + this.cmbStoreHouses.SelectedValue;
            sQry += " and yyyymm = 0";
            DataTable dt = GVar.Db.GetDataTable(sQry, true);

            // The flag decides later whether the opening stock is inserted or conditionally
            // updated. The first row of dt is also reused for its nidx and qty.
            if (dt.Rows.Count > 0)// 기초재고가 존재하면 insert하지 않기위해
            {
                bIsprodCode = true;
            }
            else
            {
                bIsprodCode = false;
            }

            sQry = string.Empty;
            // Current stock uses the same office, product and storehouse key but has no yyyymm, so
            // at most the first matching row matters here.
            sQry = " select qty from stock_current ";
            sQry = sQry + " where ocode = " + GVar.LoginUser.OfficeCode.ToString();
            sQry = sQry + " and pcode = " + iPcode.ToString();
            sQry = sQry + " and scode = " + this.cmbStoreHouses.SelectedValue;
            DataTable dt1 = GVar.Db.GetDataTable(sQry, true);

            if (dt1.Rows.Count > 0)// 현재고가 존재하면 insert하지 않기위해
            {
                bIsCurrent = true;
            }
            else
            {
                bIsCurrent = false;
            }
            #endregion

            #region 값받아오기
            // Index 0 of a mapping combo means no grid column is chosen. Without a quantity
            // column, no stock table is touched and the method returns true. The combo index is
            // used directly as the grid column index, so the combo items must follow the grid
            // column order.
            if (this.cmbStock.SelectedIndex > 0)
            {
                if (this.cmbStock.SelectedIndex > 0)
                {
                    dStockCnt = GMod.ConvertToDouble(this.dataGridExcel.GetCellValue(iIndex, this.dataGridExcel.Columns[this.cmbStock.SelectedIndex]).ToString());
                }
       
                if (this.cmbStockPrice.SelectedIndex > 0)
                {
                    dStockPrice = GMod.ConvertToDouble(this.dataGridExcel.GetCellValue(iIndex, this.dataGridExcel.Columns[this.cmbStockPrice.SelectedIndex]).ToString());
                }

                #endregion

                // A quantity of 0 skips every write to both stock tables, so an empty quantity
                // cell changes nothing.
                if (dStockCnt != 0)
                {
                    if (!bIsprodCode)
                    {
                        #region Insert 기초
                        sQry = string.Empty;
                        sQry = "INSERT INTO stock_begin (yyyymm, pcode, ocode, scode, qty, price,";
                        sQry += "data_created, data_creator,data_updater) VALUES (";
                        sQry += "  0";
                        sQry = sQry + ", " + iPcode.ToString();
                        sQry = sQry + ", " + GVar.LoginUser.OfficeCode.ToString();
                        sQry = sQry + ", " + this.cmbStoreHouses.SelectedValue;
                        sQry = sQry + ", " + dStockCnt.ToString();

                        // Price precedence on insert is the mapped stock price column, then a
                        // non-zero buy price cell, then 0. Example: stock price unmapped and buy
                        // price cell 1200 gives price 1200; a buy price cell of 0 gives 0.
                        if (this.cmbStockPrice.SelectedIndex > 0)
                        {
                            sQry += string.Format(", {0}", dStockPrice);
                        }
                        else if (this.cmbBuyPrice.SelectedIndex > 0)
                        {
                            dBuyPrice = GMod.ConvertToDouble(this.dataGridExcel.GetCellValue(iIndex, this.dataGridExcel.Columns[this.cmbBuyPrice.SelectedIndex]).ToString());
                            if (dBuyPrice != 0)
                            {
                                sQry = sQry + ", " + dBuyPrice.ToString();
                            }
                            else
                            {
                                sQry += ", 0";
                            }
                        }
                        else
                        {
                            sQry += ", 0";
                        }

                        // data_created takes the database server's time, and the creator and
                        // updater are both the logged-in user.
                        sQry += ", NOW()";
                        sQry = sQry + ", " + GVar.LoginUser.UserCode.ToString();
                        sQry = sQry + ", " + GVar.LoginUser.UserCode.ToString();
                        sQry += " )";

                        // A result of zero or fewer rows counts as failure. Statements already run
                        // by this method are not rolled back here.
                        if (GVar.Db.ExecuteNonQuery(sQry) <= 0)
                        {
                            return false;
                        }
                        #endregion
                    }
                    else
                    {
                        DataRow row = dt.Rows[0];
                        // An existing opening stock is overwritten only while its qty is 0. A
                        // non-zero opening stock is left as it is, so importing the same file
                        // again does not change it. qty is read as a double, so a fractional
                        // value is accepted.
                        if (GMod.ConvertToDouble(row["qty"].ToString()) == 0)
                        {
                            //기초재고가 0일경우에만 Update합니다.
                            sQry = string.Empty;
                            sQry = " update stock_begin set";
                            sQry = sQry + " qty  = " + dStockCnt.ToString();

                            // Unlike the insert path, the update only looks at the buy price
                            // column and only changes price for a non-zero cell. Otherwise the
                            // stored price stays.
                            if (this.cmbBuyPrice.SelectedIndex > 0)
                            {
                                dBuyPrice = GMod.ConvertToDouble(this.dataGridExcel.GetCellValue(iIndex, this.dataGridExcel.Columns[this.cmbBuyPrice.SelectedIndex]).ToString());
                                if (dBuyPrice != 0)
                                {
                                    sQry = sQry + ", price = " + dBuyPrice.ToString();
                                }
                            }

                            sQry += " where ";
                            // The update targets the exact opening-stock row found by the first
                            // lookup, through its nidx.
                            sQry = sQry + " nidx = " + (int.Parse(row["nidx"].ToString())).ToString();

                            if (GVar.Db.ExecuteNonQuery(sQry) <= 0)
                            {
                                return false;
                            }
                        }
                    }

                    // When no current-stock row exists, it is created with the imported quantity
                    // as it stands.
                    if (!bIsCurrent)
                    {
                        #region  Insert 현재고

                        sQry = string.Empty;
                        sQry = "INSERT INTO stock_current (pcode, ocode, scode, qty, data_updated)";
                        sQry += " VALUES (";
                        sQry = sQry + " " + iPcode.ToString();
                        sQry = sQry + ", " + GVar.LoginUser.OfficeCode.ToString();
                        sQry = sQry + ", " + this.cmbStoreHouses.SelectedValue;
                        sQry = sQry + ", " + dStockCnt.ToString();
                        sQry += ", NOW()";
                        sQry += " )";

                        if (GVar.Db.ExecuteNonQuery(sQry) <= 0)
                        {
                            return false;
                        }
                        #endregion
                    }
                    else
                    {

                        // An existing current-stock row is changed only when the connected
                        // database user equals this literal name, and then the imported quantity
                        // is added. Example: stored 10 plus imported 5 gives 15. For any other
                        // database user, the existing current stock is left unchanged.
                        if (GVar.Db.DbUser == "sample_dbuser")
                        {
                            dOldQty = GMod.ConvertToDouble(dt1.Rows[0]["qty"].ToString());
                            dNewQty = dOldQty + dStockCnt;

                            #region  Update 현재고

                            sQry = string.Empty;
                            sQry = " update stock_current set";
                            sQry = sQry + " qty  = " + dNewQty.ToString();
                            sQry = sQry + " where ocode = " + GVar.LoginUser.OfficeCode.ToString();
                            sQry = sQry + " and pcode = " + iPcode.ToString();
                            sQry = sQry + " and scode = " + this.cmbStoreHouses.SelectedValue;

                            if (GVar.Db.ExecuteNonQuery(sQry) <= 0)
                            {
                                return false;
                            }
                            #endregion
                        }
                    }
                }
            }

            return true;
        }
        #endregion

        /// <summary>
        /// Saves the product's main purchase customer from cust_buy_code_d. A customer code of "0"
        /// removes the product's product_buy rows instead. Returns true after the delete branch
        /// whatever the delete did, and after the update branch only when Mutil_Update succeeds. A
        /// null schema query returns false.
        /// </summary>
        private bool DbSaveBuy(DataRow _nRow)
        {
            bool isSaveInit = false;
            string m_qry = string.Empty;

            #region Empty Table
            // Fetches product_buy's column layout so GetNewRow can add a row with matching
            // columns.
            m_qry = "select * from product_buy where pcode = -1";
            DataTable m_table = GVar.Db.GetDataTable(m_qry, true);
            if (m_table == null)
            {
                return isSaveInit;
            }
            #endregion

            #region  구매 Table

            DataRow m_dr = m_dbObject_Product_Buy.GetNewRow(m_table);

            m_dr["ocode"] = _nRow["ocode"];
            m_dr["pcode"] = _nRow["code"];
            m_dr["ccode"] = _nRow["cust_buy_code_d"];

            m_dr["main_yn"] = 1;
            m_dr["data_creator"] = GVar.LoginUser.UserCode;
            // AcceptChanges moves the added row to the Unchanged state before the table is handed
            // to Mutil_Update.
            m_dr.AcceptChanges();
            #endregion

            #region Update

            // Customer code "0" means no purchase customer, so this deletes rather than saves a
            // row.
            if (m_dr["ccode"].ToString() == "0")
            {
                // The existing rows are read before Mutil_Delete runs, because the deleted-row log
                // needs them. Reading them afterwards would find nothing to log.
                m_dbObject.GetBeforeTable = ProductTable.GetDeleteQueryResult("product_buy", (int)m_dr["pcode"], 0, 0);
                m_dbObject_Product_Buy.Mutil_Delete((int)m_dr["pcode"], (int)m_dr["ocode"]);
                // The log is written only when rows actually existed before the delete.
                if (m_dbObject.GetBeforeTable != null && m_dbObject.GetBeforeTable.Rows.Count > 0)
                {
                    m_dbObject.WriteDeletedLog(m_dbObject.GetBeforeTable, "product_buy");
                }
                isSaveInit = true;              
            }

            else
            {
                // The whole table, holding the single new row, is passed instead of the row
                // itself.
                if (m_dbObject_Product_Buy.Mutil_Update(m_table))
                {
                    isSaveInit = true;
                }
            }
            #endregion


            return isSaveInit;
        }

        /// <summary>
        /// Saves the product's load place. When the AddonSoltelio flag is set, the warehouse is
        /// found by matching loadplace_d against a storehouse name. Otherwise it comes from
        /// cmbSHouse, falling back to m_iScode when nothing is selected there.
        /// </summary>
        private bool DbSaveLoad(DataRow _nRow)
        {
            bool isSaveLoad = false;
            string m_qry = string.Empty;

            #region Empty Table
            m_qry = "select * from product_loadplace where pcode = -1";
            DataTable m_table = GVar.Db.GetDataTable(m_qry, true);
            if (m_table == null)
            {
                return isSaveLoad;
            }
            #endregion

            #region 원산지 처리
            // The new row is added to m_table, which is later passed whole to the load-place
            // delete or update.
            DataRow m_dr = m_dbObject_Product_Load.GetNewRow(m_table);

            m_dr["ocode"] = _nRow["ocode"];
            m_dr["pcode"] = _nRow["code"];

            if (GVar.ConfigDB.AddonSoltelio)
            {
                m_qry = "";
                // Backslashes and single quotes in the name are doubled before it goes inside the
                // SQL literal. Example: O'Neil becomes O''Neil.
                m_qry = m_qry + "SELECT code FROM storehouses WHERE name = '" + _nRow["loadplace_d"].ToString().Replace("\\", "\\\\").Replace("'", "''") + "'";
                string scode = GVar.Db.ExecuteScalar(m_qry);

                // An empty scalar result means no storehouse has that name. The method returns
                // false without saving or deleting anything.
                if (scode == string.Empty)
                {
                    return isSaveLoad;
                }

                m_dr["scode"] = scode;
               
            }
            else
            {
                // Index 0 counts as no storehouse selected, so the field value m_iScode is used.
                if (cmbSHouse.SelectedIndex > 0)
                    m_dr["scode"] = cmbSHouse.SelectedValue;
                else
                    m_dr["scode"] = m_iScode;
            }

            m_dr["loadplace"] = _nRow["loadplace_d"];

            m_dr["data_creator"] = GVar.LoginUser.UserCode;

            m_dr.AcceptChanges();
            #endregion

            // An empty load place clears the product's load place through the delete call. Any
            // text is saved through the update call.
            if (m_dr["loadplace"].ToString() == "")
            {
                if (m_dbObject_Product_Load.Mutil_Delete_LoadPlace(m_table))
                {
                    isSaveLoad = true;
                }
            }
            else
            {
                if (m_dbObject_Product_Load.Mutil_Update_LoadPlace(m_table))
                {
                    isSaveLoad = true;
                }
            }

            return isSaveLoad;
        }

        
        /// <summary>
        /// Saves the product's minimum and maximum optimum stock as product_loadplace-shaped rows,
        /// one for each storehouse picked by the office and storehouse combos. When both values are
        /// 0, the rows go to the optimum delete call. Otherwise they go to the update call. Returns
        /// true only when that call succeeds, or false when the schema query returns null.
        /// </summary>
        private bool DbSaveOptimum(DataRow _nRow)
        {
            bool isSaveOptimum = false;
            string m_qry = string.Empty;

            #region Empty Table
            m_qry = "select * from product_loadplace where pcode = -1";
            DataTable m_table = GVar.Db.GetDataTable(m_qry, true);
            if (m_table == null)
            {
                return isSaveOptimum;
            }
            #endregion

            #region 적정재고 처리

            // Scope of storehouses: office and storehouse both selected gives that one pair,
            // office only gives all of that office's storehouses, and no office gives all
            // storehouses of the login user's office.
            if (cmbOffice.SelectedIndex > 0)
            {
                #region 사무실 선택하면 창고 전체
                if (cmbSHouse.SelectedIndex > 0)
                {
                    //창고 선택시

                    #region  적정재고 Table
                    m_qry = "SELECT * FROM office_x_storehouse AS o WHERE o.ocode = -1";
                    // The ocode = -1 query is used only for the office_x_storehouse column layout.
                    // The single row added next carries the selected office and storehouse, so
                    // SettingLoadplaceTable makes exactly one row from it.
                    DataTable m_tableSHouse = GVar.Db.GetDataTable(m_qry, true);

                    DataRow m_dr = m_dbObject_Product_Optimum.GetNewRow(m_tableSHouse);

                    m_dr["ocode"] = cmbOffice.SelectedValue;
                    m_dr["scode"] = cmbSHouse.SelectedValue;

                    #endregion

                    m_table = SettingLoadplaceTable(m_table, m_tableSHouse, _nRow);

                }

                else
                {
                    //사무실만 선택시
                    m_qry = string.Format("Select * from office_x_storehouse AS o WHERE o.ocode = {0}", cmbOffice.SelectedValue);
                    // Each office_x_storehouse row of the selected office becomes one optimum row.
                    // Example: three storehouses give three rows.
                    DataTable m_tableSHouse = GVar.Db.GetDataTable(m_qry, true);

                    m_table = SettingLoadplaceTable(m_table, m_tableSHouse, _nRow);

                }
                #endregion
            }
            else
            {
                #region  적정재고 Table
                m_qry = string.Format(string.Format("Select * from office_x_storehouse AS o WHERE ocode = {0}", GVar.LoginUser.OfficeCode));
                DataTable m_tableSHouse = GVar.Db.GetDataTable(m_qry, true);

                #endregion

                m_table = SettingLoadplaceTable(m_table, m_tableSHouse, _nRow);

            }

            // Only the first row is checked, because SettingLoadplaceTable copies the same min and
            // max values into every row. With no storehouse rows, Rows[0] throws
            // IndexOutOfRangeException.
            if (GMod.ConvertToDouble(m_table.Rows[0]["min_optimum_qty"].ToString()) == 0 && GMod.ConvertToDouble(m_table.Rows[0]["max_optimum_qty"].ToString()) == 0)
            {
                // ProductTable.isOptimum is set to 1 before the delete call, and only on this
                // branch.
                ProductTable.isOptimum = 1;
                if (m_dbObject_Product_Optimum.Mutil_Delete_Optimum(m_table))
                {
                    isSaveOptimum = true;
                }
            }
            else
            {
                if (m_dbObject_Product_Optimum.Mutil_Update_Optimum(m_table))
                {
                    isSaveOptimum = true;
                }
            }
            #endregion

            return isSaveOptimum;
        }

        /// <summary>
        /// Saves the product's shop fields into product_s. The first row in p_sort order is updated
        /// if one exists; otherwise a new row is inserted. Only fields whose mapping combo has a
        /// column chosen are assigned. Returns true when the query result is null, and false only
        /// when the update or insert reports failure.
        /// </summary>
        private bool DbSaveShop(DataRow _nRow)
        {
            bool isSaveShop = true;
            string m_qry = string.Empty;

            #region  쇼핑몰 Table

            m_qry  = " SELECT * FROM product_s";
            m_qry += " WHERE  ";
            m_qry = m_qry + " pcode = " + _nRow["code"].ToString();
            m_qry += " ORDER BY p_sort";

            DataTable m_table = GVar.Db.GetDataTable(m_qry, true);

            if (m_table == null)
            {
                return isSaveShop;
            }

            if (m_table.Rows.Count > 0)
            {
                DataRow m_dr = m_table.Rows[0];



                // The numeric fields use int.Parse and double.Parse, which throw on an empty or
                // non-numeric import value, so mapped columns must hold numbers.
                if (this.cmbMulti_keyword.SelectedIndex > 0)
                    TableBase.ChangedAssign(m_dr, "multi_keyword", _nRow["multi_keyword"].ToString());
                if (this.cmbP_bigo.SelectedIndex > 0)
                    TableBase.ChangedAssign(m_dr, "p_bigo", _nRow["p_bigo"].ToString());
                if (this.cmbP_deli_type.SelectedIndex > 0)
                    TableBase.ChangedAssign(m_dr, "p_deli_type", int.Parse(_nRow["p_deli_type"].ToString()));
                if (this.cmbPMinBuy.SelectedIndex > 0)
                    TableBase.ChangedAssign(m_dr, "p_min_buy", double.Parse(_nRow["p_min_buy"].ToString()));
                if (this.cmbPMaxBuy.SelectedIndex > 0)
                    TableBase.ChangedAssign(m_dr, "p_max_buy", double.Parse(_nRow["p_max_buy"].ToString()));
                if (this.cmbMarketprice.SelectedIndex > 0)
                    TableBase.ChangedAssign(m_dr, "marketprice", double.Parse(_nRow["marketprice"].ToString()));
                if (this.cmbP_origin.SelectedIndex > 0)
                    TableBase.ChangedAssign(m_dr, "p_origin", _nRow["p_origin"].ToString());
                if (this.cmbP_Soldout.SelectedIndex > 0)
                    TableBase.ChangedAssign(m_dr, "p_soldout", int.Parse(_nRow["p_soldout"].ToString()));
                if (this.cmbP_Use.SelectedIndex > 0)
                    TableBase.ChangedAssign(m_dr, "p_use", int.Parse(_nRow["p_use"].ToString()));

                // Only the first product_s row is updated, even when the product has several.
                if (!m_dbObject_Product_Shop.UpdateRow(m_table.Rows[0], true))
                {
                    
                    return false;
                }

            }
            else
            {
                // On the empty result, GetNewRow adds the only row, so Rows[0] below is that new
                // row.
                m_dbObject_Product_Shop.GetNewRow(m_table);
                DataRow m_dr = m_table.Rows[0];

                // pcode is set only on the insert path, tying the new shop row to the product.
                TableBase.ChangedAssign(m_dr, "pcode", _nRow["code"].ToString());
                
                if (this.cmbMulti_keyword.SelectedIndex > 0)
                    TableBase.ChangedAssign(m_dr, "multi_keyword", _nRow["multi_keyword"].ToString());
                if (this.cmbP_bigo.SelectedIndex > 0)
                    TableBase.ChangedAssign(m_dr, "p_bigo", _nRow["p_bigo"].ToString());
                if (this.cmbP_deli_type.SelectedIndex > 0)
                    TableBase.ChangedAssign(m_dr, "p_deli_type", int.Parse(_nRow["p_deli_type"].ToString()));
                if (this.cmbPMinBuy.SelectedIndex > 0)
                    TableBase.ChangedAssign(m_dr, "p_min_buy", double.Parse(_nRow["p_min_buy"].ToString()));
                if (this.cmbPMaxBuy.SelectedIndex > 0)
                    TableBase.ChangedAssign(m_dr, "p_max_buy", double.Parse(_nRow["p_max_buy"].ToString()));
                if (this.cmbMarketprice.SelectedIndex > 0)
                    TableBase.ChangedAssign(m_dr, "marketprice", double.Parse(_nRow["marketprice"].ToString()));
                if (this.cmbP_origin.SelectedIndex > 0)
                    TableBase.ChangedAssign(m_dr, "p_origin", _nRow["p_origin"].ToString());
                if (this.cmbP_Soldout.SelectedIndex > 0)
                    TableBase.ChangedAssign(m_dr, "p_soldout", int.Parse(_nRow["p_soldout"].ToString()));
                if (this.cmbP_Use.SelectedIndex > 0)
                    TableBase.ChangedAssign(m_dr, "p_use", int.Parse(_nRow["p_use"].ToString()));

                if (!m_dbObject_Product_Shop.InsertRow(m_table.Rows[0], false))
                {
                    return false;
                }
            }

            #endregion

            return isSaveShop;
        }

        /// <summary>
        /// Adds one row to table for each row of tableSHouse, taking office and storehouse from the
        /// storehouse row and product code and optimum quantities from the import row. The same
        /// table instance is returned. Each new row is AcceptChanges'd right away, so it is in the
        /// Unchanged state when passed on.
        /// </summary>
        private DataTable SettingLoadplaceTable(DataTable table, DataTable tableSHouse, DataRow _nRow)
        {
            //창고의 길이만큼 Row 반복
            for (int i = 0; i < tableSHouse.Rows.Count; i++)
            {
                DataRow dr = m_dbObject_Product_Optimum.GetNewRow(table);

                dr["ocode"] = tableSHouse.Rows[i]["ocode"];
                dr["scode"] = tableSHouse.Rows[i]["scode"];
                dr["pcode"] = _nRow["code"];
                dr["min_optimum_qty"] = _nRow["min_optimum_qty_d"];
                dr["max_optimum_qty"] = _nRow["max_optimum_qty_d"];
                dr["data_creator"] = GVar.LoginUser.UserCode;

                dr.AcceptChanges();
            }
            return table;
        }
      

        /// <summary>
        /// Stamps the creator and updater with the logged-in user and the office with the user's
        /// office, then inserts the product row. Returns InsertRow's result.
        /// </summary>
        private bool DbInsert(DataRow _row)
        {
            TableBase.ChangedAssign(_row, "data_creator", GVar.LoginUser.UserCode);
            TableBase.ChangedAssign(_row, "data_updater", GVar.LoginUser.UserCode);
            TableBase.ChangedAssign(_row, "ocode", GVar.LoginUser.OfficeCode);

            // When the AddonBritetiaCST flag is set, the pending changes are accepted before
            // InsertRow is called.
            if (GVar.ConfigDB.AddonBritetiaCST)
            { 
                _row.AcceptChanges();
            }

            
            if(!m_dbObject.InsertRow(_row, true))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Stamps the updater and writes the product row for the office chosen in cmbOffice. With
        /// no office chosen, it writes the row once for every office in the combo. Example: a
        /// placeholder item plus three offices gives three UpdateRow calls.
        /// </summary>
        private bool DbUpdate(DataRow _row)
        {
            TableBase.ChangedAssign(_row, "data_updater", GVar.LoginUser.UserCode);

            if(cmbOffice.SelectedIndex > 0)
                TableBase.ChangedAssign(_row, "ocode", cmbOffice.SelectedValue);
            else
            {
                // The loop starts at 1 because index 0 is the no-selection item. Items that are
                // not DataRowView are skipped.
                for (int i = 1; i < cmbOffice.Items.Count; i++)
                {
                    var OfficeItem = cmbOffice.Items[i] as DataRowView;

                    if (OfficeItem != null)
                    {
                        var ocode = OfficeItem["code"];
                        TableBase.ChangedAssign(_row, "ocode", ocode);
                        // These per-office update results are not checked, so this branch always
                        // returns true.
                        m_dbObject.UpdateRow(_row, true);
                    }
                }

                // ocode is put back to the login user's office after the loop, without another
                // update.
                TableBase.ChangedAssign(_row, "ocode", GVar.LoginUser.OfficeCode);
                return true;
            }        

            if(!m_dbObject.UpdateRow(_row, true))
            {
                return false;
            }
            return true;
        }
     


        #region [ Next Product_C ]


        #region [ fn. 카테고리 테이블에 쓸 Structure ]
        /// <summary>
        /// Disposes any earlier m_dtImport_P and loads product_category's columns through the code
        /// = -1 filter. It then adds the one row that AssignData and DbInsert_P work on as Rows[0],
        /// so it must run before them.
        /// </summary>
        private void GetNewTable()
        {
            string _sQry = " select a.* ";
            _sQry += " from product_category a  ";
            _sQry += " where a.code = -1";

            if (m_dtImport_P != null)
            {
                m_dtImport_P.Dispose();
            }

            m_dtImport_P = GVar.Db.GetDataTable(_sQry, true);
            m_dbObject_P.GetNewRow(m_dtImport_P);
        }
        #endregion

        /// <summary>
        /// Assigns _iCode to every not-yet-categorised import row whose three grid category names
        /// all equal the given names, compared as exact strings. Grid row m_fromIndex - 1 + n pairs
        /// with m_dtImport row n. Example: m_fromIndex 5 and m_toIndex 7 pair grid rows 4, 5, 6
        /// with import rows 0, 1, 2.
        /// </summary>
        private void Search_ProdCateNameToCode(string _sProdCateName1, string _sProdCateName2, string _sProdCateName3, int _iCode)
        {
            string _sCateName1;
            string _sCateName2;
            string _sCateName3;
            int _iIndex = m_fromIndex - 1;
            int _iNIndex = 0;

            while (_iIndex < m_toIndex)
            {
                // "0" marks a row with no category yet, so a code already assigned by an earlier
                // match is never overwritten.
                if (m_dtImport.Rows[_iNIndex]["prod_cate_code"].ToString() == "0")
                {
                    _sCateName1 = string.Empty;
                    _sCateName1 = this.dataGridExcel.GetCellValue(_iIndex, this.dataGridExcel.Columns[this.cmbProd_cate_name1.SelectedIndex]).ToString();
                    _sCateName2 = string.Empty;
                    _sCateName2 = this.dataGridExcel.GetCellValue(_iIndex, this.dataGridExcel.Columns[this.cmbProd_cate_name2.SelectedIndex]).ToString();
                    _sCateName3 = string.Empty;
                    _sCateName3 = this.dataGridExcel.GetCellValue(_iIndex, this.dataGridExcel.Columns[this.cmbProd_cate_name3.SelectedIndex]).ToString();

                    if (_sProdCateName1 == _sCateName1 && _sProdCateName2 == _sCateName2 && _sProdCateName3 == _sCateName3)
                    {
                        m_dtImport.Rows[_iNIndex]["prod_cate_code"] = _iCode;
                    }
                }

                _iIndex++;
                _iNIndex++;
            }
        }

        /// <summary>
        /// The two-name overload compares the first and the third mapped category columns. The
        /// second column is not read.
        /// </summary>
        private void Search_ProdCateNameToCode(string _sProdCateName1, string _sProdCateName3, int _iCode)
        {
            string _sCateName1;
            string _sCateName3;
            int _iIndex = m_fromIndex - 1;
            int _iNIndex = 0;

            while (_iIndex < m_toIndex)
            {
                if (m_dtImport.Rows[_iNIndex]["prod_cate_code"].ToString() == "0")
                {
                    _sCateName1 = string.Empty;
                    _sCateName1 = this.dataGridExcel.GetCellValue(_iIndex, this.dataGridExcel.Columns[this.cmbProd_cate_name1.SelectedIndex]).ToString();
                    _sCateName3 = string.Empty;
                    _sCateName3 = this.dataGridExcel.GetCellValue(_iIndex, this.dataGridExcel.Columns[this.cmbProd_cate_name3.SelectedIndex]).ToString();

                    if (_sProdCateName1 == _sCateName1 && _sProdCateName3 == _sCateName3)
                    {
                        m_dtImport.Rows[_iNIndex]["prod_cate_code"] = _iCode;
                    }
                }

                _iIndex++;
                _iNIndex++;
            }
        }

        /// <summary>
        /// The single-name overload matches only against the column mapped in cmbProd_cate_name3.
        /// </summary>
        private void Search_ProdCateNameToCode(string _sProdCateName, int _iCode)
        {
            string _sCateName;
            int _iIndex = m_fromIndex - 1;
            int _iNIndex = 0;

            while (_iIndex < m_toIndex)
            {
                if (m_dtImport.Rows[_iNIndex]["prod_cate_code"].ToString() == "0")
                {
                    _sCateName = string.Empty;
                    _sCateName = this.dataGridExcel.GetCellValue(_iIndex, this.dataGridExcel.Columns[this.cmbProd_cate_name3.SelectedIndex]).ToString();

                    if (_sProdCateName == _sCateName)
                    {
                        m_dtImport.Rows[_iNIndex]["prod_cate_code"] = _iCode;
                    }
                }

                _iIndex++;
                _iNIndex++;
            }
        }


        #endregion

        #region [ fn. Assign Data ]
        //  ================== Assign Data ==================
        /// <summary>
        /// Assign Data
        /// </summary>
        private bool AssignData(string _sCode2, string _sParent_code, string _sCate1_name, string _sCate2_name, string _sLv, string _sName)
        {
            // Fills the single row prepared by GetNewTable. code is cleared to DBNull, and
            // DbInsert_P reads it back from this row after the insert. int.Parse throws for a
            // non-numeric level or a non-empty non-numeric parent code. An empty parent code
            // leaves parent_code unassigned. Always returns true.
            DataRow _nRow = m_dtImport_P.Rows[0];

            TableBase.ChangedAssign(_nRow, "code", DBNull.Value);
            TableBase.ChangedAssign(_nRow, "code2", _sCode2);

            if (_sParent_code != string.Empty)
            {
                TableBase.ChangedAssign(_nRow, "parent_code", int.Parse(_sParent_code));
            }

            TableBase.ChangedAssign(_nRow, "cate1_name", _sCate1_name);

            TableBase.ChangedAssign(_nRow, "cate2_name", _sCate2_name);

            TableBase.ChangedAssign(_nRow, "lv", int.Parse(_sLv));

            TableBase.ChangedAssign(_nRow, "name", _sName);
            TableBase.ChangedAssign(_nRow, "remarks", "");

            return true;
        }
        #endregion

        #region [ fn. Insert DB : product_category ]
        //  ================== Insert DB ==================
        /// <summary>
        /// Insert DB : product_category
        /// </summary>
        /// <returns></returns>
        private bool DbInsert_P()
        {
            // Assigns these columns directly rather than through ChangedAssign.
            m_dtImport_P.Rows[0]["data_creator"] = GVar.LoginUser.UserCode;
            m_dtImport_P.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;

            if (!m_dbObject_P.InsertRow(m_dtImport_P.Rows[0], true))
            {
                return false;
            }
            // The new code is read back from the inserted row into iCode_P. If code were still
            // DBNull, ToString gives an empty string and int.Parse throws FormatException.
            iCode_P = int.Parse(m_dtImport_P.Rows[0]["code"].ToString());
            return true;
        }
        #endregion

        #region [ fn. Insert : code2 ]
        //  ================== Insert : code2 ==================
        /// <summary>
        /// Insert : code2
        /// </summary>
        /// <returns></returns>
        private bool Insert_text(string _sLv, string _sParent_code)
        {
            // Computes the next code2 into m_ProdCate_FullPath and the parent category names for
            // level "0", "1" or "2". code2 has three 3-digit segments, one per level. For any
            // other level, or when a query yields nothing, the fields stay empty. Always returns
            // true.
            string sLv;
            string sParent_code;
            string sQry;
            string sQry1;

            DbDataReader sdr = null;

            sLv = _sLv;
            sParent_code = _sParent_code;
            m_ProdCate1_Name = string.Empty;
            m_ProdCate2_Name = string.Empty;
            m_ProdCate_FullPath = string.Empty;

            if (sLv == "0")
            {
                #region Lv이 1인 경우 code2를 구하는 쿼리

                // Takes the highest first segment, adds 1, pads it to 3 digits with zeros and
                // appends "000000". Example: prefixes 001 and 002 give "003000000". With an empty
                // table MAX is NULL, CONCAT returns NULL and the result stays empty.
                sQry = " select concat(lpad(max(a.code2) + 1,3,0),'000000') as new_code2 from (";
                sQry += " select left(code2,3) as code2 from product_category";
                sQry += " group by left(code2,3)) as a";

                if (GVar.Db.ExecuteReader(sQry, out sdr, true))
                {
                    if (sdr.Read())
                    {
                        m_ProdCate_FullPath = (sdr["new_code2"] == (object)System.DBNull.Value) ? string.Empty : sdr["new_code2"].ToString();
                    }
                    sdr.Close();
                }
                #endregion

                
            }
            else if (sLv == "1")
            {
                #region Lv이 2인 경우 code2를 구하는 쿼리

                // Within the parent's first segment, takes the highest middle segment plus 1. The
                // parent itself is included with middle "000", so its first child gets 001.
                // Example: parent "003000000" with children 003001000 and 003002000 gives
                // "003003000".
                sQry = " select concat(left(code2,3), lpad(max(mid(code2,4,3)) + 1,3,0),'000') as new_code2 from product_category";
                sQry += " where ";
                sQry += " code2 like concat((select ";
                sQry += " left(code2,3) from product_category ";
                sQry += " where ";
                sQry = sQry + " code = " + sParent_code;
                sQry += "),'%') ";
                sQry += " group by left(code2,3) ";

                // A level-1 category records its parent's name as the first-level name.
                sQry1 = " select name from product_category";
                sQry1 += " where ";
                sQry1 = sQry1 + " code = " + sParent_code;

                if (GVar.Db.ExecuteReader(sQry, out sdr, true))
                {
                    if (sdr.Read())
                    {
                        m_ProdCate_FullPath = (sdr["new_code2"] == (object)System.DBNull.Value) ? string.Empty : sdr["new_code2"].ToString();
                    }
                    sdr.Close();
                }
                if (GVar.Db.ExecuteReader(sQry1, out sdr, true))
                {
                    if (sdr.Read())
                    {
                        m_ProdCate1_Name = (sdr["name"] == (object)System.DBNull.Value) ? string.Empty : sdr["name"].ToString();
                    }
                    sdr.Close();
                }
                #endregion
            }
            else if (sLv == "2")
            {
                #region Cate1 Name을 구하는 쿼리

                // Within the parent's first six digits, takes the highest last segment plus 1.
                // Example: parent "003002000" with no children gives "003002001".
                sQry = " select concat(left(code2,6), lpad(max(right(code2,3)) + 1,3,0)) as new_code2 from product_category";
                sQry += " where ";
                sQry += " code2 like concat((select ";
                sQry += " left(code2,6) from product_category ";
                sQry += " where ";
                sQry = sQry + " code = " + sParent_code;
                sQry += "),'%') ";
                sQry += " group by left(code2,6) ";

                // Joins the parent to its own parent, giving the grandparent's name as name1 and
                // the parent's name as name2.
                sQry1 = " select a.name as name1, b.name2 as name2 from product_category a,";
                sQry1 += " (select name as name2, parent_code from product_category where ";
                sQry1 = sQry1 + " code = " + sParent_code;
                sQry1 += ") b ";
                sQry1 += " where a.code = b.parent_code";

                if (GVar.Db.ExecuteReader(sQry, out sdr, true))
                {
                    if (sdr.Read())
                    {
                        m_ProdCate_FullPath = (sdr["new_code2"] == (object)System.DBNull.Value) ? string.Empty : sdr["new_code2"].ToString();
                    }
                    sdr.Close();
                }
                if (GVar.Db.ExecuteReader(sQry1, out sdr, true))
                {
                    if (sdr.Read())
                    {
                        m_ProdCate1_Name = (sdr["name1"] == (object)System.DBNull.Value) ? string.Empty : sdr["name1"].ToString();
                        m_ProdCate2_Name = (sdr["name2"] == (object)System.DBNull.Value) ? string.Empty : sdr["name2"].ToString();
                    }
                    sdr.Close();
                }
                #endregion

            }

            // sdr still refers to the last reader opened, and it is closed again here after the
            // branch has finished.
            if (sdr != null)
            {
                sdr.Close();
            }

            return true;
        }
        #endregion

    }
}
