/*
 * Maintains per-product tier prices in multi_price, plus some product_m and product_d fields
 * edited from product management. InsertRow and UpdateRow check the remarks length unless told
 * validation is done, then build SQL with the inherited m_db helpers. UpdateRow and DeleteRow
 * snapshot the affected rows through the ProductTable held in m_dbObject, so that differences or
 * deleted rows are written to the product change log. UpdateProductDetTable_TotalOffice copies one
 * office's tier price to every other office, inserting or updating row by row. The static members
 * turn multi_price_name rows into combo-box lists, sized to the highest seq used in multi_price
 * but at least five tiers.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Windows.Controls;

using MjLib.DB;
using static J3Main.Modules.FillComboBoxUtil;

namespace J3Main.DbObject
{
    /// <summary>
    /// table : multi_price
    /// </summary>
    class MultpriceTable : TableBase
    {
        #region 상수
        const int NIDX_MIN = 1;
        const int NIDX_MAX = 1000000;
        /// <summary>
        /// product_m is keyed by code and product_d by pcode. multi_price rows are identified by
        /// the generated nidx, which the constructor hands to the base class as the key field.
        /// </summary>
        const string MAST_TABLE_NAME = "product_m";
        const string MAST_TABLE_PK = "code";
        const string DET_TABLE_NAME = "product_d";
        const string DET_TABLE_PK = "pcode";
        const string CAT_TABLE_NAME = "multi_price";
        const string CAT_TABLE_PK = "nidx";

        /// <summary>
        /// multi_price.price_type (0: 단가, 1: 마진, 2: 마진율)
        /// </summary>
        public enum AmountType { Price = 0, DifferentialAmount = 1, RatePrice = 2 }
        #endregion
        #region 멤버변수
        /// <summary>
        /// One ProductTable instance, built on GVar.Db, carries the before, after and log tables
        /// between the snapshot, compare and log steps of UpdateRow and DeleteRow.
        /// </summary>
        ProductTable m_dbObject = new ProductTable(GVar.Db);
        #endregion
        public MultpriceTable(Database _db)
            : base(_db, CAT_TABLE_NAME, CAT_TABLE_PK, true)
        { }
        #region Table Method
        /// <summary>
        /// row삽입.
        /// </summary>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity)
                if (!this.IsValidInput_MutitPrice(_dtRow))
                    return false;

            string sSql;
            System.Text.StringBuilder oSb = new System.Text.StringBuilder();

            sSql = "INSERT INTO " + CAT_TABLE_NAME
                + " (ocode, biztype, pcode, seq, price, price_type, remarks, data_created, data_creator, data_updater) VALUES (";
            // pcode is read from the row's DET_TABLE_PK column; remarks is the only value appended
            // with the A variant.
            this.m_db.InsertAppendN(oSb, _dtRow["ocode"]);
            this.m_db.InsertAppendN(oSb, _dtRow["biztype"]);
            this.m_db.InsertAppendN(oSb, _dtRow[DET_TABLE_PK]);
            this.m_db.InsertAppendN(oSb, _dtRow["seq"]);
            this.m_db.InsertAppendN(oSb, _dtRow["price"]);
            this.m_db.InsertAppendN(oSb, _dtRow["price_type"]);
            this.m_db.InsertAppendA(oSb, _dtRow["remarks"]);
            this.m_db.InsertAppendN(oSb, "NOW()");
            this.m_db.InsertAppendN(oSb, _dtRow["data_creator"]);
            this.m_db.InsertAppendN(oSb, _dtRow["data_updater"]);
            oSb.Append(")");
            sSql += oSb.ToString();

            // 저장할 테이터가 없는 경우만 false를 반환하며, 자료가 없는 경우는 0을 반환함.
            if (this.m_db.ExecuteNonQuery(sSql) <= 0)
                return false;

            // The generated nidx is written back into the caller's row; UpdateRow's WHERE clause
            // reads this same column.
            int nCode = m_db.GetLastInsertID();
            _dtRow[CAT_TABLE_PK] = nCode;

            // Once a row has been inserted, the MultiPrice empty flag on FnPrice.EmptyChecker is
            // switched to false if it was still set.
            if (FnPrice.EmptyChecker.IsEmpty(FnPrice.EmptyChecker.CheckTables.MultiPrice))
                FnPrice.EmptyChecker.SetIsEmptyValue(FnPrice.EmptyChecker.CheckTables.MultiPrice, false);

            return true;
        }

        /// <summary>
        /// row변경.
        /// </summary>
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity)
                if (!this.IsValidInput_MutitPrice(_dtRow))
                    return false;

            // These casts require int values in pcode, ocode and seq; a DBNull or any other type
            // throws InvalidCastException before any SQL runs.
            int pcode = (int)_dtRow["pcode"];
            int ocode = (int)_dtRow["ocode"];
            int seq = (int)_dtRow["seq"];


            //변경되기 전 데이터
            m_dbObject.GetBeforeTable = ProductTable.GetUpdateQueryResult(CAT_TABLE_NAME, pcode, ocode, seq);

            string sSql;
            System.Text.StringBuilder oSb = new System.Text.StringBuilder();
            sSql = "UPDATE " + CAT_TABLE_NAME + " SET ";

            // Every listed column is rewritten, including ocode, biztype and pcode. The row itself
            // is found by nidx, while the before and after snapshots are fetched by the
            // pcode/ocode/seq triple.
            this.m_db.UpdateAppendA(oSb, _dtRow, "ocode");
            this.m_db.UpdateAppendA(oSb, _dtRow, "biztype");
            this.m_db.UpdateAppendA(oSb, _dtRow, DET_TABLE_PK);
            this.m_db.UpdateAppendN(oSb, _dtRow, "seq");
            this.m_db.UpdateAppendN(oSb, _dtRow, "price");
            this.m_db.UpdateAppendN(oSb, _dtRow, "price_type");
            this.m_db.UpdateAppendN(oSb, _dtRow, "data_updater");
            this.m_db.UpdateAppendA(oSb, _dtRow, "remarks");
            oSb.AppendFormat(" WHERE {0} = {1}", CAT_TABLE_PK, _dtRow[CAT_TABLE_PK]);
            sSql += oSb.ToString();

            // 저장할 테이터가 없는 경우만 false를 반환하며, 자료가 없는 경우는 0을 반환함.
            if (this.m_db.ExecuteNonQuery(sSql) <= 0)
                return false;

            //변경된 후 데이터
            m_dbObject.GetAfterTable = ProductTable.GetUpdateQueryResult(CAT_TABLE_NAME, pcode, ocode, seq);
            //before after 비교
            if (m_dbObject.GetAfterTable != null && m_dbObject.GetAfterTable.Rows.Count > 0)
                m_dbObject.GetProductLogTable = ProductTable.CompareBeforeAfter(m_dbObject.GetBeforeTable, m_dbObject.GetAfterTable, pcode, ocode, false, CAT_TABLE_NAME, 0);
            //before/after 비교 값 로그테이블에 입력
            if (m_dbObject.GetProductLogTable != null && m_dbObject.GetProductLogTable.Rows.Count > 0)
                foreach (DataRow dr in m_dbObject.GetProductLogTable.Rows)
                    ProductTable.WriteUpdatedLog(dr, CAT_TABLE_NAME, ProductTable.window_name, ProductTable.remarks, true);

            // The snapshot tables and ProductTable's static window_name and remarks are reset only
            // on this success path; the early returns above leave them as they were set.
            m_dbObject.GetBeforeTable = null;
            m_dbObject.GetAfterTable = null;
            m_dbObject.GetProductLogTable = null;
            ProductTable.window_name = string.Empty;
            ProductTable.remarks = string.Empty;

            return true;
        }

        /// <summary>
        /// 분점모든사업장 동일가격정책 적용
        /// 자료삽입후 dtrow[nidx]로 코드값 불러오기가 안되므로 변경어려움 우선 Update보고 값 있으면 Update 없으면 insert로 또 쿼리 날림
        /// </summary>
        /// <param name="_dtRow"></param>
        /// <param name="_isCheckedValidity"></param>
        public bool UpdateProductDetTable_TotalOffice(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity)
                if (!this.IsValidInput_MutitPrice(_dtRow))
                    return false;

            #region 분점모든사업장 동일가격정책 적용_사업장.코드 , 다중가격제 타입이 다른경우 처리
            //분점모든사업장 동일가격정책 적용시
            System.Data.DataTable dt;

            string sSql = string.Empty;
            string sSqlExecute = string.Empty;
            string screscode = string.Empty;
            bool bolres = false;
            // Lists every office code; the loop below skips the office in _dtRow.
            sSql = @"select code from offices group by code";
            //현 사업장 가격외 다른 사업장 가격정책을 동일하게 설정하는데 동일상품일경우 -> 현 상품 정책반영 
            //다른사업장 상품가격정책에 현 상품이 없을경우 -> insert진행 /다른사업장 상품가격정책에 현 상품이 있을경우 -> update진행 
            dt = m_db.GetDataTable(sSql);
            // If no offices exist, the method returns false without writing anything.
            if (dt.Rows.Count == 0)
                return false;

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow drtemp = dt.Rows[i];
                // The office codes are compared as strings.
                if (_dtRow["ocode"].ToString() != drtemp["code"].ToString())
                {
                    screscode = string.Empty;
                    // Looks up the existing nidx for the same product and seq in the other office;
                    // biztype is not part of this lookup.
                    sSqlExecute = "SELECT a.nidx";
                    sSqlExecute += " FROM multi_price AS a";
                    sSqlExecute += " WHERE";
                    sSqlExecute += " a.ocode = " + drtemp["code"].ToString();
                    sSqlExecute += " AND a.pcode = " + _dtRow["pcode"].ToString();
                    sSqlExecute += " AND a.seq = " + _dtRow["seq"].ToString();
                    screscode = GVar.Db.ExecuteScalar(sSqlExecute);
                    // 사업장 각각의 multi_price Table 에 Insert 또는 Update
                    if (screscode == "")
                    {//insert
                        // An empty lookup result means that office has no row yet. A new one is
                        // inserted with that office's code as ocode and every other value copied
                        // from _dtRow.
                        System.Text.StringBuilder oSb = new System.Text.StringBuilder();
                        sSqlExecute = "INSERT INTO " + CAT_TABLE_NAME
                            + " (ocode, biztype, pcode, seq, price, price_type, remarks, data_created, data_creator, data_updater) VALUES (";
                        this.m_db.InsertAppendN(oSb, drtemp["code"].ToString()); //분점의 코드가 들어가야함
                        this.m_db.InsertAppendN(oSb, _dtRow["biztype"]);
                        this.m_db.InsertAppendN(oSb, _dtRow["pcode"]);
                        this.m_db.InsertAppendN(oSb, _dtRow["seq"]);
                        this.m_db.InsertAppendN(oSb, _dtRow["price"]);
                        this.m_db.InsertAppendN(oSb, _dtRow["price_type"]);
                        this.m_db.InsertAppendA(oSb, _dtRow["remarks"]);
                        this.m_db.InsertAppendN(oSb, "NOW()");
                        this.m_db.InsertAppendN(oSb, _dtRow["data_creator"]);
                        this.m_db.InsertAppendN(oSb, _dtRow["data_updater"]);
                        oSb.Append(")");
                        sSqlExecute += oSb.ToString();
                        // 저장에 실패하면 중단
                        if (this.m_db.ExecuteNonQuery(sSqlExecute) <= 0)
                        {
                            // A failed write stops the loop and makes the method return false, but
                            // rows already written for earlier offices remain in the table.
                            bolres = false;
                            break;
                        }
                        bolres = true;    // 마지막 값이 true 가 되면 성공여부확인
                    }
                    else
                    {//update
                        // The update path copies biztype, pcode, seq, price, price_type and
                        // data_updater only; ocode and remarks of the other office's row stay as
                        // they were, and the row is targeted by the nidx found above.
                        System.Text.StringBuilder oSb = new System.Text.StringBuilder();
                        sSqlExecute = "UPDATE " + CAT_TABLE_NAME + " SET ";
                        this.m_db.UpdateAppendA(oSb, _dtRow, "biztype");
                        this.m_db.UpdateAppendA(oSb, _dtRow, DET_TABLE_PK);
                        this.m_db.UpdateAppendN(oSb, _dtRow, "seq");
                        this.m_db.UpdateAppendN(oSb, _dtRow, "price");
                        this.m_db.UpdateAppendN(oSb, _dtRow, "price_type");
                        this.m_db.UpdateAppendN(oSb, _dtRow, "data_updater");

                        oSb.AppendFormat(" WHERE {0} = {1}", CAT_TABLE_PK, screscode);
                        sSqlExecute += oSb.ToString();

                        // 저장에 실패하면 중단
                        if (this.m_db.ExecuteNonQuery(sSqlExecute) <= 0)
                        {
                            bolres = false;
                            break;
                        }

                        bolres = true;
                    }
                }
            }
            // Returns true only when at least one other office was written and the last write
            // succeeded. If the only office is the caller's own, the loop writes nothing and false
            // is returned.
            if (bolres)
                return true;
            return false;
            #endregion
        }

        /// <summary>
        /// 제품관리에서사용
        /// row변경.
        /// </summary>
        /// <param name="_dtRow"></param>
        /// <param name="_isCheckedValidity"></param>
        public bool UpdateRow_Product(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // Unlike the other methods, IsValidInput_new always runs here; its failure is ignored
            // only when _isCheckedValidity is true.
            if (!this.IsValidInput_new(_dtRow))
                if (!_isCheckedValidity)
                    return false;

            // product_m is updated before product_d. If the detail update fails, the method
            // returns false, and the master update already executed is not undone here.
            if (!this.UpdateProductMastTable(_dtRow))
                return false;

            if (!this.UpdateProductDetTable(_dtRow))
                return false;

            return true;
        }

        /// <summary>
        /// row변경.
        /// </summary>
        private bool UpdateProductMastTable(DataRow _dtRow)
        {
            string sSql;
            System.Text.StringBuilder oSb = new System.Text.StringBuilder();

            // Rewrites code2, norm, pce_bcode1, packqty and data_updater of the product whose code
            // is in the row's code column.
            sSql = "UPDATE " + MAST_TABLE_NAME + " SET ";

            this.m_db.UpdateAppendA(oSb, _dtRow, "code2");
            this.m_db.UpdateAppendA(oSb, _dtRow, "norm");
            this.m_db.UpdateAppendA(oSb, _dtRow, "pce_bcode1");
            this.m_db.UpdateAppendN(oSb, _dtRow, "packqty");
            this.m_db.UpdateAppendN(oSb, _dtRow, "data_updater");

            oSb.AppendFormat(" WHERE {0} = {1}", MAST_TABLE_PK, _dtRow[MAST_TABLE_PK]);
            sSql += oSb.ToString();

            // 저장할 테이터가 없는 경우만 false를 반환하며, 자료가 없는 경우는 0을 반환함.
            if (this.m_db.ExecuteNonQuery(sSql) <= 0)
                return false;

            return true;
        }

        /// <summary>
        /// row변경.
        /// </summary>
        private bool UpdateProductDetTable(DataRow _dtRow)
        {
            string sSql;
            System.Text.StringBuilder oSb = new System.Text.StringBuilder();

            sSql = "UPDATE " + DET_TABLE_NAME + " SET ";

            this.m_db.UpdateAppendN(oSb, _dtRow, "buyprice");
            this.m_db.UpdateAppendN(oSb, _dtRow, "saleprice");
            this.m_db.UpdateAppendN(oSb, _dtRow, "baseprice");
            this.m_db.UpdateAppendN(oSb, _dtRow, "min_optimum_qty");
            this.m_db.UpdateAppendN(oSb, _dtRow, "max_optimum_qty");
            this.m_db.UpdateAppendN(oSb, _dtRow, "data_updater");

            // product_d is matched on pcode equal to the row's code value and on ocode, so only
            // that office's detail prices change.
            oSb.AppendFormat(" WHERE {0} = {1} and {2} = {3}"
                , DET_TABLE_PK, _dtRow[MAST_TABLE_PK]
                , "ocode", _dtRow["ocode"]);
            sSql += oSb.ToString();

            // 저장할 테이터가 없는 경우만 false를 반환하며, 자료가 없는 경우는 0을 반환함.
            if (this.m_db.ExecuteNonQuery(sSql) <= 0)
                return false;

            return true;
        }
        public bool IsValidInput_new(DataRow _dtRow)
        {
            // code2 may be at most 30 characters and pce_bcode1 at most 50.
            if (!this.IsValidCaseMaxLength(Properties.Resources.Str00085, "code2", _dtRow, 30))
                return false;

            if (!this.IsValidCaseMaxLength(Properties.Resources.Str02921, "pce_bcode1", _dtRow, 50))
                return false;

            return true;
        }
        public bool IsValidInput_MutitPrice(DataRow _dtRow)
        {
            // remarks may be at most 100 characters; this is the only rule applied to multi_price
            // rows.
            if (!this.IsValidCaseMaxLength(Properties.Resources.Str00126, "remarks", _dtRow, 100))
                return false;

            return true;
        }
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            // _code is the nidx and must parse as an int, because int.Parse is applied to it
            // before the delete.
            if (!_isCheckedValidity)
                if (!this.IsValidDelete(_code))
                    return false;

            //삭제될 데이터 불러오기
            m_dbObject.GetBeforeTable = ProductTable.GetDeleteQueryResult(CAT_TABLE_NAME, int.Parse(_code), 0, 0);

            // 저장할 테이터가 없는 경우만 0을 반환하며, 자료가 없는 경우는 1 갯수 이상을 반환함.
            if (this.m_db.ExecuteDeleteN(CAT_TABLE_NAME, CAT_TABLE_PK, _code) <= 0)
            {
                // On failure a message box is shown and nothing is logged; the before-snapshot
                // stays in m_dbObject.
                System.Windows.MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                return false;
            }

            //변경전 로그 입력
            if (m_dbObject.GetBeforeTable != null && m_dbObject.GetBeforeTable.Rows.Count > 0)
                m_dbObject.WriteDeletedLog(m_dbObject.GetBeforeTable, CAT_TABLE_NAME);
            return true;
        }
        #endregion
        #region static
        // 콤보박스용으로 사용
        public static void GetFillComboBoxMultiPrice(ComboBox _cmb, BizMode _bizmode, int _Selectindex = 0)
        {
            // Items are int/string KeyValuePairs, so the combo shows Value and the tier seq is
            // available as Key.
            _cmb.ItemsSource = DbObject.MultpriceTable.GetComboBoxMultiPriceList(_bizmode);
            _cmb.DisplayMemberPath = "Value";
            // Both branches assign _Selectindex; the default 0 selects the base-price entry.
            if (_Selectindex == 0)
            {
                _cmb.SelectedIndex = 0;
            }
            else
            {
                _cmb.SelectedIndex = _Selectindex;
            }
        }
        public static System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<int, string>> GetComboBoxMultiPriceList(BizMode _bizmode)
        {
            // BOTH is looked up as SALE.
            if (_bizmode == BizMode.BOTH)
                _bizmode = BizMode.SALE;

            // Hidden names are excluded, and empty names are replaced in SQL by seq plus a fixed
            // suffix.
            string sSql = "select seq, CASE pricename WHEN '' THEN CONCAT(CAST(seq AS CHAR),'번 단가') ELSE pricename END AS pricename from multi_price_name "
              + "  where  "
              + "biztype = " + ((int)_bizmode).ToString()
              + " AND hidden = 0 "
              + "order by seq asc ";

            DataTable dt = GVar.Db.GetDataTable(sSql);

            int pMaxNumber = 0;

            string sSql2 = " select ifnull(max(seq),0) as max_num from multi_price "
               + "   where   "
               + "biztype = " + ((int)_bizmode).ToString();

            // The list covers seq 1 up to the highest seq stored in multi_price for this biztype,
            // but never fewer than 5. For example, a maximum of 3 gives entries 0 to 5 and a
            // maximum of 8 gives 0 to 8. A named tier above that bound is not listed.
            pMaxNumber = int.Parse(GVar.Db.GetDataTable(sSql2).Rows[0]["max_num"].ToString());

            if (pMaxNumber < 5)
            {
                pMaxNumber = 5;
            }

            // 자료가 있는경우 (설정한 자료가 있는경우)
            if (dt.Rows.Count > 0)
            {
                System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<int, string>> list = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<int, string>>();
                // Entry 0 is always the base price.
                list.Add(new System.Collections.Generic.KeyValuePair<int, string>(0, Properties.Resources.Str00388));
                for (int i = 1; i <= pMaxNumber; i++)
                {
                    DataRow row = null;
                    // Each tier gets the name saved for its seq (hidden names are not read).
                    DataRow[] named = dt.Select("seq = " + i);
                    if (named.Length > 0)
                    {
                        row = named[0];
                    }
                    else
                    {
                        row = null;
                    }

                    if (row != null)
                    {
                        list.Add(new System.Collections.Generic.KeyValuePair<int, string>(i, row["pricename"].ToString()));
                    }
                    else
                    {
                        // A seq with no visible name row gets the number plus Str03900.
                        list.Add(new System.Collections.Generic.KeyValuePair<int, string>(i, i.ToString() + Properties.Resources.Str03900));
                    }
                }

                return list;
            }
            else // 자료가 없는 경우 (설정한 값이 없을 경우에 default 로 기본콤보박스를 보여줌.)
            {
                // With no visible name rows at all, every tier from 1 to the bound uses the
                // generated name.
                System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<int, string>> list = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<int, string>>();
                list.Add(new System.Collections.Generic.KeyValuePair<int, string>(0, Properties.Resources.Str00388));
                for (int i = 1; i <= pMaxNumber; i++)
                {
                    list.Add(new System.Collections.Generic.KeyValuePair<int, string>(i, i.ToString() + Properties.Resources.Str03900));
                }

                return list;
            }
        }

        public static string GetMultiPriceName(BizMode _bizmode, int _iSeq)
        {
            string sname = "";

            if (_bizmode == BizMode.BOTH)
                _bizmode = BizMode.SALE;

            // This lookup does not filter on hidden, so a hidden tier's stored name is still
            // returned.
            string sSql = "select seq, CASE pricename WHEN '' THEN CONCAT(CAST(seq AS CHAR),'번 단가') ELSE pricename END AS pricename from multi_price_name "
              + "  where  "
              + "biztype = " + ((int)_bizmode).ToString()
              + " and seq = " + _iSeq.ToString()
              + " order by seq asc ";

            System.Data.DataTable dt;
            dt = GVar.Db.GetDataTable(sSql);

            // 자료가 있는경우 (설정한 자료가 있는경우)
            if (dt.Rows.Count > 0)
            {
                sname = dt.Rows[0]["pricename"].ToString();
                return sname;
            }
            else// 자료가 없는 경우 (설정한 값이 없을 경우에 default 로 기본콤보박스를 보여줌.)
            {
                // Only seq 0 maps to the base-price name. Any other unmatched seq, including a
                // negative one, becomes the number plus Str03900;
                // MultiPriceNameTable.GetMultiPriceName instead returns the base name for every
                // seq of 0 or below.
                if (_iSeq == 0)
                {
                    sname = Properties.Resources.Str00388;
                }
                else
                {
                    sname = _iSeq.ToString() + Properties.Resources.Str03900;
                }

                return sname;
            }
        }

        /// <summary>
        /// Same sizing and naming by seq as GetComboBoxMultiPriceList, but hidden tiers are
        /// included and entry 0 is a "select" placeholder instead of the base price.
        /// </summary>
        public static System.Data.DataTable GetComboBoxMultiPriceList_Allalor(BizMode _bizmode)
        {
            if (_bizmode == BizMode.BOTH)
                _bizmode = BizMode.SALE;

            // No hidden filter here, so hidden tier names also take part in the list.
            string sSql = "select seq, CASE pricename WHEN '' THEN CONCAT(CAST(seq AS CHAR),'번 단가') ELSE pricename END AS pricename from multi_price_name "
              + "  where  "
              + "biztype = " + ((int)_bizmode).ToString()
              + " order by seq asc ";

            System.Data.DataTable dt;
            dt = GVar.Db.GetDataTable(sSql);

            int pMaxNumber = 0;

            string sSql2 = " select ifnull(max(seq),0) as max_num from multi_price "
               + "   where   "
               + "biztype = " + ((int)_bizmode).ToString();

            // Same bound as in GetComboBoxMultiPriceList: the highest stored seq for this biztype,
            // at least 5.
            pMaxNumber = int.Parse(GVar.Db.GetDataTable(sSql2).Rows[0]["max_num"].ToString());

            if (pMaxNumber < 5)
            {
                pMaxNumber = 5;
            }

            // Rows are added locally to the table this query returns, whose columns are code and
            // name.
            string ssSql = "SELECT a.nidx AS code, '' AS name FROM multi_price AS a WHERE a.nidx = -1";

            System.Data.DataTable dtMulti;
            dtMulti = GVar.Db.GetDataTable(ssSql);

            if (dt.Rows.Count > 0)
            {
                // Entry 0 is a placeholder row with code 0.
                System.Data.DataRow _addRow = dtMulti.NewRow();
                _addRow["code"] = 0;
                _addRow["name"] = "선택";
                dtMulti.Rows.Add(_addRow);

                for (int i = 1; i <= pMaxNumber; i++)
                {
                    DataRow row = null;
                    DataRow[] named = dt.Select("seq = " + i);
                    if (named.Length > 0)
                    {
                        row = named[0];
                    }
                    else
                    {
                        row = null;
                    }

                    if (row != null)
                    {
                        System.Data.DataRow _addRow2 = dtMulti.NewRow();
                        _addRow2["code"] = i;
                        _addRow2["name"] = row["pricename"].ToString();
                        dtMulti.Rows.Add(_addRow2);
                    }
                    else
                    {
                        System.Data.DataRow _addRow2 = dtMulti.NewRow();
                        _addRow2["code"] = i;
                        _addRow2["name"] = i.ToString() + Properties.Resources.Str03900;
                        dtMulti.Rows.Add(_addRow2);
                    }
                }

                return dtMulti;
            }
            else
            {
                // Without any name rows, entries 1 to the bound all get generated names after the
                // placeholder.
                System.Data.DataRow _addRow = dtMulti.NewRow();
                _addRow["code"] = 0;
                _addRow["name"] = "선택";
                dtMulti.Rows.Add(_addRow);

                for (int i = 1; i <= pMaxNumber; i++)
                {
                    System.Data.DataRow _addRow2 = dtMulti.NewRow();
                    _addRow2["code"] = i;
                    _addRow2["name"] = i.ToString() + Properties.Resources.Str03900;
                    dtMulti.Rows.Add(_addRow2);
                }

                return dtMulti;
            }
        }
        #endregion
    }
}
