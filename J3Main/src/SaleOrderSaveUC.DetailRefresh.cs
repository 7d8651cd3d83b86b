/*
 * Loads the detail lines of the current order master into a DataTable bound to the DevExpress
 * grid, and builds a separate detail table for printing. GetSqlSelect assembles one SELECT whose
 * columns and joins depend on configuration flags, business mode and database user; RefreshSheet
 * and RefreshSheetRow append a WHERE and ORDER BY to it, and GetDetailDataForPrint uses it with an
 * explicit master and ocode. After a load, AddLocalColumnsDetail adds computed and placeholder
 * columns, and the stock queries write jqty into rows found through the table's primary key on
 * seq, so that key must be set before those lookups. m_dtTableDet is the shared table that
 * RefreshSheet replaces and RefreshSheetRow updates in place.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Data;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Core;

using MjLib;
using MjLib.DB;
using MjWpfControls;
using MjWpfForms;

using J3Main.DbObject;

namespace J3Main
{
    public partial class SaleOrderSaveUC : MdiChildCommon
    {
        /// <summary>
        /// Returns false only when the detail query yields null, and true otherwise. When
        /// MasterIndex is -1 and a table already exists, the rows are cleared and the grid keeps
        /// its binding. When MasterIndex is -1 and no table exists yet, the query still runs with
        /// midx=-1, so the grid gets a table with the full column set. In both of these cases the
        /// method returns true before any stock or row processing.
        /// </summary>
        bool RefreshSheet()
        {
            // Clearing rather than re-querying keeps the existing schema and grid binding for an
            // empty master.
            if (MasterIndex == -1 && m_dtTableDet != null)
            {
                m_dtTableDet.Clear();
            }
            else
            {
                StringBuilder sbQr = new StringBuilder();
                sbQr.Append(GetSqlSelect());
                sbQr.AppendFormat(" where a.midx={0}", MasterIndex);
                // Maps the sort combo's index to an ORDER BY, with a.seq as the tie-breaker in
                // every case. Index 4 sorts by the pcode2 alias, which GetSqlSelect takes from
                // product_m.code2. Any other index appends no ORDER BY, so rows come back in
                // database order.
                switch (cmbSort.SelectedIndex)
                {
                    case 0: sbQr.Append(" order by a.seq "); break;
                    case 1: sbQr.Append(" order by pd.loadplace, a.seq "); break;
                    case 2: sbQr.Append(" order by a.pname, a.seq "); break;
                    case 3: sbQr.Append(" order by p.color_code, a.seq "); break;
                    case 4: sbQr.Append(" order by pcode2, a.seq"); break;
                    default: break;
                }
                string strQuery = sbQr.ToString();

                if (m_dtTableDet != null)
                {
                    // The old table is disposed before the reference is replaced. The grid is
                    // re-bound to the new table a few lines below.
                    m_dtTableDet.Dispose();
                }
                m_dtTableDet = GVar.Db.GetDataTable(strQuery, true, false);
                if (m_dtTableDet == null)
                {
                    return false;
                }
                // 가상행 추가를 위해 key 설정
                GVar.Db.CreateTablePrimaryKey(m_dtTableDet, new string[] { m_dbDet.KeyField2 });
                // The key set just above must exist before this call, because the multi-row
                // dealdate fill and RefreshSheetStock look up rows with Rows.Find.
                AddLocalColumnsDetail(m_dtTableDet);
                AddDeliveryInfoColumnsDetail(m_dtTableDet);
                AddEmailSendDateValue(m_dtRowMst, m_dtTableDet);
                // Binding happens only after all local columns exist, so the grid sees the
                // complete schema when it receives the table.
                dataGrid1.ItemsSource = m_dtTableDet;
            }

            // An empty master needs no stock figures or row post-processing.
            if (MasterIndex == -1)
                return true;

            // 가용재고
            if (col_jqty.Visible)
                RefreshSheetStock();

            // 적치 수량 조회
            if (GVar.ConfigDB.AddonAllalor && col_keepqty.Visible)
                RefreshSheetStock_Allalor();

            // 적치 수량 조회
            if (GVar.ConfigDB.AddonChltmdans && col_keepqty_ch.Visible)
                RefreshSheetStock_Ch();

            // Like the stock refreshes above, this runs only when its add-on flag is on and its
            // grid column is visible, so a hidden column costs no query.
            if (GVar.ConfigDB.AddonCp2201Yn && col_blqty.Visible)
                RefreshSheetBLStock_Cp2201();

            // This list of database users must match the one in AddLocalColumnsDetail. The
            // jqty_qty, jqty_pce_qty and jqty_box_qty columns exist only for these users.
            if (GVar.Db.DbUser == "dbuser01" || GVar.Db.DbUser == "dbuser02" || GVar.Db.DbUser == "dbuser03")
            {
                if (col_jqty_qty.Visible || col_jqty_pce_qty.Visible || col_jqty_box_qty.Visible)
                    RefreshSheetStock_forforeigner();
            }

            AddNewRow(-1);

            // Each line's pcode is parsed as an integer into intermediate_list, so pcode must hold
            // integer text.
            for (int i = 0; i < m_dtTableDet.Rows.Count; i++)
            {
                intermediate_list.Add(int.Parse(m_dtTableDet.Rows[i]["pcode"].ToString()));
                // The scode and sname columns written here exist because GetSqlSelect selects
                // empty placeholders for them under the same m_bUseStoreHousePlace flag.
                if (m_bUseStoreHousePlace && m_dtCustomerLoadPlace.Rows.Count > 0)
                {
                    for (int j = 0; j < m_dtCustomerLoadPlace.Rows.Count; j++)
                    {
                        if (m_dtTableDet.Rows[i]["pcode"].ToString().Equals(m_dtCustomerLoadPlace.Rows[j]["pcode"].ToString()))
                        {
                            // loadplace is overwritten only when the load-place row's pcode
                            // matches this line's pcode.
                            m_dtTableDet.Rows[i]["scode"] = m_dtCustomerLoadPlace.Rows[j]["scode"];
                            m_dtTableDet.Rows[i]["sname"] = m_dtCustomerLoadPlace.Rows[j]["sname"];
                            m_dtTableDet.Rows[i]["loadplace"] = m_dtCustomerLoadPlace.Rows[j]["loadplace"];
                        }
                        else
                        {
                            m_dtTableDet.Rows[i]["scode"] = m_dtCustomerLoadPlace.Rows[j]["scode"];
                            m_dtTableDet.Rows[i]["sname"] = m_dtCustomerLoadPlace.Rows[j]["sname"];
                        }
                    }
                }
            }

            // Moving to the last row and then picking the first tab-stop column places the cursor
            // ready for entry at the bottom of the sheet.
            tableView1.MoveLastRow();

            //** Focus 처리
            dataGrid1.CurrentColumn = dataGrid1.GetFirstTabColumn(IsTabStopColumn);
            dataGrid1.SelectItem(dataGrid1.View.FocusedRowHandle);
            return true;
        }

        /// <summary>
        /// Fills jqty for the current master's lines from stock_current. The warehouse (iscode) is
        /// chosen from form configuration, and one of three query shapes is picked by the
        /// stock-sharing and WMS flags. Each result row is matched to a detail row through
        /// m_dtTableDet's primary key on seq.
        /// </summary>
        private void RefreshSheetStock()
        {
            StringBuilder sbQr = new StringBuilder();
            // With stock sharing on, organisation code 0 is passed to the warehouse cache;
            // otherwise the master row's ocode is used.
            int iocode = GVar.ConfigDB.OptUseStockShare ? 0 : (int)m_dtRowMst["ocode"];
            int iscode;
            // The configuration defaults are "False" and "0". The login user's warehouse is used
            // only when the first key is "True" and the second is "0". Every other combination
            // takes the first cached warehouse for iocode.
            if (m_cfgForm.GetValue("기본창고_재고보기", "False") == "True")
            {
                if (m_cfgForm.GetValue("재고보기_창고구분", "0") == "0")
                {
                    iscode = GVar.LoginUser.StoreHouseCode;
                }
                else
                {
                    iscode = StoreHousesTable.GetFirstDataInCache(GVar.Db, iocode);
                }
            }
            else
            {
                iscode = StoreHousesTable.GetFirstDataInCache(GVar.Db, iocode);
            }
            // Shared stock sums across all ocode values. The warehouse filter is added only when
            // iscode > 0, so with iscode 0, quantities of 5 and 3 for one product in two
            // warehouses give 8.
            if (GVar.ConfigDB.OptUseStockShare)
            {
                #region 쿼리 - 재고공유

                sbQr.Append("select d.seq, SUM(s.qty) AS qty");
                sbQr.AppendFormat(" from {0} d", DET_TABLE_NAME);
                sbQr.AppendFormat(" left join stock_current s on s.pcode=d.pcode", new object[0]);
                if (iscode > 0)
                {
                    // This text is appended before the WHERE, so it becomes part of the LEFT
                    // JOIN's ON clause. Detail lines without a matching stock row still return,
                    // with NULL qty.
                    sbQr.AppendFormat(" and s.scode = " + iscode, new object[0]);
                }
                sbQr.AppendFormat(" where d.midx={0}", MasterIndex);
                sbQr.Append(" group by d.seq");
                #endregion
            }
            else if (GVar.ConfigDB.AddonWms)
            {
                #region 쿼리 - WMS

                // WMS stock is limited to the master's ocode and the chosen warehouse, and summed
                // per detail seq.
                sbQr.Append("select d.seq, SUM(s.qty) AS qty");
                sbQr.AppendFormat(" from {0} d", DET_TABLE_NAME);
                sbQr.AppendFormat(" left join stock_current s on (s.pcode=d.pcode and s.ocode={0} and s.scode = " + iscode + ")", (int)m_dtRowMst["ocode"]);
                sbQr.AppendFormat(" where d.midx={0}", MasterIndex);
                sbQr.Append(" group by d.seq");
                #endregion
            }
            else
            {
                #region 쿼리 - 기본

                // The default query has no grouping: one result row per matching stock row.
                sbQr.Append("select d.seq, s.qty");
                sbQr.AppendFormat(" from {0} d", DET_TABLE_NAME);
                sbQr.AppendFormat(" left join stock_current s on (s.pcode=d.pcode and s.ocode={0} and s.scode = " + iscode + ")", (int)m_dtRowMst["ocode"]);
                sbQr.AppendFormat(" where d.midx={0}", MasterIndex);
                #endregion
            }

            System.Data.DataTable dt = GVar.Db.GetDataTable(sbQr.ToString(), true, false);
            // A failed query leaves jqty unchanged.
            if (dt == null)
            {
                return;
            }
            foreach (DataRow dr in dt.Rows)
            {
                DataRow drFind = m_dtTableDet.Rows.Find(dr["seq"]);
                // Only products flagged stock_mng_yn receive a stock figure; other lines keep
                // their current jqty.
                if (drFind != null && (bool)drFind["stock_mng_yn"])
                {
                    drFind["jqty"] = dr["qty"];
                    // AcceptChanges returns the row to Unchanged, so the display-only stock value
                    // does not appear as a pending edit in RowState or GetChanges.
                    drFind.AcceptChanges();
                }
            }
            dt.Dispose();
        }

        /// <summary>
        /// Builds a standalone detail table for the given master and ocode, independent of
        /// m_dtTableDet and the grid. Rows are sorted by the caller's column list, filled with
        /// stock figures, and followed by one trailing blank row.
        /// </summary>
        public DataTable GetDetailDataForPrint(int _midx, int _ocode, string _sortCol)
        {
            // m_iLoadPlaceScode is read from the login user's employees row only while it is 0.
            // GetSqlSelect uses it for the product_loadplace join when OptLoadplaceByStore is on.
            if (m_iLoadPlaceScode == 0)
            {
                m_iLoadPlaceScode = (int)GVar.Db.ExecuteScalarObject(string.Format("SELECT scode FROM employees WHERE code = {0}", GVar.LoginUser.UserCode));
            }
            // The sort text is accepted only if it consists of word characters, dots, commas and
            // whitespace. "pd.loadplace, a.seq" passes; anything containing a semicolon or quote
            // is replaced by "a.seq".
            if (!string.IsNullOrEmpty(_sortCol) && !Regex.IsMatch(_sortCol, @"^[\w\.,\s]+$"))
            {
                _sortCol = "a.seq";
            }
            StringBuilder sbQr = new StringBuilder();
            // Passing _ocode makes the product_d join use it instead of the master row's ocode.
            // The 0 fallback does not apply here unless the caller passes 0.
            sbQr.Append(GetSqlSelect(_ocode));
            sbQr.AppendFormat(" WHERE a.midx={0}", _midx);
            sbQr.AppendFormat(" ORDER BY {0}", _sortCol);
            string strQuery = sbQr.ToString();

            DataTable dtTable = GVar.Db.GetDataTable(strQuery, true, false);
            if (dtTable == null)
            {
                return dtTable;
            }
            // 가상행 추가를 위해 key 설정
            GVar.Db.CreateTablePrimaryKey(dtTable, new string[] { "seq" });
            // Both this call and RefreshSheetStockForPrint look rows up with Rows.Find, so they
            // rely on the seq key set just above.
            AddLocalColumnsDetail(dtTable);
            RefreshSheetStockForPrint(dtTable, _midx, _ocode);
            // 가상행 추가 
            dtTable.PrimaryKey = new System.Data.DataColumn[0];
            dtTable.Columns["seq"].AllowDBNull = true;
            dtTable.Rows.Add(dtTable.NewRow());
            return dtTable;
        }

        /// <summary>
        /// Mirrors RefreshSheetStock but takes the master index, ocode and target table as
        /// parameters instead of MasterIndex, m_dtRowMst and m_dtTableDet. Warehouse or query
        /// changes must be made in both methods.
        /// </summary>
        private void RefreshSheetStockForPrint(DataTable _dtTable, int _midx, int _ocode)
        {
            StringBuilder sbQr = new StringBuilder();
            int iocode = GVar.ConfigDB.OptUseStockShare ? 0 : (int)_ocode;
            int iscode;
            if (m_cfgForm.GetValue("기본창고_재고보기", "False") == "True")
            {
                if (m_cfgForm.GetValue("재고보기_창고구분", "0") == "0")
                {
                    iscode = GVar.LoginUser.StoreHouseCode;
                }
                else
                {
                    iscode = StoreHousesTable.GetFirstDataInCache(GVar.Db, iocode);
                }
            }
            else
            {
                iscode = StoreHousesTable.GetFirstDataInCache(GVar.Db, iocode);
            }
            // The same three query shapes as RefreshSheetStock, built with _midx and _ocode.
            if (GVar.ConfigDB.OptUseStockShare)
            {
                #region 쿼리 - 재고공유

                sbQr.Append("select d.seq, SUM(s.qty) AS qty");
                sbQr.AppendFormat(" from {0} d", DET_TABLE_NAME);
                sbQr.AppendFormat(" left join stock_current s on s.pcode=d.pcode", new object[0]);
                if (iscode > 0)
                {
                    sbQr.AppendFormat(" and s.scode = " + iscode, new object[0]);
                }
                sbQr.AppendFormat(" where d.midx={0}", _midx);
                sbQr.Append(" group by d.seq");
                #endregion
            }
            else if (GVar.ConfigDB.AddonWms)
            {
                #region 쿼리 - WMS

                sbQr.Append("select d.seq, SUM(s.qty) AS qty");
                sbQr.AppendFormat(" from {0} d", DET_TABLE_NAME);
                sbQr.AppendFormat(" left join stock_current s on (s.pcode=d.pcode and s.ocode={0} and s.scode = " + iscode + ")", _ocode);
                sbQr.AppendFormat(" where d.midx={0}", _midx);
                sbQr.Append(" group by d.seq");
                #endregion
            }
            else
            {
                #region 쿼리 - 기본

                sbQr.Append("select d.seq, s.qty");
                sbQr.AppendFormat(" from {0} d", DET_TABLE_NAME);
                sbQr.AppendFormat(" left join stock_current s on (s.pcode=d.pcode and s.ocode={0} and s.scode = " + iscode + ")", _ocode);
                sbQr.AppendFormat(" where d.midx={0}", _midx);
                #endregion
            }

            System.Data.DataTable dt = GVar.Db.GetDataTable(sbQr.ToString(), true, false);
            if (dt == null)
            {
                return;
            }
            foreach (DataRow dr in dt.Rows)
            {
                // Find relies on the seq key that GetDetailDataForPrint sets before this call.
                DataRow drFind = _dtTable.Rows.Find(dr["seq"]);
                if (drFind != null && (bool)drFind["stock_mng_yn"])
                {
                    drFind["jqty"] = dr["qty"];
                    drFind.AcceptChanges();
                }
            }
            dt.Dispose();
        }

        /// <summary>
        /// Returns the SELECT and FROM part only; every caller appends its own WHERE and ORDER BY.
        /// Aliases: a is the detail table, p is product_m, pd is product_d, k is product_maker, and
        /// c is customers. Optional columns are added only under the same flags that add their
        /// joins below.
        /// </summary>
        public string GetSqlSelect(int _iOcode = 0)
        {
            StringBuilder sbQr = new StringBuilder();

            sbQr.Append("select ");
            sbQr.Append("a.midx,a.seq ,a.pcode ,a.pname ,a.pnorm ,a.qty ,a.price ,a.sup_amt,a.vat,a.dc,a.tot_amt,a.tax_type,a.box_qty,a.pce_qty,a.remarks,a.input_type ,a.out_tot_qty");
            sbQr.Append(",a.delivery_qty,a.cancel_qty,a.keep_qty,a.delay_qty,a.data_created,a.data_creator,a.data_updated,a.data_updater,a.bowl_qty,a.pricetype");
            sbQr.Append(", a.out_zero_qty as out_zero_qty "); // DataTable 전용이라 임시테이블없이 처리(0으로 대체됨 등..)
            // A detail unit of '' falls back to the product's unit. A NULL unit_det also falls
            // back, because NULL <> '' is not true.
            sbQr.Append(", case when a.unit_det <> '' then a.unit_det ELSE p.unit END AS unit_det");
            if (GVar.ConfigDB.AddonWeblink)
            {
                // 송어회
                sbQr.Append(", a.fish_qty, a.ct_idx");
            }
            // These columns need the rc join added further down. That join is an INNER JOIN, so a
            // line whose returncode_allalor has no matching category row is left out of the
            // result.
            if (GVar.ConfigDB.AddonAllalor)
            {
                sbQr.Append(", a.dc_bigo");
                sbQr.Append(", a.delay_remarks");
                sbQr.Append(", a.midx_cnt, a.seq_cnt, a.invoiceno_cnt, a.style_no");
                sbQr.Append(", a.etc_price, a.etc_bigo");
                sbQr.Append(", a.returncode_allalor, a.returndetail_bigo, rc.name AS returncode_allalor_name");
                // Shows the returned-from line as "midx(seq)", so midx 1203 and seq 4 give
                // "1203(4)". The value is empty when midx_cnt_retrun is 0.
                sbQr.Append(", CASE WHEN a.midx_cnt_retrun = 0 THEN '' ELSE CONCAT(a.midx_cnt_retrun,'(',a.seq_cnt_retrun,')') END AS return_orgin");
                sbQr.Append(", a.midx_cnt_retrun, a.seq_cnt_retrun");
            }
            if (GVar.ConfigDB.AddonDeliveryilogen)
            {
                sbQr.Append(", a.invoiceno_det_moto");
            }
            // These columns are selected only in SALE mode.
            if (GVar.ConfigDB.AddonGodo5 && m_bizMode == BizMode.SALE)
            {
                sbQr.Append(", a.godo5_orderno_mast, a.godo5_orderno_det, a.godo5_key_c");
            }
            if (GVar.ConfigDB.AddonCafe24 && GVar.ConfigDB.AddonAllalor && m_bizMode == BizMode.SALE)
            {
                sbQr.Append(", a.cafe24_orderno_mast, a.cafe24_orderno_det, a.cafe24_key_c");
            }
            if (GVar.ConfigDB.AddonBoxPrice)
            {
                sbQr.Append(", a.box_price");
            }
            // pcode1 and pcode2 are aliases of product_m.code1 and code2. RefreshSheet's sort
            // index 4 orders by pcode2.
            sbQr.Append(", p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.box_bcode1, p.packqty, p.bowlpackqty");
            sbQr.Append(", p.pce_bcode2, p.pce_bcode3, p.box_bcode2, p.box_bcode3");
            sbQr.Append(", k.name AS maker_name, p.remarks AS prod_remarks");
            sbQr.Append(", p.user_define1, p.user_define2, p.user_define3, p.user_define4, p.user_define5, p.user_define6, p.user_define7, p.user_define8, p.user_define9, p.user_define10");
            sbQr.Append(", pd.buyprice, pd.saleprice, pd.baseprice");
            // With OptLoadplaceByStore on, loadplace and optimum quantities come from
            // product_loadplace for warehouse m_iLoadPlaceScode; otherwise they come from
            // product_d.
            if (GVar.ConfigDB.OptLoadplaceByStore)
            {
                sbQr.Append(", pl.loadplace, pl.min_optimum_qty, pl.max_optimum_qty");
            }
            else
            {
                sbQr.Append(", pd.loadplace,pd.min_optimum_qty, pd.max_optimum_qty");
            }

            sbQr.Append(", c.comp_name as cust_buy_name");
            if (GVar.ConfigDB.AddonAllalor)
            {
                sbQr.Append(", p.goods_cbm");
            }
            if (GVar.ConfigDB.AddonSerialManager)
            {
                // A constant empty column that exists only so the DataTable has a serialno field.
                sbQr.Append(", '' AS serialno"); // DataTable 전용이라 임시테이블 없이 처리
            }
            if (GVar.ConfigDB.AddonCp2201Yn)
            {
                sbQr.Append(", p.jalvinix_lot");
                sbQr.Append(", a.progress");
                sbQr.Append(", a.remarks2");
            }
            if (GVar.ConfigDB.AddonMarsaYn && m_bizMode == BizMode.SALE)
            {
                sbQr.Append(", a.mk_site, a.mk_pname, a.mk_opname, a.mk_ordtime, a.mk_paytime, a.mk_coltime, a.mk_qnt, a.mk_total");
                sbQr.Append(", a.mk_buyid, a.mk_buyname, a.mk_buytelno, a.mk_buyhpno, a.mk_receivname, a.mk_receivtelno, a.mk_receivhpno, a.mk_deltype, a.mk_delprice");
                sbQr.Append(", a.mk_delzip, a.mk_deladdr, a.mk_delmsg, a.mk_delname, a.mk_invoice, a.mk_caution, a.mk_ordno, a.mk_pcode, a.mk_sitecode ");
                sbQr.Append(", a.mk_siteordno, a.mk_sitepcode, a.mk_add, a.mk_opprice, a.mk_addprice, a.mk_price, a.mk_amount ");
            }
            // 색상명
            sbQr.Append(", p.color_code, p.color_name");

            if (GVar.Db.DbUser.Equals("dbuser04") || GVar.Db.DbUser.Equals("dbuser05") || GVar.Db.DbUser.Equals("dbuser06"))
            {
                if (m_bizMode != 0)
                {
                    // wrap_state values 0, 1 and 2 map to labels; any other value gives NULL,
                    // because the CASE has no ELSE.
                    sbQr.Append(", case when a.wrap_state = 0 then '' when a.wrap_state = 1 then '포장' when a.wrap_state = 2 then '미결' end as wrap_state2");
                }
            }
            if (GVar.ConfigDB.AddonZalrenex && m_bizMode == BizMode.SALE)
            {
                // tracking_num becomes '' when no invoice row joins, while the other si columns
                // stay NULL.
                sbQr.Append(", IFNULL(si.tracking_num, '') AS tracking_num, si.consignee, si.con_zipcode, si.con_addr, si.con_phone1, si.con_phone2, si.remarks AS con_remarks, si.caltype AS con_caltype, si.shipper, si.ship_addr, si.ship_phone");
            }

            // stock_mng_yn is selected unconditionally, because both stock-fill methods read it as
            // bool for every matched row.
            sbQr.Append(", p.stock_mng_yn");

            if (GVar.ConfigDB.AddonBelnenor)
            {
                sbQr.Append(", a.belnenor_front, a.belnenor_back, a.belnenor_thickness, a.belnenor_width, a.belnenor_height");
                sbQr.Append(", a.belnenor_left_qty, a.belnenor_right_qty, a.belnenor_both_qty");
                sbQr.Append(", a.belnenor_door_norm, a.belnenor_hingebar, a.belnenor_habu, a.belnenor_gap");
                sbQr.Append(", a.belnenor_pin_p, a.belnenor_key_k, a.belnenor_key_p, a.belnenor_anka_k");
                sbQr.Append(", a.belnenor_pin_f, a.belnenor_cover, a.belnenor_paint, a.belnenor_lacquer");
                sbQr.Append(", a.release_num, a.sitename");
                // 출하처리 화면 표시를 위해..
                sbQr.Append(", a.belnenor_paint_text");
                sbQr.Append(", a.siteaddr");
                sbQr.Append(", a.belnenor_baegob, a.belnenor_condens");
            }
            if (GVar.ConfigDB.AddonOrdProdDelivery)
            {
                sbQr.Append(", op.consignee_name, op.consignee_zipcode, op.consignee_addr_m, op.consignee_addr_d, op.consignee_telno, op.consignee_hpno, op.transport_msg, op.tracking_number, op.freight_term");
            }
            // 단품중량, 총중량
            sbQr.Append(", p.prod_wt");
            // sum_wt is the unit weight times the line quantity, so 1.5 × 4 gives 6.
            sbQr.Append(", p.prod_wt * a.qty AS sum_wt ");
            // 발주처정보
            if (GVar.ConfigDB.AddonAutoBuyOrder && m_bizMode == BizMode.BUY)
            {
                sbQr.Append(", c2.comp_name AS sale_ord_cname");
            }
            if (m_bizMode == BizMode.SALE && GVar.Db.DbUser == "dbuser07")
            {
                // bom_order_yn is returned as a text label rather than the stored flag.
                sbQr.Append(", CASE WHEN a.bom_order_yn = 1 THEN '발주완료' ELSE '미발주' END AS bom_order_yn");
            }
            if (m_bizMode == BizMode.SALE && GVar.ConfigDB.AddonGoldentr)
            {
                sbQr.Append(", a.insp_qty, a.insp_det_yn, IFNULL(a.insp_date, '') AS insp_date");
            }
            if (m_bUseStoreHousePlace)
            {
                // Placeholders that RefreshSheet fills from m_dtCustomerLoadPlace.
                sbQr.Append(", '' AS scode, '' AS sname");
            }
            if (GVar.ConfigDB.AddonGoldentr)
            {
                // Availability figures: i is the stock for fixed ocode and scode sets, ord_s is
                // outstanding sale-order quantity and ord_b is outstanding buy-order quantity.
                // Stock 100, sale 30 and buy 20 give availqty1 = 90 and availqty2 = 70. A missing
                // joined row counts as 0.
                sbQr.Append(", IFNULL(ord_s.non_qty, 0) AS non_qty_s");
                sbQr.Append(", IFNULL(ord_b.non_qty, 0) AS non_qty_b");
                sbQr.Append(", IFNULL(i.qty, 0) - IFNULL(ord_s.non_qty, 0) + IFNULL(ord_b.non_qty, 0) AS availqty1"); //입고가용
                sbQr.Append(", IFNULL(i.qty, 0) - IFNULL(ord_s.non_qty, 0) AS availqty2"); // 출고가용
            }

            // The four opening parentheses close one per join over the next lines. The optional
            // joins after customers are not nested.
            sbQr.AppendFormat(" from (((({0} a", DET_TABLE_NAME);
            sbQr.Append(" inner join product_m p on a.pcode=p.code)");
            // _iOcode 0 means the master row's ocode, so m_dtRowMst must be set. RefreshSheet and
            // RefreshSheetRow call GetSqlSelect without an argument and so take this path.
            if (_iOcode == 0)
            {
                sbQr.AppendFormat(" inner join product_d pd on (p.code=pd.pcode and pd.ocode={0}))", (int)m_dtRowMst["ocode"]);
            }
            else
            {
                sbQr.AppendFormat(" inner join product_d pd on (p.code=pd.pcode and pd.ocode={0}))", _iOcode);
            }
            sbQr.Append(" inner join product_maker k on p.maker_code=k.code)");
            // A LEFT JOIN, so lines whose product has no buy customer stay in the result with a
            // NULL cust_buy_name.
            sbQr.Append(" left join customers c on pd.cust_buy_code_d = c.code)");

            if (GVar.ConfigDB.AddonZalrenex && m_bizMode == BizMode.SALE)
            {
                sbQr.Append(" LEFT JOIN sale_ord_d_invoice AS si ON si.sdmidx = a.midx AND si.sdseq = a.seq");
            }
            if (GVar.ConfigDB.AddonAllalor)
            {
                sbQr.Append(" INNER JOIN allalor_return_category AS rc ON a.returncode_allalor = rc.code");
            }
            if (GVar.ConfigDB.AddonOrdProdDelivery)
            {
                sbQr.AppendFormat(" LEFT JOIN {0} AS op ON a.midx = op.midx AND a.seq = op.seq", DELIV_TABLE_NAME);
            }
            if (GVar.ConfigDB.OptLoadplaceByStore)
            {
                // Uses m_iLoadPlaceScode as it stands when the query is built.
                sbQr.Append(string.Format(" LEFT JOIN product_loadplace AS pl ON (pl.scode = {0} AND pd.pcode = pl.pcode AND pd.ocode = pl.ocode)", m_iLoadPlaceScode));
            }
            if (GVar.ConfigDB.AddonAutoBuyOrder && m_bizMode == BizMode.BUY)
            {
                sbQr.Append(" LEFT JOIN customers AS c2 ON (c2.code = a.sale_ord_ccode)");
            }
            if (GVar.ConfigDB.AddonGoldentr)
            {
                //예약가용수량
                sbQr.Append(" LEFT JOIN (select pcode, sum(qty) as qty from stock_current where ocode in (1, 2) and scode in (1, 2) group by pcode) AS i ON a.pcode = i.pcode");
                // Outstanding sale-order quantity per product: lines with |qty| > |out_tot_qty| or
                // qty = 0 contribute qty - out_tot_qty. Set products also contribute to each
                // component, multiplied by child_qty, so 3 outstanding sets with child_qty 2 add 6
                // to the component. HAVING drops non-positive totals before UNION ALL, and the
                // outer query sums per pcode.
                sbQr.Append(" LEFT JOIN (");
                sbQr.Append(" SELECT pcode, IFNULL(SUM(non_qty), 0) AS non_qty FROM (");
                sbQr.Append(" SELECT b.pcode, SUM(b.qty - b.out_tot_qty) AS non_qty");
                sbQr.Append(" FROM sale_ord_m AS a INNER JOIN sale_ord_d AS b ON a.midx = b.midx");
                sbQr.Append(" WHERE (ABS(b.qty) > ABS(b.out_tot_qty) OR b.qty = 0) AND a.ocode IN (1, 2)");
                sbQr.Append(" GROUP BY b.pcode HAVING SUM(b.qty - b.out_tot_qty) > 0");
                sbQr.Append(" UNION ALL");
                sbQr.Append(" SELECT ps.child_pcode AS pcode, SUM((b.qty - b.out_tot_qty) * ps.child_qty) AS non_qty");
                sbQr.Append(" FROM sale_ord_m AS a INNER JOIN sale_ord_d AS b ON a.midx = b.midx");
                sbQr.Append(" INNER JOIN product_set AS ps ON b.pcode = ps.parent_pcode");
                sbQr.Append(" WHERE (ABS(b.qty) > ABS(b.out_tot_qty) OR b.qty = 0) AND a.ocode IN (1, 2)");
                sbQr.Append(" GROUP BY ps.child_pcode HAVING SUM((b.qty - b.out_tot_qty) * ps.child_qty) > 0");
                sbQr.Append(" ) AS A GROUP BY pcode");
                sbQr.Append(" ) AS ord_s ON p.code = ord_s.pcode");
                // The same outstanding-quantity calculation for buy orders, joined as ord_b.
                sbQr.Append("  LEFT JOIN (");
                sbQr.Append("   SELECT pcode, IFNULL(SUM(non_qty), 0) AS non_qty FROM (");
                sbQr.Append("    SELECT b.pcode, SUM(b.qty - b.out_tot_qty) AS non_qty");
                sbQr.Append("    FROM buy_ord_m AS a INNER JOIN buy_ord_d AS b ON a.midx = b.midx");
                sbQr.Append("    WHERE (ABS(b.qty) > ABS(b.out_tot_qty) OR b.qty = 0) AND a.ocode IN (1, 2)");
                sbQr.Append("    GROUP BY b.pcode HAVING SUM(b.qty - b.out_tot_qty) > 0");
                sbQr.Append("    UNION ALL");
                sbQr.Append("    SELECT ps.child_pcode AS pcode, SUM((b.qty - b.out_tot_qty) * ps.child_qty) AS non_qty");
                sbQr.Append("    FROM buy_ord_m AS a INNER JOIN buy_ord_d AS b ON a.midx = b.midx");
                sbQr.Append("    INNER JOIN product_set AS ps ON b.pcode = ps.parent_pcode");
                sbQr.Append("    WHERE (ABS(b.qty) > ABS(b.out_tot_qty) OR b.qty = 0) AND a.ocode IN (1, 2)");
                sbQr.Append("    GROUP BY ps.child_pcode HAVING SUM((b.qty - b.out_tot_qty) * ps.child_qty) > 0");
                sbQr.Append("   ) AS A GROUP BY pcode");
                sbQr.Append("  ) AS ord_b ON p.code = ord_b.pcode");
            }

            return sbQr.ToString();
        }

        /// <summary>
        /// Re-reads one detail line by midx and seq and overwrites the matching row of m_dtTableDet
        /// in place. It does nothing when the line is not found. The result has one row, so the
        /// ORDER BY has no effect.
        /// </summary>
        private void RefreshSheetRow(int _seq)
        {
            StringBuilder sbQr = new StringBuilder();
            sbQr.Append(GetSqlSelect());
            sbQr.AppendFormat(" WHERE a.midx={0} AND a.seq={1}", MasterIndex, _seq);
            switch (cmbSort.SelectedIndex)
            {
                case 0: sbQr.Append(" order by a.seq "); break;
                case 1: sbQr.Append(" order by pd.loadplace, a.seq "); break;
                case 2: sbQr.Append(" order by a.pname, a.seq "); break;
                case 3: sbQr.Append(" order by p.color_code, a.seq "); break;
                default: break;
            }
            string strQuery = sbQr.ToString();

            System.Data.DataTable dt = GVar.Db.GetDataTable(strQuery, true, false);
            if (dt == null || dt.Rows.Count == 0)
            {
                return;
            }
            // The fresh row gets the same local columns as the table loaded by RefreshSheet, so
            // its layout matches m_dtTableDet for the overwrite. This table has no primary key,
            // which works because AddLocalColumnsDetail's single-row path does not use Find.
            AddLocalColumnsDetail(dt);
            AddDeliveryInfoColumnsDetail(dt);
            AddEmailSendDateValue(m_dtRowMst, dt);
            if (GVar.ConfigDB.AddonAllalor)
            {
                RefreshRowStock(dt.Rows[0]);
            }
            // DataRow 덮어쓰기
            GVar.Db.DataRowOverwrite(dt.Rows[0], m_dtTableDet);
            // After the overwrite the row is marked Unchanged, so a refresh from the database does
            // not look like a user edit.
            DataRow[] drFind = m_dtTableDet.Select("seq = " + _seq);
            if (drFind.Length > 0)
            {
                drFind[0].AcceptChanges();
            }
        }

        /// <summary>
        /// Finds the row of table whose primary key matches newRow, copies newRow's values into it
        /// by column index, and returns it. It returns null after a message box when table has no
        /// key, and null when no row matches. newRow must have at least as many columns as table,
        /// in the same order.
        /// </summary>
        public System.Data.DataRow DataRowOverwrite(System.Data.DataRow newRow, System.Data.DataTable table)
        {
            Boolean isFind = false;
            DataRow row = null;
            if (table.PrimaryKey.Length <= 0)
            {
                MessageBox.Show("DataTable에 PrimaryKey가 설정되지 않아 해당 기능을 처리할 수 없습니다.(DataRowOverwrite)");
                return null;
            }

            if (table.PrimaryKey.Length > 1)
            {
                isFind = true;
            }

            if (isFind)
            {
                // For a composite key, each key value is passed as a string; Find converts it to
                // the key column's type.
                String[] findRow = new String[table.PrimaryKey.Length];
                for (int i = 0; i < table.PrimaryKey.Length; i++)
                {
                    findRow[i] = newRow[table.PrimaryKey[i].ColumnName].ToString();
                }
                row = table.Rows.Find(findRow);
            }
            else
            {
                String colName = table.PrimaryKey[0].ColumnName;
                row = table.Rows.Find(newRow[colName]);
            }
            if (row == null)
            {
                return null;
            }
            
            for(int i = 0; i < table.Columns.Count; i++)
            {
                // Only columns whose values differ are written, so unchanged columns raise no
                // ColumnChanged events. Two DBNull values compare equal; boxed values of different
                // numeric types do not, so those are written.
                if(!row[i].Equals(newRow[i]))
                    row[i] = newRow[i];
            }

            return row;
        }

        /// <summary>
        /// Adds the columns that do not come from the query. remainder_qty is an expression column,
        /// so qty 10 and out_tot_qty 4 show 6. It is added without an existence check, so this
        /// method must run once per table.
        /// </summary>
        private void AddLocalColumnsDetail(System.Data.DataTable _dtTable)
        {
            _dtTable.Columns.Add("remainder_qty", typeof(double), "qty - out_tot_qty");
            if (GVar.ConfigDB.AddonToolSmart && m_bizMode == BizMode.SALE)
            {
                // Fills dealdate with the latest date per seq from SUB_TABLE_NAME. midx is read
                // from the first row, so the table must hold lines of one master only, which every
                // caller's WHERE ensures.
                _dtTable.Columns.Add("dealdate", typeof(DateTime));
                if (_dtTable.Rows.Count > 0)
                {
                    StringBuilder sbQr = new StringBuilder();
                    sbQr.AppendFormat("SELECT seq, MAX(dealdate) AS max_dealdate FROM {0} WHERE midx = {1}", SUB_TABLE_NAME, _dtTable.Rows[0]["midx"]);
                    // With one row, the query is narrowed to that seq and the value is assigned
                    // directly. This path needs no primary key.
                    if (_dtTable.Rows.Count == 1)
                    {
                        sbQr.AppendFormat(" AND seq = {0}", _dtTable.Rows[0]["seq"]);
                    }
                    sbQr.Append(" GROUP BY seq");
                    System.Data.DataTable dt = GVar.Db.GetDataTable(sbQr.ToString(), true, false);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        if (_dtTable.Rows.Count == 1)
                        {
                            _dtTable.Rows[0]["dealdate"] = dt.Rows[0]["max_dealdate"];
                        }
                        else
                        {
                            foreach (System.Data.DataRow dr in dt.Rows)
                            {
                                // The multi-row path uses Find, so the table's key on seq must
                                // already be set.
                                DataRow drFind = _dtTable.Rows.Find(dr["seq"]);
                                if (drFind != null)
                                {
                                    drFind["dealdate"] = dr["max_dealdate"];
                                }
                            }
                        }
                        // Marks the whole table Unchanged so the filled dates are not treated as
                        // edits. This happens only when the date query returned rows.
                        _dtTable.AcceptChanges();
                        dt.Dispose();
                    }
                }
            }
            // 재고 가용수량 Column 추가
            if (_dtTable.Columns.IndexOf("jqty") == -1)
            {
                // jqty is left DBNull here and filled later by the stock refresh methods.
                DataColumn colJqty = new DataColumn("jqty", typeof(double));
                _dtTable.Columns.Add(colJqty);
            }
            // 재고가용수량
            if (GVar.Db.DbUser == "dbuser01" || GVar.Db.DbUser == "dbuser02" || GVar.Db.DbUser == "dbuser03")
            {
                // The same user list as in RefreshSheet, which fills these columns through
                // RefreshSheetStock_forforeigner.
                if (_dtTable.Columns.IndexOf("jqty_qty") == -1)
                {
                    DataColumn colJqty = new DataColumn("jqty_qty", typeof(double));
                    _dtTable.Columns.Add(colJqty);
                }
                if (_dtTable.Columns.IndexOf("jqty_pce_qty") == -1)
                {
                    DataColumn colJqty = new DataColumn("jqty_pce_qty", typeof(double));
                    _dtTable.Columns.Add(colJqty);
                }
                if (_dtTable.Columns.IndexOf("jqty_box_qty") == -1)
                {
                    DataColumn colJqty = new DataColumn("jqty_box_qty", typeof(double));
                    _dtTable.Columns.Add(colJqty);
                }
            }

            // 적치수량
            if (GVar.ConfigDB.AddonAllalor && _dtTable.Columns.IndexOf("keepqty") == -1)
            {
                // The IndexOf checks here and in the next blocks make re-adding these columns
                // harmless.
                DataColumn colJqty = new DataColumn("keepqty", typeof(double));
                _dtTable.Columns.Add(colJqty);
            }

            // 적치수량
            if (GVar.ConfigDB.AddonChltmdans && _dtTable.Columns.IndexOf("keepqty_ch") == -1)
            {
                DataColumn colJqty = new DataColumn("keepqty_ch", typeof(double));
                _dtTable.Columns.Add(colJqty);
            }

            if (GVar.ConfigDB.AddonCp2201Yn && _dtTable.Columns.IndexOf("blqty") == -1)
            {
                DataColumn colJqty = new DataColumn("blqty", typeof(double));
                _dtTable.Columns.Add(colJqty);
            }

            // 메일발송시간
            if ((int)m_bizMode == 0)
            {
                // Added only for the mode whose integer value is 0, and without an existence
                // check. RefreshSheet and RefreshSheetRow fill it through AddEmailSendDateValue.
                DataColumn col_email_send_date = new DataColumn("email_send_date", typeof(System.DateTime));
                _dtTable.Columns.Add(col_email_send_date);
            }
        }
    }
}
