/*
 * Turns rows read from dataGridExcel into purchase or sale documents, depending on m_bizMode.
 * LoadMaster and LoadDetail first build empty master and detail tables and reset MasterIndex.
 * NewMaster then finds or creates the master that a row belongs to and returns a temporary
 * tempmidx link for it. DataImport saves the masters in turn, each followed by its linked details,
 * and along the way allocates expiry or lot stock, saves special prices and adds a commission line
 * where those options are on. UpdateProduct writes imported prices back to the product record, and
 * the remaining handlers store checkbox and combo choices in m_cfgForm and switch the matching
 * panels.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Windows;
using System.Windows.Controls;

using MjLib;

using J3Main.DbObject;
using DevExpress.Xpf.Grid;
using MjWpfForms;

namespace J3Main
{
    partial class SaleImportUC
    {
        /// <summary>
        /// Writes the buy and sale prices found in grid row i back to product pcode. The dtRow
        /// argument supplies the prices used as the baseline. Each price is taken from a grid
        /// column only when its column combo has a selection above 0 and its apply checkbox is
        /// checked.
        /// </summary>
        private void UpdateProduct(DataRow dtRow,int pcode,int i)
        {
            // buyprice and saleprice hold the baseline from dtRow, while buy_price and sale_price
            // hold the values read from the grid; a grid value of 0 means no price was given.
            double buyprice, saleprice;
            double buy_price, sale_price;

            // With automatic pricing on, product prices are never touched.
            if (chkAutoPrice.IsChecked == true) return;

            // Double.Parse throws on empty or non-numeric text, so dtRow must carry numeric
            // buyprice and saleprice values before this method is called.
            buyprice = Double.Parse(dtRow["buyprice"].ToString());
            saleprice = Double.Parse(dtRow["saleprice"].ToString());
            buy_price = 0;
            sale_price = 0;

            // The combo's SelectedIndex is used directly as the grid column index, so combo item n
            // reads dataGridExcel column n, and item 0 leaves the price at 0.
            if (cmbBuyPrice.SelectedIndex > 0)
            {
                buy_price = GMod.ConvertToDouble(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbBuyPrice.SelectedIndex]).ToString()); 
            }

            if (cmbSalePrice.SelectedIndex > 0)
            {
                sale_price = GMod.ConvertToDouble(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbSalePrice.SelectedIndex]).ToString());
            }

            // Nothing is written unless at least one price is enabled and read as non-zero from
            // its column.
            if (chkApplyBase1.IsChecked == false || buy_price == 0)
                if(chkApplyBase2.IsChecked == false || sale_price == 0)
                    return;


            
            // The product is loaded by its code, and the steps below read Rows[0] directly, so a
            // product with this pcode is expected to exist.
            ProductTable table = new ProductTable(GVar.Db);
            DataTable tempTable;
            table.LoadDataTable(out tempTable, pcode.ToString());

            // The current stored prices are set and accepted first. After that, only a price that
            // actually changes marks the row as modified for UpdateRow.
            tempTable.Rows[0]["ocode"] = GVar.LoginUser.OfficeCode;
            tempTable.Rows[0]["buyprice"] = buyprice;
            tempTable.Rows[0]["saleprice"] = saleprice;
            tempTable.Rows[0].AcceptChanges();

            #region 입력원가처리
            // Example: a baseline buyprice of 1000 with 1200 in the grid and the first apply
            // checkbox checked stores 1200. If the grid also says 1000, the column keeps its
            // accepted value.
            if (chkApplyBase1.IsChecked == true && buy_price != 0)
            {
                if (buyprice != buy_price)
                {
                    tempTable.Rows[0]["buyprice"] = buy_price;
                }
            }

            #endregion

            #region 입력공급가처리
            if (chkApplyBase2.IsChecked == true && sale_price != 0)
            {
                if (saleprice != sale_price)
                {
                    tempTable.Rows[0]["saleprice"] = sale_price;
                }
            }
            #endregion

            // The updater is stamped after both price steps and just before the single row is
            // written back through UpdateRow.
            tempTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
            table.UpdateRow(tempTable.Rows[0], true);

            // The stored setting is compared as the text of true, since the value is a boolean
            // written as a string.
            if (GVar.ConfigDB.GetValue("상품모든사업장적용(일반)", false.ToString()) == true.ToString())
            {
                //현재사업장을 제외한 나머지 사업자의 상품정보가격은? 모두 업데이트!
                table.UpdateProductDetTable_TotalOffice(tempTable.Rows[0], true);
            }
        }
        /// <summary>
        /// Prepares an empty master table for an import run and always returns true. It also resets
        /// MasterIndex to 0, which is what makes NewMaster start numbering tempmidx from 1 again.
        /// </summary>
        private bool LoadMaster()
        {
            // MasterIndex 0 matches no master, so this loads an empty table that keeps the columns
            // plus the display and tempmidx fields.
            this.MasterIndex = 0;

            StringBuilder sb = new StringBuilder();

            sb.Append("select s.*");
            sb.Append(", e1.name AS data_updater_name, e2.name AS data_creator_name, 0 AS tempmidx");
            sb.AppendFormat(" from {0} AS s", MST_TABLE_NAME);
            // The two employee joins supply the updater and creator name columns, and NewMaster
            // fills these by hand on the new rows it creates.
            sb.Append(" inner join employees AS e1 on s.data_updater=e1.code");
            sb.Append(" inner join employees AS e2 on s.data_creator=e2.code");
            sb.AppendFormat(" where s.midx={0}", this.MasterIndex);

            string sqlQuery = sb.ToString();

            // A table left from an earlier run is disposed, and the current master row is cleared
            // first, so that m_dtRowMst does not keep pointing into the old table.
            if (this.m_dtTableMst != null)
            {
                this.m_dtRowMst = null;
                this.m_dtTableMst.Dispose();
            }

            this.m_dtTableMst = GVar.Db.GetDataTable(sqlQuery, true, false);
            return true;
        }
        /// <summary>
        /// Finds the master that a detail with this customer, deal date and address should join, or
        /// creates a new one. It returns that master's tempmidx through masterIndex and the next
        /// detail sequence number through seq. It relies on LoadMaster and LoadDetail having built
        /// m_dtTableMst and m_dtTableDet.
        /// </summary>
        private void NewMaster(int _ccode, string _dealdate, string _sConsignee_addr_m, string _sConsignee_addr_d,
                                                                                string _mstRemarks, ref int masterIndex, ref int seq)
        {
            // After LoadMaster or LoadDetail has set MasterIndex to 0, this lifts it to 1, so the
            // first new master gets tempmidx 1.
            if (MasterIndex <= 0)
                MasterIndex = 1;

            DataRow[] dr;

            // Grouping by address is used only under this add-on flag or for this database user;
            // in every other case the last branch groups by customer and date alone.
            if (GVar.ConfigDB.AddonZalletra563Yn ||GVar.Db.DbUser == "user0001")
            {
                // The join reaches masters only through their details, so a master is found here
                // only once a detail with the same address already sits under its tempmidx. A
                // master can appear once per matching detail, but only dr[0] is used.
                if (string.IsNullOrEmpty(_sConsignee_addr_m) == false)
                {
                    #region //<C10>_동일거래처 , 거래일자 , 배송지주소를 검색하여 midx를 부여하고
                    // With a delivery address, details are grouped under the same master only when
                    // the customer, deal date and both address parts all match. Each distinct
                    // address therefore gets its own master.
                    dr = m_dtTableMst.AsEnumerable().Join(
                                    m_dtTableDet.AsEnumerable(),
                                    mst => Convert.ToInt64(mst["tempmidx"]),
                                    det => Convert.ToInt64(det["tempmidx"]),
                                    (mst, det) => new { mst, det }
                                ).Where(a =>
                                    a.mst.Field<int?>("ccode") == _ccode &&
                                    a.mst.Field<DateTime>("dealdate") == DateTime.Parse(_dealdate) &&
                                    a.det.Field<string>("consignee_addr_m") == _sConsignee_addr_m &&
                                    a.det.Field<string>("consignee_addr_d") == _sConsignee_addr_d
                                ).Select(a => a.mst).ToArray<DataRow>();
                    #endregion
                }
                else
                {
                    // Without a delivery address, the customer and deal date alone decide which
                    // master a detail joins.
                    dr = m_dtTableMst.Select(" ccode = " + _ccode + " AND dealdate = '" + _dealdate + "'");
                }
            }
            else
            {
                // The deal date goes into the filter as quoted text, so _dealdate must be in a
                // form the DataTable expression can compare with the dealdate column.
                dr = m_dtTableMst.Select(" ccode = " + _ccode + " AND dealdate = '" + _dealdate + "'");
            }

            if (dr.Length == 0)
            {
                // New table helpers are created with each new master, and DataImport later saves
                // through whichever pair was created last.
                m_dbMst = new SaleMstTable(GVar.Db, m_bizMode);
                m_dbDet = new SaleDetTable(GVar.Db, m_bizMode);

                m_dtRowMst = m_dbMst.GetNewRow(m_dtTableMst);
                m_dtRowMst["dealdate"] = _dealdate;
                m_dtRowMst["ocode"] = GVar.LoginUser.OfficeCode;
                // Marks the master as having come in through the Excel input path.
                m_dtRowMst["input_type"] = DataInputPath.EXCEL;
                m_dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
                // The name columns exist only because of LoadMaster's employee joins, and they are
                // set here from the logged-in user so that the new row shows them before it is
                // saved.
                m_dtRowMst["data_creator_name"] = GVar.LoginUser.UserName;
                m_dtRowMst["data_updater"] = GVar.LoginUser.UserCode;
                m_dtRowMst["data_updater_name"] = GVar.LoginUser.UserName;
                m_dtRowMst["remarks"] = _mstRemarks;

                // With a customer code of 0 or below, ccode is left at whatever value GetNewRow
                // gave the row.
                if (_ccode > 0)
                {
                    m_dtRowMst["ccode"] = _ccode;
                }

                // tempmidx is a local key that ties details to their master before the database
                // assigns midx. It starts at 1 and goes up by one for each new master.
                m_dtRowMst["tempmidx"] = MasterIndex;
                // Example: when two masters already exist, MasterIndex is 3, so this master gets
                // tempmidx 3, MasterIndex moves on to 4 and the detail sequence restarts at 1.
                masterIndex = MasterIndex;
                MasterIndex++;
                seq = 1;
            }
            else
            {

                // On reuse, the link handed back to the caller is the tempmidx of the first
                // matching master.
                masterIndex = GMod.ConvertToInt(dr[0]["tempmidx"].ToString());

                // Counts the details already placed under that master to work out the next
                // sequence number.
                DataRow[] drDet = m_dtTableDet.Select(" tempmidx = " + masterIndex.ToString());

                if (drDet.Length != 0)
                {
                    // The next seq follows the existing details, so 3 rows already under this
                    // master give seq 4. With no rows yet, seq keeps whatever value the caller
                    // passed in.
                    seq = drDet.Length + 1;
                }
            }

            // On reuse, m_dtRowMst is still the last master created, not dr[0].
            m_dtRowMst.AcceptChanges();
        }
        /// <summary>
        /// Prepares an empty detail table for an import run and always returns true. It adds the
        /// extra columns that the expiry add-on needs for the current mode, and like LoadMaster it
        /// resets MasterIndex to 0.
        /// </summary>
        private bool LoadDetail()
        {
            this.MasterIndex = 0;

            StringBuilder sb = new StringBuilder();

            // The query adds special_price_yn and tempmidx as placeholders, so each import row can
            // carry them.
            sb.Append("select s.*, 0 AS special_price_yn, 0 AS tempmidx");
            sb.AppendFormat(" from {0} AS s", DET_TABLE_NAME);
            sb.AppendFormat(" where s.midx={0}", this.MasterIndex);

            string sqlQuery = sb.ToString();

            if (this.m_dtTableDet != null)
            {
                // Unlike the master table in LoadMaster, the old detail table is only released
                // here and not disposed.
                m_dtTableDet = null;
            }

            this.m_dtTableDet = GVar.Db.GetDataTable(sqlQuery, true, false);
            // With the expiry add-on, purchase details get dealdate and ocode columns, which
            // DataImport copies from the master before the insert. Sale details get a text column
            // named expriation_excel instead.
            if (GVar.ConfigDB.AddonExpriation)
            {
                if (m_bizMode == BizMode.BUY)
                {
                    DataColumn c1 = new DataColumn("dealdate", typeof(DateTime));
                    m_dtTableDet.Columns.Add(c1);

                    DataColumn c2 = new DataColumn("ocode", typeof(Int32));
                    m_dtTableDet.Columns.Add(c2);
                }
                else if (m_bizMode == BizMode.SALE)
                {
                    DataColumn c3 = new DataColumn("expriation_excel", typeof(String));
                    m_dtTableDet.Columns.Add(c3);
                }
                
            }

            // This guards against adding the same column twice, because the block above may
            // already have added these columns for the same case.
            if (GVar.ConfigDB.AddonExpriation && m_bizMode == BizMode.BUY)
            {
                if (!m_dtTableDet.Columns.Contains("dealdate"))
                {
                    DataColumn c1 = new DataColumn("dealdate", typeof(DateTime));
                    m_dtTableDet.Columns.Add(c1);
                }
                if (!m_dtTableDet.Columns.Contains("ocode"))
                {
                    DataColumn c1 = new DataColumn("ocode", typeof(Int32));
                    m_dtTableDet.Columns.Add(c1);
                }
            }

            return true;
        }

        /// <summary>
        /// Saves the masters held in m_dtTableMst in turn. Each master is validated and inserted
        /// first, and then its details, found through tempmidx, are validated, inserted and given
        /// their follow-up work. It returns false at the first failure after closing the progress
        /// dialog, and true once every master is done.
        /// </summary>
        private bool DataImport()
        {
            string vSql = string.Empty;
            DataTable dataTable = null;
            // totalPrice and tax are reset for each master by the commission step, while i counts
            // details across all masters and is reported in the final log line.
            double totalPrice = 0;
            double tax = 0;
            int seq;
            int i = 0;

            //ProgressDialog
            double maxBar = m_dtTableDet.Rows.Count;
            MjWpfForms.ProgressDialog progress = new MjWpfForms.ProgressDialog();
            string titleMsg = string.Empty;
            if (m_bizMode == BizMode.BUY)
                titleMsg = Properties.Resources.Str01035;
            else
                titleMsg = Properties.Resources.Str01036;
            progress.Show(this.Owner, titleMsg + Properties.Resources.Str04414, maxBar);
            // masterSeq holds the tempmidx of the master being saved, and that value is used to
            // pick out its details.
            int masterSeq = 0;
            // Each master is saved with its details before moving on to the next. A failure
            // returns at once and leaves the masters already saved in place.
            if (this.m_dtTableMst.Rows.Count > 0)
            {
                foreach (DataRow drMst in m_dtTableMst.Rows)
                {
                    // seq restarts at 1 for each master. Only the Cp2201 add-on changes it, and
                    // its final value is passed to the commission line.
                    seq = 1;
                    masterSeq = GMod.ConvertToInt(drMst["tempmidx"].ToString());

                    #region << 마스터 데이터 저장 >>

                    // When validation fails, the table's own error message is shown if it has one;
                    // otherwise a general resource message is shown.
                    if (m_dbMst.IsValidInput(SaveMode.ADDNEW, drMst) == false)
                    {
                        if (m_dbMst.LastInvalidErrMessage != string.Empty)
                            MessageBox.Show(m_dbMst.LastInvalidErrMessage);
                        else
                            MessageBox.Show(Properties.Resources.Str03985);

                        progress.Close();
                        return false;
                    }

                    // A failed insert stops the import without showing a message here.
                    if (m_dbMst.InsertRow(drMst, true) == false)
                    {
                        progress.Close();
                        return false;
                    }
                    #endregion

                    #region << 디테일 데이터 저장 >>
                    // From here on, midx is the database key returned by InsertRow and replaces
                    // the temporary tempmidx link.
                    this.MasterIndex = (int)drMst["midx"];

                    // Details are matched to their master through the tempmidx that NewMaster gave
                    // out during grouping.
                    foreach (DataRow drDet in m_dtTableDet.Select(" tempmidx = " + masterSeq.ToString()))
                    {
                        progress.Increase();

                        if (m_dbDet.IsValidInput(SaveMode.ADDNEW, drDet) == false)
                        {
                            if (m_dbDet.LastInvalidErrMessage != string.Empty)
                                MessageBox.Show(m_dbDet.LastInvalidErrMessage);
                            else
                                MessageBox.Show(Properties.Resources.Str03985);

                            progress.Close();
                            return false;
                        }

                        // The database midx is set only after validation has passed, just before
                        // the insert.
                        drDet["midx"] = this.MasterIndex;
                        // cost_amt is set to -1 on every detail before it is inserted.
                        drDet["cost_amt"] = -1;

                        if (GVar.ConfigDB.AddonExpriation && m_bizMode == BizMode.BUY)
                        {
                            // The expiry and lot add-ons take dealdate and ocode from the master.
                            // LoadDetail adds these columns only for purchases.
                            drDet["dealdate"] = drMst["dealdate"];
                            drDet["ocode"] = drMst["ocode"];
                        }

                        if (GVar.ConfigDB.AddonLotManage && m_bizMode == BizMode.BUY)
                        {
                            drDet["dealdate"] = drMst["dealdate"];
                            drDet["ocode"] = drMst["ocode"];
                        }

                        if (m_bizMode == BizMode.SALE)
                        {
                            // For sales, cost_self comes from selectBuyprice for this product and
                            // office.
                            drDet["cost_self"] = m_dbDet.selectBuyprice(int.Parse(drDet["pcode"].ToString()), int.Parse(drMst["ocode"].ToString()));    
                        }

                        if (m_dbDet.InsertRow(drDet, drMst, true, false) == false)
                        {
                            progress.Close();
                            return false;
                        }
                        else
                        {
                            // With this add-on, seq becomes the scode of the detail just inserted,
                            // so the commission line later receives the scode of the last detail
                            // rather than a count.
                            if(GVar.ConfigDB.AddonCp2201Yn)
                                seq = (int)drDet["scode"];
                        }

                        // 프로젝별 특별판매가
                        if (GVar.ConfigDB.GetValue("기능제한_특별단가지정", "0") == "0" || GVar.LoginUser.UserID.ToLower() == "admin")
                        {
                            // Reached only when the restriction setting reads "0" or the login ID
                            // is admin in any letter case. A special price then also needs the
                            // global special-price option and a special_price_yn of 1 on the row.
                            if (GVar.ConfigDB.OptUseSpecialPrice && int.Parse(drDet["special_price_yn"].ToString()) == 1)
                            {
                                //특별가 매입/매출 공통 프로세스 
                                if (GVar.ConfigDB.AddonMarsaYn)
                                {
                                    // With the Marsa add-on, a price of zero is not saved as a
                                    // special price.
                                    if (Double.Parse(drDet["price"].ToString()) != 0)
                                    {
                                        // The detail price is stored as the special price for this
                                        // product and the master's customer, under the current
                                        // purchase or sale mode.
                                        SpecialpriceTable.SaveSpecialPrice(GVar.Db, Double.Parse(drDet["price"].ToString())
                                                                                , Int32.Parse(drDet["pcode"].ToString())
                                                                                , Int32.Parse(drMst["ccode"].ToString())
                                                                                , m_bizMode);
                                    }
                                }
                                else
                                {
                                    // Without the Marsa add-on, the price is saved even when it is
                                    // zero.
                                    SpecialpriceTable.SaveSpecialPrice(GVar.Db, Double.Parse(drDet["price"].ToString())
                                                                                , Int32.Parse(drDet["pcode"].ToString())
                                                                                , Int32.Parse(drMst["ccode"].ToString())
                                                                                , m_bizMode);
                                }
                            }
                        }

                        // The expiry stock handling runs separately from the lot handling below,
                        // so a product flagged for both goes through both for the same detail.
                        if (GVar.ConfigDB.AddonExpriation)
                        {
                            vSql = " SELECT expriation_yn, set_yn FROM product_m WHERE code=" + drDet["pcode"]?.ToString();
                            string isExp = GVar.Db.ExecuteScalar(vSql, false);

                            // The product is treated as expiry-managed only when the returned text
                            // is non-blank and Convert.ToBoolean reads it as true; that conversion
                            // accepts only True or False text, in any letter case.
                            if (!string.IsNullOrWhiteSpace(isExp) && Convert.ToBoolean(isExp) == true)
                            {
                                /*------------ 유효기간별 입출고 */
                                double insertQty = (double)drDet["qty"];

                                double chqty = 0;

                                #region 유효기간 선택

                                // Combo index 0 picks automatic allocation, oldest first. Any
                                // other index names the grid column that holds each row's expiry
                                // date.
                                if (cmb_expriation_date.SelectedIndex == 0)
                                {
                                    #region 선입선출 (기본)
                                    vSql = " SELECT SUM(c_qty) as total_qty FROM expriation_stock as a " +
                                        " WHERE a.c_qty > 0 AND a.pcode =" + drDet["pcode"]?.ToString();

                                    var vvv = GVar.Db.ExecuteScalar(vSql, false);

                                    double current_stock_qty = GMod.ConvertToDouble(vvv);

                                    vSql = " SELECT a.midx, a.dealdate, a.pcode, a.ocode, a.scode, a.expriation_date," +
                                     " a.f_qty, a.c_qty, a.in_type, a.link_key_mast, a.link_key_det, a.data_updated," +
                                     " b.set_yn " +
                                     " FROM expriation_stock AS a" +
                                     " INNER JOIN product_m AS b ON a.pcode = b.code " +
                                     " WHERE a.pcode =" + drDet["pcode"]?.ToString() +
                                     " AND a.c_qty > 0" +
                                     " ORDER BY a.expriation_date, a.c_qty ";

                                    // The working copy holds every stock row of this product with
                                    // quantity left, together with the product's set_yn.
                                    DataTable hiStockDt = GVar.Db.GetDataTable(vSql, true, false);

                                    if (hiStockDt != null)
                                    {
                                        string qryString = string.Empty;
                                        qryString = " c_qty > 0";

                                        // The c_qty filter repeats the SQL condition on the local
                                        // copy.
                                        DataRow[] serialRows = hiStockDt.Select(qryString);

                                        if (serialRows.Length != 0)
                                        {
                                            chqty = 0;


                                            // Oldest stock first: the query orders rows by
                                            // expriation_date, then by c_qty, and each row gives
                                            // up to its remaining c_qty until the detail quantity
                                            // is used up. Example: qty 10 against rows of 4 and 8
                                            // takes 4, then 6.
                                            for (int j = 0; j < serialRows.Length; j++)
                                            {
                                                string rS = serialRows[j]["expriation_date"].ToString();

                                                chqty = (double)serialRows[j]["c_qty"];

                                                if (insertQty <= chqty)
                                                {
                                                    chqty = insertQty;
                                                }

                                                // The stock row is reduced before the sale link is
                                                // written. If writing the link fails, the same
                                                // quantity is added back with -chqty, so stock is
                                                // not lost for a line that was never recorded.
                                                if (ExpriationStockTable.DBUpdateJego(GVar.Db, serialRows[j]["midx"].ToString(), chqty))
                                                {
                                                    if (!ExpriationStockTable.InsertSaleProduct(GVar.Db, drDet, serialRows[j], chqty, "sale_d_expriation"))
                                                    {
                                                        ExpriationStockTable.DBUpdateJego(GVar.Db, serialRows[j]["midx"].ToString(), -chqty);
                                                    }
                                                }

                                                // The local copy is reduced on every pass, even when
                                                // the database update fails. From here on, this
                                                // table can differ from what is stored.
                                                serialRows[j]["c_qty"] = (double)serialRows[j]["c_qty"] - chqty;
                                                // hiStockDt is only a local copy used for counting;
                                                // stock in the database changes only through
                                                // DBUpdateJego.
                                                hiStockDt.AcceptChanges();

                                                // If the stock rows run out before insertQty reaches
                                                // zero, the rest of the quantity gets no stock link,
                                                // and the import carries on with the next step.
                                                insertQty = insertQty - chqty;

                                                // Comparing doubles with == means the loop only
                                                // stops early when the quantities subtract to
                                                // exactly zero. Otherwise it keeps going until the
                                                // stock rows run out.
                                                if (insertQty == 0)
                                                {
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    #endregion
                                }
                                else
                                {
                                    #region 유효기간
                                    DateTime TempValue;
                                    // i counts detail rows saved across all masters, and it is
                                    // used here as the grid row. The cell read therefore matches
                                    // the spreadsheet row only while details are saved in the
                                    // order the grid was read.
                                    if (!DateTime.TryParse(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmb_expriation_date.SelectedIndex]).ToString(), out TempValue))
                                    {
                                        // An unparsable date skips everything left for this
                                        // detail, including the lot handling, the text log and
                                        // i++. After that, i lags behind the grid rows.
                                        continue;
                                    }

                                    // On the manual path, the whole detail quantity is recorded
                                    // under the single date read from the grid.
                                    vSql = "SELECT a.* FROM sale_d_expriation AS a WHERE a.midx = -1";

                                    // Selecting midx = -1 returns no rows. It only brings back the
                                    // sale_d_expriation schema, so a row with the right columns
                                    // can be built.
                                    DataTable dtTemp = GVar.Db.GetDataTable(vSql, true, false).Clone();

                                    DataRow dr = dtTemp.NewRow();

                                    dr["midx"] = drDet["midx"];
                                    dr["pcode"] = drDet["pcode"];
                                    dr["seq"] = drDet["seq"];
                                    // The date is stored as yyyy-MM-dd text, whatever format the
                                    // grid cell used.
                                    dr["expriation_date"] = TempValue.ToString("yyyy-MM-dd");
                                    // insertQty is still the full detail quantity here, because
                                    // this path draws nothing down.
                                    dr["qty"] = insertQty;

                                    dtTemp.Rows.Add(dr);

                                    // A failed manual insert is not retried, and processing moves
                                    // on to the lot step and the log.
                                    if (ExpriationStockTable.InsertSaleOrMoveManual(GVar.Db, dr, 1))
                                    {
                                        insertQty = 0;
                                    }
                                    #endregion
                                    
                                }
                                #endregion
                            }
                        }

                        // The lot check is not limited to one mode, while the dealdate and ocode
                        // copy above happens only for purchases.
                        if (GVar.ConfigDB.AddonLotManage)
                        {
                            vSql = " SELECT mj_lot_yn, set_yn FROM product_m WHERE code=" + drDet["pcode"]?.ToString();
                            string isLot = GVar.Db.ExecuteScalar(vSql, false);

                            // As with expiry, the lot flag must be non-blank text that
                            // Convert.ToBoolean reads as true.
                            if (!string.IsNullOrWhiteSpace(isLot) && Convert.ToBoolean(isLot) == true)
                            {
                                /*------------ 유행품번별 입출고 */
                                double insertQty = (double)drDet["qty"];

                                double chqty = 0;

                                #region 유행품번 선택

                                string cellValue = string.Empty;

                                // Combo index 0 spreads the quantity over lot stock automatically.
                                // Any other index names the grid column that holds the lot code.
                                if (cmb_lot_code.SelectedIndex == 0)
                                {
                                    #region 선입선출 (기본)
                                    vSql = " SELECT SUM(c_qty) as total_qty FROM mj_lot_stock as a " +
                                        " WHERE a.c_qty > 0 AND a.pcode =" + drDet["pcode"]?.ToString();

                                    var vvv = GVar.Db.ExecuteScalar(vSql, false);

                                    double current_stock_qty = GMod.ConvertToDouble(vvv);

                                    vSql = " SELECT a.midx, a.dealdate, a.pcode, a.ocode, a.scode, a.lot_code," +
                                     " a.f_qty, a.c_qty, a.in_type, a.link_key_mast, a.link_key_det, a.data_updated," +
                                     " b.set_yn " +
                                     " FROM mj_lot_stock AS a" +
                                     " INNER JOIN product_m AS b ON a.pcode = b.code " +
                                     " WHERE a.pcode =" + drDet["pcode"]?.ToString() +
                                     " AND a.c_qty > 0" +
                                     " ORDER BY a.lot_code, a.c_qty ";

                                    // Stock rows with quantity left are read for this product and
                                    // ordered by lot_code, then by c_qty.
                                    DataTable hiStockDt = GVar.Db.GetDataTable(vSql, true, false);

                                    if (hiStockDt != null)
                                    {
                                        string qryString = string.Empty;
                                        qryString = " c_qty > 0";

                                        DataRow[] serialRows = hiStockDt.Select(qryString);

                                        if (serialRows.Length != 0)
                                        {
                                            chqty = 0;


                                            // This is the same oldest-first spread as the expiry
                                            // path, but the rows are ordered by lot_code rather
                                            // than by date.
                                            for (int j = 0; j < serialRows.Length; j++)
                                            {
                                                string rS = serialRows[j]["lot_code"].ToString();

                                                chqty = (double)serialRows[j]["c_qty"];

                                                if (insertQty <= chqty)
                                                {
                                                    chqty = insertQty;
                                                }

                                                // Stock is reduced first and given back with -chqty
                                                // if the sale_d_mj_lot link cannot be written.
                                                if (MjLotStockTable.DBUpdateJego(GVar.Db, serialRows[j]["midx"].ToString(), chqty))
                                                {
                                                    if (!MjLotStockTable.InsertSaleProduct(GVar.Db, drDet, serialRows[j], chqty, "sale_d_mj_lot"))
                                                    {
                                                        MjLotStockTable.DBUpdateJego(GVar.Db, serialRows[j]["midx"].ToString(), -chqty);
                                                    }
                                                }

                                                // The local copy is reduced on every pass, just as
                                                // on the expiry path.
                                                serialRows[j]["c_qty"] = (double)serialRows[j]["c_qty"] - chqty;
                                                hiStockDt.AcceptChanges();

                                                // Any quantity still left after the last lot row
                                                // gets no lot link.
                                                insertQty = insertQty - chqty;

                                                if (insertQty == 0)
                                                {
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    #endregion
                                }
                                else
                                {
                                    #region 유행품번
                                    // The lot cell comes from grid row i, so the same row counting
                                    // described for the expiry date applies here.
                                    cellValue = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmb_lot_code.SelectedIndex]).ToString();

                                    if(string.IsNullOrEmpty(cellValue)) 
                                    {
                                        // An empty lot cell also skips the log and i++ for this
                                        // detail.
                                        continue;
                                    }

                                    vSql = "SELECT a.* FROM sale_d_mj_lot AS a WHERE a.midx = -1";

                                    // midx = -1 brings back only the sale_d_mj_lot schema, with no
                                    // rows.
                                    DataTable dtTemp = GVar.Db.GetDataTable(vSql, true, false).Clone();

                                    DataRow dr = dtTemp.NewRow();

                                    dr["midx"] = drDet["midx"];
                                    dr["pcode"] = drDet["pcode"];
                                    dr["seq"] = drDet["seq"];
                                    // The lot code is stored exactly as the cell text, with no
                                    // lookup against mj_lot_stock on this path.
                                    dr["lot_code"] = cellValue;
                                    dr["qty"] = insertQty;

                                    dtTemp.Rows.Add(dr);

                                    // One manual row carries the whole quantity under the typed
                                    // lot code.
                                    if (MjLotStockTable.InsertSaleOrMoveManual(GVar.Db, dr, 1))
                                    {
                                        insertQty = 0;
                                    }
                                    #endregion

                                }
                                #endregion
                            }
                        }

                        // Each saved detail is logged with the database midx, its seq and its
                        // data_created value, and only details that reach this point add to i.
                        AddTextLog(this.MasterIndex.ToString(), drDet["seq"].ToString(), drDet["data_created"].ToString());
                        i++;
                    }
                    #endregion

                    #region CP2201_수수료 매출열추가.
                    // The commission line is added once per sale master, after all of that
                    // master's details have been saved.
                    if (GVar.ConfigDB.AddonCp2201Yn && m_bizMode == BizMode.SALE)
                    {
                        totalPrice = 0;
                        tax = 0;

                        // The master's customer row is read to get sl_commission, and the step
                        // goes on only when exactly one customer row matches.
                        vSql = "SELECT a.code, a.code1, a.comp_name, a.comp_alias, a.vattype, a.sale_price_no AS price_no, a.sale_dcrate AS dcrate " +
                            " , a.sl_commission" +
                            " FROM customers AS a" +
                            " WHERE " +
                            " a.code = "+drMst["ccode"].ToString()+"";
                        dataTable = GVar.Db.GetDataTable(vSql, true, false);
                        if (dataTable != null && dataTable.Rows.Count == 1)
                        {
                            // The commission uses the sum of the detail lines saved so far for
                            // this master. Example: a total of 100000 at sl_commission 3 gives
                            // 3000, rounded to OptPriceDecNum places with midpoints rounded away
                            // from zero.
                            vSql = "SELECT IFNULL(SUM(a.tot_amt),0) AS tot_amt FROM sale_d AS a WHERE a.midx = " + MasterIndex.ToString() + "";
                            // IFNULL turns the sum of an empty detail set into 0, so Double.Parse
                            // gets a number even when the master has no saved details.
                            totalPrice = Double.Parse(GVar.Db.ExecuteScalar(vSql, false));
                            // sl_commission is a percentage, and a rate of 0 leaves tax at 0,
                            // which skips the extra line.
                            if ((double)dataTable.Rows[0]["sl_commission"] != 0)
                                tax = Math.Round(totalPrice * ((double)dataTable.Rows[0]["sl_commission"] / 100), GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero);
                            if (tax != 0)
                            {
                                TableBase dbDet = null;
                                DataTable dtDet = null;

                                // The commission row uses its own SaleDetTable and empty table,
                                // separate from m_dbDet and m_dtTableDet.
                                dbDet = new SaleDetTable(GVar.Db, m_bizMode);
                                dtDet = GVar.Db.GetEmptyDataTable(dbDet.TableName);
                                DataRow dr = dbDet.GetNewRow(dtDet);
                                // The commission is added as a negative amount.
                                ExportToSaleDetail_Commission(MasterIndex, dr, drMst, dbDet, seq, dataTable.Rows[0], tax * -1);
                            }
                        }
                    }
                    #endregion
                }
            }
            progress.Close();
            // The final log reports how many details were processed across all masters.
            this.AddLog(i.ToString() + Properties.Resources.Str04422);
            return true;
        }

        /// <summary>
        /// Saves the single master in m_dtRowMst after checking edit rights, closed data, the sale
        /// credit limit and input validation. Each check that fails returns false. On success, the
        /// new midx is copied to the first row of m_dtTableDet, so that table must hold at least
        /// one row.
        /// </summary>
        private bool InsertMaster()
        {
            // Read-only users stop here before any database call.
            if (this.m_isReadOnlyAuth == true)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04008);
                return false;
            }

            if (this.m_isClosedData == true)
            {
                MsgBox.ShowInformation(Properties.Resources.MSG_DATA_CLOSED);
                return false;
            }

            if (m_bizMode == BizMode.SALE)
            {
                // The credit check uses the current balance with an added amount of 0.
                if (CustomersTable.IsOverCreditLimit(m_dtRowCust, (double)m_dtRowCust["cur_baln"], 0, false) == true)
                {
                    return false;
                }
            }

            if (m_dbMst.IsValidInput(SaveMode.ADDNEW, m_dtRowMst) == false)
            {
                if (m_dbMst.LastInvalidErrMessage != string.Empty)
                    MessageBox.Show(m_dbMst.LastInvalidErrMessage);
                else
                    MessageBox.Show(Properties.Resources.Str03985);

                return false;
            }


            // The midx read on the next step is assigned to the row by InsertRow.
            if (this.m_dbMst.InsertRow(m_dtRowMst, true) == false)
            {
                return false;
            }

            this.MasterIndex = (int)this.m_dtRowMst["midx"];
            // Only the first detail row gets the new midx.
            this.m_dtTableDet.Rows[0]["midx"] = this.MasterIndex;

            return true;
        }

      
        /// <summary>
        /// IsChecked is a nullable bool, so the stored text is True or False, or empty for the
        /// indeterminate state. The panels are then switched to match.
        /// </summary>
        private void chkShowCName_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("거래처필드지정", chkShowCName.IsChecked.ToString());
            Setting_ShowCName();

        }

        /// <summary>
        /// Checking shows pnlCcode, disables and empties fbCustomer, and enables cmbCustType.
        /// Unchecking reverses the enabling, but fbCustomer stays empty.
        /// </summary>
        private void Setting_ShowCName()
        {
            if (chkShowCName.IsChecked == true)
            {
                pnlCcode.Visibility = Visibility.Visible;
                fbCustomer.IsEnabled = false;
                fbCustomer.Text = string.Empty;
                cmbCustType.IsEnabled = true;
            }
            else
            {
                pnlCcode.Visibility = Visibility.Collapsed;
                fbCustomer.IsEnabled = true;
                cmbCustType.IsEnabled = false;
            }
        }

        /// <summary>
        /// Stores the storehouse checkbox state under its own key and applies it to the panels.
        /// </summary>
        private void chkShowSName_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("창고필드지정", chkShowSName.IsChecked.ToString());
            Setting_ShowSName();
        }

        /// <summary>
        /// Checking shows pnlScode and moves input from cmbStoreHouses to cmbStoreType; unchecking
        /// moves it back.
        /// </summary>
        private void Setting_ShowSName()
        {
            if (chkShowSName.IsChecked == true)
            {
                pnlScode.Visibility = Visibility.Visible;
                cmbStoreHouses.IsEnabled = false;
                cmbStoreType.IsEnabled = true;
            }
            else
            {
                pnlScode.Visibility = Visibility.Collapsed;
                cmbStoreHouses.IsEnabled = true;
                cmbStoreType.IsEnabled = false;
            }
        }

        /// <summary>
        /// The saved value is applied to the panels here, and UpdateProduct reads the same checkbox
        /// directly when it decides whether to write prices.
        /// </summary>
        private void chkAutoPrice_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("단가자동처리", chkAutoPrice.IsChecked.ToString());
            Setting_AutoPrice();
        }

        /// <summary>
        /// With automatic pricing on, the price column pickers and both apply checkboxes are
        /// hidden.
        /// </summary>
        private void Setting_AutoPrice()
        {
            if (chkAutoPrice.IsChecked == true)
            {
                // Hidden still keeps the panels' layout space, unlike Collapsed.
                pnlBuyPrice.Visibility = Visibility.Hidden;
                pnlSalePrice.Visibility = Visibility.Hidden;
                pnlApplyBase1.Visibility = Visibility.Hidden;
                pnlApplyBase2.Visibility = Visibility.Hidden;
            }
            else
            {
                pnlBuyPrice.Visibility = Visibility.Visible;
                pnlSalePrice.Visibility = Visibility.Visible;
                // For agency licences, the apply-base checkboxes stay hidden even when automatic
                // pricing is off.
                if(GVar.License.bWelrarioAgencyYn) {
                    pnlApplyBase1.Visibility = Visibility.Hidden;
                    pnlApplyBase2.Visibility = Visibility.Hidden;
                } else {
                    pnlApplyBase1.Visibility = Visibility.Visible;
                    pnlApplyBase2.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Stores the charge field checkbox state under its own key and applies it.
        /// </summary>
        private void chkShowSaleChargeField_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("담당필드지정", chkShowSaleChargeField.IsChecked.ToString());
            Setting_ShowSaleCharge();
        }

        /// <summary>
        /// Checking shows dck_SaleChargeName and moves input from cmbSaleCharge to
        /// cmbSaleChargeStoreType; unchecking moves it back.
        /// </summary>
        private void Setting_ShowSaleCharge()
        {
            if (chkShowSaleChargeField.IsChecked == true)
            {
                dck_SaleChargeName.Visibility = Visibility.Visible;
                cmbSaleCharge.IsEnabled = false;
                cmbSaleChargeStoreType.IsEnabled = true;
            }
            else
            {
                dck_SaleChargeName.Visibility = Visibility.Collapsed;
                cmbSaleCharge.IsEnabled = true;
                cmbSaleChargeStoreType.IsEnabled = false;
            }
        }

        private void cmbCustType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An empty RemovedItems list means the first selection, which is set when the list is
            // filled. Returning here keeps that from overwriting the saved choice.
            if (e.RemovedItems.Count == 0 || cmbCustType.Items.Count == 0)
                return;

            m_cfgForm.SetValue("cmbCustType", cmbCustType.SelectedIndex.ToString());
        }

        private void cmbStoreHouses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Uses the same first-selection guard as cmbCustType, then saves the chosen index as text.
        /// </summary>
        private void cmbStoreType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || cmbStoreType.Items.Count == 0)
                return;

            m_cfgForm.SetValue("cmbStoreType", cmbStoreType.SelectedIndex.ToString());
        }

        /// <summary>
        /// Saves the chosen index as text, skipping the first selection that is set while the list
        /// is filled or while it is empty.
        /// </summary>
        private void cmbProdCmpType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || cmbProdCmpType.Items.Count == 0)
                return;

            m_cfgForm.SetValue("cmbProdCmpType", cmbProdCmpType.SelectedIndex.ToString());
        }

        private void cmbSaleCharge_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }


    }
}
