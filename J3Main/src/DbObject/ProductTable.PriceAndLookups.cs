/*
 * Holds the product table's field-length rules, single-value lookups, new product code generation,
 * the detail-row select query and combo box descriptors, plus the per-office price update paths.
 * UpdateRow_MutiPrice checks the row, writes product_m, then product_d for one office, and
 * optionally writes product_d for every office. Each write path snapshots the affected columns
 * before and after the UPDATE through GetUpdateQueryResult, diffs the snapshots with
 * CompareBeforeAfter and writes one log entry per changed value. The instance paths share the
 * GetBeforeTable, GetAfterTable, GetProductLogTable and columnList fields and clear them after
 * each write, so calls must not interleave.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Threading;
using J3Main.BaseClasses;

namespace J3Main.DbObject
{
    internal partial class ProductTable : TableBase
    {
        #region Methods

        /// <summary>
        /// 필드의 최대 길이를 Validate합니다.
        /// </summary>
        /// <remarks>
        /// 필드의 최대 길이를 Validate합니다.
        /// </remarks>
        private bool IsValidFieldMaxLength(System.Data.DataRow _dtRow)
        {
            // Each check passes a resource label, a column name, the row and a maximum length to
            // IsValidCaseMaxLength; the first failure returns false at once, so later columns are
            // not checked on that call.
            if (IsValidCaseMaxLength(Properties.Resources.Str02921, "pce_bcode1", _dtRow, 60) == false)  // 바코드
            {
                return false;
            }
            if (IsValidCaseMaxLength(Properties.Resources.Str00270, "code1", _dtRow, 6) == false)  // 코드
            {
                return false;
            }
            if (IsValidCaseMaxLength(Properties.Resources.Str00085, "code2", _dtRow, 30) == false)  // 표준코드
            {
                return false;
            }
            if (IsValidCaseMaxLength(Properties.Resources.Str00086, "name", _dtRow, 100) == false)  // 상품명
            {
                return false;
            }
            if (IsValidCaseMaxLength(Properties.Resources.Str00083, "norm", _dtRow, 100) == false)  // 규격
            {
                return false;
            }
            if (IsValidCaseMaxLength(Properties.Resources.Str02921, "pce_bcode1", _dtRow, 60) == false)  // 낱개바코드1
            {
                return false;
            }
            if (IsValidCaseMaxLength(Properties.Resources.Str01344, "pce_bcode2", _dtRow, 60) == false)  // 낱개바코드2
            {
                return false;
            }
            if (IsValidCaseMaxLength(Properties.Resources.Str01345, "pce_bcode3", _dtRow, 60) == false)  // 낱개바코드3
            {
                return false;
            }
            if (IsValidCaseMaxLength(Properties.Resources.Str01346, "box_bcode1", _dtRow, 60) == false)  // 박스바코드1
            {
                return false;
            }
            if (IsValidCaseMaxLength(Properties.Resources.Str01347, "box_bcode2", _dtRow, 60) == false)  // 박스바코드2
            {
                return false;
            }
            if (IsValidCaseMaxLength(Properties.Resources.Str01348, "box_bcode3", _dtRow, 60) == false)  // 박스바코드3
            {
                return false;
            }

            // The unit limit depends on the connected database user: when DbUser contains the
            // literal account string, up to 20 characters pass; otherwise a 15-character unit that
            // passes there fails here at 10.
            if (GVar.Db.DbUser.Contains("custdb0001"))      //! 전용 DB 계정은 단위 길이 20자까지 허용
            {
                if (IsValidCaseMaxLength(Properties.Resources.Str00070, "unit", _dtRow, 20) == false)
                {
                    return false;
                }
            }
            else
            {
                if (IsValidCaseMaxLength(Properties.Resources.Str00070, "unit", _dtRow, 10) == false)  // 단위
                {
                    return false;
                }
            }

            // Product remarks share the 100-character limit used for name and norm.
            if (IsValidCaseMaxLength(Properties.Resources.Str00126, "remarks", _dtRow, 100) == false)  // 제품비고
            {
                return false;
            }

            // The six picture path columns pic1 to pic6 each allow up to 250 characters.
            if (IsValidCaseMaxLength(Properties.Resources.Str02917, "pic1", _dtRow, 250) == false)
            {
                return false;
            }
            if (IsValidCaseMaxLength(Properties.Resources.Str02919, "pic2", _dtRow, 250) == false)  // 그림2
            {
                return false;
            }
            if (IsValidCaseMaxLength(Properties.Resources.Str02922, "pic3", _dtRow, 250) == false)  // 그림3
            {
                return false;
            }
            if (IsValidCaseMaxLength(Properties.Resources.Str02920, "pic4", _dtRow, 250) == false)  // 그림4
            {
                return false;
            }
            if (IsValidCaseMaxLength(Properties.Resources.Str02918, "pic5", _dtRow, 250) == false)  // 그림5
            {
                return false;
            }
            if (IsValidCaseMaxLength(Properties.Resources.Str02923, "pic6", _dtRow, 250) == false)  // 그림6
            {
                return false;
            }

            // The pic*_add columns reuse the labels of the matching pic columns, so a failure
            // message names the same picture as the base column, and the limit is also 250.
            if (IsValidCaseMaxLength(Properties.Resources.Str02917, "pic1_add", _dtRow, 250) == false)
            {
                return false;
            }
            if (IsValidCaseMaxLength(Properties.Resources.Str02919, "pic2_add", _dtRow, 250) == false)  // 그림2
            {
                return false;
            }
            if (IsValidCaseMaxLength(Properties.Resources.Str02922, "pic3_add", _dtRow, 250) == false)  // 그림3
            {
                return false;
            }
            if (IsValidCaseMaxLength(Properties.Resources.Str02920, "pic4_add", _dtRow, 250) == false)  // 그림4
            {
                return false;
            }
            if (IsValidCaseMaxLength(Properties.Resources.Str02918, "pic5_add", _dtRow, 250) == false)  // 그림5
            {
                return false;
            }
            if (IsValidCaseMaxLength(Properties.Resources.Str02923, "pic6_add", _dtRow, 250) == false)  // 그림6
            {
                return false;
            }

            if (IsValidCaseMaxLength(Properties.Resources.Str02938, "color_name", _dtRow, 50) == false)  // 색상
            {
                return false;
            }
            if (IsValidCaseMaxLength(Properties.Resources.Str02941, "maker_name", _dtRow, 70) == false)  // 제조사 추가
            {
                return false;
            }

            if (IsValidCaseMaxLength(Properties.Resources.Str02942, "eord_stop_reason", _dtRow, 100) == false)  // 숨김사유
            {
                return false;
            }
            // The user_define1 to user_define10 columns each allow up to 200 characters, each with
            // its own resource label.
            if (IsValidCaseMaxLength(Properties.Resources.Str03919, "user_define1", _dtRow, 200) == false)
            {
                return false;
            }
            if (IsValidCaseMaxLength(Properties.Resources.Str03920, "user_define2", _dtRow, 200) == false)
            {
                return false;
            }
            if (IsValidCaseMaxLength(Properties.Resources.Str03921, "user_define3", _dtRow, 200) == false)
            {
                return false;
            }
            if (IsValidCaseMaxLength(Properties.Resources.Str03918, "user_define4", _dtRow, 200) == false)
            {
                return false;
            }
            if (IsValidCaseMaxLength(Properties.Resources.Str03916, "user_define5", _dtRow, 200) == false)
            {
                return false;
            }
            if (IsValidCaseMaxLength(Properties.Resources.Str03915, "user_define6", _dtRow, 200) == false)
            {
                return false;
            }
            if (IsValidCaseMaxLength(Properties.Resources.Str03917, "user_define7", _dtRow, 200) == false)
            {
                return false;
            }

            if (IsValidCaseMaxLength(Properties.Resources.Str03924, "user_define8", _dtRow, 200) == false)
            {
                return false;
            }

            if (IsValidCaseMaxLength(Properties.Resources.Str09243, "user_define9", _dtRow, 200) == false)
            {
                return false;
            }

            if (IsValidCaseMaxLength(Properties.Resources.Str09244, "user_define10", _dtRow, 200) == false)
            {
                return false;
            }

            // Reached only when every listed column passed its limit.
            return true;
        }

        /// <summary>
        /// 신규 DataRow를 가져옵니다.
        /// </summary>
        /// <param name="_dtTable">DataTable</param>
        /// <returns>1건의 DataRow</returns>
        public override System.Data.DataRow GetNewRow(System.Data.DataTable _dtTable)
        {
            // Adds nothing to the base row; overriding only delegates to TableBase.
            System.Data.DataRow dtRow = base.GetNewRow(_dtTable);
            return dtRow;
        }

        /// <summary>
        /// 코드로 상품명을 가져옵니다.
        /// </summary>
        public static string GetName(string _code, MjLib.DB.Database _db)
        {
            // The code is escaped with AddSlashes before being quoted into the WHERE clause, and
            // the result is whatever ExecuteScalar returns for the name column of MAST_TABLE_NAME.
            string q = string.Format("select name from {0} where code = '{1}'", MAST_TABLE_NAME, _db.AddSlashes(_code));
            return _db.ExecuteScalar(q, false);
        }

        /// <summary>
        /// 콤보박스 Reload
        /// </summary>
        /// <returns></returns>
        public static J3Main.Modules.FillComboBoxUtil.FillComboBoxData GetFillComboBoxData()
        {
            // Describes a category combo box: rows of CAT_TABLE_NAME at lv = 2 only, with code as
            // the value and name as the display text, sorted by code2.
            J3Main.Modules.FillComboBoxUtil.FillComboBoxData fillComboBoxData = new J3Main.Modules.FillComboBoxUtil.FillComboBoxData();
            fillComboBoxData.TableName = CAT_TABLE_NAME;
            fillComboBoxData.ValueField = "code";
            fillComboBoxData.DisplayField = "name";
            fillComboBoxData.SqlWhere = "lv = 2";
            fillComboBoxData.SqlOrderBy = "code2 asc";
            return fillComboBoxData;
        }

        /// <summary>
        /// 매입단가, 판매단가, 기준단가
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_code"></param>
        /// <returns></returns>
        public static double[] GetAllPrices(MjLib.DB.Database _db, int _code, int _ocode)
        {
            // Index 0 holds buyprice, 1 saleprice, 2 baseprice; all three stay 0 when no product_d
            // row matches the pcode and ocode pair.
            double[] dAmounts = new double[3];

            string q = "SELECT buyprice, saleprice, baseprice FROM product_d WHERE pcode = " + _code.ToString() + " AND ocode = " + _ocode.ToString();
            System.Data.DataRow dr = _db.GetDataRow(q);

            if (dr != null)
            {
                // A direct unboxing cast, so each column must arrive as a double; a value boxed as
                // another type such as decimal throws InvalidCastException.
                dAmounts[0] = (double)dr["buyprice"];
                dAmounts[1] = (double)dr["saleprice"];
                dAmounts[2] = (double)dr["baseprice"];
            }

            return dAmounts;
        }

        /// <summary>
        /// 가격 종류로 상품의 매입단가, 판매단가, 기준단가 중 하나를 가져옵니다.
        /// </summary>
        /// <remarks>
        /// _priceKind:0 = 매입단가, 1 = 판매, 2 = 기준
        /// </remarks>
        public static double GetPrice(MjLib.DB.Database _db, int _code, int _ocode, int _priceKind)
        {
            // _priceKind indexes this array, so 0 selects buyprice, 1 saleprice and 2 baseprice;
            // any other value throws IndexOutOfRangeException before a query is built.
            string[] dbFieldNames = { "buyprice", "saleprice", "baseprice" };

            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("SELECT {0} FROM product_d", dbFieldNames[_priceKind]);
            sb.AppendFormat(" WHERE pcode = {0}", _code);
            sb.AppendFormat(" AND ocode = {0}", _ocode);

            // A null scalar result, such as when no row matches, is returned as 0.
            object price = _db.ExecuteScalarObject(sb.ToString());

            if (price == null)
            {
                return 0;
            }
            else
            {
                return (double)price;
            }
        }

        /// <summary>
        /// 중복되지 않는 다음 코드를 가져옵니다.
        /// </summary>
        /// <returns>6자리 상품코드</returns>
        /// <remarks>
        /// 999999 코드가 이미 사용된 경우 10000 단위로 비어 있는 구간을 찾아 코드를 만듭니다.
        /// </remarks>
        public string GetNewCode()
        {
            // When code1 999999 is already taken, the method scans code1 in ranges of 10000 and
            // returns one past the highest code of the first range that is not full. Otherwise it
            // asks GetNextCodeNum for the next six-digit code.
            string code = string.Empty;
            string query = string.Empty;

            // o holds the string 999999 when that code exists and otherwise whatever the scalar
            // call returns for no row, which the next check converts to an int.
            query = string.Format("SELECT code1 as cnt FROM product_m WHERE code1='999999'"); // 코드가 사용되었는지 확인
            object o = GVar.Db.ExecuteScalarObject(query); // 실행
            if (GMod.ConvertToInt(o) > 0)
            {
                //사용가능한 코드 찾기
                if (o.ToString() == "999999") // 빈곳 찾기
                {
                    // each 10000
                    int start = 1;
                    int end = 10000;                    
                    // A hundred ranges of 10000 cover 000001 to 999999; each range is queried for
                    // its largest code1.
                    for (int paging = 0; paging < 100; paging++)
                    {
                        //범위 조회 -> 없음 ok
                        query = string.Format("SELECT MAX(code1) FROM product_m WHERE code1 between '{0}' and '{1}'", string.Format("{0:000000}", start), string.Format("{0:000000}", end));
                        object mo = GVar.Db.ExecuteScalarObject(query); // 실행

                        // A range whose maximum converts to 0 has no codes, so o becomes start - 1
                        // and the new code is start. Example: an empty 010001 to 020000 gives o =
                        // 010000 and the code 010001.
                        if (GMod.ConvertToInt(mo.ToString()) == 0)
                        {
                            o = string.Format("{0:000000}", start - 1);
                            break;
                        }
                        else if (GMod.ConvertToInt(mo.ToString()) < end)
                        {
                            o = mo;
                            break;
                        }
                        // A maximum equal to end means the range is full, so the scan moves to the
                        // next block of 10000.
                        start += 10000;
                        end += 10000;
                        // The last range is clamped so its upper bound never passes 999999.
                        if (end >= CODE_MAX)
                        {
                            end = 999999;
                        }
                    }                    
                }
                // o is either the found maximum or the start - 1 value; adding 1 and padding to
                // six digits gives the new code, e.g. 4321 becomes 004322.
                int code_num = int.Parse(o.ToString());

                code_num = code_num + 1;
                code = code_num.ToString().PadLeft(6, '0');
            }
            else
            {
                //사용가능한 코드가 없다면
                code = m_db.GetNextCodeNum(MAST_TABLE_NAME, "code1", 6, "");
            }
            // An empty result from either branch falls back to GetNextCodeNum.
            if(code == string.Empty)
            {
                code = m_db.GetNextCodeNum(MAST_TABLE_NAME, "code1", 6, "");
            }
             
            return code;
        }

        public static int GetPCodeByName(string _name, string _norm, MjLib.DB.Database _db)
        {
            // Only visible products (hidden = 0) whose name and norm both match exactly are
            // searched, with both values escaped by AddSlashes.
            string q = string.Format("SELECT code FROM product_m WHERE name = '{0}' AND norm = '{1}' AND hidden = 0 ",
                _db.AddSlashes(_name), _db.AddSlashes(_norm));
            string code = _db.ExecuteScalar(q, false);

            // An empty scalar result maps to 1.
            if (code == string.Empty)
            {
                return 1;
            }
            else
            {
                // A non-numeric code throws FormatException from Convert.ToInt32.
                return Convert.ToInt32(code);
            }
        }

        public bool LoadDataTable(out System.Data.DataTable dataTable, string _code = "-1")
        {
            // The table is loaded through GetSelectQuery for the given code; the default passes
            // the literal -1 into the WHERE clause.
            dataTable = GVar.Db.GetDataTable(GetSelectQuery(_code), true, false);

            // Only a null table counts as failure; an empty but non-null table returns true.
            if (dataTable == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 쿼리
        /// </summary>
        private string GetSelectQuery(string _code)
        {
            // Builds one SELECT over product_m joined to product_d, with extra columns switched on
            // by add-on flags in GVar.ConfigDB.
            string query = string.Empty;

            query += " select a.*, ";

            // The *_back aliases carry a second copy of the loaded key values under different
            // names.
            if (GVar.ConfigDB.AddonShopLinker)
            {
                query += " a.code1 as code1_back, a.slinkercode as slinkercode_back, ";
            }
            if (GVar.ConfigDB.AddonGodo5)
            {
                query += " a.godo5_code as godo5_code_back, ";
            }

            if (GVar.ConfigDB.AddonAllalor)
            {
                query += " b.goods_buyprice, ";
            }

            if (GVar.ConfigDB.AddonJejoPro)
            {
                query += " b.makeprice, ";
                query += " a.prod_type, ";
            }

            // Every optional fragment here ends with a comma because the fixed product_d column
            // list always follows.
            if (GVar.ConfigDB.AddonBritetiaCST)
            {
                query += " a.cst_mix, a.cst_mix_color, a.cst_min_safe_qty, a.cst_max_safe_qty, a.cst_angle_norm, a.cst_angle_qty, a.cst_angle_per_qty, a.cst_produce_yn, a.cst_cutting_yn ,";
            }
            if (GVar.ConfigDB.AddonPlayAuto)
            {
                query += " a.pt_pmcode as playauto_mst_back, ";
                query += " a.pt_pdcode as playauto_opt_back, ";
            }
            //! 상품마스타 가져오기
            query += " b.pcode, b.ocode, b.buyprice, b.saleprice, b.baseprice,";
            query += " b.sale_charge_code, b.pointrate, b.cust_buy_code_d,  ";
            // loadplace_d and the two optimum quantity columns are constant placeholders: an empty
            // string and decimal zeros.
            query += " '' as loadplace_d, cast(0 as decimal) as min_optimum_qty_d, cast(0 as decimal) as max_optimum_qty_d, b.acnt_code_sale, b.acnt_code_buy, b.acnt_tax_non  ";
            // This fragment starts with a comma because it follows the fixed list, whose last
            // column has no trailing comma.
            if (GVar.ConfigDB.AddonZalletra563Yn)
            {
                query += ", nosearch_pos";
            }

            query += " from ";
            query += "product_m as a ";
            // The join fixes b.ocode = 1, so the prices returned are always those of office code
            // 1, whatever office the user is logged into.
            query += "inner join product_d as b on (a.code = b.pcode and b.ocode = 1) ";

            // The code is escaped with AddSlashes and compared as a quoted string.
            query += string.Format(" WHERE a.code = '{0}'", GVar.Db.AddSlashes(_code));
            return query;
        }

        /// <summary>
        /// 콤보박스 Reload 단위 
        /// </summary>
        /// <returns></returns>
        public static J3Main.Modules.FillComboBoxUtil.FillComboBoxData GetFillComboBoxDataUnit()
        {
            J3Main.Modules.FillComboBoxUtil.FillComboBoxData fillComboBoxData = new J3Main.Modules.FillComboBoxUtil.FillComboBoxData();

            // The CASE expression puts the row with code 0 first, then sorts the rest by name.
            string query = " SELECT code AS unitvalue, name AS unitdisplay FROM product_unit "
                         + "  ORDER BY (CASE code WHEN 0 THEN 1 ELSE 2 END), name";

            // FullSql supplies the whole query, with the aliases unitvalue and unitdisplay named
            // as the value and display fields.
            fillComboBoxData.FullSql = query;
            fillComboBoxData.ValueField = "unitvalue";
            fillComboBoxData.DisplayField = "unitdisplay";
            fillComboBoxData.SqlOrderBy = "unitdisplay";
            return fillComboBoxData;
        }

        /// <summary>
        /// Copies every distinct non-empty unit text from product_m into product_unit when
        /// product_unit has no row with that name yet.
        /// </summary>
        private static void SetUnit() //단위
        {
            // old unit
            string q = " SELECT unit AS unitvalue FROM product_m WHERE unit <> ''"
                     + "  GROUP BY unit";
            System.Data.DataTable dtUnitOld = GVar.Db.GetDataTable(q, true, false);

            // new unit
            q = " SELECT code, name FROM product_unit ";
            System.Data.DataTable dtUnitNew = GVar.Db.GetDataTable(q, true, false);

            // product_unit is loaded once before the loop, so the comparison uses its contents as
            // read at that point.
            foreach (System.Data.DataRow dr in dtUnitOld.Rows)
            {
                string unit = dr["unitvalue"].ToString();
                // DataTable.Select uses its own filter syntax, where a single quote is escaped by
                // doubling it, so the match does not break on units containing quotes.
                if (dtUnitNew.Select(" name = '" + unit.Replace("'", "''") + "'").Length == 0)
                {
                    q = " INSERT INTO product_unit ( name, data_created) VALUES (";
                    // The INSERT escapes the same text with AddSlashes and stamps data_created
                    // with NOW().
                    q = q + "'" + GVar.Db.AddSlashes(unit) + "', NOW() )";
                    GVar.Db.ExecuteNonQuery(q);
                }
            }
        }

        /// <summary>
        /// 레코드를 갱신합니다. 매가별관리사용시엔 필요한 데이터만.
        /// </summary>
        public bool UpdateRow_MutiPrice(System.Data.DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // With the HanForYu add-on, only users logged into office code 1 may save; others get
            // a message and false.
            if (GVar.ConfigDB.AddonHanForYu && GVar.LoginUser.OfficeCode != 1)
            {
                MessageBox.Show("상품등록/수정은 본사에서만 가능합니다.", "확인");
                return false;
            }

            // Validation always runs and may show its messages, but a failure stops the save only
            // when the caller has not set _isCheckedValidity.
            if (IsValidInput_MutiPrice(_dtRow) == false && _isCheckedValidity == false)
            {
                return false;
            }

            //상품마스타에 업데이트
            if (UpdateProductMastTable_MutiPrice(_dtRow) == false)
            {
                return false;
            }

            //상품디테일에 업데이트
            if (UpdateProductDetTable_MutiPrice(_dtRow) == false)
            {
                return false;
            }



            // The setting is compared as the string True; when it is set, the prices are also
            // pushed to the product_d row of every office.
            if (GVar.ConfigDB.GetValue("상품모든사업장적용(일반)", false.ToString()) == true.ToString())
            {
                if (UpdateProductDetTable_Muti_TotalOffice(_dtRow) == false)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 전지점 공용 상품의 디테일 디비를 업데이트합니다.
        /// </summary>
        /// <returns>트랜잭션 성공 or 실패</returns>
        public bool UpdateProductDetTable_Muti_TotalOffice(System.Data.DataRow _dtRow)  // _dtRow 사업장 디테일 디비 
        {
            // Writes the row's prices into product_d for every office code found in offices,
            // logging changes and recalculating box and set prices per office. Returns true only
            // when every office's UPDATE affected at least one row.
            System.Data.DataTable dtOffices;
            string q = string.Empty;

            bool result = false;

            string updateColumn = "code";

            result = false;

            q = "select code from offices group by code";       //사업장 전체가져오기
            dtOffices = m_db.GetDataTable(q, true, false);

            // No offices means nothing was written, and the method returns false.
            if (dtOffices.Rows.Count == 0)
            {
                return false;
            }

            // columnList is shared and is rebuilt here as the column set for the before and after
            // snapshots; sale_charge_code is snapshotted but not updated by this method.
            columnList.Clear();
            columnList.Add("buyprice");
            columnList.Add("saleprice");
            columnList.Add("baseprice");
            columnList.Add("sale_charge_code");

            // Rows without a code column but with DET_TABLE_PK are accepted by reading the product
            // key from that column instead.
            if(!_dtRow.Table.Columns.Contains("code") && _dtRow.Table.Columns.Contains(DET_TABLE_PK))
            {
                updateColumn = DET_TABLE_PK;
            }

            for (int i = 0; i < dtOffices.Rows.Count; i++)
            {
                var dr_office = dtOffices.Rows[i];

                string preQuery = string.Empty;
                //New Query
                StringBuilder sb = new StringBuilder();

                if (columnList.Count > 0)
                {
                    // The before snapshot is taken per office, keyed by product key and office
                    // code.
                    GetBeforeTable = GetUpdateQueryResult(DET_TABLE_NAME, columnList, int.Parse(_dtRow[updateColumn].ToString()), int.Parse(dr_office["code"].ToString()), 0);
                }

                q = "UPDATE product_d SET ";

                // With HanForYu, offices other than code 1 receive shifted prices: buyprice takes
                // the row's saleprice, and saleprice and baseprice take the row's baseprice.
                // Example: buy 800, sale 1000, base 1200 gives office 2 buy 1000, sale 1200, base
                // 1200.
                if (GVar.ConfigDB.AddonHanForYu && GMod.ConvertToInt(dr_office["code"]) != 1)
                {
                    m_db.UpdateAppendN(sb, "buyprice", _dtRow["saleprice"]);
                    m_db.UpdateAppendN(sb, "saleprice", _dtRow["baseprice"]);
                    m_db.UpdateAppendN(sb, "baseprice", _dtRow["baseprice"]);
                }
                else if (GVar.ConfigDB.AddonOneFood && GVar.LoginUser.OfficeCode == 1)
                {
                    var dr = m_db.GetDataRow(string.Format("SELECT * FROM office_x_product_fee WHERE pcode = {0} AND ocode = {1}", _dtRow[updateColumn], dr_office["code"]));
                    if (dr != null)
                    {
                        // The row's buyprice and the office's fee go to
                        // FnPrice.GetAddPercentPrice, and its result is stored as that office's
                        // buyprice.
                        m_db.UpdateAppendN(sb, "buyprice", FnPrice.GetAddPercentPrice(GMod.ConvertToDouble(_dtRow["buyprice"]),GMod.ConvertToDouble(dr["fee"])));
                    }
                    else
                    {
                        // Offices without a fee row get the row's buyprice unchanged.
                        m_db.UpdateAppendN(sb, _dtRow, "buyprice");
                    }
                    m_db.UpdateAppendN(sb, _dtRow, "saleprice");
                    m_db.UpdateAppendN(sb, _dtRow, "baseprice");
                }
                else
                {
                    m_db.UpdateAppendN(sb, _dtRow, "buyprice");
                    m_db.UpdateAppendN(sb, _dtRow, "saleprice");
                    m_db.UpdateAppendN(sb, _dtRow, "baseprice");
                }

                // data_updater is written for every office regardless of the branch above.
                m_db.UpdateAppendN(sb, _dtRow, "data_updater");

                // The WHERE clause matches the product key column DET_TABLE_PK and the current
                // office's ocode.
                sb.AppendFormat(" WHERE {0} = {1} and {2} = {3}", DET_TABLE_PK,_dtRow[updateColumn], "ocode", dr_office["code"]);
                q = q + sb.ToString();

                //Execute Query
                if (m_db.ExecuteNonQuery(q) <= 0)
                {
                    result = false;
                    break;
                }

                //수정전 & 수정후 데이터의 비교하여 기록
                if (columnList.Count > 0 && GetBeforeTable != null)
                {
                    GetAfterTable = GetUpdateQueryResult(DET_TABLE_NAME, columnList, int.Parse(_dtRow[updateColumn].ToString()), int.Parse(dr_office["code"].ToString()), 0);
                }

                if (GetBeforeTable != null && GetBeforeTable.Rows.Count > 0 && GetAfterTable != null && GetAfterTable.Rows.Count > 0)
                {
                    // One log entry is written per difference CompareBeforeAfter finds between the
                    // two snapshots.
                    GetProductLogTable = CompareBeforeAfter(GetBeforeTable, GetAfterTable, int.Parse(_dtRow[updateColumn].ToString()), int.Parse(dr_office["code"].ToString()), true, "", 0);
                }

                if (GetProductLogTable != null && GetProductLogTable.Rows.Count > 0)
                {
                    foreach (System.Data.DataRow dr in GetProductLogTable.Rows)
                    {
                        WriteUpdatedLog(dr, ProductTable.DET_TABLE_NAME, window_name, remarks, true);
                    }
                }

                // Clearing the shared tables keeps one office's snapshots from being compared
                // again for the next office.
                GetBeforeTable = null;
                GetAfterTable = null;
                GetProductLogTable = null;

                // bool.Parse throws FormatException if the stored setting is anything other than
                // True or False text.
                if (GVar.ConfigDB.AddonBoxManage2 && bool.Parse(GVar.ConfigDB.GetValue("신박스단가자동계산여부", "False")))
                {
                    AutoUpdateProductPrice_Boru_Box(_dtRow[updateColumn].ToString(), dr_office["code"].ToString());
                }

                // Box prices are recalculated for every office after its UPDATE; set prices only
                // when the set add-on and its setting, or AddonMarsaYn, are on.
                BoxAutoCal(m_db, int.Parse(_dtRow[updateColumn].ToString()), int.Parse(dr_office["code"].ToString()));

                if ((GVar.ConfigDB.AddonProductSet && bool.Parse(GVar.ConfigDB.GetValue("세트상품단가자동계산여부", "False"))) || GVar.ConfigDB.AddonMarsaYn)
                {
                    SetAutoCal(m_db, int.Parse(_dtRow[updateColumn].ToString()), int.Parse(dr_office["code"].ToString()));
                }

                // Set after each successful office, so true survives only when the loop ends
                // without a break.
                result = true;
            }

            if (result)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 신규 또는 수정 데이터를 검증합니다.
        /// </summary>
        public bool IsValidInput_MutiPrice(System.Data.DataRow _dtRow)
        {
            // Only the fields the multi-price screen writes to product_m are checked, each failure
            // showing LastInvalidErrMessage.
            if (IsValidCaseMaxLength(Properties.Resources.Str00085, "code2", _dtRow, 30) == false)  // 표준코드
            {
                MessageBox.Show(LastInvalidErrMessage);
                return false;
            }
            // This path caps pce_bcode1 at 50 characters, stricter than the 60 in
            // IsValidFieldMaxLength.
            if (IsValidCaseMaxLength(Properties.Resources.Str02921, "pce_bcode1", _dtRow, 50) == false)  // 바코드
            {
                MessageBox.Show(LastInvalidErrMessage);
                return false;
            }

            // prod_remarks is checked only when the row carries it; the master update stores it in
            // product_m.remarks.
            if (_dtRow.Table.Columns.Contains("prod_remarks"))
            {
                if (IsValidCaseMaxLength(Properties.Resources.Str00106, "prod_remarks", _dtRow, 100) == false)  // 메모
                {
                    MessageBox.Show(LastInvalidErrMessage);
                    return false;
                }
            }

            // code2 must also be unique in EDIT mode; this check shows no message of its own here.
            if (IsValidCaseUniq(Properties.Resources.Str00085, "code2", _dtRow, true, true, SaveMode.EDIT, "", false, false) == false)  // 표준코드
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 상품마스터 디비를 업데이트합니다.
        /// </summary>
        /// <returns>트랜잭션 성공 or 실패</returns>
        private bool UpdateProductMastTable_MutiPrice(System.Data.DataRow _dtRow)
        {
            // Updates only code2, norm, pce_bcode1, packqty and data_updater in product_m, plus
            // remarks and the hidden flags when present and allowed, and logs the differences.
            string q = string.Empty;

            //new Query
            StringBuilder sb = new StringBuilder();

            // The before snapshot is keyed by product code and the logged-in office.
            GetBeforeTable = GetUpdateQueryResult(MAST_TABLE_NAME, int.Parse(_dtRow["code"].ToString()), GVar.LoginUser.OfficeCode, 0);

            q = "UPDATE product_m SET ";

            // The three text columns go through UpdateAppendA and the numeric ones through
            // UpdateAppendN.
            m_db.UpdateAppendA(sb, _dtRow, "code2");
            m_db.UpdateAppendA(sb, _dtRow, "norm");
            m_db.UpdateAppendA(sb, _dtRow, "pce_bcode1");
            m_db.UpdateAppendN(sb, _dtRow, "packqty");
            m_db.UpdateAppendN(sb, _dtRow, "data_updater");

            //! 제품비고
            if (_dtRow.Table.Columns.Contains("prod_remarks"))
            {
                // This fragment starts with a comma, so it relies on the columns appended above
                // already being in the SET list.
                sb.Append(string.Format(", remarks = '{0}'", m_db.AddSlashes(_dtRow["prod_remarks"].ToString())));
            }

            // The hidden flags are written only with the Sellanex add-on and when the user passes
            // the INPUT authority check for that control.
            if(GVar.ConfigDB.AddonSellanex && GVar.Auth.CheckAuth("MultiPriceManageUC_ProductHidden", AuthorityType.INPUT, false, true, false))
            {
                //노출(매가별)
                if (_dtRow.Table.Columns.Contains("hidden"))
                {
                    m_db.UpdateAppendN(sb, _dtRow, "hidden");
                }
                //발주노출(매가별)
                if (_dtRow.Table.Columns.Contains("eord_hidden"))
                {
                    m_db.UpdateAppendN(sb, _dtRow, "eord_hidden");
                }
            }

            sb.AppendFormat(" WHERE {0} = {1}", "code", _dtRow["code"]);
            q = q + sb.ToString();

            //Execute Query
            if (m_db.ExecuteNonQuery(q) <= 0)
            {
                return false;
            }

            //수정전 & 수정후 데이터의 비교하여 기록
            GetAfterTable = GetUpdateQueryResult(MAST_TABLE_NAME, int.Parse(_dtRow["code"].ToString()),GVar.LoginUser.OfficeCode, 0);

            if (GetBeforeTable != null && GetBeforeTable.Rows.Count > 0 && GetAfterTable != null && GetAfterTable.Rows.Count > 0)
            {
                GetProductLogTable = CompareBeforeAfter(GetBeforeTable, GetAfterTable,  int.Parse(_dtRow["code"].ToString()),GVar.LoginUser.OfficeCode, false, "", 0);
            }

            if (GetProductLogTable != null && GetProductLogTable.Rows.Count > 0)
            {
                foreach (System.Data.DataRow dr in GetProductLogTable.Rows)
                {
                    WriteUpdatedLog(dr, ProductTable.MAST_TABLE_NAME, ProductTable.window_name, ProductTable.remarks, true);
                }
            }

            // The shared snapshot fields are cleared so the following detail update starts from
            // its own snapshots.
            GetBeforeTable = null;
            GetAfterTable = null;
            GetProductLogTable = null;

            return true;
        }

        /// <summary>
        /// 상품의 디테일 디비를 업데이트합니다.
        /// </summary>
        /// <returns>트랜잭션 성공 or 실패</returns>
        private bool UpdateProductDetTable_MutiPrice(System.Data.DataRow _dtRow)  // _dtRow 사업장 디테일 디비 
        {
            // Writes buyprice, saleprice, baseprice and data_updater to the single product_d row
            // named by the row's code and ocode columns, which must both hold integers.
            string q = string.Empty;

            //new Query
            StringBuilder sb = new StringBuilder();

            GetBeforeTable = GetUpdateQueryResult(DET_TABLE_NAME, int.Parse(_dtRow["code"].ToString()), int.Parse(_dtRow["ocode"].ToString()), 0);
        
            q = "UPDATE product_d SET ";

            m_db.UpdateAppendN(sb, _dtRow, "buyprice");
            m_db.UpdateAppendN(sb, _dtRow, "saleprice");
            m_db.UpdateAppendN(sb, _dtRow, "baseprice");
            m_db.UpdateAppendN(sb, _dtRow, "data_updater");

            sb.AppendFormat(" WHERE {0} = {1} and {2} = {3}", DET_TABLE_PK,_dtRow["code"], "ocode", _dtRow["ocode"]);
            q = q + sb.ToString();

            //Execute Query
            if (m_db.ExecuteNonQuery(q) <= 0)
            {
                return false;
            }

            // 박스 단가 재계산
            BoxAutoCal(m_db, int.Parse(_dtRow["code"].ToString()), int.Parse(_dtRow["ocode"].ToString()));
             
            // 세트 단가 재계산
            if ((GVar.ConfigDB.AddonProductSet && bool.Parse(GVar.ConfigDB.GetValue("세트상품단가자동계산여부", "False"))) || GVar.ConfigDB.AddonMarsaYn)
            {
                SetAutoCal(m_db, int.Parse(_dtRow["code"].ToString()), int.Parse(_dtRow["ocode"].ToString()));
            }

            //수정전 & 수정후 데이터의 비교하여 기록
            GetAfterTable = GetUpdateQueryResult(DET_TABLE_NAME, int.Parse(_dtRow["code"].ToString()), int.Parse(_dtRow["ocode"].ToString()), 0);

            if (GetBeforeTable != null && GetBeforeTable.Rows.Count > 0 && GetAfterTable != null && GetAfterTable.Rows.Count > 0)
            {
                GetProductLogTable = CompareBeforeAfter(GetBeforeTable, GetAfterTable, int.Parse(_dtRow["code"].ToString()), int.Parse(_dtRow["ocode"].ToString()), false, "", 0);
            }
            
            if (GetProductLogTable != null && GetProductLogTable.Rows.Count > 0)
            {
                foreach (System.Data.DataRow dr in GetProductLogTable.Rows)
                {
                    WriteUpdatedLog(dr, ProductTable.DET_TABLE_NAME, ProductTable.window_name, ProductTable.remarks, true);
                }
            }

            // Clearing the shared fields keeps a later write from comparing against this update's
            // tables.
            GetBeforeTable = null;
            GetAfterTable = null;
            GetProductLogTable = null;

            return true;
        }

        /// <summary>
        /// 매입단가 또는 판매단가를 업데이트합니다.
        /// </summary>
        public static bool SaveBasePrice(MjLib.DB.Database _db, double _Amount, int _Pcode, BizMode _BizMode)
        {
            //! 경리팩은 설치시 라이선스가 없기에 기준단가를 항시 수정할 수 있도록 받는다.
            if (GVar.License.bWelrarioAgencyYn == true)
            {
                return true;
            }

            if (GVar.ConfigDB.AddonHanForYu && GVar.LoginUser.OfficeCode != 1)
            {
                return true;
            }
            
            // Users without buy price edit rights skip the write in BUY mode only; sale price
            // writes do not check this flag.
            if (GVar.Auth.IsEditBuyPrice == false && _BizMode == BizMode.BUY)
            {
                return true;
            }

            string q = string.Empty;
            bool bTotalOffice;

            // Any stored value other than the exact text False turns on the all-office update.
            if (GVar.ConfigDB.GetValue("상품모든사업장적용(일반)", false.ToString()) == false.ToString())
            {
                bTotalOffice = false;
            }
            else
            {
                bTotalOffice = true;
            }

            int nOfficeCount = 0;
            J3Main.DbObject.OfficesTable _officesTable = new J3Main.DbObject.OfficesTable(_db);
            // The office count is used only to decide whether to show the all-office notice.
            nOfficeCount = GVar.Db.GetRowCount(_officesTable.TableName, "", false);

            // These locals share names with the snapshot fields used above and hide them within
            // this method.
            System.Data.DataTable GetBeforeTable = null;
            System.Data.DataTable GetAfterTable = null;
            System.Data.DataTable GetLogTable = null;

            // The shared columnList is rebuilt with the one column being written, then cleared
            // again after logging.
            columnList.Clear();

            if (_BizMode == BizMode.BUY)
            {
                columnList.Add("buyprice");
            }
            else
            {
                columnList.Add("saleprice");
            }

            // Office code 0 is passed to the snapshot and log calls in all-office mode, and the
            // login office otherwise.
            int office_code = 0;
            if (bTotalOffice == false)
            {
                office_code = GVar.LoginUser.OfficeCode;
            }

            if (columnList.Count > 0)
            {
                GetBeforeTable = GetUpdateQueryResult("product_d", columnList, _Pcode, office_code, 0);
            }

            q = "UPDATE product_d SET ";

            if (_BizMode == BizMode.BUY)
            {
                q = q + " buyprice = " + _Amount.ToString();
            }
            else
            {
                q = q + " saleprice = " + _Amount.ToString();
            }

            q = q + " ,data_updater = " + GVar.LoginUser.UserCode.ToString();

            // Without the ocode filter added below, the UPDATE changes every product_d row of the
            // product. Example: three offices change up to three rows.
            q = q + " where pcode = " + _Pcode.ToString();

            if (bTotalOffice)
            {
                //사업장이 여러 개이면 전지점 업데이트 안내
                if (nOfficeCount > 1)
                {
                     // The notice is shown before the UPDATE runs and only when more than one
                     // office exists.
                     MessageBox.Show(Properties.Resources.Str03943, Properties.Resources.Str03925);
                }
            }
            else
            {
                q = q + " and ocode = " + GVar.LoginUser.OfficeCode.ToString();
            }

            //Execute Query
            if (_db.ExecuteNonQuery(q) <= 0)
            {
                return false;
            }

            //수정전 & 수정후 데이터의 비교하여 기록
            if (columnList.Count > 0 && GetBeforeTable != null)
            {
                GetAfterTable = GetUpdateQueryResult("product_d", columnList, _Pcode, office_code, 0);
            }

            if (GetBeforeTable != null && GetBeforeTable.Rows.Count > 0 && GetAfterTable != null && GetAfterTable.Rows.Count > 0)
            {
                GetLogTable = CompareBeforeAfter(GetBeforeTable, GetAfterTable, _Pcode, office_code, true, "", 0);
            }

            if (GetLogTable != null && GetLogTable.Rows.Count > 0)
            {
                foreach (System.Data.DataRow dr in GetLogTable.Rows)
                {
                    WriteUpdatedLog(dr, ProductTable.DET_TABLE_NAME, ProductTable.window_name, ProductTable.remarks, true);
                }
            }

            columnList.Clear();

            // In all-office mode box and set prices are recalculated for each office code;
            // otherwise only for the login office.
            if (bTotalOffice)
            {
                string q_new = string.Empty;
                System.Data.DataTable dtOffices = null;

                q_new = "select code from offices group by code";       //사업장 전체가져오기
                dtOffices = _db.GetDataTable(q_new, true, false);

                if (dtOffices != null && dtOffices.Rows.Count > 0)
                {
                    for (int i = 0; i < dtOffices.Rows.Count; i++)
                    {
                        // 박스 단가 재계산
                        BoxAutoCal(_db, _Pcode, int.Parse(dtOffices.Rows[i]["code"].ToString()));
                        
                        if ((GVar.ConfigDB.AddonProductSet && bool.Parse(GVar.ConfigDB.GetValue("세트상품단가자동계산여부", "False"))) || GVar.ConfigDB.AddonMarsaYn)
                        {
                            SetAutoCal(_db, _Pcode, int.Parse(dtOffices.Rows[i]["code"].ToString()));
                        }
                    }
                }
            }
            else
            {
                BoxAutoCal(_db, _Pcode, GVar.LoginUser.OfficeCode);
                if ((GVar.ConfigDB.AddonProductSet && bool.Parse(GVar.ConfigDB.GetValue("세트상품단가자동계산여부", "False"))) || GVar.ConfigDB.AddonMarsaYn)
                {
                    SetAutoCal(_db, _Pcode, GVar.LoginUser.OfficeCode);
                }
            }

            return true;
        }

        /// <summary>
        /// 콤보박스 Reload 
        /// </summary>
        /// <returns></returns>
        public static J3Main.Modules.FillComboBoxUtil.FillComboBoxData GetFillComboBoxDataCnt()
        {
            J3Main.Modules.FillComboBoxUtil.FillComboBoxData fillComboBoxData = new J3Main.Modules.FillComboBoxUtil.FillComboBoxData();
            // The choices 2, 3, 4 and 5 are built as literal rows from dual, with the same text as
            // value and display.
            string q = " select "
                     + "  a.unitvalue, a.unitdisplay "
                     + " from "
                     + "  (select '2' as unitvalue, '2' as unitdisplay from dual "
                     + "  union all "
                     + "  select '3' as unitvalue, '3' as unitdisplay from dual "
                     + "  union all "
                     + "  select '4' as unitvalue, '4' as unitdisplay from dual "
                     + "  union all "
                     + "  select '5' as unitvalue, '5' as unitdisplay from dual) a "
                     + "  group by a.unitvalue, a.unitdisplay ";

            fillComboBoxData.FullSql = q;
            fillComboBoxData.ValueField = "unitvalue";
            fillComboBoxData.DisplayField = "unitdisplay";
            return fillComboBoxData;
        }
        /// <summary>
        /// 콤보박스 Reload PDA
        /// </summary>
        /// <returns></returns>
        public static J3Main.Modules.FillComboBoxUtil.FillComboBoxData GetFillComboBoxDataCnt_Pda()
        {
            J3Main.Modules.FillComboBoxUtil.FillComboBoxData fillComboBoxData = new J3Main.Modules.FillComboBoxUtil.FillComboBoxData();

            // The PDA variant offers 1, 3, 5 and 7 in the same value and display form.
            string q = " select "
                     + "  a.unitvalue, a.unitdisplay "
                     + " from "
                     + "  (select '1' as unitvalue, '1' as unitdisplay from dual "
                     + "  union all "
                     + "  select '3' as unitvalue, '3' as unitdisplay from dual "
                     + "  union all "
                     + "  select '5' as unitvalue, '5' as unitdisplay from dual "
                     + "  union all "
                     + "  select '7' as unitvalue, '7' as unitdisplay from dual) a "
                     + "  group by a.unitvalue, a.unitdisplay ";

            fillComboBoxData.FullSql = q;
            fillComboBoxData.ValueField = "unitvalue";
            fillComboBoxData.DisplayField = "unitdisplay";
            return fillComboBoxData;
        }

        /// <summary>
        /// 하나의 상품의 이미지 업로드
        /// </summary>
        /// <param name="_dtRow">상품 DataRow</param>
        /// <remarks>
        /// 변경된 이미지가 있을 때만 업로드합니다.
        /// </remarks>
        private void UpLoadProd(System.Data.DataRow _dtRow, bool _bMutilSaveYn = false)
        {
            // Becomes true once any of pic1_change to pic6_change equals 1; later checks are
            // skipped after that.
            bool bForeground = false;

            // Only the presence of pic1_change is tested; the other five change columns must then
            // exist and hold integers, or the lookup or int.Parse throws.
            if (_dtRow.Table.Columns.Contains("pic1_change"))
            {
                // UPLOAD only
                if (bForeground == false && int.Parse(_dtRow["pic1_change"].ToString()) == 1)
                {
                    bForeground = true;
                }
                if (bForeground == false && int.Parse(_dtRow["pic2_change"].ToString()) == 1)
                {
                    bForeground = true;
                }
                if (bForeground == false && int.Parse(_dtRow["pic3_change"].ToString()) == 1)
                {
                    bForeground = true;
                }
                if (bForeground == false && int.Parse(_dtRow["pic4_change"].ToString()) == 1)
                {
                    bForeground = true;
                }
                if (bForeground == false && int.Parse(_dtRow["pic5_change"].ToString()) == 1)
                {
                    bForeground = true;
                }
                if (bForeground == false && int.Parse(_dtRow["pic6_change"].ToString()) == 1)
                {
                    bForeground = true;
                }

                if (bForeground)
                {
                    // Upload runs once for the whole row, however many pictures changed.
                    BaseClasses.ModProdImage.Upload(_dtRow, _bMutilSaveYn, true);
                }
            }

           
        }

        public static string GetImageUri(string _sUri)
        {
            string sReturn = string.Empty;

            if (_sUri.Contains("file") == false)
            {
                sReturn = @"C:\" + _sUri;
            }
            else
            {
                sReturn = _sUri;
            }

            return sReturn;
        }

        #endregion
    }
}
