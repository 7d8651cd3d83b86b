/*
 * Checks and prepares rows of the spreadsheet grid before products are imported, and saves Cafe24
 * link rows during the import. Each per-row routine walks grid rows from m_fromIndex - 1 up to but
 * not including m_toIndex. It reads cells from dataGridExcel through the column picked in a
 * mapping combo box: combo index N reads grid column N, and index 0 is treated as no column.
 * Category and maker names are resolved to codes, inserting missing master rows, and the codes are
 * written into m_dtImport, whose row 0 lines up with grid row m_fromIndex - 1. The other checks
 * query the database for duplicate shop-link codes, PlayAuto mappings, UDI values and Cafe24 shop
 * numbers, logging problems through AddLog and returning false.
 */
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.LayoutControl;
using DevExpress.Xpf.Printing;
using J3Main.DbObject;
using J3Main.Modules;
using MjWpfControls;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Forms;
using System.Windows.Media.Effects;

namespace J3Main
{
    public partial class ProductImportUC : MdiChildCommon
    {
        /// <summary>
        /// 추가 입력항목(상품분류2,상품분류3,공급처명)의 항목이 모두 입력되어있는지 점검한다.
        /// </summary>
        private bool IsValidEtc()
        {
            // bRet only ever turns false, so one failing combo does not stop the other combos from
            // running their own foreign-key pass.
            bool bRet = true;

            // Only combos inside fieldComboBoxes are scanned, and the Tag is read as a ComboBoxTag
            // whose field names the import column the combo maps.
            foreach (MjWpfControls.MjComboBox cmb in ControlsUtil.FindVisualChildren_Ver2<MjWpfControls.MjComboBox>(this.fieldComboBoxes))
            {
                if (cmb.SelectedIndex != 0 && cmb.Tag != null)
                {
                    // The check has side effects: ForeighKeyInsert writes codes into m_dtImport
                    // and may insert new category or maker rows in the database. It relies on
                    // m_dtImport already holding one row per grid row in range.
                    if (((ComboBoxTag)cmb.Tag).field == "prod_cate_code2")
                    {
                        if (!this.ForeighKeyInsert(cmb, ((ComboBoxTag)cmb.Tag).field)) { bRet = false; }
                    }
                    if (((ComboBoxTag)cmb.Tag).field == "prod_cate_code3")
                    {
                        if (!this.ForeighKeyInsert(cmb, ((ComboBoxTag)cmb.Tag).field)) { bRet = false; }
                    }
                    if (((ComboBoxTag)cmb.Tag).field == "maker_code")
                    {
                        if (!this.ForeighKeyInsert(cmb, ((ComboBoxTag)cmb.Tag).field)) { bRet = false; }
                    }
                }
            }
            return bRet;
        }


        /// <summary>
        /// 외래키 등록
        /// </summary>
        private bool ForeighKeyInsert(MjWpfControls.MjComboBox _cmb, string _sTableName)
        {
            string sValue = string.Empty;
            string sDialogMsg = string.Empty;
            int iKeyCode;
            // m_fromIndex is used as 1-based. With m_fromIndex 3 and m_toIndex 5, the loop reads
            // grid rows 2, 3 and 4 and writes m_dtImport rows 0, 1 and 2.
            int iIndex = m_fromIndex - 1;

            // The progress text depends on the field; a field outside the three listed leaves it
            // empty.
            if (_sTableName == "prod_cate_code2")
            {
                sDialogMsg = Properties.Resources.Str05903;
            }
            else if (_sTableName == "prod_cate_code3")
            {
                sDialogMsg = Properties.Resources.Str05901;
            }
            else if (_sTableName == "maker_code")
            {
                sDialogMsg = Properties.Resources.Str05902;
            }

            MjWpfForms.ProgressDialog diag = new MjWpfForms.ProgressDialog();
            // m_toIndex is passed as the progress maximum, and Increase is called once for each
            // row handled, blank or not. Close is called on each exit path.
            diag.Show(Owner, sDialogMsg, m_toIndex);

            for (int i = iIndex; i < this.m_toIndex; i++)
            {
                iKeyCode = 0;

                // The grid column is chosen by the combo's SelectedIndex, so the combo's item
                // order has to match dataGridExcel.Columns.
                sValue = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[_cmb.SelectedIndex]).ToString();

                if (sValue == "")
                {
                    // A blank cell stores code 0 in the import row instead of leaving whatever
                    // value was there.
                    this.m_dtImport.Rows[i - iIndex][_sTableName] = iKeyCode;
                    diag.Increase();
                    continue;
                }
                else
                {
                    diag.Increase();
                    // The first lookup or insert failure closes the dialog and abandons the
                    // remaining rows; rows already processed keep the codes written to them.
                    if (!this.GetForeighKey(_sTableName, sValue, out iKeyCode))
                    {
                        diag.Close(); return false;
                    }
                    else
                    {
                        this.m_dtImport.Rows[i - iIndex][_sTableName] = iKeyCode;
                    }
                }
            }
            // Reached only when every row in range resolved, so each of those import rows now
            // holds a code or 0.
            diag.Close();
            return true;
        }

        /// <summary>
        /// Maps one of three import fields to its master table and returns the code of the row
        /// whose name equals the given text, creating that row when none exists. It returns false
        /// when the query fails, validation rejects the new row or the insert fails, and
        /// _iReturnKey stays 0 in those cases.
        /// </summary>
        private bool GetForeighKey(string _sWhereTable, string _sWhereKey, out int _iReturnKey)
        {
            string sSql = string.Empty;
            string sTableName = string.Empty;

            bool bRet = true;
            DataTable dt = null;

            _iReturnKey = 0;

            if (_sWhereTable == "prod_cate_code2") { sTableName = "product_category2"; }
            else if (_sWhereTable == "prod_cate_code3") { sTableName = "product_category3"; }
            else if (_sWhereTable == "maker_code") { sTableName = "product_maker"; }

            sSql = "";
            sSql += "SELECT a.*, b.name AS data_updater_name, c.name AS data_creator_name ";
            sSql += string.Format(" FROM {0} a ", sTableName);
            sSql += " LEFT JOIN employees b ON a.data_updater = b.code ";
            sSql += " LEFT JOIN employees c ON a.data_creator = c.code ";
            sSql += " WHERE a.name = '" + GMod.CnvSQLData(_sWhereKey, false) + "'";
            // Ordering by code makes the lowest code win when several rows share the same name.
            sSql += " order by a.code asc";

            dt = GVar.Db.GetDataTable(sSql, true, false);
            // A null table is taken as a query failure. An empty table means the name is not
            // registered yet and leads to an insert.
            if (dt == null)
            {
                return false;
            }
            else if (dt.Rows.Count > 0)
            {
                // The value is cast straight to int, so the code column has to come back boxed as
                // Int32.
                _iReturnKey = (int)dt.Rows[0]["code"];
            }
            else
            {
                // Both category tables use ProductCategoryGroupTable, switched through TableName.
                // The maker branch below repeats the same steps with ProductMakerTable.
                if (_sWhereTable == "prod_cate_code2" || _sWhereTable == "prod_cate_code3")
                {
                    DbObject.ProductCategoryGroupTable dbObject = new DbObject.ProductCategoryGroupTable(GVar.Db);
                    dbObject.TableName = sTableName;
                    // The empty result table supplies the schema for the new row, and the
                    // following lines address that row as dt.Rows[0].
                    dbObject.GetNewRow(dt);

                    dt.Rows[0]["name"] = _sWhereKey;
                    // AcceptChanges makes the assigned name part of the row's committed values
                    // before IsValidInput inspects it.
                    dt.Rows[0].AcceptChanges();

                    if (!dbObject.IsValidInput(SaveMode.ADDNEW, dt.Rows[0]))
                    {
                        // A rejection with an empty message adds no log line but still makes the
                        // lookup fail.
                        if (dbObject.LastInvalidErrMessage != string.Empty) { this.AddLog(dbObject.LastInvalidErrMessage); }
                        bRet = false;
                    }
                    if (bRet)
                    {
                        TableBase.ChangedAssign(dt.Rows[0], "data_creator", GVar.LoginUser.UserCode);//생성자 속성 지정
                        TableBase.ChangedAssign(dt.Rows[0], "data_updater", GVar.LoginUser.UserCode);//갱신자 속성 지정

                        // The new key is read back from the row after InsertRow succeeds, so the
                        // insert call is what fills in the code column here.
                        if (dbObject.InsertRow(dt.Rows[0], true))
                        {
                            _iReturnKey = int.Parse(dt.Rows[0]["code"].ToString());
                        }
                        else
                        {
                            bRet = false;
                        }
                    }
                }
                else if (_sWhereTable == "maker_code")
                {
                    // Same sequence as the category branch, using the maker table object.
                    DbObject.ProductMakerTable dbObject = new ProductMakerTable(GVar.Db);
                    dbObject.GetNewRow(dt);

                    dt.Rows[0]["name"] = _sWhereKey;
                    dt.Rows[0].AcceptChanges();

                    if (!dbObject.IsValidInput(SaveMode.ADDNEW, dt.Rows[0]))
                    {
                        if (dbObject.LastInvalidErrMessage != string.Empty) { this.AddLog(dbObject.LastInvalidErrMessage); }
                        bRet = false;
                    }
                    if (bRet)
                    {
                        TableBase.ChangedAssign(dt.Rows[0], "data_creator", GVar.LoginUser.UserCode);//생성자 속성 지정
                        TableBase.ChangedAssign(dt.Rows[0], "data_updater", GVar.LoginUser.UserCode);//갱신자 속성 지정

                        if (dbObject.InsertRow(dt.Rows[0], true))
                        {
                            _iReturnKey = int.Parse(dt.Rows[0]["code"].ToString());
                        }
                        else
                        {
                            bRet = false;
                        }
                    }
                }
            }
            return bRet;
        }


        /// <summary>
        /// 전용코드를 점검한다.
        /// </summary>
        private bool IsValidShopLinker()
        {
            // Runs the shop-link code check for each combo tagged slinkercode that has a column
            // chosen. That check stops at its first duplicate, while this loop still visits the
            // remaining combos.
            bool bRet = true;
            foreach (MjWpfControls.MjComboBox cmb in ControlsUtil.FindVisualChildren_Ver2<MjWpfControls.MjComboBox>(this.fieldComboBoxes))
            {
                if (cmb.SelectedIndex > 0 && cmb.Tag != null)
                {
                    if (((ComboBoxTag)cmb.Tag).field == "slinkercode")
                    {
                        if (!CheckSlinkerCode(cmb, ((ComboBoxTag)cmb.Tag).field)) { bRet = false; }
                    }
                }
            }
            return bRet;
        }


        /// <summary>
        /// Runs the PlayAuto mapping check when a combo tagged pt_pmcode has a column chosen. The
        /// tagged combo only triggers the check; the cells themselves are read from the
        /// cmbPlayAuto_Mst and cmbPlayAuto_Opt columns.
        /// </summary>
        private bool IsValidPlayAuto()
        {
            bool bRet = true;
            foreach (MjWpfControls.MjComboBox cmb in ControlsUtil.FindVisualChildren_Ver2<MjWpfControls.MjComboBox>(this.fieldComboBoxes))
            {
                if (cmb.SelectedIndex > 0 && cmb.Tag != null)
                {
                    if (((ComboBoxTag)cmb.Tag).field == "pt_pmcode")
                    {
                        if (!CheckPlayAutoMapping(cmb)) 
                        { 
                            bRet = false; 
                        }
                    }
                }
            }
            return bRet;
        }


        /// <summary>
        /// 카페24 연동오픈몰 점검
        /// </summary>
        private bool IsValidCafe24()
        {
            // When no Cafe24 column is chosen at all, the Cafe24 part of the import is skipped and
            // counts as valid.
            if (this.cmbCafe24_shop_no.SelectedIndex <= 0 && this.cmbCafe24_prod_code.SelectedIndex <= 0 && this.cmbCafe24_opt_code.SelectedIndex <= 0)
            {
                return true;
            }

            bool bRet = true;

            // 필수항목 점검
            if (this.cmbCafe24_shop_no.SelectedIndex <= 0)
            {
                // Choosing only the option column still fails here, because shop number and
                // product code are both required once any Cafe24 column is set.
                this.AddLog(ImportErrorType.DB_EXCEPTION, 0, cmbCafe24_shop_no, "[자료검사 오류] 카페24 쇼핑몰번호 항목을 선택해주세요.");
                return false;
            }
            else if (this.cmbCafe24_prod_code.SelectedIndex <= 0)
            {
                this.AddLog(ImportErrorType.DB_EXCEPTION, 0, cmbCafe24_prod_code, "[자료검사 오류] 카페24 자체상품코드 항목을 선택해주세요.");
                return false;
            }

            // Uses the same 1-based range convention as the other row checks.
            int index = m_fromIndex - 1;
            Dictionary<string, bool> dicShopNo = new Dictionary<string, bool>();

            // 카페24 매핑키 점검
            for (int i = index; i < this.m_toIndex; i++)
            {
                // Both cells are trimmed. Rows whose product code is blank or whitespace are not
                // checked at all, and shop numbers are compared without surrounding spaces.
                string s = this.dataGridExcel.GetCellValue(i, dataGridExcel.Columns[this.cmbCafe24_prod_code.SelectedIndex]).ToString().Trim();
                if (s == string.Empty)
                {
                    continue;
                }

                string sShopNo = this.dataGridExcel.GetCellValue(i, dataGridExcel.Columns[this.cmbCafe24_shop_no.SelectedIndex]).ToString().Trim();

                // The dictionary caches one database lookup per distinct shop number; for example,
                // 500 rows that all use shop number 1 cost one query. A blank shop number resolves
                // to 0, is cached as false, and is reported on every row that has a product code.
                if (!dicShopNo.ContainsKey(sShopNo))
                {
                    dicShopNo[sShopNo] = (GetCafe24KeyCode(sShopNo) > 0);
                }

                // Every row in range is checked, so each unregistered occurrence is logged with
                // its grid row index before false is returned.
                if (!dicShopNo[sShopNo])
                {
                    this.AddLog(ImportErrorType.DB_EXCEPTION, i, cmbCafe24_shop_no, string.Format("[자료검사 오류] 카페24 쇼핑몰번호 '{0}'이(가) 등록되어 있지 않습니다. (카페24 사이트관리의 쇼핑몰번호를 확인해주세요.)", sShopNo));
                    bRet = false;
                }
            }

            return bRet;
        }


        /// <summary>
        /// 카페24 사이트관리 키코드 조회
        /// </summary>
        private int GetCafe24KeyCode(string _sShopNo)
        {
            // A blank shop number yields 0 without querying the database.
            if (_sShopNo == string.Empty)
            {
                return 0;
            }

            // The lookup is scoped to the logged-in user's office, and the lowest code wins if
            // several entries share a shop number. Callers treat any result not above zero as not
            // registered.
            string sSql = string.Format("SELECT code FROM cafe24_key WHERE ocode = {0} AND shop_no = '{1}' ORDER BY code LIMIT 1", GVar.LoginUser.OfficeCode, GMod.CnvSQLData(_sShopNo, false));

            int iRet = GMod.ConvertToInt(GVar.Db.ExecuteScalar(sSql, false));

            return iRet;
        }


        /// <summary>
        /// 카페24 오픈몰 자료 저장
        /// </summary>
        private bool DbSaveCafe24(DataRow _nRow, string _sPcode, int _rowIndex)
        {
            // When the Cafe24 add-on is off, when either required column is unmapped, or when the
            // row has no product code, nothing is saved and the call counts as success.
            if (!GVar.ConfigDB.AddonCafe24)
            {
                return true;
            }

            // 대상 열이 선택되지 않은 경우 스킵
            if (this.cmbCafe24_shop_no.SelectedIndex <= 0 || this.cmbCafe24_prod_code.SelectedIndex <= 0)
            {
                return true;
            }

            // These values come from the import row's c24_* columns, not from the grid cells.
            string sC24ShopNo = _nRow["c24_shop_no"].ToString().Trim();      // 카페24 쇼핑몰번호
            string sC24ProdCode = _nRow["c24_prod_code"].ToString().Trim();  // 카페24 자체상품코드
            string sC24OptCode = _nRow["c24_opt_code"].ToString().Trim();    // 카페24 자체옵션코드

            if (sC24ProdCode == string.Empty)
            {
                return true;
            }

            // The key code is looked up again for every saved row; the shop-number cache in
            // IsValidCafe24 is not used here.
            int iC24KCode = this.GetCafe24KeyCode(sC24ShopNo);   // 카페24 사이트관리 키코드
            int iPCode = GMod.ConvertToInt(_sPcode);             // 상품 pcode

            // _sPcode is expected to be the numeric code of the product just saved. A value that
            // does not convert above zero is logged against this row.
            if (iC24KCode <= 0 || iPCode <= 0)
            {
                this.AddLog(ImportErrorType.DB_EXCEPTION, _rowIndex, this.cmbCafe24_shop_no, "[가져오기 오류] 카페24 쇼핑몰번호 또는 상품코드를 확인할 수 없습니다.");
                return false;
            }

            string sSql = " SELECT c24_kcode, pcode, cafe24_code, code2, data_creator, data_updater FROM cafe24_prod_link ";
            sSql += string.Format(" WHERE c24_kcode = {0} AND pcode = {1}", iC24KCode, iPCode);

            // Loads every existing link between this shop key and this product, whatever Cafe24
            // codes they carry.
            DataTable dt = GVar.Db.GetDataTable(sSql, true, false);
            if (dt == null)
            {
                this.AddLog(ImportErrorType.DB_EXCEPTION, _rowIndex, null, "[가져오기 오류] 카페24 매핑 자료 저장 중 오류가 발생하였습니다.");
                return false;
            }

            // DataTable.Select filters those rows in memory for an exact match on both the product
            // code and the option code.
            DataRow[] rows = dt.Select(string.Format("cafe24_code = '{0}' AND code2 = '{1}'", GMod.CnvSQLData(sC24ProdCode, false), GMod.CnvSQLData(sC24OptCode, false)));

            string sUpdateSql = string.Empty;

            // 키코드와 상품코드로 조회된 행이 하나라면 해당 행 갱신
            if (dt.Rows.Count == 1 || rows.Length > 0)
            {
                // An exact code match takes priority over the single-row fallback.
                DataRow row = (rows.Length > 0 ? rows[0] : dt.Rows[0]);

                sUpdateSql = " UPDATE cafe24_prod_link SET ";
                sUpdateSql += string.Format(" cafe24_code = '{0}', code2 = '{1}',", GMod.CnvSQLData(sC24ProdCode, false), GMod.CnvSQLData(sC24OptCode, false));
                sUpdateSql += string.Format(" data_updater = {0}, data_updated = NOW()", GVar.LoginUser.UserCode);
                sUpdateSql += string.Format(" WHERE c24_kcode = {0} AND pcode = {1}", iC24KCode, iPCode);
                // The WHERE clause uses the chosen row's old cafe24_code and code2, so only that
                // one link changes even when several links share the key and product.
                sUpdateSql += string.Format(" AND cafe24_code = '{0}' AND code2 = '{1}'", GMod.CnvSQLData(row["cafe24_code"].ToString(), false), GMod.CnvSQLData(row["code2"].ToString(), false));

                GVar.Db.ExecuteNonQuery(sUpdateSql);
            }
            // 키코드와 상품코드로 조회된 행이 없거나 둘 이상이면 신규 추가
            else
            {
                // m_dbObject_Product_Cafe24 builds the new row from dt's schema, and every column,
                // including creator and updater, is set through ChangedAssign.
                DataRow row = this.m_dbObject_Product_Cafe24.GetNewRow(dt);
                TableBase.ChangedAssign(row, "c24_kcode", iC24KCode);
                TableBase.ChangedAssign(row, "pcode", iPCode);
                TableBase.ChangedAssign(row, "cafe24_code", sC24ProdCode);
                TableBase.ChangedAssign(row, "code2", sC24OptCode);
                TableBase.ChangedAssign(row, "data_creator", GVar.LoginUser.UserCode);
                TableBase.ChangedAssign(row, "data_updater", GVar.LoginUser.UserCode);

                if (!this.m_dbObject_Product_Cafe24.InsertRow(row, false))
                {
                    this.AddLog(ImportErrorType.DB_EXCEPTION, _rowIndex, null, "[가져오기 오류] 카페24 매핑 자료 저장 중 오류가 발생하였습니다.");
                    return false;
                }
            }

            return true;
        }


        /// <summary>
        /// For a combo tagged udi_di with a column chosen, looks up each import row's udi_di value
        /// in udi_stock and logs every grid row whose value is already there. All rows are checked
        /// instead of stopping at the first hit.
        /// </summary>
        private bool IsValidRenlevik()
        {
            bool bRet = true;
            foreach (MjWpfControls.MjComboBox cmb in ControlsUtil.FindVisualChildren_Ver2<MjWpfControls.MjComboBox>(this.fieldComboBoxes))
            {
                //UDI_DI일 경우 기존등록여부 검사
                if (cmb.SelectedIndex > 0)
                {
                    if (((ComboBoxTag)cmb.Tag).field == "udi_di")
                    {
                        int index = m_fromIndex - 1;
                        int checkIdx = 0;
                        for (int i = index; i < m_toIndex; i++)
                        {
                            // checkIdx walks m_dtImport from 0 in step with grid row i, so import
                            // row 0 pairs with grid row m_fromIndex - 1 in the log.
                            DataRow RENLEVIKRow = m_dtImport.Rows[checkIdx];
                            string sql = "SELECT midx FROM udi_stock WHERE udi = '" + GMod.CnvSQLData(RENLEVIKRow["udi_di"]?.ToString(), false) + "'";
                            Object midx = GVar.Db.ExecuteScalar(sql, false);
                            //중복됨
                            if (!midx.Equals(""))
                            {
                                // The scalar counts as an existing registration whenever it is not
                                // an empty string, and the error is logged against grid row i.
                                this.AddLog(ImportErrorType.DB_EXCEPTION, i, null, "이미 등록된 UDI_DI입니다");
                                bRet = false;
                            }
                            checkIdx++;
                        }
                    }
                }
            }

            return bRet;
        }

        /// <summary>
        /// Turns an upper-case colour name into an #AARRGGBB string with full alpha. Null is
        /// returned unchanged. Any other text, including lower-case names such as "red", becomes
        /// white "#FFFFFFFF", because the switch compares exactly.
        /// </summary>
        private string IsChkBritetiaCST(string value)
        {
            if (value == null)
            {
                return value;
            }

            switch (value)
            {
                case "DARKRED":
                    value = "#FF8B0000";
                    break;
                case "RED":
                    value = "#FFFF0000";
                    break;
                case "ORANGE":
                    value = "#FFFFA500";
                    break;
                case "YELLOW":
                    value = "#FFFFFF00";
                    break;
                case "LIGHTGREEN":
                    value = "#FF90EE90";
                    break;
                case "GREEN":
                    value = "#FF008000";
                    break;
                case "LIGHTBLUE":
                    value = "#FFADD8E6";
                    break;
                case "BLUE":
                    value = "#FF0000FF";
                    break;
                case "DARKBLUE":
                    value = "#FF00008B";
                    break;
                case "PURPLE":
                    value = "#FF800080";
                    break;
                case "BLACK":
                    value = "#FF000000";
                    break;
                default:
                    value = "#FFFFFFFF";
                    break;
            }
            return value;
        }

        /// <summary>
        /// 전용코드중복점검
        /// </summary>
        private bool CheckSlinkerCode(MjWpfControls.MjComboBox _cmb, string _sTableName)
        {
            // Rejects the import when a shop-link code repeats inside the range or already belongs
            // to a different product in product_m. cmbCompare's index picks the identity field: 0
            // from cmbCode1, 1 from cmbPce_bcode1, 2 from cmbCode2, 3 from cmbName, and 4 from
            // cmbName plus the spec.
            string sValue = string.Empty;
            string sDialogMsg = string.Empty;           
            string iValue = string.Empty;
            string sField = string.Empty;
            string sTmp = string.Empty;
            string sWhere = string.Empty;
            List<string> listValue;
            MjWpfForms.ProgressDialog diag;

            int iCompare = cmbCompare.SelectedIndex;

            switch (iCompare)
            {
                case 0: //바NAS
                    sField = ((ComboBoxTag)this.cmbCode1.Tag).field;
                    break;
                case 1: //소NAS
                    sField = ((ComboBoxTag)this.cmbPce_bcode1.Tag).field;
                    break;
                case 2: //코드2항목
                    sField = ((ComboBoxTag)this.cmbCode2.Tag).field;
                    break;
                case 3: //상품명
                    sField = ((ComboBoxTag)this.cmbName.Tag).field;
                    break;
                case 4: //상품명+규격                    
                    sField = ((ComboBoxTag)this.cmbName.Tag).field;
                    sTmp = ((ComboBoxTag)this.cmbNorm.Tag).field;
                    break;
            }
         
            listValue = new List<string>();
            int iIndex = m_fromIndex - 1;
            sDialogMsg = "전용코드점검중..";
            diag = new MjWpfForms.ProgressDialog();
            // The progress maximum is m_toIndex, and the dialog advances once per row processed.
            diag.Show(Owner, sDialogMsg, m_toIndex);

            for (int i = iIndex; i < this.m_toIndex; i++)
            {
                sValue = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[_cmb.SelectedIndex]).ToString();

                if (sValue == "")
                {
                    diag.Increase();
                    continue;
                }
                else
                {
                    // Only non-blank codes are remembered, so blank cells never count as
                    // duplicates. The first repeat inside the range ends the check with
                    // DUPLICATION_SL_LINE on that row.
                    if (listValue.Contains(sValue))
                    {
                        AddLog(ImportErrorType.DUPLICATION_SL_LINE, i, _cmb);
                        diag.Close();
                        return false;
                    }

                    // The database test looks for a product_m row with this code whose identity
                    // column differs from this row's value, meaning the code is taken by another
                    // product. The same product re-imported with its own code passes.
                    iCompare = cmbCompare.SelectedIndex;
                    switch (iCompare)
                    {
                        case 0:
                            sWhere = string.Format("slinkercode = '{0}' and {1} <> '{2}'", GMod.CnvSQLData(sValue, false), sField, GMod.CnvSQLData(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[this.cmbCode1.SelectedIndex]).ToString(), false));   
                            break;
                        case 1:
                            sWhere = string.Format("slinkercode = '{0}' and {1} <> '{2}'", GMod.CnvSQLData(sValue, false), sField, GMod.CnvSQLData(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[this.cmbPce_bcode1.SelectedIndex]).ToString(), false));
                            break;
                        case 2:
                            sWhere = string.Format("slinkercode = '{0}' and {1} <> '{2}'", GMod.CnvSQLData(sValue, false), sField, GMod.CnvSQLData(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[this.cmbCode2.SelectedIndex]).ToString(), false));
                            break;
                        case 3:
                            sWhere = string.Format("slinkercode = '{0}' and {1} <> '{2}'", GMod.CnvSQLData(sValue, false), sField, GMod.CnvSQLData(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[this.cmbName.SelectedIndex]).ToString(), false));
                            break;
                        case 4:
                            // In mode 4 a clash counts when the product name or the spec
                            // differs.
                            sWhere = string.Format("slinkercode = '{0}' and ({1} <> '{2}' or norm <> '{3}')", GMod.CnvSQLData(sValue, false), sField, GMod.CnvSQLData(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[this.cmbName.SelectedIndex]).ToString(), false), GMod.CnvSQLData(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[this.cmbNorm.SelectedIndex]).ToString(), false));
                            break;
                    }

                    // GetRowCount counts product_m rows matching sWhere. Any hit logs
                    // DUPLICATION_SL_DB on this row and ends the check; otherwise the code is
                    // remembered for the in-range duplicate test.
                    if (GVar.Db.GetRowCount("product_m", sWhere) > 0)
                    {
                        AddLog(ImportErrorType.DUPLICATION_SL_DB, i, _cmb);
                        diag.Close();
                        return false;
                    }

                    listValue.Add(sValue);
                    diag.Increase();
                }
            }
            diag.Close();
            return true;
        }

        /// <summary>
        /// For each row that has both a PlayAuto master code and an option code, finds the
        /// product_m code of the product identified by the cmbCompare column. It fails if
        /// playauto20_prod_link already links that product to the same sale_cd and sku_cd.
        /// </summary>
        private bool CheckPlayAutoMapping(MjWpfControls.MjComboBox _cmb)
        {
            string sMstCdValue = string.Empty;
            string sOptCdValue = string.Empty;
            string sDialogMsg = string.Empty;
            string iValue = string.Empty;
            string sField = string.Empty;
            string sNormField = string.Empty;
            string sTmp = string.Empty;
            string sWhere = string.Empty;
            string sValue = string.Empty, sNormValue = string.Empty;
            List<string> listValue = new List<string>();
            // Uses the same 1-based range convention as the other row checks.
            int iIndex = m_fromIndex - 1;

            int iCompare = cmbCompare.SelectedIndex;
            switch (iCompare)
            {
                case 0: //바NAS
                    sField = ((ComboBoxTag)this.cmbCode1.Tag).field;
                    break;
                case 1: //소NAS
                    sField = ((ComboBoxTag)this.cmbPce_bcode1.Tag).field;
                    break;
                case 2: //코드2항목
                    sField = ((ComboBoxTag)this.cmbCode2.Tag).field;
                    break;
                case 3: //상품명
                    sField = ((ComboBoxTag)this.cmbName.Tag).field;
                    break;
                case 4: //상품명+규격                    
                    sField = ((ComboBoxTag)this.cmbName.Tag).field;
                    sNormField = ((ComboBoxTag)this.cmbNorm.Tag).field;
                    break;
            }

            sDialogMsg = "전용코드점검중..";
            MjWpfForms.ProgressDialog diag = new MjWpfForms.ProgressDialog();
            diag.Show(Owner, sDialogMsg, m_toIndex);

            for (int i = iIndex; i < this.m_toIndex; i++)
            {
                // Both code cells are read through cmbPlayAuto_Mst and cmbPlayAuto_Opt, not
                // through the combo passed in.
                sMstCdValue = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[this.cmbPlayAuto_Mst.SelectedIndex]).ToString();
                sOptCdValue = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[this.cmbPlayAuto_Opt.SelectedIndex]).ToString();

                if (sMstCdValue == "")
                {
                    diag.Increase();
                    continue;
                }
                else
                {
                    // A row with a master code but no option code is skipped without advancing the
                    // progress dialog.
                    if (sOptCdValue == "")
                    {
                        continue;
                    }

                    iCompare = cmbCompare.SelectedIndex;
                    switch (iCompare)
                    {
                        case 0:
                            sValue = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[this.cmbCode1.SelectedIndex]).ToString();
                            break;
                        case 1:
                            sValue = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[this.cmbPce_bcode1.SelectedIndex]).ToString();
                            break;
                        case 2:
                            sValue = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[this.cmbCode2.SelectedIndex]).ToString();
                            break;
                        case 3:
                            sValue = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[this.cmbName.SelectedIndex]).ToString();
                            break;
                        case 4:
                            sValue = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[this.cmbName.SelectedIndex]).ToString();
                            sNormValue = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[this.cmbNorm.SelectedIndex]).ToString();
                            break;
                    }

                    // In mode 4, sNormField is set, so the lookup must match both name and spec;
                    // in the other modes only the single identity column is compared.
                    string sPcodeSql = string.Format("SELECT code FROM product_m AS c WHERE {0} = '{1}'", sField, GMod.CnvSQLData(sValue, false));
                    if (!string.IsNullOrEmpty(sNormField))
                    {
                        sPcodeSql += string.Format(" AND {0} = '{1}'", sNormField, GMod.CnvSQLData(sNormValue, false));
                    }

                    int iValidPcode = Convert.ToInt32(GVar.Db.ExecuteScalarObject(sPcodeSql));

                    sWhere = string.Format("pcode={0} AND sale_cd='{1}' AND sku_cd='{2}'", iValidPcode, GMod.CnvSQLData(sMstCdValue, false), GMod.CnvSQLData(sOptCdValue, false));

                    // An existing link for the same product, master code and option code logs
                    // DUPLICATION_PT_PROD against the option column and ends the check.
                    if (GVar.Db.GetRowCount("playauto20_prod_link", sWhere) > 0)
                    {
                        AddLog(ImportErrorType.DUPLICATION_PT_PROD, i, this.cmbPlayAuto_Opt);
                        diag.Close();
                        return false;
                    }

                    listValue.Add(sMstCdValue);
                    diag.Increase();
                }
            }
            diag.Close();
            return true;
        }
    }
}
