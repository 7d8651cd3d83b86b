/*
 * Keeps product prices and pack sizes consistent across product_m, product_d and the product's
 * existing buy and sale slips. Small helpers read the cached set flag, combo-box data for sale
 * status, shop type labels and the making cost. When a product's price changes for an office,
 * BoxAutoCal and SetAutoCal push derived prices to the linked bundle, box and set-parent products.
 * Both record before/after history through GetUpdateQueryResult, CompareBeforeAfter and
 * WriteUpdatedLog, using the class-level remarks and window_name fields. ProdPackQtyChange saves a
 * new pack size, then runs the product's buy and sale detail lines through Cal_CurQty,
 * ProdPackQtyChange_Detail, CellValueChanged_QtyOrPrice and UpdateRow_PackQtyChange, so each line
 * is rescaled, repriced and saved through SaleDetTable. The set helpers list set links for child
 * codes and switch the parents' hidden flag.
 */
using System;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.Data;
using MjLib.DB;
using MjWpfControls;
using System.Windows.Controls;
using J3Main.Modules;
using MjWpfForms;
using System.Windows;
using DevExpress.Xpf.Docking;

namespace J3Main.DbObject
{
    internal partial class ProductTable : TableBase
    {
        // 테이블 : product_m

        /// <summary>
        /// 세트유무를 반환합니다.
        /// </summary>
        /// <param name="_pcode"></param>
        /// <returns></returns>
        public static int GetSetYn(int _pcode, Database _db = null)
        {
            sbyte cachedsetyn;

            // ProductsSetYnVals caches values by product code for every caller. A hit returns
            // without touching the database, so a set_yn changed later in the database keeps
            // coming back as the cached value here.
            if (ProductsSetYnVals.TryGetValue(_pcode, out cachedsetyn))
            {
                //캐쉬값에 존재하면 리턴
                return cachedsetyn;
            }

            //캐쉬에 없으면 다시 조회하여 캐쉬값을 업데이트 후 리턴
            if (_db == null) _db = GVar.Db;

            // When no database is passed, the global GVar.Db connection is used for the lookup.
            string sSql = string.Format("SELECT set_yn FROM product_m WHERE code = {0}", _pcode);

            object objRes = _db.ExecuteScalarObject(sSql);

            // A product with no row returns 0 and is not cached, so the next call for that code
            // queries again.
            if (objRes == null) return 0;

            // Convert.ToSByte takes numeric or Boolean column values; a number outside -128..127
            // raises OverflowException.
            cachedsetyn = Convert.ToSByte(objRes);

            ProductsSetYnVals.Add(_pcode, cachedsetyn);

            return cachedsetyn;
        }

        /// <summary>
        /// Returns combo-box fill settings, not data: the SQL that FillComboBoxUtil will run, plus
        /// the value and display column names.
        /// </summary>
        public static FillComboBoxUtil.FillComboBoxData GetFillSaleStatus(int _iType)
        {
            FillComboBoxUtil.FillComboBoxData result = new FillComboBoxUtil.FillComboBoxData();

            // The label joins code and name, so code 3 with name "A" shows as "[3] A"; real_name
            // keeps the bare name for other uses.
            string sql = "SELECT a.code, name AS real_name, CONCAT('[', code, '] ', name) AS name";
            sql += " FROM slinker_code AS a ";
            sql += " WHERE ";
            // The category number is written straight into the WHERE clause, so only slinker_code
            // rows of that cate_code are listed, ordered by code.
            sql += " a.cate_code = " + _iType.ToString();
            sql += " ORDER BY a.code "; 

            result.FullSql = sql;
            result.ValueField = "code"; 
            result.DisplayField = "name";

            return result;
        }


        /// <summary>
        /// Returns the label for shop product types 1 to 4. The label is a built-in default,
        /// replaced by the shared (user_code 0) shop_config_shop setting typeN_rep_txt when one is
        /// stored.
        /// </summary>
        public static string GetShopTypeRepName(int _iType)
        {
            DataTable dt = null;
            string sql = string.Empty;
            string result = string.Empty;

            sql = "SELECT a.config_val";
            sql += " FROM user_config AS a";
            sql += " WHERE";
            sql += " a.user_code = 0";
            sql += " AND a.menu_name = 'shop_config_shop'";

            // Any other type adds no config_key condition and keeps an empty default, so it gets
            // text only if the shop_config_shop menu holds exactly one row.
            if (_iType == 1)
            {
                result = "히트";
                sql += " AND a.config_key = 'type1_rep_txt'";
            }
            else if (_iType == 2)
            {
                result = "베스트";
                sql += " AND a.config_key = 'type2_rep_txt'";
            }
            else if (_iType == 3)
            {
                result = "신상품";
                sql += " AND a.config_key = 'type3_rep_txt'";
            }
            else if (_iType == 4)
            {
                result = "인기";
                sql += " AND a.config_key = 'type4_rep_txt'";
            }

            dt = GVar.Db.GetDataTable(sql, true, false);

            // The stored text wins only when exactly one row comes back and it is not blank;
            // otherwise the default chosen above is returned.
            if (dt != null && dt.Rows.Count == 1 && dt.Rows[0]["config_val"].ToString() != "")
            {
                result = dt.Rows[0]["config_val"].ToString();
            }

            return result;

        }
        //박스단가 자동계산
        public static void BoxAutoCal(Database _db, int _Pcode, int _iOcode)
        {
            //기능 활성여부 확인
            if (GVar.ConfigDB.AddonBoxManage2 == false)
            {
                return;
            }

            // The setting is stored as text and read with bool.Parse. A missing key falls back to
            // "False", while text other than True or False (any case) throws FormatException.
            if (bool.Parse(GVar.ConfigDB.GetValue("신박스단가자동계산여부", "False")) == false)
            {
                return;
            }

            // For the base product at office _iOcode, recomputes the prices of the bundle
            // (boru_code) and box (box_code) products it links to. Each price is the base price
            // times boru_qty or box_qty, and only the columns the linked product marks as
            // automatic are changed.
            string sql = string.Empty;
            string sql2;
            double dBuyPrice = 0;
            double dSalePrice = 0;
            DataTable dt = null;
            DataTable dt2 = null;
            DataTable dt3 = null;
            DataTable BeforeUpdateResult = null;
            DataTable AfterUpdateResult = null;
            DataTable ResultDetailData = null;

            //단가가 변경된 상품의 묶음/박스상품을 구함
            sql = "SELECT";
            // One row per product and office: the link codes and multipliers from product_m, with
            // the current prices from product_d for that office.
            sql += " a.code, a.boru_code, a.box_code, b.buyprice, b.saleprice, a.boru_qty, a.box_qty";
            sql += " FROM product_m AS a";
            sql += " INNER JOIN product_d AS b ON a.code = b.pcode";
            sql += " WHERE";
            sql += " a.code = " + _Pcode.ToString();
            sql += " AND b.ocode = " + _iOcode.ToString();

            dt = _db.GetDataTable(sql, true, false);

            if (dt == null)
            {
                return;
            }

            // Work runs only when exactly one row matches. No product_d row for this office, or a
            // null table, ends without changes.
            if (dt.Rows.Count == 1)
            {
                DataRow row = dt.Rows[0];

                //묶음상품
                if (row["boru_code"].ToString() != "")
                {
                    // Example: buyprice 1200 and boru_qty 10 give a bundle buyprice of 12000, and
                    // the sale price scales the same way. An empty or non-numeric price or
                    // quantity makes double.Parse throw.
                    dBuyPrice = double.Parse(row["buyprice"].ToString()) * double.Parse(row["boru_qty"].ToString());
                    dSalePrice = double.Parse(row["saleprice"].ToString()) * double.Parse(row["boru_qty"].ToString());

                    sql = "SELECT";
                    // The auto flags come from the linked bundle product's own product_m row, not
                    // from the base product.
                    sql += " a.boru_buyauto, a.boru_saleauto";
                    sql += " FROM product_m AS a";
                    sql += " WHERE";
                    sql += " a.code = " + row["boru_code"].ToString();

                    dt2 = _db.GetDataTable(sql, true, false);

                    if (dt2 != null && dt2.Rows.Count > 0)
                    {
                        //이력저장 위한 변경전 데이터 가져옴
                        BeforeUpdateResult = GetUpdateQueryResult(DET_TABLE_NAME, int.Parse(row["boru_code"].ToString()), _iOcode, 0);

                        // The snapshot is taken before the UPDATE so that CompareBeforeAfter can
                        // find which product_d columns changed for the history log.
                        sql2 = "";
                        // data_updater is always set, but the statement runs only when at least
                        // one price column was appended in sql2.
                        sql = "UPDATE product_d SET data_updater = " + GVar.LoginUser.UserCode.ToString();

                        // Only a flag whose text is exactly "True", as a Boolean column value
                        // prints, enables the buy price column; the sale flag below works the same
                        // way.
                        if (dt2.Rows[0]["boru_buyauto"].ToString() == "True")
                        {
                            sql2 += ", buyprice = " + dBuyPrice.ToString();
                        }

                        if (dt2.Rows[0]["boru_saleauto"].ToString() == "True")
                        {
                            sql2 += ", saleprice = " + dSalePrice.ToString();
                        }

                        if (sql2 != "")
                        {
                            sql += sql2;
                            sql += " WHERE";
                            sql += " pcode = " + row["boru_code"].ToString();
                            sql += " AND ocode = " + _iOcode.ToString();

                            // Runs through ExecuteNonQuerySilent; the after snapshot below is read
                            // whatever the affected row count.
                            _db.ExecuteNonQuerySilent(sql);
                            AfterUpdateResult = GetUpdateQueryResult(DET_TABLE_NAME, int.Parse(row["boru_code"].ToString()), _iOcode, 0);

                            if (BeforeUpdateResult != null && BeforeUpdateResult.Rows.Count > 0 && AfterUpdateResult != null && AfterUpdateResult.Rows.Count > 0)
                            {
                                // The bundle's code is used as the key, with office 0 and fixed
                                // remaining arguments; each returned row is passed to
                                // WriteUpdatedLog.
                                ResultDetailData = CompareBeforeAfter(BeforeUpdateResult, AfterUpdateResult, int.Parse(row["boru_code"].ToString()), 0, false, "", 0);
                            }

                            if (ResultDetailData != null && ResultDetailData.Rows.Count > 0)
                            {
                                // remarks is a class-level field, so setting it here also sets the
                                // text seen by later log writes in this class until something else
                                // assigns it.
                                remarks = "볼/박스 상품단가 자동갱신";
                                for (int i = 0; i < ResultDetailData.Rows.Count; i++)
                                {
                                    WriteUpdatedLog(ResultDetailData.Rows[i], DET_TABLE_NAME , window_name , remarks, true); //상품내역 로그저장
                                }
                            }
                        }
                    }
                }

                //박스상품
                if (row["box_code"].ToString() != "")
                {
                    // Same rule for the box product: saleprice 800 and box_qty 24 give a box
                    // saleprice of 19200.
                    dBuyPrice = double.Parse(row["buyprice"].ToString()) * double.Parse(row["box_qty"].ToString());
                    dSalePrice = double.Parse(row["saleprice"].ToString()) * double.Parse(row["box_qty"].ToString());

                    sql = "SELECT";
                    sql += " a.box_buyauto, a.box_saleauto";
                    sql += " FROM product_m AS a";
                    sql += " WHERE";
                    sql += " a.code = " + row["box_code"].ToString();

                    // Reads the box product's box_* flags on their own. When a product has both
                    // links, the bundle section and this section both run, each with its own
                    // UPDATE.
                    dt3 = _db.GetDataTable(sql, true, false);

                    if (dt3 != null && dt3.Rows.Count > 0)
                    {
                        //이력저장 위한 변경전 데이터 가져옴
                        BeforeUpdateResult = GetUpdateQueryResult(DET_TABLE_NAME, int.Parse(row["box_code"].ToString()), _iOcode, 0);

                        sql2 = "";
                        sql = "UPDATE product_d SET data_updater = " + GVar.LoginUser.UserCode.ToString();

                        if (dt3.Rows[0]["box_buyauto"].ToString() == "True")
                        {
                            sql2 += ", buyprice = " + dBuyPrice.ToString();
                        }

                        if (dt3.Rows[0]["box_saleauto"].ToString() == "True")
                        {
                            sql2 += ", saleprice = " + dSalePrice.ToString();
                        }

                        if (sql2 != "")
                        {
                            sql += sql2;
                            sql += " WHERE";
                            sql += " pcode = " + row["box_code"].ToString();
                            sql += " AND ocode = " + _iOcode.ToString();

                            // The box product's row for the same office is updated, with the box
                            // codes and quantities read in the first query.
                            _db.ExecuteNonQuerySilent(sql);

                            AfterUpdateResult = GetUpdateQueryResult(DET_TABLE_NAME, int.Parse(row["box_code"].ToString()), _iOcode, 0);

                            if (BeforeUpdateResult != null && BeforeUpdateResult.Rows.Count > 0 && AfterUpdateResult != null && AfterUpdateResult.Rows.Count > 0)
                            {
                                ResultDetailData = CompareBeforeAfter(BeforeUpdateResult, AfterUpdateResult, int.Parse(row["box_code"].ToString()), 0, false, "", 0);
                            }

                            if (ResultDetailData != null && ResultDetailData.Rows.Count > 0)
                            {
                                remarks = "볼/박스 상품단가 자동갱신";
                                for (int i = 0; i < ResultDetailData.Rows.Count; i++)
                                {
                                    WriteUpdatedLog(ResultDetailData.Rows[i], DET_TABLE_NAME, window_name, remarks, true); //상품내역 로그저장
                                }
                            }

                        }
                    }
                }

            }

            BeforeUpdateResult = null;
            AfterUpdateResult = null;
            ResultDetailData = null;
        }

        /// <summary>
        /// 상품의 평균제조원가 가져오기
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_code"></param>
        /// <param name="_ocode"></param>
        /// <returns></returns>
        public static double GetMakePrice(Database _db, int _code, int _ocode)
        {
            // Reads makeprice for one product at one office.
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            sb.AppendFormat("SELECT {0} FROM product_d", "makeprice");
            sb.AppendFormat(" WHERE pcode = {0}", _code);
            sb.AppendFormat(" AND ocode = {0}", _ocode);

            object objRes = _db.ExecuteScalarObject(sb.ToString());

            // No row gives 0 instead of an error.
            if (objRes == null) return 0;

            // The unboxing cast needs the value to be a boxed double; any other boxed type throws
            // InvalidCastException.
            return (double)objRes;
        }

        /// <summary>
        /// 상품 내품수량 변경시 자료 변경
        /// </summary>
        /// <param name="_db">Database</param>
        /// <param name="_sPcode">상품코드</param>
        /// <param name="_dPrePackQty">변경전 내품수량</param>
        /// <param name="_dCurPackQty">내품수량</param>
        /// <param name="_bSucc">성공여부</param>
        /// <param name="_sPackSqn">자료복원 시퀀스</param>
        public static string ProdPackQtyChange(Database _db, string _sPcode, double _dPrePackQty, double _dCurPackQty, out bool _bSucc, string _sPackSqn = "")
        {
            // _bSucc becomes true only after the master update succeeds and both the buy and sale
            // passes finish. Every early return leaves it false and returns an error message,
            // which callers can show as is.
            _bSucc = false;
            string sSql = string.Empty;
            string result = string.Empty;
            double _dPackSqn = 0;

            DataTable dt = null;
            double _dPrdQty = 0;
            double _dCurQty = 0;
            double _nUpCnt = 0;

            DataTable dt2 = null;
            double _dPrdQty2 = 0;
            double _dCurQty2 = 0;
            double _nUpCnt2 = 0;

            int _nTBCnt = 0;
            int _nTSCnt = 0;

            int iPcodeCheck;
            int iPackSqnCheck;

            // Both codes are written into SQL text, so they must parse as integers. An empty
            // _sPackSqn means a normal change; a number limits the passes to lines tagged with
            // that sequence in the logs.
            if (!int.TryParse(_sPcode, out iPcodeCheck) || (_sPackSqn != "" && !int.TryParse(_sPackSqn, out iPackSqnCheck)))
            {
                result = "상품 내품수량 변경시 오류가 발생하였습니다.\n\n내품수량이 변경되지 않았기 때문에 전표는 수정되지 않습니다.";
                return result;
            }

            sSql = "UPDATE product_m AS a SET";
            // The new pack size is saved first, and the detail lines are then saved one by one.
            // The summary counts show how many lines were actually rewritten.
            sSql += " a.packqty = " + _dCurPackQty.ToString();
            sSql += " , a.data_updater = " + GVar.LoginUser.UserCode.ToString();
            sSql += " WHERE";
            sSql += " a.code = " + _sPcode;

            // Zero affected rows, for example an unknown code, returns the error message before
            // any slip is touched.
            if (_db.ExecuteNonQuery(sSql) > 0)
            {
                string _dtNow;

                // One timestamp string is shared by every line rewritten in this run and travels
                // with each saved row.
                _dtNow = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

                //packsqn 구하기
                sSql = "SELECT IFNULL(MAX(packsqn),0) +1 AS maxsqn";
                // The new packsqn is one more than the highest packsqn for this product across
                // buy_log and sale_log, so buy and sale lines of one run share it. With no log
                // rows it is 1.
                sSql += " FROM(";
                sSql += " SELECT packsqn FROM buy_log WHERE pcode = " + _sPcode;
                sSql += " UNION ALL";
                sSql += " SELECT packsqn FROM sale_log WHERE pcode = " + _sPcode;
                sSql += " ) AS a";

                // ExecuteScalar returns text; a non-numeric result makes double.Parse throw.
                _dPackSqn = double.Parse(_db.ExecuteScalar(sSql, false));

                // With non-negative stored sequences the query yields at least 1, so this return
                // is reached only on an unexpected zero.
                if (_dPackSqn == 0)
                {
                    result = "자료복원 시퀀스를 구하지 못하였습니다.";
                    return result;
                }
               
                // Buy lines come back newest first; with _sPackSqn set, only lines joined to a
                // buy_log row of that sequence are included.
                sSql = GetPackQtyChangeSql(_db, _sPcode, BizMode.BUY, _sPackSqn);
                dt = _db.GetDataTable(sSql, true, false);

                if (dt != null && dt.Rows.Count > 0)
                {
                    MjWpfForms.ProgressDialog ProgressDialog = new MjWpfForms.ProgressDialog();
                    // The dialog is sized to the row count and advanced once per row, whether or
                    // not that row saved.
                    ProgressDialog.Show(Application.Current.MainWindow, "매입자료 일괄 변경중...", dt.Rows.Count);

                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        DataRow row_m = dt.Rows[i];

                        // qty must be stored as a double; the unboxing cast throws for any other
                        // type.
                        _dPrdQty = (double)row_m["qty"];
                        // Example: old pack 10, new pack 12 and a line qty of 25 give 30, so the
                        // line keeps the same 2.5 packs.
                        _dCurQty = Cal_CurQty(_dPrePackQty, _dCurPackQty, _dPrdQty);

                        // The fetched row is changed in place and then saved; only a true result
                        // counts toward the updated total.
                        if (ProdPackQtyChange_Detail(_db, BizMode.BUY, row_m, _dPrdQty, _dCurQty, _dCurPackQty, _dPrePackQty, _dPackSqn, _dtNow) == true)
                        {
                            _nUpCnt++;
                        }

                        ProgressDialog.Increase();
                    }

                    ProgressDialog.Close();
                }

                // Sale lines go through the same steps, after all buy lines are done, using the
                // same packsqn and timestamp.
                sSql = GetPackQtyChangeSql(_db, _sPcode, BizMode.SALE, _sPackSqn);
                dt2 = _db.GetDataTable(sSql, true, false);

                if (dt2 != null && dt2.Rows.Count > 0)
                {
                    MjWpfForms.ProgressDialog ProgressDialog = new MjWpfForms.ProgressDialog();
                    ProgressDialog.Show(Application.Current.MainWindow, "매출자료 일괄 변경중...", dt2.Rows.Count);

                    for (int i = 0; i < dt2.Rows.Count; i++)
                    {
                        DataRow row_m = dt2.Rows[i];

                        _dPrdQty2 = (double)row_m["qty"];
                        _dCurQty2 = Cal_CurQty(_dPrePackQty, _dCurPackQty, _dPrdQty2);

                        if(ProdPackQtyChange_Detail(_db, BizMode.SALE, row_m, _dPrdQty2, _dCurQty2, _dCurPackQty, _dPrePackQty, _dPackSqn, _dtNow) == true)
                        {
                            _nUpCnt2++;
                        }

                        ProgressDialog.Increase();
                    }

                    ProgressDialog.Close();
                }

                // A null table counts as zero lines found for that side.
                if (dt != null) _nTBCnt = dt.Rows.Count;
                if (dt2 != null) _nTSCnt = dt2.Rows.Count;

                // Reports lines found and lines saved for each side, for example 5 of 5 buy lines
                // and 3 of 4 sale lines.
                result = "매입자료 총:" + _nTBCnt.ToString() + "건 중" + _nUpCnt.ToString() + "건 변경\n매출자료 총:" + _nTSCnt.ToString() + "건 중" + _nUpCnt2.ToString() + "건 변경";
                _bSucc = true;
            }
           
            else
            {
                result = "상품 내품수량 변경시 오류가 발생하였습니다.\n\n내품수량이 변경되지 않았기 때문에 전표는 수정되지 않습니다.";
                return result;
            }

            return result;
        }


        /// <summary>
        /// Builds the SELECT for a product's detail lines, for buy or for sale. Master, product,
        /// employee, storehouse, constrt, maker and customer columns are joined in, so each row
        /// carries what the later steps read (packqty, bowlpackqty, dealdate, vattype, buy_dcrate,
        /// ccode).
        /// </summary>
        private static string GetPackQtyChangeSql(Database _db, string _sPcode, BizMode _bizMode, string _sPackSqn = "")
        {
            string sTableName = string.Empty;
            string sDetTableName = string.Empty;
            string logTableName = string.Empty;
            StringBuilder sb = new StringBuilder();

            if (_bizMode == BizMode.BUY)
            {
                sTableName = "buy_m";
                sDetTableName = "buy_d";
                logTableName = "buy_log";
            }
            else
            {
                sTableName = "sale_m";
                sDetTableName = "sale_d";
                logTableName = "sale_log";
            }

            sb.Clear();
            sb.Append("select a.*");
            sb.Append(", p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.box_bcode1, p.packqty, p.bowlpackqty, p.unit, p.tax_yn, k.name AS maker_name, p.stock_mng_yn");
            sb.Append(", p.remarks AS prod_remarks, p.prod_wt");
            sb.Append(", p.user_define1, p.user_define2, p.user_define3, p.user_define4, p.user_define5, p.user_define6, p.user_define7, p.user_define8, p.user_define9, p.user_define10");
            sb.Append(", e.name AS charge_name");
            sb.Append(", s.name AS sname");
            sb.Append(", g.const_name");

            // These columns are added only when the add-on or license is on; autobuy_yn and
            // serialno are constant placeholders, not stored values.
            if (GVar.ConfigDB.AddonSoltelio)
            {
                sb.Append(", 0 AS autobuy_yn, p.color_name");
            }

            if (GVar.License.IsAcntDbLicensed)
            {
                sb.Append(", ac.name AS acntname");
            }

            if (GVar.ConfigDB.AddonSerialManager)
            {
                sb.Append(", '' AS serialno");
            }

            sb.Append(", m.dealdate, c.code1 as ccode1, c.comp_alias, c.comp_name, c.vattype, c.buy_dcrate, m.ccode");

            sb.AppendFormat(" from {0} m", sTableName);
            sb.AppendFormat(" inner join {0} a on m.midx=a.midx", sDetTableName);
            // Every join is an inner join, so a line with no match in any joined table is left out
            // of the pass and of its total count.
            sb.Append(" inner join product_m p on a.pcode=p.code");
            sb.Append(" inner join employees e on a.charge_code=e.code");
            sb.Append(" inner join storehouses s on a.scode=s.code");
            sb.Append(" inner join constrt g on a.gcode=g.code");
            sb.Append(" inner join product_maker k on p.maker_code=k.code");

            sb.Append(" inner join customers c on c.code = m.ccode");
            
            if (_sPackSqn != "")
            {
                // With a sequence given, this join keeps only lines recorded under that packsqn in
                // the matching log table. The number goes in as text and was already checked as an
                // integer by the caller.
                sb.AppendFormat(" inner join {0} AS lg ON a.midx = lg.midx AND a.seq = lg.seq AND lg.packsqn = {1}", logTableName, _sPackSqn);
            }

            sb.AppendFormat(" where a.pcode = {0}", _sPcode);

            // Newest slips come first, and within a slip the last line comes first.
            return sb.ToString() + " ORDER BY a.midx DESC, a.seq DESC";
        }

        /// <summary>
        /// Converts a line quantity measured against the old pack size to the new one. Because
        /// dNQty + (dCurQty − dNQty·pre)/pre equals dCurQty/pre, the result is dCurQty × cur ÷ pre
        /// apart from rounding. Example with pre 10, cur 12, qty 25: dNQty 5, dMQty −25, dR −2.5,
        /// dLQty 2.5, result 30.
        /// </summary>
        private static double Cal_CurQty(double dPrePackQty, double dCurPackQty, double dCurQty)
        {
            double result = 0;
            double dNQty = 0;
            double dMQty = 0;
            double dLQty = 0;
            double dR = 0;

            if (dPrePackQty != 0)
            {
                dNQty = dCurQty % dPrePackQty;
                dMQty = dCurQty - (dNQty * dPrePackQty);

                // With qty 0, both dNQty and dMQty are 0, so dLQty is 0 and the result is 0.
                if (dMQty == 0)
                {
                    dR = 0;
                }
                else
                {
                    // Rounding to OptQtyDecNum places happens before the final multiply, so the
                    // result can drift from the exact ratio. With 2 decimals, pre 3, cur 6, qty 10
                    // gives dR 2.33, dLQty 3.33 and 19.98 instead of 20.
                    dR = Math.Round((dMQty / dPrePackQty), GVar.ConfigDB.OptQtyDecNum);
                }
            }
            else
            {
                // With no old pack size, the quantity is treated as a pack count: pre 0, cur 12,
                // qty 3 gives 36.
                dNQty = 0;
                dMQty = dCurQty;
                dR = dMQty;
            }

            dLQty = dNQty + dR;

            // With no new pack size, the pack count itself is returned: pre 10, cur 0, qty 25
            // gives 2.5.
            if (dCurPackQty != 0)
            {
                result = Math.Round(dLQty * dCurPackQty, GVar.ConfigDB.OptQtyDecNum);
            }
            else
            {
                result = dLQty;
            }


            return result;
        }

        /// <summary>
        /// Applies a new pack size and quantity to one fetched line, re-splits it into boxes, bowls
        /// and pieces, recomputes its amounts, then saves it. Returns true only when the save
        /// succeeds.
        /// </summary>
        private static bool ProdPackQtyChange_Detail(Database _db, BizMode _bizMode, DataRow _nRow, double _dPrdQty, double _dCurQty, double _dPackQty, double _dPackQty_before, double _dPackSqn, string _dtNow)
        {
            // int.Parse on the double's text accepts only whole numbers, so a fractional pack size
            // such as 12.5 throws FormatException.
            int packqty = int.Parse(_dPackQty.ToString());
            _nRow["packqty"] = packqty;

            // The casts need bowlpackqty as int and box_qty, pce_qty and qty as double in the row
            // built from GetPackQtyChangeSql.
            int bowlpackqty = (int)_nRow["bowlpackqty"];
            double box_qty = (double)_nRow["box_qty"];
            double bowl_qty = 0;

            // bowl_qty is read, and later written back, only when bowl units are in use.
            if (GVar.IsBowlUse) bowl_qty = (double)_nRow["bowl_qty"];
            
            double pce_qty = (double)_nRow["pce_qty"];

            _nRow["qty"] = _dCurQty;
            double qty = (double)_nRow["qty"];

            // The line's updater becomes the user who changed the pack size.
            _nRow["data_updater"] = GVar.LoginUser.UserCode;  // 수정자 패킹수량을 변경한사람으로 수정

			#region CalculateQtyToBox
			/*Box단위계산*/
			double boxAmt, bowlAmt, pceAmt;
			// Splits the new total quantity into boxes, bowls and pieces for the new pack sizes;
			// only the parts that differ are written back to the row.
			GMod.CalculateQtyToBox(qty, packqty, bowlpackqty, out boxAmt, out bowlAmt, out pceAmt);

			if (boxAmt != box_qty)
				_nRow["box_qty"] = boxAmt;

            if (GVar.IsBowlUse && bowlAmt != bowl_qty)
                _nRow["bowl_qty"] = bowlAmt;

            if (pceAmt != pce_qty)
                _nRow["pce_qty"] = pceAmt;
		
			#endregion
			
			// Amounts are recomputed on the in-memory row before it is saved, so the save sees the
			// new price, supply, VAT and total.
			CellValueChanged_QtyOrPrice(_bizMode, _nRow, "qty");
           
            if (UpdateRow_PackQtyChange(_db, _bizMode, _nRow, _dPackQty, _dPackQty_before, _dPackSqn, _dtNow) == true)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Recomputes the money columns of a line after its quantity changes. With no total or no
        /// quantity, amounts are rebuilt from the unit price; otherwise the stored total is kept
        /// and the unit price is worked back from it.
        /// </summary>
        private static bool CellValueChanged_QtyOrPrice(BizMode _bizMode, DataRow _dtRow, string _columnName)
        {
            double qty = (double)_dtRow["qty"];
            double tot_amt = (double)_dtRow["tot_amt"];
            // The DET_TABLE_PK column value is used as the product code for the special price and
            // discount lookups below.
            int pcode = (int)_dtRow[DET_TABLE_PK];
			double calVar1 = 0;
            double sup_amt = 0;
            double vat = 0;
            double dc = 0;

            if (tot_amt == 0 || qty == 0 )
            {
                double discount = 0;
                tot_amt = 0;
                double calcdc = 0;

                double calc_price = (double)_dtRow["price"];

                // A zero unit price skips all pricing, so sup_amt, vat, dc and tot_amt are all
                // written as 0.
                if (calc_price != 0)
                {
                    int ccode = (int)_dtRow["ccode"];

                    double amtTot = 0;

                    // With box pricing, boxes use box_price while bowls and pieces use the unit
                    // price. Example: 2 boxes at 12000, 1 bowl of 6 at 1000 and 3 pieces at 1000
                    // give 24000 + 6000 + 3000 = 33000.
                    if (GVar.ConfigDB.AddonBoxPrice == true) // 묶음상품 금액계산 체크준
                    {
						int packqty = (int)_dtRow["packqty"];
						int bowlpackqty = (int)_dtRow["bowlpackqty"];

						double box_qty = (double)_dtRow["box_qty"];
						double bowl_qty = (double)_dtRow["bowl_qty"];
						double pce_qty = (double)_dtRow["pce_qty"];

						double amtBox = 0;
						double amtBowl = 0;
						double amtPce = 0;

						amtBox = box_qty * (double)_dtRow["box_price"];
						amtBowl = bowlpackqty * bowl_qty * calc_price;
						amtPce = pce_qty * calc_price;

						// Rounded half away from zero to the configured number of amount decimals.
						amtTot = Math.Round(amtBox + amtBowl + amtPce, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
						
                    }
                    else
                    {
                        // Without box pricing the amount is simply qty × price, for example 30 ×
                        // 1000 = 30000.
                        amtTot = Math.Round((qty * calc_price), GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                        
                    }

                   

                    // The gross amount is first split into supply, VAT and total by the line's tax
                    // type and the customer's vattype, with no discount.
                    TaxType taxType = (TaxType)Convert.ToSByte(_dtRow["tax_type"]);
                    TaxCalculateType vatType = (TaxCalculateType)Convert.ToInt32(_dtRow["vattype"]);
                    FnPrice.GetAmtVatTot(
                        amtTot,
                        taxType,
                        vatType,
                        out sup_amt,
                        out vat,
                        out tot_amt,
                        0,
                        _bizMode
                        );

                    bool bSkipDiscount;

                    // The special price is used only to tell GetAllDiscount whether it equals the
                    // current unit price.
                    double specialprice = FnPrice.GetSpecialPrice(GVar.Db, pcode, ccode, _bizMode, (DateTime)_dtRow["dealdate"], true);

					//특가와 판매단가가 같으면 특가를 사용하지 않도록 설정함
	                bool isSpecialPriceEqualsSalePrice = (calc_price == specialprice);
	                // The discount depends on deal date, customer, product, the customer's
	                // buy_dcrate, quantity, price and the undiscounted total; bSkipDiscount can
	                // cancel it.
	                discount = FnPrice.GetAllDiscount(GVar.Db, _bizMode, (DateTime)_dtRow["dealdate"], ccode, pcode, double.Parse(_dtRow["buy_dcrate"].ToString()), qty, calc_price, isSpecialPriceEqualsSalePrice, tot_amt, out bSkipDiscount, false);

                    if (!bSkipDiscount)
                    {
                        calcdc = discount;
                        dc = calcdc;

                        // Only a nonzero discount triggers a second split with dc applied;
                        // otherwise the first split stands and dc stays 0.
                        if (dc != 0)
                        {
                            FnPrice.GetAmtVatTot(amtTot,
                                                taxType,
                                                vatType,
                                                out sup_amt,
                                                out vat,
                                                out tot_amt,
                                                dc,
                                                _bizMode
                                                );
                        }
                    }
                }

                _dtRow["sup_amt"] = sup_amt;
                _dtRow["vat"] = vat;
                _dtRow["dc"] = dc;
                _dtRow["tot_amt"] = tot_amt;
            }
                    else
                    {
						// With a stored total and a nonzero quantity, any discount is cleared, so
						// the whole stored total becomes the line amount.
						if (((double)_dtRow["dc"]) != 0)
						{
							_dtRow["dc"] = 0;
						}

						//금액의 변경에 따른 단가 변경
						TaxType taxType = (TaxType)Convert.ToSByte(_dtRow["tax_type"]);
						TaxCalculateType vatType = (TaxCalculateType)Convert.ToInt32(_dtRow["vattype"]);
						// Works back the unit price, supply and VAT from the kept total over the
						// new quantity, so a pack change keeps the line total while the unit price
						// moves.
						FnPrice.GetPriceAmtVatByTotal(
							tot_amt,
							qty, taxType,
							vatType,
							out calVar1,
							out sup_amt,
							out vat
							);

                        _dtRow["price"] = calVar1;
                        _dtRow["sup_amt"] = sup_amt;
                        _dtRow["vat"] = vat;

                        if (GVar.ConfigDB.AddonBoxPrice == true) // 묶음상품 금액계산 체크준
                        {
                            // The box price follows the new unit price: 1000 with packqty 12 gives
                            // 12000. A packqty of 0 or less uses the unit price itself.
                            if ((int)_dtRow["packqty"] > 0)
                            {
								_dtRow["box_price"] = Math.Round(calVar1 * (int)_dtRow["packqty"], GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
							}
							else
							{
								_dtRow["box_price"] = calVar1;
							}
						}
                    }

                    // Both branches end here, so the method always returns true.
                    return true;
                }

        /// <summary>
        /// Saves one recalculated line. Reloads its master row and a fresh detail row, copies over
        /// the recalculated columns, then validates and updates through SaleDetTable for the given
        /// mode. Returns false when either row is missing, when validation fails, or when the
        /// update fails.
        /// </summary>
        private static bool UpdateRow_PackQtyChange(Database _db, BizMode _bizMode, DataRow _nRow, double _dPackQty, double _dPackQty_before, double _dPackSqn, string _dtNow)
        {
            // The same SaleDetTable instance, built for this mode, both validates and saves the
            // row.
            SaleDetTable m_Table = new SaleDetTable(_db, _bizMode);

            string sTableName = string.Empty;
            string sDetTableName = string.Empty;

            if (_bizMode == BizMode.SALE)
            {
                sTableName = "sale_m";
                sDetTableName = "sale_d";
            }
            else
            {
                sTableName = "buy_m";
                sDetTableName = "buy_d";
            }

            DataTable dt_m = null;
            DataTable dt_d = null;
            DataRow row_m = null;

            StringBuilder sb = new StringBuilder();
            sb.Append("select s.*");
            sb.Append(", e1.name AS data_updater_name, e2.name AS data_creator_name");
            sb.AppendFormat(" from {0} s", sTableName);
            sb.Append(" inner join employees e1 on s.data_updater=e1.code");
            sb.Append(" inner join employees e2 on s.data_creator=e2.code");
            // Updater and creator names are joined in. A slip whose updater or creator has no
            // employees row is not found, and the line counts as not updated.
            sb.AppendFormat(" where s.midx={0}", _nRow["midx"].ToString());

            string sSql = sb.ToString();
            dt_m = _db.GetDataTable(sSql, true, false);

            if (dt_m == null)
            {
                return false;
            }

            if (dt_m.Rows.Count == 0)
            {
                return false;
            }

            row_m = dt_m.Rows[0];

            StringBuilder sb2 = new StringBuilder();
            sb2.Clear();
            sb2.Append("select a.*");
            sb2.Append(", p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.box_bcode1, p.packqty, p.bowlpackqty, p.unit, p.tax_yn, k.name AS maker_name, p.stock_mng_yn");
            sb2.Append(", p.remarks AS prod_remarks, p.prod_wt, pd.buyprice, pd.baseprice");
            sb2.Append(", p.user_define1, p.user_define2, p.user_define3, p.user_define4, p.user_define5, p.user_define6, p.user_define7, p.user_define8, p.user_define9, p.user_define10");
            sb2.Append(", e.name AS charge_name");
            sb2.Append(", s.name AS sname");
            sb2.Append(", g.const_name");

            if (GVar.ConfigDB.AddonSoltelio)
            {
                sb2.Append(", 0 AS autobuy_yn, p.color_name");
                if (_bizMode == BizMode.SALE)
                {
                    sb2.Append(", pd.cust_buy_code_d");
                }
            }

            sb2.Append(", pd.saleprice");

            if (GVar.License.IsAcntDbLicensed)
            {
                sb2.Append(", ac.name AS acntname");
            }
            sb2.Append(", pd.loadplace");

            if (GVar.ConfigDB.AddonSerialManager)
            { 
                sb2.Append(", '' AS serialno");
            }

            sb2.AppendFormat(" from {0} m", sTableName);
            sb2.AppendFormat(" inner join {0} a on m.midx=a.midx", sDetTableName);
            sb2.Append(" inner join product_m p on a.pcode=p.code");
            // product_d is joined for the master's office (ocode), so buy, base and sale prices
            // and loadplace come from that office.
            sb2.AppendFormat(" inner join product_d pd on p.code=pd.pcode and pd.ocode={0}", (int)row_m["ocode"]);
            sb2.Append(" inner join employees e on a.charge_code=e.code");
            sb2.Append(" inner join storehouses s on a.scode=s.code");
            sb2.Append(" inner join constrt g on a.gcode=g.code");
            sb2.Append(" inner join product_maker k on p.maker_code=k.code");

            if (GVar.License.IsAcntDbLicensed)
            {
                // With the accounting license, a line whose product_d row has no matching account
                // is not found and returns false here.
                sb2.AppendFormat(" inner join accounts ac on pd.{0}=ac.code", _bizMode == BizMode.BUY ? "acnt_code_buy" : "acnt_code_sale");
            }

            sb2.AppendFormat(" where a.midx = {0} AND a.seq = {1}", _nRow["midx"].ToString(), _nRow["seq"].ToString());

            sSql = sb2.ToString();
            dt_d = _db.GetDataTable(sSql, true, false);

            if (dt_d == null)
            {
                return false;
            }

            if (dt_d.Rows.Count == 0)
            {
                return false;
            }

            System.Data.DataColumn pColumn = null;

            // Four extra columns carry the run's sequence, timestamp and the after and before pack
            // sizes into the row handed to SaleDetTable.
            pColumn = new System.Data.DataColumn("packsqn", typeof(int));
            dt_d.Columns.Add(pColumn);
            pColumn = new System.Data.DataColumn("dtnow", typeof(String));
            dt_d.Columns.Add(pColumn);
            pColumn = new System.Data.DataColumn("afpackqty", typeof(double));
            dt_d.Columns.Add(pColumn);
            pColumn = new System.Data.DataColumn("bfpackqty", typeof(double));
            dt_d.Columns.Add(pColumn);

            dt_d.Rows[0]["packsqn"] = _dPackSqn;
            dt_d.Rows[0]["dtnow"] = _dtNow;
            dt_d.Rows[0]["afpackqty"] = _dPackQty;
            dt_d.Rows[0]["bfpackqty"] = _dPackQty_before;

            // Only these columns come from the recalculated row; every other column keeps the
            // value just read from the database.
            dt_d.Rows[0]["packqty"] = _nRow["packqty"];
            dt_d.Rows[0]["bowlpackqty"] = _nRow["bowlpackqty"];
            dt_d.Rows[0]["box_qty"] = _nRow["box_qty"];
            if (GVar.IsBowlUse) dt_d.Rows[0]["bowl_qty"] = _nRow["bowl_qty"];
            dt_d.Rows[0]["pce_qty"] = _nRow["pce_qty"];
            dt_d.Rows[0]["box_price"] = _nRow["box_price"];
            dt_d.Rows[0]["qty"] = _nRow["qty"];
            dt_d.Rows[0]["price"] = _nRow["price"];
            dt_d.Rows[0]["sup_amt"] = _nRow["sup_amt"];
            dt_d.Rows[0]["vat"] = _nRow["vat"];
            dt_d.Rows[0]["tot_amt"] = _nRow["tot_amt"];

            // Validated in edit mode. A failure shows a message box and stops only this line; the
            // caller moves on to the next one.
            if (!m_Table.IsValidInput_Marsa(SaveMode.EDIT, dt_d.Rows[0]))
            {
                if (m_Table.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(m_Table.LastInvalidErrMessage);
                }
                else
                {
                    MessageBox.Show(Properties.Resources.Str03985);
                }

                return false;
            }

            // UpdateRow also gets the master row; a false result counts the line as not updated.
            if (!m_Table.UpdateRow(dt_d.Rows[0], row_m, true, DataInputPath.NONE))
            {
                return false;
            }

            return true;
        }

        #region 세트품관련 추가

        /// <summary>
        /// 세트단가 자동갱신
        /// </summary>
        public static void SetAutoCal(Database _db, int _Pcode, int _iOcode)
        {
            // Recomputes set prices for every set parent that contains _Pcode. A parent's price is
            // the sum of child_qty × child price at office _iOcode, for the columns the parent
            // marks as automatic.
            string sql = string.Empty;
            string sql2 = string.Empty;
            string sql3;
            double dBuyPrice = 0;
            double dSalePrice = 0;
            DataTable dt = null;
            DataTable BeforeUpdateResult = null;
            DataTable AfterUpdateResult = null;
            DataTable ResultDetailData = null;

            sql = "SELECT a.parent_pcode, b.set_saleauto, b.set_buyauto";
            sql += " FROM product_set AS a";
            sql += " INNER JOIN product_m AS b ON a.parent_pcode = b.code";
            sql += " WHERE";
            sql += " a.child_pcode = " + _Pcode.ToString();
            // Only parents flagged set_yn = 1 are included. GROUP BY returns each parent once,
            // even if it lists the child on more than one product_set row.
            sql += " AND b.set_yn = 1";
            sql += " GROUP BY a.parent_pcode, b.set_saleauto, b.set_buyauto";
            sql += " ORDER BY a.parent_pcode";

            dt = _db.GetDataTable(sql, true, false);

            if (dt == null)
            {
                return;
            }

            if (dt.Rows.Count == 0)
            {
                return;
            }

            // A shared UPDATE prefix; each parent adds its own SET columns through sql3.
            sql2 = "UPDATE product_d SET data_updater = " + GVar.LoginUser.UserCode.ToString();

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];

                sql3 = "";
                // Reset for each parent so one parent's prices never carry into the next.
                dSalePrice = 0;
                dBuyPrice = 0;

                if (row["set_saleauto"].ToString() == "True")
                {
                    sql = "SELECT";
                    // Example: 2 × a child at 1500 plus 1 × a child at 3000 gives 6000. Children
                    // without a product_d row for this office are left out, and with none at all
                    // the sum is 0.
                    sql += " IFNULL(SUM(s.child_qty * d.saleprice), 0) AS set_price";
                    sql += " FROM";
                    sql += " product_set AS s";
                    sql += " INNER JOIN product_d AS d ON s.child_pcode = d.pcode";
                    sql += " WHERE";
                    sql += " d.ocode = " + _iOcode.ToString();
                    sql += " AND s.parent_pcode = " + row["parent_pcode"].ToString();

                    // The scalar comes back as text; a non-numeric result makes double.Parse
                    // throw.
                    dSalePrice = double.Parse(_db.ExecuteScalar(sql, true));

                    sql3 += ", saleprice = " + dSalePrice.ToString();
                }

                if (row["set_buyauto"].ToString() == "True")
                {
                    sql = "SELECT";
                    sql += " IFNULL(SUM(s.child_qty * d.buyprice), 0) AS set_price";
                    sql += " FROM";
                    sql += " product_set AS s";
                    sql += " INNER JOIN product_d AS d ON s.child_pcode = d.pcode";
                    sql += " WHERE";
                    sql += " d.ocode = " + _iOcode.ToString();
                    sql += " AND s.parent_pcode = " + row["parent_pcode"].ToString();

                    dBuyPrice = double.Parse(_db.ExecuteScalar(sql, true));

                    sql3 += ", buyprice = " + dBuyPrice.ToString();
                }

                // A parent with neither flag set is skipped entirely, with no UPDATE and no
                // history.
                if (sql3 != "")
                {
                    //이력저장 위한 변경전 데이터 가져옴
                    BeforeUpdateResult = GetUpdateQueryResult(DET_TABLE_NAME, int.Parse(row["parent_pcode"].ToString()), _iOcode, 0);
                    sql = sql2 + sql3;
                    sql += " WHERE";
                    sql += " pcode = " + row["parent_pcode"].ToString();
                    sql += " AND ocode = " + _iOcode.ToString();

                    _db.ExecuteNonQuerySilent(sql);

                    AfterUpdateResult = GetUpdateQueryResult(DET_TABLE_NAME, int.Parse(row["parent_pcode"].ToString()), _iOcode, 0);

                    if (BeforeUpdateResult != null && BeforeUpdateResult.Rows.Count > 0 && AfterUpdateResult != null && AfterUpdateResult.Rows.Count > 0)
                    {
                        // History is keyed by the parent product code with office 0, the same
                        // arguments used in BoxAutoCal.
                        ResultDetailData = CompareBeforeAfter(BeforeUpdateResult, AfterUpdateResult, int.Parse(row["parent_pcode"].ToString()), 0, false, "", 0);
                    }

                    if (ResultDetailData != null && ResultDetailData.Rows.Count > 0)
                    {
                        // This sets the shared remarks field for these log rows, and the field
                        // keeps this text afterwards.
                        remarks = "세트상품단가 자동갱신";
                        for (int j = 0; j < ResultDetailData.Rows.Count; j++)
                        {
                            WriteUpdatedLog(ResultDetailData.Rows[j], DET_TABLE_NAME, window_name, remarks, true); //상품내역 로그저장
                        }
                    }
                }
            }

            BeforeUpdateResult = null;
            AfterUpdateResult = null;
            ResultDetailData = null;
        }

        #region 세트품관련 조회/숨김
        /// <summary>
        /// Returns parent/child pairs from product_set for each child code in a comma-separated
        /// list. Returns null for an empty or invalid list, or when the query returns no table.
        /// </summary>
        public DataTable SelectSet(string _code)
        {
            if (_code == null || string.IsNullOrEmpty(_code))
            {
                return null;
            }

            // Every item must parse as an integer after trimming, because the list goes into the
            // IN clause exactly as given. "12, 15" passes; "12,,15" returns null on the empty
            // item.
            foreach (string sCode in _code.Split(','))
            {
                int iCodeCheck;
                if (!int.TryParse(sCode.Trim(), out iCodeCheck))
                {
                    return null;
                }
            }

            string _sql = string.Empty;
            DataTable dt = null;

            _sql =  " SELECT s.parent_pcode, s.child_pcode ";
            // Both joins to product_m drop any link whose parent or child product row is missing.
            _sql +=  "FROM ((product_set as s ";
            _sql +=  "inner join product_m as m on s.child_pcode = m.code) ";
            _sql +=  "inner join product_m as m2 on s.parent_pcode = m2.code)";
            _sql +=  string.Format(" WHERE m.code IN ({0})",_code);

            dt = GVar.Db.GetDataTable(_sql, true, false);

            // A null table becomes null, while an empty table is returned as is.
            if (dt == null)
            {
                return null;
            }

            return dt;
        }

        /// <summary>
        /// Sets the hidden flag of every set parent that contains product _code to _isChecked, and
        /// logs the before/after differences for those parents.
        /// </summary>
        public bool HiddenUpdateSet(string _code, bool _isChecked)
        {
            if (_code == null || string.IsNullOrEmpty(_code))
            {
                return false;
            }

            int iCodeCheck;
            // Takes a single code only; a comma-separated list fails this check and returns false.
            if (!int.TryParse(_code, out iCodeCheck))
            {
                return false;
            }

            string _sql = string.Empty;

            // The parents are snapshotted with GetSearchParentResult before the update, and the
            // after snapshot is compared against this one.
            GetBeforeTable = GetSearchParentResult(_code);
            _sql =  "UPDATE ((product_m as m ";
            _sql += "INNER join product_set AS s ON m.code = s.parent_pcode )";
            _sql += "INNER JOIN product_m AS m2 ON s.child_pcode = m2.code )";
            // Convert.ToInt32 of a bool gives 1 or 0. The WHERE on the opposite value updates only
            // parents not already in the target state.
            _sql += string.Format("SET m.hidden = {0} ", Convert.ToInt32(_isChecked));
            _sql += string.Format(" WHERE m2.code = {0} ", _code);
            _sql += string.Format(" AND m.hidden = {0} ", Convert.ToInt32(!_isChecked));


            // Only a negative result counts as failure; zero changed rows still returns true after
            // the logging step.
            if (GVar.Db.ExecuteNonQuery(_sql) < 0)
            {
                return false;
            }

            GetAfterTable = GetSearchParentResult(_code);

            if (GetBeforeTable != null && GetBeforeTable.Rows.Count > 0 && GetAfterTable != null && GetAfterTable.Rows.Count > 0)
            {
                // The comparison uses the logged-in user's office code, unlike the 0 used by the
                // price helpers.
                GetProductLogTable = CompareBeforeAfter(GetBeforeTable, GetAfterTable, int.Parse(_code), GVar.LoginUser.OfficeCode, false, "", 0);
            }
                        
            if (GetProductLogTable != null && GetProductLogTable.Rows.Count > 0) //상품내역 로그저장
            {
                for (int i = 0; i < GetProductLogTable.Rows.Count; i++)
                {
                    // Written to the master table's log with the current value of the shared
                    // remarks field, which this method does not set.
                    WriteUpdatedLog(GetProductLogTable.Rows[i], MAST_TABLE_NAME,window_name, remarks, true);
                }
            }

            // The three fields are cleared after logging, so the next call starts from its own
            // snapshots.
            GetBeforeTable = null;
            GetAfterTable = null;
            GetProductLogTable = null;
            return true;

        }
        
        #endregion

        #endregion

    }
}
