/*
 * Writes the purchase or sale detail rows of one slip to the database and applies their side
 * effects. InsertTable validates every row first. It then gives each row a new detail sequence and
 * builds a single multi-row INSERT whose column list and value tuples grow together according to
 * configuration add-on flags and the database user. After the insert it updates the customer
 * balance once for the batch total, passes the rows to PosInsert_Mutil and raises DataEvent once
 * per row. InsertRow applies the per-row effects, with the constructor's mode choosing between
 * buy_ and sale_ tables and the direction of stock changes.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using J3Main.BaseClasses;
using MjLib.DB;
using MjWpfControls;

namespace J3Main.DbObject
{
    internal partial class SaleDetTable : TableBase
    {
        /// <summary>
        /// Detail table name, taken from TABLE_NAMES by the mode's integer value; the base
        /// constructor receives the same name, and the INSERT targets it.
        /// </summary>
        private readonly string TABLE_NAME;
        /// <summary>
        /// These companion names, with the log and set-component names below, use the buy_ tables
        /// for mode 0 and the sale_ tables for any other mode.
        /// </summary>
        private readonly string MST_TABLE_NAME;
        private readonly string LOG_TABLE_NAME;
        private readonly string PSET_TABLE_NAME;

        #region ===> Constants

        /// <summary>
        /// Master key column: each detail row carries its slip's midx, and it is the first value of
        /// every insert tuple.
        /// </summary>
        private const string MAST_CODE = "midx";
        /// <summary>
        /// Detail sequence column within one master; InsertRow reads it back as nSeq.
        /// </summary>
        private const string DET_SEQ = "seq";

        #endregion

        #region ===> Fields/Properties

        /// <summary>
        /// InsertRow sets this to ModRenlevik.Instance whenever AddonRenlevik is enabled.
        /// </summary>
        public ModRenlevik m_modmdeq;

        #region # BizMode

        /// <summary>
        /// The code treats integer value 0 as purchase and compares with BizMode.SALE for sale-only
        /// columns and behaviour.
        /// </summary>
        private BizMode m_bizMode;

        public bool IsSkipLog { get; set; }
        

        #endregion

        #endregion

        #region ===> Constructors

        /// <summary>
        /// The base receives the mode-selected table name, midx as the master key and seq as the
        /// detail key.
        /// </summary>
        public SaleDetTable(Database _db, BizMode _bizMode) : base(_db, TABLE_NAMES[(int)_bizMode], MAST_CODE, true, DET_SEQ, true)
        {
            m_bizMode = _bizMode;
            TABLE_NAME = TABLE_NAMES[(int)m_bizMode];
            // Any mode other than 0 selects the sale_ tables, so mode 0 is the only purchase mode
            // here.
            MST_TABLE_NAME = (int)m_bizMode == 0 ? "buy_m" : "sale_m";
            LOG_TABLE_NAME = (int)m_bizMode == 0 ? "buy_log" : "sale_log";
            PSET_TABLE_NAME = (int)m_bizMode == 0 ? "buy_d_set" : "sale_d_set";

            IsSkipLog = false;
        }

        #endregion
        public bool m_bChkNewRow = true;
        /// <summary>
        /// _parm must be the master DataRow; its ccode, ocode, dealdate and acnt_stat are read
        /// directly. Returns false on an invalid row, a non-positive new sequence, or an INSERT
        /// affecting no rows. The last two cases can occur after earlier rows already hold new seq
        /// values and timestamps in memory.
        /// </summary>
        public override bool InsertTable(DataTable _dt, object _parm, bool _isCheckedValidity = false)
        {
            // All rows are validated before anything is written, so one invalid row rejects the
            // whole batch; passing _isCheckedValidity as true skips this check.
            foreach (DataRow dtrow in _dt.Rows)
            {
                if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, dtrow))
                {
                    return false;
                }
            }

            bool isConAdd = false;
            int pointType = 0;
            double savePoint = 0;
            double totSavePoint = 0;
            double totalAmt = 0;
            int newSeq = 0;

            DataRow mstRow = _parm as DataRow;
            StringBuilder sbQuery = new StringBuilder();
            string strDoc = string.Empty;

            // pointType stays 0 unless the point-management add-on is on, and then no row earns
            // points.
            if (GVar.ConfigDB.AddonPointManage)
            {
                pointType = PointEditTable.GetPointType(GVar.Db, (int)mstRow["ccode"]);
            }

            // Points accrue only on sales to a customer whose point type is 2. isConAdd then
            // controls each row's savepoint value and the point total passed to
            // UpdateCurrentBalance.
            if (pointType == 2 && m_bizMode == BizMode.SALE)
            {
                isConAdd = true;
            }

            // Column order here must match the value order appended for each row below. Every
            // conditional column has a matching conditional append under the same test, so
            // changing one side without the other shifts every later value into the wrong column.
            string sInsertTable = string.Format("INSERT INTO {0} (" +
            "midx" +
            ", seq" +
            ", slip_type" +
            ", pcode" +
            ", pname" +
            ", pnorm" +
            ", qty" +
            ", price" +
            ", sup_amt" +
            ", vat" +
            ", dc" +
            ", tot_amt" +
            ", tax_type" +
            ", scode" +
            ", charge_code" +
            ", box_qty" +
            ", bowl_qty" +
            ", pce_qty" +
            ", cost_amt" +
            ", gcode" +
            ", remarks" +
            ", input_type" +
            ", origin_midx" +
            ", origin_seq" +
            ", savepoint" +
            ", data_created" +
            ", data_creator" +
            ", data_updater",
            TABLE_NAME);

            if (GVar.ConfigDB.AddonSaleDelivery)
            {
                sInsertTable += ", consignee_name" +
                ", consignee_zipcode" +
                ", consignee_addr_m" +
                ", consignee_addr_d" +
                ", consignee_telno" +
                ", consignee_hpno" +
                ", transport_msg" +
                ", freight_term" +
                ", tracking_number";

                // Only these three database users get the orderno column, and only when the
                // delivery add-on is on; the value loop repeats the same test.
                if (GVar.Db.DbUser == "storealpha" || GVar.Db.DbUser == "storebeta" || GVar.Db.DbUser == "storegamma")
                {
                    sInsertTable += ", orderno";
                }
            }

            if (GVar.ConfigDB.AddonBoxPrice)
            {
                sInsertTable += ", box_price";
            }

            if (GVar.ConfigDB.AddonCp2201Yn)
            {
                sInsertTable += ", charge_code_cp";
            }

            if (GVar.ConfigDB.AddonWms)
            {
                sInsertTable += ", rcode";
                sInsertTable += ", rccode";
            }

            if (GVar.ConfigDB.AddonGodo5 && GVar.ConfigDB.AddonAllalor && m_bizMode == BizMode.SALE)
            {
                sInsertTable += ", godo5_orderno_mast, godo5_orderno_det";
            }

            if (GVar.ConfigDB.AddonCafe24 && GVar.ConfigDB.AddonAllalor && m_bizMode == BizMode.SALE)
            {
                sInsertTable += ", cafe24_orderno_mast, cafe24_orderno_det";
            }

            if (GVar.ConfigDB.AddonWeblink)
            {
                sInsertTable += ", fish_qty";

                if (m_bizMode == BizMode.SALE)
                {
                    sInsertTable += ", inspection_qty, inspection_price, lossrate";
                }
            }

            if (GVar.ConfigDB.AddonExpriation)
            {
                sInsertTable += ", expriation_date";
            }

            if (GVar.ConfigDB.AddonLotManage)
            {
                sInsertTable += ", lot_code";
            }

            // pricetype is included whatever the add-on flags are.
            sInsertTable += ", pricetype";

            if (GVar.ConfigDB.AddonAllalor)
            {
                sInsertTable += ", dc_bigo";
                sInsertTable += ", out_sync_yn_allalor";
                
                // This column is added only when the input table has it. Checking the first row's
                // table equals checking _dt, which is also what dtrow.Table refers to in the loop.
                if (_dt.Rows[0].Table.Columns.Contains("calc_cost_allalor"))
                {
                    sInsertTable += ", calc_cost_allalor";
                }
            }

            if (GVar.ConfigDB.AddonBrinelix1937Yn)
            {
                sInsertTable += ", brinelix_print_type";
            }

            // 물류 원가관리
            if (m_bizMode == BizMode.SALE && _dt.Columns.Contains("cost_self"))
            {
                // Included only on sales whose input table has cost_self; the loop turns empty
                // values into 0.
                sInsertTable += ", cost_self";
            }

            if (GVar.ConfigDB.AddonHanForYu && m_bizMode == BizMode.SALE)
            {
                if (_dt.Columns.Contains("han_eventdc_name"))
                {
                    sInsertTable += ", han_eventdc_name";
                }
            }

            // 고객사별 품번 비고
            if (GVar.ConfigDB.AddonCustomerProductBigo && _dt.Columns.Contains("cust_product_bigo"))
            {
                sInsertTable += ", cust_product_bigo";
            }

            // 원가
            if (m_bizMode == BizMode.SALE)
            {
                // Users whose name contains either tenant string get basesale_cost on sales; the
                // value comes from basePriceDict.
                if (GVar.Db.DbUser.Contains("tenantdelta") || GVar.Db.DbUser.Contains("tenantepsilon"))
                {
                    sInsertTable += ", basesale_cost";
                }
            }

            sInsertTable += ") VALUES ";

            // One query fetches product_d saleprice for every distinct product code in the batch,
            // keyed by pcode. Example: rows with pcode 5, 5 and 7 give IN (5,7). If the query
            // returns null, the dictionary stays null and every base price becomes 0.
            Dictionary<int, double> basePriceDict = null;
            if (m_bizMode == BizMode.SALE && (GVar.Db.DbUser.Contains("tenantdelta") || GVar.Db.DbUser.Contains("tenantepsilon")))
            {
                int ocodeVal = (int)mstRow["ocode"];
                // ConvertToInt followed by ToString turns each code into integer text, so the IN
                // list holds only numbers.
                IEnumerable<string> pcodeList = _dt.AsEnumerable()
                    .Select(r => GMod.ConvertToInt(r["pcode"]).ToString())
                    .Distinct();
                string pcodeJoin = string.Join(",", pcodeList);

                // An empty input table produces an empty list, so the query is skipped.
                if (!string.IsNullOrEmpty(pcodeJoin))
                {
                    string qBase = string.Format(
                        "SELECT pcode, saleprice FROM product_d WHERE ocode={0} AND pcode IN ({1})"
                        , ocodeVal
                        , pcodeJoin);

                    DataTable dtBase = m_db.GetDataTable(qBase, true, false);
                    if (dtBase != null)
                    {
                        basePriceDict = new Dictionary<int, double>();
                        foreach (DataRow basRow in dtBase.Rows)
                        {
                            int pCodeKey = GMod.ConvertToInt(basRow["pcode"]);
                            // If product_d returns the same pcode more than once, the first
                            // saleprice is kept.
                            if (!basePriceDict.ContainsKey(pCodeKey))
                            {
                                basePriceDict[pCodeKey] = GMod.ConvertToDouble(basRow["saleprice"].ToString());
                            }
                        }
                    }
                }
            }

            int rowCount = 0;

            foreach (DataRow dtrow in _dt.Rows)
            {
                // Each row gets its sequence before the INSERT runs; a non-positive result aborts
                // the whole batch before anything is written.
                newSeq = GetNewDtlSeq(dtrow, "", "");
                if (newSeq <= 0)
                {
                    return false;
                }

                // The new sequence is written back into the caller's row, so later steps such as
                // InsertRow read the stored seq.
                dtrow[KeyField2] = newSeq;

                // Purchase rows with negative quantity lose their expiration date, so the expiry
                // branch below sends null for them.
                if (GVar.ConfigDB.AddonExpriation && (int)m_bizMode == 0 && dtrow.Table.Columns.Contains("expriation_date"))
                {
                    if (GMod.ConvertToDouble(dtrow["qty"]) < 0)
                    {
                        dtrow["expriation_date"] = System.DBNull.Value;
                    }
                }

                // These timestamps go only to the in-memory row; the INSERT uses the database's
                // NOW() for data_created.
                System.DateTime dtNow = System.DateTime.Now;
                dtrow["data_created"] = dtNow;
                dtrow["data_updated"] = dtNow;

                // Marks the row unchanged after the seq and timestamp edits, so these edits do not
                // appear as pending changes in the DataTable.
                dtrow.AcceptChanges();

                // Tuples are joined as "(...),(...)", so a comma goes before every tuple except
                // the first.
                if (rowCount > 0)
                {
                    strDoc += ",";
                }

                strDoc += "(";

                // sbQuery is reused for each row; clearing it keeps each tuple to its own values
                // before they are added to strDoc.
                sbQuery.Clear();

                m_db.InsertAppendN(sbQuery, dtrow[MAST_CODE]);
                m_db.InsertAppendN(sbQuery, newSeq);
                m_db.InsertAppendN(sbQuery, dtrow["slip_type"]);
                m_db.InsertAppendN(sbQuery, dtrow["pcode"]);
                m_db.InsertAppendA(sbQuery, dtrow["pname"]);
                m_db.InsertAppendA(sbQuery, dtrow["pnorm"]);
                m_db.InsertAppendN(sbQuery, dtrow["qty"]);
                m_db.InsertAppendN(sbQuery, dtrow["price"]);
                m_db.InsertAppendN(sbQuery, dtrow["sup_amt"]);
                m_db.InsertAppendN(sbQuery, dtrow["vat"]);
                m_db.InsertAppendN(sbQuery, dtrow["dc"]);
                m_db.InsertAppendN(sbQuery, dtrow["tot_amt"]);
                m_db.InsertAppendN(sbQuery, dtrow["tax_type"]);
                m_db.InsertAppendN(sbQuery, dtrow["scode"]);
                m_db.InsertAppendN(sbQuery, dtrow["charge_code"]);
                m_db.InsertAppendN(sbQuery, dtrow["box_qty"]);
                m_db.InsertAppendN(sbQuery, dtrow["bowl_qty"]);
                m_db.InsertAppendN(sbQuery, dtrow["pce_qty"]);
                m_db.InsertAppendN(sbQuery, dtrow["cost_amt"]);
                m_db.InsertAppendN(sbQuery, dtrow["gcode"]);
                m_db.InsertAppendA(sbQuery, dtrow["remarks"]);
                m_db.InsertAppendN(sbQuery, dtrow["input_type"]);
                m_db.InsertAppendN(sbQuery, dtrow["origin_midx"]);
                m_db.InsertAppendN(sbQuery, dtrow["origin_seq"]);

                if (isConAdd)
                {
                    bool isNoPoint = false;

                    // The flag is compared with the text "True", which is what true.ToString()
                    // yields.
                    if (GVar.ConfigDB.GetValue("POS_CCODE_NO_PT", false.ToString()) == true.ToString())
                    {
                        // The setting POS_CCODE_ followed by the login office code holds a
                        // customer code; sales to that customer earn no points.
                        if (GVar.ConfigDB.GetValue("POS_CCODE_" + GVar.LoginUser.OfficeCode.ToString(), "") == mstRow["ccode"].ToString())
                        {
                            isNoPoint = true;
                        }
                    }

                    if (isNoPoint)
                    {
                        savePoint = 0;
                    }
                    else
                    {
                        // Points equal the row's tot_amt times the product's rate, rounded.
                        // Example: tot_amt 12,345 at rate 0.01 gives 123.45, stored as 123. The
                        // value is also written to the row and added to totSavePoint.
                        savePoint = System.Math.Round((double)dtrow["tot_amt"] * PointEditTable.GetProdtPointRate(GVar.Db, (int)dtrow["pcode"], (int)mstRow["ocode"]));
                    }

                    dtrow["savepoint"] = savePoint;
                    m_db.InsertAppendN(sbQuery, savePoint);
                    totSavePoint += savePoint;
                }
                else
                {
                    // Rows outside the point case store 0 in savepoint.
                    m_db.InsertAppendN(sbQuery, "0");
                }

                // The database evaluates NOW() when the statement runs, so every row in the batch
                // gets the same server-side creation time.
                m_db.InsertAppendN(sbQuery, "NOW()");
                m_db.InsertAppendN(sbQuery, dtrow["data_creator"]);
                m_db.InsertAppendN(sbQuery, dtrow["data_updater"]);

                if (GVar.ConfigDB.AddonSaleDelivery)
                {
                    m_db.InsertAppendA(sbQuery, dtrow["consignee_name"]);
                    m_db.InsertAppendA(sbQuery, dtrow["consignee_zipcode"]);
                    m_db.InsertAppendA(sbQuery, dtrow["consignee_addr_m"]);
                    m_db.InsertAppendA(sbQuery, dtrow["consignee_addr_d"]);
                    m_db.InsertAppendA(sbQuery, dtrow["consignee_telno"]);
                    m_db.InsertAppendA(sbQuery, dtrow["consignee_hpno"]);
                    m_db.InsertAppendA(sbQuery, dtrow["transport_msg"]);
                    m_db.InsertAppendN(sbQuery, dtrow["freight_term"]);
                    m_db.InsertAppendA(sbQuery, dtrow["tracking_number"]);

                    if (GVar.Db.DbUser == "storealpha" || GVar.Db.DbUser == "storebeta" || GVar.Db.DbUser == "storegamma")
                    {
                        m_db.InsertAppendA(sbQuery, dtrow["orderno"]);
                    }
                }

                if (GVar.ConfigDB.AddonBoxPrice)
                {
                    m_db.InsertAppendN(sbQuery, dtrow["box_price"]);
                }

                if (GVar.ConfigDB.AddonCp2201Yn)
                {
                    m_db.InsertAppendN(sbQuery, dtrow["charge_code_cp"]);
                }

                if (GVar.ConfigDB.AddonWms)
                {
                    m_db.InsertAppendN(sbQuery, dtrow["rcode"]);
                    m_db.InsertAppendN(sbQuery, dtrow["rccode"]);
                }

                if (GVar.ConfigDB.AddonGodo5 && GVar.ConfigDB.AddonAllalor && m_bizMode == BizMode.SALE)
                {
                    m_db.InsertAppendA(sbQuery, dtrow["godo5_orderno_mast"]);
                    m_db.InsertAppendA(sbQuery, dtrow["godo5_orderno_det"]);
                }

                if (GVar.ConfigDB.AddonCafe24 && GVar.ConfigDB.AddonAllalor && m_bizMode == BizMode.SALE)
                {
                    m_db.InsertAppendA(sbQuery, dtrow["cafe24_orderno_mast"]);
                    m_db.InsertAppendA(sbQuery, dtrow["cafe24_orderno_det"]);
                }

                if (GVar.ConfigDB.AddonWeblink)
                {
                    m_db.InsertAppendN(sbQuery, dtrow["fish_qty"]);

                    if (m_bizMode == BizMode.SALE)
                    {
                        m_db.InsertAppendN(sbQuery, dtrow["inspection_qty"]);
                        m_db.InsertAppendN(sbQuery, dtrow["inspection_price"]);

                        // A lossrate that is null or DBNull is sent as a null value instead of a
                        // number.
                        if (dtrow["lossrate"] != System.DBNull.Value && dtrow["lossrate"] != null)
                        {
                            m_db.InsertAppendN(sbQuery, dtrow["lossrate"]);
                        }
                        else
                        {
                            m_db.InsertAppendA(sbQuery, null);
                        }
                    }
                }

                if (GVar.ConfigDB.AddonExpriation)
                {
                    string strExpriationDate = string.Empty;

                    // A non-empty expiry is parsed with Convert.ToDateTime and reformatted as
                    // yyyy-MM-dd, unless it parses to DateTime.MinValue, in which case the
                    // original text is sent. An empty expiry is sent as null.
                    if (dtrow["expriation_date"].ToString() != string.Empty)
                    {
                        strExpriationDate = dtrow["expriation_date"].ToString();

                        System.DateTime dtExpriation = System.Convert.ToDateTime(strExpriationDate);
                        if (dtExpriation != System.DateTime.MinValue)
                        {
                            strExpriationDate = dtExpriation.ToString("yyyy-MM-dd");
                        }

                        m_db.InsertAppendA(sbQuery, strExpriationDate);
                    }
                    else
                    {
                        m_db.InsertAppendA(sbQuery, null);
                    }
                }

                if (GVar.ConfigDB.AddonLotManage)
                {
                    // An empty lot code is sent as null.
                    if (dtrow["lot_code"].ToString() != string.Empty)
                    {
                        m_db.InsertAppendA(sbQuery, dtrow["lot_code"]);
                    }
                    else
                    {
                        m_db.InsertAppendA(sbQuery, null);
                    }
                }

                m_db.InsertAppendA(sbQuery, dtrow["pricetype"]);

                if (GVar.ConfigDB.AddonAllalor)
                {
                    m_db.InsertAppendA(sbQuery, dtrow["dc_bigo"]);
                    m_db.InsertAppendN(sbQuery, dtrow["out_sync_yn_allalor"]);
                    if (dtrow.Table.Columns.Contains("calc_cost_allalor"))
                    {
                        m_db.InsertAppendN(sbQuery, dtrow["calc_cost_allalor"]);
                    }
                }

                if (GVar.ConfigDB.AddonBrinelix1937Yn)
                {
                    m_db.InsertAppendN(sbQuery, dtrow["brinelix_print_type"]);
                }

                // 카운터원가 관리 코드
                if (m_bizMode == BizMode.SALE && dtrow.Table.Columns.Contains("cost_self"))
                {
                    // An empty cost_self is replaced with 0 in both the row and the statement.
                    if (string.IsNullOrEmpty(dtrow["cost_self"].ToString()))
                    {
                        dtrow["cost_self"] = 0;
                    }
                    m_db.InsertAppendN(sbQuery, dtrow["cost_self"]);
                }

                if (GVar.ConfigDB.AddonHanForYu && m_bizMode == BizMode.SALE)
                {
                    if (_dt.Columns.Contains("han_eventdc_name"))
                    {
                        m_db.InsertAppendA(sbQuery, dtrow["han_eventdc_name"]);
                    }
                }

                // 고객사별 품번 비고
                if (GVar.ConfigDB.AddonCustomerProductBigo && dtrow.Table.Columns.Contains("cust_product_bigo"))
                {
                    m_db.InsertAppendA(sbQuery, dtrow["cust_product_bigo"]);
                }

                if (m_bizMode == BizMode.SALE)
                {
                    if (GVar.Db.DbUser.Contains("tenantdelta") || GVar.Db.DbUser.Contains("tenantepsilon"))
                    {
                        int prodPCode = GMod.ConvertToInt(dtrow["pcode"]);
                        // A product missing from the dictionary, or no dictionary at all, gives a
                        // base cost of 0.
                        double basePrice = (basePriceDict != null && basePriceDict.ContainsKey(prodPCode))
                            ? basePriceDict[prodPCode]
                            : 0;

                        m_db.InsertAppendN(sbQuery, basePrice);
                    }
                }

                strDoc += sbQuery.ToString();
                strDoc += ")";

                // totalAmt sums the tot_amt of every row for one balance update. Example: rows of
                // 1,000 and 2,500 give 3,500.
                totalAmt += GMod.ConvertToDouble(dtrow["tot_amt"].ToString());

                rowCount++;
            }

            // One statement inserts every row. If it reports no affected rows, the method returns
            // before any balance or POS update.
            sInsertTable = sInsertTable + strDoc;

            if (m_db.ExecuteNonQuery(sInsertTable) <= 0)
            {
                return false;
            }

            // The balance changes once for the whole batch; the point total is passed only in the
            // point case, otherwise 0.
            if (isConAdd)
            {
                CustomersTable.UpdateCurrentBalance(
                    m_db
                    , (int)mstRow["ccode"]
                    , totalAmt
                    , m_bizMode
                    , totSavePoint
                    , (int)mstRow["ocode"]);
            }
            else
            {
                CustomersTable.UpdateCurrentBalance(
                    m_db
                    , (int)mstRow["ccode"]
                    , totalAmt
                    , m_bizMode
                    , 0
                    , (int)mstRow["ocode"]);
            }

            // PosInsert_Mutil receives the whole table after the insert, together with the
            // master's customer, office, acnt_stat presence and value, the deal date as
            // yyyy-MM-dd, the point flag and the mode.
            PosInsert_Mutil(
                _dt
                , (int)mstRow["ccode"]
                , (int)mstRow["ocode"]
                , mstRow.Table.Columns.Contains("acnt_stat")
                , System.Convert.ToSByte(mstRow["acnt_stat"])
                , ((System.DateTime)mstRow["dealdate"]).ToString("yyyy-MM-dd")
                , isConAdd
                , true
                , m_bizMode);

            rowCount = 0;
            // DataEvent is raised once per inserted row with a new empty DataRowEvent, and only
            // when a handler is attached.
            foreach (DataRow dtrow in _dt.Rows)
            {
                if (DataEvent != null)
                {
                    DataEvent(this, new DataRowEvent());
                }

                rowCount++;
            }

            return true;
        }

        /// <summary>
        /// Raised by InsertTable once for each row it stored.
        /// </summary>
        public event System.EventHandler<DataRowEvent> DataEvent;

        /// <summary>
        /// Applies the side effects of one saved detail row: balance, stock or set components,
        /// accounting book, repair, UDI, expiry, lot and Belnenor records. When bTableInsert is true,
        /// the balance and accounting-book updates are skipped here.
        /// </summary>
        private void InsertRow(DataRow dtrow, DataRow mstRow, bool bPointUse, bool bTableInsert = false, bool _bAfterYn = false)
        {
            // Direct casts require ccode, pcode, scode and ocode to be int and qty and savepoint
            // to be double; a value of any other type throws InvalidCastException.
            int nCcode = (int)mstRow["ccode"];
            int nPcode = (int)dtrow["pcode"];
            int nScode = (int)dtrow["scode"];
            int nOcode = (int)mstRow["ocode"];
            double nQty = (double)dtrow["qty"];
            int nSeq = (int)dtrow[DET_SEQ];
            double nSavePoint = (double)dtrow["savepoint"];

            if (GVar.ConfigDB.AddonRenlevik)
            {
                m_modmdeq = ModRenlevik.Instance;
            }

            // -1 stands for no WMS location when the WMS add-on is off; the stock and set calls
            // receive these values in either case.
            int nWmsCode = -1;
            int nWoffCode = -1;

            if (GVar.ConfigDB.AddonWms)
            {
                nWmsCode = (int)dtrow["rcode"];
                nWoffCode = (int)dtrow["rccode"];
            }

            // slip_type is read as a signed byte and cast to SaleType, and that value selects the
            // Discard and Return branches below.
            SaleType sltype = (SaleType)System.Convert.ToSByte(dtrow["slip_type"]);

            // 적립금 업데이트 관련
            if (!bTableInsert)
            {
                // The row's own tot_amt is applied. Its savepoint counts as points only when
                // bPointUse is true; otherwise 0 points are passed.
                if (bPointUse)
                {
                    CustomersTable.UpdateCurrentBalance(m_db
                        , nCcode
                        , (double)dtrow["tot_amt"]
                        , m_bizMode
                        , nSavePoint
                        , nOcode);
                }
                else
                {
                    CustomersTable.UpdateCurrentBalance(m_db
                        , nCcode
                        , (double)dtrow["tot_amt"]
                        , m_bizMode
                        , 0
                        , nOcode);
                }
            }

            // 의료기기 - MDEQ관련
            if (GVar.ConfigDB.AddonRenlevik)
            {
                // chkRenlevik is called a second time only when its first call returns a non-empty
                // result.
                if (chkRenlevik(nPcode) != string.Empty)
                {
                    chkRenlevik(nPcode);
                }
            }

            // 재고 수량 업데이트 관련
            bool isSetTarget = false; // 세트 상품 유무

            // Without box-manage 2, or on a sale without the product-set add-on, every product is
            // treated as a non-set product.
            if (GVar.ConfigDB.AddonBoxManage2 || (m_bizMode == BizMode.SALE && GVar.ConfigDB.AddonProductSet))
            {
                isSetTarget = ProductTable.GetSetYn(nPcode, m_db) != 0;
            }

            // A set product moves stock through InsertProductSet instead of a direct stock update.
            // The row itself is passed only when RENLEVIK is enabled.
            if (isSetTarget)
            {
                if (GVar.ConfigDB.AddonRenlevik)
                {
                    InsertProductSet((int)dtrow[MAST_CODE]
                        , nSeq
                        , nPcode
                        , nQty
                        , nScode
                        , nOcode
                        , (double)dtrow["tot_amt"]
                        , sltype
                        , m_db
                        , false
                        , nWmsCode
                        , nWoffCode
                        , dtrow);
                }
                else
                {
                    InsertProductSet((int)dtrow[MAST_CODE]
                        , nSeq
                        , nPcode
                        , nQty
                        , nScode
                        , nOcode
                        , (double)dtrow["tot_amt"]
                        , sltype
                        , m_db
                        , false
                        , nWmsCode
                        , nWoffCode
                        , null);
                }
            }
            else
            {
                bool shopyn = false;
                // Purchase rows add their quantity to stock and sale rows subtract it; for
                // example, a sale of 3 calls UpdateQty with -3. Discard slips leave stock
                // unchanged, and shopyn is always false here.
                if ((int)m_bizMode == 0)
                {
                    StockCurrentTable.UpdateQty(m_db, nPcode, nQty, nScode, nOcode, shopyn, _bAfterYn, nWmsCode, nWoffCode);
                }
                else
                {
                    if (sltype != SaleType.Discard)
                    {
                        StockCurrentTable.UpdateQty(m_db, nPcode, nQty * -1, nScode, nOcode, shopyn, _bAfterYn, nWmsCode, nWoffCode);
                    }
                }
            }

            #region # 장부 테이블

            if (!bTableInsert && GVar.License.IsAcntDbLicensed)
            {
                // The accounting book is refreshed when the master has no acnt_stat column or its
                // value is 2, through a new SaleMstTable built on the same database and mode.
                if (!mstRow.Table.Columns.Contains("acnt_stat") ||
                    System.Convert.ToSByte(mstRow["acnt_stat"]) == 2)
                {
                    SaleMstTable dtSale = new SaleMstTable(m_db, m_bizMode);
                    dtSale.UpdateAccountbook((int)dtrow[MAST_CODE]);
                }
            }

            #endregion

            // RepairInsert runs for every row, whatever the add-on flags are.
            RepairInsert(mstRow, dtrow, m_db);

            #region ===> Renlevik

            // UDI records are handled only when the Renlevik add-on is on and the row's table has
            // a udi column.
            if (GVar.ConfigDB.AddonRenlevik && dtrow.Table.Columns.Contains("udi"))
            {
                if ((int)m_bizMode == 0)
                {
                    // Purchase rows register UDI stock as type 1 with the deal date, quantity,
                    // midx and seq; the empty strings and the final 0 are passed unchanged.
                    string strDate = ((System.DateTime)mstRow["dealdate"]).ToString("yyyy-MM-dd");

                    UdiStockTable.DBInsertOrUpdate(
                        m_db
                        , 1
                        , dtrow["pcode"].ToString()
                        , nOcode.ToString()
                        , dtrow["scode"].ToString()
                        , strDate
                        , dtrow["udi"].ToString()
                        , double.Parse(dtrow["qty"].ToString())
                        , dtrow[MAST_CODE].ToString()
                        , dtrow[DET_SEQ].ToString()
                        , ""
                        , ""
                        , ""
                        , ""
                        , 0);
                }
                else
                {
                    // slip_type is compared as text, so only the value "10" takes the return path.
                    if (dtrow["slip_type"].ToString().Equals("10"))
                    {
                        // 매출 - 반품
                        ReturnProduct_Udi(
                            m_db
                            , dtrow
                            , nOcode);
                    }
                    else
                    {
                        // With OptUdiEasy on, every non-return sale row is registered with an
                        // empty supplier value. Otherwise only rows with a non-empty mdeqsuply are
                        // registered, using that value.
                        if (GVar.ConfigDB.OptUdiEasy == true)
                        {
                            InsertProduct_Udi(
                                m_db
                                , dtrow
                                , nOcode
                                , "");
                        }
                        else
                        {
                            if (!dtrow["mdeqsuply"].ToString().Equals(""))
                            {
                                // 매출 - UDI등록시 매입처 공급사 가격이 존재시 해당가격으로 업데이트 
                                InsertProduct_Udi(
                                    m_db
                                    , dtrow
                                    , nOcode
                                    , dtrow["mdeqsuply"].ToString());
                            }
                        }
                    }
                }
            }

            #endregion

            #region ===> 유통.., 제조.. 이력관리

            if (GVar.ConfigDB.AddonExpriation)
            {
                // On a purchase, negative quantity goes through InsertProduct_Expriation, the same
                // call used by sale rows; other rows create an expiry stock record only when they
                // have an expiration date.
                if ((int)m_bizMode == 0) //매입
                {
                    if (nQty < 0)
                    {
                        InsertProduct_Expriation(m_db, dtrow);
                    }
                    else
                    {
                        if (dtrow["expriation_date"].ToString() != string.Empty)
                        {
                            ExpriationStockTable.DBInsertMain(m_db, 1, dtrow);
                        }
                    }
                }
                else
                {
                    // Set products are skipped on sales, and return slips go through
                    // SetExpriationReturn instead of InsertProduct_Expriation.
                    if (!isSetTarget)
                    {
                        if (sltype == SaleType.Return)
                        {
                            SetExpriationReturn(dtrow);
                        }
                        else
                        {
                            InsertProduct_Expriation(m_db, dtrow);
                        }
                    }
                }
            }

            if (GVar.ConfigDB.AddonLotManage)
            {
                // Lot records follow the expiry pattern. Purchases create one only when lot_code
                // is not empty; sales skip set products and send returns to SetLotcodeReturn.
                if ((int)m_bizMode == 0) //매입
                {
                    if (dtrow["lot_code"].ToString() != string.Empty)
                    {
                        MjLotStockTable.DBInsertMain(m_db, 1, dtrow);
                    }
                }
                else
                {
                    if (!isSetTarget)
                    {
                        if (sltype == SaleType.Return)
                        {
                            SetLotcodeReturn(dtrow);
                        }
                        else
                        {
                            InsertProduct_Lotcode(m_db, dtrow);
                        }
                    }
                }
            }

            if (GVar.ConfigDB.AddonBelnenor)
            {
                // Belnenor lot records are created only for purchase rows that have lot_num_real.
                if ((int)m_bizMode == 0 && dtrow["lot_num_real"].ToString() != string.Empty)
                {
                    LotStockTable.DBInsertMain(m_db, 1, dtrow);
                }
            }

            #endregion
        }
    }
}
