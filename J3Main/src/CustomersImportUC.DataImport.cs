/*
 * Customer rows held in m_dtImport are prepared, validated and written to the customers table by
 * DataImport. It runs either as a check pass (bCheckOnly true), which resolves codes and validates
 * rows, or as an import pass, which writes them. For each row it turns category, employee and bank
 * names into codes and looks for an existing customer by the chosen key column. It then either
 * fills an update from that customer or prepares a new record with default account codes.
 * IsValidInput hands rows to m_dbObject, and DbInsert and DbUpdate stamp user and office codes,
 * shorten columns through DataLenCut and write through m_dbObject. m_dbObject's balance and
 * message flags are switched off around single rows.
 */
#region

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.XtraPrinting;
using MjLib;
using J3Main.DbObject;
using J3Main.Modules;
using Microsoft.Win32;
using MjWpfControls;
using MjWpfForms;
using Newtonsoft.Json.Linq;
using J3Main.Properties;

#endregion

namespace J3Main
{
    /// <summary>
    ///     CustomersImportUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CustomersImportUC
    {
        #region Member..................

        /// <summary>
        /// Returns false when the user stops at an unknown second charge name, when a database
        /// write fails or when an exception is caught. Otherwise it returns isSuccess, which only
        /// the check pass can clear through IsValidInput. Rows are changed in place, so codes
        /// resolved during the check pass remain in the m_dtImport rows afterwards.
        /// </summary>
        private bool DataImport(bool bCheckOnly)
        {
            try
            {
                // Counts inserted and updated rows. It also drives logIdx, so rows that are left
                // unchanged do not move the log position forward.
                var iSuccessCount = 0;
                // Row count used as the progress dialog's total. The dialog advances once per row,
                // unchanged rows included.
                double iTotalCount = m_dtImport.Rows.Count;
                ProgressDialog oProgressDialog = new ProgressDialog();

                // Name-to-code caches for the two charge employees. oldDate holds the last
                // looked-up name and oldCode its code, so consecutive rows with the same name
                // reuse the code without another query. Both start empty, so a first row with an
                // empty name matches the cache and gets "0".
                var oldDate = ""; var oldCode = ""; var dateCode = ""; var chargeName = "";
                var oldDate2 = ""; var oldCode2 = ""; var dateCode2 = ""; var chargeName2 = "";

                // The same cache, kept per web-link charge slot, with eight slots matching
                // wlcharge_name1 to wlcharge_name8. dayCodeArr holds the current row's names and
                // dateCodeArr the resolved codes.
                string[] oldDateArr = new string[8];
                string[] oldCodeArr = new string[8];
                string[] dateCodeArr = new string[8];
                string[] dayCodeArr = new string[8];

                // Only the cache arrays need empty starting values, because they are compared
                // before they are written. The other two arrays are always assigned before they
                // are read in the loop.
                for (int i = 0; i < 8; i++ ) {
                    oldDateArr[i] = "";
                    oldCodeArr[i] = "";
                }
                bool isSuccess = true;

                // The import pass first warns when customers exist for the login office or shared
                // customers exist. Declining logs a message and returns true without writing
                // anything.
                if (bCheckOnly == false)
                {
                    if (GVar.Db.GetRowCount("customers", "ocode = " + GVar.LoginUser.OfficeCode + " OR custshare = True") > 0)
                    {
                        if (MsgBox.ShowYesNo(Properties.Resources.Str05171 + "\n\n" + Properties.Resources.Str05172) != MessageBoxResult.Yes)
                        {
                            Cursor = Cursors.Arrow;
                            AddLog(Properties.Resources.Str04386);
                            return true;
                        }
                    }

                    oProgressDialog.Show(Owner, Properties.Resources.Str05170, iTotalCount);
                }
                else
                {
                    oProgressDialog.Show(Owner, Properties.Resources.Str05173, iTotalCount);
                }

                // Each row goes through category lookup, then the key search, then the overwrite
                // branch or the new-row branch. A row whose key already exists while cmbOverwrite
                // is at index 0 takes neither branch and is left as it is.
                foreach (DataRow row in m_dtImport.Rows)
                {
                    string compareField = string.Empty;
                    // Log position of the current row. With m_fromIndex 5 and two rows counted so
                    // far, it is 6. iSuccessCount grows only on insert or update, so a row left
                    // unchanged does not advance it.
                    int logIdx = m_fromIndex + iSuccessCount - 1;

                    //구분1~3
                    if (!cmbCustCateName.Text.Equals("*"))
                    {
                        // A category name becomes a code only when its mapping combo is not "*".
                        // This runs in both passes, so the check pass can already add missing
                        // category rows through GetCustomerCateCode.
                        row["cust_cate_code"] = GetCustomerCateCode("customer_category", row["cust_cate_name"].ToString(), logIdx, cmbCustCateName);
                    }
                    if (!cmbCustCate2Name.Text.Equals("*"))
                    {
                        row["cust_cate2_code"] = GetCustomerCateCode("customer_category2", row["cust_cate2_name"].ToString(), logIdx, cmbCustCate2Name);
                    }
                    if (!cmbCustCate3Name.Text.Equals("*"))
                    {
                        row["cust_cate3_code"] = GetCustomerCateCode("customer_category3", row["cust_cate3_name"].ToString(), logIdx, cmbCustCate3Name);
                    }

                    // The key column comes from the tag of the combo that maps the chosen compare
                    // option, and the key value is read from that same column of the import row.
                    switch (cmbCompare.SelectedIndex)
                    {
                        case 0:
                            compareField = ((ComboBoxTag)cmbCompName.Tag).field;
                            break;
                        case 1:
                            compareField = ((ComboBoxTag)cmbCode1.Tag).field;
                            break;
                        case 2:
                            compareField = ((ComboBoxTag)cmbCompAlias.Tag).field;
                            break;
                        case 3:
                            compareField = ((ComboBoxTag)cmbCompSn.Tag).field;
                            break;
                    }

                    // Joins the begin-balance table so the overwrite branch can read stored begin
                    // balances. Because this is an inner join, a customer without a
                    // customer_begin_balance row is not found and is handled as new.
                    string szSql = string.Format("SELECT a.*, b.begin_arrear, b.begin_recvbl, b.begin_pt FROM customers AS a "
                        + " INNER JOIN customer_begin_balance AS b ON a.code = b.ccode WHERE {0} = '{1}'", 
                                                compareField, GMod.CnvSQLData(row[compareField].ToString(), false));
                    DataRow existedRow = null;
                    // An empty key value skips the lookup, so such a row is always treated as new.
                    if (GMod.CnvSQLData(row[compareField].ToString(), false) != "")
                    {
                        existedRow = GVar.Db.GetDataRow(szSql);
                    }

                    bool isExist = true;
                    isExist = true;
                    if (existedRow == null)
                    {
                        isExist = false;
                    }

                    // 중복체크시에는 사업자기본정보를 채워주어 데이터 체크를 한다.
                    if (bCheckOnly)
                    {
                        // Employee codes are filled only for rows that will be written: new rows,
                        // or existing rows when overwriting is allowed.
                        if (!isExist || cmbOverwrite.SelectedIndex != 0)
                        {
                            chargeName = row["charge_name"].ToString();
                            chargeName2 = row["charge_name2"].ToString();
                            // On a cache hit, a row with the same name as the last looked-up row
                            // reuses that row's code. Example: names A, A, B query A once and B
                            // once; a later A queries again.
                            if (oldDate == chargeName)
                            {
                                dateCode = oldCode;
                                if (dateCode == string.Empty)
                                {
                                    dateCode = "0";
                                }

                                row["charge_code"] = dateCode;
                            }
                            else
                            {
                                // An empty name means no charge employee and becomes "0". An empty
                                // lookup result is also replaced by "0" below.
                                if (chargeName != string.Empty)
                                {
                                    string Hsql = String.Empty;
                                    Hsql = "SELECT code FROM employees WHERE name = '" + GMod.CnvSQLData(chargeName, false) + "'";
                                    dateCode = GVar.Db.ExecuteScalar(Hsql);
                                }
                                else
                                {
                                    dateCode = "0";
                                }

                                if (dateCode == string.Empty)
                                {
                                    dateCode = "0";
                                }

                                row["charge_code"] = dateCode;

                                oldCode = dateCode;
                                oldDate = chargeName;
                            }

                            // The second charge employee uses its own cache and the same rules,
                            // except that an unmatched name is reported to the user.
                            if (oldDate2 == chargeName2)
                            {
                                dateCode2 = oldCode2;
                                if (dateCode2 == string.Empty)
                                {
                                    dateCode2 = "0";
                                }

                                row["charge_code2"] = dateCode2;
                            }
                            else
                            {
                                if (chargeName2 != string.Empty)
                                {
                                    string sql2 = string.Empty;

                                    sql2 = "SELECT code FROM employees WHERE name = '" + GMod.CnvSQLData(chargeName2, false) + "'";
                                    dateCode2 = GVar.Db.ExecuteScalar(sql2);

                                    // For an unmatched second charge name the user may continue,
                                    // which stores "0". Answering No closes the progress dialog
                                    // and ends the check pass with false.
                                    if (dateCode2 == string.Empty)
                                    {
                                        if (MsgBox.ShowYesNo(Properties.Resources.Str02242 + ": " + chargeName2 + "\n" + Properties.Resources.Str06694 + "\n\n" + Properties.Resources.Str05175, Properties.Resources.Str05174) == MessageBoxResult.No)
                                        {
                                            oProgressDialog.Close();
                                            return false;
                                        }
                                    }
                                }
                                else
                                {
                                    dateCode2 = "0";
                                }

                                if (dateCode2 == string.Empty)
                                {
                                    dateCode2 = "0";
                                }

                                row["charge_code2"] = dateCode2;

                                oldCode2 = dateCode2;
                                oldDate2 = chargeName2;
                            }

                            //제휴사 주문웹사용
                            if (GVar.ConfigDB.AddonWeblink)
                            {
                                // Column names for the eight web-link charge slots, paired by
                                // position: slot y reads wlchgName[y] and writes wlchgCode[y].
                                string[] wlchgName = { "wlcharge_name1", "wlcharge_name2", "wlcharge_name3", "wlcharge_name4",
                                                   "wlcharge_name5", "wlcharge_name6", "wlcharge_name7", "wlcharge_name8" };
                                string[] wlchgCode = { "wlcharge_code1", "wlcharge_code2", "wlcharge_code3", "wlcharge_code4",
                                                   "wlcharge_code5", "wlcharge_code6", "wlcharge_code7", "wlcharge_code8" };

                                // Each slot repeats the charge-name logic. A cache hit reuses the
                                // code, and an empty or unmatched name gives "0". Only a fresh
                                // lookup updates that slot's cache.
                                for (int y = 0; y < 8; y++) {
                                    dayCodeArr[y] = row[wlchgName[y]].ToString();
                                    if (oldDateArr[y] == dayCodeArr[y]) {
                                        dateCodeArr[y] = oldCodeArr[y];
                                        if (dateCodeArr[y] == string.Empty) {
                                            dateCodeArr[y] = "0";
                                        }
                                        row[wlchgCode[y]] = dateCodeArr[y];
                                    } else {
                                        if (dayCodeArr[y] != string.Empty) {
                                            dateCodeArr[y] = GVar.Db.ExecuteScalar("SELECT code FROM employees WHERE name = '" + GMod.CnvSQLData(dayCodeArr[y], false) + "'");
                                        } else {
                                            dateCodeArr[y] = "0";
                                        }

                                        if (dateCodeArr[y] == string.Empty) {
                                            dateCodeArr[y] = "0";
                                        }

                                        row[wlchgCode[y]] = dateCodeArr[y];
                                        oldCodeArr[y] = dateCodeArr[y];
                                        oldDateArr[y] = dayCodeArr[y];
                                    }
                                }
                            }
                        }
                    }

                    // 덮어쓰기인 경우는 2번째 이상인 각종 계정과 매칭되는 셀렉터 항목을 복사 (원본으로)
                    // code, code1, comp_alias와 우편번호 매칭은 필수이다.
                    if (isExist && cmbOverwrite.SelectedIndex == 1)
                    {
                        // On overwrite, the stored account codes replace the imported ones, so an
                        // update keeps the customer's existing accounts.
                        row["acnt_code_sale"] = existedRow["acnt_code_sale"];
                        row["acnt_code_buy"] = existedRow["acnt_code_buy"];
                        row["acnt_code_dc_sale"] = existedRow["acnt_code_dc_sale"];
                        row["acnt_code_dc_buy"] = existedRow["acnt_code_dc_buy"];

                        // Bank codes are resolved only in the import pass. An unmatched bank name
                        // keeps the row's current cust_bankcode instead of clearing it.
                        if (!bCheckOnly)
                        {
                            string szCode = GetBankCode(row["cust_bankname"].ToString(), logIdx, cmbCustBankname);
                            if (szCode != string.Empty)
                            {
                                row["cust_bankcode"] = szCode;
                            }

                            if (GVar.ConfigDB.AddonCMSLink)
                            {
                                string szCode2 = GetBankCode(row["cms_bankname"].ToString(), logIdx, cmbCmsBankname);
                                if (szCode2 != string.Empty)
                                {
                                    row["cms_bankcode"] = szCode2;
                                }
                            }
                        }

                        // code and code1 are taken from the stored customer, so the update carries
                        // that customer's keys rather than imported values.
                        row["code"] = existedRow["code"];
                        row["code1"] = existedRow["code1"];

                        // An empty alias is derived from comp_name; the new-row branch does the
                        // same.
                        if (row["comp_alias"].ToString().Equals(string.Empty))
                        {
                            row["comp_alias"] = ElvevanFunc.GetCompNameAlias(row["comp_name"].ToString());
                        }

                        // In the check pass an existing row is only validated, as an edit. The
                        // balance handling and write below belong to the import pass.
                        if (bCheckOnly)
                        {
                            if (!IsValidInput(isExist, row, logIdx))
                            {
                                isSuccess = false;
                            }
                        }
                        else
                        {
                            // Each stored current or begin balance that is not the text "0" turns
                            // off the matching balance update on m_dbObject for this row only.
                            if (existedRow["cur_arrear"].ToString() != "0" || existedRow["begin_arrear"].ToString() != "0")
                            {
                                m_dbObject.bAmtUpdate_Buy = false;    // 매입미수금잔액 갱신 막기
                            }

                            if (existedRow["cur_recvbl"].ToString() != "0" || existedRow["begin_recvbl"].ToString() != "0")
                            {
                                m_dbObject.bAmtUpdate_Sale = false;    // 매출미수금잔액 갱신 막기
                            }

                            if (existedRow["cur_pt"].ToString() != "0" || existedRow["begin_pt"].ToString() != "0")
                            {
                                m_dbObject.bAmtUpdate_Pt = false;    // PT 잔액 갱신 막기
                            }

                            // biztype decides which current balances are seeded from begin
                            // balances. 2 sets both receivable and arrear, 0 sets only arrear, and
                            // any other value sets only receivable; cur_pt is always seeded. A
                            // non-numeric biztype or balance throws and ends the run through the
                            // catch.
                            if (int.Parse(row["biztype"].ToString()) == 2)  // 매출&매입
                            {
                                decimal curRecvbl = decimal.Parse(row["begin_recvbl"].ToString());
                                decimal curArrear = decimal.Parse(row["begin_arrear"].ToString());

                                TableBase.ChangedAssign(row, "cur_recvbl", decimal.Parse(row["begin_recvbl"].ToString()));
                                TableBase.ChangedAssign(row, "cur_arrear", decimal.Parse(row["begin_arrear"].ToString()));
                            }
                            else if (int.Parse(row["biztype"].ToString()) == 0) // 매입 거래처
                            {
                                TableBase.ChangedAssign(row, "cur_arrear", decimal.Parse(row["begin_arrear"].ToString()));
                            }
                            else
                            {
                                TableBase.ChangedAssign(row, "cur_recvbl", decimal.Parse(row["begin_recvbl"].ToString()));
                            }

                            TableBase.ChangedAssign(row, "cur_pt", decimal.Parse(row["begin_pt"].ToString()));

                            // A failed update logs the row, closes the dialog and stops the import
                            // with false.
                            if (DbUpdate(row) == false)
                            {
                                AddLog(ImportErrorType.DB_UPDATE, logIdx);
                                oProgressDialog.Close();
                                return false;
                            }

                            // The balance flags are reset after each successful update, so the
                            // next row starts with updates allowed.
                            m_dbObject.bAmtUpdate_Buy = true;    // 갱신 풀어주기
                            m_dbObject.bAmtUpdate_Sale = true;    // 갱신 풀어주기
                            m_dbObject.bAmtUpdate_Pt = true;    // 갱신 풀어주기
                        }

                        // Counted in both passes, so logIdx advances the same way in each.
                        iSuccessCount++;
                    }

                    if (!isExist)
                    {   // 새로 row를 추가하는 경우 회사의 Default계정으로 초기화해준다.
                        // 회사의 default 값으로 초기화
                        row["acnt_code_sale"] = "10800";   // 제품매출
                        row["acnt_code_buy"] = "25100";    // 외상매입금
                        row["acnt_code_dc_sale"] = "40200";    // 매출할인(비용)
                        row["acnt_code_dc_buy"] = "14700";    // 매입할인
                        row["scode"] = "1";

                        if (!bCheckOnly)
                        {
                            // For new rows the bank code is assigned even when empty. The CMS bank
                            // code falls back to "003" when no bank matches.
                            row["cust_bankcode"] = GetBankCode(row["cust_bankname"].ToString(), logIdx, cmbCustBankname);

                            if (GVar.ConfigDB.AddonCMSLink)
                            {
                                string szCode2 = GetBankCode(row["cms_bankname"].ToString(), logIdx, cmbCmsBankname);
                                if (szCode2 == string.Empty)
                                {
                                    szCode2 = "003";
                                }
                                row["cms_bankcode"] = szCode2;
                            }
                        }

                        // A missing code1 is generated only in the import pass, so during the
                        // check pass a new row may still have an empty code1 when it is validated.
                        if (row["code1"].ToString().Equals(string.Empty) && !bCheckOnly)
                        {
                            row["code1"] = m_dbObject.GetNewCode();
                        }

                        if (row["comp_alias"].ToString().Equals(string.Empty))
                        {
                            row["comp_alias"] = ElvevanFunc.GetCompNameAlias(row["comp_name"].ToString());
                        }

                        // The same balance seeding as the overwrite branch. Here it also runs in
                        // the check pass, so validation sees the seeded current balances.
                        if (int.Parse(row["biztype"].ToString()) == 2)  // 매출&매입
                        {
                            decimal curRecvbl = decimal.Parse(row["begin_recvbl"].ToString());
                            decimal curArrear = decimal.Parse(row["begin_arrear"].ToString());

                            TableBase.ChangedAssign(row, "cur_recvbl", decimal.Parse(row["begin_recvbl"].ToString()));
                            TableBase.ChangedAssign(row, "cur_arrear", decimal.Parse(row["begin_arrear"].ToString()));
                        }
                        else if (int.Parse(row["biztype"].ToString()) == 0) // 매입 거래처
                        {
                            TableBase.ChangedAssign(row, "cur_arrear", decimal.Parse(row["begin_arrear"].ToString()));
                        }
                        else
                        {
                            TableBase.ChangedAssign(row, "cur_recvbl", decimal.Parse(row["begin_recvbl"].ToString()));
                        }

                        TableBase.ChangedAssign(row, "cur_pt", decimal.Parse(row["begin_pt"].ToString()));

                        if (bCheckOnly)
                        {
                            if (!IsValidInput(isExist, row, logIdx)) {
                                isSuccess = false;
                            }
                        }
                        else
                        {
                            // 소비자가 다중가격존 체크
                            int iSalePriceNo = System.Convert.ToInt32(row["sale_price_no"].ToString());
                            // Multi-price handling applies when the add-on is enabled or the
                            // database user is one of the two listed names. It is limited to sales
                            // customers (biztype 1).
                            bool bMultiPriceUse = GVar.ConfigDB.AddonZalletra563Yn == true || GVar.Db.DbUser == "demo_user1" || GVar.Db.DbUser == "demo_user2";
                            bool isSalesCust = int.Parse(row["biztype"].ToString()) == 1; // 매출거래처만 설정

                            // A customer with a login id and password but sale_price_no 0 gets the
                            // price number stored under memreg_multi_price for user_code 0. A
                            // missing or null setting leaves 0.
                            if (bMultiPriceUse == true & isSalesCust == true) {
                                if (!string.IsNullOrEmpty(row["login_id"].ToString()) && !string.IsNullOrEmpty(row["login_passwd"].ToString())) {
                                    if (iSalePriceNo == 0) {
                                        object multiPrice = GVar.Db.ExecuteScalarObject(" SELECT config_val FROM user_config WHERE config_key = 'memreg_multi_price' AND user_code = 0 ");

                                        if (multiPrice == null || multiPrice == DBNull.Value) {
                                            iSalePriceNo = 0;
                                        } else {
                                            iSalePriceNo = GMod.ConvertToInt(multiPrice);
                                        }
                                        TableBase.ChangedAssign(row, "sale_price_no", iSalePriceNo);
                                    }
                                }
                            }

                            // A failed insert logs the row, closes the dialog and stops the import
                            // with false.
                            if (DbInsert(row) == false)
                            {
                                AddLog(ImportErrorType.DB_INSERT, logIdx);
                                oProgressDialog.Close();
                                return false;
                            }
                        }

                        iSuccessCount++;
                    }
                    // Advanced for every row, including rows that take neither branch.
                    oProgressDialog.Increase();
                }

                // The success count is shown only after the import pass; the check pass closes
                // without a message. isSuccess is cleared only in the check pass, so an import
                // pass that reaches this point returns true.
                oProgressDialog.Close();
                if (!bCheckOnly)
                    MsgBox.ShowInformation(string.Format(Properties.Resources.Str04524, iSuccessCount), GMod.GetApplicationProductName());

                return isSuccess;
            }
            catch (Exception ex)
            {
                // Any exception, such as a failed number parse, is passed to GMod.ExceptionCommon,
                // and the whole run returns false.
                GMod.ExceptionCommon(ex);
                return false;
            }
        }

        /// <summary>
        /// Returns an empty string for null or empty input and doubles every single quote for SQL
        /// text, so it's becomes it''s.
        /// </summary>
        private string AddSlashes(string sData)
        {
            if (string.IsNullOrEmpty(sData)){
                return string.Empty;
            }
            var iCnt = 0;
            if (sData.IndexOf('\0') > 0)
            {
                iCnt = sData.Substring(0, sData.IndexOf('\0') - 1).Length;
                sData = sData.Substring(0, iCnt);
            }

            sData = sData.Replace("'", "''");

            return sData;
        }

        /// <summary>
        /// Validates one row for DataImport's check pass and reports problems through AddLog.
        /// Returning false marks the run as failed, but later rows are still checked.
        /// </summary>
        private bool IsValidInput(bool isExist, DataRow _row, int _logIndex) {
            string lastInvalidErrMessage = null;
            string lastInvalidErrField = null;
            MjComboBox lastInvalidComboBox = null;
            SaveMode saveMode = SaveMode.NONE;
            bool _isSuccess = true;

            List<string> skipValids = new List<string>();
            // Only these fields can be exempted from validation, and only when their mapping combo
            // is at index 0.
            string[] validFields = { "comp_sn", "sub_comp_sn", "zipcode", "email", "email_add", "tax_charge_email", "tax_charge_email2" };

            // 유효성 검사 제외할 필드를 찾는다.
            foreach (MjComboBox cmb in ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes)) {
                if (cmb.SelectedIndex == 0) { // "열 선택 안함"이 선택된 경우
                    ComboBoxTag comboBoxTag = cmb.Tag as ComboBoxTag;
                    if (comboBoxTag != null && validFields.Contains(comboBoxTag.field)) {
                        skipValids.Add(comboBoxTag.field);
                    }
                }
            }
            // Replaces the exemption list on the shared m_dbObject on every call, so it always
            // reflects the current combo choices.
            m_dbObject.SkipValidations = skipValids.ToArray();

            m_dbObject.bShwoUniqCheckMsg = false;// 유일값 체크 여부( 잦은 체크를 방지하기 위해)

            // Edit mode applies only to an existing key with overwrite index 1. Every other
            // combination is validated as a new record.
            if (isExist && cmbOverwrite.SelectedIndex == 1)
            {
                saveMode = SaveMode.EDIT;
            }
            else
            {
                saveMode = SaveMode.ADDNEW;
            }

            // 덮어쓰기 거절일 경우는 체크를 할 필요가 없음. 체크 안하기
            if (!isExist || cmbOverwrite.SelectedIndex != 0)
            {
                // Hyphens are removed before GMod.IsValidateNumber, so "123-45-67890" is tested as
                // "1234567890". A failing number is logged, blanked in the row and fails the row,
                // but validation continues.
                string szCompSn = _row["comp_sn"].ToString().Replace("-", "");

                if (szCompSn.Length > 0 && !GMod.IsValidateNumber(szCompSn))
                {
                    AddLog(ImportErrorType.DATA, _logIndex, null, string.Format("[{0}] ", _row["comp_sn"]) + Properties.Resources.Str14043);
                    TableBase.ChangedAssign(_row, "comp_sn", "");
                    _isSuccess = false;
                }

                // On failure the object's last error message and field are copied. A FORMAT_ERROR
                // also sets the form-level m_bFORMAT_ERROR flag.
                if (!m_dbObject.IsValidInput(saveMode, _row))
                {
                    lastInvalidErrMessage = m_dbObject.LastInvalidErrMessage;
                    lastInvalidErrField = m_dbObject.LastInvalidErrField;

                    if (m_dbObject.LastInvalidErrCode == TableBase.InvalidErrorType.FORMAT_ERROR) {
                        m_bFORMAT_ERROR = true;
                    }

                    // The failing field is matched to its mapping combo so the log entry can point
                    // at that column. With no match, the combo passed to AddLog is null.
                    if (lastInvalidErrField != null)
                    {
                        foreach (var cmb in ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes))
                        {
                            var comboBoxTag = cmb.Tag as ComboBoxTag;
                            if (comboBoxTag != null && lastInvalidErrField.Equals(comboBoxTag.field))
                            {
                                lastInvalidComboBox = cmb;
                                break;
                            }
                        }
                    }

                    AddLog(ImportErrorType.DATA, _logIndex, lastInvalidComboBox, lastInvalidErrMessage);
                    // The row is marked failed only when m_dbObject supplied an error message.
                    if (lastInvalidErrMessage != null || lastInvalidErrMessage == "") {
                        _isSuccess = false;
                    }
                }
            }
            // Restored before the method's single return, whatever the validation result.
            m_dbObject.bShwoUniqCheckMsg = true;

            return _isSuccess;
        }


        /// <summary>
        /// Computes a new current balance that keeps the stored gap between current and begin
        /// balance: stored current minus stored begin, plus imported begin. Example: stored
        /// cur_recvbl 500, stored begin_recvbl 200 and imported begin_recvbl 300 give 600. Returns
        /// 0 when the imported begin balance for the mode is zero, when no customer matches, or for
        /// any mode other than SALE or BUY.
        /// </summary>
        private decimal CurrentValueUpdate(DataRow _row, BizMode _bizMode) {

            decimal ret = new decimal();
            StringBuilder _sql = new StringBuilder();
            decimal beforeRecvbl = 0;
            decimal beginRecvbl = 0;
            decimal beforeArrear = 0;
            decimal beginArrear = 0;

            if(decimal.Parse(_row["begin_recvbl"].ToString()) == 0 && _bizMode == BizMode.SALE) {
                return ret;
            }

            if (decimal.Parse(_row["begin_arrear"].ToString()) == 0 && _bizMode == BizMode.BUY) {
                return ret;
            }

            _sql.AppendLine(" SELECT b.begin_arrear, a.cur_arrear,  b.begin_recvbl, a.cur_recvbl  FROM customers AS a ");
            _sql.AppendLine(" LEFT JOIN customer_begin_balance AS b ");
            _sql.AppendLine(" on a.code = b.ccode ");
            _sql.AppendLine(" WHERE a.code = " + int.Parse(_row["code"].ToString()));
            DataTable _dt = GVar.Db.GetDataTable(_sql.ToString());
            if(_dt.Rows.Count > 0) {
                if(_bizMode == BizMode.SALE) {
                    beforeRecvbl = decimal.Parse(_dt.Rows[0]["cur_recvbl"].ToString());
                    beginRecvbl = decimal.Parse(_dt.Rows[0]["begin_recvbl"].ToString());
                    return ret = (beforeRecvbl - beginRecvbl) + decimal.Parse(_row["begin_recvbl"].ToString());
                } else if(_bizMode == BizMode.BUY) {
                    beforeArrear = decimal.Parse(_dt.Rows[0]["cur_arrear"].ToString());
                    beginArrear = decimal.Parse(_dt.Rows[0]["begin_arrear"].ToString());
                    return ret = ( beforeArrear - beginArrear) + decimal.Parse(_row["begin_arrear"].ToString());
                }
            }
            return ret;
        }

        /// <summary>
        /// Looks up a bank code by its alias. An empty name returns an empty string without a
        /// query. An unknown alias or a failing query also returns empty, and is logged against the
        /// row and combo only when the CMS add-on is enabled.
        /// </summary>
        private string GetBankCode(string _name, int _rowIndex, MjComboBox _cmb)
        {
            var szSql = string.Empty;
            string szCode = string.Empty;

            if (_name != string.Empty)
            {
                try
                {
                    szSql = "SELECT code FROM bank WHERE bankalias = '" + GMod.CnvSQLData(_name, false) + "'";
                    szCode = GVar.Db.ExecuteScalar(szSql);

                    if (szCode == string.Empty && GVar.ConfigDB.AddonCMSLink)
                    {
                        AddLog(ImportErrorType.DATA, _rowIndex, _cmb);
                    }
                }
                catch (Exception)
                {
                    szCode = "";
                    if (GVar.ConfigDB.AddonCMSLink)
                    {
                        AddLog(ImportErrorType.DATA, _rowIndex, _cmb);
                    }
                }
            }

            return szCode;
        }

        /// <summary>
        /// Returns the code of the category named _name in _tableName, adding the category when
        /// none exists. Returns 0 for a null or empty name, when the new category fails validation
        /// or insert, or on any exception after GMod.ExceptionCommon reports it.
        /// </summary>
        private int GetCustomerCateCode(string _tableName, string _name, int _rowIndex, MjComboBox _cmb)
        {
            try
            {
                if (_name == null || _name == "") {
                    return 0;
                }

                var szSql = string.Format("SELECT code FROM {0} WHERE name = '{1}'", _tableName, GMod.CnvSQLData(_name, false));
                DataRow dataRow = GVar.Db.GetDataRow(szSql);

                if (dataRow == null)
                {
                    // The query on code -1 is run for the table's columns, including the joined
                    // creator and updater names. Rows[0] is used after GetNewRow, so that call
                    // must leave a row in the table.
                    szSql = "SELECT a.*, b.name AS data_updater_name, c.name AS data_creator_name ";
                    szSql += string.Format(" FROM {0} a ", _tableName);
                    szSql += " INNER JOIN employees AS b ON a.data_updater = b.code ";
                    szSql += " INNER JOIN employees AS c ON a.data_creator = c.code ";
                    szSql += " WHERE a.code = -1";

                    var dataTable = GVar.Db.GetDataTable(szSql);

                    // One CustomerCategoryTable object, pointed at _tableName, serves all three
                    // category tables.
                    var dbObj = new CustomerCategoryTable(GVar.Db);
                    dbObj.TableName = _tableName;
                    dbObj.GetNewRow(dataTable);

                    // code is set to DBNull before the insert and read back after it, so InsertRow
                    // is relied on to write the new key into the row.
                    TableBase.ChangedAssign(dataTable.Rows[0], "code", DBNull.Value);
                    TableBase.ChangedAssign(dataTable.Rows[0], "name", _name);
                    TableBase.ChangedAssign(dataTable.Rows[0], "remarks", "");
                    TableBase.ChangedAssign(dataTable.Rows[0], "data_creator", GVar.LoginUser.UserCode);
                    TableBase.ChangedAssign(dataTable.Rows[0], "data_updater", GVar.LoginUser.UserCode);

                    if (!dbObj.IsValidInput(SaveMode.ADDNEW, dataTable.Rows[0]))
                        return 0;

                    if (!dbObj.InsertRow(dataTable.Rows[0], true))
                        return 0;

                    return int.Parse(dataTable.Rows[0]["code"].ToString());
                }
                else
                {
                    return int.Parse(dataRow["code"].ToString());
                }
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex);
                return 0;
            }
        }

        /// <summary>
        /// Returns the column as text, cut to at most _iCutLen characters, so "abcdef" with 4 gives
        /// "abcd". Shorter values come back unchanged, and DBNull comes back as an empty string.
        /// </summary>
        private string DataLenCut(DataRow _row, string _sCol, int _iCutLen) {
            string value = _row[_sCol].ToString();
            if (_row[_sCol].ToString().Length > _iCutLen) {
                value = _row[_sCol].ToString().Substring(0, _iCutLen);
            }
            return value;
        }

        /// <summary>
        /// Applies the per-column length limits before a write. Each listed column is overwritten
        /// with its shortened text, so DBNull values in these columns become empty strings.
        /// Web-link and CMS columns are touched only when their add-ons are enabled.
        /// </summary>
        private void DataLenCut(DataRow _row)
        {
            _row["comp_name"] = DataLenCut(_row, "comp_name", 70);
            _row["comp_alias"] = DataLenCut(_row, "comp_alias", 70);
            _row["ceo_name"] = DataLenCut(_row, "ceo_name", 30);
            string value = "";
            // comp_sn is reformatted by length: 13 or more characters go through FormatJuMinNumb,
            // 1 to 12 through FormatSaUpNumb. An empty value stays empty because value starts as
            // "".
            if (_row["comp_sn"].ToString().Length >= 13) {
                DataVerify.FormatJuMinNumb(_row["comp_sn"].ToString(), ref value, false);
            } else if (_row["comp_sn"].ToString().Length != 0) {
                DataVerify.FormatSaUpNumb(_row["comp_sn"].ToString(), ref value, false);
            }
            _row["comp_sn"] = value;
            _row["sub_comp_sn"] = DataLenCut(_row, "sub_comp_sn", 4);
            _row["zipcode"] = DataLenCut(_row, "zipcode", 7);
            _row["addr_m"] = DataLenCut(_row, "addr_m", 150);
            _row["addr_d"] = DataLenCut(_row, "addr_d", 100);
            _row["biz_status"] = DataLenCut(_row, "biz_status", 40);
            _row["biz_item"] = DataLenCut(_row, "biz_item", 40);
            _row["telno"] = DataLenCut(_row, "telno", 20);
            _row["telno2"] = DataLenCut(_row, "telno2", 20);
            _row["telno3"] = DataLenCut(_row, "telno3", 20);
            _row["telno4"] = DataLenCut(_row, "telno4", 20);
            _row["hpno"] = DataLenCut(_row, "hpno", 20);
            _row["faxno"] = DataLenCut(_row, "faxno", 20);
            _row["email"] = DataLenCut(_row, "email", 50);
            _row["remarks"] = DataLenCut(_row, "remarks", 100);
            
            //세금계산서 정보
            _row["tax_charge_name"] = DataLenCut(_row, "tax_charge_name", 30);
            _row["tax_charge_hpno"] = DataLenCut(_row, "tax_charge_hpno", 20);
            _row["tax_charge_email"] = DataLenCut(_row, "tax_charge_email", 50);
            _row["tax_charge_name2"] = DataLenCut(_row, "tax_charge_name2", 30);
            _row["tax_charge_hpno2"] = DataLenCut(_row, "tax_charge_hpno2", 20);
            _row["tax_charge_email2"] = DataLenCut(_row, "tax_charge_email2", 50);
            //거래처 관리
            _row["login_id"] = DataLenCut(_row, "login_id", 20);
            _row["login_passwd"] = DataLenCut(_row, "login_passwd", 40);
            _row["user_define1"] = DataLenCut(_row, "user_define1", 80); 
            _row["user_define2"] = DataLenCut(_row, "user_define2", 80);
            _row["user_define3"] = DataLenCut(_row, "user_define3", 80);
            _row["user_define4"] = DataLenCut(_row, "user_define4", 80);
            _row["user_define5"] = DataLenCut(_row, "user_define5", 80);
            _row["user_define6"] = DataLenCut(_row, "user_define6", 80);
            _row["user_define7"] = DataLenCut(_row, "user_define7", 80);
            _row["user_define8"] = DataLenCut(_row, "user_define8", 80);

            //제휴사 주문웹사용
            if (GVar.ConfigDB.AddonWeblink)
            {
                _row["user_define9"] = DataLenCut(_row, "user_define9", 80);
                _row["user_define10"] = DataLenCut(_row, "user_define10", 80);
                _row["user_define11"] = DataLenCut(_row, "user_define11", 80);
                _row["user_define12"] = DataLenCut(_row, "user_define12", 80);
                _row["user_define13"] = DataLenCut(_row, "user_define13", 80);
                _row["user_define14"] = DataLenCut(_row, "user_define14", 80);
                _row["user_define15"] = DataLenCut(_row, "user_define15", 80);
                _row["user_define16"] = DataLenCut(_row, "user_define16", 80);

            }

            //출금정보
            _row["cust_bankbook"] = DataLenCut(_row, "cust_bankbook", 100);
            _row["cust_accountholder"] = DataLenCut(_row, "cust_accountholder", 50);
            _row["cust_bank_remarks"] = DataLenCut(_row, "cust_bank_remarks", 100);

            //입금정보(CMS)
            if (GVar.ConfigDB.AddonCMSLink)
            {
                _row["cms_acntnumber"] = DataLenCut(_row, "cms_acntnumber", 20);
                _row["cms_accountholder"] = DataLenCut(_row, "cms_accountholder", 50);
                _row["cms_bank_remarks"] = DataLenCut(_row, "cms_bank_remarks", 100);
            }

            _row["quickorder_id"] = DataLenCut(_row, "quickorder_id", 20);
            _row["quickorder_passwd"] = DataLenCut(_row, "quickorder_passwd", 40);
        }

        /// <summary>
        /// Stamps creator and updater with the login user, fills ocode with the login office when
        /// it is empty, shortens columns and inserts through m_dbObject. Event links are added only
        /// when the insert succeeds.
        /// </summary>
        private bool DbInsert(DataRow _row)
        {
            TableBase.ChangedAssign(_row, "data_creator", GVar.LoginUser.UserCode);
            TableBase.ChangedAssign(_row, "data_updater", GVar.LoginUser.UserCode);

            // A DataRow indexer gives DBNull rather than null for an empty column, and
            // DBNull.ToString() is "", so the second test catches that case.
            if (_row["ocode"] == null || _row["ocode"].ToString() == "")
            {
                TableBase.ChangedAssign(_row, "ocode", GVar.LoginUser.OfficeCode);
            }

            // Truncation runs after the stamps and immediately before the write, so the stored
            // values are the shortened ones; comp_sn is reformatted here too.
            DataLenCut(_row);

            if (m_dbObject.InsertRow(_row, true) == false)
            {
                return false;
            }

            // EventCustAdd reads the row's code, so it must come after InsertRow.
            EventCustAdd(_row);

            return true;
        }

        /// <summary>
        /// Works like DbInsert but keeps the original creator and adds no event links.
        /// </summary>
        private bool DbUpdate(DataRow _row)
        {
            TableBase.ChangedAssign(_row, "data_updater", GVar.LoginUser.UserCode);

            if (_row["ocode"] == null || _row["ocode"].ToString() == "")
            {
                TableBase.ChangedAssign(_row, "ocode", GVar.LoginUser.OfficeCode);
            }

            DataLenCut(_row);

            return m_dbObject.UpdateRow(_row, true);
        }

        /// <summary>
        /// Links a newly inserted customer to each automatically added price event it is not yet
        /// linked to. Each candidate row gets ccode and data_creator set and is inserted through
        /// m_dbObject_Event_Cust, and the insert results are not checked.
        /// </summary>
        private void EventCustAdd(DataRow _row)
        {
            string sql = string.Empty;

            // The constant ccode, data_created and data_creator columns are filled in per row
            // below before each insert.
            sql = " SELECT a.nidx, a.ocode, a.name, a.start_date, a.end_date, a.e_base_price, a.e_type, a.e_price, a.remarks, ";
            sql += "  0 AS ccode, '' AS data_created, 0 AS data_creator ";
            sql += " FROM event_price AS a ";
            // Excludes events already linked to this customer.
            sql += " WHERE a.nidx NOT IN (";
            sql += " SELECT b.nidx FROM event_x_customer AS b " +
                    " WHERE b.ccode = " + int.Parse(_row["code"].ToString()) + ") ";

            // Keeps events whose end date is today or later, or that are not hidden. Today is
            // written as yyyy-MM-dd text for the comparison.
            sql += string.Format(" AND (a.end_date >= '{0}' OR a.hidden <> 1) ", DateTime.Today.ToString("yyyy-MM-dd"));
            // At least one of the start and end dates must be set.
            sql += string.Format(" AND (a.start_date <> '0000-00-00' OR a.end_date <> '0000-00-00')");
            sql += " AND a.auto_custadd_yn = 1";
            // Groups by every selected event column, so identical event rows collapse into one.
            sql += " GROUP BY a.nidx, a.ocode, a.name, a.start_date, a.end_date, a.e_base_price, a.e_type, a.e_price, a.remarks ";

            DataTable dtCust = GVar.Db.GetDataTable(sql);

            if (dtCust != null && dtCust.Rows.Count > 0)
            {
                foreach (DataRow _r in dtCust.Rows)
                {
                    TableBase.ChangedAssign(_r, "ccode", _row["code"].ToString());
                    TableBase.ChangedAssign(_r, "data_creator", GVar.LoginUser.UserCode);
                    m_dbObject_Event_Cust.InsertRow(_r, false);
                }
            }
        }

        /// <summary>
        /// Shows input help built from resource strings in an information box titled with the
        /// product name.
        /// </summary>
        private void btnSms_Click(object sender, RoutedEventArgs e) {
            MsgBox.ShowInformation(Properties.Resources.Str14109 + "\n\n" + Properties.Resources.Str05146 + "\n" + Properties.Resources.Str05156 + "\n\n" + Properties.Resources.Str14110, GMod.GetApplicationProductName());
        }

        /// <summary>
        /// Shows input help built from resource strings in an information box titled with the
        /// product name.
        /// </summary>
        private void btnPtIndex_Click(object sender, RoutedEventArgs e) {
            MsgBox.ShowInformation(Properties.Resources.Str10273 + "\n\n" + Properties.Resources.Str10274 + "\n" + Properties.Resources.Str10275 + "\n" +
                                   Properties.Resources.Str10276 + "\n\n" + Properties.Resources.Str10277, GMod.GetApplicationProductName());
        }
        /// <summary>
        /// Shows fixed text explaining that the automatic-discount column takes 0 (not applied) or
        /// 1 (applied), entered as the number or as its Korean word.
        /// </summary>
        private void btnLebj_autopricedc_Click(object sender, RoutedEventArgs e) {
            MsgBox.ShowInformation("자동할인여부 입력방법\n\n[ 0 ] 적용안함\n[ 1 ] 적용함\n\n괄호안의 숫자에 해당하는 코드 또는 한글로 자동할인여부를 정확하게 입력해주십시오.", GMod.GetApplicationProductName());
        }
        #endregion
    }
}
