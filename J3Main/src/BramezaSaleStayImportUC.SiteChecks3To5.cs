/*
 * Checks and prepares spreadsheet order imports for column layouts 3, 4 and 5. The user maps each
 * needed column with a combo box, and index 0 is the unmapped "[ * ]" entry. Each
 * IsValidControls_N checks the file, then the row range, then the mandatory mappings, and stops at
 * the first failure. CheckProdSync, SearchSyncProd and InsertImProdMapping turn a product name
 * into a product code using the marsa_prod_sync table, asking the user to choose one when no
 * mapping is stored. OpnameSeparation splits a combined product cell into name, option and
 * quantity for each layout, and IsValidDataType_4 builds one detail row for each sheet row through
 * the shared m_dbDet, m_dtTableDet and m_dtRowDet fields.
 */
using J3Main.DbObject;
using J3Main.Properties;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using MjWpfForms;
using Newtonsoft.Json;
using System;
using System.Data;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;

namespace J3Main
{
    public partial class BramezaSaleStayImportUC : MdiChildCommon
    {
        /// <summary>
        /// Opens the import option window modally with m_cfgForm, with the same owner as this
        /// control. Neither a true nor a false dialog result starts any further action here.
        /// </summary>
        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            if (new BramezaSaleImportPSOptionWindow(m_cfgForm, true, false) { Owner = this.Owner }.ShowDialog() == true)
            {
            }
        }

        #region cmbMk_siteordno_3

        #region 상품 매핑 발견 및 요건

        /// <summary>
        /// Prepares text for a single-quoted SQL literal built by string concatenation. Null
        /// becomes an empty string, so a null name is compared as ''. Example: a'b\c becomes
        /// a''b\\c.
        /// </summary>
        private static string EscapeSqlText(string _sValue)
        {
            if (_sValue == null)
            {
                return string.Empty;
            }

            // Backslashes are doubled so they stay literal in the database's string syntax, and
            // each quote is doubled so it does not end the literal.
            return _sValue.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Finds the product code mapped to a name and writes it into the pcode_sync column of
        /// matching rows. First it queries the stored mapping, limited to products that are not
        /// hidden. If there is none, it asks the user through SearchSyncProd, which also saves the
        /// choice. It returns false only when both give an empty code. Otherwise every row in the
        /// selected range that has an empty pcode_sync and exactly this name gets the code, so
        /// later names never overwrite codes already set.
        /// </summary>
        private bool CheckProdSync(string _sPname, int _iType)
        {
            string sSql = string.Empty;
            string sPcode = string.Empty;

            // The product-name combo is found by building its name from the layout number, so type
            // 3 reads cmbMk_pname_3. Its SelectedIndex is used below as the grid column index.
            MjComboBox cmbMk_pname = this.FindName("cmbMk_pname_" + _iType.ToString()) as MjComboBox;

            // MAX returns a single code even when one name is mapped to several products. The join
            // on product_m drops mappings that point at hidden products.
            sSql = "SELECT MAX(a.pcode) AS pcode FROM marsa_prod_sync AS a";
            sSql += " INNER JOIN product_m AS p ON a.pcode = p.code";
            sSql += " WHERE";
            sSql += " a.prodname = '" + EscapeSqlText(_sPname) + "'";
            sSql += " AND p.hidden = 0";
            sPcode = GVar.Db.ExecuteScalar(sSql, true);

            // The code falls back to the interactive search only when the query finds nothing. The
            // empty-string check is what marks "no mapping".
            if (sPcode == "")
            {
                sPcode = SearchSyncProd(_sPname);
            }

            if (sPcode == "")
            {
                return false;
            }

            // m_fromIndex and m_toIndex are 1-based and inclusive, so from=1 and to=3 visit grid
            // rows 0, 1 and 2.
            for (int i = m_fromIndex - 1; i < m_toIndex; i++)
            {
                // The name match is exact and case-sensitive, with no trimming. A cell that
                // differs only by spaces is not filled.
                if (dataGridExcel.GetCellValue(i, dataGridExcel.Columns["pcode_sync"]).ToString() == ""
                    && dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_pname.SelectedIndex]).ToString() == _sPname)
                {
                    dataGridExcel.SetCellValue(i, dataGridExcel.Columns["pcode_sync"], sPcode);
                }
            }

            return true;
        }

        /// <summary>
        /// Asks the user to pick the product for an unmapped name and returns its code. It returns
        /// an empty string if nothing is chosen. It first shows the name in a message box, then
        /// opens one of two product finders. The finders allow a single selection, do not allow new
        /// products, and are limited to the logged-in user's office. A chosen code is saved right
        /// away, so the next lookup for the same name finds it with the query and needs no dialog.
        /// </summary>
        private string SearchSyncProd(string _sPname)
        {
            string sPcode = string.Empty;

            DataRow row = null;

            MsgBox.ShowInformation("매핑할 상품명:" + _sPname, "");

            // The PC setting picks the short-form finder when it is "True"; the default "False"
            // picks the full one. bool.Parse throws for any stored value other than true or false,
            // in any letter case.
            if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == false)
            {
                ProductFindWindow.Params DataParams = new ProductFindWindow.Params("");
                DataParams.IsAllowMultiSelect = false;
                DataParams.IsAllowProdAddNew = false;
                DataParams.MarsaProdTitle = "매핑할 상품명:" + _sPname;
                DataParams.Ocode = GVar.LoginUser.OfficeCode;
                // Both branches search with the same ProductTable.DataFind. They differ only in
                // the Params type and the property that carries the title.
                row = TableBase.ShowFindWindow(new ProductTable.DataFind(), DataParams, Window.GetWindow(this));
            }
            else
            {
                ProductInformalFindWindow.Params DataParams = new ProductInformalFindWindow.Params("");
                DataParams.IsAllowMultiSelect = false;
                DataParams.IsAllowProdAddNew = false;
                DataParams.BramezaProdTitle = "매핑할 상품명:" + _sPname;
                DataParams.Ocode = GVar.LoginUser.OfficeCode;
                row = TableBase.ShowFindWindow(new ProductTable.DataFind(), DataParams, Window.GetWindow(this));
            }

            // A null row means the finder was closed without a choice, so sPcode stays empty.
            if (row != null)
            {
                sPcode = row["code"].ToString();
            }

            // A mapping is saved only for a real selection, so cancelling leaves no row in
            // marsa_prod_sync.
            if (sPcode != "")
            {
                InsertImProdMapping(sPcode, _sPname);
            }

            return sPcode;
        }

        /// <summary>
        /// Stores one name-to-code mapping. The creator and updater are both the current user, and
        /// the creation time comes from the database's now().
        /// </summary>
        private void InsertImProdMapping(string _sPcode, string _sMk_pname)
        {
            string sSql = string.Empty;

            sSql = "INSERT INTO `marsa_prod_sync` (`pcode`, `prodname`, `data_created`, `data_creator`, `data_updater`) VALUES (";
            // The product code is inserted without quotes, as a number, while the name and user
            // codes are escaped and quoted. Example: code 123 and name A'B give VALUES (123,
            // 'A''B', now(), 'u1', 'u1').
            sSql += string.Format("{0}, '{1}', {2}, '{3}', '{4}')", _sPcode, EscapeSqlText(_sMk_pname), "now()", EscapeSqlText(GVar.LoginUser.UserCode.ToString()), EscapeSqlText(GVar.LoginUser.UserCode.ToString()));

            GVar.Db.ExecuteNonQuerySilent(sSql);
        }

        #endregion

        #region 옥션 상품명 분리
        /// <summary>
        /// 상품명-옵션명 
        /// </summary>
        private void OpnameSeparation(string _sPInfo, int _iType, out string _sPullInfo, out string _sPname, out string _sOpname, out double _sQnt)
        {
            // All outputs are set first so every path returns defined values. A type other than 3,
            // 4 or 9 returns empty strings and a quantity of 0. Only type 9 ever sets the
            // quantity.
            _sPullInfo = string.Empty;
            _sPname = string.Empty;
            _sOpname = string.Empty;
            _sQnt = 0;
            if (_iType == 3)    // 11번가
            {
                // For type 3 the full info is everything before the last '/'. For "[X] Shirt → ①
                // Red / 2" that is "[X] Shirt → ① Red " with the trailing space kept.
                if (_sPInfo.LastIndexOf("/") != -1)
                {
                    _sPullInfo = _sPInfo.Substring(0, _sPInfo.LastIndexOf("/"));
                }
                else
                {
                    _sPullInfo = _sPInfo;
                }

                string sInfo = _sPInfo;

                // 정규식으로 본상품명, 옵션명 분리
                string pattern = @"(?:\[(.*?)\]\s*)?(.*?)\s*→\s*([\u2460-\u2473])\s*(.*?)\s*/";
                Match match = Regex.Match(sInfo, pattern);

                if (match.Success)
                {
                    _sPname = match.Groups[2].Value;  // 본상품명
                    _sOpname = match.Groups[4].Value; // 옵션명
                }
                else
                {
                    // With no arrow, no circled digit or no '/' after the option, the whole cell
                    // becomes the product name and the option is empty.
                    _sPname = sInfo; // 본상품명
                    _sOpname = string.Empty; // 옵션명
                }
            }
            else if (_iType == 4)   // 옥션
            {
                // The check uses IndexOf, but the split uses the last '-'. So "A-B-C" gives
                // product "A-B" and option "C", and the full info equals the product name.
                if (_sPInfo.IndexOf("-") > -1)
                {
                    _sPullInfo = _sPInfo.Substring(0, _sPInfo.LastIndexOf("-"));
                    _sPname = _sPInfo.Substring(0, _sPInfo.LastIndexOf("-"));
                    _sOpname = _sPInfo.Substring(_sPInfo.LastIndexOf("-") + 1);
                }
                else
                {
                    _sPullInfo = _sPInfo;
                    _sPname = _sPInfo;
                }
            }
            else if (_iType == 9)
            {
                // 상품명 / 수량
                if (_sPInfo.LastIndexOf("/") != -1)
                {
                    _sPname = _sPInfo.Substring(0, _sPInfo.LastIndexOf("/")).Trim();
                    double quantity;

                    if (double.TryParse(Regex.Match(_sPInfo.Substring(_sPInfo.LastIndexOf("/") + 1).Trim(), @"\d+").Value, out quantity))
                    {
                        _sQnt = quantity;
                    }
                }
                else
                {
                    _sPname = _sPInfo;
                }
            }
        }
        #endregion

        /// <summary>
        /// Checks run in order: file, range, then the mandatory mappings for layout 3. The first
        /// failure returns false and skips the later checks.
        /// </summary>
        private bool IsValidControls_3()
        {
            if (IsValidExcelFile() == false)
            {
                return false;
            }

            if (IsValidRange() == false)
            {
                return false;
            }

            if (IsValidMustComboBox_3() == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Each required layout-3 mapping must not be at index 0. The checks run in a fixed order,
        /// and only the first missing field is reported, so the user fixes one field per attempt.
        /// Layout 3 requires 14 mappings, including order number, buyer, recipient, address,
        /// product, amounts and site product code.
        /// </summary>
        private bool IsValidMustComboBox_3()
        {
            #region 콤보박스 공통

            if (cmbMk_siteordno_3.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주문번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }

            if (cmbMk_ordtime_3.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주문일자는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }

            if (cmbMk_buyname_3.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주문자는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }

            if (cmbMk_buyhpno_3.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주문자휴대폰은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }

            if (cmbMk_receivname_3.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("수령인은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }

            if (cmbMk_receivhpno_3.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("수령인휴대폰은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }

            if (cmbMk_delzip_3.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("배송지우편번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }

            if (cmbMk_deladdr_3.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("배송지주소는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }

            if (cmbMk_pname_3.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("상품정보는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }

            if (cmbMk_qnt_3.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("판매수량은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }

            if (cmbMk_amount_3.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주문금액은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }

            if (cmbMk_delprice_3.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("배송비는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }

            if (cmbMk_total_3.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("실결제가는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }

            if (cmbMk_sitepcode_3.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("상품코드는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            #endregion

            return true;
        }
        #endregion

        #region cmbMk_siteordno_4
        /// <summary>
        /// Same sequence as layout 3, but with the layout-4 mapping rules.
        /// </summary>
        private bool IsValidControls_4()
        {
            if (IsValidExcelFile() == false)
            {
                return false;
            }

            if (IsValidRange() == false)
            {
                return false;
            }

            if (IsValidMustComboBox_4() == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Layout 4 requires 8 mappings: order number, product-option, quantity, sale price,
        /// recipient, recipient phone, zip and address. Carrier, invoice and delivery message are
        /// optional and are read later only when mapped.
        /// </summary>
        private bool IsValidMustComboBox_4()
        {
            #region 콤보박스 공통

            if (cmbMk_siteordno_4.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주문번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }

            if (cmbMk_pname_4.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("상품명-옵션명은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }

            if (cmbMk_qnt_4.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("수량은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }

            if (cmbMk_total_4.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("판매가격은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }

            if (cmbMk_receivname_4.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("받는분은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }

            if (cmbMk_receivtelno_4.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("받는분 연락처는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }

            if (cmbMk_delzip_4.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("배송지 우편번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }

            if (cmbMk_deladdr_4.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("도로명주소는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }

            #endregion

            return true;
        }

        #region 엑셀 데이터
        /// <summary>
        /// The data check for layout 4 is just the row-building pass in IsValidDataType_4.
        /// </summary>
        private bool IsValidExcelData_4()
        {
            #region 수신시간

            if (IsValidDataType_4() == false)
            {
                return false;
            }

            #endregion

            return true;
        }

        /// <summary>
        /// Builds one detail row for every sheet row in the selected range, with a progress dialog.
        /// LoadBase must succeed first, or nothing is built. Once it succeeds, this returns true,
        /// because no row-level check here rejects data. Required cells are read without an index
        /// guard, so this relies on IsValidMustComboBox_4 having passed.
        /// </summary>
        private bool IsValidDataType_4()
        {
            bool bFlag = true;

            if (LoadBase() == false)
            {
                return false;
            }

            double iTotalCnt = double.Parse(m_toIndex.ToString());
            MjWpfForms.ProgressDialog diFm = new MjWpfForms.ProgressDialog();

            string sOrderType = string.Empty;

            // The fixed order-type label is joined with a resource string to form the progress
            // caption.
            sOrderType = "대기매출";

            diFm.Show(Owner, sOrderType + Properties.Resources.Str04407, iTotalCnt);

            for (int i = m_fromIndex - 1; i < m_toIndex; i++)
            {
                // The progress bar advances once for each visited row, before that row is read.
                diFm.Increase();

                string sMk_site = string.Empty;
                string sMk_ordtime = string.Empty;
                string sMk_orddatetime = string.Empty;
                string sMk_paytime = string.Empty;
                string sMk_coltime = string.Empty;
                string sMk_pname = string.Empty;
                string sMk_pullname = string.Empty;
                string sMk_opname = string.Empty;
                double dMk_qnt = 0;
                double dMk_total = 0;
                double dMk_delprice = 0;

                string sMk_buyid = string.Empty;
                string sMk_buyname = string.Empty;
                string sMk_buytelno = string.Empty;
                string sMk_buyhpno = string.Empty;
                string sMk_receivname = string.Empty;
                string sMk_receivtelno = string.Empty;
                string sMk_receivhpno = string.Empty;
                string sMk_deltype = string.Empty;
                string sMk_delzip = string.Empty;
                string sMk_deladdr = string.Empty;
                string sMk_deladdr_m = string.Empty;
                string sMk_deladdr_d = string.Empty;
                string sMk_delmsg = string.Empty;

                string sMk_delname = string.Empty;
                string sMk_invoice = string.Empty;
                string sMk_caution = string.Empty;

                string sMk_ordno = string.Empty;
                string sMk_pcode = string.Empty;
                string sMk_sitecode = string.Empty;
                string sMk_siteordno = string.Empty;
                string sMk_sitepcode = string.Empty;

                string sMk_add = string.Empty;
                double dMk_opprice = 0;
                double dMk_addprice = 0;
                double dMk_price = 0;
                double dMk_AmtTotal = 0;

                // m_dbDet is replaced for every row, and GetNewRow below is called on that new
                // instance.
                m_dbDet = new MarsaSaleStayTable(GVar.Db);

                // Layout 4 has no site column, so every row gets the same fixed site label.
                sMk_site = "배민대용량";
                sMk_siteordno = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_siteordno_4.SelectedIndex]).ToString();

                // Layout 4 has no order-time mapping. The order date and date-time are the moment
                // of import, taken once for each row.
                DateTime dtNow = DateTime.Now;

                sMk_ordtime = dtNow.ToString("yyyy-MM-dd");
                sMk_orddatetime = dtNow.ToString("yyyy-MM-dd HH:mm:ss");

                string sPInfo = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_pname_4.SelectedIndex]).ToString();
                double sQnt;
                // Type 4 splits the cell at its last '-'. The quantity output is ignored here
                // because only type 9 sets it, and the quantity comes from its own column.
                OpnameSeparation(sPInfo, 4, out sMk_pullname, out sMk_pname, out sMk_opname, out sQnt);

                #region 수량
                if (cmbMk_qnt_4.SelectedIndex > 0)
                {
                    string sMk_qnt = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_qnt_4.SelectedIndex]).ToString();
                    if (sMk_qnt != "")
                    {
                        // An empty quantity cell leaves 0. Any other text goes through
                        // GMod.ConvertToDouble.
                        dMk_qnt = GMod.ConvertToDouble(sMk_qnt);
                    }
                }
                #endregion

                #region 판매가격
                if (cmbMk_total_4.SelectedIndex > 0)
                {
                    string sMk_total = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_total_4.SelectedIndex]).ToString();
                    if (sMk_total != "")
                    {
                        // The same sale-price cell fills both the total and the amount. The unit
                        // price, option price and extra price stay 0 for this layout.
                        dMk_total = GMod.ConvertToDouble(sMk_total);
                        dMk_AmtTotal = GMod.ConvertToDouble(sMk_total);
                    }
                }
                #endregion

                #region 배송사
                if (cmbMk_delname_4.SelectedIndex > 0)
                {
                    sMk_delname = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_delname_4.SelectedIndex]).ToString();
                }
                #endregion

                #region 송장번호
                if (cmbMk_invoice_4.SelectedIndex > 0)
                {
                    sMk_invoice = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_invoice_4.SelectedIndex]).ToString();
                }
                #endregion

                #region 받는분
                // Recipient, phone, zip and address are required, so they are read directly by
                // their mapped column with no index check.
                sMk_receivname = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_receivname_4.SelectedIndex]).ToString();
                #endregion

                #region 수령인전화번호정리
                sMk_receivtelno = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_receivtelno_4.SelectedIndex]).ToString();
                #endregion

                #region 우편번호&주소
                sMk_delzip = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_delzip_4.SelectedIndex]).ToString();
                sMk_deladdr = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_deladdr_4.SelectedIndex]).ToString();
                #endregion

                #region 배송메시지
                if (cmbMk_delmsg_4.SelectedIndex > 0)
                {
                    sMk_delmsg = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_delmsg_4.SelectedIndex]).ToString();
                }
                #endregion

                // m_dtRowDet is filled for the current sheet row, and each loop step replaces it
                // with a fresh row.
                m_dtRowDet = m_dbDet.GetNewRow(m_dtTableDet);

                m_dtRowDet["input_type"] = DataInputPath.BRAMEZA_EXCEL;    // 입력경로
                m_dtRowDet["inflow_type"] = 5;    //유입경로 5 벤취, 딜리

                m_dtRowDet["dealdate"] = sMk_ordtime;    // 판매일자
                m_dtRowDet["mk_site"] = sMk_site;    // 사입 판매처
                m_dtRowDet["mk_pname"] = sMk_pname;    // 상품명
                m_dtRowDet["mk_opname"] = sMk_opname;
                m_dtRowDet["mk_ordtime"] = sMk_orddatetime;    // 주문시간
                // Payment and collection times are never read for layout 4, so these branches
                // never assign and the columns keep their default values.
                if (sMk_paytime != "")
                {
                    m_dtRowDet["mk_paytime"] = sMk_paytime;    // 결제시간
                }
                if (sMk_coltime != "")
                {
                    m_dtRowDet["mk_coltime"] = sMk_coltime;    // 발주시간
                }
                m_dtRowDet["mk_qnt"] = dMk_qnt;    // 수량
                m_dtRowDet["mk_total"] = dMk_total;    // 총판매가격
                m_dtRowDet["mk_buyid"] = sMk_buyid;    // 구매자 ID
                m_dtRowDet["mk_buyname"] = sMk_buyname;    // 구매자명
                m_dtRowDet["mk_buytelno"] = sMk_buytelno;    // 구매자 전화번호
                m_dtRowDet["mk_buyhpno"] = sMk_buyhpno;    // 구매자 핸드폰번호
                m_dtRowDet["mk_receivname"] = sMk_receivname;    // 수령자명
                // Each phone column falls back to the other when its own value is empty. Layout 4
                // never reads a mobile number, so both mk_receivtelno and mk_receivhpno end up
                // holding the mapped phone, for example 010-1 in both.
                if (sMk_receivtelno == "")
                {
                    m_dtRowDet["mk_receivtelno"] = sMk_receivhpno;    // 수령자 연락처
                }
                else
                {
                    m_dtRowDet["mk_receivtelno"] = sMk_receivtelno;    // 수령자 연락처
                }

                if (sMk_receivhpno == "")
                {
                    m_dtRowDet["mk_receivhpno"] = sMk_receivtelno;    // 수령자 핸드폰번호
                }
                else
                {
                    m_dtRowDet["mk_receivhpno"] = sMk_receivhpno;    // 수령자 핸드폰번호
                }

                m_dtRowDet["mk_deltype"] = sMk_deltype;    // 배송방법
                m_dtRowDet["mk_delprice"] = dMk_delprice;    // 배송비
                string sAddrOut = string.Empty;
                string sAddrIn = string.Empty;
                // The full address is split into a main part and a detail part. All three forms
                // are stored: the original and the two parts.
                AddrSeparation2(sMk_deladdr, out sAddrOut, out sAddrIn);

                m_dtRowDet["mk_delzip"] = sMk_delzip;    // 배송지 우편번호
                m_dtRowDet["mk_deladdr"] = sMk_deladdr;    // 배송지 주소
                m_dtRowDet["mk_deladdr_m"] = sAddrOut;    // 배송지 주소
                m_dtRowDet["mk_deladdr_d"] = sAddrIn;    // 배송지 주소
                m_dtRowDet["mk_delmsg"] = sMk_delmsg;    // 배송메세지

                m_dtRowDet["mk_delname"] = sMk_delname;    // 배송사명
                m_dtRowDet["mk_invoice"] = sMk_invoice;    // 송장번호
                m_dtRowDet["mk_caution"] = sMk_caution;    // 주의사항

                // These order and product identifier columns, apart from the site order number,
                // stay empty for layout 4.
                m_dtRowDet["mk_ordno"] = sMk_ordno;    // 발스 주문번호
                m_dtRowDet["mk_pcode"] = sMk_pcode;    // 발스 상품코드
                m_dtRowDet["mk_sitecode"] = sMk_sitecode;    // 발스 판매처코드
                m_dtRowDet["mk_siteordno"] = sMk_siteordno;    // 발스 판매처주문번호
                m_dtRowDet["mk_sitepcode"] = sMk_sitepcode;    // 발스 판매처상품코드

                m_dtRowDet["mk_add"] = sMk_add;    // 추가금액
                m_dtRowDet["mk_opprice"] = dMk_opprice;    // 옵션가
                m_dtRowDet["mk_addprice"] = dMk_addprice;    // 추가금
                m_dtRowDet["mk_price"] = dMk_price;    // 판매단가
                m_dtRowDet["mk_amount"] = dMk_AmtTotal;    // 판매총액
            }
            diFm.Close();

            return bFlag;
        }
        #endregion
        #endregion

        #region cmbMk_siteordno_5
        /// <summary>
        /// Same check sequence as the other layouts, with the layout-5 mapping rules.
        /// </summary>
        private bool IsValidControls_5()
        {
            if (IsValidExcelFile() == false)
            {
                return false;
            }

            if (IsValidRange() == false)
            {
                return false;
            }

            if (IsValidMustComboBox_5() == false)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Layout 5 requires its own set of mappings, including product ID, delivery price, total,
        /// recipient details, order date, customer order number, buyer name and zip. As before, the
        /// first missing field is reported and false is returned.
        /// </summary>
        private bool IsValidMustComboBox_5()
        {
            #region 콤보박스 공통
            if (cmbMk_sitepcode_5.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("상품ID는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }

            if (cmbMk_pname_5.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("상품명은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }

            if (cmbMk_qnt_5.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("수량은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }

            if (cmbMk_price_5.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("납품가격은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }

            if (cmbMk_total_5.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("총액은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }

            if (cmbMk_receivname_5.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("수령인은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }

            if (cmbMk_deladdr_5.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("수령인주소는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }

            if (cmbMk_receivhpno_5.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("수령인휴대폰번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }

            if (cmbMk_ordtime_5.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("발주일자는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }

            if (cmbMk_siteordno_5.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("고객사주문번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }

            if (cmbMk_buyname_5.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주문자명은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMk_siteordno_5.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주문번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMk_delzip_5.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("수령인 우편번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            #endregion

            return true;
        }

        #region 엑셀 데이터
        /// <summary>
        /// Layout-5 data is checked in two passes: the deal date first, then the data types. A
        /// deal-date failure returns false before the data-type pass runs.
        /// </summary>
        private bool IsValidExcelData_5()
        {
            #region 판매일자, 엑셀타입

            if (IsValidDealDate_5() == false)
            {
                return false;
            }
            if (IsValidDataType_5() == false)
            {
                return false;
            }
            #endregion

            return true;
        }
        #endregion
        #endregion
    }
}
