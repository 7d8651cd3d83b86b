/*
 * Validates the rows of an imported spreadsheet grid before product data is saved, and copies
 * converted values into the import table m_dtImport. Each row-by-row check walks grid rows
 * m_fromIndex-1 up to m_toIndex-1, and most also keep a counter m from 0 into m_dtImport, so grid
 * row r and table row m describe the same product. The checks do not stop at the first bad cell:
 * they keep a running result, log each failing cell through AddLog with an error type and the
 * combo box that mapped the column, and return false if any cell failed. A mapping combo box holds
 * a grid column index in SelectedIndex, with 0 meaning unmapped, and the target database field in
 * its ComboBoxTag. Several checks also query the database through GVar.Db to look up keys,
 * customers, product types or existing products.
 */
using OpenNETCF;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Interop;
using System.Windows.Media;
using System.Data.OleDb;
using System.Data.Odbc;
using J3Main.Modules;
using J3Main.DbObject;
using MjWpfControls;
using DevExpress.Xpf.Grid;
namespace J3Main
{
    /// <summary>
    /// 상품 데이터 엑셀 파일 가져오기
    /// </summary>
    public partial class ProductImportUC : MdiChildCommon
    {
        /// <summary>
        /// 중복 검증
        /// </summary>
        /// <returns></returns>
        private bool IsValidCompareData()
        {
            // The compare selection picks the column that identifies a product. Indices 0 to 4 are
            // handled here, and 3 and 4 both read the name column.
            Boolean bResult = true;
            MjComboBox box = null;
            switch (cmbCompare.SelectedIndex)
            {
                case 0:
                    box = cmbCode1;
                    break;
                case 1:
                    box = cmbPce_bcode1;
                    break;
                case 2:
                    box = cmbCode2;
                    break;
                case 3:
                    box = cmbName;
                    break;
                case 4:
                    box = cmbName;
                    break;
            }
            // Holds every value seen so far in the range, so each row is compared with all rows
            // above it. The comparison is exact, so "A" and "A " are different values, even though
            // trailing spaces alone make a value count as blank.
            List<String> listData = new List<String>();
            for (int r = m_fromIndex - 1; r < m_toIndex; r++)
            {
                string value = dataGridExcel.GetCellValue(r, dataGridExcel.Columns[box.SelectedIndex]).ToString();
                // Selection 1 allows any number of blank cells but rejects a repeated non-blank
                // value. For example "X", "", "", "X" logs only the fourth row.
                if (cmbCompare.SelectedIndex == 1)
                {
                    if (listData.Contains(value))
                    {
                        if (value.TrimEnd().Equals(String.Empty))
                        {
                            listData.Add(value);
                            continue;
                        }
                        bResult = false;
                        AddLog(ImportErrorType.DUPLICATION, r, box);
                    }
                    else
                        listData.Add(value);
                }
                else if( cmbCompare.SelectedIndex == 3 || cmbCompare.SelectedIndex == 4)
                {
                    // For selections 3 and 4 only blank names are errors, and repeated names are
                    // accepted, yet the log entry still uses the DUPLICATION type.
                    if (value.TrimEnd().Equals(String.Empty))
                    {
                        bResult = false;
                        AddLog(ImportErrorType.DUPLICATION, r, box);
                    }
                    else
                        listData.Add(value);
                }else if(cmbCompare.SelectedIndex==0) // 상품코드 비교시
                {
                    // Selection 0 lets blank codes through and rejects only repeated non-blank
                    // codes. For example "A", "", "A" logs the third row.
                    if (value.TrimEnd().Equals(String.Empty))
                    {
                        listData.Add(value);
                    }
                    else if (listData.Contains(value))
                    {
                        bResult = false;
                        AddLog(ImportErrorType.DUPLICATION, r, box);                        
                    }
                    else
                        listData.Add(value);
                    }
                else
                { 
                    // Any remaining selection (2) treats both a blank value and a repeat as an
                    // error.
                    if (value.TrimEnd().Equals(String.Empty) || listData.Contains(value))
                    {
                        bResult = false;
                        AddLog(ImportErrorType.DUPLICATION, r, box);
                    }
                    else
                        listData.Add(value);
                }
            }
            return bResult;
        }

        /// <summary>
        /// DB 가용성 검증
        /// </summary>
        /// <returns></returns>
        private bool IsValidForeignKeyData()
        {
            // Resolves the office to use, stores its lowest storehouse code in m_iScode, and then
            // checks the customer column against the customers that office may use.
            Boolean bResult = true;
            String sQuery = String.Empty;
            // Defaults to the logged-in user's office. In overwrite mode (selection 1), an office
            // chosen in cmbOffice at an index above 0 replaces it.
            int iOffice = GVar.LoginUser.OfficeCode;
            //G1은 지사 변경이 가능하니 Office를 변경시킴
            if (cmbOverwrite.SelectedIndex == 1)
            {
                if (cmbOffice.SelectedIndex > 0)
                    iOffice = int.Parse(cmbOffice.SelectedValue.ToString());
                else
                    iOffice = GVar.LoginUser.OfficeCode;
            }
            sQuery = "select min(scode) from office_x_storehouse as a where ocode = " + iOffice.ToString();
            // An empty scalar means the office has no storehouse row, and the error is logged
            // against row 0 with no combo box. Otherwise the same query runs again and its result
            // is parsed as the storehouse code.
            if (GVar.Db.ExecuteScalar(sQuery) == "")
            {
                AddLog(ImportErrorType.DB_EXCEPTION, 0, null, J3Main.Properties.Resources.Str11021);
                bResult = false;
            }
            else
                m_iScode =int.Parse( GVar.Db.ExecuteScalar(sQuery));
            // Only a mapped column whose field is cust_buy_code_d triggers the check, which reads
            // the column mapped by cmbCustomer. The filter keeps customers with biztype 0 or 2
            // that are either shared or belong to the resolved office.
            foreach (MjComboBox box in ControlsUtil.FindVisualChildren_Ver2<MjComboBox>(fieldComboBoxes))
            {
                if (box.SelectedIndex == 0 || box.Tag == null)
                    continue;
                if (((ComboBoxTag)box.Tag).field == "cust_buy_code_d")
                {
                    if (!this.ForeignKeyCheck(this.cmbCustomer, "code1", "customers", "biztype in (0 , 2) and (custshare = 1 or (custshare = 0 and ocode = "+iOffice.ToString()+"))"))
                        bResult = false;
                }
                
            }
            return bResult;
        }

        
        /// <summary>
        /// 외래키 무결성 검증
        /// </summary>
        /// <param name="box">매칭시킨 콤보 박스</param>
        /// <param name="sSelectField">외래키와 매칭시킬 열</param>
        /// <param name="sTable">외래키가 가리킬 테이블</param>
        /// <param name="sWhere">Where 절</param>
        /// <returns></returns>
        private bool ForeignKeyCheck(MjComboBox box, String sSelectField, String sTable, String sWhere = " 1 = 1 ")
        {
            // Loads every allowed key from the table in one query, then checks each grid cell in
            // the range against that list in memory. The default WHERE clause " 1 = 1 " keeps all
            // rows.
            bool bResult = true;
            String sQuery = String.Format("SELECT {0} FROM {1} WHERE {2}", sSelectField, sTable, sWhere);
            DataTable dataTable = GVar.Db.GetDataTable(sQuery);
            List<String> listKey = new List<String>();
            foreach (DataRow row in dataTable.Rows)
            {
                // Keys are compared as strings, so a cell's text must equal the key's ToString
                // form exactly to match.
                listKey.Add(row[sSelectField].ToString());
            }
            for (int r = m_fromIndex - 1; r < m_toIndex; r++)
            {
                string value = dataGridExcel.GetCellValue(r, dataGridExcel.Columns[box.SelectedIndex]).ToString();
                //외래키는 NULL 일 수도 있다.
                if (value == "")
                    continue;
                // For the customer field, a missing key logs a resource message with no combo box.
                // For any other field it logs a DATA error against the box.
                if (!listKey.Contains(value))
                {
                    bResult = false;
                    if (((ComboBoxTag)box.Tag).field == "cust_buy_code_d")
                    {
                        if (((ComboBoxTag)box.Tag).field == "cust_buy_code_d")
                        {
                            AddLog(ImportErrorType.DB_EXCEPTION, r, null, J3Main.Properties.Resources.Str05919);
                        }
                    }
                    else
                    {
                        AddLog(ImportErrorType.DATA, r, box);
                    }
                }
            }
            return bResult;
        }

        /// <summary>
        /// 그 외 검증
        /// </summary>
        /// <returns></returns>
        private bool IsValidEtcData()
        {
            // Sends each mapped column to the flag validator for its field name. Matching is
            // case-sensitive, as in "eord_Infinite_stock" with a capital I. Each validator runs
            // over the whole range so all bad cells are logged, and each writes converted values
            // into m_dtImport.
            bool bResult = true;
            foreach (MjComboBox box in ControlsUtil.FindVisualChildren_Ver2<MjComboBox>(fieldComboBoxes))
            {
                if (box.SelectedIndex == 0 || box.Tag == null)
                    continue;
                String sField = ((ComboBoxTag)box.Tag).field;
                
                if (sField.Equals("tax_yn"))
                {
                    if (!IsValidTaxYN())
                        bResult = false;
                }
                else if (sField.Equals("stock_mng_yn"))
                {
                    if (!IsValidStock())
                        bResult = false;
                }
                else if (sField.Equals("hidden"))
                {
                    if (!IsValidHidden())
                        bResult = false;
                }
                else if (sField.Equals("eord_hidden"))
                {
                    if (!IsValidHidden(1))
                        bResult = false;
                }
                else if (sField.Equals("eord_stop_yn"))
                {
                    if (!IsValidHidden(2))
                        bResult = false;
                }
                else if (sField.Equals("shop_hidden"))
                {
                    if (!IsValidHidden(3))
                        bResult = false;
                }
                else if (sField.Equals("goods_zerostock"))
                {
                    if (!IsValidHidden(4))
                        bResult = false;
                }
                else if (sField.Equals("goods_stype"))
                {
                    if (!IsValidHidden(5))
                        bResult = false;
                }
                else if (sField.Equals("p_deli_type"))
                {
                    // p_deli_type goes to its own validator, IsValidShopDeliTypeYn, instead of the
                    // shared flag check.
                    if (!IsValidShopDeliTypeYn())
                        bResult = false;
                }
                else if (sField.Equals("eord_Infinite_stock"))
                {
                    if (!IsValidHidden(6))
                        bResult = false;
                }
                else if (sField.Equals("eord_is_box_only_ord"))
                {
                    if (!IsValidHidden(7))
                        bResult = false;
                }
            }
            return bResult;
        }

        private Boolean IsValidTaxYN()
        {
            // Accepts either an integer from 0 to 2 or one of three resource labels that map to 0,
            // 1 and 2. For example "2" stores 2, while "3" or "abc" is logged as a DATA error.
            // Only valid cells write tax_yn.
            bool bResult = true;
            // r indexes the grid, where m_fromIndex is 1-based, and m indexes the import table.
            // With m_fromIndex 3 and m_toIndex 5, grid rows 2, 3, 4 fill table rows 0, 1, 2, so
            // m_dtImport needs at least m_toIndex - m_fromIndex + 1 rows.
            for (int r = m_fromIndex - 1, m = 0; r < m_toIndex; r++, m++)
            {
                bool isValid = true;
                string value = dataGridExcel.GetCellValue(r, dataGridExcel.Columns[cmbTax.SelectedIndex]).ToString();
                int convertedIntegerValue;
                // A number that parses but falls outside 0 to 2 fails. Text is compared with the
                // labels only when it is not a number at all.
                if (Int32.TryParse(value, out convertedIntegerValue))
                {
                    if (!(0 <= convertedIntegerValue && convertedIntegerValue <= 2))
                        isValid = false;
                }
                else if (value.Equals(J3Main.Properties.Resources.Str00911))
                {
                    convertedIntegerValue = 0;
                }
                else if (value.Equals(J3Main.Properties.Resources.Str00918))
                {
                    convertedIntegerValue = 1;
                }
                else if (value.Equals(J3Main.Properties.Resources.Str00958))
                {
                    convertedIntegerValue = 2;
                }
                else
                {
                    isValid = false;
                }
                if (!isValid)
                {
                    bResult = false;
                    AddLog(ImportErrorType.DATA, r, cmbTax);
                }
                else
                {
                    m_dtImport.Rows[m]["tax_yn"] = convertedIntegerValue;
                }
            }
            return bResult;
        }

        private Boolean IsValidStock()
        {
            // Follows the tax check's scheme with two states: integer 0 or 1, or one of two
            // resource labels mapping to 0 and 1, stored in stock_mng_yn.
            Boolean bResult = true;
            for (int r = m_fromIndex - 1, m = 0; r < m_toIndex; r++, m++)
            {
                bool isValid = true;
                string value = dataGridExcel.GetCellValue(r, dataGridExcel.Columns[cmbStock_mng.SelectedIndex]).ToString();
                int convertedIntegerValue;
                if (Int32.TryParse(value, out convertedIntegerValue))
                {
                    if (!(0 <= convertedIntegerValue && convertedIntegerValue <= 1))
                        isValid = false;
                }
                else if (value.Equals(J3Main.Properties.Resources.Str05900))
                {
                    convertedIntegerValue = 0;
                }
                else if (value.Equals(J3Main.Properties.Resources.Str03019))
                {
                    convertedIntegerValue = 1;
                }
                else
                {
                    isValid = false;
                }
                if (!isValid)
                {
                    bResult = false;
                    AddLog(ImportErrorType.DATA, r, cmbStock_mng);
                }
                else
                {
                    m_dtImport.Rows[m]["stock_mng_yn"] = convertedIntegerValue;
                }
            }
            return bResult;
        }

        private Boolean IsValidHidden(int _iType = 0)
        {
            // Shared validator for the on/off flag columns. The argument selects the combo box and
            // the import field: 0 (the default) is hidden, and 1 to 7 are the other flag fields in
            // the order IsValidEtcData uses. Any other argument falls back to hidden.
            Boolean bResult = true;
            MjComboBox cmbHiddenEx = cmbHidden;
            string sExField = Convert.ToString("hidden");
            if (_iType == 1)
            {
                cmbHiddenEx = cmbEord_hidden;
                sExField = Convert.ToString("eord_hidden");

            }
            else if (_iType == 2)
            {
                cmbHiddenEx = cmbEord_stop_yn;
                sExField = Convert.ToString("eord_stop_yn");
            }
            else if (_iType == 3)
            {
                cmbHiddenEx = cmbShopHidden;
                sExField = Convert.ToString("shop_hidden");
            }
            else if(_iType == 4)
            {
                cmbHiddenEx = cmbGoods_Zerostock;
                sExField = Convert.ToString("goods_zerostock");
            }
            else if (_iType == 5)
            {
                cmbHiddenEx = cmbGoods_Stype;
                sExField = Convert.ToString("goods_stype");
            }
            else if (_iType == 6)
            {
                cmbHiddenEx = cmbEord_infinite_Stock;
                sExField = Convert.ToString("eord_Infinite_stock");
            }
            else if (_iType == 7)
            {
                cmbHiddenEx = cmbEord_IsBoxOnlyOrd;
                sExField = Convert.ToString("eord_is_box_only_ord");
            }

            // Accepts integers 0 or 1, or two recognized text forms per state (a resource label or
            // a literal True/False) that map to 0 or 1. Anything else is logged against the
            // selected box.
            for (int r = m_fromIndex - 1, m = 0; r < m_toIndex; r++, m++)
            {
                bool isValid = true;
                string value = dataGridExcel.GetCellValue(r, dataGridExcel.Columns[cmbHiddenEx.SelectedIndex]).ToString();
                int convertedIntegerValue;
                if (Int32.TryParse(value, out convertedIntegerValue))
                {
                    if (!(0 <= convertedIntegerValue && convertedIntegerValue <= 1))
                        isValid = false;
                }
                else if (value.Equals(J3Main.Properties.Resources.Str04495) || value.Equals("True"))
                {
                    convertedIntegerValue = 0;
                }
                else if (value.Equals(J3Main.Properties.Resources.Str04496) || value.Equals("False"))
                {
                    convertedIntegerValue = 1;
                }
                else
                {
                    isValid = false;
                }
                if (!isValid)
                {
                    bResult = false;
                    AddLog(ImportErrorType.DATA, r, cmbHiddenEx);
                }
                else
                {
                    m_dtImport.Rows[m][sExField] = convertedIntegerValue;
                }
            }
            return bResult;
        }

        /// <summary>
        /// 자료형 변환 검증
        /// </summary>
        /// <returns></returns>
        private bool IsValidDataType()
        {
            // Converts and type-checks every mapped cell into m_dtImport, first loading the
            // existing product in overwrite mode. The compare selection decides which field and
            // grid column locate that product, and selection 4 also matches the norm column.
            Boolean bResult = true;
            String sField = String.Empty;
            String sFieldNorm = String.Empty;
            String sWhere = String.Empty;
            Boolean bRegiYN = true;
            int iIndex = 0;
            int iIndexNorm = 0;
            int iProdCateCode = 0;

            switch (cmbCompare.SelectedIndex)
            {
                case 0:
                    sField = ((ComboBoxTag)cmbCode1.Tag).field;
                    iIndex = cmbCode1.SelectedIndex;
                    break;
                case 1:
                    sField = ((ComboBoxTag)cmbPce_bcode1.Tag).field;
                    iIndex = cmbPce_bcode1.SelectedIndex;
                    break;
                case 2:
                    sField = ((ComboBoxTag)cmbCode2.Tag).field;
                    iIndex = cmbCode2.SelectedIndex;
                    break;
                case 3:
                    sField = ((ComboBoxTag)cmbName.Tag).field;
                    iIndex = cmbName.SelectedIndex;
                    break;
                case 4:
                    sField = ((ComboBoxTag)cmbName.Tag).field;
                    iIndex = cmbName.SelectedIndex;
                    sFieldNorm = ((ComboBoxTag)cmbNorm.Tag).field;
                    iIndexNorm = cmbNorm.SelectedIndex;
                    break;
            }
            for (int r = m_fromIndex - 1, m = 0; r < m_toIndex; r++, m++)
            {
                DataRow row = m_dtImport.Rows[m];
                // prod_cate_code is read before the overwrite load because copying the existing
                // product replaces the whole row. It must already hold an integer, or Int32.Parse
                // throws.
                iProdCateCode = Int32.Parse(row["prod_cate_code"].ToString());
                //덮어 씌우기 기능을 사용하는 경우 기존 상품 데이터 값 임포트

                if (cmbOverwrite.SelectedIndex == 1)
                {
                    // Builds one query per row that reads the product master joined with its
                    // detail row for the office. Extra columns are added only for enabled add-ons,
                    // and the "_back" aliases return some codes a second time under separate
                    // names.
                    sWhere = String.Empty;
                    sWhere += "select a.*, ";
                    if(GVar.ConfigDB.AddonShopLinker)
                    { 
                        sWhere += " a.code1 as code1_back, a.slinkercode as slinkercode_back, ";
                    }
                    if (GVar.ConfigDB.AddonGodo5)
                    {
                        sWhere += " a.godo5_code as godo5_code_back, ";
                    }
                    if (m_bAllalorOptionYn)
                    {
                        sWhere += " b.goods_buyprice, ";
                    }
                    if (GVar.ConfigDB.AddonJejoPro)
                    {
                        sWhere += " b.makeprice, ";
                        sWhere += " a.prod_type, ";
                    }
                    if (GVar.ConfigDB.AddonBritetiaCST)
                    {
                        sWhere += " a.cst_mix, a.cst_mix_color, a.cst_min_safe_qty, a.cst_max_safe_qty, a.cst_angle_norm, a.cst_angle_qty, a.cst_angle_per_qty, a.cst_produce_yn, a.cst_cutting_yn ,";
                    }
                    if (GVar.ConfigDB.AddonPlayAuto)
                    {
                        sWhere += " a.pt_pmcode as pt_pmcode_back, a.pt_pdcode as pt_pdcode_back,";
                    }
                    sWhere += " b.pcode, b.ocode, b.buyprice, b.saleprice, b.baseprice,";
                    sWhere += " b.sale_charge_code, b.pointrate, b.cust_buy_code_d,";
                    // Constant columns supply loadplace_d as blank and the two optimum quantities
                    // as 0, because this query does not read them from the tables.
                    sWhere += " '' as loadplace_d, cast(0 as decimal) as min_optimum_qty_d, cast(0 as decimal) as max_optimum_qty_d";
                    if (GVar.ConfigDB.AddonShopManage)
                    {
                        sWhere += " , '' as multi_keyword, '' as p_bigo";
                        sWhere += " , 0 AS p_soldout, 0 AS p_use";
                    }
                    sWhere += " from";
                    sWhere += " product_m as a ";
                    sWhere += " inner join product_d as b on (a.code = b.pcode  ";
                    // Without an office selection, the user's own office detail row is joined, so
                    // a product that has no detail row for that office is not found.
                    if (cmbOffice.SelectedIndex > 0)
                        sWhere += " and b.ocode = " + cmbOffice.SelectedValue?.ToString();
                    else
                        sWhere += " and b.ocode = " + GVar.LoginUser.OfficeCode.ToString();

                    sWhere += ")";
                    // With selection 0 and no mapped code column (index 0), "1 = 2" matches
                    // nothing, so the row is treated as a new product.
                    if (cmbCompare.SelectedIndex == 4)
                    {
                        sWhere += String.Format(" WHERE a.{0} = '{1}' and a.norm = '{2}'", sField, GMod.CnvSQLData(dataGridExcel.GetCellValue(r, dataGridExcel.Columns[iIndex]).ToString(), false), GMod.CnvSQLData(dataGridExcel.GetCellValue(r, dataGridExcel.Columns[iIndexNorm]).ToString(), false));
                    }
                    else if (cmbCompare.SelectedIndex == 0)
                    {
                        if (iIndex > 0)
                        {
                            sWhere += String.Format(" WHERE a.{0} = '{1}'", sField, GMod.CnvSQLData(dataGridExcel.GetCellValue(r, dataGridExcel.Columns[iIndex]).ToString(), false));
                        }
                        else
                        {
                            sWhere += String.Format(" WHERE 1 = 2");
                        }
                    }
                    else
                    {
                        sWhere += String.Format(" WHERE a.{0} = '{1}'", sField, GMod.CnvSQLData(dataGridExcel.GetCellValue(r, dataGridExcel.Columns[iIndex]).ToString(), false));
                    }
                    DataRow rows = GVar.Db.GetDataRow(sWhere);
                    bRegiYN = true;
                    if (rows == null)
                    {
                        bRegiYN = false;
                    }
                    if(bRegiYN == true)
                    {                        
                        // ItemArray assignment is positional, so the query's column order must
                        // match m_dtImport's columns. A query returning more values than the table
                        // has columns throws.
                        row.ItemArray = rows.ItemArray.Clone() as object[];
                        row["acnt_code_sale"] = "40100";
                        row["acnt_code_buy"] = "14600";
                        row["acnt_tax_non"] = 0;
                        // AcceptChanges makes the loaded values the row's baseline, and the grid
                        // values below are then written with TableBase.ChangedAssign.
                        row.AcceptChanges();
                        // The category saved before the copy is put back only when a third-level
                        // category column is mapped.
                        if ( cmbProd_cate_name3.SelectedIndex > 0)
                            row["prod_cate_code"] = iProdCateCode;
                    }
                }

                // Each mapped column is then written into the row, whether or not an existing
                // product was loaded.
                foreach (MjComboBox box in ControlsUtil.FindVisualChildren_Ver2<MjComboBox>(fieldComboBoxes))
                {
                    if (box.SelectedIndex == 0 || box.Tag == null)
                        continue;
                    //대분류2, 3, 제조사는 그대로 넣느다.
                    if (((ComboBoxTag)box.Tag).field == "prod_cate_code2"
                        || ((ComboBoxTag)box.Tag).field == "prod_cate_code3"
                        || ((ComboBoxTag)box.Tag).field == "maker_code")
                        continue;
                    if (((ComboBoxTag)box.Tag).field.Contains("pic"))
                    {
                        var image = dataGridExcel.GetCellValue(r, dataGridExcel.Columns[box.SelectedIndex]);
                        if (image == null || image.ToString() == string.Empty || !File.Exists(image.ToString()))
                            continue;
                        string imgPath = string.Format("file:///{0}", image.ToString().Replace("\\", "/"));
                        TableBase.ChangedAssign(row, ((ComboBoxTag)box.Tag).field, imgPath);
                        // When m_bImageFtp is set, the matching "<field>_change" column is also
                        // set to "1".
                        if (m_bImageFtp)
                            TableBase.ChangedAssign(row, ((ComboBoxTag)box.Tag).field + "_change", "1");
                        continue;
                    }
                    // p_deli_type and temp are not written in this loop.
                    if (((ComboBoxTag)box.Tag).field == "p_deli_type")
                        continue;
                    if (((ComboBoxTag)box.Tag).field == "temp")
                        continue;
                    DataColumn dataColumn = m_dtImport.Columns[((ComboBoxTag)box.Tag).field];
                    Object data = null;
                    // Customer codes become the internal customer code. A blank cell stores 0, and
                    // an unknown code also ends up 0 through SearchCust.
                    if (box == cmbCustomer)
                    {
                        if (dataGridExcel.GetCellValue(r, dataGridExcel.Columns[box.SelectedIndex]).ToString() == "")
                        {
                            data = 0;
                        }
                        else
                        {
                            data = SearchCust(dataGridExcel.GetCellValue(r, dataGridExcel.Columns[box.SelectedIndex]).ToString());
                        }
                    }
                    else if (box == cmbcst_mix_color)
                    {
                        IsChkBritetiaCST(dataGridExcel.GetCellValue(r, dataGridExcel.Columns[box.SelectedIndex]).ToString());
                        // Color text is parsed with ColorTranslator.FromHtml, so forms like
                        // "#FF8000" or a named color work. The alpha, red, green and blue bytes
                        // are then packed into one int with BitConverter.
                        System.Drawing.Color value = System.Drawing.ColorTranslator.FromHtml(dataGridExcel.GetCellValue(r, dataGridExcel.Columns[box.SelectedIndex]).ToString());
                        data = BitConverter.ToInt32(new byte[] { value.A, value.R, value.G, value.B }, 0);
                    }
                    else if (box == cmbHidden || box == cmbStock_mng || box == cmbEord_hidden || box == cmbEord_stop_yn || box == cmbMj_lot_yn
                        || box == cmbEord_infinite_Stock || box == cmbEord_IsBoxOnlyOrd)//숨김유무
                    {
                        // For flag columns, an integer becomes a bool (0 is false, any other
                        // number true). Non-numeric text is passed on unchanged and left to the
                        // type check below.
                        int iValue;
                        if(Int32.TryParse(dataGridExcel.GetCellValue(r, dataGridExcel.Columns[box.SelectedIndex]).ToString(),out iValue))
                        {
                            if(iValue==0)
                            {
                                data= false;
                            }
                            else
                                data = true;
                        }
                        else
                            data = dataGridExcel.GetCellValue(r, dataGridExcel.Columns[box.SelectedIndex]);
                    }
                    else if (box == cmbProdType)
                    {
                        // The product type cell may hold a code or a name, and a blank cell leaves
                        // the field untouched.
                        string sProdType = dataGridExcel.GetCellValue(r, dataGridExcel.Columns[box.SelectedIndex]).ToString();
                        if (sProdType == string.Empty)
                            continue;
                        int iCode = 0;
                        bool isDigit = int.TryParse(sProdType, out iCode);
                        string sCode = string.Empty;
                        string sQuery = string.Empty;
                        // Digits are looked up as a code, and anything else as a name.
                        if (!isDigit)
                        {
                            sQuery = string.Format(" SELECT code from product_type WHERE name ='{0}'", GMod.CnvSQLData(sProdType, false));
                        }
                        else
                        {
                            sQuery = string.Format(" SELECT code from product_type WHERE code ='{0}'", GMod.CnvSQLData(sProdType, false));
                        }
                        sCode = GVar.Db.ExecuteScalar(sQuery);
                        // An unknown type is created as a new product_type row with default values
                        // and the current user as creator, and its code is then read back by name.
                        // If the insert fails, the empty result stays and the type check decides.
                        if (sCode.ToString() == string.Empty)
                        {
                            ProductTypeTable p = new ProductTypeTable(GVar.Db);
                            p.DbPatch();
                            sQuery = " select * from product_type where code = -1";
                            // Clone copies only the schema, giving an empty table with the
                            // product_type columns to build the new row in. The code -1 query only
                            // supplies that schema.
                            DataTable table = GVar.Db.GetDataTable(sQuery).Clone();
                            DataRow nr = table.NewRow();
                            nr["name"] = sProdType;
                            nr["img"] = "";
                            nr["remarks"] = "";
                            nr["sort"] = 0;
                            nr["color_code"] = 255;
                            nr["halfprod_yn"] = 0;
                            nr["data_created"] = DateTime.Now;
                            nr["data_creator"] = GVar.LoginUser.UserCode;
                            nr["data_updated"] = DateTime.Now;
                            nr["data_updater"] = GVar.LoginUser.UserCode;
                            table.Rows.Add(nr);
                            if (p.InsertRow(nr,false))
                            {
                                sQuery = string.Format(" SELECT code from product_type WHERE name ='{0}'", GMod.CnvSQLData(sProdType, false));
                                sCode = GVar.Db.ExecuteScalar(sQuery);
                            }
                        }
                        data = sCode;
                    }
                    else
                    {
                        data = dataGridExcel.GetCellValue(r, dataGridExcel.Columns[box.SelectedIndex]);
                        // Blank quantity, price and rate cells become 0 so they can pass a numeric
                        // type check.
                        if ((box == cmbStock && String.IsNullOrEmpty(data.ToString())) || (box == cmbStockPrice && String.IsNullOrEmpty(data.ToString())) || (box == cmbPackqty && String.IsNullOrEmpty(data.ToString()))
                            || (box == cmbMin_optimum_qty && String.IsNullOrEmpty(data.ToString())) || (box == cmbMax_optimum_qty && String.IsNullOrEmpty(data.ToString())) || (box == cmbPointRate && String.IsNullOrEmpty(data.ToString()))
                            || (box == cmbInvPackQty && String.IsNullOrEmpty(data.ToString())) || (box == cmbBowlPackqty && String.IsNullOrEmpty(data.ToString()))
                            || (box == cmbBuyPrice && String.IsNullOrEmpty(data.ToString())) || (box == cmbSalePrice && String.IsNullOrEmpty(data.ToString())) || (box == cmbBasePrice && String.IsNullOrEmpty(data.ToString()))  
                           )
                            data = 0;
                    }

                    //온라인 사용을 선택하지 않은 상태에서 온라인 진열을 선택했을시 공백 확인 못하는 것 보완
                    if (GVar.ConfigDB.AddonShopManage && cmbShopHidden.SelectedIndex > 0)
                    {
                        // When shop management is on and this row's shop display column holds "1",
                        // blank shop fields are also set to 0.
                        if (dataGridExcel.GetCellValue(r, dataGridExcel.Columns[cmbShopHidden.SelectedIndex]).ToString() == "1")
                        {
                            if (box == cmbP_deli_type || box == cmbPMinBuy || box == cmbPMaxBuy || box == cmbMarketprice || box == cmbP_Soldout || box == cmbP_Use)
                            {
                                if (data.ToString() == "")
                                    data = 0;
                            }
                        }
                    }

                    // TableBase.IsValidDataType decides whether the value fits the column type. A
                    // failure logs TYPE_CASTING and leaves the row value as it was.
                    if (!TableBase.IsValidDataType(dataColumn, data))
                    {
                        bResult = false;
                        AddLog(ImportErrorType.TYPE_CASTING, r, box);
                    }
                    else if (dataColumn.DataType == typeof(String))
                    {
                        // String columns have line feeds removed before they are stored.
                        TableBase.ChangedAssign(row, ((ComboBoxTag)box.Tag).field, data.ToString().Replace("\n", ""));
                    }
                    else
                    {
                        // Point rates allow at most two decimal places. 1.25 truncates to 1.25 and
                        // passes, while 1.234 becomes 123.4, then 123, then 1.23, which differs
                        // and logs DECIMAL_PLACE. The value is still written afterward.
                        if (box == cmbPointRate && GMod.ConvertToDouble(data) != 0 && Math.Truncate((decimal)GMod.ConvertToDouble(data) * 100) / 100 != (decimal)GMod.ConvertToDouble(data))
                        {
                            bResult = false;
                            AddLog(ImportErrorType.DECIMAL_PLACE, r, box);
                        }
                        TableBase.ChangedAssign(row, ((ComboBoxTag)box.Tag).field, data);
                    }
                }
            }
            return bResult;
        }

        private int SearchCust(string _sCode)
        {
            // Returns the internal code of the customer whose code1 equals the given text, taking
            // the lowest code when several match. It returns 0 when nothing matches or no table
            // comes back.
            int iCode;
            String sField = String.Empty;
            DataTable dataTable = null;

            iCode = 0;
            sField = "select code from customers where code1 = '" + GMod.CnvSQLData(_sCode, false) + "' order by code";

            dataTable = GVar.Db.GetDataTable(sField);
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                iCode = int.Parse(dataTable.Rows[0]["code"].ToString());

            }

            return iCode;
        }


    }
}
