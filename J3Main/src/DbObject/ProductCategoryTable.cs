/*
 * Maintains a three-level product category tree (lv 0, 1, 2) in product_category on top of
 * TableBase, and builds the SQL that fills category combo boxes. InsertRow, UpdateRow and
 * DeleteRow each run IsValidInput or IsValidDelete first unless the caller says that was already
 * done. An insert then takes a generated code, and a new level-2 category is added to the office
 * assignment table. An update rewrites the row and then copies the new name into the cate1_name or
 * cate2_name column of the rows beneath it. The static combo builders share a display scheme based
 * on 3-character code2 segments, and can filter by the office's or customer's assigned categories.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Data;
using MjLib.DB;
using J3Main.BaseClasses;


namespace J3Main.DbObject
{
    /*
    상품소분류
     */
    //[03067 - [01213] 상품카테고리]
    class ProductCategoryTable : TableBase
    {
        /// <summary>
        /// Inclusive range for a code typed in on insert. CODE_MAX is also passed to GetNewCode
        /// when a code has to be generated.
        /// </summary>
        const int CODE_MIN = 1;
        const int CODE_MAX = 999999999;

        /// <summary>
        /// The static query helpers build their SQL from these constants because they have no
        /// instance and so no TableName or KeyField.
        /// </summary>
        const string MAST_TABLE_NAME = "product_category";
        const string MAST_TABLE_PK = "code";

        public ProductCategoryTable(Database _db) : base(_db, MAST_TABLE_NAME, MAST_TABLE_PK, true)
        {
            
        }

        /// <summary>
        /// SQL 문자열 리터럴에 넣을 값을 이스케이프한다.
        /// </summary>
        private static string EscapeSql(object _value)
        {
            // Calling ToString on null would throw, so null and DBNull both map to an empty
            // string.
            if (_value == null || _value == DBNull.Value)
            {
                return string.Empty;
            }

            // The result is meant to sit between single quotes. For example, O'Neil\x becomes
            // O''Neil\\x: each quote and each backslash is doubled, so neither can end the
            // literal.
            return _value.ToString().Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// DataRow한건을 DB에 Insert 한다.
        /// </summary>
        /// <param name="_dtRow">Insert할자료</param>
        /// <returns>정상수행된경우: true, 입력값오류 또는 DB오류: false</returns>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // Callers that already ran IsValidInput pass true, so the row is not validated twice.
            if (! _isCheckedValidity)
            {
                if (!IsValidInput(SaveMode.ADDNEW, _dtRow))
                {
                    return false;
                }
            }

            // A result of zero or less means no code was produced, and nothing is written.
            int basecode = GetNewCode(_dtRow, CODE_MAX);
            if(basecode <= 0)
            {
                return false;
            }

            if(!InsertProdductCategoryTable(_dtRow, basecode))
            {
                return false;
            }

            // Only level-2 categories are added to the per-office assignments. lv is compared as
            // text, so the row must hold exactly 2.
            if(_dtRow["lv"].ToString() == "2")
            {
                SaveOfficeXProductCategory(_dtRow);
            }

            return true;
        }

        private bool InsertProdductCategoryTable(DataRow _dtRow, int _code)
        {
            string strSql = string.Empty;
            System.Text.StringBuilder sbWhere = new System.Text.StringBuilder();

            // The column list and the VALUES list are built side by side. Each conditional column
            // here needs a value appended under the same flag and at the same position below, or
            // the column and value counts no longer match.
            strSql = "INSERT INTO product_category (";
            strSql += " code, parent_code, code2, name, lv, cate1_name, cate2_name, remarks";
            strSql += " , data_created, data_creator, data_updater";

            if (GVar.ConfigDB.AddonGarmelin)
            {
                strSql += " , custpriceyn";
            }

            if (GVar.ConfigDB.AddonWeblink)//주문서에서만
            {
                strSql += " , ordnouseyn, ordlineup";
            }

            strSql += " , sort";
            strSql += " ) VALUES (";

            // The generated code goes first to match the code column, instead of any code typed
            // into the row.
            m_db.InsertAppendN(sbWhere, _code);

            // parent_code must hold an integer, because int.Parse throws on an empty value. A
            // parent of 0 marks a top-level row and is written as null, so 0 is never stored as a
            // parent reference.
            if (int.Parse(_dtRow["parent_code"].ToString()) == 0)
            {
                m_db.InsertAppendN(sbWhere, "null");
            }
            else
            {
                m_db.InsertAppendN(sbWhere, _dtRow["parent_code"]);
            }

            m_db.InsertAppendA(sbWhere, _dtRow["code2"]);
            m_db.InsertAppendA(sbWhere, _dtRow["name"]);
            m_db.InsertAppendN(sbWhere, _dtRow["lv"]);
            m_db.InsertAppendA(sbWhere, _dtRow["cate1_name"]);
            m_db.InsertAppendA(sbWhere, _dtRow["cate2_name"]);
            m_db.InsertAppendA(sbWhere, _dtRow["remarks"]);
            // The creation time comes from the database's NOW(), not from the row.
            m_db.InsertAppendN(sbWhere, "NOW()");

            m_db.InsertAppendN(sbWhere, _dtRow["data_creator"]);
            m_db.InsertAppendN(sbWhere, _dtRow["data_updater"]);

            // Same flags and same order as the conditional columns in the column list.
            if (GVar.ConfigDB.AddonGarmelin)
            {
                m_db.InsertAppendN(sbWhere, _dtRow["custpriceyn"]);
            }

            if (GVar.ConfigDB.AddonWeblink)//주문서에서만
            {
                m_db.InsertAppendN(sbWhere, _dtRow["ordnouseyn"]);
                m_db.InsertAppendN(sbWhere, _dtRow["ordlineup"]);
            }

            // sort is the last value, matching the final sort column.
            m_db.InsertAppendA(sbWhere, _dtRow["sort"]);

            // Closes the VALUES list that strSql opened.
            sbWhere.Append(")");

            strSql += sbWhere.ToString();
            // An insert that affects zero rows counts as a failure, just like an error result.
            if (m_db.ExecuteNonQuery(strSql) <= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// DataRow한건을 DB에 Update 한다.
        /// </summary>
        /// <param name="_dtRow">Update할자료</param>
        /// <returns>정상수행된경우: true, 입력값오류 또는 DB오류: false</returns>
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity)
            {
                if (!IsValidInput(SaveMode.EDIT, _dtRow))
                {
                    return false;
                }
            }

            // The category's own row is written first. Its name is then copied into the cached
            // name columns of the rows beneath it.
            if(!UpdateProductCategoryTable(_dtRow))
            {
                return false;
            }

            if (!UpdateProductCategoryItemTable(_dtRow))
            {
                return false;
            }

            return true;
        }

        private bool UpdateProductCategoryTable(DataRow _dtRow)
        {
            string strSql = string.Empty;
            System.Text.StringBuilder sbWhere = new System.Text.StringBuilder();

            // Only descriptive columns change. code, code2, lv and parent_code are never updated
            // here, so this method cannot move a category in the tree.
            strSql = "UPDATE product_category SET ";

            m_db.UpdateAppendA(sbWhere, _dtRow, "name");
            m_db.UpdateAppendA(sbWhere, _dtRow, "cate1_name");
            m_db.UpdateAppendA(sbWhere, _dtRow, "cate2_name");
            m_db.UpdateAppendA(sbWhere, _dtRow, "remarks");
            m_db.UpdateAppendN(sbWhere, _dtRow, "data_updater");
            if (GVar.ConfigDB.AddonGarmelin)
            {
                m_db.UpdateAppendN(sbWhere, _dtRow, "custpriceyn");
            }

            if (GVar.ConfigDB.AddonWeblink)//주문서에서만
            {
                m_db.UpdateAppendN(sbWhere, _dtRow, "ordnouseyn");
                m_db.UpdateAppendN(sbWhere, _dtRow, "ordlineup");
            }

            m_db.UpdateAppendA(sbWhere, _dtRow, "sort");
            // The key value is formatted into the WHERE clause without quotes, so it has to be
            // numeric text.
            sbWhere.AppendFormat(" WHERE {0}={1}", MAST_TABLE_PK, _dtRow[MAST_TABLE_PK]);

            strSql += sbWhere.ToString();

            // This also fails when no row has the code, because zero affected rows counts as
            // failure.
            if (m_db.ExecuteNonQuery(strSql) <= 0)
            {
                return false;
            }

            return true;
        }

        private bool UpdateProductCategoryItemTable(DataRow _dtRow)
        {
            // lv decides which cached name column of the descendants is refreshed. Any other
            // level, such as 2, has no branch here and returns true without running SQL.
            string lv = _dtRow["lv"].ToString();
            if (lv == "0") //대분류
            {
                string strSql = string.Empty;
                string strWhere = string.Empty;
                System.Text.StringBuilder sbWhere = new System.Text.StringBuilder();

                strSql = "UPDATE product_category SET ";

                // The union selects grandchildren (rows whose parent is a child of this code) and
                // direct children. For example, with top code 10, child 20 (parent 10) and
                // grandchild 30 (parent 20), the list is 30 and 20, and both get cate1_name set to
                // the new name.
                strWhere = "  where ";
                strWhere += " code in ( ";
                strWhere += " select a.code from ( ";
                strWhere += " select code from product_category ";
                strWhere += " where ";
                strWhere += " parent_code in ( ";
                strWhere += " select code from product_category ";
                strWhere += " where  ";
                strWhere += " code in (select code from product_category ";
                strWhere += " where ";
                strWhere += " parent_code = {0})) ";

                strWhere += " union all ";

                strWhere += " select code from product_category ";
                strWhere += " where ";
                strWhere += " code in (select code from product_category ";
                strWhere += " where ";
                strWhere += " parent_code = {0})) a) ";

                // The SET part comes first. The new name is escaped because it sits inside quotes.
                sbWhere.AppendFormat(" {0} = '{1}'", "cate1_name", EscapeSql(_dtRow["name"]));
                // strWhere is used as a format string, so both of its {0} placeholders receive the
                // category code.
                sbWhere.AppendFormat(strWhere, _dtRow[MAST_TABLE_PK]);

                strSql += sbWhere.ToString();

                // The test is < 0 rather than <= 0 because a top category with no children updates
                // zero rows, and that counts as success.
                if (m_db.ExecuteNonQuery(strSql) < 0)
                {
                    return false;
                }
            }
            else if(lv == "1") //중분류
            {
                string strSql = string.Empty;
                System.Text.StringBuilder sbWhere = new System.Text.StringBuilder();

                strSql = "UPDATE product_category SET ";

                // A middle category copies its name only into cate2_name of its direct children.
                // It has no grandchildren to reach.
                sbWhere.AppendFormat(" {0} = '{1}'", "cate2_name", EscapeSql(_dtRow["name"]));
                sbWhere.AppendFormat(" WHERE {0}={1}", "parent_code", _dtRow[MAST_TABLE_PK]);

                strSql += sbWhere.ToString();

                // Zero rows is also accepted here, for a middle category without children.
                if (m_db.ExecuteNonQuery(strSql) < 0)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 상품대분류를 삭제한다. DELETE ... RESTRICT
        /// </summary>
        /// <param name="_code">삭제할 상품대분류코드</param>
        /// <returns>정상수행된경우: true, DB오류: false</returns>
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity)
            {
                if (!IsValidDelete(_code))
                {
                    return false;
                }
            }

            // Discount and customer assignment rows for the code are removed before the category
            // itself, and their counts are ignored. A code that has none of these rows still goes
            // on to the main delete.
            m_db.ExecuteDeleteN("product_category_dc", "prod_cate_code", _code);
            m_db.ExecuteDeleteN("customer_x_product_category", "prod_cate_code", _code);

            // Only the category delete decides success. On failure the message is shown here and
            // the caller gets only false.
            if (m_db.ExecuteDeleteN(MAST_TABLE_NAME, MAST_TABLE_PK, _code) <= 0)
            {
                MessageBox.Show(global::J3Main.Properties.Resources.MSG_DEL_FAIL);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 주어진 코드를 삭제해도 되는지 여부를 반환한다.
        /// </summary>
        /// <param name="_code">코드</param>
        /// <returns>주어진 코드가 삭제 가능하면 true, 불가능하면 false</returns>
        public override bool IsValidDelete(string _code)
        {
            // The base checks run first, so their rejection takes precedence over the checks
            // below.
            if(!base.IsValidDelete(_code))
            {
                return false;
            }

            //코드가 1일때는 기본 데이터이므로 지울수 없다.
            if(_code == "1")
            {
                System.Windows.MessageBox.Show(global::J3Main.Properties.Resources.MSG_DONT_DEL_DEF_DATA);
                return false;
            }

            // Each entry is a table, its referencing column and a display label. The check covers
            // products that use the category and child categories whose parent_code is this code.
            string[,] arrTables = new string[,]
            { 
                { "product_m", "prod_cate_code", J3Main.Properties.Resources.Str02991}
                , { MAST_TABLE_NAME, "parent_code", J3Main.Properties.Resources.Str02102 }
            };
            if (!IsOkForeignKeyChecks(_code, arrTables, false))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 입력이 올바른지 검사한다.
        /// </summary>
        /// <param name="_saveMode">저장모드</param>
        /// <param name="_dtRow">자료가 있는 DataRow</param>
        /// <returns>입력이 모두 올바르면 true, 그렇지 않으면 false</returns>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            //---------------------------------------------------
            // 기본 입력검사 각종사항
            //---------------------------------------------------
            if (!base.IsValidInput(_saveMode, _dtRow))
            {
                return false;
            }

            //---------------------------------------------------
            // 필드길이제한 검사 
            //---------------------------------------------------
            if (!IsValidFieldMaxLength(_dtRow))
            {
                return false;
            }

            //---------------------------------------------------
            // 상품대분류명 
            //---------------------------------------------------
            if (!IsValidCaseRequired(J3Main.Properties.Resources.Str00847, "name", _dtRow))
            {
                return false;
            }
            // The name must be unique. _saveMode is passed through so the check can tell an insert
            // from an edit of the same row.
            if (!IsValidCaseUniq(J3Main.Properties.Resources.Str00847, "name", _dtRow, true, true, _saveMode))
            {
                return false;
            }

            //---------------------------------------------------
            // 기본키 
            //---------------------------------------------------
            //상품대분류코드 

            if (_saveMode == SaveMode.ADDNEW)
            {
                // A blank key on insert is allowed and left to GetNewCode in InsertRow. A typed
                // key must lie in 1..999999999 and must not exist yet.
                if (_dtRow[KeyField] != DBNull.Value)
                {
                    if (!IsValidCaseRange(J3Main.Properties.Resources.Str00270, KeyField, _dtRow, CODE_MIN, CODE_MAX))
                    {
                        return false;
                    }
                    if (!IsValidCaseUniq(J3Main.Properties.Resources.Str00270, KeyField, _dtRow, false, false, _saveMode))
                    {
                        return false;
                    }
                }
            }
            //---------------------------------------------------

            return true;
        }

        /// <summary>
        /// 필드의 최대길이제한 검사
        /// </summary>
        /// <param name="_dtRow"></param>
        /// <returns></returns>
        bool IsValidFieldMaxLength(DataRow _dtRow)
        {
            // The limits are name 50, remarks 100 and sort 3 characters. With three characters,
            // sort is at most 999, which is the same value the combo queries give an empty sort,
            // so blank sorts rank with the largest possible value.
            if (!IsValidCaseMaxLength(J3Main.Properties.Resources.Str00086, "name", _dtRow, 50))
            {
                return false;
            }
            if (!IsValidCaseMaxLength(J3Main.Properties.Resources.Str00126, "remarks", _dtRow, 100))
            {
                return false;
            }
            if (!IsValidCaseMaxLength("정렬순서", "sort", _dtRow, 3))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 새로운 DataRow를 생성하고, Insert모드와 부모Table의 ReadOnly기본필드들을 복사해온다.
        /// </summary>
        /// <param name="_dtTable">새로운 row의 원조 Table</param>
        /// <returns>Insert모드 및 부모테이블필드가 복사된 새로운 DataRow</returns>
        public override DataRow GetNewRow(DataTable _dtTable)
        {
            // Adds nothing to the row the base class creates.
            DataRow dr = base.GetNewRow(_dtTable);

            return dr;
        }

        /// <summary>
        /// 코드에 해당하는 이름을 반환
        /// </summary>
        /// <param name="_code">코드</param>
        /// <returns>코드에 해당하는 이름</returns>
        public static string GetName(string _code, Database _db)
        {
            // The code is escaped and quoted. The result is whatever ExecuteScalar returns for the
            // first column of the first row.
            string strSql = string.Format("select name from {0} where code = '{1}'", MAST_TABLE_NAME, EscapeSql(_code));

            return _db.ExecuteScalar(strSql, false);
        }

        /// <summary>
        /// 데이타베이스에서 상품대분류테이블에 해당한 코드, 상품대분류명에 대해 FillComboBoxUtil.FillComboBoxData를 반환한다
        /// </summary>
        /// <returns>상품대분류테이블에 대해 FillComboBoxUtil.FillComboBoxData Class의 object로 반환한다</returns>
        public static J3Main.Modules.FillComboBoxUtil.FillComboBoxData GetFillComboBoxData(bool bOfficeXP = true, int _iOcode = -1)
        {
            bool bProudctCategory = false;
            string sql;
            int iOfficeCode;

            // -1, the default, means the logged-in user's office.
            if(_iOcode == -1)
            {
                iOfficeCode = GVar.LoginUser.OfficeCode;
            }
            else
            {
                iOfficeCode = _iOcode;
            }

            // Office filtering applies only when the caller allows it, the setting (default False)
            // is true, and the office has at least one assigned category. Otherwise every category
            // is listed. bool.Parse throws if the setting holds text other than true or false.
            if (bOfficeXP && bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품소분류만검색", "False")))
                bProudctCategory = GetOfficeXProudctCateogry(iOfficeCode);

            J3Main.Modules.FillComboBoxUtil.FillComboBoxData oc = new Modules.FillComboBoxUtil.FillComboBoxData();
            sql = "";

            // Selects the office's assigned categories plus the lv 0 and lv 1 rows whose 3- or
            // 6-character code2 prefix matches an assigned category, so each assigned entry
            // appears under its parents. Duplicates from UNION ALL inside IN never repeat an
            // output row.
            if(bProudctCategory)
            {
                // code2 holds one 3-character segment per level. For code2 001002003: lv 0 gives
                // value 001 shown as "001 name", lv 1 gives 001002 shown indented as "002 name",
                // and lv 2 gives 001002003 shown further indented as "003 name".
                sql = " SELECT CASE lv WHEN 0 THEN ";
                sql += " LEFT(code2,3) WHEN 1 THEN ";
                sql += " LEFT(code2,6) WHEN 2 THEN code2 ELSE code2 END AS code2_sub, CASE lv WHEN 0 THEN CONCAT( ";
                sql += " LEFT(code2,3),' ',name) WHEN 1 THEN CONCAT('  ', MID(code2,4,3),' ',name) WHEN 2 THEN CONCAT('    ', ";
                sql += " RIGHT(code2,3),' ',name) ELSE name END AS name ";
                sql += " FROM product_category ";
                sql += " WHERE code IN ( ";
                sql += " select prod_cate_code as code from office_x_product_category where ocode = " + iOfficeCode.ToString();
                
                sql += " UNION ALL ";
                sql += " SELECT code ";
                sql += " FROM product_category ";
                sql += " WHERE ";
                sql += " LEFT(code2,3) IN ( ";
                sql += " SELECT ";
                sql += " LEFT(code2,3) ";
                sql += " FROM product_category ";
                sql += " WHERE code IN ( ";
                sql += " select prod_cate_code as code from office_x_product_category where ocode = " + iOfficeCode.ToString();
                sql += " )) AND lv = 0  ";
                
                sql += " UNION ALL ";
                sql += " SELECT code ";
                sql += " FROM product_category ";
                sql += " WHERE ";
                sql += " LEFT(code2,6) IN ( ";
                sql += " SELECT ";
                sql += " LEFT(code2,6) ";
                sql += " FROM product_category ";
                sql += " WHERE code IN ( ";
                sql += " select prod_cate_code as code from office_x_product_category where ocode = " + iOfficeCode.ToString();
                sql += " )) AND lv = 1) ";
                // Rows are grouped by the first six code2 characters. lv then puts a parent before
                // its children, then the numeric sort applies (empty counts as 999), and finally
                // the last segment.
                sql += " ORDER BY substring(code2, 1, 6), lv, CAST(case when sort='' then 999 ELSE sort end AS unsigned), substring(code2, 7, 9) ";
            }
            else
            {
                sql = " select ";
                sql += " case lv ";
                sql += " when 0 then left(code2,3) ";
                sql += " when 1 then left(code2,6) ";
                sql += " when 2 then code2 ";
                sql += " else ";
                sql += " code2 ";
                sql += " end as code2_sub, ";
                sql += " case lv  ";
                sql += " when 0 then concat(left(code2,3),' ',name) ";
                sql += " when 1 then concat('  ',mid(code2,4,3),' ',name) ";
                sql += " when 2 then concat('    ',right(code2,3),' ',name)  ";
                sql += " else  ";
                sql += " name ";
                sql += " end as name ";
                sql += " from product_category ";
                sql += " ORDER BY substring(code2, 1, 6), lv, CAST(case when sort='' then 999 ELSE sort end AS unsigned), substring(code2, 7, 9) ";
            }


            // FullSql carries its own ORDER BY, so SqlOrderBy stays unset. The values are code2
            // prefixes, not category codes.
            oc.FullSql = sql;
            oc.ValueField = "code2_sub";
            oc.DisplayField = "name";

            return oc;
        }

        /// <summary>
        /// 거래처에 지정된 상품분류만 조회한다.
        /// </summary>
        /// <param name="_iOcode">사업장별로 조회</param>
        /// <returns></returns>
        public static J3Main.Modules.FillComboBoxUtil.FillComboBoxData GetFillComboBoxData_CustPCategory(int _ccode, int _biztype, int _iOcode = -1)
        {
            bool bProudctCategory = false;
            string sql;
            int iOfficeCode;

            if (_iOcode == -1)
            {
                iOfficeCode = GVar.LoginUser.OfficeCode;
            }
            else
            {
                iOfficeCode = _iOcode;
            }

            // Unlike the other overload, there is no caller switch: the office filter depends only
            // on the setting and on whether the office has assignments.
            if (bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품소분류만검색", "False")))
                bProudctCategory = GetOfficeXProudctCateogry(iOfficeCode);

            J3Main.Modules.FillComboBoxUtil.FillComboBoxData oc = new Modules.FillComboBoxUtil.FillComboBoxData();
            sql = " select ";
            sql += " case lv ";
            sql += " when 0 then left(code2,3) ";
            sql += " when 1 then left(code2,6) ";
            sql += " when 2 then code2 ";
            sql += " else ";
            sql += " code2 ";
            sql += " end as code2_sub, ";
            sql += " case lv  ";
            sql += " when 0 then concat(left(code2,3),' ',name) ";
            sql += " when 1 then concat('  ',mid(code2,4,3),' ',name) ";
            sql += " when 2 then concat('    ',right(code2,3),' ',name)  ";
            sql += " else ";
            sql += " name ";
            sql += " end as name ";
            sql += " from product_category ";
            sql += " where ";
            sql += " code in ( ";
            // Takes the categories assigned to the customer for this ccode and biztype. When
            // office filtering is on, the inner join keeps only those that are also assigned to
            // the office.
            sql += " select a.prod_cate_code as code from customer_x_product_category as a ";
            if(bProudctCategory)
            {
                sql += " inner join office_x_product_category as b on a.prod_cate_code = b.prod_cate_code and b.ocode = " + iOfficeCode.ToString();
            }
            sql += " where a.ccode = " + _ccode.ToString() + " and a.biztype = " + _biztype.ToString();

            // The next two parts add the lv 0 parents by 3-character prefix and the lv 1 parents
            // by 6-character prefix of the customer's categories. Each part repeats the same
            // optional office join so the parents follow the same filter.
            sql += " union all ";
            sql += " select code from product_category ";
            sql += " where ";
            sql += " left(code2,3) in (select left(code2,3)from product_category where code in  ";
            sql += " (select a.prod_cate_code from customer_x_product_category as a ";
            
            if (bProudctCategory)
            {
                sql += " inner join office_x_product_category as b on a.prod_cate_code = b.prod_cate_code and b.ocode = " + iOfficeCode.ToString();
            }
            sql += " where a.ccode = " + _ccode.ToString() + " and a.biztype = " + _biztype.ToString();
            sql += " )) ";
            sql += " and lv = 0 ";

            sql += " union all ";
            sql += " select code from product_category ";
            sql += " where ";
            sql += " left(code2,6) in (select left(code2,6)from product_category where code in  ";
            sql += " (select a.prod_cate_code from customer_x_product_category as a ";

            if (bProudctCategory)
            {
                sql += " inner join office_x_product_category as b on a.prod_cate_code = b.prod_cate_code and b.ocode = " + iOfficeCode.ToString();
            }
            sql += " where a.ccode = " + _ccode.ToString() + " and a.biztype = " + _biztype.ToString();
            sql += " )) ";
            sql += " and lv = 1 ";

            // Closes the code IN list opened before the first part.
            sql += " ) ";
            sql += " ORDER BY substring(code2, 1, 6), lv, CAST(case when sort='' then 999 ELSE sort end AS unsigned), substring(code2, 7, 9) ";

            oc.FullSql = sql;
            oc.ValueField = "code2_sub";
            oc.DisplayField = "name";

            return oc;
        }

        /// <summary>
        /// 데이타베이스에서 상품대분류테이블에 해당한 코드, 상품대분류명에 대해 FillComboBoxUtil.FillComboBoxData를 반환한다
        /// </summary>
        /// <returns>상품대분류테이블에 대해 FillComboBoxUtil.FillComboBoxData Class의 object로 반환한다</returns>
        public static J3Main.Modules.FillComboBoxUtil.FillComboBoxData GetFillComboBoxData(int _lv)
        {
            J3Main.Modules.FillComboBoxUtil.FillComboBoxData oc = new Modules.FillComboBoxUtil.FillComboBoxData();

            string sql = " SELECT * ";
            sql += "FROM ";
            sql += "product_category AS a ";
            // Lists a single level. The value is the full code2, and ordering is set through
            // SqlOrderBy instead of inside FullSql.
            sql += "WHERE lv = " + _lv.ToString();
            oc.FullSql = sql;
            oc.ValueField = "code2";
            oc.DisplayField = "name";
            oc.SqlOrderBy = "code2";

            return oc;
        }

        //사업장별로 상품 소분류가 지정되어 있는지 체크
        public static bool GetOfficeXProudctCateogry(int _iOcode = -1)
        {
            string sql = string.Empty;
            int iOfficeCode;

            if (_iOcode == -1)
            {
                iOfficeCode = GVar.LoginUser.OfficeCode;
            }
            else
            {
                iOfficeCode = _iOcode;
            }

            // Any row for the office means it has a restricted category list. A null result from
            // GetDataTable is treated the same as no rows.
            sql = "select * from office_x_product_category where ocode = " + iOfficeCode.ToString();

            DataTable dt = GVar.Db.GetDataTable(sql, true, false);
            if(dt == null)
            {
                return false;
            }
            
            if(dt.Rows.Count == 0)
            {
                return false;
            }

            return true;
        }

        //사업자별로 지정된 상품카테고리를 저장
        private static void SaveOfficeXProductCategory(DataRow _dtRow)
        {
            string strSql = string.Empty;
            DataTable dt = null;

            // Lists each office that already has assignments, once. HAVING COUNT > 0 holds for
            // every group. The alias code lets the loop read the column through MAST_TABLE_PK.
            strSql = " SELECT ocode AS code FROM office_x_product_category";
            strSql += " GROUP BY ocode";
            strSql += " HAVING COUNT(ocode) > 0";
                        
            dt = GVar.Db.GetDataTable(strSql, true, false);

            // Offices without assignments are not touched, because giving one a row would switch
            // it from the full list to a filtered list in the combo builders. Offices that are
            // already filtered get the new category so it stays visible to them.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                strSql = "select count(*) from office_x_product_category";
                strSql += " where";
                strSql += " ocode = " + dt.Rows[i][MAST_TABLE_PK]?.ToString();
                strSql += " and prod_cate_code = " + _dtRow[MAST_TABLE_PK]?.ToString();

                // Inserts only when the office and category pair is absent, so running this again
                // for the same category adds no duplicates.
                if(int.Parse(GVar.Db.ExecuteScalar(strSql, false)) == 0)
                {
                    strSql = "";
                    strSql = " INSERT INTO office_x_product_category ";
                    strSql += "  (ocode, prod_cate_code, data_created, data_creator) ";
                    strSql += "  VALUES ( ";
                    strSql += dt.Rows[i][MAST_TABLE_PK]?.ToString();
                    strSql += ", " + _dtRow[MAST_TABLE_PK]?.ToString();
                    strSql += ", NOW()";
                    // The creator is the logged-in user, not the row's data_creator.
                    strSql += ", " + GVar.LoginUser.UserCode.ToString();
                    strSql += ")";

                    GVar.Db.ExecuteNonQuery(strSql);
                }
            }
        }

        /// <summary>
        /// 소분류카테고리의 맥스코드의 최저값을 가져옴
        /// </summary>
        /// <returns></returns>
        public static string GetCateGoryMinValue()
        {
            string strSql = string.Empty;
            string returnValue = "-1";

            DataTable dt = null;

            strSql = "";
            strSql += " select ";
            // IFNULL turns an empty set of lv 2 rows into -1. For example, lv 2 codes 15, 7 and 30
            // give "7". -1 is also returned when the query yields no table or not exactly one row,
            // and the value is always returned as text.
            strSql += " ifnull(min(code),-1) as ret ";
            strSql += " from product_category ";
            strSql += " where ";
            strSql += " lv = 2 ";

            dt = GVar.Db.GetDataTable(strSql, true, false);

            if (dt == null)
            {
                return returnValue;
            }

            if (dt.Rows.Count == 1)
            {
                returnValue = dt.Rows[0]["ret"].ToString();
            }

            return returnValue;
        }

        /// <summary>
        /// 직영몰 매칭 테이블에서 사용
        /// </summary>
        /// <returns></returns>
        public static J3Main.Modules.FillComboBoxUtil.FillComboBoxData GetFillComboBoxData_Shop()
        {
            J3Main.Modules.FillComboBoxUtil.FillComboBoxData oc = new Modules.FillComboBoxUtil.FillComboBoxData();
            string sql = "";
            sql = " select ";
            sql += " case lv ";
            sql += " when 0 then left(code2,3) ";
            sql += " when 1 then left(code2,6) ";
            sql += " when 2 then code2 ";
            sql += " else ";
            sql += " code2 ";
            sql += " end as code2_sub, ";
            sql += " case lv  ";
            sql += " when 0 then concat(left(code2,3),' ',name) ";
            sql += " when 1 then concat('  ',mid(code2,4,3),' ',name) ";
            sql += " when 2 then concat('    ',right(code2,3),' ',name)  ";
            sql += " else  ";
            sql += " name ";
            sql += " end as name ";
            sql += " from product_category ";
            // Leaves out lv 2, so only top and middle categories appear. Sorting by code2_sub puts
            // 001 before 001002, and that before 002, so each middle category follows its parent.
            sql += " where lv <> 2 ";
            sql += " order by code2_sub ";

            oc.FullSql = sql;
            oc.ValueField = "code2_sub";
            oc.DisplayField = "name";

            return oc;
        }


        /// <summary>
        /// 사업장별 코드의상품대분류 정보를 반환한다.
        /// </summary>
        /// <returns></returns>
        public static J3Main.Modules.FillComboBoxUtil.FillComboBoxData GetFillComboBoxData_OfficePCategory(bool bOfficeXP = true, int _iOcode = -1)
        {
            bool bProudctCategory = false;
            string sql;
            int iOfficeCode;

            if (_iOcode == -1)
            {
                iOfficeCode = GVar.LoginUser.OfficeCode;
            }
            else
            {
                iOfficeCode = _iOcode;
            }

            if (bOfficeXP && bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품소분류만검색", "False")))
                bProudctCategory = GetOfficeXProudctCateogry(iOfficeCode);

            J3Main.Modules.FillComboBoxUtil.FillComboBoxData oc = new Modules.FillComboBoxUtil.FillComboBoxData();
            sql = "";
            if(bProudctCategory)
            {
                // Both branches alias the table as p because SqlOrderBy refers to p.code2. Only lv
                // 2 rows are listed, and the value is the category code.
                sql = "SELECT ";
                sql += "p.code as code, p.name as name ";
                sql += "FROM ";
                sql += "product_category AS p ";
                // The join keeps only level-2 categories assigned to the office.
                sql += "INNER JOIN office_x_product_category AS x ";
                sql += "ON p.code = x.prod_cate_code ";
                sql += "WHERE lv = 2 AND x.ocode = " + iOfficeCode.ToString();
            }
            else
            {
                sql = "SELECT ";
                sql += "code, name ";
                sql += "FROM ";
                sql += "product_category AS p ";
                sql += "WHERE lv = 2";
            }

            

            oc.FullSql = sql;
            oc.DisplayField = "name";
            oc.ValueField = MAST_TABLE_PK;
            oc.SqlOrderBy = "p.code2 asc";

            return oc;
        }

        public static J3Main.Modules.FillComboBoxUtil.FillComboBoxData GetFillComboBoxData_AllPCategory(bool bOfficeXP = true, int _iOcode = -1)
        {
            bool bProudctCategory = false;
            string sql;
            int iOfficeCode;

            if (_iOcode == -1)
            {
                iOfficeCode = GVar.LoginUser.OfficeCode;
            }
            else
            {
                iOfficeCode = _iOcode;
            }

            if (bOfficeXP && bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품소분류만검색", "False")))
                bProudctCategory = GetOfficeXProudctCateogry(iOfficeCode);

            J3Main.Modules.FillComboBoxUtil.FillComboBoxData oc = new Modules.FillComboBoxUtil.FillComboBoxData();
            
            sql = "";
            if(bProudctCategory)
            {
                // Uses the same office-filtered set and ordering as GetFillComboBoxData, but the
                // value column is the category code instead of a code2 prefix.
                sql = " SELECT code";
                sql += " , CASE lv WHEN 0 THEN CONCAT( ";
                sql += " LEFT(code2,3),' ',name) WHEN 1 THEN CONCAT('  ', MID(code2,4,3),' ',name) WHEN 2 THEN CONCAT('    ', ";
                sql += " RIGHT(code2,3),' ',name) ELSE name END AS name ";
                sql += " FROM product_category ";
                sql += " WHERE code IN ( ";
                sql += " select prod_cate_code as code from office_x_product_category where ocode = " + iOfficeCode.ToString();

                sql += " UNION ALL ";
                sql += " SELECT code ";
                sql += " FROM product_category ";
                sql += " WHERE ";
                sql += " LEFT(code2,3) IN ( ";
                sql += " SELECT ";
                sql += " LEFT(code2,3) ";
                sql += " FROM product_category ";
                sql += " WHERE code IN ( ";
                sql += " select prod_cate_code as code from office_x_product_category where ocode = " + iOfficeCode.ToString();
                sql += " )) AND lv = 0  ";

                sql += " UNION ALL ";
                sql += " SELECT code ";
                sql += " FROM product_category ";
                sql += " WHERE ";
                sql += " LEFT(code2,6) IN ( ";
                sql += " SELECT ";
                sql += " LEFT(code2,6) ";
                sql += " FROM product_category ";
                sql += " WHERE code IN ( ";
                sql += " select prod_cate_code as code from office_x_product_category where ocode = " + iOfficeCode.ToString();
                sql += " )) AND lv = 1) ";
                sql += " ORDER BY substring(code2, 1, 6), lv, CAST(case when sort='' then 999 ELSE sort end AS unsigned), substring(code2, 7, 9) ";
            }
            else
            {
                sql = " select code";
                sql += " , case lv  ";
                sql += " when 0 then concat(left(code2,3),' ',name) ";
                sql += " when 1 then concat('  ',mid(code2,4,3),' ',name) ";
                sql += " when 2 then concat('    ',right(code2,3),' ',name)  ";
                sql += " else  ";
                sql += " name ";
                sql += " end as name ";
                sql += " from product_category ";
                sql += " ORDER BY substring(code2, 1, 6), lv, CAST(case when sort='' then 999 ELSE sort end AS unsigned), substring(code2, 7, 9) ";
            }
            
            oc.FullSql = sql;

            oc.ValueField = MAST_TABLE_PK;
            oc.DisplayField = "name";

            return oc;
        }

        /// <summary>
        /// 연동형 UI에서 사용함
        /// </summary>
        internal class DataFind : IFindBox
        {
            public Window GetFindWindow(object _parms)
            {
                // Supplies the find box with a CategoryFindWindow. GetFindParams starts it with an
                // empty string parameter.
                return new CategoryFindWindow(_parms);
            }

            public FindWindowParamsBase GetFindParams()
            {
                return new CategoryFindWindow.Params("");
            }

            public void SetFindedData(out string _code, out string _name, DataRow _dtRow)
            {
                // The picked row must have code and name columns.
                _code = _dtRow[MAST_TABLE_PK].ToString();
                _name = _dtRow["name"].ToString();
            }

            public string GetNameByCode(string _code, Database _db)
            {
                // Reuses GetName, so a lookup by typed code queries the table the same way as the
                // static helper.
                return GetName(_code, _db);
            }
        }
    }
}
